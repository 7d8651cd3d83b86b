/*
 * Lets the user mark main-menu tree items as unused and stores the marked names in the form
 * config. On load, the main window's TreeView is cloned item by item into trvMenu, and every clone
 * is made visible so all menus can be seen. Marking an item sets its header Label's Tag to "D" and
 * paints it red. The hide and use buttons (F4, F5) apply this to the selection, its descendants
 * and, by different rules, its ancestors. Any mark made after loading sets trvMenu.Tag to "Y",
 * which IsChanged reads; SaveSettings collects the marked names, writes them and clears that flag.
 */
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.Modules;
using J3Main.UserControls;
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using System.IO;
using System.Windows.Markup;
using System.Linq;

namespace J3Main
{
    /// <summary>
    /// MainTreeViewOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainTreeViewOptionWindow : Window
    {
        OptionWindowHelper m_helper;
        IConfigManager m_cfgForm;

        /// <summary>
        /// Tree supplied by the caller; it is only read, and its items are cloned into trvMenu.
        /// </summary>
        System.Windows.Controls.TreeView m_mainTreeView = null;

        /// <summary>
        /// Set once InitControls has run, so marks made before then do not count as changes.
        /// </summary>
        bool m_isFinishedLoading = false;

        public MainTreeViewOptionWindow(IConfigManager _cfgForm, System.Windows.Controls.TreeView _trView)
        {
            this.InitializeComponent();
            this.m_helper = new OptionWindowHelper(_cfgForm);
            this.m_cfgForm = _cfgForm;
            this.m_mainTreeView = _trView;
        }

        #region Events
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes without building the tree.
            if (GMod.WindowLoadedCommon(this, this.m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            this.InitControls();

            this.m_isFinishedLoading = true;
        }

        void Window_Closing(object sender, CancelEventArgs e)
        {
            // Prompts only when the window was not closed by a successful save and a mark was
            // changed; No cancels the close.
            if (DialogResult != true && IsChanged() == true &&
                MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == System.Windows.MessageBoxResult.No)
            {
                e.Cancel = true;
                return;
            }

            GMod.WindowClosingCommon(this, this.m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F2, F4 and F5 with no modifier act as the save, hide and use buttons.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnSave);
                        e.Handled = true;
                    }
                    break;

                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnHideMenu);
                        e.Handled = true;
                    }
                    break;

                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnUseMenu);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (IsChanged() == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }

            if (SaveSettings() == false)
                return;

            // DialogResult true closes the window and makes Window_Closing skip the
            // unsaved-changes prompt.
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, showTime: 1000);
            DialogResult = true;
        }
        #endregion

        #region Control Methods
        /// <summary>
        /// 컨트롤 초기화
        /// </summary>
        bool InitControls()
        {
            LoadTreeView();

            LoadSettings();
            return true;
        }

        #region * Load TreeView
        private void LoadTreeView()
        {
            CopyTreeView(m_mainTreeView, this.trvMenu);
            ShowAllHiddenTreeViewItem(this.trvMenu.Items);
        }

        void CopyTreeView(System.Windows.Controls.TreeView _tv1, System.Windows.Controls.TreeView _tv2)
        {
            TreeViewItem tvItem;
            foreach (TreeViewItem item in _tv1.Items)
            {
                // Items tagged "mnuRemote" are left out of the copy.
                if (item.Tag.ToString() == "mnuRemote") continue;

                tvItem = CreateTreeViewItemWithChildren(item);
                // If a clone comes back null, a warning is shown and the remaining items are not
                // copied.
                if (tvItem == null)
                {
                    MsgBox.ShowExclamation(Properties.Resources.Str06660);
                    return;
                }
                _tv2.Items.Add(tvItem);
            }
        }

        System.Windows.Controls.TreeViewItem CreateTreeViewItemWithChildren(System.Windows.Controls.TreeViewItem _tvtem)
        {
            // Clones the item and its whole subtree by writing it to XAML text and reading it
            // back, so marks placed in trvMenu land on new objects, not on the main tree's items.
            return (TreeViewItem)XamlReader.Load(System.Xml.XmlReader.Create(new StringReader(System.Windows.Markup.XamlWriter.Save(_tvtem))));
        }

        void ShowAllHiddenTreeViewItem(ItemCollection _items)
        {
            foreach (TreeViewItem item in _items)
            {
                // Clones carry over the visibility they had in the main tree; showing them all
                // lets items hidden there still be seen and marked.
                if (item.Visibility != Visibility.Visible)
                    item.Visibility = System.Windows.Visibility.Visible;

                if (item.HasItems)
                    ShowAllHiddenTreeViewItem(item.Items);
            }
        }
        #endregion

        void SetTreeViewItemHidden(TreeViewItem _item, bool _isHidden)
        {
            // Items whose header is not a StackPanel holding a Label cannot be marked and are
            // skipped.
            Label lbl = GetLabelInTreeViewItem(_item);
            if (lbl == null) 
                return;

            bool isCurrentHidden = IsRemovedItem(lbl);
            // Nothing happens when the item is already in the requested state, so the change flag
            // is not set needlessly.
            if (_isHidden == isCurrentHidden) 
                return;

            if (_isHidden)
            {
                lbl.Foreground = System.Windows.Media.Brushes.Red;
                lbl.Tag = "D";
            }
            else
            {
                // ClearValue brings back the Label's default or styled foreground rather than
                // setting a new colour.
                lbl.ClearValue(Label.ForegroundProperty);//OffHidden
                lbl.Tag = null;
            }

            // Only marks made after loading set the change flag that IsChanged reads.
            if (m_isFinishedLoading == true)
                this.trvMenu.Tag = "Y";
        }

        System.Windows.Controls.Label GetLabelInTreeViewItem(TreeViewItem _item)
        {
            StackPanel sp = _item.Header as StackPanel;
            if (sp == null) return null;
            // The first Label in the header panel carries the mark.
            return sp.Children.OfType<Label>().FirstOrDefault();
        }

        private void btnHideMenu_Click(object sender, RoutedEventArgs e)
        {
            TreeViewItem tvItem = this.trvMenu.SelectedItem as TreeViewItem;
            if (tvItem == null)
            {
                MsgBox.ShowInformation(Properties.Resources.Str06656, Properties.Resources.Str06658);
                return;
            }

            this.SetTreeViewItemHidden(tvItem, true);

            // Hiding an item hides its whole subtree.
            if (tvItem.HasItems)
                this.SetAllTreeViewItemsHidden(tvItem.Items, _isHidden: true);

            // 선택 항목의 상위중 모두 사용안함이면, 상위도 모두 사용안함으로 설정
            TreeViewItem parentItem = tvItem;
            // Walks up the ancestors. isAllHidden becomes true as soon as a sibling of the current
            // item is still in use, and that ends the walk. If every sibling is marked, the parent
            // is marked too and the check repeats one level up. Example: parent P has children A
            // and B, with B already marked; hiding A marks P, then P's own siblings are checked.
            while (parentItem.Parent is TreeViewItem)
            {
                TreeViewItem parent = (TreeViewItem)(parentItem.Parent);

                // 현 Parent의 건너 뛰기(Skip) 가능 처리(Hidden인 경우)
                bool isAllHidden = false;
                foreach (object eTreeViewItem in parent.Items)
                {
                    TreeViewItem eItem = eTreeViewItem as TreeViewItem;
                    // Entries that are not TreeViewItem, and the item being climbed from, are not
                    // counted as siblings.
                    if (eItem == null || eItem == parentItem)
                        continue;

                    if (!IsRemovedItem(eItem))
                    {// 사용가능한 메뉴이면
                        isAllHidden = true;
                        break;
                    }
                }
                if (isAllHidden)
                {// 형제 메뉴중 사용가능 메뉴가 존재하면, 현 메뉴의 부모 메뉴는 건너 뛰기
                    break;
                }
                else
                {// 형제 메뉴가 모두 사용안함 메뉴이면
                    SetTreeViewItemHidden(parent, true);
                }

                parentItem = parent;
            }
        }

        private void btnUseMenu_Click(object sender, RoutedEventArgs e)
        {
            // Unmarks the selection and all its descendants.
            TreeViewItem tvItem = this.trvMenu.SelectedItem as TreeViewItem;
            if (tvItem == null)
            {
                MsgBox.ShowInformation(Properties.Resources.Str06659, Properties.Resources.Str06662);
                return;
            }

            SetTreeViewItemHidden(tvItem, false);

            if (tvItem.HasItems)
                SetAllTreeViewItemsHidden(tvItem.Items, _isHidden: false);

            TreeViewItem parentItem = tvItem;
            // Using an item unmarks every ancestor up to the top level, so no usable item stays
            // under a marked parent.
            while (parentItem.Parent is TreeViewItem)
            {
                TreeViewItem parent = (TreeViewItem)(parentItem.Parent);
                SetTreeViewItemHidden(parent, false);

                parentItem = parent;
            }
        }

        private void btnHideAllMenu_Click(object sender, RoutedEventArgs e)
        {
            // Asks for confirmation before marking every item in trvMenu.
            if (MsgBox.ShowYesNo(Properties.Resources.Str06661, Properties.Resources.Str00264) == System.Windows.MessageBoxResult.No)
                return;

            this.SetAllTreeViewItemsHidden(this.trvMenu.Items, _isHidden: true);
        }

        private void btnUseAllMenu_Click(object sender, RoutedEventArgs e)
        {
            // Asks for confirmation before unmarking every item in trvMenu.
            if (MsgBox.ShowYesNo(Properties.Resources.Str06657, Properties.Resources.Str00265) == System.Windows.MessageBoxResult.No)
                return;

            this.SetAllTreeViewItemsHidden(this.trvMenu.Items, _isHidden: false);
        }

        void SetAllTreeViewItemsHidden(ItemCollection _parentItems, bool _isHidden)
        {
            // Depth-first: each item is set before its children.
            foreach (TreeViewItem item in _parentItems)
            {
                SetTreeViewItemHidden(item, _isHidden);

                if (item.HasItems)
                    SetAllTreeViewItemsHidden(item.Items, _isHidden);
            }
        }

        /// <summary>
        /// Builds a comma-separated list of marked item Names in depth-first order and skips
        /// non-visible items together with their subtrees. For example, a marked mnuA with a marked
        /// child mnuA1 gives "mnuA,mnuA1".
        /// </summary>
        void GetTreeViewHiddenSettings(ItemCollection _parentItems, StringBuilder _sb)
        {
            foreach (TreeViewItem item in _parentItems)
            {
                if (item.Visibility != Visibility.Visible)
                    continue;

                if (IsRemovedItem(item))
                {
                    // The comma goes only between entries, never before the first.
                    if (_sb.Length > 0) _sb.Append(",");
                    _sb.Append(item.Name);
                }

                if (item.HasItems)
                    GetTreeViewHiddenSettings(item.Items, _sb);
            }
        }

        bool IsRemovedItem(TreeViewItem _item)
        {
            Label lbl = GetLabelInTreeViewItem(_item);
            return lbl != null && lbl.Tag != null && lbl.Tag.ToString() == "D";
        }

        bool IsRemovedItem(Label _lbl)
        {
            return _lbl != null && _lbl.Tag != null && _lbl.Tag.ToString() == "D";
        }
        #endregion

        #region Common Methods
        /// <summary>
        /// Empty, so marks are not read back from the config when the window opens.
        /// </summary>
        void LoadSettings()
        {
        }

        bool IsChanged()
        {
            // The flag is "Y" only after a mark changed following load, and it is cleared again by
            // SaveSettings.
            if (this.trvMenu.Tag != null && this.trvMenu.Tag.ToString() == "Y")
                return true;

            return false;
        }

        bool IsValid()
        {
            return true;
        }

        bool SaveSettings()
        {
            if (!this.IsValid())
                return false;

            StringBuilder sbHiddenTreeViewItem = new StringBuilder();
            this.GetTreeViewHiddenSettings(this.trvMenu.Items, sbHiddenTreeViewItem);
            String strHiddenTreeViewItems = sbHiddenTreeViewItem.ToString();
            // An empty string is written when nothing is marked.
            this.m_cfgForm.SetValue("TreeViewMenu_HiddenItems", strHiddenTreeViewItems);
            // Clearing the flag makes IsChanged report no change after a save.
            this.trvMenu.Tag = null;

            return true;
        }
        #endregion
    }
}
