/*
 * Moves FgPartTimePicker reports: Up, Down, Forward, Reverse, or Change after an accepted edit.
 */
namespace NorleZo.SecureTower.PriteTec.FgDateTimePickerControl
{
    public enum Direction
    {
        Up,
        Down,
        Forward,
        Reverse,
        Change
    }
}
