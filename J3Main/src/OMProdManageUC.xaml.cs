/*
 * Lists one store's products from several open markets, with one tab, one grid and one dock panel
 * per market, and shows for each product whether it is mapped to an internal product. It also lets
 * the user open a manual mapping dialog, delete mappings, or auto-map products by matching a store
 * SKU to the internal code1. Window_Loaded fills the office combo, prepares controls and grids,
 * and restores dock panel heights from the form config. SetTabDock then shows only the tabs
 * registered for the chosen office. Selecting a tab, and then a store in its store combo, sets
 * i_OmKey and i_SiteCatKey, and every later search, mapping and delete reads those two fields.
 * Searches dispatch on the tab index, mappings are written to the om_prod_sync and om_prod_link
 * tables, and on closing the dock heights, hidden flags and grid layouts are saved back.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjWpfForms;
using MjLib;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Bars;
using J3Main.Modules;
using J3Main.BaseClasses;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class OMProdManageUC : MdiChildCommon
    {
        #region Fields

        /// <summary>
        /// Theme name handed to the constructor; kept as given.
        /// </summary>
        private string sThemeName = string.Empty;
        /// <summary>
        /// Last search result of each market tab, bound as the grid's ItemsSource.
        /// RefreshSheet_Main sets all of them to null before every search, so a table only holds
        /// rows from the latest query of its own tab.
        /// </summary>
        private DataTable m_dtTable_Naver;
        private DataTable m_dtTable_Esm;
        private DataTable m_dtTable_11st;
        private DataTable m_dtTable_Interpark;
        private DataTable m_dtTable_Coupang;
        private DataTable m_dtTable_Obrora;
        /// <summary>
        /// Collects rows with "midx" and "msg" columns for the error dialog during manual and
        /// automatic mapping. It is null until InitControls_Main copies the Naver API's empty error
        /// table into it, so the mapping methods that clear it rely on Window_Loaded having run.
        /// </summary>
        private DataTable m_dtTable_Err;
        /// <summary>
        /// Per-user form settings, keyed by this class's name; dock heights and hidden flags are
        /// read from it on load and written to it on closing.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, keyed by the form config's ID, shared by every grid on this window
        /// through SetMjStyle.
        /// </summary>
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Shared singleton API modules; all searches and mapping lookups for their markets go
        /// through these instances.
        /// </summary>
        private ModNaverMarketApi m_modNaverApi;  
        private Mod11STMarketApi m_mod11stApi;
        private ModCoupangWingMarketApi m_modeCoupangApi;
        /// <summary>
        /// Cached Coupang mapping rows for the current store. Auto-mapping checks existing mappings
        /// against this cache rather than the database, so it is only as fresh as its last load.
        /// </summary>
        private DataTable m_mappingTable_coupang;
        /// <summary>
        /// Store key of the selected tab or store combo entry. It is passed as the om_key of
        /// om_prod_sync and to every API search and mapping lookup, and it is 0 when the selected
        /// tab has no Tag.
        /// </summary>
        private int i_OmKey;
        /// <summary>
        /// Site category derived from i_OmKey through GetSiteInfo(i_OmKey, 2). Auto-mapping and
        /// om_prod_link use it, and only the value 6 enables auto-mapping.
        /// </summary>
        private int i_SiteCatKey;

        /// <summary>
        /// Last visible height of each dock panel in whole pixels, as text. The
        /// DockItemStartDocking and DockItemHidden handlers put the panel back to this height, and
        /// an empty string means no restore.
        /// </summary>
        private string m_NaverH = string.Empty;
        private string m_EsmH = string.Empty;
        private string m_11stH = string.Empty;
        private string m_InterparkH = string.Empty;
        private string m_CoupangH = string.Empty;
        private string m_ObroraH = string.Empty;
        #endregion
        #region Definition

        /// <summary>
        /// The form config must be read before the grid config because the grid config is looked up
        /// by the form config's ID. The error table stays null here and is created in
        /// InitControls_Main.
        /// </summary>
        public OMProdManageUC(string _sThemeName)
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            sThemeName = _sThemeName;
            m_modNaverApi = ModNaverMarketApi.Instance;
            m_mod11stApi = Mod11STMarketApi.Instance;
            m_modeCoupangApi = ModCoupangWingMarketApi.Instance;
            m_dtTable_Err = null;
        }

        /// <summary>
        /// Order matters: the office combo must hold a value before SetTabDock parses its
        /// SelectedValue, and the store combos that SetTabDock indirectly fills need the status
        /// combos and grids already set up. If LoadedCommon fails, the window closes before any of
        /// this runs.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }
            // Both branches preselect the login user's office; only the second argument to
            // GetFillComboBoxData differs, depending on the AddonOfficesDirector setting.
            if (GVar.ConfigDB.AddonOfficesDirector)
                FillComboBoxUtil.Fill(cmbOfficeCategory, DbObject.OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            else
                FillComboBoxUtil.Fill(cmbOfficeCategory, DbObject.OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            // Admins get the office combo enabled; for other users its enabled state is left as
            // declared in the markup.
            if (GVar.LoginUser.IsAdmin)
            {
                cmbOfficeCategory.IsEnabled = true;
            }
            InitControls_Main();
            InitSpread_Main();
            dockFindSetting();
            SetTabDock();
        }

        /// <summary>
        /// The view permission is checked after the content is first rendered; on failure the
        /// window closes without a message.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth(GetType().Name, DbObject.AuthorityType.VIEW_OR_USE, _isShowMsg: false)) { Close(); return; }
        }

        /// <summary>
        /// CloseDockSetting writes the panel heights and hidden flags into m_cfgForm before
        /// ClosingCommon receives it, then every grid stores its own layout.
        /// </summary>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            CloseDockSetting();
            ClosingCommon(m_cfgForm);
            dataGrid_Naver.MjSaveLayout();
            dataGrid_Esm.MjSaveLayout();
            dataGrid_11st.MjSaveLayout();
            dataGrid_Interpark.MjSaveLayout();
            dataGrid_Coupang.MjSaveLayout();
            dataGrid_Obrora.MjSaveLayout();
        }
        /// <summary>
        /// Only unmodified Esc and F5 are handled, and both go through the buttons' PerformClick so
        /// the same click handlers run as for the mouse.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)                        // ESC            : Close
                    {
                        btnClose.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)                        // F5             : Search
                    {
                        btnQuery.PerformClick();
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion        

        #region Init

        /// <summary>
        /// Only the Naver, 11st and Coupang tabs have search controls to prepare; the error table
        /// copied here gives m_dtTable_Err the "midx" and "msg" columns the error helpers fill.
        /// </summary>
        private void InitControls_Main()
        {
            InitControls_Naver();
            InitControls_11st();
            InitControls_Coupang();
            m_dtTable_Err = m_modNaverApi.GetErrEmptyTable().Copy();
        }

        private void InitControls_Naver()
        {
            dtpDate_Naver.ToDay();
            // The status combo gets an "all" entry at the top; the date range is preset to today.
            FillComboBoxUtil.Fill(cmbProdStatus_Naver, DbObject.OmSiteKeyTable.GetFillComboBoxData_Code(1, 1), FillComboBoxUtil.TopItemType.ALL);
        }

        private void InitControls_11st()
        {
            dtpDate_11st.ToDay();
            FillComboBoxUtil.Fill(cmbProdStatus_11st, DbObject.OmSiteKeyTable.GetFillComboBoxData_Code(3, 0), FillComboBoxUtil.TopItemType.ALL);
        }

        private void InitControls_Coupang()
        {
            // RefreshSheet_Coupang treats a selected value of "-1" as no status filter.
            FillComboBoxUtil.Fill(cmbProdStatus_Coupang, DbObject.OmSiteKeyTable.GetFillComboBoxData_Code(6, 0), FillComboBoxUtil.TopItemType.ALL);
        }

        #endregion

        #region Spread
        /// <summary>
        /// Every grid gets the read-only VIEW style and the shared grid config, so column layouts
        /// persist per user.
        /// </summary>
        private void InitSpread_Main()
        {
            InitSpread_Naver();
            InitSpread_Esm();
            InitSpread_11st();
            InitSpread_Interpark();
            InitSpread_Coupang();
            InitSpread_Obrora();
        }
        private void InitSpread_Naver()
        {
            dataGrid_Naver.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            // Price columns use the configured price decimal count and the quantity column uses
            // the quantity decimal count.
            dataGrid_Naver.SetColumnTypeNumber("salePrice", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            dataGrid_Naver.SetColumnTypeNumber("discountedPrice", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            dataGrid_Naver.SetColumnTypeNumber("stockQuantity", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
        }
        private void InitSpread_Esm()
        {
            dataGrid_Esm.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
        }

        private void InitSpread_11st()
        {
            dataGrid_11st.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            // 콤보박스
            cmbstdPrdYn.ItemsSource = DbObject.OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 3, 1);
            // These grid combo columns translate stored codes into display text; their items come
            // from the site key table for site 3.
            cmbproxyYn.ItemsSource = DbObject.OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 3, 3);
            cmbcuponcheck.ItemsSource = DbObject.OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 3, 4);
            cmbgblDlvYn.ItemsSource = DbObject.OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 3, 5);

            dataGrid_11st.SetColumnTypeNumber("selPrc", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            dataGrid_11st.SetColumnTypeNumber("prdWght", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            
        }
        private void InitSpread_Interpark()
        {
            dataGrid_Interpark.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
        }

        private void InitSpread_Coupang()
        {
            dataGrid_Coupang.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
        }

        private void InitSpread_Obrora()
        {
            dataGrid_Obrora.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
        }
        #endregion

        #region DockSetting

        /// <summary>
        /// Each panel restores its height and auto-hide flag from the form config; CloseDockSetting
        /// writes the same keys back.
        /// </summary>
        private void dockFindSetting()
        {
            this.dockFindSetting_Naver();
            this.dockFindSetting_Esm();
            this.dockFindSetting_11st();
            this.dockFindSetting_Interpark();
            this.dockFindSetting_Coupang();
            this.dockFindSetting_Obrora();
        }

        /// <summary>
        /// On first use there is no stored value, so the panel gets 95 pixels and AutoHidden true.
        /// The stored height is also kept in m_NaverH so docking and hiding can restore it.
        /// int.Parse requires the stored value to be a whole number, which CloseDockSetting
        /// guarantees by writing truncated ints.
        /// </summary>
        private void dockFindSetting_Naver()
        {
            string sItemHeight = string.Empty;
            sItemHeight = this.m_cfgForm.GetValue("lap_Naver", "95");
            this.lap_Naver.ItemHeight = new System.Windows.GridLength(int.Parse(sItemHeight), System.Windows.GridUnitType.Pixel);
            this.m_NaverH = sItemHeight;
            if (m_cfgForm.GetValue("lap_Naver_Hidden", "1") == "1") this.lap_Naver.AutoHidden = true;
            else this.lap_Naver.AutoHidden = false;
        }

        /// <summary>
        /// Same pattern as the Naver panel, with a default height of 80 pixels.
        /// </summary>
        private void dockFindSetting_Esm()
        {
            string sItemHeight = string.Empty;
            sItemHeight = this.m_cfgForm.GetValue("lap_Esm", "80");
            this.lap_Esm.ItemHeight = new System.Windows.GridLength(int.Parse(sItemHeight), System.Windows.GridUnitType.Pixel);
            this.m_EsmH = sItemHeight;
            if (m_cfgForm.GetValue("lap_Esm_Hidden", "1") == "1") this.lap_Esm.AutoHidden = true;
            else this.lap_Esm.AutoHidden = false;
        }

        /// <summary>
        /// Same pattern as the Naver panel, with a default height of 95 pixels.
        /// </summary>
        private void dockFindSetting_11st()
        {
            string sItemHeight = string.Empty;
            sItemHeight = this.m_cfgForm.GetValue("lap_11st", "95");
            this.lap_11st.ItemHeight = new System.Windows.GridLength(int.Parse(sItemHeight), System.Windows.GridUnitType.Pixel);
            this.m_11stH = sItemHeight;
            if (m_cfgForm.GetValue("lap_11st_Hidden", "1") == "1") this.lap_11st.AutoHidden = true;
            else this.lap_11st.AutoHidden = false;
        }

        /// <summary>
        /// Same pattern with an 80-pixel default.
        /// </summary>
        private void dockFindSetting_Interpark()
        {
            string sItemHeight = string.Empty;
            sItemHeight = this.m_cfgForm.GetValue("lap_Interpark", "80");
            this.lap_Interpark.ItemHeight = new System.Windows.GridLength(int.Parse(sItemHeight), System.Windows.GridUnitType.Pixel);
            this.m_InterparkH = sItemHeight;
            if (m_cfgForm.GetValue("lap_Interpark_Hidden", "1") == "1") this.lap_Interpark.AutoHidden = true;
            else this.lap_Interpark.AutoHidden = false;
        }

        /// <summary>
        /// Same pattern with an 80-pixel default.
        /// </summary>
        private void dockFindSetting_Coupang()
        {
            string sItemHeight = string.Empty;
            sItemHeight = this.m_cfgForm.GetValue("lap_Coupang", "80");
            this.lap_Coupang.ItemHeight = new System.Windows.GridLength(int.Parse(sItemHeight), System.Windows.GridUnitType.Pixel);
            this.m_CoupangH = sItemHeight;
            if (m_cfgForm.GetValue("lap_Coupang_Hidden", "1") == "1") this.lap_Coupang.AutoHidden = true;
            else this.lap_Coupang.AutoHidden = false;
        }

        /// <summary>
        /// Same pattern with an 80-pixel default.
        /// </summary>
        private void dockFindSetting_Obrora()
        {
            string sItemHeight = string.Empty;
            sItemHeight = this.m_cfgForm.GetValue("lap_Obrora", "80");
            this.lap_Obrora.ItemHeight = new System.Windows.GridLength(int.Parse(sItemHeight), System.Windows.GridUnitType.Pixel);
            this.m_ObroraH = sItemHeight;
            if (m_cfgForm.GetValue("lap_Obrora_Hidden", "1") == "1") this.lap_Obrora.AutoHidden = true;
            else this.lap_Obrora.AutoHidden = false;
        }

        /// <summary>
        /// Heights are truncated before saving, so a panel at 95.7 pixels is stored as "95" and
        /// reloads as 95. AutoHidden is stored as "1" or "0", matching the "1" test in the
        /// dockFindSetting methods.
        /// </summary>
        private void CloseDockSetting()
        {
            m_cfgForm.SetValue("lap_Naver", ((int)this.lap_Naver.ItemHeight.Value).ToString());
            m_cfgForm.SetValue("lap_Esm", ((int)this.lap_Esm.ItemHeight.Value).ToString());
            m_cfgForm.SetValue("lap_11st", ((int)this.lap_11st.ItemHeight.Value).ToString());
            m_cfgForm.SetValue("lap_Interpark", ((int)this.lap_Interpark.ItemHeight.Value).ToString());
            m_cfgForm.SetValue("lap_Coupang", ((int)this.lap_Coupang.ItemHeight.Value).ToString());
            m_cfgForm.SetValue("lap_Obrora", ((int)this.lap_Obrora.ItemHeight.Value).ToString());
            if (lap_Naver.AutoHidden) m_cfgForm.SetValue("lap_Naver_Hidden", "1");
            else m_cfgForm.SetValue("lap_Naver_Hidden", "0");
            if (lap_Esm.AutoHidden) m_cfgForm.SetValue("lap_Esm_Hidden", "1");
            else m_cfgForm.SetValue("lap_Esm_Hidden", "0");
            if (lap_11st.AutoHidden) m_cfgForm.SetValue("lap_11st_Hidden", "1");
            else m_cfgForm.SetValue("lap_11st_Hidden", "0");
            if (lap_Interpark.AutoHidden) m_cfgForm.SetValue("lap_Interpark_Hidden", "1");
            else m_cfgForm.SetValue("lap_Interpark_Hidden", "0");
            if (lap_Coupang.AutoHidden) m_cfgForm.SetValue("lap_Coupang_Hidden", "1");
            else m_cfgForm.SetValue("lap_Coupang_Hidden", "0");
            if (lap_Obrora.AutoHidden) m_cfgForm.SetValue("lap_Obrora_Hidden", "1");
            else m_cfgForm.SetValue("lap_Obrora_Hidden", "0");
        }
        #endregion

        #region Evnets
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet_Main();
        }
        #endregion

        #region Refresh


        /// <summary>
        /// Tabs 1, 3 and 5 only show a "in preparation" message and leave their grids bound to
        /// whatever they held. Because m_dtTable_Coupang is null after this method,
        /// RefreshSheet_Coupang always builds a new table from the first page.
        /// </summary>
        private void RefreshSheet_Main()
        {
            m_dtTable_Naver = null;
            m_dtTable_Esm = null;
            m_dtTable_11st = null;
            m_dtTable_Interpark = null;
            m_dtTable_Coupang = null;
            m_dtTable_Obrora = null;
            // The case labels are tab indexes, which follow the order of the TabItems in XAML:
            // Naver, ESM, 11st, Interpark, Coupang, Obrora.
            switch (myTabCtrl.SelectedIndex.ToString())
            {
                case "0":
                    RefreshSheet_Naver();
                    break;
                case "1":
                    MessageBox.Show("준비중입니다...", "확인");
                    break;
                case "2":
                    RefreshSheet_11st();
                    break;
                case "3":
                    MessageBox.Show("준비중입니다...", "확인");
                    break;
                case "4":
                    RefreshSheet_Coupang();
                    break;
                case "5":
                    MessageBox.Show("준비중입니다...", "확인");
                    break;
            }
        }

        /// <summary>
        /// Date type index 0 searches without a date range, so the user is asked to confirm first.
        /// A missing or zero store key stops the search with a message before any API call.
        /// </summary>
        private void RefreshSheet_Naver()
        {
            if (cmbDateType_Naver.SelectedIndex == 0)
            {
                if (MsgBox.ShowYesNo("조회구분을 전체로 선택하여 조회할 시 속도저하될 수 있습니다.\r\n계속 진행 하시겠습니까?") == MessageBoxResult.No) return;
            }
            if (cmbStoreName_Naver.SelectedValue == null || GMod.ConvertToInt(cmbStoreName_Naver.SelectedValue) == 0)
            {
                MessageBox.Show("오픈마켓 key값을 가져오지 못하였습니다.\n설정을 확인하여 주십시오.", "확인");
                return;
            }
            // Key type index 0 gives search type 1 and index 1 gives 3; any other index leaves 0.
            // An empty code box forces type 1, so key type 1 with no code also searches as type 1.
            int iCombo = 0;
            if (cmbKeyType_Naver.SelectedIndex == 0)
                iCombo = 1;
            else if (cmbKeyType_Naver.SelectedIndex == 1)
                iCombo = 3;
            if (txtCode_Naver.Text == "")
                iCombo = 1;
            WaitDialog dlg = new WaitDialog(this.Owner, "상품 목록 조회중...");
            // The status combo's SelectedValue is passed as text, including the value of its "all"
            // entry.
            m_dtTable_Naver = m_modNaverApi.NaverTotalProdSearch(GVar.Db, cmbDateType_Naver.SelectedIndex, dtpDate_Naver.Text1, dtpDate_Naver.Text2, iCombo, txtCode_Naver.Text, cmbProdStatus_Naver.SelectedValue.ToString(), true, true, i_OmKey);
            if (m_dtTable_Naver != null && m_dtTable_Naver.Rows.Count > 0)
            {
                // mapping_yn is added only to a non-empty result, and each row's value comes from
                // a per-row lookup keyed by channelProductNo and the current store, so large
                // results cost one lookup per product.
                m_dtTable_Naver.Columns.Add("mapping_yn");
                foreach (DataRow nRow in m_dtTable_Naver.Rows)
                {
                    string _mapping_yn = string.Empty;
                    string _sChaCode = string.Empty;

                    // OMProdManageUC에서 그리드에 출력할 스토어 상품코드 기중은  channelProductNo이다 (즉 기존 라인인 originProductNo 제품당 번호 기중이 아님)
                    _sChaCode = nRow["channelProductNo"].ToString();
                    m_modNaverApi.GetProdMappingYn(_sChaCode, iCombo, out _mapping_yn, i_OmKey);
                    nRow["mapping_yn"] = _mapping_yn;
                }
                // The key is set after the loop; it lets rows be found by originProductNo, while
                // mapping state is keyed by channelProductNo.
                GVar.Db.CreateTablePrimaryKey(m_dtTable_Naver, "originProductNo");
            }

            // The grid is rebound even to a null or empty result, which clears the previous rows.
            dataGrid_Naver.ItemsSource = m_dtTable_Naver;
            if (m_dtTable_Naver == null || m_dtTable_Naver.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
                dataGrid_Naver.View.Focus();
            }
            dlg.Close();
        }
        #endregion

        /// <summary>
        /// RemovedItems is empty when the combo is first filled, so only a real office change
        /// rebuilds the tabs.
        /// </summary>
        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return; // 값이 변하지 않은 경우
            SetTabDock();
        }


        /// <summary>
        /// Hides every tab and panel, then shows one for each site key row registered for the
        /// office and stores that row's "code" in the tab's Tag, which myTabCtrl_SelectionChanged
        /// parses into i_OmKey. If two rows share an omcode, the later row's code ends up in the
        /// Tag.
        /// </summary>
        private void SetTabDock()
        {
            ClearTabDock();
            // The office combo's SelectedValue must parse as an int; the returned table is copied
            // so the loop works on its own rows.
            DataTable dt = DbObject.OfficesTable.GetOmSiteKeyDataTable(int.Parse(cmbOfficeCategory.SelectedValue.ToString())).Copy();
            if (dt.Rows.Count > 0)
            {
                // Clearing the selection first makes the selection below a real change, so
                // myTabCtrl_SelectionChanged runs and sets the keys even when the same tab is
                // chosen again; the -1 itself is ignored by that handler.
                myTabCtrl.SelectedIndex = -1;
                // The first row's omcode picks the default tab, but only the Naver, 11st and
                // Coupang cases select one; if the first row is for another market, the fallback
                // after the loop selects index 0.
                int defaultOmCode = GMod.ConvertToInt(dt.Rows[0]["omcode"].ToString());
                foreach (DataRow nRow in dt.Rows)
                {
                    int iOmCode = int.Parse(nRow["omcode"].ToString());
                    switch (iOmCode)
                    {
                        case 1: // 네이버
                            TabNaver.Visibility = Visibility.Visible;
                            dckNaver.Visibility = Visibility.Visible;
                            TabNaver.Tag = nRow["code"].ToString();
                            if(defaultOmCode == iOmCode)
                                myTabCtrl.SelectedItem = TabNaver;
                            break;

                        case 2:  // 지마켓
                            TabEsm.Visibility = Visibility.Visible;
                            dckEsm.Visibility = Visibility.Visible;
                            TabEsm.Tag = nRow["code"].ToString();
                            break;

                        case 3: // 11번가
                            Tab11st.Visibility = Visibility.Visible;
                            dck11st.Visibility = Visibility.Visible;
                            Tab11st.Tag = nRow["code"].ToString();
                            if (defaultOmCode == iOmCode)
                                myTabCtrl.SelectedItem = Tab11st;
                            break;

                        case 4: // 인터파크
                            TabInterpark.Visibility = Visibility.Visible;
                            dckInterpark.Visibility = Visibility.Visible;
                            TabInterpark.Tag = nRow["code"].ToString();
                            break;

                        case 6: // 쿠팡
                            TabCoupang.Visibility = Visibility.Visible;
                            dckCoupang.Visibility = Visibility.Visible;
                            TabCoupang.Tag = nRow["code"].ToString();
                            // The Coupang mapping table is cached when the tab is set up. Refresh
                            // reloads it for the searched store, auto-mapping reads this cache, and
                            // ProductOptionView_Coupang reloads it after manual mapping.
                            m_mappingTable_coupang = m_modeCoupangApi.GetMappingDataSync(GVar.Db, int.Parse(TabCoupang.Tag.ToString()));
                            if (defaultOmCode == iOmCode)
                                myTabCtrl.SelectedItem = TabCoupang;
                            break;

                        case 7: // 롯데ON
                            TabObrora.Visibility = Visibility.Visible;
                            dckObrora.Visibility = Visibility.Visible;
                            TabObrora.Tag = nRow["code"].ToString();
                            break;

                        default:
                            break;
                    }
                }
                // Reached when no case above selected a tab, for example when the first row's
                // omcode is 2, 4 or 7.
                if (myTabCtrl.SelectedItem == null)
                    myTabCtrl.SelectedIndex = 0;
            }
            else
            {
                // With no rows every tab stays collapsed and i_OmKey and i_SiteCatKey keep their
                // previous values.
                MessageBox.Show("해당 사업장에 등록된 쇼핑몰 정보가 없습니다.");
                return;
            }
        }

        /// <summary>
        /// An empty Tag makes myTabCtrl_SelectionChanged set i_OmKey and i_SiteCatKey to 0 for that
        /// tab.
        /// </summary>
        private void ClearTabDock()
        {
            // Naver
            TabNaver.Visibility = Visibility.Collapsed;
            dckNaver.Visibility = Visibility.Collapsed;
            TabNaver.Tag = string.Empty;

            // Esm
            TabEsm.Visibility = Visibility.Collapsed;
            dckEsm.Visibility = Visibility.Collapsed;
            TabEsm.Tag = string.Empty;

            // 11st
            Tab11st.Visibility = Visibility.Collapsed;
            dck11st.Visibility = Visibility.Collapsed;
            Tab11st.Tag = string.Empty;

            // Interpark
            TabInterpark.Visibility = Visibility.Collapsed;
            dckInterpark.Visibility = Visibility.Collapsed;
            TabInterpark.Tag = string.Empty;

            // Coupang
            TabCoupang.Visibility = Visibility.Collapsed;
            dckCoupang.Visibility = Visibility.Collapsed;
            TabCoupang.Tag = string.Empty;

            // Obrora
            TabObrora.Visibility = Visibility.Collapsed;
            dckObrora.Visibility = Visibility.Collapsed;
            TabObrora.Tag = string.Empty;
        }

        /// <summary>
        /// A real change of the date type reruns the current tab's search.
        /// </summary>
        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return; // 값이 변하지 않은 경우
            btnQuery.PerformClick();
        }

        /// <summary>
        /// Enter in the code box runs the search and stops the key from going further.
        /// </summary>
        private void txtCode_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    btnQuery.PerformClick();
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Only a change after the first fill reruns the search.
        /// </summary>
        private void cmbProdStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return; // 값이 변하지 않은 경우
            btnQuery.PerformClick();
        }

        /// <summary>
        /// SelectionChanged also bubbles up from grids and combo boxes inside the tabs, so only
        /// events raised by the tab control itself are handled.
        /// </summary>
        private void myTabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!e.Source.Equals(myTabCtrl)) return; // mydatagrid에서 발생한 이벤트는 무시
            if (myTabCtrl.SelectedIndex < 0 || e.AddedItems.Count == 0) return; // tab이 변하지 않은 경우
            if (myTabCtrl.SelectedItem != null && ((TabItem)myTabCtrl.SelectedItem).Tag != null && ((TabItem)myTabCtrl.SelectedItem).Tag.ToString() != "")
            {
                // The Tag holds the store key written by SetTabDock; the site category is then
                // looked up for it. SetTabCtrlSize may replace both with the store chosen in that
                // tab's store combo.
                i_OmKey = int.Parse(((TabItem)myTabCtrl.SelectedItem).Tag.ToString());
                i_SiteCatKey = int.Parse(DbObject.OmSiteKeyTable.GetSiteInfo(i_OmKey, 2));
            }
            else
            {
                i_OmKey = 0;
                i_SiteCatKey = 0;
            }
            SetTabCtrlSize();
        }

        /// <summary>
        /// Makes the selected tab's header 50 pixels high and the rest 30, then fills that tab's
        /// store combo. For tab indexes 1, 3 and 5 the locals stay the fresh instances created
        /// above, which are never shown, so the fill and visibility below do not reach the screen.
        /// </summary>
        private void SetTabCtrlSize()
        {
            MjComboBox cmbStoreName = new MjComboBox();
            DockPanel dplStoreName = new DockPanel();
            switch (myTabCtrl.SelectedIndex)
            {
                case 0:
                    TabNaver.Height = 50;
                    TabEsm.Height = 30;
                    Tab11st.Height = 30;
                    TabInterpark.Height = 30;
                    TabCoupang.Height = 30;
                    TabObrora.Height = 30;
                    cmbStoreName = this.cmbStoreName_Naver;
                    dplStoreName = this.dplStoreName_Naver;
                    break;
                case 1:
                    TabNaver.Height = 30;
                    TabEsm.Height = 50;
                    Tab11st.Height = 30;
                    TabInterpark.Height = 30;
                    TabCoupang.Height = 30;
                    TabObrora.Height = 30;
                    break;
                case 2:
                    TabNaver.Height = 30;
                    TabEsm.Height = 30;
                    Tab11st.Height = 50;
                    TabInterpark.Height = 30;
                    TabCoupang.Height = 30;
                    TabObrora.Height = 30;
                    cmbStoreName = this.cmbStoreName_11st;
                    dplStoreName = this.dplStoreName_11st;
                    break;
                case 3:
                    TabNaver.Height = 30;
                    TabEsm.Height = 30;
                    Tab11st.Height = 30;
                    TabInterpark.Height = 50;
                    TabCoupang.Height = 30;
                    TabObrora.Height = 30;
                    break;
                case 4:
                    TabNaver.Height = 30;
                    TabEsm.Height = 30;
                    Tab11st.Height = 30;
                    TabInterpark.Height = 30;
                    TabCoupang.Height = 50;
                    TabObrora.Height = 30;
                    cmbStoreName = this.cmbStoreName_Coupang;
                    dplStoreName = this.dplStoreName_Coupang;
                    break;
                case 5:
                    TabNaver.Height = 30;
                    TabEsm.Height = 30;
                    Tab11st.Height = 30;
                    TabInterpark.Height = 30;
                    TabCoupang.Height = 30;
                    TabObrora.Height = 50;
                    break;
            }

            // Nothing is filled when the site category is 0, which is the case for a tab without a
            // Tag.
            if (i_SiteCatKey > 0)
            {
                // Stores are listed for the current site category and office, preselecting the
                // login user's office code.
                FillComboBoxUtil.Fill(cmbStoreName, DbObject.OmSiteKeyTable.GetFillComboBoxData_StoreName(i_SiteCatKey, GMod.ConvertToInt(cmbOfficeCategory.SelectedValue)), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
                // The store picker panel is shown only when SiteDualChk is true for this site
                // category and office.
                if (DbObject.OmSiteKeyTable.SiteDualChk(i_SiteCatKey, GMod.ConvertToInt(cmbOfficeCategory.SelectedValue)))
                {
                    dplStoreName.Visibility = Visibility.Visible;
                }
                else
                {
                    dplStoreName.Visibility = Visibility.Collapsed;
                }
                if(cmbStoreName.SelectedValue != null)
                {
                    // A selected store overrides the tab's key: if the tab Tag gave store 12 and
                    // the combo preselects store 15, later searches use 15 and its site category.
                    i_OmKey = Convert.ToInt32(cmbStoreName.SelectedValue);
                    i_SiteCatKey = int.Parse(DbObject.OmSiteKeyTable.GetSiteInfo(i_OmKey, 2));
                }
                    
            }
        }

        /// <summary>
        /// All six dock managers share SetMenuState so their panel context menus look alike.
        /// </summary>
        private void dockManager_Naver_ShowingMenu(object sender, ShowingMenuEventArgs e)
        {
            ItemContextMenu menu = e.Menu as ItemContextMenu;
            SetMenuState(menu);
        }

        private void dockManager_Esm_ShowingMenu(object sender, ShowingMenuEventArgs e)
        {
            ItemContextMenu menu = e.Menu as ItemContextMenu;
            SetMenuState(menu);
        }

        private void dockManager_11st_ShowingMenu(object sender, ShowingMenuEventArgs e)
        {
            ItemContextMenu menu = e.Menu as ItemContextMenu;
            SetMenuState(menu);
        }

        private void dockManager_Interpark_ShowingMenu(object sender, ShowingMenuEventArgs e)
        {
            ItemContextMenu menu = e.Menu as ItemContextMenu;
            SetMenuState(menu);
        }

        private void dockManager_Coupang_ShowingMenu(object sender, ShowingMenuEventArgs e)
        {
            ItemContextMenu menu = e.Menu as ItemContextMenu;
            SetMenuState(menu);
        }

        private void dockManager_Obrora_ShowingMenu(object sender, ShowingMenuEventArgs e)
        {
            ItemContextMenu menu = e.Menu as ItemContextMenu;
            SetMenuState(menu);
        }

        /// <summary>
        /// When a panel starts docking, its height is reset to the last visible height recorded by
        /// the SizeChanged handler, if any.
        /// </summary>
        private void dockManager_Naver_DockItemStartDocking(object sender, ItemCancelEventArgs e)
        {
            if (m_NaverH != "") this.lap_Naver.ItemHeight = new System.Windows.GridLength(int.Parse(m_NaverH), System.Windows.GridUnitType.Pixel);
        }

        private void dockManager_Esm_DockItemStartDocking(object sender, ItemCancelEventArgs e)
        {
            if (m_EsmH != "") this.lap_Esm.ItemHeight = new System.Windows.GridLength(int.Parse(m_EsmH), System.Windows.GridUnitType.Pixel);
        }

        private void dockManager_11st_DockItemStartDocking(object sender, ItemCancelEventArgs e)
        {
            if (m_11stH != "") this.lap_11st.ItemHeight = new System.Windows.GridLength(int.Parse(m_11stH), System.Windows.GridUnitType.Pixel);
        }

        private void dockManager_Interpark_DockItemStartDocking(object sender, ItemCancelEventArgs e)
        {
            if (m_InterparkH != "") this.lap_Interpark.ItemHeight = new System.Windows.GridLength(int.Parse(m_InterparkH), System.Windows.GridUnitType.Pixel);
        }

        private void dockManager_Coupang_DockItemStartDocking(object sender, ItemCancelEventArgs e)
        {
            if (m_CoupangH != "") this.lap_Coupang.ItemHeight = new System.Windows.GridLength(int.Parse(m_CoupangH), System.Windows.GridUnitType.Pixel);
        }

        private void dockManager_Obrora_DockItemStartDocking(object sender, ItemCancelEventArgs e)
        {
            if (m_ObroraH != "") this.lap_Obrora.ItemHeight = new System.Windows.GridLength(int.Parse(m_ObroraH), System.Windows.GridUnitType.Pixel);
        }

        /// <summary>
        /// Hiding a panel also restores the recorded height so it reopens at the size it had while
        /// visible.
        /// </summary>
        private void dockManager_Naver_DockItemHidden(object sender, ItemEventArgs e)
        {
            if (m_NaverH != "") this.lap_Naver.ItemHeight = new System.Windows.GridLength(int.Parse(m_NaverH), System.Windows.GridUnitType.Pixel);
        }

        private void dockManager_Esm_DockItemHidden(object sender, ItemEventArgs e)
        {
            if (m_EsmH != "") this.lap_Esm.ItemHeight = new System.Windows.GridLength(int.Parse(m_EsmH), System.Windows.GridUnitType.Pixel);
        }

        private void dockManager_11st_DockItemHidden(object sender, ItemEventArgs e)
        {
            if (m_11stH != "") this.lap_11st.ItemHeight = new System.Windows.GridLength(int.Parse(m_11stH), System.Windows.GridUnitType.Pixel);
        }

        private void dockManager_Interpark_DockItemHidden(object sender, ItemEventArgs e)
        {
            if (m_InterparkH != "") this.lap_Interpark.ItemHeight = new System.Windows.GridLength(int.Parse(m_InterparkH), System.Windows.GridUnitType.Pixel);
        }

        private void dockManager_Coupang_DockItemHidden(object sender, ItemEventArgs e)
        {
            if (m_CoupangH != "") this.lap_Coupang.ItemHeight = new System.Windows.GridLength(int.Parse(m_CoupangH), System.Windows.GridUnitType.Pixel);
        }

        private void dockManager_Obrora_DockItemHidden(object sender, ItemEventArgs e)
        {
            if (m_ObroraH != "") this.lap_Obrora.ItemHeight = new System.Windows.GridLength(int.Parse(m_ObroraH), System.Windows.GridUnitType.Pixel);
        }

        /// <summary>
        /// Heights are recorded only while the panel is visible, so the collapse of an auto-hidden
        /// panel does not overwrite the remembered size.
        /// </summary>
        private void lap_Naver_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged && !lap_Naver.IsHidden)
            {
                // The height is kept in whole pixels, so the int.Parse in the dock handlers
                // also takes a fractional height such as 95.5.
                m_NaverH = ((int)e.NewSize.Height).ToString();
            }
        }

        private void lap_Esm_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged && !lap_Esm.IsHidden)
            {
                m_EsmH = ((int)e.NewSize.Height).ToString();
            }
        }

        private void lap_11st_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged && !lap_11st.IsHidden)
            {
                m_11stH = ((int)e.NewSize.Height).ToString();
            }
        }

        private void lap_Interpark_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged && !lap_Interpark.IsHidden)
            {
                m_InterparkH = ((int)e.NewSize.Height).ToString();
            }
        }

        private void lap_Coupang_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged && !lap_Coupang.IsHidden)
            {
                m_CoupangH = ((int)e.NewSize.Height).ToString();
            }
        }

        private void lap_Obrora_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged && !lap_Obrora.IsHidden)
            {
                m_ObroraH = ((int)e.NewSize.Height).ToString();
            }
        }

        /// <summary>
        /// Expects the dock context menu to have at least four links with check items at positions
        /// 0 and 2, which get new captions; positions 1 and 3 are hidden. A menu that is not an
        /// ItemContextMenu arrives as null and is left unchanged.
        /// </summary>
        private void SetMenuState(ItemContextMenu _Menu)
        {
            if (_Menu != null)
            {
                ((BarCheckItemLink)_Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[0]).Item.Content = Properties.Resources.Str03182;
                ((BarCheckItemLink)_Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[2]).Item.Content = Properties.Resources.Str04496;
                _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[1].IsVisible = false; // 도킹형태변경
                _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[3].IsVisible = false; // 창모양템플릿
            }
        }
        /// <summary>
        /// Only a left double-click opens manual mapping, through the mapping button so the same
        /// checks apply.
        /// </summary>
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left) return;
            btnMapping.PerformClick();
        }

        /// <summary>
        /// Opens the mapping dialog for one grid row and, after it closes, re-reads that product's
        /// mapping state and writes it into the row, so the grid updates without a new search.
        /// </summary>
        private void ProductOptionView_Naver(int _row)
        {
            if (_row < 0) return;
            DataRowView nRow = dataGrid_Naver.GetRow(_row) as DataRowView;
            if (nRow == null) return;
            string _sNaverPcode = string.Empty;           // 네이버 상품코드 : 통신용
            string _mapping_yn = string.Empty;
            string _sChaCode = string.Empty;              // 네이버 상품코드 : 리프레쉬용
            int _iPodType = 0;

            // Clearing the error table removes errors left from an earlier mapping run.
            m_dtTable_Err.Clear();

            if (cmbKeyType_Naver.SelectedIndex == 0)
            {
                _iPodType = 1;
                _sNaverPcode = nRow["channelProductNo"].ToString();
            }
            else
            {
                _iPodType = 3;
                _sNaverPcode = nRow["channelProductNo"].ToString();
            }

            // Same rule as RefreshSheet_Naver: an empty code box forces type 1.
            if (txtCode_Naver.Text == "")
                _iPodType = 1;

            // The dialog is modal and gets the row's channel and seller codes, the office, the
            // current store key and the site category; the code below runs only after it closes.
            new OMProdOptionUC { Owner = this.Owner, PCode = _sNaverPcode, Store_Naver_Info = { ChanelCode = nRow["channelProductNo"].ToString(), SellerCode = nRow["sellerManagementCode"].ToString(), iPodType = _iPodType }, Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString()), OmCode = i_OmKey, SiteKeyCode = i_SiteCatKey }.ShowDialog();

            if (_iPodType == 1)
            {
                _sChaCode = nRow.Row["channelProductNo"].ToString();
            }
            else
            {
                _sChaCode = nRow.Row["originProductNo"].ToString();
            }
            // The lookup key is channelProductNo whatever _iPodType is, the same key
            // RefreshSheet_Naver uses to fill mapping_yn.
            _sChaCode = nRow.Row["channelProductNo"].ToString();
            m_modNaverApi.GetProdMappingYn(_sChaCode, _iPodType, out _mapping_yn, i_OmKey);
            nRow.Row["mapping_yn"] = _mapping_yn;
        }

        /// <summary>
        /// The grid is chosen from the site category of i_OmKey: 1 is Naver, 3 is 11st, 6 is
        /// Coupang. Any other category, or an empty lookup result, stops with a message before
        /// anything is deleted.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            int _iOmSiteCode = i_OmKey;                                                                         // 삭제할 OM사이트코드
            string _siteName = DbObject.OmSiteKeyTable.GetSiteInfo(_iOmSiteCode, 2);                            // OM사이트 Key 값
            MjDataGrid g = null;
            if (_siteName == null || _siteName == "") { MessageBox.Show("사이트 정보를 다시 확인해주십시오", Properties.Resources.Str01055); return; }
            int _iOmCode = int.Parse(_siteName);                                                                // OM사이트코드
            switch (_iOmCode)
            {
                case 1:
                    g = dataGrid_Naver;
                    break;
                case 3:
                    g = dataGrid_11st;
                    break;
                case 6:
                    g = dataGrid_Coupang;
                    break;
            }
            if (g == null) { MessageBox.Show("사이트 정보를 다시 확인해주십시오", Properties.Resources.Str01055); return; }
            if (g.SelectedItems.Count == 0) { MessageBox.Show("삭제할 자료를 선택하여 주십시오!", Properties.Resources.Str01055); return; }
            this.Cursor = Cursors.Wait;
            DelSyncProd(_iOmSiteCode, _iOmCode);
            this.Cursor = Cursors.Arrow;
            g.View.Focus();
        }
        /// <summary>
        /// For each selected row of the grid chosen by iOmCode, deletes its om_prod_sync rows for
        /// this store and marks the row as unmapped; om_prod_link is not touched. Returns false
        /// when the user declines, when a row has no mapping, or when an exception is shown.
        /// </summary>
        private bool DelSyncProd(int iOmSiteCode, int iOmCode)
        {
            try
            {
                MjDataGrid g = null;
                string sSql = string.Empty;
                string sColName = string.Empty;

                int iCount = this.dataGrid_Naver.SelectedItems.Count;
                double dCount = double.Parse(iCount.ToString());//선택된 상품 수
                MjWpfForms.ProgressDialog dlg;

                if (MsgBox.ShowYesNo("선택된 상품의 매핑정보를 삭제하시겠습니까? \r\n매핑 옵션정보가 있는 상품의 경우 옵션정보가 전체 삭제됩니다.", Properties.Resources.Str01305) == MessageBoxResult.No) return false;
                dlg = new ProgressDialog();
                dlg.Show(Owner, "스토어 매핑 상품 삭제중...", dCount);

                // Each market keeps its store product code in a different column, which becomes
                // om_pcode in the queries.
                switch (iOmCode)
                {
                    case 1:
                        g = dataGrid_Naver;
                        sColName = "channelProductNo";
                        break;
                    case 3:
                        g = dataGrid_11st;
                        sColName = "prdNo";
                        break;
                    case 6:
                        g = dataGrid_Coupang;
                        sColName = "sellerProductId";
                        break;
                }
                foreach (object item in g.SelectedItems)
                {
                    DataRow nRow = ((DataRowView)item).Row;
                    // The code is passed through SqlText because it is embedded in a quoted SQL
                    // literal.
                    sSql = string.Format("SELECT * FROM {0} where om_key = {1} AND om_pcode = '{2}'", "om_prod_sync", iOmSiteCode, SqlText(nRow[sColName]));

                    // The first selected row without any sync row stops the whole run, but rows
                    // handled before it have already been deleted.
                    if (GVar.Db.ExecuteScalarObject(sSql) == null)
                    {
                        MessageBox.Show("선택된 상품의 매핑된 천년상품 정보가 없습니다.");
                        dlg.Close();
                        return false;
                    }

                    if (!string.IsNullOrEmpty(nRow[sColName].ToString()))
                    {
                        sSql = "DELETE FROM om_prod_sync";
                        sSql += " WHERE ";
                        sSql += " om_key = " + iOmSiteCode;
                        sSql += " AND om_pcode = '" + SqlText(nRow[sColName]) + "'";
                        // Only a delete that affected rows changes the grid cell to the unmapped
                        // text.
                        if (GVar.Db.ExecuteNonQuerySilent(sSql) > 0) nRow["mapping_yn"] = "미매핑";
                    }
                    dlg.Increase();
                }
                dlg.Close();
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Adds an error row keyed by originProductNo, prefixing the message with the product name
        /// from "o_pname"; an empty message is replaced by a generic mapping failure text.
        /// </summary>
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            DataRow nRow = m_dtTable_Err.NewRow();
            nRow["midx"] = _nRow["originProductNo"].ToString();
            if (_sMsg == "")
                _sMsg = "상품명 : [" + _nRow["o_pname"].ToString() + "] -  매핑 처리 중 오류가 발생했습니다.";
            else
                _sMsg = "상품명 : [" + _nRow["o_pname"].ToString() + "] - " + _sMsg;
            nRow["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(nRow);
        }

        /// <summary>
        /// Shows the collected errors in a modal dialog, with _sMsg as the summary line.
        /// </summary>
        private void ShowErrDataTable(string _sMsg)
        {
            new SLinkerErrDialog(4) { m_dtTable = m_dtTable_Err, m_TotalMsg = _sMsg, Owner = Owner }.ShowDialog();
        }

        /// <summary>
        /// The site category is taken from the selected tab's Tag rather than from i_OmKey, so it
        /// assumes a tab with a numeric Tag is selected. Only categories 1, 3 and 6 do anything.
        /// </summary>
        private void btnMapping_Click(object sender, RoutedEventArgs e)
        {
            string _siteName = DbObject.OmSiteKeyTable.GetSiteInfo(int.Parse(((TabItem)myTabCtrl.SelectedItem).Tag.ToString()), 2);
            if (_siteName == null || _siteName == "") {
                MessageBox.Show("사이트 정보를 다시 확인해주십시오", Properties.Resources.Str01055);
                return;
            }
            int _iOmCode = int.Parse(_siteName);                                                                // OM사이트코드
            int iRow;
            switch (_iOmCode)
            {
                case 1:
                    if (this.dataGrid_Naver.SelectedItems.Count == 0) {
                        MessageBox.Show("수동매핑 할 상품을 선택해 주십시오", Properties.Resources.Str01055);
                        return;
                    }
                    // The focused row is the one opened, which need not be one of the selected
                    // rows; a negative handle such as a group row is rejected.
                    iRow = this.dataGrid_Naver.View.FocusedRowHandle;
                    if (iRow < 0)
                    {
                        MessageBox.Show("수동매핑 할 상품을 선택해 주십시오", Properties.Resources.Str01055);
                        return;
                    }
                    ProductOptionView_Naver(iRow);
                    break;
                case 3:
                    if (this.dataGrid_11st.SelectedItems.Count == 0)
                    {
                        MessageBox.Show("수동매핑 할 상품을 선택해 주십시오", Properties.Resources.Str01055);
                        return;
                    }
                    iRow = this.dataGrid_11st.View.FocusedRowHandle;
                    if (iRow < 0)
                    {
                        MessageBox.Show("수동매핑 할 상품을 선택해 주십시오", Properties.Resources.Str01055);
                        return;
                    }
                    ProductOptionView_11st(iRow);
                    break;
                case 6:
                    if (this.dataGrid_Coupang.SelectedItems.Count == 0)
                    {
                        MessageBox.Show("수동매핑 할 상품을 선택해 주십시오", Properties.Resources.Str01055);
                        return;
                    }
                    iRow = this.dataGrid_Coupang.View.FocusedRowHandle;
                    if (iRow < 0)
                    {
                        MessageBox.Show("수동매핑 할 상품을 선택해 주십시오", Properties.Resources.Str01055);
                        return;
                    }
                    ProductOptionView_Coupang(iRow);
                    break;
            }
        }

        /// <summary>
        /// Same flow as RefreshSheet_Naver, without a wait dialog; the confirmation text notes that
        /// at most 500 products are returned.
        /// </summary>
        private void RefreshSheet_11st()
        {
            if (cmbDateType_11st.SelectedIndex == 0)
            {
                if (MsgBox.ShowYesNo("조회구분을 전체로 선택하여 조회할 시 속도저하될 수 있습니다.\r\n검색 시 상품목록은 최대500개까지 조회가능합니다.\r\n계속 진행 하시겠습니까?") == MessageBoxResult.No) return;
            }
            if (cmbStoreName_11st.SelectedValue == null || GMod.ConvertToInt(cmbStoreName_11st.SelectedValue) == 0)
            {
                MessageBox.Show("오픈마켓 key값을 가져오지 못하였습니다.\n설정을 확인하여 주십시오.", "확인");
                return;
            }
            int iCombo = 0;
            // Key type index 0 or 1 gives search type 2 and any other index gives 3; an empty code
            // box forces 1.
            if (cmbKeyType_11st.SelectedIndex == 0 || cmbKeyType_11st.SelectedIndex == 1 )
                iCombo = 2;
            else
                iCombo = 3;
            if (txtCode_11st.Text == "")
                iCombo = 1;
            m_dtTable_11st = m_mod11stApi.TotalProdSearch_11st(GVar.Db, cmbDateType_11st.SelectedIndex, dtpDate_11st.Text1, dtpDate_11st.Text2, iCombo, txtCode_11st.Text, cmbProdStatus_11st.SelectedValue.ToString(), true, true, i_OmKey);
            if (m_dtTable_11st != null && m_dtTable_11st.Rows.Count > 0)
            {
                m_dtTable_11st.Columns.Add("mapping_yn");
                foreach (DataRow nRow in m_dtTable_11st.Rows)
                {
                    string _mapping_yn = string.Empty;
                    string _s11stPcode = string.Empty;

                    _s11stPcode = nRow["prdNo"].ToString();
                    // Uses i_OmKey, the same store the products were fetched for.
                    m_mod11stApi.GetProdMappingYn(_s11stPcode, iCombo, out _mapping_yn, i_OmKey);
                    nRow["mapping_yn"] = _mapping_yn;
                }
                // After this, rows can be found by prdNo.
                GVar.Db.CreateTablePrimaryKey(m_dtTable_11st, "prdNo");
            }

            dataGrid_11st.ItemsSource = m_dtTable_11st;
            if (m_dtTable_11st == null || m_dtTable_11st.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
                dataGrid_11st.View.Focus();
            }
        }

        /// <summary>
        /// The event can fire during InitializeComponent before the status combo exists; key type 2
        /// disables the status filter.
        /// </summary>
        private void cmbKeyType_11st_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbProdStatus_11st == null) return; // comboBox 초기화가 끝나지 않은 경우
            if (cmbKeyType_11st.SelectedIndex == 2)
            {
                cmbProdStatus_11st.IsEnabled = false;
            }
            else
                cmbProdStatus_11st.IsEnabled = true;
        }

        /// <summary>
        /// Same flow as ProductOptionView_Naver for the 11st grid, passing only the product number,
        /// office, store and site category to the dialog.
        /// </summary>
        private void ProductOptionView_11st(int _row)
        {
            if (_row < 0) return;
            DataRowView nRow = dataGrid_11st.GetRow(_row) as DataRowView; // 마켓 데이터
            if (nRow == null) return;
            string _mapping_yn = string.Empty;
            string _s11stPcode = string.Empty;
            int _iProdType = 0;

            m_dtTable_Err.Clear();
            // This type follows the same rules as the search type in RefreshSheet_11st, so the
            // lookup after the dialog uses the same type as the search.
            if (cmbKeyType_11st.SelectedIndex == 0 || cmbKeyType_11st.SelectedIndex == 1)
            {
                _iProdType = 2;
            }
            else
            {
                _iProdType = 3;
            }
            if (txtCode_11st.Text == "")
                _iProdType = 1;

            new OMProdOptionUC { Owner = this.Owner, PCode = nRow["prdNo"].ToString(), Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString()), OmCode = i_OmKey, SiteKeyCode = i_SiteCatKey }.ShowDialog();
            
            _s11stPcode = nRow.Row["prdNo"].ToString();
            m_mod11stApi.GetProdMappingYn(_s11stPcode, _iProdType, out _mapping_yn, i_OmKey);
            nRow.Row["mapping_yn"] = _mapping_yn;
        }

        /// <summary>
        /// Searches all pages of the current store and marks each product from the mapping cache,
        /// which is reloaded here first. Any exception, including the no-rows message, is shown as
        /// an information box; the grid is bound afterwards in every case.
        /// </summary>
        private void RefreshSheet_Coupang()
        {
            if (cmbStoreName_Coupang.SelectedValue == null || GMod.ConvertToInt(cmbStoreName_Coupang.SelectedValue) == 0)
            {
                MessageBox.Show("오픈마켓 key값을 가져오지 못하였습니다.\n설정을 확인하여 주십시오.", "확인");
                return;
            }
            WaitDialog dlg = new WaitDialog(this.Owner, "상품 조회중...");
            try
            {
                int _iOmCode = i_OmKey;
                m_mappingTable_coupang = m_modeCoupangApi.GetMappingDataSync(GVar.Db, _iOmCode);
                // -1 is passed when no numeric ID is given; only key type 0 parses the code box
                // into it.
                long _lSellerProductId = -1;
                string _sSellerProductId = "";
                string _sStatus = "";
                string _sExternalVendorSku = "";
                string _sCodeInput = this.txtCode_Coupang.Text;
                if (_sCodeInput.Length > 0)
                {
                    switch (this.cmbKeyType_Coupang.SelectedIndex)
                    {
                        case 0:
                            // A non-numeric ID aborts the search through the catch block.
                            if (!long.TryParse(_sCodeInput, out _lSellerProductId)) throw new Exception("등록상품ID는 숫자만 넣어주세요.");
                            break;
                        case 1:
                            _sSellerProductId = _sCodeInput;
                            break;
                        case 2:
                            _sExternalVendorSku = _sCodeInput;
                            break;
                    }
                }
                // "-1" is treated as no status filter, so an empty status string is sent.
                if (this.cmbProdStatus_Coupang.SelectedValue.ToString() != "-1")
                {
                    _sStatus = this.cmbProdStatus_Coupang.SelectedValue.ToString();
                }

                if (m_dtTable_Coupang != null) m_dtTable_Coupang.Rows.Clear();
                string _sNextToken = string.Empty;
                // Each call returns one page and the token for the next one; the loop ends on an
                // empty token or an empty page.
                do
                {
                    DataTable dtResult = m_modeCoupangApi.ProdSearch(GVar.Db, true, _iOmCode, out _sNextToken, _lSellerProductId, _sSellerProductId, _sStatus, _sExternalVendorSku, "", _sNextToken);
                    if (dtResult == null || dtResult.Rows.Count == 0) break;
                    dtResult.Columns.Add("mapping_yn");
                    foreach (DataRow nRow in dtResult.Rows)
                    {
                        string _mapping_yn = string.Empty;
                        string _sPcode = nRow["sellerProductId"].ToString();                        
                        // Mapping state is decided from the cached mapping table, not a query per
                        // row.
                        m_modeCoupangApi.IsProductMapping(GVar.Db, _iOmCode, m_mappingTable_coupang, _sPcode, out _mapping_yn);
                        nRow["mapping_yn"] = _mapping_yn;
                    }
                    GVar.Db.CreateTablePrimaryKey(dtResult, "sellerProductId");
                    // The first page's table is adopted with its sellerProductId key, and later
                    // pages are copied in row by row. A sellerProductId repeated across pages
                    // violates that key and ends the search in the catch block.
                    if (m_dtTable_Coupang == null) m_dtTable_Coupang = dtResult;
                    else
                    {
                        for (int i = 0; i < dtResult.Rows.Count; i++)
                        {
                            DataRow dRow = m_dtTable_Coupang.NewRow();
                            dRow.ItemArray = dtResult.Rows[i].ItemArray;
                            m_dtTable_Coupang.Rows.Add(dRow);
                        }
                    }
                } while (!string.IsNullOrEmpty(_sNextToken));

                // An empty result is reported through the same catch block as other errors.
                if (m_dtTable_Coupang == null || m_dtTable_Coupang.Rows.Count == 0)
                    throw new Exception(Properties.Resources.MSG_ROWS_ZERO);
            }
            catch (Exception e)
            {
                MsgBox.ShowInformation(e.Message);
            }
            finally
            {
                dlg.Close();
            }
            dataGrid_Coupang.ItemsSource = m_dtTable_Coupang;
        }
        /// <summary>
        /// Opens the mapping dialog for one Coupang row, then reloads the whole mapping cache for
        /// the store, so both this row and later auto-mapping see the new mapping.
        /// </summary>
        private void ProductOptionView_Coupang(int _row)
        {
            if (_row < 0) return;
            DataRowView nRow = dataGrid_Coupang.GetRow(_row) as DataRowView; // 마켓 데이터
            if (nRow == null) return;
            int _iOmCode = i_OmKey;
            string _mapping_yn = string.Empty;
            string _sCoupangPcode = nRow["sellerProductId"].ToString();

            m_dtTable_Err.Clear();

            // The site category is looked up again for the store rather than taken from
            // i_SiteCatKey.
            new OMProdOptionUC { Owner = this.Owner, PCode = _sCoupangPcode, Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString()), OmCode = _iOmCode, SiteKeyCode = int.Parse(DbObject.OmSiteKeyTable.GetSiteInfo(_iOmCode, 2)) }.ShowDialog();
                        
            m_mappingTable_coupang = m_modeCoupangApi.GetMappingDataSync(GVar.Db, _iOmCode);
            m_modeCoupangApi.IsProductMapping(GVar.Db, _iOmCode, m_mappingTable_coupang, _sCoupangPcode, out _mapping_yn);
            nRow.Row["mapping_yn"] = _mapping_yn;
        }

        /// <summary>
        /// Only a real status change reruns the search.
        /// </summary>
        private void cmbProdStatus_Coupang_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return; // 값이 변하지 않은 경우
            btnQuery.PerformClick();
        }

        /// <summary>
        /// Enter in the Coupang code box runs the search.
        /// </summary>
        private void txtCode_Coupang_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    btnQuery.PerformClick();
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Only site category 6 can auto-map; the confirmation warns that only products with a
        /// seller product code registered are mapped, already mapped ones are skipped, and every
        /// product is checked.
        /// </summary>
        private void btnAutoMapping_Click(object sender, RoutedEventArgs e)
        {
            {
                string _sCode = string.Empty;
                if (i_SiteCatKey == 6) _sCode = "판매자상품코드"; // 쿠팡
                else
                {
                    MessageBox.Show("아직 준비중입니다.");
                    return;
                }
                if (MessageBox.Show(_sCode + "가 등록된 상품만 자동매핑이 가능합니다.\n기존에 매핑이 이미되어 있는 상품은 매핑되지 않습니다.\n모든 상품확인 작업이여서 작업시간이 오래 걸릴 수 있습니다.\n계속 진행하시겠습니까?", "상품 자동매핑", MessageBoxButton.YesNo) == MessageBoxResult.No) return;
                AutoMapping_Main();
            }
        }

        /// <summary>
        /// Auto-maps the rows from the last Coupang search, so a search must come first.
        /// </summary>
        private void AutoMapping_Main()
        {
            if (i_SiteCatKey == 6) AutoMapping("쿠팡", m_dtTable_Coupang);
        }

        /// <summary>
        /// For each searched product, fetches its details and options, matches each option's
        /// externalVendorSku against code1 of the office's internal products, and writes a mapping
        /// for every unmapped match. Errors are collected per product and the run goes on to the
        /// next product.
        /// </summary>
        private void AutoMapping(string _sSiteName, DataTable _dtTable)
        {
            if (_dtTable == null || _dtTable.Rows.Count == 0) { MessageBox.Show(_sSiteName + " 상품을 먼저 조회해주세요."); return; }

            // 천년몰 상품 목록 가져오기
            string _sSql = GetSqlSelect(i_SiteCatKey, i_OmKey);
            string _sWhere = string.Empty;
            _sWhere += " AND a.code <> 1";
            _sWhere += string.Format(" AND b.ocode = {0}", cmbOfficeCategory.SelectedValue);
            // _sWhere starts with " AND", and Substring(4) drops it: for office 5 the clause
            // becomes " WHERE a.code <> 1 AND b.ocode = 5".
            _sSql += " WHERE" + _sWhere.Substring(4);
            _sSql += " ORDER BY a.code";
            DataTable _dtGoods = GVar.Db.GetDataTable(_sSql, true, false);
            // Because the query is ordered by a.code, the deduplication keeps the lowest code for
            // each code1.
            RemoveDuplicateCode1Rows(_dtGoods);
            GVar.Db.CreateTablePrimaryKey(_dtGoods, "code1");
            double dCount = _dtTable.Rows.Count;

            // 로딩바
            m_dtTable_Err.Clear();
            MjWpfForms.ProgressDialog dlg = new MjWpfForms.ProgressDialog();
            dlg.Show(this.Owner, _sSiteName + " 상품 매핑중...", dCount);

            
            string _omPcode = "";
            string _omOpcode = "";
            DataRow _nGoodsDRow = null;
            DataTable _dtOmGoodsRD = null;
            DataTable _dtOmGoodsOptRD = null;
            DataTable _mappingTable = null;
            DataRow _nProdDRow;
            string _sOpName = "";
            string _sOpCode = "";
            DataRow _nGoodsOptDRow;
            int _iGoodsCode;
            int successCount = 0;
            int totalCount = 0;
            // Holds the mapped flag for the current option; it is only set for site category 6.
            bool _mapping_yn = false;
            bool bOption = false;
            // Only Coupang supplies a mapping table, which is the cache loaded by the search (or
            // by a later manual mapping).
            if (i_SiteCatKey == 6) _mappingTable = m_mappingTable_coupang;
            // dCount counts the searched products; a failure on one product is recorded with its
            // row index and the progress bar still advances.
            for (int i = 0; i < dCount; i++)
            {
                try
                {
                    _nProdDRow = _dtTable.Rows[i];
                    if (i_SiteCatKey == 6)
                    {
                        _omPcode = _nProdDRow["sellerProductId"].ToString();
                        _sOpName = _nProdDRow["sellerProductName"].ToString();
                    }

                    if (string.IsNullOrEmpty(_omPcode)) throw new Exception("상품ID를 찾을 수 없습니다.");

                    // 스토어 상세조회 Table
                    if (i_SiteCatKey == 6) _dtOmGoodsRD = m_modeCoupangApi.GetProdDetail(GVar.Db, false, i_OmKey, _omPcode);
                    // The detail table's first row is the source of the option list below.
                    if (_dtOmGoodsRD == null || _dtOmGoodsRD.Rows.Count == 0) throw new Exception("상품 상세 정보를 불러올 수 없습니다.");

                    // 스토어 상품 테이블
                    if (i_SiteCatKey == 6) _dtOmGoodsOptRD = m_modeCoupangApi.GetProdOptions(_dtOmGoodsRD.Rows[0]);
                    if (_dtOmGoodsOptRD == null || _dtOmGoodsOptRD.Rows.Count == 0) throw new Exception("매핑할 상품 정보를 불러올 수 없습니다.");

                    for (int j = 0; j < _dtOmGoodsOptRD.Rows.Count; j++)
                    {
                        _nGoodsOptDRow = _dtOmGoodsOptRD.Rows[j];
                        // An option with an empty o_opcode is treated as a product without
                        // options, and its name is shown without the option part.
                        bOption = string.IsNullOrEmpty(_nGoodsOptDRow["o_opcode"].ToString()) ? false : true;
                        _sOpName = bOption ? string.Format("{0} > {1}", _nGoodsOptDRow["o_pname"], _nGoodsOptDRow["o_opname"]) : string.Format("{0}", _nGoodsOptDRow["o_pname"]);

                        if (i_SiteCatKey == 6) _omOpcode = _nGoodsOptDRow["externalVendorSku"].ToString();

                        if (!string.IsNullOrEmpty(_omOpcode))
                        {
                            // Rows.Find works only because code1 was made the primary key of
                            // _dtGoods above. Rows with an empty or repeated code1 are dropped
                            // first, so creating that key does not fail.
                            _nGoodsDRow = _dtGoods.Rows.Find(_omOpcode);
                            if (_nGoodsDRow != null)
                            {
                                if (bOption) _sOpCode = _nGoodsOptDRow["o_opcode"].ToString();
                                else _sOpCode = "";
                                // The check uses _mappingTable as loaded before the loop, so
                                // mappings written earlier in this same run are not seen here;
                                // InsertSiteProductMapping's own check on the internal product
                                // catches those instead.
                                if (i_SiteCatKey == 6) _mapping_yn = m_modeCoupangApi.IsProductMapping(_mappingTable, _omPcode, _sOpCode);
                                if (!_mapping_yn)
                                {
                                    // totalCount counts mapping attempts, not products, so one
                                    // product with three matching options adds three.
                                    totalCount++;
                                    _iGoodsCode = GMod.ConvertToInt(_nGoodsDRow["code"]);
                                    // The sync row is written first and the link row only after it
                                    // succeeds; a refused sync row is logged as already mapped to
                                    // another product.
                                    if (InsertSiteProductMapping(i_OmKey, _iGoodsCode, _nGoodsOptDRow, bOption))
                                    {
                                        UpdateProdLink(i_SiteCatKey, _iGoodsCode, _nGoodsOptDRow, bOption);
                                        successCount++;
                                    }
                                    else SetAutoMappingErrDataTable(i, _nGoodsDRow["pname"].ToString(), "이미 다른 상품에 매핑되어 있습니다.");
                                }
                            }
                        }
                    }
                }
                catch (System.Exception e) { SetAutoMappingErrDataTable(i, _sOpName, e.Message); }
                dlg.Increase();
            }
            dlg.Close();
            // When every attempt succeeds, only a summary box is shown; otherwise the error dialog
            // lists the failures under the same summary. The search then reruns, which also
            // reloads the Coupang mapping cache.
            if (totalCount == successCount) MessageBox.Show("※ 총 " + totalCount + "건 중 " + successCount + "건 매핑 완료", Properties.Resources.Str01055);
            else ShowErrDataTable("※ 총 " + totalCount + "건 중 " + successCount + "건 매핑 완료");
            RefreshSheet_Main();
        }

        /// <summary>
        /// Removes rows whose code1 is empty or already seen, keeping the first occurrence. For
        /// code1 values A, "", A, B in that order, the rows kept are the first A and B.
        /// </summary>
        private static void RemoveDuplicateCode1Rows(DataTable _dt)
        {
            // Find on a keyed copy compares code1 the same way the primary key of _dt does, so
            // every row left has a distinct, non-empty code1.
            DataTable _dtKey = _dt.Clone();
            GVar.Db.CreateTablePrimaryKey(_dtKey, "code1");
            // i advances only when a row is kept, because RemoveAt shifts the next row into
            // position i.
            for (int i = 0; i < _dt.Rows.Count; )
            {
                object _oKey = _dt.Rows[i]["code1"];
                if (_oKey.ToString() == "" || _dtKey.Rows.Find(_oKey) != null) _dt.Rows.RemoveAt(i);
                else { _dtKey.ImportRow(_dt.Rows[i]); i++; }
            }
        }

        /// <summary>
        /// Selects internal products with their prices, their link row for the site category and
        /// their sync row for the store. The sync join also requires the link's option and product
        /// codes to match. The caller adds the WHERE and ORDER BY clauses.
        /// </summary>
        private string GetSqlSelect(int _iSiteCatKey, int _iOmCode)
        {
            string sSelect = string.Empty;
            sSelect = "SELECT" + " a.code, a.code1, a.code2,";
            sSelect += " a.name AS pname, a.norm,";
            sSelect += " b.buyprice, b.saleprice, ";
            sSelect += " ps.om_pcode, ps.om_opcode, ";
            sSelect += " ps.om_pname, ps.om_opname, ";
            sSelect += " c.om_pcode AS m_pcode, c.om_opcode AS m_opcode ";
            sSelect += " FROM product_m AS a";
            sSelect += " INNER JOIN product_d AS b ON a.code = b.pcode";
            sSelect += " LEFT JOIN om_prod_link AS c ON a.code = c.pcode AND c.om_key = " + _iSiteCatKey;
            sSelect += " LEFT JOIN om_prod_sync as ps ON a.code = ps.pcode AND ps.om_key = " + _iOmCode;
            sSelect += " AND c.om_pcode = ps.om_pcode AND c.om_opcode = ps.om_opcode ";
            return sSelect;
        }

        /// <summary>
        /// Doubles backslashes and single quotes so a value can sit inside a quoted SQL literal: a
        /// code O'A\1 becomes O''A\\1. A null value becomes an empty string.
        /// </summary>
        private static string SqlText(object _oValue)
        {
            if (_oValue == null) return string.Empty;
            return _oValue.ToString().Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Writes one om_prod_sync row linking internal product _iPcode to a store product or
        /// option. If that internal product already has any sync row for this store, nothing is
        /// written and false is returned, so each internal product maps to at most one store entry
        /// per store.
        /// </summary>
        private bool InsertSiteProductMapping(int _iOmCode, int _iPcode, DataRow _nRow, bool bUseOption = false)
        {
            string _sSql = string.Empty;
            _sSql = string.Format(" SELECT * FROM om_prod_sync WHERE om_key = {0} and pcode = {1} ", _iOmCode, _iPcode);
            DataTable _dt = GVar.Db.GetDataTable(_sSql, true, false);
            if (_dt != null && _dt.Rows.Count > 0) return false;

            _sSql = string.Format(" SELECT * FROM om_prod_sync WHERE om_key = {0} and om_pcode = '{1}' ", _iOmCode, SqlText(_nRow["o_pcode"]));
            // With options, existing rows for the same option, and a product-level row with an
            // empty option code, count as the same entry.
            if (bUseOption)
                _sSql += string.Format(" AND (om_opcode = '{0}' OR om_opcode = '') ", SqlText(_nRow["o_opcode"]));
            DataTable _dt_2 = GVar.Db.GetDataTable(_sSql, true, false);
            // Matching rows are deleted so the new row replaces them rather than sitting beside
            // them.
            if (_dt_2 != null && _dt_2.Rows.Count > 0)
            {
                if (!bUseOption)
                    GVar.Db.ExecuteNonQuery(string.Format(" DELETE FROM om_prod_sync WHERE om_key = {0} and om_pcode = '{1}' ", _iOmCode, SqlText(_nRow["o_pcode"])));
                else
                    GVar.Db.ExecuteNonQuery(string.Format(" DELETE FROM om_prod_sync WHERE om_key = {0} and om_pcode = '{1}' and (om_opcode = '{2}' OR om_opcode = '')", _iOmCode, SqlText(_nRow["o_pcode"]), SqlText(_nRow["o_opcode"])));
            }

            // autoyn is written as '1', and the login user is recorded as both creator and
            // updater.
            _sSql = "INSERT INTO `om_prod_sync` (`om_key`, `pcode`, `om_pcode`, `om_opcode`, `om_pname`, `om_opname`, `autoyn`,`data_created`, `data_creator`, `data_updater`) VALUES (";
            _sSql += string.Format("{0}, {1}, '{2}', '{3}', '{4}', '{5}', '1', now(), {6}, {7})", _iOmCode, _iPcode, SqlText(_nRow["o_pcode"]), SqlText(_nRow["o_opcode"]), SqlText(_nRow["o_pname"]), SqlText(_nRow["o_opname"]), GVar.LoginUser.UserCode, GVar.LoginUser.UserCode);
            // Only a negative result from ExecuteNonQuerySilent counts as failure.
            if (GVar.Db.ExecuteNonQuerySilent(_sSql) < 0) return false;
            return true;
        }

        /// <summary>
        /// Replaces the om_prod_link row for the store product or option under the site category
        /// rather than the store key. Unlike InsertSiteProductMapping, there is no check on the
        /// internal product, so the call replaces any existing link for that store product.
        /// </summary>
        private bool UpdateProdLink(int _iSiteCatCode, int _iPcode, DataRow _nRow, bool _bUseOptions = false)
        {
            string sSql = string.Empty;
            sSql = string.Format(" SELECT * FROM om_prod_link WHERE om_key = {0} and om_pcode = '{1}' ", _iSiteCatCode, SqlText(_nRow["o_pcode"]));
            if (_bUseOptions)
                sSql += string.Format(" AND om_opcode = '{0}' ", SqlText(_nRow["o_opcode"]));
            DataTable _dt = GVar.Db.GetDataTable(sSql, true, false);
            if (_dt != null && _dt.Rows.Count > 0)
            {
                if (!_bUseOptions) GVar.Db.ExecuteNonQuery(string.Format(" DELETE FROM om_prod_link WHERE om_key = {0} and om_pcode = '{1}' ", _iSiteCatCode, SqlText(_nRow["o_pcode"])));
                else GVar.Db.ExecuteNonQuery(string.Format(" DELETE FROM om_prod_link WHERE om_key = {0} and om_pcode = '{1}' and om_opcode = '{2}' ", _iSiteCatCode, SqlText(_nRow["o_pcode"]), SqlText(_nRow["o_opcode"])));
            }
            sSql = "INSERT INTO `om_prod_link` (`om_key`, `pcode`, `om_pcode`, `om_opcode`, `data_created`, `data_creator`, `data_updater`) VALUES (";
            sSql += string.Format("{0}, {1}, '{2}', '{3}', now(), {4}, {5})", _iSiteCatCode, _iPcode, SqlText(_nRow["o_pcode"]), SqlText(_nRow["o_opcode"]), GVar.LoginUser.UserCode, GVar.LoginUser.UserCode);
            if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0) return false;
            return true;
        }

        /// <summary>
        /// Adds an error row keyed by the searched product's row index, with the product or option
        /// name put before the message.
        /// </summary>
        private void SetAutoMappingErrDataTable(int _midx, string _sPname, string _sMsg)
        {
            DataRow nRow = m_dtTable_Err.NewRow();
            nRow["midx"] = _midx;
            if (_sMsg == "")
                _sMsg = "상품명 : [" + _sPname + "] -  매핑 처리 중 오류가 발생했습니다.";
            else
                _sMsg = "상품명 : [" + _sPname + "] - " + _sMsg;
            nRow["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(nRow);
        }

        /// <summary>
        /// A store chosen by the user changes i_OmKey only; i_SiteCatKey keeps the value set for
        /// the tab.
        /// </summary>
        private void cmbStoreName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return; // 값이 변하지 않은 경우
            MjComboBox _mjCombo = sender as MjComboBox;
            if (_mjCombo != null && _mjCombo.SelectedValue != null)
                i_OmKey = Convert.ToInt32(_mjCombo.SelectedValue);
        }



    }
}
