/*
 * Lists product-type records in a DevExpress grid and lets the user query, add, edit, delete,
 * print and export them, with function keys routed through the same button clicks. A query builds
 * SQL from the select clause plus an optional filter from the find-setup window, loads a DataTable
 * keyed on code and binds it to the grid. Adds and edits then re-read a single row and merge it
 * into that same table rather than re-querying. The total count is read once after rendering and
 * then moved by one on each add or delete, while the visible count comes from the table.
 * m_isModified records any change so that closing reports DialogResult true to the caller.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using static J3Main.GMod;
using static J3Main.GVar;

namespace J3Main
{
    public partial class ProductTypeManageWindow : Window
    {
        /// <summary>
        /// Table helper supplying the table name, key field, schema patch and row deletion.
        /// </summary>
        private readonly ProductTypeTable m_dbObject;

        /// <summary>
        /// Grid's backing table: replaced and disposed on every query, and changed in place by add,
        /// edit and delete.
        /// </summary>
        private DataTable         m_dtTable;
        /// <summary>
        /// Unfiltered row count of the table; -1 until ContentRendered reads it, then kept in step
        /// by add (+1) and delete (-1).
        /// </summary>
        private int               m_countAll = -1;
        private IConfigManager    m_cfgForm;
        private IConfigManager    m_cfgGrid;
        private FindSetupWindow   m_FindSetupWindow;
        /// <summary>
        /// Set by every successful add, edit or delete; read in Window_Closing.
        /// </summary>
        private bool              m_isModified = false;


        public ProductTypeManageWindow()
        {
            InitializeComponent();

            m_dbObject          = new ProductTypeTable(Db);
            m_cfgForm           = GetUserConfig(GetType().Name);
            m_cfgGrid           = GetUserGridConfig(m_cfgForm.GetID());
            // The find-setup config key is the form's config ID plus "_FindSetup", so search
            // settings are stored apart from the form and grid layouts.
            m_FindSetupWindow   = new FindSetupWindow(Db.DataBaseKind, GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));

            // The schema patch runs in the constructor, before any load or query touches the
            // table.
            m_dbObject.DbPatch();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If common load handling or search setup fails, the window closes before any data is
            // read.
            if (InitControls() == false)
            {
                Close();
                return;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Permission is checked only after content renders; without view rights the window
            // closes and nothing is queried.
            if (GVar.Auth.CheckAuth("ProductManageUC", AuthorityType.VIEW_OR_USE, false, true) !=true)
            {
                Close();
                return;
            }

            // An empty filter counts every row, giving the baseline that later adds and deletes
            // adjust.
            m_countAll = Db.GetRowCount(m_dbObject.TableName, "", false);
            // Querying through a button click runs the same path as a user pressing Query.
            ControlsUtil.PerformClick(btnQuery);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
            // The find-setup window was created in the constructor and is not shown as a child, so
            // it is closed here explicitly.
            m_FindSetupWindow.Close();

            if (m_isModified)
            {
                DialogResult = true;  // 모Dialog의 경우 "Close" 이벤트가 "Closing" 이벤트 보다 먼저 발생하기 때문에, 복구 시켜주어야 함.
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Each shortcut fires only with no modifier held, so combinations such as Ctrl+F2
                // pass through untouched.
                case Key.F2 :   if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                                ControlsUtil.PerformClick(btnAdd);
                                e.Handled = true;
                                return;

                case Key.F3 :   if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                                ControlsUtil.PerformClick(btnEdit);
                                e.Handled = true;
                                return;

                case Key.F4 :   if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                                ControlsUtil.PerformClick(btnDel);
                                e.Handled = true;
                                return;

                case Key.F5 :   if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                                ControlsUtil.PerformClick(btnQuery);
                                e.Handled = true;
                                return;

                case Key.F7 :   if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                                ControlsUtil.PerformClick(btnPrint);
                                e.Handled = true;
                                return;

                case Key.F8 :   if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                                ControlsUtil.PerformClick(btnExcel);
                                e.Handled = true;
                                return;

                // Unlike the other keys, Escape returns in both branches, marking the event
                // handled only when no modifier is held.
                case Key.Escape : if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                                {
                                    ControlsUtil.PerformClick(btnClose);
                                    e.Handled = true;
                                }
                                return;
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
            // Printing needs the "(GV)PrintYn" permission; without it an information message is
            // shown and no print dialog opens.
            if (!GVar.Auth.GetValue("(GV)PrintYn"))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);

                return;
            }

            MjDataGridPrintContent printCont = new MjDataGridPrintContent();
            printCont.Header.Title    = Title;
            // Header left text is a resource label followed by the logged-in user's office name.
            printCont.Header.LeftText = Properties.Resources.Str00404 + " " + GVar.LoginUser.OfficeName;
            printCont.IsLandscape     = true;

            dataGrid1.PrintDialog(printCont);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            ExportToExcel(dataGrid1);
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
            m_FindSetupWindow.ShowDialog(btnFindSetup);
        }

        private void RefreshDataCount()
        {
            // 총 데이터 건수
            txtDataCntAll.Text = m_countAll.ToString("#,##0");

            // 현재 활성화된 데이터 건수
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
                // Event 더 이상 전파 금지.
                e.Handled = true;
                // Enter on a grid row opens the edit dialog, the same as a double-click.
                ControlsUtil.PerformClick(btnEdit);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private bool InitControls()
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                return false;
            }

            // Registers the three searchable columns with their operators; recent settings are
            // loaded afterwards so they apply to these columns.
            m_FindSetupWindow.AddN("a.code",    Properties.Resources.Str00270, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.name",    Properties.Resources.Str08095);
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.LoadRecentSetting();
            // The find-setup window shares this window's owner, not this window itself.
            m_FindSetupWindow.Owner = Owner;


            InitSpread();

            return true;
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);

            // Creator and updater combo columns each get their own employee list from the
            // database.
            cmbColDataCreator.ItemsSource =EmployeesTable.GetGridComboBoxItems(Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(Db);
        }


        private void DataQuery()
        {
            string sql = GetSelectSql();

            string strWhere = string.Empty;
            // A filter is added only when search text is present and at least one search field is
            // selected.
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                strWhere += $" AND ({m_FindSetupWindow.GetSQL(txtFind.Text)})";
            }

            if (strWhere != string.Empty)
            {
                // Each condition starts with " AND", so Substring(4) drops it: " AND (x)" becomes
                // " (x)", giving " WHERE (x)".
                sql += " WHERE" + strWhere.Substring(4);
            }

            sql += " ORDER BY a.sort, a.code ";

            if (m_dtTable != null)
            {
                // The previous table is disposed before being replaced by the new result.
                m_dtTable.Dispose();
            }

            // DevExpress의 GridControl의 SummarySum를 구현하기 위해서는 DataTable.TableName이 있어야 함
            m_dtTable = Db.GetDataTable(sql, true);
            // Code is the same column RefreshSheetRow queries by when merging a single saved row.
            Db.CreateTablePrimaryKey(m_dtTable, "code");

            // Load Grid DataSource using DataTable
            dataGrid1.ItemsSource = m_dtTable;

            RefreshDataCount();

            // The no-rows message appears only for a search; an empty unfiltered table shows
            // nothing.
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }

            if (m_dtTable.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }
        }

        private string GetSelectSql()
        {
            // The alias "a" is required because the filter fields and ORDER BY use a-prefixed
            // columns.
            return " SELECT a.* "
                 + string.Format(" FROM {0} a ", m_dbObject.TableName);
        }

        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            long code;
            // Codes that do not parse as long are ignored, and the parsed number is what goes into
            // the SQL.
            if (!long.TryParse(_code, out code))
            {
                return;
            }

            string sql = $@"{GetSelectSql()} WHERE a.code = {code}";
            DataRow dr = Db.GetDataRow(sql);
            // A row that no longer exists in the database leaves the grid unchanged.
            if (dr == null)
            {
                return;
            }

            switch (_savemode)
            {
                // A new row is appended at the end of the table, selected, and counted into the
                // total.
                case SaveMode.ADDNEW:
                    m_dtTable.ImportRow(dr);
                    dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                    m_countAll++;
                    RefreshDataCount();
                    break;

                // An edit overwrites the matching table row in place; counts stay the same. Other
                // save modes do nothing.
                case SaveMode.EDIT:
                    Db.DataRowOverwrite(dr, m_dtTable);
                    break;
            }
        }

        private string GetRowKey(int _rowHandle)
        {
            // A negative handle means no data row is focused, so callers get null and show a
            // selection message.
            if (_rowHandle < 0)
            {
                return null;
            }

            // Returns the key field of the focused row as text.
            return (dataGrid1.GetRow(_rowHandle) as DataRowView).Row[m_dbObject.KeyField].ToString();
        }

        private void DataAdd()
        {
            var dlg       = new ProductTypeSaveWindow(SaveMode.ADDNEW);
            dlg.Owner     = this;
            // With continue enabled, the save window reports each saved record through
            // SaveWindowHandler, so rows are merged as they are saved while the dialog stays open,
            // not after it closes.
            dlg.IsShowContinue = true;
            dlg.CallerHandler = new SaveWindowDelegate(this.SaveWindowHandler);

            if (dlg.ShowDialog() != true)
            {
                return;
            }

            m_isModified = true;
        }

        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            RefreshSheetRow(_code, _saveMode);

            m_isModified = true;
        }

        private void DataEdit()
        {
            string key = GetRowKey(dataGrid1.View.FocusedRowHandle);
            if (key == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }
            // Key "0" is rejected as default data and cannot be edited.
            if (key.Equals("0"))
            {
                MessageBox.Show(Properties.Resources.MSG_DONT_EDIT_DEF_DATA);
                return;
            }

            // No handler is set for editing, so the row is refreshed here once the dialog returns
            // true.
            var dlg   = new ProductTypeSaveWindow(SaveMode.EDIT);
            dlg.Owner = this;
            dlg.Code  = key;

            if (dlg.ShowDialog() != true)
            {
                return;
            }

            RefreshSheetRow(key, SaveMode.EDIT);
            m_isModified = true;
        }

        private void DataDelete()
        {
            // Delete rights are checked before any selection or confirmation prompt.
            if (GVar.Auth.CheckAuth("ProductManageUC", AuthorityType.DEL, false, true) != true)
            {
                return;
            }

            // When AddonHanForYu is on, only office code 1 may delete. Any other office gets a
            // message and the whole window closes.
            if (ConfigDB.AddonHanForYu && LoginUser.OfficeCode != 1)
            {
                MessageBox.Show("상품삭제는 본사에서만 가능합니다.", "확인");
                Close();
                return;
            }
            // Order: permission, office check, selection, confirmation, then the database delete.
            string key = GetRowKey(dataGrid1.View.FocusedRowHandle);
            if (key == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return;
            }

            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str01305) == MessageBoxResult.No)
            {
                return;
            }

            // DB작업
            if (!m_dbObject.DeleteRow(key))
            {
                return;
            }

            // 후처리
            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, Owner);
            // After a successful delete, the row is removed from the local table and the total
            // drops by one.
            Db.DataRowDelete(m_dtTable, key);
            dataGrid1.View.Focus();
            m_countAll--;
            RefreshDataCount();

            m_isModified = true;
        }
    }
}
