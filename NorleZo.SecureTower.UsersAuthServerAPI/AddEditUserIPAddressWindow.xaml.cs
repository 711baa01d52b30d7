/*
 * A modal dialog for entering an IP address with an optional date range; the caller sets the
 * properties, shows the dialog and reads them back when DialogResult is true. Accepting first
 * rejects a range whose end precedes its start, then lets a subscribed check flag the entry, which
 * the user may still confirm.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using NorleZo.SecureTower.PriteTec.FgDateTimePickerControl;
using NorleZo.SecureTower.PriteTec.FGIPAddressControl;
using NorleZo.SecureTower.MultiLanguage;
using NorleZo.SecureTower.UIComponents;

namespace NorleZo.SecureTower.UsersAuthServerAPI
{
    public partial class AddEditUserIPAddressWindow : Window
    {
        public AddEditUserIPAddressWindow()
        {
            InitializeComponent();
        }

        public string IPAddress
        {
            // Every "-1" substring in the control's text becomes "0" before the address is
            // returned.
            get { return IPAddressEdit.AddressString.Replace("-1","0"); }
            set { IPAddressEdit.AddressString = value; }
        }

        public DateTime? FromDate
        {
            get 
            {
                var declaredFromTime = fromDateEdit.SetDate;
                // Only the date part is kept, so a picked time such as 14:30 on a day reads back
                // as midnight of that day.
                return declaredFromTime == null ? null : (DateTime?)declaredFromTime.Value.Date;
            }

            set { fromDateEdit.SetDate = value; }
        }

        public DateTime? ToDate
        {
            get 
            {
                var declaredToTime = toDateEdit.SetDate;
                return declaredToTime == null ? null : (DateTime?)declaredToTime.Value.Date;
            }

            set { toDateEdit.SetDate = value; }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.HideMinimizeAndMaximizeButtons();
        }

        private void acceptButton_Click(object sender, RoutedEventArgs e)
        {
            var validToDate = ToDate;
            var validFromDate = FromDate;
            // The order is only checked when both ends are set, so an open-ended range passes.
            if ((validToDate != null && validFromDate != null) &&
                validToDate < validFromDate)
            {
                MessageBox.Show(this, TranslationManager.Instance.Translate("AddEditUserIPAddressUsageWindow.ValidDateInterval"),
                                TranslationManager.Instance.Translate("Warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // A false result from the handler asks the user; answering No keeps the dialog open,
            // and Yes accepts anyway.
            if ((OnCheckIPAddress != null) &&
                !OnCheckIPAddress(IPAddress, FromDate, ToDate))
            {
                if (MessageBox.Show(this, TranslationManager.Instance.Translate("AddEditUserIPAddressUsageWindow.AlreadyAdded"),
                                TranslationManager.Instance.Translate("Warning"), MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                {
                    return;
                }
            }

            // Setting DialogResult closes the modal window and makes ShowDialog return true.
            DialogResult = true;
        }

        /// <summary>
        /// With no subscriber the check is skipped; handlers receive the converted address and the
        /// date-only bounds.
        /// </summary>
        public event CheckIPAddress OnCheckIPAddress;
    }
}
