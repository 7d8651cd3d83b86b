/*
 * Runs the main order-management window. It opens feature screens as tabbed document panels and
 * builds its left tree menu and top toolbar from the visible items of the main menu. On load,
 * `DoWindowLoaded` sets the title and status bar, applies menu permissions, then builds the tree
 * and the toolbar. The per-user config store `m_cfgForm` persists four things across sessions:
 * tree group expansion, hidden tree items, which toolbar buttons show, and whether the left
 * expander is open. Tree nodes and toolbar buttons do no work of their own. They find the matching
 * menu item by name and raise its Click event, so every action runs through the menu handlers.
 * Most handlers, such as `MdiChildShow`, reuse a single document group and activate an existing
 * panel instead of opening a second copy.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

/// <summary>
/// 쇼핑몰 주문관리 메인 창
/// </summary>
namespace J3Main
{
    public partial class OpenMainWindow : Window
    {
        /// <summary>
        /// Owner window passed in at construction; its `isOpenMainOpen` flag is cleared when this
        /// window closes.
        /// </summary>
        private MainWindow mainWindow;
        /// <summary>
        /// Per-user settings store for this window, read and written throughout for toolbar, tree
        /// and expander state.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm;
        /// <summary>
        /// Theme name captured on load and passed to most child screens; it stays empty if the
        /// window has no theme.
        /// </summary>
        private string sThemeName = string.Empty;
        /// <summary>
        /// Maps menu item names to short toolbar captions. It is filled once by
        /// `LoadToolbarMenuAlias` and shared with the toolbar customization dialog.
        /// </summary>
        private Dictionary<string, string> menuItemsALias = new Dictionary<string, string>();
        public bool m_isForceExit;

        /// <summary>
        /// Set only after `DoWindowLoaded` finishes. Until then, expand/collapse events and an
        /// empty hidden-items list are ignored, so building the UI does not overwrite saved
        /// settings.
        /// </summary>
        private bool m_isFinishLoadedEvent;
        /// <summary>
        /// Static, so a loading dialog is shared across all instances; `MdiChildShow` closes it
        /// before opening a panel.
        /// </summary>
        public static MjWpfForms.WaitDialog LoadingDialog;
        /// <summary>
        /// Guards the license user-count check in `Db_DbOpend` against running twice at once.
        /// </summary>
        private bool isCheckingLicenseUserCount;
        

        /// <summary>
        /// Takes the main window that opened this one, so the constructor can keep a reference for
        /// clearing its open flag on close.
        /// </summary>
        public OpenMainWindow(MainWindow _mainWindow)
        {
            // Must run first so the named XAML elements exist before anything below touches them.
            InitializeComponent();

            // A class handler registers for every UIElement in the application, not only this
            // window, and each construction of this window adds another registration.
            System.Windows.EventManager.RegisterClassHandler(typeof(UIElement),
                AccessKeyManager.AccessKeyPressedEvent,
                new AccessKeyPressedEventHandler(OnAccessKeyPressed));

            //프로그램 다시 구동될시 사용하는 정보... (창위치, 사이즈, 창 최소화 최대화 여부)
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);

            // Stored last; nothing in the constructor needs it.
            mainWindow = _mainWindow;
        }

        /// <summary>
        /// Alt 키 없이 눌린 액세스 키 이벤트를 차단
        /// </summary>
        private static void OnAccessKeyPressed(object sender, AccessKeyPressedEventArgs e)
        {
            // Applies only to unhandled, unscoped, untargeted access-key presses made without Alt,
            // such as pressing a mnemonic letter alone. Alt combinations pass through unchanged.
            if (!e.Handled && e.Scope == null && e.Target == null &&
                (Keyboard.Modifiers & ModifierKeys.Alt) != ModifierKeys.Alt)
            {
                e.Target = null; //null이면 바로 동작없이 종료
                e.Handled = true;
            }
        }

        /// <summary>
        /// Order matters: the theme is read before `DoWindowLoaded` because child screens opened
        /// later need it, and the loaded flag is set last.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Closes a splash screen shown during startup so it does not stay over the main
            // window.
            if (DevExpress.Xpf.Core.DXSplashScreen.IsActive)
            {
                DevExpress.Xpf.Core.DXSplashScreen.Close();
            }
            //theme명을 대문자 또는 소문자로 비교할때를 대비해 현재 테마를 따로 변수로 저장
            if (DevExpress.Xpf.Core.ThemeManager.GetThemeName(this) != null)
            {
                // `GetThemeName` is called twice; the first call is only a null check.
                sThemeName = DevExpress.Xpf.Core.ThemeManager.GetThemeName(this).ToString();
            }

            // Builds menus, toolbar and tree. Expanded events raised while this runs are ignored
            // because the flag below is still false.
            DoWindowLoaded();
            // From here on, tree expand/collapse changes and an empty hidden-items list are acted
            // on.
            m_isFinishLoadedEvent = true;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Delegates to `DoWindowContentRendered`.
            DoWindowContentRendered();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // `DoWindowClosing` also saves the left expander state. If it returns false, the close
            // is cancelled.
            if (!DoWindowClosing())
            {
                e.Cancel = true;
                return;
            }
        }

        private void Window_Activated(object sender, EventArgs e)
        {
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        private void Window_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {

        }

        private void dockManager_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }
        private void dockManager_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// mainToolBar_PreviewMouseRightButtonDown
        /// </summary>
        private void mainToolBar_PreviewMouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Opens the toolbar customization dialog with the config store, the menu and toolbar
            // items, and the caption map. The dialog can also call back through
            // `SaveWindowHandler`.
            bool? bOK = new MainToolbarCustomWindow(m_cfgForm, this.mainMenu.Items, this.mainToolBar.Items, menuItemsALias)
            {
                Owner = this,
                CallerHandler = new SaveWindowDelegate(this.SaveWindowHandler)
            }.ShowDialog();
            // A nullable result: only an explicit OK rebuilds the toolbar; Cancel or closing
            // leaves it unchanged.
            if (bOK == true)
            {
                // Rebuilding re-reads "ToolbarMenu_ShowItems", which the dialog is expected to
                // have updated, then refreshes the toolbar view.
                LoadToolbarMenu();
                this.mainToolBar.Items.Refresh();
            }
        }

        /// <summary>
        /// Callback used by the customization dialog. It ignores both arguments and always rebuilds
        /// the toolbar from saved settings.
        /// </summary>
        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            LoadToolbarMenu();
            this.mainToolBar.Items.Refresh();
        }

        /// <summary>
        /// Handles clicks on leaf tree nodes only; `CopyMenuToTreeView` attaches it to nodes
        /// without children.
        /// </summary>
        private void treeViewItem_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            TreeViewItem item = sender as TreeViewItem;
            if (item == null)
            {
                return;
            }

            // Group nodes only expand or collapse; they have no menu action to run.
            if (item.HasItems)
            {
                return;
            }

            //본 메뉴 항목 실행
            MenuItem mnu = FindName(item.Tag.ToString()) as MenuItem;
            if (mnu == null)
            {
                return;
            }
            // The node's Tag holds the source menu item's name (set in `CreateTreeViewItem`), so
            // the click runs the same Click handler as the menu.
            mnu.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
        }


        /// <summary>
        /// treeViewItem_Expanded
        /// </summary>
        private void treeViewItem_Expanded(object sender, RoutedEventArgs e)
        {
            // Persists the new expanded state. `SaveTreeViewItemExpanded` skips it while the
            // window is still loading.
            SaveTreeViewItemExpanded(sender as TreeViewItem);
        }

        /// <summary>
        /// treeViewItem_Collapsed
        /// </summary>
        private void treeViewItem_Collapsed(object sender, RoutedEventArgs e)
        {
            // Same as Expanded: the saved value is read from `IsExpanded` itself, so one method
            // serves both events.
            SaveTreeViewItemExpanded(sender as TreeViewItem);
        }

        /// <summary>
        /// 그룹메뉴의 Expanded 상태를 저장(group 메뉴 펼쳐지거나 닫힐 때)
        /// </summary>
        private void SaveTreeViewItemExpanded(TreeViewItem _item)
        {
            if (_item == null)
            {
                return;
            }

            // Restoring saved states during load would otherwise write the same values straight
            // back.
            if (m_isFinishLoadedEvent == false)
            {
                return;
            }

            // The key is the node name plus "_IsExpanded_", for example "trvmnuGroup_IsExpanded_"
            // with value "True". `CopyMenuToTreeView` reads the same key.
            m_cfgForm.SetValue(_item.Name + "_IsExpanded_", _item.IsExpanded.ToString());
        }

        /// <summary>
        /// btnMenuOption_Click (메인 트리메뉴 보이기/감추기 설정 대화상자 호출)
        /// </summary>
        private void btnMenuOption_Click(object sender, RoutedEventArgs e)
        {
            // Lets the user choose which tree nodes to hide. The dialog gets the config store and
            // the live tree.
            bool? b = new MainTreeViewOptionWindow(m_cfgForm, trvMenu)
                { Owner = this }.ShowDialog();
            if (b == true)
            {
                // Reapplies the saved hidden list to the tree only after the dialog is confirmed.
                SetTreeViewItemsCustomHidden();
            }
        }

        private void chkHiddenMenuView_Click(object sender, RoutedEventArgs e)
        {
            // Reapplies the saved hidden list whenever the hidden-menu check box is clicked.
            SetTreeViewItemsCustomHidden();
        }

        private void mnuOMBaseManage_Click(object sender, RoutedEventArgs e) 
        {
            // Each feature screen below is created with the current theme name and opened as a
            // document tab. If a tab of the same type is already open, `MdiChildShow` activates it
            // and the new instance is not shown.
            MdiChildCommon uc = new OMBaseManageUC(sThemeName);
            if (uc != null)
            {
                MdiChildShow(uc);
            }
        }

        private void mnuOMProdManage_Click(object sender, RoutedEventArgs e) 
        {
            // Product management screen, opened as a single-instance tab.
            MdiChildCommon uc = new OMProdManageUC(sThemeName);
            if (uc != null)
            {
                MdiChildShow(uc);
            }
        }

        private void mnuOMProdSyncManage_Click(object sender, RoutedEventArgs e) 
        {

            // Product mapping screen, opened as a single-instance tab.
            MdiChildCommon uc = new OMProdMappingUC(sThemeName);
            if (uc != null)
            {
                MdiChildShow(uc);
            }
        }

        private void mnuOMOrdManage_Click(object sender, RoutedEventArgs e) 
        {

            // Order management screen, opened as a single-instance tab.
            MdiChildCommon uc = new OMOrderManageUC(sThemeName);
            if (uc != null)
            {
                MdiChildShow(uc);
            }
        }

        //송장 관리 창 열기
        private void mnuOMInvoiceManage_Click(object sender, RoutedEventArgs e) 
        {
            // This screen is created without the theme name, unlike the others.
            MdiChildCommon uc = new OMInvoiceManageUC_New();
            if (uc != null)
            {
                MdiChildShow(uc);
            }
        }

        private void mnuOMClaimManage_Click(object sender, RoutedEventArgs e) 
        {
            // Claim management screen, opened as a single-instance tab.
            MdiChildCommon uc = new OMClaimManageUC(sThemeName);
            if (uc != null)
            {
                MdiChildShow(uc);
            }
        }

        private void mnuOMClose_Click(object sender, RoutedEventArgs e) 
        {
            // Goes through `Window_Closing`, so the expander state is saved before the window
            // closes.
            Close();
        }



        private void MainToolBarItem_Click(object sender, RoutedEventArgs e)
        {
            // Toolbar buttons are created in `MakeToolbarButton` with this handler attached.
            Button btn = sender as Button;
            if (btn == null)
            {
                return;
            }
            //본 툴바버튼 실행
            MenuItem mnu = FindName(btn.Name.Remove(0, 3)) as MenuItem;
            if (mnu == null)
            {
                return;
            }
            // Runs the menu item's own Click handler, so toolbar and menu behave the same.
            mnu.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
        }



        private void Window_Closed(object sender, EventArgs e)
        {
            // Tells the owner window this window is no longer open.
            mainWindow.isOpenMainOpen = false;
        }

        /// <summary>
        /// 윈도우 로드완료
        /// </summary>
        private void DoWindowLoaded() 
        {
            // Title and status bar come first and only read global state.
            SetTitle();
            RefreshStatus();
            InitAppMenu();
            // Permissions are applied to the main menu before the tree and toolbar are built from
            // it, so those copies only see the menu items left visible.
            SetAuthority();
            LoadTreeViewMenu();
            // Also builds `menuItemsALias` on first run, which `CreateToolbarButton` uses for
            // captions.
            LoadToolbarMenu();
            LoadUserLogoImage();
            // Adjusts the docking context menu once per load.
            CustomDockLayoutManager();
        }


        /// <summary>
        /// Db_DbOpend (opened 이벤트 발생시)
        /// </summary>
        private void Db_DbOpend(object sender, MjLib.DB.Database.DbOpendEventArgs e)
        {
            // A value of zero or less means there was no earlier connection to replace, so nothing
            // is done.
            if (e.OldConnectionID <= 0)
            {
                return; //oldConnectionID가 없으면
            }

            // Ends the server-side session of the replaced connection, then registers the new
            // connection in the connection list.
            GVar.ConnectMng.KillConnection(e.OldConnectionID); //기존 아이디 종료
            GVar.ConnectMng.InsertConnectionList();
            
            //동시에 체크하는것 방지
            if (isCheckingLicenseUserCount == true)
            {
                return;
            }
            // The flag is cleared only when `CheckLicenseUserCount` returns true. If it returns
            // false, the method returns with the flag still set, and later calls skip the check.
            isCheckingLicenseUserCount = true;
            
            if (GVar.ConnectMng.CheckLicenseUserCount(this) == false) //pc관리 라이센스 최대치인지 체크
            {
                return;
            }
            isCheckingLicenseUserCount = false;
        }


        /// <summary>
        /// InitAppMenu(어플리케이션 환경 만들기)
        /// </summary>
        private void InitAppMenu()
        {

        }

        /// <summary>
        /// 도킹매니저 컨텍스트 메뉴에서 탭 고정 항목 제거
        /// </summary>
        private void CustomDockLayoutManager()
        {
            // Adds a customization to the dock manager's context menu that removes the item named
            // "MenuItemPinTab", so that entry does not appear.
            DevExpress.Xpf.Bars.BarManagerActionCollection ActionsCollection = dockManager.ContextMenuCustomizations;
            DevExpress.Xpf.Bars.RemoveBarItemAndLinkAction removeItemsAndLinks = new DevExpress.Xpf.Bars.RemoveBarItemAndLinkAction();
            removeItemsAndLinks.ItemName = "MenuItemPinTab";
            ActionsCollection.Add(removeItemsAndLinks);
        }

        /// <summary>
        /// LoadUserLogoImage
        /// </summary>
        private void LoadUserLogoImage()
        {

        }

        /// <summary>
        /// 타이틀 셋팅(this.Title)
        /// </summary>
        private void SetTitle()
        {
            //PDA라이센스
            string appVer = GVar.AppVer;
            // The title combines the product name, the version, an optional PDA license part, an
            // optional OpenSeeID part and the OS description. All are placed through the
            // `Str06585` resource format.
            string appProdName = GMod.GetApplicationProductName();
            string sPdaInfo = string.Empty;
            // The PDA part is added only when at least one PDA license exists; otherwise it stays
            // empty.
            if (GVar.License.PdaLicenseNum > 0)
            {
                sPdaInfo += string.Format(J3Main.Properties.Resources.Str06563, GVar.License.PdaLicenseNum);
            }

            string sOpenSeeIDInfo = string.Empty;
            // When OpenSeeID is in use, type 1 picks one caption and any other type picks the
            // other.
            if (Properties.Settings.Default.OpenSeeIDUse == true)
            {
                if (Properties.Settings.Default.OpenSeeIDType == 1)
                {
                    sOpenSeeIDInfo = J3Main.Properties.Resources.Str06562;
                }
                else
                {
                    sOpenSeeIDInfo = J3Main.Properties.Resources.Str06566;
                }
            }
            
            string os = MjLib.MyPC.GetOSName(GVar.MyPC.OS);
            // A suffix from `Str06567` is appended to the OS name on a 64-bit OS.
            if (GVar.MyPC.Is64bitOS)
            {
                os += J3Main.Properties.Resources.Str06567;
            }
            Title = string.Format(J3Main.Properties.Resources.Str06585, appProdName, appVer, sPdaInfo, sOpenSeeIDInfo, os);

        }

        /// <summary>
        /// 상태바 정보 셋팅
        /// </summary>
        private void RefreshStatus()
        {
            // Records whether this process runs as 64-bit, which is separate from the OS bitness
            // shown in the title.
            GVar.is64Bit = Environment.Is64BitProcess;

            int x = GVar.Db.DbHost.LastIndexOf('.');
            string sDBHost = GVar.Db.DbHost;
            if (x >= 0)
            {
                sDBHost = sDBHost.Substring(x + 1);
            }

            if (GVar.is64Bit == true)
            {
                // The two branches place the bitness tag differently: here it sits inside the
                // version argument, in the 32-bit branch it is appended after formatting. The
                // resulting text has the same shape either way.
                txtHost.Text = string.Format("MJ DB {0} v:{1}", sDBHost, GVar.ver.ToString() + " [64비트]");
            }
            else
            {
                txtHost.Text = string.Format("MJ DB {0} v:{1}", sDBHost, GVar.ver.ToString()) + " [32비트]";
            }

            txtDbUser.Text = GVar.Db.DbUser;
            txtLicenseNum.Visibility = System.Windows.Visibility.Visible;
            // License count followed by the unit text from `Str03215`.
            txtLicenseNum.Text = GVar.License.UserLicenseNum.ToString() + J3Main.Properties.Resources.Str03215;
            // Shows the user code in brackets before the login ID, e.g. "[12] user01".
            txtLoginID.Text = string.Format("[{0}] {1}", GVar.LoginUser.UserCode, GVar.LoginUser.UserID);
            txtLoginName.Text = GVar.LoginUser.UserName;
        }

        /// <summary>
        /// 로그인한 사용자가 관리자가 아니면 메뉴 권한 설정
        /// </summary>
        private void SetAuthority()
        {
            // Admins and office admins keep the full menu; `SetMenuItemsAuth` runs only for other
            // users.
            if (GVar.LoginUser.IsAdminOrOfficeAdmin == true)
            {
                return;
            }
            SetMenuItemsAuth(mainMenu.Items, mainMenu);
        }

        /// <summary>
        /// 툴바 만들기
        /// </summary>
        private void LoadToolbarMenu()
        {
            // Semicolon-separated list of button names and "separator" tokens; an empty string
            // means nothing has been saved yet.
            string sShowItem = m_cfgForm.GetValue("ToolbarMenu_ShowItems", string.Empty);
            //툴바 버튼 이름에 들어갈 값
            if (menuItemsALias.Count <= 0)
            {
                // The caption map is built only once, because `LoadToolbarMenuAlias` adds entries
                // and cannot be repeated over a filled map.
                LoadToolbarMenuAlias(mainMenu.Items);
            }

            //환경설정에 저장된 값이 없을 때 기본 값 설정
            if (sShowItem.Length <= 0)
            {
                // `MakeDefaultShowItemList` supplies the first-run list, which is saved so the
                // customization dialog starts from it.
                sShowItem = MakeDefaultShowItemList();
                // Removes a trailing ";" if the list ends with one. The default list ends with the
                // close button name, so it is kept as is.
                sShowItem = sShowItem.Substring(0, sShowItem.Length - 1) + sShowItem.Substring(sShowItem.Length - 1, 1).Replace(";", "");
                m_cfgForm.SetValue("ToolbarMenu_ShowItems", sShowItem);
            }
            // `RemoveEmptyEntries` drops blanks caused by doubled or trailing separators, so
            // "a;;b;" gives two entries.
            string[] arrShowItem = sShowItem.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            if (mainToolBar.Items.Count > 0)
            {
                // The toolbar is rebuilt from scratch each time, so reloading does not duplicate
                // buttons.
                mainToolBar.Items.Clear();
            }
            for (int i = 0; i < arrShowItem.Length; i++)
            {
                // Each entry becomes one separator or one button, in saved order. Names that match
                // no visible menu item add nothing.
                MakeToolbarButton(mainMenu.Items, arrShowItem[i]);
            }

            // Permissions and the show list are then applied to the buttons just built.
            ShowToolbarButton(arrShowItem);
        }

        public string MakeDefaultShowItemList()
        {
            string sReturn = string.Empty;

            // Builds the default order: base management, products with mapping, orders with
            // invoices, claims, then close, with separators between groups. It uses the menu item
            // names from the XAML, prefixed with "btn".
            sReturn = "btn" + mnuOMBaseManage.Name + ";separator;";
            sReturn += "btn" + mnuOMProdManage.Name + ";btn" + mnuOMProdSyncManage.Name + ";separator;";
            sReturn += "btn" + mnuOMOrdManage.Name + ";btn" + mnuOMInvoiceManage.Name + ";separator;";
            sReturn += "btn" + mnuOMClaimManage.Name + ";separator;btn" + mnuOMClose.Name;

            return sReturn;
        }

        /// <summary>
        /// 툴바 버튼 만들기
        /// </summary>
        private void MakeToolbarButton(ItemCollection _items, string _btnName)
        {
            MenuItem mnu = null;

            // "separator" is a reserved token, never a menu name. It yields a 1-pixel grey divider
            // as tall as the toolbar.
            if (_btnName == "separator")
            {
                Separator sep = new Separator();
                sep.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(112, 112, 112));
                sep.Width = 1;
                sep.Height = this.mainToolBar.Height;
                mainToolBar.Items.Add(sep);
                return;
            }
              
            // Walks the menu tree depth-first. Hidden items and hidden submenus are skipped
            // entirely, so buttons are made only for commands the user can see.
            foreach (Control c in _items)
            {
                Visibility visibility = c.Visibility;
                mnu = c as MenuItem;
                if (mnu == null)
                {
                    continue;
                }

                if (visibility == Visibility.Visible)
                {
                    if (mnu.HasItems)
                    {
                        // Submenus are searched recursively with the same target name.
                        MakeToolbarButton(mnu.Items, _btnName);
                    }
                    else if (("btn" + mnu.Name) == _btnName)
                    {
                        Button btn = CreateToolbarButton(mnu);
                        mainToolBar.Items.Add(btn);

                        // The click handler maps the button back to its menu item by name.
                        btn.Click += new System.Windows.RoutedEventHandler(this.MainToolBarItem_Click);
                    }
                }
            }
        }

        private Button CreateToolbarButton(MenuItem _item)
        {
            Button btn = new Button();
            btn.Name = "btn" + _item.Name;
            // The Tag carries over the menu item's Tag, which `ShowToolbarButton` uses as the
            // permission key.
            btn.Tag = _item.Tag;

            StackPanel stkPanel = new StackPanel();
            string sImageIcon = string.Empty;
            string sImageFolderName = string.Empty;
            if (_item.Icon != null)
            {
                // Takes the file name and parent folder from the menu icon's source path. For
                // example, ".../Images/Orders/icon_16.png" gives "icon_16.png" and folder
                // "Orders", while ".../Images/icon_16.png" gives no folder. The cast assumes the
                // icon is an Image.
                string[] s = ((Image)_item.Icon).Source.ToString().Split('/');
                sImageIcon = s[s.Length - 1];

                if (s[s.Length - 2] != "Images")
                {
                    sImageFolderName = s[s.Length - 2];
                }
            }

            if (sImageIcon != string.Empty)
            {
                // Switches to the large icon by replacing every "16" in the file name with "32",
                // so "icon_16.png" becomes "icon_32.png".
                sImageIcon = sImageIcon.Replace("16", "32");
            }

            Image img = null;
            System.Uri uri = null;
            if (sImageIcon != string.Empty)
            {
                if (sImageFolderName != string.Empty)
                {
                    sImageFolderName = @"/Images/" + sImageFolderName + @"/";
                    // The relative URI keeps the subfolder, e.g. "/Images/Orders/icon_32.png".
                    uri = new Uri(sImageFolderName + sImageIcon, UriKind.Relative);
                }
                else
                {
                    uri = new Uri(@"/Images/" + sImageIcon, UriKind.Relative);
                }
            }
            img = new Image();
            if (uri != null)
            {
                img.Source = new BitmapImage(uri);
            }
            else
            {
                // Menu items without an icon get a generic 32-pixel menu image.
                img.Source = new BitmapImage(new Uri(@"/Images/메뉴1_32.png", UriKind.Relative));
            }

            // The close and remote-support buttons always use fixed images, overriding whatever
            // was derived from the menu icon.
            if (_item.Name == "mnuOMClose")
            {
                img.Source = new BitmapImage(new Uri(@"/Images/종료_32.png", UriKind.Relative));
            }
            
            if (_item.Name == "mnuRemote")
            {
                img.Source = new BitmapImage(new Uri(@"/Images/원격지원_32.png", UriKind.Relative));
            }

            img.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            img.Width = 32;
            img.Height = 32;

            String sTName = string.Empty;
            String sTHeader = string.Empty;
            TextBlock tblock = new TextBlock();
            tblock.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            TextBlock tblock1 = new TextBlock();
            tblock1.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;

            // The caption comes either from the fixed name table in `GetTolBarItemName` (split on
            // line breaks) or, failing that, from the alias map or the menu header (split on
            // spaces).
            sTName = GetTolBarItemName(_item.Name);
            if (sTName == string.Empty)
            {
                //디폴트로 알려져 있는 것만 다듬어 준다.
                if (menuItemsALias.ContainsKey(_item.Name) && menuItemsALias[_item.Name] != string.Empty)
                {
                    sTName = menuItemsALias[_item.Name];
                }
                else
                {
                    sTName = _item.Header.ToString();
                }
                // The first word becomes the top line and the remaining words are joined without
                // spaces into the second line. For example, "Order Manage List" gives "Order" and
                // "ManageList".
                string[] s = sTName.Split(' ');
                for (int i = 0; i < s.Length; i++)
                {
                    if (i == 0)
                    {
                        if (s.Length == 1)
                        {
                            sTName = s[i];
                        }
                        else
                        {
                            sTName = s[i];
                        }
                    }
                    else
                    {
                        sTHeader += s[i];
                    }
                }
            }
            else
            {
                // Splits on CR and LF separately and skips empty pieces, so "A\r\nB" gives lines
                // "A" and "B". Only the first two non-empty lines are used.
                string[] s = sTName.Split(new char[] { '\r', '\n' });
                sTName = string.Empty;
                for (int i = 0; i < s.Length; i++)
                {
                    if (s[i].ToString() != string.Empty)
                    {
                        if (sTName == string.Empty)
                        {
                            sTName = s[i];
                        }
                        else if (sTHeader == string.Empty)
                        {
                            sTHeader = s[i];
                        }
                    }
                }
            }

            tblock.Text = sTName;
            tblock1.Text = sTHeader;
            stkPanel.Children.Add(img);
            stkPanel.Children.Add(tblock);
            // The second caption line is added only when there is text for it, so one-word
            // captions leave no blank line.
            if (sTHeader != string.Empty)
            {
                stkPanel.Children.Add(tblock1);
            }
            btn.Content = stkPanel;

            return btn;
        }

        /// <summary>
        /// 툴바에 표시된 짤리지 않은 이름 리턴
        /// </summary>
        private string GetTolBarItemName(string _sItem)
        {
            // Returns an empty string for any name not listed, which sends `CreateToolbarButton`
            // to the alias/header path.
            string sTwo = string.Empty;
            switch (_sItem)
            {
                case "mnuOMBaseManage":
                    sTwo = "쇼핑몰관리";
                    break;
                case "mnuOMProdManage":
                    sTwo = "상품관리";
                    break;
                case "mnuOMProdSyncManage":
                    sTwo = "상품매핑";
                    break;
                case "mnuOMOrdManage":
                    sTwo = "주문관리";
                    break;
                case "mnuOMInvoiceManage":
                    sTwo = "송장관리";
                    break;
                case "mnuOMClaimManage":
                    sTwo = "문의관리";
                    break;
                case "mnuOMCllose":
                    sTwo = "종료";
                    break;
            }
            return sTwo;
        }

        /// <summary>
        /// 툴바 버튼들 중에 표시/숨김 설정된 버튼을 숨게 한다.
        /// </summary>
        private void ShowToolbarButton(string[] _showItemList)
        {
            // Runs after the buttons are built; separators are not buttons and are always left
            // visible.
            foreach (Control c in mainToolBar.Items)
            {
                Button btn = c as Button;
                if (btn == null)
                {
                    continue;
                }
                if (btn.Tag != null)
                {
                    // A button with a permission key is hidden when the user lacks view/use rights
                    // and is not an admin. Buttons without a Tag skip this check.
                    if (GVar.Auth.CheckAuth(btn.Tag.ToString(), DbObject.AuthorityType.VIEW_OR_USE, false, true, false) == false && GVar.Auth.IsAdmin == false)
                    {
                        btn.Visibility = Visibility.Collapsed;
                        continue;
                    }
                }
                
                // Buttons not named in the saved list are hidden too. Both checks only collapse
                // buttons; neither makes one visible.
                if (_showItemList.Contains(btn.Name.ToString()) == false)
                {
                    btn.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Walks the visible menu tree in the same way as `MakeToolbarButton` and records a caption
        /// for every visible leaf.
        /// </summary>
        private void LoadToolbarMenuAlias(ItemCollection _items)
        {

            MenuItem mnu = null;
            foreach (Control c in _items)
            {
                Visibility visibility = c.Visibility;
                mnu = c as MenuItem;
                if (mnu == null)
                {
                    continue;
                }

                if (visibility == Visibility.Visible)
                {
                    if (mnu.HasItems)
                    {
                        LoadToolbarMenuAlias(mnu.Items);
                    }
                    else
                    {
                        string sAlias = string.Empty;
                        // Names not in this table get an empty alias, and `CreateToolbarButton`
                        // then falls back to the menu header.
                        switch (mnu.Name)
                        {
                            case "mnuOMBaseManage":
                                sAlias = "쇼핑몰관리";
                                break;
                            case "mnuOMProdManage":
                                sAlias = "상품관리";
                                break;
                            case "mnuOMProdSyncManage":
                                sAlias = "상품매핑";
                                break;
                            case "mnuOMOrdManage":
                                sAlias = "주문관리";
                                break;
                            case "mnuOMInvoiceManage":
                                sAlias = "송장관리";
                                break;
                            case "mnuOMClaimManage":
                                sAlias = "문의관리";
                                break;
                            case "mnuOMCllose":
                                sAlias = "종료";
                                break;
                        }
                        //툴바 버튼 이름에 들어갈 값
                        menuItemsALias.Add(mnu.Name, sAlias);
                    }
                }
            }
        }

        /// <summary>
        /// Receives the item collection and its parent; `SetAuthority` starts it at the main menu.
        /// </summary>
        private void SetMenuItemsAuth(ItemCollection _items, object _parentItem) 
        {
        }

        private void DoWindowContentRendered()
        {

        }

        public bool DoWindowClosing()
        {
            // Saves the left menu expander state under the same key `LoadTreeViewMenu` reads, with
            // "True" as the default.
            m_cfgForm.SetValue("expLeftMenu.IsExpanded", expLeftMenu.IsExpanded.ToString());

            // Returning true lets `Window_Closing` proceed with the close.
            return true;
        }


        private void CloseWindowsFromBackupWindow()
        {
            // Delegates to `CloseAllWindows` and ignores its result.
            CloseAllWindows();
        }

        private bool CloseAllWindows()
        {
            //오픈된 MDI Child 윈도우 닫기
            foreach (DevExpress.Xpf.Docking.BaseLayoutItem item in DevExpress.Xpf.Docking.DockLayoutManagerExtension.GetItems(dockManager).ToArray())
            {
                DevExpress.Xpf.Docking.DocumentPanel panelCurr = item as DevExpress.Xpf.Docking.DocumentPanel;
                if (panelCurr != null)
                {
                    // A panel can refuse to close. The method then stops at once and returns
                    // false, leaving the remaining panels and other windows open.
                    if (dockManager.DockController.Close(panelCurr) == false)
                    {
                        return false;
                    }
                }
            }

            //오픈된 모든 창 닫기 
            System.Windows.WindowCollection windows = System.Windows.Application.Current.Windows;
            // Then closes every other window except those of this window's own type. A window
            // tagged "MsgBackupWindow" is left open.
            foreach (Window w in windows)
            {
                if (w.GetType() != this.GetType())
                {
                    if (w.Tag == null)
                    {
                        w.Close();
                    }
                    if (w.Tag == null || w.Tag.ToString() != "MsgBackupWindow")
                    {
                        w.Close();
                    }
                }
            }

            return true;
        }

        private void ShowLoadingDialog()
        {
        }

        /// <summary>
        /// 메뉴 아이템을 대리로 클릭한다.
        /// </summary>
        [Obsolete("사용 중단 되었으니, ControlsUtil.PerformClick()을 사용해주세요.")]
        private void PerformClick(MenuItem _mnu)
        {
            // Raises the Click event directly on the menu item, running its handler as if it had
            // been clicked.
            _mnu.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
            return;
        }

        /// <summary>
        /// MDI 자식창 열기
        /// </summary>
        public MdiChildCommon MdiChildShow(MdiChildCommon _control)
        {
            // Closes any shared loading dialog still open before starting a new open.
            if (LoadingDialog != null)
            {
                LoadingDialog.Close();
            }
            ShowLoadingDialog();

            // Single-instance, appended at the end of the tab group.
            return MdiChildShow(_control, false, false);
        }

        /// <summary>
        /// MDI 자식창 열기
        /// </summary>
        public MdiChildCommon MdiChildShow(MdiChildCommon _control, bool _allowMultiInstance)
        {
            if (LoadingDialog != null)
            {
                LoadingDialog.Close();
            }
            ShowLoadingDialog();

            // Same as the one-argument overload, but the caller chooses whether a second copy of
            // the same screen type may open.
            return MdiChildShow(_control, _allowMultiInstance, false);
        }

        /// <summary>
        /// MDI 자식창 열기
        /// </summary>
        public MdiChildCommon MdiChildShow(MdiChildCommon _control, bool _allowMultiInstance, bool _isInsertTab)
        {
            try
            {
                // The target group is chosen in this order: the active panel's parent, else the
                // group named "BaseDocumentGroup", else a new group.
                DevExpress.Xpf.Docking.DocumentGroup docGroup = null;

                //신규는 이름+핸들 조합이 아닌 이름만으로 한다...
                string sControlKeyName = string.Format("{0}", _control.GetType().Name);

                //부모 없이 다른 dockManager로 옮겼을 때 를 대비하여...
                if (dockManager.DecomposedItems.Count > 0)
                {
                    // Clears items left detached from the layout before a new panel is added.
                    dockManager.DecomposedItems.Clear();
                }
                
                //제일 처음에 화면이 아무것도 열리지 않았을 때는 바로 아래 쪽에 Documentgroup 이 들어간다.
                if (dockManager.LayoutRoot.HasVisibleItems == true)
                {
                    try
                    {
                        //활성화된 부모 폼이 없을 때..
                        if (dockManager.DockController.ActiveItem == null)
                        {
                            docGroup = DevExpress.Xpf.Docking.DockLayoutManagerExtension.GetItem(dockManager, "BaseDocumentGroup") as DevExpress.Xpf.Docking.DocumentGroup;
                        }
                        else
                        {
                            // This cast throws if the active item's parent is not a DocumentGroup.
                            // The catch then falls back to the base group.
                            docGroup = (DevExpress.Xpf.Docking.DocumentGroup)dockManager.DockController.ActiveItem.Parent;
                        }
                    }
                    catch
                    {
                        docGroup = DevExpress.Xpf.Docking.DockLayoutManagerExtension.GetItem(dockManager, "BaseDocumentGroup") as DevExpress.Xpf.Docking.DocumentGroup;
                    }
                }

                if (docGroup == null)
                {
                    // Created when the layout is empty or no base group exists. It caches tab
                    // content once a tab is selected and shows close buttons on every tab and on
                    // the header.
                    docGroup = new DevExpress.Xpf.Docking.DocumentGroup();
                    docGroup.Name = "BaseDocumentGroup";
                    docGroup.TabContentCacheMode = DevExpress.Xpf.Core.TabContentCacheMode.CacheTabsOnSelecting;
                    docGroup.ClosePageButtonShowMode = DevExpress.Xpf.Docking.ClosePageButtonShowMode.InAllTabPagesAndTabControlHeader;
                    dockManager.LayoutRoot.Add(docGroup);
                }

                if (_allowMultiInstance == false)
                {
                    //창 이름이 같은 패널이 이미 열려 있으면 중복으로 열지 않고 해당 창을 활성화한다.
                    DevExpress.Xpf.Docking.DocumentPanel panel = DevExpress.Xpf.Docking.DockLayoutManagerExtension.GetItem(dockManager, sControlKeyName) as DevExpress.Xpf.Docking.DocumentPanel;
                    if (panel != null)
                    {
                        dockManager.DockController.Activate(panel);
                        if (LoadingDialog != null)
                        {
                            LoadingDialog.Close();
                        }
                        return (panel.Content as MdiChildCommon);
                    }
                }

                DevExpress.Xpf.Docking.DocumentPanel docPanel = new DevExpress.Xpf.Docking.DocumentPanel();
                docPanel.Content = _control;
                docPanel.Name = sControlKeyName;
                // The tab caption comes from the control's `Title`.
                docPanel.Caption = _control.Title;
                if (_isInsertTab == false)
                {
                    docGroup.Add(docPanel);
                }
                else
                {
                    // Places the new tab right after the selected one, e.g. with tab 2 selected it
                    // goes in at index 3.
                    docGroup.Insert(docGroup.SelectedTabIndex + 1, docPanel);
                }

                // Hands the panel and this window to the control so it can manage its own tab.
                _control.SetPanel(docPanel, this);
                dockManager.DockController.Activate(docPanel);           
            }
            catch (Exception e)
            {
                // Errors are reported through the common handler. The method still returns the
                // control passed in, even if it was never shown.
                GMod.ExceptionCommon(e, true, "");
            }

            return _control;
        }

        /// <summary>
        /// 메뉴 클릭으로 작동할 수 있도록 함.
        /// </summary>
        public void MenuClickByName(string _menuName)
        {
            MenuItem mnuCurr = FindName(_menuName) as MenuItem;
            if (mnuCurr == null)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str06580 + "\n" + _menuName);
                return;
            }
            if (mnuCurr.Visibility != Visibility.Visible)
            {
                return;
            }
            J3Main.Modules.ControlsUtil.PerformClick(mnuCurr);
        }

        /// <summary>
        /// 현재 열려진 창을 활성화 시킨다음 해당 활성화된 자식창을 리턴함.
        /// </summary>
        public MdiChildCommon GetPanelByTagName(MdiChildCommon _newUC, bool _bAct = true)
        {
            // Builds the key as type name, underscore and control name, e.g.
            // "OMOrderManageUC_uc1".
            return GetPanelByTagName(string.Format("{0}_{1}", _newUC.GetType().Name, _newUC.Name), _bAct);
        }
        /// <summary>
        /// GetPanelByTagName (현재 열려진 창을 활성화 시킨다음 해당 활성화된 자식창을 리턴함.)
        /// </summary>
        public MdiChildCommon GetPanelByTagName(string _sControlKeyName, bool _bAct = true)
        {
            MdiChildCommon control = null;
            // Looks up a document panel with exactly that name; returns null when none exists.
            DevExpress.Xpf.Docking.DocumentPanel docPanel = DevExpress.Xpf.Docking.DockLayoutManagerExtension.GetItem(dockManager, _sControlKeyName) as DevExpress.Xpf.Docking.DocumentPanel;
            if (docPanel != null)
            {
                if (_bAct)
                {
                    // Activation is optional, so `MdiChildClose` can look up a panel without
                    // bringing it to the front.
                    dockManager.DockController.Activate(docPanel);
                }
                // The cast expects the panel's control to be an `MdiChildCommon`.
                control = (MdiChildCommon)docPanel.Control;
            }
            else
            {
                control = null;
            }

            return control;
        }

        public void MdiChildClose(MdiChildCommon _newUC)
        {
            // Closes the panel whose key is the type name plus control name, as built by
            // `GetPanelByTagName`.
            MdiChildClose(string.Format("{0}_{1}", _newUC.GetType().Name, _newUC.Name));
        }
        public void MdiChildClose(string _ucKeyName)
        {
            // Looked up without activation, so closing does not first switch tabs. Nothing happens
            // if no panel matches.
            MdiChildCommon ctrl = GetPanelByTagName(_ucKeyName, false);
            if (ctrl != null)
            {
                ctrl.Close();
            }
        }

        private void CheckSchedules()
        {
            string sQry = string.Empty;
            DataTable tbl = null;
            // Selects today's schedules and repeating ones (cycle above 0). They must be assigned
            // to the logged-in user, or unassigned within the user's office or with no office, and
            // not hidden. Results are ordered by office, assignee, date and time.
            sQry = " SELECT * FROM schedules";
            sQry += string.Format(" WHERE ((start_date = '{0:yyyy-MM-dd}'", DateTime.Today.ToString("yyyy-MM-dd"));
            sQry += " OR cycle > 0)";
            sQry += string.Format(" OR (start_date = '{0:yyyy-MM-dd}' AND cycle = 0 ))", DateTime.Today.ToString("yyyy-MM-dd"));
            sQry = sQry + " AND (charge_code = " + GVar.LoginUser.UserCode.ToString() + " OR ( charge_code = 0 AND (ocode = " + GVar.LoginUser.OfficeCode.ToString() + " OR ocode = 0)))";
            sQry += " AND hidden = 0";
            sQry += " ORDER BY ocode, charge_code, start_date, start_time";

            try
            {
                // On a query error the failure is reported and no window is shown.
                tbl = GVar.Db.GetDataTable(sQry, true, false);
            }
            catch (Exception e)
            {
                GMod.ExceptionCommon(e, true, "");
                return;
            }

            // The window opens only when rows exist and it reports through `GetIsNeedShow` that it
            // needs to be shown.
            if (tbl.Rows.Count > 0)
            {
                TodaySchedulesWindow form = new TodaySchedulesWindow();
                form.m_SchedulesTable = tbl;
                if (form.GetIsNeedShow())
                {
                    form.Owner = GetWindow(this);
                    form.ShowDialog();
                }
            }
        }

        /// <summary>
        /// LoadTreeViewMenu
        /// </summary>
        private void LoadTreeViewMenu()
        {
            // The left panel is open by default; only a saved "False" or another non-"True" value
            // closes it.
            expLeftMenu.IsExpanded = (m_cfgForm.GetValue("expLeftMenu.IsExpanded", "True") == "True");
            // Starts at the top level with no parent node, so top-level menu items go straight
            // into the tree.
            CopyMenuToTreeView(mainMenu.Items, null);

            // Applies the saved hidden-items list after every node exists.
            SetTreeViewItemsCustomHidden();
        }

        /// <summary>
        /// CopyMenuToTreeView (메인메뉴를 항목들을 treeview에 만들기)
        /// </summary>
        private void CopyMenuToTreeView(ItemCollection _items, TreeViewItem _parentTrvItem)
        {
            MenuItem mnu;
            // Mirrors the visible main menu into the tree recursively. The close item is left out.
            foreach (Control c in _items)
            {
                mnu = c as MenuItem;
                if ((mnu != null) && (c.Visibility == Visibility.Visible) && (mnu.Name != "mnuOMClose"))
                {
                    TreeViewItem trvItem = CreateTreeViewItem(mnu);
                    if (_parentTrvItem == null)
                    {
                        trvMenu.Items.Add(trvItem);
                    }
                    else
                    {
                        _parentTrvItem.Items.Add(trvItem);
                    }

                    if (mnu.HasItems)
                    {
                        // Copies children first so empty groups can be detected afterwards.
                        CopyMenuToTreeView(mnu.Items, trvItem);

                        // A group whose children were all hidden is removed again, so the tree
                        // shows no empty folders.
                        if (trvItem.HasItems == false)
                        {
                            if (_parentTrvItem == null)
                            {
                                trvMenu.Items.Remove(trvItem);
                            }
                            else
                            {
                                _parentTrvItem.Items.Remove(trvItem);
                            }
                        }
                        else
                        {
                            // The saved state is restored before the handlers are attached, so
                            // setting it here does not trigger a save.
                            trvItem.IsExpanded = (m_cfgForm.GetValue(trvItem.Name + "_IsExpanded_", "False") == "True");
                            trvItem.Expanded += new System.Windows.RoutedEventHandler(treeViewItem_Expanded);
                            trvItem.Collapsed += new System.Windows.RoutedEventHandler(treeViewItem_Collapsed);
                        }
                    }
                    else
                    {
                        // Only leaf nodes get the click handler that runs the matching menu
                        // command.
                        trvItem.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(treeViewItem_MouseLeftButtonUp);
                    }
                }
            }
        }

        private TreeViewItem CreateTreeViewItem(MenuItem _menu)
        {
            TreeViewItem trvItem = new TreeViewItem();
            // The node name is "trv" plus the menu name; this name is used for expansion keys and
            // hidden-item lists.
            trvItem.Name = "trv" + _menu.Name;

            StackPanel sp = new StackPanel();
            sp.Orientation = System.Windows.Controls.Orientation.Horizontal;

            Image img = null;
            System.Uri uri = null;
            // Groups always use the closed-folder icon. Leaves without an icon get a
            // remote-support image (when the header is "★원격지원") or a generic menu image.
            if (_menu.HasItems)
            {
                uri = new Uri(@"/Images/폴더_닫힘_16.png", UriKind.Relative);
            }
            else if (_menu.Icon == null)
            {
                if (_menu.Header.ToString() == "★원격지원")
                {
                    uri = new Uri(@"/Images/원격지원_16.png", UriKind.Relative);
                }
                else
                {
                    uri = new Uri(@"/Images/메뉴1_16.png", UriKind.Relative);
                }
            }
            else
            {
                // Otherwise the menu icon's source must be a BitmapFrame. Its decoder's string
                // form is used as the image URI.
                uri = new Uri(((BitmapFrame)((Image)_menu.Icon).Source).Decoder.ToString());
            }
            if (uri != null)
            {
                img = new Image();
                img.Source = new BitmapImage(uri);
                img.Width = 16;
                img.Height = 16;
                img.Margin = new Thickness(0, 0, 5, 0);
            }

            Label lbl = new Label();
            lbl.Content = _menu.Header;

            if (img != null)
            {
                sp.Children.Add(img);
            }
            sp.Children.Add(lbl);

            trvItem.Header = sp;
            // Tag stores the menu name so a leaf click can find and run the menu item.
            trvItem.Tag = _menu.Name;
            
            return trvItem;
        }

        private void SetTreeViewItemsCustomHidden()
        {
            string sHiddenItems = m_cfgForm.GetValue("TreeViewMenu_HiddenItems", string.Empty);
            // During load with nothing saved there is nothing to hide. After load, an empty list
            // still runs so nodes hidden earlier are shown again.
            if (sHiddenItems == string.Empty && m_isFinishLoadedEvent == false)
            {
                return;
            }

            // Comma-separated node names, e.g. "trvmnuA,trvmnuB". An empty string splits into one
            // empty entry, which matches no node, so every node is unhidden.
            string[] arrHiddenItems = sHiddenItems.Split(',');
            SetTreeViewItemsCustomHidden(trvMenu.Items, arrHiddenItems);
        }

        private void SetTreeViewItemsCustomHidden(ItemCollection _parentItems, string[] _hiddenItems)
        {
            // Children are processed before their parent. Every node is explicitly set hidden or
            // not hidden, so removing a name from the list restores that node.
            foreach (TreeViewItem item in _parentItems)
            {
                if (item.HasItems)
                {
                    SetTreeViewItemsCustomHidden(item.Items, _hiddenItems);
                }

                if (_hiddenItems.Contains(item.Name))
                {
                    SetTreeViewItemHidden(item, true);
                }
                else
                {
                    SetTreeViewItemHidden(item, false);
                }
            }
        }

        private void SetTreeViewItemHidden(TreeViewItem _item, bool _isHidden)
        {
        }

    }
}
