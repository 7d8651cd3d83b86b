/*
 * Imports per-product prices for one selected event from an Excel worksheet into the
 * event_x_product table, inside an MDI child window. The user picks a workbook, InitExcelSheet
 * lists its non-empty sheets over OLE DB, and LoadExcelSheet binds the chosen sheet to
 * dataGridExcel and offers its column captions in the mapping combo boxes, whose selected index
 * equals the grid column index. On import, IsValidControls fixes the 1-based row range in
 * m_fromIndex and m_toIndex, IsValidDataType resolves each row to a product code and stages rows
 * in m_dtTable_Prod, and DataImport then updates or inserts those staged rows. LogFileEdit must
 * set m_sLogFileName before DataImport, because each insert appends a line to that file, while
 * progress and errors also go to the on-screen log list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.Modules;
using System.Text;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class AllalorEventPriceImportUC : MdiChildCommon
    {
        #region Variables

        /// <summary>
        /// Per-user form settings; it stores the last selected indexes of cmbProdCmpType,
        /// cmbCompare and cmbOverwrite and is handed to LoadedCommon and ClosingCommon.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings looked up by the form config's ID, so it can only be created after
        /// m_cfgForm; applied to dataGridExcel in InitDataGrid.
        /// </summary>
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Creates the staging rows and performs the validation, insert and update calls against
        /// event_x_product during import.
        /// </summary>
        private J3Main.DbObject.Event_X_ProductTable m_dbObject_Prod;

        /// <summary>
        /// Staging table with the event_x_product column layout and no database rows; LoadDetail
        /// recreates it on every import attempt, IsValidDataType adds the rows to import and
        /// DataImport walks its Rows.
        /// </summary>
        private DataTable m_dtTable_Prod;
        /// <summary>
        /// The staging row currently being filled inside the IsValidDataType loop.
        /// </summary>
        private DataRow m_dtRow_Prod;

        /// <summary>
        /// Empty table with selected product_m columns, used only for its column types: each mapped
        /// cell is type-checked against the column named by its combo box's ComboBoxTag.field, so
        /// those field names must exist in this table.
        /// </summary>
        private DataTable m_dtTable_Check;


        /// <summary>
        /// First and last sheet rows to import, 1-based and inclusive, set by IsValidRange; rows 3
        /// to 5 make the loop visit grid indexes 2, 3 and 4.
        /// </summary>
        private int m_fromIndex;
        private int m_toIndex;

        /// <summary>
        /// Address passed to the browser by btnHelp_Click.
        /// </summary>
        private string m_helpAddr = "http://www.helpdesk.example/faq/excel_sales.html";

        private Dictionary<readTextClass, string> dic = new Dictionary<readTextClass, string>();
        private Dictionary<string, int> masterKey = new Dictionary<string, int>();

        /// <summary>
        /// Path of the text log for the current import; LogFileEdit sets it before DataImport, and
        /// AddTextLog appends one line per inserted row.
        /// </summary>
        private String m_sLogFileName = String.Empty;

        #endregion
        #region Events
        /// <summary>
        /// The form config is read first because the grid config is keyed by its ID; the DB object
        /// works on the shared GVar.Db connection.
        /// </summary>
        public AllalorEventPriceImportUC()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_dbObject_Prod = new DbObject.Event_X_ProductTable(GVar.Db);

            sp1.Visibility = System.Windows.Visibility.Hidden;
        }
        /// <summary>
        /// If LoadedCommon or the rest of InitControls reports failure, the window closes before
        /// the user can use it.
        /// </summary>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls()) Close();
        }
        /// <summary>
        /// Access is checked against the "EventPriceManageUC" permission with view-or-use rights,
        /// so this import follows the rights of that screen; without them the window closes before
        /// any file is read.
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth("EventPriceManageUC", DbObject.AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }

            // InitControls may have restored the last workbook path from settings; in that case
            // the sheet list and grid are loaded at once through the refresh button.
            if (txtPath.Text != "")
                ControlsUtil.PerformClick(btnRefresh);
        }
        private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
        }
        /// <summary>
        /// F2 and F5 act only when no modifier key is held; marking the event handled keeps the key
        /// from reaching the focused child control.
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
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // The sheets are reloaded only when a file was actually chosen; a cancelled dialog
            // leaves the current grid as it was.
            if (OpenFile())
                ControlsUtil.PerformClick(btnRefresh);
        }
        /// <summary>
        /// Refresh runs in two stages: InitExcelSheet rebuilds the sheet list, then LoadExcelSheet
        /// reads the selected sheet. A failure in either clears path, sheets, grid and mappings
        /// through ResetControls, and the cursor is restored on both exits.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            Cursor = System.Windows.Input.Cursors.Wait;
            if (!InitExcelSheet())
            {
                ResetControls();
                Cursor = System.Windows.Input.Cursors.Arrow;
                return;
            }
            if (!LoadExcelSheet()) ResetControls();

            Cursor = System.Windows.Input.Cursors.Arrow;
        }
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // Starts Internet Explorer by its executable name with the help address as argument.
            System.Diagnostics.Process.Start("IEXPLORE.EXE", m_helpAddr);
        }
        /// <summary>
        /// The order is required: IsValidControls sets m_fromIndex and m_toIndex used in the
        /// confirmation text, IsValidExcelData fills m_dtTable_Prod, and LogFileEdit must name the
        /// log file before DataImport writes to it.
        /// </summary>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            Cursor = System.Windows.Input.Cursors.Wait;

            // 사전 검사
            if (!IsValidControls())
            {
                Cursor = System.Windows.Input.Cursors.Arrow;
                return;
            }

            // 임포트 (서버)
            string message = string.Format(J3Main.Properties.Resources.Str04379, m_fromIndex, m_toIndex, m_toIndex - m_fromIndex + 1);
            // Five resource paragraphs are placed ahead of the range text, each separated by a
            // blank line.
            message = J3Main.Properties.Resources.Str04380 + "\n\n" + J3Main.Properties.Resources.Str04381 + "\n\n" + J3Main.Properties.Resources.Str04382 + "\n\n" + J3Main.Properties.Resources.Str04383 + "\n\n" + J3Main.Properties.Resources.Str04384 + "\n\n" + message;
            if (MsgBox.ShowYesNo(message) != MessageBoxResult.Yes)
            {
                Cursor = Cursors.Arrow;
                return;
            }

            // Marks the start of the data check in the on-screen log.
            AddLog(J3Main.Properties.Resources.Str04390);

            // 데이터 가능 여부 검사
            if (!IsValidExcelData())
            {
                Cursor = Cursors.Arrow;
                AddLog(J3Main.Properties.Resources.Str04388);
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04385, GMod.GetApplicationProductName());
                return;
            }

            AddLog(J3Main.Properties.Resources.Str04388);
            // Builds the log file name from the current time and workbook name so every import run
            // writes a separate file.
            LogFileEdit();
            AddLog(J3Main.Properties.Resources.Str04395);

            // DataImport stops at the first row whose validation, insert or update fails; rows
            // written before that point are not undone by this method.
            if (!DataImport())
            {
                Cursor = Cursors.Arrow;
                AddLog(J3Main.Properties.Resources.Str04386);
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04394, GMod.GetApplicationProductName());

            }

            // The closing log entry is added whether the import succeeded or not.
            Cursor = Cursors.Arrow;
            AddLog(J3Main.Properties.Resources.Str04389);
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// Enter on an empty path opens the file dialog; with a path present, MyMoveFocus handles
        /// navigation keys, and keys it does not handle leave focus in the text box.
        /// </summary>
        private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (txtPath.Text == string.Empty && e.Key == Key.Return)
                ControlsUtil.PerformClick(btnOpen);
            if (txtPath.Text != string.Empty && ControlsUtil.MyMoveFocus(sender, e, true))
                e.Handled = true;
            else
                txtPath.Focus();
        }
        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.PerformClick(btnOpen);
        }
        /// <summary>
        /// Nothing is done when no item was removed, which is the case when InitExcelSheet sets the
        /// first sheet on a freshly cleared list, since btnRefresh_Click loads that sheet itself; a
        /// null selection after clearing is ignored too.
        /// </summary>
        private void cmbSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (
                e.RemovedItems.Count == 0
                || cmbSheet == null
                || cmbSheet.SelectedItem == null
                )
                return;

            if (!LoadExcelSheet())
            {
                ResetControls();
                return;
            }

        }
        /// <summary>
        /// The range inputs are enabled only when the box is checked; an indeterminate null state
        /// falls into the default branch and disables them.
        /// </summary>
        private void chkRange_Click(object sender, RoutedEventArgs e)
        {
            switch (chkRange.IsChecked)
            {
                case true:
                    txtFrom.IsEnabled = true;
                    txtTo.IsEnabled = true;
                    break;
                default:
                    txtFrom.IsEnabled = false;
                    txtTo.IsEnabled = false;
                    break;
            }
        }
        /// <summary>
        /// Toolbar buttons work on every log entry, while the context menu and keyboard shortcuts
        /// work on the selected entries only.
        /// </summary>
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
        /// Enter jumps to the grid cell of the selected entry; Ctrl+A, Ctrl+C and Ctrl+S select,
        /// copy or save, and Delete removes the selection after confirmation.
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
                default:
                    return;
            }
        }
        private void listViewLog_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The clicked element's DataContext is the log entry under the mouse; a click on empty
            // list space has no entry and is ignored.
            var _log = ((FrameworkElement)e.OriginalSource).DataContext as ListViewLog;
            if (_log != null) ExcelCellSelection(_log);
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
        #region Functions - General
        /// <summary>
        /// Prepares the window: common loading, layout for the add-on option, the grid style,
        /// mapping combo tags, the event list, saved option indexes and the last workbook path.
        /// </summary>
        private bool InitControls()
        {
            if (!LoadedCommon(m_cfgForm))
                return false;

            // Without the AddonAllalor option, the row definition rdef is given zero height,
            // hiding whatever is placed in that row.
            if (!GVar.ConfigDB.AddonAllalor)
            {
                GridLengthConverter gridLengthConverter = new GridLengthConverter();
                rdef.Height = (GridLength)gridLengthConverter.ConvertFromString("0");
            }

            // init DataGrid
            InitDataGrid();

            InitComboBox();

            // The event list gets a placeholder entry at index 0, and IsValidCompareComboBox
            // treats index 0 as no event chosen.
            FillComboBoxUtil.Fill(cmbEventPrice, DbObject.EventPriceTable.GetFillComboBoxData(), "[선택]", null);

            // Restores the saved option indexes, defaulting to 0; int.Parse throws if a stored
            // value is not a whole number.
            cmbProdCmpType.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbProdCmpType", "0"));
            cmbCompare.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbCompare", "0"));
            cmbOverwrite.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbOverwrite", "0"));

            // excel reader
            string lastFile = J3Main.Properties.Settings.Default.ImportExcelPath_EventPrice;
            // Only an existing file is restored; a stale path is cleared from the settings so it
            // is not offered again.
            if (File.Exists(lastFile))
                txtPath.Text = lastFile;
            else
            {
                J3Main.Properties.Settings.Default.ImportExcelPath_EventPrice = string.Empty;
                J3Main.Properties.Settings.Default.Save();
            }

            return true;
        }
        private void InitDataGrid()
        {
            dataGridExcel.SetMjStyle(m_cfgGrid, this);
        }
        /// <summary>
        /// Each mapping combo box gets a ComboBoxTag: the label text is used to auto-select a
        /// matching column header and in error messages, and the field names a m_dtTable_Check
        /// column for the type check or is "temp" for lookup-only fields that are not type-checked.
        /// </summary>
        private bool InitComboBox()
        {
            try
            {
                cmbPcode.Tag = new ComboBoxTag(lblPcode.Content.ToString(), "temp");
                cmbPcode2.Tag = new ComboBoxTag(lblPcode2.Content.ToString(), "temp");
                cmbPname.Tag = new ComboBoxTag(lblPname.Content.ToString(), "temp");
                cmbPnorm.Tag = new ComboBoxTag(lblPnorm.Content.ToString(), "temp");
                cmbPrice.Tag = new ComboBoxTag(lblPrice.Content.ToString(), "box_qty");

                // cmbPriceNo gets a tag only with the add-on option; untagged combo boxes receive
                // no column list in FillComboBoxItems.
                if (GVar.ConfigDB.AddonAllalor)
                {
                    cmbPriceNo.Tag = new ComboBoxTag(lblPriceNo.Content.ToString(), "prod_cate_code");
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Shows the file dialog starting at the folder of the last imported workbook, or the
        /// desktop when none is stored, and saves the chosen path for the next session.
        /// </summary>
        private bool OpenFile()
        {
            string initialDirectory = string.Empty;
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();

                initialDirectory = J3Main.Properties.Settings.Default.ImportExcelPath_EventPrice;
                // The stored value is a file path, so its directory is used; when that directory
                // no longer exists the setting is cleared and the dialog opens at its own default.
                if (initialDirectory == string.Empty)
                    openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                else if (Directory.Exists(Path.GetDirectoryName(initialDirectory)))
                    openFileDialog.InitialDirectory = Path.GetDirectoryName(initialDirectory);
                else
                {
                    J3Main.Properties.Settings.Default.ImportExcelPath_EventPrice = string.Empty;
                    J3Main.Properties.Settings.Default.Save();
                }

                openFileDialog.DefaultExt = ".xls";
                openFileDialog.Filter = "Excel file|*.xls;*.xlsx;*.xlsm";

                bool? fileOpenResult = openFileDialog.ShowDialog();
                // ShowDialog returns false or null when the dialog is cancelled, and both end the
                // method without changing the path.
                if (fileOpenResult == false || !fileOpenResult.HasValue)
                    return false;

                if (!File.Exists(openFileDialog.FileName))
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str04393);
                    return false;
                }

                // The new path is written to the text box and to the application settings, where
                // InitControls and the next dialog pick it up.
                txtPath.Text = openFileDialog.FileName;

                if (txtPath.Text != "" || txtPath.Text != string.Empty)
                {
                    J3Main.Properties.Settings.Default.ImportExcelPath_EventPrice = txtPath.Text;
                    J3Main.Properties.Settings.Default.Save();
                }
            }
            catch (Exception ex)
            {
                // Any error while choosing the file clears all loaded sheet data through
                // ResetControls.
                MsgBox.ShowInformation(ex.Message);
                ResetControls();
                return false;
            }

            return true;
        }
        /// <summary>
        /// Returns the window to the no-file state: empty path, sheet list, grid and column lists,
        /// a recounted row total and a log entry.
        /// </summary>
        private void ResetControls()
        {
            txtPath.Text = string.Empty;

            cmbSheet.Items.Clear();
            dataGridExcel.ItemsSource = null;
            // Each mapping combo box inside fieldComboBoxes loses its column list, so no stale
            // mapping survives to the next sheet.
            foreach (MjComboBox c in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                c.ItemsSource = null;
            }

            RefreshDataCount();

            AddLog(J3Main.Properties.Resources.Str04387);
        }
        #endregion
        #region Functions - Etc
        /// <summary>
        /// Opens the workbook over OLE DB and lists worksheets that contain data; returns false and
        /// leaves the list unchanged on a missing file or read error.
        /// </summary>
        private bool InitExcelSheet()
        {
            OleDbConnection conn = null;

            try
            {
                if (txtPath.Text == null || txtPath.Text == string.Empty || !File.Exists(txtPath.Text))
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str04392 + " " + txtPath.Text);
                    return false;
                }

                conn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text));
                conn.Open();

                // The schema table has one row per sheet or named range, with TABLE_NAME values
                // such as Sheet1$ or Sheet1$_FilterDatabase.
                DataTable sheets = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                if (sheets == null)
                {
                    conn.Close();
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str04391);
                    return false;
                }

                cmbSheet.Items.Clear();
                cmbSheet.DisplayMemberPath = "Value";
                cmbSheet.SelectedValuePath = "Key";
                for (int i = 0; i < sheets.Rows.Count; i++)
                {
                    string sourceSheetName1 = sheets.Rows[i]["TABLE_NAME"].ToString();
                    // Splitting on '$' separates the sheet name from any suffix: "Sheet1$" gives
                    // "Sheet1" and an empty part and is kept, while "Sheet1$_FilterDatabase" is
                    // skipped because its second part contains FilterDatabase.
                    string[] sourceSheetName2 = sourceSheetName1.Split('$');
                    if (sourceSheetName2.Length > 1)
                    {
                        if (sourceSheetName2[1].Contains("FilterDatabase") || sourceSheetName2[1].Contains("Print_Titles"))
                            continue;
                    }

                    // Entries whose name part itself holds DvListSource1, FilterDatabase or
                    // Print_Titles, the latter two checked without regard to case, are skipped as
                    // well.
                    if (sourceSheetName2[0].Contains("DvListSource1")
                        || sourceSheetName2[0].ToUpper().Contains("FILTERDATABASE")
                        || sourceSheetName2[0].ToUpper().Contains("PRINT_TITLES")
                        )
                        continue;

                    // Each remaining sheet is queried and listed only if it returns at least one
                    // row; the reader is closed before the next command runs on the same
                    // connection.
                    OleDbCommand conn2 = new OleDbCommand("SELECT * FROM [" + sheets.Rows[i]["TABLE_NAME"].ToString() + "]", conn);
                    OleDbDataReader reader = conn2.ExecuteReader();
                    bool hasRows = reader.HasRows;
                    reader.Close();
                    if (!hasRows)
                        continue;

                    // The key keeps the raw TABLE_NAME for the SELECT in LoadExcelSheet; the shown
                    // text drops quotes, so "'My Sheet$'" is displayed as My Sheet.
                    cmbSheet.Items.Add(new KeyValuePair<string, string>(sheets.Rows[i]["TABLE_NAME"].ToString(), sourceSheetName2[0].Replace("'", "").Trim()));
                }

                // Selecting the first sheet here is skipped by cmbSheet_SelectionChanged, because
                // btnRefresh_Click loads the sheet right after this method.
                cmbSheet.SelectedIndex = 0;

                conn.Close();
            }
            catch (System.InvalidOperationException Exception)
            {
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
                // The connection is disposed on every exit, including the early return after an
                // empty schema table.
                if (conn != null)
                {
                    conn.Dispose();
                }
            }

            return true;
        }
        /// <summary>
        /// Reads the whole selected sheet into a new DataTable, binds it to the grid and rebuilds
        /// the column lists, so mapping indexes always refer to the currently shown sheet.
        /// </summary>
        private bool LoadExcelSheet()
        {
            try
            {
                if (!IsValidExcelFile())
                    return false;

                DataTable aTable = new DataTable();
                using (OleDbConnection conn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text)))
                {
                    conn.Open();

                    OleDbDataAdapter adapter = new OleDbDataAdapter();
                    // The raw table name from the selected item's key is wrapped in brackets,
                    // allowing sheet names with spaces or '$'.
                    OleDbCommand conn2 = new OleDbCommand("SELECT * FROM [" + cmbSheet.SelectedValue.ToString() + "]", conn);
                    adapter.SelectCommand = conn2;

                    adapter.Fill(aTable);
                }
                dataGridExcel.ItemsSource = aTable;

                // The row count and column lists depend on the new ItemsSource, so they are
                // refreshed only after binding.
                RefreshDataCount();

                FillComboBoxItems();

                string message = string.Format(J3Main.Properties.Resources.Str04399, ((KeyValuePair<string, string>)cmbSheet.SelectedItem).Value.ToString());
                AddLog(message);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows the grid's visible row count with thousands separators, for example 1,234; visible
        /// rows are also the limit used by IsValidRange.
        /// </summary>
        private void RefreshDataCount()
        {
            if (dataGridExcel == null)
                return;

            txtDataCnt.Text = dataGridExcel.VisibleRowCount.ToString("#,##0");
        }
        /// <summary>
        /// Builds the column list offered in each mapping combo box: index 0 is "*" for not mapped,
        /// and index i holds the caption of grid column i. For grid columns A, B, C the list is
        /// "*", B, C, and picking C (index 2) reads Columns[2]; grid column 0 is never offered.
        /// </summary>
        private void FillComboBoxItems()
        {
            List<string> columnHeader = new List<string>();
            columnHeader.Add("*");
            for (int i = 1; i < dataGridExcel.Columns.Count; i++)
            {
                columnHeader.Add(dataGridExcel.Columns[i].HeaderCaption.ToString());
            }

            // Only tagged combo boxes get the list, and each then tries to auto-select the column
            // matching its label.
            foreach (MjComboBox c in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
            {
                if (c.Tag != null)
                {
                    c.ItemsSource = columnHeader;
                    SelectComboBoxItem(c);
                }
            }
        }
        /// <summary>
        /// Selects the first item equal to the combo box's tag label, so a sheet column whose
        /// header matches the label text is mapped automatically; without a match the box falls
        /// back to "*" at index 0.
        /// </summary>
        private void SelectComboBoxItem(ComboBox _cmb)
        {
            if (_cmb == null || _cmb.Tag == null)
                return;

            for (int i = 0; i < _cmb.Items.Count; i++)
            {
                if (!_cmb.Items[i].Equals(((ComboBoxTag)_cmb.Tag).label))
                    continue;

                _cmb.SelectedIndex = i;
                return;
            }

            _cmb.SelectedIndex = 0;
        }

        /// <summary>
        /// One on-screen log entry. logExcelRow holds the 1-based sheet row and logExcelColumn the
        /// combo index, which is also the grid column index; both are empty for general messages.
        /// ToString gives "[time] row, caption : message" or "[time] message" when there is no row.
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
                string re = logExcelRow.Equals(string.Empty) ? string.Empty : logExcelRow + ", " + logHeaderCaption + " : ";
                return "[" + logDateTime + "] " + re + logMessage;
            }
        }
        /// <summary>
        /// Tag stored on each mapping combo box: label is the text compared against column headers
        /// and shown in error messages, field the m_dtTable_Check column used for type checks, or
        /// "temp" for lookup-only fields.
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
        /// Kinds of row error for the typed AddLog overload; DUPLICATION, DATA, TYPE_CASTING and
        /// CLOSING_DATA put the combo box label into their message, so they need a combo box.
        /// </summary>
        private enum ImportErrorType
        {
            DUPLICATION, DATA, TYPE_CASTING, DB_UPDATE, DB_INSERT, CLOSING_DATA, HIDDEN
        }

        /// <summary>
        /// Adds a general entry with no row or column, which ExcelCellSelection ignores, and
        /// scrolls the list to it.
        /// </summary>
        private void AddLog(string _message)
        {
            try
            {
                var log = new ListViewLog();
                log.logDateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                log.logMessage = _message;
                log.logExcelRow = string.Empty;
                log.logExcelColumn = string.Empty;
                log.logHeaderCaption = string.Empty;
                log.logComboBoxLabel = string.Empty;

                listViewLog.Items.Add(log);
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception _e)
            {
                MsgBox.ShowInformation(_e.Message);
            }

        }
        /// <summary>
        /// Adds a row error entry. _rowIndex is the 0-based grid row and is stored plus one; with
        /// _cmb at index 3 and _rowIndex 4, the entry shows row 5 and the caption of grid column 3.
        /// Any exception while building the entry is shown in a message box instead of being
        /// thrown.
        /// </summary>
        private void AddLog(ImportErrorType _type, int _rowIndex, MjComboBox _cmb = null)
        {
            try
            {

                string message = string.Empty;


                switch (_type)
                {
                    case ImportErrorType.DUPLICATION:
                        message = string.Format(J3Main.Properties.Resources.Str04401, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.DATA:
                        message = string.Format(J3Main.Properties.Resources.Str04396, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.TYPE_CASTING:
                        message = string.Format(J3Main.Properties.Resources.Str04400, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.DB_UPDATE:
                        message = J3Main.Properties.Resources.Str04427;
                        break;
                    case ImportErrorType.DB_INSERT:
                        message = J3Main.Properties.Resources.Str04397;
                        break;
                    case ImportErrorType.CLOSING_DATA:
                        message = string.Format(J3Main.Properties.Resources.Str04398, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.HIDDEN:
                        message = J3Main.Properties.Resources.Str09002;
                        break;
                }

                var log = new ListViewLog();
                log.logDateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                log.logMessage = message;
                log.logExcelRow = (_rowIndex + 1).ToString();
                log.logExcelColumn = _cmb == null ? string.Empty : _cmb.SelectedIndex.ToString();
                log.logHeaderCaption = _cmb == null ? string.Empty : (dataGridExcel.Columns[_cmb.SelectedIndex].HeaderCaption).ToString();
                log.logComboBoxLabel = _cmb == null ? string.Empty : ((ComboBoxTag)_cmb.Tag).label;

                listViewLog.Items.Add(log);
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception _e)
            {
                MsgBox.ShowInformation(_e.Message);
            }
        }

        /// <summary>
        /// Puts the chosen entries on the clipboard, one ToString line each; an empty log leaves
        /// the clipboard untouched.
        /// </summary>
        private void CopyLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                    return;

                StringBuilder log = new StringBuilder();
                if (_isSelectAll)
                {
                    foreach (ListViewLog l in listViewLog.Items)
                    {
                        log.AppendLine(l.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog l in listViewLog.SelectedItems)
                    {
                        log.AppendLine(l.ToString());
                    }
                }
                Clipboard.SetText(log.ToString());
            }
            catch (Exception e)
            {
                MsgBox.ShowInformation(e.Message);
            }
        }
        /// <summary>
        /// Writes the chosen entries to a text file, one ToString line each, in UTF-8.
        /// </summary>
        private void SaveLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                    return;

                Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                saveFileDialog.Title = J3Main.Properties.Resources.Str04402;
                saveFileDialog.DefaultExt = ".txt";
                saveFileDialog.Filter = "Text (*.txt)|*.txt;";

                if (saveFileDialog.ShowDialog() != true)
                    return;

                // The writer opens in append mode, so choosing an existing file adds lines after
                // its current content rather than replacing it.
                StreamWriter sw = new StreamWriter(saveFileDialog.FileName, true, Encoding.UTF8);
                if (_isSelectAll)
                {
                    foreach (ListViewLog _log in listViewLog.Items)
                    {
                        sw.WriteLine(_log.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog _log in listViewLog.SelectedItems)
                    {
                        sw.WriteLine(_log.ToString());
                    }
                }
                sw.Close();
            }
            catch (Exception e)
            {
                MsgBox.ShowInformation(e.Message);
            }
        }
        /// <summary>
        /// Removes all entries or only the selected ones after a yes/no question, whose text
        /// depends on which of the two is asked.
        /// </summary>
        private void DeleteLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                    return;

                string message = _isSelectAll ? J3Main.Properties.Resources.Str04404 : J3Main.Properties.Resources.Str04405;
                if (MsgBox.ShowYesNo(message) != MessageBoxResult.Yes)
                    return;

                if (_isSelectAll)
                    listViewLog.Items.Clear();
                else
                {
                    // using the ToArray prevents the InvalidOperationException whinge 
                    foreach (var item in listViewLog.SelectedItems.Cast<object>().ToArray())
                    {
                        listViewLog.Items.Remove(item);
                    }
                }
            }
            catch (Exception e)
            {
                MsgBox.ShowInformation(e.Message);
            }
        }
        /// <summary>
        /// Moves grid focus to the cell a log entry points at: row "5" and column "3" become row
        /// handle 4 and Columns[3], and a missing column number falls back to column 0. Entries
        /// without a row number, such as messages that carry the row only in their text, do
        /// nothing.
        /// </summary>
        private void ExcelCellSelection(ListViewLog _log)
        {
            try
            {
                if (_log.logExcelRow == string.Empty)
                    return;

                int row;
                if (!int.TryParse(_log.logExcelRow, out row)) return;

                int col;
                if (!int.TryParse(_log.logExcelColumn, out col)) col = 0;

                if (row > dataGridExcel.VisibleRowCount || col > dataGridExcel.Columns.Count)
                    return;

                dataGridExcel.View.FocusedRowHandle = Convert.ToInt32(row - 1);
                dataGridExcel.CurrentColumn = dataGridExcel.Columns[col];
            }
            catch (Exception e)
            {
                MsgBox.ShowInformation(e.Message);
            }
        }
        #endregion
        #region Functions - upload
        /// <summary>
        /// Checks run in this order; IsValidRange must pass before the confirmation text, since it
        /// sets m_fromIndex and m_toIndex.
        /// </summary>
        private bool IsValidControls()
        {
            if (!IsValidExcelFile()) return false;
            if (!IsValidRange()) return false;
            if (!IsValidCompareComboBox()) return false;


            return true;
        }
        /// <summary>
        /// Requires an existing workbook file and a selected sheet; each failure shows its own
        /// message.
        /// </summary>
        private bool IsValidExcelFile()
        {
            if (txtPath.Text == null || txtPath.Text == string.Empty || !File.Exists(txtPath.Text))
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04392);
                return false;
            }

            if (cmbSheet == null || cmbSheet.SelectedItem == null)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04403);
                return false;
            }

            return true;
        }
        /// <summary>
        /// With the range box unchecked the whole grid is used, rows 1 to VisibleRowCount. When
        /// checked, both ends must lie within 1 and the row count and from must not exceed to; with
        /// 50 rows, 10 to 60 fails the second check.
        /// </summary>
        private bool IsValidRange()
        {
            if (chkRange.IsChecked == null || chkRange.IsChecked == false)
            {
                m_fromIndex = 1;
                m_toIndex = dataGridExcel.VisibleRowCount;
                return true;
            }

            m_fromIndex = (int)txtFrom.Value;
            m_toIndex = (int)txtTo.Value;

            if (m_fromIndex < 1 || m_fromIndex > dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04406);
                return false;
            }

            if (m_toIndex < 1 || m_toIndex > dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04409);
                return false;
            }

            if (m_fromIndex > m_toIndex)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04410);
                return false;
            }

            return true;
        }
        /// <summary>
        /// An event must be chosen, since index 0 is the placeholder. cmbProdCmpType picks the
        /// product lookup key, 0 for code1, 1 for name and norm, 2 for code2, and the column
        /// feeding that key must be mapped; other indexes need no mapping.
        /// </summary>
        private bool IsValidCompareComboBox()
        {
            if (cmbEventPrice.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("행사명은 필수 입니다.");
                return false;
            }

            switch (cmbProdCmpType.SelectedIndex)
            {
                case 0:
                    if (cmbPcode.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(J3Main.Properties.Resources.Str04621);
                        cmbPcode.Focus();
                        return false;
                    }
                    break;
                case 1:
                    if (cmbPname.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(J3Main.Properties.Resources.Str04622);
                        cmbPname.Focus();
                        return false;
                    }
                    break;
                case 2:
                    if (cmbPcode2.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(J3Main.Properties.Resources.Str05883);
                        cmbPcode2.Focus();
                        return false;
                    }
                    break;
            }


            return true;
        }

        /// <summary>
        /// Returns the result of the per-row type and lookup check, which also fills
        /// m_dtTable_Prod.
        /// </summary>
        private bool IsValidExcelData()
        {
            // 타입이 잘못된 필드 체크

            if (!IsValidDataType()) return false;

            return true;
        }

        /// <summary>
        /// Parses the value's text as a date and writes it to datevalue only on success; on failure
        /// datevalue keeps what it held.
        /// </summary>
        private bool IsDate(object obj, ref DateTime datevalue)
        {
            DateTime dt;
            if (DateTime.TryParse(obj.ToString(), out dt))
            {
                datevalue = dt;
                return true;
            }
            return false;
        }


        /// <summary>
        /// Builds the staging rows for the chosen range. Each row reads its mapped cells, resolves
        /// a product code by the selected key, type-checks fields that are not "temp", and stages a
        /// row; rows with no product or a failed check are logged and skipped, while a product name
        /// of 100 characters or more stops the whole check.
        /// </summary>
        private bool IsValidDataType()
        {
            bool result = true;
            bool isDataAdding = true;




            // Both staging tables are rebuilt so rows from an earlier attempt are not imported
            // twice.
            if (!LoadDetail())
                return false;

            if (!LoadDetail_Check())
                return false;


            // 임포트 처리시 데이터 조건 체크


            int nidx = int.Parse(cmbEventPrice.SelectedValue.ToString());
            string sql = "";
            DataTable dtEventInfo;
            sql = "";
            // The event_price query confirms the event exists; only whether a row came back is
            // checked below.
            sql += "SELECT a.ocode, a.name, a.e_base_price, a.e_type, a.e_price";
            sql += " FROM event_price AS a ";
            sql = sql + " WHERE a.nidx = " + nidx;
            dtEventInfo = GVar.Db.GetDataTable(sql);

            if (dtEventInfo == null)
            {
                MessageBox.Show("행사정보를 가져오지 못하였습니다.", "확인");
                return false;
            }

            if (dtEventInfo.Rows.Count == 0)
            {
                MessageBox.Show("행사정보를 가져오지 못하였습니다.", "확인");
                return false;
            }

            // maxPriceNo is the highest multi_price seq, or 0 when that table is empty thanks to
            // IFNULL; it is fetched only with the add-on option and a mapped price-number column.
            int maxPriceNo = 0;
            if (GVar.ConfigDB.AddonAllalor)
            {
                if (cmbPriceNo.SelectedIndex > 0)
                {
                    maxPriceNo = int.Parse(GVar.Db.ExecuteScalar("SELECT IFNULL(MAX(a.seq), 0) AS seq FROM multi_price AS a"));
                }
            }

            double total = double.Parse(m_toIndex.ToString());
            MjWpfForms.ProgressDialog pbw = new MjWpfForms.ProgressDialog();
            pbw.Show(this.Owner, J3Main.Properties.Resources.Str04407, total);
            // The loop index is the 0-based grid row, so a range starting at row 1 begins with
            // index 0.
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                pbw.Increase();
                // -1 means not set: findPcode -1 is no product found, price -1 is no price in the
                // sheet so it is calculated later, and price_no -1 is an unmapped or empty cell.
                int findPcode = -1;
                string pcode = string.Empty;
                string pcode2 = string.Empty;
                string pname = string.Empty;
                string pnorm = string.Empty;
                double price = -1;
                double price_no = -1;

                // Each field is read only when its combo box maps a column, and since the combo
                // index equals the grid column index it selects the column directly.
                if (cmbPcode.SelectedIndex > 0)
                {
                    pcode = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPcode.SelectedIndex]).ToString();
                }

                if (cmbPcode2.SelectedIndex > 0)
                {
                    pcode2 = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPcode2.SelectedIndex]).ToString();
                }

                if (cmbPname.SelectedIndex > 0)
                {
                    pname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPname.SelectedIndex]).ToString();
                    // A name of 100 characters or more aborts the check at once; the log line
                    // carries the row number, the limit 100 and the actual length.
                    if (pname.Length >= 100)
                    {
                        AddLog((i + 1) + string.Format(J3Main.Properties.Resources.Str03963, J3Main.Properties.Resources.Str00086, 100, pname.Length));
                        pbw.Close();
                        return false;
                    }
                }

                if (cmbPnorm.SelectedIndex > 0)
                {
                    pnorm = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPnorm.SelectedIndex]).ToString();
                }

                if (cmbPrice.SelectedIndex > 0)
                {
                    string pr = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPrice.SelectedIndex]).ToString();
                    // An empty price cell keeps price at -1, which makes CalcEventPrice supply the
                    // price later.
                    if (pr != "")
                    {
                        price = GMod.ConvertToDouble(pr);
                    }
                }

                if (GVar.ConfigDB.AddonAllalor)
                {
                    if (cmbPriceNo.SelectedIndex > 0)
                    {
                        string pr = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPriceNo.SelectedIndex]).ToString();
                        if (pr != "")
                        {
                            price_no = GMod.ConvertToDouble(pr);
                        }
                    }
                }

                // 인식코드 체크
                if (cmbProdCmpType.SelectedIndex == 0)
                {
                    findPcode = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code1 ='" + GVar.Db.AddSlashes(pcode) + "'"));
                }
                else if (cmbProdCmpType.SelectedIndex == 1 && pname != "" && pnorm != "")
                {
                    string rd = GVar.Db.GetMaxData("product_m", "code", "name ='" + GVar.Db.AddSlashes(pname) + "' AND norm = '" + GVar.Db.AddSlashes(pnorm) + "'").ToString();
                    if (rd != "")
                    {
                        findPcode = int.Parse(rd);
                    }
                }
                else if (cmbProdCmpType.SelectedIndex == 1 && pname != "" && pnorm == "")
                {
                    string rd = GVar.Db.GetMaxData("product_m", "code", "name ='" + GVar.Db.AddSlashes(pname) + "' AND norm = ''").ToString();
                    if (rd != "")
                    {
                        findPcode = int.Parse(rd);
                    }
                }
                else if (cmbProdCmpType.SelectedIndex == 2)
                {
                    if (pcode2 != "")
                    {
                        string test = GVar.Db.GetMaxData("product_m", "code", "code2 ='" + GVar.Db.AddSlashes(pcode2) + "' ");
                        if (test != "") findPcode = int.Parse(test);
                    }

                }

                // 데이터 처리
                if (findPcode == -1)
                {
                    AddLog((i + 1) + "행: 설정된 상품 인식코드로 검색된 상품이 없습니다.");
                    continue;
                }

                // Only combo boxes that are mapped, tagged and not "temp" are type-checked, so
                // product lookup columns are not. A non-numeric price cell failing against the
                // type of its check column logs TYPE_CASTING for that row and column and keeps the
                // row out of the staging table.
                isDataAdding = true;
                foreach (MjComboBox c in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
                {
                    if (c.SelectedIndex == 0 || c.Tag == null || ((ComboBoxTag)c.Tag).field == "temp") continue;


                    DataColumn dc = m_dtTable_Check.Columns[((ComboBoxTag)c.Tag).field];
                    object v = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[c.SelectedIndex]);

                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        // Because && binds tighter than ||, this reads as an empty price cell or
                        // an empty price-number cell; either is checked as 0 so a blank does not
                        // fail the type check.
                        if (c == cmbPrice && string.IsNullOrEmpty(v.ToString()) || c == cmbPriceNo && string.IsNullOrEmpty(v.ToString()))
                        {
                            v = 0;
                        }
                    }
                    else
                    {
                        if (c == cmbPrice && string.IsNullOrEmpty(v.ToString()))
                        {
                            v = 0;
                        }
                    }

                    // Every failing column of a row is logged, not only the first, before the row
                    // is dropped.
                    if (!DbObject.TableBase.IsValidDataType(dc, v))
                    {
                        isDataAdding = false;
                        AddLog(ImportErrorType.TYPE_CASTING, i, c);
                    }
                }

                if (isDataAdding)
                {
                    m_dtRow_Prod = m_dbObject_Prod.GetNewRow(m_dtTable_Prod);
                    m_dtRow_Prod["nidx"] = nidx;
                    m_dtRow_Prod["pcode"] = findPcode;
                    // A missing sheet price is replaced by the price calculated from the event's
                    // rule for this product.
                    if (price == -1)
                    {
                        price = CalcEventPrice(nidx, findPcode);
                    }
                    m_dtRow_Prod["price"] = price;
                    
                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        // A price number above maxPriceNo is stored as 0: with maxPriceNo 3, a
                        // cell of 5 gives 0 and a cell of 2 stays 2; an empty or unmapped cell
                        // leaves -1, which is not above maxPriceNo and is stored as -1.
                        if (price_no > maxPriceNo)
                        {
                            m_dtRow_Prod["price_no"] = 0;
                        }
                        else
                        {
                            m_dtRow_Prod["price_no"] = price_no;
                        }
                    }

                    // Both creator and updater are the logged-in user, for inserted and updated
                    // rows alike.
                    m_dtRow_Prod["data_creator"] = GVar.LoginUser.UserCode;
                    m_dtRow_Prod["data_updater"] = GVar.LoginUser.UserCode;
                }
            }
            pbw.Close();

            return result;
        }
        /// <summary>
        /// The filter on nidx -1 is used to get the event_x_product column layout with no rows,
        /// giving an empty table for GetNewRow.
        /// </summary>
        private bool LoadDetail()
        {
            string sql = "SELECT * FROM event_x_product AS a WHERE a.nidx = -1";
            if (m_dtTable_Prod != null)
                m_dtTable_Prod = null;

            m_dtTable_Prod = GVar.Db.GetDataTable(sql);

            return true;
        }
        private bool LoadDetail_Check()
        {
            // Same approach for product_m: the listed columns, including box_qty and
            // prod_cate_code, supply the types used by the type check.
            string sql = "SELECT a.code1, a.code2, a.name, a.norm, a.box_qty, a.prod_cate_code FROM product_m AS a WHERE a.code = -1";

            if (m_dtTable_Check != null)
                m_dtTable_Check = null;

            m_dtTable_Check = GVar.Db.GetDataTable(sql);

            return true;
        }
        /// <summary>
        /// Calculates an event price for one product from event_price joined with the product's
        /// product_d row on ocode; anything other than exactly one row yields 0. The direct
        /// (double) casts require those columns to arrive as double values, otherwise
        /// InvalidCastException is thrown.
        /// </summary>
        private double CalcEventPrice(int _iNidx, int _iPcode)
        {
            string strSQL = string.Empty;

            Int32 e_base_price = 0;
            Int32 e_type = 0;
            double e_price = 0;
            double base_price = 0;
            double calc_price = 0;

            DataTable dt = null;

            strSQL = "";
            strSQL += "SELECT a.e_base_price, a.e_type, a.e_price, b.saleprice, b.buyprice, b.baseprice";
            strSQL += " FROM event_price AS a ";
            strSQL = strSQL + " INNER JOIN product_d AS b ON (a.ocode = b.ocode AND b.pcode = " + _iPcode + ")";
            strSQL += " WHERE";
            strSQL = strSQL + " a.nidx = " + _iNidx;

            dt = GVar.Db.GetDataTable(strSQL);

            if (dt == null) return 0;
            if (dt.Rows.Count != 1) return 0;

            e_base_price = Int32.Parse(dt.Rows[0]["e_base_price"].ToString());
            e_type = Int32.Parse(dt.Rows[0]["e_type"].ToString());
            e_price = (double)dt.Rows[0]["e_price"];

            // e_base_price selects the base: 0 buy price, 1 sale price, 2 base price; any other
            // value leaves the base at 0.
            switch (e_base_price)
            {
                case 0:
                    base_price = (double)dt.Rows[0]["buyprice"];
                    break;
                case 1:
                    base_price = (double)dt.Rows[0]["saleprice"];
                    break;
                case 2:
                    base_price = (double)dt.Rows[0]["baseprice"];
                    break;
            }

            // e_type 0 uses e_price as the fixed price, 1 adds e_price to the base, and 2 takes
            // e_price percent of the base rounded to OptPriceDecNum decimals; base 12,345 at 50
            // percent with 0 decimals gives 6,172.5, rounded away from zero to 6,173.
            if (e_type == 0)
            {
                calc_price = e_price;
            }
            else if (e_type == 1)
            {
                calc_price = base_price + e_price;
            }
            else if (e_type == 2)
            {
                calc_price = Math.Round(base_price * (e_price / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
            }

            #region 원단위 처리
            int tmpRounding;
            Int32 Rounding = 0;
            Int32 RoundingLen = 0;

            // Both rounding settings default to 0 and keep 0 when the stored value is not a whole
            // number.
            if (int.TryParse(GVar.ConfigDB.GetValue("원단위처리", "0"), out tmpRounding))
            {
                Rounding = tmpRounding;
            }

            if (int.TryParse(GVar.ConfigDB.GetValue("원단위자리수", "0"), out tmpRounding))
            {
                RoundingLen = tmpRounding;
            }

            // Unit rounding applies only to calculated prices (e_type not 0) and when a rounding
            // mode is set: 1 rounds half away from zero, 2 rounds up, 3 rounds down, any other
            // mode leaves the price unchanged.
            if (e_type != 0 && Rounding != 0)
            {
                // The rounding unit is 10 to the power of the absolute digit setting plus one: 0
                // gives 10 and 1 gives 100. With a unit of 100, 6,173 becomes 6,200 for modes 1
                // and 2 and 6,100 for mode 3.
                double Intval = Math.Pow(10, Math.Abs(RoundingLen) + 1);
                switch (Rounding)
                {
                    case 1:
                        calc_price = Math.Round((calc_price / Intval), MidpointRounding.AwayFromZero) * Intval;
                        break;
                    case 2:
                        calc_price = Math.Ceiling((calc_price / Intval)) * Intval;
                        break;
                    case 3:
                        calc_price = Math.Floor((calc_price / Intval)) * Intval;
                        break;
                }
            }
            #endregion

            return calc_price;

        }

        /// <summary>
        /// Writes each staged row to event_x_product. An existing row with the same nidx and pcode
        /// is updated only when cmbOverwrite is at index 1 and is otherwise skipped uncounted; a
        /// new row is validated, inserted and recorded in the text log. importCount counts updates
        /// and inserts.
        /// </summary>
        private bool DataImport()
        {
            int importCount = 0;

            double total = m_dtTable_Prod.Rows.Count;
            MjWpfForms.ProgressDialog pbw = new MjWpfForms.ProgressDialog();
            pbw.Show(this.Owner, J3Main.Properties.Resources.Str04414, total);

            if (m_dtTable_Prod.Rows.Count > 0)
            {
                // 임포트


                foreach (DataRow dr in m_dtTable_Prod.Rows)
                {
                    string sql = "";

                    // With the add-on option the existence query also reads price_no, and the
                    // update below uses the add-on update method.
                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        sql = "SELECT nidx, pcode, price, price_no, data_created, data_creator, data_updated, data_updater FROM event_x_product";
                        sql += " WHERE";
                        sql = sql + " nidx = " + dr["nidx"].ToString();
                        sql = sql + " AND pcode = " + dr["pcode"].ToString();
                    }
                    else
                    {
                        sql = "SELECT nidx, pcode, price, data_created, data_creator, data_updated, data_updater FROM event_x_product";
                        sql += " WHERE";
                        sql = sql + " nidx = " + dr["nidx"].ToString();
                        sql = sql + " AND pcode = " + dr["pcode"].ToString();
                    }

                    DataRow rs = GVar.Db.GetDataRow(sql);

                    bool isExistsRow = true;
                    if (rs == null)
                        isExistsRow = false;

                    // Overwrite happens only for index 1 of cmbOverwrite; other indexes leave
                    // existing rows untouched.
                    if (isExistsRow && cmbOverwrite.SelectedIndex == 1)
                    {
                        if (GVar.ConfigDB.AddonAllalor)
                        {
                            if (!m_dbObject_Prod.UpdateRow_Allalor_New(dr, int.Parse(dr["pcode"].ToString()), true))
                            {
                                pbw.Close();
                                return false;
                            }
                        }
                        else
                        {
                            if (!m_dbObject_Prod.UpdateRow_New(dr, int.Parse(dr["pcode"].ToString()), true))
                            {
                                pbw.Close();
                                return false;
                            }
                        }

                        importCount += 1;
                    }

                    if (!isExistsRow)
                    {
                        // A failed validation shows the DB object's last error message, or a
                        // general one when it is empty, and ends the import.
                        if (!m_dbObject_Prod.IsValidInput(SaveMode.ADDNEW, dr))
                        {
                            if (m_dbObject_Prod.LastInvalidErrMessage != string.Empty)
                                MessageBox.Show(m_dbObject_Prod.LastInvalidErrMessage);
                            else
                                MessageBox.Show(J3Main.Properties.Resources.Str03985);

                            pbw.Close();
                            return false;
                        }

                        if (!m_dbObject_Prod.InsertRow(dr, true))
                        {
                            pbw.Close();
                            return false;
                        }

                        // Only inserted rows go to the text file; updated rows are not written
                        // there. data_created must hold a parsable date by this point, since
                        // AddTextLog parses it.
                        AddTextLog(dr["nidx"].ToString(), dr["pcode"].ToString(), dr["data_created"].ToString());
                        importCount += 1;
                    }


                    // The progress bar advances only for rows that did not end the import.
                    pbw.Increase();
                }
            }

            pbw.Close();

            // The summary counts updated and inserted rows together; skipped existing rows are not
            // included.
            AddLog(importCount.ToString() + J3Main.Properties.Resources.Str04422);

            return true;
        }
        private void btnImpCancle_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Names the text log for this run: a folder under the current working directory's DBS
        /// folder, created if absent, and a file of the form yyMMdd_HHmmss_ followed by the
        /// workbook name without extension and ".log", so C:\data\prices.xlsx gives a name ending
        /// in _prices.log.
        /// </summary>
        private void LogFileEdit()
        {

            string fileName = string.Empty;
            string folderPath = string.Empty;

            folderPath = System.IO.Directory.GetCurrentDirectory() + "\\DBS\\행사단가엑셀가져오기_로그";

            if (!System.IO.Directory.Exists(folderPath))
            {
                System.IO.Directory.CreateDirectory(folderPath);
            }

            if (txtPath.Text.Length > 0)
            {
                // Takes the part after the last backslash, then cuts at the last dot, so
                // prices.v2.xlsx becomes prices.v2.
                fileName = txtPath.Text.Substring(txtPath.Text.LastIndexOf("\\") + 1, txtPath.Text.Length - txtPath.Text.LastIndexOf("\\") - 1);
                fileName = fileName.Substring(0, fileName.LastIndexOf("."));

                m_sLogFileName = folderPath + "\\" + System.DateTime.Now.ToString("yyMMdd_HHmmss_") + fileName + ".log";
            }
        }
        private void AddTextLog(string midx, string seq, string data_created)
        {
            // Appends one line per inserted row in the form nidx;pcode;yyMMddHHmm, for example
            // 12;345 followed by the creation time, creating the file on first use.
            System.IO.File.AppendAllText(m_sLogFileName, midx + ";" + seq + ";" + System.DateTime.Parse(data_created).ToString("yyMMddHHmm") + Environment.NewLine);
        }
        private void SaleDataDelete()
        {

        }

        /// <summary>
        /// Each option's index is saved only when the user changes it; a change with no removed
        /// item, such as the initial selection set in InitControls, is not written back.
        /// </summary>
        private void cmbProdCmpType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbProdCmpType.Items.Count == 0)
                return;
            m_cfgForm.SetValue("cmbProdCmpType", cmbProdCmpType.SelectedIndex.ToString());
        }

        private void cmbCompare_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbCompare.Items.Count == 0)
                return;
            m_cfgForm.SetValue("cmbCompare", cmbCompare.SelectedIndex.ToString());
        }

        private void cmbOverwrite_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbOverwrite.Items.Count == 0)
                return;
            m_cfgForm.SetValue("cmbOverwrite", cmbOverwrite.SelectedIndex.ToString());
        }

        #endregion

        class readTextClass
        {
            public int midx;
            public int seq;
            public string key = string.Empty;
            public string logtime = string.Empty;

        }


    }
}
