/*
 * Imports sales rows from an Excel sheet into the table named by DET_TABLE_NAME, inside an MDI
 * child form. Loading reads the saved form and grid config, styles the grid, and tags each site's
 * column-mapping combo boxes with a database column. It also restores the last file path. After
 * rendering, an authority check runs, and if a path is present the Refresh button is clicked,
 * which calls InitExcelSheet and then LoadExcelSheet. Import checks the controls, asks the user to
 * confirm the row range, validates the data, edits the log file and calls DataImport, writing each
 * stage to the log list, whose entries can be copied, saved, deleted or used to jump to a cell.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;

// 0. 유틸리티 함수 후보(e.g. GMaster.IntToStr()) 는 Modules 폴더에 함수를 만들어서 아래처럼 사용합니다.
using J3Main.Modules;
using System.IO;

namespace J3Main
{
    /// <summary>
    /// Commom UserControl Form. (제거하지 마시오)
    /// </summary>
    public partial class BramezaSaleStayImportUC : MdiChildCommon
    {
        #region Members section

        /// <summary>
        /// MasterIndex
        /// </summary>
        public int MasterIndex { get; private set; }

        /// <summary>
        /// Help page opened by btnHelp_Click in a separate browser process.
        /// </summary>
        private string m_helpAddr = "http://vendor.example/faq/excel_sales.html";
        private string s_SiteNm = string.Empty;

        // readTextClass 사이트별 상품, 셀좌표 ex) (스마트스토어, 115) : J1
        Dictionary<readTextClass, string> dic = new Dictionary<readTextClass, string>();

        // masterKey EXCEL 데이터에 key_id 정보
        Dictionary<string, int> masterKey = new Dictionary<string, int>();

        private int m_nLogFileff = -1;
        private string m_sLogFileName = string.Empty;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public BramezaSaleStayImportUC()
        {
            // Must run before any named control (sp1, the combo boxes, txtPath) is touched.
            InitializeComponent();

            // The grid config is looked up by the form config's ID, so the form config has to be
            // loaded first.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // Target table for every row this form imports.
            DET_TABLE_NAME = "marsa_sale_stay";//저장할 테이블 명
            // Hides the splitter between the data grid and the log list.
            sp1.Visibility = Visibility.Collapsed; // separate between grid and log 
        }
        #endregion Constructor

        #region Call back functions

        /// <summary>
        /// Sets up the form on Loaded; if InitControls fails the form is closed.
        /// </summary>
        private void SaleImport_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                Close();
            }

            // Configures the customer finder with an empty search text and SALE business mode, so
            // lookups are limited to sales customers.
            CustomersFindWindow.Params sp = new CustomersFindWindow.Params("");
            sp.BizMode = BizMode.SALE;

            fbCustomer.Parms = sp;
        }


        /// <summary>
        /// Rendering 완료
        /// </summary>
        private void SaleImport_ContentRendered(object sender, EventArgs e)
        {
            // The authority check runs on ContentRendered, after Loaded; without VIEW_OR_USE
            // rights the form closes before the automatic refresh below can run.
            if (!GVar.Auth.CheckAuth(this.GetType().Name,
                DbObject.AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }

            // txtPath is only non-empty here when InitControls found the saved file still on disk,
            // so the sheet is reloaded without user action.
            if (this.txtPath.Text != string.Empty)
                ControlsUtil.PerformClick(this.btnRefresh); //자동새로고침
        }

        /// <summary>
        /// Closing (MDI 자식폼만 지원)
        /// </summary>
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // 창 크기 저장
            ClosingCommon(m_cfgForm);
        }

        /// <summary>
        /// PreviewKeyDown : 입력 필드 Enter 키 처리, Keyboard Event 에 Handler 처리
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 and F5 act only with no modifier keys; combinations such as Ctrl+F5 fall through
            // and are not marked handled.
            switch (e.Key)
            {
                case Key.F2: // Open
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;

                    ControlsUtil.PerformClick(this.btnOpen);
                    e.Handled = true;
                    break;
                case Key.F5: // 새로 고침
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;

                    ControlsUtil.PerformClick(this.btnRefresh);
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// 파일열기 버튼 Click
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // The sheet is loaded only when OpenFile reports that a file was chosen; a cancelled
            // dialog leaves the current grid as it is.
            if (OpenFile())
            {
                ControlsUtil.PerformClick(this.btnRefresh);
            }
        }

        /// <summary>
        /// 새로고침 버튼 Click
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Wait cursor for the reload; every exit path below sets it back to Arrow.
            this.Cursor = Cursors.Wait;

            // InitExcelSheet must succeed before LoadExcelSheet runs. A failure in either step
            // calls ResetControls, so the grid does not keep showing data from an earlier file.
            if (!InitExcelSheet())
            {
                ResetControls();
                this.Cursor = Cursors.Arrow;
                return;
            }

            if (!LoadExcelSheet())
            {
                ResetControls();
            }

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Help 버튼 Click
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // Opens the help address with Internet Explorer by executable name.
            System.Diagnostics.Process.Start("IEXPLORE.EXE", m_helpAddr);
        }

        /// <summary>
        /// Runs the import as a fixed sequence: control check, confirmation, data validation, log
        /// file edit, then DataImport. Any check that fails stops the sequence before anything is
        /// written.
        /// </summary>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;

            // IsValidControls runs before the dialog, so the confirmation never appears for a form
            // that is not filled in correctly.
            if (!IsValidControls())
            {
                this.Cursor = Cursors.Arrow;
                return;
            }

            // Range text for the dialog, built from m_fromIndex, m_toIndex and the inclusive
            // count; for example, from 2 to 10 gives a count of 10 - 2 + 1 = 9.
            string sRange = string.Format(Properties.Resources.Str04379,
                m_fromIndex, m_toIndex, (m_toIndex - m_fromIndex + 1));

            // string.Concat receives two arguments here: the five warnings joined with blank
            // lines, followed by the range text.
            string message = string.Concat
            (
                Properties.Resources.Str04380 + "\n\n" + // 가져오기를 시작하시겠습니까?
                Properties.Resources.Str04381 + "\n\n" + // 가져오기 진행중 다른 프로그램을 사용하지 마십시요.
                Properties.Resources.Str04382 + "\n\n" + // 완료까지 상당시간이 소요될수 있습니다.
                Properties.Resources.Str04383 + "\n\n" + // 가져오기는 되돌릴 수 없습니다.
                Properties.Resources.Str04384 + "\n\n", // 가져오는 중에는 취소하거나 종료할 수 없습니다.
                sRange
            );
            // Any answer other than Yes cancels the import before anything is logged or written.
            if
            (
                MsgBox.ShowYesNo( message, "" ) != MessageBoxResult.Yes
            )
            {
                this.Cursor = Cursors.Arrow;
                return;
            }

            AddLog(Properties.Resources.Str04390); // 가져오기 [시작]...

            // On validation failure the same closing log message is written as on success, then an
            // information box is shown and the import stops before LogFileEdit.
            if (!IsValidExcelData())
            {
                this.Cursor = Cursors.Arrow;
                AddLog(Properties.Resources.Str04388);
                MsgBox.ShowInformation(Properties.Resources.Str04385,
                    GMod.GetApplicationProductName());
                return;
            }
            // Closes the validation step in the log on the success path.
            AddLog(Properties.Resources.Str04388);

            // Log 저장 EDIT
            LogFileEdit();

            // LogFileEdit has already run at this point, so the log file is prepared before
            // DataImport writes any rows.
            AddLog(Properties.Resources.Str04395); // 저장중...
            // If DataImport returns false, the failure is logged and shown in a message box.
            if (!DataImport())
            {
                this.Cursor = Cursors.Arrow;
                AddLog(Properties.Resources.Str04386); // 실패하였습니다.
                MsgBox.ShowInformation(Properties.Resources.Str04394,
                GMod.GetApplicationProductName());
            }
            this.Cursor = Cursors.Arrow;
            // Reached after both a successful and a failed DataImport.
            AddLog(Properties.Resources.Str04389); // 완료되었습니다.
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Handles keys in the path box. When the box is empty, Enter opens the file dialog. When
        /// it has text, MyMoveFocus may move focus on and the key is marked handled. Every other
        /// case returns focus to the path box.
        /// </summary>
        private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // After the file dialog returns, execution continues; if a path was chosen, the next
            // check can still move focus.
            if (this.txtPath.Text == string.Empty &&
                e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(this.btnOpen);
            }
            if (this.txtPath.Text != string.Empty &&
                ControlsUtil.MyMoveFocus(sender, e, true))
            {
                e.Handled = true;
                return;
            }

            // Reached when the key did not move focus, including the empty-path Enter case, so the
            // caret stays in the path box.
            this.txtPath.Focus();
        }

        /// <summary>
        /// 경로 버튼 Click (KeyDown 대신 Click 으로 처리)
        /// </summary>
        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            // Behaves the same as pressing F2 or the Open button.
            ControlsUtil.PerformClick(this.btnOpen);
        }

        /// <summary>
        /// Sheet (ComboBox) 변경됨
        /// </summary>
        private void cmbSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection with nothing removed is the first assignment of a sheet rather than a
            // change by the user, so no reload happens during setup.
            if (e.RemovedItems.Count == 0) return;
            if (this.cmbSheet == null) return; // 아직 Setting 안 된 상황
            if (this.cmbSheet.SelectedItem == null) return;

            // Changing the sheet reloads the grid from that sheet; if the load fails, the controls
            // are reset.
            if (!LoadExcelSheet())
            {
                ResetControls();
                return;
            }
        }

        /// <summary>
        /// CheckBox : 전체 / 부분 사용
        /// </summary>
        private void chkRange_Click(object sender, RoutedEventArgs e)
        {
            // The From and To boxes are editable only when a partial range is chosen; `IsChecked
            // == true` also treats a null (indeterminate) state as unchecked.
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

        #region Log Button Click
        /// <summary>
        /// The log buttons pass true to CopyLog, SaveLog and DeleteLog, while the keyboard
        /// shortcuts and context menu pass false.
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyLog(true);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            SaveLog(true);
        }

        /// <summary>
        /// Log 잘라내기
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteLog(true);
        }

        /// <summary>
        /// Log 목록 KeyDown
        /// </summary>
        private void listViewLog_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Enter jumps to the Excel cell recorded in the selected log entry.
                case Key.Enter: // 셀 선택하기
                    ExcelCellSelection((ListViewLog)this.listViewLog.SelectedItem);
                    break;
                // A, C and S act only together with Ctrl alone; a plain letter, or Ctrl with
                // another modifier, does nothing here.
                case Key.A: // Ctrl+A
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.Control) break;

                    this.listViewLog.SelectAll();
                    break;
                case Key.C: // Ctrl+C
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.Control) break;

                    CopyLog(false);
                    break;
                case Key.S: // Ctrl+S
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.Control) break;

                    SaveLog(false);
                    break;
                // Delete needs no modifier and removes the selected log entries.
                case Key.Delete:
                    DeleteLog(false);
                    break;
            }
        }
        private void listViewLog_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The double-clicked element's DataContext is used. Clicks outside an item, such as on
            // empty space, give a non-ListViewLog context and are ignored.
            ListViewLog log = ((FrameworkElement)e.OriginalSource).DataContext as ListViewLog;
            if (log != null)
            {   // 셀 선택하기
                ExcelCellSelection(log);
            }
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
        #endregion Call back functions

        #region private functions
        /// <summary>
        /// 컨트롤 초기화
        /// </summary>
        private bool InitControls()
        {
            // LoadedCommon must succeed before anything else is initialised.
            if (!LoadedCommon(m_cfgForm)) return false;
            // Restores the last compare option from the form config, defaulting to index 0; a
            // stored value that is not an integer makes int.Parse throw.
            cmbCompare.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbCompare", "0"));

            SetView();


            // DataGridView 초기화
            InitDataGrid();
            // ComboBox 초기화
            InitComboBox();

            #region 최근 선택한 경로로 초기화
            // The last chosen path is kept in application settings and shown again only if the
            // file still exists on this PC. Otherwise the setting is cleared and saved, so the
            // stale path is not offered next time.
            string CurrentUploadPathXLS = Properties.Settings.Default.ImportExcelPath_SaleStay;
            // PC마다 경로가 다를수 있으므로 파일 존재여부 체크
            // 현장 PC마다 경로를 다르게 처리
            if (System.IO.File.Exists(CurrentUploadPathXLS))
            {
                // 경로 표시
                this.txtPath.Text = CurrentUploadPathXLS;
            }
            else
            {
                // 저장된 경로를 리셋
                Properties.Settings.Default.ImportExcelPath_SaleStay = string.Empty;
                Properties.Settings.Default.Save();
            }
            #endregion

            // Returns true even if a path was reset, because a missing file is not treated as an
            // initialisation failure.
            return true;
        }

        /// <summary>
        /// DataGridView 초기화
        /// </summary>
        private void InitDataGrid()
        {
            // DataGridView 1-row header style, mouse wheel event rregistered inside
            this.dataGridExcel.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
        }

        /// <summary>
        /// ComboBox 초기화
        /// </summary>
        private bool InitComboBox()
        {
            // Each InitComboBox_n call tags one site's mapping combo boxes. Their bool results are
            // not combined into bRet, and InitControls does not read this method's result either.
            bool bRet = true;
            /* Init ComboBox_0: 스마트스토어 */
            InitComboBox_0();
            /* Init ComboBox_1: 더치반, 더치반딜 */
            InitComboBox_1();
            /* Init ComboBox_2: 홈픽 */
            InitComboBox_2();
            /* Init ComboBox_3: 카카오쇼핑하기 */
            InitComboBox_3();
            /* Init ComboBox_4: 11번가 */
            InitComboBox_4();
            /* Init ComboBox_5: 보리보리몰 */
            InitComboBox_5();
            /* Init ComboBox_6: 롯데닷컴 */
            InitComboBox_6();
            /* Init ComboBox_7: SSG닷컴 */
            InitComboBox_7();
            /* Init ComboBox_8: 더조은샵 */
            InitComboBox_8();
            /* Init ComboBox_9: 신동리원 */
            InitComboBox_9();
            /* Init ComboBox_10: 제일약품 */
            InitComboBox_10();
            /* Init ComboBox_11: G마켓 */
            InitComboBox_11();
            /* Init ComboBox_12: 옥션 */
            InitComboBox_12();
            /* Init ComboBox_13: 인터파크*/
            InitComboBox_13();
            /* Init ComboBox_14: 롯데ON */
            InitComboBox_14();
            /* Init ComboBox_15: 오케이포스 */
            InitComboBox_15();
            /* Init ComboBox_16: 쿠팡 */
            InitComboBox_16();
            /* Init ComboBox_17: 지그재그 */
            InitComboBox_17();
            /* Init ComboBox_18: 네이버톡톡 */
            InitComboBox_18();
            /* Init ComboBox_19: 샵플레이 */
            InitComboBox_19();
            /* Init ComboBox_20: 오늘의집 */
            InitComboBox_20();
            /* Init ComboBox_21:화해랑  */
            InitComboBox_21();
            /* Init ComboBox_22: 미미몰 */
            InitComboBox_22();
            /* Init ComboBox_23: 티몬 */
            InitComboBox_23();
            /* Init ComboBox_24: 카페24 */
            InitComboBox_24();
            /* Init ComboBox_25: 라이브투쇼핑 */
            InitComboBox_25();
            return bRet;
        }

        /// <summary>
        /// Init ComboBox_0: 스마트스토어
        /// </summary>
        private bool InitComboBox_0()
        {
            // Each combo box's Tag pairs the caption of its label with the database column the
            // chosen Excel column feeds. A label whose Content is null throws, a message box is
            // shown and false is returned; tags assigned before that point stay set.
            try
            {
                // Tag 에 필드명을 셋팅
                cmbMk_paytime_0.Tag = new ComboBoxTag(lblMk_paytime_0.Content.ToString(), "mk_paytime");
                cmbMk_buyname_0.Tag = new ComboBoxTag(lblMk_buyname_0.Content.ToString(), "mk_buyname");
                cmbMk_buyid_0.Tag = new ComboBoxTag(lblMk_buyid_0.Content.ToString(), "mk_buyid");
                cmbMk_ordno_0.Tag = new ComboBoxTag(lblMk_ordno_0.Content.ToString(), "mk_ordno");
                cmbMk_siteordno_0.Tag = new ComboBoxTag(lblMk_siteordno_0.Content.ToString(), "mk_siteordno");
                cmbMk_sitecode_0.Tag = new ComboBoxTag(lblMk_sitecode_0.Content.ToString(), "mk_sitecode");
                cmbMk_sitepcode_0.Tag = new ComboBoxTag(lblMk_sitepcode_0.Content.ToString(), "mk_sitepcode");
                cmbMk_pname_0.Tag = new ComboBoxTag(lblMk_pname_0.Content.ToString(), "mk_pname");
                cmbMk_opname_0.Tag = new ComboBoxTag(lblMk_opname_0.Content.ToString(), "mk_opname");
                cmbMk_qnt_0.Tag = new ComboBoxTag(lblMk_qnt_0.Content.ToString(), "mk_qnt");
                cmbMk_price_0.Tag = new ComboBoxTag(lblMk_price_0.Content.ToString(), "mk_price");
                cmbMk_delprice_0.Tag = new ComboBoxTag(lblMk_delprice_0.Content.ToString(), "mk_delprice");
                cmbMk_delname_0.Tag = new ComboBoxTag(lblMk_delname_0.Content.ToString(), "mk_delname");
                cmbMk_invoice_0.Tag = new ComboBoxTag(lblMk_invoice_0.Content.ToString(), "mk_invoice");
                cmbMk_total_0.Tag = new ComboBoxTag(lblMk_total_0.Content.ToString(), "mk_total");
                cmbMk_receivname_0.Tag = new ComboBoxTag(lblMk_receivname_0.Content.ToString(), "mk_receivname");
                cmbMk_receivtelno_0.Tag = new ComboBoxTag(lblMk_receivtelno_0.Content.ToString(), "mk_receivtelno");
                cmbMk_deladdr_0.Tag = new ComboBoxTag(lblMk_deladdr_0.Content.ToString(), "mk_deladdr");
                cmbMk_delmsg_0.Tag = new ComboBoxTag(lblMk_delmsg_0.Content.ToString(), "mk_delmsg");
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Init ComboBox_1: 더치반, 더치반딜
        /// </summary>
        private bool InitComboBox_1()
        {
            // Unlike set 0, this set maps buyer and receiver phone numbers, order time, delivery
            // type and zip code, and has no buyer ID, option name, courier or invoice mapping.
            try
            {
                // Tag 에 필드명을 셋팅
                cmbMk_siteordno_1.Tag = new ComboBoxTag(lblMk_siteordno_1.Content.ToString(), "mk_siteordno");
                cmbMk_buyname_1.Tag = new ComboBoxTag(lblMk_buyname_1.Content.ToString(), "mk_buyname");
                cmbMk_buytelno_1.Tag = new ComboBoxTag(lblMk_buytelno_1.Content.ToString(), "mk_buytelno");
                cmbMk_buyhpno_1.Tag = new ComboBoxTag(lblMk_buyhpno_1.Content.ToString(), "mk_buyhpno");
                cmbMk_ordtime_1.Tag = new ComboBoxTag(lblMk_ordtime_1.Content.ToString(), "mk_ordtime");
                cmbMk_sitepcode_1.Tag = new ComboBoxTag(lblMk_sitepcode_1.Content.ToString(), "mk_sitepcode");
                cmbMk_pname_1.Tag = new ComboBoxTag(lblMk_pname_1.Content.ToString(), "mk_pname");
                cmbMk_price_1.Tag = new ComboBoxTag(lblMk_price_1.Content.ToString(), "mk_price");
                cmbMk_qnt_1.Tag = new ComboBoxTag(lblMk_qnt_1.Content.ToString(), "mk_qnt");
                cmbMk_delprice_1.Tag = new ComboBoxTag(lblMk_delprice_1.Content.ToString(), "mk_delprice");
                cmbMk_deltype_1.Tag = new ComboBoxTag(lblMk_deltype_1.Content.ToString(), "mk_deltype");
                cmbMk_total_1.Tag = new ComboBoxTag(lblMk_total_1.Content.ToString(), "mk_total");
                cmbMk_receivname_1.Tag = new ComboBoxTag(lblMk_receivname_1.Content.ToString(), "mk_receivname");
                cmbMk_receivtelno_1.Tag = new ComboBoxTag(lblMk_receivtelno_1.Content.ToString(), "mk_receivtelno");
                cmbMk_receivhpno_1.Tag = new ComboBoxTag(lblMk_receivhpno_1.Content.ToString(), "mk_receivhpno");
                cmbMk_delzip_1.Tag = new ComboBoxTag(lblMk_delzip_1.Content.ToString(), "mk_delzip");
                cmbMk_deladdr_1.Tag = new ComboBoxTag(lblMk_deladdr_1.Content.ToString(), "mk_deladdr");
                cmbMk_delmsg_1.Tag = new ComboBoxTag(lblMk_delmsg_1.Content.ToString(), "mk_delmsg");
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Init ComboBox_2: 홈픽
        /// </summary>
        private bool InitComboBox_2()
        {
            // Largest mapping set in this form. It adds mk_site, mk_coltime and mk_amount
            // alongside the order, buyer, receiver and delivery columns.
            try
            {
                // Tag 에 필드명을 셋팅
                cmbMk_siteordno_2.Tag = new ComboBoxTag(lblMk_siteordno_2.Content.ToString(), "mk_siteordno");
                cmbMk_site_2.Tag = new ComboBoxTag(lblMk_site_2.Content.ToString(), "mk_site");
                cmbMk_coltime_2.Tag = new ComboBoxTag(lblMk_coltime_2.Content.ToString(), "mk_coltime");
                cmbMk_ordtime_2.Tag = new ComboBoxTag(lblMk_ordtime_2.Content.ToString(), "mk_ordtime");
                cmbMk_paytime_2.Tag = new ComboBoxTag(lblMk_paytime_2.Content.ToString(), "mk_paytime");
                cmbMk_ordno_2.Tag = new ComboBoxTag(lblMk_ordno_2.Content.ToString(), "mk_ordno");
                cmbMk_sitepcode_2.Tag = new ComboBoxTag(lblMk_sitepcode_2.Content.ToString(), "mk_sitepcode");
                cmbMk_pname_2.Tag = new ComboBoxTag(lblMk_pname_2.Content.ToString(), "mk_pname");
                cmbMk_opname_2.Tag = new ComboBoxTag(lblMk_opname_2.Content.ToString(), "mk_opname");
                cmbMk_price_2.Tag = new ComboBoxTag(lblMk_price_2.Content.ToString(), "mk_price");
                cmbMk_amount_2.Tag = new ComboBoxTag(lblMk_amount_2.Content.ToString(), "mk_amount");
                cmbMk_total_2.Tag = new ComboBoxTag(lblMk_total_2.Content.ToString(), "mk_total");
                cmbMk_qnt_2.Tag = new ComboBoxTag(lblMk_qnt_2.Content.ToString(), "mk_qnt");
                cmbMk_deltype_2.Tag = new ComboBoxTag(lblMk_deltype_2.Content.ToString(), "mk_deltype");
                cmbMk_delprice_2.Tag = new ComboBoxTag(lblMk_delprice_2.Content.ToString(), "mk_delprice");
                cmbMk_buyid_2.Tag = new ComboBoxTag(lblMk_buyid_2.Content.ToString(), "mk_buyid");
                cmbMk_buyname_2.Tag = new ComboBoxTag(lblMk_buyname_2.Content.ToString(), "mk_buyname");
                cmbMk_buytelno_2.Tag = new ComboBoxTag(lblMk_buytelno_2.Content.ToString(), "mk_buytelno");
                cmbMk_buyhpno_2.Tag = new ComboBoxTag(lblMk_buyhpno_2.Content.ToString(), "mk_buyhpno");
                cmbMk_receivname_2.Tag = new ComboBoxTag(lblMk_receivname_2.Content.ToString(), "mk_receivname");
                cmbMk_receivtelno_2.Tag = new ComboBoxTag(lblMk_receivtelno_2.Content.ToString(), "mk_receivtelno");
                cmbMk_receivhpno_2.Tag = new ComboBoxTag(lblMk_receivhpno_2.Content.ToString(), "mk_receivhpno");
                cmbMk_delzip_2.Tag = new ComboBoxTag(lblMk_delzip_2.Content.ToString(), "mk_delzip");
                cmbMk_deladdr_2.Tag = new ComboBoxTag(lblMk_deladdr_2.Content.ToString(), "mk_deladdr");
                cmbMk_delmsg_2.Tag = new ComboBoxTag(lblMk_delmsg_2.Content.ToString(), "mk_delmsg");
                cmbMk_delname_2.Tag = new ComboBoxTag(lblMk_delname_2.Content.ToString(), "mk_delname");
                cmbMk_invoice_2.Tag = new ComboBoxTag(lblMk_invoice_2.Content.ToString(), "mk_invoice");
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Init ComboBox_3: 카카오쇼핑하기
        /// </summary>
        private bool InitComboBox_3()
        { 
            // Same tagging scheme for site 3. Its amount combo box is written to the mk_price
            // column rather than a column of its own.
            try
            {
                // Tag 에 필드명을 셋팅
                cmbMk_siteordno_3.Tag = new ComboBoxTag(lblMk_siteordno_3.Content.ToString(), "mk_siteordno");
                cmbMk_ordtime_3.Tag = new ComboBoxTag(lblMk_ordtime_3.Content.ToString(), "mk_ordtime");
                cmbMk_buyname_3.Tag = new ComboBoxTag(lblMk_buyname_3.Content.ToString(), "mk_buyname");
                cmbMk_buytelno_3.Tag = new ComboBoxTag(lblMk_buytelno_3.Content.ToString(), "mk_buytelno");
                cmbMk_buyhpno_3.Tag = new ComboBoxTag(lblMk_buyhpno_3.Content.ToString(), "mk_buyhpno");
                cmbMk_receivname_3.Tag = new ComboBoxTag(lblMk_receivname_3.Content.ToString(), "mk_receivname");
                cmbMk_receivtelno_3.Tag = new ComboBoxTag(lblMk_receivtelno_3.Content.ToString(), "mk_receivtelno");
                cmbMk_receivhpno_3.Tag = new ComboBoxTag(lblMk_receivhpno_3.Content.ToString(), "mk_receivhpno");
                cmbMk_delzip_3.Tag = new ComboBoxTag(lblMk_delzip_3.Content.ToString(), "mk_delzip");
                cmbMk_deladdr_3.Tag = new ComboBoxTag(lblMk_deladdr_3.Content.ToString(), "mk_deladdr");
                cmbMk_pname_3.Tag = new ComboBoxTag(lblMk_pname_3.Content.ToString(), "mk_pname");
                cmbMk_qnt_3.Tag = new ComboBoxTag(lblMk_qnt_3.Content.ToString(), "mk_qnt");
                // The amount label's caption is paired with mk_price, so the column chosen here
                // fills the price field for this site.
                cmbMk_amount_3.Tag = new ComboBoxTag(lblMk_amount_3.Content.ToString(), "mk_price");
                cmbMk_delprice_3.Tag = new ComboBoxTag(lblMk_delprice_3.Content.ToString(), "mk_delprice");
                cmbMk_total_3.Tag = new ComboBoxTag(lblMk_total_3.Content.ToString(), "mk_total");
                cmbMk_delname_3.Tag = new ComboBoxTag(lblMk_delname_3.Content.ToString(), "mk_delname");
                cmbMk_invoice_3.Tag = new ComboBoxTag(lblMk_invoice_3.Content.ToString(), "mk_invoice");
                cmbMk_delmsg_3.Tag = new ComboBoxTag(lblMk_delmsg_3.Content.ToString(), "mk_delmsg");
                cmbMk_sitepcode_3.Tag = new ComboBoxTag(lblMk_sitepcode_3.Content.ToString(), "mk_sitepcode");
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
                return false;
            }
            return true;
        }
        #endregion Private function
    }
}
