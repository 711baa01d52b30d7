/*
 * Tells a listener which field gives up focus and in which direction; CalendarDay fills only
 * FieldIndex and Direction.
 */
using System;

namespace NorleZo.SecureTower.PriteTec.FgDateTimePickerControl
{
    public class CedeFocusEventArgs : EventArgs
    {
        public int FieldIndex { get; set; }
        public int Value { get; set; }
        public PartType Type { get; set; }
        public Direction Direction { get; set; }
    }
}
