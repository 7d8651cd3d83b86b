/*
 * Builds the SQL behind the deal-number view of the sale tax screen and handles the filter
 * controls that drive it. GetSqlSelect_Dealnum_New reads on-screen controls, m_cfgForm settings
 * and class fields such as m_sWhere, m_sLeftJoin and m_key_code, and returns a MySQL query over
 * sale lines that have no tax number yet. Most handlers save their new choice to m_cfgForm and
 * then re-run the search by raising btnQuery's Click event. chkAutoSn_Click and SetStartSerial
 * fill the serial, book and issue number boxes from the codes already stored for the chosen office
 * and year.
 */
using System;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Xps.Packaging;

using MjLib;
using J3Main;
using Newtonsoft.Json;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using System.Net.Http;
using System.Printing;
using System.Drawing.Printing;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid.TreeList;
using System.Windows.Media.Animation;
using DevExpress.Xpf.Core;
using DevExpress.Utils;
using DevExpress.Xpf.Editors.Settings;
using ComboBoxEdit = DevExpress.Xpf.Editors.ComboBoxEdit;

namespace J3Main
{
    /// <summary>
    /// SaleTaxManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleTaxManageUC : MdiChildCommon
    {
        /// <summary>
        /// Returns the query text without running it. An outer select numbers the rows of derived
        /// table a into mkey and, for cmbOrderType indexes 0 to 4, adds the label columns
        /// comp_name_real and comp_name_real2; any other index adds neither. The inner select joins
        /// header, line, customer, product, employee and category tables. As a side effect it
        /// resets m_key_code or m_SaleMastUpdateNo, so it should be called once per search.
        /// </summary>
        private string GetSqlSelect_Dealnum_New()
        {
            string ret = string.Empty;
            string v_sBankInformation = string.Empty;
            // The PC setting key combines the login office code with a "_1" suffix. The empty
            // default means no bank text, and only then can the header remarks be used.
            v_sBankInformation = GVar.ConfigPC.GetValue("세금계산서인쇄_계좌번호_" + GVar.LoginUser.OfficeCode.ToString() + "_1", "");
            if (v_sBankInformation != "")
            {
                v_sBankInformation = "계좌번호 : " + v_sBankInformation;
            }

            ret = "";
            // @RNUM is set to 0 by the "(select @RNUM:=0) as b" cross join appended at the end of
            // derived table a, so mkey counts 1, 2, 3 and so on over the result rows.
            ret = " select @RNUM:=@RNUM + 1 as mkey, a.* ";
            // Indexes 0 to 3 build the label as "[key] dealnum" from a different customer column.
            // For example, code1 'A01' and dealnum 'S-1' give "[A01] S-1". comp_name_real2 is the
            // same text with commas removed.
            if (cmbOrderType.SelectedIndex == 0)
            {
                ret += " , CONCAT('[',a.code1,']',' ',a.dealnum) AS comp_name_real";
                ret += " , REPLACE(CONCAT('[',a.code1,']',' ',a.dealnum),',','') AS comp_name_real2";
            }
            else if (cmbOrderType.SelectedIndex == 1)
            {
                ret += " , CONCAT('[',a.comp_name,']',' ',a.dealnum) AS comp_name_real";
                ret += " , REPLACE(CONCAT('[',a.comp_name,']',' ',a.dealnum),',','') AS comp_name_real2";
            }
            else if (cmbOrderType.SelectedIndex == 2)
            {
                ret += " , CONCAT('[',a.comp_sn,']',' ',a.dealnum) AS comp_name_real";
                ret += " , REPLACE(CONCAT('[',a.comp_sn,']',' ',a.dealnum),',','') AS comp_name_real2";
            }
            else if (cmbOrderType.SelectedIndex == 3)
            {
                ret += " , CONCAT('[',a.code2,']',' ',a.dealnum) AS comp_name_real";
                ret += " , REPLACE(CONCAT('[',code2,']',' ',a.dealnum),',','') AS comp_name_real2";
            }
            else if (cmbOrderType.SelectedIndex == 4)
            {
                // sum_tot_amt and mkey_ccode come from derived table d, which is appended only
                // when index 4 is chosen.
                ret += " , sum_tot_amt, mkey_ccode ";
                // Index 4 puts a six-digit rank before the deal number and shows the deal total
                // with thousands separators. For example, rank 7 with a total of 1234567.5 gives
                // "[000007] <dealnum>, 합계액 : 1,234,567.5". FORMAT(TRUNCATE(...,0),0) formats the
                // whole part and the substring from the '.' adds back the original decimals. A value
                // that is not numeric is shown as it is.
                ret += " , CONCAT('[', LPAD(mkey_ccode, '6', '0'),']',' ', a.dealnum, ', 합계액 : ', ";
                ret += " CASE WHEN sum_tot_amt REGEXP '^-?[0-9]+(\\.[0-9]+)?$' THEN concat(format(truncate(sum_tot_amt, 0), 0), substring(sum_tot_amt, instr(sum_tot_amt, '.'))) ";
                ret += " ELSE sum_tot_amt END";
                ret += ") AS comp_name_real";
                ret += " , REPLACE(CONCAT('[', LPAD(mkey_ccode, '6', '0'),']',' ', a.dealnum),',','') AS comp_name_real2";
            }

            ret += " from ( ";

            ret += " select ";
            ret += "   a.dealnum, a.ocode, ";
            ret += "   a.ccode as code, ";
            ret += "   c.code1,  ";
            ret += "   c.code2 , ";
            ret += "   c.comp_sn, ";
            ret += "   c.charge_code,e.name AS charge_name, ";
            ret += " cc1.name AS cust_cate_name, cc2.name AS cust_cate2_name, cc3.name AS cust_cate3_name, ";
            // VAT type codes 0, 1 and 2 get their own labels, and any other value falls to the
            // last label.
            ret += "   CASE c.vattype WHEN 0 THEN '안함' WHEN 1 THEN '포함' WHEN 2 THEN '별도' ELSE '영세' END AS vattype, ";

            // m_bProjectView also controls the gcode columns and the INNER JOIN to constrt as g.
            // The alias g only exists when the flag is set, so these three branches must stay in
            // step.
            if (m_bProjectView)
            {
                ret += " CASE b.gcode WHEN 0 THEN c.comp_name ELSE CONCAT(c.comp_name,'-',g.const_name) END AS comp_name, ";
            }
            else
            {
                ret += " c.comp_name, ";
            }

            ret += " c.comp_alias, ";

            // If both settings are on, chkNoTaxChangeYn wins. A taxable line (tax_type 1) with vat
            // 0 is shown as tax_yn 0 under the first setting and 2 under the second. tax_yn_real
            // keeps the stored tax_type, and tax_name is derived from the adjusted value.
            if (m_cfgForm.GetValue("chkNoTaxChangeYn", false.ToString()) == true.ToString())
            {
                ret += " CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 0 ELSE b.tax_type END ELSE b.tax_type END AS tax_yn,  ";
                ret += " b.tax_type as tax_yn_real,  ";
                ret += " CASE IFNULL(CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 0 ELSE b.tax_type END ELSE b.tax_type END,0) WHEN 0 THEN '면세' WHEN 1 THEN '과세' ELSE '영세' END as tax_name,   ";
            }
            else if (m_cfgForm.GetValue("chkZeroTaxChangeYn", false.ToString()) == true.ToString())
            {
                ret += " CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 2 ELSE b.tax_type END ELSE b.tax_type END AS tax_yn,  ";
                ret += " b.tax_type as tax_yn_real,  ";
                ret += " CASE IFNULL(CASE b.tax_type WHEN 1 THEN CASE b.vat WHEN 0 THEN 2 ELSE b.tax_type END ELSE b.tax_type END,0) WHEN 0 THEN '면세' WHEN 1 THEN '과세' ELSE '영세' END as tax_name,   ";
            }
            else
            {
                ret += " b.tax_type as tax_yn,  ";
                ret += " b.tax_type as tax_yn_real,  ";
                ret += " CASE IFNULL(b.tax_type,0) WHEN 0 THEN '면세' WHEN 1 THEN '과세' ELSE '영세' END as tax_name,   ";
            }

            // dealdate and dealdate_real hold the same text when the rows are loaded. Likewise the
            // _back columns start equal to sup_amt, vat and tot_amt.
            ret += "   date_format(a.dealdate, '%Y-%m-%d') as dealdate,  ";
            ret += "   date_format(a.dealdate, '%Y-%m-%d') as dealdate_real,  ";
            // When pnorm is an empty string the name is shown alone. Otherwise the spec follows
            // the name in parentheses.
            ret += "   CASE b.pnorm WHEN '' THEN b.pname  ELSE CONCAT(b.pname,'(',b.pnorm,')') END AS pname, b.pnorm AS pnorm, d.unit, ";
            ret += "   b.qty, b.price,";
            ret += "   b.sup_amt AS sup_amt,  ";
            ret += "   b.vat AS vat,  ";
            ret += "   b.tot_amt AS tot_amt, ";
            ret += "   b.midx,  ";
            ret += "   b.seq, ";
            ret += "   b.sup_amt AS sup_amt_back,  ";
            ret += "   b.vat AS vat_back,  ";
            ret += "   b.tot_amt AS tot_amt_back ";

            if( m_bProjectView )
            {
                ret += " ,b.gcode, CASE b.gcode WHEN 0 THEN '' ELSE g.const_name END AS const_name ";
            }
            else
            {
                ret += " , '' as gcode, '' as const_name ";
            }

            // With m_bBigoBankbookYn set and bank text configured, the header remarks column is
            // replaced by the bank text. Otherwise header and line remarks are shown only when
            // m_bchkUseSaleBigo is true, and are empty strings when it is false.
            if (m_bBigoBankbookYn)
            {
                if (v_sBankInformation == "")
                {
                    if (m_bchkUseSaleBigo == true)
                    {
                        ret += " , a.remarks ";
                    }
                    else
                    {
                        ret += " , '' as remarks ";
                    }
                }
                else
                {
                    // Backslashes and single quotes are doubled so the configured text stays
                    // inside a MySQL string literal.
                    ret += " , '" + v_sBankInformation.Replace("\\", "\\\\").Replace("'", "''") + "' as remarks";
                }

                if (m_bchkUseSaleBigo == true)
                {
                    ret += " , b.remarks as remarks_det";
                }
                else
                {
                    ret += " , '' as remarks_det ";
                }
            }
            else
            {
                if (m_bchkUseSaleBigo == true)
                {
                    ret += " , a.remarks ";
                    ret += " , b.remarks as remarks_det";
                }
                else
                {
                    ret += " , '' as remarks ";
                    ret += " , '' as remarks_det ";
                }
            }

            ret += " , c.ceo_name, c.email";
            ret += " , c.zipcode, CONCAT(c.addr_m, c.addr_d) as addr, c.biz_status, c.biz_item";
            ret += " , c.taxptype ";
            // taxptype values 0 to 5 are mapped to labels. Because the CASE has no ELSE, any other
            // value gives NULL.
            ret += " , CASE c.taxptype WHEN 0 THEN '미지정' WHEN 1 THEN '종이발행' WHEN 2 THEN '이메일발행' WHEN 3 THEN '국세청전송' WHEN 4 THEN '계산서미발행' WHEN 5 THEN '역발행' END AS taxptypenm";
            // tax_charge_main_base chooses which customer e-mail column is shown: 0 picks
            // tax_charge_email, 1 to 3 pick the matching additional address, and any other value
            // picks the fourth.
            ret += " ,(CASE c.tax_charge_main_base WHEN 0 THEN c.tax_charge_email ";
            ret += " WHEN 1 THEN c.tax_charge_main_add_email1 ";
            ret += " WHEN 2 THEN c.tax_charge_main_add_email2 ";
            ret += " WHEN 3 THEN c.tax_charge_main_add_email3 ";
            ret += " ELSE c.tax_charge_main_add_email4 END ) AS tax_charge_email ";
            // The same chkViewR setting adds the LEFT JOIN on alias r further down, so the column
            // and the join appear together. IFNULL turns deals with no receipts into 0.
            if (m_cfgForm.GetValue("chkViewR", false.ToString()) == true.ToString())
            {
                ret += " , IFNULL(r.total,0) AS receivet";
            }
            // shop_yn is a constant for the whole result: 1 when the shop-only filter is chosen,
            // otherwise 0.
            if (cmbInputTypeShop.SelectedIndex == 2)
            {
                ret += ", 1 AS shop_yn";
            }
            else
            {
                ret += ", 0 AS shop_yn";
            }
            // m_remarks always carries the header remarks, whatever the remarks flags above
            // produced.
            ret += ", a.remarks AS m_remarks";
            // Because every join here is INNER, a sale line is left out if its customer, product,
            // charge employee or any of the three customer categories has no matching row.
            ret += " FROM sale_m a";
            ret += " INNER JOIN sale_d b ON a.midx = b.midx";
            ret += " INNER JOIN customers c ON a.ccode = c.code";
            ret += " INNER JOIN product_m d on b.pcode = d.code";
            ret += " INNER JOIN employees AS e ON c.charge_code = e.code ";
            ret += " INNER JOIN customer_category cc1 ON c.cust_cate_code = cc1.code";
            ret += " INNER JOIN customer_category2 cc2 ON c.cust_cate2_code = cc2.code";
            ret += " INNER JOIN customer_category3 cc3 ON c.cust_cate3_code = cc3.code ";
            if( m_bProjectView )
            {
                ret += " INNER JOIN constrt g ON b.gcode=g.code";
            }

            if (m_cfgForm.GetValue("chkViewR", false.ToString()) == true.ToString())
            {
                ret += " LEFT JOIN";
                ret += " (";
                // Receipts with dealtype 0 or 2 are summed per dealidx and matched to the sale
                // header by midx.
                ret += " SELECT a.dealidx, SUM(a.total) AS total FROM receive AS a";
                ret += " WHERE";
                ret += " a.dealidx IS NOT NULL";
                ret += " AND a.dealtype IN (0, 2)";
                ret += " GROUP BY a.dealidx";
                ret += " ) AS r ON a.midx = r.dealidx";
            }

            // The stored setting must parse as an integer, or int.Parse throws a FormatException.
            // The join text itself comes from m_sLeftJoin, and its conditions are added through
            // m_sWhere below.
            if (int.Parse(m_cfgForm.GetValue("cmbCardView", "0").ToString()) > 0)
            {
                ret += m_sLeftJoin;
            }

            if (int.Parse(m_cfgForm.GetValue("cmbCashView", "0").ToString()) > 0)
            {
                ret += m_sLeftJoin_cash;
            }

            ret += " WHERE ";
            // Only lines not yet tied to a tax invoice number are listed, and m_sWhere and
            // m_sWhere_cash must therefore start with AND.
            ret += " b.taxno is null ";
            ret += m_sWhere;
            ret += m_sWhere_cash;

            // The shop filter applies only when a shop add-on is enabled. Index 1 keeps lines with
            // shop_type 0, index 2 keeps the others, and any other index adds no filter.
            if (GVar.ConfigDB.AddonShopManage || GVar.ConfigDB.AddonCafe24 || GVar.ConfigDB.AddonGodo5 || GVar.ConfigDB.AddonShopLinker || GVar.ConfigDB.AddonMjOpenMarket)
            {
                if (cmbInputTypeShop.SelectedIndex == 1)
                {
                    ret += " AND b.shop_type = 0";
                }
                else if (cmbInputTypeShop.SelectedIndex == 2)
                {
                    ret += " AND b.shop_type <> 0";
                }
            }

            // m_key_code -1 means a normal search built from all the filters. Any other value
            // limits the result to that one header midx, filtered by office only.
            if (m_key_code == -1)
            {
                if (cmbOffice.SelectedValue != null)
                {
                    ret += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
                }

                // The date range is inserted as the picker's text, and BETWEEN includes both ends.
                ret += string.Format(" and a.dealdate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);

                // CmbUserType picks which customer charge column the employee filter uses: index 0
                // uses charge_code and index 1 uses charge_code2.
                if (CmbUserType.SelectedIndex == 0)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        ret += string.Format(" and c.charge_code = {0}", fbEmployees.Code);
                    }
                }
                else if (CmbUserType.SelectedIndex == 1)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        ret += string.Format(" and c.charge_code2 = {0}", fbEmployees.Code);
                    }
                }

