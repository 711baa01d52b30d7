/*
 * Holds one or two IP address strings for a search condition and turns them into a restriction by
 * handing them to a local and a remote sub-condition built from the same values. GetControl
 * creates the editor, either one address box or a pair for a range, and its two-way bindings write
 * straight into Parameter1 and Parameter2. GetErrorsList then checks those values and attaches
 * each message to the last control GetControl returned, so the editor should exist before
 * validation runs.
 */
using System.Collections.Generic;
using System.Windows.Data;
using NorleZo.SecureTower.PriteTec.FGIPAddressControl;
using NorleZo.SecureTower.MultiLanguage;
using NorleZo.SecureTower.SearchServerAPI;
using System.Windows;
using System.Windows.Controls;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    /// <summary>
    /// Matches an IP address on either side of a connection: the search restriction is the OR of
    /// the local and remote restrictions built from the same parameters and condition type, and
    /// for a negated condition their AND, so neither side matches.
    /// </summary>
    [System.Serializable]
    public class IPCondition : ConditionOperation
    {
        #region Constructors ---------------------------------------------
        /// <summary>
        /// Leaves both addresses null; they are filled later through the properties or the bound
        /// controls before a request is built.
        /// </summary>
        public IPCondition() { }
        public IPCondition(string ipAddress)
        {
           Parameter1 = ipAddress;
        }
        public IPCondition(string ipAddress, ConditionType selectedConditionType)
        {
            Parameter1 = ipAddress;
            SelectedConditionType = selectedConditionType;
        }
        public IPCondition(string ipAddressFirst, string ipAddressSecond)
        {
           Parameter1 = ipAddressFirst;
           Parameter2 = ipAddressSecond;
        }
        public IPCondition(string ipAddressFirst, string ipAddressSecond, ConditionType selectedConditionType)
        {
            Parameter1 = ipAddressFirst;
            Parameter2 = ipAddressSecond;
            SelectedConditionType = selectedConditionType;
        }
        #endregion

        #region Properties -----------------------------------------------
        public override List<ConditionType> ConditionTypes
        {
            // A new list is built on each read, so a caller may change the one it gets without
            // affecting this condition.
            get { return new List<ConditionType>() { ConditionType.Equal, ConditionType.NotEqual, ConditionType.InRange, ConditionType.OutOfRange }; }
        }
        public override string ConditionParameterString
        {
            get { return "IP address"; }
        }
        #endregion

        #region Public methods -------------------------------------------
        private string _parameter1;
        /// <summary>
        /// Holds the single address or the range start as the text the address control produces;
        /// the setter raises no change notice itself.
        /// </summary>
        public virtual string Parameter1
        {
            get { return _parameter1; }
            set { _parameter1 = value; }
        }

        private string _parameter2;
        /// <summary>
        /// Range end; empty or null when only one address is given.
        /// </summary>
        public virtual string Parameter2
        {
            get { return _parameter2; }
            set { _parameter2 = value; }
        }

        public override void GetSearchRequest(out string request, out IRequestRestriction requestRestriction)
        {
            IRequestRestriction localRestriction;
            // The parameters and the condition type are passed on unchanged, so a NotEqual or
            // OutOfRange condition negates each side separately.
            var localIPCondition = new LocalIPCondition(Parameter1, Parameter2) { SelectedConditionType = SelectedConditionType };
            // The local call fills request first; the remote call below writes the same out
            // variable again, so the value returned is the remote one.
            localIPCondition.GetSearchRequest(out request, out localRestriction);

            IRequestRestriction remoteRestriction;
            var remoteIPCondition = new RemoteIPCondition(Parameter1, Parameter2) { SelectedConditionType = SelectedConditionType };
            remoteIPCondition.GetSearchRequest(out request, out remoteRestriction);
            // A negated condition must hold on both sides, so the two are joined by AND.
            requestRestriction = SelectedConditionType == ConditionType.NotEqual || SelectedConditionType == ConditionType.OutOfRange
                                     ? RequestRestrictionsProcessor.CombineRestrictionByAND(localRestriction, remoteRestriction)
                                     : RequestRestrictionsProcessor.CombineRestrictionByOR(localRestriction, remoteRestriction);
        }

        /// <summary>
        /// A range needs at least one filled end, because the local sub-condition then uses the
        /// filled one as a single address; other types need Parameter1. Each message is paired with
        /// _lastGottenControl, which is null if GetControl has not run since creation or
        /// deserialization.
        /// </summary>
        public override List<KeyValuePair<FrameworkElement, string>> GetErrorsList()
        {
            var result = new List<KeyValuePair<FrameworkElement, string>>();
            if (SelectedConditionType == ConditionType.InRange || SelectedConditionType == ConditionType.OutOfRange)
            {
                if (string.IsNullOrEmpty(Parameter1) && string.IsNullOrEmpty(Parameter2))
                {
                    result.Add(new KeyValuePair<FrameworkElement, string>(_lastGottenControl, TranslationManager.Instance.Translate("SecurityCenterServerAPI.Operations.IPCondition.NoIPRange")));
                }
            }
            else
            {
                if (string.IsNullOrEmpty(Parameter1))
                {
                    result.Add(new KeyValuePair<FrameworkElement, string>(_lastGottenControl, TranslationManager.Instance.Translate("SecurityCenterServerAPI.Operations.IPCondition.NoIPValue")));
                }
            }

            return result;
        }

        /// <summary>
        /// Not serialized because FrameworkElement is not serializable; after deserialization this
        /// stays null until GetControl is called again.
        /// </summary>
        [System.NonSerialized]
        private FrameworkElement _lastGottenControl;
        /// <summary>
        /// Builds a fresh editor on each call and remembers it for error reporting. The bindings
        /// name Parameter1 and Parameter2 by path and set no source, so they resolve against the
        /// DataContext the element inherits from where it is placed.
        /// </summary>
        public override FrameworkElement GetControl(ConditionType conditionType)
        {       
            FrameworkElement element;
            if (conditionType == ConditionType.InRange || conditionType == ConditionType.OutOfRange)
            {
                var stackPanel = new StackPanel() { Orientation = Orientation.Horizontal };
                var ipControl1 = new IPAddressControl();
                // The PropertyChanged trigger pushes every edit into the property at once, so
                // validation and request building see the current text without waiting for focus
                // to leave the box.
                var binding1 = new Binding("Parameter1") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
                ipControl1.SetBinding(IPAddressControl.AddressStringProperty, binding1);
                stackPanel.Children.Add(ipControl1);

                var textBlock = new TextBlock() { Text = " - " };
                stackPanel.Children.Add(textBlock);

                var ipControl2 = new IPAddressControl();
                var binding2 = new Binding("Parameter2") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
                ipControl2.SetBinding(IPAddressControl.AddressStringProperty, binding2);

                stackPanel.Children.Add(ipControl2);

                element = stackPanel;
            }
            else
            {
                 element = new IPAddressControl();
                 var binding = new Binding("Parameter1") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
                 element.SetBinding(IPAddressControl.AddressStringProperty, binding);
            }
            element.HorizontalAlignment = HorizontalAlignment.Left;
            // The returned Border, not the inner control, is what gets stored and paired with
            // error messages; its one-pixel frame starts transparent.
            var wrapBorder = new Border { BorderThickness = new Thickness(1), BorderBrush = System.Windows.Media.Brushes.Transparent, Child = element };
            return _lastGottenControl = wrapBorder;            
        }
        #endregion

    }
}
