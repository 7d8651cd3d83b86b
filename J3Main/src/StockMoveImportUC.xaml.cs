/*
 * Imports stock-move rows from an Excel workbook into the database through a WPF MDI child window.
 * The workbook's sheets are listed through an OleDb schema query, and the chosen sheet is bound to
 * a grid. Each field combo box maps one import column, named in its ComboBoxTag, to a grid column
 * by index, where index 0 means unmapped. Import sets the row range, builds m_dtImport, checks
 * dates, resolves product codes and expands product sets, checks office/warehouse codes and stock,
 * then inserts row by row. Every step writes to a log list whose entries can move the grid focus
 * back to the offending cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Data;
using System.Windows.Markup;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;

using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;

using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.Modules;
using J3Main.DbObject;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class StockMoveImportUC : MdiChildCommon
    {
        #region Variables
        /// <summary>
        /// Per-user settings for this form: LoadedCommon and ClosingCommon receive it, and it
        /// stores the cmbProdCmpType index and the stock-message checkbox state. m_cfgGrid is
        /// looked up from this config's ID, so this one must be loaded first.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        private string m_helpAddr = "http://support.example/faq/excel_order.html";
        /// <summary>
        /// Import table built by MakeDataTable and filled by IsValidDataType, then read by
        /// IsValidStockMove and DataImport. It can hold more rows than the sheet range when product
        /// sets are expanded into their children.
        /// </summary>
        private DataTable m_dtImport;
        private DataRow m_dtRowCust = null;
        private StockMoveTable m_dbObject;
        /// <summary>
        /// Set to true only by IsValidDealDate, when a deal date falls on or before the last
        /// closing date.
        /// </summary>
        private bool m_isClosedData;
        private bool m_isReadOnlyAuth;
        /// <summary>
        /// One-based, inclusive sheet row numbers set by IsValidRange. Loops over grid rows
        /// subtract 1 to get row handles, so a range of 3 to 5 visits grid rows 2, 3 and 4, and
        /// MakeDataTable adds three import rows.
        /// </summary>
        private int m_fromIndex;
        private int m_toIndex;
        private Dictionary<readTextClass, string> dic = new Dictionary<readTextClass, string>();
        private Dictionary<string, int> masterKey = new Dictionary<string, int>();

        private int m_nLogFileff = -1;
        /// <summary>
        /// File that AddTextLog appends to; text is appended to whatever path this holds when it is
        /// called.
        /// </summary>
        private string m_sLogFileName = string.Empty;
        #endregion

        #region Delegates
        public int MasterIndex { get; private set; }
        #endregion

        #region Constructor
        /// <summary>
        /// The configs and the StockMoveTable are created here, so InitControls in the Loaded
        /// handler can read saved settings straight away.
        /// </summary>
        public StockMoveImportUC()
        {
            InitializeComponent();

            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());

            this.m_isClosedData = false;
            this.m_isReadOnlyAuth = false;
            this.sp1.Visibility = Visibility.Collapsed;
            this.m_dbObject = new StockMoveTable(GVar.Db);
        }
        #endregion
        #region 이벤트 - Loaded, ContentRendered, Closing, Closed, PreviewKeyDown
        /// <summary>
        /// If InitControls fails (LoadedCommon rejects the form), the window is closed at once
        /// instead of being left half-initialised.
        /// </summary>
        private void StockMoveImport_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// InitControls restores the last workbook path only if that file still exists, so a
        /// non-empty path here triggers an automatic refresh of sheets and data once the window is
        /// shown.
        /// </summary>
        private void StockMoveImport_ContentRendered(object sender, EventArgs e)
        {
            if (this.txtPath.Text != "")
            {
                this.btnRefresh.PerformClick();
            }
        }

        /// <summary>
        /// Persists the form settings through the shared closing routine.
        /// </summary>
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {            
            ClosingCommon(m_cfgForm);
        }

        /// <summary>
        /// F2 and F5 act only with no modifier keys held. Marking the event handled keeps the key
        /// from also reaching the focused child control.
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.F2:
                    if (e.KeyboardDevice.Modifiers != 0) break;
                    this.btnOpen.PerformClick();
                    e.Handled = true;
                    break;

                case System.Windows.Input.Key.F5:
                    if (e.KeyboardDevice.Modifiers != 0) break;
                    this.btnRefresh.PerformClick();
                    e.Handled = true;
                    break;
            }
        }   
        #endregion

        #region 버튼 이벤트 - btnOpen, btnRefresh, btnHelp, btnImport, btnClose
        /// <summary>
        /// A refresh runs only when a file was actually chosen; a cancelled dialog leaves the
        /// current sheet and grid untouched.
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            if (this.OpenFile())
            {
                this.btnRefresh.PerformClick();
            }
        }

        /// <summary>
        /// Works in two stages: InitExcelSheet rebuilds the sheet list, then LoadExcelSheet loads
        /// the selected sheet. The load is called directly here because the sheet combo's selection
        /// handler ignores a selection with no previous item. A failure in either stage clears
        /// every control, and the wait cursor is restored on each path.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;

            if (!InitExcelSheet())
            {
                ResetControls();
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                return;
            }

            if (!LoadExcelSheet())
            {
                ResetControls();

            }
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("IEXPLORE.EXE", m_helpAddr);
        }

        /// <summary>
        /// IsValidControls must run first, because IsValidRange inside it sets m_fromIndex and
        /// m_toIndex, which the confirmation text and every later loop use. After confirmation,
        /// IsValidExcelData builds and checks m_dtImport, and only then does DataImport write to
        /// the database; log entries mark the start and end of each stage.
        /// </summary>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;

            if (!IsValidControls())
            {
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                return;
            }

            // The row count is inclusive: a range of 2 to 6 is shown as 5 rows.
            string seletdRowString = string.Format(J3Main.Properties.Resources.Str04379, m_fromIndex, m_toIndex, m_toIndex-m_fromIndex+1);
            string msg = J3Main.Properties.Resources.Str04380 + "\n\n"
                + J3Main.Properties.Resources.Str04381 + "\n\n"
                + J3Main.Properties.Resources.Str04382 + "\n\n"
                + J3Main.Properties.Resources.Str04383 + "\n\n"
                + J3Main.Properties.Resources.Str04384 + "\n\n"
                + seletdRowString;
            if (MsgBox.ShowYesNo(msg) != MessageBoxResult.Yes)
            {
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                return;
            }

            AddLog(J3Main.Properties.Resources.Str04390);
            // On a validation failure nothing has been written yet, so returning here leaves the
            // database untouched; the detailed reasons are already in the log list.
            if (!IsValidExcelData())
            {
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                AddLog(J3Main.Properties.Resources.Str04388);
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04385, GMod.GetApplicationProductName());
                return;
            }
            AddLog(J3Main.Properties.Resources.Str04388);

            //로그기록을 위한 처리
            LogFileEdit();

            AddLog(J3Main.Properties.Resources.Str04395);
            // DataImport inserts rows one at a time, so a false result can come after some rows
            // were already inserted.
            if (!DataImport())
            {
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                AddLog(J3Main.Properties.Resources.Str04386);
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04394, GMod.GetApplicationProductName());
            }

            this.Cursor = System.Windows.Input.Cursors.Arrow;
            AddLog(J3Main.Properties.Resources.Str04389);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        #region txtPath 컨트롤 - txtPath_PreviewKeyDown
        /// <summary>
        /// Enter on an empty path opens the file dialog. With text present, MyMoveFocus may move
        /// focus on and mark the key handled; otherwise focus is put back on the path box.
        /// </summary>
        private void txtPath_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (this.txtPath.Text == string.Empty && e.Key == System.Windows.Input.Key.Return)
            {
                this.btnOpen.PerformClick();
            }

            if (this.txtPath.Text != string.Empty && ControlsUtil.MyMoveFocus(sender, e, true))
            {
                e.Handled = true;
                return;
            }
            this.txtPath.Focus();        
        }
        #endregion

        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            this.btnOpen.PerformClick();
        }

        #region cmbSheet 컨트롤 - cmbSheet_SelectionChanged
        /// <summary>
        /// Selections with no previously selected item are ignored, which skips the first selection
        /// after the list is rebuilt; btnRefresh_Click loads that sheet itself. A null selection is
        /// skipped too, and a failed load resets every control.
        /// </summary>
        private void cmbSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbSheet == null || this.cmbSheet.SelectedItem == null)
            {
                return;
            }

            if (!LoadExcelSheet())
            {
                ResetControls();
                return;
            }
        }
        #endregion

        #region chkRange 컨트롤 - chkRange_Click
        /// <summary>
        /// The from/to boxes are only editable while the range box is checked, and IsValidRange
        /// reads them only then.
        /// </summary>
        private void chkRange_Click(object sender, RoutedEventArgs e)
        {
            if (this.chkRange.IsChecked == true)
            {
                this.txtFrom.IsEnabled = true;
                this.txtTo.IsEnabled = true;
            }
            else
            {
                this.txtFrom.IsEnabled = false;
                this.txtTo.IsEnabled = false;
            }
        }
        #endregion

        #region 로그 관련 - Copy, Save, Delete, KeyDown, MouseDoubleClick, MenuClick
        /// <summary>
        /// The toolbar buttons pass true to act on every log entry, while the context menu and
        /// keyboard paths pass false to act only on the selected entries.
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

        //로그 더블 클릭 또는 엔터 이벤트
        private void listViewLog_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter jumps to the grid cell of the selected entry. Ctrl+A, Ctrl+C and Ctrl+S need
            // Control alone, so Ctrl+Shift does nothing. Delete removes the selected entries after
            // a confirmation.
            switch (e.Key)
            {
                case System.Windows.Input.Key.Return:
                    ExcelCellSelection((ListViewLog)this.listViewLog.SelectedItem);
                    break;

                case System.Windows.Input.Key.A:
                    if (e.KeyboardDevice.Modifiers != System.Windows.Input.ModifierKeys.Control) break;
                    this.listViewLog.SelectAll();
                    break;

                case System.Windows.Input.Key.C:
                    if (e.KeyboardDevice.Modifiers != System.Windows.Input.ModifierKeys.Control) break;
                    CopyLog(false);
                    break;

                case System.Windows.Input.Key.S:
                    if (e.KeyboardDevice.Modifiers != System.Windows.Input.ModifierKeys.Control) break;
                    SaveLog(false);
                    break;

                case System.Windows.Input.Key.Delete:
                    DeleteLog(false);
                    break;
            }
        }

        //로그 더블 클릭 또는 엔터 이벤트
        private void listViewLog_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The DataContext of the clicked element is a ListViewLog only when an entry was hit;
            // clicks on empty space or headers give null and are ignored.
            ListViewLog log = ((FrameworkElement)e.OriginalSource).DataContext as ListViewLog;
            if (log == null) return;

            ExcelCellSelection(log);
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
            this.listViewLog.SelectAll();
        }
        #endregion
        #region Initialize
        /// <summary>
        /// Order matters: LoadedCommon must succeed before anything else, and the combo tags are
        /// set before any data loads, so FillComboBoxItems can tell mapping combos apart by their
        /// Tag. The saved product-match mode is restored last, with "0" (match by pcode1) as the
        /// default.
        /// </summary>
        private bool InitControls()
        {
            #region Base Initialize
            if (!this.LoadedCommon(m_cfgForm))
            {
                return false;
            }
            #endregion

            InitDataGrid();

            #region User Initialize
            //콤보박스 기본 인덱스 할당 및 매핑 key 재할당
            InitComboBox();
            InitCheckBox();

            //저장된 경로가 있으면 할당
            string filePath = J3Main.Properties.Settings.Default.ImportExcelPath_StockMove;
            if (File.Exists(filePath))
            {
                this.txtPath.Text = filePath;
            }

            this.cmbProdCmpType.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("cmbProdCmpType", "0"));
            #endregion

            return true;
        }

        private void InitDataGrid()
        {
            this.dataGridExcel.SetMjStyle(this.m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
        }

        /// <summary>
        /// Each tag pairs the caption of the field's label, used in log messages and in header
        /// auto-matching, with the m_dtImport column that the mapped cells are written to. Only
        /// combos carrying a Tag are treated as mappings by FillComboBoxItems, IsValidDataType and
        /// IsValidForeignKeyData.
        /// </summary>
        private bool InitComboBox()
        {
            try
            {
                this.cmbDealdate.Tag         = new ComboBoxTag(this.lblDealdate.Content.ToString(), "dealdate");

                this.cmbOcode_o.Tag          = new ComboBoxTag(this.lblOcode_o.Content.ToString()   , "ocode_o");
                this.cmbScode_o.Tag          = new ComboBoxTag(this.lblScode_o.Content.ToString()   , "scode_o");

                this.cmbOcode_i.Tag          = new ComboBoxTag(this.lblOcode_i.Content.ToString()   , "ocode_i");
                this.cmbScode_i.Tag          = new ComboBoxTag(this.lblScode_i.Content.ToString()   , "scode_i");

                this.cmbPcode1.Tag           = new ComboBoxTag(this.lblPcode1.Content.ToString()    , "pcode1");
                this.cmbPname.Tag            = new ComboBoxTag(this.lblPname.Content.ToString()     , "pname");
                this.cmbPnorm.Tag            = new ComboBoxTag(this.lblPnorm.Content.ToString()     , "norm");
                this.cmbPce_bcode1.Tag       = new ComboBoxTag(this.lblPce_bcode1.Content.ToString(), "pce_bcode1");
                this.cmbCode2.Tag           = new ComboBoxTag(this.lblCode2.Content.ToString()     , "pcode2");
                this.cmbQty.Tag              = new ComboBoxTag(this.lblQty.Content.ToString()       , "qty");
                this.cmbRemarks.Tag          = new ComboBoxTag(this.lblRemarks.Content.ToString()   , "remarks");
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }

            return true;
        }

        private void InitCheckBox()
        {
            // The stored text is parsed with bool.Parse, and the default is "True", so stock
            // alerts are skipped when nothing has been saved yet.
            this.chkStockMsg.IsChecked = bool.Parse(m_cfgForm.GetValue("재고알림메시지생략", true.ToString()));
        }
        #endregion
        #region 파일 열기 및 컨트롤 초기화 - OpenFile, ResetControls
        /// <summary>
        /// The dialog opens in the folder of the last imported workbook, or on the desktop when
        /// none is stored. A stored path whose file has gone is cleared from the settings. A
        /// successful pick is saved, so InitControls can restore it next time.
        /// </summary>
        private bool OpenFile()
        {
            string filePath = string.Empty;

            try
            {
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

                // 대화 상자의 기본 디렉토리를 설정
                filePath = J3Main.Properties.Settings.Default.ImportExcelPath_StockMove;
                if (filePath == "")
                {
                    dlg.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
                else
                {
                    if (File.Exists(filePath))
                    {
                        dlg.InitialDirectory = Path.GetDirectoryName(filePath);
                    }
                    else
                    {
                        J3Main.Properties.Settings.Default.ImportExcelPath_StockMove = string.Empty;
                        J3Main.Properties.Settings.Default.Save();
                    }
                }

                // 기본 파일 이름 설정
                dlg.DefaultExt = ".xls";
                dlg.Filter = "Excel file|*.xls;*.xlsx;*.xlsm";

                Nullable<bool> result = dlg.ShowDialog();
                // ShowDialog returns false or null when the dialog is cancelled or closed; either
                // way no file is opened.
                if (result == false || !result.HasValue)
                {
                    return false;
                }

                if (!File.Exists(dlg.FileName))
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str04393);
                    return false;
                }

                this.txtPath.Text = dlg.FileName;

                //열었던 기록이 남아있지 않다면 path를 설정한다.
                if ((this.txtPath.Text != "" || this.txtPath.Text != string.Empty))
                {
                    J3Main.Properties.Settings.Default.ImportExcelPath_StockMove = this.txtPath.Text;
                    J3Main.Properties.Settings.Default.Save();
                }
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
        /// Unbinds the grid and every mapping combo's item list, so stale column names cannot be
        /// used against a different sheet. The row count is then refreshed from the emptied grid.
        /// </summary>
        private void ResetControls()
        {
            this.txtPath.Text = string.Empty;
            this.cmbSheet.Items.Clear();
            this.dataGridExcel.ItemsSource = null;

            foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(this.fieldComboBoxes))
            {
                cmb.ItemsSource = null;
            }

            RefreshDataCount();
            AddLog(J3Main.Properties.Resources.Str04387);
        }
        #endregion
        #region Excel File, Sheet 관련 - InitExcelSheet, LoadExcelSheet
        /// <summary>
        /// 엑셀파일을 연결시키고 시트 목록을 갱신시킨다.
        /// </summary>
        /// <returns></returns>
        private bool InitExcelSheet()
        {
            // The connection is declared outside the try block so the finally block can dispose it
            // on every exit, including the early return when no schema comes back.
            OleDbConnection conn = null;
            try
            {
                if (this.txtPath.Text == null || this.txtPath.Text == string.Empty || !File.Exists(this.txtPath.Text))
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str04392);
                    return false;
                }

                conn = new OleDbConnection(GMod.GetExcelConnectString(this.txtPath.Text));
                conn.Open();

                // The Tables schema lists worksheets and also named ranges such as filter or
                // print-title ranges. Splitting on '$' separates them: "Sheet1$" gives ["Sheet1",
                // ""], and "Sheet1$_FilterDatabase" gives a second part that is skipped. A quoted
                // name like "'My Sheet$'" is shown as My Sheet once the quotes are removed.
                DataTable schemaTable = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                if (schemaTable == null)
                {
                    conn.Close();
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str04391);
                    return false;
                }

                this.cmbSheet.Items.Clear();
                this.cmbSheet.DisplayMemberPath = "Value";
                this.cmbSheet.SelectedValuePath = "Key";        

                List<KeyValuePair<string, string>> sheetsName = new List<KeyValuePair<string, string>>();
                for (int i = 0; i < schemaTable.Rows.Count; i++)
                {
                    //Print_Title 조회하지 않기
                    string tableName = schemaTable.Rows[i]["TABLE_NAME"].ToString();
                    string[] t = tableName.Split('$');
                    if (t.Length > 1 && (t[1].Contains("FilterDatabase") || t[1].Contains("Print_Titles")))
                    {
                        continue;
                    }
                    //DvListSourceFiter, Print_Titles는 조회하지 않기 & 비어있는 시트 조회하지 않기
                    if (!t[0].Contains("DvListSource1") && !t[0].ToUpper().Contains("FILTERDATABASE") && !t[0].ToUpper().Contains("PRINT_TITLES"))
                    {
                        // Each remaining sheet is probed with SELECT * so empty sheets are left
                        // out. The reader is closed before the next command runs on the same
                        // connection.
                        OleDbDataReader reader = new OleDbCommand("SELECT * FROM [" + schemaTable.Rows[i]["TABLE_NAME"].ToString() + "]", conn).ExecuteReader();
                        bool hasRows = reader.HasRows;
                        reader.Close();
                        if (hasRows)
                        {
                            // The key keeps the full schema name with '$' and quotes, because
                            // LoadExcelSheet puts it inside brackets in its SELECT; the value is
                            // only for display.
                            this.cmbSheet.Items.Add(new KeyValuePair<string, string>(schemaTable.Rows[i]["TABLE_NAME"].ToString(), t[0].Replace("'", "").Trim()));
                        }
                    }
                }

                this.cmbSheet.SelectedIndex = 0;
                conn.Close();

            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException while connecting or reading goes to
                // GVar.SetUpAccessDataBaseX64 instead of a message box, and the refresh reports
                // failure.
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
        /// 선택된 엑셀 시트의 데이터를 로딩시킨다.
        /// </summary>
        /// <returns></returns>
        private bool LoadExcelSheet()
        {          
            // The whole selected sheet is read into a new DataTable, and the connection is
            // disposed before the table is bound. Binding rebuilds the grid columns, so
            // FillComboBoxItems must run after ItemsSource is set.
            try
            {
                if (!IsValidExcelFile())
                {
                    return false;
                }

                DataTable dataTable = new DataTable();
                using (OleDbConnection conn = new OleDbConnection(GMod.GetExcelConnectString(this.txtPath.Text)))
                {
                    conn.Open();

                    // 그리드에 엑셀 파일의 데이터 로딩
                    OleDbCommand command = new OleDbCommand("SELECT * FROM [" + this.cmbSheet.SelectedValue.ToString() + "]", conn);
                    OleDbDataAdapter adapter = new OleDbDataAdapter();
                    adapter.SelectCommand = command;

                    adapter.Fill(dataTable);
                }

                this.dataGridExcel.ItemsSource = dataTable;

                //데이터 불러온 후 데이터 건수 갱신
                RefreshDataCount();

                //항목 콤보박스 리스트 정비
                FillComboBoxItems();

                //로그
                string msg = String.Format(J3Main.Properties.Resources.Str04399, ((KeyValuePair<string, string>)this.cmbSheet.SelectedItem).Value.ToString());
                // The log entry names the sheet by its display value, not its schema key.
                AddLog(msg);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }

            return true;
        }
        #endregion
        #region 컨트롤 관련 - RefreshDataCount, FillComboBoxItems, SelectComboBoxItem
        /// <summary>
        /// Shows the grid's visible row count with thousands separators, for example 12345 as
        /// "12,345".
        /// </summary>
        private void RefreshDataCount()
        {
            if (this.dataGridExcel == null) return;

            txtDataCnt.Text = this.dataGridExcel.VisibleRowCount.ToString("#,##0");
        }

        /// <summary>
        /// Item index k in every mapping combo refers to grid column k, so SelectedIndex is used
        /// directly as a column index throughout the file. Index 0 is the "*" marker meaning no
        /// mapping, which is why the loop starts at column 1. With columns A, B, C the items are
        /// "*", "B", "C", and picking "C" selects Columns[2].
        /// </summary>
        private void FillComboBoxItems()
        {
            List<string> excelColumns = new List<string>();
            excelColumns.Add("*");

            for (int i = 1; i < this.dataGridExcel.Columns.Count; i++)
            {
                excelColumns.Add(this.dataGridExcel.Columns[i].HeaderCaption.ToString());
            }

            foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(this.fieldComboBoxes))
            {
                if (cmb.Tag != null)
                {
                    cmb.ItemsSource = excelColumns;
                    SelectComboBoxItem(cmb);
                }
            }
        }

        /// <summary>
        /// Selects the first item equal to the tag's label; for the four labels in the switch, an
        /// item equal to that label's resource caption is also accepted. When nothing matches,
        /// index 0 leaves the field unmapped, and IsValidCompareComboBox then blocks the import if
        /// the field is required.
        /// </summary>
        private void SelectComboBoxItem(ComboBox _cmb)
        {
            if (_cmb == null || _cmb.Tag == null)
            {
                return;
            }

            for (int i = 0; i < _cmb.Items.Count; i++)
            {
                string label = ((ComboBoxTag)_cmb.Tag).label.ToString();
                string opponentLabel = String.Empty;
                switch (label)
                {
                    case "출 사업장코드":
                        opponentLabel = J3Main.Properties.Resources.Str01383;
                        break;
                    case "출 창고코드":
                        opponentLabel = J3Main.Properties.Resources.Str01381;
                        break;
                    case "입 사업장코드":
                        opponentLabel = J3Main.Properties.Resources.Str01384;
                        break;
                    case "입 창고코드":
                        opponentLabel = J3Main.Properties.Resources.Str01382;
                        break;
                }

                if(_cmb.Items[i].Equals(label) || _cmb.Items[i].Equals(opponentLabel))
                {
                    _cmb.SelectedIndex = i;
                    return;
                }
            }

            _cmb.SelectedIndex = 0;
        }
        #endregion
        #region 로그 관련 - AddLog, SaveLog, CopyLog, DeleteLog, ListViewLog, ExcelCellSelection
        /// <summary>
        /// A row index of -1 marks an entry with no cell. Rows are stored one-based for display:
        /// row handle 4 mapped through cmbQty at index 3 is logged as row "5", column "3", with
        /// grid column 3's header caption. ExcelCellSelection parses these two values back to move
        /// the grid focus.
        /// </summary>
        private void AddLog(string _message, int _rowIndex = -1, MjComboBox _cmb = null)
        {
            try
            {
                ListViewLog log = new ListViewLog();
                log.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                log.logMessage = _message;
                log.logExcelRow = _rowIndex == -1 ? string.Empty : (_rowIndex + 1).ToString();
                log.logExcelColumn =  _cmb == null ? string.Empty : _cmb.SelectedIndex.ToString();
                log.logHeaderCaption = _cmb == null ? string.Empty : this.dataGridExcel.Columns[_cmb.SelectedIndex].HeaderCaption.ToString();
                log.logComboBoxLabel = _cmb == null ? string.Empty : ((ComboBoxTag)_cmb.Tag).label;

                this.listViewLog.Items.Add(log);
                this.listViewLog.ScrollIntoView(this.listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// Picks the message for the error type and fills in the combo's label. DATA, TYPE_CASTING,
        /// DUPLICATION and CLOSING_DATA read _cmb.Tag, so they need a combo; DB_UPDATE and
        /// DB_INSERT do not. Unlike the string overload, this one always records a row.
        /// </summary>
        private void AddLog(ImportErrorType _type, int _rowIndex, MjComboBox _cmb = null)
        {
            try
            {
                string errorMsg = string.Empty;
                switch (_type)
                {
                    case ImportErrorType.DUPLICATION:
                        errorMsg = String.Format(J3Main.Properties.Resources.Str04401, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.DATA:
                        errorMsg = String.Format(J3Main.Properties.Resources.Str04396, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.TYPE_CASTING:
                        errorMsg = String.Format(J3Main.Properties.Resources.Str04400, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.DB_UPDATE:
                        errorMsg = J3Main.Properties.Resources.Str04427;
                        break;
                    case ImportErrorType.DB_INSERT:
                        errorMsg = J3Main.Properties.Resources.Str04397;
                        break;
                    case ImportErrorType.CLOSING_DATA:
                        errorMsg = String.Format(J3Main.Properties.Resources.Str04398, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                }

                ListViewLog log = new ListViewLog();
                log.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                log.logMessage = errorMsg;
                log.logExcelRow = (_rowIndex + 1).ToString();
                log.logExcelColumn = _cmb == null ? string.Empty : _cmb.SelectedIndex.ToString();
                log.logHeaderCaption = _cmb == null ? string.Empty : this.dataGridExcel.Columns[_cmb.SelectedIndex].HeaderCaption.ToString();
                log.logComboBoxLabel = _cmb == null ? string.Empty : ((ComboBoxTag)_cmb.Tag).label;

                this.listViewLog.Items.Add(log);
                this.listViewLog.ScrollIntoView(this.listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// Each entry becomes one line in ListViewLog.ToString format, and all lines go to the
        /// clipboard as one text.
        /// </summary>
        private void CopyLog(bool _isSelectAll)
        {
            try
            {
                if (this.listViewLog.Items.Count < 1)
                {
                    return;
                }

                StringBuilder builder = new StringBuilder();
                //전체 모두 선택되어 있다면
                if (_isSelectAll)
                {
                    foreach (ListViewLog log in this.listViewLog.Items)
                    {
                        builder.AppendLine(log.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog log in this.listViewLog.SelectedItems)
                    {
                        builder.AppendLine(log.ToString());
                    }
                }

                System.Windows.Clipboard.SetText(builder.ToString());
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// The StreamWriter is opened in append mode with UTF-8, so saving onto an existing file
        /// adds lines after its current content instead of replacing it.
        /// </summary>
        private void SaveLog(bool _isSelectAll)
        {
            try
            {
                if (this.listViewLog.Items.Count < 1)
                {
                    return;
                }

                Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
                sfd.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                sfd.Title = J3Main.Properties.Resources.Str04402;
                sfd.DefaultExt = ".txt";
                sfd.Filter = "Text (*.txt)|*.txt;";

                Nullable<bool> result = sfd.ShowDialog();
                if (result == false || !result.HasValue)
                {
                    return;
                }

                StreamWriter w = new StreamWriter(sfd.FileName, true, Encoding.UTF8);

                //전체 모두 선택되어 있다면
                if (_isSelectAll)
                {
                    foreach (ListViewLog log in this.listViewLog.Items)
                    {
                        w.WriteLine(log.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog log in this.listViewLog.SelectedItems)
                    {
                        w.WriteLine(log.ToString());
                    }
                }

                w.Close();
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// The selection is copied into an array before removing, because removing items changes
        /// SelectedItems while it is being enumerated. Removing everything asks with one message
        /// and removing the selection with another.
        /// </summary>
        private void DeleteLog(bool _isSelectAll)
        {
            try
            {
                if (this.listViewLog.Items.Count < 1)
                {
                    return;
                }
                if (MsgBox.ShowYesNo(_isSelectAll ? J3Main.Properties.Resources.Str04404 : J3Main.Properties.Resources.Str04405, "", false) != MessageBoxResult.Yes)
                {
                    return;
                }

                if (_isSelectAll)
                {
                    listViewLog.Items.Clear();
                }
                else
                {
                    foreach (var item in listViewLog.SelectedItems.Cast<object>().ToArray())
                    {
                        listViewLog.Items.Remove(item);
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// Turns a log entry back into a grid position: the one-based row becomes row handle row-1,
        /// and a blank column, from entries logged without a combo, falls back to column 0. Row "5"
        /// with column "" focuses row handle 4, column 0. Entries without a row do nothing.
        /// </summary>
        private void ExcelCellSelection(ListViewLog _log)
        {
            try
            {
                if (_log.logExcelRow == string.Empty)
                {
                    return;
                }

                int rowNum;
                if (!int.TryParse(_log.logExcelRow, out rowNum))
                {
                    return;
                }

                int colNum;
                if (!int.TryParse(_log.logExcelColumn, out colNum))
                {
                    colNum = 0;
                }

                // Positions beyond the current grid are ignored, which covers entries left over
                // from a sheet that has since been reloaded with fewer rows or columns.
                if (rowNum > this.dataGridExcel.VisibleRowCount || colNum > this.dataGridExcel.Columns.Count)
                {
                    return;
                }

                this.dataGridExcel.View.FocusedRowHandle = Convert.ToInt32(rowNum - 1);
                this.dataGridExcel.CurrentColumn = this.dataGridExcel.Columns[colNum];
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }
        #endregion
        #region Validations - IsValidControls, IsValidExcelFile, IsValidRange, IsValidCompareComboBox, IsValidExcelData
        //컨트롤 입력 여부 체크
        private bool IsValidControls()
        {
            // File and sheet come first, then the range, which sets m_fromIndex and m_toIndex,
            // then the required mappings; each check shows its own message and stops the chain.
            if (!IsValidExcelFile())
            {
                return false;
            }

            if (!IsValidRange())
            {
                return false;
            }

            if (!IsValidCompareComboBox())
            {
                return false;
            }

            return true;
        }

        //엑셀 파일이 있는지 여부 체크
        private bool IsValidExcelFile()
        {
            if (this.txtPath.Text == null || this.txtPath.Text == string.Empty || !File.Exists(this.txtPath.Text))
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04392);
                return false;
            }

            if (this.cmbSheet == null || this.cmbSheet.SelectedItem == null)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04403);
                return false;
            }

            return true;
        }

        //데이터 불러오기 범위 체크
        private bool IsValidRange()
        {
            // With the range option off, every visible grid row is used, from 1 to
            // VisibleRowCount.
            if (this.chkRange.IsChecked == null || (bool)this.chkRange.IsChecked == false)
            {
                this.m_fromIndex = 1;
                this.m_toIndex = this.dataGridExcel.VisibleRowCount;
                return true;
            }

            // Both bounds must lie within 1..VisibleRowCount and from must not exceed to; from
            // equal to to imports a single row.
            m_fromIndex = (int)this.txtFrom.Value;
            m_toIndex = (int)this.txtTo.Value;

            if (m_fromIndex < 1 || m_fromIndex > this.dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04406);
                return false;
            }

            if (m_toIndex < 1 || m_toIndex > this.dataGridExcel.VisibleRowCount)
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
        /// The date, outgoing warehouse, incoming warehouse and quantity must be mapped. The
        /// product identifier that must be mapped depends on cmbProdCmpType: 0 pcode1, 1
        /// pce_bcode1, 2 pcode2, 3 pname. Office codes are optional, because DataImport puts the
        /// login office in place of a 0 office code.
        /// </summary>
        private bool IsValidCompareComboBox()
        {
            if (this.cmbDealdate.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04435); //'날짜' 매핑이 없습니다.
                return false;
            }

            if (this.cmbScode_o.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04813); //'출발창고' 매핑이 없습니다.
                return false;
            }
            if (this.cmbScode_i.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04812); //'도착창고' 매핑이 없습니다.
                return false;
            }

            if (this.cmbQty.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04618); //'수량' 매핑이 없습니다.
                return false;
            }

            switch (this.cmbProdCmpType.SelectedIndex)
            {
                case 0:// pcode1 
                    if (this.cmbPcode1.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(J3Main.Properties.Resources.Str04621); //'품번' 매핑이 없습니다.
                        this.cmbPcode1.Focus();
                        return false;
                    }
                    break;
                case 1:// pce_bcode1
                    if (this.cmbPce_bcode1.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(J3Main.Properties.Resources.Str04620); //'품목바코드' 매핑되지 않았습니다
                        this.cmbPce_bcode1.Focus();
                        return false;
                    }
                    break;
                case 2:// pcode2
                    if (this.cmbCode2.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(J3Main.Properties.Resources.Str04622); //'보조품번' 매핑이 없습니다.
                        this.cmbCode2.Focus();
                        return false;
                    }
                    break;
                case 3: // pname
                    if (this.cmbPname.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(J3Main.Properties.Resources.Str04622);
                        this.cmbPname.Focus();
                        return false;
                    }
                    break;
                 
            }

            return true;
        }

        //엑셀 데이터가 유효한지 체크한다.
        private bool IsValidExcelData()
        {
            //선택된 종류에 맞는 테이블 레이아웃 적합
            if (!MakeDataTable())
            {
                return false;
            }

            // MakeDataTable must run first, because the later checks write into or read
            // m_dtImport. The date check stops at the first bad row, IsValidDataType fills the
            // import rows, and IsValidStockMove reads the filled quantities, so this order cannot
            // be rearranged.
            if (!IsValidDealDate())
            {
                return false;
            }

            if (!IsValidDataType())
            {
                return false;
            }

            if (!IsValidForeignKeyData())
            {
                return false;
            }

            if (!IsValidStockMove())
            {
                return false;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// 그리드 데이터를 임포트할 테이블 구조에 대응하여 구조를 만들어준다.
        /// </summary>
        /// <returns></returns>
        private bool MakeDataTable()
        {            
            // After LoadDataTable fills m_dtImport, one new row is added per sheet row in range,
            // so range 3..7 adds five rows. IsValidStockMove compares the row count against the
            // range size to tell whether import rows still line up with sheet rows.
            if (!this.m_dbObject.LoadDataTable(out this.m_dtImport, "-1"))
            {
                return true;
            }

            for (int index = this.m_fromIndex; index <= this.m_toIndex; index++)
            {
                this.m_dbObject.GetNewRow(this.m_dtImport);
            }

            return true;
        }

        /// <summary>
        /// 엑셀 등록일 유효성
        /// </summary>
        /// <returns></returns>
        private bool IsValidDealDate()
        {
            // Goes through grid rows m_fromIndex-1 to m_toIndex-1 and stops at the first row whose
            // date cannot be parsed or is on or before GVar.ConfigDB.LastClosingDate. A date equal
            // to the closing date is rejected too, since Compare returns 0 for it.
            bool result = true;
            for (int index = this.m_fromIndex - 1; index < this.m_toIndex; index++)
            {
                string data = string.Empty;
                if (this.cmbDealdate.SelectedIndex > 0)
                {
                    data = this.dataGridExcel.GetCellValue(index, this.dataGridExcel.Columns[this.cmbDealdate.SelectedIndex]).ToString();
                    DateTime datevalue = default(DateTime);
                    if (!IsDate(data, ref datevalue))
                    {
                        result = false;
                        AddLog(ImportErrorType.DATA, index, this.cmbDealdate);
                        return result;
                    }
                    else
                    {
                        if(DateTime.Compare( datevalue , GVar.ConfigDB.LastClosingDate ) <= 0)
                        {
                            result = false;
                            m_isClosedData = true;
                            AddLog(ImportErrorType.CLOSING_DATA, index, this.cmbDealdate);
                            return result;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Prepares text for a single-quoted SQL literal by doubling backslashes and single quotes,
        /// so a'b\c becomes a''b\\c.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Parses the value's text with DateTime.TryParse under the current culture; datevalue is
        /// only changed when parsing succeeds.
        /// </summary>
        private bool IsDate(Object obj, ref DateTime datevalue)
        {
            DateTime resdate;
            if (DateTime.TryParse(obj.ToString(), out resdate))
            {
                datevalue = resdate;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 데이터 타입의 유효성
        /// </summary>
        /// <returns></returns>
        private bool IsValidDataType()
        {
            // Fills m_dtImport from the sheet: for each row in range and each mapped combo, the
            // product code is looked up when the field belongs to the active match mode. A product
            // set expands into one import row per child, and every other mapped cell is
            // type-checked and written to its tag's column. addRowCount keeps the import row index
            // in step after expansions, and result turns false on any failure while checking goes
            // on.
            bool result = true;
            int addRowCount = 0;
            bool addRow = false;

            for (int row = this.m_fromIndex - 1; row < this.m_toIndex; row++)
            {
                int pcode = -1;
                addRow = false;
                // Converts a zero-based grid row to its import row: with m_fromIndex 3, grid row 2
                // maps to import row 0, plus addRowCount for the extra rows inserted by earlier
                // product sets.
                DataRow impRow = this.m_dtImport.Rows[row - this.m_fromIndex + 1 + addRowCount];
                foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(this.fieldComboBoxes))
                {
                    if (cmb.SelectedIndex == 0 || cmb.Tag == null)
                    {
                        continue;
                    }

                    // pcode is reset for each combo, so a code resolved while handling the
                    // identifier or quantity field does not carry over to the other fields of the
                    // row.
                    pcode = -1;
                    DataColumn fieldColumn = this.m_dtImport.Columns[((ComboBoxTag)cmb.Tag).field];

                    //엑셀 셀의 폼 타입을 맞춘 파라미터
                    object resCell = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[cmb.SelectedIndex]).ToString();                
                    string strCode1 = string.Empty;
                    string strBarCode1 = string.Empty;
              
                    //품목구성여부 설정 - 품번
                    if (cmbProdCmpType.SelectedIndex == 0)
                    {
                        // DataColumn.ToString returns the column name here. In mode 0 the lookup
                        // runs for both the pcode1 field and the qty field, so the quantity step
                        // also has the product code for its set check.
                        if ((fieldColumn.ToString() == "pcode1") || (fieldColumn.ToString() == "qty"))
                        {
                            if (this.cmbPcode1.SelectedIndex > 0)
                            {
                                strCode1 = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbPcode1.SelectedIndex]).ToString();

                                if (strCode1 != string.Empty)
                                {
                                    // GetMaxData returns the product_m code whose code1 matches
                                    // the cell. An empty cell skips the lookup and leaves pcode at
                                    // -1.
                                    pcode = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code1 ='" + EscapeSqlText(strCode1) + "'"));
                                }
                            }
                        }
                    }

                    //품목구성여부 설정 - 품목바코드
                    if (cmbProdCmpType.SelectedIndex == 1)
                    {
                        if ((fieldColumn.ToString() == "pce_bcode1") || (fieldColumn.ToString() == "qty"))
                        {
                            if (this.cmbPce_bcode1.SelectedIndex > 0)
                            {
                                strBarCode1 = EscapeSqlText(this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbPce_bcode1.SelectedIndex]).ToString());
                                // The barcode is compared against piece and box barcode columns 1
                                // to 3, and also 4 to 20 when AddonAllalor is set. Only products
                                // with hidden = 0 match. The value is escaped before the empty
                                // test, and escaping keeps an empty string empty.
                                if (strBarCode1 != string.Empty && pcode == -1)
                                {
                                    string query = "(pce_bcode1 ='" + strBarCode1 + "' OR ";
                                    query += "pce_bcode2 ='" + strBarCode1 + "' OR ";
                                    query += "pce_bcode3 ='" + strBarCode1 + "' OR ";
                                    query += "box_bcode1 ='" + strBarCode1 + "' OR ";
                                    query += "box_bcode2 ='" + strBarCode1 + "' OR ";
                                    query += "box_bcode3 ='" + strBarCode1 + "'";
                                    //폼구성 바코드 Copy해서 사용
                                    if (GVar.ConfigDB.AddonAllalor)
                                    {
                                        query += " OR pce_bcode4 = '" + strBarCode1 + "'";
                                        query += " OR pce_bcode5 = '" + strBarCode1 + "'";
                                        query += " OR pce_bcode6 = '" + strBarCode1 + "'";
                                        query += " OR pce_bcode7 = '" + strBarCode1 + "'";
                                        query += " OR pce_bcode8 = '" + strBarCode1 + "'";
                                        query += " OR pce_bcode9 = '" + strBarCode1 + "'";
                                        query += " OR pce_bcode10 = '" + strBarCode1 + "'";
                                        query += " OR pce_bcode11 = '" + strBarCode1 + "'";
                                        query += " OR pce_bcode12 = '" + strBarCode1 + "'";
                                        query += " OR pce_bcode13 = '" + strBarCode1 + "'";
                                        query += " OR pce_bcode14 = '" + strBarCode1 + "'";
                                        query += " OR pce_bcode15 = '" + strBarCode1 + "'";
                                        query += " OR pce_bcode16 = '" + strBarCode1 + "'";
                                        query += " OR pce_bcode17 = '" + strBarCode1 + "'";
                                        query += " OR pce_bcode18 = '" + strBarCode1 + "'";
                                        query += " OR pce_bcode19 = '" + strBarCode1 + "'";
                                        query += " OR pce_bcode20 = '" + strBarCode1 + "'";
                                        query += " OR box_bcode4 = '" + strBarCode1 + "'";
                                        query += " OR box_bcode5 = '" + strBarCode1 + "'";
                                        query += " OR box_bcode6 = '" + strBarCode1 + "'";
                                        query += " OR box_bcode7 = '" + strBarCode1 + "'";
                                        query += " OR box_bcode8 = '" + strBarCode1 + "'";
                                        query += " OR box_bcode9 = '" + strBarCode1 + "'";
                                        query += " OR box_bcode10 = '" + strBarCode1 + "'";
                                        query += " OR box_bcode11 = '" + strBarCode1 + "'";
                                        query += " OR box_bcode12 = '" + strBarCode1 + "'";
                                        query += " OR box_bcode13 = '" + strBarCode1 + "'";
                                        query += " OR box_bcode14 = '" + strBarCode1 + "'";
                                        query += " OR box_bcode15 = '" + strBarCode1 + "'";
                                        query += " OR box_bcode16 = '" + strBarCode1 + "'";
                                        query += " OR box_bcode17 = '" + strBarCode1 + "'";
                                        query += " OR box_bcode18 = '" + strBarCode1 + "'";
                                        query += " OR box_bcode19 = '" + strBarCode1 + "'";
                                        query += " OR box_bcode20 = '" + strBarCode1 + "'";
                                    }
                                    query += ")";
                                    query += " AND hidden = 0"; //  사용유무

                                    pcode = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", query));
                                }
                            }
                        }
                    }

                    //품목구성여부 설정 - 보조품번
                    if (cmbProdCmpType.SelectedIndex == 2)
                    {
                        if ((fieldColumn.ToString() == "pcode2") || (fieldColumn.ToString() == "qty"))
                        {
                            if (this.cmbCode2.SelectedIndex > 0)
                            {
                                strCode1 = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbCode2.SelectedIndex]).ToString();

                                if (strCode1 != string.Empty && pcode == -1)
                                {
                                    pcode = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code2 ='" + EscapeSqlText(strCode1) + "'"));
                                }
                            }
                        }
                    }

                    if (cmbProdCmpType.SelectedIndex == 3)
                    {
                        //품명으로 불러오기
                        if ((fieldColumn.ToString() == "pname") || (fieldColumn.ToString() == "norm"))
                        {
                            string strName = string.Empty;
                            string strNorm = string.Empty;
                            if (this.cmbPname.SelectedIndex > 0)
                            {
                                strName = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbPname.SelectedIndex]).ToString();
                            }

                            if (this.cmbPnorm.SelectedIndex > 0)
                            {
                                strNorm = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbPnorm.SelectedIndex]).ToString();
                            }

                            // When both name and spec cells are filled, both must match; with only
                            // a name, the name alone is used. Values containing a quote are looked
                            // up with a full SELECT through GetDataRow instead of GetMaxData. An
                            // empty name leaves pcode at -1.
                            if (cmbProdCmpType.SelectedIndex == 3 && strName != "" && strNorm != "")
                            {
                                string iCode = string.Empty;

                                if (!strName.Contains("\'") && !strNorm.Contains("\'"))
                                {
                                    iCode = GVar.Db.GetMaxData("product_m", "code", "name ='" + EscapeSqlText(strName) + "' AND norm = '" + EscapeSqlText(strNorm) + "'");
                                }
                                else
                                {
                                    string query = string.Empty; 
                                    query = " select code from product_m where name = '" + EscapeSqlText(strName) + "' AND norm = '" + EscapeSqlText(strNorm) + "'";
                                    DataRow bigArticleNameRow = GVar.Db.GetDataRow(query);
                                    if (bigArticleNameRow != null)
                                        iCode = bigArticleNameRow["code"].ToString();
                                    else
                                        iCode = "";
                                }
                               
                                if (iCode != "")
                                {
                                    pcode = GMod.ConvertToInt(iCode);
                                }
                            }
                            else if (cmbProdCmpType.SelectedIndex == 3 && strName != "")
                            {

                                string iCode = string.Empty;

                                if (!strName.Contains("\'") && !strNorm.Contains("\'"))
                                {
                                    iCode = GVar.Db.GetMaxData("product_m", "code", "name ='" + EscapeSqlText(strName) + "'");
                                }
                                else
                                {
                                    string query = string.Empty;
                                    query = " select code from product_m where name = '" + EscapeSqlText(strName) + "' ";
                                    DataRow bigArticleNameRow = GVar.Db.GetDataRow(query);
                                    if (bigArticleNameRow != null)
                                        iCode = bigArticleNameRow["code"].ToString();
                                    else
                                        iCode = "";
                                }

                                if (iCode != "")
                                {
                                    pcode = GMod.ConvertToInt(iCode);
                                }
                            }
                        }
                    }

                    // An unresolved code is reported only on the combo of the active identifier
                    // field; other fields expect pcode to stay -1. A report breaks out of the
                    // combo loop, so the rest of this row's fields are skipped and checking goes
                    // on with the next row.
                    if (pcode <= 0)
                    {
                        if (cmbProdCmpType.SelectedIndex == 0 && (fieldColumn.ToString() == "pcode1"))
                        {
                            AddLog(ImportErrorType.DATA, row, this.cmbPcode1);
                            result = false;
                            break;
                        }

                        if (cmbProdCmpType.SelectedIndex == 1 && (fieldColumn.ToString() == "pce_bcode1"))
                        {
                            AddLog(ImportErrorType.DATA, row, this.cmbPce_bcode1);
                            result = false;
                            break;
                        }

                        if (cmbProdCmpType.SelectedIndex == 2 && (fieldColumn.ToString() == "pcode2"))
                        {
                            AddLog(ImportErrorType.DATA, row, this.cmbCode2);
                            result = false;
                            break;
                        }

                       
                        if (cmbProdCmpType.SelectedIndex == 3 && (fieldColumn.ToString() == "pname"))
                        {
                            AddLog(ImportErrorType.DATA, row, this.cmbPname);
                            result = false;
                            break;
                        }

                        if (cmbProdCmpType.SelectedIndex == 3 && (fieldColumn.ToString() == "norm"))
                        {
                            AddLog(ImportErrorType.DATA, row, this.cmbPnorm);
                            result = false;
                            break;
                        }
                    }

                    double child_qty = 0d;
                    // A product with entries in product_set is treated as a set and split into its
                    // children; for fields where no code was resolved, the count is taken for -1.
                    int child_count = GVar.Db.GetRowCount("product_set", string.Format("parent_pcode = {0}", pcode));
                    string childSql = string.Empty;

                    // 이 코드는 품목셋트가 나오면 각 품목별로 불러옴
                    if (child_count > 0)
                    {
                        // Child details are joined with product_d for the logged-in user's office,
                        // together with the quantity of each child per set.
                        childSql += "select a.code1, a.name, a.norm, a.packqty, b.buyprice, b.saleprice, b.baseprice, a.tax_yn, b.ocode, b.pcode, a.remarks, a.hidden, ps.child_qty from ";
                        childSql += "product_m AS a ";
                        childSql += "inner join product_d AS b on ( a.code = b.pcode  ";
                        childSql = childSql + " and b.ocode = " + GVar.LoginUser.OfficeCode.ToString() + " ) ";
                        childSql += "INNER JOIN product_set AS ps ON (a.code = ps.child_pcode) ";
                        childSql += string.Format(" WHERE ps.parent_pcode = {0}", pcode);

                        DataTable childTable = GVar.Db.GetDataTable(childSql, true);                       

                        // A row is expanded only once. child_count-1 copies of the current import
                        // row are inserted just after it, then each child's code, quantity and
                        // remarks are written to successive rows. With 3 children at import row 4:
                        // copies are added at 5, children go to rows 4, 5 and 6, and addRowCount
                        // moves from 0 to 3 and then to 2, so the next sheet row lands on import
                        // row 7.
                        if (!addRow)
                        {
                            for (int i = 1; i < child_count; i++)
                            {
                                //행 항목 복사
                                DataRow newRow = m_dtImport.NewRow();
                                newRow.ItemArray = m_dtImport.Rows[row - this.m_fromIndex + 1 + addRowCount].ItemArray.Clone() as object[];
                                this.m_dtImport.Rows.InsertAt(newRow, row - this.m_fromIndex + 2 + addRowCount);
                            }

                            foreach (DataRow childRow in childTable.Rows)
                            {
                                if (childRow != null && pcode != 0 && child_count > 0)
                                {
                                    pcode = (int)childRow["pcode"];
                                    child_qty = (double)childRow["child_qty"];
                                }

                                if (pcode != -1)
                                {
                                    //pcode 입력
                                    this.m_dtImport.Rows[row - this.m_fromIndex + 1 + addRowCount]["pcode"] = pcode;
                                    //pcode 수량 변경
                                    double sheetQty;
                                    // A quantity that does not parse leaves sheetQty at 0 and
                                    // marks the check failed, so the zero quantity written below
                                    // never reaches the database.
                                    if (!double.TryParse(this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbQty.SelectedIndex]).ToString(), out sheetQty))
                                    {
                                        result = false;
                                        AddLog(ImportErrorType.TYPE_CASTING, row, this.cmbQty);
                                    }
                                    // Each child's quantity is its per-set quantity times the
                                    // sheet quantity: 2 per set × 5 sets gives 10.
                                    this.m_dtImport.Rows[row - this.m_fromIndex + 1 + addRowCount]["qty"] = child_qty * sheetQty;
                                    //비고 입력
                                    if (this.cmbRemarks.SelectedIndex > 0)
                                    {
                                        this.m_dtImport.Rows[row - this.m_fromIndex + 1 + addRowCount]["remarks"] = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[this.cmbRemarks.SelectedIndex]).ToString();
                                    }
                                    addRowCount++;
                                    addRow = true;
                                }
                            }
                            addRowCount--;
                        }
                    }
                    else
                    {                       
                        // In the single-product path, the quantity field sets pcode only once per
                        // row, guarded by addRow, while the identifier field sets it each time it
                        // is handled. The cell text is then type-checked against the target column
                        // and written only when it fits.
                        if (pcode != -1)
                        {
                            //app 낱개 수량 설정되어있을 시 제품의 수량으로 변경해준다.
                            if (fieldColumn.ToString() == "qty" && !addRow)
                            {
                                TableBase.ChangedAssign(impRow, "pcode", pcode);
                                addRow = true;
                            }
                            else if (fieldColumn.ToString() != "qty")
                            {
                                TableBase.ChangedAssign(impRow, "pcode", pcode);
                            }
                        }

                        if (!TableBase.IsValidDataType(fieldColumn, resCell))
                        {
                            result = false;
                            AddLog(ImportErrorType.TYPE_CASTING, row, cmb);
                        }
                        else
                        {
                            TableBase.ChangedAssign(impRow, ((ComboBoxTag)cmb.Tag).field, resCell);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 폼이 가진 외래키 데이터 유효성 검사
        /// </summary>
        private bool IsValidForeignKeyData()
        {
            // Only mapped office and warehouse fields are checked. Every failing check is kept
            // going rather than stopped, so all bad cells end up in the log in one pass.
            bool result = true;

            foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(this.fieldComboBoxes))
            {
                if (cmb.SelectedIndex == 0 || cmb.Tag == null)
                {
                    continue;
                }

                string fieldName = ((ComboBoxTag)cmb.Tag).field;

                switch (fieldName)
                {
                    case "ocode_o":
                        if (!ForeignKeyCheck(this.cmbOcode_o, "code", "offices")) result = false;
                        break;

                    case "ocode_i":
                        if (!ForeignKeyCheck(this.cmbOcode_i, "code", "offices")) result = false;
                        break;

                    case "scode_o":
                        if (!ForeignKeyCheck(this.cmbScode_o, "code", "storehouses")) result = false;
                        break;

                    case "scode_i":
                        if (!ForeignKeyCheck(this.cmbScode_i, "code", "storehouses")) result = false;
                        break;
                }
            }

            return result;
        }


        /// <summary>
        /// Loads every code of the table as text and requires each sheet cell in range to match one
        /// exactly, so a cell "05" does not match a stored code 5. Each miss is logged against its
        /// row and the combo's column.
        /// </summary>
        private bool ForeignKeyCheck(MjComboBox _cmb, string _selectField, string _table)
        {
            bool result = true;

            //콤보박스에 할당 가능한 아이템 리스트
            string sql = string.Format("SELECT {0} FROM {1}", _selectField, _table);
            DataTable dt = GVar.Db.GetDataTable(sql, true);
            List<string> rawDatas = new List<string>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string s = dt.Rows[i][_selectField].ToString();
                rawDatas.Add(s);
            }


            //엑셀 column의 row별 데이터 검색
            for (int row = this.m_fromIndex - 1; row < this.m_toIndex; row++)
            {
                string data = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[_cmb.SelectedIndex]).ToString();
                if (!rawDatas.Contains(data))
                {
                    result = false;
                    AddLog(ImportErrorType.DATA, row, _cmb);
                }
            }

            return result;
        }

        //재고보유여부 덮어쓰지 않기 유효성체크
        private bool IsValidStockMove()
        {
            // Runs only when GVar.ConfigDB.OptStockCurrentOutDontMove is set. stockTable adds up
            // the quantities moved per office, warehouse and product, so rows sharing a source are
            // checked together: rows of 10 and 15 for the same product and warehouse test 10, then
            // 25.
            bool result = true;
            if (!GVar.ConfigDB.OptStockCurrentOutDontMove)
            {
                return result;
            }

            DataTable stockTable = m_dbObject.GetEmptyDataTable();
            DataRow[] findRows;
            DataRow stockRow;
            //재고테이블을 만들고 현재 수량이 출항에 크거나 같은지 판단한다.
            // Every import row is checked, including rows added for product sets. Sheet rows are
            // logged only when no set added rows, so import rows still line up with the sheet.
            bool aligned = this.m_dtImport.Rows.Count == m_toIndex - m_fromIndex + 1;
            for (int idx = 0; idx < this.m_dtImport.Rows.Count; idx++)
            {
                DataRow impRow = this.m_dtImport.Rows[idx];

                int ocode_o = GMod.ConvertToInt(impRow["ocode_o"]);
                int scode_o = GMod.ConvertToInt(impRow["scode_o"]);
                int pcode = GMod.ConvertToInt(impRow["pcode"]);
                double qty = GMod.ConvertToDouble(impRow["qty"]);

                // The filter quotes the numeric keys; DataTable.Select converts the quoted text to
                // the column type when comparing.
                findRows = stockTable.Select(string.Format("ocode_o = '{0}' AND scode_o = '{1}' AND pcode = '{2}'", ocode_o, scode_o, pcode));
                if (findRows != null && findRows.Length > 0)
                {
                    stockRow = findRows[0];
                }
                else
                {
                    stockRow = stockTable.NewRow();
                    stockRow["ocode_o"] = ocode_o;
                    stockRow["scode_o"] = scode_o;
                    stockRow["pcode"] = pcode;
                    stockRow["qty"] = 0;
                    stockTable.Rows.Add(stockRow);
                }
                qty = GMod.ConvertToDouble(stockRow["qty"]) + qty;

                // The running total for this source is what gets checked, not just this row's
                // quantity.
                if (!StockMoveTable.IsCanStockMove(ocode_o, scode_o, pcode, qty, false))
                {
                    AddLog(J3Main.Properties.Resources.Str14114, aligned ? m_fromIndex - 1 + idx : -1, this.cmbQty);
                    result = false;
                }

                stockRow["qty"] = qty;
            }
            stockTable.Dispose();
            stockTable = null;

            if (!result)
            {
                // A summary entry without a row is added after all per-row entries when any source
                // runs short.
                AddLog(J3Main.Properties.Resources.Str14115, -1);
            }

            return result;
        }


        /// <summary>
        /// Inserts each import row in turn. It stops with false at the first row that has no
        /// product code or has a zero warehouse code; rows inserted before that stay in the
        /// database. A zero office code is replaced by the login office, box and bowl splits are
        /// worked out when those units are in use, and each row gets a price and creator/updater
        /// before InsertRow.
        /// </summary>
        private bool DataImport()
        {
            System.Data.DataRow resultRow;

            bool[] rowResult = new bool[m_dtImport.Rows.Count];

            int rowIdx = 0;
            int applied = 0;
            ProgressDialog progressDialog = new ProgressDialog();
            double totalValue = m_dtImport.Rows.Count;
            progressDialog.Show(this.Owner, "재고이동" + J3Main.Properties.Resources.Str04698, totalValue);

            StockMoveManageUC manageUC;
            
            foreach (DataRow row in m_dtImport.Rows)
            {
                if (GMod.ConvertToInt(row["pcode"].ToString()) <= 0)
                {
                    progressDialog.Close();
                    return false;
                }
                string error = string.Empty;
                int scode_o = int.Parse(row["scode_o"].ToString());
                int scode_i = int.Parse(row["scode_i"].ToString());
                int ocode_o = int.Parse(row["ocode_o"].ToString());
                int ocode_i = int.Parse(row["ocode_i"].ToString());

                if (ocode_i == 0)
                {
                    row["ocode_i"] = ocode_i = GVar.LoginUser.OfficeCode;
                }

                if (ocode_o == 0)
                {
                    row["ocode_o"] = ocode_o = GVar.LoginUser.OfficeCode;
                }

                if (scode_o == 0 || scode_i == 0)
                {
                    progressDialog.Close();
                    return false;
                }

                // The box/bowl/each split is worked out only when box or bowl units are enabled;
                // otherwise those columns are left as MakeDataTable and IsValidDataType set them.
                // The pack sizes are looked up by the same key the match mode used.
                if ( GVar.IsBoxUse || GVar.IsBowlUse )
                {
                    if (GVar.IsBowlUse)
                    {
                        int packQty = 0, bowlPackQty = 0;

                        if (cmbProdCmpType.SelectedIndex == 0)
                        {
                            packQty = GMod.ConvertToInt(GVar.Db.ExecuteScalar("SELECT p.packqty FROM product_m AS p WHERE p.code = " + row["pcode"]));
                            bowlPackQty = GMod.ConvertToInt(GVar.Db.ExecuteScalar("SELECT p.bowlpackqty FROM product_m AS p WHERE p.code = " + row["pcode"]));
                        }
                        else if (cmbProdCmpType.SelectedIndex == 1)
                        {
                            packQty = GMod.ConvertToInt(GVar.Db.ExecuteScalar("SELECT p.packqty FROM product_m AS p WHERE p.pce_bcode1 = '" + EscapeSqlText(row["pce_bcode1"].ToString()) + "'"));
                            bowlPackQty = GMod.ConvertToInt(GVar.Db.ExecuteScalar("SELECT p.bowlpackqty FROM product_m AS p WHERE p.pce_bcode1 = '" + EscapeSqlText(row["pce_bcode1"].ToString()) + "'"));
                        }
                        else if (cmbProdCmpType.SelectedIndex == 2)
                        {
                            packQty = GMod.ConvertToInt(GVar.Db.ExecuteScalar("SELECT p.packqty FROM product_m AS p WHERE p.code2 = '" + EscapeSqlText(row["pcode2"].ToString()) + "'"));
                            bowlPackQty = GMod.ConvertToInt(GVar.Db.ExecuteScalar("SELECT p.bowlpackqty FROM product_m AS p WHERE p.code2 = '" + EscapeSqlText(row["pcode2"].ToString()) + "'"));
                        }
                        else if (cmbProdCmpType.SelectedIndex == 3) // 품명
                        {
                            packQty = GMod.ConvertToInt(GVar.Db.ExecuteScalar("SELECT p.packqty FROM product_m AS p WHERE p.name = '" + EscapeSqlText(row["pname"].ToString()) + "' AND p.norm = '" + EscapeSqlText(row["norm"].ToString()) + "'"));
                            bowlPackQty = GMod.ConvertToInt(GVar.Db.ExecuteScalar("SELECT p.bowlpackqty FROM product_m AS p WHERE  p.name = '" + EscapeSqlText(row["pname"].ToString()) + "' AND p.norm = '" + EscapeSqlText(row["norm"].ToString()) + "'"));
                        }

                        // Whole boxes come first, then whole bowls from the remainder, and the
                        // rest are single items. For qty 27, packQty 10 and bowlPackQty 3: box 2,
                        // bowl (27 % 10) / 3 = 2, each 27 - 20 - 6 = 1.
                        if ( packQty != 0 && bowlPackQty != 0 )
                        {
                            row["qty_box"] = Convert.ToInt32(row["qty"]) / packQty;
                            row["qty_bowl"] = (Convert.ToInt32(row["qty"]) % packQty) / bowlPackQty;
                            row["qty_ea"] = Convert.ToInt32(row["qty"]) - (Convert.ToInt32(row["qty_box"]) * packQty) - (Convert.ToInt32(row["qty_bowl"]) * bowlPackQty);
                        }
                        else if ( packQty != 0 && bowlPackQty == 0 )
                        {
                            row["qty_box"] = Convert.ToInt32(row["qty"]) / packQty;
                            row["qty_bowl"] = 0;
                            row["qty_ea"] = Convert.ToInt32(row["qty"]) - (Convert.ToInt32(row["qty_box"]) * packQty);
                        }
                        else if ( packQty == 0 && bowlPackQty != 0 )
                        {
                            row["qty_box"] = 0;
                            row["qty_bowl"] = Convert.ToInt32(row["qty"]) / bowlPackQty;
                            row["qty_ea"] = Convert.ToInt32(row["qty"]) - (Convert.ToInt32(row["qty_bowl"]) * bowlPackQty);
                        }
                        else
                        {
                            row["qty_box"] = 0;
                            row["qty_bowl"] = 0;
                            row["qty_ea"] = Convert.ToInt32(row["qty"]);
                        }
                    }
                    else
                    {
                        int packQty = 0;

                        if (cmbProdCmpType.SelectedIndex == 0)
                        {
                            packQty = GMod.ConvertToInt(GVar.Db.ExecuteScalar("SELECT p.packqty FROM product_m AS p WHERE p.code = " + row["pcode"]));
                        }
                        else if (cmbProdCmpType.SelectedIndex == 1)
                        {
                            packQty = GMod.ConvertToInt(GVar.Db.ExecuteScalar("SELECT p.packqty FROM product_m AS p WHERE p.pce_bcode1 = '" + EscapeSqlText(row["pce_bcode1"].ToString()) + "'"));
                        }
                        else if (cmbProdCmpType.SelectedIndex == 2)
                        {
                            packQty = GMod.ConvertToInt(GVar.Db.ExecuteScalar("SELECT p.packqty FROM product_m AS p WHERE p.code2 = '" + EscapeSqlText(row["pcode2"].ToString()) + "'"));
                        }
                        else if (cmbProdCmpType.SelectedIndex == 3) // 품명
                        {
                            packQty = GMod.ConvertToInt(GVar.Db.ExecuteScalar("SELECT p.packqty FROM product_m AS p WHERE p.name = '" + EscapeSqlText(row["pname"].ToString()) + "' AND p.norm = '" + EscapeSqlText(row["norm"].ToString()) + "'"));
                        }

                        // Boxes only: qty 27 with packQty 10 gives 2 boxes and 7 single items;
                        // with no pack size everything counts as single items.
                        if (packQty != 0)
                        {
                            row["qty_box"] = Convert.ToInt32(row["qty"]) / packQty;
                            row["qty_ea"] = Convert.ToInt32(row["qty"]) - ( Convert.ToInt32(row["qty_box"]) * packQty );
                        }
                        else
                        {
                            row["qty_box"] = 0;
                            row["qty_ea"] = Convert.ToInt32(row["qty"]);
                        }
                    }                   
                }

                // A new StockMoveManageUC is created for each row only to call GetBuyPrice. The
                // dealdate column is cast to DateTime here, so it must hold a DateTime value by
                // this point.
                manageUC = new StockMoveManageUC();                
                row["price"] = manageUC.GetBuyPrice(row["pcode"].ToString(), row["scode_o"].ToString(), (DateTime)row["dealdate"], 0d, 0);
                row["data_creator"] = GVar.LoginUser.UserCode;
                row["data_updater"] = GVar.LoginUser.UserCode;
                // The checkbox is copied onto the table object before each insert, so InsertRow
                // sees the current setting.
                m_dbObject._isStockAlertOff = this.chkStockMsg.IsChecked.Value;
                this.m_dbObject.InsertRow(row, false);
                progressDialog.Increase();

                applied++;
            }
            progressDialog.Close();
            MsgBox.ShowInformation(string.Format( J3Main.Properties.Resources.Str04524, applied ));

            return true;
        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        
        /// <summary>
        /// The first selection, which has no removed item, is not written back; that includes the
        /// index restored by InitControls when nothing was selected before. Later changes are
        /// stored under "cmbProdCmpType" in the form config.
        /// </summary>
        private void cmbProdCmpType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbProdCmpType.Items.Count == 0)
            {
                return;
            }

            m_cfgForm.SetValue("cmbProdCmpType", this.cmbProdCmpType.SelectedIndex.ToString());
        }

        private void btnImpCancle_Click(object sender, RoutedEventArgs e)
        {
        }

        #region AnimationElement
        private Dictionary<int, AnimationElement> animationElements = new Dictionary<int, AnimationElement>();
        

        #region Enum Values

        /// <summary>
        /// Chooses which message the AddLog overload builds, and whether that message includes the
        /// combo's label.
        /// </summary>
        private enum ImportErrorType
        {
            DUPLICATION,
            DATA,
            TYPE_CASTING,
            DB_UPDATE,
            DB_INSERT,
            CLOSING_DATA
        }
        #endregion


        /// <summary>
        /// One log entry. Row and column are kept as text so the list can show them, and
        /// ExcelCellSelection parses them back. ToString gives "[time] row, header : message", or
        /// "[time] message" when no row was recorded.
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
                string excelCell = this.logExcelRow.Equals(string.Empty) ? string.Empty : this.logExcelRow + ", " + this.logHeaderCaption + " : ";
                return "[" + this.logDateTime + "] " + excelCell + this.logMessage;
            }
        }

        /// <summary>
        /// Pairs a mapping combo's display label with the m_dtImport column it fills.
        /// </summary>
        private class ComboBoxTag
        {
            public ComboBoxTag(string _label = "", string _field = "")
            {
                this.label = _label;
                this.field = _field;
            }

            public string label { get; set; }

            public string field { get; set; }
        }

        /// <summary>
        /// One-way converter from Color to a SolidColorBrush. Being a MarkupExtension that returns
        /// itself, it can be used inline in XAML without a resource entry; ConvertBack returns the
        /// value unchanged.
        /// </summary>
        public class ColorToBrushConverter : MarkupExtension, IValueConverter
        {
            object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return new SolidColorBrush((Color)value);
            }

            object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return value;
            }

            public override object ProvideValue(IServiceProvider serviceProvider)
            {
                return this;
            }
        }

        /// <summary>
        /// Holds an animatable Color. StartAnimation snaps to white, fades to light grey over 5
        /// seconds and back to white by 10 seconds; SnapshotAndReplace replaces any animation
        /// already running, so a new change starts the flash over.
        /// </summary>
        public class AnimationElement : FrameworkContentElement
        {
            public static readonly DependencyProperty ColorProperty =
                DependencyProperty.Register("Color", typeof(Color), typeof(AnimationElement), new PropertyMetadata(Colors.White, new PropertyChangedCallback(OnChanged)));

            private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { }
            public Color Color
            {
                get { return (Color)GetValue(ColorProperty); }
                set { SetValue(ColorProperty, value); }
            }

            public void StartAnimation()
            {
                var animation = new ColorAnimationUsingKeyFrames();
                animation.KeyFrames.Add(new DiscreteColorKeyFrame(Color.FromArgb(0xff, 0xff, 0xff, 0xff), KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.0))));
                animation.KeyFrames.Add(new LinearColorKeyFrame(Color.FromArgb(0xff, 0xc8, 0xc8, 0xc8), KeyTime.FromTimeSpan(TimeSpan.FromSeconds(5.0))));
                animation.KeyFrames.Add(new LinearColorKeyFrame(Color.FromArgb(0xff, 0xff, 0xff, 0xff), KeyTime.FromTimeSpan(TimeSpan.FromSeconds(10.0))));
                this.BeginAnimation(ColorProperty, animation, HandoffBehavior.SnapshotAndReplace);
            }
        }

        /// <summary>
        /// Keeps one element per grid list index in animationElements, creating and caching it on
        /// the first request, so repeated changes to a row animate the same element.
        /// </summary>
        AnimationElement GetAnimationElement(int listIndex)
        {
            AnimationElement result = new AnimationElement();
            if (!animationElements.TryGetValue(listIndex, out result))
            {
                result = new AnimationElement();
                animationElements[listIndex] = result;
            }
            return result;
        }

        

        System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
        Random randow = new Random();


        /// <summary>
        /// A cell edit starts the flash on the element for that row, found by converting the row
        /// handle to its list index.
        /// </summary>
        void TableView_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            GetAnimationElement(this.dataGridExcel.GetListIndexByRowHandle(e.RowHandle)).StartAnimation();
        }

        int mCnt = 0;
        void Test()
        {
            if ((this.dataGridExcel.VisibleRowCount > 0) && (this.dataGridExcel.VisibleRowCount > mCnt))
            {
                Color mColor = Brushes.Gold.Color;

                GetAnimationElement(mCnt).StartAnimation();
                mCnt++;
            }
            else
            {
                if (this.dataGridExcel.VisibleRowCount > 0) mCnt = 0;
            }

        }
        #endregion

        #region 수불로그 txt 파일 생성

        private void LogFileEdit()
        {
        }

        class readTextClass
        {
            public String key = String.Empty;
            public int midx = 0;
            public int seq = 0;
            public String logtime = String.Empty;
        }

        /// <summary>
        /// Appends one line of the form midx;seq;time to m_sLogFileName, with time reformatted as
        /// two-digit year, month, day, hour and minute. DateTime.Parse throws if data_created is
        /// not a date.
        /// </summary>
        private void AddTextLog(string midx, string seq, string data_created)
        {
            File.AppendAllText(this.m_sLogFileName, midx + ";" + seq + ";" + DateTime.Parse(data_created).ToString("yyMMddHHmm") + Environment.NewLine);
        }
        #endregion

        /// <summary>
        /// Saves the checkbox right away under the same key InitCheckBox reads, and DataImport
        /// passes the current value to each insert.
        /// </summary>
        private void chkStockMsg_Click(object sender, RoutedEventArgs e)
        {
            this.m_cfgForm.SetValue("재고알림메시지생략", this.chkStockMsg.IsChecked.ToString());
        }
    }

}
