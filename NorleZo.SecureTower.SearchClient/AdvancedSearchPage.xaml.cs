using System;
using System.Windows;
using System.Windows.Controls;
using NorleZo.SecureTower.SearchServerAPI;

namespace NorleZo.SecureTower.SearchClient
{
    /// <summary>
    /// A search for words in the chosen areas within a period of interception dates.
    /// </summary>
    public partial class AdvancedSearchPage : UserControl
    {
        private readonly ClientMainWindow _mainWindow;

        public AdvancedSearchPage(ClientMainWindow mainWindow)
        {
            _mainWindow = mainWindow;
            InitializeComponent();

            // The areas are filled only if the server is connected when the page is built. A later
            // connection does not fill them.
            if (_mainWindow.SearchServer.IsConnected)
                availableSearchAreas.InitAvailableSearchAreas(_mainWindow.SearchServer.Indexes);
        }

        /// <summary>
        /// The period runs from the start of the first day to the end of the last one.
        /// </summary>
        private void searchButton_Click(object sender, RoutedEventArgs e)
        {
            // With no area chosen, nothing is searched.
            if (!availableSearchAreas.IsAnySearchAreaSelected)
            {
                availableSearchAreas.BlinkAreas();
                return;
            }

            int resultCount;
            // ToDate moves to 23:59:59.999 of the chosen day, so that day counts whole. A result
            // count that is not a number, or is 0 or below, becomes 100: "abc" and "0" give 100,
            // "250" gives 250.
            var searchRequest = new AdvancedSearchRequestGenerator(_mainWindow.SearchServer.Indexes)
                {
                    QueryString = queryTextBox.Text.Trim(),
                    SearchInFiles = availableSearchAreas.IsFilesAreaChecked,
                    SearchInMail = availableSearchAreas.IsMailAreaChecked,
                    SearchInMessengers = availableSearchAreas.IsMessengersAreaChecked,
                    SearchInWeb = availableSearchAreas.IsWebAreaChecked,
                    FromDate = fromDatePicker.SelectedDate,
                    ToDate = toDatePicker.SelectedDate.HasValue ? toDatePicker.SelectedDate.Value.Date + new TimeSpan(0, 23, 59, 59, 999) : (DateTime?)null,
                    ResultCount = int.TryParse(resultCountTextBox.Text, out resultCount) && resultCount > 0 ? resultCount : 100
                };
            // An empty query still runs but is not kept in the query history.
            if (searchRequest.QueryString != string.Empty)
                SearchQueryCollection.Instance.AddQuery(searchRequest.QueryString);

            _mainWindow.ExecuteSearch(searchRequest, null);
        }
    }
}
