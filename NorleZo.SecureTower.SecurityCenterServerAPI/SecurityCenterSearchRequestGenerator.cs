using NorleZo.SecureTower.SearchServerAPI;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
  /// <summary>
  /// Класс для генерации автоматического поискового запроса на основе правил поиска
  /// </summary>
  public class SecurityCenterSearchRequestGenerator : SearchRequestGenerator
  {
    /// <summary>
    /// Ограничения, которые применяются к запросу (содержат в себе запрос
    /// и критерии (условия, накладываемые на известные дополнительные параметры события)) в строковой форме
    /// </summary>
    private string _restrictionsString = string.Empty;

    /// <summary>
    /// Ограничения, которые применяются к запросу (содержат в себе запрос
    /// и критерии (условия, накладываемые на известные дополнительные параметры события)) в строковой форме
    /// </summary>
    public override string RestrictionsString
    {
      // Returns whatever was last passed to SetRestrictionsString, or an empty string until then.
      // Nothing here parses or checks it.
      get
      {
        return _restrictionsString;
      }
    }

    /// <summary>
    /// Установить ограничения на основе условий поиска поискового запроса в виде строки
    /// </summary>
    /// <param name="restrictionsString">Строчная форма условий ограничений поиска</param>
    public void SetRestrictionsString(string restrictionsString)
    {
      // The string is stored as given, and null is accepted and returned unchanged by the getter.
      _restrictionsString = restrictionsString;
    } 
  }
}
