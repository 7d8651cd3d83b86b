// 사업장 검색창: OfficesTable.DataFind (FindBox) and the screens' office columns open it with
// OfficesFindWindow.Params; its option window is OfficesFindOptionWindow. Written after
// StoreHousesFindWindow; no file of the first commit had it.
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfForms;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// 팝업 검색창 - 사업장
    /// </summary>
    public partial class OfficesFindWindow : Window, IFindWindow
    {
        /// <summary>
        /// 검색창의 파라미터 클래스
        /// </summary>
        public class Params : FindWindowParamsBase
        {
            /// <summary>주사업장 내사업장만: 로그인 사업장에 office_x_office로 묶인 사업장만 보인다.</summary>
            public bool IsOfficeXOffice { get; set; }
            /// <summary>총판만 보인다 (officestype 1, 사업장 등록창의 구분 순서: 본사, 총판, 지점).</summary>
            public bool IsAgencyYn { get; set; }

            public Params(string _findText = "")
                : base(_findText)
            { }
        }

        /// <summary>
        /// Always set after the constructor, so the rest of the code never checks it for null.
        /// </summary>
        private Params m_parms;
        /// <summary>
        /// Runs the grid queries, single and multi selection, and result handling. The alias "a"
        /// passed to it matches the alias in GetSqlSelect, GetSqlWhere and the setup fields.
        /// </summary>
        private FindWindowHelper m_helper;
        /// <summary>
        /// Owned by this window and closed in Window_Closing.
        /// </summary>
        private FindSetupWindow m_FindSetupWindow;

        private OfficesTable m_dbObject;
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings keyed by the form's settings id. They are saved with MjSaveLayout
        /// on close.
        /// </summary>
        private IConfigManager m_cfgGrid;

        public OfficesFindWindow(object _parms)
        {
            InitializeComponent();

            // Any argument that is not a Params, null included, searches every office.
            m_parms = _parms as Params ?? new Params("");

            m_dbObject = new OfficesTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // The setup window keeps its own settings under the form id plus "_FindSetup".
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
            m_helper = new FindWindowHelper(this, this.dataGrid1, Title, m_dbObject, m_FindSetupWindow, m_cfgForm, "a");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }
            searchLimitBox.Setting(m_cfgForm);
            InitSpread();

            // 조회설정창 항목: 사업장관리와 같은 항목
            m_FindSetupWindow.AddN("a.code", Properties.Resources.Str00270, FindSetupWindow.OperatorType.EQUAL, false);
            m_FindSetupWindow.AddA("a.comp_name", Properties.Resources.Str00288, FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("a.comp_sn", Properties.Resources.Str00295, FindSetupWindow.OperatorType.EQUAL, false);
            m_FindSetupWindow.AddA("a.ceo_name", Properties.Resources.Str01156, FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.StartsWith, false);
            // Recent settings are loaded only after every field has been added.
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this;
            // The caller's text only fills the box here. The first query runs later, in
            // Window_ContentRendered.
            this.txtFind.Text = m_parms.FindText;
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);

            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // Multi-select rows are prepared only when the caller asks for them.
            if (m_parms.IsAllowMultiSelect)
            {
                m_helper.InitMultiSelectGrid();
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The first query runs once the window is drawn. FormShownCommon then decides from the
            // result and the params whether to close, select at once, open add-new, or stay open.
            // After add-new the window closes whether or not the new office was saved, and it
            // selects only when the save succeeded.
            RefreshSheet(true);

            switch (m_helper.FormShownCommon(m_parms))
            {
                case FindWindowHelper.FindResult.CLOSE:
                    Close();
                    return;
                case FindWindowHelper.FindResult.SELECTED:
                    DataSelect();
                    return;
                case FindWindowHelper.FindResult.SHOW_ADDNEW:
                    if (DataAdd() == true)
                    {
                        DataSelect();
                    }
                    Close();
                    return;
                default:
                    // 기본커서: 찾기 옵션에서 켜고 위치 0(검색창)을 고른 경우
                    if (bool.Parse(m_cfgForm.GetValue("기본커서사용여부", false.ToString())) && GMod.ConvertToInt(m_cfgForm.GetValue("기본커서위치", "0")) == 0)
                    {
                        this.txtFind.Focus();
                    }
                    return;
            }
        }

        /// <summary>
        /// On every close, the owned setup window closes first, then the form settings and the grid
        /// layout are saved.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            m_FindSetupWindow.Close();
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keys pressed with any modifier are passed on untouched.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                return;

            switch (e.Key)
            {
                case Key.F2:    // 추가
                    ControlsUtil.PerformClick(btnAdd);
                    e.Handled = true;
                    break;
                case Key.F3:    // 수정
                    ControlsUtil.PerformClick(btnEdit);
                    e.Handled = true;
                    break;
                case Key.F5:    // 재검색
                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;
                case Key.Escape: // 나가기
                    ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                    break;
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            DataSelect();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            DataAdd();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            DataEdit(this.dataGrid1.View.FocusedRowHandle);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup);
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            OfficesFindOptionWindow optionWindow = new OfficesFindOptionWindow(m_cfgForm);
            optionWindow.Owner = this;
            if (optionWindow.ShowDialog() != true)
                return;

            searchLimitBox.Setting(m_cfgForm);
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click selects the row.
            if (e.ChangedButton != MouseButton.Left)
                return;

            ControlsUtil.PerformClick(btnSelect);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the grid is consumed and selects through the Select button, the same path
            // as a double-click.
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                ControlsUtil.PerformClick(btnSelect);
            }
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private string GetSqlSelect()
        {
            // The alias "a" is required, because the where clauses and the setup fields all refer
            // to a.
            return "SELECT a.* FROM offices AS a";
        }

        /// <summary>
        /// Hidden offices stay out; IsOfficeXOffice keeps the offices linked to the login office and
        /// IsAgencyYn the agencies, as OfficesTable.GetFillComboBoxData's kinds 1 and 2 do.
        /// </summary>
        private string GetSqlWhere()
        {
            // Every clause begins with " AND", so the result continues a WHERE condition. For
            // example, with both flags on and login office 3, it becomes " AND a.hidden = 0 AND
            // a.code IN (SELECT b.sub_ocode FROM office_x_office AS b WHERE b.ocode = 3) AND
            // a.officestype = 1".
            string where = " AND a.hidden = 0";
            if (m_parms.IsOfficeXOffice)
            {
                where += string.Format(" AND a.code IN (SELECT b.sub_ocode FROM office_x_office AS b WHERE b.ocode = {0})", GVar.LoginUser.OfficeCode);
            }
            if (m_parms.IsAgencyYn)
            {
                where += " AND a.officestype = 1";
            }
            return where;
        }

        private void RefreshSheet(bool _isFirstQuery = false)
        {
            // 검색시공백무시: 찾기 옵션의 설정
            bool isIgnoreSpace = bool.Parse(m_cfgForm.GetValue("검색시공백무시", "False"));

            // The search text, the row limit and the ignore-space option all go to the helper,
            // which builds and runs the query.
            m_helper.RefreshSheetCommon(this.GetSqlSelect(), this.GetSqlWhere(), this.txtFind.Text, this.searchLimitBox,
                _isFirstQuery, "", false, "", "", null, false, isIgnoreSpace);
        }

        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            // Reloads only the saved office's row after an add or edit, instead of running the
            // whole search again.
            m_helper.RefreshSheetRowCommon(this.GetSqlSelect(), _code, _savemode, "");
        }

        private bool DataSelect()
        {
            return m_helper.DataSelectCommon();
        }

        private bool DataAdd()
        {
            // Returns true only when the save window reports success. The new office's code is
            // then taken from saveWindow.Code.
            OfficesSaveWindow saveWindow = new OfficesSaveWindow(SaveMode.ADDNEW);
            saveWindow.Owner = this;
            // 찾지 못한 검색어는 새 사업장의 상호로 넘긴다
            saveWindow.AddNewDefaultText = this.txtFind.Text;

            if (saveWindow.ShowDialog() != true)
            {
                return false;
            }
            RefreshSheetRow(saveWindow.Code, SaveMode.ADDNEW);
            return true;
        }

        private bool DataEdit(int _rowHandle)
        {
            string code = m_helper.GetRowKey(_rowHandle);
            // A null key means no row is focused, so the user is warned instead of an edit window
            // being opened.
            if (code == null)
            {
                MsgBox.ShowExclamation(Properties.Resources.MSG_EDIT_SELECT);
                return false;
            }

            OfficesSaveWindow saveWindow = new OfficesSaveWindow(SaveMode.EDIT);
            saveWindow.Owner = this;
            // Code must be set before ShowDialog, because the save window loads the record while
            // opening.
            saveWindow.Code = code;

            if (saveWindow.ShowDialog() != true)
            {
                return false;
            }
            RefreshSheetRow(code, SaveMode.EDIT);
            return true;
        }

        // 오픈폼의 결과행 리턴 함수
        public DataRow GetResultRow()
        {
            // These three methods let the opener read the selected row, the multi-selection and
            // the call type after the window closes.
            return m_helper.GetResultRowCommon();
        }

        // 오픈폼의 멀티선택결과 데이터 리턴
        public DataTable GetResultTable()
        {
            return m_helper.SelectedDataTable;
        }

        // 폼을 연 데이터를 요청하는 폼에 리턴해줌
        public string GetResultCallType()
        {
            return m_helper.CallType;
        }
    }
}
