/*
 * Chooses the period unit, minutes through weeks, or an explicit time range.
 */
using System;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    [Serializable]
    public enum StatisticalAlertPeriod
    {
        NMinutes = 0,
        NHours = 1,
        NDays = 2,
        NWeeks = 3,
        TimeRange = 4
    }
}
