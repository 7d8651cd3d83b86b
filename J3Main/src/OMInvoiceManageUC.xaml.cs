/*
 * Lists marketplace orders for one office, with one docked tab and grid per market, and passes the
 * selected orders to an invoice import window. SetTabDock shows only the tabs that have om site
 * key rows for the chosen office and stores each row's code in the tab Tag. Selecting a tab turns
 * that Tag into m_iSiteKeyCode, looks up m_iSiteKeyOmCode and sets ORDER_ID_KEY, so each later
 * query, print, export and delivery step switches on m_iSiteKeyOmCode (1, 3 or 6). Queries go
 * through RefreshSheet_Main to the per-market refresh. TransDelivery validates the selection,
 * collects rejected rows in m_dtTable_Err and opens OMDeliveryImportWindow with the accepted rows,
 * while layout, dock heights and checkbox states persist in m_cfgForm.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;

using DevExpress.Xpf.Grid;
using MjStyle = MjWpfControls.MjDataGrid.MjDataGridStyle;

using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.DbObject;
using System.Linq;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System.ComponentModel;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Web;


namespace J3Main
{
    [DesignTimeVisible(false)]
    /// <summary>
    /// OMInvoiceManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OMInvoiceManageUC : MdiChildCommon
    {
        // ★★★★★★★★★★★★★★★★★★★★★★★★★★화면 Tag★★★★★★★★★★★★★★★★★★★★★★★★
        #region 화면 Tag

        string m_sPartner_key = string.Empty;
        string m_sApi_key = string.Empty;

        string sThemeName = string.Empty;

        /// <summary>
        /// Per-user form settings keyed by this type's name. Values are read as text with
        /// GetValue(key, default) during load and written back with SetValue by the change handlers
        /// and on closing.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid settings tied to the form config's ID. Each grid receives it through SetMjStyle so
        /// its saved layout is applied.
        /// </summary>
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// Current result table for each market tab. RefreshSheet_Main sets all three to null
        /// before every query, and IsValidCheck treats null as "nothing has been searched yet".
        /// </summary>
        private DataTable m_dtTable_Naver;
        private DataTable m_dtTable_11st;
        private DataTable m_dtTable_Coupang;
        /// <summary>
        /// Holds the rows TransDelivery rejects, one per order, with the order id in "midx" and the
        /// reason in "msg". Its columns come from ModShopLinker.GetSLErrEmptyTable.
        /// </summary>
        private DataTable m_dtTable_Err;

        /// <summary>
        /// Dock panel heights as text. The dockFindSetting methods load them from config, and the
        /// SizeChanged handlers update them while the panel is not hidden.
        /// </summary>
        string m_NaverH = string.Empty;
        string m_EsmH = string.Empty;
        string m_11stH = string.Empty;
        string m_InterparkH = string.Empty;
        string m_CoupangH = string.Empty;
        string m_ObroraH = string.Empty;

        /// <summary>
        /// Name of the order id column in the active tab's table, set by SetOrderIdKey when the tab
        /// changes. TransDelivery and SetErrDataTable index selected rows with it, so it must match
        /// the active grid's columns before any row is rejected.
        /// </summary>
        string ORDER_ID_KEY = string.Empty;

        /// <summary>
        /// Site key code taken from the selected tab's Tag, and the market om code looked up from
        /// it. Both stay -1 until a tab is selected, and with -1 the print, export and delivery
        /// switches match no case.
        /// </summary>
        int m_iSiteKeyCode = -1;
        int m_iSiteKeyOmCode = -1;
        int m_iOcode;

        string m_sCcode_Link;
        #endregion

        #region 11번가

        private ModNaverMarketApi m_modNaverApi;
        private Mod11STMarketApi m_mod11stApi;
        /// <summary>
        /// Key row for the _11st market, built by Set11stKeyTable from that tab's code. Its "key2"
        /// value goes with every _11st search, and the row itself goes to the import window.
        /// ClearTabDock resets it to null.
        /// </summary>
        private DataRow dr_11st_Key;
        #endregion
        #region 쿠팡 전역변수
        /// <summary>
        /// Date range and status used by the last paged _Coupang query. When any of them differs
        /// from the current criteria, RefreshSheet_Coupang clears m_nextToken_coupang so paging
        /// starts again from the first page.
        /// </summary>
        string lastFrom_coupang = "";
        string lastTo_coupang = "";
        string lastOrderState_coupang = "";
        /// <summary>
        /// Continuation token returned through the out parameter of the last OrderSheetsSearch
        /// call. When querying, empty means a new search from page one; in btnAddSearch_Click,
        /// empty means there is nothing more to fetch.
        /// </summary>
        string m_nextToken_coupang = "";
        private ModCoupangWingMarketApi m_modCoupangApi;
        #endregion

        // ★★★★★★★★★★★★★★★★★★★★★★★★★★이벤트 함수★★★★★★★★★★★★★★★★★★★★★★★★
        #region 폼이벤트

        public OMInvoiceManageUC(string _sThemeName)
        {
            InitializeComponent();

            // Config is loaded in the constructor because Window_Loaded, the change handlers and
            // Window_Closing all read or write it.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_dtTable_Err = null;
            m_sCcode_Link = string.Empty;
            sThemeName = _sThemeName;
            // The three API modules are shared Instance objects, not created per screen.
            m_modNaverApi = ModNaverMarketApi.Instance;
            m_mod11stApi = Mod11STMarketApi.Instance;
            m_modCoupangApi = ModCoupangWingMarketApi.Instance;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls returns false only when LoadedCommon fails, and then the screen closes
            // before any tab, grid or query is set up.
            if (!InitControls())
            {
                this.Close();
                return;
            }


        }


        /// <summary>
        /// 위도우 메인 컨트롤 초기화(comobox, datepicker)
        /// </summary>
        private void InitControls_Main()
        {
            InitControls_Naver();
            InitControls_11st();
            InitControls_Coupang();
        }



        /// <summary>
        /// 폼 로드 시 컨트롤 초기화 함수
        /// </summary>
        private bool InitControls()
        {
            // LoadedCommon applies the saved form config. If it fails, nothing else is initialised
            // and Window_Loaded closes the form.
            if (!this.LoadedCommon(m_cfgForm))
                return false;
            // With the AddonOfficesDirector option the office list is loaded with flag 1 instead
            // of 0. Either way the login user's office is preselected, and that office decides
            // which tabs SetTabDock shows.
            if (GVar.ConfigDB.AddonOfficesDirector)
                FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            else
            {
                FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
            // Only admins get the office combo enabled here. Everyone else keeps the IsEnabled
            // state set in markup.
            if (GVar.LoginUser.IsAdmin)
            {
                cmbOfficeCategory.IsEnabled = true;
            }

            // The stored value is the "True"/"False" text written by the expander handlers.
            // bool.Parse throws on any other stored text.
            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", false.ToString()));
            InitControls_Main();
            InitSpread_Main();
            m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();
            // The invoice print box is only offered with the AddonAllalor option. Without it the
            // box is hidden and forced unchecked, so a previously saved "True" has no effect.
            if (GVar.ConfigDB.AddonAllalor) ////택배mooto사용
            {
                this.chkInvoicePrint.Visibility = Visibility.Visible;
                // Only the exact text "False" leaves the box unchecked. Any other saved text,
                // including an empty one, checks it.
                if (m_cfgForm.GetValue("chkInvoicePrint", false.ToString()) == false.ToString())
                    chkInvoicePrint.IsChecked = false;
                else
                    chkInvoicePrint.IsChecked = true;
            }
            else
            {
                this.chkInvoicePrint.Visibility = Visibility.Collapsed;
                chkInvoicePrint.IsChecked = false;
            }
            dockFindSetting();
            m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();
            // SetTabDock runs last because selecting the first visible tab computes the site
            // codes, and that needs the combos, grids and dock panels prepared above.
            SetTabDock();
            return true;
        }
        /// <summary>
        /// 위도우 네이버 컨트롤 초기화(comobox, datepicker)
        /// </summary>
        private void InitControls_Naver()
        {
            // The picker starts on today. RefreshSheet_Naver sends this single date as both the
            // start and the end of the search.
            dtpDate_Naver.ToDay();

            // Status items come from site key group 1, code 7, with an ALL top item.
            // RefreshSheet_Naver sends a selected value of -1 as an empty status.
            FillComboBoxUtil.Fill(this.cmbOrderStatus_Naver, OmSiteKeyTable.GetFillComboBoxData_Code(1, 7), FillComboBoxUtil.TopItemType.ALL);
        }
        /// <summary>
        /// 위도우 11번가 컨트롤 초기화(comobox, datepicker)
        /// </summary>
        private void InitControls_11st()
        {
            dtpDate_11st.ToDay();
            // The range defaults to yesterday through today, which is inside the seven-day limit
            // RefreshSheet_11st enforces.
            dtpDate_11st.SelectedDate1 = DateTime.Now.AddDays(-1);
            //cmbOrderStatus11st
            List<KeyValuePair<int, string>> list
               = new List<KeyValuePair<int, string>>();
            // Keys are the market's status codes, not positions, but RefreshSheet_11st and
            // cmbOrderStatus11st_SelectionChanged go by SelectedIndex. Index 0 is [전체], indices 1
            // to 15 are single statuses, and index 16 is the order-number entry (key 7), so adding
            // or reordering items shifts those index checks.
            list.Add(new KeyValuePair<int, string>(0, "[전체]"));
            list.Add(new KeyValuePair<int, string>(1, "결제대기"));
            list.Add(new KeyValuePair<int, string>(2, "결제완료"));
            list.Add(new KeyValuePair<int, string>(3, "배송준비중"));
            list.Add(new KeyValuePair<int, string>(6, "배송중"));
            list.Add(new KeyValuePair<int, string>(5, "배송완료"));
            list.Add(new KeyValuePair<int, string>(4, "판매완료"));

            list.Add(new KeyValuePair<int, string>(16, "취소신청"));
            list.Add(new KeyValuePair<int, string>(17, "취소완료"));
            list.Add(new KeyValuePair<int, string>(18, "취소철회완료"));
            list.Add(new KeyValuePair<int, string>(19, "교환신청완료"));
            list.Add(new KeyValuePair<int, string>(20, "교환완료"));
            list.Add(new KeyValuePair<int, string>(21, "교환철회"));
            list.Add(new KeyValuePair<int, string>(22, "반품신청"));
            list.Add(new KeyValuePair<int, string>(23, "반품완료"));
            list.Add(new KeyValuePair<int, string>(24, "반품철회"));
            list.Add(new KeyValuePair<int, string>(7, "주문번호별"));

            this.cmbOrderStatus11st.SelectedIndex = 0;

            // The combo shows each pair's Value and returns its Key as SelectedValue.
            cmbOrderStatus11st.DisplayMemberPath = "Value";
            cmbOrderStatus11st.SelectedValuePath = "Key";
            cmbOrderStatus11st.ItemsSource = list;
        }


        /// <summary>
        /// 폼 메인 그리드 컨트롤 초기화
        /// </summary>
        private void InitSpread_Main()
        {
            InitSpread_Naver();
            InitSpread_11st();
            InitSpread_Coupang();
        }
        /// <summary>
        /// 폼 네이버 그리드 컨트롤 초기화
        /// </summary>
        private void InitSpread_Naver()
        {
            // Applies the saved grid layout. The combo columns below each get their lookup items
            // from site key group 1 with a different code.
            this.dataGrid_Naver.SetMjStyle(m_cfgGrid, this, MjStyle.VIEW);

            this.cmbLastChangedType.ItemsSource = OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 1, 7);
            this.cmbProductOrderStatus.ItemsSource = OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 1, 8);

            this.cmbdeliveryCompany.ItemsSource = OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 1, 4);
            this.cmbExpectedDeliveryMethod.ItemsSource = OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 1, 2);
            this.cmbDeliveryMethod.ItemsSource = OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 1, 2);

            // The quantity column uses the configured quantity decimal places.
            this.dataGrid_Naver.SetColumnTypeNumber("p_quantity", GVar.ConfigDB.OptQtyDecNum);
        }
        /// <summary>
        /// 폼 11번가 그리드 컨트롤 초기화
        /// </summary>
        private void InitSpread_11st()
        {
            this.dataGrid_11st.SetMjStyle(m_cfgGrid, this, MjStyle.VIEW);

            // Lookup items for the _11st grid's combo columns come from site key group 3, one code
            // per column.
            cmbDlvEtprsCd.ItemsSource = OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 3, 9);
            cmbOrdPrdStat_11st.ItemsSource = OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 3, 7);
            cmbDlvCstType.ItemsSource = OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 3, 8);
            cmbDlvMthdCd.ItemsSource = OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 3, 11);
            dataGrid_11st.SetColumnTypeNumber("ordQtySum", GVar.ConfigDB.OptQtyDecNum);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Authority is checked once the content has rendered. A user without VIEW_OR_USE on
            // this screen sees it close immediately.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Dock heights and hidden flags are written into m_cfgForm before ClosingCommon
            // receives it.
            CloseDockSetting();
            this.ClosingCommon(m_cfgForm);
            // Only the _Naver and _11st grids save their layout here.
            this.dataGrid_Naver.MjSaveLayout();
            this.dataGrid_11st.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Shortcuts fire only without modifier keys: F5 query, F7 print, F8 Excel, Escape
            // close. Marking the event handled in this preview handler stops the key from reaching
            // the focused child control.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        this.btnQuery.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        this.btnPrint.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        this.btnExcel.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        this.btnClose.PerformClick();
                        e.Handled = true;
                    }
                    break;
            }
        }


        #endregion

        // ★★★★★★★★★★★★★★★★★★★★★★★★★★버튼 클릭 이벤트 함수★★★★★★★★★★★★★★★★★★★★★★★★
        #region 버튼클릭 및 ESC

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the separate (GV)PrintYn right on top of access to the screen.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))////전표출력실행메뉴제한
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);//전표출력실행메뉴권한이설정되지않았습니다.
                return;
            }

            // Only om code 1 puts its date text in the header. The other tabs print "()" as the
            // centre text.
            string sQueryPeriod = string.Empty;
            MjDataGrid dataGrid = null;
            switch (m_iSiteKeyOmCode)
            {
                case 1:////네이버
                    sQueryPeriod = dtpDate_Naver.DateText;
                    dataGrid = dataGrid_Naver;
                    break;
                case 3:////11번가
                    dataGrid = dataGrid_11st;
                    break;
                case 6:////쿠팡
                    dataGrid = dataGrid_Coupang;
                    break;
                default:
                    {
                        break;
                    }
            }
            // For om codes other than 1, 3 and 6 no grid is chosen and nothing is printed.
            if (dataGrid == null)
                return;
            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = this.Title;
            content.IsUseHeaderTop(0.0f);
            content.Header_Top.CenterText = "(" + sQueryPeriod + ")";
            content.IsLandscape = true;
            dataGrid.PrintDialog(content, false, null);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            MjDataGrid dataGrid = null;
            switch (m_iSiteKeyOmCode)
            {
                case 1:////네이버
                    dataGrid = dataGrid_Naver;
                    break;
                case 3:////11번가
                    dataGrid = dataGrid_11st;
                    break;
                case 6:////쿠팡
                    dataGrid = dataGrid_Coupang;
                    break;
                default:
                    {
                        break;
                    }
            }
            GMod.ExportToExcel(dataGrid, false, "", false, false, false, true, false, false, "", "", false);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        // ★★★★★★★★★★★★★★★★★★★★★★★★★★조회 이벤트 함수★★★★★★★★★★★★★★★★★★★★★★★★
        #region 조회

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The query runs synchronously on the UI thread, so the wait cursor covers the whole
            // API round trip.
            Cursor = Cursors.Wait;
            RefreshSheet_Main();
            Cursor = Cursors.Arrow;
        }

        private void RefreshSheet_Main()
        {
            // All three tables and the _Coupang paging token are reset, so a normal query never
            // appends to old results. btnAddSearch_Click skips this method to keep the token and
            // the rows.
            m_dtTable_Naver = null;
            m_dtTable_11st = null;
            m_dtTable_Coupang = null;
            m_nextToken_coupang = "";

            // Codes 2, 4 and 5 only show a not-ready message. Any other code does nothing.
            switch (m_iSiteKeyOmCode)
            {
                case 1:
                    RefreshSheet_Naver();
                    break;
                case 2:////ESM사용하는사업장확인하지못했음
                    MessageBox.Show("준비중입니다...", "확인");
                    break;
                case 3:
                    RefreshSheet_11st();
                    break;
                case 4:////인터파크사용하는사업장확인하지못했음
                    MessageBox.Show("준비중입니다...", "확인");
                    break;
                case 5:////롯데온사용하는사업장확인하지못했음
                    MessageBox.Show("준비중입니다...", "확인");
                    break;
                case 6:////쿠팡
                    RefreshSheet_Coupang();
                    break;
            }
        }

        /// <summary>
        /// 네이버 주문정보가져오기
        /// </summary>
        private void RefreshSheet_Naver()
        {
            string sOrderNo = string.Empty;
            string sOrderStatus = string.Empty;
            // The grid is unbound before its table is replaced.
            dataGrid_Naver.ItemsSource = null;
            if (m_dtTable_Naver != null)
                m_dtTable_Naver.Dispose();


            // A selected value of -1 means no status filter and is sent as an empty status.
            if (this.cmbOrderStatus_Naver.SelectedValue.ToString() == "-1")
            {
                sOrderStatus = string.Empty;
            }
            else
            {
                sOrderStatus = this.cmbOrderStatus_Naver.SelectedValue.ToString();
            }
            // Order type index 1 sends the typed number to the API. Index 0 downloads by date and
            // filters locally further down.
            if (this.cmbOrderType_Naver.SelectedIndex == 1)
            {
                sOrderNo = this.txtOrderNo.Text;
            }
            // The wait dialog stays open through the API call and is closed at the end, whether or
            // not rows were found.
            WaitDialog waitDlg = new WaitDialog(this.Owner, "주문자료 조회중...");
            /// 네이버 API 통해 데이터 가져옴.
            m_dtTable_Naver = m_modNaverApi.NaverMainOrderSearch(GVar.Db, this.dtpDate_Naver.DateTime.ToShortDateString(), this.dtpDate_Naver.DateTime.ToShortDateString(), sOrderStatus, sOrderNo, false, true, int.Parse(this.TabNaver.Tag.ToString()));
            // The API receives the tab's Tag, which is the site key code, parsed as int. A null or
            // empty result shows the no-rows message and leaves the grid unbound.
            if (m_dtTable_Naver == null || m_dtTable_Naver.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
                this.dataGrid_Naver.View.Focus();
            }
            else
            {
                if (this.cmbOrderType_Naver.SelectedIndex == 0)
                {
                    // With order type index 0, a typed order number narrows the downloaded rows by
                    // o_orderId. Quotes are doubled so the text stays a valid DataTable.Select
                    // literal; for example, A'1 becomes 'A''1'.
                    if (!string.IsNullOrEmpty(this.txtOrderNo.Text))////상품주문번호별 조회할 경우
                    {
                        DataRow[] rows = m_dtTable_Naver.Select("o_orderId = '" + this.txtOrderNo.Text.Replace("'", "''") + "'");
                        // CopyToDataTable cannot build a table from zero rows, so a number with no
                        // match yields an empty clone that keeps the same columns.
                        m_dtTable_Naver = rows.Length > 0 ? rows.CopyToDataTable() : m_dtTable_Naver.Clone();
                    }
                }
                dataGrid_Naver.ItemsSource = m_dtTable_Naver;
            }
            waitDlg.Close();
        }
        /// <summary>
        /// 11번가 주문정보가져오기
        /// </summary>
        private void RefreshSheet_11st()
        {
            m_dtTable_11st = null;
            // The Tag is empty when the office has no _11st site key row, and then dr_11st_Key is
            // null too, so the search is refused.
            if (Tab11st.Tag.ToString() == "")
            {
                MessageBox.Show("오픈마켓 key값을 가져오지 못하였습니다.\n설정을 확인하여 주십시오.", "확인");
                return;
            }

            // The range is refused when the end falls after the start plus 7 days. A start on day
            // 1 with an end on day 8 gives 0 days and passes; an end on day 9 gives 1 day and is
            // refused.
            var days = (dtpDate_11st.SelectedDate2 - dtpDate_11st.SelectedDate1.AddDays(7)); ////조회일자 1주일 처리
            if (days.TotalDays > 0)
            {
                MsgBox.ShowInformation("검색기간은 1주일 내로 설정이 가능합니다.");
                return;
            }
            // Choosing [전체] requires confirmation because it queries every listed status.
            if (this.cmbOrderStatus11st.SelectedIndex == 0 &&
                MsgBox.ShowYesNo("주문조회구분을 전체로 선택하여 조회할 시 속도저하될 수 있습니다.\r\n" + "계속 진행 하시겠습니까?") == MessageBoxResult.No)
            {
                return;
            }
            dataGrid_11st.ItemsSource = null;

            // Bounds are yyyyMMdd plus 0000 and 2359, covering the first day from its first minute
            // through the last day's final minute.
            string sFrom = dtpDate_11st.SelectedDate1.ToString("yyyyMMdd") + "0000";
            string sTo = dtpDate_11st.SelectedDate2.ToString("yyyyMMdd") + "2359";

            if (this.cmbOrderStatus11st.SelectedIndex == 0)////주문조회구분이 전체일떄 결제완료 배송준비중 교환완료 반품시청 환불완료 교환~
            {
                // Count - 2 drops [전체] at index 0 and the order-number item at the last index.
                // With 17 items the array holds 15 keys, taken from items 1 to 15: 1, 2, 3, 6, 5,
                // 4 and 16 to 24.
                int[] orderlistIndex = new int[this.cmbOrderStatus11st.Items.Count - 2];
                for (int i = 0; i < this.cmbOrderStatus11st.Items.Count - 2; ++i)
                {
                    orderlistIndex[i] = ((KeyValuePair<int, string>)this.cmbOrderStatus11st.Items[i + 1]).Key;
                }

                m_dtTable_11st = m_mod11stApi.SearchOrder_All(dr_11st_Key["key2"].ToString(), sFrom, sTo, orderlistIndex);
            }
            else if (this.cmbOrderStatus11st.SelectedIndex != 16)////11번가 Portal자체제공 교환/주문조회 메서드
            {
                // Any single status other than index 16 is searched by its key over the date
                // range.
                m_dtTable_11st = m_mod11stApi.SearchOrder(dr_11st_Key["key2"].ToString(), sFrom, sTo, ((KeyValuePair<int, string>)this.cmbOrderStatus11st.SelectedItem).Key);
            }
            else
            {
                // Index 16, the order-number entry, searches either by date range or by the typed
                // order number, depending on the radio button. An empty number is refused before
                // the API is called.
                if (this.rdo11st_Date.IsChecked == true)
                {
                    m_dtTable_11st = m_mod11stApi.SearchOrder_Complete_Each(dr_11st_Key["key2"].ToString(), "", sFrom, sTo);
                }
                else
                {
                    if (string.IsNullOrEmpty(txtOrderNo_11st.Text))
                    {
                        MessageBox.Show("주문번호별 검색 시 주문번호를 입력해주십시오", "확인");
                        return;
                    }
                    m_dtTable_11st = m_mod11stApi.SearchOrder_Complete_Each(dr_11st_Key["key2"].ToString(), txtOrderNo_11st.Text, "", "");
                }
            }
            if (m_dtTable_11st != null)
            {
                // ordNo becomes the primary key of the result table.
                GVar.Db.CreateTablePrimaryKey(m_dtTable_11st, new string[] { "ordNo" });
                if (m_dtTable_11st.Rows.Count > 0)
                {
                    WaitDialog waitDlg = new WaitDialog(this.Owner, "매출/주문 매핑 점검중...");
                    // AcceptChanges marks every row as unchanged while the mapping-check wait
                    // dialog is open.
                    m_dtTable_11st.AcceptChanges();
                    waitDlg.Close();
                }

                dataGrid_11st.ItemsSource = m_dtTable_11st;
                // The grid is bound even when empty, and the no-rows message follows.
                if (m_dtTable_11st.Rows.Count == 0)
                {
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
                    this.dataGrid_11st.View.Focus();
                }
            }
        }

        #endregion

        // ★★★★★★★★★★★★★★★★★★★★★★★★★★키다운이벤트 함수★★★★★★★★★★★★★★★★★★★★★★★★
        #region 키다운
        private void txtOrderNo_KeyDown(object sender, KeyEventArgs e)
        {

            // Enter runs the query. If there is still no _Naver table afterwards, focus returns to
            // the order number box so it can be retyped.
            if (e.Key == Key.Return)
            {
                this.btnQuery.PerformClick();
                e.Handled = true;

                if (m_dtTable_Naver == null)
                {
                    this.txtOrderNo.Focus();
                    return;
                }
            }
        }

        private void cmbOrderStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first selection after a list is filled has no removed items and is ignored, so
            // initialisation does not start queries. Later changes re-query at once.
            if (e.RemovedItems.Count == 0)
                return;
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));///조회호출
        }

        private void cmbOrderChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));///조회호출
        }


        #endregion


        // ★★★★★★★★★★★★★★★★★★★★★★★★★★콤보박스/텍스트박스 체인지 및 기타 이벤트 함수★★★★★★★★★★★★★★★★★★★★★★★★
        #region 콤보박스/텍스트박스
        private void cmbSearchType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            // A search type change only re-queries when a keyword has been typed.
            if (txtSearchKeyword.Text != "")
                this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));///조회호출
        }

        private void txtSearchKeyword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.btnQuery.PerformClick();
                e.Handled = true;

                if (m_dtTable_Naver == null)
                {
                    this.txtSearchKeyword.Focus();
                    return;
                }
            }
        }


        #endregion


        // ★★★★★★★★★★★★★★★★★★★★★★★★★★공통 함수★★★★★★★★★★★★★★★★★★★★★★★★
        #region 공통

        /// <summary>
        /// 검색조건 닫힘/열림할 때 상태 저장
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            // Both expander handlers store the new state as "True" or "False", which InitControls
            // parses back at load.
            m_cfgForm.SetValue("expander1", this.expander1.IsExpanded.ToString());
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", this.expander1.IsExpanded.ToString());
        }

        #endregion

        // ★★★★★★★★★★★★★★★★★★★★★★★★★★공급자 송장업로드★★★★★★★★★★★★★★★★★★★★★★★★
        #region 공급자 송장업로드 상품준비중/배송중/배송완료/구매확정
        private void btnDelivery_Click(object sender, RoutedEventArgs e)
        {
            // Delivery processing requires INPUT authority on this screen.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT))
                return;
            TransDelivery();
        }
        private void TransDelivery()
        {

            // The error table is cleared first so the dialog lists only this run's rejects.
            m_dtTable_Err.Clear();
            if (!IsValidCheck(m_iSiteKeyOmCode)) return;
            if (MsgBox.ShowYesNo("정말 선택한 주문자료를 대상으로 송장처리[엑셀가져오기]창을\n\n" + " 호출 하시겠습니까?", "송장일괄처리") == MessageBoxResult.No) return;
            // bIsSplit is passed to the import window as false.
            bool bIsSplit = false; 

            DataTable dtTable = null;
            int siOcode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());
            OMDeliveryImportWindow odiw;
            switch (m_iSiteKeyOmCode)
            {
                case 1:////네이버택배
                    if (dataGrid_Naver.SelectedItems.Count > 0)
                    {
                        // Clone gives an empty table with the same columns, so ImportRow can copy
                        // each accepted row with its values.
                        dtTable = m_dtTable_Naver.Clone();
                        // Only rows whose lastChangedType is in this list are accepted. Every
                        // other selected row is recorded in the error table with its order id.
                        List<string> lst = new List<string> { "PAYED", "DELIVERY_ADDRESS_CHANGED", "GIFT_RECEIVED", "CLAIM_REJECTED", "HOPE_DELIVERY_INFO_CHANGED" };//결제완료.배송지변경.선물수락

                        ////배송중/배송완료처리
                        foreach (DataRowView drv in dataGrid_Naver.SelectedItems)
                        {
                            DataRow nRow = drv.Row;
                            if (lst.Contains(nRow["lastChangedType"].ToString()))
                            {
                                dtTable.ImportRow(nRow);
                            }
                            else
                            {
                                SetErrDataTable(nRow, "주문번호: [" + nRow[ORDER_ID_KEY].ToString() + "] 의 주문상태를 확인해주십시오.");
                            }
                        }
                    }
                    break;
                case 3:////11번가
                    if (dataGrid_11st.SelectedItems.Count > 0)
                    {
                        dtTable = m_dtTable_11st.Clone();
                        // Only rows whose ordPrdStat text equals one of these seven codes are
                        // accepted. Other rows are recorded as errors.
                        List<string> lst = new List<string> { "200", "201", "202", "301", "401", "501", "901" };

                        foreach (DataRowView drv in dataGrid_11st.SelectedItems)
                        {
                            DataRow nRow = drv.Row;
                            if (lst.Contains(nRow["ordPrdStat"].ToString()))
                            {
                                dtTable.ImportRow(nRow);
                            }
                            else
                            {
                                SetErrDataTable(nRow, "주문번호: [" + nRow[ORDER_ID_KEY].ToString() + "] 의 주문상태를 확인해주십시오.");
                            }
                        }
                    }
                    break;

                case 6:////쿠팡 배송지시/배송중/배송완료
                    // There is no status filter here because IsValidCheck has already refused the
                    // whole selection if any row is ACCEPT, so every selected row is copied.
                    dtTable = m_dtTable_Coupang.Clone();
                    ////배송중/배송완료처리
                    foreach (DataRowView drv in dataGrid_Coupang.SelectedItems)
                    {
                        DataRow nRow = drv.Row;
                        dtTable.ImportRow(nRow);
                    }

                    break;

                default:
                    break;
            }

            // A single rejected row stops the run. The error dialog lists every rejected order and
            // no import window opens, even when other rows were accepted.
            if (m_dtTable_Err != null && m_dtTable_Err.Rows.Count > 0)////메세지창
            {
                ShowErrDataTable("");
                return;
            }
            // The table is still null here when the selection was empty or the om code matched no
            // case.
            if (dtTable == null || dtTable.Rows.Count == 0)
            {
                MessageBox.Show("선택한 주문내역이 없습니다.", Properties.Resources.Str01055);
                return;
            }
            
            // The import window gets the accepted rows, the site key code, the om code and the
            // office code. The _11st key row is passed only for om code 3.
            odiw = new OMDeliveryImportWindow();
            odiw.Owner = this.Owner;
            odiw.m_dtTable = dtTable;
            odiw.i_OmKey = m_iSiteKeyCode;
            odiw.i_SiteCateKey = m_iSiteKeyOmCode;
            odiw.i_Ocode = siOcode;
            odiw.bIsSplit = bIsSplit;
            if (m_iSiteKeyOmCode == 3)
            {
                odiw.dr_11st_Key = dr_11st_Key;
            }
            // After a confirmed import, every table is queried again so the grid shows the new
            // states.
            if (odiw.ShowDialog() == true)
            {
                this.Cursor = Cursors.Wait;
                RefreshSheet_Main();
                this.Cursor = Cursors.Arrow;
            }
        }

        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            // Reads the ORDER_ID_KEY column, so the source row must belong to the active tab's
            // table. The id is stored as text in "midx".
            DataRow nRow = m_dtTable_Err.NewRow();
            nRow["midx"] = _nRow[ORDER_ID_KEY].ToString();
            nRow["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(nRow);
        }
        private void ShowErrDataTable(string _sMsg)
        {
            // Shows the collected error rows modally over the owner window, with _sMsg as the
            // total message.
            SLinkerErrDialog dialog = new SLinkerErrDialog(3);
            dialog.m_dtTable = m_dtTable_Err;
            dialog.m_TotalMsg = _sMsg;
            dialog.Owner = this.Owner;
            dialog.ShowDialog();
        }
        #endregion


        // ★★★★★★★★★★★★★★★★★★★★★★★★★★이벤트 함수★★★★★★★★★★★★★★★★★★★★★★★★

        private void chkInvoicePrint_Click(object sender, RoutedEventArgs e)
        {
            // Stores the nullable IsChecked as text; InitControls treats anything but "False" as
            // checked.
            m_cfgForm.SetValue("chkInvoicePrint", this.chkInvoicePrint.IsChecked.ToString());
        }

        #region 사업장 선택에 따른 Tab 켜짐


        /// <summary>
        /// 토탭 처리
        /// </summary>
        private void SetTabDock()
        {
            // All tabs are hidden and their keys cleared first, so only the markets found for the
            // selected office reappear.
            ClearTabDock();
            // Each row's omcode picks the tab to show, and its code becomes that tab's Tag, later
            // read as m_iSiteKeyCode.
            DataTable dtTable = OfficesTable.GetOmSiteKeyDataTable(int.Parse(cmbOfficeCategory.SelectedValue.ToString())).Copy();
            if (dtTable.Rows.Count > 0)
            {
                // Selection is set to -1 before the loop and to 0 after it, so SelectionChanged
                // fires for index 0 even if index 0 was already selected, and the site codes are
                // recomputed for the new office.
                myTabCtrl.SelectedIndex = -1;
                foreach (DataRow nRow in dtTable.Rows)
                {
                    switch (Int32.Parse(nRow["omcode"].ToString()))
                    {
                        case (int)J3Main.OMKey.CODE.NAVER:
                            TabNaver.Visibility = Visibility.Visible;
                            dckNaver.Visibility = Visibility.Visible;
                            TabNaver.Tag = nRow["code"].ToString();
                            break;

                        case (int)J3Main.OMKey.CODE.ELEVEN_ST:          //11번가
                            Tab11st.Visibility = Visibility.Visible;
                            dck11st.Visibility = Visibility.Visible;
                            Tab11st.Tag = nRow["code"].ToString();
                            // The _11st key row is loaded as soon as the tab is shown, so searches
                            // on that tab can use dr_11st_Key["key2"] directly.
                            dr_11st_Key = m_mod11stApi.Set11stKeyTable(Tab11st.Tag.ToString());
                            break;

                        case (int)J3Main.OMKey.CODE.COUPANG:
                            TabCoupang.Visibility = Visibility.Visible;
                            dckCoupang.Visibility = Visibility.Visible;
                            TabCoupang.Tag = nRow["code"].ToString();
                            break;

                        default:
                            break;
                    }
                }
                // When the office has no site key rows, every tab stays hidden and m_iSiteKeyCode
                // and m_iSiteKeyOmCode keep their previous values.
                myTabCtrl.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 도킹 초기화
        /// </summary>
        private void ClearTabDock()
        {
            // Resets the ESM tab too, and sets every Tag to an empty string, which
            // RefreshSheet_11st treats as a missing key.
            TabNaver.Visibility = Visibility.Collapsed;
            dckNaver.Visibility = Visibility.Collapsed;
            TabNaver.Tag = string.Empty;

            TabEsm.Visibility = Visibility.Collapsed;
            dckEsm.Visibility = Visibility.Collapsed;
            TabEsm.Tag = string.Empty;

            Tab11st.Visibility = Visibility.Collapsed;
            dck11st.Visibility = Visibility.Collapsed;
            Tab11st.Tag = string.Empty;
            dr_11st_Key = null;

            TabCoupang.Visibility = Visibility.Collapsed;
            dckCoupang.Visibility = Visibility.Collapsed;
            TabCoupang.Tag = string.Empty;
        }

        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The initial selection made while filling the combo is ignored, because InitControls
            // calls SetTabDock itself.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            SetTabDock();           
        }

        #endregion


        #region 도킹 그리드 처리

        private void dockFindSetting()
        {
            dockFindSetting_Naver();
            dockFindSetting_11st();
            dockFindSetting_Coupang();
        }
        private void dockFindSetting_Naver()
        {
            string _sH = string.Empty;
            // Height defaults to 95 pixels and the panel defaults to auto-hidden ("1").
            // Int32.Parse throws if a non-numeric height was saved.
            _sH = m_cfgForm.GetValue("lap_Naver", "95");
            lap_Naver.ItemHeight = new GridLength(Int32.Parse(_sH), GridUnitType.Pixel);
            m_NaverH = _sH;
            string _sHidden = m_cfgForm.GetValue("lap_Naver_Hidden", "1");
            if (_sHidden == "1") ////버튼을 안쓰는 경우 Hidden
                lap_Naver.AutoHidden = true;
            else
                lap_Naver.AutoHidden = false;
        }

        private void dockFindSetting_11st()
        {
            string _sH = string.Empty;
            // Same defaults and parsing as the _Naver panel, using the lap_11st keys.
            _sH = m_cfgForm.GetValue("lap_11st", "95");
            lap_11st.ItemHeight = new GridLength(Int32.Parse(_sH), GridUnitType.Pixel);
            m_11stH = _sH;
            string _sHidden = m_cfgForm.GetValue("lap_11st_Hidden", "1");
            if (_sHidden == "1") ////버튼을 안쓰는 경우 Hidden
                lap_11st.AutoHidden = true;
            else
                lap_11st.AutoHidden = false;
        }

        /// <summary>
        /// 11번가 [주문조회구분] 별 라디오버튼
        /// 주문번호별 검색일 때 라디오버튼 활성화
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbOrderStatus11st_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 16 is the last item, the order-number entry, and shows the radio group with
            // the date option checked. Any other status forces the date row visible and hides the
            // order number row.
            if (this.cmbOrderStatus11st.SelectedIndex == 16)
            {
                this.dplSearchGb.Visibility = Visibility.Visible;
                rdo11st_Date.IsChecked = true;
            }
            else
            {
                this.dplSearchGb.Visibility = Visibility.Collapsed;
                dplDate.Visibility = Visibility.Visible;
                dplOrderNo.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 11번가 [주문조회구분]=[주문번호별] 일 떄 라디오버튼
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdo11st_Click(object sender, RoutedEventArgs e)
        {
            // The date option shows the date range row. The other option shows the order number
            // box that RefreshSheet_11st reads.
            if (this.rdo11st_Date.IsChecked == true)
            {
                dplDate.Visibility = Visibility.Visible;
                dplOrderNo.Visibility = Visibility.Collapsed;
            }
            else
            {
                dplDate.Visibility = Visibility.Collapsed;
                dplOrderNo.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 마켓별 그리드 탭 전환시 이벤트 처리
        /// </summary>
        private void myTabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignored while the selection is cleared to -1, as SetTabDock does, or when nothing
            // was added.
            if (myTabCtrl.SelectedIndex < 0 || e.AddedItems.Count == 0)
                return;

            // SelectionChanged is a bubbling routed event, so combo boxes inside the tabs also
            // reach this handler. The TabItem cast and the Tag check skip those events.
            TabItem tabItem = e.AddedItems[0] as TabItem;
            if (tabItem == null || tabItem.Tag == null)
                return;

            // The Tag holds the site key code. The market om code is read from that site's info
            // with argument 2.
            m_iSiteKeyCode = GMod.ConvertToInt(tabItem.Tag.ToString());
            m_iSiteKeyOmCode = GMod.ConvertToInt(OmSiteKeyTable.GetSiteInfo(m_iSiteKeyCode, 2));

            // Height, order id column and paging button all follow the new om code before any
            // query runs.
            SetTabCtrlSize(m_iSiteKeyOmCode);
            SetOrderIdKey(m_iSiteKeyOmCode);
            SetAddSearchBtnVisible(m_iSiteKeyOmCode);
        }
        private void SetTabCtrlSize(int _iSiteKeyOmCode)
        {
            switch (_iSiteKeyOmCode)
            {
                case (int)OMKey.CODE.NAVER:
                    // The selected market's tab is 50 high and the others are 30. INTERPARK and
                    // unknown codes leave the heights unchanged.
                    TabNaver.Height = 50;
                    TabEsm.Height = 30;
                    Tab11st.Height = 30;
                    TabCoupang.Height = 30;
                    break;
                case (int)OMKey.CODE.ESM:
                    TabNaver.Height = 30;
                    TabEsm.Height = 50;
                    Tab11st.Height = 30;
                    TabCoupang.Height = 30;
                    break;
                case (int)OMKey.CODE.ELEVEN_ST:
                    TabNaver.Height = 30;
                    TabEsm.Height = 30;
                    Tab11st.Height = 50;
                    TabCoupang.Height = 30;
                    break;
                case (int)OMKey.CODE.COUPANG:
                    TabNaver.Height = 30;
                    TabEsm.Height = 30;
                    Tab11st.Height = 30;
                    TabCoupang.Height = 50;
                    break;
                case (int)OMKey.CODE.INTERPARK:
                default:
                    break;
            }
        }
        private void SetOrderIdKey(int _iSiteKeyOmCode)
        {
            switch (_iSiteKeyOmCode)
            {
                case (int)OMKey.CODE.NAVER:
                    // Column names of the order id in each market's result table, used when
                    // rejected rows are logged.
                    ORDER_ID_KEY = "o_orderId";
                    break;
                case (int)OMKey.CODE.ELEVEN_ST:
                    ORDER_ID_KEY = "ordNo";
                    break;
                case (int)OMKey.CODE.COUPANG:
                    ORDER_ID_KEY = "orderId";
                    break;
                case (int)OMKey.CODE.ESM:
                case (int)OMKey.CODE.INTERPARK:
                default:
                    break;
            }
        }
        private void SetAddSearchBtnVisible(int _iSiteKeyOmCode)
        {
            switch (_iSiteKeyOmCode)
            {
                case (int)OMKey.CODE.NAVER:
                    btnAddSearch.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case (int)OMKey.CODE.ESM:
                    btnAddSearch.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case (int)OMKey.CODE.ELEVEN_ST:
                    btnAddSearch.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case (int)OMKey.CODE.INTERPARK:
                    btnAddSearch.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case (int)OMKey.CODE.COUPANG:
                    // Only the _Coupang tab shows btnAddSearch, because only its query is paged
                    // through m_nextToken_coupang.
                    btnAddSearch.Visibility = System.Windows.Visibility.Visible;
                    break;
                default:
                    break;
            }
        }
        #endregion

        /// <summary>
        /// 배송(출고) 즉시 처리시 사전체크
        /// </summary>
        private bool IsValidCheck(int _iSiteKeyOmCode)
        {
            // Returns false after showing a message when no search has been done or nothing is
            // selected. ESM, INTERPARK and unknown codes pass without checks.
            switch (_iSiteKeyOmCode)
            {
                case (int)J3Main.OMKey.CODE.NAVER:
                    if (m_dtTable_Naver == null)
                    {
                        MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                        return false;
                    }
                    if (dataGrid_Naver.SelectedItems.Count == 0)
                    {
                        MessageBox.Show("[배송중/배송완료]를 처리할 주문자료가 없습니다.", Properties.Resources.Str01055);
                        return false;
                    }
                    break;

                case (int)J3Main.OMKey.CODE.ELEVEN_ST:
                    if (m_dtTable_11st == null)
                    {
                        MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                        return false;
                    }
                    if (dataGrid_11st.SelectedItems.Count == 0)
                    {
                        MessageBox.Show("[배송중/배송완료]를 처리할 주문자료가 없습니다.", Properties.Resources.Str01055);
                        return false;
                    }
                    break;

                case (int)J3Main.OMKey.CODE.COUPANG:
                    if (m_dtTable_Coupang == null)
                    {
                        MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                        return false;
                    }
                    if (dataGrid_Coupang.SelectedItems.Count == 0)
                    {
                        MessageBox.Show("[배송지시/배송중/배송완료]를 처리할 주문자료가 없습니다.", Properties.Resources.Str01055);
                        return false;
                    }
                    /////쿠팡상품을 송장처리시  낙장방지 : [쿠팡 제공]
                    ///// 결체완료 주문이 송장처리가 될 경우 상품준비중 상태로 변경되지않습니다.
                    ///// 결체완료 상태에 주문을 송장처리하고자 할 경우, 
                    ///// Coupang Open API getOrderSheetLists, getOrderSheetDetail 메서드에서 
                    ///// deliveryCompanyCode, invoiceNumber 값도 빈 값으로 전달됩니다.
                    ///// 입력값이 없으므로 상품준비중 상태로 수정되지 않은 것으로 판단됩니다.
                    for (int i = 0; i < dataGrid_Coupang.SelectedItems.Count; i++)
                    {
                        // Any selected row whose status is ACCEPT refuses the whole selection, so
                        // TransDelivery never copies such rows.
                        if ((dataGrid_Coupang.SelectedItems[i] as DataRowView).Row["status"].ToString() == "ACCEPT")/// 결제완료 상태 확인
                        {
                            MessageBox.Show("결제완료 상태의 주문은 송장업로드가 불가합니다.", Properties.Resources.Str01055);
                            return false;
                        }
                    }
                    break;

                case (int)J3Main.OMKey.CODE.ESM:
                case (int)J3Main.OMKey.CODE.INTERPARK:
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// 도킹창 그리드 높이 저장
        /// </summary>
        private void CloseDockSetting()
        {
            // Heights are saved as whole pixels, with the fraction dropped, together with a 1/0
            // hidden flag for three panels. The _Naver and _11st keys match those read at load.
            m_cfgForm.SetValue("lap_Naver", ((int)this.lap_Naver.ItemHeight.Value).ToString());
            m_cfgForm.SetValue("lap_Esm", ((int)this.lap_Esm.ItemHeight.Value).ToString());
            m_cfgForm.SetValue("lap_11st", ((int)this.lap_11st.ItemHeight.Value).ToString());
            if (this.lap_Naver.AutoHidden == true)
            {
                m_cfgForm.SetValue("lap_Naver_Hidden", "1");
            }
            else
            {
                m_cfgForm.SetValue("lap_Naver_Hidden", "0");
            }
            if (this.lap_Esm.AutoHidden == true)
            {
                m_cfgForm.SetValue("lap_Esm_Hidden", "1");
            }
            else
            {
                m_cfgForm.SetValue("lap_Esm_Hidden", "0");
            }
            if (this.lap_11st.AutoHidden == true)
            {
                m_cfgForm.SetValue("lap_11st_Hidden", "1");
            }
            else
            {
                m_cfgForm.SetValue("lap_11st_Hidden", "0");
            }
        }

        /// <summary>
        /// 도킹창 접힘/펼침에 따른 높이 저장
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lap_11st_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A height change is recorded only while the panel is not hidden.
            if (e.HeightChanged && !this.lap_11st.IsHidden)
            {
                m_11stH = e.NewSize.Height.ToString();
            }
        }

        private void lap_Naver_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged && !this.lap_Naver.IsHidden)
            {
                m_NaverH = e.NewSize.Height.ToString();
            }
        }

        private void btnHelp_Naver_Click(object sender, RoutedEventArgs e)
        {
            // Explains that the _Naver date filter applies to the last change date, not the order
            // date.
            MsgBox.ShowInformation("기준일자는 주문일자가 아닌 주문건에 대한 최종변경일입니다. ");
        }

        #region 쿠팡
        private void InitControls_Coupang()
        {
            // The range defaults to yesterday through today. The status list has no ALL item, so
            // one status is always sent.
            this.dtpCreateAt_Coupang.ToDay();
            this.dtpCreateAt_Coupang.SelectedDate1 = DateTime.Now.AddDays(-1);
            FillComboBoxUtil.Fill(this.cmbOrderStatus_Coupang, OmSiteKeyTable.GetFillComboBoxData_Code(6, 23), FillComboBoxUtil.TopItemType.NONE);
            this.cmbOrderStatus_Coupang.SelectedIndex = 1;////ACCEPT
        }

        /// <summary>
        /// 폼 쿠팡 그리드 컨트롤 초기화
        /// </summary>
        private void InitSpread_Coupang()
        {
            this.dataGrid_Coupang.SetMjStyle(m_cfgGrid, this, MjStyle.VIEW);
            // The status column's lookup items come from site key group 6, code 23, the same
            // source as the status filter.
            this.cmbOrderStatus2_Coupang.ItemsSource = OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 6, 23);

            // shippingPrice uses the configured amount decimal places.
            this.dataGrid_Coupang.SetColumnTypeNumber("shippingPrice", GVar.ConfigDB.OptAmtDecNum);
        }

        /// <summary>
        /// 온라인 정보 불러오기 시작해서는 도킹 윈도우 관리
        /// </summary>
        private void dockFindSetting_Coupang()
        {
            string _sH = string.Empty;
            // Same 95-pixel and auto-hidden defaults as the other panels, under the lap_Coupang
            // keys.
            _sH = m_cfgForm.GetValue("lap_Coupang", "95");
            lap_Coupang.ItemHeight = new GridLength(Int32.Parse(_sH), GridUnitType.Pixel);
            m_CoupangH = _sH;
            string _sHidden = m_cfgForm.GetValue("lap_Coupang_Hidden", "1");
            if (_sHidden == "1") ////버튼을 안쓰는 경우
                lap_Coupang.AutoHidden = true;
            else
                lap_Coupang.AutoHidden = false;
        }

        /// <summary>
        /// 쿠팡 dock 창 승인완료 종료
        /// 닫힘/펼침에 따른 높이 저장
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lap_Coupang_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged && !this.lap_Coupang.IsHidden)
            {
                m_CoupangH = e.NewSize.Height.ToString();
            }
        }

        /// <summary>
        /// 쿠팡 [주문조회구분]=[주문번호별] 일 떄 라디오버튼
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdoCoupang_Click(object sender, RoutedEventArgs e)
        {
            // Date search shows the date range and status rows. Order-number search shows only the
            // order number box.
            if (this.rdoDate_Coupang.IsChecked == true)
            {
                dplCoupangDate.Visibility = Visibility.Visible;
                dplCoupangOrdersheetStatus.Visibility = Visibility.Visible;
                dplCoupangOrderNo.Visibility = Visibility.Collapsed;
            }
            else
            {
                dplCoupangDate.Visibility = Visibility.Collapsed;
                dplCoupangOrdersheetStatus.Visibility = Visibility.Collapsed;
                dplCoupangOrderNo.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 쿠팡 주문정보가져오기 네이버:[9] InBound API - 발주서 생성일별 조회
        /// </summary>
        private void RefreshSheet_Coupang()
        {
            if (m_dtTable_Coupang != null)
                m_dtTable_Coupang.Dispose();

            WaitDialog waitDlg = new WaitDialog(this.Owner, "주문자료 조회중...");
            if (this.rdoDate_Coupang.IsChecked == true)
            {
                // Comparing the criteria with the last ones decides whether to continue the
                // previous paging or start over. Changing either date or the status clears the
                // token.
                string _sStatus = this.cmbOrderStatus_Coupang.SelectedValue.ToString();
                if (this.dtpCreateAt_Coupang.SelectedDate1.ToShortDateString() != lastFrom_coupang)
                {
                    lastFrom_coupang = this.dtpCreateAt_Coupang.SelectedDate1.ToShortDateString();
                    m_nextToken_coupang = "";
                }

                if (this.dtpCreateAt_Coupang.SelectedDate2.ToShortDateString() != lastTo_coupang)
                {
                    lastTo_coupang = this.dtpCreateAt_Coupang.SelectedDate2.ToShortDateString();
                    m_nextToken_coupang = "";
                }

                if (lastOrderState_coupang != _sStatus)
                {
                    lastOrderState_coupang = _sStatus;
                    m_nextToken_coupang = "";
                }

                bool _bIsNotCalled = false;
                // Records whether this run starts from the first page, which decides the message
                // shown when a page comes back empty.
                _bIsNotCalled = String.IsNullOrEmpty(m_nextToken_coupang);

                // Up to five pages are fetched per call. The first request always runs, and later
                // ones only while the API keeps returning a non-empty token. For example, if the
                // second call returns an empty token, the loop stops after two pages and
                // btnAddSearch_Click then reports that nothing more is left.
                int _iRepeatCount = 5; ////5회 루프를 통해 nextToken 여부에 따른 조회 처리
                try
                {
                    for (int i = 0; i < _iRepeatCount; ++i)
                    {
                        if (i > 0 && String.IsNullOrEmpty(m_nextToken_coupang))
                        {
                            break;
                        }
                        // The current token is sent, and the out parameter replaces it with the
                        // token for the following page.
                        DataTable _dtTable = m_modCoupangApi.OrderSheetsSearch(GVar.Db, true, m_iSiteKeyCode,
                                                                                this.dtpCreateAt_Coupang.SelectedDate1.ToShortDateString(), this.dtpCreateAt_Coupang.SelectedDate2.ToShortDateString(),
                                                                                _sStatus, m_nextToken_coupang, out m_nextToken_coupang);
                        // An empty page aborts the loop by throwing, and the catch below shows the
                        // message. A fresh search shows the no-rows text; a continued one shows
                        // that no more orders remain. Rows already collected in this run stay and
                        // are bound after the catch.
                        if (_dtTable == null || _dtTable.Rows.Count == 0)
                        {
                            if (_bIsNotCalled == true)
                            {
                                throw new Exception(Properties.Resources.MSG_ROWS_ZERO);
                            }
                            else
                            {
                                throw new Exception("추가 조회할 주문이 없습니다.");
                            }
                        }
                        else
                        {
                            // After RefreshSheet_Main the table is null, so the first page becomes
                            // the table itself.
                            if (m_dtTable_Coupang == null)
                            {
                                m_dtTable_Coupang = _dtTable;
                            }
                            else
                            {
                                // Later pages are copied row by row through ItemArray, which
                                // assumes every page has the same column order. From
                                // btnAddSearch_Click the field still references the rows on
                                // screen, so new pages are added below them.
                                for (int j = 0; j < _dtTable.Rows.Count; j++)
                                {
                                    DataRow nRow = m_dtTable_Coupang.NewRow();
                                    nRow.ItemArray = _dtTable.Rows[j].ItemArray;
                                    m_dtTable_Coupang.Rows.Add(nRow);
                                }
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    MsgBox.ShowInformation(ex.Message);
                    this.dataGrid_Coupang.View.Focus();
                }
            }
            else
            {
                string _sInvoceNo = txtOrderNo_Coupang.Text;
                // Order-number search is a single lookup without paging. It replaces the table and
                // leaves the token untouched.
                m_dtTable_Coupang = m_modCoupangApi.OrderSheetSearch(GVar.Db, true, m_iSiteKeyCode, _sInvoceNo);
                if (m_dtTable_Coupang == null || m_dtTable_Coupang.Rows.Count == 0)
                {
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
                    this.dataGrid_Coupang.View.Focus();
                }
            }
            // The grid is rebound in both modes, including after an exception or an empty result.
            dataGrid_Coupang.ItemsSource = m_dtTable_Coupang;
            waitDlg.Close();
        }

        private void btnAddSearch_Click(object sender, RoutedEventArgs e)
        {
            /// 21.07.26 INBOUND - 발주서 생성일별 조회 API 상품준비 상태를 제외하여 조회했을 시에만 마지막 페이지의 nextToken을 return하는 버그가 패치되었습니다.  
            if (string.IsNullOrEmpty(m_nextToken_coupang))
            {
                MsgBox.ShowInformation("추가 조회할 주문이 없습니다.");
                return;
            }

            // Calls RefreshSheet_Coupang directly instead of RefreshSheet_Main, so the token and
            // current rows are kept and up to five more pages are appended after them.
            RefreshSheet_Coupang();
        }
        #endregion
    }
}
