/*
 * Keeps a ListView's selection and the IsChecked flags of its AppTransDetailViewModel items in
 * step, once the IsSelectAll attached property is set to true on that ListView. Setting it wires
 * four handlers: check box clicks inside the list, key down and key up for Ctrl+A, and
 * SelectionChanged. A check box whose name contains "all" checks and selects every item, and any
 * other check box rebuilds the selection from each item's IsChecked. Selection changes are written
 * back into IsChecked, and Ctrl+A goes through the same select-all routine as the "all" box.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using AppTransUI.ViewModel;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
namespace AppTransUI.AttachBehavior.ListItem
{
    public class ListSelectedBehavior
    {
        #region 附加属性设定是否选中所有列表中的文件
        /// <summary>
        /// The metadata names PropertyChanged as the change callback and gives no default, so the
        /// value starts as false and handlers are attached only once true is set.
        /// </summary>
        public static readonly DependencyProperty IsSelectAllProperty =DependencyProperty.RegisterAttached("IsSelectAll", typeof(bool), typeof(ListSelectedBehavior), new FrameworkPropertyMetadata(PropertyChanged));

        /// <summary>
        /// This field is shared by all ListViews. Any key pressed with Ctrl held sets it; a key
        /// pressed without Ctrl, or handling Ctrl+A, clears it.
        /// </summary>
        static string keyDownCtrlA = "";

        /// <summary>
        /// Nothing is removed when the value turns false, and each change to true on a ListView
        /// adds another set of handlers.
        /// </summary>
        private static void PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue && d is System.Windows.Controls.ListView)
            {
               System.Windows.Controls.ListView listView = (System.Windows.Controls.ListView)d;
                if (listView != null)
                {
                    //使用事件容器添加RoutedEvent的Handler
                    listView.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler(OnListCheckBoxClick));
                    //添加键盘事件
                    listView.AddHandler(Keyboard.KeyDownEvent, new KeyEventHandler(HandleKeyDownEvent));
                    //添加键盘释放事件
                    listView.AddHandler(Keyboard.KeyUpEvent, new KeyEventHandler(HandleKeyUpEvent));
                    // Selections made by mouse or keyboard reach the view models through this
                    // handler, which also runs for every Add or Remove the other handlers make.
                    listView.SelectionChanged += new SelectionChangedEventHandler(listView_SelectionChanged);
                }
            }
        }

        /// <summary>
        /// 鼠标左击扫描列表项事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnListCheckBoxClick(object sender, RoutedEventArgs e)
        {
            // ButtonBase.ClickEvent bubbles up from any button inside the list; only check boxes
            // are acted on, and the event is never marked handled.
            if (e.OriginalSource is System.Windows.Controls.CheckBox)
            {
                CheckBox currentCheckBox = e.OriginalSource as CheckBox;
                ListView listView = sender as ListView;
                //如果选择的是All，则对list列表中的所有文件进行检查，是否选中，在设置ListView Select
                if (currentCheckBox.Name.ToLower().Contains("all"))
                {
                    // Only an ObservableCollection of AppTransDetailViewModel is accepted as the
                    // source; with any other source the "all" box changes nothing.
                    if ((listView.ItemsSource as ObservableCollection<AppTransDetailViewModel>) != null)
                    {
                        // Click is raised after the box has toggled, so IsChecked already holds
                        // the new state; the cast assumes it is not null.
                        bool isCheck = (bool)currentCheckBox.IsChecked;
                        AllSelectListItem(listView, isCheck);
                    }
                }
                else
                {
                    // For a row check box, the whole selection is rebuilt from every item's
                    // IsChecked rather than from the clicked row alone; each Add or Remove raises
                    // SelectionChanged, which writes the same value back to the item.
                    foreach (var item in listView.Items)
                    {
                        AppTransDetailViewModel dataitem = item as AppTransDetailViewModel;
                        if (dataitem.IsChecked)
                        {
                            listView.SelectedItems.Add(item);
                        }
                        else
                        {
                            listView.SelectedItems.Remove(item);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 设置所有列表项的选中状态，并设置listview中的列表项为选中
        /// </summary>
        /// <param name="listView">iosdevice list listview</param>
        /// <param name="ischeck">选择是否</param>
        private static void AllSelectListItem(ListView listView,bool ischeck)
        {
            // With ischeck false, every item is unchecked and deselected. An empty source, or one
            // that is not an ObservableCollection, changes nothing.
            ObservableCollection<AppTransDetailViewModel> LstData = (listView.ItemsSource as ObservableCollection<AppTransDetailViewModel>);
            if (LstData != null && LstData.Count > 0)
            {
                if (ischeck)
                {
                    // The flag is set before Add so it is true even for an item that is already
                    // selected, where Add raises no SelectionChanged.
                    foreach (AppTransDetailViewModel vmItem in LstData)
                    {
                        vmItem.IsChecked = true;
                        listView.SelectedItems.Add(vmItem);
                    }
                }
                else
                {
                    foreach (AppTransDetailViewModel vmItem in LstData)
                    {
                        vmItem.IsChecked = false;
                        listView.SelectedItems.Remove(vmItem);
                    }
                }
            }
        }
        /// <summary>
        /// 后台监控listview 中的列表点击的列表状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void listView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Items entering the selection become checked and items leaving it become unchecked;
            // both lists are cast to AppTransDetailViewModel, so the list is expected to hold only
            // that type.
            if (e.AddedItems != null)
            {
                foreach (AppTransDetailViewModel i in e.AddedItems)
                {
                    i.IsChecked = true;
                }
            }
            if (e.RemovedItems != null)
            {
                foreach (AppTransDetailViewModel i in e.RemovedItems)
                {
                    i.IsChecked = false;
                }
            }
        }
        /// <summary>
        /// 按下Ctrl键事件，判断是否为Ctrl+A
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void HandleKeyDownEvent(object sender, KeyEventArgs e)
        {
            // Modifiers are read on every key down. For example, Ctrl down sets "ctrl", A down
            // with Ctrl still held keeps "ctrl", and the release of A then selects all; A pressed
            // after Ctrl is released resets the flag to "".
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                keyDownCtrlA = "ctrl";
            }
            else
            {
                keyDownCtrlA = "";
            }
        }

       /// <summary>
       /// 按下组合键，满足全部selectAllitem 事件
       /// </summary>
       /// <param name="sender"></param>
       /// <param name="e"></param>
        private static void HandleKeyUpEvent(object sender, KeyEventArgs e)
        {
            // Only the release of A is tested, not whether Ctrl is still down: Ctrl down, A down,
            // Ctrl up, A up still selects all, because a key up never changes the flag.
            if (keyDownCtrlA == "ctrl" && e.Key == Key.A)
            {
                ListView listView = sender as ListView;
                AllSelectListItem(listView, true);
                // Clearing the flag means another release of A does nothing until a key is pressed
                // again with Ctrl held.
                keyDownCtrlA = "";
            }
        }

        /// <summary>
        /// These are the standard accessors that XAML uses to set IsSelectAll on an element, but
        /// only a ListView gets handlers.
        /// </summary>
        public static void SetIsSelectAll(UIElement element, bool value)
        {
            element.SetValue(IsSelectAllProperty, value);
        }

        public static bool GetIsSelectAll(UIElement element)
        {
           return (bool)element.GetValue(IsSelectAllProperty);
        }

        #endregion
        
    }
}
