/*
 * Imports courier tracking numbers from an Excel sheet and sends them to the order APIs behind the
 * ModNaverMarketApi, Mod11STMarketApi and ModCoupangWingMarketApi modules for the invoice rows
 * handed to the window. The user picks a file and a sheet, which OleDb reads into dataGridExcel;
 * the sheet headers then fill the field combo boxes and the mapping grid, whose rows come from
 * om_invoice_setup for the chosen delivery type. On import, IsValidControls fixes the one-based
 * row range, IsValidExcelData runs three checks in turn, and DataImport matches each sheet row to
 * rows of m_dtInvoices through a filter built from the mapped columns, then dispatches each match
 * by its omcode. The uploaded column added to the caller's table keeps an invoice from being sent
 * twice, and each problem goes to the log list, whose entries can move the grid focus back to the
 * sheet row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using CallaVel.BaseClasses;
using CallaVel.DbObject;
using CallaVel.Properties;
using Microsoft.Win32;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

namespace CallaVel
{
    /// <summary>
    /// OMInvoiceImportWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OMInvoiceImportWindow : Window
    {
        /// <summary>
        /// Per-user form settings; besides the window state handled by GMod, it stores the last
        /// chosen delivery method and delivery type under the keys written in the two combo
        /// SelectionChanged handlers and read back in InitControls.
        /// </summary>
        private IConfigManager m_cfgForm; // ini 파일 관리
        /// <summary>
        /// Layout settings for dataGridExcel, saved by MjSaveLayout when the window closes.
        /// </summary>
        private IConfigManager m_cfgGrid; // ini 파일 관리
        /// <summary>
        /// Layout settings for dataGrid_InvoiceMap, kept under the form ID with a _mapping suffix
        /// so its ID differs from the sheet grid's.
        /// </summary>
        private IConfigManager m_cfgGrid2; // ini 파일 관리

        /// <summary>
        /// Setup rows for the selected delivery type, loaded by FillImport; each row's invoice_col
        /// names a column of m_dtInvoices and invoice_key holds the matched sheet header or '*'. It
        /// is null while no delivery type with setup rows is chosen, and every import stage reads
        /// it.
        /// </summary>
        private DataTable m_dtMappingCols = null;

        /// <summary>
        /// The caller's invoice table, used in place; sheet rows are matched against it with
        /// DataTable.Select filters, and its uploaded column records which rows were sent.
        /// </summary>
        private DataTable m_dtInvoices = null;
        /// <summary>
        /// Office code passed in by the caller and used only to load m_dtSiteKeyDatas.
        /// </summary>
        private int m_iOcode = 0;
        /// <summary>
        /// One-based inclusive sheet row range, set by IsValidRange and read by the confirm prompt
        /// and by every validation and import loop.
        /// </summary>
        private int m_fromIndex = 0;
        private int m_toIndex = 0;

        /// <summary>
        /// API module singletons taken once in the constructor; the import methods and
        /// IsValidImportData_Coupang call through them.
        /// </summary>
        private ModNaverMarketApi m_modNaverApi = null;
        private Mod11STMarketApi m_mod11stApi = null;
        private ModCoupangWingMarketApi m_modCoupangApi = null;
        /// <summary>
        /// Site key rows for the office; each matched invoice's omcode and omkey select one row
        /// here, whose code goes to the API calls.
        /// </summary>
        private DataTable m_dtSiteKeyDatas = null;
        /// <summary>
        /// Code lists loaded in InitSpread; the GetDeliveryMethodCode_ and GetDeliveryCode_ helpers
        /// read them by fixed row position, so their row order has to match those positions.
        /// </summary>
        private DataTable m_dtNaverDeliveryMethod = null;
        private DataTable m_dt11stDeliveryMethod = null;
        private DataTable m_dtCoupangDeliveryMethod = null;
        private DataTable m_dtNaverDelivery = null;
        private DataTable m_dt11stDelivery = null;
        private DataTable m_dtCoupangDelivery = null;
        /// <summary>
        /// Maps a receipt status returned by the cancel search to the label shown in the log;
        /// statuses not in the map are shown with a default label.
        /// </summary>
        private Dictionary<string, string> m_dicCoupangReceiptStatus = null;

        /// <summary>
        /// The field holds a reference to the caller's table rather than a copy, so the uploaded
        /// column and the flags set during import stay on the caller's table.
        /// </summary>
        public OMInvoiceImportWindow(DataTable _dtInvoices, int _iOcode)
        {
            InitializeComponent();

            m_iOcode = _iOcode;
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_cfgGrid2 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_mapping");

            m_dtInvoices = _dtInvoices;

            m_modNaverApi = ModNaverMarketApi.Instance;
            m_mod11stApi = Mod11STMarketApi.Instance;
            m_modCoupangApi = ModCoupangWingMarketApi.Instance;

            // 송장 업로드 여부
            m_dtInvoices.Columns.Add("uploaded", typeof(bool));
            // Every row starts unsent; DataImport skips rows already set to true. Columns.Add
            // above throws when the table already has a column named uploaded.
            for (var i = 0; i < m_dtInvoices.Rows.Count; i++)
            {
                m_dtInvoices.Rows[i]["uploaded"] = false;
            }
        }

        #region Window Event Handler

        /// <summary>
        /// InitSpread styles both grids that FillImport fills and loads the code lists read during
        /// import, so it runs before InitControls. If the shared load check fails, the window
        /// closes before either runs.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }

            InitSpread();
            InitControls();
        }

        /// <summary>
        /// Runs on every close, including the close from a failed load check, saving form state and
        /// both grid layouts.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGridExcel.MjSaveLayout();
            dataGrid_InvoiceMap.MjSaveLayout();
        }

        /// <summary>
        /// ContentRendered comes after Loaded, so the combo Tags set in InitControls already exist
        /// when the remembered file is reloaded here; an empty saved path leaves the window waiting
        /// for the user to open a file.
        /// </summary>
        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
            txtPath.Text = Settings.Default.ImportExcelPath_om_invoice;
            if (txtPath.Text.Length > 0)
            {
                ControlsUtil.PerformClick(btnRefresh);
            }
        }

        /// <summary>
        /// F2 opens a file and F5 reloads the current one, through the same buttons as the mouse.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    ControlsUtil.PerformClick(btnOpen);
                    break;
                case Key.F5:
                    ControlsUtil.PerformClick(btnRefresh);
                    break;
            }
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// A cancelled dialog or a missing file leaves the current sheet as it is; only a newly
        /// chosen file triggers a reload.
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            var isRefresh = OpenFile();
            if (isRefresh == false)
            {
                return;
            }

            ControlsUtil.PerformClick(btnRefresh);
        }

        /// <summary>
        /// Reads the sheet list first and then the first sheet's data; a failure at either step
        /// clears the path, sheet list, grid and field combos through ResetControls, and the cursor
        /// is restored on every path.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;

            if (InitExcelSheet() == false)
            {
                ResetControls();
                Cursor = Cursors.Arrow;
                return;
            }

            if (LoadExcelSheet() == false)
            {
                ResetControls();
            }

            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// After the settings dialog returns true the setup rows for the current delivery type are
        /// reloaded, which also resets each invoice_key from the loaded sheet's headers.
        /// </summary>
        private void btnDeliverySetting_Click(object sender, RoutedEventArgs e)
        {
            var form = new OMInvoiceSettingWindow(1, cmbDelivery_type.SelectedIndex);
            form.Owner = Window.GetWindow(this);
            var ret = form.ShowDialog();
            if (ret == true)
            {
                FillImport();
            }
        }

        /// <summary>
        /// Each step aborts by throwing; an empty message means the user was already told or chose
        /// No, so the catch shows only non-empty messages and the cursor is reset after it in every
        /// case.
        /// </summary>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtMappingCols == null || m_dtMappingCols.Rows.Count == 0)
            {
                MessageBox.Show("선택한 택배사의 가져오기 항목이 지정되지 않았습니다.\n\n가져오기 항목을 먼저 설정하여 주십시오.", "확인");
                return;
            }

            Cursor = Cursors.Wait;
            try
            {
                // IsValidControls also sets m_fromIndex and m_toIndex, which the prompt below
                // needs; for a range 3 to 7 it asks about (7 - 3) + 1 = 5 rows.
                if (IsValidControls() == false)//--- Validate controls
                {
                    throw new Exception("");
                }

                if (MsgBox.ShowYesNo(string.Format("[{0}]행부터 [{1}]행까지 총[{2}]행에 송장번호를 등록하시겠습니까?",
                    m_fromIndex, m_toIndex, (m_toIndex - m_fromIndex) + 1)) != MessageBoxResult.Yes)
                {
                    throw new Exception("");
                }

                AddLog(Properties.Resources.Str04390);

                // The three data checks log every problem they find; import runs only when all of
                // them pass.
                var isValid = IsValidExcelData(); //--- Valid excel data
                AddLog(Properties.Resources.Str04388);

                if (isValid == false)
                {
                    throw new Exception(Properties.Resources.Str04385);
                }

                AddLog(Properties.Resources.Str04395);

                // DataImport shows its own summary and logs per-row failures; a false result adds
                // one more error message here.
                var isImport = DataImport(); //--- Data import
                AddLog(Properties.Resources.Str04389);

                if (isImport == false)
                {
                    throw new Exception(Properties.Resources.Str04394);
                }
            }
            catch (Exception exception)
            {
                if (string.IsNullOrEmpty(exception.Message) == false)
                {
                    MsgBox.ShowError(exception.Message);
                }
            }

            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Enter on an empty path opens the file dialog. With a path present MyMoveFocus may handle
        /// the key and move focus on; otherwise focus is put back on the path box.
        /// </summary>
        private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (txtPath.Text == string.Empty && e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnOpen);
            }

            if (txtPath.Text != string.Empty && ControlsUtil.MyMoveFocus(sender, e, true))
            {
                e.Handled = true;
                return;
            }

            txtPath.Focus();
        }

        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.PerformClick(btnOpen);
        }

        /// <summary>
        /// InitExcelSheet clears the list, which leaves no selected item, and then selects index 0
        /// with nothing removed; both are skipped here because btnRefresh loads that sheet itself,
        /// so only later user changes load a sheet from this handler.
        /// </summary>
        private void cmbSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbSheet == null || cmbSheet.SelectedItem == null)
            {
                return;
            }

            if (LoadExcelSheet() == false)
            {
                ResetControls();
                return;
            }
        }

        /// <summary>
        /// IsValidRange reads the from and to boxes only when this box is checked, so their enabled
        /// state matches what is used.
        /// </summary>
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
        /// Enter jumps to the sheet cell of the selected log entry; Ctrl+A, Ctrl+C and Ctrl+S act
        /// on the whole list or the selection, and Delete removes selected entries after a prompt.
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
                    {
                        listViewLog.SelectAll();
                    }
                    break;
                case Key.C:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        CopyLog(false);
                    }
                    break;
                case Key.S:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        SaveLog(false);
                    }
                    break;
                case Key.Delete:
                    DeleteLog(false);
                    break;
            }
        }

        /// <summary>
        /// The double-clicked element's DataContext is the log entry of that list item; clicks on
        /// areas with no entry are ignored.
        /// </summary>
        private void listViewLog_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var log = ((FrameworkElement)e.OriginalSource).DataContext as ListViewLog;
            if (log != null)
            {
                ExcelCellSelection(log);
            }
        }

        /// <summary>
        /// Skipped when nothing was removed, as on the first fill. The saved value is restored by
        /// InitControls next time; when SetDeliveryMethod changes the delivery type selection,
        /// cmbDelivery_type_SelectionChanged runs as well.
        /// </summary>
        private void cmbDelivery_method_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            m_cfgForm.SetValue("오픈마켓_송장가져오기_배송방법", cmbDelivery_method.SelectedValue.ToString());
            SetDeliveryMethod(int.Parse(cmbDelivery_method.SelectedValue.ToString()));
        }

        /// <summary>
        /// Saving and reloading the setup rows with messages turned on means a delivery type
        /// without setup rows is reported at once.
        /// </summary>
        private void cmbDelivery_type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            m_cfgForm.SetValue("오픈마켓_송장가져오기_택배사", cmbDelivery_type.SelectedValue.ToString());
            FillImport(true);
        }

        #endregion

        #region Spread & Design

        /// <summary>
        /// Loads the tables that later resolve codes: the office site keys and six code lists. The
        /// two numbers passed to GetGridComboBoxItems select a list, and the Get...Code helpers
        /// read each list by row position.
        /// </summary>
        private void InitSpread()
        {
            dataGridExcel.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
            dataGrid_InvoiceMap.SetMjStyle(m_cfgGrid2, this, MjDataGrid.MjDataGridStyle.NORMAL);

            m_dtSiteKeyDatas = OfficesTable.GetOmSiteKeyDataTable(m_iOcode);
            m_dtNaverDeliveryMethod = OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 1, 2);
            m_dt11stDeliveryMethod = OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 3, 12);
            m_dtCoupangDeliveryMethod = OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 6, 59);
            m_dtNaverDelivery = OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 1, 4);
            m_dt11stDelivery = OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 3, 9);
            m_dtCoupangDelivery = OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 6, 17);
            m_dicCoupangReceiptStatus = new Dictionary<string, string>();
            m_dicCoupangReceiptStatus.Add("RELEASE_STOP_UNCHECKED", "출고중지요청");
            m_dicCoupangReceiptStatus.Add("RETURNS_UNCHECKED", "반품접수");
            m_dicCoupangReceiptStatus.Add("VENDOR_WAREHOUSE_CONFIRM", "입고완료");
            m_dicCoupangReceiptStatus.Add("REQUEST_COUPANG_CHECK", "쿠팡확인요청");
            m_dicCoupangReceiptStatus.Add("RETURNS_COMPLETED", "반품완료");
        }

        /// <summary>
        /// Restores the saved method and type, with -1 when nothing was saved, then applies the
        /// method lock to the type box. The Tags set last hold the label text that
        /// SelectComboBoxItem matches against sheet headers; combos without a Tag are skipped when
        /// a sheet loads.
        /// </summary>
        private void InitControls()
        {
            FillComboBoxUtil.Fill(cmbDelivery_method, OmSiteKeyTable.GetFillComboBoxData_Code(0, 1), FillComboBoxUtil.TopItemType.NONE, m_cfgForm.GetValue("오픈마켓_송장가져오기_배송방법", "-1"));
            FillComboBoxUtil.Fill(cmbDelivery_type, OmSiteKeyTable.GetFillComboBoxData_Code(0, 0), FillComboBoxUtil.TopItemType.NONE, m_cfgForm.GetValue("오픈마켓_송장가져오기_택배사", "-1"));
            // int.Parse needs the method combo to have a selected value after Fill. If this
            // changes the type selection, the type handler already runs FillImport(true) before
            // the FillImport call below runs again.
            SetDeliveryMethod(int.Parse(cmbDelivery_method.SelectedValue.ToString()));

            FillImport(); //--- Fill import
            cmbInvoiceNum.Tag = new ComboBoxTag(lblInvoiceNum.Content.ToString(), "invoiceNumber");
            cmbDeliveryDate.Tag = new ComboBoxTag(lblDeliveryDate.Content.ToString(), "deliveryDate");
        }

        #endregion

        #region Excel File

        /// <summary>
        /// Returns true only when the user picked an existing file; the path is then saved in
        /// settings so the next run starts in that folder and reloads it. A saved path whose file
        /// is gone is cleared, and the dialog then opens in its default folder.
        /// </summary>
        private bool OpenFile()
        {
            var FileName = string.Empty;

            try
            {
                var Box = new OpenFileDialog();

                FileName = Settings.Default.ImportExcelPath_om_invoice;
                if (FileName == "")
                {
                    Box.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                }
                else
                {
                    if (File.Exists(FileName))
                    {
                        Box.InitialDirectory = Path.GetDirectoryName(FileName);
                    }
                    else
                    {
                        Settings.Default.ImportExcelPath_om_invoice = string.Empty;
                        Settings.Default.Save();
                    }
                }

                Box.DefaultExt = ".xls";
                Box.Filter = "Excel file|*.xls;*.xlsx;*.xlsm";
                var result = Box.ShowDialog();
                if (result == false || result == null)
                {
                    return false;
                }

                if (File.Exists(Box.FileName) == false)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04393);
                    return false;
                }

                txtPath.Text = Box.FileName;
                if ((txtPath.Text != "") || (txtPath.Text != string.Empty))
                {
                    Settings.Default.ImportExcelPath_om_invoice = txtPath.Text;
                    Settings.Default.Save();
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
        /// Puts the window back to the state with no file loaded, clearing the sheet data and the
        /// field combo lists built from it, and adds a log entry.
        /// </summary>
        private void ResetControls()
        {
            txtPath.Text = string.Empty;
            cmbSheet.Items.Clear();
            dataGridExcel.ItemsSource = null;
            foreach (var cmb in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
            {
                cmb.ItemsSource = null;
            }

            RefreshDataCount();
            AddLog(Properties.Resources.Str04387);
        }

        /// <summary>
        /// Shows the grid's visible row count with thousands separators, for example 1234 as 1,234;
        /// it returns when the grid does not exist yet.
        /// </summary>
        private void RefreshDataCount()
        {
            if (dataGridExcel == null)
            {
                return;
            }

            txtDataCnt_top.Text = dataGridExcel.VisibleRowCount.ToString("#,##0");
        }

        /// <summary>
        /// Lists the workbook's sheets in cmbSheet with TABLE_NAME as key, used in the SELECT, and
        /// a readable name as value. Each name is split on '$': for Sheet1$ the parts are Sheet1
        /// and an empty tail, so it is kept; a name whose text after '$' contains FilterDatabase or
        /// Print_Titles is skipped.
        /// </summary>
        private bool InitExcelSheet()
        {
            OleDbConnection Conn = null;

            try
            {
                if (txtPath.Text == null || txtPath.Text == string.Empty || File.Exists(txtPath.Text) == false)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04392);
                    return false;
                }

                Conn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text));
                Conn.Open();

                var schemaTable = Conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                if (schemaTable == null)
                {
                    Conn.Close();
                    MsgBox.ShowInformation(Properties.Resources.Str04391);
                    return false;
                }

                cmbSheet.Items.Clear();
                cmbSheet.DisplayMemberPath = "Value";
                cmbSheet.SelectedValuePath = "Key";

                for (var i = 0; i < schemaTable.Rows.Count; i++)
                {
                    var a = schemaTable.Rows[i]["TABLE_NAME"].ToString();
                    var s = a.Split('$');
                    if (s.Length > 1 && (s[1].Contains("FilterDatabase") || s[1].Contains("Print_Titles")))
                    {
                        continue;
                    }

                    // Names whose first part holds these markers are skipped as well; the filter
                    // and print checks ignore case.
                    if (s[0].Contains("DvListSource1") || s[0].ToUpper().Contains("FILTERDATABASE") ||
                        s[0].ToUpper().Contains("PRINT_TITLES"))
                    {
                        continue;
                    }

                    // Running a query on every sheet opens a reader just to test HasRows, so
                    // sheets with no data rows never reach the sheet list. The reader is closed
                    // right after the test.
                    var reader = new OleDbCommand("SELECT * FROM [" + schemaTable.Rows[i]["TABLE_NAME"] + "]", Conn).ExecuteReader();
                    var hasRows = reader.HasRows;
                    reader.Close();
                    if (!hasRows)
                    {
                        continue;
                    }

                    // The shown name drops quotes and outer spaces, so 'My Sheet$' splits into 'My
                    // Sheet and ' and appears as My Sheet, while the key keeps the full name for
                    // the query.
                    cmbSheet.Items.Add(new KeyValuePair<string, string>(schemaTable.Rows[i]["TABLE_NAME"].ToString(),
                        s[0].Replace("'", "").Trim()));
                }

                // The first sheet with data becomes current; btnRefresh loads it next through
                // LoadExcelSheet.
                cmbSheet.SelectedIndex = 0;

                Conn.Close();
            }
            catch (InvalidOperationException)
            {
                // Any InvalidOperationException, which includes the one OleDbConnection.Open
                // throws for a provider that is not registered, goes to SetUpAccessDataBaseX64
                // with no message, and the refresh still fails.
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
                // The finally disposes the connection on every path, including the early returns
                // where it was already closed.
                if (Conn != null)
                {
                    Conn.Dispose();
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the whole selected sheet into a new DataTable over a fresh connection, binds it to
        /// dataGridExcel and rebuilds every column choice from its headers, so all earlier field
        /// selections are redone by label match.
        /// </summary>
        private bool LoadExcelSheet()
        {
            try
            {
                if (IsValidExcelFile() == false)
                {
                    return false;
                }

                var dt = new DataTable();
                using (var Conn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text)))
                using (var Comm = new OleDbCommand("SELECT * FROM [" + cmbSheet.SelectedValue + "]", Conn))
                using (var Adapt = new OleDbDataAdapter())
                {
                    Conn.Open();
                    Adapt.SelectCommand = Comm;
                    Adapt.Fill(dt);
                }

                dataGridExcel.ItemsSource = dt;
                RefreshDataCount();

                FillComboBoxItems();
                // The cast holds because InitExcelSheet adds only KeyValuePair items; the log
                // shows the readable sheet name.
                var msg = string.Format(Properties.Resources.Str04399, ((KeyValuePair<string, string>)cmbSheet.SelectedItem).Value);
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

        #region ComboBox

        /// <summary>ComboBox Tag Class</summary>
        private class ComboBoxTag
        {
            /// <summary>
            /// label is matched against sheet headers by SelectComboBoxItem and names the field in
            /// log messages.
            /// </summary>
            public ComboBoxTag(string _label = "", string _field = "")
            {
                label = _label;
                field = _field;
            }
            public string label { get; set; }
            public string field { get; set; }
        }

        #endregion

        #region Log

        /// <summary>
        /// Selects the message text in the first two AddLog overloads; TRANS carries the caller's
        /// message and the others use the field label.
        /// </summary>
        private enum ImportErrorType
        {
            DUPLICATION = 0, //--- 중복정규화
            DATA,            //--- 자료 불일치
            DELV,            //--- 택배사 코드 불일치
            TRANS,           //--- 송장 전송 오류
            GAP              //--- 공백 문자열
        }

        /// <summary>ListView Log Class</summary>
        private class ListViewLog
        {
            /// <summary>
            /// Row and column are stored as text, empty when the entry is not tied to a cell;
            /// ExcelCellSelection parses them back to move the grid focus.
            /// </summary>
            public string logDateTime { get; set; }
            public string logMessage { get; set; }
            public string logExcelRow { get; set; }
            public string logExcelColumn { get; set; }
            public string logHeaderCaption { get; set; }
            public string logComboBoxLabel { get; set; }
            /// <summary>
            /// An entry tied to a row prints as [time] row, header : message, and one without a row
            /// as [time] message; copying and saving both use this form.
            /// </summary>
            public override string ToString()
            {
                var excelLog = logExcelRow.Equals(string.Empty)
                    ? string.Empty
                    : logExcelRow + ", " + logHeaderCaption + " : ";
                return "[" + logDateTime + "] " + excelLog + logMessage;
            }
        }

        /// <summary>ListViewLog Add</summary>
        /// <param name="_type">로그 타입</param>
        /// <param name="_rowIndex">엑셀 행 인덱스</param>
        /// <param name="_cmb">필드와 매핑되는 컨트롤</param>
        /// <param name="_sMsg">로그 내용</param>
        private void AddLog(ImportErrorType _type, int _rowIndex, MjComboBox _cmb = null, string _sMsg = "")
        {
            // Every case except TRANS reads _cmb.Tag, so a null combo is passed only with TRANS,
            // as DataImport and its helpers do.
            var sErrorMsg = string.Empty;
            switch (_type)
            {
                case ImportErrorType.DUPLICATION:
                    sErrorMsg = string.Format(Properties.Resources.Str04401, ((ComboBoxTag)_cmb.Tag).label);
                    break;
                case ImportErrorType.DATA:
                    sErrorMsg = string.Format(Properties.Resources.Str04396, ((ComboBoxTag)_cmb.Tag).label);
                    break;
                case ImportErrorType.DELV:
                    sErrorMsg = string.Format("[자료검사 오류] {0} 택배사 코드를 찾을수 없습니다.", ((ComboBoxTag)_cmb.Tag).label);
                    break;
                case ImportErrorType.GAP:
                    sErrorMsg = string.Format("[자료검사 오류] 엑셀의 {0}이(가) 비어있습니다.", ((ComboBoxTag)_cmb.Tag).label);
                    break;
                case ImportErrorType.TRANS:
                    sErrorMsg = "[송장전송 오류] " + _sMsg;
                    break;
            }

            // Combo index i is grid column i, because the item lists put '*' at 0 and the headers
            // of columns 1 onward after it; that index and that column's header go into the entry
            // for cell jumps.
            var iCbox = _cmb != null ? _cmb.SelectedIndex : -1;
            var sCbox = _cmb == null ? string.Empty : dataGridExcel.Columns[_cmb.SelectedIndex].HeaderCaption.ToString();
            var cmbLabel = _cmb == null ? string.Empty : ((ComboBoxTag)_cmb.Tag).label;
            AddLog(sErrorMsg, _rowIndex, iCbox, sCbox, cmbLabel);
        }
        /// <summary>
        /// For setup rows, which have no combo: the logged column is -1, so a jump from this entry
        /// lands on grid column 0 of the row, and the invoice_key text serves as both label and
        /// combo name.
        /// </summary>
        private void AddLog(ImportErrorType _type, int _rowIndex, string _sCmbName, string _sMsg = "")
        {
            var sErrorMsg = string.Empty;
            switch (_type)
            {
                case ImportErrorType.DUPLICATION:
                    sErrorMsg = string.Format(Properties.Resources.Str04401, _sCmbName);
                    break;
                case ImportErrorType.DATA:
                    sErrorMsg = string.Format(Properties.Resources.Str04396, _sCmbName);
                    break;
                case ImportErrorType.DELV:
                    sErrorMsg = string.Format("[자료검사 오류] {0} 택배사 코드를 찾을수 없습니다.", _sCmbName);
                    break;
                case ImportErrorType.GAP:
                    sErrorMsg = string.Format("[자료검사 오류] 엑셀의 {0}이(가) 비어있습니다.", _sCmbName);
                    break;
                case ImportErrorType.TRANS:
                    sErrorMsg = "[송장전송 오류] " + _sMsg;
                    break;
            }
            AddLog(sErrorMsg, _rowIndex, -1, "", _sCmbName);
        }
        /// <summary>
        /// Every log entry ends here, stamped with the current time and scrolled into view; a row
        /// or column of -1 is stored as empty text.
        /// </summary>
        private void AddLog(string _message, int _row = -1, int _col = -1, string _headerCaption = "", string _comboBoxLabel = "")
        {
            try
            {
                var log = new ListViewLog();
                log.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                log.logMessage = _message;
                log.logExcelRow = _row != -1 ? _row.ToString() : string.Empty;
                log.logExcelColumn = _col != -1 ? _col.ToString() : string.Empty;
                log.logHeaderCaption = _headerCaption;
                log.logComboBoxLabel = _comboBoxLabel;
                listViewLog.Items.Add(log);
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        #endregion

        #region Combo Box Events

        /// <summary>
        /// Used before reading a sheet and again before import: the path must name an existing file
        /// and a sheet must be selected.
        /// </summary>
        private bool IsValidExcelFile()
        {
            if (txtPath.Text == null || txtPath.Text == string.Empty || File.Exists(txtPath.Text) == false)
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

        private void FillComboBoxItems()
        {
            FillComboBoxItems_Main();
            FillComboBoxItems_Grid();
        }

        /// <summary>
        /// Builds '*' followed by the headers of grid columns 1 onward, so the first sheet column
        /// can never be chosen and item i lines up with dataGridExcel.Columns[i]. For columns A, B,
        /// C the list is *, B, C, and choosing C gives index 2, which is Columns[2].
        /// </summary>
        private void FillComboBoxItems_Main()
        {
            var list = new List<string>();

            list.Add("*");
            for (var i = 1; i < dataGridExcel.Columns.Count; i++)
            {
                list.Add(dataGridExcel.Columns[i].HeaderCaption.ToString());
            }

            // Each tagged combo gets the same list and selects the header equal to its label, or
            // '*' when none matches.
            foreach (var cmb in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
            {
                if ((ComboBoxTag)cmb.Tag == null)
                {
                    continue;
                }

                cmb.ItemsSource = list;
                SelectComboBoxItem(cmb);
            }
        }

        /// <summary>
        /// Gives the mapping grid's editor the same items; ItemsSource is set to null before the
        /// new list, then SelectGridComboBoxItem rewrites every setup row's invoice_key from this
        /// list.
        /// </summary>
        private void FillComboBoxItems_Grid()
        {
            var list = new List<string>();

            list.Add("*");
            for (var i = 1; i < dataGridExcel.Columns.Count; i++)
            {
                list.Add(dataGridExcel.Columns[i].HeaderCaption.ToString());
            }

            cmbColinvoice_key.ItemsSource = null;
            cmbColinvoice_key.ItemsSource = list;
            if (list.Count > 0)
            {
                SelectGridComboBoxItem(list);
            }
        }

        /// <summary>
        /// Falls back to index 0, the '*' item, so a field with no header matching its label counts
        /// as unmapped and IsValidOrdComboBox rejects it for invoice number and delivery date.
        /// </summary>
        private void SelectComboBoxItem(ComboBox _cmb)
        {
            if (_cmb == null || _cmb.Tag == null)
            {
                return;
            }

            for (var i = 0; i < _cmb.Items.Count; i++)
            {
                if (_cmb.Items[i].ToString().Equals(((ComboBoxTag)_cmb.Tag).label))
                {
                    _cmb.SelectedIndex = i;
                    return;
                }
            }

            _cmb.SelectedIndex = 0;
        }

        /// <summary>
        /// Each setup row starts at '*' and takes the header equal to its invoice_colname; with no
        /// equal header it stays '*', which IsValidOrdComboBox rejects. It reads m_dtMappingCols,
        /// so setup rows have to be loaded when it runs.
        /// </summary>
        private void SelectGridComboBoxItem(List<string> _List)
        {
            for (var i = 0; i < m_dtMappingCols.Rows.Count; i++)
            {
                var row = m_dtMappingCols.Rows[i];
                row["invoice_key"] = "*";
                for (var j = 0; j < _List.Count; j++)
                {
                    var item = _List[j].ToString();
                    if (item.Equals(row["invoice_colname"]))
                    {
                        row["invoice_key"] = item;
                    }
                }
            }
        }

        #endregion

        #region Import

        /// <summary>
        /// Clears the setup rows so a failed reload leaves nothing from the previous delivery type.
        /// </summary>
        private void InitImPortGrid()
        {
            m_dtMappingCols = null;
            dataGrid_InvoiceMap.ItemsSource = null;
        }

        /// <summary>
        /// Loads the setup rows for the chosen delivery type with an empty invoice_key column,
        /// binds them and fills each key from the current sheet headers. It returns with the
        /// mapping null when no type is chosen or the value is not a number, and leaves it empty
        /// when no rows exist; _bMsgYn decides whether that last case is reported.
        /// </summary>
        private void FillImport(bool _bMsgYn = false)
        {
            InitImPortGrid();

            if (cmbDelivery_type.SelectedValue.ToString() == "-1") //--- 선택한 택배사 없음
            {
                return;
            }

            int iDeliveryCode;
            if (int.TryParse(cmbDelivery_type.SelectedValue.ToString(), out iDeliveryCode) == false)
            {
                return;
            }

            var strSql = string.Empty;
            var bIsImport = false;

            // invoice_key starts empty and is filled by SelectGridComboBoxItem; the invoice_type
            // value 1 matches the first argument passed to OMInvoiceSettingWindow.
            strSql = "SELECT a.invoice_seq, a.invoice_col, a.invoice_colname, '' AS invoice_key";
            strSql += " FROM om_invoice_setup AS a";
            strSql += " WHERE";
            strSql += " a.invoice_type = 1";
            strSql += " AND a.invoice_code = " + iDeliveryCode;
            m_dtMappingCols = GVar.Db.GetDataTable(strSql);
            if (m_dtMappingCols != null && m_dtMappingCols.Rows.Count > 0)
            {
                bIsImport = true;
            }

            if (bIsImport == false)
            {
                if (_bMsgYn)
                {
                    MessageBox.Show("선택한 택배사의 가져오기 항목이 지정되지 않았습니다.\n\n가져오기 항목을 먼저 설정하여 주십시오.", "확인");
                }
                return;
            }

            dataGrid_InvoiceMap.ItemsSource = m_dtMappingCols;
            FillComboBoxItems_Grid();
        }

        #endregion

        #region Log Event

        /// <summary>
        /// Copies every entry or just the selected ones, one ToString line each; an empty log
        /// copies nothing.
        /// </summary>
        private void CopyLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }

                var stringBuilder = new StringBuilder();
                if (_isSelectAll)
                {
                    foreach (ListViewLog item in listViewLog.Items)
                    {
                        stringBuilder.AppendLine(item.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog item in listViewLog.SelectedItems)
                    {
                        stringBuilder.AppendLine(item.ToString());
                    }
                }

                Clipboard.SetText(stringBuilder.ToString());
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// Asks first, with a different prompt for all entries and for selected ones. Selected
        /// entries are copied into an array before removal, because removing items changes
        /// SelectedItems while it is being read.
        /// </summary>
        private void DeleteLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }

                var result = MsgBox.ShowYesNo(
                    _isSelectAll ? Properties.Resources.Str04404 : Properties.Resources.Str04405);
                if (result != MessageBoxResult.Yes)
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
        /// Writes in append mode with UTF-8, so saving to an existing file adds lines at its end
        /// rather than replacing it.
        /// </summary>
        private void SaveLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }

                var saveFileDialog = new SaveFileDialog();
                saveFileDialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                saveFileDialog.Title = Properties.Resources.Str04402;
                saveFileDialog.DefaultExt = ".txt";
                saveFileDialog.Filter = "Text (*.txt)|*.txt;";
                var result = saveFileDialog.ShowDialog();
                if (result == false || result == null)
                {
                    return;
                }

                var streamWriter = new StreamWriter(saveFileDialog.FileName, true, Encoding.UTF8);
                if (_isSelectAll)
                {
                    foreach (ListViewLog item in listViewLog.Items)
                    {
                        streamWriter.WriteLine(item.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog item in listViewLog.SelectedItems)
                    {
                        streamWriter.WriteLine(item.ToString());
                    }
                }

                streamWriter.Close();
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// Moves the grid focus to the row and column stored in a log entry. An entry with no row
        /// does nothing, and one with no column, as from setup rows and import errors, goes to
        /// column 0.
        /// </summary>
        private void ExcelCellSelection(ListViewLog _log)
        {
            try
            {
                if (_log.logExcelRow == string.Empty)
                {
                    return;
                }

                var iRow = 0;
                if (int.TryParse(_log.logExcelRow, out iRow) == false)
                {
                    return;
                }

                var iCol = 0;
                if (int.TryParse(_log.logExcelColumn, out iCol) == false)
                {
                    iCol = 0;
                }

                // The row is the zero-based handle that was logged, compared against the visible
                // count and used directly below.
                if (iRow >= dataGridExcel.VisibleRowCount || iCol > dataGridExcel.Columns.Count)
                {
                    return;
                }

                dataGridExcel.View.FocusedRowHandle = Convert.ToInt32(iRow);
                dataGridExcel.CurrentColumn = dataGridExcel.Columns[iCol];
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        #endregion

        #region Import Events

        /// <summary>컨트롤들의 입력 값 검사</summary>
        private bool IsValidControls()
        {
            // The order matters: IsValidRange sets the range that the confirm prompt shows, and
            // the mapping check relies on combos filled from a loaded sheet.
            if (IsValidExcelFile() == false)
            {
                return false;
            }

            if (IsValidRange() == false)
            {
                return false;
            }

            if (IsValidOrdComboBox() == false)
            {
                return false;
            }

            return true;
        }
        /// <summary>엑셀 처리 행 범위 검사</summary>
        private bool IsValidRange()
        {
            // Without a range the whole grid is used, 1 to VisibleRowCount; an empty grid gives 1
            // to 0, so the prompt reports 0 rows and every loop runs zero times.
            if (chkRange.IsChecked == null || chkRange.IsChecked == false)
            {
                m_fromIndex = 1;
                m_toIndex = dataGridExcel.VisibleRowCount;
                return true;
            }

            // Values are one-based and inclusive; with 10 rows, from 3 to 12 fails the second
            // check and from 7 to 3 fails the third.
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
        /// <summary>가져오기 항목 매핑 검사</summary>
        private bool IsValidOrdComboBox()
        {
            // Stops at the first failed rule: a delivery type, loaded setup rows, an invoice
            // number column, a delivery date column, and no setup row left at '*'.
            var IsValid = true;

            if (cmbDelivery_type.SelectedValue.ToString() == "-1") //--- 선택한 택배사 없음
            {
                MsgBox.ShowInformation("택배사를 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }
            if (m_dtMappingCols == null) //--- 선택한 택배사 항목설정 없음
            {
                MessageBox.Show("선택한 택배사의 가져오기 항목이 지정되지 않았습니다.\n\n가져오기 항목을 먼저 설정하여 주십시오.", "확인");
                return false;
            }
            if (m_dtMappingCols.Rows.Count == 0) //--- 선택한 택배사 항목설정 없음
            {
                MessageBox.Show("선택한 택배사의 가져오기 항목이 지정되지 않았습니다.\n\n가져오기 항목을 먼저 설정하여 주십시오.", "확인");
                return false;
            }

            //--- 송장번호 매핑 체크 ([ * ] 안됨)
            if (cmbInvoiceNum.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("송장번호는 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                cmbInvoiceNum.Focus();
                return false;
            }

            //--- 배송일자 매핑 체크 ([ * ] 안됨)
            if (cmbDeliveryDate.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("배송일자는 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                cmbDeliveryDate.Focus();
                return false;
            }

            //--- 가져오기 항목 매핑 체크 ([ * ] 안됨)
            for (var i = 0; i < m_dtMappingCols.Rows.Count; i++)
            {
                if (m_dtMappingCols.Rows[i]["invoice_key"].ToString() == "*")
                {
                    IsValid = false;
                    break;
                }
            }
            if (IsValid == false)
            {
                MsgBox.ShowInformation("매핑필드는 \n\n[ * ]이 아닌 다른 필드를 선택하셔야 합니다.");
                return false;
            }

            return true;
        }

        /// <summary>엑셀 자료 검사</summary>
        private bool IsValidExcelData()
        {
            // Runs the blank check, the date check and the order-match check in turn and stops
            // after the first that fails, so a later check runs only when the earlier ones passed.
            if (IsValidBaseData() == false)
            {
                return false;
            }

            if (IsValidDateTime() == false)
            {
                return false;
            }

            if (IsValidImportData() == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>기초 정보 검사</summary>
        /// <returns></returns>
        private bool IsValidBaseData()
        {
            // Keeps going after a problem so the log collects all of them and returns false if any
            // was found; an exception ends the loop early and also gives false.
            var IsValid = true;

            //--- 시작 행 인덱스, 행의 갯수
            var iStartIndex = m_fromIndex - 1;
            // Loops use zero-based grid rows: for a range 3 to 7 the start is 2, the count is 7 -
            // 2 = 5, and rows 2 through 6 are read.
            var iDataCount = m_toIndex - iStartIndex;
            var iCmbCount = m_dtMappingCols.Rows.Count;

            DataRow dr = null;
            var cmbName = string.Empty;
            var sExcelValue = string.Empty;
            var sSql = string.Empty;
            var drs = new DataRow[] { };

            var wndProgress = new ProgressDialog();
            wndProgress.Show(Owner, "빈문자열 확인 자료검사 진행중...", iDataCount);

            try
            {
                //--- 자료 검사
                for (var iRow = iStartIndex; iRow < m_toIndex; iRow++)
                {
                    wndProgress.Increase();
                    sSql = string.Empty;

                    //--- 모든 가져오기 항목 자료검사 [ * ]이 아닌 필드만 검사
                    for (var iCol = 0; iCol < iCmbCount; iCol++)
                    {
                        dr = m_dtMappingCols.Rows[iCol];
                        cmbName = dr["invoice_key"].ToString();

                        // A key of '*' or one that names no grid column adds no condition.
                        if (cmbName == "*" || dataGridExcel.Columns[cmbName] == null)
                        {
                            continue;
                        }

                        // DBNull cells read as empty text, so blank cells are caught here and
                        // logged as GAP.
                        sExcelValue = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbName]).ToString();
                        if (sExcelValue.TrimEnd().Equals(string.Empty))
                        {
                            IsValid = false;
                            // The logged row is zero-based while the range the user enters is
                            // one-based, so ExcelCellSelection uses it directly as the row handle
                            // when it jumps back to the row.
                            AddLog(ImportErrorType.GAP, iRow, dr["invoice_key"].ToString());
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(sSql)) sSql += " AND ";
                            // Non-blank values become invoice_col = 'value' terms joined by AND,
                            // with single quotes doubled, so a value it's becomes 'it''s'.
                            sSql += string.Format("{0} = '{1}'", dr["invoice_col"], sExcelValue.Replace("'", "''"));
                        }
                    }

                    //--- 송장번호
                    sExcelValue = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbInvoiceNum.SelectedIndex]).ToString();
                    if (sExcelValue.TrimEnd().Equals(string.Empty))
                    {
                        IsValid = false;
                        AddLog(ImportErrorType.GAP, iRow, cmbInvoiceNum);
                    }

                    //--- 배송일자
                    sExcelValue = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbDeliveryDate.SelectedIndex]).ToString();
                    if (sExcelValue.TrimEnd().Equals(string.Empty))
                    {
                        IsValid = false;
                        AddLog(ImportErrorType.GAP, iRow, cmbDeliveryDate);
                    }
                    
                    // DataTable.Select with an empty filter returns all rows, so when every mapped
                    // value is blank the row matches every invoice; IsValid is already false in
                    // that case.
                    drs = m_dtInvoices.Select(sSql);
                    if (drs.Length == 0)
                    {
                        IsValid = false;
                        AddLog("매핑되는 정보가 없습니다.", iRow);
                    }
                    else
                    {
                        //--- 오픈마켓별
                        for (var i = 0; i < drs.Length; i++)
                        {
                            // omcode 4, 5 and 6 need nothing more; for 1 and 3 the delivery date
                            // blank check repeats once per matched invoice, so a blank date adds
                            // another GAP entry for each. int.Parse throws for a non-numeric
                            // omcode, which the catch turns into false for the whole stage.
                            switch (int.Parse(drs[i]["omcode"].ToString()))
                            {
                                case 4:
                                    continue;
                                case 5:
                                    continue;
                                case 6:
                                    continue;
                                case 1:
                                    //--- 배송일자
                                    sExcelValue = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbDeliveryDate.SelectedIndex]).ToString();
                                    if (sExcelValue.TrimEnd().Equals(string.Empty))
                                    {
                                        IsValid = false;
                                        AddLog(ImportErrorType.GAP, iRow, cmbDeliveryDate);
                                    }
                                    break;
                                case 3:
                                    //--- 배송일자
                                    sExcelValue = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbDeliveryDate.SelectedIndex]).ToString();
                                    if (sExcelValue.TrimEnd().Equals(string.Empty))
                                    {
                                        IsValid = false;
                                        AddLog(ImportErrorType.GAP, iRow, cmbDeliveryDate);
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            catch
            {
                // The catch ends the remaining rows, so rows after the failing one are neither
                // checked nor logged.
                IsValid = false;
            }
            finally
            {
                // The progress window closes on every path.
                wndProgress.Close();
            }

            return IsValid;
        }

        /// <summary>날짜형식 검사</summary>
        private bool IsValidDateTime()
        {
            // Checks only the delivery date column: each row must parse through IsCheckDate,
            // otherwise a DATA entry is logged.
            var IsValid = true;

            //--- 시작 행 인덱스, 행의 갯수
            var iStartIndex = m_fromIndex - 1;
            var iDataCount = m_toIndex - iStartIndex;

            var sExcelValue = string.Empty;
            var dtTemp = new DateTime();

            var wndProgress = new ProgressDialog();
            wndProgress.Show(Owner, "날짜형식 자료검사 진행중...", iDataCount);

            try
            {
                for (var iRow = iStartIndex; iRow < m_toIndex; iRow++)
                {
                    wndProgress.Increase();

                    sExcelValue = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbDeliveryDate.SelectedIndex]).ToString();
                    if (!IsCheckDate(sExcelValue, out dtTemp))
                    {
                        IsValid = false;
                        AddLog(ImportErrorType.DATA, iRow, cmbDeliveryDate);
                    }
                }
            }
            catch
            {
                IsValid = false;
            }
            // Closed after the catch, so it also closes when the loop threw.
            wndProgress.Close();

            return IsValid;
        }

        /// <summary>가져오기 가능 자료 검사</summary>
        private bool IsValidImportData()
        {
            // Builds the same filter as IsValidBaseData but keeps blank values as invoice_col = ''
            // terms, then runs the per-omcode check for each matched invoice.
            var IsValid = true;

            //--- 시작 행 인덱스, 행의 갯수
            var iStartIndex = m_fromIndex - 1;
            var iDataCount = m_toIndex - iStartIndex;
            var iCmbCount = m_dtMappingCols.Rows.Count;

            DataRow dr = null;
            var cmbName = string.Empty;
            var sExcelValue = string.Empty;
            var sSql = string.Empty;
            var drs = new DataRow[] { };

            var iOmCode = 0;
            var iOmKey = 0;
            DataRow det = null;

            var wndProgress = new ProgressDialog();
            wndProgress.Show(Owner, "가져오기 가능 자료검사 진행중...", iDataCount);

            try
            {
                //--- 자료 검사
                for (var iRow = iStartIndex; iRow < m_toIndex; iRow++)
                {
                    wndProgress.Increase();
                    sSql = string.Empty;

                    //--- 모든 가져오기 항목 자료검사 [ * ]이 아닌 필드만 검사
                    for (var iCol = 0; iCol < iCmbCount; iCol++)
                    {
                        dr = m_dtMappingCols.Rows[iCol];
                        cmbName = dr["invoice_key"].ToString();
                        if (cmbName == "*" || dataGridExcel.Columns[cmbName] == null)
                        {
                            continue;
                        }

                        sExcelValue = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbName]).ToString();
                        if (!string.IsNullOrEmpty(sSql)) sSql += " AND ";
                        sSql += string.Format("{0} = '{1}'", dr["invoice_col"], sExcelValue.Replace("'", "''"));
                    }

                    //--- 송장내역 조회
                    drs = m_dtInvoices.Select(sSql);
                    if (drs.Length == 0)
                    {
                        IsValid = false;
                        AddLog("매핑되는 정보가 없습니다.", iRow);
                    }
                    else
                    {
                        for (var i = 0; i < drs.Length; i++)
                        {
                            iOmCode = int.Parse(drs[i]["omcode"].ToString());
                            iOmKey = int.Parse(drs[i]["omkey"].ToString());
                            // Takes the first site key row with this omcode and code; with no such
                            // row indexing [0] throws and the catch ends the stage as failed.
                            det = m_dtSiteKeyDatas.Select(string.Format("omcode = '{0}' AND code = '{1}'", iOmCode, iOmKey))[0];

                            // omcode values without a case here pass with no extra check.
                            switch (iOmCode)
                            {
                                case 1: //--- 자료검사
                                    if (IsValidImportData_Naver(iRow, det, drs[i]) == false) IsValid = false;
                                    break;
                                case 2: //--- 자료검사
                                    if (IsValidImportData_ESM(iRow, det, drs[i]) == false) IsValid = false;
                                    break;
                                case 3: //--- 자료검사
                                    if (IsValidImportData_11st(iRow, det, drs[i]) == false) IsValid = false;
                                    break;
                                case 6: //--- 자료검사
                                    if (IsValidImportData_Coupang(iRow, det, drs[i]) == false) IsValid = false;
                                    break;
                            }
                        }
                    }
                }
            }
            catch
            {
                IsValid = false;
            }
            wndProgress.Close();

            return IsValid;
        }
        private bool IsValidImportData_Naver(int _logIndex, DataRow _siteKey, DataRow _invoiceData)
        {
            return true;
        }
        private bool IsValidImportData_ESM(int _logIndex, DataRow _siteKey, DataRow _invoiceData)
        {
            return true;
        }
        private bool IsValidImportData_11st(int _logIndex, DataRow _siteKey, DataRow _invoiceData)
        {
            return true;
        }
        /// <summary>
        /// Rejects the invoice when delivery method code 4 or 5 is selected, then asks the cancel
        /// search about this order between its order date and now; any returned row fails the
        /// invoice. The method message carries the sheet row, while the cancel entries carry none
        /// and cannot jump to the sheet.
        /// </summary>
        private bool IsValidImportData_Coupang(int _logIndex, DataRow _siteKey, DataRow _invoiceData)
        {
            var deliveryCode = int.Parse(cmbDelivery_method.SelectedValue.ToString());
            if (deliveryCode == 4 || deliveryCode == 5)
            {
                AddLog("[쿠팡] 배송방법 [퀵서비스]와 [배송없음]은 지원하지 않습니다.\r\n쿠팡 주문을 제외하고 다시 시도해주세요.", _logIndex);
                return false;
            }

            var omKey = int.Parse(_siteKey["code"].ToString());
            var orderId = _invoiceData["orderId"].ToString();
            // DateTime.Parse throws on an unreadable orderDate, which ends IsValidImportData
            // through its catch.
            var orderDate = DateTime.Parse(_invoiceData["orderDate"].ToString());

            var dt = m_modCoupangApi.CancelSearch(GVar.Db, false, omKey, orderDate, DateTime.Now, orderId);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (var i = 0; i < dt.Rows.Count; i++)
                {
                    // One log entry per returned row, each with its receipt number and total
                    // cancel count.
                    var receiptId = GMod.ConvertToLong(dt.Rows[i]["receiptId"]);
                    var cancelCountSum = GMod.ConvertToLong(dt.Rows[i]["cancelCountSum"]);
                    var msgReceiptStatus = "주문취소";
                    if (m_dicCoupangReceiptStatus.ContainsKey(dt.Rows[i]["receiptStatus"].ToString()))
                    {
                        msgReceiptStatus = m_dicCoupangReceiptStatus[dt.Rows[i]["receiptStatus"].ToString()];
                    }
                    AddLog(string.Format("[쿠팡] 주문번호 [{0}]는 [{1}] 상태 입니다.\n취소접수번호 [{2}] - 총 취소수량 : {3}건", orderId, msgReceiptStatus, receiptId, cancelCountSum));
                }
                return false;
            }
            
            return true;
        }

        /// <summary>데이터 입력</summary>
        private bool DataImport()
        {
            // Uploads one sheet row at a time: reads its invoice number and delivery date, finds
            // matching invoices with the same filter as IsValidImportData, and sends each unsent
            // match through the omcode-specific method. Each matched invoice adds one to
            // sCompleteCount when its method returns true.
            var IsValid = true;

            //--- 시작 행 인덱스, 행의 갯수
            var iStartIndex = m_fromIndex - 1;
            var iDataCount = m_toIndex - iStartIndex;

            var sInvoiceNumber = string.Empty;
            var sDeliveryDate = string.Empty;
            var iCmbCount = m_dtMappingCols.Rows.Count;
            DataRow dr = null;
            var cmbName = string.Empty;
            var sExcelValue = string.Empty;
            var sSql = string.Empty;
            var drs = new DataRow[] { };

            var iOmCode = 0;
            var iOmKey = 0;
            DataRow det = null;

            var sCompleteCount = 0;

            var wndProgress = new ProgressDialog();
            wndProgress.Show(Owner, "송장등록하기...", iDataCount);

            try
            {
                for (var iRow = iStartIndex; iRow < m_toIndex; iRow++)
                {
                    wndProgress.Increase();

                    //--- 송장번호
                    sInvoiceNumber = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbInvoiceNum.SelectedIndex]).ToString();
                    //--- 배송일자
                    sDeliveryDate = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbDeliveryDate.SelectedIndex]).ToString();
                    //--- [ * ]이 아닌 가져오기 항목으로 조회 조건 생성
                    sSql = string.Empty;
                    // Blank mapped values stay in the filter as empty matches, as in
                    // IsValidImportData.
                    for (var iCol = 0; iCol < iCmbCount; iCol++)
                    {
                        dr = m_dtMappingCols.Rows[iCol];
                        cmbName = dr["invoice_key"].ToString();

                        if (cmbName == "*" || dataGridExcel.Columns[cmbName] == null)
                        {
                            continue;
                        }

                        sExcelValue = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbName]).ToString();

                        if (!string.IsNullOrEmpty(sSql)) sSql += " AND ";
                        sSql += string.Format("{0} = '{1}'", dr["invoice_col"], sExcelValue.Replace("'", "''"));
                    }

                    //--- 송장내역 조회
                    drs = m_dtInvoices.Select(sSql);
                    // A row with no match is logged but does not change IsValid.
                    if (drs.Length == 0)
                    {
                        AddLog("매핑되는 정보가 없습니다.", iRow);
                    }
                    else
                    {
                        for (var i = 0; i < drs.Length; i++)
                        {
                            // An invoice already marked uploaded, by an earlier row of this run or
                            // an earlier import in this window, is logged and skipped, so once it
                            // succeeds a second sheet row matching it does not send it again.
                            if (bool.Parse(drs[i]["uploaded"].ToString()))
                            {
                                AddLog("이미 송장업로드 한 정보입니다.", iRow);
                                continue;
                            }

                            // The inner try keeps one invoice's exception, such as a missing site
                            // key row, from stopping the rest; it is logged as a TRANS error for
                            // this row.
                            try
                            {

                            iOmCode = int.Parse(drs[i]["omcode"].ToString());
                            iOmKey = int.Parse(drs[i]["omkey"].ToString());
                            det = m_dtSiteKeyDatas.Select(string.Format("omcode = '{0}' AND code = {1}", iOmCode, iOmKey))[0];

                            // The same invoice number and delivery date go to every invoice
                            // matched by this row; omcode values without a case neither fail nor
                            // count.
                            switch (iOmCode)
                            {
                                case 1:
                                    //--- 송장 입력
                                    if (DataImport_Naver(iRow, det, drs[i], sInvoiceNumber, sDeliveryDate) == false)
                                    {
                                        IsValid = false;
                                    }
                                    else
                                    {
                                        sCompleteCount += 1;
                                    }
                                    break;
                                case 2:
                                    //--- 송장 입력
                                    if (DataImport_ESM(iRow, det, drs[i], sInvoiceNumber) == false)
                                    {
                                        IsValid = false;
                                    }
                                    else
                                    {
                                        sCompleteCount += 1;
                                    }
                                    break;
                                case 3:
                                    //--- 송장 입력
                                    if (DataImport_11st(iRow, det, drs[i], sInvoiceNumber, sDeliveryDate) == false)
                                    {
                                        IsValid = false;
                                    }
                                    else
                                    {
                                        sCompleteCount += 1;
                                    }
                                    break;
                                case 6:
                                    //--- 송장 입력
                                    if (DataImport_Coupang(iRow, det, drs[i], sInvoiceNumber) == false)
                                    {
                                        IsValid = false;
                                    }
                                    else
                                    {
                                        sCompleteCount += 1;
                                    }
                                    break;
                            }
                            }
                            catch (Exception ex)
                            {
                                IsValid = false;
                                AddLog(ImportErrorType.TRANS, iRow, (MjComboBox)null, ex.Message);
                            }
                        }
                    }
                }
            }
            catch
            {
                IsValid = false;
            }
            wndProgress.Close();

            // The summary shows sCompleteCount, the number of invoices whose send returned true,
            // and appears even after the outer catch.
            MsgBox.ShowInformation(string.Format("{0}행의 송장번호를 성공적으로 등록하였습니다.\n\n등록되지 않은 건은 로그를 확인하시길 바랍니다.", sCompleteCount), Properties.Resources.Str01055);

            return IsValid;
        }
        /// <summary>
        /// Sends the invoice number once per product order id. Ids come from a non-empty
        /// productOrderId column, split on commas with no trimming, or else from
        /// NaverGetProdOrderId; with no ids nothing is sent and false is returned without a log
        /// entry.
        /// </summary>
        private bool DataImport_Naver(int _logIndex, DataRow _siteKey, DataRow _invoiceData, string _invoiceNumber, string _deliveryDate)
        {
            var omKey = int.Parse(_siteKey["code"].ToString());
            var orderId = _invoiceData["orderId"].ToString();
            var deliveryMethodCode = GetDeliveryMethodCode(1);
            var deliveryCode = GetDeliveryCode(1);
            var deliveryDateTime = string.Empty;
            var rtnErrorMsg = string.Empty;
            DateTime dateTime;
            // An unreadable date sends an empty date string; a readable one is formatted with
            // milliseconds and time-zone offset.
            if (IsCheckDate(_deliveryDate, out dateTime))
            { 
                deliveryDateTime = dateTime.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz");
            }
            string[] prodOrderIds;
            if (_invoiceData.Table.Columns.Contains("productOrderId") && !string.IsNullOrEmpty(_invoiceData["productOrderId"].ToString()))
            {
                prodOrderIds = _invoiceData["productOrderId"].ToString().Split(',');
            }
            else
            {
                prodOrderIds = m_modNaverApi.NaverGetProdOrderId(GVar.Db, orderId);
            }
            var cCompleteCnt = 0;

            if (prodOrderIds == null || prodOrderIds.Length == 0)
            {
                return false;
            }
            // Each failing id is logged on its own, and if any fails the invoice is not marked
            // uploaded. With three ids and one failure the method logs that failure and a count of
            // 1, returns false, and a later import sends all three again.
            for (var iProdOrder = 0; iProdOrder < prodOrderIds.Length; iProdOrder++)
            {
                if (m_modNaverApi.NaverOrderDispatchUpdate(GVar.Db, prodOrderIds[iProdOrder], deliveryMethodCode, deliveryCode, _invoiceNumber, deliveryDateTime, out rtnErrorMsg, false, true, omKey) == false)
                {
                    AddLog(ImportErrorType.TRANS, _logIndex, (MjComboBox)null, "[스마트스토어] 주문번호[" + orderId + "] 상품주문번호[" + prodOrderIds[iProdOrder] + "] 오류내역 : " + rtnErrorMsg);
                }
                else
                {
                    cCompleteCnt += 1;
                }
            }
            if (cCompleteCnt != prodOrderIds.Length)
            {
                AddLog(ImportErrorType.TRANS, _logIndex, (MjComboBox)null, string.Format("[스마트스토어] 주문번호[{0}] {1} 건 실패하였습니다.", orderId, prodOrderIds.Length - cCompleteCnt));
                return false;
            }

            _invoiceData["uploaded"] = true;
            return true;
        }
        private bool DataImport_ESM(int _logIndex, DataRow _siteKey, DataRow _invoiceData, string _invoiceNumber)
        {
            _invoiceData["uploaded"] = true;
            return true;
        }
        /// <summary>
        /// Sends a single update keyed by the invoice's deliveryId, with the date as yyyyMMddHHmm
        /// or empty when unreadable.
        /// </summary>
        private bool DataImport_11st(int _logIndex, DataRow _siteKey, DataRow _invoiceData, string _invoiceNumber, string _deliveryDate)
        {
            var omKey = int.Parse(_siteKey["code"].ToString());
            var orderId = _invoiceData["orderId"].ToString();
            var deliveryMethodCode = GetDeliveryMethodCode(3);
            var deliveryCode = GetDeliveryCode(3);
            var deliveryDateTime = string.Empty;
            var deliveryPrdInfo = _invoiceData["deliveryId"].ToString();
            var rtnErrorMsg = string.Empty;
            DateTime dateTime;
            if (IsCheckDate(_deliveryDate, out dateTime))
            {
                deliveryDateTime = dateTime.ToString("yyyyMMddHHmm");
            }
            // An empty method code, which GetDeliveryMethodCode_11st returns for method 2 or any
            // value without a case, fails before any call.
            if (string.IsNullOrEmpty(deliveryMethodCode))
            {
                AddLog(ImportErrorType.TRANS, _logIndex, (MjComboBox)null, "[11번가] 주문번호[" + orderId + "] 오류내역: 배송방식을 재확인해주십시오.");
                return false;
            }
            // For method code 05 the delivery code and invoice number are sent as the text null.
            if (deliveryMethodCode == "05")
            {
                deliveryCode = "null";
                _invoiceNumber = "null";
            }
            if (m_mod11stApi.DeliveryUpdate_11st(GVar.Db, deliveryDateTime, deliveryMethodCode, deliveryCode, _invoiceNumber, deliveryPrdInfo, out rtnErrorMsg, false, true, omKey) == false)
            {
                AddLog(ImportErrorType.TRANS, _logIndex, (MjComboBox)null, "[11번가] 주문번호[" + orderId + "] 오류내역: " + rtnErrorMsg);
                return false;
            }

            _invoiceData["uploaded"] = true;
            return true;
        }
        /// <summary>
        /// Builds one invoice row per item returned by the order sheet detail search, all with the
        /// same shipment box id, delivery company code and invoice number, and with split shipping
        /// off.
        /// </summary>
        private bool DataImport_Coupang(int _logIndex, DataRow _siteKey, DataRow _invoiceData, string _invoiceNumber)
        {
            var invoices = m_modCoupangApi.CreateEmptyInvoicesTable();

            var omKey = int.Parse(_siteKey["code"].ToString());
            var orderId = _invoiceData["orderId"].ToString();
            var shipmentBoxId = _invoiceData["deliveryId"].ToString();
            var deliveryCompanyCode = GetDeliveryCode(6);

            var dtOrdSheetDetail = m_modCoupangApi.OrderSheetDetailSearch(GVar.Db, false, omKey, orderId);
            var iCnt = dtOrdSheetDetail.Rows.Count;
            for (var i = 0; i < iCnt; i++)
            {
                var inv = invoices.NewRow();
                inv["shipmentBoxId"] = shipmentBoxId;
                inv["orderId"] = GMod.ConvertToLong(orderId);
                inv["deliveryCompanyCode"] = deliveryCompanyCode;
                inv["invoiceNumber"] = _invoiceNumber;
                inv["vendorItemId"] = dtOrdSheetDetail.Rows[i]["vendorItemId"];
                inv["splitShipping"] = false;
                inv["preSplitShipped"] = false;
                inv["estimatedShippingDate"] = "";

                invoices.Rows.Add(inv);
            }

            DataTable returnTable;
            // Orders in INSTRUCT status get their invoices added; every other status goes through
            // the update call instead.
            if (_invoiceData["status"].ToString() == "INSTRUCT")
            {
                returnTable = m_modCoupangApi.AddOrderSheetInvoices(GVar.Db, false, omKey, invoices);
            }
            else
            {
                returnTable = m_modCoupangApi.UpdateOrderSheetInvoices(GVar.Db, false, omKey, invoices);
            }

            // Only the first returned row's succeed flag decides the result and the logged
            // message.
            if (bool.Parse(returnTable.Rows[0]["succeed"].ToString()) == false)
            {
                AddLog(ImportErrorType.TRANS, _logIndex, (MjComboBox)null, string.Format("[쿠팡] 주문번호[{0}] 오류내역 : {1}", orderId, returnTable.Rows[0]["resultMessage"]));
                return false;
            }

            _invoiceData["uploaded"] = true;
            return true;
        }

        /// <summary>
        /// Resolves the delivery company code for one omcode from the selected delivery type; an
        /// omcode without a case gives an empty string.
        /// </summary>
        private string GetDeliveryCode(int _omcode)
        {
            var code = string.Empty;

            var deliveryCode = int.Parse(cmbDelivery_type.SelectedValue.ToString());
            switch (_omcode)
            {
                case 1:
                    code = GetDeliveryCode_Naver(deliveryCode);
                    break;
                case 2:
                    code = GetDeliveryCode_ESM(deliveryCode);
                    break;
                case 3:
                    code = GetDeliveryCode_11st(deliveryCode);
                    break;
                case 6:
                    code = GetDeliveryCode_Coupang(deliveryCode);
                    break;
            }

            return code;
        }
        /// <summary>
        /// Maps the delivery type value to a fixed row of m_dtNaverDelivery; type 8 and unlisted
        /// types give an empty code, and position 8 needs at least nine rows in the list.
        /// </summary>
        private string GetDeliveryCode_Naver(int _delivertyType)
        {
            var strCode = string.Empty;
            switch (_delivertyType)
            {
                case 1: strCode = m_dtNaverDelivery.Rows[8]["code"].ToString(); break;
                case 2: strCode = m_dtNaverDelivery.Rows[6]["code"].ToString(); break;
                case 3: strCode = m_dtNaverDelivery.Rows[1]["code"].ToString(); break;
                case 4: strCode = m_dtNaverDelivery.Rows[2]["code"].ToString(); break;
                case 5: strCode = m_dtNaverDelivery.Rows[4]["code"].ToString(); break;
                case 6: strCode = m_dtNaverDelivery.Rows[5]["code"].ToString(); break;
                case 7: strCode = m_dtNaverDelivery.Rows[0]["code"].ToString(); break;

                case 8: strCode = string.Empty; break;
            }

            return strCode;
        }
        private string GetDeliveryCode_ESM(int _delivertyType)
        {
            var strCode = string.Empty;

            return strCode;
        }
        /// <summary>
        /// Type 8 and unlisted types give an empty code; the largest position used, 49, needs at
        /// least 50 rows in m_dt11stDelivery.
        /// </summary>
        private string GetDeliveryCode_11st(int _delivertyType)
        {
            var strCode = string.Empty;
            switch (_delivertyType)
            {
                case 1: strCode = m_dt11stDelivery.Rows[43]["code"].ToString(); break;
                case 2: strCode = m_dt11stDelivery.Rows[49]["code"].ToString(); break;
                case 3: strCode = m_dt11stDelivery.Rows[4]["code"].ToString();  break;
                case 4: strCode = m_dt11stDelivery.Rows[3]["code"].ToString();  break;
                case 5: strCode = m_dt11stDelivery.Rows[2]["code"].ToString();  break;
                case 6: strCode = m_dt11stDelivery.Rows[1]["code"].ToString();  break;
                case 7: strCode = m_dt11stDelivery.Rows[0]["code"].ToString();  break;
                case 8: strCode = string.Empty;                                 break;
            }
            return strCode;
        }
        /// <summary>
        /// Unlike the other two lists, type 8 maps to a row here; position 11 needs at least 12
        /// rows.
        /// </summary>
        private string GetDeliveryCode_Coupang(int _delivertyType)
        {
            var strCode = string.Empty;
            switch (_delivertyType)
            {
                case 1: strCode = m_dtCoupangDelivery.Rows[5]["code"].ToString();  break;
                case 2: strCode = m_dtCoupangDelivery.Rows[11]["code"].ToString(); break;
                case 3: strCode = m_dtCoupangDelivery.Rows[1]["code"].ToString();  break;
                case 4: strCode = m_dtCoupangDelivery.Rows[2]["code"].ToString();  break;
                case 5: strCode = m_dtCoupangDelivery.Rows[3]["code"].ToString();  break;
                case 6: strCode = m_dtCoupangDelivery.Rows[0]["code"].ToString();  break;
                case 7: strCode = m_dtCoupangDelivery.Rows[4]["code"].ToString();  break;
                case 8: strCode = m_dtCoupangDelivery.Rows[6]["code"].ToString();  break;
            }
            return strCode;
        }
        /// <summary>
        /// Method 1 lets the user pick the type; 2 fixes the type box to item 3, and 3 to 5 fix it
        /// to item 7, both disabled. A changed SelectedIndex fires
        /// cmbDelivery_type_SelectionChanged, which saves the type and reloads the setup rows;
        /// other method values leave the box as it is.
        /// </summary>
        private void SetDeliveryMethod(int _deliveryMethodCode)
        {
            switch (_deliveryMethodCode)
            {
                case 1:
                    cmbDelivery_type.IsEnabled = true;
                    break;
                case 2:
                    cmbDelivery_type.IsEnabled = false;
                    cmbDelivery_type.SelectedIndex = 3;
                    break;
                case 3:
                case 4:
                case 5:
                    cmbDelivery_type.IsEnabled = false;
                    cmbDelivery_type.SelectedIndex = 7;
                    break;
            }
        }
        /// <summary>
        /// Same dispatch as GetDeliveryCode, but keyed on the selected delivery method.
        /// </summary>
        private string GetDeliveryMethodCode(int _omcode)
        {
            var code = string.Empty;

            var deliveryMethod = int.Parse(cmbDelivery_method.SelectedValue.ToString());
            switch (_omcode)
            {
                case 1:
                    code = GetDeliveryMethodCode_Naver(deliveryMethod);
                    break;
                case 2:
                    code = GetDeliveryMethodCode_ESM(deliveryMethod);
                    break;
                case 3:
                    code = GetDeliveryMethodCode_11st(deliveryMethod);
                    break;
                case 6:
                    code = GetDeliveryMethodCode_Coupang(deliveryMethod);
                    break;
            }

            return code;
        }
        /// <summary>
        /// Methods 1 and 2 share row 0; other methods give an empty code.
        /// </summary>
        private string GetDeliveryMethodCode_Naver(int _deliveryMethod)
        {
            var strCode = string.Empty;
            switch (_deliveryMethod)
            {
                case 1:
                case 2:
                    strCode = m_dtNaverDeliveryMethod.Rows[0]["code"].ToString(); break;
                case 3:
                    strCode = m_dtNaverDeliveryMethod.Rows[3]["code"].ToString(); break;
                case 4:
                    strCode = m_dtNaverDeliveryMethod.Rows[4]["code"].ToString(); break;
                case 5:
                    strCode = m_dtNaverDeliveryMethod.Rows[5]["code"].ToString(); break;
            }
            return strCode;
        }
        private string GetDeliveryMethodCode_ESM(int _deliveryMethod)
        {
            var strCode = string.Empty;
            return strCode;
        }
        /// <summary>
        /// Method 2 has no case and gives an empty code, which DataImport_11st reports as an error.
        /// </summary>
        private string GetDeliveryMethodCode_11st(int _deliveryMethod)
        {
            var strCode = string.Empty;
            switch (_deliveryMethod)
            {
                case 1: strCode = m_dt11stDeliveryMethod.Rows[0]["code"].ToString(); break;
                case 3: strCode = m_dt11stDeliveryMethod.Rows[1]["code"].ToString(); break;
                case 4: strCode = m_dt11stDeliveryMethod.Rows[2]["code"].ToString(); break;
                case 5: strCode = m_dt11stDeliveryMethod.Rows[3]["code"].ToString(); break;
            }
            return strCode;
        }
        private string GetDeliveryMethodCode_Coupang(int _deliveryMethod)
        {
            var strCode = string.Empty;
            return strCode;
        }

        /// <summary>
        /// Tries DateTime.TryParse with the current culture first, then the exact pattern yyyyMMdd,
        /// so an eight-digit date with no separators is accepted too. The value is turned into text
        /// first, so null would throw; callers here pass strings.
        /// </summary>
        private bool IsCheckDate(object _value, out System.DateTime _returnDate)
        {
            if (!System.DateTime.TryParse(_value.ToString(), out _returnDate))
            {
                if (!System.DateTime.TryParseExact(_value.ToString(), "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out _returnDate)) return false;
                else return true;
            }
            return true;
        }
        #endregion
    }
}
