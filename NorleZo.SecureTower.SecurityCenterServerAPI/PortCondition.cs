/*
 * Holds one or two port numbers as text and provides the editor, validation and search restriction
 * for a port condition. GetControl builds digit text boxes bound two-way to Parameter1 and
 * Parameter2 and remembers the result. GetErrorsList parses those strings and attaches its
 * messages to that remembered control. GetSearchRequest hands the same strings and condition type
 * to a local and a remote sub-condition and merges their restrictions. Validation and request
 * building parse independently, so text that GetErrorsList flags still reaches the local
 * sub-condition, which then yields a null restriction.
 */
using System.Collections.Generic;
using System.Windows.Data;
using NorleZo.SecureTower.PriteTec;
using NorleZo.SecureTower.MultiLanguage;
using NorleZo.SecureTower.SearchServerAPI;
using System.Windows;
using System.Windows.Controls;
using NorleZo.SecureTower.UIComponents;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    /// <summary>
    /// Matches a port on either side of a connection by OR-ing the local and remote restrictions;
    /// a negated condition AND-s them, so neither side matches.
    /// Ports are kept as strings so the text boxes can bind to them directly.
    /// </summary>
    [System.Serializable]
    public class PortCondition : ConditionOperation
    {
        #region Constructors ---------------------------------------------
        /// <summary>
        /// Both ports start null until set through the constructors, the properties or the bound
        /// boxes.
        /// </summary>
        public PortCondition() { }
        public PortCondition(string port)
        {
            Parameter1 = port;
        }
        public PortCondition(string port, ConditionType selectedConditionType)
        {
            Parameter1 = port;
            SelectedConditionType = selectedConditionType;
        }
        public PortCondition(string portFirst, string portSecond)
        {
            Parameter1 = portFirst;
            Parameter2 = portSecond;            
        }
        public PortCondition(string portFirst, string portSecond, ConditionType selectedConditionType)
        {
            Parameter1 = portFirst;
            Parameter2 = portSecond;
            SelectedConditionType = selectedConditionType;
        }
        #endregion

        #region Properties -----------------------------------------------
        public override List<ConditionType> ConditionTypes
        {
            // A new list on each read, offering the same four condition types as the IP condition.
            get { return new List<ConditionType>() { ConditionType.Equal, ConditionType.NotEqual, ConditionType.InRange, ConditionType.OutOfRange }; }            
        }
        public override string ConditionParameterString
        {
            get { return "Port"; }
        }
        #endregion

        #region Public methods -------------------------------------------
        private string _parameter1;
        /// <summary>
        /// The start port, or the single port for Equal and NotEqual. It is kept as raw text, so
        /// any string may arrive here and is checked only when parsed.
        /// </summary>
        public virtual string Parameter1 
        {
            get { return _parameter1; }
            set { _parameter1 = value; }
        }

        private string _parameter2;
        /// <summary>
        /// End port of a range; empty means the range is open upward, both in LocalPortCondition
        /// and in validation.
        /// </summary>
        public virtual string Parameter2
        {
            get { return _parameter2; }
            set { _parameter2 = value; }
        }

        public override void GetSearchRequest(out string request, out IRequestRestriction requestRestriction)
        {
            IRequestRestriction localRestriction;
            // A sub-condition whose port text does not parse gives a null restriction, so the OR or
            // AND may receive null for one or both sides.
            var localPortCondition = new LocalPortCondition(Parameter1, Parameter2) { SelectedConditionType = SelectedConditionType };
            // Both calls write request; the remote call runs last, so its value is the one
            // returned.
            localPortCondition.GetSearchRequest(out request, out localRestriction);

            IRequestRestriction remoteRestriction;
            var remotePortCondition = new RemotePortCondition(Parameter1, Parameter2) { SelectedConditionType = SelectedConditionType };
            remotePortCondition.GetSearchRequest(out request, out remoteRestriction);
            // A negated condition must hold on both sides, so the two are joined by AND.
            requestRestriction = SelectedConditionType == ConditionType.NotEqual || SelectedConditionType == ConditionType.OutOfRange
                                     ? RequestRestrictionsProcessor.CombineRestrictionByAND(localRestriction, remoteRestriction)
                                     : RequestRestrictionsProcessor.CombineRestrictionByOR(localRestriction, remoteRestriction);
        }

        public override List<KeyValuePair<FrameworkElement, string>> GetErrorsList()
        {
            var result = new List<KeyValuePair<FrameworkElement, string>>();
            // Range types need at least one end. Each filled end must parse as an int, and the
            // parsed start must not exceed the end.
            if (SelectedConditionType == ConditionType.InRange || SelectedConditionType == ConditionType.OutOfRange)
            {
                if (string.IsNullOrEmpty(Parameter1) && string.IsNullOrEmpty(Parameter2))
                {
                    result.Add(new KeyValuePair<FrameworkElement, string>(_lastGottenControl, TranslationManager.Instance.Translate("SecurityCenterServerAPI.Operations.PortCondition.NotPortRange")));
                }
                else
                {
                    // The defaults match LocalPortCondition: an empty start counts as 0 and an
                    // empty end as int.MaxValue.
                    int portStart = 0;

                    if (!string.IsNullOrEmpty(Parameter1))
                    {
                        try
                        {
                            portStart = int.Parse(Parameter1);
                        }
                        catch (System.Exception)
                        {
                            // A failed parse leaves portStart at 0, so the order check below still
                            // runs against the end value. For example, "abc" to "80" reports only
                            // BadStartValue.
                            result.Add(new KeyValuePair<FrameworkElement, string>(_lastGottenControl, TranslationManager.Instance.Translate("SecurityCenterServerAPI.Operations.PortCondition.BadStartValue")));
                        }
                    }
                    
                    int portEnd = int.MaxValue;               
                    if (!string.IsNullOrEmpty(Parameter2))
                    {
                        try
                        {
                            portEnd = int.Parse(Parameter2);
                        }
                        catch (System.Exception)
                        {
                            // A failed end parse leaves int.MaxValue, so no order error can follow
                            // from it.
                            result.Add(new KeyValuePair<FrameworkElement, string>(_lastGottenControl, TranslationManager.Instance.Translate("SecurityCenterServerAPI.Operations.PortCondition.BadEndValue")));
                        }
                    }

                    // For example, "8080" to "80" fails here, while "80" to "80" passes as a
                    // one-port range.
                    if (portStart > portEnd)
                    {
                        result.Add(new KeyValuePair<FrameworkElement, string>(_lastGottenControl, TranslationManager.Instance.Translate("SecurityCenterServerAPI.Operations.PortCondition.NotValidPortRange")));
                    }
                }
            }
            else
            {
                // For Equal and NotEqual, Parameter1 must parse and lie between 0 and 65535, and
                // Parameter2 is ignored. A null or empty Parameter1 makes int.Parse throw, which
                // lands in the catch and reports NotValidPortValue.
                try
                {
                    var port = int.Parse(Parameter1);
                    // For example, "70000" parses but exceeds the port range and reports
                    // NotValidPortInterval.
                    if (port < 0 || port > 65535)
                    {
                        result.Add(new KeyValuePair<FrameworkElement, string>(_lastGottenControl, TranslationManager.Instance.Translate("SecurityCenterServerAPI.Operations.PortCondition.NotValidPortInterval")));
                    }
                }
                catch (System.Exception)
                {
                    result.Add(new KeyValuePair<FrameworkElement, string>(_lastGottenControl, TranslationManager.Instance.Translate("SecurityCenterServerAPI.Operations.PortCondition.NotValidPortValue")));
                }
            }
            return result;
        }

        /// <summary>
        /// Not serialized, so after deserialization error messages carry a null control until
        /// GetControl runs again.
        /// </summary>
        [System.NonSerialized]
        private FrameworkElement _lastGottenControl;
        public override FrameworkElement GetControl(ConditionType conditionType)
        {
            FrameworkElement element;
            if (conditionType == ConditionType.InRange || conditionType == ConditionType.OutOfRange)
            {
                var stackPanel = new StackPanel() { Orientation = Orientation.Horizontal };
                // Five characters is the width of the largest port, 65535; limiting entry to
                // digits is left to DigitalTextBox.
                var digitalTextBox1 = new DigitalTextBox { Width = 60, MaxLength = 5 };
                var binding1 = new Binding("Parameter1") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
                // The two-way binding with the PropertyChanged trigger writes every keystroke into
                // Parameter1, so validation sees the current text.
                digitalTextBox1.SetBinding(TextBox.TextProperty, binding1);
                stackPanel.Children.Add(digitalTextBox1);

                var textBlock = new TextBlock() { Text = " - " };
                stackPanel.Children.Add(textBlock);

                var digitalTextBox2 = new DigitalTextBox { Width = 60, MaxLength = 5 };
                var binding2 = new Binding("Parameter2") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
                digitalTextBox2.SetBinding(TextBox.TextProperty, binding2);

                stackPanel.Children.Add(digitalTextBox2);

                element = stackPanel;
            }
            else
            {
                element = new DigitalTextBox { Width = 60, MaxLength = 5 };
                var binding = new Binding("Parameter1") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
                element.SetBinding(TextBox.TextProperty, binding);
                // Only the single-port box gets this condition as its DataContext here; the range
                // boxes take theirs from the element they are placed in.
                element.DataContext = this;
            }
            element.HorizontalAlignment = HorizontalAlignment.Left;
            // The Border is what is stored in _lastGottenControl and paired with error messages.
            var wrapBorder = new Border { BorderThickness = new Thickness(1), BorderBrush = System.Windows.Media.Brushes.Transparent, Child = element };
            return _lastGottenControl = wrapBorder;            
        }
        #endregion
    }
}
