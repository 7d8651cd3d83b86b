/*
 * Runs one MDI tab for entering and editing one accounting slip: a master row in accountbook_m and
 * its detail lines in accountbook_d, shown in a DevExpress grid with a trailing blank entry row.
 * Window_Loaded loads the slip through RefreshDataTable, which clears the screen, then loads the
 * master (LoadMaster, RefreshMaster) and the lines (RefreshSheet). Edits are saved cell by cell.
 * tableView1_CellValueChanged inserts the master when the first account is entered on a new slip,
 * inserts or updates the line, then stamps data_updated through UpdateMaster.
 * dataGrid1_CustomSummary computes the debit and credit totals, and IsEqualDrCr uses them to stop
 * an unbalanced slip from being left on close or on switching slips. Other tabs set
 * NeedRefreshState through SendDataChangedMsg, and the tab reloads on activation if the stored
 * data_updated has changed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Data;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.BaseClasses.Report;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using MjLib.DB;
using DevExpress.Xpf.Grid;
using System.Windows.Input;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Editors;

namespace J3Main
{
    /// <summary>
    /// AcntBookSaveUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class AcntBookSaveUC : MdiChildCommon
    {
        /// <summary>
        /// Table names used in the queries built here. Several other queries in this class name
        /// accountbook_m directly, so a rename has to cover those as well.
        /// </summary>
        private const string MST_TABLE_NAME = "accountbook_m";
        private const string DET_TABLE_NAME = "accountbook_d";
        //DB Object
        private AccountBookMstTable m_dbMst;
        /// <summary>
        /// Table helpers that validate, insert, update, delete and log master and detail rows.
        /// m_dbDet.IsSkipLog is turned on by NewMaster and off when LoadMaster loads a saved slip.
        /// </summary>
        private AccountBookDetTable m_dbDet;
        //Master
        private DataTable m_dtTableMst;
        /// <summary>
        /// Detail lines bound to dataGrid1. RefreshSheet always appends a blank entry row at the
        /// end, so a row count of one or less means "no saved lines" throughout this class, and
        /// loops over saved rows stop before the last row.
        /// </summary>
        private DataTable m_dtTableDet;
        /// <summary>
        /// The single master row being edited. NewMaster builds it in memory for a new slip; for a
        /// saved slip it is Rows[0] of m_dtTableMst after LoadMaster.
        /// </summary>
        private DataRow m_dtRowMst;
        /// <summary>
        /// Per-user settings for this form. The option window edits the same object, and
        /// InitFormConfig rereads it afterwards.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, keyed by the form config's ID.
        /// </summary>
        private IConfigManager m_cfgGrid;
        //상태 플래그
        private bool m_isNewMaster;
        /// <summary>
        /// True only while RefreshMaster writes master values into the controls, so
        /// UpdateMasterCommonTextBox and dtpTradeDate_EditValueChanged do not save those values
        /// back.
        /// </summary>
        private bool m_isRefreshMaster;
        /// <summary>
        /// Set when the slip date is on or before GVar.ConfigDB.LastClosingDate. While it is set,
        /// input is disabled and CheckEditable refuses every edit; ClearScreen resets it for the
        /// next slip.
        /// </summary>
        private bool m_isClosedData;
        /// <summary>
        /// Field names of the grid columns that Enter navigation stops on, read by InitFormConfig.
        /// Until then it is null, and IsTabStopColumn treats every column as a stop.
        /// </summary>
        private string[] m_gridTabStops;
        /// <summary>
        /// Remembers the current read-only state so that SetReadOnlyAuth switches input only when
        /// the state really changes.
        /// </summary>
        private bool m_isReadOnlyAuth;
        /// <summary>
        /// True for a loaded slip whose input_type tens digit is 5. Such a slip allows only limited
        /// line edits, and lblAutoInput opens its source document.
        /// </summary>
        private bool m_isAutoCreatedData;
        /// <summary>
        /// Set by tableView1_PreviewKeyDown and cleared by dataGrid1_CurrentColumnChanged, which
        /// reopens the editor in the next stop column once Enter is released.
        /// </summary>
        private bool m_bGridValidataing; // 엔터키로 사용자정의 편집인정 로직 처리 중
        //Properties
        public int MasterIndex { get; private set; }
        //상호연동
        private int NeedRefreshState { get; set; }
        /// <summary>
        /// Optional arguments from SetArgs. Only a DateTime under the key "dealdate" is read, once,
        /// in Window_ContentRendered.
        /// </summary>
        private Dictionary<string, object> m_args;
        /// <summary>
        /// Consumed and reset to -1 in Window_Loaded before the first load.
        /// </summary>
        private int m_firstActiveSeq; // 스프레드에 조회결과 표시 전, 편집 대기 중인 디테일순번
        /// <summary>
        /// Approval-line setting text, with default ";;;". PrintSetting passes it to the report.
        /// </summary>
        private string m_Approval;
        private bool m_bDataCreatedView = false; // 회계전표 자료등록일시표시 여부

        /// <summary>
        /// 회계전표 [신규] 로 시작
        /// </summary>
        public AcntBookSaveUC() : this(-1) { }

        /// <summary>
        /// 회계전표 입력/수정 창
        /// </summary>
        /// <param name="_masterIndex"></param>
        public AcntBookSaveUC(int _masterIndex)
            : this(_masterIndex, -1)
        {
        }

        /// <summary>
        /// Print options that PrintSetting rebuilds before each print. They are passed to
        /// AcntReport and to AcntBookMultiPrintWindow.
        /// </summary>
        private Dictionary<string, object> m_Items = new Dictionary<string, object>();

        /// <summary>
        /// 회계전표 입력/수정 창
        /// </summary>
        /// <param name="_masterIndex">수정 모드로 띄울 마스터 인덱스</param>
        /// <param name="_activeDetailSeq">수정 모드로 띄울 때 활성화 할 디테일 순번</param>
        public AcntBookSaveUC(int _masterIndex, int _activeDetailSeq)
        {
            // Only stores the requested slip and detail seq here. Loading happens in
            // Window_Loaded, after the controls and the form config exist.
            InitializeComponent();
            //옵션 로딩
            MasterIndex = _masterIndex;
            m_firstActiveSeq = _activeDetailSeq;
            m_isClosedData = false;
            m_isReadOnlyAuth = false;
            m_isAutoCreatedData = false;
            //DB Object
            m_dbMst = new AccountBookMstTable(GVar.Db);
            m_dbDet = new AccountBookDetTable(GVar.Db);
            //로컬 컨피그
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // The grid config is looked up by the form config's ID, so the form config must be
            // created first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            //상호연동
            NeedRefreshState = 0;

            // m_ModAmaranth10 is assigned only for these two database users, and every later use
            // sits behind the same user check, so for other users it stays null and is never
            // touched.
            if ((GVar.Db.DbUser == "dbuser_a" || GVar.Db.DbUser == "dbuser_b"))
            {
                m_ModAmaranth10 = modAmaranth10.Instance;
            }
        }

        /// <summary>
        /// 열려있는 회계전표 입력창에 새로고침 상태 전달
        /// </summary>
        public static void SendDataChangedMsg(int _state)
        {
            // The tag is this type's name, an underscore and an empty key ("AcntBookSaveUC_"). The
            // lookup finds the slip tab only if its panel carries exactly this tag.
            string tagName = string.Format("{0}_{1}", typeof(AcntBookSaveUC).Name, string.Empty);
            AcntBookSaveUC form = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(tagName, false) as AcntBookSaveUC;
            // When no slip tab is open the state is dropped. Otherwise the value waits in
            // NeedRefreshState until Window_MdiTabActivated runs for that tab.
            if (form == null)
            {
                return;
            }
            form.NeedRefreshState = _state;
        }

        /// <summary>
        /// Arguments only take effect if set before Window_ContentRendered, which reads them a
        /// single time.
        /// </summary>
        public void SetArgs(Dictionary<string, object> args)
        {
            m_args = args;
        }

        /// <summary>
        /// UIT가 노출되기 직전
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Any failing step closes the tab. InitControls must come before the load because it
            // adds the two total summaries that IsEqualDrCr reads by index and the tab stops used
            // in RefreshSheet.
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }
            if (!InitControls())
            {
                Close();
                return;
            }

            // The requested index and seq are copied out, and both fields are reset to -1 first.
            // ClearScreen acts on the current slip only when MasterIndex is not -1, and it would
            // then read m_dtTableDet, which does not exist before the first RefreshSheet.
            int midx = MasterIndex;
            int seq = m_firstActiveSeq;
            MasterIndex = -1;
            m_firstActiveSeq = -1;

            if (!RefreshDataTable(midx, seq))
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// 객체 초기화
        /// </summary>
        private bool InitControls()
        {
            txtTradeNum.MaxLength = 30;
            txtRemarks.MaxLength = 100;

            // Grid setup comes before the form config, and both run before any data is bound.
            InitSpread();
            InitFormConfig();

            // The resend button appears only for the same two database users that get
            // m_ModAmaranth10.
            if ((GVar.Db.DbUser == "dbuser_a" || GVar.Db.DbUser == "dbuser_b"))
            {
                btnAmaranth10.Visibility = System.Windows.Visibility.Visible;
            }

            return true;
        }

        /// <summary>
        /// Styles the grid, fills the combo sources for creator, updater, slip type and input type,
        /// and formats the amount columns with the configured decimal places. Two custom total
        /// summaries are then added: dr_amt first and cr_amt second. IsEqualDrCr and
        /// dataGrid1_CustomSummary rely on that index order (0 = debit, 1 = credit).
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
            //콤보박스 셋팅
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColSlipType.ItemsSource = GMod.GetCodeDictionary(20);
            cmbColInputType.ItemsSource = GMod.GetCodeDictionary(7);
            //금액 컬럼 Num타입 지정
            dataGrid1.SetColumnTypeNumber("dr_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("cr_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            //Total Summary(읽기 쓰레드에서 이미 해 둔 부분이라 재활용해도 될 듯 싶지만,,)
            dataGrid1.AddTotalSummary("dr_amt", GVar.ConfigDB.OptAmtDecNum,
                DevExpress.Data.SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("cr_amt", GVar.ConfigDB.OptAmtDecNum,
                DevExpress.Data.SummaryItemType.Custom);
        }

        /// <summary>
        /// Rereads the tab-stop and print settings from m_cfgForm. It runs at start-up and again
        /// after the option window is confirmed. Flags are stored as the strings "True" and
        /// "False", and any other text counts as False.
        /// </summary>
        private void InitFormConfig()
        {
            // The date picker joins Tab order only when configured. TabNavigation Once lets focus
            // enter it a single time, and None keeps Tab from entering it.
            dtpTradeDate.IsTabStop = m_cfgForm.GetValue("TabStop_전표일자", "False") == "True";
            if (dtpTradeDate.IsTabStop)
            {
                dtpTradeDate.SetValue(KeyboardNavigation.TabNavigationProperty,
                    KeyboardNavigationMode.Once);
            }
            else
            {
                dtpTradeDate.SetValue(KeyboardNavigation.TabNavigationProperty,
                    KeyboardNavigationMode.None);
            }

            txtRemarks.IsTabStop = m_cfgForm.GetValue("TabStop_전표비고", "False") == "True";

            // The default stops are slip_type, account_name, co_name, brief_cont, dr_amt and
            // cr_amt. IsTabStopColumn further narrows the two amount columns by the focused row's
            // slip type.
            m_gridTabStops = m_cfgForm.GetValue("MainGrid_TabStop",
                "slip_type;account_name;co_name;brief_cont;dr_amt;cr_amt").Split(';');

            m_Approval = m_cfgForm.GetValue("회계전표_결재라인", ";;;");
            m_bDataCreatedView = m_cfgForm.GetValue("회계전표_등록일시표시", "False") == "True";
        }

        /// <summary>
        /// 윈도우 출력 직후(포커스 지정용)
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Demo users get a notice but are not stopped.
            if (GVar.License.IsDemoUser)
            {
                MsgBox.ShowInformation(Properties.Resources.Str07008 + "\n" + Properties.Resources.Str04049);
            }

            // Without view/use rights the tab closes. Without input rights it stays open read-only
            // and New is disabled.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE,
                false, true, true))
            {
                Close();
                return;
            }
            if (!GVar.Auth.GetValue(GetType().Name, AuthorityType.INPUT, false, true))
            {
                SetReadOnlyAuth(true);
                btnNew.IsEnabled = false;
            }
            

            // Focus goes to the first configured tab stop before any arguments are applied.
            DoFirstFocus();

            // When a caller passes a dealdate different from the shown date, NewSlipArgs only sets
            // the date picker and focuses the grid. For an unsaved slip,
            // dtpTradeDate_EditValueChanged does not save the change; InsertMaster copies the date
            // into the master later, through AssignMasterData.
            if (m_args != null)
            {
                if (m_args.ContainsKey("dealdate"))
                {
                    DateTime dealdate = (DateTime)m_args["dealdate"];
                    if (dealdate != dtpTradeDate.DateTime)
                    {
                        NewSlipArgs(dealdate);
                    }
                }
            }
            else if(MasterIndex > 0)
            {
                // With no arguments and a saved slip, focus moves to the grid instead.
                dataGrid1.Focus();
            }
        }

        /// <summary>
        /// RootMDI 상호연동 윈도우 활성화
        /// </summary>
        private void Window_MdiTabActivated(object sender, DockItemActivatedEventArgs ea)
        {
            //그리드/마스터 포커스 해더레이스 버그 수정
            BugFixGridFocus(dataGrid1, txtMidx);

            // Acts only for a saved slip and only after another tab flagged a change. If the
            // stored data_updated can no longer be read, the slip no longer exists and a new slip
            // is started. If it differs from the loaded value, the slip is reloaded with the
            // focused line kept. The flag is reset in every case.
            if (NeedRefreshState > 0 && MasterIndex > 0)
            {
                // 0 : 새로고침 할 필요 없음
                // 1 : 화면은 말고 회계 마스터 정보 갱신
                object data_updated = GVar.Db.ExecuteScalarObject(string.Format(
                    "SELECT data_updated FROM {0} WHERE midx = {1}",
                    MST_TABLE_NAME, MasterIndex));
                if (data_updated == null)
                {
                    DoNewSlip();
                }
                else if (((DateTime)data_updated).Equals((DateTime)m_dtRowMst["data_updated"]) == false)
                {
                    // dseq stays -1 when the focused row is the blank entry row or has no seq;
                    // RefreshSheet then focuses the last row.
                    int dseq = -1;
                    DataRowView drv = dataGrid1.GetRow(tableView1.FocusedRowHandle) as DataRowView;
                    if (drv != null && drv.Row["seq"] != DBNull.Value)
                    {
                        dseq = (int)drv.Row["seq"];
                    }
                    RefreshDataTable(MasterIndex, dseq);
                }
                NeedRefreshState = 0;
            }
        }

        private void SetReadOnlyAuth(bool _isReadOnly)
        {
            // Repeated calls with the same state are ignored. Closed-data handling calls
            // SetInputEnabled directly and does not go through this flag.
            if (m_isReadOnlyAuth == _isReadOnly)
            {
                return;
            }

            m_isReadOnlyAuth = _isReadOnly;
            SetInputEnabled(!_isReadOnly);
        }

        /// <summary>
        /// 첫 포커스 지정
        /// </summary>
        private void DoFirstFocus()
        {
            // Preference order is date picker, then remarks, then the grid, following the
            // configured tab stops.
            if (dtpTradeDate.IsTabStop)
            {
                dtpTradeDate.Focus();
                return;
            }

            if (txtRemarks.IsTabStop)
            {
                txtRemarks.Focus();
                return;
            }

            dataGrid1.View.Focus();
        }

        /// <summary>
        /// 폼 닫기(ESC, CloseAction)
        /// </summary>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            // 마스터 INS, DET가 하나도 없으면 마스터 DEL
            if (MasterIndex != -1 && m_dtTableDet != null && m_dtTableDet.Rows.Count <= 1) //이 폼 첫 동작이 INS인데 이걸 안하고 창을 닫으면
            {
                // A count of one or less means only the blank entry row is left. The master, which
                // was inserted together with the first line, is therefore removed instead of being
                // left without lines.
                m_dbMst.DeleteEmptyMaster(MasterIndex);
            }
            //차대 안맞을 경우 마스터,디테일 업데이트 할 필요 없음!
            else if (!IsEqualDrCr(false))
            {
                // The first check is silent. RefreshSheet then reloads the saved lines, which
                // drops any unsaved grid edit that caused the mismatch. The second check shows the
                // message and cancels the close if the totals still differ; on a saved slip,
                // answering Yes keeps the tab open and No lets it close.
                RefreshSheet();
                //그리드에 수정중인 내역 때문에 차대 안맞을 경우 에러메시지, 창닫기 막기
                if (!IsEqualDrCr())
                {
                    e.Cancel = true;
                    return;
                }
            }
            // Form and grid layouts are saved only when the close goes ahead.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// ESC, 단축키 직접 검사
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Shortcuts fire only without modifiers, except Ctrl+F9. Both F9 forms click
            // btnCopyBrief, and its handler reads Keyboard.Modifiers itself: Ctrl copies the
            // customer name from the row above, and plain F9 copies its brief.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnNew);
                        e.Handled = true;
                    }
                    break;
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnFind);
                        e.Handled = true;
                    }
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    break;
                case Key.F9:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnCopyBrief);
                        e.Handled = true;
                    }
                    else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        ControlsUtil.PerformClick(btnCopyBrief);
                        e.Handled = true;
                        e.Handled = true;
                    }
                    break;
                // WPF reports F10 as Key.System, so the actual key is read from SystemKey.
                case Key.System:
                    if (e.SystemKey == Key.F10 &&
                        e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    //FocusManager.GetFocusedElement()는 윈도우이나,,,
                    //spread.View.ActiveEditor는 DevEx.Xpf.Editors.TextEdit임...ㅜㅡ;
                    if (dataGrid1.View.ActiveEditor != null)
                    {
                        // While a grid cell editor is open, Esc is left to the grid to cancel the
                        // edit instead of closing the tab.
                        break;
                    }
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        #region 상단 버튼 클릭 EventHandler
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            DoNewSlip();
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // A slip picked in the find window replaces the current one through RefreshDataTable.
            // The switch is refused when the current slip is unbalanced and the user keeps it.
            AcntBookFindWindow findWindow = new AcntBookFindWindow();
            findWindow.Owner = Owner;
            if (findWindow.ShowDialog() == true)
            {
                if (findWindow.ResultMasterIdx > 0)
                {
                    if (!RefreshDataTable(findWindow.ResultMasterIdx))
                    {
                        return;
                    }
                    dataGrid1.Focus();
                }
            }
        }

        private void btnDelAll_Click(object sender, RoutedEventArgs e)
        {
            // Selects every grid row and deletes as a delete-all. If only the blank row remains
            // afterwards, a success notice is shown and a new slip replaces the empty one.
            dataGrid1.SelectAll();
            if (DeleteDetail(true) > 0)
            {
                if(m_dtTableDet.Rows.Count <= 1)
                {
                    FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
                    DoNewSlip();
                }
            }
        }

        private void btnAcntBookManage_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mdi = (MainWindow)Application.Current.MainWindow;
            MdiChildCommon form = new AcntBookManageUC();
            mdi.MdiChildShow(form);
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // After a partial delete, data_updated is stamped so that other tabs see the change.
            // InsertMaster never resets m_isNewMaster, so a slip created in this session skips
            // this stamp.
            if (DeleteDetail(false) > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
                if (!m_isNewMaster)
                {
                    UpdateMaster("data_updated");
                }
            }
            dataGrid1.View.Focus();
        }
        #endregion

        #region 하단 버튼 클릭 EventHandler
        private void btnPay_Click(object sender, RoutedEventArgs e)
        {
            // btnRecv opens the receipt side (SALE); any other sender opens the payment side
            // (BUY).
            BizMode bizMode = (sender == btnRecv ? BizMode.SALE : BizMode.BUY);

            // With the modeless option, an already open window is closed first. If it is still
            // found afterwards, because its close did not go through, nothing new opens.
            if (GVar.ConfigPC.GetValue("입금모달리스", "False") == "True")
            {
                Window wnd = ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless));

                if (wnd != null)
                {
                    wnd.Close();
                    wnd = ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless));
                }

                if (wnd != null)
                {
                    return;
                }

                CallaVel.RecvPaySaveWindow_modeless recvPayWindow
                = new CallaVel.RecvPaySaveWindow_modeless(SaveMode.ADDNEW, bizMode, -1);
                recvPayWindow.Owner = Owner;
                recvPayWindow.IsShowContinue = false;
                recvPayWindow.m_bSaleYn = false;
                recvPayWindow.m_SaleBuyCode = -1;
                recvPayWindow.Show();
            }
            else
            {
                RecvPaySaveWindow recvPayWindow
                = new RecvPaySaveWindow(SaveMode.ADDNEW, bizMode, -1);
                recvPayWindow.Owner = Owner;
                recvPayWindow.IsShowContinue = false;
                recvPayWindow.m_bSaleYn = false;
                recvPayWindow.m_SaleBuyCode = -1;
                // Only the modal window reports a result, so only this path notifies the
                // management tab.
                if (recvPayWindow.ShowDialog() == true)
                {
                    AcntBookManageUC.SendDataChangedMsg(1);
                }
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // One visible row is only the blank entry row, so there is nothing to print.
            if (dataGrid1.VisibleRowCount <= 1)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str05365);
                return;
            }
            
            // m_Items must be filled before the report is built from it.
            PrintSetting();

            AcntReport acntReport = new AcntReport(m_dtTableMst, m_dtTableDet, m_Items);
            // Hides a fixed set of preview toolbar commands, listed by their enum values.
            acntReport.PrintingSystem.SetCommandVisibility(new PrintingSystemCommand[]
                {
                    (PrintingSystemCommand)63, (PrintingSystemCommand)8, (PrintingSystemCommand)26,
                    (PrintingSystemCommand)8, (PrintingSystemCommand)62, (PrintingSystemCommand)58,
                    (PrintingSystemCommand)27, (PrintingSystemCommand)28, (PrintingSystemCommand)4,
                    (PrintingSystemCommand)55, (PrintingSystemCommand)57, (PrintingSystemCommand)56,
                    (PrintingSystemCommand)1, (PrintingSystemCommand)5, (PrintingSystemCommand)23,
                    (PrintingSystemCommand)6, (PrintingSystemCommand)7
                }, CommandVisibility.None);
            MjXtraReportPreviewModel model = new MjXtraReportPreviewModel(acntReport);
            model.IsOpenButtonVisible = false;
            model.IsSaveButtonVisible = false;
            model.IsDocumentMapVisible = false;
            model.IsSendVisible = false;

            DevExpress.Xpf.Printing.DocumentPreviewWindow preView
                = new DevExpress.Xpf.Printing.DocumentPreviewWindow();
            preView.Owner = Window.GetWindow(this);
            preView.Model = model;
            preView.WindowState = WindowState.Maximized;
            // The document is generated before the modal preview opens. After it closes, a true
            // bPrintResult marks this slip's receipt_yn; if no row is updated, an error is shown.
            acntReport.CreateDocument(false);
            preView.ShowDialog();

            string strQuery = string.Empty;

            if (model.bPrintResult)
            {
                strQuery = "UPDATE accountbook_m SET receipt_yn = True WHERE midx = " + MasterIndex.ToString();

                if (GVar.Db.ExecuteNonQuery(strQuery) <= 0)
                {
                    MsgBox.ShowError(Properties.Resources.Str04280);
                    return;
                }
            }
        }

        private void btnMultiPrint_Click(object sender, RoutedEventArgs e)
        {
            PrintSetting();

            // Keeps a single multi-print window. An existing one is shown and focused instead of
            // creating another.
            Window existWindow
                    = ControlsUtil.GetExistWindow(typeof(AcntBookMultiPrintWindow));

            //New Source 
            if (existWindow == null)
            {
                existWindow = new AcntBookMultiPrintWindow(m_Items);
                existWindow.Show();
            } //Edit Source
            else
            {
                existWindow.Show();
                existWindow.Focus();
            }
        }

        private void PrintSetting()
        {
            // Cleared first because the same dictionary object is reused for every print.
            m_Items.Clear();

            m_Items.Add("회계전표_결재라인", m_Approval);
            m_Items.Add("회계전표_등록일시표시", m_bDataCreatedView);

            // Six column widths are read as text and converted with double.Parse, so a non-numeric
            // setting throws. Their sum is stored as the total width: with the defaults, 140 + 199
            // + 182 + 97 + 97 + 0 = 715.
            double tempColLength = 0;
            double totalColLength = 0;

            tempColLength = double.Parse(m_cfgForm.GetValue("회계전표_칼럼길이1", "140"));
            m_Items.Add("회계전표_칼럼길이1", tempColLength);
            totalColLength += tempColLength;
            tempColLength = double.Parse(m_cfgForm.GetValue("회계전표_칼럼길이2", "199"));
            m_Items.Add("회계전표_칼럼길이2", tempColLength);
            totalColLength += tempColLength;
            tempColLength = double.Parse(m_cfgForm.GetValue("회계전표_칼럼길이3", "182"));
            m_Items.Add("회계전표_칼럼길이3", tempColLength);
            totalColLength += tempColLength;
            tempColLength = double.Parse(m_cfgForm.GetValue("회계전표_칼럼길이4", "97"));
            m_Items.Add("회계전표_칼럼길이4", tempColLength);
            totalColLength += tempColLength;
            tempColLength = double.Parse(m_cfgForm.GetValue("회계전표_칼럼길이5", "97"));
            m_Items.Add("회계전표_칼럼길이5", tempColLength);
            totalColLength += tempColLength;
            tempColLength = double.Parse(m_cfgForm.GetValue("회계전표_칼럼길이6", "0"));
            m_Items.Add("회계전표_칼럼길이6", tempColLength);
            totalColLength += tempColLength;
            m_Items.Add("회계전표_총길이", totalColLength);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            AcntBookSaveOptionWindow optionWindow
                = new AcntBookSaveOptionWindow(m_cfgForm);
            optionWindow.Owner = Owner;
            // Only a confirmed dialog rereads the settings.
            if (optionWindow.ShowDialog() == true)
            {
                InitFormConfig();
            }
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            DataCopy();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        #region 디테일 스프레드 버튼
        private void btnRowInsert_Click(object sender, RoutedEventArgs e)
        {
            // Beyond the usual edit checks, auto-created slips are refused here. Placing the row
            // and handling focus are left to InsertEmptyRow, which is given AddNewRow to build the
            // row and IsTabStopColumn to choose the column.
            if (!CheckEditable(false, true))
            {
                return;
            }
            m_dbDet.InsertEmptyRow(m_dtTableDet, dataGrid1, AddNewRow, IsTabStopColumn);
        }

        private void btnCopyBrief_Click(object sender, RoutedEventArgs e)
        {
            // The Ctrl state at click time chooses the customer-name copy. When a copy fails,
            // focus is put back on the grid.
            if(Keyboard.Modifiers == ModifierKeys.Control)
            {
                if(CopyBriefCustomer() == false)
                {
                    dataGrid1.View.Focus();
                }
            }
            else
            {
                if (CopyBrief() == false)
                {
                    dataGrid1.View.Focus();
                }
            }
        }
        #endregion

        private void lblAutoInput_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only auto-created slips link to a source document. The master's input_type picks the
            // source kind, and this slip's midx is passed with it.
            if (!m_isAutoCreatedData)
            {
                return;
            }
            ShowOriginData((DataInputPath)Convert.ToSByte(m_dtRowMst["input_type"]), MasterIndex);
        }
        #region SLIP 마스터 디테일 조회/새로고침/상단 컨트롤
        /// <summary>
        /// 새 전표
        /// </summary>
        private bool DoNewSlip()
        {
            // Stops when ClearScreen refuses, for example on an unbalanced slip. Read-only state
            // is then recomputed from input rights, because the previous slip may have set it for
            // another office.
            if (!ClearScreen())
            {
                return false;
            }

            SetReadOnlyAuth(!GVar.Auth.GetValue(GetType().Name, AuthorityType.INPUT, false, true));

            // NewMaster clears and reuses m_dtTableMst, so a master must have been loaded once
            // before; Window_Loaded does that.
            NewMaster();

            if (!RefreshMaster(false))
            {
                return false;
            }

            // ClearScreen emptied the lines, so a blank entry row is added and focused at the
            // first tab-stop column.
            AddNewRow();
            tableView1.MoveLastRow();
            dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
            //포커스를 가지고 있지 않은 행의 포커스된 셀 활성화 되게 바꿈(MoveLastRow에서는 안됨) - 2015.09.14
            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
            DoFirstFocus();
            return true;
        }

        /// <summary>
        /// 새 전표
        /// </summary>
        /// <param name="_dealdate">전표 생성시 지정일자</param>
        public bool DoNewSlip(DateTime _dealdate)
        {
            // Starts a new slip on a given date. The date is applied after the blank slip is
            // built, and it stays only in the control until InsertMaster saves it with the master.
            if (!DoNewSlip())
            {
                return false;
            }

            return NewSlipArgs(_dealdate);
        }

        private bool NewSlipArgs(DateTime _dealdate)
        {
            dtpTradeDate.DateTime = _dealdate;
            dataGrid1.Focus();
            return true;
        }

        /// <summary>
        /// 전표 조회 및 마스터 
        /// </summary>
        public bool RefreshDataTable(int _masterIndex, int _activeDetailSeq = -1)
        {
            // Order is: clear (which may refuse on an unbalanced slip), edit rights, load the
            // master, show the master, load the lines. Any failure returns false, and the screen
            // may already be cleared by then.
            if (!ClearScreen())
            {
                return false;
            }

            if (_masterIndex != -1)
            {
                // Edit rights are applied only for a saved slip. For -1, the read-only state from
                // before is kept.
                SetReadOnlyAuth(!GVar.Auth.GetValue(GetType().Name, AuthorityType.EDIT, false, true));
            }
            MasterIndex = _masterIndex;
            
            if (!LoadMaster())
            {
                return false;
            }
            if (!RefreshMaster(false))
            {
                return false;
            }
            if (!RefreshSheet(_activeDetailSeq))
            {
                return false;
            }
            return true;
        }

        private bool LoadMaster()
        {
            //MST 불러오기
            StringBuilder strbQuery = new StringBuilder();
            // Joins creator, updater and office names so that the master row carries display
            // columns. Because these are inner joins, a master whose joined rows are absent
            // returns no rows and is reported as not found below.
            strbQuery.Append("select s.*");
            strbQuery.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");
            strbQuery.Append(", o.comp_name");
            strbQuery.Append(", s.data_created AS data_created_m");
            strbQuery.AppendFormat(" from {0} s", MST_TABLE_NAME);
            strbQuery.Append(" inner join employees e1 on s.data_updater=e1.code");
            strbQuery.Append(" inner join employees e2 on s.data_creator=e2.code");
            strbQuery.Append(" inner join offices o on s.ocode = o.code");
            strbQuery.AppendFormat(" where s.midx={0}", MasterIndex);
            string query = strbQuery.ToString();

            // The row reference is dropped before its table is disposed.
            if (m_dtTableMst != null)
            {
                m_dtRowMst = null;
                m_dtTableMst.Dispose();
            }
            m_dtTableMst = GVar.Db.GetDataTable(query, true, false);

            if (m_dtTableMst == null)
            {
                return false;
            }

            // For -1 the query returns an empty table that still has every column, including the
            // joined name columns; NewMaster fills that table with a blank slip.
            if (MasterIndex == -1)
            {
                NewMaster();
            }
            else
            {
                m_isNewMaster = false;
                m_dbDet.IsSkipLog = false;
                if (m_dtTableMst.Rows.Count == 0)
                {
                    MessageBox.Show(string.Format(Properties.Resources.Str04066, MasterIndex));
                    return false;
                }
                m_dtRowMst = m_dtTableMst.Rows[0];
                // Integer division groups codes by tens digit: any input_type from 50 to 59
                // counts, for example 53 / 10 = 5.
                if (Convert.ToSByte(m_dtRowMst["input_type"])/10 == 5) // ACNT_AUTO 인 경우
                {
                    m_isAutoCreatedData = true;
                    lblAutoInput.Text = Properties.Resources.Str06846;
                    lblAutoInput.Foreground = Brushes.Red;
                    lblAutoInput.TextDecorations = TextDecorations.Underline;
                }

                //당사자(작성사업장 != 로그인 사업장이면 VIEW만 허용)
                if ((int)m_dtRowMst["ocode"] != GVar.LoginUser.OfficeCode)
                {
                    // A slip written by another office opens read-only, after a notice.
                    MsgBox.ShowInformation(string.Format(Properties.Resources.Str04366,
                        Properties.Resources.Str01779));
                    SetReadOnlyAuth(true);
                }
            }
            return true;
        }

        private void NewMaster()
        {
            // Builds a blank master in memory only; nothing is written until InsertMaster runs on
            // the first line. AcceptChanges makes these defaults the row's original values, so
            // RejectChanges later returns to them instead of removing the row.
            m_isNewMaster = true;
            m_dbDet.IsSkipLog = true;
            if (MasterIndex != -1)
            {
                MasterIndex = -1;
            }

            m_dtTableMst.Clear();
            m_dtRowMst = m_dbMst.GetNewRow(m_dtTableMst);
            m_dtRowMst["dealdate"] = DateTime.Today;
            m_dtRowMst["ocode"] = GVar.LoginUser.OfficeCode;
            m_dtRowMst["input_type"] = DataInputPath.BASIC;
            m_dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            m_dtRowMst["data_creator_name"] = GVar.LoginUser.UserName;
            m_dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
            m_dtRowMst["data_updater_name"] = GVar.LoginUser.UserName;
            m_dtRowMst.AcceptChanges();
        }

        private bool RefreshSheet(int _activeDetailSeq = -1)
        {
            //DET 불러오기
            StringBuilder sb = new StringBuilder();
            sb.Clear(); //쿼리 리팩토링 - 2015.10.
            // Loads the lines with account, customer, person-in-charge and department names. Rows
            // with is_cash_side set are left out. Customers use a left join, so lines without one
            // still load. remarks is an empty placeholder column.
            sb.Append("SELECT a.*");
            sb.AppendFormat(", {0}.name AS account_name", AccountsTable.TransTblAlias("b"));
            sb.Append(", c.co_name, c.comp_sn");
            sb.Append(", e.name AS charge_name");
            sb.Append(", d.name AS dept_name");
            sb.Append(", '' AS remarks ");
            sb.AppendFormat(" FROM {0} a", DET_TABLE_NAME);
            sb.Append(" INNER JOIN accounts b ON a.account_code=b.code");
            sb.Append(AccountsTable.TransTblJoin("accounts", "b"));
            sb.Append(" INNER JOIN employees e ON a.charge_code=e.code");
            sb.Append(" INNER JOIN depart d ON a.dept_code=d.code");
            sb.Append(" LEFT JOIN account_cust c ON a.ac_ccode=c.code");
            sb.AppendFormat(" WHERE a.midx={0}", MasterIndex);
            sb.Append(" AND a.is_cash_side = 0");
            sb.Append(" ORDER BY a.seq");
            string dQuery = sb.ToString();

            // The old table is disposed before it is replaced. The primary key on seq lets
            // Rows.Find look up lines for focusing, deleting and copying.
            if (m_dtTableDet != null)
            {
                m_dtTableDet.Dispose();
            }
            m_dtTableDet = GVar.Db.GetDataTable(dQuery, true, false);

            if (m_dtTableDet == null)
            {
                return false;
            }
            GVar.Db.CreateTablePrimaryKey(m_dtTableDet, "seq");
            dataGrid1.ItemsSource = m_dtTableDet;
            // Appends the trailing blank entry row after binding.
            AddNewRow();

            //마이그레이션 조회 후 INSERT 한 마지막 행
            bool isSetingFocused = false;
            // An even seq is moved back to the odd row before it. For example, 4 looks up 3 and 5
            // looks up 5. If that seq is not found, the last row is focused instead.
            if (_activeDetailSeq > 0)
            {
                int dseq;
                if (_activeDetailSeq % 2 == 0)
                {
                    dseq = _activeDetailSeq - 1; // 설정 했던 순번은 차변 행이고 현재 보여주는 순번이 대변쪽이면 차변 행 위치 틀림!(신규에서 입력 한 거라서!)
                }
                else
                {
                    dseq = _activeDetailSeq;
                }
                DataRow findSeq = m_dtTableDet.Rows.Find(dseq);
                if (findSeq != null)
                {
                    int indexDetSeq = m_dtTableDet.Rows.IndexOf(findSeq);
                    tableView1.FocusedRowHandle = dataGrid1.GetRowHandleByListIndex(indexDetSeq);
                    isSetingFocused = true;
                }
            }

            //AddNewRow 셀렉션이 초기화 돼서 포커스된 셀로 강제 이동
            if (!isSetingFocused)
            {
                tableView1.MoveLastRow();
            }
            // The current column is always set to the first tab-stop column, whichever row got
            // focus.
            dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
            //포커스를 가지고 있지 않은 행의 포커스된 셀 활성화 되게 바꿈(MoveLastRow에서는 안됨) - 2015.09.14
            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);

            return true;
        }

        private bool RefreshMaster(bool _isInserted)
        {
            // The flag covers the whole call so that change handlers raised by these control
            // writes do not save. The finally block clears it even when an exception has been
            // reported.
            m_isRefreshMaster = true;
            try
            {
                // After InsertMaster (_isInserted), only midx and the deal number are refreshed.
                // The date and remarks controls keep what the user entered.
                if (_isInserted || MasterIndex > 0)
                {
                    txtMidx.Text = m_dtRowMst["midx"].ToString();
                    RefreshDealNum();
                    RefreshMaster_DataUpdated();
                    if (_isInserted)
                    {
                        return true;
                    }
                }
                
                dtpTradeDate.DateTime = (DateTime)m_dtRowMst["dealdate"];
                txtRemarks.Text = m_dtRowMst["remarks"].ToString();

                // A date on or before the last closing date marks the slip closed and disables
                // input. ClearScreen re-enables input for the next slip.
                if (DateTime.Compare(dtpTradeDate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    m_isClosedData = true;
                    lblClosingCaption.Visibility = Visibility.Visible;
                    SetInputEnabled(false);
                }
                return true;
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
                return false;
            }
            finally
            {
                m_isRefreshMaster = false;
            }
        }

        private void RefreshDealNum()
        {
            // Strings of 12 or more characters are split as 6, 4 and the rest. Inserting at 10
            // before 6 keeps the first index pointing into the original text: "123456789012"
            // becomes "1234567890-12", then "123456-7890-12".
            string strNum = m_dtRowMst["dealnum"].ToString();
            if (strNum.Length >= 12)
            {
                //생성일-구분-리시브(D/R), 결제(P/Y), 판매(S/M), 구매(B/Y)-순번
                txtTradeNum.Text = strNum.Insert(10, "-").Insert(6, "-");
            }
            else
            {
                txtTradeNum.Text = strNum;
            }
        }

        private void SetInputEnabled(bool _isEnabled)
        {
            // Disables the master panel and grid editing together. Both read-only rights and
            // closed data use this.
            stackMaster.IsEnabled = _isEnabled;
            tableView1.AllowEditing = _isEnabled;
        }

        private void RefreshMaster_DataUpdated()
        {
        }
        #endregion
        #region 마스터 디테일 입력 내역 관리
        //m_dtTableDet이 SubWindow 1개랑 같이(?)의존되어있기 때문에
        //ClearScreen은 SearchWindow에서 ControlsUtil.GetExistWindow 후 Close시키고 ShowDialog
        private bool ClearScreen()
        {
            // For a loaded slip, an empty one (blank row only) is deleted from the database, and
            // an unbalanced one stops the switch, returning false with the slip left on screen.
            // Otherwise the auto-created marker and its label are reset.
            if (MasterIndex != -1)
            {
                if (m_dtTableDet.Rows.Count <= 1)
                {
                    m_dbMst.DeleteEmptyMaster(MasterIndex);
                }
                else if (!IsEqualDrCr())
                {
                    return false;
                }
                MasterIndex = -1;
                m_isAutoCreatedData = false;
                lblAutoInput.Text = Properties.Resources.Str01148;
                lblAutoInput.ClearValue(ForegroundProperty);
                lblAutoInput.TextDecorations = null;
            }

            txtMidx.Text = string.Empty;
            txtTradeNum.Text = string.Empty;
            // MasterIndex is always -1 by this point, so the date handler raised by this reset
            // saves nothing.
            dtpTradeDate.ToDay();
            txtRemarks.Text = string.Empty;

            if (m_isClosedData)
            {
                m_isClosedData = false;
                lblClosingCaption.Visibility = Visibility.Collapsed;
                SetInputEnabled(true);
            }

            // Clears the table that is still bound to the grid. Callers add the blank row back
            // afterwards.
            if (m_dtTableDet != null)
            {
                m_dtTableDet.Clear();
            }
            return true;
        }

        private bool IsEqualDrCr(bool _isMsgYn = true)
        {
            // Reads the two custom totals by index (0 = dr_amt, 1 = cr_amt). An unbalanced new
            // slip always fails. For a saved slip the user is asked: Yes fails and No passes. With
            // _isMsgYn false, both cases fail silently. Example: debit 1,000 and credit 900 on a
            // saved slip, answered No, returns true.
            double[] totalSummary = new double[]
            {
                (double)dataGrid1.GetTotalSummaryValue(dataGrid1.TotalSummary[0]),
                (double)dataGrid1.GetTotalSummaryValue(dataGrid1.TotalSummary[1])
            };

            if (totalSummary[0] != totalSummary[1])
            {
                if (m_isNewMaster)
                {
                    if(_isMsgYn)
                        MsgBox.ShowError(string.Format(Properties.Resources.Str06847,
                            totalSummary[0], totalSummary[1]), Properties.Resources.Str06848);
                    return false;
                }
                else
                {
                    if (_isMsgYn)
                    {
                        if (MsgBox.ShowYesNo(String.Format(Properties.Resources.Str06849,
                            totalSummary[0], totalSummary[1]), Properties.Resources.Str06848, true) == MessageBoxResult.Yes)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private void dataGrid1_CustomSummary(object sender, CustomSummaryEventArgs e)
        {
            // Both totals go through three phases. Start sets the running value to 0.0, Calculate
            // adds one row, and Finalize shows the difference in txtDiff.
            if (e.IsTotalSummary)
            {
                GridSummaryItem item = (GridSummaryItem)e.Item;

                if (e.SummaryProcess == CustomSummaryProcess.Start)
                {
                    e.TotalValue = 0.0d;
                }
                else if (e.SummaryProcess == CustomSummaryProcess.Calculate)
                {
                    DataRowView drv = (DataRowView)e.Row;
                    AccountBookType slipType = (AccountBookType)Convert.ToSByte(drv["slip_type"]);
                    // A deposit-slip row adds its cr_amt to the debit total, and a payment-voucher
                    // row adds its dr_amt to the credit total, so a one-sided row counts on both
                    // sides. Example: a deposit row with cr_amt 1,000 adds 1,000 to each total and
                    // leaves the difference unchanged.
                    double fieldValue = (e.FieldValue == null ? 0.0d : (double)e.FieldValue);
                    if (item.FieldName == "dr_amt")
                    {
                        if (slipType == AccountBookType.DepositSlip) // 입금인 경우 차변에 대변금액 더함.
                        {
                            fieldValue = (drv["cr_amt"] == DBNull.Value ? 0.0d : (double)drv["cr_amt"]);
                        }
                    }
                    else if (item.FieldName == "cr_amt")
                    {
                        if (slipType == AccountBookType.PaymentVoucher) // 출금인 경우 대변에 차변금액 더함.)
                        {
                            fieldValue = (drv["dr_amt"] == DBNull.Value ? 0.0d : (double)drv["dr_amt"]);
                        }
                    }
                    e.TotalValue = Convert.ToDouble(e.TotalValue) + fieldValue;
                }
                else if (e.SummaryProcess == CustomSummaryProcess.Finalize)
                {
                    // Each summary finalizes separately. The total being finished comes from
                    // e.TotalValue and the other from the grid's current value, so the difference
                    // is right whichever summary finishes last. Example: 1,500 − 2,000 shows "500"
                    // in red, and 0 shows "0" in black.
                    double[] totalValues = new double[2];
                    for(int i = 0; i < dataGrid1.TotalSummary.Count; ++i)
                    {
                        if(dataGrid1.TotalSummary[i].FieldName == item.FieldName)
                        {
                            totalValues[i] = Convert.ToDouble(e.TotalValue);
                        }
                        else
                        {
                            object val = dataGrid1.GetTotalSummaryValue(dataGrid1.TotalSummary[i]);
                            if (val != null)
                            {
                                totalValues[i] = Convert.ToDouble(val);
                            }
                        }
                    }
                    double diff = totalValues[0] - totalValues[1];
                    txtDiff.Text = string.Format("{0:#,##0.#####}", Math.Abs(diff));
                    if (diff == 0.0d)
                    {
                        txtDiff.Foreground = Brushes.Black;
                    }
                    else
                    {
                        txtDiff.Foreground = Brushes.Red;
                    }
                }
            }
        }

        private bool InsertMaster()
        {
            // Runs when the first account is entered on a new slip. It does the edit checks,
            // copies the date and remarks into the row, validates, then inserts; InsertRow fills
            // midx, which becomes MasterIndex.
            if (!CheckEditable(false, false))
            {
                return false;
            }

            if (!AssignMasterData())
            {
                return false;
            }
            if (!m_dbMst.IsValidInput(SaveMode.ADDNEW, m_dtRowMst))
            {
                if (m_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return false;
            }
            if (!m_dbMst.InsertRow(m_dtRowMst, true))
            {
                return false;
            }
            MasterIndex = (int)m_dtRowMst["midx"];
            RefreshMaster(true);
            // Lines were built with midx -1. The first one gets the new key here before its own
            // insert in tableView1_CellValueChanged.
            m_dtTableDet.Rows[0]["midx"] = MasterIndex;
            AcntBookManageUC.SendDataChangedMsg(1);
            return true;
        }

        private bool AssignMasterData()
        {
            // Copies the date and remarks into the master row. Clearing IsModified keeps the
            // remarks lost-focus handler from saving them a second time.
            TableBase.ChangedAssign(m_dtRowMst, "dealdate", dtpTradeDate.DateTime);
            TableBase.ChangedAssign(m_dtRowMst, "remarks", txtRemarks.Text);
            txtRemarks.IsModified = false;
            return true;
        }

        /// <summary>
        /// 마스터 테이블의 data_updated를 UPDATE
        /// </summary>
        /// <returns></returns>
        private bool UpdateMaster(string _fieldName)
        {
            // Saves one master field. An auto-created slip may change only remarks or
            // data_updated. The updater is stamped on every call. For data_updated, when
            // ChangedAssign returns false the method returns true without writing.
            if (!CheckEditable(false, false))
            {
                return false;
            }

            //자동입력 제외 항목 처리
            if (m_isAutoCreatedData && _fieldName != "data_updated" && _fieldName != "remarks")
            {
                MsgBox.ShowInformation(Properties.Resources.Str06850);
                return false;
            }

            TableBase.ChangedAssign(m_dtRowMst, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(m_dtRowMst, "data_updater_name", GVar.LoginUser.UserName);
            if (_fieldName == "data_updated" && !TableBase.ChangedAssign(m_dtRowMst, "data_updated", DateTime.Now))
            {
                return true;
            }
            if (!m_dbMst.IsValidInput(SaveMode.EDIT, m_dtRowMst))
            {
                if (m_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return false;
            }

            //로그 남길 값 백업
            bool isBackupLog = false;
            DataTable tableOLD = null;
            // Before a dealdate change on a saved slip, the current master row is copied into
            // tableOLD so that the line logs can record the values from before the change.
            if (!m_isNewMaster && _fieldName == "dealdate")
            {
                isBackupLog = true;
                tableOLD = m_dtTableMst.Clone();
                tableOLD.ImportRow(m_dtRowMst);
            }

            //마스터 테이블 업데이트
            string strDealdateOLD = string.Empty;
            string strTransSeqOLD = string.Empty;
            // For the two database users, the stored dealdate and transseq are read before
            // UpdateField overwrites them. TransDEL receives these old values after the update,
            // and TransInsert then runs for the same midx.
            if (_fieldName == "dealdate")
            {
                if ((GVar.Db.DbUser == "dbuser_a" || GVar.Db.DbUser == "dbuser_b"))
                {
                    string strQuery = string.Empty;

                    //기준정보 - 전표
                    strQuery = string.Format("SELECT * FROM accountbook_m WHERE midx={0}", MasterIndex);
                    DataRow dtMainRow = GVar.Db.GetDataRow(strQuery);

                    if (dtMainRow != null)
                    {
                        strDealdateOLD = ((DateTime)dtMainRow["dealdate"]).ToString("yyyyMMdd");
                        strTransSeqOLD = dtMainRow["transseq"].ToString();
                    }
                }
            }

            if (!m_dbMst.UpdateField(m_dtRowMst, _fieldName))
            {
                return false;
            }
            if (_fieldName == "dealdate")
            {
                if ((GVar.Db.DbUser == "dbuser_a" || GVar.Db.DbUser == "dbuser_b"))
                {
                    m_ModAmaranth10.NewTransSeqUpdate(GVar.Db, MasterIndex);
                    m_ModAmaranth10.TransDEL(MasterIndex.ToString(), strDealdateOLD, strTransSeqOLD);
                    m_ModAmaranth10.TransInsert(MasterIndex);
                }
            }
            
            //로그
            if (isBackupLog && m_dtTableDet.Rows.Count > 0)
            {
                ProgressDialog dlgProgress = null;
                if (m_dtTableDet.Rows.Count > 1)
                {
                    dlgProgress = new ProgressDialog();
                    dlgProgress.Show(this.Owner, Properties.Resources.Str04339, m_dtTableDet.Rows.Count);
                }
                for (int i = 0; i < m_dtTableDet.Rows.Count - 1; ++i)
                {
                    //디테일 행의 행 상태 정보를 써서 INSERT LOG를 남기게 해 둔 걸 업데이트한 것으로 로그 처리
                    if ((int)m_dtTableDet.Rows[i]["seq"] > 0)
                    {
                        m_dbDet.WriteUpdatedLog(tableOLD.Rows[0], m_dtTableDet.Rows[i], -1, DataInputPath.ACNT_SAVE);
                        if (dlgProgress != null)
                        {
                            dlgProgress.Increase();
                        }
                    }
                }
                if (dlgProgress != null)
                {
                    dlgProgress.Close();
                }
            }
            // Callers that stamp data_updated send their own refresh message, so only other fields
            // notify the management tab here.
            if (_fieldName != "data_updated")
            {
                AcntBookManageUC.SendDataChangedMsg(1);
            }
            RefreshMaster_DataUpdated();
            return true;
        }

        private bool UpdateMasterCommonTextBox(MjTextBox _txtBox, string _field)
        {
            // Saves a master text field only for a saved slip, only when the box was edited, and
            // never during RefreshMaster. On failure, the box shows the row's Original value and
            // the row is rolled back. On success, IsModified is cleared so the next lost focus
            // does not save again.
            if (MasterIndex != -1 && _txtBox.IsModified && !m_isRefreshMaster)
            {
                if (!TableBase.ChangedAssign(m_dtRowMst, _field, _txtBox.Text))
                {
                    return true;
                }
                if (!UpdateMaster(_field))
                {
                    _txtBox.Text = m_dtRowMst[_field, DataRowVersion.Original].ToString();
                    m_dtRowMst.RejectChanges();
                    return false;
                }
                _txtBox.IsModified = false;
            }
            return true;
        }
        
        #endregion
        #region 마스터 컨트롤 핸들러
        private void dtpTradeDate_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Ignores changes made by RefreshMaster.
            if (m_isRefreshMaster)
            {
                return;
            }

            // A date on or before the last closing date is refused. Dispatcher.BeginInvoke puts
            // the old value back after the current change event finishes.
            if (DateTime.Compare(dtpTradeDate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str06851, GVar.ConfigDB.LastClosingDate));
                dtpTradeDate.EditValueChanged -= dtpTradeDate_EditValueChanged;
                Dispatcher.BeginInvoke(new Action(() => {
                    dtpTradeDate.DateTime = (DateTime)e.OldValue;
                }));
                dtpTradeDate.EditValueChanged += dtpTradeDate_EditValueChanged;
                return;
            }

            // A new slip keeps the date only in the control until InsertMaster. A saved slip
            // writes it at once, restores the control and the row on failure, and redraws the deal
            // number from the master row on success.
            if (MasterIndex != -1)
            {
                if (!TableBase.ChangedAssign(m_dtRowMst, "dealdate", dtpTradeDate.DateTime))
                {
                    return;
                }
                if (!UpdateMaster("dealdate"))
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        dtpTradeDate.DateTime = (DateTime)e.OldValue;
                    }));
                    m_dtRowMst.RejectChanges();
                    return;
                }
                RefreshDealNum();
            }
        }

        private void txtRemarks_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Remarks are saved when the box loses keyboard focus.
            UpdateMasterCommonTextBox(txtRemarks, "remarks");
        }
        #endregion
        
        #region diagnosis
        /// <summary>
        /// 마스터/디테일 편집 가능 여부
        /// </summary>
        /// <param name="_isDeleteAction">삭제 권한 체크 여부</param>
        /// <param name="_isCheckAutoCreated">자동 생성 전표 체크 여부</param>
        /// <returns></returns>
        private bool CheckEditable(bool _isDeleteAction, bool _isCheckAutoCreated)
        {
            //신규 편집 쓰기권한 체크
            if (m_isNewMaster)
            {
                // Rights depend on state: input rights for a new slip, delete rights for a delete
                // on a saved slip, edit rights otherwise. After that, read-only, closing-generated
                // slips, auto-created slips (only when _isCheckAutoCreated) and closed periods are
                // refused in that order, each with its own message.
                if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT, false, true, true))
                {
                    return false;
                }
            }
            //수정 중 삭제 권한 체크
            else if (_isDeleteAction)
            {
                if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.DEL, false, true, true))
                {
                    return false;
                }
            }
            //수정 중 편집 권한 체크
            else if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.EDIT, false, true, true))
            {
                return false;
            }
            //전표창 Read Only 권한 체크
            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04063);
                return false;
            }

            if (Convert.ToSByte(m_dtRowMst["input_type"]) == (sbyte)DataInputPath.ACNT_AUTO_CLOSING)
            {
                MsgBox.ShowInformation("결산에서 생성된 회계전표이므로 수정을 할 수 없습니다.");
                return false;
            }

            //자동생성 마스터 마스터 편집 체크
            if (m_isAutoCreatedData & _isCheckAutoCreated)
            {
                MsgBox.ShowInformation(Properties.Resources.Str06852);
                return false;
            }
            //마감 체크
            if (m_isClosedData)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED);
                return false;
            }

            return true;
        }
        #endregion
        #region 상세내역 관리
        private int DeleteDetail(bool _isAllDelete)
        {
            // Returns the number of lines deleted from the database, or 0 when the delete is
            // refused or cancelled.
            bool bBankLog = false;
            bool bCardLog = false;

            bool bIgnoreProtected = false;
            // On a delete-all by the three listed database users, the auto-created check is
            // skipped, and after deleting, the slip's links are removed and the screen cleared.
            if (_isAllDelete)
            {
                if ((GVar.Db.DbUser == "dbuser_c" || GVar.Db.DbUser == "dbuser_d" || GVar.Db.DbUser == "dbuser_e"))
                {
                    bIgnoreProtected = true;
                }
            }

            if (!CheckEditable(true, !bIgnoreProtected))
            {
                return 0;
            }
            // There is nothing to delete for an unsaved slip or when only the blank row exists.
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1)
            {
                return 0;
            }

            //API 연계 내역 체크
            if (!_isAllDelete)
            {
                // A partial delete is refused when any selected line came from a bank or card log.
                foreach (DataRowView sel in dataGrid1.SelectedItems)
                {
                    if (GMod.ConvertToInt(sel.Row["input_type"]) == (int)DataInputPath.BANKBOOKLOG) //회계전표연동테이블_통장입출금
                    {
                        MessageBox.Show(Properties.Resources.Str06861);
                        return 0;
                    }

                    if (GMod.ConvertToInt(sel.Row["input_type"]) == (int)DataInputPath.CARDLOG)
                    {
                        MessageBox.Show("카드연계관리에서 넘어온 내역은 부분삭제로 삭제할 수 없습니다.");
                        return 0;
                    }
                }
            }
            else
            {
                // A delete-all only records that linked lines exist, and the links are undone
                // after deleting. The loop stops at the first linked row, so at most one of
                // bBankLog and bCardLog gets set.
                foreach (DataRowView sel in dataGrid1.SelectedItems)
                {
                    if (GMod.ConvertToInt(sel.Row["input_type"]) == (int)DataInputPath.BANKBOOKLOG) //회계전표연동테이블_통장입출금
                    {
                        bBankLog = true;
                        break;
                    }

                    if (GMod.ConvertToInt(sel.Row["input_type"]) == (int)DataInputPath.CARDLOG)
                    {
                        bCardLog = true;
                        break;
                    }
                }
            }
            
            //테이블에서 선택된 행 순번 추출
            bool unselectAll;
            // SelectRowsToDelete may change the selection, and unselectAll tells whether to clear
            // it again if the user says No. The seqs to delete are then read from the selected
            // rows through KeyField2.
            if (!TableBase.SelectRowsToDelete(dataGrid1, m_dtTableDet, out unselectAll, _isAllDelete, m_dbDet.KeyField2))
            {
                return 0;
            }

            string dialogTitle;
            string dialogMessage;
            if (!_isAllDelete)
            {
                dialogTitle = Properties.Resources.Str02600;
                dialogMessage = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid1.SelectedItems.Count);
            }
            else
            {
                dialogTitle = Properties.Resources.Str00003;
                dialogMessage = string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);
            }

            //CONFIRM
            if (MsgBox.ShowYesNo(dialogMessage, dialogTitle, false) == MessageBoxResult.No)
            {
                if (unselectAll)
                {
                    dataGrid1.UnselectAll();
                }
                return 0;
            }
            
            //delSeq 
            string[] delSeqs = new string[dataGrid1.SelectedItems.Count];
            int idx = 0;
            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                delSeqs[idx++] = drv[m_dbDet.KeyField2].ToString();
            }

            //ProgressDialog
            ProgressDialog dlgProgress = null;
            if (delSeqs.Length > 1)
            {
                dlgProgress = new ProgressDialog();
                dlgProgress.Show(Owner, Properties.Resources.Str04026, delSeqs.Length);
            }

            //DELETE
            int delCount = 0;
            bool isAbort = false;
            // Each seq is validated, deleted, logged from the local row that still exists, and
            // only then removed from m_dtTableDet; Rows.Find would return nothing after that
            // removal. The first invalid or failed delete stops the loop, and lines already
            // deleted stay deleted.
            for (int i = 0; i < delSeqs.Length; ++i)
            {
                if (!m_dbDet.IsValidDelete(MasterIndex.ToString(), delSeqs[i]))
                {
                    if (m_dbDet.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str03985);
                    }
                    isAbort = true; 
                    break; 
                }
                string strDeaEnddateOLD = string.Empty;
                string strTransSeqOLD = string.Empty;
                // For the two database users, the stored dealdate and transseq are read before the
                // line goes, then passed to TransDEL after the delete, followed by TransInsert.
                if ((GVar.Db.DbUser == "dbuser_a" || GVar.Db.DbUser == "dbuser_b"))
                {
                    string strQuery = string.Empty;

                    //기준정보 - 전표
                    strQuery = string.Format("SELECT * FROM accountbook_m WHERE midx={0}", MasterIndex);
                    DataRow dtMainRow = GVar.Db.GetDataRow(strQuery);

                    if (dtMainRow != null)
                    {
                        strDeaEnddateOLD = ((DateTime)dtMainRow["dealdate"]).ToString("yyyyMMdd");
                        strTransSeqOLD = dtMainRow["transseq"].ToString();
                    }
                }
                if (!m_dbDet.DeleteRow(MasterIndex.ToString(), delSeqs[i]))
                {
                    isAbort = true;
                    break;
                }

                ++delCount;
                m_dbDet.WriteDeletedLog(m_dtRowMst, m_dtTableDet.Rows.Find(delSeqs[i]), DataInputPath.ACNT_SAVE);
                GVar.Db.DataRowDelete(m_dtTableDet, delSeqs[i]);

                if ((GVar.Db.DbUser == "dbuser_a" || GVar.Db.DbUser == "dbuser_b"))
                {
                    m_ModAmaranth10.TransDEL(MasterIndex.ToString(), strDeaEnddateOLD, strTransSeqOLD);
                    m_ModAmaranth10.TransInsert(MasterIndex);
                }

                if (dlgProgress != null)
                {
                    dlgProgress.Increase();
                }
            }

            //API 연계 내역 체크
            if (bBankLog)
            {
                string strQuery = string.Empty;

                // Bank log rows with linktype 3 whose linkcode is this midx are unlinked. This
                // cleanup and the progress close still run after an abort.
                strQuery = "UPDATE bank_log SET linktype = null, linkcode = 0 WHERE linktype = 3 AND linkcode = " + m_dtRowMst["midx"].ToString();
                GVar.Db.ExecuteNonQuery(strQuery);
            }

            if ((GVar.ConfigDB.AddonCardBuyReport || GVar.ConfigDB.AddonCardSaleReport) & bCardLog)
            {
                Delete_CardLogData(m_dtRowMst["midx"].ToString());
            }

            // After a protected delete-all, RemoveAcntLink is called for the slip and the screen
            // is cleared. btnDelAll then finds the table empty and starts a new slip.
            if (_isAllDelete && bIgnoreProtected)
            {
                //전표에서 발생한 통장/현금/카드 거래내역의 구분값 Update
                m_dbMst.RemoveAcntLink(MasterIndex, dtpTradeDate.DateTime, m_dtRowMst["input_type"]);

                ClearScreen();
            }

            //ProgressDialog
            if (dlgProgress != null)
            {
                dlgProgress.Close();
            }

            // An aborted run returns the partial count without notifying the management tab.
            if (isAbort)
            {
                return delCount;
            }

            AcntBookManageUC.SendDataChangedMsg(1);
            return delCount;
        }

        private DataRow AddNewRow(int _insertPos = -1)
        {
            // GetNewRow is given the list position, or -1 when the row should go at the end, as
            // RowRejectChanges uses. midx is the current MasterIndex, which is -1 for a slip not
            // yet inserted.
            DataRow dtRow = m_dbDet.GetNewRow(m_dtTableDet, _insertPos);
            dtRow["midx"] = MasterIndex;
            dtRow["input_type"] = DataInputPath.BASIC;
            dtRow["data_creator"] = GVar.LoginUser.UserCode;
            dtRow["data_updater"] = GVar.LoginUser.UserCode;
            return dtRow;
        }
        #endregion
        #region 스프레드 컨트롤 이벤트
        private void tableView1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handles only Enter inside an open editor of one of the five lookup columns.
            if (e.Key != Key.Return)
            {
                return;
            }
            if (dataGrid1.View.ActiveEditor == null)
            {
                return;
            }
            if (!new[] { "account_name", "co_name", "brief_cont", "charge_name", "dept_name" }
                .Contains(dataGrid1.CurrentColumn.FieldName))
            {
                return;
            }

            string strPrevCellValue = string.Empty;
            string strCurrentCellValue = string.Empty;
            if (dataGrid1.GetFocusedValue() != null)
            {
                strPrevCellValue = dataGrid1.GetFocusedValue().ToString();
            }
            if (dataGrid1.View.ActiveEditor != null &&
                dataGrid1.View.ActiveEditor.EditValue != null)
            {
                strCurrentCellValue = dataGrid1.View.ActiveEditor.EditValue.ToString();
            }

            if (strPrevCellValue == string.Empty && strCurrentCellValue == string.Empty)
            {
                dataGrid1.View.ActiveEditor.EditValue = 1; // 임시로 값을 넣어줌.
                dataGrid1.View.ActiveEditor.EditValue = string.Empty; // RemoveItems 및 Master_CellValueChanged 등의 무한루프 문제 해결을 위해...
            }

            // Marks that Enter validation is under way, so that dataGrid1_CurrentColumnChanged
            // reopens the editor in the next stop column.
            m_bGridValidataing = true;

        }

        private void GridColumn_SlipType_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Closing slip types are refused at entry. The message is shown and kept as the cell
            // error.
            if(Convert.ToSByte(e.Value) == (int)AccountBookType.CloseDr || Convert.ToSByte(e.Value) == (int)AccountBookType.CloseCr)
            {
                e.IsValid = false;
                e.ErrorContent = "결차, 결대는 결산처리창에서 사용되며 직접 선택할 수 없습니다.";
                MsgBox.ShowInformation(e.ErrorContent.ToString());
                return;
            }
        }

        private void GridColumn_AccountName_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Opens the account finder seeded with the typed text. Account code "10100" is refused
            // when slip_type is at or below DepositSlip. On a pick, account_code is written to the
            // row and the editor gets the account name, which then reaches
            // tableView1_CellValueChanged. On cancel, the editor closes, and an Enter press stays
            // on this cell.
            FindWindowParamsBase param = new AcntFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            DataRow res = DbObject.TableBase.ShowFindWindow(new AccountsTable.DataFind(), param, Window.GetWindow(this));
            if (res != null)
            {
                DataRow dtRow = ((DataRowView)e.Row).Row;

                if (res["code"].ToString() == "10100" && Convert.ToSByte(dtRow["slip_type"]) <= (int)AccountBookType.DepositSlip)
                {
                    e.IsValid = false;
                    e.ErrorContent = Properties.Resources.Str06832;
                    MsgBox.ShowInformation(e.ErrorContent.ToString());
                    return;
                }

                dtRow["account_code"] = res["code"];

                dataGrid1.View.ActiveEditor.EditValue = res["name"];
            }
            else
            {
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }
            }
        }

        private void GridColumn_CoName_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Clearing a filled cell asks whether to unlink the customer. Yes clears ac_ccode and
            // the text. No falls through to the finder with an empty search.
            if (e.Value == null && e.CellValue != null)
            {
                if (MsgBox.ShowYesNo(Properties.Resources.Str06853, "", false) == MessageBoxResult.Yes)
                {
                    ((DataRowView)e.Row).Row["ac_ccode"] = DBNull.Value;
                    dataGrid1.View.ActiveEditor.EditValue = null;
                    return;
                }
            }

            // The finder is limited to the login office and may add a new customer. A pick writes
            // ac_ccode and comp_sn to the row; tableView1_CellValueChanged treats co_name as
            // changed whenever ac_ccode differs from its original, even if the name text is the
            // same.
            AcntCustomersFindWindow.Params param = new AcntCustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            param.Ocode = GVar.LoginUser.OfficeCode;
            param.IsAllowAddNew = true;
            
            DataRow res = DbObject.TableBase.ShowFindWindow(new AccountCustTable.DataFind(), param, Window.GetWindow(this));
            if (res != null)
            {
                DataRow dtRow = ((DataRowView)e.Row).Row;
                dtRow["ac_ccode"] = res["code"];
                dtRow["comp_sn"] = res["comp_sn"];
                dataGrid1.View.ActiveEditor.EditValue = res["co_name"];
            }
            else
            {
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }
            }
        }

        private void GridColumn_BriefCont_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Works like the customer lookup, but the brief finder is filtered by the row's
            // account and slip type. Cancelling keeps the typed text and only clears brief_no, so
            // a brief can be free text.
            DataRow dtRow = ((DataRowView)e.Row).Row;

            if (e.Value == null && e.CellValue != null)
            {
                if (MsgBox.ShowYesNo(Properties.Resources.Str06854, "", false) == MessageBoxResult.Yes)
                {
                    dtRow["brief_no"] = DBNull.Value;
                    dataGrid1.View.ActiveEditor.EditValue = null;
                    return;
                }
            }

            AcntBriefsFindWindow.Params param = new AcntBriefsFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            param.AccountCode = dtRow["account_code"].ToString();
            param.AccountSlipType = (AccountBookType)Convert.ToSByte(dtRow["slip_type"]);
            DataRow res = DbObject.TableBase.ShowFindWindow(new AccountBriefsTable.DataFind(), param, Window.GetWindow(this));
            if (res != null)
            {
                dtRow["brief_no"] = res["seq"];
                dataGrid1.View.ActiveEditor.EditValue = res["brief"];
            }
            else
            {
                dtRow["brief_no"] = DBNull.Value;
            }
        }

        private void GridColumn_ChargeName_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Person-in-charge lookup. A pick writes charge_code and shows the name. Cancel closes
            // the editor and keeps an Enter press on the cell.
            FindWindowParamsBase param = new EmployeesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            DataRow res = DbObject.TableBase.ShowFindWindow(new EmployeesTable.DataFind(), param, Window.GetWindow(this));
            if (res != null)
            {
                DataRow dtRow = ((DataRowView)e.Row).Row;
                dtRow["charge_code"] = res["code"];
                dataGrid1.View.ActiveEditor.EditValue = res["name"];
            }
            else
            {
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }
            }
        }

        private void GridColumn_DeptName_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Department lookup, same pattern as the person lookup. A pick writes dept_code and
            // shows the name.
            FindWindowParamsBase param = new DepartFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            DataRow res = DbObject.TableBase.ShowFindWindow(new DepartTable.DataFind(), param, Window.GetWindow(this));
            if (res != null)
            {
                DataRow dtRow = ((DataRowView)e.Row).Row;
                dtRow["dept_code"] = res["code"];
                dataGrid1.View.ActiveEditor.EditValue = res["name"];
            }
            else
            {
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }
            }
        }

        private void tableView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            object value = e.Value;
            DataRow dtRow = ((DataRowView)e.Row).Row;

            // DBNull in any column other than ac_ccode, brief_no, dr_amt and cr_amt is replaced
            // with GetDbNotNullValue for that column's type. The replacement is written to the row
            // and used in the comparison below.
            if (value == DBNull.Value && new[]{ "ac_ccode", "brief_no", "dr_amt", "cr_amt" }.Contains(e.Column.FieldName) == false)
            {
                value = GVar.Db.GetDbNotNullValue(m_dtTableDet.Columns[e.Column.FieldName].DataType);
                dtRow[e.Column.FieldName] = value;
            }

            // Unchanged values are ignored. The exception is co_name, where the finder may have
            // changed ac_ccode while the shown name stayed the same.
            if (e.OldValue == value || e.OldValue.Equals(value))
            {
                if (e.Column.FieldName != "co_name" || dtRow["ac_ccode"].ToString() == dtRow["ac_ccode", DataRowVersion.Original].ToString()) return;
            }

            //디테일 수정일 경우 편집 가능 조건 체크
            if (!CheckEditable(false, false))
            {
                // Refused edits are undone by RowRejectChanges, which also puts a blank row back
                // in place of a new one.
                RowRejectChanges(dtRow, e.RowHandle);
                return;
            }
            //자동 생성 전표의 계정명 컬럼 편집 해제: 연결된 전표는 수정시 연결된 명세서/카드승인내역 등의 수정과
            //일치시키기가 까다롭기 때문. 프로그램 내부의 명세서 등을 통해 분개하지 못하는 예외 건들에 대해, 차대합계 금액 조절 용도 외에는 수정을 금지함
            if (m_isAutoCreatedData)
            {
                // On an auto-created slip, any edit to an added row, or an edit to a saved row
                // outside the account, brief, person and department columns, is refused, unless it
                // is co_name on account 11000.
                if (dtRow.RowState == DataRowState.Added || (e.Column != col_account_name &&
                    e.Column != col_brief_cont && e.Column != col_charge_name && e.Column != col_dept_name))
                {
                    // 수정이 허용되는 경우:
                    // 1) 지점 거래명세서 신규 입력 시에 지점결차와 지점결대가 자동으로 입력된 후, 지점 처리 버튼을 클릭하여 명세서를 수정하는 등의 내부적 처리
                    // 2) 예외적인 경우: 카드매출 분개 생성 시, 부가세예수금 계정의 거래처 고유번호 자동 입력 후, 전표에서 다른 거래처로 변경하여 수정하는 것은 허용함
                    if (e.Column != col_co_name || dtRow["account_code"].ToString() != "11000") //Account_code = 11000:부가세예수금
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str06855);
                        RowRejectChanges(dtRow, e.RowHandle);
                        return;
                    }
                }
            }
            //신규
            int listIdx = dataGrid1.GetListIndexByRowHandle(e.RowHandle);
            // A new row is inserted only when account_name is set. Values typed into other columns
            // stay in memory until then and are saved with it.
            if (dtRow.RowState == DataRowState.Added)
            {
                if (e.Column.FieldName != "account_name")
                {
                    return;
                }
                //신규 마스터월일 경우에만...
                if (MasterIndex == -1 && !InsertMaster())
                {
                    dtRow.Delete();
                    AddNewRow();
                    return;
                }
                DataRow dr = dtRow;
                if (!m_dbDet.IsValidInput(SaveMode.ADDNEW, dr))
                {
                    if (m_dbDet.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show( Properties.Resources.Str03985 );
                    }
                    // A rejected insert restores only the edited column's old value.
                    dr[e.Column.FieldName] = e.OldValue;
                    return;
                }
                if (m_dbDet.InsertRow(dr, m_dtRowMst, true, false))
                {
                    // A new blank row is added only when the inserted row was the last one, that
                    // is the blank entry row. Filling a row inserted mid-grid does not add one.
                    if (listIdx == m_dtTableDet.Rows.Count - 1)
                    {
                        AddNewRow();
                    }
                    AcntBookManageUC.SendDataChangedMsg(1);

                    if ((GVar.Db.DbUser == "dbuser_a" || GVar.Db.DbUser == "dbuser_b"))
                    {
                        // For the two database users, a line with a customer and a total amount
                        // above 0 is passed to TransInsert for its midx.
                        double dAmt = GMod.ConvertToDouble( dtRow["dr_amt"] ) + GMod.ConvertToDouble( dtRow["cr_amt"] );
                        if ( dtRow["ac_ccode"].ToString() != string.Empty && dAmt > 0 )
                        {
                            m_ModAmaranth10.TransInsert( GMod.ConvertToInt( dr["midx"] ) );
                        }
                    }
                }
            }
            //수정
            else
            {
                // A pending Proposed version is committed first so that UpdateDetail saves the
                // edited value.
                if (dtRow.RowState == DataRowState.Unchanged && dtRow.HasVersion(DataRowVersion.Proposed))
                {
                    dtRow.EndEdit();
                }
                // A failed update rolls back the whole row.
                if (!UpdateDetail(dtRow, e.Column.FieldName, listIdx))
                {
                    dtRow.RejectChanges();
                }

                if ((GVar.Db.DbUser == "dbuser_a" || GVar.Db.DbUser == "dbuser_b"))
                {
                    string strDealdateOLD = string.Empty;
                    string strTransSeqOLD = string.Empty;
                    // For the two database users, and a line with a customer and a total amount
                    // above 0, the stored dealdate and transseq are read and passed to TransDEL,
                    // then TransInsert runs for the same midx.
                    double dAmt = GMod.ConvertToDouble( dtRow["dr_amt"] ) + GMod.ConvertToDouble( dtRow["cr_amt"] );
                    if (dtRow["ac_ccode"].ToString() != string.Empty && dAmt > 0)
                    {
                        string strQuery = string.Empty;

                        //기준정보 - 전표
                        strQuery = string.Format("SELECT * FROM accountbook_m WHERE midx={0}", GMod.ConvertToInt(dtRow["midx"]));
                        DataRow dtMainRow = GVar.Db.GetDataRow(strQuery);

                        if (dtMainRow != null)
                        {
                            strDealdateOLD = ((DateTime)dtMainRow["dealdate"]).ToString("yyyyMMdd");
                            strTransSeqOLD = dtMainRow["transseq"].ToString();

                            m_ModAmaranth10.TransDEL(dtRow["midx"].ToString(), strDealdateOLD, strTransSeqOLD);
                            m_ModAmaranth10.TransInsert(GMod.ConvertToInt(dtRow["midx"]));
                        }
                    }
                }
            }
            // A saved slip gets data_updated stamped after each handled edit. InsertMaster never
            // resets m_isNewMaster, so a slip created in this session skips the stamp.
            if (!m_isNewMaster)
            {
                UpdateMaster("data_updated");
            }
            
            // 더존 Amaranth10 전송 오류 테이블 띄우기
            if (GVar.Db.DbUser == "dbuser_a" || GVar.Db.DbUser == "dbuser_b")
            {
                // Calls ShowErrDataTable after each edit that reached the save step.
                m_ModAmaranth10.ShowErrDataTable(Owner);
            }
        }
        
        /// <summary>
        /// 행 수정 취소
        /// </summary>
        private void RowRejectChanges(DataRow dtRow, int _rowHandle)
        {
            // RejectChanges on an Added row removes it from the table. A blank row is therefore
            // added back at the same list index, or at the end (-1) if it was the last row, and
            // focus moves on.
            if (dtRow.RowState == DataRowState.Added)
            {
                int listIdx = dataGrid1.GetListIndexByRowHandle(_rowHandle);
                if (listIdx == m_dtTableDet.Rows.Count - 1)
                {
                    listIdx = -1;
                }
                dtRow.RejectChanges();
                AddNewRow(listIdx);
                tableView1.MoveNextRow();
            }
            else
            {
                dtRow.RejectChanges();
            }
        }

        private bool UpdateDetail(DataRow _dtRow, string _fieldName, int _listindex)
        {
            // Runs the same edit and auto-created checks as tableView1_CellValueChanged, stamps
            // data_updater, validates, and saves through UpdateRow with ACNT_SAVE as the input
            // path. It returns false without undoing anything, and callers call RejectChanges
            // themselves.
            if (!CheckEditable(false, false))
            {
                return false;
            }
            
            //자동 생성 전표의 다른 컬럼 수정 시도
            if (m_isAutoCreatedData && 
                _fieldName != "account_name" && _fieldName != "brief_cont" && 
                _fieldName != "charge_name" && _fieldName != "dept_name")
            {
                //지점 수동 처리 시 예외 되어지는 필드 추가
                if (_fieldName != "co_name" || _dtRow["account_code"].ToString() != "11000") //Account_code = 11000:부가세예수금
                {
                    MsgBox.ShowInformation(Properties.Resources.Str06855);
                    return false;
                }
            }
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            if (!m_dbDet.IsValidInput(SaveMode.EDIT, _dtRow))
            {
                if (m_dbDet.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show( Properties.Resources.Str03985 );
                }
                return false;
            }
            if (!m_dbDet.UpdateRow(_dtRow, m_dtRowMst, true, DataInputPath.ACNT_SAVE))
            {
                return false;
            }
            AcntBookManageUC.SendDataChangedMsg(1);
            return true;
        }

        private void tableView1_GotFocus(object sender, RoutedEventArgs e)
        {
            // When only the blank entry row exists, the editor opens as soon as the grid gets
            // focus.
            if (m_dtTableDet != null && m_dtTableDet.Rows.Count == 1 && 
                tableView1.ActiveEditor == null)
            {
                tableView1.ShowEditor();
            }
        }

        // MjDataGrid에서 Wrapping Focus(처음행/마지막행 이동)시 Instance 이전에 GridControl1_CurrentItemChanged가 일어나
        //현재행에 대한 포커스(Focusable)를 지정하지 못함. 좀 있다 포커스 주려니 싱크가 잘 안 맞는 현상이 있어서
        //컨트롤에 Instance화된 걸 fix했는데 이전에 일어나는 건 처리가 안됨.
        //그래서 Grid의 Event를 받기로 결정!
        //방금 선택한 행을 포커스된 행으로 지정 (검색 직후 마지막 행도 마찬가지...글자만 바뀜)
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            dataGrid1.RowChangedSelection(e);
        }

        /// <summary>
        /// 방향키 네비게이션
        /// </summary>
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Runs only for Enter navigation after loading. A column that is not a stop is skipped
            // with MoveNextCell, which raises this event again, so skipping repeats until a stop
            // column is reached.
            if (!this.IsLoaded)
            {
                return;
            }
            
            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid1.IsEnterKeyPressed)
            {
                return;
            }

            if (!IsTabStopColumn(e.NewColumn.FieldName))
            {
                tableView1.MoveNextCell();
                return;
            }

            // After an Enter validation, the editor is reopened in the new column once Enter is no
            // longer held and no editor is open.
            if( m_bGridValidataing == true )
            {
                m_bGridValidataing = false;
                if( !Keyboard.IsKeyDown( Key.Return ) && tableView1.ActiveEditor == null)
                {
                    tableView1.ShowEditor(true);
                }
            }
        }

        private bool IsTabStopColumn(string _fieldName)
        {
            //2015.11.12 임시처리
            if( m_gridTabStops == null )
            { return true; }

            // The amount columns follow the focused row's slip type. If GetAcntDrCr returns 1
            // (credit), dr_amt is not a stop and cr_amt is.
            bool isTabStop = m_gridTabStops.Contains(_fieldName);

            //차/대변 해당 컬럼 체크
            if (isTabStop)
            {
                if (_fieldName == "dr_amt" || _fieldName == "cr_amt")
                {
                    AccountDrCrType drcr = GMod.GetAcntDrCr(
                        (AccountBookType)Convert.ToSByte(
                        ((DataRowView)dataGrid1.GetFocusedRow())["slip_type"]));

                    if ((_fieldName == "dr_amt" ? 0 : 1) != (int)drcr)
                    {
                        isTabStop = false;
                    }
                }
            }
            
            return isTabStop;
        }

        private void tableView1_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            DataRowView drv = (DataRowView)e.Row;

            // Until an account is chosen, only account_name and slip_type can be edited.
            if (drv["account_code"].ToString() == string.Empty && 
                e.Column.FieldName != "account_name" && e.Column.FieldName != "slip_type")
            {
                e.Cancel = true;
                return;
            }

            // Only the amount column on the slip type's side opens, with 0 meaning debit and 1
            // credit.
            if (e.Column == col_dr_amt || e.Column == col_cr_amt)
            {
                AccountDrCrType drcr = GMod.GetAcntDrCr((AccountBookType)Convert.ToSByte(drv["slip_type"]));

                if ((e.Column == col_dr_amt ? 0 : 1) != (int)drcr)
                {
                    e.Cancel = true;
                }
            }
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (dataGrid1.CurrentColumn != col_slip_type)
            {
                return;
            }

            sbyte newValue = -1;
            // Keys 1–4 on the top row or the number pad choose the slip-type combo item by index:
            // 1 gives index 0, and 4 gives index 3.
            if (e.Key >= Key.D1 && e.Key <= Key.D4)
            {
                newValue = Convert.ToSByte(e.Key - Key.D1);
            }
            else if(e.Key >= Key.NumPad1 && e.Key <= Key.NumPad4)
            {
                newValue = Convert.ToSByte(e.Key - Key.NumPad1);
            }

            if (newValue == -1)
            {
                return;
            }

            if (tableView1.ActiveEditor != null)
            {
                tableView1.ShowEditor();
            }

            // The index is set only when a ComboBoxEdit is the active editor. Closing the editor
            // then commits the choice to the cell.
            DevExpress.Xpf.Editors.ComboBoxEdit ce = tableView1.ActiveEditor as DevExpress.Xpf.Editors.ComboBoxEdit;
            if (ce == null)
            {
                return;
            }
            ce.SelectedIndex = newValue;
            tableView1.CloseEditor();
        }
        #endregion
        #region 상단그리드에서 선행전표 복사
        private bool CopyBrief()
        {
            // Copies brief_cont from the row above (row handle − 1). brief_no goes with it only
            // when both rows share account_code, because the brief finder lists briefs by account;
            // otherwise brief_no is cleared. The line is saved at once through UpdateDetail.
            int rowhandle = tableView1.FocusedRowHandle;
            if (!IsValidCopyBrief(rowhandle))
            {
                return false;
            }

            DataRowView row = (DataRowView)dataGrid1.GetFocusedRow();
            DataRowView sourceRow = dataGrid1.GetRow(rowhandle - 1) as DataRowView;
            int listIndex = dataGrid1.GetListIndexByRowHandle(rowhandle);

            if (row["account_code"].Equals(sourceRow["account_code"]))
            {
                row["brief_no"] = sourceRow["brief_no"];
            }
            else
            {
                row["brief_no"] = DBNull.Value;
            }
            row["brief_cont"] = sourceRow["brief_cont"];

            if (!UpdateDetail(row.Row, "brief_cont", listIndex))
            {
                row.Row.RejectChanges();
                return false;
            }

            // IsEnterKeyPressed makes dataGrid1_CurrentColumnChanged treat this move as Enter
            // navigation, so non-stop columns are skipped before the editor opens.
            dataGrid1.IsEnterKeyPressed = true;
            //btnCopyBrief을 BUTTON ACCESS KEY로 인식해에서 발생한 달포스오류
            tableView1.MoveNextCell();
            tableView1.ShowEditor(true);
            return true;
        }

        private bool IsValidCopyBrief(int rowhandle, string sourceFieldName = "brief_cont")
        {
            // Checks in order: edit rights, a saved slip with lines, focus on brief_cont, a valid
            // focused row, not the first row, an account on this row, a non-empty source field in
            // the row above, and confirmation before overwriting an existing brief.
            if (!CheckEditable(false, false))
            {
                return false;
            }
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1)
            {
                MsgBox.ShowInformation(Properties.Resources.Str06856);
                return false;
            }
            if (dataGrid1.CurrentColumn != col_brief_cont)
            {
                MsgBox.ShowInformation(Properties.Resources.Str06858);
                return false;
            }
            // int.MinValue and 0 are rejected separately. The first means no usable focused row,
            // and row 0 has no row above it.
            if (rowhandle == int.MinValue)
            {
                MsgBox.ShowInformation(Properties.Resources.Str06857);
                return false;
            }
            if (rowhandle == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str06859);
                return false;
            }

            DataRowView row = (DataRowView)dataGrid1.GetFocusedRow();
            DataRowView sourceRow = dataGrid1.GetRow(rowhandle - 1) as DataRowView;
            if (row["account_code"].ToString() == string.Empty)
            {
                MsgBox.ShowInformation(Properties.Resources.Str06860);
                return false;
            }
            if (sourceRow[sourceFieldName].ToString() == string.Empty)
            {
                if (sourceFieldName == "co_name")
                {
                    MsgBox.ShowInformation(Properties.Resources.Str07018);
                }
                else
                {
                    MsgBox.ShowInformation(Properties.Resources.Str06865);
                }
                return false;
            }
            if (row["brief_cont"].ToString() != string.Empty)
            {
                if (MsgBox.ShowYesNo(Properties.Resources.Str06866, Properties.Resources.Str06867, false) == MessageBoxResult.No)
                {
                    return false;
                }
            }

            return true;
        }

        private bool CopyBriefCustomer()
        {
            int rowhandle = tableView1.FocusedRowHandle;
            if (!IsValidCopyBrief(rowhandle, "co_name"))
            {
                return false;
            }

            DataRowView row = (DataRowView)dataGrid1.GetFocusedRow();
            DataRowView sourceRow = dataGrid1.GetRow(rowhandle - 1) as DataRowView;
            int listIndex = dataGrid1.GetListIndexByRowHandle(rowhandle);

            // Uses the row above's co_name as brief text. brief_no is always cleared, because the
            // text is not taken from a brief record.
            row["brief_no"] = DBNull.Value;
            row["brief_cont"] = sourceRow["co_name"];

            if (!UpdateDetail(row.Row, "brief_cont", listIndex))
            {
                row.Row.RejectChanges();
                return false;
            }

            dataGrid1.IsEnterKeyPressed = true;
            //btnCopyBrief을 BUTTON ACCESS KEY로 인식해에서 발생한 달포스오류
            tableView1.MoveNextCell();
            tableView1.ShowEditor(true);
            return true;
        }
        #endregion
        #region 복사 버튼
        private bool DataCopy()
        {
            // Removes the unsaved rows but the trailing blank entry row, so one or fewer rows left
            // means there is nothing to copy.
            m_dbDet.DeleteAllEmptyRows(m_dtTableDet);

            // DeleteAllEmptyRows runs first, so the count check sees only saved lines plus the
            // blank entry row.
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_COPY_SELECT);
                return false;
            }

            // Only slips of the login office can be copied.
            if ((int)m_dtRowMst["ocode"] != GVar.LoginUser.OfficeCode)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str04366,
                     Properties.Resources.Str00014));
                return false;
            }

            bool unselectAll = false;
            //마지막 신규 행은 선택되지 않도록 함
            int addNewHandle = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);
            if (dataGrid1.SelectedItems.Count == 0)
            {
                dataGrid1.SelectAll();
                unselectAll = true;
            }
            else if(dataGrid1.SelectedItems.Count == 1 && dataGrid1.GetSelectedRowHandles()[0] == addNewHandle)
            {
                //마지막 행만 선택되었을시 SelectAll
                dataGrid1.SelectAll();
                unselectAll = true;
            }
            dataGrid1.UnselectItem(addNewHandle);
            
            //confirm
            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04025,
                Properties.Resources.MSG_COPY_YN, dataGrid1.SelectedItems.Count),
                Properties.Resources.Str00014, false) == MessageBoxResult.No)
            {
                if (unselectAll)
                {
                    dataGrid1.UnselectAll();
                }
                return false;
            }

            //순번 추출
            DataTable dtTableSource;
            // If every saved line is selected, the whole table is copied minus its last row.
            // Otherwise the selected rows are imported one by one through Rows.Find on KeyField2.
            if (dataGrid1.SelectedItems.Count == m_dtTableDet.Rows.Count - 1)
            {
                dtTableSource = m_dtTableDet.Copy();
                dtTableSource.Rows.RemoveAt(dtTableSource.Rows.Count - 1);
            }
            else
            {
                dtTableSource = m_dtTableDet.Clone();
                foreach (DataRowView drv in dataGrid1.SelectedItems)
                {
                    dtTableSource.ImportRow(m_dtTableDet.Rows.Find(drv[m_dbDet.KeyField2]));
                }
            }
            
            //copy에 필요한 테이블, 테이블 복사 Window 연결
            AcntBookCopyDialog dlg = new AcntBookCopyDialog(m_dtRowMst, dtTableSource);
            dlg.Owner = Owner;
            if (dlg.ShowDialog() != true)
            {
                return false;
            }
            
            int newMidx = dlg.NewMasterIndex;
            //현재 화면의 자료를 복사한 경우
            if (newMidx == MasterIndex)
            {
                m_dtTableDet.Clear();
                RefreshSheet();
            }
            //새로 연결한 자료 복사본 화면으로 열기
            else if (newMidx > 0 && MsgBox.ShowYesNo(
                Properties.Resources.Str04078, Properties.Resources.Str04085, true) == MessageBoxResult.Yes)
            {
                RefreshDataTable(newMidx);
            }
            return true;
        }
        #endregion
        #region 버튼 이벤트
        /// <summary>
        /// 전표 자동 화면 열기 시작
        /// </summary>
        /// <param name="inpath"></param>
        /// <param name="acntMidx"></param>
        private void ShowOriginData(DataInputPath inpath, int acntMidx)
        {
            //당사자(작성사업장 != 로그인 사업장이면 VIEW만 허용)
            if ((int)m_dtRowMst["ocode"] != GVar.LoginUser.OfficeCode)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str04366,
                     Properties.Resources.Str03931));
                return;
            }

            string strQuery;
            bool isOpened = false;

            // ACNT_AUTO_PC and ACNT_AUTO_SMART_WEP do not name their source, so each source kind
            // is tried in the listed order and the first one that opens wins.
            switch(inpath)
            {
                case DataInputPath.ACNT_AUTO_PC :
                case DataInputPath.ACNT_AUTO_SMART_WEP :
                    DataInputPath[] forwardCases = new DataInputPath[]{
                        DataInputPath.ACNT_AUTO_SALE,
                        DataInputPath.ACNT_AUTO_RECV,
                        DataInputPath.ACNT_AUTO_TAX_SALE,
                        DataInputPath.ACNT_AUTO_BUY,
                        DataInputPath.ACNT_AUTO_PAY,
                        DataInputPath.ACNT_AUTO_TAX_BUY,
                        DataInputPath.ACNT_AUTO_SMART_WEP
                    };

                    for (int i = 0; i < forwardCases.Length; i++)
                    {
                        switch(forwardCases[i])
                        {
                            case DataInputPath.ACNT_AUTO_BUY :
                            case DataInputPath.ACNT_AUTO_SALE :
                                isOpened = ShowOriginSale(forwardCases[i], acntMidx);
                                break;
                            case DataInputPath.ACNT_AUTO_PAY :
                            case DataInputPath.ACNT_AUTO_RECV :
                            case DataInputPath.ACNT_AUTO_SMART_WEP :
                                isOpened = ShowOriginPayment(forwardCases[i], acntMidx);
                                break;
                            case DataInputPath.ACNT_AUTO_TAX_BUY :
                            case DataInputPath.ACNT_AUTO_TAX_SALE :
                                isOpened = ShowOriginTaxManage(forwardCases[i], acntMidx);
                                break;
                            default:
                                isOpened = false;
                                break;
                        }
                        if (isOpened)
                        {
                            // The kind that opened is written back to input_type in the database
                            // and in the master row, so later opens go straight to it.
                            // data_updated is assigned to itself so the column keeps its stored
                            // value.
                            strQuery = string.Format("UPDATE {0} SET input_type = {1}, data_updated = data_updated WHERE midx = {2}",
                                                     MST_TABLE_NAME, (int)forwardCases[i], acntMidx);
                            if (GVar.Db.ExecuteNonQuery(strQuery) <= 0)
                            {
                                break;
                            }
                            inpath = forwardCases[i];
                            m_dtRowMst["input_type"] = forwardCases[i];
                            break;
                        }
                    }
                    break;
                case DataInputPath.ACNT_AUTO_BUY : //Auto_구매
                case DataInputPath.ACNT_AUTO_SALE : //Auto_매출
                    isOpened = ShowOriginSale(inpath, acntMidx);
                    break;
                case DataInputPath.ACNT_AUTO_PAY : //Auto_결제
                case DataInputPath.ACNT_AUTO_RECV : //Auto_입금
                    isOpened = ShowOriginPayment(inpath, acntMidx);
                    break;
                case DataInputPath.ACNT_AUTO_TAX_BUY : //Auto_통합계산서_매입
                case DataInputPath.ACNT_AUTO_TAX_SALE : //Auto_통합계산서_매출
                    isOpened = ShowOriginTaxManage(inpath, acntMidx);
                    break;
            }

            // The message depends on inpath. For the PC and web cases, inpath changes only when a
            // source was found and written back.
            if (!isOpened)
            {
                if (inpath == DataInputPath.ACNT_AUTO_TAX_BUY)
                {
                    MsgBox.ShowInformation(string.Format("국세청 매입 계산서에서 회계 처리한 자료이거나, 해당 매입계산서 자료를 찾을 수 없습니다.\n\n자동등록 구분코드: {0}", (int)inpath));
                }
                else if (inpath == DataInputPath.ACNT_AUTO_CLOSING)
                {
                    MsgBox.ShowInformation("[회계 결산자료 입력]창에서 생성된 전표입니다.");
                }
                else
                {
                    MsgBox.ShowInformation(string.Format(Properties.Resources.Str06868, (int)inpath));
                }
            }
        }

        private bool ShowOriginSale(DataInputPath inpath, int acntMidx)
        {
            // Looks for the sale or purchase master with the same date whose accountbook_code is
            // this slip's midx.
            BizMode bizMode = (inpath == DataInputPath.ACNT_AUTO_BUY ? BizMode.BUY : BizMode.SALE);
            string tTable = (bizMode == BizMode.BUY ? "buy_m" : "sale_m");

            StringBuilder sbQ = new StringBuilder();
            sbQ.AppendFormat("SELECT midx FROM {0}", tTable);
            sbQ.AppendFormat(" WHERE dealdate = '{0}'", dtpTradeDate.DateText);
            sbQ.AppendFormat(" AND accountbook_code = {0}", acntMidx);

            object midx = GVar.Db.ExecuteScalarObject(sbQ.ToString());
            if (midx == null)
            {
                return false;
            }

            // MdiChildShow may return an already open form instead of the new one; that form is
            // then reloaded to the found midx. null means no tab was shown.
            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0") //0: 단독형, 1: 포함형
            {
                SaleSaveUC saleSaveUC = new SaleSaveUC(bizMode, (int)midx);
                SaleSaveUC form = ((MainWindow)Application.Current.MainWindow).MdiChildShow(saleSaveUC) as SaleSaveUC;
                if (form == null) //탭 생성 실패(result=NULL)
                {
                    return false;
                }
                else if (form != saleSaveUC) //탭 생성 실패(기존 result=new)
                {
                    form.RefreshDataTable((int)midx);
                }
            }
            else
            {
                SaleSaveUC2 saleSaveUC = new SaleSaveUC2(bizMode, (int)midx);
                SaleSaveUC2 form = ((MainWindow)Application.Current.MainWindow).MdiChildShow(saleSaveUC) as SaleSaveUC2;
                if (form == null) //탭 생성 실패(result=NULL)
                {
                    return false;
                }
                else if (form != saleSaveUC) //탭 생성 실패(기존 result=new)
                {
                    form.RefreshDataTable((int)midx);
                }
            }

            return true;
        }

        private bool ShowOriginPayment(DataInputPath inpath, int acntMidx)
        {
            // Looks for a receipt or payment with the same date whose accountbook_code equals
            // MasterIndex.
            BizMode bizMode = (inpath == DataInputPath.ACNT_AUTO_PAY ? BizMode.BUY : BizMode.SALE);
            string tTable = (bizMode == BizMode.BUY ? "payment" : "receive");

            StringBuilder sbQ = new StringBuilder();
            sbQ.AppendFormat("SELECT nidx, dealtype FROM {0}", tTable);
            sbQ.AppendFormat(" WHERE dealdate = '{0}'", dtpTradeDate.DateText);
            sbQ.AppendFormat(" AND accountbook_code = {0}", MasterIndex);

            DataRow drRecvPay = GVar.Db.GetDataRow(sbQ.ToString());
            if (drRecvPay == null)
            {
                return false;
            }

            // dealtype 4 opens the slip-style window modally. Other deal types use the same modal
            // or modeless choice as btnPay_Click.
            if (Convert.ToSByte(drRecvPay["dealtype"]) == 4) //전표입력
            {
                new RecvPaySlipSaveWindow(SaveMode.EDIT)
                {
                    Owner = this.Owner,
                    Nidx = drRecvPay["nidx"].ToString()
                }.ShowDialog();
            }
            else
            {
                if (GVar.ConfigPC.GetValue("입금모달리스", "False") == "True")
                {
                    Window wnd = ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless));

                    if (wnd != null)
                    {
                        wnd.Close();
                        wnd = ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless));
                    }

                    if (wnd != null)
                    {
                        return false;
                    }

                    CallaVel.RecvPaySaveWindow_modeless window
                        = new CallaVel.RecvPaySaveWindow_modeless(SaveMode.EDIT, bizMode, -1);
                    window.Owner = Owner;
                    window.Nidx = drRecvPay["nidx"].ToString();
                    window.Show();
                }
                else
                {
                    RecvPaySaveWindow window
                        = new RecvPaySaveWindow(SaveMode.EDIT, bizMode, -1);
                    window.Owner = Owner;
                    window.Nidx = drRecvPay["nidx"].ToString();
                    window.ShowDialog();
                }
            }

            return true;
        }

        private bool ShowOriginTaxManage(DataInputPath inpath, int acntMidx)
        {
            // Looks up the tax invoice by writedate and this slip's midx. The found midx is handed
            // to the purchase or sales tax manager tab through SetResult.
            BizMode bizMode = (inpath == DataInputPath.ACNT_AUTO_TAX_BUY ? BizMode.BUY : BizMode.SALE);
            string tTable = (bizMode == BizMode.BUY ? "buy_tax_m" : "sale_tax_m");

            //신버전 0.13.43현재 계산서 발행후 회계처리가 한번이라도 되면 자동으로 회계midx가 갱신되기 때문에...
            StringBuilder sbQ = new StringBuilder();
            sbQ.AppendFormat("SELECT midx FROM {0}", tTable);
            sbQ.AppendFormat(" WHERE writedate = '{0}'", dtpTradeDate.DateText);
            sbQ.AppendFormat(" AND accountbook_code = {0}", MasterIndex);
            
            object midx = GVar.Db.ExecuteScalarObject(sbQ.ToString());
            if (midx == null)
            {
                return false;
            }
            
            if ((int)bizMode == 0) //매입
            {
                BuyTaxManageUC buyTaxManageUC = new BuyTaxManageUC();
                BuyTaxManageUC form = ((MainWindow)Application.Current.MainWindow).MdiChildShow(buyTaxManageUC) as BuyTaxManageUC;
                if (form == null) //탭 생성 실패(result=NULL)
                {
                    return false;
                }
                else
                {
                    form.SetResult(-1, (int)midx, true, "", "", true, "", "");
                }
            }
            else
            {
                SaleTaxManageUC saleTaxManageUC = new SaleTaxManageUC();
                SaleTaxManageUC form = ((MainWindow)Application.Current.MainWindow).MdiChildShow(saleTaxManageUC) as SaleTaxManageUC;
                if (form == null) //탭 생성 실패(result=NULL)
                {
                    return false;
                }
                else
                {
                    form.SetResult(-1, (int)midx, true, false, false, "", "", true, "");
                }
            }

            return true;
        }
        #endregion
        #region 편의성 함수.
        private void Delete_CardLogData(string _code)
        {
            // Unlinks card log rows whose linktype is 3 and whose linkcode is this midx. The
            // purchase log is touched only when its add-on is on; the sales add-on clears both
            // card_sale_log and card_log.
            string strQuery = string.Empty;

            //카드매입
            if (GVar.ConfigDB.AddonCardBuyReport)
            {
                strQuery = "UPDATE card_buy_log SET linktype = null, linkcode = 0 WHERE linktype = 3 AND linkcode = " + _code;
                GVar.Db.ExecuteNonQuery(strQuery);
            }

            //카드매출
            if (GVar.ConfigDB.AddonCardSaleReport)
            {
                strQuery = "UPDATE card_sale_log SET linktype = null, linkcode = 0 WHERE linktype = 3 AND linkcode = " + _code;
                GVar.Db.ExecuteNonQuery(strQuery);

                strQuery = "UPDATE card_log SET linktype = null, linkcode = 0 WHERE linktype = 3 AND linkcode = " + _code;
                GVar.Db.ExecuteNonQuery(strQuery);
            }
        }
        #endregion

        /// <summary>
        /// Null unless the database user is one of the two listed in the constructor.
        /// </summary>
        private modAmaranth10 m_ModAmaranth10 = null;
        private void btnAmaranth10_Click( object sender, RoutedEventArgs e )
        {
            // After confirmation, sends the current slip again. The stored dealdate and transseq
            // go to TransDEL, then TransInsert and ShowErrDataTable run. If no master row is
            // found, empty strings are passed to TransDEL.
            if ((GVar.Db.DbUser == "dbuser_a" || GVar.Db.DbUser == "dbuser_b"))
            {
                if (MjLib.MsgBox.ShowYesNo("더존으로 회계전표를 재전송하시겠습니까?", "확인", false) == MessageBoxResult.No)
                    return;

                string strDealdateOLD = string.Empty;
                string strTransSeqOLD = string.Empty;
                string strQuery = string.Empty;

                //기준정보 - 전표
                strQuery = string.Format("SELECT * FROM accountbook_m WHERE midx={0}", MasterIndex);
                DataRow dtMainRow = GVar.Db.GetDataRow(strQuery);

                if (dtMainRow != null)
                {
                    strDealdateOLD = ((DateTime)dtMainRow["dealdate"]).ToString("yyyyMMdd");
                    strTransSeqOLD = dtMainRow["transseq"].ToString();
                }

                m_ModAmaranth10.TransDEL(MasterIndex.ToString(), strDealdateOLD, strTransSeqOLD);
                m_ModAmaranth10.TransInsert(MasterIndex);
                m_ModAmaranth10.ShowErrDataTable(Owner);
            }
        }
    }
}
