/*
 * Presents a search hit that is an e-mail attachment. It builds on the mail message view, so the
 * sender, recipient and subject rows still apply. The icons, type label and parent-opening text
 * are replaced to describe the attachment. The attachment's name comes once from the indexed
 * "original_name" field and drives both the file-type icon and an extra property row.
 * UpdateLanguage drops the cached property list so the captions are translated again on the next
 * read.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.UIComponents.PropertyGrid;
using NorleZo.SecureTower.MultiLanguage;
using NorleZo.SecureTower.UIComponents;
using System.Windows;

namespace NorleZo.SecureTower.SearchClient
{
	public class SearchDocumentMailAttachmentView : SearchDocumentMailMessageView
	{
		private ImageSource _fileType;
		private string _fileName;

		public SearchDocumentMailAttachmentView(SearchDocument searchResult, int numberInList) : this (searchResult, numberInList, false)
		{}

		public SearchDocumentMailAttachmentView(SearchDocument searchResult, int numberInList, bool delayedResolving) : base(searchResult, numberInList, delayedResolving)
		{
		}

		public override string FileName
		{
			get
			{
				if (_fileName == null)
				{
					// Cached only once the lookup returns a non-null value.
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
					// Resolved once from the attachment name and reused as MainImage.
					_fileType = IconExtractor.ExtractImageSourceForExtension(FileName, true);
				}

				return _fileType;
			}
		}

		public override ImageSource MainImage
		{
			get { return FileType; }
		}

		public override ImageSource AdditionalImage
		{
			// Always shows the mail icon as the small overlay, in place of the message view's
			// paperclip.
			get { return new BitmapImage(Images.Image16_Mail); }
		}

		public override string Type
		{
			get { return TranslationManager.Instance.Translate("Client.SearchDocument.TypeMailAttachment"); }
		}

		public override string OpenParentText
		{
			get { return TranslationManager.Instance.Translate("Client.SearchDocument.OpenParentMailInTab"); }
		}

		public override Visibility IsOpenParentAvailable
		{
			get { return Visibility.Visible; }
		}

		public override List<PropertyData> ElementProperties
		{
			get
			{
				if (_documentProperties == null)
				{
					// _documentProperties is still null during this call, so the mail view adds
					// its From, To and Subject rows first and the attachment name ends up last.
					_documentProperties = base.ElementProperties;

					_documentProperties.Add(new PropertyData
												{
													Caption = TranslationManager.Instance.Translate("Client.SearchDocument.ElementAttachmentName"),
													Value = FileName
												});
				}

				return _documentProperties;
			}
		}

		public override void UpdateLanguage()
		{
			// Forces the property rows to be rebuilt with new captions before the base view
			// refreshes.
			_documentProperties = null;
			OnPropertyChanged("OpenParentText");
			OnPropertyChanged("TimeInterval");
			OnPropertyChanged("BetweenUsersText");
			base.UpdateLanguage();
		}
	}
}
