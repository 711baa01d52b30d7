/*
 * Two values naming either no selection or selection of all.
 */
namespace NorleZo.SecureTower.PriteTec.FGIPAddressControl
{
    public enum Selection
    {
        None,
        All
    }
}
