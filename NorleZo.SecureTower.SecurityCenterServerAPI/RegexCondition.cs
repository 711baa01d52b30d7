/*
 * Describes a search condition that matches document text against a regular expression that is
 * typed by the user or picked from a dialog. GetControl builds a text box bound two way to Regex,
 * plus a button that opens RegexManagerWindow. Both routes write through the Regex setter, which
 * raises PropertyChanged so the text box shows a picked pattern. GetSearchRequest turns a
 * non-empty Regex into a document text restriction and wraps it in NOT for NotContains.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using NorleZo.SecureTower.SearchServerAPI;


namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    /// <summary>
    /// Text condition that matches document text against a regular expression, with Contains and
    /// NotContains choices.
    /// </summary>
    [Serializable]
    public class RegexCondition : ConditionOperation, INotifyPropertyChanged
    {
        /// <summary>
        /// Backs the explicit PropertyChanged event; it is NonSerialized so subscribers such as
        /// bound controls are not serialized with the condition.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler _propertyChangedEvent;

        private string _regex;

        public RegexCondition()
        {
        }

        public RegexCondition(String text)
        {
            Regex = text;
        }

        public RegexCondition(String text, ConditionType selectedConditionType)
        {
            Regex = text;
            SelectedConditionType = selectedConditionType;
        }

        public override List<ConditionType> ConditionTypes
        {
            get
            {
                List<ConditionType> list = new List<ConditionType>
                                                {
                                                    ConditionType.Contains,
                                                    ConditionType.NotContains,
                                                };
                return list;
            }
        }

        public override string ConditionParameterString
        {
            get { return "Regular expression"; }
        }

        public virtual string Regex
        {
            get { return _regex; }
            set
            {
                // Raises PropertyChanged only when the text actually changes, so an unchanged
                // value produces no notification.
                if (_regex != value)
                {
                    _regex = value;
                    if (_propertyChangedEvent != null)
                    {
                        _propertyChangedEvent(this, new PropertyChangedEventArgs("Regex"));
                    }
                }
            }
        }

        /// <summary>
        /// request is always empty; a null or empty Regex yields no restriction at all, so a blank
        /// condition filters nothing.
        /// </summary>
        public override void GetSearchRequest(out string request, out IRequestRestriction requestRestriction)
        {
            request = string.Empty;
            requestRestriction = null;
            if (!String.IsNullOrEmpty(Regex))
            {
                requestRestriction = RequestRestrictionsProcessor.Create_DocumentTextSearch_RequestRestriction();
                ((IRequestRestrictionOperationDocumentTextSearch) requestRestriction).Text = Regex;

                // NotContains wraps the text search as Operand1 of a NOT restriction instead of
                // changing the text search itself.
                if (SelectedConditionType == ConditionType.NotContains)
                {
                    var requestRestrictionNot = RequestRestrictionsProcessor.Create_NOT_RequestRestriction();
                    requestRestrictionNot.Operand1 = requestRestriction;
                    requestRestriction = requestRestrictionNot;
                }
            }
        }

        /// <summary>
        /// This condition never reports errors; a blank pattern is handled by GetSearchRequest
        /// returning no restriction.
        /// </summary>
        public override List<KeyValuePair<FrameworkElement, string>> GetErrorsList()
        {
            return new List<KeyValuePair<FrameworkElement, string>>();
        }

        public override FrameworkElement GetControl(ConditionType conditionType)
        {
            // Width NaN lets the box fill its star column, with a minimum width of 100.
            var textBox = new TextBox {MinWidth = 100, Width = Double.NaN};
            // The Regex path resolves against the DataContext the control inherits where it is
            // placed, since none is set here.
            var bindingTextBox = new Binding
                                     {
                                         Path = new PropertyPath("Regex"),
                                         Mode = BindingMode.TwoWay,
                                         UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                     };
            textBox.SetBinding(TextBox.TextProperty, bindingTextBox);

            var buttonRegexManager = new Button
                                         {
                                             Content = @"...",
                                             Margin = new Thickness(6, 0, 4, 0),
                                             Padding = new Thickness(6, 0, 6, 0)
                                         };
            buttonRegexManager.Click += buttonRegexManager_Click;

            // Column 0 stretches for the text box and column 1 fits the button; column 2 is auto
            // sized and holds nothing.
            var control = new Grid();
            control.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)});
            control.ColumnDefinitions.Add(new ColumnDefinition {Width = GridLength.Auto});
            control.ColumnDefinitions.Add(new ColumnDefinition {Width = GridLength.Auto});
            Grid.SetColumn(textBox, 0);
            control.Children.Add(textBox);
            Grid.SetColumn(buttonRegexManager, 1);
            control.Children.Add(buttonRegexManager);
            return control;
        }

        /// <summary>
        /// Opens the pattern list as a modal dialog over the main window. The pattern is copied
        /// only when the dialog returns true and an item is selected, and a null result counts as
        /// false. Copying through the Regex setter raises PropertyChanged, so the bound text box
        /// updates.
        /// </summary>
        private void buttonRegexManager_Click(object sender, RoutedEventArgs e)
        {
            var regexManagerWindow = new RegexManagerWindow {Owner = Application.Current.MainWindow};
            if (regexManagerWindow.ShowDialog().GetValueOrDefault() &&
                regexManagerWindow.SelectedRegexItem != null)
            {
                Regex = regexManagerWindow.SelectedRegexItem.Regex;
            }
        }
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _propertyChangedEvent += value; }
            remove { _propertyChangedEvent -= value; }
        }

        #endregion
    }
}
