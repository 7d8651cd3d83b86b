/*
 * Shows purchase order detail lines together with their inspection (check) records in dataGrid1,
 * filtered by date range, customer, staff, project, product, category, memo, order state and three
 * out-type checkboxes. The constructor fixes the business mode to BUY and picks the table names.
 * The Loaded handler runs InitControls, which restores saved filter values from m_cfgForm and sets
 * up the grid. ContentRendered checks authority and runs RefreshSheet, which builds one SQL
 * string, binds the result and adds subtotal rows. A barcode typed into txtSearchInvoice opens
 * WmsBuyOrderCheckWindow and then reloads the grid for that single order with a different theme.
 * Combo changes and the Closing handler write filter state back to m_cfgForm so the next load
 * restores it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Data;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.ZipCode;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.LayoutControl;
using J3Main.Modules;
using J3Main.DbObject;
using J3Main.UserControls;
using J3Main.Properties;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class WmsBuyOrderCheckManageUC : MdiChildCommon
    {
        #region 1. 공통변수 선언

        // 변수
        private System.Data.DataTable m_dtTable;
        /// <summary>
        /// Set to BizMode.BUY in the constructor and passed to the table objects, the customer
        /// finder parameters and the panel background, so every part of this screen works in the
        /// same mode.
        /// </summary>
        private BizMode m_BizMode;
        /// <summary>
        /// Table names are spliced straight into the FROM and JOIN text of RefreshSheet and into
        /// the barcode lookup in SearchInvoiceAfter.
        /// </summary>
        private string m_TableName_M;
        private string m_TableName_D;
        private string m_TableName_Sub = string.Empty;

        // 서식
        private MjLib.IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout config is keyed by the form config's ID, so it can only be obtained after
        /// m_cfgForm exists; InitSpread applies it through SetMjStyle.
        /// </summary>
        private MjLib.IConfigManager m_cfgGrid;

        // 컨트롤 관련
        private ProjectFindWindow.Params m_parm;
        /// <summary>
        /// Built in InitControls with multi-select on, which lets fbCustomersBuy return either a
        /// single Code or a ResultMutiCode clause that RefreshSheet uses.
        /// </summary>
        private CustomersFindWindow.Params m_CustParams;

        // 기본 DB에 쓰이는 테이블
        private SaleOrderMstTable m_dbMst;
        private SaleOrderDetTable m_dbDet;

        #endregion

        // * 체크박스 필터
        // 객체
        private System.Windows.Controls.CheckBox[] m_chkOutTypes;

        /// <summary>
        /// Sets the mode and table names first, because the table objects built next take m_BizMode
        /// as an argument.
        /// </summary>
        public WmsBuyOrderCheckManageUC()
        {
            InitializeComponent();

            this.m_BizMode = BizMode.BUY;
            this.m_TableName_M = "buy_ord_m";
            this.m_TableName_D = "buy_ord_d";
            this.m_TableName_Sub = "buy_ord_sd";

            // Both table objects receive the BUY mode set just above; creating them before that
            // assignment would give them the default enum value.
            m_dbMst = new SaleOrderMstTable(GVar.Db, m_BizMode);
            m_dbDet = new SaleOrderDetTable(GVar.Db, m_BizMode, BelnenorMakeType.BASIC);

            // 사용자 서식
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // Must follow the line above because the grid config is looked up by the form config's
            // ID.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        #region 2. 폼 공통 이벤트

        //****************************************************************************************
        // 폼로드
        //****************************************************************************************
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // If common loading or control setup fails, the window closes before ContentRendered
            // can start a query.
            if (!InitControls()) { Close(); return; }
        }

        //****************************************************************************************
        // 폼 닫힐 때
        //****************************************************************************************
        private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
        {
            // Common closing work runs with the same form config that the checkbox states are
            // written to below.
            ClosingCommon(m_cfgForm);

            // States are saved only when at least one box is checked; RefreshSheet refuses to run
            // with none checked, so an all-unchecked state is never stored and the next load
            // restores the last state that was saved.
            if (IsExistChecked())
            {
                for (int i = 0; i < m_chkOutTypes.Length; i++)
                {
                    // Keys are chkOutType0 to chkOutType2 in array order; a checked box stores
                    // "True", an unchecked one "False", and an indeterminate (null) one an empty
                    // string, which InitControls reads back as unchecked.
                    m_cfgForm.SetValue("chkOutType" + i.ToString(), m_chkOutTypes[i].IsChecked.ToString());
                }
            }

            // Saves the user's column layout for the next session.
            dataGrid1.MjSaveLayout();
        }

        //****************************************************************************************
        // 단축키 눌렀을 때.
        //****************************************************************************************
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each shortcut fires only without modifier keys, so Ctrl+F5 and similar combinations
            // do nothing here; each goes through PerformClick so the key and the button share one
            // handler.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) { break; }
                    ControlsUtil.PerformClick(btnQuery);
                    break;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) { break; }
                    ControlsUtil.PerformClick(btnPrint);
                    break;

                case Key.F8:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) { break; }
                    ControlsUtil.PerformClick(btnExcel);
                    break;
            }
        }

        #endregion

        #region 3. 상단 - 버튼 클릭 이벤드

        //****************************************************************************************
        // [인쇄] 버튼 누를 때.
        //****************************************************************************************
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the print authority; without it an information message is shown and
            // no dialog opens.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent printContent = new MjDataGridPrintContent();

            printContent.Header.Title = this.Title;
            printContent.Header.LeftText = GVar.LoginUser.OfficeName;
            // The header centre text is assembled in pieces: a label with both dates, then the
            // customer label and name only when a customer code is set, then " )" in every case.
            printContent.Header.CenterText = Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString();
            if (fbCustomersBuy.Code != string.Empty)
            {
                printContent.Header.CenterText += Properties.Resources.Str05450 + " " + fbCustomersBuy.Text;
            }
            printContent.Header.CenterText += " )";
            // Printed in landscape because the grid has many columns.
            printContent.IsLandscape = true; // 가로정렬
            // Prints the grid as it is shown, including any subtotal rows added by RefreshSheet.
            dataGrid1.PrintDialog(printContent, false, null, true);
        }

        //****************************************************************************************
        // [엑셀] 버튼 누를 때.
        //****************************************************************************************
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports the current grid contents, so the file matches what the last query returned.
            GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true, false, false);
        }

        //****************************************************************************************
        // [조회] 버튼 누를 때.
        //****************************************************************************************
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Every query path (button, F5, the search box, order-state change) ends here with
            // default arguments, which means the full filter set and the normal theme.
            RefreshSheet();
        }

        //****************************************************************************************
        // [닫기] 버튼 누를 때.
        //****************************************************************************************
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion

        #region 4. 조회조건 - 컨트롤 이벤트

        //****************************************************************************************
        // 조회 실행시
        //****************************************************************************************
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            // Goes through the button rather than calling RefreshSheet directly, so both paths
            // share the same handler.
            ControlsUtil.PerformClick(btnQuery);
        }

        #endregion

        #region 5. 사용자 정의 함수

        //****************************************************************************************
        // 컨트롤들 초기화 (CMT)
        //****************************************************************************************
        private bool InitControls()
        {
            // A false return here makes the Loaded handler close the window.
            if (!LoadedCommon(m_cfgForm)) { return false; }

            // Spread
            InitSpread();

            // 상품대분류 초기화
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL);

            // 상품대그룹1 초기화 (0(-1)으로 저장된 값이 있으면 select[전체])
            FillComboBoxUtil.Fill(cmbProductGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str02258, m_cfgForm.GetValue("일자별주문현황_상품그룹1", "-1"));

            // 상품대그룹2 초기화 (0(-1)으로 저장된 값이 있으면 select[전체])
            FillComboBoxUtil.Fill(cmbProductGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str02259, m_cfgForm.GetValue("일자별주문현황_상품그룹2", "-1"));

            // Array order matters: index 0, 1 and 2 choose the three filter clauses in
            // RefreshSheet and the config keys chkOutType0 to chkOutType2.
            m_chkOutTypes = new System.Windows.Controls.CheckBox[3] { chkOutType1, chkOutType2, chkOutType3 };
            for (int i = 0; i < m_chkOutTypes.Length; i++)
            {
                // The default passed in is the box's current XAML state, so on first run the
                // designer value is kept; afterwards the box is checked only if the stored string
                // equals "True".
                m_chkOutTypes[i].IsChecked = (m_cfgForm.GetValue("chkOutType" + i.ToString(), m_chkOutTypes[i].IsChecked.ToString()) == true.ToString());
            }

            // 기간별 초기화
            List<KeyValuePair<int, string>> keyPairs = new List<KeyValuePair<int, string>>();
            // Only the selected index is used later: index 0 filters and sorts by order date, any
            // other index by delivery date.
            keyPairs.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00493));
            keyPairs.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00494));
            cmbType.ItemsSource = keyPairs;
            // Reads back the index string written by cmbType_SelectionChanged; "0" is the default
            // when nothing is saved.
            cmbType.SelectedIndex = int.Parse(m_cfgForm.GetValue("일자별주문현황_기간구분", "0").ToString());

            // 날짜 초기화
            dtpDate.ToDay();
            // The start date is set to one day before now after ToDay runs, so the default range
            // begins yesterday.
            dtpDate.SelectedDate1 = System.DateTime.Now.AddDays(-1);

            // 매출처 조회 조정 (전체로 초기화)
            m_CustParams = new CustomersFindWindow.Params();
            // Customer search is limited to the login user's office and allows multiple selection.
            m_CustParams.Ocode = GVar.LoginUser.OfficeCode;
            m_CustParams.IsAllowMultiSelect = true;
            m_CustParams.BizMode = m_BizMode;
            fbCustomersBuy.Parms = m_CustParams;

            // The project add-on flag controls the project finder here, and also the const_name
            // column, the constrt join and the project filter in the other methods.
            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                // 프로젝트 조회 조건 초기화 (전체로 초기화)
                m_parm = new ProjectFindWindow.Params();
                m_parm.Ocode = GVar.LoginUser.OfficeCode;
                fbProject.Parms = m_parm;
                pnlFbProject.Visibility = Visibility.Visible;
            }
            else
            {
                pnlFbProject.Visibility = Visibility.Collapsed;
            }

            #region 상품 조회조건 초기화 (전체로 초기화 - 검색 종류 클래스)
            // 1. 코파스 검색창 조회 사용 -> 코파스 상품검색창으로 조회
            // 2. 약식 검색창 조회 사용 -> 약식 상품검색창으로 조회
            // 3. 정식 검색창 조회 -> 정식 상품검색창으로 조회
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // Product finder choice follows PC settings in a fixed order: the first setting
                // wins over the second, and the plain finder is the fallback; fbProduct_GotFocus
                // applies the same order again.
                ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params();
                parms.IsAllowMultiSelect = true;
                parms.IsMultiQtyView = false;
                fbProduct.Parms = parms;
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params();
                parms.IsAllowMultiSelect = true;
                parms.IsMultiQtyView = false;
                fbProduct.Parms = parms;
            }
            else
            {
                ProductFindWindow.Params parms = new ProductFindWindow.Params();
                parms.IsAllowMultiSelect = true;
                parms.IsMultiQtyView = false;
                fbProduct.Parms = parms;
            }
            #endregion

            // 고객 분류 초기화
            FillComboBoxUtil.Fill(cmbCustomerCategory, CustomerCategoryTable.GetFillComboBoxData("customer_category"));
            // Customer categories are multi-select combos; RefreshSheet reads them through
            // SelectedItems.
            FillComboBoxUtil.Fill(cmbCustomerCategory2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"));
            FillComboBoxUtil.Fill(cmbCustomerCategory3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"));

            return true;
        }

        //****************************************************************************************
        // 스프레드 초기화 (CMT)
        //****************************************************************************************
        private void InitSpread()
        {
            //#################################
            // 그리드
            //#################################
            dataGrid1.SetMjStyle(m_cfgGrid, this);                                                                 // 그리드 서식
            // Order and check quantities use the configured quantity decimals; box and piece
            // columns below use zero decimals.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);              // 합계를 보고자 하는 컬럼은 넘버타입 사용 가능
            dataGrid1.SetColumnTypeNumber("check_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);              // 합계를 보고자 하는 컬럼은 넘버타입 사용 가능
            dataGrid1.SetColumnTypeNumber("box_qty", 0, false, false, true, false);              // 합계를 보고자 하는 컬럼은 넘버타입 사용 가능
            dataGrid1.SetColumnTypeNumber("pce_qty", 0, false, false, true, false);              // 합계를 보고자 하는 컬럼은 넘버타입 사용 가능
            dataGrid1.SetColumnTypeNumber("check_box_qty", 0, false, false, true, false);              // 합계를 보고자 하는 컬럼은 넘버타입 사용 가능
            dataGrid1.SetColumnTypeNumber("check_pce_qty", 0, false, false, true, false);              // 합계를 보고자 하는 컬럼은 넘버타입 사용 가능

            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                // The column is shown and printable only with the project add-on, because
                // RefreshSheet selects g.const_name only in that case.
                dataGrid1.Columns["const_name"].Visible = true;
                dataGrid1.Columns["const_name"].AllowPrinting = true;
                dataGrid1.Columns["const_name"].ShowInColumnChooser = true;
            }
            else
            {
                dataGrid1.Columns["const_name"].Visible = false;   // 프로젝트 관리 AddOn 이 없는 경우 숨김.
                dataGrid1.Columns["const_name"].AllowPrinting = false;
                dataGrid1.Columns["const_name"].ShowInColumnChooser = false;
            }

            // Box and piece quantity columns, both ordered and checked, are shown only when box
            // units are in use.
            if(GVar.IsBoxUse)
            {
                dataGrid1.SetColumnHidden("box_qty", false);
                dataGrid1.SetColumnHidden("pce_qty", false);
                dataGrid1.SetColumnHidden("check_box_qty", false);
                dataGrid1.SetColumnHidden("check_pce_qty", false);
            }
            else
            {
                dataGrid1.SetColumnHidden("box_qty", true);
                dataGrid1.SetColumnHidden("pce_qty", true);
                dataGrid1.SetColumnHidden("check_box_qty", true);
                dataGrid1.SetColumnHidden("check_pce_qty", true);
            }

            // 합계 추가
            dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Custom, false);
            // Custom total summaries over the same six quantity columns that get subtotals after
            // each query.
            dataGrid1.AddTotalSummary("box_qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Custom, false);
            dataGrid1.AddTotalSummary("pce_qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Custom, false);
            dataGrid1.AddTotalSummary("check_qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Custom, false);
            dataGrid1.AddTotalSummary("check_box_qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Custom, false);
            dataGrid1.AddTotalSummary("check_pce_qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Custom, false);

            // Background colour depends on the business mode, so this screen matches the other
            // purchase screens.
            ControlsUtil.SetDocumentPanelBackground(backPanel, m_BizMode);
        }

        // * 
        private void RefreshSheet(bool isSkipMsgBox = false, bool _bConfirmYn = false, string _sMidx = "")
        {
            // Runs before the checkbox check, so the theme switches and the barcode box is cleared
            // even if the query is then refused.
            SetConfirmSpread(_bConfirmYn);

            // 체크박스 아무것도 없으면 하는 짓이 없음.
            if (!IsExistChecked())
            {
                // With no out-type box checked the query is refused and the grid keeps its
                // previous rows.
                MsgBox.ShowInformation(Properties.Resources.Str04268);
                return;
            }

            string sql = string.Empty;
            string commonRoute = string.Empty;

            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                // commonRoute adds one opening parenthesis for each optional join (project, group
                // 1, group 2), so that together with the 16 fixed ones in the FROM clause every
                // join's closing "))" has a partner; with all three options on, FROM starts with
                // 19 parentheses.
                commonRoute += "(";
            }

            if (cmbProductGroup1.SelectedIndex > 0)
            {
                commonRoute += "(";
            }

            if (cmbProductGroup2.SelectedIndex > 0)
            {
                commonRoute += "(";
            }

            // The grid and table are cleared before querying, so a failed query leaves the grid
            // empty and not showing stale rows.
            this.dataGrid1.ItemsSource = null;
            this.m_dtTable = null;

            // The wait cursor is set back to an arrow after the query succeeds.
            Cursor = System.Windows.Input.Cursors.Wait;

            // The first storehouse cached for the login office; stock is always read from this
            // single storehouse.
            int d_sale_scode = StoreHousesTable.GetFirstDataInCache(GVar.Db, GVar.LoginUser.OfficeCode);

            // m.midx and d.seq identify each order line; orddate is returned as text formatted as
            // year-month-day.
            sql = " SELECT DATE_FORMAT(m.orddate, '%Y-%m-%d') as orddate, m.deliverydate, m.midx, d.seq, m.route, m.ordstate";

            // 매출처
            sql += ", c.comp_name, c.comp_alias, m.remarks as master_remarks, e.name as ord_charge_name, d.pcode, d.pname, d.pnorm";

            // 매출처 코드
            sql += ", m.ccode, c.code2 AS ccode2";
            sql += ", c.code1 AS ccode1";

            // 거래내역
            sql += " , d.out_tot_qty, d.qty, d.delivery_qty, d.cancel_qty, d.delay_qty, d.keep_qty, d.qty - d.out_tot_qty as non_qty, d.price, d.tot_amt, (d.qty - out_tot_qty) * price AS remain_amt, d.remarks AS detail_remarks, pd.loadplace";

            // 배송처
            sql += " , m.consignee_name, m.consignee_telno, m.consignee_hpno, CONCAT(m.consignee_zipcode, ' ', m.consignee_addr_m, ' ', m.consignee_addr_d) as consignee_address";
            sql += " , m.transport_msg, m.tracking_number, cd.name as freight_term_name";

            // 상품정보
            sql += " , p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, pd.buyprice AS buy_price, pd.saleprice AS sale_price";

            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                // Selected only with the project add-on, to match the constrt join that exists
                // only then.
                sql += ", g.const_name";
            }

            // 수량정보
            sql += ", d.box_qty, d.pce_qty";
            sql += ", d.data_created, d.data_creator, d.data_updated, d.data_updater";

            sql += ", d.input_type";

            sql += ", pmk.name AS maker_name";

            // 공급가, 부가세
            sql += ", d.sup_amt, d.vat";

            // 상품단위
            sql += ", p.unit";

            // 매출처 정보
            sql += ", ce.name AS cust_charge_name, ce2.name AS cust_charge2_name, cc.name AS cust_cate_name, cc2.name AS cust_cate2_name, cc3.name AS cust_cate3_name";

            // 재고
            sql += ", IFNULL(sc.qty, 0) as jqty";

            // 검수정보
            sql += " ,IFNULL(ck.midx, 0) AS check_midx";
            // IFNULL defaults mean that a line with no check record still appears, with check_midx
            // 0, zero check quantities, an empty checkdate and check_state 0.
            sql += " ,CASE WHEN IFNULL(ck.checkdate,'') = '' THEN '' ELSE DATE_FORMAT(ck.checkdate, '%Y-%m-%d') END checkdate";
            sql += " ,IFNULL(ck.qty, 0) AS check_qty";
            sql += " ,IFNULL(ck.box_qty, 0) AS check_box_qty";
            sql += " ,IFNULL(ck.pce_qty, 0) AS check_pce_qty";
            sql += " ,IFNULL(ck.bowl_qty, 0) AS check_bowl_qty";
            sql += " ,IFNULL(ck.pallet_code, 0) AS pallet_code";
            sql += " ,IFNULL(ck.pallet_num, '') AS pallet_num";
            sql += " ,IFNULL(ck.check_state, 0) AS check_state";
            sql += " ,IFNULL(pal.name, '') AS pallet_name";

            // The 16 fixed parentheses match the 16 joins that are always added: d, c, e, p, pd,
            // pmk, cd, sc, pc, ce, ce2, cc, cc2, cc3, ck and pal.
            sql += " FROM " + commonRoute + "((((((((((((((((" + m_TableName_M + " AS m";

            sql += " INNER JOIN " + m_TableName_D + " AS d ON (m.midx = d.midx))";
            sql += " INNER JOIN customers AS c ON (m.ccode = c.code))";
            sql += " INNER JOIN employees AS e ON (m.charge_code = e.code))";
            sql += " INNER JOIN product_m AS p ON (d.pcode = p.code))";
            // Product detail rows are restricted to the login office, so the prices come from this
            // office's rows.
            sql += " INNER JOIN product_d AS pd ON (pd.pcode = d.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            sql += " INNER JOIN product_maker as pmk on (p.maker_code = pmk.code))";
            // Gives freight_term_name from m.freight_term; the table name and the extra condition
            // come from GMod helpers.
            sql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS cd ON (cd.cate_code = 16 AND cd.code = m.freight_term" + GMod.GetTransWhr("cd") + "))";

            if (GVar.ConfigDB.AddonWms)
            {
                // With WMS, stock rows for the storehouse are summed per product, office and
                // storehouse before joining, so several stock rows give one jqty and do not
                // multiply the order lines.
                sql += " LEFT JOIN (SELECT a.pcode, a.ocode, a.scode, SUM(a.qty) AS qty FROM stock_current AS a";
                sql += " WHERE";
                sql += " a.scode = " + d_sale_scode.ToString();
                sql += " GROUP BY a.pcode, a.ocode, a.scode) AS sc ON (p.code = sc.pcode AND sc.ocode = " + GVar.LoginUser.OfficeCode.ToString() + " AND sc.scode = " + d_sale_scode.ToString() + "))";
            }
            else
            {
                sql += " LEFT JOIN stock_current AS sc ON (p.code = sc.pcode AND sc.ocode = " + GVar.LoginUser.OfficeCode.ToString() + " AND sc.scode = " + d_sale_scode.ToString() + "))";
            }

            // Always joined because the category prefix filter below reads pc.code2.
            sql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";

            sql += " INNER JOIN employees AS ce ON (c.charge_code = ce.code))";
            sql += " INNER JOIN employees AS ce2 ON (c.charge_code2 = ce2.code))";
            sql += " INNER JOIN customer_category AS cc ON (cc.code = c.cust_cate_code))";
            sql += " INNER JOIN customer_category2 AS cc2 ON (cc2.code = c.cust_cate2_code))";
            sql += " INNER JOIN customer_category3 AS cc3 ON (cc3.code = c.cust_cate3_code))";

            // Group tables are joined only when a group is selected, matching both the extra
            // parentheses and the pc2 and pc3 filters in the WHERE clause.
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sql += " INNER JOIN product_category2 AS pc2 ON (p.prod_cate_code2 = pc2.code))";
            }

            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sql += " INNER JOIN product_category3 AS pc3 ON (p.prod_cate_code3 = pc3.code))";
            }

            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                sql += " LEFT JOIN constrt AS g ON (m.gcode = g.code))";
            }

            // LEFT JOIN through d.check_code keeps unchecked lines; the pallet join then also
            // comes back empty, and IFNULL fills in the defaults.
            sql += " LEFT JOIN buy_ord_check AS ck ON(d.check_code = ck.midx))";
            sql += " LEFT JOIN pallet AS pal ON(ck.pallet_code = pal.code))";

            sql += " WHERE ";
            // The office filter applies in both modes, including the single-order barcode reload.
            sql += " m.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            // An empty _sMidx means a normal query with all filters; otherwise only the given
            // order is loaded and every filter control is ignored.
            if (_sMidx == "")
            {
                // The same index choice also picks the ORDER BY column near the end.
                if (cmbType.SelectedIndex == 0)
                {
                    sql += " AND m.orddate";
                }
                else
                {
                    sql += " AND m.deliverydate";
                }

                sql += string.Format(" BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);


                // A multi-selection clause is appended straight after m.ccode, so it carries its
                // own operator; a single Code is used only when no multi-selection exists.
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null)
                        sql += string.Format(" AND m.ccode = {0}", fbCustomersBuy.Code);
                }
                else
                {
                    sql += string.Format(" AND m.ccode {0}", fbCustomersBuy.ResultMutiCode);
                }


                // The customer-staff filter applies only when neither a single customer nor a
                // multi-selection is set, because a chosen customer already narrows the rows.
                if (fbCustomersBuy.Code == string.Empty)
                {
                    if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                    {
                        if (fbEmployees_cust.Code != string.Empty)
                        {
                            sql += " AND (c.charge_code = " + fbEmployees_cust.Code + " OR c.charge_code2 = " + fbEmployees_cust.Code + ")";
                        }
                    }
                }

                // Each category filter is added only when items are selected; the helper supplies
                // the operator and the value list.
                if (cmbCustomerCategory.SelectedItems.Count > 0)
                {
                    sql += string.Format(" AND c.cust_cate_code {0} ", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory));
                }

                if (cmbCustomerCategory2.SelectedItems.Count > 0)
                {
                    sql += string.Format(" AND c.cust_cate2_code {0} ", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory2));
                }

                if (cmbCustomerCategory3.SelectedItems.Count > 0)
                {
                    sql += string.Format(" AND c.cust_cate3_code {0} ", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory3));
                }

                if (fbProject.Code != string.Empty)
                {
                    sql += " AND m.gcode = " + fbProject.Code;
                }

                if (fbEmployees_ord.Code != string.Empty)
                {
                    sql += " AND m.charge_code = " + fbEmployees_ord.Code;
                }

                // Product filters have a precedence: a multi-selection wins, then a positive
                // single code; only without either are the name, category and group filters
                // applied.
                if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    {
                        sql += " AND p.code = " + fbProduct.Code;
                    }
                    else
                    {
                        if (fbProduct.Text != string.Empty)
                        {
                            // No wildcards are added, so the name must match exactly unless the
                            // user types % or _ into the text.
                            sql += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                        }

                        if (this.cmbProductCategory.SelectedIndex > 0)
                        {
                            // Prefix match on the category code: a selected value "01" also
                            // matches "0101".
                            sql += " AND pc.code2 LIKE '" + this.cmbProductCategory.SelectedValue?.ToString() + "%'";
                        }

                        if (cmbProductGroup1.SelectedIndex > 0)
                        {
                            sql += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                        }

                        if (cmbProductGroup2.SelectedIndex > 0)
                        {
                            sql += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                        }
                    }
                }
                else
                {
                    sql += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
                }


                if (txtMemo.Text != string.Empty)
                {
                    // Memo is a contains match, with % on both sides of the escaped text.
                    sql += " AND m.remarks LIKE '%" + EscapeSqlText(txtMemo.Text) + "%'";
                }

                if (cmbOrdState.SelectedIndex > 0)
                {
                    // The state index is shifted by two: index 1 filters ordstate -1, index 2
                    // filters 0 and index 3 filters 1; index 0 adds no filter.
                    sql += string.Format(" AND m.ordstate = {0}", cmbOrdState.SelectedIndex - 2);
                }

                // ** 체크박스 필터 로직처리
                int chkCount = GetCheckedCount();
                // With all three boxes checked no clause is added, since together they mean no
                // restriction; the earlier check makes sure at least one is checked here.
                if (chkCount < this.m_chkOutTypes.Length)
                {
                    bool checkedIndexFlag = false;
                    sql += " AND ";

                    // Parentheses only when more than one clause is joined with OR, so the ORs are
                    // not mixed with the ANDs before them; boxes 0 and 2 give AND ((...) OR
                    // d.cancel_qty <> 0).
                    if (chkCount > 1)
                        sql += " (";

                    if (m_chkOutTypes[0].IsChecked == true)
                    {
                        checkedIndexFlag = true;
                        // Not fully shipped: absolute values handle negative quantities, and
                        // zero-quantity lines are included too; for example qty 10 with
                        // out_tot_qty 4 matches.
                        sql += " (ABS(d.qty) > ABS(d.out_tot_qty) OR d.qty = 0)";
                    }

                    if (m_chkOutTypes[1].IsChecked == true)
                    {
                        if (checkedIndexFlag == true)
                            sql += " OR ";
                        else
                            checkedIndexFlag = true;

                        // Fully shipped lines that also have a delivery quantity other than zero.
                        sql += " (ABS(d.qty) <= ABS(d.out_tot_qty) AND d.delivery_qty <> 0)";
                    }

                    if (m_chkOutTypes[2].IsChecked == true)
                    {
                        if (checkedIndexFlag == true)
                            sql += " OR ";
                        else
                            checkedIndexFlag = true;

                        // Lines with any cancelled quantity.
                        sql += "d.cancel_qty <> 0";
                    }

                    if (chkCount > 1)
                        sql += ")";
                }
            }
            else
            {
                // Single-order mode used after a barcode scan; _sMidx comes from the database
                // lookup in SearchInvoiceAfter.
                sql += " AND m.midx  = " + _sMidx;
            }

            if (cmbType.SelectedIndex == 0)
            {
                // Rows are sorted by the chosen date, then order, then line sequence, which keeps
                // each order's lines together for the subtotal grouping.
                sql += " ORDER BY m.orddate, m.midx, d.seq";
            }
            else
            {
                sql += " ORDER BY m.deliverydate, m.midx, d.seq";
            }

            try
            {
                // On an exception the common handler runs and the method returns with the grid
                // still cleared.
                this.m_dtTable = GVar.Db.GetDataTable(sql);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }

            Cursor = System.Windows.Input.Cursors.Arrow;

            this.dataGrid1.ItemsSource = this.m_dtTable;

            // Subtotals are added only when rows exist; an empty result just shows the zero-rows
            // message.
            if (this.m_dtTable.Rows.Count > 0)
            {
                string[] sumColNames = new string[] { "box_qty", "pce_qty", "qty", "check_qty", "check_box_qty", "check_pce_qty" };
                string[] grpKeyIndex = { "orddate", "deliverydate", "comp_name", "midx" };
                // Adds subtotal rows grouped by date, delivery date, customer and order, summing
                // the six quantity columns; the unbound column handler treats only rows whose
                // isSubTotal reads "0" as detail rows.
                this.dataGrid1.AddSubTotalRowMutliIndicate(this.m_dtTable, grpKeyIndex, sumColNames, Properties.Resources.Str04549, "orddate");

                FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC, false);
            }
            else
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false);
            }
        }

        // * 문자열 값을 SQL 리터럴에 넣을 수 있도록 이스케이프.
        private static string EscapeSqlText(string text)
        {
            // Backslashes are doubled before quotes are doubled, so the added quotes are not
            // touched by the backslash step; O'Brien\ becomes O''Brien\\, and null becomes an
            // empty string.
            return text == null ? string.Empty : text.Replace("\\", "\\\\").Replace("'", "''");
        }

        // * 체크인 개수 확인. 
        private int GetCheckedCount()
        {
            // Counts only boxes that are exactly true; an indeterminate box counts as unchecked,
            // the same way the filter clauses treat it.
            int chkCount = 0;
            for (int i = 0; i < this.m_chkOutTypes.Length; i++)
            {
                if (m_chkOutTypes[i].IsChecked == true)
                    chkCount++;
            }

            return chkCount;
        }

        private bool IsExistChecked()
        {
            // Returns on the first checked box; RefreshSheet and the Closing handler both rely on
            // this.
            for (int i = 0; i < this.m_chkOutTypes.Length; i++)
            {
                if (m_chkOutTypes[i].IsChecked == true)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// True gives the VS2010 theme, which marks the single-order barcode view; false returns to
        /// the default theme and clears the barcode box.
        /// </summary>
        private void SetConfirmSpread(bool _bYn)
        {
            if (_bYn)
            {
                ThemeManager.SetThemeName(dataGrid1, "VS2010");
            }
            else
            {
                this.txtSearchInvoice.Text = "";
                ThemeManager.SetThemeName(dataGrid1, "Default");
            }
        }

        #endregion

        #region 6. 검색(찾기) 창 관련 - 거래처, 상품

        /// <summary>
        /// With the project add-on, choosing a customer clears the project and limits later project
        /// searches to that customer's code.
        /// </summary>
        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                fbProject.ClearTextAndCode();
                m_parm.CCode = fbCustomersBuy.GetCodeToInt();
                fbProject.Parms = m_parm;
            }
        }

        #endregion

        #region 7. 최초 실행 부분
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // Closes without querying when the user lacks view authority for this screen.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }

            // The first query runs with the filter values restored in InitControls.
            RefreshSheet();

            dtpDate.Focus();
        }
        #endregion

        #region 상품대분류

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        #endregion

        #region 상품대그룹1 관련

        private void cmbProductGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty when the combo is first filled, so the initial selection is
            // not written back.
            if (!(e.RemovedItems.Count > 0)) // 최초 초기화 시 실행하지 않도록
            {
                return;
            }

            if (cmbProductGroup1.SelectedValue != null)
            {
                m_cfgForm.SetValue("일자별주문현황_상품그룹1", cmbProductGroup1.SelectedValue.ToString());
            }
            else
            {
                // A null selection writes back the value already stored, so the saved group is
                // kept.
                m_cfgForm.SetValue("일자별주문현황_상품그룹1", m_cfgForm.GetValue("일자별주문현황_상품그룹1", "-1"));
            }
        }

        #endregion

        #region 상품대그룹2 관련

        private void cmbProductGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(e.RemovedItems.Count > 0)) // 최초 초기화 시 실행하지 않도록
            {
                return;
            }

            if (cmbProductGroup2.SelectedValue != null)
            {
                m_cfgForm.SetValue("일자별주문현황_상품그룹2", cmbProductGroup2.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("일자별주문현황_상품그룹2", m_cfgForm.GetValue("일자별주문현황_상품그룹2", "-1"));
            }
        }

        #endregion

        #region 기간 구분 관련

        private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(e.RemovedItems.Count > 0)) // 최초 초기화 시 실행하지 않도록
            {
                return;
            }

            // Stores the index as a string; InitControls parses it back on the next load.
            m_cfgForm.SetValue("일자별주문현황_기간구분", cmbType.SelectedIndex.ToString());
        }

        #endregion

        #region 상품/표준/노무비코드 검색


        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // On OK the returned category code is selected and the grid is cleared, so the rows
            // shown always match a query.
            ProductCategoryPopUpWindow win = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);

            win.Owner = this.Owner;

            if (win.ShowDialog() == true)
            {
                this.cmbProductCategory.SelectedValue = win.Code2_Sub_Result;
                this.dataGrid1.ItemsSource = null;
            }
        }

        #endregion

        #region 발주 Detail 셀 더블 클릭

        private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        #endregion

        #region 상품 관련

        /// <summary>
        /// The grid is cleared after any product search, so the user has to query again with the
        /// new product.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            this.dataGrid1.ItemsSource = null;
        }


        // 약식 상품 검색 창과 일반 상품 검색 창 전환
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // The current Parms type is checked through its ToString text, which is the full type
            // name with + before nested types; the finder is rebuilt only when it differs from the
            // configured one, so a PC setting change takes effect on the next focus.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params")
                {
                    ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params();
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    fbProduct.Parms = parms;
                }
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params();
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    fbProduct.Parms = parms;
                }
            }
            else
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductFindWindow.Params parms = new ProductFindWindow.Params();
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    fbProduct.Parms = parms;
                }
            }
        }

        #endregion

        #region 바코드 검수 확인



        private void txtSearchInvoice_KeyDown(object sender, KeyEventArgs e)
        {
            // Without input authority the scanned text is thrown away at once.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT))
            {
                txtSearchInvoice.Text = string.Empty;
                return;
            }

            // Only Enter starts the check, so a scanner that ends with Enter triggers it after the
            // whole code is typed.
            if (e.Key == Key.Return)
            {
                SearchInvoiceAfter();
            }
        }

        #endregion

        #region 바코드 검수 확인

        private void SearchInvoiceAfter()
        {
            string sql = string.Empty;
            string work_order = string.Empty;

            // Empty input is ignored; the dialog below opens for the entered text before the
            // database lookup.
            if (this.txtSearchInvoice.Text.ToString() != string.Empty)
                {

                // 사유입력 창 바로 호출 방식.
                bool? result = new WmsBuyOrderCheckWindow(txtSearchInvoice.Text.ToString()) { Owner = this.Owner }.ShowDialog();

                sql = "";
                    // Looks up the entered text as an order midx in the detail table; GROUP BY
                    // returns a single midx even when the order has many lines.
                    sql = "SELECT a.midx FROM " + m_TableName_D + " AS a";
                    sql += " WHERE";
                    sql += " a.midx = '" + EscapeSqlText(this.txtSearchInvoice.Text.ToString()) + "'";
                    sql += " GROUP BY a.midx";

                    work_order = GVar.Db.ExecuteScalar(sql);

                    if (work_order != "")
                    {
                        // Reloads only the found order, using the confirm theme.
                        RefreshSheet(false, true, work_order);
                    }
                    else
                    {
                        sql = "";
                        sql = "SELECT a.midx FROM " + m_TableName_D + " AS a";
                        sql += " WHERE";
                        sql += " a.midx = '" + EscapeSqlText(this.txtSearchInvoice.Text.ToString()) + "'";
                        sql += " GROUP BY a.midx";

                        work_order = GVar.Db.ExecuteScalar(sql);

                        if (work_order != "")
                        {
                            RefreshSheet(false, true, work_order);
                        }
                    }

                // When the dialog returns true the box is cleared and focused again for the next
                // scan.
                if(result == true)
                {
                    this.txtSearchInvoice.Text = "";
                    this.txtSearchInvoice.Focus();
                }

            }
        }
        #endregion

        #region 출고구분 관련

        private void chkShowRectangle_Click(object sender, RoutedEventArgs e)
        {
            // The choice is saved to the form config.
            m_cfgForm.SetValue("chkShowRectangle", chkShowRectangle.IsChecked.ToString());

            if (chkShowRectangle.IsChecked == true)
            {
                // Checked gives single-row selection and clears the selection on clicks outside
                // the selector; unchecked allows selecting many rows and keeps the selection.
                dataGrid1.SelectionMode = MultiSelectMode.Row;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
            }
            else
            {
                dataGrid1.SelectionMode = MultiSelectMode.MultipleRow;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
            }
        }

        // * 출고구분들 전부 체크. 
        private void btnOutTypeAll_Click(object sender, RoutedEventArgs e)
        {
            // Checking all three means RefreshSheet adds no out-type clause.
            chkOutType1.IsChecked = true;
            chkOutType2.IsChecked = true;
            chkOutType3.IsChecked = true;
        }

        #region 주문상태검색

        private void cmbOrdState_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Re-queries on each user change; the initial fill has no removed items and does not
            // trigger a query.
            if (e.RemovedItems.Count > 0) // 최초 초기화 시 실행하지 않도록
            {
                ControlsUtil.PerformClick(btnQuery);
            }
        }

        #endregion

        #endregion

        #region cts_grid unbound column용 코드 // 가공컬럼 용

        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                // Order state is computed from the row's quantities in a fixed order: zero qty or
                // not fully shipped gives Str00491; otherwise cancel_qty at or above qty gives
                // Str00488; anything else gives Str00495. For example qty 10 and out 3 give
                // Str00491, qty 10, out 10 and cancel 10 give Str00488, and qty 10, out 10 and
                // cancel 0 give Str00495.
                if (e.Column == col_ord_status) // 주문상태
                {
                    string state = string.Empty;
                    // Subtotal rows fail this check and keep no value, so state text appears only
                    // on detail rows.
                    if (e.GetListSourceFieldValue("isSubTotal") != null && e.GetListSourceFieldValue("isSubTotal").ToString() == "0")
                    {
                        // A DBNull qty leaves the state empty.
                        if (e.GetListSourceFieldValue("qty") != System.DBNull.Value)
                        {
                            double qty = System.Convert.ToDouble(e.GetListSourceFieldValue("qty"));
                            double d_qty = System.Convert.ToDouble(e.GetListSourceFieldValue("cancel_qty"));
                            double out_tot_qty = System.Convert.ToDouble(e.GetListSourceFieldValue("out_tot_qty"));

                            if (qty == 0 || (Math.Abs(out_tot_qty) < Math.Abs(qty)))
                            {
                                state = Properties.Resources.Str00491;
                            }

                            else if (Math.Abs(d_qty) >= Math.Abs(qty))
                            {
                                state = Properties.Resources.Str00488;
                            }

                            else
                            {
                                state = Properties.Resources.Str00495;
                            }
                        }
                        e.Value = state;
                        return;
                    }
                }
                else if (e.Column == col_check_state_name) // 검수상태
                {
                    string state = string.Empty;
                    if (e.GetListSourceFieldValue("isSubTotal") != null && e.GetListSourceFieldValue("isSubTotal").ToString() == "0")
                    {


                        if (e.GetListSourceFieldValue("check_state") != System.DBNull.Value)
                        {
                            // check_state 0 gives Str08391, 1 gives Str08392 and any other value
                            // gives Str08393; lines without a check record reach here as 0 because
                            // of the IFNULL in the query.
                            int qty = System.Convert.ToInt32(e.GetListSourceFieldValue("check_state"));

                            if (qty == 0)
                            {
                                state = Properties.Resources.Str08391;
                            }
                            else if (qty == 1)
                            {
                                state = Properties.Resources.Str08392;
                            }
                            else
                            {
                                state = Properties.Resources.Str08393;
                            }
                        }
                        e.Value = state;
                    }
                    
                }
            }
        }

        #endregion
    }
}
