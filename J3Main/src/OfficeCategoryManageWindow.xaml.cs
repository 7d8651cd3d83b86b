// OfficeCategoryManageWindow: written as its sibling MakePackPlaceCategoryManageWindow over OfficeCategoryTable (same columns); no file of the first commit had it.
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
    public partial class OfficeCategoryManageWindow : Window {
        /// <summary>
        /// Data access object for the category table. It supplies the table name, the key field and
        /// DeleteRow.
        /// </summary>
        private OfficeCategoryTable m_dbObject;  // DB개체
        private System.Data.DataTable m_dtTable;    // 기준데이블
        private IConfigManager m_cfgForm;   // 환경설정
        private IConfigManager m_cfgGrid;   // 환경설정
        private M1.FindSetupWindow m_FindSetupWindow;   // 찾기설정창
        /// <summary>
        /// Total row count in the database, independent of the search filter. It is -1 until the
        /// window is first rendered, then kept in step by adds and deletes.
        /// </summary>
        private int m_countAll = -1;    // DB적재량
        /// <summary>
        /// Set by any add, edit or delete. On close it makes DialogResult true so the caller knows
        /// the data changed.
        /// </summary>
        private bool m_isModified = false;  // 변경여부

        public OfficeCategoryManageWindow() {
            InitializeComponent();

            m_dbObject = new OfficeCategoryTable(GVar.Db);
            // The form config ID also serves as the base ID for the grid layout and the
            // "_FindSetup" search settings.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);  // cfg
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_FindSetupWindow = new M1.FindSetupWindow(
                GVar.Db.DataBaseKind,
                GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // If the common load step or the control setup fails, the window closes immediately.
            if( !InitControls() ){
                this.Close();
                return;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e) {
            // Counts every row with no condition, then runs the first query through the Query
            // button.
            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName, string.Empty, false);

            ControlsUtil.PerformClick(btnQuery);
        }

        private void Window_Closing(object sender,
            System.ComponentModel.CancelEventArgs e) {

            // Saves form settings and the grid layout, and closes the owned search settings window
            // before this window goes away.
            GMod.WindowClosingCommon(this, m_cfgForm);
            
            dataGrid1.MjSaveLayout();

            m_FindSetupWindow.Close();

            if(m_isModified == true) {
                // A non-null DialogResult is only reported when something was changed.
                DialogResult = true;
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            // Each function key works only with no modifier keys held. It clicks the matching
            // button and is marked handled so nothing else processes it.
            switch(e.Key) {
            case Key.F2:
                if( e.KeyboardDevice.Modifiers == ModifierKeys.None ) {
                    ControlsUtil.PerformClick(btnAdd);
                    e.Handled = true;
                }
                break;
            case Key.F3:
                if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                    ControlsUtil.PerformClick(btnEdit);
                    e.Handled = true;
                }
                break;
            case Key.F4:
                if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                    ControlsUtil.PerformClick(btnDel);
                    e.Handled = true;
                }
                break;
            case Key.F5:
                if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                }
                break;
            case Key.Escape:
                if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                    ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                }
                break;
            case Key.F7:
                if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                    ControlsUtil.PerformClick(btnPrint);
                    e.Handled = true;
                }
                break;
            case Key.F8:
                if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                    ControlsUtil.PerformClick(btnExcel);
                    e.Handled = true;
                }
                break;
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e) {
            DataQuery();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e) {
            DataAdd();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e) {
            DataEdit();
        }

        private void btnDel_Click(object sender, RoutedEventArgs e) {
            DataDelete();
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e) {
            // Printing needs the print permission. Without it, the user is told and nothing is
            // printed.
            if (GVar.Auth.GetValue("(GV)PrintYn",
                AuthorityType.VIEW_OR_USE, false, true) == false) {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            var print_content = new M2.MjDataGridPrintContent();

            dataGrid1.PrintDialog(print_content,
                false, // isClosing
                null, // owner
                true);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e) {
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

        private void txtFind_KeyDown(object sender, KeyEventArgs e) {
            // Return in the search box runs the query and is marked handled.
            if(e.Key == Key.Return) {
                ControlsUtil.PerformClick(btnQuery);

                e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e) {
            m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
        }

        private void RefreshDataCount() {
            // The first count is the database total; the second is the number of rows loaded by
            // the current search.
            txtDataCntAll.Text = m_countAll.ToString("#,##0");
            txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e) {
            ControlsUtil.PerformClick(btnEdit);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e) {
            if(e.Key == Key.Return) {
                // Return is swallowed before it starts an edit.
                e.Handled = true; // 이게 없으면 'bell' 소리가 난다.

                ControlsUtil.PerformClick(btnEdit);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        private bool InitControls() {
            if(!GMod.WindowLoadedCommon(this, m_cfgForm)) {
                return false;
            }

            // Registers the searchable columns: code by equality, and name and remarks by LIKE.
            m_FindSetupWindow.AddN("a.code", Properties.Resources.Str00270,
                M1.FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.name", "지사구분명",
                M1.FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126,
                M1.FindSetupWindow.OperatorType.LIKE, false);

            // Restores the last saved choices after all fields are registered.
            m_FindSetupWindow.LoadRecentSetting();

            m_FindSetupWindow.Owner = this.Owner;

            InitSpread();

            return true;
        }

        private void InitSpread() {
            dataGrid1.SetMjStyle(
                m_cfgGrid,                               // 환경파일
                this,                          // Owner 윈도우
                M2.MjDataGrid.MjDataGridStyle.CELL | // Cell선택가능 표시
                M2.MjDataGrid.MjDataGridStyle.DETAIL, // NewItemRow 표시
                M2.MjDataGrid.CustomSummaryType.COUNT);
        }

        private void DataQuery() {
            string sSql = GetSelectSql();

            string sSqlFilter = string.Empty;

            // A filter is added only when search text is present and at least one field is
            // selected.
            if(txtFind.Text != string.Empty) {
                if(m_FindSetupWindow.SelCount() > 0) {
                    sSqlFilter += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text,
                        false, false) + ")";
                }
            }

            if( sSqlFilter != string.Empty) {
                // Every filter starts with " AND"; Substring(4) removes that prefix, so " AND
                // (a.name LIKE ...)" becomes " WHERE (a.name LIKE ...)".
                sSql += " WHERE" + sSqlFilter.Substring(4);
            }

            sSql += " ORDER BY a.code ";

            if(m_dtTable != null){
                // The previous result is disposed before a new one replaces it as the grid source.
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(sSql, true, false);

            // Keys the loaded table on code, matching how rows are refreshed and deleted by code.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });

            dataGrid1.ItemsSource = m_dtTable;

            RefreshDataCount();

            // An empty result is reported only for a search with text.
            if(m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty) {
                M1.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }

            if(m_dtTable.Rows.Count > 0) {
                dataGrid1.View.Focus(); // grid row y이동, shift로 선택 가능.
            }
        }

        private string GetSelectSql() {
            string sSql = string.Empty;

            sSql += " SELECT a.* ";
            sSql += string.Format(" FROM {0} a ", m_dbObject.TableName );

            return sSql;
        }

        private void RefreshSheetRow(string _code, SaveMode _savemode) {
            int codeValue;
            // A code that is not numeric is ignored, so it never reaches the SQL.
            if(!int.TryParse(_code, out codeValue)) {
                return;
            }

            string sSql = string.Format("{0} WHERE a.code = {1}", GetSelectSql(), codeValue);

            System.Data.DataRow dataRSource = GVar.Db.GetDataRow(sSql);

            // If the row no longer exists in the database, the grid is left as it is.
            if(dataRSource == null) {
                return;
            }

            switch (_savemode) {
            case SaveMode.ADDNEW:
                // A new row is appended, selected, and added to the database total.
                m_dtTable.ImportRow(dataRSource);
                dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                m_countAll += 1;
                RefreshDataCount();
                break;
            case SaveMode.EDIT:
                // An edited row replaces the matching loaded row.
                GVar.Db.DataRowOverwrite(dataRSource, m_dtTable);
                break;
            }
        }

        private string GetRowKey(int _rowHandle) {
            if( _rowHandle < 0) {
                return null;
            }

            // The key is read from the object's key field of the row behind the handle. A negative
            // handle returns null, meaning no selection.
            return (dataGrid1.GetRow(_rowHandle) as DataRowView).Row[m_dbObject.KeyField].ToString();
        }

        private void DataAdd() {
            OfficeCategorySaveWindow form = new OfficeCategorySaveWindow(SaveMode.ADDNEW);
            form.Owner = this;
            form.IsShowContinue = true; // 계속추가 버튼 가능 여부

            // The save window calls SaveWindowHandler for each saved row, so rows added with
            // "continue" show up before the dialog closes.
            form.CallerHandler = new SaveWindowDelegate(SaveWindowHandler);

            switch (form.ShowDialog()) {
            case true:
                break;
            case false:
            default:
                return;
            }
            m_isModified = true; // 변경되었다는 플래그
        }

        private void SaveWindowHandler(string _code, SaveMode _saveMode) {
            RefreshSheetRow(_code, _saveMode);

            m_isModified = true;
        }

        private void DataEdit() {
            string sKey = this.GetRowKey(dataGrid1.View.FocusedRowHandle);

            if(sKey == null) {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            // Code "0" cannot be edited and is refused with a message.
            if(sKey.Equals("0")) {
                MessageBox.Show(Properties.Resources.MSG_DONT_EDIT_DEF_DATA);
                return;
            }

            OfficeCategorySaveWindow form = new OfficeCategorySaveWindow(SaveMode.EDIT);
            form.Owner = this;

            form.Code = sKey;

            switch (form.ShowDialog()) {
            case true:
                break;
            case false:
            default:
                return;
            }

            // After a confirmed edit, the edited row is reloaded from the database.
            RefreshSheetRow(sKey, SaveMode.EDIT);

            m_isModified = true;
        }

        private void DataDelete() {
            string sKey = this.GetRowKey(dataGrid1.View.FocusedRowHandle);

            if(sKey == null) {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return;
            }

            if(MsgBox.ShowYesNo(
                Properties.Resources.MSG_DEL_YN,
                Properties.Resources.Str01305,
                false) ==
            MessageBoxResult.No) {
                return;
            }

            // The database delete comes first; the local row, the total and the modified flag
            // change only when it succeeds.
            if(!m_dbObject.DeleteRow(sKey, false)) {
                return;
            }

            M1.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this.Owner, false, 1000);

            GVar.Db.DataRowDelete(m_dtTable, sKey);

            dataGrid1.View.Focus();
            m_countAll -= 1;
            RefreshDataCount();

            m_isModified = true;
        }
    }
}
