/*
 * Builds the product-level query for sale lines that are not yet on a tax invoice, and loads the
 * per-deal selection grid. GetSqlSelect_Product_New joins several derived tables. Table a holds
 * one row per sale line with customer and product details. Table b aggregates the same lines per
 * customer, product and reclassified tax type. An optional table d ranks customers by total
 * amount. The outer query groups the joined rows back to one row per customer, product and tax
 * type. Filters come from the controls, from saved m_cfgForm settings and from shared join and
 * where fragments. RefreshSheet_Dealnum_New loads the deal result into m_dtTable_Select, keys it,
 * optionally adds receive amounts to the labels through SetReceiveView, and then binds and groups
 * the grid.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Data;
using System.Windows.Controls.Primitives;
using System.Drawing.Imaging;

using DevExpress.XtraEditors;
using DevExpress.Xpf.Grid.TreeList;
using DevExpress.Xpf.Grid;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.BarCode;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.DocumentViewer;

using ZXing;
using ZXing.QrCode;
using NAudio.Wave;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace J3Main
{
    /// <summary>
    /// 매출관리
    /// </summary>
    public partial class SaleTaxManageUC : MdiChildCommon
    {
        /// <summary>
        /// Returns the SQL without an ORDER BY. Its last step resets m_key_code or
        /// m_SaleMastUpdateNo, so building the query changes state and should happen once per
        /// query.
        /// </summary>
        private string GetSqlSelect_Product_New()
        {
            string sSql = string.Empty;
            string accNo = string.Empty;

            // The account number is read per PC under this prefix plus the login office code and
            // "_1"; for office 3 the key ends in "3_1".
            string cfgAccountNo = "세금계산서인쇄_계좌번호_";
            accNo = GVar.ConfigPC.GetValue(cfgAccountNo + GVar.LoginUser.OfficeCode.ToString() + "_1", "");
            if (accNo != "")
            {
                // An empty setting stays empty, so the remarks column below falls back to an empty
                // literal.
                accNo = "계좌번호 : " + accNo;
            }
            
            sSql = "";
            sSql = @" SELECT ";
            // @RNUM is a MySQL session variable set to 0 by derived table c, so each output row
            // gets a running mkey: 1, 2, 3 and so on.
            sSql += " @RNUM:=@RNUM + 1 AS mkey, ";
            sSql += " a.ocode, ";
            sSql += " a.ccode AS code, a.code1, a.comp_sn, a.comp_name, a.tax_yn,";
            sSql += @" a.code2 , ";
            sSql += @" a.comp_alias, ";
            sSql += @" a.code1,a.charge_code, a.charge_name, ";
            sSql += @" a.cust_cate_name, a.cust_cate2_name, a.cust_cate3_name, ";
            // tax_yn_real starts from the stored tax type before reclassification; summed over the
            // group, it is a total, not a single code.
            sSql += @" sum(a.tax_yn_real) as tax_yn_real, ";
            sSql += @" CASE a.tax_yn WHEN 0 THEN '면세' WHEN 1 THEN '과세' ELSE '영세' END AS tax_name,";
            // Both date columns show the latest deal month of the group, formatted as year-month.
            sSql += @" DATE_FORMAT(max(a.dealdate), '%Y-%m') AS dealdate,  ";
            sSql += @" DATE_FORMAT(max(a.dealdate), '%Y-%m') AS dealdate_real,  ";
            sSql += @" CASE a.vattype WHEN 0 THEN '안함' WHEN 1 THEN '포함' WHEN 2 THEN '별도' ELSE '영세' END AS vattype, ";
            sSql += @" a.pname, a.pname_real,";
            sSql += @" a.pnorm, a.unit, a.pcode,";
            sSql += @" sum(a.qty) as qty,";
            // The price is averaged over the grouped lines while the amounts are summed; the _back
            // columns repeat the same sums under separate names.
            sSql += @" avg(a.price) as price,";
            sSql += @" SUM(a.sup_amt) AS sup_amt,  ";
            sSql += @" SUM(a.vat) AS vat,  ";
            sSql += @" SUM(a.tot_amt) AS tot_amt, ";
            sSql += @" SUM(a.sup_amt) AS sup_amt_back,  ";
            sSql += @" SUM(a.vat) AS vat_back,  ";
            sSql += @" SUM(a.tot_amt) AS tot_amt_back ";

            // Without project view, empty gcode and const_name keep the column set the same for
            // the grid.
            if (m_bProjectView)
            {
                sSql += " , a.gcode, a.const_name ";
            }
            else
            {
                sSql += " , '' as gcode, '' as const_name ";
            }

            if (m_bBigoBankbookYn)
            {
                if (accNo == "")
                {
                    sSql += " , '' as remarks";
                }
                else
                {
                    // The account text is embedded as a string literal, so backslashes and single
                    // quotes are doubled to keep it inside its quotes.
                    sSql += " , '" + accNo.Replace("\\", "\\\\").Replace("'", "''") + "' as remarks";
                }
            }
            else
            {
                sSql += " , '' as remarks";
            }
            sSql += " , '' as remarks_det";

            // The order type chooses the group label; index 0 gives "[code1] name", so A01 and
            // Acme become "[A01] Acme". comp_name_real2 is the same label with its commas removed.
            // Index 4 builds its own label below.
            if (cmbOrderType.SelectedIndex == 0)
            {
                sSql += @" , CONCAT('[',a.code1,']',' ',a.comp_name) AS comp_name_real";
                sSql += @" , REPLACE(CONCAT('[',a.code1,']',' ',a.comp_name),',','') AS comp_name_real2";
            }
            else if (cmbOrderType.SelectedIndex == 1)
            {
                sSql += @" , CONCAT('[',a.comp_name,']',' ',a.code1) AS comp_name_real";
                sSql += @" , REPLACE(CONCAT('[',a.comp_name,']',' ',a.code1),',','') AS comp_name_real2";
            }
            else if (cmbOrderType.SelectedIndex == 2)
            {
                sSql += @" , CONCAT('[',a.comp_sn,']',' ',a.comp_name) AS comp_name_real";
                sSql += @" , REPLACE(CONCAT('[',a.comp_sn,']',' ',a.comp_name),',','') AS comp_name_real2";
            }
            else if (cmbOrderType.SelectedIndex == 3)
            {
                sSql += @" , CONCAT('[',a.code2,']',' ',a.comp_name) AS comp_name_real";
                sSql += @" , REPLACE(CONCAT('[',a.code2,']',' ',a.comp_name),',','') AS comp_name_real2";
            }
            sSql += ", a.ceo_name, a.email";
            sSql += ", a.addr, a.biz_status, a.biz_item";
            sSql += ", a.taxptype, a.taxptypenm";
            sSql += ", a.tax_charge_email";
            // Index 4 labels each customer with its rank from d, padded to six digits, and its
            // total; rank 3 with a total of 1234567.50 gives "[000003] Acme, 합계액 : 1,234,567.50".
            if (cmbOrderType.SelectedIndex == 4)
            {
                sSql += ", d.sum_tot_amt, d.mkey_ccode ";
                sSql += @" , CONCAT('[', LPAD(d.mkey_ccode, '6', '0'),']',' ', comp_name, ', 합계액 : ', ";
                // A numeric total gets thousands separators on its integer part, and its
                // fractional part is appended unchanged. With no decimal point INSTR returns 0 and
                // SUBSTRING from 0 is empty, so 5000 gives "5,000". Non-numeric text passes
                // through as is.
                sSql += " CASE WHEN d.sum_tot_amt REGEXP '^-?[0-9]+(\\.[0-9]+)?$' THEN concat(format(truncate(d.sum_tot_amt, 0), 0), substring(d.sum_tot_amt, instr(d.sum_tot_amt, '.'))) ";
                sSql += @" ELSE d.sum_tot_amt END";
                sSql += @") AS comp_name_real";
                sSql += @" , REPLACE(CONCAT('[', LPAD(d.mkey_ccode, '6', '0'),']',' ', comp_name),',','') AS comp_name_real2";
            }


            // shop_yn is 1 only when the online-shop filter is selected.
            if (cmbInputTypeShop.SelectedIndex == 2)
                sSql += ", 1 AS shop_yn";
            else
                sSql += ", 0 AS shop_yn";

            if (GVar.ConfigDB.AddonMelsavia)
                sSql += ", b.midx_list";

            sSql += ", a.zipcode ";

            sSql += ", '' AS m_remarks";

            // Derived table a: one row per sale line with its customer, category, employee and
            // product fields.
            sSql += @" FROM ( ";
            sSql += @" SELECT  ";
            sSql += @" a.midx, a.dealdate, a.ccode, c.code1, c.comp_sn, ";            
            sSql += @" c.charge_code, e.name AS charge_name, ";
            sSql += @" cc1.name AS cust_cate_name, cc2.name AS cust_cate2_name, cc3.name AS cust_cate3_name, ";
            sSql += @" c.code2 , ";
            sSql += @" c.vattype , ";

            if (m_bProjectView)
            {
                // In project view, a line whose project code is not 0 shows the customer name and
                // the project name joined by a hyphen.
                sSql += " CASE b.gcode when 0 then c.comp_name else CONCAT(c.comp_name,'-',g.const_name) end as comp_name, ";
            }
            else
            {
                sSql += " c.comp_name, ";
            }
            sSql += @" c.comp_alias, ";
            // An empty pnorm keeps the plain name; otherwise the spec is added in parentheses, so
            // "Bolt" and "M6" give "Bolt(M6)".
            sSql += @" b.pcode, a.ocode, CASE b.pnorm WHEN '' THEN b.pname ";
            sSql += @" ELSE CONCAT(b.pname,'(',b.pnorm,')') END ";
            sSql += @" AS pname, b.pname as pname_real, b.pnorm AS pnorm, d.unit as unit, ";
            sSql += @" b.qty, b.price, b.sup_amt, b.vat, b.dc, b.tot_amt, ";


            // With chkNoTaxChangeYn, a taxable line (1) with zero VAT becomes exempt (0); with
            // only chkZeroTaxChangeYn it becomes zero-rated (2). The same expression is repeated
            // in b's select list and GROUP BY, and a and b are joined on tax_yn, so every copy
            // must match.
            if (m_cfgForm.GetValue("chkNoTaxChangeYn", "False".ToString()) == "True".ToString())
            {
                sSql += @" CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 0 ELSE b.tax_type END ";
                sSql += @" ELSE b.tax_type END AS tax_yn ";
            }
            else if (m_cfgForm.GetValue("chkZeroTaxChangeYn", "False".ToString()) == "True".ToString())
            {
                sSql += @" CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 2 ELSE b.tax_type END ";
                sSql += @" ELSE b.tax_type END AS tax_yn ";
            }
            else
            {
                sSql += " b.tax_type AS tax_yn ";
            }
            // tax_yn_real keeps the stored tax type next to the reclassified one.
            sSql += " , b.tax_type AS tax_yn_real ";


            if (m_bProjectView)
            {
                sSql += " , b.gcode, CASE b.gcode WHEN 0 THEN '' ELSE g.const_name END AS const_name ";
            }
            sSql += ", c.ceo_name, c.email";
            sSql += ", c.zipcode, CONCAT(c.addr_m, c.addr_d) as addr, c.biz_status, c.biz_item";
            sSql += ", c.taxptype ";
            // taxptype codes 0 to 5 map to issue-method names; any other value gives NULL.
            sSql += " , CASE c.taxptype WHEN 0 THEN '미지정' WHEN 1 THEN '종이발행' WHEN 2 THEN '이메일발행' WHEN 3 THEN '국세청전송' WHEN 4 THEN '계산서미발행' WHEN 5 THEN '역발행' END AS taxptypenm";
            // tax_charge_main_base chooses which address is the invoice contact; every value above
            // 3 selects add_email4.
            sSql += ",(CASE c.tax_charge_main_base WHEN 0 THEN c.tax_charge_email ";
            sSql += " WHEN 1 THEN c.tax_charge_main_add_email1 ";
            sSql += " WHEN 2 THEN c.tax_charge_main_add_email2 ";
            sSql += " WHEN 3 THEN c.tax_charge_main_add_email3 ";
            sSql += " ELSE c.tax_charge_main_add_email4 END ) AS tax_charge_email ";

            // All joins are inner joins, so a line whose customer, product, charge employee or any
            // of the three categories has no matching row is left out.
            sSql += " FROM sale_m a ";
            sSql += " INNER JOIN sale_d b ON a.midx = b.midx  ";
            sSql += " INNER JOIN customers c ON a.ccode = c.code ";
            sSql += " INNER JOIN product_m d ON b.pcode = d.code ";
            sSql += " INNER JOIN employees AS e ON c.charge_code = e.code ";
            sSql += @" INNER JOIN customer_category cc1 ON c.cust_cate_code = cc1.code";
            sSql += @" INNER JOIN customer_category2 cc2 ON c.cust_cate2_code = cc2.code";
            sSql += @" INNER JOIN customer_category3 cc3 ON c.cust_cate3_code = cc3.code ";

            if (m_bProjectView)
            {
                sSql += @" INNER JOIN constrt g ON b.gcode = g.code ";
            }

            // A card or cash view setting above 0 adds a shared LEFT JOIN; m_sWhere and
            // m_sWhere_cash below carry the matching conditions.
            if (int.Parse(m_cfgForm.GetValue("cmbCardView", "0").ToString()) > 0)
            {
                sSql += m_sLeftJoin;
            }

            if (int.Parse(m_cfgForm.GetValue("cmbCashView", "0").ToString()) > 0)
            {
                sSql += m_sLeftJoin_cash;
            }

            sSql += " WHERE ";
            // Only lines without a tax invoice number are candidates; every fragment that follows
            // begins with AND.
            sSql += " b.taxno is null ";
            sSql += m_sWhere;
            sSql += m_sWhere_cash;

            // The shop-type filter applies only when a shop integration option is on: index 1
            // keeps store sales (shop_type 0) and index 2 keeps the rest.
            if (GVar.ConfigDB.AddonShopManage || GVar.ConfigDB.AddonCafe24 || GVar.ConfigDB.AddonGodo5 || GVar.ConfigDB.AddonShopLinker || GVar.ConfigDB.AddonMjOpenMarket)   // 21.11.05 홀직판,온라인쇼핑몰 구분
            {
                if (cmbInputTypeShop.SelectedIndex == 1) // 매장판매
                    sSql += " AND b.shop_type = 0";
                else if (cmbInputTypeShop.SelectedIndex == 2) // 온라인쇼핑몰 
                    sSql += " AND b.shop_type <> 0";
            }

            // These conditions repeat GetSqlWhere_Sub's filter-mode conditions inline, except the
            // VAT radios, which the outer query applies; a change must be made in every copy.
            if (m_key_code == -1)
            {
                if (cmbOffice.SelectedValue != null)
                {
                    sSql += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
                }

                sSql += string.Format(" and a.dealdate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);

                if (CmbUserType.SelectedIndex == 0)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sSql += string.Format(" and c.charge_code = {0}", fbEmployees.Code);
                    }
                }
                else if (CmbUserType.SelectedIndex == 1)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sSql += string.Format(" and c.charge_code2 = {0}", fbEmployees.Code);
                    }
                }

                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                    {
                        sSql += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }
                else
                {
                    if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", DbObject.AuthorityType.VIEW_OR_USE) == false)
                    {
                        sSql += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }

                if (fbCustomers.ResultMutiCode != string.Empty)
                {
                    sSql += string.Format(" and c.code {0}", fbCustomers.ResultMutiCode);
                }
                else
                {
                    if (fbCustomers.Code != "" && fbCustomers.Code != null)
                    {
                        sSql += string.Format(" and c.code = {0}", fbCustomers.Code);
                    }
                }

                if (chkNoCompNo.IsChecked == true)
                {
                    sSql += " and c.comp_sn <> '' ";
                }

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

                if (cmbAcntType_Stand.SelectedIndex == 1)  // 열린계정
                {
                    sSql += string.Format(@" and a.acnt_stat = 2"); 
                }
                else if (cmbAcntType_Stand.SelectedIndex == 2)  // 닫힌계정
                {
                    sSql += string.Format(@" and a.acnt_stat = 0");
                }

                if (cmb0Skip.SelectedIndex == 0)
                {
                    sSql += string.Format(@" and b.tot_amt <> 0");
                }
            }
            else
            {
                // In single-record mode only the given sale master is read, and the search filters
                // are ignored.
                sSql += string.Format(" AND a.midx = {0}", m_key_code);
                if (cmbOffice.SelectedValue != null)
                {
                    sSql += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
                }
            }

            if (GVar.ConfigDB.AddonMelsavia)
                sSql += " AND a.signup_ing = 0";

            // Derived table b groups the same filtered lines per customer, product, reclassified
            // tax type and project, and gives the latest deal month.
            sSql += " ) a, ";
            sSql += " (SELECT a.ccode, b.pcode,";

            if (m_cfgForm.GetValue("chkNoTaxChangeYn", "False".ToString()) == "True".ToString())
            {
                sSql += @" CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 0 ELSE b.tax_type END ";
                sSql += @" ELSE b.tax_type END AS tax_yn ";
            }
            else if (m_cfgForm.GetValue("chkZeroTaxChangeYn", "False".ToString()) == "True".ToString())
            {
                sSql += @" CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 2 ELSE b.tax_type END ";
                sSql += @" ELSE b.tax_type END AS tax_yn ";
            }
            else
            {
                sSql += " b.tax_type AS tax_yn ";
            }



            sSql += ", DATE_FORMAT(max(a.dealdate), '%Y-%m') AS dealdate";
            if (m_bProjectView)
            {
                sSql += " , b.gcode";
            }
            if (GVar.ConfigDB.AddonMelsavia)
                sSql += ", GROUP_CONCAT(DISTINCT a.midx ORDER BY a.midx SEPARATOR ',') AS midx_list";

            sSql += " FROM sale_m a ";
            sSql += " INNER JOIN sale_d b ON a.midx = b.midx ";
            sSql += " INNER JOIN customers c ON a.ccode = c.code ";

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
                if (cmbInputTypeShop.SelectedIndex == 1) // 매장판매
                    sSql += " AND b.shop_type = 0";
                else if (cmbInputTypeShop.SelectedIndex == 2) // 온라인쇼핑몰 
                    sSql += " AND b.shop_type <> 0";
            }

            if (m_key_code == -1)
            {
                if (cmbOffice.SelectedValue != null)
                {
                    sSql += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
                }

                sSql += string.Format(" and a.dealdate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);

                if (CmbUserType.SelectedIndex == 0)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sSql += string.Format(" and c.charge_code = {0}", fbEmployees.Code);
                    }
                }
                else if (CmbUserType.SelectedIndex == 1)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sSql += string.Format(" and c.charge_code2 = {0}", fbEmployees.Code);
                    }
                }

                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                    {
                        sSql += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }
                else
                {
                    if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", DbObject.AuthorityType.VIEW_OR_USE) == false)
                    {
                        sSql += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }

                if (fbCustomers.ResultMutiCode != string.Empty)
                {
                    sSql += string.Format(" and c.code {0}", fbCustomers.ResultMutiCode);
                }
                else
                {
                    if (fbCustomers.Code != "" && fbCustomers.Code != null)
                    {
                        sSql += string.Format(" and c.code = {0}", fbCustomers.Code);
                    }
                }

                if (chkNoCompNo.IsChecked == true)
                {
                    sSql += " and c.comp_sn <> '' ";
                }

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

                if (cmbAcntType_Stand.SelectedIndex == 1)  // 열린계정
                {
                    sSql += string.Format(@" and a.acnt_stat = 2");
                }
                else if (cmbAcntType_Stand.SelectedIndex == 2)  // 닫힌계정
                {
                    sSql += string.Format(@" and a.acnt_stat = 0");
                }

                if (cmb0Skip.SelectedIndex == 0)
                {
                    sSql += string.Format(@" and b.tot_amt <> 0");
                }
            }
            else
            {
                sSql += string.Format(" AND a.midx = {0}", m_key_code);
                if (cmbOffice.SelectedValue != null)
                {
                    sSql += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
                }
            }

            if (GVar.ConfigDB.AddonMelsavia)
                sSql += " AND a.signup_ing = 0";

            // The GROUP BY uses the same reclassification expression as b's select list, so each
            // group has exactly one tax_yn.
            sSql += " GROUP BY a.ccode, b.pcode, ";

            if (m_cfgForm.GetValue("chkNoTaxChangeYn", "False".ToString()) == "True".ToString())
            {
                sSql += @" CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 0 ELSE b.tax_type END ";
                sSql += @" ELSE b.tax_type END ";
            }
            else if (m_cfgForm.GetValue("chkZeroTaxChangeYn", "False".ToString()) == "True".ToString())
            {
                sSql += @" CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 2 ELSE b.tax_type END ";
                sSql += @" ELSE b.tax_type END ";
            }
            else
            {
                sSql += " b.tax_type ";
            }

            if (m_bProjectView)
            {
                sSql += " , b.gcode";
            }

            sSql += " ) b, ( ";
            // Derived table c only sets @RNUM to 0 before any row is numbered.
            sSql += " SELECT @RNUM:=0) AS c ";

            // Table d numbers customers by the total amount of their qualifying lines, ascending
            // or descending per cmbOrderIng, with ties ordered by customer code; tot2 sets @RNUM
            // back to 0 for this numbering.
            if (cmbOrderType.SelectedIndex == 4)
            {
                sSql += ", (SELECT @RNUM:=@RNUM + 1 AS mkey_ccode, t.* ";
                sSql += " FROM ( ";
                sSql += " SELECT a.ccode, SUM(b.tot_amt) AS sum_tot_amt ";
                sSql += " FROM sale_m a";
                sSql += " INNER JOIN sale_d b ON a.midx = b.midx ";
                sSql += " INNER JOIN customers c ON a.ccode = c.code ";

                if (m_bProjectView)
                {
                    sSql += @" INNER JOIN constrt g ON b.gcode = g.code ";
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
                    if (cmbInputTypeShop.SelectedIndex == 1) // 매장판매
                        sSql += " AND b.shop_type = 0";
                    else if (cmbInputTypeShop.SelectedIndex == 2) // 온라인쇼핑몰 
                        sSql += " AND b.shop_type <> 0";
                }

                // Here the filters come from GetSqlWhere_Sub, which also applies the VAT radios to
                // the stored tax_type rather than to the reclassified value.
                sSql += GetSqlWhere_Sub();
                sSql += " GROUP BY a.ccode ";
                if (cmbOrderIng.SelectedIndex == 0)
                {
                    sSql += " ORDER BY SUM(b.tot_amt), a.ccode";
                }
                else
                {
                    sSql += " ORDER BY SUM(b.tot_amt) DESC, a.ccode";
                }
                sSql += " ) AS t, ";

                sSql += "(SELECT @RNUM :=0 ) AS tot2";

                sSql += ") AS d ";
            }

            // Each line row is joined to its aggregate on customer, product and tax type, plus
            // project in project view, and with order type 4 also to its customer rank.
            sSql += " WHERE a.ccode = b.ccode  ";
            sSql += " AND a.tax_yn = b.tax_yn  ";
            sSql += " AND a.pcode = b.pcode ";

            if (cmbOrderType.SelectedIndex == 4)
            {
                sSql += "AND a.ccode = d.ccode";
            }

            // The VAT radios test b's reclassified tax_yn, so a taxable zero-VAT line counts as
            // exempt or zero-rated when the matching checkbox is on.
            if (rdoVat_Tax.IsChecked == true)
            {
                sSql += string.Format(" AND b.tax_yn = 1");
            }
            if (rdoVat_Free.IsChecked == true)
            {
                sSql += string.Format(" AND b.tax_yn = 0");
            }
            if (rdoVat_Zero.IsChecked == true)
            {
                sSql += string.Format(" AND b.tax_yn = 2");
            }

            if (m_bProjectView)
            {
                sSql += " AND a.gcode = b.gcode";
            }

            // The outer grouping merges the line rows back to one row per customer, product and
            // tax type, summing quantities and amounts; each non-aggregated select column is
            // listed here.
            sSql += " GROUP BY a.ccode, a.code1, a.comp_sn, a.comp_name, a.pcode, a.pname, a.pnorm, a.tax_yn, a.pname_real";
            sSql += @" , a.code2  ";
            sSql += @" , a.comp_alias";
            sSql += " , a.charge_code, a.charge_name";
            sSql += ", a.cust_cate_name, a.cust_cate2_name, a.cust_cate3_name";
            if (m_bProjectView)
            {
                sSql += " , a.gcode, a.const_name";
            }
            sSql += ", a.ceo_name, a.email, a.addr, a.biz_status, a.biz_item";
            sSql += ",  a.taxptype, a.taxptypenm";
            sSql += ",a.vattype ";

            if (GVar.ConfigDB.AddonMelsavia)
                sSql += ", b.midx_list";

            sSql += ", a.ocode, a.tax_charge_email, a.zipcode";

            if (cmbOrderType.SelectedIndex == 4)
            {
                sSql += ", d.mkey_ccode, d.sum_tot_amt";
            }

            // A single-record key serves one query only, and resetting it returns the next query
            // to filter mode; in filter mode m_SaleMastUpdateNo is cleared instead.
            if (m_key_code != -1)
            {
                m_key_code = -1;
            }
            else
            {
                m_SaleMastUpdateNo = -1;
            }
            return sSql;
        }

        private void RefreshSheet_Dealnum_New()
        {
            m_bPrnSum = false;

            string sSql = GetSqlSelect_Dealnum_New();

            // With order type 4, rows are ordered by customer rank first, then by deal number, tax
            // type, master and sequence.
            if (cmbOrderType.SelectedIndex == 4)
            {
                sSql += @" ORDER BY mkey_ccode, a.dealnum asc, a.tax_yn, a.midx, a.seq";
            }
            else
            {
                sSql += @" ORDER BY a.dealnum asc, a.tax_yn, a.midx, a.seq";
            }

            // The previous table is disposed before a new one replaces it.
            if(m_dtTable_Select != null)
            {
                m_dtTable_Select.Dispose();
            }
            
            m_dtTable_Select = GVar.Db.GetDataTable(sSql, true, false);

            SetIssueTargetKeysDetail();

            // The table is keyed on mkey, so the query must return a unique mkey on every row.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Select, new string[] { "mkey" });

            SetCompNameNoCom();

            // Receive amounts are written into comp_name_real before binding, so the group
            // captions built from that column show them.
            if (m_cfgForm.GetValue("chkViewR", "False").ToString() == "True".ToString())
            {
                SetReceiveView();
            }

            dataGrid1_Select.ItemsSource = m_dtTable_Select;

            // Unless subtotals are hidden, rows are grouped by comp_name_real and every group is
            // expanded. Order type 4 keeps the SQL rank order; otherwise cmbOrderIng chooses the
            // sort direction.
            if (chkHideGroup.IsChecked == false && m_dtTable_Select.Rows.Count > 0)
            {
                comp_name_real_select.Name = "거래번호";
                dataGrid1_Select.Columns["comp_name_real"].GroupIndex = 0;

                if (cmbOrderType.SelectedIndex != 4)
                {
                    if (cmbOrderIng.SelectedIndex == 0)
                    {
                        dataGrid1_Select.Columns["comp_name_real"].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                    }
                    else
                    {
                        dataGrid1_Select.Columns["comp_name_real"].SortOrder = DevExpress.Data.ColumnSortOrder.Descending;
                    }
                }

                dataGrid1_Select.ExpandAllGroups();
            }

            // An empty result shows a floating notice, but the empty table stays bound and the
            // sums still refresh.
            if (m_dtTable_Select.Rows.Count == 0)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }
            SelectSumView();
        }

        private void SetReceiveView()
        {
            double dbl_receivet = 0;

            if (m_dtTable_Select == null)
                return;
            if (m_dtTable_Select.Rows.Count == 0)
                return;

            // Each row needs a numeric receivet value. A non-zero amount is appended to the label,
            // so 1500000 gives " 입금액 : 1,500,000" and 1234.5 gives "1,234.5".
            foreach (DataRow dr in m_dtTable_Select.Rows)
            {
                dbl_receivet = double.Parse(dr["receivet"].ToString());
                if (dbl_receivet != 0)
                {
                    dr["comp_name_real"] = dr["comp_name_real"].ToString() + " 입금액 : " + string.Format("{0:#,##0.####}", dbl_receivet);

                    // AcceptChanges marks the label edit as unchanged, so the row is not left with
                    // a pending modification.
                    dr.AcceptChanges();
                }
            }
        }

    }
}
