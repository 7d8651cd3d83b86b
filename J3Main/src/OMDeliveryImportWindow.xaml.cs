/*
 * Imports courier invoices from an Excel sheet read through OleDb and uploads them to the Naver,
 * 11st or Coupang module, chosen by i_SiteCateKey (1, 3 or 6). The caller assigns the public
 * properties after construction and before the window loads, because Window_Loaded runs
 * InitControls, which renames the order table's columns, tags the field combos and loads the
 * market's courier and delivery method code lists. A refresh reads the sheet list, loads the
 * chosen sheet into dataGridExcel and maps its headers onto the field combos. An import checks the
 * controls and the range, validates each row while building m_dtExcel, then hands m_dtExcel to the
 * market's upload method. Every problem is written to listViewLog, and an entry's row and column
 * let the user jump back to the sheet cell.
 */
using DevExpress.Xpf.DocumentViewer;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using Microsoft.Win32;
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
using System.Windows.Media.Imaging;

namespace J3Main
{
    public partial class OMDeliveryImportWindow : Window
    {
        #region 변수
        /// <summary>Environment Configs</summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Layout configs for the sheet grid, the order grid and the two reference code grids. Each
        /// is named from the form config's ID plus a suffix, so each grid keeps its own saved
        /// layout.
        /// </summary>
        private IConfigManager m_cfgGrid_Main;
        private IConfigManager m_cfgGrid_Ord;
        private IConfigManager m_cfgGrid_Delivery;
        private IConfigManager m_cfgGrid_Delivery_Method;
        /// <summary>
        /// Shared market API instances taken from each module's Instance property. Only the one
        /// that matches i_SiteCateKey is called during validation or upload.
        /// </summary>
        private BaseClasses.ModNaverMarketApi m_modNaverApi;
        private BaseClasses.Mod11STMarketApi m_mod11stApi;
        private BaseClasses.ModCoupangWingMarketApi m_modCoupangApi;
        /// <summary>
        /// Bounds of the sheet rows to import, 1-based and inclusive. IsValidRange sets them at the
        /// start of every import, and the validators, the row loops and the log row arithmetic in
        /// the upload methods all read them.
        /// </summary>
        private int m_fromIndex;
        private int m_toIndex;
        /// <summary>
        /// Normalized rows built by IsValidDataType, one per sheet row in range and in sheet order.
        /// The DataImport methods send from this table. It stays null until the first import
        /// reaches that validation step.
        /// </summary>
        private DataTable m_dtExcel;
        /// <summary>
        /// Maps Coupang receipt status codes to display labels. Only InitSpread_Coupang fills it,
        /// so only the Coupang validation paths may read it.
        /// </summary>
        private Dictionary<string, string> dicCoupangReceiptStatus;
        #endregion

        #region 공용 속성
        /// <summary>
        /// Order rows passed in by the caller. InitControls renames their market-specific columns
        /// to shared names and binds them to the order grid. When this is null, the order panel and
        /// the selected-only option are hidden.
        /// </summary>
        public DataTable m_dtTable { get; set; }
        /// <summary>
        /// Passed unchanged to every market API call and order search made by this window.
        /// </summary>
        public int i_OmKey { get; set; }
        /// <summary>
        /// Selects the market. The values 1, 3 and 6 each choose their own code categories, column
        /// renames, required fields, checks and upload method. Any other value matches none of
        /// those switch cases.
        /// </summary>
        public int i_SiteCateKey { get; set; }
        public int i_Ocode { get; set; }
        /// <summary>
        /// Read only in DataImport_11st, where its key2 column is passed to the 11st order search
        /// for each sheet row.
        /// </summary>
        public DataRow dr_11st_Key { get; set; }
        /// <summary>
        /// Coupang split-shipping mode. It changes which combos get tags, which columns are
        /// required, which row checks run and how invoice rows are built. Every use sits inside a
        /// market 6 branch, so it has no effect for the other markets.
        /// </summary>
        public bool bIsSplit { get; set; }
        #endregion

        /// <summary>
        /// Only configs and API instances are set here. The public properties are first read in
        /// Window_Loaded, so the caller can assign them between construction and showing the
        /// window.
        /// </summary>
        public OMDeliveryImportWindow()
        {
            InitializeComponent();

            #region 환경 설정 정보 가져오기
            // The form config's ID is the prefix for the four grid config names built below.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid_Main = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Main");
            m_cfgGrid_Ord = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Ord");
            m_cfgGrid_Delivery = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Delivery");
            m_cfgGrid_Delivery_Method = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Delivery_Method");
            #endregion

            // m_dtTable is reset here, so a caller must assign it after calling the constructor,
            // not before.
            m_dtTable = null;
            m_dtExcel = null;
            m_modNaverApi = BaseClasses.ModNaverMarketApi.Instance;
            m_mod11stApi = BaseClasses.Mod11STMarketApi.Instance;
            m_modCoupangApi = BaseClasses.ModCoupangWingMarketApi.Instance;
        }

