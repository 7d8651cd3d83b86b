/*
 * Prepares the profit report's grids and builds the SQL that feeds them. InitSpread sets decimal
 * places and column visibility from global options, user rights and a stored form option, and its
 * visibility choices follow which columns GetTypeSQL_0 actually selects (buyprice, boxbuyprice,
 * box_price, cost_self). GetTypeSQL_0 produces the column list of a derived table aliased a,
 * computing costs with an optional supplier discount, VAT removal and disposal zeroing, then
 * appends GetWhere, which supplies the FROM clause, its nested joins and every filter read from
 * the search controls. Both methods read control state at call time, so the controls must hold
 * their current values before the SQL is built.
 */
namespace J3Main
{
    using MjLib;
    using System;
    using System.Configuration;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;

    using J3Main.Modules;
    using J3Main.UserControls;
    using DevExpress.Xpf.Grid;
    using DevExpress.Xpf.Printing;

    public partial class ProfitReportUC : MdiChildCommon
    {
        #region Init
        /// <summary>
        /// Only dataGrid1 gets per-column formats and visibility; dataGrid_Sum receives just the
        /// shared style. The box and piece count columns both follow GVar.IsBoxUse and the bowl
        /// count follows GVar.IsBowlUse, so switching box use off hides sumboxqnt and sumpceqnt
        /// together, and packqty as well further down.
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetColumnHidden("sumboxqnt", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("sumbowlqnt", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("sumpceqnt", !GVar.IsBoxUse);
            //그리드 Style Setup
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.COUNT);
            dataGrid_Sum.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.COUNT);

