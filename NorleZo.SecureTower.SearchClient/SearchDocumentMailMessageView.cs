/*
 * Turns a mail search hit into display values for the search client. Sender, recipient, subject
 * and the attachment and header-only flags are each read lazily from indexed fields of the
 * SearchDocument and cached. These values choose the icons, fill property rows appended to the
 * base list and control the header-only notice. Subclasses such as the attachment view extend
 * ElementProperties through base. UpdateLanguage clears the shared property cache so the captions
 * are translated again on the next read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.UIComponents.PropertyGrid;
using NorleZo.SecureTower.MultiLanguage;
using System.Windows;

namespace NorleZo.SecureTower.SearchClient
{
	public class SearchDocumentMailMessageView : SearchDocumentView
	{
		private string _from;
		private string _to;
		private string _subject;
		/// <summary>
		/// Nullable so that null means not yet read; once set, a false result stays cached like a
		/// true one.
		/// </summary>
		private bool? _hasAttachments;
		private bool? _isOnlyHeader;

		public SearchDocumentMailMessageView(SearchDocument searchResult, int numberInList) : this(searchResult, numberInList, false)
		{}

		public SearchDocumentMailMessageView(SearchDocument searchResult, int numberInList, bool delayedResolving) : base(searchResult, numberInList, delayedResolving)
		{
		}

		public virtual string From
		{
			get
			{
				if (_from == null)
				{
					// A null field value is not cached, so the lookup repeats on the next read.
					_from = SearchResult.IndexedFieldValue("from");
				}

				return _from;
			}
		}

		public virtual string To
		{
			get
			{
				if (_to == null)
				{
					_to = SearchResult.IndexedFieldValue("to");
				}

				return _to;
			}
		}

		public virtual string Subject
		{
			get
			{
				if (_subject == null)
				{
					_subject = SearchResult.IndexedFieldValue("subject");
				}

				return _subject;
			}
		}

		public virtual bool HasAttachments
		{
			get
			{
				if (_hasAttachments == null)
				{
					// Case-insensitive match with "y": "Y" gives true, while "yes" or a missing
					// field gives false.
					_hasAttachments =
						string.Compare(SearchResult.IndexedFieldValue("has_attach"), "y", true) == 0;
				}

				return _hasAttachments.Value;
			}
		}

		public virtual bool IsOnlyHeader
		{
			get
			{
				if (_isOnlyHeader == null)
				{
					// Unlike has_attach, this field is matched against "yes", so "y" gives false
					// here.
					_isOnlyHeader =
						string.Compare(SearchResult.IndexedFieldValue("only_header"), "yes", true) == 0;
				}

				return _isOnlyHeader.Value;
			}
		}

		public override ImageSource MainImage
		{
			get
			{
				// An SMTP source protocol, compared ignoring case, marks the mail as sent; any
				// other protocol shows the received icon.
				if (string.Compare(FromProtocol, AvailableProtocols.SMTPProtocolName, true) == 0)
				{
					return new BitmapImage(Images.Image32_MailSent);
				}
				else
				{
					return new BitmapImage(Images.Image32_MailReceived);
				}
			}
		}

		public override ImageSource AdditionalImage
		{
			get
			{
				// Returning null leaves the overlay empty for mails without attachments.
				if (!HasAttachments)
				{
					return null;
				}
				return new BitmapImage(Images.Image16_Attachment);
			}
		}

		public override string Type
		{
			get { return TranslationManager.Instance.Translate("Client.SearchDocument.TypeMailMessage"); }
		}

		public override List<PropertyData> ElementProperties
		{
			get
			{
				if (_documentProperties == null)
				{
					// Rows are added as From, To, Subject after the base rows; subclasses that
					// call this through base append their own rows after these.
					_documentProperties = base.ElementProperties;

					_documentProperties.Add(new PropertyData
					{
						Caption = TranslationManager.Instance.Translate("Client.SearchDocument.ElementFrom"),
						Value = From
					});
					_documentProperties.Add(new PropertyData
					{
						Caption = TranslationManager.Instance.Translate("Client.SearchDocument.ElementTo"),
						Value = To
					});
					_documentProperties.Add(new PropertyData
					{
						Caption = TranslationManager.Instance.Translate("Client.SearchDocument.ElementSubject"),
						Value = Subject
					});
				}

				return _documentProperties;
			}
		}

		public override string AdditionalInformation
		{
			get
			{
				if (IsOnlyHeader)
				{
					// Only header-only mails get a notice; all others get an empty string.
					return TranslationManager.Instance.Translate("Client.SearchDocument.ElementHeaderOnly");
				}

				return string.Empty;
			}
		}

		public override Visibility IsAdditionalInformationAvailable
		{
			get
			{
				// Follows the same flag as AdditionalInformation, so the notice area collapses
				// whenever there is no header-only text.
				return IsOnlyHeader ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		public override void UpdateLanguage()
		{
			// Only the rows are rebuilt; the cached From, To and Subject values are kept because
			// they do not depend on language.
			_documentProperties = null;
			OnPropertyChanged("OpenParentText");
			OnPropertyChanged("AdditionalInformation");
			base.UpdateLanguage();
		}
	}
}
