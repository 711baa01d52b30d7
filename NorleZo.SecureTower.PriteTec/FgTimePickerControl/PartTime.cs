/*
 * Names the part a FgPartTimePicker edits, which sets its accepted range.
 */
namespace NorleZo.SecureTower.PriteTec.FgTimePickerControl
{
    public enum PartTime
    {
        Hour,
        Minute,
        Second
    }
}
