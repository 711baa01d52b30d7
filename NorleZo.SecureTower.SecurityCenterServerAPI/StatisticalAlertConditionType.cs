using System;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    /// <summary>
    /// Тип эвента, для которого отслеживается превышение
    /// </summary>
    [Serializable]
    public enum StatisticalAlertConditionType
    {
        /// <summary>
        /// Для mail-эвентов
        /// </summary>
        Mails,
        /// <summary>
        /// Для conversation-эвентов
        /// </summary>
        Conversations,
        /// <summary>
        /// Для web-эвентов
        /// </summary>
        Web,
        /// <summary>
        /// Для file-эвентов
        /// </summary>
        Files,
        /// <summary>
        /// Для любых эвентов
        /// </summary>
        AnyActivity
    }
}
