/*
 * Builds and runs one grouped SQL summary of slip detail lines, binds the result to dataGrid9 and
 * adds subtotal rows. Refresh_Sheet9 takes the caller's WHERE text and wraps it in a FROM clause
 * whose optional joins follow the filter combo boxes. It then picks the SELECT, GROUP BY and ORDER
 * BY parts from cmbSumType8 and cmbOrderBy8. Three things are each tested twice, and each pair
 * must stay in step: the buy price condition, the opening brackets against the optional joins, and
 * the selected columns against the grouped ones. The result lands in the shared m_dtTable field,
 * and its summed columns are renamed to the names the grid and the subtotal step use.
 */
using MjLib;
using MjWpfForms;
using MjWpfForms.ZipCode;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using MjWpfControls;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// BuySaleTypeReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BuySaleTypeReportUC : MdiChildCommon
    {
        /// <summary>
        /// sWHERE is appended as-is between the joins and GROUP BY, so it must be empty or a whole
        /// WHERE clause with its keyword. It may use the aliases s, sd, c, p, pd, pcat3, pcat2, pc,
        /// pmk and sh. The aliases pc2, pc3, pm, cc1, cc2, cc3 and pl exist only when their combo
        /// box adds that join.
        /// </summary>
        void Refresh_Sheet9(string sWHERE)
        {
            string sQuery = string.Empty;
            string sQuery_From = string.Empty;
            string sOrderBy = string.Empty;
            string sQuery_Select = string.Empty;
            // Extra customer columns, used only in the per-customer modes when the web-link addon
            // is on. This string holds the aliased select list, and the Groupby string below holds
            // the same columns unaliased for GROUP BY.
            string sQuery_Select_CompInfo = string.Empty;
            string sQuery_Select_CompInfo_Groupby = string.Empty;
            // Holds one opening parenthesis per optional join. Each optional join below ends with
            // "))", and its second ")" closes one of these.
            string sBracket = string.Empty;


            // Shows the buy price column only for sales slips, for a user allowed to see buy
            // prices, and in any summary mode except index 2. The same test later decides whether
            // pd.buyprice is selected and grouped, so all three copies must change together.
            if (GVar.Auth.IsShowBuyPrice && cmbSumType8.SelectedIndex != 2 && GMod.ConvertToInt(cmbSlipType.SelectedValue) == (int)E_SaleType.SALE)
            {
                dataGrid9.SetColumnHidden("buyprice", false);
            }
            else
            {
                dataGrid9.SetColumnHidden("buyprice", true);
            }


            // Index 0 of each combo means no filter. These seven tests must match the seven
            // optional joins below one for one, because an extra or missing "(" leaves the FROM
            // clause unbalanced and the query fails.
            if (cmbProductGroup1.SelectedIndex > 0)     // 상품군 선택
            {
                sBracket += "(";
            }
            if (cmbProductGroup2.SelectedIndex > 0)     // 상품군 선택
            {
                sBracket += "(";
            }
            if (cmbProductMaker.SelectedIndex > 0)      // 메이커 선택
            {
                sBracket += "(";
            }
            if (cmbCustomerCategory.SelectedIndex > 0)      // 업태 선택
            {
                sBracket += "(";
            }
            if (cmbCustomerCategory2.SelectedIndex > 0)      // 업종 선택
            {
                sBracket += "(";
            }
            if (cmbCustomerCategory3.SelectedIndex > 0)      // 그룹 선택
            {
                sBracket += "(";
            }
            if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
            {
                sBracket += "(";
            }

            

            

            // Created before the query is built. Every later path closes it once: in the failure
            // catch, in the zero-row branch, or at the end of the non-empty branch.
            WaitDialog waitdlg = new WaitDialog(this.Owner, Properties.Resources.Str04546);

            // sub
            sQuery_From = " FROM " + sBracket + "(((((((((" + m_TableName_M + " AS s";
            // Each of the nine fixed joins ends with one ")" beyond its ON clause, closing one of
            // the nine "(" opened before the master table. The pd join has no ON parentheses, so
            // its single ")" does the same job.
            sQuery_From = sQuery_From + " INNER JOIN " + m_TableName_D + " AS sd on (s.midx = sd.midx))";
            sQuery_From += " INNER JOIN customers AS c on (s.ccode = c.code))";
            sQuery_From += " INNER JOIN product_m AS p on (sd.pcode = p.code))";
            sQuery_From += " INNER JOIN product_d AS pd on p.code = pd.pcode AND pd.ocode = s.ocode)";
            sQuery_From += " INNER JOIN product_category AS pcat3 on (p.prod_cate_code = pcat3.code))";
            sQuery_From += " INNER JOIN product_category AS pcat2 on (pcat3.parent_code = pcat2.code))";
            sQuery_From += " INNER JOIN product_category AS pc on (pcat2.parent_code = pc.code))";
            sQuery_From += " INNER JOIN product_maker as pmk on (p.maker_code = pmk.code))";
            sQuery_From += " INNER JOIN storehouses AS sh ON (sd.scode = sh.code))";

            // This join adds no extra ")" and so takes no bracket. It keeps only slips whose
            // office is linked under the login user's office in office_x_office.
            if (GVar.ConfigDB.AddonOfficesDirector == true)
            {
                sQuery_From += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
            }

            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sQuery_From += " INNER JOIN product_category2 AS pc2 on (p.prod_cate_code2 = pc2.code))";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sQuery_From += " INNER JOIN product_category3 AS pc3 on (p.prod_cate_code3 = pc3.code))";
            }
            if (cmbProductMaker.SelectedIndex > 0)
            {
                sQuery_From += " INNER JOIN product_maker AS pm on (p.maker_code = pm.code))";
            }
            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                sQuery_From += " INNER JOIN customer_category AS cc1 on (c.cust_cate_code = cc1.code))";
            }
            if (cmbCustomerCategory2.SelectedIndex > 0)
            {
                sQuery_From += " INNER JOIN customer_category2 AS cc2 on (c.cust_cate2_code = cc2.code))";
            }
            if (cmbCustomerCategory3.SelectedIndex > 0)
            {
                sQuery_From += " INNER JOIN customer_category3 AS cc3 on (c.cust_cate3_code = cc3.code))";
            }
            if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
            {
                // The LEFT JOIN keeps lines whose product has no load-place row. pl.scode is
                // matched to the chosen storehouse code, or to each line's own sd.scode when
                // cmbStoreHouses is at index 0.
                sQuery_From += " LEFT JOIN product_loadplace AS pl ON (pd.pcode = pl.pcode AND pd.ocode = pl.ocode AND pl.scode = " + (cmbStoreHouses.SelectedIndex > 0 ? cmbStoreHouses.SelectedValue.ToString() : "sd.scode") + "))";
            }
            
            // sQuery_From is added to sQuery only after the SELECT list is complete, and the GROUP
            // BY text follows it.
            sQuery_From += sWHERE;

            // Index 2 has no case, so sQuery_Select stays empty, the result has one row per top
            // category, and the comp_name column keeps whatever visibility it had before.
            switch (cmbSumType8.SelectedIndex)
            {
                case 0:     // 거래품목별
                    sQuery_Select = ", p.code, p.code1, p.code2, p.pce_bcode1, p.name, p.norm";
                    sQuery_Select += ", p.set_yn";
                    dataGrid9.SetColumnHidden("comp_name", true);
                    break;


                case 1:     // 거래처별
                    // Groups by customer code, alias and name.
                    sQuery_Select = ", s.ccode, c.comp_alias, c.comp_name";
                    dataGrid9.SetColumnHidden("comp_name", false);
                    if (GVar.ConfigDB.AddonWeblink == true)
                    {
                        // These aliases are the column names the grid sees. The group-by string
                        // lists the same sixteen columns unaliased, so a column added or removed
                        // in one list must be added or removed in the other.
                        sQuery_Select_CompInfo = ", c.user_define9 as userdefine9, c.user_define10 as userdefine10";
                        sQuery_Select_CompInfo += ", c.user_define11 as userdefine11, c.user_define12 as userdefine12";
                        sQuery_Select_CompInfo += ", c.user_define13 as userdefine13, c.user_define14 as userdefine14";
                        sQuery_Select_CompInfo += ", c.user_define15 as userdefine15, c.user_define16 as userdefine16";
                        sQuery_Select_CompInfo += ", c.wlcharge_code1 as wlcharge_name1, c.wlcharge_code2 as wlcharge_name2";
                        sQuery_Select_CompInfo += ", c.wlcharge_code3 as wlcharge_name3, c.wlcharge_code4 as wlcharge_name4";
                        sQuery_Select_CompInfo += ", c.wlcharge_code5 as wlcharge_name5, c.wlcharge_code6 as wlcharge_name6";
                        sQuery_Select_CompInfo += ", c.wlcharge_code7 as wlcharge_name7, c.wlcharge_code8 as wlcharge_name8";
                        sQuery_Select_CompInfo_Groupby = ", c.user_define9, c.user_define10, c.user_define11, c.user_define12";
                        sQuery_Select_CompInfo_Groupby += ", c.user_define13, c.user_define14, c.user_define15, c.user_define16";
                        sQuery_Select_CompInfo_Groupby += ", c.wlcharge_code1, c.wlcharge_code2, c.wlcharge_code3, c.wlcharge_code4";
                        sQuery_Select_CompInfo_Groupby += ", c.wlcharge_code5, c.wlcharge_code6, c.wlcharge_code7, c.wlcharge_code8";
                    }
                    break;


                case 3:     // 월별
                    // Reduces the deal date to year and month text, so all lines of one month
                    // share a group. The alias is stripped again when the GROUP BY is built.
                    sQuery_Select = ", DATE_FORMAT(s.dealdate, '%Y-%m') AS dealdate";
                    dataGrid9.SetColumnHidden("comp_name", true);
                    break;


                case 4:     // 회사별
                    // Combines product and customer columns, so there is one row per product per
                    // customer within a category.
                    sQuery_Select = ", p.code, p.code1, p.code2, p.pce_bcode1, p.name, p.norm, s.ccode, c.comp_alias, c.comp_name";
                    sQuery_Select += ", p.set_yn";
                    sQuery_Select += ", p.color_code , p.color_name";
                    dataGrid9.SetColumnHidden("comp_name", false);

                    if (GVar.ConfigDB.AddonWeblink == true)
                    {
                        sQuery_Select_CompInfo = ", c.user_define9 as userdefine9, c.user_define10 as userdefine10";
                        sQuery_Select_CompInfo += ", c.user_define11 as userdefine11, c.user_define12 as userdefine12";
                        sQuery_Select_CompInfo += ", c.user_define13 as userdefine13, c.user_define14 as userdefine14";
                        sQuery_Select_CompInfo += ", c.user_define15 as userdefine15, c.user_define16 as userdefine16";
                        sQuery_Select_CompInfo += ", c.wlcharge_code1 as wlcharge_name1, c.wlcharge_code2 as wlcharge_name2";
                        sQuery_Select_CompInfo += ", c.wlcharge_code3 as wlcharge_name3, c.wlcharge_code4 as wlcharge_name4";
                        sQuery_Select_CompInfo += ", c.wlcharge_code5 as wlcharge_name5, c.wlcharge_code6 as wlcharge_name6";
                        sQuery_Select_CompInfo += ", c.wlcharge_code7 as wlcharge_name7, c.wlcharge_code8 as wlcharge_name8";

                        sQuery_Select_CompInfo_Groupby = ", c.user_define9, c.user_define10, c.user_define11, c.user_define12";
                        sQuery_Select_CompInfo_Groupby += ", c.user_define13, c.user_define14, c.user_define15, c.user_define16";
                        sQuery_Select_CompInfo_Groupby += ", c.wlcharge_code1, c.wlcharge_code2, c.wlcharge_code3, c.wlcharge_code4";
                        sQuery_Select_CompInfo_Groupby += ", c.wlcharge_code5, c.wlcharge_code6, c.wlcharge_code7, c.wlcharge_code8";
                    }
                    break;
            }

            // Index 0 sorts by category name then code, and index 1 by pc.code2, which is selected
            // as fullpath. Mode 4 adds the product codes and the customer name as tie-breakers.
            // Any other index leaves sOrderBy empty, and rows come back in whatever order the
            // database returns.
            if (cmbOrderBy8.SelectedIndex == 0)
            {
                if (cmbSumType8.SelectedIndex == 4)
                {
                    sOrderBy = " ORDER BY pc.name, pc.code, p.code1, p.code2, c.comp_name";
                }
                else
                {
                    sOrderBy = " ORDER BY pc.name, pc.code";
                }
            }
            else if (cmbOrderBy8.SelectedIndex == 1)
            {
                if (cmbSumType8.SelectedIndex == 4)
                {
                    sOrderBy = " ORDER BY pc.code2, p.code1, p.code2, c.comp_name";
                }
                else
                {
                    sOrderBy = " ORDER BY pc.code, pc.code2";
                }
            }

            // Every mode starts with the top category code and name. In modes 0 and 1 the subtotal
            // step uses them as group key and label.
            sQuery = " SELECT pc.code AS prod_cate_code, pc.name as prod_cate_name" + sQuery_Select + sQuery_Select_CompInfo + ", pc.code2 as fullpath";
            if (cmbSumType8.SelectedIndex != 2)
            {
                sQuery += ", p.color_code as color , p.color_name";
            }
            // Mode 2 has no product columns, so a fixed text fills the name column.
            if (cmbSumType8.SelectedIndex == 2)
            {
                sQuery += ", '전체' AS name";
            }

            // The sums carry a sum_ prefix and are renamed after loading to the plain names used
            // by the grid columns and the subtotal field list.
            sQuery += ", SUM(sd.qty) AS sum_qty, SUM(sd.dc) AS sum_dc, SUM(sd.vat) AS sum_vat, SUM(sup_amt) AS sum_sup_amt, SUM(tot_amt) AS sum_tot_amt";
            // These per-product columns appear in every mode except index 2, and each is also
            // listed in the GROUP BY of modes 0, 1, 3 and 4.
            if (cmbSumType8.SelectedIndex != 2)
            {
                if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                {
                    sQuery += ", pl.loadplace";
                }
                else
                {
                    sQuery += ", pd.loadplace";
                }
                    
                sQuery += ", pmk.name AS maker_name";
                sQuery += ", pd.saleprice";
                sQuery += ", p.packqty, p.bowlpackqty";
            }

            if (GVar.Auth.IsShowBuyPrice && cmbSumType8.SelectedIndex != 2 && GMod.ConvertToInt(cmbSlipType.SelectedValue) == (int)E_SaleType.SALE)
            {
                sQuery += ", pd.buyprice";
            }

            // With boxes in use, box and piece counts come from the stored per-line values. When
            // chkBoxManualYn is checked they are instead split from qty by the product's pack
            // sizes.
            if (GVar.IsBoxUse == true)
            {
                if (chkBoxManualYn.IsChecked == false)
                {
                    sQuery += ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) AS pce_qty";
                }
                else
                {
                    // The all-products total (index 2) spans several pack sizes, so there the split is done per line and then summed.
                    sQuery += cmbSumType8.SelectedIndex == 2 ? ", SUM(sd.qty DIV p.packqty) as box_qty" : ", SUM(sd.qty) DIV p.packqty as box_qty";
                    // Example with qty 30, packqty 12 and bowlpackqty 4: box_qty is 30 DIV 12 = 2
                    // and the remainder is 6. 6 DIV 4 = 1 bowl takes 4 of it, so pce_qty is 2. In
                    // MySQL a zero pack size makes DIV and MOD return NULL.
                    if (GVar.IsBowlUse == true)
                    {
                        sQuery += cmbSumType8.SelectedIndex == 2 ? ", SUM(MOD(sd.qty,p.packqty) - (MOD(sd.qty,p.packqty) DIV p.bowlpackqty) * p.bowlpackqty) AS pce_qty" : ", MOD(SUM(sd.qty),p.packqty) - (MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty) * p.bowlpackqty AS pce_qty";
                    }
                    else
                    {
                        // Without bowls the piece count is the whole remainder, so qty 30 with
                        // packqty 12 gives 6.
                        sQuery += cmbSumType8.SelectedIndex == 2 ? ", SUM(MOD(sd.qty, p.packqty)) AS pce_qty" : ", MOD(SUM(sd.qty), p.packqty) AS pce_qty";
                    }
                }
               
            }

            if (cmbSumType8.SelectedIndex == 0 || cmbSumType8.SelectedIndex == 4)
            {
                // For product code 1 the line's own unit is shown. For any other product the
                // expression yields p.unit whenever both units are non-null. The same expression
                // is repeated in the GROUP BY, and the two copies must change together.
                sQuery += ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <>  p.unit, p.unit, sd.unit_det)) AS unit";
            }

            sQuery += sQuery_From;


            if (cmbSumType8.SelectedIndex == 0 || cmbSumType8.SelectedIndex == 1 || cmbSumType8.SelectedIndex == 3)
            {
                // Removing "AS dealdate" turns the month select item into a plain expression that
                // GROUP BY accepts; the other modes contain no such alias, so Replace leaves them
                // unchanged. Grouping also by color, load place, maker, sale price and pack sizes
                // splits one customer or month into several rows when its products differ in these
                // columns.
                sQuery += " GROUP BY pc.code, pc.name" + sQuery_Select.Replace("AS dealdate", "") + ", pc.code2";
                sQuery += " , p.color_code, p.color_name" + (cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty) ? " , pd.loadplace" : " , pl.loadplace") + " , pmk.name , pd.saleprice, p.packqty, p.bowlpackqty ";
                sQuery += sQuery_Select_CompInfo_Groupby;
            }
            else if (cmbSumType8.SelectedIndex == 4)
            {
                // Mode 4 groups by the same per-product columns, plus pd.buyprice whenever that
                // column was selected.
                sQuery += " GROUP BY pc.code, pc.name" + sQuery_Select.Replace("AS dealdate", "") + ", pc.code2";
                if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                {
                    sQuery += ", pl.loadplace";
                }
                else
                {
                    sQuery += ", pd.loadplace";
                }
                if (GVar.Auth.IsShowBuyPrice && cmbSumType8.SelectedIndex != 2 && GMod.ConvertToInt(cmbSlipType.SelectedValue) == (int)E_SaleType.SALE)
                {
                    sQuery += ", pd.buyprice";
                }
                sQuery += ", p.color_code, p.color_name";
                sQuery += ", pmk.name";
                sQuery += ", pd.saleprice";
                sQuery += ", p.packqty, p.bowlpackqty";
                sQuery += sQuery_Select_CompInfo_Groupby;
            }
            else
            {
                // Mode 2 groups only by top category, giving one total row per category.
                sQuery += " GROUP BY pc.code, pc.name, pc.code2";
            }

            // Appends the line product code and the unit expression to whichever GROUP BY was
            // built above. This happens only in modes 0 and 4, matching where the unit column was
            // selected.
            if (cmbSumType8.SelectedIndex == 0 || cmbSumType8.SelectedIndex == 4)
            {
                sQuery += ", sd.pcode";
                sQuery += ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det))";
            }

            sQuery += sOrderBy;
            try
            {
                // Replaces the shared m_dtTable. The renames let the grid and the subtotal step
                // find qty, dc, vat, sup_amt and tot_amt.
                m_dtTable = GVar.Db.GetDataTable(sQuery);
                m_dtTable.Columns["sum_qty"].ColumnName = "qty";
                m_dtTable.Columns["sum_dc"].ColumnName = "dc";
                m_dtTable.Columns["sum_vat"].ColumnName = "vat";
                m_dtTable.Columns["sum_sup_amt"].ColumnName = "sup_amt";
                m_dtTable.Columns["sum_tot_amt"].ColumnName = "tot_amt";
            }
            catch (Exception ex)
            {
                // The method stops before binding, so dataGrid9 still shows its previous rows.
                waitdlg.Close();
                GMod.ExceptionCommon(ex, true);
                return;
            }

            // An empty result is still bound below, which clears the grid. The dialog is closed
            // here because the branch that would otherwise close it is skipped.
            if (m_dtTable.Rows.Count == 0)
            {
                waitdlg.Close();
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
            }

            dataGrid9.ItemsSource = m_dtTable;

            if (m_dtTable.Rows.Count > 0)
            {
                // Subtotals group on the category code and use the category name as the
                // description. Mode 4 groups instead on the product code and uses the customer
                // name.
                string sGroupName = "prod_cate_code";
                string sStaticsName = Properties.Resources.Str04549;
                string sDescName = "prod_cate_name";

                if (cmbSumType8.SelectedIndex == 4)
                {
                    sGroupName = "code";
                    sStaticsName = Properties.Resources.Str04941;
                    sDescName = "comp_name";
                }
                string[] mFieldNames;
                // The box and piece columns are totalled only when boxes are in use, which is
                // exactly when the query selected them.
                if (GVar.IsBoxUse == true)
                {
                    mFieldNames = new string[] { "qty", "sup_amt", "vat", "dc", "tot_amt", "pce_qty", "box_qty" };
                }
                else
                {
                    mFieldNames = new string[] { "qty", "sup_amt", "vat", "dc", "tot_amt" };
                }
                

                // Modes 2 and 3 get no subtotal rows.
                if (cmbSumType8.SelectedIndex == 0 || cmbSumType8.SelectedIndex == 1 || cmbSumType8.SelectedIndex == 4)
                {
                    dataGrid9.AddSubTotalRowSingleIndicate(m_dtTable, sGroupName, mFieldNames, sStaticsName, sDescName);
                }
                waitdlg.Close();
                FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC);
            }
        }
    }
}
