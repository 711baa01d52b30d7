/*
 * Holds a serializable search condition that limits results to chosen traffic areas: mail,
 * messengers, web and files, all on by default. GetSearchRequest turns every checked area into a
 * text-search restriction on the protocol name and joins them with Or. GetControl builds a panel
 * of toggles bound two-way to the four area properties and remembers the border it returns.
 * GetErrorsList reports the case where no area is checked and points at that border, so calling it
 * before GetControl reports the error against a null control.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using NorleZo.SecureTower.UICommonParts;
using NorleZo.SecureTower.SearchServerAPI;
using System.Windows.Controls;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.MultiLanguage;

namespace NorleZo.SecureTower.SecurityCenterServerAPI {
    [Serializable]
    public class SearchAreasCondition : ConditionOperation {
        /// <summary>
        /// Marked NonSerialized because it holds a live UI element; after deserialization it is
        /// null until GetControl runs again.
        /// </summary>
        [NonSerialized]
        private FrameworkElement _lastGottenControl;

        #region Parameters

        /// <summary>
        /// The four area flags start true, so a new condition searches every area until the user
        /// clears some.
        /// </summary>
        private bool _isMailAreaChecked = true;
        private bool _isMessengersAreaChecked = true;
        private bool _isWebAreaChecked = true;
        private bool _isFilesAreaChecked = true;

        #endregion

        public SearchAreasCondition() {
        }

        public override List<ConditionType> ConditionTypes {
            get {
                // Builds a new list on each call and offers only Equal for this condition.
                return new List<ConditionType> {ConditionType.Equal};
            }
        }

        public override string ConditionParameterString {
            get { return "Search in"; }
        }

        /// <summary>
        /// Plain storage for the toggle bound in GetControl; the binding writes here as soon as
        /// that toggle changes.
        /// </summary>
        public virtual bool IsMailAreaChecked {
            get { return _isMailAreaChecked; }
            set { _isMailAreaChecked = value; }
        }

        public virtual bool IsMessengersAreaChecked {
            get { return _isMessengersAreaChecked; }
            set { _isMessengersAreaChecked = value; }
        }

        public virtual bool IsWebAreaChecked {
            get { return _isWebAreaChecked; }
            set { _isWebAreaChecked = value; }
        }

        public virtual bool IsFilesAreaChecked {
            get { return _isFilesAreaChecked; }
            set { _isFilesAreaChecked = value; }
        }

        public override void GetSearchRequest(out string request, out IRequestRestriction requestRestriction) {
            // request is always empty, and the whole condition travels in requestRestriction; it
            // is set before the try so it holds on failure too.
            request = string.Empty;
            try {
                List<IRequestRestriction> restrictions = new List<IRequestRestriction>();
                if (IsMailAreaChecked) {
                    IRequestRestrictionOperationTextSearch requestRestriction_TextSearch = RequestRestrictionsProcessor.Create_TextSearch_RequestRestriction();
                    requestRestriction_TextSearch.FieldName = "ProtocolName";
                    // Mail maps to the SMTP, POP3 and IMAP protocol names, all matched on the
                    // ProtocolName field.
                    requestRestriction_TextSearch.Strings = new List<string> { AvailableProtocols.SMTPProtocolName, AvailableProtocols.POP3ProtocolName, AvailableProtocols.IMAPProtocolName };
                    restrictions.Add(requestRestriction_TextSearch);
                }
                if (IsMessengersAreaChecked) {
                    IRequestRestrictionOperationTextSearch requestRestriction_TextSearch = RequestRestrictionsProcessor.Create_TextSearch_RequestRestriction();
                    requestRestriction_TextSearch.FieldName = "ProtocolName";
                    requestRestriction_TextSearch.Strings = new List<string> { AvailableProtocols.OSCARProtocolName, AvailableProtocols.MSNProtocolName, AvailableProtocols.SkypeProtocolName };
                    restrictions.Add(requestRestriction_TextSearch);
                }
                if (IsWebAreaChecked) {
                    IRequestRestrictionOperationTextSearch requestRestriction_TextSearch = RequestRestrictionsProcessor.Create_TextSearch_RequestRestriction();
                    requestRestriction_TextSearch.FieldName = "ProtocolName";
                    requestRestriction_TextSearch.Strings = new List<string> { AvailableProtocols.HTTPProtocolName };
                    restrictions.Add(requestRestriction_TextSearch);
                }
                if (IsFilesAreaChecked) {
                    IRequestRestrictionOperationTextSearch requestRestriction_TextSearch = RequestRestrictionsProcessor.Create_TextSearch_RequestRestriction();
                    requestRestriction_TextSearch.FieldName = "ProtocolName";
                    requestRestriction_TextSearch.Strings = new List<string> { AvailableProtocols.FTPProtocolName };
                    restrictions.Add(requestRestriction_TextSearch);
                    
                    // The files area adds a second restriction, on the top_document field with the
                    // value "no", besides the FTP one.
                    requestRestriction_TextSearch = RequestRestrictionsProcessor.Create_TextSearch_RequestRestriction();
                    requestRestriction_TextSearch.FieldName = "top_document";
                    requestRestriction_TextSearch.Strings = new List<string> { "no" };
                    restrictions.Add(requestRestriction_TextSearch);
                }
                // Example: with only mail and web checked, the array holds two restrictions,
                // SMTP/POP3/IMAP and HTTP, and a record matching either one passes; with all four
                // checked it holds five. With none checked the array is empty, which is the case
                // GetErrorsList flags.
                requestRestriction = RequestRestrictionsProcessor.CombineRestrictions(restrictions.ToArray(),
                  RequestRestrictionType.Or);
            } catch (SystemException ex) {
                Log.MainLog.Warn("Can't create SearchAreas SearchRequest: ", ex);
                // A SystemException while building is logged as a warning and leaves
                // requestRestriction null; other exception types propagate.
                requestRestriction = null;
            }
        }

        public override List<KeyValuePair<FrameworkElement, string>> GetErrorsList() {
            List<KeyValuePair<FrameworkElement, string>> errorsList = new List<KeyValuePair<FrameworkElement, string>>();
            // Reports an error only when all four areas are off, since the search request would
            // then have no restriction to combine.
            if (!IsMailAreaChecked && !IsMessengersAreaChecked && !IsWebAreaChecked && !IsFilesAreaChecked) {
                errorsList.Add(
                  new KeyValuePair<FrameworkElement, string>(_lastGottenControl,
                  TranslationManager.Instance.Translate("SecurityCenterServerAPI.Operations.SearchAreasCondition.NotSearchIn")));
            }
            return errorsList;
        }

        public override FrameworkElement GetControl(ConditionType conditionType) {
            // conditionType is not used, so the same panel is built for any condition type.
            AvailableSearchAreas availableSearchAreas = new AvailableSearchAreas();
            availableSearchAreas.InitAllAvailableSearchAreas();

            // The bindings set only a path, so they resolve against the DataContext the panel
            // inherits, which has to be this condition object for the toggles to read and write
            // these properties; the PropertyChanged trigger pushes each click through at once.
            Binding bindingIsMailAreaChecked = new Binding("IsMailAreaChecked") {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
            };
            availableSearchAreas.IsMailAreaControl.SetBinding(ToggleButton.IsCheckedProperty, bindingIsMailAreaChecked);

            Binding bindingIsMessengersAreaChecked = new Binding("IsMessengersAreaChecked") {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
            };
            availableSearchAreas.IsMessengersAreaControl.SetBinding(ToggleButton.IsCheckedProperty, bindingIsMessengersAreaChecked);

            Binding bindingIsWebAreaChecked = new Binding("IsWebAreaChecked") {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
            };
            availableSearchAreas.IsWebAreaControl.SetBinding(ToggleButton.IsCheckedProperty, bindingIsWebAreaChecked);

            Binding bindingIsFilesAreaChecked = new Binding("IsFilesAreaChecked") {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
            };
            availableSearchAreas.IsFilesAreaControl.SetBinding(ToggleButton.IsCheckedProperty, bindingIsFilesAreaChecked);

            // A transparent 1-pixel border wraps the panel, and this border, not the panel, is
            // what gets stored and returned.
            Border borderControl = new Border {
                BorderThickness = new Thickness(1),
                BorderBrush = Brushes.Transparent,
                Child = availableSearchAreas,
            };
            // Stored so GetErrorsList can attach its error to the control currently shown; each
            // call replaces the previous one.
            _lastGottenControl = borderControl;
            return borderControl;
        }
    }
}
