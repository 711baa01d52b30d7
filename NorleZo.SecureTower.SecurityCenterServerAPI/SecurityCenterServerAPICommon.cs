using NorleZo.SecureTower.InterfaceDeclarations;
using NorleZo.SecureTower.UICommonParts;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
  /// <summary>
  /// Общие параметры для Security Center
  /// </summary>
  public class SecurityCenterServerAPICommon
  {
    /// <summary>
    /// Configuration settings
    /// </summary>
    public static ISettings Settings
    {
      // This is null until assigned. The property windows check for null before restoring or
      // saving their position.
      get;
      set;
    }
  }
}
