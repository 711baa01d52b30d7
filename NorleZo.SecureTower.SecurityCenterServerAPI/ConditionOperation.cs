/*
 * Abstract, serializable base for operations that compare a value against a condition. It adds a
 * parameter string that every subclass must supply, an optional list of condition types with a
 * selected one, and a hook that returns the editing control for a type.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    [Serializable]
    public abstract class ConditionOperation : OperationBase
    {
        private ConditionType _selectedConditionType = default(ConditionType);

        /// <summary>
        /// Строка параметров условия
        /// </summary>
        public abstract string ConditionParameterString { get; }

        /// <summary>
        /// Список типов условий
        /// </summary>
        public virtual List<ConditionType> ConditionTypes
        {
            get
            {
                // The base offers no condition types and returns null, so callers must handle a
                // missing list.
                return null;
            }
        }

        /// <summary>
        /// Выбранный тип
        /// </summary>
        public virtual ConditionType SelectedConditionType
        {
            set
            {
                _selectedConditionType = value;
            }

            get
            {
                return _selectedConditionType;
            }
        }

        /// <summary>
        /// Получить контрол условия
        /// </summary>
        public virtual FrameworkElement GetControl(ConditionType conditionType)
        {
            // The base has no control for any type, so callers get null unless a subclass
            // overrides this.
            return null;
        }
    }
}
