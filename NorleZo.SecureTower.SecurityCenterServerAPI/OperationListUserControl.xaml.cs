/*
 * A WPF control that shows the server's search rule groups and rules as a tree and lets the user
 * add, edit and delete them through property dialogs and server calls. A 500 ms dispatcher timer
 * polls three revision counters. A structure or content change refetches the root group and merges
 * it, by ID, into the model and tree items already on screen. A structure or alerts change
 * restarts a background thread that reads alert statistics for each rule in a flat rule list. The
 * model, the flat list and the revisions are shared under _searchRulesLocker. A server
 * SystemException goes to SetDisconnectState, which clears the static connection so the timer and
 * the handlers that check it do nothing until a new connection is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using NorleZo.SecureTower.CommonInformation;
using NorleZo.SecureTower.MultiLanguage;
using NorleZo.SecureTower.UsersAuthServerAPI;
using NorleZo.SecureTower.UIComponents;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{

	/// <summary>
	/// Interaction logic for OperationListUserControl.xaml
	/// </summary>
	public partial class OperationListUserControl : UserControl, INotifyPropertyChanged
	{
		#region Variables -------------------------------------------------------
		/// <summary>
		/// Static, so every instance of this control shares one connection, and a disconnect raised
		/// by one instance clears it for all of them.
		/// </summary>
		private static ISecurityCenterServerAPI _securityCenterServerAPI;

		/// <summary>
		/// Holds only SearchRule objects, never groups. FillSearchRulesTreeListViewItems and
		/// AddSearchRule add to it, RemoveFromLinearSearchRulesList trims it, and UpdateStatFn
		/// walks a copy of it.
		/// </summary>
		private readonly List<SearchRule> _linearSearchRulesList = new List<SearchRule>();
		// The visual representation of search rules groups and rules can contain infinite level,
		// when they looks flatten

		private ObservableCollection<SearchRuleBase> _searchRules;
		/// <summary>
		/// Visual tree parallel to SearchRules. Each item's Tag is its model object, and index 0 is
		/// the item for the root group SearchRules[0].
		/// </summary>
		private ObservableCollection<SearchRuleTreeListViewItem> _searchRulesTreeListViewItems;

		/// <summary>
		/// Guards server calls, the model, the flat list and the revision fields. Monitor locks are
		/// reentrant, so UpdateStructure can take it again while _dispatcherTimer_Tick already
		/// holds it on the same UI thread.
		/// </summary>
		private object _searchRulesLocker = new object();
		/// <summary>
		/// Last server revisions this control has applied. They stay -1 until
		/// SetSecurityCenterServerAPI reads them. The local add and edit handlers increment them
		/// after their own server call, so a poll that returns the bumped value treats that change
		/// as already applied.
		/// </summary>
		private int _revisionStructure = -1;
		private int _revisionContent = -1;
		private int _revisionAlerts = -1;

		private bool _showHideButtonVisibility;
		private bool _showHideButtonChecked;
		private bool _showButtonSettings;

		/// <summary>
		/// Recomputed from the tree selection on every selection change and bound to the toolbar
		/// buttons.
		/// </summary>
		private bool _showAlertsButtonEnabled;
		private bool _addGroupButtonEnabled;
		private bool _addSearchRuleButtonEnabled;
		private bool _editButtonEnabled;
		private bool _deleteButtonEnabled;

		/// <summary>
		/// Created on Loaded and discarded on Unloaded; null means no polling is running.
		/// </summary>
		private DispatcherTimer _dispatcherTimer;
		/// <summary>
		/// At most one statistics pass runs at a time. StartUpdateAlerts replaces it, and
		/// UpdateStatFn sets it back to null when it ends.
		/// </summary>
		private Thread _threadUpdateStat;
		#endregion ----------------------------------------------------------------
		public OperationListUserControl()
		{
			InitializeComponent();

			// Used as the owner of every dialog and message box opened here; SetDisconnectState
			// also reads its Title.
			Owner = Application.Current.MainWindow;
			// XAML bindings resolve against the properties of this control itself.
			DataContext = this;
		}
		#region Properties -----------------------------------------------------
		/// <summary>
		/// Writes the same static field as SetSecurityCenterServerAPI but loads nothing and reads
		/// no revisions.
		/// </summary>
		public static ISecurityCenterServerAPI SecurityCenterServerAPI
		{
			get { return _securityCenterServerAPI; }
			set { _securityCenterServerAPI = value; }
		}

		/// <summary>
		/// Like the other flag properties below, PropertyChanged is raised only when the value
		/// actually changes, so reassigning the same value on each selection does not refresh
		/// bindings.
		/// </summary>
		public bool ShowAlertsButtonEnabled
		{
			get { return _showAlertsButtonEnabled; }
			set
			{
				if (_showAlertsButtonEnabled != value)
				{
					_showAlertsButtonEnabled = value;
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("ShowAlertsButtonEnabled"));
					}
				}
			}
		}

		public bool AddGroupButtonEnabled
		{
			get { return _addGroupButtonEnabled; }
			set
			{
				if (_addGroupButtonEnabled != value)
				{
					_addGroupButtonEnabled = value;
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("AddGroupButtonEnabled"));
					}
				}
			}
		}

		public bool AddSearchRuleButtonEnabled
		{
			get { return _addSearchRuleButtonEnabled; }
			set
			{
				if (_addSearchRuleButtonEnabled != value)
				{
					_addSearchRuleButtonEnabled = value;
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("AddSearchRuleButtonEnabled"));
					}
				}
			}
		}

		public bool EditButtonEnabled
		{
			get { return _editButtonEnabled; }
			set
			{
				if (_editButtonEnabled != value)
				{
					_editButtonEnabled = value;
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("EditButtonEnabled"));
					}
				}
			}
		}

		public bool DeleteButtonEnabled
		{
			get { return _deleteButtonEnabled; }
			set
			{
				if (_deleteButtonEnabled != value)
				{
					_deleteButtonEnabled = value;
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("DeleteButtonEnabled"));
					}
				}
			}
		}

		public Window Owner
		{
			get;
			set;
		}

		/// <summary>
		/// Unlike the flag properties, this raises PropertyChanged on every assignment, even when
		/// the same collection is set again.
		/// </summary>
		public ObservableCollection<SearchRuleBase> SearchRules
		{
			get { return _searchRules; }
			set
			{
				_searchRules = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("SearchRules"));
				}
			}
		}

		public ObservableCollection<SearchRuleTreeListViewItem> SearchRulesTreeListViewItems
		{
			get { return _searchRulesTreeListViewItems; }
			set
			{
				_searchRulesTreeListViewItems = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("SearchRulesTreeListViewItems"));
				}
			}
		}

		public bool ShowHideButtonVisibility
		{
			get { return _showHideButtonVisibility; }
			set
			{
				if (_showHideButtonVisibility != value)
				{
					_showHideButtonVisibility = value;
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("ShowHideButtonVisibility"));
					}
				}
			}
		}

		public bool ShowHideButtonChecked
		{
			get { return _showHideButtonChecked; }
			set
			{
				if (_showHideButtonChecked != value)
				{
					_showHideButtonChecked = value;
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("ShowHideButtonChecked"));
					}
				}
			}
		}

		/// <summary>
		/// The notification carries the property name, not the field name, because bindings match
		/// on the property.
		/// </summary>
		public bool ButtonSettingsVisibility
		{
			get { return _showButtonSettings; }
			set
			{
				if (_showButtonSettings != value)
				{
					_showButtonSettings = value;
					if (PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("ButtonSettingsVisibility"));
					}
				}
			}
		}
		#endregion ---------------------------------------------------------------

		public void FocusToTree()
		{
			treeView.Focus();
		}

		#region Private Section -------------------------------------------------

		// ****************************************************************************************
		// Routed Event handlers

		// ****************************************************************************************
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			// Guards against repeated Loaded events, for example when the control is re-added to
			// the visual tree, which would otherwise start a second timer.
			if (_dispatcherTimer == null)
			{
				_dispatcherTimer = new DispatcherTimer();
				_dispatcherTimer.Tick += _dispatcherTimer_Tick;
				_dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
				_dispatcherTimer.Start();
			}
		}

		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			if (_dispatcherTimer != null)
			{
				// Detaching the handler and dropping the timer lets the next Loaded event build a
				// fresh one.
				_dispatcherTimer.Stop();
				_dispatcherTimer.Tick -= _dispatcherTimer_Tick;
				_dispatcherTimer = null;
			}
		}

		// ****************************************************************************************
		public void SetSecurityCenterServerAPI(ISecurityCenterServerAPI securityCenterServerAPI)
		{
			// Stores the connection, builds the tree on the first call or merges it on later ones,
			// then records the current revisions so the next tick does not reload what was just
			// loaded.
			_securityCenterServerAPI = securityCenterServerAPI;

			UpdateStructure();
			// A failed load has already reported the disconnect and cleared the API.
			if (_securityCenterServerAPI == null)
			{
				return;
			}

			try
			{
				lock (_searchRulesLocker)
				{
					// Writes straight into the revision fields; a failure here disconnects but
					// keeps the tree that was just loaded.
					_securityCenterServerAPI.GetDataRevision(out _revisionStructure, out _revisionContent, out _revisionAlerts);
				}
			}
			catch (SystemException ex)
			{
				SetDisconnectState(ex);
			}
		}

		/// <summary>
		/// Refreshes bindings across the whole model; UpdateStatFn runs it on the UI thread after
		/// each statistics pass.
		/// </summary>
		private void UpdateAllBinding()
		{
			if ((SearchRules != null) && (SearchRules.Count != 0))
			{
				// Only the first root is walked; SearchRules holds a single root group built in
				// UpdateStructure.
				var rootSearchGroupRule = SearchRules[0] as SearchRuleGroup;
				if (rootSearchGroupRule != null)
				{
					UpdateAllBinding(rootSearchGroupRule);
				}
			}
		}

		/// <summary>
		/// Depth first: each subgroup is refreshed with all of its descendants before the subgroup
		/// itself, and the given group is refreshed last.
		/// </summary>
		private void UpdateAllBinding(SearchRuleGroup searchRuleGroup)
		{
			foreach (SearchRuleBase searchRuleBase in searchRuleGroup.Children)
			{
				var searchGroup = searchRuleBase as SearchRuleGroup;
				if (searchGroup != null)
				{
					UpdateAllBinding(searchGroup);
				}
				searchRuleBase.UpdateBinding();
			}
			searchRuleGroup.UpdateBinding();
		}

		/// <summary>
		/// Always fetches the full root group from the server. The first load builds new
		/// collections; later loads keep the existing objects and merge the new data into them.
		/// </summary>
		private void UpdateStructure()
		{
			if (_securityCenterServerAPI == null)
			{
				return;
			}

			lock (_searchRulesLocker)
			{
				SearchRuleGroup rootSearchRuleGroup;
				try
				{
					rootSearchRuleGroup = _securityCenterServerAPI.GetRootSearchRuleGroup();
				}
				catch (SystemException sex)
				{
					SetDisconnectState(sex);
					return;
				}

				// The first-load branch runs only when there is no model yet. After that, the
				// objects bound on screen stay in place and are updated by ID.
				if ((SearchRules == null) || (SearchRules.Count == 0))
				{
					SearchRules = new ObservableCollection<SearchRuleBase>()
					{
						rootSearchRuleGroup
					};

					var item = new SearchRuleTreeListViewItem(rootSearchRuleGroup);
					// Cleared before refilling so that a rebuild does not add every rule to the
					// flat list a second time.
					_linearSearchRulesList.Clear();
					FillSearchRulesTreeListViewItems(item, rootSearchRuleGroup.Children);
					// Runs after the fill, so the statistics thread's copy of the flat list
					// already holds every rule.
					StartUpdateAlerts();
					SearchRulesTreeListViewItems = new ObservableCollection<SearchRuleTreeListViewItem> { item };
				}
				else
				{
					// Relies on SearchRules and SearchRulesTreeListViewItems both being set
					// together by the first-load branch above.
					var rootSearchRuleTreeListViewItem = SearchRulesTreeListViewItems[0];

					UpdateRulesTreeListViewItems((SearchRuleGroup)SearchRules[0], rootSearchRuleGroup, rootSearchRuleTreeListViewItem);

					UpdateAllBinding();
				}
			}
		}

		/// <summary>
		/// Merges one level of the tree by child ID and recurses into groups that exist on both
		/// sides. Example: old children [1,2,3] and new children [2,3,4] delete 1, add 4, update 2
		/// and 3, and recurse into 2 or 3 if they are groups.
		/// </summary>
		private void UpdateRulesTreeListViewItems(SearchRuleGroup oldSearchRuleGroup, SearchRuleGroup newSearchRuleGroup,
			SearchRuleTreeListViewItem searchRuleTreeListViewItem)
		{
			// IDs are compared only among siblings. Except and Intersect are set operations, so
			// duplicate IDs within one group collapse to a single entry.
			List<int> oldSearchRulesIDs = oldSearchRuleGroup.Children.Select(n => n.ID).ToList();
			List<int> newSearchRulesIDs = newSearchRuleGroup.Children.Select(n => n.ID).ToList();

			List<int> deletedSearchRulesIDs = oldSearchRulesIDs.Except(newSearchRulesIDs).ToList();
			List<int> addedSearchRulesIDs = newSearchRulesIDs.Except(oldSearchRulesIDs).ToList();
			List<int> intersectSearchRulesIDs = oldSearchRulesIDs.Intersect(newSearchRulesIDs).ToList();

			// Удаляем элементы
			foreach (int delID in deletedSearchRulesIDs)
			{
				// Removed from the model before the tree; the model object is still passed below
				// to clear its rules from the flat list.
				SearchRuleBase delSearchRuleBase = oldSearchRuleGroup.Children.First(n => n.ID == delID);
				oldSearchRuleGroup.Children.Remove(delSearchRuleBase);

				try
				{
					// First throws InvalidOperationException when no item with this ID is under
					// this tree item, and the catch below absorbs that case.
					var searchRuleTreeListViewItemToDel = searchRuleTreeListViewItem.Items.Cast<SearchRuleTreeListViewItem>().First(n => ((SearchRuleBase)n.Tag).ID == delID);
					searchRuleTreeListViewItem.Items.Remove(searchRuleTreeListViewItemToDel);
				}
				catch (InvalidOperationException)
				{
					// Если есть несколько графических представлений для одного дерева, то ботальная ставь, 
					// что второй раз не получится удалить. Поэтому в catch ничего не пишем.
				}

				// Rules removed from the tree, and the rules of a removed group, also leave the flat
				// list so the stats thread stops querying them.
				RemoveFromLinearSearchRulesList(delSearchRuleBase);
			}

			// Добавляем новые
			foreach (int addID in addedSearchRulesIDs)
			{
				SearchRuleBase addSearchRuleBase = newSearchRuleGroup.Children.First(n => n.ID == addID);
				// New children are appended to the end of the old group and of the tree item, not
				// placed at their position in the server list, and without the groups-first order
				// of the initial fill.
				oldSearchRuleGroup.Children.Add(addSearchRuleBase);

				var addSearchRuleTreeListViewItem = new SearchRuleTreeListViewItem(addSearchRuleBase);
				searchRuleTreeListViewItem.Items.Add(addSearchRuleTreeListViewItem);

				if (addSearchRuleBase is SearchRule)
				{
					// A new rule joins the flat list so the next statistics pass queries it.
					_linearSearchRulesList.Add((SearchRule)addSearchRuleBase);
				}
				else if ((((SearchRuleGroup)addSearchRuleBase).Children != null) && (((SearchRuleGroup)addSearchRuleBase).Children.Count != 0))
				{
					// A group that arrives with rules or subgroups brings them into the tree and the
					// flat list.
					FillSearchRulesTreeListViewItems(addSearchRuleTreeListViewItem, ((SearchRuleGroup)addSearchRuleBase).Children);
				}
			}

			// Останавшиеся обновляем
			foreach (int intersectID in intersectSearchRulesIDs)
			{
				// The old object stays bound on screen and is given the server's version through
				// UpdateItem.
				SearchRuleBase oldSearchRuleBase = oldSearchRuleGroup.Children.First(n => n.ID == intersectID);
				SearchRuleBase newSearchRuleBase = newSearchRuleGroup.Children.First(n => n.ID == intersectID);

				oldSearchRuleBase.UpdateItem(newSearchRuleBase);

				if (oldSearchRuleBase is SearchRuleGroup)
				{
					// A surviving group must have a tree item under this parent, because First
					// throws if none matches.
					SearchRuleTreeListViewItem foundSearchRuleTreeListViewItem =
						searchRuleTreeListViewItem.Items.Cast<SearchRuleTreeListViewItem>()
							.First(n => ((SearchRuleBase)n.Tag).ID == oldSearchRuleBase.ID);

					UpdateRulesTreeListViewItems((SearchRuleGroup)oldSearchRuleBase, (SearchRuleGroup)newSearchRuleBase, foundSearchRuleTreeListViewItem);
				}
			}

			// Refreshed once per level after all deletions, additions and updates.
			searchRuleTreeListViewItem.Items.Refresh();
		}

		/// <summary>
		/// Takes a removed rule, or every rule under a removed group, out of the flat list. Groups
		/// are never in it, and their IDs are not compared with the rules' IDs.
		/// </summary>
		private void RemoveFromLinearSearchRulesList(SearchRuleBase searchRuleBase)
		{
			var searchRuleGroup = searchRuleBase as SearchRuleGroup;
			if (searchRuleGroup == null)
			{
				// RemoveAll drops every entry with this ID, including duplicates.
				_linearSearchRulesList.RemoveAll(n => n.ID == searchRuleBase.ID);
				return;
			}

			if (searchRuleGroup.Children != null)
			{
				foreach (SearchRuleBase child in searchRuleGroup.Children)
				{
					// Nested groups are walked to any depth; the group objects themselves are
					// never in the list.
					RemoveFromLinearSearchRulesList(child);
				}
			}
		}

		/// <summary>
		/// Рекурсивно формируем из модели элементы визуального представления
		/// </summary>
		/// <param name="item">Визуальный элемент, к которму добавлять остальные элементы</param>
		/// <param name="searchRules">Список элементов модели</param>
		private void FillSearchRulesTreeListViewItems(SearchRuleTreeListViewItem item, IEnumerable<SearchRuleBase> searchRules)
		{
			// Для фильтра
			var originalSearchRulesList = searchRules.ToList();

			// Сначала отображаем группы, потом правила, а в них группы
			List<SearchRuleBase> searchRuleGroups = originalSearchRulesList.Where(n => n is SearchRuleGroup).ToList();
			// Example: children [ruleA, group1, ruleB] produce items group1, ruleA, ruleB, with
			// group1's own children filled in before ruleA is added.
			foreach (SearchRuleGroup searchRuleGroup in searchRuleGroups)
			{
				var childItem = new SearchRuleTreeListViewItem(searchRuleGroup);
				item.Items.Add(childItem);

				// An empty or null Children leaves the group item without children, and no
				// recursion happens.
				if ((searchRuleGroup.Children != null) && (searchRuleGroup.Children.Count != 0))
				{
					FillSearchRulesTreeListViewItems(childItem, searchRuleGroup.Children);
				}
			}

			List<SearchRuleBase> searchRulesList = originalSearchRulesList.Where(n => n is SearchRule).ToList();
			foreach (SearchRule searchRule in searchRulesList)
			{
				// Every rule reached at any depth enters the flat list; this is the only place
				// besides the incremental adds where rules join it.
				_linearSearchRulesList.Add(searchRule);

				var childItem = new SearchRuleTreeListViewItem(searchRule);
				item.Items.Add(childItem);
			}
			item.Items.Refresh();
		}

		#endregion Private Section ----------------------------------------------

		#region ***** Button Action handlers **********************************************************************

		private void treeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			// Marks the event handled so it does not bubble further up the visual tree.
			e.Handled = true;

			var searchRuleTreeListViewItem = treeView.SelectedItem as SearchRuleTreeListViewItem;

			if (searchRuleTreeListViewItem == null)
			{
				return;
			}

			// Any item carrying a model object enables show, add, add rule and edit; an item with
			// no Tag disables them all.
			ShowAlertsButtonEnabled = searchRuleTreeListViewItem.Tag != null;
			AddGroupButtonEnabled = searchRuleTreeListViewItem.Tag != null;
			AddSearchRuleButtonEnabled = searchRuleTreeListViewItem.Tag != null;
			EditButtonEnabled = searchRuleTreeListViewItem.Tag != null;
			// Rules can always be deleted. A group can be deleted only when its item has a Parent;
			// an item with no Parent is treated as the root group, which cannot be deleted and
			// whose name is read-only when edited.
			DeleteButtonEnabled = (searchRuleTreeListViewItem.Tag is SearchRule)
				|| ((searchRuleTreeListViewItem.Tag is SearchRuleGroup) && (searchRuleTreeListViewItem.Parent != null));
		}

		private void treeView_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// The two checks are independent, and each goes through the same enabled flag as its
			// button.
			if ((e.Key == Key.Delete) && (DeleteButtonEnabled))
			{
				deleteButton_Click(this, null);
			}
			if ((e.Key == Key.Return) && (ShowAlertsButtonEnabled))
			{
				showAlertsButton_Click(null, null);
			}
		}

		private void showAlertsButton_Click(object sender, RoutedEventArgs e)
		{
			// Bold marks the item whose alerts are being shown, so every other item is reset to
			// normal weight first.
			var selectedItem = (treeView.SelectedItem as SearchRuleTreeListViewItem);
			if (selectedItem == null)
			{
				return;
			}

			// ReSharper disable once PossibleNullReferenceException
			foreach (object subItem in treeView.Items)
			{
				if (subItem is SearchRuleTreeListViewItem)
				{
					UnselectSearchRuleTreeListViewItem((SearchRuleTreeListViewItem) subItem);
				}
			}
			selectedItem.FontWeight = FontWeights.Bold;

			var searchRuleBase = selectedItem.Tag as SearchRuleBase;

			if ((searchRuleBase != null) && (ShowAlerts != null))
			{
				// Raised with the ID of either a group or a rule; listeners tell them apart
				// themselves.
				ShowAlerts(this, new ParamEventArgs<int>(searchRuleBase.ID));
			}
		}

		private void addGroupButton_Click(object sender, RoutedEventArgs e)
		{
			if (_securityCenterServerAPI == null)
			{
				return;
			}
			var selectedItem = (treeView.SelectedItem as SearchRuleTreeListViewItem);
			if (selectedItem == null)
			{
				return;
			}

			// When a rule is selected, the new group goes under the rule's parent group, and
			// selectedItem is moved to the parent item so the new tree item appears there.
			var currentSearchRuleGroup = selectedItem.Tag as SearchRuleGroup;
			if (currentSearchRuleGroup == null)
			{
				var parentSearchTreeViewItem = selectedItem.Parent as SearchRuleTreeListViewItem;
				if (parentSearchTreeViewItem != null)
				{
					currentSearchRuleGroup = (parentSearchTreeViewItem.Tag as SearchRuleGroup);
					selectedItem = parentSearchTreeViewItem;
				}
			}

			if (currentSearchRuleGroup != null)
			{
				var searchRuleGroup = new SearchRuleGroup
					{
						Name = TranslationManager.Instance.Translate("SecurityCenterServerAPI.OperationList.MessageDefaultNewGroupName")
					};

				var wind = new SearchRuleGroupPropertiesWindow(searchRuleGroup, false)
					{
						Owner = Owner
					};

				// The server is called only after the dialog is confirmed. The values sent are
				// read back from the same object that was given to the dialog.
				if (wind.ShowDialog() == true)
				{
					// Добавляем на сервере и получаем ID
					lock (_searchRulesLocker)
					{
						try
						{
							searchRuleGroup.ID = _securityCenterServerAPI.AddSearchGroup(currentSearchRuleGroup.ID, searchRuleGroup.Name, searchRuleGroup.Description, searchRuleGroup.Subscribers);
							searchRuleGroup.AlertsCount = 0;
							// Bumped for this control's own change; see _revisionStructure.
							_revisionStructure++;
						}
						catch (SystemException ex)
						{
							SetDisconnectState(ex);
							return;
						}

						// The local model and tree change only after the server call succeeds; a
						// failure returns early and leaves both as they were.
						currentSearchRuleGroup.Children.Add(searchRuleGroup);

						currentSearchRuleGroup.UpdateBinding();

						var addItem = new SearchRuleTreeListViewItem(searchRuleGroup);
						selectedItem.Items.Add(addItem);

						// Refreshes the default view over the parent's items so the new child is
						// shown.
						var cv = (ICollectionView) CollectionViewSource.GetDefaultView(selectedItem.Items);
						cv.Refresh();

						addItem.Focus();
					}
				}
			}
		}

		// ReSharper disable once InconsistentNaming
		private void addSearchRuleButton_Click(object sender, RoutedEventArgs e)
		{
			// Opens the button's context menu below it. Its two menu items choose a normal or
			// statistical rule through AddSearchRule.
			var addSearchRuleButtonSender = sender as Button;
			if (addSearchRuleButtonSender == null)
			{
				return;
			}

			// Открываем контектсное меню
			addSearchRuleButtonSender.ContextMenu.PlacementTarget = addSearchRuleButtonSender;
			addSearchRuleButtonSender.ContextMenu.Placement = PlacementMode.Bottom;
			ContextMenuService.SetPlacement(addSearchRuleButtonSender, PlacementMode.Bottom);
			addSearchRuleButtonSender.ContextMenu.IsOpen = true;
		}

		// ReSharper disable once InconsistentNaming
		private void addSearchRuleMenuItem_Click(object sender, RoutedEventArgs e)
		{
			AddSearchRule(false);
		}

		// ReSharper disable once InconsistentNaming
		private void addStatisticalSearchRuleMenuItem_Click(object sender, RoutedEventArgs e)
		{
			AddSearchRule(true);
		}

		/// <summary>
		/// Uses the same group resolution as addGroupButton_Click: a selected rule sends the new
		/// rule to its parent group.
		/// </summary>
		private void AddSearchRule(bool isStatisticalAlertMode)
		{
			if (_securityCenterServerAPI == null)
			{
				return;
			}
			var selectedItem = (treeView.SelectedItem as SearchRuleTreeListViewItem);
			if (selectedItem == null)
			{
				return;
			}

			var currentSearchRuleGroup = selectedItem.Tag as SearchRuleGroup;
			if (currentSearchRuleGroup == null)
			{
				var parentSearchTreeViewItem = selectedItem.Parent as SearchRuleTreeListViewItem;
				if (parentSearchTreeViewItem != null)
				{
					currentSearchRuleGroup = (parentSearchTreeViewItem.Tag as SearchRuleGroup);
					selectedItem = parentSearchTreeViewItem;
				}
			}

			if (currentSearchRuleGroup != null)
			{
				// Passing null as the operation opens the dialog for a new rule.
				var wind = new SearchRulePropertiesWindow(isStatisticalAlertMode, null)
					{
						Owner = Owner,
						SearchRuleName = TranslationManager.Instance.Translate("SecurityCenterServerAPI.OperationList.MessageDefaultNewRuleName")
					};

				if (wind.ShowDialog() == true)
				{
					// Добавляем на сервере и получаем ID
					lock (_searchRulesLocker)
					{
						var searchRuleBase = new SearchRule
							{
								Name = wind.SearchRuleName,
								Description = wind.SearchRuleDescription,
								IsEnabled = wind.IsEnabledCheckBox,
								IsStatisticalSearchRule = isStatisticalAlertMode
							};

						try
						{
							searchRuleBase.ID = _securityCenterServerAPI.AddSearchRule(currentSearchRuleGroup.ID, wind.ResultOperation, searchRuleBase.Name, searchRuleBase.Description, searchRuleBase.IsEnabled);

							// Sent as a separate server call only when the checkbox is set.
							if (wind.NeedSearchBeginIndexCheckBox)
							{
								// Нужен особый запрос для индексного поиска - без паузы
								_securityCenterServerAPI.SetSearchRuleNeedSearchBeginIndexState(searchRuleBase.ID, wind.NeedSearchBeginIndexCheckBox);
							}

							// Joined to the flat list only after the server returns the rule's ID,
							// which UpdateStatFn needs for its queries.
							_linearSearchRulesList.Add(searchRuleBase);
							searchRuleBase.UpdateBinding();
							_revisionStructure++;
						}
						catch (SystemException ex)
						{
							SetDisconnectState(ex);
							return;
						}

						// The model and tree are changed only after the server calls succeed.
						currentSearchRuleGroup.Children.Add(searchRuleBase);

						currentSearchRuleGroup.UpdateBinding();

						var searchTreeViewItem = new SearchRuleTreeListViewItem(searchRuleBase);
						selectedItem.Items.Add(searchTreeViewItem);
						selectedItem.Items.Refresh();
						searchTreeViewItem.Focus();
					}
				}
			}
		}

		private void editButton_Click(object sender, RoutedEventArgs e)
		{
			if (_securityCenterServerAPI == null)
			{
				return;
			}
			var selectedItem = (treeView.SelectedItem as SearchRuleTreeListViewItem);
			if (selectedItem == null)
			{
				return;
			}

			var searchRule = selectedItem.Tag as SearchRule;
			if (searchRule != null)
			{
				try
				{
					// The rule's operation is fetched fresh from the server to fill the dialog.
					// Its type decides statistical mode, and a null result opens no dialog.
					OperationBase operationBase = _securityCenterServerAPI.GetSearchRuleByID(searchRule.ID);
					if (operationBase != null)
					{
						var wind = new SearchRulePropertiesWindow(operationBase is StatisticalOperation, operationBase)
							{
								SearchRuleName = searchRule.Name,
								SearchRuleDescription = searchRule.Description,
								IsEnabledCheckBox = searchRule.IsEnabled,
								Owner = Owner
							};

						if (wind.ShowDialog() == true)
						{
							lock (_searchRulesLocker)
							{
								_securityCenterServerAPI.SetSearchRule(searchRule.ID, wind.ResultOperation, wind.SearchRuleName, wind.SearchRuleDescription, wind.IsEnabledCheckBox);
								// Edits bump the content revision rather than the structure
								// revision, matching what the timer compares.
								_revisionContent++;
							}
							// Local values are copied from the dialog only after the server call
							// returns without throwing.
							searchRule.Name = wind.SearchRuleName;
							searchRule.Description = wind.SearchRuleDescription;
							searchRule.IsEnabled = wind.IsEnabledCheckBox;

							searchRule.UpdateBinding();
						}
					}
				}
				catch (SystemException sex)
				{
					SetDisconnectState(sex);
				}
			}
			else
			{
				// ReSharper disable once UseNullPropagation
				var searchRuleGroup = selectedItem.Tag as SearchRuleGroup;
				if (searchRuleGroup != null)
				{
					var wind = new SearchRuleGroupPropertiesWindow(searchRuleGroup, true) { Owner = Owner };

					// An item with no Parent is the root group, so its name is locked in the
					// dialog.
					if (selectedItem.Parent == null)
					{
						wind.ReadonlySearchRuleGroupName = true;
					}

					if (wind.ShowDialog() == true)
					{
						try
						{
							lock (_searchRulesLocker)
							{
								// The values sent are read from the group object given to the
								// dialog.
								_securityCenterServerAPI.EditSearchGroup(searchRuleGroup.ID, searchRuleGroup.Name, searchRuleGroup.Description, searchRuleGroup.Subscribers);
								_revisionContent++;
							}
						}
						catch (SystemException sex)
						{
							SetDisconnectState(sex);
							return;
						}

						// The root item has no parent item, so after editing the root no refresh
						// happens here.
						var parentItem = selectedItem.Parent as SearchRuleTreeListViewItem;
						if (parentItem != null)
						{
							parentItem.Items.Refresh();
						}
					}
				}
			}
		} // void editButton_Click()

		private void deleteButton_Click(object sender, RoutedEventArgs e)
		{
			if (_securityCenterServerAPI == null)
			{
				return;
			}
			var selectedItem = (treeView.SelectedItem as SearchRuleTreeListViewItem);
			if (selectedItem == null)
			{
				return;
			}

			var searchRuleBase = selectedItem.Tag as SearchRuleBase;
			if (searchRuleBase == null)
			{
				return;
			}

			// The root item has no parent item, so nothing happens when the root is selected, even
			// when the Delete key is pressed.
			var parentItem = selectedItem.Parent as SearchRuleTreeListViewItem;
			if (parentItem != null)
			{

				// Сообщение о том, что в группе есть правила
				if (selectedItem.Items.Count != 0)
				{
					var result = MessageBox.Show(Owner, TranslationManager.Instance.Translate("SecurityCenterServerAPI.OperationList.MessageDeleteGroupIsNotEmpty"), Owner.Title,
						MessageBoxButton.YesNo, MessageBoxImage.Question);

					if (result == MessageBoxResult.No)
					{
						return;
					}
				}
				// То же самое, но сработавшие правила
				else if (searchRuleBase.AlertsCount != 0)
				{
					var result = MessageBox.Show(Owner, TranslationManager.Instance.Translate("SecurityCenterServerAPI.OperationList.MessageDeleteSecurityRule"), Owner.Title,
						MessageBoxButton.YesNo, MessageBoxImage.Question);

					if (result == MessageBoxResult.No)
					{
						return;
					}
				}
				else
				{
					var result = MessageBox.Show(Owner, TranslationManager.Instance.Translate("SecurityCenterServerAPI.OperationList.MessageDeleteItem"), Owner.Title,
						MessageBoxButton.YesNo, MessageBoxImage.Question);

					if (result == MessageBoxResult.No)
					{
						return;
					}
				}

				lock (_searchRulesLocker)
				{
					try
					{
						// The server call is chosen by the model's type, rule or group.
						if (searchRuleBase is SearchRule)
						{
							_securityCenterServerAPI.RemoveSearchRule(searchRuleBase.ID);
						}
						else
						{
							_securityCenterServerAPI.RemoveSearchGroup(searchRuleBase.ID);
						}

					}
					catch (SystemException sex)
					{
						SetDisconnectState(sex);
						return;
					}

					// After the server call succeeds, the item is removed from the tree, then the
					// model, then the flat list, and bindings are refreshed from the root.
					parentItem.Items.Remove(selectedItem);
					((SearchRuleGroup)parentItem.Tag).Children.Remove(searchRuleBase);
					RemoveFromLinearSearchRulesList(searchRuleBase);

					UpdateAllBinding((SearchRuleGroup)SearchRules[0]);
				}
			}
		} // void deleteButton_Click()

		private void loggerWindowButton_Checked(object sender, RoutedEventArgs e)
		{
			if (ClickLogger != null)
			{
				// An indeterminate IsChecked is reported as false.
				ClickLogger(this, new ParamEventArgs<bool>(loggerWindowButton.IsChecked ?? false));
			}
		}

		private void settingsButton_Click(object sender, RoutedEventArgs e)
		{
			if (_securityCenterServerAPI == null)
			{
				return;
			}

			// Settings are read before the dialog opens; if the read fails, the dialog is never
			// shown.
			var wnd = new EMailSettingsWindow
				{
					Owner = Owner,
					SecurityCenterServerAPI = _securityCenterServerAPI
				};

			try
			{
				wnd.EMailNotifierSettings = _securityCenterServerAPI.EMailNotifierSettings;
			}
			catch (SystemException ex)
			{
				SetDisconnectState(ex);
				return;
			}

			if (wnd.ShowDialog() == true)
			{
				try
				{
					// Written back only when != reports a difference; this reads the server
					// property a second time.
					if (wnd.EMailNotifierSettings != _securityCenterServerAPI.EMailNotifierSettings)
					{
						_securityCenterServerAPI.EMailNotifierSettings = wnd.EMailNotifierSettings;
					}
				}
				catch (SystemException ex)
				{
					SetDisconnectState(ex);
				}
			}
		}

		private void checkIndexesButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				_securityCenterServerAPI.StartCheckIndexes();
			}
			catch (SystemException ex)
			{
				SetDisconnectState(ex);
			}
		}

		#endregion ***** Button Action handlers *****************************************************************

		private void TreeViewItem_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			// In WPF, focusing a TreeViewItem selects it, so a right click moves the selection and
			// the button state to the clicked item.
			var item = sender as TreeViewItem;
			if (item == null)
			{
				return;
			}

			item.Focus();
			// Without this the event would bubble to the ancestor items, and the outermost one
			// would take focus last.
			e.Handled = true;
		}

		private void TreeViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			var item = sender as SearchRuleTreeListViewItem;
			if (item == null)
			{
				return;
			}

			// MouseDoubleClick is raised on every ancestor TreeViewItem as well; only the selected
			// item acts, so the double click opens one item's alerts.
			if (treeView.SelectedItem != item)
			{
				return;
			}

			showAlertsButton_Click(null, null);

			e.Handled = true;
		}

		#region Timing and UpdateState ------------------------------------------

		/// <summary>
		/// Compares the server revisions with the stored ones every 500 ms. Example: stored (5,2,7)
		/// and server (5,3,7) reloads the structure only; server (6,3,8) takes the structure
		/// branch, which stores all three values and restarts statistics.
		/// </summary>
		private void _dispatcherTimer_Tick(object sender, EventArgs e)
		{
			if (_securityCenterServerAPI != null)
			{
				int revisionStructure;
				int revisionContent;
				int revisionAlerts;

				lock (_searchRulesLocker)
				{
					try
					{
						_securityCenterServerAPI.GetDataRevision(out revisionStructure, out revisionContent, out revisionAlerts);
					}
					catch (SystemException ex)
					{
						SetDisconnectState(ex);
						return;
					}

					// A structure change already refetches the content and restarts statistics, so
					// the other two checks are skipped in that case.
					if (revisionStructure != _revisionStructure)
					{
						UpdateStructure();
						// Stored after UpdateStructure, so if the reload failed and disconnected,
						// the next successful connection still sees a changed revision.
						_revisionStructure = revisionStructure;
						_revisionContent = revisionContent;
						_revisionAlerts = revisionAlerts;
						StartUpdateAlerts();
					}
					else
					{
						if (revisionContent != _revisionContent)
						{
							UpdateStructure();
							// Content changes refetch the tree, but statistics are not restarted.
							_revisionContent = revisionContent;
						}

						if (revisionAlerts != _revisionAlerts)
						{
							StartUpdateAlerts();
							_revisionAlerts = revisionAlerts;
						}
					}
				}
			}
		}

		private void StartUpdateAlerts()
		{
			// Uses the control itself as the lock, separate from _searchRulesLocker. The previous
			// pass is aborted and joined before a new background thread starts, so at most one
			// pass runs.
			lock (this)
			{
				if (_threadUpdateStat != null)
				{
					try
					{
						// Any exception from Abort or Join is ignored, and a new thread is started
						// either way.
						_threadUpdateStat.Abort();
						_threadUpdateStat.Join();
					}
					catch (Exception)
					{
						// Do nothing
					}
				}

				_threadUpdateStat = new Thread(UpdateStatFn) { IsBackground = true, Name = "UpdateStat" };
				_threadUpdateStat.Start();
			}
		}

		/// <summary>
		/// Resets the font weight of the given item and all of its descendants.
		/// </summary>
		private void UnselectSearchRuleTreeListViewItem(SearchRuleTreeListViewItem item)
		{
			item.FontWeight = FontWeights.Normal;

			foreach (object subItem in item.Items)
			{
				if (subItem is SearchRuleTreeListViewItem)
				{
					UnselectSearchRuleTreeListViewItem((SearchRuleTreeListViewItem) subItem);
				}
			}
		}

		private void UpdateStatFn()
		{
			try
			{
				// Walks a copy of the list, so rules the UI thread adds or removes during the pass
				// do not disturb the enumeration.
				foreach (SearchRule searchRule in _linearSearchRulesList.ToList())
				{
					// Checked before each rule, so a disconnect ends the pass at the next rule.
					if (_securityCenterServerAPI == null)
					{
						return;
					}

					try
					{
						int alertsCount;
						DateTime lastSearch;

						_securityCenterServerAPI.GetSearchRuleStatByID(searchRule.ID, out alertsCount, out lastSearch);
						searchRule.AlertsCount = alertsCount;
						searchRule.LastSearch = lastSearch;
					}
					catch (Exception)
					{
						// Any failure on one rule ends the whole pass silently, without the
						// disconnect dialog.
						return;
					}

					// Bindings are refreshed on the UI thread. Invoke waits at SystemIdle
					// priority, so this thread pauses for each rule until the dispatcher is idle.
					Action action = () =>
					{
						// Обновление биндингов для одного элемента
						searchRule.UpdateBinding();
					};
					// ReSharper disable once PossibleNullReferenceException
					Dispatcher.Invoke(action, DispatcherPriority.SystemIdle, null);
				}

				// After every rule has been updated, the whole tree is rebound once, so groups
				// reflect the new rule values.
				Action actionAll = UpdateAllBinding;
				// ReSharper disable once PossibleNullReferenceException
				Dispatcher.Invoke(actionAll, DispatcherPriority.SystemIdle, null);
			}
			catch (ThreadAbortException)
			{
			}
			finally
			{
				// Runs on every exit path, so StartUpdateAlerts sees no running pass.
				_threadUpdateStat = null;
			}
		}
		#endregion

		private void SetDisconnectState(Exception ex)
		{
			// Clearing the static connection stops the timer's polling and the handlers that check
			// for null. Only SetSecurityCenterServerAPI or the static setter restores it.
			_securityCenterServerAPI = null;

			Log.MainLog.Error("Connection to Security Center Server has been lost: ", ex);

			// Shown on the calling thread with Owner as parent; all callers here run on the UI
			// thread.
			MessageBox.Show(Owner, TranslationManager.Instance.Translate("SecurityCenterServerAPI.OperationList.MessageDisconnectFromSecurityCenterServer") + Environment.NewLine + ex.Message,
				Owner.Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
		}

		#region events ----------------------------------------------------------
		/// <summary>
		/// Carries the logger toggle state; raised from loggerWindowButton_Checked.
		/// </summary>
		public event EventHandler<ParamEventArgs<bool>> ClickLogger;
		/// <summary>
		/// Carries the ID of the group or rule whose alerts should be shown.
		/// </summary>
		public event EventHandler<ParamEventArgs<int>> ShowAlerts;
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion
	}
}
