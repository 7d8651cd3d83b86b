// 툴바 설정창: MainWindow (and openmainwindow / PmbMainWindow) open it from a right click on the
// toolbar with their config, menu items, toolbar items and menu aliases. It edits the
// "ToolbarMenu_ShowItems" list that LoadToolbarMenu reads ("btn" + menu name, or "separator",
// joined by ';'). Written from those callers; no file of the first commit had it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using J3Main.Modules;
using MjWpfForms;

namespace J3Main
{
    public partial class MainToolbarCustomWindow : Window
    {
        /// <summary>
        /// Dividers are stored and listed under this same key, so loading, adding and saving all
        /// recognise them by one string.
        /// </summary>
        private const string SEPARATOR = "separator";
        /// <summary>
        /// Config key holding the toolbar entry keys in display order, joined by ';'.
        /// </summary>
        private const string CONFIG_KEY = "ToolbarMenu_ShowItems";

        private IConfigManager m_cfgForm;
        private ItemCollection m_menuItems;
        private ItemCollection m_toolbarItems;
        private Dictionary<string, string> m_menuItemsAlias;

        /// <summary>저장 후 호출자의 툴바를 다시 만든다.</summary>
        public SaveWindowDelegate CallerHandler { private get; set; }

        public MainToolbarCustomWindow(IConfigManager _cfgForm, ItemCollection _menuItems, ItemCollection _toolbarItems, Dictionary<string, string> _menuItemsAlias)
        {
            InitializeComponent();

            m_cfgForm = _cfgForm;
            m_menuItems = _menuItems;
            m_toolbarItems = _toolbarItems;
            // A null alias map becomes an empty one, so AddMenuLeaves can look up aliases without
            // a null check.
            m_menuItemsAlias = _menuItemsAlias ?? new Dictionary<string, string>();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 메뉴 목록: 보이는(권한 있는) 끝 메뉴만
            var menus = new List<KeyValuePair<string, string>>();
            // The menu list is built first because every toolbar entry is matched against its
            // keys, and a saved name with no visible menu leaf is dropped.
            AddMenuLeaves(m_menuItems, menus);
            lstMenu.ItemsSource = menus;

            // 툴바 목록: 저장된 설정 순서, 설정이 없으면 지금 툴바에 있는 버튼 순서
            string showItems = m_cfgForm.GetValue(CONFIG_KEY, string.Empty);
            // An empty saved value falls back to the current toolbar, with Separator controls
            // mapped to SEPARATOR and others to their Name; for example "btnA;separator;btnB"
            // yields three rows.
            IEnumerable<string> names = showItems.Length > 0
                ? showItems.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries)
                : m_toolbarItems.OfType<Control>().Select(c => c is Separator ? SEPARATOR : c.Name);

            foreach (string name in names)
            {
                if (name == SEPARATOR)
                {
                    lstToolbar.Items.Add(SeparatorItem());
                    continue;
                }
                // With no match, FirstOrDefault returns a default pair whose Key is null, which
                // the next check skips.
                var menu = menus.FirstOrDefault(m => m.Key == name);
                if (menu.Key != null)
                    lstToolbar.Items.Add(menu);
            }
        }

        /// <summary>
        /// Leaves of the menu tree, as "btn" + name with the alias (or the header) for text, the
        /// same leaves MainWindow.MakeToolbarButton can turn into buttons.
        /// </summary>
        private void AddMenuLeaves(ItemCollection _items, List<KeyValuePair<string, string>> _list)
        {
            // Non-MenuItem entries are skipped, and so are hidden items; a hidden parent hides its
            // whole submenu.
            foreach (object o in _items)
            {
                MenuItem mnu = o as MenuItem;
                if (mnu == null || mnu.Visibility != Visibility.Visible)
                    continue;

                // Items with children only lead into their submenu, so only leaves become entries.
                if (mnu.HasItems)
                {
                    AddMenuLeaves(mnu.Items, _list);
                    continue;
                }

                string text;
                // A non-empty alias wins, then the header text, then the item's Name.
                if (!m_menuItemsAlias.TryGetValue(mnu.Name, out text) || string.IsNullOrEmpty(text))
                    text = mnu.Header == null ? mnu.Name : mnu.Header.ToString();

                // The first leaf with a given key is kept and later ones are ignored; "\r" is
                // removed and "\n" becomes a space, so "A\r\nB" shows as "A B".
                if (!_list.Any(m => m.Key == "btn" + mnu.Name))
                    _list.Add(new KeyValuePair<string, string>("btn" + mnu.Name, text.Replace("\r", "").Replace("\n", " ")));
            }
        }

        /// <summary>
        /// A new pair is built on each call, and the duplicate check in btnAdd_Click never sees
        /// these entries, so the toolbar may hold several dividers.
        /// </summary>
        private static KeyValuePair<string, string> SeparatorItem()
        {
            return new KeyValuePair<string, string>(SEPARATOR, "────────");
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Several menus can be added at once, and each one is added only if its key is not
            // already on the toolbar.
            foreach (KeyValuePair<string, string> menu in lstMenu.SelectedItems)
            {
                // 같은 메뉴는 한 번만
                if (lstToolbar.Items.Cast<KeyValuePair<string, string>>().Any(m => m.Key == menu.Key))
                    continue;
                lstToolbar.Items.Add(menu);
            }
        }

        private void lstMenu_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ControlsUtil.PerformClick(btnAdd);
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            if (lstToolbar.SelectedIndex < 0)
                return;

            int index = lstToolbar.SelectedIndex;
            lstToolbar.Items.RemoveAt(index);
            // Selection stays at the same index, or moves to the new last row; an emptied list
            // gets -1, which means no selection.
            lstToolbar.SelectedIndex = Math.Min(index, lstToolbar.Items.Count - 1);
        }

        private void lstToolbar_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ControlsUtil.PerformClick(btnRemove);
        }

        private void btnSeparator_Click(object sender, RoutedEventArgs e)
        {
            // 선택한 항목 뒤에, 선택이 없으면 끝에 구분선을 넣는다
            int index = lstToolbar.SelectedIndex < 0 ? lstToolbar.Items.Count : lstToolbar.SelectedIndex + 1;
            // Inserting at SelectedIndex + 1 places the divider after the selected row.
            lstToolbar.Items.Insert(index, SeparatorItem());
            lstToolbar.SelectedIndex = index;
        }

        private void btnUp_Click(object sender, RoutedEventArgs e)
        {
            MoveSelected(-1);
        }

        private void btnDown_Click(object sender, RoutedEventArgs e)
        {
            MoveSelected(1);
        }

        private void MoveSelected(int _offset)
        {
            int index = lstToolbar.SelectedIndex;
            int target = index + _offset;
            // The top row cannot move up and the bottom row cannot move down.
            if (index < 0 || target < 0 || target >= lstToolbar.Items.Count)
                return;

            object item = lstToolbar.Items[index];
            // The item is removed before it is inserted at target, so a move down by one puts it
            // just after its former neighbour.
            lstToolbar.Items.RemoveAt(index);
            lstToolbar.Items.Insert(target, item);
            lstToolbar.SelectedIndex = target;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The list order becomes the saved order; an empty list saves an empty string, so the
            // next load falls back to the current toolbar.
            string showItems = string.Join(";", lstToolbar.Items.Cast<KeyValuePair<string, string>>().Select(m => m.Key));
            m_cfgForm.SetValue(CONFIG_KEY, showItems);

            if (CallerHandler != null)
                CallerHandler(showItems, SaveMode.EDIT);

            // Only a save returns true; btnClose_Click closes the window without setting
            // DialogResult.
            this.DialogResult = true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
