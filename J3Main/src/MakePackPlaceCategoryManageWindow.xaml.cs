/*
 * Lists the rows of the MakePackPlaceCategoryTable table in a grid and runs adding, editing and
 * deleting through MakePackPlaceCategorySaveWindow. After the first render the window stores the
 * table's total row count and clicks Query. DataQuery builds a SELECT, adds a WHERE clause when
 * the search box and the find-setup window ask for one, and binds the resulting m_dtTable to
 * dataGrid1. After that, saves and deletes change m_dtTable in place and adjust m_countAll, so the
 * whole table is not reloaded. Function keys, the grid's Enter key and row double-click all go
 * through the toolbar buttons with PerformClick. m_isModified makes closing set DialogResult to
 * true.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using M1 = MjWpfForms;
using M2 = MjWpfControls;
using J3Main.Modules;
using J3Main.DbObject;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;

namespace J3Main {
    /// <summary>
    /// MakePackPlaceCategory 관리창
    /// </summary>
    public partial class MakePackPlaceCategoryManageWindow : Window {
        /// <summary>
        /// Supplies TableName for the SELECTs and the row count, KeyField for GetRowKey, and
        /// DeleteRow for deletes.
        /// </summary>
        private MakePackPlaceCategoryTable m_dbObject;  // DB개체
        /// <summary>
        /// Bound to dataGrid1.ItemsSource. It stays null until the first query, is replaced on
        /// every query, and is patched in place by RefreshSheetRow and DataDelete.
        /// </summary>
        private System.Data.DataTable m_dtTable;    // 기준데이블
        private IConfigManager m_cfgForm;   // 환경설정
        private IConfigManager m_cfgGrid;   // 환경설정
        private M1.FindSetupWindow m_FindSetupWindow;   // 찾기설정창
        /// <summary>
        /// Total rows in the table, ignoring the search filter. It is -1 until ContentRendered
        /// reads it, and after that it is only adjusted by +1 per added row and -1 per deleted row.
        /// </summary>
        private int m_countAll = -1;    // DB적재량
        /// <summary>
        /// Set after any add, edit or delete that succeeds, including rows saved through the save
        /// window's callback. Window_Closing reads it.
        /// </summary>
        private bool m_isModified = false;  // 변경여부

        /// <summary>
        /// 생성자
        /// </summary>
        public MakePackPlaceCategoryManageWindow() {
            InitializeComponent();

            m_dbObject = new MakePackPlaceCategoryTable(GVar.Db);
            // The grid config is looked up by the form config's ID, and the find-setup config by
            // that ID plus "_FindSetup", so all three depend on this window's class name.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);  // cfg
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // 찾기설정창 준비
            m_FindSetupWindow = new M1.FindSetupWindow(
                GVar.Db.DataBaseKind,
                GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
        }

        /// <summary>
        /// 창 loaded
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // If InitControls fails, for example when WindowLoadedCommon returns false, the window
            // closes before anything is queried.
            if( !InitControls() ){
                this.Close();
                return;
            }
        }

        /// <summary>
        /// 창 Rendering 완료 후
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e) {
            // total row count 한번 구해서 저장해놓음
            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName, string.Empty, false);

            // 자료 한번 Load
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// 창닫기
        /// </summary>
        private void Window_Closing(object sender,
            System.ComponentModel.CancelEventArgs e) {

            // window환경 저장
            GMod.WindowClosingCommon(this, m_cfgForm);
            
            // Grid Layout save
            dataGrid1.MjSaveLayout();

            // find setup창 닫기
            m_FindSetupWindow.Close();

            // DialogResult is set only when something changed, so the caller gets true from
            // ShowDialog and can react. Otherwise it is left untouched.
            if(m_isModified == true) {
                DialogResult = true;
            }
        }

        /// <summary>
        /// 키 입력시 (Window level에서 키보드 이벤트처리)
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            // Each shortcut fires only when no modifier key is held, and it marks the key handled
            // so focused controls don't also act on it.
            switch(e.Key) {
            case Key.F2:
                if( e.KeyboardDevice.Modifiers == ModifierKeys.None ) {
                    // 추가
                    ControlsUtil.PerformClick(btnAdd);
                    e.Handled = true;
                }
                break;
            case Key.F3:
                if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                    // 수정
                    ControlsUtil.PerformClick(btnEdit);
                    e.Handled = true;
                }
                break;
            case Key.F4:
                if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                    // 삭제
                    ControlsUtil.PerformClick(btnDel);
                    e.Handled = true;
                }
                break;
            case Key.F5:
                if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                    // 조회
                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                }
                break;
            case Key.Escape:
                if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                    // 닫기
                    ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                }
                break;
            case Key.F7:
                if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                    // 프린트(미리보기)
                    ControlsUtil.PerformClick(btnPrint);
                    e.Handled = true;
                }
                break;
            case Key.F8:
                if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                    // 엑셀
                    ControlsUtil.PerformClick(btnExcel);
                    e.Handled = true;
                }
                break;
            }
        }

        /// <summary>
        /// 조회
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e) {
            DataQuery();
        }

        /// <summary>
        /// 추가
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e) {
            DataAdd();
        }

        /// <summary>
        /// 편집
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e) {
            DataEdit();
        }

        /// <summary>
        /// 삭제
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e) {
            DataDelete();
        }

        /// <summary>
        /// Grid 프린트
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e) {
            // Printing requires the "(GV)PrintYn" authority at VIEW_OR_USE level. Without it, an
            // information message is shown and nothing is printed.
            if (GVar.Auth.GetValue("(GV)PrintYn",
                AuthorityType.VIEW_OR_USE, false, true) == false) {
                // 출력권한이 없습니다.
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            var print_content = new M2.MjDataGridPrintContent();

            dataGrid1.PrintDialog(print_content,
                false, // isClosing
                null, // owner
                true);
        }

        /// <summary>
        /// 엑셀(원본 DataTable에서 바로 Export)
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e) {
            // Exports straight from dataGrid1 without showing a dialog. Of the flags, only the
            // grid footer export is turned on.
            GMod.ExportToExcel(dataGrid1,
                false, // _isExportTree
                string.Empty, // _relativeFilePath
                false, // _isFullExportOrTreeExport
                false, // _isTextExport
                false, // _isGridHeaderImageExport
                true, // _isGridFooterExport
                false, // _isUseDefaultFooter
                false, // _isShowDialog
                string.Empty, // _sheetName
                string.Empty, // _documentProperty_Title
                false, // _isFreezeGridRow
                null, // _templateFile
                false // _isUseCurrencyFormat
                );
        }

        /// <summary>
        /// 검색어 입력란
        /// </summary>
        private void txtFind_KeyDown(object sender, KeyEventArgs e) {
            // Pressing Enter in the search box reruns the query, so the new filter text takes
            // effect at once.
            if(e.Key == Key.Return) {
                // 조회
                ControlsUtil.PerformClick(btnQuery);

                // bell sound OFF
                e.Handled = true;
            }
        }

        /// <summary>
        /// 찾기 버튼
        /// </summary>
        private void btnFindSetup_Click(object sender, RoutedEventArgs e) {
            // The same find-setup window, created in the constructor and closed in Window_Closing,
            // is reused each time, so column choices persist while this window is open.
            m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
        }

        /// <summary>
        /// Grid Row Count
        /// </summary>
        private void RefreshDataCount() {
            // Both counts use thousands separators, so 12345 is shown as "12,345". The first is
            // the unfiltered table total.
            txtDataCntAll.Text = m_countAll.ToString("#,##0");
            // The active count is the number of rows currently loaded. It needs m_dtTable to be
            // non-null, so it is only called after a query.
            txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }

        /// <summary>
        /// 더블클릭
        /// </summary>
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e) {
            // 수정
            ControlsUtil.PerformClick(btnEdit);
        }

        /// <summary>
        /// Grid에서의 키 이벤트
        /// </summary>
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e) {
            if(e.Key == Key.Return) {
                // Marks Enter as handled so the grid does not act on it as well, then opens the
                // editor for the focused row.
                e.Handled = true; // 이게 없으면 'bell' 소리가 난다.

                // 편집 서브루틴 호출
                ControlsUtil.PerformClick(btnEdit);
            }
        }

        /// <summary>
        /// 창 닫기 버튼
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e) {
            // Closing runs Window_Closing, which saves the window and grid layout, closes the
            // find-setup window and sets DialogResult.
            this.Close();
        }

        /// <summary>
        /// 컨트롤 초기화
        /// </summary>
        private bool InitControls() {
            // 환경파일
            if(!GMod.WindowLoadedCommon(this, m_cfgForm)) {
                return false;
            }

            // FindSetup창 준비
            m_FindSetupWindow.AddN("a.code", Properties.Resources.Str00270,
                M1.FindSetupWindow.OperatorType.EQUAL, true);
            // The "a." prefix matches the alias in GetSelectSql, so the generated filter fits the
            // same query. Code uses an EQUAL match, while name and remarks use LIKE.
            m_FindSetupWindow.AddA("a.name", "포장장소명",
                M1.FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126,
                M1.FindSetupWindow.OperatorType.LIKE, false);

            // 검색 이전값 load 시도
            m_FindSetupWindow.LoadRecentSetting();

            // Window Owner
            m_FindSetupWindow.Owner = this.Owner;

            // 그리드 초기화
            InitSpread();

            // True means the window stays open. False makes Window_Loaded close it.
            return true;
        }

        /// <summary>
        /// 그리드 스프레드 초기화
        /// </summary>
        private void InitSpread() {
            // 그리드 초기화
            dataGrid1.SetMjStyle(
                m_cfgGrid,                               // 환경파일
                this,                          // Owner 윈도우
                M2.MjDataGrid.MjDataGridStyle.CELL | // Cell선택가능 표시
                M2.MjDataGrid.MjDataGridStyle.DETAIL, // NewItemRow 표시
                M2.MjDataGrid.CustomSummaryType.COUNT);
        }

        /// <summary>
        /// 자료검색
        /// </summary>
        private void DataQuery() {
            // Select SQL
            string sSql = GetSelectSql();

            // Filter Option SQL
            string sSqlFilter = string.Empty;

            // A filter is added only when there is search text and at least one find column is
            // selected. Otherwise every row is loaded.
            if(txtFind.Text != string.Empty) {
                if(m_FindSetupWindow.SelCount() > 0) {
                    sSqlFilter += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text,
                        false, false) + ")";
                }
            }

            // where이 들어가 있으면 where text만 남기고 정리해서 추가
            if( sSqlFilter != string.Empty) {
                // Substring(4) removes the leading " AND" (4 characters). For example, " AND (x)"
                // becomes " (x)", so the SQL ends in " WHERE (x)".
                sSql += " WHERE" + sSqlFilter.Substring(4);
            }

            // The query results are ordered by code. Rows added later by RefreshSheetRow are
            // appended at the end of m_dtTable instead.
            sSql += " ORDER BY a.code ";

            // DataGrid에 Binding하기전 Table dispose 해줘야함(안그러면 문제 발생)
            if(m_dtTable != null){
                // The previous table is disposed before the new one replaces it as the grid's
                // source.
                m_dtTable.Dispose();
            }

            // 조회
            m_dtTable = GVar.Db.GetDataTable(sSql, true, false);

            // PrimaryKeys 부여
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });

            // Rebinding replaces the whole grid content, so any earlier selection in the grid is
            // lost.
            dataGrid1.ItemsSource = m_dtTable;

            // Grid Row Count
            RefreshDataCount();

            // The "no rows" notice appears only for a filtered search. An empty table loaded
            // without a filter shows no message.
            if(m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty) {
                M1.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }

            if(m_dtTable.Rows.Count > 0) {
                // Focus moves to the grid only when there are rows, so the arrow keys and
                // Shift-selection work right away.
                dataGrid1.View.Focus(); // grid row y이동, shift로 선택 가능.
            }
        }

        /// <summary>
        /// Get Select Sql
        /// </summary>
        private string GetSelectSql() {
            string sSql = string.Empty;

            // SELECT a.* loads every column. This text is shared with RefreshSheetRow, which
            // appends its own WHERE, so it must contain neither a WHERE nor an ORDER BY.
            sSql += " SELECT a.* ";
            sSql += string.Format(" FROM {0} a ", m_dbObject.TableName );

            return sSql;
        }

        /// <summary>
        /// 특정 시트 행(Row)만 Refresh
        /// </summary>
        /// <param name="_code"></param>
        /// <param name="_savemode"></param>
        private void RefreshSheetRow(string _code, SaveMode _savemode) {
            int codeValue;
            // A code that is not numeric skips the refresh silently. Only the parsed integer is
            // placed into the SQL.
            if(!int.TryParse(_code, out codeValue)) {
                return;
            }

            // Select SQL
            string sSql = string.Format("{0} WHERE a.code = {1}", GetSelectSql(), codeValue);

            // Re-reads the saved row from the database so the grid shows the stored values, not
            // the editor's copy.
            System.Data.DataRow dataRSource = GVar.Db.GetDataRow(sSql);

            // If no row is found, the grid and the counts are left unchanged.
            if(dataRSource == null) {
                return;
            }

            switch (_savemode) {
            case SaveMode.ADDNEW:
                // 추가된 자료들 grid에 표시
                m_dtTable.ImportRow(dataRSource);
                // ImportRow appends a copy at the end of m_dtTable, so the last list index is used
                // to select the newly added row.
                dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                // The total grows by one per saved row. With continued adding, this runs once for
                // each save.
                m_countAll += 1;
                RefreshDataCount();
                break;
            case SaveMode.EDIT:
                // 수정된 자료들 runtime에서 반영
                GVar.Db.DataRowOverwrite(dataRSource, m_dtTable);
                // For EDIT, the matching row in m_dtTable is overwritten with the fresh values.
                // Any other mode does nothing.
                break;
            }
        }

        /// <summary>
        /// Get Key of Selected Row
        /// </summary>
        private string GetRowKey(int _rowHandle) {
            // A negative row handle returns null, which DataEdit and DataDelete treat as "nothing
            // selected".
            if( _rowHandle < 0) {
                return null;
            }

            // Reads KeyField from the DataRowView behind the grid row and returns it as text, so a
            // code of 12 becomes "12".
            return (dataGrid1.GetRow(_rowHandle) as DataRowView).Row[m_dbObject.KeyField].ToString();
        }

        /// <summary>
        /// 추가
        /// </summary>
        private void DataAdd() {
            MakePackPlaceCategorySaveWindow form = new MakePackPlaceCategorySaveWindow(SaveMode.ADDNEW);
            form.Owner = this;
            // Allows the save window to offer "continue saving", so several rows can be added in
            // one session. Each row comes back through SaveWindowHandler.
            form.IsShowContinue = true; // 계속추가 버튼 가능 여부

            // 콜백 메소드 지정
            form.CallerHandler = new SaveWindowDelegate(SaveWindowHandler);

            // Only true goes on to set the flag. Rows already saved through the callback have set
            // m_isModified even when the dialog ends with false.
            switch (form.ShowDialog()) {
            case true:
                break;
            case false:
            default:
                return;
            }
            m_isModified = true; // 변경되었다는 플래그
        }

        /// <summary>
        /// Save창에서 저장시 호출
        /// </summary>
        private void SaveWindowHandler(string _code, SaveMode _saveMode) {
            // grid Refresh
            RefreshSheetRow(_code, _saveMode);

            // 변경되었다는 플래그
            m_isModified = true;
        }

        /// <summary>
        /// 수정
        /// </summary>
        private void DataEdit() {
            string sKey = this.GetRowKey(dataGrid1.View.FocusedRowHandle);

            if(sKey == null) {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            // The row with code "0" is the default record and cannot be opened for editing here.
            if(sKey.Equals("0")) {
                // 기본 자료 수정 방지
                MessageBox.Show(Properties.Resources.MSG_DONT_EDIT_DEF_DATA);
                return;
            }

            MakePackPlaceCategorySaveWindow form = new MakePackPlaceCategorySaveWindow(SaveMode.EDIT);
            form.Owner = this;

            // Passes the key so the save window loads that row in EDIT mode.
            form.Code = sKey;

            // No callback is set for editing, so the grid row is refreshed here, and only when the
            // dialog returns true.
            switch (form.ShowDialog()) {
            case true:
                break;
            case false:
            default:
                return;
            }

            // grid Refresh
            RefreshSheetRow(sKey, SaveMode.EDIT);

            // 변경되었다는 플래그
            m_isModified = true;
        }

        /// <summary>
        /// 삭제
        /// </summary>
        private void DataDelete() {
            string sKey = this.GetRowKey(dataGrid1.View.FocusedRowHandle);

            // message
            if(sKey == null) {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return;
            }

            // confirm
            if(MsgBox.ShowYesNo(
                Properties.Resources.MSG_DEL_YN,
                Properties.Resources.Str01305,
                false) ==
            MessageBoxResult.No) {
                return;
            }

            // When DeleteRow returns false, the method returns without showing a message, and the
            // grid and counts are left unchanged.
            if(!m_dbObject.DeleteRow(sKey, false)) {
                return;
            }

            // The success message is shown over this window's owner.
            M1.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this.Owner, false, 1000);

            // runtime에서 삭제
            GVar.Db.DataRowDelete(m_dtTable, sKey);

            dataGrid1.View.Focus();
            // The total drops by one to match the deleted row; the active count is re-read from
            // m_dtTable.
            m_countAll -= 1;
            RefreshDataCount();

            // 변경되었다는 플래그
            m_isModified = true;
        }
    }
}
