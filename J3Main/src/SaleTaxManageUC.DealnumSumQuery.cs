/*
 * Builds the MySQL text that turns un-invoiced sale detail lines into one row per deal number and
 * tax class for the sales tax invoice grid, and handles three toolbar actions. The query joins
 * three derived tables. The first, a, holds one row per sale_d line with customer, category, tax
 * and remark columns. The second, b, groups the same filtered lines by deal, customer and tax
 * class to get a line count, the latest month and the remarks. The third, c, resets @RNUM. Filters
 * come from form controls, the per-form settings in m_cfgForm, global GVar flags and prebuilt
 * fragments such as m_sWhere and m_sLeftJoin. When m_key_code is not -1, the query targets one
 * master midx, and each call resets that key or m_SaleMastUpdateNo.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using MjLib;
using MjWpfForms;
using J3Main.DbObject;

using DevExpress.Xpf.Grid;
using DevExpress.XtraEditors;
using System.Web;
using DevExpress.Xpf.Printing;
using Newtonsoft.Json;

namespace J3Main
{
    /// <summary>
    /// SaleTaxManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleTaxManageUC : MdiChildCommon
    {
        /// <summary>
        /// Returns the whole statement as one string for the caller to run. For example, three
        /// lines of one deal, one customer and one tax class come out as a single row whose amounts
        /// are the sums of the three lines and whose pname reads "first item 외 2건".
        /// </summary>
        private string GetSqlSelect_DealnumSum_New()
        {
            string sRetSql = string.Empty;
            string sbankINFO = string.Empty;

            // The account number is stored per PC under a key built from the login office code
            // plus a "_1" suffix. It defaults to empty when no value is set.
            sbankINFO = GVar.ConfigPC.GetValue("세금계산서인쇄_계좌번호_" + GVar.LoginUser.OfficeCode + "_1", "");
            if (sbankINFO != "")
            {
                // The label is added only when a number exists, so the later `sbankINFO != ""`
                // tests still see an unset account as empty.
                sbankINFO = "계좌번호 : " + sbankINFO;
            }
            // Doubles backslashes and single quotes so the text can be pasted inside a
            // single-quoted SQL literal. For example, O'Neil becomes O''Neil. This runs after the
            // label is added so the whole literal is escaped.
            sbankINFO = sbankINFO.Replace("\\", "\\\\").Replace("'", "''");

            sRetSql = "";
            // Outer select over the derived tables. mkey numbers the output rows from 1 because
            // derived table c sets @RNUM to 0. Amounts and tax_yn_real are summed per group, and
            // the date collapses to the year-month of the latest line. b.cnt is the line count
            // minus one, so 0 keeps the plain name. The _back columns repeat the same sums under
            // separate names, and qty and price are fixed at 0 for the grouped row.
            sRetSql = " SELECT @RNUM:=@RNUM + 1 AS mkey, " +
                          " a.ocode, " +
                          " a.dealnum, " +
                          " a.code, a.code1, a.comp_sn, a.comp_name, a.tax_yn, a.comp_alias, " +
                          " SUM(a.tax_yn_real) AS tax_yn_real, " +
                          " CASE a.tax_yn WHEN 0 THEN '면세' WHEN 1 THEN '과세' ELSE '영세' END AS tax_name, " +
                          "'' AS pnorm, " +
                          " date_format(max(a.dealdate), '%Y-%m') as dealdate, " +
                          " date_format(max(a.dealdate), '%Y-%m') as dealdate_real, " +
                          " CASE a.vattype WHEN 0 THEN '안함' WHEN 1 THEN '포함' WHEN 2 THEN '별도' ELSE '영세' END AS vattype," +
                          " CASE b.cnt WHEN 0 THEN a.pname ELSE concat(a.pname, ' 외 ', b.cnt, '건') END AS pname, " +
                          " '' AS unit, 0 AS qty, 0 AS price, SUM(a.sup_amt) AS sup_amt, SUM(a.vat) AS vat, SUM(a.tot_amt) AS tot_amt, max(a.midx) AS midx, SUM(a.sup_amt) as sup_amt_back, SUM(a.vat) as vat_back, SUM(a.tot_amt) as tot_amt_back ";

            // At the outer level, remarks is the escaped account text only when the
            // bank-in-remarks option is on and an account is configured. In every other case it is
            // b.remarks, the MAX of the master remarks in the group.
            if (m_bBigoBankbookYn)
            {
                if (sbankINFO != "")
                {
                    sRetSql = sRetSql + ", '" + sbankINFO + "' as remarks";
                }
                else
                {
                    sRetSql += ", b.remarks";
                }
            }
            else
            {
                sRetSql += ", b.remarks";
            }
            // Detail remarks cannot survive the grouping, so the outer row always carries an empty
            // remarks_det.
            sRetSql += ", '' AS remarks_det";
            sRetSql += " , a.code2  ";
            sRetSql += " ,  a.charge_code, a.charge_name ";
            sRetSql += ", a.cust_cate_name, a.cust_cate2_name, a.cust_cate3_name ";

            // cmbOrderType picks the key shown in comp_name_real: index 0 uses code1, 1 uses
            // comp_name, 2 uses comp_sn, 3 uses code2 and 4 uses the rank from derived table e.
            // For example, code1 'A01' and dealnum 123 give "[A01] 123". comp_name_real2 is the
            // same text with commas removed. An index outside 0–4 adds neither column.
            if (this.cmbOrderType.SelectedIndex == 0)
            {
                sRetSql += " , concat('[',a.code1,']',' ',a.dealnum) as comp_name_real";
                sRetSql += " , REPLACE(concat('[',a.code1,']',' ',a.dealnum),',','') as comp_name_real2";
            }
            else if (this.cmbOrderType.SelectedIndex == 1)
            {
                sRetSql += " , concat('[',a.comp_name,']',' ',a.dealnum) as comp_name_real";
                sRetSql += " , REPLACE(concat('[',a.comp_name,']',' ',a.dealnum),',','') as comp_name_real2";
            }
            else if (this.cmbOrderType.SelectedIndex == 2)
            {
                sRetSql += " , concat('[',a.comp_sn,']',' ',a.dealnum) as comp_name_real";
                sRetSql += " , REPLACE(concat('[',a.comp_sn,']',' ',a.dealnum),',','') as comp_name_real2";
            }
            else if (this.cmbOrderType.SelectedIndex == 3)
            {
                sRetSql += " , concat('[',a.code2,']',' ',a.dealnum) as comp_name_real";
                sRetSql += " , REPLACE(concat('[',a.code2,']',' ',a.dealnum),',','') as comp_name_real2";
            }
            else if (this.cmbOrderType.SelectedIndex == 4)
            {
                // These columns exist only when derived table e is joined, which happens only for
                // this same index. A rank of 7 becomes '000007' through LPAD. When the sum passes
                // the numeric test, the integer part is formatted with thousands separators and
                // the text from the first '.' is appended, so 1234567.50 shows as "1,234,567.50".
                sRetSql += ", sum_tot_amt, mkey_ccode ";
                sRetSql += " , concat('[', LPAD(mkey_ccode, '6', '0'),']',' ', a.dealnum, ', 합계액 : ', " +
                    " CASE WHEN sum_tot_amt REGEXP '^-?[0-9]+(\\.[0-9]+)?$' THEN concat(format(truncate(sum_tot_amt, 0), 0), substring(sum_tot_amt, instr(sum_tot_amt, '.'))) " +
                    " ELSE sum_tot_amt END" +
                    ") AS comp_name_real";
                // Unlike comp_name_real, this variant leaves out the total, so it holds only the
                // padded rank and the deal number.
                sRetSql += " , REPLACE(concat('[', LPAD(mkey_ccode, '6', '0'),']',' ', a.dealnum),',','') AS comp_name_real2";
            }

            sRetSql += " , a.ceo_name, a.email";
            sRetSql += " , a.addr, a.biz_status, a.biz_item";
            sRetSql += " , a.taxptype, a.taxptypenm";
            sRetSql += " , a.tax_charge_email";

            // piceqty and piceprice expose a line's own qty and price, next to the zeroed qty and
            // price of the grouped row.
            sRetSql += ", a.qty as piceqty, a.price as piceprice, b.cnt as cnt";

            // Form settings are stored as the strings "True" and "False", so the check compares
            // against true.ToString(). receivet has to be added in three places together: here, in
            // the inner select, and in the outer GROUP BY.
            if (m_cfgForm.GetValue("chkViewR", false.ToString()) == true.ToString())
            {
                sRetSql += " , a.receivet";
            }
            // shop_yn is 1 only when index 2 is selected, which is the filter that keeps lines
            // with a non-zero shop_type.
            if (this.cmbInputTypeShop.SelectedIndex == 2)
            {
                sRetSql += ", 1 as shop_yn";
            }
            else
            {
                sRetSql += ", 0 as shop_yn";
            }

            // midx_list comes from derived table b as a comma-separated list of the master ids in
            // the group. It is also added to the outer GROUP BY.
            if (GVar.ConfigDB.AddonMelsavia)
            {
                sRetSql += ", b.midx_list";
            }

            sRetSql += ", a.zipcode ";

            // Without project view, empty gcode and const_name columns are still emitted so the
            // result has the same columns either way.
            if (m_bProjectView)
            {
                sRetSql += " , a.gcode, a.const_name ";
            }
            else
            {
                sRetSql += " , '' as gcode, '' as const_name ";
            }

            sRetSql += ", MAX(a.m_remarks) AS m_remarks";

            // Derived table a starts here and has one row per sale_d line that passes the filters.
            sRetSql += " from ( ";
            sRetSql += " select ";
            sRetSql += "   a.dealnum, a.ocode, ";
            sRetSql += "   a.ccode as code, ";
            sRetSql += "   c.code1,  ";
            sRetSql += "   c.code2 , ";
            sRetSql += "   c.comp_sn, ";
            sRetSql += " c.charge_code, e.name AS charge_name , ";
            sRetSql += " cc1.name AS cust_cate_name, cc2.name AS cust_cate2_name, cc3.name AS cust_cate3_name, ";
            sRetSql += "   c.vattype, ";
            // In project view a non-zero gcode appends the site name to comp_name. Because
            // comp_name is in the outer GROUP BY, lines from different sites stay on separate
            // rows.
            if (m_bProjectView)
            {
                sRetSql += " CASE b.gcode WHEN 0 THEN c.comp_name ELSE CONCAT(c.comp_name,'-',g.const_name) END AS comp_name, ";
            }
            else
            {
                sRetSql += " c.comp_name, ";
            }
            sRetSql += " c.comp_alias, ";

            // Derives the tax class. With chkNoTaxChangeYn, a taxable line (tax_type 1) whose vat
            // is 0 becomes 0. With chkZeroTaxChangeYn it becomes 2 instead. With neither option it
            // stays 1. chkNoTaxChangeYn wins when both are set. The same expression is repeated in
            // b's select and in b's GROUP BY, so the join on a.tax_yn = b.tax_yn always compares
            // like with like.
            if (m_cfgForm.GetValue("chkNoTaxChangeYn", false.ToString()) == true.ToString())
            {
                sRetSql += " CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 0 ELSE b.tax_type END ELSE b.tax_type END AS tax_yn,  ";
                sRetSql += " b.tax_type as tax_yn_real,  ";
                // IFNULL maps a null tax_type to 0, which gives the '면세' label. Code 1 gives '과세',
                // and any other value gives '영세'.
                sRetSql += " CASE IFNULL(CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 0 ELSE b.tax_type END ELSE b.tax_type END,0) WHEN 0 THEN '면세' WHEN 1 THEN '과세' ELSE '영세' END as tax_name,   ";
            }
            else
            {
                if (m_cfgForm.GetValue("chkZeroTaxChangeYn", false.ToString()) == true.ToString())
                {
                    sRetSql += " CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 2 ELSE b.tax_type END ELSE b.tax_type END AS tax_yn,  ";
                    sRetSql += " b.tax_type as tax_yn_real,  ";
                    sRetSql += " CASE IFNULL(CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 2 ELSE b.tax_type END ELSE b.tax_type END,0) WHEN 0 THEN '면세' WHEN 1 THEN '과세' ELSE '영세' END as tax_name,   ";
                }
                else
                {
                    sRetSql += " b.tax_type as tax_yn,  ";
                    sRetSql += " b.tax_type as tax_yn_real,  ";
                    sRetSql += " CASE IFNULL(b.tax_type,0) WHEN 0 THEN '면세' WHEN 1 THEN '과세' ELSE '영세' END as tax_name,   ";
                }
            }

            // Keeps the full day inside a, and the outer select reduces it to year-month.
            sRetSql += "   date_format(a.dealdate, '%Y-%m-%d') as dealdate,  ";
            sRetSql += "   date_format(a.dealdate, '%Y-%m-%d') as dealdate_real,  ";
            // A non-empty spec is appended in parentheses, so pname 'Bolt' with pnorm 'M6' becomes
            // 'Bolt(M6)'.
            sRetSql += "   CASE b.pnorm WHEN '' THEN b.pname  ELSE CONCAT(b.pname,'(',b.pnorm,')') END AS pname, b.pnorm AS pnorm, d.unit, ";
            sRetSql += "   b.qty, b.price,";
            sRetSql += "   b.sup_amt AS sup_amt,  ";
            sRetSql += "   b.vat AS vat,  ";
            sRetSql += "   b.tot_amt AS tot_amt, ";
            sRetSql += "   b.midx,  ";
            sRetSql += "   b.seq, ";
            sRetSql += "   b.sup_amt AS sup_amt_back,  ";
            sRetSql += "   b.vat AS vat_back,  ";
            sRetSql += "   b.tot_amt AS tot_amt_back ";

            if (m_bProjectView)
            {
                sRetSql += " ,b.gcode, CASE b.gcode WHEN 0 THEN '' ELSE g.const_name END AS const_name ";
            }
            else
            {
                sRetSql += " , '' as gcode, '' as const_name ";
            }

            // Fills remarks for a. When the bank-in-remarks option is on, the escaped account text
            // is used if an account is configured. Without an account, the master remarks are used
            // if m_bchkUseSaleBigo is set, and an empty value otherwise. remarks_det carries the
            // detail line's remarks only when m_bchkUseSaleBigo is set.
            if (m_bBigoBankbookYn)                      //계좌번호 비고 기입 체크 되면 true
            {
                if (sbankINFO == "")
                {
                    if (m_bchkUseSaleBigo)
                    {
                        sRetSql += " , a.remarks ";   // 기입 옵션이 아니고 & 체크가 되어있으면  sale_m.remarks 
                    }
                    else
                    {
                        sRetSql += " , '' as remarks ";
                    }
                }
                else
                {
                    sRetSql = sRetSql + " , '" + sbankINFO + "' as remarks";
                }

                if (m_bchkUseSaleBigo)
                {
                    sRetSql += " , b.remarks as remarks_det";    // 상세 비고
                }
                else
                {
                    sRetSql += " , '' as remarks_det ";
                }
            }
            else
            {
                // Without the bank option, m_bchkUseSaleBigo alone decides whether master and
                // detail remarks are carried or left empty.
                if (m_bchkUseSaleBigo)
                {
                    sRetSql += " , a.remarks ";
                    sRetSql += " , b.remarks as remarks_det";    // 상세 비고
                }

                else
                {
                    sRetSql += " , '' as remarks ";
                    sRetSql += " , '' as remarks_det ";
                }
            }

            sRetSql += " , c.ceo_name, c.email";
            sRetSql += " , c.zipcode, concat(c.addr_m, c.addr_d) as addr, c.biz_status, c.biz_item";
            sRetSql += " , c.taxptype ";
            // Maps the filing-type code to a label. Codes outside 0–5 fall through the CASE and
            // give NULL.
            sRetSql += " , CASE c.taxptype WHEN 0 THEN '미지정' WHEN 1 THEN '종이발행' WHEN 2 THEN '이메일발행' WHEN 3 THEN '국세청전송' WHEN 4 THEN '계산서미발행' WHEN 5 THEN '역발행' END AS taxptypenm";
            // tax_charge_main_base picks which contact email is reported: 0 through 3 select the
            // base email or add_email1 to add_email3, and any other value selects add_email4.
            sRetSql += " ,(CASE c.tax_charge_main_base WHEN 0 THEN c.tax_charge_email " + //업체관계세금계산서 담당자메일
                                                      " WHEN 1 THEN c.tax_charge_main_add_email1 " +
                                                      " WHEN 2 THEN c.tax_charge_main_add_email2 " +
                                                      " WHEN 3 THEN c.tax_charge_main_add_email3 " +
                                                      " ELSE c.tax_charge_main_add_email4 END ) AS tax_charge_email ";

            if (m_cfgForm.GetValue("chkViewR", false.ToString()) == true.ToString())
            {
                sRetSql += " , ifnull(r.total,0) as receivet";
            }
            // m_remarks always holds the master remarks, whatever the remark options are.
            sRetSql += ", a.remarks as m_remarks";

            // All joins are inner joins. A line is dropped unless its product exists and its
            // customer has an employee and a row in each of the three category tables.
            sRetSql += " FROM sale_m a";
            sRetSql += " INNER JOIN sale_d b ON a.midx = b.midx";
            sRetSql += " INNER JOIN customers c ON a.ccode = c.code";
            sRetSql += " INNER JOIN product_m d on b.pcode = d.code";
            sRetSql += " INNER JOIN employees AS e ON c.charge_code = e.code ";
            sRetSql += " INNER JOIN customer_category cc1 ON c.cust_cate_code = cc1.code";
            sRetSql += " INNER JOIN customer_category2 cc2 ON c.cust_cate2_code = cc2.code";
            sRetSql += " INNER JOIN customer_category3 cc3 ON c.cust_cate3_code = cc3.code ";
            if (m_bProjectView)
            {
                // In project view, lines whose gcode has no matching constrt row are excluded from
                // a.
                sRetSql += " INNER JOIN constrt g ON b.gcode=g.code";
            }

            if (m_cfgForm.GetValue("chkViewR", false.ToString()) == true.ToString())
            {
                // Sums receipts per dealidx for dealtype 0 or 2. The LEFT JOIN keeps sales that
                // have no receipt, and ifnull then reports 0.
                sRetSql += " LEFT JOIN";
                sRetSql += " (";
                sRetSql += " SELECT a.dealidx, SUM(a.total) AS total FROM receive AS a";
                sRetSql += " WHERE";
                sRetSql += " a.dealidx IS NOT NULL";
                sRetSql += " AND a.dealtype IN (0, 2)";
                sRetSql += " GROUP BY a.dealidx";
                sRetSql += " ) AS r ON a.midx = r.dealidx";
            }
            // The card and cash view settings are parsed as integers, so a non-numeric stored
            // value throws FormatException. The extra join fragments are added only when the
            // setting is above 0.
            if (int.Parse(m_cfgForm.GetValue("cmbCardView", "0").ToString()) > 0)
            {
                sRetSql += m_sLeftJoin;
            }
            if (int.Parse(m_cfgForm.GetValue("cmbCashView", "0").ToString()) > 0)
            {
                sRetSql += m_sLeftJoin_cash;
            }

            sRetSql += " WHERE ";
            // Only lines that have no tax invoice number yet are included. m_sWhere and
            // m_sWhere_cash are appended straight after this condition, so each must be empty or
            // start with its own AND.
            sRetSql += " b.taxno is null ";

            sRetSql += m_sWhere;
            sRetSql += m_sWhere_cash;

            // 쇼핑몰 쿼리 추가 코드
            if (GVar.ConfigDB.AddonShopManage || GVar.ConfigDB.AddonCafe24 || GVar.ConfigDB.AddonGodo5 || GVar.ConfigDB.AddonShopLinker || GVar.ConfigDB.AddonMjOpenMarket)
            {
                // The shop filter applies only when at least one shop addon is enabled. Index 1
                // keeps own lines (shop_type 0), index 2 keeps shop lines, and index 0 adds no
                // condition.
                if (this.cmbInputTypeShop.SelectedIndex == 1)
                {
                    sRetSql += " AND b.shop_type = 0";
                }
                else if (this.cmbInputTypeShop.SelectedIndex == 2)
                {
                    sRetSql += " AND b.shop_type <> 0";
                }
            }


            // A key of -1 means the full filter set applies. Any other value restricts the query
            // to that one master midx, plus the office filter when an office is selected.
            if (m_key_code == -1)
            {
                if (cmbOffice.SelectedValue != null)
                {
                    sRetSql += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
                }

                //일자
                sRetSql += string.Format(" and a.dealdate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);

                // The employee picker is matched against charge_code for index 0 and against
                // charge_code2 for index 1.
                if (CmbUserType.SelectedIndex == 0)
                {//담당자
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sRetSql += string.Format(" and c.charge_code = {0}", fbEmployees.Code);
                    }
                }
                else if (CmbUserType.SelectedIndex == 1)
                {//관리자
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sRetSql += string.Format(" and c.charge_code2 = {0}", fbEmployees.Code);
                    }
                }

                //담당지정거래처권한
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    // With the Marsa addon, users without the total-customer flag see only the
                    // customers they are in charge of. Otherwise the named authority decides, and
                    // the empty branch means that holding it adds no restriction.
                    if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                    {
                        sRetSql += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }
                else
                {
                    if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false) == true)
                    {
                    }
                    else
                    {
                        sRetSql += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }
                //거래처
                if (fbCustomers.ResultMutiCode != string.Empty)
                {
                    // ResultMutiCode is appended right after "c.code", so it carries its own
                    // operator and list. When it is set it takes precedence over the single code.
                    sRetSql += string.Format(" and c.code {0}", fbCustomers.ResultMutiCode);
                }
                else if (fbCustomers.Code != "" && fbCustomers.Code != null)
                {
                    sRetSql += string.Format(" and c.code = {0}", fbCustomers.Code);
                }

                // When checked, customers whose business number is empty are left out.
                if (this.chkNoCompNo.IsChecked == true)
                {
                    sRetSql += " and c.comp_sn <> '' ";
                }

                //거래처 그룹
                if (cmbGroup1.SelectedIndex > 0)
                {
                    // Index 0 of each group combo means all groups, so it adds no condition.
                    sRetSql += string.Format(" AND c.cust_cate_code = {0}", cmbGroup1.SelectedValue);
                }
                if (cmbGroup2.SelectedIndex > 0)
                {
                    sRetSql += string.Format(" AND c.cust_cate2_code = {0}", cmbGroup2.SelectedValue);
                }
                if (cmbGroup3.SelectedIndex > 0)
                {
                    sRetSql += string.Format(" AND c.cust_cate3_code = {0}", cmbGroup3.SelectedValue);
                }

                ////거래신고구분
                if (cmbTaxptype_Stand.SelectedItems.Count > 0)
                {
                    // m_sSel_Stand holds the list of selected filing types and is used only when
                    // at least one is selected.
                    sRetSql += string.Format(" AND c.taxptype IN ({0})", m_sSel_Stand);
                }

                // 현장
                if (m_bProjectView == true && fbProject.Code != "" && fbProject.Code != null)
                {
                    sRetSql += string.Format(" and b.gcode = {0}", fbProject.Code);
                }

                // 회계관련
                if (cmbAcntType_Stand.SelectedIndex == 1)
                {
                    // Index 1 keeps masters with acnt_stat 2, index 2 keeps those with acnt_stat
                    // 0, and index 0 adds nothing.
                    sRetSql += string.Format(" and a.acnt_stat = 2", 0);
                }
                else if (cmbAcntType_Stand.SelectedIndex == 2)
                {
                    sRetSql += string.Format(" and a.acnt_stat = 0", 0);

                }
                // Index 0 drops lines whose total is zero.
                if (cmb0Skip.SelectedIndex == 0)
                {
                    sRetSql += string.Format(" and b.tot_amt <> 0", 0);
                }
            }
            else
            {
                // In single-master mode the date, employee, permission and customer filters are
                // all skipped.
                sRetSql += string.Format(" AND a.midx = {0}", m_key_code);
                if (cmbOffice.SelectedValue != null)
                {
                    sRetSql += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
                }
            }

            if (GVar.ConfigDB.AddonMelsavia)
            {
                sRetSql += " AND a.signup_ing = 0";
            }

            // Closes a and opens b. b must apply the same filters as a, otherwise its cnt and
            // remarks describe a different set of lines than the rows it is joined to.
            sRetSql += " ) a, ";

            sRetSql += " (SELECT a.dealnum, a.ccode, ";

            if (m_cfgForm.GetValue("chkNoTaxChangeYn", false.ToString()) == true.ToString())
            {
                sRetSql += " CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 0 ELSE b.tax_type END ELSE b.tax_type END AS tax_yn";
            }
            else
            {
                if (m_cfgForm.GetValue("chkZeroTaxChangeYn", false.ToString()) == true.ToString())
                {
                    sRetSql += " CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 2 ELSE b.tax_type END ELSE b.tax_type END AS tax_yn";
                }
                else
                {
                    sRetSql += " b.tax_type AS tax_yn";
                }
            }
            // cnt is the number of lines minus one. Three lines give 2, which the outer pname
            // shows as "외 2건".
            sRetSql += " , DATE_FORMAT(max(a.dealdate), '%Y-%m') AS dealdate, COUNT(*) - 1 AS cnt ";
            sRetSql += " , max(a.remarks) AS remarks ";

            if (m_bProjectView)
            {
                sRetSql += " , b.gcode";
            }

            if (GVar.ConfigDB.AddonMelsavia)
            {
                // Lists each distinct master id once in ascending order, for example '101,105'.
                sRetSql += ", GROUP_CONCAT(DISTINCT a.midx ORDER BY a.midx SEPARATOR ',') AS midx_list";
            }
            sRetSql += " FROM sale_m a ";
            sRetSql += " INNER JOIN sale_d b ON a.midx = b.midx ";
            sRetSql += " INNER JOIN customers c ON a.ccode = c.code ";
            if (int.Parse(m_cfgForm.GetValue("cmbCardView", "0").ToString()) > 0)
            {
                sRetSql += m_sLeftJoin;
            }
            if (int.Parse(m_cfgForm.GetValue("cmbCashView", "0").ToString()) > 0)
            {
                sRetSql += m_sLeftJoin_cash;
            }

            sRetSql += " WHERE ";
            sRetSql += " b.taxno is null ";

            sRetSql += m_sWhere;
            sRetSql += m_sWhere_cash;

            if (GVar.ConfigDB.AddonShopManage || GVar.ConfigDB.AddonCafe24 || GVar.ConfigDB.AddonGodo5 || GVar.ConfigDB.AddonShopLinker || GVar.ConfigDB.AddonMjOpenMarket)
            {
                if (this.cmbInputTypeShop.SelectedIndex == 1)
                {
                    sRetSql += " AND b.shop_type = 0";
                }
                else if (this.cmbInputTypeShop.SelectedIndex == 2)
                {
                    sRetSql += " AND b.shop_type <> 0";
                }
            }

            // Repeats a's filter block so that b counts the same lines.
            if (m_key_code == -1)
            {
                if (cmbOffice.SelectedValue != null)
                {
                    sRetSql += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
                }

                //일자
                sRetSql += string.Format(" and a.dealdate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);
                
                if (CmbUserType.SelectedIndex == 0)
                {//담당자
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sRetSql += string.Format(" and c.charge_code = {0}", fbEmployees.Code);
                    }
                }
                else if (CmbUserType.SelectedIndex == 1)
                {//관리자
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sRetSql += string.Format(" and c.charge_code2 = {0}", fbEmployees.Code);
                    }
                }

                //담당지정거래처권한
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                    {
                        sRetSql += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }
                else
                {
                    if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false) == true)
                    {
                    }
                    else
                    {
                        sRetSql += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }
                //거래처
                if (fbCustomers.ResultMutiCode != string.Empty)
                {
                    sRetSql += string.Format(" and c.code {0}", fbCustomers.ResultMutiCode);
                }
                else if (fbCustomers.Code != "" && fbCustomers.Code != null)
                {
                    sRetSql += string.Format(" and c.code = {0}", fbCustomers.Code);
                }

                if (this.chkNoCompNo.IsChecked == true)
                {
                    sRetSql += " and c.comp_sn <> '' ";
                }

                //거래처 그룹
                if (cmbGroup1.SelectedIndex > 0)
                {
                    sRetSql += string.Format(" AND c.cust_cate_code = {0}", cmbGroup1.SelectedValue);
                }
                if (cmbGroup2.SelectedIndex > 0)
                {
                    sRetSql += string.Format(" AND c.cust_cate2_code = {0}", cmbGroup2.SelectedValue);
                }
                if (cmbGroup3.SelectedIndex > 0)
                {
                    sRetSql += string.Format(" AND c.cust_cate3_code = {0}", cmbGroup3.SelectedValue);
                }

                ////거래신고구분
                if (cmbTaxptype_Stand.SelectedItems.Count > 0)
                {
                    sRetSql += string.Format(" AND c.taxptype IN ({0})", m_sSel_Stand);
                }

                // 현장
                if (m_bProjectView == true && fbProject.Code != "" && fbProject.Code != null)
                {
                    sRetSql += string.Format(" and b.gcode = {0}", fbProject.Code);
                }

                // 회계관련
                if (cmbAcntType_Stand.SelectedIndex == 1)
                {
                    sRetSql += string.Format(" and a.acnt_stat = 2", 0);
                }
                else if (cmbAcntType_Stand.SelectedIndex == 2)
                {
                    sRetSql += string.Format(" and a.acnt_stat = 0", 0);

                }
                if (cmb0Skip.SelectedIndex == 0)
                {
                    sRetSql += string.Format(" and b.tot_amt <> 0", 0);
                }
            }
            else
            {
                sRetSql += string.Format(" AND a.midx = {0}", m_key_code);
                if (cmbOffice.SelectedValue != null)
                {
                    sRetSql += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
                }
            }

            if (GVar.ConfigDB.AddonMelsavia)
            {
                sRetSql += " AND a.signup_ing = 0";
            }


            // The grouping has to repeat the exact tax-class expression chosen above, or b's
            // tax_yn would not match a's.
            sRetSql += " GROUP BY a.dealnum, a.ccode,  ";
            if (m_cfgForm.GetValue("chkNoTaxChangeYn", false.ToString()) == true.ToString())
            {
                sRetSql += " CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 0 ELSE b.tax_type END ELSE b.tax_type END";
            }
            else
            {
                if (m_cfgForm.GetValue("chkZeroTaxChangeYn", false.ToString()) == true.ToString())
                {
                    sRetSql += " CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 2 ELSE b.tax_type END ELSE b.tax_type END";
                }
                else
                {
                    sRetSql += " b.tax_type";
                }
            }
            if (m_bProjectView)
            {
                sRetSql += " , b.gcode";
            }

            // Derived table c exists only to set @RNUM to 0 before the outer mkey numbering.
            sRetSql += " ) b, ( ";
            sRetSql += " SELECT @RNUM:=0) AS c ";

            // Derived table e ranks each (dealnum, ccode) pair by its summed total. The order is
            // ascending for cmbOrderIng index 0 and descending otherwise, with dealnum and ccode
            // breaking ties. Its inner select also resets @RNUM to 0 before assigning mkey_ccode.
            if (this.cmbOrderType.SelectedIndex == 4)
            {
                sRetSql += ",";

                sRetSql += " ( SELECT CAST(@RNUM:=@RNUM+1 AS SIGNED integer) AS mkey_ccode, d.* ";
                sRetSql += " FROM ";
                sRetSql += " ( SELECT a.dealnum, a.ccode, SUM(b.tot_amt) AS sum_tot_amt ";
                sRetSql += " FROM sale_m a ";
                sRetSql += " INNER JOIN sale_d b ON a.midx = b.midx";
                sRetSql += " INNER JOIN customers c ON a.ccode = c.code";
                if (m_bProjectView)
                {
                    sRetSql += " INNER JOIN constrt g ON b.gcode=g.code";
                }
                if (int.Parse(m_cfgForm.GetValue("cmbCardView", "0").ToString()) > 0)
                {
                    sRetSql += m_sLeftJoin;
                }
                if (int.Parse(m_cfgForm.GetValue("cmbCashView", "0").ToString()) > 0)
                {
                    sRetSql += m_sLeftJoin_cash;
                }

                sRetSql += " WHERE ";
                sRetSql += " b.taxno is null ";
                sRetSql += m_sWhere;
                sRetSql += m_sWhere_cash;
                // 쇼핑몰 쿼리 추가 코드
                if (GVar.ConfigDB.AddonShopManage || GVar.ConfigDB.AddonCafe24 || GVar.ConfigDB.AddonGodo5 || GVar.ConfigDB.AddonShopLinker || GVar.ConfigDB.AddonMjOpenMarket)
                {
                    if (this.cmbInputTypeShop.SelectedIndex == 1)
                    {
                        sRetSql += " AND b.shop_type = 0";
                    }
                    else if (this.cmbInputTypeShop.SelectedIndex == 2)
                    {
                        sRetSql += " AND b.shop_type <> 0";
                    }
                }

                // Appends the condition text returned by GetSqlWhere_Sub to e's filter.
                sRetSql += GetSqlWhere_Sub();

                sRetSql += " GROUP BY a.dealnum, a.ccode";
                if (this.cmbOrderIng.SelectedIndex == 0)
                    sRetSql += " ORDER BY SUM(b.tot_amt), a.dealnum, a.ccode";
                else
                    sRetSql += " ORDER BY SUM(b.tot_amt) DESC, a.dealnum, a.ccode";

                sRetSql += " ) as d, ";
                sRetSql += " ( SELECT @RNUM := 0) AS a) e ";

            }

            // Ties each line in a to its group in b by deal, tax class and customer (and site in
            // project view), so every line sees its group's cnt and remarks.
            sRetSql += " WHERE a.dealnum = b.dealnum  ";
            sRetSql += " AND a.tax_yn = b.tax_yn  ";
            sRetSql += " AND a.code = b.ccode  ";
            if (m_bProjectView)
            {
                sRetSql += " AND a.gcode = b.gcode ";
            }
            if (this.cmbOrderType.SelectedIndex == 4)
            {
                // Attaches the rank and total from e to the lines with the same deal and customer.
                sRetSql += " AND e.dealnum = a.dealnum AND e.ccode = a.code ";
            }

            // The radio buttons filter on the derived tax class: 1 for taxable, 0 for tax-exempt
            // and 2 for zero-rated. If none is checked, no condition is added.
            if (rdoVat_Tax.IsChecked == true)
            {
                sRetSql += string.Format(" AND b.tax_yn = 1", 0);
            }
            if (rdoVat_Free.IsChecked == true)
            {
                sRetSql += string.Format(" AND b.tax_yn = 0", 0);
            }
            if (rdoVat_Zero.IsChecked == true)
            {
                sRetSql += string.Format(" AND b.tax_yn = 2", 0);
            }

            // Groups by deal and tax class, and also by every displayed customer column. Because
            // a.code is included, different customers sharing a deal number still come out as
            // separate rows.
            sRetSql += " GROUP BY a.dealnum, b.tax_yn";

            if (m_cfgForm.GetValue("chkViewR", false.ToString()) == true.ToString())
            {
                sRetSql += " , a.receivet";
            }

            if (GVar.ConfigDB.AddonMelsavia)
            {
                sRetSql += ", b.midx_list";
            }

            sRetSql += ", a.ocode, a.code, a.code1, a.comp_sn, a.comp_name, a.comp_alias, a.code2, a.charge_code, a.charge_name, a.cust_cate_name, a.cust_cate2_name, a.cust_cate3_name, a.ceo_name, a.email, a.addr, a.biz_status, a.biz_item, a.taxptype, a.taxptypenm, a.tax_charge_email, b.cnt, a.zipcode, a.vattype, a.tax_yn";
            if (cmbOrderType.SelectedIndex == 4)
            {
                sRetSql += ", e.mkey_ccode, e.sum_tot_amt";
            }

            if (m_bProjectView)
            {
                sRetSql += ", a.gcode, a.const_name";
            }

            // Single-master mode lasts for one call: the key goes back to -1, so the next query
            // uses the normal filters. On a filtered query, m_SaleMastUpdateNo is reset to -1
            // instead.
            if (m_key_code != -1)
            {
                m_key_code = -1;
            }
            else
            {
                m_SaleMastUpdateNo = -1;
            }

            return sRetSql;
        }

        private void btnSendEmail_Click(object sender, RoutedEventArgs e)
        {
            // The button only shows a message that the feature is unavailable, using the Str01055
            // resource as the caption.
            System.Windows.MessageBox.Show("현재 사용할 수 없는 기능입니다.", Properties.Resources.Str01055); //"발행실패")
        }

        private void chkQtyprice_Click(object sender, RoutedEventArgs e)
        {
            // Stores the checkbox state as its string form, then raises the Click event on
            // btnQuery so the query handler runs again with the new setting.
            m_cfgForm.SetValue("chkQty1Price", chkQtyprice.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The option window edits m_cfgForm directly. Setting Owner keeps the dialog tied to
            // this form's window.
            SaleTaxOptionWindow win = new SaleTaxOptionWindow(m_cfgForm);
            win.Owner = this.Owner;
            bool? bok = win.ShowDialog();

            if (bok == true)
            {
                // With chkSetPrice off, the total, supply and VAT columns become editable; with it
                // on, they are locked. bool.Parse throws if the stored value is not "True" or
                // "False". A cancelled dialog leaves the column settings as they were.
                if (bool.Parse(m_cfgForm.GetValue("chkSetPrice", "False")) == false)
                {
                    tot_amt_select.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                    sup_amt_select.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                    vat_select.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                }
                else
                {
                    tot_amt_select.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                    sup_amt_select.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                    vat_select.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                }
            }
            else
            {
                return;
            }
        }
    }
}
