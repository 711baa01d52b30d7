using System;
using NorleZo.SecureTower.UIComponents;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
  /// <summary>
  /// Элемент TreeListView для правил поиска
  /// </summary>
  public class SearchRuleTreeListViewItem : TreeListViewItem
  {
    public SearchRuleTreeListViewItem()
      : this(null)
    {
    }

    public SearchRuleTreeListViewItem(object tag)
      : base(new AlertsCountConverter())
    {
      // Tag holds the rule item, and the sort paths "Tag.Type" and "Tag.Name" read through it.
      Tag = tag;
      // Сортировка множества правил поиска: сначала группы, потом сами правила поиска, каждая в алфавитном порядке
      Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Tag.Type", System.ComponentModel.ListSortDirection.Descending));
      // Name is the secondary key, ordering items alphabetically within the same Type.
      Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Tag.Name", System.ComponentModel.ListSortDirection.Ascending));
      // New nodes start expanded.
      IsExpanded = true;
    }
  }
}
