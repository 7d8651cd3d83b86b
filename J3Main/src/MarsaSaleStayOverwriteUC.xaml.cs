/*
 * Loads the marsa_sale_stay rows whose midx is among the ids given to the constructor, reads one
 * sheet of an Excel workbook through OLE DB, and writes mapped database values back into that
 * workbook through Excel interop. Opening a file lists its sheets and loads the first one. The
 * user then picks two spreadsheet columns and two database columns that together identify a row,
 * and maps spreadsheet columns to database fields with the field combo boxes. The overwrite button
 * validates these choices and builds m_exportTable from the spreadsheet rows in range that match a
 * loaded row. It then writes each mapped cell of those rows and saves the workbook. Progress and
 * errors are appended to the log list view.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using Microsoft.Win32;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using Excel = Microsoft.Office.Interop.Excel;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class MarsaSaleStayOverwriteUC : MdiChildCommon
    {
        /// <summary>
        /// Form settings loaded in the constructor; its ID also prefixes the keys of the two grid
        /// configs, so both grids' layouts are stored under this form.
        /// </summary>
        private IConfigManager m_cfgForm          = null;
        private IConfigManager m_cfgGrid_Excel     = null;
        private IConfigManager m_cfgGrid_SaleStay = null;

        /// <summary>
        /// Rows read from marsa_sale_stay by LoadSaleStay; IsValidExcelData searches this table
        /// with DataTable.Select to find the row matching each spreadsheet row.
        /// </summary>
        private DataTable m_saleStayTable         = null;
        /// <summary>
        /// Whole contents of the selected sheet as read by OLE DB, bound to dataGridExcel; replaced
        /// (and the old table disposed) each time a sheet is loaded.
        /// </summary>
        private DataTable m_excelTable            = null;
        /// <summary>
        /// Matched rows built by IsValidExcelData: one string column per spreadsheet column plus an
        /// int "rowIndex" holding the 1-based data row, consumed by DataOverwrite.
        /// </summary>
        private DataTable m_exportTable           = null;

        /// <summary>
        /// 1-based, inclusive data-row range set by IsValidRange; both ends are within
        /// 1..VisibleRowCount and from is never above to once validation passes.
        /// </summary>
        private int m_fromIndex = 0;
        private int m_toIndex = 0;

        /// <summary>
        /// Ids used in the IN list of LoadSaleStay; a null or empty array makes the window close on
        /// load.
        /// </summary>
        private int[] m_midxs = null;

        /// <summary>
        /// Full path of the text log file, set by LogFileEdit just before each overwrite run.
        /// </summary>
        string m_sLogFileName = string.Empty;

        /// <summary>
        /// Only fetches configuration and stores the ids; grids and combo boxes are set up later in
        /// the Loaded handler, and data is fetched after the first render.
        /// </summary>
        public MarsaSaleStayOverwriteUC(int[] _midxs)
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);

            m_cfgGrid_Excel = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Excel");
            m_cfgGrid_SaleStay = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_SaleStay");

            m_midxs = _midxs;
        }

        #region event 처리 함수..

        /// <summary>
        /// Runs the shared load routine first and closes the window if it fails, so InitControls
        /// never runs on a form whose settings could not be applied.
        /// </summary>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }

            // Without ids there is nothing to match against, so the user is told and the window
            // closes before any control is initialised.
            if (m_midxs == null || m_midxs.Length == 0)
            {
                MsgBox.ShowInformation("대기매출정보가 없습니다.");
                Close();
                return;
            }

            InitControls();
        }

        /// <summary>
        /// Saves form settings and the sale-stay grid layout; the Excel grid's layout is not saved
        /// here.
        /// </summary>
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGridSaleStay.MjSaveLayout();
        }

        /// <summary>
        /// F2 opens a file and F5 reloads sheets, both only without modifiers and by clicking the
        /// buttons, so the same handlers and checks run as with the mouse.
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnOpen);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnRefresh);
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Loads the database rows after the window is drawn, behind a one-step progress dialog;
        /// the same empty-id guard as in Loaded stops the query from running with an empty IN list.
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            if (m_midxs == null || m_midxs.Length == 0) return;

            // Progress 화면
            ProgressDialog dlg = new ProgressDialog();
            dlg.Show(Owner, "대기매출 불러오는 중...", 1);

            LoadSaleStay(m_midxs);

            dlg.Increase();
            dlg.Close();
        }

        /// <summary>
        /// A file that is picked and exists triggers a refresh, which lists its sheets and loads
        /// the first one.
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            if (OpenFile())
            {
                ControlsUtil.PerformClick(btnRefresh);
            }
        }

        /// <summary>
        /// Lists sheets and then loads the selected one; either failure clears path, sheet list,
        /// grid and mappings through ResetControls, and the wait cursor is restored on every path.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;

            if (!InitExcelSheet())
            {
                ResetControls();
                Cursor = Cursors.Arrow;
                return;
            }

            if (!LoadExcelSheet()) ResetControls();

            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Sequence is fixed: control checks (which also set the row range), user confirmation,
        /// building m_exportTable, naming the log file, then writing the workbook. Any failure
        /// before the write returns without touching the file.
        /// </summary>
        private void btnOverwrite_Click(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;

            if (!IsValidControls())
            {
                Cursor = Cursors.Arrow;
                return;
            }

            // Row count is inclusive: rows 2 to 10 give 10 - 2 + 1 = 9 rows in the prompt.
            string sMsg = $"[{m_fromIndex}]행부터 [{m_toIndex}]행까지 총[{m_toIndex - m_fromIndex + 1}]행에 덮어쓰기를 실행하시겠습니까?";
            sMsg = Properties.Resources.Str04380 + "\n\n" +
                   Properties.Resources.Str04381 + "\n\n" +
                   Properties.Resources.Str04382 + "\n\n" +
                   Properties.Resources.Str04383 + "\n\n" +
                   "항상 백업후 [덮어쓰기]를 하시고, 문제 발생 시 백업한 엑셀파일로 복원하시기 바랍니다." + sMsg;
            
            if(MsgBox.ShowYesNo(sMsg, "") != MessageBoxResult.Yes)
            {
                Cursor = Cursors.Arrow;
                return;
            }
            
            AddLog(Properties.Resources.Str04390);

            // Builds m_exportTable; false means no spreadsheet row in range matched a loaded row,
            // and nothing is written.
            if (!IsValidExcelData())
            {
                Cursor = Cursors.Arrow;
                AddLog(Properties.Resources.Str04388);

                MsgBox.ShowInformation(Properties.Resources.Str04385, GMod.GetApplicationProductName());
                return;
            }

            AddLog(Properties.Resources.Str04388);

            // Sets m_sLogFileName from the current path before any writing starts.
            LogFileEdit();

            AddLog("[덮어쓰기 시작]");
            
            // Per-cell write failures are only logged inside DataOverwrite; this message appears
            // only when opening, writing or saving as a whole throws.
            if (!DataOverwrite())
            {
                MsgBox.ShowInformation("덮어쓰기 중 오류가 발생하였습니다.\n로그를 확인해주세요.", GMod.GetApplicationProductName());
            }
            Cursor = Cursors.Arrow;

            AddLog("[덮어쓰기 종료]");
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.PerformClick(btnOpen);
        }

        /// <summary>
        /// Enter on an empty path opens the file dialog; with text, MyMoveFocus decides whether the
        /// key moves focus and is consumed; otherwise focus is put back on the path box.
        /// </summary>
        private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (txtPath.Text == string.Empty && e.Key == Key.Return) ControlsUtil.PerformClick(btnOpen);

            if (txtPath.Text != string.Empty && ControlsUtil.MyMoveFocus(sender, e))
            {
                e.Handled = true;
                return;
            }

            txtPath.Focus();
        }

        private void chkRange_Click(object sender, RoutedEventArgs e)
        {
            if (chkRange.IsChecked == true)
            {
                txtFrom.IsEnabled = true;
                txtTo.IsEnabled = true;
            }
            else
            {
                txtFrom.IsEnabled = false;
                txtTo.IsEnabled = false;
            }
        }

        /// <summary>
        /// RemovedItems is empty when a sheet becomes selected after the list was cleared, as in
        /// InitExcelSheet; skipping that case avoids a second load, since btnRefresh loads the
        /// sheet itself right after.
        /// </summary>
        private void cmbSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            if (cmbSheet == null) return;
            if (cmbSheet.SelectedItem == null) return;

            if (!LoadExcelSheet())
            {
                ResetControls();
                return;
            }
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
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

        /// <summary>
        /// Enter jumps to the grid cell of the focused log entry; Ctrl+A, Ctrl+C and Ctrl+S act on
        /// the list; Delete removes the selected entries after confirmation.
        /// </summary>
        private void listViewLog_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    ExcelCellSelection((ListViewLog)listViewLog.SelectedItem);
                    break;
                case Key.A:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                        listViewLog.SelectAll();
                    break;
                case Key.C:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                        CopyLog(false);
                    break;
                case Key.S:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                        SaveLog(false);
                    break;
                case Key.Delete:
                    DeleteLog(false);
                    break;
            }
        }

        /// <summary>
        /// The clicked element inside an item carries that item's ListViewLog as DataContext, so
        /// clicks on anything else (such as the header) are ignored.
        /// </summary>
        private void listViewLog_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            object originalSource = e.OriginalSource;
            FrameworkElement element = (FrameworkElement)originalSource;

            if (element.DataContext is ListViewLog log)
            {
                ExcelCellSelection(log);
            }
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

        #endregion

        #region Log Function

        /// <summary>
        /// Plain text entry with no grid position, so ExcelCellSelection returns at once for it;
        /// the list then scrolls to the new last item so the latest entry stays visible.
        /// </summary>
        private void AddLog(string _message)
        {
            try
            {
                ListViewLog log = new ListViewLog();
                log.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                log.logMessage = _message;
                log.logExcelRow = string.Empty;
                log.logExcelColumn = string.Empty;
                log.logHeaderCaption = string.Empty;
                log.logComboBoxLabel = string.Empty;
                listViewLog.Items.Add(log);
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        private void AddLog(ImportErrorType _type, int _rowIndex, MjComboBox _cmb = null)
        {
            try
            {
                string sMsg = "";
                switch (_type)
                {
                    case ImportErrorType.DUPLICATION:
                        sMsg = string.Format(Properties.Resources.Str04401, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.DATA:
                        sMsg = string.Format(Properties.Resources.Str04396, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.TYPE_CASTING:
                        sMsg = string.Format(Properties.Resources.Str04400, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.DB_UPDATE:
                        sMsg = Properties.Resources.Str04427;
                        break;
                    case ImportErrorType.DB_INSERT:
                        sMsg = Properties.Resources.Str04397;
                        break;
                    case ImportErrorType.CLOSING_DATA:
                        sMsg = string.Format(Properties.Resources.Str04398, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.HIDDEN:
                        sMsg = Properties.Resources.Str09002;
                        break;
                }

                ListViewLog log = new ListViewLog();
                log.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                log.logMessage = sMsg;
                log.logExcelRow = (_rowIndex + 1).ToString();
                log.logExcelColumn = _cmb == null ? string.Empty : (_cmb.SelectedIndex - 1).ToString();
                // The combo index minus one is used as the grid column index; this works because
                // FillComboBoxItems puts "*" first and then the items in grid column order.
                log.logHeaderCaption = _cmb == null ? string.Empty : dataGridExcel.Columns[_cmb.SelectedIndex - 1].HeaderCaption.ToString();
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
        /// True copies every entry, false only the selected ones; each line is the entry's ToString
        /// form.
        /// </summary>
        private void CopyLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1) return;

                StringBuilder sb = new StringBuilder();

                if (_isSelectAll)
                {
                    foreach (ListViewLog log in listViewLog.Items)
                    {
                        sb.AppendLine(log.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog log in listViewLog.SelectedItems)
                    {
                        sb.AppendLine(log.ToString());
                    }
                }

                Clipboard.SetText(sb.ToString());
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// True writes all entries, false only the selected ones, to a file chosen by the user.
        /// </summary>
        private void SaveLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1) return;

                SaveFileDialog sfd = new SaveFileDialog();
                sfd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                sfd.Title = Properties.Resources.Str04402;
                sfd.DefaultExt = ".txt";
                sfd.Filter = "Text (*.txt)|*.txt;";

                if (sfd.ShowDialog() != true) return;

                // Opens in append mode, so choosing an existing file adds lines at its end instead
                // of replacing it.
                StreamWriter file = new StreamWriter(sfd.FileName, true, Encoding.UTF8);

                if (_isSelectAll)
                {
                    foreach (ListViewLog log in listViewLog.Items)
                    {
                        file.WriteLine(log.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog log in listViewLog.SelectedItems)
                    {
                        file.WriteLine(log.ToString());
                    }
                }

                file.Close();
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// True clears the whole list; false removes only the selected entries. Both ask for
        /// confirmation first.
        /// </summary>
        private void DeleteLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1) return;

                if (MsgBox.ShowYesNo(_isSelectAll ? Properties.Resources.Str04404 : Properties.Resources.Str04405) != MessageBoxResult.Yes) return;

                if (_isSelectAll)
                {
                    listViewLog.Items.Clear();
                    return;
                }

                // The selection is copied to an array first, because removing items changes
                // SelectedItems while it is being enumerated.
                foreach (ListViewLog log in listViewLog.SelectedItems.Cast<object>().ToArray())
                {
                    listViewLog.Items.Remove(log);
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// Moves the Excel grid's focus to the row and column stored in a log entry; entries
        /// without a row, or with a row that doesn't parse, are ignored, and a missing column falls
        /// back to column 0.
        /// </summary>
        private void ExcelCellSelection(ListViewLog _log)
        {
            try
            {
                if (_log.logExcelRow == string.Empty) return;

                int nRowIndex;
                if (!int.TryParse(_log.logExcelRow, out nRowIndex)) return;

                int nColIndex;
                if (!int.TryParse(_log.logExcelColumn, out nColIndex)) nColIndex = 0;

                // logExcelRow is 1-based, so row 5 becomes row handle 4 below; positions past the
                // grid's visible rows or columns are ignored.
                if (nRowIndex > dataGridExcel.VisibleRowCount || nColIndex > dataGridExcel.Columns.Count) return;

                dataGridExcel.View.FocusedRowHandle = Convert.ToInt32(nRowIndex - 1);
                dataGridExcel.CurrentColumn = dataGridExcel.Columns[nColIndex];
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        // 로그파일 생성
        private void LogFileEdit()
        {
            string s = string.Empty;
            string dbs_path = string.Empty;

            // Log folder is created under the current working directory, not the executable's
            // folder, if it does not exist yet.
            dbs_path = Directory.GetCurrentDirectory() + @"\DBS\" + "엑셀가져오기_로그";
            if (!Directory.Exists(dbs_path)) Directory.CreateDirectory(dbs_path);

            if (txtPath.Text.Length > 0)
            {
                // Takes the text after the last backslash and drops the extension:
                // "...\orders.xlsx" becomes "orders", giving a log name of the form
                // yyMMdd_HHmmss_orders.log.
                s = txtPath.Text.Substring(txtPath.Text.LastIndexOf("\\") + 1, txtPath.Text.Length - txtPath.Text.LastIndexOf("\\") - 1);
                s = s.Substring(0, s.LastIndexOf("."));
                m_sLogFileName = dbs_path + "\\" + DateTime.Now.ToString("yyMMdd_HHmmss_") + s + ".log";
            }
        }

        // 로그내용표시
        private void AddTextLog(string data_created)
        {
            File.AppendAllText(m_sLogFileName, DateTime.Parse(data_created).ToString("yyMMddHHmm") + Environment.NewLine);
        }

        #endregion

        #region Excel Functions
        /// <summary>
        /// Returns true only when a file was picked and still exists; it only sets txtPath, and
        /// reading the file is left to the refresh that follows.
        /// </summary>
        private bool OpenFile()
        {
            try
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                dlg.DefaultExt = ".xls";
                dlg.Filter = "Excel file|*.xls;*.xlsx;*.xlsm";

                if (dlg.ShowDialog() != true) return false;
                if (!File.Exists(dlg.FileName))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04393);
                    return false;
                }

                txtPath.Text = dlg.FileName;
                
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                
                ResetControls();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clears path, sheet list, grid and every field combo's items, then shows a row count of
        /// 0, so a later overwrite fails IsValidExcelFile until a file is loaded again.
        /// </summary>
        private void ResetControls()
        {
            txtPath.Text = string.Empty;
            cmbSheet.Items.Clear();
            dataGridExcel.ItemsSource = null;

            foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                cmb.ItemsSource = null;
            }

            RefreshDataCount();

            AddLog(Properties.Resources.Str04387);
        }

        /// <summary>
        /// Fills cmbSheet with pairs whose key is the OLE DB table name used in the SELECT and
        /// whose value is the sheet name shown and used to find the worksheet. Selects the first
        /// entry and returns false on a missing file, schema failure or exception.
        /// </summary>
        private bool InitExcelSheet()
        {
            OleDbConnection conn = null;

            try
            {
                if (txtPath.Text == null || txtPath.Text == string.Empty || !File.Exists(txtPath.Text))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04392 + " " + txtPath.Text);
                    return false;
                }
                
                conn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text));
                conn.Open();
                // Each sheet appears as a table here, as do names defined in the workbook; the
                // loop further down filters the second kind out.
                DataTable sheets = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

                if (sheets == null)
                {
                    conn.Close();
                    MsgBox.ShowInformation(Properties.Resources.Str04391);
                    return false;
                }

                cmbSheet.Items.Clear();
                // Value is shown in the list and Key is returned by SelectedValue, which
                // LoadExcelSheet puts into the SELECT statement.
                cmbSheet.DisplayMemberPath = "Value";
                cmbSheet.SelectedValuePath = "Key";

                Excel.Application excelApp;
                Excel.Workbook excelWorkbook;

                excelApp = null;
                excelWorkbook = null;

                List<string> listSheetName = new List<string>();

                // For these database user names the sheet names come from Excel itself instead of
                // the OLE DB schema, and every worksheet is listed, empty ones included.
                if (GVar.Db.DbUser.Equals("demo_user_a") ||
                    GVar.Db.DbUser.Contains("demo_user_b") ||
                    GVar.Db.DbUser.Contains("demo_user_c") ||
                    GVar.Db.DbUser.Contains("demo_user_d"))
                {
                    try
                    {
                        conn.Close();
                        excelApp = new Excel.Application();
                        excelWorkbook = excelApp.Workbooks.Open(txtPath.Text);

                        foreach (Excel.Worksheet excelSheetTemp in excelWorkbook.Worksheets)
                        {
                            listSheetName.Add(excelSheetTemp.Name);
                        }

                        for (int i = 0; i < listSheetName.Count; ++i)
                        {
                            // "Sheet1" is stored with key "Sheet1$", the table name OLE DB uses
                            // for a worksheet.
                            cmbSheet.Items.Add(new KeyValuePair<string, string>($"{listSheetName[i]}$", listSheetName[i]));
                        }

                        cmbSheet.SelectedIndex = 0;

                        // Close(true) asks Excel to save the workbook before quitting; the finally
                        // block releases both COM objects even if listing fails.
                        excelWorkbook.Close(true);
                        excelApp.Quit();
                    }
                    finally
                    {
                        ReleaseObject(excelWorkbook);
                        ReleaseObject(excelApp);
                    }
                }
                else
                {
                    // Table names are split at '$': anything after it naming a filter range or
                    // print titles, or a first part with those words or "DvListSource1", is
                    // skipped, and a sheet is listed only if a SELECT on it returns at least one
                    // row.
                    for (int i = 0; i < sheets.Rows.Count; ++i)
                    {
                        var table_name = sheets.Rows[i]["TABLE_NAME"].ToString();
                        var temp = table_name.Split('$');
                        if (temp.Length > 1 && (temp[1].Contains("FilterDatabase") || temp[1].Contains("Print_Titles")))
                        {
                            continue;
                        }

                        if (temp[0].Contains("DvListSource1") ||
                            temp[0].ToUpper().Contains("FILTERDATABASE") ||
                            temp[0].ToUpper().Contains("PRINT_TITLES"))
                        {
                            continue;
                        }
                        else
                        {
                            OleDbCommand cmd = new OleDbCommand("SELECT * FROM [" + sheets.Rows[i]["TABLE_NAME"].ToString() + "]", conn);
                            OleDbDataReader reader = cmd.ExecuteReader();

                            // Display name drops apostrophes and surrounding spaces, since table
                            // names of sheets with spaces or special characters come wrapped in
                            // quotes.
                            if (reader.HasRows) cmbSheet.Items.Add(new KeyValuePair<string, string>(sheets.Rows[i]["TABLE_NAME"].ToString(), temp[0].Replace("'", "").Trim()));
                            reader.Close();
                        }
                    }

                    cmbSheet.SelectedIndex = 0;
                    conn.Close();
                }
            }
            catch (InvalidOperationException)
            {
                // OleDbConnection.Open raises InvalidOperationException when, for example, the
                // provider is not registered; this case runs the setup helper and reports failure
                // without a message box.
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
                if (conn != null)
                {
                    conn.Dispose();
                }
            }

            return true;
        }

        /// <summary>
        /// Shared precondition of loading and overwriting: an existing file and a selected sheet,
        /// with a message naming the missing one.
        /// </summary>
        private bool IsValidExcelFile()
        {
            if (txtPath.Text == null || txtPath.Text == string.Empty || !File.Exists(txtPath.Text))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04392);
                return false;
            }

            if (cmbSheet == null || cmbSheet.SelectedItem == null)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04403);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the selected sheet into a new m_excelTable, binds it to the grid, and rebuilds
        /// every column combo from the grid's columns. Any load therefore resets all mappings to
        /// "*".
        /// </summary>
        private bool LoadExcelSheet()
        {
            try
            {
                if (!IsValidExcelFile()) return false;

                using (OleDbConnection conn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text)))
                {
                    conn.Open();

                    using (OleDbDataAdapter oleDb = new OleDbDataAdapter())
                    {
                        // Selected value is the OLE DB table name, such as "Sheet1$", placed in
                        // brackets.
                        OleDbCommand cmd = new OleDbCommand("SELECT * FROM [" + cmbSheet.SelectedValue.ToString() + "]", conn);
                        oleDb.SelectCommand = cmd;
                        // Previous table is disposed before being replaced so only one sheet's
                        // data is held at a time.
                        if(m_excelTable != null)
                        {
                            m_excelTable.Dispose();
                        }
                        m_excelTable = null;
                        m_excelTable = new DataTable();
                        oleDb.Fill(m_excelTable);
                    }
                }

                dataGridExcel.ItemsSource = m_excelTable;
                RefreshDataCount();

                // Must run after ItemsSource is set, because the combo entries are read from the
                // grid's column captions.
                FillComboBoxItems();

                string sLog = string.Format(Properties.Resources.Str04399, ((KeyValuePair<string, string>)cmbSheet.SelectedItem).Value.ToString());
                AddLog(sLog);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }

            return true;
        }

        private void RefreshDataCount()
        {
            if (dataGridExcel == null) return;
            // VisibleRowCount is shown with thousands separators, e.g. 1234 becomes "1,234";
            // IsValidRange uses the same count as the row limit.
            txtDataCnt.Text = dataGridExcel.VisibleRowCount.ToString("#,##0");
        }
        #endregion
        /// <summary>
        /// Releases the runtime callable wrapper of a COM object and forces a collection each time;
        /// a failed release is rethrown to the caller.
        /// </summary>
        private void ReleaseObject(object obj)
        {
            try
            {
                if (obj != null)
                {
                    Marshal.ReleaseComObject(obj);
                    obj = null;
                }
            }
            catch (Exception ex)
            {
                obj = null;
                throw ex;
            }
            finally
            {
                GC.Collect();
            }
        }

        /// <summary>
        /// Every field combo with a Tag, plus both spreadsheet matching combos, share one list
        /// whose first entry "*" means "not selected"; all are reset to that entry.
        /// </summary>
        private void FillComboBoxItems()
        {
            List<string> arrCol = new List<string>();
            arrCol.Add("*");
            // Index 0 is the "*" placeholder, and every spreadsheet column follows it, so combo
            // index i refers to grid column i - 1.
            for (int i = 0; i < dataGridExcel.Columns.Count; i++)
            {
                arrCol.Add(dataGridExcel.Columns[i].HeaderCaption.ToString());
            }

            foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                if (cmb.Tag != null)
                {
                    cmb.ItemsSource = arrCol;
                    cmb.SelectedIndex = 0;
                }
            }

            cmbMatchingExcel.ItemsSource = arrCol;
            cmbMatchingExcel.SelectedIndex = 0;

            cmbMatchingExcel2.ItemsSource = arrCol;
            cmbMatchingExcel2.SelectedIndex = 0;
        }

        private void SelectComboBoxItem(ComboBox _cmb)
        {
            if (_cmb == null || _cmb.Tag == null) return;

            for (var i = 0; i < _cmb.Items.Count; ++i)
            {
                if (_cmb.Items[i].Equals(((ComboBoxTag)_cmb.Tag).label))
                {
                    _cmb.SelectedIndex = i;
                    return;
                }
            }

            _cmb.SelectedIndex = 0;
        }

        #region 제어 관련

        /// <summary>
        /// Order matters only in that InitComboBox sets the Tags that FillComboBoxItems,
        /// IsValidExcelData and DataOverwrite later check; the method always returns true.
        /// </summary>
        private bool InitControls()
        {
            InitSpread();
            InitComboBox();
            InitMatchingComoBoxWithDb();

            return true;
        }

        /// <summary>
        /// Both grids get view-only styling with their own saved configuration.
        /// </summary>
        private void InitSpread()
        {
            dataGridExcel.SetMjStyle(m_cfgGrid_Excel, this, MjDataGrid.MjDataGridStyle.VIEW);
            dataGridSaleStay.SetMjStyle(m_cfgGrid_SaleStay, this, MjDataGrid.MjDataGridStyle.VIEW);
        }

        /// <summary>
        /// Each Tag pairs the label text shown to the user with the marsa_sale_stay column name.
        /// IsValidExcelData reads the database value through the field, and only combos with a Tag
        /// receive items in FillComboBoxItems.
        /// </summary>
        private void InitComboBox()
        {
            cmbMatchingExcel.Tag = new ComboBoxTag(lblMatchingExcel.Content, "excel_matching");
            cmbMatchingDb.Tag = new ComboBoxTag(lblMatchingDb.Content, "db_matching");

            cmbDealdate.Tag = new ComboBoxTag(lblDealdate.Content, "dealdate");
            cmbMkSite.Tag = new ComboBoxTag(lblMkSite.Content, "mk_site");
            cmbMkPname.Tag = new ComboBoxTag(lblMkPname.Content, "mk_pname");
            cmbMkOPname.Tag = new ComboBoxTag(lblMkOPname.Content, "mk_opname");
            cmbMkOrdtime.Tag = new ComboBoxTag(lblMkOrdtime.Content, "mk_ordtime");
            cmbMkPaytime.Tag = new ComboBoxTag(lblMkPaytime.Content, "mk_paytime");
            cmbMkColtime.Tag = new ComboBoxTag(lblMkColtime.Content, "mk_coltime");
            cmbMkQnt.Tag = new ComboBoxTag(lblMkQnt.Content, "mk_qnt");
            cmbMkTotal.Tag = new ComboBoxTag(lblMkTotal.Content, "mk_total");
            cmbMkBuyid.Tag = new ComboBoxTag(lblMkBuyid.Content, "mk_buyid");
            cmbMkBuyname.Tag = new ComboBoxTag(lblMkBuyname.Content, "mk_buyname");
            cmbMkBuytelno.Tag = new ComboBoxTag(lblMkBuytelno.Content, "mk_buytelno");
            cmbMkBuyhpno.Tag = new ComboBoxTag(lblMkBuyhpno.Content, "mk_buyhpno");
            cmbMkReceivname.Tag = new ComboBoxTag(lblMkReceivname.Content, "mk_receivname");
            cmbMkReceivtelno.Tag = new ComboBoxTag(lblMkReceivtelno.Content, "mk_receivtelno");
            cmbMkReceivhpno.Tag = new ComboBoxTag(lblMkReceivhpno.Content, "mk_receivhpno");
            cmbMkDeltype.Tag = new ComboBoxTag(lblMkDeltype.Content, "mk_deltype");
            cmbMkDelprice.Tag = new ComboBoxTag(lblMkDelprice.Content, "mk_delprice");
            cmbMkDelzip.Tag = new ComboBoxTag(lblMkDelzip.Content, "mk_delzip");
            cmbMkDeladdr.Tag = new ComboBoxTag(lblMkDeladdr.Content, "mk_deladdr");
            cmbMkDeladdr_m.Tag = new ComboBoxTag(lblMkDeladdr_m.Content, "mk_deladdr_m");
            cmbMkDeladdr_d.Tag = new ComboBoxTag(lblMkDeladdr_d.Content, "mk_deladdr_d");
            cmbMkDelmsg.Tag = new ComboBoxTag(lblMkDelmsg.Content, "mk_delmsg");
            cmbMkDelname.Tag = new ComboBoxTag(lblMkDelname.Content, "mk_delname");
            cmbMkInvoice.Tag = new ComboBoxTag(lblMkInvoice.Content, "mk_invoice");
            cmbMkCaution.Tag = new ComboBoxTag(lblMkCaution.Content, "mk_caution");

            cmbMkOrdno.Tag = new ComboBoxTag(lblMkOrdno.Content, "mk_ordno");
            cmbMkPcode.Tag = new ComboBoxTag(lblMkPcode.Content, "mk_pcode");
            cmbMkSitecode.Tag = new ComboBoxTag(lblMkSitecode.Content, "mk_sitecode");
            cmbMkSiteordno.Tag = new ComboBoxTag(lblMkDeladdr.Content, "mk_siteordno");
            cmbMkSitepcode.Tag = new ComboBoxTag(lblMkSitepcode.Content, "mk_sitepcode");
            cmbMkAdd.Tag = new ComboBoxTag(lblMkAdd.Content, "mk_add");
            cmbMkOpprice.Tag = new ComboBoxTag(lblMkOpprice.Content, "mk_opprice");
            cmbMkAddprice.Tag = new ComboBoxTag(lblMkAddprice.Content, "mk_addprice");
        }
        #region 매칭대상 Db컬럼 ComboBox
        /// <summary>
        /// Lists the database columns a spreadsheet row may be matched on; the key is the column
        /// name placed in the DataTable.Select filter and the value is the label shown, with "*"
        /// first as "not selected".
        /// </summary>
        private void InitMatchingComoBoxWithDb()
        {
            List<KeyValuePair<string, string>> dbCmb = new List<KeyValuePair<string, string>>();
            dbCmb.Add(new KeyValuePair<string, string>("*", "*"));
            dbCmb.Add(new KeyValuePair<string, string>("dealdate", lblDealdate.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_ordtime", lblMkOrdtime.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_paytime", lblMkPaytime.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_coltime", lblMkColtime.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_siteordno", lblMkSiteordno.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_ordno", lblMkOrdno.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_site", lblMkSite.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_sitecode", lblMkSitecode.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_pcode", lblMkPcode.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_sitepcode", lblMkSitepcode.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_pname", lblMkPname.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_qnt", lblMkQnt.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_total", lblMkTotal.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_opname", lblMkOPname.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_opprice", lblMkOpprice.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_add", lblMkAdd.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_addprice", lblMkAddprice.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_buyid", lblMkBuyid.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_buyname", lblMkBuyname.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_buytelno", lblMkBuytelno.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_buyhpno", lblMkBuyhpno.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_receivname", lblMkReceivname.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_receivtelno", lblMkReceivtelno.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_receivhpno", lblMkReceivhpno.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_deltype", lblMkDeltype.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_delprice", lblMkDelprice.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_delzip", lblMkDelzip.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_deladdr", lblMkDeladdr.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_deladdr_m", lblMkDeladdr_m.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_deladdr_d", lblMkDeladdr_d.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_delmsg", lblMkDelmsg.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_delname", lblMkDelname.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_invoice", lblMkInvoice.Content.ToString()));
            dbCmb.Add(new KeyValuePair<string, string>("mk_caution", lblMkCaution.Content.ToString()));
            
            cmbMatchingDb.ItemsSource = dbCmb;
            cmbMatchingDb.DisplayMemberPath = "Value";
            cmbMatchingDb.SelectedValuePath ="Key";
            cmbMatchingDb.SelectedIndex = 0;

            // Second database matching combo shares the same list; a row must match on both pairs
            // of columns.
            cmbMatchingDb2.ItemsSource = dbCmb;
            cmbMatchingDb2.DisplayMemberPath = "Value";
            cmbMatchingDb2.SelectedValuePath = "Key";
            cmbMatchingDb2.SelectedIndex = 0;
        }
        #endregion


        /// <summary>
        /// Replaces m_saleStayTable with the rows for the given ids and binds them to the lower
        /// grid; previous table is disposed first.
        /// </summary>
        private void LoadSaleStay(int[] _midxs)
        {
            string sqlLoadSaleStay = "SELECT mss.*";
            sqlLoadSaleStay += " FROM marsa_sale_stay AS mss";
            // Ids are integers joined with commas, e.g. {3, 7} gives "WHERE mss.midx IN (3,7)";
            // callers guard against an empty array, which would leave the list empty.
            sqlLoadSaleStay += $" WHERE mss.midx IN ({string.Join(",", _midxs)})";
            if(m_saleStayTable != null)
            {
                m_saleStayTable.Dispose();
            }
            m_saleStayTable = GVar.Db.GetDataTable(sqlLoadSaleStay);
            dataGridSaleStay.ItemsSource = m_saleStayTable;
        }

        #endregion

        #region Validate Check

        /// <summary>
        /// Checks run in order and stop at the first failure; IsValidRange must pass before the
        /// overwrite prompt because it sets the row range shown there.
        /// </summary>
        private bool IsValidControls()
        {
            if (!IsValidExcelFile()) return false;
            if (!IsValidRange()) return false;
            if (!IsValidCompareComboBox()) return false;

            return true;
        }

        /// <summary>
        /// Unchecked range means every visible row, 1..VisibleRowCount. Checked, both ends must lie
        /// in that span and from must not exceed to; e.g. 3..5 on a 10-row grid covers three rows.
        /// </summary>
        private bool IsValidRange()
        {
            if (chkRange.IsChecked == null || chkRange.IsChecked == false)
            {
                m_fromIndex = 1;
                m_toIndex = dataGridExcel.VisibleRowCount;
                return true;
            }

            // Numeric boxes' values are truncated to int, so 3.7 becomes 3.
            m_fromIndex = (int)txtFrom.Value;
            m_toIndex = (int)txtTo.Value;

            if (m_fromIndex < 1 || m_fromIndex > dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04406);
                return false;
            }

            if (m_toIndex < 1 || m_toIndex > dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04409);
                return false;
            }

            if (m_fromIndex > m_toIndex)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04410);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Index 0 is "*" and -1 is no selection, so both count as unset; all four matching combos
        /// must be set and at least one field combo chosen.
        /// </summary>
        private bool IsValidCompareComboBox()
        {
            if (cmbMatchingExcel.SelectedIndex <= 0)
            {
                MsgBox.ShowInformation("매칭할 엑셀칼럼을 선택해주세요.");
                return false;
            }

            if (cmbMatchingDb.SelectedIndex <= 0)
            {
                MsgBox.ShowInformation("매칭할 대기매출칼럼을 선택해주세요.");
                return false;
            }

            if (cmbMatchingExcel2.SelectedIndex <= 0)
            {
                MsgBox.ShowInformation("매칭할 엑셀칼럼2을 선택해주세요.");
                return false;
            }
            if (cmbMatchingDb2.SelectedIndex <= 0)
            {
                MsgBox.ShowInformation("매칭할 대기매출칼럼2을 선택해주세요.");
                return false;
            }
            // Field combos are collected by their selected text; a combo still on "*" is skipped.
            List<string> insertCols = new List<string>();
            foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                if (cmb.SelectedIndex != 0)
                {
                    insertCols.Add(cmb.Text);
                }
            }
            if (insertCols.Count == 0)
            {
                MsgBox.ShowInformation("필드를 선택해주세요.");
                return false;
            }

            // Two fields mapped to the same spreadsheet column are rejected: choices B, B, C give
            // 3 entries but 2 distinct.
            if (insertCols.Count != insertCols.Distinct().Count())
            {
                MsgBox.ShowInformation("중복 선택된 필드가 있습니다 다시 선택해주세요.");
                return false;
            }

            return true;
        }

        // 붙여넣기 데이터 파싱하는 부분
        private bool IsValidExcelData()
        {
            // Builds m_exportTable from spreadsheet rows in m_fromIndex..m_toIndex. A row is kept
            // only if both matching cells are non-empty and some loaded database row equals both,
            // and its mapped columns are then replaced by that row's values.
            bool res = true;

            if (m_exportTable != null)
            {
                m_exportTable.Dispose();
            }

            m_exportTable = null;
            m_exportTable = new DataTable();

            // Every export column is a string, whatever type OLE DB gave the sheet column, so
            // values copied in below are held as text.
            foreach (DataColumn col in m_excelTable.Columns)
                m_exportTable.Columns.Add(col.ColumnName, typeof(string));

            // 1-based data row number, kept so DataOverwrite can find the sheet row after
            // unmatched rows are dropped.
            m_exportTable.Columns.Add("rowIndex", typeof(int));

            // Each pair is (spreadsheet column caption chosen in the combo, database column name
            // from the combo's Tag).
            List<KeyValuePair<string, string>> targetColumns = new List<KeyValuePair<string, string>>();
            foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                if (cmb.SelectedIndex != 0 && cmb.Tag != null)
                {
                    ComboBoxTag tag = cmb.Tag as ComboBoxTag;
                    targetColumns.Add(new KeyValuePair<string, string>(cmb.Text, tag.field));
                }
            }

            double oldval = double.Parse(m_toIndex.ToString());

            ProgressDialog dlg = new ProgressDialog();
            dlg.Show(Owner, Properties.Resources.Str04407, oldval);

            // Range is 1-based and inclusive while the table is 0-based: rows 3..5 give i = 2, 3,
            // 4.
            int mFromIndex = m_fromIndex - 1;
            string sMatchingExcelValue = string.Empty;
            string sMatchingExcelValue2 = string.Empty;
            for (int i = mFromIndex; i < m_toIndex; ++i)
            {
                dlg.Increase();

                // Combo text is the column caption, used here as the column name of m_excelTable.
                sMatchingExcelValue = m_excelTable.Rows[i][cmbMatchingExcel.Text].ToString();
                sMatchingExcelValue2 = m_excelTable.Rows[i][cmbMatchingExcel2.Text].ToString();
                if (!string.IsNullOrEmpty(sMatchingExcelValue) && !string.IsNullOrEmpty(sMatchingExcelValue2))
                {
                    // Single quotes are doubled for the filter's string literal, e.g. O'Neil
                    // becomes 'O''Neil'; the chosen database columns are compared as text.
                    DataRow[] dr = m_saleStayTable.Select($"{cmbMatchingDb.SelectedValue} = '{sMatchingExcelValue.Replace("'", "''")}' AND {cmbMatchingDb2.SelectedValue} = '{sMatchingExcelValue2.Replace("'", "''")}'");

                    if (dr != null && dr.Length > 0)
                    {
                        DataRow newRow = m_exportTable.NewRow();
                        // Starts from the full spreadsheet row so unmapped columns keep their
                        // values; when several database rows match, only the first one supplies
                        // values.
                        newRow.ItemArray = m_excelTable.Rows[i].ItemArray;
                        foreach (KeyValuePair<string, string> kvp in targetColumns)
                        {
                            // 택배사 기본값으로 삽입
                            if (kvp.Value == "mk_delname"
                                && string.IsNullOrEmpty(dr[0][kvp.Value].ToString()))
                            {
                                // Delivery name column falls back to a fixed courier name when the
                                // matched row has none; every other field is copied as is, even
                                // when empty.
                                newRow[kvp.Key] = "CJ대한통운";
                            }
                            else
                            {
                                newRow[kvp.Key] = dr[0][kvp.Value].ToString();
                            }
                        }

                        // 0-based index 4 is stored as data row 5.
                        newRow["rowIndex"] = i + 1;
                        m_exportTable.Rows.Add(newRow);
                    }
                }
            }
            dlg.Close();

            // No matched rows makes the overwrite stop before Excel is opened.
            if (m_exportTable.Rows.Count == 0)
            {
                res = false;
                MsgBox.ShowInformation("대기매출에 매칭되는 정보가 없습니다.");
                AddLog("대기매출에 매칭되는 정보가 없습니다.");
            }

            return res;
        }
        #endregion

        #region Data Manupulate Function

        /// <summary>
        /// Opens the workbook in Excel and, for each row of m_exportTable, writes the mapped
        /// columns into the sheet; other cells stay untouched. Returns true when the loop finishes,
        /// even if some cells failed and were only logged; saving and shutdown happen in finally.
        /// </summary>
        private bool DataOverwrite()
        {
            bool res = false;

            // Same combo filter as IsValidExcelData, so the written columns are exactly those that
            // were filled from the database.
            List<string> listCol = new List<string>();
            foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                if (cmb.SelectedIndex != 0 && cmb.Tag != null)
                {
                    ComboBoxTag tag = cmb.Tag as ComboBoxTag;
                    listCol.Add(cmb.Text);
                }
            }

            Excel.Application excelApp = null;
            Excel.Workbook excelWorkbook = null;
            Excel.Worksheet excelWorksheet = null;
            ProgressDialog dlg = null;
            try
            {
                excelApp = new Excel.Application();
                // Opened with ReadOnly set to false so the changes can be saved when the workbook
                // is closed.
                excelWorkbook = excelApp.Workbooks.Open(txtPath.Text, 0, false, 5, "", "", false, Type.Missing,"", false, false, null, false, false);
                

                // Sheets are picked by the sheet name shown in the combo, so skipped or reordered
                // sheets in the list do not change which worksheet is written.
                excelWorksheet = (Excel.Worksheet)excelWorkbook.Sheets[((KeyValuePair<string, string>)cmbSheet.SelectedItem).Value];

                dlg = new ProgressDialog();
                // Progress maximum is the number of matched rows, one step per row.
                dlg.Show(Owner, Properties.Resources.Str04411, m_exportTable.Rows.Count);

                foreach (DataRow dataRow in m_exportTable.Rows)
                {
                    dlg.Increase();
                    // One more than the stored data row is the sheet row: data row 1 is written to
                    // sheet row 2, which assumes a single row above the data.
                    int rowIndex = GMod.ConvertToInt(dataRow["rowIndex"]) + 1;

                    foreach (string col in listCol)
                    {
                        Excel.Range cell = null;
                        try
                        {
                            // Column position in the table plus one gives the 1-based sheet
                            // column: the third table column goes to column 3; a name not found
                            // yields -1 + 1 = 0, the write throws, and only that cell is logged.
                            int column = m_excelTable.Columns.IndexOf(col) + 1;
                            cell = (Excel.Range)excelWorksheet.Cells[rowIndex, column];
                            cell.Value2 = dataRow[col];
                        }
                        catch (Exception ex)
                        {
                            // One failing cell is logged with its row and field and the loop
                            // carries on with the next cell.
                            AddLog($"셀 업데이트 실패 (행:{rowIndex}, 필드:{col}): {ex.Message}");
                        }
                        finally
                        {
                            ReleaseObject(cell);
                            cell = null;
                        }
                    }
                }

                

                res = true;
            }
            catch (Exception ex)
            {
                AddLog(ex.Message);
                res = false;
            }
            finally
            {
                // Cleanup runs on success and on failure: the progress dialog is closed, then
                // worksheet, workbook and application are released in that order.
                if (dlg != null)
                {
                    dlg.Close();
                    dlg = null;
                }

                try
                {
                    if (excelWorksheet != null)
                    {
                        ReleaseObject(excelWorksheet);
                        excelWorksheet = null;
                    }

                    if (excelWorkbook != null)
                    {
                        try
                        {
                            // Close(true) saves the workbook, so the written cells are stored in
                            // the file only here; a COM error from an already closed workbook is
                            // ignored.
                            excelWorkbook.Close(true);
                        }
                        catch (COMException ex)
                        {
                            // Excel이 이미 닫힌 경우 무시
                        }
                        ReleaseObject(excelWorkbook);
                        excelWorkbook = null;
                    }

                    if (excelApp != null)
                    {
                        try
                        {
                            // Quit ends the Excel instance started above, with COM errors from an
                            // already ended process ignored.
                            excelApp.Quit();
                        }
                        catch (COMException ex)
                        {
                            // Excel이 이미 종료된 경우 무시
                        }
                        ReleaseObject(excelApp);
                        excelApp = null;
                    }
                }
                catch (Exception releaseEx)
                {
                    AddLog($"Excel 리소스 해제 중 오류: {releaseEx.Message}");
                }
                
                // 추가적인 강제 가비지 컬렉션
                GC.Collect();
                // Waiting for finalizers between two collections lets wrappers that were never
                // explicitly released be freed, so no reference keeps the Excel process alive.
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }

            return res;
        }
        #endregion

        #region Sub Class & Enum
        /// <summary>
        /// One entry in the log list view; all values are strings, and an empty logExcelRow marks
        /// an entry with no grid position.
        /// </summary>
        private class ListViewLog
        {
            public string logDateTime { get; set; }
            public string logMessage { get; set; }
            public string logExcelRow { get; set; }
            public string logExcelColumn { get; set; }
            public string logHeaderCaption { get; set; }
            public string logComboBoxLabel { get; set; }

            public override string ToString()
            {
                // Entries with a row put the position before the message: row "5" and caption "B"
                // give "[time] 5, B : message"; otherwise only "[time] message".
                string sPosition = logExcelRow.Equals(string.Empty) ? string.Empty : logExcelRow + ", " + logHeaderCaption + " : ";
                string res = "[" + logDateTime + "] " + sPosition + logMessage;

                return res;
            }
        }

        /// <summary>
        /// Stored in a combo's Tag: the label text used in messages and the marsa_sale_stay column
        /// the combo maps to.
        /// </summary>
        private class ComboBoxTag
        {
            public ComboBoxTag(string _label = "", string _field = "")
            {
                label = _label; field = _field;
            }

            /// <summary>
            /// Takes the label as an object so a Label's Content can be passed directly; null
            /// becomes an empty label.
            /// </summary>
            public ComboBoxTag(object _label = null, string _field = "")
            {
                if (_label != null) label = _label.ToString();
                else label = "";

                field = _field;
            }

            public string label { get; set; }
            public string field { get; set; }
        }

        private enum ImportErrorType
        {
            DUPLICATION,
            DATA,
            TYPE_CASTING,
            DB_UPDATE,
            DB_INSERT,
            CLOSING_DATA,
            HIDDEN,
        }
        #endregion
    }
}
