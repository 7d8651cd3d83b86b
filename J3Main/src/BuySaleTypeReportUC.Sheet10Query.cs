/*
 * Builds and runs one aggregated sales query for the category summary sheet, then binds the result
 * to dataGrid10. Refresh_Sheet10 assembles the statement in pieces: a FROM clause whose nested
 * parentheses must balance the joins, the caller's WHERE text, select and group-by fragments
 * chosen by cmbSumType9, and an optional ORDER BY from cmbOrderBy9. Several combo selections
 * decide both which tables are joined and which columns exist, so the select list, the group-by
 * list and the later grid calls have to stay in step. The result is stored in the shared m_dtTable
 * field, and its summed columns are renamed before subtotal rows are requested.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;

namespace J3Main
{
    public partial class BuySaleTypeReportUC : MdiChildCommon
    {
        #region J3Sheet10 - Refresh_Sheet10

        /// <summary>
        /// J3Sheet10 Sheet Refresh
        /// </summary>
        /// <param name="sWHERE">WHERE 절</param>
        private void Refresh_Sheet10(string sWHERE)
        {
            string sSELECT = string.Empty; // SELECT 절
            string sFROM = string.Empty; // FROM 절
            string sORDER = string.Empty; // ORDER BY 절
            // sADDCOL holds columns that carry aliases, so it is kept apart from sADD_SELECT; the
            // same columns without aliases go into sADD_GROUPBY.
            string sADDCOL = string.Empty; // 추가 컬럼 (웹멀티링크사용시 추가 user_define 컬럼)
            // sADD_SELECT is later reused as a group-by list, so it may only hold plain column
            // expressions; the one alias it may carry is the exact text "AS dealdate", which is
            // stripped there.
            string sADD_SELECT = string.Empty; // 추가 select 절
            string sADD_GROUPBY = string.Empty; // 추가 group by 절

            // The buy-price column is shown only when the user may see buy prices, the sum type is
            // not the category-only total (index 2) and the slip type value is 11; the select list
            // uses the same test but also leaves the column out in the monthly mode (index 3).
            if (GVar.Auth.IsShowBuyPrice == true && cmbSumType9.SelectedIndex != 2 && GMod.ConvertToInt(cmbSlipType.SelectedValue) == 11)
                dataGrid10.SetColumnHidden("buyprice", false);
            else
                dataGrid10.SetColumnHidden("buyprice", true);

            // Each optional join below closes one extra parenthesis, so one opening parenthesis is
            // prepended here per optional join, under the same conditions. Adding or removing an
            // optional join means changing both places. Example: with product group 1 selected and
            // a load place typed, two are added here, and the two matching joins each end with
            // "))".
            if (cmbProductGroup1.SelectedIndex > 0)
                sFROM = sFROM + "(";
            if (cmbProductGroup2.SelectedIndex > 0)
                sFROM = sFROM + "(";
            if (cmbProductMaker.SelectedIndex > 0)
                sFROM = sFROM + "(";
            if (cmbCustomerCategory.SelectedIndex > 0)
                sFROM = sFROM + "(";
            if (cmbCustomerCategory2.SelectedIndex > 0)
                sFROM = sFROM + "(";
            if (cmbCustomerCategory3.SelectedIndex > 0)
                sFROM = sFROM + "(";
            if (!cmbLoadPlace.Text.ToString().Trim().Equals(String.Empty))
                sFROM = sFROM + "(";

            MjWpfForms.WaitDialog MWD = new WaitDialog(this.Owner, Properties.Resources.Str04546);

            // The eight literal parentheses pair with the eight joins that always follow (sd, c,
            // p, pd, pc, pcm, pmk, sh), each of which ends with one closing parenthesis beyond its
            // ON clause.
            sFROM = " FROM " + sFROM + "((((((((" + m_TableName_M + " AS s";
            sFROM = sFROM + " INNER JOIN " + m_TableName_D + " AS sd on (s.midx = sd.midx))";

            // 거래처
            sFROM = sFROM + " INNER JOIN customers AS c on (s.ccode = c.code))";

            // 품목
            sFROM = sFROM + " INNER JOIN product_m AS p on (sd.pcode = p.code))";
            // Product detail is matched on the slip's office as well as the product code, so price
            // and load place come from the office that issued the slip; a product with no detail
            // row for that office drops out.
            sFROM = sFROM + " INNER JOIN product_d AS pd on p.code = pd.pcode AND pd.ocode = s.ocode)";
            sFROM = sFROM + " INNER JOIN product_category AS pc on (p.prod_cate_code = pc.code))";
            // pcm is the parent of the product's own category; its code and name are the grouping
            // key in every mode.
            sFROM = sFROM + " INNER JOIN product_category AS pcm on (pc.parent_code = pcm.code))";

            sFROM = sFROM + " INNER JOIN product_maker as pmk on (p.maker_code = pmk.code))";
            sFROM = sFROM + " INNER JOIN storehouses AS sh ON (sd.scode = sh.code))";

            // 직영점 모드일때
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // The closing parenthesis of this join only ends its ON clause, so no opening
                // parenthesis is counted for it. The join keeps only slips from offices linked as
                // sub-offices of the login office.
                sFROM = sFROM + " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
            }


            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sFROM = sFROM + " INNER JOIN product_category2 AS pc2 on (p.prod_cate_code2 = pc2.code))";
            }

            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sFROM = sFROM + " INNER JOIN product_category3 AS pc3 on (p.prod_cate_code3 = pc3.code))";
            }

            // 제조사
            if (cmbProductMaker.SelectedIndex > 0)
            {
                // pm joins product_maker a second time on the same key as pmk, so it provides the
                // alias pm without removing any further rows.
                sFROM = sFROM + " INNER JOIN product_maker AS pm on (p.maker_code = pm.code))";
            }

            // 거래처 분류
            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                // Because these customer category joins are inner joins, customers whose category
                // code has no matching row drop out, but only when the combo has a selection.
                sFROM = sFROM + " INNER JOIN customer_category AS cc1 on (c.cust_cate_code = cc1.code))";
            }

            if (cmbCustomerCategory2.SelectedIndex > 0)
            {
                sFROM = sFROM + " INNER JOIN customer_category2 AS cc2 on (c.cust_cate2_code = cc2.code))";
            }

            if (cmbCustomerCategory3.SelectedIndex > 0)
            {
                sFROM = sFROM + " INNER JOIN customer_category3 AS cc3 on (c.cust_cate3_code = cc3.code))";
            }

            if (!cmbLoadPlace.Text.ToString().Trim().Equals(String.Empty))
            {
                // Load places are looked up in the storehouse chosen in cmbStoreHouses, or in each
                // line's own storehouse when none is chosen. The LEFT JOIN keeps lines that have
                // no load place row, and pl.loadplace is then null.
                sFROM = sFROM + " LEFT JOIN product_loadplace AS pl ON (pd.pcode = pl.pcode AND pd.ocode = pl.ocode AND pl.scode = " + (cmbStoreHouses.SelectedIndex > 0 ? cmbStoreHouses.SelectedValue.ToString() : "sd.scode") + "))";
            }

            // sWHERE is appended directly after the last join, so it must bring its own WHERE
            // keyword or be empty. It can use the optional aliases only when their combo selection
            // is above index 0.
            sFROM = sFROM + sWHERE;


            #region ▶ SELECT 및 GORUP BY 구문
            // The sum type sets the grouping grain: product (0), customer (1), category only (2),
            // month (3) or customer and product (4). Each branch also shows or hides the comp_name
            // grid column to match.
            switch (cmbSumType9.SelectedIndex)
            {
                // 그룹별
                case 0:
                    sADD_SELECT = ", p.code, p.code1, p.code2, p.pce_bcode1, p.name, p.norm";
                    sADD_SELECT += ", p.set_yn";
                    dataGrid10.SetColumnHidden("comp_name", true);
                    break;
                // 거래처별
                case 1:
                    sADD_SELECT = ", s.ccode, c.comp_alias, c.comp_name";
                    dataGrid10.SetColumnHidden("comp_name", false);

                    if (GVar.ConfigDB.AddonWeblink == true)
                    {
                        // 웹멀티링크 추가 사용자 필드 추가 ( 추가된 모든 필드는 조회항목선택에 보여지짐 )
                        sADDCOL = ", c.user_define9 as userdefine9, c.user_define10 as userdefine10";
                        sADDCOL += ", c.user_define11 as userdefine11, c.user_define12 as userdefine12";
                        sADDCOL += ", c.user_define13 as userdefine13, c.user_define14 as userdefine14";
                        sADDCOL += ", c.user_define15 as userdefine15, c.user_define16 as userdefine16";
                        sADDCOL += ", c.wlcharge_code1 as wlcharge_name1, c.wlcharge_code2 as wlcharge_name2";
                        sADDCOL += ", c.wlcharge_code3 as wlcharge_name3, c.wlcharge_code4 as wlcharge_name4";
                        sADDCOL += ", c.wlcharge_code5 as wlcharge_name5, c.wlcharge_code6 as wlcharge_name6";
                        sADDCOL += ", c.wlcharge_code7 as wlcharge_name7, c.wlcharge_code8 as wlcharge_name8";
                        // The group-by copy lists the raw column names, because the aliases in
                        // sADDCOL are not stripped the way "AS dealdate" is stripped from
                        // sADD_SELECT.
                        sADD_GROUPBY = ", c.user_define9, c.user_define10, c.user_define11, c.user_define12";
                        sADD_GROUPBY += ", c.user_define13, c.user_define14, c.user_define15, c.user_define16";
                        sADD_GROUPBY += ", c.wlcharge_code1, c.wlcharge_code2, c.wlcharge_code3, c.wlcharge_code4";
                        sADD_GROUPBY += ", c.wlcharge_code5, c.wlcharge_code6, c.wlcharge_code7, c.wlcharge_code8";
                    }

                    break;
                // 전체
                case 2:
                    // The category-only mode adds no columns, so it returns one row per parent
                    // category.
                    break;
                // 월별
                case 3:
                    // The month key keeps the alias dealdate for the grid and turns each slip date
                    // into its year and month in the form YYYY-MM.
                    sADD_SELECT = ", DATE_FORMAT(s.dealdate, '%Y-%m') AS dealdate";
                    dataGrid10.SetColumnHidden("comp_name", true);
                    break;
                // 거래처품목별
                case 4:
                    sADD_SELECT = ", p.code, p.code1, p.code2, p.pce_bcode1, p.name, p.norm, s.ccode, c.comp_alias, c.comp_name";
                    sADD_SELECT += ", p.set_yn";
                    sADD_SELECT += ", p.color_code , p.color_name";
                    dataGrid10.SetColumnHidden("comp_name", false);

                    if (GVar.ConfigDB.AddonWeblink == true)
                    {
                        // 웹멀티링크 추가 사용자 필드 추가 ( 추가된 모든 필드는 조회항목선택에 보여지짐 )
                        sADDCOL = ", c.user_define9 as userdefine9, c.user_define10 as userdefine10";
                        sADDCOL += ", c.user_define11 as userdefine11, c.user_define12 as userdefine12";
                        sADDCOL += ", c.user_define13 as userdefine13, c.user_define14 as userdefine14";
                        sADDCOL += ", c.user_define15 as userdefine15, c.user_define16 as userdefine16";
                        sADDCOL += ", c.wlcharge_code1 as wlcharge_name1, c.wlcharge_code2 as wlcharge_name2";
                        sADDCOL += ", c.wlcharge_code3 as wlcharge_name3, c.wlcharge_code4 as wlcharge_name4";
                        sADDCOL += ", c.wlcharge_code5 as wlcharge_name5, c.wlcharge_code6 as wlcharge_name6";
                        sADDCOL += ", c.wlcharge_code7 as wlcharge_name7, c.wlcharge_code8 as wlcharge_name8";
                        sADD_GROUPBY = ", c.user_define9, c.user_define10, c.user_define11, c.user_define12";
                        sADD_GROUPBY += ", c.user_define13, c.user_define14, c.user_define15, c.user_define16";
                        sADD_GROUPBY += ", c.wlcharge_code1, c.wlcharge_code2, c.wlcharge_code3, c.wlcharge_code4";
                        sADD_GROUPBY += ", c.wlcharge_code5, c.wlcharge_code6, c.wlcharge_code7, c.wlcharge_code8";
                    }
                    break;
            }

            #endregion

            #region ▶ ORDER BY 구문
            // 정렬항목
            if (cmbOrderBy9.SelectedIndex == 0)
            {
                // Mode 4 also sorts by product codes and customer name inside each category. When
                // cmbOrderBy9 is neither 0 nor 1, sORDER stays empty and no ORDER BY is added.
                if (cmbSumType9.SelectedIndex == 4)
                {
                    sORDER = " ORDER BY pcm.name, pcm.code, p.code1, p.code2, c.comp_name";
                }
                else
                {
                    sORDER = " ORDER BY pcm.name, pcm.code";
                }

            }
            else if (cmbOrderBy9.SelectedIndex == 1)
            {
                if (cmbSumType9.SelectedIndex == 4)
                {
                    sORDER = " ORDER BY pcm.code2, p.code1, p.code2, c.comp_name";
                }
                else
                {
                    sORDER = " ORDER BY pcm.code, pcm.code2";
                }
            }
            #endregion

            #region ▶ SELECT 절
            // The category columns come first, then the mode's columns and any web link extras;
            // pcm.code2 is returned under the name fullpath.
            sSELECT = " SELECT pcm.code AS prod_cate_code, pcm.name as prod_cate_name" + sADD_SELECT + sADDCOL + ", pcm.code2 as fullpath";

            if (cmbSumType9.SelectedIndex == 0 || cmbSumType9.SelectedIndex == 4)
            {
                // For any product code other than 1, this expression always yields p.unit: it
                // picks p.unit when the units differ, and when they match sd.unit_det equals
                // p.unit anyway. Only product code 1 keeps the line's own unit. The identical text
                // is appended to the group-by list for the same two modes.
                sSELECT += ", IF(p.code = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det)) AS unit";
            }
            if (cmbSumType9.SelectedIndex != 2 && cmbSumType9.SelectedIndex != 3)
            { // 전체, 월별일때 칼라 조회 안함
                sSELECT = sSELECT + ", p.color_code as color" + " , p.color_name";
            }
            if (cmbSumType9.SelectedIndex == 2)
            {
                // In the category-only mode every row gets the same literal label in the name
                // column.
                sSELECT = sSELECT + ", '전체' AS name";
            }

            // The sums are fetched under sum_ names and renamed after the fetch.
            sSELECT = sSELECT + ", SUM(sd.qty) AS sum_qty, SUM(sd.dc) AS sum_dc, SUM(sd.vat) AS sum_vat, SUM(sup_amt) AS sum_sup_amt, SUM(tot_amt) AS sum_tot_amt";
            // Per-product columns are selected only outside the category-only and monthly modes.
            // This matches the extra group-by keys added for modes 0 and 1 and the explicit list
            // built for mode 4.
            if (cmbSumType9.SelectedIndex != 2 && cmbSumType9.SelectedIndex != 3)
            {

                // 창고 체크 여부
                if (!cmbLoadPlace.Text.ToString().Trim().Equals(String.Empty))
                {
                    // The load place source must match the one used in the group-by lists below:
                    // pl when a load place is typed, pd otherwise.
                    sSELECT = sSELECT + ", pl.loadplace";
                }
                else
                {
                    sSELECT = sSELECT + ", pd.loadplace";
                }
                sSELECT = sSELECT + ", pmk.name AS maker_name";
                sSELECT = sSELECT + ", pd.saleprice";

                sSELECT = sSELECT + ", p.packqty, p.bowlpackqty";
            }

            if (GVar.Auth.IsShowBuyPrice == true && cmbSumType9.SelectedIndex != 2 && cmbSumType9.SelectedIndex != 3 && GMod.ConvertToInt(cmbSlipType.SelectedValue) == 11)
                sSELECT = sSELECT + ", pd.buyprice";

            if (GVar.IsBoxUse == true)
            {
                // Without manual box entry the stored box and piece counts are summed; with manual
                // entry they are recomputed from qty and the pack sizes.
                if (chkBoxManualYn.IsChecked == false)
                {
                    sSELECT = sSELECT + ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) AS pce_qty";
                }
                else
                {
                    // The all-products (index 2) and monthly (index 3) totals span several pack sizes, so there the split is done per line and then summed.
                    sSELECT = sSELECT + (cmbSumType9.SelectedIndex == 2 || cmbSumType9.SelectedIndex == 3 ? ", SUM(sd.qty DIV p.packqty) as box_qty" : ", SUM(sd.qty) DIV p.packqty as box_qty");
                    // Example per product: a total qty of 29 with packqty 12 and bowlpackqty 4
                    // gives box_qty 2. The remainder of 5 holds one bowl of 4, so pce_qty is 1;
                    // without bowls, pce_qty would be 5. In modes 2 and 3, two lines of 7 with
                    // packqty 12 give box_qty 0 and pce_qty 14, because each line is split before
                    // summing.
                    if (GVar.IsBowlUse == true)
                    {
                        sSELECT = sSELECT + (cmbSumType9.SelectedIndex == 2 || cmbSumType9.SelectedIndex == 3 ? ", SUM(MOD(sd.qty,p.packqty) - (MOD(sd.qty,p.packqty) DIV p.bowlpackqty) * p.bowlpackqty) AS pce_qty" : ", MOD(SUM(sd.qty),p.packqty) - (MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty) * p.bowlpackqty AS pce_qty");
                    }
                    else
                    {
                        sSELECT = sSELECT + (cmbSumType9.SelectedIndex == 2 || cmbSumType9.SelectedIndex == 3 ? ", SUM(MOD(sd.qty, p.packqty)) AS pce_qty" : ", MOD(SUM(sd.qty), p.packqty) AS pce_qty");
                    }
                }

            }
            #endregion

            // 월별인경우 날짜 포함 group by 구문 반영
            sSELECT = sSELECT + sFROM;
            // Modes 0, 1 and 3 reuse sADD_SELECT as group-by keys. Replace removes the alias, so
            // in the monthly mode the DATE_FORMAT expression itself becomes a key. The Replace is
            // case-sensitive and only matches the exact text "AS dealdate".
            if (cmbSumType9.SelectedIndex == 0 || cmbSumType9.SelectedIndex == 1 || cmbSumType9.SelectedIndex == 3)
            {
                sSELECT = sSELECT + " GROUP BY pcm.code, pcm.name" + sADD_SELECT.Replace("AS dealdate", "") + ", pcm.code2";
                // These extra keys mirror the per-product columns selected above, which the
                // monthly mode does not select.
                if (cmbSumType9.SelectedIndex != 3)
                {
                    sSELECT = sSELECT + " , p.color_code, p.color_name" +
                        (cmbLoadPlace.Text.ToString().Trim().Equals(String.Empty) ? " , pd.loadplace" : " , pl.loadplace") +
                        " , pmk.name" +
                        " , pd.saleprice" +
                        ", p.packqty, p.bowlpackqty ";
                }
                sSELECT = sSELECT + sADD_GROUPBY;

            }
            else if (cmbSumType9.SelectedIndex == 4) // 거래처품목별
            {
                // Mode 4 builds its own list because it also has to cover the buy price, under the
                // same test as the select list.
                sSELECT = sSELECT + " GROUP BY pcm.code, pcm.name" + sADD_SELECT.Replace("AS dealdate", "") + ", pcm.code2";
                // 창고 체크 여부
                if (!cmbLoadPlace.Text.ToString().Trim().Equals(String.Empty))
                {
                    sSELECT += ", pl.loadplace";
                }
                else
                {
                    sSELECT += ", pd.loadplace";
                }

                if (GVar.Auth.IsShowBuyPrice == true && cmbSumType9.SelectedIndex != 2 && GMod.ConvertToInt(cmbSlipType.SelectedValue) == 11)
                    sSELECT = sSELECT + ", pd.buyprice";

                sSELECT += ", p.color_code, p.color_name";
                sSELECT += ", pmk.name";
                sSELECT += ", pd.saleprice";
                sSELECT += ", p.packqty, p.bowlpackqty";
                sSELECT = sSELECT + sADD_GROUPBY;
            }
            else
            {
                // The category-only mode groups by the category alone.
                sSELECT = sSELECT + " GROUP BY pcm.code, pcm.name, pcm.code2";
            }

            if (cmbSumType9.SelectedIndex == 0 || cmbSumType9.SelectedIndex == 4)
            {
                sSELECT = sSELECT + ", IF(p.code = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det))";
            }

            sSELECT = sSELECT + sORDER;

            try
            {
                // The renames are inside the try, so a missing column goes through the same
                // exception path. That path closes the wait dialog and leaves the method before
                // the grid is touched.
                m_dtTable = GVar.Db.GetDataTable(sSELECT, true);
                m_dtTable.Columns["sum_qty"].ColumnName = "qty";
                m_dtTable.Columns["sum_dc"].ColumnName = "dc";
                m_dtTable.Columns["sum_vat"].ColumnName = "vat";
                m_dtTable.Columns["sum_sup_amt"].ColumnName = "sup_amt";
                m_dtTable.Columns["sum_tot_amt"].ColumnName = "tot_amt";
            }
            catch (Exception E)
            {
                MWD.Close();
                GMod.ExceptionCommon(E, true);
                return;
            }

            // With no rows, the dialog is closed and a message is shown, but the method goes on to
            // bind the empty table, which clears the grid.
            if (m_dtTable.Rows.Count == 0)
            {
                MWD.Close();
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
            }
            dataGrid10.ItemsSource = m_dtTable;

            if (m_dtTable.Rows.Count > 0)
            {
                // Subtotals group on the category code and are ordered by category name; mode 4
                // groups on the product code column instead and orders by comp_name.
                string sGroupCol = "prod_cate_code";
                string sGroupValueText = Properties.Resources.Str04549;
                string sOrderCol = "prod_cate_name";
                if (cmbSumType9.SelectedIndex == 4)
                {
                    sGroupCol = "code";
                    sGroupValueText = Properties.Resources.Str04941;
                    sOrderCol = "comp_name";
                }


                // The sum columns use the names set after the fetch. The box and piece columns
                // exist only when box use is on, which matches the select list.
                string[] sSumCol;
                if (GVar.IsBoxUse == true)
                    sSumCol = new string[] { "qty", "sup_amt", "vat", "dc", "tot_amt", "pce_qty", "box_qty" };
                else
                    sSumCol = new string[] { "qty", "sup_amt", "vat", "dc", "tot_amt" };

                // Only the product, customer and customer-product modes get subtotal rows; the
                // dialog is closed and the success message is shown in every mode.
                if (cmbSumType9.SelectedIndex == 0 || cmbSumType9.SelectedIndex == 1 || cmbSumType9.SelectedIndex == 4)
                {
                   dataGrid10.AddSubTotalRowSingleIndicate(m_dtTable,
                              sGroupCol, sSumCol, sGroupValueText, sOrderCol, false);
                }
                MWD.Close();
                FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC, false, 1000);
            }
        }

        #endregion
    }
}
