/*
 * Presents a search hit that is a file sent over ICQ as a row in the search client. It reuses the
 * ICQ conversation view and replaces its icons, type label and date. The file name is read once
 * from the indexed "original_name" field. That name feeds both the file-type icon used as the main
 * image and an extra row at the end of the property list. UpdateLanguage clears the cached
 * property list, so the rows and labels are rebuilt with new translations on the next read.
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
	public class SearchDocumentIcqAttachmentView : SearchDocumentIcqConversationView
	{
		private ImageSource _fileType;
		private string _fileName;

		public SearchDocumentIcqAttachmentView(SearchDocument searchResult, int numberInList) : this (searchResult, numberInList, false)
		{}

		/// <summary>
		/// Passes a null request generator to the conversation view; the delayedResolving flag is
		/// forwarded unchanged.
		/// </summary>
		public SearchDocumentIcqAttachmentView(SearchDocument searchResult, int numberInList, bool delayedResolving) : base(searchResult, numberInList, (SearchRequestGenerator)null, delayedResolving)
		{
		}

		public override string FileName
		{
			get
			{
				// A missing field leaves the cache null, so the index lookup repeats on every read
				// until a value comes back.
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
					// The icon is resolved from the file name once and reused; MainImage hands out
					// this same instance.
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
			// A new bitmap is built on every read to mark the hit as coming from ICQ next to the
			// file icon.
			get { return new BitmapImage(Images.Image16_Icq); }
		}

		public override string Type
		{
			get { return TranslationManager.Instance.Translate("Client.SearchDocument.TypeICQFile"); }
		}

		public override string OpenParentText
		{
			get { return TranslationManager.Instance.Translate("Client.SearchDocument.OpenICQInTab"); }
		}

		public override DateTime InterceptDateList
		{
			get { return SearchResult.InterceptDate; }
		}

		public override string InterceptDateListStr
		{
			// Uses the default DateTime.ToString, so the text follows the current culture.
			get { return SearchResult.InterceptDate.ToString(); }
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
					// The base list is extended in place, so the transferred file name comes after
					// every base row; the null check stops it from being appended twice.
					_documentProperties = base.ElementProperties;

					_documentProperties.Add(new PropertyData
												{
													Caption = TranslationManager.Instance.Translate("Client.SearchDocument.ElementTransferredFileName"), Value = FileName
												});
				}

				return _documentProperties;
			}
		}

		public override Visibility IsOpenExternalAvailable
		{
			get { return Visibility.Visible; }
		}

		public override void UpdateLanguage()
		{
			// Clearing the cache makes the next ElementProperties read rebuild its captions in the
			// new language.
			_documentProperties = null;
			OnPropertyChanged("OpenParentText");
			OnPropertyChanged("BetweenUsersText");
			base.UpdateLanguage();
		}
	}
}
