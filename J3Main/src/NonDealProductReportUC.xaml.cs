/*
 * Lists products that had no purchase, no sale, or neither within a chosen period, with current
 * stock split into box, bowl and piece quantities. InitControls runs on load: it fills the office,
 * storehouse, rack, category and group filters and sets up the grid columns. After that, changing
 * a filter only clears the grid so stale rows are not shown. RefreshSheet is reached from the
 * query button, F5 or the search box; it builds one SQL string from the filter state, loads it
 * into m_dtTable and binds it. Print and Excel export use whatever the grid shows, and form and
 * grid layouts are saved through the two config objects on closing.
 */
using DevExpress.Xpf.Printing;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.Modules;
using J3Main.UserControls;
using J3Main.Properties;
using J3Main.DbObject;

// ======
namespace J3Main
{
    /// <summary>
    /// NonDealProductReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class NonDealProductReportUC : MdiChildCommon
    {
        /// <summary>
        /// Holds the last query result; it is replaced on each RefreshSheet and bound as the grid's
        /// ItemsSource.
        /// </summary>
        private DataTable m_dtTable = null;

        /// <summary>
        /// Form settings are keyed by this class's name, and their ID also keys the grid settings
        /// loaded into m_cfgGrid.
        /// </summary>
        private IConfigManager m_cfgForm = null;
        /// <summary>
        /// Grid settings are passed to SetMjStyle so the saved column layout applies.
        /// </summary>
        private IConfigManager m_cfgGrid = null;

        /// <summary>
        /// Kept as a field so the office handler can change Ocode on this same object and hand it
        /// back to fbCustomers.
        /// </summary>
        private CustomersFindWindow.Params m_CustParams = null;

        // ----------
        // Constructor
        public NonDealProductReportUC()
        {
            // xaml에서 정의한 wpf 컨트롤을 생성합니다.
            InitializeComponent();

            // thisForm의 Config관리 객체를 생성하고 로드합니다.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);

            // grid의 Config관리 객체를 생성하고 로드합니다.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        // ----------
        #region Events

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes instead of showing half-initialised
            // filters.
            if(InitControls() == false)
            {
                this.Close();
                return;
            }
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // The form config is stored first, then the grid's column layout is saved.
            ClosingCommon(m_cfgForm);

            // grid의 컬럼너비, 순서, 정렬방향을 저장합니다.
            dataGrid1.MjSaveLayout();
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // https://msdn.microsoft.com/ko-kr/library/system.windows.input.key(v=vs.110).aspx
            // https://msdn.microsoft.com/ko-kr/library/system.windows.input.modifierkeys(v=vs.110).aspx
            switch (e.Key)
            {
                // Shortcuts go through the buttons so the checks inside their handlers still
                // apply; each fires only with no modifier held, so Ctrl+F5, for example, is
                // ignored.
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnQuery);
                    break;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnPrint);
                    break;

                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnExcel);
                    break;
            }
        }

        /// <summary>
        /// Printing is refused with an information message unless the user has the print
        /// permission; the landscape page header carries the window title, the user's office and
        /// the selected period.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // 인쇄권한 체크
            if (GVar.Auth.GetValue("(GV)PrintYn", J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068);
                return;
            }

            // 인쇄할 내용을 구성합니다-Header, Footer, PageSetup
            MjDataGridPrintContent mjprint = new MjDataGridPrintContent();
            mjprint.Header.Title = this.Title;

            mjprint.Header.LeftText = GVar.LoginUser.OfficeName;
            // The centre text is the resource label followed by "start ~ end)" in the short date
            // format of both picked dates.
            mjprint.Header.CenterText = Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString() + ")";

            mjprint.IsLandscape = true;

            // 출력처리합니다. 결과는 false면 실패입니다.
            dataGrid1.PrintDialog(mjprint, false, null, true);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports the current grid contents through the shared helper; the positional flags
            // are interpreted there.
            GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true, false, false, "", "", false);
        }

        // 조회버튼 클릭시 그리드를 갱신합니다.
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        // 닫기 버튼 클릭 이벤트 핸들러
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        // SearchManageBox의 조회(search버튼 또는 엔터키)버튼 클릭시 그리드를 갱신합니다.
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            // Routed through the button so the search box and the button share one path into
            // RefreshSheet.
            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        // ----------
        #region Initialize : 폼 Load시점에서 폼 초기화 등을 처리합니다.

        // 화면에 사용되는 기본 컨트롤들을 초기화합니다.
        private bool InitControls()
        {
            // 콤보박스등의 컨트롤들은 xaml에서 x:Name으로 정의하고 MdiChildCommon의 메소드 호출로 XXX_Loaded()이벤트 핸들러 프로그래밍/생성시 이용합니다.
            if (LoadedCommon(m_cfgForm) == false) return false;

            #region 제품군콤보박스
            // Filled with an ALL top item at index 0; RefreshSheet treats index 0 of each filter
            // combo as no filter.
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true), FillComboBoxUtil.TopItemType.ALL);
            #endregion 제품군콤보박스

            #region 제품그룹1콤보박스
            // Choosing a non-zero index in either group combo adds both a name column and a join
            // to the query.
            FillComboBoxUtil.Fill(cmbProductGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str02258);
            #endregion 제품그룹1콤보박스

            #region 제품그룹2콤보박스
            FillComboBoxUtil.Fill(cmbProductGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str02259);
            #endregion 제품그룹2콤보박스

            //본사/지점콤보박스 
            if (GVar.ConfigDB.AddonOfficesDirector == true)
            {
                // With the office-director addon the office list is built with different
                // arguments; in both branches the login user's office is preselected.
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.ALL,
                                      GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false), FillComboBoxUtil.TopItemType.ALL,
                                      GVar.LoginUser.OfficeCode);
            }

            // Non-admin users keep their own office, so the office filter is locked for them.
            if (GVar.LoginUser.IsAdmin == false) cmbOffice.IsEnabled = false;

            // 창고 콤보박스
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode), FillComboBoxUtil.TopItemType.ALL,
                                  GVar.LoginUser.StoreHouseCode);


            // wms 적용 여부에 따른 Rack-> Rackcase 설정
            if (GVar.ConfigDB.AddonWms == true)
            {
                dck_Rack.Visibility = Visibility.Visible;

                // The rack list is loaded for the login user's storehouse and the rack case list
                // for the rack then selected, so both match the preselected storehouse.
                FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(GVar.LoginUser.StoreHouseCode), FillComboBoxUtil.TopItemType.ALL);

                dck_RackCase.Visibility = Visibility.Visible;

                FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData((int)cmbRack.SelectedValue), FillComboBoxUtil.TopItemType.ALL);
            }

            // 조회기간 초기값
            dtpDate.ThisMonth();

            // 거래처 입력 창 조건.
            m_CustParams = new CustomersFindWindow.Params("");

            // 콤보박스에 선택된 값으로 Findbox 파라미터 갱신으로 본사에서 지점설정을 선택해서 조회할때 필요함.
            m_CustParams.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            // Multiple selection on the sales-side finder is read by RefreshSheet through
            // ResultMutiCode.
            m_CustParams.IsAllowMultiSelect = true;
            m_CustParams.BizMode = BizMode.SALE;

            // The office combo must already be filled above, because Ocode is parsed from its
            // selected value.
            this.fbCustomers.Parms = m_CustParams;

            // Separate params for the supplier finder, which only filters on the product's
            // purchase customer code.
            CustomersFindWindow.Params custp = new CustomersFindWindow.Params("");
            custp.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            custp.BizMode = BizMode.BUY;

            this.fbCustomersBuy.Parms = custp;

            // 미거래 구분 초기값
            cmbNonDealProduct.SelectedIndex = 0;

            // 스프레드 기본 설정
            InitSpread(); // 최초 회면 초기값 상태에서만 호출 됨. 스프레드 초기화 함수 생성

            // 기업회원(거래처 회원) 공급업체명(구매처명) 표시
            if (GVar.Auth.IsVisibleCustBuyInfo == false)
            {
                // Runs after InitSpread has applied the grid style, hiding the supplier name for
                // users who may not see purchase customer info.
                dataGrid1.SetColumnHidden("cust_buy_name", true);
            }

            return true;
        }

        // 003. 화면 스프레드 기본 설정
        // InitControls 함수에서 호출 처리 하는 구조로 함수를 구성했습니다.
        private void InitSpread()
        {
            // 스프레드 설정 관련 Ocode 변경 처리 후 관련 사항에 대해서 변경 진행할 수 있도록 수정
            dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            // Box and piece columns follow the box setting; the bowl column follows the bowl
            // setting.
            dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

            // 매입단가 열 감추기
            if (GVar.Auth.IsShowBuyPrice == true)
            {
                // Purchase price visibility follows the user's permission.
                dataGrid1.SetColumnHidden("buyprice", false);
            }
            else
            {
                dataGrid1.SetColumnHidden("buyprice", true);
            }
            
            // Applies the saved grid configuration and view style; the number formats set after
            // this take their decimals from the DB options.
            dataGrid1.SetMjStyle
                (
                    m_cfgGrid,
                    this,
                    MjDataGrid.MjDataGridStyle.VIEW
                    | MjDataGrid.MjDataGridStyle.NORMAL,
                    MjDataGrid.CustomSummaryType.None);

            // 그리드 숫자 타입 설정
            dataGrid1.SetColumnTypeNumber("packqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("bowlpackqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("min_optimum_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("max_optimum_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("cur_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum);

            // 카톤/박스/낱개 커스터마이징
            if (GVar.IsBoxUse == false && dataGrid1.Columns["packqty"].Visible == true) 
            {
                // Pack-size columns are hidden only when that unit is unused and the column is
                // still visible.
                dataGrid1.SetColumnHidden("packqty", true);
            }

            if (GVar.IsBowlUse == false && dataGrid1.Columns["bowlpackqty"].Visible == true)
            {
                dataGrid1.SetColumnHidden("bowlpackqty", true);
            }

            // Converted box, bowl and piece quantities show no decimals.
            dataGrid1.SetColumnTypeNumber("box_qty", 0);
            dataGrid1.SetColumnTypeNumber("bowl_qty", 0);
            dataGrid1.SetColumnTypeNumber("pce_qty", 0);
        }

        #endregion Initialize : 폼 Load시점에서 폼 초기화 등을 처리합니다.
        // ----------
        #region Refresh : 화면 작업 또는 조회후 그리드를 갱신합니다.

        // 004. 화면 조회 정보 가져오기
        // 화면조회 버튼 클릭시 정보를 불러옴.
        private void RefreshSheet(bool isSkipMsgBox = false)
        {
            #region 조회

            // Joins are written with nested parentheses: FROM opens six fixed "(" plus one in dbs
            // for each optional join, and each join clause ends in "))", closing its ON and one
            // nesting level.
            string sqlQuery = string.Empty;

            // 조회조항중 from 문의 left join 처리 문제로, 선언하였음.
            string dbs = string.Empty;

            #region FROM절
            // One extra "(" per optional join that appends an extra ")". For example, group1
            // selected with the office-director addon on gives dbs = "((", and those two joins
            // each close one.
            if (cmbProductGroup1.SelectedIndex > 0) dbs += "(";
            if (cmbProductGroup2.SelectedIndex > 0) dbs += "(";
            if (GVar.ConfigDB.AddonOfficesDirector == true) dbs += "(";

            string buy_m = string.Empty;
            string buy_d = string.Empty;
            // Index 0 looks for products with no purchase and 1 for no sale. Index 2 means
            // neither: it takes purchases here and adds sales by a UNION ALL below.
            if (cmbNonDealProduct.SelectedIndex == 0 || cmbNonDealProduct.SelectedIndex == 2)
            {
                buy_m = "buy_m";
                buy_d = "buy_d";
            }
            else if (cmbNonDealProduct.SelectedIndex == 1)
            {
                buy_m = "sale_m";
                buy_d = "sale_d";
            }
            #endregion

            #region SELECT절
            sqlQuery += " SELECT pc.name as prod_cate_name, p.code, p.code1, p.code2, p.pce_bcode1, p.name, p.norm, p.unit, p.packqty, pd.buyprice, ";
            sqlQuery += " pd.saleprice, pl.min_optimum_qty, pl.max_optimum_qty, pl.loadplace, c.comp_alias AS cust_buy_name, p.remarks ";
            // Stock is summed over matching stock_current rows, which is why the query groups; a
            // product with no stock rows gets 0.
            sqlQuery += ", IFNULL(SUM(sc.qty), 0) AS cur_qty";
            // Box, bowl and piece columns are zero placeholders filled in after loading.
            sqlQuery += ", 0.0 AS box_qty, 0.0 AS bowl_qty, 0.0 AS pce_qty, p.bowlpackqty";
            if (cmbProductGroup1.SelectedIndex > 0) sqlQuery += ", pc2.name AS prodgroup1";
            if (cmbProductGroup2.SelectedIndex > 0) sqlQuery += ", pc3.name AS prodgroup2";
            #endregion

            #region FROM절
            sqlQuery += " FROM " + dbs + "((((((product_m AS p";
            sqlQuery += " INNER JOIN product_d AS pd ON (p.code = pd.pcode ";
            // Index 0 is the ALL item, so prices fall back to the login user's office, while stock
            // and deals are then not limited by office.
            if (cmbOffice.SelectedIndex > 0) sqlQuery += " AND pd.ocode = " + cmbOffice.SelectedValue?.ToString();
            else sqlQuery += " AND pd.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sqlQuery += "))";
            sqlQuery += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            // LEFT JOIN keeps products without stock rows; the office, storehouse and WMS rack
            // filters sit in its ON clause, so they narrow the summed stock, not the product list.
            sqlQuery += " LEFT JOIN stock_current AS sc ON (p.code = sc.pcode ";
            if (cmbOffice.SelectedIndex > 0) sqlQuery += " AND sc.ocode = " + cmbOffice.SelectedValue?.ToString();
            if (cmbStoreHouses.SelectedIndex > 0) sqlQuery += " AND sc.scode = " + cmbStoreHouses.SelectedValue?.ToString();
            if (GVar.ConfigDB.AddonWms == true)
            {
                if (cmbRack.SelectedIndex > 0) sqlQuery += " AND sc.rcode = " + cmbRack.SelectedValue?.ToString();
                if (cmbRackCase.SelectedIndex > 0) sqlQuery += " AND sc.rccode = " + cmbRackCase.SelectedValue?.ToString();
            }
            sqlQuery += "))";
            // With the addon, stock rows are limited to offices linked under the login office.
            if (GVar.ConfigDB.AddonOfficesDirector == true) sqlQuery += " INNER JOIN office_x_office ox ON (sc.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            #region
            // Reorder levels and load place come from the chosen storehouse, or from the login
            // user's storehouse when ALL is chosen.
            int Kacnt = 0;
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                Kacnt = int.Parse(cmbStoreHouses.SelectedValue.ToString());
            }
            else
            {
                Kacnt = GVar.LoginUser.StoreHouseCode;
            }
            sqlQuery += " LEFT JOIN product_loadplace AS pl ON (pl.pcode = pd.pcode AND pl.ocode = pd.ocode AND pl.scode = " + Kacnt.ToString() + "))";
            #endregion
            // Derived table a lists every deal line in the period that matches the deal filters;
            // the WHERE clause later keeps only products with no such line.
            sqlQuery += " LEFT JOIN (";
            sqlQuery += " SELECT sm.midx, sm.dealdate, sm.dealseq, sm.dealnum, sm.ccode, sm.ocode, sm.input_type, sm.receipt_yn, sm.remarks, sm.receipt_date , sm.data_created, sm.data_creator, sm.data_updated, sm.data_updater, sm.acnt_stat, sm.accountbook_code, sm.sign_nidx, sd.scode, sd.charge_code ";
            // A line for a set product counts toward each child product of the set; a line for a
            // product without a set entry counts toward its own code.
            sqlQuery += ", IFNULL(ps.child_pcode, sd.pcode) AS pcode";
            sqlQuery += " FROM ("+ buy_m + " AS sm";
            sqlQuery += " INNER JOIN "+ buy_d + " AS sd ON (sm.midx = sd.midx";
            // Both period ends are inclusive and compared as yyyy-MM-dd text.
            sqlQuery += string.Format(" AND sm.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.SelectedDate1, dtpDate.SelectedDate2);

            if (cmbOffice.SelectedIndex > 0) sqlQuery += " AND sm.ocode = " + cmbOffice.SelectedValue?.ToString();
            // A multi-selection string is appended straight after the column, so it carries its
            // own comparison; without one, a single chosen code is compared with "=".
            if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
            {
                if (fbCustomers.Code.Equals(string.Empty) == false && fbCustomers.Code != null) sqlQuery += string.Format(" AND sm.ccode = {0}", int.Parse(fbCustomers.Code));
            }
            else
            {
                sqlQuery += string.Format(" AND sm.ccode {0}", fbCustomers.ResultMutiCode);
            }

            // The storehouse filter also applies to deal lines, so deals in other storehouses do
            // not exclude a product.
            if (cmbStoreHouses.SelectedIndex > 0) sqlQuery += " AND sd.scode = " + cmbStoreHouses.SelectedValue?.ToString(); // 입출고 창고 = 출고 창고

            // 담당자
            if (fbEmployees.Code != string.Empty) sqlQuery += " AND sd.charge_code = " + int.Parse(fbEmployees.Code).ToString();

            sqlQuery += " ))";
            if (GVar.ConfigDB.AddonOfficesDirector == true) sqlQuery += " INNER JOIN office_x_office ox2 ON (sm.ocode = ox2.sub_ocode AND ox2.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            sqlQuery += " LEFT JOIN product_set AS ps ON (ps.parent_pcode = sd.pcode)";
            // For "neither", the same filters are repeated on the sales tables and combined, so a
            // product is excluded if it has any purchase or any sale line.
            if (cmbNonDealProduct.SelectedIndex == 2)
            {
                sqlQuery += " union all ";
                sqlQuery += " SELECT smm.midx, smm.dealdate, smm.dealseq, smm.dealnum, smm.ccode, smm.ocode, smm.input_type, smm.receipt_yn, smm.remarks, smm.receipt_date , smm.data_created, smm.data_creator, smm.data_updated, smm.data_updater, smm.acnt_stat, smm.accountbook_code, smm.sign_nidx, sdd.scode, sdd.charge_code ";
                sqlQuery += ", IFNULL(pss.child_pcode, sdd.pcode) AS pcode";
                sqlQuery += " FROM ( sale_m AS smm";
                sqlQuery += " INNER JOIN sale_d AS sdd ON (smm.midx = sdd.midx";
                sqlQuery += string.Format(" AND smm.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.SelectedDate1, dtpDate.SelectedDate2);

                if (cmbOffice.SelectedIndex > 0) sqlQuery += " AND smm.ocode = " + cmbOffice.SelectedValue?.ToString();
                if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
                {
                    if (fbCustomers.Code.Equals(string.Empty) == false && fbCustomers.Code != null) sqlQuery += string.Format(" AND smm.ccode = {0}", int.Parse(fbCustomers.Code));
                }
                else
                {
                    sqlQuery += string.Format(" AND smm.ccode {0}", fbCustomers.ResultMutiCode);
                }

                if (cmbStoreHouses.SelectedIndex > 0) sqlQuery += " AND sdd.scode = " + cmbStoreHouses.SelectedValue?.ToString(); // 입출고 창고 = 출고 창고

                // 담당자
                if (fbEmployees.Code != string.Empty) sqlQuery += " AND sdd.charge_code = " + int.Parse(fbEmployees.Code).ToString();

                sqlQuery += " ))";
                if (GVar.ConfigDB.AddonOfficesDirector == true) sqlQuery += " INNER JOIN office_x_office ox22 ON (smm.ocode = ox22.sub_ocode AND ox22.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                sqlQuery += " LEFT JOIN product_set AS pss ON (pss.parent_pcode = sdd.pcode)";
            }
            // Closes the derived table and matches its lines to products by code.
            sqlQuery += " ) as a on (";
            sqlQuery += "a.pcode = p.code";

            
            sqlQuery += "))";

            // The supplier name comes from the purchase customer code stored on the product's
            // office detail row.
            sqlQuery += " LEFT JOIN customers AS c ON (pd.cust_buy_code_d = c.code))";
            if (cmbProductGroup1.SelectedIndex > 0) sqlQuery += " LEFT JOIN product_category2 AS pc2 ON (p.prod_cate_code2 = pc2.code))";
            if (cmbProductGroup2.SelectedIndex > 0) sqlQuery += " LEFT JOIN product_category3 AS pc3 ON (p.prod_cate_code3 = pc3.code))";
            #endregion

            #region where절
            // 제품
            sqlQuery += " WHERE p.hidden = 0";

            // A chosen product code overrides name and category. Otherwise the name is matched
            // with LIKE exactly as typed, with quotes doubled, so wildcards apply only if typed,
            // and the category is matched as a code prefix.
            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0) sqlQuery += " AND p.code = " + int.Parse(fbProduct.Code).ToString();
            else
            {
                if (fbProduct.Text != string.Empty) sqlQuery += " AND p.name LIKE '" + fbProduct.Text.Replace("'", "''") + "'";

                // 제품군 : 제품군 코드 기준으로 조회조건 검색
                if (cmbProductCategory.SelectedIndex > 0) sqlQuery += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
            }

            // Keeps only products with no matching deal line in a, which is the non-deal
            // condition.
            sqlQuery += " AND a.midx is NULL";

            // 그룹1
            if (cmbProductGroup1.SelectedIndex > 0) sqlQuery += " AND p.prod_cate_code2 = " + cmbProductGroup1.SelectedValue?.ToString();
            // 그룹2
            if (cmbProductGroup2.SelectedIndex > 0) sqlQuery += " AND p.prod_cate_code3 = " + cmbProductGroup2.SelectedValue?.ToString();

            // The supplier filter compares the product's purchase customer code, not customers on
            // deals.
            if (fbCustomersBuy.Code.Equals(string.Empty) == false && fbCustomersBuy.Code != null) sqlQuery += string.Format(" AND pd.cust_buy_code_d = {0}", int.Parse(fbCustomersBuy.Code));
            #endregion

            #region GROUP BY절
            // Groups by every non-aggregate selected column, including the optional group names,
            // so each product yields one row with summed stock.
            sqlQuery += " GROUP BY pc.name, p.code, p.code1, p.code2, p.pce_bcode1, p.name, p.norm, p.unit, p.packqty, pd.buyprice, ";
            sqlQuery += " pd.saleprice, pl.min_optimum_qty, pl.max_optimum_qty, pl.loadplace, c.comp_alias, p.remarks";
            sqlQuery += ", bowlpackqty";

            if (cmbProductGroup1.SelectedIndex > 0) sqlQuery += ", pc2.name";
            if (cmbProductGroup2.SelectedIndex > 0) sqlQuery += ", pc3.name";
            #endregion

            #region ORDER BY절
            sqlQuery += " ORDER BY p.code";
            #endregion

            #endregion
            try
            {
                m_dtTable = GVar.Db.GetDataTable(sqlQuery);
                #region 박스환산

                // Splits each row's current stock by its pack sizes into box, bowl and piece
                // counts written into the placeholder columns.
                foreach (DataRow row in m_dtTable.Rows)
                {
                    double Box_Qty = 0;
                    double Bowl_Qty = 0;
                    double Pcs_Qty = 0;

                    // A NULL or non-integer packqty or bowlpackqty throws, which is caught below.
                    GMod.CalculateQtyToBox(double.Parse(row["cur_qty"].ToString()), int.Parse(row["packqty"].ToString()), int.Parse(row["bowlpackqty"].ToString()), out Box_Qty, out Bowl_Qty, out Pcs_Qty);
                    row["box_qty"] = Box_Qty;
                    row["bowl_qty"] = Bowl_Qty;
                    row["pce_qty"] = Pcs_Qty;
                }
                #endregion
            }
            catch (Exception ex)
            {
                // On a query or conversion error the shared handler reports it and the grid keeps
                // its previous source.
                GMod.ExceptionCommon(ex);
                return;
            }

            // An empty result shows a brief notice but is still bound, which clears the grid.
            if (m_dtTable.Rows.Count == 0)
            {
                //-Query 결과가 0건 :해당되는 내용이 없슴.
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, false, 1000);
            }

            // The code column becomes the table's primary key before binding.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");

            dataGrid1.ItemsSource = m_dtTable;
            dataGrid1.Focus();
        }
        #endregion Refresh : 화면 작업 또는 조회후 그리드를 갱신합니다.

        #region 제품군 조회 Btn
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // Opens the category search popup owned by this window's owner.
            ProductCategoryPopUpWindow frm = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);

            frm.Owner = this.Owner;

            if (frm.ShowDialog() == true)
            {
                // The category picked in the popup becomes the combo selection, and the grid is
                // cleared until the next query.
                cmbProductCategory.SelectedValue = frm.Code2_Sub_Result;
                dataGrid1.ItemsSource = null;
            }
        }
        #endregion 제품군 조회 Btn        
        #region 제품조회창 선택이벤트
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // A new product choice makes the shown rows stale, so the grid is cleared.
            dataGrid1.ItemsSource = null;
        }
        #endregion 제품조회창 선택이벤트

        #region 제품군콤보박스 선택이벤트

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Nothing was deselected, as on a first selection, so the rows still match. Any real
            // change clears the grid until the next query.
            if (e.RemovedItems.Count == 0) return;
            dataGrid1.ItemsSource = null;
        }

        #endregion 제품군콤보박스 선택이벤트

        #region 본사/지점콤보박스 선택이벤트
        /// <summary>
        /// Changing office refills the storehouse list for that office, preselecting the login
        /// user's storehouse, and points the customer finder at the new office.
        /// </summary>
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            dataGrid1.ItemsSource = null;

            // 창고 콤보박스
            int nOco = (int)cmbOffice.SelectedValue;

            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(nOco), FillComboBoxUtil.TopItemType.ALL,
                                  GVar.LoginUser.StoreHouseCode);

            // 거래처 입력 창 조건 갱신.
            m_CustParams.Ocode = nOco;
            // The same params object is reassigned so the finder picks up the new office.
            this.fbCustomers.Parms = m_CustParams;
        }
        #endregion 본사/지점콤보박스 선택이벤트

        #region 창고콤보박스 선택이벤트
        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            dataGrid1.ItemsSource = null;

            // 랙 콤보박스
            if (GVar.ConfigDB.AddonWms == true)
            {
                // The rack list follows the chosen storehouse; with no selection it is left as it
                // is.
                if (cmbStoreHouses.SelectedValue != null)
                {
                    int nScode = int.Parse(cmbStoreHouses.SelectedValue.ToString());
                    FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(nScode), FillComboBoxUtil.TopItemType.ALL);
                }
            }
        }
        #endregion 창고콤보박스 선택이벤트

        #region 랙콤보박스 선택이벤트
        private void cmbRack_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            dataGrid1.ItemsSource = null;

            // 랙케이스 콤보박스
            if (GVar.ConfigDB.AddonWms == true)
            {
                // The rack case list follows the chosen rack in the same way.
                if (cmbRack.SelectedValue != null)
                {
                    int nRCode = int.Parse(cmbRack.SelectedValue.ToString());
                    FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData(nRCode), FillComboBoxUtil.TopItemType.ALL);
                }
            }
        }
        #endregion 랙콤보박스 선택이벤트

        #region 랙케이스콤보박스 선택이벤트
        private void cmbRackCase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            dataGrid1.ItemsSource = null;
        }
        #endregion 랙케이스콤보박스 선택이벤트
        #region [인증] 화면 출력후 권한 체크

        // 화면 메인 Form 출력후 인증 관련 권한 정보 체크/생성
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // Admin을 제외한 사원은 사용 권한이 제한적으로 설정 되어 있음(DB 데이타 테이블의 연동)
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE) == false)
            {
                // Users without view/use rights on this screen have it closed once it renders;
                // otherwise focus goes to the period picker.
                this.Close();
                return;
            }
            dtpDate.Focus();
        }
        #endregion [인증] 화면 출력후 권한 체크


        #region 고객 조회창 이벤트 - 필요시만 함수 생성, 필요하지 않을 경우 함수 제거

        private void fbCustomers_AfterFind(object sender, bool succ)
        {
        }
        #endregion 고객 조회창 이벤트 - 필요시만 함수 생성, 필요하지 않을 경우 함수 제거

        #region 사원구분 선택 이벤트 - 필요시만 함수 생성, 필요하지 않을 경우 함수 제거

        private void CmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            dataGrid1.ItemsSource = null;

            // Changing the employee type re-runs the query only when an employee is already
            // picked.
            if (fbEmployees.Code != string.Empty) RefreshSheet();
        }
        #endregion 사원구분 선택 이벤트 - 필요시만 함수 생성, 필요하지 않을 경우 함수 제거

        #region 부서/담당자 이벤트 - 필요시만 함수 생성, 필요하지 않을 경우 함수 제거

        private void fbEmployees_AfterFind(object sender, bool succ)
        {
        }

        #endregion 부서/담당자 이벤트 - 필요시만 함수 생성, 필요하지 않을 경우 함수 제거

        #region 도움말 버튼 설명 버튼
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // Help text is four resource strings separated by blank lines, titled with the
            // application's product name.
            MessageBox.Show(J3Main.Properties.Resources.Str05530 + "\n\n" + J3Main.Properties.Resources.Str05531 + "\n\n" + J3Main.Properties.Resources.Str05532 + "\n\n\n" + J3Main.Properties.Resources.Str05533,
                GMod.GetApplicationProductName(), MessageBoxButton.OK, MessageBoxImage.Information);
        }
        #endregion

        private void cmbProductGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            // Like the other filter combos, a real change clears the grid.
            dataGrid1.ItemsSource = null;
        }

        private void cmbProductGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            dataGrid1.ItemsSource = null;
        }

        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {

        }
    }
}
