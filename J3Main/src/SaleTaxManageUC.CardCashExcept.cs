/*
 * Recalculates the sale summary rows of the tax invoice screen so that money received by card, by
 * cash, or by both is taken out of the invoiceable amount, and builds the SQL join and filter
 * fragments that mark deals with card or cash receipts. SetCardCommodLeftJoin_New and
 * SetCashCommodLeftJoin_New must run before CalcCardOrCashExeptSum, because it appends
 * m_sLeftJoin, m_sLeftJoin_cash and m_sWhere_cash to its query. All three methods read the same
 * filter controls and m_key_code, so the join targets the same deals as the sum query. The two
 * checkbox handlers save their state to m_cfgForm and re-run the query. UpdateRemarks caches three
 * print settings and rewrites the remarks column only when one of them changes.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;
using MjWpfForms;
using MjLib;
using J3Main.UserControls;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// SaleTaxManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleTaxManageUC : MdiChildCommon
    {
        /// <summary>
        /// Changes dtSale in place and returns it: rows are adjusted per customer code, and rows
        /// left with nothing to invoice are deleted. bCard removes the card-paid part of each deal,
        /// bCash removes the cash-paid part, and both together keep only what was paid neither way.
        /// </summary>
        private DataTable CalcCardOrCashExeptSum(DataTable dtSale, bool bCard, bool bCash)
        {
            // With no rows there is nothing to adjust, and the table is returned unchanged without
            // an except_midx column.
            if (dtSale == null || dtSale.Rows.Count == 0)
            {
                return dtSale;
            }
            if (bCard == false && bCash == false)
            {
                return dtSale;
            }

            // Holds a comma list of the deal indexes whose whole amount was excluded. The column
            // is added before the query so that every later return path hands back a table that
            // has it.
            if (dtSale.Columns.Contains("except_midx") == false) dtSale.Columns.Add("except_midx");

            string sql = string.Empty;

            // The outer query totals the receive rows per deal and customer. Because cardamount
            // and excardamount split each amount on the same dealtype test, their sum is the
            // deal's whole received amount.
            sql = "SELECT";
            sql += " a.dealidx, a.ccode, ";

            sql += " SUM(a.cardamount) AS cardamount,";
            sql += " SUM(a.excardamount) AS excardamount,";
            sql += " SUM(a.cashamount) AS cashamount,";
            sql += " SUM(a.excashamount) AS excashamount";

            sql += " FROM";
            // The inner select puts each receive amount into exactly one of the card pair and one
            // of the cash pair, so each pair adds up to the same total.
            sql += " ( SELECT";
            sql += " a.dealidx, a.ccode,";

            sql += " case when a.dealtype = 1 then a.amount ELSE 0 END AS cardamount,";
            sql += " case when a.dealtype <> 1 then a.amount ELSE 0 END AS excardamount,";

            // Cash means dealtype 0 with approvaltype not 0 or 4. This is the same approvaltype
            // test SetCashCommodLeftJoin_New uses for rr2.
            sql += " case when a.dealtype = 0 AND approvaltype NOT IN (0, 4) THEN a.amount ELSE 0 END AS cashamount,";
            sql += " case when a.dealtype <> 0 OR approvaltype IN (0, 4) THEN a.amount ELSE 0 END AS excashamount ";

            sql += " FROM receive AS a";

            // The joined subquery chooses which receive rows count. It is the uninvoiced sale
            // lines (taxno IS NULL) under the screen filters. GROUP BY r.nidx gives one row per
            // receive entry even though joining sale_d repeats it once per line.
            sql += " INNER JOIN (";

            sql += " SELECT r.nidx";
            sql += " FROM ((((sale_m a";
            sql += " INNER JOIN sale_d b ON a.midx = b.midx )";
            sql += " INNER JOIN customers c ON a.ccode = c.code )";
            sql += " INNER JOIN employees AS e ON c.charge_code = e.code )";
            sql += " INNER JOIN receive AS r ON r.dealidx = a.midx )";
            sql += " WHERE b.taxno IS NULL ";

            // A value of -1 means list mode, where every screen filter applies. Any other value
            // limits the query to that single sale master (midx) and its office.
            if (m_key_code == -1)
            {
                if (cmbOffice.SelectedValue != null)
                {
                    sql += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
                }

                sql += string.Format(" and a.dealdate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);


                //담당부서정보가 있으면
                if (this.CmbUserType.SelectedIndex == 0)
                {
                    // Whether the employee is matched on charge_code or charge_code2 depends on
                    // the user type combo.
                    if (this.fbEmployees.Code != "" && this.fbEmployees.Code != null)
                    {
                        sql += string.Format(" and c.charge_code = {0}", this.fbEmployees.Code);
                    }
                }
                else if (this.CmbUserType.SelectedIndex == 1)
                {
                    if (this.fbEmployees.Code != "" && this.fbEmployees.Code != null)
                    {
                        sql += string.Format(" and c.charge_code2 = {0}", this.fbEmployees.Code);
                    }
                }

                // These filters can be added on top of the employee filter. A user without the
                // all-customer right or permission only sees customers whose charge_code is their
                // own user code.
                if (GVar.ConfigDB.AddonMarsaYn == true)
                {
                    if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                    {
                        sql += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }
                else
                {
                    if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false) == false)
                    {
                        sql += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }

                // ResultMutiCode is appended directly after c.code, so it must carry its own
                // operator and list. A single Code is used only when it is empty.
                if (this.fbCustomers.ResultMutiCode != string.Empty)
                {
                    sql += string.Format(" and c.code {0}", fbCustomers.ResultMutiCode);
                }
                else if (this.fbCustomers.Code != "" && this.fbCustomers.Code != null)
                {
                    sql += string.Format(" and c.code = {0}", this.fbCustomers.Code);
                }

                //사업자번호가 없는 거래처 표기 및 발행 제외
                if (chkNoCompNo.IsChecked == true)
                {
                    // Leaves out customers whose comp_sn is an empty string.
                    sql += " and c.comp_sn <> '' ";
                }

                // Index 0 of each group combo means no group filter.
                if (cmbGroup1.SelectedIndex > 0)
                {
                    sql += string.Format(" AND c.cust_cate_code = {0}", cmbGroup1.SelectedValue);
                }
                if (cmbGroup2.SelectedIndex > 0)
                {
                    sql += string.Format(" AND c.cust_cate2_code = {0}", cmbGroup2.SelectedValue);
                }
                if (cmbGroup3.SelectedIndex > 0)
                {
                    sql += string.Format(" AND c.cust_cate3_code = {0}", cmbGroup3.SelectedValue);
                }

                // m_sSel_Stand supplies the IN list and is expected to match the taxptype items
                // selected in the combo.
                if (this.cmbTaxptype_Stand.SelectedItems.Count > 0)
                {
                    sql += string.Format(" AND c.taxptype IN ({0})", this.m_sSel_Stand);
                }

                if (this.m_bProjectView == true)
                {
                    if (this.fbProject.Code != "" && this.fbProject.Code != null)
                    {
                        sql += string.Format(" and b.gcode = {0}", this.fbProject.Code);
                    }
                }

                // Index 1 keeps only acnt_stat 2, index 2 keeps only acnt_stat 0, and index 0 adds
                // no condition.
                if (this.cmbAcntType_Stand.SelectedIndex == 1)//1 : 발행
                {
                    sql += string.Format(" and a.acnt_stat = 2");
                }
                else if (this.cmbAcntType_Stand.SelectedIndex == 2)//2 : 미발행
                {
                    sql += string.Format(" and a.acnt_stat = 0");
                }
                // Index 0 of cmb0Skip leaves out zero-total sale lines.
                if (this.cmb0Skip.SelectedIndex == 0)
                {
                    sql += string.Format(" and b.tot_amt <> 0");
                }
            }
            else
            {
                sql += string.Format(" AND a.midx = {0}", m_key_code);

                if (cmbOffice.SelectedValue != null)
                {
                    sql += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
                }
            }
            // Added in both modes, so zero-total lines and taxptype values outside 0 to 5 are
            // always left out.
            sql += " AND c.taxptype IN(0, 1, 2, 3, 4, 5) AND b.tot_amt <> 0 ";

            if (GVar.ConfigDB.AddonMelsavia)
            {
                sql += " AND a.signup_ing = 0";
            }
            // Closes the receive subquery. From here on, alias a is the per-deal receive table,
            // which has dealidx and no midx.
            sql += " GROUP BY r.nidx) AS b ON a.nidx = b.nidx) AS a";
            // The stored join fragments join on a.midx. They are rewritten to a.dealidx so they
            // match the derived table, and an empty fragment adds nothing.
            sql += m_sLeftJoin.Replace("on a.midx = rr.dealidx", "on a.dealidx = rr.dealidx");
            sql += m_sLeftJoin_cash.Replace("on a.midx = rr2.dealidx", "on a.dealidx = rr2.dealidx");

            // The constant true condition lets every appended fragment begin with "and".
            sql += " WHERE 1=1 ";
            sql += m_sWhere;
            sql += m_sWhere_cash;
            sql += " GROUP BY a.dealidx, a.ccode";
            DataTable dt = GVar.Db.GetDataTable(sql);

            // If no receive rows match, nothing is excluded and only the except_midx column has
            // been added.
            if (dt == null || dt.Rows.Count == 0)
            {
                return dtSale;
            }

            //삭제되는 row
            List<DataRow> listRemainRow = new List<DataRow>();

            // Each row is one deal of one customer. One customer can appear in several rows, and
            // each deal adjusts that customer's rows again on top of the previous result.
            foreach (DataRow dr in dt.Rows)
            {                
                // dtSale is matched by its code column, so it holds one row per tax type for each
                // customer.
                DataRow[] drSale = dtSale.Select(" code = " + dr["ccode"].ToString());
                if (drSale.Length == 0)
                {
                    continue;
                }

                //각 거래처에서..과세/ 영세/ 면세 존재하는지 알아냄.
                double dSupAmt = 0;
                double dVat = 0;
                double dCalcVat = 0;
                double dFree = 0;
                double dCalcFree = 0;
                double dCalcZero = 0;

                double dCalcPrice = 0;

                double dNow_Free = 0;

                double dTotal = 0;

                //과세/영세/면세 구분
                string sdealidx = dr["dealidx"].ToString();

                // Gets the deal's line totals per tax_type. Each tax type is read at most once,
                // and types that are absent stay 0.
                string sql2 = "SELECT a.tax_type, SUM(a.tot_amt) AS tot_amt FROM sale_d AS a";
                sql2 = sql2 + " WHERE a.midx = " + dr["dealidx"].ToString();
                sql2 += " GROUP BY a.tax_type";
                DataTable dt2 = GVar.Db.GetDataTable(sql2);
                foreach (DataRow drDetails in dt2.Rows)
                {
                    if (int.Parse(drDetails["tax_type"].ToString()) == (int)TaxTypeEnum.SALE)
                    {
                        dTotal = double.Parse(drDetails["tot_amt"].ToString());
                    }
                    else if (int.Parse(drDetails["tax_type"].ToString()) == (int)TaxTypeEnum.ZERO)
                    {
                        dNow_Free = double.Parse(drDetails["tot_amt"].ToString());
                    }
                    else if (int.Parse(drDetails["tax_type"].ToString()) == (int)TaxTypeEnum.NOTAX)
                    {
                        dFree = double.Parse(drDetails["tot_amt"].ToString());
                    }
                }                

                //카드/현금합
                double dCardAmountSum = 0;
                double dCardAmountSum_Except = 0;                
                // With both flags set, total minus card minus cash is the amount received neither
                // way. For example, with total 500, card 200 and cash 100, 200 remains.
                if (bCard == true && bCash == true)
                {
                    double dexcardamount = double.Parse(dr["cardamount"].ToString()) + double.Parse(dr["excardamount"].ToString());
                    double dcardamount = double.Parse(dr["cardamount"].ToString());
                    double dcashamount = double.Parse(dr["cashamount"].ToString());
                    dCardAmountSum_Except = dexcardamount - dcardamount - dcashamount;
                }
                else if (bCard == true)
                {
                    dCardAmountSum_Except = double.Parse(dr["excardamount"].ToString());
                }
                else if (bCash == true)
                {
                    dCardAmountSum_Except = double.Parse(dr["excashamount"].ToString());
                }
                // Keeps the untouched amount, because dCardAmountSum_Except is used up during the
                // split below.
                dCardAmountSum = dCardAmountSum_Except;

                // When nothing is left after the exclusion, all three allocated amounts stay 0, so
                // the deal's whole contribution is removed from the rows.
                if (dCardAmountSum_Except <= 0)
                {                    
                    dCalcVat = 0;
                    dCalcFree = 0;
                    dCalcZero = 0;
                }
                else
                {
                    //라인 결제이력이 하나는 존재해야 함.
                    if (dt2.Rows.Count > 0)
                    {
                        //면세
                        if (dFree > 0)
                        {
                            // The remaining amount fills the tax-exempt (NOTAX) total first. With
                            // 150 remaining and dFree 100, dVat is -50, so dCalcFree becomes 100
                            // and 50 is passed on.
                            dCalcPrice = dCardAmountSum_Except;
                            dSupAmt = dFree;
                            dVat = dSupAmt - dCalcPrice;

                            if (dVat <= 0)
                            {
                                dCalcFree = dSupAmt;
                                dCardAmountSum_Except = Math.Abs(dVat);
                            }
                            else
                            {
                                dCalcFree = dCalcPrice;
                                dCardAmountSum_Except = 0;
                            }
                        }

                        //영세
                        if ((dCardAmountSum_Except > 0) && (dNow_Free > 0))
                        {
                            // What is left then fills the zero-rated total. With 50 remaining and
                            // 30 zero-rated, dCalcZero becomes 30 and 20 is passed on.
                            dCalcPrice = dCardAmountSum_Except;
                            dSupAmt = dNow_Free;
                            dVat = dSupAmt - dCalcPrice;

                            if (dVat <= 0)
                            {
                                dCalcZero = dSupAmt;
                                dCardAmountSum_Except = Math.Abs(dVat);
                            }
                            else
                            {
                                dCalcZero = dCalcPrice;
                                dCardAmountSum_Except = 0;
                            }
                        }

                        //남은 금액은 과세에 반영
                        if (dCardAmountSum_Except > 0)
                        {
                            // Whatever remains after those two goes to the taxable (SALE) amount.
                            // In the example that is 20.
                            dCalcVat = dCardAmountSum_Except;
                        }
                    }
                }

                // Each customer row matches one tax type, given by tax_yn.
                foreach (DataRow dr2 in drSale)
                {
                    //과세 : vat : 1
                    //영세 : vat : 2
                    //면세 : vat : 0
                    int itax_yn = int.Parse(dr2["tax_yn"].ToString());

                    double dTotalSale = 0;
                    // Only an exact 0 marks the deal as fully excluded. Split and Contains keep
                    // the comma list free of duplicates when the same row is visited again.
                    if (dCardAmountSum == 0)
                    {
                        string sexcept_midx = dr2["except_midx"].ToString();
                        if (string.IsNullOrEmpty(sexcept_midx) == true)
                        {
                            dr2["except_midx"] = sdealidx;
                        }
                        else
                        {
                            if (sexcept_midx.Split(',').Contains(sdealidx) == false)
                            {
                                dr2["except_midx"] = sexcept_midx + "," + sdealidx;
                            }
                        }
                    }

                    // The row's current total loses this deal's line total for its tax type and
                    // gets the kept part instead. For example, 1000 - 300 + 20 = 720.
                    if (itax_yn == (int)TaxTypeEnum.SALE)//1
                    {
                        dTotalSale = double.Parse(dr2["tot_amt"].ToString()) - dTotal + dCalcVat;
                    }
                    else if (itax_yn == (int)TaxTypeEnum.ZERO)//2
                    {
                        dTotalSale = double.Parse(dr2["tot_amt"].ToString()) - dNow_Free + dCalcZero;
                    }
                    else if (itax_yn == (int)TaxTypeEnum.NOTAX)//0
                    {
                        dTotalSale = double.Parse(dr2["tot_amt"].ToString()) - dFree + dCalcFree;
                    }

                    // Rows at or below 0 are only queued for deletion and keep their old amounts.
                    // A row can be queued by several deals.
                    if (dTotalSale <= 0)
                    {
                        listRemainRow.Add(dr2);
                        continue;
                    }

                    double dNowVat = 0;
                    double dNowSup = dTotalSale;

                    if (itax_yn == (int)TaxTypeEnum.SALE)
                    {
                        TaxCalculateType vatType;
                        // The VAT split depends on the customer's VAT type. ADD_TAX is handled the
                        // same as INCLUDE, so VAT comes out of the total, and any other type gives
                        // 0 VAT with the whole total as supply.
                        vatType = (TaxCalculateType)CustomersTable.GetVatType(GVar.Db, GMod.ConvertToInt(dr2["code"].ToString()));

                        if (vatType == TaxCalculateType.ADD_TAX)//부가+
                        {
                            vatType = TaxCalculateType.INCLUDE;
                        }

                        dNowVat = vatType == TaxCalculateType.INCLUDE ? FnPrice.CalcVatIncluding(dTotalSale) : 0;
                        dNowSup = dTotalSale - dNowVat;
                    }

                    dr2["sup_amt"] = dNowSup;
                    dr2["vat"] = dNowVat;
                    dr2["tot_amt"] = dTotalSale;

                    // The _back columns get the same recalculated values as the displayed columns.
                    dr2["tot_amt_back"] = dTotalSale;
                    dr2["sup_amt_back"] = dNowSup;
                    dr2["vat_back"] = dNowVat;                    
                }
            }

            // The RowState check stops a row queued by more than one deal from having Delete
            // called on it again.
            foreach (DataRow dr in listRemainRow)
            {
                if (dr.RowState != DataRowState.Deleted)
                {
                    dr.Delete();
                }
            }
            // Makes the deletions final so the rows leave the table, and clears the changed state
            // of the edited rows.
            dtSale.AcceptChanges();

            return dtSale;
        }

        /// <summary>
        /// 카드 코멘트 조인 쿼리
        /// </summary>
        private void SetCardCommodLeftJoin_New()
        {
            string sWhere = "";

            // A cmbCardView value above 0 builds the rr join. Otherwise m_sLeftJoin becomes empty
            // and no card join is added. The setting must be stored as an integer, or int.Parse
            // throws.
            if (int.Parse(m_cfgForm.GetValue("cmbCardView", "0").ToString()) > 0)
            {
                sWhere = "";
                sWhere += " LEFT join ( ";

                // rr lists each deal index once if it has at least one receive row with a
                // card_code, under the same office, customer, date or single-key filters as the
                // sale query.
                sWhere += " SELECT DISTINCT r.dealidx";
                sWhere += " FROM ((((sale_m AS a";
                sWhere += " INNER JOIN sale_d AS b ON a.midx = b.midx)";
                sWhere += " INNER JOIN customers AS c ON a.ccode = c.code)";
                sWhere += " INNER JOIN employees AS e ON c.charge_code = e.code)";
                sWhere += " INNER JOIN receive AS r ON a.midx = r.dealidx)";
                sWhere += " WHERE b.taxno IS NULL ";

                if (m_key_code == -1)
                {
                    if (cmbOffice.SelectedValue != null)
                    {
                        sWhere += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
                    }

                    if (this.fbCustomers.ResultMutiCode != string.Empty)
                    {
                        sWhere += string.Format(" and a.ccode {0}", fbCustomers.ResultMutiCode);
                    }
                    else if (this.fbCustomers.Code != "" && this.fbCustomers.Code != null)
                    {
                        sWhere += string.Format(" and a.ccode = {0}", this.fbCustomers.Code);
                    }

                    sWhere += string.Format(" and a.dealdate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);
                }
                else
                {
                    sWhere += string.Format(" AND r.dealidx = {0}", m_key_code);
                    if (cmbOffice.SelectedValue != null)
                    {
                        sWhere += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
                    }                    
                }

                sWhere += " AND r.card_code IS NOT NULL  ";

                // Joins on a.midx, which matches sale_m as alias a. CalcCardOrCashExeptSum changes
                // this to a.dealidx for its own query.
                sWhere += " ) as rr on a.midx = rr.dealidx";
            }

            m_sLeftJoin = sWhere;
        }

        /// <summary>
        /// 현금 코멘트 조인 쿼리
        /// </summary>
        private void SetCashCommodLeftJoin_New()
        {
            string sWhere = "";

            // Works like the card join but builds rr2. A deal counts as having cash when any
            // receive row has approvaltype other than 0 or 4.
            if (int.Parse(m_cfgForm.GetValue("cmbCashView", "0").ToString()) > 0)
            {
                sWhere = "";

                sWhere += " LEFT join ( ";

                sWhere += " SELECT DISTINCT r.dealidx";
                sWhere += " FROM ((((sale_m AS a";
                sWhere += " INNER JOIN sale_d AS b ON a.midx = b.midx)";
                sWhere += " INNER JOIN customers AS c ON a.ccode = c.code)";
                sWhere += " INNER JOIN employees AS e ON c.charge_code = e.code)";
                sWhere += " INNER JOIN receive AS r ON a.midx = r.dealidx)";
                sWhere += " WHERE b.taxno IS NULL ";

                if (m_key_code == -1)
                {
                    if (cmbOffice.SelectedValue != null)
                    {
                        sWhere += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
                    }

                    if (this.fbCustomers.ResultMutiCode != string.Empty)
                    {
                        sWhere += string.Format(" and a.ccode {0}", fbCustomers.ResultMutiCode);
                    }
                    else if (this.fbCustomers.Code != "" && this.fbCustomers.Code != null)
                    {
                        sWhere += string.Format(" and a.ccode = {0}", this.fbCustomers.Code);
                    }

                    sWhere += string.Format(" and a.dealdate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);
                }
                else
                {
                    sWhere += string.Format(" AND r.dealidx = {0}", m_key_code);

                    if (cmbOffice.SelectedValue != null)
                    {
                        sWhere += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
                    }                    
                }

                sWhere += " AND r.approvaltype NOT IN (0, 4) ";

                sWhere += " ) as rr2 on a.midx = rr2.dealidx";
            }

            // The join text is stored before sWhere is reused for the filter.
            m_sLeftJoin_cash = sWhere;

            //외상/현금으로 필터링하는 옵션
            switch (int.Parse(m_cfgForm.GetValue("cmbCashView", "0").ToString()))
            {
                // 1 keeps deals without a cash receipt, where rr2 found nothing, and 2 keeps deals
                // with one. When the setting is 0, sWhere is still empty and no filter is added.
                case 1: //외상만
                    sWhere = " and rr2.dealidx is null"; break;
                case 2: //현금만
                    sWhere = " and rr2.dealidx is not null"; break;
            }

            m_sWhere_cash = sWhere;
        }

        private void chkCardAmtExcept_Click(object sender, RoutedEventArgs e)
        {
            // Checking the box turns off the card view combo and resets it to index 0, so the view
            // filter and the exclusion are not used together.
            if (chkCardAmtExcept.IsChecked == true)
            {
                this.cmbCardView.IsEnabled = false;
                this.cmbCardView.SelectedIndex = 0;
            }
            else
            {
                this.cmbCardView.IsEnabled = true;
            }
            // The state is stored as the text of a nullable bool. The query is then re-run by
            // raising the query button's Click event.
            m_cfgForm.SetValue("chkCardAmtExcept", chkCardAmtExcept.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }
        private void chkCashAmtExcept_Click(object sender, RoutedEventArgs e)
        {
            // Same behaviour as the card checkbox, applied to the cash view combo and setting.
            if (chkCashAmtExcept.IsChecked == true)
            {
                this.cmbCashView.IsEnabled = false;
                this.cmbCashView.SelectedIndex = 0;
            }
            else
            {
                this.cmbCashView.IsEnabled = true;
            }
            m_cfgForm.SetValue("chkCashAmtExcept", chkCashAmtExcept.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        //비고 설정이 변경시 비고항목에 계좌번호 및 매출 비고 설정
        private void UpdateRemarks()
        {
            // Runs only when selected rows exist and the reprint radio is checked.
            if ((m_dtTable_Select == null) || m_dtTable_Select.Rows.Count == 0 || this.rdoRePrn_Stand.IsChecked == false)            
                return;

            // bool.Parse throws if a stored value is not a valid bool. The account number is
            // looked up by the login user's office code.
            bool bBigoBankbookYn = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_계좌표기", false.ToString()));
            bool bchkUseSaleBigo = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_매출비고표기", false.ToString()));
            string sBankAccount = GVar.ConfigPC.GetValue("세금계산서인쇄_계좌번호_" + GVar.LoginUser.OfficeCode + "_1", "");

            // The three values are compared with the cached fields, so repeated calls with the
            // same settings leave the remarks as they are. The grid radios are read only when a
            // rewrite happens.
            if ((bBigoBankbookYn != m_bBigoBankbookYn ||
                bchkUseSaleBigo != m_bchkUseSaleBigo ||
                sBankAccount != m_sBankAccount))
            {
                m_sBankAccount = sBankAccount;
                m_bBigoBankbookYn = bBigoBankbookYn;
                m_bchkUseSaleBigo = bchkUseSaleBigo;

                // An account number is shown only when the option is on and an account is stored.
                // It takes priority over the original remarks.
                bool bUseBankbook = bBigoBankbookYn == true && string.IsNullOrEmpty(sBankAccount) == false;

                // The original remarks (m_remarks) are used in the summed grid modes always, and
                // in the detail and deal-number modes only when the sale remarks option is on. In
                // every other case remarks are cleared.
                bool bPrintUseBigo = rdoGrid_Sum.IsChecked == true
                    || rdoGrid_DealnumSum.IsChecked == true
                    || (rdoGrid_Detail.IsChecked == true && bchkUseSaleBigo == true)
                    || (rdoGrid_Dealnum.IsChecked == true && bchkUseSaleBigo == true);

                if (bUseBankbook == true)
                {
                    sBankAccount = "계좌번호 : " + sBankAccount;
                }

                foreach (DataRow dr in m_dtTable_Select.Rows)
                {
                    if (bUseBankbook == true)
                    {
                        dr["remarks"] = sBankAccount;
                    }
                    else if (bPrintUseBigo == true)
                    {
                        dr["remarks"] = dr["m_remarks"];//원본 비고
                    }
                    else
                    {
                        dr["remarks"] = string.Empty;
                    }
                }

                // Accepting the changes keeps the rewritten remarks from showing as pending row
                // edits.
                m_dtTable_Select.AcceptChanges();
            }
        }
    }
}
