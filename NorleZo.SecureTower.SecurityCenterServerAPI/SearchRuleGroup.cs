using System;
using NorleZo.SecureTower.CommonInformation;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
  /// <summary>
  /// Класс, описывающий группу правил поиска
  /// </summary>
[Serializable]
  public class SearchRuleGroup : SearchRuleBase
  {
    #region Constructors
    #endregion

    #region Properties

    /// <summary>
    /// Коллекция дочерних элементов (правил поиска)
    /// </summary>
    public ObservableCollection<SearchRuleBase> Children
    {
      get
      {
        return _children;
      }
    }

    /// <summary>
    /// Список получателей email
    /// </summary>
    public List<string> Subscribers
    {
      get
      {
        return _subscribers;
      }
    }
    // Список исключений электронной почты
    public List<string> Exceptions
    {
      get
      {
        return _exceptions;
      }
    }
    #endregion

    #region SearchRuleBase Members

    /// <summary>
    /// Пиктограмма группы
    /// </summary>
    public override Uri Image
    {
      get
      {
        // The group icon is fixed, and the setter below discards assignments.
        return Images.Image16_SearchGroup;
      }
      set
      {

      }
    }

    /// <summary>
    /// Список получателей в строковом представлении
    /// </summary>
    public override string SubscribersString
    {
      get
      {
        // Recipients are joined with ", ". For example, two recipients "a" and "b" give "a, b",
        // and an empty list gives an empty string.
        return string.Join(", ", Subscribers.ToArray());
      }
    }

    /// <summary>
    /// Количество тревог по группе
    /// </summary>
    public override int AlertsCount
    {
      get
      {
        // Zero and negative counts (-1 means no data) are skipped. For example, children with 3,
        // -1 and 5 give 8, and an empty group gives 0. Nested groups contribute their own sums.
        IEnumerable<int> countList = Children.Where(n => n.AlertsCount > 0).Select(n => n.AlertsCount);
        return countList.Sum();
      }
      set
      {
      }
    }

    /// <summary>
    /// Время последнего поиска
    /// </summary>
    public override DateTime LastSearch
    {
      get
      {
        // Gives the latest time among the children, or DateTime.MinValue when there are none.
        // Nested groups answer with their own maximum.
        DateTime lastSearch = DateTime.MinValue;
        foreach (SearchRuleBase sr in Children)
        {
          DateTime time = sr.LastSearch;
          if (lastSearch < time)
            lastSearch = time;
        }
        return lastSearch;
      }
      set
      {
      }
    }
    #endregion

    public string ExceptionsString
    {
      get
      {
        return string.Join(", ", Exceptions.ToArray());
      }
    }

    /// <summary>
    /// Обновить свойства правила поиска
    /// </summary>
    /// <param name="newValue">Новые значения свойств правила поиска</param>
    public override void UpdateItem(SearchRuleBase newValue)
    {
      base.UpdateItem(newValue);
      SearchRuleGroup searchRuleGroupBase = newValue as SearchRuleGroup;
      if (searchRuleGroupBase != null)
      {
        // The lists are cleared and refilled in place because the properties expose readonly
        // fields. Anyone holding the list keeps seeing current content. Children are not copied.
        Subscribers.Clear();
        Subscribers.AddRange(searchRuleGroupBase.Subscribers);
        Exceptions.Clear();
        Exceptions.AddRange(searchRuleGroupBase.Exceptions);
      }
    }

    #region Variables

    /// <summary>
    /// Список правил групп правил
    /// </summary>
    private readonly ObservableCollection<SearchRuleBase> _children = new ObservableCollection<SearchRuleBase>();

    /// <summary>
    /// Список получателей
    /// </summary>
    private readonly List<string> _subscribers = new List<string>();

    /// <summary>
    /// Список исключений
    /// </summary>
    private readonly List<string> _exceptions = new List<string>();

    #endregion
  }
}
