/*
 * Builds, runs and binds two summary queries over a master table (m_TableName_M) joined to its
 * detail lines (m_TableName_D), customers, products, product categories and storehouses. Sheet 6
 * sums quantities, discounts, VAT and amounts per product category, further split by product,
 * customer or month according to cmbSumType6, and can add subtotal rows. Sheet 7 sums the same
 * figures per customer category level and counts distinct customers. Both methods assemble the
 * FROM clause from nested parenthesised joins driven by the same filter combos, append the
 * caller's WHERE text, open a WaitDialog that every exit path closes, and store the result in the
 * shared m_dtTable field. A small helper computes a week number for a date string.
 */
using System;
using System.Windows;
using System.Windows.Threading;

using MjWpfForms;
using MjWpfControls;
using MjLib;
using MjLib.DB;

using DevExpress.Xpf.Printing;


namespace J3Main
{
    public partial class BuySaleTypeReportUC : MdiChildCommon
    {
        #region Event

        /// <summary>
        /// 해당 날짜의 week를 구하기
        /// </summary>
        /// <param name="date">
        /// DateTime를 string으로 pasing
        /// </param>
        /// <returns></returns>
        public int GetOfWeek(string date)
        {
            // DateTime.Parse reads the text with the current culture and throws FormatException if
            // it cannot be parsed.
            DateTime source = DateTime.Parse(date);
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CalendarWeekRule rule = System.Globalization.CalendarWeekRule.FirstFourDayWeek;
            DayOfWeek firstDayOfWeek = ci.DateTimeFormat.FirstDayOfWeek;
            DayOfWeek useFirstDayOfWeek = DayOfWeek.Monday;
            // The culture's first day is read and then replaced: useFirstDayOfWeek is Monday, so
            // the ternary always yields Monday and weeks start on Monday whatever the culture
            // says.
            firstDayOfWeek = (useFirstDayOfWeek == DayOfWeek.Sunday) ? DayOfWeek.Sunday : useFirstDayOfWeek;
            // With FirstFourDayWeek, week 1 is the first week with at least four of its days in
            // the new year. Days before it are numbered as the last week (52 or 53) of the
            // previous year.
            return ci.Calendar.GetWeekOfYear(source, rule, firstDayOfWeek);
        }

        #endregion Event

        #region Function

