/*
 * Loads per-customer purchase and sales deal rows, with each customer's opening balances, into
 * m_dtTable2_1 for the second sheet. The deal rows come from the subquery text returned by
 * Refresh_Sheet2_3. That subquery is left-joined, so customers without deals still appear once.
 * The customer filter, staff-charge restriction, balance month and sort order are appended from
 * the form's controls and global settings. On a query failure the error goes to
 * GMod.ExceptionCommon and m_dtTable2_1 keeps its earlier value.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    public partial class BuySaleCombineReportUC
    {
        #region 업무 관련 Member Method

        #region 화면 Member Method

        private void Refresh_Sheet2_1(string _sWHERE, string _sDateFrom, string LastMonth)
        {
            string strSql = string.Empty;
            // The outer select wraps the whole query and adds three zero-valued columns,
            // buy_balance, sale_balance and setoff_balance, which nothing in this method fills.
            strSql = @" SELECT a.*, '0' + 0.0 as buy_balance, '0' + 0.0 as sale_balance, '0' + 0.0 as setoff_balance FROM (";
            // With the project addon on and a project chosen, both opening balances are returned
            // as zero instead of the stored begin_arrear and begin_recvbl.
            if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty)
            {
                strSql = strSql + @" SELECT c.code, c.code1, '0' + 0.0 as balance_buy, '0' + 0.0 as balance_sale";
            }
            else
            {
                strSql = strSql + @" SELECT c.code, c.code1, b.begin_arrear as balance_buy, b.begin_recvbl as balance_sale";
            }
            strSql = strSql + @", c.comp_name, c.comp_alias, c.telno, c.hpno, c.faxno, c.ceo_name, CONCAT(c.zipcode , ' ', c.addr_m , ' ', c.addr_d) as address";
            strSql += @", j1.ccode, j1.dealdate, j1.buy_price, j1.pay_price, j1.sale_price, j1.recv_price, j1.type";
            // Payment-detail columns are returned as empty strings for every row here.
            strSql += @", '' AS dealtype, '' AS card_name, '' AS cardnumber, '' AS bankalias, '' AS bank_name, '' AS bi_name, '' AS expiredate";
            strSql += ", c.code2";
            strSql += @", c.comp_sn ";
            strSql = strSql + @" FROM ((customers as c";
            // Because this is an inner join, only customers that have a begin-balance row for the
            // month filtered below appear at all.
            strSql = strSql + @" INNER JOIN customer_begin_balance as b on (c.code = b.ccode))";
            strSql = strSql + @" LEFT JOIN (";
            strSql += Refresh_Sheet2_3(_sWHERE);
            strSql = strSql + @") as j1 on (c.code = j1.ccode))";

            // Exactly one WHERE is emitted across these two blocks. It filters on the multi-code
            // selection, the single code, or the office, so every later clause can start with AND.
            if (this.fbCustomersBuy.ResultMutiCode == null || this.fbCustomersBuy.ResultMutiCode == "")
            {
                if (this.fbCustomersBuy.Code != string.Empty)
                {
                    strSql = strSql + @" WHERE c.code = " + int.Parse(this.fbCustomersBuy.Code).ToString();
                }
            }
            else
            {
                // ResultMutiCode is appended verbatim after c.code, so it must carry its own
                // operator, such as an IN list.
                strSql = strSql + @" WHERE c.code " + String.Format(@"{0}", this.fbCustomersBuy.ResultMutiCode);
            }

            if (this.fbCustomersBuy.Code == string.Empty)
            {
                if (this.fbCustomersBuy.ResultMutiCode == "" || this.fbCustomersBuy.ResultMutiCode == null)
                {
                    strSql = strSql + @" WHERE c.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                    if (this.checkbox1.IsChecked == true)
                    {
                        strSql = strSql + @" AND c.biztype = " + 2.ToString();
                    }
                    // Index 0 of each category combo means no category filter.
                    if (this.cmbCustomerCategory.SelectedIndex > 0)
                    {
                        strSql = strSql + @" AND c.cust_cate_code = " + this.cmbCustomerCategory.SelectedValue?.ToString();
                    }
                    if (this.cmbCustomerCategory2.SelectedIndex > 0)
                    {
                        strSql = strSql + @" AND c.cust_cate2_code = " + this.cmbCustomerCategory2.SelectedValue?.ToString();
                    }
                    if (this.cmbCustomerCategory3.SelectedIndex > 0)
                    {
                        strSql = strSql + @" AND c.cust_cate3_code = " + this.cmbCustomerCategory3.SelectedValue?.ToString();
                    }
                    //숨김업체 제외
                    if (Boolean.Parse(m_cfgForm.GetValue("매입매출집계_관리안함업체제외", "false")))
                    {
                        strSql += " AND c.hidden = 0";
                    }
                }
            }

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (!GVar.Auth.IsEnabledTotalCustomerYn)
                {
                    strSql += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }
            else
            {
                if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS",
                                        J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true))
                {
                    // The parentheses keep the OR inside this restriction, so a customer charged
                    // to the user as second contact does not bypass the filters before it.
                    strSql += string.Format(" AND (c.charge_code = {0}",
                                                GVar.LoginUser.UserCode);
                    strSql += string.Format(" OR c.charge_code2 = {0})",
                                                GVar.LoginUser.UserCode);
                }
            }

            if (this.fbEmployees.Code != string.Empty && this.CmbUserType.SelectedIndex == 0)
            {
                strSql = strSql + @" AND c.charge_code = " + int.Parse(this.fbEmployees.Code).ToString();
            }
            // The month text loses its hyphens, so a value shaped YYYY-MM becomes YYYYMM to match
            // yyyymm.
            strSql = strSql + @" AND b.yyyymm = " + LastMonth.Replace("-", "");
            strSql += @" ORDER BY code, dealdate";
            strSql += @" ) as a";
            // Index 0 sorts by customer code and deal date; any other choice sorts by name and
            // alias first.
            if (this.cmbOrderBY.SelectedIndex == 0)
            {
                strSql += @" ORDER BY code, dealdate";
            }
            else
            {
                strSql += @" ORDER BY comp_name, comp_alias, code, dealdate";
            }

            try
            {
                // On success the new table replaces m_dtTable2_1.
                this.m_dtTable2_1 = GVar.Db.GetDataTable(strSql, true, false);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true, "");
                return;
            }
        }

        #endregion 화면 Member Method
        #endregion 업무 관련 Member Method
    }
}
