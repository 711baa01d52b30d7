/*
 * Hosts the security center view, made of an operation list, a logger panel that overlays the
 * results, and a results page for the documents behind a node's alerts. Events from the operation
 * list either toggle the logger or ask for the alerts of a node ID. ShowAlerts fetches those
 * alerts, opens a search session over their documents on the main window's search server, and
 * hands the session, alerts and rules to the results page. Panel sizes are read from and written
 * to the shared user preferences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.InterfaceDeclarations;
using NorleZo.SecureTower.MultiLanguage;
using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.SecurityCenterServerAPI;
using NorleZo.SecureTower.UIComponents;


namespace NorleZo.SecureTower.SearchClient
{
    /// <summary>
    /// Interaction logic for ManageSecurityCenter.xaml
    /// </summary>
    public partial class ManageSecurityCenter : UserControl
    {
        private ISecurityCenterServerAPI _securityCenterServerAPI;

        public ManageSecurityCenter( ISecurityCenterServerAPI securityCenterServerAPI)
        {
            _securityCenterServerAPI = securityCenterServerAPI;

            InitializeComponent();

            operationListUserControl.SetSecurityCenterServerAPI(_securityCenterServerAPI);
            operationListUserControl.Owner = Application.Current.MainWindow;
            operationListUserControl.ButtonSettingsVisibility = true;
            operationListUserControl.ShowHideButtonVisibility = true;
            loggerUserControl.SetSecurityCenterServerAPI(_securityCenterServerAPI);
            resultsPage.ShowHideSearchButtonVisibility = false;

            // The logger starts closed. This call and the setup above come after
            // InitializeComponent because they touch named elements that it creates.
            SetLoggerWindowVisible(false);

            // apply user preferences
            ISettingsNode node = UserPreferences.Preferences["SecurityCenter"];
            int val;
            // A stored width is applied only if it parses as an integer of zero or more. A
            // missing, malformed or negative value keeps the layout's own width.
            if (int.TryParse(node.GetStringAttribute("ResultsPanelWidth"), out val) && val >= 0)
                resultsPanelColumn.Width = new GridLength(val);
        }

        /// <summary>
        /// Reads the preview size from the ResultsList preferences and falls back to 500 by 400 for
        /// any value that is missing or not an integer. It shows the preview on the right when
        /// state is true and removes it otherwise, passing the sizes in both cases.
        /// </summary>
        public void SetPreview(bool state)
        {
            int previewPanelWidth = 500;
            int previewPanelHeight = 400;
            ISettingsNode node = UserPreferences.Preferences["ResultsList"];
            int val;
            if (int.TryParse(node.GetStringAttribute("PreviewPanelWidth"), out val))
                previewPanelWidth = val;
            if (int.TryParse(node.GetStringAttribute("PreviewPanelHeight"), out val))
                previewPanelHeight = val;

            resultsPage.SetPreviewPosition(state ? PreviewPosition.PreviewRight : PreviewPosition.PreviewNone, 
                        previewPanelWidth, previewPanelHeight);
        }

        private void operationListUserControl_ClickLogger(object sender, ParamEventArgs<bool> e)
        {
            SetLoggerWindowVisible(e.Param);
        }

        private void operationListUserControl_ShowAlerts(object sender, ParamEventArgs<int> e)
        {
            ShowAlerts(e.Param);
        }

        private void loggerUserControl_ClickHide(object sender, EventArgs e)
        {
            SetLoggerWindowVisible(false);
        }

        /// <summary>
        /// The disable block and the logger grid always share one visibility, and the toggle button
        /// mirrors it. The results preview is Hidden rather than Collapsed while the logger is
        /// open, so it keeps its layout space.
        /// </summary>
        private void SetLoggerWindowVisible(bool isVisible)
        {
            disableBlock.Visibility = loggerGrid.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
            operationListUserControl.ShowHideButtonChecked = isVisible;
            resultsPage.previewControl.Visibility = isVisible ? Visibility.Hidden : Visibility.Visible;

            if (isVisible)
            {
                loggerUserControl.Focus();
            }
        }

        private void ShowAlerts(int nodeID)
        {
            SearchServerAPIClass searchServerAPI = ClientMainWindow.This.SearchServer;
            
            // When the search server is disconnected or no security center API was supplied,
            // nothing happens, not even clearing the results.
            if (searchServerAPI.IsConnected && _securityCenterServerAPI != null)
            {
                this.Cursor = Cursors.Wait;
                waitingGrid.Visibility = System.Windows.Visibility.Visible;
                App.DoEvents();

                try
                {
                    int totalAlertsCount;
                    List<AlertResultBase> alerts = _securityCenterServerAPI.GetSearchAlerts(nodeID, 999, out totalAlertsCount);

                    // Collects index names. A general alert adds its one document's index, and a
                    // statistical alert adds the index of each of its documents. For example,
                    // general alerts in A and B plus a statistical alert over B and C give A, B
                    // and C, each once.
                    IEnumerable<string> byGeneralAlert = alerts.Where(n => n is GeneralAlertResult).Select(n => ((GeneralAlertResult)n).DocumentID.Index);
                    IEnumerable<string> byStatisticalAlert =
                        alerts.Where(n => n is StatisticalAlertResult).SelectMany(n => ((StatisticalAlertResult)n).DocumentIDs, (n, m) => m.Index);
                    List<string> indexes = byGeneralAlert.Union(byStatisticalAlert).Distinct().ToList();
                    if (indexes.Count > 0)
                    {
                        SearchSession searchSession = searchServerAPI.CreateSearchSession(indexes);
                        List<AlertResultBase> searchAlerts = new List<AlertResultBase>();
                        // Adds every alert document to the session and, for each one, an entry in
                        // searchAlerts. A statistical alert with three documents therefore appears
                        // three times, and the list stays in step with the order in which
                        // documents were added.
                        foreach (var alert in alerts)
                        {
                            var gAlert = alert as GeneralAlertResult;
                            if (gAlert != null)
                            {
                                searchSession.AddDocumentToSearchSession(gAlert.DocumentID.SerializedData);
                                searchAlerts.Add(gAlert);
                            }

                            var sAlert = alert as StatisticalAlertResult;
                            if (sAlert != null)
                            {
                                foreach (var documentID in sAlert.DocumentIDs)
                                {
                                    searchSession.AddDocumentToSearchSession(documentID.SerializedData);
                                    searchAlerts.Add(sAlert);
                                }                                
                            }
                        }

                        // Fetches each distinct search rule from the server only once, keyed by
                        // its node ID, however many alerts share it.
                        Dictionary<int, SearchRuleBase> dictionarySearchRuleBase = new Dictionary<int, SearchRuleBase>();
                        foreach (var alert in alerts)
                        {
                            if(!dictionarySearchRuleBase.ContainsKey(alert.SearchRuleNodeID))
                            {
                                SearchRuleBase searchRuleBase = _securityCenterServerAPI.GetSearchRuleBaseByID(alert.SearchRuleNodeID); 
                                dictionarySearchRuleBase.Add(alert.SearchRuleNodeID, searchRuleBase);
                            }
                        }

                        resultsPage.SetEmptyView();
                        resultsPage.SearchAlerts = searchAlerts;
                        ResultsPage.DictionarySearchRuleBase = dictionarySearchRuleBase;
                        resultsPage.SetSearchSession(searchSession, true);
                    }
                    else
                    {
                        // With no alert documents, which includes having no alerts at all, the
                        // page is only cleared.
                        resultsPage.SetEmptyView();
                    }
                }
                catch (Exception exception)
                {
                    // A failure while fetching alerts or rules, or while building the session, is
                    // logged with the node ID and shown to the user with the exception message.
                    Log.MainLog.Error("Can't show results for node id = " + nodeID + ": ", exception);
                    MessageBox.Show(Application.Current.MainWindow,
                        TranslationManager.Instance.Translate("Client.ManageSecurityCenter.MessageCantShowResults") + exception.Message,
                        Application.Current.MainWindow.Title,
                        MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                finally
                {
                    // The overlay and the wait cursor are restored whether or not an error
                    // occurred.
                    waitingGrid.Visibility = System.Windows.Visibility.Hidden;    
                    this.Cursor = null;
                }
            }
        }

        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                SetLoggerWindowVisible(false);
        }

        private void mainGrid_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // save user preferences
            ISettingsNode node = UserPreferences.Preferences["SecurityCenter"];
            // Saves the live width on every drag step. Convert.ToInt32 rounds halves to even, so
            // 250.5 is stored as 250 and 251.5 as 252.
            node.SetAttribute("ResultsPanelWidth", Convert.ToInt32(resultsPanelColumn.ActualWidth));
        }
    }
}
