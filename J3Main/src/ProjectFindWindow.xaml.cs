/*
 * Runs a modal WPF dialog that searches projects (rows of constrt, aliased a) and returns one or
 * several chosen rows to the caller through IFindWindow. The constructor turns the caller's Params
 * and the user's saved form and grid settings into a FindWindowHelper bound to dataGrid1, which
 * runs every query and holds the loaded and selected rows. On load the search fields are
 * registered. On first render the initial query runs, and the helper's verdict can close the
 * window, select a row or open the add dialog. RefreshSheet builds a WHERE fragment from Params
 * and pairs it with GetSqlSelect. Add and edit go through ProjectSaveWindow and refresh only the
 * affected row, while the load button opens a second instance of this window to link more projects
 * to the current customer.
 */
namespace J3Main {
    using System;
    using System.Data;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using DevExpress.Xpf.Grid;
    using J3Main.BaseClasses;
    using J3Main.UserControls;
    using J3Main.DbObject;
    using J3Main.Modules;
    using MjLib;
    using MjWpfForms;
    using MjWpfControls;
    using J3Main.Properties;

    /// <summary>
    /// ProjectFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProjectFindWindow : Window, IFindWindow {

        //-----------------------------------------------------------------------------
        //
        //    필    드
        //
        //-----------------------------------------------------------------------------

        Params                      m_parms;
        /// <summary>
        /// Owns the loaded table (m_dtTable), the multi-select result table and the call type;
        /// every query and single-row refresh in this window goes through it.
        /// </summary>
        FindWindowHelper            m_helper;
        /// <summary>
        /// Search-field options dialog with its own saved settings, keyed by the form config ID
        /// plus "_FindSetup"; it is closed explicitly in Window_Closing.
        /// </summary>
        FindSetupWindow             m_FindSetupWindow;
        ProjectTable                m_dbObject;
        /// <summary>
        /// Per-user form settings keyed by the runtime class name; the two check box states and the
        /// search limit are persisted here as text.
        /// </summary>
        IConfigManager              m_cfgForm;
        /// <summary>
        /// Grid layout settings, looked up by the form config's ID, so the form config must be read
        /// first.
        /// </summary>
        IConfigManager              m_cfgGrid;

        //-----------------------------------------------------------------------------
        //
        //    생 성 자
        //
        //-----------------------------------------------------------------------------

        public ProjectFindWindow(object _parms) {

            InitializeComponent();

            //-------------------------------------------------------------------------
            // parameter 해석
            //-------------------------------------------------------------------------
            if (_parms == null || !(_parms is Params)) {
                // A null argument or one that is not a Params falls back to defaults: empty find
                // text, Ocode 0 (the login user's office), CCode 0 (no customer filter) and add
                // allowed.
                this.m_parms = new Params("");
            }
            else {
                this.m_parms = (Params)_parms;
            }

            Type thisType   = this.GetType();
            this.m_dbObject    = new ProjectTable(GVar.Db);
            // GetType().Name is the runtime class name, so the settings key follows the actual
            // window type.
            this.m_cfgForm  = GMod.GetUserConfig(thisType.Name, 1);                   //폼 기본 설정 읽기
            this.m_cfgGrid  = GMod.GetUserGridConfig(this.m_cfgForm.GetID());                //그리드 설정 읽기

            // Built before the helper because the helper constructor takes it.
            this.m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(this.m_cfgForm.GetID() + "_FindSetup", 1));
            // The "a" argument is the same table alias used in GetSqlSelect and RefreshSheet.
            this.m_helper = new FindWindowHelper(this, this.dataGrid1, Properties.Resources.Str00188, this.m_dbObject, this.m_FindSetupWindow, this.m_cfgForm, "a",null);
            //-------------------------------------------------------------------------
            // 마감제외 일감만 표시여부
            //-------------------------------------------------------------------------
            this.chkHidden.IsChecked        = bool.Parse(this.m_cfgForm.GetValue("chkHidden",                "False"));
            // The filter runs on rows already in the grid, not in SQL: rows whose complete_date is
            // before today are hidden, and rows with no complete_date stay visible.
            if (true == this.chkHidden.IsChecked) {
                this.dataGrid1.FilterString = "([complete_date] >= #" + DateTime.Today.ToString("yyyy/MM/dd") + "#) OR ([complete_date] is null)";
            }
            this.chkOrderbyDESC.IsChecked   = bool.Parse(this.m_cfgForm.GetValue("chkOrderbyDESC",          "False"));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // If the shared load step fails, the window closes before any search fields or
            // parameters are applied.
            if(GMod.WindowLoadedCommon(this, this.m_cfgForm) == false) {
                this.Close();
                return;
            }

