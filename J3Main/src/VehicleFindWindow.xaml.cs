/*
 * Runs a vehicle search dialog. The constructor loads the per-user form, grid and search-setup
 * configurations and hands them, with the grid and the vehicle table object, to a
 * FindWindowHelper, which does the shared querying, selection and result work. On Loaded,
 * InitControls registers the search field and applies saved settings. ContentRendered then runs
 * the first query and asks the helper whether to close, select, open an add dialog or stay open.
 * Add, edit and delete go through their own dialogs or queries, then refresh the grid. Callers
 * read the chosen row, table and call type afterwards.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using MjWpfForms;
using MjLib;
using MjWpfControls;
using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// 검색창
    /// </summary>
    public partial class VehicleFindWindow : Window, IFindWindow
    {
        /// <summary>
        /// Caller's search parameters. The constructor always assigns this, so it is never null
        /// afterwards.
        /// </summary>
        VehicleFindWindow.Params m_parms;
        FindWindowHelper m_helper;
        FindSetupWindow m_FindSetupWindow;
        J3Main.DbObject.VehicleTable m_dbObject;
        
        /// <summary>
        /// Per-user window configuration keyed by the class name. Its ID also keys the grid
        /// configuration and the setup window's configuration.
        /// </summary>
        IConfigManager m_cfgForm = null;
        IConfigManager m_cfgGrid = null;

        #region 생성자
        public VehicleFindWindow(object _parms)
        {
            InitializeComponent();

            // Any argument that is not a Params, including null, falls back to empty find text, so
            // hidden rows stay filtered and IsFindYN is false.
            if ((_parms == null) || (!(_parms is VehicleFindWindow.Params)))
            {
                m_parms = new VehicleFindWindow.Params("");
            }
            else
            {
                m_parms = (VehicleFindWindow.Params)_parms;
            }

            string strFormType = this.GetType().Name;

            m_dbObject = new J3Main.DbObject.VehicleTable(GVar.Db);
            
            m_cfgForm = GMod.GetUserConfig(strFormType, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // The setup window's configuration key is the form ID plus "_FindSetup", so its saved
            // settings stay apart from the window's own.
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind,
                                                    GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));            

            // "a" is the table alias used in GetSqlSelect and in the WHERE fragments built by
            // RefreshSheet.
            m_helper = new FindWindowHelper(
                            this,
                            dataGrid1,
                            J3Main.Properties.Resources.Str01781,
                            m_dbObject,
                            m_FindSetupWindow,
                            m_cfgForm,
                            "a",
                            null);
        }
        #endregion

        #region Loaded, ContentRendered, Closing
        //화면이 로드 될때
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If WindowLoadedCommon fails inside InitControls, the window closes before any query
            // runs.
            if (!this.InitControls()) { Close(); return; }
        }

        void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);
        }

        //윈도우 화면이 열리고 나면
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The initial query runs with _isFirstQuery true, before the helper uses m_parms to
            // decide how the window proceeds.
            RefreshSheet(true);

            switch (m_helper.FormShownCommon(m_parms))
            {
                case FindWindowHelper.FindResult.CLOSE:
                    Close();
                    return;

                case FindWindowHelper.FindResult.SELECTED:
                    DataSelect();
                    return;

                // Only admins get the add dialog. The window closes in every case, and a row is
                // selected first only when the add succeeded.
                case FindWindowHelper.FindResult.SHOW_ADDNEW:
                    if ((GVar.LoginUser.IsAdminOrOfficeAdmin == true) && DataAdd())
                    {
                        DataSelect();
                    }
                    Close();
                    return;

                case FindWindowHelper.FindResult.SHOW_DIALOG:
                    break;
            }
        }

        //윈도우가 닫히기 바로 전에 발생합니다
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //FindSetupWindow창이 열려 있었다면 창을 닫습니다
            m_FindSetupWindow.Close();

            //폼의 크기와 그리드 컬럼 레이아웃 정보를 저장합니다
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }
        #endregion

        #region 버튼, 그리드, 그외 컨트롤 이벤트 처리
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    // F2, F3 and F5 act only without modifier keys. With Ctrl, Alt or Shift they
                    // pass through unhandled.
                    if (Keyboard.Modifiers != ModifierKeys.None) break;
                    J3Main.Modules.ControlsUtil.PerformClick(btnAdd);
                    e.Handled = true;
                    break;
                case Key.F3:
                    if (Keyboard.Modifiers != ModifierKeys.None) break;
                    J3Main.Modules.ControlsUtil.PerformClick(btnEdit);
                    e.Handled = true;
                    break;
                case Key.F4:
                    // F4 is deliberately left unhandled so Alt+F4 still closes the window.
                    break; // cf) Alt + F4 순서
                case Key.F5:
                    if (Keyboard.Modifiers != ModifierKeys.None) break;
                    J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;
            }
        }

        //조회 버튼
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        //선택 버튼(저장)
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            DataSelect();
        }

        //현재 행의 데이터 추가
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            DataAdd();
        }

        //현재 행의 데이터 수정
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // The focused row handle may point at no data row. DataEdit resolves it through
            // GetRowKey and reports a null key.
            DataEdit(dataGrid1.View.FocusedRowHandle);
        }
        #endregion

        #region 스프레드 이벤트 처리
        //스프레드의 행에 마우스 더블 클릭 이벤트
        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click selects. Other buttons do nothing.
            if (e.ChangedButton != MouseButton.Left) return;
            J3Main.Modules.ControlsUtil.PerformClick(btnSelect);
        }

        //스프레드의 컨트롤이 포커스를 얻었을때 엔터키 처리
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter inside the grid is marked handled and selects the row, so the grid's own Enter
            // handling does not run.
            if (e.Key != Key.Return) return;
            J3Main.Modules.ControlsUtil.PerformClick(btnSelect);
            e.Handled = true;
        }
        #endregion

        //검색어 입력란에서 엔터키 처리
        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
            e.Handled = true;
        }

        //컨트롤 초기화
        bool InitControls()
        {
            //폼의 크기를 저장된 값으로 맞추고 보이기
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
                return false;

            // The search field is registered before LoadRecentSetting runs, and Owner is set
            // afterwards.
            m_FindSetupWindow.AddN("a.code", J3Main.Properties.Resources.Str00270, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this;

            // The caller's initial text becomes the search text, so the first RefreshSheet already
            // filters by it.
            txtFind.Text = m_parms.FindText;

            searchLimitBox.Setting(m_cfgForm);

            InitSpread();

            // 일반직원의 경우 추가, 수정권한이 없습니다
            if (GVar.LoginUser.IsAdminOrOfficeAdmin != true)
            {
                btnAdd.Visibility = Visibility.Collapsed;
                btnEdit.Visibility = Visibility.Collapsed;
            }

            return true;
        }
        

        //SQL문의 SELECT부분을 완성하여 리턴합니다
        string GetSqlSelect()
        {
            // WHERE fragments built elsewhere start with " AND " and use the alias a, which they
            // depend on here.
            string SQL_SELECT =
            "SELECT a.* " +
            " FROM " +
            " vehicle a";

            return SQL_SELECT;
        }

        //그리드에 자료를 읽어 옵니다
        void RefreshSheet(bool _isFirstQuery = false)
        {
            string SQL_WHERE = string.Empty;

            // Each condition is appended with a leading " AND ". For example, text "12" with
            // hidden data off gives " AND a.hidden = 0 AND a.number LIKE '%12%'".
            if (!m_parms.IsShowHiddenData)
            {
                SQL_WHERE += " AND a.hidden = 0";
            }
            if (!string.IsNullOrEmpty(txtFind.Text))
            {
                // The text goes through AddSlashes before it is concatenated, and it matches any
                // substring of the number column.
                SQL_WHERE += " AND a.number LIKE '%" + GVar.Db.AddSlashes(txtFind.Text) + "%'";
            }

            m_helper.RefreshSheetCommon(
                                        GetSqlSelect(),
                                        SQL_WHERE,
                                        txtFind.Text,
                                        searchLimitBox,
                                        _isFirstQuery);

        }

        //행 하나만 리프레시 합니다
        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            // Re-reads one row by its code with the same SELECT, so the grid columns match a full
            // query.
            m_helper.RefreshSheetRowCommon(GetSqlSelect(), _code, _savemode);
        }

#region QQQ

        bool DataSelect()
        {
            return m_helper.DataSelectCommon();
        }

        bool DataAdd()
        {
            VehicleSaveWindow f = new VehicleSaveWindow(SaveMode.ADDNEW);
            // The add dialog's owner is this window's owner, while the edit dialog below is owned
            // by this window.
            f.Owner = this.Owner;

            // SaveWindowHandler refreshes the new row in ADDNEW mode from inside the dialog. After
            // a true result, the row is read again in VIEW mode.
            f.CallerHandler = new SaveWindowDelegate(this.SaveWindowHandler);
            if (f.ShowDialog() != true)
                return false;

            string sCode = f.Code;
            RefreshSheetRow(sCode, SaveMode.VIEW);

            return true;
        }

        bool DataEdit(int _rowHandle)
        {
            //주어진 행의 Code 정보를 읽어 옵니다
            string code = m_helper.GetRowKey(_rowHandle);
            if (code == null)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_EDIT_SELECT);
                return false;
            }
            // A key of "0" is refused with an information message, and no edit dialog opens.
            if (code.Equals("0"))
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04471);
                return false;
            }

            VehicleSaveWindow f = new VehicleSaveWindow(SaveMode.EDIT);
            f.Owner = this;
            f.Code = code;

            if (f.ShowDialog() != true)
                return false;


            // After a successful edit, only that row is re-read, not the whole grid.
            RefreshSheetRow(code, SaveMode.VIEW);
            return true;
        }


        /// <summary>
        /// 검색창에서 선택한 행을 리턴합니다
        /// </summary>
        /// <returns></returns>
        public DataRow GetResultRow()
        {
            // These result getters are meant for the caller once the dialog has closed, and they
            // return whatever the helper recorded.
            return m_helper.GetResultRowCommon();
        }

        public DataTable GetResultTable()
        {
            return m_helper.SelectedDataTable;
        }

        public string GetResultCallType()
        {
            return m_helper.CallType;
        }

#endregion

        /// <summary>
        /// The _saveMode argument is ignored, and the row is always refreshed as ADDNEW.
        /// </summary>
        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            RefreshSheetRow(_code, SaveMode.ADDNEW);
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            DataDel(dataGrid1.View.FocusedRowHandle);
        }

        bool DataDel(int _rowHandle)
        {
            //주어진 행의 Code 정보를 읽어 옵니다
            string code = m_helper.GetRowKey(_rowHandle);
            if (code == null)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_SELECT);
                return false;
            }

            // Counts the driving_record rows that reference this vehicle code. Any count above
            // zero blocks deletion.
            int vehicleCount = Convert.ToInt32(GVar.Db.ExecuteScalarObject("SELECT count(vehicle_code) FROM driving_record WHERE vehicle_code = '" + GVar.Db.AddSlashes(code) + "'"));

            if (vehicleCount > 0)
            {
                MessageBox.Show("해당 차량은 사용내역이 있어 삭제할 수 없습니다.");
                return false;
            }

            else if (MsgBox.ShowYesNo("해당 내역을 삭제하시겠습니까?") == MessageBoxResult.Yes)
            {
                // The row is deleted only after a Yes answer, followed by a full re-query. The
                // method returns true even when the user answers No.
                m_dbObject.DeleteRow(code);
                RefreshSheet();
            }
            return true;
        }


        /// <summary>
        /// 검색창의 설정이 지정되어 있는 정보
        /// </summary>
        public class Params : FindWindowParamsBase
        {
            public Params(string _findText = "") : base(_findText)
            {
                this.IsShowHiddenData = false;
                // IsFindYN is true only for non-empty text. For example, Params("12") gives true
                // and Params() gives false.
                this.IsFindYN = !string.IsNullOrEmpty(_findText);
            }

            //숨김항목표시여부
            public bool IsShowHiddenData { get; set; }

            //최초 입력값이 있는지 체크
            public bool IsFindYN { get; set; }
        }
    }
}
