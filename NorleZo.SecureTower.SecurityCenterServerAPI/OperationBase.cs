using System;
using System.Collections.Generic;
using NorleZo.SecureTower.SearchServerAPI;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    /// <summary>
    /// Derived classes must stay serializable as well, since the attribute is not inherited.
    /// </summary>
    [Serializable]
    public abstract class OperationBase
    {
        /// <summary>
        /// Получить параметры запроса
        /// </summary>
        /// <param name="request">строка запроса</param>
        /// <param name="requestRestriction">ограничения запроса</param>
        public abstract void GetSearchRequest(out string request, out IRequestRestriction requestRestriction);

        /// <summary>
        /// Проверка на корректность заполнения элементов управления
        /// </summary>
        /// <returns>При успешной проверке возвращает пустой список</returns>
        public abstract List<KeyValuePair<System.Windows.FrameworkElement, string>> GetErrorsList();
    }
}
