/*
 * Wraps a search result document in view models for WPF data binding, turning its indexed fields
 * into display strings, images, brushes and visibility flags. The base class reads most fields
 * lazily and caches each in a private field, where null means not read yet. Subclasses for FTP
 * files, HTTP POST forms and HTTP POST files override the display members and append entries to
 * the base property list. Sender and receiver information is resolved in the constructor, or later
 * through StartUserDataResolving when delayed resolving is requested. On a language switch,
 * UpdateLanguage drops cached translated values and raises PropertyChanged so bindings read them
 * again; Dispose releases the two user resolution objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Security;
using System.Text.RegularExpressions;

using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.MultiLanguage;
using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.SecurityCenterServerAPI;
using NorleZo.SecureTower.UserResolveManager;
using NorleZo.SecureTower.UIComponents.PropertyGrid;
using NorleZo.SecureTower.UIComponents;

using NorleZo.SecureTower.ViewerPluginInterface;

namespace NorleZo.SecureTower.SearchClient
{
	/// <summary>
	/// Base view for one search hit. Members that a document kind does not support return null,
	/// empty text or Collapsed, and the subclasses override them.
	/// </summary>
	public class SearchDocumentView : INotifyPropertyChanged, IDisposable
	{
		public SearchDocumentView(SearchDocument searchResult, int numberInList)
			: this( searchResult, numberInList, false )
		{

		}

		/// <summary>
		/// With delayedResolving set to true, FromUsers and ToUsers are still non-null, but they
		/// stay unresolved until the caller invokes StartUserDataResolving.
		/// </summary>
		public SearchDocumentView(SearchDocument searchResult, int numberInList, bool delayedResolving)
		{
			SearchResult = searchResult;

			_fromUsers = new ResolvedUserInformation();
			_toUsers = new ResolvedUserInformation();

			// Stored one-based for display, so the item at list index 0 shows as 1.
			NumberInList = numberInList + 1;

			if ( !delayedResolving )
				StartUserDataResolving();
		}

		/// <summary>
		/// The local side of the document fills FromUsers and the remote side fills ToUsers.
		/// </summary>
		public void StartUserDataResolving()
		{
			_fromUsers.ResolveLocalUserInformationByDocument(SearchResult);
			_toUsers.ResolveRemoteUserInformationByDocument(SearchResult);
		}

		public SearchDocument SearchResult
		{
			get;
			private set;
		}

		public int NumberInList
		{
			get;
			private set;
		}

		public string DisplayName
		{
			get
			{
				return SearchResult.DisplayName;
			}
		}

		public virtual ResolvedUserInformation ToUsers
		{
			get
			{
				return _toUsers;
			}
		}

		public virtual ResolvedUserInformation FromUsers
		{
			get
			{
				return _fromUsers;
			}
		}

		/// <summary>
		/// The cache is keyed on null, so if the field lookup returns null it is queried again on
		/// the next read.
		/// </summary>
		public virtual string FileName
		{
			get
			{
				if ( _fileName == null )
					_fileName = SearchResult.IndexedFieldValue( "filename" );

				return _fileName;
			}
		}

		public virtual string FromProtocol
		{
			get
			{
				if (_fromProtocol == null)
				{
					_fromProtocol = SearchResult.IndexedFieldValue("ProtocolName");
				}
				return _fromProtocol;
			}
		}
		public virtual string FromIpAddress
		{
			get
			{
				if (_fromIpAddress == null)
				{
					_fromIpAddress = string.Format("{0}.{1}.{2}.{3}", SearchResult.FieldValue("local_ip3"),
																	  SearchResult.FieldValue("local_ip2"),
																	  SearchResult.FieldValue("local_ip1"),
																	  SearchResult.FieldValue("local_ip0"));
				}
				return _fromIpAddress;
			}
		}
		public virtual string FromPort
		{
			get
			{
				if (_fromPort == null)
				{
					_fromPort = SearchResult.IndexedFieldValue("local_port");
				}
				return _fromPort;
			}
		}
		public virtual string FromIpAddressAndPort
		{
			get
			{
				if (_fromIpAddressAndPort == null)
				{
					_fromIpAddressAndPort = FromIpAddress + ":" + FromPort;
				}
				return _fromIpAddressAndPort;
			}
		}

		public virtual DateTime InterceptDateList
		{
			get
			{
				//не меняется в зависимости от языка
				return SearchResult.InterceptDate;
			}
		}

		public virtual string InterceptDateListStr
		{
			get
			{
				//не меняется в зависимости от языка
				return SearchResult.InterceptDate.ToString();
			}
		}

		/// <summary>
		/// A BeginDate whose year is not DateTime.MinValue's year marks an interval, shown as
		/// begin–end and aged from EndDate. Otherwise the single InterceptDate is shown. This value
		/// is not cached, so UpdateLanguage can refresh the translated suffix.
		/// </summary>
		public virtual string InterceptDate
		{
			get
			{
				TimeSpan span = DateTime.Now - (SearchResult.BeginDate.Year != DateTime.MinValue.Year ? SearchResult.EndDate : SearchResult.InterceptDate);
				string timeAgo;

				// The "today" test always uses InterceptDate, even when the age itself is measured
				// from EndDate.
				if (SearchResult.InterceptDate.Date == DateTime.Now.Date)
				{
					// Uses the hour component of the span, so 3 h 25 min ago gives "3 HoursAgo",
					// while 40 min ago falls to the minutes branch and gives "40 MinutesAgo".
					if (span.Hours > 0)
						timeAgo = span.Hours + " " + TranslationManager.Instance.Translate("Client.SearchDocument.HoursAgo");
					else
						timeAgo = span.Minutes + " " + TranslationManager.Instance.Translate("Client.SearchDocument.MinutesAgo");

					return SearchResult.BeginDate.Year != DateTime.MinValue.Year ?
						SearchResult.BeginDate.ToLongTimeString() + " - " + SearchResult.EndDate.ToLongTimeString() +
						" (" + timeAgo + ")" :
						SearchResult.InterceptDate.ToLongTimeString() + " (" + timeAgo + ")";
				}

				// Days are counted between calendar dates, not elapsed hours: an end at 23:50
				// yesterday read at 00:10 today gives 1 day.
				span = DateTime.Now.Date - (SearchResult.BeginDate.Year != DateTime.MinValue.Year ? SearchResult.EndDate : SearchResult.InterceptDate).Date;

				// Spans of 0 to 13 days get a "days ago" suffix. From 14 days on, only the date
				// and time are shown.
				if (span.Days < 14)
					return SearchResult.BeginDate.Year != DateTime.MinValue.Year ? SearchResult.BeginDate.ToLongDateString() + " " + SearchResult.BeginDate.ToLongTimeString() + " - " + SearchResult.EndDate.ToLongTimeString() + "  (" + span.Days + " " + TranslationManager.Instance.Translate("Client.SearchDocument.DaysAgo") + ")" : SearchResult.InterceptDate.ToLongDateString() + " " + SearchResult.InterceptDate.ToLongTimeString() + " (" + span.Days + " " + TranslationManager.Instance.Translate("Client.SearchDocument.DaysAgo") + ")";

				return SearchResult.BeginDate.Year != DateTime.MinValue.Year ? SearchResult.BeginDate.ToLongDateString() + " " + SearchResult.BeginDate.ToLongTimeString() + " - " + SearchResult.EndDate.ToLongTimeString() : SearchResult.InterceptDate.ToLongDateString() + " " + SearchResult.InterceptDate.ToLongTimeString();
			}
		}

		public virtual string Size
		{
			get
			{
				// The field is parsed as an int. A value that does not fit, or no value at all,
				// caches an empty string, which IsSizeAvailable treats as hidden.
				if ( _size == null )
				{
					_size = SearchResult.IndexedFieldValue( "original_size" );
					int intSize;
					_size = int.TryParse( _size, out intSize ) ? StringToSizeConverter.ConvertSize( intSize ) : String.Empty;
				}

				return _size;
			}
		}

		//дальнейшие манипуляции с размерами не меняются в зависимости от языка
		public virtual long SizeInBytes
		{
			get
			{
				if (_sizeInBytes == null)
				{
					string size = SearchResult.IndexedFieldValue("original_size");
					long longSize;
					// Parsed as a long, so a size above 2 GB is kept; an unparsable value reports
					// 0 bytes.
					_sizeInBytes = long.TryParse(size, out longSize) ? longSize : 0;
				}

				return (long)_sizeInBytes;
			}
		}

		public virtual string Relevance
		{
			get
			{
				if ( _relevance == null )
					_relevance = SearchResult.Relevance + "%";

				return _relevance;
			}
		}

		/// <summary>
		/// Cached after the first read. The text is kept only when it contains the highlight start
		/// marker; otherwise the empty string is cached.
		/// </summary>
		public virtual string Synopsis
		{
			get
			{
				if ( _synopsis == null )
				{
					_synopsis = SearchResult.Synopsis; 

					if ( _synopsis.Contains( ProjectCommonInformation.SynopsisHighlightBegin ) )
					{
						// Each run of line breaks, together with any whitespace before or between
						// them, becomes one CRLF. This removes blank lines and trailing spaces and
						// normalises a lone LF to CRLF.
						_synopsis = _regexReplaceMultiNewline.Replace( _synopsis, "\r\n" );
						_synopsis = _regexReplaceEndNewline.Replace( _synopsis, String.Empty );

						// Counts LF characters and cuts at the fifth one, so at most five lines
						// are kept. Text with four or fewer line breaks is left whole and gets no
						// ellipsis.
						int previousNewLineIndex = 0;
						previousNewLineIndex = _synopsis.IndexOf( '\n', previousNewLineIndex );

						int numberNewLines = 0;
						while ( previousNewLineIndex != -1 )
						{
							if ( numberNewLines >= 4 )
							{
								// Cutting at the LF leaves the CR of the CRLF at the end. The next
								// replace strips it before "..." is appended.
								_synopsis = _synopsis.Substring( 0, previousNewLineIndex );
								_synopsis = _regexReplaceEndNewline.Replace( _synopsis, String.Empty );
								_synopsis += "...";
								break;
							}

							previousNewLineIndex = _synopsis.IndexOf( '\n', previousNewLineIndex + 1 );
							++numberNewLines;
						}
					}
					else
					{
						_synopsis = String.Empty;
					}
				}

				return _synopsis;
			}
		}

		/// <summary>
		/// Truncation can drop the highlight marker when it only appeared after the fifth line. In
		/// that case this returns Collapsed even though Synopsis is not empty.
		/// </summary>
		public virtual Visibility IsSynopsisAvailable
		{
			get
			{
				return ( Synopsis != String.Empty && Synopsis.Contains( ProjectCommonInformation.SynopsisHighlightBegin ) ) ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		public virtual string InternalId
		{
			get
			{
				if ( _internalId == null )
					_internalId = SearchResult.ID;

				return _internalId;
			}
		}

		/// <summary>
		/// The image, type and parent-link members below are neutral defaults that the subclasses
		/// override.
		/// </summary>
		public virtual ImageSource MainImage
		{
			get
			{
				return null;
			}
		}

		public virtual ImageSource AdditionalImage
		{
			get
			{
				return null;
			}
		}

		public virtual string Type
		{
			get
			{
				return String.Empty;
			}
		}

		public virtual string OpenParentText
		{
			get
			{
				return String.Empty;
			}
		}

		public virtual Visibility IsOpenParentAvailable
		{
			get
			{
				return Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Builds a new list on every call, holding only the rule name when Tag is a
		/// SearchRuleBase. Subclasses take ownership of this fresh list, cache it in
		/// _documentProperties and append their own entries.
		/// </summary>
		public virtual List<PropertyData> ElementProperties
		{
			get
			{
				List<PropertyData> properties = new List<PropertyData>();

				if ( SearchResult != null && SearchResult.Tag != null )
				{
					SearchRuleBase rule = SearchResult.Tag as SearchRuleBase;

					if ( rule != null )
						properties.Add( new PropertyData() { Caption = TranslationManager.Instance.Translate( "Client.SearchDocument.ElementSecurityRule" ), Value = rule.Name } );
				}
				return properties;
			}
		}

		public virtual string AdditionalInformation
		{
			get
			{
				return String.Empty;
			}
		}

		public virtual Visibility IsAdditionalInformationAvailable
		{
			get
			{
				return Visibility.Collapsed;
			}
		}

		public virtual Visibility IsToUsersAvailable
		{
			get
			{
				return Visibility.Visible;
			}
		}

		public virtual string BetweenUsersText
		{
			get
			{
				return " – ";
			}
		}

		public virtual Visibility IsOpenExternalAvailable
		{
			get
			{
				return Visibility.Visible;
			}
		}

		/// <summary>
		/// Hidden when the converted size is empty, which covers a missing or unparsable field, or
		/// when it is exactly "0".
		/// </summary>
		public virtual Visibility IsSizeAvailable
		{
			get
			{
				return Size == String.Empty || Size == "0" ? Visibility.Collapsed : Visibility.Visible;
			}
		}

		public virtual Visibility IsUserResolveManagerAvailable
		{
			get
			{
				// Evaluated on each read, and no change notification is raised for it, so bindings
				// see a new connection state only when they re-read.
				return PluginsManager.Coordinator.IsUsersAuthServerConnected ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			// Notifies only the two brushes derived from the selection. No notification is raised
			// for IsSelected itself.
			set
			{
				_isSelected = value;

				OnPropertyChanged( "HyperlinkColor" );
				OnPropertyChanged( "MainAreaBackgroundColor" );
			}
		}

		public System.Windows.Media.Brush HyperlinkColor
		{
			get
			{
				return _isSelected ? SystemColors.WindowBrush : SystemColors.HotTrackBrush;
			}
		}

		public System.Windows.Media.Brush MainAreaBackgroundColor
		{
			get
			{
				// If the resource is missing or is not a Brush, the as cast yields null.
				if ( _isSelected )
					return Application.Current.Resources[ "BlueSelectionSolidBrush" ] as Brush;

				return SystemColors.WindowBrush;
			}
		}

		public AlertResultBase AlertResult
		{
			get { return _alertResult; }
			set { _alertResult = value; }
		}


		/// <summary>
		/// Forwards the given document, not this view's SearchResult. It does nothing when no
		/// handler is attached.
		/// </summary>
		public virtual void OpenAtNewTab(ISearchDocument searchDocument)
		{
			if (OnOpenAtNewTab != null)
				OnOpenAtNewTab( searchDocument, true );
		}

		/// <summary>
		/// Calls Open on the document first, then asks for the original-content file name and
		/// starts it with ProcessEx.
		/// </summary>
		public void OpenExternal()
		{
			SearchResult.Open();
			string fileName = this.SearchResult.FileName(WithContentTypes.Original);
			ProcessEx.StartEx(fileName);
		}

		public event OpenAtNewTabHandler OnOpenAtNewTab;

		protected void OnPropertyChanged( string name )
		{
			if ( PropertyChanged != null )
				PropertyChanged( this, new PropertyChangedEventArgs( name ) );
		}

		public event PropertyChangedEventHandler PropertyChanged;

		#region IDisposable Members

		/// <summary>
		/// Releases the two user resolution objects created in the constructor.
		/// </summary>
		public void Dispose()
		{
			_fromUsers.Dispose();
			_toUsers.Dispose();
		}

		#endregion

		/// <summary>
		/// Raises notifications for the members whose text depends on translation. Subclass
		/// overrides clear their own caches before calling this, because it raises
		/// ElementProperties last.
		/// </summary>
		public virtual void UpdateLanguage()
		{
			if (SearchResult != null)
				SearchResult.DisplayName = null;
			OnPropertyChanged("InterceptDate");
			OnPropertyChanged("ElementProperties");
			OnPropertyChanged("Type");
			OnPropertyChanged("DisplayName");
		}

		/// <summary>
		/// Lazily filled caches. Null means the value has not been read yet.
		/// </summary>
		private string _fileName;
		private readonly ResolvedUserInformation _fromUsers;
		private readonly ResolvedUserInformation _toUsers;
		private string _fromProtocol;
		private string _fromIpAddress;
		private string _fromPort;
		private string _fromIpAddressAndPort;
		private string _size;
		/// <summary>
		/// Nullable so that a cached size of 0 can be told apart from a size that was never read.
		/// </summary>
		private long? _sizeInBytes;
		private string _relevance;
		private string _synopsis;
		private string _internalId;
		private bool _isSelected;
		/// <summary>
		/// Shared cache for the subclass property lists. Each subclass's UpdateLanguage resets it
		/// to null so the translated captions are rebuilt.
		/// </summary>
		protected List<PropertyData> _documentProperties;
		private AlertResultBase _alertResult;

		/// <summary>
		/// Matches optional line breaks, then any whitespace, then at least one line break.
		/// </summary>
		private static readonly Regex _regexReplaceMultiNewline = new Regex( "[\\r\\n]*\\s*[\\r\\n]+", RegexOptions.Compiled );
		/// <summary>
		/// Matches the line breaks at the very end of the text.
		/// </summary>
		private static readonly Regex _regexReplaceEndNewline = new Regex( "[\\r\\n]+$", RegexOptions.Compiled );
	}

	/// <summary>
	/// View for a file moved over FTP, with an icon taken from the file extension and an arrow
	/// showing the direction of transfer.
	/// </summary>
	public class SearchDocumentFtpFileView : SearchDocumentView
	{
		public SearchDocumentFtpFileView(SearchDocument searchResult, int numberInList)
			: this(searchResult, numberInList, false)
		{

		}

		public SearchDocumentFtpFileView(SearchDocument searchResult, int numberInList, bool delayedResolving)
			: base( searchResult, numberInList, delayedResolving )
		{
			
		}

		/// <summary>
		/// Reads "original_name" instead of the base "filename". It caches in this class's own
		/// private _fileName, which is separate from the base field.
		/// </summary>
		public override string FileName
		{
			get
			{
				//не меняется в зависимости от языка
				if ( _fileName == null )
					_fileName = SearchResult.IndexedFieldValue( "original_name" );

				return _fileName;
			}
		}

		public virtual ImageSource FileType
		{
			get
			{
				//не меняется в зависимости от языка
				if ( _fileType == null )
					_fileType = IconExtractor.ExtractImageSourceForExtension( FileName, true );

				return _fileType;
			}
		}

		/// <summary>
		/// A case-insensitive match with "yes" counts as a download. Any other value, including a
		/// missing one, counts as an upload.
		/// </summary>
		public virtual bool IsReceived
		{
			get
			{
				//не меняется в зависимости от языка
				if ( _isReceived == null )
					_isReceived = String.Compare( SearchResult.IndexedFieldValue( "received" ), "yes", true ) == 0;

				return (bool)_isReceived;
			}
		}

		/// <summary>
		/// Chooses between two packaged arrow images by IsReceived. The Uri is cached, but
		/// AdditionalImage builds a new BitmapImage from it on each read.
		/// </summary>
		public virtual Uri ReceivedImage
		{
			get
			{
				//не меняется в зависимости от языка
				if ( _receivedImage == null )
					_receivedImage = new Uri( IsReceived ?
											  "pack://application:,,,/NorleZo.SecureTower.SearchClient;component/Images/16/arrow_down_green.png" :
											  "pack://application:,,,/NorleZo.SecureTower.SearchClient;component/Images/16/arrow_up_blue.png",
											  UriKind.RelativeOrAbsolute );

				return _receivedImage;
			}
		}

		public virtual string ReceivedString
		{
			get
			{
				return IsReceived ? TranslationManager.Instance.Translate( "Client.SearchDocument.Downloaded" ) : TranslationManager.Instance.Translate( "Client.SearchDocument.Uploaded" );
			}
		}

		public override ImageSource MainImage
		{
			get
			{
				return FileType;
			}
		}

		public override ImageSource AdditionalImage
		{
			get
			{
				return new BitmapImage( ReceivedImage );
			}
		}

		public override string Type
		{
			get
			{
				return TranslationManager.Instance.Translate( "Client.SearchDocument.TypeFTPFile" );
			}
		}

		/// <summary>
		/// Takes the fresh base list, which may hold a rule name, and appends the transferred file
		/// name. The result is cached until UpdateLanguage clears it.
		/// </summary>
		public override List<PropertyData> ElementProperties
		{
			get
			{
				if (_documentProperties == null)
				{
					_documentProperties = base.ElementProperties;
					
					_documentProperties.Add(new PropertyData() { Caption = TranslationManager.Instance.Translate("Client.SearchDocument.ElementTransferredFileName"), Value = FileName });
				}
				return _documentProperties;
			}
		}

		public override string AdditionalInformation
		{
			get
			{
				return ReceivedString;
			}
		}

		public override Visibility IsAdditionalInformationAvailable
		{
			get
			{
				return Visibility.Visible;
			}
		}

		/// <summary>
		/// The cache is cleared before base.UpdateLanguage raises ElementProperties, so the re-read
		/// rebuilds the list with the new captions.
		/// </summary>
		public override void UpdateLanguage()
		{
			_documentProperties = null;
			OnPropertyChanged("ReceivedString");
			base.UpdateLanguage();
		}

		private string _fileName;
		private ImageSource _fileType;
		private bool? _isReceived;
		private Uri _receivedImage;
	}

	/// <summary>
	/// View for an HTTP POST form submission. The receiving users area is hidden and a header title
	/// stands in for it.
	/// </summary>
	public class SearchDocumentHttpPostView : SearchDocumentView
	{
		public SearchDocumentHttpPostView(SearchDocument searchResult, int numberInList)
			: this(searchResult, numberInList, false)
		{

		}

		public SearchDocumentHttpPostView(SearchDocument searchResult, int numberInList, bool delayedResolving)
			: base( searchResult, numberInList, delayedResolving )
		{
			
		}

		/// <summary>
		/// Falls back in order: the form name, then the host from Url, then the translated type
		/// name. The result is prefixed with " - " and cached, including the translated fallback.
		/// </summary>
		public string HeaderTitle
		{
			get
			{
				if ( _headerTitle == null )
				{
					_headerTitle = SearchResult.FieldValue( "post_form_name" );

					if ( String.IsNullOrEmpty( _headerTitle ) )
					{
						Match match = _regexFindDomain.Match( Url );
						// For this pattern Groups.Count is 2 whether or not the match succeeded.
						// On no match, group 1's value is empty, so the next check picks the
						// translated fallback.
						if ( match.Groups.Count >= 2 )
							_headerTitle = match.Groups[ 1 ].Value;
					}

					if ( String.IsNullOrEmpty( _headerTitle ) )
						_headerTitle = TranslationManager.Instance.Translate( "Client.SearchDocument.TypeHTTPPOST" );

					_headerTitle = " - " + _headerTitle;
				}

				return _headerTitle;
			}
		}

		public string Url
		{
			get
			{
				//не меняется в зависимости от языка
				if ( _url == null )
					_url = SearchResult.FieldValue( "URI" );

				return _url;
			}
		}

		public string MimeType
		{
			get
			{
				//не меняется в зависимости от языка
				if (_mimetype == null)
					_mimetype = SearchResult.MimeType(WithContentTypes.Original);

				return _mimetype;
			}
		}

		public override ImageSource MainImage
		{
			get
			{
				return new BitmapImage( Images.Image32_Http );
			}
		}

		public override ImageSource AdditionalImage
		{
			get
			{
				return new BitmapImage( Images.Image16_HttpPost );
			}
		}

		public override string Type
		{
			get
			{
				return TranslationManager.Instance.Translate( "Client.SearchDocument.TypeHTTPPOST" );
			}
		}

		/// <summary>
		/// Appends the URL as a UrlPropertyData entry to the fresh base list and caches the result
		/// in _documentProperties.
		/// </summary>
		public override List<PropertyData> ElementProperties
		{
			get
			{
				if (_documentProperties == null)
				{
					_documentProperties = base.ElementProperties;

					_documentProperties.Add(new UrlPropertyData() { Caption = TranslationManager.Instance.Translate("Client.SearchDocument.ElementUrl"), Value = Url });
				}
				return _documentProperties;
			}
		}

		public override Visibility IsToUsersAvailable
		{
			get
			{
				return Visibility.Collapsed;
			}
		}

		public override string BetweenUsersText
		{
			get
			{
				// Shown in place of the receiving users, which IsToUsersAvailable collapses for
				// this view.
				return " – " + HeaderTitle;
			}
		}

		public override Visibility IsOpenExternalAvailable
		{
			get
			{
				return Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Both caches that hold translated text are cleared before their notifications are raised.
		/// </summary>
		public override void UpdateLanguage()
		{
			_documentProperties = null;
			_headerTitle = null;

			OnPropertyChanged("HeaderTitle");
			OnPropertyChanged("BetweenUsersText");
			base.UpdateLanguage();
		}

		private string _headerTitle;
		private string _url;
		private string _mimetype;

		/// <summary>
		/// Captures the part after "//" up to the next slash, which is the host part of the URL.
		/// </summary>
		private static readonly Regex _regexFindDomain = new Regex( "//([^/]+)/*", RegexOptions.Compiled );
	}

	/// <summary>
	/// View for a file uploaded through an HTTP POST. It keeps Url and HeaderTitle from its parent
	/// but shows the file icon and file name.
	/// </summary>
	public class SearchDocumentHttpPostFileView : SearchDocumentHttpPostView
	{

		public SearchDocumentHttpPostFileView(SearchDocument searchResult, int numberInList)
			: this(searchResult, numberInList, false)
		{

		}

		public SearchDocumentHttpPostFileView(SearchDocument searchResult, int numberInList, bool delayedResolving)
			: base( searchResult, numberInList, delayedResolving )
		{
		}

		public override string FileName
		{
			get
			{
				//не меняется в зависимости от языка
				if ( _fileName == null )
					_fileName = SearchResult.IndexedFieldValue( "original_name" );

				return _fileName;
			}
		}

		public virtual ImageSource FileType
		{
			get
			{
				//не меняется в зависимости от языка
				if ( _fileType == null )
					_fileType = IconExtractor.ExtractImageSourceForExtension( FileName, true );

				return _fileType;
			}
		}

		public override ImageSource MainImage
		{
			get
			{
				return FileType;
			}
		}

		public override ImageSource AdditionalImage
		{
			get
			{
				return new BitmapImage( Images.Image16_Http );
			}
		}

		public override string Type
		{
			get
			{
				return TranslationManager.Instance.Translate( "Client.SearchDocument.TypeHTTPPOSTFile" );
			}
		}

		/// <summary>
		/// Here base.ElementProperties is the HTTP POST override. It fills _documentProperties with
		/// the rule name (if any) plus the URL and returns that same list, and this method then
		/// appends the file name to it.
		/// </summary>
		public override List<PropertyData> ElementProperties
		{
			get
			{
				if (_documentProperties == null)
				{
					_documentProperties = base.ElementProperties;

					_documentProperties.Add(new PropertyData() { Caption = TranslationManager.Instance.Translate("Client.SearchDocument.ElementTransferredFileName"), Value = FileName });
				}
				return _documentProperties;
			}
		}

		public override Visibility IsToUsersAvailable
		{
			get
			{
				return Visibility.Collapsed;
			}
		}

		public override string BetweenUsersText
		{
			get
			{
				// Uses the translated type name instead of the header title that its parent shows.
				return " – " + Type;
			}
		}

		public override string OpenParentText
		{
			get
			{
				return TranslationManager.Instance.Translate("Client.SearchDocument.OpenParentHTTPPOSTInTab");
			}
		}

		/// <summary>
		/// The nullable cache is always set to Collapsed, so this view never offers the open-parent
		/// link.
		/// </summary>
		public override Visibility IsOpenParentAvailable
		{
			get
			{
				//не меняется в зависимости от языка
				if (_openParentTabVisibility == null)
					_openParentTabVisibility = Visibility.Collapsed;

				return ( Visibility )_openParentTabVisibility;
			}
		}

		/// <summary>
		/// Turns external opening back on, which the HTTP POST parent class hides.
		/// </summary>
		public override Visibility IsOpenExternalAvailable
		{
			get
			{
				return Visibility.Visible;
			}
		}

		/// <summary>
		/// Clears the list cache and notifies OpenParentText. The parent override then clears the
		/// header title and raises the remaining notifications.
		/// </summary>
		public override void UpdateLanguage()
		{
			_documentProperties = null;
			OnPropertyChanged("OpenParentText");
			base.UpdateLanguage();
		}

		private ImageSource _fileType;
		private string _fileName;
		private Visibility? _openParentTabVisibility;
	}
}
