/*
 * A WPF control for choosing a condition operation and one of its condition types, which then
 * shows the editor control that the operation supplies for that type. Choosing an operation sets
 * the DataContext to that item's Tag, refills the type list from the operation, and refreshes the
 * content area. Choosing a type stores it on the operation and swaps in op.GetControl(type). The
 * _isInitialization flag is set only during Loaded, so that restoring the bound state neither
 * replaces the DataContext nor forces the first type.
 */
using System.Windows.Controls;
using NorleZo.SecureTower.SecurityCenterServerAPI;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
    public partial class ConditionOperationUserControl : UserControl
    {
        /// <summary>
        /// True only while UserControl_Loaded restores the selections;
        /// conditionsList_SelectionChanged checks it before overwriting DataContext or resetting
        /// the type index.
        /// </summary>
        private bool _isInitialization = false;

        public ConditionOperationUserControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            _isInitialization = true;

            // Called with null arguments so the content area matches whatever is bound before any
            // selection is restored.
            conditionTypeList_SelectionChanged(null, null);

            // タグを参照してComboBoxの項目を選択、この処理はなくても問題ない処理だが
            // ItemsSourceが設定されている等でタグがちゃんと取れない場合のための安全策
            bool isConditionTypeSelected = false;
            var condition = DataContext as ConditionOperation;
            if (condition != null)
            {
                foreach (var i in conditionsList.Items)
                {
                    var item = i as ComboBoxItem;
                    if (item != null)
                    {
                        ConditionOperation op = item.Tag as ConditionOperation;
                        // Items are matched by runtime type, not by reference, so the bound
                        // instance keeps its settings while the list shows the matching entry.
                        if (op != null && op.GetType() == condition.GetType())
                        {
                            conditionsList.SelectedItem = i;
                            break;
                        }
                    }
                }

                foreach (var i in conditionTypeList.Items)
                {
                    if ((ConditionType)i == condition.SelectedConditionType)
                    {
                        conditionTypeList.SelectedItem = i;
                        isConditionTypeSelected = true;
                        break;
                    }
                }
            }

            // Falls back to the first type when nothing is bound or the saved type is not in the
            // list.
            if (!isConditionTypeSelected)
            {
                conditionTypeList.SelectedIndex = 0;
            }

            _isInitialization = false;
        }

        private void conditionsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem item = conditionsList.SelectedItem as ComboBoxItem;
            if (item != null)
            {
                if (!_isInitialization)
                {
                    this.DataContext = item.Tag;
                }

                // The kinds of condition that the chosen operation offers.
                var operation = this.DataContext as ConditionOperation;
                conditionTypeList.ItemsSource = operation != null ? operation.ConditionTypes : null;

                // Called directly so the content follows the new operation even if replacing
                // ItemsSource raises no selection event.
                conditionTypeList_SelectionChanged(null, null);

                // 操作変更後は最初の条件を必ず選択
                if (conditionTypeList != null && !_isInitialization)
                {
                    conditionTypeList.SelectedIndex = 0;
                }
            }
        }

        private void deleteImage_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The control removes itself only when its parent is a Panel; otherwise the click does
            // nothing.
            Panel panel = this.Parent as Panel;
            if (panel != null)
            {
                panel.Children.Remove(this);
            }
        }

        private void conditionTypeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (contentControl == null)
            {
                return;
            }

            ConditionOperation op = this.DataContext as ConditionOperation;
            if (op == null || conditionTypeList.SelectedItem == null)
            {
                contentControl.Content = null;
                return;
            }

            ConditionType type = (ConditionType)conditionTypeList.SelectedItem;
            var control = op.GetControl(type);
            // Storing the type on the operation lets a later Loaded restore this selection.
            op.SelectedConditionType = type;

            // 設定内容領域を更新
            contentControl.Content = control;
        }
    }
}
