/*
 * Drives a four-tab report window over chat order sessions. Office, date range and customer are
 * shared filters that GetParams reads for every tab. Each tab's query disposes the tab's previous
 * DataTable, fetches a new one from ChatSessionTable and binds it to that tab's grid. The fourth
 * tab adds a status filter and a second grid, which is filled from ReviewLogTable when the focused
 * session row changes. The first query runs only after the view-authority check in
 * ContentRendered, and m_initialLoad keeps control events from querying until then.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Docking.Base;

namespace J3Main {
    /// <summary>ChatOrderReportUC.xaml에 대한 상호 작용 논리</summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class ChatOrderReportUC : MdiChildCommon {
        #region ==================== 멤 버 변 수 ==================================

        /// <summary>
        /// Supplies the result tables for all four tabs.
        /// </summary>
        private ChatSessionTable m_dbSession;
        /// <summary>
        /// Used only by QueryReviewLog to load the detail rows of one session.
        /// </summary>
        private ReviewLogTable m_dbReviewLog;
        /// <summary>
        /// Form-level user config; its ID prefixes the five grid config keys built in the
        /// constructor, so each grid keeps its own saved layout.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm;
        private MjLib.IConfigManager m_cfgGrid1;
        private MjLib.IConfigManager m_cfgGrid2;
        private MjLib.IConfigManager m_cfgGrid3;
        private MjLib.IConfigManager m_cfgGrid4;
        private MjLib.IConfigManager m_cfgGrid5;
        /// <summary>
        /// One field per grid so that each query can dispose the table it replaces; the tables stay
        /// alive while they are bound as ItemsSource.
        /// </summary>
        private DataTable m_dtSummary;
        private DataTable m_dtByCustomer;
        private DataTable m_dtRegistered;
        private DataTable m_dtSession4;
        private DataTable m_dtReviewLog;

        /// <summary>
        /// Stays false while InitControls fills the combo boxes and dates, so the SelectionChanged
        /// and AfterFind handlers return early instead of querying during setup.
        /// </summary>
        private bool m_initialLoad = false;     // 초기 로드 완료 후 조회 작동 플래그

        #endregion ==================== 멤 버 변 수 ==================================

        #region ++++++++++ 생성자 및 화면 이벤트 처리 ++++++++++++++++++++++++

        /// <summary>
        /// The table helpers and all configs are created here because InitControls and InitSpread,
        /// run from Window_Loaded, pass them to LoadedCommon and SetMjStyle.
        /// </summary>
        public ChatOrderReportUC() {
            InitializeComponent();

            m_dbSession = new ChatSessionTable(GVar.Db);
            m_dbReviewLog = new ReviewLogTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid1 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Grid1");
            m_cfgGrid2 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Grid2");
            m_cfgGrid3 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Grid3");
            m_cfgGrid4 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Grid4");
            m_cfgGrid5 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Grid5");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // If the common load step fails, the window closes before any control is filled or any
            // grid is styled.
            if (!this.InitControls()) {
                this.Close();
                return;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e) {
            // The authority check runs after the first render; when it fails, the window closes
            // and no query is ever issued.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true)) {
                this.Close();
                return;
            }

            // The flag is set only after this first query, so selection events raised while it
            // runs are ignored rather than starting a second query.
            this.QueryCurrentTab();
            m_initialLoad = true;
        }

        private void Window_Closing(object sender, ItemCancelEventArgs e) {
            // Layouts of all five grids are saved on close, including grids on tabs that were
            // never opened.
            this.ClosingCommon(m_cfgForm);
            this.gridSummary.MjSaveLayout();
            this.gridByCustomer.MjSaveLayout();
            this.gridRegistered.MjSaveLayout();
            this.gridSession4.MjSaveLayout();
            this.gridReviewLog.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            switch (e.Key) {
                case Key.Escape:
                    // Escape and F5 act only without modifier keys, and they go through the
                    // buttons so the same click handlers run as for a mouse click.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    }
                    break;
            }
        }

        #endregion

        #region ******************** 화면 초기화처리 ***********************

        /// <summary>모든 컨트롤들을 초기화한다.</summary>
        private bool InitControls() {
            // LoadedCommon failing makes InitControls return false, which Window_Loaded treats as
            // a reason to close.
            if (!this.LoadedCommon(m_cfgForm)) {
                return false;
            }

            //cboOffice
            FillComboBoxUtil.Fill(this.cboOffice, OfficesTable.GetFillComboBoxData(false), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);

            //termDate
            this.termDate.SelectedDate1 = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            // The default range runs from the first of the current month to today; for example, on
            // the 20th it covers the 1st through the 20th.
            this.termDate.SelectedDate2 = DateTime.Today;

            //cboStatus4
            DataTable dtStatus = new DataTable();
            // The status list is built in code; the int code column is what SelectedValue returns
            // and what QueryTab4 reads.
            dtStatus.Columns.Add("code", typeof(int));
            dtStatus.Columns.Add("name", typeof(string));

            // Code 0 is the "all" entry; QueryTab4 turns any code of 0 or less into a null status,
            // so no status filter is applied.
            dtStatus.Rows.Add(0, "전체");
            dtStatus.Rows.Add(40, "주문아님");
            dtStatus.Rows.Add(50, "주문판정");
            dtStatus.Rows.Add(60, "검토필요");
            dtStatus.Rows.Add(70, "등록완료");
            dtStatus.Rows.Add(80, "검토제외");
            dtStatus.Rows.Add(90, "처리실패");

            cboStatus4.DisplayMemberPath = "name";
            cboStatus4.SelectedValuePath = "code";
            cboStatus4.ItemsSource = dtStatus.DefaultView;
            // Setting the initial value raises SelectionChanged, but m_initialLoad is still false,
            // so no query follows.
            cboStatus4.SelectedValue = 0;

            //fbCustomers
            CustomersFindWindow.Params parms = new CustomersFindWindow.Params("");
            // The customer finder is scoped to the login user's office, not to the office chosen
            // later in cboOffice.
            parms.Ocode = GVar.LoginUser.OfficeCode;

            this.fbCustomers.Parms = parms;

            //Spread
            this.InitSpread();

            return true;
        }

        private void InitSpread() {
            //Tab1 - 날짜별 AI 요약
            this.gridSummary.SetMjStyle(m_cfgGrid1, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            // Count columns are shown with zero decimals, and each also gets a footer total.
            this.gridSummary.SetColumnTypeNumber("total_cnt", 0);
            this.gridSummary.SetColumnTypeNumber("registered_cnt", 0);
            this.gridSummary.SetColumnTypeNumber("auto_cnt", 0);
            this.gridSummary.SetColumnTypeNumber("manual_cnt", 0);
            this.gridSummary.SetColumnTypeNumber("order_detected_cnt", 0);
            this.gridSummary.SetColumnTypeNumber("review_required_cnt", 0);
            this.gridSummary.SetColumnTypeNumber("notorder_cnt", 0);
            this.gridSummary.SetColumnTypeNumber("excluded_cnt", 0);
            this.gridSummary.SetColumnTypeNumber("failed_cnt", 0);
            this.gridSummary.AddTotalSummary("total_cnt", 0);
            this.gridSummary.AddTotalSummary("registered_cnt", 0);
            this.gridSummary.AddTotalSummary("auto_cnt", 0);
            this.gridSummary.AddTotalSummary("manual_cnt", 0);
            this.gridSummary.AddTotalSummary("order_detected_cnt", 0);
            this.gridSummary.AddTotalSummary("review_required_cnt", 0);
            this.gridSummary.AddTotalSummary("notorder_cnt", 0);
            this.gridSummary.AddTotalSummary("excluded_cnt", 0);
            this.gridSummary.AddTotalSummary("failed_cnt", 0);

            //Tab2 - 거래처별 분석
            this.gridByCustomer.SetMjStyle(m_cfgGrid2, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            this.gridByCustomer.SetColumnTypeNumber("session_cnt", 0);
            this.gridByCustomer.SetColumnTypeNumber("registered_cnt", 0);
            this.gridByCustomer.SetColumnTypeNumber("auto_cnt", 0);
            this.gridByCustomer.SetColumnTypeNumber("manual_cnt", 0);
            // Amount columns use the configured price decimal places, and quantity columns use the
            // quantity decimal places, for both cells and totals.
            this.gridByCustomer.SetColumnTypeNumber("total_amt", GVar.ConfigDB.OptPriceDecNum);
            this.gridByCustomer.AddTotalSummary("session_cnt", 0);
            this.gridByCustomer.AddTotalSummary("registered_cnt", 0);
            this.gridByCustomer.AddTotalSummary("auto_cnt", 0);
            this.gridByCustomer.AddTotalSummary("manual_cnt", 0);
            this.gridByCustomer.AddTotalSummary("total_amt", GVar.ConfigDB.OptPriceDecNum);

            //Tab3 - 등록 주문서
            this.gridRegistered.SetMjStyle(m_cfgGrid3, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            this.gridRegistered.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            this.gridRegistered.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            this.gridRegistered.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptPriceDecNum);
            this.gridRegistered.SetColumnTypeNumber("vat", GVar.ConfigDB.OptPriceDecNum);
            this.gridRegistered.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptPriceDecNum);
            this.gridRegistered.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum);
            this.gridRegistered.AddTotalSummary("sup_amt", GVar.ConfigDB.OptPriceDecNum);
            this.gridRegistered.AddTotalSummary("vat", GVar.ConfigDB.OptPriceDecNum);
            this.gridRegistered.AddTotalSummary("tot_amt", GVar.ConfigDB.OptPriceDecNum);

            //Tab4 - 검토 목록 (세션)
            this.gridSession4.SetMjStyle(m_cfgGrid4, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            // Only the confidence column is formatted on the session grid, with one decimal place
            // and no footer total.
            this.gridSession4.SetColumnTypeNumber("confidence_pct", 1, false);

            //Tab4 - 처리내역 (상세)
            this.gridReviewLog.SetMjStyle(m_cfgGrid5, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
        }

        #endregion ******************** 화면 초기화처리 ***********************

        #region ++++++++++ 화면 내부 함수 ++++++++++++++++++++++++

        /// <summary>현재 선택된 탭에 따라 조회</summary>
        private void QueryCurrentTab() {
            // Indexes 0 to 3 map to the four tabs in order; any other index queries nothing.
            switch (this.tabReport.SelectedIndex) {
                case 0: this.QueryTab1(); break;
                case 1: this.QueryTab2(); break;
                case 2: this.QueryTab3(); break;
                case 3: this.QueryTab4(); break;
            }
        }

        /// <summary>조회 조건 공통값 추출</summary>
        private void GetParams(out int ocode, out DateTime dateFrom, out DateTime dateTo, out int custCode) {
            // Falls back to the login user's office when nothing is selected; a selected value
            // that is not numeric makes int.Parse throw.
            ocode = (cboOffice.SelectedValue != null ? int.Parse(cboOffice.SelectedValue.ToString()) : GVar.LoginUser.OfficeCode);
            dateFrom = this.termDate.SelectedDate1;
            dateTo = this.termDate.SelectedDate2;
            // A customer code of 0 means no customer was chosen; it is passed to tabs 2 to 4,
            // while QueryTab1 does not use it.
            custCode = !String.IsNullOrEmpty(this.fbCustomers.Code) ? int.Parse(this.fbCustomers.Code) : 0;
        }

        /// <summary>Tab1: 날짜별 요약 조회</summary>
        private void QueryTab1() {
            int ocode;
            DateTime dateFrom, dateTo;
            int custCode;
            this.GetParams(out ocode, out dateFrom, out dateTo, out custCode);

            // The previous result is disposed before the field is overwritten, so only the current
            // table stays referenced.
            if (m_dtSummary != null) {
                m_dtSummary.Dispose();
            }
            m_dtSummary = m_dbSession.GetReportByDate(ocode, dateFrom, dateTo);
            this.gridSummary.ItemsSource = m_dtSummary;

            // An empty result still replaces the grid's source, so the old rows disappear before
            // the message is shown.
            if (m_dtSummary.Rows.Count == 0) {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }
        }

        /// <summary>Tab2: 거래처별 조회</summary>
        private void QueryTab2() {
            int ocode;
            DateTime dateFrom, dateTo;
            int custCode;
            this.GetParams(out ocode, out dateFrom, out dateTo, out custCode);

            if (m_dtByCustomer != null) {
                m_dtByCustomer.Dispose();
            }
            m_dtByCustomer = m_dbSession.GetReportByCustomer(ocode, dateFrom, dateTo, custCode);
            this.gridByCustomer.ItemsSource = m_dtByCustomer;

            if (m_dtByCustomer.Rows.Count == 0) {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }
        }

        /// <summary>Tab4: 검토 목록 + 연결된 처리내역</summary>
        private void QueryTab4() {
            int ocode;
            DateTime dateFrom, dateTo;
            int custCode;
            this.GetParams(out ocode, out dateFrom, out dateTo, out custCode);

            // Null means "all statuses"; only a positive code from the combo becomes a filter.
            int? status = null;
            if (cboStatus4.SelectedValue != null) {
                int cd = GMod.ConvertToInt(cboStatus4.SelectedValue);
                if (cd > 0) status = cd;
            }

            // The detail rows belong to the session focused before this query, so they are
            // disposed and the field is set to null together with the grid source.
            if (m_dtReviewLog != null) {
                m_dtReviewLog.Dispose();
                m_dtReviewLog = null;
            }
            this.gridReviewLog.ItemsSource = null;

            // The old session table is disposed only after the detail grid is cleared, so the
            // detail grid never shows rows for a session that is no longer listed.
            if (m_dtSession4 != null) {
                m_dtSession4.Dispose();
            }
            m_dtSession4 = m_dbSession.GetReportSessionList(ocode, dateFrom, dateTo, custCode, status);
            this.gridSession4.ItemsSource = m_dtSession4;

            if (m_dtSession4.Rows.Count == 0) {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }
        }

        /// <summary>세션 클릭 시 review_log 조회</summary>
        private void QueryReviewLog(int sessionMidx) {
            // The detail table is replaced on every focused-row change, so at most one session's
            // detail is held at a time.
            if (m_dtReviewLog != null) {
                m_dtReviewLog.Dispose();
            }
            m_dtReviewLog = m_dbReviewLog.GetListBySessionWithDetail(sessionMidx);
            this.gridReviewLog.ItemsSource = m_dtReviewLog;
        }

        /// <summary>Tab3: 등록 주문 상세</summary>
        private void QueryTab3() {
            int ocode;
            DateTime dateFrom, dateTo;
            int custCode;
            this.GetParams(out ocode, out dateFrom, out dateTo, out custCode);

            if (m_dtRegistered != null) {
                m_dtRegistered.Dispose();
            }
            m_dtRegistered = m_dbSession.GetReportRegisteredList(ocode, dateFrom, dateTo, custCode);
            this.gridRegistered.ItemsSource = m_dtRegistered;

            if (m_dtRegistered.Rows.Count == 0) {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }
        }

        #endregion ++++++++++ 화면 내부 함수 ++++++++++++++++++++++++

        #region ---------- 각 버튼 클릭에 대한 이벤트 처리 -----------------------

        #region ******************** 조건검색 버튼 처리 ***********************

        /// <summary>조회</summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e) {
            // The button re-runs only the visible tab; the other tabs keep their last results
            // until they are selected again.
            this.QueryCurrentTab();
        }

        /// <summary>닫기</summary>
        private void btnClose_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        /// <summary>엑셀</summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e) {
            // On the fourth tab only the session list is exported; the detail grid of the focused
            // session is not included.
            switch (this.tabReport.SelectedIndex) {
                case 0: GMod.ExportToExcel(gridSummary); break;
                case 1: GMod.ExportToExcel(gridByCustomer); break;
                case 2: GMod.ExportToExcel(gridRegistered); break;
                case 3: GMod.ExportToExcel(gridSession4); break;
            }
        }

        #endregion ******************** 조건검색 버튼 처리 ***********************

        #endregion ---------- 각 버튼 클릭에 대한 이벤트 처리 -----------------------

        #region ---------- 각 컨트롤에 대한 이벤트 처리 ---------------------------

        /// <summary>지사 콤보박스 선택 변경시 호출된다.</summary>
        private void cboOffice_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Ignores events raised during setup and the first query.
            if (!m_initialLoad)
                return;
            // An event with no removed item is a first selection rather than a change, so it does
            // not trigger a query; an empty combo does not either.
            if (e.RemovedItems.Count == 0 || this.cboOffice.Items.Count == 0)
                return;
            this.QueryCurrentTab();
        }

        /// <summary>탭 선택 변경 시 현재 탭 조회</summary>
        private void tabReport_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Switching tabs always re-queries the newly selected tab with the current filters.
            if (!m_initialLoad)
                return;
            this.QueryCurrentTab();
        }

        /// <summary>거래처 검색창 선택시 호출된다.</summary>
        private void fbCustomers_AfterFind(object sender, bool succ) {
            // Re-queries whether or not the find succeeded, because succ is not checked.
            if (!m_initialLoad)
                return;
            this.QueryCurrentTab();
        }

        /// <summary>Tab4: 상태 필터 변경 시</summary>
        private void cboStatus4_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (!m_initialLoad)
                return;
            // Skips the first selection, which has no removed item, for the same reason as
            // cboOffice.
            if (e.RemovedItems.Count == 0)
                return;
            // When another tab is visible, the new status is not applied until tab 4 is queried
            // again through a tab switch, F5 or the query button.
            if (this.tabReport.SelectedIndex == 3)
                QueryTab4();
        }

        /// <summary>Tab4: 세션 행 클릭 → review_log 갱신</summary>
        private void dataview4_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e) {
            if (!m_initialLoad)
                return;
            // A null focused row, which can happen when the grid is empty, leaves the detail grid
            // unchanged.
            var row = this.gridSession4.GetFocusedRow() as DataRowView;
            if (row == null) return;
            int midx = GMod.ConvertToInt(row.Row["midx"]);
            // A session index of 0 or less is treated as having no detail to load.
            if (midx <= 0) return;
            this.QueryReviewLog(midx);
        }

        #endregion ---------- 각 컨트롤에 대한 이벤트 처리 -----------------------
    }
}
