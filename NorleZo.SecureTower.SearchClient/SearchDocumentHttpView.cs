/*
 * Builds the list-row view of an HTTP URL search hit: fixed HTTP icons, a translated type caption,
 * a URL count, a begin–end time interval and an extra property-grid row. When the hit comes from a
 * user-activity selector with an hour chosen, the constructor reads that hour's count from the
 * "url_count_hours" field once, and UrlCount puts it in front of the total. Each derived string is
 * built on first read and cached in a field. UpdateLanguage clears the translated caches and
 * raises change notifications so bound controls read them again.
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
    public class SearchDocumentHttpView : SearchDocumentView
    {
        /// <summary>
        /// Convenience overload that passes delayedResolving as false to the full constructor.
        /// </summary>
        public SearchDocumentHttpView(SearchDocument searchResult, int numberInList,
            SearchRequestGenerator searchRequestGenerator)
            : this(searchResult, numberInList, searchRequestGenerator, false)
        {

        }

        /// <summary>
        /// Works out the optional per-hour URL count; if any check fails, _hourUrlCount stays null
        /// and UrlCount shows only the total.
        /// </summary>
        public SearchDocumentHttpView(SearchDocument searchResult, int numberInList, SearchRequestGenerator searchRequestGenerator, bool delayedResolving)
            : base(searchResult, numberInList, delayedResolving)
        {

            // The is test is false for a null generator too, so a missing generator also leaves
            // here.
            if (!(searchRequestGenerator is UserActivitySelectorRequestGenerator))
                return;

            var hourGmt = (searchRequestGenerator as UserActivitySelectorRequestGenerator).HourGMT;

            // An HourGMT of -1 means no hour is selected, so there is no per-hour figure to show.
            if (hourGmt == -1)
                return;

            var selectedHour = (searchRequestGenerator as UserActivitySelectorRequestGenerator).Hour;

            // The field holds counts separated by semicolons with a trailing ';'. Splitting
            // "4;0;...;7;" gives 25 items, the last one empty, and removing the last item leaves
            // 24.
            var hourMessageCountArr = searchResult.IndexedFieldValue("url_count_hours");

            var hourMessageCounts = new List<string>();
            hourMessageCounts.AddRange(hourMessageCountArr.Split(';'));
            hourMessageCounts.RemoveAt(hourMessageCounts.Count - 1);

            // The hour label is added only when exactly 24 hourly entries remain. The value is
            // indexed by HourGMT but labelled with Hour, so the two may differ: HourGMT 10 with
            // Hour 13 gives "<count at index 10> (13:00-14:00)".
            if (hourMessageCounts.Count == 24)
            {
                _hourUrlCount = hourMessageCounts[hourGmt] + " (" + selectedHour + ":00-" + (selectedHour + 1) + ":00)";
            }
        }

        public virtual string UrlCount
        {
            get
            {
                // Null means not computed yet. An empty field value is cached like any other
                // value.
                if (_urlCount == null)
                {
                    _urlCount = SearchResult.IndexedFieldValue("url_count");

                    if (!string.IsNullOrEmpty(_hourUrlCount))
                    {
                        // With an hour prefix the result reads, for example, "5 (13:00-14:00),
                        // Total 120", where "Total" is the translated word.
                        _urlCount = _hourUrlCount + ", " + TranslationManager.Instance.Translate("Client.SearchDocument.Total") + " " + _urlCount;
                    }
                }

                return _urlCount;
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
                    // An empty begin or end time is replaced by the translated "Unknown", so the
                    // result always has the form "x - y".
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
            // A new BitmapImage is created on each read; the icon is not cached.
            get { return new BitmapImage(Images.Image32_Http); }
        }

        public override ImageSource AdditionalImage
        {
            get { return new BitmapImage(Images.Image16_HttpGet); }
        }

        public override string Type
        {
            get { return TranslationManager.Instance.Translate("Client.SearchDocument.TypeHTTPUrls"); }
        }

        public override List<PropertyData> ElementProperties
        {
            get
            {
                if (_documentProperties == null)
                {
                    // Takes the property list from the base class, adds the URL count row and
                    // caches the result until UpdateLanguage clears it.
                    _documentProperties = base.ElementProperties;

                    _documentProperties.Add(new PropertyData { Caption = TranslationManager.Instance.Translate("Client.SearchDocument.ElementUrlCount"), Value = UrlCount });
                }

                return _documentProperties;
            }
        }

        /// <summary>
        /// HTTP hits have no recipient, so the "to users" part of the row is hidden.
        /// </summary>
        public override Visibility IsToUsersAvailable
        {
            get { return Visibility.Collapsed; }
        }

        public override string BetweenUsersText
        {
            get { return TranslationManager.Instance.Translate("Client.SearchDocument.BetweenUsersText"); }
        }

        public override Visibility IsOpenExternalAvailable
        {
            get { return Visibility.Collapsed; }
        }

        /// <summary>
        /// Clears the caches that hold translated text, so they are rebuilt in the new language on
        /// the next read. The begin and end time caches are not cleared.
        /// </summary>
        public override void UpdateLanguage()
        {
            _documentProperties = null;
            _urlCount = null;
            _timeInterval = null;

            OnPropertyChanged("UrlCount");
            OnPropertyChanged("TimeInterval");
            OnPropertyChanged("BetweenUsersText");

            base.UpdateLanguage();
        }

        /// <summary>
        /// Lazily filled caches; null means the value has not been built yet.
        /// </summary>
        private string _urlCount;
        private string _beginTimeString;
        private string _endTimeString;
        private string _timeInterval;
        /// <summary>
        /// Set only in the constructor. It stays null when no valid hourly breakdown applies.
        /// </summary>
        private readonly string _hourUrlCount;
    }
}
