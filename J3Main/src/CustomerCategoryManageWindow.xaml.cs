/*
 * Shows one of three customer category tables in a grid and lets the user search, add, edit,
 * delete, print, export and reorder its rows. The combo box picks the table by setting the table
 * name on m_dbObject, which every query, delete and sort swap then goes through. On load the
 * window checks the view permission, counts rows and runs DataQuery through the query button.
 * DataQuery rebuilds m_dtTable, which then stays bound to the grid and is patched in place after
 * adds, edits and deletes. m_countAll is kept in step with those changes, and m_isModified becomes
 * the dialog result when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    public partial class CustomerCategoryManageWindow : Window
    {
        /// <summary>
        /// Total shown in the "all" counter, set from the table's row count less one and then moved
        /// by one per add and by the number of rows actually deleted; -1 until the window first
        /// renders.
        /// </summary>
        private int m_countAll = -1;
        /// <summary>
        /// Set by the caller before loading; when false the category combo box is disabled in
        /// Window_Loaded, so the user stays on the chosen table.
        /// </summary>
        public bool m_cmbCateEnable = true;

        private CustomerCategoryTable m_dbObject;
        /// <summary>
        /// Grid source holding the rows from the last query, keyed on "code" so rows can be found
        /// by code when they are overwritten or deleted.
        /// </summary>
        private DataTable m_dtTable;

        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        private FindSetupWindow m_FindSetupWindow;
        /// <summary>
        /// Set by every successful add, edit, delete or reorder, and turned into DialogResult =
        /// true on closing.
        /// </summary>
        private bool m_isModified;

        public CustomerCategoryManageWindow(int _cateIndex = 0)
        {
            InitializeComponent();

            m_dbObject = new CustomerCategoryTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));

            // No query runs here: cmbCate_SelectionChanged ignores a change with no previous item,
            // which is what this first selection produces.
            this.cmbCate.SelectedIndex = _cateIndex;
        }

        #region 이벤트

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                Close();
            }

            if (!m_cmbCateEnable)
                this.cmbCate.IsEnabled = false;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 권한 체크
            if (GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                Close();
                return;
            }

            // Counted only after the permission check passes, so a user who is refused does not
            // trigger the count query.
            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName, "", false) - 1;

            // 최초 데이터 보여주기
            ControlsUtil.PerformClick(btnQuery);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            this.dataGrid1.MjSaveLayout();

            m_FindSetupWindow.Close();

            // Only set on change, so a caller that opens this as a dialog sees true only when
            // something was saved.
            if (m_isModified)
                DialogResult = true;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    // Each shortcut acts only with no modifier keys held, so a combination such as
                    // Ctrl+F5 passes through to other handlers.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnAdd);
                        e.Handled = true;
                    }
                    break;

                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnEdit);
                        e.Handled = true;
                    }
                    break;

                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    break;

                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;

                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // 조회
            DataQuery();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            DataAdd();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            DataEdit();
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Auth.CheckAuth(GetType().Name, AuthorityType.DEL, false, true, true) == false)
                return;

            DataDelete();
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            MjDataGridPrintContent _prnContent = new MjDataGridPrintContent();
            // The title gets the one-based category number, e.g. SelectedIndex 1 prints the window
            // title followed by "2".
            _prnContent.Header.Title = this.Title + (cmbCate.SelectedIndex + 1).ToString();
            _prnContent.Header.LeftText = Properties.Resources.Str00404 + " " + GVar.LoginUser.OfficeName;
            _prnContent.IsLandscape = true;
            dataGrid1.PrintDialog(_prnContent, false, null, true);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true, false, false, "", "", false, null, false);
        }

        private void cmbCate_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Skips changes with no previously selected item, such as the first selection set in
            // the constructor.
            if (e.RemovedItems.Count == 0)
                return;

            // Index 0, 1 and 2 map to customer_category, customer_category2 and
            // customer_category3; every later query, delete and sort update uses this name.
            switch (cmbCate.SelectedIndex)
            {
                case 0: m_dbObject.TableName = "customer_category"; break;
                case 1: m_dbObject.TableName = "customer_category2"; break;
                case 2: m_dbObject.TableName = "customer_category3"; break;
            }

            // The total is recounted for the newly chosen table before the grid is requeried.
            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName, "", false) - 1;

            ControlsUtil.PerformClick(btnQuery);
        }

        // 분류 버튼
        private void btnCate_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str05103, GMod.GetApplicationProductName());
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(this.btnFindSetup, HorizontalAlignment.Center);
        }

        private void RefreshDataCount()
        {
            txtDataCntAll.Text = m_countAll.ToString("#,##0");
            // Rows currently loaded, which reflects the search filter, while the first counter is
            // the unfiltered total.
            txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            ControlsUtil.PerformClick(btnEdit);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                ControlsUtil.PerformClick(btnEdit);
            }
        }

        #endregion

        #region private functions

        /// <summary>
        /// Returns false when the common window setup fails, which makes Window_Loaded close the
        /// window.
        /// </summary>
        private bool InitControls()
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
                return false;

            m_FindSetupWindow.AddN("a.code", Properties.Resources.Str00270, FindSetupWindow.OperatorType.EQUAL, true);               // 코트
            m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00273, FindSetupWindow.OperatorType.LIKE, true);               // 분류명
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE, false);               // 설명
            // Runs after the three fields are registered, so saved choices can be matched to them.
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this.Owner;

            // 스프레드 초기화
            InitSpread();

            return true;
        }

        private void InitSpread()
        {
            // 뷰 초기화
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

            // 스마트고객은 무조건 Admin
            if (GVar.ConfigDB.AddonToolSmart && GVar.LoginUser.IsAdmin == false)
            {
                dataGrid1.SetColumnHidden("data_created", true);
                dataGrid1.SetColumnHidden("data_updated", true);
            }
        }

        private void DataQuery()
        {
            string strSql = GetSelectSql();

            string strWhere = string.Empty;

            // The search condition is added only when there is text and at least one field is
            // chosen in the search setup.
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
                strWhere += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false, false) + ")";

            // Each condition starts with " AND"; the first one is cut off below, e.g. " AND a.code
            // > 0" becomes " WHERE a.code > 0". Rows with code 0 or less are never listed.
            strWhere += " AND a.code > 0";  
            if (strWhere != string.Empty)
                strSql += " WHERE" + strWhere.Substring(" AND".Length);

            strSql += " ORDER BY a.sort, a.code ";

            // 데이타셋 지정
            if (m_dtTable != null)
                m_dtTable.Dispose();
            // The previous table is disposed first and the new one is rebound, so any earlier row
            // references from the grid no longer apply.
            m_dtTable = GVar.Db.GetDataTable(strSql);
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");
            dataGrid1.ItemsSource = m_dtTable;

            RefreshDataCount();

            // 결과값 확인
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);

            if (m_dtTable.Rows.Count > 0)
                dataGrid1.View.Focus();
        }

        private string GetSelectSql()
        {
            string sql = string.Empty;
            sql +=
                " SELECT a.* " +
                string.Format(" FROM {0} a ", m_dbObject.TableName);

            return sql;
        }

        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            // The code is converted to an int before it goes into the SQL text, so only a number
            // reaches the WHERE clause.
            string sql = string.Format("{0} WHERE a.code = {1}", GetSelectSql(), GMod.ConvertToInt(_code));

            DataRow row = GVar.Db.GetDataRow(sql);
            // If the row is no longer in the database, the grid and counters are left unchanged.
            if (row == null)
                return;

            switch (_savemode)
            {
                case SaveMode.ADDNEW:
                    // ImportRow appends a copy at the end of the table, so the last list index
                    // selects the new row.
                    m_dtTable.ImportRow(row);
                    dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                    m_countAll++;
                    RefreshDataCount();
                    break;

                case SaveMode.EDIT:
                    // For an edit the fresh database values replace the matching row already in
                    // m_dtTable.
                    GVar.Db.DataRowOverwrite(row, m_dtTable);
                    break;
            }
        }

        /// <param name="_rowHandle">그리드의 Handle</param>
        /// <returns>선택된 행의 키 항목, 행이 선택되지 않았다면 null</returns>
        private string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0)
                return null;
            // Reads the key field of the row behind the handle as text, e.g. "12".
            return ((dataGrid1.GetRow(_rowHandle)) as DataRowView).Row[m_dbObject.KeyField].ToString();
        }

        private void DataAdd()
        {
            // The save window is given the current table name, so it writes to whichever category
            // is selected.
            CustomerCategorySaveWindow _form = new CustomerCategorySaveWindow(SaveMode.ADDNEW, m_dbObject.TableName);
            _form.Owner = this;
            _form.CallerHandler = SaveWindowHandler;

            bool? _ret = _form.ShowDialog();
            if (_ret == null || _ret == false)
                return;
            string _id = _form.Code;

            RefreshSheetRow(_id, SaveMode.ADDNEW);

            m_isModified = true;
        }

        private void DataEdit()
        {
            string _code = GetRowKey(dataGrid1.View.FocusedRowHandle);
            if (_code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }
            // Code 0 is refused before the edit window opens.
            if (_code.Equals("0"))
            {
                MessageBox.Show(Properties.Resources.MSG_DONT_EDIT_DEF_DATA);
                return;
            }

            // When the database user is "mj", codes 1 to 6 are refused as well.
            if (GVar.Db.DbUser.Equals("mj") && GMod.ConvertToInt(_code) <= 6)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04534, GMod.GetApplicationProductName());
                return;
            }

            CustomerCategorySaveWindow _form = new CustomerCategorySaveWindow(SaveMode.EDIT, m_dbObject.TableName);
            _form.Owner = this;
            _form.Code = _code;

            bool? _ret = _form.ShowDialog();
            if (_ret == null || _ret == false)
                return;

            RefreshSheetRow(_code, SaveMode.EDIT);

            m_isModified = true;
        }

        private void DataDelete()
        {
            int[] _selHandles = dataGrid1.GetSelectedRowHandles();

            if (_selHandles.Length == 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return;
            }

            List<int> cd_list = new List<int>();
            // Handles without a key are skipped, so the confirmation count and deletions cover
            // only rows that have a code.
            foreach (int _rowHandle in _selHandles)
            {
                string _code = GetRowKey(_rowHandle);
                if (_code == null) continue;
                cd_list.Add(GMod.ConvertToInt(_code));
            }

            int delNoCount = cd_list.Count((n) => { return n <= 6; });

            // One protected code among the selection cancels the whole delete, not just that row.
            if (GVar.Db.DbUser.Equals("mj") && delNoCount > 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05102, GMod.GetApplicationProductName());
                return;
            }

            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04311, Properties.Resources.Str00321, cd_list.Count), Properties.Resources.Str04485) == MessageBoxResult.No)
                return;

            List<string> deletedKey = new List<string>();
            foreach (int _code in cd_list)
            {
                // The category index is passed with each code; only codes whose delete returns
                // true are collected.
                if (m_dbObject.DeleteRows(_code.ToString(), cmbCate.SelectedIndex))
                {
                    deletedKey.Add(_code.ToString());
                }
            }
            // Local rows are removed only after the database loop, and only for confirmed deletes,
            // so a failed delete stays in the grid and in the total.
            foreach (string _code in deletedKey)
            {
                GVar.Db.DataRowDelete(m_dtTable, _code);
            }

            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this.Owner);
            dataGrid1.View.Focus();

            m_countAll -= deletedKey.Count;
            RefreshDataCount();

            m_isModified = true;
        }

        /// <summary>
        /// Called by the add window through CallerHandler; it always imports the row as a new one,
        /// whatever mode is passed.
        /// </summary>
        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            RefreshSheetRow(_code, SaveMode.ADDNEW);

            m_isModified = true;
        }

        // 올리기
        private void btnSortUp_Click(object sender, RoutedEventArgs e)
        {
            int[] _selHandles = dataGrid1.GetSelectedRowHandles();

            if (_selHandles.Length == 0)
                return;

            // 데이타뷰의 라인인덱스 가져오기
            List<int> _selSortOrder = _selHandles.Select(h => dataGrid1.GetRowVisibleIndexByHandle(h)).OrderBy(v => v).ToList();

            // The top row cannot move up, so any selection that includes it cancels the whole
            // move.
            if (_selSortOrder.Contains(0))
            {
                MsgBox.ShowInformation(Properties.Resources.Str03976);
                return;
            }

            // 데이타뷰 소트를 포함해서 현재 화면의 DataRow 배열로 만들기.
            DataRow[] _viewDatatable = new DataRow[dataGrid1.VisibleRowCount];
            for (int i=0;i<dataGrid1.VisibleRowCount; i++)
            {
                int _rowHandle = dataGrid1.GetRowHandleByVisibleIndex(i);
                _viewDatatable[i] = (dataGrid1.GetRow(_rowHandle) as DataRowView).Row;
            }

            // 소트순번 교체 후 저장
            HashSet<DataRow> targetRows = new HashSet<DataRow>();
            // Example: rows A,B,C,D with C and D selected (2,3). Index 2 swaps with 1 giving
            // A,C,B,D, then index 3 swaps with 2 giving A,C,D,B. The working array is updated
            // after each swap so the next pair uses the current order.
            foreach (int _sortOrder in _selSortOrder)
            {
                DataRow _chgOrderRow = _viewDatatable[_sortOrder];
                DataRow _upOrderRow = _viewDatatable[_sortOrder - 1];

                m_dbObject.SwapSortOrder(_chgOrderRow, _upOrderRow);

                targetRows.Add(_chgOrderRow);
                targetRows.Add(_upOrderRow);

                _viewDatatable[_sortOrder] = _upOrderRow;
                _viewDatatable[_sortOrder - 1] = _chgOrderRow;
            }

            // Each changed row is saved once, even if it took part in two swaps.
            foreach (DataRow r in targetRows)
            {
                r["data_updater"] = GVar.LoginUser.UserCode;
                m_dbObject.UpdateRow(r);
            }

            // 테이블 교체
            m_dtTable = m_dtTable.Select().OrderBy(r => r.Field<int>("sort")).CopyToDataTable();
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");
            dataGrid1.ItemsSource = m_dtTable;

            // 체크 복원
            dataGrid1.UnselectAll();
            // The moved rows are selected again one position higher, matching their new visible
            // indices.
            foreach (int _sortOrder in _selSortOrder)
                dataGrid1.SelectItem(_sortOrder - 1);

            m_isModified = true;
        }

        // 내리기
        private void btnSortDown_Click(object sender, RoutedEventArgs e)
        {
            int[] _selHandles = dataGrid1.GetSelectedRowHandles();

            if (_selHandles.Length == 0)
                return;

            // 데이타뷰의 라인인덱스 가져오기
            List<int> _selSortOrder = _selHandles.Select(h => dataGrid1.GetRowVisibleIndexByHandle(h)).OrderByDescending(v => v).ToList();

            // The last visible row cannot move down, so any selection that includes it cancels the
            // whole move.
            int lastIndex = dataGrid1.VisibleRowCount - 1;
            if (_selSortOrder.Contains(lastIndex))
            {
                MsgBox.ShowInformation(Properties.Resources.Str03977);
                return;
            }

            // 데이타뷰 소트를 포함해서 현재 화면의 DataRow 배열로 만들기.
            DataRow[] _viewDatatable = new DataRow[dataGrid1.VisibleRowCount];
            for (int i = 0; i < dataGrid1.VisibleRowCount; i++)
            {
                int _rowHandle = dataGrid1.GetRowHandleByVisibleIndex(i);
                _viewDatatable[i] = (dataGrid1.GetRow(_rowHandle) as DataRowView).Row;
            }

            // 소트순번 교체 후 저장
            HashSet<DataRow> targetRows = new HashSet<DataRow>();
            // Example: rows A,B,C,D with A and B selected (1,0). Index 1 swaps with 2 giving
            // A,C,B,D, then index 0 swaps with 1 giving C,A,B,D.
            foreach (int _sortOrder in _selSortOrder)
            {
                DataRow _chgOrderRow = _viewDatatable[_sortOrder];
                DataRow _upOrderRow = _viewDatatable[_sortOrder + 1];

                m_dbObject.SwapSortOrder(_chgOrderRow, _upOrderRow);

                targetRows.Add(_chgOrderRow);
                targetRows.Add(_upOrderRow);

                _viewDatatable[_sortOrder] = _upOrderRow;
                _viewDatatable[_sortOrder + 1] = _chgOrderRow;
            }

            foreach (DataRow r in targetRows)
            {
                r["data_updater"] = GVar.LoginUser.UserCode;
                m_dbObject.UpdateRow(r);
            }

            // 테이블 교체
            m_dtTable = m_dtTable.Select().OrderBy(r => r.Field<int>("sort")).CopyToDataTable();
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");
            dataGrid1.ItemsSource = m_dtTable;

            // 체크 복원
            dataGrid1.UnselectAll();
            // The moved rows are selected again one position lower.
            foreach (int _sortOrder in _selSortOrder)
                dataGrid1.SelectItem(_sortOrder + 1);

            m_isModified = true;
        }

        #endregion
    }
}
