/*
 * Shows order lines that are still not fully shipped, per product, for either purchase orders
 * (BizMode.BUY) or sales orders (any other mode), and can hand those lines to a purchase-order
 * dialog. The constructor picks the master/detail table pair and loads the per-user form and grid
 * configs. On load, InitControls fills the combos, restores saved filter choices and styles the
 * grid through InitSpread. The query button and several handlers call RefreshSheet, which builds
 * one SQL string from the filters, loads the result into m_dtTable, fills current stock and adds
 * subtotal rows. ExportToBuyOrder reads that same m_dtTable, and filter choices are written back
 * to m_cfgForm as they change.
 */
#region [ 사용하는 네임스페이스 ]
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Documents;

using MjLib;
using DevExpress.Xpf.Charts;
using MjWpfForms;
using MjWpfControls;
using J3Main.Modules;
using J3Main.DbObject;
using DevExpress.Xpf.Grid;
using MjLib.DB;
#endregion

namespace J3Main
{
    /// <summary>
    /// 상품별 주문 현황
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class OrderProductBalanceReportUC : MdiChildCommon
    {
        /// <summary>
        /// Result of the last successful RefreshSheet. It is null until the first query, is bound
        /// to dataGrid1, and is read again by ExportToBuyOrder and edited by
        /// dataview_CellValueChanging.
        /// </summary>
        DataTable m_dtTable;
        /// <summary>
        /// Per-user form settings. They hold the saved date type, product groups, sort order,
        /// product-sum flag and the exclusion option that RefreshSheet reads at query time.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, keyed by the form config's ID, so this can only be created after
        /// m_cfgForm.
        /// </summary>
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// Set once in the constructor. It chooses the order tables, the title, the panel
        /// background and whether the auto-order features are hidden.
        /// </summary>
        private BizMode m_BizMode;
        /// <summary>
        /// Concatenated straight into the FROM clause. Only the two fixed names assigned in the
        /// constructor ever reach it.
        /// </summary>
        private String m_TableName_M;   // M테이블 구분
        private String m_TableName_D;   // D테이블 구분

        /// <summary>
        /// Customer search settings built in InitControls and given to fbCustomersBuy, so that
        /// search is limited to the login office and the current mode.
        /// </summary>
        private CustomersFindWindow.Params m_CustParams;
        #region 생성자.
        /// <summary>
        /// 생성자.
        /// </summary>
        /// <param name="_bizmode "></param>
        public OrderProductBalanceReportUC(BizMode _bizmode)
        {
            // InitializeComponent must run first because later steps set Title and read named
            // controls.
            InitializeComponent();
            m_BizMode = _bizmode;
            // The instance name comes from the mode, so a BUY screen and a sales screen have
            // different names.
            this.Name = this.m_BizMode.ToString();
            // Only BUY uses the purchase tables. Every other BizMode value falls to default and
            // reads the sales order tables.
            switch (m_BizMode = _bizmode)
            {
                case BizMode.BUY:
                    m_TableName_M = "buy_ord_m";
                    m_TableName_D = "buy_ord_d";
                    this.Title = J3Main.Properties.Resources.Str05551;
                    break;
                default:
                    m_TableName_M = "sale_ord_m";
                    m_TableName_D = "sale_ord_d";
                    this.Title = J3Main.Properties.Resources.Str05552;
                    break;
            }
            // The config key is the class name, not the mode, so the purchase and sales versions
            // of this screen share the same saved filter settings.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }
        #endregion

        #region 컨테이너 컨트롤 이벤트.

        #region 화면로드시.
        /// <summary>
        /// 폼로드시
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls returns false only when LoadedCommon fails. The form is then closed
            // before any further setup.
            if (InitControls() == false)
            {
                this.Close();
                return;
            }
        }
        #endregion

        #region 화면 종료시.
        /// <summary>
        /// 폼 종료시
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Form settings are saved through ClosingCommon first, then the grid stores its own
            // column layout.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }
        #endregion

        #region 단축키 처리
        /// <summary>
        /// F5, F7 and F8 act only when no modifier key is held, and they go through PerformClick so
        /// the same handlers and checks run as for a mouse click. F6 is matched but does nothing.
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        this.btnQuery.PerformClick();
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        this.btnPrint.PerformClick();
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        this.btnExcel.PerformClick();
                    break;
                case Key.F6:
                    break;
            }
        }
        #endregion

        #endregion

        #region 버튼클릭 이벤트들.

        #region 인쇄
        /// <summary>
        /// 인쇄하기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the print authority. Without it the user sees a notice and nothing is
            // printed.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false))
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068);
                return;
            }
            MjWpfControls.MjDataGridPrintContent printContent = new MjDataGridPrintContent();
            printContent.Header.Title = this.Title;
            printContent.Header.LeftText = GVar.LoginUser.OfficeName;
            string strWhere = "";

            // The header text starts with the date range and then adds each filter that has a
            // value, separated by commas. For example, a chosen customer and product give
            // "<period> d1 ~ d2, <customer> X, <product> Y )".
            strWhere = J3Main.Properties.Resources.Str04545 + " " + this.dtpDate.SelectedDate1.ToShortDateString() + " ~ " + this.dtpDate.SelectedDate2.ToShortDateString();
            if (this.fbCustomersBuy.Text != string.Empty)
                strWhere += ", " + J3Main.Properties.Resources.Str00032 + " " + this.fbCustomersBuy.Text;

            // Index 0 is the ALL item added when the combo is filled, so only a real category is
            // printed.
            if (this.cmbProductCategory.SelectedIndex > 0)
                strWhere += ", " + J3Main.Properties.Resources.Str05480 + " " + this.cmbProductCategory.Text;

            if (this.fbProduct.Text != string.Empty)
                strWhere += ", " + J3Main.Properties.Resources.Str00165 + " " + this.fbProduct.Text;

            if (this.fbEmployees_cust.Text != string.Empty)
                strWhere += ", " + J3Main.Properties.Resources.Str00239 + " " + this.fbEmployees_cust.Text;

            strWhere += " )";
            // The filter text is appended after the office name in the left header. LeftHeaderOnly
            // below leaves the right side empty.
            printContent.Header.LeftText += " " + strWhere;

            printContent.LeftHeaderOnly = true;     // 우측에 회사명 출력 안되게
            printContent.IsLandscape = true;        // 가로 모드로 출력 (Default 는 세로)
            this.dataGrid1.PrintDialog(printContent);
        }
        #endregion

        #region 엑셀내보내기
        /// <summary>
        /// 엑셀내보내기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }
        #endregion

        #region 조회.
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The grid is emptied before querying. If RefreshSheet then fails and returns early,
            // the grid stays empty rather than showing results from the earlier filter.
            if (dataGrid1.ItemsSource != null) dataGrid1.ItemsSource = null;
            RefreshSheet();
        }
        #endregion

        #region 폼닫기.
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region  공통검색박스처리
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            // The shared search box runs the same path as the query button, including the grid
            // reset.
            btnQuery.PerformClick();
        }
        #endregion

        #endregion

        #region 시트 초기화

        #region 폼 초기화
        /// <summary>
        /// 폼 초기화
        /// </summary>
        /// <returns></returns>
        private bool InitControls()
        {
            // LoadedCommon is the only step that can make initialization fail.
            if (this.LoadedCommon(m_cfgForm) == false) return false;

            // 콤보박스 채우기
            FillComboBoxUtil.Fill(this.cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, null);
            // Both group combos get a resource-text top item at index 0 and reselect the value
            // saved in the form config ("-1" when nothing is saved). RefreshSheet skips index 0,
            // so the top item means no group filter.
            FillComboBoxUtil.Fill(this.cmbProductGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), J3Main.Properties.Resources.Str02258, m_cfgForm.GetValue("상품별_주문잔량_상품그룹1", "-1"));
            FillComboBoxUtil.Fill(this.cmbProductGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), J3Main.Properties.Resources.Str02259, m_cfgForm.GetValue("상품별_주문잔량_상품그룹2", "-1"));

            // The grid style is set here, before the column hiding below, so the sum-mode and
            // mode-specific SetColumnHidden calls are applied to the styled grid.
            InitSpread();

            // 일자 구분
            var dateTypeList = new List<KeyValuePair<int, string>>();
            // Key 0 makes RefreshSheet filter on m.orddate. Any other index filters on
            // m.deliverydate.
            dateTypeList.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str00493));
            dateTypeList.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str00494));
            cmbDateType.ItemsSource = dateTypeList;
            // The saved index is parsed with int.Parse, so a non-numeric stored value throws here
            // during load.
            cmbDateType.SelectedIndex = int.Parse(m_cfgForm.GetValue("상품별_주문잔량_일자구분", "0").ToString());

            // 시작일을 해당 월의 1일로
            this.dtpDate.SelectedDate1 = this.dtpDate.SelectedDate1.AddDays(1 - this.dtpDate.SelectedDate1.Day);

            // The panel background is chosen from the mode, so purchase and sales screens look
            // different.
            ControlsUtil.SetDocumentPanelBackground(this.backPanel, m_BizMode, true);

            // The product-sum flag is restored from config. This decides both which columns are
            // visible now and which SQL shape RefreshSheet builds.
            chkProductSum.IsChecked = bool.Parse(m_cfgForm.GetValue("상품별집계보기", false.ToString()));

            // This mirrors chkProductSum_Click without the deliverydate handling. Keep the two
            // column lists in step, or the grid will differ between load and toggle.
            if (chkProductSum.IsChecked == true)
            {
                dataGrid1.SetColumnHidden("loadplace_min", true);
                dataGrid1.SetColumnHidden("price", true);
                dataGrid1.SetColumnHidden("residual_amount", true);
                dataGrid1.SetColumnHidden("orddate", true);

                // In sum mode the residual column gets a different header, because its value is
                // the total over all orders rather than a per-date remainder.
                this.dataGrid1.Columns["residual_qty"].Header = J3Main.Properties.Resources.Str05550;
            }
            else
            {
                dataGrid1.SetColumnHidden("loadplace_min", false);
                dataGrid1.SetColumnHidden("price", false);
                dataGrid1.SetColumnHidden("residual_amount", false);
                dataGrid1.SetColumnHidden("orddate", false);

                this.dataGrid1.Columns["residual_qty"].Header = J3Main.Properties.Resources.Str02317;
            }

            // 구매주문에서는 자동발주 기능 없애기
            if (this.m_BizMode == BizMode.BUY)
            {
                // Purchase orders cannot be turned into purchase orders, so the export button, the
                // stock and order-quantity columns and the row selector are all removed.
                btnExportToBuyOrder.Visibility = Visibility.Collapsed; 
                dataGrid1.SetColumnHidden("cur_qty", true);
                dataGrid1.SetColumnHidden("order_qty", true);

                this.dataview.ShowCheckBoxSelectorColumn = false;
            }

            // With the auto-order addon off, the export feature is hidden the same way for every
            // mode.
            if (GVar.ConfigDB.AddonAutoBuyOrder == false)
            {
                btnExportToBuyOrder.Visibility = Visibility.Collapsed;
                dataGrid1.SetColumnHidden("cur_qty", true);
                dataGrid1.SetColumnHidden("order_qty", true);

                this.dataview.ShowCheckBoxSelectorColumn = false;
            }
            else
            {
                // With the addon on, only the four listed database users keep the editable
                // order_qty column and the row selector, yet the export button stays visible for
                // everyone. ExportToBuyOrder and the two edit handlers test the same four names.
                if (GVar.Db.DbUser != "ralnonor" && GVar.Db.DbUser != "dalvalia" && GVar.Db.DbUser != "lorroza2020" && GVar.Db.DbUser != "norlalin2030")
                {
                    dataGrid1.SetColumnHidden("cur_qty", true);
                    dataGrid1.SetColumnHidden("order_qty", true);
                    this.dataview.ShowCheckBoxSelectorColumn = false;
                }
            }

            // 거래처 검색창 초기값 설정
            m_CustParams = new CustomersFindWindow.Params("");
            // Customer search is limited to the login office, allows several customers at once and
            // follows the current mode. A multi-selection comes back as ResultMutiCode.
            m_CustParams.Ocode = GVar.LoginUser.OfficeCode;
            m_CustParams.IsAllowMultiSelect = true;
            m_CustParams.BizMode = m_BizMode;
            this.fbCustomersBuy.Parms = m_CustParams;

            // 코파스 상품검색창
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", false.ToString())))
            {
                // The first PC setting wins over the second. With neither set, the full
                // ProductFindWindow is used. Every variant allows multi-select and hides the
                // multi-quantity view. fbProduct_GotFocus re-applies the same choice later.
                ProductDalvazoFindWindow.Params productDalvazoParams = new ProductDalvazoFindWindow.Params("");
                productDalvazoParams.IsAllowMultiSelect = true;
                productDalvazoParams.IsMultiQtyView = false;

                this.fbProduct.Parms = productDalvazoParams;
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", false.ToString())) == true)
            {
                ProductInformalFindWindow.Params productParams = new ProductInformalFindWindow.Params("");
                productParams.IsAllowMultiSelect = true;
                productParams.IsMultiQtyView = false;

                this.fbProduct.Parms = productParams;
            }
            else
            {
                ProductFindWindow.Params productParams1 = new ProductFindWindow.Params("");
                productParams1.IsAllowMultiSelect = true;
                productParams1.IsMultiQtyView = false;

                this.fbProduct.Parms = productParams1;

            }

            // 정렬 기준
            var sortlist = new List<KeyValuePair<int, string>>();
            // Indexes 0, 1 and 2 map to the three ORDER BY variants in RefreshSheet, sorting by
            // product code, by product name or by category code.
            sortlist.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str00081));
            sortlist.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str00086));
            sortlist.Add(new KeyValuePair<int, string>(2, J3Main.Properties.Resources.Str02102));
            cmbOrderBy.ItemsSource = sortlist;
            // int.Parse on the saved value throws if the stored sort index is not numeric.
            cmbOrderBy.SelectedIndex = int.Parse(m_cfgForm.GetValue("정렬기준", "0"));

            return true;
        }
        #endregion

        #region 그리드 초기화
        /// <summary>
        /// 그리드초기화
        /// </summary>
        private void InitSpread()
        {
            // pce_qty follows the box setting rather than a separate flag, because piece counts
            // only make sense next to boxes.
            dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

            // The multi-select style is what lets the listed users pick rows for ExportToBuyOrder.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.MULTI_SELECT, MjDataGrid.CustomSummaryType.None, true);

            // Box, bowl and piece counts always show zero decimals. The other numeric columns take
            // their decimal places from the database options.
            dataGrid1.SetColumnTypeNumber("box_qty", 0);
            dataGrid1.SetColumnTypeNumber("bowl_qty", 0);
            dataGrid1.SetColumnTypeNumber("pce_qty", 0);
            dataGrid1.SetColumnTypeNumber("residual_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("residual_amount", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptAmtDecNum);


            //footer TotalSummary 설정
            dataGrid1.AddTotalSummary("residual_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom);
            // Footer totals are registered as custom summaries, so the grid computes them rather
            // than using a built-in sum.
            dataGrid1.AddTotalSummary("price", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("residual_amount", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom);

            // order_qty is formatted like quantities because it starts as the residual quantity
            // and may be edited.
            dataGrid1.SetColumnTypeNumber("order_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("cur_qty", GVar.ConfigDB.OptQtyDecNum);


            // Headers for user_define1 through user_define10 come from database settings. An empty
            // name falls back to the resource text plus the number: an unnamed slot 3 gets the
            // resource text followed by "3".
            for (int i = 1; i <= 10; i++)
            {
                String gridHeaderName = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "");
                if (!gridHeaderName.Equals(string.Empty))
                {
                    this.dataGrid1.Columns["user_define" + i.ToString()].Header = gridHeaderName;
                }
                else
                {
                    this.dataGrid1.Columns["user_define" + i.ToString()].Header = J3Main.Properties.Resources.Str01794 + i.ToString();
                }
            }

            // 배송일자 컬럼 표시
            if (GVar.Db.DbUser == "nortano03030")
                dataGrid1.SetColumnHidden("deliverydate", false);

            // midx is shown only with this addon. RefreshSheet selects m.midx only in detail mode
            // with the same addon.
            if (GVar.ConfigDB.AddonGoldentr)
                dataGrid1.SetColumnHidden("midx", false);
            
        }
        #endregion

        #region 그리드(시트) Sheet 채우기
        /// <summary>
        /// 그리드(시트) Sheet 채우기
        /// </summary>
        private void RefreshSheet(bool isSkipMsgBox = false)
        {
            // The SQL is built in a fixed order: SELECT, FROM joins, WHERE filters, GROUP BY, a
            // HAVING clause in detail mode only, then ORDER BY. For each mode, the non-aggregated
            // SELECT columns must match the GROUP BY list, or the query will not group correctly.
            string strSQL = string.Empty;

            string p_IN_OUT_VIEW = string.Empty;

            // The date-type combo decides which master date column the period filter below applies
            // to.
            if (cmbDateType.SelectedIndex == 0)
            {
                p_IN_OUT_VIEW = "m.orddate";
            }
            else
            {
                p_IN_OUT_VIEW = "m.deliverydate";
            }

            // These product and category columns are selected in both modes and head both GROUP BY
            // lists.
            strSQL = " SELECT d.pcode, p.code1, p.prod_cate_code, pc1.name as prod_cate_lv0, p.prod_cate_code2, pc2.name as prod_cate_lv1, p.prod_cate_code3, pc3.name as prod_cate_lv2, p.pce_bcode1 as barcode, d.pname, d.pnorm";

            // Sum mode gives one row per product and category. The residual is total ordered minus
            // total shipped, with no date column.
            if (chkProductSum.IsChecked == true)
            {
                strSQL += ", SUM(d.qty) - SUM(d.out_tot_qty) as residual_qty";
                strSQL += ", SUM(d.box_qty) as box_qty, SUM(d.bowl_qty) as bowl_qty, SUM(d.pce_qty) as pce_qty";

                // 배송일자 컬럼
                if (GVar.Db.DbUser == "nortano03030")
                    strSQL += ", '' AS deliverydate";
            }
            else
            {
                // Detail mode groups by order date as well, with the residual per line, the
                // average price and amount = residual × average price. Example: lines of 10 and 5,
                // shipped 4 and 0, priced 100 and 120, give residual 11, average 110 and amount
                // 1210.
                strSQL += ", m.orddate, SUM(d.qty - d.out_tot_qty) as residual_qty, AVG(d.price) as price, (SUM(d.qty - d.out_tot_qty)) * AVG(d.price) as residual_amount";

                // loadplace comes from the office-specific product_d row and is grouped on in
                // detail mode only.
                strSQL += ", pd.loadplace AS loadplace_min";

                strSQL += ", SUM(d.box_qty) AS box_qty, SUM(d.bowl_qty) AS bowl_qty, SUM(d.pce_qty) AS pce_qty";

                // 배송일자 컬럼
                if (GVar.Db.DbUser == "nortano03030")
                    strSQL += ", m.deliverydate";
            }
            // packqty, tax_type and remarks are read by ExportToBuyOrder. bowlpackqty is selected
            // only with AddonBoxPrice, the same flag ExportToBuyOrder checks before reading it.
            strSQL += ", p.packqty, d.tax_type, d.remarks";
            if (GVar.ConfigDB.AddonBoxPrice)
                strSQL += ", p.bowlpackqty";

            strSQL += ", p.unit";

            // cur_qty is a numeric placeholder filled from stock after the query. order_qty starts
            // equal to the residual and is the value the listed users may edit and export.
            strSQL += ", 0.0 AS cur_qty, SUM(d.qty) - SUM(d.out_tot_qty) AS order_qty";
            strSQL += " , SUM(d.qty) as qty ";

            strSQL += ", p.code2, c2.comp_alias AS cust_buy_name, p.user_define1, p.user_define2, p.user_define3, p.user_define4";
            strSQL += ", p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";

            // midx is selected only when it is also added to the detail-mode GROUP BY below.
            if (chkProductSum.IsChecked == false && GVar.ConfigDB.AddonGoldentr)
            {
                strSQL += ", m.midx";
            }
           
            strSQL += " FROM";
            // The joins are nested in parentheses, with eight openings closed by the eight joins
            // that follow. Adding a join needs one more opening parenthesis here.
            strSQL += " ((((((((" + m_TableName_M + " as m";
            strSQL += " INNER JOIN " + m_TableName_D + " as d on (m.midx = d.midx))";
            strSQL += " INNER JOIN product_m as p on (p.code = d.pcode))";
            // product_d is inner-joined on the login office, so products with no row for this
            // office drop out of the report.
            strSQL += " INNER JOIN product_d as pd on (p.code = pd.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode + "))";
            // The three category joins are inner joins, so a product whose category codes have no
            // matching row is left out.
            strSQL += " INNER JOIN product_category as pc1 on (p.prod_cate_code = pc1.code))";        // 분류
            strSQL += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code))";      // 분류
            strSQL += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code))";      // 분류
            strSQL += " INNER JOIN customers as c on (m.ccode = c.code))";   // 거래처
            // This is a left join so that products with no purchase customer still appear, with an
            // empty cust_buy_name.
            strSQL += " LEFT JOIN customers AS c2 ON (pd.cust_buy_code_d = c2.code))";

            // Normally only this office's orders are read. With AddonUniqueSilver, other offices'
            // orders also count when their customer has custshare = 1.
            if (GVar.ConfigDB.AddonUniqueSilver == false)
            {
                strSQL += " WHERE m.ocode = " + GVar.LoginUser.OfficeCode;
            }
            else
            {
                strSQL += string.Format(" WHERE (m.ocode = {0} OR (m.ocode <> {0} AND c.custshare = 1))", GVar.LoginUser.OfficeCode);
            }

            // BETWEEN includes both ends of the period on the chosen date column.
            strSQL += string.Format(" AND {2} BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2, p_IN_OUT_VIEW);

            // A multi-selection result is appended right after m.ccode, so it must carry its own
            // operator. The single code is used only when there is no multi-selection.
            if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
            {
                if (fbCustomersBuy.Code != string.Empty && fbCustomersBuy.Code != null)
                {
                    strSQL += string.Format(" AND m.ccode = {0}", fbCustomersBuy.Code);
                }
            }
            else
            {
                strSQL += string.Format(" AND m.ccode {0}", fbCustomersBuy.ResultMutiCode);
            }
            // The customer-staff filter applies only when no customer is chosen in either form.
            if (fbCustomersBuy.Code == string.Empty)
            {
                if (fbCustomersBuy.ResultMutiCode == ""|| fbCustomersBuy.ResultMutiCode == null)
                if (fbEmployees_cust.Code != string.Empty)
                {
                    strSQL += " AND (c.charge_code = " + fbEmployees_cust.Code + " OR c.charge_code2 = " + fbEmployees_cust.Code + ")";
                }
            }

            // This limits which customers are visible. Under AddonMarsaYn, users without
            // total-customer authority see only customers whose primary charge is themselves.
            // Otherwise, users without the other-customer authority see customers where they are
            // primary or secondary charge.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                {
                    strSQL += " AND c.charge_code = " + GVar.LoginUser.UserCode;
                }
            }
            else
            {
                if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false) == false)
                {
                    strSQL += " AND (c.charge_code = " + GVar.LoginUser.UserCode;
                    strSQL += " OR c.charge_code2 = " + GVar.LoginUser.UserCode + ")";
                }
            }
            // This filters on the staff member recorded on the order master, not the customer's
            // staff.
            if (fbEmployees_ord.Code != string.Empty)
            {
                strSQL += " AND m.charge_code = " + fbEmployees_ord.Code;
            }
            // Product filter precedence is multi-selection first, then a single code, then name
            // and category filters. int.Parse throws if the single code is not numeric.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    strSQL += " AND d.pcode = " + fbProduct.Code;
                }
                else
                {
                    if (fbProduct.Text != string.Empty)
                        strSQL += " AND p.name LIKE '" + (fbProduct.Text ?? string.Empty).Replace("'", "''") + "'";
                    if (this.cmbProductCategory.SelectedIndex > 0)
                    {
                        // This is a prefix match on code2, so it keeps the selected category and
                        // every category whose code2 starts with it.
                        strSQL += " AND pc1.code2 LIKE '" + this.cmbProductCategory.SelectedValue?.ToString() + "%'";
                    }
                    if (this.cmbProductGroup1.SelectedIndex > 0)
                    {
                        strSQL += " AND pc2.code = " + this.cmbProductGroup1.SelectedValue?.ToString();
                    }
                    if (this.cmbProductGroup2.SelectedIndex > 0)
                    {
                        strSQL += " AND pc3.code = " + this.cmbProductGroup2.SelectedValue?.ToString();
                    }
                }
            }
            else
            {
                strSQL += string.Format(" AND d.pcode  {0} ", fbProduct.ResultMutiCode);
            }

            // When the option stored in the form config is true, lines with product code 1 are
            // excluded.
            bool IBProductExceptYN = false;
            if (bool.Parse(m_cfgForm.GetValue("상품별주문현황_임의상품제외", IBProductExceptYN.ToString())))
            {
                strSQL += " AND d.pcode <> 1 ";
            }

            // Each GROUP BY list repeats the matching SELECT columns. The pc1/pc2/pc3 codes are
            // added so the ORDER BY below can use them.
            if (chkProductSum.IsChecked == true)
            {
                strSQL += " GROUP BY d.pcode, p.code1, p.prod_cate_code, pc1.name, p.prod_cate_code2, pc2.name, p.prod_cate_code3, pc3.name, p.pce_bcode1, d.pname, d.pnorm";
                strSQL += ", pc1.code, pc2.code, pc3.code";
                strSQL += ", d.tax_type, d.remarks, p.packqty";
                if (GVar.ConfigDB.AddonBoxPrice)
                    strSQL += ", p.bowlpackqty";

                strSQL += ", p.code2, c2.comp_alias, p.user_define1, p.user_define2, p.user_define3, p.user_define4";
                strSQL += ", p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
            }
            else
            {
                strSQL += " GROUP BY d.pcode, p.code1, p.prod_cate_code, pc1.name, p.prod_cate_code2, pc2.name, p.prod_cate_code3, pc3.name, p.pce_bcode1, d.pname, d.pnorm, m.orddate";
                strSQL += ", pd.loadplace";
                strSQL += ", pc1.code, pc2.code, pc3.code";

                strSQL += ", d.tax_type, d.remarks, p.packqty";
                if (GVar.ConfigDB.AddonBoxPrice)
                    strSQL += ", p.bowlpackqty";

                strSQL += ", p.code2, c2.comp_alias, p.user_define1, p.user_define2, p.user_define3, p.user_define4";
                strSQL += ", p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";

                // 배송일자 컬럼
                if (GVar.Db.DbUser == "nortano03030")
                    strSQL += ", m.deliverydate";

                if (chkProductSum.IsChecked == false && GVar.ConfigDB.AddonGoldentr)
                {
                    strSQL += ", m.midx";
                }
            }

            // A sort index outside 0–2 adds no ORDER BY clause.
            if (chkProductSum.IsChecked == true)
            {
                if (this.cmbOrderBy.SelectedIndex == 0)
                {
                    strSQL += " ORDER BY d.pcode, pc1.code, pc2.code, pc3.code ";
                }
                else if (this.cmbOrderBy.SelectedIndex == 1)
                {
                    strSQL += " ORDER BY d.pname, pc1.code, pc2.code, pc3.code ";
                }
                else if (this.cmbOrderBy.SelectedIndex == 2)
                {
                    strSQL += " ORDER BY pc1.code2, pc2.code, pc3.code, d.pcode ";
                }
            }
            else
            {
                // Only detail mode drops rows with nothing left to ship. Sum mode keeps products
                // whose residual is zero or negative.
                strSQL += " HAVING SUM(d.qty - d.out_tot_qty) > 0";
                if (this.cmbOrderBy.SelectedIndex == 0)
                {
                    strSQL += " ORDER BY d.pcode, pc1.code, pc2.code, pc3.code, m.orddate ";
                }
                else if (this.cmbOrderBy.SelectedIndex == 1)
                {
                    strSQL += " ORDER BY d.pname, pc1.code, pc2.code, pc3.code, m.orddate ";
                }
                else if (this.cmbOrderBy.SelectedIndex == 2)
                {
                    strSQL += " ORDER BY pc1.code2, pc2.code, pc3.code, d.pcode, m.orddate ";
                }
            }


            // On failure the error is reported and the method returns. m_dtTable keeps the
            // previous result, while the grid was already emptied by btnQuery_Click.
            try
            {
                m_dtTable = GVar.Db.GetDataTable(strSQL, true);
            }
            catch (Exception err)
            {
                GMod.ExceptionCommon(err, true);
                return;
            }

            // An empty result still gets bound below, so the grid shows an empty table.
            if (m_dtTable.Rows.Count == 0)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
            }

            if (m_dtTable.Rows.Count > 0)
            {
                // 현재고별 처리
                string selectSQL = @"select ifnull(min(scode),'') as scode from office_x_storehouse where ocode = " + GVar.LoginUser.OfficeCode.ToString();

                // The lowest storehouse code for the login office is used, or an empty string when
                // the office has none.
                string p_Scode = GVar.Db.ExecuteScalar(selectSQL, false);

                // With stock sharing, quantities are summed over every office using that
                // storehouse. Otherwise only this office's stock rows count.
                if (GVar.ConfigDB.OptUseStockShare)
                {
                    selectSQL = "SELECT a.pcode, SUM(qty) AS qty";
                    selectSQL += " FROM stock_current AS a";
                    selectSQL += " WHERE";
                    selectSQL += " a.scode = " + p_Scode;
                    selectSQL += " GROUP BY a.pcode";
                }
                else
                {
                    selectSQL = "SELECT pcode, qty FROM stock_current WHERE ocode = " + GVar.LoginUser.OfficeCode + " AND scode = " + p_Scode;
                }

                // With no storehouse, the stock query is skipped and every cur_qty stays 0.
                DataTable currQty = string.IsNullOrEmpty(p_Scode) ? new DataTable() : GVar.Db.GetDataTable(selectSQL, true);

                if (currQty.Rows.Count > 0)
                {
                    foreach (DataRow dr in m_dtTable.Rows)
                    {
                        // Each report row is matched to stock by product code, and the first
                        // matching stock row's quantity is copied into cur_qty.
                        DataRow[] _tmpRows = currQty.Select(string.Format("pcode = {0}", dr["pcode"]));
                        if (_tmpRows.Length > 0)
                        {
                            if (dr["pcode"].ToString().Equals(_tmpRows[0]["pcode"].ToString()))
                            {
                                dr["cur_qty"] = _tmpRows[0]["qty"];
                            }
                        }
                    }
                }
            }

            // The table is bound only after cur_qty is filled, so the grid shows the stock values
            // at once.
            dataGrid1.ItemsSource = m_dtTable;
            dataGrid1.Focus();
            this.Cursor = Cursors.Arrow;

            if (m_dtTable.Rows.Count > 0)
            {
                // Subtotal rows per product are added only in detail mode, where one product can
                // span several dates. Box and bowl columns are totalled only when those units are
                // in use.
                if (this.chkProductSum.IsChecked != true)
                {
                    if (GVar.IsBoxUse == true && GVar.IsBowlUse == true)
                        dataGrid1.AddSubTotalRowSingleIndicate(m_dtTable, "pcode",
                            new string[] { "box_qty", "bowl_qty", "pce_qty", "residual_qty", "price", "residual_amount", "qty" },
                            J3Main.Properties.Resources.Str04549, "prod_cate_lv0");
                    else if (GVar.IsBoxUse == true && GVar.IsBowlUse == false)
                        dataGrid1.AddSubTotalRowSingleIndicate(m_dtTable, "pcode",
                            new string[] { "box_qty", "pce_qty", "residual_qty", "price", "residual_amount", "qty" },
                            J3Main.Properties.Resources.Str04549, "prod_cate_lv0");
                    else
                        dataGrid1.AddSubTotalRowSingleIndicate(m_dtTable, "pcode",
                            new string[] { "residual_qty", "price", "residual_amount", "qty" },
                            J3Main.Properties.Resources.Str04549, "prod_cate_lv0");
                }

                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC, false, 1000);
            }
        }
        #endregion

        #region GetSQL1
        private string GetSQL1(string sBaseField, string sCharge, string sLastMonth, string sDateTo, string sDateFrom, string sWHERE)
        {
            return string.Empty;
        }
        #endregion

        #region GetSQL2
        private string GetSQL2(string sCharge)
        {

            return string.Empty;

        }


        #endregion
        #endregion

        #region 콤보박스 이벤트

        #region 상품 분류
        /// <summary>
        /// cmbProductCategory_SelectionChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Filling the combo during setup raises a change with no removed items. That case is
            // ignored so no query runs before the form is ready.
            if (e.RemovedItems.Count == 0) return;
            RefreshSheet();
        }
        #endregion

        #region 사업장 선택
        /// <summary>
        /// cmbOffice_SelectionChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // As for the category combo, the first selection made while filling is ignored.
            if (e.RemovedItems.Count == 0) return;
            RefreshSheet();
        }

        #endregion

        #endregion

        #region 이벤트

        #region MdiChildCommon_ContentRendered

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // Authority is checked per class name and mode after the form renders. Without it the
            // form closes.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, this.m_BizMode.ToString(), AuthorityType.VIEW_OR_USE))
            {
                this.Close();
                return;
            }
            this.dtpDate.Focus();
        }

        #endregion

        #region  상품버튼클릭
        /// <summary>
        /// 상품버튼클릭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // The category popup is for search only. Its result is written into the category combo
            // before the query is rerun.
            ProductCategoryPopUpWindow popUp = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            popUp.Owner = this.Owner;
            if (popUp.ShowDialog() == true)
            {
                this.cmbProductCategory.SelectedValue = popUp.Code2_Sub_Result;
                RefreshSheet();
            }
        }
        #endregion

        #region 거래처담당

        private void fbEmployees_cust_AfterFind(object sender, bool succ)
        {

        }

        #endregion

        #region 작업자
        private void fbEmployees_ord_AfterFind(object sender, bool succ)
        {

        }
        #endregion

        #region cmbDateType_SelectionChanged

        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            // Only the choice is saved here. The new date type takes effect on the next query.
            m_cfgForm.SetValue("상품별_주문잔량_일자구분", this.cmbDateType.SelectedIndex.ToString()).ToString();
        }

        #endregion

        #region cmbProductGroup1_SelectionChanged

        private void cmbProductGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            // A null selection rewrites the value already saved, so the stored group stays
            // unchanged.
            if (this.cmbProductGroup1.SelectedValue != null)
            {
                m_cfgForm.SetValue("상품별_주문잔량_상품그룹1", this.cmbProductGroup1.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("상품별_주문잔량_상품그룹1", m_cfgForm.GetValue("상품별_주문잔량_상품그룹1", "-1"));
            }
        }

        #endregion

        #region cmbProductGroup2_SelectionChanged

        private void cmbProductGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            if (this.cmbProductGroup2.SelectedValue != null)
            {
                m_cfgForm.SetValue("상품별_주문잔량_상품그룹2", this.cmbProductGroup2.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("상품별_주문잔량_상품그룹2", m_cfgForm.GetValue("상품별_주문잔량_상품그룹2", "-1"));
            }
        }

        #endregion

        #region 상품
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // A new product choice empties the grid, so old rows are not taken as results for the
            // new filter.
            dataGrid1.ItemsSource = null;
        }
        #endregion

        #region 거래처
        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
        }
        #endregion
        #endregion

        #region btnExportToBuyOrder_Click
        /// <summary>
        /// btnExportToBuyOrder_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExportToBuyOrder_Click(object sender, RoutedEventArgs e)
        {
            ExportToBuyOrder();
        }
        #endregion

        #region 구매주문 내보내기.

        #region ExportToBuyOrder
        private bool ExportToBuyOrder()
        {
            // Export needs a prior query with at least one row.
            if (m_dtTable == null || m_dtTable.Rows.Count < 1)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04090);
                return false;
            }
            string confirmMSG = string.Empty;
            // Only the four listed users can export a subset of rows, so only they get a prompt
            // that depends on the selection.
            if (GVar.Db.DbUser == "ralnonor" || GVar.Db.DbUser == "dalvalia" || GVar.Db.DbUser == "lorroza2020" || GVar.Db.DbUser == "norlalin2030")
            {
                if (dataGrid1.SelectedItems.Count == 0)
                {
                    confirmMSG = J3Main.Properties.Resources.Str05581 + "\n\n";
                }
                else
                {
                    confirmMSG = "정말 선택된 자료에 대한 자동발주를 하시겠습니까?\n\n";
                }

            }
            else
            {
                confirmMSG = J3Main.Properties.Resources.Str05581 + "\n\n";
            }
            confirmMSG += J3Main.Properties.Resources.Str05582;

            if (MsgBox.ShowYesNo(confirmMSG, Properties.Resources.Str00301) == MessageBoxResult.No)
            {
                return false;
            }
            // The purchase order header uses the login office, with today as both the order date
            // and the delivery date.
            SaleOrderToBuyOrderDialog.BuyOrderMaster master = new SaleOrderToBuyOrderDialog.BuyOrderMaster();
            master.OfficeCode = GVar.LoginUser.OfficeCode;
            master.OrderDate = DateTime.Now;
            master.DlivDate = DateTime.Now;

            DataTable newTable = new DataTable();
            // By default every row of the last query is exported. tmpTable is an empty copy of the
            // schema, used to collect selected rows.
            newTable = m_dtTable.Copy();

            DataTable tmpTable = m_dtTable.Clone();

            if (GVar.Db.DbUser == "ralnonor" || GVar.Db.DbUser == "dalvalia" || GVar.Db.DbUser == "lorroza2020" || GVar.Db.DbUser == "norlalin2030")
            {
                // Selected rows are copied in. In detail mode, subtotal rows are skipped. If only
                // subtotal rows were selected, tmpTable stays empty and the whole table is
                // exported instead.
                if (dataGrid1.SelectedItems.Count > 0)
                {
                    foreach (DataRowView row in dataGrid1.SelectedItems)
                    {
                        if (this.chkProductSum.IsChecked == false)
                        {
                            if (!row.Row["isSubTotal"].ToString().Equals("1"))
                            {
                                tmpTable.Rows.Add(row.Row.ItemArray);
                            }
                        }
                        else
                        {
                            tmpTable.Rows.Add(row.Row.ItemArray);
                        }
                    }

                    if (tmpTable.Rows.Count > 0)
                    {
                        newTable = tmpTable.Copy();
                    }
                }
            }

            // Subtotal rows are removed before building items. For rows already accepted, Delete
            // only marks them, so the indexes stay stable until AcceptChanges removes them.
            for (int i = 0; i < newTable.Rows.Count; i++)
            {
                if (newTable.Columns.Contains("isSubTotal") == true)
                {
                    if (newTable.Rows[i]["isSubTotal"].ToString().Equals("1"))
                        newTable.Rows[i].Delete();
                }
            }
            newTable.AcceptChanges();


            // The array is sized after the removal, so each remaining row gets exactly one item.
            SaleOrderToBuyOrderDialog.BuyOrderItem[] items = new SaleOrderToBuyOrderDialog.BuyOrderItem[newTable.Rows.Count];

            int j = -1;

            foreach (DataRow dr in newTable.Rows)
            {
                j += 1;
                items[j] = new SaleOrderToBuyOrderDialog.BuyOrderItem();
                // The hard casts expect pcode as int and residual_qty as double, and they throw if
                // the column type differs.
                items[j].ProductCode = (int)dr["pcode"];
                items[j].ProductName = dr["pname"].ToString();
                items[j].ProductNorm = dr["pnorm"].ToString();
                if (GVar.Db.DbUser == "ralnonor" || GVar.Db.DbUser == "dalvalia" || GVar.Db.DbUser == "lorroza2020" || GVar.Db.DbUser == "norlalin2030")
                {
                    // The listed users export the possibly edited order_qty. Everyone else exports
                    // the residual quantity as queried.
                    items[j].Quantity = double.Parse(dr["order_qty"].ToString());
                }
                else
                {
                    items[j].Quantity = (double)dr["residual_qty"];
                }

                // Box and piece counts are passed only when box units are in use.
                if (GVar.IsBoxUse == true)
                {
                    items[j].BoxQty = double.Parse(dr["box_qty"].ToString());
                    items[j].PieceQty = double.Parse(dr["pce_qty"].ToString());
                }

                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    // These columns exist only when AddonBoxPrice added bowlpackqty to the SELECT.
                    items[j].PackQty = (int)dr["packqty"];
                    items[j].BowlPackQty = (int)dr["bowlpackqty"];
                }

                // tax_type is unboxed as sbyte before converting, so it must come back from the
                // database as that type.
                items[j].TaxType = (TaxType)(sbyte)dr["tax_type"];
                items[j].Remarks = dr["remarks"].ToString();
                // A missing or unreadable unit is ignored and leaves unit_det unset.
                try
                {
                    items[j].unit_det = dr["unit"].ToString();
                }
                catch (Exception)
                {

                }
            }

            // The dialog appends the items in APPEND_MODE. Cancelling it returns false with no
            // confirmation shown.
            if (new SaleOrderToBuyOrderDialog(master, items, m_cfgForm, SaleOrderToBuyOrderDialog.CreateModes.APPEND_MODE) { Owner = this.Owner }.ShowDialog() != true)
            {
                return false;
            }

            // The message reports how many rows were sent, after subtotal rows were removed.
            MsgBox.ShowInformation(string.Format(J3Main.Properties.Resources.Str04091, newTable.Rows.Count));
            return true;
        }

        #endregion

        #endregion

        /// <summary>
        /// Toggling sum mode changes the visible columns, saves the flag and reruns the query,
        /// because the two modes have different SQL columns and grouping.
        /// </summary>
        private void chkProductSum_Click(object sender, RoutedEventArgs e)
        {
            if (chkProductSum.IsChecked == true)
            {
                dataGrid1.SetColumnHidden("loadplace_min", true);
                dataGrid1.SetColumnHidden("price", true);
                dataGrid1.SetColumnHidden("residual_amount", true);
                dataGrid1.SetColumnHidden("orddate", true);

                // 배송일자 컬럼
                if (GVar.Db.DbUser == "nortano03030")
                    dataGrid1.SetColumnHidden("deliverydate", true);

                this.dataGrid1.Columns["residual_qty"].Header = J3Main.Properties.Resources.Str05550;
            }
            else
            {
                dataGrid1.SetColumnHidden("loadplace_min", false);
                dataGrid1.SetColumnHidden("price", false);
                dataGrid1.SetColumnHidden("residual_amount", false);
                dataGrid1.SetColumnHidden("orddate", false);

                // 배송일자 컬럼
                if (GVar.Db.DbUser == "nortano03030")
                    dataGrid1.SetColumnHidden("deliverydate", false);

                this.dataGrid1.Columns["residual_qty"].Header = J3Main.Properties.Resources.Str02317;
            }

            m_cfgForm.SetValue("상품별집계보기", this.chkProductSum.IsChecked.ToString());

            RefreshSheet(false);
        }

        #region 그리드 편집
        private void dataview_ShownEditor(object sender, EditorEventArgs e)
        {
            // In-grid editing behaviour applies only to the four users who can edit order_qty.
            if ((GVar.Db.DbUser != "ralnonor") && (GVar.Db.DbUser != "lorroza2020") && (GVar.Db.DbUser != "dalvalia") && (GVar.Db.DbUser != "norlalin2030")) return;

            // SelectAll is deferred through the dispatcher so it runs after the editor has
            // finished showing. Run immediately, it could have no effect.
            this.Dispatcher.BeginInvoke(new Action(delegate ()
            {

                e.Editor.SelectAll();
            }));

        }

        private void dataview_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            if ((GVar.Db.DbUser != "ralnonor") && (GVar.Db.DbUser != "lorroza2020") && (GVar.Db.DbUser != "dalvalia") && (GVar.Db.DbUser != "norlalin2030")) return;

            if (e.OldValue == e.Value) return;

            // The new value is written into the row straight away. AcceptChanges then clears
            // pending changes so the current item does not jump while the order quantity is being
            // edited.
            dataGrid1.SetCellValue(e.RowHandle, e.Column.FieldName, e.Value);
            m_dtTable.AcceptChanges();      // 주문잔량 수정시 CurrentItem 변경 오류 방지
        }
        #endregion

        private void dataGrid1_SelectionChanged(object sender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// On focus, the product finder parameters are brought back in line with the PC settings,
        /// using the same precedence as InitControls. The current type is recognised by the string
        /// its ToString returns for these nested Params classes.
        /// </summary>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", false.ToString())))      // 코파스 상품검색창
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductDalvazoFindWindow.Params productParams = new ProductDalvazoFindWindow.Params("");
                    productParams.IsAllowMultiSelect = true;
                    productParams.IsMultiQtyView = false;

                    this.fbProduct.Parms = productParams;
                }
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", false.ToString())) == false)
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductFindWindow.Params productParams = new ProductFindWindow.Params("");
                    productParams.IsAllowMultiSelect = true;
                    productParams.IsMultiQtyView = false;

                    this.fbProduct.Parms = productParams;
                }
            }
            else
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductInformalFindWindow.Params productParams = new ProductInformalFindWindow.Params("");
                    productParams.IsAllowMultiSelect = true;
                    productParams.IsMultiQtyView = false;

                    this.fbProduct.Parms = productParams;
                }
            }
            
        }

        /// <summary>
        /// The new sort order is saved, and the query button's click is raised so the same
        /// clear-and-refresh path runs.
        /// </summary>
        private void cmbOrderBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("정렬기준", this.cmbOrderBy.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The option window receives m_cfgForm itself. Anything it saves is read by
            // RefreshSheet on the next query.
            OrderProductOptionWindow popup = new OrderProductOptionWindow(m_cfgForm);
            popup.Owner = Window.GetWindow(this);
            popup.ShowDialog();
        }
    }
}
