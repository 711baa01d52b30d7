/*
 * Describes a date search condition that holds one date or a pair of dates. It turns them into a
 * date range restriction on the intercept date field, checks them for missing or reversed values,
 * and builds the date picker editor that fills them in. GetControl creates pickers bound two way
 * to Parameter1 and Parameter2 and keeps the wrapping Border in _lastGottenControl, which
 * GetErrorsList uses as the key of each error. GetSearchRequest reads the same two properties and
 * the selected condition type. Equal and NotEqual use only Parameter1, InRange and OutOfRange use
 * both, and the negated types wrap the positive range in NOT.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using NorleZo.SecureTower.PriteTec.FgDateTimePickerControl;
using NorleZo.SecureTower.CommonInformation;
using static NorleZo.SecureTower.CommonInformation.Log;
using NorleZo.SecureTower.MultiLanguage;
using NorleZo.SecureTower.SearchServerAPI;


namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    /// <summary>
    /// Serializable with its two dates, while the UI control field is excluded, so a saved
    /// condition carries only the date values from this class.
    /// </summary>
    [Serializable]
    public class DateCondition : ConditionOperation
    {
        /// <summary>
        /// Start date for ranges and the single date for Equal and NotEqual; null means no date was
        /// entered.
        /// </summary>
        private DateTime? _parameter1;
        /// <summary>
        /// End date, read only by the InRange and OutOfRange paths; a null end is accepted as long
        /// as the start is set.
        /// </summary>
        private DateTime? _parameter2;

        /// <summary>
        /// Excluded from serialization because it holds a WPF element; it is set by each GetControl
        /// call and is null until the first one.
        /// </summary>
        [NonSerialized]
        private FrameworkElement _lastGottenControl;

        public DateCondition()
        {
        }

        public DateCondition(DateTime? size)
        {
            Parameter1 = size;
        }

        public DateCondition(DateTime? size, ConditionType selectedConditionType)
        {
            Parameter1 = size;
            SelectedConditionType = selectedConditionType;
        }

        public DateCondition(DateTime? sizeFirst, DateTime? sizeSecond)
        {
            Parameter1 = sizeFirst;
            Parameter2 = sizeSecond;
        }

        public DateCondition(DateTime? sizeFirst, DateTime? sizeSecond, ConditionType selectedConditionType)
        {
            Parameter1 = sizeFirst;
            Parameter2 = sizeSecond;
            SelectedConditionType = selectedConditionType;
        }

        /// <summary>
        /// A new list is built on each read, so a caller that changes it does not change what later
        /// callers get.
        /// </summary>
        public override List<ConditionType> ConditionTypes
        {
            get
            {
                List<ConditionType> list = new List<ConditionType>
                                                {
                                                    ConditionType.Equal,
                                                    ConditionType.NotEqual,
                                                    ConditionType.InRange,
                                                    ConditionType.OutOfRange
                                                };
                return list;
            }
        }

        public override string ConditionParameterString
        {
            get { return "Date"; }
        }

        public virtual DateTime? Parameter1
        {
            get { return _parameter1; }
            set { _parameter1 = value; }
        }

        public virtual DateTime? Parameter2
        {
            get { return _parameter2; }
            set { _parameter2 = value; }
        }

        /// <summary>
        /// No text query is ever built: request is always empty, and all filtering is carried by
        /// requestRestriction, which stays null when no date applies.
        /// </summary>
        public override void GetSearchRequest(out string request, out IRequestRestriction requestRestriction)
        {
            request = string.Empty;
            requestRestriction = null;
            try
            {
                // Range types make a restriction if at least one end is set. Example: a start of
                // local midnight on day D and an end of local midnight on day E give StartValue =
                // D in UTC and EndValue = E in UTC plus 23:59:59.999, so the whole of day E is
                // included. A missing end is passed through as null.
                if (SelectedConditionType == ConditionType.InRange || SelectedConditionType == ConditionType.OutOfRange)
                {
                    if (Parameter1.HasValue || Parameter2.HasValue)
                    {
                        requestRestriction = RequestRestrictionsProcessor.Create_DateTimeRangeSearch_RequestRestriction();
                        ((IRequestRestrictionOperationDateRangeSearch) requestRestriction).StartValue =
                            Parameter1.HasValue ? Parameter1.Value.ToUniversalTime() : Parameter1;
                        ((IRequestRestrictionOperationDateRangeSearch) requestRestriction).EndValue =
                            Parameter2.HasValue
                                ? Parameter2.Value.ToUniversalTime().Add(new TimeSpan(0, 23, 59, 59, 999))
                                : Parameter2;
                        ((IRequestRestrictionOperation) (IRequestRestrictionOperationDateRangeSearch)requestRestriction)
                            .FieldName = SearchServerAPIClass.InterceptDateUnix;
                    }
                }
                else
                {
                    // Equal and NotEqual turn Parameter1 alone into a one day range: StartValue is
                    // the date in UTC and EndValue is that plus 23:59:59.999, so Equal matches
                    // anything on that day rather than one instant. Without Parameter1 nothing is
                    // built.
                    if (Parameter1.HasValue)
                    {
                        requestRestriction = RequestRestrictionsProcessor.Create_DateTimeRangeSearch_RequestRestriction();
                        ((IRequestRestrictionOperationDateRangeSearch)requestRestriction).StartValue =
                            Parameter1.Value.ToUniversalTime();
                        ((IRequestRestrictionOperationDateRangeSearch)requestRestriction).EndValue =
                            Parameter1.Value.ToUniversalTime().Add(new TimeSpan(0, 23, 59, 59, 999));
                        ((IRequestRestrictionOperation)(IRequestRestrictionOperationDateRangeSearch)requestRestriction)
                            .FieldName = SearchServerAPIClass.InterceptDateUnix;
                    }
                }

                // Negation is applied only after the positive range exists, so NotEqual and
                // OutOfRange mean outside that range; with no restriction there is nothing to
                // negate and the result stays null.
                if (requestRestriction != null)
                {
                    if (SelectedConditionType == ConditionType.NotEqual ||
                        SelectedConditionType == ConditionType.OutOfRange)
                    {
                        requestRestriction = RequestRestrictionsProcessor.MakeRestrictionByNOT(requestRestriction);
                    }
                }
            }
            catch (SystemException exception)
            {
                // A SystemException while building, such as the added time span overflowing past
                // DateTime.MaxValue, is logged and leaves no restriction rather than a half built
                // one.
                MainLog.Warn("Can't create date SearchRequest: ", exception);
                requestRestriction = null;
            }
        }

        /// <summary>
        /// Errors are keyed to _lastGottenControl, so the key is null if GetControl has not been
        /// called yet.
        /// </summary>
        public override List<KeyValuePair<FrameworkElement, string>> GetErrorsList()
        {

            //Error list to be returned.
            List<KeyValuePair<FrameworkElement, string>> errors = new List<KeyValuePair<FrameworkElement, string>>();


            //Error checking.
            if (SelectedConditionType == ConditionType.InRange ||
                SelectedConditionType == ConditionType.OutOfRange)
            {
                // Range types need at least one end; with both empty the NotDateRange message is
                // added.
                if (!Parameter1.HasValue && !Parameter2.HasValue)
                {
                    errors.Add(
                        new KeyValuePair<FrameworkElement, string>(
                            _lastGottenControl,
                            TranslationManager.Instance.Translate(
                                "SecurityCenterServerAPI.Operations.DateCondition.NotDateRange")));
                }
                else
                {
                    // A missing end is replaced by the widest possible value, so a one sided range
                    // never counts as reversed. Example: with only Parameter1 set, d_max is
                    // DateTime.MaxValue and no error results; a start on day E after an end on day
                    // D gives NotValidDateRange. The check compares the values as entered, not the
                    // UTC values used by GetSearchRequest.
                    DateTime d_min = DateTime.MinValue;
                    if (Parameter1 != null)
                    {
                        d_min = (DateTime) Parameter1;
                    }
                    DateTime d_max = DateTime.MaxValue;
                    if (Parameter2 != null)
                    {
                        d_max = (DateTime) Parameter2;
                    }
                    if (d_min > d_max)
                    {
                        errors.Add(new KeyValuePair<FrameworkElement, string>(_lastGottenControl,
                                                                              TranslationManager.Instance
                                                                                                .Translate(
                                                                                                    "SecurityCenterServerAPI.Operations.DateCondition.NotValidDateRange")));
                    }
                }
            }
            else if (!Parameter1.HasValue)
            {
                // Equal and NotEqual need Parameter1; Parameter2 is ignored for them even if it is
                // set.
                errors.Add(
                    new KeyValuePair<FrameworkElement, string>(
                        _lastGottenControl,
                        TranslationManager.Instance.Translate(
                            "SecurityCenterServerAPI.Operations.DateCondition.NotDateValue")));
            }
            
            // An empty list means the condition passed every check.
            return errors;
        }

        /// <summary>
        /// Builds a new editor for the condition type it is given rather than for
        /// SelectedConditionType, so the caller decides which layout is shown.
        /// </summary>
        public override FrameworkElement GetControl(ConditionType conditionType)
        {
            FrameworkElement control;
            if (conditionType == ConditionType.InRange || conditionType == ConditionType.OutOfRange)
            {
                // Range layout: two pickers side by side with a dash between them, the first bound
                // to Parameter1 and the second to Parameter2.
                var innerControl = new StackPanel {Orientation = Orientation.Horizontal};

                var fgDateTimePicker1 = new FgDateTimePicker
                                            {
                                                CustomFormat = "dd.mm.yyyy",
                                                Separator = ".",
                                                DateFormat = FormatDate.Custom,
                                                SetDate = null,
                                                ImgSource = new BitmapImage(Images.Image16_Calendar)
                                            };
                // TwoWay with a PropertyChanged trigger pushes each picker change into the
                // property at once, so GetErrorsList and GetSearchRequest see the new date without
                // waiting for focus to leave the picker.
                var bindingDtp1 = new Binding
                                      {
                                          Path = new PropertyPath("Parameter1"),
                                          Mode = BindingMode.TwoWay,
                                          UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                      };
                fgDateTimePicker1.SetBinding(FgDateTimePicker.SetDateProperty, bindingDtp1);
                innerControl.Children.Add(fgDateTimePicker1);

                var textBlock = new TextBlock {Text = " - "};
                innerControl.Children.Add(textBlock);

                var fgDateTimePicker2 = new FgDateTimePicker
                                            {
                                                CustomFormat = "dd.mm.yyyy",
                                                Separator = ".",
                                                DateFormat = FormatDate.Custom,
                                                SetDate = null,
                                                ImgSource = new BitmapImage(Images.Image16_Calendar)
                                            };
                var bindingDtp2 = new Binding
                                      {
                                          Path = new PropertyPath("Parameter2"),
                                          Mode = BindingMode.TwoWay,
                                          UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                      };
                fgDateTimePicker2.SetBinding(FgDateTimePicker.SetDateProperty, bindingDtp2);
                innerControl.Children.Add(fgDateTimePicker2);

                control = innerControl;
            }
            else
            {
                // Single date layout: one picker bound to Parameter1.
                var fgDateTimePicker = new FgDateTimePicker
                                           {
                                               CustomFormat = "dd.mm.yyyy",
                                               Separator = ".",
                                               DateFormat = FormatDate.Custom,
                                               SetDate = null,
                                               ImgSource = new BitmapImage(Images.Image16_Calendar)
                                           };
                var binding = new Binding
                                  {
                                      Path = new PropertyPath("Parameter1"),
                                      Mode = BindingMode.TwoWay,
                                      UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                  };
                fgDateTimePicker.SetBinding(FgDateTimePicker.SetDateProperty, binding);
                // Makes this condition the picker's binding source, so the Parameter1 path
                // resolves against it.
                fgDateTimePicker.DataContext = this;

                control = fgDateTimePicker;
            }
            control.HorizontalAlignment = HorizontalAlignment.Left;

            // Each call replaces the stored control, so errors are keyed to the most recently
            // built editor. The one unit transparent border wraps whichever layout was built.
            return _lastGottenControl = new Border
                                            {
                                                BorderThickness = new Thickness(1),
                                                BorderBrush = Brushes.Transparent,
                                                Child = control
                                            };
        }
    }
}