            this.searchLimitBox.Setting(this.m_cfgForm);

            // The grid style and single-select mode are set up before the search fields are
            // registered.
            this.InitSpread();
            // Both columns are matched with LIKE and qualified with the a alias so they fit the
            // select built in GetSqlSelect.
            this.m_FindSetupWindow.AddA("a.const_name", Properties.Resources.Str05561, FindSetupWindow.OperatorType.LIKE, true);
            this.m_FindSetupWindow.AddA("a.remarks"   , Properties.Resources.Str00034, FindSetupWindow.OperatorType.LIKE, false);
            // Runs after the AddA calls so the saved choices can refer to fields that are already
            // registered.
            this.m_FindSetupWindow.LoadRecentSetting();
            this.m_FindSetupWindow.Owner = this;

            txtFind.Text = this.m_parms.FindText;

            // If the caller requires a customer but passed none (CCode of 0 or below), the user is
            // warned, FindText is cleared and DialogResult is set to true, which ends the modal
            // dialog with a positive result and empty text.
            if (this.m_parms.IsMustCustomerSearch && this.m_parms.CCode <= 0) {
                MsgBox.ShowExclamation(Properties.Resources.Str05553, GMod.GetApplicationProductName());
                this.m_parms.FindText = "";
                this.DialogResult = true;
                return;
            }
        }

        private void InitSpread() {
            // 그리드 스타일 설정
            this.dataGrid1.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            // Only single-select mode hands grid selection setup to the helper; multi-select keeps
            // the grid's own selection, which DataSelect reads.
            if (this.m_parms.IsAllowMultiSelect == false) {
                this.m_helper.InitOneSelectGrid();
            }
            //-------------------------------------------------------------------------
            // 작업등록 간사, GVar.LoginUser가 관리자가 아니면 일자 숨김
            //-------------------------------------------------------------------------
            if (GVar.ConfigDB.AddonToolSmart == true && GVar.LoginUser.IsAdmin == false) {
                this.dataGrid1.SetColumnHidden("data_created", true);
                this.dataGrid1.SetColumnHidden("data_updated", true);
            }
            
            // The nested instance opened by btnLoad sets this flag to false, so it hides its own
            // load button and panel and gets a different title.
            if (this.m_parms.IsShowHiddenLoadData == false) {
                this.btnLoad.Visibility     = Visibility.Hidden;
                this.spLoad.Visibility      = Visibility.Hidden;
                this.Title                  = Properties.Resources.Str02335 + "(불러오기)";
            } else {
                this.btnLoad.Visibility     = Visibility.Visible;
                this.spLoad.Visibility      = Visibility.Visible;
                this.Title                  = Properties.Resources.Str02335;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e) {
            // The true flag marks this as the first query, which the helper may treat differently
            // from a manual refresh.
            this.RefreshSheet(true);

            string beforeMsg = string.Empty;
            // A non-empty exclusion list marks the nested load instance, and that instance passes
            // a message to the helper.
            if (this.m_parms.sDuplicateCodes != string.Empty) {
                beforeMsg = Properties.Resources.Str05554;
            }

            // The helper inspects the first result: CLOSE closes, SELECTED returns the chosen row,
            // SHOW_ADDNEW goes straight to the add dialog, and SHOW_DIALOG leaves the window open
            // for the user.
            switch (this.m_helper.FormShownCommon(this.m_parms, beforeMsg)) {
                case FindWindowHelper.FindResult.CLOSE:
                    this.Close();
                    break;
                case FindWindowHelper.FindResult.SELECTED:
                    this.DataSelect();
                    break;
                case FindWindowHelper.FindResult.SHOW_ADDNEW:
                    // If the new project is saved, its row is refreshed into the grid and
                    // selected. The window closes whether or not the add dialog was saved.
                    if (this.DataAdd() == true) {
                        this.DataSelect();
                    }
                    this.Close();
                    break;
                case FindWindowHelper.FindResult.SHOW_DIALOG:
                    break;
                    default:
                    break;
            }
        }

        //-----------------------------------------------------------------------------
        // Window_Closing
        //-----------------------------------------------------------------------------
        private void Window_Closing(object sender, CancelEventArgs e) {
            // The owned setup window is closed first, then form settings and grid layout are
            // saved.
            this.m_FindSetupWindow.Close();
            GMod.WindowClosingCommon(this, this.m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        }

        #region PreviewKeyDown
        /// <summary>
        /// F2, F3, F5 and F9 fire only with no modifier keys and reuse the matching button click
        /// handlers; F4 and every other key pass through unhandled.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            // 단축키 처리!!
            switch (e.Key) {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(this.btnAdd);
                        e.Handled = true;
                    }
                    break;
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(this.btnEdit);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F9:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(this.btnLoad);
                        e.Handled = true;
                    }
                    break;
                case Key.F4:
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region 버튼 관련
        private void btnQuery_Click(object sender, RoutedEventArgs e) {
            RefreshSheet(false);
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e) {
            this.DataSelect();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e) {
            this.DataAdd();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e) {
            // Passes the focused row handle; DataEdit refuses the edit when the helper returns no
            // key for it.
            this.DataEdit(this.dataGrid1.View.FocusedRowHandle);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e) {
            this.m_FindSetupWindow.ShowDialog(this.btnFindSetup);
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e) {
            // Only a left-button double click selects, through the same path as the Select button.
            if (e.ChangedButton != MouseButton.Left) {
                return;
            }
            ControlsUtil.PerformClick(this.btnSelect);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e) {
            // Enter is marked handled before selecting, so the grid does not also run its own
            // Enter handling.
            if (e.Key == Key.Return) {
                e.Handled = true;
                ControlsUtil.PerformClick(this.btnSelect);
            }
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e) {
            // Enter in the search box runs the query, just like F5 or the Query button.
            if (e.Key == Key.Return) {
                ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;
            }
        }

        #endregion

        // 선택 처리
        private bool DataSelect() {
            // In single-select mode the helper picks the focused row and fills the single result.
            if (this.m_parms.IsAllowMultiSelect == false) {
                return this.m_helper.DataSelectCommon();
            }

            // When SelectedItems is empty, the focused row is used instead; a negative focused
            // handle means no row at all, so selection fails with a message.
            if (this.dataGrid1.SelectedItems.Count == 0) {
                // DataControlBase.SelectedItems로 읽을 수 없는 엉뚱한 상황.
                if (this.dataGrid1.View.FocusedRowHandle < 0) {
                    MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                    return false;
                }


                this.dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);
            }

            // 다중 선택
            this.m_helper.SelectedDataTable = this.m_helper.m_dtTable.Clone();
            foreach (DataRowView dtRow in this.dataGrid1.SelectedItems) {
                string key = dtRow.Row[this.m_dbObject.KeyField].ToString();
                this.m_helper.SelectedDataTable.ImportRow(this.m_helper.m_dtTable.Rows.Find(key));
            }

            // Setting DialogResult to true tells the caller to read GetResultTable.
            this.DialogResult = true;
            this.Close();
            return true;
        }


        //-----------------------------------------------------------------------------
        // IFindWindow Impl
        //-----------------------------------------------------------------------------
        public DataRow GetResultRow() {
            // Single-select result, read after the dialog returns.
            return this.m_helper.GetResultRowCommon();
        }

        public DataTable GetResultTable() {
            // Multi-select result built in DataSelect; btnLoad reads it from the nested instance.
            return this.m_helper.SelectedDataTable;
        }

        public string GetResultCallType() {
            // Reports how the dialog ended, as recorded by the helper.
            return this.m_helper.CallType;
        }

        /// <summary>
        /// The employees table is joined three times under different aliases to get the creator,
        /// updater and person-in-charge names. The customer link table is joined only when CCode is
        /// above 0, matching the e.ccode condition that RefreshSheet adds in the same case.
        /// </summary>
        string GetSqlSelect() {
            string sql =
                " select a.code, a.const_name, a.start_date, a.complete_date, d.name as charge_name, a.cust_charge_name,  a.hpno, a.faxno, a.hpno, a.hidden, a.remarks, a.data_created, a.data_creator, a.data_updated, a.data_updater,  b.name as data_creator_name, c.name as data_updater_name " +
                " from constrt a  LEFT JOIN employees AS b ON a.data_creator = b.code  LEFT JOIN employees AS c ON a.data_updater = c.code  LEFT JOIN employees AS d ON a.charge_code = d.code ";

            if (this.m_parms.CCode > 0) {
                sql += " LEFT JOIN customer_x_constrt AS e ON e.gcode = a.code ";
            }

            return sql;
        }

        // 스프레드 시트 배치
        private void RefreshSheet(bool _isFirstQuery=false) {
            //--------------------------------------------------------------------------------------
            // 지사
            //--------------------------------------------------------------------------------------
            string swhere = string.Empty;

            // Ocode above 0 filters to that office, 0 uses the login user's office, and a negative
            // value opens the group with 1=1, so no office filter applies.
            if (this.m_parms.Ocode > 0) {
                swhere += " AND ((a.ocode = " + this.m_parms.Ocode.ToString();
            }
            else if (this.m_parms.Ocode == 0) {
                swhere += " AND ((a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }
            else {
                swhere += " AND ((1=1";
            }

            // Hidden projects are left out unless the caller asked to show them.
            if (this.m_parms.IsShowHiddenData == false) {
                swhere += " AND a.hidden = 0";
            }

            if (m_parms.CCode > 0) {
                swhere += " AND e.ccode = " + m_parms.CCode.ToString();
            }

            // Closes both open parentheses and adds OR a.code = 0, so the code-0 row comes back
            // whatever the office, hidden or customer filters say. Example: Ocode 3, CCode 7,
            // hidden rows excluded gives " AND ((a.ocode = 3 AND a.hidden = 0 AND e.ccode = 7 ) or
            // a.code = 0)".
            swhere += " ) or a.code = 0)";

            // Added outside the OR group, so the exclusion applies to code 0 as well; btnLoad's
            // list always ends in 0 and so removes that row from the nested window.
            if (this.m_parms.sDuplicateCodes != string.Empty) {
                swhere += " AND a.code NOT IN (" + this.m_parms.sDuplicateCodes + ")";
            }

            string orderByString = string.Empty;
            // Results are sorted by project code, descending when the check box is on.
            if (this.chkOrderbyDESC.IsChecked == true) {
                orderByString = "a.code DESC";
            }
            else {
                orderByString = "a.code";
            }

            string tmpSql = this.GetSqlSelect();
            // The helper combines the select, this WHERE fragment, the search text, the row limit
            // and the ordering.
            this.m_helper.RefreshSheetCommon(
                    tmpSql,
                    swhere,
                    this.txtFind.Text,
                    this.searchLimitBox,
                    _isFirstQuery,
                    orderByString
                );
        }

        /// <summary>
        /// Reloads one row by its code with the same select, after an add or edit, without
        /// requerying the whole grid.
        /// </summary>
        private void RefreshSheetRow(string _code, SaveMode _savemode) {
            this.m_helper.RefreshSheetRowCommon(
                    this.GetSqlSelect(),
                    _code,
                    _savemode
                );
        }

        private bool DataAdd() {
            // The customer code is passed as text, and the new project's code is read back from
            // the dialog after it saves.
            ProjectSaveWindow saveWindow = new ProjectSaveWindow(SaveMode.ADDNEW);
            saveWindow.Owner = this;
            saveWindow.CCode = this.m_parms.CCode.ToString();
            bool? dialogResult = saveWindow.ShowDialog();
            // A null or false result both mean the dialog was cancelled, so nothing is refreshed.
            if (dialogResult == null || dialogResult == false) {
                return false;
            }

            string code = saveWindow.Code;

            this.RefreshSheetRow(code, SaveMode.ADDNEW);

            return true;
        }

        private bool DataEdit(int _rowHandle) {
            // No key means no usable row is focused; code "0" is the special row that the query
            // always returns, and it cannot be edited.
            string code = m_helper.GetRowKey(_rowHandle);
            if (code == null) {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return false;
            }
            if (code == "0") {
                MessageBox.Show(Properties.Resources.Str05555);
                return false;
            }

            ProjectSaveWindow saveWindow = new ProjectSaveWindow(SaveMode.EDIT);
            saveWindow.Owner = this;
            saveWindow.Code = code;


            // The edit dialog may change the customer. If the customer code it returns differs
            // from this window's, the row may no longer fit the customer filter, so the whole grid
            // is requeried instead of one row.
            saveWindow.CCode = this.m_parms.CCode.ToString();
            bool? dialogResult = saveWindow.ShowDialog();
            if (dialogResult == null || dialogResult == false) {
                return false;
            }

            //-------------------------------------------------------------------------
            // 발주처 수정에서 접근을 했고, 수정하고 온 발주처와 원래 발주처가 다른 현장이라면 전체 리프레시 시켜준다.
            //-------------------------------------------------------------------------
            if (this.m_parms.CCode.ToString() != saveWindow.CCode) {
                RefreshSheet();
            }
            else {
                this.RefreshSheetRow(code, SaveMode.EDIT);
            }

            return true;
        }

        private void chkHidden_Click(object sender, RoutedEventArgs e) {

            // Stored as text and read back with bool.Parse in the constructor and in
            // btnOption_Click.
            this.m_cfgForm.SetValue("chkHidden", this.chkHidden.IsChecked.ToString());
            // With nothing loaded there is nothing to filter, so the grid is requeried instead.
            if(    this.m_helper.m_dtTable == null
                || this.m_helper.m_dtTable.Rows.Count == 0) {
                this.RefreshSheet();
                return;
            }

            // Otherwise only the client-side grid filter changes; no query runs.
            if (this.chkHidden.IsChecked == true) {
                this.dataGrid1.FilterString = "([complete_date] >= #" + DateTime.Today.ToString("yyyy/MM/dd") + "#) OR ([complete_date] is null)";
            }
            else {
                this.dataGrid1.FilterString = string.Empty;
            }
        }

        private void chkOrderbyDESC_Click(object sender, RoutedEventArgs e) {
            this.m_cfgForm.SetValue("chkOrderbyDESC", this.chkOrderbyDESC.IsChecked.ToString());
            // With rows already loaded the new sort order is only saved here; it takes effect on
            // the next query.
            if (    this.m_helper.m_dtTable == null
                ||  this.m_helper.m_dtTable.Rows.Count == 0
                ) {
                this.RefreshSheet();
                return;
            }
        }

        ///<summary>
        ///오프라인 모드로 설정되어 있는 경우에는 입력과 수정화면을 못들어가도록 처리
        /// </summary>
        private void visibleSetOfOfflineMode() { 
            this.btnAdd.Visibility      = Visibility.Hidden;
            this.btnEdit.Visibility     = Visibility.Hidden;
        }
        
        private void btnOption_Click(object sender, RoutedEventArgs e) {
            // The options window writes straight into m_cfgForm; after OK the check boxes, grid
            // filter and search limit are read back from it and the grid is requeried.
            ProjectFindOptionWindow option  = new ProjectFindOptionWindow(this.m_cfgForm);
            option.Owner = this.Owner;
            bool? result                    = option.ShowDialog();
            if (result != true) {
                return;
            }

            this.chkHidden.IsChecked = bool.Parse(this.m_cfgForm.GetValue("chkHidden", false.ToString()));

            if (true == this.chkHidden.IsChecked) {
                this.dataGrid1.FilterString = "([complete_date] >= #" + DateTime.Today.ToString("yyyy/MM/dd") + "#) OR ([complete_date] is null)";
            }
            else {
                this.dataGrid1.FilterString = string.Empty;
            }

            this.chkOrderbyDESC.IsChecked = bool.Parse(this.m_cfgForm.GetValue("chkOrderbyDESC", false.ToString()));

            this.searchLimitBox.Setting(this.m_cfgForm);

            this.RefreshSheet();
        }
        
        //-----------------------------------------------------------------------------
        // 이 현장과 연결 가능한 프로젝트 코드 명세서를 보여 준다.
        //-----------------------------------------------------------------------------
        private void btnLoad_Click(object sender, RoutedEventArgs e) {
            // Gathers the project codes already linked to the current customer into a comma list
            // ending in "0". For example, linked codes 5 and 9 give "5,9,0", so the NOT IN list is
            // never empty and also drops code 0.
            string                      loadCodeList        = string.Empty;
            string                      swhere              = String.Empty;

            int                         ccode               = 0;
            int                         loadcode            = 0;

            ccode               = this.m_parms.CCode;
            swhere              = " SELECT gcode FROM customer_x_constrt WHERE ccode = " + ccode.ToString();
            DataTable dt = GVar.Db.GetDataTable(swhere);
            foreach (DataRow dr in dt.Rows) {
                loadCodeList    = loadCodeList + dr["gcode"]?.ToString() + ",";
            }
            loadCodeList        = loadCodeList + "0";

            // The nested window uses the login user's office, CCode -1 (no customer join or
            // filter), multi-select, excludes projects already linked, and hides its own load
            // button.
            Params parms                = new Params("");
            parms.Ocode                 = GVar.LoginUser.OfficeCode;
            parms.CCode                 = -1; // -1은 나온다.
            parms.IsAllowMultiSelect    = true;
            parms.sDuplicateCodes       = loadCodeList;
            parms.IsShowHiddenLoadData  = false;
            ProjectFindWindow findWindow= new ProjectFindWindow(parms);
            findWindow.Owner            = this;
            findWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            findWindow.ShowDialog();
            // Each chosen project is linked in turn. Processing stops at the first one that is
            // already linked or whose insert fails, and projects linked before that point stay
            // linked.
            if (findWindow.DialogResult == true) {
                try {
                    foreach (DataRow dr in findWindow.GetResultTable().Rows) {
                        // A code value that is not an Int32 throws here and is handled by the
                        // common exception handler below.
                        loadcode    = (Int32)dr["code"];
                        if (GVar.Db.GetRowCount("customer_x_constrt", "gcode = " + loadcode.ToString() + " AND ccode = " + ccode.ToString()) > 0) {
                            MessageBox.Show(Properties.Resources.Str05557);
                            return;
                        }
                        if (!this.m_dbObject.InsertCustomer_x_ConstrtTable(ccode, loadcode)) {
                            MessageBox.Show(Properties.Resources.Str05586);
                            return;
                        }
                        // Each newly linked project also gets an opening-balance row with zero
                        // amounts before its row is refreshed into this grid.
                        if (!this.m_dbObject.InsertProjectBeginBalanceTable(ccode, loadcode, 0, 0)) {
                            MessageBox.Show(Properties.Resources.Str05586);
                            return;
                        }
                        this.RefreshSheetRow(loadcode.ToString(), SaveMode.ADDNEW);
                    }
                    // The success message appears only after every chosen row has been linked.
                    FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
                }
                catch (Exception exception) {
                    GMod.ExceptionCommon(exception);
                }
            }
        }
        /// <summary>
        /// Caller settings for this dialog. The constructor defaults are: no office override (0,
        /// the login user's office), no customer (0), adding allowed, no excluded codes, customer
        /// not required, and the load button shown.
        /// </summary>
        public class Params : FindWindowParamsBase {
            public bool IsShowHiddenData { get; set;        }
            public int  Ocode { get; set;                   }
            public int  CCode { get; set;                   }
            public string sDuplicateCodes { get; set;                   }
            public bool IsMustCustomerSearch { get; set; }
            public bool IsShowHiddenLoadData { get; set; }
            public Params(string _findText = "")
            : base(_findText, "") {
                this.Ocode                  = 0;
                this.CCode                  = 0;
                this.IsAllowAddNew          = true;
                this.sDuplicateCodes        = string.Empty;
                IsMustCustomerSearch        = false;
                IsShowHiddenLoadData        = true;
            }
        }
    }
}