        /// <summary>
        /// Fills dataGrid6 with totals per product category. cmbSumType6 picks the grouping: 0 adds
        /// product, 1 adds customer, 2 adds nothing, 3 adds year-month and 4 adds product and
        /// customer. The column lists built for SELECT and GROUP BY must stay in step with each
        /// other.
        /// </summary>
        private void Refresh_Sheet6(string sWHERE)
        {
            string strSQL = string.Empty;
            string strFROM = string.Empty;
            string strOrder = string.Empty;
            string strSELECT = string.Empty;
            string strSubSql = string.Empty;

            // The buy price column is shown only under the same three conditions that later add
            // pd.buyprice to SELECT (213) and GROUP BY (263). These three places must agree, or
            // the query or the grid will be out of step.
            if (GVar.Auth.IsShowBuyPrice && cmbSumType6.SelectedIndex != 2 && GMod.ConvertToInt(cmbSlipType.SelectedValue) == 11)
            {
                dataGrid6.SetColumnHidden("buyprice", false);
            }
            else
            {
                dataGrid6.SetColumnHidden("buyprice", true);
            }

            // 대분류
            if (cmbProductGroup1.SelectedIndex > 0)
                strSubSql += "(";

            // 중분류
            if (cmbProductGroup2.SelectedIndex > 0)
                strSubSql += "(";

            // 상품제조사
            if (cmbProductMaker.SelectedIndex > 0)
                strSubSql += "(";

            // 거래처분류
            if (cmbCustomerCategory.SelectedIndex > 0)
                strSubSql += "(";

            // 거래처분류2
            if (cmbCustomerCategory2.SelectedIndex > 0)
                strSubSql += "(";

            // 거래처분류3
            if (cmbCustomerCategory3.SelectedIndex > 0)
                strSubSql += "(";

            // 상차지
            if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                strSubSql += "(";

            WaitDialog wd = new WaitDialog(Owner, Properties.Resources.Str04546);

            // Seven opening parentheses match the seven fixed joins below, each of which ends with
            // one closing parenthesis. strSubSql adds one more for each optional join appended
            // later. For example, with only a maker chosen, eight openings are closed by the seven
            // fixed joins plus the product_maker join. If the counts differ, the SQL will not
            // parse.
            strFROM += " FROM " + strSubSql + "(((((((" + m_TableName_M + " AS s";


            //필요한 테이블 등록
            strFROM += " INNER JOIN " + m_TableName_D + " AS sd on (s.midx = sd.midx))";
            strFROM += " INNER JOIN customers AS c on (s.ccode = c.code))";
            strFROM += " INNER JOIN product_m AS p on (sd.pcode = p.code))";
            strFROM += " INNER JOIN product_d AS pd on p.code = pd.pcode AND pd.ocode = s.ocode)";
            strFROM += " INNER JOIN product_category AS pc on (p.prod_cate_code = pc.code))";
            strFROM += " INNER JOIN product_maker as pmk on (p.maker_code = pmk.code))";
            strFROM += " INNER JOIN storehouses AS sh ON (sd.scode = sh.code))";

            // This join has no parenthesis of its own, so it needs no entry in the count. It
            // limits slips to offices linked to the login user's office.
            if (GVar.ConfigDB.AddonOfficesDirector)
                strFROM += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";

            if (cmbProductGroup1.SelectedIndex > 0)
                strFROM += " INNER JOIN product_category2 AS pc2 on (p.prod_cate_code2 = pc2.code))";

            if (cmbProductGroup2.SelectedIndex > 0)
                strFROM += " INNER JOIN product_category3 AS pc3 on (p.prod_cate_code3 = pc3.code))";

            if (cmbProductMaker.SelectedIndex > 0)
                strFROM += " INNER JOIN product_maker AS pm on (p.maker_code = pm.code))";

            if (cmbCustomerCategory.SelectedIndex > 0)
                strFROM += " INNER JOIN customer_category AS cc1 on (c.cust_cate_code = cc1.code))";

            if (cmbCustomerCategory2.SelectedIndex > 0)
                strFROM += " INNER JOIN customer_category2 AS cc2 on (c.cust_cate2_code = cc2.code))";

            if (cmbCustomerCategory3.SelectedIndex > 0)
                strFROM += " INNER JOIN customer_category3 AS cc3 on (c.cust_cate3_code = cc3.code))";

            // The LEFT JOIN keeps lines that have no load-place entry. pl.scode is compared with
            // the chosen storehouse value when one is picked, otherwise with each line's own
            // storehouse, sd.scode.
            if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                strFROM += " LEFT JOIN product_loadplace AS pl ON (pd.pcode = pl.pcode AND pd.ocode = pl.ocode AND pl.scode = " + (cmbStoreHouses.SelectedIndex > 0 ? cmbStoreHouses.SelectedValue.ToString() : "sd.scode") + "))";

            // sWHERE is appended as-is right after the last join, so it must carry its own leading
            // space and keyword. It can use optional aliases only when their combo selection added
            // the join.
            strFROM += sWHERE;

            // strSELECT holds the extra grouping columns for the mode. It is reused in GROUP BY
            // (246), so each column listed here is both selected and grouped. Mode 2 leaves it
            // empty, giving one row per product category.
            switch (cmbSumType6.SelectedIndex)
            {
                case 0: //전체
                    strSELECT = ", p.code, p.code1, p.code2, p.pce_bcode1, p.name, p.norm";
                    strSELECT += ", p.set_yn";
                    dataGrid6.SetColumnHidden("comp_name", true);
                    break;
                case 1: //거래처
                    strSELECT = ", s.ccode, c.comp_alias, c.comp_name";
                    dataGrid6.SetColumnHidden("comp_name", false);
                    break;
                case 2: //순수합계
                    break;
                case 3: //월별합계
                    // The alias is stripped before reuse in GROUP BY, so grouping is on the
                    // formatted year-month: two deals in the same month fall into one row.
                    strSELECT = ", DATE_FORMAT(s.dealdate, '%Y-%m') AS dealdate";
                    dataGrid6.SetColumnHidden("comp_name", true);
                    break;
                case 4: //전체/거래처
                    strSELECT = ", p.code, p.code1, p.code2, p.pce_bcode1, p.name, p.norm, s.ccode, c.comp_alias, c.comp_name";
                    strSELECT += ", p.set_yn";
                    strSELECT += ", p.color_code , p.color_name";
                    dataGrid6.SetColumnHidden("comp_name", false);
                    break;
                default:
                    break;
            }


            // Any index other than 0 or 1 leaves strOrder empty, and rows come back in database
            // order.
            if (cmbOrderBy6.SelectedIndex == 0) //분류순
            {
                if (cmbSumType6.SelectedIndex == 4)
                {
                    strOrder = " ORDER BY pc.name, pc.code, p.code1, p.code2, c.comp_name";
                }
                else
                {
                    strOrder = " ORDER BY pc.name, pc.code";
                }
            }
            else if (cmbOrderBy6.SelectedIndex == 1) //코드순
            {
                if (cmbSumType6.SelectedIndex == 4)
                {
                    strOrder = " ORDER BY pc.code2, p.code1, p.code2, c.comp_name";
                }
                else
                {
                    strOrder = " ORDER BY pc.code, pc.code2";
                }
            }

            strSQL = " SELECT pc.code AS prod_cate_code, pc.name as prod_cate_name" + strSELECT + ", pc.code2 as fullpath";

            // For product code 1 this keeps the detail line's unit. For other products with a
            // non-null sd.unit_det, both branches give p.unit's value: if they differ it is
            // p.unit, otherwise sd.unit_det, which equals it. The same expression is grouped at
            // 283.
            if (cmbSumType6.SelectedIndex == 0 || cmbSumType6.SelectedIndex == 4)
                strSQL += ", IF(p.code = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det)) AS unit";

            // Mode 2 omits color, because its GROUP BY (277) does not include it.
            if (cmbSumType6.SelectedIndex != 2)
                strSQL += ", p.color_code as color , p.color_name";

            // Mode 2 has no product columns, so a constant label fills the name column.
            if (cmbSumType6.SelectedIndex == 2)
                strSQL += ", '전체' AS name";

            if (GVar.ConfigDB.AddonWeblink)
            {
                if (cmbSumType6.SelectedIndex == 1 || cmbSumType6.SelectedIndex == 4)
                {
                    strSQL += ", c.user_define9 as userdefine9, c.user_define10 as userdefine10, c.user_define11 as userdefine11, c.user_define12 as userdefine12";
                    strSQL += ", c.user_define13 as userdefine13, c.user_define14 as userdefine14, c.user_define15 as userdefine15, c.user_define16 as userdefine16";
                    strSQL += ", c.wlcharge_code1 as wlcharge_name1, c.wlcharge_code2 as wlcharge_name2, c.wlcharge_code3 as wlcharge_name3, c.wlcharge_code4 as wlcharge_name4";
                    strSQL += ", c.wlcharge_code5 as wlcharge_name5, c.wlcharge_code6 as wlcharge_name6, c.wlcharge_code7 as wlcharge_name7, c.wlcharge_code8 as wlcharge_name8";
                }
            }

            // The sums get a sum_ prefix here and are renamed to plain column names after loading
            // (290).
            strSQL += ", SUM(sd.qty) AS sum_qty, SUM(sd.dc) AS sum_dc, SUM(sd.vat) AS sum_vat, SUM(sup_amt) AS sum_sup_amt, SUM(tot_amt) AS sum_tot_amt";

            // Load place, maker, sale price and pack sizes are selected only in modes that also
            // group by them (258–273), so no column is left ungrouped.
            if (cmbSumType6.SelectedIndex != 2)
            {
                if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                    strSQL += ", pl.loadplace";
                else
                    strSQL += ", pd.loadplace";
                strSQL += ", pmk.name AS maker_name";
                strSQL += ", pd.saleprice";
                strSQL += ", p.packqty, p.bowlpackqty";
            }

            if (GVar.Auth.IsShowBuyPrice)
            {
                if (cmbSumType6.SelectedIndex != 2 && GMod.ConvertToInt(cmbSlipType.SelectedValue) == 11)//매입일 경우에만 보임
                    strSQL += ", pd.buyprice";
            }

            // 박스표시
            if (GVar.IsBoxUse)
            {
                // When unchecked, the box and piece counts stored on each detail line are summed.
                // When checked, they are derived from the quantity and the product's pack size.
                if (chkBoxManualYn.IsChecked == false)
                {
                    strSQL += ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) AS pce_qty";    // box_qty : 박스수량, pce_qty : 낱개수량
                }
                else
                {
                    // 박스환산값으로 박스수량, 낱개수량 계산
                    strSQL += cmbSumType6.SelectedIndex == 2 ? ", SUM(sd.qty DIV p.packqty) as box_qty" : ", SUM(sd.qty) DIV p.packqty as box_qty";

                    // The box count above divides after summing in grouped modes, which is valid
                    // because p.packqty is a grouping column. Mode 2 mixes products, so each line
                    // is divided by its own pack size before summing. Example: packqty 12 and
                    // total qty 30 give box_qty 2 with remainder 6.
                    if (GVar.IsBowlUse)
                    {
                        // With bowls, pieces are the box remainder less whatever fills whole
                        // bowls. Example: remainder 6 and bowlpackqty 4 give 6 DIV 4 = 1 bowl, so
                        // pce_qty = 6 − 4 = 2.
                        strSQL += cmbSumType6.SelectedIndex == 2 ? ", SUM(MOD(sd.qty,p.packqty) - (MOD(sd.qty,p.packqty) DIV p.bowlpackqty) * p.bowlpackqty) AS pce_qty" : ", MOD(SUM(sd.qty),p.packqty) - (MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty) * p.bowlpackqty AS pce_qty";
                    }
                    else
                    {
                        // Without bowls, pce_qty is the plain remainder, 6 in the example above.
                        strSQL += cmbSumType6.SelectedIndex == 2 ? ", SUM(MOD(sd.qty, p.packqty)) AS pce_qty" : ", MOD(SUM(sd.qty), p.packqty) AS pce_qty";
                    }
                }
            }

