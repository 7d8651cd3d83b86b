/*
 * Shows the purchase order lines that have a load check record for the logged-in office, filtered
 * by date, customer, staff, product and shipment state, and lets the user print or export them or
 * open a scan window by typing or scanning an order number. When the control is constructed, the
 * form and grid settings are read. On load, InitControls prepares the grid, the combo boxes and
 * the find boxes. After the permission check on first render, the grid is filled. RefreshSheet
 * builds one parenthesised MySQL join from the current controls, binds the resulting DataTable and
 * adds subtotal rows. The grid's unbound status columns are then computed row by row from those
 * fields.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

using DevExpress.Data;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Grid;

using J3Main.Modules;
using J3Main.UserControls;
using J3Main.DbObject;

using MjLib;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// WmsBuyOrderLoadManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class WmsBuyOrderLoadManageUC : MdiChildCommon
    {
        /// <summary>
        /// Result of the last query and the grid's ItemsSource; set to null before each query and
        /// replaced only when GetDataTable succeeds.
        /// </summary>
        System.Data.DataTable m_dtTable;

        /// <summary>
        /// BUY mode is passed to the database objects, the customer search parameters and the panel
        /// background colouring, so every part of the form works on the purchase side.
        /// </summary>
        BizMode m_BizMode;
        string m_TableName_M;
        string m_TableName_D;

        string m_TableName_Sub = string.Empty;

        /// <summary>
        /// Per-form settings keyed by this type's name; they hold the checkbox states, the date
        /// type and the product groups across sessions, and m_cfgGrid is looked up from this form's
        /// ID.
        /// </summary>
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;

        /// <summary>
        /// Project search parameters; created only when the project add-on is enabled, and
        /// fbCustomersBuy_AfterFind reads them under the same flag.
        /// </summary>
        ProjectFindWindow.Params m_parm;
        CustomersFindWindow.Params m_CustParams;

        DbObject.SaleOrderMstTable m_dbMst;
        DbObject.SaleOrderDetTable m_dbDet;

        /// <summary>
        /// The three shipment-state checkboxes in a fixed order (waiting, completed, cancelled);
        /// the array index is the suffix of the saved setting key, so keys run from chkOutType0 to
        /// chkOutType2.
        /// </summary>
        CheckBox[] m_chkOutTypes;

        /// <summary>
        /// Fixes the table names to the buy_ord tables used in the query and loads the stored
        /// configuration before any control is touched.
        /// </summary>
        public WmsBuyOrderLoadManageUC()
        {
            InitializeComponent();

            m_BizMode = BizMode.BUY;
            m_TableName_M = "buy_ord_m";
            m_TableName_D = "buy_ord_d";
            m_TableName_Sub = "buy_ord_sd";
            m_dbMst = new DbObject.SaleOrderMstTable(GVar.Db,m_BizMode);
            m_dbDet = new DbObject.SaleOrderDetTable(GVar.Db, m_BizMode, BelnenorMakeType.BASIC);

            // 환경설정 불러오기
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        /// <summary>
        /// InitControls returning false (LoadedCommon refused) closes the form before the grid is
        /// ever queried.
        /// </summary>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // 컨트롤 초기화
            if (!InitControls()) { Close(); return; }
        }

        /// <summary>
        /// Saves the form settings, the checkbox states and the grid layout so the next opening
        /// restores them.
        /// </summary>
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);

            //---------------------------------------
            // 체크 값 저장
            if (IsExistChecked())
            {
                // This runs only when at least one box is ticked, so an all-cleared state is never
                // stored and the previously saved selection is kept for the next load.
                for (int i = 0; i < m_chkOutTypes.Length; i++)
                {
                    // The value is the text of a nullable bool ("True" or "False"); InitControls
                    // compares it against "True" when reading it back.
                    m_cfgForm.SetValue("chkOutType" + i.ToString(), m_chkOutTypes[i].IsChecked.ToString());
                }
            }

            //---------------------------------------
            // 그리드 저장
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// F5 queries, F7 prints and F8 exports, but only without modifier keys, so combinations
        /// such as Ctrl+F5 pass through untouched.
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(this.btnQuery); break;
                case Key.F7: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnPrint); break;
                case Key.F8: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnExcel); break;
            }
        }

        /// <summary>
        /// Printing requires the print permission; the page header repeats the title, the office
        /// and the searched date range.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // 인쇄 권한 검사
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE)) { MsgBox.ShowInformation(Properties.Resources.Str11068); return; }

            //---------------------------------------
            MjWpfControls.MjDataGridPrintContent pc = new MjWpfControls.MjDataGridPrintContent();
            pc.Header.Title = this.Title;
            pc.Header.LeftText = GVar.LoginUser.OfficeName;
            // The header reads, for example, "label 2024-01-01 ~ 2024-01-02", optionally followed
            // by the customer label and name, and then the closing " )" added below.
            pc.Header.CenterText = Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString();
            if (fbCustomersBuy.Code != string.Empty)
            {
                pc.Header.CenterText += Properties.Resources.Str05450 + " " + fbCustomersBuy.Text;
            }
            pc.Header.CenterText += " )";
            pc.IsLandscape = true;

            dataGrid1.PrintDialog(pc, false);
        }

        /// <summary>
        /// Exports the grid as it is currently displayed, including any subtotal rows.
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Sends the search box's query through the Query button, so it follows the same path as
        /// F5.
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Order matters: LoadedCommon must succeed first, the grid has to be styled before data is
        /// bound, and the checkboxes are filled before the first query checks them.
        /// </summary>
        private bool InitControls()
        {
            if (!LoadedCommon(m_cfgForm)) return false;

            // [1]스프래드 초기화
            InitSpread();

            // 제품 구분, 그룹1, 그룹2
            FillComboBoxUtil.Fill(cmbProductCategory, DbObject.ProductCategoryTable.GetFillComboBoxData(true, -1),
               FillComboBoxUtil.TopItemType.ALL);
            // The product group combos start on the last saved code, with -1 as the default; their
            // SelectionChanged handlers keep that setting up to date.
            FillComboBoxUtil.Fill(cmbProductGroup1, DbObject.ProductCategoryGroupTable.GetFillComboBoxData("product_category2"),
                Properties.Resources.Str02258,
                m_cfgForm.GetValue("일자별주문현황_상품그룹1", "-1"));
            FillComboBoxUtil.Fill(cmbProductGroup2, DbObject.ProductCategoryGroupTable.GetFillComboBoxData("product_category3"),
                Properties.Resources.Str02259,
                m_cfgForm.GetValue("일자별주문현황_상품그룹2", "-1"));

            // The array has to exist before any query runs, because GetCheckedCount and
            // IsExistChecked walk it.
            m_chkOutTypes = new CheckBox[] {
                chkOutType1, chkOutType2, chkOutType3
            };

            for (int i = 0; i < m_chkOutTypes.Length; i++)
            {
                // A box with no saved value keeps its XAML state, because its own current state is
                // passed as the default.
                m_chkOutTypes[i].IsChecked = m_cfgForm.GetValue("chkOutType" + i.ToString(), m_chkOutTypes[i].IsChecked.ToString()) == "True";
            }
            // Restores the saved date-column choice: 0 is order date, 1 is check date and 2 is
            // load date, which RefreshSheet uses for both the filter and the sort.
            cmbDateType.SelectedIndex = int.Parse(m_cfgForm.GetValue("날짜검색Type","0"));

            // 날짜
            dtpDate.ToDay();
            // The start date is moved back one day, so the first automatic query covers yesterday
            // through the end date set by ToDay.
            dtpDate.SelectedDate1 = DateTime.Now.AddDays(-1);
            // fb
            m_CustParams = new CustomersFindWindow.Params("");
            m_CustParams.Ocode = GVar.LoginUser.OfficeCode;
            // Multi-select makes the box fill ResultMutiCode, which RefreshSheet prefers over the
            // single Code.
            m_CustParams.IsAllowMultiSelect = true;

            m_CustParams.BizMode = m_BizMode;
            fbCustomersBuy.Parms = m_CustParams;

            // fb_프로젝트 매니지사용인경우만
            if (GVar.ConfigDB.AddonProjectManage)
            {
                // Project search is restricted to the login office; the project panel and grid
                // column appear only with this add-on.
                m_parm = new ProjectFindWindow.Params("");
                m_parm.Ocode = GVar.LoginUser.OfficeCode;
                fbProject.Parms = m_parm;
                pnlFbProject.Visibility = Visibility.Visible;
            }
            else
            {
                pnlFbProject.Visibility = Visibility.Collapsed;
            }


            //코파스 사용여부
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // Three product search windows are possible, chosen by two PC-level settings; the
                // first setting takes precedence over the second, and all three allow
                // multi-select.
                ProductDalvazoFindWindow.Params parm2 = new ProductDalvazoFindWindow.Params("");
                parm2.IsAllowMultiSelect = true;
                parm2.IsMultiQtyView = false;
                fbProduct.Parms = parm2;
            }
            else
            {
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
                {
                    ProductFindWindow.Params parm = new ProductFindWindow.Params("");
                    parm.IsAllowMultiSelect = true;
                    parm.IsMultiQtyView = false;
                    fbProduct.Parms = parm;
                }
                else
                {
                    ProductInformalFindWindow.Params parm3 = new ProductInformalFindWindow.Params("");
                    parm3.IsAllowMultiSelect = true;
                    parm3.IsMultiQtyView = false;
                    fbProduct.Parms = parm3;
                }
            }

            //거래처 2차, 3차
            FillComboBoxUtil.Fill(cmbCustomerCategory, DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category"));
            FillComboBoxUtil.Fill(cmbCustomerCategory2, DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category2"));
            FillComboBoxUtil.Fill(cmbCustomerCategory3, DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category3"));

            return true;
        }

        /// <summary>
        /// Sets the formats, visibility and footer totals of the grid columns; summaries are
        /// registered once here, and the rows bound later feed them.
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.None);
            // Total and checked quantities use the configured number of decimal places, while the
            // box and piece columns below use zero decimals.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("check_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("box_qty", 0, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("pce_qty", 0, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("check_box_qty", 0, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("check_pce_qty", 0, false, false, true, false);

            // The const_name column comes only from the project join, so it is hidden, unprintable
            // and removed from the chooser when the add-on is off.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                dataGrid1.Columns["const_name"].Visible = true;
                dataGrid1.Columns["const_name"].AllowPrinting = true;
                dataGrid1.Columns["const_name"].ShowInColumnChooser = true;
            }
            else
            {
                dataGrid1.Columns["const_name"].Visible = false;
                dataGrid1.Columns["const_name"].AllowPrinting = false;
                dataGrid1.Columns["const_name"].ShowInColumnChooser = false;
            }
            
            ////박스 피스 사용여부 보이기
            if (GVar.IsBoxUse)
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
            // Footer sums for the six quantity columns, all formatted with the quantity decimal
            // setting.
            dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("box_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("pce_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("check_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("check_box_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("check_pce_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);

            // 찾기 등 버튼들 배경 칠하기
            ControlsUtil.SetDocumentPanelBackground(this.backPanel, m_BizMode);
        }

        /// <summary>
        /// Prepares user text for single-quoted MySQL literals: null becomes empty, each backslash
        /// is doubled and each quote is doubled. For example, O'Ne\l becomes O''Ne\\l.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            if (value == null) return string.Empty;
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Builds and runs the grid query. With an empty _sMidx, the filter controls apply; with a
        /// value, only that order is selected. _bConfirmYn switches the grid theme to mark the scan
        /// lookup. The method does nothing if no shipment-state box is ticked.
        /// </summary>
        private void RefreshSheet(bool isSkipMsgBox = false, bool _bConfirmYn = false, string _sMidx = "")
        {
            // This runs before the early return, so a normal search always clears the scan box and
            // restores the default theme.
            SetConfirmSpread(_bConfirmYn);

            // 입력 체크
            if (!IsExistChecked()) { MsgBox.ShowInformation(Properties.Resources.Str04268); return; }

            String sQuery = String.Empty;

            // Every join below closes one parenthesis. The fixed part opens sixteen to match its
            // sixteen joins, and each optional join (project, group 1, group 2) adds its opening
            // parenthesis here, so the count always balances.
            string _sqlSelectFrom = string.Empty;

            // 프로젝트 매니지 기본 쿼리
            if (GVar.ConfigDB.AddonProjectManage)
            {
                _sqlSelectFrom += "(";
            }
            // 제품 그룹1
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                _sqlSelectFrom += "(";
            }

            // 제품 그룹2
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                _sqlSelectFrom += "(";
            }

            // The old result is unbound first, so a failed query leaves the grid empty instead of
            // showing stale rows.
            dataGrid1.ItemsSource = null;
            m_dtTable = null;

            this.Cursor = Cursors.Wait;

            // The first storehouse of the office picks the stock row used for the jqty column.
            int _iHouseCode = DbObject.StoreHousesTable.GetFirstDataInCache(GVar.Db, GVar.LoginUser.OfficeCode);

            sQuery = " SELECT DATE_FORMAT(m.orddate, '%Y-%m-%d') as orddate, m.deliverydate, m.midx, d.seq, m.route, m.ordstate";
            sQuery += ", c.comp_name, c.comp_alias, m.remarks as master_remarks, e.name as ord_charge_name, d.pcode, d.pname, d.pnorm";
            sQuery += ", m.ccode, c.code2 AS ccode2";
            sQuery += ", c.code1 AS ccode1";
            // non_qty is ordered minus shipped quantity, and remain_amt is that quantity times the
            // price. For example, 10 ordered with 4 shipped at 500 gives 6 and 3000.
            sQuery += " , d.out_tot_qty, d.qty, d.delivery_qty, d.cancel_qty, d.delay_qty, d.keep_qty, d.qty - d.out_tot_qty as non_qty, d.price, d.tot_amt, (d.qty - out_tot_qty) * price AS remain_amt, d.remarks AS detail_remarks, pd.loadplace";
            sQuery += " , m.consignee_name, m.consignee_telno, m.consignee_hpno, CONCAT(m.consignee_zipcode, ' ', m.consignee_addr_m, ' ', m.consignee_addr_d) as consignee_address";
            sQuery += " , m.transport_msg, m.tracking_number, cd.name as freight_term_name";
            sQuery += " , p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, pd.buyprice AS buy_price, pd.saleprice AS sale_price";
            if (GVar.ConfigDB.AddonProjectManage)
            {
                sQuery += ", g.const_name";
            }
            sQuery += ", d.box_qty, d.pce_qty";
            sQuery += ", d.data_created, d.data_creator, d.data_updated, d.data_updater";
            sQuery += ", d.input_type";
            sQuery += ", pmk.name AS maker_name";
            sQuery += ", d.sup_amt, d.vat";
            sQuery += ", p.unit";
            sQuery += ", ce.name AS cust_charge_name, ce2.name AS cust_charge2_name, cc.name AS cust_cate_name, cc2.name AS cust_cate2_name, cc3.name AS cust_cate3_name";
            sQuery += ", IFNULL(sc.qty, 0) as jqty";

            sQuery += " ,IFNULL(ck.midx, 0) AS check_midx";
            // Empty or null check and load dates come back as empty strings instead of formatted
            // dates, so those cells show blank.
            sQuery += " ,CASE WHEN IFNULL(ck.checkdate,'') = '' THEN '' ELSE DATE_FORMAT(ck.checkdate, '%Y-%m-%d') END checkdate";
            sQuery += " ,CASE WHEN IFNULL(ck.loaddate,'') = '' THEN '' ELSE DATE_FORMAT(ck.loaddate, '%Y-%m-%d') END loaddate";
            sQuery += " ,IFNULL(ck.qty, 0) AS check_qty";
            sQuery += " ,IFNULL(ck.box_qty, 0) AS check_box_qty";
            sQuery += " ,IFNULL(ck.pce_qty, 0) AS check_pce_qty";
            sQuery += " ,IFNULL(ck.bowl_qty, 0) AS check_bowl_qty";
            sQuery += " ,IFNULL(ck.pallet_code, 0) AS pallet_code";
            sQuery += " ,IFNULL(ck.pallet_num, '') AS pallet_num";
            sQuery += " ,IFNULL(ck.check_state, 0) AS check_state";
            sQuery += " ,IFNULL(pal.name, '') AS pallet_name";

            // The table names come from fields fixed in the constructor, not from user input.
            sQuery += " FROM " + _sqlSelectFrom + "((((((((((((((((" + m_TableName_M + " AS m";
            sQuery += " INNER JOIN " + m_TableName_D + " AS d ON (m.midx = d.midx))";
            sQuery += " INNER JOIN customers AS c ON (m.ccode = c.code))";
            sQuery += " INNER JOIN employees AS e ON (m.charge_code = e.code))";
            sQuery += " INNER JOIN product_m AS p ON (d.pcode = p.code))";
            // The product detail row is taken for the login office only, so buy_price and
            // sale_price are this office's prices.
            sQuery += " INNER JOIN product_d AS pd ON (pd.pcode = d.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode + "))";
            sQuery += " INNER JOIN product_maker as pmk on (p.maker_code = pmk.code))";
            // The freight term name comes from code category 16, and GetTransTable and GetTransWhr
            // supply the table and extra condition used for that lookup.
            sQuery += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS cd ON (cd.cate_code = 16 AND cd.code = m.freight_term" + GMod.GetTransWhr("cd") + "))";
            if (GVar.ConfigDB.AddonWms)
            {
                // With WMS, stock is summed per product, office and storehouse first, so each
                // order line joins at most one stock row. Without WMS, stock_current is joined
                // directly.
                sQuery += " LEFT JOIN (SELECT a.pcode, a.ocode, a.scode, SUM(a.qty) AS qty FROM stock_current AS a";
                sQuery += " WHERE";
                sQuery += " a.scode = " + _iHouseCode;
                sQuery += " GROUP BY a.pcode, a.ocode, a.scode) AS sc ON (p.code = sc.pcode AND sc.ocode = " + GVar.LoginUser.OfficeCode + " AND sc.scode = " + _iHouseCode + "))";
            }
            else
            {
                sQuery += " LEFT JOIN stock_current AS sc ON (p.code = sc.pcode AND sc.ocode = " + GVar.LoginUser.OfficeCode + " AND sc.scode = " + _iHouseCode + "))";
            }
            sQuery += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            sQuery += " INNER JOIN employees AS ce ON (c.charge_code = ce.code))";
            sQuery += " INNER JOIN employees AS ce2 ON (c.charge_code2 = ce2.code))";
            sQuery += " INNER JOIN customer_category AS cc ON (cc.code = c.cust_cate_code))";
            sQuery += " INNER JOIN customer_category2 AS cc2 ON (cc2.code = c.cust_cate2_code))";
            sQuery += " INNER JOIN customer_category3 AS cc3 ON (cc3.code = c.cust_cate3_code))";
            // 제품 그룹1
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                // Group joins are added only when a group is selected, matching the parentheses
                // added above and the pc2/pc3 filters further down.
                sQuery += " INNER JOIN product_category2 AS pc2 ON (p.prod_cate_code2 = pc2.code))";
            }

            // 제품 그룹2
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sQuery += " INNER JOIN product_category3 AS pc3 ON (p.prod_cate_code3 = pc3.code))";
            }

            // 프로젝트 매니지
            if (GVar.ConfigDB.AddonProjectManage)
            {
                sQuery += " LEFT JOIN constrt AS g ON (m.gcode = g.code))";
            }

            // These are inner joins, so only lines that have a load check record with an existing
            // pallet are listed; lines without one are dropped.
            sQuery += " INNER JOIN buy_ord_check AS ck ON(d.check_code = ck.midx))";
            sQuery += " INNER JOIN pallet AS pal ON(ck.pallet_code = pal.code))";

            sQuery += " WHERE ";
            // The office condition always applies, even when the query is for a single scanned
            // order.
            sQuery += " m.ocode = " + GVar.LoginUser.OfficeCode;

            //전체검색
            if (_sMidx == "")
            {
                // 일자
                if (cmbDateType.SelectedIndex == 0)
                {
                    // The selected date type decides which column is range-filtered; the load date
                    // uses IFNULL so a missing date compares as empty text.
                    sQuery += " AND m.orddate";
                }
                else if (cmbDateType.SelectedIndex == 1)
                {
                    sQuery += " AND ck.checkdate";
                }
                else if (cmbDateType.SelectedIndex == 2)
                {
                    sQuery += " AND IFNULL(ck.loaddate,'')";
                }
                // Both bounds are inclusive through BETWEEN. On a datetime column, the end bound
                // is midnight at the start of the end day.
                sQuery += string.Format(" BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                // 거래처
                //mulit 거래처
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    // A multi-selection takes precedence; the single code is used only when
                    // ResultMutiCode is empty or null.
                    if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null)
                    {
                        sQuery += string.Format(" AND m.ccode = {0}", fbCustomersBuy.Code);
                    }
                }
                else
                {
                    // ResultMutiCode is appended right after the column, so it must carry its own
                    // comparison, such as an IN list.
                    sQuery += string.Format(" AND m.ccode {0}", fbCustomersBuy.ResultMutiCode);
                }

                //1차 거래처별 담당자
                if (fbCustomersBuy.Code == string.Empty)
                {
                    // The customer staff filter applies only when no customer is chosen, and it
                    // matches either of the customer's two staff fields.
                    if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                    {
                        if (fbEmployees_cust.Code != string.Empty)
                        {
                            sQuery += " AND (c.charge_code = " + fbEmployees_cust.Code + " OR c.charge_code2 = " + fbEmployees_cust.Code + ")";
                        }
                    }
                }
                //거래처 2차,3차
                if (cmbCustomerCategory.SelectedItems.Count > 0)
                {
                    // Each customer category filter is added only when items are selected;
                    // GetComboBoxEditString supplies the comparison that follows the column.
                    sQuery += string.Format(" AND c.cust_cate_code {0} ", FillComboBoxUtil.GetComboBoxEditString(this.cmbCustomerCategory));
                }
                if (cmbCustomerCategory2.SelectedItems.Count > 0)
                {
                    sQuery += string.Format(" AND c.cust_cate2_code {0} ", FillComboBoxUtil.GetComboBoxEditString(this.cmbCustomerCategory2));
                }
                if (cmbCustomerCategory3.SelectedItems.Count > 0)
                {
                    sQuery += string.Format(" AND c.cust_cate3_code {0} ", FillComboBoxUtil.GetComboBoxEditString(this.cmbCustomerCategory3));
                }
                // 프로젝트 매니지
                if (fbProject.Code != string.Empty)
                {
                    // fbProject.Code is read even when the project panel is collapsed; the g alias
                    // is joined only under the add-on.
                    sQuery += " AND m.gcode = " + fbProject.Code;
                }
                // 담당자
                if (fbEmployees_ord.Code != string.Empty)
                {
                    sQuery += " AND m.charge_code = " + fbEmployees_ord.Code;
                }
                // 상품
                //mulit 단품코드
                if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    // A single product code above zero filters by exact code. Otherwise, the name
                    // and category filters below apply, so those filters are ignored whenever a
                    // product is chosen.
                    if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    {
                        sQuery += " AND p.code = " + fbProduct.Code;
                    }
                    else
                    {
                        if (fbProduct.Text != string.Empty)
                        {
                            // No wildcards are added here, so the name must match in full unless
                            // the user types % or _ themselves.
                            sQuery += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                        }
                        // 제품구분
                        if (cmbProductCategory.SelectedIndex > 0)
                        {
                            // Prefix match on the category code: a selected value of 01 also
                            // matches 0101 and 0102.
                            sQuery += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";
                        }
                        // 제품 그룹1
                        if (cmbProductGroup1.SelectedIndex > 0)
                        {
                            sQuery += " AND pc2.code = " + cmbProductGroup1.SelectedValue;
                        }

                        // 제품 그룹2
                        if (cmbProductGroup2.SelectedIndex > 0)
                        {
                            sQuery += " AND pc3.code = " + cmbProductGroup2.SelectedValue;
                        }
                    }
                }
                else
                {
                    sQuery += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
                }

                // 메모
                if (txtMemo.Text != string.Empty)
                {
                    // Memo text is wrapped in % on both sides, so it matches anywhere in the order
                    // remarks.
                    sQuery += " AND m.remarks LIKE '%" + EscapeSqlText(txtMemo.Text) + "%'";
                }
                // 상태
                if (cmbOrdState.SelectedIndex > 0)
                {
                    // Index 0 means all states; the other indexes map to state index minus 2, so 1
                    // gives -1, 2 gives 0 and 3 gives 1.
                    sQuery += string.Format(" AND m.ordstate = {0}", cmbOrdState.SelectedIndex - 2);
                }

                // 출고구분 옵션
                int _iCheckedCount = GetCheckedCount();
                // With all three boxes ticked, no condition is added, so every state is shown.
                // With none ticked, the method already returned.
                if (_iCheckedCount < m_chkOutTypes.Length)
                {
                    bool _bOne = false;
                    sQuery += " AND ";
                    // Two ticked boxes are joined by OR inside parentheses, so the OR does not
                    // bind to the earlier AND conditions. For example: AND ( (waiting) OR
                    // (completed) ).
                    if (_iCheckedCount > 1)
                    {
                        sQuery += " (";
                    }

                    // 출고대기
                    if (chkOutType1.IsChecked == true)
                    {
                        _bOne = true;
                        // Waiting: shipped is smaller than ordered in absolute value, or the
                        // ordered quantity is zero; Abs keeps negative return quantities in the
                        // same comparison.
                        sQuery += " (ABS(d.qty) > ABS(d.out_tot_qty) OR d.qty = 0)";
                    }

                    // 출고완료
                    if (chkOutType2.IsChecked == true)
                    {
                        if (_bOne)
                        {
                            sQuery += " OR ";
                        }
                        else
                        {
                            _bOne = true;
                        }
                        // Completed: shipped is at least the absolute ordered quantity and some
                        // delivery was recorded.
                        sQuery += " (ABS(d.qty) <= ABS(d.out_tot_qty) AND d.delivery_qty <> 0)";
                    }

                    // 출고취소
                    if (chkOutType3.IsChecked == true)
                    {
                        if (_bOne)
                        {
                            sQuery += " OR ";
                        }
                        else
                        {
                            _bOne = true;
                        }
                        // Cancelled: any cancelled quantity, which can overlap with the other two
                        // states.
                        sQuery += "d.cancel_qty <> 0";
                    }

                    if (_iCheckedCount > 1)
                    {
                        sQuery += ")";
                    }
                }
            }
            //검색상세창
            else
            {
                // A scanned order ignores all other filters, including the date range.
                sQuery += " AND m.midx  = " + _sMidx;
            }

            // Sorting follows the chosen date column, then order and line, which keeps each
            // order's lines together for the subtotal grouping.
            if (cmbDateType.SelectedIndex == 0)
            {
                sQuery += " ORDER BY m.orddate, m.midx, d.seq";
            }
            else if (cmbDateType.SelectedIndex == 1)
            {
                sQuery += " ORDER BY ck.checkdate, m.midx, d.seq";
            }
            else if (cmbDateType.SelectedIndex == 2)
            {
                sQuery += " ORDER BY ck.loaddate, m.midx, d.seq";
            }

            try
            {
                // On failure, the cursor is restored, the shared exception handler reports the
                // error, and the grid stays unbound.
                m_dtTable = GVar.Db.GetDataTable(sQuery, true, false);
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                GMod.ExceptionCommon(ex);
                return;
            }

            this.Cursor = Cursors.Arrow;

            // Binding happens before the subtotals are added, so AddSubTotalRowMutliIndicate works
            // on the table the grid already shows.
            dataGrid1.ItemsSource = m_dtTable;

            if (m_dtTable.Rows.Count > 0)
            {
                string[] sSums = new string[] { "box_qty", "pce_qty", "qty", "check_qty", "check_box_qty", "check_pce_qty" };
                string[] sGroups = new string[] { "orddate", "deliverydate", "comp_name", "midx"};
                // Subtotal rows are inserted per order date, delivery date, customer and order,
                // summing the six quantity columns. The status columns are left blank for these
                // rows.
                dataGrid1.AddSubTotalRowMutliIndicate(m_dtTable, sGroups, sSums, Properties.Resources.Str04549, "orddate");

                FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC);
            }
            else
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
            }
        }

        /// <summary>
        /// Counts the ticked shipment-state boxes; RefreshSheet uses it to decide whether to filter
        /// at all and whether to add parentheses.
        /// </summary>
        int GetCheckedCount()
        {
            int count = 0;
            for (int i = 0; i < m_chkOutTypes.Length; i++)
            {
                if (m_chkOutTypes[i].IsChecked == true)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// True as soon as one box is ticked; it guards both the query and the saving of the box
        /// states on close.
        /// </summary>
        bool IsExistChecked()
        {
            for (int i = 0; i < m_chkOutTypes.Length; i++)
            {
                if (m_chkOutTypes[i].IsChecked == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The VS2010 theme marks a result from a scanned order. Any other query restores the
        /// default theme and clears the scan box.
        /// </summary>
        private void SetConfirmSpread(bool _bYn)
        {
            if (_bYn)
            {
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(dataGrid1, "VS2010");
            }
            else
            {
                txtSearchInvoice.Text = "";
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(dataGrid1, "Default");
            }
        }

        /// <summary>
        /// After a customer is picked, the chosen project is cleared and the project search is
        /// limited to the first selected customer code.
        /// </summary>
        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
            if (GVar.ConfigDB.AddonProjectManage)
            {
                fbProject.ClearTextAndCode();
                m_parm.CCode = fbCustomersBuy.GetCodeToInt(0);
                fbProject.Parms = m_parm;
            }
        }

        /// <summary>
        /// Checks permission before the first automatic query, so a user without view rights never
        /// runs it.
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            //권한체크
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }

            //--------------------------------------
            // 데이터 로딩
            this.RefreshSheet();
            dtpDate.Focus();
        }

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int removeCount = e.RemovedItems.Count;
        }

        /// <summary>
        /// A first selection removes nothing, so the stored default set during filling is not
        /// written back.
        /// </summary>
        private void cmbProductGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

            if (cmbProductGroup1.SelectedValue != null)
            {
                m_cfgForm.SetValue("일자별주문현황_상품그룹1", cmbProductGroup1.SelectedValue.ToString());
            }
            else
            {
                // With no selection, the stored value is written back unchanged, so the last saved
                // group survives.
                m_cfgForm.SetValue("일자별주문현황_상품그룹1", m_cfgForm.GetValue("일자별주문현황_상품그룹1", "-1"));
            }
        }

        private void cmbProductGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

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
        /// After choosing a category in the popup, the grid is emptied so the rows shown always
        /// match the filters just changed.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow pcw = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            pcw.Owner = Owner;
            if (pcw.ShowDialog() == true)
            {
                cmbProductCategory.SelectedValue = pcw.Code2_Sub_Result;
                dataGrid1.ItemsSource = null;
            }
        }

        private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// A new product choice empties the grid until the next query.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            dataGrid1.ItemsSource = null;
        }

        /// <summary>
        /// Re-reads the two PC settings each time the box gets focus and swaps the search
        /// parameters when their type no longer matches, so a change to the settings takes effect
        /// without reopening the form.
        /// </summary>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            //코파스 사용여부
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // The default ToString of the parameter object returns its full type name, where +
                // marks a nested class, so these comparisons identify which search window is
                // currently configured.
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductDalvazoFindWindow.Params parm = new ProductDalvazoFindWindow.Params("");
                    parm.IsAllowMultiSelect = true;
                    parm.IsMultiQtyView = false;
                    fbProduct.Parms = parm;
                }
            }
            else
            {
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
                {
                    if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                    {
                        ProductFindWindow.Params parm = new ProductFindWindow.Params("");
                        parm.IsAllowMultiSelect = true;
                        parm.IsMultiQtyView = false;
                        fbProduct.Parms = parm;
                    }
                }
                else
                {
                    if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                    {
                        ProductInformalFindWindow.Params parm2 = new ProductInformalFindWindow.Params("");
                        parm2.IsAllowMultiSelect = true;
                        parm2.IsMultiQtyView = false;
                        fbProduct.Parms = parm2;
                    }
                }
            }
        }

        /// <summary>
        /// Scanning requires input permission; without it, the typed text is discarded.
        /// </summary>
        private void txtSearchInvoice_KeyDown(object sender, KeyEventArgs e)
        {
            // 쓰기 권한 검사
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT))
            {
                txtSearchInvoice.Text = string.Empty;
                return;
            }

            if (e.Key == Key.Return)
            {
                SearchInvoiceAfter();
            }
        }

        /// <summary>
        /// Opens the load window for the scanned number, then looks the number up as an order index
        /// in the detail table and, if it is found, shows only that order in the confirmation
        /// theme.
        /// </summary>
        private void SearchInvoiceAfter()
        {
            string _sql = string.Empty;
            string _sResult = string.Empty;
            if (txtSearchInvoice.Text.ToString() != string.Empty)
            {
                //스캔 출고 확인시
                WmsBuyOrderLoadWindow BORw = new WmsBuyOrderLoadWindow(txtSearchInvoice.Text.ToString());
                // The window is modal, so the grid refresh below runs only after the user closes
                // it.
                BORw.Owner = this.Owner;
                bool? result = BORw.ShowDialog();

                _sql = "";
                _sql = "SELECT a.midx FROM " + m_TableName_D + " AS a";
                _sql += " WHERE";
                _sql += " a.midx = '" + EscapeSqlText(txtSearchInvoice.Text.ToString()) + "'";
                _sql += " GROUP BY a.midx";

                _sResult = GVar.Db.ExecuteScalar(_sql,false);
                // ExecuteScalar returning empty means no detail line has that index, and the grid
                // is left as it was.
                if (_sResult != "")
                {
                    RefreshSheet(false, true, _sResult);
                }
                else
                {
                    _sql = "";
                    _sql = "SELECT a.midx FROM " + m_TableName_D + " AS a";
                    _sql += " WHERE";
                    _sql += " a.midx = '" + EscapeSqlText(txtSearchInvoice.Text.ToString()) + "'";
                    _sql += " GROUP BY a.midx";

                    _sResult = GVar.Db.ExecuteScalar(_sql,false);
                    if (_sResult != "")
                    {
                        RefreshSheet(false, true, _sResult);
                    }
                }

                // Only a confirmed window clears the box and refocuses it, ready for the next
                // scan.
                if (result == true)
                {
                    txtSearchInvoice.Text = "";
                    txtSearchInvoice.Focus();
                }
            }
        }

        /// <summary>
        /// Saves the choice and switches between whole-row selection and cell selection; the
        /// setting that keeps selection on outside clicks is turned off in row mode and on in cell
        /// mode.
        /// </summary>
        private void chkShowRectangle_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkShowRectangle", chkShowRectangle.IsChecked.ToString());
            if (chkShowRectangle.IsChecked == true)
            {
                dataGrid1.SelectionMode = MultiSelectMode.Row;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
            }
            else
            {
                dataGrid1.SelectionMode = MultiSelectMode.Cell;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
            }
        }

        /// <summary>
        /// Ticks all three boxes, which removes the shipment-state condition on the next query.
        /// </summary>
        private void btnOutTypeAll_Click(object sender, RoutedEventArgs e)
        {
            chkOutType1.IsChecked = true;
            chkOutType2.IsChecked = true;
            chkOutType3.IsChecked = true;
        }

        /// <summary>
        /// Changing the order state runs the query at once, but not on the initial selection, which
        /// removes nothing.
        /// </summary>
        private void cmbOrdState_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Fills the two unbound text columns only for data rows whose isSubTotal field is "0";
        /// subtotal rows and rows without that field get no value.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                //----------------------------
                // 컬럼별 로직
                if (e.Column == col_ord_status) // 출고상태
                {
                    string _output = string.Empty;
                    if (e.GetListSourceFieldValue("isSubTotal") != null && e.GetListSourceFieldValue("isSubTotal").ToString() == "0")
                    {
                        // A null qty leaves the output empty, so the cell is blank instead of
                        // causing a conversion error.
                        if (e.GetListSourceFieldValue("qty") != DBNull.Value)
                        {
                            double _dQty = Convert.ToDouble(e.GetListSourceFieldValue("qty"));
                            double _dCancelQty = Convert.ToDouble(e.GetListSourceFieldValue("cancel_qty"));
                            double _dOutTotQty = Convert.ToDouble(e.GetListSourceFieldValue("out_tot_qty"));

                            // Order of tests: waiting first, then cancelled, then completed. For
                            // example, with qty 10: out 4 is waiting; out 10 and cancel 10 is
                            // cancelled; out 10 and cancel 0 is completed.
                            if (_dQty == 0 || Math.Abs(_dOutTotQty) < Math.Abs(_dQty))
                            {
                                _output = Properties.Resources.Str00491;
                            }
                            else if (Math.Abs(_dCancelQty) >= Math.Abs(_dQty))
                            {
                                _output = Properties.Resources.Str00488;
                            }
                            else
                            {
                                _output = Properties.Resources.Str00495;
                            }
                        }
                        e.Value = _output;
                    }
                }
                else if(e.Column == col_check_state_name) // 검수상태
                {
                    string _output = string.Empty;
                    if (e.GetListSourceFieldValue("isSubTotal") != null && e.GetListSourceFieldValue("isSubTotal").ToString() == "0")
                    {
                        if (e.GetListSourceFieldValue("check_state") != DBNull.Value)
                        {
                            // Check state 0 and 1 get their own labels, and every other value,
                            // including unknown codes, shares the third label.
                            int _iState = Convert.ToInt32(e.GetListSourceFieldValue("check_state"));
                            if (_iState == 0)
                            {
                                _output = Properties.Resources.Str08391;
                            }
                            else if (_iState == 1)
                            {
                                _output = Properties.Resources.Str08392;
                            }
                            else
                            {
                                _output = Properties.Resources.Str08393;
                            }
                        }
                        e.Value = _output;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the date-column index for the next opening; the first selection, which removes
        /// nothing, is not saved.
        /// </summary>
        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

            m_cfgForm.SetValue("날짜검색Type", cmbDateType.SelectedIndex.ToString());
        }
    }
}
