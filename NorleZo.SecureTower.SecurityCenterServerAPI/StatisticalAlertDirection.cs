/*
 * Limits events by direction: any zero, incoming one, outgoing two.
 */
using System;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    /// <summary>
    /// Направление Event
    /// </summary>
    [Serializable]
    public enum StatisticalAlertDirection
    {
        AnyDirection = 0,

        OnlyIncoming = 1,
        
        OnlyOutgoing = 2
    }
}
