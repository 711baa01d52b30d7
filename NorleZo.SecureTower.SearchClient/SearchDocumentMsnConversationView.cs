/*
 * Builds the list-row view of an MSN conversation search hit: local user, single remote user, a
 * list of other participants, a message count and a time interval, plus extra property-grid rows.
 * The constructor can pick one hour's count from "all_msg_count_hours" when a user-activity
 * selector with a chosen hour produced the hit, and MessageCount puts it in front of the total.
 * Whether the "to users" part and its separator are shown depends on the same test over
 * RemoteUser, LocalUser and Users. Values are cached on first read, and UpdateLanguage clears the
 * translated ones.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.MultiLanguage;
using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.UIComponents.PropertyGrid;

namespace NorleZo.SecureTower.SearchClient
{
    public class SearchDocumentMsnConversationView : SearchDocumentView
    {
        /// <summary>
        /// Convenience overload that passes delayedResolving as false.
        /// </summary>
        public SearchDocumentMsnConversationView(SearchDocument searchResult, int numberInList, SearchRequestGenerator searchRequestGenerator)
            : this(searchResult, numberInList, searchRequestGenerator, false)
        {
        }

        /// <summary>
        /// Works out the optional per-hour message count; each early return leaves
        /// _hourMessageCount null.
        /// </summary>
        public SearchDocumentMsnConversationView(SearchDocument searchResult, int numberInList,
            SearchRequestGenerator searchRequestGenerator, bool delayedResolving)
            : base(searchResult, numberInList, delayedResolving)
        {

            if (searchRequestGenerator == null)
                return;

            if (!(searchRequestGenerator is UserActivitySelectorRequestGenerator))
                return;

            // An HourGMT of -1 means no hour is selected.
            var hourGmt = (searchRequestGenerator as UserActivitySelectorRequestGenerator).HourGMT;

            if (hourGmt == -1)
                return;

            var selectedHour = (searchRequestGenerator as UserActivitySelectorRequestGenerator).Hour;

            // Semicolon-separated counts with a trailing ';'; dropping the empty last item should
            // leave 24 entries.
            var hourMessageCountArr = searchResult.IndexedFieldValue("all_msg_count_hours");

            var hourMessageCounts = new List<string>();
            hourMessageCounts.AddRange(hourMessageCountArr.Split(';'));
            hourMessageCounts.RemoveAt(hourMessageCounts.Count - 1);

            // The count at index HourGMT is labelled with Hour, for example "2 (18:00-19:00)"; any
            // other entry count adds no prefix.
            if (hourMessageCounts.Count == 24)
            {
                _hourMessageCount = hourMessageCounts[hourGmt] + " (" + selectedHour + ":00-" + (selectedHour + 1) + ":00)";
            }
        }

        /// <summary>
        /// Raw local user field, cached; Users removes this value from the participant list.
        /// </summary>
        public virtual string LocalUser
        {
            get
            {
                if (_localUser == null)
                {
                    _localUser = SearchResult.IndexedFieldValue("msn_lu");
                }

                return _localUser;
            }
        }

        /// <summary>
        /// Raw remote user field, cached; when it is empty, the remote-users row is left blank.
        /// </summary>
        public virtual string RemoteUser
        {
            get
            {
                if (_remoteUser == null)
                {
                    _remoteUser = SearchResult.IndexedFieldValue("msn_srul");
                }

                return _remoteUser;
            }
        }

        /// <summary>
        /// Lists the participants other than the local user, joined with ", ".
        /// </summary>
        public virtual string Users
        {
            get
            {
                if (_users == null)
                {
                    var users = SearchResult.IndexedFieldValue("msn_sful");

                    // Splits on both commas and spaces and drops empty items, so "a@x, b@y,c@z"
                    // becomes three names.
                    var usersList = users.Split(new[] { ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries).ToList();

                    // List.Remove deletes only the first exact match. With LocalUser "a@x" the
                    // example gives "b@y, c@z"; if no name matches, the list is unchanged.
                    usersList.Remove(LocalUser);

                    _users = string.Join(", ", usersList.ToArray());
                }

                return _users;
            }
        }

        /// <summary>
        /// Total message count, prefixed when a per-hour count exists, for example "2
        /// (18:00-19:00), Total 57".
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

        public override ImageSource MainImage
        {
            // A new BitmapImage is created on each read.
            get { return new BitmapImage(Images.Image32_Msn); }
        }

        public override string Type
        {
            get { return TranslationManager.Instance.Translate("Client.SearchDocument.TypeMSNConversation"); }
        }

        public override List<PropertyData> ElementProperties
        {
            get
            {
                if (_documentProperties == null)
                {
                    // Extends the base property list with four rows and caches it until
                    // UpdateLanguage clears it.
                    _documentProperties = base.ElementProperties;

                    _documentProperties.Add(new PropertyData { Caption = TranslationManager.Instance.Translate("Client.SearchDocument.ElementLocalUser"), Value = LocalUser });
                    _documentProperties.Add(new PropertyData { Caption = TranslationManager.Instance.Translate("Client.SearchDocument.ElementRemoteUser"), Value = RemoteUser });
                    // The other-participants row is filled only when a remote user is known;
                    // otherwise it shows an empty string.
                    _documentProperties.Add(new PropertyData { Caption = TranslationManager.Instance.Translate("Client.SearchDocument.ElementRemoteUsers"), Value = RemoteUser != string.Empty ? Users : "" });
                    _documentProperties.Add(new PropertyData { Caption = TranslationManager.Instance.Translate("Client.SearchDocument.ElementMessageCount"), Value = MessageCount });
                }

                return _documentProperties;
            }
        }

        public override Visibility IsOpenExternalAvailable
        {
            get { return Visibility.Collapsed; }
        }

        public override Visibility IsToUsersAvailable
        {
            get
            {
                // Shows the recipient part when a remote user is known, or when both the local
                // user and other participants are known. BetweenUsersText uses the same test, so
                // the separator appears exactly when this part is visible.
                return (RemoteUser != string.Empty || (LocalUser != string.Empty && Users != string.Empty)) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public override string BetweenUsersText
        {
            get
            {
                // Returns a dash with spaces around it, or nothing, under the same condition as
                // IsToUsersAvailable.
                return (RemoteUser != string.Empty || (LocalUser != string.Empty && Users != string.Empty)) ? " – " : "";
            }
        }

        /// <summary>
        /// Conversations are listed by their end date.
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
        /// Clears the translated caches and notifies bindings. User fields and time strings keep
        /// their cached values.
        /// </summary>
        public override void UpdateLanguage()
        {
            _documentProperties = null;
            _messageCount = null;
            _timeInterval = null;

            OnPropertyChanged("MessageCount");
            OnPropertyChanged("TimeInterval");

            base.UpdateLanguage();
        }

        /// <summary>
        /// Lazy caches; null means the value has not been built yet.
        /// </summary>
        private string _localUser;
        private string _remoteUser;
        private string _users;
        private string _messageCount;
        private string _beginTimeString;
        private string _endTimeString;
        private string _timeInterval;
        /// <summary>
        /// Set only in the constructor; null unless a selected hour and a 24-entry breakdown were
        /// present.
        /// </summary>
        private readonly string _hourMessageCount;
    }
}
