/*
 * Lets the user pick an Excel workbook and sheet, shows the sheet's rows in a grid, maps sheet
 * columns to product fields through combo boxes, and turns a chosen row range into a table of
 * barcode-print rows in m_dtExcel. Opening or refreshing a file first lists the usable sheets over
 * OleDb (InitExcelSheet) and then loads the selected one (LoadExcelSheet). Loading refills every
 * field combo box with the grid's column captions, so combo index i names grid column i. Import
 * runs IsValidControls, asks for confirmation, then runs IsValidBaseData and IsValidDataType.
 * These look each row up in product_m and product_d by the chosen compare field and fill
 * m_dtExcel; success sets DialogResult to true. Each step writes to a log list, and entries tagged
 * with a row can jump back to the grid cell they refer to.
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
using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfForms.ZipCode;
using MjWpfControls;
using J3Main.Modules;
using J3Main.Properties;
using Microsoft.Win32;

namespace J3Main
{
    /// <summary>
    /// BarCodePrintImportWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BarCodePrintImportWindow : Window
    {
        #region Define

        /// <summary>
        /// ListView에 추가되는 아이템 클래스.
        /// </summary>
        private class ListViewLog
        {
            /// <summary>ListView에 출력되는 날짜 및 시간.</summary>
            public string logDateTime { get; set; }

            /// <summary>로그 메시지.</summary>
            public string logMessage { get; set; }

            /// <summary>행 인덱스.</summary>
            public string logExcelRow { get; set; }

            /// <summary>열 인덱스.</summary>
            public string logExcelColumn { get; set; }

            /// <summary>열 명칭.</summary>
            public string logHeaderCaption { get; set; }

            /// <summary>현재 선택한 열과 대상이 되는 ComboBox 라벨</summary>
            public string logComboBoxLabel { get; set; }

            /// <summary>
            /// 지정한 클래스의 멤버 데이터에 대한 문자열 출력. [로그 출력 시간] 로그 메시지.
            /// </summary>
            /// <returns>String</returns>
            public override string ToString()
            {
                // Entries from the plain-message AddLog leave logExcelRow empty and print as
                // "[time] message". Row-tagged entries insert the one-based row and the column
                // caption, so row "5", caption "Price" and message "m" give "[time] 5, Price : m".
                // CopyLog and SaveLog both write this text.
                string rowLog = logExcelRow.Equals(string.Empty) ? string.Empty : logExcelRow + ", " + logHeaderCaption + " : ";
                return "[" + logDateTime + "] " + rowLog + logMessage;
            }
        }

        /// <summary>
        /// Stored in each field combo box's Tag. label is the caption of the Label beside the box;
        /// it is used when auto-matching sheet columns and in log messages. field is the m_dtExcel
        /// column name that the mapping stands for.
        /// </summary>
        private class ComboBoxTag
        {

            /// <summary>
            /// Both arguments default to empty strings, so a tag built without arguments has an
            /// empty label; InitComboBox passes both for all eight field boxes.
            /// </summary>
            public ComboBoxTag(string _label = "", string _field = "")
            {
                this.label = _label;
                this.field = _field;
            }
            public string label { get; set; }
            public string field { get; set; }
        }

        /// <summary>
        /// 엑셀 데이터 등록시 에러 타입 정의
        /// </summary>
        private enum ImportErrorType
        {
            /// <summary>
            /// 비교컬럼 데이터가 중복되었을 경우.
            /// </summary>
            DUPLICATION,

            /// <summary>
            /// 엑셀파일의 타입이 지정한 타입과 일치하지 않을 경우.
            /// </summary>
            DATA,

            /// <summary>
            /// 셀에 데이터가 비어있을 경우.
            /// </summary>
            GAP
        }

        #endregion

        #region Properties

        /// <summary>
        /// Result of an import attempt. SetBarcodeEmptyTable rebuilds it from scratch each time
        /// IsValidDataType runs, and it then gets one row per accepted sheet row. The constructor
        /// sets it to null, so it stays null until an import is attempted.
        /// </summary>
        public DataTable m_dtExcel { get; set; }

        /// <summary>
        /// Chooses the price source in Get_Price when no price column is mapped. 0 reads
        /// product_d.baseprice, 1 reads product_d.saleprice, and any other value n reads the sale
        /// multi-price row whose seq is n - 1. Nothing in this class assigns it, so it holds
        /// whatever the creator of the window set.
        /// </summary>
        public int i_PriceType { get; set; }
        /// <summary>
        /// Picks which stored barcode replaces the sheet's barcode for a found product. 0 to 2
        /// select pce_bcode1 to pce_bcode3, and 3 to 5 select box_bcode1 to box_bcode3. Any other
        /// value keeps the sheet value with barcode type 0.
        /// </summary>
        public int i_BarcodeType { get; set; }

        /// <summary>
        /// Together with i_CurBoxBarcodeSalePriceType, lets Get_Price skip the pack-quantity
        /// multiplication for type-1 barcodes. When this is true and the current type is 0, such a
        /// barcode is priced at the single sale price.
        /// </summary>
        public bool b_UseBoxBarcodeSalePriceType { get; set; }
        /// <summary>
        /// Read only when b_UseBoxBarcodeSalePriceType is true and the barcode type is 1. A value
        /// of 0 disables the pack multiplication; any other value keeps it.
        /// </summary>
        public int i_CurBoxBarcodeSalePriceType { get; set; }
        #endregion

        #region Fields

        /// <summary>BarCodePrintImportWindow Form 정보 변수.</summary>
        private IConfigManager m_cfgForm;

        /// <summary>객체 dataGridExcel DataGrid 정보 변수.</summary>
        private IConfigManager m_cfgGrid_Main;

        /// <summary>from 쪽 count.</summary>
        private int m_fromIndex;

        /// <summary>to 쪽 count.</summary>
        private int m_toIndex;

        #endregion

        #region Initialization

        /// <summary>
        /// BarCodePrintImportWindow 생성자.
        /// </summary>
        public BarCodePrintImportWindow()
        {
            // Per-user settings for the form are looked up by the class name, and the grid's
            // settings by the form ID with a "_Main" suffix, so the grid layout is stored apart
            // from the form's own values.
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid_Main = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Main");
            m_dtExcel = null;
        }

        /// <summary>
        /// 창이 로드될 때 발생하는 이벤트
        /// </summary>
        /// <param name="sender">이벤트가 발생한 컨트롤</param>
        /// <param name="e">이벤트 게시자와 원하는 이벤트 데이터를 전달하는 클래스</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If either the shared window setup or control initialization reports failure, the
            // window closes at once. InitControls returns true on all of its paths.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }

            if (!InitControls()) { Close(); return; }
        }

        /// <summary>
        /// 창이 표시된 후 저장된 엑셀 경로가 있으면 새로고침
        /// </summary>
        /// <param name="sender">이벤트가 발생한 컨트롤</param>
        /// <param name="e">이벤트 데이터</param>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Runs after Loaded, by which point InitControls has put the remembered workbook path
            // into txtPath if that file still exists. Clicking Refresh then lists the workbook's
            // sheets and loads the first, so the last workbook reappears without reopening it.
            if (txtPath.Text != "")
            {
                ControlsUtil.PerformClick(btnRefresh);
            }
        }

        /// <summary>
        /// 창이 닫힐 때 발생하는 이벤트
        /// </summary>
        /// <param name="sender">이벤트가 발생한 컨트롤</param>
        /// <param name="e">이벤트 게시자와 원하는 이벤트 데이터를 전달하는 클래스</param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// 키보드 입력 처리
        /// </summary>
        /// <param name="sender">이벤트가 발생한 컨트롤</param>
        /// <param name="e">이벤트 게시자와 원하는 이벤트 데이터를 전달하는 클래스</param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Shortcuts fire only without modifiers, so Ctrl+F5 or Shift+F2 pass through. Marking
            // the key as handled stops the previewed key from reaching the focused control as
            // well.
            switch (e.Key)
            {
                case Key.F2: // 파일열기
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnOpen);
                        e.Handled = true;
                    }
                    break;
                case Key.F5: // 새로고침
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnRefresh);
                        e.Handled = true;
                    }
                    break;
            }
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// 파일열기 버튼 클릭했을 때 이벤트
        /// </summary>
        /// <param name="sender">이벤트가 발생한 컨트롤</param>
        /// <param name="e">이벤트 게시자와 원하는 이벤트 데이터를 전달하는 클래스</param>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // A cancelled or failed dialog returns false, so the grid keeps the sheet it already
            // showed; only a newly chosen file triggers a reload.
            if (OpenFile())
            {
                ControlsUtil.PerformClick(btnRefresh);
            }
            
        }

        /// <summary>
        /// 새로고침 버튼 클릭했을 때 이벤트
        /// </summary>
        /// <param name="sender">이벤트가 발생한 컨트롤</param>
        /// <param name="e">이벤트 게시자와 원하는 이벤트 데이터를 전달하는 클래스</param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Loading takes two steps: InitExcelSheet reads the workbook's table list into
            // cmbSheet and selects the first entry, then LoadExcelSheet reads that sheet into the
            // grid. A failure in either step clears the whole form through ResetControls,
            // including the path, so the file must be picked again.
            Cursor = Cursors.Wait;
            
            if (!InitExcelSheet())
            {
                ResetControls();
                // The wait cursor is put back on each exit path because nothing else restores it.
                Cursor = Cursors.Arrow;
                return;
            }

            if (!LoadExcelSheet())
            {
                ResetControls();
            }

            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 등록하기 버튼 클릭했을 때 이벤트
        /// </summary>
        /// <param name="sender">이벤트가 발생한 컨트롤</param>
        /// <param name="e">이벤트 게시자와 원하는 이벤트 데이터를 전달하는 클래스</param>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {

            Cursor = Cursors.Wait;
            // Order matters here. IsValidControls also fills m_fromIndex and m_toIndex through
            // IsValidRange, and the confirmation text below uses them. Example: with the range box
            // checked for rows 3 to 7, the prompt names rows [3] to [7], total [5].
            if (!IsValidControls())
            {
                Cursor = Cursors.Arrow;
                return;
            }

            if (MsgBox.ShowYesNo(string.Format("[{0}]행부터 [{1}]행까지 총[{2}]행에 바코드 정보를 등록하시겠습니까?", m_fromIndex, m_toIndex, m_toIndex - m_fromIndex + 1)) != MessageBoxResult.Yes)
            {
                Cursor = Cursors.Arrow;
                return;
            }

            AddLog(Properties.Resources.Str04390);

            // IsValidExcelData first checks the compare column for blanks, then builds m_dtExcel
            // row by row against the product database. Each failure has already been written to
            // the log, so only a summary message is shown here.
            if (!IsValidExcelData())
            {
                Cursor = Cursors.Arrow;
                AddLog(Properties.Resources.Str04388);
                MsgBox.ShowInformation(Properties.Resources.Str04385, GMod.GetApplicationProductName());
                return;
            }

            AddLog(Properties.Resources.Str04388);
            AddLog(Properties.Resources.Str04395);

            Cursor = Cursors.Arrow;
            AddLog(Properties.Resources.Str04389);
            // When the window was opened with ShowDialog, setting DialogResult closes it and
            // returns true to the caller, which can then read m_dtExcel. Closing any other way
            // makes ShowDialog return false.
            DialogResult = true;
        }

        /// <summary>
        /// 닫기 버튼 클릭했을 때 이벤트
        /// </summary>
        /// <param name="sender">이벤트가 발생한 컨트롤</param>
        /// <param name="e">이벤트 게시자와 원하는 이벤트 데이터를 전달하는 클래스</param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 엑셀 파일 경로 텍스트박스 키 입력 이벤트
        /// </summary>
        /// <param name="sender">이벤트가 발생한 컨트롤</param>
        /// <param name="e">이벤트 게시자와 원하는 이벤트 데이터를 전달하는 클래스</param>
        private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter in an empty path box opens the file dialog. When the box has text,
            // ControlsUtil.MyMoveFocus decides whether the key moves focus on; if it does, the
            // event is marked handled, otherwise focus is pulled back to the path box.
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

        /// <summary>
        /// 경로창 옆 버튼 클릭했을 때 이벤트
        /// </summary>
        /// <param name="sender">이벤트가 발생한 컨트롤</param>
        /// <param name="e">이벤트 게시자와 원하는 이벤트 데이터를 전달하는 클래스</param>
        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.PerformClick(btnOpen);
        }

        /// <summary>
        /// 엑셀 시트 컬렉션 변경시 이벤트
        /// </summary>
        /// <param name="sender">이벤트가 발생한 컨트롤</param>
        /// <param name="e">이벤트 게시자와 원하는 이벤트 데이터를 전달하는 클래스</param>
        private void cmbSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty for the first selection after the list is refilled, as when
            // InitExcelSheet sets SelectedIndex to 0, so that change is ignored and
            // btnRefresh_Click does the single load. Clearing the list leaves SelectedItem null,
            // which is ignored too. Only a user switching sheets reloads here.
            if (e.RemovedItems.Count == 0 || cmbSheet == null || cmbSheet.SelectedItem == null)
            {
                return;
            }

            // A failed load resets every control, including the path, so the file must be chosen
            // again.
            if (!LoadExcelSheet())
            {
                ResetControls();
                return;
            }
        }

        /// <summary>
        /// 범위 체크박스 클릭시 이벤트
        /// </summary>
        /// <param name="sender">이벤트가 발생한 컨트롤</param>
        /// <param name="e">이벤트 게시자와 원하는 이벤트 데이터를 전달하는 클래스</param>
        private void chkRange_Click(object sender, RoutedEventArgs e)
        {
            // IsValidRange reads the From and To boxes only when this box is checked; enabling or
            // disabling them follows that rule.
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
        /// 로그 복붙하기 버튼 클릭했을 때 이벤트
        /// </summary>
        /// <param name="sender">이벤트가 발생한 컨트롤</param>
        /// <param name="e">이벤트 게시자와 원하는 이벤트 데이터를 전달하는 클래스</param>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyLog(true);
        }

        /// <summary>
        /// 로그 저장하기 버튼 클릭했을 때 이벤트
        /// </summary>
        /// <param name="sender">이벤트가 발생한 컨트롤</param>
        /// <param name="e">이벤트 게시자와 원하는 이벤트 데이터를 전달하는 클래스</param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            SaveLog(true);
        }

        /// <summary>
        /// 로그 지우기 버튼 클릭했을 때 이벤트
        /// </summary>
        /// <param name="sender">이벤트가 발생한 컨트롤</param>
        /// <param name="e">이벤트 게시자와 원하는 이벤트 데이터를 전달하는 클래스</param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteLog(true);
        }

        /// <summary>
        /// ListView에서 항목 선택 시 키보드 이벤트 처리
        /// </summary>
        /// <param name="sender">이벤트가 발생한 컨트롤</param>
        /// <param name="e">이벤트 게시자와 원하는 이벤트 데이터를 전달하는 클래스</param>
        private void listViewLog_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:    // 드래그 선택된 항목 엑셀 선택시키기
                    // Enter jumps to the cell of the first selected entry; entries without a row
                    // are ignored by ExcelCellSelection.
                    ExcelCellSelection((ListViewLog)listViewLog.SelectedItem);
                    break;

                case Key.A:     // 전체선택
                    // Ctrl+A, Ctrl+C and Ctrl+S act on the list, while plain A, C and S do
                    // nothing. Delete needs no modifier, and DeleteLog asks for confirmation.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control) { listViewLog.SelectAll(); }
                    break;

                case Key.C:     // 선택 로그 복사
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control) { CopyLog(false); }
                    break;

                case Key.S:     // 선택 로그 저장
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control) { SaveLog(false); }
                    break;

                case Key.Delete:     // 선택 로그 삭제
                    DeleteLog(false);
                    break;
            }
        }

        /// <summary>
        /// ListView 아이템 더블클릭 이벤트 처리
        /// </summary>
        /// <param name="sender">이벤트가 발생한 컨트롤</param>
        /// <param name="e">이벤트 게시자와 원하는 이벤트 데이터를 전달하는 클래스</param>
        private void listViewLog_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // When the click lands on a row, the DataContext of the clicked element is the log
            // entry. Clicks on empty space or headers yield no ListViewLog and are ignored.
            var viewItem = ((FrameworkElement)e.OriginalSource).DataContext as ListViewLog;

            if (viewItem != null)
            {
                ExcelCellSelection(viewItem);
            }

        }

        /// <summary>
        /// 로그 복사하기 이벤트 처리
        /// </summary>
        /// <param name="sender">이벤트가 발생한 컨트롤</param>
        /// <param name="e">이벤트 게시자와 원하는 이벤트 데이터를 전달하는 클래스</param>
        private void mnuCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyLog(false);
        }

        /// <summary>
        /// 로그 저장하기 이벤트 처리
        /// </summary>
        /// <param name="sender">이벤트가 발생한 컨트롤</param>
        /// <param name="e">이벤트 게시자와 원하는 이벤트 데이터를 전달하는 클래스</param>
        private void mnuSave_Click(object sender, RoutedEventArgs e)
        {
            SaveLog(false);
        }

        /// <summary>
        /// 로그 삭제하기 이벤트 처리
        /// </summary>
        /// <param name="sender">이벤트가 발생한 컨트롤</param>
        /// <param name="e">이벤트 게시자와 원하는 이벤트 데이터를 전달하는 클래스</param>
        private void mnuDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteLog(false);
        }

        /// <summary>
        /// 로그 전체 선택하기 이벤트 처리
        /// </summary>
        /// <param name="sender">이벤트가 발생한 컨트롤</param>
        /// <param name="e">이벤트 게시자와 원하는 이벤트 데이터를 전달하는 클래스</param>
        private void mnuSelectAll_Click(object sender, RoutedEventArgs e)
        {
            listViewLog.SelectAll();
        }

        private void cmbDelivery_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
        }

        #endregion

        #region Method

        /// <summary>
        /// ComboBox, DataGrid 등 경우에 따른 컨트롤 초기화 작업
        /// </summary>
        /// <returns>정상일 경우 True 예외 발생 시 False</returns>
        private bool InitControls()
        {
            // Combo box tags are set here before any sheet is loaded. FillComboBoxItems skips
            // boxes without a Tag, and SelectComboBoxItem matches columns against the tag label.
            InitDataGrid();
            InitComboBox();

            // Restores the compare type saved by cmbProdCmpType_SelectionChanged, falling back to
            // "0" when none was saved; int.Parse throws if the stored value is not a number.
            cmbProdCmpType.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbProdCmpType", "0"));

            // The remembered path is kept only if the file still exists. Otherwise the setting is
            // cleared and saved, so the stale path is not offered again.
            string filePath = Settings.Default.ImportExcelPath_SLinkerDelivery;
            if (File.Exists(filePath))
            {
                txtPath.Text = filePath;
            }
            else
            {
                Settings.Default.ImportExcelPath_SLinkerDelivery = string.Empty;
                Settings.Default.Save();
            }

            return true;
        }

        /// <summary>
        /// DataGrid 초기화 작업
        /// </summary>
        private void InitDataGrid()
        {
            dataGridExcel.SetMjStyle(m_cfgGrid_Main, this, MjDataGrid.MjDataGridStyle.VIEW);
        }

        /// <summary>
        /// ComboBox 초기화 작업
        /// </summary>
        /// <returns>정상일 경우 true, 예외 발생 시 false</returns>
        private bool InitComboBox()
        {
            try
            {
                // Each label's caption becomes the tag label, and the second argument names the
                // matching m_dtExcel column. A label with null content makes ToString throw, and
                // the message is shown.
                cmbCode1.Tag = new ComboBoxTag(lblCode1.Content.ToString(), "code1");
                cmbCode2.Tag = new ComboBoxTag(lblCode2.Content.ToString(), "code2");
                cmbName.Tag = new ComboBoxTag(lblName.Content.ToString(), "name");
                cmbNamePrint.Tag = new ComboBoxTag(lblNamePrint.Content.ToString(), "name_print");
                cmbNorm.Tag = new ComboBoxTag(lblNorm.Content.ToString(), "norm");
                cmbBarcode.Tag = new ComboBoxTag(lblBarcode.Content.ToString(), "pce_bcode1");
                cmbPrice.Tag = new ComboBoxTag(lblPrice.Content.ToString(), "price");
                cmbCnt.Tag = new ComboBoxTag(lblCnt.Content.ToString(), "cnt");
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 엑셀 파일 오픈 후 경로창에 엑셀 파일 경로 표시
        /// </summary>
        /// <returns>정상일 경우 True, 파일이 존재하지 않을 경우 및 예외 발생 시 false 반환.</returns>
        private bool OpenFile()
        {
            string sPath = string.Empty;
            try
            {

                OpenFileDialog dlg = new OpenFileDialog();
                // The dialog starts in the remembered file's folder, or on the desktop when no
                // path is remembered. A remembered path whose file is gone is cleared, and the
                // dialog then uses its own default folder.
                sPath = Settings.Default.ImportExcelPath_SLinkerDelivery;

                if (sPath == String.Empty)
                {
                    dlg.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
                else if (File.Exists(sPath))
                {
                    dlg.InitialDirectory = Path.GetDirectoryName(sPath);
                }
                else
                {
                    Settings.Default.ImportExcelPath_SLinkerDelivery = string.Empty;
                    Settings.Default.Save();
                }

                dlg.DefaultExt = ".xls";
                // The filter covers .xls, .xlsx and .xlsm; DefaultExt only applies to names typed
                // without an extension.
                dlg.Filter = "Excel file|*.xls;*.xlsx;*.xlsm";

                bool? result = dlg.ShowDialog();

                if (result != true)
                {
                    return false;
                }

                if (!File.Exists(dlg.FileName))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04393);
                    return false;
                }

                // The chosen path is shown and saved at once, so InitControls and the next open
                // dialog use it even if loading the file later fails.
                txtPath.Text = dlg.FileName;
                if (txtPath.Text != "" || txtPath.Text != String.Empty)
                {
                    Settings.Default.ImportExcelPath_SLinkerDelivery = txtPath.Text;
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
        /// Control 컨트롤 초기화
        /// </summary>
        private void ResetControls()
        {
            // Clears the path, the sheet list, the grid rows and every field combo's items, then
            // refreshes the row count and logs the reset. The combos are found by walking the
            // visual children of fieldComboBoxes.
            txtPath.Text = string.Empty;
            cmbSheet.Items.Clear();
            dataGridExcel.ItemsSource = null;

            foreach (MjComboBox item in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                item.ItemsSource = null;
            }

            RefreshDataCount();
            AddLog(Properties.Resources.Str04387);
        }

        /// <summary>
        /// 엑셀 파일의 시트 초기화
        /// </summary>
        /// <returns>정상일 경우 True, 엑셀 파일 경로가 비어있거나 null일 경우 및 엑셀 파일 시트가 없을 경우 및 예외 발생시 False 반환.</returns>
        private bool InitExcelSheet()
        {
            OleDbConnection conn = null;
            try
            {
                // The message has the path appended, so the user sees which file could not be
                // found.
                if (txtPath.Text == null || txtPath.Text == string.Empty || File.Exists(txtPath.Text) == false)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04392 + " " + txtPath.Text);
                    return false;
                }

                // GMod.GetExcelConnectString builds the connection string for the file. The Tables
                // schema returns one TABLE_NAME per worksheet or named range, and the loop below
                // filters that list.
                conn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text));
                conn.Open();
                DataTable schemaTable = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

                if (schemaTable == null)
                {
                    conn.Close();
                    MsgBox.ShowInformation(Properties.Resources.Str04391);
                    return false;
                }

                // DisplayMemberPath and SelectedValuePath bind to the KeyValuePair's Value and
                // Key. The user therefore sees the cleaned sheet name, while SelectedValue yields
                // the raw TABLE_NAME that LoadExcelSheet puts in its SELECT.
                cmbSheet.Items.Clear();
                cmbSheet.DisplayMemberPath = "Value";
                cmbSheet.SelectedValuePath = "Key";

                List<KeyValuePair<string, string>> sheetList = new List<KeyValuePair<string, string>>();
                for (int i = 0; i < schemaTable.Rows.Count; i++)
                {
                    var data = schemaTable.Rows[i]["TABLE_NAME"].ToString();
                    // Splitting at '$' separates the sheet part from any suffix. Example: "'Sheet
                    // 1$'" gives ["'Sheet 1", "'"] and is shown as "Sheet 1".
                    // "Sheet1$_FilterDatabase" has a suffix containing FilterDatabase and is
                    // skipped.
                    string[] sheets = data.Split('$');

                    // FilterDatabase -> Sheet 선택시 오류. 시트더블클릭 오류. Print_Titles -> Sheet 더블클릭 오류
                    if (sheets.Length > 1)
                    {
                        if (sheets[1].Contains("FilterDatabase") || sheets[1].Contains("Print_Titles")) { continue; }
                    }
                
                    // The sheet part is filtered by name as well; the two range names are compared
                    // in upper case, and DvListSource1 only in its exact case.
                    if (sheets[0].Contains("DvListSource1") || sheets[0].ToUpper().Contains("FILTERDATABASE") || sheets[0].ToUpper().Contains("PRINT_TITLES")) { continue; }

                    // Each remaining table is opened once to test HasRows. Tables whose reader
                    // reports no rows are left out of the list, so an empty sheet cannot be
                    // selected.
                    OleDbCommand cmd = new OleDbCommand("SELECT * FROM [" + schemaTable.Rows[i]["TABLE_NAME"].ToString() + "]", conn);
                    OleDbDataReader rs = cmd.ExecuteReader();
                    bool hasRows = rs.HasRows;
                    rs.Close();
                    if (!hasRows) { continue; }

                    var display = sheets[0];
                    var value = schemaTable.Rows[i]["TABLE_NAME"].ToString();
                    cmbSheet.Items.Add(new KeyValuePair<string, string>(value, display.Replace("'", "").Trim()));

                }

                // Index 0 is the first usable sheet. cmbSheet_SelectionChanged ignores this change
                // because nothing was removed, and btnRefresh_Click loads the sheet afterwards.
                cmbSheet.SelectedIndex = 0;

                conn.Close();
            }
            catch (InvalidOperationException)
            {
                // OleDb throws InvalidOperationException when the provider named in the connection
                // string is not registered on the machine. That case goes to
                // GVar.SetUpAccessDataBaseX64 without a message, and the refresh fails.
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
                // The finally block disposes the connection on every path, including early returns
                // and exceptions.
                if (conn != null)
                {
                    conn.Dispose();
                }
            }

            return true;
        }

        /// <summary>
        /// 엑셀 파일 시트를 불러오고 DataGrid 및 ComboBox에 각각의 컬럼들을 설정하는 역할을 함.
        /// </summary>
        /// <returns>정상일 경우 True 반환, 엑셀 파일의 유효성 체크에 실패하거나 예외일 경우 False 반환.</returns>
        private bool LoadExcelSheet()
        {
            try
            {

                // Needs an existing file and a selected sheet; a failed check has already shown
                // its message.
                if (!IsValidExcelFile())
                {
                    return false;
                }

                DataTable dtbl = new DataTable();
                using (OleDbConnection conn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text)))
                {
                    conn.Open();

                    // SelectedValue is the raw TABLE_NAME, put in brackets as the table to read.
                    OleDbCommand cmd = new OleDbCommand("SELECT * FROM [" + cmbSheet.SelectedValue.ToString() + "]", conn);

                    OleDbDataAdapter adpt = new OleDbDataAdapter();
                    adpt.SelectCommand = cmd;

                    // Fill creates the DataTable's columns from the sheet, and the using block
                    // closes the connection before the grid is bound.
                    adpt.Fill(dtbl);
                }

                // Binding replaces the grid's rows and columns. FillComboBoxItems reads the grid's
                // columns, so it has to run after this line.
                dataGridExcel.ItemsSource = dtbl;

                RefreshDataCount();
                FillComboBoxItems();

                // The log names the sheet by its display value, not by the raw table name.
                string msg = string.Format(Properties.Resources.Str04399, ((KeyValuePair<string, string>)cmbSheet.SelectedItem).Value.ToString());
                AddLog(msg);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// DataGrid 전체행의 Visible값을 Label에 표시
        /// </summary>
        private void RefreshDataCount()
        {
            if (dataGridExcel == null) { return; }

            // Shown with thousands separators, so 1234 rows appear as "1,234".
            txtDataCnt.Text = dataGridExcel.VisibleRowCount.ToString("#,##0");
        }

        /// <summary>
        /// 비교컬럼 선택 ComboBox에 엑셀 컬럼명을 한 번에 추가
        /// </summary>
        private void FillComboBoxItems()
        {
            // ComboBox 아이템 설정
            List<string> lstItems = new List<string>();
            // Slot 0, "*", means no column is mapped. The loop starts at grid column 1, so combo
            // index i names grid column i, and later code passes SelectedIndex straight to
            // dataGridExcel.Columns.
            lstItems.Add("*");
            for (int i = 1; i < dataGridExcel.Columns.Count; i++)
            {
                lstItems.Add(dataGridExcel.Columns[i].HeaderCaption.ToString());
            }

            foreach (MjComboBox item in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                // Combo boxes without a tag are not field mappings and keep their items. All
                // tagged boxes share one list instance.
                if (item.Tag == null) { continue; }
                item.ItemsSource = lstItems;
                SelectComboBoxItem(item);
            }
        }

        /// <summary>
        /// 개별 ComboBox 첫 아이템 선택
        /// </summary>
        /// <param name="_cmb"></param>
        private void SelectComboBoxItem(ComboBox _cmb)
        {
            // Selects the first sheet column whose caption equals the box's tag label, so a sheet
            // whose headers match the on-screen labels maps itself.
            if (_cmb == null || _cmb.Tag == null) { return; }

            for (int index = 0; index < _cmb.Items.Count; index++)
            {
                string strItemName = _cmb.Items[index].ToString();
                string strComboName = string.Empty;
                bool isKrMerge = false;

                // Two alias rules widen the match. A caption containing Str00074 counts for a box
                // whose label contains Str00711, and a caption equal to Str01097 counts for a box
                // whose label contains Str00713. The alias only selects the column when the label
                // equals that resource string exactly.
                if (strItemName.Contains(Properties.Resources.Str00074) && ((ComboBoxTag)_cmb.Tag).label.Contains(Properties.Resources.Str00711))
                {
                    isKrMerge = true;
                    strComboName = Properties.Resources.Str00711;
                }

                if (strItemName.ToString().Equals(Properties.Resources.Str01097) && ((ComboBoxTag)_cmb.Tag).label.Contains(Properties.Resources.Str00713))
                {
                    isKrMerge = true;
                    strComboName = Properties.Resources.Str00713;
                }

                if (strItemName.Equals(((ComboBoxTag)_cmb.Tag).label) || (isKrMerge && strComboName.Equals(((ComboBoxTag)_cmb.Tag).label)))
                {
                    _cmb.SelectedIndex = index;
                    return;
                }
            }

            // With no match the box stays on "*", so the field is unmapped.
            _cmb.SelectedIndex = 0;
        }

        /// <summary>
        /// 등록 결과 ListView에 log 추가.
        /// </summary>
        /// <param name="_message">로그 메시지.</param>
        private void AddLog(string _message)
        {
            try
            {
                ListViewLog viewLog = new ListViewLog();

                // Plain messages carry no row or column, so ExcelCellSelection ignores them. The
                // list scrolls to the newest entry after each add.
                viewLog.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                viewLog.logMessage = _message;
                viewLog.logExcelRow = string.Empty;
                viewLog.logExcelColumn = string.Empty;
                viewLog.logHeaderCaption = string.Empty;
                viewLog.logComboBoxLabel = string.Empty;

                listViewLog.Items.Add(viewLog);

                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 등록 결과 ListView에 log 추가.
        /// </summary>
        /// <param name="_type">등록 에러 타입.</param>
        /// <param name="_rowIndex">해당 로그를 출력하는 시점의 DataRow 인덱스.</param>
        /// <param name="_cmb">해당 로그를 출력하는 시점에 선택한 ComboBox 인덱스.</param>
        /// <param name="_sMsg">기타 메세지</param>
        private void AddLog(ImportErrorType _type, int _rowIndex, MjComboBox _cmb = null, string _sMsg = "")
        {
            try
            {
                string logMsg = string.Empty;

                // Every error type formats its text from the combo box's tag label, so callers
                // pass the box whose column the error concerns.
                switch (_type)
                {
                    case ImportErrorType.DUPLICATION:
                        logMsg = string.Format(Properties.Resources.Str04401, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.DATA:
                        logMsg = string.Format(Properties.Resources.Str04396, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.GAP:
                        logMsg = string.Format("[자료검사 오류] 엑셀의 {0}이(가) 비어있습니다.", ((ComboBoxTag)_cmb.Tag).label);
                        break;
                }

                ListViewLog viewLog = new ListViewLog();

                viewLog.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                viewLog.logMessage = logMsg;
                // The stored row is one-based, and ExcelCellSelection subtracts 1 again. The
                // column index is the combo's SelectedIndex, which names the same grid column, so
                // the caption is read from dataGridExcel.Columns at that index. Example: an error
                // on grid row index 4 is logged as row "5".
                viewLog.logExcelRow = (_rowIndex + 1).ToString();
                viewLog.logExcelColumn = _cmb == null ? string.Empty : _cmb.SelectedIndex.ToString();
                viewLog.logHeaderCaption = _cmb == null ? string.Empty : dataGridExcel.Columns[_cmb.SelectedIndex].HeaderCaption.ToString();
                viewLog.logComboBoxLabel = _cmb == null ? string.Empty : ((ComboBoxTag)_cmb.Tag).label;

                listViewLog.Items.Add(viewLog);

                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// ListView 로그 복사
        /// </summary>
        /// <param name="_isSelectAll">전체 로그 복사, 선택 로그 복사 판단</param>
        private void CopyLog(bool _isSelectAll)
        {
            try
            {
                // An empty list does nothing. When the flag is true, every entry is copied;
                // otherwise only the selected ones, one ToString line each.
                if (listViewLog.Items.Count < 1) { return; }

                var sb = new StringBuilder();

                if (_isSelectAll)
                {
                    foreach (ListViewLog viewItmes in listViewLog.Items)
                    {
                        sb.AppendLine(viewItmes.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog viewItems in listViewLog.SelectedItems)
                    {
                        sb.AppendLine(viewItems.ToString());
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
        /// ListView 로그 저장
        /// </summary>
        /// <param name="_isSelectAll">전체 로그 저장, 선택 로그 저장 판단</param>
        private void SaveLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1) { return; }

                SaveFileDialog dlg = new SaveFileDialog();
                dlg.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                dlg.Title = Properties.Resources.Str04402;
                dlg.DefaultExt = ".txt";
                dlg.Filter = "Text (*.txt)|*.txt;";
                bool? result = dlg.ShowDialog();

                if (result != true) { return; }

                // The file is opened in append mode with UTF-8, so saving to an existing file adds
                // lines after its content instead of replacing it.
                StreamWriter stream = new StreamWriter(dlg.FileName, true, Encoding.UTF8);

                if (_isSelectAll)
                {
                    foreach (ListViewLog viewItmes in listViewLog.Items)
                    {
                        stream.WriteLine(viewItmes.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog viewItems in listViewLog.SelectedItems)
                    {
                        stream.WriteLine(viewItems.ToString());
                    }
                }

                stream.Close();
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// ListView 로그 삭제
        /// </summary>
        /// <param name="_isSelectAll">전체 로그 삭제, 선택 로그 삭제 판단</param>
        private void DeleteLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1) { return; }

                // The confirmation text differs for clearing all entries versus selected ones; any
                // answer but Yes cancels.
                if (MsgBox.ShowYesNo(_isSelectAll ? Properties.Resources.Str04404 : Properties.Resources.Str04405) != MessageBoxResult.Yes)
                {
                    return;
                }

                if (_isSelectAll)
                {
                    listViewLog.Items.Clear();
                }
                else
                {
                    // The selection is copied to an array first, because removing items changes
                    // SelectedItems while it is being enumerated.
                    foreach (var item in listViewLog.SelectedItems.Cast<Object>().ToArray())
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
        /// ListViewLog 오류 셀 DataGrid Row, Column Select 이벤트 처리
        /// </summary>
        /// <param name="_log">선택된 로그 인스턴스</param>
        private void ExcelCellSelection(ListViewLog _log)
        {
            try
            {
                // 로그의 Row, Column 정보가 없을 경우
                if (_log.logExcelRow == string.Empty)
                {
                    return;
                }

                int rowIndex, colIndex;

                // logExcelRow holds the one-based row written by the error AddLog; a column that
                // does not parse falls back to grid column 0.
                if (!int.TryParse(_log.logExcelRow, out rowIndex))
                {
                    return;
                }

                if (!int.TryParse(_log.logExcelColumn, out colIndex))
                {
                    colIndex = 0;
                }

                // Rows past the visible count are ignored. The row handle is set back to
                // zero-based, so log row "5" focuses handle 4, and the column index picks the grid
                // column named by the combo that logged it.
                if (rowIndex > dataGridExcel.VisibleRowCount || colIndex > dataGridExcel.Columns.Count)
                {
                    return;
                }
                dataGridExcel.View.FocusedRowHandle = Convert.ToInt32(rowIndex - 1);
                dataGridExcel.CurrentColumn = dataGridExcel.Columns[colIndex];
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 등록하기 버튼 클릭시 유효성 체크
        /// </summary>
        /// <returns>정상일 경우 True, 유효성 체크가 실패하거나 예외일 경우 False 반환.</returns>
        private bool IsValidControls()
        {
            // Runs the file, range and compare-column checks in that order and stops at the first
            // failure. IsValidRange also sets m_fromIndex and m_toIndex, which later steps read.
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

        /// <summary>
        /// 엑셀 파일 유효성 체크.
        /// </summary>
        /// <returns>정상일 경우 True, 파일의 유효성 체크에 실패할 경우 False 반환.</returns>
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

        /// <summary>
        /// 범위 유효성 체크.
        /// </summary>
        /// <returns>정상일 경우 True, 유효성 체크에 실패할 경우 False 반환.</returns>
        private bool IsValidRange()
        {
            // When the box is unchecked, every visible grid row is used, from 1 to
            // VisibleRowCount. Both bounds are one-based and inclusive.
            if (chkRange.IsChecked == null || chkRange.IsChecked == false)
            {
                // 전체 범위 체크를 하지 않을 경우 기본 범위 설정(Grid 전체행)
                m_fromIndex = 1;
                m_toIndex = dataGridExcel.VisibleRowCount;
                return true;
            }

            // Example with 10 visible rows: From 3 and To 12 fails the To check, and From 8 and To
            // 5 passes both bound checks but fails the order check.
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
        /// 엑셀 파일 유효성 체크.
        /// </summary>
        /// <returns>정상일 경우 True, 파일의 유효성 체크에 실패할 경우 False 반환.</returns>
        private bool IsValidExcelData()
        {
            // The blank check on the compare column runs first, so m_dtExcel is only rebuilt once
            // every row in the range has a compare value.
            if (!IsValidBaseData())
            {
                return false;
            }

            if (!IsValidDataType())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 엑셀 데이터 유효성 체크. 비교 컬럼 ComboBox에서 선택된 컬럼에 대해 체크.
        /// </summary>
        /// <returns>정상일 경우 True, 데이터의 유효성 체크에 실패할 경우 False 반환.</returns>
        private bool IsValidBaseData()
        {
            bool isValidData = true;

            string sCompareColumnData = string.Empty;

            // Walks zero-based grid rows from m_fromIndex - 1 to m_toIndex - 1, which covers the
            // one-based range inclusively; rows 3 to 7 visit indexes 2 to 6.
            for (int index = m_fromIndex - 1; index < m_toIndex; index++)
            {
                // The compare type picks the column: 0 for code1, 1 for barcode, 2 for name, and
                // any other index for code2. IsValidCompareComboBox has already made sure that
                // column is mapped.
                if (cmbProdCmpType.SelectedIndex == 0)
                {
                    sCompareColumnData = dataGridExcel.GetCellValue(index, dataGridExcel.Columns[cmbCode1.SelectedIndex]).ToString();
                }
                else if (cmbProdCmpType.SelectedIndex == 1)
                {
                    sCompareColumnData = dataGridExcel.GetCellValue(index, dataGridExcel.Columns[cmbBarcode.SelectedIndex]).ToString();
                }
                else if (cmbProdCmpType.SelectedIndex == 2)
                {
                    sCompareColumnData = dataGridExcel.GetCellValue(index, dataGridExcel.Columns[cmbName.SelectedIndex]).ToString();
                }
                else
                {
                    sCompareColumnData = dataGridExcel.GetCellValue(index, dataGridExcel.Columns[cmbCode2.SelectedIndex]).ToString();
                }

                // A value that is empty after trimming trailing spaces marks the data invalid. The
                // loop keeps going, so each blank row in the range gets its own log entry.
                if (sCompareColumnData.TrimEnd().Equals(string.Empty))
                {
                    isValidData = false;
                    AddLog(ImportErrorType.DUPLICATION, index, cmbName);
                }
            }

            return isValidData;
        }

        /// <summary>
        /// 엑셀 데이터의 타입 유효성 체크.
        /// </summary>
        /// <returns>정상일 경우 True 반환, 유효성 체크 실패할 경우 False 반환.</returns>
        private bool IsValidDataType()
        {
            // For each row in the range, reads the mapped cells, enforces length limits, resolves
            // the product code by the chosen compare type, fills in stored product details and the
            // price, and appends a row to m_dtExcel. The first failing row logs a message, closes
            // the progress dialog and returns false.
            bool isValidDataType = true;

            int fromIndex = m_fromIndex - 1;
            // key_Cnt numbers accepted rows from 1, giving each m_dtExcel row a sequential key.
            int key_Cnt = 0;


            MjWpfForms.ProgressDialog pd = new MjWpfForms.ProgressDialog();
            // The output table is rebuilt before the loop, so rows from an earlier attempt are
            // dropped; rows added before a failing row stay in the new table.
            SetBarcodeEmptyTable();
            pd.Show(this.Owner, Properties.Resources.Str04407, this.MaxHeight);
            for (int rowIndex = fromIndex; rowIndex < m_toIndex; rowIndex++)
            {
                pd.Increase();

                // -1 marks that no product lookup has assigned a code yet; 0 is treated below as
                // an unregistered product.
                int code = -1;
                string code1 = string.Empty;                        // code1
                string sCode = string.Empty;                        // 바코드인 pb
                string sName = string.Empty;             // Name
                string sName_print = string.Empty;             // Name
                string sNorm = string.Empty;             // Pakqty
                string sCode2 = string.Empty;                       // code2
                string sPrice = string.Empty;                       // Price
                // Quantity stays 1 unless a quantity column is mapped and its cell holds an
                // integer.
                int nCnt = 1;                           // Cnt(수량)

                string sMakerName = string.Empty;        // MakerName
                string sLoadplace = string.Empty;        // Loadplace
                int bcodeType = 0;                      // bcodeType
                string userDefine1 = string.Empty;      // 사용자정의1
                string userDefine2 = string.Empty;      // 사용자정의2
                string unit = string.Empty;             // 단위

                // Unmapped fields (index 0, "*") stay empty, and mapped fields read the cell as
                // text.
                if (cmbCode1.SelectedIndex > 0)
                {
                    code1 = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cmbCode1.SelectedIndex]).ToString();
                }

                if (cmbBarcode.SelectedIndex > 0)
                {
                    sCode = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cmbBarcode.SelectedIndex]).ToString();
                }
                // A barcode over 20 characters stops the import at this row, as do a name or spec
                // of 100 characters or more below.
                if(sCode.Length > 20)
                {
                    AddLog(rowIndex.ToString() + Properties.Resources.Str04602);
                    pd.Close();
                    return false;
                }

                if (cmbName.SelectedIndex > 0)
                {
                    sName = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cmbName.SelectedIndex]).ToString();
                }
                if (sName.Length >= 100)
                {
                    AddLog((rowIndex + 1).ToString() + string.Format(Properties.Resources.Str03963,Properties.Resources.Str00086, 100, sName.Length));
                    pd.Close();
                    return false;
                }

                if (cmbNorm.SelectedIndex > 0)
                {
                    sNorm = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cmbNorm.SelectedIndex]).ToString();
                }
                if (sNorm.Length >= 100)
                {
                    AddLog((rowIndex + 1).ToString() + string.Format(Properties.Resources.Str03963, Properties.Resources.Str03674, 100, sNorm.Length));
                    pd.Close();
                    return false;
                }

                if (cmbCode2.SelectedIndex > 0)
                {
                    sCode2 = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cmbCode2.SelectedIndex]).ToString();
                }

                string sWhere;

                // Compare type 0 looks up a visible product by code1. When one is found, code1 and
                // code2 are refreshed from that product's stored row.
                if (cmbProdCmpType.SelectedIndex == 0)
                {
                    code = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code1 ='" + GVar.Db.AddSlashes(code1) + "' and hidden = 0"));
                    if (code != 0)
                    {
                        code1 = GVar.Db.GetMaxData("product_m", "code1", "code = " + code);
                        sCode2 = GVar.Db.GetMaxData("product_m", "code2", "code = " + code);
                    }
                }
                else if (cmbProdCmpType.SelectedIndex == 1 && sCode != "")
                {
                    // Type 1 matches the barcode against the pce and box barcode slots; slots 4 to
                    // 20 of each are included only when GVar.ConfigDB.AddonAllalor is set. Hidden
                    // products are excluded, and code, code1 and code2 come from three separate
                    // lookups with the same condition.
                    string sCodeSql = GVar.Db.AddSlashes(sCode);
                    sWhere = "(pce_bcode1 ='" + sCodeSql + "' OR ";
                    sWhere += "pce_bcode2 ='" + sCodeSql + "' OR ";
                    sWhere += "pce_bcode3 ='" + sCodeSql + "' OR ";
                    sWhere += "box_bcode1 ='" + sCodeSql + "' OR ";
                    sWhere += "box_bcode2 ='" + sCodeSql + "' OR ";
                    sWhere += "box_bcode3 ='" + sCodeSql + "'";
                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        sWhere += " OR pce_bcode4 = '" + sCodeSql + "'";
                        sWhere += " OR pce_bcode5 = '" + sCodeSql + "'";
                        sWhere += " OR pce_bcode6 = '" + sCodeSql + "'";
                        sWhere += " OR pce_bcode7 = '" + sCodeSql + "'";
                        sWhere += " OR pce_bcode8 = '" + sCodeSql + "'";
                        sWhere += " OR pce_bcode9 = '" + sCodeSql + "'";
                        sWhere += " OR pce_bcode10 = '" + sCodeSql + "'";
                        sWhere += " OR pce_bcode11 = '" + sCodeSql + "'";
                        sWhere += " OR pce_bcode12 = '" + sCodeSql + "'";
                        sWhere += " OR pce_bcode13 = '" + sCodeSql + "'";
                        sWhere += " OR pce_bcode14 = '" + sCodeSql + "'";
                        sWhere += " OR pce_bcode15 = '" + sCodeSql + "'";
                        sWhere += " OR pce_bcode16 = '" + sCodeSql + "'";
                        sWhere += " OR pce_bcode17 = '" + sCodeSql + "'";
                        sWhere += " OR pce_bcode18 = '" + sCodeSql + "'";
                        sWhere += " OR pce_bcode19 = '" + sCodeSql + "'";
                        sWhere += " OR pce_bcode20 = '" + sCodeSql + "'";

                        sWhere += " OR box_bcode4 = '" + sCodeSql + "'";
                        sWhere += " OR box_bcode5 = '" + sCodeSql + "'";
                        sWhere += " OR box_bcode6 = '" + sCodeSql + "'";
                        sWhere += " OR box_bcode7 = '" + sCodeSql + "'";
                        sWhere += " OR box_bcode8 = '" + sCodeSql + "'";
                        sWhere += " OR box_bcode9 = '" + sCodeSql + "'";
                        sWhere += " OR box_bcode10 = '" + sCodeSql + "'";
                        sWhere += " OR box_bcode11 = '" + sCodeSql + "'";
                        sWhere += " OR box_bcode12 = '" + sCodeSql + "'";
                        sWhere += " OR box_bcode13 = '" + sCodeSql + "'";
                        sWhere += " OR box_bcode14 = '" + sCodeSql + "'";
                        sWhere += " OR box_bcode15 = '" + sCodeSql + "'";
                        sWhere += " OR box_bcode16 = '" + sCodeSql + "'";
                        sWhere += " OR box_bcode17 = '" + sCodeSql + "'";
                        sWhere += " OR box_bcode18 = '" + sCodeSql + "'";
                        sWhere += " OR box_bcode19 = '" + sCodeSql + "'";
                        sWhere += " OR box_bcode20 = '" + sCodeSql + "'";
                    }
                    sWhere += ")";
                    sWhere += " AND hidden = 0 ";

                    code = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", sWhere));
                    code1 = GVar.Db.GetMaxData("product_m", "code1", sWhere);
                    sCode2 = GVar.Db.GetMaxData("product_m", "code2", sWhere);
                }
                else if (cmbProdCmpType.SelectedIndex == 2 && sName != "")
                {
                    // Type 2 needs an exact name match. When the spec cell is blank, it also needs
                    // a product whose norm is empty. A blank strCode leaves code at -1.
                    if (sNorm != "")
                    {
                        string strCode = GVar.Db.GetMaxData("product_m", "code", "name ='" + GVar.Db.AddSlashes(sName) + "' AND norm = '" + GVar.Db.AddSlashes(sNorm) + "' AND hidden = 0");
                        if (strCode != "")
                        {
                            code = int.Parse(strCode);
                        }
                    }
                    else
                    {
                        string strCode = GVar.Db.GetMaxData("product_m", "code", "name ='" + GVar.Db.AddSlashes(sName) + "' AND norm = '' AND hidden = 0");
                        if (strCode != "")
                        {
                            code = int.Parse(strCode);
                        }
                    }

                    // code1 and code2 are read by code even when the name lookup found nothing; in
                    // that case the row fails at the code == -1 check.
                    code1 = GVar.Db.GetMaxData("product_m", "code1", "code = " + code);
                    sCode2 = GVar.Db.GetMaxData("product_m", "code2", "code = " + code);
                }
                else
                {
                    // This branch also takes compare type 1 with a blank barcode and type 2 with a
                    // blank name, and falls back to the code2 cell. When that cell is blank or
                    // unmapped as well, code stays -1.
                    if (sCode2.Length > 0)
                    {
                        code = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code2 = '" + GVar.Db.AddSlashes(sCode2) + "' AND hidden = 0"));
                        code1 = GVar.Db.GetMaxData("product_m", "code1", "code2 = '" + GVar.Db.AddSlashes(sCode2) + "'");

                    }
                }

                // A code1 longer than 6 characters, whether stored or taken from the sheet, stops
                // the import.
                if (code1.Length > 6)
                {
                    AddLog((rowIndex + 1).ToString() + Properties.Resources.Str04603);
                    pd.Close();
                    return false;
                }

                // Unregistered products fail for compare types 0, 1 and 3, after one more lookup
                // by code1 that has no hidden filter. The messages append code1 or code2, so the
                // log shows which value was not found.
                if (code == 0) // 제품 미등록
                {
                    if (code1.Length > 0)
                    {
                        code = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code1 ='" + GVar.Db.AddSlashes(code1) + "'"));
                        sCode2 = GVar.Db.GetMaxData("product_m", "code2", "code1 ='" + GVar.Db.AddSlashes(code1) + "'");
                    }

                    if (cmbProdCmpType.SelectedIndex == 0)
                    {
                        AddLog((rowIndex + 1).ToString() + Properties.Resources.Str04606 + code1);
                        pd.Close();
                        return false;
                    }
                    if (cmbProdCmpType.SelectedIndex == 1)
                    {
                        AddLog((rowIndex + 1).ToString() + Properties.Resources.Str04604 + code1);
                        pd.Close();
                        return false;
                    }
                    if (cmbProdCmpType.SelectedIndex == 3)
                    {
                        AddLog((rowIndex + 1).ToString() + Properties.Resources.Str04607 + sCode2);
                        pd.Close();
                        return false;
                    }
                }
                // -1 means no lookup ran for the row, so no product was identified.
                if (code == -1)
                {
                    AddLog((rowIndex + 1).ToString() + Properties.Resources.Str04743);
                    pd.Close();
                    return false;
                }

                {
                    // Loads the product's details together with its product_d row for the
                    // logged-in user's office and its maker's name. When no visible row exists for
                    // that office, the sheet values are kept and bcodeType stays 0.
                    string sqlDT = string.Empty;
                    sqlDT += "SELECT a.name, a.norm, a.packqty, b.buyprice, b.saleprice, b.baseprice, a.tax_yn, b.ocode, b.pcode , a.hidden, a.maker_code, c.name as maker_name,";
                    sqlDT += " a.pce_bcode1, a.pce_bcode2, a.pce_bcode3, a.box_bcode1, a.box_bcode2, a.box_bcode3, b.loadplace ";
                    sqlDT += " , a.user_define1, a.user_define2 ";
                    sqlDT += ", a.unit";
                    sqlDT += " FROM ";
                    sqlDT += "product_m AS a ";
                    sqlDT += "inner join product_d AS b on ( a.code = b.pcode  ";
                    sqlDT += " and b.ocode = " + GVar.LoginUser.OfficeCode + " )";
                    sqlDT += "left join product_maker as c on (a.maker_code = c.code )";
                    sqlDT += string.Format(" WHERE a.{0} = {1}", "code", code);
                    sqlDT += " AND a.hidden = 0";
                    DataRow prdDr = GVar.Db.GetDataRow(sqlDT);
                    if (prdDr != null && code != 0)
                    {
                        sName = prdDr["name"].ToString();
                        sNorm = prdDr["norm"].ToString();

                        sMakerName = prdDr["maker_name"].ToString();
                        sLoadplace = prdDr["loadplace"].ToString();

                        userDefine1 = prdDr["user_define1"].ToString();
                        userDefine2 = prdDr["user_define2"].ToString();

                        unit = prdDr["unit"].ToString();

                        // The stored barcode replaces the sheet's one. Piece slots take their
                        // barcode type from config keys 바코드1타입 to 바코드3타입 with default 0, and box
                        // slots from 바코드4타입 to 바코드6타입 with default 1. Get_Price applies pack
                        // quantity to type 1.
                        switch (i_BarcodeType)
                        {
                            case 0:

                                sCode = prdDr["pce_bcode1"].ToString();
                                bcodeType = GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드1타입", "0"));
                                break;
                            case 1:

                                sCode = prdDr["pce_bcode2"].ToString();
                                bcodeType = GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드2타입", "0"));
                                break;
                            case 2:

                                sCode = prdDr["pce_bcode3"].ToString();
                                bcodeType = GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드3타입", "0"));
                                break;
                            case 3:

                                sCode = prdDr["box_bcode1"].ToString();
                                bcodeType = GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드4타입", "1"));
                                break;
                            case 4:

                                sCode = prdDr["box_bcode2"].ToString();
                                bcodeType = GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드5타입", "1"));
                                break;
                            case 5:

                                sCode = prdDr["box_bcode3"].ToString();
                                bcodeType = GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드6타입", "1"));
                                break;

                        }

                    }
                }

                // A mapped price column wins. Otherwise Get_Price computes a price from code and
                // bcodeType, and an empty result becomes "0".
                if (cmbPrice.SelectedIndex > 0)
                {
                    sPrice = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cmbPrice.SelectedIndex]).ToString();
                }
                else
                {
                    sPrice = Get_Price(code, bcodeType);
                    if (string.IsNullOrEmpty(sPrice)) { sPrice = "0"; }
                }

                if (cmbCnt.SelectedIndex > 0)
                {
                    if (!string.IsNullOrEmpty(dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cmbCnt.SelectedIndex]).ToString()))
                    {
                        // A non-empty quantity that is not an integer stops the import, and an
                        // empty one counts as 1.
                        if (!int.TryParse(dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cmbCnt.SelectedIndex]).ToString(), out nCnt))
                        {
                            AddLog((rowIndex + 1).ToString() + "행: 수량이 정수가 아닙니다.");
                            pd.Close();
                            return false;
                        }
                    }
                    else
                    {
                        nCnt = 1;
                    }
                }

                if(cmbNamePrint.SelectedIndex > 0)
                {
                    sName_print = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cmbNamePrint.SelectedIndex]).ToString();
                }

                // A blank or unmapped print name falls back to sName, which is the stored product
                // name when the product row was found.
                if (string.IsNullOrEmpty(sName_print))
                {
                    sName_print = sName;
                }

                key_Cnt++;
                // The column names here must match those created in SetBarcodeEmptyTable, or the
                // assignment throws.
                DataRow dr = m_dtExcel.NewRow();
                dr["code"] = code;
                dr["code1"] = code1;
                dr["code2"] = sCode2;
                dr["name"] = sName;
                dr["norm"] = sNorm;
                dr["pce_bcode1"] = sCode;
                dr["price"] = sPrice;
                dr["cnt"] = nCnt;
                dr["key"] = key_Cnt;
                dr["name_print"] = sName_print;
                dr["maker_name"] = sMakerName;
                dr["loadplace"] = sLoadplace;
                dr["bcodeType"] = bcodeType;
                dr["user_define1"] = userDefine1;
                dr["user_define2"] = userDefine2;
                dr["unit"] = unit;

                m_dtExcel.Rows.Add(dr);
            }
            // Reaching this line means every row in the range passed, because each failure returns
            // early.
            pd.Close();
            return isValidDataType;
        }

        /// <summary>
        /// Defines the columns that m_dtExcel exposes: product code fields, name, spec, barcode,
        /// price as double, quantity, sequential key, print name, maker, load place, barcode type,
        /// two user-defined fields and unit.
        /// </summary>
        private void SetBarcodeEmptyTable()
        {
            m_dtExcel = null;
            m_dtExcel = new DataTable();
            m_dtExcel.Columns.Add(new DataColumn("code", typeof(int)));
            m_dtExcel.Columns.Add(new DataColumn("code1", typeof(string)));
            m_dtExcel.Columns.Add(new DataColumn("code2", typeof(string)));
            m_dtExcel.Columns.Add(new DataColumn("name", typeof(string)));
            m_dtExcel.Columns.Add(new DataColumn("norm", typeof(string)));
            m_dtExcel.Columns.Add(new DataColumn("pce_bcode1", typeof(string)));
            m_dtExcel.Columns.Add(new DataColumn("price", typeof(double)));
            m_dtExcel.Columns.Add(new DataColumn("cnt", typeof(int)));
            m_dtExcel.Columns.Add(new DataColumn("key", typeof(int)));
            m_dtExcel.Columns.Add(new DataColumn("name_print", typeof(string)));
            m_dtExcel.Columns.Add(new DataColumn("maker_name", typeof(string)));
            m_dtExcel.Columns.Add(new DataColumn("loadplace", typeof(string)));
            m_dtExcel.Columns.Add(new DataColumn("bcodeType", typeof(int)));
            m_dtExcel.Columns.Add(new DataColumn("user_define1", typeof(string)));
            m_dtExcel.Columns.Add(new DataColumn("user_define2", typeof(string)));
            m_dtExcel.Columns.Add(new DataColumn("unit", typeof(string)));
        }

        /// <summary>
        /// Counts the rows of m_dtExcel while advancing a progress dialog sized to that count, then
        /// shows the total and returns true. m_dtExcel must not be null when this runs.
        /// </summary>
        private bool DataImport()
        {
            int iTotalCnt = 0;

            double maximumValue = m_dtExcel.Rows.Count;
            MjWpfForms.ProgressDialog pd = new MjWpfForms.ProgressDialog();
            pd.Show(this.Owner, "엑셀 등록하기...", maximumValue);

            string strBarCode = string.Empty;
            string sCode = string.Empty;

            foreach (DataRow b in m_dtExcel.Rows)
            {
                DataRow dr = (DataRow)b;

                iTotalCnt++;
                pd.Increase();
            }
            pd.Close();

            MsgBox.ShowInformation(string.Format(Properties.Resources.Str04524, iTotalCnt), GMod.GetApplicationProductName());

            return true;
        }

        #endregion

        /// <summary>
        /// Saves the compare type whenever the selection changes with a removed item, so
        /// InitControls restores it the next time the window opens.
        /// </summary>
        private void cmbProdCmpType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {


            if (e.RemovedItems.Count == 0 || cmbProdCmpType.Items.Count == 0) { return; }

            m_cfgForm.SetValue("cmbProdCmpType", cmbProdCmpType.SelectedIndex.ToString());
        }

        /// <summary>
        /// 비교 기준 콤보박스 선택 유효성 검사
        /// </summary>
        /// <returns></returns>
        private bool IsValidCompareComboBox()
        {
            // The compare column for the chosen type must be mapped, meaning an index above 0,
            // where "*" is 0. Otherwise the user is told which field is missing and focus moves to
            // that box.
            switch (cmbProdCmpType.SelectedIndex)
            {
                case 0:
                    if (cmbCode1.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04621);
                        cmbCode1.Focus();
                        return false;
                    }
                    break;
                case 1:
                    if (cmbBarcode.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04620);
                        cmbBarcode.Focus();
                        return false;
                    }
                    break;
                case 2:
                    if (cmbName.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04622);
                        cmbName.Focus();
                        return false;
                    }
                    break;
                case 3:
                    if (cmbCode2.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str10180);
                        cmbCode2.Focus();
                        return false;
                    }
                    break;
            }


            return true;
        }

        /// <summary>
        /// Returns the price as text for product _Code at the logged-in office. It is an empty
        /// string when i_PriceType is 0 or 1 and no product_d row exists, and "0" when the
        /// multi-price lookup finds no row.
        /// </summary>
        private string Get_Price(int _Code, int _bcodeType)
        {
            string sprice = string.Empty;
            DataTable dt;

            string sql;
            string where;

            string sCalcField = string.Empty;
            // The multi-price base field comes from config key 다중단가계산기준Sale: 0 means buyprice, 1
            // saleprice and 2 baseprice. int.Parse throws if the value is not a number.
            int calcType = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Sale", "0"));
            switch (calcType)
            {
                case 0:
                    sCalcField = "buyprice";
                    break;
                case 1:
                    sCalcField = "saleprice";
                    break;
                case 2:
                    sCalcField = "baseprice";
                    break;
            }

            sql = string.Empty;
            where = string.Empty;

            if (i_PriceType == 0)
            {
                sql = " select baseprice as price from product_d";

                where = string.Format(" pcode = {0}", _Code);
                where += string.Format(" and ocode = {0}", GVar.LoginUser.OfficeCode);

                if (where != string.Empty) { sql += " WHERE" + where; }

                dt = GVar.Db.GetDataTable(sql);
                if (dt.Rows.Count > 0)
                {
                    sprice = dt.Rows[0]["price"].ToString();
                }
            }
            else if (i_PriceType == 1)
            {
                sql = " select saleprice as price from product_d";

                where = string.Format(" pcode = {0}", _Code);
                where += string.Format(" and ocode = {0}", GVar.LoginUser.OfficeCode);

                if (where != string.Empty) { sql += " WHERE" + where; }

                dt = GVar.Db.GetDataTable(sql);
                if (dt.Rows.Count > 0)
                {
                    sprice = dt.Rows[0]["price"].ToString();
                    // Type-1 barcodes are multiplied by pack quantity by default. With
                    // b_UseBoxBarcodeSalePriceType set, i_CurBoxBarcodeSalePriceType 0 turns that
                    // off.
                    bool isBoxBarcodeUseTypePriceCalc = _bcodeType == 1;
                    if (b_UseBoxBarcodeSalePriceType == true && _bcodeType == 1)
                    {
                        if (i_CurBoxBarcodeSalePriceType == 0)
                        {
                            isBoxBarcodeUseTypePriceCalc = false;
                        }
                        else
                        {
                            isBoxBarcodeUseTypePriceCalc = true;
                        }
                    }

                    if (isBoxBarcodeUseTypePriceCalc == true)
                    {
                        sql = "SELECT packqty";
                        sql += " FROM product_m";
                        sql += string.Format(" WHERE code = {0}", _Code);

                        // Example: saleprice "1500" with packqty 12 gives "18000". A pack quantity
                        // of 0 or less leaves the single price.
                        int iPackqty = int.Parse(GVar.Db.GetDataTable(sql).Rows[0]["packqty"].ToString());
                        if (iPackqty > 0)
                        {
                            int iSprice = int.Parse(sprice) * iPackqty;
                            sprice = iSprice.ToString();
                        }
                    }
                }
            }
            else
            {
                // Multi-price rows treat price_type 0 as a fixed price, 1 as an amount added to
                // the base field, and 2 as a percentage of the base field, rounded; other types
                // use the fixed price. Example for type 1: base 2000 plus price 10 gives 2010.
                sql = " select ";
                sql += " case when a.price_type = 0 then ";
                sql += " a.price ";
                sql += " when a.price_type = 1 then ";
                sql += " b." + sCalcField + " + a.price ";
                sql += " when a.price_type = 2 then ";
                sql += " round(b." + sCalcField + " * (a.price/100)) ";
                sql += " else ";
                sql += " a.price ";
                sql += " end as price ";
                sql += " from multi_price a  ";
                sql += " inner join product_d b on a.pcode = b.pcode ";
                where += string.Format(" a.biztype = {0}", (int)BizMode.SALE);
                where += string.Format(" and a.pcode = {0}", _Code);
                where += string.Format(" and b.ocode = {0}", GVar.LoginUser.OfficeCode);
                where += string.Format(" and a.seq = {0}", i_PriceType - 1);


                // Rows are picked by sale business type, product, office and seq = i_PriceType -
                // 1, so i_PriceType 3 reads seq 2; only the first returned row is used.
                if (where != string.Empty) { sql += " WHERE" + where; }

                dt = GVar.Db.GetDataTable(sql);
                if (dt.Rows.Count > 0)
                {
                    sprice = dt.Rows[0]["price"].ToString();
                }
                else
                {
                    sprice = "0";
                }
            }

            return sprice;
        }
    }
}
