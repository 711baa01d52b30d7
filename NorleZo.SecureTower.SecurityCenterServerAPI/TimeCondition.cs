/*
 * Filters intercepted data by local time of day, either one minute (Equal, NotEqual) or a span
 * (InRange, OutOfRange), held as nullable TimeSpan values. GetControl builds time pickers two-way
 * bound to Parameter1 and Parameter2 and keeps the wrapping Border, so GetErrorsList can attach
 * translated messages to it. GetSearchRequest converts the local times to UTC times of day and
 * builds an OR of an intercept_time range and a begin_time/end_time overlap test. It negates that
 * OR for NotEqual and OutOfRange. Validation works on the unconverted local values, while the
 * search uses the converted ones.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using NorleZo.SecureTower.MultiLanguage;
using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.PriteTec.FgTimePickerControl;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using NorleZo.SecureTower.CommonInformation;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    /// <summary>
    /// Класс условия, проверяющего время перехваченной информации
    /// </summary>
    [Serializable]
    public class TimeCondition : ConditionOperation
    {
        /// <summary>
        /// Параметр 1
        /// </summary>
        private TimeSpan? _parameter1 = null;

        /// <summary>
        /// Параметр 2
        /// </summary>
        private TimeSpan? _parameter2 = null;

        /// <summary>
        /// Последний созданный контрол
        /// </summary>
        [NonSerialized]
        private FrameworkElement _lastGottenControl = null;


        /// <summary>
        /// Базовый конструктор
        /// </summary>
        public TimeCondition()
        {
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="size"></param>
        public TimeCondition(TimeSpan? size)
        {
            // Values are stored as given; null is allowed and is treated as a missing bound or
            // value by GetSearchRequest and GetErrorsList.
            Parameter1 = size;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="size"></param>
        public TimeCondition(TimeSpan? size, ConditionType selectedConditionType)
        {
            Parameter1 = size;
            SelectedConditionType = selectedConditionType;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="size"></param>
        public TimeCondition(TimeSpan? sizeFirst, TimeSpan? sizeSecond)
        {
            Parameter1 = sizeFirst;
            Parameter2 = sizeSecond;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="size"></param>
        public TimeCondition(TimeSpan? sizeFirst, TimeSpan? sizeSecond, ConditionType selectedConditionType)
        {
            Parameter1 = sizeFirst;
            Parameter2 = sizeSecond;
            SelectedConditionType = selectedConditionType;
        }


        /// <summary>
        /// Типы проверочных условий
        /// </summary>
        public override List<ConditionType> ConditionTypes
        {
            get
            {
                // A fresh list on each read; Equal and NotEqual use Parameter1 only, InRange and
                // OutOfRange use both parameters.
                List<ConditionType> conditionTypeList = new List<ConditionType>();
                conditionTypeList.Add(ConditionType.Equal);
                conditionTypeList.Add(ConditionType.NotEqual);
                conditionTypeList.Add(ConditionType.InRange);
                conditionTypeList.Add(ConditionType.OutOfRange);
                return conditionTypeList;
            }
        }

        /// <summary>
        /// Описание тип условия
        /// </summary>
        public override string ConditionParameterString
        {
            get
            {
                // Fixed plain string naming this condition kind; it is not translated.
                return "Time";
            }
        }

        /// <summary>
        /// Параметр 1
        /// </summary>
        public virtual TimeSpan? Parameter1
        {
            get { return _parameter1; }
            set { _parameter1 = value; }
        }

        /// <summary>
        /// Параметр 2
        /// </summary>
        public virtual TimeSpan? Parameter2
        {
            get { return _parameter2; }
            set { _parameter2 = value; }
        }

        /// <summary>
        /// Получает текст запроса поиска (для каждого перехвата)
        /// </summary>
        /// <param name="request"></param>
        /// <param name="requestRestriction"></param>
        public override void GetSearchRequest(out string request, out IRequestRestriction requestRestriction)
        {
            // Out parameters are assigned before the try so every path, including the catch,
            // leaves them set; request stays empty because only a restriction is produced.
            request = string.Empty;
            requestRestriction = null;

            // The local time of day is added to today's date and converted to UTC, so today's
            // offset, daylight saving included, applies; e.g. at UTC+3, 10:30 becomes 07:30.
            // TimeOfDay drops the date, so values near midnight wrap, e.g. 01:00 becomes 22:00.
            // Null stays null.
            TimeSpan? parameter1 = this.Parameter1 != null ? DateTime.Today.Add(this.Parameter1.Value).ToUniversalTime().TimeOfDay : this.Parameter1;
            // The end is moved to the last millisecond of its minute before conversion, so an end
            // of 10:45 covers up to 10:45:59.999 local, or 07:45:59.999 at UTC+3.
            TimeSpan? parameter2 = this.Parameter2 != null ? DateTime.Today.Add(this.Parameter2.Value).AddSeconds(59).AddMilliseconds(999).ToUniversalTime().TimeOfDay : this.Parameter2;

            try
            {
                // Range types use both converted bounds; one of them is null when only one
                // parameter was set.
                if ((SelectedConditionType == ConditionType.InRange) || (SelectedConditionType == ConditionType.OutOfRange))
                {
                    // The check is on the original parameters; with both null no restriction is
                    // built.
                    if ((this.Parameter1 != null) || (this.Parameter2 != null))
                    {
                        // First part: records whose intercept_time lies between the two converted
                        // bounds.
                        IRequestRestrictionOperationTimeRangeSearch requestRestriction_Intercept = RequestRestrictionsProcessor.Create_TimeRangeSearch_RequestRestriction();
                        requestRestriction_Intercept.StartValue = parameter1;
                        requestRestriction_Intercept.EndValue = parameter2;
                        requestRestriction_Intercept.FieldName = "intercept_time";

                        // begin_time up to the end bound together with end_time from the start
                        // bound describes a record whose own span overlaps the chosen span; e.g. a
                        // record from 10:00 to 11:00 overlaps 10:30-10:45 even if its
                        // intercept_time lies outside it.
                        IRequestRestrictionOperationTimeRangeSearch requestRestriction_Begin = RequestRestrictionsProcessor.Create_TimeRangeSearch_RequestRestriction();
                        requestRestriction_Begin.StartValue = null;
                        requestRestriction_Begin.EndValue = parameter2;
                        requestRestriction_Begin.FieldName = "begin_time";

                        IRequestRestrictionOperationTimeRangeSearch requestRestriction_End = RequestRestrictionsProcessor.Create_TimeRangeSearch_RequestRestriction();
                        requestRestriction_End.StartValue = parameter1;
                        requestRestriction_End.EndValue = null;
                        requestRestriction_End.FieldName = "end_time";

                        IRequestRestrictionBinary requestRestriction_AND = RequestRestrictionsProcessor.Create_AND_RequestRestriction();
                        requestRestriction_AND.Operand1 = requestRestriction_Begin;
                        requestRestriction_AND.Operand2 = requestRestriction_End;

                        // The result is (begin_time up to end bound AND end_time from start bound)
                        // OR intercept_time in range, with a null bound left unset on its side.
                        requestRestriction = RequestRestrictionsProcessor.Create_OR_RequestRestriction();
                        (requestRestriction as IRequestRestrictionBinary).Operand1 = requestRestriction_AND;
                        (requestRestriction as IRequestRestrictionBinary).Operand2 = requestRestriction_Intercept;
                    }
                }
                else
                {
                    // Equal and NotEqual use only the converted Parameter1; a null value yields no
                    // restriction.
                    if (parameter1 != null)
                    {
                        // The end computed above is replaced by start plus 59 whole seconds, so
                        // Equal covers one minute; e.g. 07:30 UTC gives 07:30:00 to 07:30:59,
                        // without the extra 999 ms the range end gets.
                        parameter2 = parameter1.Value.Add(new TimeSpan(0, 0, 59));

                        // The same three-part overlap structure as the range branch, built around
                        // the one-minute window.
                        IRequestRestrictionOperationTimeRangeSearch requestRestriction_Intercept = RequestRestrictionsProcessor.Create_TimeRangeSearch_RequestRestriction();
                        requestRestriction_Intercept.StartValue = parameter1;
                        requestRestriction_Intercept.EndValue = parameter2;
                        requestRestriction_Intercept.FieldName = "intercept_time";

                        IRequestRestrictionOperationTimeRangeSearch requestRestriction_Begin = RequestRestrictionsProcessor.Create_TimeRangeSearch_RequestRestriction();
                        requestRestriction_Begin.StartValue = null;
                        requestRestriction_Begin.EndValue = parameter2;
                        requestRestriction_Begin.FieldName = "begin_time";

                        IRequestRestrictionOperationTimeRangeSearch requestRestriction_End = RequestRestrictionsProcessor.Create_TimeRangeSearch_RequestRestriction();
                        requestRestriction_End.StartValue = parameter1;
                        requestRestriction_End.EndValue = null;
                        requestRestriction_End.FieldName = "end_time";

                        IRequestRestrictionBinary requestRestriction_AND = RequestRestrictionsProcessor.Create_AND_RequestRestriction();
                        requestRestriction_AND.Operand1 = requestRestriction_Begin;
                        requestRestriction_AND.Operand2 = requestRestriction_End;

                        requestRestriction = RequestRestrictionsProcessor.Create_OR_RequestRestriction();
                        (requestRestriction as IRequestRestrictionBinary).Operand1 = requestRestriction_AND;
                        (requestRestriction as IRequestRestrictionBinary).Operand2 = requestRestriction_Intercept;
                    }
                }

                if (requestRestriction != null)
                {
                    // NOT wraps the whole OR, so NotEqual and OutOfRange match records that
                    // neither were intercepted within the span nor have a begin-end span
                    // overlapping it.
                    if ((SelectedConditionType == ConditionType.NotEqual) || (SelectedConditionType == ConditionType.OutOfRange))
                    {
                        requestRestriction = RequestRestrictionsProcessor.MakeRestrictionByNOT(requestRestriction);
                    }
                }
            }
            catch (SystemException e)
            {
                // Any SystemException while building is logged and the output reset to null; the
                // UTC conversion above runs before the try block, so exceptions from it are not
                // caught here.
                Log.MainLog.Warn("Can't create time SearchRequest: ", e);
                requestRestriction = null;
            }
        }

        /// <summary>
        /// Проверяет - правильно ли заполнены параметры блока (возвращает список найденных ошибок)
        /// </summary>
        /// <returns></returns>
        public override List<KeyValuePair<FrameworkElement, string>> GetErrorsList()
        {
            // Validation compares the local values as entered, not the UTC-converted ones used by
            // GetSearchRequest.
            List<KeyValuePair<FrameworkElement, string>> errorList = new List<KeyValuePair<FrameworkElement, string>>();

            if ((SelectedConditionType == ConditionType.InRange) || (SelectedConditionType == ConditionType.OutOfRange))
            {
                // Same rule as GetSearchRequest: a range needs at least one bound.
                if (this.Parameter1 == null && this.Parameter2 == null)
                { 
                    errorList.Add(new KeyValuePair<FrameworkElement, string>(this._lastGottenControl, TranslationManager.Instance.Translate("SecurityCenterServerAPI.Operations.TimeCondition.NotTimeRange")));
                }
                else
                {
                    // A missing start counts as 00:00 and a missing end as 23:59; e.g. only
                    // Parameter1 23:00 is compared with 23:59 and passes, and only Parameter2
                    // 08:00 is compared with 00:00 and passes.
                    TimeSpan startValue = new TimeSpan(0, 0, 0);
                    if (this.Parameter1 != null)
                        startValue = this.Parameter1.Value;

                    TimeSpan endValue = new TimeSpan(23, 59, 0);
                    if (this.Parameter2 != null)
                        endValue = this.Parameter2.Value;

                    // Equal bounds pass; e.g. 18:00 to 09:00 is rejected, so a range cannot span
                    // midnight in local time.
                    if (startValue > endValue)
                    {
                        errorList.Add(new KeyValuePair<FrameworkElement, string>(this._lastGottenControl, TranslationManager.Instance.Translate("SecurityCenterServerAPI.Operations.TimeCondition.NotValidTimeRange")));
                    }
                }
            }
            else
            {
                // Equal and NotEqual need Parameter1; Parameter2 is not checked here.
                if (this.Parameter1 == null)
                {
                    errorList.Add(new KeyValuePair<FrameworkElement, string>(this._lastGottenControl, TranslationManager.Instance.Translate("SecurityCenterServerAPI.Operations.TimeCondition.NotTimeValue")));
                }
            }

            return errorList;
        }

        /// <summary>
        /// Контрол для заданного типа проверки
        /// </summary>
        /// <param name="conditionType"></param>
        /// <returns></returns>
        public override FrameworkElement GetControl(ConditionType conditionType)
        {
            System.Windows.FrameworkElement control;
            // Same layout as the size editor, but with time pickers; IsNullableTime is set on each
            // picker, which fits the nullable TimeSpan properties and the null checks in
            // GetErrorsList.
            if ((conditionType == ConditionType.InRange) || (conditionType == ConditionType.OutOfRange))
            {
                //создаем контрол
                var stackPanel = new StackPanel();
                stackPanel.Orientation = Orientation.Horizontal;

                var dateTimeTextBox1 = new FgTimePicker();
                dateTimeTextBox1.Width = 60;
                dateTimeTextBox1.IsNullableTime = true;
                //привязываем значение к контролу
                var binding1 = new Binding("Parameter1");
                binding1.Mode = System.Windows.Data.BindingMode.TwoWay;
                //обновляем значение при каждом изменении
                binding1.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
                // Binds the picker's SetDateProperty two-way to Parameter1 and updates the source
                // on each change; the source is found through the DataContext, which this branch
                // does not set itself.
                dateTimeTextBox1.SetBinding(FgTimePicker.SetDateProperty, binding1);

                stackPanel.Children.Add(dateTimeTextBox1);

                var textBlock = new TextBlock();
                textBlock.Text = " - ";
                stackPanel.Children.Add(textBlock);

                FgTimePicker dateTimeTextBox2 = new FgTimePicker();
                dateTimeTextBox2.Width = 60;
                dateTimeTextBox2.IsNullableTime = true;
                //привязываем значение к контролу
                var binding2 = new Binding("Parameter2");
                binding2.Mode = BindingMode.TwoWay;
                //обновляем значение при каждом изменении
                binding2.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                dateTimeTextBox2.SetBinding(FgTimePicker.SetDateProperty, binding2);

                stackPanel.Children.Add(dateTimeTextBox2);

                control = stackPanel;
            }
            else
            {
                //создаем контрол
                control = new FgTimePicker();
                control.Width = 60;
                (control as FgTimePicker).IsNullableTime = true;
                //привязываем значение к контролу
                var binding = new Binding("Parameter1");
                binding.Mode = BindingMode.TwoWay;
                //обновляем значение при каждом изменении
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                control.SetBinding(FgTimePicker.SetDateProperty, binding);
                // DataContext is set to this condition only in the single-picker branch.
                control.DataContext = this;
            }

            control.HorizontalAlignment = HorizontalAlignment.Left;
            
            // The transparent one-pixel Border wraps the editor and is the element that error
            // entries point to.
            Border retBorder = new Border();
            retBorder.BorderThickness = new Thickness(1);
            retBorder.BorderBrush = Brushes.Transparent;
            retBorder.Child = control;

            // Stored and returned in one step; each call replaces the stored control, so later
            // GetErrorsList calls point at the newest editor.
            return this._lastGottenControl = retBorder;
        }
    }
}
