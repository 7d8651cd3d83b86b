/*
 * Imports customer-specific special prices from an Excel workbook into the special_price table,
 * for either sales or purchases. A chosen file is opened through OLE DB, or through Excel COM for
 * some database accounts, to list its sheets. The selected sheet fills a grid, and the grid's
 * header captions fill combo boxes that map sheet columns to customer, product, price and date
 * fields. On import, IsValidDataType resolves each row in the chosen range to a customer code and
 * a product code and stages one row in m_dtTableMst through NewMaster. DataImport then updates
 * each matching special_price row or inserts a new one, with progress and errors written to the
 * log list.
 */
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// 특별단가 등록 > SpecialPriceImportXX.xaml에 대한 상호 작용 논리, J3Main
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class SpecialPriceImportUC : MdiChildCommon
    {
        /// <summary>
        /// Per-user form settings keyed by the class name and business mode. They keep the
        /// customer-type, product-compare and business-type combo indexes and the customer-field
        /// checkbox between sessions.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings whose key is the form config's ID plus "_" and the business mode.
        /// InitDataGrid hands them to the grid.
        /// </summary>
        private MjLib.IConfigManager m_cfgGrid;
        /// <summary>
        /// Set to "special_price" in the constructor and used only by LoadMaster to build the FROM
        /// clause of the schema query.
        /// </summary>
        private readonly string TABLE_NAME;
        /// <summary>
        /// NewMaster creates a new instance for every staged row. DataImport validates, updates and
        /// inserts through whichever instance was created last, so it relies on at least one
        /// NewMaster call, which a non-empty m_dtTableMst guarantees.
        /// </summary>
        private SpecialpriceTable m_dbMst;
        /// <summary>
        /// Holds the rows staged for import. LoadMaster replaces it with the result of a query
        /// filtered on nidx 0, NewMaster appends to it, and DataImport walks it. SaleDataDelete
        /// reuses it to hold nidx-only rows.
        /// </summary>
        private DataTable m_dtTableMst;
        /// <summary>
        /// The row most recently created by NewMaster or SaleDataDelete. LoadMaster sets it to null
        /// before disposing the old table.
        /// </summary>
        private DataRow m_dtRowMst;
        /// <summary>
        /// Sale or buy mode. It starts from the constructor argument and is replaced by cmbBizType.
        /// It feeds the customer biztype filter, the biztype column of staged rows, the DataImport
        /// lookup and the log file name.
        /// </summary>
        private BizMode m_bizMode;
        private bool m_isClosedData;               // 마감자료(true: 마감, false: 마감되지 않음)
        private bool m_isReadOnlyAuth;               // 읽기 전용
        private string m_helpAddr = "http://help.example/faq/excel_sales.html";// 엑셀 가져오기 도움말
        /// <summary>
        /// Filled by SaleDataDelete, one entry per parsed log line. readTextClass does not override
        /// Equals or GetHashCode, so every entry is a distinct key even when two lines carry the
        /// same midx and seq.
        /// </summary>
        private Dictionary<readTextClass, string> dic = new Dictionary<readTextClass, string>();
        /// <summary>
        /// Distinct master indexes read from a log file, keyed by their text form, so each nidx is
        /// staged for deletion only once.
        /// </summary>
        private Dictionary<string, int> masterKey = new Dictionary<string, int>();
        int m_nLogFileff = -1;
        /// <summary>
        /// Full path built by LogFileEdit and appended to by AddTextLog. It stays empty if
        /// LogFileEdit ran while txtPath was empty.
        /// </summary>
        private string m_sLogFileName = string.Empty;
        /// <summary>
        /// When true for the listed database users, LoadExcelSheet promotes the first data row to
        /// column names.
        /// </summary>
        private bool m_bNexusCheck = false;

        /// <summary>
        /// 1-based inclusive row range set by IsValidRange. The loops walk zero-based grid rows
        /// from m_fromIndex - 1 to m_toIndex - 1, so a range of 3 to 5 visits grid rows 2, 3 and 4,
        /// and the confirmation message shows a count of 3.
        /// </summary>
        private int m_fromIndex;
        private int m_toIndex;
        /// <summary>마스터 테이블 현재 행 번호</summary>
        public int MasterIndex { get; private set; }

        #region -- 생성자(IXXX) --
        /// <summary>
        /// 생성자(I판매, I구매)
        /// </summary>
        /// <param name="_bizMode"></param>
        public SpecialPriceImportUC(BizMode _bizMode)
        {
            // Creates the XAML controls. Everything else here only reads configuration; controls
            // are filled later in the Loaded handler through InitControls.
            this.InitializeComponent();

            // The key is the type name plus the mode text, for example "SpecialPriceImportUC_SALE"
            // in sale mode. Sale and buy settings are therefore kept apart.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bizMode.ToString(), 1);
            // Grid settings are keyed on the form config's ID, so they follow the same sale/buy
            // split.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_" + _bizMode.ToString());

            // Only the initial mode. cmbBizType_SelectionChanged can overwrite it later, while the
            // two config keys above stay tied to this first value.
            m_bizMode = _bizMode;

            TABLE_NAME = "special_price";
            m_isClosedData = false;
            m_isReadOnlyAuth = false;
        }
        #endregion

        #region -- 폼 이벤트(SaleImport, Loaded,...) --
        /// <summary>
        /// If the common load step or the control setup fails, the window closes before the user
        /// can act on a half-initialised form.
        /// </summary>
        private void SprecialPriceImport_Loaded(object sender, RoutedEventArgs e)
        {
            // 화면을 초기화 할 수 없다면, 판매폼을 닫는다
            if (!this.InitControls())
            {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// When a path was restored from settings in InitControls, the refresh is simulated once
        /// the content is shown, so the last workbook's sheets and grid appear straight away.
        /// </summary>
        private void SaleImport_ContentRendered(object sender, EventArgs e)
        {
            // 이전 파일 경로가 있으면 시트를 다시 읽는다
            if (txtPath.Text != "")
            {
                J3Main.Modules.ControlsUtil.PerformClick(btnRefresh);
            }
        }

        /// <summary>
        /// Hands the form config to the shared closing routine when the MDI child is closing.
        /// </summary>
        private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
        {
            this.ClosingCommon(m_cfgForm);
        }

        /// <summary>
        /// 폼 KeyDown 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MdiChildCommon_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F2 and F5 act only with no modifier held. With Ctrl, Shift or Alt the key is left
            // unhandled and passes on to other handlers.
            switch (e.Key)
            {
                case Key.F2:
                    // F2: 자료 열기
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    J3Main.Modules.ControlsUtil.PerformClick(btnOpen);
                    e.Handled = true;
                    return;

                case Key.F5:
                    // F5 : 새로고침
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    J3Main.Modules.ControlsUtil.PerformClick(btnRefresh);
                    e.Handled = true;
                    return;
                default:
                    return;
            }
        }
        #endregion

        #region -- 버튼 이벤트(btnXXX_Click) --

        /// <summary>
        /// A refresh runs only when OpenFile returns true, that is, when the user picked an
        /// existing file and it was stored in txtPath.
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            if (OpenFile())
            {
                J3Main.Modules.ControlsUtil.PerformClick(btnRefresh);
            }
        }

        /// <summary>
        /// The sheet list is rebuilt first and the chosen sheet is loaded after it. A failure in
        /// either step calls ResetControls, which also blanks txtPath, so a bad path is not retried
        /// on the next refresh.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            Cursor = System.Windows.Input.Cursors.Wait;

            // InitExcelSheet selects the first listed sheet; LoadExcelSheet below then reads that
            // selection into the grid.
            if (!InitExcelSheet())
            {
                ResetControls();
                Cursor = System.Windows.Input.Cursors.Arrow;
                return;
            }

            if (!LoadExcelSheet())
            {
                ResetControls();
            }

            Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// 도움말
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // Opens the help page in Internet Explorer through a new process.
            Process.Start("IEXPLORE.EXE", m_helpAddr);
        }

        /// <summary>
        /// 자료 가져오기
        /// </summary>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            // Runs in fixed order: control checks, user confirmation, data validation (which also
            // stages rows), log file naming, then the database write. Each early exit restores the
            // arrow cursor.
            Cursor = System.Windows.Input.Cursors.Wait;

            // IsValidControls sets m_fromIndex and m_toIndex through IsValidRange, and the
            // confirmation message below depends on them.
            if (!IsValidControls())
            {
                Cursor = System.Windows.Input.Cursors.Arrow;
                return;
            }

            // The message gets the first row, the last row and their inclusive count. With rows 10
            // to 25, the arguments are 10, 25 and 16.
            string msg = string.Format(J3Main.Properties.Resources.Str04379, m_fromIndex, m_toIndex, m_toIndex - m_fromIndex + 1);
            msg = J3Main.Properties.Resources.Str04380 + "\n\n"
                + J3Main.Properties.Resources.Str04381 + "\n\n"
                + J3Main.Properties.Resources.Str04382 + "\n\n"
                + J3Main.Properties.Resources.Str04383 + "\n\n"
                + J3Main.Properties.Resources.Str04384 + "\n\n"
                + msg;
            // Any answer other than Yes cancels before anything is validated or staged.
            if (MsgBox.ShowYesNo(msg) != MessageBoxResult.Yes)
            {
                Cursor = System.Windows.Input.Cursors.Arrow;
                return;
            }

            AddLog(J3Main.Properties.Resources.Str04390);
            // This step does more than check values. IsValidDataType resolves customers and
            // products, may open customer and product dialogs, may insert products, and fills
            // m_dtTableMst, which DataImport then writes.
            if (!IsValidExcelData())
            {
                Cursor = System.Windows.Input.Cursors.Arrow;
                AddLog(J3Main.Properties.Resources.Str04388);
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04385, GMod.GetApplicationProductName());
                return;
            }
            // Logged only after validation succeeded, to close the validation stage in the log.
            AddLog(J3Main.Properties.Resources.Str04388);

            //로그 파일 생성
            LogFileEdit();
            // The import stage starts here; DataImport writes the rows staged during validation.
            AddLog(J3Main.Properties.Resources.Str04395);
            // On failure a notice is shown, but the completion log entry below is still added in
            // both cases.
            if (!DataImport())
            {
                Cursor = System.Windows.Input.Cursors.Arrow;
                AddLog(J3Main.Properties.Resources.Str04386);
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04394, GMod.GetApplicationProductName());
            }

            Cursor = System.Windows.Input.Cursors.Arrow;
            AddLog(J3Main.Properties.Resources.Str04389);
        }

        /// <summary>
        /// 폼(창) 닫기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region -- 컨트롤 이벤트(abcd_Click/Validate) --

        /// <summary>
        /// Enter in an empty path box opens the file dialog. With text present, MyMoveFocus decides
        /// whether the key moves focus, and if it does the event is marked handled. Otherwise focus
        /// is put back on the path box.
        /// </summary>
        private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (txtPath.Text == string.Empty && e.Key == Key.Return)
            {
                J3Main.Modules.ControlsUtil.PerformClick(btnOpen);
            }
            if (txtPath.Text != string.Empty && J3Main.Modules.ControlsUtil.MyMoveFocus(sender, e))
            {
                e.Handled = true;
                return;
            }

            txtPath.Focus();
        }

        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            J3Main.Modules.ControlsUtil.PerformClick(btnOpen);
        }

        /// <summary>
        /// An empty RemovedItems means there was no previous selection, as when InitExcelSheet
        /// picks the first sheet. That case is skipped because the caller loads the sheet itself.
        /// Only a later change by the user reloads the grid here.
        /// </summary>
        private void cmbSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbSheet == null || cmbSheet.SelectedItem == null)
                return;

            if (!LoadExcelSheet())
            {
                ResetControls();
                return;
            }
        }

        /// <summary>
        /// 전체 행 또는 부분 행 가져오기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkRange_Click(object sender, RoutedEventArgs e)
        {
            // The from/to editors are enabled only while partial import is checked. IsValidRange
            // ignores them when the box is unchecked and uses the whole grid.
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

        #region -- 로그 이벤트(abcdLog) --

        /// <summary>
        /// 로그를 복사합니다
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // The toolbar buttons pass true and act on every log entry. The context menu and
            // shortcut keys pass false and act only on the selected entries.
            CopyLog(true);
        }
        /// <summary>
        /// 로그를 저장합니다
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            SaveLog(true);
        }

        /// <summary>
        /// 로그를 삭제합니다
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteLog(true);
        }

        /// <summary>
        /// 로그에서 키보드를 사용합니다
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listViewLog_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Keyboard shortcuts for the log list. Ctrl combinations need exactly Control as the
            // modifier, while Enter and Delete work without one.
            switch (e.Key)
            {
                case Key.Return:
                    // Enter jumps the grid to the row and column recorded in the selected log
                    // entry. Entries without a row number are ignored by ExcelCellSelection.
                    ExcelCellSelection(listViewLog.SelectedItem as ListViewLog);
                    return;
                case Key.A:
                    // Ctrl + A: 전체선택
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.Control) return;
                    listViewLog.SelectAll();
                    return;
                case Key.C:
                    // Ctrl + C: 복사
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.Control) return;
                    CopyLog(false);
                    return;
                case Key.S:
                    // Ctrl + S: 저장
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.Control) return;
                    SaveLog(false);
                    return;

                case Key.Delete:
                    // Del: 로그 삭제
                    DeleteLog(false);
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// 로그에서 마우스 더블클릭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listViewLog_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The log entry comes from the clicked element's DataContext. A double-click on an
            // empty part of the list yields no ListViewLog and is ignored.
            ListViewLog log = (e.OriginalSource as FrameworkElement).DataContext as ListViewLog;
            if (log == null) return;

            ExcelCellSelection(log);
        }

        /// <summary>
        /// 컨텍스트메뉴(복사하기) 클릭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyLog(false);
        }

        /// <summary>
        /// 컨텍스트메뉴(저장하기) 클릭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuSave_Click(object sender, RoutedEventArgs e)
        {
            SaveLog(false);
        }

        /// <summary>
        /// 컨텍스트메뉴(삭제하기) 클릭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteLog(false);
        }

        /// <summary>
        /// 컨텍스트메뉴(모두선택) 클릭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuSelectAll_Click(object sender, RoutedEventArgs e)
        {
            listViewLog.SelectAll();
        }

        #endregion

        #region -- 사용자 정의 메서드(void, bool : abcd 소문자로 시작) --
        /// <summary>
        /// 컨트롤을 초기화 합니다
        /// </summary>
        private bool InitControls()
        {
            // If the shared load step fails, nothing else is set up and false makes the Loaded
            // handler close the form.
            if (!this.LoadedCommon(m_cfgForm)) return false;

            //구성
            InitDataGrid();

            //FindBox 빌더 클래스 초기화 밑 여러 기본설정
            CustomersFindWindow.Params lcParam = new CustomersFindWindow.Params("");
            // The business mode is handed to the customer find box's parameters before it is used.
            lcParam.BizMode = m_bizMode;
            fbCustomer.Parms = lcParam;
            //ComboBox 초기화
            InitComboBox();
            //CheckBox 초기화
            InitCheckBox();
            //이전 세션 설정 가져오기
            cmbCustType.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("cmbCustType", "0"));
            // The saved indexes are restored with "0" as the default, so the first item is chosen
            // on the first run.
            cmbProdCmpType.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("cmbProdCmpType", "0"));
            cmbBizType.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("cmbBizType", "0"));

            // The last imported path is restored here; the ContentRendered handler then refreshes
            // from it.
            if (Properties.Settings.Default.ImportExcelPath_SpecialPrice != string.Empty)
            {
                txtPath.Text = Properties.Settings.Default.ImportExcelPath_SpecialPrice;
            }

            return true;
        }
        /// <summary>
        /// 그리드 초기화(사용자 양식)
        /// </summary>
        private void InitDataGrid()
        {
            // Applies the user's saved grid layout and the normal style to the Excel preview grid.
            dataGridExcel.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
        }
        /// <summary>
        /// 콤보박스 컨트롤 초기화
        /// </summary>
        /// <returns></returns>
        private bool InitComboBox()
        {
            // Each field combo gets a tag with the caption of its label and a target field name.
            // The label text is what SelectComboBoxItem matches against sheet headers and what
            // error messages show. InitControls ignores the return value, so a failure here only
            // shows a message.
            try
            {
                cmbCode2.Tag = new ComboBoxTag(lblCode2.Content.ToString(), "code2");
                cmbPcode.Tag = new ComboBoxTag(lblPcode.Content.ToString(), "pcode");
                cmbPce_bcode1.Tag = new ComboBoxTag(lblPce_bcode1.Content.ToString(), "pce_bcode1");
                cmbPname.Tag = new ComboBoxTag(lblPname.Content.ToString(), "pname");
                cmbCcode.Tag = new ComboBoxTag(lblCcode.Content.ToString(), "ccode");
                cmbPnorm.Tag = new ComboBoxTag(lblPnorm.Content.ToString(), "pnorm");
                cmbSpecialprice.Tag = new ComboBoxTag(lblSpecialPrice.Content.ToString(), "price");
                cmbStartdate.Tag = new ComboBoxTag(lblStartdate.Content.ToString(), "startedate");
                cmbEnddate.Tag = new ComboBoxTag(lblEnddate.Content.ToString(), "enddate");
            }
            catch (Exception ex)
            {
                MjLib.MsgBox.ShowInformation(ex.Message);
                return false;
            }

            return true;
        }

        private void InitCheckBox()
        {
            // The checkbox state is stored as the text "True" or "False" with false as the
            // default. Setting_ShowCName applies the matching enable/disable state right away.
            chkShowCName.IsChecked = bool.Parse(m_cfgForm.GetValue("거래처필드지정", false.ToString()));
            Setting_ShowCName();
        }

        /// <summary>
        /// 엑셀 파일 열기 > 일반 파일 다이얼로그
        /// </summary>
        private bool OpenFile()
        {
            // Returns true only when an existing file was picked. The chosen path is then saved to
            // application settings for the next session.
            string projectPath = string.Empty;

            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                //최근 열린 창 Restore
                projectPath = J3Main.Properties.Settings.Default.ImportExcelPath_SpecialPrice;
                // Initial folder: the desktop when no path is saved, the saved file's folder when
                // it still exists, and otherwise the saved setting is cleared and the dialog keeps
                // its own default folder.
                if (projectPath == "")
                {
                    openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
                else if (Directory.Exists(Path.GetDirectoryName(projectPath)))
                {
                    openFileDialog.InitialDirectory = Path.GetDirectoryName(projectPath);
                }
                else
                {
                    J3Main.Properties.Settings.Default.ImportExcelPath_SpecialPrice = String.Empty;
                    J3Main.Properties.Settings.Default.Save();
                }

                // Only .xls, .xlsx and .xlsm files are offered.
                openFileDialog.DefaultExt = ".xls";
                openFileDialog.Filter = "Excel file|*.xls;*.xlsx;*.xlsm";

                // ShowDialog returns false or null when the dialog is cancelled, and both end the
                // method with false.
                bool? result = openFileDialog.ShowDialog();
                if (result == false || !result.HasValue)
                {
                    return false;
                }

                // Guards against a file that disappeared between selection and return.
                if (!File.Exists(openFileDialog.FileName))
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str04393);
                    return false;
                }

                txtPath.Text = openFileDialog.FileName;

                // True whenever the path is non-empty, so every successful pick is persisted to
                // settings.
                if (txtPath.Text != "" || txtPath.Text != String.Empty)
                {
                    Properties.Settings.Default.ImportExcelPath_SpecialPrice = txtPath.Text;
                    Properties.Settings.Default.Save();
                }
            }
            catch (Exception ex)
            {
                MjLib.MsgBox.ShowInformation(ex.Message);
                this.ResetControls();
                return false;
            }

            return true;
        }

        /// <summary>
        /// 일괄등록 폼 내의 모든 컨트롤 초기화
        /// </summary>
        private void ResetControls()
        {
            // Returns the form to its empty state: no path, no sheets, no grid data and no column
            // mappings. The row count is reset and a reset message is logged.
            txtPath.Text = string.Empty;

            cmbSheet.Items.Clear();
            dataGridExcel.ItemsSource = null;

            // Clearing every MjComboBox under fieldComboBoxes removes all column mappings. Their
            // SelectedIndex values then no longer point at stale columns.
            foreach (var _cmb in J3Main.Modules.ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                _cmb.ItemsSource = null;
            }

            this.RefreshDataCount();
            this.AddLog(J3Main.Properties.Resources.Str04387);
        }

        /// <summary>
        /// Rebuilds cmbSheet from the workbook. Each item's key is the OLE DB table name used in
        /// queries and its value is the display name. Any failure returns false so the caller
        /// resets the form.
        /// </summary>
        private bool InitExcelSheet()
        {
            OleDbConnection conn = null;
            try
            {
                // A missing or empty path is reported with the path text appended and stops before
                // any connection is opened.
                if (txtPath.Text == null || txtPath.Text == string.Empty || !File.Exists(txtPath.Text))
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str04392 + " " + txtPath.Text);
                    return false;
                }

                // The connection string comes from GMod for the given file path.
                conn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text));
                conn.Open();

                // The OLE DB Tables schema returns worksheets and named ranges alike, each in a
                // TABLE_NAME column, which the loop below filters.
                DataTable dtSheetName = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                if (dtSheetName == null)
                {
                    conn.Close();
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str04391);
                    return false;
                }

                //DataSource에 할당 함.
                cmbSheet.Items.Clear();
                // Items are KeyValuePair objects, so the combo shows Value and yields Key as
                // SelectedValue. LoadExcelSheet puts that key into the SELECT.
                cmbSheet.DisplayMemberPath = "Value";
                cmbSheet.SelectedValuePath = "Key";

                // 엑셀 계산식이 들어간 셀의 경우, 에러가 무시되면서 빈 값으로 넘어오는 경우가 있다.
                // Excel COM Import Api (Excel 프로그램이 반드시 설치되어 있어야 함. dll 파일이 설치한 PC에 자동 설치 됨)
                if (GVar.Db.DbUser.Equals("sampleuser1") || GVar.Db.DbUser.Contains("sampleuser2") || GVar.Db.DbUser.Contains("sampleuser3") || GVar.Db.DbUser.Contains("sampleuser4"))
                {
                    // COM branch for the listed database users. The OLE DB connection is closed
                    // first, then Excel itself opens the workbook to list worksheet names.
                    Microsoft.Office.Interop.Excel.Application _excel = null;
                    Microsoft.Office.Interop.Excel.Workbook _worksheet = null;
                    try
                    {
                        conn.Close();
                        _excel = new Microsoft.Office.Interop.Excel.Application();
                        _worksheet = _excel.Workbooks.Open(txtPath.Text);

                        // 시트 목록을 읽음
                        List<string> _oSheetNames = new List<string>();
                        // Only real worksheets are enumerated here, so the filter-database and
                        // print-title names seen through OLE DB never appear in this branch.
                        foreach (Microsoft.Office.Interop.Excel.Worksheet _s in _worksheet.Worksheets)
                        {
                            _oSheetNames.Add(_s.Name);
                        }

                        for (int i = 0; i < _oSheetNames.Count; i++)
                        {
                            // "$" is appended so the key matches the OLE DB table name form. A
                            // sheet named "Prices" becomes key "Prices$" with display text
                            // "Prices".
                            cmbSheet.Items.Add(new KeyValuePair<string, string>(_oSheetNames[i] + "$", _oSheetNames[i]));
                        }
                        cmbSheet.SelectedIndex = 0;

                        // 워크북은 GC로 삭제될 수 도 있음. 프로세스 상에 남아 있을 수 있으니 꼭 닫아줌.
                        _worksheet.Close(true);
                        _excel.Quit();
                    }
                    finally
                    {
                        // release
                        ReleaseObject(_worksheet);
                        // Both COM objects are released in the finally block, so Excel references
                        // are dropped even when opening or reading throws. ReleaseObject also
                        // forces a garbage collection.
                        ReleaseObject(_excel);
                    }
                    
                }
                else
                {
                    // OLE DB branch: each schema entry is filtered by name and then probed for
                    // data before it is offered.
                    for (int i = 0; i < dtSheetName.Rows.Count; i++)
                    {
                        string dtSheetName2 = dtSheetName.Rows[i]["TABLE_NAME"].ToString();
                        // Splitting on "$" separates the sheet part from any suffix. "Sheet1$"
                        // gives "Sheet1" and an empty part and is kept. "Sheet1$_FilterDatabase"
                        // gives a suffix containing FilterDatabase and is skipped. A name without
                        // "$" gives one part and goes straight to the next check.
                        string[] array = dtSheetName2.Split('$');
                        if (array.Length <= 1)
                        {
                            //생성
                        }
                        else if (array[1].Contains("FilterDatabase") || array[1].Contains("Print_Titles"))
                        {
                            //필터, 타이틀
                            continue;
                        }

                        // 한 컬럼이라도 값이 있는 경우
                        if (array[0].Contains("DvListSource1") || array[0].ToUpper().Contains("FILTERDATABASE") || array[0].ToUpper().Contains("PRINT_TITLES"))
                        {
                            continue;
                        }

                        // 시트 컬럼에 값 존재 여부 확인
                        OleDbCommand cmd = new OleDbCommand("SELECT * FROM [" + dtSheetName.Rows[i]["TABLE_NAME"].ToString() + "]", conn);
                        OleDbDataReader oReader = cmd.ExecuteReader();
                        bool hasRows = oReader.HasRows;
                        oReader.Close();

                        //시트에 값이 존재 할때만 사용자에게 보여줌. -> 엑셀에서 한 번 편집하면, FilterDatabase가 세팅됨. 이 부분을 제거하고 처리함.
                        if (hasRows)
                        {
                            // The display text drops quote characters and surrounding spaces. The
                            // schema name "'My Sheet$'" is shown as "My Sheet" while its key stays
                            // unchanged for the query.
                            cmbSheet.Items.Add(new KeyValuePair<string, string>(dtSheetName.Rows[i]["TABLE_NAME"].ToString(), array[0].Replace("'", "").Trim()));
                        }
                    }

                    cmbSheet.SelectedIndex = 0;
                    conn.Close();
                }
            }
            catch (System.InvalidOperationException)
            {
                // OleDbConnection.Open throws InvalidOperationException when the Excel OLE DB
                // provider is not registered. This branch calls the shared setup routine and
                // reports failure.
                GVar.SetUpAccessDataBaseX64();
                return false;
            }
            catch (Exception ex)
            {
                MjLib.MsgBox.ShowInformation(ex.Message);
                return false;
            }
            finally
            {
                // Disposal runs on every exit path, including the early returns and the COM branch
                // where the connection was already closed.
                if (conn != null)
                {
                    conn.Dispose();
                }
            }

            return true;
        }
        
        /// <summary>
        /// 선택한 엑셀 시트를 읽고, 그리드에 맵핑합니다
        /// </summary>
        private bool LoadExcelSheet()
        {
            // Reads the whole selected sheet into a DataTable, shows it in the grid, refreshes the
            // row count, rebuilds the column-mapping combos and logs the sheet name.
            try
            {
                // Needs both an existing file and a selected sheet. Otherwise a message is shown
                // and the caller resets the form.
                if (!IsValidExcelFile())
                {
                    return false;
                }

                DataTable dataTable = new DataTable();
                using (OleDbConnection conn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text)))
                {
                    conn.Open();

                    OleDbDataAdapter da = new OleDbDataAdapter();
                    // SelectedValue is the OLE DB table name key such as "Sheet1$", bracketed so
                    // names with spaces work.
                    OleDbCommand cmd = new OleDbCommand("SELECT * FROM [" + cmbSheet.SelectedValue.ToString() + "]", conn);
                    da.SelectCommand = cmd;
                    da.Fill(dataTable);
                }

                //첫행을 밀어서 넣은 엑셀파일을 검토하기 위한 체크
                if (GVar.Db.DbUser == "sampleuser5" || GVar.Db.DbUser == "sampleuser6" || GVar.Db.DbUser == "sampleuser7")
                {
                    // The first data row becomes the column names. A blank cell gets "temp" plus
                    // its index, so an empty third cell gives "temp2". That row is then deleted so
                    // it is not treated as data.
                    if (m_bNexusCheck == true)
                    {
                        for (int i = 0; i < dataTable.Columns.Count; i++)
                        {
                            if (dataTable.Rows[0][i].ToString() == "")
                            {
                                dataTable.Columns[i].ColumnName = "temp" + i.ToString();
                            }
                            else
                            {
                                dataTable.Columns[i].ColumnName = dataTable.Rows[0][i].ToString();
                            }
                        }
                        // Delete only marks the row as Deleted; it stays in Rows with that state
                        // because no AcceptChanges follows.
                        dataTable.Rows[0].Delete();
                    }
                }

                //데이터를 그리드에 삽입
                dataGridExcel.ItemsSource = dataTable;

                //시트 로드 밑 기타
                this.RefreshDataCount();
                // Must follow the ItemsSource assignment, because the header list is read from the
                // grid's columns, not from the DataTable.
                this.FillComboBoxItems();

                // SelectedItem is always one of the KeyValuePair items added in InitExcelSheet, so
                // the cast yields the display name for the log.
                string msg = string.Format(J3Main.Properties.Resources.Str04399, ((KeyValuePair<string, string>)cmbSheet.SelectedItem).Value.ToString());
                this.AddLog(msg);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 엑셀 데이터 수 새로 고침
        /// </summary>
        private void RefreshDataCount()
        {
            // 생성자 호출 시점에서 호출될 수 있으므로, 널 체크
            if (dataGridExcel == null) return;
            // Uses the grid's visible row count, which IsValidRange also uses as the upper bound.
            // 1234 rows display as "1,234".
            txtDataCnt.Text = dataGridExcel.VisibleRowCount.ToString("#,##0");
        }

        /// <summary>
        /// 엑셀 파일에서 읽어들인 값을 그리드 필드 이벤트에 삽입
        /// </summary>
        private void FillComboBoxItems()
        {
            //필드에 엑셀 헤더를 삽입
            List<string> headerItems = new List<string>();

            //맨 첫번째에 노란색 * 문자는 공백 처리
            headerItems.Add("*");
            // The loop starts at 1 so list positions match grid column indexes, with position 0
            // held by the "*" placeholder. A combo's SelectedIndex is then used directly as a grid
            // column index, and index 0 means "no column chosen" in every validation below.
            for (int i = 1; i < dataGridExcel.Columns.Count; i++)
            {
                headerItems.Add(this.dataGridExcel.Columns[i].HeaderCaption.ToString());
            }

            foreach (var _cmb in J3Main.Modules.ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                // Only combos tagged in InitComboBox receive the headers and an automatic
                // selection.
                if (_cmb.Tag != null)
                {
                    _cmb.ItemsSource = headerItems;
                    SelectComboBoxItem(_cmb);
                }
            }
        }

        /// <summary>
        /// 엑셀 정보 콤보박스 필드 값 선택
        /// </summary>
        /// <param name="_cmb"></param>
        private void SelectComboBoxItem(ComboBox _cmb)
        {
            // Auto-maps a field by finding the header caption equal to the label text stored in
            // the combo's tag. If the sheet has a column titled like the label, it is selected;
            // otherwise index 0 leaves the field unmapped.
            if (_cmb == null || _cmb.Tag == null) return;

            for (int i = 0; i < _cmb.Items.Count; i++)
            {
                if (_cmb.Items[i].Equals(((ComboBoxTag)_cmb.Tag).label))
                {
                    _cmb.SelectedIndex = i;
                    return;
                }
            }

            _cmb.SelectedIndex = 0;
        }

        /// <summary>
        /// Adds a plain message with no row or column. Because the row text is empty,
        /// ExcelCellSelection ignores such entries and ToString prints no location.
        /// </summary>
        private void AddLog(string _message)
        {
            try
            {
                // Every field is set to a string, even the unused ones, so ToString and
                // ExcelCellSelection never meet a null row value.
                ListViewLog log = new ListViewLog();
                log.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                log.logMessage = _message;
                log.logExcelRow = string.Empty;
                log.logExcelColumn = string.Empty;
                log.logHeaderCaption = string.Empty;
                log.logComboBoxLabel = string.Empty;

                listViewLog.Items.Add(log);
                // Scrolls to the newest entry so the latest progress stays visible.
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 작업 로그 추가
        /// </summary>
        private void AddLog(ImportErrorType _type, int _rowIndex, MjComboBox _cmb = null)
        {
            // The DUPLICATION, DATA, TYPE_CASTING and CLOSING_DATA messages format the mapped
            // combo's label in, so they need a tagged combo. DB_UPDATE, DB_INSERT and HIDDEN work
            // with no combo. A missing combo throws, and the catch reports it as a message.
            try
            {
                string logMessage = string.Empty;
                switch (_type)
                {
                    case ImportErrorType.DUPLICATION:       //중복
                        logMessage = string.Format(J3Main.Properties.Resources.Str04401, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.DATA:              //입력 유효성 검사 오류
                        logMessage = string.Format(J3Main.Properties.Resources.Str04396, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.TYPE_CASTING:      //형식 변환 오류
                        logMessage = string.Format(J3Main.Properties.Resources.Str04400, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.DB_UPDATE:         //DB 수정 오류
                        logMessage = J3Main.Properties.Resources.Str04427;
                        break;
                    case ImportErrorType.DB_INSERT:         //DB 추가 오류
                        logMessage = J3Main.Properties.Resources.Str04397;
                        break;
                    case ImportErrorType.CLOSING_DATA:      //추가 및 수정 불가
                        logMessage = string.Format(J3Main.Properties.Resources.Str04398, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.HIDDEN:            //감추기된 거래처 
                        logMessage = J3Main.Properties.Resources.Str09002;
                        break;
                }

                ListViewLog log = new ListViewLog();
                log.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                log.logMessage = logMessage;
                // The zero-based grid row is stored 1-based, so grid row 4 is logged as row 5.
                // ExcelCellSelection subtracts 1 again to focus it.
                log.logExcelRow = (_rowIndex + 1).ToString();
                // The combo's SelectedIndex doubles as the grid column index because of the
                // placeholder alignment in FillComboBoxItems. The caption below is looked up with
                // the same index.
                log.logExcelColumn = _cmb == null ? string.Empty : _cmb.SelectedIndex.ToString();
                log.logHeaderCaption = _cmb == null ? string.Empty : this.dataGridExcel.Columns[_cmb.SelectedIndex].HeaderCaption.ToString();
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
        /// Copies one line per log entry, using ListViewLog.ToString, either for all entries or
        /// only the selected ones, and puts the text on the clipboard. An empty log does nothing.
        /// </summary>
        private void CopyLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                    return;

                StringBuilder copyLogBuilder = new StringBuilder();
                if (_isSelectAll)
                {
                    foreach (ListViewLog item in listViewLog.Items)
                    {
                        copyLogBuilder.AppendLine(item.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog item in listViewLog.SelectedItems)
                    {
                        copyLogBuilder.AppendLine(item.ToString());
                    }
                }

                Clipboard.SetText(copyLogBuilder.ToString());
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// Writes the same lines as CopyLog to a text file chosen by the user. The writer is opened
        /// in append mode with UTF-8, so saving to an existing file adds to it rather than
        /// replacing it.
        /// </summary>
        private void SaveLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                    return;

                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                saveFileDialog.Title = J3Main.Properties.Resources.Str04402;
                saveFileDialog.DefaultExt = ".txt";
                saveFileDialog.Filter = "Text (*.txt)|*.txt;";

                bool? result = saveFileDialog.ShowDialog();
                if (result == false || !result.HasValue)
                    return;

                StreamWriter streamWriter = new StreamWriter(saveFileDialog.FileName, true, Encoding.UTF8);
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

        private void DeleteLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                    return;

                // The confirmation text differs between clearing everything and removing only the
                // selection. Any answer other than Yes keeps the log.
                if (MjLib.MsgBox.ShowYesNo(_isSelectAll ? J3Main.Properties.Resources.Str04404 : J3Main.Properties.Resources.Str04405) != MessageBoxResult.Yes)
                    return;

                if (_isSelectAll)
                {
                    listViewLog.Items.Clear();
                }
                else
                {
                    // The selection is copied to an array first, because removing items changes
                    // SelectedItems while it would still be enumerated.
                    foreach (var _item in listViewLog.SelectedItems.Cast<Object>().ToArray())
                    {
                        listViewLog.Items.Remove(_item);
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// One row of the log list view. Copy and save write it through ToString, and
        /// ExcelCellSelection reads the row and column text back.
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
                // The location prefix is added only when a row was recorded. Row "5" with caption
                // "Price" gives "[time] 5, Price : message", and a plain message gives "[time]
                // message".
                string locationInfo = this.logExcelRow.Equals(string.Empty) ? string.Empty : this.logExcelRow + ", " + this.logHeaderCaption + " : ";
                return "[" + this.logDateTime + "] " + locationInfo + this.logMessage;
            }
        }

        /// <summary>
        /// Turns a log entry back into a grid position. A non-numeric row ends the method, and an
        /// empty or non-numeric column falls back to column 0. Positions outside the grid are
        /// ignored.
        /// </summary>
        private void ExcelCellSelection(ListViewLog _log)
        {
            try
            {
                if (_log.logExcelRow == string.Empty)
                    return;

                int excelRow;
                if (!Int32.TryParse(_log.logExcelRow, out excelRow))
                    return;

                int excelColumn;
                if (!Int32.TryParse(_log.logExcelColumn, out excelColumn))
                    excelColumn = 0;

                if (excelRow > dataGridExcel.VisibleRowCount || excelColumn > dataGridExcel.Columns.Count)
                    return;

                // The log row is 1-based while row handles here are zero-based, so row "5" focuses
                // handle 4.
                dataGridExcel.View.FocusedRowHandle = Convert.ToInt32(excelRow - 1);
                dataGridExcel.CurrentColumn = dataGridExcel.Columns[excelColumn];
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 작업 전 유효성 검사
        /// </summary>
        /// <returns></returns>
        private bool IsValidControls()
        {
            // The checks run in this order and stop at the first failure. The range check also
            // sets m_fromIndex and m_toIndex, which btnImport_Click and every validation loop
            // depend on.
            if (!IsValidExcelFile())
            {
                return false;
            }

            if (!IsValidRange())
            {
                return false;
            }

            if (!IsValidCustomer())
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
        /// 엑셀 파일 유효성 검사
        /// </summary>
        /// <returns></returns>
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
        /// 가져오기 행번호 유효성 검사
        /// </summary>
        /// <returns></returns>
        private bool IsValidRange()
        {
            // Unchecked or indeterminate means the whole grid. With 120 visible rows the range
            // becomes 1 to 120 and always passes.
            if (chkRange.IsChecked == null || chkRange.IsChecked == false)
            {
                m_fromIndex = 1;
                m_toIndex = dataGridExcel.VisibleRowCount;
                return true;
            }

            // Both ends must lie between 1 and the visible row count, and the start may not exceed
            // the end. A range of 10 to 5 fails the third check after passing the first two.
            m_fromIndex = Convert.ToInt32(txtFrom.Value);
            m_toIndex = Convert.ToInt32(txtTo.Value);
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

        private bool IsValidCustomer()
        {
            // Two customer modes. With the column option off, a customer must be chosen in the
            // find box and applies to every row. With it on, a sheet column must be mapped, since
            // index 0 is the unmapped placeholder.
            if (chkShowCName.IsChecked == false && fbCustomer.Code == string.Empty)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04433);
                fbCustomer.Focus();                
                return false;
            }

            if (chkShowCName.IsChecked == true && cmbCcode.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04429);
                return false;
            }

            return true;
        }

        private bool IsValidCompareComboBox()
        {
            // Compare-type index 0 needs the product-code column, 1 needs the barcode column, and
            // 2 and 4 need the product-name column. Any other index passes without a required
            // mapping.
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
                    if (cmbPce_bcode1.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(J3Main.Properties.Resources.Str04620);
                        cmbPce_bcode1.Focus();
                        return false;
                    }
                    break;
                case 2:
                    if (cmbPname.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(J3Main.Properties.Resources.Str04622);
                        cmbPname.Focus();
                        return false;
                    }
                    break;
                case 4:
                    if (cmbPname.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(J3Main.Properties.Resources.Str04622);
                        cmbPname.Focus();
                        return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// 엑셀 데이터 값 유효성 확인
        /// </summary>
        /// <returns></returns>
        private bool IsValidExcelData()
        {
            // Dates are checked over the whole range before any row is resolved or staged. A bad
            // date therefore stops the import before any customer or product dialog can appear.
            if (!IsValidDealDate())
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
        /// 엑셀 시작/종료일자 유효성 검사
        /// </summary>
        /// <returns></returns>
        private bool IsValidDealDate()
        {
            bool isSale = true;

            string value = string.Empty;
            // Walks the chosen range with zero-based grid rows. Empty cells pass, and the first
            // unparsable date logs a DATA error naming the row and the mapped column, then returns
            // false.
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                value = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[cmbStartdate.SelectedIndex]).ToString();
                DateTime resultDate = new DateTime();
                // The start date is checked only when its column is mapped. "abc" fails, while a
                // blank cell or any text DateTime.TryParse accepts under the current culture
                // passes.
                if (cmbStartdate.SelectedIndex > 0 && !IsDate(value, ref resultDate) && value != string.Empty)
                {
                    isSale = false;
                    this.AddLog(ImportErrorType.DATA, i, cmbStartdate);
                    return isSale;
                }
                // The end-date column is read only when mapped and follows the same rule: blank
                // passes, unparsable fails.
                if (cmbEnddate.SelectedIndex > 0)
                {
                    value = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[cmbEnddate.SelectedIndex]).ToString();
                    if (!IsDate(value, ref resultDate) && value != string.Empty)
                    {
                        isSale = false;
                        this.AddLog(ImportErrorType.DATA, i, cmbEnddate);
                        return isSale;
                    }
                }
            }
            return isSale;
        }

        private bool IsDate(Object obj, ref DateTime datevalue)
        {
            DateTime dt;
            // Parses the object's text with the current culture. The ref value is written only on
            // success, so on failure the caller's value is unchanged.
            if (DateTime.TryParse(obj.ToString(), out dt))
            {
                datevalue = dt;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 엑셀 데이터를 원큐 데이터베이스에 입력하기 전, 필드 별 데이터 형식을 비교 합니다.
        /// </summary>
        /// <returns></returns>
        private bool IsValidDataType()
        {
            // Resolves every row in range to a customer and a product and stages it through
            // NewMaster. Rows the user chose to skip are left out. The first fatal problem logs
            // the row, closes the progress dialog and returns false; rows staged earlier remain in
            // m_dtTableMst.
            bool isSale = true;

            // Resets m_dtTableMst to a fresh result before the loop, so rows staged by an earlier
            // import attempt do not carry over.
            if (!LoadMaster())
            {
                return false;
            }

            double totalProcRecords = Double.Parse(m_toIndex.ToString());
            ProgressDialog pgDialog = new ProgressDialog();
            string processer = String.Empty;

            if (m_bizMode == BizMode.SALE)
            {
                processer = J3Main.Properties.Resources.Str01035;
            }
            else
            {
                processer = J3Main.Properties.Resources.Str01036;
            }

            // The progress title is chosen by mode from the sale or buy resource, and its maximum
            // is set from m_toIndex.
            pgDialog.Show(this.Owner, processer + J3Main.Properties.Resources.Str04407, totalProcRecords);

            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                //진행 상황 표시
                pgDialog.Increase();

                string logtime = string.Empty;
                // -1 in ccode or pcode marks "not found". The product checks below also treat 0,
                // the value returned for an empty lookup, as no match.
                int ccode = -1;
                string ccode_name = string.Empty;
                int midx = 0;
                int seq = 0;
                int pcode = -1;
                string pname = string.Empty;
                string pnorm = string.Empty;
                string code2 = string.Empty;
                string pce_bcode1 = string.Empty;
                double price = 0;
                string sdate = string.Empty;
                string edate = string.Empty;
                
                // This row's timestamp text. NewMaster may use it as the start date when the
                // start-date column is empty.
                logtime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                // Column mode off: every row uses the customer from the find box, parsed as an
                // integer code.
                if (chkShowCName.IsChecked == false)
                {
                    ccode = Int32.Parse(fbCustomer.Code);
                    ccode_name = fbCustomer.Text;
                }
                else
                {
                    // Column mode on: the mapped cell text is looked up in customers and kept as
                    // the name to prefill if no match exists.
                    string compString = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[cmbCcode.SelectedIndex]).ToString();
                    ccode_name = compString;
                    // Limits the lookup to non-hidden customers whose biztype equals the current
                    // mode or 2, and that belong to the login user's office or are shared.
                    string strWhere = "hidden = 0 " + " AND ( biztype = " + ((int)m_bizMode).ToString() + " OR biztype = " + "2" + ") "
                        + " AND ( ocode = " + GVar.LoginUser.OfficeCode.ToString() + " OR custshare = true ) ";

                    // cmbCustType chooses the compared column: 0 compares comp_name, 1 comp_alias,
                    // 2 code1 and any other index code2. GetMaxData returns the largest matching
                    // code, and an empty result leaves ccode at -1.
                    if (cmbCustType.SelectedIndex == 0)
                    {
                        strWhere += " AND comp_name ='" + GVar.Db.AddSlashes(compString) + "'";

                        string strCode = GVar.Db.GetMaxData("customers", "code", strWhere, false);
                        if (strCode != "")
                        {
                            ccode = Int32.Parse(strCode);
                        }
                    }
                    else if (cmbCustType.SelectedIndex == 1)
                    {
                        strWhere += " AND comp_alias ='" + GVar.Db.AddSlashes(compString) + "'";

                        string strCode = GVar.Db.GetMaxData("customers", "code", strWhere, false);
                        if (strCode != "")
                        {
                            ccode = Int32.Parse(strCode);
                        }
                    }
                    else if (cmbCustType.SelectedIndex == 2)
                    {
                        strWhere += " AND code1 ='" + GVar.Db.AddSlashes(compString) + "'";

                        string strCode = GVar.Db.GetMaxData("customers", "code", strWhere, false);
                        if (strCode != "")
                        {
                            ccode = Int32.Parse(strCode);
                        }
                    }
                    else
                    {
                        strWhere += " AND code2 ='" + GVar.Db.AddSlashes(compString) + "'";

                        string strCode = GVar.Db.GetMaxData("customers", "code", strWhere, false);
                        if (strCode != "")
                        {
                            ccode = Int32.Parse(strCode);
                        }
                    }
                }

                // If the lookup found nothing but the find box still holds a code, that code is
                // used instead of creating a customer.
                if (fbCustomer.Code != string.Empty && ccode == -1)
                {
                    ccode = Convert.ToInt32(fbCustomer.Code);
                }
                
                //시작/종료일자 처리
                if (cmbStartdate.SelectedIndex > 0 && this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[cmbStartdate.SelectedIndex]).ToString() != string.Empty)
                {
                    // Dates are normalised to "yyyy-MM-dd" text for storage. IsValidDealDate
                    // already rejected unparsable non-empty cells in the same range before this
                    // parse runs.
                    sdate = DateTime.Parse(this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[cmbStartdate.SelectedIndex]).ToString()).ToString("yyyy-MM-dd");
                    if (sdate == string.Empty)
                    {
                        this.AddLog((i + 1).ToString() + "행: 시작일자 오류");
                        pgDialog.Close();
                        return false;
                    }
                }
                if (cmbEnddate.SelectedIndex > 0 && this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[cmbEnddate.SelectedIndex]).ToString() != string.Empty)
                {
                    edate = DateTime.Parse(this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[cmbEnddate.SelectedIndex]).ToString()).ToString("yyyy-MM-dd");
                    if (edate == string.Empty)
                    {
                        this.AddLog((i + 1).ToString() + "행: 종료일자 오류");
                        pgDialog.Close();
                        return false;
                    }
                }

                //코드로 거래처 정보가 없을때 무조건 추가
                if (ccode == -1)
                {
                    // With no customer resolved, a modal "add customer" dialog opens, prefilled
                    // with the cell text as company name. code2 is still empty at this point
                    // because the product columns are read later. A cancelled dialog or an empty
                    // returned code stops the whole validation.
                    CustomersSaveWindow inputb = new CustomersSaveWindow(SaveMode.ADDNEW);
                    inputb.Owner = this.Owner;
                    inputb.BizType = this.m_bizMode;
                    inputb.comp_name = ccode_name;
                    inputb.code2 = code2;
                    if (inputb.ShowDialog() == true && inputb.Code != "")
                    {
                        ccode = int.Parse(inputb.Code);
                    }
                    else
                    {
                        this.AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str04625);
                        pgDialog.Close();
                        return false;
                    }
                }

                //상품 CODE1, NAME, NORM 처리
                if (cmbCode2.SelectedIndex > 0)
                    code2 = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[cmbCode2.SelectedIndex]).ToString();

                // code1 is the sheet's product code text. It drives the PRODUCTCODE lookup and the
                // 6-character limit below.
                string code1 = string.Empty;
                if (cmbPcode.SelectedIndex > 0)
                {
                    code1 = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[cmbPcode.SelectedIndex]).ToString();
                }
                if (cmbPce_bcode1.SelectedIndex > 0)
                {
                    pce_bcode1 = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[cmbPce_bcode1.SelectedIndex]).ToString();
                }
                // Barcodes over 20 characters stop validation at this row.
                if (pce_bcode1.Length > 20)
                {
                    this.AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str04602);
                    pgDialog.Close();
                    return false;
                }
                if (cmbPname.SelectedIndex > 0)
                {
                    pname = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[cmbPname.SelectedIndex]).ToString();
                    // The limit is 100 characters inclusive, so a 100-character name already
                    // fails.
                    if (pname.Length >= 100)
                    {
                        this.AddLog((i + 1).ToString() + string.Format(J3Main.Properties.Resources.Str03963, J3Main.Properties.Resources.Str00086, 100, pname.Length));
                        pgDialog.Close();
                        return false;
                    }
                }
                if (cmbPnorm.SelectedIndex > 0)
                {
                    pnorm = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[cmbPnorm.SelectedIndex]).ToString();
                }
                if (cmbCode2.SelectedIndex > 0)
                {
                    code2 = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[cmbCode2.SelectedIndex]).ToString();
                }
                // Product lookup depends on the compare type. Product code searches
                // product_m.code1 and also takes the name from the match.
                if (cmbProdCmpType.SelectedIndex == (int)ProdCompType.PRODUCTCODE)
                {
                    pcode = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code1 ='" + GVar.Db.AddSlashes(code1) + "'", false));
                    pname = GVar.Db.GetMaxData("product_m", "name", "code1 ='" + GVar.Db.AddSlashes(code1) + "'", false).ToString();
                }
                else if (cmbProdCmpType.SelectedIndex == (int)ProdCompType.PCE_CODE && pce_bcode1 != "")
				{
                    // Barcode mode looks for the value in any of the piece and box barcode columns
                    // 1 to 3, and in columns 4 to 20 as well when the AddonAllalor option is on.
                    // Only this branch excludes hidden products.
                    string bcodeValue = GVar.Db.AddSlashes(pce_bcode1);
					string query = "(pce_bcode1 ='" + bcodeValue + "' OR ";
                    query += "pce_bcode2 ='" + bcodeValue + "' OR ";
                    query += "pce_bcode3 ='" + bcodeValue + "' OR ";
                    query += "box_bcode1 ='" + bcodeValue + "' OR ";
                    query += "box_bcode2 ='" + bcodeValue + "' OR ";
                    query += "box_bcode3 ='" + bcodeValue + "'";

                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        query += " OR pce_bcode4 = '" + bcodeValue + "'";
                        query += " OR pce_bcode5 = '" + bcodeValue + "'";
                        query += " OR pce_bcode6 = '" + bcodeValue + "'";
                        query += " OR pce_bcode7 = '" + bcodeValue + "'";
                        query += " OR pce_bcode8 = '" + bcodeValue + "'";
                        query += " OR pce_bcode9 = '" + bcodeValue + "'";
                        query += " OR pce_bcode10 = '" + bcodeValue + "'";
                        query += " OR pce_bcode11 = '" + bcodeValue + "'";
                        query += " OR pce_bcode12 = '" + bcodeValue + "'";
                        query += " OR pce_bcode13 = '" + bcodeValue + "'";
                        query += " OR pce_bcode14 = '" + bcodeValue + "'";
                        query += " OR pce_bcode15 = '" + bcodeValue + "'";
                        query += " OR pce_bcode16 = '" + bcodeValue + "'";
                        query += " OR pce_bcode17 = '" + bcodeValue + "'";
                        query += " OR pce_bcode18 = '" + bcodeValue + "'";
                        query += " OR pce_bcode19 = '" + bcodeValue + "'";
                        query += " OR pce_bcode20 = '" + bcodeValue + "'";
                        query += " OR box_bcode4 = '" + bcodeValue + "'";
                        query += " OR box_bcode5 = '" + bcodeValue + "'";
                        query += " OR box_bcode6 = '" + bcodeValue + "'";
                        query += " OR box_bcode7 = '" + bcodeValue + "'";
                        query += " OR box_bcode8 = '" + bcodeValue + "'";
                        query += " OR box_bcode9 = '" + bcodeValue + "'";
                        query += " OR box_bcode10 = '" + bcodeValue + "'";
                        query += " OR box_bcode11 = '" + bcodeValue + "'";
                        query += " OR box_bcode12 = '" + bcodeValue + "'";
                        query += " OR box_bcode13 = '" + bcodeValue + "'";
                        query += " OR box_bcode14 = '" + bcodeValue + "'";
                        query += " OR box_bcode15 = '" + bcodeValue + "'";
                        query += " OR box_bcode16 = '" + bcodeValue + "'";
                        query += " OR box_bcode17 = '" + bcodeValue + "'";
                        query += " OR box_bcode18 = '" + bcodeValue + "'";
                        query += " OR box_bcode19 = '" + bcodeValue + "'";
                        query += " OR box_bcode20 = '" + bcodeValue + "'";
                    }
                    // The OR list is closed before the hidden filter is added, so "hidden = 0"
                    // applies to every barcode alternative, giving "(pce_bcode1 ='X' OR ...) AND
                    // hidden = 0".
                    query += ")";
                    query += " AND hidden = 0";
					pcode = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", query, false));
					pname = GVar.Db.GetMaxData("product_m", "name", query, false).ToString();
				}
                else if (cmbProdCmpType.SelectedIndex == (int)ProdCompType.PRODUCTNAME_NORM && pname != "" && pnorm != "")
                {
                    string strpcode = string.Empty;
                    // Name-and-spec mode, with both values present. When neither contains a quote
                    // the largest matching code comes from GetMaxData. Otherwise a direct SELECT
                    // is run and the first row returned is used. Both paths escape with
                    // AddSlashes.
                    if (!pname.Contains("'") && !pnorm.Contains("'"))
                    {
                        strpcode = GVar.Db.GetMaxData("product_m", "code", "name ='" + GVar.Db.AddSlashes(pname) + "'" + " AND norm = '" + GVar.Db.AddSlashes(pnorm) + "'", false);
                    }
					else
					{
						string query = string.Empty;
						query = " select code from product_m where name = '" + GVar.Db.AddSlashes(pname) + "'" + " AND norm = '" + GVar.Db.AddSlashes(pnorm) + "'";
						var _dr = GVar.Db.GetDataRow(query);
						if (null != _dr)
						{
							strpcode = Convert.ToString(_dr["code"]);
						}
						else
						{
							strpcode = "";
						}
					}
                    // pcode changes only when a code was found, so a miss keeps -1 rather than
                    // becoming 0.
                    if (strpcode != "")
                    {
                        pcode = GMod.ConvertToInt(strpcode);
                    }
                }
                else if (cmbProdCmpType.SelectedIndex == (int)ProdCompType.PRODUCTNAME_NORM && pname != "")
                {
                    // Reached in name-and-spec mode when the spec is empty. The product is matched
                    // on name alone, with the same quote handling as the branch above.
                    string strpcode = string.Empty;
                    if (!pname.Contains("'") && !pnorm.Contains("'"))
                    {
                        strpcode = GVar.Db.GetMaxData("product_m", "code", "name ='" + GVar.Db.AddSlashes(pname) + "'", false);
                    }
					else
					{
						string query = string.Empty;
						query = " select code from product_m where name = '" + GVar.Db.AddSlashes(pname) + "' ";
						var _dr = GVar.Db.GetDataRow(query);
						if (null != _dr)
						{
							strpcode = Convert.ToString(_dr["code"]);
						}
						else
						{
							strpcode = "";
						}
					}

                    if (strpcode != "")
                    {
                        pcode = GMod.ConvertToInt(strpcode);
                    }
                }
                //전산 간 상품 정보 차이가 심한 경우를 위해 추가한 매치 조건
                else if (cmbProdCmpType.SelectedIndex == (int)ProdCompType.MATCH_SYNC && pname != "")
                {
                    // Sync mode maps the sheet's name and spec through the import_prod_sync table
                    // to a product code, without touching product_m.
                    string strpcode = GVar.Db.GetMaxData("import_prod_sync", "pcode", "pname ='" + GVar.Db.AddSlashes(pname) + "' AND pnorm = '" + GVar.Db.AddSlashes(pnorm) + "'", false);
                    if (strpcode != "")
                    {
                        pcode = GMod.ConvertToInt(strpcode);
                    }
                }
                else if (!string.IsNullOrEmpty(code2) && code2.Length > 0)
                {
                    // Fallback for the remaining cases, such as barcode mode with an empty
                    // barcode: if code2 has text, the product is matched on product_m.code2 and
                    // its name is taken from there.
                    pcode = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code2 = '" + GVar.Db.AddSlashes(code2) + "'", false));
                    pname = GVar.Db.GetMaxData("product_m", "name", "code2 = '" + GVar.Db.AddSlashes(code2) + "'", false).ToString();
                }

                // Checks that apply to every mode except sync. A code1 longer than 6 characters is
                // fatal, and a code1 with no match yet (pcode 0) is tried once more against
                // product_m.code1.
                if (cmbProdCmpType.SelectedIndex != (int)ProdCompType.MATCH_SYNC)
                {
                    if (code1.Length > 6)
                    {
                        this.AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str04603);
                        pgDialog.Close();
                        return false;
                    }
                    if (code1.Length > 0 && pcode == 0)
                    {
                        pcode = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code1 ='" + GVar.Db.AddSlashes(code1) + "'", false));
                    }

                    // A -1 product in any mode except name-and-spec is logged with the sheet's
                    // code, name and spec.
                    if (pcode == -1 && cmbProdCmpType.SelectedIndex != (int)ProdCompType.PRODUCTNAME_NORM)
                    {
                        this.AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str04605 + code1 + " " + pname + " " + pnorm);
                        pgDialog.Close();
                    }
                }

                // Product-code mode with no match. A name column is required; the row's name and
                // spec are re-read and length-checked. An empty spec is filled from the product
                // sharing this code2. The row is then logged as an unmatched code, and the
                // match-product handling below decides whether it is created, skipped or fatal.
                if (pcode == 0 && cmbProdCmpType.SelectedIndex == (int)ProdCompType.PRODUCTCODE)
                {
                    if (cmbPname.SelectedIndex == 0)
                    {
                        this.AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str09163);
                        pgDialog.Close();
                        return false;
                    }
                    else
                    {
                        pname = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[cmbPname.SelectedIndex]).ToString();
                        if (cmbPnorm.SelectedIndex > 0)
                        {
                            pnorm = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[cmbPnorm.SelectedIndex]).ToString();
                        }

                        if (pname == "")
                        {
                            this.AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str09164);
                            pgDialog.Close();
                            return false;
                        }
                        else if (pname.Length >= 100)
                        {
                            this.AddLog((i + 1).ToString() + string.Format(J3Main.Properties.Resources.Str03963, J3Main.Properties.Resources.Str00086, 100, pname.Length));
                            pgDialog.Close();
                            return false;
                        }
                        if (pnorm == "")
                        {
                            pnorm = GVar.Db.GetMaxData("product_m", "norm", "code2 = '" + GVar.Db.AddSlashes(code2) + "'", false).ToString();
                        }
                        else if (pnorm.Length >= 100)
                        {
                            this.AddLog((i + 1).ToString() + string.Format(J3Main.Properties.Resources.Str03963, J3Main.Properties.Resources.Str03674, 100, pnorm.Length));
                            pgDialog.Close();
                            return false;
                        }

                        this.AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str04606 + code1);
                        pgDialog.Close();
                    }
                }

                // The same unmatched handling for barcode mode, logged with the barcode instead of
                // the product code.
                if (pcode == 0 && cmbProdCmpType.SelectedIndex == (int)ProdCompType.PCE_CODE)
				{
					if (cmbPname.SelectedIndex == 0)
					{
						this.AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str09163);
						pgDialog.Close();
						return false;
					}
					else
					{
						pname = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[cmbPname.SelectedIndex]).ToString();
						if (cmbPnorm.SelectedIndex > 0)
						{
							pnorm = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[cmbPnorm.SelectedIndex]).ToString();
						}

						if (pname == "")
						{
							this.AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str09164);
							pgDialog.Close();
							return false;
						}
						else if (pname.Length >= 100)
						{
							this.AddLog((i + 1).ToString() + string.Format(J3Main.Properties.Resources.Str03963, J3Main.Properties.Resources.Str00086, 100, pname.Length));
							pgDialog.Close();
							return false;
						}
						if (pnorm == "")
						{
							pnorm = GVar.Db.GetMaxData("product_m", "norm", "code2 = '" + GVar.Db.AddSlashes(code2) + "'", false).ToString();
						}
						else if (pnorm.Length >= 100)
						{
							this.AddLog((i + 1).ToString() + string.Format(J3Main.Properties.Resources.Str03963, J3Main.Properties.Resources.Str03674, 100, pnorm.Length));
							pgDialog.Close();
							return false;
						}

						this.AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str04604 + pce_bcode1);
						pgDialog.Close();
					}
				}

                // The same unmatched handling for the combined barcode-and-code compare type, with
                // its own log message.
                if (pcode == 0 && cmbProdCmpType.SelectedIndex == (int)ProdCompType.BARCODEANDPROD_CODE)
                {
                    if (cmbPname.SelectedIndex == 0)
                    {
                        this.AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str09163);
                        pgDialog.Close();
                        return false;
                    }
                    else
                    {
                        pname = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[cmbPname.SelectedIndex]).ToString();
                        if (cmbPnorm.SelectedIndex > 0)
                        {
                            pnorm = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[cmbPnorm.SelectedIndex]).ToString();
                        }
                        if (pname == "")
                        {
                            this.AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str09164);
                            pgDialog.Close();
                            return false;
                        }
                        else if (pname.Length >= 100)
                        {
                            this.AddLog((i + 1).ToString() + string.Format(J3Main.Properties.Resources.Str03963, J3Main.Properties.Resources.Str00086, 100, pname.Length));
                            pgDialog.Close();
                            return false;
                        }

                        if (pnorm == "")
                        {
                            pnorm = GVar.Db.GetMaxData("product_m", "norm", "code2 = '" + GVar.Db.AddSlashes(code2) + "'", false).ToString();
                        }
                        else if (pnorm.Length >= 100)
                        {
                            this.AddLog((i + 1).ToString() + string.Format(J3Main.Properties.Resources.Str03963, J3Main.Properties.Resources.Str03674, 100, pnorm.Length));
                            pgDialog.Close();
                            return false;
                        }

                        this.AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str04607 + pce_bcode1);
                        pgDialog.Close();
                    }
                }

                bool isAddnew = false;
                // When "match product" is checked and no product was found, a Yes/No/Cancel prompt
                // decides. Cancel stops the import, No skips staging this row, and Yes creates a
                // product in product_m.
                if (pcode == 0 && chkMatchProduct.IsChecked == true || pcode == -1 && chkMatchProduct.IsChecked == true)
                {
                    string strTitle = J3Main.Properties.Resources.Str01259;
                    string strMessage = string.Format("[{0}] {1}\n\n[{2}]\n{3}\n{4}\n{5}", pname, J3Main.Properties.Resources.Str10059, J3Main.Properties.Resources.Str02256, J3Main.Properties.Resources.Str10062, J3Main.Properties.Resources.Str10063, J3Main.Properties.Resources.Str10064);
                    var _result = MsgBox.ShowYesNoCancel(strMessage, strTitle);
                    if (_result == MessageBoxResult.Cancel)
                    {
                        this.AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str04743 + pname);
                        pgDialog.Close();
                        return false;
                    }
                    else if (_result == MessageBoxResult.No)
                    {
                        isAddnew = true;
                    }
                    else
                    {
                        // The row template comes from loading the product table with "-1" as
                        // argument. code2, barcode, name and spec come from the sheet, and fixed
                        // defaults set stock management on, category 3, taxable, and the sale and
                        // buy account codes.
                        ProductTable _dbp = new ProductTable(GVar.Db);
                        DataTable _dtt;
                        _dbp.LoadDataTable(out _dtt, "-1");
                        var _drp = _dbp.GetNewRow(_dtt);
                        _drp["code2"] = code2;
                        // code1 starts as empty when nothing matched, or as pcode otherwise. The
                        // sheet's code1 replaces it unless names are compared. A blank or "0"
                        // result gets a fresh code from GetNewCode, so pcode 0 with no sheet code
                        // gives a generated code.
                        if (pcode == -1)
                        {
                            _drp["code1"] = string.Empty;
                        }
                        else
                        {
                            _drp["code1"] = pcode;
                        }
                        if (code1 != "" && cmbProdCmpType.SelectedIndex != (int)ProdCompType.PRODUCTNAME_NORM)
                        {
                            _drp["code1"] = code1;
                        }
                        if (_drp["code1"].ToString().Equals(string.Empty) || _drp["code1"].ToString().Equals("0"))
                        {
                            _drp["code1"] = _dbp.GetNewCode();
                        }
                        // When the sheet had no code1, the generated or inherited one is copied
                        // back so the lookup below can find the new product.
                        if (code1.Equals(string.Empty))
                        {
                            code1 = _drp["code1"].ToString();
                        }
                        _drp["pce_bcode1"] = pce_bcode1;
                        _drp["name"] = pname;
                        _drp["norm"] = pnorm;
                        _drp["stock_mng_yn"] = true;
                        _drp["prod_cate_code"] = 3;
                        _drp["tax_yn"] = 1;
                        _drp["acnt_code_sale"] = "40100";
                        _drp["acnt_code_buy"] = "14600";

                        // A failed product insert stops validation. InsertRow is asked to report
                        // its own error.
                        if (!_dbp.InsertRow(_drp, true))
                        {
                            pgDialog.Close();
                            return false;
                        }

                        // The new product's internal code is read back through its code1, so the
                        // staged special-price row points at the product just inserted.
                        if (pcode == -1)
                        {
                            pcode = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code1 ='" + GVar.Db.AddSlashes(_drp["code1"].ToString()) + "'", false));
                        }
                        else
                        {
                            pcode = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code1 ='" + GVar.Db.AddSlashes(code1) + "'", false));
                        }
                    }
                }
                else
                {
                    // With matching off, an unmatched product is fatal: pcode 0 returns without a
                    // new log entry, and pcode -1 logs the row and product name first.
                    if (pcode == 0 && chkMatchProduct.IsChecked == false)
                    {
                        pgDialog.Close();
                        return false;
                    }
                    else if (pcode == -1 && chkMatchProduct.IsChecked == false)
                    {
                        this.AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str04743 + pname);
                        pgDialog.Close();
                        return false;
                    }
                }

                // The price is read from the mapped price column. A blank cell keeps 0, and other
                // text goes through GMod.ConvertToDouble.
                string cprice = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[cmbSpecialprice.SelectedIndex]).ToString();
                if (cprice != "")
                {
                    price = GMod.ConvertToDouble(cprice);
                }

                // Rows where the user chose No are not staged. Every other row that got this far
                // becomes one staged row.
                if (!isAddnew)
                {
                    this.NewMaster(pcode, ccode, price, logtime, sdate, edate, ref midx, ref seq);
                }
            }

            pgDialog.Close();

            return isSale;
        }

        /// <summary>
        /// 특별단가 마스타 테이블 스키마를 확보합니다.
        /// </summary>
        /// <returns></returns>
        private bool LoadMaster()
        {
            // Resets the staging counter and reloads the staging table. The query joins creator
            // and updater names and adds a tempmidx column of 0. With MasterIndex just set to 0 it
            // filters on nidx 0, which gives the special_price schema for NewMaster's rows.
            this.MasterIndex = 0;

            StringBuilder sb = new StringBuilder();
            sb.Append("select s.*");
            sb.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name, 0 AS tempmidx");
            sb.AppendFormat(" from {0} AS s", this.TABLE_NAME);
            sb.Append(" inner join employees AS e1 on s.data_updater=e1.code");
            sb.Append(" inner join employees AS e2 on s.data_creator=e2.code");
            sb.AppendFormat(" where s.nidx={0}", this.MasterIndex);

            string strSQL = sb.ToString();

            // The old table is disposed and the current-row reference dropped before replacement,
            // so nothing keeps pointing into the previous staging table.
            if (m_dtTableMst != null)
            {
                m_dtRowMst = null;
                m_dtTableMst.Dispose();
            }
            m_dtTableMst = GVar.Db.GetDataTable(strSQL, true, false);

            return true;
        }

        /// <summary>
        /// 신규 데이터 Row 하나를 추가
        /// </summary>
        /// <returns></returns>
        private void NewMaster(int _pcode, int _ccode, double _price, string _dealdate, string _startdate, string _enddate
            , ref int masterIndex, ref int seq)
        {
            // Numbering of staged rows starts at 1 after LoadMaster resets it to 0. The first row
            // gets 1, the second 2, and so on. The ref outputs hand that number and a sequence of
            // 1 back to the caller.
            if (this.MasterIndex <= 0)
            {
                this.MasterIndex = 1;
            }

            // A new table helper is created for each row. The one built for the last staged row is
            // the one DataImport uses.
            m_dbMst = new SpecialpriceTable(GVar.Db);
            m_dtRowMst = m_dbMst.GetNewRow(m_dtTableMst);

            m_dtRowMst["pcode"] = _pcode;
            m_dtRowMst["ccode"] = _ccode;
            m_dtRowMst["biztype"] = m_bizMode;
            m_dtRowMst["price"] = _price;
            if (_startdate != string.Empty)
            {
                // A start date from the sheet is used as is.
                m_dtRowMst["start_date"] = _startdate;
            }
            else if (GMod.GetUserConfig("SpecialpriceManageUC" + m_bizMode.ToString(), 1).GetValue("chkChangeStartDate" + m_bizMode.ToString(), false.ToString()) == true.ToString())
            {
                // Without a sheet start date, the special-price management screen's per-mode
                // option, for example "chkChangeStartDateSALE" under the
                // "SpecialpriceManageUCSALE" config, decides. When it is "True" the row's
                // validation timestamp is stored as the start date.
                m_dtRowMst["start_date"] = _dealdate;
            }
            if (_enddate != string.Empty)
            {
                m_dtRowMst["end_date"] = _enddate;
            }
            m_dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            m_dtRowMst["data_creator_name"] = GVar.LoginUser.UserName;
            m_dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
            m_dtRowMst["data_updater_name"] = GVar.LoginUser.UserName;

            // The number is handed back before the counter advances, so the caller sees this row's
            // number and the next row gets one more.
            masterIndex = this.MasterIndex;
            this.MasterIndex++;
            seq = 1;

            // 새 로우의 값 변경 이벤트를 완료하고, AcceptChanges()를 호출해야 Rows.Count가 증가함
            m_dtRowMst.AcceptChanges();
        }

        /// <summary>
        /// 엑셀 데이터를 원큐 데이터베이스에 입력
        /// </summary>
        /// <returns></returns>
        private bool DataImport()
        {
            // Writes every staged row. Each row is validated as a new record. An existing
            // special_price row with the same product, customer and business type is updated,
            // otherwise a new one is inserted. The first failure stops the loop; the count of
            // written rows is logged only on success.
            int dataCount = 0;

            //진행 상황 표시
            double totalProcRecords = this.MaxHeight; 
            ProgressDialog pgDialog = new ProgressDialog();
            string processer = String.Empty;

            if (m_bizMode == BizMode.SALE)
            {
                processer = J3Main.Properties.Resources.Str01035;
            }
            else
            {
                processer = J3Main.Properties.Resources.Str01036;
            }

            // The progress title is the mode-specific text plus the import resource.
            pgDialog.Show(this.Owner, processer + J3Main.Properties.Resources.Str04414, totalProcRecords);

            // An empty staging table writes nothing and logs a count of 0.
            if (m_dtTableMst.Rows.Count > 0)
            {
                // Validation runs against the last helper created by NewMaster. A rejected row
                // shows the helper's own message, or a generic one when it has none, and ends the
                // import.
                foreach (DataRow dataRow in m_dtTableMst.Rows)
                {
                    // 저장할 자료들을 검사
                    if (!m_dbMst.IsValidInput(SaveMode.ADDNEW, dataRow))
                    {
                        if (m_dbMst.LastInvalidErrMessage != string.Empty)
                        {
                            System.Windows.MessageBox.Show(m_dbMst.LastInvalidErrMessage);
                        }
                        else
                        {
                            System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str03985);
                        }
                        pgDialog.Close();
                        return false;
                    }

                    string strSQL = string.Empty;
                    // Looks up an existing special price for the same product, customer and
                    // current business type. The product and customer codes are inserted as
                    // numbers from the staged row.
                    strSQL = " SELECT a.nidx, a.pcode, a.ccode, a.biztype, a.price, a.start_date, a.end_date, a.remarks, a.data_created, a.data_creator, a.data_updated, a.data_updater ";
                    strSQL += " FROM special_price AS a ";
                    strSQL += " WHERE a.pcode=" + dataRow["pcode"].ToString();
                    strSQL += "   AND a.ccode=" + dataRow["ccode"].ToString();
                    strSQL += "   AND a.biztype=" + ((int)m_bizMode).ToString();
                    DataRow _dr = GVar.Db.GetDataRow(strSQL);
                    // For an existing record only mapped fields are overwritten. If only the price
                    // column was mapped, the stored start and end dates stay unchanged.
                    if (_dr != null)
                    {
                        // 지정한 항목만 수정
                        if (cmbSpecialprice.SelectedIndex > 0) _dr["price"] = dataRow["price"];
                        if (cmbStartdate.SelectedIndex > 0) _dr["start_date"] = dataRow["start_date"];
                        if (cmbEnddate.SelectedIndex > 0) _dr["end_date"] = dataRow["end_date"];

                        if (!m_dbMst.UpdateRow(_dr, true))
                        {
                            pgDialog.Close();
                            return false;
                        }
                        dataCount++;
                    }
                    else
                    {
                        // No existing record means the staged row is inserted as a new special
                        // price.
                        if (!m_dbMst.InsertRow(dataRow, true))
                        {
                            pgDialog.Close();
                            return false;
                        }
                        dataCount++;
                    }
                }
            }

            pgDialog.Close();

            // Reports how many rows were updated or inserted together.
            this.AddLog(dataCount.ToString() + J3Main.Properties.Resources.Str04422);

            return true;
        }

        /// <summary>
        /// '특별단가'에 레코드(Master)를 하나 추가 합니다
        /// </summary>
        /// <returns>성공시: true, 실패시: false</returns>
        private bool InsertMaster()
        {
            // 데이터 권한이 읽기전용이라면
            if (m_isReadOnlyAuth)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04008);
                return false;
            }

            // 데이터가 마감 상태라면
            if (m_isClosedData)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.MSG_DATA_CLOSED);
                return false;
            }

            // 저장할 자료들을 검사
            if (!m_dbMst.IsValidInput(SaveMode.ADDNEW, m_dtRowMst))
            {
                if (m_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    System.Windows.MessageBox.Show(m_dbMst.LastInvalidErrMessage);
                }
                else
                {
                    System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str03985);
                }

                return false;
            }

            if (!m_dbMst.InsertRow(m_dtRowMst, true))
            {
                return false;
            }

            this.MasterIndex = GMod.ConvertToInt(m_dtRowMst["nidx"]);

            return true;
        }

        /// <summary>
        /// 가격표 엑셀의 거래처 맵핑폼 처리
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkShowCName_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox state is saved immediately as "True" or "False" and the related
            // controls are switched right away.
            m_cfgForm.SetValue("거래처필드지정", chkShowCName.IsChecked.ToString());

            Setting_ShowCName();
        }

        private void Setting_ShowCName()
        {
            // Column mode enables the customer column combo and the customer-type selector,
            // disables the find box and clears its text. Single-customer mode reverses this.
            if (chkShowCName.IsChecked == true)
            {
                cmbCcode.IsEnabled = true;
                fbCustomer.IsEnabled = false;
                fbCustomer.Text = string.Empty;
                cmbCustType.IsEnabled = true;
            }
            else
            {
                cmbCcode.IsEnabled = false;
                fbCustomer.IsEnabled = true;
                cmbCustType.IsEnabled = false;
            }
        }

        private void cmbCustType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first fill and the initial selection have no removed items and are not saved.
            // Only a real change by the user writes the index to the form config.
            if (e.RemovedItems.Count == 0 || cmbCustType.Items.Count == 0)
                return;
            m_cfgForm.SetValue("cmbCustType", cmbCustType.SelectedIndex.ToString());
        }

        private void cmbProdCmpType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbProdCmpType.Items.Count == 0)
                return;
            m_cfgForm.SetValue("cmbProdCmpType", cmbProdCmpType.SelectedIndex.ToString());
        }

        private void cmbSaleCharge_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Opens the import-cancel window for the current business mode as a modal dialog, owned by
        /// the window that hosts this control.
        /// </summary>
        private void btnImpCancle_Click(object sender, RoutedEventArgs e)
        {
            SaleImportCancelWindow importCancelWindow = new SaleImportCancelWindow(this.m_bizMode);
            importCancelWindow.Owner = Window.GetWindow(this);
            importCancelWindow.ShowDialog();
        }

        /// <summary>
        /// 로그 설정
        /// </summary>
        private void LogFileEdit()
        {
            string strFileName = string.Empty;
            string strLogPath = string.Empty;

            // Logs live in "DBS\엑셀가져오기_로그" under the process's current directory, created when
            // missing.
            strLogPath = System.IO.Directory.GetCurrentDirectory() + "\\DBS\\엑셀가져오기_로그";
            if (System.IO.Directory.Exists(strLogPath) == false)
            {
                System.IO.Directory.CreateDirectory(strLogPath);
            }

            if (txtPath.Text.Length > 0)
            {
                // The file name is taken after the last backslash and its extension is cut at the
                // last dot. "C:\data\prices.xlsx" gives "prices".
                strFileName = txtPath.Text.Substring(txtPath.Text.LastIndexOf(@"\") + 1, txtPath.Text.Length - txtPath.Text.LastIndexOf(@"\") - 1);
                strFileName = strFileName.Substring(0, strFileName.LastIndexOf("."));

                // The name combines the business mode's integer value, a yyMMdd_HHmmss timestamp
                // and the workbook name, ending in ".log", so each import gets its own file.
                m_sLogFileName = strLogPath + "\\" + ((int)m_bizMode).ToString() + "_" + System.DateTime.Now.ToString("yyMMdd_HHmmss_") + strFileName + ".log";
            }
        }
        private void AddTextLog(string nidx, string data_created)
        {
            // Appends one line: the nidx, a semicolon and data_created reformatted as yyMMddHHmm.
            System.IO.File.AppendAllText(m_sLogFileName, nidx + ";" + DateTime.Parse(data_created).ToString("yyMMddHHmm") + Environment.NewLine);
        }

        /// <summary>
        /// 엑셀 로그 파일 Read
        /// </summary>
        private void SaleDataDelete()
        {

            // Deletes special-price records listed in a chosen log file. Each line must hold at
            // least three semicolon-separated fields: master index, sequence and time. Distinct
            // master indexes are staged as nidx-only rows, and after a Yes confirmation each one
            // is deleted.
            string strFileName = string.Empty;	// 파일 경로

            try
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.DefaultExt = ".log";
                dlg.Filter = "LOG file|*.log;*.log";

                bool? result = dlg.ShowDialog();
                if (result == false || !result.HasValue)
                    return;

                if (!System.IO.File.Exists(dlg.FileName))
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str04393);
                    return;
                }

                strFileName = dlg.FileName;
            }
            catch
            {
            }

            // The file is read in full after the dialog block, so a file chosen in the dialog is
            // processed here.
            string[] splitString = System.IO.File.ReadAllLines(strFileName);
            int _nIdx = -1;
            int _nSeq = -1;
            string _tempTime = string.Empty;
            // Both collections are cleared so entries from an earlier run are not reused.
            dic.Clear();
            masterKey.Clear();


            if (splitString.Length == 0)
            {
                return;
            }

            MjWpfForms.ProgressDialog pgDialog = new MjWpfForms.ProgressDialog();
            string processer = String.Empty;

            if (m_bizMode == BizMode.SALE)
            {
                processer = J3Main.Properties.Resources.Str01035;
            }
            else
            {
                processer = J3Main.Properties.Resources.Str01036;
            }

            foreach (string _r in splitString)
            {
                string[] _fieldString = _r.Split(';');

                // A line with fewer than three fields shows a warning and is skipped, while the
                // remaining lines are still processed.
                if (_fieldString.Length <= 2)
                {
                    System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str04616);
                    continue;
                }

                // The first two fields are parsed with Int32.Parse and become the master index and
                // sequence.
                _nIdx = Int32.Parse(_fieldString[0].ToString());
                _nSeq = Int32.Parse(_fieldString[1].ToString());
                _tempTime = _fieldString[2].ToString();

                readTextClass _rtc = new readTextClass();
                _rtc.midx = _nIdx;
                _rtc.seq = _nSeq;
                // The key is the two numbers' digits joined together. midx 1 with seq 23 and midx
                // 12 with seq 3 both give "123".
                _rtc.key = _nIdx.ToString() + _nSeq.ToString();
                _rtc.logtime = _tempTime;

                // Added under the object itself, so identical keys do not clash. Duplicate master
                // indexes are removed only through masterKey below.
                dic.Add(_rtc, _rtc.key);

                if (!masterKey.ContainsKey(_nIdx.ToString()))
                {
                    masterKey.Add(_nIdx.ToString(), _nIdx);
                }
            }

            if (dic.Count > 0)
            {
                // LoadMaster provides the schema and Clear empties it, so the table then holds
                // only the nidx rows added below.
                LoadMaster();
                m_dtTableMst.Clear();

                // Each distinct master index becomes one row whose only meaningful value is nidx.
                // AcceptChanges makes it count in Rows.
                foreach (KeyValuePair<string, int> item_M in masterKey)
                {
                    m_dbMst = new SpecialpriceTable(GVar.Db);
                    m_dtRowMst = m_dbMst.GetNewRow(m_dtTableMst);
                    m_dtRowMst["nidx"] = item_M.Value;
                    m_dtRowMst.AcceptChanges();
                }

                if (m_dtTableMst.Rows.Count > 0)
                {
                    // Any answer other than Yes leaves every record in place.
                    if (MsgBox.ShowYesNo(J3Main.Properties.Resources.Str04405) != MessageBoxResult.Yes)
                    {
                        return;
                    }

                    pgDialog.Show(this.Owner, processer + J3Main.Properties.Resources.Str04610, m_dtTableMst.Rows.Count);
                    foreach (DataRow _dr in m_dtTableMst.Rows)
                    {
                        // Deletes through the helper created in the loop above, by nidx text. A
                        // failed delete closes the progress dialog and the loop moves on.
                        int _midx = Int32.Parse(_dr["nidx"].ToString());

                        if (!m_dbMst.DeleteRow(_midx.ToString(), true))
                        {
                            pgDialog.Close();
                        }
                    }
                }
                pgDialog.Close();

                // The reported number is the count of distinct master indexes staged for deletion.
                int _dnCount = m_dtTableMst.Rows.Count;
                MsgBox.ShowInformation(_dnCount.ToString() + J3Main.Properties.Resources.Str04732, GMod.GetApplicationProductName());
            }


        }

        /// <summary>
        /// Releases a COM object passed in, with null ignored. The finally block forces a garbage
        /// collection whether or not the release succeeds.
        /// </summary>
        private void ReleaseObject(object obj)
        {
            try
            {
                if (obj != null)
                {
                    // ReleaseComObject drops one reference from the runtime callable wrapper, so
                    // the Excel process can exit once nothing else holds it.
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
        /// 업무선택이 변경되면 제목과 배경을 업무에 맞게 바꾼다
        /// </summary>
        private void cmbBizType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 means sale; every other index means buy. The mode, window title, element
            // name and panel background all switch together, so later lookups and staged rows use
            // the new mode.
            if (cmbBizType.SelectedIndex == 0)
            {
                m_bizMode = BizMode.SALE;
                this.Title = J3Main.Properties.Resources.Str03558;
                this.Name = BizMode.SALE.ToString();
                J3Main.Modules.ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.SALE, true);
            }
            else
            {
                m_bizMode = BizMode.BUY;
                this.Title = J3Main.Properties.Resources.Str03536;
                this.Name = BizMode.BUY.ToString();
                J3Main.Modules.ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.BUY, true);
            }

            // The chosen index is saved to the form config, and InitControls restores it in the
            // next session.
            m_cfgForm.SetValue("cmbBizType", cmbBizType.SelectedIndex.ToString());
        }

        /// <summary>
        /// Error kinds formatted by the located AddLog overload. The first four and CLOSING_DATA
        /// include the mapped field's label; DB_UPDATE, DB_INSERT and HIDDEN use fixed messages.
        /// </summary>
        private enum ImportErrorType
        {
            DUPLICATION = 0                         //중복
            , DATA                                  //입력 유효성 검사 오류
            , TYPE_CASTING                          //형식 변환 오류
            , DB_UPDATE                             //DB Update 오류
            , DB_INSERT                             //DB Insert 오류
            , CLOSING_DATA                          //그리드에서 Rows를 삭제 했을 때 발생할 수 있는 오류
            , HIDDEN                                //거래처 숨기기 오류
        }

        /// <summary>
        /// Stored in each field combo's Tag. label is matched against sheet headers and shown in
        /// error messages, and field holds a column name for that mapping.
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
        /// One parsed log line for SaleDataDelete: master index, sequence, their joined key and the
        /// time text.
        /// </summary>
        private class readTextClass
        {
            public int midx = 0;
            public int seq = 0;
            public string key = string.Empty;
            public string logtime = string.Empty;
        }
        #endregion
    }
}
