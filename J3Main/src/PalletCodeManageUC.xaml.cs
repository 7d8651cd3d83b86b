/*
 * Shows the pallet code table in a read-only grid and runs add, edit, delete, print and Excel
 * export from toolbar buttons, function keys and grid gestures. Loading restores form settings and
 * registers the searchable columns with FindSetupWindow. Once the content is rendered, the view
 * permission is checked, the total row count is read and a first query runs. DataQuery rebuilds
 * m_dtTable from GetSelectSql plus an optional filter and binds it to dataGrid1. Later adds and
 * edits pull only the changed row back into that table through RefreshSheetRow, without
 * re-querying.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using DevExpress.Data;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;

using MjLib;
using MjWpfControls;
using MjWpfForms;

using J3Main;
using J3Main.Modules;
using J3Main.DbObject;
using System.ComponentModel;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class PalletCodeManageUC : MdiChildCommon
    {
        /*************************************************/
        #region 멤버 변수

        // 기본
        private PalletCodeTable m_dbObject                              = null;
        /// <summary>
        /// Rows currently bound to dataGrid1; replaced (and the old one disposed) on every
        /// DataQuery and patched in place by RefreshSheetRow and DataDelete.
        /// </summary>
        private System.Data.DataTable m_dtTable                         = null;
        private IConfigManager m_cfgForm                                = null;  // INI 파일 관리자
        /// <summary>
        /// Grid layout settings, derived from m_cfgForm's ID in the constructor and handed to the
        /// grid in InitSpread.
        /// </summary>
        private IConfigManager m_cfgGrid                                = null;  // INI 파일 관리자
        /// <summary>
        /// Holds the searchable column definitions; DataQuery asks it for the WHERE fragment built
        /// from txtFind.
        /// </summary>
        private FindSetupWindow m_FindSetupWindow                       = null;

        /// <summary>
        /// Total rows in the table regardless of the filter; stays -1 until Window_ContentRendered
        /// reads it, then is adjusted by one on each add or delete instead of being recounted.
        /// </summary>
        private int m_countAll                                          = -1;

        #endregion

        /*************************************************/   
        #region 폼 이벤트 & 공통 인터페이스

        /// <summary>
        /// 초기화 작업
        /// </summary>
        public PalletCodeManageUC()
        {
            InitializeComponent();

            // 기본
            m_dbObject = new PalletCodeTable(GVar.Db);

            // 각 폼 IniFile 을 관리하기 위해
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // The grid config key is built from the form config's ID, so m_cfgForm must be created
            // first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // 찾기설정
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind,  GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
        }

        /// <summary>
        /// 각종 자료 할당 및 초기화
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 폼의 크기 설정 등을 처리한다.
            if (!LoadedCommon(m_cfgForm))
            {
                // If the common load step fails, the window closes before the find fields or the
                // grid are set up.
                Close();
                return;
            }

            // 찾기에 FindSetupWindow 을 설정
            m_FindSetupWindow.AddN("a.code", Properties.Resources.Str00270, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.name", Properties.Resources.Str08389, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE, false);
            // Recent find settings are loaded only after all three columns are registered: code
            // matched with EQUAL, name and remarks with LIKE.
            m_FindSetupWindow.LoadRecentSetting();

            // 찾기 Window 의 Owner을 이 폼으로 설정한다
            m_FindSetupWindow.Owner = this.Owner;

            // Grid style is applied last, after the find window is ready; the data itself is not
            // loaded until the content is rendered.
            InitSpread();
        }

        /// <summary>
        /// Form 이 화면에 다 그려진 뒤 호출된다.(Show 후 호출된다)
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Permission is checked after rendering, so a user without view rights sees the window
            // open and close again.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true))
            {
                Close();
                return;
            }

            // 전체자료 카운트
            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName);

             // 자료조회
             ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// 폼이 닫히기 전에 호출된다.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Saves form settings, then the grid layout; the same pair runs in the docking-panel
            // Closing handler below.
            ClosingCommon(m_cfgForm);

            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// 폼에서 키를 누를 때 필요한 동작을 처리한다.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Each shortcut fires its button only when no modifier is held; with Ctrl, Shift or
            // Alt the key falls through unhandled. F2 adds, F3 edits, F4 deletes, F5 queries, F7
            // prints, F8 exports to Excel and Escape closes.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                    {
                        break;
                    }

                    ControlsUtil.PerformClick(btnAdd);
                    e.Handled = true;
                    break;

                case Key.F3:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                    {
                        break;
                    }

                    ControlsUtil.PerformClick(btnEdit);
                    e.Handled = true;
                    break;

                case Key.F4:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                    {
                        break;
                    }

                    ControlsUtil.PerformClick(btnDel);
                    e.Handled = true;
                    break;

                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                    {
                        break;
                    }

                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                    {
                        break;
                    }

                    ControlsUtil.PerformClick(btnPrint);
                    e.Handled = true;
                    break;

                case Key.F8:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                    {
                        break;
                    }

                    ControlsUtil.PerformClick(btnExcel);
                    e.Handled = true;
                    break;

                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                    {
                        break;
                    }

                    ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// 조회버튼 클릭시
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            DataQuery();
        }

        /// <summary>
        /// 추가버튼 클릭시
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            DataAdd();
        }

        /// <summary>
        /// 수정버튼 클릭시
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            DataEdit();
        }

        /// <summary>
        /// 삭제버튼 클릭시
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            DataDelete();
        }

        /// <summary>
        /// 출력버튼 클릭시
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the separate "(GV)PrintYn" permission; without it an information box
            // is shown and nothing prints.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            // The print header reuses the window title, and the page is set to landscape before
            // the print dialog opens.
            MjDataGridPrintContent M = new MjDataGridPrintContent();
            M.Header.Title = this.Title;
            M.IsLandscape = true;

            dataGrid1.PrintDialog(M);

        }

        /// <summary>
        /// Excel 버튼 클릭시
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        /// <summary>
        /// 찾을내용 txtFind 에서 키 누르기
        /// </summary>
        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the search box reruns the query, so the typed text becomes the filter.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        /// <summary>
        /// 찾기설정버튼을 클릭한다
        /// </summary>
        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
        }
        #endregion

        /*************************************************/
        #region 자료조회 / 컨트롤 데이타 바인딩

        /// <summary>
        /// 데이터 갯수 갱신
        /// </summary>
        private void RefreshDataCount()
        {
            // Formats both counters with thousands separators, e.g. 12345 shows as "12,345";
            // m_countAll shows "-1" until the first count is read.
            txtDataCntAll.Text = m_countAll.ToString("#,##0");
            txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }

        /// <summary>
        /// 데이타 그리드에서 더블클릭
        /// </summary>
        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Double-clicking a row and pressing Enter in the grid both go through btnEdit, so
            // editing has one entry point, DataEdit.
            ControlsUtil.PerformClick(btnEdit);
        }

        /// <summary>
        /// 데이타 그리드에서 엔터키 누르기
        /// </summary>
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter is marked handled before the edit starts so the grid does not also act on
                // it.
                e.Handled = true;
                ControlsUtil.PerformClick(btnEdit);
            }
        }

        /// <summary>
        /// Close button Click
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }           
        #endregion

        /*************************************************/
        #region InitSpread & 데이터 로딩

        /// <summary>
        /// 스프레드 초기위치 설정
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
        }

        // 조회버튼을 눌렀을 경우 수행되는 부분
        private void DataQuery()
        {
            // Builds SELECT ... FROM table AS a, then adds a WHERE only when both search text and
            // at least one selected find column exist, and always orders by code.
            string sSQL = GetSelectSql();

            // Where 부분 생성
            string sWhere = string.Empty;

            // FindSetupWindow
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                // Each condition is prefixed with " AND " so several could be chained.
                sWhere += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text) + ")";
            }

            // sWhere 이 제대로 존재하면 첫번째 AND 를 제거하고 SQL문에 포함시킨다
            if (sWhere != string.Empty)
            {
                // Substring(4) drops the leading " AND"; e.g. " AND (a.name LIKE ...)" becomes
                // "WHERE (a.name LIKE ...)".
                sSQL += " WHERE" + sWhere.Substring(4);
            }

            sSQL += " ORDER BY a.code ";

            if (m_dtTable != null) 
            {
                // The previous table is disposed before the new one replaces it as ItemsSource.
                m_dtTable.Dispose();
            }

            // dataTable을 읽어온다
            m_dtTable = GVar.Db.GetDataTable(sSQL, true);
            // The loaded table is keyed on code, the column that RefreshSheetRow and DataDelete
            // use to find rows.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");
            dataGrid1.ItemsSource = m_dtTable;

            // 데이터 갯수 갱신
            RefreshDataCount();

            // The "no rows" message appears only when a filter was typed; an empty table with no
            // filter stays silent.
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }

            // 데이터가 있는 경우 스프레드에 포커스를 준다
            if (m_dtTable.Rows.Count > 0)
            {
                // Focus moves to the grid only when there are rows, so Enter or F3 can edit the
                // first focused row straight away.
                dataGrid1.View.Focus();
            }
        }

        /// <summary>
        /// 스프레드에 나타낼 자료의 SelectSql을 얻는다.
        /// </summary>
        private string GetSelectSql()
        {
            string sSQL = string.Empty;

            // The column list must match what RefreshSheetRow imports, because it reuses this same
            // SELECT for the single-row fetch.
            sSQL +=  "SELECT a.code, a.name, a.remarks,"
                   + " a.data_created, a.data_creator, a.data_updated, a.data_updater";
            sSQL += string.Format(" FROM {0} AS a ", m_dbObject.TableName);

            return sSQL;
        }
        #endregion

        /*************************************************/
        #region 추가 / 수정 / 삭제 버튼

        // 추가/수정/삭제 후 특정 행만 다시 갱신할 필요가 있을 때
        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            int nCode;
            // A code that fails to parse leaves nCode at 0, so the query asks for code 0; e.g.
            // "12" gives "... WHERE a.code = 12".
            int.TryParse(_code, out nCode);
            string sSql = string.Format("{0} WHERE a.code = {1}", GetSelectSql(), nCode);

            // 추가/수정된 행만 가져온다
            System.Data.DataRow R = GVar.Db.GetDataRow(sSql);
            // If the row can no longer be read, the grid is left unchanged.
            if (R == null) 
            {
                return;
            }

            // 추가/수정에 따라  처리한다
            switch (_savemode)
            {
                case SaveMode.ADDNEW:
                    // An added row is appended at the end of the table and selected by its last
                    // list index; both counters then grow, with m_countAll increased by one
                    // instead of recounted.
                    m_dtTable.ImportRow(R);
                    dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex((m_dtTable.Rows.Count) - 1);

                    // 데이터 갯수 갱신
                    m_countAll = m_countAll + 1;
                    RefreshDataCount();
                    break;
                case SaveMode.EDIT:
                    // An edited row replaces the matching row already in m_dtTable, so the grid
                    // keeps its position and counts.
                    GVar.Db.DataRowOverwrite(R, m_dtTable);
                    break;
            }
        }

        /// <summary>
        /// Focused된 Row의 m_dbObject.KeyField에 해당하는 값을 가져온다.
        /// </summary>
        private string GetRowKey(int _rowHandle)
        {
            // A negative handle means no data row is focused; callers treat null as "nothing
            // selected".
            if (_rowHandle < 0) 
            {
                return null;
            }

            // The key is read through the row's DataRowView, using the key field name from
            // m_dbObject, and returned as text.
            return ((dataGrid1.GetRow(_rowHandle) as System.Data.DataRowView).Row[m_dbObject.KeyField]).ToString();
        }

        /// <summary>
        /// 추가 분류
        /// </summary>
        private void DataAdd()
        {
            // Adding refreshes the grid through CallerHandler after each save, not after the
            // dialog closes, so every row saved in continue mode appears as it is saved.
            PalletCodeSaveWindow savewin = new PalletCodeSaveWindow(SaveMode.ADDNEW, m_dbObject.TableName )
            {
                Owner = this.Owner,         // 부모 폼
                IsShowContinue = true,      // 계속추가 표시
                CallerHandler = new SaveWindowDelegate(SaveWindowHandler),
            };
            savewin.ShowDialog();
        }

        /// <summary>
        /// SaveWindows에서 호출되는 처리기
        /// </summary>
        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            RefreshSheetRow(_code, _saveMode);
        }

        /// <summary>
        /// 분류 수정
        /// </summary>
        private void DataEdit()
        {
            // Edit works on the focused row, whether the user arrived here by button, F3, Enter or
            // double-click.
            string Code = GetRowKey(dataGrid1.View.FocusedRowHandle);
            if(Code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            // Code "0" is never opened for editing; the MSG_DONT_EDIT_DEF_DATA message is shown
            // instead.
            if(Code.Equals("0"))
            {
                MessageBox.Show(Properties.Resources.MSG_DONT_EDIT_DEF_DATA);
                return;
            }

            bool? b =  new PalletCodeSaveWindow(SaveMode.EDIT , m_dbObject.TableName)
            {
                Owner = this.Owner,
                Code = Code,
            }.ShowDialog();

            // ShowDialog returns bool?; only true, set by a successful save, refreshes the row,
            // while cancel or close (false or null) leaves the grid as is.
            if(b == null || b == false)
            {
                return;
            }

            RefreshSheetRow(Code, SaveMode.EDIT);
        }

        /// <summary>
        /// 삭제 버튼
        /// </summary>
        private void DataDelete()
        {
            // Delete rights are checked before anything else, so no confirmation is asked of users
            // who cannot delete.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true))
            {
                return ;
            }

            string Code = GetRowKey(dataGrid1.View.FocusedRowHandle);
            if(Code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return;
            }

            if(MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, "파렛트 삭제") == MessageBoxResult.No)
            {
                return;
            }

            // If the database delete fails, the local table and counts stay as they are.
            if(!m_dbObject.DeleteRow(Code))
            {
                return;
            }

            // 완료
            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this.Owner);

            // DataView 에서 삭제
            GVar.Db.DataRowDelete(m_dtTable, Code);
            // After the row is removed from m_dtTable, focus returns to the grid and the total
            // count drops by one.
            dataGrid1.View.Focus();

            // 데이터 갯수 갱신
            m_countAll -= 1;
            RefreshDataCount();
        }

        /// <summary>
        /// Window를 Closing할 때
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Same save sequence as the other Closing handler, wired to the docking item's
            // cancelable event.
            ClosingCommon(m_cfgForm);

            dataGrid1.MjSaveLayout();
        }
        #endregion
    }
}
