/*
 * Selects the count comparison: Equal zero, More one, Less two.
 */
using System;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    [Serializable]
    public enum StatisticalAlertCountType
    {
        Equal = 0,
        More = 1,
        Less = 2
    }
}
