/*
 * Shows orders fetched through ModCafe24 for the selected site key and runs batch shipping actions
 * and courier label work on the grid's selected rows. Window_Loaded fills the filter combos and
 * hides the courier controls. ContentRendered then checks API registration, the key selection,
 * view permission and login, and SetCafeKey sets m_Cafe24Key and m_Shop_No, which every later API
 * call reads. RefreshSheet replaces m_dtTable, the grid's source. Each batch action walks
 * dataGrid1.SelectedItems row by row, collects failures in m_dtTable_Err and shows them in one
 * dialog at the end. The courier path builds the quoted number list m_sPrintinvoice, which
 * IlogenInvoicePrint splices into its SQL.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using J3Main.BaseClasses;
using J3Main.BaseClasses.Report;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// Cafe24InvoiceOutputManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class Cafe24InvoiceOutputManageUC : MdiChildCommon
    {
        /// <summary>
        /// Current query result and the grid's ItemsSource. It is null before the first query and
        /// after the site combo changes, and the batch actions read null as nothing searched.
        /// RefreshSheet disposes the previous table before replacing it.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Per-user form settings: date type, expander state and the auto-print option are read
        /// from it and written back as the user changes them, and ClosingCommon saves it on close.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings keyed by the form config's ID, handed to SetMjStyle and saved by
        /// MjSaveLayout on close.
        /// </summary>
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Shared instance that performs the search, login and per-order update calls.
        /// </summary>
        private J3Main.BaseClasses.ModCafe24 m_modCafe24;

        /// <summary>
        /// Failure rows gathered during one batch, with midx holding the order id and msg the
        /// returned message. Cleared at the start of each batch so the error dialog lists only that
        /// run.
        /// </summary>
        private DataTable m_dtTable_Err; // 오류자료 테이블
        /// <summary>
        /// Code of the selected site as read from cafe24_key, or -1 when nothing is selected;
        /// passed as text to every search and update call.
        /// </summary>
        private int m_Cafe24Key = -1;
        /// <summary>
        /// Shop number for that key, 1 when nothing is selected; only handed on to the delivery
        /// import window.
        /// </summary>
        private int m_Shop_No = 1;
        /// <summary>
        /// Refreshed from Cafe24KeyTable whenever the site selection is set or changes; empty when
        /// nothing is selected.
        /// </summary>
        private string m_sCcode_Link;

        /// <summary>
        /// Fallback carrier key used by Edi_Ilogen_After when a row has none; assigned at the start
        /// of each EDI run.
        /// </summary>
        private string m_sInvoiceCompanySno; // 로젠 배송업체키
        /// <summary>
        /// Reloaded by InitFormConfig at init and after the option window closes; when true, a
        /// successful EDI run goes straight to printing.
        /// </summary>
        private bool m_bAutoInvoicePrint;
        /// <summary>
        /// Comma-separated, single-quoted label numbers with inner quotes doubled, ready for a SQL
        /// IN (...) list. Numbers 111 and 222 give '111', '222'. Empty means nothing to print.
        /// </summary>
        private string m_sPrintinvoice; // 출력대상 송장번호

        public Cafe24InvoiceOutputManageUC()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid config is looked up by the form config's ID, so the form config has to be
            // loaded first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_modCafe24 = ModCafe24.Instance;

            m_dtTable_Err = null;
            m_sCcode_Link = string.Empty;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If form setup fails, the window closes instead of staying open half-initialized.
            if (!InitControls())
            {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// 화면에 사용되는 컨트롤들 초기화 함수.
        /// </summary>
        /// <returns>정상적인 경우 true, 예외상황 발생시 false</returns>
        private bool InitControls()
        {
            // LoadedCommon restores the saved form state; on failure nothing else is set up and
            // the caller closes the window.
            if (!LoadedCommon(m_cfgForm)) return false;

            // Filled without an all entry, so any selection is a concrete site; ContentRendered
            // treats a null SelectedValue as no site registered for a business.
            FillComboBoxUtil.Fill(cmbCafe24_Key, Cafe24KeyTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, null);

            if (cmbCafe24_Key.SelectedValue == null)
            {
                m_sCcode_Link = string.Empty;
            }
            else
            {
                // SelectedValue is parsed as an int, so the combo's values must be numeric.
                m_sCcode_Link = Cafe24KeyTable.GetCate24KeyCcode(int.Parse(cmbCafe24_Key.SelectedValue.ToString()));
            }

            // RefreshSheet treats a selected value of -1 in the status and channel combos as no
            // filter.
            FillComboBoxUtil.Fill(cmbOrderStatus, Cafe24KeyTable.GetFillComboBoxData_Code(1), FillComboBoxUtil.TopItemType.ALL, null);          // 주문상태
            FillComboBoxUtil.Fill(cmbOrderChannel, Cafe24KeyTable.GetFillComboBoxData_Code(2), FillComboBoxUtil.TopItemType.ALL, null);          // 주문구분(일반주문, 고정배송주문)
            // Search type has no all entry; the keyword is sent only when this combo's value is
            // not -1.
            FillComboBoxUtil.Fill(cmbSearchType, Cafe24KeyTable.GetFillComboBoxData_Code(3), FillComboBoxUtil.TopItemType.NONE, null);           // 검색방식

            // 날짜타입
            cmbDateType.SelectedIndex = int.Parse(m_cfgForm.GetValue("카페24날짜Type", "0"));

            // ToDay presets the range control; its Text1 and Text2 become the search period and
            // the print header.
            this.dtpDate.ToDay();
            // The expander state is stored as a bool string; a missing key defaults to collapsed.
            this.expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", false.ToString()));

            InitSpread();
            // Copy gives this window its own empty error table with the template's columns, so
            // Clear and row adds here act on that copy only.
            m_dtTable_Err = m_modCafe24.GetSLErrEmptyTable().Copy();

            // The auto-print checkbox starts unchecked, and it, the courier panel and the
            // courier's three buttons all start collapsed.
            chkInvoicePrint.Visibility = Visibility.Collapsed;
            chkInvoicePrint.IsChecked = false;
            sp_ilogen.Visibility = Visibility.Collapsed;
            btnPrintOption_ilogen.Visibility = Visibility.Collapsed;
            btnPrint_ilogen.Visibility = Visibility.Collapsed;
            btnEdi_ilogen.Visibility = Visibility.Collapsed;

            // Runs last so m_bAutoInvoicePrint reflects the loaded form config.
            InitFormConfig();

            return true;
        }

        /// <summary>
        /// 그리드 초기화.
        /// </summary>
        private void InitSpread()
        {
            // The multi-select style lets every batch action work on dataGrid1.SelectedItems.
            this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.MULTI_SELECT, MjDataGrid.CustomSummaryType.None);
            // The quantity column is shown with the configured number of decimal places.
            this.dataGrid1.SetColumnTypeNumber("quantity", GVar.ConfigDB.OptQtyDecNum);
        }

        /// <summary>
        /// 창이 로드된 뒤에 발생하는 이벤트
        /// 로드 이벤트는 Visible (보임) 이란 뜻
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 2) API 유무 체크
            if (!m_modCafe24.CheckApiYn(GVar.Db))
            {
                // Stops before any login if no site API is registered at all.
                MessageBox.Show("카페24 사이트가 등록되지 않았습니다.\n\n환경설정 [일반>1-9.기타>카페24관련설정]에 사이트를 등록하여 주십시오.", Properties.Resources.Str01055);
                this.Close();
                return;
            }

            // A site exists but no key is selected, so there is no key for the login below.
            if (cmbCafe24_Key.SelectedValue == null)
            {
                MessageBox.Show("카페24 사이트에 사업장이 등록되지 않았습니다.\n\n환경설정 [일반>1-9.기타>카페24관련설정]에서 등록하여 주십시오.", Properties.Resources.Str01055);
                this.Close();
                return;
            }

            // 3) 권한 체크
            if (!GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true, true))
            {
                // Closes without a further message when view permission is missing.
                this.Close();
                return;
            }

            // Has to run before login, because RequestLoginCafe24 reads m_Cafe24Key, which is -1
            // until now.
            SetCafeKey();

            // 4) 카페24 쇼핑몰 로그인처리
            if (!m_modCafe24.RequestLoginCafe24(GVar.Db, m_Cafe24Key, false))
            {
                // A failed login closes the window, so no search or update can be started.
                this.Close();
                return;
            }
        }

        /// <summary>
        /// 폼이 닫히기 직전에 폼 정보를 저장한다.
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the form state and the grid's column layout so the next open restores them.
            base.ClosingCommon(m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// 단축키 처리.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each shortcut fires only with no modifier keys and goes through its button's click
            // handler. Handled keeps the key from reaching other controls.
            switch (e.Key)
            {
                case Key.F5:        // 조회
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    }
                    break;

                case Key.F7:        // 출력
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnPrint);
                        e.Handled = true;
                    }
                    break;

                case Key.F8:        // 엑셀
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnExcel);
                        e.Handled = true;
                    }
                    break;

                case Key.Escape:    // 닫기
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// 인쇄하기
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // 인쇄 권한 체크
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);       // 인쇄 권한이 없습니다.
                return;
            }

            // Reached only with the (GV)PrintYn right, which is checked apart from the view
            // permission needed to open the window.
            MjDataGridPrintContent printContent = new MjDataGridPrintContent();
            printContent.Header.Title = this.Title;

            printContent.IsUseHeaderTop();
            // The top header centers the searched period, for example (2024-01-01~2024-01-31) for
            // that range.
            printContent.Header_Top.CenterText = "(" + this.dtpDate.Text1 + "~" + this.dtpDate.Text2 + ")";

            printContent.IsLandscape = true;

            this.dataGrid1.PrintDialog(printContent, false, null, true);
        }

        /// <summary>
        /// 엑셀로 보내기
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid's current rows; the flag arguments are passed as given.
            GMod.ExportToExcel(this.dataGrid1, false, "", false, false, false, true, false, false, "", "", false, null, false);
        }

        /// <summary>
        /// 닫기
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 조회하기
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor covers the whole search, which runs before the handler returns.
            this.Cursor = Cursors.Wait;
            RefreshSheet();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 조회하여 시트에 매핑하는 함수
        /// </summary>
        private void RefreshSheet()
        {
            // Reloads the carrier list for the grid's combo column on every query, so changes in
            // cafe24_delivery show without reopening the window.
            SetGridCombo();

            // Order id stays empty; the search is driven by order number, period, status, channel
            // and keyword.
            string sOrderId = string.Empty;
            // 기간별 검색시
            string sSDate = this.dtpDate.Text1;
            string sEDate = this.dtpDate.Text2;
            // 상세검색시 사용 변수
            string sOrderNo = string.Empty; // 주문번호
            string sOrderStatus = string.Empty; // 주문상태
            string sOrderChannel = string.Empty; // 주문구분
            string sSearchWhere = string.Empty; // 검색조건
            string sSearchKeyword = string.Empty; // 검색내용

            sOrderNo = this.txtOrderNo.Text;
            // Each combo needs a selection here. The value -1 is the all entry and becomes an
            // empty filter.
            if (this.cmbOrderStatus.SelectedValue.ToString() == "-1")
            {
                sOrderStatus = string.Empty;
            }
            else
            {
                sOrderStatus = this.cmbOrderStatus.SelectedValue.ToString();
            }

            if (this.cmbOrderChannel.SelectedValue.ToString() == "-1")
            {
                sOrderChannel = string.Empty;
            }
            else
            {
                sOrderChannel = this.cmbOrderChannel.SelectedValue.ToString();
            }

            // The keyword is read only when a search type is chosen; with -1 both the condition
            // and the keyword stay empty, so any typed keyword is ignored.
            if (this.cmbSearchType.SelectedValue.ToString() == "-1")
            {
                sSearchWhere = string.Empty;
            }
            else
            {
                sSearchWhere = this.cmbSearchType.SelectedValue.ToString();
                sSearchKeyword = this.txtSearchKeyword.Text;
            }

            // The old table is disposed before it is replaced, so no other code should keep a
            // reference to it.
            if (m_dtTable != null) m_dtTable.Dispose();

            // With site code 3 selected and the status combo on the all entry, the call gets "3"
            // as key and an empty status, so no status filter is sent. The trailing true and "1"
            // are passed as given.
            m_dtTable = m_modCafe24.Cafe24OrderSearchDetail(GVar.Db, sOrderNo, sOrderId, sSDate, sEDate, sOrderStatus, sOrderChannel, sSearchWhere, sSearchKeyword
                                                        , true, m_Cafe24Key.ToString(), "1");

            this.dataGrid1.ItemsSource = m_dtTable;
        }

        // Cafe24 - 변경시
        private void cmbCafe24_Key_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The first selection made while the combo is filled has no removed item, so filling
            // the combo does not reset the grid; only later changes continue.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            if (cmbCafe24_Key.SelectedValue == null)
            {
                m_sCcode_Link = string.Empty;
            }
            else
            {
                m_sCcode_Link = Cafe24KeyTable.GetCate24KeyCcode(int.Parse(cmbCafe24_Key.SelectedValue.ToString()));
            }

            // Key and shop number are updated before the grid is cleared.
            SetCafeKey();

            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }
            // Without this, rows fetched for the old site could be updated with the new site's
            // key. A null table then blocks all batch actions until a new query.
            m_dtTable = null;

            this.dataGrid1.ItemsSource = m_dtTable;
        }

        /// <summary>
        /// 날짜 타입 변경
        /// </summary>
        private void cmbDateType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Saves the chosen index so the next open restores it.
            m_cfgForm.SetValue("카페24날짜Type", cmbDateType.SelectedIndex.ToString());
        }

        /// <summary>
        /// 주문번호에서 엔터키 => 조회 버튼 클릭
        /// </summary>
        private void txtOrderNo_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the query; if there is still no result table afterwards, focus returns to
            // the order number box.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;

                if (m_dtTable == null)
                {
                    this.txtOrderNo.Focus();
                    return;
                }
            }
        }

        /// <summary>
        /// 주문상태 변경시
        /// </summary>
        private void cmbOrderStatus_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Raising Click re-queries at once on a status change; the first selection made during
            // the fill is skipped by the RemovedItems check.
            this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent)); // 조회클릭 이벤트 발생시킴
        }

        /// <summary>
        /// 주문구분 변경시
        /// </summary>
        private void cmbOrderChannel_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent)); // 조회클릭 이벤트 발생시킴
        }

        /// <summary>
        /// 검색방식 변경시
        /// </summary>
        private void cmbSearchType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Changing the search type re-queries only when a keyword has been typed.
            if (this.txtSearchKeyword.Text != "")
            {
                this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent)); // 조회클릭 이벤트 발생시킴
            }
        }

        /// <summary>
        /// 검색값에서 엔터키 => 조회 버튼 클릭
        /// </summary>
        private void txtSearchKeyword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;

                if (m_dtTable == null)
                {
                    this.txtSearchKeyword.Focus();
                    return;
                }
            }
        }

        /// <summary>
        /// 확장/축소 화살표 - 축소 시
        /// </summary>
        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            // IsExpanded already holds the new state when this event fires, so the saved value
            // matches what the user sees; the Expanded handler below does the same.
            m_cfgForm.SetValue("expander1", this.expander1.IsExpanded.ToString());
        }

        /// <summary>
        /// 확장/축소 화살표 - 확장 시
        /// </summary>
        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", this.expander1.IsExpanded.ToString());
        }

        #region [송장일괄처리]

        /// <summary>
        /// [배송중]처리
        /// </summary>
        private void btnDeliverIng_Click(object sender, RoutedEventArgs e)
        {
            TransDeliverIng();
        }

        /// <summary>
        /// [배송완료]처리
        /// </summary>
        private void btnDeliverFinish_Click(object sender, RoutedEventArgs e)
        {
            TransDeliverFinish();
        }

        // [배송중] 처리함수
        private void TransDeliverIng()
        {
            // Cleared first so the error dialog at the end lists only this run's failures.
            m_dtTable_Err.Clear();

            // 0. 자료 유무 체크
            if (!TransDeliverValid()) return;

            if (MsgBox.ShowYesNo("정말 선택한 주문자료의 주문상태를 [배송중]으로  변경하시겠습니까?", "주문처리") == MessageBoxResult.No)
            {
                return;
            }

            // The total is the selection count taken before the loop; each success adds one to
            // nSuccCnt.
            double nTotCnt = double.Parse(this.dataGrid1.SelectedItems.Count.ToString());
            double nSuccCnt = 0;

            ProgressDialog pg = new ProgressDialog();
            // Shown over this window's owner and closed after the loop.
            pg.Show(this.Owner, "주문상태 [배송중]변경중...", nTotCnt);

            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                // Each selected item is a DataRowView over m_dtTable, so its Row is the live grid
                // row that gets updated on success.
                foreach (var item in this.dataGrid1.SelectedItems)
                {
                    var rowView = item as DataRowView;
                    var dtTable_tmp = rowView.Row;

                    this.Cursor = Cursors.Wait;
                    // One API call per row. A failure is recorded and the loop goes on, so one
                    // rejected order does not stop the rest.
                    if (TransDeliverIng_Det(dtTable_tmp))
                    {
                        nSuccCnt++;
                    }
                    this.Cursor = Cursors.Arrow;
                }
            }
            pg.Close();

            // With 5 rows selected and 4 successes, the error dialog opens with "5건 중 4건 성공" and
            // one error row. With all 5 successful, only a short floating message appears and
            // focus returns to the grid.
            if (nTotCnt == nSuccCnt)
            {
                FloatMsg.Show("※ 처리대상 " + nTotCnt.ToString() + "건 중 " + nSuccCnt.ToString() + "건 성공", this, false, 1000);
                this.dataGrid1.Focus();
            }
            else
            {
                ShowErrDataTable("※ 처리대상 " + nTotCnt.ToString() + "건 중 " + nSuccCnt.ToString() + "건 성공");
            }
        }

        // [배송중] 처리함수 - 상세
        private bool TransDeliverIng_Det(DataRow _nRow)
        {
            string sMsg = string.Empty;
            // Sends action "shipping" with the row's order id, tracking number, item code,
            // shipping code and carrier code; on failure sMsg holds the reason recorded in the
            // error table.
            if (!m_modCafe24.Cafe24OrderUpdate(out sMsg, "shipping", m_Cafe24Key.ToString(), _nRow["order_id"].ToString(),
                _nRow["tracking_no"].ToString(), _nRow["order_item_code"].ToString(), _nRow["shipping_code"].ToString(), _nRow["shipping_company_code"].ToString()))
            {
                SetErrDataTable(_nRow, sMsg);
                                                                    
                return false;
            }

            // The local status text changes only after the API accepted the update. AcceptChanges
            // stops the edit from showing as a pending change in the table.
            _nRow["status_text"] = "배송중";
            _nRow.AcceptChanges();
            return true;
        }

        // [배송완료] 처리함수
        private void TransDeliverFinish()
        {
            // Same flow as the in-transit batch, but each row is sent with action "shipped".
            m_dtTable_Err.Clear();

            // 0. 자료 유무 체크
            if (!TransDeliverValid()) return;

            if (MsgBox.ShowYesNo("정말 선택한 주문자료의 주문상태를 [배송완료]로 변경하시겠습니까?", "주문처리") == MessageBoxResult.No)
            {
                return;
            }

            double nTotCnt = double.Parse(this.dataGrid1.SelectedItems.Count.ToString());
            double nSuccCnt = 0;

            ProgressDialog pg = new ProgressDialog();
            pg.Show(this.Owner, "주문상태 [배송완료]변경중...", nTotCnt);

            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                foreach (var item in this.dataGrid1.SelectedItems)
                {
                    var rowView = item as DataRowView;
                    var dtTable_tmp = rowView.Row;

                    this.Cursor = Cursors.Wait;
                    if (TransDeliverFinish_Det(dtTable_tmp))
                    {
                        nSuccCnt++;
                    }
                    this.Cursor = Cursors.Arrow;
                }
            }
            pg.Close();

            if (nTotCnt == nSuccCnt)
            {
                FloatMsg.Show("※ 처리대상 " + nTotCnt.ToString() + "건 중 " + nSuccCnt.ToString() + "건 성공", this, false, 1000);
                this.dataGrid1.Focus();
            }
            else
            {
                ShowErrDataTable("※ 처리대상 " + nTotCnt.ToString() + "건 중 " + nSuccCnt.ToString() + "건 성공");
            }
        }

        // [배송완료] 처리함수 - 상세
        private bool TransDeliverFinish_Det(DataRow _nRow)
        {
            string sMsg = string.Empty;

            // On failure the row keeps its old status text and only the error row is added.
            if (!m_modCafe24.Cafe24OrderUpdate(out sMsg, "shipped", m_Cafe24Key.ToString(), _nRow["order_id"].ToString(),
                _nRow["tracking_no"].ToString(), _nRow["order_item_code"].ToString(), _nRow["shipping_code"].ToString(), _nRow["shipping_company_code"].ToString()))
            {
                SetErrDataTable(_nRow, sMsg);                                                                    
                return false;
            }

            // Set locally after success, so the grid matches without a new query.
            _nRow["status_text"] = "배송완료";
            _nRow.AcceptChanges();
            return true;
        }

        /// <summary>
        /// [배송중]/[배송완료] 처리함수
        /// </summary>
        private bool TransDeliverValid()
        {
            // 자료가 없으면 종료!
            if (m_dtTable == null)
            {
                // m_dtTable is null before the first query and after a site change. The
                // tracking-number delete also uses this check.
                MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                // A result with nothing selected is refused as well, so the callers always have at
                // least one row.
                MessageBox.Show("[배송중/배송완료]를 처리할 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        /// <summary>
        /// [송장처리] 송장일괄처리창 호출
        /// </summary>
        private void btnDelivery_Click(object sender, RoutedEventArgs e)
        {
            TransDelivery();
        }

        /// <summary>
        /// [송장처리] 송장일괄처리창 호출함수
        /// </summary>
        private void TransDelivery()
        {
            // 자료가 없으면 종료!
            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return;
            }

            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("송장등록할 주문자료가 없습니다.", Properties.Resources.Str01055);
                return;
            }

            if (MsgBox.ShowYesNo("정말 선택한 주문자료를 대상으로 송장처리[엑셀가져오기]창을\n\n 호출 하시겠습니까?", "송장일괄처리", true) == MessageBoxResult.No)
            {
                return;
            }

            // 1) 선택자료 Clone
            DataTable dtTable_tmp = null;
            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                // Clone copies only the columns; ImportRow then copies each selected row. The
                // import window edits copies, and m_dtTable stays as it is until the refresh.
                dtTable_tmp = m_dtTable.Clone();

                foreach (var item in this.dataGrid1.SelectedItems)
                {
                    var rowView = item as DataRowView;
                    var dtTable_tmp2 = rowView.Row;

                    dtTable_tmp.ImportRow(dtTable_tmp2);
                }
            }

            if (dtTable_tmp == null)
            {
                MessageBox.Show("선택한 주문내역이 없습니다.", Properties.Resources.Str01055);
                return;
            }

            // 2) 선택자료 송장일괄처리창 호출
            Cafe24DeliveryImportWindow deliveryImportWindow = new Cafe24DeliveryImportWindow
            {
                Owner = this.Owner,
                m_dtTable = dtTable_tmp,
                m_sCafe24_Key = cmbCafe24_Key.SelectedValue.ToString(),
                m_sShop_No = m_Shop_No.ToString()
            };

            // 3) 일괄처리창 닫기 후 조회처리!
            if (deliveryImportWindow.ShowDialog() == true)
            {
                // Only a true dialog result re-queries; cancelling leaves the grid rows as they
                // were.
                this.Cursor = Cursors.Wait;
                RefreshSheet();
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// [송장번호삭제]
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteTracking_No();
        }

        /// <summary>
        /// [송장번호삭제]
        /// </summary>
        private void DeleteTracking_No()
        {
            // Failures from the previous batch are dropped before this run starts.
            m_dtTable_Err.Clear();

            // 0. 자료 유무 체크
            if (!TransDeliverValid()) return;

            if (MsgBox.ShowYesNo("정말 선택한 주문자료의 송장번호를  삭제하시겠습니까?", "카페24 배송번호 삭제", false) == MessageBoxResult.No)
            {
                return;
            }

            // Same counting and progress pattern as the shipping batches: one API call per
            // selected row.
            double nTotCnt = double.Parse(this.dataGrid1.SelectedItems.Count.ToString());
            double nSuccCnt = 0;

            ProgressDialog pg = new ProgressDialog();
            pg.Show(this.Owner, "주문자료의 송장번호 삭제중...", nTotCnt);

            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                foreach (var item in this.dataGrid1.SelectedItems)
                {
                    var rowView = item as DataRowView;
                    var dtTable_tmp = rowView.Row;

                    this.Cursor = Cursors.Wait;
                    if (DeleteTracking_No_Det(dtTable_tmp))
                    {
                        nSuccCnt++;
                    }
                    this.Cursor = Cursors.Arrow;
                }
            }
            pg.Close();

            if (nTotCnt == nSuccCnt)
            {
                FloatMsg.Show("※ 처리대상 " + nTotCnt.ToString() + "건 중 " + nSuccCnt.ToString() + "건 성공", this, false, 1000);
                this.dataGrid1.Focus();
            }
            else
            {
                ShowErrDataTable("※ 처리대상 " + nTotCnt.ToString() + "건 중 " + nSuccCnt.ToString() + "건 성공");
            }
        }

        // [송장번호삭제] 처리함수 - 상세
        private bool DeleteTracking_No_Det(DataRow _nRow)
        {
            string sMsg = string.Empty;

            // Sends action "delete" with the row's current tracking number. On success the local
            // row goes back to the "배송준비중" status text with an empty tracking number.
            if (!m_modCafe24.Cafe24OrderUpdate(out sMsg, "delete", m_Cafe24Key.ToString(), _nRow["order_id"].ToString(),
                _nRow["tracking_no"].ToString(), _nRow["order_item_code"].ToString(), _nRow["shipping_code"].ToString(), _nRow["shipping_company_code"].ToString()))
            {
                SetErrDataTable(_nRow, sMsg);
                return false;
            }

            _nRow["status_text"] = "배송준비중";
            _nRow["tracking_no"] = "";
            _nRow.AcceptChanges();
            return true;
        }

        /// <summary>
        /// 오류자료등록
        /// </summary>
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            // Only order id and message are kept. The passed row must have an order_id column,
            // including the send rows from the EDI run.
            DataRow newRow = m_dtTable_Err.NewRow();
            newRow["midx"] = _nRow["order_id"].ToString();
            newRow["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(newRow);
        }

        /// <summary>
        /// 오류자료테이블
        /// </summary>
        private void ShowErrDataTable(string _sMsg)
        {
            // Modal over the owner; shows the collected failures under the summary line.
            SLinkerErrDialog errWnd = new SLinkerErrDialog(3)
            {
                m_dtTable = m_dtTable_Err,
                m_TotalMsg = _sMsg,
                Owner = this.Owner
            };
            errWnd.ShowDialog();
        }

        #endregion

        private void chkInvoicePrint_Click(object sender, RoutedEventArgs e)
        {
            // Stores the checkbox state as a bool string under the key chkInvoicePrint.
            m_cfgForm.SetValue("chkInvoicePrint", this.chkInvoicePrint.IsChecked.ToString());
        }

        /// <summary>
        /// 그리드의 Combo에서 사용될 데이터를 다시 채운다.
        /// </summary>
        private void SetGridCombo()
        {
            string sql = string.Empty;

            // The source is cleared before reloading so the combo column binds to the new table.
            cmbInvoiceCompany.ItemsSource = null;

            // Selects scode and name from cafe24_delivery, ordered by code.
            sql += " SELECT scode, name";
            sql += " FROM cafe24_delivery";
            sql += " ORDER BY code";

            cmbInvoiceCompany.ItemsSource = GVar.Db.GetDataTable(sql);
        }

        private void dataview_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // Grid edits are committed only on the row in m_dtTable; this handler sends nothing to
            // the API.
            var value = e.Value;
            var rowAsDataRowView = e.Row as DataRowView;
            var result = rowAsDataRowView.Row;

            // Reference equality covers the case where both values are null; otherwise Equals on
            // the old value decides, so the old value must not be null here.
            if (e.OldValue == value || (e.OldValue.Equals(value)))
            {
                return;
            }

            // AcceptChanges commits the new value so the row does not stay marked as modified.
            result.AcceptChanges();
        }

        /// <summary>
        /// 그리드 GotFocus 이벤트
        /// </summary>
        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            // 데이터가 없으면 리턴
            if (m_dtTable == null || m_dtTable.Rows.Count <= 0)
            {
                // There is nothing to edit without rows.
                return;
            }

            // With exactly one row and no open editor, focusing the grid opens the editor, so a
            // single result can be edited at once.
            if (m_dtTable.Rows.Count == 1 && dataview.ActiveEditor == null)
            {
                dataview.ShowEditor();
            }
        }

        private void dataview_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
        {
        }

        private void btnEDITest_Click(object sender, RoutedEventArgs e)
        {
        }

        #region [ILOGEN 온라인송장 추가]
        private void btnPrintOption_ilogen_Click(object sender, RoutedEventArgs e)
        {
            // The option window is given m_cfgForm; after it closes, InitFormConfig reloads the
            // auto-print flag from that config.
            Godo5InvoiceOutputOptionWindow invoiceOutputOptionWindow = new Godo5InvoiceOutputOptionWindow(m_cfgForm, 0)
            {
                Owner = this.Owner
            };
            invoiceOutputOptionWindow.ShowDialog();

            InitFormConfig();
        }

        /// <summary>
        /// 폼 환경변수 설정
        /// </summary>
        private void InitFormConfig()
        {
            //송장출력시 자동인쇄
            m_bAutoInvoicePrint = bool.Parse(m_cfgForm.GetValue("송장인쇄_송장출력시자동인쇄", false.ToString()));
        }

        /// <summary>
        /// 송장인쇄
        /// </summary>
        private void btnPrint_ilogen_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return;
            }

            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("인쇄할 주문자료가 선택되지 않았습니다.", Properties.Resources.Str01055);
                return;
            }

            // The list is rebuilt from scratch on each click.
            m_sPrintinvoice = string.Empty;

            foreach (var item in this.dataGrid1.SelectedItems)
            {
                var rowView = item as DataRowView;
                var result = rowView.Row;

                // Rows without a detail_invoiceNo are skipped. Quotes are doubled so each number
                // is a valid SQL string literal inside the IN list.
                if (result["detail_invoiceNo"].ToString() != "")
                {
                    if (m_sPrintinvoice == "")
                    {
                        m_sPrintinvoice = "'" + result["detail_invoiceNo"].ToString().Replace("'", "''") + "'";
                    }
                    else
                    {
                        m_sPrintinvoice = m_sPrintinvoice + ", '" + result["detail_invoiceNo"].ToString().Replace("'", "''") + "'";
                    }
                }
            }

            // A selection in which no row has a number stops here, before any database query.
            if (m_sPrintinvoice == "")
            {
                MessageBox.Show("송장번호가 있는 자료가 선택되지 않았습니다.", Properties.Resources.Str01055);
                return;
            }

            IlogenInvoicePrint();
        }

        /// <summary>
        /// Edi 연동
        /// </summary>
        private void btnEdi_ilogen_Click(object sender, RoutedEventArgs e)
        {
            // EDI sending needs INPUT permission, not only the view permission checked when the
            // window opened.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true))
            {
                return;
            }

            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return;
            }

            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("처리할 주문자료가 선택되지 않았습니다.", Properties.Resources.Str01055);
                return;
            }

            DataTable orderTable = null;

            // Clone gives the same columns; rows are copied only for the allowed statuses.
            orderTable = m_dtTable.Clone();

            foreach (var item in this.dataGrid1.SelectedItems)
            {
                var rowView = item as DataRowView;
                var result = rowView.Row;

                // 주문상태
                if (result["detail_orderStatusCode"].ToString() == "p1" || // 상품출고 
                     // 결제완료(g1, g2, g3, g4) 상태도 송장 설정 가능
                     result["detail_orderStatusCode"].ToString() == "g1" ||
                     result["detail_orderStatusCode"].ToString() == "g2" ||
                     result["detail_orderStatusCode"].ToString() == "g3" ||
                     result["detail_orderStatusCode"].ToString() == "g4" ||
                     result["detail_orderStatusCode"].ToString() == "d1" || // 배송중    
                     result["detail_orderStatusCode"].ToString() == "d2" || // 배송완료   
                     result["detail_orderStatusCode"].ToString() == "s1" || // 구매확정   
                     result["detail_orderStatusCode"].ToString() == "p2" // 외상결제   
                    )
                {
                    // Only rows whose detail_orderStatusCode is p1, g1 to g4, d1, d2, s1 or p2
                    // reach this point. Other selected rows are dropped without a message unless
                    // none remain.
                    DataRow newRow = orderTable.NewRow();

                    // Copies every column by name; the layouts match because orderTable is a clone
                    // of m_dtTable.
                    for (int i = 0; i < m_dtTable.Columns.Count; i++)
                    {
                        newRow[m_dtTable.Columns[i].ColumnName] = result[m_dtTable.Columns[i].ColumnName];
                    }

                    orderTable.Rows.Add(newRow);
                }
            }

            // If every selected row was filtered out, the run ends before the confirmation prompt.
            if (orderTable.Rows.Count == 0)
            {
                MessageBox.Show("[송장출력]을 처리할 유효한 자료가 선택되지 않았습니다.\n\n※ 송장출력이 가능한 주문상태 :\n[결제완료], [상품준비중], [구매발주], [상품입고]\n[상품출고], [배송중], [배송완료], [구매확정], [외상결제]",
                                                         Properties.Resources.Str01055);
                return;
            }

            if (MsgBox.ShowYesNo("정말 선택한 주문자료에 한해 송장출력을 하시겠습니까?\n이미 송장번호가 있는경우에는 현재정보\n기준으로 로젠택배사로 전송됩니다.\n\n※ 송장출력이 가능한 주문상태 :\n[결제완료], [상품준비중], [구매발주], [상품입고]\n[상품출고], [배송중], [배송완료], [구매확정], [외상결제]", "송장출력[EDI연동]") == MessageBoxResult.No)
            {
                return;
            }

            // Runs only after the user confirms sending for the filtered rows.
            Edi_Ilogen_Print(orderTable);
        }

        /// <summary>
        /// Edi 송장출력
        /// </summary>
        /// <param name="_dtTable"></param>
        private void Edi_Ilogen_Print(DataTable _dtTable)
        {
            // Fallback carrier key later read by Edi_Ilogen_After.
            m_sInvoiceCompanySno = "10"; //배송업체고유번호

            m_sInvoiceCompanySno = "10";

            int nitm;
            DataTable delTable;
            string sWorkMsg = string.Empty;
            string takeDate = string.Empty;
            string nowData = string.Empty;

            // The stored intake date is compared with today as yyyy-MM-dd to decide whether the
            // daily sequence continues or restarts.
            takeDate = GVar.ConfigDB.GetValue("송장접수일자");
            nowData = DateTime.Now.ToString("yyyy-MM-dd");

            // Clears earlier failures so this run's summary counts only its own rows.
            m_dtTable_Err.Clear();

            double nTotCnt, nSuccCnt;

            int tmpNo;

            WaitDialog wait1 = new WaitDialog(this.Owner, "송장출력자료 생성중...");
            // ModGodo5 turns the order rows into send rows in delTable; false means no send data
            // was generated.
            bool outVal = ModGodo5.ilogen_DeliveryTrans_Godo5(_dtTable, out delTable);
            wait1.Close();

            if (outVal)
            {
                // A true result with a null table ends silently, with no progress dialog or
                // message.
                if (delTable != null)
                {
                    // From here the print list holds only numbers sent successfully in this run.
                    m_sPrintinvoice = string.Empty;

                    nTotCnt = double.Parse(delTable.Rows.Count.ToString());
                    nSuccCnt = 0;

                    ProgressDialog pg = new ProgressDialog();
                    pg.Show(this.Owner, "송장출력[EDI연동]중...", nTotCnt);

                    // Rows are handled one at a time. A missing label number ends the whole
                    // remaining run, while a send failure skips only that row.
                    for (nitm = 0; nitm < delTable.Rows.Count; nitm++)
                    {
                        var sendResult = delTable.Rows[nitm];

                        //로젠택배에서 송장번호 부여받기
                        if (sendResult["invoice"].ToString() == "")
                        {
                            // An empty invoice first gets a number from GetSlipNo(true); if it is
                            // still empty, GetSlipNo(false) is tried next.
                            sendResult["invoice"] = ModIlogen.GetSlipNo(true);
                        }

                        //송장번호가 공백일 경우 예외처리
                        if (sendResult["invoice"].ToString() == "")
                        {
                            sendResult["invoice"] = ModIlogen.GetSlipNo(false);
                        }

                        //송장번호가 공백일 경우 예외처리
                        if (sendResult["invoice"].ToString() == "")
                        {
                            // No number after both tries: the progress dialog closes and the
                            // method returns. Rows sent before this stay sent, and no summary or
                            // auto print follows.
                            MessageBox.Show("로젠택배사로 부터 송장번호를 부여받지 못하였습니다\n\n확인 후 다시 시도하여 주십시오.", "확인");
                            pg.Close();
                            return;
                        }

                        // Same day: the next sequence is the stored 송장NO plus one. New day: date
                        // and counter are reset and this row gets 1. If the stored value is 7
                        // today, the next row gets 8.
                        if (takeDate == nowData)
                        {
                            tmpNo = int.Parse(GVar.ConfigDB.GetValue("송장NO", "0"));
                            tmpNo++;
                        }
                        else
                        {
                            GVar.ConfigDB.SetValue("송장접수일자", nowData);
                            GVar.ConfigDB.SetValue("송장NO", "0");
                            takeDate = nowData;

                            tmpNo = 1;
                        }

                        // takesn carries the daily sequence, and the print query orders labels by
                        // it.
                        sendResult["takesn"] = tmpNo;

                        sendResult.AcceptChanges();

                        sWorkMsg = string.Empty;
                        // Sends the row; on failure sWorkMsg holds the reason recorded in the
                        // error table.
                        if (ModIlogen.W_PHP_Tx_Order_Save(sendResult, out sWorkMsg))
                        {
                            if (m_sPrintinvoice == "")
                            {
                                m_sPrintinvoice = "'" + sendResult["invoice"].ToString().Replace("'", "''") + "'";
                            }
                            else
                            {
                                m_sPrintinvoice = m_sPrintinvoice + ", '" + sendResult["invoice"].ToString().Replace("'", "''") + "'";
                            }

                            // The counter is saved only after a successful send, so a failed row's
                            // sequence number is used again by the next row.
                            GVar.ConfigDB.SetValue("송장NO", sendResult["takesn"].ToString());

                            // useyn 2 marks the row as uploaded; IlogenInvoicePrint prints only
                            // rows with useyn 2.
                            sendResult["useyn"] = 2;
                            sendResult.AcceptChanges();

                            // Saves the sent row to ilogen_invoice and matches it against the grid
                            // rows.
                            Edi_Ilogen_After(sendResult);

                            nSuccCnt++;
                        }
                        else
                        {
                            // Records the failure and passes the unused number to BackInvoice.
                            SetErrDataTable(sendResult, sWorkMsg);
                            IlogenInvoiceTable.BackInvoice(sendResult["invoice"].ToString()); //invoice 테이블에 insert한 데이터라 DELETE
                        }
                    }

                    pg.Close();

                    if (nTotCnt == nSuccCnt)
                    {
                        FloatMsg.Show("※ 처리대상 " + nTotCnt.ToString() + "건 중 " + nSuccCnt.ToString() + "건 성공", this, false, 1000);
                        this.dataGrid1.Focus();
                    }
                    else
                    {
                        ShowErrDataTable("※ 처리대상 " + nTotCnt.ToString() + "건 중 " + nSuccCnt.ToString() + "건 성공");
                    }

                    // Auto print runs only when at least one row succeeded and the option is on,
                    // and it uses only the numbers gathered in this run.
                    if (nSuccCnt > 0)
                    {
                        //송장출력시 자동인쇄 옵션이 활성화 되어 있을 경우 송장출력 즉시 인쇄 이벤트 호출
                        if (m_bAutoInvoicePrint)
                        {
                            IlogenInvoicePrint();
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show("송장출력정보가 생성되지 않았습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
            }
        }

        // Edi 송장출력 이후 DB업데이트
        private void Edi_Ilogen_After(DataRow _nRow)
        {
            string Tmp = string.Empty;
            string sOrderStatusCode = string.Empty;
            string sInvoiceCompanySno = string.Empty;

            IlogenInvoiceTable invoicetable = new IlogenInvoiceTable(GVar.Db);

            // Insert-or-update into ilogen_invoice keyed by invoice number: insert when no row
            // with that number exists, update otherwise.
            if (GVar.Db.GetRowCount("ilogen_invoice", "invoice = '" + _nRow["invoice"].ToString().Replace("'", "''") + "'", false) == 0)
            {
                invoicetable.InsertRow(_nRow, true);
            }
            else
            {
                invoicetable.UpdateRow(_nRow, true);
            }

            // detail_sno_temp holds the row's item numbers separated by ';'; each one is looked up
            // in the grid table.
            string[] arrDetailSno = _nRow["detail_sno_temp"].ToString().Split(';');
            if (arrDetailSno.Length != 0)
            {
                for (int i = 0; i < arrDetailSno.Length; i++)
                {
                    Tmp = string.Empty;
                    // The filter joins orderNo and one detail_sno; only a single exact match is
                    // processed.
                    Tmp += "orderNo = '" + _nRow["orderNo"].ToString() + "'";
                    Tmp += " AND detail_sno = '" + arrDetailSno[i] + "'";

                    DataRow[] findRows = m_dtTable.Select(Tmp);
                    if (findRows.Length == 1)
                    {
                        sOrderStatusCode = string.Empty;
                        sInvoiceCompanySno = findRows[0]["detail_invoiceCompanySno"].ToString();
                        sOrderStatusCode = findRows[0]["detail_orderStatusCode"].ToString();

                        // An empty or 0 carrier key falls back to m_sInvoiceCompanySno.
                        if (sInvoiceCompanySno == "" || sInvoiceCompanySno == "0")
                        {
                            sInvoiceCompanySno = m_sInvoiceCompanySno;
                        }

                        // Statuses d1, d2 and s1 are kept; any other status becomes d1.
                        if (sOrderStatusCode == "d1" || sOrderStatusCode == "d2" || sOrderStatusCode == "s1")
                        {
                            sOrderStatusCode = findRows[0]["detail_orderStatusCode"].ToString();
                        }
                        else
                        {
                            sOrderStatusCode = "d1";
                        }
                    }
                }
            }
        }

        private void IlogenInvoicePrint()
        {
            DataTable dtTable;
            string sql = "";

            // An empty list means nothing was selected or sent, so nothing is printed.
            if (m_sPrintinvoice == string.Empty)
            {
                return;
            }

            // The check for labels that were already printed and the printed-flag update below
            // both run only when AddonAllalor is on.
            bool bPrintWarn = false;
            if (GVar.ConfigDB.AddonAllalor)
            {
                // Groups the sale_ord_d lines for these numbers by print flag and counts the group
                // whose flag is 1; a count above zero means at least one label was printed before.
                sql = "SELECT COUNT(*) AS cnt FROM(";
                sql += " SELECT a.invoiceno_printyn from sale_ord_d AS a";
                sql += " WHERE";
                sql += " a.invoiceno_det_moto IN (" + m_sPrintinvoice + ")";
                sql += " GROUP BY a.invoiceno_printyn) AS a";
                sql += " WHERE";
                sql += " a.invoiceno_printyn = 1"; // 1:출력완료, 0: 미출력

                // The scalar is parsed as an int, so the count query must return a number.
                if (int.Parse(GVar.Db.ExecuteScalar(sql)) > 0) { bPrintWarn = true; }

                if (bPrintWarn)
                {
                    if (MessageBox.Show("기출력된 송장번호가 존재합니다.\n\n그래도 출력하시겠습니까?", Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    {
                        return;
                    }
                }
            }

            // Reads the label fields from ilogen_invoice for the listed numbers, keeping only
            // uploaded rows, in takesn order so labels print in intake order.
            sql = "SELECT";
            sql += " a.invoice,";
            sql += " a.sndCustNm, a.sndTelNo, a.sndHandNo, a.sndZipCd, a.sndZipSeq, a.sndCustAddr1, a.sndCustAddr2,";
            sql += " a.rcvCustNm, a.rcvTelNo, a.rcvHandNo, a.rcvZipCd, a.rcvZipSeq, a.rcvCustAddr1, a.rcvCustAddr2,";
            sql += " a.goodsNm, a.a1, a.a2, a.a3, a.a4, a.a5, a.a6, a.a7, a.freightcode, a.takeDt, a.remarks,";
            sql += " a.rcvCustNm_Real, a.rcvTelNo_Real, a.rcvHandNo_Real, a.goodscnt, a.takesn, a.salesnm, a.bran_cd, a.bran_nm, a.sales_cd, a.sales_nm";
            if (GVar.ConfigDB.AddonAllalor)
            {
                // The extra print-name column is added only when the AddonAllalor setting is on.
                sql += ", a.printname_allalor";
            }
            sql += " FROM ilogen_invoice AS a ";
            sql += " WHERE ";
            sql += " a.invoice IN (" + m_sPrintinvoice + ")";
            sql += " AND a.useyn = 2";    // 로젠택배 업로드 성공한 자료만 출력
            sql += " ORDER BY a.takesn";
            dtTable = GVar.Db.GetDataTable(sql);

            // An empty result prints nothing and leaves the printed flags unchanged.
            if (dtTable != null && dtTable.Rows.Count > 0)
            {
                InvoicePrintInit(dtTable);

                if (GVar.ConfigDB.AddonAllalor)
                {
                    // After the preview window closes, marks the still-unprinted lines as printed;
                    // setting data_updated to itself keeps that column's stored value for this
                    // update.
                    sql = "UPDATE sale_ord_d AS a SET";
                    sql += " a.invoiceno_printyn = 1";
                    sql += " , a.data_updated = a.data_updated";
                    sql += " WHERE";
                    sql += " a.invoiceno_det_moto IN (" + m_sPrintinvoice + ")";
                    sql += " AND a.invoiceno_printyn = 0";
                    GVar.Db.ExecuteNonQuerySilent(sql);
                }
            }
        }

        private void InvoicePrintInit(DataTable _dtTable)
        {
            string defaultPrintName = string.Empty;

            PrintPreviewWindow wnd = new PrintPreviewWindow(true)
            {
                Owner = this.Owner
            };

            // The default queue is looked up only when GMod.DrivePrintYn returns true; otherwise
            // defaultPrintName stays empty.
            if (GMod.DrivePrintYn())
            {
                defaultPrintName = new System.Printing.LocalPrintServer().DefaultPrintQueue.FullName;
            }

            // A configured invoice printer is used when set; otherwise the system default found
            // above.
            if (Properties.Settings.Default.Printer_Invoice == "")
            {
                wnd.m_PrintName = defaultPrintName;
            }
            else
            {
                wnd.m_PrintName = Properties.Settings.Default.Printer_Invoice;
            }

            wnd.m_bPreviewSkip = false;

            wnd.m_bAllalorInvoicePrintYn = true;

            this.Cursor = Cursors.Wait;
            // ModGodo5 lays out the labels in the window before it is shown.
            ModGodo5.IlogenInvoicePrint(wnd, _dtTable);
            this.Cursor = Cursors.Arrow;

            wnd.ShowDialog();
        }

        private void btnInvoicePrint_Click(object sender, RoutedEventArgs e) //테스트용 송장출력
        {
            string defaultPrintName = string.Empty;

            PrintPreviewWindow wnd = new PrintPreviewWindow(true)
            {
                Owner = this.Owner
            };

            if (GMod.DrivePrintYn())
            {
                // The null-conditional leaves the name empty when there is no default queue.
                defaultPrintName = new System.Printing.LocalPrintServer().DefaultPrintQueue?.FullName ?? string.Empty;
            }

            // This path uses the Printer_ETax setting rather than Printer_Invoice.
            if (Properties.Settings.Default.Printer_ETax == "")
            {
                wnd.m_PrintName = defaultPrintName;
            }
            else
            {
                wnd.m_PrintName = Properties.Settings.Default.Printer_ETax;
            }

            wnd.m_bPreviewSkip = false;
            wnd.m_bAllalorInvoicePrintYn = true;

            this.Cursor = Cursors.Wait;
            // Fills the window through Print with fixed sample barcodes instead of query data.
            Print(wnd); //강제 테스트용
            this.Cursor = Cursors.Arrow;

            wnd.ShowDialog();
        }

        private void Print(PrintPreviewWindow _wnd)
        {
            // One page, set before InitializeDocument builds the document.
            _wnd.m_PageCount = 1;
            _wnd.InitializeDocument();

            for (int i = 0; i < _wnd.m_PageCount; i++)
            {
                // The canvas is cleared for each page so elements from an earlier page do not
                // carry over.
                _wnd.pageCanvas.Children.Clear();
                _wnd.Document.CurrentPageIndex = i;

                var page = _wnd.Document.CurrentPage;

                // Background elements are added to the document before DrawPage renders the page.
                Print_Background(_wnd);

                _wnd.DrawPage();
            }
        }

        private void Print_Background(PrintPreviewWindow _wnd)
        {
            string fontFamily = string.Empty;

            fontFamily = "HY견고딕";
            System.Windows.Media.Color fontColor = System.Windows.Media.Colors.Black;

            //공통
            double defaultMarginTop = 0;
            double defaultMarginLeft = 0;
            // Margins come from the per-PC tax-invoice print settings and shift every element
            // drawn below.
            defaultMarginTop += double.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_위쪽여백", "0"));
            defaultMarginLeft += double.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_왼쪽여백", "0"));

            DevExpress.XtraReports.UI.XtraReport rpt_barcode = null;

            // Each barcode comes from a one-row table built with SELECT ... FROM dual. It is
            // rendered by BarCodePrint_Receipt and exported to a PNG named after its code under
            // BarcodeImages.
            rpt_barcode = new BarCodePrint_Receipt(GVar.Db.GetDataTable("SELECT 1 as num, 'dd' as name_1, '1234' as pce_bcode_1 FROM dual"), 0);
            string sBarCodePath = System.AppDomain.CurrentDomain.BaseDirectory + @"BarcodeImages\";
            try
            {
                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(sBarCodePath);
                // Create does nothing if the folder already exists; a failure is only written to
                // the console, and the export is still tried.
                di.Create();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            sBarCodePath += "1234" + ".png";
            rpt_barcode.ExportToImage(sBarCodePath);
            // Placed at top offset 3 plus the margin. The three barcodes share one row at left
            // offsets 11, 43 and 73.
            _wnd.Document.AddBorder(_wnd.Border(defaultMarginTop + 3, defaultMarginLeft + 11, 40, 22, sBarCodePath, fontColor, 40, TextAlignment.Center, true, true, false, true, true, fontFamily, VerticalAlignment.Top));

            // Second barcode, same steps with its own code and file name.
            rpt_barcode = new BarCodePrint_Receipt(GVar.Db.GetDataTable("SELECT 1 as num, 'dd' as name_1, '0000000000024' as pce_bcode_1 FROM dual"), 0);
            sBarCodePath = System.AppDomain.CurrentDomain.BaseDirectory + @"BarcodeImages\";
            try
            {
                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(sBarCodePath);
                di.Create();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            sBarCodePath += "0000000000024" + ".png";
            rpt_barcode.ExportToImage(sBarCodePath);
            _wnd.Document.AddBorder(_wnd.Border(defaultMarginTop + 3, defaultMarginLeft + 43, 40, 22, sBarCodePath, fontColor, 40, TextAlignment.Center, true, true, false, true, true, fontFamily, VerticalAlignment.Top));

            // Third barcode, same steps again.
            rpt_barcode = new BarCodePrint_Receipt(GVar.Db.GetDataTable("SELECT 1 as num, 'dd' as name_1, '0000000000062' as pce_bcode_1 FROM dual"), 0);
            sBarCodePath = System.AppDomain.CurrentDomain.BaseDirectory + @"BarcodeImages\";
            try
            {
                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(sBarCodePath);
                di.Create();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            sBarCodePath += "0000000000062" + ".png";
            rpt_barcode.ExportToImage(sBarCodePath);
            _wnd.Document.AddBorder(_wnd.Border(defaultMarginTop + 3, defaultMarginLeft + 73, 40, 22, sBarCodePath, fontColor, 40, TextAlignment.Center, true, true, false, true, true, fontFamily, VerticalAlignment.Top));
        }
        #endregion

        private void SetCafeKey()
        {
            // No selection: key -1 and shop 1, the same values the fields start with.
            if (cmbCafe24_Key.SelectedValue == null)
            {
                m_Cafe24Key = -1;
                m_Shop_No = 1;
                return;
            }

            string sql = "SELECT a.code, a.shop_no";
            // The selected value goes through ConvertToInt, so only a number is written into the
            // query text.
            sql += " FROM cafe24_key AS a WHERE a.code = " + GMod.ConvertToInt(cmbCafe24_Key.SelectedValue).ToString();
            DataRow dt = GVar.Db.GetDataRow(sql);

            // When no cafe24_key row matches, the previous key and shop number stay in place.
            if (dt != null)
            {
                m_Cafe24Key = GMod.ConvertToInt(dt["code"]);
                m_Shop_No = GMod.ConvertToInt(dt["shop_no"]);
            }
        }
    }
}
