using System.Windows;
using System.Windows.Controls;

namespace NorleZo.SecureTower.UIComponents
{
    public static class TreeViewHelper
    {
        public static TreeViewItem ContainerFromItem(this TreeView treeView, object item)
        {
            // escape the stupid API if this works
            var current = (TreeViewItem) treeView.ItemContainerGenerator.ContainerFromItem(item);
            if (current != null)
                return current;

            // the user was lazy so we have to do a depth-first search
            return ContainerFromItem(treeView.ItemContainerGenerator, treeView.Items, item);
        }

        /// <summary>
        /// Depth-first search through generated containers; a child with no container yet, for
        /// example in a collapsed or virtualized branch, ends the whole search with null rather
        /// than skipping that child.
        /// </summary>
        private static TreeViewItem ContainerFromItem(ItemContainerGenerator parentItemContainerGenerator, ItemCollection itemCollection, object item)
        {
            foreach (object child in itemCollection)
            {
                var currentContainer = (TreeViewItem) parentItemContainerGenerator.ContainerFromItem(child);
                if (currentContainer == null)
                    return null;

                // search in the current collection
                var subChildContainer = (TreeViewItem) currentContainer.ItemContainerGenerator.ContainerFromItem(item);
                if (subChildContainer != null)
                    return subChildContainer;

                // search in children's collections
                var inChildrenContainer = ContainerFromItem(currentContainer.ItemContainerGenerator, currentContainer.Items, item);
                if (inChildrenContainer != null)
                    return inChildrenContainer;
            }

            return null;
        }

        /// <summary>
        /// Returns the data item of a data-bound tree, or the TreeViewItem itself when the tree
        /// holds TreeViewItems; a generator that did not create the container gives UnsetValue.
        /// </summary>
        public static object ItemFromContainer(this TreeView treeView, TreeViewItem container)
        {
            var current = treeView.ItemContainerGenerator.ItemFromContainer(container);
            if (current != DependencyProperty.UnsetValue)
                return current;
            return ItemFromContainer(treeView.ItemContainerGenerator, treeView.Items, container);
        }

        /// <summary>
        /// Same walk as ContainerFromItem, stopping at the first child without a generated
        /// container.
        /// </summary>
        private static object ItemFromContainer(ItemContainerGenerator parentItemContainerGenerator, ItemCollection itemCollection, TreeViewItem container)
        {
            foreach (object child in itemCollection)
            {
                var current = (TreeViewItem) parentItemContainerGenerator.ContainerFromItem(child);
                if (current == null)
                    return null;
                var childItem = current.ItemContainerGenerator.ItemFromContainer(container);
                if (childItem != DependencyProperty.UnsetValue)
                    return childItem;

                var itemInChildren = ItemFromContainer(current.ItemContainerGenerator, current.Items, container);
                if (itemInChildren != null)
                    return itemInChildren;
            }

            return null;
        }
    }
}
