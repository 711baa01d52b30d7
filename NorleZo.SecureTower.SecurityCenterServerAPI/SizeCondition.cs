/*
 * Builds a numeric filter on the original_size field of intercepted data from one or two
 * user-entered strings, checks those strings, and creates the WPF editor bound to them. GetControl
 * builds text boxes two-way bound to Parameter1 and Parameter2 and remembers the wrapping Border,
 * which GetErrorsList then pairs with each error message. GetSearchRequest reads the same strings
 * together with SelectedConditionType. Range types produce an integer range restriction, other
 * types an exact-value restriction, and NotEqual and OutOfRange wrap the result in NOT. Parse
 * failures while building the request are logged and yield no restriction.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using NorleZo.SecureTower.MultiLanguage;
using NorleZo.SecureTower.UIComponents;
using NorleZo.SecureTower.SearchServerAPI;
using NorleZo.SecureTower.CommonInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    /// <summary>
    /// Класс условия, проверяющего размер перехваченной информации
    /// </summary>
    [Serializable]
    public class SizeCondition : ConditionOperation
    {
        /// <summary>
        /// Параметр 1
        /// </summary>
        private string _parameter1 = null;

        /// <summary>
        /// Параметр 2
        /// </summary>
        private string _parameter2 = null;

        /// <summary>
        /// Последний созданный контрол
        /// </summary>
        [NonSerialized]
        private FrameworkElement _lastGottenControl = null;


        /// <summary>
        /// Базовый конструктор
        /// </summary>
        public SizeCondition()
        {
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="size"></param>
        public SizeCondition(string size)
        {
            // Stores the raw text without parsing; a non-numeric value is only reported later, as
            // an entry from GetErrorsList or a logged warning from GetSearchRequest.
            Parameter1 = size;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="size"></param>
        public SizeCondition(string size, ConditionType selectedConditionType)
        {
            Parameter1 = size;
            SelectedConditionType = selectedConditionType;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="size"></param>
        public SizeCondition(string sizeFirst, string sizeSecond)
        {
            // Without a condition type argument, SelectedConditionType keeps the base type's
            // default; Parameter2 is read only in the InRange and OutOfRange branches of
            // GetSearchRequest and GetErrorsList.
            Parameter1 = sizeFirst;
            Parameter2 = sizeSecond;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="size"></param>
        public SizeCondition(string sizeFirst, string sizeSecond, ConditionType selectedConditionType)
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
                // A new list is built on each read, so a caller can change it without affecting
                // later reads; Equal and NotEqual use only Parameter1, InRange and OutOfRange use
                // both parameters.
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
                // Fixed plain string naming this condition kind; it is not passed through the
                // translation manager.
                return "Size";
            }
        }

        /// <summary>
        /// Параметр 1
        /// </summary>
        public virtual string Parameter1
        {
            get { return _parameter1; }
            set { _parameter1 = value; }
        }

        /// <summary>
        /// Параметр 2
        /// </summary>
        public virtual string Parameter2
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
            // Out parameters must be assigned on every path, including the catch; request stays
            // empty because this condition produces only a restriction.
            request = string.Empty;
            requestRestriction = null;

            try
            {
                // Range types: either bound may be blank, but if both are blank no restriction is
                // built.
                if ((SelectedConditionType == ConditionType.InRange) || (SelectedConditionType == ConditionType.OutOfRange))
                {
                    if ((!string.IsNullOrEmpty(Parameter1)) || (!string.IsNullOrEmpty(Parameter2)))
                    {
                        // A blank start means 0 and a blank end means Int32.MaxValue; e.g.
                        // Parameter1 "" with Parameter2 "1000" gives 0 to 1000, and "500" with ""
                        // gives 500 up to Int32.MaxValue.
                        int startValue = string.IsNullOrEmpty(Parameter1) ? 0 : Int32.Parse(Parameter1);
                        int endValue = string.IsNullOrEmpty(Parameter2) ? Int32.MaxValue : Int32.Parse(Parameter2);

                        // The factory result is cast to the range interface to set the bounds and
                        // to the base operation interface to set the field name.
                        requestRestriction = RequestRestrictionsProcessor.Create_IntRangeSearch_RequestRestriction();
                        (requestRestriction as IRequestRestrictionOperationIntRangeSearch).StartValue = startValue;
                        (requestRestriction as IRequestRestrictionOperationIntRangeSearch).EndValue = endValue;
                        (requestRestriction as IRequestRestrictionOperation).FieldName = "original_size";
                    }
                }
                else 
                {
                    // Equal and NotEqual: a blank value leaves requestRestriction null, so this
                    // condition adds no filter.
                    if (!string.IsNullOrEmpty(Parameter1))
                    {
                        requestRestriction = RequestRestrictionsProcessor.Create_IntSearch_RequestRestriction();
                        (requestRestriction as IRequestRestrictionOperationIntSearch).Value = Int32.Parse(Parameter1);
                        (requestRestriction as IRequestRestrictionOperation).FieldName = "original_size";
                    }
                }

                if (requestRestriction != null)
                {
                    // Negation is applied after construction, so NotEqual reuses the Equal
                    // restriction and OutOfRange reuses the InRange one; e.g. OutOfRange "0" to
                    // "1000" becomes NOT(original_size in 0..1000).
                    if ((SelectedConditionType == ConditionType.NotEqual) || (SelectedConditionType == ConditionType.OutOfRange))
                    {
                        requestRestriction = RequestRestrictionsProcessor.MakeRestrictionByNOT(requestRestriction);
                    }
                }
            }
            catch (SystemException e)
            {
                // Int32.Parse throws FormatException for non-numeric text and OverflowException
                // for values beyond Int32, both SystemException; the warning is logged and the
                // output reset, so nothing partly built is returned.
                Log.MainLog.Warn("Can't create size SearchRequest: ", e);
                requestRestriction = null;
            }
        }

        /// <summary>
        /// Проверяет - правильно ли заполнены параметры блока (возвращает список найденных ошибок)
        /// </summary>
        /// <returns></returns>
        public override List<KeyValuePair<FrameworkElement, string>> GetErrorsList()
        {
            // Each entry pairs the control last built by GetControl with a translated message;
            // that field stays null until GetControl has run.
            List<KeyValuePair<FrameworkElement, string>> errorList = new List<KeyValuePair<FrameworkElement, string>>();

            if ((SelectedConditionType == ConditionType.InRange) || (SelectedConditionType == ConditionType.OutOfRange))
            {
                // Matches GetSearchRequest, which builds nothing when both bounds are blank.
                if ((string.IsNullOrEmpty(Parameter1)) && (string.IsNullOrEmpty(Parameter2)))
                {
                    errorList.Add(new KeyValuePair<FrameworkElement, string>(this._lastGottenControl, TranslationManager.Instance.Translate("SecurityCenterServerAPI.Operations.SizeCondition.NotSizeRange")));
                }
                else
                {
                    // Same defaults as GetSearchRequest; a failed parse keeps the default, so the
                    // order check below still runs, e.g. start "abc" with end "10" adds only
                    // BadStartValue because 0 <= 10.
                    int startValue = 0;
                    if (!string.IsNullOrEmpty(Parameter1))
                    {
                        try
                        {
                            startValue = Int32.Parse(Parameter1);
                        }
                        catch (Exception)
                        {
                            errorList.Add(new KeyValuePair<FrameworkElement, string>(this._lastGottenControl, TranslationManager.Instance.Translate("SecurityCenterServerAPI.Operations.SizeCondition.BadStartValue")));
                        }
                    }

                    int endValue = Int32.MaxValue;
                    if (!string.IsNullOrEmpty(Parameter2))
                    {
                        try
                        {
                            endValue = Int32.Parse(Parameter2);
                        }
                        catch (Exception)
                        {
                            errorList.Add(new KeyValuePair<FrameworkElement, string>(this._lastGottenControl, TranslationManager.Instance.Translate("SecurityCenterServerAPI.Operations.SizeCondition.BadEndValue")));
                        }
                    }

                    // e.g. "500" to "100" adds NotValidSizeRange; equal bounds pass.
                    if (startValue > endValue)
                    {
                        errorList.Add(new KeyValuePair<FrameworkElement, string>(this._lastGottenControl, TranslationManager.Instance.Translate("SecurityCenterServerAPI.Operations.SizeCondition.NotValidSizeRange")));
                    }
                }
            }
            else
            {
                try
                {
                    // The parsed value is discarded and only success matters; a null or empty
                    // Parameter1 also throws and is reported, while GetSearchRequest just builds
                    // no restriction for it.
                    Int32.Parse(Parameter1);
                }
                catch (Exception)
                {
                    errorList.Add(new KeyValuePair<FrameworkElement, string>(this._lastGottenControl, TranslationManager.Instance.Translate("SecurityCenterServerAPI.Operations.SizeCondition.NotValidSizeValue")));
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
            FrameworkElement control;

            // Range types get two 80-wide boxes separated by a dash; the other types get a single
            // 60-wide box.
            if ((conditionType == ConditionType.InRange) || (conditionType == ConditionType.OutOfRange))
            {
                //создаем контрол
                var stackPanel = new StackPanel();
                stackPanel.Orientation = Orientation.Horizontal;

                var digitalTextBox1 = new DigitalTextBox();
                digitalTextBox1.Width = 80;
                //привязываем значение к контролу
                var binding1 = new Binding("Parameter1");
                binding1.Mode = BindingMode.TwoWay;
                //обновляем значение при каждом изменении
                binding1.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                // The binding names no source, so it resolves against the box's DataContext;
                // PropertyChanged writes every keystroke into Parameter1, so GetErrorsList and
                // GetSearchRequest see the current text.
                digitalTextBox1.SetBinding(TextBox.TextProperty, binding1);

                stackPanel.Children.Add(digitalTextBox1);

                var textBlock = new TextBlock();
                textBlock.Text = " - ";
                stackPanel.Children.Add(textBlock);

                var digitalTextBox2 = new DigitalTextBox();
                digitalTextBox2.Width = 80;
                //привязываем значение к контролу
                var binding2 = new Binding("Parameter2");
                binding2.Mode = BindingMode.TwoWay;
                //обновляем значение при каждом изменении
                binding2.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                digitalTextBox2.SetBinding(TextBox.TextProperty, binding2);

                stackPanel.Children.Add(digitalTextBox2);

                control = stackPanel;
            }
            else
            {
                //создаем контрол
                control = new DigitalTextBox();
                control.Width = 60;
                //привязываем значение к контролу
                var binding = new Binding("Parameter1");
                binding.Mode = BindingMode.TwoWay;
                //обновляем значение при каждом изменении
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                control.SetBinding(TextBox.TextProperty, binding);
                // DataContext is set to this condition only in the single-box branch; the range
                // boxes get theirs only by inheritance from the tree they are placed in.
                control.DataContext = this;
            }

            control.HorizontalAlignment = HorizontalAlignment.Left;

            // The Border's transparent one-pixel edge takes layout space around the editor, and
            // this Border, not the inner box, is what error entries point to.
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
