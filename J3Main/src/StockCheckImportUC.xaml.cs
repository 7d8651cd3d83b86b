/*
 * Loads a spreadsheet through OLE DB, shows one of its sheets in a grid, and writes chosen rows of
 * it into the stock_check table as stock-count records for one office, storehouse and date. The
 * Open and Refresh path runs OpenFile, then InitExcelSheet to list the sheets that have data, then
 * LoadExcelSheet to fill the grid and offer its headers in the field combo boxes. The Import path
 * runs IsValidControls, which also fixes the row range in m_fromIndex and m_toIndex. It then runs
 * IsValidExcelData, which builds m_dtTable from LoadMaster's empty layout and fills it cell by
 * cell. Last, DataImport inserts each row or updates the existing one. Progress and per-cell
 * errors go to a list view whose entries keep a row and column, so a log line can lead back to its
 * grid cell.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using MjWpfControls;
using J3Main.UserControls;
using MjWpfForms;
using J3Main.Properties;
using MjLib;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class StockCheckImportUC : MdiChildCommon
    {

        #region [Variables]
        /// <summary>
        /// Per-user form settings: they supply LoadedCommon and ClosingCommon, hold the saved
        /// cmbProdCmpType index, and their ID keys the grid settings below.
        /// </summary>
        MjLib.IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, passed to SetMjStyle when the grid is set up.
        /// </summary>
        MjLib.IConfigManager m_cfgGrid;
        /// <summary>
        /// Table helper for stock_check, used to add blank rows to m_dtTable and to insert or
        /// update each row during DataImport.
        /// </summary>
        private J3Main.DbObject.StockCheckTable m_dbObject = null;

        /// <summary>
        /// Rows to import, built by LoadMaster and MakeDataTable; row k holds grid row m_fromIndex
        /// - 1 + k, so from 3 to 10 fills rows 0..7 from grid rows 2..9.
        /// </summary>
        private DataTable m_dtTable = null;
        private bool m_isClosedData = false;
        private bool m_isReadOnlyAuth = false;

        /// <summary>
        /// One-based, inclusive grid row range set by IsValidRange; MakeDataTable, IsValidDataType
        /// and the confirm message all read it, so IsValidRange must run before them.
        /// </summary>
        private int m_fromIndex = 0;
        private int m_toIndex = 0;

        private string m_helpAddr = "http://help.example/faq/excel_sales.html";
        #endregion Variables

        public int MasterIndex { get; private set; }

        /// <summary>
        /// Search settings for the storehouse finder; fbOffices_AfterFind writes the found office
        /// code into it and hands it to fbStoreHouses.
        /// </summary>
        private StoreHousesFindWindow.Params m_ParamsStoreHouse = new StoreHousesFindWindow.Params("");

        private Dictionary<readTextClass, string> dic = new Dictionary<readTextClass, string>();
        private Dictionary<string, int> masterKey = new Dictionary<string, int>();
        class readTextClass
        {
            public int midx = 0;
            public int seq = 0;
            public string key = string.Empty;
            public string logtime = string.Empty;
        }

        int m_nLogFileff = -1;
        /// <summary>
        /// Full path of the import log file, set by LogFileEdit just before DataImport runs and
        /// appended to by AddTextLog.
        /// </summary>
        string m_sLogFileName = string.Empty;

        // 로그 리스트뷰에 쓰는 객체
        class ListViewLog
        {
            /// <summary>
            /// Entry in the log list view; the row and column fields let ExcelCellSelection move
            /// the grid focus back to the cell the message is about.
            /// </summary>
            public string logDateTime { get; set; }
            public string logMessage { get; set; }

            /// <summary>
            /// One-based grid row as text, or empty for messages that concern no row;
            /// ExcelCellSelection uses the empty case to ignore the entry.
            /// </summary>
            public string logExcelRow { get; set; }
            /// <summary>
            /// The field combo box's selected index as text; it equals the grid column index,
            /// because combo item i is the header of grid column i.
            /// </summary>
            public string logExcelColumn { get; set; }
            public string logHeaderCaption { get; set; }
            public string logComboBoxLabel { get; set; }

            public override string ToString()
            {
                // Row-bound entries show row and header before the message, e.g. row "5" with
                // header "Qty" gives "[timestamp] 5, Qty : message"; entries without a row give
                // "[timestamp] message".
                string selectedCell = this.logExcelRow.Equals(string.Empty) ? string.Empty : this.logExcelRow + ", " + this.logHeaderCaption + " : ";

                return "[" + this.logDateTime + "] " + selectedCell + this.logMessage;
            }
        }

        /// <summary>
        /// Stored in each field combo box's Tag: label is matched against sheet headers to
        /// preselect a column, and field names the m_dtTable column that the mapped cell fills.
        /// </summary>
        class ComboBoxTag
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
        /// Error kinds for the typed AddLog overload; all but DB_UPDATE and DB_INSERT read the
        /// label from the combo box's tag, so a combo box must be passed with them.
        /// </summary>
        enum ImportErrorType
        {
            DUPLICATION, DATA, TYPE_CASTING, DB_UPDATE, DB_INSERT, CLOSING_DATA
        }

        public StockCheckImportUC()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // Must follow the form config line, because the grid settings are looked up by the
            // form config's ID.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_isClosedData = false;
            m_isReadOnlyAuth = false;

            m_dbObject = new J3Main.DbObject.StockCheckTable(GVar.Db);
        }

        private void StockCheckImportUC_Loaded(object sender, RoutedEventArgs e)
        {
            // A failed setup, for example LoadedCommon refusing, closes the window before it is
            // used.
            if (!this.InitControls()) this.Close();
        }

        private void StockCheckImportUC_ContentRendered(object sender, EventArgs e)
        {
            if (GVar.Auth.CheckAuth(GetType().Name, DbObject.AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                Close();
            }

            // InitControls puts a remembered path into txtPath only when that file still exists,
            // so a non-empty path here leads straight to loading its sheets.
            if (txtPath.Text != "") ControlsUtil.PerformClick(btnRefresh);
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the form settings, including the stored comparison type, when the window
            // closes.
            this.ClosingCommon(m_cfgForm);
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 opens a file and F5 reloads, only without modifier keys, so modified presses
            // reach other handlers.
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

        #region [Event]
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // Reloads only when a file was actually chosen; a cancelled dialog keeps the current
            // grid.
            if (OpenFile()) ControlsUtil.PerformClick(btnRefresh);
        }

        /// <summary>
        /// Rebuilds the sheet list, then loads the first sheet; either failure clears path, grid
        /// and combos through ResetControls, and the cursor is reset on every exit.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;

            if (!this.InitExcelSheet()) { ResetControls(); Cursor = Cursors.Arrow; return; }
            if (!this.LoadExcelSheet()) { ResetControls(); }
            Cursor = Cursors.Arrow;
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("IEXPLORE.EXE", m_helpAddr);
        }

        /// <summary>
        /// Import runs in a fixed order: control checks, confirmation, building and checking the
        /// rows, log file naming, then the database writes; each step that fails stops the rest.
        /// </summary>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;

            if (!IsValidControls()) { Cursor = Cursors.Arrow; return; }

            // Fills the range into the confirm text; for rows 3 to 10 the count argument is 10 - 3
            // + 1 = 8.
            string confirmMsg = string.Format(Properties.Resources.Str04379, m_fromIndex, m_toIndex, m_toIndex - m_fromIndex + 1);
            confirmMsg = Properties.Resources.Str04380 + "\n\n" + Properties.Resources.Str04381 + "\n\n" + Properties.Resources.Str04382 + "\n\n" + Properties.Resources.Str04383 + "\n\n" + Properties.Resources.Str04384 + "\n\n" + confirmMsg;

            if (MsgBox.ShowYesNo(confirmMsg) != MessageBoxResult.Yes) { Cursor = Cursors.Arrow; return; }

            AddLog(Properties.Resources.Str04390);
            // IsValidExcelData logs each bad cell in the list view on its own, so only a short
            // summary box is shown here.
            if (!IsValidExcelData()) { Cursor = Cursors.Arrow; AddLog(Properties.Resources.Str04388); MsgBox.ShowInformation(Properties.Resources.Str04385, GMod.GetApplicationProductName()); return; }

            AddLog(Properties.Resources.Str04388);

            LogFileEdit();

            AddLog(Properties.Resources.Str04395);
            // DataImport stops at the first row whose insert or update fails, and rows written
            // before it stay written.
            if (!DataImport())
            {
                Cursor = Cursors.Arrow;
                AddLog(Properties.Resources.Str04386);
                MsgBox.ShowInformation(Properties.Resources.Str04394, GMod.GetApplicationProductName());
            }

            Cursor = Cursors.Arrow;

            // This closing entry is logged whether or not the import succeeded.
            AddLog(Properties.Resources.Str04389);

        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter on an empty path opens the file dialog; with a path, MyMoveFocus may take the
            // key and move focus, otherwise focus returns to the path box.
            if (txtPath.Text == string.Empty && e.Key == Key.Return) ControlsUtil.PerformClick(this.btnOpen);
            if (txtPath.Text != string.Empty && ControlsUtil.MyMoveFocus(sender, e, true) == true) { e.Handled = true; return; }
            txtPath.Focus();
        }

        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.PerformClick(this.btnOpen);
        }

        private void cmbSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection with no removed item is the first pick after the list was cleared by
            // InitExcelSheet; it is skipped because btnRefresh_Click loads that sheet itself.
            if (e.RemovedItems.Count == 0) return;
            if (cmbSheet == null) return;
            if (cmbSheet.SelectedItem == null) return;
            if (!LoadExcelSheet()) { this.ResetControls(); return; }
        }

        private void chkRange_Click(object sender, RoutedEventArgs e)
        {
            // The range boxes are editable only while the box is checked, matching IsValidRange,
            // which reads them only in that case.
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

        #region [ListViewLog]
        /// <summary>
        /// The buttons act on every log entry, while the context menu and keyboard versions pass
        /// false and act on the selected entries only.
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            this.CopyLog(true);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            this.SaveLog(true);
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            this.DeleteLog(true);
        }

        private void listViewLog_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter jumps to the logged cell; Ctrl+A, Ctrl+C and Ctrl+S select, copy and save, and
            // Delete removes the selected entries after confirmation.
            switch (e.Key)
            {
                case Key.Return:
                    ExcelCellSelection((ListViewLog)this.listViewLog.SelectedItem);
                    break;
                case Key.A:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        this.listViewLog.SelectAll();
                    }
                    break;
                case Key.C:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        this.CopyLog(false);
                    }
                    break;
                case Key.S:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        this.SaveLog(false);
                    }
                    break;
                case Key.Delete:
                    this.DeleteLog(false);
                    break;
            }
        }

        private void listViewLog_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The clicked element's DataContext is the log entry; clicks outside an entry give
            // null and are ignored.
            ListViewLog selectedItem = ((FrameworkElement)e.OriginalSource).DataContext as ListViewLog;

            if (selectedItem != null)
            {
                ExcelCellSelection(selectedItem);
            }
        }

        private void mnuCopy_Click(object sender, RoutedEventArgs e)
        {
            this.CopyLog(false);
        }

        private void mnuSave_Click(object sender, RoutedEventArgs e)
        {
            this.SaveLog(false);
        }

        private void mnuDelete_Click(object sender, RoutedEventArgs e)
        {
            this.DeleteLog(false);
        }

        private void mnuSelectAll_Click(object sender, RoutedEventArgs e)
        {
            this.listViewLog.SelectAll();
        }
        #endregion [ListViewLog]
        #endregion [Event]

        #region [Functions]
        private bool InitControls()
        {
            // LoadedCommon must succeed first; a false result here makes the Loaded handler close
            // the window.
            if (!LoadedCommon(m_cfgForm))
                return false;

            InitDataGrid();

            InitComboBox();

            // The remembered import file is restored only if it still exists; otherwise the
            // setting is cleared and saved so the stale path is not offered again.
            string path = Settings.Default.ImportExcelPath_AccountBook;

            if (File.Exists(path))
            {
                txtPath.Text = path;
            }
            else
            {
                Settings.Default.ImportExcelPath_AccountBook = string.Empty;
                Settings.Default.Save();
            }

            // Restores the comparison type saved by cmbProdCmpType_SelectionChanged, defaulting to
            // 0, the product-code comparison.
            cmbProdCmpType.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbProdCmpType", "0"));

            return true;
        }

        private void InitDataGrid()
        {
            this.dataGridExcel.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);
        }

        /// <summary>
        /// Only combo boxes given a tag here take part in FillComboBoxItems and IsValidDataType;
        /// each label comes from the Label beside it and is matched against sheet headers.
        /// </summary>
        private bool InitComboBox()
        {
            try
            {
                this.cmbPcode.Tag = new ComboBoxTag(this.lblPcode.Content.ToString(), "pcode");
                this.cmbPce_bcode1.Tag = new ComboBoxTag(this.lblPce_bcode1.Content.ToString(), "pce_bcode1");
                this.cmbCode2.Tag = new ComboBoxTag(this.lblCode2.Content.ToString(), "code2");
                
                // The quantity combo fills act_qty, the alias that LoadMaster gives to
                // stock_check.qty.
                this.cmbQnt.Tag = new ComboBoxTag(this.lblQnt.Content.ToString(), "act_qty");
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
                return false;
            }
            return true;
        }

        private bool OpenFile()
        {
            string fileName = string.Empty;

            try
            {
                Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
                // The setting holds a full file path, so the dialog starts in that file's folder;
                // an empty setting starts on the desktop and a missing file clears the setting.
                string directory = Settings.Default.ImportExcelPath_AccountBook;
                if (directory == string.Empty)
                {
                    dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
                else if (File.Exists(directory))
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(directory);
                }
                else
                {
                    Settings.Default.ImportExcelPath_AccountBook = string.Empty;
                    Settings.Default.Save();
                }
                dialog.DefaultExt = ".xls";
                // The filter allows .xls, .xlsx and .xlsm files; GMod.GetExcelConnectString builds
                // the connection string from the chosen path.
                dialog.Filter = "Excel file|*.xls;*.xlsx;*.xlsm";

                if (dialog.ShowDialog() != true)
                {
                    return false;
                }

                if (!File.Exists(dialog.FileName))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04393, "");
                    return false;
                }

                // The chosen path is saved at once, so the next session starts there and
                // InitControls can restore it.
                txtPath.Text = dialog.FileName;
                if (txtPath.Text != "" || txtPath.Text != string.Empty)
                {
                    Settings.Default.ImportExcelPath_AccountBook = txtPath.Text;
                    Settings.Default.Save();
                }
                return true;
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
                this.ResetControls();
                return false;
            }
        }

        /// <summary>
        /// Clears path, sheet list, grid and combo items, then recounts the rows and logs the
        /// reset, which leaves Import unable to pass IsValidExcelFile.
        /// </summary>
        private void ResetControls()
        {
            this.txtPath.Text = string.Empty;

            this.cmbSheet.Items.Clear();
            this.dataGridExcel.ItemsSource = null;

            foreach (MjWpfControls.MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                cmb.ItemsSource = null;
            }
            RefreshDataCount();

            AddLog(Properties.Resources.Str04387);
        }

        private bool InitExcelSheet()
        {
            OleDbConnection con = null;
            try
            {
                // A missing or empty path stops here with the path in the message, before any
                // connection is opened.
                if (this.txtPath.Text == null || this.txtPath.Text == string.Empty || File.Exists(this.txtPath.Text) == false)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04392 + " " + this.txtPath.Text, "");
                    return false;
                }

                // DataTable로 excel임포트
                string conString = GMod.GetExcelConnectString(this.txtPath.Text);
                con = new OleDbConnection(conString);

                con.Open();

                // The schema table lists sheets and named ranges in TABLE_NAME, for example
                // "Sheet1$" or, for names with spaces, "'My Sheet$'".
                DataTable dt = con.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

                if (dt == null)
                {
                    con.Close();
                    MsgBox.ShowInformation(Properties.Resources.Str04391, "");
                    return false;
                }

                this.cmbSheet.Items.Clear();

                this.cmbSheet.DisplayMemberPath = "Value";
                this.cmbSheet.SelectedValuePath = "Key";
                List<KeyValuePair<string, string>> sheets = new List<KeyValuePair<string, string>>();

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string sheet_name = dt.Rows[i]["TABLE_NAME"].ToString();
                    // Splitting on '$' separates the sheet part from an appended range name, so
                    // "Sheet1$_FilterDatabase" gives "Sheet1" and "_FilterDatabase" and is skipped
                    // as a filter range.
                    string[] sheetName = sheet_name.Split('$');
                    if (sheetName.Length > 1 && (sheetName[1].Contains("FilterDatabase") || sheetName[1].Contains("Print_Titles"))) continue;
                    if (sheetName[0].Contains("DvListSource1") || sheetName[0].ToUpper().Contains("FILTERDATABASE") || sheetName[0].ToUpper().Contains("PRINT_TITLES"))
                        continue;

                    // Each remaining table is opened once to test HasRows; sheets without data
                    // rows are left out of the list.
                    OleDbCommand cmd = new OleDbCommand("SELECT * FROM [" + dt.Rows[i]["TABLE_NAME"].ToString() + "]", con);
                    OleDbDataReader dr;
                    dr = cmd.ExecuteReader();
                    bool hasRows = dr.HasRows;
                    dr.Close();

                    if (hasRows == false)
                        continue;

                    // Key is the raw table name, later placed in brackets in LoadExcelSheet's
                    // SELECT; the display value drops quotes, so "'My Sheet$'" shows as "My
                    // Sheet".
                    this.cmbSheet.Items.Add(new KeyValuePair<string, string>(dt.Rows[i]["TABLE_NAME"].ToString(), sheetName[0].Replace("'", "").Trim()));
                }

                // Selecting the first sheet here does not load it: the list was just cleared, so
                // the change has no removed item and cmbSheet_SelectionChanged returns early.
                this.cmbSheet.SelectedIndex = 0;

                con.Close();
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException is not shown; GVar.SetUpAccessDataBaseX64 is called
                // and the refresh reports failure.
                GVar.SetUpAccessDataBaseX64();
                return false;
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
                return false;
            }
            finally
            {
                // The finally block disposes the connection on every path, including the early
                // return after a null schema table.
                if (con != null)
                {
                    con.Dispose();
                }
            }

            return true;
        }

        private bool LoadExcelSheet()
        {
            try
            {

                // Needs an existing file and a chosen sheet; the key of the selected item names
                // the table to read.
                if (!IsValidExcelFile()) { return false; }

                // DataTable로 excel임포트
                string conString = GMod.GetExcelConnectString(this.txtPath.Text);
                DataTable dt = new DataTable();
                using (OleDbConnection con = new OleDbConnection(conString))
                {
                    con.Open();

                    OleDbCommand cmd = new OleDbCommand("SELECT * FROM [" + this.cmbSheet.SelectedValue.ToString() + "]", con);

                    OleDbDataAdapter adapter = new OleDbDataAdapter();
                    adapter.SelectCommand = cmd;
                    // Fill reads the whole sheet, so the grid, the row count and the valid ranges
                    // all cover every data row.
                    adapter.Fill(dt);
                }

                this.dataGridExcel.ItemsSource = dt;

                // FillComboBoxItems reads the grid's columns, so it runs only after the grid has
                // been given the new table.
                RefreshDataCount();

                this.FillComboBoxItems();

                string message = string.Format(Properties.Resources.Str04399, ((KeyValuePair<string, string>)this.cmbSheet.SelectedItem).Value.ToString());
                AddLog(message);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
                return false;
            }
            return true;
        }

        private void RefreshDataCount()
        {
            if (this.dataGridExcel == null) return;

            // VisibleRowCount is also the upper bound IsValidRange uses, so the shown count is the
            // largest row number that can be imported.
            this.txtDataCnt.Text = this.dataGridExcel.VisibleRowCount.ToString("#,##0");
        }

        private void FillComboBoxItems()
        {
            List<string> excelHeaders = new List<string>();
            // Item 0 is "*", meaning no column mapped; the first grid column's header is not
            // listed, so combo index i always names grid column i, which GetCellValue and the log
            // entries rely on.
            excelHeaders.Add("*");

            for (int i = 1; i < this.dataGridExcel.Columns.Count; i++)
            {
                excelHeaders.Add(this.dataGridExcel.Columns[i].HeaderCaption.ToString());
            }

            foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                if (cmb.Tag != null)
                {
                    // All tagged combo boxes share one header list, so a combo's selected index is
                    // a grid column index.
                    cmb.ItemsSource = excelHeaders;
                    this.SelectComboBoxItem(cmb);
                }
            }
        }

        /// <summary>
        /// Preselects the header that exactly equals the tag's label, so a sheet whose header
        /// matches a field's label maps itself; with no match index 0, "not mapped", is chosen.
        /// </summary>
        private void SelectComboBoxItem(ComboBox _cmb)
        {
            if (_cmb == null || _cmb.Tag == null) return;

            for (int i = 0; i < _cmb.Items.Count; i++)
            {
                string str0 = _cmb.Items[i].ToString();

                if (str0.Equals(((ComboBoxTag)_cmb.Tag).label))
                {
                    _cmb.SelectedIndex = i;
                    return;
                }
            }
            _cmb.SelectedIndex = 0;
        }

        /// <summary>
        /// General log entry; _rowIndex is the zero-based grid row, stored one-based, so 4 becomes
        /// "5", and -1 stores no row at all.
        /// </summary>
        private void AddLog(string _message, int _rowIndex = -1, MjComboBox _cmb = null)
        {
            try
            {
                var logs = new ListViewLog();

                logs.logDateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                logs.logMessage = _message;
                logs.logExcelRow = _rowIndex == -1 ? string.Empty : (_rowIndex + 1).ToString();
                logs.logExcelColumn = _cmb == null ? string.Empty : _cmb.SelectedIndex.ToString();
                // The header caption is taken from the grid column at the combo's selected index,
                // matching the combo item layout built in FillComboBoxItems.
                logs.logHeaderCaption = _cmb == null ? string.Empty : this.dataGridExcel.Columns[_cmb.SelectedIndex].HeaderCaption.ToString();
                logs.logComboBoxLabel = _cmb == null ? string.Empty : ((ComboBoxTag)_cmb.Tag).label;

                this.listViewLog.Items.Add(logs);
                this.listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
            }
        }

        /// <summary>
        /// Typed log entry: the message comes from the error kind and the combo's label, and the
        /// row is always recorded one-based.
        /// </summary>
        private void AddLog(ImportErrorType _type, int _rowIndex, MjComboBox _cmb = null)
        {
            try
            {
                string error = string.Empty;

                switch (_type)
                {
                    case ImportErrorType.DUPLICATION:
                        error = string.Format(Properties.Resources.Str04401, ((ComboBoxTag)_cmb.Tag).label);
                        break;

                    case ImportErrorType.DATA:
                        error = string.Format(Properties.Resources.Str04396, ((ComboBoxTag)_cmb.Tag).label);
                        break;

                    case ImportErrorType.TYPE_CASTING:
                        error = string.Format(Properties.Resources.Str04400, ((ComboBoxTag)_cmb.Tag).label);
                        break;

                    case ImportErrorType.DB_UPDATE:
                        error = Properties.Resources.Str04427;
                        break;

                    case ImportErrorType.DB_INSERT:
                        error = Properties.Resources.Str04397;
                        break;

                    case ImportErrorType.CLOSING_DATA:
                        error = string.Format(Properties.Resources.Str04398, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                }

                var logs = new ListViewLog();

                logs.logDateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                logs.logMessage = error;
                logs.logExcelRow = (_rowIndex + 1).ToString();
                logs.logExcelColumn = _cmb == null ? string.Empty : _cmb.SelectedIndex.ToString();
                logs.logHeaderCaption = _cmb == null ? string.Empty : this.dataGridExcel.Columns[_cmb.SelectedIndex].HeaderCaption.ToString();
                logs.logComboBoxLabel = _cmb == null ? string.Empty : ((ComboBoxTag)_cmb.Tag).label;

                this.listViewLog.Items.Add(logs);
                this.listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
            }
        }

        /// <summary>
        /// Each entry is written in its ToString form, one per line, to the clipboard; with no
        /// entries nothing is copied.
        /// </summary>
        private void CopyLog(bool _isSelectAll)
        {
            try
            {
                if (this.listViewLog.Items.Count < 1) return;

                var sb = new System.Text.StringBuilder();

                if (_isSelectAll)
                {
                    foreach (ListViewLog item in this.listViewLog.Items)
                    {
                        sb.AppendLine(item.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog item in this.listViewLog.SelectedItems)
                    {
                        sb.AppendLine(item.ToString());
                    }
                }
                Clipboard.SetText(sb.ToString());
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
            }
        }

        /// <summary>
        /// Same lines as CopyLog, written to a text file in UTF-8.
        /// </summary>
        private void SaveLog(bool _isSelectAll)
        {
            try
            {
                if (this.listViewLog.Items.Count < 1) return;

                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                dlg.Title = Properties.Resources.Str04402;
                dlg.DefaultExt = ".txt";
                dlg.Filter = "Text (*.txt)|*.txt;";


                if (dlg.ShowDialog() != true) return;

                // The second argument appends to an existing file instead of replacing it.
                StreamWriter sw = new StreamWriter(dlg.FileName, true, Encoding.UTF8);

                if (_isSelectAll)
                {
                    foreach (ListViewLog item in this.listViewLog.Items)
                    {
                        sw.WriteLine(item.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog item in this.listViewLog.SelectedItems)
                    {
                        sw.WriteLine(item.ToString());
                    }
                }

                sw.Close();
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
            }
        }

        private void DeleteLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1) return;
                // The confirmation text differs between clearing all entries and removing the
                // selected ones; any answer but Yes leaves the log unchanged.
                if (MsgBox.ShowYesNo(_isSelectAll ? Properties.Resources.Str04404 : Properties.Resources.Str04405) != MessageBoxResult.Yes) return;

                if (_isSelectAll)
                {
                    listViewLog.Items.Clear();
                }
                else
                {
                    // The selection is copied to an array first, because removing items changes
                    // SelectedItems and enumerating it directly would fail.
                    foreach (object item in listViewLog.SelectedItems.Cast<object>().ToArray())
                    {
                        listViewLog.Items.Remove(item);
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
            }
        }

        /// <summary>
        /// Turns a log entry back into a grid position: row "5" and column "3" focus row handle 4
        /// in grid column 3; a column that does not parse falls back to column 0.
        /// </summary>
        private void ExcelCellSelection(ListViewLog _log)
        {
            try
            {
                // Entries without a row, such as start and finish messages, do nothing.
                if (_log.logExcelRow == string.Empty) return;

                int rowIdx = 0;
                int colIdx = 0;

                if (!int.TryParse(_log.logExcelRow, out rowIdx)) return;
                if (!int.TryParse(_log.logExcelColumn, out colIdx)) colIdx = 0;

                // Row or column numbers beyond the current grid are ignored, e.g. after another
                // sheet has been loaded.
                if (rowIdx > this.dataGridExcel.VisibleRowCount || colIdx > this.dataGridExcel.Columns.Count) return;

                this.dataGridExcel.View.FocusedRowHandle = Convert.ToInt32(rowIdx - 1);
                this.dataGridExcel.CurrentColumn = this.dataGridExcel.Columns[colIdx];
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
            }
        }

        private bool IsValidControls()
        {
            // Order matters: IsValidRange sets the row range the rest of the import uses, and
            // IsValidCompareComboBox needs the sheet's headers to be loaded.
            if (!IsValidInnerData()) return false;

            if (!IsValidExcelFile()) return false;
            if (!IsValidRange()) return false;
            if (!IsValidCompareComboBox()) return false;

            return true;
        }

        private bool IsValidInnerData()
        {
            // Office and storehouse must both be chosen, because every imported row takes their
            // codes.
            if (fbOffices.Text == "" || fbStoreHouses.Text == "")
            {
                MsgBox.ShowInformation(Properties.Resources.Str09144, "");
                return false;
            }
            return true;
        }

        private bool IsValidExcelFile()
        {
            if (this.txtPath.Text == null || this.txtPath.Text == string.Empty || File.Exists(this.txtPath.Text) == false)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04392, "");
                return false;
            }

            if (cmbSheet == null || cmbSheet.SelectedItem == null)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04403, "");
                return false;
            }

            return true;
        }

        private bool IsValidRange()
        {
            // Without a range the whole grid is taken, rows 1 to VisibleRowCount.
            if (this.chkRange.IsChecked == null || this.chkRange.IsChecked == false)
            {
                m_fromIndex = 1;
                m_toIndex = this.dataGridExcel.VisibleRowCount;
                return true;
            }

            m_fromIndex = (int)this.txtFrom.Value;
            m_toIndex = (int)this.txtTo.Value;

            // Both ends must lie within 1..VisibleRowCount and from must not exceed to; with 20
            // rows, 3 to 10 passes, while 12 to 10 or 0 to 5 is refused.
            if (m_fromIndex < 1 || m_fromIndex > this.dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04406, "");
                return false;
            }

            if (m_toIndex < 1 || m_toIndex > this.dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04409, "");
                return false;
            }

            if (m_fromIndex > m_toIndex)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04410, "");
                return false;
            }
            return true;
        }

        private bool IsValidCompareComboBox()
        {
            // Quantity must always be mapped; index 0 is the "*" item, which means no column.
            if (cmbQnt.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04618, GMod.GetApplicationProductName());
                return false;
            }

            // The comparison type chooses which product key must be mapped: 0 product code, 1
            // barcode, 2 second code; IsValidDataType reads only the chosen key.
            switch (cmbProdCmpType.SelectedIndex)
            {
                case 0:
                    if (cmbPcode.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04621, "");
                        this.cmbPcode.Focus();
                        return false;
                    }
                    break;
                case 1:
                    if (cmbPce_bcode1.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04620, "");
                        this.cmbPce_bcode1.Focus();
                        return false;
                    }
                    break;
                case 2:
                    if (cmbCode2.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04622, "");
                        this.cmbCode2.Focus();
                        return false;
                    }
                    break;
            }
            return true;
        }

        private bool IsValidExcelData()
        {
            // MakeDataTable must run first, because the later checks write the cell values into
            // its rows.
            if (!MakeDataTable()) { return false; }
            if (!IsValidDealDate()) { return false; }
            if (!IsValidData()) { return false; }
            if (!IsValidDataType()) { return false; }

            return true;
        }

        private bool MakeDataTable()
        {
            // LoadMaster replaces m_dtTable with an empty table of the stock_check layout; one new
            // row is then added for each row in the range.
            LoadMaster();

            for (int i = m_fromIndex; i <= m_toIndex; i++)
            {
                // Called toIndex - fromIndex + 1 times, e.g. 8 times for 3 to 10, matching the
                // rows IsValidDataType indexes as Rows[i - fidx].
                m_dbObject.GetNewRow(m_dtTable);
            }

            return true;
        }

        private bool IsValidDealDate()
        {
            bool returnValue = true;

            // 기 마감체크
            if (System.DateTime.Compare(this.dtpDate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                // A date on or before the last closing date is refused before any row is looked
                // at.
                returnValue = false;
                AddLog(Properties.Resources.Str04398, -1);
                return returnValue;
            }

            // Counts stock_check rows already held for this date, office and storehouse; if any
            // exist, answering No cancels, and Yes continues so DataImport updates the matching
            // products.
            string where = string.Empty;
            where = " dealdate = '" + this.dtpDate.DateTime.ToString("yyyy-MM-dd") + "'";
            where = where + " AND ocode = " + this.fbOffices.Code;
            where = where + " AND scode = " + this.fbStoreHouses.Code;

            if (GVar.Db.GetRowCount("stock_check"
                , where, false) > 0
                && MsgBox.ShowYesNo(Properties.Resources.Str09004) == MessageBoxResult.No
                ) return false;

            return returnValue;
        }

        private bool IsValidData()
        {
            bool returnValue = true;

            // Checks the found codes, not just the finder text tested in IsValidInnerData.
            if (this.fbOffices.Code == string.Empty)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04433, "");
                this.fbOffices.Focus();
                return false;
            }
            if (this.fbStoreHouses.Code == string.Empty)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04429, "");
                this.fbStoreHouses.Focus();
                return false;
            }

            return returnValue;
        }

        private bool IsDate(object obj, ref DateTime datevalue)
        {
            DateTime dt;

            if (DateTime.TryParse(obj.ToString(), out dt))///날짜 형식인지 체크
            {
                datevalue = dt;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Copies mapped cells into m_dtTable and checks them; every row and combo is visited even
        /// after errors, so each bad cell gets its own log entry, and a single failure makes the
        /// result false.
        /// </summary>
        private bool IsValidDataType()
        {
            bool returnValue = true;

            // fidx is the zero-based first row; for 3 to 10, i runs over grid rows 2..9 and fills
            // table rows 0..7.
            int fidx = m_fromIndex - 1;
            int ocode = -1;
            int scode = -1;
            string dealdate = string.Empty;
            scode = GMod.ConvertToInt(fbStoreHouses.Code);
            ocode = GMod.ConvertToInt(fbOffices.Code);
            dealdate = dtpDate.DateText;
            for (int i = fidx; i < m_toIndex; i++)
            {
                int pidx = -1;
                DataRow dr = m_dtTable.Rows[i - fidx];
                // Office, storehouse and date come from the controls and are set on every row,
                // whatever the sheet holds.
                TableBase.ChangedAssign(dr, "scode", scode);
                TableBase.ChangedAssign(dr, "ocode", ocode);
                TableBase.ChangedAssign(dr, "dealdate", dealdate);
                foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
                {
                    // Index 0, "*", means the field is not mapped and is skipped.
                    if (cmb.SelectedIndex != 0)
                    {
                        pidx = -1;

                        if (cmb.Tag != null)
                        {
                            // The tag's field names the m_dtTable column, so the tag fields must
                            // match columns selected by LoadMaster.
                            DataColumn dc = m_dtTable.Columns[((ComboBoxTag)cmb.Tag).field];
                            // Quantity is always processed; of the three product keys, only the
                            // one matching the comparison type is read, and `continue` skips the
                            // others.
                            if (dc.ToString() == "act_qty") { } //허용
                            else
                            {
                                switch (cmbProdCmpType.SelectedIndex)
                                {
                                    case 0:
                                        if (dc.ToString() != "pcode") continue;
                                        break;
                                    case 1:
                                        if (dc.ToString() != "pce_bcode1") continue;
                                        break;
                                    case 2:
                                        if (dc.ToString() != "code2") continue;
                                        break;
                                }
                            }

                            // The cell is read as text from the grid column whose index equals the
                            // combo's selected index.
                            object value = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[cmb.SelectedIndex]).ToString();

                            // A blank cell marks the check failed and is logged against this row
                            // and combo, but the cell is still processed below.
                            if (value.ToString().TrimEnd().Equals(string.Empty))
                            {
                                returnValue = false;
                                AddLog(ImportErrorType.DUPLICATION, i, cmb);
                            }

                            string pCode = string.Empty;
                            string plCode = string.Empty;
                            // Product code mode: the cell text is matched against product_m.code1
                            // and the highest matching product code becomes the value.
                            if (cmbProdCmpType.SelectedIndex == 0 && dc.ToString() == "pcode" && this.cmbPcode.SelectedIndex > 0) //품목 코드가 선택 되었을 때, 품목 코드가 존재하는지 알기 위함
                            {
                                pCode = GVar.Db.AddSlashes(this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[cmb.SelectedIndex]).ToString());
                                pidx = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code1 ='" + pCode + "'", false));
                                value = pidx;
                            }
                            if (cmbProdCmpType.SelectedIndex == 1 && dc.ToString() == "pce_bcode1" && this.cmbPce_bcode1.SelectedIndex > 0)
                            {
                                // Barcode mode: the cell is matched against the piece and box
                                // barcode columns 1 to 3 of non-hidden products, and also 4 to 20
                                // when AddonAllalor is on; the highest match is stored in pcode.
                                plCode = GVar.Db.AddSlashes(this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[cmb.SelectedIndex]).ToString());
                                string strWhere = "(pce_bcode1 ='" + plCode + "' OR ";
                                strWhere = strWhere + "pce_bcode2 ='" + plCode + "' OR ";
                                strWhere = strWhere + "pce_bcode3 ='" + plCode + "' OR ";
                                strWhere = strWhere + "box_bcode1 ='" + plCode + "' OR ";
                                strWhere = strWhere + "box_bcode2 ='" + plCode + "' OR ";
                                strWhere = strWhere + "box_bcode3 ='" + plCode + "'";
                                if (GVar.ConfigDB.AddonAllalor)
                                {
                                    strWhere = strWhere + " OR pce_bcode4 = '" + plCode + "'";
                                    strWhere = strWhere + " OR pce_bcode5 = '" + plCode + "'";
                                    strWhere = strWhere + " OR pce_bcode6 = '" + plCode + "'";
                                    strWhere = strWhere + " OR pce_bcode7 = '" + plCode + "'";
                                    strWhere = strWhere + " OR pce_bcode8 = '" + plCode + "'";
                                    strWhere = strWhere + " OR pce_bcode9 = '" + plCode + "'";
                                    strWhere = strWhere + " OR pce_bcode10 = '" + plCode + "'";
                                    strWhere = strWhere + " OR pce_bcode11 = '" + plCode + "'";
                                    strWhere = strWhere + " OR pce_bcode12 = '" + plCode + "'";
                                    strWhere = strWhere + " OR pce_bcode13 = '" + plCode + "'";
                                    strWhere = strWhere + " OR pce_bcode14 = '" + plCode + "'";
                                    strWhere = strWhere + " OR pce_bcode15 = '" + plCode + "'";
                                    strWhere = strWhere + " OR pce_bcode16 = '" + plCode + "'";
                                    strWhere = strWhere + " OR pce_bcode17 = '" + plCode + "'";
                                    strWhere = strWhere + " OR pce_bcode18 = '" + plCode + "'";
                                    strWhere = strWhere + " OR pce_bcode19 = '" + plCode + "'";
                                    strWhere = strWhere + " OR pce_bcode20 = '" + plCode + "'";
                                    strWhere = strWhere + " OR box_bcode4 = '" + plCode + "'";
                                    strWhere = strWhere + " OR box_bcode5 = '" + plCode + "'";
                                    strWhere = strWhere + " OR box_bcode6 = '" + plCode + "'";
                                    strWhere = strWhere + " OR box_bcode7 = '" + plCode + "'";
                                    strWhere = strWhere + " OR box_bcode8 = '" + plCode + "'";
                                    strWhere = strWhere + " OR box_bcode9 = '" + plCode + "'";
                                    strWhere = strWhere + " OR box_bcode10 = '" + plCode + "'";
                                    strWhere = strWhere + " OR box_bcode11 = '" + plCode + "'";
                                    strWhere = strWhere + " OR box_bcode12 = '" + plCode + "'";
                                    strWhere = strWhere + " OR box_bcode13 = '" + plCode + "'";
                                    strWhere = strWhere + " OR box_bcode14 = '" + plCode + "'";
                                    strWhere = strWhere + " OR box_bcode15 = '" + plCode + "'";
                                    strWhere = strWhere + " OR box_bcode16 = '" + plCode + "'";
                                    strWhere = strWhere + " OR box_bcode17 = '" + plCode + "'";
                                    strWhere = strWhere + " OR box_bcode18 = '" + plCode + "'";
                                    strWhere = strWhere + " OR box_bcode19 = '" + plCode + "'";
                                    strWhere = strWhere + " OR box_bcode20 = '" + plCode + "'";
                                }
                                strWhere += ")";
                                strWhere += " AND hidden = 0";
                                pidx = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code",
                                    strWhere, false));
                                value = pidx;
                                dr["pcode"] = value;
                            }
                            if (cmbProdCmpType.SelectedIndex == 2 && dc.ToString() == "code2" && this.cmbCode2.SelectedIndex > 0) //품목 코드2가 선택 되었을 때, 품목이 존재하는지 알기 위함
                            {
                                // Second-code mode: the cell is matched against product_m.code2,
                                // and the highest matching product code is stored in pcode.
                                pCode = GVar.Db.AddSlashes(this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[cmb.SelectedIndex]).ToString());
                                pidx = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code2 ='" + pCode + "'", false));
                                value = pidx;
                                dr["pcode"] = value;
                            }
                            if (dc.ToString() != "act_qty")
                            {
                                // A pidx still at -1 or converted to 0 is treated as no product
                                // found; the row is logged and the field is left unset.
                                if (pidx == -1 || pidx == 0)
                                {
                                    returnValue = false;
                                    AddLog(Properties.Resources.Str04743, i, cmb);
                                    continue;
                                }
                                else if (!TableBase.IsValidDataType(dc, value))
                                {
                                    returnValue = false;
                                    AddLog(ImportErrorType.TYPE_CASTING, i, cmb);
                                    continue;
                                }
                                // The value is set only after it passes TableBase.IsValidDataType
                                // for the target column's type.
                                TableBase.ChangedAssign(dr, ((ComboBoxTag)cmb.Tag).field, value);
                            }

                            //수량
                            else if (dc.ToString() == "act_qty")
                            {
                                // Only "-" and empty quantities are refused here; other text is
                                // passed to the row as it is.
                                if (value.ToString() == "-" || value.ToString() == string.Empty)
                                {
                                    returnValue = false;
                                    AddLog(ImportErrorType.TYPE_CASTING, i, cmb);
                                    continue;
                                }
                                TableBase.ChangedAssign(dr, ((ComboBoxTag)cmb.Tag).field, value);
                            }

                        }
                    }
                }
            }
            return returnValue;
        }


        private bool LoadMaster()
        {
            // Selects by nidx = -1 so the result has stock_check's column layout, with qty renamed
            // act_qty and pce_bcode1 and code2 joined from product_m, to match the combo tag
            // fields.
            StringBuilder sb = new StringBuilder();
            //SELECT
            sb.Append("SELECT s.nidx, s.dealdate, s.pcode, s.ocode, s.scode, s.qty AS act_qty, s.remarks, p.pce_bcode1, p.code2");
            //FROM
            sb.AppendFormat(" FROM {0} AS s", "stock_check");

            //INNER JOIN
            sb.Append(" INNER JOIN employees AS e1 ON s.data_updater=e1.code");
            sb.Append(" INNER JOIN product_m AS p ON s.pcode = p.code ");

            //WHERE
            sb.AppendFormat(" where s.nidx={0}", -1);

            string sql = sb.ToString();
            // Each import attempt starts from a fresh table, so rows from an earlier attempt do
            // not carry over.
            if (m_dtTable != null) m_dtTable = null;
            m_dtTable = GVar.Db.GetDataTable(sql, true, false);
            return true;
        }

        /// <summary>
        /// Writes m_dtTable row by row: a stock_check row with the same product, office, storehouse
        /// and date is updated, otherwise a new one is inserted; the progress dialog counts rows
        /// and closes on every exit.
        /// </summary>
        private bool DataImport()
        {
            int succ = 0;

            double fullCount = m_dtTable.Rows.Count;

            var pd = new ProgressDialog();
            string str = string.Empty;
            str = Properties.Resources.Str01352;
            pd.Show(this.Owner, str + Properties.Resources.Str04414, fullCount);

            foreach (DataRow dr in m_dtTable.Rows)
            {

                string pcode = dr["pcode"].ToString();

                string ocode = dr["ocode"].ToString();
                string scode = dr["scode"].ToString();
                // The stored date text is parsed and rewritten as yyyy-MM-dd to match the dealdate
                // comparison in the lookup query.
                string dealdate = System.DateTime.Parse(dr["dealdate"].ToString()).ToString("yyyy-MM-dd");

                string chkNidx = string.Empty;
                chkNidx =
                    GVar.Db.ExecuteScalar(string.Format("SELECT nidx FROM stock_check WHERE pcode = {0} AND ocode = {1} AND scode = {2} AND dealdate = '{3}'", pcode, ocode, scode, dealdate), false);

                // No nidx returned means no existing row, so the row is inserted; otherwise that
                // nidx is updated and recorded under the logged-in user.
                if (chkNidx == null || chkNidx == string.Empty)
                {
                    if (!m_dbObject.DBInsert(dr, pcode, ocode, scode, GVar.LoginUser.UserCode, dealdate, "-1", "-1"))
                    {
                        pd.Close();
                        return false;
                    }
                }
                else
                {

                    if (!m_dbObject.DBUpdate(dr, chkNidx, GVar.LoginUser.UserCode, dealdate))
                    {
                        pd.Close();
                        return false;
                    }
                }

                succ++;
                pd.Increase();
            }
            pd.Close();

            // Logs how many rows were written; it is reached only when all rows succeeded.
            AddLog(succ + Properties.Resources.Str04422, -1);
            return true;
        }

        private void LogFileEdit()
        {

            string sFileName = string.Empty;
            string sLogPath = string.Empty;

            // Log files go to a folder under the current working directory, which is created on
            // first use.
            sLogPath = Directory.GetCurrentDirectory() + "\\DBS\\회계전표엑셀가져오기_로그";
            if (!Directory.Exists(sLogPath)) Directory.CreateDirectory(sLogPath);


            if (this.txtPath.Text.Length > 0)
            {
                // The name is the file's base name after the last backslash and before the last
                // dot, prefixed with a time stamp, so stock.xlsx gives yyMMdd_HHmmss_stock.log.
                sFileName = this.txtPath.Text.Substring(this.txtPath.Text.LastIndexOf(@"\") + 1, this.txtPath.Text.Length - this.txtPath.Text.LastIndexOf(@"\") - 1);
                sFileName = sFileName.Substring(0, sFileName.LastIndexOf(@"."));
                this.m_sLogFileName = sLogPath + "\\" + DateTime.Now.ToString("yyMMdd_HHmmss_") + sFileName + ".log";
            }
        }

        private void AddTextLog(string midx, string data_created)
        {
            File.AppendAllText(m_sLogFileName,
                midx + ";" + DateTime.Parse(data_created).ToString("yyMMddHHmm") + Environment.NewLine);
        }
        #endregion [Functions]

        private void btnImpCancle_Click(object sender, RoutedEventArgs e)
        {
        }

        private void cmbProdCmpType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the first selection, which has no removed item, and empty lists, so the value
            // restored by InitControls is not written straight back.
            if (e.RemovedItems.Count == 0 || cmbProdCmpType.Items.Count == 0) return;

            m_cfgForm.SetValue("cmbProdCmpType", cmbProdCmpType.SelectedIndex.ToString());
        }

        private void fbOffices_AfterFind(object sender, bool succ)
        {
            // After an office is found, its code is put into the storehouse search settings, so
            // the storehouse finder searches with the current office.
            if (succ)
            {
                m_ParamsStoreHouse.Ocode = Convert.ToInt32(this.fbOffices.Code);
                this.fbStoreHouses.Parms = m_ParamsStoreHouse;
            }
        }
    }
}
