/*
 * Builds the list-row view of an ICQ conversation search hit: sender and recipient names with
 * fallbacks, a message count, a time interval, an encryption flag with a matching icon, and extra
 * property-grid rows. As in the other conversation views, the constructor can pick one hour's
 * count from "all_msg_count_hours" when a user-activity selector with a chosen hour produced the
 * hit. MessageCount then puts that count in front of the total. Values are cached on first read.
 * UpdateLanguage drops only the caches that hold translated text and raises change notifications.
 * Encryption drives the icon, the additional-information text and its visibility together.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.MultiLanguage;
using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.UIComponents.PropertyGrid;

namespace NorleZo.SecureTower.SearchClient
{
    public class SearchDocumentIcqConversationView : SearchDocumentView
    {
        /// <summary>
        /// Convenience overload that passes delayedResolving as false.
        /// </summary>
        public SearchDocumentIcqConversationView(SearchDocument searchResult, int numberInList, SearchRequestGenerator searchRequestGenerator)
            : this(searchResult, numberInList, searchRequestGenerator, false)
        {
        }

        /// <summary>
        /// Works out the optional per-hour message count kept in _hourMessageCount; each early
        /// return leaves it null.
        /// </summary>
        public SearchDocumentIcqConversationView(SearchDocument searchResult, int numberInList, SearchRequestGenerator searchRequestGenerator, bool delayedResolving)
            : base(searchResult, numberInList, delayedResolving)
        {

            if (searchRequestGenerator == null)
                return;

            if (!(searchRequestGenerator is UserActivitySelectorRequestGenerator))
                return;

            // An HourGMT of -1 means the selector has no hour chosen.
            var hourGmt = (searchRequestGenerator as UserActivitySelectorRequestGenerator).HourGMT;

            if (hourGmt == -1)
                return;

            var selectedHour = (searchRequestGenerator as UserActivitySelectorRequestGenerator).Hour;

            // Expects semicolon-separated counts with a trailing ';'. After the split, the last
            // (empty) item is dropped, and "3;0;...;9;" yields 24 entries.
            var hourMessageCountArr = searchResult.IndexedFieldValue("all_msg_count_hours");

            var hourMessageCounts = new List<string>();
            hourMessageCounts.AddRange(hourMessageCountArr.Split(';'));
            hourMessageCounts.RemoveAt(hourMessageCounts.Count - 1);

            // Only a 24-entry breakdown is used. The count is taken at index HourGMT and labelled
            // with Hour, for example "3 (9:00-10:00)".
            if (hourMessageCounts.Count == 24)
            {
                _hourMessageCount = hourMessageCounts[hourGmt] + " (" + selectedHour + ":00-" + (selectedHour + 1) + ":00)";
            }
        }

        /// <summary>
        /// Sender display name: the local nickname if present, otherwise the local UIN, otherwise
        /// the base class's FromIpAddress.
        /// </summary>
        public virtual string From
        {
            get
            {
                if (_from == null)
                {
                    // The nickname field is read twice when it is non-empty; the result is cached
                    // afterwards.
                    _from = SearchResult.FieldValue("local_nickname") != string.Empty ?
                        SearchResult.FieldValue("local_nickname") :
                        FromUin != string.Empty ? FromUin : FromIpAddress;
                }

                return _from;
            }
        }

        /// <summary>
        /// Recipient display name: the remote nickname, otherwise the remote UIN, otherwise the
        /// fixed, untranslated text "(unknown recepient)".
        /// </summary>
        public virtual string To
        {
            get
            {
                if (_to == null)
                {
                    _to = SearchResult.FieldValue("remote_nickname") != string.Empty ?
                        SearchResult.FieldValue("remote_nickname") :
                        ToUin != string.Empty ? ToUin : "(unknown recepient)";
                }

                return _to;
            }
        }

        /// <summary>
        /// Raw local user field, cached; From uses it as its second fallback.
        /// </summary>
        public virtual string FromUin
        {
            get
            {
                if (_fromUin == null)
                {
                    _fromUin = SearchResult.FieldValue("local_user");
                }

                return _fromUin;
            }
        }

        /// <summary>
        /// Raw remote user field, cached; To uses it as its second fallback.
        /// </summary>
        public virtual string ToUin
        {
            get
            {
                if (_toUin == null)
                {
                    _toUin = SearchResult.FieldValue("remote_user");
                }

                return _toUin;
            }
        }

        /// <summary>
        /// Total message count, prefixed when a per-hour count exists, for example "3 (9:00-10:00),
        /// Total 42".
        /// </summary>
        public virtual string MessageCount
        {
            get
            {
                if (_messageCount == null)
                {
                    _messageCount = SearchResult.IndexedFieldValue("message_count");

                    if (!string.IsNullOrEmpty(_hourMessageCount))
                    {
                        _messageCount = _hourMessageCount + ", " + TranslationManager.Instance.Translate("Client.SearchDocument.Total") + " " + _messageCount;
                    }
                }

                return _messageCount;
            }
        }

        public virtual string BeginTimeString
        {
            get
            {
                if (_beginTimeString == null)
                {
                    _beginTimeString = SearchResult.BeginDate.ToShortTimeString();
                }

                return _beginTimeString;
            }
        }

        public virtual string EndTimeString
        {
            get
            {
                if (_endTimeString == null)
                {
                    _endTimeString = SearchResult.EndDate.ToShortTimeString();
                }

                return _endTimeString;
            }
        }

        public virtual string TimeInterval
        {
            get
            {
                if (_timeInterval == null)
                {
                    // Either empty time string becomes the translated "Unknown".
                    _timeInterval = (BeginTimeString == string.Empty ?
                        TranslationManager.Instance.Translate("Client.SearchDocument.Unknown") : BeginTimeString) +
                                    " - " +
                                    (EndTimeString == string.Empty ? TranslationManager.Instance.Translate("Client.SearchDocument.Unknown") : EndTimeString);
                }

                return _timeInterval;
            }
        }

        /// <summary>
        /// Cached in a nullable bool so that a false result is also computed only once.
        /// </summary>
        public virtual bool IsEncrypted
        {
            get
            {
                if (!_isEncrypted.HasValue)
                {
                    // True only when "has_encrypted" equals "yes" in a case-insensitive
                    // comparison; any other value, including empty, gives false.
                    _isEncrypted = string.Compare(SearchResult.IndexedFieldValue("has_encrypted"), "yes", true) == 0;
                }

                return _isEncrypted.Value;
            }
        }

        /// <summary>
        /// Chooses the encrypted or plain ICQ icon from IsEncrypted and caches it; MainImage
        /// returns this cached instance.
        /// </summary>
        public virtual BitmapSource EncryptedType
        {
            get
            {
                if (_encryptedType == null)
                {
                    _encryptedType = new BitmapImage(IsEncrypted ? Images.Image32_IcqEncrypted : Images.Image32_Icq);
                }
                return _encryptedType;
            }
        }

        public override ImageSource MainImage
        {
            get { return EncryptedType; }
        }

        public override string Type
        {
            get { return TranslationManager.Instance.Translate("Client.SearchDocument.TypeICQConversation"); }
        }

        public override List<PropertyData> ElementProperties
        {
            get
            {
                // Extends the base property list with sender, recipient and message count rows;
                // the list is rebuilt after UpdateLanguage resets it.
                if (_documentProperties == null)
                {
                    _documentProperties = base.ElementProperties;

                    _documentProperties.Add(new PropertyData { Caption = TranslationManager.Instance.Translate("Client.SearchDocument.ElementLocalUser"), Value = From });
                    _documentProperties.Add(new PropertyData { Caption = TranslationManager.Instance.Translate("Client.SearchDocument.ElementRemoteUser"), Value = To });
                    _documentProperties.Add(new PropertyData { Caption = TranslationManager.Instance.Translate("Client.SearchDocument.ElementMessageCount"), Value = MessageCount });
                }

                return _documentProperties;
            }
        }

        /// <summary>
        /// Gives the translated notice only for encrypted conversations, matching the visibility
        /// returned by IsAdditionalInformationAvailable.
        /// </summary>
        public override string AdditionalInformation
        {
            get
            {
                if (!IsEncrypted)
                    return string.Empty;

                return TranslationManager.Instance.Translate("Client.SearchDocument.EncryptedMessagesDetected");
            }
        }

        public override Visibility IsAdditionalInformationAvailable
        {
            get
            {
                return IsEncrypted ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public override Visibility IsOpenExternalAvailable
        {
            get { return Visibility.Collapsed; }
        }

        /// <summary>
        /// For conversations, the date shown in the list is the end of the conversation rather than
        /// its start.
        /// </summary>
        public override System.DateTime InterceptDateList
        {
            get { return SearchResult.EndDate; }
        }


        public override string InterceptDateListStr
        {
            get { return SearchResult.EndDate.ToString(); }
        }

        /// <summary>
        /// Resets the translated caches and notifies bindings. From, To and the encryption values
        /// are not reset because they hold no translated text.
        /// </summary>
        public override void UpdateLanguage()
        {
            _documentProperties = null;
            _messageCount = null;
            _timeInterval = null;

            OnPropertyChanged("MessageCount");
            OnPropertyChanged("TimeInterval");
            OnPropertyChanged("AdditionalInformation");

            base.UpdateLanguage();
        }

        /// <summary>
        /// Lazy caches; null means the value has not been read from the search result yet.
        /// </summary>
        private string _from;
        private string _to;
        private string _fromUin;
        private string _toUin;
        private string _messageCount;
        private string _beginTimeString;
        private string _endTimeString;
        private string _timeInterval;
        private bool? _isEncrypted;
        private BitmapSource _encryptedType;
        /// <summary>
        /// Set only in the constructor; null unless a valid 24-hour breakdown and a selected hour
        /// were present.
        /// </summary>
        private readonly string _hourMessageCount;
    }
}
