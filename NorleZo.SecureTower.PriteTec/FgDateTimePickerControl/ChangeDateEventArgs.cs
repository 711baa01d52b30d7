/*
 * Event data that pairs a DateTime with a boolean flag.
 */
using System;

namespace NorleZo.SecureTower.PriteTec.FgDateTimePickerControl
{
    public class ChangeDateEventArgs : EventArgs
    {
        public DateTime SetDate { get; set; }
        public bool ChangeDate { get; set; }
    }
}
