using System.Collections.Generic;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    /// <summary>
    /// Интерфейс, определяющий работу логгера, сохраняющего данные в памяти
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Count of messages held in memory.
        /// </summary>
        int MessgesCount { get; }
        List<LoggerMessage> GetAllMessages();
        /// <summary>
        /// Returns up to num messages following those already fetched.
        /// </summary>
        List<LoggerMessage> GetNextMessages(int num);
    }
}
