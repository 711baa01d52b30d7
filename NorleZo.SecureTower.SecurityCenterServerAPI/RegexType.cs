/*
 * Marks a regex item as built-in, zero, or custom, one.
 */
using System;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    [Serializable]
    public enum RegexType
    {
        InBuilt = 0,
        Custom = 1
    }
}
