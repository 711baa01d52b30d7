using System;
using System.ComponentModel;
using NorleZo.SecureTower.CommonInformation;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
  /// <summary>
  /// Класс, описывающий правило поиска
  /// </summary>
  [Serializable]
  public abstract class SearchRuleBase : INotifyPropertyChanged
  {
    #region Variables

    /// <summary>
    /// Уникальный идентификатор правила поиска
    /// </summary>
    private int _id;

    /// <summary>
    /// Имя для отображения в GUI
    /// </summary>
    private string _name = string.Empty;

    /// <summary>
    /// Описание правила (необязательный параметр)
    /// </summary>
    private string _description = string.Empty;

    /// <summary>
    /// Событие изменения свойств класса
    /// </summary>
    [NonSerialized]
    private PropertyChangedEventHandler _propertyChangedEvent;

    #endregion
    
    /// <summary>
    /// Уникальный идентификатор правила поиска
    /// </summary>
    public int ID
    {
      get
      {
        return _id;
      }
      set
      {
        _id = value;
      }
    }

    /// <summary>
    /// Тип правила поиска
    /// </summary>
    public int Type
    {
      get
      {
        // The value comes from the runtime class, not from ID. It is never stored, and it is the
        // same for every instance of one concrete class. The tree view sorts on it.
        return GetType().GetHashCode();
      }
    }

    /// <summary>
    /// Пиктограмма для GUI
    /// </summary>
    public virtual Uri Image
    {
      get;
      set;
    }

    /// <summary>
    /// Имя для отображения в GUI
    /// </summary>
    public virtual string Name
    {
      get
      {
        return _name;
      }
      set
      {
        _name = value;
      }
    }

    /// <summary>
    /// Описание правила (необязательный параметр)
    /// </summary>
    public virtual string Description
    {
      get
      {
        return _description;
      }
      set
      {
        _description = value;
      }
    }

    /// <summary>
    /// Список получателей в строковом представлении
    /// </summary>
    public virtual string SubscribersString
    {
      get;
      set;
    }

    /// <summary>
    /// Количество тревог по группе
    /// </summary>
    public virtual int AlertsCount
    {
      get;
      set;
    }

    /// <summary>
    /// Время последнего поиска
    /// </summary>
    public virtual DateTime LastSearch
    {
      get;
      set;
    }

    /// <summary>
    /// Обновить свойства правила поиска
    /// </summary>
    /// <param name="newValue">Новые значения свойств правила поиска</param>
    public virtual void UpdateItem(SearchRuleBase newValue)
    {
      // Only Name and Description are copied. ID, Image and the counters of this object keep their
      // values. Overrides call this first and then copy their own fields.
      Name = newValue.Name;
      Description = newValue.Description;
    }
    
    #region Events

    /// <summary>
    /// Обновить данные о пиктограмме и отображения в GUI
    /// </summary>
    public void UpdateBinding()
    {
      // With no subscribers the handler is null and nothing is raised. The list also names
      // properties that only SearchRuleGroup has, so one call refreshes bindings for either kind
      // of item.
      if(_propertyChangedEvent != null)
      {
        _propertyChangedEvent(this, new PropertyChangedEventArgs("Image"));
        _propertyChangedEvent(this, new PropertyChangedEventArgs("Name"));
        _propertyChangedEvent(this, new PropertyChangedEventArgs("Children"));
        _propertyChangedEvent(this, new PropertyChangedEventArgs("Subscribers"));
        _propertyChangedEvent(this, new PropertyChangedEventArgs("Exceptions"));
        _propertyChangedEvent(this, new PropertyChangedEventArgs("SubscribersString"));
        _propertyChangedEvent(this, new PropertyChangedEventArgs("ExceptionsString"));
        _propertyChangedEvent(this, new PropertyChangedEventArgs("AlertsCount"));
        _propertyChangedEvent(this, new PropertyChangedEventArgs("LastSearch"));
        _propertyChangedEvent(this, new PropertyChangedEventArgs("Description"));
      }
    }

    /// <summary>
    /// Greate A PropertyChanged event
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged
    {
      // Handlers live in a NonSerialized field, so a deserialized copy starts with no listeners
      // and bindings must attach again.
      add
      {
        _propertyChangedEvent += value;
      }
      remove
      {
        _propertyChangedEvent -= value;
      }
    }

    #endregion
  }

  /// <summary>
  /// Класс, описывающий правило поиска
  /// </summary>
