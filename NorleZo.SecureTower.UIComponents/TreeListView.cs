using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace NorleZo.SecureTower.UIComponents
{
    /// <summary>
    /// A tree whose items are TreeListViewItems; each shows the Image, the Name and the
    /// AlertsCount of the object in its Tag, the count through the converter that the item is given.
    /// </summary>
    public class TreeListView : TreeView
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            // Items that are not TreeListViewItems get one without a converter, so AlertsCount is
            // shown unconverted.
            return new TreeListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeListViewItem;
        }
    }

    public class TreeListViewItem : TreeViewItem
    {
        public TreeListViewItem()
            : this(null)
        {
        }

        public TreeListViewItem(IValueConverter alertsCountConverter)
        {
            var image = new Image { Width = 16, Height = 16, Margin = new Thickness(0, 0, 4, 0) };
            // Bound through this item's Tag, so the header follows a new Tag without being
            // rebuilt.
            image.SetBinding(Image.SourceProperty, new Binding("Tag.Image") { Source = this });
            var name = new TextBlock();
            name.SetBinding(TextBlock.TextProperty, new Binding("Tag.Name") { Source = this });
            var alertsCount = new TextBlock { Margin = new Thickness(12, 0, 0, 0) };
            alertsCount.SetBinding(TextBlock.TextProperty, new Binding("Tag.AlertsCount") { Source = this, Converter = alertsCountConverter });

            var header = new StackPanel { Orientation = Orientation.Horizontal };
            header.Children.Add(image);
            header.Children.Add(name);
            header.Children.Add(alertsCount);
            Header = header;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // Nested levels use the same container, so the whole tree shows the same header.
            return new TreeListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeListViewItem;
        }
    }
}
