/*
 * Shows the offices table, joined to its office category, in a DevExpress grid, with query, add,
 * edit, delete, print and Excel export, as an MDI child screen. The constructor builds the table
 * object, the form and grid settings and the find-setup window. Window_Loaded fills the category
 * combo, the grid and the searchable fields. Window_ContentRendered checks view authority, reads
 * the table's row count and raises the query click. btnQuery_Click rebuilds m_dtTable from SQL.
 * The add and edit dialogs feed back through RefreshSheetRow, and deletion removes rows locally,
 * so m_dtTable and m_countAll stay in step with the database without a full requery.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.DbObject;
using System.Windows.Threading;
using MjWpfForms;
using J3Main.Modules;
using MjWpfControls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using MjLib;
using System.Diagnostics;
using DevExpress.XtraEditors;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.XtraPrinting;
using J3Main.BaseClasses;
using J3Main.UserControls;

namespace J3Main
{
    /// <summary>
    /// OfficesManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class OfficesManageUC : MdiChildCommon
    {
        /// <summary>
        /// Supplies the table name for the row count, the key field name for GetRowKey and the
        /// DeleteRow call.
        /// </summary>
        private OfficesTable m_dbObject;
        /// <summary>
        /// Rows currently bound to dataGrid1. Each query replaces the table, while add, edit and
        /// delete patch rows in place so the grid keeps its position.
        /// </summary>
        private DataTable m_dtTable;
        private IConfigManager m_cfgForm;             // FORM의 설정 CLASS
        private IConfigManager m_cfgGrid;             // SpreadView의 설정 CLASS
        /// <summary>
        /// Its field list is registered in Window_Loaded. SelCount and GetSQL then decide whether
        /// and how the find text enters the WHERE clause.
        /// </summary>
        private FindSetupWindow m_FindSetupWindow;
        /// <summary>
        /// Stays -1 until Window_ContentRendered reads the count. After that, only add (+1) and
        /// delete (-1) change it; a requery does not.
        /// </summary>
        private int m_countAll = -1;

        public OfficesManageUC()
        {
            this.InitializeComponent();

            m_dbObject = new OfficesTable(GVar.Db);
            // Must be created first, because the grid settings and the find-setup settings are
            // both keyed by m_cfgForm.GetID().
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // The find settings are stored under the form id plus "_FindSetup", apart from the
            // form's own settings.
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the screen closes before any control is filled.
            if (!LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }

            // 지사-지사연동 설정
            if (GVar.ConfigDB.AddonOfficesDirector && GVar.LoginUser.IsAdmin)
                btnOfficeXOffice.Visibility = Visibility.Visible;

            // The ALL top item sits at index 0, which is why btnQuery_Click filters only when
            // SelectedIndex > 0.
            FillComboBoxUtil.Fill(cmbOfficeCategory, OfficeCategoryTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL);

            searchLimitBox.Setting(m_cfgForm); // 건수제한

            InitSpread();

            // 스프레드SHEET에 없는 필드도 FIND 설정에 영향을 줄 경우 추가한다.
            m_FindSetupWindow.AddN("a.code", Properties.Resources.Str00270, FindSetupWindow.OperatorType.EQUAL, false);
            m_FindSetupWindow.AddA("a.comp_name", Properties.Resources.Str00288, FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("a.comp_sn", Properties.Resources.Str00295, FindSetupWindow.OperatorType.EQUAL, false);
            m_FindSetupWindow.AddA("a.ceo_name", Properties.Resources.Str01156, FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("a.telno1", Properties.Resources.Str03735, FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.telno2", Properties.Resources.Str01712, FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.hpno", Properties.Resources.Str00294, FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.StartsWith, false);
            // Runs after every AddN/AddA call, so the saved selection is applied to a complete
            // field list.
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this.Owner;

            // Configures findBox1's lookup with an empty initial value and multi-row selection
            // allowed.
            OfficesFindWindow.Params fw_params = new OfficesFindWindow.Params("");
            fw_params.IsAllowMultiSelect = true; // 2개 이상 선택할 수 있는 옵션
            findBox1.Parms = fw_params;


            // 지사별 업체연동관리 권한
            if (GVar.LoginUser.IsAdmin || GVar.LoginUser.IsOfficeAdmin)
                btnSpecCCo.Visibility = Visibility.Visible;
            else
                btnSpecCCo.Visibility = Visibility.Collapsed;
        }



        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this,
                MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None, true);

            // Both grid combo columns are filled from the same employee lookup, which is queried
            // once for each column.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db); // 2015.02.04
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db); // 2015.02.04
        }



        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 조회권한 확인
            if (!GVar.Auth.CheckAuth(this.GetType().Name,
                AuthorityType.VIEW_OR_USE, false, true, true))
            {
                this.Close();
                return;
            }

            // Read once here. Later changes are tracked by hand in RefreshSheetRow and DataDelete.
            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName);

            // 자동으로 조회되도록 한다.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            // The find-setup window is closed first, then the form settings are saved, then the
            // grid layout is saved.
            m_FindSetupWindow.Close();
            ClosingCommon(m_cfgForm);

            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown tunnels, so these shortcuts fire before the focused child control
            // sees the key. Each one acts only with no modifier held and is marked handled so it
            // goes no further.
            switch (e.Key)
            {
                case Key.F2:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnAdd);
                        e.Handled = true;
                    }
                    break;
                case Key.F3:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnEdit);
                        e.Handled = true;
                    }
                    break;
                case Key.F4:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F7:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }

        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            // Every filter below is added with a leading " AND ", and the first one is stripped
            // when the WHERE is built.
            string sqlselect = GetSqlSelect();
            string sqlwhere = string.Empty;

            // 지사 구분 변경
            if (cmbOfficeCategory.SelectedIndex > 0)
                sqlwhere += string.Format(" AND a.office_cate_code = {0}", cmbOfficeCategory.SelectedValue);

            // 숨김 데이터
            if( cmbHideData.SelectedIndex > 0)
                sqlwhere += string.Format(" AND a.hidden = {0}", Convert.ToBoolean(cmbHideData.SelectedIndex - 1));

            // Find 창
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
                sqlwhere += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false, false) + ")";

            // Substring(4) drops " AND", leaving a leading space. For example, " AND a.hidden =
            // True" becomes " WHERE a.hidden = True".
            if (sqlwhere != string.Empty)
                sqlselect += " WHERE" + sqlwhere.Substring(4); // " AND " 만큼 자름

            // ORDER BY is added before MakeSqlLimit gets the statement, so the limit applies to
            // code-ordered rows.
            sqlselect += " ORDER BY a.code";

            if (searchLimitBox.IsChecked) // 건수제한
                sqlselect = GVar.Db.MakeSqlLimit(sqlselect, searchLimitBox.GetIntValue());

            // 스프레드에 자료보여줌
            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(sqlselect, true);
            // Gives m_dtTable a primary key on code. The later per-row refresh and delete calls
            // look rows up by that code.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");
            dataGrid1.ItemsSource = m_dtTable;

            RefreshDataCount();

            // The "no rows" notice appears only for a find search, not for a plain empty table.
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);

            if (m_dtTable.Rows.Count > 0)
                dataGrid1.View.Focus(); // 포커스를 GRID로 이동

            this.Cursor = Cursors.Arrow;
        }

        private string GetSqlSelect()
        {
            // The INNER JOIN leaves out any office whose office_cate_code has no matching
            // office_category row.
            string str = "SELECT a.*, b.name AS office_cate_name FROM offices AS a INNER JOIN office_category b ON b.code = a.office_cate_code";
            return str;
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // GetRowKey returns null when no data row is focused, and the user is then asked to
            // select one.
            string code = GetRowKey(dataGrid1.View.FocusedRowHandle);
            if (code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            OfficesSaveWindow saveWindow = new OfficesSaveWindow(SaveMode.EDIT);
            saveWindow.Owner = this.Owner;
            saveWindow.Code = code;
            // Opens the dialog on the field matching the grid column the user was in.
            saveWindow.FirstFocusFieldName = dataGrid1.CurrentColumn.FieldName;
            // The row is re-read only when the dialog returns true.
            if (saveWindow.ShowDialog() != true)
                return;

            RefreshSheetRow(code, SaveMode.EDIT);
        }

        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            // The code is placed into the SQL text as is, without quotes.
            string str = string.Format("{0} WHERE a.code = {1}", GetSqlSelect(), _code);
            DataRow dr = GVar.Db.GetDataRow(str);
            // If the row cannot be read back, m_dtTable is left unchanged.
            if (dr == null)
                return;
            switch (_savemode)
            {
                // The new row is imported at the end and selected. For example, with 1000 loaded
                // rows it lands at list index 1000, m_countAll goes up by one and both counters
                // refresh.
                case SaveMode.ADDNEW:
                    m_dtTable.ImportRow(dr);
                    dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                    m_countAll++;
                    RefreshDataCount();
                    break;
                case SaveMode.EDIT:
                    // An edit overwrites the matching row in place, so the counts do not change.
                    GVar.Db.DataRowOverwrite(dr, m_dtTable);
                    break;
            }
        }



        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            OfficesSaveWindow win = new OfficesSaveWindow(SaveMode.ADDNEW);
            win.Owner = this.Owner;
            win.IsShowContinue = true; // 계속입력 보이기
            // New rows reach the grid only through this callback, which the dialog calls per save.
            // That way, continue-input can add several rows while the dialog stays open, and the
            // ShowDialog result does nothing further.
            win.CallerHandler = new SaveWindowDelegate(SaveWindowHandler);

            if (win.ShowDialog() != true)
                return;
        }

        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            RefreshSheetRow(_code, _saveMode);
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            DataDelete(dataGrid1.View.FocusedRowHandle);
            this.Cursor = Cursors.Arrow;
        }

        private bool DataDelete(int _rowHandle)
        {
            // Only admins may delete. Others get a warning and nothing is removed.
            if (GVar.LoginUser.IsAdmin == false)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str04132, "");
                return false;
            }

            string code = GetRowKey(_rowHandle);
            if (code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return false;
            }

            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str01311, false) == MessageBoxResult.No)
                return false;

            // The database delete happens first. If it fails, the local row, the focus and the
            // counter stay untouched.
            if (m_dbObject.DeleteRow(code) == false)
                return false;

            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);

            // Removes the same code from m_dtTable and lowers m_countAll, keeping both counters in
            // step without a requery.
            GVar.Db.DataRowDelete(m_dtTable, code);
            dataGrid1.View.Focus(); // 포커스를 GRID로 이동
            m_countAll--;
            RefreshDataCount();
            return true;
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // 인쇄 권한 확인
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = this.Title;

            // The header shows the login user's office name on the left and the window title,
            // printed in landscape.
            content.Header.LeftText = GVar.LoginUser.OfficeName;
            content.IsLandscape = true;
            dataGrid1.PrintDialog(content);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Uses the shared GMod export, not the private ExportToExcel defined below.
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnCategory_Click(object sender, RoutedEventArgs e)
        {
            OfficeCategoryManageWindow win = new OfficeCategoryManageWindow();
            win.Owner = this.Owner;
            bool? ok = win.ShowDialog();
            // The category combo is refilled only when the category dialog returns true, so new or
            // renamed categories appear.
            if (ok == true)
            {
                // 지사 구분 재조회하여 보여줌
                FillComboBoxUtil.Fill(cmbOfficeCategory, OfficeCategoryTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in the find box runs the same query as the Query button and F5.
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
        }

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return; // ComboBox가 없다가 생길 때에도 이벤트가 필요함.

            // Reruns the query with the new hide filter.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return; // ComboBox가 없다가 생길 때에도 이벤트가 필요함.

            // Reruns the query with the new category filter.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private string GetRowKey(int _rowHandle)
        {
            // A negative handle, meaning no focused data row, yields null. Callers treat that as
            // "nothing selected".
            if (_rowHandle < 0) return null;
            DataRowView rv = dataGrid1.GetRow(_rowHandle) as DataRowView;
            // Reads the key column named by m_dbObject.KeyField from the grid row's underlying
            // DataRow, as a string.
            return rv.Row[m_dbObject.KeyField].ToString();
        }

        private void RefreshDataCount()
        {
            // 건수제한 사용하는 경우 전체 건수가 일치하지 않을 수 있음. 예) 건수제한 1000건, 데이터 2000건, 조회 1000건

            txtDataCntAll.Text = m_countAll.ToString("#,##0");
            // "#,##0" adds thousands separators, so 1234 shows as "1,234".
            txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }



        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left double-click opens the edit dialog.
            if (e.ChangedButton != MouseButton.Left)
                return;

            ControlsUtil.PerformClick(btnEdit);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // dataview_RowDoubleClick로 구현되지 않음 (2015.02.04)

            if (e.Key == Key.Return)
            {
                // The key is marked handled before the edit starts, so the grid does not also
                // process Enter.
                e.Handled = true;
                ControlsUtil.PerformClick(btnEdit);
            }
        }

        // 테스트용
        private void btnTest_Click(object sender, RoutedEventArgs e)
        {
            // Opens the offices find dialog with add-new and multi-select allowed, then lists the
            // code and comp_name of each picked row.
            OfficesFindWindow.Params fw_params = new OfficesFindWindow.Params("");
            fw_params.IsAllowAddNew = true; // 신규입력허용
            fw_params.IsAllowMultiSelect = true; // 2개 이상 선택할 수 있는 옵션
            var rows = OfficesTable.ShowMuitiFindWindow(new OfficesTable.DataFind(), fw_params, Window.GetWindow(this));
            // A cancelled or empty selection shows a message and stops.
            if (rows == null || rows.Rows.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str04133);
                return;
            }

            string rslt = Properties.Resources.Str04137 + "\n";

            for (int i = 0; i < rows.Rows.Count; i++)
            {
                rslt += string.Format("{0}, {1}\n", rows.Rows[i]["code"],  rows.Rows[i]["comp_name"]);
            }
            MessageBox.Show(rslt);
        }

        /// <summary>
        /// 지정한 그리드의 내용을 엑셀파일로 바꾼다.
        /// </summary>
        private bool ExportToExcel(MjDataGrid _dataGrid, bool _isXlsxType = false)
        {
            bool ret = false;

            // Nothing is exported when the grid has no visible rows.
            if (_dataGrid.VisibleRowCount == 0)
            {
                MessageBox.Show(Properties.Resources.Str06702 + "\n" + Properties.Resources.Str06703, Properties.Resources.Str04134);
                return false;
            }

            if (MessageBox.Show(Properties.Resources.Str04138, Properties.Resources.Str04134, MessageBoxButton.YesNo,
                MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.No)
            {
                return false;
            }

            // Files go into an ExpExcel folder under the application base directory, which is
            // created if it is missing.
            string dir = AppDomain.CurrentDomain.BaseDirectory + "ExpExcel";
            if (System.IO.Directory.Exists(dir) == false)
            {
                System.IO.Directory.CreateDirectory(dir);
            }

            // The yyMMdd_HHmmss stamp has one-second resolution, so two exports within the same
            // second get the same path.
            string filepath = dir + "\\Exp" + DateTime.Now.ToString("yyMMdd_HHmmss");
            if (_isXlsxType == true)
                filepath += ".xlsx";
            else
                filepath += ".xls";

            // Export works only with a TableView. Any other view type shows a message and returns
            // false.
            TableView tvMain = _dataGrid.View as TableView;            
            if (tvMain == null)
            {
                MessageBox.Show(Properties.Resources.Str04136);
                return false;
            }

            // 그리드 그림선을 보이지 않도록 설정
            tvMain.ShowHorizontalLines = false;
            // Grid lines are hidden on the view before export, together with ShowGridLines = false
            // in the export options.
            tvMain.ShowVerticalLines = false;

            if (_isXlsxType == true)
            {
                XlsxExportOptions options = new XlsxExportOptions();
                options.ShowGridLines = false; // 모눈무늬 표시 여부

                // Any export exception is reported through GMod.ExceptionCommon, and ret stays
                // false.
                try
                {
                    // 자료행만 엑셀로 내보낸다.
                    tvMain.ExportToXlsx(filepath, options);
                    ret = true;
                }
                catch (Exception e1)
                {
                    GMod.ExceptionCommon(e1, true);
                }
            }
            else
            {
                XlsExportOptions options = new XlsExportOptions();
                options.ShowGridLines = false; // 모눈무늬 표시 여부
                try
                {
                    // 자료행만 엑셀로 내보낸다.
                    tvMain.ExportToXls(filepath, options);
                    ret = true;
                }
                catch (Exception e1)
                {
                    GMod.ExceptionCommon(e1, true);
                }
            }

            // A failed export shows an error and returns false without trying to open Excel.
            if (ret == false)
            {
                MessageBox.Show(Properties.Resources.Str04135, Properties.Resources.Str04134);
                return false;
            }

            try
            {
                // 엑셀을 실행한다
                Process.Start("excel.exe", filepath); // 확장자가 xls로 등록되어 있으므로...
            }
            catch (Exception e)
            {
                MessageBox.Show(Properties.Resources.Str06704 + "\n" + e.Message, "ExportToExcel Error!");
            }

            return ret;
        }

        private void btnSpecCCo_Click(object sender, RoutedEventArgs e)
        {
            // Opens the office–customer link dialog modally. Its result is not used.
            OfficesCustLinkWindow win = new OfficesCustLinkWindow();
            win.Owner = this.Owner;
            win.ShowDialog();
        }

        private void btnOfficeXOffice_Click(object sender, RoutedEventArgs e)
        {
            // Opens the office-to-office screen as another MDI child of the main window rather
            // than as a dialog.
            MainWindow mainWin = (MainWindow)App.Current.MainWindow;
            MdiChildCommon frmChild = new OfficeXOfficeManageUC();
            mainWin.MdiChildShow(frmChild);
        }

    }
}