[Serializable]
  public class SearchRule : SearchRuleBase
  {
    /// <summary>
    /// Дата создания правила
    /// </summary>
    private DateTime _createDate;

    /// <summary>
    /// Дата последнего изменения правила
    /// </summary>
    private DateTime _lastModificationDate;

    /// <summary>
    /// Признак автоматически созданного на основе статитистического анализа правила поиска
    /// </summary>
    private bool _isStatisticalSearchRule = false;

    /// <summary>
    /// Количество тревог по правилу (-1 - Нет данных)
    /// </summary>
    private int _alertsCount = -1;

    /// <summary>
    /// Время последнего поиска
    /// </summary>
    private DateTime _lastSearch = DateTime.MinValue;

    /// <summary>
    /// Включено ли условие поиска
    /// </summary>
    private bool _isEnabled = true;

    #region Constructors

    /// <summary>
    /// Создать экземпляр класса "Правило поиска"
    /// </summary>
    public SearchRule()
    {
    }

    #endregion

    #region SearchRuleBase Members
    /// <summary>
    /// Пиктограмма правила
    /// </summary>
    public override Uri Image
    {
      get
      {
        // The statistical flag is tested first, so a disabled statistical rule gets its own icon
        // instead of the plain disabled one. The two flags give four icons.
        if (_isStatisticalSearchRule)
        {
          if (!_isEnabled)
            return Images.Image16_SearchRuleStatisticalDisabled;

          return Images.Image16_SearchRuleStatistical;
        }
        if(!_isEnabled)
          return Images.Image16_SearchRuleDisabled;
        return Images.Image16_SearchRule;
      }
    }

    
    /// <summary>
    /// Количество тревог по правилу
    /// </summary>
    public override int AlertsCount
    {
      // -1 means no data yet. A group sums only positive counts, so a rule without data does not
      // lower the group total.
      get
      {
        return _alertsCount;
      }
      set
      {
        _alertsCount = value;
      }
    }

    /// <summary>
    /// Время последнего поиска
    /// </summary>
    public override DateTime LastSearch
    {
      // DateTime.MinValue means never searched. A group takes the latest time of its children, so
      // MinValue never wins over a real time.
      get
      {
        return _lastSearch;
      }
      set
      {
        _lastSearch = value;
      }
    }

    /// <summary>
    /// Список получателей в строковом представлении
    /// </summary>
    public override string SubscribersString
    {
      // A single rule has no recipients. Reads always give an empty string and writes are
      // discarded.
      get
      {
        return string.Empty;
      }
      set
      {
      }
    }

    #endregion

    #region Properties
    
    /// <summary>
    /// Включено ли условие поиска
    /// </summary>
    public bool IsEnabled
    {
      get
      {
        return _isEnabled;
      }
      set
      {
        _isEnabled = value;
      }
    }

    /// <summary>
    /// Дата создания правила
    /// </summary>
    public DateTime CreateDate
    {
      get
      {
        return _createDate;
      }
      set
      {
        _createDate = value;
      }
    }

    /// <summary>
    /// Дата последнего изменения правила
    /// </summary>
    public DateTime LastModificationDate
    {
      get
      {
        return _lastModificationDate;
      }
      set
      {
        _lastModificationDate = value;
      }
    }

    /// <summary>
    /// Признак автоматически созданного на основе статитистического анализа правила поиска
    /// </summary>
    public bool IsStatisticalSearchRule
    {
      get
      {
        return _isStatisticalSearchRule;
      }
      set
      {
        _isStatisticalSearchRule = value;
      }
    }

    #endregion

    /// <summary>
    /// Обновить свойства правила поиска
    /// </summary>
    /// <param name="newValue">Новые значения свойств правила поиска</param>
    public override void UpdateItem(SearchRuleBase newValue)
    {
      // IsEnabled is copied only when the source is also a SearchRule; otherwise it keeps its
      // value. Dates, the statistical flag and the counters are never copied.
      base.UpdateItem(newValue);
      SearchRule searchRuleBase = newValue as SearchRule;
      if (searchRuleBase != null)
      {
        IsEnabled = searchRuleBase.IsEnabled;
      }
    }
  }
}
