/*
 * Imports sale orders from an Excel workbook into the sale_ord_m and sale_ord_d tables. The user
 * picks a file and sheet; the sheet is read through OLE DB into a grid, and each field combo box
 * maps an order field to a grid column, with index 0 ("*") meaning unmapped. Import runs in
 * stages: IsValidControls fixes the row range and checks the required mappings, then
 * IsValidExcelData checks dates and builds master and detail rows in memory. Building those rows
 * resolves site and option names to customer and product codes, asking the user to map unknown
 * names. LogFileEdit then names a log file, and DataImport inserts the rows and appends each
 * inserted midx and seq to that file, which SaleDataDelete can read back to delete the listed
 * details. Progress and errors go to a list view whose entries can focus the grid cell they refer
 * to.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using MjLib;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjWpfControls;

namespace J3Main
{
    /// <summary>
    /// MarsaSaleOrdImportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class MarsaSaleOrdImportUC : MdiChildCommon
    {
        /// <summary>
        /// Per-user settings for this form and its grid, keyed by the class name; m_cfgForm is
        /// handed to LoadedCommon, ClosingCommon and the option window.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm;
        private MjLib.IConfigManager m_cfgGrid;

        /// <summary>
        /// Master and detail table names, set once in the constructor and spliced directly into the
        /// SELECT and DELETE lookups below.
        /// </summary>
        private readonly string MST_TABLE_NAME;
        private readonly string DET_TABLE_NAME;
        /// <summary>
        /// Customer row from the most recent lookup in IsValidDataType, including the mode-specific
        /// cur_baln alias that the credit-limit checks read.
        /// </summary>
        private DataRow m_dtRowCust;

        /// <summary>
        /// Table helpers recreated by NewMaster for every new master and by SaleDataDelete for
        /// every master key; DataImport and the delete path use whichever instance was created
        /// last.
        /// </summary>
        private J3Main.DbObject.SaleOrderMstTable m_dbMst;
        private J3Main.DbObject.SaleOrderDetTable m_dbDet;
        /// <summary>
        /// In-memory master and detail tables, loaded by LoadMaster and LoadDetail and filled with
        /// new rows before DataImport writes them; detail rows link to masters through the
        /// temporary tempmidx column.
        /// </summary>
        private DataTable m_dtTableMst;
        private DataTable m_dtTableDet;

        /// <summary>
        /// Most recently created master and detail rows; NewMaster calls AcceptChanges on
        /// m_dtRowMst even when it reuses an earlier master.
        /// </summary>
        private DataRow m_dtRowMst;
        private DataRow m_dtRowDet;

        /// <summary>
        /// Fixed to SALE in the constructor, so the BUY branches (settings keys, titles, price
        /// columns) are only reached if this value is changed.
        /// </summary>
        private BizMode m_bizMode;
        /// <summary>
        /// Set by IsValidDealDate when an order date falls on or before the last closing date, and
        /// checked by InsertMaster.
        /// </summary>
        private bool m_isClosedData;
        private bool m_isReadOnlyAuth;

        /// <summary>
        /// Inclusive, 1-based Excel row range chosen by IsValidRange; loops convert it to
        /// zero-based grid rows by starting at m_fromIndex - 1.
        /// </summary>
        private int m_fromIndex;
        private int m_toIndex;

        private string m_helpAddr = "http://help.example/faq/excel_sales.html";

        /// <summary>
        /// Counter for temporary master keys while rows are built (1, 2, 3, ...), then overwritten
        /// with each real midx after insertion in DataImport; LoadMaster and LoadDetail reset it to
        /// 0.
        /// </summary>
        public int MasterIndex { get; private set; }

        // 읽은 데이터를 보관할 Dictionary와 각각의 property...
        private Dictionary<readTextClass, string> dic = new Dictionary<readTextClass, string>();
        // 마스터 키들을 담고 있는 dictionary
        private Dictionary<string, int> masterKey = new Dictionary<string, int>();

        // 로그 파일 인덱스
        private int m_nLogFileff = -1; // -1은 뭔가 잘못된것
        // Log 저장 경로
        private string m_sLogFileName = string.Empty;

        /// <summary>
        /// Sets the business mode, loads user configuration and fixes the table names; controls are
        /// filled later in the Loaded handler.
        /// </summary>
        public MarsaSaleOrdImportUC()
        {
            InitializeComponent();
            m_bizMode = BizMode.SALE;

            // The grid configuration is keyed by the form configuration's ID, so the form config
            // must be loaded first.
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            MST_TABLE_NAME = "sale_ord_m";
            DET_TABLE_NAME = "sale_ord_d";

            m_isClosedData = false;
            m_isReadOnlyAuth = false;

            sp1.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Closes the view when control setup fails, for example when LoadedCommon rejects the
        /// form.
        /// </summary>
        private void SaleImport_Loaded(object sender, RoutedEventArgs e)
        {
            if(!InitControls())
                Close();
        }

        /// <summary>
        /// The permission check runs after rendering, so an unauthorized user sees the view close
        /// immediately.
        /// </summary>
        private void SaleImport_ContentRendered(object sender, EventArgs e)
        {
            if(!GVar.Auth.CheckAuth(GetType().Name))
            {
                Close();
                return;
            }

            // A remembered path restored by InitControls triggers an automatic sheet load, the
            // same as pressing refresh.
            if(txtPath.Text != "")
                btnRefresh.PerformClick();
        }

        /// <summary>
        /// Persists the form configuration when the docked view closes.
        /// </summary>
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
        }

        /// <summary>
        /// F2 opens a file and F5 reloads it, but only with no modifier keys, so combinations such
        /// as Ctrl+F5 pass through unhandled.
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;

                    btnOpen.PerformClick();
                    e.Handled = true;
                    break;

                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;

                    btnRefresh.PerformClick();
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Reloads the sheet list only when a file was actually chosen and saved as the current
        /// path.
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            if(OpenFile())
                btnRefresh.PerformClick();
        }

        /// <summary>
        /// Refresh has two steps: InitExcelSheet rebuilds the sheet list and selects the first
        /// sheet, then LoadExcelSheet reads that sheet into the grid; a failure in either clears
        /// every control through ResetControls.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;

            // On failure the wait cursor must be reset here, because the early return skips the
            // reset at the end.
            if(!InitExcelSheet())
            {
                ResetControls();
                Cursor = Cursors.Arrow;
                return;
            }

            if(!LoadExcelSheet())
                ResetControls();

            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Starts IEXPLORE.EXE with the address held in m_helpAddr.
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("IEXPLORE.EXE", m_helpAddr);
        }

        /// <summary>
        /// Runs the whole import: control checks, a confirmation, data validation that also builds
        /// the in-memory rows, naming of the log file, then database insertion; each stage logs its
        /// start or end through AddLog.
        /// </summary>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;

            if(!IsValidControls())
            {
                Cursor = Cursors.Arrow;
                return;
            }

            // Row count in the confirmation is inclusive; rows 3 to 10 give 10 - 3 + 1 = 8.
            var str = string.Format(Properties.Resources.Str04379, m_fromIndex, m_toIndex, m_toIndex - m_fromIndex + 1);
            str = Properties.Resources.Str04380 + "\n\n" +
                  Properties.Resources.Str04381 + "\n\n" +
                  Properties.Resources.Str04382 + "\n\n" +
                  Properties.Resources.Str04383 + "\n\n" +
                  Properties.Resources.Str04384 + "\n\n" + str;

            // Anything but Yes cancels before any data is read or the log is touched.
            if(MsgBox.ShowYesNo(str) != MessageBoxResult.Yes)
            {
                Cursor = Cursors.Arrow;
                return;
            }

            AddLog(Properties.Resources.Str04390);

            // IsValidExcelData depends on the range set by IsValidControls above and fills
            // m_dtTableMst and m_dtTableDet for DataImport.
            if(!IsValidExcelData())
            {
                Cursor = Cursors.Arrow;

                AddLog(Properties.Resources.Str04388);
                MsgBox.ShowInformation(Properties.Resources.Str04385, GMod.GetApplicationProductName());
                return;
            }

            AddLog(Properties.Resources.Str04388);

            // Logfile 이름을 엑셀 파일 명칭으로 지정
            LogFileEdit();

            // LogFileEdit must run before DataImport, because AddTextLog appends one line for
            // every inserted detail to the path it sets.
            AddLog(Properties.Resources.Str04395);

            // On failure, rows inserted before the failing one stay in the database; DataImport
            // stops at the first error.
            if(!DataImport())
            {
                Cursor = Cursors.Arrow;

                AddLog(Properties.Resources.Str04386);
                MsgBox.ShowInformation(Properties.Resources.Str04394, GMod.GetApplicationProductName());
            }

            Cursor = Cursors.Arrow;
            AddLog(Properties.Resources.Str04389);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Enter in an empty path box opens the file dialog; with a path present, MyMoveFocus
        /// decides whether the key moves focus, and otherwise focus stays in the box.
        /// </summary>
        private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (txtPath.Text == string.Empty && e.Key == Key.Return)
                btnOpen.PerformClick();

            if (txtPath.Text != string.Empty && ControlsUtil.MyMoveFocus(sender, e, true))
            {
                e.Handled = true;
                return;
            }

            txtPath.Focus();
        }

        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            btnOpen.PerformClick();
        }

        /// <summary>
        /// Reloads the grid when the user picks another sheet.
        /// </summary>
        private void cmbSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means the combo went from no selection to one, as when
            // InitExcelSheet sets SelectedIndex to 0; btnRefresh loads the sheet itself in that
            // case, so skipping here avoids a second load.
            if(e.RemovedItems.Count == 0)
                return;

            if (cmbSheet == null)
                return;

            if (cmbSheet.SelectedItem == null)
                return;

            if(!LoadExcelSheet())
            {
                ResetControls();
                return;
            }
        }

        /// <summary>
        /// The From and To boxes are editable only while the range box is checked; IsValidRange
        /// ignores their values otherwise.
        /// </summary>
        private void chkRange_Click(object sender, RoutedEventArgs e)
        {
            if(chkRange.IsChecked == true)
            {
                txtFrom.IsEnabled = true;
                txtTo.IsEnabled   = true;
            }
            else
            {
                txtFrom.IsEnabled = false;
                txtTo.IsEnabled   = false;
            }
        }

        /// <summary>
        /// Toolbar buttons act on every log entry (true), while the context menu and shortcuts act
        /// on the selected entries only (false).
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
        /// Enter jumps to the grid cell named by the selected entry; Ctrl+A, Ctrl+C and Ctrl+S
        /// select, copy and save; Delete removes the selection after confirmation.
        /// </summary>
        private void listViewLog_KeyDown(object sender, KeyEventArgs e)
        {
            switch(e.Key)
            {
                case Key.Return:
                    ExcelCellSelection((ListViewLog)listViewLog.SelectedItem);
                    break;

                case Key.A:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.Control)
                        break;

                    listViewLog.SelectAll();

                    break;

                case Key.C:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.Control)
                        break;

                    CopyLog(false);

                    break;

                case Key.S:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.Control)
                        break;

                    SaveLog(false);

                    break;

                case Key.Delete:
                    DeleteLog(false);

                    break;
            }
        }

        /// <summary>
        /// The clicked element's DataContext is the log entry under the mouse; a click outside an
        /// entry yields null and is ignored.
        /// </summary>
        private void listViewLog_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var row = ((FrameworkElement)e.OriginalSource).DataContext as ListViewLog;

            if(row != null)
                ExcelCellSelection(row);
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

        /// <summary>
        /// Sets up the grid, combo-box tags and warehouse list, then restores the last remembered
        /// path for the current mode; returns false only when LoadedCommon fails.
        /// </summary>
        private bool InitControls()
        {
            if(!LoadedCommon(m_cfgForm))
                return false;

            InitDataGrid();

            InitComboBox();

            // 창고
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode), FillComboBoxUtil.TopItemType.NONE);

            // 지난번에 저장해둔 엑셀 경로가 남아있으면 보여준다.
            var hisPath = Settings.Default.ImportExcelPath_BuyOrd;
            // Each mode keeps its own remembered path; SALE mode reads the sale-order setting.
            if(m_bizMode == BizMode.SALE)
                hisPath = Settings.Default.ImportExcelPath_SaleOrd;

            // A remembered file that no longer exists is cleared from settings, so it is not
            // offered again.
            if(File.Exists(hisPath))
                txtPath.Text = hisPath;
            else
            {
                if(m_bizMode == BizMode.SALE)
                    Settings.Default.ImportExcelPath_SaleOrd = string.Empty;
                else
                    Settings.Default.ImportExcelPath_BuyOrd = string.Empty;

                Settings.Default.Save();
            }

            return true;
        }

        /// <summary>
        /// Applies the user's grid configuration with multi-row selection.
        /// </summary>
        private void InitDataGrid()
        {
            dataGridExcel.SetMjStyle(m_cfgGrid,this,MjDataGrid.MjDataGridStyle.MULTI_SELECT);
        }

        /// <summary>
        /// Tags each field combo box with its label text and target column name; FillComboBoxItems
        /// skips combos without a tag, and SelectComboBoxItem uses the label to preselect a
        /// matching Excel header.
        /// </summary>
        private bool InitComboBox()
        {
            // Any exception (for example a label without content) is shown to the user and
            // reported as false, though InitControls does not check the result.
            try
            {
                // 콤보박스의 각 Tag 속성으로 필드 연결...
                cmbMk_site.Tag = new ComboBoxTag(lblMk_site.Content.ToString(), "mk_site");
                cmbMk_pname.Tag = new ComboBoxTag(lblMk_pname.Content.ToString(), "mk_pname");
                cmbMk_opname.Tag = new ComboBoxTag(lblMk_opname.Content.ToString(), "mk_opname");
                cmbOrddate.Tag = new ComboBoxTag(lblDealdate.Content.ToString(), "orddate");
                cmbReceivedate.Tag = new ComboBoxTag(lblReceivedate.Content.ToString(), "mk_paytime");
                cmbQty.Tag = new ComboBoxTag(lblQty.Content.ToString(), "qty");
                cmbTot_amt.Tag = new ComboBoxTag(lblTot_amt.Content.ToString(), "tot_amt");

                cmbMk_buyid.Tag = new ComboBoxTag(lblMk_buyid.Content.ToString(), "mk_buyid");
                cmbMk_buytelno.Tag = new ComboBoxTag(lblMk_buytelno.Content.ToString(), "mk_buytelno");
                cmbMk_buyname.Tag = new ComboBoxTag(lblMk_buyname.Content.ToString(), "mk_buyname");
                cmbMk_buyhpno.Tag = new ComboBoxTag(lblMk_buyhpno.Content.ToString(), "mk_buyhpno");

                cmbMk_receivname.Tag = new ComboBoxTag(lblMk_receivname.Content.ToString(), "mk_receivname");
                cmbMk_receivtelno.Tag = new ComboBoxTag(lblMk_receivtelno.Content.ToString(), "mk_receivtelno");
                cmbMk_receivhpno.Tag = new ComboBoxTag(lblMk_receivhpno.Content.ToString(), "mk_receivhpno");

                cmbMk_deltype.Tag = new ComboBoxTag(lblMk_deltype.Content.ToString(), "mk_deltype");
                cmbMk_delname.Tag = new ComboBoxTag(lblMk_delname.Content.ToString(), "mk_delname");
                cmbMk_invoice.Tag = new ComboBoxTag(lblMk_invoice.Content.ToString(), "mk_invoice");
                cmbMk_delprice.Tag = new ComboBoxTag(lblMk_delprice.Content.ToString(), "mk_delprice");
                cmbMk_delzip.Tag = new ComboBoxTag(lblMk_delzip.Content.ToString(), "mk_delzip");
                cmbMk_deladdr.Tag = new ComboBoxTag(lblMk_deladdr.Content.ToString(), "mk_deladdr");
                cmbMk_delmsg.Tag = new ComboBoxTag(lblMk_delmsg.Content.ToString(), "mk_delmsg");
                cmbMk_caution.Tag = new ComboBoxTag(lblMk_caution.Content.ToString(), "mk_caution");
                cmbMk_ordno.Tag = new ComboBoxTag(lblMk_ordno.Content.ToString(), "mk_ordno");
                cmbMk_pcode.Tag = new ComboBoxTag(lblMk_pcode.Content.ToString(), "mk_pcode");

                cmbMk_sitecode.Tag = new ComboBoxTag(lblMk_sitecode.Content.ToString(), "mk_sitecode");
                cmbMk_siteordno.Tag = new ComboBoxTag(lblMk_siteordno.Content.ToString(), "mk_siteordno");
                cmbMk_sitepcode.Tag = new ComboBoxTag(lblMk_sitepcode.Content.ToString(), "mk_sitepcode");
                cmbMk_opprice.Tag = new ComboBoxTag(lblMk_opprice.Content.ToString(), "mk_opprice");
                cmbMk_add.Tag = new ComboBoxTag(lblMk_add.Content.ToString(), "mk_add");
                cmbMk_addprice.Tag = new ComboBoxTag(lblMk_addprice.Content.ToString(), "mk_addprice");
                cmbMk_coltime.Tag = new ComboBoxTag(lblMk_coltime.Content.ToString(), "mk_coltime");
                cmbMk_price.Tag = new ComboBoxTag(lblMk_price.Content.ToString(), "mk_price");
                cmbMk_amount.Tag = new ComboBoxTag(lblMk_amount.Content.ToString(), "mk_amount");
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows a file dialog for .xls, .xlsx and .xlsm files starting in the folder of the
        /// remembered path, then stores the chosen path in the per-mode setting.
        /// </summary>
        private bool OpenFile()
        {
            try
            {
                var openFileDlg = new Microsoft.Win32.OpenFileDialog();

                var hisPath = Settings.Default.ImportExcelPath_BuyOrd;
                if(m_bizMode == BizMode.SALE)
                    hisPath = Settings.Default.ImportExcelPath_SaleOrd;

                // With no remembered path the dialog starts at the Desktop; a stale remembered
                // path is cleared and the dialog keeps its default folder.
                if(hisPath == "")
                    openFileDlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                else if(File.Exists(hisPath))
                    openFileDlg.InitialDirectory = System.IO.Path.GetDirectoryName(hisPath);
                else
                {
                    if(m_bizMode == BizMode.SALE)
                        Settings.Default.ImportExcelPath_SaleOrd = string.Empty;
                    else
                        Settings.Default.ImportExcelPath_BuyOrd = string.Empty;

                    Settings.Default.Save();
                }

                openFileDlg.DefaultExt = ".xls";
                openFileDlg.Filter = "Excel file|*.xls;*.xlsx;*.xlsm";

                // ShowDialog returns a nullable bool, so both false and null count as cancel.
                var result = openFileDlg.ShowDialog();
                if(result == false || result == null)
                    return false;

                if (!File.Exists(openFileDlg.FileName))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04393);
                    return false;
                }

                // Saving immediately lets the next session restore this file in InitControls.
                txtPath.Text = openFileDlg.FileName;

                if(txtPath.Text != "" || txtPath.Text != string.Empty)
                {
                    if(m_bizMode == BizMode.SALE)
                        Settings.Default.ImportExcelPath_SaleOrd = txtPath.Text;
                    else
                        Settings.Default.ImportExcelPath_BuyOrd = txtPath.Text;

                    Settings.Default.Save();
                }
            }
            catch(Exception e)
            {
                MsgBox.ShowInformation(e.Message);
                ResetControls();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clears the path, sheet list, grid and every field combo's items, then recounts rows so
        /// the count shows zero.
        /// </summary>
        private void ResetControls()
        {
            // 기존 파일 경로 비우기....
            txtPath.Text = string.Empty;
            // 엑셀 Sheet에 담긴 데이터 전부 날리기....
            cmbSheet.Items.Clear();
            // DataGrid Header 전부 없애기...
            dataGridExcel.ItemsSource = null;

            // Clearing ItemsSource also drops the current column choices, so the next load
            // rebuilds them.
            foreach (var comboBox in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
                comboBox.ItemsSource = null; //초기화!!!

            RefreshDataCount();

            AddLog(Properties.Resources.Str04387);
        }

        /// <summary>
        /// Lists the workbook's sheets in cmbSheet as key/value pairs (OLE DB table name, display
        /// name) and selects the first one; the connection is always disposed in finally.
        /// </summary>
        private bool InitExcelSheet()
        {
            OleDbConnection cn = null;

            try
            {
                if(txtPath.Text == null || txtPath.Text == string.Empty || !File.Exists(txtPath.Text))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04392 + " " + txtPath.Text);
                    return false;
                }

                // GMod builds the OLE DB connection string for the workbook path.
                var connectionString = GMod.GetExcelConnectString(txtPath.Text);

                // Refills the warehouse list on every refresh, the same as InitControls does.
                FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode), FillComboBoxUtil.TopItemType.NONE);

                cn = new OleDbConnection(connectionString);
                cn.Open();
                // The schema table lists every table OLE DB exposes for the workbook, including
                // named ranges as well as sheets.
                var schemaTable = cn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

                if(schemaTable == null)
                {
                    cn.Close();
                    MsgBox.ShowInformation(Properties.Resources.Str04391);
                    return false;
                }

                cmbSheet.Items.Clear();
                cmbSheet.DisplayMemberPath = "Value";
                cmbSheet.SelectedValuePath = "Key";

                // Each candidate is filtered by name and then by content before it is offered.
                for(var i = 0; i < schemaTable.Rows.Count; i++)
                {
                    string tableName;

                    tableName = schemaTable.Rows[i]["TABLE_NAME"].ToString();
                    // OLE DB table names put the sheet name before "$"; anything after it is a
                    // range name.
                    var tableSplit = tableName.Split('$');

                    // Skips built-in names such as the filter database and print titles when they
                    // appear after the "$".
                    if(tableSplit.Length > 1 && (tableSplit[1].Contains("FilterDatabase") || tableSplit[1].Contains("Print_Titles")))
                        continue;

                    // Skips the same built-in names, and DvListSource1, when they form the whole
                    // table name, comparing case-insensitively.
                    if(tableSplit[0].Contains("DvListSource1") || tableSplit[0].ToUpper().Contains("FILTERDATABASE") ||
                       tableSplit[0].ToUpper().Contains("PRINT_TITLES"))
                        continue;

                    // Each sheet is opened once just to test for rows, so empty sheets are left
                    // out of the list.
                    var oleCmd = new OleDbCommand("SELECT * FROM [" + schemaTable.Rows[i]["TABLE_NAME"] + "]", cn);
                    var reader = oleCmd.ExecuteReader();
                    var hasRows = reader.HasRows;
                    reader.Close();
                    if(!hasRows)
                        continue;

                    // Display text drops quotes and spaces; a table name of 'Sheet 1$' splits into
                    // 'Sheet 1 and displays as Sheet 1, while the full name stays as the key used
                    // in SELECT.
                    cmbSheet.Items.Add(new KeyValuePair<string, string>(schemaTable.Rows[i]["TABLE_NAME"].ToString(),
                                                                        tableSplit[0].Replace("'", "").Trim()));
                }

                // This selection fires SelectionChanged with no removed items, so the handler
                // skips the load and btnRefresh performs it.
                cmbSheet.SelectedIndex = 0;

                cn.Close();
            }
            catch(System.InvalidOperationException) // OLEDB.4.0 이 없을때 나는 에러
            {
                GVar.SetUpAccessDataBaseX64();
                return false;
            }
            catch(Exception e)
            {
                MsgBox.ShowInformation(e.Message);
                return false;
            }
            finally
            {
                // Reached after every return path above, so the connection is disposed even when
                // an exception was shown.
                if(cn != null)
                {
                    cn.Dispose();
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the selected sheet into a DataTable, shows it in the grid, updates the row count,
        /// rebuilds the field combos from the new headers and logs the sheet name.
        /// </summary>
        private bool LoadExcelSheet()
        {
            try
            {
                if(!IsValidExcelFile())
                    return false;

                var connectionString = GMod.GetExcelConnectString(txtPath.Text);

                var dt = new DataTable();
                using (var cn = new OleDbConnection(connectionString))
                {
                    cn.Open();

                    var da = new OleDbDataAdapter();

                    // The selected value is the full OLE DB table name, bracketed so names with
                    // spaces or "$" work.
                    var cmd = new OleDbCommand("SELECT * FROM [" + cmbSheet.SelectedValue + "]", cn);

                    da.SelectCommand = cmd;

                    da.Fill(dt);
                }

                // The grid's columns come from the sheet's first row as read by OLE DB, and those
                // captions feed FillComboBoxItems.
                dataGridExcel.ItemsSource = dt;

                RefreshDataCount();
                // Combos are refilled after the grid is bound, because their items are the grid's
                // column captions.
                FillComboBoxItems();

                var strLog = string.Format(Properties.Resources.Str04399, ((KeyValuePair<string, string>)cmbSheet.SelectedItem).Value);
                AddLog(strLog);
            }
            catch(Exception e)
            {
                MsgBox.ShowInformation(e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows the visible row count with thousands separators, for example 1234 as "1,234"; the
        /// null check covers calls made before the grid exists.
        /// </summary>
        private void RefreshDataCount()
        {
            if(dataGridExcel == null)
                return;

            txtDataCnt.Text = dataGridExcel.VisibleRowCount.ToString("#,##0");
        }

        /// <summary>
        /// Builds the list every field combo offers: "*" at index 0, then the grid's column
        /// captions from column 1 on, so combo index k always names grid column k and index 0 means
        /// unmapped.
        /// </summary>
        private void FillComboBoxItems()
        {
            // 콤보박스에 Datagrid의 칼럼 항목들을 지정해준다.
            var items = new List<string> { "*" };
            // Column 0 is never offered; mapping starts at index 1 so the indexes line up with
            // Columns.
            for(var i = 1; i < dataGridExcel.Columns.Count; i++)
                items.Add((dataGridExcel.Columns[i].HeaderCaption).ToString());

            // 보여지는 화면의 가시적인 항목만 리스트화 하는 형식으로 수정..
            foreach(var comboBox in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
            {
                // Untagged combos are not field mappings and keep their items.
                if(comboBox.Tag == null)
                    continue;

                comboBox.ItemsSource = items;
                SelectComboBoxItem(comboBox);
            }
        }

        /// <summary>
        /// Preselects the column whose header text equals the combo's label text, or "*" when none
        /// matches; for example a header identical to the quantity label maps the quantity field
        /// automatically.
        /// </summary>
        private void SelectComboBoxItem(ComboBox _cmb)
        {
            if(_cmb == null)
                return;

            if(_cmb.Tag == null)
                return;

            for(var i = 0; i < _cmb.Items.Count; i++)
            {
                // Equals compares the item string with the label exactly, so case or spacing
                // differences leave the combo on "*".
                if(_cmb.Items[i].Equals(((ComboBoxTag)_cmb.Tag).label))
                {
                    _cmb.SelectedIndex = i;
                    return;
                }
            }

            _cmb.SelectedIndex = 0;
        }

        /// <summary>
        /// Tag payload for a field combo: label is the visible field name used for header matching
        /// and error messages, field is the target column name.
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
        /// Adds a plain timestamped log entry with no cell reference and scrolls it into view; such
        /// entries do nothing on Enter or double-click.
        /// </summary>
        private void AddLog(string _message)
        {
            try
            {
                var item = new ListViewLog();
                item.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                item.logMessage = _message;
                item.logExcelRow = string.Empty;
                item.logExcelColumn = string.Empty;
                item.logHeaderCaption = string.Empty;
                item.logComboBoxLabel = string.Empty;

                listViewLog.Items.Add(item);
                // Scrolls to the newest entry so the latest message stays visible.
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch(Exception e)
            {
                MsgBox.ShowInformation(e.Message);
            }
        }

        /// <summary>
        /// Adds a log entry tied to a grid row and, when a combo is given, to the column it maps;
        /// DUPLICATION, DATA, TYPE_CASTING and CLOSING_DATA read the combo's tag, so they need a
        /// combo, while DB_UPDATE, DB_INSERT and HIDDEN do not.
        /// </summary>
        private void AddLog(ImportErrorType _type, int _rowIndex, MjWpfControls.MjComboBox _cmb = null)
        {
            try
            {
                var str = string.Empty;
                // A type without a case leaves the message empty, but the entry is still added.
                switch(_type)
                {
                    case ImportErrorType.DUPLICATION:
                        str = string.Format(Properties.Resources.Str04401, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.DATA:
                        str = string.Format(Properties.Resources.Str04396, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.TYPE_CASTING:
                        str = string.Format(Properties.Resources.Str04400, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.DB_UPDATE:
                        str = Properties.Resources.Str04427;
                        break;
                    case ImportErrorType.DB_INSERT:
                        str = Properties.Resources.Str04397;
                        break;
                    case ImportErrorType.CLOSING_DATA:
                        str = string.Format(Properties.Resources.Str04398, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.HIDDEN:
                        str = Properties.Resources.Str09002;
                        break;
                }

                var item = new ListViewLog();
                item.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                item.logMessage = str;
                // Stored row number is 1-based; zero-based grid row 4 is logged as 5, and
                // ExcelCellSelection subtracts 1 again.
                item.logExcelRow = (_rowIndex + 1).ToString();
                // The combo index doubles as the grid column index, because FillComboBoxItems
                // keeps the two aligned.
                item.logExcelColumn = _cmb == null ? string.Empty : _cmb.SelectedIndex.ToString();
                item.logHeaderCaption = _cmb == null ? string.Empty : (dataGridExcel.Columns[_cmb.SelectedIndex].HeaderCaption).ToString();
                item.logComboBoxLabel = _cmb == null ? string.Empty : ((ComboBoxTag)_cmb.Tag).label;

                listViewLog.Items.Add(item);
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception e)
            {
                MsgBox.ShowInformation(e.Message);
            }
        }

        /// <summary>
        /// One row of the log list view; ToString gives the text used for copying and saving.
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
                // Entries with a row add "row, header : "; for example "[2020-01-01 10:00:00] 5,
                // Qty : message", while plain entries print only the time and message.
                var strLog = logExcelRow.Equals(string.Empty) ? string.Empty : logExcelRow + ", " + logHeaderCaption + " : ";

                return "[" + logDateTime + "] " + strLog + logMessage;
            }
        }

        /// <summary>
        /// Copies all entries or only the selected ones, one ToString line each, to the clipboard;
        /// an empty log does nothing.
        /// </summary>
        private void CopyLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }

                var strLog = new System.Text.StringBuilder();

                if (_isSelectAll)
                {
                    foreach (ListViewLog item in listViewLog.Items)
                        strLog.AppendLine(item.ToString());
                }
                else
                {
                    foreach (ListViewLog item in listViewLog.SelectedItems)
                        strLog.AppendLine(item.ToString());
                }

                Clipboard.SetText(strLog.ToString());
            }
            catch (Exception e)
            {
                MsgBox.ShowInformation(e.Message);
            }
        }

        /// <summary>
        /// Writes the chosen entries in UTF-8 to a text file picked by the user; the StreamWriter
        /// opens in append mode, so an existing file gets the new lines at its end.
        /// </summary>
        private void SaveLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }

                var saveFileDlg = new Microsoft.Win32.SaveFileDialog();
                saveFileDlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                saveFileDlg.Title = Properties.Resources.Str04402;
                saveFileDlg.DefaultExt = ".txt";
                saveFileDlg.Filter = "Text (*.txt)|*.txt;";

                var result = saveFileDlg.ShowDialog();
                if (result == false || result == null)
                    return;

                // The writer is closed after the loops only; an exception while writing goes to
                // the catch and shows the message.
                var file = new StreamWriter(saveFileDlg.FileName, true, System.Text.Encoding.UTF8);

                if (_isSelectAll)
                {
                    foreach (ListViewLog item in listViewLog.Items)
                        file.WriteLine(item.ToString());
                }
                else
                {
                    foreach (ListViewLog item in listViewLog.SelectedItems)
                        file.WriteLine(item.ToString());
                }

                file.Close();
            }
            catch (Exception e)
            {
                MsgBox.ShowInformation(e.Message);
            }
        }

        /// <summary>
        /// Asks for confirmation with a different message for all or selected entries, then clears
        /// or removes them.
        /// </summary>
        private void DeleteLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }

                // Anything but Yes cancels without changes.
                if (MsgBox.ShowYesNo(_isSelectAll ? Properties.Resources.Str04404 : Properties.Resources.Str04405) != MessageBoxResult.Yes)
                    return;

                if (_isSelectAll)
                {
                    listViewLog.Items.Clear();
                }
                else
                {
                    // The selection is copied to an array first, because removing items while
                    // enumerating SelectedItems would change that collection mid-loop.
                    foreach (var item in listViewLog.SelectedItems.Cast<object>().ToArray())
                        listViewLog.Items.Remove(item);
                }
            }
            catch (Exception e)
            {
                MsgBox.ShowInformation(e.Message);
            }
        }

        /// <summary>
        /// Moves grid focus to the row and column a log entry refers to; entries without a row
        /// number are ignored.
        /// </summary>
        private void ExcelCellSelection(ListViewLog _log)
        {
            try
            {
                if (_log.logExcelRow == string.Empty)
                {
                    return;
                }

                int rowIndex;
                // Row numbers in the log are 1-based (see AddLog), so they are parsed and later
                // reduced by 1.
                if (!int.TryParse(_log.logExcelRow, out rowIndex))
                {
                    return;
                }

                int columnIndex;
                // A missing or unparsable column falls back to the first grid column.
                if (!int.TryParse(_log.logExcelColumn, out columnIndex))
                {
                    columnIndex = 0;
                }

                // Out-of-range positions are ignored rather than focused; for example row 120 in a
                // 100-row grid does nothing.
                if (rowIndex > dataGridExcel.VisibleRowCount ||
                    columnIndex > dataGridExcel.Columns.Count)
                {
                    return;
                }

                // Converts the 1-based row back to the grid's zero-based row handle.
                dataGridExcel.View.FocusedRowHandle = Convert.ToInt32(rowIndex - 1);
                dataGridExcel.CurrentColumn = dataGridExcel.Columns[columnIndex];
            }
            catch (Exception e)
            {
                MsgBox.ShowInformation(e.Message);
            }
        }

        /// <summary>
        /// Error categories for the row-bound AddLog overload; each maps to one resource message
        /// there.
        /// </summary>
        private enum ImportErrorType
        {
            DUPLICATION,
            DATA,
            TYPE_CASTING,
            DB_UPDATE,
            DB_INSERT,
            CLOSING_DATA,
            HIDDEN
        }

        /// <summary>
        /// Checks run in order and stop at the first failure; IsValidRange must run before the
        /// import because it sets m_fromIndex and m_toIndex.
        /// </summary>
        private bool IsValidControls()
        {
            if(!IsValidExcelFile())
                return false;

            if(!IsValidRange())
                return false;

            if(!IsValidCompareComboBox())
                return false;
             
            return true;
        }

        /// <summary>
        /// Requires an existing workbook path and a selected sheet, showing a message for whichever
        /// is missing.
        /// </summary>
        private bool IsValidExcelFile()
        {
            if(txtPath.Text == null || txtPath.Text == string.Empty || !File.Exists(txtPath.Text))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04392);
                return false;
            }

            if(cmbSheet == null || cmbSheet.SelectedItem == null)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04403);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Chooses the 1-based, inclusive row range to import and rejects ranges outside the grid
        /// or reversed.
        /// </summary>
        private bool IsValidRange()
        {
            // With the range box unchecked, all visible grid rows are used, from 1 to
            // VisibleRowCount.
            if(chkRange.IsChecked == null || chkRange.IsChecked == false)
            {
                m_fromIndex = 1;
                m_toIndex   = dataGridExcel.VisibleRowCount;
                return true;
            }

            // Entered values are cast to int; for example From 3 and To 10 on a 50-row grid pass,
            // while From 10 and To 3 fail the order check.
            m_fromIndex = (int)txtFrom.Value;
            m_toIndex   = (int)txtTo.Value;

            if(m_fromIndex < 1 || m_fromIndex > dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04406);
                return false;
            }

            if(m_toIndex < 1 || m_toIndex > dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04409);
                return false;
            }

            if(m_fromIndex > m_toIndex)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04410);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true without checking anything.
        /// </summary>
        private bool IsValidCustomer()
        {
            return true;
        }

        /// <summary>
        /// Each required field must be mapped to a real column, meaning any combo index other than
        /// 0 ("*"); the first unmapped field is reported and stops the check.
        /// </summary>
        private bool IsValidCompareComboBox()
        {
            // 마르샤 허브 주문 자료 가져올때 필수필드(판매사이트명, 상품명, 주문선택사항, 주문일자, 수량, 합계금액)
            if (cmbMk_site.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("판매사이트명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }
            if (cmbMk_pname.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }
            if (cmbMk_opname.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문선택사항은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }
            if (cmbOrddate.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문일자는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }
            if (cmbQty.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수량은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }
            if (cmbTot_amt.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("합계금액은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs the date checks first so bad dates stop the import before IsValidDataType queries
        /// the database and builds the in-memory rows.
        /// </summary>
        private bool IsValidExcelData()
        {
            if(!IsValidDealDate())
                return false;

            if(!IsValidDataType())
                return false;

            return true;
        }

        /// <summary>
        /// Walks the chosen rows and stops at the first row whose order date is not a date or is on
        /// or before the last closing date, or whose mapped payment or delivery time is not a date.
        /// </summary>
        private bool IsValidDealDate()
        {
            var success = true;

            // Converts the 1-based inclusive range to zero-based grid rows; range 3 to 10 visits
            // rows 2 through 9.
            for(var i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                // 주문일자 loop, 마감일자보다 작으면 취소
                var strOrddate = (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbOrddate.SelectedIndex])).ToString();
                var dtOrddate = new DateTime();

                if(!IsDate(strOrddate, ref dtOrddate))
                {
                    success = false;
                    AddLog(ImportErrorType.DATA, i, cmbOrddate);
                    break;
                }

                // Orders dated on or before the last closing date are rejected and flag
                // m_isClosedData; an order dated exactly on the closing date also fails because
                // Compare returns 0.
                if(DateTime.Compare(dtOrddate, GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    success = false;
                    m_isClosedData = true;
                    AddLog(ImportErrorType.CLOSING_DATA, i, cmbOrddate);
                    break;
                }
                
                // 결제시간 loop
                var strReceivedate = GetOptionalExcelCellText(i, cmbReceivedate);
                var dtReceivedate = new DateTime();

                // Payment and delivery times are checked only when their combos are mapped;
                // unmapped ones return an empty string and are skipped.
                if(cmbReceivedate.SelectedIndex > 0 && !IsDate(strReceivedate, ref dtReceivedate))
                {
                    success = false;
                    AddLog(ImportErrorType.DATA, i, cmbReceivedate);
                    break;
                }

                // 배송일자 loop
                var strMk_coltime = GetOptionalExcelCellText(i, cmbMk_coltime);
                var dtMk_coltime = new DateTime();

                if(cmbMk_coltime.SelectedIndex > 0 && !IsDate(strMk_coltime, ref dtMk_coltime))
                {
                    success = false;
                    AddLog(ImportErrorType.DATA, i, cmbMk_coltime);
                    break;
                }
            }

            return success;
        }

        /// <summary>
        /// Parses the value's text with DateTime.TryParse under the current culture and writes the
        /// result only on success, leaving datevalue unchanged otherwise.
        /// </summary>
        private bool IsDate(object obj, ref DateTime datevalue)
        {
            DateTime dt;
            if(DateTime.TryParse(obj.ToString(), out dt))
            {
                datevalue = dt;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads a grid cell through the combo's index, which equals the grid column index; callers
        /// must ensure the combo is mapped and the cell is not null.
        /// </summary>
        private string GetExcelCellText(int _rowIndex, ComboBox _cmb)
        {
            return (dataGridExcel.GetCellValue(_rowIndex, dataGridExcel.Columns[_cmb.SelectedIndex])).ToString();
        }

        // 필드가 선택되지 않았으면 빈 문자열
        private string GetOptionalExcelCellText(int _rowIndex, ComboBox _cmb)
        {
            // Index 0 is "*", so unmapped fields return an empty string without reading the grid.
            if(_cmb.SelectedIndex > 0)
                return GetExcelCellText(_rowIndex, _cmb);

            return string.Empty;
        }

        // 필드가 선택되지 않았거나 셀이 비어있으면 기본값
        private double GetOptionalExcelCellDouble(int _rowIndex, ComboBox _cmb, double _defaultValue)
        {
            // Returns the default when the field is unmapped or the cell text is empty; otherwise
            // GMod.ConvertToDouble parses the text.
            if(_cmb.SelectedIndex > 0)
            {
                var text = GetExcelCellText(_rowIndex, _cmb);
                if(text != "")
                    return GMod.ConvertToDouble(text);
            }

            return _defaultValue;
        }

        /// <summary>
        /// Prepares text for a single-quoted SQL literal by doubling backslashes and single quotes;
        /// for example O'Neil becomes O''Neil, and null or empty input gives an empty string.
        /// </summary>
        private static string EscapeSqlText(string _value)
        {
            if(string.IsNullOrEmpty(_value))
                return string.Empty;

            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Builds the rows to import while checking them: for every Excel row it resolves the
        /// customer and product, groups orders into masters by customer and order date, and adds
        /// one detail row per product or set child, aborting the whole import on the first
        /// unresolved or rejected row.
        /// </summary>
        private bool IsValidDataType()
        {
            var success = true;

            // Both tables are reloaded first, so rows from an earlier import attempt are discarded
            // before new ones are added.
            if(!LoadMaster())
                return false;

            if(!LoadDetail())
                return false;

            // The progress maximum is m_toIndex, not the row count, so a range starting after row
            // 1 never fills the bar completely.
            var cursorLocation = double.Parse(m_toIndex.ToString());
            var progress = new ProgressDialog();
            var title = string.Empty;
            if(m_bizMode == BizMode.BUY)
                title = Properties.Resources.Str01035;
            else
                title = Properties.Resources.Str01036;

            // The dialog must be closed on every early return below, and each abort path does so
            // itself.
            progress.Show(Owner, title + Properties.Resources.Str04407, cursorLocation);
            
            // Zero-based loop over the same range IsValidDealDate has already checked, which lets
            // the DateTime.Parse calls below assume valid dates.
            for (var i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                progress.Increase();  
              
                var orddate = string.Empty;     // 주문일자
                var orderdate = string.Empty;   // 주문시각
                var paytime = string.Empty;     // 결제시간
                var deliverydate = string.Empty; // 배송일자
                
                var sitename = string.Empty;    //판매사이트명      // 상품DB > 매핑(마켓명)
                var productname = string.Empty; //상품명            // 상품DB > 매핑(마켓상품명)
                var opname = string.Empty;      //주문선택사항

                double mk_qnt = 0;            //수량
                double mk_total = 0;          //합계금액
                double mk_opprice = 0;        //주문선택사항가격 (2017.12.14 추가분)
                double mk_addprice = 0;       //추가구성상품가격 (2017.12.14 추가분)
                double mk_price = 0;          //단가
                double mk_amount = 0;         //금액

                var buyer_id = string.Empty;    //구매자ID
                var buyer_name = string.Empty;  //구매자명
                var buyer_phone = string.Empty; //구매자연락처
                var buyer_mobile = string.Empty;//구매자휴대폰번호
                
                var sname = string.Empty;       //수령인
                var sphone = string.Empty;      //수령인연락처
                var smobile = string.Empty;     //수령인휴대폰번호

                var dtype = string.Empty;       //배송방법구분
                double aprice = 0;            //배송비
                var saven = string.Empty;       //배송지(우편번호)
                var saddr = string.Empty;       //배송지
                var smsg = string.Empty;        //배송메시지
                var dname = string.Empty;       //택배사 

                var cash_no = string.Empty;     //현금영수증번호
                var caution = string.Empty;     //주의사항(기타정보)

                var site_ordno = string.Empty;  //판매사이트주문번호
                var site_pcode = string.Empty;  //판매사이트상품번호
                var site_sitecode = string.Empty; //연동판매사이트 코드
                var site_siteordno = string.Empty; //연동판매사이트 주문번호(매입주문용)
                var site_sitepcode = string.Empty; //연동판매사이트 상품번호(매입주문용)
                var site_add = string.Empty; //추가구성상품

                var pname = string.Empty;       //상품DB 상품명
                var remarks = string.Empty;     //비고
                var qty = 0.0;                  //주문 수량
                var childQty = 0.0;             //상품구성 하위 상품 수량

                var masterIndex = 0;
                var seq = 0;

                // The order date cell yields both the day used to group masters and the full
                // timestamp stored as the market order time.
                orddate = DateTime.Parse(GetExcelCellText(i, cmbOrddate)).ToString("yyyy-MM-dd");
                orderdate = DateTime.Parse(GetExcelCellText(i, cmbOrddate)).ToString("yyyy-MM-dd HH:mm:ss");
                // Optional times stay empty when unmapped, and the detail columns are then left
                // unassigned.
                if (cmbReceivedate.SelectedIndex > 0)
                    paytime = DateTime.Parse(GetExcelCellText(i, cmbReceivedate)).ToString("yyyy-MM-dd HH:mm:ss");
                if (cmbMk_coltime.SelectedIndex > 0)
                    deliverydate = DateTime.Parse(GetExcelCellText(i, cmbMk_coltime)).ToString("yyyy-MM-dd HH:mm:ss");

                sitename = GetExcelCellText(i, cmbMk_site);
                productname = GetExcelCellText(i, cmbMk_pname);
                opname = GetExcelCellText(i, cmbMk_opname);

                // Numeric fields default to 0 when unmapped or empty.
                mk_qnt = GetOptionalExcelCellDouble(i, cmbQty, mk_qnt);
                mk_total = GetOptionalExcelCellDouble(i, cmbTot_amt, mk_total);
                mk_opprice = GetOptionalExcelCellDouble(i, cmbMk_opprice, mk_opprice);
                mk_addprice = GetOptionalExcelCellDouble(i, cmbMk_addprice, mk_addprice);
                mk_price = GetOptionalExcelCellDouble(i, cmbMk_price, mk_price);
                mk_amount = GetOptionalExcelCellDouble(i, cmbMk_amount, mk_amount);

                buyer_id = GetOptionalExcelCellText(i, cmbMk_buyid);
                buyer_name = GetOptionalExcelCellText(i, cmbMk_buyname);
                buyer_phone = GetOptionalExcelCellText(i, cmbMk_buytelno);
                sname = GetOptionalExcelCellText(i, cmbMk_receivname);
                sphone = GetOptionalExcelCellText(i, cmbMk_receivtelno);
                dtype = GetOptionalExcelCellText(i, cmbMk_deltype);
                aprice = GetOptionalExcelCellDouble(i, cmbMk_delprice, aprice);
                saven = GetOptionalExcelCellText(i, cmbMk_delzip);
                saddr = GetOptionalExcelCellText(i, cmbMk_deladdr);
                smsg = GetOptionalExcelCellText(i, cmbMk_delmsg);
                dname = GetOptionalExcelCellText(i, cmbMk_delname);
                cash_no = GetOptionalExcelCellText(i, cmbMk_invoice);
                caution = GetOptionalExcelCellText(i, cmbMk_caution);
                site_ordno = GetOptionalExcelCellText(i, cmbMk_ordno);
                site_pcode = GetOptionalExcelCellText(i, cmbMk_pcode);
                site_sitecode = GetOptionalExcelCellText(i, cmbMk_sitecode);
                site_siteordno = GetOptionalExcelCellText(i, cmbMk_siteordno);
                site_sitepcode = GetOptionalExcelCellText(i, cmbMk_sitepcode);
                site_add = GetOptionalExcelCellText(i, cmbMk_add);

                // 마켓명으로 매핑된 거래처 코드를 찾는다
                var ccode = -1;
                // Looks up a previously stored mapping from the sales-site name to a customer
                // code; an empty result leaves ccode at -1.
                var query = GVar.Db.GetMaxData("marsa_cust_sync", "ccode", "custname ='" + EscapeSqlText(sitename) +"'");
                if (query != "")
                    ccode = GMod.ConvertToInt(query);
                // Both 0 and -1 mean no usable mapping, so the user is asked to pick a customer,
                // and the choice is saved for later rows.
                if (ccode == 0 ||
                    ccode == -1)
                {
                    // A chosen customer is stored by SearchSyncCust, so later rows with the same
                    // site name resolve through the query above.
                    ccode = SearchSyncCust(sitename);
                    if(ccode == -1)
                    {
                        // The message begins with the 1-based row number; cancelling the search
                        // aborts the whole validation.
                        var err_txt = (i + 1).ToString();
                        err_txt += "해당 판매사이트명으로 매핑된 거래처가 없습니다." + sitename;
                        AddLog(err_txt);
                        progress.Close();
                        return false;
                    }              
                }

                // comp_alias를 이용한 쿼리 세팅
                var sb = new System.Text.StringBuilder();
                // Reads the customer fields needed for pricing, VAT and the credit check, together
                // with the name of the employee in charge.
                sb.Append("select c.code, c.comp_alias, c.charge_code, c.charge_code2, c.ceo_name, c.comp_sn, c.telno, c.hpno, c.faxno, c.tradestop_yn, c.vattype, c.limit_amt, limit_amt_off_yn");
                // Mode-specific columns are aliased to price_no, dcrate and cur_baln, so the code
                // below reads the same names in both modes.
                if (m_bizMode == BizMode.BUY)
                    sb.Append(", c.buy_price_no AS price_no, c.buy_dcrate AS dcrate, c.cur_arrear AS cur_baln");
                else
                    sb.Append(", c.sale_price_no AS price_no, c.sale_dcrate AS dcrate, c.cur_recvbl AS cur_baln");
                
                sb.Append(", e1.name AS charge_name");
                sb.Append(", c.ocode");
                sb.Append(" from customers AS c");
                sb.Append(" left join employees AS e1 on c.charge_code = e1.code");
                // ccode is an int here, so it is formatted straight into the query.
                sb.AppendFormat(" where c.code = {0}", ccode);

                var fsb = sb.ToString();
                var dtCust = GVar.Db.GetDataTable(fsb);
                
                // A customer code with no customer row aborts the import without a log entry.
                if (dtCust == null || dtCust.Rows.Count == 0) 
                {
                    progress.Close();
                    return false;
                }
                m_dtRowCust = dtCust.Rows[0];
                
                // These casts expect the database to return int columns for price_no and ocode;
                // another type throws out of this method.
                var price_no = (int)m_dtRowCust["price_no"];
                var vattype = Convert.ToInt32(m_dtRowCust["vattype"]);
                var dcrate = double.Parse(m_dtRowCust["dcrate"].ToString());
                var ocode = (int)m_dtRowCust["ocode"];

                // Finds or creates the in-memory master for this customer and order date and
                // returns its temporary index and the next detail sequence number.
                NewMaster(ccode, orddate, ocode, ref masterIndex, ref seq);

                // 사원 정보
                var charge_code = GMod.ConvertToInt(m_dtRowCust["charge_code"].ToString());

                // marsa_prod_sync 테이블 : 마르샤 주문선택사항 - 상품 매핑 테이블
                int pcode = -1;
                // Maps the order option text to a product through the stored mapping table,
                // ignoring hidden products; an empty option skips the lookup and goes straight to
                // the search window.
                if (opname != "")
                {
                    query = "SELECT MAX(a.pcode) AS pcode FROM marsa_prod_sync AS a";
                    query += " INNER JOIN product_m AS p ON a.pcode = p.code";
                    query += " WHERE";
                    query += " a.prodname = '" + EscapeSqlText(opname) + "'";
                    query += " AND p.hidden = 0";  // 숨김 상품은 불러오지 않음

                    var obj = GVar.Db.ExecuteScalar(query);
                    if(obj != "")
                        pcode = GMod.ConvertToInt(obj);
                }
                // As with customers, 0 or -1 opens the product search, and a chosen product is
                // remembered by SearchSyncProd.
                if (pcode == 0 ||
                    pcode == -1)
                {
                    pcode = SearchSyncProd(opname);
                    if(pcode == -1)
                    {
                        var err_txt = (i + 1).ToString();
                        err_txt += "해당 상품명으로 매핑된 상품이 없습니다." + opname;
                        AddLog(err_txt);
                        progress.Close();
                        return false;
                    }
                }

                // 상품구성 가져오기....
                var setProduct = GVar.Db.GetRowCount("product_set", string.Format("parent_pcode = {0}", pcode)) > 0 ? true : false;

                // 상품 정보
                query = string.Empty;
                // In SALE mode with ProductSetType 0, a product that has set children is replaced
                // by its children: the query returns one row per child with its child_qty,
                // otherwise one row for the product itself.
                if(setProduct && GVar.ConfigDB.ProductSetType == 0 && m_bizMode == BizMode.SALE)
                {
                    query += "select a.code1, a.name, a.norm, a.packqty, b.buyprice, b.saleprice, b.baseprice, a.tax_yn, b.ocode, b.pcode, a.remarks, a.hidden, ps.child_qty, a.bowlpackqty from ";
                    query += "product_m AS a ";
                    query += "inner join product_d AS b on ( a.code = b.pcode  ";
                    query += " and b.ocode = " + ocode + " ) ";
                    query += "INNER JOIN product_set AS ps ON (a.code = ps.child_pcode) ";
                    query += string.Format(" WHERE ps.parent_pcode = {0}", pcode);
                }
                else
                {
                    // Product details come from product_d for the customer's ocode, so a product
                    // without a row for that ocode produces no detail rows.
                    query += "select a.code1, a.name, a.norm, a.packqty, b.buyprice, b.saleprice, b.baseprice, a.tax_yn, b.ocode, b.pcode, a.remarks, a.hidden, a.bowlpackqty from  ";
                    query += "product_m AS a ";
                    query += "inner join product_d AS b on ( a.code = b.pcode  ";
                    query += " and b.ocode = " + ocode + " ) ";
                    query += string.Format(" WHERE a.{0} = {1}", "code", pcode);
                }
                var prodTable = GVar.Db.GetDataTable(query);

                foreach (DataRow prodrow in prodTable.Rows)
                {
                    if (prodrow == null || pcode == 0)
                        continue;

                    // A hidden product, whether mapped directly or reached as a set child, aborts
                    // the import with a HIDDEN entry for this row.
                    if(GMod.ConvertToInt(prodrow["hidden"].ToString()) == 1)
                    {
                        AddLog(ImportErrorType.HIDDEN, i);
                        progress.Close();
                        return false;
                    }

                    // 거래처 여신 확인
                    var totAmt = GetOptionalExcelCellDouble(i, cmbTot_amt, 0.0);

                    // The credit check uses the row's Excel total and runs once per product row;
                    // when the customer is over the limit the import stops without a log entry.
                    if(m_bizMode == BizMode.SALE && CustomersTable.IsOverCreditLimit(m_dtRowCust, (double)m_dtRowCust["cur_baln"], totAmt, false))
                    {
                        // 여신 초과인 거래처입니다.
                        progress.Close();
                        return false;
                    }

                    // 상품구성중 설정이 되어 있는 상품은 code를 변경해 하위 상품을 가져온다.
                    if(setProduct && GVar.ConfigDB.ProductSetType == 0 && m_bizMode == BizMode.SALE)
                    {
                        // For set children the detail takes the child's code and name, and pcode
                        // stays set to the child for the remaining rows of this loop.
                        pcode = (int)prodrow["pcode"];
                        pname = prodrow["name"].ToString();

                        childQty = (double)prodrow["child_qty"];
                    }
                    else
                    {
                        pname = prodrow["name"].ToString();
                    }

                    var norma = prodrow["norm"].ToString();
                    // Pack sizes are parsed with int.Parse, so a non-integer value throws out of
                    // this method.
                    var packqty = int.Parse(prodrow["packqty"].ToString());
                    var bowlpackqty = int.Parse(prodrow["bowlpackqty"].ToString());
                    
                    var buyprice = double.Parse(prodrow["buyprice"].ToString());
                    var saleprice = double.Parse(prodrow["saleprice"].ToString());
                    var baseprice = double.Parse(prodrow["baseprice"].ToString());
                    var tax = int.Parse(prodrow["tax_yn"].ToString());

                    double box = 0.0, bowl = 0.0, pce = 0.0;
                    // Quantity is re-read from the Excel row each pass; when the cell is unmapped
                    // or empty, the previous value of qty is kept.
                    qty = GetOptionalExcelCellDouble(i, cmbQty, qty);

                    // Splits the quantity into boxes, optional bowls and loose pieces using the
                    // pack sizes; this happens before the set multiplier below, so the counts
                    // describe the Excel quantity.
                    if (GVar.IsBowlUse)
                        GMod.CalculateQtyToBox(qty, packqty, bowlpackqty, out box, out bowl, out pce);
                    else
                        GMod.CalculateQtyToBox(qty, packqty, out box, out pce);

                    // Set children get the Excel quantity times child_qty; for example 2 ordered
                    // with a child_qty of 3 gives qty 6.
                    if (setProduct && GVar.ConfigDB.ProductSetType == 0 && m_bizMode == BizMode.SALE)
                        qty *= childQty;

                    // The product's tax flag and the customer's VAT setting choose how the total
                    // is split.
                    var able = (TaxType)(sbyte)tax;
                    var ubvt = (TaxCalculateType)vattype;

                    var txtTotal = totAmt;
                    var supAmt = 0.0;
                    var vaAmt = 0.0;
                    var coAmt = 0.0;
                    var dcAmt = 0.0;

                    // A non-zero total with a non-zero quantity is split by FnPrice into unit
                    // price, supply amount and VAT; a total with zero quantity is stored as 0, and
                    // dcAmt always stays 0.
                    if(txtTotal != 0)
                    {
                        if(qty != 0)
                            FnPrice.GetPriceAmtVatByTotal(txtTotal, qty, able, ubvt, out coAmt, out supAmt, out vaAmt);
                        else
                            txtTotal = 0;
                    }

                    // New detail rows are linked to their master only through tempmidx; seq
                    // increases by one per detail within this master.
                    m_dtRowDet = m_dbMst.GetNewRow(m_dtTableDet);
                    m_dtRowDet["tempmidx"] = masterIndex;
                    m_dtRowDet["seq"] = seq;
                    seq += 1;

                    m_dtRowDet["pcode"] = pcode;
                    m_dtRowDet["pname"] = pname;
                    m_dtRowDet["pnorm"] = norma;
                    // A normal-tax product sold under a zero-tax customer calculation is stored as
                    // zero tax.
                    if(ubvt == TaxCalculateType.ZERO_TAX && able == TaxType.NORMAL_TAX)
                        m_dtRowDet["tax_type"] = TaxType.ZERO_TAX;
                    else
                        m_dtRowDet["tax_type"] = able;

                    m_dtRowDet["box_qty"] = box;    // 박스수량
                    m_dtRowDet["bowl_qty"] = bowl;  // 공병수량
                    m_dtRowDet["pce_qty"] = pce;    // 낱개수량

                    // The stored qty already includes the set multiplier, while tot_amt is the
                    // Excel total or 0 when qty is 0.
                    m_dtRowDet["qty"] = qty;           // (EXCEL) 수량
                    m_dtRowDet["price"] = coAmt;        // 개당단가
                    m_dtRowDet["sup_amt"] = supAmt;      // 공급가액
                    m_dtRowDet["vat"] = vaAmt;        // 부가세
                    m_dtRowDet["dc"] = dcAmt;           // 할인액
                    m_dtRowDet["tot_amt"] = txtTotal;   // (EXCEL)합계금액

                    m_dtRowDet["remarks"] = remarks;

                    m_dtRowDet["data_creator"] = GVar.LoginUser.UserCode;
                    m_dtRowDet["data_updater"] = GVar.LoginUser.UserCode;

                    // 마르샤 메타데이터 넣어주자
                    m_dtRowDet["mk_site"] = sitename;              //판매사이트명      // 상품DB > 매핑(마켓명)
                    m_dtRowDet["mk_pname"] = productname;          //상품명            // 상품DB > 매핑(마켓상품명)
                    m_dtRowDet["mk_opname"] = opname;              //주문선택사항
                    m_dtRowDet["mk_ordtime"] = orderdate;          //주문시각
                    // Optional times are written only when present, leaving those columns at their
                    // row defaults otherwise.
                    if (paytime != "")
                        m_dtRowDet["mk_paytime"] = paytime;            //결제시간
                    if (deliverydate != "")
                        m_dtRowDet["mk_coltime"] = deliverydate; //배송일자
                    m_dtRowDet["mk_qnt"] = mk_qnt;                 //수량
                    m_dtRowDet["mk_total"] = mk_total;             //합계금액
                    // 관리용
                    m_dtRowDet["mk_buyid"] = buyer_id;             //구매자ID
                    m_dtRowDet["mk_buyname"] = buyer_name;         //구매자명
                    m_dtRowDet["mk_buytelno"] = buyer_phone;       //구매자연락처
                    m_dtRowDet["mk_buyhpno"] = buyer_mobile;       //구매자휴대폰번호
                    // 배송용
                    m_dtRowDet["mk_receivname"] = sname;           //수령인
                    m_dtRowDet["mk_receivtelno"] = sphone;         //수령인연락처
                    m_dtRowDet["mk_receivhpno"] = smobile;         //수령인휴대폰번호
                    // 택배용
                    m_dtRowDet["mk_deltype"] = dtype;              //배송방법구분
                    m_dtRowDet["mk_delprice"] = aprice;            //배송비
                    m_dtRowDet["mk_delzip"] = saven;               //배송지(우편번호)
                    m_dtRowDet["mk_deladdr"] = saddr;              //배송지
                    m_dtRowDet["mk_delmsg"] = smsg;                //배송메시지
                    m_dtRowDet["mk_delname"] = dname;              //택배사

                    m_dtRowDet["mk_invoice"] = cash_no;            //현금영수증번호
                    m_dtRowDet["mk_caution"] = caution;            //주의사항(기타정보)

                    m_dtRowDet["mk_ordno"] = site_ordno;        //판매사이트주문번호
                    m_dtRowDet["mk_pcode"] = site_pcode;        //판매사이트상품번호
                    m_dtRowDet["mk_sitecode"] = site_sitecode;        //연동판매사이트 코드
                    m_dtRowDet["mk_siteordno"] = site_siteordno;        //연동판매사이트 주문번호(매입주문용)
                    m_dtRowDet["mk_sitepcode"] = site_sitepcode;        //연동판매사이트 상품번호(매입주문용)
                    m_dtRowDet["mk_add"] = site_add;        //추가구성상품

                    // 처리셋 넣어준다
                    m_dtRowDet["mk_opprice"] = mk_opprice; //주문선택사항가격 (2017.12.14 추가분)
                    m_dtRowDet["mk_addprice"] = mk_addprice;  //추가구성상품가격 (2017.12.14 추가분)
                    m_dtRowDet["mk_price"] = mk_price;       //단가
                    m_dtRowDet["mk_amount"] = mk_amount;     //금액
                }
            }         

            progress.Close();

            return success;
        }

        /// <summary>
        /// Loads the master working table for midx = MasterIndex after resetting MasterIndex to 0,
        /// and adds a constant tempmidx column that NewMaster fills with temporary keys.
        /// </summary>
        private bool LoadMaster()
        {
            MasterIndex = 0;

            var sb = new System.Text.StringBuilder();
            sb.Append("select s.*");
            // Employee names are joined in so the new rows carry the same columns as the master
            // table's normal view.
            sb.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name, 0 AS tempmidx");
            sb.AppendFormat(" from {0} AS s", MST_TABLE_NAME);
            sb.Append(" inner join employees AS e1 on s.data_updater=e1.code");
            sb.Append(" inner join employees AS e2 on s.data_creator=e2.code");
            sb.AppendFormat(" where s.midx={0}", MasterIndex);

            var strQuery = sb.ToString();
            
            // The previous table is disposed and m_dtRowMst cleared, so no stale row from an
            // earlier run stays referenced.
            if(m_dtTableMst != null)
            {
                m_dtRowMst = null;
                m_dtTableMst.Dispose();
            }

            m_dtTableMst = GVar.Db.GetDataTable(strQuery);

            return true;
        }

        /// <summary>
        /// Groups orders by customer and order date: the first Excel row for a pair creates a
        /// master with a new temporary index and seq 1, and later rows for the same pair reuse that
        /// master and continue its seq.
        /// </summary>
        private void NewMaster(int _ccode, string _orddate, int _ocode, ref int masterIndex, ref int seq)
        {
            // 마스터 insert
            if (MasterIndex <= 0)
            {
                // Temporary indexes start at 1, because LoadMaster has reset MasterIndex to 0.
                MasterIndex = 1;
            }
            // The date is the yyyy-MM-dd text stored in orddate, so grouping is per calendar day;
            // two orders from the same site on the same day share one master.
            DataRow[] masterRows = m_dtTableMst.Select(" ccode = " + _ccode + " AND orddate = '" + _orddate + "'");
            if (masterRows.Length == 0)
            {
                // New table helpers are created for each new master and used by GetNewRow and
                // later by DataImport.
                m_dbMst = new J3Main.DbObject.SaleOrderMstTable(GVar.Db, m_bizMode);
                m_dbDet = new J3Main.DbObject.SaleOrderDetTable(GVar.Db, m_bizMode, BelnenorMakeType.BASIC);

                m_dtRowMst = m_dbMst.GetNewRow(m_dtTableMst);

                m_dtRowMst["orddate"] = _orddate;
                m_dtRowMst["deliverydate"] = _orddate;
                m_dtRowMst["route"] = 0;

                // ccode is set only when positive, leaving the column at its default otherwise.
                if (_ccode > 0)
                    m_dtRowMst["ccode"] = _ccode;

                m_dtRowMst["ocode"] = _ocode;
                m_dtRowMst["ordstate"] = 0;
                m_dtRowMst["input_type"] = DataInputPath.BRAMEZA_EXCEL;
                m_dtRowMst["remarks"] = "향천오픈마켓 주문자료";
                m_dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
                m_dtRowMst["data_creator_name"] = GVar.LoginUser.UserName;
                m_dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
                m_dtRowMst["data_updater_name"] = GVar.LoginUser.UserName;
                // tempmidx links this master to its detail rows until DataImport replaces it with
                // the real midx.
                m_dtRowMst["tempmidx"] = MasterIndex;

                masterIndex = MasterIndex;
                MasterIndex += 1;
                seq = 1;
            }
            else
            {
                // 기존에 있는 row에 detail을 insert하기 위해 index와 seq를 받아온다.
                masterIndex = GMod.ConvertToInt(masterRows[0]["tempmidx"].ToString());

                // With 3 details already under the master, seq becomes 4; with none, seq keeps the
                // value passed in.
                DataRow[] detailRows = m_dtTableDet.Select(" tempmidx = " + masterIndex);
                if (detailRows.Length != 0)
                    seq = detailRows.Length + 1;
            }

            // Marks the most recently created master row as unchanged.
            m_dtRowMst.AcceptChanges();
        }

        /// <summary>
        /// Loads the detail working table for midx 0 after resetting MasterIndex, adding constant
        /// special_price_yn and tempmidx columns for the rows IsValidDataType builds.
        /// </summary>
        private bool LoadDetail()
        {
            MasterIndex = 0;

            var sb = new System.Text.StringBuilder();
            // special_price_yn is read by DataImport to decide whether to store a special price.
            sb.Append("select s.*, 0 AS special_price_yn, 0 AS tempmidx");
            sb.AppendFormat(" from {0} AS s", DET_TABLE_NAME);
            sb.AppendFormat(" where s.midx={0}", MasterIndex);

            var strQuery = sb.ToString();

            if(m_dtTableDet != null)
            {
                m_dtTableDet = null; //초기화
            }

            m_dtTableDet = GVar.Db.GetDataTable(strQuery);

            return true;
        }

        /// <summary>
        /// Writes the in-memory masters and their details to the database one master at a time,
        /// stopping at the first validation or insert failure; each inserted detail is counted and
        /// appended to the log file.
        /// </summary>
        private bool DataImport()
        {
            var importRows = 0;
            // Progress advances once per detail, so the detail row count is its maximum.
            var cursorLocation = double.Parse(m_dtTableDet.Rows.Count.ToString());

            int ocode;

            var progress = new ProgressDialog();
            var title = string.Empty;
            if(m_bizMode == BizMode.BUY)
                title = Properties.Resources.Str01035;
            else
                title = Properties.Resources.Str01036;
            progress.Show(Owner, title + Properties.Resources.Str04414, cursorLocation);

            var masterIndex = 0;
            // An empty master table imports nothing and still logs a count of 0.
            if (m_dtTableMst.Rows.Count > 0)
            {
                foreach (DataRow row in m_dtTableMst.Rows)
                {
                    ocode = (int)row["ocode"];
                    masterIndex = GMod.ConvertToInt(row["tempmidx"].ToString());

                    // The master is validated as a new record before insertion; the helper's own
                    // message is shown when it has one.
                    if(!m_dbMst.IsValidInput(SaveMode.ADDNEW, row))
                    {
                        if(m_dbMst.LastInvalidErrMessage != string.Empty)
                            MessageBox.Show(m_dbMst.LastInvalidErrMessage);
                        else
                            MessageBox.Show(Properties.Resources.Str03985);

                        progress.Close();
                        return false;
                    }

                    // InsertRow assigns the real midx to the row, which is read back right after.
                    if(!m_dbMst.InsertRow(row, true)) // mvt에는 sqltext 사용
                    {
                        progress.Close();
                        return false;
                    }

                    // Details are found by the temporary index, then given this real midx before
                    // their own insertion.
                    MasterIndex = (int)row["midx"];
                    // 주문 들어가면서 invn 반영
                    foreach (DataRow row2 in m_dtTableDet.Select(" tempmidx = " + masterIndex))
                    {
                        // When StockOpenMarketYn returns false for the product, office and
                        // quantity, a stock dialog opens; the import continues after it closes.
                        if (!StockCurrentTable.StockOpenMarketYn((int)row2["pcode"], ocode, (double)row2["qty"]))
                        {
                            var desktop = new MarsaInvnImportWindow(row2["pcode"].ToString(), ocode.ToString(), (double)row2["qty"]);
                                desktop.Owner = Owner;
                                desktop.ShowDialog();
                        }


                        progress.Increase();

                        if(!m_dbDet.IsValidInput(SaveMode.ADDNEW, row2))
                        {
                            if(m_dbDet.LastInvalidErrMessage != string.Empty)
                                MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                            else
                                MessageBox.Show(Properties.Resources.Str03985);

                            progress.Close();
                            return false;
                        }

                        // The detail must carry the real master key before validation results are
                        // written, so InsertRow links it to the inserted master.
                        row2["midx"] = MasterIndex;

                        //insert detail
                        if(m_dbDet.InsertRow(row2, row, true, false))
                        {
                            // Special prices are saved only when the configured restriction value
                            // is "0" or the user is admin, the special-price option is on, and the
                            // row is flagged.
                            if(GVar.ConfigDB.GetValue("기능제한_특별단가지정", "0") == "0" || GVar.LoginUser.UserID.ToLower() == "admin")
                            {
                                if(GVar.ConfigDB.OptUseSpecialPrice && int.Parse(row2["special_price_yn"].ToString()) == 1)
                                {
                                    // With the add-on option enabled, a zero unit price is not
                                    // saved as a special price; without it, any price is saved.
                                    if (GVar.ConfigDB.AddonMarsaYn)
                                    {
                                        if (double.Parse(row2["price"].ToString()) != 0)
                                        {
                                            SpecialpriceTable.SaveSpecialPrice(GVar.Db, double.Parse(row2["price"].ToString()), int.Parse(row2["pcode"].ToString()),
                                            int.Parse(row["ccode"].ToString()), m_bizMode, null, null);
                                        }
                                    }
                                    else
                                    {
                                        SpecialpriceTable.SaveSpecialPrice(GVar.Db, double.Parse(row2["price"].ToString()), int.Parse(row2["pcode"].ToString()),
                                        int.Parse(row["ccode"].ToString()), m_bizMode, null, null);
                                    }
                                }
                            }
                        }
                        else
                        {
                            progress.Close();
                            return false;
                        }

                        // Each inserted detail is recorded as midx, seq and creation time, which
                        // SaleDataDelete can later read back.
                        AddTextLog(MasterIndex.ToString(), row2["seq"].ToString(), row2["data_created"].ToString());
                        importRows += 1;
                    }
                }
            }

            progress.Close();
            // Total is the number of detail rows inserted across all masters.
            AddLog(importRows + Properties.Resources.Str04422);
            return true;
        }

        /// <summary>
        /// Inserts the single row in m_dtRowMst after checking read-only rights, closed dates, the
        /// customer's credit and row validity, then stamps the new midx on the first detail row.
        /// </summary>
        private bool InsertMaster()
        {
            if(m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008);
                return false;
            }
            
            // m_isClosedData is set by IsValidDealDate when any checked row falls inside a closed
            // period.
            if(m_isClosedData)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED);
                return false;
            }

            // The credit check passes an added amount of 0, so only the current balance is tested
            // against the limit.
            if(m_bizMode == BizMode.SALE && CustomersTable.
                                            IsOverCreditLimit(m_dtRowCust, (double)m_dtRowCust["cur_baln"], 0))
                return false;

            if(!m_dbMst.IsValidInput(SaveMode.ADDNEW, m_dtRowMst))
            {
                if(m_dbMst.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(m_dbMst.LastInvalidErrMessage);
                else
                    MessageBox.Show(Properties.Resources.Str03985);

                return false;
            }

            if(!m_dbMst.InsertRow(m_dtRowMst, true)) // mvt on
                return false;

            // Only the first detail row receives the midx here; any others keep their current
            // value.
            MasterIndex = (int)m_dtRowMst["midx"];
            // 마스터 INDEX를 부여해준다.. ★★
            m_dtTableDet.Rows[0]["midx"] = MasterIndex;
            
            return true;
        }

        /// <summary>
        /// Opens the import-cancel window for the current mode, owned by this view's window.
        /// </summary>
        private void btnImpCancle_Click(object sender, RoutedEventArgs e)
        {
            var desktop = new SaleImportCancelWindow(m_bizMode, true);
            desktop.Owner = Window.GetWindow(this);
            desktop.ShowDialog();
        }

        // LOG File 내용 Excel 파일의 내용으로 변경
        private void LogFileEdit()
        {
            // Sets m_sLogFileName to "<mode number>_<yyMMdd_HHmmss_><workbook name without
            // extension>.log" in a fixed folder under the current directory, creating that folder
            // first; C:\data\orders.xlsx gives a name ending in "_orders.log".
            string str = string.Empty;
            string savedctring = string.Empty;

            // Default saving text file.
            savedctring = System.IO.Directory.GetCurrentDirectory() + "\\DBS\\오픈마켓엑셀가져오기_로그";
            if (!System.IO.Directory.Exists(savedctring))
            {
                System.IO.Directory.CreateDirectory(savedctring);
            }

            if (txtPath.Text.Length > 0)
            {
                // Takes the text after the last backslash; a path with no backslash gives
                // LastIndexOf -1 and the whole text.
                str = txtPath.Text.Substring((txtPath.Text.LastIndexOf("\\") + 1), txtPath.Text.Length - txtPath.Text.LastIndexOf("\\") - 1);
                str = str.Substring(0, str.LastIndexOf("."));

                // The timestamp makes each import write a new file, so repeated imports of one
                // workbook do not share a log.
                m_sLogFileName = savedctring + "\\" + ((int)m_bizMode).ToString() + "_" + DateTime.Now.ToString("yyMMdd_HHmmss_") + str + ".log";
            }
        }

        /// <summary>
        /// Appends one line per inserted detail in the form midx;seq;yyMMddHHmm, for example
        /// 1234;2;2401151030; the creation time must be parseable by DateTime.Parse.
        /// </summary>
        private void AddTextLog(string midx, string seq, string data_created)
        {
            // file write... 
            System.IO.File.AppendAllText(m_sLogFileName
                , midx + ";" + seq + ";" + DateTime.Parse(data_created).ToString("yyMMddHHmm") + Environment.NewLine);
        }

        // LOG File 읽어서 데이터 삭제하기...
        private class readTextClass
        {
            /// <summary>
            /// One parsed log line; key is midx followed by seq as text, for example midx 12 and
            /// seq 3 give "123".
            /// </summary>
            public int midx = 0;
            public int seq = 0;
            public string key = string.Empty;
            public string logtime = string.Empty;
        }

        /// <summary>
        /// Reverses an import from its log file: every midx;seq line is checked against the detail
        /// table, then after confirmation each listed detail is deleted and masters left without
        /// details are removed.
        /// </summary>
        private void SaleDataDelete()
        {
            string szFilePath = string.Empty;

            // 파일 찾기
            try
            {
                var openFileDlg = new Microsoft.Win32.OpenFileDialog();
                openFileDlg.DefaultExt = ".log";
                openFileDlg.Filter = "LOG file|*.log;*.log";

                var result = openFileDlg.ShowDialog();
                if (result == false || result == null)
                    return;

                if (!File.Exists(openFileDlg.FileName))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04393);
                    return;
                }

                // A dialog failure is swallowed, leaving the path empty for the read below.
                szFilePath = openFileDlg.FileName;
            }
            catch
            {
            }

            // 파일내용 읽기...
            // Read all lines
            string[] str = System.IO.File.ReadAllLines(szFilePath);
            // midx and seq carry the last parsed values from line to line.
            int midx = -1;
            int seq = -1;
            string logTime = string.Empty;
            // Both collections are cleared so entries from an earlier run are not deleted again.
            dic.Clear();
            masterKey.Clear();

            if (str.Length != 0)
            {
                var progress = new ProgressDialog();
                var title = string.Empty;
                if (m_bizMode == BizMode.BUY)
                    title = Properties.Resources.Str01035;
                else
                    title = Properties.Resources.Str01036;

                // 읽은 스트링 dictionary에 담기... 
                foreach (var st in str)
                {
                    // A line needs at least three fields; shorter lines show a message and are
                    // skipped.
                    var log = st.Split(';');    //log[0][1][2] 반환
                    if (log.Length > 2)
                    {
                        midx = int.Parse(log[0].ToString());
                        seq = int.Parse(log[1].ToString());
                        logTime = log[2].ToString();

                        readTextClass p = new readTextClass();
                        p.midx = midx;
                        p.seq = seq;
                        p.key = midx.ToString() + seq.ToString();
                        p.logtime = logTime;
                        // readTextClass does not override Equals, so each parsed line is a
                        // separate key and a repeated line produces two entries.
                        dic.Add(p, p.key);

                        // masterKey keeps each midx once, however many lines name it.
                        if (!masterKey.ContainsKey(midx.ToString()))
                        {
                            masterKey.Add(midx.ToString(), midx);
                        }
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str04616);
                    }
                }

                string sql = "", sql2 = "";
                // Each line's detail is looked up by appending its midx and seq condition to this
                // prefix.
                sql = " SELECT * FROM " + DET_TABLE_NAME + " WHERE";

                if (dic.Count > 0)
                {
                    // The working tables are loaded only for their columns, then cleared so they
                    // hold just the rows built from the log.
                    LoadMaster();
                    LoadDetail();

                    m_dtTableMst.Clear();
                    m_dtTableDet.Clear();

                    // master 생성.
                    foreach (var m in masterKey)
                    {
                        // One master row per distinct midx; the helpers are recreated on each
                        // pass, and the last instances do the deletes.
                        m_dbMst = new J3Main.DbObject.SaleOrderMstTable(GVar.Db, m_bizMode);
                        m_dbDet = new J3Main.DbObject.SaleOrderDetTable(GVar.Db, m_bizMode, BelnenorMakeType.BASIC);

                        m_dtRowMst = m_dbMst.GetNewRow(m_dtTableMst);

                        // Real midx values go straight into midx here, with no temporary index.
                        m_dtRowMst["midx"] = m.Value;
                        m_dtRowMst.AcceptChanges();
                    }
                    // detail 생성.
                    foreach (var p in dic)
                    {
                        // midx and seq are ints, so they are formatted straight into the
                        // condition.
                        sql2 = " midx = " + p.Key.midx.ToString() + " AND seq = " + p.Key.seq.ToString();
                        var liData = GVar.Db.GetDataTable(sql + sql2);
                        // A single line whose detail no longer exists stops the whole delete
                        // before anything is removed.
                        if (liData.Rows.Count == 0)
                        {
                            MessageBox.Show(Properties.Resources.Str04617);
                            return;
                        }
                        // Detail rows carry only midx and seq, the two values the delete calls
                        // need.
                        m_dtRowDet = m_dbMst.GetNewRow(m_dtTableDet);

                        m_dtRowDet["midx"] = p.Key.midx;
                        m_dtRowDet["seq"] = p.Key.seq;
                    }

                    if (m_dtTableMst.Rows.Count > 0)
                    {
                        // Nothing is deleted until the user confirms.
                        if (MsgBox.ShowYesNo(Properties.Resources.Str04405) != MessageBoxResult.Yes)
                            return;

                        progress.Show(Owner, title + Properties.Resources.Str04610, m_dtTableMst.Rows.Count);

                        foreach (DataRow row in m_dtTableMst.Rows)
                        {
                            // Details are matched to their master by midx; a master with no
                            // matching details is skipped.
                            var IntRow = int.Parse(row["midx"].ToString());

                            if (m_dtTableDet.Rows.Count > 0)
                            {
                                // Masters listed in the log but without detail rows here are
                                // skipped entirely.
                                var rowDet = m_dtTableDet.Select(" midx =" + IntRow);
                                if (rowDet.Length == 0)
                                    continue;

                                foreach (var row2 in rowDet)
                                {
                                    progress.Increase();

                                    // 데이터 유효성 체크
                                    if(!m_dbDet.IsValidDelete(IntRow.ToString(), row2["seq"].ToString()))
                                    {
                                        progress.Close();
                                        continue;
                                    }

                                    // Each detail is checked with IsValidDelete before DeleteRow;
                                    // a rejected or failed detail closes the progress dialog but
                                    // the loop goes on with the next one.
                                    if(!m_dbDet.DeleteRow(IntRow.ToString(), row2["seq"].ToString(), true)) // mvt on
                                    {
                                        progress.Close();
                                    }
                                }

                                // 정보 삭제 후 빈 MASTER삭제
                                m_dbMst.DeleteEmptyMaster(IntRow);
                            }
                        }
                    }

                    progress.Close();

                    // The reported count is the number of distinct masters read from the log, not
                    // the number of details deleted.
                    int intDeleteRows = m_dtTableMst.Rows.Count;
                    MsgBox.ShowInformation(intDeleteRows + Properties.Resources.Str04732, GMod.GetApplicationProductName());
                }


            }
        }

        /// <summary>
        /// Opens the option window with this form's configuration, owned by this view's owner.
        /// </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            var window = new BramezaSaleImportPSOptionWindow(m_cfgForm);
            window.Owner = Owner;
            window.ShowDialog();
        }

        /// <summary>
        /// Asks the user to pick the product for an unmapped option name, using the full or the
        /// short search window according to a PC setting, and stores the mapping; returns -1 when
        /// nothing is chosen.
        /// </summary>
        int SearchSyncProd(string _sMk_pname)
        {
            int pcode = -1;
            DataRow selectedRow = null;

            MjLib.MsgBox.ShowInformation("매핑할 상품명:" + _sMk_pname);

            // The setting is read as a bool with "False" as default, so the full search window is
            // the default.
            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                var prodFind = new ProductFindWindow.Params("");
                prodFind.IsAllowMultiSelect = false;
                prodFind.IsAllowProdAddNew = false;
                prodFind.MarsaProdTitle = "매핑할 상품명:" + _sMk_pname;
                prodFind.Ocode = GVar.LoginUser.OfficeCode;

                selectedRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), prodFind, Window.GetWindow(this));
            }
            else
            {
                var prodFind = new ProductInformalFindWindow.Params("");
                prodFind.IsAllowMultiSelect = false;
                prodFind.IsAllowProdAddNew = false;
                prodFind.BramezaProdTitle = "매핑할 상품명:" + _sMk_pname;
                prodFind.Ocode = GVar.LoginUser.OfficeCode;

                selectedRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), prodFind, Window.GetWindow(this));
            }

            if (selectedRow != null)
            {
                pcode = int.Parse(selectedRow["code"].ToString());
            }

            // Only a chosen product is stored, so a cancelled search leaves the mapping table
            // unchanged.
            if (pcode != -1)
            {
                InsertImProdMapping(pcode, _sMk_pname);
            }

            return pcode;
        }

        /// <summary>
        /// Stores the option-name-to-product mapping that the product lookup in IsValidDataType
        /// reads, with the current user as creator and updater.
        /// </summary>
        private void InsertImProdMapping(int _iPcode, string _sMk_pname)  
        {
            string query = string.Empty;
            // now() is written unquoted so the database fills in the creation time.
            query = "INSERT INTO `marsa_prod_sync` (`pcode`, `prodname`, `data_created`, `data_creator`, `data_updater`) VALUES (";
            query += string.Format("{0}, '{1}', {2}, '{3}', '{4}')",
            _iPcode, EscapeSqlText(_sMk_pname), "now()",GVar.LoginUser.UserCode, GVar.LoginUser.UserCode);

            GVar.Db.ExecuteNonQuerySilent(query);
        }

        /// <summary>
        /// Asks the user to pick the customer for an unmapped site name, stores the mapping, and
        /// returns the chosen code or -1 when nothing is chosen.
        /// </summary>
        int SearchSyncCust(string _sMk_site)
        {
            int ccode = -1;
            DataRow selectedRow = null;

            MjLib.MsgBox.ShowInformation("매핑할 판매사이트 :" + _sMk_site);

            // The search is limited to the login user's office and the current business mode, with
            // no multi-select or adding of new customers.
            var prodFind = new CustomersFindWindow.Params("");
            prodFind.IsAllowMultiSelect = false;
            prodFind.IsAllowAddNew = false;
            prodFind.Ocode = GVar.LoginUser.OfficeCode;
            prodFind.BizMode = m_bizMode;

            selectedRow = TableBase.ShowFindWindow(new CustomersTable.DataFind(), prodFind, Window.GetWindow(this));

            if (selectedRow != null)
            {
                ccode = int.Parse(selectedRow["code"].ToString());
            }

            if (ccode != -1)
            {
                InsertImCustMapping(ccode, _sMk_site);
            }

            return ccode;
        }

        /// <summary>
        /// Stores the site-name-to-customer mapping read by the customer lookup in IsValidDataType;
        /// errors are not reported because ExecuteNonQuerySilent is used.
        /// </summary>
        private void InsertImCustMapping(int _iCcode, string _sMk_site)
        {
            string query = string.Empty;
            query = "INSERT INTO `marsa_cust_sync` (`ccode`, `custname`, `data_created`, `data_creator`, `data_updater`) VALUES (";
            query += string.Format("{0}, '{1}', {2}, '{3}', '{4}')",
            _iCcode, EscapeSqlText(_sMk_site), "now()"  , GVar.LoginUser.UserCode, GVar.LoginUser.UserCode);

            GVar.Db.ExecuteNonQuerySilent(query);
        }
    }
}
