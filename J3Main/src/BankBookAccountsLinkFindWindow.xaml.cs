/*
 * Lets the user search links joined to their customers, add, edit or delete them, and pick one,
 * whose linkccode is returned in ResultMasterIdx. Window_Loaded registers the searchable column
 * with the find setup window. Window_ContentRendered checks view rights, reads the total row count
 * and runs the first query. Each query replaces m_dtTable, which feeds the grid. Adds and edits go
 * through BankBookAccountsLinkSaveWindow and reload only the touched row by midx, and deletes
 * remove the row locally. On close m_isDataModified becomes the DialogResult, so a selection or
 * any change gives the caller true.
 */
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;

namespace J3Main
{
    ///////////////////////////////////////////////////////////////////////////////
    // Main
    ///////////////////////////////////////////////////////////////////////////////
    public partial class BankBookAccountsLinkFindWindow : Window
    {
        // Member variables /////////////////////////////////////////
        #region 멤버변수

        BankBookAccountsLinkTable m_dbObject = null;
        /// <summary>
        /// Grid source; each query disposes the previous table and replaces it, while single-row
        /// refreshes and deletes change it in place.
        /// </summary>
        DataTable m_dtTable = null;

        /// <summary>
        /// Per-user settings for the window and the grid layout, read in the constructor and saved
        /// back when the window closes.
        /// </summary>
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;

        /// <summary>
        /// Total row count of the table, -1 until Window_ContentRendered reads it; after that each
        /// add or delete moves it by one instead of re-reading it.
        /// </summary>
        int m_countAll = -1;

        /// <summary>
        /// Handed back as DialogResult when the window closes; set by a successful edit, add,
        /// delete or selection.
        /// </summary>
        bool m_isDataModified = false;

        /// <summary>
        /// 찾기 설정창
        /// </summary>
        FindSetupWindow m_FindSetupWindow;


        /// <summary>
        /// 검색창 검색어
        /// </summary>
        string m_Gubun;

        // Properties /////////////////////////////////////////
        #region 프로퍼티

        /// <summary>
        /// 결과: 선택된 마스터키값
        /// </summary>
        public int ResultMasterIdx { get; private set; }

        #endregion
        
        #endregion
        /// Functions /////////////////////////////////////////
        #region Functions

        public BankBookAccountsLinkFindWindow(string _Gubun = "")
        {
            InitializeComponent();

            // -1 stays the result when the window closes without a selection.
            ResultMasterIdx = -1;

            m_dbObject = new BankBookAccountsLinkTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // The find setup window keeps its own settings under this form's ID plus "_FindSetup".
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
            m_Gubun = _Gubun;
        }

        #endregion
        /// EventHandler /////////////////////////////////////////
        #region EventHandler

        #region

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before any grid or search setup
            // runs.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            InitSpread();

            // a.gubun is the only column registered for searching, so search text is matched
            // against the link's gubun field when that column is ticked.
            m_FindSetupWindow.AddA("a.gubun", "의뢰인/수취인");
            m_FindSetupWindow.LoadRecentSetting();
            // Search text passed to the constructor fills the box, so the first query run from
            // ContentRendered already filters by it.
            this.txtFind.Text = m_Gubun;
            m_FindSetupWindow.Owner = this;

        }

        #endregion

        /// <summary>
        /// 스프레드 초기화
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            this.cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            this.cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Viewing rights are checked after rendering; without them the window closes before
            // any data is read.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true))
            {
                this.Close();
                return;
            }

