// 창고 검색창: StoreHousesTable.DataFind (FindBox) and the screens' warehouse columns open it with
// StoreHousesFindWindow.Params. Written after StorehouseRacksFindWindow, the file had no other copy.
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
    /// 팝업 검색창 - 창고
    /// </summary>
    public partial class StoreHousesFindWindow : Window, IFindWindow
    {
        /// <summary>
        /// 검색창의 파라미터 클래스
        /// </summary>
        public class Params : FindWindowParamsBase
        {
            /// <summary>사업장 코드: 0보다 크면 그 사업장에 지정된 창고만 보인다.</summary>
            public int Ocode { get; set; }

            /// <summary>
            /// Ocode starts at -1, and GetSqlWhere filters only when it is above 0. Both -1 and 0
            /// therefore list every visible warehouse.
            /// </summary>
            public Params(string _findText = "")
                : base(_findText)
            {
                Ocode = -1;
            }
        }

        /// <summary>
        /// Holds the parameters in effect. When the caller passes something other than a Params,
        /// this is a default instance with empty find text.
        /// </summary>
        private Params m_parms;
        /// <summary>
        /// The helper does the shared querying, row reloading and selection work for this grid. It
        /// is built with table alias "a", which GetSqlSelect and the setup fields also use.
        /// </summary>
        private FindWindowHelper m_helper;
        private FindSetupWindow m_FindSetupWindow;

        private StoreHousesTable m_dbObject;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        public StoreHousesFindWindow(object _parms)
        {
            // Must run first, because the helper below takes dataGrid1 from the loaded XAML.
            InitializeComponent();

            // Any argument that is not a Params, null included, searches every warehouse.
            m_parms = _parms as Params ?? new Params("");

            m_dbObject = new StoreHousesTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // The search-setup window keeps its own config under the form ID plus "_FindSetup". It
            // is handed to the helper, so the items added in Window_Loaded reach later queries.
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
            // The search limit box reads its value from the form config. btnOption_Click reads it
            // again after the options change.
            searchLimitBox.Setting(m_cfgForm);
            InitSpread();

            // 조회설정창 항목: 창고관리와 같은 항목
            m_FindSetupWindow.AddN("a.code", Properties.Resources.Str00270);
            m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00078, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126);
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this;
            // The caller's find text is placed in the box here, so the first query in
            // ContentRendered already uses it.
            this.txtFind.Text = m_parms.FindText;
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);

            // The creator and updater columns are combo columns, each given the employee list as
            // items.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // The multi-select setup runs only when the caller asks for it; otherwise the grid
            // stays single-select.
            if (m_parms.IsAllowMultiSelect)
            {
                m_helper.InitMultiSelectGrid();
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The first query runs before FormShownCommon, whose result decides whether to close,
            // select at once, open the add dialog or stay open.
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
                    // A newly added warehouse is selected right away. The window closes whether or
                    // not the add succeeded.
                    if (DataAdd() == true)
                    {
                        DataSelect();
                    }
                    Close();
                    return;
                // Focus moves to the search box only when the default-cursor option is on and its
                // position is 0.
                default:
                    // 기본커서: 찾기 옵션에서 켜고 위치 0(검색어)을 고른 경우
                    if (bool.Parse(m_cfgForm.GetValue("기본커서사용여부", false.ToString())) && GMod.ConvertToInt(m_cfgForm.GetValue("기본커서위치", "0")) == 0)
                    {
                        this.txtFind.Focus();
                    }
                    return;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closes the setup window that this window owns, then saves the form config and the
            // grid layout.
            m_FindSetupWindow.Close();
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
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
            // Edits the focused row. DataEdit shows a message when that handle has no key.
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
            StoreHousesFindOptionWindow optionWindow = new StoreHousesFindOptionWindow(m_cfgForm);
            optionWindow.Owner = this;
            if (optionWindow.ShowDialog() != true)
                return;

            searchLimitBox.Setting(m_cfgForm);
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left double-click selects; other buttons do nothing.
            if (e.ChangedButton != MouseButton.Left)
                return;

            ControlsUtil.PerformClick(btnSelect);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Return in the grid selects the focused row instead of moving down, and the key is
            // marked handled.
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
            // Every column is read under alias a, which the where clause and the setup fields rely
            // on.
            return "SELECT a.* FROM storehouses AS a";
        }

        /// <summary>
        /// Hidden warehouses stay out; with an office code only the warehouses assigned to that office
        /// (office_x_storehouse) are listed, as in StoreHousesTable.GetFillComboBoxData.
        /// </summary>
        private string GetSqlWhere()
        {
            // The clause starts with " AND" for the helper to append. With Ocode 3 it becomes "
            // AND a.hidden = 0 AND a.code IN (SELECT os.scode FROM office_x_storehouse os WHERE
            // os.ocode = 3)".
            string where = " AND a.hidden = 0";
            if (m_parms.Ocode > 0)
            {
                where += string.Format(" AND a.code IN (SELECT os.scode FROM office_x_storehouse os WHERE os.ocode = {0})", m_parms.Ocode);
            }
            return where;
        }

        private void RefreshSheet(bool _isFirstQuery = false)
        {
            // 검색시공백무시: 찾기 옵션의 설정
            bool isIgnoreSpace = bool.Parse(m_cfgForm.GetValue("검색시공백무시", "False"));

            // The ignore-spaces option defaults to "False" and is handed to the helper together
            // with the select, the where clause, the find text and the limit box.
            m_helper.RefreshSheetCommon(this.GetSqlSelect(), this.GetSqlWhere(), this.txtFind.Text, this.searchLimitBox,
                _isFirstQuery, "", false, "", "", null, false, isIgnoreSpace);
        }

        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            // Reloads only the one row with that code after an add or edit, rather than requerying
            // the whole list.
            m_helper.RefreshSheetRowCommon(this.GetSqlSelect(), _code, _savemode, "");
        }

        private bool DataSelect()
        {
            return m_helper.DataSelectCommon();
        }

        private bool DataAdd()
        {
            StoreHouseSaveWindow saveWindow = new StoreHouseSaveWindow(SaveMode.ADDNEW);
            saveWindow.Owner = this;
            // When the list is limited to one office, that office code is handed to the save
            // window as m_ocode.
            if (m_parms.Ocode > 0)
            {
                saveWindow.m_ocode = m_parms.Ocode;
            }

            if (saveWindow.ShowDialog() != true)
            {
                return false;
            }
            // The new code is read from the save window only after it closed with true.
            RefreshSheetRow(saveWindow.Code, SaveMode.ADDNEW);
            return true;
        }

        private bool DataEdit(int _rowHandle)
        {
            // A null key means no usable row is focused, so the edit stops after the message.
            string code = m_helper.GetRowKey(_rowHandle);
            if (code == null)
            {
                MsgBox.ShowExclamation(Properties.Resources.MSG_EDIT_SELECT);
                return false;
            }

            StoreHouseSaveWindow saveWindow = new StoreHouseSaveWindow(SaveMode.EDIT);
            saveWindow.Owner = this;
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
            // The caller reads the chosen row through this after the window closes; the next two
            // methods serve the multi-select table and the call type the same way.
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
