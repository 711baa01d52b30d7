using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.UsersAuthServerAPI;

namespace NorleZo.SecureTower.SearchClient
{
    /// <summary>
    /// The activity of a user card on a day: everything intercepted under its accounts and
    /// addresses, in the whole day or in one hour of it.
    /// </summary>
    public partial class UserActivityReportPage : UserControl
    {
        private readonly ClientMainWindow _mainWindow;

        public UserActivityReportPage(ClientMainWindow mainWindow)
        {
            _mainWindow = mainWindow;
            InitializeComponent();

            dayDatePicker.SelectedDate = DateTime.Today;
            // Each Tag holds its hour 0 to 23 as an int, which hourButton_Click unboxes. For
            // example, hour 9 shows "9:00".
            for (int hour = 0; hour < 24; hour++)
            {
                var hourButton = new Button { Content = hour + ":00", Tag = hour, MinWidth = 45, Margin = new Thickness(0, 0, 2, 2) };
                hourButton.Click += hourButton_Click;
                hoursPanel.Children.Add(hourButton);
            }

            // If the API object or its Users is null, the list stays empty and no search can
            // start.
            if (_mainWindow.UsersAuthServerAPIObject != null && _mainWindow.UsersAuthServerAPIObject.Users != null)
            {
                // The custom sort on the default view orders the cards by FullName.
                usersListView.ItemsSource = _mainWindow.UsersAuthServerAPIObject.Users.Select(user => new UIUser(user)).ToList();
                ((ListCollectionView)CollectionViewSource.GetDefaultView(usersListView.ItemsSource)).CustomSort = new UserCardSorter("FullName");
            }
        }

        private void hourButton_Click(object sender, RoutedEventArgs e)
        {
            SearchActivity((int)((Button)sender).Tag);
        }

        private void wholeDayButton_Click(object sender, RoutedEventArgs e)
        {
            // Hour -1 means the whole day. HourGMT is then -1 too.
            SearchActivity(-1);
        }

        private void SearchActivity(int hour)
        {
            var uiUser = usersListView.SelectedItem as UIUser;
            // With no user card or no day chosen, nothing happens.
            if (uiUser == null || !dayDatePicker.SelectedDate.HasValue)
                return;

            DateTime day = dayDatePicker.SelectedDate.Value.Date;
            // HourGMT is the chosen local hour converted to UTC. On UTC+3, 9:00 local gives 6.
            // ResultCount is fixed at 1000.
            var searchRequest = new UserActivitySelectorRequestGenerator(_mainWindow.SearchServer.Indexes)
                {
                    SearchInFiles = true,
                    SearchInMail = true,
                    SearchInMessengers = true,
                    SearchInWeb = true,
                    FromDate = day,
                    ToDate = day + new TimeSpan(0, 23, 59, 59, 999),
                    Hour = hour,
                    HourGMT = hour == -1 ? -1 : day.AddHours(hour).ToUniversalTime().Hour,
                    ResultCount = 1000
                };
            // A user card with nothing to look for is not searched, rather than finding everything.
            searchRequest.Processor.RequestRestrictionsTree = UserRestrictions(uiUser.User, day);
            if (searchRequest.Processor.RequestRestrictionsTree != null)
                _mainWindow.ExecuteSearch(searchRequest, null);
        }

        /// <summary>
        /// Null when the card holds nothing to look for; else any of the user's messenger accounts as the local user, e-mail addresses as the sender,
        /// or addresses leased to the user on that day as the local address.
        /// </summary>
        private static IRequestRestriction UserRestrictions(User user, DateTime day)
        {
            var restrictions = new List<IRequestRestriction>();

            // ICQ, MSN and Skype accounts are all matched against the one local_user field.
            var accounts = user.ICQUINs.Concat(user.MSNLogins).Concat(user.SkypeAccounts).ToList();
            if (accounts.Count > 0)
            {
                IRequestRestrictionOperationTextSearch localUser = RequestRestrictionsProcessor.Create_TextSearch_RequestRestriction();
                localUser.FieldName = "local_user";
                localUser.Strings = accounts;
                restrictions.Add(localUser);
            }

            // Addresses are matched only as the sender, so mail that only reached the user is not
            // found here.
            if (user.EMails.Count > 0)
            {
                IRequestRestrictionOperationTextSearch from = RequestRestrictionsProcessor.Create_TextSearch_RequestRestriction();
                from.FieldName = "from";
                from.Strings = user.EMails.ToList();
                restrictions.Add(from);
            }

            foreach (IPAddressLease lease in user.IPAddressLeases.AddressLeases)
            {
                // A lease counts if the day is within its From and To days, ends included. A
                // missing end is open, so a lease ending on the day still counts.
                if ((lease.FromDate.HasValue && lease.FromDate.Value.Date > day) || (lease.ToDate.HasValue && lease.ToDate.Value.Date < day))
                    continue;
                // One restriction is added per lease, so an address leased twice appears twice.
                IRequestRestrictionOperationIPAddressSearch localIPAddress = RequestRestrictionsProcessor.Create_IPAddressSearch_RequestRestriction();
                localIPAddress.FieldName = "local_ip";
                localIPAddress.IPAddress1 = lease.IPAddress;
                restrictions.Add(localIPAddress);
            }

            return RequestRestrictionsProcessor.CombineRestrictions(restrictions.ToArray(), RequestRestrictionType.Or);
        }
    }
}
