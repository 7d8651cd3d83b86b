/*
 * Shows and maintains one of three code tables (employee category, position, hire type), selected
 * by the EmpTotalCode passed to the constructor. That value fixes the table name, the window title
 * and the header of the name column. Window_Loaded sets up the form settings, the find fields and
 * the grid. Window_ContentRendered checks permission and runs the first query, which fills
 * m_dtTable as the grid's source. Add, edit and delete update rows in m_dtTable in place and set
 * m_isModified, which becomes DialogResult true on closing. In special search mode, Enter or a
 * double click stores the focused code in Code_Result and closes the window with DialogResult
 * true.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using MjWpfControls;
using MjLib;
using MjWpfForms;
using CallaVel.DbObject;
using CallaVel.Properties;
using J3Main;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

namespace CallaVel
{
    public partial class PmbEmpCodeManageWindow : Window
    {
        /// <summary>
        /// Only DataSelect writes this, from the focused row's "code" column, so a caller should
        /// read it only after the dialog returns true.
        /// </summary>
        public int Code_Result { get; set; }

        // 파트별 DB 정보 관리
        private PmbEmpCodeTable m_dbObject_E = null;
        /// <summary>
        /// Of these table objects only KeyField is used, in GetRowKey, and m_EmpTotalCode decides
        /// which one is read.
        /// </summary>
        private PmbPositionCodeTable m_dbObject_P = null;
        private PmbHireCodeTable m_dbObject_H = null;
        
        /// <summary>
        /// Rebuilt on every query and bound as the grid's ItemsSource; RefreshSheetRow and
        /// DataDelete change it in place, and its row count is the displayed active count.
        /// </summary>
        private DataTable m_dtTable = null;
        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;
        private FindSetupWindow m_FindSetupWindow = null;


        /// <summary>
        /// Set by add, edit and delete; Window_Closing turns it into DialogResult true so the
        /// opener can tell that codes changed.
        /// </summary>
        private bool m_isModified = false;


        /// <summary>
        /// This default is always overwritten by the constructor argument.
        /// </summary>
        EmpTotalCode m_EmpTotalCode = EmpTotalCode.EMP_MANGE;

        /// <summary>
        /// Assigned only in the constructor switch; for an enum value outside the three handled
        /// cases it stays null.
        /// </summary>
        private string m_MainTable;

        //
        // Constructor
        //
        public PmbEmpCodeManageWindow(EmpTotalCode _EmpTotalCode, bool _bSearchSpecialYn = false)
        {
            InitializeComponent();

            m_EmpTotalCode = _EmpTotalCode;

            // open database
            m_dbObject_E = new PmbEmpCodeTable(GVar.Db);
            m_dbObject_P = new PmbPositionCodeTable(GVar.Db);
            m_dbObject_H = new PmbHireCodeTable(GVar.Db);

            // open config file
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + m_EmpTotalCode.ToString(), 1);
            // The form config name includes the enum name, e.g.
            // "PmbEmpCodeManageWindow_POSITION_MANAGE", so each of the three modes keeps separate
            // form, grid and find settings.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // Find settings are stored under the form config ID plus "_FindSetup".
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));

            // Read later by ContentRendered, the double-click handler and the grid Enter handler
            // to switch between select and edit behaviour.
            m_bSearchSpecialYn = _bSearchSpecialYn;

            // Each case fixes the queried table and relabels the "name" column; the same labels
            // are repeated in InitControls for the find field.
            switch (m_EmpTotalCode)
            {
                case EmpTotalCode.EMP_MANGE:
                    m_MainTable = "p_emp_manage";
                    this.Title = "사원구분 관리";
                    this.dataGrid1.Columns.GetColumnByFieldName("name").Header = "사원구분명";
                    break;
                case EmpTotalCode.POSITION_MANAGE:
                    m_MainTable = "p_position_manage";
                    this.Title = "직위구분 관리";
                    this.dataGrid1.Columns.GetColumnByFieldName("name").Header = "직위명";
                    break;
                case EmpTotalCode.HIRE_MANAGE:
                    m_MainTable = "p_hire_manage";
                    this.Title = "고용형태 관리";
                    this.dataGrid1.Columns.GetColumnByFieldName("name").Header = "고용형태명";
                    break;
                default:
                    break;
            }
        }

        //
        // Window Event Handlers
        //   Do not use  Window_GotFocus handler. (ex. Alt+Tab -> Get Focus -> InitSpread -> InitSpend.FocusedRowChaned eventhandler change m_dtTable)
        //
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls returns false when the common load step fails, and the window then
            // closes without loading data.
            if (!InitControls())
            {
                Close(); return;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Runs after rendering, and a failed view permission closes the window before any
            // query is made.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                this.Close(); return;
            }

            // data select
            ControlsUtil.PerformClick(btnQuery);

            // 특수 검색창일 때 Focus 조절
            if(m_bSearchSpecialYn == true)
            {
                // In search mode the cursor starts in the find box so the user can type a filter
                // and press Enter.
                txtFind.Focus();
            }
        }

        /// <summary>
        /// The find setup window is a separate window held for the whole lifetime of this form, so
        /// it is closed here together with saving the grid layout.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
            m_FindSetupWindow.Close();
            if (m_isModified == true)
            {
                DialogResult = true;
            }
        }

        /// <summary>
        /// Function keys act only without modifiers: F2 add, F3 edit, F4 delete, F5 query, F7
        /// print, F8 Excel, Esc close; e.Handled keeps the key from reaching child controls.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnAdd); e.Handled = true;
                    }
                    break;
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnEdit); e.Handled = true;
                    }
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel); e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery); e.Handled = true;
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint); e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel); e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose); e.Handled = true;
                    }
                    break;
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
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
            DataDelete();
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs a separate print permission; without it the user gets an information
            // message and nothing prints.
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent printContent = new MjDataGridPrintContent();
            printContent.Header.Title = this.Title;
            printContent.IsLandscape = true;
            dataGrid1.PrintDialog(printContent, false);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false);
        }

        /// <summary>
        /// Pressing Enter in the find box requeries with the typed text.
        /// </summary>
        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ControlsUtil.PerformClick(btnQuery); e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup);
        }

        //
        // Utilities
        //
        private int m_countAll = -1;
        /// <summary>
        /// The total count shows m_countAll, which only an add (+1) or delete (−1) changes; the
        /// active count is the rows now in m_dtTable. "#,##0" renders 1234 as "1,234".
        /// </summary>
        private void RefreshDataCount()
        {
            txtDataCntAll.Text = m_countAll.ToString("#,##0");
            txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }

        //
        // Initialize
        //
        private bool InitControls()
        {
            string tempStr = string.Empty;

            // 폼 설정 변경 이벤트 핸들러 호출 방지용
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                // Returning before the initialisation below avoids saving default control values
                // as user settings.
                return false;
            }
            // 초기화에서 변경되면 설정값으로 바로 저장되므로, 이 아래에서만 초기화해야 한다.

            // cmbHideData
            cmbHideData.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbHideData", "1"));

            // 탭별 텍스트
            switch (m_EmpTotalCode)
            {
                // Picks the label for the name field in the find setup, matching the column header
                // set in the constructor.
                case EmpTotalCode.EMP_MANGE:
                    tempStr = "사원구분명";
                    break;
                case EmpTotalCode.POSITION_MANAGE:
                    tempStr = "직위명";
                    break;
                case EmpTotalCode.HIRE_MANAGE:
                    tempStr = "고용형태명";
                    break;
            }

            // MjFind
            m_FindSetupWindow.AddN("a.code", Properties.Resources.Str00270, FindSetupWindow.OperatorType.EQUAL);
            // Code is matched with EQUAL, while name and remarks use LIKE.
            m_FindSetupWindow.AddA("a.name", tempStr, FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE, false);
            // Must follow the Add calls so the saved selection applies to fields that exist.
            m_FindSetupWindow.LoadRecentSetting();
            // The find window gets this window's owner, not this window.
            m_FindSetupWindow.Owner = Owner;

            // InitSpread
            InitSpread();

            return true;
        }

        private void InitSpread()
        {
            // Applies the saved grid configuration in DETAIL style.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.DETAIL);
        }

        //
        // DB Task
        //
        private void DataQuery()
        {
            string sqlQuery = GetSelectSql();

            // where
            string whereSql = string.Empty;
            // The find clause is added only when there is text and at least one find field is
            // selected.
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                whereSql += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text) + ")";
            }
            if (cmbHideData.SelectedIndex > 0)
            {
                // SelectedIndex 1 gives Convert.ToBoolean(0) = False and 2 gives True, so the SQL
                // reads "a.hidden = False" or "a.hidden = True"; index 0 adds no filter.
                whereSql += string.Format(" AND a.hidden = {0}", Convert.ToBoolean((cmbHideData.SelectedIndex - 1)));
            }
            // Every fragment starts with " AND", and Substring(4) drops the first one, e.g. " AND
            // a.hidden = False" becomes " WHERE a.hidden = False".
            if (whereSql != string.Empty) sqlQuery += " WHERE" + whereSql.Substring(4);
            // order by
            sqlQuery += " ORDER BY a.name ";
          
            // Disposes the previous table before the grid is rebound to the new one.
            if (m_dtTable != null) m_dtTable.Dispose();
           
            m_dtTable = GVar.Db.GetDataTable(sqlQuery);
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");
            dataGrid1.ItemsSource = m_dtTable;

            RefreshDataCount();

            // 데이타 미발견시
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
            {
                // A "no rows" message appears only for a filtered search, not for an empty
                // unfiltered table.
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }
            if (m_dtTable.Rows.Count > 0)
            {
                // Focus goes to the grid only when there is a row to act on.
                dataGrid1.View.Focus();
            }
        }


        //
        // DataRow select sql query
        //
        private string GetSelectSql()
        {
            string result = string.Empty;

            // Every query reads all columns of the mode's table with the alias "a", which the find
            // and hidden filters depend on.
            result += " SELECT a.* FROM " + m_MainTable + " AS a";

            return result;
        }

        //
        // save
        //
        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            long codeValue;
            // Codes that are not numeric are ignored, so the parsed number is the only value
            // inserted into the SQL text.
            if (!long.TryParse(_code, out codeValue)) return;

            string whereSql = string.Format(
                "{0} WHERE a.code = {1}",
                GetSelectSql(), codeValue);

            // db search..

            DataRow dr = GVar.Db.GetDataRow(whereSql);
            // A code that no longer exists in the database leaves the grid unchanged.
            if (dr == null) return;

            switch (_savemode)
            {
                case SaveMode.ADDNEW:
                    m_dtTable.ImportRow(dr);
                    // ImportRow appends, so the new row is the last list index and becomes
                    // selected.
                    dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                    m_countAll++;
                    RefreshDataCount();
                    break;

                case SaveMode.EDIT:
                    // For an edit the fetched row overwrites the matching row in m_dtTable, and
                    // the counts stay the same.
                    GVar.Db.DataRowOverwrite(dr, m_dtTable);
                    break;
            }
        }

        //
        // etc.
        //

        private string GetRowKey(int _rowHandle)
        {
            // A negative handle means no data row is focused; callers treat null as "nothing
            // selected".
            if (_rowHandle < 0) return null;

            DataRowView drv = dataGrid1.GetRow(_rowHandle) as DataRowView;

            // POSITION_MANAGE and EMP_MANGE use their own key field; any other mode falls through
            // to the hire table's key.
            if (m_EmpTotalCode == EmpTotalCode.EMP_MANGE)
            {
                return drv.Row[m_dbObject_E.KeyField].ToString();
            }
            else if (m_EmpTotalCode == EmpTotalCode.POSITION_MANAGE)
            {
                return drv.Row[m_dbObject_P.KeyField].ToString();
            }
            return drv.Row[m_dbObject_H.KeyField].ToString();
        }

        //
        // Data add, edit, delete
        //

        private void DataAdd()
        {
            // With IsShowContinue the dialog can save several records, and each save calls
            // SaveWindowHandler, so rows show up before the dialog closes.
            PmbEmpCodeSaveWindow f = new PmbEmpCodeSaveWindow(SaveMode.ADDNEW, m_EmpTotalCode);
            f.Owner = this;
            f.IsShowContinue = true;
            f.CallerHandler = new SaveWindowDelegate(SaveWindowHandler);
            // ShowDialog returns bool?, so only an explicit false skips setting the modified flag.
            if (f.ShowDialog() == false) return;

            m_isModified = true;
        }

        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            RefreshSheetRow(_code, _saveMode);
            m_isModified = true;
        }

        private void DataEdit()
        {
            string code = GetRowKey(dataGrid1.View.FocusedRowHandle);

            if (code == null) { MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT); return; }

            // The row with code "0" is default data and cannot be edited.
            if (code.Equals("0")) { MessageBox.Show(Properties.Resources.MSG_DONT_EDIT_DEF_DATA); return; }

            // Reloads the focused row from the database into m_dtTable.
            RefreshSheetRow(code, SaveMode.EDIT);

            m_isModified = true;
        }

        private void DataDelete()
        {
            // Deleting requires the DEL permission for this window.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true) == false)
            {
                return;
            }

            string code = GetRowKey(dataGrid1.View.FocusedRowHandle);
            if (code == null) { MessageBox.Show(Properties.Resources.MSG_DEL_SELECT); return; }

            // delete row
            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, Owner);
            // The focused code is passed with m_dtTable to GVar.Db.DataRowDelete.
            GVar.Db.DataRowDelete(m_dtTable, code);

            dataGrid1.View.Focus();

            // The total is kept in step with the removed row without requerying.
            m_countAll--;
            RefreshDataCount();

            m_isModified = true;
        }

        // 특수 검색창일 때 버튼 작동
        private bool m_bSearchSpecialYn = false;
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            DataSelect();
        }

        private bool DataSelect()
        {
            // With no focused data row the cast yields null and nothing is selected.
            DataRowView drv = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            if (drv == null) return false;
            // Throws if the code column does not parse as an int.
            Code_Result = int.Parse(drv.Row["code"].ToString());
            DialogResult = true;
            this.Close();

            return true;
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // In search mode a double click selects the row instead of editing it.
            if(m_bSearchSpecialYn == true)
            {
                ControlsUtil.PerformClick(btnSelect);
                return;
            }

            ControlsUtil.PerformClick(btnEdit);

        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // 특수 검색창일 때 엔터 치면 버튼 클릭
            if (e.Key == Key.Enter)
            {
                // Enter is always consumed in the grid, so the grid does not handle it itself.
                e.Handled = true;

                if (m_bSearchSpecialYn == true)
                {
                    ControlsUtil.PerformClick(btnSelect);
                    return;
                }

                ControlsUtil.PerformClick(btnEdit);
            }
        }

        private void cmbHideData_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A change with no previously selected item, such as the first selection, neither
            // saves nor queries.
            if (e.RemovedItems.Count == 0) return;

            // With no selected value the stored setting is written back unchanged.
            if (cmbHideData.SelectedValue != null)
                m_cfgForm.SetValue("cmbHideData", cmbHideData.SelectedIndex.ToString());
            else
                m_cfgForm.SetValue("cmbHideData", m_cfgForm.GetValue("cmbHideData", "0"));

            // Every real filter change requeries at once.
            ControlsUtil.PerformClick(btnQuery);
        }
    }
}
