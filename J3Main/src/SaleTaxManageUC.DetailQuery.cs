/*
 * Builds the MySQL text that lists sale detail lines still without a tax invoice, and reloads the
 * product selection grid from such a query. GetSqlSelect_Detail_New reads the form's combos, check
 * boxes and radio buttons, plus PC and form configuration, license and permission settings, and
 * joins them into one derived-table query. The outer level of that query numbers the rows and
 * builds the customer label used for grouping. The member m_key_code switches between the full
 * filter set and a single sale master, and the builder sets it back to -1 after each use.
 * RefreshSheet_Product_New takes the issue-target details before the table is replaced and hands
 * them to SetIssueTargetKeys on the new rows, then keys, binds and groups the grid.
 */
#region Using Directives

using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using MjWpfForms;

using MessageBox = System.Windows.MessageBox;

#endregion

#pragma warning disable CS0618 // '...' is obsolete

namespace J3Main
{
    public partial class SaleTaxManageUC : MdiChildCommon
    {
        /// <summary>cmbInputTypeShop의 항목 순서: 0 전체, 1 매장 (shop_type = 0), 2 쇼핑몰 (shop_type &lt;&gt; 0)</summary>
        private enum C_TYPE_SHOP { 전체 = 0, 매장 = 1, 쇼핑몰 = 2 }

