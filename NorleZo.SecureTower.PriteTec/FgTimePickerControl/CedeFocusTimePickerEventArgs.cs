/*
 * Event data that a time part sends to FgTimePicker: the part's index, value and kind, plus the
 * requested direction.
 */
using System;

namespace NorleZo.SecureTower.PriteTec.FgTimePickerControl
{
    public class CedeFocusTimePickerEventArgs : EventArgs
    {
        public int FieldIndex { get; set; }
        public int Value { get; set; }
        public PartTime Type { get; set; }

        public NorleZo.SecureTower.PriteTec.FgDateTimePickerControl.Direction Direction { get; set; }
    }
}
