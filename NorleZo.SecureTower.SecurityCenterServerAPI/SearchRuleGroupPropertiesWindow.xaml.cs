using System;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.PriteTec;
using NorleZo.SecureTower.MultiLanguage;
using NorleZo.SecureTower.UIComponents;
using System.Text.RegularExpressions;
using System.Linq;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
  /// <summary>
  /// Логика взаимодействия для SearchRuleGroupPropertiesWindow.xaml
  /// </summary>
  public partial class SearchRuleGroupPropertiesWindow : Window
  {
    /// <summary>
    /// true - Редактирование существующей группы правил поиска, false - Добавление новой группы правил поиска
    /// </summary>
    private readonly bool _isEdit;

    /// <summary>
    /// Группа правил поиска
    /// </summary>
    private readonly SearchRuleGroup _searchRuleGroup;

    /// <summary>
    /// Имя группы правил поиска
    /// </summary>
    private string _searchRuleGroupName = string.Empty;

    /// <summary>
    /// Описание группы правил поиска
    /// </summary>
    private string _searchRuleGroupDescription = string.Empty;

    /// <summary>
    /// Редактировать имя группы правил поиска
    /// </summary>
    private bool _readonlySearchRuleGroupName = false;

    /// <summary>
    /// Список получателей
    /// </summary>
    private ObservableCollection<string> _subscribers = new ObservableCollection<string>();

    /// <summary>
    /// Список исключений
    /// </summary>
    private ObservableCollection<string> _exceptions = new ObservableCollection<string>();

    #region Constructors

    /// <summary>
    /// Создать экземпляр класса "Окно редактирования свойств группы правил поиска"
    /// </summary>
    /// <param name="searchRuleGroup">Группа правил поиска</param>
    /// <param name="isEdit">Это редактирование существующей группы правил?</param>
    public SearchRuleGroupPropertiesWindow(SearchRuleGroup searchRuleGroup, bool isEdit)
    {
      _searchRuleGroup = searchRuleGroup;
      _isEdit = isEdit;

      InitializeComponent();

      // Название окна
      titleText.Text = _isEdit ? TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleGroupProperties.MessageTitleModify") : TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleGroupProperties.MessageTitleAdd");
      titleImage.Source = new BitmapImage(isEdit ? Images.Image32_SearchGroup : Images.Image32_SearchGroupAdd);
      // Bindings in this window resolve against the window's own properties below.
      DataContext = this;

      groupNameTextBox.Focus();

      // Заполнить контрол списками почт
      _searchRuleGroupName = _searchRuleGroup.Name;
      // Name and description are copied into fields, so edits stay local until OK.
      _searchRuleGroupDescription = _searchRuleGroup.Description;
      // The boxes were bound before these fields were filled, and the fields raise no change.
      groupNameTextBox.Text = _searchRuleGroupName;
      groupDescriptionTextBox.Text = _searchRuleGroupDescription;
      // Recipients are copied into a separate collection, so Cancel leaves the group's list
      // unchanged.
      _searchRuleGroup.Subscribers.ForEach(n => _subscribers.Add(n));

      // Nothing is selected yet. The SelectionChanged handler enables these buttons once a
      // recipient is picked.
      editSubscriberButton.IsEnabled = false;
      deleteSubscriberButton.IsEnabled = false;
    }
    #endregion
        
    #region Events Handlers
    /// <summary>
    /// Окно было открыто, восстановить состояние окна
    /// </summary>
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      // Скрыть кнопки распахивания и разворачиания окна
      WindowExtensions.HideMinimizeAndMaximizeButtons(this);

      // Установить фокус редактирования имени
      groupNameTextBox.Focus();
      // When editing, the caret goes to the end of the name. For a new group the whole text is
      // selected, so typing replaces it.
      groupNameTextBox.SelectionStart = groupNameTextBox.Text.Length;
      if (!_isEdit)
        groupNameTextBox.SelectAll();

      // Восстановить расположение окна
      if (SecurityCenterServerAPICommon.Settings != null)
        SecurityCenterServerAPICommon.Settings.RestoreWindowState(this);
    }
    #endregion
  
    #region Properties
    /// <summary>
    /// Редактировать имя группы правил поиска
    /// </summary>
    public bool ReadonlySearchRuleGroupName
    {
      get
      {
        return _readonlySearchRuleGroupName;
      }
      set
      {
        _readonlySearchRuleGroupName = value;
      }
    }

    /// <summary>
    /// Имя группы правил поиска
    /// </summary>
    public string SearchRuleGroupName
    {
      get
      {
        return _searchRuleGroupName;
      }
      set
      {
        _searchRuleGroupName = value;
      }
    }

    /// <summary>
    /// Описание группы правил поиска
    /// </summary>
    public string SearchRuleGroupDescription
    {
      get
      {
        return _searchRuleGroupDescription;
      }
      set
      {
        _searchRuleGroupDescription = value;
      }
    }

    /// <summary>
    /// Список получателей
    /// </summary>
    public ObservableCollection<string> Subscribers
    {
      get
      {
        return _subscribers;
      }
    }

    /// <summary>
    /// Список исключений
    /// </summary>
    public ObservableCollection<string> Exceptions
    {
      get
      {
        return _exceptions;
      }
    }

    #endregion

    #region OK / Cancel buttons Event Handlers

    /// <summary>
    /// Кнопка "ОК"
    /// </summary>
    private void okButton_Click(object sender, RoutedEventArgs e)
    {
      // Проверить правильность введения данных
      if (!Regex.IsMatch(SearchRuleGroupName, @"\S+"))
      {
        // Reached when the name is empty or only whitespace, because \S+ needs at least one
        // non-space character. The dialog stays open.
        MessageBox.Show(this, TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleGroupProperties.MessageGroupEmpty"), Title, MessageBoxButton.OK, MessageBoxImage.Warning);
        groupNameTextBox.Focus();
        return;
      }

      // The group is changed only after validation passes. Clear and AddRange keep the same list
      // instance.
      _searchRuleGroup.Name = SearchRuleGroupName;
      _searchRuleGroup.Description = SearchRuleGroupDescription;
      _searchRuleGroup.Subscribers.Clear();
      _searchRuleGroup.Subscribers.AddRange(_subscribers);

      // Raises change notifications, so views bound to the group redraw its name, description and
      // recipients.
      _searchRuleGroup.UpdateBinding();

      // Setting DialogResult closes the window, and ShowDialog returns true.
      DialogResult = true;
    }

    /// <summary>
    /// Кнопка "Отмена"
    /// </summary>
    private void cancelButton_Click(object sender, RoutedEventArgs e)
    {
      // ShowDialog returns false, and the group object has not been touched.
      DialogResult = false;
    }

    #endregion

    #region Event Handlers
    /// <summary>
    /// Добавление получателя
    /// </summary>
    private void addSubscriberButton_Click(object sender, RoutedEventArgs e)
    {
      EditEMailWindow eMailWindow = new EditEMailWindow { Owner = this, TitleImage = new BitmapImage(Images.Image32_Mail2Add) };
      if (eMailWindow.ShowDialog() == true)
      {
        string newItem = eMailWindow.EMail;
        // Duplicates are found by exact, case-sensitive comparison, so entries that differ only in
        // letter case are both accepted.
        if (Subscribers.Any(n => n == newItem))
        {
          MessageBox.Show(this, TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleGroupProperties.MessageAddSubscriberExists"), Title, MessageBoxButton.OK, MessageBoxImage.Warning);
          return;
        }
        Subscribers.Add(newItem);
      }
    }

    /// <summary>
    /// Изменение получателя
    /// </summary>
    private void editSubscriberButton_Click(object sender, RoutedEventArgs e)
    {
      // With several items selected, SelectedItem is the first of them, and only that one is
      // edited.
      if (subscribersList.SelectedItem == null)
        return;
      string selectedItem = subscribersList.SelectedItem as string;
      EditEMailWindow eMailWindow = new EditEMailWindow
                                                             {
                                                               Owner = this,
                                                               EMail = selectedItem,
                                                               TitleImage = new BitmapImage(Images.Image32_Mail2Modify)
                                                             };
      if (eMailWindow.ShowDialog() == true)
      {
        string newItem = eMailWindow.EMail;
        // This check must come before the duplicate test, otherwise an unchanged entry would match
        // itself and be reported as existing.
        if (newItem == selectedItem)
          return;
        if (Subscribers.Any(n => n == newItem))
        {
          MessageBox.Show(this, TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleGroupProperties.MessageSubscriberExists"), Title, MessageBoxButton.OK, MessageBoxImage.Warning);
          return;
        }
        // Replacing by index keeps the entry's position. Duplicates are rejected on add and edit,
        // so IndexOf finds the selected entry.
        int index = Subscribers.IndexOf(selectedItem);
        Subscribers[index] = newItem;
      }
    }

    /// <summary>
    /// Удаление получателей
    /// </summary>
    private void deleteSubscriberButton_Click(object sender, RoutedEventArgs e)
    {
      if (subscribersList.SelectedItem == null)
        return;
      MessageBoxResult result = MessageBox.Show(
                                           this, 
                                           TranslationManager.Instance.Translate("SecurityCenterServerAPI.SearchRuleGroupProperties.MessageDeleteSubscriber"),
                                           Owner.Title,
                                           MessageBoxButton.YesNo, 
                                           MessageBoxImage.Question);
      if (result == MessageBoxResult.No)
        return;

      // Selected items are copied to a list first, because each Remove changes SelectedItems while
      // it is being read.
      subscribersList.SelectedItems.Cast<string>().ToList().ForEach(n => Subscribers.Remove(n));
    }

    /// <summary>
    /// Изменение выбора в списке получателей
    /// </summary>
    private void subscribersList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
      // Both buttons are enabled whenever at least one recipient is selected.
      editSubscriberButton.IsEnabled = deleteSubscriberButton.IsEnabled = subscribersList.SelectedItems.Count == 0 ? false : true;
    }

    /// <summary>
    /// Двойной щелчок мышью на элементе списка получателей
    /// </summary>
    private void subscribersList_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      // Null sender and arguments are acceptable because the handler reads neither. With no
      // selection it returns at once.
      editSubscriberButton_Click(null, null);
    }
    #endregion

    /// <summary>
    /// The window position is saved on every close, whether by OK or by Cancel.
    /// </summary>
    private void SearchRuleGroupPropertiesWnd_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Сохранить положение окна
      if (SecurityCenterServerAPICommon.Settings != null)
        SecurityCenterServerAPICommon.Settings.SaveWindowState(this);
    }
  }
}
