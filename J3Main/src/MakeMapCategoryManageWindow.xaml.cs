/*
 * Shows the rows of the table named by m_dbObject in a grid and lets the user search, add, edit,
 * delete, print and export them. Loading runs the common window setup, registers the search fields
 * and styles the grid. Once the content has rendered, the view permission is checked, the full row
 * count is read and a query is started through btnQuery. Add and edit open
 * MakeMapCategorySaveWindow, and each successful save or delete changes the loaded DataTable in
 * place instead of querying again, with m_countAll adjusted by hand. Any change sets m_isModified,
 * and closing then reports DialogResult true to the opener.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.ZipCode;

using DevExpress.Xpf.Grid;

using J3Main.Properties;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// MakeMapCategoryManageWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MakeMapCategoryManageWindow : Window
    {
        /// <summary>
        /// Used here for its TableName, its KeyField and DeleteRow; the save window gets only the
        /// table name and builds its own instance.
        /// </summary>
        private MakemapCategoryTable m_dbObject;
        /// <summary>
        /// The grid's ItemsSource, replaced on each query and changed in place by RefreshSheetRow
        /// and DataDelete. RefreshDataCount reads it, so a query must have run before the counts
        /// are shown.
        /// </summary>
        private DataTable m_dtTable;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        private FindSetupWindow m_FindSetupWindow;
        /// <summary>
        /// Total row count of the whole table regardless of the search filter. It stays -1 until
        /// Window_ContentRendered reads it, and after that it is kept current by incrementing on
        /// add and decrementing on delete.
        /// </summary>
        private int m_countAll = -1;
        /// <summary>
        /// Set by DataAdd, DataEdit, DataDelete and SaveWindowHandler.
        /// </summary>
        private bool m_isModified;  // 이 윈도우 내에서 DB 내용이 저장/수정 등으로 변경됐는지를 나타낸다.

        public MakeMapCategoryManageWindow()
        {
            InitializeComponent();

            m_dbObject = new MakemapCategoryTable(GVar.Db);
            // The grid config and the search setup config are both keyed off the form config's ID,
            // the latter with a "_FindSetup" suffix.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            this.m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step or the search setup fails, the window closes before it is
            // shown.
            if (!InitControls())
            {
                this.Close();
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The view permission uses the "MakeMapManageUC" key, the same key DataDelete checks.
            // If it fails, the window closes before any count or query is run.
            if (!GVar.Auth.CheckAuth("MakeMapManageUC", AuthorityType.VIEW_OR_USE, false, true, true))
            {
                this.Close();
                return;
            }

            // Counted once over the whole table, so the "all" figure ignores the search filter.
            this.m_countAll = GVar.Db.GetRowCount(this.m_dbObject.TableName) ;

            // Runs the first query through the button, so the same path is used as for F5 and
            // Enter.
            ControlsUtil.PerformClick(btnQuery);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
            // FindSetupWindow is owned by this window's Owner and not by this window, so it has to
            // be closed explicitly here.
            this.m_FindSetupWindow.Close();

            if (this.m_isModified)
            {
                this.DialogResult = true;   // 이 폼이 DialogResult == True 결과를 받으면, 수정된 것으로 간주하라.
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each shortcut acts only when no modifier key is held. Otherwise the method returns
            // with the key unhandled, so combinations such as Ctrl+F5 pass through. Every action
            // goes through PerformClick, so the keys reach the same click handlers as the buttons.
            switch (e.Key)
            {
                case Key.F2:            // 추가
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;

                    ControlsUtil.PerformClick(btnAdd);
                    e.Handled = true;
                    break;

                case Key.F3:            // 편집
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;

                    ControlsUtil.PerformClick(btnEdit);
                    e.Handled = true;
                    break;

                case Key.F4:            // 삭제
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;

                    ControlsUtil.PerformClick(btnDel);
                    e.Handled = true;
                    break;

                case Key.F5:            // 내역조회
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;

                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;

                case Key.F7:            // 인쇄
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;

                    ControlsUtil.PerformClick(btnPrint);
                    e.Handled = true;
                    break;

                case Key.F8:            // 엑셀
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;

                    ControlsUtil.PerformClick(btnExcel);
                    e.Handled = true;
                    break;

                case Key.Escape:        // 닫기
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;

                    ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                    break;
            }
        }


        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // 선택 데이터 조회
            DataQuery();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // 데이터 추가
            DataAdd();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // 데이터 편집
            DataEdit();
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // 데이터 삭제
            DataDelete();
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // 인쇄
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent printContent = new MjDataGridPrintContent();
            printContent.Header.Title = this.Title;
            printContent.IsLandscape = true;

            dataGrid1.PrintDialog(printContent);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // 엑셀변환
            GMod.ExportToExcel(dataGrid1);
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the search box runs the query.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            // 검색설정
            m_FindSetupWindow.ShowDialog(btnFindSetup, System.Windows.HorizontalAlignment.Center);
        }

        private void RefreshDataCount()
        {
            // "#,##0" adds group separators, e.g. 1234 shows as "1,234". The first box shows the
            // table total and the second shows the rows currently loaded.
            txtDataCntAll.Text = m_countAll.ToString("#,##0");
            txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // DataEdit works on the focused row, which the double-clicked row has become.
            ControlsUtil.PerformClick(btnEdit);		// 수정
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter is marked handled before the click, so the grid does not also act on it and it
            // opens the editor for the focused row.
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                ControlsUtil.PerformClick(btnEdit);		// 수정
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private bool InitControls()
        {
            // Returns false, which closes the window, when the common load step fails.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                return false;
            }

            // 검색옵션
            m_FindSetupWindow.AddN("a.code", Properties.Resources.Str00270, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.name", Properties.Resources.Str02889, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow.LoadRecentSetting();

            // Ties the search setup window to this window's owner, which is why Window_Closing
            // must close it itself.
            m_FindSetupWindow.Owner = this.Owner;

            InitSpread();

            return true;
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
        }

        /// <summary>
        /// 조회
        /// </summary>
        private void DataQuery()
        {
            string sql;

            sql = GetSelectSql();

            string where = string.Empty;

            // A filter is added only when search text is entered and at least one search field is
            // selected in the setup window.
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                where += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text) + ")";
            }
            if (where != string.Empty)
            {
                // Substring(4) drops the leading " AND". For example " AND (x)" becomes " (x)",
                // and the SQL ends in "WHERE (x)".
                sql += " WHERE" + where.Substring(4);
            }

            sql += " ORDER BY a.code ";

            // The previous table is disposed before it is replaced by the new result.
            if(!(m_dtTable is null))
            {
                m_dtTable.Dispose();
                m_dtTable = null;
            }

            m_dtTable = GVar.Db.GetDataTable(sql, true, false);

            // Code is the key by which later edits and deletes address rows in this table.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });

            dataGrid1.ItemsSource = m_dtTable;

            RefreshDataCount();

            // The "no rows" message appears only for a filtered search; an empty unfiltered result
            // shows no message.
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }

            if (m_dtTable.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }
        }

        /// <summary>
        /// Returns the SELECT without WHERE or ORDER BY, so DataQuery and RefreshSheetRow can
        /// append their own clauses. The alias "a" must match the search field names.
        /// </summary>
        private string GetSelectSql()
        {
            string sql =
                string.Concat(
                    "SELECT a.code, a.name, a.remarks,",
                    " a.data_created, a.data_creator, a.data_updated, a.data_updater",
                    string.Format(" FROM {0} AS a ", m_dbObject.TableName)
                );

            return sql;
        }

        /// <summary>
        /// Re-reads a single row by code and merges it into the loaded table instead of querying
        /// again. A code that does not parse as a long, or a row that cannot be found, leaves the
        /// grid unchanged. The parsed number, not the raw string, is written into the SQL.
        /// </summary>
        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            long code;
            if (!long.TryParse(_code, out code))
            {
                return;
            }

            string sql = string.Format("{0} WHERE a.code = {1}", this.GetSelectSql(), code);
            DataRow dr = GVar.Db.GetDataRow(sql);
            if (dr == null)
            {
                return;
            }

            switch (_savemode)
            {
                case SaveMode.ADDNEW:
                    // The row is appended whether or not it matches the current search. The row at
                    // the last list index is selected as the new row, and the total grows by one.
                    m_dtTable.ImportRow(dr);
                    dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                    m_countAll++;
                    RefreshDataCount();
                    break;
                case SaveMode.EDIT:
                    // For an edit the matching row is overwritten and the counts stay the same.
                    GVar.Db.DataRowOverwrite(dr, m_dtTable);
                    break;
            }
        }

        private string GetRowKey(int _rowHandle)
        {
            // A negative handle means no data row is focused; callers treat null as "nothing
            // selected".
            if (_rowHandle < 0)
            {
                return null;
            }

            // The key column named by m_dbObject.KeyField is returned as a string.
            return (dataGrid1.GetRow(_rowHandle) as System.Data.DataRowView).Row[m_dbObject.KeyField].ToString();
        }

        #region --[ 데이터 추가 ]-------------------------------

        /// <summary>
        /// Rows saved while the dialog is open reach the grid through SaveWindowHandler, one call
        /// per save, so several rows can be added in a single dialog session when continuous saving
        /// is on. The dialog result here only decides whether m_isModified is set.
        /// </summary>
        private void DataAdd()
        {
            MakeMapCategorySaveWindow saveWindow = new MakeMapCategorySaveWindow(SaveMode.ADDNEW, m_dbObject.TableName);
            saveWindow.Owner = this;
            saveWindow.IsShowContinue = true;
            saveWindow.CallerHandler = this.SaveWindowHandler;

            bool? dacs = saveWindow.ShowDialog();

            if(!dacs.HasValue || dacs == false)
            {
                return ;
            }
            m_isModified = true;
        }

        /// <summary>
        /// Called by the save window after each successful save. It refreshes the row and sets
        /// m_isModified, because a continuous add session may close without a true dialog result.
        /// </summary>
        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            RefreshSheetRow(_code, _saveMode);
            m_isModified = true;
        }

        #endregion

        #region --[ 데이터 편집 ]-------------------------------

        private void DataEdit()
        {
            string code = GetRowKey(dataGrid1.View.FocusedRowHandle);
            if (code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            // A row with code "0" is refused with the default-data message.
            if(code == "0")
            {
                MessageBox.Show(Properties.Resources.MSG_DONT_EDIT_DEF_DATA);
                return ;
            }

            // No CallerHandler is set for edits, so the row is refreshed here after a true dialog
            // result.
            MakeMapCategorySaveWindow saveWindow = new MakeMapCategorySaveWindow(SaveMode.EDIT, m_dbObject.TableName);
            saveWindow.Owner = this;
            saveWindow.Code = code;

            bool? dacs = saveWindow.ShowDialog();

            if (!dacs.HasValue || dacs == false)
            {
                return;
            }

            RefreshSheetRow(code, SaveMode.EDIT);
            m_isModified = true;
        }

        #endregion --------------------------------------------

        #region --[ 데이터 삭제 ]-------------------------------

        private void DataDelete()
        {
            // Deleting requires the DEL permission under the same key used for viewing.
            if (!GVar.Auth.CheckAuth("MakeMapManageUC", AuthorityType.DEL, false, true, true))
            {
                return;
            }

            string code = GetRowKey(dataGrid1.View.FocusedRowHandle);
            if (code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return;
            }

            // Only an explicit No stops the delete.
            MessageBoxResult result = MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str01305);
            if (result == MessageBoxResult.No)
            {
                return;
            }

            // Nothing local changes when the database delete reports failure.
            if (m_dbObject.DeleteRow(code, false) == false)
            {
                return;
            }

            // The message is shown on this window's Owner.
            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, Owner);


            // The row is removed from the loaded table by code and the total drops by one, with no
            // query run again.
            GVar.Db.DataRowDelete(m_dtTable, code);
            dataGrid1.View.Focus();
            m_countAll--;
            RefreshDataCount();
            m_isModified = true;
        }

        #endregion -------------------------------------------
    }
}