        private string GetSqlSelect_Detail_New()
        {
            string sSql = string.Empty;
            string sBankbookYn = string.Empty;

            // The account text is stored per login office under a key ending in _1. An empty
            // result means no account is configured, and the remarks columns then fall back to the
            // sale remarks or blanks.
            sBankbookYn = GVar.ConfigPC.GetValue("세금계산서인쇄_계좌번호_" + GVar.LoginUser.OfficeCode.ToString() + "_1", "");
            if (sBankbookYn != "") { sBankbookYn = "계좌번호 : " + sBankbookYn; }

            sSql = "";
            // mkey numbers each outer row 1, 2, 3 … so the result has a unique key column.
            sSql = " select @RNUM:=@RNUM + 1 as mkey, a.* ";
            // The order type picks which customer field leads the label comp_name_real, and
            // comp_name_real2 is the same text with commas removed. For example, code1 A01 and
            // name "Foo, Inc." give "[A01] Foo, Inc." and "[A01] Foo Inc.". Index 1 puts the name
            // in brackets first instead.
            if (cmbOrderType.SelectedIndex == 0)
            {
                sSql += " , CONCAT('[',a.code1,']',' ',a.comp_name) AS comp_name_real";
                sSql += " , REPLACE(CONCAT('[',a.code1,']',' ',a.comp_name),',','') AS comp_name_real2";
            }
            else if (cmbOrderType.SelectedIndex == 1)
            {
                sSql += " , CONCAT('[',a.comp_name,']',' ',a.code1) AS comp_name_real";
                sSql += " , REPLACE(CONCAT('[',a.comp_name,']',' ',a.code1),',','')  AS comp_name_real2";
            }
            else if (cmbOrderType.SelectedIndex == 2)
            {
                sSql += " , CONCAT('[',a.comp_sn,']',' ',a.comp_name) AS comp_name_real";
                sSql += " , REPLACE(CONCAT('[',a.comp_sn,']',' ',a.comp_name),',','') AS comp_name_real2";
            }
            else if (cmbOrderType.SelectedIndex == 3)
            {
                sSql += " , CONCAT('[',a.code2,']',' ',a.comp_name) AS comp_name_real";
                sSql += " , REPLACE(CONCAT('[',a.code2,']',' ',a.comp_name),',','') AS comp_name_real2";
            }

            else if (cmbOrderType.SelectedIndex == 4) //거래처 합계액 순 정렬
            {
                // These columns come from table c, which is joined at the end. The label starts
                // with the customer's rank padded to six digits, so text order equals rank order:
                // "[000007]" sorts before "[000012]", whereas "[7]" would sort after "[12]".
                sSql += ", c.sum_tot_amt, c.mkey_ccode "; // 거래처 합계액, '거래처별 순번'
                sSql += " , CONCAT('[', LPAD(c.mkey_ccode, '6', '0'),']',' ', comp_name, ', 합계액 : ', ";
                // Only values that look numeric are formatted. FORMAT(TRUNCATE(x,0),0) adds thousands
                // separators to the integer part, and the substring from the '.' puts the original fraction
                // back, e.g. 1234567.5 becomes "1,234,567.5". With no '.', INSTR returns 0 and
                // SUBSTRING(...,0) gives an empty string.
                sSql += " CASE WHEN c.sum_tot_amt REGEXP '^-?[0-9]+(\\.[0-9]+)?$' THEN concat(format(truncate(c.sum_tot_amt, 0), 0), substring(c.sum_tot_amt, instr(c.sum_tot_amt, '.'))) ";
                sSql += " ELSE c.sum_tot_amt END";
                sSql += ") AS comp_name_real";

                // comp_name_real2 carries the padded rank and the name but not the total.
                sSql += " , REPLACE(CONCAT('[', LPAD(c.mkey_ccode, '6', '0'),']',' ', comp_name),',','') AS comp_name_real2";
            }
            sSql += " from ( ";
            sSql += " select ";
            sSql += "   a.ocode, ";
            sSql += "   a.ccode as code, ";
            sSql += "   c.code1,  ";
            sSql += "   c.code2,  ";
            sSql += "   c.comp_sn, ";
            sSql += " c.charge_code, e.name AS charge_name, ";                //자사담당자 추가
            sSql += " cc1.name AS cust_cate_name, cc2.name AS cust_cate2_name, cc3.name AS cust_cate3_name, ";
            // Customer VAT type codes 0 to 2 get their own labels; any other value, including 3,
            // gets the last label.
            sSql += "  CASE c.vattype WHEN 0 THEN '안함' WHEN 1 THEN '포함' WHEN 2 THEN '별도' ELSE '영세' END AS vattype, ";

            // In project view, lines tied to a project (gcode not 0) show the customer name joined
            // to the project name by '-', and the constrt join below is added. With project view
            // off, gcode and const_name come back as empty strings.
            if (m_bProjectView)
            {
                sSql += " CASE b.gcode WHEN 0 THEN c.comp_name ELSE CONCAT(c.comp_name,'-',g.const_name) END AS comp_name, ";
            }
            else
            {
                sSql += " c.comp_name, ";
            }

            sSql += " c.comp_alias, ";
            // tax_yn is the tax type used for filtering and display, while tax_yn_real always
            // keeps the stored b.tax_type. With chkNoTaxChangeYn, a taxable line (tax_type 1)
            // whose VAT is 0 becomes tax-free 0. With only chkZeroTaxChangeYn, such a line becomes
            // zero-rated 2. Otherwise nothing is remapped. Example: tax_type 1 with vat 0 gives
            // tax_yn 0 under the first setting and 2 under the second, while tax_type 1 with vat
            // 100 stays 1.
            if (m_cfgForm.GetValue("chkNoTaxChangeYn", false.ToString()) == true.ToString())
            {
                sSql += " CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 0 ELSE b.tax_type END ELSE b.tax_type END AS tax_yn,  ";
                sSql += " b.tax_type as tax_yn_real,  ";
                // tax_name is derived from the remapped value. A NULL tax type counts as 0, and
                // any value other than 0 or 1 gets the third label.
                sSql += " CASE IFNULL(CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 0 ELSE b.tax_type END ELSE b.tax_type END,0) WHEN 0 THEN '면세' WHEN 1 THEN '과세' ELSE '영세' END as tax_name,   ";
            }
            else
            {
                if (m_cfgForm.GetValue("chkZeroTaxChangeYn", false.ToString()) == true.ToString())
                {
                    sSql += " CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 2 ELSE b.tax_type END ELSE b.tax_type END AS tax_yn,  ";
                    sSql += " b.tax_type as tax_yn_real,  ";
                    sSql += " CASE IFNULL(CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 2 ELSE b.tax_type END ELSE b.tax_type END,0) WHEN 0 THEN '면세' WHEN 1 THEN '과세' ELSE '영세' END as tax_name,   ";
                }
                else
                {
                    sSql += " b.tax_type as tax_yn,  ";
                    sSql += " b.tax_type as tax_yn_real,  ";
                    sSql += " CASE IFNULL(b.tax_type,0) WHEN 0 THEN '면세' WHEN 1 THEN '과세' ELSE '영세' END as tax_name,   ";
                }
            }
            // dealdate is the day as text. dealdate_real keeps only year and month, so all lines
            // of one month compare equal when sorted on it.
            sSql += "   date_format(a.dealdate, '%Y-%m-%d') as dealdate,  ";
            sSql += " date_format(a.dealdate, '%Y-%m') AS dealdate_real,  ";

            // Two register IDs get the bare product name. Every other license gets the spec
            // appended in parentheses whenever pnorm is not empty.
            if (GVar.License.RegisterID == "clientatest" || GVar.License.RegisterID == "clientb010")
            {
                sSql += "   b.pname,";
            }
            else
            {
                sSql += "   CASE b.pnorm WHEN '' THEN b.pname  ELSE CONCAT(b.pname,'(',b.pnorm,')') END AS pname,";
            }

            sSql += "   b.pnorm AS pnorm, ";
            sSql += "b.unit_det AS unit, ";	
            sSql += "   b.qty, b.price,";
            sSql += "   b.sup_amt AS sup_amt,  ";
            sSql += "   b.vat AS vat,  ";
            sSql += "   b.tot_amt AS tot_amt, ";
            sSql += "   b.midx,  ";
            sSql += "   b.seq, ";

            sSql += "   a.dealnum AS issue_dealnum, b.pname AS issue_pname, b.pcode AS issue_pcode, ";
            sSql += "   b.sup_amt AS sup_amt_back,  ";
            sSql += "   b.vat AS vat_back,  ";
            sSql += "   b.tot_amt AS tot_amt_back ";

            if (m_bProjectView)
            {
                sSql += " ,b.gcode, CASE b.gcode WHEN 0 THEN '' ELSE g.const_name END AS const_name ";
            }
            else
            {
                sSql += " , '' as gcode, '' as const_name ";
            }

            // When m_bBigoBankbookYn is on and account text exists, the header remarks column
            // holds that fixed text for every row, whatever m_bchkUseSaleBigo says. The detail
            // remarks still follow m_bchkUseSaleBigo. The text is embedded as a literal, so
            // backslashes and single quotes are doubled to keep it a valid MySQL string.
            if (m_bBigoBankbookYn)    
            {
                if (sBankbookYn == "")
                {
                    if (m_bchkUseSaleBigo) sSql += " , a.remarks ";
                    else sSql += " , '' as remarks ";
                }
                else sSql += " , '" + sBankbookYn.Replace("\\", "\\\\").Replace("'", "''") + "' as remarks";

                if (m_bchkUseSaleBigo) sSql += " , b.remarks as remarks_det";
                else sSql += " , '' as remarks_det ";
            }
            else
            {
                if (m_bchkUseSaleBigo)
                {
                    sSql += " , a.remarks ";
                    sSql += " , b.remarks as remarks_det";
                }
                else
                {
                    sSql += " , '' as remarks ";
                    sSql += " , '' as remarks_det ";
                }
            }

            sSql += " , c.ceo_name, c.email";
            sSql += " , c.zipcode, CONCAT(c.addr_m, c.addr_d) as addr, c.biz_status, c.biz_item";
            sSql += " , c.taxptype ";
            // Codes 0 to 5 get labels. Any other taxptype yields NULL, because the CASE has no
            // ELSE.
            sSql += " , CASE c.taxptype WHEN 0 THEN '미지정' WHEN 1 THEN '종이발행' WHEN 2 THEN '이메일발행' WHEN 3 THEN '국세청전송' WHEN 4 THEN '계산서미발행' WHEN 5 THEN '역발행' END AS taxptypenm";
            // Picks the invoice e-mail by tax_charge_main_base: 0 uses tax_charge_email, 1 to 3
            // use the matching additional address, and any other value uses the fourth.
            sSql += " ,(CASE c.tax_charge_main_base WHEN 0 THEN c.tax_charge_email ";
            sSql += " WHEN 1 THEN c.tax_charge_main_add_email1 ";
            sSql += " WHEN 2 THEN c.tax_charge_main_add_email2 ";
            sSql += " WHEN 3 THEN c.tax_charge_main_add_email3 ";
            sSql += " ELSE c.tax_charge_main_add_email4 END ) AS tax_charge_email ";     //회계담당자 이메일 적용
            // shop_yn is one constant for the whole result: 1 only when the shop combo is on the
            // shopping-mall entry, otherwise 0.
            if (cmbInputTypeShop.SelectedIndex == (int)C_TYPE_SHOP.쇼핑몰)
            {
                sSql += ", 1 AS shop_yn";
            }
            else
            {
                sSql += ", 0 AS shop_yn";
            }
            // m_remarks always carries the sale header remarks, even when remarks holds the
            // account text or a blank.
            sSql += ", a.remarks AS m_remarks";

            sSql += " FROM sale_m a";
            // All joins here are inner. A line is left out when its product, its customer, the
            // customer's employee or any of the customer's three category rows has no match.
            sSql += " INNER JOIN sale_d b ON a.midx = b.midx";
            sSql += " INNER JOIN customers c ON a.ccode = c.code";
            sSql += " INNER JOIN product_m d on b.pcode = d.code";
            sSql += " INNER JOIN employees AS e ON c.charge_code = e.code ";
            sSql += " INNER JOIN customer_category cc1 ON c.cust_cate_code = cc1.code";
            sSql += " INNER JOIN customer_category2 cc2 ON c.cust_cate2_code = cc2.code";
            sSql += " INNER JOIN customer_category3 cc3 ON c.cust_cate3_code = cc3.code";
            if (m_bProjectView)
            {
                sSql += " INNER JOIN constrt g ON b.gcode=g.code";
            }

            // Card and cash joins are added only when the form's view setting is above 0, but
            // m_sWhere and m_sWhere_cash are appended regardless. int.Parse throws if the stored
            // setting is not an integer.
            if (int.Parse(m_cfgForm.GetValue("cmbCardView", "0").ToString()) > 0)
            {
                sSql += m_sLeftJoin;
            }

            if (int.Parse(m_cfgForm.GetValue("cmbCashView", "0").ToString()) > 0)
            {
                sSql += m_sLeftJoin_cash;
            }

            sSql += " WHERE ";
            // Only lines without a tax invoice number are listed, and every later condition starts
            // with AND.
            sSql += " b.taxno is null ";
            sSql += m_sWhere;
            sSql += m_sWhere_cash;

            // The shop filter applies only when a shop or market add-on is enabled. The 'all'
            // entry adds no condition.
            if (GVar.ConfigDB.AddonShopManage || GVar.ConfigDB.AddonCafe24 || GVar.ConfigDB.AddonGodo5 || GVar.ConfigDB.AddonShopLinker || GVar.ConfigDB.AddonMjOpenMarket)
            {
                if (cmbInputTypeShop.SelectedIndex == (int)C_TYPE_SHOP.매장)
                {
                    sSql += " AND b.shop_type = 0";
                }
                else if (cmbInputTypeShop.SelectedIndex == (int)C_TYPE_SHOP.쇼핑몰)
                {
                    sSql += " AND b.shop_type <> 0";
                }
            }

            // An m_key_code of -1 means a normal search using every filter control. Any other
            // value restricts the list to that one sale master (midx) and the office, and ignores
            // date, customer and all other filters.
            if (m_key_code == -1)
            {
                if (cmbOffice.SelectedValue != null)
                {
                    sSql += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
                }

                // Both dates come from the picker text as quoted strings, and BETWEEN includes
                // both ends.
                sSql += string.Format(" and a.dealdate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);
                // The user-type combo decides whether the employee filter matches the first or the
                // second responsible employee.
                if (CmbUserType.SelectedIndex == 0)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    { sSql += string.Format(" and c.charge_code = {0}", fbEmployees.Code); }
                }
                else if (CmbUserType.SelectedIndex == 1)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    { sSql += string.Format(" and c.charge_code2 = {0}", fbEmployees.Code); }
                }

                // Users without the permission to see other staff's customers are limited to the
                // customers they are in charge of. Which permission is checked depends on the
                // AddonMarsaYn add-on.
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    if (!GVar.Auth.IsEnabledTotalCustomerYn)
                    {
                        sSql += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }
                else
                {
                    if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", DbObject.AuthorityType.VIEW_OR_USE, false, true))
                    {
                        sSql += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }

                // ResultMutiCode is appended right after c.code, so it must bring its own operator
                // and list, such as an IN clause. When set, it takes priority over the single
                // customer code.
                if (fbCustomers.ResultMutiCode != string.Empty)
                {
                    sSql += string.Format(" and c.code {0}", fbCustomers.ResultMutiCode);
                }
                else if (fbCustomers.Code != "" && fbCustomers.Code != null)
                {
                    sSql += string.Format(" and c.code = {0}", fbCustomers.Code);
                }
                if (chkNoCompNo.IsChecked == true)
                {
                    sSql += " and c.comp_sn <> '' ";
                }
                // Index 0 of each group combo means no filter.
                if (cmbGroup1.SelectedIndex > 0)
                {
                    sSql += string.Format(" AND c.cust_cate_code = {0}", cmbGroup1.SelectedValue);
                }
                if (cmbGroup2.SelectedIndex > 0)
                {
                    sSql += string.Format(" AND c.cust_cate2_code = {0}", cmbGroup2.SelectedValue);
                }
                if (cmbGroup3.SelectedIndex > 0)
                {
                    sSql += string.Format(" AND c.cust_cate3_code = {0}", cmbGroup3.SelectedValue);
                }
                // m_sSel_Stand must hold the comma-separated codes of the chosen taxptype items.
                if (cmbTaxptype_Stand.SelectedItems.Count > 0)
                {
                    sSql += string.Format(" AND c.taxptype IN ({0})", m_sSel_Stand);
                }
                if (m_bProjectView)
                {
                    if (fbProject.Code != "" && fbProject.Code != null)
                    {
                        sSql += string.Format(" and b.gcode = {0}", fbProject.Code);
                    }
                }
                // Index 1 keeps masters with acnt_stat 2 and index 2 keeps those with 0; index 0
                // adds nothing.
                if (cmbAcntType_Stand.SelectedIndex == 1)
                {
                    sSql += string.Format(" and a.acnt_stat = 2");
                }
                else if (cmbAcntType_Stand.SelectedIndex == 2)
                {
                    sSql += string.Format(" and a.acnt_stat = 0");
                }
	            // Index 0 hides lines whose total is zero.
	            if (cmb0Skip.SelectedIndex == 0)
                {
                    sSql += string.Format(" and b.tot_amt <> 0");
                }
            }
            else
            {
                // m_key_code is a sale master number written into the SQL as it stands.
                sSql += string.Format(" AND a.midx = {0}", m_key_code);
                if (cmbOffice.SelectedValue != null)
                {
                    sSql += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
                }
            }

            // With AddonMelsavia, masters whose signup_ing is not 0 are left out in both modes.
            if (GVar.ConfigDB.AddonMelsavia)
            {
                sSql +=  " AND a.signup_ing = 0";
            }

            sSql += " ) as a, (select @RNUM:=0) as b";

            // Order type 4 cross-joins a per-customer ranking. The inner query resets @RNUM, sums
            // tot_amt per customer under the same base filters plus GetSqlWhere_Sub, and sorts by
            // that sum with ccode breaking ties. Index 0 of cmbOrderIng_p sorts ascending and any
            // other index sorts descending. The sorted rows are then numbered as mkey_ccode.
            // Example: ascending totals for customers of 500, 200 and 900 give ranks 2, 1 and 3.
            if (cmbOrderType.SelectedIndex == 4)
            {
                sSql += ",";

                sSql += " ( SELECT CAST(@RNUM:=@RNUM+1 AS SIGNED integer) AS mkey_ccode, t.* ";

                sSql += " FROM ";

                sSql += " ( SELECT a.ccode, SUM(b.tot_amt) AS sum_tot_amt ";

                sSql += " FROM sale_m a ";

                sSql += " INNER JOIN sale_d b ON a.midx = b.midx";

                sSql += " INNER JOIN customers c ON a.ccode = c.code";

                if (m_bProjectView)
                {
                    sSql += " INNER JOIN constrt g ON b.gcode = g.code ";
                }

                if (int.Parse(m_cfgForm.GetValue("cmbCardView", "0").ToString()) > 0)
                {
                    sSql += m_sLeftJoin;
                }

                if (int.Parse(m_cfgForm.GetValue("cmbCashView", "0").ToString()) > 0)
                {
                    sSql += m_sLeftJoin_cash;
                }

                sSql += " WHERE ";

                sSql += " b.taxno is null ";

                sSql += m_sWhere;
                
                sSql += m_sWhere_cash;

                if (GVar.ConfigDB.AddonShopManage || GVar.ConfigDB.AddonCafe24 || GVar.ConfigDB.AddonGodo5 || GVar.ConfigDB.AddonShopLinker || GVar.ConfigDB.AddonMjOpenMarket)
                {
                    if (cmbInputTypeShop.SelectedIndex == (int)C_TYPE_SHOP.매장)
                    {
                        sSql += " AND b.shop_type = 0";
                    }
                    else if (cmbInputTypeShop.SelectedIndex == (int)C_TYPE_SHOP.쇼핑몰)
                    {
                        sSql += " AND b.shop_type <> 0";
                    }
                }

                sSql += GetSqlWhere_Sub();

                sSql += " GROUP BY a.ccode";

                if (cmbOrderIng_p.SelectedIndex == 0)
                {
                    sSql += " ORDER BY SUM(b.tot_amt), a.ccode";
                }
                else
                {
                    sSql += " ORDER BY SUM(b.tot_amt) DESC, a.ccode";
                }
                sSql += " ) as t, ";

                sSql += " ( SELECT @RNUM := 0) AS a) c ";

                // The join condition becomes the outer WHERE, so the tax filters below continue
                // with AND for type 4 and start a new WHERE otherwise.
                sSql += " WHERE a.code = c.ccode ";
            }

            // The VAT radios filter on the outer tax_yn, which holds the remapped value. With
            // chkNoTaxChangeYn, for instance, a taxable line with zero VAT is listed under
            // tax-free. With no radio checked, no tax condition is added.
            if (rdoVat_Tax.IsChecked == true)
            {
                if (cmbOrderType.SelectedIndex == 4)
                {
                    sSql += " AND";
                }
                else
                {
                    sSql += " WHERE";
                }
                sSql += string.Format(" tax_yn = 1");
            }

            if (rdoVat_Free.IsChecked == true)
            {
                if (cmbOrderType.SelectedIndex == 4)
                {
                    sSql += " AND";
                }
                else
                {
                    sSql += " WHERE";
                }
                sSql += string.Format(" tax_yn = 0");
            }

            if (rdoVat_Zero.IsChecked == true)
            {
                if (cmbOrderType.SelectedIndex == 4)
                {
                    sSql += " AND";
                }
                else
                {
                    sSql += " WHERE";
                }
                sSql += string.Format(" tax_yn = 2");
            }

            // After a single-master build, m_key_code goes back to -1 so the next build uses the
            // filters again. After a filter build, m_SaleMastUpdateNo is set to -1 instead.
            if (m_key_code != -1) m_key_code = -1;
            else m_SaleMastUpdateNo = -1;

            return sSql;
        }

