/*
 * Shows a purchase or sales performance report screen whose mode is fixed at construction: BUY
 * reads the buy_m/buy_d tables, and any other mode reads sale_m/sale_d. The constructor loads a
 * per-mode user config and then the grid config tied to its ID. Loaded runs InitControls and
 * closes the screen if that fails, and Closing saves common state, a few column positions and the
 * layout of each of the twelve report grids. F5, F7 and F8 press the query, print and Excel
 * buttons. Print and Excel pick the grid from the selected tab index (0 to 10, with tab 7 split by
 * cmbGroupDetail). Print builds header text from the active filters, while Excel copies the grid
 * into dataGrid_copy before exporting.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.Modules;
using J3Main.UserControls;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// 매출실적/매입실적 UC
    /// </summary>
    public partial class BuySaleTypeReportUC : MdiChildCommon
    {
        #region Member Variables

        /// <summary>
        /// Set only in the constructor, paired with m_sFieldName: "payment"/"begin_arrear" in BUY
        /// mode and "receive"/"begin_recvbl" otherwise.
        /// </summary>
        private string m_sTableName2 = string.Empty;
        private string m_sFieldName = string.Empty;
        private GridLengthConverter m_glc = new GridLengthConverter();

        /// <summary>
        /// Public setter with a private getter, so other screens can raise this flag but only this
        /// class can read it.
        /// </summary>
        public bool m_isStockDailyCall { private get; set; } = false;      //2024.12.31 : 일자처리 호출되었는지

        /// <summary>
        /// 전체 재표시 컬럼 시각화를 위해 사용됨
        /// </summary>
        private int tempVisibleIndex = -1;

        /// <summary>
        /// 2023.06.08 : 재표출 시 조회조건 정렬
        /// </summary>
        private string m_sOrderRequest = string.Empty;
        #endregion

        // 2022.07.25 : 조회조건 별도 쿼리 처리
        private string m_sWhere = string.Empty;

        // 2023.09.16 : 거래처코드 또는 명 엔터처리
        private bool mIsSearchMainBuyer = true;

        // 콤보 값의 이름 (첫 커밋에 정의 없음, 쓰는 곳에서 정함)
        // 집계구분(cmbSumType1) Key: 0 기본형, 5 현장별은 조회 코드의 주석대로, 나머지는 Refresh_Sheet1의 case 순서대로.
        private enum BuySaleTypeSummaryMode { BASIC = 0, CUSTOMERWISE = 1, CATEGORYDAYWISE = 2, CUSTOMERAMOUNT = 3, DEPARTAMOUNT = 4, PROJECTWISE = 5, EMPLOYEEWISE = 6, UNITY = 7, CUSTOMERDAYWISE = 8 }
        // 반품구분(cmbReturn) 2: 반품만 (qty < 0)
        private enum BuyingSalesReportReturnType { Return = 2 }
        // 전표구분(cmbSlipType) 값 11: 매출
        private enum E_SaleType { SALE = 11 }
        // 담당자구분(CmbUserType) 5: 매장주문 사용 시 추가되는 항목
        private enum AccountType { EXTERNAL_USER = 5 }

        /// <summary>
        /// [알랄로 2022] 연도별 출고 컬럼(Y-2, Y-1, Y)의 머리글을 조회 시작일의 연도로 바꾼다 (StockSafeManageUC.SetYearGrid와 같은 방식).
        /// </summary>
        private void SetYearGrid()
        {
            // Only the year of the range start counts, so a range from 2022-11-01 to 2023-02-01
            // still labels the columns 2022, 2021 and 2020.
            int year = dtpDate.SelectedDate1.Year;
            // dataGrid5 and dataGrid11 share the same yearly quantity field names, so one loop
            // relabels both.
            foreach (MjDataGrid grid in new MjDataGrid[] { dataGrid5, dataGrid11 })
            {
                // i runs 0..2 and maps to fields year_0_qty_mt (start year), year_1_qty_mt (one
                // year earlier) and year_2_qty_mt (two years earlier).
                for (int i = 0; i <= 2; i++)
                {
                    // GetColumnByFieldName can return null when a grid lacks that field, and such
                    // a column is skipped rather than failing.
                    GridColumn col = grid.Columns.GetColumnByFieldName(string.Format("year_{0}_qty_mt", i));
                    // For a start year of 2022, i = 1 gives the header "2021년출고량".
                    if (col != null)
                        col.Header = string.Format("{0}년출고량", year - i);
                }
            }
        }

        /// <summary>
        /// [알랄로 2022] 연도 선택 콤보를 보인다.
        /// </summary>
        private void SetAllalorScreen()
        {
            // Only makes the year combo visible; nothing here hides it again.
            cmbYearAllalor.Visibility = Visibility.Visible;
        }

        #region Init & Loaded
        /// <summary>
        /// The mode decides the tables, the titles, the config key and the extra table/field names
        /// used by the rest of the screen.
        /// </summary>
        public BuySaleTypeReportUC(BizMode _bizmode)
        {
            // InitializeComponent must run first because the BUY branch below changes dataGrid8
            // column headers and cmbRecvPrn1 visibility.
            InitializeComponent();      // Main UI

            // Config - last values saving
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bizmode.ToString(), 1);
            // The grid config is keyed by the form config's ID, so it can only be loaded after
            // m_cfgForm is set on the previous line.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // The switch both stores the mode in m_bizMode and branches on it.
            switch (m_bizMode = _bizmode)
            {
                case BizMode.BUY:
                    m_TableName_M = "buy_m";
                    m_TableName_D = "buy_d";                    
                    // Only BUY mode relabels these four dataGrid8 price columns; SALE keeps the
                    // headers as defined in the UI.
                    dataGrid8.Columns["sale_price"].Header = Properties.Resources.Str00623;
                    dataGrid8.Columns["recv_price"].Header = Properties.Resources.Str01501;
                    dataGrid8.Columns["daysale_price"].Header = Properties.Resources.Str05458;
                    dataGrid8.Columns["dayrecv_price"].Header = Properties.Resources.Str05459;                    
                    this.Title = Properties.Resources.Str03547;
                    this.Name = BizMode.BUY.ToString();                                        
                    // Hidden rather than Collapsed, so the combo still keeps its layout space in
                    // BUY mode.
                    cmbRecvPrn1.Visibility = Visibility.Hidden;                    
                    m_sTableName2 = "payment";
                    m_sFieldName = "begin_arrear";
                    break;

                case BizMode.SALE:
                // Any mode other than BUY falls through to the SALE settings.
                default:
                    m_TableName_M = "sale_m";
                    m_TableName_D = "sale_d";
                    this.Title = Properties.Resources.Str02174;
                    this.Name = BizMode.SALE.ToString();
                    cmbRecvPrn1.Visibility = Visibility.Visible;                    
                    m_sTableName2 = "receive";
                    m_sFieldName = "begin_recvbl";
                    break;
            }

            m_bRefresh = false;
        }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls returning false closes the screen, yet m_isLoadCombo is still set
            // afterwards.
            if (!InitControls())
                this.Close();

            m_isLoadCombo = true;
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Common closing work with the form config runs before the grid-specific saves below.
            ClosingCommon(m_cfgForm);

            //상품별매출: 제품군1 숨김 시 그리드레이아웃 저장안되므로 체크박스별 저장
            if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == 0) {                
                // A column's index is written only while it is visible, so a hidden column keeps
                // the last value saved for it.
                if (col_prod_cate_name2.Visible) m_cfgGrid.SetValue("prod_cate_name2_idx", col_prod_cate_name2.VisibleIndex.ToString());
                if (col_prod_cate_name3.Visible) m_cfgGrid.SetValue("prod_cate_name3_idx", col_prod_cate_name3.VisibleIndex.ToString());
                if (col_baseprice_1.Visible) m_cfgGrid.SetValue("baseprice1_idx", col_baseprice_1.VisibleIndex.ToString());
            }

            // Each report grid saves its own layout, whichever tab is active.
            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
            dataGrid3.MjSaveLayout();
            dataGrid4.MjSaveLayout();
            dataGrid5.MjSaveLayout();
            dataGrid6.MjSaveLayout();
            dataGrid7.MjSaveLayout();
            dataGrid8.MjSaveLayout();
            dataGrid9.MjSaveLayout();
            dataGrid10.MjSaveLayout();
            dataGrid11.MjSaveLayout();
            dataGrid12.MjSaveLayout();
        }

        /// <summary>
        /// 단축키 설정
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Every shortcut below acts only when no modifier key is held, so Ctrl+F5 or Shift+F7
            // do nothing here.
            switch (e.Key)
            {
                case System.Windows.Input.Key.F5:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                    }
                    break;
                
                case System.Windows.Input.Key.F7:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                    }
                    break;

                case System.Windows.Input.Key.F8:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                    }
                    break;

                case System.Windows.Input.Key.F6:
                    // F6 also needs the AddonMarsaYn setting to be true; otherwise the key is
                    // ignored.
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None && GVar.ConfigDB.AddonMarsaYn == true)
                    {
                        Move_Opposite();
                    }
                    break;
            }
        }

        #endregion

        #region Events
        
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Without print permission a message is shown and nothing is printed.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true)) {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            // 인쇄 시 그룹조건 표시하기
            MjDataGridPrintContent _MjDataGridPrintContent = new MjDataGridPrintContent();
            // The customer category text and the count of customer category combos that have a
            // selection.
            string _customtext = string.Empty;
            int _customcount = 0;

            // Index 0 of each category combo counts as no selection.
            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                _customtext = Properties.Resources.Str05090 + " " + cmbCustomerCategory.Text + " )";
                _customcount++;
            }

            if (cmbCustomerCategory2.SelectedIndex > 0)
            {
                _customtext = Properties.Resources.Str05090 + " " + cmbCustomerCategory2.Text + " )";
                _customcount++;
            }

            if (cmbCustomerCategory3.SelectedIndex > 0)
            {
                _customtext = Properties.Resources.Str05090 + " " + cmbCustomerCategory3.Text + " )";
                _customcount++;
            }

            // The category text appears only when exactly one of the three category combos is set.
            // With two or three set, the text is cleared, so no single category is implied.
            if (_customcount != 1)
                _customtext = string.Empty;

            _MjDataGridPrintContent.Header.Title = Title;
            //2024.12.06 : 제조사분리요청으로 추가
            if (GVar.Db.DbUser == "user001") {
                switch (cmbProdVat.SelectedIndex) {
                    case 1: _MjDataGridPrintContent.Header.Title += "(면세)"; break;
                    case 2: _MjDataGridPrintContent.Header.Title += "(과세)"; break;
                    case 3: _MjDataGridPrintContent.Header.Title += "(영세)"; break;
                }
            }
            string sOfficeName;

            // Uses the chosen office if one is selected; at index 0 or with no selection it falls
            // back to the logged-in user's office.
            if (cmbOffice.SelectedIndex > 0)
            {
                // Keeps only the text after the first "]", so "[01] Main" becomes "Main". A "]" at
                // position 0 fails the > 0 test, and then the whole text is used.
                if (cmbOffice.Text.ToString().IndexOf("]") > 0)
                    sOfficeName = cmbOffice.Text.ToString().Substring(cmbOffice.Text.ToString().IndexOf("]") + 1).Trim();
                else
                    sOfficeName = cmbOffice.Text.ToString();
            }
            else
            {
                sOfficeName = GVar.LoginUser.OfficeName;
            }

            _MjDataGridPrintContent.Header.LeftText = sOfficeName + _customtext;

            // Tab 7 in the detail grouping (cmbGroupDetail index 1) prints dataGrid8 with its own
            // header (product category instead of customer) and without width fitting, then
            // returns before the wait cursor is set.
            if (myTabCtrl.SelectedIndex == 7 && cmbGroupDetail.SelectedIndex == 1) {
                //상품별매출
                string s1 = string.Empty;
                s1 = Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString();
                if (cmbProductCategory.SelectedIndex > 0) {
                    s1 = s1 + Properties.Resources.Str05480 + " " + cmbProductCategory.Text + " )";
                } else {
                    s1 = s1 + " )";
                }
                _MjDataGridPrintContent.Header.CenterText = s1;
                _MjDataGridPrintContent.IsLandscape = true;                
                dataGrid8.PrintDialog(_MjDataGridPrintContent, false, null, true);
                return;
            }

            // Shared start of the centre header: a label and the date range, to which each tab
            // appends its filters before a closing ")" is added.
            string sHeader = Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString()
                            + " ~ " + dtpDate.SelectedDate2.ToShortDateString();

            _MjDataGridPrintContent.IsLandscape = true;
            bool isWidthFit = true;

            // The wait cursor is set here and restored only after the switch finishes.
            this.Cursor = System.Windows.Input.Cursors.Wait;

            switch (myTabCtrl.SelectedIndex)
            {
                case 0:
                    if (fbEmployees.Code != string.Empty) sHeader += Properties.Resources.Str05454 + fbEmployees.Text;
                    if (cmbStoreHouses.SelectedIndex > 0) sHeader += Properties.Resources.Str05559 + cmbStoreHouses.Text;

                    _MjDataGridPrintContent.Header.CenterText = sHeader + ")";
                    dataGrid1.PrintDialog(_MjDataGridPrintContent, isWidthFit, null, true);
                    break;

                // Tabs 1 to 4 add the customer and its project when a customer is chosen; the
                // employee is added only if no customer is set.
                case 1:
                    if (fbCustomers.Code != string.Empty)
                    {
                        sHeader += Properties.Resources.Str05450 + fbCustomers.Text;

                        if (fbProject.Code != string.Empty)
                            sHeader += "(" + fbProject.Text + ")";
                    }
                    else if (fbEmployees.Code != string.Empty)
                    {
                        sHeader += Properties.Resources.Str05454 + fbEmployees.Text;
                    }

                    if (cmbStoreHouses.SelectedIndex > 0) sHeader += Properties.Resources.Str05559 + cmbStoreHouses.Text;

                    _MjDataGridPrintContent.Header.CenterText = sHeader + ")";
                    dataGrid2.PrintDialog(_MjDataGridPrintContent, isWidthFit, null, true);
                    break;

                case 2:
                    if (fbCustomers.Code != string.Empty)
                    {
                        sHeader += Properties.Resources.Str05450 + fbCustomers.Text;

                        if (fbProject.Code != string.Empty)
                            sHeader += "(" + fbProject.Text + ")";
                    }
                    else if (fbEmployees.Code != string.Empty)
                    {
                        sHeader += Properties.Resources.Str05454 + fbEmployees.Text;
                    }

                    // Tabs 2 to 4 also add the chosen product to the header, which tab 1 does not.
                    if (fbProduct.Code != string.Empty) sHeader += Properties.Resources.Str00165 + fbProduct.Text;
                    if (cmbStoreHouses.SelectedIndex > 0) sHeader += Properties.Resources.Str05559 + cmbStoreHouses.Text;

                    _MjDataGridPrintContent.Header.CenterText = sHeader + ")";
                    dataGrid3.PrintDialog(_MjDataGridPrintContent, isWidthFit, null, true);
                    break;

                case 3:
                    if (fbCustomers.Code != string.Empty)
                    {
                        sHeader += Properties.Resources.Str05450 + fbCustomers.Text;

                        if (fbProject.Code != string.Empty)
                            sHeader += "(" + fbProject.Text + ")";
                    }
                    else if (fbEmployees.Code != string.Empty)
                    {
                        sHeader += Properties.Resources.Str05454 + fbEmployees.Text;
                    }

                    if (fbProduct.Code != string.Empty) sHeader += Properties.Resources.Str00165 + fbProduct.Text;
                    if (cmbStoreHouses.SelectedIndex > 0) sHeader += Properties.Resources.Str05559 + cmbStoreHouses.Text;

                    _MjDataGridPrintContent.Header.CenterText = sHeader + ")";
                    dataGrid4.PrintDialog(_MjDataGridPrintContent, isWidthFit, null, true);
                    break;

                case 4:
                    if (fbCustomers.Code != string.Empty)
                    {
                        sHeader += Properties.Resources.Str05450 + fbCustomers.Text;

                        if (fbProject.Code != string.Empty)
                            sHeader += "(" + fbProject.Text + ")";
                    }
                    else if (fbEmployees.Code != string.Empty)
                    {
                        sHeader += Properties.Resources.Str05454 + fbEmployees.Text;
                    }

                    if (fbProduct.Code != string.Empty) sHeader += Properties.Resources.Str00165 + fbProduct.Text;
                    if (cmbStoreHouses.SelectedIndex > 0) sHeader += Properties.Resources.Str05559 + cmbStoreHouses.Text;

                    _MjDataGridPrintContent.Header.CenterText = sHeader + ")";
                    dataGrid5.PrintDialog(_MjDataGridPrintContent, isWidthFit, null, true);
                    break;

                // Tab 5 prints dataGrid12 with no centre header text, so the date range is not
                // printed.
                case 5:
                    dataGrid12.PrintDialog(_MjDataGridPrintContent, isWidthFit, null, true);
                    break;

                case 6:
                    if (fbCustomers.Code != string.Empty)
                    {
                        sHeader += Properties.Resources.Str05450 + fbCustomers.Text;
                    }
                    else if (fbEmployees.Code != string.Empty)
                    {
                        sHeader += Properties.Resources.Str05454 + fbEmployees.Text;
                    }

                    if (cmbStoreHouses.SelectedIndex > 0) sHeader += Properties.Resources.Str05559 + cmbStoreHouses.Text;

                    _MjDataGridPrintContent.Header.CenterText = sHeader + ")";
                    dataGrid6.PrintDialog(_MjDataGridPrintContent, isWidthFit, null, true);
                    break;

                case 7:
                    if (fbCustomers.Code != string.Empty)
                        sHeader += Properties.Resources.Str05450 + fbCustomers.Text;

                    _MjDataGridPrintContent.Header.CenterText = sHeader + ")";
                    // cmbGroupDetail index 1 already returned above, so this else branch is
                    // reached only for any index other than 0 or 1.
                    if (cmbGroupDetail.SelectedIndex == 0)
                    {
                        dataGrid7.PrintDialog(_MjDataGridPrintContent, isWidthFit, null, true);
                    }
                    else
                    {
                        dataGrid8.PrintDialog(_MjDataGridPrintContent, isWidthFit, null, true);
                    }
                    break;

                case 8:
                    if (fbCustomers.Code != string.Empty)
                        sHeader += Properties.Resources.Str05450 + fbCustomers.Text;

                    _MjDataGridPrintContent.Header.CenterText = sHeader + ")";
                    dataGrid9.PrintDialog(_MjDataGridPrintContent, isWidthFit, null, true);
                    break;

                case 9:
                    if (fbCustomers.Code != string.Empty)
                        sHeader += Properties.Resources.Str05450 + fbCustomers.Text;

                    _MjDataGridPrintContent.Header.CenterText = sHeader + ")";
                    dataGrid10.PrintDialog(_MjDataGridPrintContent, isWidthFit, null, true);
                    break;

                case 10:
                    if (fbCustomers.Code != string.Empty)
                        sHeader += Properties.Resources.Str05450 + fbCustomers.Text;

                    _MjDataGridPrintContent.Header.CenterText = sHeader + ")";
                    dataGrid11.PrintDialog(_MjDataGridPrintContent, isWidthFit, null, true);
                    break;
            }

            // Restores the normal cursor after every path through the switch, including a tab
            // index that matches no case.
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Each tab's grid is copied into dataGrid_copy, and that copy is what gets exported.
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            //병합저장이 안되므로, 엑셀저장전 그리드 초기화
            dataGrid_copy.ClearSorting();
            // Sorting, rows, totals, columns and format conditions are all reset so that nothing
            // from an earlier export carries into this one.
            dataGrid_copy.ItemsSource = null;
            dataGrid_copy.TotalSummary.Clear();
            dataGrid_copy.Columns.Clear();
            (dataGrid_copy.View as TableView).FormatConditions.Clear();

            switch (myTabCtrl.SelectedIndex)
            {
                case 0:
                    // On tab 0 the text profit-rate column is shown in place of the numeric one
                    // for the export, then swapped back.
                    bool isprofit = false;
                    if (col_profitrate_1.Visible) {
                        col_profitrate_string_1.Visible = true;
                        // Taking the numeric column's index pushes that column one place right: at
                        // index 5 the text column gets 5 and the numeric column moves to 6.
                        col_profitrate_string_1.VisibleIndex = col_profitrate_1.VisibleIndex;
                        isprofit = true;
                    }
                    
                    Copy_excel(dataGrid1);

                    // Hides the numeric profitrate column in the copy and returns the original
                    // column to the text column's position (5 in the example) before hiding the
                    // text column again.
                    if (isprofit == true) {
                        dataGrid_copy.Columns["profitrate"].Visible = false;
                        col_profitrate_1.VisibleIndex = col_profitrate_string_1.VisibleIndex;
                        col_profitrate_string_1.Visible = false;
                        isprofit = false;
                    }                    
                    // Whether subtotal rows keep their colour in the exported file follows
                    // m_bSubTotalExportToXlsx.
                    GMod.ExportToExcel(dataGrid_copy, false, _isAllowSubTotalColor: m_bSubTotalExportToXlsx);
                    break;
                case 1:
                    Copy_excel(dataGrid2);
                    GMod.ExportToExcel(dataGrid_copy, false, _isAllowSubTotalColor: m_bSubTotalExportToXlsx);
                    break;
                case 2:
                    Copy_excel(dataGrid3);
                    GMod.ExportToExcel(dataGrid_copy, false, _isAllowSubTotalColor: m_bSubTotalExportToXlsx);
                    break;
                case 3:
                    Copy_excel(dataGrid4);
                    GMod.ExportToExcel(dataGrid_copy, false, _isAllowSubTotalColor: m_bSubTotalExportToXlsx);
                    break;
                case 4:
                    Copy_excel(dataGrid5);
                    GMod.ExportToExcel(dataGrid_copy, false, _isAllowSubTotalColor: m_bSubTotalExportToXlsx);
                    break;

                case 5:
                    Copy_excel(dataGrid12);
                    GMod.ExportToExcel(dataGrid_copy, false, _isAllowSubTotalColor: m_bSubTotalExportToXlsx);
                    break;

                case 6:
                    Copy_excel(dataGrid6);
                    GMod.ExportToExcel(dataGrid_copy, false, _isAllowSubTotalColor: m_bSubTotalExportToXlsx);
                    break;

                case 7:
                    // Same split as printing: index 0 exports dataGrid7 and any other index
                    // exports dataGrid8.
                    if (cmbGroupDetail.SelectedIndex == 0) {
                        Copy_excel(dataGrid7);
                        GMod.ExportToExcel(dataGrid_copy, false, _isAllowSubTotalColor: m_bSubTotalExportToXlsx);
                    } else {
                        Copy_excel(dataGrid8);
                        GMod.ExportToExcel(dataGrid_copy, false, _isAllowSubTotalColor: m_bSubTotalExportToXlsx);
                    }
                    break;

                case 8:
                    Copy_excel(dataGrid9);
                    GMod.ExportToExcel(dataGrid_copy, false, _isAllowSubTotalColor: m_bSubTotalExportToXlsx);
                    break;

                case 9:
                    Copy_excel(dataGrid10);
                    GMod.ExportToExcel(dataGrid_copy, false, _isAllowSubTotalColor: m_bSubTotalExportToXlsx);
                    break;

                case 10:
                    // Tab 10 exports dataGrid11, one of the two grids whose year column headers
                    // SetYearGrid relabels.
                    Copy_excel(dataGrid11);
                    GMod.ExportToExcel(dataGrid_copy, false, _isAllowSubTotalColor: m_bSubTotalExportToXlsx);
                    break;

            }

        }

        #endregion

    }
}
