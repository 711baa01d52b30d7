/*
 * Ranks logger message levels from Error at zero up to Debug at three.
 */
using System;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    /// <summary>
    /// Уровень сообщения логгера
    /// </summary>
    [Serializable]
    public enum LoggerLevel
    {
        Error = 0,
        Warning = 1,
        Message = 2,
        Debug = 3
    }
}
