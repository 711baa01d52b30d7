/*
 * Holds one link entry, such as an account, mail address, messenger ID, IP address or phone, for
 * display in a WPF list, together with the users attached to it. Display text, icon and a
 * bracketed date are worked out from Type, Data and Date on each read. The Users collection drives
 * UsersCountVisibility through its CollectionChanged handler. That handler is the only place
 * PropertyChanged is raised, so setting Data, Date, Type, IsExpanded or IsSelected does not notify
 * bindings.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Linq;
using NorleZo.SecureTower.MultiLanguage;
using NorleZo.SecureTower.CommonInformation;

namespace NorleZo.SecureTower.UserResolveManager
{
    public class LinkInformation : INotifyPropertyChanged
    {
        public virtual string Data { get; set; }

        /// <summary>
        /// SID links show a fixed translated label instead of the raw Data; every other type shows
        /// Data unchanged.
        /// </summary>
        public virtual string Display
        {
            get
            {
                if (Type == LinkInformationType.SID)
                    return TranslationManager.Instance.Translate("UserResolveManager.LinkUserWindow.ActiveDirectoryAccount");

                return Data;
            }
        }

        public LinkInformation()
        {
            Users = new ObservableCollection<LinkInformationUIUser>();
            // The handler is attached before any user can be added, so the visibility follows
            // every change to the list; until the first change UsersCountVisibility keeps its
            // default Visible, which matches the empty list.
            Users.CollectionChanged += Users_CollectionChanged;
            IsExpanded = true;
        }

        void Users_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Visible only while the list is empty: adding the first user switches it to
            // Collapsed, and removing the last one switches it back to Visible.
            UsersCountVisibility = Users.Count() > 0 ? Visibility.Collapsed : Visibility.Visible;
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("UsersCountVisibility"));
        }

        public virtual DateTime? Date { get; set; }
        /// <summary>
        /// Empty when Date is null; otherwise the short date in the current culture's format,
        /// wrapped in parentheses.
        /// </summary>
        public string DateStr { get { return Date != null ? "(" + Date.Value.ToShortDateString() + ")" : string.Empty; } }
        public LinkInformationType Type { get; set; }
        public virtual string ItemImage
        {
            get
            {
                switch (Type)
                {
                    case LinkInformationType.SID:
                        return Images.Image16_ActiveDirectoryUserKey;
                    case LinkInformationType.EMail:
                        return Images.Image16_MailKey;
                    case LinkInformationType.ICQUin:
                        return Images.Image16_IcqKey;
                    case LinkInformationType.MSNAccount:
                        return Images.Image16_MsnKey;
                    case LinkInformationType.IPAddress:
                        return Images.Image16_NetworkCheckKey;
                    case LinkInformationType.Skype:
                        return Images.Image16_SkypeKey;
                    case LinkInformationType.Phone:
                        return Images.Image16_PhoneSoundKey;
                }
                // Types without an icon of their own get an empty string.
                return string.Empty;
            }
        }

        public ObservableCollection<LinkInformationUIUser> Users { get; private set; }

        public bool IsExpanded { get; set; }

        public bool IsSelected { get; set; }

        public Visibility UsersCountVisibility { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
