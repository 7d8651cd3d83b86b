/*
 * Builds the MySQL query behind the per-customer summary view of sale lines that have no tax
 * invoice number yet, and reloads the detail grid. GetSqlSelect_Sum_New joins three derived
 * tables. Table a holds one row per sale line. Table b holds one row per customer and tax type,
 * with a line count, the latest remark and, with the Melsavia add-on, the list of sale masters.
 * Table c resets the @RNUM session variable. In order mode 4 a fourth table ranks customers by
 * their total. The same filter block is written into each subquery, so a change to one copy has to
 * be made in all of them. RefreshSheet_Detail_New loads GetSqlSelect_Detail_New into
 * m_dtTable_Select and sets up grouping on the select grid.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Data;
using DevExpress.Xpf.Grid;
using MjLib;
using System.Data;
using DevExpress.XtraPrinting;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using System.Windows.Interop;

namespace J3Main
{
    /// <summary>
    /// SaleTaxManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleTaxManageUC : MdiChildCommon, System.Windows.Markup.IComponentConnector
    {

        /// <summary>
        /// Returns one SELECT string whose rows are one per customer and effective tax type (and
        /// per project when m_bProjectView is set). The amounts are summed over all matching
        /// uninvoiced lines. Reading the form's controls and config does not change them. The only
        /// side effect is the reset of m_key_code or m_SaleMastUpdateNo at the end.
        /// </summary>
        private string GetSqlSelect_Sum_New()
        {
            string sql = string.Empty;

            // 계좌번호를 고정으로 셋팅
            string strBankBook = string.Empty;
            // The account number is stored in the PC config under a key built from the login
            // user's office code and the suffix _1. A missing key gives an empty string.
            strBankBook = GVar.ConfigPC.GetValue("세금계산서인쇄_계좌번호_" + GVar.LoginUser.OfficeCode + "_1", string.Empty);
            // 계좌번호가 있다면
            if (strBankBook != "")
            {
                // The label is added only when a value exists. Later code tests the empty string
                // to decide whether to fall back to the sale remarks.
                strBankBook = "계좌번호 : " + strBankBook;
            }

            sql = "";

            sql = " SELECT ";
            // mkey is a running row number from the @RNUM session variable. Derived table c sets
            // it to 0 for the query. RefreshSheet_Detail_New makes mkey the table's primary key,
            // so each row needs its own value.
            sql += " @RNUM:=@RNUM + 1 AS mkey, ";

            // 거래처 정렬 순서가 역순 계산일 경우
            if (cmbOrderType.SelectedIndex == 4)
            {
                // In order mode 4 the whole summary select becomes the inner part of an outer
                // select over tot.*. The display name is built there from the customer's rank and
                // total, which the inner query exposes as mkey_ccode and sum_tot_amt.
                sql += " tot.*  ";
                sql += " , CONCAT('[', LPAD(mkey_ccode, '6', '0'),']',' ', comp_name, ', 합계액 : ', ";
                // sum_tot_amt is formatted only when it matches the numeric pattern. The integer
                // part gets thousands separators and the fractional part is added back unchanged.
                // For example, 1234500 gives "1,234,500", because instr finds no '.' and substring
                // from position 0 is empty. -1234.5 gives "-1,234" plus ".5". The rank is
                // zero-padded to six digits, as in [000003].
                sql += " CASE WHEN sum_tot_amt REGEXP '^-?[0-9]+(\\.[0-9]+)?$' THEN concat(format(truncate(sum_tot_amt, 0), 0), substring(sum_tot_amt, instr(sum_tot_amt, '.'))) ";
                sql += " ELSE sum_tot_amt END";
                sql += ") AS comp_name_real";
                // comp_name_real2 is the same label with commas stripped. This also removes the
                // thousands separators, which is why it leaves out the total.
                sql += " , REPLACE(CONCAT('[', LPAD(mkey_ccode, '6', '0'),']',' ', comp_name),',','') AS comp_name_real2";
                // 거래처 정렬 순서가 역순 계산일 경우
                sql += " FROM ( ";
                sql += " SELECT ";
            }

            sql += " a.ocode,  ";

            sql += " a.ccode AS code, a.code1, a.comp_sn, a.comp_name, a.tax_yn,";
            sql += " a.code2 , ";
            sql += " a.comp_alias, ";
            sql += " a.charge_name, ";
            sql += " a.cust_cate_name, a.cust_cate2_name, a.cust_cate3_name, ";
            // tax_yn_real adds up the raw tax_type of every line in the group. It can differ from
            // tax_yn when the zero-VAT override options change the grouping key, as the note in
            // table a explains.
            sql += " sum(a.tax_yn_real) as tax_yn_real, ";
            
            // tax_yn codes are 0 for tax-free, 1 for taxable, and anything else for zero-rated.
            // pnorm is blanked because the summary row stands for many items.
            sql += " CASE a.tax_yn WHEN 0 THEN '면세' WHEN 1 THEN '과세' ELSE '영세' END AS tax_name,'' AS pnorm,  ";
            // Both date columns show the year-month of the latest deal date in the group, for
            // example 2024-03. They are not a date range.
            sql += " DATE_FORMAT(max(a.dealdate), '%Y-%m') AS dealdate,  ";
            sql += " DATE_FORMAT(max(a.dealdate), '%Y-%m') AS dealdate_real,  ";
            sql += " CASE a.vattype WHEN 0 THEN '안함' WHEN 1 THEN '포함' when 2 then '별도' ELSE '영세'END AS vattype ,";
            // b.cnt is the line count minus one. A group of 3 lines whose name comes from a line
            // called Widget shows "Widget 외 2건". A single-line group shows the name alone.
            sql += " CASE b.cnt WHEN 0 THEN a.pname ELSE CONCAT(a.pname,' 외 ',b.cnt,'건') END AS pname, ";
            sql += " '' AS unit, ";
            // Summary mode with the chkQty1Price option shows quantity 1 and price equal to the
            // supply amount, but only for the two named database users. Every other case sends
            // zero quantity and price.
            if (rdoGrid_Sum.IsChecked == true && m_cfgForm.GetValue("chkQty1Price", false.ToString()) == true.ToString())
            {
                if (GVar.Db.DbUser == "custdb01" || GVar.Db.DbUser == "custdb02")
                {
                    sql += "  1 AS qty, SUM(a.sup_amt) AS price,  ";
                }
                else
                {
                    sql += "  0 AS qty, 0 AS price,  ";
                }
            }
            else
            {
                sql += "  0 AS qty, 0 AS price,  ";
            }
            // The three totals are summed twice. The _back columns carry the same values as
            // sup_amt, vat and tot_amt when the query runs.
            sql += " SUM(a.sup_amt) AS sup_amt,  ";
            sql += " SUM(a.vat) AS vat,  ";
            sql += " SUM(a.tot_amt) AS tot_amt, ";
            sql += " SUM(a.sup_amt) AS sup_amt_back,  ";
            sql += " SUM(a.vat) AS vat_back,  ";
            sql += " SUM(a.tot_amt) AS tot_amt_back ";

            // Project view splits groups by project code. Otherwise empty placeholders keep the
            // column set the same for the grid.
            if (m_bProjectView == true)
            {
                sql += " , a.gcode, a.const_name ";
            }
            else
            {
                sql += " , '' as gcode, '' as const_name ";
            }

            // 계좌번호 고정 체크 했다면
            if (m_bBigoBankbookYn == true)
            {
                // 계좌번호가 없다면
                if (strBankBook == "")
                {
                    sql += " , b.remarks as remarks";
                }
                else
                {
                    // The fixed account text goes into the SQL as a literal. Backslashes and
                    // single quotes are doubled so the string literal cannot be cut short. For
                    // example, O'Neil becomes O''Neil.
                    sql += " , '" + strBankBook.Replace("\\", "\\\\").Replace("'", "''") + "' as remarks";
                }
            }
            else
            {
                sql += " , b.remarks as remarks";
            }

            sql += " , '' as remarks_det";

            // 정렬 순서 (코드) 순이라면
            if (cmbOrderType.SelectedIndex == 0)
            {
                // Each order mode puts the sort key in brackets ahead of the name, so grouping by
                // comp_name_real sorts by that key. The modes are: 0 code1 then name, 1 name then
                // code1, 2 business number, 3 code2. Mode 4 builds its label in the outer wrapper
                // instead.
                sql += " , CONCAT('[',a.code1,']',' ',a.comp_name) AS comp_name_real";
                sql += " , REPLACE(CONCAT('[',a.code1,']',' ',a.comp_name),',','') AS comp_name_real2";
                // 정렬 순서 (거래처명) 순이라면
            }
            else if (cmbOrderType.SelectedIndex == 1)
            {
                sql += " , CONCAT('[',a.comp_name,']',' ',a.code1) AS comp_name_real";
                sql += " , REPLACE(CONCAT('[',a.comp_name,']',' ',a.code1),',','') AS comp_name_real2";
                // 정렬 순서 (사업자번호) 순이라면
            }
            else if (cmbOrderType.SelectedIndex == 2)
            {
                sql += " , CONCAT('[',a.comp_sn,']',' ',a.comp_name) AS comp_name_real";
                sql += " , REPLACE(CONCAT('[',a.comp_sn,']',' ',a.comp_name),',','') AS comp_name_real2";
                // 거래처 구분 역순이라면
            }
            else if (cmbOrderType.SelectedIndex == 3)
            {
                sql += " , CONCAT('[',a.code2,']',' ',a.comp_name) AS comp_name_real";
                sql += " , REPLACE(CONCAT('[',a.code2,']',' ',a.comp_name),',','') AS comp_name_real2";
            }

            sql += " , a.ceo_name, a.email";
            sql += " , a.addr, a.biz_status, a.biz_item";
            sql += " , a.taxptype, a.taxptypenm";
            sql += " , a.tax_charge_email";

            // piceqty and piceprice come from a.qty and a.price, which are line-level values. They
            // are not aggregated and are not in the outer GROUP BY.
            sql += ", a.qty as piceqty, a.price as piceprice, b.cnt as cnt";
            if (cmbOrderType.SelectedIndex == 4)
            {
                // Rank and total from derived table t. They are selected and grouped here so the
                // mode 4 wrapper can read them.
                sql += ", t.mkey_ccode, t.sum_tot_amt ";
            }

            if (cmbInputTypeShop.SelectedIndex == 2)
            {
                // shop_yn tells the caller whether the shopping-mall input filter (index 2) was
                // active. It is a constant, not read from the data.
                sql += ", 1 AS shop_yn";
            }
            else
            {
                sql += ", 0 AS shop_yn";
            }

            if (GVar.ConfigDB.AddonMelsavia)
            {
                // midx_list exists only in table b, and only when the Melsavia add-on is on. The
                // GROUP BY below adds it under the same condition.
                sql += ", b.midx_list";
            }

            sql += ", a.zipcode ";

            // m_remarks always carries the grouped sale remark, even when remarks was replaced by
            // the fixed account text.
            sql += ", b.remarks AS m_remarks";

            // Derived table a: one row per sale detail line, with customer, staff, category and
            // delivery data. Every join here is INNER, so lines whose customer lacks a matching
            // employee or category row are left out.
            sql += " FROM ( ";
            sql += " SELECT  ";
            sql += " a.midx, a.dealdate, a.ccode, c.code1, c.comp_sn, ";
            sql += " c.code2 , ";
            sql += " c.vattype , ";
            sql += " c.charge_code , e.name AS charge_name , ";
            sql += " cc1.name AS cust_cate_name, cc2.name AS cust_cate2_name, cc3.name AS cust_cate3_name, ";

            if (m_bProjectView == true)
            {
                // Under project view, lines with a nonzero project code show the customer name
                // plus the project name. Project code 0 keeps the plain customer name.
                sql += " CASE b.gcode when 0 then c.comp_name else CONCAT(c.comp_name,'-',g.const_name) end as comp_name, ";
            }
            else
            {
                sql += " c.comp_name, ";
            }
            sql += " c.comp_alias, ";
            // The spec is added in parentheses only when it is not empty. For example, Bolt with
            // spec M6 gives Bolt(M6).
            sql += " a.ocode, CASE b.pnorm WHEN '' THEN b.pname  ELSE CONCAT(b.pname,'(',b.pnorm,')') END AS pname, ";
            sql += " b.pnorm AS pnorm, ";
            sql += " b.qty, b.price, b.sup_amt, b.vat, b.dc, b.tot_amt, ";
            // The effective tax type can override taxable lines (1) that have zero VAT.
            // chkNoTaxChangeYn makes them tax-free (0), and chkZeroTaxChangeYn, checked only when
            // the first is off, makes them zero-rated (2). The same expression is repeated in
            // table b's select and GROUP BY. If any copy differs, the a.tax_yn = b.tax_yn join
            // drops or mismatches rows.
            if (m_cfgForm.GetValue("chkNoTaxChangeYn", false.ToString()) == true.ToString())
            {
                sql += " CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 0 ELSE b.tax_type END ELSE b.tax_type END AS tax_yn ";
            }
            else if (m_cfgForm.GetValue("chkZeroTaxChangeYn", false.ToString()) == true.ToString())
            {
                sql += " CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 2 ELSE b.tax_type END ELSE b.tax_type END AS tax_yn ";
            }
            else
            {
                sql += " b.tax_type AS tax_yn ";
            }

            // 합산으로 체크되었을 경우 과,면세,영세 둘다나와야 하는데 select에 bug가 있어 tax_yn을 0,1,2로 해둔다.
            // 과세인 건은 1로 처리
            // 면세인 건은 0으로 처리
            // 영세인 건은 2로 처리
            // 만약 tax_yn_real이 3으로 처리된다면 공급가액에 0원 merge에 따른 bug이다. 따라서 처리시 3일 경우는 과,면세,영세 판단해서 처리해야한다.
            sql += " , b.tax_type AS tax_yn_real ";

            if (m_bProjectView == true)
            {
                sql += " , b.gcode, CASE b.gcode WHEN 0 THEN '' ELSE g.const_name END AS const_name ";
            }

            sql += " , c.ceo_name, c.email";

            sql += " , c.zipcode, CONCAT(c.addr_m, c.addr_d) as addr, c.biz_status, c.biz_item";
            sql += " , c.taxptype ";
            // Invoice issue-type codes 0 to 5 map to display names. Any other code gives NULL.
            sql += " , CASE c.taxptype WHEN 0 THEN '미지정' WHEN 1 THEN '종이발행' WHEN 2 THEN '이메일발행' WHEN 3 THEN '국세청전송' WHEN 4 THEN '계산서미발행' WHEN 5 THEN '역발행' END AS taxptypenm";
            // tax_charge_main_base picks which of the customer's e-mail fields receives invoices.
            // 0 is the main address, 1 to 3 are the added addresses, and any other value uses
            // added address 4.
            sql += " ,(CASE c.tax_charge_main_base WHEN 0 THEN c.tax_charge_email ";
            sql += " WHEN 1 THEN c.tax_charge_main_add_email1 ";
            sql += " WHEN 2 THEN c.tax_charge_main_add_email2 ";
            sql += " WHEN 3 THEN c.tax_charge_main_add_email3 ";
            sql += " ELSE c.tax_charge_main_add_email4 END ) AS tax_charge_email ";

            sql += " FROM sale_m a ";
            sql += " INNER JOIN sale_d b ON a.midx = b.midx  ";
            sql += " INNER JOIN customers c ON a.ccode = c.code ";
            sql += " INNER JOIN employees AS e ON c.charge_code = e.code";
            sql += " INNER JOIN customer_category cc1 ON c.cust_cate_code = cc1.code";
            sql += " INNER JOIN customer_category2 cc2 ON c.cust_cate2_code = cc2.code";
            sql += " INNER JOIN customer_category3 cc3 ON c.cust_cate3_code = cc3.code ";
            if (m_bProjectView == true)
            {
                sql += " INNER JOIN constrt g ON b.gcode=g.code ";
            }

            // The card and cash join fragments are added only when their view options are above 0.
            // m_sWhere and m_sWhere_cash are always appended after b.taxno is null, so each must
            // be empty or start with AND.
            if (int.Parse(m_cfgForm.GetValue("cmbCardView", "0").ToString()) > 0)
            {
                sql += m_sLeftJoin;
            }

            if (int.Parse(m_cfgForm.GetValue("cmbCashView", "0").ToString()) > 0)
            {
                sql += m_sLeftJoin_cash;
            }

            sql += " WHERE ";
            sql += " b.taxno is null ";
            sql += m_sWhere;
            sql += m_sWhere_cash;

            // The store/mall split applies only when a shop-related add-on is enabled. Index 0
            // adds no condition.
            if (GVar.ConfigDB.AddonShopManage || GVar.ConfigDB.AddonCafe24 || GVar.ConfigDB.AddonGodo5 || GVar.ConfigDB.AddonShopLinker || GVar.ConfigDB.AddonMjOpenMarket)
            {
                if (cmbInputTypeShop.SelectedIndex == 1) // 매장용
                {
                    sql += " AND b.shop_type = 0";
                }
                else if (cmbInputTypeShop.SelectedIndex == 2) // 쇼핑몰
                {
                    sql += " AND b.shop_type <> 0";
                }
            }

            // m_key_code of -1 means list mode, filtered by the form's controls. Any other value
            // limits the query to that one sale master and ignores the screen filters except the
            // office.
            if (m_key_code == -1)
            {
                //-- 사업장
                if (cmbOffice.SelectedValue != null)
                {
                    sql += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
                }

                //-- 매출기간.
                // 입력일 형식 yyyy-mm-dd
                sql += string.Format(" and a.dealdate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);

                // 영업자(담당자) 선택시
                if (CmbUserType.SelectedIndex == 0)
                {
                    // 영업자 코드가 있다면
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        // The employee filter targets charge_code for sales staff or charge_code2
                        // for collectors, depending on CmbUserType. The code is inserted unquoted,
                        // so it has to be numeric.
                        sql += string.Format(" and c.charge_code = {0}", fbEmployees.Code);
                    }
                    // 판매원(수금자) 선택시
                }
                else if (CmbUserType.SelectedIndex == 1)
                {
                    // 영업자 코드가 있다면
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sql += string.Format(" and c.charge_code2 = {0}", fbEmployees.Code);
                    }
                }

                // Users without the right to see other staff's customers are limited to customers
                // whose charge_code is their own user code. With the add-on, that right comes from
                // IsEnabledTotalCustomerYn. Otherwise it comes from the OtherCustCharge
                // permission.
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                    {
                        sql += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }
                else
                {
                    // 다른 거래처 담당자 조회 가능 권한 없음
                    if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true) == false)
                    {
                        sql += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }

                //-- 거래처별.
                if (fbCustomers.ResultMutiCode != string.Empty)
                {
                    // ResultMutiCode is added straight after c.code, so it carries its own
                    // operator and list. A single selected customer code is used only when it is
                    // empty.
                    sql += string.Format(" and c.code {0}", fbCustomers.ResultMutiCode);
                }
                else
                {
                    // 거래처 코드가 있다면
                    if (fbCustomers.Code != "" && fbCustomers.Code != null)
                    {
                        sql += string.Format(" and c.code = {0}", fbCustomers.Code);
                    }
                }

                if (chkNoCompNo.IsChecked == true)
                {
                    // With this option, customers with an empty business number are excluded.
                    sql += " and c.comp_sn <> '' ";
                }

                // 상위 구분 설정 시
                if (cmbGroup1.SelectedIndex > 0)
                {
                    // Index 0 of each category combo adds no condition. Any later selection
                    // filters on its SelectedValue.
                    sql += string.Format(" AND c.cust_cate_code = {0}", cmbGroup1.SelectedValue);
                }

                // 중위 구분 설정 시
                if (cmbGroup2.SelectedIndex > 0)
                {
                    sql += string.Format(" AND c.cust_cate2_code = {0}", cmbGroup2.SelectedValue);
                }

                // 하위 구분 설정 시
                if (cmbGroup3.SelectedIndex > 0)
                {
                    sql += string.Format(" AND c.cust_cate3_code = {0}", cmbGroup3.SelectedValue);
                }

                // 계산서 타입스탠드 선택 시
                if (this.cmbTaxptype_Stand.SelectedItems.Count > 0)
                {
                    // m_sSel_Stand supplies the IN list for the chosen issue types. It is used
                    // whenever at least one item is selected.
                    sql += string.Format(" AND c.taxptype IN ({0})", m_sSel_Stand);
                }

                if (m_bProjectView == true)
                {
                    if (fbProject.Code != "" && fbProject.Code != null)
                    {
                        sql += string.Format(" and b.gcode = {0}", fbProject.Code);
                    }
                }

                // 발행구분 : 정상발행
                if (cmbAcntType_Stand.SelectedIndex == 1)
                {
                    // Issue type index 1 keeps masters with acnt_stat 2, and index 2 keeps
                    // acnt_stat 0. Index 0 keeps both.
                    sql += string.Format(" and a.acnt_stat = 2");
                    // 발행구분 : 역발행
                }
                else if (cmbAcntType_Stand.SelectedIndex == 2)
                {
                    sql += string.Format(" and a.acnt_stat = 0");
                }

                if (cmb0Skip.SelectedIndex == 0) //건너띔 0건 : 금액이 0원인 건 제외
                {
                    // Skip option index 0 excludes lines whose total is zero.
                    sql += string.Format(" and b.tot_amt <> 0");
                }
            }
            else
            {
                // Single-document mode. It reads only sale master m_key_code, plus the office when
                // one is selected.
                sql += string.Format(" AND a.midx = {0}", m_key_code);

                if (cmbOffice.SelectedValue != null)
                {
                    sql += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
                }
            }

            if (GVar.ConfigDB.AddonMelsavia)
            {
                // With the Melsavia add-on, masters with signup_ing other than 0 are excluded in
                // both a and b.
                sql += " AND a.signup_ing = 0";
            }

            sql += " ) a, ";

            // Derived table b repeats a's joins and filters. COUNT(*), max remarks and midx_list
            // then cover the same lines that table a returns for each customer and tax type.
            sql += " (SELECT a.ccode, ";
            if (m_cfgForm.GetValue("chkNoTaxChangeYn", false.ToString()) == true.ToString())
            {
                sql += " CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 0 ELSE b.tax_type END ELSE b.tax_type END AS tax_yn";
            }
            else if (m_cfgForm.GetValue("chkZeroTaxChangeYn", false.ToString()) == true.ToString())
            {
                sql += " CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 2 ELSE b.tax_type END ELSE b.tax_type END AS tax_yn ";
            }
            else
            {
                sql += " b.tax_type AS tax_yn";
            }
            // cnt is the line count minus one, which feeds the "외 N건" suffix. It is the latest
            // month and not a date range.
            sql += " , DATE_FORMAT(max(a.dealdate), '%Y-%m') AS dealdate, COUNT(*) - 1 AS cnt ";
            // Remarks come from the sale master with the greatest remark value in the group, not
            // from the latest deal.
            sql += " , max(a.remarks) AS remarks ";
            if (m_bProjectView == true)
            {
                sql += " , b.gcode";
            }

            if (GVar.ConfigDB.AddonMelsavia)
            {
                // All sale master numbers in the group, in ascending order and comma-separated,
                // for example 101,105,112.
                sql += ", GROUP_CONCAT(DISTINCT a.midx ORDER BY a.midx SEPARATOR ',') AS midx_list";
            }

            sql += " FROM sale_m a ";
            sql += " INNER JOIN sale_d b ON a.midx = b.midx ";
            sql += " INNER JOIN customers c ON a.ccode = c.code ";
            if (int.Parse(m_cfgForm.GetValue("cmbCardView", "0").ToString()) > 0)
            {
                sql += m_sLeftJoin;
            }
            if (int.Parse(m_cfgForm.GetValue("cmbCashView", "0").ToString()) > 0)
            {
                sql += m_sLeftJoin_cash;
            }

            sql += " WHERE ";
            sql += " b.taxno is null ";
            sql += m_sWhere;
            sql += m_sWhere_cash;

            if (GVar.ConfigDB.AddonShopManage || GVar.ConfigDB.AddonCafe24 || GVar.ConfigDB.AddonGodo5 || GVar.ConfigDB.AddonShopLinker || GVar.ConfigDB.AddonMjOpenMarket)
            {
                if (cmbInputTypeShop.SelectedIndex == 1) // 매장용
                {
                    sql += " AND b.shop_type = 0";
                }
                else if (cmbInputTypeShop.SelectedIndex == 2) // 쇼핑몰
                {
                    sql += " AND b.shop_type <> 0";
                }
            }

            if (m_key_code == -1)
            {
                //-- 사업장
                if (cmbOffice.SelectedValue != null)
                {
                    sql += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
                }

                //-- 매출기간.
                // 입력일 형식 yyyy-mm-dd
                sql += string.Format(" and a.dealdate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);

                // 영업자(담당자) 선택시
                if (CmbUserType.SelectedIndex == 0)
                {
                    // 영업자 코드가 있다면
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sql += string.Format(" and c.charge_code = {0}", fbEmployees.Code);
                    }
                    // 판매원(수금자) 선택시
                }
                else if (CmbUserType.SelectedIndex == 1)
                {
                    // 영업자 코드가 있다면
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sql += string.Format(" and c.charge_code2 = {0}", fbEmployees.Code);
                    }
                }

                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                    {
                        sql += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }
                else
                {
                    // 다른 거래처 담당자 조회 가능 권한 없음
                    if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true) == false)
                    {
                        sql += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }

                //-- 거래처별.
                if (fbCustomers.ResultMutiCode != string.Empty)
                {
                    sql += string.Format(" and c.code {0}", fbCustomers.ResultMutiCode);
                }
                else
                {
                    // 거래처 코드가 있다면
                    if (fbCustomers.Code != "" && fbCustomers.Code != null)
                    {
                        sql += string.Format(" and c.code = {0}", fbCustomers.Code);
                    }
                }

                if (chkNoCompNo.IsChecked == true)
                {
                    sql += " and c.comp_sn <> '' ";
                }

                // 상위 구분 설정 시
                if (cmbGroup1.SelectedIndex > 0)
                {
                    sql += string.Format(" AND c.cust_cate_code = {0}", cmbGroup1.SelectedValue);
                }

                // 중위 구분 설정 시
                if (cmbGroup2.SelectedIndex > 0)
                {
                    sql += string.Format(" AND c.cust_cate2_code = {0}", cmbGroup2.SelectedValue);
                }

                // 하위 구분 설정 시
                if (cmbGroup3.SelectedIndex > 0)
                {
                    sql += string.Format(" AND c.cust_cate3_code = {0}", cmbGroup3.SelectedValue);
                }

                // 계산서 타입스탠드 선택 시
                if (this.cmbTaxptype_Stand.SelectedItems.Count > 0)
                {
                    sql += string.Format(" AND c.taxptype IN ({0})", m_sSel_Stand);
                }

                if (m_bProjectView == true)
                {
                    if (fbProject.Code != "" && fbProject.Code != null)
                    {
                        sql += string.Format(" and b.gcode = {0}", fbProject.Code);
                    }
                }

                // 발행구분 : 정상발행
                if (cmbAcntType_Stand.SelectedIndex == 1)
                {
                    sql += string.Format(" and a.acnt_stat = 2");
                    // 발행구분 : 역발행
                }
                else if (cmbAcntType_Stand.SelectedIndex == 2)
                {
                    sql += string.Format(" and a.acnt_stat = 0");
                }

                if (cmb0Skip.SelectedIndex == 0) //건너띔 0건 : 금액이 0원인 건 제외
                {
                    sql += string.Format(" and b.tot_amt <> 0");
                }
            }
            else
            {
                sql += string.Format(" AND a.midx = {0}", m_key_code);

                if (cmbOffice.SelectedValue != null)
                {
                    sql += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
                }
            }

            if (GVar.ConfigDB.AddonMelsavia)
            {
                sql += " AND a.signup_ing = 0";
            }

            // The grouping key must match the tax_yn expression selected above and in table a.
            // Otherwise one customer's lines split into groups that no longer join.
            sql += " GROUP BY a.ccode,  ";

            if (m_cfgForm.GetValue("chkNoTaxChangeYn", false.ToString()) == true.ToString())
            {
                sql += " CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 0 ELSE b.tax_type END ELSE b.tax_type END";
            }
            else if (m_cfgForm.GetValue("chkZeroTaxChangeYn", false.ToString()) == true.ToString())
            {
                sql += " CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 2 ELSE b.tax_type END ELSE b.tax_type END";
            }
            else
            {
                sql += " b.tax_type";
            }

            if (m_bProjectView == true)
            {
                sql += " , b.gcode";
            }

            // c runs once and sets @RNUM to 0 before the outer rows are numbered.
            sql += " ) b, ( ";
            sql += " SELECT @RNUM:=0) AS c ";

            // 거래처 정렬 순서가 역순 계산일 경우
            if (cmbOrderType.SelectedIndex == 4)
            {
                sql += ",";
                // Rank table t: customers ordered by their total uninvoiced amount, each numbered
                // from @RNUM into mkey_ccode. Its filters come from GetSqlWhere_Sub instead of the
                // inline blocks used in a and b.
                sql += " ( SELECT CAST(@RNUM:=@RNUM+1 AS SIGNED integer) AS mkey_ccode, t.* ";
                sql += " FROM ";
                sql += " ( SELECT a.ccode, SUM(b.tot_amt) AS sum_tot_amt ";
                sql += " FROM sale_m a ";
                sql += " INNER JOIN sale_d b ON a.midx = b.midx";
                sql += " INNER JOIN customers c ON a.ccode = c.code";
                if (m_bProjectView == true)
                {
                    sql += " INNER JOIN constrt g ON b.gcode=g.code ";
                }

                if (int.Parse(m_cfgForm.GetValue("cmbCardView", "0").ToString()) > 0)
                {
                    sql += m_sLeftJoin;
                }

                if (int.Parse(m_cfgForm.GetValue("cmbCashView", "0").ToString()) > 0)
                {
                    sql += m_sLeftJoin_cash;
                }

                sql += " WHERE ";
                sql += " b.taxno is null ";
                sql += m_sWhere;
                sql += m_sWhere_cash;
                if (GVar.ConfigDB.AddonShopManage || GVar.ConfigDB.AddonCafe24 || GVar.ConfigDB.AddonGodo5 || GVar.ConfigDB.AddonShopLinker || GVar.ConfigDB.AddonMjOpenMarket)
                {
                    if (cmbInputTypeShop.SelectedIndex == 1) // 매장용
                    {
                        sql += " AND b.shop_type = 0";
                    }
                    else if (cmbInputTypeShop.SelectedIndex == 2) // 쇼핑몰
                    {
                        sql += " AND b.shop_type <> 0";
                    }
                }

                sql += GetSqlWhere_Sub();

                sql += " GROUP BY a.ccode";

                // Order index 0 ranks from the smallest total up, and other indexes from the
                // largest down. Customer code breaks ties, so equal totals get a stable rank.
                if (cmbOrderIng.SelectedIndex == 0)
                {
                    sql += " ORDER BY SUM(b.tot_amt), a.ccode";
                }
                else
                {
                    sql += " ORDER BY SUM(b.tot_amt) DESC, a.ccode";
                }

                sql += " ) as t, ";
                // The inner alias sets @RNUM to 0 before the ranking rows are numbered.
                sql += " ( SELECT @RNUM := 0) AS a) t ";
            }

            // Each line row from a is matched to its customer and tax-type summary in b. A
            // customer with both taxable and tax-free lines therefore gives two output rows.
            sql += " WHERE a.ccode = b.ccode  ";
            sql += " AND a.tax_yn = b.tax_yn  ";

            // 거래처 정렬 순서가 역순 계산일 경우
            if (cmbOrderType.SelectedIndex == 4)
            {
                sql += " AND a.ccode = t.ccode  ";
            }

            // -- 과세
            if (rdoVat_Tax.IsChecked == true)
            {
                // The VAT radio buttons filter on b's effective tax type, so the zero-VAT
                // overrides decide which group a line falls into.
                sql += string.Format(" AND b.tax_yn = 1");
            }

            // -- 면세
            if (rdoVat_Free.IsChecked == true)
            {
                sql += string.Format(" AND b.tax_yn = 0");
            }

            // -- 영세
            if (rdoVat_Zero.IsChecked == true)
            {
                sql += string.Format(" AND b.tax_yn = 2");
            }

            if (m_bProjectView == true)
            {
                // In project view, b is also grouped by project, so a and b must match on it too.
                sql += " AND a.gcode = b.gcode";
            }

            // The outer grouping lists the non-aggregated customer and summary columns. The sums
            // then cover every line of one customer, tax type and, where enabled, project.
            sql += " GROUP BY a.ccode, a.code1, a.comp_sn, a.comp_name, a.tax_yn, b.cnt, a.ocode ";
            sql += " , a.comp_alias";

            sql += " , a.ceo_name, a.email, a.addr, a.biz_status, a.biz_item";
            sql += " , a.taxptype, a.taxptypenm";
            sql += " , b.remarks";
            sql += " , a.vattype";
            // 거래처 코드 추가
            sql += " , a.code2 ";
            sql += ", a.charge_name, a.charge_code";
            sql += ", a.cust_cate_name, a.cust_cate2_name, a.cust_cate3_name";

            if (m_bProjectView == true)
            {
                sql += " , a.gcode, a.const_name";
            }

            if (GVar.ConfigDB.AddonMelsavia)
            {
                sql += ", b.midx_list";
            }

            sql += ", a.zipcode, a.tax_charge_email";

            if (cmbOrderType.SelectedIndex == 4)
            {
                sql += ", t.mkey_ccode, t.sum_tot_amt";
            }

            // The single-document key is used once. After a single-document query the next call
            // goes back to list mode. A list-mode call clears m_SaleMastUpdateNo instead.
            if (m_key_code != -1)
            {
                m_key_code = -1;
            }
            else
            {
                m_SaleMastUpdateNo = -1;
            }

            return sql;
        }




        /// <summary>
        /// Reloads the detail select grid: row-level data, sorted by customer and document, and
        /// grouped by customer label unless grouping is hidden.
        /// </summary>
        private void RefreshSheet_Detail_New()
        {
            // Marks that the grid now holds detail rows and not the summary.
            m_bPrnSum = false;
            string sSql = GetSqlSelect_Detail_New();

            // 거래처 정렬 순서가 역순 계산일 경우
            if (cmbOrderType.SelectedIndex == 4)
            {
                // In mode 4, mkey_ccode sorts first so customers appear in their total-amount
                // rank. Within a customer, rows follow tax type, date, master and line sequence.
                sSql += " ORDER BY mkey_ccode, a.comp_name, a.code, a.tax_yn, a.dealdate, a.midx, a.seq";
            }
            else
            {
                sSql += " ORDER BY a.comp_name, a.code, a.tax_yn, a.dealdate, a.midx, a.seq";
            }

            // The previous table is disposed before it is replaced. The grid is rebound to the new
            // instance a few lines later.
            if (m_dtTable_Select != null)
            {
                m_dtTable_Select.Dispose();
            }
            // The new rows replace the old table. Issue-target keys are then set from them before
            // the primary key and name cleanup run.
            m_dtTable_Select = GVar.Db.GetDataTable(sSql, true, false);
            SetIssueTargetKeysDetail();
            // mkey becomes the primary key, so the query must give each row a distinct mkey.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Select, "mkey");
            SetCompNameNoCom();
            dataGrid1_Select.ItemsSource = m_dtTable_Select;
            // Grouping by comp_name_real is applied only when rows exist and the hide option is
            // off. The group sort follows the same ascending or descending choice as the amount
            // ranking.
            if (chkHideGroup.IsChecked == false && m_dtTable_Select.Rows.Count > 0)
            {
                comp_name_real_select.Name = "거래처명";
                dataGrid1_Select.Columns["comp_name_real"].GroupIndex = 0;
                if (cmbOrderIng.SelectedIndex == 0)
                {
                    dataGrid1_Select.Columns["comp_name_real"].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                }
                else
                {
                    dataGrid1_Select.Columns["comp_name_real"].SortOrder = DevExpress.Data.ColumnSortOrder.Descending;
                }
                dataGrid1_Select.ExpandAllGroups();
            }
            // An empty result shows the no-rows message. SelectSumView still runs afterwards, so
            // the totals view is refreshed for the empty table too.
            if (m_dtTable_Select.Rows.Count == 0)
            {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }

            SelectSumView();
        }


    }
}
