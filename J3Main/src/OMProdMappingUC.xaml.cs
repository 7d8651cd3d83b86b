/*
 * Maps local products to marketplace listings for the Naver, 11st and Coupang tabs of the selected
 * office, and lets the user query, refresh and delete those mappings. On load, Window_Loaded fills
 * the office combo, sets up the filter controls, grids and dock panels, and then calls SetTabDock.
 * SetTabDock shows one tab per registered marketplace and selects one, and that selection sets
 * i_OmKey and i_SiteCatKey, which every later query, validation, sync and delete reads. A query
 * builds SQL from the tab's filters through GetSqlSelectWithNoLink and binds the resulting
 * DataTable to that tab's grid. The sync and delete handlers walk the selected grid rows, write to
 * the link and sync tables through OmProductTable, gather failures in m_dtTable_Err for the error
 * dialog, and then re-run the query.
 */
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Input;
using J3Main.DbObject;
using J3Main.UserControls;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.BaseClasses;
using System.Linq;

namespace J3Main {
    /// <summary>
    /// OMProdMapping.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class OMProdMappingUC : MdiChildCommon {
        /// <summary>
        /// Per-form user config, keyed by the class name. It holds the sync filter index and the
        /// dock panel heights and hidden flags, and its ID also keys the grid config and the
        /// find-setup configs.
        /// </summary>
        MjLib.IConfigManager             m_cfgForm;
        MjLib.IConfigManager             m_cfgGrid;
        /// <summary>
        /// Shared API module instances. The sync routines use them to look up one marketplace
        /// product and its options by the mapped product code.
        /// </summary>
        private ModNaverMarketApi        m_modNaverApi       = null;
        private Mod11STMarketApi         m_mod11stApi        = null;
        private ModCoupangWingMarketApi  m_modCoupangApi     = null;

        /// <summary>
        /// Writes and removes the rows in the sync table and the link table. ProdSync, ProdSyncDel
        /// and ProdLinkcDel are all called on this instance.
        /// </summary>
        private OmProductTable      m_dbObject_Product_Om   = null;
        private OmSiteKeyTable      m_dbObject_Om_SiteKey   = null;

        /// <summary>
        /// Result tables bound to the grids. RefreshSheet_Main sets all of them to null before it
        /// reloads only the current tab. A null or empty table is how the sync and delete handlers
        /// tell that no query has been run for that tab.
        /// </summary>
        private DataTable m_dtTable_Naver;
        private DataTable m_dtTable_Esm;
        private DataTable m_dtTable_11st;
        private DataTable m_dtTable_Interpark;
        private DataTable m_dtTable_Coupang;
        private DataTable m_dtTable_Obrora;
        private DataTable m_dtTable_Prod;
        /// <summary>
        /// Shared error list for the sync and delete runs. It stays null until InitControls_Main
        /// copies the empty error table from the Naver API module, so every routine that clears or
        /// appends to it depends on Window_Loaded having run. Each run clears it first,
        /// SetErrDataTable adds rows, and ShowErrDataTable displays it.
        /// </summary>
        private DataTable m_dtTable_Err;

        private string sThemeName = string.Empty;
        /// <summary>
        /// Last known dock panel heights, kept as whole-pixel strings. dockFindSetting and the
        /// SizeChanged handlers set them, and the docking and hidden handlers apply them again. An
        /// empty string means no height is known, and in that case nothing is applied.
        /// </summary>
        private string m_NaverH = string.Empty;
        private string m_EsmH = string.Empty;
        private string m_11stH = string.Empty;
        private string m_InterparkH = string.Empty;
        private string m_CoupangH = string.Empty;
        private string m_ObroraH = string.Empty;

        /// <summary>
        /// Set by SetResult when a query is requested before the form has rendered.
        /// Window_ContentRendered then runs the query once and clears the flag.
        /// </summary>
        bool m_bSetResultFirstYn;

        /// <summary>
        /// One find-setup window per tab. Each one is built with a config obtained under the same
        /// key string, and its columns and Owner are set later in InitControls_*.
        /// </summary>
        FindSetupWindow m_FindSetupWindow_Naver;
        FindSetupWindow m_FindSetupWindow_11st;
        FindSetupWindow m_FindSetupWindow_Coupang;

        /// <summary>
        /// Key of the selected marketplace account. It comes either from the selected tab's Tag or
        /// from the store combo's SelectedValue, and it is passed as the account key to every
        /// query, validation, sync and delete.
        /// </summary>
        int i_OmKey;
        /// <summary>
        /// Site category that GetSiteInfo returns for i_OmKey. btnProdSyncDel_Click compares this
        /// same lookup with the codes 1, 3 and 6 that SetTabDock uses for the three tabs.
        /// SetTabCtrlSize loads store names only while this value is above zero.
        /// </summary>
        int i_SiteCatKey;

