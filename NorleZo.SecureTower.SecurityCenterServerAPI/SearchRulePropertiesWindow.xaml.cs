/*
 * Backs a WPF dialog for creating or editing a search rule, either as a plain condition block or
 * as a statistical alert that wraps a block with a count, period and direction condition. The
 * constructor chooses add or edit mode by whether an operation is passed, fills the statistical
 * combos and copies an existing rule's values into the controls. The condition-type and period
 * selection handlers refill the dependent combos. The OK handler validates the input and reports
 * errors. Only after it sets DialogResult to true should callers read ResultOperation, which
 * builds fresh objects from the current control state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using NorleZo.SecureTower.CommonInformation;
using static NorleZo.SecureTower.CommonInformation.Log;
using NorleZo.SecureTower.MultiLanguage;
using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.UIComponents;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    public partial class SearchRulePropertiesWindow : Window
    {
        /// <summary>
        /// Borders that the last OK click painted red for block errors; the next click resets them
        /// to transparent and empties the list, so highlights never pile up across attempts.
        /// </summary>
        private List<Border> _badControls = new List<Border>();
        private readonly bool _isStatisticalAlertMode;
        /// <summary>
        /// True only in add mode, so Window_Loaded selects the whole name; in edit mode the caret
        /// just goes to the end of the existing name.
        /// </summary>
        private readonly bool _isNeedSelectRuleNameTextBox;

        /// <summary>
        /// A null operationBase means add mode; otherwise it is the rule to edit, expected to be a
        /// StatisticalOperation when isStatisticalAlertMode is true and an OperationBlock
        /// otherwise.
        /// </summary>
        public SearchRulePropertiesWindow(bool isStatisticalAlertMode, OperationBase operationBase)
        {
            _isStatisticalAlertMode = isStatisticalAlertMode;

            InitializeComponent();

            if (operationBase == null)
            {
                Title = titleText.Text = isStatisticalAlertMode ? TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleProperties.MessageAddStatisticalSecurityRuleTitle") : TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleProperties.MessageAddSecurityRuleTitle");

                // New plain rules start with an And block holding one empty text condition, while
                // new statistical rules start with an empty block.
                var opBlock = new OperationBlock { Modificator = BlockModificator.And };

                if (!isStatisticalAlertMode)
                {
                    opBlock.Operations.Add(new TextCondition());
                }

                operationBlockUserControl.SetOperationBlock(opBlock, 0);
                TitleImage = new System.Windows.Media.Imaging.BitmapImage(isStatisticalAlertMode ? Images.Image32_SearchRuleStatisticalAdd : Images.Image32_SearchRuleAdd);

                _isNeedSelectRuleNameTextBox = true;
            }
            else
            {
                Title = titleText.Text = isStatisticalAlertMode ? TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleProperties.MessageModifyStatisticalSecurityRuleTitle") : TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleProperties.MessageModifySecurityRuleTitle");

                // The search-from-beginning option is offered only when adding a rule, so in edit
                // mode the property keeps whatever the caller sets but the user cannot see it.
                needSearchBeginIndexCheckBox.Visibility = Visibility.Collapsed;

                TitleImage = new System.Windows.Media.Imaging.BitmapImage(isStatisticalAlertMode ? Images.Image32_SearchRuleStatistical : Images.Image32_SearchRule);
            }

            // Hides the delete button so the root block of the rule cannot be removed from inside
            // the dialog.
            operationBlockUserControl.ShowDeleteButton = false;
            operationBlockUserControl.Owner = this;

            // The combo items wrap enum values so that ToString supplies the displayed text while
            // the selection still carries the value. Index 0 is the default for each combo, for
            // example More and AnyDirection.
            if (isStatisticalAlertMode)
            {
                conditionTypeCombo.Items.Add(new ConditionTypeComboItem(StatisticalAlertConditionType.Mails));
                conditionTypeCombo.Items.Add(new ConditionTypeComboItem(StatisticalAlertConditionType.Conversations));
                conditionTypeCombo.Items.Add(new ConditionTypeComboItem(StatisticalAlertConditionType.Web));
                conditionTypeCombo.Items.Add(new ConditionTypeComboItem(StatisticalAlertConditionType.Files));
                conditionTypeCombo.Items.Add(new ConditionTypeComboItem(StatisticalAlertConditionType.AnyActivity));

                conditionTypeCombo.SelectedIndex = 0;

                countTypeCombo.Items.Add(new CountTypeComboItem(StatisticalAlertCountType.More));
                countTypeCombo.Items.Add(new CountTypeComboItem(StatisticalAlertCountType.Less));
                countTypeCombo.Items.Add(new CountTypeComboItem(StatisticalAlertCountType.Equal));

                countTypeCombo.SelectedIndex = 0;

                directionCombo.Items.Add(new DirectionComboItem(StatisticalAlertDirection.AnyDirection));
                directionCombo.Items.Add(new DirectionComboItem(StatisticalAlertDirection.OnlyIncoming));
                directionCombo.Items.Add(new DirectionComboItem(StatisticalAlertDirection.OnlyOutgoing));

                directionCombo.SelectedIndex = 0;
            }
            else
            {
                // Plain rules hide the whole statistical group, leaving those combos empty;
                // nothing else in the class reads them unless _isStatisticalAlertMode is set.
                statisticalConditionGroup.Visibility = Visibility.Collapsed;
            }

            if (operationBase != null)
            {
                if (isStatisticalAlertMode)
                {
                    // A statistical-mode operation of another type passes the null check below and
                    // restores nothing, so the controls keep the defaults filled in above.
                    var statOperation = operationBase as StatisticalOperation;

                    if (statOperation != null)
                    {
                        operationBlockUserControl.SetOperationBlock(statOperation.OperationBlock, 0);

                        // Matching is by enum value, because the combo holds wrapper objects
                        // rather than the enum values themselves.
                        foreach (var item in conditionTypeCombo.Items)
                        {
                            if (((ConditionTypeComboItem) item).ConditionType == statOperation.Condition.ConditionType)
                            {
                                conditionTypeCombo.SelectedItem = item;

                                break;
                            }
                        }

                        // conditionPeriodCombo is filled only by
                        // conditionTypeCombo_SelectionChanged, so this lookup depends on the type
                        // chosen just above, and on that handler having run, to hold the right
                        // period list. Files and Web, for instance, are the only types that list
                        // NMinutes.
                        foreach (var item in conditionPeriodCombo.Items)
                        {
                            if (((ConditionPeriodComboItem) item).ConditionPeriod == statOperation.Condition.Period)
                            {
                                conditionPeriodCombo.SelectedItem = item;

                                break;
                            }
                        }

                        // This must come after the period selection, because
                        // conditionPeriodCombo_SelectionChanged resets the times to 9:00–18:00 and
                        // refills nCombo. Restoring earlier would be overwritten.
                        if (statOperation.Condition.Period == StatisticalAlertPeriod.TimeRange)
                        {
                            fromTime.SetTime = statOperation.Condition.FromTime;
                            toTime.SetTime = statOperation.Condition.ToTime;
                        }
                        else
                        {
                            try
                            {
                                // nCombo holds boxed ints, for example 1..23 for NHours, so
                                // selecting by the stored int works through value equality. A
                                // stored value outside the refilled range matches no item.
                                nCombo.SelectedItem = statOperation.Condition.NValue;
                            }
                            catch (Exception ex)
                            {
                                MainLog.Warn("Can't select N combo item: ", ex);
                            }
                        }

                        foreach (var item in countTypeCombo.Items)
                        {
                            if (((CountTypeComboItem) item).CountType == statOperation.Condition.CountType)
                            {
                                countTypeCombo.SelectedItem = item;

                                break;
                            }
                        }

                        foreach (var item in directionCombo.Items)
                        {
                            if (((DirectionComboItem) item).Direction == statOperation.Condition.Direction)
                            {
                                directionCombo.SelectedItem = item;

                                break;
                            }
                        }

                        // The count goes back into a free-text box, and okButton_Click checks
                        // again that it parses before the dialog can be accepted.
                        countText.Text = statOperation.Condition.Count.ToString();

                        perUserCheck.IsChecked = statOperation.Condition.PerUser;
                    }
                }
                else
                {
                    operationBlockUserControl.SetOperationBlock((OperationBlock) operationBase, 0);
                }
            }

            // Window placement is restored here and saved again in Window_Closing, and both calls
            // are skipped when no settings object is available.
            if (SecurityCenterServerAPICommon.Settings != null)
            {
                SecurityCenterServerAPICommon.Settings.RestoreWindowState(this);
            }
        }

        public ImageSource TitleImage
        {
            set { titleImage.Source = value; }
        }

        /// <summary>
        /// Each read builds new objects from the controls. In statistical mode it casts the
        /// selected combo items and parses countText with int.Parse, so it expects the state that
        /// okButton_Click has already validated, with every combo selected and the count numeric.
        /// </summary>
        public OperationBase ResultOperation
        {
            get
            {
                OperationBase opBase;

                if (_isStatisticalAlertMode)
                {
                    var statCondition = new StatisticalAlertCondition();

                    statCondition.ConditionType = ((ConditionTypeComboItem) conditionTypeCombo.SelectedItem).ConditionType;
                    statCondition.Period = ((ConditionPeriodComboItem) conditionPeriodCombo.SelectedItem).ConditionPeriod;

                    // Only the fields for the chosen period are filled: either the from/to times
                    // or NValue, which is unboxed from nCombo's selected int.
                    if (statCondition.Period == StatisticalAlertPeriod.TimeRange)
                    {
                        statCondition.FromTime = fromTime.SetTime;
                        statCondition.ToTime = toTime.SetTime;
                    }
                    else
                    {
                        statCondition.NValue = (int)nCombo.SelectedItem;
                    }

                    statCondition.CountType = ((CountTypeComboItem) countTypeCombo.SelectedItem).CountType;
                    statCondition.Direction = ((DirectionComboItem) directionCombo.SelectedItem).Direction;
                    statCondition.Count = int.Parse(countText.Text);
                    // IsChecked is a nullable bool, and .Value assumes the check box is not in its
                    // third, indeterminate state.
                    statCondition.PerUser = perUserCheck.IsChecked.Value;

                    opBase = new StatisticalOperation { OperationBlock = operationBlockUserControl.GetOperationBlock(), Condition = statCondition };
                }
                else
                {
                    opBase = operationBlockUserControl.GetOperationBlock();
                }

                return opBase;
            }
        }

        public string SearchRuleName
        {
            get { return searchRuleNameTextBox.Text; }
            set { searchRuleNameTextBox.Text = value; }
        }

        public string SearchRuleDescription
        {
            get { return groupDescriptionTextBox.Text; }
            set { groupDescriptionTextBox.Text = value; }
        }

        public bool IsEnabledCheckBox
        {
            get { return isEnabledCheckBox.IsChecked.Value; }
            set { isEnabledCheckBox.IsChecked = value; }
        }

        /// <summary>
        /// Like IsEnabledCheckBox, reading this assumes the nullable IsChecked has a value.
        /// </summary>
        public bool NeedSearchBeginIndexCheckBox
        {
            get { return needSearchBeginIndexCheckBox.IsChecked.Value; }
            set { needSearchBeginIndexCheckBox.IsChecked = value; }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowExtensions.HideMinimizeAndMaximizeButtons(this);

            // Focusing first and then moving SelectionStart to the text length leaves the caret
            // after the name. SelectAll then overrides that in add mode only.
            searchRuleNameTextBox.Focus();
            searchRuleNameTextBox.SelectionStart = searchRuleNameTextBox.Text.Length;

            if (_isNeedSelectRuleNameTextBox)
                searchRuleNameTextBox.SelectAll();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (SecurityCenterServerAPICommon.Settings != null)
                SecurityCenterServerAPICommon.Settings.SaveWindowState(this);
        }

        /// <summary>
        /// Builds the search request string and the restriction tree from the current block and
        /// shows both, one after the other, in a message box. It validates nothing and does not
        /// change the dialog's result.
        /// </summary>
        private void generateButton_Click(object sender, RoutedEventArgs e)
        {
            var block = operationBlockUserControl.GetOperationBlock();
            string searchRequestString;
            IRequestRestriction requestRestriction;

            block.GetSearchRequest(out searchRequestString, out requestRestriction);

            // The processor turns the restriction tree returned by GetSearchRequest into its
            // string form for display.
            var reqProc = new RequestRestrictionsProcessor
                {
                    RequestRestrictionsTree = requestRestriction
                };

            string fromRequestRestriction;

            fromRequestRestriction = reqProc.BuildRequestRestrictionString();

            MessageBox.Show(searchRequestString + Environment.NewLine + fromRequestRestriction);
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // Clears the highlights from the previous attempt before validating again, so only the
            // current errors stay red.
            foreach (var b in _badControls)
                b.BorderBrush = System.Windows.Media.Brushes.Transparent;

            _badControls.Clear();

            // Passes when the name contains at least one non-whitespace character anywhere. For
            // example, "  a " passes, while "" or "   " shows the message and keeps the dialog
            // open.
            if (!Regex.IsMatch(searchRuleNameTextBox.Text, @"\S+"))
            {
                MessageBox.Show(this, TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleProperties.MessageSecurityRuleEmpty"), Title,
                                MessageBoxButton.OK, MessageBoxImage.Exclamation);
                searchRuleNameTextBox.Focus();
                return;
            }

            // The statistical checks run in this order: time range, then empty count, then count
            // format. The first failure focuses the offending control and returns.
            if (_isStatisticalAlertMode)
            {
                if (((ConditionPeriodComboItem) conditionPeriodCombo.SelectedItem).ConditionPeriod == StatisticalAlertPeriod.TimeRange)
                {
                    // The time range is rejected only when both ends are unset; a range with only
                    // one end set gets through.
                    if (fromTime.SetTime == null && toTime.SetTime == null)
                    {
                        MessageBox.Show(this, TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleProperties.MessageNotTimesInterval"), Title,
                                        MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        fromTime.Focus();
                        return;
                    }
                }

                // An empty count gets its own message before the numeric check. A value such as
                // "12a" or one beyond the int range fails TryParse and gets the format message.
                // The parsed value itself is discarded, and ResultOperation parses the text again
                // later.
                if (countText.Text == string.Empty)
                {
                    MessageBox.Show(this, TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleProperties.MessageCountEmpty"), Title,
                                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    countText.Focus();
                    return;
                }

                int temp;

                if (!int.TryParse(countText.Text, out temp))
                {
                    MessageBox.Show(this, TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleProperties.MessageCountUnknownFormat"), Title,
                                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    countText.Focus();
                    return;
                }
            }

            // For plain rules an empty search request only shows a message. It neither sets
            // DialogResult nor returns, so the dialog stays open. Statistical rules skip this
            // check and go straight to the block error check.
            if (!_isStatisticalAlertMode && operationBlockUserControl.GetOperationBlock().IsEmptySearchRequest)
            {
                MessageBox.Show(this, TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleProperties.MessageSecurityRuleConditionsEmpty"), Title,
                                MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else
            {
                // The errors come back as key/value pairs whose key is the offending control and
                // whose value is the message. Each message becomes a " - " line in the combined
                // text.
                var errors = operationBlockUserControl.GetOperationBlock().GetErrorsList();

                if (errors.Count > 0)
                {
                    var firstError = errors.First();
                    var errorsMessage = new StringBuilder();

                    foreach (var error in errors)
                    {
                        errorsMessage.AppendLine(" - " + error.Value);

                        // Only keys that are Borders can be outlined and tracked for reset. Other
                        // controls still appear in the message, and the first error's control gets
                        // focus if it is not null.
                        if (error.Key != null && error.Key is Border)
                        {
                            var badControl = (Border) error.Key;
                            badControl.BorderBrush = Brushes.Red;

                            _badControls.Add(badControl);
                        }
                    }

                    MessageBox.Show(this,
                                    TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleProperties.MessageSecurityRuleConditionsBad")
                                    + Environment.NewLine + errorsMessage,
                                    Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);

                    if (firstError.Key != null)
                        firstError.Key.Focus();

                    return;
                }

                // Setting DialogResult closes the modal dialog with success. This is reached only
                // when every check above has passed.
                DialogResult = true;
            }
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        #region Statistical alert mode methods

        /// <summary>
        /// A combo entry for a statistical condition type. ToString supplies the translated label
        /// shown in the list, and "Unknown" covers any unlisted value.
        /// </summary>
        private class ConditionTypeComboItem
        {
            public ConditionTypeComboItem(StatisticalAlertConditionType conditionType)
            {
                ConditionType = conditionType;
            }

            public StatisticalAlertConditionType ConditionType { get; set; }

            public override string ToString()
            {
                switch (ConditionType)
                {
                    case StatisticalAlertConditionType.Files:
                        return TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleProperties.ConditionTypeFiles");
                    case StatisticalAlertConditionType.Web:
                        return
                            TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleProperties.ConditionTypeVisitedSites");
                    case StatisticalAlertConditionType.Mails:
                        return TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleProperties.ConditionTypeMails");
                    case StatisticalAlertConditionType.Conversations:
                        return
                            TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleProperties.ConditionTypeConversations");
                    case StatisticalAlertConditionType.AnyActivity:
                        return
                            TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleProperties.ConditionTypeAnyActivity");
                    default:
                        return "Unknown";
                }
            }
        }

        /// <summary>
        /// A combo entry for a statistical period. The N-based periods are shown with the nCombo
        /// value, and TimeRange uses the from/to time pickers.
        /// </summary>
        private class ConditionPeriodComboItem
        {
            public ConditionPeriodComboItem(StatisticalAlertPeriod conditionPeriod)
            {
                ConditionPeriod = conditionPeriod;
            }

            public StatisticalAlertPeriod ConditionPeriod { get; set; }

            public override string ToString()
            {
                switch (ConditionPeriod)
                {
                    case StatisticalAlertPeriod.NMinutes:
                        return TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleProperties.PeriodNMinutes");
                    case StatisticalAlertPeriod.NHours:
                        return TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleProperties.PeriodNHours");
                    case StatisticalAlertPeriod.NDays:
                        return TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleProperties.PeriodNDays");
                    case StatisticalAlertPeriod.NWeeks:
                        return TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleProperties.PeriodNWeeks");
                    case StatisticalAlertPeriod.TimeRange:
                        return
                            TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleProperties.PeriodCustomTimeRange");
                    default:
                        return "Unknown";
                }
            }
        }

        /// <summary>
        /// Shows the comparison as a plain symbol (=, &gt;, &lt;), without translation.
        /// </summary>
        private class CountTypeComboItem
        {
            public CountTypeComboItem(StatisticalAlertCountType countType)
            {
                CountType = countType;
            }

            public StatisticalAlertCountType CountType { get; set; }

            public override string ToString()
            {
                switch (CountType)
                {
                    case StatisticalAlertCountType.Equal:
                        return "=";
                    case StatisticalAlertCountType.More:
                        return ">";
                    case StatisticalAlertCountType.Less:
                        return "<";
                    default:
                        return "Unknown";
                }
            }
        }

        /// <summary>
        /// A combo entry for the traffic direction filter, shown with a translated label.
        /// </summary>
        private class DirectionComboItem
        {
            public DirectionComboItem(StatisticalAlertDirection direction)
            {
                Direction = direction;
            }

            public StatisticalAlertDirection Direction { get; set; }

            public override string ToString()
            {
                switch (Direction)
                {
                    case StatisticalAlertDirection.AnyDirection:
                        return
                            TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleProperties.DirectionAnyDirection");
                    case StatisticalAlertDirection.OnlyIncoming:
                        return
                            TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleProperties.DirectionOnlyIncoming");
                    case StatisticalAlertDirection.OnlyOutgoing:
                        return
                            TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleProperties.DirectionOnlyOutgoing");
                    default:
                        return "Unknown";
                }
            }
        }

        /// <summary>
        /// Rebuilds the period list on every change of condition type, then selects its first
        /// entry. That selection should run conditionPeriodCombo_SelectionChanged, which sets up
        /// the N values or the time range. NMinutes is offered only for Files and Web, so their
        /// first entry is NMinutes while the other types start at NHours.
        /// </summary>
        private void conditionTypeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            conditionPeriodCombo.Items.Clear();

            var conditionTypeComboItem = conditionTypeCombo.SelectedItem as ConditionTypeComboItem;

            // While the list is cleared or nothing is selected, the period combo is left empty.
            if (conditionTypeComboItem != null)
            {
                if (conditionTypeComboItem.ConditionType == StatisticalAlertConditionType.Files || conditionTypeComboItem.ConditionType == StatisticalAlertConditionType.Web)
                    conditionPeriodCombo.Items.Add(new ConditionPeriodComboItem(StatisticalAlertPeriod.NMinutes));

                conditionPeriodCombo.Items.Add(new ConditionPeriodComboItem(StatisticalAlertPeriod.NHours));
                conditionPeriodCombo.Items.Add(new ConditionPeriodComboItem(StatisticalAlertPeriod.NDays));
                conditionPeriodCombo.Items.Add(new ConditionPeriodComboItem(StatisticalAlertPeriod.NWeeks));
                conditionPeriodCombo.Items.Add(new ConditionPeriodComboItem(StatisticalAlertPeriod.TimeRange));

                conditionPeriodCombo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Hides both the N selector and the time range and then shows only the one the selected
        /// period needs. This also runs when the period list is cleared, and in that case both stay
        /// hidden.
        /// </summary>
        private void conditionPeriodCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            nGrid.Visibility = Visibility.Collapsed;
            timeRangeGrid.Visibility = Visibility.Collapsed;

            var conditionPeriodComboItem = conditionPeriodCombo.SelectedItem as ConditionPeriodComboItem;

            if (conditionPeriodComboItem != null)
            {
                switch (conditionPeriodComboItem.ConditionPeriod)
                {
                    case StatisticalAlertPeriod.NMinutes:
                        nCombo.Items.Clear();

                        // Each N range stops one short of the next larger unit: minutes 1..59,
                        // hours 1..23, days 1..30 and weeks 1..4. NHours, for example, offers 23
                        // values.
                        for (int i = 1; i < 60; ++i)
                            nCombo.Items.Add(i);

                        nGrid.Visibility = Visibility.Visible;
                        break;
                    case StatisticalAlertPeriod.NHours:
                        nCombo.Items.Clear();

                        for (int i = 1; i < 24; ++i)
                            nCombo.Items.Add(i);

                        nGrid.Visibility = Visibility.Visible;
                        break;
                    case StatisticalAlertPeriod.NDays:
                        nCombo.Items.Clear();

                        for (int i = 1; i < 31; ++i)
                            nCombo.Items.Add(i);

                        nGrid.Visibility = Visibility.Visible;
                        break;
                    case StatisticalAlertPeriod.NWeeks:
                        nCombo.Items.Clear();

                        for (int i = 1; i < 5; ++i)
                            nCombo.Items.Add(i);

                        nGrid.Visibility = Visibility.Visible;
                        break;

                    case StatisticalAlertPeriod.TimeRange:
                        // Choosing TimeRange always resets the pickers to 9:00–18:00. The
                        // constructor therefore restores a saved range only after the period is
                        // selected.
                        fromTime.SetTime = new TimeSpan(9, 0, 0);
                        toTime.SetTime = new TimeSpan(18, 0, 0);

                        timeRangeGrid.Visibility = Visibility.Visible;
                        break;
                }

                // This runs for every period, TimeRange included. In that case nCombo is not
                // refilled and keeps the items of the last N period, if any. Failures are only
                // logged, so the dialog still opens.
                try
                {
                    nCombo.SelectedIndex = 0;
                }
                catch (Exception ex)
                {
                    MainLog.Warn("Can't select N combo item: ", ex);
                }
            }
        }

        #endregion
    }
}
