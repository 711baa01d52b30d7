/*
 * Shows a Skype file-transfer search hit by extending the Skype view. The file name comes from the
 * indexed field "original_name" and is cached, and it also chooses the main icon through its
 * extension. ElementProperties builds the property rows once: the base rows, then the file name,
 * the sender and recipients from the base strings, and a direction row taken from the "received"
 * field. UpdateLanguage clears that cache so the rows are translated again on the next read.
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
	public class SearchDocumentSkypeFileView : SearchDocumentSkypeView
	{
		#region Internal class members
		private ImageSource _fileType;
		private string _fileName;
		#endregion

		#region Constructors
		/// <summary>
		/// Same as the three-argument constructor with delayedResolving set to false.
		/// </summary>
		public SearchDocumentSkypeFileView(SearchDocument searchResult, int numberInList)
			: this(searchResult, numberInList, false)
		{ }

		public SearchDocumentSkypeFileView(SearchDocument searchResult, int numberInList, bool delayedResolving)
			: base(searchResult, numberInList, null, delayedResolving)
		{ }
		#endregion

		#region Document visible members
		public override string FileName
		{
			get
			{
				// A null field value is not cached, so a missing name is looked up again on each
				// access.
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
					// Reading FileType goes through FileName, so the name lookup runs first if it
					// has not run yet.
					_fileType = IconExtractor.ExtractImageSourceForExtension(FileName, true);
				}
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
				// A new BitmapImage is created on every read of this property.
				return new BitmapImage(Images.Image16_Skype);
			}
		}

		public override string Type
		{
			get
			{
				return TranslationManager.Instance.Translate("Client.SearchDocument.TypeSkypeFile");
			}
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
					// The extra rows are appended to the list returned by the base property, after
					// its own rows.
					_documentProperties = base.ElementProperties;
					_documentProperties.Add(new PropertyData() { Caption = TranslationManager.Instance.Translate("Client.SearchDocument.ElementTransferredFileName"), Value = FileName });
					_documentProperties.Add(new PropertyData() { Caption = TranslationManager.Instance.Translate("Client.SearchDocument.ElementLocalUser"), Value = FromUserString });
					_documentProperties.Add(new PropertyData() { Caption = TranslationManager.Instance.Translate("Client.SearchDocument.ElementRemoteUser"), Value = ToUsersString });
					// The direction check is case-insensitive: "yes" or "YES" shows Received. Any
					// other value shows Sent, and so does a missing field, because a null string
					// never compares equal.
					_documentProperties.Add(new PropertyData()
					{
						Caption = TranslationManager.Instance.Translate("Client.SearchDocument.ElementDirection"),
						Value = string.Compare(SearchResult.IndexedFieldValue("received"), "yes", true) == 0 ? TranslationManager.Instance.Translate("Client.SearchDocument.ElementReceived") : TranslationManager.Instance.Translate("Client.SearchDocument.ElementSent")
					});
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
			// Clearing the cached rows makes the next ElementProperties read rebuild them with the
			// current translations.
			_documentProperties = null;

			base.UpdateLanguage();
		}
		#endregion
	}
}
