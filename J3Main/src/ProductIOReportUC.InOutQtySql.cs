/*
 * Builds a SQL fragment that joins the caller's product alias p to a derived table of stock
 * movement rows for the report. Each row carries product and storehouse codes, an in or out
 * quantity, the deal date, a price, a cost, remarks, a counterparty label, an in/out flag and
 * either a section number or data_created. Inbound parts (purchases, storehouse moves in, positive
 * stock adjustments) are always built first. Outbound parts (sales, moves out, negative
 * adjustments, set sales) follow unless the in/out combo is at index 1. Every part re-reads the
 * same form controls and fields, so all parts filter alike at the moment of the call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using Microsoft.Win32;
using MjWpfForms;
using DevExpress.XtraScheduler;
using DevExpress.XtraPrinting;
using DevExpress.Xpf.Printing;
using MjLib.DB;
using System.Windows.Forms;

namespace J3Main
{
    public partial class ProductIOReportUC : MdiChildCommon
    {
        /// <summary>
        /// Takes no arguments and reads the form's current control values plus buttonIndex,
        /// m_sCalcCol and m_sCalcCol_Stock. The returned text opens with " INNER JOIN (" and ends
        /// with ") as a on (a.pcode = p.code)", so it must be appended after a FROM clause that
        /// already defines alias p. Control values are concatenated straight into the SQL text.
        /// </summary>
        private string GetInOutQtySQL()
        {
            string sSQL = string.Empty;

            // This parenthesis stays open through every UNION ALL branch and is closed by the
            // final ") as a" step, so each branch appended in between must be a complete SELECT.
            sSQL += " INNER JOIN ( ";
            // Purchase branch: every buy_d line in range becomes an inbound row, with out_qty
            // fixed at 0 so in and out quantities can be summed per column.
            sSQL += " SELECT s.pcode, s.scode, s.qty as in_qty, 0 as out_qty, m.dealdate";
            // When the VAT checkbox is checked, unit price excludes VAT. For example, tot_amt
            // 11000, vat 1000 and qty 10 give price 1000; unchecked, the same line gives 1100.
            if (chkNoBuyVat.IsChecked == true)
            {
                // A stored cost_amt of -1 means no cost was recorded, so the VAT-free unit price
                // is used as cost instead; IFNULL turns a NULL quotient or cost into 0.
                sSQL += ", IFNULL((s.tot_amt - s.vat) / s.qty , 0) as price, IFNULL(IF(s.cost_amt = -1, (s.tot_amt - s.vat) / s.qty, s.cost_amt), 0) AS cost_amt";
            }

            else
            {
                // Same rule as the VAT-free case, but dividing the gross tot_amt, so price and
                // fallback cost both include VAT.
                sSQL += ", IFNULL(s.tot_amt / s.qty, 0) as price, IFNULL(IF(s.cost_amt = -1, s.tot_amt / s.qty, s.cost_amt), 0) AS cost_amt";
            }
            // inoutDiv 0 marks inbound rows; the outbound branches below emit 1 in the same
            // position.
            sSQL += ", s.remarks, c.comp_alias, 0 As inoutDiv ";

            // buttonIndex 2 puts data_created in the last column, and any other value puts a fixed
            // sect number there. Every branch makes the same choice, because UNION ALL matches
            // columns by position and all parts need the same column count.
            if (buttonIndex == 2)
                sSQL += ", m.data_created";
            else
                sSQL += ", 0 AS sect";

            // Purchases come from buy_m headers joined to buy_d detail lines on midx; the header
            // supplies dealdate, ccode and ocode.
            sSQL += " FROM buy_m as m";
            sSQL += " INNER JOIN buy_d as s on (m.midx = s.midx)";
            sSQL += " INNER JOIN ";
            sSQL += " ( ";
            // Derived product table: both joins are INNER, so only products that appear as
            // parent_pcode in product_set and have a category row survive. GROUP BY collapses the
            // one-row-per-set-member fan-out to one row per product.
            sSQL += " SELECT p.code, p.set_yn, p.prod_cate_code, p.boru_x_box_yn, p.prod_cate_code2, p.prod_cate_code3 ";
            sSQL += " FROM ((product_m AS p";
            sSQL += " INNER JOIN product_set AS ps ON (p.code = ps.parent_pcode))";
            sSQL += " INNER JOIN product_category AS (pc ON p.prod_cate_code = pc.code))";
            sSQL += " GROUP BY p.code, p.set_yn, p.prod_cate_code, p.boru_x_box_yn, p.prod_cate_code2, p.prod_cate_code3";
            sSQL += " ) AS p ON (s.pcode = p.code))";
            // The customer join supplies comp_alias for the label column and the category codes
            // filtered below.
            sSQL += " INNER JOIN customers as c on (m.ccode = c.code)";
            // With the offices-director add-on, only purchases from offices listed as sub_ocode
            // under the logged-in user's office in office_x_office are kept.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                sSQL += " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            }
            // Index 0 of each category combo is treated as no filter; the join is added only for a
            // real selection and pairs with the matching WHERE condition further down.
            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                sSQL += " INNER JOIN customer_category as cc on (c.cust_cate_code = cc.code)";
            }
            if (cmbCustomerCategory2.SelectedIndex > 0)
            {
                sSQL += " INNER JOIN customer_category2 as cc2 on (c.cust_cate2_code = cc2.code)";
            }
            if (cmbCustomerCategory3.SelectedIndex > 0)
            {
                sSQL += " INNER JOIN customer_category3 as cc3 on (c.cust_cate3_code = cc3.code)";
            }
            // The product-category join is added only when no product text is entered; the
            // pc.code2 filter below depends on it.
            if (fbProduct.Text == string.Empty)
            {
                if (cmbProductCategory.SelectedIndex > 0)
                {
                    sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                }
            }
            // Product group combos add their category2/category3 joins independently of the
            // product text.
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sSQL += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sSQL += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
            }
            // BETWEEN is inclusive at both ends; Text1 and Text2 are placed inside quotes exactly
            // as the date picker formats them.
            sSQL += " WHERE m.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
            // A multi-selection result takes precedence. It is appended right after "m.ccode", so
            // it must already carry its own operator and operand list. With no multi result, a
            // single Code gives an equality test, and with neither, no customer filter is added.
            if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
            {
                if (fbCustomersBuy.Code != "" && fbCustomersBuy.Code != null)
                {
                    sSQL += string.Format(" and m.ccode = {0}", fbCustomersBuy.Code);
                }
            }
            else
            {
                sSQL += string.Format(" and m.ccode {0}", fbCustomersBuy.ResultMutiCode);
            }
            
            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                // Customer category filters compare the customer's own code column with the
                // selected value; the category join above ensures the category row exists.
                sSQL += " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();
            }
            if (cmbCustomerCategory2.SelectedIndex > 0)
            {
                sSQL += " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue?.ToString();
            }
            if (cmbCustomerCategory3.SelectedIndex > 0)
            {
                sSQL += " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue?.ToString();
            }
            // Office and storehouse filters use the purchase header's ocode and the detail line's
            // scode.
            if (cmbOffice.SelectedIndex > 0)
            {
                sSQL += " AND m.ocode = " + cmbOffice.SelectedValue?.ToString();
            }
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                sSQL += " AND s.scode = " + cmbStoreHouses.SelectedValue?.ToString();
            }
            sSQL += " AND p.stock_mng_yn = true";          //재고관리하는 상품으로 검색

            // A non-empty, positive product code wins and skips the name and category filters.
            // int.Parse throws FormatException on non-numeric text, and a code of "0" falls
            // through to the name/category path.
            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
            {
                sSQL += " AND s.pcode = " + fbProduct.Code;
            }
            else
            {
                if (fbProduct.Text != string.Empty)
                {
                    // Single quotes are doubled so the typed text stays inside the literal. No
                    // wildcards are added, so this is an exact match unless the user types % or _
                    // themselves.
                    sSQL += " AND p.name LIKE '" + fbProduct.Text?.Replace("'", "''") + "'";
                }
                if (cmbProductCategory.SelectedIndex > 0)
                {
                    // Trailing % makes this a prefix match: a selected value "01" matches any
                    // code2 beginning with "01".
                    sSQL += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                }
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sSQL += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sSQL += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
            }

            // Storehouse moves and stock adjustments have no customer, so they are included only
            // when no purchase customer code is chosen; with a customer, only purchase and sale
            // rows appear.
            if (fbCustomersBuy.Code == string.Empty)
            {
                // 창고이동入
                sSQL += " UNION ALL";
                // Move-in rows count the receiving storehouse scode_i as the row's storehouse,
                // with the move quantity as inbound.
                sSQL += " SELECT s.pcode, s.scode_i AS scode, s.qty AS in_qty, 0 AS out_qty, s.dealdate, ";
                // m_sCalcCol_Stock names the stock_move column used as both price and cost, so the
                // two are always equal for moves.
                sSQL += " s." + m_sCalcCol_Stock + " AS price, ";
                sSQL += " s." + m_sCalcCol_Stock + " AS cost_amt, ";
                sSQL += " s.remarks, ";
                // With the production add-on, movetype 0 gets the plain move label and every other
                // movetype gets the production-issue variant. Both embed the sending storehouse
                // name.
                if (GVar.ConfigDB.AddonJejoPro)
                {
                    sSQL += " CASE s.movetype WHEN 0 THEN concat(concat('창고이동入 (',sh.name),'出)') ELSE concat(concat('창고이동入[생산불출] (',sh.name),'出)') END as comp_alias, ";
                }
                else
                {
                    sSQL += " concat(concat('창고이동入 (',sh.name),'出)') as comp_alias, ";
                }
                // Column names of a UNION come from the first SELECT, so only this column's
                // position matters here.
                sSQL += " 0 As inoutDivDiv ";

                if (buttonIndex == 2)
                    sSQL += ", s.data_created";
                else
                    sSQL += ", 1 AS sect";

                // sh joins on the sending storehouse scode_o, so the in-side label names where the
                // goods came from.
                sSQL += " FROM stock_move as s";
                sSQL += " INNER JOIN product_m as p on (s.pcode = p.code)";
                sSQL += " INNER JOIN storehouses as sh on (s.scode_o = sh.code)";            //이동전 창고명
                
                // The product joins and filters repeat those of the purchase branch, so this part
                // filters products the same way.
                if (fbProduct.Text == string.Empty)
                {
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                    }
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sSQL += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sSQL += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                }

                sSQL += " WHERE s.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";

                // With the WMS add-on, moves whose sending office and storehouse concatenation
                // equals the receiving one are excluded.
                if(GVar.ConfigDB.AddonWms)
                {
                    sSQL += " AND CONCAT(s.ocode_o, s.scode_o) <> CONCAT(s.ocode_i, s.scode_i)";
                }

                // Inbound move rows filter on the receiving side (ocode_i, scode_i); the move-out
                // branch filters on the sending side.
                if (cmbOffice.SelectedIndex > 0)
                {
                    sSQL += " AND s.ocode_i = " + cmbOffice.SelectedValue.ToString();
                }
                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    sSQL += " AND s.scode_i = " + cmbStoreHouses.SelectedValue.ToString();
                }
                // Stock-managed filter here applies to product_m directly rather than to the
                // derived product table.
                sSQL += " AND p.stock_mng_yn = true";          //재고관리하는 상품으로 검색

                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sSQL += " AND s.pcode = " + fbProduct.Code;
                }
                else
                {
                    if (fbProduct.Text != string.Empty)
                    {
                        sSQL += " AND p.name LIKE '" + fbProduct.Text?.Replace("'", "''") + "'";
                    }
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        sSQL += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                    }
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sSQL += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sSQL += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                }

                // 재고조정入
                sSQL += " UNION ALL";
                // Adjustment-in rows use stock_edit's own price for both price and cost, and
                // always carry the fixed adjustment-in label.
                sSQL += " SELECT s.pcode, s.scode, s.qty AS in_qty, 0 AS out_qty, s.dealdate, ";
                sSQL += " s.price, ";
                sSQL += " s.price AS cost_amt, ";
                sSQL += " s.remarks, '재고조정入' as comp_alias, 0 As inoutDiv";

                // Adjustment-in rows get sect 2 unless buttonIndex is 2, which selects
                // data_created instead.
                if (buttonIndex == 2)
                    sSQL += ", s.data_created";
                else
                    sSQL += ", 2 AS sect";

                sSQL += " FROM stock_edit as s";
                sSQL += " INNER JOIN product_m as p on (s.pcode = p.code)";
                // The same office-director restriction as purchases, keyed on the adjustment's
                // ocode.
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    sSQL += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                }
                // Product category and group joins repeat those of the other branches, so this
                // part filters products the same way.
                if (fbProduct.Text == string.Empty)
                {
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                    }
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sSQL += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sSQL += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                }

                // Adjustments filter on their own dealdate, ocode and scode, with no customer
                // condition.
                sSQL += " WHERE s.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
                if (cmbOffice.SelectedIndex > 0)
                {
                    sSQL += " AND s.ocode = " + cmbOffice.SelectedValue.ToString();
                }
                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    sSQL += " AND s.scode = " + cmbStoreHouses.SelectedValue.ToString();
                }
                // Product code, name and category filters repeat those of the other branches.
                sSQL += " AND p.stock_mng_yn = true";          //재고관리하는 상품으로 검색

                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sSQL += " AND s.pcode = " + fbProduct.Code;
                }
                else
                {
                    if (fbProduct.Text != string.Empty)
                    {
                        sSQL += " AND p.name LIKE '" + fbProduct.Text?.Replace("'", "''") + "'";
                    }
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        sSQL += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                    }
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sSQL += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sSQL += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                }
                // Only positive adjustments count as inbound; negative ones are picked up by the
                // adjustment-out branch, and qty 0 rows appear in neither.
                sSQL += " AND s.qty > 0";
            }



            //출고내역
            if (cmbInOutView.SelectedIndex != 1)
            {
                sSQL += " UNION ALL";
                // Sale branch: every sale_d line is outbound, with the sale line's own price as
                // price.
                sSQL += " SELECT s.pcode, s.scode, 0 AS in_qty, s.qty AS out_qty, m.dealdate, s.price ";
                // m_sCalcCol holds the line's total cost, and -1 falls back to the sale price.
                // Otherwise cost 5000 with qty 10 gives 500 per unit, and qty 0 divides by 1,
                // giving 5000.
                sSQL += ", IF(s." + m_sCalcCol + " = -1, s.price, s." + m_sCalcCol + "/IF(s.qty = 0, 1, s.qty)) AS cost_amt"; // 원가 수량 나눠서 계산
                // inoutDiv 1 marks the row as outbound for the caller.
                sSQL += ", s.remarks, c.comp_alias , 1 As inoutDiv";

                if (buttonIndex == 2)
                    sSQL += ", m.data_created";
                else
                    sSQL += ", 3 AS sect";

                sSQL += " FROM sale_m as m";
                sSQL += " INNER JOIN sale_d as s on (m.midx = s.midx)";
                sSQL += " INNER JOIN product_m as p on (s.pcode = p.code)";
                sSQL += " INNER JOIN customers as c on (m.ccode = c.code)";
                // The same office-director restriction as purchases, keyed on the sale header's
                // ocode.
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    sSQL += " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                }
                // Customer category joins mirror the purchase branch and pair with the filters
                // below.
                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    sSQL += " INNER JOIN customer_category as cc on (c.cust_cate_code = cc.code)";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    sSQL += " INNER JOIN customer_category2 as cc2 on (c.cust_cate2_code = cc2.code)";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    sSQL += " INNER JOIN customer_category3 as cc3 on (c.cust_cate3_code = cc3.code)";
                }
                if (fbProduct.Text == string.Empty)
                {
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                    }
                }

                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sSQL += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sSQL += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                }

                // Sale rows use the sale header's dealdate and the same inclusive range as
                // purchases.
                sSQL += " WHERE m.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";

                // This branch filters only on the single customer Code; the multi-selection text
                // is not applied to sales.
                if (fbCustomersBuy.Code != string.Empty)
                {
                    sSQL += " AND m.ccode = " + fbCustomersBuy.Code;
                }
                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    sSQL += " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();
                }
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    sSQL += " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue?.ToString();
                }
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    sSQL += " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue?.ToString();
                }
                if (cmbOffice.SelectedIndex > 0)
                {
                    sSQL += " AND m.ocode = " + cmbOffice.SelectedValue?.ToString();
                }
                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    sSQL += " AND s.scode = " + cmbStoreHouses.SelectedValue?.ToString();
                }
                // Product code, name and category filters repeat those of the purchase branch.
                sSQL += " AND p.stock_mng_yn = true";          //재고관리하는 상품으로 검색

                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sSQL += " AND s.pcode = " + fbProduct.Code;
                }
                else
                {
                    if (fbProduct.Text != string.Empty)
                    {
                        sSQL += " AND p.name LIKE '" + fbProduct.Text?.Replace("'", "''") + "'";
                    }
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        sSQL += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                    }
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sSQL += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sSQL += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                }
                // Move-out, adjustment-out and set-sale parts need no customer, so they are
                // included only when no customer code is chosen.
                if (fbCustomersBuy.Code == string.Empty)
                {
                    //창고이동出
                    sSQL += " UNION ALL";
                    // Move-out rows count the sending storehouse scode_o as the row's storehouse.
                    sSQL += " SELECT s.pcode, s.scode_o AS scode, 0 AS in_qty, s.qty AS out_qty, s.dealdate, ";
                    // As with move-in, the m_sCalcCol_Stock column supplies both price and cost.
                    sSQL += " s." + m_sCalcCol_Stock + " AS price, ";
                    sSQL += " s." + m_sCalcCol_Stock + " AS cost_amt, ";
                    sSQL += " s.remarks, ";
                    // With the production add-on, the label wording depends on movetype, as in the
                    // move-in branch, but names the receiving storehouse.
                    if (GVar.ConfigDB.AddonJejoPro)
                    {
                        sSQL += " CASE s.movetype WHEN 0 THEN concat(concat('창고이동出 (',sh.name),'入)') ELSE concat(concat('창고이동出[생산불출] (',sh.name),'入)') END as comp_alias, ";
                    }
                    else
                    {
                        sSQL += " concat(concat('창고이동出 (',sh.name),'入)') as comp_alias, ";
                    }
                    sSQL += " 1 As inoutDiv";

                    if (buttonIndex == 2)
                        sSQL += ", s.data_created";
                    else
                        sSQL += ", 4 AS sect";

                    // sh joins on the receiving storehouse scode_i, so the out-side label names
                    // where the goods went.
                    sSQL += " FROM stock_move as s";
                    sSQL += " INNER JOIN product_m as p on (s.pcode = p.code)";
                    sSQL += " INNER JOIN storehouses as sh on (s.scode_i = sh.code)";            //이동후 창고명
                    
                    // Product category and group joins repeat those of the move-in branch.
                    if (fbProduct.Text == string.Empty)
                    {
                        if (cmbProductCategory.SelectedIndex > 0)
                        {
                            sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                        }
                    }
                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQL += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                    }
                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQL += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                    }

                    sSQL += " WHERE s.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";

                    // The same WMS rule as move-in, so a move excluded there is excluded here too
                    // and never counts on just one side.
                    if (GVar.ConfigDB.AddonWms)
                    {
                        sSQL += " AND CONCAT(s.ocode_o, s.scode_o) <> CONCAT(s.ocode_i, s.scode_i)";
                    }

                    // Outbound moves filter on the sending office and storehouse, so a move
                    // between two filtered storehouses shows as out on one and in on the other.
                    if (cmbOffice.SelectedIndex > 0)
                    {
                        sSQL += " AND s.ocode_o = " + cmbOffice.SelectedValue.ToString();
                    }
                    if (cmbStoreHouses.SelectedIndex > 0)
                    {
                        sSQL += " AND s.scode_o = " + cmbStoreHouses.SelectedValue.ToString();
                    }
                    sSQL += " AND p.stock_mng_yn = true";          //재고관리하는 상품으로 검색

                    // Product code, name and category filters repeat those of the move-in branch.
                    if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    {
                        sSQL += " AND s.pcode = " + fbProduct.Code;
                    }
                    else
                    {
                        if (fbProduct.Text != string.Empty)
                        {
                            sSQL += " AND p.name LIKE '" + fbProduct.Text?.Replace("'", "''") + "'";
                        }
                        if (cmbProductCategory.SelectedIndex > 0)
                        {
                            sSQL += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                        }
                    }
                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQL += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                    }
                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQL += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                    }

                    //재고조정出
                    sSQL += " UNION ALL";
                    // Adjustment-out quantities are stored negative, and multiplying by -1 turns
                    // qty -3 into out_qty 3, so out quantities stay positive in every branch.
                    sSQL += " SELECT s.pcode, s.scode, 0 AS in_qty, s.qty*-1 AS out_qty, s.dealdate, ";
                    // Unlike adjustment-in, price and cost here come from the m_sCalcCol_Stock
                    // column rather than stock_edit.price.
                    sSQL += " s." + m_sCalcCol_Stock + " AS price, ";
                    sSQL += " s." + m_sCalcCol_Stock + " AS cost_amt, ";
                    sSQL += " s.remarks, '재고조정出' as comp_alias, 1 As inoutDiv";

                    if (buttonIndex == 2)
                        sSQL += ", s.data_created";
                    else
                        sSQL += ", 5 AS sect";

                    sSQL += " FROM stock_edit as s";
                    sSQL += " INNER JOIN product_m as p on (s.pcode = p.code)";
                    // The same office-director restriction as adjustment-in.
                    if (GVar.ConfigDB.AddonOfficesDirector)
                    {
                        sSQL += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                    }
                    // Product category and group joins repeat those of the adjustment-in branch.
                    if (fbProduct.Text == string.Empty)
                    {
                        if (cmbProductCategory.SelectedIndex > 0)
                        {
                            sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                        }
                    }
                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQL += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                    }
                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQL += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                    }

                    // Date, office and storehouse filters match the adjustment-in branch.
                    sSQL += " WHERE s.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
                    if (cmbOffice.SelectedIndex > 0)
                    {
                        sSQL += " AND s.ocode = " + cmbOffice.SelectedValue.ToString();
                    }
                    if (cmbStoreHouses.SelectedIndex > 0)
                    {
                        sSQL += " AND s.scode = " + cmbStoreHouses.SelectedValue.ToString();
                    }
                    sSQL += " AND p.stock_mng_yn = true";          //재고관리하는 상품으로 검색

                    // Product code, name and category filters repeat those of the adjustment-in
                    // branch.
                    if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    {
                        sSQL += " AND s.pcode = " + fbProduct.Code;
                    }
                    else
                    {
                        if (fbProduct.Text != string.Empty)
                        {
                            sSQL += " AND p.name LIKE '" + fbProduct.Text?.Replace("'", "''") + "'";
                        }
                        if (cmbProductCategory.SelectedIndex > 0)
                        {
                            sSQL += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                        }
                    }
                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQL += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                    }
                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQL += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                    }
                    // Pairs with the qty > 0 condition of adjustment-in, so each adjustment row
                    // lands in exactly one of the two branches.
                    sSQL += " AND s.qty < 0";

                    //set상품 출고시 재고 차감을 위한 내용
                    sSQL += " UNION ALL";
                    // Set-sale rows: sale lines whose product is flagged as a set, emitted as
                    // outbound in addition to the general sale branch. Here the cost column is
                    // used as stored, without dividing by quantity, with -1 again falling back to
                    // price.
                    sSQL += " SELECT s.pcode, s.scode, 0 AS in_qty, s.qty AS out_qty, m.dealdate, s.price, ";
                    sSQL += " IF(s." + m_sCalcCol + " = -1, s.price, s." + m_sCalcCol + ") AS cost_amt,";
                    sSQL += " s.remarks, c.comp_alias as comp_alias, 1 As inoutDiv";

                    if (buttonIndex == 2)
                        sSQL += ", m.data_created";
                    else
                        sSQL += ", 6 AS sect";

                    // Joins mirror the sale branch, but no customer category joins are added here.
                    sSQL += " FROM sale_m as m";
                    sSQL += " INNER JOIN sale_d as s on (m.midx = s.midx)";
                    sSQL += " INNER JOIN product_m as p on (s.pcode = p.code)";
                    sSQL += " INNER JOIN customers as c on (m.ccode = c.code)";
                    if (GVar.ConfigDB.AddonOfficesDirector)
                    {
                        sSQL += " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                    }
                    if (fbProduct.Text == string.Empty)
                    {
                        if (cmbProductCategory.SelectedIndex > 0)
                        {
                            sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                        }
                    }

                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQL += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                    }
                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQL += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                    }

                    sSQL += " WHERE m.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";
                    // Restricts this part to products flagged set_yn = 1.
                    sSQL += " AND p.set_yn = 1";

                    if (cmbOffice.SelectedIndex > 0)
                    {
                        sSQL += " AND m.ocode = " + cmbOffice.SelectedValue.ToString();
                    }
                    if (cmbStoreHouses.SelectedIndex > 0)
                    {
                        sSQL += " AND s.scode = " + cmbStoreHouses.SelectedValue.ToString();
                    }
                    sSQL += " AND p.stock_mng_yn = true";          //재고관리하는 상품으로 검색

                    // Filters on p.code, which equals s.pcode through the join, so the selected
                    // product must be the set itself.
                    if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    {
                        sSQL += " AND p.code = " + fbProduct.Code;
                    }
                    else
                    {
                        if (fbProduct.Text != string.Empty)
                        {
                            sSQL += " AND p.name LIKE '" + fbProduct.Text?.Replace("'", "''") + "'";
                        }
                        if (cmbProductCategory.SelectedIndex > 0)
                        {
                            sSQL += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                        }
                    }
                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQL += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                    }
                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQL += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                    }
                    
                    // Set components: one row per sale_d_set entry linked to its sale line by midx
                    // and seq.
                    sSQL += " UNION ALL";
                    // Product code and out quantity come from the component (ds), while
                    // storehouse, price and cost come from the parent sale line.
                    sSQL += " SELECT ds.pcode, s.scode, 0 AS in_qty, ds.qty AS out_qty, m.dealdate, s.price, ";
                    sSQL += " IF(s." + m_sCalcCol + " = -1, s.price, s." + m_sCalcCol + ") AS cost_amt, ";
                    // The label shows the parent line's pname and sold quantity, so a component
                    // row can be traced to the set sale it belongs to.
                    sSQL += " s.remarks, CONCAT('세트: ', s.pname, ' (', s.qty, ')') as comp_alias, 1 As inoutDiv";
                    
                    // Component rows get sect 1 unless buttonIndex is 2.
                    if (buttonIndex == 2)
                        sSQL += ", m.data_created";
                    else
                        sSQL += ", 1 AS sect";

                    sSQL += " FROM sale_m as m";
                    sSQL += " INNER JOIN sale_d as s on (m.midx = s.midx)";
                    // INNER JOIN keeps only sale lines that have component rows.
                    sSQL += " INNER JOIN sale_d_set as ds on (s.midx = ds.midx AND s.seq = ds.seq)";
                    // p is joined on the parent s.pcode, so every product filter in this part
                    // tests the set product, not the component.
                    sSQL += " INNER JOIN product_m as p on (s.pcode = p.code)";
                    sSQL += " INNER JOIN customers as c on (m.ccode = c.code)";
                    if (GVar.ConfigDB.AddonOfficesDirector)
                    {
                        sSQL += " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                    }
                    if (fbProduct.Text == string.Empty)
                    {
                        if (cmbProductCategory.SelectedIndex > 0)
                        {
                            sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                        }
                    }

                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQL += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                    }
                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQL += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                    }

                    // Date, office and storehouse filters use the parent sale header and line.
                    sSQL += " WHERE m.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";

                    if (cmbOffice.SelectedIndex > 0)
                    {
                        sSQL += " AND m.ocode = " + cmbOffice.SelectedValue.ToString();
                    }
                    if (cmbStoreHouses.SelectedIndex > 0)
                    {
                        sSQL += " AND s.scode = " + cmbStoreHouses.SelectedValue.ToString();
                    }
                    sSQL += " AND p.stock_mng_yn = true";          //재고관리하는 상품으로 검색

                    // Filters on the parent set's code, so the component rows returned are those
                    // of the selected set.
                    if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    {
                        sSQL += " AND p.code = " + fbProduct.Code;
                    }
                    else
                    {
                        if (fbProduct.Text != string.Empty)
                        {
                            sSQL += " AND p.name LIKE '" + fbProduct.Text?.Replace("'", "''") + "'";
                        }
                        if (cmbProductCategory.SelectedIndex > 0)
                        {
                            sSQL += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                        }
                    }
                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQL += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                    }
                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQL += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                    }
                }
            }
            // Closes the derived table as alias a and joins each movement row to the caller's
            // product row on pcode, so every movement row must carry a pcode present in p.
            sSQL += " ) as a on (a.pcode = p.code)";

            // The result is only a fragment, so nothing is executed here; the caller builds and
            // runs the full query.
            return sSQL;
        }
    }
}
