/*
 * Imports courier tracking numbers from an Excel sheet and sends them to Cafe24 as shipping
 * updates, one order line per sheet row. A file path is restored from settings or picked with a
 * dialog, then read over OLE DB: InitExcelSheet lists the sheets, LoadExcelSheet fills
 * dataGridExcel, and FillComboBoxItems offers the column captions to the field-mapping combo
 * boxes. On import, IsValidControls sets the shared row range m_fromIndex/m_toIndex,
 * IsValidExcelData checks blanks and rebuilds m_dtExcel with resolved courier codes, and
 * DataImport posts each row through ModCafe24. Problems are written to the log list, where entries
 * carrying a row and column can jump to the matching grid cell. The public properties m_dtTable,
 * m_sCafe24_Key and m_sShop_No are read while the window loads and imports, so they are set before
 * the window is shown.
 */
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.Properties;
using Microsoft.Win32;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace J3Main
{
    public partial class Cafe24DeliveryImportWindow : Window
    {
        #region ● 전역 변수

        /// <summary>
        /// Per-user settings for this window, keyed by the type name; besides the window layout it
        /// stores the checkbox states and the bulk courier choice, the latter under a key that ends
        /// with m_sCafe24_Key.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// The three grid layout settings use IDs built from the form settings ID plus a suffix, so
        /// each grid keeps its own saved layout.
        /// </summary>
        IConfigManager m_cfgGrid_Main;
        IConfigManager m_cfgGrid_Ord;
        IConfigManager m_cfgGrid_Delivery;

        /// <summary>
        /// Shared instance whose Cafe24OrderUpdate is called once per row that DataImport sends.
        /// </summary>
        ModCafe24    m_modCafe24;  

        /// <summary>
        /// One-based first sheet row to import, set by IsValidRange; loops use m_fromIndex - 1 as
        /// the zero-based grid row, so a range of 3 to 7 visits rows 2 to 6.
        /// </summary>
        int m_fromIndex;
        /// <summary>
        /// One-based last sheet row to import, inclusive; together with m_fromIndex it gives the
        /// row count in the confirmation message (7 - 3 + 1 = 5).
        /// </summary>
        int m_toIndex;

        /// <summary>
        /// When this is null the order group box and chkTotalYn are hidden; otherwise DataImport
        /// can limit sending to rows whose order_id and order_item_code appear here.
        /// </summary>
        public DataTable m_dtTable { get; set; }        //송장등록 가져오기 - 카페24 주문건
        /// <summary>
        /// Rebuilt from scratch by SetDeliverEmptyTable on every validation pass, holding one row
        /// per sheet row in the chosen range, in sheet order.
        /// </summary>
        DataTable m_dtExcel;                            //송장등록 가져오기 - 엑셀건
        /// <summary>
        /// Passed to Cafe24OrderUpdate and used as the suffix of the saved bulk courier setting, so
        /// each value keeps its own courier choice.
        /// </summary>
        public string m_sCafe24_Key { get; set; }       //상점번호
        /// <summary>
        /// Copied into the shop_no column of every row just before that row is sent.
        /// </summary>
        public string m_sShop_No { get; set; }          //상점번호

        #endregion

        #region ● 모델

                // 콤보박스 태그
        private class ComboBoxTag
        {
            /// <summary>
            /// Stored in each mapping combo box's Tag; label comes from the caption of the matching
            /// label control and drives automatic column selection and error text, and field is the
            /// Cafe24 column name for that mapping.
            /// </summary>
            public ComboBoxTag(string _label = "", string _field = "")
            {
                this.label = _label;
                this.field = _field;
            }

            public string label { get; set; } 
            public string field { get; set; } 
        }

         // 리스트뷰 로그
        private class ListViewLog
        {
            public string logDateTime { get; set; }         // 로그날짜
            public string logMessage { get; set; }          // 로그메시지
            public string logExcelRow { get; set; }         // 엑셀행
            public string logExcelColumn { get; set; }      // 엑셀열
            public string logHeaderCaption { get; set; }    // 필드명
            public string logComboBoxLabel { get; set; }    // 콤보박스명

            /// <summary>
            /// General messages have an empty logExcelRow and print only "[time] message"; cell
            /// errors print as "[time] 5, Invoice : message", with the row number and the grid
            /// column caption.
            /// </summary>
            public override string ToString() 
            {
                string strLog = logExcelRow.Equals(string.Empty) ? string.Empty : logExcelRow + ", " + logHeaderCaption + " : ";

                return "[" + logDateTime + "] " + strLog + logMessage;
            }
        }

        // 에러코드 
        private enum ImportErrorType : int
        {
            /// <summary>
            /// The value chooses the message template in the error overload of AddLog;
            /// IsValidBaseData uses DUPLICATION for a blank order number or order detail number and
            /// GAP for a blank courier name, invoice or shipping code.
            /// </summary>
            DUPLICATION = 0,    // 데이터가 없습니다.
            DATA = 1,           // 데이터타입이 다릅니다.
            DELV = 2,           // 택배사명을 찾을수 없습니다.
            TRANS = 3,          // 전송 오류
            GAP = 4,            // 공백여부
        }

        #endregion

        #region ● 초기설정 & 윈도우 이벤트 메서드

        /// <summary>
        /// Only the settings objects and the Cafe24 module are prepared here; the controls are
        /// filled later in Window_Loaded, once the caller has been able to set the public
        /// properties.
        /// </summary>
        public Cafe24DeliveryImportWindow()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid_Main = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Main");
            m_cfgGrid_Ord = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Ord");
            m_cfgGrid_Delivery = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Delivery");

            m_dtTable = null;
            m_dtExcel = null;

            m_modCafe24 = ModCafe24.Instance;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load routine fails, the window closes before any control is filled.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close(); return;
            }

            if (!InitControls()) this.Close();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Runs after the window is first drawn; when InitControls restored a saved file path,
            // the sheet is loaded automatically as if Refresh had been pressed.
            if (txtPath.Text != "")
            { 
                ControlsUtil.PerformClick(this.btnRefresh);
            }   
        }
     
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Saves the window settings and the order and courier grid layouts when the window
            // closes.
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGridOrd.MjSaveLayout();
            dataGridDelivery.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 opens a file and F5 reloads the sheet, each only with no modifier key; marking
            // the key handled stops it from reaching the focused control.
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

        #region ● 컨트롤 이벤트 메서드

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // A successful file choice goes straight on to Refresh, so the new file's sheets are
            // listed and the first one is loaded.
            if (OpenFile())
            {
                ControlsUtil.PerformClick(btnRefresh);
            }     
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // InitExcelSheet refills the sheet list and selects the first entry, but the sheet
            // selection handler ignores a selection with no removed item, so LoadExcelSheet is
            // called here to read the sheet; any failure clears the path, sheet list and mappings.
            Cursor = Cursors.Wait;

            if (!InitExcelSheet())
            {
                ResetControls();
                Cursor = Cursors.Arrow; return;
            }

            if (!LoadExcelSheet())
            {
                ResetControls();
            }

            Cursor = Cursors.Arrow;
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            // The order matters: IsValidControls sets m_fromIndex and m_toIndex, which the
            // confirmation text, IsValidExcelData and DataImport all read afterwards.
            Cursor = Cursors.Wait;

            if (!IsValidControls())
            {
                Cursor = Cursors.Arrow; return;
            }

            // Example: with rows 3 to 7 the prompt reports 7 - 3 + 1 = 5 rows.
            if (MsgBox.ShowYesNo(string.Format("[{0}]행부터 [{1}]행까지 총[{2}]행에 송장번호를 등록하시겠습니까?", m_fromIndex, m_toIndex, m_toIndex - m_fromIndex + 1), "", false) != MessageBoxResult.Yes)
            {
                Cursor = Cursors.Arrow; return;
            }

            AddLog(Properties.Resources.Str04390);

            // Validation has already logged each bad cell, so only a closing log entry and a
            // summary message are added before stopping; nothing is sent.
            if (!IsValidExcelData())
            {
                Cursor = Cursors.Arrow;
                AddLog(Properties.Resources.Str04388);
                MsgBox.ShowInformation(Properties.Resources.Str04385, GMod.GetApplicationProductName());
                return;
            }

            AddLog(Properties.Resources.Str04388);
            AddLog(Properties.Resources.Str04395);        //송장등록 서버전송시작
            // DataImport sends the rows that IsValidDataType just placed in m_dtExcel, so it only
            // runs after both validation steps pass.
            if (!DataImport())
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
            this.Close();
        }

        private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter on an empty path opens the file dialog; with a path present, MyMoveFocus
            // decides whether the key moves focus, and otherwise focus is put back on the path
            // box.
            if (txtPath.Text == string.Empty && e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnOpen);
            }

            if (txtPath.Text != string.Empty && ControlsUtil.MyMoveFocus(sender, e))
            {
                e.Handled = true; return;
            }
            txtPath.Focus();
        }

        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.PerformClick(btnOpen);
        }

        private void cmbSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first selection after the list is refilled has no removed item and is skipped,
            // as is a cleared selection; Refresh loads the sheet itself in that case, so only a
            // switch made by the user reloads here.
            if (e.RemovedItems.Count == 0 || cmbSheet == null || cmbSheet.SelectedItem == null)
            {
                return;
            }
            
            if (!LoadExcelSheet())
            {
                ResetControls(); return;
            }
        }

        private void chkRange_Click(object sender, RoutedEventArgs e)
        {
            // The From and To inputs are editable only while the range box is checked, and
            // IsValidRange reads them only in that state.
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

        private void listViewLog_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    // Enter jumps to the cell named by the selected log entry; Ctrl+A, Ctrl+C and
                    // Ctrl+S act on the selection, and Delete removes selected entries after
                    // confirmation.
                    ExcelCellSelection((ListViewLog)listViewLog.SelectedItem);
                    break;

                case Key.A:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control) listViewLog.SelectAll();
                    break;

                case Key.C:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control) CopyLog(false);
                    break;

                case Key.S:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control) SaveLog(false);
                    break;

                case Key.Delete:
                    DeleteLog(false);
                    break;
            }
        }

        private void listViewLog_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The clicked element's DataContext is a log entry only when an item was hit; a click
            // on empty space leaves selectedLog null and does nothing.
            ListViewLog selectedLog = ((FrameworkElement)e.OriginalSource).DataContext as ListViewLog;

            if (selectedLog != null) ExcelCellSelection(selectedLog);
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

        private void cmbDelivery_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The initial value set by InitDelivery has no removed item and is skipped, so
            // restoring the saved courier does not write it back; a null selection re-saves the
            // stored value, or "-1" if none was stored.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            if (cmbDelivery.SelectedValue != null)
            {
                m_cfgForm.SetValue("일괄택배사선택_" + m_sCafe24_Key, cmbDelivery.SelectedValue.ToString()); 
            }
            else
            {
                m_cfgForm.SetValue("일괄택배사선택_" + m_sCafe24_Key, m_cfgForm.GetValue("일괄택배사선택_" + m_sCafe24_Key, "-1")); 
            } 
        }
        
        private void chkDelivery_Click(object sender, RoutedEventArgs e)
        {
            // Saves the bulk courier mode and swaps the highlight: unchecked highlights the
            // courier-name column mapping, checked highlights the single courier combo used for
            // every row.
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
            // Saves the filter mode; checked sends only rows matching an order in m_dtTable,
            // unchecked sends every row, as the two messages tell the user.
            m_cfgForm.SetValue("선택한주문내역건만", chkTotalYn.IsChecked.ToString());
            if (chkTotalYn.IsChecked == false)
            {
                MessageBox.Show("카페24에 모든 주문건을 비교하여 송장을 등록합니다.", Properties.Resources.Str01055);  //알림
            }
            else
            {
                MessageBox.Show("주문관리에 선택한 주문건에 한해서 송장을 등록합니다.", Properties.Resources.Str01055);  //알림
            }
        }

        #endregion

        #region ● 초기설정 메서드

        private bool InitControls()
        {
            // The courier list is loaded before the checkboxes are restored, so cmbDelivery
            // already holds its items and saved choice when bulk mode is shown.
            InitDataGrid();
            InitComboBox();
            InitDelivery();

            if (m_dtTable == null)
            {
                // Forcing chkTotalYn off when there is no order table keeps DataImport from
                // calling Select on a null m_dtTable.
                grpOrd.Visibility = Visibility.Collapsed;
                this.chkTotalYn.Visibility = Visibility.Collapsed;
                this.chkTotalYn.IsChecked = false;
            }
            else
            {
                // The stored text comes from IsChecked.ToString(), i.e. "True" or "False", which
                // bool.Parse reads back; the default is to filter by selected orders.
                this.chkTotalYn.IsChecked = bool.Parse(m_cfgForm.GetValue("선택한주문내역건만", true.ToString()));  //선택한 주문내역건만
            }

            this.chkDelivery.IsChecked = bool.Parse(m_cfgForm.GetValue("택배사일괄적용", false.ToString()));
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

            // The last file path is restored only if the file still exists; otherwise the saved
            // path is cleared, so Window_ContentRendered does not try to load it.
            string sPath = Settings.Default.ImportExcelPath_Cafe24Delivery;       //송장등록 경로가져오기

            if (File.Exists(sPath))
            {
                this.txtPath.Text = sPath;
            }
            else
            {
                Settings.Default.ImportExcelPath_Cafe24Delivery = string.Empty;   //송장등록 경로저장
                Settings.Default.Save();
            }

            this.chkDelivery.IsChecked = bool.Parse(m_cfgForm.GetValue("택배사일괄적용", false.ToString()));
   
            return true;
        }
        private void InitDataGrid()
        { 
            this.dataGridExcel.SetMjStyle(m_cfgGrid_Main, this, MjDataGrid.MjDataGridStyle.VIEW);
            dataGridOrd.SetMjStyle(m_cfgGrid_Ord, this, MjDataGrid.MjDataGridStyle.VIEW);
            dataGridDelivery.SetMjStyle(m_cfgGrid_Delivery, this, MjDataGrid.MjDataGridStyle.VIEW);   
        }

        private bool InitComboBox()
        {
            try
            {
                // Each mapping combo is tagged with its label caption and the Cafe24 field it
                // fills; SelectComboBoxItem and the error log read the label from this tag.
                cmborderNo.Tag = new ComboBoxTag(lblorderNo.Content.ToString(), "order_id");
                cmbdetail_sno.Tag = new ComboBoxTag(lbldetail_sno.Content.ToString(), "order_item_code");
                cmbDeliveryNM.Tag = new ComboBoxTag(lblDeliveryNM.Content.ToString(), "shipping_company_code");
                cmbDelivery_invoice.Tag = new ComboBoxTag(lblDelivery_invoice.Content.ToString(), "tracking_no");
                cmbShipping_code.Tag = new ComboBoxTag(lblShipping_code.Content.ToString(), "shipping_code");
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
                return false;
            }
            return true;
        }

        private void InitDelivery()
        {
            // Courier names and codes come from the cafe24_delivery table; the code column is
            // aliased to "code" so the combo and the grid bind to the same names.
            string strQuery = "SELECT scode AS code, name FROM cafe24_delivery AS a";
            strQuery += " ORDER BY a.code";
            DataTable dtSource = GVar.Db.GetDataTable(strQuery, true);
            if (dtSource != null)
            {
                // The copy is taken before the "-1" placeholder row is inserted, so the courier
                // grid lists only real couriers while the combo starts with the placeholder.
                DataTable dtWholeSource = dtSource.Copy();
                DataRow drNow = dtSource.NewRow();
                drNow["code"] = "-1"; drNow["name"] = Properties.Resources.Str00581;   //선택
                dtSource.Rows.InsertAt(drNow, 0);
                dtSource.DefaultView.Sort = "code asc";
                cmbDelivery.DisplayMemberPath = "name";
                cmbDelivery.SelectedValuePath = "code";
                cmbDelivery.ItemsSource = dtSource.DefaultView;
                dataGridDelivery.ItemsSource = dtWholeSource;
                // Row count 1 means only the placeholder exists; the saved courier is restored
                // only when at least one real courier was loaded.
                if (dtSource.Rows.Count > 1)
                {
                    cmbDelivery.SelectedValue = m_cfgForm.GetValue("일괄택배사선택_" + m_sCafe24_Key, "-1").ToString();
                }
                else
                {
                    cmbDelivery.SelectedValue = "-1";
                }
            }
        }
       
        #endregion

        #region ● 엑셀파일 불러오기 메서드

        /// <summary>
        /// The dialog starts on the desktop when no path is saved, in the saved file's folder when
        /// that file exists, and in the dialog's default folder after a stale path is cleared.
        /// </summary>
        private bool OpenFile()
        {
            try
            {
                OpenFileDialog dlg = new OpenFileDialog();
                string sPath = Settings.Default.ImportExcelPath_Cafe24Delivery;       //송장등록 경로가져오기

                if (sPath == "")
                {
                    dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
                else if (File.Exists(sPath))
                {
                    dlg.InitialDirectory = Path.GetDirectoryName(sPath);
                }
                else
                {
                    Settings.Default.ImportExcelPath_Cafe24Delivery = string.Empty;   //송장등록 경로저장
                    Settings.Default.Save();
                }

                dlg.DefaultExt = ".xls";
                dlg.Filter = "Excel file|*.xls;*.xlsx;*.xlsm";

                if (dlg.ShowDialog() != true)
                {
                    return false;
                }
                else
                {
                    // The chosen path is saved to settings only after the file is confirmed to
                    // exist, so the next start can restore it.
                    if (!File.Exists(dlg.FileName))
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04393, ""); return false;
                    }

                    this.txtPath.Text = dlg.FileName;       //송장등록 경로보여주기
                    if (this.txtPath.Text != "" || this.txtPath.Text != string.Empty)
                    {
                        Settings.Default.ImportExcelPath_Cafe24Delivery = this.txtPath.Text;   //송장등록 경로저장
                        Settings.Default.Save();
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
                ResetControls(); 
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clears the path, the sheet list, the grid and every mapping combo's items, then updates
        /// the row count so range checks see the empty grid.
        /// </summary>
        private void ResetControls()
        {
            txtPath.Text = string.Empty;
            cmbSheet.Items.Clear();
            dataGridExcel.ItemsSource = null;

            IEnumerable<MjComboBox> cmbs = ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes);
            foreach (MjComboBox cmb in cmbs)
            {
                cmb.ItemsSource = null;
            }
            RefreshDataCount();
            AddLog(Properties.Resources.Str04387);
        }

        /// <summary>
        /// Lists the workbook's sheets over OLE DB, using the table schema, which returns
        /// worksheets and also named ranges as table names.
        /// </summary>
        private bool InitExcelSheet()
        {
            OleDbConnection conn = null;
            DataTable dbSchema;
            try
            {
                if (this.txtPath.Text == null || this.txtPath.Text == string.Empty || !File.Exists(this.txtPath.Text))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04392 + " " + this.txtPath.Text, "");    //존재하지않습니다.
                    return false;
                }

                conn = new OleDbConnection(GMod.GetExcelConnectString(this.txtPath.Text));
                conn.Open();

                dbSchema = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                if (dbSchema == null)
                {
                    conn.Close();
                    MsgBox.ShowInformation(Properties.Resources.Str04391, "");  //존재하지않습니다.
                    return false;
                }

                this.cmbSheet.Items.Clear();
                this.cmbSheet.DisplayMemberPath = "Value";
                this.cmbSheet.SelectedValuePath = "Key";

                List<KeyValuePair<string, string>> liSheets = new List<KeyValuePair<string, string>>();

                for (int i = 0; i < dbSchema.Rows.Count; i++)
                {
                    string sSheetName = dbSchema.Rows[i]["TABLE_NAME"].ToString();
                    // Names such as "'Orders 1$'" split on '$' into "'Orders 1" and "'"; parts
                    // naming the filter or print-title ranges Excel creates are skipped, since
                    // they are not data sheets.
                    string[] arrSheet = sSheetName.Split('$');
                    if (arrSheet.Length > 1)
                    {
                        if (arrSheet[1].Contains("FilterDatabase") || arrSheet[1].Contains("Print_Titles")) continue;
                    }

                    if (arrSheet[0].Contains("DvListSource1") || arrSheet[0].ToUpper().Contains("FILTERDATABASE") || arrSheet[0].ToUpper().Contains("PRINT_TITLES"))
                    {
                        continue;
                    }
                    // Sheets with no data rows are left out. This opens a reader for every sheet
                    // on the same connection and closes it after the check.
                    OleDbDataReader reader = new OleDbCommand("SELECT * FROM [" + dbSchema.Rows[i]["TABLE_NAME"].ToString() + "]", conn).ExecuteReader();
                    bool hasRows = reader.HasRows;
                    reader.Close();
                    if (hasRows)
                    {
                        // The key keeps the full table name so it can be put directly into the
                        // SELECT, while the text shown is the part before '$' with quotes removed,
                        // e.g. "Orders 1".
                        cmbSheet.Items.Add(new KeyValuePair<string, string>(dbSchema.Rows[i]["TABLE_NAME"].ToString(), arrSheet[0].Replace("'", "").Trim()));
                    }
                }
                cmbSheet.SelectedIndex = 0;

                conn.Close();
            }
            catch(System.InvalidOperationException)
            {
                // An InvalidOperationException while opening the file is passed to
                // GVar.SetUpAccessDataBaseX64 instead of being shown as a message, and the refresh
                // fails.
                GVar.SetUpAccessDataBaseX64(); return false;
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, ""); return false;
            }
            finally
            {
                // Runs on every path, including after the explicit Close calls and after an
                // exception.
                if (conn != null)
                {
                    conn.Dispose();
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the whole selected sheet into a new table on a fresh connection, then rebuilds
        /// everything that depends on its columns.
        /// </summary>
        private bool LoadExcelSheet()
        {
            try
            {
                if (!IsValidExcelFile())
                    return false;

                DataTable dtSource = new DataTable();
                using (OleDbConnection conn = new OleDbConnection(GMod.GetExcelConnectString(this.txtPath.Text)))
                {
                    conn.Open();

                    // SelectedValue is the full table name stored as the key in InitExcelSheet,
                    // already ending in '$'.
                    OleDbCommand cmdSelect = new OleDbCommand("SELECT * FROM [" + cmbSheet.SelectedValue.ToString() + "]", conn);
                    OleDbDataAdapter oda = new OleDbDataAdapter();

                    oda.SelectCommand = cmdSelect;

                    oda.Fill(dtSource);
                }

                // The grid is bound before FillComboBoxItems because the combo lists are built
                // from the grid's columns.
                dataGridExcel.ItemsSource = dtSource;
                RefreshDataCount();
                FillComboBoxItems();

                string str = string.Format(Properties.Resources.Str04399, ((KeyValuePair<string, string>)cmbSheet.SelectedItem).Value.ToString());
                AddLog(str);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
                return false;
            }

            return true;
        }
        #endregion

        #region ● UI 함수 (로그, 카운트, 정렬)

        private void RefreshDataCount()
        {
            if (dataGridExcel == null) return;

            // VisibleRowCount is also the upper bound IsValidRange uses, so the count shown is the
            // largest row that can be imported.
            this.txtDataCnt.Text = dataGridExcel.VisibleRowCount.ToString("#,##0");
        }

        /// <summary>
        /// Each mapping combo's list position equals a grid column index: position 0 is "*" (not
        /// mapped) and stands in for column 0, and position n holds the caption of Columns[n]; with
        /// captions A, B, C the list is "*", "B", "C".
        /// </summary>
        private void FillComboBoxItems()
        {
            List<string> columnNames = new List<string>();
            columnNames.Add("*");

            for (int idx = 1; idx < dataGridExcel.Columns.Count; idx++)
            {
                columnNames.Add(dataGridExcel.Columns[idx].HeaderCaption.ToString());
            }

            IEnumerable<MjComboBox> cmbs = ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes);

            foreach (MjComboBox cmb in cmbs)
            {
                if (cmb.Tag != null)
                {
                    cmb.ItemsSource = columnNames;
                    SelectComboBoxItem(cmb);
                }
               
            }
        }

        /// <summary>
        /// Picks the item whose text equals the combo's tag label, or one of two resource-text
        /// pairs checked below; when nothing matches it falls back to index 0, the "*" entry, which
        /// the required-field checks reject.
        /// </summary>
        private void SelectComboBoxItem(ComboBox _cmb)
        {
            if (_cmb == null) return;

            if (_cmb.Tag == null) return;

            for (int i = 0; i < _cmb.Items.Count; i++)
            {
                string item = _cmb.Items[i].ToString();
                string sLabel = string.Empty;
                bool isCheck = false;

                if (item.Contains(Properties.Resources.Str00074) && ((ComboBoxTag)_cmb.Tag).label.Contains(Properties.Resources.Str00711))
                {
                    isCheck = true; sLabel = Properties.Resources.Str00711;
                }

                if (item.ToString().Equals(Properties.Resources.Str01097) && ((ComboBoxTag)_cmb.Tag).label.Contains(Properties.Resources.Str00713))
                {
                    isCheck = true; sLabel = Properties.Resources.Str00713;
                }

                // A resource-text match only counts when the resource label is the whole tag
                // label, not just part of it.
                if (item.Equals(((ComboBoxTag)_cmb.Tag).label) || isCheck && sLabel.Equals(((ComboBoxTag)_cmb.Tag).label))
                {
                    _cmb.SelectedIndex = i; return;
                }
            }

            _cmb.SelectedIndex = 0;
        }

        /// <summary>
        /// The row and column fields are left empty so ToString prints only the time and message
        /// and ExcelCellSelection ignores the entry.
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
                // Scrolls to the newest entry so the latest message stays in view.
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, ""); return;
            }
        }

        /// <summary>
        /// The row index is zero-based and is shown one-based, so grid row 4 is logged as "5";
        /// every type except TRANS reads the combo's tag, so those calls pass a combo.
        /// </summary>
        private void AddLog(ImportErrorType _type, int _rowIndex, MjComboBox _cmb = null, string _sMsg = "")
        {
            try
            {
                String errMessage = string.Empty;
                switch (_type)
                {
                    case ImportErrorType.DUPLICATION:
                        errMessage = string.Format(Properties.Resources.Str04401, ((ComboBoxTag)_cmb.Tag).label); break;       //'{0}' 값이 비어있습니다.
                    case ImportErrorType.DATA:
                        errMessage = string.Format(Properties.Resources.Str04396, ((ComboBoxTag)_cmb.Tag).label); break;   //'{0}' 항목의 데이터 타입이 잘못되었습니다.
                    case ImportErrorType.DELV:
                        errMessage = string.Format("[자료검사 오류] {0} 택배사 코드를 찾을수 없습니다.", ((ComboBoxTag)_cmb.Tag).label); break;
                    case ImportErrorType.GAP:
                        errMessage = string.Format("[자료검사 오류] 엑셀의 {0}이(가) 비어있습니다.", ((ComboBoxTag)_cmb.Tag).label); break;
                    case ImportErrorType.TRANS:
                        errMessage = "[송장전송 오류] " + _sMsg; break;
                }

                ListViewLog log = new ListViewLog();
                log.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                log.logMessage = errMessage;
                log.logExcelRow = (_rowIndex + 1).ToString();
                // The combo's selected index is stored as the column because it equals the grid
                // column index, which lets ExcelCellSelection focus the exact cell.
                log.logExcelColumn = _cmb == null ? string.Empty : _cmb.SelectedIndex.ToString();
                log.logHeaderCaption = _cmb == null ? string.Empty : dataGridExcel.Columns[_cmb.SelectedIndex].HeaderCaption.ToString();
                log.logComboBoxLabel = _cmb == null ? string.Empty : ((ComboBoxTag)_cmb.Tag).label;

                listViewLog.Items.Add(log);
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, ""); return;
            }
        }

        /// <summary>
        /// With _isSelectAll every entry is copied, otherwise only the selected ones, one ToString
        /// line each.
        /// </summary>
        private void CopyLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1) return;
                StringBuilder sbLog = new StringBuilder();

                if (_isSelectAll)
                {
                    foreach (ListViewLog log in listViewLog.Items)
                    {
                        sbLog.AppendLine(log.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog log in listViewLog.SelectedItems)
                    {
                        sbLog.AppendLine(log.ToString());
                    }
                }

                System.Windows.Clipboard.SetText(sbLog.ToString());
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, ""); return;
            }
        }

        private void SaveLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1) return;

                SaveFileDialog dlgSave = new SaveFileDialog();
                dlgSave.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                dlgSave.Title = Properties.Resources.Str04402;
                dlgSave.DefaultExt = ".txt";
                dlgSave.Filter = "Text (*.txt)|*.txt;";

                if (dlgSave.ShowDialog() != true) return;

                // The writer is opened with append set to true, so choosing an existing file adds
                // the lines to its end rather than replacing it.
                StreamWriter writer = new StreamWriter(dlgSave.FileName, true, Encoding.UTF8);
                if (_isSelectAll)
                {
                    foreach (ListViewLog log in listViewLog.Items)
                    {
                        writer.WriteLine(log.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog log in listViewLog.SelectedItems)
                    {
                        writer.WriteLine(log.ToString());
                    }
                }
                writer.Close();
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, ""); return;
            }
        }

        private void DeleteLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1) return;

                if (MsgBox.ShowYesNo(_isSelectAll ? Properties.Resources.Str04404 : Properties.Resources.Str04405, "", false) != MessageBoxResult.Yes)
                    return;

                if (_isSelectAll)
                {
                    listViewLog.Items.Clear();
                }
                else
                {
                    // The selection is copied into an array first, since removing items changes
                    // SelectedItems while it is being enumerated.
                    foreach (object log in listViewLog.SelectedItems.Cast<object>().ToArray())
                    {
                        listViewLog.Items.Remove(log);
                    }
                }

            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, ""); return;
            }
        }

        private void ExcelCellSelection(ListViewLog _log)
        {
            try
            {
                // General messages have no row and cannot be located; a TRANS entry has no column,
                // so column 0 is used.
                if (_log.logExcelRow == string.Empty) return;

                int rowIndex; if (!int.TryParse(_log.logExcelRow, out rowIndex)) return;

                int colIndex; if (!int.TryParse(_log.logExcelColumn, out colIndex)) colIndex = 0;

                if (rowIndex > dataGridExcel.VisibleRowCount || colIndex > dataGridExcel.Columns.Count) return;

                // The logged row number is one-based, so 1 is subtracted to get the grid's row
                // handle.
                dataGridExcel.View.FocusedRowHandle = Convert.ToInt32(rowIndex - 1);
                dataGridExcel.CurrentColumn = dataGridExcel.Columns[colIndex];
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, ""); return;
            }
        }

        #endregion

        #region ● 유효성 검사 메서드

        private bool IsValidControls()
        {
            // IsValidRange must run before anything that reads m_fromIndex or m_toIndex.
            if (!IsValidExcelFile()) return false;
            if (!IsValidRange()) return false;
            if (!IsValidOrdComboBox()) return false;

            return true;
        }

        private bool IsValidExcelFile()
        {
            if (this.txtPath.Text == null || this.txtPath.Text == string.Empty || !File.Exists(this.txtPath.Text))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04392, "");
                return false;
            }

            if (cmbSheet == null || cmbSheet.SelectedItem == null)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04403, "");
                return false;
            }

            return true;
        }

        private bool IsValidRange()
        {
            // Without a range the whole grid is used; an empty grid gives 1 to 0, which shows 0
            // rows in the prompt and leaves the row loops empty.
            if (chkRange.IsChecked == null || chkRange.IsChecked == false)
            {
                m_fromIndex = 1;
                m_toIndex = dataGridExcel.VisibleRowCount;
                return true;
            }

            // Example with 10 rows: From 8 and To 5 both pass the bounds checks but fail the order
            // check.
            m_fromIndex = (int)txtFrom.Value;
            m_toIndex = (int)txtTo.Value;

            if (m_fromIndex < 1 || m_fromIndex > dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04406, ""); return false;
            }
            if (m_toIndex < 1 || m_toIndex > dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04409, ""); return false;
            }
            if (m_fromIndex > m_toIndex)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04410, ""); return false;
            }

            return true;
        }

        private bool IsValidOrdComboBox()
        {
            // Without bulk mode each row needs a courier-name column; with it, a real courier must
            // be picked, as "-1" is the placeholder.
            if (chkDelivery.IsChecked == false && cmbDeliveryNM.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("[택배사일괄적용]이 아닌경우\n\n택배사명은 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.", ""); return false;
            }
            if (chkDelivery.IsChecked == true && (cmbDelivery.SelectedValue == null || cmbDelivery.SelectedValue.ToString() == "-1"))
            {
                MsgBox.ShowInformation("[택배사일괄적용]시 택배사를 선택하여 주십시오.", ""); cmbDelivery.Focus(); return false;
            }
            // Index 0 is the "*" entry, so each required field must be mapped to a real column.
            if (cmborderNo.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("[주문번호]는 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.", ""); cmborderNo.Focus(); return false;
            }
            if (cmbdetail_sno.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("[주문상세번호]는 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.", ""); cmbdetail_sno.Focus(); return false;
            }
            if (cmbDelivery_invoice.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("송장번호는 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.", ""); cmbDelivery_invoice.Focus(); return false;
            }
            if (cmbShipping_code.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("배송번호는 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.", ""); cmbShipping_code.Focus(); return false;
            }
            return true;
        }

        private bool IsValidExcelData()
        {
            // Blank checks run first; if they fail, IsValidDataType is not called and m_dtExcel is
            // not rebuilt.
            if (!IsValidBaseData()) return false;
            if (!IsValidDataType()) return false;
            return true;
        }

        private bool IsValidBaseData()
        {
            bool bIsValid = true;
            // Every row in the range is checked and every blank mapped cell is logged, so the log
            // lists all problems at once instead of stopping at the first.
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                if (chkDelivery.IsChecked == false && dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbDeliveryNM.SelectedIndex]).ToString().TrimEnd(null).Equals(string.Empty)) 
                {
                    bIsValid = false; AddLog(ImportErrorType.GAP, i, cmbDeliveryNM);
                }
                if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmborderNo.SelectedIndex]).ToString().TrimEnd(null).Equals(string.Empty))
                {
                    bIsValid = false; AddLog(ImportErrorType.DUPLICATION, i, cmborderNo);
                }
                if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbdetail_sno.SelectedIndex]).ToString().TrimEnd(null).Equals(string.Empty))
                {
                    bIsValid = false; AddLog(ImportErrorType.DUPLICATION, i, cmbdetail_sno);
                }
                if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbDelivery_invoice.SelectedIndex]).ToString().TrimEnd(null).Equals(string.Empty))
                {
                    bIsValid = false; AddLog(ImportErrorType.GAP, i, cmbDelivery_invoice);
                }
                if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbShipping_code.SelectedIndex]).ToString().TrimEnd(null).Equals(string.Empty))
                {
                    bIsValid = false; AddLog(ImportErrorType.GAP, i, cmbShipping_code);
                }
            }
            return bIsValid;
        }

        private bool IsValidDataType()
        {
            bool bIsValid = true;
            string sName = string.Empty;
            string sOrderNo = string.Empty; string sdetailsno = string.Empty; string sDelCode = string.Empty; string sDelName = string.Empty; string sInvoice = string.Empty;
            // Rows are appended to m_dtExcel in sheet order, which lets DataImport rebuild each
            // row's grid index from m_fromIndex and its position.
            int iStart = m_fromIndex - 1;
            SetDeliverEmptyTable();
            for (int i = iStart; i < m_toIndex; i++)
            {
                sOrderNo = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmborderNo.SelectedIndex]).ToString();
                sdetailsno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbdetail_sno.SelectedIndex]).ToString();
                if (chkDelivery.IsChecked == false)
                {
                    sName = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbDeliveryNM.SelectedIndex]).ToString();
                    sDelName = sName;
                    // An unknown courier name is logged and the import is stopped by the false
                    // result, but the row is still added with an empty code.
                    sDelCode = GetDeliveryCode(sName);
                    if (sDelCode == "")
                    {
                        bIsValid = false; AddLog(ImportErrorType.DELV, i, cmbDeliveryNM);
                    }
                }
                else
                {
                    // In bulk mode every row gets the courier code chosen in cmbDelivery.
                    sDelCode = cmbDelivery.SelectedValue.ToString();
                    sName = cmbDelivery.Text;
                }
                sInvoice = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbDelivery_invoice.SelectedIndex]).ToString();

                DataRow dtRow = m_dtExcel.NewRow();
                dtRow["order_id"] = sOrderNo;
                dtRow["order_item_code"] = sdetailsno;
                dtRow["shipping_company_code"] = sDelCode;
                dtRow["shipping_company_name"] = sDelName;
                dtRow["tracking_no"] = sInvoice;            //송장번호
                dtRow["shipping_code"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbShipping_code.SelectedIndex]).ToString();     //배송번호

                m_dtExcel.Rows.Add(dtRow);
            }
            return bIsValid;
        }

        /// <summary>
        /// Looks up a courier code by exact name match and returns the first row by code order; it
        /// returns an empty string when the query fails or finds nothing, which the caller treats
        /// as unknown.
        /// </summary>
        private string GetDeliveryCode(string _sName)
        {
            string strCode = string.Empty;
            string strQuery = string.Empty;
            DataTable dtMaster = null;

            strQuery = "";
            strQuery += "SELECT a.scode AS code";
            strQuery += " FROM cafe24_delivery AS a ";
            // The name is escaped with AddSlashes so a courier name from the sheet cannot end
            // the SQL literal.
            strQuery += " WHERE a.name = '" + GVar.Db.AddSlashes(_sName) + "'"; 
            strQuery += " ORDER BY a.code";

            dtMaster = GVar.Db.GetDataTable(strQuery, true);
            if (dtMaster == null)
            {
                return strCode;
            }
            
            if (dtMaster.Rows.Count > 0)
            {
                strCode = dtMaster.Rows[0]["code"].ToString();
            }

            return strCode;
        }

        /// <summary>
        /// The column names match the keys DataImport reads; shop_no stays empty here and is filled
        /// just before each row is sent.
        /// </summary>
        private void SetDeliverEmptyTable()
        {
            m_dtExcel = null;
            m_dtExcel = new DataTable();
            m_dtExcel.Columns.Add(new DataColumn("shop_no", typeof(string)));   
            m_dtExcel.Columns.Add(new DataColumn("order_id", typeof(string)));   
            m_dtExcel.Columns.Add(new DataColumn("order_item_code", typeof(string)));   
            m_dtExcel.Columns.Add(new DataColumn("shipping_company_name", typeof(string)));  
            m_dtExcel.Columns.Add(new DataColumn("shipping_company_code", typeof(string)));   
            m_dtExcel.Columns.Add(new DataColumn("tracking_no", typeof(string)));
            m_dtExcel.Columns.Add(new DataColumn("shipping_code", typeof(string)));
        }

        #endregion

        #region ● 데이터 전송처리 메서드

        private bool DataImport()
        {
            int iImportRowsCount = 0;
            int iSuccessCount = 0;
            
            // The number of rows to send becomes the progress dialog's maximum, and Increase is
            // called once per row.
            double d = m_dtExcel.Rows.Count;

            ProgressDialog pDlg = new ProgressDialog();

            pDlg.Show(this.Owner, "송장등록하기...", d);
            foreach(DataRow dr in m_dtExcel.Rows )
            {
                dr["shop_no"] = m_sShop_No;

                // In filter mode a row is sent only when exactly one row of m_dtTable has the same
                // order_id and order_item_code; zero or several matches are logged and skipped.
                if (chkTotalYn.IsChecked == true) //선택한주문내역건만
                {
                    string sFilter = "order_id = '" + dr["order_id"].ToString() + "'";
                    sFilter += " AND order_item_code = '" + dr["order_item_code"].ToString() + "'";
                    DataRow[] dataRow = m_dtTable.Select(sFilter);
                    if (dataRow.Length == 1)
                    {
                        string sErrMsg = string.Empty;
                        if (!m_modCafe24.Cafe24OrderUpdate(out sErrMsg, "shipping", m_sCafe24_Key,
                            dr["order_id"].ToString(), dr["tracking_no"].ToString(), dr["order_item_code"].ToString(),
                            dr["shipping_code"].ToString(), dr["shipping_company_code"].ToString(), false)) 
                        {
                            // m_fromIndex + iImportRowsCount - 1 is the row's zero-based grid
                            // index; with a range starting at 3, the second row (count 1) is
                            // logged as row 4.
                            AddLog(ImportErrorType.TRANS, m_fromIndex + iImportRowsCount - 1, null, "주문번호[" + dr["order_id"].ToString() + "], 주문상세번호 [" + dr["order_item_code"].ToString() + "] 오류내역: " + sErrMsg);
                        }
                        else
                        {
                            iSuccessCount++;
                        }
                    }
                    else if (dataRow.Length > 1)
                    {
                        AddLog(ImportErrorType.TRANS, m_fromIndex + iImportRowsCount - 1, null, "주문번호[" + dr["order_id"].ToString() + "], 주문상세번호 [" + dr["order_item_code"].ToString() + "] 동일한 주문건이 여러건이 있어 전송할수 없습니다.");
                    }
                    else
                    {
                        AddLog(ImportErrorType.TRANS, m_fromIndex + iImportRowsCount - 1, null, "주문번호[" + dr["order_id"].ToString() + "], 주문상세번호 [" + dr["order_item_code"].ToString() + "] 주문내역이 없습니다.");
                    }
                }
                else
                {
                    string sErrMsg = string.Empty;
                    if (!m_modCafe24.Cafe24OrderUpdate(out sErrMsg, "shipping", m_sCafe24_Key,
                        dr["order_id"].ToString(), dr["tracking_no"].ToString(), dr["order_item_code"].ToString(),
                        dr["shipping_code"].ToString(), dr["shipping_company_code"].ToString(), false)) 
                    {
                        AddLog(ImportErrorType.TRANS, m_fromIndex + iImportRowsCount - 1, null, "주문번호[" + dr["order_id"].ToString() + "], 주문상세번호 [" + dr["order_item_code"].ToString() + "] 오류내역: " + sErrMsg);
                    }
                    else
                    {
                        iSuccessCount++;
                    }
                }

                // The counter goes up for every row, sent or skipped, so the row numbers in the
                // log stay in line with the sheet.
                iImportRowsCount = iImportRowsCount + 1;
                pDlg.Increase();
            }

            pDlg.Close();

            // Only successes are counted here; skipped and failed rows appear in the log instead.
            MsgBox.ShowInformation(string.Format("{0}행의 송장번호를 성공적으로 등록하였습니다.\n\n{1}", iSuccessCount, "등록되지 않은 건은 로그를 확인하시길 바랍니다."), J3Main.Properties.Resources.Str01055);

            return true;
        }
        #endregion
    }
}