            // The joins and the caller's WHERE text follow all selected columns.
            strSQL += strFROM;

            if (cmbSumType6.SelectedIndex != 2)
            {
                // Replace affects only mode 3's alias. The other modes' strSELECT holds plain
                // columns and passes through unchanged.
                strSQL += " GROUP BY pc.code, pc.name" + strSELECT.Replace("AS dealdate", "") + ", pc.code2";

                if (GVar.ConfigDB.AddonWeblink)
                {
                    if (cmbSumType6.SelectedIndex == 1 || cmbSumType6.SelectedIndex == 4)
                    {
                        strSQL += ", c.user_define9, c.user_define10, c.user_define11, c.user_define12";
                        strSQL += ", c.user_define13, c.user_define14, c.user_define15, c.user_define16";
                        strSQL += ", c.wlcharge_code1, c.wlcharge_code2, c.wlcharge_code3, c.wlcharge_code4, c.wlcharge_code5, c.wlcharge_code6, c.wlcharge_code7, c.wlcharge_code8";
                    }
                }

                // This uses the same load-place source as the SELECT at 204.
                if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                    strSQL += ", pl.loadplace";
                else
                    strSQL += ", pd.loadplace";

                if (GVar.Auth.IsShowBuyPrice)
                {
                    if (cmbSumType6.SelectedIndex != 2 && GMod.ConvertToInt(cmbSlipType.SelectedValue) == 11)//매입일 경우에만 보임
                        strSQL += ", pd.buyprice";
                }

                // Color is grouped in every mode except 2, matching the SELECT at 183.
                strSQL += ", p.color_code, p.color_name";
                strSQL += ", pmk.name";
                strSQL += ", pd.saleprice";
                strSQL += ", p.packqty, p.bowlpackqty";
                strSQL += ", p.color_code , p.color_name ";
            }
            else
            {
                // Mode 2 groups only by category, matching the category-only columns it selects.
                strSQL += " GROUP BY pc.code, pc.name, pc.code2";
            }