            #region Column Set Setting.
            //숫자 컬럼 Set Column Data (grid, Column, 타입 : 자릿수, colmerge 여부, 콤보 여부 , 합산여부 , sortting여부)
            dataGrid1.SetColumnTypeNumber("sumqnt", GVar.ConfigDB.OptQtyDecNum);
            // Decimal places come from three separate options: quantity for sumqnt, price for
            // ucost, cost and baseprice, amount for usale, sale and prft; rate and buy_dcrate are
            // shown as percentages with two decimals whatever those options hold.
            dataGrid1.SetColumnTypeNumber("ucost", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("cost", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("usale", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("sale", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("prft", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypePercent("rate", 2);
            dataGrid1.SetColumnTypePercent("buy_dcrate", 2);
            dataGrid1.SetColumnTypeNumber("baseprice", GVar.ConfigDB.OptPriceDecNum);

            // The box, bowl and piece counts are always shown with zero decimals, independent of
            // the quantity option used for sumqnt.
            dataGrid1.SetColumnTypeNumber("sumboxqnt", 0);
            dataGrid1.SetColumnTypeNumber("sumbowlqnt", 0);
            dataGrid1.SetColumnTypeNumber("sumpceqnt", 0);

            if (!GVar.IsBoxUse)
            {
                dataGrid1.SetColumnHidden("sumboxqnt", !GVar.IsBoxUse);
            }
            if (!GVar.IsBowlUse)
            {
                dataGrid1.SetColumnHidden("sumbowlqnt", !GVar.IsBowlUse);
            }
            if (!GVar.IsBoxUse)
            {
                dataGrid1.SetColumnHidden("sumpceqnt", !GVar.IsBoxUse);
            }

            dataGrid1.SetColumnTypeNumber("packqty", 0);
            dataGrid1.SetColumnTypeNumber("bowlpackqty", 0);
            // packqty and bowlpackqty are only ever hidden here, never shown: when their feature
            // is on, or the column is already hidden, the grid's current visibility is left as it
            // is.
            if (!GVar.IsBoxUse && dataGrid1.Columns["packqty"].Visible == true)
            {
                dataGrid1.SetColumnHidden("packqty", true);
            }

            if (!GVar.IsBowlUse && dataGrid1.Columns["bowlpackqty"].Visible == true)
            {
                dataGrid1.SetColumnHidden("bowlpackqty", true);
            }

            //취소 원가
            dataGrid1.SetColumnTypeNumber("ucost_amt_backf", GVar.ConfigDB.OptPriceDecNum);
            // The eight cancel-cost columns (unit and total, backf and backa, each with and
            // without the _novat suffix) all use the price decimal option; whether they appear is
            // decided by the office check below.
            dataGrid1.SetColumnTypeNumber("cost_amt_backf", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("ucost_amt_backf_novat", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("cost_amt_backf_novat", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("ucost_amt_backa", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("cost_amt_backa", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("ucost_amt_backa_novat", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("cost_amt_backa_novat", GVar.ConfigDB.OptPriceDecNum);
            #endregion
            J3Main.Modules.ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.SALE);

            // Visible and ShowInColumnChooser are always set as a pair: when
            // GMod.IsRalnetiaOffice() is false the cancel-cost columns are hidden and also removed
            // from the column chooser, so the user cannot bring them back; when true they are
            // shown and can be toggled.
            if (GMod.IsRalnetiaOffice())  // 취소원가 노출
            {
                this.col_ucost_amt_backf.Visible = true;
                this.col_ucost_amt_backf.ShowInColumnChooser = true;
                this.col_cost_amt_backf.Visible = true;
                this.col_cost_amt_backf.ShowInColumnChooser = true;
                this.col_ucost_amt_backf_novat.Visible = true;
                this.col_ucost_amt_backf_novat.ShowInColumnChooser = true;
                this.col_cost_amt_backf_novat.Visible = true;
                this.col_cost_amt_backf_novat.ShowInColumnChooser = true;
                this.col_ucost_amt_backa.Visible = true;
                this.col_ucost_amt_backa.ShowInColumnChooser = true;
                this.col_cost_amt_backa.Visible = true;
                this.col_cost_amt_backa.ShowInColumnChooser = true;
                this.col_ucost_amt_backa_novat.Visible = true;
                this.col_ucost_amt_backa_novat.ShowInColumnChooser = true;
                this.col_cost_amt_backa_novat.Visible = true;
                this.col_cost_amt_backa_novat.ShowInColumnChooser = true;
            }
            else
            {
                this.col_ucost_amt_backf.Visible = false;
                this.col_ucost_amt_backf.ShowInColumnChooser = false;
                this.col_cost_amt_backf.Visible = false;
                this.col_cost_amt_backf.ShowInColumnChooser = false;
                this.col_ucost_amt_backf_novat.Visible = false;
                this.col_ucost_amt_backf_novat.ShowInColumnChooser = false;
                this.col_cost_amt_backf_novat.Visible = false;
                this.col_cost_amt_backf_novat.ShowInColumnChooser = false;
                this.col_ucost_amt_backa.Visible = false;
                this.col_ucost_amt_backa.ShowInColumnChooser = false;
                this.col_cost_amt_backa.Visible = false;
                this.col_cost_amt_backa.ShowInColumnChooser = false;
                this.col_ucost_amt_backa_novat.Visible = false;
                this.col_ucost_amt_backa_novat.ShowInColumnChooser = false;
                this.col_cost_amt_backa_novat.Visible = false;
                this.col_cost_amt_backa_novat.ShowInColumnChooser = false;
            }

            // The item is appended after whatever the combo already holds; GetWhere reads
            // cmbSampleExcept only by SelectedIndex, where 3 applies the slip_type filter, so the
            // order of items decides which filter each choice applies.
            this.cmbSampleExcept.Items.Add(Properties.Resources.Str03139 + "(" + Properties.Resources.Str12010 + ")");  // 샘플+(상품권)
            // box_price is selected by GetTypeSQL_0 only when AddonBoxPrice is on and cmbType is
            // 0, so with the option off the column is hidden; with it on, the column gets price
            // decimals and is offered in the column chooser.
            if (!GVar.ConfigDB.AddonBoxPrice)
            {
                dataGrid1.SetColumnHidden("box_price", true);// BOX당판매단가
            }
            else
            {
                dataGrid1.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum);// BOX당판매단가
                dataGrid1.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;
            }

            // buyprice and boxbuyprice are selected by GetTypeSQL_0 only when AddonMarsaYn is on,
            // so with it off they are hidden and removed from the column chooser, and cost_self
            // then depends only on the form option chkCostSelfViewYn.
            if(!GVar.ConfigDB.AddonMarsaYn)
            {
                //기본매입가
                dataGrid1.Columns.GetColumnByFieldName("buyprice").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("buyprice").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("boxbuyprice").Visible = false; //BOX매입가
                dataGrid1.Columns.GetColumnByFieldName("boxbuyprice").ShowInColumnChooser = false;

                // 자가원가
                if (Convert.ToBoolean(m_cfgForm.GetValue("chkCostSelfViewYn", false.ToString())) == false)
                {
                    dataGrid1.Columns.GetColumnByFieldName("cost_self").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("cost_self").ShowInColumnChooser = false;
                }
                else
                {
                    dataGrid1.Columns.GetColumnByFieldName("cost_self").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("cost_self").ShowInColumnChooser = true;
                }
            }
            else
            {
                //기본매입가
                if (!GVar.Auth.IsShowBuyPrice)
                {
                    // A user without GVar.Auth.IsShowBuyPrice loses cost_self too, whatever
                    // chkCostSelfViewYn holds; the form option is consulted only for users allowed
                    // to see purchase prices.
                    dataGrid1.Columns.GetColumnByFieldName("buyprice").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("buyprice").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("boxbuyprice").Visible = false; //BOX매입가
                    dataGrid1.Columns.GetColumnByFieldName("boxbuyprice").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("cost_self").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("cost_self").ShowInColumnChooser = false;
                }
                else
                {
                    dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum);
                    dataGrid1.SetColumnTypeNumber("boxbuyprice", GVar.ConfigDB.OptPriceDecNum);

                    // 자가원가
                    if (Convert.ToBoolean(m_cfgForm.GetValue("chkCostSelfViewYn", false.ToString())) == false)
                    {
                        dataGrid1.Columns.GetColumnByFieldName("cost_self").Visible = false;
                        dataGrid1.Columns.GetColumnByFieldName("cost_self").ShowInColumnChooser = false;
                    }
                    else
                    {
                        dataGrid1.Columns.GetColumnByFieldName("cost_self").Visible = true;
                        dataGrid1.Columns.GetColumnByFieldName("cost_self").ShowInColumnChooser = true;
                    }   
                }
            }
            
        }


        /// <summary>
        /// Get The Condition SQL
        /// </summary>
        /// <returns>WHERE phrase of SQL</returns>
        private string GetWhere()
        {
            string sWhere = string.Empty;
            string sColCharge = string.Empty;

            // The charge column depends on cmbChType: index 0 uses the customer's charge_code, 1
            // the customer's charge_code2, and any other index the sale line's own charge_code.
            // The same column feeds both the employee join for cmbType 3 and the fbEmployees
            // filter.
            if (cmbChType.SelectedIndex == 0) // 담당자
            {
                sColCharge = "c.charge_code";
            }
            else if (cmbChType.SelectedIndex == 1) // 담당자2
            {
                sColCharge = "c.charge_code2";
            }
            else // 진행직원
            {
                sColCharge = "sd.charge_code";
            }

            sWhere = "";
            // The result starts with FROM and holds the whole join tree ahead of the WHERE
            // conditions; GetTypeSQL_0 appends it straight after its column list.
            sWhere = " FROM  ";

            //거래처분류별, 직원별, 거래처분류별(대), 거래처분류별(중) 그리고 공백이면.
            switch (cmbType.SelectedIndex)
            {
                // Every optional join opens one parenthesis here and closes it at the end of its
                // own JOIN clause below, so each condition here must match the one guarding its
                // join. Example: cmbType 3 with both product groups selected adds three '(' here
                // and three ')' after the employees, pcg2 and pc3 joins.
                case 3: // 직원별
                    sWhere += "(";
                    break;

                case 6: //거래처분류별(중)
                    sWhere += "(";
                    break;

                case 7: //거래처분류별(대)
                    sWhere += "(";
                    break;
            }

            if (cmbProductGroup1.SelectedItems.Count > 0)
            {
                sWhere += "(";
            }
            if (cmbProductGroup2.SelectedItems.Count > 0)
            {
                sWhere += "(";
            }
            if (GVar.ConfigDB.AddonOfficesDirector == true)
            {
                sWhere += "(";
            }
            if (m_bProjectUseYn && cmbType.SelectedIndex == 0)
            {
                sWhere += "(";
            }
            // Seven parentheses open around sale_m; the fixed joins to sd, p, d, c, pc, m and
            // finally c1 close one each, so the fixed part balances by itself and only the
            // optional joins add more.
            sWhere += " (((((((sale_m as s ";
            sWhere += " INNER JOIN sale_d as sd ON s.midx = sd.midx) ";
            sWhere += " INNER JOIN product_m as p on sd.pcode = p.code) ";
            // product_d is matched on the product code and on the slip's office, so a sale line
            // whose product has no product_d row for that office is dropped by the inner join.
            sWhere += " INNER JOIN product_d AS d on p.code = d.pcode and s.ocode = d.ocode) ";
            sWhere += " INNER JOIN customers as c on s.ccode = c.code) ";
            if (GVar.ConfigDB.AddonOfficesDirector == true)
            {
                // office_x_office limits rows to offices linked to the logged-in user's office,
                // matched on the slip's office normally or on the customer's office when
                // chkShareView is checked. The closing '))' ends the ON clause and the parenthesis
                // opened for this join.
                if (this.chkShareView.IsChecked == false)
                    sWhere += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                else
                    sWhere += " INNER JOIN office_x_office ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            }

            sWhere += " INNER JOIN product_category as pc on pc.code = p.prod_cate_code)  ";
            sWhere += " INNER JOIN product_maker AS m ON p.maker_code = m.code)  ";

            // Case 3 joins employees on the charge column chosen above, case 6 joins
            // customer_category on the customer's category, and case 7 joins product_category a
            // second time, as pc2, on pc.parent_code. Other types add no join and opened no
            // parenthesis.
            switch (cmbType.SelectedIndex)
            {
                case 3: // 직원별
                    sWhere += " INNER JOIN employees AS e on " + sColCharge + " = e.code)  ";
                    break;
                case 6: //거래처분류별(중)
                             sWhere += " INNER JOIN customer_category AS g ON c.cust_cate_code = g.code)  ";
                    break;
                case 7: //거래처분류별(대)
                    sWhere += " INNER JOIN product_category AS pc2 ON pc.parent_code = pc2.code) ";
                    break;
            }

            //품목분류(대)
            if (cmbProductGroup1.SelectedItems.Count > 0)
            {
                // The group joins are inner joins added whenever a group is selected, even when a
                // product code later bypasses the group filter, so products without a matching
                // category row still drop out of the result.
                sWhere += " INNER JOIN product_category2 AS pcg2 ON p.prod_cate_code2 = pcg2.code)";
            }

            //품목분류(중)
            if (cmbProductGroup2.SelectedItems.Count > 0)
            {
                sWhere += " INNER JOIN product_category3 AS pc3 ON p.prod_cate_code3 = pc3.code)";
            }

            //프로젝트명으로 검색
            if (m_bProjectUseYn && cmbType.SelectedIndex == 0)
            {
                // ct is joined only for cmbType 0; the project filter further down tests sd.gcode
                // directly and does not need ct.
                sWhere += " LEFT JOIN constrt AS ct ON sd.gcode = ct.code) ";
            }


            // c1 is reached through product_d's cust_buy_code_d; as a LEFT JOIN it keeps lines
            // with no such customer, leaving the c1 columns null.
            sWhere += " LEFT JOIN customers as c1 ON d.cust_buy_code_d  = c1.code) ";
            sWhere += " WHERE ";
            // The constant condition lets every filter below start with AND, whichever filters are
            // active.
            sWhere += " 1 = 1 ";

            //기간 조건
            sWhere += " AND s.dealdate BETWEEN '" + EscapeSqlLiteral(dtpDate.Text1) + "' AND '" + EscapeSqlLiteral(dtpDate.Text2) + "'";

            // 수량1이 0인 경우 조회가 안되는 현상 수정
            // 단, cnt가 0일 때만 안띄움
            sWhere += " AND sd.qty <> 0 ";

            //거래처
            if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
            {
                // Customer filtering takes one source only: the multi-selection if present, else a
                // single customer code, else the office combo, where index 0 applies no office
                // filter.
                if (fbCustomers.Code != string.Empty && fbCustomers.Code != null && fbCustomers.Code != "")
                {
                    sWhere += " AND s.ccode = " + fbCustomers.Code;
                }
                else if (cmbOffice.SelectedIndex > 0)
                {
                    // Unchecked, the office is matched on the slip's office; checked, on the
                    // customer's office, the same choice made for the office_x_office join.
                    if (this.chkShareView.IsChecked == false)
                        sWhere += " AND s.ocode = " + cmbOffice.SelectedValue;
                    else
                        sWhere += " AND c.ocode = " + cmbOffice.SelectedValue; //거래처의 대표지점을 조회
                }
            }
            else
            {
                 // ResultMutiCode is appended directly after 's.ccode ', so it must carry its own
                 // operator and value list.
                 sWhere += " AND s.ccode " + fbCustomers.ResultMutiCode;
            }

            //프로젝트 명으로 검색
            if (m_bProjectUseYn && fbProject.Code != "" && fbProject.Code != null)
            {
                sWhere += string.Format(" and sd.gcode = {0}", fbProject.Code);
            }

            //직원
            if (fbEmployees.Code != string.Empty)
            {
                // Uses the same charge column as the employee join, so changing cmbChType changes
                // which code is compared with the selected employee.
                sWhere += " AND " + sColCharge + " = " + fbEmployees.Code;
            }

            //품목
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                // int.Parse throws FormatException on a non-numeric code, and a code of 0 or less
                // counts as no product and falls through to the name and category filters.
                // Category and group filters therefore apply only when neither a product code nor
                // a product multi-selection is given.
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sWhere += " AND  sd.pcode = " + fbProduct.Code;
                }
                else
                {
                    if (fbProduct.Text != string.Empty)
                    {
                        // No wildcards are added: 'abc' matches only that exact name unless the
                        // user types % or _, which EscapeSqlLiteral leaves unchanged.
                        sWhere += " AND p.name LIKE '" + EscapeSqlLiteral(fbProduct.Text) + "'";
                    }

                    //품목분류
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        // The trailing % makes this a prefix match on code2: a selected value '01'
                        // also matches '0101' and '0102'.
                        sWhere += " AND pc.code2 LIKE '" + EscapeSqlLiteral(cmbProductCategory.SelectedValue?.ToString()) + "%'";
                    }
                    //품목분류(대)
                    if (cmbProductGroup1.SelectedItems.Count > 0)
                    {
                        // GetComboBoxEditString's result is appended right after the column name,
                        // so it must supply the operator as well as the values; pcg2 and pc3 exist
                        // because the joins above were added under the same selection count.
                        sWhere += " AND pcg2.code " + FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1);
                    }

                    //품목분류(중)
                    if (cmbProductGroup2.SelectedItems.Count > 0)
                    {
                        sWhere += " AND pc3.code " + FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2);
                    }
                }
            }
            else
            {
                // As with customers, the product multi-selection text must carry its own operator
                // and list.
                sWhere += " AND sd.pcode " + fbProduct.ResultMutiCode;
            }
            //창고
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                sWhere += " AND sd.scode = " + cmbStoreHouses.SelectedValue?.ToString();
            }
            //품목정보숨김
            if (this.chkProdHidden.IsChecked == true)
            {
                sWhere += " AND p.code1 <> '000000'";
            }

            // 샘플
            if (this.cmbSampleExcept.SelectedIndex == 1)
            {
                // SelectedIndex 0 adds nothing; 1 keeps only lines with a nonzero price, 2 only
                // lines priced at zero, and 3 only slip types 0, 10 and 11.
                sWhere += " AND sd.price <> 0";
            }
            else if (this.cmbSampleExcept.SelectedIndex == 2)
            {
                sWhere += " AND sd.price = 0";
            }
            else if (this.cmbSampleExcept.SelectedIndex == 3)
            {
                sWhere += " AND sd.slip_type in (0,10,11)";
            }

            // 주매입처
            if (fbBuyCustomer.Code != string.Empty && fbBuyCustomer.Code != null && fbBuyCustomer.Code != "")
            {
                // Filtering on c1.code makes the LEFT JOIN act as an inner match: once a buying
                // customer is chosen, lines with no c1 row are dropped.
                sWhere += " AND c1.code = " + fbBuyCustomer.Code;
            }

            // 제조사
            if (this.cmbProductMaker.SelectedIndex > 0)
            {
                sWhere += " AND p.maker_code = " + cmbProductMaker.SelectedValue?.ToString();
            }
            return sWhere;
        }

        /// <summary>
        /// Escapes text placed inside a quoted SQL string literal.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            // Null becomes empty, and backslashes are doubled before quotes so that a backslash
            // from the input can't escape the quote after it. Example: O'Brien becomes O''Brien,
            // and \' becomes \\''. LIKE wildcards pass through unchanged.
            return (value ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
        }
        #endregion

        #region 테이블구성(정상품목)

        /// <summary>
        /// 테이블구성(정상품목)
        /// </summary>
        /// <param name="sFidName">sFidName </param>
        /// <returns></returns>
        private string GetTypeSQL_0(string sFidName)
        {
            // Returns the column list for one row per sale line, followed by GetWhere's FROM and
            // WHERE text and ') AS a'; the opening of that derived table comes from the caller.
            // sFidName is inserted verbatim as the sale column, and ucost, usale, prft and rate
            // are returned as 0 here.
            string strSQL = string.Empty;

            string sComp = this.m_bChangeCompname ? "c.comp_name" : "c.comp_alias";

            strSQL = " concat(s.dealdate,' ', " + sComp + ") as cname";
            strSQL += " ,sd.pcode as code, p.code1, p.code2, p.pce_bcode1, sd.pname";
            strSQL += " ,p.packqty, p.bowlpackqty"; //수정(20160405) box, bowl 전체수량 필요해서
            strSQL += " ,sd.pnorm, p.unit,pc.name as pcname";
            strSQL += " ,sd.box_qty as sumboxqnt ";
            strSQL += " ,sd.bowl_qty as sumbowlqnt ";
            strSQL += " ,sd.pce_qty as sumpceqnt ";

            strSQL += " ,sd.qty as sumqnt";
            strSQL += " ,0 as ucost";

            #region 원가 과세/면세 분리, 부가세 설정 적용
            // cost
            if (m_sCalcCol.Equals("sd.cost_amt") && bool.Parse(m_cfgForm.GetValue("영업이익현황_기본매입가부가세제외", "False")))
            {
                // cost is m_sCalcCol, optionally scaled by the buying customer's discount rate (a
                // null rate counts as 0) and, when the column is sd.cost_amt and the VAT option is
                // on, by 10/11. Example: 11000 with a rate of 10 gives 11000 × 90/100 = 9900, then
                // 9900 × 10/11 = 9000. bool.Parse throws if a stored option isn't True or False.
                if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")))
                    strSQL += " , (" + m_sCalcCol + " * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
                else
                    strSQL += " , (" + m_sCalcCol;
            }
            else
            {
                if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")))
                    strSQL += " , " + m_sCalcCol + " * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
                else
                    strSQL += " , " + m_sCalcCol;
            }
            // With chkDisUse checked, a line with negative qty whose remarks contain '(폐기'
            // contributes 0 cost; every other line keeps the factor 1.
            if (this.chkDisUse.IsChecked == true)
            {
                strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";
            }
            // The parenthesis opened before m_sCalcCol is closed only here, under the same
            // condition, so the two tests must stay identical or the SQL will not parse.
            if (m_sCalcCol.Equals("sd.cost_amt") && bool.Parse(m_cfgForm.GetValue("영업이익현황_기본매입가부가세제외", "False")))
            {
                strSQL += ") * 10/11 as cost";
            }
            else
            {
                strSQL += " as cost";
            }



            // cost_amt_backf
            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")))
            {
                // The four cancel-cost columns get the same discount and disposal factors as cost
                // but never the 10/11 factor.
                strSQL += " , sd.cost_amt_backf * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            }
            else
            {
                strSQL += " , sd.cost_amt_backf";
            }
            if (this.chkDisUse.IsChecked == true)
            {
                strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";
            }
            strSQL += " as cost_amt_backf";


            // cost_amt_backf_novat
            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")))
            {
                strSQL += " , sd.cost_amt_backf_novat * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            }
            else
            {
                strSQL += " , sd.cost_amt_backf_novat";
            }
            if (this.chkDisUse.IsChecked == true)
            {
                strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";
            }
            strSQL += " as cost_amt_backf_novat";


            // cost_amt_backa
            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")))
            {
                strSQL += " , sd.cost_amt_backa * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            }
            else
            {
                strSQL += " , sd.cost_amt_backa";
            }
            if (this.chkDisUse.IsChecked == true)
            {
                strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";
            }
            strSQL += " as cost_amt_backa";


            // cost_amt_backa_novat
            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")))
            {
                strSQL += " , sd.cost_amt_backa_novat * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            }
            else
            {
                strSQL += " , sd.cost_amt_backa_novat";
            }
            if (this.chkDisUse.IsChecked == true)
            {
                strSQL += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";
            }
            strSQL += " as cost_amt_backa_novat";
            #endregion
            strSQL += " , 0 as usale";
            strSQL += " ," + sFidName + " as sale";
            strSQL += " ,0 as prft";
            strSQL += " ,0 as rate";
            // buy_dcrate is reported with null read as 0, matching the factor used in the cost
            // columns.
            strSQL += " ,IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate) as buy_dcrate";
            strSQL += " ,s.remarks";
            strSQL += " ,sd.remarks as remarks_det";
            strSQL += " ,s.dealdate, c.code as ccode ";
            strSQL += " , m.name as makername";
            strSQL += " , d.baseprice";
            if(GVar.ConfigDB.AddonMarsaYn)
            {
                // boxbuyprice is buyprice times packqty: 500 with a pack of 20 gives 10000. Both
                // appear only with AddonMarsaYn, which is why InitSpread hides them otherwise.
                strSQL += " , d.buyprice, (d.buyprice * p.packqty) as boxbuyprice";
            }
            strSQL += " , sd.midx, sd.seq";

            if (GVar.ConfigDB.AddonBoxPrice && cmbType.SelectedIndex == 0)
                strSQL += ", sd.box_price";

            strSQL += ", s.midx as midx_s";

            //off일 경우 sd.cost_self = 0으로 넣음. 그래서 여기서 조건 다시 체크
            if (bool.Parse(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString())))
                strSQL += " , sd.cost_self";

            strSQL += " , c.comp_name, c.comp_alias";
            strSQL += " , '' as ecode";

            // ct.const_name needs the ct alias, which GetWhere joins only when cmbType is 0, so
            // with projects on this column list holds only for that report type.
            if (m_bProjectUseYn)
                strSQL += ", ct.const_name";
            strSQL += ", c1.comp_alias AS cust_buy_name";
            if (GVar.ConfigDB.AddonJejoPro)     // 묶음제품 관련 요청
                strSQL += " ,IF(d.makeprice IS NULL, 0, d.makeprice) as makeprice";

            // 거래처 코드1, 2 추가
            strSQL += ", c.code1 AS cust_code1, c.code2 AS cust_code2";
            // 중량 추가
            strSQL += ", p.prod_wt";

            // GetWhere supplies FROM, the joins and WHERE; ') AS a' then closes the derived table
            // the caller opened.
            strSQL += GetWhere();
            strSQL += ") AS a";

            return strSQL;
        }
        #endregion
    }
}
