/*
 * Maps local account codes and trading partners to the records that modAmaranth10 returns, and
 * sends accounting vouchers to it or removes them. Each of the three tabs works the same way: SQL
 * built here loads the local rows, the module supplies an API table, a LINQ left join merges the
 * two and applies the status filter, and the result is bound to that tab's grid. Editing a name
 * cell opens a search dialog and saves the chosen mapping, while bulk buttons auto-map, delete or
 * send the selected rows and then query again. Dock heights, auto-hide flags and filters are
 * loaded from the user configuration and saved on close.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using System.Windows.Controls.Primitives;
using System.Data;
using DevExpress.Xpf.Grid;
using CallaVel.BaseClasses;
using System.Windows.Media;
using MjWpfControls;
using static MjWpfControls.MjDataGrid;
using MjWpfForms;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Docking.Base;
using System.Linq;
using MjLib;
using System.Net.Http;
using Newtonsoft.Json;
using CallaVel.Properties;
using J3Main;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

namespace CallaVel
{
    /// <summary>
    /// Amaranth10ManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class Amaranth10ManageUC : MdiChildCommon
    {
        /// <summary>
        /// Raw local query results for the three tabs. Each refresh disposes the previous table
        /// before it queries again, so only the latest result stays alive.
        /// </summary>
        DataTable m_dtTable_Account;
        DataTable m_dtTable_Cust;
        DataTable m_dtTable_Trans;

        /// <summary>
        /// API-side tables loaded through m_ModAmaranth10. The account and customer tables are also
        /// loaded lazily by the validate and bulk handlers when no refresh has filled them yet. The
        /// voucher table is kept because the detail grid reads it again whenever the current
        /// voucher row changes.
        /// </summary>
        DataTable m_dtTable_Account_api;
        DataTable m_dtTable_Cust_api;
        DataTable m_dtTable_Trans_api;

        /// <summary>
        /// Configuration for the form as a whole; it supplies keys for dock heights, auto-hide
        /// flags and status filter indexes, and those values are written back in the closing
        /// handler.
        /// </summary>
        FindSetupWindow m_FindSetupWindow_P;
        IConfigManager m_cfgForm;
        DataTable m_dtTable_Err;
        /// <summary>
        /// Last known visible heights of the dock panels, stored as integer strings. They are
        /// seeded from configuration on load, updated by SizeChanged while a panel is visible, and
        /// reapplied when a panel starts docking or is hidden, so a temporary auto-hide flyout size
        /// does not become the saved height.
        /// </summary>
        private string m_AccountH = string.Empty;
        private string m_CustH = string.Empty;
        private string m_TransH = string.Empty;
        private string m_TransDetH = string.Empty;
        /// <summary>
        /// Shared module instance that holds authentication info and performs every API load,
        /// mapping insert, update or delete, and voucher send or delete called from this screen.
        /// </summary>
        modAmaranth10 m_ModAmaranth10;
        FindSetupWindow m_FindSetupWindow_Account;
        FindSetupWindow m_FindSetupWindow_Cust;

        /// <summary>
        /// One grid layout config per grid: index 0 accounts, 1 customers, 2 voucher list, 3
        /// voucher detail. The InitSpread methods rely on this order.
        /// </summary>
        IConfigManager[] m_cfgGrids = new IConfigManager[4];

        /// <summary>
        /// Builds the per-user configurations before any control is initialised. The form ID is the
        /// base key, so each grid config is the form ID plus a suffix. Both find-setup windows are
        /// built from the same "_FindSetup" config ID, so they read from and write to the same
        /// stored settings.
        /// </summary>
        public Amaranth10ManageUC()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrids[0] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Account"); // 계정과목
            m_cfgGrids[1] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Cust");    // 거래처
            m_cfgGrids[2] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Trans");   // 회계전표
            m_cfgGrids[3] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Trans_det");   // 회계전표 상세

            m_ModAmaranth10 = modAmaranth10.Instance;

            m_FindSetupWindow_Account = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));  // 찾기조건 설정
            m_FindSetupWindow_Cust = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));  // 찾기조건 설정
            m_dtTable_Err = null;
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // Authentication info lives on the shared module instance, so it is loaded only the
            // first time any screen renders while it is still null. Later screens reuse it.
            if (m_ModAmaranth10.Amaranth10AuthInfo == null)
            {
                m_ModAmaranth10.Amaranth10AppInfo(GVar.Db, GVar.LoginUser.OfficeCode);
            }
        }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // When the common load step fails, the screen closes right away and none of the grids
            // or docks are set up.
            if (InitControls() == false)
            {
                this.Close();
                return;
            }
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Dock heights and hidden flags are written into m_cfgForm before ClosingCommon
            // receives it. Each grid then saves its own layout, and the two find-setup windows are
            // closed together with the screen.
            this.CloseDockSetting();
            ClosingCommon(m_cfgForm);
            this.dataGrid_Account.MjSaveLayout();
            this.dataGrid_Cust.MjSaveLayout();
            this.dataGrid_Trans.MjSaveLayout();
            this.dataGrid_Trans_det.MjSaveLayout();
            this.m_FindSetupWindow_Account.Close();
            this.m_FindSetupWindow_Cust.Close();
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F5 queries, F8 exports to Excel and F7 prints, each through the button's click path.
            // A zero modifier value means no Shift, Ctrl or Alt is held, so a combination such as
            // Ctrl+F5 is ignored.
            switch (e.Key)
            {
                case Key.F5:
                    if ((int)e.KeyboardDevice.Modifiers == 0)
                        ControlsUtil.PerformClick(btnQuery);
                    break;
                case Key.F8:
                    if ((int)e.KeyboardDevice.Modifiers == 0)
                        ControlsUtil.PerformClick(btnExcel);
                    break;
                case Key.F7:
                    if ((int)e.KeyboardDevice.Modifiers == 0)
                        ControlsUtil.PerformClick(btnPrint);
                    break;
            }
        }

        /// <summary>
        /// Returns false only when the common load step fails. The order matters: controls and find
        /// fields come first, then grid styling, then dock sizes taken from configuration.
        /// </summary>
        private bool InitControls()
        {
            if (!LoadedCommon(m_cfgForm))
            {
                return false;
            }

            InitControls_Main();
            InitSpread_Main();
            dockFindSetting();

            return true;
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            PrintMain();
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            ExcelMain();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheetMain();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #region Contols 초기화

        private void InitControls_Main()
        {
            InitControls_Account();
            InitControls_Cust();
            InitControls_Trans();
        }

        private void InitControls_Account()
        {
            // Account search fields use LIKE matching. Code and name are enabled by default (true)
            // and remarks is not. LoadRecentSetting runs after all fields are added so the saved
            // choices apply to them.
            this.m_FindSetupWindow_Account.AddA("a.code", Properties.Resources.Str00270, FindSetupWindow.OperatorType.LIKE, true);
            this.m_FindSetupWindow_Account.AddA("a.name", Properties.Resources.Str00712, FindSetupWindow.OperatorType.LIKE, true);
            this.m_FindSetupWindow_Account.AddA("a.remarks", Properties.Resources.Str01166, FindSetupWindow.OperatorType.LIKE, false);
            this.m_FindSetupWindow_Account.LoadRecentSetting();
            this.m_FindSetupWindow_Account.Owner = Owner;

            // The stored status filter index defaults to "0" (show all). Setting it here moves the
            // combo away from no selection, so the change has no removed items and the
            // SelectionChanged guard skips saving and querying during load.
            this.cmbStatus_Account.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("매핑여부_Account", "0"));
        }
        private void InitControls_Cust()
        {
            // Customer codes use StartsWith matching, while company and person names use LIKE.
            // Otherwise the setup matches the account search.
            this.m_FindSetupWindow_Cust.AddA("a.code", Properties.Resources.Str00270, FindSetupWindow.OperatorType.StartsWith, true);
            this.m_FindSetupWindow_Cust.AddA("a.co_name", Properties.Resources.Str03200, FindSetupWindow.OperatorType.LIKE, true);
            this.m_FindSetupWindow_Cust.AddA("a.ps_name", Properties.Resources.Str01156, FindSetupWindow.OperatorType.LIKE, false);
            this.m_FindSetupWindow_Cust.LoadRecentSetting();
            this.m_FindSetupWindow_Cust.Owner = Owner;

            this.cmbStatus_Cust.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("매핑여부_Cust", "0"));
        }

        private void InitControls_Trans()
        {
            // The transmission status filter restores the same way as the mapping filters: 0 shows
            // all, 1 shows sent vouchers only, 2 shows unsent vouchers only.
            this.cmbStatus_Trans.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("전송여부_Trans", "0"));
        }

        #endregion

        #region Spreadsheet 초기화

        private void InitSpread_Main()
        {
            InitSpread_Account();
            InitSpread_Cust();
            InitSpread_Trans();
        }

        private void InitSpread_Account()
        {
            this.dataGrid_Account.SetMjStyle(this.m_cfgGrids[0], this, MjDataGridStyle.NORMAL);
        }
        private void InitSpread_Cust()
        {
            // The customer grid allows cell merging and sets a plain white alternate row
            // background.
            this.dataGrid_Cust.SetMjStyle(this.m_cfgGrids[1], this, MjDataGridStyle.NORMAL);
            (this.dataGrid_Cust.View as TableView).AlternateRowBackground = new SolidColorBrush(Colors.White);
            this.dataview_Cust.AllowCellMerge = true;

        }
        private void InitSpread_Trans()
        {
            // The detail grid gets its own layout config (index 3), separate from the voucher list
            // (index 2).
            this.dataGrid_Trans.SetMjStyle(this.m_cfgGrids[2], this, MjDataGridStyle.NORMAL);
            this.dataGrid_Trans_det.SetMjStyle(this.m_cfgGrids[3], this, MjDataGridStyle.NORMAL);
            (this.dataGrid_Trans.View as TableView).AlternateRowBackground = new SolidColorBrush(Colors.White);

            // Number 타입 적용
            this.dataGrid_Trans.SetColumnTypeNumber("dramt", GVar.ConfigDB.OptAmtDecNum, false);
            this.dataGrid_Trans.SetColumnTypeNumber("cramt", GVar.ConfigDB.OptAmtDecNum, false);
            this.dataGrid_Trans.SetColumnTypeNumber("dfamt", GVar.ConfigDB.OptAmtDecNum, false);
            this.dataGrid_Trans_det.SetColumnTypeNumber("acctAm", GVar.ConfigDB.OptAmtDecNum, false);

        }
        #endregion

        #region Dock Resize

        /// <summary>
        /// Sets heights first, then auto-hide flags. A missing hidden flag defaults to "1", so on
        /// first use the account, customer and voucher panels open auto-hidden. The detail panel
        /// has no stored hidden flag.
        /// </summary>
        private void dockFindSetting()
        {
            this.dockFindSetting_Account();
            this.dockFindSetting_Cust();
            this.dockFindSetting_Trans();
            this.dockFindSetting_TransDet();

            if (this.m_cfgForm.GetValue("lap_Account_Hidden", "1") == "1")
                this.lap_Account.AutoHidden = true;
            else
                this.lap_Account.AutoHidden = false;
            if (this.m_cfgForm.GetValue("lap_Cust_Hidden", "1") == "1")
                this.lap_Cust.AutoHidden = true;
            else
                this.lap_Cust.AutoHidden = false;
            if (this.m_cfgForm.GetValue("lap_Trans_Hidden", "1") == "1")
                this.lap_Trans.AutoHidden = true;
            else
                this.lap_Trans.AutoHidden = false;

        }

        private void CloseDockSetting()
        {
            // ItemHeight.Value is saved as a number string, which dockFindSetting_* parses back
            // with int.TryParse on the next load.
            this.m_cfgForm.SetValue("lap_Account", this.lap_Account.ItemHeight.Value.ToString());
            this.m_cfgForm.SetValue("lap_Cust", this.lap_Cust.ItemHeight.Value.ToString());
            this.m_cfgForm.SetValue("lap_Trans", this.lap_Trans.ItemHeight.Value.ToString());
            this.m_cfgForm.SetValue("lap_TransDet", this.lap_TransDet.ItemHeight.Value.ToString());

            // Saves "1" or "0" to match the check in dockFindSetting. The detail panel keeps only
            // its height.
            if (this.lap_Account.AutoHidden)
                this.m_cfgForm.SetValue("lap_Account_Hidden", "1");
            else
                this.m_cfgForm.SetValue("lap_Account_Hidden", "0");
            if (this.lap_Cust.AutoHidden)
                this.m_cfgForm.SetValue("lap_Cust_Hidden", "1");
            else
                this.m_cfgForm.SetValue("lap_Cust_Hidden", "0");
            if (this.lap_Trans.AutoHidden)
                this.m_cfgForm.SetValue("lap_Trans_Hidden", "1");
            else
                this.m_cfgForm.SetValue("lap_Trans_Hidden", "0");

        }

        /// <summary>
        /// Reads the stored pixel height (default "90"). If the value cannot be parsed, 90 is used.
        /// The result sets the panel and also seeds m_AccountH, so the docking handlers have a
        /// height to restore before any resize happens.
        /// </summary>
        private void dockFindSetting_Account()
        {
            string strPixel = this.m_cfgForm.GetValue("lap_Account", "90");
            int iPixel = 0;
            if (!int.TryParse(strPixel, out iPixel))
            {
                iPixel = 90;
            }
            this.lap_Account.ItemHeight = new GridLength(iPixel, GridUnitType.Pixel);
            this.m_AccountH = iPixel.ToString();
        }
        private void dockFindSetting_Cust()
        {
            string strPixel = this.m_cfgForm.GetValue("lap_Cust", "90");
            int iPixel = 0;
            if (!int.TryParse(strPixel, out iPixel))
            {
                iPixel = 90;
            }
            this.lap_Cust.ItemHeight = new GridLength(iPixel, GridUnitType.Pixel);
            this.m_CustH = iPixel.ToString();
        }

        private void dockFindSetting_Trans()
        {
            string strPixel = this.m_cfgForm.GetValue("lap_Trans", "90");
            int iPixel = 0;
            if (!int.TryParse(strPixel, out iPixel))
            {
                iPixel = 90;
            }
            this.lap_Trans.ItemHeight = new GridLength(iPixel, GridUnitType.Pixel);
            this.m_TransH = iPixel.ToString();
        }
        private void dockFindSetting_TransDet()
        {
            // When nothing is stored, the detail panel defaults to 150 pixels. When a stored value
            // cannot be parsed, it falls back to 90 like the other panels.
            string strPixel = this.m_cfgForm.GetValue("lap_TransDet", "150");
            int iPixel = 0;
            if (!int.TryParse(strPixel, out iPixel))
            {
                iPixel = 90;
            }
            this.lap_TransDet.ItemHeight = new GridLength(iPixel, GridUnitType.Pixel);
            this.m_TransDetH = iPixel.ToString();
        }



        #endregion

        #region Account Dock Event

        /// <summary>
        /// Records a height only when the height changed and the panel is not hidden. A fractional
        /// height is truncated, so 123.7 is stored as "123".
        /// </summary>
        private void lap_Account_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
            {
                if (!this.lap_Account.IsHidden)
                {
                    this.m_AccountH = ((int)e.NewSize.Height).ToString();
                }
            }

        }

        /// <summary>
        /// Before the panel docks, the last recorded height is applied again. The empty-string
        /// check skips this when no height has been recorded.
        /// </summary>
        private void dockManager_Account_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            if (this.m_AccountH != "")
            {
                this.lap_Account.ItemHeight = new GridLength(int.Parse(this.m_AccountH), GridUnitType.Pixel);
            }

        }

        /// <summary>
        /// When the panel auto-hides, the recorded height is applied again so it reappears at that
        /// height.
        /// </summary>
        private void dockManager_Account_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e)
        {
            if (this.m_AccountH != "")
            {
                this.lap_Account.ItemHeight = new GridLength(int.Parse(this.m_AccountH), GridUnitType.Pixel);
            }
        }
        #endregion

        #region cust Dock Event


        /// <summary>
        /// Same height tracking as the account panel, for the customer dock.
        /// </summary>
        private void lap_Cust_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
            {
                if (!this.lap_Cust.IsHidden)
                {
                    this.m_CustH = ((int)e.NewSize.Height).ToString();
                }
            }

        }
        /// <summary>
        /// Applies the last recorded customer panel height again when docking starts.
        /// </summary>
        private void dockManager_Cust_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            if (this.m_CustH != "")
            {
                this.lap_Cust.ItemHeight = new GridLength(int.Parse(this.m_CustH), GridUnitType.Pixel);
            }
        }
        /// <summary>
        /// Applies the recorded customer panel height again when the panel is hidden.
        /// </summary>
        private void dockManager_Cust_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e)
        {
            if (this.m_CustH != "")
            {
                this.lap_Cust.ItemHeight = new GridLength(int.Parse(this.m_CustH), GridUnitType.Pixel);
            }
        }
        #endregion

        private void cmbPlayAuto_Key_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void myTabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetTabCtrlSize();
        }

        /// <summary>
        /// The selected tab header becomes 50 high and the other two become 30. Indexes 0, 1 and 2
        /// are the account, customer and voucher tabs.
        /// </summary>
        private void SetTabCtrlSize()
        {
            switch (this.myTabCtrl.SelectedIndex)
            {
                case 0:
                    this.TabAccount.Height = 50;
                    this.TabCust.Height = 30;
                    this.TabTransList.Height = 30;
                    break;
                case 1:
                    this.TabAccount.Height = 30;
                    this.TabCust.Height = 50;
                    this.TabTransList.Height = 30;
                    break;
                case 2:
                    this.TabAccount.Height = 30;
                    this.TabCust.Height = 30;
                    this.TabTransList.Height = 50;
                    break;
            }
        }

        #region Dock Menu

        /// <summary>
        /// The account, customer and voucher dock managers share one context-menu setup.
        /// </summary>
        private void dockManager_Account_ShowingMenu(object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e)
        {
            DevExpress.Xpf.Docking.ItemContextMenu itemContextMenu2 = e.Menu as DevExpress.Xpf.Docking.ItemContextMenu;
            SetMenuState(itemContextMenu2);
        }
        private void dockManager_Cust_ShowingMenu(object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e)
        {
            DevExpress.Xpf.Docking.ItemContextMenu itemContextMenu2 = e.Menu as DevExpress.Xpf.Docking.ItemContextMenu;
            SetMenuState(itemContextMenu2);
        }
        private void dockManager_Trans_ShowingMenu(object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e)
        {
            DevExpress.Xpf.Docking.ItemContextMenu itemContextMenu2 = e.Menu as DevExpress.Xpf.Docking.ItemContextMenu;
            SetMenuState(itemContextMenu2);
        }

        /// <summary>
        /// Relies on the dock item menu having at least four links. Links 0 and 2 are check items
        /// that get localized captions, and links 1 and 3 are hidden. A menu of another type
        /// arrives as null after the cast, and then nothing changes.
        /// </summary>
        private void SetMenuState(DevExpress.Xpf.Docking.ItemContextMenu _Menu)
        {
            if (_Menu != null)
            {
                ((DevExpress.Xpf.Bars.BarCheckItemLink)_Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[0]).Item.Content = Properties.Resources.Str03182;
                ((DevExpress.Xpf.Bars.BarCheckItemLink)_Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[2]).Item.Content = Properties.Resources.Str04496;

                _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[1].IsVisible = false;
                _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[3].IsVisible = false;

            }
        }
        #endregion

        /// <summary>
        /// Only the active tab is queried. The wait cursor stays up while the database and API
        /// loads run on the UI thread.
        /// </summary>
        private void RefreshSheetMain()
        {
            switch (myTabCtrl.SelectedIndex)
            {
                case 0:
                    this.Cursor = System.Windows.Input.Cursors.Wait;
                    RefreshSheet_Account();
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    break;
                case 1:
                    this.Cursor = System.Windows.Input.Cursors.Wait;
                    RefreshSheet_Cust();
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    break;
                case 2:
                    this.Cursor = System.Windows.Input.Cursors.Wait;
                    RefreshSheet_Trans();
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    break;
            }

        }

        private void RefreshSheet_Account()
        {
            string sSQL = GetSqlSelect_Account();

            string sWhere = string.Empty;
            // Hide filter index 0 means all rows. Index 1 selects hidden = 0 and index 2 selects
            // hidden = 1, because the index minus one is used.
            if (cmbHideData_Account.SelectedIndex > 0)
            {
                sWhere += string.Format(" AND a.hidden = {0}", cmbHideData_Account.SelectedIndex - 1);
            }

            // The free-text filter is added only when text was typed and at least one search field
            // is selected in the find setup.
            if (txtFind_Account.Text != string.Empty && this.m_FindSetupWindow_Account.SelCount() > 0)
            {
                sWhere += " AND (" + this.m_FindSetupWindow_Account.GetSQL(txtFind_Account.Text, false, false) + ")";
            }

            // Every clause begins with " AND", so Substring(4) removes the first one. For example,
            // " AND a.hidden = 0" becomes "WHERE a.hidden = 0".
            if (sWhere != string.Empty)
            {
                sSQL = sSQL + " WHERE" + sWhere.Substring(4);
            }

            sSQL += " ORDER BY a.code";

            if (m_dtTable_Account != null)
                m_dtTable_Account.Dispose();

            m_dtTable_Account = GVar.Db.GetDataTable(sSQL);
            // The API table is requested only when local rows exist. An empty or null result
            // clears the grid without contacting the module.
            if (m_dtTable_Account != null && m_dtTable_Account.Rows.Count > 0)
            {

                // The API result is kept in the field so the cell validation and auto-map handlers
                // can reuse it later.
                m_dtTable_Account_api = m_ModAmaranth10.LoadDataTable_Account();
                if (m_dtTable_Account_api != null)
                {

                    // With API data, the grid shows the joined table. That join applies the
                    // mapping-status filter and sets a primary key on account_code.
                    DataTable dtInnerJoin = InnerJoinDataTables_Account(m_dtTable_Account, m_dtTable_Account_api);
                    GVar.Db.CreateTablePrimaryKey(dtInnerJoin, new string[] { "account_code" });

                    this.dataGrid_Account.ItemsSource = dtInnerJoin;

                }
                else
                {

                    // Without API data, the raw local table is bound unfiltered, so the
                    // mapping-status combo has no effect in this case.
                    GVar.Db.CreateTablePrimaryKey(m_dtTable_Account, new string[] { "account_code" });
                    this.dataGrid_Account.ItemsSource = m_dtTable_Account;
                }
            }
            else
            {
                this.dataGrid_Account.ItemsSource = null;
            }
        }

        private string GetSqlSelect_Account()
        {
            string sSQL = string.Empty;
            
            // The subquery keeps only mapping rows for the logged-in office, and the outer LEFT
            // JOIN keeps every local account. For an account with no mapping, ifnull fills ocode
            // with the login office code, so every row carries an office code.
            sSQL += "SELECT" + string.Format(" ifnull(b.ocode, {0}) AS ocode", GVar.LoginUser.OfficeCode);
            // balance_side 0 becomes the debit label and any other value becomes the credit label.
            // The auto-map handler later compares this text to choose the API debit or credit
            // flag.
            sSQL += " , a.code AS account_code, a.name AS account_name, a.cate_code, c.name AS cate_name, CASE WHEN a.balance_side=0 THEN '차변' ELSE '대변' END AS balance_side";
            sSQL += " , a.remarks, a.is_extra, a.sum_code, a.rel_code";
            // acctNm starts as an empty placeholder. The joined table takes the name from the API
            // row, and the validate handler writes it into the cell.
            sSQL += " , b.acctcd, '' AS acctNm";
            sSQL += " , d.cocd";
            sSQL += " FROM  accounts AS a";
            sSQL += " LEFT JOIN (";
            sSQL += " SELECT ba.ocode, ba.account_code, ba.acctcd, bb.cocd";
            sSQL += " FROM amaranth10_accounts AS ba";
            sSQL += " LEFT JOIN amaranth10_key AS bb ON ba.ocode = bb.ocode";
            sSQL += " WHERE ba.ocode =" + GVar.LoginUser.OfficeCode.ToString();
            sSQL += " ) AS b ON a.code = b.account_code";
            sSQL += " LEFT JOIN account_category AS c ON a.cate_code=c.code";
            sSQL += " LEFT JOIN amaranth10_key AS d ON b.ocode=d.ocode";

            return sSQL;
        }
        private void RefreshSheet_Cust()
        {
            string sSQL = GetSqlSelect_Cust();

            string sWhere = string.Empty;
                // The office filter is always added, so sWhere is never empty here and the query
                // always gets a WHERE clause.
                sWhere += string.Format(" AND a.ocode={0}", GVar.LoginUser.OfficeCode);
            if (cmbHideData_Cust.SelectedIndex > 0)
            {
                sWhere += string.Format(" AND a.hidden = {0}", cmbHideData_Cust.SelectedIndex - 1);
            }

            if (txtFind_Cust.Text != string.Empty && this.m_FindSetupWindow_Cust.SelCount() > 0)
            {
                sWhere += " AND (" + this.m_FindSetupWindow_Cust.GetSQL(txtFind_Cust.Text, false, false) + ")";
            }

            if (sWhere != string.Empty)
            {
                sSQL = sSQL + " WHERE" + sWhere.Substring(4);
            }

            sSQL += " ORDER BY a.code";

            if (m_dtTable_Cust != null)
                m_dtTable_Cust.Dispose();

            m_dtTable_Cust = GVar.Db.GetDataTable(sSQL);
            if (m_dtTable_Cust != null && m_dtTable_Cust.Rows.Count > 0)
            {

                m_dtTable_Cust_api = m_ModAmaranth10.LoadDataTable_Cust();
                if (m_dtTable_Cust_api != null)
                {

                    DataTable dtInnerJoin = InnerJoinDataTables_Cust(m_dtTable_Cust, m_dtTable_Cust_api);
                    GVar.Db.CreateTablePrimaryKey(dtInnerJoin, new string[] { "code" });
                    // trFg arrives from the join as text. When it converts to a nonzero number,
                    // the module replaces it with its display string. A zero or non-numeric value
                    // is left as it is.
                    foreach (DataRow dr in dtInnerJoin.Rows)
                    {
                        int iTrFg = GMod.ConvertToInt(dr["trFg"]);
                        if (iTrFg != 0)
                        {
                            dr["trFg"] = this.m_ModAmaranth10.GetTrFgString(iTrFg);
                        }
                    }
                    this.dataGrid_Cust.ItemsSource = dtInnerJoin;
                }
                else
                {

                    GVar.Db.CreateTablePrimaryKey(m_dtTable_Cust, new string[] { "code" });
                    this.dataGrid_Cust.ItemsSource = m_dtTable_Cust;
                }
            }
            else
            {
                this.dataGrid_Cust.ItemsSource = null;
            }
        }

        private string GetSqlSelect_Cust()
        {
            string sSQL = string.Empty;
            // The customer query is read from account_cust with LEFT JOINs to the local mapping
            // (amaranth10_cust) on code, and to customers on ccode.
            sSQL += "SELECT" + string.Format(" ifnull(a.ocode, {0}) AS ocode, ", GVar.LoginUser.OfficeCode);
            sSQL += " a.code, a.ccode, a.co_name, a.comp_sn, a.ps_name, ifnull(b.trcd, '') AS trcd,";
            // biztype 0 and 1 get their own labels and any other value gets a combined label.
            // ccode_type 0 to 3 get labels, and any other value gets an empty string.
            sSQL += " a.biztype, case when a.biztype=0 then '매입' when a.biztype=1 then '매출' ELSE '매입매출' END AS biztype_name,";
            sSQL += " a.ccode_type, case when a.ccode_type=0 then '임의' when a.ccode_type=1 then '일반거래처' when a.ccode_type=2 then '계좌' when a.ccode_type=3 then '신용카드' ELSE '' END AS ccode_type_name";
            sSQL += " FROM  account_cust AS a";
            sSQL += " LEFT JOIN amaranth10_cust AS b ON a.code=b.ccode";
            sSQL += " LEFT JOIN customers AS c ON a.ccode=c.code";

            return sSQL;
        }

        private void RefreshSheet_Trans()
        {
            // The end date minus (start date + 30 days) must not be positive. For example, the 1st
            // through the 31st of a month gives 0 and is allowed, so at most 31 calendar days can
            // be covered, inclusive.
            TimeSpan elapsedTime = dtpDate.SelectedDate2.Date - dtpDate.SelectedDate1.Date.AddDays(30);
            if (elapsedTime.TotalDays > 0)
            {
                MsgBox.ShowInformation("전송내역 조회기간은 최대 31일로 제한됩니다.");
                return;
            }

            string sSQL = GetSqlSelect_Trans();

            string sWhere = string.Empty;
            // The office and date conditions go straight onto the query text, which
            // GetSqlSelect_Trans returns without any WHERE clause.
            sSQL += string.Format(" AND m.ocode={0}", GVar.LoginUser.OfficeCode);
            sSQL += string.Format(" AND m.dealdate BETWEEN '{0}' AND '{1}'", this.dtpDate.Text1, this.dtpDate.Text2);
            if (sWhere != string.Empty)
            {
                sSQL = sSQL + " WHERE" + sWhere.Substring(4);
            }

            // One row per voucher header: detail debit and credit amounts are summed for each
            // midx.
            sSQL += " GROUP BY m.midx, m.ocode, m.dealdate, m.transseq";
            sSQL += " ORDER BY m.midx";

            if (m_dtTable_Trans != null)
                m_dtTable_Trans.Dispose();

            m_dtTable_Trans = GVar.Db.GetDataTable(sSQL);
            if (m_dtTable_Trans != null && m_dtTable_Trans.Rows.Count > 0)
            {
                // The API expects dates without hyphens, so the picker text in yyyy-MM-dd form is
                // passed as yyyyMMdd.
                m_dtTable_Trans_api = m_ModAmaranth10.LoadDataTable_TransList(this.dtpDate.Text1.Replace("-",""), this.dtpDate.Text2.Replace("-", ""));
                if (m_dtTable_Trans_api != null)
                {
                    DataTable dtInnerJoin = InnerJoinDataTables_Trans(m_dtTable_Trans, m_dtTable_Trans_api);
                    GVar.Db.CreateTablePrimaryKey(dtInnerJoin, new string[] { "midx" });

                    // The debit/credit flag is converted in the stored API table, not in the
                    // joined grid table. The joined table has no drcrFg column, so the converted
                    // text appears only when RefreshSheet_Trans_Det later reads
                    // m_dtTable_Trans_api.
                    foreach (DataRow dr in m_dtTable_Trans_api.Rows)
                    {
                        int iDrcrFg = GMod.ConvertToInt(dr["drcrFg"]);
                        if (iDrcrFg != 0)
                        {
                            dr["drcrFg"] = this.m_ModAmaranth10.GetdrcrFgString(iDrcrFg);
                        }
                    }


                    this.dataGrid_Trans.ItemsSource = dtInnerJoin;
                }
                else
                {
                    GVar.Db.CreateTablePrimaryKey(m_dtTable_Trans, new string[] { "midx" });
                    this.dataGrid_Trans.ItemsSource = m_dtTable_Trans;

                }
            }
            else
            {
                // When nothing is found, the detail grid is cleared too, so it does not keep
                // showing lines from an earlier query.
                this.dataGrid_Trans.ItemsSource = null;
                this.dataGrid_Trans_det.ItemsSource = null;
            }
        }
        /// <summary>
        /// Expects the hyphen-free date and sequence of an already sent voucher. An empty date or a
        /// sequence of zero or less, as unsent rows have, returns after the detail grid is cleared.
        /// It depends on m_dtTable_Trans_api from the last voucher query and shows nothing when
        /// that is null.
        /// </summary>
        private void RefreshSheet_Trans_Det(string _menuDt, int _menuSq)
        {

            this.dataGrid_Trans_det.ItemsSource = null;

            if (_menuDt == string.Empty)
            {
                return;
            }
            if (_menuSq <= 0)
            {
                return;
            }
            if (this.m_dtTable_Trans_api != null)
            {

                // The local account name for each API account code comes from the office's mapping
                // table joined to accounts.
                string sSQL = " SELECT a.acctcd, b.code, b.name";
                sSQL += " FROM amaranth10_accounts AS a";
                sSQL += " INNER JOIN accounts AS b ON a.account_code=b.code";
                sSQL += " WHERE a.ocode =" + GVar.LoginUser.OfficeCode.ToString();

                DataTable dtSubAcct = GVar.Db.GetDataTable(sSQL);
                // A left join on acctcd keeps every API line. When an API account has no local
                // mapping, table2 is null and AcctNm becomes an empty string.
                var combinedDetails = from table1 in m_dtTable_Trans_api.AsEnumerable()
                                      join table2 in dtSubAcct.AsEnumerable() on table1.Field<string>("acctcd") equals table2.Field<string>("acctcd") into joined
                                      from table2 in joined.DefaultIfEmpty()
                                      select new
                                      {
                                          menuDt = table1?.Field<string>("menuDt") ?? string.Empty,
                                          menuSq = table1?.Field<long?>("menuSq"),
                                          drcrFg = table1?.Field<string>("drcrFg") ?? string.Empty,
                                          AcctCd = table1?.Field<string>("acctCd") ?? string.Empty,
                                          AcctNm = table2?.Field<string>("name") ?? string.Empty,
                                          trCd = table1?.Field<string>("trCd") ?? string.Empty,
                                          trNm = table1?.Field<string>("trNm") ?? string.Empty,
                                          acctAm = table1?.Field<double?>("acctAm") ?? 0,
                                          rmkDc = table1?.Field<string>("rmkDc") ?? string.Empty,
                                          attrCd = table1?.Field<string>("attrCd") ?? string.Empty,
                                      };

                // menuSq is stored as int here. The API column is read as long? above, so
                // GMod.ConvertToInt converts it when each row is added.
                DataTable resultTable = new DataTable();
                resultTable.Columns.Add("menuDt", typeof(string));
                resultTable.Columns.Add("menuSq", typeof(int));
                resultTable.Columns.Add("drcrFg", typeof(string));
                resultTable.Columns.Add("acctCd", typeof(string));
                resultTable.Columns.Add("acctNm", typeof(string));
                resultTable.Columns.Add("trCd", typeof(string));
                resultTable.Columns.Add("trNm", typeof(string));
                resultTable.Columns.Add("acctAm", typeof(double));
                resultTable.Columns.Add("rmkDc", typeof(string));
                resultTable.Columns.Add("attrCd", typeof(string));

                // 결과를 DataTable로 변환
                foreach (var detail in combinedDetails)
                {
                    if (detail != null)
                    {
                        resultTable.Rows.Add(detail.menuDt, GMod.ConvertToInt(detail.menuSq), detail.drcrFg, detail.AcctCd, detail.AcctNm?.ToString() ?? "", detail.trCd, detail.trNm, detail.acctAm, detail.rmkDc, detail.attrCd);
                    }
                }
                // Filters all API lines down to the one voucher. With a date string yyyyMMdd and a
                // sequence of 3, the expression is menuDt='yyyyMMdd' AND menuSq=3. Matches are
                // copied to a new table and bound through its DefaultView.
                DataRow[] foundRows = resultTable.Select(string.Format("menuDt='{0}' AND menuSq={1}", _menuDt, _menuSq));
                if (foundRows.Length > 0)
                {
                    DataTable dtGrid = foundRows.CopyToDataTable();
                    this.dataGrid_Trans_det.ItemsSource = dtGrid.DefaultView;
                }
                else
                {
                    this.dataGrid_Trans_det.ItemsSource = null;
                }
            }
        }

        private string GetSqlSelect_Trans()
        {
            string sSQL = string.Empty;
            // The dealdate and transseq returned here form the key that InnerJoinDataTables_Trans
            // matches against the API's menuDt and menuSq.
            sSQL += "SELECT m.midx, m.ocode, m.dealdate, m.transseq,";
            sSQL += " sum(d.dr_amt) AS dramt, sum(d.cr_amt) AS cramt, sum(d.dr_amt) - sum(d.cr_amt) AS dfamt";
            sSQL += " FROM accountbook_m AS m";
            sSQL += " INNER JOIN accountbook_d AS d ON m.midx=d.midx";

            return sSQL;
        }

        /// <summary>
        /// A left outer join of the local account rows with the API accounts on the pair (acctCd,
        /// cocd), so local accounts with no API match still come out, with empty API fields. The
        /// rows are then filtered by the mapping-status combo and copied into a new untyped table.
        /// </summary>
        public DataTable InnerJoinDataTables_Account(DataTable dt1, DataTable dt2)
        {
            // LINQ을 사용하여 JOIN
            var queryResult = from table1 in m_dtTable_Account.AsEnumerable()
                              join table2 in m_dtTable_Account_api.AsEnumerable() on new { acctCd = table1.Field<string>("acctCd"), cocd = table1.Field<string>("cocd") } equals new { acctCd = table2.Field<string>("acctCd"), cocd = table2.Field<string>("cocd") } into grp
                              from table2 in grp.DefaultIfEmpty()
                              select new
                              {
                                     ocode = Convert.ToInt64(table1["ocode"]),
                                    account_code = (table1 != null && table1.Field<string>("account_code") != null ? table1.Field<string>("account_code") : ""),
                                    account_name =(table1 != null && table1.Field<string>("account_name") != null ? table1.Field<string>("account_name") : ""),
                                    cate_code =(table1 != null && table1.Field<string>("cate_code") != null ? table1.Field<string>("cate_code") : ""),
                                    cate_name=(table1 != null && table1.Field<string>("cate_name") != null ? table1.Field<string>("cate_name") : ""),
                                    balance_side=(table1 != null && table1.Field<string>("balance_side") != null ? table1.Field<string>("balance_side") : ""),
                                    remarks=(table1 != null && table1.Field<string>("remarks") != null ? table1.Field<string>("remarks") : ""),
                                    sum_code = (table1 != null && table1.Field<string>("sum_code") != null ? table1.Field<string>("sum_code") : ""),
                                    rel_code=(table1 != null && table1.Field<string>("rel_code") != null ? table1.Field<string>("rel_code") : ""),
                                    acctCd =(table2 != null && table2.Field<string>("acctCd") != null ? table2.Field<string>("acctCd") : ""),
                                    acctNm=(table2 != null && table2.Field<string>("acctNm") != null ? table2.Field<string>("acctNm") : ""),
                                    drcrFg = (table2 != null && table2.Field<string>("drcrFg") != null ? table2.Field<string>("drcrFg") : ""),
                                    subDisp=(table2 != null && table2.Field<string>("subDisp") != null ? table2.Field<string>("subDisp") : ""),
                                    subDispNm = (table2 != null && table2.Field<string>("subDispNm") != null ? table2.Field<string>("subDispNm") : ""),
                                    chFg=(table2 != null && table2.Field<string>("chFg") != null ? table2.Field<string>("chFg") : ""),
                                    chFgNm = (table2 != null && table2.Field<string>("chFgNm") != null ? table2.Field<string>("chFgNm") : ""),
                                    acctNmk=(table2 != null && table2.Field<string>("acctNmk") != null ? table2.Field<string>("acctNmk") : ""),
                                    groupCd =(table2 != null && table2.Field<string>("groupCd") != null ? table2.Field<string>("groupCd") : ""),
                                    groupNm = (table2 != null && table2.Field<string>("groupNm") != null ? table2.Field<string>("groupNm") : ""),
                                    budFg=(table2 != null && table2.Field<string>("budFg") != null ? table2.Field<string>("budFg") : ""),
                                    budFgNm = (table2 != null && table2.Field<string>("budFgNm") != null ? table2.Field<string>("budFgNm") : ""),
                                    attrFg=(table2 != null && table2.Field<string>("attrFg") != null ? table2.Field<string>("attrFg") : ""),
                                    attrFgNm = (table2 != null && table2.Field<string>("attrFgNm") != null ? table2.Field<string>("attrFgNm") : "")
                              };
            DataTable dt = new DataTable();
            dt.Columns.Add("ocode", typeof(int));
            dt.Columns.Add("account_code", typeof(string));
            dt.Columns.Add("account_name", typeof(string));
            dt.Columns.Add("cate_code", typeof(string));
            dt.Columns.Add("balance_side", typeof(string));
            dt.Columns.Add("remarks", typeof(string));
            dt.Columns.Add("sum_code", typeof(string));
            dt.Columns.Add("rel_code", typeof(string));
            dt.Columns.Add("acctCd", typeof(string));
            dt.Columns.Add("acctNm", typeof(string));
            dt.Columns.Add("drcrFg", typeof(string));
            dt.Columns.Add("subDisp", typeof(string));
            dt.Columns.Add("subDispNm", typeof(string));
            dt.Columns.Add("chFg", typeof(string));
            dt.Columns.Add("chFgNm", typeof(string));
            dt.Columns.Add("acctNmk", typeof(string));
            dt.Columns.Add("groupCd", typeof(string));
            dt.Columns.Add("groupNm", typeof(string));
            dt.Columns.Add("budFg", typeof(string));
            dt.Columns.Add("budFgNm", typeof(string));
            dt.Columns.Add("attrFg", typeof(string));
            dt.Columns.Add("attrFgNm", typeof(string));
            // 결과 출력
            foreach (var result in queryResult)
            {
                // Status index 1 keeps only unmapped rows (empty acctCd), index 2 keeps only
                // mapped rows, and index 0 keeps all rows.
                if (cmbStatus_Account.SelectedIndex == 1 && result.acctCd.ToString() != "")
                {
                    continue;
                }
                if (cmbStatus_Account.SelectedIndex == 2 && result.acctCd.ToString() == "")
                {
                    continue;
                }

                dt.Rows.Add(result.ocode, result.account_code.ToString(), result.account_name.ToString(), result.cate_code.ToString(), result.balance_side.ToString(), result.remarks.ToString(), result.sum_code.ToString(), result.rel_code.ToString(), result.acctCd.ToString(), result.acctNm.ToString(), result.drcrFg.ToString(), result.subDisp.ToString(), result.subDispNm.ToString(), result.chFg.ToString(), result.chFgNm.ToString(), result.acctNmk.ToString(), result.groupCd.ToString(), result.groupNm.ToString(), result.budFg.ToString(), result.budFgNm.ToString(), result.attrFg.ToString(), result.attrFgNm.ToString());
            }
            return dt;
        }
        /// <summary>
        /// Writes API account fields into a grid row given by its row handle. A handle of -1 does
        /// nothing. A null source row clears the mapped cells, and a non-null one copies each field
        /// as text.
        /// </summary>
        private void SetCurrentRowValue_Account(DataRow _curRow = null, int _iRow = -1)
        {
            if (_iRow == -1)
            {
                return;
            }
            if (_curRow == null)
            {
                dataGrid_Account.SetCellValue(_iRow, this.col1_acctCd, "");
                dataGrid_Account.SetCellValue(_iRow, this.col1_drcrFg, "");
                dataGrid_Account.SetCellValue(_iRow, this.col1_subDisp, "");
                dataGrid_Account.SetCellValue(_iRow, this.col1_subDispNm, "");
                dataGrid_Account.SetCellValue(_iRow, this.col1_chFg, "");
                dataGrid_Account.SetCellValue(_iRow, this.col1_chFgNm, "");
                dataGrid_Account.SetCellValue(_iRow, this.col1_groupCd, "");
                dataGrid_Account.SetCellValue(_iRow, this.col1_groupNm, "");
                dataGrid_Account.SetCellValue(_iRow, this.col1_budFg, "");
                dataGrid_Account.SetCellValue(_iRow, this.col1_budFgNm, "");
                dataGrid_Account.SetCellValue(_iRow, this.col1_attrFg, "");
                dataGrid_Account.SetCellValue(_iRow, this.col1_attrFgNm, "");

            }
            else
            {
                dataGrid_Account.SetCellValue(_iRow, this.col1_acctCd, _curRow["acctCd"].ToString());
                dataGrid_Account.SetCellValue(_iRow, this.col1_drcrFg, _curRow["drcrFg"].ToString());
                dataGrid_Account.SetCellValue(_iRow, this.col1_subDisp, _curRow["subDisp"].ToString());
                dataGrid_Account.SetCellValue(_iRow, this.col1_subDispNm, _curRow["subDispNm"].ToString());
                dataGrid_Account.SetCellValue(_iRow, this.col1_chFg, _curRow["chFg"].ToString());
                dataGrid_Account.SetCellValue(_iRow, this.col1_chFgNm, _curRow["chFgNm"].ToString());
                dataGrid_Account.SetCellValue(_iRow, this.col1_groupCd, _curRow["groupCd"].ToString());
                dataGrid_Account.SetCellValue(_iRow, this.col1_groupNm, _curRow["groupNm"].ToString());
                dataGrid_Account.SetCellValue(_iRow, this.col1_budFg, _curRow["budFg"].ToString());
                dataGrid_Account.SetCellValue(_iRow, this.col1_budFgNm, _curRow["budFgNm"].ToString());
                dataGrid_Account.SetCellValue(_iRow, this.col1_attrFg, _curRow["attrFg"].ToString());
                dataGrid_Account.SetCellValue(_iRow, this.col1_attrFgNm, _curRow["attrFgNm"].ToString());
            }
        }
        /// <summary>
        /// Left-joins local customers to API customers on the partner code with hyphens removed on
        /// both sides, so "12-34" matches "1234". Every local row is kept, API fields default to
        /// empty strings, and the mapping-status combo then filters the rows the same way as for
        /// accounts.
        /// </summary>
        public DataTable InnerJoinDataTables_Cust(DataTable dt1, DataTable dt2)
        {
            // LINQ을 사용하여 JOIN
            var queryResult = from table1 in dt1.AsEnumerable()
                              join table2 in dt2.AsEnumerable()
                                  on table1.Field<string>("trcd").ToString().Replace("-", "") equals table2.Field<string>("trcd").ToString().Replace("-", "")
                                  into grp
                              from table2 in grp.DefaultIfEmpty()
                              select new
                              {
                                ocode= Convert.ToInt64(table1["ocode"]),
                                ccode= table1.Field<int?>("ccode") ?? 0,
                                code=table1.Field<string>("code") ?? "",
                                co_name=table1.Field<string>("co_name") ?? "",
                                comp_sn=table1.Field<string>("comp_sn") ?? "",
                                ps_name=table1.Field<string>("ps_name") ?? "",
                                biztype=table1.Field<sbyte?>("biztype") ?? 0,
                                biztype_name=table1.Field<string>("biztype_name") ?? "",
                                ccode_type=table1.Field<sbyte?>("ccode_type") ?? 0,
                                ccode_type_name=table1.Field<string>("ccode_type_name") ?? "",
                                trCd=table2?.Field<string>("trCd") ?? "",
                                trNm=table2?.Field<string>("trNm") ?? "",
                                trFg=table2?.Field<string>("trFg") ?? "",
                                jeonjaYn=table2?.Field<string>("jeonjaYn") ?? "",
                                attrNm=table2?.Field<string>("attrNm") ?? "",
                                regNb=table2?.Field<string>("regNb") ?? "",
                                pplNb=table2?.Field<string>("pplNb") ?? "",
                                ceoNm=table2?.Field<string>("ceoNm") ?? "",
                                business=table2?.Field<string>("business") ?? "",
                                jongmok=table2?.Field<string>("jongmok") ?? "",
                                zip=table2?.Field<string>("zip") ?? "",
                                divAddr1=table2?.Field<string>("divAddr1") ?? "",
                                addr2=table2?.Field<string>("addr2") ?? "",
                                tel=table2?.Field<string>("tel") ?? "",
                                fax=table2?.Field<string>("fax") ?? "",
                                homepage=table2?.Field<string>("homepage") ?? "",
                                email=table2?.Field<string>("email") ?? ""
                              };

            DataTable dt = new DataTable();
            dt.Columns.Add("ocode", typeof(int));
            dt.Columns.Add("ccode", typeof(string));
            dt.Columns.Add("code", typeof(string));
            dt.Columns.Add("co_name", typeof(string));
            dt.Columns.Add("comp_sn", typeof(string));
            dt.Columns.Add("ps_name", typeof(string));
            dt.Columns.Add("biztype", typeof(int));
            dt.Columns.Add("biztype_name", typeof(string));
            dt.Columns.Add("ccode_type", typeof(int));
            dt.Columns.Add("ccode_type_name", typeof(string));
            dt.Columns.Add("trCd", typeof(string));
            dt.Columns.Add("trNm", typeof(string));
            dt.Columns.Add("trFg", typeof(string));
            dt.Columns.Add("jeonjaYn", typeof(string));
            dt.Columns.Add("attrNm", typeof(string));
            dt.Columns.Add("regNb", typeof(string));
            dt.Columns.Add("pplNb", typeof(string));
            dt.Columns.Add("ceoNm", typeof(string));
            dt.Columns.Add("business", typeof(string));
            dt.Columns.Add("jongmok", typeof(string));
            dt.Columns.Add("zip", typeof(string));
            dt.Columns.Add("divAddr1", typeof(string));
            dt.Columns.Add("addr2", typeof(string));
            dt.Columns.Add("tel", typeof(string));
            dt.Columns.Add("fax", typeof(string));
            dt.Columns.Add("homepage", typeof(string));
            dt.Columns.Add("email", typeof(string));
            // 결과 출력
            foreach (var result in queryResult)
            {
                // Index 1 keeps only customers without a mapped partner code, and index 2 keeps
                // only mapped ones.
                if (cmbStatus_Cust.SelectedIndex == 1 && result.trCd.ToString() != "")
                {
                    continue;
                }
                if (cmbStatus_Cust.SelectedIndex == 2 && result.trCd.ToString() == "")
                {
                    continue;
                }

                dt.Rows.Add(result.ocode, result.ccode, result.code, result.co_name, result.comp_sn, result.ps_name, result.biztype, result.biztype_name, result.ccode_type, result.ccode_type_name, result.trCd, result.trNm, result.trFg, result.jeonjaYn, result.attrNm, result.regNb, result.pplNb, result.ceoNm, result.business, result.jongmok, result.zip, result.divAddr1, result.addr2, result.tel, result.fax, result.homepage, result.email);
            }
            return dt;
        }
        /// <summary>
        /// Same cell copy or clear as the account version, for the customer grid's mapped partner
        /// columns.
        /// </summary>
        private void SetCurrentRowValue_Cust(DataRow _curRow = null, int _iRow = -1)
        {
            if (_iRow == -1)
            {
                return;
            }
            if (_curRow == null)
            {
                dataGrid_Cust.SetCellValue(_iRow, this.col2_trCd, "");
                dataGrid_Cust.SetCellValue(_iRow, this.col2_trNm, "");
                dataGrid_Cust.SetCellValue(_iRow, this.col2_trFg, "");
                dataGrid_Cust.SetCellValue(_iRow, this.col2_jeonjaYn, "");
                dataGrid_Cust.SetCellValue(_iRow, this.col2_attrNm, "");
                dataGrid_Cust.SetCellValue(_iRow, this.col2_regNb, "");
                dataGrid_Cust.SetCellValue(_iRow, this.col2_pplNb, "");
                dataGrid_Cust.SetCellValue(_iRow, this.col2_ceoNm, "");
                dataGrid_Cust.SetCellValue(_iRow, this.col2_business, "");
                dataGrid_Cust.SetCellValue(_iRow, this.col2_jongmok, "");
                dataGrid_Cust.SetCellValue(_iRow, this.col2_zip, "");
                dataGrid_Cust.SetCellValue(_iRow, this.col2_divAddr1, "");
                dataGrid_Cust.SetCellValue(_iRow, this.col2_addr2, "");
                dataGrid_Cust.SetCellValue(_iRow, this.col2_tel, "");
                dataGrid_Cust.SetCellValue(_iRow, this.col2_fax, "");
                dataGrid_Cust.SetCellValue(_iRow, this.col2_homepage, "");
                dataGrid_Cust.SetCellValue(_iRow, this.col2_email, "");
                return;
            }
            else
            {
                dataGrid_Cust.SetCellValue(_iRow, this.col2_trCd, _curRow["trCd"].ToString());
                dataGrid_Cust.SetCellValue(_iRow, this.col2_trNm, _curRow["trNm"].ToString());
                dataGrid_Cust.SetCellValue(_iRow, this.col2_trFg, _curRow["trFg"].ToString());
                dataGrid_Cust.SetCellValue(_iRow, this.col2_jeonjaYn, _curRow["jeonjaYn"].ToString());
                dataGrid_Cust.SetCellValue(_iRow, this.col2_attrNm, _curRow["attrNm"].ToString());
                dataGrid_Cust.SetCellValue(_iRow, this.col2_regNb, _curRow["regNb"].ToString());
                dataGrid_Cust.SetCellValue(_iRow, this.col2_pplNb, _curRow["pplNb"].ToString());
                dataGrid_Cust.SetCellValue(_iRow, this.col2_ceoNm, _curRow["ceoNm"].ToString());
                dataGrid_Cust.SetCellValue(_iRow, this.col2_business, _curRow["business"].ToString());
                dataGrid_Cust.SetCellValue(_iRow, this.col2_jongmok, _curRow["jongmok"].ToString());
                dataGrid_Cust.SetCellValue(_iRow, this.col2_zip, _curRow["zip"].ToString());
                dataGrid_Cust.SetCellValue(_iRow, this.col2_divAddr1, _curRow["divAddr1"].ToString());
                dataGrid_Cust.SetCellValue(_iRow, this.col2_addr2, _curRow["addr2"].ToString());
                dataGrid_Cust.SetCellValue(_iRow, this.col2_tel, _curRow["tel"].ToString());
                dataGrid_Cust.SetCellValue(_iRow, this.col2_fax, _curRow["fax"].ToString());
                dataGrid_Cust.SetCellValue(_iRow, this.col2_homepage, _curRow["homepage"].ToString());
                dataGrid_Cust.SetCellValue(_iRow, this.col2_email, _curRow["email"].ToString());
            }
        }

        /// <summary>
        /// Matches each local voucher header to the API list by date and sequence. The local
        /// DateTime is formatted yyyyMMdd and the API menuDt has its hyphens removed, so both sides
        /// compare as plain yyyyMMdd text. The sequences compare as ints.
        /// </summary>
        public DataTable InnerJoinDataTables_Trans(DataTable dt1, DataTable dt2)
        {
            // LINQ을 사용하여 JOIN
            var queryResult = from table1 in dt1.AsEnumerable()
                              join table2 in dt2.AsEnumerable()
                                  on new { dealdate = table1.Field<DateTime>("dealdate").ToString("yyyyMMdd"), transseq = GMod.ConvertToInt(table1.Field<int?>("transseq")) } equals new { dealdate = table2.Field<string>("menuDt").ToString().Replace("-", ""), transseq = GMod.ConvertToInt(table2.Field<long?>("menuSq") ?? 0) }
                                  into grp
                              from table2 in grp.DefaultIfEmpty()
                              select new
                              {
                                  midx=table1.Field<int?>("midx") ?? 0,
                                  ocode = table1.Field<int?>("ocode") ?? 0,
                                  dealdate = table1.Field<DateTime>("dealdate").ToString("yyyyMMdd") ?? "",
                                  transseq=table1.Field<int?>("transseq") ?? 0,
                                  dramt=table1.Field<double?>("dramt" )?? 0,
                                  cramt =table1.Field<double?>("cramt") ?? 0,
                                  dfamt = table1.Field<double?>("dfamt") ?? 0,
                                  inDivCd=table2?.Field<string>("inDivCd") ?? "",
                                  menuDt=table2?.Field<string>("menuDt") ?? "",
                                  menuSq=table2?.Field<long?>("menuSq"),
                                  isuDt=table2?.Field<string>("isuDt") ?? "",
                                  isuSq=GMod.ConvertToInt(table2?.Field<long>("isuSq") ?? 0)
                              };

            DataTable dt = new DataTable();
            dt.Columns.Add("status", typeof(string));
            dt.Columns.Add("midx", typeof(int));
            dt.Columns.Add("ocode", typeof(int));
            dt.Columns.Add("dealdate", typeof(string));
            dt.Columns.Add("transseq", typeof(int));
            dt.Columns.Add("dramt", typeof(double));
            dt.Columns.Add("cramt", typeof(double));
            dt.Columns.Add("dfamt", typeof(double));
            dt.Columns.Add("inDivCd", typeof(string));
            dt.Columns.Add("menuDt", typeof(string));
            dt.Columns.Add("menuSq", typeof(int));
            dt.Columns.Add("isuDt", typeof(string));
            dt.Columns.Add("isuSq", typeof(int));
            // The left join can return several API rows for one voucher, so grouping by midx and
            // taking the first row leaves exactly one grid row per voucher.
            var groupedData = queryResult
                       .GroupBy(row => row.midx)
                       .Select(group => group.FirstOrDefault());
            // 결과 출력
            foreach (var result in groupedData)
            {
                // A voucher counts as sent only when it has a non-empty API date and a sequence
                // above zero. Status index 1 keeps sent vouchers and index 2 keeps unsent ones.
                string _status = "미전송";
                if (result.menuDt.ToString() != "" && GMod.ConvertToInt(result.menuSq) > 0)
                {
                    _status = "전송";
                }
                if (cmbStatus_Trans.SelectedIndex == 1 && _status == "미전송")
                {
                    continue;
                }
                if (cmbStatus_Trans.SelectedIndex == 2 && _status == "전송")
                {
                    continue;
                }
                // Dates are shown as yyyy-MM-dd. Handlers that pass them back to the module strip
                // the hyphens again.
                dt.Rows.Add(_status, result.midx, result.ocode, this.FormatDate(result.dealdate), result.transseq, result.dramt, result.cramt, result.dfamt, result.inDivCd, this.FormatDate(result.menuDt), result.menuSq, result.isuDt, result.isuSq);
            }
            return dt;
        }

        /// <summary>
        /// Printing covers only the account and customer tabs. On the voucher tab this does
        /// nothing.
        /// </summary>
        private void PrintMain()
        {
            switch (myTabCtrl.SelectedIndex)
            {
                case 0:
                    PrintAccount();
                    break;
                case 1:
                    PrintCust();
                    break;
            }

        }

        private void PrintAccount()
        {
            MjDataGridPrintContent printContent = new MjDataGridPrintContent();
            printContent.Header.Title = "계정과목 매핑정보";
            printContent.IsLandscape = true;
            this.dataGrid_Account.PrintDialog(printContent, false, null);
        }
        private void PrintCust()
        {
            MjDataGridPrintContent printContent = new MjDataGridPrintContent();
            printContent.Header.Title = "거래처 매핑정보";
            printContent.IsLandscape = true;
            this.dataGrid_Cust.PrintDialog(printContent, false, null);
        }

        /// <summary>
        /// Exports whichever of the three grids belongs to the active tab.
        /// </summary>
        private void ExcelMain()
        {
            switch (myTabCtrl.SelectedIndex)
            {
                case 0:
                    GMod.ExportToExcel(dataGrid_Account);
                    break;
                case 1:
                    GMod.ExportToExcel(dataGrid_Cust);
                    break;
                case 2:
                    GMod.ExportToExcel(dataGrid_Trans);
                    break;
            }
        }
        /// <summary>
        /// Adds one error row keyed by the source row's code1. An empty message is replaced by a
        /// default no-match text, and any other message gets the product name added in front. The
        /// source row must have code1 and pname columns.
        /// </summary>
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            DataRow nRowErr = m_dtTable_Err.NewRow();
            nRowErr["midx"] = _nRow["code1"].ToString();
            if (_sMsg == "")
            {
                _sMsg = "상품명 : [" + _nRow["pname"].ToString() + "] -  매핑가능한 상품이 없습니다.";
            }
            else
            {
                _sMsg = "상품명 : [" + _nRow["pname"].ToString() + "] - " + _sMsg;
            }
            nRowErr["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(nRowErr);
        }
        private void ShowErrDataTable(string _sMsg)
        {
            // Dialog mode 1 selects the column layout named in the existing comment. The error
            // table and a summary message are handed over before the dialog is shown modally.
            SLinkerErrDialog sLinkrErrDlg = new SLinkerErrDialog(1); // 1: 천년 상품코드 열(완제품 매핑 오류)
            sLinkrErrDlg.m_dtTable = m_dtTable_Err;
            sLinkrErrDlg.m_TotalMsg = _sMsg;
            sLinkrErrDlg.Owner = Owner;
            sLinkrErrDlg.ShowDialog();
        }

        #region UI 이벤트
        private void cmbHideData_Account_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means the first selection during load, so no setting is saved
            // and no query runs.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            m_cfgForm.SetValue("아마란스10_계정과목숨김자료조건변경", cmbHideData_Account.SelectedIndex.ToString());

            ControlsUtil.PerformClick(btnQuery);
        }
        private void cmbHideData_Cust_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            m_cfgForm.SetValue("아마란스10_거래처숨김자료조건변경", cmbHideData_Cust.SelectedIndex.ToString());

            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Acts only on Enter inside an active acctNm editor. When both the stored value and the
        /// typed value are empty, setting the editor to 1 and then back to empty marks the cell as
        /// edited, so Enter on an empty cell still starts validation and the search dialog.
        /// </summary>
        private void dataview_Account_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            if (this.dataGrid_Account.View.ActiveEditor == null) return;
            if (!new string[] { "acctNm" }.Contains(this.dataGrid_Account.CurrentColumn.FieldName)) return;
            string sOld = string.Empty;
            string sFoucused = string.Empty;
            if (dataGrid_Account.GetFocusedValue() != null) sOld = dataGrid_Account.GetFocusedValue().ToString();
            if (this.dataGrid_Account.View.ActiveEditor != null && this.dataGrid_Account.View.ActiveEditor.EditValue != null) sFoucused = this.dataGrid_Account.View.ActiveEditor.EditValue.ToString();
            if (sOld == string.Empty && sFoucused == string.Empty)
            {
                this.dataGrid_Account.View.ActiveEditor.EditValue = 1;
                this.dataGrid_Account.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        /// <summary>
        /// Validating the acctNm cell opens the API account search seeded with the typed text, and
        /// the chosen row is saved as this account's mapping. The API table is loaded lazily when
        /// no refresh has filled it.
        /// </summary>
        private void col_acctNm_Validate(object sender, GridCellValidationEventArgs e)
        {
            DataRowView nCurRow = (DataRowView)e.Row;

            if (this.m_dtTable_Account_api == null)
            {
                this.m_dtTable_Account_api = this.m_ModAmaranth10.LoadDataTable_Account();
            }

            string _find = e.Value == null ? string.Empty : e.Value.ToString();
            Amaranth10FindWindow f = new Amaranth10FindWindow("ACCOUNT", _find);
            f.Owner = Owner;
            f.m_dtTable = m_dtTable_Account_api;
            bool? ret = f.ShowDialog();
            // When the dialog is cancelled and the row was already mapped, the editor gets the
            // previous cell text back, so the old mapping name stays visible.
            if ((ret == null || ret == false))
            {
                if ((e.CellValue?.ToString() ?? "") != "")
                {
                    if ((nCurRow["acctCd"]?.ToString() ?? "") != "")
                    {
                        this.dataGrid_Account.View.ActiveEditor.EditValue = e.CellValue.ToString();
                    }
                }
                return;
            }
            // Confirming without a selected row closes the editor without saving anything.
            if (f.m_RetRow == null)
            {
                this.dataGrid_Account.View.HideEditor();
                return;
            }
            DataRow row = f.m_RetRow;

            // 담기
            if (this.m_ModAmaranth10.AccountSyncCheck(GVar.Db, GVar.LoginUser.OfficeCode, nCurRow["account_code"].ToString()))
            {
                this.m_ModAmaranth10.AccountSyncUpdate(GVar.Db, row, nCurRow["account_code"].ToString());
            }
            else
            {
                string CODE_P = this.dataGrid_Account.GetCellValue(e.RowHandle, this.col1_account_code).ToString();
                
                if(this.m_ModAmaranth10.AccountSyncInsert(GVar.Db, CODE_P, row["acctCd"].ToString(), 0) == false)
                {
                    this.dataGrid_Account.View.ActiveEditor.EditValue = string.Empty;
                }
            }

            // The row's API columns and name cell are filled from the chosen row without querying
            // again.
            SetCurrentRowValue_Account(row, e.RowHandle);
            this.dataGrid_Account.View.ActiveEditor.EditValue = row["acctNm"].ToString();
        }
        private void btnAccountSyncCheck_Click(object sender, RoutedEventArgs e)
        {
            // Auto-mapping needs a loaded, non-empty API account table and otherwise stops
            // silently. It goes through only the selected grid rows.
            if (MsgBox.ShowYesNo("선택한 회계 계정과목을 자동 매핑처리하시겠습니까?" + Environment.NewLine +
                "※ 천년 회계 계정과목의 [코드 + 00]와 동일한 더존 회계 계정과목의 [계정과목코드]로 처리" + Environment.NewLine +
                "(천년 계정과목명 '현금'의 계정과목코드 '10100'과 더존 회계과목코드 '1010000'을 매핑)", "회계 계정과목 매핑점검") == MessageBoxResult.No)
            {
                return;
            }

            int iResult = 0;
            if (this.m_dtTable_Account_api == null)
            {
                this.m_dtTable_Account_api = this.m_ModAmaranth10.LoadDataTable_Account();
            }

            if (this.m_dtTable_Account_api != null)
            {
                if (this.m_dtTable_Account_api.Rows.Count <= 0)
                {
                    return;
                }
            }
            else
            {
                return;
            }

            ProgressDialog frPrg = new ProgressDialog();
            frPrg.Show(System.Windows.Application.Current.MainWindow, "더존 계정과목 매핑중..");


            foreach (var item in dataGrid_Account.SelectedItems)
            {
                DataRow row = ((DataRowView)item).Row;
                frPrg.Increase();
                // Rows without a local account name are skipped. The debit label maps to API flag
                // "1" and any other label to "2".
                if (row["account_name"].ToString() == string.Empty)
                {
                    continue;
                }
                string sDrcrFg = string.Empty;
                if (row["balance_side"].ToString() == "차변")
                {
                    sDrcrFg = "1";
                }
                else
                {
                    sDrcrFg = "2";
                }

                // Single quotes in the name are doubled for the DataTable.Select expression. A
                // mapping is inserted, with flag 1, only when exactly one API account has the same
                // name and flag. No match, or more than one match, leaves the row unmapped.
                DataRow[] data = this.m_dtTable_Account_api.Select("acctNm='" + row["account_name"].ToString().Replace("'", "''") + "' AND drcrFg='" + sDrcrFg + "'");
                if (data.Length == 1)
                {
                    // 담기
                    if (this.m_ModAmaranth10.AccountSyncInsert(GVar.Db, row["account_code"].ToString(), data[0]["acctCd"].ToString(), 1) == true)
                    {
                        iResult += 1;
                    }
                }
            }
            frPrg.Close();
            // The grid is queried again only when at least one insert succeeded.
            if (iResult > 0)
            {
                RefreshSheet_Account();
            }
        }
        /// <summary>
        /// Same search-and-save flow as the account name cell, for customers: lazy API load, cancel
        /// restores an existing name, and the chosen partner is updated or inserted with flag 0 for
        /// this customer code.
        /// </summary>
        private void col2_trNm_Validate(object sender, GridCellValidationEventArgs e)
        {
            DataRowView nCurRow = (DataRowView)e.Row;

            if (this.m_dtTable_Cust_api == null)
            {
                this.m_dtTable_Cust_api = this.m_ModAmaranth10.LoadDataTable_Cust();
            }

            string _find = e.Value == null ? string.Empty : e.Value.ToString();
            Amaranth10FindWindow f = new Amaranth10FindWindow("CUST", _find);
            f.Owner = Owner;
            f.m_dtTable = m_dtTable_Cust_api;
            bool? ret = f.ShowDialog();
            if ((ret == null || ret == false))
            {
                if ((e.CellValue?.ToString() ?? "") != "")
                {
                    if ((nCurRow["trCd"]?.ToString() ?? "") != "")
                    {
                        this.dataGrid_Cust.View.ActiveEditor.EditValue = e.CellValue.ToString();
                    }
                }
                return;
            }
            if (f.m_RetRow == null)
            {
                this.dataGrid_Cust.View.HideEditor();
                return;
            }
            DataRow row = f.m_RetRow;

            // 담기
            string CODE_P = this.dataGrid_Cust.GetCellValue(e.RowHandle, this.col2_code).ToString();

            if (this.m_ModAmaranth10.CustSyncCheck(GVar.Db, GVar.LoginUser.OfficeCode, nCurRow["code"].ToString()))
            {
                this.m_ModAmaranth10.CustSyncUpdate(GVar.Db, row, nCurRow["code"].ToString());
            }
            else
            {
                if (this.m_ModAmaranth10.CustSyncInsert(GVar.Db, CODE_P, row["trCd"].ToString(), 0) == false)
                {
                    this.dataGrid_Cust.View.ActiveEditor.EditValue = string.Empty;
                }
            }

            SetCurrentRowValue_Cust(row, e.RowHandle);
            this.dataGrid_Cust.View.ActiveEditor.EditValue = row["trNm"].ToString();
        }
        /// <summary>
        /// Enter on an empty trNm editor gets the same forced edit as the account grid, so the
        /// partner search still opens.
        /// </summary>
        private void dataview_Cust_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            if (this.dataGrid_Cust.View.ActiveEditor == null) return;
            if (!new string[] { "trNm" }.Contains(this.dataGrid_Cust.CurrentColumn.FieldName)) return;
            string sOld = string.Empty;
            string sFoucused = string.Empty;
            if (dataGrid_Cust.GetFocusedValue() != null) sOld = dataGrid_Cust.GetFocusedValue().ToString();
            if (this.dataGrid_Cust.View.ActiveEditor != null && this.dataGrid_Cust.View.ActiveEditor.EditValue != null) sFoucused = this.dataGrid_Cust.View.ActiveEditor.EditValue.ToString();
            if (sOld == string.Empty && sFoucused == string.Empty)
            {
                this.dataGrid_Cust.View.ActiveEditor.EditValue = 1;
                this.dataGrid_Cust.View.ActiveEditor.EditValue = string.Empty;
            }

        }

        /// <summary>
        /// Auto-mapping matches the customer's business number, with hyphens removed and quotes
        /// doubled, against the API regNb. For example "123-45-67890" is looked up as "1234567890".
        /// Only a single exact match is inserted, with flag 1. Rows without a business number are
        /// skipped.
        /// </summary>
        private void btnCustSyncCheck_Click(object sender, RoutedEventArgs e)
        {
            if (MsgBox.ShowYesNo("선택한 거래처를 자동 매핑처리하시겠습니까?" + Environment.NewLine +
              "※ 천년 거래처정보의 [사업자번호]와 동일한 더존 거래처정보의 [사업자번호]로 처리" + Environment.NewLine +
              "※ 사업자번호에 포함된 하이픈(-) 값은 무시", "거래처 매핑점검") == MessageBoxResult.No)
            {
                return;
            }

            int iResult = 0;
            if (this.m_dtTable_Cust_api == null)
            {
                this.m_dtTable_Cust_api = this.m_ModAmaranth10.LoadDataTable_Cust();
            }

            if (this.m_dtTable_Cust_api != null)
            {
                if (this.m_dtTable_Cust_api.Rows.Count <= 0)
                {
                    return;
                }
            }
            else
            {
                return;
            }

            ProgressDialog frPrg = new ProgressDialog();
            frPrg.Show(System.Windows.Application.Current.MainWindow, "더존 거래처 매핑중..");


            foreach (var item in dataGrid_Cust.SelectedItems)
            {
                DataRow row = ((DataRowView)item).Row;
                frPrg.Increase();
                if (row["comp_sn"].ToString() == string.Empty)
                {
                    continue;
                }
                DataRow[] data = this.m_dtTable_Cust_api.Select("regNb='" + row["comp_sn"].ToString().Replace("-", "").Replace("'", "''") + "'");
                if (data.Length == 1)
                {
                    // 담기
                    if (this.m_ModAmaranth10.CustSyncInsert(GVar.Db, row["code"].ToString(), data[0]["trCd"].ToString(), 1) == true)
                    {
                        iResult += 1;
                    }
                }
            }
            // Here the grid is queried again before the progress dialog closes, while the account
            // handler closes the dialog first.
            if (iResult > 0)
            {
                RefreshSheet_Cust();
            }
            frPrg.Close();
        }

        /// <summary>
        /// Deletes the mapping for each selected customer by its office code and customer code. A
        /// loaded but empty API table stops the handler, but a null API table does not stop it.
        /// </summary>
        private void btnCustSyncDel_Click(object sender, RoutedEventArgs e)
        {
            if (MsgBox.ShowYesNo("선택한 거래처 매핑정보를 삭제하시겠습니까?", "거래처 매핑삭제") == MessageBoxResult.No)
            {
                return;
            }

            int iResult = 0;
            if (this.m_dtTable_Cust_api == null)
            {
                this.m_dtTable_Cust_api = this.m_ModAmaranth10.LoadDataTable_Cust();
            }

            if (this.m_dtTable_Cust_api != null)
            {
                if (this.m_dtTable_Cust_api.Rows.Count <= 0)
                {
                    return;
                }
            }

            ProgressDialog frPrg = new ProgressDialog();
            frPrg.Show(System.Windows.Application.Current.MainWindow, "더존 거래처매핑 삭제중..");


            foreach (var item in dataGrid_Cust.SelectedItems)
            {
                DataRow row = ((DataRowView)item).Row;
                frPrg.Increase();
                if (row["code"].ToString() == string.Empty)
                {
                    continue;
                }
                if (this.m_ModAmaranth10.CustSyncDel(GVar.Db, GMod.ConvertToInt(row["ocode"]), row["code"].ToString()))
                {
                    iResult += 1;
                }
            }
            if (iResult > 0)
            {
                RefreshSheet_Cust();
            }

            frPrg.Close();
        }

        /// <summary>
        /// Deletes the account mappings for the selected rows by office code and account code. As
        /// with customers, only a loaded empty API table stops it, and the grid is queried again
        /// when at least one delete succeeds.
        /// </summary>
        private void btnAccountSyncDel_Click(object sender, RoutedEventArgs e)
        {
            if (MsgBox.ShowYesNo("선택한 회계 계정과목 매핑정보를 삭제하시겠습니까?", "회계 계정과목 매핑삭제") == MessageBoxResult.No)
            {
                return;
            }

            int iResult = 0;
            if (this.m_dtTable_Account_api == null)
            {
                this.m_dtTable_Account_api = this.m_ModAmaranth10.LoadDataTable_Account();
            }

            if (this.m_dtTable_Account_api != null)
            {
                if (this.m_dtTable_Account_api.Rows.Count <= 0)
                {
                    return;
                }
            }

            ProgressDialog frPrg = new ProgressDialog();
            frPrg.Show(System.Windows.Application.Current.MainWindow, "더존 계정과목 매핑삭제중..");

            foreach (var item in dataGrid_Account.SelectedItems)
            {
                DataRow row = ((DataRowView)item).Row;
                frPrg.Increase();
                if (row["account_code"].ToString() == string.Empty)
                {
                    continue;
                }
                if (this.m_ModAmaranth10.AccountSyncDel(GVar.Db, GMod.ConvertToInt(row["ocode"]), row["account_code"].ToString()))
                {
                    iResult += 1;
                }
            }
            if (iResult > 0)
            {
                RefreshSheet_Account();
            }
            frPrg.Close();
        }

        /// <summary>
        /// Voucher panel counterpart of the docking handlers: it applies m_TransH again when
        /// docking starts.
        /// </summary>
        private void dockManager_Trans_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            if (this.m_TransH != "")
            {
                this.lap_Trans.ItemHeight = new GridLength(int.Parse(this.m_TransH), GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// Applies the recorded voucher panel height again when the panel auto-hides.
        /// </summary>
        private void dockManager_Trans_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e)
        {
            if (this.m_TransH != "")
            {
                this.lap_Trans.ItemHeight = new GridLength(int.Parse(this.m_TransH), GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// Records the voucher panel height only while the panel is visible.
        /// </summary>
        private void lap_Trans_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
            {
                if (!this.lap_Trans.IsHidden)
                {
                    this.m_TransH = ((int)e.NewSize.Height).ToString();
                }
            }
        }

        /// <summary>
        /// Sends each selected voucher by its midx through the module and counts the successes. The
        /// list is queried again when any send succeeded, and afterwards the module shows its own
        /// error table.
        /// </summary>
        private void btnTransSyncCheck_Click(object sender, RoutedEventArgs e)
        {
            if (MsgBox.ShowYesNo("선택한 회계전표를 더존으로 전송하시겠습니까?", "회계전표 전송") == MessageBoxResult.No)
            {
                return;
            }

            int iResult = 0;

            ProgressDialog frPrg = new ProgressDialog();
            frPrg.Show(System.Windows.Application.Current.MainWindow, "더존 회계전표 전송중..");

            foreach (var item in dataGrid_Trans.SelectedItems)
            {
                DataRow row = ((DataRowView)item).Row;
                frPrg.Increase();
                if (this.m_ModAmaranth10.TransInsert(GMod.ConvertToInt(row["midx"])))
                {
                    iResult += 1;
                }
            }
            if (iResult > 0)
            {
                RefreshSheet_Trans();
            }
            frPrg.Close();
            this.m_ModAmaranth10.ShowErrDataTable(Owner);
        }

        private void btnTransSyncDel_Click(object sender, RoutedEventArgs e)
        {
            if (MsgBox.ShowYesNo("선택한 회계전표의 전송내역을 삭제하시겠습니까?", "회계전표 삭제") == MessageBoxResult.No)
            {
                return;
            }

            int iResult = 0;
            ProgressDialog frPrg = new ProgressDialog();
            frPrg.Show(System.Windows.Application.Current.MainWindow, "더존 회계전표 전송내역 삭제중..");

            foreach (var item in dataGrid_Trans.SelectedItems)
            {
                DataRow row = ((DataRowView)item).Row;
                frPrg.Increase();
                // Only vouchers with an API date or sequence are deleted. The date from the grid
                // has its hyphens stripped before it is passed along with midx and the local
                // transseq.
                if (row["menuDt"].ToString() != string.Empty || GMod.ConvertToInt(row["menuSq"]) > 0)
                {
                    if (this.m_ModAmaranth10.TransDEL(row["midx"].ToString(), row["menuDt"].ToString().Replace("-", ""), row["transseq"].ToString()))
                    {
                        iResult += 1;
                    }
                }
            }
            if (iResult > 0)
            {
                RefreshSheet_Trans();
            }
            frPrg.Close();
            this.m_ModAmaranth10.ShowErrDataTable(Owner);

        }
        #endregion
        private void dataview_Trans_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }
        /// <summary>
        /// Enter in the account search box runs the query and marks the key as handled, so the key
        /// goes no further.
        /// </summary>
        private void txtFind_Account_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Opens the shared find-setup popup next to its button.
        /// </summary>
        private void btnFindSetup_Account_Click(object sender, RoutedEventArgs e)
        {
            this.m_FindSetupWindow_Account.ShowDialog(this.btnFindSetup_Account, System.Windows.HorizontalAlignment.Center);
        }

        private void txtFind_Cust_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void btnFindSetup_Cust_Click(object sender, RoutedEventArgs e)
        {
            this.m_FindSetupWindow_Cust.ShowDialog(this.btnFindSetup_Cust, System.Windows.HorizontalAlignment.Center);
        }

        /// <summary>
        /// A change with no routed event is ignored. Otherwise the detail grid reloads for the new
        /// row's API date without hyphens and its sequence, and unsent rows give an empty detail
        /// grid.
        /// </summary>
        private void dataGrid_Trans_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            if (e.RoutedEvent == null)
            {
                return;
            }

            DataRowView dtrData = e.NewItem as DataRowView;

            if (dtrData == null)
                return;

            RefreshSheet_Trans_Det(dtrData.Row["menuDt"].ToString().Replace("-", ""), GMod.ConvertToInt(dtrData.Row["menuSq"]));
        }

        /// <summary>
        /// Only an 8-character value that parses as yyyyMMdd is reformatted, for example
        /// "20240131"-style text becomes "yyyy-MM-dd". Empty or other text is returned unchanged.
        /// </summary>
        private string FormatDate(string _sDate)
        {
            if (_sDate.Length == 8)
            { // 입력된 문자열의 길이가 8인지 확인
                if (DateTime.TryParseExact(_sDate, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out DateTime _date))
                { // yyyyMMdd 형식으로 파싱
                    return _date.ToString("yyyy-MM-dd"); // yyyy-MM-dd 형식으로 변환
                }
            }

            return _sDate; // 형식에 맞지 않으면 원래 문자열 반환
        }

        /// <summary>
        /// Saves the new transmission filter and runs the query through the button's Click event.
        /// The RemovedItems guard skips the initial selection made during load.
        /// </summary>
        private void cmbStatus_Trans_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            m_cfgForm.SetValue("전송여부_Trans", this.cmbStatus_Trans.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Saves the customer mapping filter and queries again once the user changes it.
        /// </summary>
        private void cmbStatus_Cust_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            m_cfgForm.SetValue("매핑여부_Cust", this.cmbStatus_Cust.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Saves the account mapping filter and queries again once the user changes it.
        /// </summary>
        private void cmbStatus_Account_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            m_cfgForm.SetValue("매핑여부_Account", this.cmbStatus_Account.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }
    }
}