        #region 자료구조
        /// <summary>
        /// One log entry. Row-level import errors carry a 1-based sheet row and the mapped combo's
        /// index as their column, and ExcelCellSelection uses these to focus the sheet cell.
        /// General messages leave those fields empty.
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
                // General messages have no row, so no cell location is printed for them.
                string str = logExcelRow.Equals(string.Empty) ? string.Empty : logExcelRow + ", " + logHeaderCaption + " : ";
                return "[" + logDateTime + "] " + str + logMessage;
            }
        }

        /// <summary>
        /// Kinds of row-level error. The AddLog overload turns each kind into its message text and
        /// records the row and the combo it concerns.
        /// </summary>
        private enum ImportErrorType
        {
            DUPLICATION = 0,
            DATA = 1,
            DELV = 2,
            DELV_METHOD = 3,
            TRANS = 4,
            GAP = 5,
            DELV_NO = 6,
            ORD_NO = 7,
            OPTION_ID = 8,
            SPLIT_SHIPPING = 9,
            PRE_SPLIT_SHIPPED = 10
        }

        /// <summary>
        /// Stored on each field combo's Tag. The label is compared with sheet headers by
        /// SelectComboBoxItem and appears in log messages. A combo without a tag gets no items in
        /// FillComboBoxItems and cannot be mapped.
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
        #endregion

        #region Window events (로드, 리사이즈, 종료 등)

        /// <summary>
        /// The common load step runs first. If it fails, or InitControls fails, the window closes
        /// before any sheet is read.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            if (!InitControls()) { this.Close(); }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // A path restored from settings loads the sheet as soon as the window is shown.
            if (txtPath.Text != "")
            {
                ControlsUtil.PerformClick(btnRefresh);
            }
        }

        /// <summary>
        /// Saves the form settings and the layouts of the order grid and the two reference grids.
        /// The sheet grid's layout is not saved here.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGridOrd.MjSaveLayout();
            dataGridDelivery.MjSaveLayout();
            dataGridDeliveryMethod.MjSaveLayout();
        }

        /// <summary>
        /// F2 opens a file and F5 reloads the sheet, but only when no modifier key is held. Other
        /// keys and other modifier combinations pass through unhandled.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers.Equals(ModifierKeys.None))
                    {
                        ControlsUtil.PerformClick(btnOpen);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers.Equals(ModifierKeys.None))
                    {
                        ControlsUtil.PerformClick(btnRefresh);
                        e.Handled = true;
                    }
                    break;
            }
        }
        
        /// <summary>
        /// A refresh runs only when a file was actually chosen and still exists.
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            if (OpenFile()) { ControlsUtil.PerformClick(btnRefresh); }
        }
        
        /// <summary>
        /// The sheet list is read first, then the selected sheet is loaded. A failure at either
        /// step calls ResetControls, which clears the path, the sheet list, the grid and the field
        /// combos, so nothing half-loaded stays mapped.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;

            if (!InitExcelSheet()) 
            { 
                ResetControls();
                this.Cursor = Cursors.Arrow;
                return; 
            }

            if (!LoadExcelSheet()) { ResetControls(); }
            this.Cursor = Cursors.Arrow;
        }

        // 엑셀 주문 내역 송장번호 업로드.
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            // The steps run in a fixed order: control and range checks, confirmation, row
            // validation, then upload. IsValidExcelData also builds m_dtExcel, so an upload only
            // ever runs after a full, passing validation of the same range.
            this.Cursor = Cursors.Wait;

            if (!IsValidControls()) 
            { 
                this.Cursor = Cursors.Arrow;
                return; 
            }

            // The row count is to - from + 1, so a range of 3 to 5 reports 3 rows.
            if (MsgBox.ShowYesNo(string.Format("[{0}]행부터 [{1}]행까지 총[{2}]행에 송장번호를 등록하시겠습니까?", m_fromIndex, m_toIndex, m_toIndex - m_fromIndex + 1)) != MessageBoxResult.Yes)
            { 
                this.Cursor = Cursors.Arrow;
                return; 
            }

            AddLog(Properties.Resources.Str04390);
            if (!IsValidExcelData()) 
            { 
                this.Cursor = Cursors.Arrow;
                AddLog(Properties.Resources.Str04388);
                MsgBox.ShowInformation(Properties.Resources.Str04385, GMod.GetApplicationProductName());
                return; 
            }
            AddLog(Properties.Resources.Str04388);

            AddLog(Properties.Resources.Str04395);
            // DataImportMain returns false only when an 11st order lookup comes back empty. Other
            // failed rows are logged inside the upload methods, which still return true.
            if (!DataImportMain(i_SiteCateKey))
            {
                this.Cursor = Cursors.Arrow;
                AddLog(Properties.Resources.Str04386);
                MsgBox.ShowInformation(Properties.Resources.Str04394, GMod.GetApplicationProductName());
            }

            this.Cursor = Cursors.Arrow;
            // This closing log entry is added on both the success and the failure path of the
            // upload.
            AddLog(Properties.Resources.Str04389);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// With an empty path, Enter opens the file dialog. With text present, MyMoveFocus decides
        /// whether the key moves focus and marks it handled. Otherwise focus is put back on the
        /// path box.
        /// </summary>
        private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (txtPath.Text.Equals(string.Empty) && e.Key == System.Windows.Input.Key.Return) { ControlsUtil.PerformClick(btnOpen); }
            if (!txtPath.Text.Equals(string.Empty) && ControlsUtil.MyMoveFocus(sender, e, true))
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

        private void cmbSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            #region 유효성 검사
            // The first selection, made by InitExcelSheet setting SelectedIndex, has no removed
            // items and is skipped here. btnRefresh_Click loads the sheet itself, so the sheet is
            // not loaded twice.
            if (e.RemovedItems.Count == 0) { return; }
            if (cmbSheet == null || cmbSheet.SelectedItem == null) { return; }
            #endregion

            // A failed load after the user picks another sheet clears all controls, the same as a
            // failed refresh.
            if (!LoadExcelSheet()) { ResetControls(); return; }

        }

        /// <summary>
        /// The range boxes can be edited only while range mode is on. IsValidRange ignores their
        /// values when range mode is off.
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
        #endregion

        #region Log Events
        /// <summary>
        /// The three buttons act on every entry, while the context menu items and the list's keys
        /// act only on the selected entries.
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
        
        private void listViewLog_KeyDown(object sender, KeyEventArgs e)
        {
            // 로그 출력 영역에서 
            //Ctrl+C : 로그 내용 복사
            //Ctrl+S : 로그 내용 파일로 저장
            //Del : 선택된 로그 항목 삭제
            switch (e.Key)
            {
                // Enter jumps to the sheet cell recorded in the selected entry, the same as a
                // double-click.
                case Key.Enter:
                    ExcelCellSelection((ListViewLog)listViewLog.SelectedItem);
                    break;
                case Key.A: if (e.KeyboardDevice.Modifiers == ModifierKeys.Control) { listViewLog.SelectAll(); } break;
                case Key.C: if (e.KeyboardDevice.Modifiers == ModifierKeys.Control) { CopyLog(false); } break;
                case Key.S: if (e.KeyboardDevice.Modifiers == ModifierKeys.Control) { SaveLog(false); } break;
                case Key.Delete: DeleteLog(false); break;
            }
        }

        private void listViewLog_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The entry is taken from the clicked element's DataContext, so a double-click on
            // empty space in the list does nothing.
            ListViewLog selectdLog = ((FrameworkElement)e.OriginalSource).DataContext as ListViewLog;
            if (selectdLog != null) { ExcelCellSelection(selectdLog); }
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
        
        #region cmbDeliveryNM, cmbDeliveryMethod, ChkDelivery, ChkDeliveryMethod
        private void cmbDelivery_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            #region 유효성 검사
            // The initial restore from config has no removed items, so it does not write the same
            // value back.
            if (e.RemovedItems.Count == 0) { return; }
            #endregion

            if (cmbDelivery.SelectedValue != null)
            {
                // The courier choice is stored under a key that ends with the market number, so
                // each market restores its own bulk courier.
                m_cfgForm.SetValue("오픈마켓일괄택배사선택_" + i_SiteCateKey.ToString(), cmbDelivery.SelectedValue.ToString());
            }
            else
            {
                // A cleared selection keeps the previously stored code instead of overwriting it.
                m_cfgForm.SetValue("오픈마켓일괄택배사선택_" + i_SiteCateKey.ToString(), m_cfgForm.GetValue("오픈마켓일괄택배사선택_" + i_SiteCateKey.ToString(), "-1"));
            }
        }

        /// <summary>
        /// The bulk-courier flag is stored under a single key, so the setting is shared by all
        /// markets.
        /// </summary>
        private void chkDelivery_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("오픈마켓택배사일괄적용", chkDelivery.IsChecked.ToString());
        }

        private void cmbDeliveryMethod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            #region 유효성 검사
            if (e.RemovedItems.Count == 0) { return; }
            #endregion

            if (cmbDeliveryMethod.SelectedValue != null)
            {
                // Stored per market in the same way as the bulk courier choice.
                m_cfgForm.SetValue("오픈마켓일괄배송방법선택_" + i_SiteCateKey.ToString(), cmbDeliveryMethod.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("오픈마켓일괄배송방법선택_" + i_SiteCateKey.ToString(), m_cfgForm.GetValue("오픈마켓일괄배송방법선택_" + i_SiteCateKey.ToString(), "-1"));
            }
        }

        /// <summary>
        /// Swaps which label image is highlighted. The sheet column label is highlighted when bulk
        /// mode is off, and the bulk combo label when it is on.
        /// </summary>
        private void chkDeliveryMethod_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("오픈마켓배송방법일괄적용", chkDeliveryMethod.IsChecked.ToString());
            if (chkDeliveryMethod.IsChecked == false) 
            {
                ImgDelivery_method.Source = new BitmapImage(new Uri(@"/Images/라벨_강조.png", UriKind.Relative));
                ImgDeliveryMethod.Source = new BitmapImage(new Uri(@"/Images/라벨_기본.png", UriKind.Relative));
            }
            else
            {
                ImgDelivery_method.Source = new BitmapImage(new Uri(@"/Images/라벨_기본.png", UriKind.Relative));
                ImgDeliveryMethod.Source = new BitmapImage(new Uri(@"/Images/라벨_강조.png", UriKind.Relative));
            }
        }
        /// <summary>
        /// The flag decides whether validation and upload filter sheet orders against m_dtTable.
        /// The message box tells the user which of the two modes is now active.
        /// </summary>
        private void chkTotalYn_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("선택한주문내역건만", chkTotalYn.IsChecked.ToString());
            if (chkTotalYn.IsChecked == false)
            {
                System.Windows.MessageBox.Show("오픈마켓 모든 주문건을 비교하여 송장을 등록합니다.", Properties.Resources.Str01055);
            }
            else
            {
                System.Windows.MessageBox.Show("주문관리에 선택한 주문건에 한해서 송장을 등록합니다.", Properties.Resources.Str01055);
            }
        }
        #endregion

        #region 메소드 ###########################################################\
        /// <summary>최초 모듈 구동시 컨트롤 객체들을 초기화한다.</summary>
        private bool InitControls()
        {
            // Combo tags must exist before any sheet load, because FillComboBoxItems fills only
            // combos that have a tag.
            InitDataGrid();
            InitComboBox();
            // InitSpread_Main fills the bulk courier and method combos and restores their saved
            // choices. Their SelectionChanged handlers see no removed items on that first
            // selection and write nothing back.
            InitSpread_Main();

            // Without an order table passed in, there is nothing to restrict to. The "selected
            // orders only" option is hidden and forced off.
            if (m_dtTable == null) 
            {
                grpOrd.Visibility = Visibility.Collapsed;
                chkTotalYn.Visibility= Visibility.Collapsed;
                chkTotalYn.IsChecked = false;
            }
            else { chkTotalYn.IsChecked = bool.Parse(m_cfgForm.GetValue("선택한주문내역건만", true.ToString())); }
            
            // The highlighted label marks where the courier comes from: the sheet column when bulk
            // mode is off, the bulk combo when it is on.
            chkDelivery.IsChecked = bool.Parse(m_cfgForm.GetValue("오픈마켓택배사일괄적용", false.ToString()));
            if (chkDelivery.IsChecked == false)
            {
                ImgDeliveryNM.Source = new BitmapImage(new Uri(@"/Images/라벨_강조.png", UriKind.Relative));
                ImgDelivery.Source = new BitmapImage(new Uri(@"/Images/라벨_기본.png", UriKind.Relative));
            }
            else {
                ImgDeliveryNM.Source = new BitmapImage(new Uri(@"/Images/라벨_기본.png", UriKind.Relative));
                ImgDelivery.Source = new BitmapImage(new Uri(@"/Images/라벨_강조.png", UriKind.Relative));
            }

            chkDeliveryMethod.IsChecked = bool.Parse(m_cfgForm.GetValue("오픈마켓배송방법일괄적용", false.ToString()));
            if (chkDeliveryMethod.IsChecked == false)
            {
                ImgDelivery_method.Source = new BitmapImage(new Uri(@"/Images/라벨_강조.png", UriKind.Relative));
                ImgDeliveryMethod.Source = new BitmapImage(new Uri(@"/Images/라벨_기본.png", UriKind.Relative));
            }
            else
            {
                ImgDelivery_method.Source = new BitmapImage(new Uri(@"/Images/라벨_기본.png", UriKind.Relative));
                ImgDeliveryMethod.Source = new BitmapImage(new Uri(@"/Images/라벨_강조.png", UriKind.Relative));
            }

            // The market columns are renamed before the table is bound, so the grid and the later
            // orderNo filters see the shared column names.
            SetGridOrderColumn();
            dataGridOrd.ItemsSource = m_dtTable;

            string sExcelFilePath = Properties.Settings.Default.ImportExcelPath_OpenMarketDelivery;
            // A saved path that no longer exists is cleared, so the next open dialog does not
            // start from it.
            if (File.Exists(sExcelFilePath)) { txtPath.Text = sExcelFilePath; }
            else
            {
                Properties.Settings.Default.ImportExcelPath_OpenMarketDelivery = string.Empty;
                Properties.Settings.Default.Save();
            }

            chkDelivery.IsChecked = bool.Parse(m_cfgForm.GetValue("오픈마켓택배사일괄적용", false.ToString()));
            chkDeliveryMethod.IsChecked = bool.Parse(m_cfgForm.GetValue("오픈마켓배송방법일괄적용", false.ToString()));

            return true;
        }

        /// <summary>GridConfigs 에 설정된 파일명 기반으로 DataGrid 을 초기화한다.</summary>
        private void InitDataGrid()
        {
            // Each grid gets its style and saved layout from its own config object.
            dataGridExcel.SetMjStyle(this.m_cfgGrid_Main, this);
            dataGridOrd.SetMjStyle(this.m_cfgGrid_Ord, this);
            dataGridDelivery.SetMjStyle(this.m_cfgGrid_Delivery, this);
            dataGridDeliveryMethod.SetMjStyle(this.m_cfgGrid_Delivery_Method, this);

            // The 11st delivery number column is shown because IsValidDataType reads dlvNo from
            // m_dtTable.
            if (i_SiteCateKey == 3) { dataGridOrd.Columns.Add(new DevExpress.Xpf.Grid.GridColumn { Header = "배송방법", FieldName = "dlvNo" }); }
        }

        // 필드 콤보박스 초기화.
        private bool InitComboBox()
        {
            try
            {
                // Only Coupang highlights the courier name label here. In split mode the invoice
                // and date combos are narrowed, their help buttons and two extra layout rows
                // appear, and the three Coupang-only combos are tagged. Outside split mode those
                // three stay untagged and receive no items, and the date picker is hidden.
                if (i_SiteCateKey == 6) {
                    ImgDeliveryNM.Source = new BitmapImage(new Uri(@"/Images/라벨_강조.png", UriKind.Relative));

                    if (bIsSplit)
                    {
                        ImgDelivery_invoice.Source = new BitmapImage(new Uri(@"/Images/라벨_기본.png", UriKind.Relative));
                        ImgDelivery_date.Source = new BitmapImage(new Uri(@"/Images/라벨_기본.png", UriKind.Relative));
                        lblDelivery_date.Content = "출고예정일";
                        cmbDelivery_invoice.Width = 90;
                        cmbDelivery_date.Width = 90;
                        btnHelpDelivery_invoice.Visibility = Visibility.Visible;
                        btnHelpDelivery_date.Visibility = Visibility.Visible;

                        rdCoupang1.Height = new GridLength(30);
                        rdCoupang2.Height = new GridLength(30);
                        
                        cmbOptionId.Tag = new ComboBoxTag(lblOptionId.Content.ToString(), "optionId");
                        cmbSplitShipping.Tag = new ComboBoxTag(lblSplitShipping.Content.ToString(), "splitShipping");
                        cmbPreSplitShipped.Tag = new ComboBoxTag(lblPreSplitShipped.Content.ToString(), "preSplitShipped");
                    }
                    else { dpDelivery_date.Visibility = Visibility.Collapsed; }
                    /// 분리배송 시 쿠팡에서는 송장번호 또는 배송일자중 한개가 있으면 됌
                }

                // These five shared fields are tagged for every market. Their labels are the
                // on-screen label text, which SelectComboBoxItem compares with the sheet headers.
                cmborderNo.Tag = new ComboBoxTag(lblorderNo.Content.ToString(), "orderNo");
                cmbDeliveryNM.Tag = new ComboBoxTag(lblDeliveryNM.Content.ToString(), "delivery");
                cmbDelivery_method.Tag = new ComboBoxTag(lblDelivery_method.Content.ToString(), "delivery_method");
                cmbDelivery_invoice.Tag = new ComboBoxTag(lblDelivery_invoice.Content.ToString(), "delivery_invoice");
                cmbDelivery_date.Tag = new ComboBoxTag(lblDelivery_date.Content.ToString(), "delivery_date");
            }
            catch (Exception ex) { MsgBox.ShowInformation(ex.Message); return false; }

            return true;
        }
        // 마켓별 택배사 및 배송방법 코드 가져오기.
        private void InitSpread_Main()
        {
            // Market 1 uses code categories 4 and 2, market 3 uses 9 and 10, and market 6 uses 17
            // and 59. Any other key leaves both bulk combos and both reference grids empty.
            switch (i_SiteCateKey)
            {
                case 1: InitSpread_Naver(); break;
                case 3: InitSpread_11st(); break;
                case 6: InitSpread_Coupang(); break;
            }
        }

        private void InitSpread_Naver()
        {
            // The courier list for market 1. The returned table has code and name columns; the
            // combo shows name and yields code.
            DataTable dataWithoutDS = DbObject.OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 1, 4);
            DataTable dataOrderHistory = null;

            if (dataWithoutDS != null)
            {
                dataOrderHistory = dataWithoutDS.Copy();

                // The "-1" sentinel is added only to the combo's table. The reference grid gets
                // the copy made before it, so it lists real codes only.
                DataRow addAllItem = dataWithoutDS.NewRow();
                addAllItem["code"] = "-1";
                addAllItem["name"] = Properties.Resources.Str00581;

                dataWithoutDS.Rows.InsertAt(addAllItem, 0);
                // Sorting by code puts "-1" first as long as real codes sort after it.
                dataWithoutDS.DefaultView.Sort = "code asc";

                cmbDelivery.DisplayMemberPath = "name";
                cmbDelivery.SelectedValuePath = "code";
                cmbDelivery.ItemsSource = dataWithoutDS.DefaultView;

                dataGridDelivery.ItemsSource = dataOrderHistory;
                // More than one row means at least one real code exists besides the sentinel, so a
                // saved choice can be restored. Otherwise the sentinel is selected.
                if (dataWithoutDS.Rows.Count > 1)
                {
                    cmbDelivery.SelectedValue = m_cfgForm.GetValue("오픈마켓일괄택배사선택_" + i_SiteCateKey.ToString(), "-1").ToString();
                }
                else { cmbDelivery.SelectedValue = "-1"; }
                // 택배사 선택 AllItem
            }

            // The delivery method list follows the same steps as the courier list: its own
            // sentinel row, its own reference grid and its own saved key.
            DataTable dataDeliveryMethod = DbObject.OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 1, 2);
            dataOrderHistory = null;

            if (dataDeliveryMethod != null)
            {
                dataOrderHistory = dataDeliveryMethod.Copy();
                
                DataRow addAllItem = dataDeliveryMethod.NewRow();
                addAllItem["code"] = "-1";
                addAllItem["name"] = Properties.Resources.Str00581;

                dataDeliveryMethod.Rows.InsertAt(addAllItem, 0);
                dataDeliveryMethod.DefaultView.Sort = "code asc";

                cmbDeliveryMethod.DisplayMemberPath = "name";
                cmbDeliveryMethod.SelectedValuePath = "code";
                cmbDeliveryMethod.ItemsSource = dataDeliveryMethod.DefaultView;

                dataGridDeliveryMethod.ItemsSource = dataOrderHistory;
                if (dataDeliveryMethod.Rows.Count > 1)
                {
                    cmbDeliveryMethod.SelectedValue = m_cfgForm.GetValue("오픈마켓일괄배송방법선택_" + i_SiteCateKey.ToString(), "-1").ToString();
                }
                else { cmbDeliveryMethod.SelectedValue = "-1"; }
                // 배송방법 선택 AllItem
            }
        }

        private void InitSpread_11st()
        {
            // Same steps as for Naver, with category 9 for couriers and category 10 for delivery
            // methods.
            DataTable dataWithoutDS = DbObject.OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 3, 9);
            DataTable dataOrderHistory = null;

            if (dataWithoutDS != null)
            {
                dataOrderHistory = dataWithoutDS.Copy();

                DataRow addAllItem = dataWithoutDS.NewRow();
                addAllItem["code"] = "-1";
                addAllItem["name"] = Properties.Resources.Str00581;

                dataWithoutDS.Rows.InsertAt(addAllItem, 0);
                dataWithoutDS.DefaultView.Sort = "code asc";

                cmbDelivery.DisplayMemberPath = "name";
                cmbDelivery.SelectedValuePath = "code";
                cmbDelivery.ItemsSource = dataWithoutDS.DefaultView;

                dataGridDelivery.ItemsSource = dataOrderHistory;
                if (dataWithoutDS.Rows.Count > 1)
                {
                    cmbDelivery.SelectedValue = m_cfgForm.GetValue("오픈마켓일괄택배사선택_" + i_SiteCateKey.ToString(), "-1").ToString();
                }
                else { cmbDelivery.SelectedValue = "-1"; }
                // 택배사 선택 AllItem
            }

            // The 11st delivery method list, whose codes IsValidDataType compares with "05", "06"
            // and "99".
            DataTable dataDeliveryMethod = DbObject.OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 3, 10);
            dataOrderHistory = null;

            if (dataDeliveryMethod != null)
            {
                dataOrderHistory = dataDeliveryMethod.Copy();

                DataRow addAllItem = dataDeliveryMethod.NewRow();
                addAllItem["code"] = "-1";
                addAllItem["name"] = Properties.Resources.Str00581;

                dataDeliveryMethod.Rows.InsertAt(addAllItem, 0);
                dataDeliveryMethod.DefaultView.Sort = "code asc";

                cmbDeliveryMethod.DisplayMemberPath = "name";
                cmbDeliveryMethod.SelectedValuePath = "code";
                cmbDeliveryMethod.ItemsSource = dataDeliveryMethod.DefaultView;

                dataGridDeliveryMethod.ItemsSource = dataOrderHistory;
                if (dataDeliveryMethod.Rows.Count > 1)
                {
                    cmbDeliveryMethod.SelectedValue = m_cfgForm.GetValue("오픈마켓일괄배송방법선택_" + i_SiteCateKey.ToString(), "-1").ToString();
                }
                else { cmbDeliveryMethod.SelectedValue = "-1"; }
                // 배송방법 선택 AllItem
            }
        }
        
        /// <summary>선택한 마켓에 따른 Data필드명으로 주문조회 그리드 필드명 변경</summary>
        private void SetGridOrderColumn()
        {
            switch (i_SiteCateKey)
            {
                case 1:
                    // The market's columns are renamed in place to shared names, so one grid
                    // layout and the "orderNo" filters work for every market. A missing source
                    // column throws here.
                    m_dtTable.Columns["o_orderId"].ColumnName = "orderNo";
                    m_dtTable.Columns["p_productOrderId"].ColumnName = "detail_sno";
                    m_dtTable.Columns["p_s_name"].ColumnName = "receiverName";
                    m_dtTable.Columns["p_s_tel1"].ColumnName = "receiverCellPhone";
                    break;
                case 3:
                    m_dtTable.Columns["ordNo"].ColumnName = "orderNo";
                    m_dtTable.Columns["rcvrNm"].ColumnName = "receiverName";
                    m_dtTable.Columns["rcvrPrtblNo"].ColumnName = "receiverCellPhone";
                    break;
                case 6:
                    m_dtTable.Columns["orderId"].ColumnName = "orderNo";                    
                    m_dtTable.Columns["receiverName"].ColumnName = "receiverName";
                    m_dtTable.Columns["receiverSafeNumber"].ColumnName = "receiverCellPhone";
                    break;
            }
        }

        /// <summary>파일 열기 버튼 이벤트: 파일 선택창 출력</summary>
        private bool OpenFile()
        {
            // Returns true only when a file was chosen and exists. btnOpen_Click refreshes only on
            // true.
            string sExcelInitPath = string.Empty;

            try
            {
                Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();

                sExcelInitPath = J3Main.Properties.Settings.Default.ImportExcelPath_OpenMarketDelivery;

                // The dialog starts on the desktop when no path is saved, and in the saved file's
                // folder when that file still exists. Otherwise the stale path is cleared and the
                // dialog keeps its default folder.
                if (sExcelInitPath == "") { openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop); }
                else if (File.Exists(sExcelInitPath))
                {
                    openFileDialog.InitialDirectory = Path.GetDirectoryName(sExcelInitPath);
                }
                else
                {
                    Properties.Settings.Default.ImportExcelPath_OpenMarketDelivery = string.Empty;
                    Properties.Settings.Default.Save();
                }

                openFileDialog.DefaultExt = ".xls";
                openFileDialog.Filter = "Excel file|*.xls;*.xlsx;*.xlsm";

                // Cancelling the dialog returns false, so no refresh runs and the current sheet
                // stays loaded.
                if (openFileDialog.ShowDialog() == false) { return false; }

                if (!File.Exists(openFileDialog.FileName))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04393);
                    return false;
                }
                // 엑셀 열기
                txtPath.Text = openFileDialog.FileName;

                // The chosen path is saved, so the next window fills it in and loads it as soon as
                // it is shown.
                if (txtPath.Text != "" || txtPath.Text != string.Empty)
                {
                    Properties.Settings.Default.ImportExcelPath_OpenMarketDelivery = txtPath.Text;
                    Properties.Settings.Default.Save();
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                ResetControls();
                return false;
            }

            return true;    // true: 쿼리 실행   false: 쿼리 실행하지않음
        }

        /// <summary>엑셀 리로드로 넘어가기 전에 하는 과정: 컨트롤 초기화</summary>
        private void ResetControls()
        {
            // Clears everything tied to the loaded file, including the path, so a failed refresh
            // cannot leave an old sheet mapped to the field combos.
            txtPath.Text = string.Empty;

            cmbSheet.Items.Clear();

            dataGridExcel.ItemsSource = null;

            foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                cmb.ItemsSource = null;
            }

            // The count now reflects the emptied grid.
            RefreshDataCount();

            AddLog(Properties.Resources.Str04387);   // 로그에 파일 초기화 메세지 추가       
        }
        
        /// <summary>선택된 엑셀 파일의 시트 Refresh</summary>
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

                // The connection string is built by GMod from the file path.
                conn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text));

                conn.Open();

                // The Tables schema lists worksheets and named ranges by TABLE_NAME. A worksheet
                // name ends with a dollar sign, as in Sheet1$.
                DataTable tables = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                if (tables == null) { conn.Close(); MsgBox.ShowInformation(Properties.Resources.Str04391); return false; }

                cmbSheet.Items.Clear();
                cmbSheet.DisplayMemberPath = "Value";
                cmbSheet.SelectedValuePath = "Key";

                for (int i = 0; i < tables.Rows.Count; i++)
                {
                    string tempItem = tables.Rows[i]["TABLE_NAME"].ToString();
                    // Splitting on the dollar sign separates the sheet name from any range name
                    // that follows it.
                    string[] tempFilter = tempItem.Split('$');

                    // Hidden filter and print-title ranges are excluded so only real sheets are
                    // offered.
                    if (tempFilter.Length > 1 && (tempFilter[1].Contains("FilterDatabase") || tempFilter[1].Contains("Print_Titles"))) { continue; }

                    // A sheet is listed only when it returns at least one row.
                    if (!tempFilter[0].Contains("DvListSource1")
                        && !tempFilter[0].ToUpper().Contains("FILTERDATABASE")
                        && !tempFilter[0].ToUpper().Contains("PRINT_TITLES"))
                    {
                        OleDbDataReader reader = new OleDbCommand(("SELECT * FROM [" + tables.Rows[i]["TABLE_NAME"].ToString() + "]"), conn).ExecuteReader();
                        bool hasRows = reader.HasRows;
                        reader.Close();
                        // The key keeps the full table name for the query. The shown text drops
                        // the quotes the provider adds around names with spaces, so 'My Sheet$' is
                        // shown as My Sheet.
                        if (hasRows) { cmbSheet.Items.Add(new KeyValuePair<string, string>(tables.Rows[i]["TABLE_NAME"].ToString(), tempFilter[0].Replace("'", "").Trim())); }
                    }
                }
                cmbSheet.SelectedIndex = 0;

                conn.Close();
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException on open is passed to GVar.SetUpAccessDataBaseX64
                // instead of being shown as a message.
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
                // The finally block disposes the connection on every path, including the early
                // returns and both catches.
                if (conn != null) { conn.Dispose(); }
            }

            return true;
        }

        /// <summary>시트명을 콤보박스의 ItemSource값으로 준 후 엑셀 데이터를 DB를 통해 DataTable로 가져오는 작업 수행</summary>
        private bool LoadExcelSheet()
        {
            try
            {
                // The path and sheet are checked again here, because this method also runs from
                // the sheet combo's handler.
                if (!IsValidExcelFile()) { return false; }

                DataTable dataFromDB = new DataTable();
                using (OleDbConnection conn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text)))
                {
                    conn.Open();
                    // The selected key is the provider's table name, placed in brackets so names
                    // with spaces or a dollar sign still form a valid query.
                    OleDbCommand cmd = new OleDbCommand(("SELECT * FROM [" + cmbSheet.SelectedValue.ToString() + "]"), conn);  // 원하는 칼럼이 있는 시트를 선택해서 넣어준다.
                    OleDbDataAdapter adapter = new OleDbDataAdapter();

                    adapter.SelectCommand = cmd;

                    // Fill uses the connection that is already open, and the using block closes it
                    // after the fill.
                    adapter.Fill(dataFromDB);   // DataSet
                }

                // The combos are filled after the grid is bound, because their items are the
                // grid's column captions.
                dataGridExcel.ItemsSource = dataFromDB; // dataGrid에 ItemSource로 DataTable을 전송
                RefreshDataCount();
                FillComboBoxItems();    // 필드를 담을 콤보박스들 Items값을 준다.(시트안의 칼럼명)

                string sTemp = string.Format(Properties.Resources.Str04399, ((KeyValuePair<string, string>)cmbSheet.SelectedItem).Value.ToString());
                AddLog(sTemp);  // 로그에 파일 로드 성공 메세지 추가
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }
            return true;
        }
        
        /// <summary>프로그램 상에 정상적인 데이터가 출력되는지 출력된 수를 감제(dataGrid의 ItemSource를 검사)</summary>
        private void RefreshDataCount()
        {
            // VisibleRowCount is the same count that the range checks and log jumps use. The
            // format adds thousands separators, so 1234 shows as 1,234.
            if (dataGridExcel != null) { txtDataCnt.Text = dataGridExcel.VisibleRowCount.ToString("#,##0"); }
        }
                
        /// <summary>필드를 담을 콤보박스들 Items값을 준다.(시트안의 칼럼명)</summary>
        private void FillComboBoxItems()
        {
            List<string> tmp = new List<string>();

            // Index 0 is the "not mapped" entry. IsValidOrdComboBox rejects required fields whose
            // SelectedIndex is still 0.
            tmp.Add("*");       // 최상단에 특수문자 *를 넣어준다.

            // Column 0 of the grid is skipped, and "*" takes index 0 in the list. So a combo's
            // SelectedIndex is also the grid column index, and index 0 means "no column mapped".
            // Every GetCellValue call that uses dataGridExcel.Columns[cmb.SelectedIndex] depends
            // on this alignment.
            for (int i = 1; i < this.dataGridExcel.Columns.Count; i++)   // 로드된 데이터GRID의 가장 왼쪽의 디테일 컨트롤 칼럼을 빼고 필드를 추가해준다.
            {
                tmp.Add(dataGridExcel.Columns[i].HeaderCaption.ToString());
            }

            // All tagged combos share the same list instance, and each then selects its own
            // matching header.
            foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(this.fieldComboBoxes))
            {
                if (cmb.Tag != null)
                {
                    cmb.ItemsSource = tmp;
                    SelectComboBoxItem(cmb); // 콤보박스에 있는 이름과 일치하는 필드명이 있으면 선택한다.
                }
            }
        }
        
        /// <summary>콤보박스에 있는 이름과 일치하는 필드명이 있으면 선택한다.</summary>
        private void SelectComboBoxItem(ComboBox _cmb)
        {
            #region 유효성 검사
            if (_cmb == null) { return; }
            if (_cmb.Tag == null) { return; }
            #endregion
            // 2017-03-16 : 엑셀의 헤더명이 송장번호, 운송장번호인 것 모두를 자동으로 운송장번호(delivery_invoice)로 설정함.

            for (int i = 0; i < _cmb.Items.Count; i++)
            {
                // The first matching header wins, so when two columns share a header the leftmost
                // one is chosen.
                string col = _cmb.Items[i].ToString();

                string comboBoxLabel = string.Empty;

                bool IsAddFlagCustom = false;

                // A header containing the first resource text is also accepted for the combo whose
                // label contains the second, besides an exact label match.
                if (col.Contains(Properties.Resources.Str00074) && (((ComboBoxTag)(_cmb.Tag)).label.Contains(Properties.Resources.Str00711)))
                {
                    IsAddFlagCustom = true;
                    comboBoxLabel = Properties.Resources.Str00711;
                }
                if (col.ToString().Equals(Properties.Resources.Str01097) && (((ComboBoxTag)(_cmb.Tag)).label.Contains(Properties.Resources.Str00713)))
                {
                    IsAddFlagCustom = true;
                    comboBoxLabel = Properties.Resources.Str00713;
                }

                if (col.Equals(((ComboBoxTag)(_cmb.Tag)).label) || (IsAddFlagCustom && comboBoxLabel.Equals(((ComboBoxTag)(_cmb.Tag)).label)))
                {
                    _cmb.SelectedIndex = i;
                    return;
                }
            }

            // With no matching header, the combo falls back to "*" (not mapped).
            _cmb.SelectedIndex = 0;
        }

        /// <summary>[순수]로그 텍스트를 출력</summary>
        private void AddLog(string _message)
        {
            // Entries from this overload have no row, so ExcelCellSelection ignores them and
            // ToString prints no cell location.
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
                // Scrolling to the last item keeps the newest entry in view.
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }
        /// <summary>[오버로드]로그 텍스트를 출력</summary>
        private void AddLog(ImportErrorType _type, int _rowIndex, MjComboBox _cmb = null, string _sMsg = "")
        {
            try
            {
                string logMsg = string.Empty;

                switch (_type)
                {
                    case ImportErrorType.DUPLICATION: logMsg = string.Format(Properties.Resources.Str04401, ((ComboBoxTag)_cmb.Tag).label); break;
                    case ImportErrorType.DATA: logMsg = string.Format(Properties.Resources.Str04396, ((ComboBoxTag)_cmb.Tag).label); break;
                    case ImportErrorType.DELV: logMsg = string.Format("[자료검사 오류] {0} 택배사 코드를 찾을수 없습니다.", ((ComboBoxTag)_cmb.Tag).label); break;
                    case ImportErrorType.DELV_METHOD: logMsg = string.Format("[자료검사 오류] {0} 배송방법 코드를 찾을수 없습니다.", ((ComboBoxTag)_cmb.Tag).label); break;
                    case ImportErrorType.GAP: logMsg = string.Format("[자료검사 오류] 엑셀의 {0}이(가) 비어있습니다.", ((ComboBoxTag)_cmb.Tag).label); break;
                    // TRANS is the only type that does not read _cmb.Tag. Every other type needs a
                    // non-null _cmb, or the catch below shows the exception instead of logging it.
                    case ImportErrorType.TRANS: logMsg = "[송장전송 오류] " + _sMsg; break;
                    case ImportErrorType.DELV_NO: logMsg = string.Format("[자료검사 오류] {0}의 배송번호를 찾을수 없습니다.", ((ComboBoxTag)_cmb.Tag).label); break;
                    case ImportErrorType.ORD_NO: logMsg = string.Format("[자료검사 오류] {0}의 주문번호를 찾을수 없습니다.", ((ComboBoxTag)_cmb.Tag).label); break;
                    case ImportErrorType.OPTION_ID: logMsg = string.Format("[자료검사 오류] {0}의 옵션ID를 찾을수 없습니다.", ((ComboBoxTag)_cmb.Tag).label); break;
                    case ImportErrorType.SPLIT_SHIPPING: logMsg = string.Format("[자료검사 오류] {0}의 분리배송여부를 찾을수 없습니다.", ((ComboBoxTag)_cmb.Tag).label); break;
                    case ImportErrorType.PRE_SPLIT_SHIPPED: logMsg = string.Format("[자료검사 오류] {0}의 분리배송중인지 여부를 찾을수 없습니다.", ((ComboBoxTag)_cmb.Tag).label); break;
                }

                ListViewLog log = new ListViewLog();
                log.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                log.logMessage = logMsg;
                // The row is stored 1-based for display. ExcelCellSelection subtracts 1 again, so
                // a grid row of 0 is logged as "1" and jumps back to handle 0.
                log.logExcelRow = (_rowIndex + 1).ToString();
                // The column stored is the combo's SelectedIndex, which equals the grid column
                // index because of the "*" offset in FillComboBoxItems.
                log.logExcelColumn = _cmb == null ? string.Empty : _cmb.SelectedIndex.ToString();
                // The combo's SelectedIndex doubles as the grid column index, so the header shown
                // is the one for the mapped sheet column.
                log.logHeaderCaption = _cmb == null ? string.Empty : dataGridExcel.Columns[_cmb.SelectedIndex].HeaderCaption.ToString();
                log.logComboBoxLabel = _cmb == null ? string.Empty : ((ComboBoxTag)_cmb.Tag).label;

                listViewLog.Items.Add(log);
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>[ListView_Log]의 자료를 클립보드로 복사</summary>
        private void CopyLog(bool _isSelectAll)
        {
            try
            {
                // An empty log does nothing. Otherwise each entry's ToString becomes one line of
                // clipboard text.
                if (listViewLog.Items.Count < 1) { return; }
                StringBuilder sb = new StringBuilder();

                if (_isSelectAll) { foreach (ListViewLog log in listViewLog.Items) { sb.AppendLine(log.ToString()); } }
                else { foreach (ListViewLog log in listViewLog.SelectedItems) { sb.AppendLine(log.ToString()); } }

                System.Windows.Clipboard.SetText(sb.ToString());
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        private void SaveLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1) { return; }

                // The dialog starts on the desktop and offers only .txt files.
                SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
                sfd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                sfd.Title = Properties.Resources.Str04402;
                sfd.DefaultExt = ".txt";
                sfd.Filter = "Text (*.txt)|*.txt;";

                if (sfd.ShowDialog() == false) { return; }

                // The file is opened in append mode, so saving to an existing log file adds to it.
                StreamWriter sw = new StreamWriter(sfd.FileName, true, Encoding.UTF8);
                if (_isSelectAll) { foreach (ListViewLog log in listViewLog.Items) { sw.WriteLine(log.ToString()); } }
                else { foreach (ListViewLog log in listViewLog.SelectedItems) { sw.WriteLine(log.ToString()); } }

                sw.Close();
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        private void DeleteLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1) { return; }
                
                if (MsgBox.ShowYesNo((_isSelectAll ?  Properties.Resources.Str04404 : Properties.Resources.Str04405)) != MessageBoxResult.Yes) { return; }

                // The selection is copied to an array first, because removing items while
                // enumerating SelectedItems would change the collection being enumerated.
                if (_isSelectAll) { listViewLog.Items.Clear(); }
                else { foreach (var log in listViewLog.SelectedItems.Cast<Object>().ToArray()) { listViewLog.Items.Remove(log); } }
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
                if (_log.logExcelRow.Equals(string.Empty)) { return; }

                int row; if (!int.TryParse(_log.logExcelRow, out row)) { return; }
                // Entries logged without a combo have an empty column, so the jump falls back to
                // the first column.
                int col; if (!int.TryParse(_log.logExcelColumn, out col)) { col = 0; }

                // These bounds stop a stale log entry from focusing past the end after a different
                // sheet or file is loaded.
                if (row > dataGridExcel.VisibleRowCount || col > dataGridExcel.Columns.Count) { return; }

                dataGridExcel.View.FocusedRowHandle = Convert.ToInt32(row - 1);
                // Setting the current column after the row moves focus to the mapped cell of that
                // row.
                dataGridExcel.CurrentColumn = dataGridExcel.Columns[col];
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }
        #endregion

        #region [유효성 검사] 
        // 컨트롤 유효성 검사.
        private bool IsValidControls()
        {
            // The checks stop at the first failure, and each shows its own message. IsValidRange
            // also sets m_fromIndex and m_toIndex for the rest of the import.
            if (!IsValidExcelFile()) { return false; }
            if (!IsValidRange()) { return false; }
            if (!IsValidOrdComboBox()) { return false; }
            return true;
        }
        // 엑셀 유효성 검사.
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
        // 범위지정 체크시 유효성 검사.
        private bool IsValidRange()
        {
            if (chkRange.IsChecked == null || chkRange.IsChecked == false)
            {
                m_fromIndex = 1;
                // With no range set, the whole loaded sheet is imported, from 1 to
                // VisibleRowCount.
                m_toIndex = dataGridExcel.VisibleRowCount;
                return true;
            }

            // The numeric boxes are cast to int. With 10 visible rows, a range of 3 to 5 passes, a
            // from of 0 fails the first check, a to of 11 fails the second, and 5 to 3 fails the
            // third.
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
        // 콤보박스 유효성 검사.
        private bool IsValidOrdComboBox()
        {
            // 택배사 콤보박스
            if (chkDelivery.IsChecked == false && cmbDeliveryNM.SelectedIndex == 0)
            {
                // SelectedIndex 0 is the "*" entry. The courier column is required unless bulk
                // courier mode is on, and bulk mode in turn needs a real code in the bulk combo.
                // The delivery method follows the same rule below.
                MsgBox.ShowInformation("[택배사일괄적용]이 아닌경우\n\n택배사명은 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }
            // Bulk courier mode requires a real courier code, not the "-1" sentinel.
            if (chkDelivery.IsChecked == true && (cmbDelivery.SelectedValue == null || cmbDelivery.SelectedValue.ToString() == "-1"))
            {
                MsgBox.ShowInformation("[택배사일괄적용]시 택배사를 선택하여 주십시오.");
                cmbDelivery.Focus(); return false;
            }
            // 배송방법 콤보박스
            if (chkDeliveryMethod.IsChecked == false && cmbDelivery_method.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("[배송방법일괄적용]이 아닌경우\n\n배송방법은 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }
            if (chkDeliveryMethod.IsChecked == true && (cmbDeliveryMethod.SelectedValue == null || cmbDeliveryMethod.SelectedValue.ToString() == "-1"))
            {
                MsgBox.ShowInformation("[배송방법일괄적용]시 배송방법을 선택하여 주십시오.");
                cmbDeliveryMethod.Focus(); return false;
            }

            // The order number column is required for every market and every mode.
            if (cmborderNo.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("[주문번호]는 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                cmborderNo.Focus(); return false;
            }


            // Coupang split mode requires the option ID and split flag columns and at least one of
            // the invoice and date columns.
            if (i_SiteCateKey == 6) {

                if (bIsSplit)   // 쿠팡이면서 분리배송 중일 때.
                {

                    if (cmbOptionId.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation("옵션ID는 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                        cmbOptionId.Focus(); return false;
                    }

                    if (cmbSplitShipping.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation("분리배송여부는 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                        cmbSplitShipping.Focus(); return false;
                    }

                    // In split mode, either the invoice or the date column is enough. Row-level
                    // checks then require at least one of them per row.
                    if (cmbDelivery_invoice.SelectedIndex == 0 && cmbDelivery_date.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation("송장번호 또는 배송일자는 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                        cmbDelivery_invoice.Focus(); return false;
                    }

                    /// 분리배송 시 쿠팡에서는 송장번호 또는 배송일자중 한개가 있으면 됌
                }
                else                // 쿠팡이면서 분리배송이 아닐 때.
                {
                    // Coupang without split needs only the invoice column, and its date column may
                    // stay unmapped.
                    if (cmbDelivery_invoice.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation("송장번호는 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                        cmbDelivery_invoice.Focus(); return false;
                    }
                }

            }
            else {
                #region 송장번호 콤보박스
                // The other markets require both the invoice and the date column.
                if (cmbDelivery_invoice.SelectedIndex == 0)
                {
                    MsgBox.ShowInformation("송장번호는 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                    cmbDelivery_invoice.Focus(); return false;
                }
                #endregion

                #region 배송일자 콤보박스
                if (cmbDelivery_date.SelectedIndex == 0)
                {
                    MsgBox.ShowInformation("배송일자는 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                    cmbDelivery_date.Focus(); return false;
                }
                #endregion
            }

            return true;
        }
        // 전체 자료검사
        private bool IsValidExcelData()
        {
            #region 기본 자료검사(그리드 출력 실패)
            // The three checks run in order, and a failure in one stops the import before the
            // next. Only IsValidDataType builds m_dtExcel, so it runs last.
            if (!IsValidBaseData()) { return false; }
            #endregion

            #region 배송일자 자료검사
            if (!IsValidDealDate()) { return false; }
            #endregion

            #region 임시 자료형검사(송장번호,등등)
            if (!IsValidDataType()) { return false; }
            #endregion

            return true;
        }
        // 기본 자료검사(그리드 출력 실패)
        private bool IsValidBaseData()
        {
            // Errors are collected rather than returned at once, so every bad row in the range
            // gets its own log entry before the method reports failure.
            bool IsValid = true;
            string dat = string.Empty;
            // m_fromIndex and m_toIndex are 1-based and inclusive; j is 0-based. A range of 3 to 5
            // visits j = 2, 3 and 4.
            for (int j = m_fromIndex - 1; j < m_toIndex; j++)
            {
                #region orderNo 주문번호 필드검사
                dat = string.Empty;
                // A blank order number cell is logged with the DUPLICATION type against the order
                // number combo.
                dat = dataGridExcel.GetCellValue(j, dataGridExcel.Columns[cmborderNo.SelectedIndex]).ToString();
                if (dat.TrimEnd().Equals(string.Empty)) { IsValid = false; AddLog(ImportErrorType.DUPLICATION, j, cmborderNo); }

                #endregion

                #region 배송방법일괄적용
                dat = string.Empty;
                // The delivery method cell is read here for every market. Only Naver and 11st then
                // test it.
                dat = dataGridExcel.GetCellValue(j, dataGridExcel.Columns[cmbDelivery_method.SelectedIndex]).ToString();
                if (i_SiteCateKey == 1)
                {
                    // For Naver, the row fails only when the method cell is blank, and the error
                    // is logged against the invoice combo.
                    if (dat != null && dat != "방문수령" && dat != "알수없음" && dat != "배송없음" && dat != "직접전" && dat.TrimEnd().Equals(string.Empty))
                    { IsValid = false; AddLog(ImportErrorType.GAP, j, cmbDelivery_invoice); }
                }
                else if (i_SiteCateKey == 3)
                {
                    // For 11st, the same blank test applies to the method cell.
                    if (dat != null && dat != "직접전달(화물배달)" && dat != "퀵서비스" && dat != "배송없음" && dat.TrimEnd().Equals(string.Empty))
                    { IsValid = false; AddLog(ImportErrorType.GAP, j, cmbDelivery_invoice); }
                }
                else if (i_SiteCateKey == 6)
                {
                    // For Coupang, the courier name cell is read instead and must not be blank.
                    dat = dataGridExcel.GetCellValue(j, dataGridExcel.Columns[cmbDeliveryNM.SelectedIndex]).ToString();
                    if (dat.TrimEnd().Equals(string.Empty))
                    { IsValid = false; AddLog(ImportErrorType.GAP, j, cmbOptionId); }

                    if (bIsSplit)
                    {
                        // In split mode a blank invoice is allowed when the date cell on the same
                        // row is filled. Only both blank is an error.
                        dat = dataGridExcel.GetCellValue(j, dataGridExcel.Columns[cmbDelivery_invoice.SelectedIndex]).ToString();
                        if(dat.TrimEnd().Equals(string.Empty))
                        {
                            dat = dataGridExcel.GetCellValue(j, dataGridExcel.Columns[cmbDelivery_date.SelectedIndex]).ToString();
                            if(dat.TrimEnd().Equals(string.Empty))
                            {
                                IsValid = false; AddLog(ImportErrorType.GAP, j, cmbDelivery_invoice);
                            }
                        }

                        dat = dataGridExcel.GetCellValue(j, dataGridExcel.Columns[cmbOptionId.SelectedIndex]).ToString();
                        if (dat.TrimEnd().Equals(string.Empty))
                        { IsValid = false; AddLog(ImportErrorType.GAP, j, cmbOptionId); }

                        dat = dataGridExcel.GetCellValue(j, dataGridExcel.Columns[cmbSplitShipping.SelectedIndex]).ToString();
                        if (dat.TrimEnd().Equals(string.Empty))
                        { IsValid = false; AddLog(ImportErrorType.GAP, j, cmbSplitShipping); }

                        dat = dataGridExcel.GetCellValue(j, dataGridExcel.Columns[cmbPreSplitShipped.SelectedIndex]).ToString();
                        if (dat.TrimEnd().Equals(string.Empty))
                        { IsValid = false; AddLog(ImportErrorType.GAP, j, cmbPreSplitShipped); }
                    }
                    else
                    {
                        // Outside split mode, every Coupang row needs an invoice.
                        dat = dataGridExcel.GetCellValue(j, dataGridExcel.Columns[cmbDelivery_invoice.SelectedIndex]).ToString();
                        if (dat.TrimEnd().Equals(string.Empty))
                        { IsValid = false; AddLog(ImportErrorType.GAP, j, cmbDelivery_invoice); }
                    }
                }
                #endregion
            }

            return IsValid;
        }
        // 임시 자료형검사(송장번호,등등)
        private bool IsValidDataType()
        {
            // For each row, the sheet text for method and courier is turned into market codes, the
            // date is reformatted for the market, and a row is added to m_dtExcel. For Coupang the
            // distinct orders are then checked against the market's order, item and cancel data.
            bool IsValid = true;
            string deliver_date = string.Empty;
            string n_delv = string.Empty;
            string delivery = string.Empty;
            string deliver = string.Empty;
            string deliverycmb = string.Empty;
            string deliverynm = string.Empty;
            string delivery_method = string.Empty;
            string delivery_methodnm = string.Empty;
            // startIndex is the 0-based grid row of the first sheet row in the range.
            int startIndex = m_fromIndex - 1;
            int CateCode = 0;
            string delivery_no = string.Empty;
            long optionId = -1;
            bool splitShipping = false;
            bool preSplitShipped = false;

            // The table is rebuilt on every import, so rows from an earlier attempt never reach
            // the upload step.
            SetDeliverEmptyTable();

            for (int j = startIndex; j < m_toIndex; j++)
            {
                #region cmborderNo 주문번호 필드검사
                // n_delv holds the row's order number text and becomes the orderNo of the
                // m_dtExcel row.
                n_delv = dataGridExcel.GetCellValue(j, dataGridExcel.Columns[cmborderNo.SelectedIndex]).ToString();
                #endregion

                #region cmbDelivery_method 배송방법
                if (chkDeliveryMethod.IsChecked == false)
                {
                    // These category codes match the ones InitSpread_* loads for the bulk method
                    // combos (2, 10 and 59), so lookups by sheet text and by the combo agree.
                    if (i_SiteCateKey == 1) { CateCode = 2; }
                    else if (i_SiteCateKey == 3) { CateCode = 10; }
                    else if (i_SiteCateKey == 6) { CateCode = 59; }

                    deliverycmb = string.Empty;
                    deliverycmb = dataGridExcel.GetCellValue(j, dataGridExcel.Columns[cmbDelivery_method.SelectedIndex]).ToString();
                    delivery_methodnm = deliverycmb;
                    // GetDictionaryCode looks the sheet text up by name in SQL. Text that does not
                    // match a dictionary name gives an empty code and a DELV_METHOD entry.
                    delivery_method = GetDictionaryCode(i_SiteCateKey, CateCode, deliverycmb);
                    if (delivery_method.Equals(string.Empty)) { IsValid = false; AddLog(ImportErrorType.DELV_METHOD, j, cmbDelivery_method); }
                }
                else
                {
                    // In bulk mode every row gets the same code taken from the combo, and no sheet
                    // text is checked.
                    delivery_method = cmbDeliveryMethod.SelectedValue.ToString();
                    // In bulk mode the combo's display text replaces the sheet text in
                    // deliverycmb.
                    deliverycmb = cmbDeliveryMethod.Text;
                }
                #endregion

                #region cmbDelivery 택배사
                if (chkDelivery.IsChecked == false)
                {
                    // These are the courier categories, matching InitSpread_* (4, 9 and 17).
                    if (i_SiteCateKey == 1) { CateCode = 4; }
                    else if (i_SiteCateKey == 3) { CateCode = 9; }
                    else if (i_SiteCateKey == 6) { CateCode = 17; }

                    if (i_SiteCateKey == 1)
                    {
                        // For Naver, these delivery methods carry no courier, so the courier name
                        // column is not looked up.
                        if (delivery_method != null && delivery_method == "VISIT_RECEIPT" || delivery_method == "UNKNOWN" || delivery_method == "NOTHING" || delivery_method == "DIRECT_DELIVERY")
                        {
                            delivery = string.Empty;
                        }
                        else
                        {
                            deliverycmb = string.Empty;
                            deliverycmb = dataGridExcel.GetCellValue(j, dataGridExcel.Columns[cmbDeliveryNM.SelectedIndex]).ToString();
                            deliverynm = deliverycmb;
                            delivery = GetDictionaryCode(i_SiteCateKey, CateCode, deliverycmb);
                            if (delivery.Equals(string.Empty)) { IsValid = false; AddLog(ImportErrorType.DELV, j, cmbDeliveryNM); }
                        }
                    }
                    else if (i_SiteCateKey == 3)
                    {
                        // For 11st, methods "05", "06" and "99" carry no courier, so the courier
                        // lookup is skipped and delivery stays empty.
                        if (delivery_method != null && delivery_method == "05" || delivery_method == "06" || delivery_method == "99")
                        {
                            delivery = string.Empty;
                        }
                        else
                        {
                            deliverycmb = string.Empty;
                            deliverycmb = dataGridExcel.GetCellValue(j, dataGridExcel.Columns[cmbDeliveryNM.SelectedIndex]).ToString();
                            deliverynm = deliverycmb;
                            delivery = GetDictionaryCode(i_SiteCateKey, CateCode, deliverycmb);
                            if (delivery.Equals(string.Empty)) { IsValid = false; AddLog(ImportErrorType.DELV, j, cmbDeliveryNM); }
                        }
                    }
                    else if (i_SiteCateKey == 6)
                    {
                        // For Coupang the courier name is always looked up, whatever the delivery
                        // method.
                        deliverycmb = string.Empty;
                        deliverycmb = dataGridExcel.GetCellValue(j, dataGridExcel.Columns[cmbDeliveryNM.SelectedIndex]).ToString();
                        deliverynm = deliverycmb;
                        delivery = GetDictionaryCode(i_SiteCateKey, CateCode, deliverycmb);
                        if (delivery.Equals(string.Empty)) { IsValid = false; AddLog(ImportErrorType.DELV, j, cmbDeliveryNM); }
                    }
                }
                else
                {
                    // In bulk mode the courier code comes from cmbDelivery. Its "-1" sentinel is
                    // already refused by IsValidOrdComboBox.
                    delivery = cmbDelivery.SelectedValue.ToString();
                    deliverycmb = cmbDelivery.Text;
                }
                #endregion

                #region cmbDelivery_invoice 송장번호
                // The invoice text is taken as it is, without trimming.
                deliver = dataGridExcel.GetCellValue(j, dataGridExcel.Columns[cmbDelivery_invoice.SelectedIndex]).ToString();
                #endregion

                #region cmbDeliverDate 배송일자
                switch (i_SiteCateKey)
                {
                    case 1:
                        // Naver receives an ISO-8601 timestamp with milliseconds and offset, for
                        // example 2020-01-02T13:04:00.000+09:00. DateTime.Parse throws here if the
                        // cell is not a date, although IsValidDealDate has already screened dates.
                        deliver_date = DateTime.Parse(dataGridExcel.GetCellValue(j, dataGridExcel.Columns[cmbDelivery_date.SelectedIndex]).ToString()).ToString("yyyy-MM-ddTHH:mm:ss.fffzzz");
                        break;
                    case 3:
                        // 11st receives a minute-resolution stamp with no separators, for example
                        // 202001021304.
                        deliver_date = DateTime.Parse(dataGridExcel.GetCellValue(j, dataGridExcel.Columns[cmbDelivery_date.SelectedIndex]).ToString()).ToString("yyyyMMddHHmm");
                        // The order number is embedded in a DataTable filter string, quoted as
                        // text.
                        DataRow[] dr_orderNo = m_dtTable.Select("orderNo = '" + n_delv + "' ");
                        // The delivery number is taken only when exactly one order row matches.
                        // Zero matches or duplicate matches both log ORD_NO.
                        if (dr_orderNo != null && dr_orderNo.Length == 1)
                        {
                            delivery_no = dr_orderNo[0]["dlvNo"].ToString();
                            if(string.IsNullOrEmpty(delivery_no))
                            {
                                IsValid = false;
                                AddLog(ImportErrorType.DELV_NO, j, cmborderNo);
                            }
                        }
                        else
                        {
                            IsValid = false;
                            AddLog(ImportErrorType.ORD_NO, j, cmborderNo);
                        }
                        break;
                    case 6:
                        if (bIsSplit)
                        {
                            string sDeliveryDate = dataGridExcel.GetCellValue(j, dataGridExcel.Columns[cmbDelivery_date.SelectedIndex]).ToString();
                            // For Coupang split shipping, an empty date is allowed and stays
                            // empty, because the invoice can stand in for it. A non-empty date
                            // must parse and is sent as yyyy-MM-dd.
                            if (sDeliveryDate.Length > 0)
                            {
                                DateTime resultDateTime;
                                if (DateTime.TryParse(sDeliveryDate, out resultDateTime))
                                { deliver_date = resultDateTime.ToString("yyyy-MM-dd"); }
                                else
                                {
                                    IsValid = false;
                                    AddLog(ImportErrorType.DATA, j, cmbDelivery_date);
                                }
                            }
                            else
                            {
                                deliver_date = sDeliveryDate;
                            }

                            // ConvertToLong turns the option ID text into a number, which is
                            // stored in the row's Int64 column.
                            optionId = GMod.ConvertToLong(dataGridExcel.GetCellValue(j, dataGridExcel.Columns[cmbOptionId.SelectedIndex]).ToString());
                            // A result of 0 is treated as a missing or unreadable option ID.
                            if (optionId == 0)
                            {
                                IsValid = false;
                                AddLog(ImportErrorType.OPTION_ID, j, cmbOptionId);
                            }

                            splitShipping = false;
                            // bool.TryParse accepts only "True" or "False" (any case). Values such
                            // as "Y" or "1" fail and log SPLIT_SHIPPING.
                            if (!bool.TryParse(dataGridExcel.GetCellValue(j, dataGridExcel.Columns[cmbSplitShipping.SelectedIndex]).ToString(), out splitShipping))
                            {
                                IsValid = false;
                                AddLog(ImportErrorType.SPLIT_SHIPPING, j, cmbSplitShipping);
                            }

                            // The pre-split flag is parsed the same way as the split flag, and a
                            // failure is logged against its own combo.
                            preSplitShipped = false;
                            if (!bool.TryParse(dataGridExcel.GetCellValue(j, dataGridExcel.Columns[cmbPreSplitShipped.SelectedIndex]).ToString(), out preSplitShipped))
                            {
                                IsValid = false;
                                AddLog(ImportErrorType.PRE_SPLIT_SHIPPED, j, cmbPreSplitShipped);
                            }
                        }
                        break;
                }

                
                #endregion

                #region	return
                // One row is added for every sheet row in the range, even a row that failed
                // validation. This keeps m_dtExcel in the same order as the sheet, so an m_dtExcel
                // position i maps back to grid row m_fromIndex - 1 + i.
                DataRow row = m_dtExcel.NewRow();
                row["orderNo"] = n_delv;
                row["delivery"] = delivery;
                row["deliverynm"] = deliverynm;
                row["delivery_invoice"] = deliver;
                row["delivery_method"] = delivery_method;
                row["delivery_methodnm"] = delivery_methodnm;
                row["delivery_date"] = deliver_date;
                row["delivery_no"] = delivery_no;
                // The three Coupang columns exist only for market 6, and they are filled only in
                // split mode.
                if(i_SiteCateKey == 6 && bIsSplit)
                {
                    row["optionId"] = optionId;
                    row["splitShipping"] = splitShipping;
                    row["preSplitShipped"] = preSplitShipped;
                }
                m_dtExcel.Rows.Add(row);
                #endregion
            }            

            if(i_SiteCateKey == 6)
            {
                // Each distinct order number is checked against Coupang once, however many sheet
                // rows it has.
                List<string> lOrdOpenIds = m_dtExcel.AsEnumerable().Select(excelRow => excelRow.Field<string>("orderNo")).Distinct().ToList();
                
                // In selected-only mode, orders that are not in m_dtTable are dropped from the
                // check. The list is walked backward, so RemoveAt never shifts an item that has
                // not been visited yet.
                if(chkTotalYn.IsChecked == true)           // 그리드에서 선택된 건만
                {
                    for(int i = lOrdOpenIds.Count - 1; i >= 0; i--)
                    {
                        if (!m_dtTable.AsEnumerable().Any(ordRow => ordRow["orderNo"].ToString() == lOrdOpenIds[i]))
                        {
                            lOrdOpenIds.RemoveAt(i);
                        }
                    }
                }

                // 혹시 모를 분리배송 유효성검증 나누어서 체크하기.
                DataTable ordTable = null;
                // Any exception from the lookups below, such as an order search with no rows at
                // Rows[0], marks the whole batch invalid and logs one generic failure.
                try
                {
                    foreach (string sOrderId in lOrdOpenIds)
                    {
                        // For each order, this fetches the order from Coupang, its sheet rows from
                        // m_dtExcel, and its cancel receipts.
                        ordTable = m_modCoupangApi.OrderSheetSearch(GVar.Db, false, i_OmKey, sOrderId);
                        DataRow[] drWaybills = m_dtExcel.AsEnumerable().Where(excelRow => excelRow.Field<string>("orderNo") == sOrderId).ToArray();

                        // The order time from the first order row is the start of the cancel
                        // search window, which runs until now.
                        DateTime orderedAt = DateTime.Parse(ordTable.Rows[0]["orderedAt"].ToString());
                        DataTable cancelTable = m_modCoupangApi.CancelSearch(GVar.Db, false, i_OmKey, orderedAt, DateTime.Now, sOrderId);
                        if (this.bIsSplit)
                        {
                            // 분리배송일 경우
                            String status = ordTable.Rows[0]["status"].ToString();
                            // INSTRUCT is treated as a first shipment. Every row must then have
                            // splitShipping True, preSplitShipped False, and an invoice or a date.
                            if (status == "INSTRUCT")
                            {
                                // (1)최초 분리배송
                                if (cancelTable != null && cancelTable.Rows.Count > 0) {
                                    // 취소 접수, 반품 접수, 입고 완료, 쿠팡 확인 요청, 반품 완료인 경우
                                    for (int i = 0; i < cancelTable.Rows.Count; i++)
                                    {
                                        // On a first split shipment, any cancel receipt fails the
                                        // batch. The log entry shows the status label, the receipt
                                        // ID and the total cancelled quantity.
                                        long receiptId = GMod.ConvertToLong(cancelTable.Rows[i]["receiptId"]);
                                        long cancelCountSum = GMod.ConvertToLong(cancelTable.Rows[i]["cancelCountSum"]);
                                        IsValid = false;
                                        string status_label = "주문취소";
                                        if (dicCoupangReceiptStatus.ContainsKey(cancelTable.Rows[i]["receiptStatus"].ToString()))
                                        {
                                            status_label = dicCoupangReceiptStatus[cancelTable.Rows[i]["receiptStatus"].ToString()];
                                        }
                                        AddLog(string.Format("[{0}] 주문번호 [{1}]는 {2} 상태 입니다.\n취소접수번호 [{3}] - 총 취소수량 : {4}건", status_label, sOrderId, status_label, receiptId, cancelCountSum));
                                    }
                                }

                                // A first split must list every item of the order once. For
                                // example, an order with three items but two sheet rows fails this
                                // count check.
                                DataTable ord_itemsTable = m_modCoupangApi.OrderSheetDetailSearch(GVar.Db, false, i_OmKey, sOrderId);
                                // 유효성 검증

                                // 1. 전체 입력 데이터와 주문건의 옵션 ID 갯수가 일치하는지
                                if (drWaybills.Length != ord_itemsTable.Rows.Count)
                                {
                                    IsValid = false;
                                    AddLog("[분리배송 유효성 실패] 주문번호 [" + sOrderId + "]의 분리배송 입력 데이터 갯수를 옵션 수 만큼 맞춰주세요.");
                                }

                                // 2. 분리배송 여부는 전부 true인지, 분리배송 중인지 여부는 전부 false 인지, 송장번호 또는 예정일은 있는지
                                for (int i = 0; i < drWaybills.Length; i++)
                                {
                                    // The row's values are read back from m_dtExcel, where split
                                    // mode stored the option ID and both flags.
                                    string delivery_invoice = (string)drWaybills[i]["delivery_invoice"];
                                    long itemOptionId = long.Parse(drWaybills[i]["optionId"].ToString());
                                    bool itemSplitShipping = bool.Parse(drWaybills[i]["splitShipping"].ToString());
                                    bool itemPreSplitShipped = bool.Parse(drWaybills[i]["preSplitShipped"].ToString());
                                    string delivery_date = (string)drWaybills[i]["delivery_date"];

                                    // Each row of a first split needs the pre-split flag False,
                                    // the split flag True, and an invoice or a date.
                                    if (itemPreSplitShipped == true)
                                    {
                                        IsValid = false;
                                        AddLog(string.Format("[분리배송 유효성 실패] 주문번호 [{0}]에 옵션ID [{1}] : 첫 분리배송은 [분리배송중인지 여부]가 False 입니다.", sOrderId, itemOptionId));
                                    }
                                    if (itemSplitShipping)
                                    {
                                        /// 분리배송 시 쿠팡에서는 송장번호 또는 배송일자 중 한개가 있으면 됌
                                        if (delivery_invoice.Length == 0 && delivery_date.Length == 0)
                                        {
                                            IsValid = false;
                                            AddLog(string.Format("[분리배송 유효성 실패] 주문번호 [{0}]에 옵션ID [{1}] : 분리배송 시 송장번호 또는 출고예정일 중 하나는 있어야합니다.", sOrderId, itemOptionId));
                                        }
                                    }
                                    else
                                    {
                                        IsValid = false;
                                        AddLog(string.Format("[분리배송 유효성 실패] 주문번호 [{0}]에 옵션ID [{1}] : 분리배송은 [분리배송여부]가 True 입니다.", sOrderId, itemOptionId));
                                    }
                                }
                            }
                            else
                            {
                                // 1. 2번째 분리배송 부터는
                                // 1. 취소인 값이 있는지 체크
                                if (cancelTable != null && cancelTable.Rows.Count > 0)
                                {
                                    // 취소 접수, 반품 접수, 입고 완료, 쿠팡 확인 요청, 반품 완료인 경우
                                    for (int i = 0; i < cancelTable.Rows.Count; i++)
                                    {
                                        // For a later split, a cancel receipt fails the batch only
                                        // when one of its cancelled items matches an option ID in
                                        // this order's sheet rows.
                                        DataTable cancelOrderItems = m_modCoupangApi.CancelItemsSearch(cancelTable.Rows[i]);
                                        int count = 0;
                                        for (int j = 0; j < cancelOrderItems.Rows.Count; j++)
                                        {
                                            // count adds up, over the receipt's items, the number
                                            // of sheet rows whose option ID equals the item's
                                            // vendorItemId.
                                            count += drWaybills.Count(row => row["optionId"].ToString().Equals(cancelOrderItems.Rows[j]["vendorItemId"].ToString()));
                                        }

                                        // 현재 입력된 항목이 취소건에 있는 경우에만 에러 추가
                                        if (count != 0)
                                        {
                                            long receiptId = GMod.ConvertToLong(cancelTable.Rows[i]["receiptId"]);
                                            long cancelCountSum = GMod.ConvertToLong(cancelTable.Rows[i]["cancelCountSum"]);
                                            IsValid = false;
                                            string status_label = "주문취소";
                                            if (dicCoupangReceiptStatus.ContainsKey(cancelTable.Rows[i]["receiptStatus"].ToString()))
                                            {
                                                status_label = dicCoupangReceiptStatus[cancelTable.Rows[i]["receiptStatus"].ToString()];
                                            }
                                            AddLog(string.Format("[{0}] 주문번호 [{1}]는 {2} 상태 입니다.\n취소접수번호 [{3}] - 총 취소수량 : {4}건", status_label, sOrderId, status_label, receiptId, cancelCountSum));
                                        }
                                    }
                                }

                                // On a later split, every row needs an invoice and no date, and
                                // both flags must be True.
                                for (int i = 0; i < drWaybills.Length; i++)
                                {
                                    //    2. 주문건이 발송처리 중인 상태에서 업데이트 분리배송을 해야되는데
                                    //     2.1. 전체 입력 데이터와 주문건의 옵션 ID 갯수가 같은지
                                    long itemOptionId = long.Parse(drWaybills[i]["optionId"].ToString());
                                    bool itemSplitShipping = bool.Parse(drWaybills[i]["splitShipping"].ToString());
                                    bool itemPreSplitShipped = bool.Parse(drWaybills[i]["preSplitShipped"].ToString());
                                    string delivery_invoice = (string)drWaybills[i]["delivery_invoice"];
                                    string delivery_date = (string)drWaybills[i]["delivery_date"];

                                    //     2.2. 분리배송 여부는 전부 true인지, 분리배송 중인지 여부는 전부 true 인지, 송장번호는 있는지
                                    if (string.IsNullOrEmpty(delivery_invoice)) 
                                    {
                                        IsValid = false;
                                        AddLog(string.Format("[분리배송 유효성 실패] 주문번호 [{0}]에 옵션ID [{1}]의 송장번호가 없습니다.", sOrderId, itemOptionId));
                                    }
                                    if (!string.IsNullOrEmpty(delivery_date))
                                    {
                                        IsValid = false;
                                        AddLog(string.Format("[분리배송 유효성 실패] 주문번호 [{0}]에 옵션ID [{1}]의 출고예정일을 빼주세요.", sOrderId, itemOptionId));
                                    }
                                    if (itemSplitShipping && itemPreSplitShipped)
                                    {
                                        // 유효성 통과
                                    }
                                    else
                                    {
                                        IsValid = false;
                                        AddLog(string.Format("[분리배송 유효성 실패] 주문번호 [{0}]에 옵션ID [{1}]의 두번째 분리배송 부터는 분리배송여부, 분리배송중인지 여부 가 둘다 True 입니다.", sOrderId, itemOptionId));
                                    }
                                }
                            }
                        }
                        else
                        {
                            // 일반 배송일 경우
                            if (cancelTable != null && cancelTable.Rows.Count > 0)
                            {
                                // 취소 접수, 반품 접수, 입고 완료, 쿠팡 확인 요청, 반품 완료인 경우
                                for (int i = 0; i < cancelTable.Rows.Count; i++)
                                {
                                    // Without split mode, any cancel receipt for the order fails
                                    // the batch, whatever item it covers.
                                    long receiptId = GMod.ConvertToLong(cancelTable.Rows[i]["receiptId"]);
                                    long cancelCountSum = GMod.ConvertToLong(cancelTable.Rows[i]["cancelCountSum"]);
                                    IsValid = false;
                                    string status_label = "주문취소";
                                    if (dicCoupangReceiptStatus.ContainsKey(cancelTable.Rows[i]["receiptStatus"].ToString()))
                                    {
                                        status_label = dicCoupangReceiptStatus[cancelTable.Rows[i]["receiptStatus"].ToString()];
                                    }
                                    AddLog(string.Format("[{0}] 주문번호 [{1}]는 {2} 상태 입니다.\n취소접수번호 [{3}] - 총 취소수량 : {4}건", status_label, sOrderId, status_label, receiptId, cancelCountSum));
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // One generic entry is logged, and the exception's own message is not shown.
                    IsValid = false;
                    AddLog("[분리배송 유효성 검증 실패]");
                }
            }
            return IsValid;
        }
        private string GetDictionaryCode(int _i_SiteCateKey, int i_cateCode, string _sName)
        {
            string sCode = string.Empty;
            string sTable = string.Empty;
            string sQuery = string.Empty;
            DataTable dtCode = null;

            // The market key picks the dictionary table and the category picks the list within it.
            // The first code whose name matches is returned, or an empty string when none does.
            switch (_i_SiteCateKey)
            {
                case 1: sTable = "naver_code_dictionary"; break;
                case 3: sTable = "11st_code_dictionary"; break;
                case 6: sTable = "coupang_code_dictionary"; break;
            }

            sQuery = "";
            sQuery += "SELECT a.code";
            sQuery += " FROM " + sTable + " AS a ";
            // The category is an int, so it is appended without quotes.
            sQuery += " WHERE a.cate_code = " + i_cateCode;
            // Backslashes and single quotes are escaped before the name is embedded in the SQL
            // literal. A name such as O'Neil becomes 'O''Neil'.
            sQuery += " AND a.name = '" + (_sName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''") + "'";
            sQuery += " ORDER BY a.code";

            dtCode = GVar.Db.GetDataTable(sQuery, true, false);

            // A failed query returns an empty string. Callers treat that the same as "name not
            // found" and log DELV or DELV_METHOD.
            if (dtCode == null) { return sCode; }

            // When several rows share a name, the lowest code wins because of the ORDER BY.
            if (dtCode.Rows.Count > 0) { sCode = dtCode.Rows[0]["code"].ToString(); }

            return sCode;
        }
        // 맞춤형자료테이블 생성
        private void SetDeliverEmptyTable()
        {
            // All columns are text except the three Coupang ones, so the upload methods read most
            // values with ToString.
            m_dtExcel = null;

            m_dtExcel = new DataTable();
            m_dtExcel.Columns.Add(new DataColumn("orderNo", typeof(string)));
            m_dtExcel.Columns.Add(new DataColumn("deliverynm", typeof(string)));
            m_dtExcel.Columns.Add(new DataColumn("delivery", typeof(string)));
            m_dtExcel.Columns.Add(new DataColumn("delivery_invoice", typeof(string)));
            m_dtExcel.Columns.Add(new DataColumn("delivery_method", typeof(string)));
            m_dtExcel.Columns.Add(new DataColumn("delivery_methodnm", typeof(string)));
            m_dtExcel.Columns.Add(new DataColumn("delivery_date", typeof(string)));
            m_dtExcel.Columns.Add(new DataColumn("delivery_no", typeof(string)));
            // The Coupang-only columns exist only for site 6. Line 1613 fills them only in split
            // mode, so in normal mode they stay DBNull.
            if (i_SiteCateKey == 6)
            {
                m_dtExcel.Columns.Add(new DataColumn("optionId", typeof(Int64)));
                m_dtExcel.Columns.Add(new DataColumn("splitShipping", typeof(bool)));
                m_dtExcel.Columns.Add(new DataColumn("preSplitShipped", typeof(bool)));
            }
        }
        // 배송일자 체크
        private bool IsValidDealDate()
        {
            bool IsValid = true;
            // The check runs only when a date column is mapped. An unmapped date column, which
            // Coupang allows, skips it entirely.
            for (int j = m_fromIndex - 1; j < m_toIndex; j++)
            {
                string dat = string.Empty;

                #region cmbDelivery_date 배송일자
                if (cmbDelivery_date.SelectedIndex > 0)
                {
                    dat = dataGridExcel.GetCellValue(j, dataGridExcel.Columns[cmbDelivery_date.SelectedIndex]).ToString();
                    DateTime datevalue = default(DateTime);
                    // Any text that DateTime.TryParse accepts under the current culture passes
                    // here.
                    if (IsDate(dat, ref datevalue)) { }
                    else
                    {
                        // For Coupang, an empty date passes when an invoice column is mapped and
                        // filled on that row. Any other unparsable date stops the check at the
                        // first bad row.
                        if ((i_SiteCateKey == 6 && dat.Length == 0) && cmbDelivery_invoice.SelectedIndex > 0 &&
                            (dataGridExcel.GetCellValue(j, dataGridExcel.Columns[cmbDelivery_invoice.SelectedIndex]).ToString().Length > 0)) { }
                        else
                        {
                            IsValid = false;
                            AddLog(ImportErrorType.DATA, j, cmbDelivery_date);
                            return IsValid;
                        }
                    }
                }
                #endregion
            }
            return IsValid;
        }
        // 날짜 확인
        private bool IsDate(object obj, ref DateTime datevalue)
        {
            // The text of obj is parsed under the current culture, and datevalue changes only on
            // success.
            DateTime temp;
            if (DateTime.TryParse(obj.ToString(), out temp))
            {
                datevalue = temp;
                return true;
            }
            return false;
        }
        #endregion

        #region [마켓별 송장등록]
        // 사이트별로 분배
        private bool DataImportMain(int _i_SiteCateKey)
        {
            // An unknown market key uploads nothing and reports success.
            switch (_i_SiteCateKey)
            {
                case 1: if (!DataImport_Naver()) { return false; } break;
                case 3: if (!DataImport_11st()) { return false; } break;
                case 6: if (!DataImport_Coupang()) { return false; } break;
            }
            return true;
        }
        // 네이버
        private bool DataImport_Naver()
        {
            // success_cnt_1 counts successful sends within one sheet row, and success_cnt_2 counts
            // sheet rows whose product order IDs were all sent.
            int i = 0;
            int success_cnt_1 = 0;
            int success_cnt_2 = 0;
            double max = m_dtExcel.Rows.Count;
            MjWpfForms.ProgressDialog progress = new MjWpfForms.ProgressDialog();
            // The progress dialog is shown over this window's owner and advances once per
            // m_dtExcel row.
            progress.Show(this.Owner, "송장등록하기...", max);
            string whereClause = string.Empty;
            string orderNo = string.Empty;
            DataRow[] dr_orderNo;
            string[] dat = null;
            foreach (DataRow row in m_dtExcel.Rows)
            {
                if (chkTotalYn.IsChecked == true)           // 그리드에서 선택된 건만
                {

                    // The order number is placed in a DataTable filter as quoted text.
                    whereClause = "orderNo = '" + row["orderNo"].ToString() + "'";
                    dr_orderNo = m_dtTable.Select(whereClause);
                    if (dr_orderNo.Length == 1)
                    {
                        // detail_sno may hold several product order IDs separated by commas. Each
                        // ID is sent separately, and the row counts as a success only when all of
                        // them succeed.
                        dat = dr_orderNo[0]["detail_sno"].ToString().Split(',');
                        orderNo = string.Empty;

                        success_cnt_1 = 0;
                        for (int l = 0; l < dat.Length; l++)
                        {
                            // On failure the out value orderNo carries the error detail, which
                            // goes into the TRANS log entry.
                            if (m_modNaverApi.NaverOrderDispatchUpdate(GVar.Db, dat[l], row["delivery_method"].ToString(), row["delivery"].ToString(), row["delivery_invoice"].ToString(), row["delivery_date"].ToString(), out orderNo, false, true, i_OmKey))
                            { success_cnt_1++; }
                            else
                            {
                                // This converts a position in m_dtExcel back to a 0-based grid
                                // row. For example, with m_fromIndex 3 and i 0, the row index is
                                // 2, which AddLog records as row "3".
                                AddLog(ImportErrorType.TRANS, m_fromIndex + i - 1, null, "주문번호[" + row["orderNo"].ToString() + "], 주문상세번호 [" + dat[l] + "] 오류내역: " + orderNo);
                            }
                        }

                        // For example, a detail_sno of A,B,C with two successful sends leaves the
                        // row uncounted.
                        if (success_cnt_1 == dat.Length) { success_cnt_2++; success_cnt_1 = 0; }
                    }
                    else if (dr_orderNo.Length > 1)
                    {
                        // Two or more matching order rows cannot be told apart, so nothing is sent
                        // for this sheet row.
                        AddLog(ImportErrorType.TRANS, m_fromIndex + i - 1, null, "주문번호[" + row["orderNo"].ToString() + "] 동일한 주문건이 여러건이 있어 전송할수 없습니다.");
                    }
                    else
                    {
                        AddLog(ImportErrorType.TRANS, m_fromIndex + i - 1, null, "주문번호[" + row["orderNo"].ToString() + "] 주문내역이 없습니다.");
                    }

                }
                else
                {
                    orderNo = string.Empty;
                    // Without the order grid, the product order IDs are looked up from the order
                    // number itself.
                    dat = m_modNaverApi.NaverGetProdOrderId(GVar.Db, row["orderNo"].ToString());
                    success_cnt_1 = 0;
                    for (int l = 0; l < dat.Length; l++)
                    {
                        if (m_modNaverApi.NaverOrderDispatchUpdate(GVar.Db, dat[l], row["delivery_method"].ToString(), row["delivery"].ToString(), row["delivery_invoice"].ToString(), row["delivery_date"].ToString(), out orderNo, false, true, i_OmKey))
                        { success_cnt_1++; }
                        else
                        {
                            AddLog(ImportErrorType.TRANS, m_fromIndex + i - 1, null, "주문번호[" + row["orderNo"].ToString() + "] 오류내역: " + orderNo);
                        }

                    }
                    if (success_cnt_1 == dat.Length) { success_cnt_2++; success_cnt_1 = 0; }
                }

                // i is the position in m_dtExcel, used to map each error back to its sheet row.
                i++;
                progress.Increase();
            }
            progress.Close();
            MsgBox.ShowInformation(string.Format("{0}행의 송장번호를 성공적으로 등록하였습니다.\n\n등록되지 않은 건은 로그를 확인하시길 바랍니다.", success_cnt_2), Properties.Resources.Str01055);
            return true;
        }
        // 11번가
        private bool DataImport_11st()
        {
            int i = 0;
            int success_cnt = 0;
            double max = m_dtExcel.Rows.Count;
            MjWpfForms.ProgressDialog progress = new MjWpfForms.ProgressDialog();
            progress.Show(this.Owner, "송장등록하기...", max);
            string whereClause = string.Empty;
            string orderNo = string.Empty;
            DataRow[] dr_orderNo;
            string delivery = string.Empty;
            string delivery_invoice = string.Empty;
            foreach (DataRow row in m_dtExcel.Rows)
            {
              
                // For method "05", the literal text "null" is sent for both courier and invoice.
                if (row["delivery_method"].ToString() == "05")
                {
                    delivery = "null";
                    delivery_invoice = "null";
                }
                else
                {
                    delivery = row["delivery"].ToString();
                    delivery_invoice = row["delivery_invoice"].ToString();
                }

                if (chkTotalYn.IsChecked == true)           // 그리드에서 선택된 건만
                {

                    whereClause = "orderNo = '" + row["orderNo"].ToString() + "'";
                    dr_orderNo = m_dtTable.Select(whereClause);
                    if (dr_orderNo.Length == 1)
                    {
                        // The order is looked up in 11st with dr_11st_Key's key2 before anything
                        // is sent. Only whether the result has rows is checked.
                        DataTable dt = m_mod11stApi.SearchOrderDetail_Complete_Each(dr_11st_Key["key2"].ToString(), row["orderNo"].ToString(), "", "");
                        // An empty order lookup closes the progress dialog and abandons all
                        // remaining rows. DataImportMain then reports failure.
                        if (dt == null || dt.Rows.Count == 0) { progress.Close(); return false; }
                        orderNo = string.Empty;
                        // The delivery number found during validation is sent along with the row's
                        // date, method, courier and invoice.
                        if (m_mod11stApi.DeliveryUpdate_11st(GVar.Db, row["delivery_date"].ToString(), row["delivery_method"].ToString(), delivery, delivery_invoice, row["delivery_no"].ToString(), out orderNo, false, true, i_OmKey))
                        { success_cnt++; }
                        else
                        {
                            AddLog(ImportErrorType.TRANS, m_fromIndex + i - 1, null, "주문번호[" + row["orderNo"].ToString() + "] 오류내역: " + orderNo);
                        }
                    }
                    else if (dr_orderNo.Length > 1)
                    {
                        AddLog(ImportErrorType.TRANS, m_fromIndex + i - 1, null, "주문번호[" + row["orderNo"].ToString() + "] 동일한 주문건이 여러건이 있어 전송할수 없습니다.");
                    }
                    else
                    {
                        AddLog(ImportErrorType.TRANS, m_fromIndex + i - 1, null, "주문번호[" + row["orderNo"].ToString() + "] 주문내역이 없습니다.");
                    }

                }
                else
                {
                    orderNo = string.Empty;
                    DataTable dt = m_mod11stApi.SearchOrderDetail_Complete_Each(dr_11st_Key["key2"].ToString(), row["orderNo"].ToString(), "", "");
                    if (dt == null || dt.Rows.Count == 0) { progress.Close(); return false; }
                    if (m_mod11stApi.DeliveryUpdate_11st(GVar.Db, row["delivery_date"].ToString(), row["delivery_method"].ToString(), delivery, delivery_invoice, row["delivery_no"].ToString()
                        , out orderNo, false, true, i_OmKey))
                    { success_cnt++; }
                    else
                    {
                        AddLog(ImportErrorType.TRANS, m_fromIndex + i - 1, null, "주문번호[" + row["orderNo"].ToString() + "] 오류내역: " + orderNo);
                    }

                }
                i++;
                progress.Increase();
            }
            progress.Close();
            // success_cnt counts the m_dtExcel rows that DeliveryUpdate_11st accepted.
            MsgBox.ShowInformation(string.Format("{0}행의 송장번호를 성공적으로 등록하였습니다.\n\n등록되지 않은 건은 로그를 확인하시길 바랍니다.", success_cnt), Properties.Resources.Str01055);

            return true;
        }

        #endregion

        #region [도움말]
        /// <summary>
        /// Tells the user that the courier names in the sheet must match the reference list
        /// exactly, since GetDictionaryCode looks them up by name.
        /// </summary>
        private void btnHelpDeliveryNM_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("택배사명 입력 방법 \r\n아래의 택배사목록(참고용)을 확인한 후 \r\n한글로 정확하게 입력해주십시오.");
        }

        /// <summary>
        /// Tells the user that the delivery method names must match the reference list exactly, for
        /// the same lookup by name.
        /// </summary>
        private void btnHelpDeliveryMethod_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("배송방법 입력 방법 \r\n아래의 배송방법(참고용)을 확인한 후 \r\n한글로 정확하게 입력해주십시오.");
        }
        #endregion

        #region [코드 및 그리드 초기화]
        private void InitSpread_Coupang()
        {
            // Same steps as the other markets, with category 17 for couriers and category 59 for
            // delivery methods. This method also fills the receipt status labels.
            DataTable dataWithoutDS = DbObject.OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 6, 17);
            DataTable dataOrderHistory = null;

            if (dataWithoutDS != null)
            {
                dataOrderHistory = dataWithoutDS.Copy();

                DataRow addAllItem = dataWithoutDS.NewRow();
                addAllItem["code"] = "-1";
                addAllItem["name"] = Properties.Resources.Str00581;

                dataWithoutDS.Rows.InsertAt(addAllItem, 0);
                dataWithoutDS.DefaultView.Sort = "code asc";

                cmbDelivery.DisplayMemberPath = "name";
                cmbDelivery.SelectedValuePath = "code";
                cmbDelivery.ItemsSource = dataWithoutDS.DefaultView;

                dataGridDelivery.ItemsSource = dataOrderHistory;
                if (dataWithoutDS.Rows.Count > 1)
                {
                    cmbDelivery.SelectedValue = m_cfgForm.GetValue("오픈마켓일괄택배사선택_" + i_SiteCateKey.ToString(), "-1").ToString();
                }
                else { cmbDelivery.SelectedValue = "-1"; }
                // 택배사 선택 AllItem
            }

            DataTable dataDeliveryMethod = DbObject.OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 6, 59);
            dataOrderHistory = null;

            if (dataDeliveryMethod != null)
            {
                dataOrderHistory = dataDeliveryMethod.Copy();

                DataRow addAllItem = dataDeliveryMethod.NewRow();
                addAllItem["code"] = "-1";
                addAllItem["name"] = Properties.Resources.Str00581;

                dataDeliveryMethod.Rows.InsertAt(addAllItem, 0);
                dataDeliveryMethod.DefaultView.Sort = "code asc";

                cmbDeliveryMethod.DisplayMemberPath = "name";
                cmbDeliveryMethod.SelectedValuePath = "code";
                cmbDeliveryMethod.ItemsSource = dataDeliveryMethod.DefaultView;

                dataGridDeliveryMethod.ItemsSource = dataOrderHistory;
                if (dataDeliveryMethod.Rows.Count > 1)
                {
                    cmbDeliveryMethod.SelectedValue = m_cfgForm.GetValue("오픈마켓일괄배송방법선택_" + i_SiteCateKey.ToString(), "-1").ToString();
                }
                else { cmbDeliveryMethod.SelectedValue = "-1"; }
                // 배송방법 선택 AllItem
            }

            // These map Coupang receipt status codes to display labels. An unlisted status is
            // shown with the default cancel label.
            dicCoupangReceiptStatus = new Dictionary<string, string>();
            dicCoupangReceiptStatus.Add("RELEASE_STOP_UNCHECKED", "출고중지요청");
            dicCoupangReceiptStatus.Add("RETURNS_UNCHECKED", "반품접수");
            dicCoupangReceiptStatus.Add("VENDOR_WAREHOUSE_CONFIRM", "입고완료");
            dicCoupangReceiptStatus.Add("REQUEST_COUPANG_CHECK", "쿠팡확인요청");
            dicCoupangReceiptStatus.Add("RETURNS_COMPLETED", "반품완료");
        }
        #endregion

        #region [쿠팡 송장등록]
        private bool DataImport_Coupang()
        {
            // success_cnt_0 counts orders attempted, success_cnt_1 counts successful result rows
            // within one order, and success_cnt_2 counts orders whose result rows all succeeded.
            int success_cnt_0 = 0;
            int success_cnt_1 = 0;
            int success_cnt_2 = 0;
            double max = m_dtExcel.Rows.Count;
            MjWpfForms.ProgressDialog progress = new MjWpfForms.ProgressDialog();
            progress.Show(this.Owner, "송장등록하기...", max);

            // Orders are uploaded one per distinct order number, so several sheet rows for the
            // same order become one API call.
            List<string> lOrdOpenIds = m_dtExcel.AsEnumerable().Select(excelRow => excelRow.Field<string>("orderNo")).Distinct().ToList();
            // Selected-only mode drops orders that are not in m_dtTable, walking the list backward
            // as in the validation step.
            if (chkTotalYn.IsChecked == true)           // 그리드에서 선택된 건만
            {
                for (int i = lOrdOpenIds.Count - 1; i >= 0; i--)
                {
                    if (!m_dtTable.AsEnumerable().Any(ordRow => ordRow["orderNo"].ToString() == lOrdOpenIds[i]))
                    {
                        lOrdOpenIds.RemoveAt(i);
                    }
                }
            }
            
            DataRow[] drWaybills;
            DataTable ordTable;
            long shipmentBoxId;
            string status;
            DataTable ord_Items;
            string orderId = string.Empty;
            // The invoice table comes from CreateEmptyInvoicesTable, and the rows below fill its
            // columns by name.
            DataTable dtInvoiceTable = m_modCoupangApi.CreateEmptyInvoicesTable();
            // Each order has its own try, so one failing order is logged and the loop continues
            // with the rest.
            for (int i = 0; i < lOrdOpenIds.Count; i++)
            {
                try
                {
                    success_cnt_0++;
                    success_cnt_1 = 0;
                    // The invoice table is reused across orders and must be emptied first, or rows
                    // from the previous order would be sent again.
                    dtInvoiceTable.Rows.Clear();
                    // orderId is set before the lookups, so the catch can name the order that
                    // failed.
                    orderId = lOrdOpenIds[i];
                    drWaybills = m_dtExcel.AsEnumerable().Where(excelRow => excelRow.Field<string>("orderNo") == orderId).ToArray();

                    ordTable = m_modCoupangApi.OrderSheetSearch(GVar.Db, false, i_OmKey, orderId);
                    // Only the first order row supplies the shipment box ID and the status.
                    shipmentBoxId = GMod.ConvertToLong(ordTable.Rows[0]["shipmentBoxId"]);
                    status = ordTable.Rows[0]["status"].ToString();

                    ord_Items = m_modCoupangApi.OrderSheetDetailSearch(GVar.Db, false, i_OmKey, orderId);

                    if (bIsSplit)
                    {
                        // Split mode sends one invoice row per sheet row, using the option ID as
                        // vendorItemId and the sheet's flags and date.
                        for (int j = 0; j < drWaybills.Length; j++)
                        {
                            DataRow invoice_row = dtInvoiceTable.NewRow();
                            invoice_row["shipmentBoxId"] = shipmentBoxId;
                            invoice_row["orderId"] = GMod.ConvertToLong(orderId);
                            invoice_row["deliveryCompanyCode"] = drWaybills[j]["delivery"];
                            invoice_row["invoiceNumber"] = drWaybills[j]["delivery_invoice"];
                            invoice_row["vendorItemId"] = drWaybills[j]["optionId"];
                            invoice_row["splitShipping"] = drWaybills[j]["splitShipping"];
                            invoice_row["preSplitShipped"] = drWaybills[j]["preSplitShipped"];
                            invoice_row["estimatedShippingDate"] = drWaybills[j]["delivery_date"];
                            dtInvoiceTable.Rows.Add(invoice_row);
                        }
                    }
                    else
                    {
                        // In normal mode, one invoice row is built per order item. Every item uses
                        // the courier and invoice from the first sheet row of that order.
                        for (int j = 0; j < ord_Items.Rows.Count; j++)
                        {
                            DataRow invoice_row = dtInvoiceTable.NewRow();
                            invoice_row["shipmentBoxId"] = shipmentBoxId;
                            invoice_row["orderId"] = GMod.ConvertToLong(orderId);
                            invoice_row["deliveryCompanyCode"] = drWaybills[0]["delivery"];
                            invoice_row["invoiceNumber"] = drWaybills[0]["delivery_invoice"];
                            invoice_row["vendorItemId"] = ord_Items.Rows[j]["vendorItemId"];
                            invoice_row["splitShipping"] = false;
                            invoice_row["preSplitShipped"] = false;
                            invoice_row["estimatedShippingDate"] = "";
                            dtInvoiceTable.Rows.Add(invoice_row);
                        }
                    }
                    DataTable resultTable;
                    // Status INSTRUCT always sends an add. Otherwise split mode chooses by upload
                    // dates, and normal mode always sends an update.
                    if (status == "INSTRUCT")
                    {
                        // 최초 송장 등록인 경우
                        resultTable = m_modCoupangApi.AddOrderSheetInvoices(GVar.Db, false, i_OmKey, dtInvoiceTable);
                    }
                    else
                    {
                        if (bIsSplit)
                        {
                            /// UPLOAD는 이 배송건들이 처음 보내지는 송장번호인 경우만 유효하다. UPDATE는 이미 보내졌던 송장번호인 경우만 유효하다.
                            DataRow[] drUploadShipments = ord_Items.AsEnumerable().Where(itemRow => string.IsNullOrEmpty(itemRow.Field<String>("invoiceNumberUploadDate"))).ToArray();
                            // uploadCount is the number of invoice rows whose vendorItemId matches
                            // an item with no invoice upload date. For example, three rows with
                            // two new items gives 2, which is the mixed case.
                            int uploadCount = 0;
                            for (int j = 0; j < dtInvoiceTable.Rows.Count; j++)
                            {
                                // 교차값 (처음 보내는 송장번호)
                                if (drUploadShipments.Where(row => row.Field<Int64>("vendorItemId").ToString() == dtInvoiceTable.Rows[j]["vendorItemId"].ToString()).Count() > 0)
                                {
                                    uploadCount++;
                                }
                            }

                            // If every row is new, the add call is used. If none are new, the
                            // update call is used. A mix throws, and the per-order catch logs it.
                            if (uploadCount == dtInvoiceTable.Rows.Count)
                            {
                                // 해당 분리배송건은 아직 한 번도 송장번호를 보내지 않은 주문건
                                resultTable = m_modCoupangApi.AddOrderSheetInvoices(GVar.Db, false, i_OmKey, dtInvoiceTable);
                            }
                            else if (uploadCount == 0)
                            {
                                // 이미 송장번호를 등록한 적이 있는 분리배송건
                                resultTable = m_modCoupangApi.UpdateOrderSheetInvoices(GVar.Db, false, i_OmKey, dtInvoiceTable);
                            }
                            else
                            {
                                // 여러개를 같이 보내는데 처음 보내는 상품도 있고 다시 보내는 상품도 있는 경우 (처음 보내는 경우와 2차로 보낼 때를 이상하게 나눠서 보낸 경우)
                                throw new Exception("새로 업로드하는 상품과 업데이트해야하는 상품이 섞여 있습니다. 분리해서 처리해주세요.");
                            }
                        }
                        else
                        {
                            // 분리배송이 아니면 업데이트 호출
                            resultTable = m_modCoupangApi.UpdateOrderSheetInvoices(GVar.Db, false, i_OmKey, dtInvoiceTable);
                        }
                    }
                    // Each result row reports succeed as text parsed to a bool, and the
                    // resultMessage of a failed row is logged.
                    for (int j = 0; j < resultTable.Rows.Count; j++)
                    {
                        if (bool.Parse(resultTable.Rows[j]["succeed"].ToString()))
                        {
                            success_cnt_1++;
                        }
                        else
                        {
                            AddLog(string.Format("[송장업로드 실패] {0}", resultTable.Rows[j]["resultMessage"]));
                        }
                    }
                    // An order counts as one success only when every result row succeeded. The
                    // final message therefore counts orders, not sheet rows.
                    if (success_cnt_1 == resultTable.Rows.Count) { success_cnt_2++; }
                }
                catch (Exception e0)
                {
                    AddLog("[송장업로드 실패] 주문번호[" + orderId + "] : " + e0.Message);
                }

            }
            progress.Close();
            // The count shown is of orders uploaded in full, although the message wording speaks
            // of rows.
            MsgBox.ShowInformation(string.Format("{0}행의 송장번호를 성공적으로 등록하였습니다.\n\n등록되지 않은 건은 로그를 확인하시길 바랍니다.", success_cnt_2), Properties.Resources.Str01055);
            return true;
        }
        #endregion
        /// <summary>
        /// Explains the split flag: False when the whole order ships at once, True when its items
        /// ship under several invoices.
        /// </summary>
        private void btnHelpSplitShipping_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("분리배송여부 입력 방법 \r\n1개의 주문번호에 전체상품을 보내는 경우 False \r\n1개의 주문번호에 상품을 분리하여 여러 송장번호로 배송하는 경우 True");
        }

        /// <summary>
        /// Explains the pre-split flag: False with no split or on a first split, True once part of
        /// the order has already shipped split. The validation checks the same rule.
        /// </summary>
        private void btnHelpPreSplitShipped_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("분리배송중인지 여부 입력 방법 \r\n분리배송을 하지 않거나 처음 분리배송 할 경우 False \r\n해당 주문번호에 이미 분리배송을 진행한 상품이 있는 경우 True");
        }

        /// <summary>
        /// The help text appears only for Coupang. Other markets get no message.
        /// </summary>
        private void btnHelpDelivery_date_Click(object sender, RoutedEventArgs e)
        {
            if((i_SiteCateKey == 6)) { MsgBox.ShowInformation("분리배송 시에는 송장번호 또는 출고예정일 둘중에 한가지만 입력한다. "); }
        }

        /// <summary>
        /// Shows the same Coupang-only note as the date help button.
        /// </summary>
        private void btnHelpDelivery_invoice_Click(object sender, RoutedEventArgs e)
        {
            if ((i_SiteCateKey == 6)) { MsgBox.ShowInformation("분리배송 시에는 송장번호 또는 출고예정일 둘중에 한가지만 입력한다. "); }
        }
    }
}
