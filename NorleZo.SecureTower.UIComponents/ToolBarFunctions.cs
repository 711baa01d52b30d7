/*
 * Extension that keeps every toolbar item on the main bar and hides the template's overflow area.
 */
using System.Windows;
using System.Windows.Controls;

namespace NorleZo.SecureTower.UIComponents
{
    public static class ToolBarFunctions
    {
        public static void HideOverflowButton(this ItemsControl toolbar)
        {
            foreach (FrameworkElement item in toolbar.Items)
            {
                // Each item is cast to FrameworkElement, so all items must be elements.
                // OverflowMode.Never keeps each item out of the overflow panel.
                ToolBar.SetOverflowMode(item, OverflowMode.Never);
            }
            //Hide overflow button
            var overflowGrid = toolbar.Template.FindName("OverflowGrid",
                                                         toolbar) as FrameworkElement;
            // FindName returns null when the template has no part with that name, or is not yet
            // applied. In that case only the item modes are changed.
            if (overflowGrid != null)
            {
                overflowGrid.Visibility = Visibility.Hidden;
            }
        }
    }
}
