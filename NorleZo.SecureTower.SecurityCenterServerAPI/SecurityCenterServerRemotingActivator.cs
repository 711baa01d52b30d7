using System;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
  /// <summary>
  /// Класс для работы с сервером Security Center
  /// </summary>
  public static class SecurityCenterServerRemotingActivator
  {
    #region Constants

    /// <summary>
    /// Имя сервиса Security Center Server API
    /// </summary>
    public const string ServiceName = "FgStSecurityCenterServerService";

    /// <summary>
    /// Отображаемое имя сервиса Security Center Server API
    /// </summary>
    public const string DisplayName = "NorleZo SecureTower Security Center Server";

    /// <summary>
    /// Описание сервиса Security Center Server API
    /// </summary>
    public const string Description = "Service that check the security rules and send notification.";

    #endregion

    #region Functions

    /// <summary>
    /// Активировать объект, расположенный на удаленном компьютере
    /// </summary>
    /// <param name="type">Тип объекта</param>
    /// <param name="connectionString">Строка соединения</param>
    private static object ActivateRemoteObject(Type type, string connectionString)
    {
      object remoteObject;
      try
      {
        // Создание прокси для объекта на сервере
        remoteObject = Activator.GetObject(type, connectionString + type);
      }
      catch (SystemException e)
      {
        // Only SystemException is wrapped, and the original is kept as the inner exception.
        throw new ApplicationException("Can't create a proxy for " + type + " object: " + e.Message, e);
      }

      // GetObject only builds a proxy, so a wrong host or port usually shows up at the first
      // remote call, not here.
      if (remoteObject == null)
        throw new ApplicationException("Error: Activator.GetObject for " + type + " return null.");

      return remoteObject;
    }

    /// <summary>
    /// Проверить корректность версий протоколов Security Center Agent для клиента и сервера
    /// </summary>
    /// <param name="remoteHost">Адрес сервера</param>
    /// <param name="port">номер порта</param>
    /// <exception cref="ApplicationException">версия протоколов данного клиента и текущего сервера не совместимы</exception>
    public static ISecurityCenterServerAPI ConnectToServer(string remoteHost, ushort port)
    {
      // Формирование проткола подключения
      string connectionString = "tcp://" + remoteHost + ":" + port + "/";
      // Получить авторизационный интерфейс сервера
      ISecurityCenterServerAPIAuth securityCenterServerAuthAPI;
      try
      {
        securityCenterServerAuthAPI = (ISecurityCenterServerAPIAuth)ActivateRemoteObject(typeof(ISecurityCenterServerAPIAuth), connectionString);
      }
      catch (InvalidCastException exc)
      {
        throw new ApplicationException("Invalid cast: " + exc.Message, exc);
      }
      catch (ApplicationException exc)
      {
        // Both proxy-creation failures reach the caller as ApplicationException with "Can't
        // connect to server".
        throw new ApplicationException("Can't connect to server: " + exc.Message, exc);
      }
      try
      {
        // This is the first real round trip to the server.
        return securityCenterServerAuthAPI.GetSecurityCenterServerAPI();
      }
      catch (InvalidCastException exc)
      {
        ApplicationException exception = new ApplicationException("Server and client protocols are not compatible: " + exc.Message, exc);
        // HelpLink carries the marker "INVALID_PROTOCOL_VERSION", so callers can tell a version
        // mismatch from other connection failures without parsing the message.
        exception.HelpLink = "INVALID_PROTOCOL_VERSION";
        throw exception;
      }
      catch (SystemException exc)
      {
        throw new ApplicationException("Can't get client protocol: " + exc.Message, exc);
      }
    }
    #endregion
  }
}
