/*
 * Shows the server's regular expressions in a list grouped by type and lets the user add, edit,
 * duplicate, delete and pick one. The constructor loads the server list and puts six in-built
 * entries in front of it. These entries are held only in the local ObservableCollection, which
 * every handler later casts ItemsSource back to. Add, edit, duplicate and delete call the shared
 * OperationListUserControl.SecurityCenterServerAPI first and change the local list only after that
 * call succeeds. SelectionChanged keeps the button states in step with the selection, and the key
 * and double-click handlers go through those states, so in-built entries can be selected or
 * duplicated but never edited or deleted.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.UIComponents;
using System.Collections.Generic;

namespace NorleZo.SecureTower.SecurityCenterServerAPI {
    /// <summary>
    /// Interaction logic for RegexManagerWindow.xaml
    /// </summary>
    public partial class RegexManagerWindow : Window {
        public RegexManagerWindow() {
            InitializeComponent();
            // Without a server API the list gets no ItemsSource and stays empty, and every
            // server-bound handler returns early before it would cast ItemsSource.
            if (OperationListUserControl.SecurityCenterServerAPI != null) {
                List<RegexItem> regexItems = OperationListUserControl.SecurityCenterServerAPI.GetRegexes();
                ObservableCollection<RegexItem> regexItemsObsCollection = new ObservableCollection<RegexItem>(regexItems);
                // The in-built entries go in at indexes 0 to 5, ahead of the server items, and are
                // never sent to the server, so they carry no server ID; their InBuilt type is what
                // the edit and delete checks test.
                regexItemsObsCollection.Insert(0, new RegexItem {
                    Name = "Credit card",
                    Regex = "(\"==== ==== ==== ====\") or (\"================\")",
                    Type = RegexType.InBuilt,
                });
                regexItemsObsCollection.Insert(1, new RegexItem {
                    Name = "E-mail",
                    Regex = "\"##[^@]+@[^@]+\"",
                    Type = RegexType.InBuilt,
                });
                regexItemsObsCollection.Insert(2, new RegexItem {
                    Name = "ZIP Code",
                    Regex = "======",
                    Type = RegexType.InBuilt,
                });
                regexItemsObsCollection.Insert(3, new RegexItem {
                    Name = "Url",
                    Regex = "\"http\" or \"ftp\" or \"www\"",
                    Type = RegexType.InBuilt,
                });
                regexItemsObsCollection.Insert(4, new RegexItem {
                    Name = "U.S. SSN",
                    Regex = "\"=== == ====\"",
                    Type = RegexType.InBuilt,
                });
                regexItemsObsCollection.Insert(5, new RegexItem {
                    Name = "U.S. Employer Identification Number",
                    Regex = "\"== =======\"",
                    Type = RegexType.InBuilt,
                });
                regexListView.ItemsSource = regexItemsObsCollection;
            }
            // Called with null arguments, which the handler never reads, to set the button states
            // before any selection exists: with nothing selected, all four buttons start disabled.
            regexListView_SelectionChanged(null, null);
            if (SecurityCenterServerAPICommon.Settings != null) {
                // Restores the saved window state; pairs with SaveWindowState in the Closing
                // handler.
                SecurityCenterServerAPICommon.Settings.RestoreWindowState(this);
            }
        }

        void Window_Loaded(object sender, RoutedEventArgs e) {
            this.HideMinimizeAndMaximizeButtons();
            // Grouping is applied to the default view, the one the ListView displays, so items
            // split into InBuilt and Custom groups by their Type property; the null check covers
            // an ItemsSource that was never set.
            CollectionView itemsView = (CollectionView) CollectionViewSource.GetDefaultView(regexListView.ItemsSource);
            if (itemsView != null && itemsView.CanGroup == true) {
                // Clearing first keeps a second Loaded event from stacking a duplicate grouping.
                itemsView.GroupDescriptions.Clear();
                PropertyGroupDescription groupDescription = new PropertyGroupDescription("Type");
                itemsView.GroupDescriptions.Add(groupDescription);
            }
        }

        public RegexItem SelectedRegexItem {
            get {
                // Null when nothing is selected or when the selected object is not a RegexItem,
                // because of the as-cast.
                return regexListView.SelectedItem != null ? regexListView.SelectedItem as RegexItem : null;
            }
        }

        private void addNewRegexButton_Click(object sender, RoutedEventArgs e) {
            if (OperationListUserControl.SecurityCenterServerAPI == null) {
                return;
            }
            EditRegexWindow editRegexWindow = new EditRegexWindow {
                Owner = this,
                Caption = "Add new regular expression",
                TitleImage = new BitmapImage(Images.Image32_RegExAdd),
            };
            // Only a confirmed dialog creates anything, and new entries are always Custom, so they
            // can later be edited and deleted.
            if (editRegexWindow.ShowDialog() == true) {
                RegexItem regexItem = new RegexItem {
                    Name = editRegexWindow.RegexName,
                    Regex = editRegexWindow.Regex,
                    Type = RegexType.Custom,
                };
                //Add regexItem to DB and set new ID
                try {
                    // The ID comes back from the server, and the item joins the local list only
                    // after this call succeeds, so a failure leaves the list unchanged.
                    regexItem.ID = OperationListUserControl.SecurityCenterServerAPI.AddRegexItem(regexItem);
                } catch (Exception ex) {
                    Log.MainLog.Error("Can't add regular expression: ", ex);
                    MessageBox.Show(Owner, "Can't add regular expression: " + Environment.NewLine + ex.Message, Owner.Title, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                ((ObservableCollection<RegexItem>) regexListView.ItemsSource).Add(regexItem);
                // Selecting and focusing the new item makes it visible and the target of the next
                // edit or delete; the grouped view places it under Custom.
                regexListView.SelectedItem = regexItem;
                regexListView.Focus();
            }
        }

        /// <summary>
        /// Changes are made to the selected item in place before the server update. If the update
        /// throws, the item gets its old name and pattern back.
        /// </summary>
        private void editRegexButton_Click(object sender, RoutedEventArgs e) {
            if (OperationListUserControl.SecurityCenterServerAPI == null) {
                return;
            }
            if (regexListView.SelectedItem != null) {
                RegexItem regexItem = (RegexItem) regexListView.SelectedItem;
                // In-built entries exist only in the local list and have no server record to
                // update, so they are left alone here as well as by the disabled button.
                if (regexItem.Type == RegexType.InBuilt) {return;}
                EditRegexWindow editRegexWindow = new EditRegexWindow {
                    Owner = this,
                    RegexName = regexItem.Name,
                    Regex = regexItem.Regex,
                    Caption = "Edit regular expression",
                    TitleImage = new BitmapImage(Images.Image32_RegExModify),
                };
                if (editRegexWindow.ShowDialog() == true) {
                    string oldName = regexItem.Name;
                    string oldRegex = regexItem.Regex;
                    regexItem.Name = editRegexWindow.RegexName;
                    regexItem.Regex = editRegexWindow.Regex;
                    try {
                        // The list keeps this same object, so nothing is inserted or removed; only
                        // the server call can fail at this point.
                        OperationListUserControl.SecurityCenterServerAPI.UpdateRegexItem(regexItem);
                    } catch (Exception ex) {
                        Log.MainLog.Error("Can't modify regular expression: ", ex);
                        regexItem.Name = oldName;
                        regexItem.Regex = oldRegex;
                        MessageBox.Show(Owner, "Can't modify regular expression: " + Environment.NewLine + ex.Message, Owner.Title, MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }
            }
        }

        private void deleteRegexButton_Click(object sender, RoutedEventArgs e) {
            if (OperationListUserControl.SecurityCenterServerAPI == null) {
                return;
            }
            if (regexListView.SelectedItem != null) {
                RegexItem regexItem = (RegexItem) regexListView.SelectedItem;
                if (regexItem.Type == RegexType.InBuilt) {return;}
                // Asks before deleting; any answer other than Yes leaves both the server and the
                // list as they are.
                MessageBoxResult messageBoxRes = MessageBox.Show(Owner, "Do you really want to delete this regular expression?", Owner.Title, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (messageBoxRes == MessageBoxResult.Yes) {
                    try {
                        // Deletion goes by ID, and the local entry is removed only after the
                        // server call succeeds.
                        OperationListUserControl.SecurityCenterServerAPI.RemoveRegexItem(regexItem.ID);
                    } catch (Exception ex) {
                        Log.MainLog.Error("Can't delete regular expression: ", ex);
                        MessageBox.Show(Owner, "Can't delete regular expression: " + Environment.NewLine + ex.Message, Owner.Title, MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                    ((ObservableCollection<RegexItem>) regexListView.ItemsSource).Remove(regexItem);
                }
            }
        }

        private void duplicateRegexButton_Click(object sender, RoutedEventArgs e) {
            if (OperationListUserControl.SecurityCenterServerAPI == null) {
                return;
            }
            if (regexListView.SelectedItem != null) {
                RegexItem regexItem = (RegexItem) regexListView.SelectedItem;
                // There is no in-built check here, so an in-built pattern can serve as the
                // starting point for an editable Custom entry. Only the pattern is copied into the
                // dialog; the name is not prefilled.
                EditRegexWindow editRegexWindow = new EditRegexWindow {
                    Owner = this,
                    Regex = regexItem.Regex,
                    Caption = "Duplicate regular expression",
                    TitleImage = new BitmapImage(Images.Image32_RegExDuplicate),
                };
                if (editRegexWindow.ShowDialog() == true) {
                    RegexItem dupRegexItem = new RegexItem {
                        Name = editRegexWindow.RegexName,
                        Regex = editRegexWindow.Regex,
                        Type = RegexType.Custom,
                    };
                    //Add regexItem to DB and set new ID
                    try {
                        // The copy gets its own server ID and is independent of the entry it came
                        // from.
                        dupRegexItem.ID = OperationListUserControl.SecurityCenterServerAPI.AddRegexItem(dupRegexItem);
                    } catch (Exception ex) {
                        Log.MainLog.Error("Can't duplicate regular expression: ", ex);
                        MessageBox.Show(Owner, "Can't duplicate regular expression: " + Environment.NewLine + ex.Message, Owner.Title, MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                    ((ObservableCollection<RegexItem>) regexListView.ItemsSource).Add(dupRegexItem);
                    regexListView.SelectedItem = dupRegexItem;
                    regexListView.Focus();
                }
            }
        }

        private void selectRegexButton_Click(object sender, RoutedEventArgs e) {
            if (regexListView.SelectedItem != null) {
                // Setting DialogResult closes a window opened with ShowDialog and makes that call
                // return true; with no selection the click does nothing.
                DialogResult = true;
            }
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e) {
            // Closes with a false result; adds, edits and deletes already sent to the server stay
            // in place.
            DialogResult = false;
        }

        private void toolBar_Loaded(object sender, RoutedEventArgs e) {
            toolBar.HideOverflowButton();
        }

        private void regexListView_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Select and Duplicate need only a selection, while Edit and Delete also need the
            // selected item to be Custom.
            selectRegexButton.IsEnabled = (regexListView.SelectedItem != null);
            deleteRegexButton.IsEnabled = editRegexButton.IsEnabled = (regexListView.SelectedItem != null && ((RegexItem) regexListView.SelectedItem).Type != RegexType.InBuilt);
            duplicateRegexButton.IsEnabled = (regexListView.SelectedItem != null);
        }

        private void regexListView_PreviewKeyUp(object sender, KeyEventArgs e) {
            // Routes the Delete key through the button's own handler only while the button is
            // enabled, so nothing happens for an in-built item or an empty selection; the null
            // event args are not read.
            if (e.Key == Key.Delete && deleteRegexButton.IsEnabled) {
                deleteRegexButton_Click(this, null);
            }
        }

        private void regexListView_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            // A double-click acts as Select whenever an item is selected.
            if (selectRegexButton.IsEnabled) {
                selectRegexButton_Click(this, null);
            }
        }

        private void RegexManagerWnd_Closing(object sender, CancelEventArgs e) {
            if (SecurityCenterServerAPICommon.Settings != null) {
                // Saves the window state that the constructor reads back with RestoreWindowState.
                SecurityCenterServerAPICommon.Settings.SaveWindowState(this);
            }
        }
    }
}