            // The set flag and the unit expression are grouped only in modes 0 and 4, the modes
            // whose SELECT adds them (180 and strSELECT).
            if (cmbSumType6.SelectedIndex == 0 || cmbSumType6.SelectedIndex == 4)
            {
                strSQL += ", p.set_yn";
                strSQL += ", IF(p.code = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det))";
            }
            strSQL += strOrder;

            try
            {
                m_dtTable = GVar.Db.GetDataTable(strSQL, true, false);
                // The plain names are what the grid columns and the sumColumns arrays below refer
                // to.
                m_dtTable.Columns["sum_qty"].ColumnName = "qty";                    // 수량
                m_dtTable.Columns["sum_dc"].ColumnName = "dc";                      // 할인
                m_dtTable.Columns["sum_vat"].ColumnName = "vat";                    // 부가세
                m_dtTable.Columns["sum_sup_amt"].ColumnName = "sup_amt";            // 공급가
                m_dtTable.Columns["sum_tot_amt"].ColumnName = "tot_amt";            // 합계
            }
            catch (Exception ex)
            {
                // On failure the dialog is closed, the error is reported and the method returns
                // before rebinding, so the grid keeps its previous source.
                wd.Close();
                GMod.ExceptionCommon(ex);
                return;
            }

            // On an empty result the dialog is closed here. The empty table is still bound below,
            // which clears the grid, and the success branch is skipped.
            if (m_dtTable.Rows.Count == 0)
            {
                wd.Close();
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
            }

