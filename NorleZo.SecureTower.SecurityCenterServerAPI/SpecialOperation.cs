using System.Collections.Generic;
using NorleZo.SecureTower.SearchServerAPI;
using System;
using System.Windows;
using NorleZo.SecureTower.MultiLanguage;
using System.Xml.Serialization;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    /// <summary>
    /// Статистическая операция
    /// </summary>
    [Serializable]
    public class StatisticalOperation : OperationBase
    {
        /// <summary>
        /// Получает текст запроса поиска (для каждого перехвата)
        /// </summary>
        /// <param name="request"></param>
        /// <param name="requestRestriction"></param>
        public override void GetSearchRequest(out string request, out IRequestRestriction requestRestriction)
        {
            // The statistical operation filters by exactly what its inner block filters by. The
            // counting settings in Condition are not part of the search request.
            this._operationBlock.GetSearchRequest(out request, out requestRestriction);
        }

        /// <summary>
        /// Проверяет - правильно ли заполнены параметры блока (возвращает список найденных ошибок)
        /// </summary>
        /// <returns></returns>
        public override List<KeyValuePair<FrameworkElement, string>> GetErrorsList()
        {
            // The list is always empty, so this operation never reports errors of its own.
            List<KeyValuePair<FrameworkElement, string>> errorList = new List<KeyValuePair<FrameworkElement, string>>();
            
            return errorList;
        }

        /// <summary>
        /// Блок операций, сравниваемых с условиями
        /// </summary>
        OperationBlock _operationBlock = new OperationBlock();

        /// <summary>
        /// Блок операций, сравниваемых с условиями
        /// </summary>
        public OperationBlock OperationBlock
        {
            // GetSearchRequest calls into this block, so it must not be null by the time a request
            // is built.
            get { return this._operationBlock; }
            set { this._operationBlock = value; }
        }

        /// <summary>
        /// Условие проверки количества перехватов
        /// </summary>
        StatisticalAlertCondition _condition = new StatisticalAlertCondition();

        /// <summary>
        /// Условие проверки количества перехватов
        /// </summary>
        public StatisticalAlertCondition Condition
        {
            get { return this._condition; }
            set { this._condition = value; }
        }
    }

    /// <summary>
    /// Условие проверки количества перехватов
    /// </summary>
    [Serializable]
    public class StatisticalAlertCondition
    {
        /// <summary>
        /// Тип условия
        /// </summary>
        private StatisticalAlertConditionType _conditionType = StatisticalAlertConditionType.AnyActivity;

        /// <summary>
        /// Тип проверяемого периода
        /// </summary>
        private StatisticalAlertPeriod _period = StatisticalAlertPeriod.NHours;

        /// <summary>
        /// Количество интервалов для периода,
        /// т.е. если условие должно проверяться за 3 дня, то 
        /// тип периода = StatisticalAlertPeriod.NWorkdays, а
        /// значение NValue = 3
        /// </summary>
        private int _nValue = 1;

        /// <summary>
        /// Время от
        /// </summary>
        private TimeSpan? _fromTime = null;

        /// <summary>
        /// Время до
        /// </summary>
        private TimeSpan? _toTime = null;

        /// <summary>
        /// Тип проверяемого количества перехватов
        /// </summary>
        private StatisticalAlertCountType _countType;

        /// <summary>
        /// Направление перехватов
        /// </summary>
        private StatisticalAlertDirection _direction;

        /// <summary>
        /// Количество перехватов
        /// </summary>
        private int _count;

        /// <summary>
        /// Перехваты per user
        /// </summary>
        private bool _perUser = false;

        /// <summary>
        /// Тип статистического условия
        /// </summary>
        public StatisticalAlertConditionType ConditionType
        {
            get { return _conditionType; }
            set { this._conditionType = value; }
        }

        /// <summary>
        /// Тип проверяемого периода
        /// </summary>
        public StatisticalAlertPeriod Period
        {
            get { return this._period; }
            set { this._period = value; }
        }

        /// <summary>
        /// Количество интервалов для периода,
        /// т.е. если условие должно проверяться за 3 дня, то 
        /// тип периода = StatisticalAlertPeriod.NWorkdays, а
        /// значение NValue = 3
        /// </summary>
        public int NValue
        {
            get { return this._nValue; }
            set { this._nValue = value; }
        }

        /// <summary>
        /// Время от
        /// </summary>
        public TimeSpan? FromTime
        {
            get { return this._fromTime; }
            set { this._fromTime = value; }
        }

        /// <summary>
        /// Время до
        /// </summary>
        public TimeSpan? ToTime
        {
            get { return this._toTime; }
            set { this._toTime = value; }
        }

        /// <summary>
        /// Тип проверяемого количества перехватов
        /// </summary>
        public StatisticalAlertCountType CountType
        {
            get { return this._countType; }
            set { this._countType = value; }
        }

        /// <summary>
        /// Направление перехватов
        /// </summary>
        public StatisticalAlertDirection Direction
        {
            get { return this._direction; }
            set { this._direction = value; }    
        }

        /// <summary>
        /// Количество перехватов
        /// </summary>
        public int Count
        {
            get { return this._count; }
            set { this._count = value; }
        }

        /// <summary>
        /// Перехваты per user
        /// </summary>
        public bool PerUser
        {
            get { return this._perUser; }
            set { this._perUser = value; }
        }
    }
}