                // Users without the relevant permission see only customers they are in charge of.
                // The permission that is checked depends on AddonMarsaYn.
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    if (!GVar.Auth.IsEnabledTotalCustomerYn)
                        ret += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                } 
                else
                {
                    if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS",DbObject.AuthorityType.VIEW_OR_USE, false))
                        ret += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                }

                // ResultMutiCode is appended directly after "c.code", so it must carry its own
                // operator, such as an IN list. When it is not empty it takes precedence over the
                // single customer code.
                if (fbCustomers.ResultMutiCode != string.Empty)
                {
                    ret += string.Format(" and c.code {0}", fbCustomers.ResultMutiCode);
                }
                else
                {
                    if (fbCustomers.Code != "" && fbCustomers.Code != null)
                    {
                        ret += string.Format(" and c.code = {0}", fbCustomers.Code);
                    }
                }

                if (chkNoCompNo.IsChecked == true)
                {
                    ret += " and c.comp_sn <> '' ";
                }

                // For each group combo, index 0 means no category filter.
                if (cmbGroup1.SelectedIndex > 0)
                {
                    ret += string.Format(" AND c.cust_cate_code = {0}", cmbGroup1.SelectedValue);
                }

                if (cmbGroup2.SelectedIndex > 0)
                {
                    ret += string.Format(" AND c.cust_cate2_code = {0}", cmbGroup2.SelectedValue);
                }

                if (cmbGroup3.SelectedIndex > 0)
                {
                    ret += string.Format(" AND c.cust_cate3_code = {0}", cmbGroup3.SelectedValue);
                }

                // m_sSel_Stand must hold a comma-separated list of taxptype values for the
                // selected items, or the IN clause breaks.
                if (cmbTaxptype_Stand.SelectedItems.Count > 0)
                {
                    ret += String.Format(" AND c.taxptype IN ({0})", m_sSel_Stand);
                }

                if ( m_bProjectView )
                {
                    if (fbProject.Code != "" && fbProject.Code != null)
                    {
                        ret += string.Format(" and b.gcode = {0}", fbProject.Code);
                    }
                }

                // Index 1 keeps headers with acnt_stat 2, index 2 keeps those with acnt_stat 0,
                // and index 0 adds no filter.
                if (cmbAcntType_Stand.SelectedIndex == 1)
                {
                    ret += string.Format(" and a.acnt_stat = 2");
                }
                else if (cmbAcntType_Stand.SelectedIndex == 2)
                {
                    ret += string.Format(" and a.acnt_stat = 0");
                }

                // 수량0 제외
                if (cmb0Skip.SelectedIndex == 0)
                {
                    // Index 0 drops lines whose total amount is zero.
                    ret += string.Format(" and b.tot_amt <> 0");
                }
            }
            else
            {
                ret += string.Format(" AND a.midx = {0}", m_key_code);

                if (cmbOffice.SelectedValue != null)
                {
                    ret += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
                }
            }

            // The signup_ing filter is added in both the filtered branch and the single-row
            // branch.
            if (GVar.ConfigDB.AddonMelsavia)
            {
                ret += " AND a.signup_ing = 0";
            }

            // Closes derived table a and cross joins the @RNUM reset.
            ret += " ) as a, (select @RNUM:=0) as b";
            if (cmbOrderType.SelectedIndex == 4)
            {
                // Derived table d ranks each deal number by its summed tot_amt. It repeats the
                // join, card/cash and shop pieces of the main query but uses GetSqlWhere_Sub() in
                // place of the inline filters, and it resets @RNUM through its own tot2 cross
                // join.
                ret += ", (SELECT @RNUM:=@RNUM + 1 AS mkey_ccode, t.* ";
                ret += " FROM ( ";
                ret += " SELECT a.dealnum, SUM(b.tot_amt) AS sum_tot_amt ";
                ret += " FROM sale_m a";
                ret += " INNER JOIN sale_d b ON a.midx = b.midx ";
                ret += " INNER JOIN customers c ON a.ccode = c.code ";
                ret += " INNER JOIN product_m d on b.pcode = d.code";

                if (int.Parse(m_cfgForm.GetValue("cmbCardView", "0").ToString()) > 0)
                {
                    ret += m_sLeftJoin;
                }

                if (int.Parse(m_cfgForm.GetValue("cmbCashView", "0").ToString()) > 0)
                {
                    ret += m_sLeftJoin_cash;
                }
                
                ret += " WHERE ";
                ret += " b.taxno is null ";
                ret += m_sWhere;
                ret += m_sWhere_cash;

                if (GVar.ConfigDB.AddonShopManage || GVar.ConfigDB.AddonCafe24 || GVar.ConfigDB.AddonGodo5 || GVar.ConfigDB.AddonShopLinker || GVar.ConfigDB.AddonMjOpenMarket)
                {
                    if (cmbInputTypeShop.SelectedIndex == 1)
                    {
                        ret += " AND b.shop_type = 0";
                    }
                    else if (cmbInputTypeShop.SelectedIndex == 2)
                    {
                        ret += " AND b.shop_type <> 0";
                    }
                }

                ret += GetSqlWhere_Sub();
                ret += " GROUP BY a.dealnum ";
                // Index 0 ranks by ascending total and any other index by descending total, with
                // ties ordered by deal number. For example, totals X 300, Y 100 and Z 200 in
                // ascending order give Y rank 1, Z rank 2 and X rank 3.
                if (cmbOrderIng.SelectedIndex == 0)
                {
                    ret += " ORDER BY SUM(b.tot_amt), a.dealnum";
                }
                else
                {
                    ret += " ORDER BY SUM(b.tot_amt) DESC, a.dealnum";
                }
                ret += " ) AS t, ";
                ret += "(SELECT @RNUM :=0 ) AS tot2";
                ret += ") AS d ";
                // Ties each line to its deal's rank row. Because this WHERE already exists for
                // index 4, the VAT filters below continue it with AND instead of opening a new
                // WHERE.
                ret += " WHERE a.dealnum = d.dealnum ";
            }

            // The VAT radios filter on the outer tax_yn value, which may already be adjusted by
            // the tax-change settings above: 1 for taxable, 0 for exempt and 2 for zero-rated.
            if (rdoVat_Tax.IsChecked == true)
            {
                if (cmbOrderType.SelectedIndex == 4)
                {
                    ret += " AND";
                }
                else
                {
                    ret += " WHERE";
                }
                ret += string.Format(" tax_yn = 1");
            }

            if (rdoVat_Free.IsChecked == true)
            {
                if (cmbOrderType.SelectedIndex == 4)
                {
                    ret += " AND";
                }
                else
                {
                    ret += " WHERE";
                }
                ret += string.Format(" tax_yn = 0");
            }

            if (rdoVat_Zero.IsChecked == true)
            {
                if (cmbOrderType.SelectedIndex == 4)
                {
                    ret += " AND";
                }
                else
                {
                    ret += " WHERE";
                }
                ret += string.Format(" tax_yn = 2");
            }

            // m_key_code works once: after a single-row build it goes back to -1, so the next call
            // is a normal search. A normal build clears m_SaleMastUpdateNo instead.
            if (m_key_code != -1)
            {
                m_key_code = -1;
            }
            else
            {
                m_SaleMastUpdateNo = -1;
            }

            return ret;
        }

        /// <summary>
        /// The search box reuses the Query button's Click handler, so both paths run the same
        /// search.
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty when the first selection is set, for example while the form
            // loads, so no query runs then.
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("세금계산서_숨김자료조건변경", cmbHideData.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Negative grid handles, such as DevExpress group rows, have no data row and return null.
        /// Otherwise the row's m_dbObject.KeyField value is returned as a string.
        /// </summary>
        private string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0) return null;
            DataRowView drv = dataGrid1.GetRow(_rowHandle) as DataRowView;
            return drv.Row[m_dbObject.KeyField].ToString();
        }

        /// <summary>
        /// The search runs before the project finder is updated. A found customer clears the
        /// project and limits project lookups to that customer's code, and a failed lookup sets
        /// CCode to -1.
        /// </summary>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            if (succ)
            {
                if (m_bProjectUseYn)
                {
                    fbProject.ClearTextAndCode();
                    ((ProjectFindWindow.Params)fbProject.Parms).CCode = fbCustomers.GetCodeToInt(0);
                }
            }
            else
            {
                if (m_bProjectUseYn)
                {
                    fbProject.ClearTextAndCode();
                    ((ProjectFindWindow.Params)fbProject.Parms).CCode = -1;
                }
            }
        }

        /// <summary>
        /// Choosing a project turns on project view, so the next query adds the project join and
        /// columns.
        /// </summary>
        private void fbProject_AfterFind(object sender, bool succ)
        {
            if( succ )
            {
                chkProject.IsChecked = true;
                m_bProjectView = true;
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));               
        }

        /// <summary>
        /// Unchecking clears the chosen project and turns off project view, so the next query drops
        /// the constrt join.
        /// </summary>
        private void chkProject_Click(object sender, RoutedEventArgs e)
        {
            if( chkProject.IsChecked == false)
            {
                fbProject.ClearTextAndCode();
                m_bProjectView = false;
            }
            else
            {
                m_bProjectView = true;
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// A null SelectedValue writes back the value already stored (default "-1"), leaving the
        /// saved setting unchanged.
        /// </summary>
        private void cmbGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbGroup1.Items.Count == 0) return;

            if( cmbGroup1.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbGroup1", cmbGroup1.SelectedValue.ToString());
            } 
            else
            {
                m_cfgForm.SetValue("cmbGroup1", m_cfgForm.GetValue("cmbGroup1", "-1"));
            }
            
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbGroup2.Items.Count == 0) return;
            if (cmbGroup2.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbGroup2", cmbGroup2.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbGroup2", m_cfgForm.GetValue("cmbGroup2", "-1"));
            }
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbGroup3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbGroup3.Items.Count == 0) return;
            if (cmbGroup3.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbGroup3", cmbGroup3.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbGroup3", m_cfgForm.GetValue("cmbGroup3", "-1"));
            }
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbOffice.Items.Count == 0) return;

            // Office changes re-query only when m_ChangeOcodeSearchYn is set. If the new office
            // differs from the customer finder's office, the finder is pointed at that office in
            // sale mode and its selection is cleared. int.Parse throws if the selected value is
            // not numeric.
            if (m_ChangeOcodeSearchYn)
            {
                if (m_parm_cust.Ocode != int.Parse(cmbOffice.SelectedValue.ToString()))
                {
                    m_parm_cust.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
                    m_parm_cust.BizMode = BizMode.SALE;
                    fbCustomers.Parms = m_parm_cust;
                    fbCustomers.SetTextCode(DBNull.Value, DBNull.Value);
                }

                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        private void CmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("CmbUserType", CmbUserType.SelectedIndex.ToString());
            // Changing the charge type alone does not filter anything, so the search runs only
            // when an employee has been chosen.
            if (fbEmployees.Code != string.Empty)
            {
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        private void cmb0Skip_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmb0Skip.Items.Count == 0) return;
            m_cfgForm.SetValue("cmb0Skip", cmb0Skip.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void fbEmployees_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// When checked, the three number boxes are locked and set to "0". When unchecked, they are
        /// unlocked and filled from the stored codes by SetStartSerial.
        /// </summary>
        private void chkAutoSn_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkAutoSn", chkAutoSn.IsChecked.ToString());
            txtTaxSn.IsEnabled = (chkAutoSn.IsChecked != true) ? true : false;
            txtBookNo.IsEnabled = (chkAutoSn.IsChecked != true) ? true : false;
            txtIsueNo.IsEnabled = (chkAutoSn.IsChecked != true) ? true : false;

            if( chkAutoSn.IsChecked == true )
            {
                txtTaxSn.Text = "0";
                txtBookNo.Text = "0";
                txtIsueNo.Text = "0";
                return;
            }

            SetStartSerial();
        }

        /// <summary>
        /// Starts numbering from the stored invoices of the selected office, or of the login office
        /// when none is selected, for the year of the end date.
        /// </summary>
        private void SetStartSerial()
        {
            string sWhere;
            if (cmbOffice.SelectedValue == null)
            {
                sWhere = " ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }
            else
            {
                sWhere = " ocode = " + cmbOffice.SelectedValue?.ToString();
            }
            // writedate is matched as text starting with the four-digit year of the range's end
            // date.
            sWhere = sWhere + " and writedate like '" + dtpDate.SelectedDate2.Year.ToString() + "%'";

            txtTaxSn.Text = m_dbObject.GetNextCode(sWhere, "taxsn", 6).ToString();
            string sBookNo = m_dbObject.GetMaxCode(sWhere, "bookno1", 3).ToString();
            // A maximum book number of 0 means no book exists yet for that office and year, so
            // numbering starts at book "001".
            if (int.Parse(sBookNo) == 0)
            {
                txtBookNo.Text = "001";
            }
            else
            {
                txtBookNo.Text = sBookNo;
            }

            // int.Parse removes the padding, so book "001" becomes bookno1 = 1.
            sWhere = sWhere + " and bookno1 = " + int.Parse(txtBookNo.Text).ToString();
            sBookNo = m_dbObject.GetNextCode(sWhere, "bookno2", 3).ToString();
            // A next issue code longer than three digits means the book is full. For example, book
            // 005 with next bookno2 "1000" moves to book "006" with issue "001".
            if (sBookNo.Length > 3)
            {
                txtBookNo.Text = (int.Parse(txtBookNo.Text) + 1).ToString().PadLeft(3, '0');
                sBookNo = "001";
            }

            txtIsueNo.Text = sBookNo;
        }
    }
}
