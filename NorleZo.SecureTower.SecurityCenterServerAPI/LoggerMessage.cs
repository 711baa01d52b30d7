using System;
using NorleZo.SecureTower.CommonInformation;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
  /// <summary>
  /// Сообщение об ошибке (серверный агент)
  /// </summary>
  [Serializable]
  public class LoggerMessage
  {
    /// <summary>
    /// Счетчик для нумерации сообщений
    /// </summary>
    private static int _counter = 0;

    /// <summary>
    /// Объект для синхронизации нумерации сообщений
    /// </summary>
    private static readonly object _locker = new object();

    /// <summary>
    /// Номер сообщения
    /// </summary>
    private int _num;

    /// <summary>
    /// Время сообщения
    /// </summary>
    private DateTime _time = DateTime.Now;

    /// <summary>
    /// Уровень важности сообщения
    /// </summary>
    private LoggerLevel _level = LoggerLevel.Message;

    /// <summary>
    /// Сообщение
    /// </summary>
    private string _message = string.Empty;

    #region Constructors

    /// <summary>
    /// Создать экземпляр класса "Сообщение об ошибке (серверный агент)"
    /// </summary>
    public LoggerMessage()
    {
      // The lock makes numbering atomic across threads, so every message created in this process
      // gets a distinct number: the first is 0, the next 1, and so on.
      lock (_locker)
        _num = _counter++;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Номер сообщения
    /// </summary>
    public int Num
    {
      get
      {
        return _num;
      }
    }

    /// <summary>
    /// Время сообщения
    /// </summary>
    public DateTime Time
    {
      get
      {
        return _time;
      }
      set
      {
        _time = value;
      }
    }

    /// <summary>
    /// Уровень важности сообщения
    /// </summary>
    public LoggerLevel Level
    {
      get
      {
        return _level;
      }
      set
      {
        _level = value;
      }
    }

    /// <summary>
    /// Uri пиктограммы для типа сообщения
    /// </summary>
    public Uri Image
    {
      get
      {
        // Debug messages and any level not listed here get no icon, so whatever shows Image must
        // accept a null Uri.
        switch(_level)
        {
          case LoggerLevel.Debug:
            return null;
          case LoggerLevel.Message:
            return Images.Image16_Information;
          case LoggerLevel.Warning:
            return Images.Image16_Warning;
          case LoggerLevel.Error:
            return Images.Image16_Error;
          default:
            return null;
        }
      }
    }
    
    /// <summary>
    /// Сообщение
    /// </summary>
    public string Message
    {
      get
      {
        return _message;
      }
      set
      {
        _message = value;
      }
    }
    
    #endregion
  }
}
