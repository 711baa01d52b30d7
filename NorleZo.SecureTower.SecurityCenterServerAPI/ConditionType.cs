using System;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    /// <summary>
    /// Values are serialized by number; add new kinds at the end and never renumber existing ones.
    /// </summary>
    [Serializable]
    public enum ConditionType
    {
        /// <summary>
        /// Пустое
        /// </summary>
        Null = 0,
        /// <summary>
        /// Равно
        /// </summary>
        Equal = 1,
        /// <summary>
        /// В диапазоне
        /// </summary>
        InRange = 2,
        /// <summary>
        /// За пределами диапазона
        /// </summary>
        OutOfRange = 3,
        /// <summary>
        /// Не равно
        /// </summary>
        NotEqual = 4,

        /// <summary>
        /// Содержит
        /// </summary>
        Contains = 5,
        /// <summary>
        /// Не содержит
        /// </summary>
        NotContains = 6,
        /// <summary>
        /// Все эти слова
        /// </summary>
        AllTheseWords = 7,
        /// <summary>
        /// Это точное словоупотребление или фраза
        /// </summary>
        ThisExactWordingOrPhrase = 8,
        /// <summary>
        /// Любое из этих слов
        /// </summary>
        AnyOfTheseWords = 9,
        /// <summary>
        /// Ни одно из этих слов
        /// </summary>
        NoneOfTheseWords = 10
    }
}
