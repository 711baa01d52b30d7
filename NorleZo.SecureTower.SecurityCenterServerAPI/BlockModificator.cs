using System;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    /// <summary>
    /// Модификатор блока условий
    /// </summary>
    [Serializable]
    public enum BlockModificator
    {
        /// <summary>
        /// The numeric values are stored with serialized rules, so reordering or renumbering breaks
        /// saved data.
        /// </summary>
        And = 0,
        Or = 1
    }
}
