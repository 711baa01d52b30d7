/*
 * Hands out the server API object through a single method.
 */
namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    public interface ISecurityCenterServerAPIAuth
    {
        ISecurityCenterServerAPI GetSecurityCenterServerAPI();
    }
}
