/*
 * Names three date formats: long, short and custom.
 */
namespace NorleZo.SecureTower.PriteTec.FgDateTimePickerControl
{
    public enum FormatDate
    {
        Long,
        Short,
        Custom
    }
}
