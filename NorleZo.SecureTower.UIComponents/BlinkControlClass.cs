using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace NorleZo.SecureTower.UIComponents
{
    public static class BlinkControlClass
    {
        /// <summary>
        /// Fades the control out and in three times to draw the eye to it.
        /// </summary>
        public static void BlinkControl(UIElement control)
        {
            var blink = new DoubleAnimation(1, 0.2, TimeSpan.FromMilliseconds(250))
            {
                AutoReverse = true,
                RepeatBehavior = new RepeatBehavior(3)
            };
            control.BeginAnimation(UIElement.OpacityProperty, blink);
        }
    }
}
