/*
 * Imports employee rows from an Excel sheet into the employees table. Opening a file lists the
 * workbook's non-empty sheets over OLE DB and loads the chosen sheet into dataGridExcel. Each
 * employee field gets a combobox that offers the sheet's column headers and preselects the header
 * whose text equals the field's label. Import checks the controls, copies the chosen row range
 * into m_dtImport while validating it, and looks up each row among existing employees by code,
 * name or ssn. It then inserts new rows or, in overwrite mode, updates the matches. m_fromIndex,
 * m_toIndex and m_dtImport carry state between these steps, and problems go to the log list, where
 * an entry can jump back to its grid row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using Microsoft.Win32;
using MjWpfControls;
using DevExpress.Xpf.Grid;

namespace J3Main
{
    /// <summary>
    /// EmployeesImportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class EmployeesImportUC : MdiChildCommon
    {
        /// <summary>
        /// Per-form user settings keyed by the class name; its ID selects the grid settings held in
        /// m_cfgGrid, so it must be loaded first.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Table object over GVar.Db that shapes m_dtImport, validates rows and performs the
        /// inserts and updates.
        /// </summary>
        private EmployeesTable m_dbObject;


        /// <summary>
        /// One row per selected Excel row, rebuilt by MakeDataTable on every import; row k pairs
        /// with grid row m_fromIndex - 1 + k.
        /// </summary>
        private DataTable m_dtImport;
        /// <summary>
        /// One-based inclusive bounds of the Excel rows to import, set by IsValidRange; with 2 and
        /// 4 the loops visit zero-based grid rows 1 to 3 and m_dtImport rows 0 to 2.
        /// </summary>
        private int m_fromIndex;
        private int m_toIndex;
        /// <summary>
        /// Help address that btnHelp_Click hands to a browser process.
        /// </summary>
        private string m_helpAddr = "http://support.example/html/customerfaq.php?uid=201&pg=1&SearchMsw1=";




        /// <summary>
        /// 로그 ListView에 표시할 항목
        /// </summary>
        private class ListViewLog
        {
            /// <summary>
            /// Time stamp in yyyy-MM-dd HH:mm:ss form, set when the entry is created.
            /// </summary>
            public string logDateTime { get; set; }
            public string logMessage { get; set; }
            /// <summary>
            /// One-based Excel row as text, or empty for general messages; an empty value drops the
            /// row part from ToString and makes ExcelCellSelection ignore the entry.
            /// </summary>
            public string logExcelRow { get; set; }
            /// <summary>
            /// Filled with the combobox label rather than a number, so the parse in
            /// ExcelCellSelection falls back to column 0 unless the label is numeric.
            /// </summary>
            public string logExcelColumn { get; set; }
            public string logHeaderCaption { get; set; }
            public string logComboBoxLabel { get; set; }

            /// <summary>
            /// 리스트뷰에 기록할 형식을 미리 정의한 문자열 반환
            /// 형식 : [yyyy-MM-dd HH:mm:ss] 행, 항목명 : 메시지
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                // Example: time t, row "5", caption "Name" and message "m" give "[t] 5, Name : m";
                // with an empty row the result is just "[t] m".
                var strTemp = logExcelRow.Equals(string.Empty) ? string.Empty : logExcelRow + ", " + logHeaderCaption + " : ";
                return "[" + logDateTime + "] " + strTemp + logMessage;
            }
        }
        /// <summary>
        /// Stored in each field combobox's Tag. label is the on-screen caption used to match Excel
        /// headers and to name the field in log messages. field is the m_dtImport column name used
        /// for values and for the foreign key, hidden and scode checks.
        /// </summary>
        private class ComboBoxTag
        {
            public ComboBoxTag(string _label = "", string _field = "")
            {
                label = _label;
                field = _field;
            }

            public string label { get; set; }
            public string field { get; set; }
        }
        /// <summary>
        /// Chooses the message template in the validation overload of AddLog; ETC logs the caller's
        /// text unchanged.
        /// </summary>
        private enum ImportErrorType
        {
            DUPLICATION,
            DATA,
            TYPE_CASTING,
            DB_UPDATE,
            DB_INSERT,
            ETC,
            BELONGOFFICES
        }




        /// <summary>
        /// 생성자
        /// </summary>
        public EmployeesImportUC()
        {
            InitializeComponent();

            // The form config must exist before the grid config, which is looked up by its ID, and
            // before InitControls passes it to LoadedCommon.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_dbObject = new EmployeesTable(GVar.Db);
        }


        #region ▶ Events
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // A false result from LoadedCommon closes the window before any sheet is read.
            if (!InitControls()) Close();
        }

        private void EmployeesImport_ContentRendered(object sender, EventArgs e)
        {
            // The permission check runs once the content is rendered, and the window closes
            // without VIEW_OR_USE. A path restored by InitControls triggers an automatic refresh
            // so the sheet appears without a click.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true)) Close();

            //엑셀 파일 경로를 읽어옴
            if (txtPath.Text != "") ControlsUtil.PerformClick(btnRefresh);            
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 opens a file and F5 reloads the sheet list, only with no modifier key held, and
            // the key is marked handled so it goes no further.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    { ControlsUtil.PerformClick(btnOpen); e.Handled = true; }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    { ControlsUtil.PerformClick(btnRefresh); e.Handled = true; }
                    break;
            }
        }

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // Refresh runs only after a file was picked; a cancelled dialog leaves the current
            // grid as it is.
            if(OpenFile()) ControlsUtil.PerformClick(btnRefresh);
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor is set back to the arrow on every return path below.
            this.Cursor = Cursors.Wait;

            // When the sheet list cannot be built, the path, sheets, grid and field mappings are
            // all cleared, so Import then stops at IsValidExcelFile.
            if (!InitExcelSheet()) { ResetControls(); this.Cursor = Cursors.Arrow; return; }

            //Sheet목록을 가져오는 데 성공하면 첫번째 Sheet를 선택했을 때 발생하는 TableChange Event로 LoadExcelSheet() 실행
            //하지만 Sheet목록의 첫번째 index가 -1일 경우 Table Change Event가 발생하지 않아 수동으로 LoadExcelSheet()를 실행시킴
            if (!LoadExcelSheet()) ResetControls();

            this.Cursor = Cursors.Arrow;
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // Starts a browser process on m_helpAddr; no other state is involved.
            Process.Start("IEXPLORE.EXE", m_helpAddr);
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            // IsValidControl also sets m_fromIndex and m_toIndex, which the confirmation text
            // reads, so it must run first; rows 3 to 7 are shown as 3, 7 and a count of 5.
            if (!IsValidControl()) { this.Cursor = Cursors.Arrow; return; }
            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04379, m_fromIndex, m_toIndex, m_toIndex - m_fromIndex + 1)) != MessageBoxResult.Yes) { this.Cursor = Cursors.Arrow; return; }
            AddLog(Properties.Resources.Str04390);
            // A validation failure ends the import before DataImport touches the database; the
            // per-row reasons are already in the log.
            if (!IsValidExcelData()) { this.Cursor = Cursors.Arrow; AddLog(Properties.Resources.Str04388); MsgBox.ShowInformation(Properties.Resources.Str04385, GMod.GetApplicationProductName()); return; }
            AddLog(Properties.Resources.Str04388);
            AddLog(Properties.Resources.Str04476);
            // DataImport returns false when m_dbObject rejects a row or a write fails; the detail
            // is logged by the step that failed.
            if (!DataImport()) { this.Cursor = Cursors.Arrow; AddLog(Properties.Resources.Str04386); MsgBox.ShowInformation(Properties.Resources.Str04394, GMod.GetApplicationProductName()); return; }

            this.Cursor = Cursors.Arrow;
            AddLog(Properties.Resources.Str04386);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }


        private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter in an empty path box opens the file dialog; with a path present, MyMoveFocus
            // may move focus on and the key is then marked handled.
            if (txtPath.Text == string.Empty && e.Key == Key.Return) ControlsUtil.PerformClick(btnOpen);
            //이동하려는 TextBox의 내용이 비어있으면 이동하지 않음 (마지막 TextBox인 경우)
            if (txtPath.Text != string.Empty)
                if (ControlsUtil.MyMoveFocus(sender, e, true))
                    { e.Handled = true; return; }
        }

        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.PerformClick(btnOpen);
        }

        private void cmbSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;  //cf. Tablechange Event는 selectedItem이 변경됐을 때만 발생. (이전 item 개수가 0이 아닌 경우)
            if (cmbSheet == null || cmbSheet.SelectedItem == null) return;

            // Reloads the grid and mappings for a real change of sheet; a failed load clears every
            // control so no half-loaded sheet stays mapped.
            if (!LoadExcelSheet()) { ResetControls(); return; }
        }

        private void chkRange_Click(object sender, RoutedEventArgs e)
        {
            // The From and To inputs are read by IsValidRange only while this box is checked;
            // otherwise the whole visible grid is imported.
            if (chkRange.IsChecked == true) { txtFrom.IsEnabled = true; txtTo.IsEnabled = true; }
            else { txtFrom.IsEnabled = false; txtTo.IsEnabled = false; }
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // The toolbar buttons pass true and act on every log entry; menu items and keyboard
            // shortcuts pass false and act on the selection.
            CopyLog(true);
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            SaveLog(true);
        }
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteLog(true);
        }
        private void listViewLog_KeyDown(object sender, KeyEventArgs e)
        {
            switch(e.Key)
            {
                case Key.Return:  //선택한 로그에 해당하는 Excel Cell 포커싱
                    ExcelCellSelection((ListViewLog)listViewLog.SelectedItem); break;  //cf. 리스트박스에서 해당 줄 선택 시, null 반환
                case Key.A:
                    // Ctrl+A selects every entry, while Ctrl+C and Ctrl+S copy or save only the
                    // selected ones; Delete removes the selection after confirmation.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control) listViewLog.SelectAll();
                    break;
                case Key.C:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control) CopyLog(false);
                    break;
                case Key.S:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control) SaveLog(false);
                    break;
                case Key.Delete:
                    DeleteLog(false); break;
            }
        }

        private void listViewLog_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The clicked element's DataContext is the log entry; a click beside any entry yields
            // no ListViewLog and is ignored.
            ListViewLog log = ((System.Windows.FrameworkElement)e.OriginalSource).DataContext as ListViewLog;
            if (log != null) ExcelCellSelection(log);
        }

        private void mnuCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyLog(false);
        }
        private void mnuSave_Click(object sender, RoutedEventArgs e)
        {
            SaveLog(false);
        }
        private void mnuDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteLog(false);
        }
        private void mnuSelectAll_Click(object sender, RoutedEventArgs e)
        {
            listViewLog.SelectAll();
        }
        private void btnCompare_Click(object sender, RoutedEventArgs e)
        {
            // This and the field buttons below only show resource text about one field in a
            // message box and change no state.
            MsgBox.ShowInformation(Properties.Resources.Str04480, GMod.GetApplicationProductName());
        }

        private void btnName_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str04478 + "\n\n" + Properties.Resources.Str04511, GMod.GetApplicationProductName());
        }

        private void btnCode_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str04479 + "\n\n" + Properties.Resources.Str04507, GMod.GetApplicationProductName());
        }

        private void btnOcode_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str04477 + "\n\n" + Properties.Resources.Str04512, GMod.GetApplicationProductName());
        }

        private void btnScode_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str04486 + "\n\n" + Properties.Resources.Str04508, GMod.GetApplicationProductName());
        }

        private void btnDcode_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str04487 + "\n\n" + Properties.Resources.Str04513, GMod.GetApplicationProductName());
        }

        private void btnSsn_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str04488 + "\n\n" + Properties.Resources.Str04509, GMod.GetApplicationProductName());
        }

        private void btnAuthGroupCode_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str04491 + "\n\n" + Properties.Resources.Str04515, GMod.GetApplicationProductName());
        }

        private void btnHidden_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str04492 + "\n\n" + Properties.Resources.Str04490 + "\n" + Properties.Resources.Str04489 + "\n\n" + Properties.Resources.Str04514, GMod.GetApplicationProductName());
        }
        #endregion




        #region ▶ Methods (Initializing)
        /// <summary>
        /// 폼 초기화
        /// </summary>
        /// <returns></returns>
        private bool InitControls()
        {
            // LoadedCommon applies m_cfgForm; a false result closes the window through
            // MdiChildCommon_Loaded. InitComboBox's result is not acted on here.
            if (!LoadedCommon(m_cfgForm)) return false;
            InitDataGrid();
            InitComboBox();
            
            //PC 설치할 때 엑셀 Path 등록했을 경우
            string strPath = Properties.Settings.Default.ImportExcelPath_Employee;
            // A saved path whose file no longer exists is cleared and saved, so the next open
            // dialog starts on the desktop.
            if (System.IO.File.Exists(strPath)) txtPath.Text = strPath;
            else { Properties.Settings.Default.ImportExcelPath_Employee = string.Empty; Properties.Settings.Default.Save(); }

            return true;
        }

        private void InitDataGrid()
        {
            // Applies the stored grid layout from m_cfgGrid to the Excel grid.
            dataGridExcel.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
        }

        private bool InitComboBox()
        {
            try
            {
                // Captions are read from the label controls here; a caption must equal an Excel
                // header for SelectComboBoxItem to preselect it, and the second argument must
                // equal an m_dtImport column name.
                cmbName.Tag = new ComboBoxTag(lblName.Content.ToString(), "name");
                cmbCode.Tag = new ComboBoxTag(lblCode.Content.ToString(), "code");
                cmbEmplNo.Tag = new ComboBoxTag(lblEmplNo.Content.ToString(), "empl_no");
                cmbOcode.Tag = new ComboBoxTag(lblOcode.Content.ToString(), "ocode");
                cmbScode.Tag = new ComboBoxTag(lblScode.Content.ToString(), "scode");
                cmbDcode.Tag = new ComboBoxTag(lblDcode.Content.ToString(), "deptcode");
                cmbJoindate.Tag = new ComboBoxTag(lblJoindate.Content.ToString(), "joindate");
                cmbReioindate.Tag = new ComboBoxTag(lblReioindate.Content.ToString(), "rejoindate");
                cmbLeavedate.Tag = new ComboBoxTag(lblLeavedate.Content.ToString(), "leavedate");
                cmbSsn.Tag = new ComboBoxTag(lblSsn.Content.ToString(), "ssn");
                cmbEmail.Tag = new ComboBoxTag(lblEmail.Content.ToString(), "email");
                cmbTelno.Tag = new ComboBoxTag(lblTelno.Content.ToString(), "telno");
                cmbHpno.Tag = new ComboBoxTag(lblHpno.Content.ToString(), "hpno");
                cmbZipcode.Tag = new ComboBoxTag(lblZipcode.Content.ToString(), "zipcode");
                cmbAddrD.Tag = new ComboBoxTag(lblAddrD.Content.ToString(), "addr_d");
                cmbAddrM.Tag = new ComboBoxTag(lblAddrM.Content.ToString(), "addr_m");
                cmbRemarks.Tag = new ComboBoxTag(lblRemarks.Content.ToString(), "remarks");
                cmbLoginId.Tag = new ComboBoxTag(lblLoginId.Content.ToString(), "login_id");
                cmbAuthGroupCode.Tag = new ComboBoxTag(lblAuthGroupCode.Content.ToString(), "auth_group_code");
                cmbHidden.Tag = new ComboBoxTag(lblHidden.Content.ToString(), "hidden");
            
            }
            catch (Exception ex)
            {
                // The error is shown and false returned; any tags assigned before the failure stay
                // in place.
                MsgBox.ShowInformation(ex.Message);
                return false;
            }
            return true;
        }
        #endregion




        #region ▶ Methods (Open file)
        /// <summary>
        /// 파일 불러오기
        /// </summary>
        /// <returns></returns>
        private bool OpenFile()
        {
            string strPath = string.Empty;
            try
            {
                OpenFileDialog dlgTemp = new OpenFileDialog();
                strPath = Properties.Settings.Default.ImportExcelPath_Employee;
                // The dialog opens in the saved file's folder when that folder exists, on the
                // desktop when nothing is saved, and a stale saved path is cleared from the
                // settings.
                if (strPath == "") { dlgTemp.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop); }
                else if (System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(strPath))) { dlgTemp.InitialDirectory = System.IO.Path.GetDirectoryName(strPath); }
                //지정된 경로가 유효하지 않을 경우
                else { Properties.Settings.Default.ImportExcelPath_Employee = string.Empty; Properties.Settings.Default.Save(); }
                // Only .xls, .xlsx and .xlsm files are listed.
                dlgTemp.DefaultExt = ".xls";
                dlgTemp.Filter = "Excel file|*.xls;*.xlsx;*.xlsm";
                Nullable<bool> result = dlgTemp.ShowDialog();
                // Cancel gives false and a closed dialog gives null; both end without touching the
                // path.
                if (result == false || result == null) return false;

                // A chosen name that does not exist as a file is reported and leaves the path box
                // unchanged.
                if (!System.IO.File.Exists(dlgTemp.FileName)) { MsgBox.ShowInformation(Properties.Resources.Str04393); return false; }
                txtPath.Text = dlgTemp.FileName;

                //파일 경로 읽어옴
                if (txtPath.Text != "" || txtPath.Text != string.Empty)
                {
                    // The chosen file is saved in the user settings so the next session restores
                    // it in InitControls.
                    Properties.Settings.Default.ImportExcelPath_Employee = txtPath.Text;
                    Properties.Settings.Default.Save();
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                // Any exception also clears the form through ResetControls.
                ResetControls();
                return false;
            }
            return true;
        }

        
        /// <summary>
        /// 콤보박스 선택 및 Excel 파일 정보 초기화
        /// </summary>
        private void ResetControls()
        {
            // Clears everything Import depends on; IsValidExcelFile then fails on the empty path
            // until a file is loaded again.
            txtPath.Text = string.Empty;
            cmbSheet.Items.Clear();
            dataGridExcel.ItemsSource = null;
            // Dropping the items leaves every field combobox with no selection until
            // FillComboBoxItems runs.
            foreach (var i in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes)) i.ItemsSource = null;
            RefreshDataCount();
            AddLog(Properties.Resources.Str04387);
        }
        #endregion




        #region ▶ Methods (Excel)
        /// <summary>
        /// 엑셀 ConnectString 생성
        /// </summary>
        /// <param name="_path"></param>
        /// <returns></returns>
        private string SetConnectString(string _path)
        {
            string str = string.Format(@"Provider=Microsoft.ACE.OLEDB.12.0; Extended Properties = Excel 12.0;Data Source = {0};", txtPath.Text);
            return str;
        }


        /// <summary>
        /// 해당 Excel파일이 가지고 있는 Sheet명 받아옴
        /// </summary>
        /// <returns></returns>
        private bool InitExcelSheet()
        {
            // The same path check as IsValidExcelFile, made here because the sheet list does not
            // exist yet.
            if (txtPath.Text == null || txtPath.Text == string.Empty || !System.IO.File.Exists(txtPath.Text)){ MsgBox.ShowInformation(Properties.Resources.Str04392); return false; }
            OleDbConnection oConn = null;
            try
            {
                oConn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text));
                oConn.Open();
                // Lists the workbook's tables, both sheets and named ranges, each with a
                // TABLE_NAME such as Sheet1$ or 'My Sheet$'.
                DataTable dtTables = oConn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                // A null schema table closes the connection and reports the file as unreadable.
                if (dtTables == null) { oConn.Close(); MsgBox.ShowInformation(Properties.Resources.Str04391); return false; }
                

                cmbSheet.Items.Clear();
                // Items are KeyValuePair<string, string>: Key is the raw TABLE_NAME used in the
                // SELECT in LoadExcelSheet, Value is the name shown.
                cmbSheet.DisplayMemberPath = "Value";
                cmbSheet.SelectedValuePath = "Key";

                //Valid Sheet를 임포트 유효목록으로 등록 - Sheet명 오른쪽에 $표시된 Sheet만 선택가능
                for (int j = 0; j < dtTables.Rows.Count; j++)
                {
                    // Splitting on '$': "Sheet1$" gives "Sheet1" and "", "'My Sheet$'" gives "'My
                    // Sheet" and "'", and "Sheet1$_FilterDatabase" gives "Sheet1" and
                    // "_FilterDatabase", which the next line skips.
                    string[] _s = dtTables.Rows[j]["TABLE_NAME"].ToString().Split('$');
                    //Excel 필터 및 프린트 범위 Sheet는 제외
                    if (_s.Length > 1 && (_s[1].Contains("FilterDatabase") || _s[1].Contains("Print_Titles"))) continue;
                    // Names whose first part still carries these markers are skipped as well;
                    // every other table is opened to see whether it has rows.
                    if (!_s[0].Contains("DvListSource1") && !_s[0].ToUpper().Contains("FILTERDATABASE") && !_s[0].ToUpper().Contains("PRINT_TITLES"))
                    {
                        OleDbCommand OleDbCmd = new OleDbCommand(@"SELECT * FROM [" + dtTables.Rows[j]["TABLE_NAME"].ToString() + "]", oConn);
                        // Each candidate is queried in full only to test HasRows, so a sheet is
                        // offered only when it holds at least one data row; quotes are removed
                        // from the shown name.
                        OleDbDataReader OleDbDr = OleDbCmd.ExecuteReader();
                        //empty sheet가 아니면 추가
                        if (OleDbDr.HasRows) cmbSheet.Items.Add(new KeyValuePair<string, string>(dtTables.Rows[j]["TABLE_NAME"].ToString(), _s[0].Replace("'", "").Trim()));
                        OleDbDr.Close();
                    }                    
                }
                // The first listed sheet is the default selection.
                cmbSheet.SelectedIndex = 0;

                for(int i=0; i<cmbSheet.Items.Count; i++)
                {
                    // The comparison uses the pair's ToString form "[Key, Value]"; a match
                    // replaces the default, and if several match the last one wins.
                    if (cmbSheet.Items[i].ToString() == Properties.Resources.Str04493) cmbSheet.SelectedIndex = i;
                }

                oConn.Close();
            }
            catch (System.InvalidOperationException)
            {
                // An InvalidOperationException from the OLE DB calls goes to
                // GVar.SetUpAccessDataBaseX64 instead of a message, and the sheet list counts as
                // failed.
                GVar.SetUpAccessDataBaseX64();
                return false;
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }
            finally
            {
                // Disposal runs on every path, including the early return after a null schema
                // table.
                if (oConn != null)
                {
                    oConn.Dispose();
                }
            }

            return true;
        }

        /// <summary>
        /// 엑셀 파일 정보 읽어와 DataGrid에 표시
        /// </summary>
        /// <returns></returns>
        private bool LoadExcelSheet()
        {
            try
            {
                // Needs an existing file and a selected sheet; IsValidExcelFile shows the message
                // when either is missing.
                if (!IsValidExcelFile()) return false;

                DataTable dt = new DataTable();
                using (OleDbConnection oConn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text)))
                {
                    oConn.Open();
                    // SelectedValue is the raw TABLE_NAME set as Key in InitExcelSheet, put in
                    // brackets as the table reference.
                    OleDbCommand oCmd = new OleDbCommand(@"SELECT * FROM [" + cmbSheet.SelectedValue.ToString() + "]", oConn);
                    OleDbDataAdapter oAdap = new OleDbDataAdapter();
                    oAdap.SelectCommand = oCmd;

                    oAdap.Fill(dt);
                }
                // Blank columns are removed before binding, so they never become grid columns or
                // combobox entries.
                EmptyColumnDel(dt);
                dataGridExcel.ItemsSource = dt;

                RefreshDataCount();
                // Must run after binding because it reads the grid's columns; each field combobox
                // then preselects the header matching its label.
                FillComboBoxItems();
                // Logs the shown sheet name, not the raw TABLE_NAME.
                string logMsg = string.Format(Properties.Resources.Str04399, ((KeyValuePair<string, string>)cmbSheet.SelectedItem).Value.ToString());
                AddLog(logMsg);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 불러온 엑셀 Sheet에 행 숫자보다 열이 큰 열을 비워벌이는 경우 빈 열을 출력하는 경우가 있기 때문에 삭제해주는 함수
        /// </summary>
        /// <param name="dt"></param>
        private void EmptyColumnDel(DataTable dt)
        {
            // A column is removed only when every cell's text is empty; empty turns true as soon
            // as one non-empty cell is found. With no rows the inner loop never runs and nothing
            // is removed. After RemoveAt, i-- revisits the index the next column slid into: with
            // columns A, B, C and only B blank, B goes and C is then checked at index 1.
            bool empty = true;
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    empty = false;
                    if (dt.Rows[j][i].ToString() != "")
                    {
                        empty = true;
                        break;
                    }
                }
                if (!empty) { dt.Columns.RemoveAt(i); i--; }
            }
        }

        /// <summary>
        /// Excel DataGrid에 표시된 개수 표시
        /// </summary>
        private void RefreshDataCount()
        {
            if (dataGridExcel == null) return;
            // Shows the grid's visible row count with thousands separators, so 1234 becomes
            // "1,234"; IsValidRange bounds the range by the same count.
            txtDataCnt.Text = dataGridExcel.VisibleRowCount.ToString("#,##0");
        }

        /// <summary>
        /// ComboBox에 표시될 Key, Value 값들 셋팅
        /// </summary>
        private void FillComboBoxItems()
        {
            List<KeyValuePair<int, string>> list = new List<KeyValuePair<int, string>>();
            // Key 0 with "*" means the field is not mapped; every check skips a combobox whose
            // SelectedIndex is 0.
            list.Add(new KeyValuePair<int, string>(0, "*"));

            //Excel을 불러와 표시한 DataGrid의 Column Header를 FieldComboBoxes ComboBox에 추가
            for (int i = 1; i < dataGridExcel.Columns.Count; i++)
            {
                // Keys equal grid column indexes and each list position equals its key, so
                // SelectedValue doubles as the column index passed to GetCellValue; grid column 0
                // is never offered.
                list.Add(new KeyValuePair<int, string>(i, dataGridExcel.Columns[i].HeaderCaption.ToString()));
            }
            foreach (var i in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                // All field comboboxes share this one list instance as ItemsSource.
                i.ItemsSource = list;
                i.SelectedValuePath = "Key";
                i.DisplayMemberPath = "Value";
                SelectComboBoxItem(i);
            }
        }

        /// <summary>
        /// 파일 불러온 후 콤보박스 Key, Value 값들 참조해 적절한 Cell 선택
        /// </summary>
        /// <param name="_cmb"></param>
        private void SelectComboBoxItem(ComboBox _cmb)
        {
            // Comboboxes without a ComboBoxTag keep their current selection.
            if (_cmb == null || _cmb.Tag == null) return;
            for (int i = 0; i < _cmb.Items.Count; i++)
            {
                // Each item's ToString is "[key, header]"; "[3, Name]" splits into "[3" and "
                // Name]", and dropping the last character and trimming leaves "Name".
                string[] _temp = _cmb.Items[i].ToString().Split(',');
                _temp[1] = _temp[1].Substring(0, _temp[1].Length - 1).Trim();               

                // The first header equal to the label is selected; if none matches, the combobox
                // falls back to "*", leaving the field unmapped.
                if(_temp[1].Equals(((ComboBoxTag)_cmb.Tag).label))
                {
                    _cmb.SelectedIndex = i;
                    return;
                }
            }

            _cmb.SelectedIndex = 0;
        }
        #endregion




        #region ▶ Methods (Log ContextMenu - Copy, Save, Delete, Cell Selection)
        /// <summary>
        /// ListView에 로그 추가
        /// </summary>
        /// <param name="_message"></param>
        private void AddLog(string _message)
        {
            try
            {
                ListViewLog log = new ListViewLog();
                log.logDateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                log.logMessage = _message;
                // A general message has no row, so ToString shows only time and text, and
                // ExcelCellSelection ignores the entry.
                log.logExcelRow = string.Empty;
                log.logExcelColumn = string.Empty;
                log.logHeaderCaption = string.Empty;
                log.logComboBoxLabel = string.Empty;
                listViewLog.Items.Add(log);
                // Keeps the newest entry visible after each add.
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                // A failure while logging is shown in a message box and not rethrown.
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// ListView에 유효성 관련 로그 추가
        /// </summary>
        /// <param name="_type"></param>
        /// <param name="_rowIndex"></param>
        /// <param name="_cmb"></param>
        private void AddLog(ImportErrorType _type, int _rowIndex, MjComboBox _cmb = null, string _msg = "")
        {
            try
            {
                string _message = string.Empty;
                switch (_type)
                {
                    // DUPLICATION, TYPE_CASTING and a DATA message with a combobox all read the
                    // combobox's Tag label to name the field.
                    case ImportErrorType.DUPLICATION: _message = string.Format(Properties.Resources.Str04519, ((ComboBoxTag)_cmb.Tag).label); break;
                    case ImportErrorType.DATA:
                        // DATA without a combobox uses a generic message; extra text from the
                        // caller, such as m_dbObject's validation message, is added on a new line.
                        if (_cmb != null) _message = string.Format(Properties.Resources.Str04396, ((ComboBoxTag)_cmb.Tag).label); else _message = Properties.Resources.Str04494;
                        if (_msg != null && _msg != "") _message += string.Format("\n{0}", _msg);
                        break;
                    case ImportErrorType.TYPE_CASTING: _message = string.Format(Properties.Resources.Str04400, ((ComboBoxTag)_cmb.Tag).label); break;
                    case ImportErrorType.DB_UPDATE: _message = Properties.Resources.Str04427; break;
                    case ImportErrorType.DB_INSERT: _message = Properties.Resources.Str04397; break;
                    case ImportErrorType.ETC: _message = _msg; break;
                    case ImportErrorType.BELONGOFFICES: _message = Properties.Resources.Str04523; break;
                }

                ListViewLog log = new ListViewLog();
                log.logDateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                log.logMessage = _message;
                // Callers pass a zero-based grid row and it is stored one-based, so grid row 4 is
                // logged as "5" and ExcelCellSelection turns it back into 4.
                log.logExcelRow = (_rowIndex + 1).ToString();
                log.logExcelColumn = _cmb == null ? string.Empty : ((ComboBoxTag)_cmb.Tag).label;
                log.logHeaderCaption = _cmb == null ? string.Empty : ((ComboBoxTag)_cmb.Tag).label;
                log.logComboBoxLabel = _cmb == null ? string.Empty : ((ComboBoxTag)_cmb.Tag).label;
                listViewLog.Items.Add(log);
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// Log ListView에 표시된 로그 전체/선택 Copy - Clipboard
        /// </summary>
        /// <param name="_isSelectAll"></param>
        private void CopyLog(bool _isSelectAll)
        {
            try
            {
                // An empty log list does nothing.
                if (listViewLog.Items.Count < 1) return;

                StringBuilder sb = new StringBuilder();
                // Lines use ListViewLog.ToString, the same format SaveLog writes.
                if (_isSelectAll) foreach (ListViewLog i in listViewLog.Items) sb.AppendLine(i.ToString());
                else foreach (ListViewLog i in listViewLog.SelectedItems) sb.AppendLine(i.ToString());
                Clipboard.SetText(sb.ToString());
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// Log ListView에 표시된 로그 전체/선택 Save - txt File
        /// </summary>
        /// <param name="_isSelectAll"></param>
        private void SaveLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1) return;

                // The save dialog always opens on the desktop and offers only .txt files.
                Microsoft.Win32.SaveFileDialog dlgTemp = new Microsoft.Win32.SaveFileDialog();
                dlgTemp.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                dlgTemp.Title = Properties.Resources.Str04402;
                dlgTemp.DefaultExt = ".txt";
                dlgTemp.Filter = "Text (*.txt)|*.txt;";
                Nullable<bool> result = dlgTemp.ShowDialog();
                if (result == false || result == null) return;

                // The file is opened for appending in UTF-8, so saving to an existing file adds
                // lines after its content.
                var streamTemp = new System.IO.StreamWriter(dlgTemp.FileName, true, UTF8Encoding.UTF8);
                if (_isSelectAll) foreach (ListViewLog i in listViewLog.Items) streamTemp.WriteLine(i.ToString());
                else foreach (ListViewLog i in listViewLog.SelectedItems) streamTemp.WriteLine(i.ToString());
                streamTemp.Close();
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// Log ListView에 표시된 로그 전체/선택 Delete
        /// </summary>
        private void DeleteLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1) return;
                // Asks before deleting, with one prompt for all entries and another for the
                // selection.
                if (MsgBox.ShowYesNo(_isSelectAll ? Properties.Resources.Str04404 : Properties.Resources.Str04405) != MessageBoxResult.Yes) return;

                // The selection is copied to an array first, because removing items changes
                // SelectedItems during the loop.
                if (_isSelectAll) listViewLog.Items.Clear();
                else foreach (var item in listViewLog.SelectedItems.Cast<object>().ToArray()) listViewLog.Items.Remove(item);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 선택한 Log에 해당하는 Excel Cell 포커싱
        /// </summary>
        /// <param name="_log"></param>
        private void ExcelCellSelection(ListViewLog _log)
        {
            try
            {
                // General messages carry no row and are ignored; a null _log ends in the catch
                // block's message box.
                if (_log.logExcelRow == string.Empty) return;

                int _row;
                int _column;
                if (!int.TryParse(_log.logExcelRow, out _row)) return;
                // logExcelColumn holds a label, so this parse normally fails and column 0 is used.
                if (!int.TryParse(_log.logExcelColumn, out _column)) _column = 0;

                // Rows beyond the visible count are ignored; the one-based row becomes a
                // zero-based row handle, so "5" focuses handle 4.
                if (_row > dataGridExcel.VisibleRowCount || _column > dataGridExcel.Columns.Count ) return;
                dataGridExcel.View.FocusedRowHandle = System.Convert.ToInt32(_row - 1);
                dataGridExcel.CurrentColumn = dataGridExcel.Columns[_column];
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }
        #endregion




        #region ▶ Methods (Valid Data Import)

        /// <summary>
        /// 컨트롤에 입력한 정보가 유효한지 확인해주는 메서드
        /// </summary>
        /// <returns></returns>
        private bool IsValidControl()
        {
            // Stops at the first failing check, each showing its own message; IsValidRange has to
            // pass for m_fromIndex and m_toIndex to hold the range shown in the confirmation.
            if (!IsValidExcelFile()) return false;
            if (!IsValidRange()) return false;
            if (!IsValidCompareComboBox()) return false;
            if (!IsValidBaseComboBox()) return false;
            return true;
        }

        /// <summary>
        /// Path confirm & ExcelSheet 불러와졌는 지 유효성 확인
        /// </summary>
        /// <returns></returns>
        private bool IsValidExcelFile()
        {
            // Needs an existing file on disk, not just any text in the path box.
            if (txtPath.Text == null || txtPath.Text == string.Empty || !System.IO.File.Exists(txtPath.Text))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04392);
                return false;
            }

            // A loaded sheet is also required, so a path typed in without a refresh is rejected.
            if (cmbSheet == null || cmbSheet.SelectedItem == null) 
            {
                MsgBox.ShowInformation(Properties.Resources.Str04403);
                return false;
            }
            return true;
        }

        /// <summary>
        /// From, To checkbox and from, to inputbox's variable confirm
        /// </summary>
        /// <returns></returns>
        private bool IsValidRange()
        {
            // Unchecked means every visible row: with 250 rows the range is 1 to 250.
            if (chkRange.IsChecked == null || chkRange.IsChecked == false)
            { m_fromIndex = 1; m_toIndex = dataGridExcel.VisibleRowCount; return true; }

            // Both bounds must lie in 1..VisibleRowCount and From must not exceed To, so 5 to 3 is
            // rejected while 4 to 4 imports one row.
            m_fromIndex = (int)txtFrom.Value;
            m_toIndex = (int)txtTo.Value;
            if (m_fromIndex < 1 || m_fromIndex > dataGridExcel.VisibleRowCount)
            { MsgBox.ShowInformation(Properties.Resources.Str04406); return false; }
            if (m_toIndex < 1 || m_toIndex > dataGridExcel.VisibleRowCount)
            { MsgBox.ShowInformation(Properties.Resources.Str04409); return false; }
            if (m_fromIndex > m_toIndex)
            { MsgBox.ShowInformation(Properties.Resources.Str04410); return false; }
            return true;
        }

        /// <summary>
        /// 비교대상으로 선택한 항목과 선택한 항목에 따른 연동항목이 선택되었는 지 확인
        /// </summary>
        /// <returns></returns>
        private bool IsValidCompareComboBox()
        {
            // Choices 0, 1 and 2 compare by code, name and ssn; the chosen field must be mapped
            // because DataImport looks employees up by it.
            switch (cmbCompare.SelectedIndex)
            {
                //비교대상에서 코드를 선택한 경우 코드항목이 선택되어있는 지 확인
                case 0:
                    if (cmbCode.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04516);
                        return false;
                    }
                    break;
                //비교대상에서 이름을 선택한 경우 이름항목이 선택되어있는 지 확인
                case 1:
                    if (cmbName.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04521);
                        return false;
                    }
                    break;
                case 2:
                    if (cmbSsn.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04517);
                        return false;
                    }
                    break;
            }

            //비교대상이 코드가 아닌데 코드항목을 설정한 경우
            if (cmbCode.SelectedIndex > 0 && cmbCompare.SelectedIndex != 0)
            {
                // A mapped code column is allowed only when comparing by code, so comparing by
                // name with code mapped is rejected.
                MsgBox.ShowInformation(Properties.Resources.Str04520 + "\n" + Properties.Resources.Str04518);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 필수항목 (name) 선택 확인
        /// </summary>
        /// <returns></returns>
        private bool IsValidBaseComboBox()
        {
            // Name must be mapped whatever the compare choice.
            if (cmbName.SelectedIndex == 0) 
            {
                MsgBox.ShowInformation(Properties.Resources.Str04522);
                return false;
            }
            return true;
        }


        /// <summary>
        /// Excel Data 유효성 검사
        /// </summary>
        /// <returns></returns>
        private bool IsValidExcelData()
        {
            AddLog(Properties.Resources.Str04390);

            // MakeDataTable and the name check end validation at once; the later checks all run
            // even after a failure so that each one logs its rows. IsValidEtcData must come before
            // IsValidDataType, which reads the hidden value it stores in m_dtImport.
            if (!MakeDataTable()) return false;
            if (!IsValidBaseData()) return false;
            bool _flag = true;
            if (!IsValidCompareData()) _flag = false;
            if (!IsValidForeignKeyData()) _flag = false;
            if (!IsValidEtcData()) _flag = false;
            if (!IsValidDataType()) _flag = false;

            AddLog(Properties.Resources.Str04388);
            return _flag;
        }

        /// <summary>
        /// Excel Data 유효성 검사를 위한 DataTable 초기화
        /// </summary>
        /// <returns></returns>
        private bool MakeDataTable()
        {
            // Loads the table shape into m_dtImport through m_dbObject with the argument "-1",
            // then calls GetNewRow once per selected row; later loops index m_dtImport.Rows in
            // that order.
            if (!m_dbObject.LoadDataTable(out m_dtImport, "-1")) return false;
            for (int i = m_fromIndex; i <= m_toIndex; i++) m_dbObject.GetNewRow(m_dtImport);
            return true;
        }

        /// <summary>
        /// 필수항목 (name) 공백 확인
        /// </summary>
        /// <returns></returns>
        private bool IsValidBaseData()
        {
            bool _flag = true;
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                // The name cell's text with trailing spaces removed must not be empty; a blank
                // name is logged at its row under the DUPLICATION message type.
                if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[(int)cmbName.SelectedValue]).ToString().TrimEnd().Equals(string.Empty))
                { _flag = false; AddLog(ImportErrorType.DUPLICATION, i, cmbName); }
            }
            return _flag;
        }

        /// <summary>
        /// 비교 대상 Data에 대한 중복항목 / DB_code 확인    (empl_no 는 없을 수 있으므로 중복은 확인하지않음)
        /// </summary>
        /// <returns></returns>
        private bool IsValidCompareData()
        {
            bool _flag = true;
            MjComboBox _cmb = null;
            List<string> list;

            //비교대상항목 선택
            switch (cmbCompare.SelectedIndex)
            {
                // The combobox for the compare choice; its column must be filled and unique within
                // the range.
                case 0: _cmb = cmbCode; break;
                case 1: _cmb = cmbName; break;
                case 2: _cmb = cmbSsn; break;
            }

            list = new List<string>();
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                // Blank text after TrimEnd and repeated values both fail; repeats are compared on
                // the untrimmed text, so "A1" and "A1 " count as different. Only the later
                // occurrences of a value are logged, not the first.
                string str = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[(int)_cmb.SelectedValue]).ToString();
                //공백 Data 또는 중복인 경우 false 반환

                if (str.TrimEnd().Equals(string.Empty) || list.Contains(str)) { _flag = false; AddLog(ImportErrorType.DUPLICATION, i, _cmb); }
                else list.Add(str);
            }

            return _flag;
        }

        //부모키가 있는 경우, 부모키가 존재하는 지 확인하는 메서드
        private bool IsValidForeignKeyData()
        {
            bool _flag = true;
            foreach (var i in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                if (i.SelectedIndex != 0)
                {
                    // Only ocode, scode and deptcode have parent tables; each mapped one is
                    // checked against offices, storehouses or depart.
                    switch (((ComboBoxTag)i.Tag).field)
                    {
                        //부모키가 있는 칼럼에 대해서만 엑셀파일 내 Cell의 부모키를 확인
                        case "ocode": if (!ForeignKeyCheck(cmbOcode, "code", "offices")) _flag = false; break;
                        case "scode": if (!ForeignKeyCheck(cmbScode, "code", "storehouses")) _flag = false; break;
                        case "deptcode": if (!ForeignKeyCheck(cmbDcode, "code", "depart")) _flag = false; break;
                        default: break;
                    }
                }
            }
            return _flag;
        }

        private bool ForeignKeyCheck(MjComboBox _cmb, string _selectField, string _table)
        {
            bool _flag = true;
            // Reads every parent key once and keeps its text form for the row comparisons below.
            string strQuery = string.Format("SELECT {0} FROM {1}", _selectField, _table);
            var dt = GVar.Db.GetDataTable(strQuery);

            List<string> list = new List<string>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string str = dt.Rows[i][_selectField].ToString();
                list.Add(str);
            }

            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                string str = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[(int)_cmb.SelectedValue]).ToString();
                // A cell whose text matches no parent key is logged as a DATA error, including a
                // blank cell when no parent key is blank.
                if (!list.Contains(str)) { _flag = false; AddLog(ImportErrorType.DATA, i, _cmb); }
            }
            return _flag;
        }

        /// <summary>
        /// 기타 제약 조건 확인
        /// </summary>
        /// <returns></returns>
        private bool IsValidEtcData()
        {
            bool _flag = true;
            foreach (var i in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                if (i.SelectedIndex != 0)
                {
                    // Only the hidden field has an extra rule here.
                    switch (((ComboBoxTag)i.Tag).field)
                    {
                        //자료숨김 필드 - 0, 1 valid 확인
                        case "hidden":
                            if (!IsValidHidden()) _flag = false;
                            break;
                        default: break;
                    }
                }
            }
            return _flag;
        }

        private bool IsValidHidden()
        {
            bool _flag = true;
            // i walks m_dtImport rows from 0 while j walks grid rows from m_fromIndex - 1; the
            // loop ends on j, and both advance together.
            int j = m_fromIndex - 1;
            for (int i = 0; j < m_toIndex; i++)
            {
                bool _isValid = true;
                string _str = dataGridExcel.GetCellValue(j, dataGridExcel.Columns[(int)cmbHidden.SelectedValue]).ToString();
                int _temp;
                // Accepts the integers 0 and 1 or two resource words mapped to 0 and 1; "1" stores
                // 1, while "2" or any other text is logged and leaves the row's hidden value
                // untouched.
                if (int.TryParse(_str, out _temp))
                {
                    if (_temp < 0 || _temp > 1) _isValid = false;
                }
                else if (_str.Equals(Properties.Resources.Str04495)) _temp = 0;
                else if (_str.Equals(Properties.Resources.Str04496)) _temp = 1;
                else _isValid = false;

                if(!_isValid) { _flag = false; AddLog(ImportErrorType.DATA, j, cmbHidden); } 
                else m_dtImport.Rows[i]["hidden"] = _temp;
                j++;
            }
            return _flag;
        }

        /// <summary>
        /// type casting 가능 여부 파악
        /// </summary>
        /// <returns></returns>
        private bool IsValidDataType()
        {
            bool _flag = true;
            int j = m_fromIndex - 1;
            for (int i = 0; j < m_toIndex; i++)
            {
                // Row i of m_dtImport takes grid row j for each mapped field; hidden is read from
                // the row because IsValidHidden already converted it.
                var row = m_dtImport.Rows[i];
                foreach (var cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
                {
                    if (cmb.SelectedIndex != 0)
                    {
                        var dc = m_dtImport.Columns[((ComboBoxTag)cmb.Tag).field];

                        object value;
                        if (cmb == cmbHidden) value = row[dc];
                        else value = dataGridExcel.GetCellValue(j, dataGridExcel.Columns[(int)cmb.SelectedValue]);

                        // TableBase decides whether the value fits the column type; a failing
                        // value is logged and not assigned, and the other fields are still
                        // checked.
                        if (!TableBase.IsValidDataType(dc, value)) { _flag = false; AddLog(ImportErrorType.TYPE_CASTING, j, cmb); }
                        else
                        {
                            TableBase.ChangedAssign(row, ((ComboBoxTag)cmb.Tag).field, value);
                            // Once scode is assigned, the pair with row["ocode"] must exist in
                            // office_x_storehouse; ocode holds an imported value at this point
                            // only if the ocode combobox came earlier in the enumeration.
                            if(((ComboBoxTag)cmb.Tag).field == "scode"&& !StoreshouseCheck(row)) { _flag = false; AddLog(ImportErrorType.BELONGOFFICES, j, cmb); }
                        }
                    }
                }
                j++;
            }
            return _flag;
        }

        //창고가 해당 영업점에 속해 있는 지 확인
        private bool StoreshouseCheck(DataRow row)
        {
            string strCondition = string.Empty;
            // Both codes pass through GMod.ConvertToInt and go into the condition as numbers; a
            // count of zero means the storehouse is not linked to that office.
            strCondition = " ocode = " + GMod.ConvertToInt(row["ocode"].ToString());
            strCondition += " AND scode = " + GMod.ConvertToInt(row["scode"].ToString());

            if (GVar.Db.GetRowCount("office_x_storehouse", strCondition) <= 0) return false;
            return true;
        }
        #endregion








        #region ▶ Methods (DataImport)
        private bool DataImport()
        {
            int _importCount = 0;
            //import Data에 대해 DB Data와 비교했을 때 중복인 항목 있는 지 확인 - overwrite behavior = 1일때만 사용
            bool[] isExist = new bool[m_dtImport.Rows.Count];
            // count indexes isExist and is also the offset from m_fromIndex used for log rows.
            int count = 0;
            bool flag = false;
            foreach (DataRow dt in m_dtImport.Rows)
            {
                string str = string.Empty;
                // Picks the lookup column from the compare choice; flag marks code, whose value is
                // written unquoted.
                switch (cmbCompare.SelectedIndex)
                {
                    case 0:
                        str = ((ComboBoxTag)cmbCode.Tag).field;
                        flag = true;
                        break;
                    case 1:
                        str = ((ComboBoxTag)cmbName.Tag).field;
                        flag = false;
                        break;
                    case 2:
                        str = ((ComboBoxTag)cmbSsn.Tag).field;
                        flag = false;
                        break;
                    default:
                        break;
                }
                // Only a code comparison builds an unquoted literal. Name and ssn are quoted and
                // escaped with AddSlashes, so a value such as O'Neil stays inside the string.
                string strQuery = string.Empty;
                //str dataType에 string 형식도 존재하기 때문에 ''로 묶어줌
                if (flag) strQuery = string.Format("SELECT * FROM employees WHERE {0} = {1}", str, dt[str]);
                else strQuery = string.Format("SELECT * FROM employees WHERE {0} = '{1}'", str, GVar.Db.AddSlashes(dt[str]));
                // The first matching employee is taken as the existing record; null means no
                // match.
                var d = GVar.Db.GetDataRow(strQuery);

                // Log rows are m_fromIndex + count - 1 zero-based, so with m_fromIndex 3 the
                // second row (count 1) is shown as row 4.
                isExist[count] = true;
                // A null lookup means the row is new. A match whose code is "1" is logged and
                // skipped, and _importCount does not move forward for it.
                if (d == null) { isExist[count] = false; }
                //system계정은 변경할 수 없음
                else if (d["code"].ToString() == "1") { dt["code"] = d["code"]; AddLog(ImportErrorType.ETC, m_fromIndex + count - 1, null, Properties.Resources.Str04525); count++; continue; }

                //중복인 경우 원본 가져오기
                if (isExist[count] && cmbOverwrite.SelectedIndex == 1)
                {
                    //code 유지
                    dt["code"] = d["code"];

                    //건/값을 바꿨나 확인
                    bool _flag2 = false;
                    // Each mapped imported value is written into the database row d, and _flag2
                    // turns true when ChangedAssign reports any difference. This runs only while
                    // the import row is not already Modified.
                    if (dt.RowState != DataRowState.Modified)
                    {
                        foreach (var cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
                        {
                            if (cmb.SelectedIndex != 0 && TableBase.ChangedAssign(d, ((ComboBoxTag)cmb.Tag).field, dt[((ComboBoxTag)cmb.Tag).field].ToString())) _flag2 = true;
                        }
                    }
                    //건/값이 바뀌는 경우
                    if (_flag2)
                    {
                        //원본을 가져옴
                        foreach (DataColumn dc in d.Table.Columns)
                        {
                            //값이 바뀌는 경우 DataRow의 RowState는 modified로 바뀜
                            TableBase.ChangedAssign(dt, dc.ColumnName, d[dc.ColumnName]);
                        }
                    }
                    //건/값이 modified 되지 않았어도 ref_cnt_*에 의존하는 항목(동기화 여부)을 trigger시키기 위해 fake modified 추가
                    dt.AcceptChanges();
                    // When values differed, d already held the imported values, so the copy leaves
                    // dt with database values in unmapped columns and imported ones in mapped
                    // columns. AcceptChanges followed by SetModified marks every overwritten row
                    // Modified, changed or not, so it is treated as an update.
                    dt.SetModified();
                    _importCount++;
                }
                //중복이 아닌 경우
                if (!isExist[count])
                {
                    // A matched row outside overwrite mode is neither counted here nor written by
                    // UpdateDBdata.
                    _importCount++;
                }
                count++;
            }

            //DBdata 업데이트 하기 전에 입력값 유효성 확인
            if (!IsValidInput(isExist)) return false;
            // Writes start only after every row has passed IsValidInput.
            if (!UpdateDBdata(isExist)) return false;
            return true;
        }

        private bool UpdateDBdata(bool[] isExist)
        {
            int cnt = 0;
            int count = 0;
            foreach (DataRow dt in m_dtImport.Rows)
            {
                // originCnt is m_fromIndex - 1 plus the rows already written; with m_fromIndex 3
                // and two rows written it is 4, logged as row 5. A non-empty ssn is passed through
                // Crypto.EncryptAES128 with GVar.CRYPT_KEY inside m_dtImport before its row is
                // written.
                int originCnt = m_fromIndex + cnt - 1;

                //ssn 암호화
                if (dt["ssn"].ToString() != null && dt["ssn"].ToString() != "") dt["ssn"] = Crypto.EncryptAES128(dt["ssn"].ToString(), GVar.CRYPT_KEY);

                //overwrite mode 확인
                if (isExist[count] && cmbOverwrite.SelectedIndex == 1 && dt["code"].ToString() != "1")
                {
                    // Matched rows in overwrite mode are updated, except the code "1" row; the
                    // first failed write stops the loop, and rows written before it are not undone
                    // here.
                    if (!DbUpdate(dt)) { AddLog(ImportErrorType.DB_UPDATE, originCnt); return false; }
                    cnt++;
                }
                //overwrite mode가 아닌 경우
                if (!isExist[count])
                {
                    // Unmatched rows are inserted; matched rows outside overwrite mode fall
                    // through both branches and are skipped.
                    if (!DbInsert(dt)) { AddLog(ImportErrorType.DB_INSERT, originCnt); return false; }
                    cnt++;
                }
                count++;
            }
            // Reports cnt, the number of rows inserted or updated.
            MsgBox.ShowInformation(string.Format(Properties.Resources.Str04524, cnt), GMod.GetApplicationProductName());
            return true;
        }

        private bool IsValidInput(bool[] isExist)
        {
            int count = 0;
            string message = null;
            string errField = null;
            MjComboBox _cmb = null;
            // eMode tells m_dbObject whether the row is checked as an edit of an existing record
            // or as a new one.
            SaveMode eMode = SaveMode.NONE;
            foreach (DataRow dt in m_dtImport.Rows)
            {
                //불러온 유효파일 중 중복을 허용하지 않고 update해야 하는 행은 유효성 검사하지 않음
                if (isExist[count] && cmbOverwrite.SelectedIndex == 1) eMode = SaveMode.EDIT;
                else eMode = SaveMode.NONE;
                // A row is checked when it is new or when overwrite is not 0, and never when its
                // code is "1"; matched rows in overwrite mode 1 are checked as EDIT, the rest as
                // NONE.
                if ((!isExist[count] || cmbOverwrite.SelectedIndex != 0) && dt["code"].ToString() != "1")
                {
                    //trigger 실행 인자 명시
                    if (!m_dbObject.IsValidInput(eMode, dt))
                    {
                        //err message
                        message = m_dbObject.LastInvalidErrMessage;
                        // m_dbObject exposes the last failure's message and field; the field is
                        // matched against each combobox's Tag field to point the log at that
                        // column, and with no match the log names no column.
                        errField = m_dbObject.LastInvalidErrField;

                        //err field 확인
                        if (errField != null && errField != "")
                        {
                            foreach (var i in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
                            {
                                if (errField.ToString().Equals(((ComboBoxTag)i.Tag).field)) { _cmb = i; break; }
                            }
                        }
                        //err list에 필드 표시 및 진행정보 텍스트 수정
                        AddLog(ImportErrorType.DATA, m_fromIndex - 1 + count, _cmb, message);

                        // Validation stops at the first invalid row, so only that row is logged
                        // and nothing is written.
                        return false;
                    }
                }
                count++;
            }
            return true;
        }


        /// <summary>
        /// 없는 건 insert
        /// </summary>
        /// <param name="_row"></param>
        /// <returns></returns>
        private bool DbInsert(DataRow _row)
        {
            // New rows record the logged-in user as creator and updater.
            TableBase.ChangedAssign(_row, "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(_row, "data_updater", GVar.LoginUser.UserCode);
            // An empty ocode takes the logged-in user's office code before the insert.
            if (_row["ocode"].ToString() == "" || _row["ocode"].ToString() == null) TableBase.ChangedAssign(_row, "ocode", GVar.LoginUser.OfficeCode);
            if (!m_dbObject.InsertRow(_row)) return false;
            return true;
        }

        /// <summary>
        /// 있는 건 override하도록 수정
        /// </summary>
        /// <param name="_row"></param>
        /// <returns></returns>
        private bool DbUpdate(DataRow _row)
        {
            // Only data_updater is stamped before UpdateRow writes the merged row.
            TableBase.ChangedAssign(_row, "data_updater", GVar.LoginUser.UserCode);
            return m_dbObject.UpdateRow(_row);
        }
        #endregion
    }
}
