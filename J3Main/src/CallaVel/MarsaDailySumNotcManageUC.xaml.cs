/*
 * Lists records of marsa_dailysum_notice in a grid and lets the user query, add, edit and delete
 * them. Queries filter by office, by search text through a find-setup popup, and by a created-date
 * range. Add and edit open MarsaDailySumNotcSaveWindow and then reload only the affected row.
 * m_countAll and the grid table are updated locally after each change. Each add or delete also
 * calls DailySumReportUC.SendDataChangedNoticeCnt.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CallaVel.DbObject;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
namespace CallaVel
{ 
    public partial class MarsaDailySumNotcManageUC : MdiChildCommon
    {
        /// <summary>
        /// Table object used for the key field name, the total row count and deleting rows.
        /// </summary>
        BramezaDailySumTable m_dbObject;
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        /// <summary>
        /// Popup where the user picks which columns the search text matches; its settings are
        /// stored under the form ID plus "_FindSetup".
        /// </summary>
        FindSetupWindow m_FindSetupWindow;
        /// <summary>
        /// Total rows in the table, read once after render and then kept by +1 on add and -1 on
        /// delete instead of being counted again.
        /// </summary>
        int m_countAll = -1;
        /// <summary>
        /// Rows from the last query. The grid binds to it directly, so imports and deletes show at
        /// once.
        /// </summary>
        DataTable m_dtTable;
        public MarsaDailySumNotcManageUC()
        {
            InitializeComponent();
            m_dbObject = new BramezaDailySumTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }

            // The second argument to GetFillComboBoxData is 1 when the offices-director add-on is
            // on and 0 otherwise. The combo starts on the login user's office, with an ALL item at
            // the top.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
           
            if (GVar.LoginUser.IsAdmin)
            {
                // Admins can switch office; for others the combo keeps the enabled state it
                // already has.
                cmbOfficeCategory.IsEnabled = true;
            }
            searchLimitBox.Setting(m_cfgForm);

            InitSpread();

            // Columns the search text can match, each with its display label. The saved choices
            // are loaded afterwards, so they apply to these entries.
            m_FindSetupWindow.AddN("a.nidx", "글번호");
            m_FindSetupWindow.AddA("a.title", "제목");
            m_FindSetupWindow.AddA("a.addfile", "첨부파일");
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this.Owner;
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            // Both audit columns show employee names from the same list of employees.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Without view permission the panel closes before any data is read.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }

            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName);
            // Raising Click runs the first query the same way a button press would.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // The find-setup popup is a separate window, so it is closed here with the panel.
            m_FindSetupWindow.Close();
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    // Each function key works only with no modifier held, so Ctrl or Shift
                    // combinations pass through to other handlers.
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
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
               this.Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            string s = GetSqlSelect();
            string w = string.Empty;

            // A selected value of 0 or less, such as the ALL item, adds no office filter;
            // SelectedValue must parse as an integer.
            if (Int32.Parse(cmbOfficeCategory.SelectedValue.ToString()) > 0)
            {
                w += string.Format(" AND a.ocode = {0}", cmbOfficeCategory.SelectedValue);
            }

            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                w += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text,false,false) + ")";
            }

            // The first 10 characters of data_created are compared as text against the two picker
            // dates, so both must use the same date format.
            w += " AND LEFT(a.data_created,10) >= '" + dtpDate.Text1.ToString() + "'";
            w += " AND LEFT(a.data_created,10) <= '" + dtpDate.Text2.ToString() + "'";

            // Every condition starts with " AND". Substring(4) drops that leading " AND", giving "
            // WHERE a.ocode = 2 AND ...". The date conditions are always added, so w is never
            // empty here.
            if (w != string.Empty)
            {
                s += " WHERE" + w.Substring(4);
            }

            s += " ORDER BY a.nidx";

            if (searchLimitBox.IsChecked)
            {
                // The row limit is applied through the database helper after ORDER BY is in place.
                s = GVar.Db.MakeSqlLimit(s, searchLimitBox.GetIntValue());
            }

            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(s, true, false);
            // The nidx key lets later row overwrites and deletes find rows in this table.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "nidx");
            dataGrid1.ItemsSource = m_dtTable;
            RefreshDataCount();

            // The no-rows message appears only for a text search, not for an empty office or date
            // range.
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }
        }
        
        private string GetSqlSelect()
        {
            // Returns only the SELECT and FROM parts, with no WHERE or ORDER BY, so callers can
            // append their own clauses.
            return    string.Concat
                      (string.Concat
                      (string.Concat
                      (string.Concat   
                      (" SELECT"
                      + " a.nidx, a.ocode, a.title, a.cont, a.noticegroup,"),
                      " a.addfile, a.filepwd,"),
                      " a.data_created, a.data_creator, a.data_updated, a.data_updater"),
                      " FROM marsa_dailysum_notice AS a");
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // GetRowKey returns null when no row is focused.
            string code = GetRowKey(dataGrid1.View.FocusedRowHandle);

            if (code == null)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            MarsaDailySumNotcSaveWindow wnd = new MarsaDailySumNotcSaveWindow(SaveMode.EDIT);
            wnd.Owner = this.Owner;
            wnd.Nidx = code;

            if ((wnd.ShowDialog() ?? false) == false)
            {
                return;
            }

            // The edited row is read back from the database so the grid shows the saved values.
            RefreshSheetRow(code, SaveMode.EDIT);
        }

        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            // Reads one row by key with the same columns as the grid. If it no longer exists, the
            // grid is left unchanged.
            string s = string.Format("{0} WHERE a.nidx = {1}", GetSqlSelect(), _code);
            DataRow nRow = GVar.Db.GetDataRow(s);
            if (nRow == null)
            {
                return;
            }

            switch (_savemode)
            {
                case SaveMode.ADDNEW:
                    m_dtTable.ImportRow(nRow);
                    // The new row is added at the end of the table, so the last list index selects
                    // it.
                    dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                    m_countAll++;
                    RefreshDataCount();
                    break;

                case SaveMode.EDIT:
                    GVar.Db.DataRowOverwrite(nRow, m_dtTable);
                    break;
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            MarsaDailySumNotcSaveWindow wnd = new MarsaDailySumNotcSaveWindow(SaveMode.ADDNEW);

            wnd.Owner = this.Owner;
            // With the continue option shown, each saved row reaches the grid through
            // SaveWindowHandler, not through code after ShowDialog.
            wnd.IsShowContinue = true;
            wnd.CallerHandler = new SaveWindowDelegate(SaveWindowHandler);

            // Index 0 is the ALL item, so only a specific office is passed on; otherwise the login
            // user's office is used.
            if (cmbOfficeCategory.SelectedIndex > 0)
            {
                wnd.m_ocode = Int32.Parse(cmbOfficeCategory.SelectedValue.ToString()); 
            }
            else
            {
                wnd.m_ocode = GVar.LoginUser.OfficeCode;
            }
            

            if ((wnd.ShowDialog() ?? false) == false)
            {
                return;
            }

            // After the dialog closes with true, only the change notice is sent; the rows were
            // already added through the handler.
            AddAfter();
        }

        private void AddAfter()
        {
            DailySumReportUC.SendDataChangedNoticeCnt();
        }

        /// <summary>
        /// Callback from the save window: reloads that one row into the grid and sends the change
        /// notice.
        /// </summary>
        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            RefreshSheetRow(_code, _saveMode);
            AddAfter();
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Delete permission is checked before anything is asked or removed.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true))
            {
                return;
            }
            DataDelete(dataGrid1.View.FocusedRowHandle);
        }

        private bool DataDelete(int _rowHandle)
        {

            string s;
            bool addCheck = false;
            string noticegroup = string.Empty;
            DataTable maDt = null;
            string code = GetRowKey(_rowHandle);
            if (code == null)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return false;
            }

            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str01310) == MessageBoxResult.No)
            {
                return false;
            }

            s = string.Empty;
            s = string.Format("SELECT noticegroup FROM {0} WHERE {1} = {2}", "marsa_dailysum_notice", "nidx", code);
            // Reads the row's noticegroup. GetDataRow's result is indexed directly, so the row
            // must exist.
            noticegroup = GVar.Db.GetDataRow(s)["noticegroup"].ToString();

            // Only admins or office admins deleting a row whose noticegroup equals its own nidx
            // collect every nidx in that group, to remove those rows from the grid afterwards.
            if (GVar.LoginUser.IsAdminOrOfficeAdmin)
            {
                if (noticegroup == code)
                {
                    s = string.Format("SELECT nidx FROM {0} WHERE {1} = {2}", "marsa_dailysum_notice", "noticegroup", noticegroup);
                    maDt = GVar.Db.GetDataTable(s, true, false);
                    addCheck = true;
                }                
            }

            // The database delete goes through the table object; on failure the grid is left
            // unchanged.
            if (!m_dbObject.DeleteRow(code, false))
            {
                return false;
            }

            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);

            if (addCheck == true)
            {
                if (maDt != null)
                {
                    if (maDt.Rows.Count > 0)
                    {
                        for (int i = 0; i < maDt.Rows.Count; i++)
                        {
                            // Removes each group member from the grid by its integer key; an empty
                            // group list falls back to removing only this row.
                            GVar.Db.DataRowDelete(m_dtTable, Int32.Parse(maDt.Rows[i]["nidx"].ToString()));
                        }
                    }
                    else
                    {
                        GVar.Db.DataRowDelete(m_dtTable, code);
                    }
                }
                else
                {
                    GVar.Db.DataRowDelete(m_dtTable, code);
                }
            }
            else
            {
                GVar.Db.DataRowDelete(m_dtTable, code);
            }

            


            dataGrid1.View.Focus();
            // The total count goes down by one for each delete call.
            m_countAll--;
            RefreshDataCount();
            AddAfter();
            return true;
        }

        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change with nothing removed, such as the first selection when the combo is filled,
            // does not start a query.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0)
            {
                return null;
            }

            DataRowView focusedRow = dataGrid1.GetRow(_rowHandle) as DataRowView;
            // The key column comes from the table object, and its value is returned as text for
            // building SQL.
            return focusedRow.Row[m_dbObject.KeyField].ToString();          
        }

        private void RefreshDataCount()
        {
            // The "#,##0" format adds thousands separators: 1234 shows as "1,234".
            txtDataCntAll.Text = m_countAll.ToString("#,##0");
            txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left) return;
            // Double-clicking a row with the left button opens it for editing, the same as
            // pressing Edit.
            J3Main.Modules.ControlsUtil.PerformClick(btnEdit);
        }
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                // Enter on the grid opens the focused row for editing and is marked handled so the
                // row focus stays put.
                J3Main.Modules.ControlsUtil.PerformClick(btnEdit);
            }
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in the search box runs the query at once.
                J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            // Opens the column-choice popup centered on its button.
            m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
        }

    }
}
