/*
 * Shows an MSN file-transfer search hit in the result list by extending the MSN conversation view.
 * The file name, local user and remote user are read from the indexed fields "original_name",
 * "From" and "To" on first access and then cached. The file name also picks the main icon through
 * its extension. ElementProperties appends these three values to the base property list once and
 * caches that list, and UpdateLanguage drops the cache so the captions are rebuilt in the new
 * language.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using NorleZo.SecureTower.UIComponents;
using System.Windows;
using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.UIComponents.PropertyGrid;
using NorleZo.SecureTower.MultiLanguage;
using NorleZo.SecureTower.CommonInformation;
using System.Windows.Media.Imaging;

namespace NorleZo.SecureTower.SearchClient
{
	public class SearchDocumentMsnAttachmentView : SearchDocumentMsnConversationView
	{
		#region Internal class members
		private ImageSource _fileType;
		private string _fileName;
		private string _localUser;
		private string _remoteUser;
		#endregion

		#region Constructors
		/// <summary>
		/// Same as the three-argument constructor with delayedResolving set to false.
		/// </summary>
		public SearchDocumentMsnAttachmentView(SearchDocument searchResult, int numberInList)
			: this(searchResult, numberInList, false)
		{ }

		public SearchDocumentMsnAttachmentView(SearchDocument searchResult, int numberInList, bool delayedResolving)
			: base(searchResult, numberInList, null, delayedResolving)
		{ }
		#endregion

		#region Document visible members
		public override string FileName
		{
			get
			{
				// Only a non-null result is cached, so if the field is missing the index lookup
				// runs again on every read.
				if (_fileName == null)
				{
					_fileName = SearchResult.IndexedFieldValue("original_name");
				}
				return _fileName;
			}
		}

		public virtual ImageSource FileType
		{
			get
			{
				if (_fileType == null)
				{
					// The icon is looked up from the extension of FileName, so the first read of
					// FileType also fills the file-name cache.
					_fileType = IconExtractor.ExtractImageSourceForExtension(FileName, true);
				}
				return _fileType;
			}
		}

		public override string LocalUser
		{
			get
			{
				if (_localUser == null)
				{
					_localUser = SearchResult.IndexedFieldValue("From");
				}
				return _localUser;
			}
		}

		public override string RemoteUser
		{
			get
			{
				if (_remoteUser == null)
				{
					_remoteUser = SearchResult.IndexedFieldValue("To");
				}
				return _remoteUser;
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
				// A new BitmapImage is built on every read, unlike the cached file icon.
				return new BitmapImage(Images.Image16_Msn);
			}
		}

		public override string Type
		{
			get
			{
				return TranslationManager.Instance.Translate("Client.SearchDocument.TypeMSNFile");
			}
		}
		public override DateTime InterceptDateList
		{
			get { return SearchResult.InterceptDate; }
		}

		public override string InterceptDateListStr
		{
			get
			{
				return SearchResult.InterceptDate.ToString();
			}
		}
		public override List<PropertyData> ElementProperties
		{
			get
			{
				if (_documentProperties == null)
				{
					// Rows are added to the list the base property returns, so the three rows
					// below come after the base rows. The whole list is kept until UpdateLanguage
					// clears it.
					_documentProperties = base.ElementProperties;
					_documentProperties.Add(new PropertyData() { Caption = TranslationManager.Instance.Translate("Client.SearchDocument.ElementTransferredFileName"), Value = FileName });
					_documentProperties.Add(new PropertyData() { Caption = TranslationManager.Instance.Translate("Client.SearchDocument.ElementLocalUser"), Value = LocalUser });
					_documentProperties.Add(new PropertyData() { Caption = TranslationManager.Instance.Translate("Client.SearchDocument.ElementRemoteUser"), Value = RemoteUser });
				}
				return _documentProperties;
			}
		}

		public override Visibility IsOpenExternalAvailable
		{
			get
			{
				return Visibility.Visible;
			}
		}
		public override void UpdateLanguage()
		{
			// With the cache cleared, the next ElementProperties read translates the captions
			// again and re-reads the current values.
			_documentProperties = null;
			// Tells bindings to re-read these inherited texts so they show the new language.
			OnPropertyChanged("OpenParentText");
			OnPropertyChanged("AdditionalInformation");
			base.UpdateLanguage();
		}
		#endregion
	}
}