        /// <summary>
        /// Builds the config objects before the find-setup windows, because the find-setup config
        /// key is derived from m_cfgForm.GetID(). Data loading waits until Window_Loaded.
        /// </summary>
        public OMProdMappingUC(string _sThemeName) {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            sThemeName = _sThemeName;

            m_bSetResultFirstYn = false;

            m_modNaverApi       = ModNaverMarketApi.Instance;
            m_mod11stApi        = Mod11STMarketApi.Instance;
            m_modCoupangApi     = ModCoupangWingMarketApi.Instance;

            // Each window gets its search columns and Owner in InitControls_Naver,
            // InitControls_11st or InitControls_Coupang, not here.
            m_FindSetupWindow_Naver = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
            m_FindSetupWindow_11st = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
            m_FindSetupWindow_Coupang = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));

            // Stays null until InitControls_Main replaces it during Window_Loaded.
            m_dtTable_Err = null;

            m_dbObject_Product_Om = new OmProductTable(GVar.Db);
            m_dbObject_Om_SiteKey = new OmSiteKeyTable(GVar.Db);
        }

        /// <summary>
        /// When the Naver panel starts docking, its last recorded height is applied again. The
        /// stored string is always an integer produced by int.Parse of config or by a cast, so
        /// int.Parse here accepts it.
        /// </summary>
        private void dockManager_dckNaver_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e) {
            if (m_NaverH != "") {
                lap_Naver.ItemHeight = new System.Windows.GridLength(int.Parse(m_NaverH), System.Windows.GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// Relabels the context menu of the Naver dock panel through SetMenuState. A menu that is
        /// not an ItemContextMenu arrives as null and is ignored there.
        /// </summary>
        private void dockManager_Naver_ShowingMenu(object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e) {
            DevExpress.Xpf.Docking.ItemContextMenu menu = e.Menu as DevExpress.Xpf.Docking.ItemContextMenu;
            SetMenuState(menu);
        }

        /// <summary>
        /// Applies the recorded height again when the panel is hidden, just as the docking handler
        /// does.
        /// </summary>
        private void dockManager_Naver_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e) {
            if (m_NaverH != "") {
                lap_Naver.ItemHeight = new System.Windows.GridLength(int.Parse(m_NaverH), System.Windows.GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// Expects the dock menu to have at least four links, with links 0 and 2 being
        /// BarCheckItemLink. It relabels those two from resource strings and hides links 1 and 3.
        /// </summary>
        private void SetMenuState(DevExpress.Xpf.Docking.ItemContextMenu _Menu) {
            if (_Menu == null) return;

            DevExpress.Xpf.Bars.BarCheckItemLink _BarLink = new DevExpress.Xpf.Bars.BarCheckItemLink();

            _BarLink = _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[0] as DevExpress.Xpf.Bars.BarCheckItemLink;
            _BarLink.Item.Content = Properties.Resources.Str03182;

            _BarLink = _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[2] as DevExpress.Xpf.Bars.BarCheckItemLink;
            _BarLink.Item.Content = Properties.Resources.Str04496;
            _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[1].IsVisible = false;
            _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[3].IsVisible = false;
        }

        /// <summary>
        /// SelectionChanged is a routed event and also bubbles up from selectors inside the tabs,
        /// such as the store combos. The Source check keeps those events from being handled as tab
        /// switches.
        /// </summary>
        private void myTabCtrl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            if (!e.Source.Equals(myTabCtrl)) {
                return;
            }

            // SetTabDock sets SelectedIndex to -1 first. That raises this event with no added
            // items, and the check here ignores it.
            if (myTabCtrl.SelectedIndex < 0 || e.AddedItems.Count == 0)
                return;

            // The Tag holds the account key that SetTabDock wrote. ClearTabDock leaves it as an
            // empty string, and in that case the previous i_OmKey and i_SiteCatKey stay unchanged.
            if (myTabCtrl.SelectedItem != null && ((System.Windows.Controls.TabItem)myTabCtrl.SelectedItem).Tag != null && ((System.Windows.Controls.TabItem)myTabCtrl.SelectedItem).Tag.ToString() != "") {
                i_OmKey = int.Parse(((System.Windows.Controls.TabItem)myTabCtrl.SelectedItem).Tag.ToString());
                i_SiteCatKey = int.Parse(OmSiteKeyTable.GetSiteInfo(i_OmKey, 2));
            }

            // Runs after the keys are updated, because SetTabCtrlSize loads the store list for the
            // new i_SiteCatKey.
            SetTabCtrlSize();
        }


        /// <summary>
        /// The selected tab header is made 50 high and the other visible headers 30. For tab
        /// indexes 0, 2 and 4 the method then loads that tab's store combo, shows or collapses its
        /// store panel, and takes i_OmKey from the store currently selected.
        /// </summary>
        private void SetTabCtrlSize() {

            // Placeholders that are replaced for tabs 0, 2 and 4. For the other indexes, the fill
            // and the visibility change below act on these detached instances, which are never
            // displayed.
            MjComboBox _cmb = new MjComboBox();
            System.Windows.Controls.DockPanel _dpl = new System.Windows.Controls.DockPanel();

            switch (myTabCtrl.SelectedIndex) {
                case 0: //Naver
                    TabNaver.Height = 50;
                    Tab11st.Height = 30;
                    TabCoupang.Height = 30;
                    _cmb = cmbStoreName_Naver;
                    _dpl = dplStoreName_Naver;
                    break;
                case 1: //Esm
                    TabNaver.Height = 30;
                    Tab11st.Height = 30;
                    TabCoupang.Height = 30;
                    break;
                case 2: //11st
                    TabNaver.Height = 30;
                    Tab11st.Height = 50;
                    TabCoupang.Height = 30;
                    _cmb = cmbStoreName_11st;
                    _dpl = dplStoreName_11st;
                    break;
                case 3: //Interpark
                    TabNaver.Height = 30;
                    Tab11st.Height = 30;
                    TabCoupang.Height = 30;
                    break;
                case 4: //Coupang
                    TabNaver.Height = 30;
                    Tab11st.Height = 30;
                    TabCoupang.Height = 50;
                    _cmb = cmbStoreName_Coupang;
                    _dpl = dplStoreName_Coupang;
                    break;
                case 5: //Obrora
                    TabNaver.Height = 30;
                    Tab11st.Height = 30;
                    TabCoupang.Height = 30;
                    break;
            }

            // With no site category yet (zero), store loading is skipped and the current i_OmKey
            // stays in effect.
            if (i_SiteCatKey > 0)
            {
                FillComboBoxUtil.Fill(_cmb, OmSiteKeyTable.GetFillComboBoxData_StoreName(i_SiteCatKey, GMod.ConvertToInt(cmbOfficeCategory.SelectedValue)), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);

                // The store selector panel is shown only when SiteDualChk returns true for this
                // site category and office.
                if (OmSiteKeyTable.SiteDualChk(i_SiteCatKey, GMod.ConvertToInt(cmbOfficeCategory.SelectedValue))) {
                    _dpl.Visibility = Visibility.Visible;
                } else {
                    _dpl.Visibility = Visibility.Collapsed;
                }

                // The store combo's selection overrides the tab's key. For example, if the filled
                // combo selects store value 12, i_OmKey becomes 12 and i_SiteCatKey is looked up
                // again from 12.
                if (_cmb.SelectedValue != null) {
                    i_OmKey = System.Convert.ToInt32(_cmb.SelectedValue);
                    i_SiteCatKey = int.Parse(OmSiteKeyTable.GetSiteInfo(i_OmKey, 2));
                }
            }
        }

        /// <summary>
        /// Refreshes the mappings of the selected Naver rows. Each row is checked by
        /// GetProdValid_Naver and looked up through the API by its linked product code, its om_*
        /// columns are filled from the match, and then it is saved with ProdSync. When the option
        /// no longer matches, the link and sync rows are deleted. Failures become error rows, a
        /// summary is shown, and the grid is queried again.
        /// </summary>
        private void NaverProdSycn() {
            // Kept as a double because the progress dialog takes a double total. It is later
            // compared with the integer success count.
            double iRecordCnt = double.Parse(dataGrid_Naver.SelectedItems.Count.ToString());
            int iSyncCnt;
            string sMsg = string.Empty;

            MjWpfForms.ProgressDialog progressDialog = new MjWpfForms.ProgressDialog();
            progressDialog.Show(Owner, "상품 스마트스토어 매핑작업중...", iRecordCnt);

            // Cleared so that the error dialog lists only the failures from this run.
            m_dtTable_Err.Clear();

            iSyncCnt = 0;
            // This fixed channel number is passed to every NaverProdOneSearch call in this loop.
            int channelNo = 1; //채널 임시
            foreach (DataRowView _datarowview in dataGrid_Naver.SelectedItems) {
                bool bLinkYn = false;

                DataRow _nRow = _datarowview.Row;

                // Rows that fail validation are skipped without advancing the progress dialog. The
                // same is true of the missing-option case below.
                if (!GetProdValid_Naver(_nRow, out sMsg)) {
                    SetErrDataTable(_nRow, sMsg);
                    continue;
                }

                // Looks up the marketplace product by the code held in the link table (m_pcode)
                // for the current account.
                DataTable _dtSearch = m_modNaverApi.NaverProdOneSearch(GVar.Db, _nRow["m_pcode"].ToString(), channelNo, false, true, i_OmKey);
                if (_dtSearch != null) {
                    // A single result row with an empty option code means a product without
                    // options. The product name and code are copied, the option columns are
                    // blanked, and the row is saved with bLinkYn false.
                    if (_dtSearch.Rows.Count == 1 && string.IsNullOrEmpty(_dtSearch.Rows[0]["o_opcode"].ToString())) {
                        bLinkYn = false;

                        _nRow["om_pname"] = _dtSearch.Rows[0]["o_pname"].ToString();
                        _nRow["om_pcode"] = _dtSearch.Rows[0]["o_pcode"].ToString();

                        _nRow["om_opname"] = string.Empty;
                        _nRow["om_opcode"] = string.Empty;

                    } else {
                        bLinkYn = true;

                        // An option product needs an option code on the row. The exception is a
                        // result whose first row carries option code -1, which the next branch
                        // treats as the no-option entry.
                        if (string.IsNullOrEmpty(_nRow["m_opcode"].ToString()) && _dtSearch.Rows[0]["o_opcode"].ToString() != "-1") {
                            sMsg = "옵션상품의 옵션코드가 입력되지 않았습니다.";
                            SetErrDataTable(_nRow, sMsg);

                            continue;
                        }
                        DataRow[] _rows;
                        if (string.IsNullOrEmpty(_nRow["m_opcode"].ToString())) {
                            // With no option code on the row, the result row marked -1 is taken.
                            // Otherwise the option code must match exactly, and single quotes in
                            // it are not escaped within this filter expression.
                            _rows = _dtSearch.Select(" o_opcode = -1");
                        } else {
                            _rows = _dtSearch.Select(" o_opcode = '" + _nRow["m_opcode"].ToString() + "'");
                        }

                        if (_rows != null && _rows.Length > 0) {
                            _nRow["om_pname"] = _rows[0]["o_pname"].ToString();
                            _nRow["om_pcode"] = _rows[0]["o_pcode"].ToString();
                            _nRow["om_opname"] = _rows[0]["o_opname"].ToString();
                            // The -1 marker is stored back as an empty option code, so that
                            // no-option mappings are kept as ''.
                            _nRow["om_opcode"] = (_rows[0]["o_opcode"].ToString() == "-1" ? "" : _rows[0]["o_opcode"].ToString());
                        }else {
                            // No matching option remains, so the error row is recorded and both
                            // the sync row and the link row for this product and code pair are
                            // deleted. The progress dialog still advances, and ProdSync is
                            // skipped.
                            string sDelMsg = "매핑정보가 일치하지 않아 삭제됩니다. \r\n스마트스토어 상품번호 : " + _nRow["m_pcode"].ToString() + ", 옵션번호 : " + _nRow["m_opcode"].ToString();
                            SetErrDataTable(_nRow, sDelMsg);

                            m_dbObject_Product_Om.ProdSyncDel(GVar.Db, i_OmKey, _nRow["code"].ToString(), _nRow["m_pcode"].ToString(), _nRow["m_opcode"].ToString());
                            m_dbObject_Product_Om.ProdLinkcDel(GVar.Db, i_OmKey, _nRow["code"].ToString(), _nRow["m_pcode"].ToString(), _nRow["m_opcode"].ToString());

                            progressDialog.Increase();

                            continue;
                        }
                    }

                    // bLinkYn tells ProdSync whether the mapping came from an option match (true)
                    // or from a single product without options (false). On failure, ProdSync's
                    // message goes into the error list.
                    if (m_dbObject_Product_Om.ProdSync(GVar.Db, _nRow, i_OmKey, _nRow["code"].ToString(), out sMsg, bLinkYn, false, true)) {
                        iSyncCnt++;
                    } else {
                        SetErrDataTable(_nRow, sMsg);
                    }
                } else {
                    // A null lookup result arrives here with the empty message left by a
                    // successful validation. SetErrDataTable then substitutes its default message
                    // saying that no product can be mapped.
                    SetErrDataTable(_nRow, sMsg);
                }

                progressDialog.Increase();
            }

            if (progressDialog != null) progressDialog.Close();

            // A plain message box appears only when every selected row was synced. Otherwise the
            // error dialog opens with the same summary. For example, with 5 selected and 3 synced,
            // the dialog lists the 2 failures under "총 5건 중 3건".
            if (iSyncCnt > 0) {
                if (iRecordCnt == iSyncCnt) {
                    MessageBox.Show("※ 총 " + iRecordCnt.ToString() + "건 중 " + iSyncCnt.ToString() + "건 전송성공", Properties.Resources.Str01055);
                }
                else {
                    ShowErrDataTable("※ 총 " + iRecordCnt.ToString() + "건 중 " + iSyncCnt.ToString() + "건 전송성공");
                }
            } else {
                ShowErrDataTable("※ 총 " + iRecordCnt.ToString() + "건 중 " + iSyncCnt.ToString() + "건 전송성공");
            }

            // Queries the current tab again. This also nulls every tab's table first, so the rows
            // shown reflect the data just written.
            RefreshSheet_Main();
        }

        /// <summary>
        /// The first fill of the combo has no removed item and is skipped here, because
        /// Window_Loaded already calls SetTabDock itself.
        /// </summary>
        private void cmbOfficeCategory_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count == 0)
                return;

            SetTabDock();
        }


        /// <summary>
        /// Passes a Naver row only when it has a linked product code, when no other product already
        /// holds the same product and option codes in the sync table, and, unless multiple mappings
        /// are allowed, when this product is not synced to a different product and option pair. On
        /// success _sMsg is empty.
        /// </summary>
        private bool GetProdValid_Naver(DataRow _nRow, out string _sMsg) {
            string sQuery = string.Empty;
            string sMsg = string.Empty;

            if (string.IsNullOrEmpty(_nRow["m_pcode"].ToString())) {
                sMsg = "상품명 : [" + _nRow["pname"].ToString() + "] -  매핑가능한 스토어 상품코드가 없습니다.";
                _sMsg = sMsg;
                return false;//매핑가능한 스토어 상품코드가 없습니다.
            }

            string strMsg01 = string.Empty;

            // All matching is scoped to the current account. Text values go through EscapeSqlText,
            // and the numeric product code is concatenated directly.
            sQuery = string.Format(" SELECT * FROM om_prod_sync WHERE om_key = {0} and om_pcode = '{1}' ", i_OmKey, EscapeSqlText(_nRow["m_pcode"].ToString()));

            if (!string.IsNullOrEmpty(_nRow["m_opcode"].ToString())) {
                sQuery += string.Format(" AND om_opcode = '{0}' ", EscapeSqlText(_nRow["m_opcode"].ToString()));
                // Adds the option to the conflict message, giving a message of the form "상품코드 :
                // [P1] 옵션코드 : [O2] - ...".
                strMsg01 = "] 옵션코드 : [" + _nRow["m_opcode"].ToString();
            } else {
                // An empty option code is matched against '', the value stored for mappings
                // without options.
                sQuery += string.Format(" AND om_opcode = '' ");
            }

            sQuery += " AND pcode <> " + _nRow["code"].ToString();

            DataTable _dtChk = GVar.Db.GetDataTable(sQuery, true, false);
            // This rejects when any other product holds the code, as the shared GetProdValid
            // does.
            if (_dtChk != null && _dtChk.Rows.Count > 0) {
                sMsg = "상품코드 : [" + _nRow["m_pcode"].ToString() + strMsg01 + "] -  등록된 매핑정보는 이미 다른 상품에 매핑된 상품입니다.";
                _sMsg = sMsg;
                return false;//스토어 상품이 이미 다른 상품에 매핑된 상품입니다.
            }

            // The DB config flag defaults to "False", which makes this one-mapping-per-product
            // check run. For example, if product 100 is already synced to (P1, O1) and this row
            // maps it to (P1, O2), that existing row satisfies NOT (P1 AND O2), so the row is
            // rejected.
            if (!bool.Parse(GVar.ConfigDB.GetValue("상품다중매핑허용", "False"))) {
                sQuery = string.Format(" SELECT * FROM om_prod_sync WHERE om_key = {0} and pcode = {1} ", i_OmKey, _nRow["code"].ToString());
                sQuery += string.Format(" AND NOT (om_pcode = '{0}' ", EscapeSqlText(_nRow["m_pcode"].ToString()));
                if (!string.IsNullOrEmpty(_nRow["m_opcode"].ToString())) {
                    sQuery += string.Format(" AND om_opcode = '{0}' ", EscapeSqlText(_nRow["m_opcode"].ToString()));
                } else {
                    sQuery += string.Format(" AND om_opcode = '' ");
                }
                sQuery += " ) ";
                _dtChk = GVar.Db.GetDataTable(sQuery, true, false);
                if (_dtChk != null && _dtChk.Rows.Count > 0) {
                    _sMsg = "상품명 : [" + _nRow["pname"].ToString() + "] -  이미 다른 상품정보에 매핑된 상품입니다.";
                    return false;//이미 연동된 다른 스토어 상품이 있습니다.
                }
            }

            // Reached only when every check passes. sMsg is still empty here, and callers rely on
            // that.
            _sMsg = sMsg;
            return true;
        }







        /// <summary>
        /// Hides all marketplace tabs, then shows one for each account row of the selected office
        /// whose omcode is 1, 3 or 6, and writes the row's code into that tab's Tag. When an office
        /// has several rows with the same omcode, the last one's code is kept.
        /// </summary>
        private void SetTabDock() {
            ClearTabDock();

            //미니마트는 계정 당 매핑되는 몰이 다름.. 모든 계정을 오픈해서 그림.
            DataTable _dt = OfficesTable.GetOmSiteKeyDataTable(int.Parse(cmbOfficeCategory.SelectedValue.ToString())).Copy();
            // With no rows, the message is shown and every tab stays collapsed and untagged.
            if (_dt.Rows.Count > 0) {
                // Clearing the selection first means that the assignment below is a real change.
                // SelectionChanged therefore fires and re-derives the keys even when the same tab
                // ends up selected.
                myTabCtrl.SelectedIndex = -1;
                // The tab to select is the one whose omcode matches the first account row.
                int iSelOmcode = GMod.ConvertToInt(_dt.Rows[0]["omcode"].ToString());
                foreach (DataRow dr in _dt.Rows) {
                    int iOmcode = int.Parse(dr["omcode"].ToString());
                    switch (iOmcode) {
                        case 1: //naver
                            TabNaver.Visibility = Visibility.Visible;
                            dckNaver.Visibility = Visibility.Visible;
                            TabNaver.Tag = dr["code"].ToString();
                            if (iSelOmcode == iOmcode) {
                                myTabCtrl.SelectedItem = TabNaver;
                            }
                            break;
                        case 3: //11번가
                            Tab11st.Visibility = Visibility.Visible;
                            dck11st.Visibility = Visibility.Visible;
                            Tab11st.Tag = dr["code"].ToString();
                            if (iSelOmcode == iOmcode) {
                                myTabCtrl.SelectedItem = Tab11st;
                            }
                            break;
                        case 6: //쿠팡
                            TabCoupang.Visibility = Visibility.Visible;
                            dckCoupang.Visibility = Visibility.Visible;
                            TabCoupang.Tag = dr["code"].ToString();
                            if (iSelOmcode == iOmcode) {
                                myTabCtrl.SelectedItem = TabCoupang;
                            }
                            break;
                    }
                }
                // When the first row's omcode is not 1, 3 or 6, no tab was chosen above and index
                // 0 is selected, even if that tab is collapsed.
                if (myTabCtrl.SelectedItem == null) {
                    myTabCtrl.SelectedIndex = 0;
                }
            } else {
                MessageBox.Show("해당 사업장에 등록된 쇼핑몰 정보가 없습니다.");
                return;
            }
        }

        /// <summary>
        /// Hides the three supported tabs and their dock items and empties their Tags.
        /// myTabCtrl_SelectionChanged and the Naver and Coupang queries treat an empty Tag as an
        /// account that is not set up.
        /// </summary>
        private void ClearTabDock() {
            TabNaver.Visibility = Visibility.Collapsed;
            dckNaver.Visibility = Visibility.Collapsed;
            TabNaver.Tag = string.Empty;

            Tab11st.Visibility = Visibility.Collapsed;
            dck11st.Visibility = Visibility.Collapsed;
            Tab11st.Tag = string.Empty;

            TabCoupang.Visibility = Visibility.Collapsed;
            dckCoupang.Visibility = Visibility.Collapsed;
            TabCoupang.Tag = string.Empty;
        }



        /// <summary>
        /// Order matters here. The office combo must be filled before SetTabDock reads its
        /// SelectedValue. InitControls_Main must run first so that the error table exists and the
        /// find-setup columns are loaded. SetTabDock comes last because its tab selection triggers
        /// the store and key setup.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            if (!LoadedCommon(m_cfgForm)) {
                Close();
                return;
            }

            // The second argument to GetFillComboBoxData is 1 when the add-on office setting is on
            // and 0 otherwise.
            if (GVar.ConfigDB.AddonOfficesDirector) {
                FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 1, ""),
                    FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            } else {
                FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 0, ""),
                    FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }

            // Only enables the combo for admins. For other users its state is left as declared in
            // the markup.
            if (GVar.LoginUser.IsAdmin) {
                cmbOfficeCategory.IsEnabled = true;
            }

            InitControls_Main();
            InitSpread_Main();
            dockFindSetting();
            SetTabDock();
        }

        /// <summary>
        /// The dock heights and hidden flags are written into m_cfgForm before ClosingCommon
        /// receives that config. The three grid layouts are saved afterwards.
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e) {
            CloseDockSetting();
            m_FindSetupWindow_Naver.Close();
            m_FindSetupWindow_11st.Close();
            m_FindSetupWindow_Coupang.Close();
            ClosingCommon(m_cfgForm);

            dataGrid_Naver.MjSaveLayout();
            dataGrid_11st.MjSaveLayout();
            dataGrid_Coupang.MjSaveLayout();
        }

        /// <summary>
        /// The permission check runs every time content is rendered, and the form closes when it
        /// fails. A query left pending by SetResult runs only after that check has passed.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e) {
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true)) {
                Close();
                return;
            }

            if (m_bSetResultFirstYn) {
                SetResultNoFirst();
                m_bSetResultFirstYn = false;
            }
        }

        /// <summary>
        /// F5 runs the query, F7 prints, F8 exports and Escape closes, by clicking the matching
        /// button. This happens only when no modifier key is held, so combinations such as Ctrl+F5
        /// pass through.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            switch (e.Key) {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the controls for all three tabs. It then creates the shared error table from the
        /// Naver module's empty template, and the 11st and Coupang runs use that same table.
        /// </summary>
        private void InitControls_Main() {
            //combobox setting 

            InitControls_Naver();
            InitControls_11st();
            InitControls_Coupang();

            // Copied so that clearing and filling it here does not change the module's template
            // table.
            m_dtTable_Err = m_modNaverApi.GetErrEmptyTable().Copy();
        }

        /// <summary>
        /// The sync filter combo's indexes mean all (0), mapped only (1) and unmapped only (2).
        /// RefreshSheet_Naver and GetSqlSelectWithNoLink test those exact indexes. The starting
        /// index comes from the form config key "cmbSycnYn_N", which the 11st and Coupang tabs also
        /// read.
        /// </summary>
        private void InitControls_Naver() {
            List<KeyValuePair<int, string>> vList = new List<KeyValuePair<int, string>>();
            vList.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));
            vList.Add(new KeyValuePair<int, string>(1, "매핑건만"));
            vList.Add(new KeyValuePair<int, string>(2, "매핑안된건만"));
            cmbSycnYn_Naver.ItemsSource = vList;

            cmbSycnYn_Naver.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbSycnYn_N", "0"));

            // The PC config flag chooses between the full product finder and the informal one.
            // Both allow multiple selection, which is what fills the ResultMutiCode that the
            // queries read.
            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"))) {
                ProductFindWindow.Params _findparam_p = new ProductFindWindow.Params("");
                _findparam_p.IsAllowMultiSelect = true;
                _findparam_p.IsMultiQtyView = false;

                fbProduct_Naver.Parms = _findparam_p;
            } else {
                ProductInformalFindWindow.Params _findparam_p = new ProductInformalFindWindow.Params("");
                _findparam_p.IsAllowMultiSelect = true;
                _findparam_p.IsMultiQtyView = false;

                fbProduct_Naver.Parms = _findparam_p;
            }

            // Column names use the aliases from GetSqlSelect: "a." for the product master and
            // "ps." for the sync table. The find text is turned into conditions on these columns
            // by GetSQL during the query.
            m_FindSetupWindow_Naver.AddA("a.code1", Properties.Resources.Str00081, FindSetupWindow.OperatorType.ENDWITH, true);
            m_FindSetupWindow_Naver.AddA("a.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.ENDWITH, true);
            m_FindSetupWindow_Naver.AddA("a.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_Naver.AddA("a.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE, true);
            
            m_FindSetupWindow_Naver.AddA("ps.om_pcode", "[스마트스토어] 상품번호", FindSetupWindow.OperatorType.ENDWITH, true);
            m_FindSetupWindow_Naver.AddA("ps.om_opcode", "[스마트스토어] 옵션번호", FindSetupWindow.OperatorType.ENDWITH, true);
            m_FindSetupWindow_Naver.AddA("ps.om_pname", "[스마트스토어] 상품명", FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_Naver.AddA("ps.om_opname", "[스마트스토어] 옵션명", FindSetupWindow.OperatorType.LIKE, true);
            
            // Loads the saved selection only after all the columns have been added.
            m_FindSetupWindow_Naver.LoadRecentSetting();
            m_FindSetupWindow_Naver.Owner = Owner;
        }

        /// <summary>
        /// Same setup as InitControls_Naver, with labels for the 11st tab.
        /// </summary>
        private void InitControls_11st() {
            List<KeyValuePair<int, string>> vList = new List<KeyValuePair<int, string>>();
            vList.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));
            vList.Add(new KeyValuePair<int, string>(1, "매핑건만"));
            vList.Add(new KeyValuePair<int, string>(2, "매핑안된건만"));
            cmbSycnYn_11st.ItemsSource = vList;

            cmbSycnYn_11st.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbSycnYn_N", "0"));

            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"))) {
                ProductFindWindow.Params _findparam_p = new ProductFindWindow.Params("");
                _findparam_p.IsAllowMultiSelect = true;
                _findparam_p.IsMultiQtyView = false;

                fbProduct_11st.Parms = _findparam_p;
            } else {
                ProductInformalFindWindow.Params _findparam_p = new ProductInformalFindWindow.Params("");
                _findparam_p.IsAllowMultiSelect = true;
                _findparam_p.IsMultiQtyView = false;

                fbProduct_11st.Parms = _findparam_p;
            }

            m_FindSetupWindow_11st.AddA("a.code1", Properties.Resources.Str00081, FindSetupWindow.OperatorType.ENDWITH, true);
            m_FindSetupWindow_11st.AddA("a.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.ENDWITH, true);
            m_FindSetupWindow_11st.AddA("a.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_11st.AddA("a.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE, true);

            m_FindSetupWindow_11st.AddA("ps.om_pcode", "[11번가] 상품번호", FindSetupWindow.OperatorType.ENDWITH, true);
            m_FindSetupWindow_11st.AddA("ps.om_opcode", "[11번가] 옵션번호", FindSetupWindow.OperatorType.ENDWITH, true);
            m_FindSetupWindow_11st.AddA("ps.om_pname", "[11번가] 상품명", FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_11st.AddA("ps.om_opname", "[11번가] 옵션명", FindSetupWindow.OperatorType.LIKE, true);

            m_FindSetupWindow_11st.LoadRecentSetting();
            m_FindSetupWindow_11st.Owner = Owner;
        }

        /// <summary>
        /// Same setup as InitControls_Naver, with labels for the Coupang tab.
        /// </summary>
        private void InitControls_Coupang() {
            List<KeyValuePair<int, string>> vList = new List<KeyValuePair<int, string>>();
            vList.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));
            vList.Add(new KeyValuePair<int, string>(1, "매핑건만"));
            vList.Add(new KeyValuePair<int, string>(2, "매핑안된건만"));
            cmbSycnYn_Coupang.ItemsSource = vList;

            cmbSycnYn_Coupang.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbSycnYn_N", "0"));

            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"))) {
                ProductFindWindow.Params _findparam_p = new ProductFindWindow.Params("");
                _findparam_p.IsAllowMultiSelect = true;
                _findparam_p.IsMultiQtyView = false;

                fbProduct_Coupang.Parms = _findparam_p;
            } else {
                ProductInformalFindWindow.Params _findparam_p = new ProductInformalFindWindow.Params("");
                _findparam_p.IsAllowMultiSelect = true;
                _findparam_p.IsMultiQtyView = false;

                fbProduct_Coupang.Parms = _findparam_p;
            }

            m_FindSetupWindow_Coupang.AddA("a.code1", Properties.Resources.Str00081, FindSetupWindow.OperatorType.ENDWITH, true);
            m_FindSetupWindow_Coupang.AddA("a.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.ENDWITH, true);
            m_FindSetupWindow_Coupang.AddA("a.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_Coupang.AddA("a.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE, true);

            m_FindSetupWindow_Coupang.AddA("ps.om_pcode", "[쿠팡] 상품아이디", FindSetupWindow.OperatorType.ENDWITH, true);
            m_FindSetupWindow_Coupang.AddA("ps.om_opcode", "[쿠팡] 옵션아이디", FindSetupWindow.OperatorType.ENDWITH, true);
            m_FindSetupWindow_Coupang.AddA("ps.om_pname", "[쿠팡] 상품명", FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_Coupang.AddA("ps.om_opname", "[쿠팡] 옵션명", FindSetupWindow.OperatorType.LIKE, true);

            m_FindSetupWindow_Coupang.LoadRecentSetting();
            m_FindSetupWindow_Coupang.Owner = Owner;
        }

        /// <summary>
        /// The Coupang grid goes through the shared InitSpreadCommon, which applies the same style
        /// and price formatting as the two dedicated methods.
        /// </summary>
        private void InitSpread_Main() {
            InitSpread_Naver();
            InitSpread_11st();
            InitSpreadCommon(dataGrid_Coupang);
        }

        /// <summary>
        /// The price columns get the number format with the configured decimal count for prices.
        /// </summary>
        private void InitSpread_Naver() {
            dataGrid_Naver.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
            dataGrid_Naver.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum, false, false, true);
            dataGrid_Naver.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum, false, false, true);
        }

        private void InitSpread_11st() {
            dataGrid_11st.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
            dataGrid_11st.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum, false, false, true);
            dataGrid_11st.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum, false, false, true);
        }

        private void InitSpreadCommon(MjWpfControls.MjDataGrid _dtGrid) {
            _dtGrid.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
            _dtGrid.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum, false, false, true);
            _dtGrid.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum, false, false, true);
        }

        /// <summary>
        /// The Naver and 11st panels have their own loaders. The Coupang panel uses the shared
        /// InitDockFindSetting, which returns its height through m_CoupangH.
        /// </summary>
        private void dockFindSetting() {
            dockFindSetting_Naver();
            dockFindSetting_11st();
            InitDockFindSetting(lap_Coupang, out m_CoupangH);
        }

        /// <summary>
        /// Reads the saved height, 95 pixels when none is saved, and auto-hides the panel unless
        /// the saved flag is something other than "1".
        /// </summary>
        private void dockFindSetting_Naver() {
            string strval = string.Empty;

            strval = m_cfgForm.GetValue(lap_Naver.Name, "95");
            lap_Naver.ItemHeight = new System.Windows.GridLength(int.Parse(strval), System.Windows.GridUnitType.Pixel);
            m_NaverH = strval;

            if (m_cfgForm.GetValue(lap_Naver.Name + "_Hidden", "1") == "1") {
                lap_Naver.AutoHidden = true;
            } else {
                lap_Naver.AutoHidden = false;
            }
        }

        private void dockFindSetting_11st() {
            string strval = string.Empty;

            strval = m_cfgForm.GetValue(lap_11st.Name, "95");
            lap_11st.ItemHeight = new System.Windows.GridLength(int.Parse(strval), System.Windows.GridUnitType.Pixel);
            m_11stH = strval;

            if (m_cfgForm.GetValue(lap_11st.Name + "_Hidden", "1") == "1") {
                lap_11st.AutoHidden = true;
            } else {
                lap_11st.AutoHidden = false;
            }
        }

        /// <summary>
        /// Loads one panel's saved height and hidden flag under keys derived from the panel's Name,
        /// and returns the height string so the caller can keep it for later re-application.
        /// </summary>
        private void InitDockFindSetting(DevExpress.Xpf.Docking.LayoutPanel _lap, out string _slap_height) {
            string strval = string.Empty;

            strval = m_cfgForm.GetValue(_lap.Name, "95");
            _lap.ItemHeight = new System.Windows.GridLength(int.Parse(strval), System.Windows.GridUnitType.Pixel);
            _slap_height = strval;

            if (m_cfgForm.GetValue(_lap.Name + "_Hidden", "1") == "1") {
                _lap.AutoHidden = true;
            } else {
                _lap.AutoHidden = false;
            }
        }

        /// <summary>
        /// 도킹 패널 설정값 저장.
        /// </summary>
        private void CloseDockSetting() {
            // Heights are saved as the whole pixel value only, because the loaders read them
            // back with int.Parse.
            m_cfgForm.SetValue(lap_Naver.Name, ((int)lap_Naver.ItemHeight.Value).ToString());
            m_cfgForm.SetValue(lap_11st.Name, ((int)lap_11st.ItemHeight.Value).ToString());
            m_cfgForm.SetValue(lap_Coupang.Name, ((int)lap_Coupang.ItemHeight.Value).ToString());

            // Writes "1" or "0", which matches the loaders, where only "1" means auto-hidden.
            if (lap_Naver.AutoHidden) {
                m_cfgForm.SetValue(lap_Naver.Name + "_Hidden", "1");
            } else {
                m_cfgForm.SetValue(lap_Naver.Name + "_Hidden", "0");
            }

            if (lap_11st.AutoHidden) {
                m_cfgForm.SetValue(lap_11st.Name + "_Hidden", "1");
            } else {
                m_cfgForm.SetValue(lap_11st.Name + "_Hidden", "0");
            }

            if (lap_Coupang.AutoHidden) {
                m_cfgForm.SetValue(lap_Coupang.Name + "_Hidden", "1");
            } else {
                m_cfgForm.SetValue(lap_Coupang.Name + "_Hidden", "0");
            }
        }

        /// <summary>
        /// Queries the current tab only. The same path runs from F5, from Enter in the filter boxes
        /// and from a change of store.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e) {
            RefreshSheet_Main();
        }

        /// <summary>
        /// Nulls every tab's table so that the sync and delete handlers of the other tabs see no
        /// data until those tabs are queried again. It then reloads only the selected tab. Indexes
        /// 1, 3 and 5 have no query and just show a notice.
        /// </summary>
        private void RefreshSheet_Main() {
            m_dtTable_Naver = null;
            m_dtTable_Esm = null;
            m_dtTable_11st = null;
            m_dtTable_Interpark = null;
            m_dtTable_Coupang = null;
            m_dtTable_Obrora = null;

            switch (myTabCtrl.SelectedIndex.ToString()) {
                case "0":
                    RefreshSheet_Naver();
                    break;
                case "1":
                    System.Windows.MessageBox.Show("준비중입니다...", "확인");
                    break;
                case "2":
                    RefreshSheet_11st();
                    break;
                case "3":
                    System.Windows.MessageBox.Show("준비중입니다...", "확인");
                    break;
                case "4":
                    RefreshSheet_Coupang();
                    break;
                case "5":
                    System.Windows.MessageBox.Show("준비중입니다...", "확인");
                    break;
            }
        }

        /// <summary>
        /// Doubles backslashes and single quotes for SQL string literals, so that O'Neil\x becomes
        /// O''Neil\\x. A null value is returned as it is.
        /// </summary>
        private static string EscapeSqlText(string _sText) {
            return _sText == null ? _sText : _sText.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Builds the Naver grid query from the filters and binds the result. It stops with a
        /// message when the tab has no account Tag or when i_OmKey is not positive.
        /// </summary>
        private void RefreshSheet_Naver() {
            if (TabNaver.Tag.ToString() == "" || i_OmKey <= 0) {
                MessageBox.Show("오픈마켓 key값을 가져오지 못하였습니다.\n설정을 확인하여 주십시오.", "확인");
                return;
            }

            string strSql = GetSqlSelect(1, i_OmKey);

            string _swhr = string.Empty;
            // Every fragment starts with " AND". GetSqlSelectWithNoLink removes the first four
            // characters of this string to form the WHERE clause, and product code 1 is always
            // excluded from the results.
            _swhr += " AND a.code <> 1";
            _swhr += string.Format(" AND b.ocode = {0} ", cmbOfficeCategory.SelectedValue);

            // A multi-selection from the product finder takes precedence and is appended as a
            // ready-made SQL fragment after "a.code". Otherwise a positive single code gives an
            // equality test, and free text gives a LIKE on the name. No wildcards are added to
            // that text, so it matches exactly unless the user typed % or _.
            if (fbProduct_Naver.ResultMutiCode == "" || fbProduct_Naver.ResultMutiCode == null) {
                if (fbProduct_Naver.Code != string.Empty && int.Parse(fbProduct_Naver.Code) > 0) {
                    _swhr += " AND a.code = " + fbProduct_Naver.Code;
                } else if (fbProduct_Naver.Text != string.Empty) {
                    _swhr += " AND a.name LIKE '" + EscapeSqlText(fbProduct_Naver.Text) + "'";
                }
            } else {
                _swhr += string.Format(" AND a.code  {0}", fbProduct_Naver.ResultMutiCode);
            }

            if (!string.IsNullOrEmpty(txtCode_Naver.Text)) {
                // The code filter is a substring match on the linked product code, or on the
                // synced code when no link row is joined.
                _swhr += string.Format(" AND COALESCE(c.om_pcode, ps.om_pcode) LIKE '%{0}%'", EscapeSqlText(txtCode_Naver.Text));
            }

            if (txtFind_P_Naver.Text != string.Empty && m_FindSetupWindow_Naver.SelCount() > 0) {
                _swhr += " AND (" + m_FindSetupWindow_Naver.GetSQL(txtFind_P_Naver.Text) + ")";
            }

            // Index 1 keeps rows that have a sync code and index 2 keeps rows without one. Index 0
            // adds no condition.
            if (cmbSycnYn_Naver.SelectedIndex == 1) {
                _swhr += " AND IFNULL(ps.om_pcode,'') <> ''";
            } else if (cmbSycnYn_Naver.SelectedIndex == 2) {
                _swhr += " AND IFNULL(ps.om_pcode,'') = ''";
            }

            strSql = GetSqlSelectWithNoLink(1, i_OmKey, _swhr, cmbSycnYn_Naver.SelectedIndex);

            if (m_dtTable_Naver != null) m_dtTable_Naver.Dispose();
            m_dtTable_Naver = GVar.Db.GetDataTable(strSql, true, false);            
            
            dataGrid_Naver.ItemsSource = m_dtTable_Naver;
        }

        /// <summary>
        /// Same filter building as RefreshSheet_Naver, with site code 3 for the 11st tab.
        /// </summary>
        private void RefreshSheet_11st() {
            string strSql = GetSqlSelect(3, i_OmKey);
                        
            string _swhr = string.Empty;
            _swhr += " AND a.code <> 1";
            _swhr += string.Format(" AND b.ocode = {0} ", cmbOfficeCategory.SelectedValue);

            if (fbProduct_11st.ResultMutiCode == "" || fbProduct_11st.ResultMutiCode == null) {
                if (fbProduct_11st.Code != string.Empty && int.Parse(fbProduct_11st.Code) > 0) {
                    _swhr += " AND a.code = " + fbProduct_11st.Code;
                } else if (fbProduct_11st.Text != string.Empty) {
                    _swhr += " AND a.name LIKE '" + EscapeSqlText(fbProduct_11st.Text) + "'";
                }
            } else {
                _swhr += string.Format(" AND a.code  {0}", fbProduct_11st.ResultMutiCode);
            }

            if (!string.IsNullOrEmpty(txtCode_11st.Text)) {
                _swhr += string.Format(" AND COALESCE(c.om_pcode, ps.om_pcode) LIKE '%{0}%'", EscapeSqlText(txtCode_11st.Text));
            }

            if (txtFind_P_11st.Text != string.Empty && m_FindSetupWindow_11st.SelCount() > 0) {
                _swhr += " AND (" + m_FindSetupWindow_11st.GetSQL(txtFind_P_11st.Text) + ")";
            }

            if (cmbSycnYn_11st.SelectedIndex == 1) {
                _swhr += " AND IFNULL(ps.om_pcode,'') <> ''";
            } else if (cmbSycnYn_11st.SelectedIndex == 2) {
                _swhr += " AND IFNULL(ps.om_pcode,'') = ''";
            }

            strSql = GetSqlSelectWithNoLink(3, i_OmKey, _swhr, cmbSycnYn_11st.SelectedIndex);

            if (m_dtTable_11st != null) m_dtTable_11st.Dispose();
            m_dtTable_11st = GVar.Db.GetDataTable(strSql, true, false);            
            
            dataGrid_11st.ItemsSource = m_dtTable_11st;
        }

        /// <summary>
        /// Starts from every product with its detail row. The link table is left-joined on the site
        /// code (_iSiteKey) and the account key (_iKeyCode), and the link row supplies m_pcode and
        /// m_opcode. The sync table is left-joined on the account key only, and only where its
        /// codes equal the link's, so a sync row shows here only alongside a matching link row.
        /// </summary>
        private string GetSqlSelect(int _iSiteKey, int _iKeyCode) {
            string sqlSelect = string.Empty;
            
            sqlSelect = "SELECT";
            sqlSelect += " a.code, a.code1, a.code2,";
            sqlSelect += " a.name AS pname, a.norm,";
            sqlSelect += " b.buyprice, b.saleprice, ";
            sqlSelect += " ps.om_pcode, ps.om_opcode, ";
            sqlSelect += " ps.om_pname, ps.om_opname, ";
            sqlSelect += " c.om_pcode AS m_pcode, c.om_opcode AS m_opcode ";
            sqlSelect += " FROM product_m AS a";
            sqlSelect += " INNER JOIN product_d AS b ON a.code = b.pcode";
            sqlSelect += " LEFT JOIN om_prod_link AS c ON a.code = c.pcode AND c.om_key = "   + _iSiteKey.ToString() + " and c.key_code = " + _iKeyCode.ToString();
            sqlSelect += " LEFT JOIN om_prod_sync as ps ON a.code = ps.pcode AND ps.om_key = " + _iKeyCode.ToString();
            sqlSelect += " AND c.om_pcode = ps.om_pcode AND c.om_opcode = ps.om_opcode ";
            
            return sqlSelect;
        }

        /// <summary>
        /// Starts from the sync table instead, so that products synced without a link row still
        /// appear, with m_pcode and m_opcode taken from the sync row itself. The last condition is
        /// appended to the link join's ON clause.
        /// </summary>
        private string GetSqlSelectNoLink(int _iSiteKey, int _iKeyCode) {
            string sqlSelect = string.Empty;

            sqlSelect = "SELECT";
            sqlSelect += " a.code, a.code1, a.code2,";
            sqlSelect += " a.name AS pname, a.norm,";
            sqlSelect += " b.buyprice, b.saleprice, ";
            sqlSelect += " ps.om_pcode, ps.om_opcode, ";
            sqlSelect += " ps.om_pname, ps.om_opname, ";
            sqlSelect += " ps.om_pcode AS m_pcode, ps.om_opcode AS m_opcode ";
            sqlSelect += " FROM om_prod_sync AS ps";

            sqlSelect += " INNER JOIN product_m AS a ON a.code = ps.pcode";
            sqlSelect += " INNER JOIN product_d AS b ON a.code = b.pcode";
            sqlSelect += " LEFT JOIN om_prod_link AS c ON a.code = c.pcode AND c.om_key = " + _iSiteKey.ToString() + " and c.key_code = " + _iKeyCode.ToString();
            
            sqlSelect += " AND c.om_pcode = ps.om_pcode AND c.om_opcode = ps.om_opcode ";

            return sqlSelect;
        }

        //cmbSycnYn는 [전체, 매핑, 매핑안된] 값
        private string GetSqlSelectWithNoLink(int _iSiteKey, int _iKeyCode, string _sWHR, int _iSyncYn) {
            //" WHERE" + _sWHR.Substring(4) -> sql select의 where과 붙는 부분을 제거
            string sqlSelect_Where = " WHERE" + _sWHR.Substring(4);

            // The WHERE text needs _sWHR to begin with a four-character " AND", which every
            // caller's first fragment does. The same WHERE is applied to both halves of the union.
            string strSql = GetSqlSelect(_iSiteKey, _iKeyCode) + sqlSelect_Where;

            // For unmapped only (index 2), only the link-based query is used, because the rows
            // from the sync-only half always have a sync code and would fail that filter anyway.
            if (_iSyncYn == 2) //매핑안된건
                return strSql + " ORDER BY a.code";

            string strSqlNoLink = GetSqlSelectNoLink(_iSiteKey, _iKeyCode) + sqlSelect_Where;
            // Keeps sync rows of this account that have no link row. For example, if product 100
            // is linked to P1 and synced, it comes from the first half, while product 200 synced
            // to P9 with no link comes from this half with m_pcode P9. Both halves are ordered
            // together by product code.
            strSqlNoLink += " AND ps.om_key = " + _iKeyCode.ToString() + " AND c.pcode IS NULL";

            return "(" + strSql + ") UNION ALL (" + strSqlNoLink + ") ORDER BY code";
        }

        /// <summary>
        /// Enter in the code box runs the query, and marking the key handled keeps it from reaching
        /// other handlers.
        /// </summary>
        private void txtCode_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return) {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Records the height only while the panel is not hidden, so that a collapsed auto-hide
        /// panel does not replace the height to apply again. The cast truncates, so 120.7 is stored
        /// as "120".
        /// </summary>
        private void lap_Naver_SizeChanged(object sender, SizeChangedEventArgs e) {
            if (e.HeightChanged) {
                if (!lap_Naver.IsHidden) {
                    m_NaverH = ((int)e.NewSize.Height).ToString();
                }
            }
        }

        private void lap_11st_SizeChanged(object sender, SizeChangedEventArgs e) {
            if (e.HeightChanged) {
                if (!lap_11st.IsHidden) {
                    m_11stH = ((int)e.NewSize.Height).ToString();
                }
            }
        }



        /// <summary>
        /// Unbinds the grid after a product search, so that rows from the earlier filter are not
        /// shown until the query runs again.
        /// </summary>
        private void fbProduct_Naver_AfterFind(object sender, bool succ) {
            dataGrid_Naver.ItemsSource = null;
        }

        //에러출력
        private void ShowErrDataTable(string _sMsg) {
            SLinkerErrDialog _errDialog = new SLinkerErrDialog(4);
            _errDialog.m_dtTable = m_dtTable_Err;
            _errDialog.m_TotalMsg = _sMsg;
            _errDialog.Owner = Owner;
            _errDialog.ShowDialog();
            return;
        }

        /// <summary>
        /// Adds one error row with the product's code1 as its key. An empty message is replaced by
        /// the default message saying that no product can be mapped, and any other message is
        /// prefixed with the product name.
        /// </summary>
        private void SetErrDataTable(DataRow _nRow, string _sMsg) {
            DataRow _drNew = m_dtTable_Err.NewRow();
            _drNew["midx"] = _nRow["code1"].ToString();
            if (_sMsg == "") {
                _sMsg = "상품명 : [" + _nRow["pname"].ToString() + "] -  매핑가능한 상품이 없습니다.";
            } else {
                _sMsg = "상품명 : [" + _nRow["pname"].ToString() + "] - " + _sMsg;
            }

            _drNew["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(_drNew);
        }



        /// <summary>
        /// Called from outside to open the Naver tab on a given product code with the mapped-only
        /// filter. When bPanelYn is true the query runs now; otherwise it waits until
        /// Window_ContentRendered. An empty code leaves the existing code filter unchanged.
        /// </summary>
        public void SetResult(string _sOmPcode, bool bPanelYn = false) {
            if (_sOmPcode != "") {
                txtCode_Naver.Text = _sOmPcode;
            }
            cmbSycnYn_Naver.SelectedIndex = 1;

            if (bPanelYn) {
                SetResultNoFirst();
            } else {
                m_bSetResultFirstYn = true;
            }
        }

        /// <summary>
        /// Raises Click on the query button directly, so the query handler runs, and then gives
        /// focus back to this control.
        /// </summary>
        private void SetResultNoFirst(bool bPressPrintBtn = true) {
            //검색 버튼이 클릭된 것처럼
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));

            this.Focus();
        }

        private void btnFindSetup_Naver_Click(object sender, RoutedEventArgs e) {
            m_FindSetupWindow_Naver.ShowDialog(btnFindSetup_Naver, System.Windows.HorizontalAlignment.Center);
        }

        /// <summary>
        /// Requires a queried Naver table that has rows and a selection, and then confirmation. It
        /// shows a wait cursor while the sync runs.
        /// </summary>
        private void btnProdSyncCheck_Naver_Click(object sender, RoutedEventArgs e) {
            if (m_dtTable_Naver == null) {
                MessageBox.Show("매핑정보를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }
            if (m_dtTable_Naver.Rows.Count == 0) {
                MessageBox.Show("매핑정보를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }
            if (dataGrid_Naver.SelectedItems.Count == 0) {
                MessageBox.Show("매핑정보를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            if (MsgBox.ShowYesNo("정말 선택한 상품의 매핑정보를 갱신하겠습니까?\n\n스마트스토어 상품과 매핑정보가 다를경우 갱신하는 기능입니다.\n\n스마트스토어 상품 수에 따라 처리시간이 다소 걸릴 수 있습니다.", "매핑갱신처리")
                    == MessageBoxResult.No)
                return;

            this.Cursor = System.Windows.Input.Cursors.Wait;

            NaverProdSycn();
            
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Enter runs the query. When the query returned no rows, focus goes back to the find box
        /// so the text can be edited.
        /// </summary>
        private void txtFind_P_Naver_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return) {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                if (m_dtTable_Naver == null || m_dtTable_Naver.Rows.Count == 0) {
                    txtFind_P_Naver.Focus();
                }
            }
        }

        /// <summary>
        /// Prints in landscape with the form title and the office name. Only tab indexes 0 and 2
        /// are handled, and any other tab does nothing.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e) {
            MjDataGridPrintContent printContent = new MjDataGridPrintContent();
            printContent.Header.Title = this.Title;
            printContent.Header.LeftText = GVar.LoginUser.OfficeName;
            printContent.IsLandscape = true;

            switch (myTabCtrl.SelectedIndex) {
                case 0:
                    dataGrid_Naver.PrintDialog(printContent);
                    break;
                case 2:
                    dataGrid_11st.PrintDialog(printContent);
                    break;
            }
        }

        /// <summary>
        /// Exports the Naver or 11st grid. Other tab indexes do nothing.
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e) {
            switch (myTabCtrl.SelectedIndex) {
                case 0:
                    GMod.ExportToExcel(dataGrid_Naver);
                    break;
                case 2:
                    GMod.ExportToExcel(dataGrid_11st);
                    break;
            }
        }

        /// <summary>
        /// 11st counterparts of the Naver dock handlers. They relabel the menu and apply m_11stH
        /// again when the panel docks or is hidden.
        /// </summary>
        private void dockManager_11st_ShowingMenu(object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e) {
            DevExpress.Xpf.Docking.ItemContextMenu menu = e.Menu as DevExpress.Xpf.Docking.ItemContextMenu;
            SetMenuState(menu);
        }

        private void dockManager_dck11st_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e) {
            if (m_11stH != "") {
                lap_11st.ItemHeight = new System.Windows.GridLength(int.Parse(m_11stH), System.Windows.GridUnitType.Pixel);
            }
        }

        private void dockManager_11st_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e) {
            if (m_11stH != "") {
                lap_11st.ItemHeight = new System.Windows.GridLength(int.Parse(m_11stH), System.Windows.GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// Same as the Naver find box: Enter queries, and focus returns to the box when no rows
        /// came back.
        /// </summary>
        private void txtFind_P_11st_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return) {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                if (m_dtTable_11st == null || m_dtTable_11st.Rows.Count == 0) {
                    txtFind_P_11st.Focus();
                }
            }
        }

        private void btnFindSetup_11st_Click(object sender, RoutedEventArgs e) {
            m_FindSetupWindow_11st.ShowDialog(btnFindSetup_11st, System.Windows.HorizontalAlignment.Center);
        }

        /// <summary>
        /// Same guards and confirmation as the Naver handler, applied to the 11st table and grid.
        /// </summary>
        private void btnProdSyncCheck_11st_Click(object sender, RoutedEventArgs e) {
            if (m_dtTable_11st == null) {
                MessageBox.Show("매핑정보를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }
            if (m_dtTable_11st.Rows.Count == 0) {
                MessageBox.Show("매핑정보를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }
            if (dataGrid_11st.SelectedItems.Count == 0) {
                MessageBox.Show("매핑정보를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            if (MsgBox.ShowYesNo("정말 선택한 상품의 매핑정보를 갱신하겠습니까?\n\n11번가 상품과 매핑정보가 다를경우 갱신하는 기능입니다.\n\n11번가 상품 수에 따라 처리시간이 다소 걸릴 수 있습니다.", "매핑갱신처리")
                    == MessageBoxResult.No)
                return;

            this.Cursor = System.Windows.Input.Cursors.Wait;

            ProdSycn_11st();

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Unbinds the 11st grid after a product search, as the Naver handler does.
        /// </summary>
        private void fbProduct_11st_AfterFind(object sender, bool succ) {
            dataGrid_11st.ItemsSource = null;
        }




        //11번가 Prod

        private void ProdSycn_11st() {
            // Same run structure as NaverProdSycn, but each row gets two lookups: the product
            // itself and its stock (option) list. No rows are deleted when an option does not
            // match.
            double iRecordCnt = double.Parse(dataGrid_11st.SelectedItems.Count.ToString());
            int iSyncCnt;
            string sMsg = string.Empty;

            MjWpfForms.ProgressDialog progressDialog = new MjWpfForms.ProgressDialog();
            progressDialog.Show(Owner, "11번가 상품 매핑작업중...", iRecordCnt);

            m_dtTable_Err.Clear();

            iSyncCnt = 0;
            foreach (DataRowView _datarowview in dataGrid_11st.SelectedItems) {
                bool bLinkYn = false;

                DataRow _nRow = _datarowview.Row;

                if (!GetProdValid_11st(_nRow, out sMsg)) {
                    SetErrDataTable(_nRow, sMsg);
                    continue;
                }

                DataTable _dtSearch = m_mod11stApi.OneProdSearch_11st(GVar.Db, _nRow["m_pcode"].ToString(), false, true, i_OmKey);
                DataTable _dtSearchStock = m_mod11stApi.OneProdSearchStock_11st(GVar.Db, _nRow["m_pcode"].ToString(), false, true, i_OmKey);
                if (_dtSearch != null) {
                    // A single stock entry together with a row that has no option code is treated
                    // as a product without options. The code and name come from the product
                    // lookup, the option columns are blanked, and bLinkYn is false.
                    if (_dtSearchStock.Rows.Count == 1 && string.IsNullOrEmpty(_nRow["m_opcode"].ToString())) {
                        bLinkYn = false;

                        _nRow["om_pcode"] = _dtSearch.Rows[0]["o_pcode"].ToString();
                        _nRow["om_pname"] = _dtSearch.Rows[0]["o_pname"].ToString();

                        _nRow["om_opcode"] = string.Empty;
                        _nRow["om_opname"] = string.Empty;
                            
                    } else {
                        bLinkYn = true;

                        // Otherwise the stock entry is chosen where prdStckNo equals the row's
                        // option code. When none matches, the om_* columns keep the values loaded
                        // by the query and ProdSync still runs with bLinkYn true.
                        DataRow[] _rows = _dtSearchStock.Select(" prdStckNo = '" + _nRow["m_opcode"].ToString() + "'");
                        
                        if (_rows != null && _rows.Length > 0) {
                            _nRow["om_pcode"] = _rows[0]["o_pcode"].ToString();
                            _nRow["om_opcode"] = _rows[0]["o_opcode"].ToString();
                            _nRow["om_pname"] = _rows[0]["o_pname"].ToString();
                            _nRow["om_opname"] = _rows[0]["o_opname"].ToString();
                        }
                    }

                    if (m_dbObject_Product_Om.ProdSync(GVar.Db, _nRow, i_OmKey, _nRow["code"].ToString(), out sMsg, bLinkYn, false, true)) {
                        iSyncCnt++;
                    } else {
                        SetErrDataTable(_nRow, sMsg);
                    }
                } else {
                    // A null product lookup is recorded with the empty message from validation,
                    // which SetErrDataTable replaces with its default text.
                    SetErrDataTable(_nRow, sMsg);
                }

                progressDialog.Increase();
            }

            if (progressDialog != null) progressDialog.Close();


            if (iSyncCnt > 0) {
                if (iRecordCnt == iSyncCnt) {
                    MessageBox.Show("※ 총 " + iRecordCnt.ToString() + "건 중 " + iSyncCnt.ToString() + "건 전송성공", Properties.Resources.Str01055);
                } else {
                    ShowErrDataTable("※ 총 " + iRecordCnt.ToString() + "건 중 " + iSyncCnt.ToString() + "건 전송성공");
                }
            } else {
                ShowErrDataTable("※ 총 " + iRecordCnt.ToString() + "건 중 " + iSyncCnt.ToString() + "건 전송성공");
            }

            RefreshSheet_Main();
        }

        /// <summary>
        /// Applies the same three checks as GetProdValid_Naver against the current account. Only
        /// the wording of the message for a missing product code differs.
        /// </summary>
        private bool GetProdValid_11st(DataRow _nRow, out string _sMsg) {
            string sQuery = string.Empty;
            string sMsg = string.Empty;

            if (string.IsNullOrEmpty(_nRow["m_pcode"].ToString())) {
                sMsg = "상품명 : [" + _nRow["pname"].ToString() + "] -  매핑가능한 11번가 상품코드가 없습니다.";
                _sMsg = sMsg;
                return false;//매핑가능한 스토어 상품코드가 없습니다.
            }

            string strMsg01 = string.Empty;

            // Same rules as GetProdValid_Naver, including the rejection at a single
            // conflicting row.
            sQuery = string.Format(" SELECT * FROM om_prod_sync WHERE om_key = {0} and om_pcode = '{1}' ", i_OmKey, EscapeSqlText(_nRow["m_pcode"].ToString()));

            if (!string.IsNullOrEmpty(_nRow["m_opcode"].ToString())) {
                sQuery += string.Format(" AND om_opcode = '{0}' ", EscapeSqlText(_nRow["m_opcode"].ToString()));
                strMsg01 = "] 옵션코드 : [" + _nRow["m_opcode"].ToString();
            } else {
                sQuery += string.Format(" AND om_opcode = '' ");
            }

            sQuery += " AND pcode <> " + _nRow["code"].ToString();

            DataTable _dtChk = GVar.Db.GetDataTable(sQuery, true, false);
            if (_dtChk != null && _dtChk.Rows.Count > 0) {
                sMsg = "상품코드 : [" + _nRow["m_pcode"].ToString() + strMsg01 + "] -  등록된 매핑정보는 이미 다른 상품에 매핑된 상품입니다.";
                _sMsg = sMsg;
                return false;//스토어 상품이 이미 다른 상품에 매핑된 상품입니다.
            }

            // With multiple mappings not allowed (default "False"), any sync row that ties this
            // product to another product and option pair rejects the row.
            if (!bool.Parse(GVar.ConfigDB.GetValue("상품다중매핑허용", "False"))) {
                sQuery = string.Format(" SELECT * FROM om_prod_sync WHERE om_key = {0} and pcode = {1} ", i_OmKey, _nRow["code"].ToString());
                sQuery += string.Format(" AND NOT (om_pcode = '{0}' ", EscapeSqlText(_nRow["m_pcode"].ToString()));
                if (!string.IsNullOrEmpty(_nRow["m_opcode"].ToString())) {
                    sQuery += string.Format(" AND om_opcode = '{0}' ", EscapeSqlText(_nRow["m_opcode"].ToString()));
                } else {
                    sQuery += string.Format(" AND om_opcode = '' ");
                }
                sQuery += " ) ";
                _dtChk = GVar.Db.GetDataTable(sQuery, true, false);
                if (_dtChk != null && _dtChk.Rows.Count > 0) {
                    _sMsg = "상품명 : [" + _nRow["pname"].ToString() + "] -  이미 다른 상품정보에 매핑된 상품입니다.";
                    return false;//이미 연동된 다른 스토어 상품이 있습니다.
                }
            }

            _sMsg = sMsg;
            return true;
        }







        // Coupang Prod
        private void RefreshSheet_Coupang() {
            // Same filter building as RefreshSheet_Naver, with site code 6 and the Coupang
            // controls. It stops with a message when the Coupang tab has no account Tag or i_OmKey
            // is not positive.
            if (TabCoupang.Tag.ToString() == "" || i_OmKey <= 0) {
                MessageBox.Show("오픈마켓 key값을 가져오지 못하였습니다.\n설정을 확인하여 주십시오.", "확인");
                return;
            }

            string strSql = GetSqlSelect(6, i_OmKey);

            string _swhr = string.Empty;
            _swhr += " AND a.code <> 1";
            _swhr += string.Format(" AND b.ocode = {0} ", cmbOfficeCategory.SelectedValue);

            if (fbProduct_Coupang.ResultMutiCode == "" || fbProduct_Coupang.ResultMutiCode == null) {
                if (fbProduct_Coupang.Code != string.Empty && int.Parse(fbProduct_Coupang.Code) > 0) {
                    _swhr += " AND a.code = " + fbProduct_Coupang.Code;
                } else if (fbProduct_Coupang.Text != string.Empty) {
                    _swhr += " AND a.name LIKE '" + EscapeSqlText(fbProduct_Coupang.Text) + "'";
                }
            } else {
                _swhr += string.Format(" AND a.code  {0}", fbProduct_Coupang.ResultMutiCode);
            }

            if (!string.IsNullOrEmpty(txtCode_Coupang.Text)) {
                _swhr += string.Format(" AND COALESCE(c.om_pcode, ps.om_pcode) LIKE '%{0}%'", EscapeSqlText(txtCode_Coupang.Text));
            }

            if (txtFind_P_Coupang.Text != string.Empty && m_FindSetupWindow_Coupang.SelCount() > 0) {
                _swhr += " AND (" + m_FindSetupWindow_Coupang.GetSQL(txtFind_P_Coupang.Text) + ")";
            }

            if (cmbSycnYn_Coupang.SelectedIndex == 1) {
                _swhr += " AND IFNULL(ps.om_pcode,'') <> ''";
            } else if (cmbSycnYn_Coupang.SelectedIndex == 2) {
                _swhr += " AND IFNULL(ps.om_pcode,'') = ''";
            }

            strSql = GetSqlSelectWithNoLink(6, i_OmKey, _swhr, cmbSycnYn_Coupang.SelectedIndex);

            if (m_dtTable_Coupang != null) m_dtTable_Coupang.Dispose();
            m_dtTable_Coupang = GVar.Db.GetDataTable(strSql, true, false);            
            
            dataGrid_Coupang.ItemsSource = m_dtTable_Coupang;
        }
        /// <summary>
        /// A generic sync handler chosen by the button's Tag. Only "coupang" selects a table, grid,
        /// display name and account key, and any other Tag leaves the table null, which ends at the
        /// "select products" message. Rows are checked with the shared GetProdValid and looked up
        /// through GetProdOptions.
        /// </summary>
        private void btnProdSyncCheck_Click(object sender, RoutedEventArgs e) {
            string sMenuType = (sender as System.Windows.Controls.Control).Tag.ToString();

            string strMarketName = string.Empty;
            int iMarketKey = -1;

            DataTable dataTable = null;
            MjDataGrid dataGrid = null;
            if (sMenuType != null) {
                if (sMenuType == "coupang") {
                    dataTable = m_dtTable_Coupang;
                    dataGrid = dataGrid_Coupang;
                    strMarketName = "쿠팡";
                    iMarketKey = i_OmKey;
                }
            }

            if (dataTable == null) {
                MessageBox.Show("매핑정보를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }
            if (dataTable.Rows.Count == 0) {
                MessageBox.Show("매핑정보를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }
            if (dataGrid.SelectedItems.Count == 0) {
                MessageBox.Show("매핑정보를 갱신할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            if (MsgBox.ShowYesNo("정말 선택한 상품의 매핑정보를 갱신하겠습니까?\n\n" 
                                    + strMarketName 
                                    + " 상품과 매핑정보가 다를경우 갱신하는 기능입니다.\n\n" 
                                    + strMarketName + " 상품 수에 따라 처리시간이 다소 걸릴 수 있습니다.", "매핑갱신처리")
                == MessageBoxResult.No) return;

            this.Cursor = System.Windows.Input.Cursors.Wait;

            #region 
            // Same run structure as NaverProdSycn: count, progress, clear errors, go through the
            // rows, report, then query again.
            double iRecordCnt = double.Parse(dataGrid.SelectedItems.Count.ToString());
            int iSyncCnt;
            string sMsg = string.Empty;

            ProgressDialog progressDialog = new ProgressDialog();
            progressDialog.Show(Owner, strMarketName + " 상품 매핑작업중...", iRecordCnt);

            m_dtTable_Err.Clear();

            iSyncCnt = 0;
            foreach (DataRowView _datarowview in dataGrid.SelectedItems) {
                bool bLinkYn = false;

                DataRow _nRow = _datarowview.Row;

                // The shared validation takes the marketplace name for its message and checks
                // against iMarketKey, which here equals i_OmKey.
                if (!GetProdValid(strMarketName, iMarketKey, _nRow, out sMsg)) {
                    SetErrDataTable(_nRow, sMsg);
                    continue;
                }

                DataTable _dtSearch = null;

                if (sMenuType != null) {
                    if (sMenuType == "coupang") {
                        _dtSearch = m_modCoupangApi.GetProdOptions(GVar.Db, true, iMarketKey, _nRow["m_pcode"].ToString());
                    }
                }

                if (_dtSearch != null) {
                    // A single option row with an empty option code is a product without options.
                    // Unlike the Naver path, the option name and code are copied from that row
                    // rather than blanked.
                    if (_dtSearch.Rows.Count == 1 && string.IsNullOrEmpty(_dtSearch.Rows[0]["o_opcode"].ToString())) {
                        bLinkYn = false;

                        _nRow["om_pname"] = _dtSearch.Rows[0]["o_pname"].ToString();
                        _nRow["om_pcode"] = _dtSearch.Rows[0]["o_pcode"].ToString();

                        _nRow["om_opname"] = _dtSearch.Rows[0]["o_opname"].ToString();
                        _nRow["om_opcode"] = _dtSearch.Rows[0]["o_opcode"].ToString();
                    } else {
                        bLinkYn = true;

                        // Any other result needs an option code on the row. There is no -1 marker
                        // case here, so a missing code is always an error.
                        if (string.IsNullOrEmpty(_nRow["m_opcode"].ToString())) {
                            sMsg = "옵션상품의 옵션코드가 입력되지 않았습니다.";
                            SetErrDataTable(_nRow, sMsg);

                            continue;
                        }

                        // When no option matches, the om_* columns keep the queried values and
                        // ProdSync still runs with bLinkYn true.
                        DataRow[] _rows = _dtSearch.Select(" o_opcode = '" + _nRow["m_opcode"].ToString() + "'");
                        
                        if (_rows != null && _rows.Length > 0) {
                            _nRow["om_pname"] = _rows[0]["o_pname"].ToString();
                            _nRow["om_pcode"] = _rows[0]["o_pcode"].ToString();
                            _nRow["om_opname"] = _rows[0]["o_opname"].ToString();
                            _nRow["om_opcode"] = _rows[0]["o_opcode"].ToString();
                        }
                    }

                    if (m_dbObject_Product_Om.ProdSync(GVar.Db, _nRow, i_OmKey, _nRow["code"].ToString(), out sMsg, bLinkYn, false, true)) {
                        iSyncCnt++;
                    } else {
                        SetErrDataTable(_nRow, sMsg);
                    }
                } else {
                    SetErrDataTable(_nRow, sMsg);
                }

                progressDialog.Increase();
            }

            if (progressDialog != null) progressDialog.Close();


            if (iSyncCnt > 0) {
                if (iRecordCnt == iSyncCnt) {
                    MessageBox.Show("※ 총 " + iRecordCnt.ToString() + "건 중 " + iSyncCnt.ToString() + "건 전송성공", Properties.Resources.Str01055);
                } else {
                    ShowErrDataTable("※ 총 " + iRecordCnt.ToString() + "건 중 " + iSyncCnt.ToString() + "건 전송성공");
                }
            } else {
                ShowErrDataTable("※ 총 " + iRecordCnt.ToString() + "건 중 " + iSyncCnt.ToString() + "건 전송성공");
            }
            #endregion

            RefreshSheet_Main();

            // The cursor is restored only after the query has run again.
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Validation shared by the generic sync handler. The marketplace name is used only in the
        /// message, and the account key is passed in rather than read from i_OmKey.
        /// </summary>
        private bool GetProdValid(string _sStoreName, int _iSiteKeyCode, DataRow _nRow, out string _sMsg) {
            string sQuery = string.Empty;
            string sMsg = string.Empty;

            if (string.IsNullOrEmpty(_nRow["m_pcode"].ToString())) {
                sMsg = string.Format("상품명 : [{0}] -  매핑가능한 {1} 상품코드가 없습니다.", _nRow["pname"], _sStoreName);
                _sMsg = sMsg;
                return false;//매핑가능한 스토어 상품코드가 없습니다.
            }

            // Unlike the per-marketplace versions, an empty option code adds no option condition.
            // Any option of the same product code held by another product therefore rejects the
            // row: for example, another product synced to (P1, O5) blocks this row with P1 and no
            // option.
            sQuery = string.Format(" SELECT * FROM om_prod_sync WHERE om_key = {0} and om_pcode = '{1}' ", _iSiteKeyCode, EscapeSqlText(_nRow["m_pcode"].ToString()));

            if (!string.IsNullOrEmpty(_nRow["m_opcode"].ToString())) {
                sQuery += string.Format(" AND om_opcode = '{0}' ", EscapeSqlText(_nRow["m_opcode"].ToString()));
            }

            sQuery += " AND pcode <> " + _nRow["code"].ToString();

            DataTable _dtChk = GVar.Db.GetDataTable(sQuery, true, false);
            // Any single row synced to another product rejects here, as in the per-marketplace
            // versions.
            if (_dtChk != null && _dtChk.Rows.Count > 0) {
                sMsg = string.Format("상품명 : [{0}] -  등록된 매핑정보는 이미 다른 상품에 매핑된 상품입니다.", _nRow["pname"]);
                _sMsg = sMsg;
                return false;//스토어 상품이 이미 다른 상품에 매핑된 상품입니다.
            }

            // This second check matches the per-marketplace versions, including the comparison of
            // an empty option code with ''.
            if (!bool.Parse(GVar.ConfigDB.GetValue("상품다중매핑허용", "False"))) {
                sQuery = string.Format(" SELECT * FROM om_prod_sync WHERE om_key = {0} and pcode = {1} ", _iSiteKeyCode, _nRow["code"].ToString());
                sQuery += string.Format(" AND NOT (om_pcode = '{0}' ", EscapeSqlText(_nRow["m_pcode"].ToString()));
                if (!string.IsNullOrEmpty(_nRow["m_opcode"].ToString())) {
                    sQuery += string.Format(" AND om_opcode = '{0}' ", EscapeSqlText(_nRow["m_opcode"].ToString()));
                } else {
                    sQuery += string.Format(" AND om_opcode = '' ");
                }
                sQuery += " ) ";
                _dtChk = GVar.Db.GetDataTable(sQuery, true, false);
                if (_dtChk != null && _dtChk.Rows.Count > 0) {
                    _sMsg = "상품명 : [" + _nRow["pname"].ToString() + "] -  이미 다른 상품정보에 매핑된 상품입니다.";
                    return false;//이미 연동된 다른 스토어 상품이 있습니다.
                }
            }

            _sMsg = sMsg;
            return true;
        }

        /// <summary>
        /// Coupang find box: Enter queries, and focus returns to the box when no rows came back.
        /// </summary>
        private void txtFind_P_Coupang_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return) {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                if (m_dtTable_Coupang == null || m_dtTable_Coupang.Rows.Count == 0) {
                    txtFind_P_Coupang.Focus();
                }
            }
        }

        private void btnFindSetup_Coupang_Click(object sender, RoutedEventArgs e) {
            m_FindSetupWindow_Coupang.ShowDialog(btnFindSetup_Coupang, System.Windows.HorizontalAlignment.Center);
        }

        /// <summary>
        /// Chooses the grid and table from the site category of the current i_OmKey, using the same
        /// 1, 3 and 6 codes as SetTabDock. For any other category both stay null, and the null
        /// table check ends at the message before the grid is touched.
        /// </summary>
        private void btnProdSyncDel_Click(object sender, RoutedEventArgs e) {
            int i_SiteKey = int.Parse(OmSiteKeyTable.GetSiteInfo(i_OmKey, 2));

            MjDataGrid _dataGrid = null;
            DataTable _dtChk = null;
            switch (i_SiteKey) {
                case 1: _dataGrid = dataGrid_Naver;
                    _dtChk = m_dtTable_Naver;
                    break;
                case 3: _dataGrid = dataGrid_11st;
                    _dtChk = m_dtTable_11st;
                    break;
                case 6: _dataGrid = dataGrid_Coupang;
                    _dtChk = m_dtTable_Coupang;
                    break;
            }

            if (_dtChk == null || _dtChk.Rows.Count == 0 || _dataGrid.SelectedItems.Count == 0) {
                MessageBox.Show("매핑정보를 삭제할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            if (MsgBox.ShowYesNo("정말 선택한 상품의 매핑정보를 삭제하겠습니까?", "매핑삭제")
                == MessageBoxResult.No)
                return;

            this.Cursor = System.Windows.Input.Cursors.Wait;

            ProdDel(i_SiteKey, _dataGrid, _dtChk);

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Deletes the mappings of the selected rows. The link row is deleted first, using the
        /// linked codes (m_pcode and m_opcode). Only when that succeeds is the row counted and the
        /// sync row deleted, using the synced codes (om_pcode and om_opcode).
        /// </summary>
        private void ProdDel(int i_SiteKey, MjDataGrid _dataGrid, DataTable _dtTable) {
            if (i_SiteKey < 0)
                return;

            double iRecordCnt = double.Parse(_dataGrid.SelectedItems.Count.ToString());
            string strResult = string.Empty;
            int iSyncCnt;
            string sMsg = string.Empty;

            ProgressDialog progressDialog = new ProgressDialog();
            progressDialog.Show(Owner, "상품 매핑삭제중...", iRecordCnt);

            m_dtTable_Err.Clear();

            iSyncCnt = 0;

            // btnProdSyncDel_Click already rejects an empty table, so from that caller this return
            // is not reached.
            if (_dtTable != null && _dtTable.Rows.Count <= 0)
                return;

            foreach (DataRowView _datarowview in _dataGrid.SelectedItems) {
                DataRow _nRow = _datarowview.Row;

                // Rows without a linked product code have nothing to delete. They are recorded as
                // errors and skipped without advancing the progress dialog.
                if (_nRow["m_pcode"].ToString() == string.Empty) {
                    SetErrDataTable(_nRow, "매핑 등록된 정보가 없습니다.");
                    continue;
                }

                // When ProdLinkcDel returns false, the row is simply left uncounted and the sync
                // row is kept.
                if (m_dbObject_Product_Om.ProdLinkcDel(GVar.Db, i_OmKey,
                                                       _nRow["code"].ToString(), _nRow["m_pcode"].ToString(),
                                                       _nRow["m_opcode"].ToString())) {
                    iSyncCnt++;
                    m_dbObject_Product_Om.ProdSyncDel(GVar.Db, i_OmKey,
                                                      _nRow["code"].ToString(), _nRow["om_pcode"].ToString(),
                                                      _nRow["om_opcode"].ToString());
                }

                progressDialog.Increase();
            }

            // A plain message appears only when every selected row was deleted. The grid is
            // queried again only when at least one deletion succeeded; otherwise only the error
            // dialog is shown.
            if (iSyncCnt > 0) {
                if (iRecordCnt == iSyncCnt) {
                    MessageBox.Show("※ 총 " + iRecordCnt.ToString() + "건 중 " + iSyncCnt.ToString() + "건 삭제성공", Properties.Resources.Str01055);
                } else {
                    ShowErrDataTable("※ 총 " + iRecordCnt.ToString() + "건 중 " + iSyncCnt.ToString() + "건 삭제성공");
                }

                RefreshSheet_Main();
            } else {
                ShowErrDataTable("※ 총 " + iRecordCnt.ToString() + "건 중 " + iSyncCnt.ToString() + "건 삭제성공");
            }

            if (progressDialog != null) progressDialog.Close();
        }

        /// <summary>
        /// Shared by the store combos of all three tabs. The first selection, which has no removed
        /// item, is ignored. After that, choosing a store makes its value the current account key
        /// and runs the query.
        /// </summary>
        private void cmbStoreName_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count == 0)
                return;

            MjWpfControls.MjComboBox _cmb = sender as MjWpfControls.MjComboBox;

            if (_cmb != null && _cmb.SelectedValue != null) {
                i_OmKey = System.Convert.ToInt32(_cmb.SelectedValue);
                ControlsUtil.PerformClick(btnQuery);
            }
        }
    }
}