        /// <summary>
        /// Reloads the product selection grid, and the order of steps matters. Issue-target details
        /// are taken before the old table is disposed and replaced. SetIssueTargetKeys then runs on
        /// the new rows before the primary key is set and the grid is bound.
        /// </summary>
        private void RefreshSheet_Product_New()
        {
            m_bPrnSum = true;

            int nMKey;
            // m_key_code is saved before the query is built, because a builder can set it back to
            // -1 as GetSqlSelect_Detail_New does. It is put back afterwards if it held a master
            // number.
            nMKey = m_key_code;

            string sSql;
            sSql = GetSqlSelect_Product_New();

            // Order type 4 sorts first by the customer rank mkey_ccode, so customers follow their
            // total order. Otherwise rows sort by customer name and code, then product, spec,
            // month and tax type.
            if (cmbOrderType.SelectedIndex == 4)
            {
                sSql += " ORDER BY mkey_ccode, a.comp_name, a.ccode, a.pname, a.pnorm, dealdate_real, a.tax_yn";
            }
            else
            {
                sSql += " ORDER BY a.comp_name, a.ccode, a.pname, a.pnorm, dealdate_real, a.tax_yn";
            }

            if (nMKey != -1) m_key_code = nMKey;

            int nGridRowHandle;
            DataTable dtTable_IssueTarget = GetIssueTargetDetails(out nGridRowHandle);

            // The previous table is released before being replaced; it is null on the first load.
            if (m_dtTable_Select != null) 
                m_dtTable_Select.Dispose();
            m_dtTable_Select = GVar.Db.GetDataTable(sSql, true, false);

            SetIssueTargetKeys(1, dtTable_IssueTarget, nGridRowHandle);     // 품목별 발행: 상품명/규격/상품으로 묶는다 (GetIssueGroupKey)
            // mkey becomes the table's primary key, so it must be unique across the loaded rows.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Select, new string[] { "mkey" });

            SetCompNameNoCom();

            dataGrid1_Select.ItemsSource = m_dtTable_Select;

            // Grouping by the customer label happens only when grouping is not hidden and rows
            // exist. For order type 4, no grid sort order is set here, and the SQL order plus the
            // padded rank at the label's start keep customers in total order. For other types,
            // cmbOrderIng index 0 sorts groups ascending and any other index sorts descending.
            if (chkHideGroup.IsChecked == false && m_dtTable_Select.Rows.Count > 0)
            {
                comp_name_real_select.Name = "거래처명";
                this.dataGrid1_Select.Columns["comp_name_real"].GroupIndex = 0;
                if (cmbOrderType.SelectedIndex != 4)
                {
                    if (cmbOrderIng.SelectedIndex == 0) this.dataGrid1_Select.Columns["comp_name_real"].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                    else this.dataGrid1_Select.Columns["comp_name_real"].SortOrder = DevExpress.Data.ColumnSortOrder.Descending;
                }
                dataGrid1_Select.ExpandAllGroups();
            }

            // An empty result only shows a short notice, and SelectSumView still runs afterwards.
            if (m_dtTable_Select.Rows.Count == 0)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }

            SelectSumView();
        }
    }
}
