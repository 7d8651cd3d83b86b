/*
 * Runs the options dialog: a tree of settings pages, where each page can show a PC-side panel and
 * a DB-side panel in two columns, index 0 and index 1 in every two-slot array here. Access rights
 * are read once the window has rendered, and then the first leaf of the tree is selected. Each
 * selection builds that page's panels, keeps the first instance of each panel type in
 * m_prefPanels, and shows it in place of the previous page. Saving validates and saves every kept
 * panel through IPreferences and can then restart caller-ID links. Closing without saving asks
 * first if any kept panel reports a change.
 */
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Properties;
using J3Main.UserControls.Preferences;
using MjLib;
using MjLib.DB;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace J3Main
{
    public partial class OptionsWindow : Window
    {
        #region 윈도우 사이즈 
        /// <summary>
        /// GDI index for the vertical logical DPI, used only in the branch for systems older than
        /// 8.1.
        /// </summary>
        private const int LOGPIXELSY = 90;

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        [System.Runtime.InteropServices.DllImport("User32.dll")]
        private static extern IntPtr MonitorFromWindow(IntPtr hwnd, UInt32 dwFlags);

        [System.Runtime.InteropServices.DllImport("Shcore.dll")]
        private static extern int GetDpiForMonitor(IntPtr hMonitor, int dpiType, out uint dpiX, out uint dpiY);

        /// <summary>
        /// Passed to SetProcessDpiAwareness while the monitor DPI is read. The numeric values match
        /// the Windows enumeration, so they must not be renumbered.
        /// </summary>
        public enum PROCESS_DPI_AWARENESS
        {
            Process_DPI_Unaware = 0,
            Process_System_DPI_Aware = 1,
            Process_Per_Monitor_DPI_Aware = 2
        }
        [System.Runtime.InteropServices.DllImport("shcore.dll")]
        private static extern int SetProcessDpiAwareness(PROCESS_DPI_AWARENESS value);

        #endregion

        /// <summary>
        /// Host panels for the two columns, set in Window_Loaded. They must exist before the first
        /// tree selection adds panels to them.
        /// </summary>
        private StackPanel[] m_panel;
        /// <summary>
        /// Every panel shown so far in each column, with at most one per panel type once
        /// TvAfterSelect returns. Saving, validation and change detection all walk these lists, so
        /// pages the user never opened are not touched.
        /// </summary>
        private List<Control>[] m_prefPanels = new List<Control>[2] { new List<Control>(), new List<Control>() };
        /// <summary>
        /// The panel currently visible in each column. It is null until that column first receives
        /// a panel, and it is hidden before the next page is shown.
        /// </summary>
        private Control[] m_activePanel = new Control[2];
        /// <summary>
        /// Placeholder labels shown in a column that has no panel for the selected page.
        /// </summary>
        private Label[] m_lblEmpty;
        private TreeViewItem m_item;
        private MainWindow m_mainWin;

        /// <summary>
        /// These three rights arrays all start false and are filled in Window_ContentRendered. The
        /// tree handler and the button handlers read them.
        /// </summary>
        private bool[] m_authViews = new bool[2];       //보기
        private bool[] m_authInputs = new bool[2];      //입력
        private bool[] m_authDel = new bool[2];         //삭제
        public OptionsWindow()
        {
            InitializeComponent();

            //권한 변수
            m_authViews[0] = false; m_authViews[1] = false;
            m_authInputs[0] = false; m_authInputs[1] = false;
            m_authDel[0] = false; m_authDel[1] = false;

            // The main window is cast once here and used later by the restore button.
            m_mainWin = (MainWindow)Application.Current.MainWindow;
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The column arrays have to be filled here, before ContentRendered selects the first
            // tree item, because the selection handler indexes them.
            m_panel = new StackPanel[2] { pnlPC, pnlDB };
            m_lblEmpty = new Label[2] { lblEmptyPC, lblEmptyDB };

            //옵션창에서 온라인주문, 온라인주문알림 출력
            tviOnlineOrder.Visibility = System.Windows.Visibility.Visible;
            tviOnlineAlert.Visibility = System.Windows.Visibility.Visible;

            //test 계정, 데모계정 - 시스템복구 버튼 감춤
            if(GVar.Db.DbUser == "test_user" || GVar.License.IsDemoUser)
                btnRestore.Visibility = System.Windows.Visibility.Collapsed;

            // The tree items below start hidden in the markup and are shown only when the matching
            // addon flag or user-name check passes. Their cases in the selection handler are then
            // reachable.
            if (GVar.ConfigDB.AddonRenlevik)
            {
                tviRenlevikTitle.Visibility = System.Windows.Visibility.Visible;
                tviRenlevikUdiTitle.Visibility = System.Windows.Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonPlayAuto)
                tviPlayAuto.Visibility = System.Windows.Visibility.Visible;

            if (GVar.ConfigDB.AddonMjOpenMarket)
                tviOpenMarket.Visibility = System.Windows.Visibility.Visible;

            //test계정에서만 표시 (개발중)
            if (GVar.Db.DbUser == "dev_user1" || GVar.Db.DbUser == "dev_user2")
                tviAmaranth10.Visibility = System.Windows.Visibility.Visible;
        }
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            //보기
            m_authViews[0] = true;      //PC 보기 권한은 항상 허용
            // Only DB rights come from the authority store. The PC column is granted view, input
            // and delete on the strength of its view right.
            m_authViews[1] = GVar.Auth.GetValue(this.GetType().Name, "DB", AuthorityType.VIEW_OR_USE, false, true);

            //둘다 보기 권한 없으면
            if (!m_authViews[0] && !m_authViews[1])
            {
                // Without any view right the window closes straight away, and no tree item is
                // selected.
                MsgBox.ShowExclamation(Properties.Resources.Str04150, "");
                Close();
                return;
            }

            //pc
            if (!m_authViews[0])
            {
                lblEmptyPC.Content = Properties.Resources.Str04152;
                lblEmptyPC.Background = Brushes.Red;
            }

            //db
            else if (!m_authViews[1])
            {
                lblEmptyDB.Content = Properties.Resources.Str04130;
                lblEmptyDB.Background = Brushes.Red;
            }

            //입력
            if (m_authViews[0])
                m_authInputs[0] = true;     //보기 권한이 있으면 입력권한 줌
            // DB input and delete rights are looked up only when DB viewing is allowed. Otherwise
            // they stay false from the constructor.
            if (m_authViews[1])
                m_authInputs[1] = GVar.Auth.GetValue(this.GetType().Name, "DB", AuthorityType.INPUT, false, true);
            //둘다 입력 권한 없으면
            if (!m_authInputs[0] && !m_authInputs[1])
            {
                MsgBox.ShowInformation(Properties.Resources.Str04153, "");
                // When neither column can take input, saving is disabled as a whole. Panels are
                // also disabled one by one as they are created, in the tree handler.
                btnSave.IsEnabled = false;
            }
            //pc만
            else if (!m_authInputs[0])
            {
                if (m_authViews[0])
                    MsgBox.ShowInformation(Properties.Resources.Str04151, "");
            }
            //db만
            else if (!m_authInputs[1] && m_authViews[1])
                MsgBox.ShowInformation(Properties.Resources.Str04149, "");

            //삭제
            if (m_authViews[0])
                m_authDel[0] = true;        //보기 권한이 있으면 삭제권한 줌
            if (m_authViews[1])
                m_authDel[1] = GVar.Auth.GetValue(this.GetType().Name, "DB", AuthorityType.DEL, false, true);

            // Selecting the first leaf, or the first root when it has no children, fires
            // treeView1_SelectedItemChanged. This builds the opening page, so the rights above
            // must already be set.
            TreeViewItem tviFlowDoc = treeView1.Items[0] as TreeViewItem;
            if (tviFlowDoc != null)
            {
                if (tviFlowDoc.HasItems)
                    tviFlowDoc = tviFlowDoc.Items[0] as TreeViewItem;
                tviFlowDoc.IsSelected = true;
            }
            // The cap on the scroll height is set after rendering, so the window handle and its
            // monitor can be resolved.
            SetScrollViewerMaxHeight();
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // DialogResult is true only after a successful save. A save therefore closes without a
            // prompt, while any other close asks when a kept panel reports a change.
            if (this.DialogResult != true && IsChangedInAllControls())
            {
                // Answering No cancels the close and keeps the unsaved edits on screen.
                if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }
        }
        /// <summary>
        /// Saves column by column. If validation fails the window stays open because DialogResult
        /// is not set. Column 0 is fully saved before column 1 is validated, so a failure in column
        /// 1 still leaves the PC settings saved.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            //5월5일 온라인주문에서 계정 유효성을 확인해야만 오픈서비스가 동작하도록 변경!
            if(GVar.ConfigDB.AddonOnlineOrderAlert)
            {
                if (GVar.License.SmartOrderLicenseNum > 0 || GVar.License.QuirkOrderLicenseNum > 0)
                {
                    // The check runs only when the online-order alert addon is on and there is at
                    // least one order license. It also needs the alert page's control to exist, so
                    // it blocks saving only if that page has been opened and its account check has
                    // not passed.
                    if (PrefPanel_26_DB.OptionControl != null && PrefPanel_26_DB.OptionControl.IsAccountCheck() == false)
                    {
                        MsgBox.ShowInformation("입력한 SMS 계정에 대한 확인이 필요합니다.\n\n" + "3-4. 주문알림에서 \n\n" + "SMS ID/PW 입력 후 '계정확인' 버튼을 눌러주세요.", "");
                        return;
                    }
                }
            }

            for (int i=0; i<m_prefPanels.GetLength(0); i++)
            {
                foreach (Control con in m_prefPanels[i])
                {
                    // Every panel in a column must pass validation before any panel in it is
                    // saved, which keeps a column from being saved in part.
                    if (!((IPreferences)con).IsValid())
                        return;
                }
                foreach (Control con in m_prefPanels[i])
                {
                    ((IPreferences)con).Save();
                }
            }

            // The caller-ID login and its UDP receiver restart only for the device type selected
            // in the settings that were just saved: 1 selects one path and 2 the other.
            if (GVar.ConfigDB.AddonCID_Centrex)
            {
                if (Settings.Default.OpenSeeID_Device == 1)
                {
                    ((MainWindow)Application.Current.MainWindow).CentrexLogin();
                    ((MainWindow)Application.Current.MainWindow).ReceiverUDP();
                }
            }
            if (GVar.ConfigDB.AddonCID_DCS)
            {
                if (Settings.Default.OpenSeeID_Device == 2)
                {
                    ((MainWindow)Application.Current.MainWindow).DCSLogin();
                    ((MainWindow)Application.Current.MainWindow).ReceiverUDP_DCS();
                }
            }    

            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, false, 1000);
            // Setting DialogResult on a window shown with ShowDialog closes it, and Window_Closing
            // then skips the unsaved prompt.
            this.DialogResult = true;
        }
        /// <summary>
        /// Returns true at the first kept panel in either column that reports a change. Pages never
        /// opened are not checked.
        /// </summary>
        private bool IsChangedInAllControls()
        {
            for (int i = 0; i < m_prefPanels.GetLength(0); i++)
            {
                foreach (Control con in m_prefPanels[i])
                {
                    if (((IPreferences)con).IsChanged())
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Controls that do not implement IPreferences are skipped without loading.
        /// </summary>
        private void LoadPrefPanel(int _tabIndex, Control ctl)
        {
            IPreferences prefPanel = ctl as IPreferences;
            if (prefPanel == null)
                return;
            prefPanel.LoadSettings();
        }

        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        private void comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        private void checkBox_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Called after _newPanel has been added at the end of m_prefPanels[_tabIndex]. A panel of
        /// a new type loads its settings and joins the host. When that type already exists, the
        /// fresh copy is removed and the existing panel is shown again, so edits made earlier on
        /// that page survive moving around the tree.
        /// </summary>
        private void TvAfterSelect(int _tabIndex, Control _newPanel)
        {
            int index = GetIndexOf(_tabIndex, _newPanel);
            if (index == -1)
            {
                LoadPrefPanel(_tabIndex, _newPanel);
                m_panel[_tabIndex].Children.Add(_newPanel);
            }
            else
            {
                // This removes the just-added duplicate, which is always the last entry. The new
                // instance is never placed in the host panel.
                m_prefPanels[_tabIndex].RemoveAt(m_prefPanels[_tabIndex].Count - 1);
                _newPanel = m_prefPanels[_tabIndex][index];
                _newPanel.Visibility = System.Windows.Visibility.Visible;
            }
            m_activePanel[_tabIndex] = _newPanel;
        }
        /// <summary>
        /// Scans every entry except the last one, which is the panel just added, and compares type
        /// names. For example, with [PrefPanel_01_PC, PrefPanel_03_PC, PrefPanel_01_PC] it returns
        /// 0. With a list of one entry the loop does not run and it returns -1.
        /// </summary>
        private int GetIndexOf(int _tabIndex, Control ctl)
        {
            for (int i=0; i<m_prefPanels[_tabIndex].Count - 1; i++)
            {
                if (m_prefPanels[_tabIndex][i].GetType().Name == ctl.GetType().Name)
                    return i;
            }
            return -1;
        }
        private void treeView1_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // New panel instances are built on every selection, and TvAfterSelect throws them away
            // if a panel of the same type is already kept. A slot left null means that column
            // shows its empty label.
            Control[] newPanel = new Control[2];

            m_item = e.NewValue as TreeViewItem;
            switch (m_item.Name)
            {
                case "tviStartEnd":
                    //보기
                    if (m_authViews[0])
                        newPanel[0] = new PrefPanel_01_PC(GVar.ConfigPC);
                    if (m_authViews[1])
                        newPanel[1] = new PrefPanel_01_DB(GVar.ConfigDB);
                    break;
                case "tviDecimalPoint":
                    if (m_authViews[1])
                        newPanel[1] = new PrefPanel_02_DB(GVar.ConfigDB);
                    break;
                case "tviSpecialPrice":
                    if (m_authViews[0])
                        newPanel[0] = new PrefPanel_03_PC(GVar.ConfigPC);
                    if (m_authViews[1])
                        newPanel[1] = new PrefPanel_03_DB(GVar.ConfigDB);
                    break;
                case "tviDiscount":
                    if (m_authViews[0])
                        newPanel[0] = new PrefPanel_06_PC(GVar.ConfigPC);
                    if (m_authViews[1])
                        newPanel[1] = new PrefPanel_06_DB(GVar.ConfigDB);
                    break;
                case "tviCost":
                    if (m_authViews[1])
                        newPanel[1] = new PrefPanel_04_DB(GVar.ConfigDB);
                    break;
                case "tviStock":
                    if (m_authViews[1])
                        newPanel[1] = new PrefPanel_05_DB(GVar.ConfigDB);
                    break;
                case "tviVat":
                    if (m_authViews[1])
                        newPanel[1] = new PrefPanel_07_DB(GVar.ConfigDB);
                    break;
                case "tviAddonOptions":
                    if (m_authViews[1])
                        newPanel[1] = new PrefPanel_08_DB(GVar.ConfigDB);
                    break;
                case "tviProduct":
                    if (m_authViews[0])
                        newPanel[0] = new PrefPanel_09_PC(GVar.ConfigPC);
                    if (m_authViews[1])
                        newPanel[1] = new PrefPanel_09_DB(GVar.ConfigDB);
                    break;
                case "tviMultiPrice":
                    if (m_authViews[1])
                        newPanel[1] = new PrefPanel_10_DB(GVar.ConfigDB);
                    break;
                case "tviSlip":
                    if (m_authViews[0])
                        newPanel[0] = new PrefPanel_11_PC(GVar.ConfigPC);
                    if (m_authViews[1])
                        newPanel[1] = new PrefPanel_11_DB(GVar.ConfigDB);
                    break;
                case "tviBox":
                    if (m_authViews[0])
                        newPanel[0] = new PrefPanel_12_PC(GVar.ConfigPC);
                    if (m_authViews[1])
                        newPanel[1] = new PrefPanel_12_DB(GVar.ConfigDB);
                    break;
                case "tviFuncLimit":
                    // The condition reads the PC view right, but the panel goes into the DB
                    // column. It is therefore shown even when DB viewing is denied.
                    if (m_authViews[0])//db설정을 pc설정으로 바꿈. 다른기능들과 달리 pc에서 관리되어서 거기에 맞게 수정
                        newPanel[1] = new PrefPanel_13_DB(GVar.ConfigDB);
                    break;
                case "tviPrint":
                    if (m_authViews[0])
                        newPanel[0] = new PrefPanel_15_PC(GVar.ConfigPC);
                    if (m_authViews[1])
                        newPanel[1] = new PrefPanel_15_DB(GVar.ConfigDB);
                    break;
                case "tviOnlineOrder":
                    // The PC part of the online-order page needs the alert addon and at least one
                    // order license. The DB part depends only on DB viewing.
                    if (GVar.ConfigDB.AddonOnlineOrderAlert)
                    {
                        if (GVar.License.SmartOrderLicenseNum > 0 || GVar.License.QuirkOrderLicenseNum > 0)
                        {
                            if (m_authViews[0])
                                newPanel[0] = new PrefPanel_14_PC(GVar.ConfigPC);
                        }
                    }
                    if (m_authViews[1])
                        newPanel[1] = new PrefPanel_14_DB(GVar.ConfigDB);
                    break;
                case "tviEventPrice":
                    if (m_authViews[0])
                        newPanel[0] = new PrefPanel_16_PC(GVar.ConfigPC);
                    if (m_authViews[1])
                        newPanel[1] = new PrefPanel_16_DB(GVar.ConfigDB);
                    break;
                case "tviCid":
                    if (m_authViews[0])
                        newPanel[0] = new PrefPanel_17_PC(GVar.ConfigPC);
                    break;
                case "tviETC":
                    if (m_authViews[0])
                        newPanel[0] = new PrefPanel_18_PC(GVar.ConfigPC);
                    if (m_authViews[1])
                        newPanel[1] = new PrefPanel_18_DB(GVar.ConfigDB);
                    break;
                case "tviAccountTitle":
                    if (m_authViews[1])
                        newPanel[1] = new PrefPanel_19_DB(GVar.ConfigDB);
                    break;
                case "tviCustomer":
                    if (m_authViews[1])
                        newPanel[1] = new PrefPanel_20_DB(GVar.ConfigDB);
                    break;
                case "tviBarcode":
                    if (m_authViews[0])
                        newPanel[0] = new PrefPanel_19_PC(GVar.ConfigPC);
                    break;
                case "tviRenlevikUdiTitle":
                    if (m_authViews[0])
                        newPanel[0] = new PrefPanel_21_PC(GVar.ConfigPC);
                    if (m_authViews[1])
                        newPanel[1] = new PrefPanel_21_DB(GVar.ConfigDB);
                    break;
                case "tviPlayAuto":
                    if (m_authViews[1])
                        newPanel[1] = new PrefPanel_22_DB(GVar.ConfigDB);
                    break;
                case "tviOpenMarket":
                    if (m_authViews[1])
                        newPanel[1] = new PrefPanel_23_DB(GVar.ConfigDB);
                    break;
                case "tviAmaranth10":
                    if (m_authViews[1])
                        newPanel[1] = new PrefPanel_24_DB(GVar.ConfigDB);
                    break;
                case "tviReceive":
                    if (m_authViews[1])
                        newPanel[1] = new PrefPanel_25_DB(GVar.ConfigDB);
                    break;
                case "tviOnlineAlert":
                    // The alert page needs the addon and a license for both columns. Without them,
                    // both slots stay null and the page shows empty labels.
                    if (GVar.ConfigDB.AddonOnlineOrderAlert)
                    {
                        if (GVar.License.SmartOrderLicenseNum > 0 || GVar.License.QuirkOrderLicenseNum > 0)
                        {
                            if (m_authViews[0])
                                newPanel[0] = new PrefPanel_26_PC(GVar.ConfigPC);
                            if (m_authViews[1])
                                newPanel[1] = new PrefPanel_26_DB(GVar.ConfigDB);
                        }
                    }
                    break;
            }

            //아직 작성되지 않은 트리뷰 아이템
            if (newPanel[0] == null && newPanel[1] == null)
            {
                // For pages with no panel at all, both columns show their empty label and the
                // previous panels are hidden. m_activePanel keeps its old value, so the next
                // selection simply hides it again.
                for (int i = 0; i < 2; i++)
                {
                    if (m_activePanel[i] != null)
                        m_activePanel[i].Visibility = System.Windows.Visibility.Collapsed;
                    m_lblEmpty[i].Visibility = System.Windows.Visibility.Visible;
                }
                return;
            }

            for (int i = 0; i < 2; i++)
            {
                if (m_activePanel[i] != null)
                    m_activePanel[i].Visibility = System.Windows.Visibility.Collapsed;
                if (newPanel[i] != null)
                {
                    m_lblEmpty[i].Visibility = System.Windows.Visibility.Collapsed;
                    // A column without the input right gets a panel that can be viewed but is
                    // disabled. This happens before TvAfterSelect, so it also marks a new instance
                    // that is about to be thrown away in favour of the kept one.
                    if (!m_authInputs[i])
                        newPanel[i].IsEnabled = false;
                    // The panel is added before TvAfterSelect is called, because GetIndexOf and
                    // the duplicate removal both rely on the newest panel being last.
                    m_prefPanels[i].Add(newPanel[i]);
                    TvAfterSelect(i, newPanel[i]);
                }
                else
                    m_lblEmpty[i].Visibility = System.Windows.Visibility.Visible;
            }

            //스크롤이 생기면
            if (optionScrollViewer.ComputedVerticalScrollBarVisibility == System.Windows.Visibility.Visible)
                optionScrollViewer.ScrollToHome();
        }

        /// <summary>
        /// Opening the clear window needs the delete right in at least one column. The new window
        /// is owned by this window's owner, not by this window.
        /// </summary>
        private void btnOptionsClear_Click(object sender, RoutedEventArgs e)
        {
            if (!m_authDel[0] && !m_authDel[1])
            {
                MsgBox.ShowInformation(Properties.Resources.Str04148, "");
                return;
            }
            var win = new OptionsClearWindow();
            win.Owner = this.Owner;
            win.ShowDialog();
        }
        private void StackPanel_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Ctrl with a right-click toggles the clear button between Hidden and Visible. The
            // check requires exactly Control, so Ctrl+Shift does nothing here.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                if(btnOptionsClear.Visibility == System.Windows.Visibility.Hidden)
                    btnOptionsClear.Visibility = System.Windows.Visibility.Visible;
                else
                    btnOptionsClear.Visibility = System.Windows.Visibility.Hidden;
            }
        }
        private void PrintOption_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This works only on the print page. It uses bit tests, so Shift and Ctrl must both be
            // held, and other modifiers held as well are allowed.
            if (m_item != null && m_item.Name == "tviPrint" &&
                (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift &&
                (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                PrefPanel_15_DB.PrintOptionControl.ShowADCheck();
            }
        }
        private void LblPC_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (m_activePanel[0] == null)
                return;
            // The same mouse event arguments are raised again on the visible PC panel, so that
            // panel's right-click handlers run as if it had been clicked.
            m_activePanel[0].RaiseEvent(e);
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            // The restore runs between stopping and restarting the observer, so the observer is
            // paused for the whole restore.
            m_mainWin.mainSettingsBackupManager.StopObserver();
            m_mainWin.mainSettingsBackupManager.Restore(false);
            m_mainWin.mainSettingsBackupManager.StartObserver();
        }

        private void SetScrollViewerMaxHeight()
        {
            // Monitor DPI over 96 gives the scale. At 144 DPI the scale is 1.5 and the height cap
            // is 900 / 1.5 = 600. At 120 DPI it is 720. At 96 DPI or less the cap stays at 900.
            double scaleY = GetDisplayScaleFactorY(this) / 96;
            if (scaleY > 1)
                optionScrollViewer.MaxHeight = 900 / scaleY;
            else
                optionScrollViewer.MaxHeight = 900;
        }

        private double GetDisplayScaleFactorY(System.Windows.Window window)
        {
            double dpi = 96d;

            // On 8.1 or later the process is made per-monitor aware only while the DPI is read,
            // and is set back to unaware afterwards. Older systems read the desktop DC's logical
            // DPI instead, which applies to the whole system.
            bool isWin8_1 = IsWindows81OrLater();
            if (isWin8_1) SetProcessDpiAwareness(PROCESS_DPI_AWARENESS.Process_Per_Monitor_DPI_Aware);

            if (isWin8_1)
            {
                IntPtr windowHandle = new WindowInteropHelper(window).Handle;
                // Flag 2 picks the monitor nearest the window, and dpiType 0 asks for the
                // effective DPI. Only the vertical value is used.
                IntPtr hMonitor = MonitorFromWindow(windowHandle, 2);
                uint x, y;
                GetDpiForMonitor(hMonitor, 0, out x, out y);
                dpi = y;
            }
            else
            {
                IntPtr desktopDC = GetDC(IntPtr.Zero);
                dpi = GetDeviceCaps(desktopDC, LOGPIXELSY);
                // The DC obtained for the whole screen is released with the same null window
                // handle it was taken with.
                ReleaseDC(IntPtr.Zero, desktopDC);
            }

            if (isWin8_1) SetProcessDpiAwareness(PROCESS_DPI_AWARENESS.Process_DPI_Unaware);

            return dpi;
        }
        /// <summary>
        /// Version 6.3 corresponds to Windows 8.1. For example, 6.2 returns false, while 6.3 and
        /// 10.0 return true.
        /// </summary>
        private bool IsWindows81OrLater()
        {
            var version = Environment.OSVersion.Version;
            return version.Major > 6 ||
                   (version.Major == 6 && version.Minor >= 3);
        }
    }
}
