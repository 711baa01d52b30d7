/*
 * Names the short and long time formats.
 */
namespace NorleZo.SecureTower.PriteTec.FgTimePickerControl
{
    public enum FormatTime
    {
        Short,
        Long
    }
}
