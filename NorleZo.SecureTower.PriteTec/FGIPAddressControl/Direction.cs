/*
 * Two values naming a forward or a reverse direction.
 */
namespace NorleZo.SecureTower.PriteTec.FGIPAddressControl
{
    public enum Direction
    {
        Forward,
        Reverse
    }
}
