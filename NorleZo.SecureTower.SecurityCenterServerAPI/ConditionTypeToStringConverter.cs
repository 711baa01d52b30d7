/*
 * Turns a ConditionType into the localized text shown in the interface. Each known value maps to
 * its own resource key, which the shared TranslationManager translates, and any other value falls
 * back to the enum name. The converter works one way only, for display.
 */
using System;
using System.Windows.Data;

using NorleZo.SecureTower.MultiLanguage;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    /// <summary>
    /// Конвертер типа условия в строку.
    /// </summary>
    public class ConditionTypeToStringConverter : IValueConverter
    {
        /// <summary>
        /// Конвертация
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or any input that is not a ConditionType, such as a string bound by mistake,
            // yields null, so the binding shows nothing instead of failing on the cast below.
            if (!(value is ConditionType))
                return null;

            ConditionType conditionType = (ConditionType)value;

            // Each case returns directly, so no break is needed; all keys share the prefix
            // SecurityCenterServerAPI.ConditionOperation and differ only after it.
            switch (conditionType)
            {
                case ConditionType.Equal:
                    return TranslationManager.Instance.Translate(
                        "SecurityCenterServerAPI.ConditionOperation.ConditionTypeEqual");

                case ConditionType.InRange:
                    return TranslationManager.Instance.Translate(
                        "SecurityCenterServerAPI.ConditionOperation.ConditionTypeInRange");

                case ConditionType.OutOfRange:
                    return TranslationManager.Instance.Translate(
                        "SecurityCenterServerAPI.ConditionOperation.ConditionTypeOutOfRange");

                case ConditionType.NotEqual:
                    return TranslationManager.Instance.Translate(
                        "SecurityCenterServerAPI.ConditionOperation.ConditionTypeNotEqual");

                // The resource keys of Contains and NotContains hold a non-Latin 'С'; retyping them
                // with a Latin C would no longer match the translation data.
                case ConditionType.Contains:
                    return TranslationManager.Instance.Translate(
                        "SecurityCenterServerAPI.ConditionOperation.ConditionTypeСontains");

                case ConditionType.NotContains:
                    return TranslationManager.Instance.Translate(
                        "SecurityCenterServerAPI.ConditionOperation.ConditionTypNotСontains");

                case ConditionType.AllTheseWords:
                    return TranslationManager.Instance.Translate(
                        "SecurityCenterServerAPI.ConditionOperation.ConditionTypeAllTheseWords");

                case ConditionType.ThisExactWordingOrPhrase:
                    return TranslationManager.Instance.Translate(
                        "SecurityCenterServerAPI.ConditionOperation.ConditionTypeThisExactWordingOrPhrase");

                case ConditionType.AnyOfTheseWords:
                    return TranslationManager.Instance.Translate(
                        "SecurityCenterServerAPI.ConditionOperation.ConditionTypeAnyOfTheseWords");

                case ConditionType.NoneOfTheseWords:
                    return TranslationManager.Instance.Translate(
                        "SecurityCenterServerAPI.ConditionOperation.ConditionTypeNoneOfTheseWords");

                // A value with no case here is shown by its untranslated enum name; an undefined
                // number cast to the enum, e.g. (ConditionType)99, is shown as "99".
                default:
                    return conditionType.ToString();
            }
        }

        /// <summary>
        /// Обратная конвертация
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Display text cannot be mapped back to a condition type, so a two-way binding through
            // this converter fails with NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
