/*
 * Lists sales order detail lines for the logged-in office, joined with customer, product,
 * employee, category and stock data, in a grid that can be printed or exported to Excel. The
 * Loaded handler builds the filter controls from saved user settings, ContentRendered checks view
 * permission and runs the first query, and every later query goes through RefreshSheet, which
 * builds one SQL string from the filters and binds the result. The unbound status columns are
 * computed per row from the loaded quantities. Filter choices are written back to the form
 * configuration as they change or when the form closes.
 */
using System;
using System.Windows;
using System.Data.Common;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using MjLib;

using J3Main.Modules;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// WmsSaleOrderOutManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class WmsSaleOrderOutManageUC : MdiChildCommon
    {
        /// <summary>
        /// Sub-detail table name, set in the constructor.
        /// </summary>
        private string m_TableName_Sub = string.Empty;

        /// <summary>
        /// Last query result bound to the grid; RefreshSheet resets it to null before every query
        /// and replaces it on success.
        /// </summary>
        System.Data.DataTable m_dtTable = null;

        /// <summary>
        /// Sales mode, passed to the table objects, customer search parameters and panel background
        /// so they all work on the sale side.
        /// </summary>
        private BizMode m_BizMode;
        private string m_TableName_M;
        private string m_TableName_D;

        /// <summary>
        /// Per-form settings store, read in InitControls and the selection handlers and written on
        /// close; it is created in the constructor because both Loaded and Closing depend on it.
        /// </summary>
        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;

        /// <summary>
        /// Project search parameters, created only when the project add-on is enabled, and reused
        /// by fbCustomersBuy_AfterFind under the same condition.
        /// </summary>
        private ProjectFindWindow.Params m_parm = null;
        private CustomersFindWindow.Params m_CustParams = null;

        SaleOrderMstTable m_dbMst = null;
        SaleOrderDetTable m_dbDet = null;

        /// <summary>
        /// The three out-type checkboxes, assigned in InitControls; index i is the suffix of the
        /// setting key, so chkOutType1 is saved as "chkOutType0".
        /// </summary>
        CheckBox[] m_chkOutTypes = null;

        /// <summary>
        /// Fixes the form to sales mode and the sale_ord_* tables, then loads the settings, with
        /// the grid settings keyed on the form settings ID.
        /// </summary>
        public WmsSaleOrderOutManageUC()
        {
            InitializeComponent();
            m_BizMode = BizMode.SALE;
            m_TableName_M = "sale_ord_m";
            m_TableName_D = "sale_ord_d";

            m_TableName_Sub = "sale_ord_sd";

            m_dbMst = new SaleOrderMstTable(GVar.Db, m_BizMode);
            m_dbDet = new SaleOrderDetTable(GVar.Db, m_BizMode, BelnenorMakeType.BASIC);

            // 내 컴퓨터의 user.config에서 설정 정보를 가져옴(폼전용)
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // 내 컴퓨터의 user.config에서 그리드 설정 정보를 가져옴
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        /// <summary>
        /// Closes the form when initialization fails, for example when LoadedCommon rejects the
        /// form.
        /// </summary>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// Saves form settings, the out-type checkbox states and the grid layout before the form
        /// closes.
        /// </summary>
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // 폼 종료전 common 작업 - 반드시 이 루틴은 최초로 호출해야 함
            ClosingCommon(m_cfgForm);

            // The checkbox states are saved only when at least one box is checked, so an
            // all-unchecked state leaves the previously saved values in place.
            if (IsExistChecked())
            {
                for (int i = 0; i < m_chkOutTypes.Length; i++)
                {
                    // IsChecked is a nullable bool, so true is stored as "True", which is the
                    // exact text InitControls compares against when it restores the box.
                    m_cfgForm.SetValue("chkOutType" + i.ToString(), m_chkOutTypes[i].IsChecked.ToString());
                }
            }

            // 그리드 설정 저장 Header 숨김, 헤더 이동가능 설정 상태 저장
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// Keyboard shortcuts: F5 queries, F7 prints and F8 exports, each only when no modifier key
        /// is held; F6 is caught but does nothing.
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.F5:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                        ControlsUtil.PerformClick(btnQuery);
                    break;
                case System.Windows.Input.Key.F7:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                        ControlsUtil.PerformClick(btnPrint);
                    break;
                case System.Windows.Input.Key.F6:
                    break;
                case System.Windows.Input.Key.F8:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                        ControlsUtil.PerformClick(btnExcel);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Prints the grid in landscape with a header showing the title, office name, selected date
        /// range and, if one is chosen, the customer; it stops with a message when the user lacks
        /// the print permission.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjWpfControls.MjDataGridPrintContent oPrintContent = new MjWpfControls.MjDataGridPrintContent();

            // header
            oPrintContent.Header.Title = Title;
            oPrintContent.Header.LeftText = GVar.LoginUser.OfficeName;
            oPrintContent.Header.CenterText = Properties.Resources.Str04545 + " " + this.dtpDate.SelectedDate1.ToShortDateString() + " ~ " + this.dtpDate.SelectedDate2.ToShortDateString();

            // The customer part is appended only when a single customer code is set, so a
            // multi-selection adds nothing to the header.
            if (this.fbCustomersBuy.Code != String.Empty)
            {
                oPrintContent.Header.CenterText += Properties.Resources.Str05450 + " " + this.fbCustomersBuy.Text;
            }

            oPrintContent.Header.CenterText += " )";
            oPrintContent.IsLandscape = true;

            this.dataGrid1.PrintDialog(oPrintContent);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(this.dataGrid1);
        }

        /// <summary>
        /// Every query path (button, F5, search box, order state change) ends here, and the query
        /// always uses the normal mode, which also clears the invoice search box.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void searchManageBox_Query(object sender, EventArgs e)
        {
            ControlsUtil.PerformClick(btnQuery);
        }
        #region 컨트롤 이벤트
        #endregion

        #region 사용자 정의 함수
        ///
        /// <summary>
        /// 초기화
        /// </summary>
        /// 
        private bool InitControls()
        {
            // 폼 시작전 common 작업 - 반드시 이 루틴은 최초로 호출해야 함
            if (!LoadedCommon(m_cfgForm))
                return false;

            // 스프레드 초기화
            this.InitSpread();

            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL);
            // Both product group combos restore their last value from settings, with "-1" as the
            // default when nothing has been saved.
            FillComboBoxUtil.Fill(cmbProductGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str02258, m_cfgForm.GetValue("일자별주문현황_상품그룹1", "-1"));
            FillComboBoxUtil.Fill(cmbProductGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str02259, m_cfgForm.GetValue("일자별주문현황_상품그룹2", "-1"));

            m_chkOutTypes = new CheckBox[] { chkOutType1, chkOutType2, chkOutType3 };
            for (int i = 0; i < m_chkOutTypes.Length; i++)
            {
                // A saved value is restored as checked only when it equals "True"; the current
                // XAML state is the default when no value has been saved.
                m_chkOutTypes[i].IsChecked = m_cfgForm.GetValue("chkOutType" + i.ToString(), m_chkOutTypes[i].IsChecked.ToString()) == "True" ? true : false;
            }

            // 기간 타입 설정
            var typeConboboxItems = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, string>>();
            // Period type: index 0 filters and sorts by order date, index 1 by delivery date (see
            // RefreshSheet).
            typeConboboxItems.Add(new System.Collections.Generic.KeyValuePair<int, string>(0, Properties.Resources.Str00493));
            typeConboboxItems.Add(new System.Collections.Generic.KeyValuePair<int, string>(1, Properties.Resources.Str00494));

            this.cmbType.ItemsSource = typeConboboxItems;
            // The saved index is parsed with int.Parse, so the stored setting must be numeric;
            // cmbType_SelectionChanged writes it as an index.
            this.cmbType.SelectedIndex = int.Parse(m_cfgForm.GetValue("일자별주문현황_기간구분", "0").ToString());

            this.dtpDate.ToDay();
            // After ToDay, the start date is overwritten with one day before now, so the default
            // range starts yesterday.
            this.dtpDate.SelectedDate1 = DateTime.Now.AddDays(-1);

            // 거래처명 FindBox 파라미터 설정
            m_CustParams = new CustomersFindWindow.Params("");
            m_CustParams.Ocode = GVar.LoginUser.OfficeCode;
            m_CustParams.IsAllowMultiSelect = true;
            m_CustParams.BizMode = m_BizMode;
            this.fbCustomersBuy.Parms = m_CustParams;

            // 프로젝트명 FindBox 파라미터 설정
            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                m_parm = new ProjectFindWindow.Params("");
                m_parm.Ocode = GVar.LoginUser.OfficeCode;
                this.fbProject.Parms = m_parm;
                pnlFbProject.Visibility = Visibility.Visible;
            }
            else
                pnlFbProject.Visibility = Visibility.Collapsed;

            // 상품명 FindBox 파라미터 설정
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params("");
                parms.IsAllowMultiSelect = true;
                parms.IsMultiQtyView = false;
                this.fbProduct.Parms = parms;
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {

                ProductFindWindow.Params parms = new ProductFindWindow.Params("");
                parms.IsAllowMultiSelect = true;
                parms.IsMultiQtyView = false;
                this.fbProduct.Parms = parms;
            }
            else
            {
                ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params("");
                parms.IsAllowMultiSelect = true;
                parms.IsMultiQtyView = false;
                this.fbProduct.Parms = parms;
            }

            // 거래처분류1~3 콤보박스 초기화
            FillComboBoxUtil.Fill(cmbCustomerCategory, CustomerCategoryTable.GetFillComboBoxData("customer_category"));
            FillComboBoxUtil.Fill(cmbCustomerCategory2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"));
            FillComboBoxUtil.Fill(cmbCustomerCategory3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"));

            return true;
        }

        /// <summary>
        /// 스프레드 초기화
        /// </summary>
        private void InitSpread()
        {
            this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
            this.dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid1.SetColumnTypeNumber("state_qty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid1.SetColumnTypeNumber("box_qty");
            this.dataGrid1.SetColumnTypeNumber("pce_qty");
            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                // The project name column is shown, printed and listed in the column chooser only
                // with the project add-on, matching the query, which selects g.const_name only
                // then.
                this.dataGrid1.Columns["const_name"].Visible = true;
                this.dataGrid1.Columns["const_name"].AllowPrinting = true;
                this.dataGrid1.Columns["const_name"].ShowInColumnChooser = true;
            }
            else
            {
                this.dataGrid1.Columns["const_name"].Visible = false;
                this.dataGrid1.Columns["const_name"].AllowPrinting = false;
                this.dataGrid1.Columns["const_name"].ShowInColumnChooser = false;
            }

            // Box and piece quantity columns are shown only when box units are in use.
            if (GVar.IsBoxUse)
            {
                this.dataGrid1.SetColumnHidden("box_qty", false);
                this.dataGrid1.SetColumnHidden("pce_qty", false);
            }
            else
            {
                this.dataGrid1.SetColumnHidden("box_qty", true);
                this.dataGrid1.SetColumnHidden("pce_qty", true);
            }

            // The quantity totals use Custom summaries at the configured decimal places.
            this.dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom);
            this.dataGrid1.AddTotalSummary("box_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom);
            this.dataGrid1.AddTotalSummary("pce_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom);
            this.dataGrid1.AddTotalSummary("state_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom);

            ControlsUtil.SetDocumentPanelBackground(backPanel, this.m_BizMode);
        }

        /// <summary>
        /// 스프레드에 데이타를 구해서 넣는다
        /// </summary>
        private void RefreshSheet(bool isSkipMsgBox = false, bool _bConfirmYn = false, string _sMidx = "")
        {
            SetConfirmSpread(_bConfirmYn);

            // At least one out-type box must be checked; if none is, the query is refused with a
            // message.
            if (IsExistChecked() == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04268);
                return;
            }

            // The FROM clause nests every join in parentheses and each join closes one. These
            // optional opening parentheses pair with the optional joins added later (project,
            // group 1, group 2), so the counts match only if these conditions are the same as the
            // ones guarding those joins.
            string sql = string.Empty, subSql = string.Empty;
            if (GVar.ConfigDB.AddonProjectManage == true)
                subSql += "(";

            if (cmbProductGroup1.SelectedIndex > 0)
                subSql += "(";

            if (cmbProductGroup2.SelectedIndex > 0)
                subSql += "(";

            // The grid and table are cleared before the query, so a failed query leaves the grid
            // empty.
            this.dataGrid1.ItemsSource = null;
            this.m_dtTable = null;

            this.Cursor = System.Windows.Input.Cursors.Wait;

            // The office's first store house from the cache; the stock column jqty is read from
            // that house only.
            int first_house = DbObject.StoreHousesTable.GetFirstDataInCache(GVar.Db, GVar.LoginUser.OfficeCode);

            sql = " SELECT DATE_FORMAT(m.orddate, '%Y-%m-%d') as orddate, m.deliverydate, m.midx, d.seq, m.route, m.ordstate";
            sql += ", c.comp_name, c.comp_alias, m.remarks as master_remarks, e.name as ord_charge_name, d.pcode, d.pname, d.pnorm";
            sql += ", m.ccode, c.code2 AS ccode2";
            sql += ", c.code1 AS ccode1";
            // non_qty is ordered minus total out; remain_amt is that difference times the price,
            // e.g. qty 10, out 4, price 500 gives non_qty 6 and remain_amt 3000.
            sql += " , d.out_tot_qty, d.qty, d.delivery_qty, d.cancel_qty, d.delay_qty, d.keep_qty, d.qty - d.out_tot_qty as non_qty, d.price, d.tot_amt, (d.qty - out_tot_qty) * price AS remain_amt, d.remarks AS detail_remarks, pd.loadplace";
            sql += " , m.consignee_name, m.consignee_telno, m.consignee_hpno, CONCAT(m.consignee_zipcode, ' ', m.consignee_addr_m, ' ', m.consignee_addr_d) as consignee_address";
            sql += " , m.transport_msg, m.tracking_number, cd.name as freight_term_name";
            sql += " , p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, pd.buyprice AS buy_price, pd.saleprice AS sale_price";
            if (GVar.ConfigDB.AddonProjectManage == true)
                sql += ", g.const_name";
            sql += ", d.box_qty, d.pce_qty";
            sql += ", d.data_created, d.data_creator, d.data_updated, d.data_updater";
            sql += ", d.input_type";
            sql += ", pmk.name AS maker_name";
            sql += ", d.sup_amt, d.vat";
            sql += ", p.unit";
            sql += ", ce.name AS cust_charge_name, ce2.name AS cust_charge2_name, cc.name AS cust_cate_name, cc2.name AS cust_cate2_name, cc3.name AS cust_cate3_name";
            // A product with no stock row in that house shows 0 instead of NULL because of the
            // LEFT JOIN and IFNULL.
            sql += ", IFNULL(sc.qty, 0) as jqty";
            sql += ", d.check_state, d.state_qty"; // 마감시 확인여부, 마감시 업무상태
            // The fourteen fixed opening parentheses match the fourteen joins that follow, up to
            // and including the cc3 join.
            sql += " FROM " + subSql + "((((((((((((((" + m_TableName_M + " AS m";
            sql += " INNER JOIN " + m_TableName_D + " AS d ON (m.midx = d.midx))";
            sql += " INNER JOIN customers AS c ON (m.ccode = c.code))";
            sql += " INNER JOIN employees AS e ON (m.charge_code = e.code))";
            sql += " INNER JOIN product_m AS p ON (d.pcode = p.code))";
            // product_d is joined per office, so prices and load place come from the logged-in
            // office's product row.
            sql += " INNER JOIN product_d AS pd ON (pd.pcode = d.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))"; // 상품별 전

            sql += " INNER JOIN product_maker as pmk on (p.maker_code = pmk.code))";

            // Freight terms come from code_dictionary category 16, through the table and condition
            // GMod supplies for the translated dictionary.
            sql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS cd ON (cd.cate_code = 16 AND cd.code = m.freight_term" + GMod.GetTransWhr("cd") + "))";
            // With the WMS add-on, stock is summed per product, office and house in a subquery, so
            // the join yields at most one stock row per detail line.
            if (GVar.ConfigDB.AddonWms)
            {
                sql += " LEFT JOIN (SELECT a.pcode, a.ocode, a.scode, SUM(a.qty) AS qty FROM stock_current AS a";
                sql += " WHERE";
                sql += " a.scode = " + first_house.ToString();
                sql += " GROUP BY a.pcode, a.ocode, a.scode) AS sc ON (p.code = sc.pcode AND sc.ocode = " + GVar.LoginUser.OfficeCode.ToString() + " AND sc.scode = " + first_house.ToString() + "))"; // 재고
            }
            else
            {
                sql += " LEFT JOIN stock_current AS sc ON (p.code = sc.pcode AND sc.ocode = " + GVar.LoginUser.OfficeCode.ToString() + " AND sc.scode = " + first_house.ToString() + "))"; // 재고
            }
            sql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))"; // 상품분류
            sql += " INNER JOIN employees AS ce ON (c.charge_code = ce.code))"; // 거래처 담당자
            sql += " INNER JOIN employees AS ce2 ON (c.charge_code2 = ce2.code))"; // 거래처 담당자2
            sql += " INNER JOIN customer_category AS cc ON (cc.code = c.cust_cate_code))"; // 거래처구분 1
            sql += " INNER JOIN customer_category2 AS cc2 ON (cc2.code = c.cust_cate2_code))"; // 거래처구분 2
            sql += " INNER JOIN customer_category3 AS cc3 ON (cc3.code = c.cust_cate3_code))"; // 거래처구분 3

            // The product group joins are added only when a group is selected, because the WHERE
            // clause refers to pc2 and pc3 under the same conditions.
            if (cmbProductGroup1.SelectedIndex > 0)
                sql += " INNER JOIN product_category2 AS pc2 ON (p.prod_cate_code2 = pc2.code))"; // 상품그룹

            if (cmbProductGroup2.SelectedIndex > 0)
                sql += " INNER JOIN product_category3 AS pc3 ON (p.prod_cate_code3 = pc3.code))"; // 상품그룹2

            if (GVar.ConfigDB.AddonProjectManage == true)
                sql += " LEFT JOIN constrt AS g ON (m.gcode = g.code))";

            sql += " WHERE ";
            sql += " m.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            // An empty _sMidx means a normal filtered search; any other value skips every filter
            // except the office.
            if (_sMidx == "")
            {
                if (this.cmbType.SelectedIndex == 0)
                    sql += " AND m.orddate";
                else
                    sql += " AND m.deliverydate";

                // The date range filters the column chosen by cmbType, using the date picker
                // texts.
                sql += string.Format(" BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);

                // 거래처명 조건 검색 - FindBox
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    if (!fbCustomersBuy.Code.Equals(String.Empty) && fbCustomersBuy.Code != null)
                        sql += string.Format(" AND m.ccode = {0}", fbCustomersBuy.Code);
                }
                else
                    sql += string.Format(" AND m.ccode {0}", fbCustomersBuy.ResultMutiCode);

                // The customer-employee filter applies only when no customer is selected at all,
                // and it matches either of the customer's two employee codes.
                if (fbCustomersBuy.Code == string.Empty)
                {
                    if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                    {
                        if (this.fbEmployees_cust.Code != string.Empty)
                            sql += " AND (c.charge_code = " + this.fbEmployees_cust.Code + " OR c.charge_code2 = " + this.fbEmployees_cust.Code + ")";
                    }
                }

                // 거래처분류1
                if (cmbCustomerCategory.SelectedItems.Count > 0)
                    sql += string.Format(" AND c.cust_cate_code {0} ", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory));

                // 거래처분류2
                if (cmbCustomerCategory2.SelectedItems.Count > 0)
                    sql += string.Format(" AND c.cust_cate2_code {0} ", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory2));

                // 거래처분류3
                if (cmbCustomerCategory3.SelectedItems.Count > 0)
                    sql += string.Format(" AND c.cust_cate3_code {0} ", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory3));

                // 프로젝트명 조건 검색 - FindBox
                if (this.fbProject.Code != string.Empty)
                    sql += " AND m.gcode = " + this.fbProject.Code;

                // 매출담당자 조건 검색 - FindBox
                if (this.fbEmployees_ord.Code != string.Empty)
                    sql += " AND m.charge_code = " + this.fbEmployees_ord.Code;

                // 상품명 조건 검색 - FindBox

                if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    // A single product code greater than 0 replaces the name, category and group
                    // filters; int.Parse requires the code to be numeric. The name text gets no
                    // added wildcards, so it matches the whole name unless the user types % or _.
                    if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                        sql += " AND p.code = " + this.fbProduct.Code;
                    else
                    {
                        if (this.fbProduct.Text != string.Empty)
                            sql += " AND p.name LIKE '" + EscapeSql(this.fbProduct.Text) + "'";

                        // The category filter is a prefix match on code2, so a parent category
                        // also matches its sub-categories.
                        if (cmbProductCategory.SelectedIndex > 0)
                            sql += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";

                        if (cmbProductGroup1.SelectedIndex > 0)
                            sql += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();

                        if (cmbProductGroup2.SelectedIndex > 0)
                            sql += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                    }
                }
                else
                    sql += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);

                // 비고
                if (this.txtMemo.Text != string.Empty)
                    sql += " AND m.remarks LIKE '%" + EscapeSql(this.txtMemo.Text) + "%'";

                // 거래상태 콤보박스
                if (this.cmbOrdState.SelectedIndex > 0)
                    // ( -1 : 전체, 0 : 대기, 1 : 작업, 2 : 완료이지만 위에 하나 추가 했으므로 -1 인 지점 가져옴) 
                    sql += string.Format(" AND m.ordstate = {0}", cmbOrdState.SelectedIndex - 2);

                // When all three out types are checked, no out-type condition is added. Otherwise
                // the checked conditions are joined with OR, inside parentheses when more than one
                // is checked. For example, boxes 1 and 3 give AND ((ABS(d.qty) >
                // ABS(d.out_tot_qty) OR d.qty = 0) OR d.cancel_qty <> 0).
                int iCheckedCount = GetCheckedCount();
                if (iCheckedCount < m_chkOutTypes.Length)
                {
                    bool isFirst = false;
                    sql += " AND ";
                    if (iCheckedCount > 1) sql += " (";

                    if (chkOutType1.IsChecked == true)
                    {
                        isFirst = true;
                        // Type 1: less has gone out than was ordered, compared by absolute value
                        // so negative quantities work the same way; zero-quantity lines always
                        // count here.
                        sql += " (ABS(d.qty) > ABS(d.out_tot_qty) OR d.qty = 0)";
                    }
                    if (chkOutType2.IsChecked == true)
                    {
                        if (isFirst) sql += " OR ";
                        else isFirst = true;
                        // Type 2: the full quantity has gone out and some delivery quantity is
                        // recorded.
                        sql += " (ABS(d.qty) <= ABS(d.out_tot_qty) AND d.delivery_qty <> 0)";
                    }

                    if (chkOutType3.IsChecked == true)
                    {
                        if (isFirst) sql += " OR ";
                        else isFirst = true;
                        // Type 3: any line with a cancelled quantity.
                        sql += "d.cancel_qty <> 0";
                    }

                    if (iCheckedCount > 1) sql += ")";
                }
            }
            else
            {
                sql = sql + " AND m.midx  = " + _sMidx;
            }

            // Sorting follows the period type and then order number and line sequence, so an
            // order's lines stay together.
            if (this.cmbType.SelectedIndex == 0)
                sql += " ORDER BY m.orddate, m.midx, d.seq";
            else
                sql += " ORDER BY m.deliverydate, m.midx, d.seq";

            // On a query error, the exception is passed to the common handler and the grid stays
            // empty.
            try
            {
                m_dtTable = GVar.Db.GetDataTable(sql);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }

            this.Cursor = System.Windows.Input.Cursors.Arrow;
            this.dataGrid1.ItemsSource = m_dtTable;

            // When rows were returned, the grid helper is given the table, the four key columns,
            // the four quantity columns, a label resource and orddate, and a short success message
            // is shown; an empty result shows the no-rows message.
            if (m_dtTable.Rows.Count > 0)
            {
                string[] strSumCols = { "box_qty", "pce_qty", "qty", "state_qty" };
                string[] strKeyCols = { "orddate", "deliverydate", "comp_name", "midx" };
                this.dataGrid1.AddSubTotalRowMutliIndicate(m_dtTable, strKeyCols, strSumCols, Properties.Resources.Str04549, "orddate");
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC, false, 1000);
            }
            else
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);

        }

        /// <summary>
        /// Prepares text for a quoted SQL literal by doubling backslashes and single quotes, e.g.
        /// it's becomes it''s and a\b becomes a\\b; null is returned unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            if (value == null)
                return value;

            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Counts checked out-type boxes; RefreshSheet compares this with the array length to
        /// decide whether any out-type filter is needed.
        /// </summary>
        private int GetCheckedCount()
        {
            int iReturn = 0;
            for (int i = 0; i < m_chkOutTypes.Length; i++)
            {
                if (m_chkOutTypes[i].IsChecked == true)
                    iReturn++;
            }

            return iReturn;
        }

        /// <summary>
        /// True as soon as any out-type box is checked; an indeterminate (null) state counts as
        /// unchecked.
        /// </summary>
        private bool IsExistChecked()
        {
            for (int i = 0; i < m_chkOutTypes.Length; i++)
            {
                if (m_chkOutTypes[i].IsChecked == true)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Confirm mode gives the grid the "VS2010" theme. Normal mode restores "Default" and
        /// clears the invoice search text, so a normal query drops the previous invoice lookup.
        /// </summary>
        private void SetConfirmSpread(bool _bYn)
        {
            if (_bYn == true)
            {
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(dataGrid1, "VS2010");

            }
            else
            {
                this.txtSearchInvoice.Text = "";
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(dataGrid1, "Default");
            }
        }
        #endregion

        #region 기타 함수
        /// <summary>
        /// After a customer search with the project add-on, the chosen project is cleared and
        /// project searches are limited to the customer from GetCodeToInt(0); m_parm is non-null
        /// here because it is created under the same flag.
        /// </summary>
        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                fbProject.ClearTextAndCode();
                m_parm.CCode = fbCustomersBuy.GetCodeToInt(0);
                fbProject.Parms = m_parm;
            }
        }

        /// <summary>
        /// Checks view permission after the content renders and closes the form without it;
        /// otherwise it runs the first query with the restored filters and moves focus to the date
        /// picker.
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // 권한설정
            // 보기 권한이 있는 지 체크
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                Close();
                return;
            }

            this.RefreshSheet();
            this.dtpDate.Focus();
        }

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
        }

        /// <summary>
        /// Saves the chosen product group 1 value. The RemovedItems check skips the first
        /// selection, when nothing was selected before, so filling the combo does not overwrite the
        /// saved value. A null selection writes the stored value back unchanged.
        /// </summary>
        private void cmbProductGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            if (cmbProductGroup1.SelectedValue != null)
            {
                m_cfgForm.SetValue("일자별주문현황_상품그룹1", cmbProductGroup1.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("일자별주문현황_상품그룹1", m_cfgForm.GetValue("일자별주문현황_상품그룹1", "-1"));
            }
        }

        /// <summary>
        /// Same as group 1, for the group 2 setting key.
        /// </summary>
        private void cmbProductGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            if (cmbProductGroup2.SelectedValue != null)
            {
                m_cfgForm.SetValue("일자별주문현황_상품그룹2", cmbProductGroup2.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("일자별주문현황_상품그룹2", m_cfgForm.GetValue("일자별주문현황_상품그룹2", "-1"));
            }
        }

        /// <summary>
        /// Saves the period type index that InitControls reads back with int.Parse, skipping the
        /// first selection made while loading.
        /// </summary>
        private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            m_cfgForm.SetValue("일자별주문현황_기간구분", cmbType.SelectedIndex.ToString());
        }

        /// <summary>
        /// Lets the user pick a category in a popup, puts the result into the category combo and
        /// clears the grid so old results are not shown with the new filter.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow wnd = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            wnd.Owner = this.Owner;
            if (wnd.ShowDialog() == true)
            {
                cmbProductCategory.SelectedValue = wnd.Code2_Sub_Result;
                this.dataGrid1.ItemsSource = null;
            }
        }

        private void dataGrid1_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// A new product choice clears the grid so it no longer matches the filters.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            this.dataGrid1.ItemsSource = null;
        }

        /// <summary>
        /// Repeats the search window choice from InitControls each time the product box gets focus,
        /// so a changed PC setting takes effect without reopening the form. The current window is
        /// found by comparing Parms.ToString(), which for these nested classes is the full type
        /// name with "+"; the parameters are replaced only when they belong to one of the other two
        /// windows.
        /// </summary>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" ||
                    fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params("");
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    this.fbProduct.Parms = parms;
                }
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" ||
                    fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductFindWindow.Params parms = new ProductFindWindow.Params("");
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    this.fbProduct.Parms = parms;
                }
            }
            else
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" ||
                    fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params("");
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    this.fbProduct.Parms = parms;
                }
            }
        }

        /// <summary>
        /// Without input permission, every key press empties the invoice box; with it, Enter starts
        /// the invoice search.
        /// </summary>
        private void txtSearchInvoice_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true) == false)
            {
                txtSearchInvoice.Text = string.Empty;
                return;
            }

            if (e.Key == System.Windows.Input.Key.Return)
                SearchInvoiceAfter();
        }

        /// <summary>
        /// Opens the out-instruction window for the typed number and waits for it to close, then
        /// checks whether detail lines exist with that number as midx. If they do, the grid is
        /// reloaded in confirm mode for that order alone. An empty scalar result counts as not
        /// found, and the grid is left as it was. The box is cleared and refocused only when the
        /// window returns true.
        /// </summary>
        private void SearchInvoiceAfter()
        {
            string sql = string.Empty, midx = string.Empty;

            if (this.txtSearchInvoice.Text.ToString() != string.Empty)
            {
                // 출고지시서 검색
                WmsSaleOrderOutWindow wnd = new WmsSaleOrderOutWindow(txtSearchInvoice.Text.ToString());
                wnd.Owner = this.Owner;
                bool? DialogResult = wnd.ShowDialog();

                sql = "";
                sql = "SELECT a.midx FROM " + m_TableName_D + " AS a";
                sql += " WHERE";
                sql += " a.midx = '" + EscapeSql(this.txtSearchInvoice.Text.ToString()) + "'";
                sql += " GROUP BY a.midx";

                midx = GVar.Db.ExecuteScalar(sql);
                if (midx != "")
                {
                    this.RefreshSheet(false, true, midx);
                }
                else
                {
                    sql = "";
                    sql = "SELECT a.midx FROM " + m_TableName_D + " AS a";
                    sql += " WHERE";
                    sql += " a.midx = '" + EscapeSql(this.txtSearchInvoice.Text.ToString()) + "'";
                    sql += " GROUP BY a.midx";

                    midx = GVar.Db.ExecuteScalar(sql);
                    if (midx != "")
                    {
                        this.RefreshSheet(false, true, midx);
                    }
                }

                if (DialogResult == true)
                {
                    this.txtSearchInvoice.Text = "";
                    this.txtSearchInvoice.Focus();
                }
            }
        }

        /// <summary>
        /// Saves the checkbox state and switches the grid between single-row selection and
        /// multiple-row selection, keeping the checkbox-column selection on outside clicks only in
        /// multiple-row mode.
        /// </summary>
        private void chkShowRectangle_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkShowRectangle", this.chkShowRectangle.IsChecked.ToString());

            if (this.chkShowRectangle.IsChecked == true)
            {
                dataGrid1.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.Row;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
            }
            else
            {
                dataGrid1.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.MultipleRow;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
            }
        }

        /// <summary>
        /// Checks all three out types, which makes RefreshSheet add no out-type filter.
        /// </summary>
        private void btnOutTypeAll_Click(object sender, RoutedEventArgs e)
        {
            this.chkOutType1.IsChecked = true;
            this.chkOutType2.IsChecked = true;
            this.chkOutType3.IsChecked = true;
        }

        /// <summary>
        /// Changing the order state filter re-runs the query at once, except for the first
        /// selection made while loading.
        /// </summary>
        private void cmbOrdState_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Fills the two unbound columns when data is read, only for rows whose isSubTotal value
        /// exists and is "0"; other rows keep their default value.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            // 읽어올 때
            if (e.IsGetData == true)
            {
                if (e.Column == col_ord_status)
                {
                    // Status from the quantities, by absolute value. A zero quantity or out less
                    // than ordered gives Str00491; otherwise a cancel of at least the ordered
                    // quantity gives Str00488; otherwise Str00495. For example, qty 10 and out 4
                    // gives Str00491, qty 10 with out 10 and cancel 10 gives Str00488, and qty 10
                    // with out 10 and cancel 0 gives Str00495. A null qty leaves the text empty.
                    string strValue = string.Empty;
                    if (e.GetListSourceFieldValue("isSubTotal") != null && e.GetListSourceFieldValue("isSubTotal").ToString() == "0")
                    {
                        if (e.GetListSourceFieldValue("qty") != DBNull.Value)
                        {
                            double qty = Convert.ToDouble(e.GetListSourceFieldValue("qty"));
                            double Cqty = Convert.ToDouble(e.GetListSourceFieldValue("cancel_qty"));
                            double Oqty = Convert.ToDouble(e.GetListSourceFieldValue("out_tot_qty"));
                            if (qty == 0 || Math.Abs(Oqty) < Math.Abs(qty))
                                strValue = Properties.Resources.Str00491;
                            else if (Math.Abs(Cqty) >= Math.Abs(qty))
                                strValue = Properties.Resources.Str00488;
                            else
                                strValue = Properties.Resources.Str00495;
                        }

                        e.Value = strValue;
                    }
                }
                else if (e.Column == col_check_state_name)
                {
                    // Maps check_state 0 and 1 to their own texts and any other number to the
                    // third; a null state leaves the text empty.
                    string strValue = string.Empty;
                    if (e.GetListSourceFieldValue("isSubTotal") != null && e.GetListSourceFieldValue("isSubTotal").ToString() == "0")
                    {
                        if (e.GetListSourceFieldValue("check_state") != DBNull.Value)
                        {
                            int state = Convert.ToInt32(e.GetListSourceFieldValue("check_state"));
                            if (state == 0)
                                strValue = Properties.Resources.Str08470;    // (대기)
                            else if (state == 1)
                                strValue = Properties.Resources.Str08471;    // (확인)
                            else
                                strValue = Properties.Resources.Str08472;    // (완료)
                        }

                        e.Value = strValue;
                    }
                }
            }
        }
        #endregion
    }
}
