/*
 * Names the day, month and year parts of a date.
 */
namespace NorleZo.SecureTower.PriteTec.FgDateTimePickerControl
{
    public enum PartType
    {
        Day,
        Month,
        Year
    }
}