            // With an empty filter this counts every row of the table, which feeds the "all"
            // counter.
            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName, string.Empty, false);

            // Runs the first query through the same handler as the button.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        #region

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The find setup window is closed together with this one.
            m_FindSetupWindow.Close();

            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();

            // Setting DialogResult while closing passes m_isDataModified to whoever called
            // ShowDialog.
            this.DialogResult = m_isDataModified;
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Esc closes, Alt+S selects and F5 re-queries, each only with exactly that modifier
            // state; other keys pass through.
            switch (e.Key)
            {
                case System.Windows.Input.Key.Escape:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
                case System.Windows.Input.Key.S:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.Alt)
                    {
                        ControlsUtil.PerformClick(btnSelect);
                        e.Handled = true;
                    }
                    break;
                case System.Windows.Input.Key.F5:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
            }
        }

        #endregion
        /// <summary>
        /// 조회 버튼 이벤트 핸들러
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            string sql = GetSqlSelect();

            string sqlWhere = string.Empty;


            // A filter is added only when there is search text and at least one column is ticked
            // in the find setup; otherwise all rows load.
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                sqlWhere += " AND (" + m_FindSetupWindow.GetSQL(this.txtFind.Text) + ")";
            }

            if (sqlWhere != string.Empty)
            {
                // Each condition starts with " AND", so Substring(4) drops that word: " AND (x)"
                // becomes " (x)" and the SQL ends in " WHERE (x)".
                sql += " WHERE" + sqlWhere.Substring(4);
            }



            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }
            m_dtTable = GVar.Db.GetDataTable(sql);
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "midx" });
           
            dataGrid1.ItemsSource = m_dtTable;

            RefreshDataCount();

            // The "no rows" message appears only for a filtered search, not when the table itself
            // is empty.
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this);
            }

            if (m_dtTable.Rows.Count > 0)
            {
                (dataGrid1.View).Focus();
            }
        }

        private string GetSqlSelect()
        {
            // The inner join drops any link whose linkccode has no matching customer code, so such
            // links never show in the grid.
            string sql = @"SELECT
                           midx,
                           a.gubun,
                           c.comp_name,
                           c.comp_alias,
                           a.linkccode
                           FROM link AS a INNER JOIN customers AS c ON a.linkccode = c.code";
            return sql;
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // GetRowKey returns null when no row is focused.
            string key = GetRowKey(dataGrid1.View.FocusedRowHandle);
            if (key == null)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            BankBookAccountsLinkSaveWindow win = new BankBookAccountsLinkSaveWindow(SaveMode.EDIT);
            win.Owner = this;
            win.Code = key;

            bool? result = win.ShowDialog();
            // Cancelling or closing without saving leaves the grid and m_isDataModified unchanged.
            if (result == null || result == false)
            {
                return;
            }

            m_isDataModified = true;

            // Only the edited row is reloaded, not the whole query.
            RefreshSheetRow(key, SaveMode.EDIT);
        }

        private void RefreshSheetRow(string _code, SaveMode _savemode) 
        {
            string sql = GetSqlSelect();
            // The key goes in as a quoted literal with single quotes doubled; a key of 12 gives "
            // WHERE a.midx = '12'".
            sql += string.Format(" WHERE a.midx = '{0}'", (_code ?? string.Empty).Replace("'", "''"));

            DataTable dt = GVar.Db.GetDataTable(sql);

            // If the row can't be read back, the grid stays as it is: an added row is not shown
            // and an edited row keeps its old values.
            if (dt == null || dt.Rows.Count == 0)
            {
                return;
            }

            DataRow drUpdate = dt.Rows[0];

            switch (_savemode)
            {
                case SaveMode.ADDNEW:
                    // ImportRow copies the fetched row to the end of the grid's table, so the new
                    // row is selected by the last list index and the total grows by one.
                    m_dtTable.ImportRow(drUpdate);

                    dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);

                    m_countAll++;
                    RefreshDataCount();
                    break;

                case SaveMode.EDIT:
                    // The fetched values overwrite the row in m_dtTable; both counters stay the
                    // same.
                    GVar.Db.DataRowOverwrite(drUpdate, m_dtTable);
                    break;
            }


        }

        /// <summary>
        /// 신규 버튼 이벤트 핸들러
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            BankBookAccountsLinkSaveWindow win = new BankBookAccountsLinkSaveWindow(SaveMode.ADDNEW);
            win.Owner = this;
            win.IsShowContinue = true;
            // The save window calls this after every successful save, so rows added while
            // "continue" keeps the dialog open reach the grid before it closes.
            win.CallerHandler = SaveWindowHandler;

            bool? result = win.ShowDialog();
            if (result == null || result == false)
            {
                return;
            }

            m_isDataModified = true;

            // After the dialog ends with true, the row whose key the dialog reports in Code is
            // reloaded as a new row.
            RefreshSheetRow(win.Code, SaveMode.ADDNEW);
        }

        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            RefreshSheetRow(_code, _saveMode);
        }

        /// <summary>
        /// 삭제 버튼 이벤트 핸들러
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Delete rights are checked on each click; without them nothing happens.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true))
            {
                return;
            }

            DataDelete(dataGrid1.View.FocusedRowHandle);
        }

        /// <summary>
        /// 데이터 테이블의 내용 DELETE
        /// </summary>
        private bool DataDelete(int _rowHandle)
        {
            string key = GetRowKey(_rowHandle);
            if (key == null)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_SELECT);
                return false;
            }

            // Answering No stops before the database is touched.
            if (MsgBox.ShowYesNo(J3Main.Properties.Resources.MSG_DEL_YN, J3Main.Properties.Resources.Str04007) == MessageBoxResult.No)
            {
                return false;
            }

            // If the database delete fails, the grid and counters stay as they were.
            if (!m_dbObject.DeleteRow(key))
            {
                return false;
            }

            m_isDataModified = true;

            FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this);

            // The row is removed from the local table instead of re-running the query, and the
            // total then drops by one.
            GVar.Db.DataRowDelete(m_dtTable, key);

            (dataGrid1.View).Focus();
            
            m_countAll--;
                    
            RefreshDataCount();

            return true;
        }

        /// <summary>
        /// 닫기 버튼 이벤트 핸들러
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void txtFind_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup);
        }
        private string GetRowKey(int _rowHandle)
        {
            // A negative handle means no data row is focused; callers treat null as nothing
            // selected.
            if (_rowHandle < 0) return null;

            DataRowView rowView = dataGrid1.GetRow(_rowHandle) as DataRowView;

            // The key is read as text from the table object's KeyField column.
            string rtn = rowView.Row[m_dbObject.KeyField].ToString();
            return rtn;
        }

        /// <summary>
        /// 데이터 갯수 출력부분 갱신(현재 스크린상에 표시되는 데이터 갯수와 전체 데이터 갯수)
        /// </summary>
        private void RefreshDataCount()
        {
            // Both counters use thousands separators, so 1234 shows as "1,234".
            txtDataCntAll.Text = m_countAll.ToString("#,##0");

            txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }

        void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton == System.Windows.Input.MouseButton.Right) return;
        }

        private void dataGrid1_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // Enter is swallowed inside the grid so the grid takes no action on it.
                e.Handled = true;
            }
        }

        /// <summary>
        /// 선택 버튼 이벤트 핸들러
        /// </summary>
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            // The window closes even when DataSelect found no row and only showed a message, which
            // leaves ResultMasterIdx at -1.
            DataSelect();
            this.Close();
        }

        private void DataSelect()
        {
            int rowHandle = dataview.FocusedRowHandle;

            if (rowHandle < 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            DataRowView rowView = dataGrid1.GetRow(rowHandle) as DataRowView;
            if (rowView == null)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            // The result is the row's linkccode, not midx; the unboxing cast needs that column to
            // hold an Int32.
            this.ResultMasterIdx = (int)rowView.Row["linkccode"];

            // Makes the dialog result true so the caller knows a selection was made.
            m_isDataModified = true;
        }
        #endregion

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change with nothing removed, such as the first selection when the combo is filled,
            // does not re-run the query.
            if (e.RemovedItems.Count == 0) return;

            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
    }
}
