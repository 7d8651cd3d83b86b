/*
 * Builds and runs one aggregated sales-line query for the third report sheet, then binds the
 * result to its grid and adds subtotal rows. Refresh_Sheet3 first assembles a shared FROM clause
 * of nested joins over the header table named by m_TableName_M and the detail table named by
 * m_TableName_D. It adds an optional join for each filter combo that is set and appends the
 * caller's condition text. The cmbSumType3 index then picks one SELECT, GROUP BY and ORDER BY
 * shape to wrap that FROM text. The result replaces m_dtTable, has its sum columns renamed, is
 * shown in dataGrid3, and drives the customer count footer and the subtotal rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using MjLib;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.LayoutControl;
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Editors;



namespace J3Main
{
	/// <summary>
	/// BuySaleTypeReportUC.xaml에 대한 상호작용 논리
	/// </summary>
	public partial class BuySaleTypeReportUC : MdiChildCommon
	{
        #region 거래명세표
        /// <summary>
        /// sWHERE is a condition fragment placed straight after the joins. The method returns
        /// nothing: its result is kept in m_dtTable and shown in dataGrid3. Once the project check
        /// passes, a wait dialog is opened. It is closed explicitly after a query error, after an
        /// empty result, and after a filled result has been post-processed.
        /// </summary>
        private void Refresh_Sheet3(string sWHERE)
        {
            // sQuery collects the final statement. sFROM holds the join chain plus sWHERE. sORDER
            // holds the customer sort that most modes share. sSUBSELECT holds the extra opening
            // parentheses needed by the optional joins.
            string sQuery = string.Empty;
            string sFROM = string.Empty;
            string sORDER = string.Empty;
            string sSUBSELECT = string.Empty;

            // Project mode requires the project add-on, because that mode joins the constrt table.
            // Without the add-on, a message is shown and nothing is queried; this happens before
            // the wait dialog exists. Here the mode is read from SelectedValue as an int, while
            // the later tests read SelectedIndex.
            if (GMod.ConvertToInt(cmbSumType3.SelectedValue) == 5 && GVar.ConfigDB.AddonProjectManage == false)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str05503);
                return;
            }
            // Every join string below ends with one closing parenthesis more than its ON clause
            // opens, so each optional join needs one extra opening parenthesis at the front. These
            // checks add one for each enabled option, using the same conditions as the join code
            // further down. For example, two product-group filters plus a load place give "((("
            // ahead of the fixed twelve. If a condition here and its join stop matching, the
            // nesting no longer balances and the SQL cannot be parsed.
            if (cmbProductGroup1.SelectedIndex > 0) { sSUBSELECT += "("; }
            if (cmbProductGroup2.SelectedIndex > 0) { sSUBSELECT += "("; }
            if (cmbProductMaker.SelectedIndex > 0) { sSUBSELECT += "("; }
            if (cmbCustomerCategory.SelectedIndex > 0) { sSUBSELECT += "("; }
            if (cmbCustomerCategory2.SelectedIndex > 0) { sSUBSELECT += "("; }
            if (cmbCustomerCategory3.SelectedIndex > 0) { sSUBSELECT += "("; }

            // The load place filter counts as set when the combo's text is not blank; its selected
            // index is not checked.
            if (cmbLoadPlace.Text.ToString().Trim() != string.Empty) { sSUBSELECT += "("; }

            // Project mode (index 5) adds the constrt join further down, so it needs its own extra
            // parenthesis too.
            if (cmbSumType3.SelectedIndex == 5) sSUBSELECT += "(";

            // Opened before the query is built, so it stays visible during the database call.
            WaitDialog wait = new WaitDialog(Owner, Properties.Resources.Str04546);
            // The twelve opening parentheses match the twelve joins that are always added. These
            // are the details, customers, product_m, product_d, product_category, product_maker,
            // storehouses, the three cct category tables, bank and employees. Each of those join
            // strings ends with the one extra ")" that closes its level.
            sFROM = " FROM " + sSUBSELECT + "((((((((((((" + m_TableName_M + " AS s";

            // 판매와 구매를 통합테이블에서 구분하여 처리하게 됨.
            sFROM = sFROM + " INNER JOIN " + m_TableName_D + " AS sd on (s.midx = sd.midx))";

            // 공유형태 뷰일 때는 사업장 조건 없이 거래처를 조인.
            if (m_bShareView)
                sFROM += " INNER JOIN customers AS c on (s.ccode = c.code))";
            else
                sFROM += " INNER JOIN customers AS c on (s.ccode = c.code AND c.ocode = s.ocode))";
            // Each detail line is joined to its product master. product_d is then matched on both
            // the product code and the header's office code, so a line only appears if its product
            // has a product_d row for that office.
            sFROM += " INNER JOIN product_m AS p on (sd.pcode = p.code))";
            sFROM += " INNER JOIN product_d AS pd on p.code = pd.pcode AND pd.ocode = s.ocode)";
            sFROM += " INNER JOIN product_category AS pc on (p.prod_cate_code = pc.code))";
            // The maker table is always joined as pmk, for the maker name column. The separate pm
            // alias below is added only when the maker filter is set.
            sFROM += " INNER JOIN product_maker as pmk on (p.maker_code = pmk.code))";
            // This is an inner join, so lines whose storehouse code has no storehouses row drop
            // out of every mode.
            sFROM += " INNER JOIN storehouses AS sh ON (sd.scode = sh.code))";

            // With the office-director add-on, this join keeps only headers whose office is listed
            // in office_x_office as a sub-office of the logged-in user's office. Its string closes
            // only its own ON parenthesis, so it takes no slot in the nesting count.
            if(GVar.ConfigDB.AddonOfficesDirector== true)
            {
                sFROM += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
            }

            // Each of these joins is added only when its filter combo has a selection past the
            // first entry; index 0 adds nothing. The join makes the pc2, pc3, pm and cc1 to cc3
            // aliases available to the condition text. No select list below reads those aliases.
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sFROM += " INNER JOIN product_category2 AS pc2 on (p.prod_cate_code2 = pc2.code))";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sFROM += " INNER JOIN product_category3 AS pc3 on (p.prod_cate_code3 = pc3.code))";
            }
            if (cmbProductMaker.SelectedIndex > 0)
            {
                sFROM += " INNER JOIN product_maker AS pm on (p.maker_code = pm.code))";
            }
            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                sFROM += " INNER JOIN customer_category AS cc1 on (c.cust_cate_code = cc1.code))";
            }
            if (cmbCustomerCategory2.SelectedIndex > 0)
            {
                sFROM += " INNER JOIN customer_category2 AS cc2 on (c.cust_cate2_code = cc2.code))";
            }
            if (cmbCustomerCategory3.SelectedIndex > 0)
            {
                sFROM += " INNER JOIN customer_category3 AS cc3 on (c.cust_cate3_code = cc3.code))";
            }

            if (cmbLoadPlace.Text.ToString().Trim() != string.Empty)
            {
                // LEFT JOIN keeps lines whose product has no load place row for the selected
                // storehouse, or for the line's own storehouse when all are selected. In that case
                // pl.loadplace is NULL in the product-level select.
                sFROM += " LEFT JOIN product_loadplace AS pl ON (pd.pcode = pl.pcode AND pd.ocode = pl.ocode AND pl.scode = " + (cmbStoreHouses.SelectedIndex > 0 ? cmbStoreHouses.SelectedValue.ToString() : "sd.scode") + "))";
            }

            // The three customer category tables are joined again, without any condition, under
            // the cct aliases, so every mode can show the category names. Because these are inner
            // joins, they also drop customers whose category codes have no matching row.
            sFROM += " INNER JOIN customer_category AS cct ON (c.cust_cate_code = cct.code))";
            sFROM += " INNER JOIN customer_category2 AS cct2 ON (c.cust_cate2_code = cct2.code))";
            sFROM += " INNER JOIN customer_category3 AS cct3 ON (c.cust_cate3_code = cct3.code))";
            // Project mode links each detail line to its project through sd.gcode. Because this is
            // an inner join, lines whose gcode has no constrt row are left out of that mode.
            if (cmbSumType3.SelectedIndex == 5)
                sFROM += " INNER JOIN constrt AS proj ON (sd.gcode = proj.code))";
            // Bank is a LEFT JOIN, so customers without a bank row still appear. Customer modes
            // turn the missing bank name into an empty string with IFNULL.
            sFROM += " LEFT JOIN bank AS ba ON (c.cust_bankcode = ba.code))";
            // A customer's lines appear only if its charge code matches an employees row.
            sFROM += " INNER JOIN employees AS u ON (c.charge_code = u.code))";

            // The condition text goes after the last join and before any GROUP BY. It must
            // therefore be empty or a clause that is valid in that position.
            sFROM += sWHERE;

            // Sort option 0 orders by alias, then name, then customer code; any other option
            // orders by customer code alone. Modes 5 and 6 write their own ORDER BY and do not use
            // this choice.
            if (cmbOrderBy3.SelectedIndex == 0)
                sORDER = " ORDER BY c.comp_alias, c.comp_name, s.ccode";
            else
                sORDER = " ORDER BY s.ccode";

            // Each branch writes sQuery from scratch and puts sFROM between its select list and
            // its GROUP BY. Every branch selects sum_qty, sum_dc, sum_vat, sum_sup_amt and
            // sum_tot_amt, because those five columns are renamed after the load.
            switch (cmbSumType3.SelectedIndex)
            {
                // Index 0 gives one row per customer. Index 7 gives one row per customer and
                // product category. In both, quantities and amounts are summed over all matching
                // lines.
                case 0: // 통합 거래처코드별
                case 7: // 통합 분류별
                    sQuery = " SELECT c.comp_alias, c.comp_name, c.comp_sn, s.ccode, c.code1";
                    sQuery += ", SUM(sd.qty) AS sum_qty, SUM(sd.dc) AS sum_dc, SUM(sd.vat) AS sum_vat, SUM(sup_amt) AS sum_sup_amt, SUM(tot_amt) AS sum_tot_amt";
                    // Each result row carries the constant 1 in cnt, so summing cnt gives the
                    // number of rows.
                    sQuery += ", 1 as cnt";
                    if (cmbSumType3.SelectedIndex == 7)
                        sQuery += ", pc.name AS prod_cate_name";
                    // With box units on, box and piece counts come from the values stored on each
                    // line. When the manual option is checked, they are instead derived from qty
                    // and the product's pack sizes.
                    if (GVar.IsBoxUse == true)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sQuery += ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) as pce_qty";
                        }
                        else
                        {
                            // The split is done per line and then summed, because one customer row
                            // can mix products with different pack sizes. With packqty 12 and
                            // bowlpackqty 4, a line of 30 gives 30 DIV 12 = 2 boxes and a
                            // remainder of 6. That remainder gives 6 DIV 4 = 1 bowl and 6 - 4 = 2
                            // pieces.
                            sQuery += ", SUM(sd.qty DIV p.packqty) as box_qty";
                            
                            if (GVar.IsBowlUse == true)
                            {
                                // With bowls on, pieces are what is left of the box remainder
                                // after whole bowls are taken out. Without bowls, the whole
                                // remainder counts as pieces.
                                sQuery += ", SUM(MOD(sd.qty,p.packqty) - (MOD(sd.qty,p.packqty) DIV p.bowlpackqty) * p.bowlpackqty) AS pce_qty";
                            }
                            else
                            {
                                sQuery += ", SUM(MOD(sd.qty, p.packqty)) AS pce_qty";
                            }
                        }
                    }
                    // Bowl counts use the same choice between stored line values and values
                    // derived from the box remainder. This block runs whether box units are on or
                    // off.
                    if (GVar.IsBowlUse == true)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sQuery += ", SUM(sd.bowl_qty) AS bowl_qty";
                        }
                        else
                        {
                            sQuery += ", SUM(MOD(sd.qty,p.packqty) DIV p.bowlpackqty) as bowl_qty";
                        }

                    }

                    // Customer detail columns follow. Each plain column here is repeated in the
                    // GROUP BY below, and the aliases differ only in the select list.
                    sQuery += ", c.code2";
                    sQuery += ", c.cust_bankbook";
                    sQuery += ", c.cust_accountholder";
                    sQuery += ", IFNULL(ba.name, '') AS cust_bankname";
                    sQuery += ", c.cust_bank_remarks";
                    sQuery += ", cct.name AS col_cust_cate_name, cct2.name AS col_cust_cate2_name, cct3.name AS col_cust_cate3_name";
                    // m_isAddrView selects either two separate address columns or a single address
                    // joined with a space. The GROUP BY lists addr_m and addr_d, which covers both
                    // forms.
                    if (m_isAddrView)
                    {
                        sQuery += ", c.addr_m AS address, c.addr_d AS address2";
                    }
                    else
                    {
                        sQuery += ", CONCAT(c.addr_m, ' ', c.addr_d) AS address";
                    }
                    sQuery += ", c.zipcode";
                    sQuery += ", c.biz_item, c.biz_status, c.email";
                    sQuery += ", c.ceo_name";
                    sQuery += ", c.telno , c.telno2 , c.telno3 , c.telno4 ";
                    sQuery += ", c.hpno ";
                    sQuery += ", u.name AS charge_name";
                    sQuery += ", c.remarks AS comp_remarks";
                    sQuery += " , c.user_define1, c.user_define2, c.user_define3, c.user_define4";
                    sQuery += " , c.user_define5, c.user_define6, c.user_define7, c.user_define8";
                    // The Weblink add-on adds eight more user-defined fields and eight charge
                    // columns. The charge columns hold the raw code values, exposed under
                    // wlcharge_name aliases.
                    if (GVar.ConfigDB.AddonWeblink == true)
                    {
                        sQuery += " , c.user_define9, c.user_define10, c.user_define11, c.user_define12";
                        sQuery += " , c.user_define13, c.user_define14, c.user_define15, c.user_define16";
                        sQuery += " , c.wlcharge_code1 as wlcharge_name1, c.wlcharge_code2 as wlcharge_name2";
                        sQuery += " , c.wlcharge_code3 as wlcharge_name3, c.wlcharge_code4 as wlcharge_name4";
                        sQuery += " , c.wlcharge_code5 as wlcharge_name5, c.wlcharge_code6 as wlcharge_name6";
                        sQuery += " , c.wlcharge_code7 as wlcharge_name7, c.wlcharge_code8 as wlcharge_name8";
                    }


                    // The shared join chain and the caller's condition text sit between the select
                    // list and the GROUP BY.
                    sQuery += sFROM;

                    // Every non-aggregated select column must also appear here. Because ba.name is
                    // selected wrapped in IFNULL, the same expression is grouped. Category totals
                    // also select the category name, which is grouped below.
                    sQuery += " GROUP BY c.comp_alias, c.comp_name, c.comp_sn, s.ccode, c.code1";
                    sQuery += ", c.code2";
                    sQuery += ", c.cust_bankbook";
                    sQuery += ", c.cust_accountholder";
                    sQuery += ", IFNULL(ba.name, '')";
                    sQuery += ", cct.name, cct2.name, cct3.name";
                    sQuery += ", c.zipcode, c.addr_m, c.addr_d";
                    sQuery += ", c.biz_item, c.biz_status, c.email";
                    sQuery += ", c.ceo_name";
                    sQuery += ", c.telno , c.telno2 , c.telno3 , c.telno4 ";
                    sQuery += ", c.hpno ";
                    sQuery += ", cust_bank_remarks";
                    sQuery += ", u.name";
                    if (cmbSumType3.SelectedIndex == 7)
                    {
                        // For category totals the grouping also splits each customer by product
                        // category. That makes one row per customer and category, and the
                        // category name is selected to tell those rows apart.
                        sQuery += ", pc.code, pc.name";
                    }
                    sQuery += ", c.remarks";
                    sQuery += " , c.user_define1, c.user_define2, c.user_define3, c.user_define4";
                    sQuery += " , c.user_define5, c.user_define6, c.user_define7, c.user_define8";
                    if (GVar.ConfigDB.AddonWeblink == true)
                    {
                        sQuery += " , c.user_define9, c.user_define10, c.user_define11, c.user_define12";
                        sQuery += " , c.user_define13, c.user_define14, c.user_define15, c.user_define16";
                        sQuery += " , c.wlcharge_code1, c.wlcharge_code2, c.wlcharge_code3, c.wlcharge_code4";
                        sQuery += " , c.wlcharge_code5, c.wlcharge_code6, c.wlcharge_code7, c.wlcharge_code8";
                    }
                    // The customer sort chosen above applies. In category mode, the rows of one
                    // customer stay together.
                    sQuery += sORDER;
                    break;
                // Index 1 gives one row per customer and product line identity (code, name, norm
                // and unit). Index 4 also groups by the line's unit price, so the same product
                // sold at two prices gives two rows.
                case 1: // 상품별
                case 4: // 품목+개별단가
                    sQuery = " SELECT c.comp_alias, c.comp_name, c.comp_sn, s.ccode, c.code1, sd.pcode as code, sd.pname as prod_name, sd.pnorm as norm, p.packqty";
                    // For product code 1, the unit written on the line is kept. For any other
                    // product, the expression yields p.unit when the line's unit differs from it,
                    // and the line's unit otherwise. The GROUP BY repeats the same expression.
                    sQuery += ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det)) AS unit";
                    sQuery += ", p.bowlpackqty";
                    sQuery += ", SUM(sd.qty) AS sum_qty, SUM(sd.dc) AS sum_dc, SUM(sd.vat) AS sum_vat, SUM(sup_amt) AS sum_sup_amt, SUM(tot_amt) AS sum_tot_amt";
                    sQuery += ", p.color_code as color , p.color_name ";
                    if (GVar.IsBoxUse == true)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sQuery += ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) as pce_qty";
                        }
                        else
                        {
                            // Here the split is taken from the group total, which works because
                            // packqty and bowlpackqty are grouped columns. Two lines of 7 with
                            // packqty 12 total 14: 14 DIV 12 = 1 box and MOD gives 2 pieces. The
                            // per-line form used in the customer modes would give 0 boxes and 14
                            // pieces.
                            sQuery += ", SUM(sd.qty) DIV p.packqty as box_qty";
                            
                            if (GVar.IsBowlUse == true)
                            {
                                sQuery += ", MOD(SUM(sd.qty),p.packqty) - (MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty) * p.bowlpackqty AS pce_qty";
                            }
                            else
                            {
                                sQuery += ", MOD(SUM(sd.qty), p.packqty) AS pce_qty";
                            }
                        }
                    }
                    if (GVar.IsBowlUse == true)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sQuery += ", SUM(sd.bowl_qty) AS bowl_qty";
                        }
                        else
                        {
                            sQuery += ", MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty as bowl_qty";
                        }

                    }



                    sQuery += ", c.code2";
                    // The maker name, weight and barcode are product attributes. They are grouped
                    // alongside the product code, so they do not split rows further unless they
                    // differ.
                    sQuery += ", pmk.name AS maker_name";
                    sQuery += ", p.prod_wt";
                    // Index 4 adds the line's unit price, and also the box price when the
                    // box-price add-on is on. Both are grouped, so each distinct price pair
                    // becomes its own row.
                    if (cmbSumType3.SelectedIndex == 4)
                    {
                        sQuery += ", sd.price";
                        if (GVar.ConfigDB.AddonBoxPrice == true)
                        {
                            sQuery += ", sd.box_price";
                        }

                    }
                    sQuery += " , p.pce_bcode1";
                    sQuery += ", cct.name AS col_cust_cate_name, cct2.name AS col_cust_cate2_name, cct3.name AS col_cust_cate3_name";
                    sQuery += ", p.code2 AS pcode2";
                    if (m_isAddrView)
                    {
                        sQuery += ", c.addr_m AS address, c.addr_d AS address2";
                    }
                    else
                    {
                        sQuery += ", CONCAT(c.addr_m, ' ', c.addr_d) AS address";
                    }
                    sQuery += ", c.zipcode";
                    sQuery += ", c.biz_item, c.biz_status, c.email";
                    sQuery += ", c.ceo_name";
                    sQuery += ", c.telno , c.telno2 , c.telno3 , c.telno4 ";
                    sQuery += ", c.hpno ";
                    sQuery += ", p.set_yn";
                    sQuery += ", p.color_code , p.color_name ";
                    // With a load place filter set, the location comes from the
                    // storehouse-specific pl row and can be NULL. Otherwise it is the office-level
                    // value in pd. The GROUP BY below picks the same column.
                    if (cmbLoadPlace.Text.ToString().Trim() != string.Empty)
                    {
                        sQuery += ", pl.loadplace";
                    }
                    else
                    {
                        sQuery += ", pd.loadplace";
                    }
                    sQuery += ", u.name AS charge_name";
                    sQuery += ", c.remarks AS comp_remarks";
                    sQuery += " , c.user_define1, c.user_define2, c.user_define3, c.user_define4";
                    sQuery += " , c.user_define5, c.user_define6, c.user_define7, c.user_define8";
                    if (GVar.ConfigDB.AddonWeblink == true)
                    {
                        sQuery += " , c.user_define9, c.user_define10, c.user_define11, c.user_define12";
                        sQuery += " , c.user_define13, c.user_define14, c.user_define15, c.user_define16";
                        sQuery += " , c.wlcharge_code1 as wlcharge_name1, c.wlcharge_code2 as wlcharge_name2";
                        sQuery += " , c.wlcharge_code3 as wlcharge_name3, c.wlcharge_code4 as wlcharge_name4";
                        sQuery += " , c.wlcharge_code5 as wlcharge_name5, c.wlcharge_code6 as wlcharge_name6";
                        sQuery += " , c.wlcharge_code7 as wlcharge_name7, c.wlcharge_code8 as wlcharge_name8";
                    }
                    // These columns hold the raw category codes, selected under name aliases.
                    sQuery += ", p.prod_cate_code2 AS prod_cate_name2, p.prod_cate_code3 AS prod_cate_name3";
                    sQuery += sFROM;

                    // The grouping mirrors the select list column for column. p.unit is listed
                    // because the unit expression reads it.
                    sQuery += " GROUP BY c.comp_alias, c.comp_name, c.comp_sn, s.ccode, sd.pcode, sd.pname, sd.pnorm, p.unit, p.packqty, c.code1";
                    sQuery += ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det))";
                    sQuery += ", p.bowlpackqty";
                    sQuery += ", c.code2";
                    if (cmbLoadPlace.Text.ToString().Trim() != string.Empty)
                    {
                        sQuery += ", pl.loadplace";
                    }
                    else
                    {
                        sQuery += ", pd.loadplace";
                    }
                    sQuery += ", pmk.name";
                    sQuery += ", p.prod_wt";
                    if (cmbSumType3.SelectedIndex == 4)
                    {
                        sQuery += ", sd.price";
                        if (GVar.ConfigDB.AddonBoxPrice == true)
                        {
                            sQuery += ", sd.box_price";
                        }
                    }
                    sQuery += " , p.pce_bcode1";
                    sQuery += ", cct.name, cct2.name, cct3.name";
                    sQuery += ", p.code2";
                    sQuery += ", c.zipcode, c.addr_m, c.addr_d";
                    sQuery += ", c.biz_item, c.biz_status, c.email";
                    sQuery += ", c.ceo_name";
                    sQuery += ", c.telno , c.telno2 , c.telno3 , c.telno4 ";
                    sQuery += ", c.hpno ";
                    sQuery += ", p.set_yn";
                    sQuery += ", p.color_code , p.color_name ";
                    sQuery += ", u.name ";
                    sQuery += ", c.remarks";
                    sQuery += " , c.user_define1, c.user_define2, c.user_define3, c.user_define4";
                    sQuery += " , c.user_define5, c.user_define6, c.user_define7, c.user_define8";
                    if (GVar.ConfigDB.AddonWeblink == true)
                    {
                        sQuery += " , c.user_define9, c.user_define10, c.user_define11, c.user_define12";
                        sQuery += " , c.user_define13, c.user_define14, c.user_define15, c.user_define16";
                        sQuery += " , c.wlcharge_code1, c.wlcharge_code2, c.wlcharge_code3, c.wlcharge_code4";
                        sQuery += " , c.wlcharge_code5, c.wlcharge_code6, c.wlcharge_code7, c.wlcharge_code8";
                    }
                    sQuery += ", p.prod_cate_code2, p.prod_cate_code3";
                    // Within each customer, product rows sort by name, then norm, then code.
                    sQuery += sORDER + ", sd.pname, sd.pnorm, sd.pcode";
                    break;
                // Date-based modes. Indexes 2, 8 and 9 keep the full deal date. Indexes 3 and 10
                // use the year-month text from DATE_FORMAT, so all of a customer's deals in one
                // calendar month fall into one row. Index 8 also splits by product, and indexes 9
                // and 10 split by tax type.
                case 2: // 일자별
                case 3: // 월별
                case 8:
                case 9:
                case 10:
                    string sSelect1 = string.Empty;
                    if (cmbSumType3.SelectedIndex == 2 || cmbSumType3.SelectedIndex == 8 || cmbSumType3.SelectedIndex == 9)
                    {
                        sSelect1 = ", s.dealdate";
                    }
                    else
                    {
                        sSelect1 = ", DATE_FORMAT(s.dealdate, '%Y-%m')";
                    }

                    // sSelect1 is reused unchanged in the GROUP BY and ORDER BY, so rows are
                    // grouped and sorted on exactly the expression shown as dealdate.
                    sQuery = " SELECT c.comp_alias, c.comp_name, c.comp_sn, s.ccode, c.code1" + sSelect1 + " as dealdate";
                    sQuery += ", SUM(sd.qty) AS sum_qty, SUM(sd.dc) AS sum_dc, SUM(sd.vat) AS sum_vat, SUM(sup_amt) AS sum_sup_amt, SUM(tot_amt) AS sum_tot_amt";
                    if (GVar.IsBoxUse == true)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sQuery += ", SUM(sd.box_qty) as box_qty, SUM(sd.pce_qty) as pce_qty";
                        }
                        else
                        {
                            // As in customer mode, the box split is computed per line and then
                            // summed, because one date row can mix products.
                            sQuery += ", SUM(sd.qty DIV p.packqty) as box_qty";

                            if (GVar.IsBowlUse == true)
                            {
                                sQuery += ", SUM(MOD(sd.qty,p.packqty) - (MOD(sd.qty,p.packqty) DIV p.bowlpackqty) * p.bowlpackqty) AS pce_qty";
                            }
                            else
                            {
                                sQuery += ", SUM(MOD(sd.qty, p.packqty)) AS pce_qty";
                            }
                        }
                    }
                    if (GVar.IsBowlUse == true)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sQuery += ", SUM(sd.bowl_qty) as bowl_qty";
                        }
                        else
                        {
                            sQuery += ", SUM(MOD(sd.qty,p.packqty) DIV p.bowlpackqty) as bowl_qty";
                        }
                    }


                    sQuery += ", c.code2";
                    sQuery += ", cct.name AS col_cust_cate_name, cct2.name AS col_cust_cate2_name, cct3.name AS col_cust_cate3_name";
                    if (m_isAddrView)
                    {
                        sQuery += ", c.addr_m AS address, c.addr_d AS address2";
                    }
                    else
                    {
                        sQuery += ", CONCAT(c.addr_m, ' ', c.addr_d) AS address";
                    }
                    sQuery += ", c.zipcode";
                    sQuery += ", c.biz_item, c.biz_status, c.email";
                    sQuery += ", c.ceo_name";
                    sQuery += ", c.telno , c.telno2 , c.telno3 , c.telno4 ";
                    sQuery += ", c.hpno ";
                    sQuery += ", u.name AS charge_name";
                    // Only index 8 shows product columns. They are matched by the extra grouping
                    // in sGroupBy1 below.
                    if (cmbSumType3.SelectedIndex == 8)
                    {
                        sQuery += ", sd.pcode, sd.pname as prod_name, sd.pnorm as norm";
                        sQuery += ", p.prod_wt, p.code2 AS pcode2";
                        sQuery += ", p.prod_cate_code2 AS prod_cate_name2, p.prod_cate_code3 AS prod_cate_name3";
                    }
                    if (cmbSumType3.SelectedIndex == 9 || cmbSumType3.SelectedIndex == 10)
                    {
                        sQuery += ", sd.tax_type ";
                    }
                    sQuery += ", c.remarks AS comp_remarks";
                    sQuery += " , c.user_define1, c.user_define2, c.user_define3, c.user_define4";
                    sQuery += " , c.user_define5, c.user_define6, c.user_define7, c.user_define8";
                    if (GVar.ConfigDB.AddonWeblink == true)
                    {
                        sQuery += " , c.user_define9, c.user_define10, c.user_define11, c.user_define12";
                        sQuery += " , c.user_define13, c.user_define14, c.user_define15, c.user_define16";
                        sQuery += " , c.wlcharge_code1 as wlcharge_name1, c.wlcharge_code2 as wlcharge_name2";
                        sQuery += " , c.wlcharge_code3 as wlcharge_name3, c.wlcharge_code4 as wlcharge_name4";
                        sQuery += " , c.wlcharge_code5 as wlcharge_name5, c.wlcharge_code6 as wlcharge_name6";
                        sQuery += " , c.wlcharge_code7 as wlcharge_name7, c.wlcharge_code8 as wlcharge_name8";
                    }
                    sQuery += sFROM;
                    // For index 8, sGroupBy1 adds the date and product columns to both the
                    // grouping and the sort. For the other date modes it stays empty, and only
                    // sSelect1 extends them.
                    string sGroupBy1 = string.Empty;
                    if (cmbSumType3.SelectedIndex == 8)
                    {
                        sGroupBy1 = ", s.dealdate , sd.pname, sd.pnorm, sd.pcode";
                        sGroupBy1 += ", p.prod_wt, p.code2";
                        sGroupBy1 += ", p.prod_cate_code2, p.prod_cate_code3";
                    }
                    sQuery += " GROUP BY c.comp_alias, c.comp_name, c.comp_sn, s.ccode, c.code1" + sGroupBy1 + sSelect1;
                    sQuery += ", c.code2";
                    sQuery += ", cct.name, cct2.name, cct3.name";
                    sQuery += ", c.zipcode, c.addr_m, c.addr_d";
                    sQuery += ", c.biz_item, c.biz_status, c.email";
                    sQuery += ", c.ceo_name";
                    sQuery += ", c.telno , c.telno2 , c.telno3 , c.telno4 ";
                    sQuery += ", c.hpno ";
                    sQuery += ", u.name ";
                    if (cmbSumType3.SelectedIndex == 9 || cmbSumType3.SelectedIndex == 10)
                    {
                        sQuery += ", sd.tax_type ";
                    }
                    sQuery += ", c.remarks";
                    sQuery += " , c.user_define1, c.user_define2, c.user_define3, c.user_define4";
                    sQuery += " , c.user_define5, c.user_define6, c.user_define7, c.user_define8";
                    if (GVar.ConfigDB.AddonWeblink == true)
                    {
                        sQuery += " , c.user_define9, c.user_define10, c.user_define11, c.user_define12";
                        sQuery += " , c.user_define13, c.user_define14, c.user_define15, c.user_define16";
                        sQuery += " , c.wlcharge_code1, c.wlcharge_code2, c.wlcharge_code3, c.wlcharge_code4";
                        sQuery += " , c.wlcharge_code5, c.wlcharge_code6, c.wlcharge_code7, c.wlcharge_code8";
                    }
                    // Rows sort by customer first, then by date and product for index 8, then by
                    // the date expression. Year-month text sorts in calendar order because the
                    // fixed-width year comes first.
                    sQuery += sORDER + sGroupBy1 + sSelect1;
                    break;
                // One row per customer and project. prod_name shows MAX(sd.pname) alone when the
                // group has one line. Otherwise the fixed text is followed by the count of the
                // other lines, so three lines end in ' 외 2건'.
                case 5: // 프로젝트별
                    sQuery = " SELECT s.ccode, c.comp_sn, c.comp_alias, c.comp_name, proj.const_name";
                    // store_name is the same fixed text on every row of this mode.
                    sQuery += ", '집계' as store_name, CASE count(*) when 1 then MAX(sd.pname) Else concat(MAX(sd.pname), ' 외 ',count(*) - 1,'건') END as prod_name";
                    if (GVar.IsBoxUse == true)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sQuery += ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) AS pce_qty";
                        }
                        else
                        {
                            sQuery += ", SUM(sd.qty DIV p.packqty) as box_qty";
                            
                            if (GVar.IsBowlUse == true)
                            {
                                sQuery += ", SUM(MOD(sd.qty,p.packqty) - (MOD(sd.qty,p.packqty) DIV p.bowlpackqty) * p.bowlpackqty) AS pce_qty";
                            }
                            else
                            {
                                sQuery += ", SUM(MOD(sd.qty, p.packqty)) AS pce_qty";
                            }
                        }
                    }
                    if (GVar.IsBowlUse == true)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sQuery += ", SUM(sd.bowl_qty) AS bowl_qty";
                        }
                        else
                        {
                            sQuery += ", SUM(MOD(sd.qty,p.packqty) DIV p.bowlpackqty) as bowl_qty";
                        }
                    }

                    sQuery += ", c.code1, c.code2, c.ceo_name, c.biz_status, c.biz_item, c.email";
                    // With the project info option checked, rows for a project other than code 0
                    // show the project's zip code, address and hpno. Rows with proj.code 0 fall
                    // back to the customer's values. The GROUP BY repeats the same IF expressions.
                    if (chkShowProjectInfo2.IsChecked == true)
                    {
                        sQuery += ", IF(proj.code = 0, c.zipcode, proj.zipcode) AS zipcode";
                        if (m_isAddrView)
                        {
                            sQuery += ", IF(proj.code = 0, c.addr_m, proj.addr_m) AS address";
                            sQuery += ", IF(proj.code = 0, c.addr_d, proj.addr_d) AS address2";
                        }
                        else
                        {
                            sQuery += ", IF(proj.code = 0, CONCAT(c.addr_m, ' ', c.addr_d),CONCAT(proj.addr_m, ' ', proj.addr_d)) AS address";
                        }
                        sQuery += ", IF(proj.code = 0, c.telno, proj.hpno) AS telno";
                    }
                    else
                    {
                        if (m_isAddrView)
                        {
                            sQuery += ", c.addr_m AS address, c.addr_d AS address2";
                        }
                        else
                        {
                            sQuery += ", CONCAT(c.addr_m, ' ', c.addr_d) AS address";
                        }
                        sQuery += ", c.zipcode";
                        sQuery += ", c.telno";
                    }
                    // user_define1 to user_define3 are selected twice: once under the userdefine
                    // aliases here and again under their own names further down.
                    sQuery += ", c.user_define1 as userdefine1, c.user_define2 as userdefine2, c.user_define3 as userdefine3";
                    sQuery += ", cct.name AS customercategory1, cct2.name AS customercategory2, cct3.name AS customercategory3";
                    sQuery += ", SUM(sd.qty) AS sum_qty, SUM(sd.dc) AS sum_dc, SUM(sd.vat) AS sum_vat, SUM(sup_amt) AS sum_sup_amt, SUM(tot_amt) AS sum_tot_amt";
                    sQuery += ", u.name AS charge_name";
                    sQuery += ", c.remarks AS comp_remarks";
                    sQuery += " , c.user_define1, c.user_define2, c.user_define3, c.user_define4";
                    sQuery += " , c.user_define5, c.user_define6, c.user_define7, c.user_define8";
                    if (GVar.ConfigDB.AddonWeblink == true)
                    {
                        sQuery += " , c.user_define9, c.user_define10, c.user_define11, c.user_define12";
                        sQuery += " , c.user_define13, c.user_define14, c.user_define15, c.user_define16";
                        sQuery += " , c.wlcharge_code1 as wlcharge_name1, c.wlcharge_code2 as wlcharge_name2";
                        sQuery += " , c.wlcharge_code3 as wlcharge_name3, c.wlcharge_code4 as wlcharge_name4";
                        sQuery += " , c.wlcharge_code5 as wlcharge_name5, c.wlcharge_code6 as wlcharge_name6";
                        sQuery += " , c.wlcharge_code7 as wlcharge_name7, c.wlcharge_code8 as wlcharge_name8";
                    }
                    sQuery += sFROM;

                    // proj.code is grouped together with the project name, so two projects that
                    // share a name stay separate rows. The final sort lists a customer's projects
                    // in code order.
                    sQuery += " GROUP BY s.ccode, c.comp_sn, c.comp_alias, c.comp_name, proj.code, proj.const_name";
                    sQuery += ", c.code1, c.code2, c.ceo_name, c.biz_status, c.biz_item, c.email";
                    if (chkShowProjectInfo2.IsChecked == true)
                    {
                        sQuery += ", IF(proj.code = 0, c.zipcode, proj.zipcode)";
                        if (m_isAddrView)
                        {
                            sQuery += ", IF(proj.code = 0, c.addr_m, proj.addr_m)";
                            sQuery += ", IF(proj.code = 0, c.addr_d, proj.addr_d)";
                        }
                        else
                        {
                            sQuery += ", IF(proj.code = 0, CONCAT(c.addr_m, ' ', c.addr_d),CONCAT(proj.addr_m, ' ', proj.addr_d))";
                        }
                        sQuery += ", IF(proj.code = 0, c.telno, proj.hpno)";
                    }
                    else
                    {
                        sQuery += ", c.zipcode";
                        if (m_isAddrView)
                        {
                            sQuery += ", c.addr_m, c.addr_d";
                        }
                        else
                        {
                            sQuery += ", CONCAT(c.addr_m, ' ', c.addr_d)";
                        }
                        sQuery += ", c.telno";
                    }

                    sQuery += ", c.user_define1, c.user_define2, c.user_define3, cct.name, cct2.name, cct3.name";
                    sQuery += ", u.name ";
                    sQuery += ", c.remarks";
                    sQuery += " , c.user_define1, c.user_define2, c.user_define3, c.user_define4";
                    sQuery += " , c.user_define5, c.user_define6, c.user_define7, c.user_define8";
                    if (GVar.ConfigDB.AddonWeblink == true)
                    {
                        sQuery += " , c.user_define9, c.user_define10, c.user_define11, c.user_define12";
                        sQuery += " , c.user_define13, c.user_define14, c.user_define15, c.user_define16";
                        sQuery += " , c.wlcharge_code1, c.wlcharge_code2, c.wlcharge_code3, c.wlcharge_code4";
                        sQuery += " , c.wlcharge_code5, c.wlcharge_code6, c.wlcharge_code7, c.wlcharge_code8";
                    }
                    sQuery += " ORDER BY c.comp_alias, c.comp_name, s.ccode, proj.code";
                    break;
                // One row per customer and deal number. prod_name is built the same way as in
                // project mode, for example ' 외 4건' after the name for five lines.
                case 6: // 매출전표별
                    sQuery = " SELECT s.ccode, c.comp_sn, c.comp_alias, c.comp_name, s.dealnum";
                    sQuery += ", CASE count(*) when 1 then MAX(sd.pname) Else concat(MAX(sd.pname), ' 외 ',count(*) - 1,'건') END as prod_name";
                    if (GVar.IsBoxUse == true)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sQuery += ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) AS pce_qty";
                        }
                        else
                        {
                            sQuery += ", SUM(sd.qty DIV p.packqty) as box_qty";

                            if (GVar.IsBowlUse == true)
                            {
                                sQuery += ", SUM(MOD(sd.qty,p.packqty) - (MOD(sd.qty,p.packqty) DIV p.bowlpackqty) * p.bowlpackqty) AS pce_qty";
                            }
                            else
                            {
                                sQuery += ", SUM(MOD(sd.qty, p.packqty)) AS pce_qty";
                            }
                        }
                    }
                    if (GVar.IsBowlUse == true)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sQuery += ", SUM(sd.bowl_qty) AS bowl_qty";
                        }
                        else
                        {
                            sQuery += ", SUM(MOD(sd.qty,p.packqty) DIV p.bowlpackqty) as bowl_qty";
                        }

                    }

                    sQuery += ", c.code1, c.code2, c.ceo_name, c.biz_status, c.biz_item, c.email";

                    if (m_isAddrView)
                    {
                        sQuery += ", c.addr_m AS address, c.addr_d AS address2";
                    }
                    else
                    {
                        sQuery += ", CONCAT(c.addr_m, ' ', c.addr_d) AS address";
                    }
                    sQuery += ", c.zipcode";
                    sQuery += ", c.user_define1 as userdefine1, c.user_define2 as userdefine2, c.user_define3 as userdefine3";
                    sQuery += ", cct.name AS customercategory1, cct2.name AS customercategory2, cct3.name AS customercategory3";
                    sQuery += ", SUM(sd.qty) AS sum_qty, SUM(sd.dc) AS sum_dc, SUM(sd.vat) AS sum_vat, SUM(sup_amt) AS sum_sup_amt, SUM(tot_amt) AS sum_tot_amt";
                    sQuery += ", u.name AS charge_name";
                    sQuery += ", c.remarks AS comp_remarks";
                    sQuery += " , c.user_define1, c.user_define2, c.user_define3, c.user_define4";
                    sQuery += " , c.user_define5, c.user_define6, c.user_define7, c.user_define8";
                    if (GVar.ConfigDB.AddonWeblink == true)
                    {
                        sQuery += " , c.user_define9, c.user_define10, c.user_define11, c.user_define12";
                        sQuery += " , c.user_define13, c.user_define14, c.user_define15, c.user_define16";
                        sQuery += " , c.wlcharge_code1 as wlcharge_name1, c.wlcharge_code2 as wlcharge_name2";
                        sQuery += " , c.wlcharge_code3 as wlcharge_name3, c.wlcharge_code4 as wlcharge_name4";
                        sQuery += " , c.wlcharge_code5 as wlcharge_name5, c.wlcharge_code6 as wlcharge_name6";
                        sQuery += " , c.wlcharge_code7 as wlcharge_name7, c.wlcharge_code8 as wlcharge_name8";
                    }
                    sQuery += sFROM;

                    // The address parts are grouped as raw columns, which covers both the split
                    // form and the joined form of the address.
                    sQuery += " GROUP BY s.ccode, c.comp_sn, c.comp_alias, c.comp_name, s.dealnum";
                    sQuery += ", c.code1, c.code2, c.ceo_name, c.biz_status, c.biz_item, c.email, c.zipcode, c.addr_m, c.addr_d";
                    sQuery += ", c.user_define1, c.user_define2, c.user_define3, cct.name, cct2.name, cct3.name";
                    sQuery += ", u.name";
                    sQuery += ", c.remarks";
                    sQuery += " , c.user_define1, c.user_define2, c.user_define3, c.user_define4";
                    sQuery += " , c.user_define5, c.user_define6, c.user_define7, c.user_define8";
                    if (GVar.ConfigDB.AddonWeblink == true)
                    {
                        sQuery += " , c.user_define9, c.user_define10, c.user_define11, c.user_define12";
                        sQuery += " , c.user_define13, c.user_define14, c.user_define15, c.user_define16";
                        sQuery += " , c.wlcharge_code1, c.wlcharge_code2, c.wlcharge_code3, c.wlcharge_code4";
                        sQuery += " , c.wlcharge_code5, c.wlcharge_code6, c.wlcharge_code7, c.wlcharge_code8";
                    }
                    sQuery += " ORDER BY c.comp_alias, c.comp_name, s.ccode, s.dealnum";
                    break;
            }

            // The renames happen after the load because the grid footer and the subtotal code use
            // the plain names qty, dc, vat, sup_amt and tot_amt. Any exception here, including a
            // rename of a column that is missing, closes the wait dialog and passes the exception
            // to the common handler. The method then returns without rebinding the grid.
            try
            {
                m_dtTable = GVar.Db.GetDataTable(sQuery, false, false);

                m_dtTable.Columns["sum_qty"].ColumnName = "qty";
                m_dtTable.Columns["sum_dc"].ColumnName = "dc";
                m_dtTable.Columns["sum_vat"].ColumnName = "vat";
                m_dtTable.Columns["sum_sup_amt"].ColumnName = "sup_amt";
                m_dtTable.Columns["sum_tot_amt"].ColumnName = "tot_amt";
            }
            catch (Exception ex)
            {
                wait.Close();
                GMod.ExceptionCommon(ex);
                return;
            }
            // An empty result closes the wait dialog and shows a notice. The empty table is still
            // bound below, so the grid shows no rows. The footer and subtotal steps are skipped.
            if (m_dtTable.Rows.Count == 0)
            {
                wait.Close();
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
            }

            // The subtotal rows below are added to this same table after it is bound.
            dataGrid3.ItemsSource = m_dtTable;

            if (m_dtTable.Rows.Count > 0)
            {
                // The customer count footer is shown only for indexes 0 and 2. It counts distinct
                // code1 values, so with code1 values A, A, B the footer ends in 2, even when one
                // customer has several date rows.
                switch (cmbSumType3.SelectedIndex)
                {
                    case 0:
                    case 2:
                        gsCompanyTotalCnt.DisplayFormat = Properties.Resources.Str04450 + " " + Properties.Resources.Str14020 + " " + m_dtTable.AsEnumerable().GroupBy(x => x["code1"]).Count(); ;
                        gsCompanyTotalCnt.Visible = true;
                        break;
                    default:
                        gsCompanyTotalCnt.Visible = false;
                        break;
                }


                // Subtotals break on changes of code1. The fields to total depend on the box and
                // bowl settings. With bowls on but boxes off, the plain list is used and bowl_qty
                // is not totalled.
                string guideKeyField = "code1";
                string[] arrSubTotalField;

                if (GVar.IsBoxUse == true && GVar.IsBowlUse == true)
                {
                    arrSubTotalField = new string[] { "box_qty", "bowl_qty", "pce_qty", "qty", "sup_amt", "vat", "dc", "tot_amt" };
                }
                else if (GVar.IsBoxUse == true && GVar.IsBowlUse == false)
                {
                    arrSubTotalField = new string[] { "box_qty", "pce_qty", "qty", "sup_amt", "vat", "dc", "tot_amt" };
                }
                else
                {
                    arrSubTotalField = new string[] { "qty", "sup_amt", "vat", "dc", "tot_amt" };
                }

                // Index 0 gets no subtotal rows, since it already has one row per customer.
                if (cmbSumType3.SelectedIndex > 0)
                {
                    // Product modes 1, 4 and 8 also total product weight and set prod_wt as a
                    // numeric column.
                    if (cmbSumType3.SelectedIndex == 1 || cmbSumType3.SelectedIndex == 4 || cmbSumType3.SelectedIndex == 8) // 상품별, 개별단가
                    {
                        var ls = new List<string>();
                        ls = arrSubTotalField.ToList();
                        ls.Add("prod_wt");
                        arrSubTotalField = ls.ToArray();
                        dataGrid3.SetColumnTypeNumber("prod_wt", 2, false, false, true);
                    }

                    // Passes the table, the key column, the fields to total, the label Str04549
                    // and comp_name as the column that shows the label.
                    dataGrid3.AddSubTotalRowSingleIndicate(m_dtTable, guideKeyField, arrSubTotalField, Properties.Resources.Str04549, "comp_name");
                }
                // For day mode and slip mode, each subtotal label gets the count of detail rows
                // since the previous subtotal row. The loop relies on subtotal rows following
                // their group's rows in table order and having comp_name equal to the label. For
                // example, three detail rows followed by a subtotal row change its label to the
                // label plus " 총 3건", and the counter restarts at 0.
                if (cmbSumType3.SelectedIndex == 2 || cmbSumType3.SelectedIndex == 6)
                {
                    int i = 0;
                    foreach (DataRow dr in m_dtTable.Rows)
                    {
                        if(dr["comp_name"].ToString() == Properties.Resources.Str04549)
                        {
                            dr["comp_name"] = dr["comp_name"]?.ToString() + " 총 " + i.ToString() + "건";
                            i = 0;
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
                
                // The dialog closes only after footer and subtotal work is finished. The success
                // notice appears only for a non-empty result.
                wait.Close();
                FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC);
            }
        }
        #endregion
    }
}
