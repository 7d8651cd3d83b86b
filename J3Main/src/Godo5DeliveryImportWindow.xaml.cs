/*
 * Imports courier invoice numbers from an Excel sheet and sends them, row by row, through
 * ModGodo5.GodoOrderUpdate. A file is picked, and its non-empty sheets are listed through OLE DB.
 * The chosen sheet fills dataGridExcel, and the field combo boxes map its columns to order number,
 * order detail number, courier name and invoice, where index 0 ("*") means unmapped. On import,
 * the range and mappings are checked, then the rows are validated and copied into m_dtExcel with
 * courier codes looked up in godo5_delivery. Each row is then sent, or only rows matching exactly
 * one line of m_dtTable when selected-orders-only is on. Every step writes to the log list, whose
 * cell entries can jump back to the grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using DevExpress.Data;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using Application = System.Windows.Application;
using Cursors = System.Windows.Input.Cursors;
using DataView = DevExpress.Xpf.Grid.DataViewBase;
using Key = System.Windows.Input.Key;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using MessageBox = System.Windows.MessageBox;
using ModifierKeys = System.Windows.Input.ModifierKeys;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;

namespace J3Main
{
    public partial class Godo5DeliveryImportWindow : Window
    {
        /// <summary>
        /// Per-user settings for the window. Its ID prefixes the three grid config IDs built in the
        /// constructor, and it stores the bulk courier choice, the bulk courier checkbox and the
        /// selected-orders-only checkbox.
        /// </summary>
        private readonly IConfigManager m_cfgForm;
        private readonly IConfigManager m_cfgGrid_Main;
        private readonly IConfigManager m_cfgGrid_Ord;
        private readonly IConfigManager m_cfgGrid_Delivery;

        /// <summary>
        /// Orders the window is given to match against, read only at load by InitControls, so a
        /// caller must assign it before the window loads. When it is null, the order group is
        /// hidden and selected-orders-only is forced off, so DataImport never filters a null table.
        /// </summary>
        public DataTable m_dtTable { get; set; }
        /// <summary>
        /// Spliced into the godo5_delivery queries and into the saved bulk courier key, so courier
        /// lists and saved choices are kept separate per key value.
        /// </summary>
        public string m_sGodo5_Key { get; set; }

        /// <summary>
        /// Passed unchanged, together with m_sApi_key, to ModGodo5.GodoOrderUpdate for every row
        /// sent.
        /// </summary>
        public string m_sPartner_key { get; set; }
        public string m_sApi_key { get; set; }


        /// <summary>
        /// First and last Excel rows to import, 1-based and inclusive, set by IsValidRange. Loops
        /// run from m_fromIndex - 1 to m_toIndex - 1 as grid row handles, so a range of 3 to 5
        /// covers handles 2, 3 and 4.
        /// </summary>
        private int m_fromIndex = 0;
        private int m_toIndex = 0;

        /// <summary>
        /// Rows prepared for sending. SetDeliverEmptyTable rebuilds it at the start of each
        /// IsValidDataType run, and DataImport reads it afterwards.
        /// </summary>
        private DataTable m_dtExcel = null;

        public Godo5DeliveryImportWindow()
        {
            InitializeComponent();

            // Each grid config ID is the form config ID plus its own suffix, so the Excel, order
            // and courier grids keep separate layouts per user.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid_Main = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Main");
            m_cfgGrid_Ord = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Ord");
            m_cfgGrid_Delivery = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Delivery");


            m_dtTable = null;
            m_dtExcel = null;
        }

        #region [Event 처리]
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Either failure closes the window at once, so it never stays open with unset
            // controls.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }
            if (!InitControls()) { Close(); return; }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // InitControls fills txtPath only when the last used file still exists; clicking
            // refresh here loads that file's sheets as soon as the window is shown.
            if (txtPath.Text != "")
                ControlsUtil.PerformClick(btnRefresh);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            // The column layouts of the order and courier grids are saved as the window closes.
            dataGridOrd.MjSaveLayout();
            dataGridDelivery.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 opens a file and F5 reloads the sheet, but only with no modifier keys held.
            // Marking the event handled keeps the key from also reaching the focused control.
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
        #endregion

        #region [Control 처리]
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // A successful pick is loaded immediately; cancelling the dialog leaves the current
            // sheet and mappings as they are.
            if (OpenFile() == true)
            {
                ControlsUtil.PerformClick(btnRefresh);
            }
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;

            // The sheet list must be rebuilt before a sheet is loaded, because LoadExcelSheet
            // reads cmbSheet.SelectedValue. A failure in either step clears the screen through
            // ResetControls.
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

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;

            // IsValidControls also sets m_fromIndex and m_toIndex, which the prompt and all later
            // loops read, so it has to run first. With a range of 3 to 5, the prompt reports 5 - 3
            // + 1 = 3 rows.
            if (IsValidControls() == false)
            {
                Cursor = Cursors.Arrow;
                return;
            }

            if (MsgBox.ShowYesNo($"[{m_fromIndex}]행부터 [{m_toIndex}]행까지 총[{m_toIndex - m_fromIndex + 1}]행에 송장번호를 등록하시겠습니까?") != MessageBoxResult.Yes)
            {
                Cursor = Cursors.Arrow;
                return;
            }

            AddLog(Properties.Resources.Str04390);

            // Validation builds m_dtExcel, which DataImport sends. A failure here stops before
            // anything is sent, and the per-row errors remain in the log.
            if (IsValidExcelData() == false)
            {
                Cursor = Cursors.Arrow;
                AddLog(Properties.Resources.Str04388);
                MsgBox.ShowInformation(Properties.Resources.Str04385, GMod.GetApplicationProductName());
                return;
            }
            AddLog(Properties.Resources.Str04388);

            AddLog(Properties.Resources.Str04395);

            if (DataImport() == false)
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

        private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter on an empty path opens the file dialog. With a path present, the key goes to
            // ControlsUtil.MyMoveFocus and is consumed when that call returns true; otherwise
            // focus returns to the path box.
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

        private void cmbSheet_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Clearing the items, and the first selection set by InitExcelSheet, both arrive here
            // with no removed item or no selected item. Returning in those cases keeps a sheet
            // from being loaded twice or from a null selection, so only a switch between sheets
            // reloads.
            if (e.RemovedItems.Count == 0 || cmbSheet == null || cmbSheet.SelectedItem == null)
            {
                return;
            }
            if (LoadExcelSheet() == false)
            {
                ResetControls();
            }
        }

        private void chkRange_Click(object sender, RoutedEventArgs e)
        {
            // The range boxes are editable only while a custom range is checked; IsValidRange
            // reads them only in that case.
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
            // The buttons pass true and act on every log entry. The keyboard and context-menu
            // variants act only on the selected entries.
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
            // Enter jumps to the grid cell recorded in the selected entry. Ctrl+A selects all
            // entries, Ctrl+C copies the selection, Ctrl+S saves the selection, and Delete asks
            // before removing the selected entries.
            switch (e.Key)
            {
                case Key.Return:
                    {
                        ExcelCellSelection((ListViewLog)listViewLog.SelectedItem);
                        break;
                    }
                case Key.A:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                        {
                            listViewLog.SelectAll();
                        }
                        break;
                    }
                case Key.C:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                        {
                            CopyLog(false);
                        }
                        break;
                    }
                case Key.S:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                        {
                            SaveLog(false);
                        }
                        break;
                    }
                case Key.Delete:
                    {
                        DeleteLog(false);
                        break;
                    }
            }
        }

        private void listViewLog_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The clicked element's DataContext is the bound log entry. A click on empty space
            // finds no ListViewLog and is ignored.
            ListViewLog listViewItem = ((FrameworkElement)e.OriginalSource).DataContext as ListViewLog;
            if (listViewItem != null)
            {
                ExcelCellSelection(listViewItem);
            }
        }

        private void mnuCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyLog();
        }

        private void mnuSave_Click(object sender, RoutedEventArgs e)
        {
            SaveLog();
        }

        private void mnuDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteLog();
        }

        private void mnuSelectAll_Click(object sender, RoutedEventArgs e)
        {
            listViewLog.SelectAll();
        }

        private void cmbDelivery_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Changes with nothing removed are skipped, so the first selection, restored in
            // InitDelivery, is not written back. A null SelectedValue rewrites the stored value
            // with itself, which leaves the saved courier unchanged.
            if (e.RemovedItems.Count == 0) { return; }

            if (cmbDelivery.SelectedValue != null)
            {
                m_cfgForm.SetValue("일괄택배사선택_" + m_sGodo5_Key, cmbDelivery.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("일괄택배사선택_" + m_sGodo5_Key, m_cfgForm.GetValue("일괄택배사선택_" + m_sGodo5_Key, "-1"));
            }
        }

        private void chkDelivery_Click(object sender, RoutedEventArgs e)
        {
            // The state is saved, then the emphasised label image moves to the control now in use.
            // That is the courier name column mapping when unchecked, or the single courier combo
            // box when checked. InitControls applies the same images at load.
            m_cfgForm.SetValue("택배사일괄적용", chkDelivery.IsChecked.ToString());

            if (chkDelivery.IsChecked == false)
            {
                ImgDeliveryNM.Source = new BitmapImage(new Uri("/Images/라벨_강조.png", UriKind.Relative));
                ImgDelivery.Source = new BitmapImage(new Uri("/Images/라벨_기본.png", UriKind.Relative));
            }
            else
            {
                ImgDeliveryNM.Source = new BitmapImage(new Uri("/Images/라벨_기본.png", UriKind.Relative));
                ImgDelivery.Source = new BitmapImage(new Uri("/Images/라벨_강조.png", UriKind.Relative));
            }
        }

        private void chkTotalYn_Click(object sender, RoutedEventArgs e)
        {
            // The choice is saved and explained. Unchecked sends every row straight through;
            // checked sends only rows that match one line of m_dtTable, as DataImport does.
            m_cfgForm.SetValue("선택한주문내역건만", chkTotalYn.IsChecked.ToString());

            if (chkTotalYn.IsChecked == false)
                MessageBox.Show("고도몰5에 모든 주문건을 비교하여 송장을 등록합니다.", Properties.Resources.Str01055);
            else
                MessageBox.Show("주문관리에 선택한 주문건에 한해서 송장을 등록합니다.", Properties.Resources.Str01055);


        }

        #endregion





        #region [기능 처리 메소드]

        #region [초기화]
        private bool InitControls()
        {
            InitDataGrid();
            InitComboBox();

            InitDelivery();

            // Without an orders table, selected-orders-only is hidden and turned off, because
            // DataImport would otherwise filter m_dtTable.
            if (m_dtTable == null)
            {
                grpOrd.Visibility = Visibility.Collapsed;
                chkTotalYn.Visibility = Visibility.Collapsed;
                chkTotalYn.IsChecked = false;
            }
            else
            {
                // Defaults are written with bool.ToString, so a missing setting parses to true
                // here and to false for the bulk courier setting.
                chkTotalYn.IsChecked = bool.Parse(m_cfgForm.GetValue("선택한주문내역건만", true.ToString()));
            }

            chkDelivery.IsChecked = bool.Parse(m_cfgForm.GetValue("택배사일괄적용", false.ToString()));

            if (chkDelivery.IsChecked == false)
            {
                ImgDeliveryNM.Source = new BitmapImage(new Uri("/Images/라벨_강조.png", UriKind.Relative));
                ImgDelivery.Source = new BitmapImage(new Uri("/Images/라벨_기본.png", UriKind.Relative));
            }
            else
            {
                ImgDeliveryNM.Source = new BitmapImage(new Uri("/Images/라벨_기본.png", UriKind.Relative));
                ImgDelivery.Source = new BitmapImage(new Uri("/Images/라벨_강조.png", UriKind.Relative));
            }

            dataGridOrd.ItemsSource = m_dtTable;

            // A saved path is shown only when the file still exists. Otherwise the setting is
            // cleared and saved, so OpenFile starts from the desktop next time.
            string sPath = Settings.Default.ImportExcelPath_Godo5Delivery;
            if (File.Exists(sPath))
            {
                txtPath.Text = sPath;
            }
            else
            {
                Settings.Default.ImportExcelPath_Godo5Delivery = string.Empty;
                Settings.Default.Save();
            }

            chkDelivery.IsChecked = bool.Parse(m_cfgForm.GetValue("택배사일괄적용", false.ToString()));


            return true;
        }

        private void InitDataGrid()
        {
            // All three grids share one style with a count summary, each with its own config so
            // its layout is stored separately.
            dataGridExcel.SetMjStyle(m_cfgGrid_Main, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.COUNT);

            dataGridOrd.SetMjStyle(m_cfgGrid_Ord, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.COUNT);

            dataGridDelivery.SetMjStyle(m_cfgGrid_Delivery, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.COUNT);
        }

        private bool InitComboBox()
        {
            try
            {
                // Each tag pairs the caption of the label beside the combo box with a field name.
                // SelectComboBoxItem compares that caption with column headers, and AddLog shows
                // it in error messages. A non-null Tag is also what marks a combo box as a field
                // mapping in FillComboBoxItems.
                cmborderNo.Tag = new ComboBoxTag(lblorderNo.Content.ToString(), "orderNo");
                cmbdetail_sno.Tag = new ComboBoxTag(lbldetail_sno.Content.ToString(), "detail_sno");
                cmbDeliveryNM.Tag = new ComboBoxTag(lblDeliveryNM.Content.ToString(), "delivery");
                cmbDelivery_invoice.Tag = new ComboBoxTag(lblDelivery_invoice.Content.ToString(), "delivery_invoice");
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }

            return true;
        }

        private void InitDelivery()
        {
            string sSQL = string.Empty;
            DataTable dt = null, dtEmpty = null;

            // Loads courier codes and names for the current key. A null result leaves both the
            // combo box and the courier grid unfilled.
            sSQL = "SELECT code, name FROM godo5_delivery AS a WHERE g5_kcode = " + m_sGodo5_Key;
            sSQL += " ORDER BY a.code";
            dt = GVar.Db.GetDataTable(sSQL, true);

            if (dt != null)
            {
                // The copy is taken before the placeholder row is inserted. The courier grid
                // therefore lists only real couriers, while the combo box also offers the "-1"
                // entry.
                dtEmpty = dt.Copy();

                DataRow drInsert = dt.NewRow();
                drInsert["code"] = "-1";
                drInsert["name"] = Properties.Resources.Str00581;
                dt.Rows.InsertAt(drInsert, 0);
                dt.DefaultView.Sort = "code asc";

                cmbDelivery.DisplayMemberPath = "name";
                cmbDelivery.SelectedValuePath = "code";

                cmbDelivery.ItemsSource = dt.DefaultView;
                dataGridDelivery.ItemsSource = dtEmpty;

                // More than one row means at least one real courier besides the placeholder. Only
                // then is the saved bulk choice restored, defaulting to "-1".
                if (dt.Rows.Count > 1)
                {
                    cmbDelivery.SelectedValue = m_cfgForm.GetValue("일괄택배사선택_" + m_sGodo5_Key, "-1").ToString();
                }
                else
                {
                    cmbDelivery.SelectedValue = "-1";
                }
            }
        }
        #endregion

        #region [Control 초기화]
        private bool OpenFile()
        {
            string sPath = string.Empty;
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();

                // The last used path decides the dialog's start folder. It is the desktop when no
                // path is saved, and the path's folder when that folder still exists. Otherwise
                // the setting is cleared and the dialog opens in its own default folder.
                sPath = Settings.Default.ImportExcelPath_Godo5Delivery;
                if (sPath == "")
                {
                    openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
                else if (Directory.Exists(Path.GetDirectoryName(sPath)) == true)
                {
                    openFileDialog.InitialDirectory = Path.GetDirectoryName(sPath);
                }
                else
                {
                    Settings.Default.ImportExcelPath_Godo5Delivery = string.Empty;
                    Settings.Default.Save();
                }

                openFileDialog.DefaultExt = ".xls";
                openFileDialog.Filter = "Excel file|*.xls;*.xlsx;*.xlsm";

                bool? dialogResult = openFileDialog.ShowDialog();
                // ShowDialog returns false or null when the dialog is cancelled or closed; both
                // count as no file chosen.
                if (dialogResult == false || dialogResult == null)
                {
                    return false;
                }

                if (File.Exists(openFileDialog.FileName) == false)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04393);
                    return false;
                }

                txtPath.Text = openFileDialog.FileName;


                // The chosen path is saved so that InitControls and this method can start from it
                // next time.
                if (txtPath.Text != "" || txtPath.Text != string.Empty)
                {
                    Settings.Default.ImportExcelPath_Godo5Delivery = txtPath.Text;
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

        private void ResetControls()
        {
            // Clears the path, the sheet list, the grid and every field mapping, resets the count
            // and logs the reset. This runs after any failed open or load.
            txtPath.Text = string.Empty;
            cmbSheet.Items.Clear();
            dataGridExcel.ItemsSource = null;

            foreach (MjWpfControls.MjComboBox cmb in ControlsUtil.FindVisualChildren<MjWpfControls.MjComboBox>(fieldComboBoxes))
            {
                cmb.ItemsSource = null;
            }

            RefreshDataCount();

            AddLog(Properties.Resources.Str04387);
        }

        /// <summary>
        /// Lists the file's non-empty sheets in cmbSheet, with the OLE DB table name as key and a
        /// display name as value. On any failure it shows a message and returns false.
        /// </summary>
        private bool InitExcelSheet()
        {
            OleDbConnection oleDbConn = null;
            DataTable dtSchema;
            try
            {
                if (txtPath.Text == null || txtPath.Text == string.Empty || File.Exists(txtPath.Text) == false)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04392 + " " + txtPath.Text);
                    return false;
                }

                // The connection string comes from GMod.GetExcelConnectString. The Tables schema
                // lists each sheet and named range as a TABLE_NAME row.
                oleDbConn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text));
                oleDbConn.Open();

                dtSchema = oleDbConn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                if (dtSchema == null)
                {
                    oleDbConn.Close();
                    MsgBox.ShowInformation(Properties.Resources.Str04391);
                    return false;
                }

                cmbSheet.Items.Clear();
                cmbSheet.DisplayMemberPath = "Value";
                cmbSheet.SelectedValuePath = "Key";

                for (int i = 0; i < dtSchema.Rows.Count; i++)
                {
                    // Sheet table names end in '$', so the part before the first '$' is the name.
                    // Names for Excel's FilterDatabase and Print_Titles ranges are skipped,
                    // whichever side of the '$' they appear on, and so are names containing
                    // DvListSource1.
                    string[] tableNames = dtSchema.Rows[i]["TABLE_NAME"].ToString().Split('$');
                    if (tableNames.Length > 1 && (tableNames[1].Contains("FilterDatabase") == true || tableNames[1].Contains("Print_Titles")))
                        continue;

                    if (tableNames[0].Contains("DvListSource1") || tableNames[0].ToUpper().Contains("FILTERDATABASE") || tableNames[0].ToUpper().Contains("PRINT_TITLES"))
                        continue;

                    // Each remaining table is queried and kept only when it has rows, so empty
                    // sheets are never offered. The key keeps the raw TABLE_NAME for the later
                    // SELECT. The value drops quotes; for example, 'Order List$' splits to 'Order
                    // List and shows as Order List.
                    var exeExcel = new OleDbCommand("SELECT * FROM [" + dtSchema.Rows[i]["TABLE_NAME"].ToString() + "]", oleDbConn).ExecuteReader();
                    if (exeExcel.HasRows == true)
                    {
                        cmbSheet.Items.Add(new KeyValuePair<string, string>(dtSchema.Rows[i]["TABLE_NAME"].ToString(), tableNames[0].Replace("'", "").Trim()));
                    }
                    exeExcel.Close();
                }

                cmbSheet.SelectedIndex = 0;
                oleDbConn.Close();
            }
            catch (InvalidOperationException)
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
                // The connection is disposed on every path, including the early schema return and
                // both catch blocks.
                if (oleDbConn != null)
                {
                    oleDbConn.Dispose();
                }
            }

            return true;
        }

        private bool LoadExcelSheet()
        {
            try
            {
                // This confirms that the file exists and a sheet is selected, because the SELECT
                // below is built from cmbSheet.SelectedValue.
                if (IsValidExcelFile() == false)
                {
                    return false;
                }

                using OleDbConnection oleDbConn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text)); ;
                oleDbConn.Open();

                // The whole sheet is read into a new table. Making it the grid's source replaces
                // the previous sheet, including its columns.
                OleDbCommand oleDbCmd = new OleDbCommand("SELECT * FROM [" + cmbSheet.SelectedValue.ToString() + "]", oleDbConn);
#pragma warning disable CA1416 // 이 호출 지점은 플랫폼에서 호환되지 않을 수 있습니다.
                OleDbDataAdapter oleDbAdapter = new OleDbDataAdapter();
#pragma warning restore CA1416 // 이 호출 지점은 플랫폼에서 호환되지 않을 수 있습니다.
                oleDbAdapter.SelectCommand = oleDbCmd;
                DataTable dtTable = new DataTable();
                oleDbAdapter.Fill(dtTable);
                oleDbConn.Close();

                dataGridExcel.ItemsSource = dtTable;

                RefreshDataCount();

                // The field combo boxes are rebuilt from the grid's columns, so this has to follow
                // the ItemsSource change. Each mapping is then picked again by header name.
                FillComboBoxItems();

                string sMsg = string.Format(Properties.Resources.Str04399, ((KeyValuePair<string, string>)cmbSheet.SelectedItem).Value.ToString());
                AddLog(sMsg);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }

            return true;
        }
        #endregion

        #region [Control 관련 메소드 처리]
        
        /// <summary>
        /// 개수 정보 갱신한다.
        /// </summary>
        private void RefreshDataCount()
        {
            // Shows VisibleRowCount with group separators, so 1234 displays as 1,234. IsValidRange
            // uses the same count as the upper bound of the range.
            if (dataGridExcel == null) { return; }
            txtDataCnt.Text = dataGridExcel.VisibleRowCount.ToString("#,##0");
        }

        private void FillComboBoxItems()
        {
            // Index 0 is "*", meaning unmapped, and index i holds column i's header from i = 1 on.
            // A combo box's SelectedIndex therefore doubles as the grid column index used by
            // GetCellValue and AddLog, and grid column 0 is never offered as a field.
            List<string> fieldList = new List<string>();
            fieldList.Add("*");
            for (int i = 1; i < dataGridExcel.Columns.Count; i++)
            {
                fieldList.Add(dataGridExcel.Columns[i].HeaderCaption.ToString());
            }

            foreach (MjWpfControls.MjComboBox cmb in ControlsUtil.FindVisualChildren<MjWpfControls.MjComboBox>(fieldComboBoxes))
            {
                // Only combo boxes given a ComboBoxTag in InitComboBox are filled and mapped.
                if (cmb.Tag != null)
                {
                    cmb.ItemsSource = fieldList;
                    SelectComboBoxItem(cmb);
                }
            }
        }

        //콤보박스에 항목 선택
        private void SelectComboBoxItem(System.Windows.Controls.ComboBox _cmb)
        {
            if (_cmb == null || _cmb.Tag == null)
            {
                return;
            }

            // Selects the first item equal to the box's label. As a second rule, an item
            // containing resource Str00074 matches when the label equals Str00711, and an item
            // equal to Str01097 matches when the label equals Str00713. When nothing matches,
            // index 0, the unmapped "*", is selected.
            for (int i = 0; i < _cmb.Items.Count; i++)
            {
                string sCmbItem = _cmb.Items[i].ToString();
                string sTmp = string.Empty;
                bool isUnderCost = false;
                if (sCmbItem.Contains(Properties.Resources.Str00074) == true && ((ComboBoxTag)_cmb.Tag).label.Contains(Properties.Resources.Str00711) == true)
                {
                    isUnderCost = true;
                    sTmp = Properties.Resources.Str00711;
                }
                if (sCmbItem.ToString().Equals(Properties.Resources.Str01097) == true && ((ComboBoxTag)_cmb.Tag).label.Contains(Properties.Resources.Str00713) == true)
                {
                    isUnderCost = true;
                    sTmp = Properties.Resources.Str00713;
                }

                if (sCmbItem.Equals(((ComboBoxTag)_cmb.Tag).label) == true || (isUnderCost == true && sTmp.Equals(((ComboBoxTag)_cmb.Tag).label) == true))
                {
                    _cmb.SelectedIndex = i;
                    return;
                }
            }
            _cmb.SelectedIndex = 0;
        }
        #endregion

        #region [로그]
        private void AddLog(string _message)
        {
            try
            {
                // Plain messages leave the row and column fields empty; ToString and
                // ExcelCellSelection treat that as an entry not tied to a cell.
                ListViewLog log = new ListViewLog();
                log.logDateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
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

        private void AddLog(ImportErrorType _type, int _rowIndex, MjWpfControls.MjComboBox _cmb = null, string _sMsg = "")
        {
            try
            {
                string format = string.Empty;

                // Every type except TRANS reads the label from _cmb's tag, so those types need a
                // combo box; a missing one ends in the catch below. TRANS takes its text from
                // _sMsg and is called without a combo box.
                switch (_type)
                {
                    case ImportErrorType.DUPLICATION:
                        format = string.Format(Properties.Resources.Str04401, ((ComboBoxTag)(_cmb).Tag).label);
                        break;
                    case ImportErrorType.DATA:
                        format = string.Format(Properties.Resources.Str04396, ((ComboBoxTag)(_cmb).Tag).label);
                        break;
                    case ImportErrorType.DELV:
                        format = string.Format("[자료검사 오류] {0} 택배사 코드를 찾을수 없습니다.", ((ComboBoxTag)(_cmb).Tag).label);
                        break;
                    case ImportErrorType.GAP:
                        format = string.Format("[자료검사 오류] 엑셀의 {0}이(가) 비어있습니다.", ((ComboBoxTag)(_cmb).Tag).label);
                        break;
                    case ImportErrorType.TRANS:
                        format = "[송장전송 오류] " + _sMsg;
                        break;
                }

                ListViewLog log = new ListViewLog();
                log.logDateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                log.logMessage = format;
                // The row is stored 1-based, so grid handle 4 is logged as row 5. The column is
                // the combo box's SelectedIndex, which equals the grid column index, and its
                // header is read from that column. TRANS entries have no column, so
                // ExcelCellSelection falls back to column 0 for them.
                log.logExcelRow = (_rowIndex + 1).ToString();
                log.logExcelColumn = _cmb == null ? string.Empty : _cmb.SelectedIndex.ToString();
                log.logHeaderCaption = _cmb == null ? string.Empty : dataGridExcel.Columns[_cmb.SelectedIndex].HeaderCaption.ToString();
                log.logComboBoxLabel = _cmb == null ? string.Empty : ((ComboBoxTag)(_cmb).Tag).label;

                listViewLog.Items.Add(log);
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        private void CopyLog(bool _isSelectAll = false)
        {
            try
            {
                // An empty log does nothing. Otherwise each entry's ToString line is joined and
                // placed on the clipboard.
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }

                StringBuilder sBuilder = new StringBuilder();
                if (_isSelectAll == true)
                {
                    foreach (ListViewLog log in listViewLog.Items)
                    {
                        sBuilder.AppendLine(log.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog log in listViewLog.SelectedItems)
                    {
                        sBuilder.AppendLine(log.ToString());
                    }
                }

                System.Windows.Clipboard.SetText(sBuilder.ToString());
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        private void SaveLog(bool _isSelectAll = false)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }

                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                saveFileDialog.Title = Properties.Resources.Str04402;
                saveFileDialog.DefaultExt = ".txt";
                saveFileDialog.Filter = "Text (*.txt)|*.txt;";

                bool? dialogResult = saveFileDialog.ShowDialog();
                if (dialogResult == false || dialogResult == null)
                {
                    return;
                }
#pragma warning disable CA1416 // 이 호출 지점은 플랫폼에서 호환되지 않을 수 있습니다.
                // The file is opened for appending in UTF-8, so saving into an existing file adds
                // lines after its contents.
                StreamWriter sBuilder = new StreamWriter(saveFileDialog.FileName, true, Encoding.UTF8);
#pragma warning restore CA1416 // 이 호출 지점은 플랫폼에서 호환되지 않을 수 있습니다.
                if (_isSelectAll == true)
                {
                    foreach (ListViewLog log in listViewLog.Items)
                    {
                        sBuilder.WriteLine(log.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog log in listViewLog.SelectedItems)
                    {
                        sBuilder.WriteLine(log.ToString());
                    }
                }

                sBuilder.Close();
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        private void DeleteLog(bool _isSelectAll = false)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }

                // The question differs for deleting all entries and deleting the selection, and
                // nothing is removed unless the answer is Yes.
                if (MsgBox.ShowYesNo(_isSelectAll == true ? Properties.Resources.Str04404 : Properties.Resources.Str04405) == MessageBoxResult.Yes)
                {
                    if (_isSelectAll == true)
                    {
                        listViewLog.Items.Clear();
                    }
                    else
                    {
                        // The selection is copied to an array first, because removing items
                        // changes SelectedItems while it is being enumerated.
                        var selected = listViewLog.SelectedItems.Cast<object>().ToArray();
                        foreach (var item in selected)
                        {
                            listViewLog.Items.Remove(item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        private void ExcelCellSelection(ListViewLog _log)
        {
            try
            {
                // Entries without a row, such as plain messages and import step notices, do
                // nothing.
                if (_log.logExcelRow == string.Empty)
                {
                    return;
                }

                int row = 0;
                if (int.TryParse(_log.logExcelRow, out row) == false)
                {
                    return;
                }

                int column = 0;
                if (int.TryParse(_log.logExcelColumn, out column) == false)
                {
                    column = 0;
                }

                // The row is 1-based and the column is a grid column index, both as written by
                // AddLog. Values beyond the current grid, which entries from a previously loaded
                // sheet can hold, do nothing. Otherwise the row is turned back into a handle, so
                // row 5 focuses handle 4.
                if (row > dataGridExcel.VisibleRowCount || column > dataGridExcel.Columns.Count)
                {
                    return;
                }

                dataGridExcel.View.FocusedRowHandle = Convert.ToInt32(row - 1);
                dataGridExcel.CurrentColumn = dataGridExcel.Columns[column];
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }
        #endregion
        #region [DB 처리]


        /// <summary>
        /// A log entry bound to listViewLog. Row and column are kept as strings so that plain
        /// messages can leave them empty.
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
                // A cell entry reads "[time] 5, Invoice : message" for row 5 under the header
                // Invoice; entries without a row drop the middle part.
                string logRowColumn = logExcelRow.Equals(string.Empty) ? string.Empty : logExcelRow + ", " + logHeaderCaption + " : ";
                return "[" + logDateTime + "] " + logRowColumn + logMessage;
            }
        }

        /// <summary>
        /// Stored in a field combo box's Tag; label is the caption compared with column headers and
        /// shown in error messages.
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
        /// Chooses the message text in the AddLog overload. All types except TRANS point at a
        /// mapped column.
        /// </summary>
        private enum ImportErrorType
        {
            DUPLICATION,
            DATA,
            DELV,
            TRANS,
            GAP
        }

        #region 고도5 송장전송

        #region [Validation 처리]
        /// <summary>
        /// The order matters here. IsValidRange sets the range used by the prompt and all later
        /// loops, and the mapping check ensures that no required field is left on index 0.
        /// </summary>
        private bool IsValidControls()
        {
            if (IsValidExcelFile() == false) { return false; }
            if (IsValidRange() == false) { return false; }
            if (IsValidOrdComboBox() == false) { return false; }

            return true;
        }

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

        private bool IsValidRange()
        {
            // Without a custom range, the whole grid is used, from 1 to VisibleRowCount. With one,
            // both ends must lie in 1..VisibleRowCount and the start must not exceed the end; with
            // 10 rows, a range of 4 to 12 fails the second check.
            if (chkRange.IsChecked != true)
            {
                m_fromIndex = 1;
                m_toIndex = dataGridExcel.VisibleRowCount;
                return true;
            }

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

        private bool IsValidOrdComboBox()
        {
            // With bulk mode off, the courier comes from an Excel column, so that column must be
            // mapped. In bulk mode, the combo box must hold a real courier rather than the "-1"
            // placeholder. Order number, detail number and invoice are always required.
            if (chkDelivery.IsChecked == false && (cmbDeliveryNM.SelectedIndex == 0))
            {
                MsgBox.ShowInformation("[택배사일괄적용]이 아닌경우\n\n택배사명은 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (chkDelivery.IsChecked == true && (cmbDelivery.SelectedValue == null || cmbDelivery.SelectedValue.ToString() == "-1"))
            {
                MsgBox.ShowInformation("[택배사일괄적용]시 택배사를 선택하여 주십시오.");
                cmbDelivery.Focus();
                return false;
            }

            if (cmborderNo.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("[주문번호]는 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                cmborderNo.Focus();
                return false;
            }

            if (cmbdetail_sno.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("[주문상세번호]는 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                cmbdetail_sno.Focus();
                return false;
            }

            if (cmbDelivery_invoice.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("송장번호는 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                cmbDelivery_invoice.Focus();
                return false;
            }

            return true;
        }
        private bool IsValidExcelData()
        {
            // The blank-cell checks run first. The type check, which also builds m_dtExcel, runs
            // only when no required cell is blank.
            if (IsValidBaseData() == false) { return false; }
            if (IsValidDataType() == false) { return false; }

            return true;
        }

        private bool IsValidBaseData()
        {
            bool result = true;

            // Every row in the range is checked without stopping, so each blank cell gets its own
            // log line and the result is false if any is found. A cell counts as blank when its
            // text is empty after trailing spaces are trimmed. The courier name column is checked
            // only with bulk mode off.
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                if (chkDelivery.IsChecked == false)
                {
                    if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbDeliveryNM.SelectedIndex]).ToString().TrimEnd().Equals(string.Empty) == true)
                    {
                        result = false;
                        AddLog(ImportErrorType.GAP, i, cmbDeliveryNM);
                    }
                }

                if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmborderNo.SelectedIndex]).ToString().TrimEnd().Equals(string.Empty) == true)
                {
                    result = false;
                    AddLog(ImportErrorType.DUPLICATION, i, cmborderNo);
                }

                if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbdetail_sno.SelectedIndex]).ToString().TrimEnd().Equals(string.Empty) == true)
                {
                    result = false;
                    AddLog(ImportErrorType.DUPLICATION, i, cmbdetail_sno);
                }

                if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbDelivery_invoice.SelectedIndex]).ToString().TrimEnd().Equals(string.Empty) == true)
                {
                    result = false;
                    AddLog(ImportErrorType.GAP, i, cmbDelivery_invoice);
                }


            }

            return result;
        }

        private bool IsValidDataType()
        {
            bool result = true;

            string line = string.Empty;

            string orderNo = string.Empty;
            string detail_sno = string.Empty;
            string deliveryCode = string.Empty;
            string deliveryNm = string.Empty;
            string deliveryInvoice = string.Empty;

            // m_dtExcel is rebuilt empty so that rows from an earlier attempt are never sent
            // again.
            SetDeliverEmptyTable();

            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                orderNo = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmborderNo.SelectedIndex]).ToString();
                detail_sno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbdetail_sno.SelectedIndex]).ToString();

                // Per-row mode looks up each courier name and logs a DELV error when no code is
                // found. The row is still added, but the false result keeps DataImport from
                // running. Bulk mode uses the combo box's code for every row and leaves deliverynm
                // empty.
                if (chkDelivery.IsChecked == false)
                {
                    line = "";
                    line = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbDeliveryNM.SelectedIndex]).ToString();
                    deliveryNm = line;
                    deliveryCode = GetDeliveryCode(line);
                    if (deliveryCode == "")
                    {
                        result = false;
                        AddLog(ImportErrorType.DELV, i, cmbDeliveryNM);
                    }
                }
                else
                {
                    deliveryCode = cmbDelivery.SelectedValue.ToString();
                    line = cmbDelivery.Text;
                }

                deliveryInvoice = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbDelivery_invoice.SelectedIndex]).ToString();

                // Values are stored exactly as read from the grid; the blank check trimmed them
                // only for testing. Rows are added in grid order, one per row in the range.
                DataRow nRow = m_dtExcel.NewRow();
                nRow["orderNo"] = orderNo;
                nRow["detail_sno"] = detail_sno;
                nRow["delivery"] = deliveryCode;
                nRow["deliverynm"] = deliveryNm;
                nRow["delivery_invoice"] = deliveryInvoice;
                m_dtExcel.Rows.Add(nRow);
            }

            return result;
        }
        #endregion


        #region [Excel Data Import 처리]
        /// <summary>
        /// Returns the first matching code, in code order, for the current key, or an empty string
        /// when the query returns null or finds nothing. IsValidDataType treats an empty result as
        /// an unknown courier.
        /// </summary>
        private string GetDeliveryCode(string _sName)
        {
            string delivery = string.Empty;
            string result = string.Empty;

            DataTable dtTmp = null;
            delivery = "";
            delivery += "SELECT a.code";
            delivery += " FROM godo5_delivery AS a ";
            delivery += " WHERE a.g5_kcode = " + m_sGodo5_Key;
            // The name is escaped with AddSlashes so the value stays inside the SQL string
            // literal.
            delivery += " AND a.name = '" + GVar.Db.AddSlashes(_sName) + "'";
            delivery += " ORDER BY a.code";

            dtTmp = GVar.Db.GetDataTable(delivery, true);
            if (dtTmp == null)
            {
                return result;
            }
            else
            {
                if (dtTmp.Rows.Count > 0)
                {
                    result = dtTmp.Rows[0]["code"].ToString();
                }
            }

            return result;
        }

        /// <summary>
        /// All columns are strings because the values come from grid text and are passed on as
        /// text.
        /// </summary>
        private void SetDeliverEmptyTable()
        {
            m_dtExcel = null;
            m_dtExcel = new DataTable();
            m_dtExcel.Columns.Add(new DataColumn("orderNo", typeof(string)));
            m_dtExcel.Columns.Add(new DataColumn("detail_sno", typeof(string)));
            m_dtExcel.Columns.Add(new DataColumn("deliverynm", typeof(string)));
            m_dtExcel.Columns.Add(new DataColumn("delivery", typeof(string)));
            m_dtExcel.Columns.Add(new DataColumn("delivery_invoice", typeof(string)));
        }

        private bool DataImport()
        {
            int failCnt = 0;
            int successCnt = 0;

            // The progress dialog's maximum is the number of prepared rows, and it advances once
            // per row.
            double excelCnt = m_dtExcel.Rows.Count;

            MjWpfForms.ProgressDialog pd = new MjWpfForms.ProgressDialog();
            pd.Show(this.Owner, "송장등록하기...", excelCnt);

            string sFilter = string.Empty;
            string sErrLine = string.Empty;

            DataRow[] drs;
            foreach (DataRow dr in m_dtExcel.Rows)
            {
                // With selected-orders-only on, a row is sent only when exactly one line of
                // m_dtTable has its order number and detail number; more than one match, or none,
                // is logged without sending. With it off, every row is sent directly.
                if (chkTotalYn.IsChecked == true)
                {
                    // The values go inside quotes in a DataTable.Select filter, for example
                    // orderNo = '123' AND detail_sno = '7'.
                    sFilter = "orderNo = '" + dr["orderNo"].ToString() + "'";
                    sFilter += " AND detail_sno = '" + dr["detail_sno"].ToString() + "'";
                    drs = m_dtTable.Select(sFilter);

                    //필터된 주문번호에 상세 주문번호가 하나만 있을때
                    if (drs.Length == 1)
                    {
                        sErrLine = string.Empty;
                        // On false, sErrLine holds the failure text for the log. Successes are
                        // counted for the closing message.
                        if (ModGodo5.GodoOrderUpdate(m_sPartner_key, m_sApi_key, out sErrLine,"d1",dr["orderNo"].ToString(),dr["detail_sno"].ToString(), dr["delivery"].ToString(), dr["delivery_invoice"].ToString(), false) == false)
                        {
                            // m_fromIndex + failCnt - 1 is the grid handle of the current row.
                            // With a range starting at 3, the first row logs handle 2, which
                            // AddLog shows as row 3.
                            AddLog(ImportErrorType.TRANS, m_fromIndex + failCnt - 1, null, "주문번호[" + dr["orderNo"].ToString() + "], 주문상세번호 [" + dr["detail_sno"].ToString() + "] 오류내역: " + sErrLine);
                        }
                        else
                        {
                            successCnt++;
                        }
                    }
                    else if (drs.Length > 1)
                    {
                        AddLog(ImportErrorType.TRANS, m_fromIndex + failCnt - 1, null, "주문번호[" + dr["orderNo"].ToString() + "], 주문상세번호 [" + dr["detail_sno"].ToString() + "] 동일한 주문건이 여러건이 있어 전송할수 없습니다.");
                    }
                    else
                    {
                        AddLog(ImportErrorType.TRANS, m_fromIndex + failCnt - 1, null, "주문번호[" + dr["orderNo"].ToString() + "], 주문상세번호 [" + dr["detail_sno"].ToString() + "] 주문내역이 없습니다.");
                    }
                }
                else
                {
                    sErrLine = string.Empty;
                    if (ModGodo5.GodoOrderUpdate(m_sPartner_key, m_sApi_key,  out sErrLine,"d1",dr["orderNo"].ToString(),dr["detail_sno"].ToString(), dr["delivery"].ToString(), dr["delivery_invoice"].ToString(), false) == false)
                    {
                        AddLog(ImportErrorType.TRANS, m_fromIndex + failCnt - 1, null, "주문번호[" + dr["orderNo"].ToString() +"], 주문상세번호 [" + dr["detail_sno"].ToString() + "] 오류내역: " + sErrLine);
                    }
                    else
                    {
                        successCnt++;
                    }
                }

                // failCnt grows once per row, whatever the outcome, which is what keeps it in step
                // with the row position used in the log calls.
                failCnt++;
                pd.Increase();
            }

            pd.Close();

            // Only the success count is reported, and rows that were not sent are listed in the
            // log. The method returns true after all rows have been processed.
            MsgBox.ShowInformation(string.Format("{0}행의 송장번호를 성공적으로 등록하였습니다.\n\n등록되지 않은 건은 로그를 확인하시길 바랍니다.",successCnt), Properties.Resources.Str01055);
            return true;
        }
        #endregion
        #endregion
        #endregion
        #endregion
    }
}
