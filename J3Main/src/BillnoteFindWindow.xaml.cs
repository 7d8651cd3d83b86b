/*
 * Provides a search window for bill notes: it filters the billnote table by status, hidden flag,
 * buy or sale part and office, then returns the row the user picks. The constructor builds one
 * FindWindowHelper from the grid, the table object, the find-setup window and the form config.
 * Querying, single-row refresh, selection and the result getters all go through that helper.
 * Window_Loaded prepares the controls and grid. Window_ContentRendered then runs the first query
 * and acts on the helper's verdict: close, select, or open the add dialog. Add and edit open
 * BillnoteSaveWindow modally, and on success only the saved row is refreshed by its code.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjWpfForms;
using MjWpfControls;
using MjLib;
using J3Main.Modules;
using J3Main.DbObject;
using J3Main.Properties;
using J3Main.BaseClasses;

namespace J3Main
{
    public partial class BillnoteFindWindow : Window, IFindWindow
    {
        /// <summary>
        /// Options supplied by the caller through the constructor's object argument.
        /// </summary>
        public class Params : FindWindowParamsBase
        {
            public bool IsShowHiddenData { get; set; }
            public BizMode BizMode { get; set; }
            /// <summary>
            /// Values above zero restrict the query to that office; zero or less falls back to the
            /// login user's office, unless the database user is exempt in RefreshSheet.
            /// </summary>
            public int Ocode { get; set; }
            /// <summary>
            /// M_Amount, M_Ccode and M_Ccode_name only prefill the add dialog in DataAdd.
            /// </summary>
            public string M_Amount { get; set; }
            public int M_Ccode { get; set; }
            public string M_Ccode_name { get; set; }
            public string M_Nidx { get; set; }

            /// <summary>
            /// The defaults exclude hidden rows, allow adding, cover both buy and sale, use the
            /// login office, and prefill an amount of "0".
            /// </summary>
            public Params(string _findText = "")
                : base(_findText)
            {
                IsShowHiddenData = false;
                IsAllowAddNew = true;
                BizMode = BizMode.BOTH;
                Ocode = 0;
                M_Amount = "0";
                M_Ccode = 0;
                M_Ccode_name = "";
                M_Nidx = "";
            }
        }

        /// <summary>
        /// Never null after the constructor, because a default Params replaces any unusable
        /// argument.
        /// </summary>
        private Params m_parms;

        private FindWindowHelper m_helper;
        private FindSetupWindow m_FindSetupWindow;
        private BillnoteTable m_dbObject;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        public BillnoteFindWindow(object _parms)
        {
            InitializeComponent();

            // Null or any argument that is not a Params yields a default search rather than an
            // error.
            if (_parms == null || !(_parms is Params))
            {
                m_parms = new Params();
            }
            else
            {
                m_parms = (Params)_parms;
            }

            string formName = this.GetType().Name;

            m_dbObject = new BillnoteTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(formName, 1);
            // The grid config is keyed by the form config's ID, so the form config must be loaded
            // first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            //복잡한 조회
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
            // The "a" passed here matches the alias given to the billnote table in GetSqlSelect.
            m_helper = new FindWindowHelper(this, this.dataGrid1, Properties.Resources.Str00247, m_dbObject, m_FindSetupWindow, m_cfgForm, "a", null);
        }

        #region 폼이벤트

        //폼로드이벤트
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the common load check fails, the window closes before any control is set up.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            //검색제한 box SETTING
            searchLimitBox.Setting(m_cfgForm);

            //help콤보박스
            cmbBillstat.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbBillstat", "0"));

            // 2019-12-12 어음상태
            FillComboBoxUtil.Fill(cmbBillstat_New,
                BillnoteTable.GetFillComboBoxData14(),
                FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbBillstat_New", "-1"));

            //그리드
            InitSpread();

            // The code field is registered with the setup window before LoadRecentSetting runs,
            // and the owner is set after.
            m_FindSetupWindow.AddA("a.code", Properties.Resources.Str02387, FindSetupWindow.OperatorType.EQUAL);
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this;

            // The first query in Window_ContentRendered reads txtFind.Text, so the caller's text
            // drives the initial search.
            txtFind.Text = m_parms.FindText;
        }

        // 2013-09-23
        // Design Patterns : Template Method Pattern
        // 데이타 조회부 이하 코드가 모두 같기 때문에 Template Method Pattern 원리를 적용했다.
        // 이유는 빈번히 수정될 수 있는 쉽기때문이다.
        // 실제 로직부는 각 윈도우 코드에서 Override 처리하고 조회 수행부에서 UI를 제어한다.
        private void InitSpread()
        {
            // The grid style and column layout come from the saved grid config.
            dataGrid1.SetMjStyle(m_cfgGrid, this);
            // The creator and updater columns each receive their own list of employee items.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // Amounts are shown with the configured number of price decimals.
            dataGrid1.SetColumnTypeNumber("amount", GVar.ConfigDB.OptPriceDecNum, false, false, true);
        }

        //폼이 처음 보여진 뒤 이벤트
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The first query runs, flagged as the first query, before FormShownCommon, so the
            // helper decides using the rows already loaded.
            RefreshSheet(true);

            switch (m_helper.FormShownCommon(m_parms, ""))
            {
                case FindWindowHelper.FindResult.CLOSE:
                    this.Close();
                    break;
                case FindWindowHelper.FindResult.SELECTED:
                    DataSelect();
                    break;
                case FindWindowHelper.FindResult.SHOW_ADDNEW:
                    // Without input permission for BillnoteManageUC, a message is shown and the
                    // window closes without adding.
                    if (GVar.Auth.CheckAuth("BillnoteManageUC", AuthorityType.INPUT, _isShowMsg: true) == false)
                    {
                        this.Close();
                        return;
                    }
                    // 새로운 것을 등록했다면 선택까지 처리한다.
                    if (DataAdd())
                    {
                        DataSelect();
                    }
                    // In the add path the window closes whether or not a bill was saved or
                    // selected.
                    this.Close();
                    break;
            }
        }

        //폼 종료버튼이 눌렸을 때
        //windows폼 오른쪽상단의 종료버튼
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The setup window is a separate window, so it is closed here together with this one;
            // the config and grid layout are then saved.
            m_FindSetupWindow.Close();
            GMod.WindowClosingCommon(this, m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        }

        //키다운이벤트
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each shortcut goes through PerformClick, so the same handler runs as for a mouse
            // click.
            switch (e.Key)
            {
                case Key.F2:
                    ControlsUtil.PerformClick(btnAdd);
                    e.Handled = true;
                    break;
                case Key.F3:
                    ControlsUtil.PerformClick(btnEdit);
                    e.Handled = true;
                    break;
                case Key.F5:
                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;
                case Key.Escape:
                    // Escape closes only without modifier keys, so key combinations that include
                    // Escape pass through.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
                case Key.F4:  //폼찾기
                    break;
            }
        }

        #endregion //폼이벤트

        #region 버튼

        //조회버튼
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        //선택버튼
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            DataSelect();
        }

        //조회항목추가버튼
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            DataAdd();
        }

        //수정버튼
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // Edits the focused row; DataEdit shows a message when that row has no key.
            DataEdit(dataGrid1.View.FocusedRowHandle);
        }

        //폼끄기버튼
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        //폼찾기
        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
            return;
        }

        #endregion //버튼

        #region 항목들

        //콤보박스
        private void cmbCustCateCode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means the first selection during setup, so no query is run
            // then.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            ControlsUtil.PerformClick(btnQuery);
        }

        //dataGrid1
        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left double-click selects a row.
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            ControlsUtil.PerformClick(btnSelect);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Handled is set so the grid's own Return handling does not also run.
                e.Handled = true;
                ControlsUtil.PerformClick(btnSelect);
            }
        }

        //textbox
        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        #endregion //항목들

        #region 커스텀함수

        /// <summary>
        /// Builds the SELECT without a WHERE clause; RefreshSheet and the helper add the
        /// conditions. Because of the inner joins, a bill is left out when its type, bank, customer
        /// or status has no matching row. The back-sign customer and the begin-bill row are left
        /// joins, so missing ones give nulls.
        /// </summary>
        private string GetSqlSelect()
        {
            string str = " SELECT ";
            str += " a.code, a.ocode, a.billpart, ";
            str += " a.billtype, b.name AS billtype_name, ";
            str += " a.bankcode, c.bankalias AS bankname,";
            str += " a.amount, a.publisher, a.issuedate, a.expiredate, ";
            str += " a.backsign, a.ccode, ";
            str += " d.comp_name AS deal_name,";
            str += " a.dealdate, a.hidden, a.remarks, ";
            str += " a.billstat, e.name AS billstat_name, ";
            str += " a.ccode2, f.comp_name AS back_name, ";
            str += " a.outdate, a.outamount, a.outbigo, ";
            str += " a.data_created, ";  // 2015-05-02
            str += " a.data_creator, ";  // 2012-05-03
            str += " a.data_updated, ";  // 2012-05-03
            str += " a.data_updater ";    // 2012-05-03
            // 2021-12-01 앱에서도 기초어음 관리 할 수 있도록.
            str += " ,case when ifnull(i.code,'') = '' then '일반어음' else '기초어음' end as billmode";
            str += " FROM billnote AS a";
            // Bill types come from code_dictionary category 13 and statuses from category 14. GMod
            // supplies the table name and an extra condition for each alias.
            str += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS b ON (a.billtype = b.code AND b.cate_code = 13" + GMod.GetTransWhr("b") + ")";
            str += " INNER JOIN bank AS c ON a.bankcode = c.code";
            str += " INNER JOIN customers AS d ON a.ccode = d.code";
            str += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS e ON (a.billstat = e.code AND e.cate_code = 14" + GMod.GetTransWhr("e") + ")";
            str += " LEFT JOIN customers AS f ON a.ccode2 = f.code";
            // 2021-12-01 앱에서도 기초어음 관리 할 수 있도록.
            str += " LEFT JOIN billnote_begin AS i ON a.code=i.code";
            return str;
        }

        //POINT:SQLSELECTSTRING 수정할 때
        //조회SQL설정
        //DataGridVeiw 그리게 하는 SQL문 설정
        //폼이 처음 보여진 뒤 이벤트 , 조회버튼 이벤트
        private void RefreshSheet(bool _isFirstQuery = false)
        {
            // Every condition begins with " AND ", so the helper can append the whole string after
            // its own WHERE clause.
            string sqlWhrPlus = string.Empty;

            if (m_parms.IsShowHiddenData == false)
            {
                sqlWhrPlus += " AND a.hidden = 0";
            }

            // Index 0 is the ALL item added by FillComboBoxUtil, so only a specific status adds a
            // filter.
            if (cmbBillstat_New.SelectedIndex > 0)
            {
                sqlWhrPlus += string.Format(" AND a.billstat = {0}", cmbBillstat_New.SelectedValue);
            }

            // BUY maps to billpart 0 and SALE to billpart 1; BOTH adds no condition.
            if (m_parms.BizMode == BizMode.BUY)
            {
                sqlWhrPlus += string.Format(" AND a.billpart = {0}", 0);
            }
            else if (m_parms.BizMode == BizMode.SALE)
            {
                sqlWhrPlus += string.Format(" AND a.billpart = {0}", 1);
            }

            // 2021-11-10 대표 계정으로 로그인 하면 모든 사업장의 어음을 보이는 로직으로 변경한다!
            if (!(GVar.Db.DbUser == "admin_user_a" || GVar.Db.DbUser == "admin_user_b" || GVar.Db.DbUser == "admin_user_c" || GVar.Db.DbUser == "admin_user_d"))
            {
                // For users outside the exempt list of four database users, e.g. with Ocode 0 and
                // login office 3, the filter becomes " AND a.ocode = 3".
                if (m_parms.Ocode > 0)
                {
                    sqlWhrPlus += " AND a.ocode = " + m_parms.Ocode.ToString();
                }
                else
                {
                    sqlWhrPlus += " AND a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                }
            }

            // Rows are ordered by billmode first and then by code.
            m_helper.RefreshSheetCommon(GetSqlSelect(), sqlWhrPlus, txtFind.Text, searchLimitBox, _isFirstQuery, "billmode , a.code");
        }

        //지정한 행만 새로고침
        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            // The code is quoted with inner quotes doubled, e.g. O'1 becomes 'O''1'; null becomes
            // ''.
            _code = "'" + (_code ?? string.Empty).Replace("'", "''") + "'";
            m_helper.RefreshSheetRowCommon(GetSqlSelect(), _code, _savemode);
        }

        //선택
        //폼이 닫히며 선택된 결과를 반환한다 
        //셀 더블클릭 , 선택버튼, 
        private bool DataSelect()
        {
            return m_helper.DataSelectCommon();
        }

        /// <summary>
        /// Returns true only when the dialog is confirmed, then inserts the new row into the grid
        /// using the code the dialog reports. BOTH opens the dialog in BUY mode, and the search
        /// text is prefilled as the bill code.
        /// </summary>
        private bool DataAdd()
        {
            BillnoteSaveWindow saveWindow = new BillnoteSaveWindow(SaveMode.ADDNEW);
            saveWindow.Owner = this;
            saveWindow.txtCode.Text = m_parms.FindText;
            if (m_parms.BizMode == BizMode.BOTH)
                saveWindow.m_BizMode = BizMode.BUY;
            else
                saveWindow.m_BizMode = m_parms.BizMode;
            saveWindow.txtAmount.Text = m_parms.M_Amount;

            saveWindow.m_InputMode = BillMode.GeneralBill;
            saveWindow.m_ccode = m_parms.M_Ccode;
            saveWindow.m_ccode_name = m_parms.M_Ccode_name;
            if (saveWindow.ShowDialog() != true) return false;
            string code = saveWindow.Code;
            RefreshSheetRow(code, SaveMode.ADDNEW);
            return true;
        }

        //편집
        private bool DataEdit(int _rowHandle)
        {
            // A null key means no row exists at that handle.
            string code = m_helper.GetRowKey(_rowHandle);
            if (code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return false;
            }

            BillnoteSaveWindow saveWindow = new BillnoteSaveWindow(SaveMode.EDIT);
            saveWindow.Owner = this;
            saveWindow.Code = code;
            // Unlike DataAdd, BizMode is passed as is, including BOTH.
            saveWindow.m_BizMode = m_parms.BizMode;
            saveWindow.m_InputMode = BillMode.GeneralBill;
            if (saveWindow.ShowDialog() != true) return false;
            RefreshSheetRow(code, SaveMode.EDIT);
            return true;
        }

        //넘겨줌
        public DataRow GetResultRow()
        {
            // Returns what the helper stored when a row was selected.
            return m_helper.GetResultRowCommon();
        }

        // 2016-01-10
        public DataTable GetResultTable()
        {
            return m_helper.SelectedDataTable;
        }

        public string GetResultCallType()
        {
            return m_helper.CallType;
        }

        private void visibleSetOfOfflineMode()
        {
            btnAdd.Visibility = System.Windows.Visibility.Collapsed;
            btnEdit.Visibility = System.Windows.Visibility.Collapsed;
        }

        #endregion //커스텀함수

        #region 콤보박스 이벤트 스킬 추가

        /// <summary>
        /// Stores the selected index, or rewrites the stored value unchanged when nothing is
        /// selected, then raises the query button's Click event directly.
        /// </summary>
        private void cmbBillstat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbBillstat.Items.Count == 0)
            {
                return;
            }

            if (cmbBillstat.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbBillstat", cmbBillstat.SelectedIndex.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbBillstat", m_cfgForm.GetValue("cmbBillstat", "0"));
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Stores the SelectedValue rather than the index, matching the "-1" default that
        /// Window_Loaded passes to FillComboBoxUtil when restoring it.
        /// </summary>
        private void cmbBillstat_New_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            if (cmbBillstat_New.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbBillstat_New", cmbBillstat_New.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbBillstat_New", m_cfgForm.GetValue("cmbBillstat_New", "-1"));
            }

            ControlsUtil.PerformClick(btnQuery);
        }

        #endregion //콤보박스 이벤트 스킬 추가

    }
}
