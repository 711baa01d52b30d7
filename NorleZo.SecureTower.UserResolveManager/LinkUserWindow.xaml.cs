using System.Linq;
using System.Windows;
using NorleZo.SecureTower.MultiLanguage;
using NorleZo.SecureTower.UIComponents;
using NorleZo.SecureTower.UsersAuthServerAPI;

namespace NorleZo.SecureTower.UserResolveManager
{
    /// <summary>
    /// Lists the identifiers of a document with the user cards that hold them, and adds the
    /// selected identifier to a user card that the administrator chooses. The caller commits.
    /// </summary>
    public partial class LinkUserWindow : Window
    {
        private readonly UsersAuthServerAPIObject _usersAuthServerAPIObject;
        private readonly LinkInformations _linkInformations;

        public LinkUserWindow(UsersAuthServerAPIObject usersAuthServerAPIObject, LinkInformations linkInformations)
        {
            InitializeComponent();

            _usersAuthServerAPIObject = usersAuthServerAPIObject;
            _linkInformations = linkInformations;
            foreach (LinkInformation linkInformation in _linkInformations.Data)
                FillUsers(linkInformation);
            linkInformationsTreeView.ItemsSource = _linkInformations.Data;
        }

        private static void FillUsers(LinkInformation linkInformation)
        {
            // Cleared first so refreshing does not duplicate entries; with no response the list
            // stays empty.
            linkInformation.Users.Clear();
            UserResolveResponse response = UserResolverManager.Instance.ResolveUser(
                new UserResolveRequest { Data = linkInformation.Data, Date = linkInformation.Date, InformationType = linkInformation.Type });
            if (response == null || response.ResolvedUsers == null)
                return;
            foreach (User user in response.ResolvedUsers)
                linkInformation.Users.Add(new LinkInformationUIUser(user));
        }

        private void linkButton_Click(object sender, RoutedEventArgs e)
        {
            // Only the first selected identifier is linked; with none selected the button does
            // nothing.
            LinkInformation linkInformation = _linkInformations.Data.FirstOrDefault(information => information.IsSelected);
            if (linkInformation == null)
                return;

            var selectUserWindow = new SelectUserWindow(_usersAuthServerAPIObject) { Owner = this };
            if (selectUserWindow.ShowDialog() != true)
                return;

            IUsers users = _usersAuthServerAPIObject.UsersAuthServerAPI.Users;
            // The card is read again by ID and changed only when IsEditAvailable allows it;
            // otherwise a warning is shown and nothing is changed.
            User user = users.User(selectUserWindow.SelectedUser.User.ID);
            if (user == null || !users.IsEditAvailable(user))
            {
                MessageBox.Show(this, TranslationManager.Instance.Translate("UserAuthServerAPIObject.ModifyWarning"),
                    TranslationManager.Instance.Translate("Warning"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            AddToUserCard(user, linkInformation);
            // Order: save the card, refresh the users, then resolve again so the list shows the
            // new holder.
            users.ModifyUser(user);
            _usersAuthServerAPIObject.RefreshUsers();
            FillUsers(linkInformation);
        }

        /// <summary>
        /// An IP address is leased to the user from the day it was seen on.
        /// </summary>
        private static void AddToUserCard(User user, LinkInformation linkInformation)
        {
            switch (linkInformation.Type)
            {
                case LinkInformationType.SID:
                    // A SID replaces the account; every other type is appended, without a check
                    // for duplicates.
                    user.ADAccount = linkInformation.Data;
                    break;
                case LinkInformationType.EMail:
                    user.EMails.Add(linkInformation.Data);
                    break;
                case LinkInformationType.ICQUin:
                    user.ICQUINs.Add(linkInformation.Data);
                    break;
                case LinkInformationType.MSNAccount:
                    user.MSNLogins.Add(linkInformation.Data);
                    break;
                case LinkInformationType.Skype:
                    user.SkypeAccounts.Add(linkInformation.Data);
                    break;
                case LinkInformationType.Phone:
                    user.Phones.Add(linkInformation.Data);
                    break;
                case LinkInformationType.IPAddress:
                    // Only the day part is kept; without a Date the lease has no start, and no end
                    // is set either way.
                    user.IPAddressLeases.Add(new IPAddressLease
                        {
                            IPAddress = linkInformation.Data,
                            FromDate = linkInformation.Date.HasValue ? linkInformation.Date.Value.Date : (System.DateTime?)null
                        });
                    break;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.HideMinimizeAndMaximizeButtons();
        }
    }
}
