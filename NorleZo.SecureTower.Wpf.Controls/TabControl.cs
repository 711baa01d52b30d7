using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace NorleZo.SecureTower.Wpf.Controls
{
    /// <summary>
    /// A tab control whose tabs can be closed. The close commands are raised by the tabs with the
    /// tab as parameter; the host binds them and calls Close, RemoveTabItem or RemoveAllTabItems.
    /// </summary>
    public class TabControl : System.Windows.Controls.TabControl
    {
        public static readonly RoutedUICommand CloseCommand = new RoutedUICommand("Close", "Close", typeof(TabControl));
        public static readonly RoutedUICommand CloseAllButThisCommand = new RoutedUICommand("Close all but this", "CloseAllButThis", typeof(TabControl));
        public static readonly RoutedUICommand CloseAllCommand = new RoutedUICommand("Close all", "CloseAll", typeof(TabControl));

        /// <summary>
        /// Raised before a tab is removed; setting Cancel keeps it.
        /// </summary>
        public event System.EventHandler<TabItemCancelEventArgs> TabItemClosing;

        /// <summary>
        /// Raised after a tab is removed.
        /// </summary>
        public event System.EventHandler<TabItemEventArgs> TabItemClosed;

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TabItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TabItem;
        }

        public void RemoveTabItem(TabItem tabItem)
        {
            var closingArgs = new TabItemCancelEventArgs(tabItem);
            if (TabItemClosing != null)
                TabItemClosing(this, closingArgs);
            if (closingArgs.Cancel)
                return;

            Items.Remove(tabItem);
            if (TabItemClosed != null)
                TabItemClosed(this, new TabItemEventArgs(tabItem));
        }

        public void RemoveAllTabItems()
        {
            foreach (TabItem tabItem in Items.OfType<TabItem>().ToList())
                RemoveTabItem(tabItem);
        }
    }

    public class TabItemEventArgs : System.EventArgs
    {
        public TabItemEventArgs(TabItem tabItem)
        {
            TabItem = tabItem;
        }

        public TabItem TabItem { get; private set; }
    }

    public class TabItemCancelEventArgs : CancelEventArgs
    {
        public TabItemCancelEventArgs(TabItem tabItem)
        {
            TabItem = tabItem;
        }

        public TabItem TabItem { get; private set; }
    }
}