            dataGrid6.ItemsSource = m_dtTable;

            if (m_dtTable.Rows.Count > 0)
            {
                // Subtotal rows are added only when hiding is unchecked, and only in modes 0, 1
                // and 4. Modes 2 and 3 never get them.
                if (chkSubTotalHide6.IsChecked == false)
                {
                    string strGroupField = "prod_cate_code";
                    string strSubTotalCaption = Properties.Resources.Str04549;
                    string strTotalFieldName = "prod_cate_name";
                    // Mode 4 groups subtotals on product code and passes comp_name as the total
                    // field. Other modes group on category code with the category name.
                    if (cmbSumType6.SelectedIndex == 4)
                    {
                        strGroupField = "code";
                        strSubTotalCaption = Properties.Resources.Str04941;
                        strTotalFieldName = "comp_name";
                    }
                    string[] sumColumns;
                    // Box and piece columns are summed only when boxes are in use, because only
                    // then are they selected (220).
                    if (GVar.IsBoxUse)
                    {
                        sumColumns = new string[] { "qty",  "sup_amt", "vat", "dc", "tot_amt", "pce_qty", "box_qty" };
                    }
                    else
                    {
                        sumColumns = new string[] { "qty", "sup_amt", "vat", "dc", "tot_amt" };
                    }


                    // 그룹지은 서브그룹합계 표시
                    if (cmbSumType6.SelectedIndex == 0 || cmbSumType6.SelectedIndex == 1)
                    {
                        dataGrid6.AddSubTotalRowSingleIndicate(m_dtTable, strGroupField, sumColumns, strSubTotalCaption, strTotalFieldName, false);
                    }
                    else if (cmbSumType6.SelectedIndex == 4)
                    {
                        string[] append = new string[] { "prod_cate_code", "prod_cate_name", "name", "norm" };
                        dataGrid6.AddSubTotalRowSingleIndicate(m_dtTable, strGroupField, sumColumns, strSubTotalCaption, strTotalFieldName, false);
                    }
                }

                // The dialog is closed only after subtotal rows are added, so it stays up while
                // they are built.
                wd.Close();

                FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC, false, 1000);
            }
        }

        /// <summary>
        /// Fills dataGrid7 with totals per customer category at the level chosen in cmbGroupType.
        /// Each row also counts distinct customers. No subtotal rows are added.
        /// </summary>
        private void Refresh_Sheet7(string sWHERE)
        {
            string strSQL = string.Empty;
            string strFROM = string.Empty;
            string strOrder = string.Empty;
            string strSubSql = string.Empty;

            string strGroupCode = string.Empty;
            string strGroupName = string.Empty;
            string strJoinedTable = string.Empty;//group에 join 되어있는 테이블


            //Group 적용
            if (cmbGroupType.SelectedIndex == 0)
            {
                strGroupCode = "cc1.code";
                strGroupName = "cc1.name";
                // Each choice sets the category alias used for the join, the selected columns,
                // GROUP BY and ORDER BY. Any index above 1 falls to level 3.
                strJoinedTable = " INNER JOIN customer_category AS cc1 on (c.cust_cate_code = cc1.code))";
            }

            else if (cmbGroupType.SelectedIndex == 1)
            {
                strGroupCode = "cc2.code";
                strGroupName = "cc2.name";
                strJoinedTable = " INNER JOIN customer_category2 AS cc2 on (c.cust_cate2_code = cc2.code))";
            }

            else
            {
                strGroupCode = "cc3.code";
                strGroupName = "cc3.name";
                strJoinedTable = " INNER JOIN customer_category3 AS cc3 on (c.cust_cate3_code = cc3.code))";
            }

            // 대분류
            if (cmbProductGroup1.SelectedIndex > 0)
                strSubSql += "(";

            // 중분류
            if (cmbProductGroup2.SelectedIndex > 0)
                strSubSql += "(";

            // 상품제조사
            if (cmbProductMaker.SelectedIndex > 0)
                strSubSql += "(";

            // 상차지
            if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                strSubSql += "(";

            WaitDialog wd = new WaitDialog(Owner, Properties.Resources.Str04546);

            // Of the seven openings, six close with the fixed joins below and the seventh closes
            // with the group join at 416. strSubSql adds one per optional product or load-place
            // join. Example: group type 1 with no filters gives seven openings, closed by the sd,
            // c, p, pd, pc, sh and customer_category2 joins.
            strFROM += " FROM " + strSubSql + "(((((((" + m_TableName_M + " AS s";

            //필요한 테이블 등록
            strFROM += " INNER JOIN " + m_TableName_D + " AS sd on (s.midx = sd.midx))";
            strFROM += " INNER JOIN customers AS c on (s.ccode = c.code))";
            strFROM += " INNER JOIN product_m AS p on (sd.pcode = p.code))";
            strFROM += " INNER JOIN product_d AS pd on p.code = pd.pcode AND pd.ocode = s.ocode)";
            strFROM += " INNER JOIN product_category AS pc on (p.prod_cate_code = pc.code))";
            strFROM += " INNER JOIN storehouses AS sh ON (sd.scode = sh.code))";
            if (GVar.ConfigDB.AddonOfficesDirector)
                strFROM += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
            // The group join is always added, so only customers with a matching category at the
            // chosen level are counted.
            strFROM += strJoinedTable;
            if (cmbProductGroup1.SelectedIndex > 0)
                strFROM += " INNER JOIN product_category2 AS pc2 on (p.prod_cate_code2 = pc2.code))";

            if (cmbProductGroup2.SelectedIndex > 0)
                strFROM += " INNER JOIN product_category3 AS pc3 on (p.prod_cate_code3 = pc3.code))";

            if (cmbProductMaker.SelectedIndex > 0)
                strFROM += " INNER JOIN product_maker AS pm on (p.maker_code = pm.code))";

            // As in sheet 6, pl.scode is compared with the chosen storehouse or with each line's
            // own sd.scode.
            if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                strFROM += " LEFT JOIN product_loadplace AS pl ON (pd.pcode = pl.pcode AND pd.ocode = pl.ocode AND pl.scode = " + (cmbStoreHouses.SelectedIndex > 0 ? cmbStoreHouses.SelectedValue.ToString() : "sd.scode") + "))";

            // sWHERE is appended as-is and must carry its own leading space and keyword.
            strFROM += sWHERE;

            if (cmbOrderBy7.SelectedIndex == 0)     //그룹명순
            {
                strOrder = " ORDER BY " + strGroupName;
            }
            else  //그룹코드순
            {
                strOrder = " ORDER BY " + strGroupCode;
            }

            //출력결과 필드
            strSQL = " SELECT " + strGroupCode + ", " + strGroupName + " AS group_name ";

            // These sums are renamed after loading, as in sheet 6.
            strSQL += ", SUM(sd.qty) AS sum_qty, SUM(sd.dc) AS sum_dc, SUM(sd.vat) AS sum_vat, SUM(sup_amt) AS sum_sup_amt, SUM(tot_amt) AS sum_tot_amt";
            // Each customer is counted once per group, however many slips or lines it has.
            strSQL += ", COUNT(DISTINCT c.code) AS cust_cnt";          // 거래처수
            // The group code is selected twice: once under its own column name and once as
            // group_code.
            strSQL += ", " + strGroupCode + " AS group_code";

            strSQL += strFROM;

            // Grouping by code and name gives one row per category. Name is included so it can be
            // selected without aggregation.
            strSQL += " GROUP BY " + strGroupCode + ", " + strGroupName;
            strSQL += strOrder;

            try
            {
                // Same renaming as sheet 6, so the grid can use the plain column names.
                m_dtTable = GVar.Db.GetDataTable(strSQL, false, false);
                m_dtTable.Columns["sum_qty"].ColumnName = "qty";                    // 수량
                m_dtTable.Columns["sum_dc"].ColumnName = "dc";                      // 할인
                m_dtTable.Columns["sum_vat"].ColumnName = "vat";                    // 부가세
                m_dtTable.Columns["sum_sup_amt"].ColumnName = "sup_amt";            // 공급가
                m_dtTable.Columns["sum_tot_amt"].ColumnName = "tot_amt";            // 합계
            }
            catch (Exception ex)
            {
                wd.Close();
                GMod.ExceptionCommon(ex);
                return;
            }

            if (m_dtTable.Rows.Count == 0)
            {
                wd.Close();
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
            }

            // The table is bound even when empty, so the grid clears.
            dataGrid7.ItemsSource = m_dtTable;

            // The dialog was already closed in the empty case above, so this branch handles the
            // remaining case.
            if (m_dtTable.Rows.Count > 0)
            {
                wd.Close();

                FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC, false, 1000);
            }
        }
        #endregion Function
    }
}
