/*
 * Builds the per-transaction balance figures for the customer ledger grid and handles several of
 * the ledger screen's filter and action events. Refresh_Sheet2_Trans runs one SQL query that adds
 * together, for each transnum and customer, the opening balance, the in-period sales total and the
 * negated in-period receipts, and stores the result in m_dtTable2_Trans. AddPreBalanceRow_Trans
 * then walks the ledger table customer by customer. It inserts or rewrites a balance header row
 * for each customer, keeps a running remainAmount, fills the m_TotalSummaryValue slots and drops
 * customers whose balance ends at zero. That pass reads m_dtTable2_Trans and m_dtTable2, so both
 * must be loaded before it runs. The remaining handlers save option choices to m_cfgForm, refill
 * the warehouse rack combo boxes, format average price cells, build the account line for a
 * customer and open the receipt entry window.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.Export;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using Newtonsoft.Json.Linq;

#endregion

// 거래처원장

namespace J3Main
{
    /// <summary>
    /// CustomerLedgerReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomerLedgerReportUC : MdiChildCommon
    {
        /// <summary>
        /// 거래처 정보의 시트, 기간동안의 잔액업데이트
        /// (전잔액이 이미 붙어 있으므로, 기간내의 각 거래품목에 대한 잔액을 1라인에 표현한다)
        /// </summary>
        private void Refresh_Sheet2_Trans(string _sWHERE, string _sDateTo)
        {
            string sSQL = string.Empty;
            // sJoinTable stays empty in this method, so the FROM clause of the sales branch starts
            // directly with the parenthesised join.
            string sJoinTable = string.Empty;
            string sBeginDealDate = string.Empty;

            // This lower bound is earlier than any real date, so only _sDateTo limits the
            // in-period branches; the ">= sBeginDealDate" conditions accept every dated row.
            sBeginDealDate = "0000-01-01";

            // 기간 잔액을 포함한다.
            // 해당기간 이후 일자로 계산한다.(sumval)
            // 전잔액기준금액 (sumtot = 판매금액 + 부가세 - 할인된금액 - (입금+할인))

            sSQL = " SELECT a.transnum, a.code, SUM(a.sumtot) AS sumtot FROM (";

            // The outer query wraps three UNION ALL branches and sums them per (transnum, code).
            // When the project add-on is on and a project is chosen, this first branch gives a
            // literal zero, so no carried-over balance enters the sum. Otherwise the balance
            // column named by m_sFieldName does.
            if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty)
            {
                // 프로젝트별 업체별 거래 내역에서는 이월잔액을 표시하지 않는다.
                sSQL += " SELECT b.transnum, c.code, '0.0' + 0.0 as sumtot";
            }
            else
            {
                // m_sFieldName is pasted in as a column of customer_begin_balance_trans, so it
                // must name an existing column there.
                sSQL += " SELECT b.transnum, c.code, b." + m_sFieldName + " as sumtot";
            }

            sSQL += " FROM customers AS c";
            // The inner join means a customer with no row in customer_begin_balance_trans adds
            // nothing through this branch, though its trades can still appear below.
            sSQL += " INNER JOIN customer_begin_balance_trans AS b on (c.code = b.ccode)";
            sSQL += " WHERE 1=1";

            // ResultMutiCode is appended directly after "c.code", so when set it must already
            // carry its own operator and values (for example an IN list). Only when it is empty do
            // the single-customer or office filters apply.
            if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
            {
                if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null)
                {
                    sSQL += string.Format(" AND c.code = {0}", fbCustomersBuy.Code);
                }
                else
                {
                    // With no customer chosen, rows are limited to customers of one office plus
                    // any customer flagged custshare. The office is m_iOcode under the
                    // AddonMarsaYn add-on and the login user's office otherwise.
                    if (GVar.ConfigDB.AddonMarsaYn) sSQL += string.Format(" AND (c.ocode = {0} OR c.custshare = true)", this.m_iOcode);
                    else sSQL += string.Format(" AND (c.ocode = {0} OR c.custshare = true)", GVar.LoginUser.OfficeCode);    //내 사업장거래처 또는 다른회사의 사업장거래처라도 공유 거래처는 조회
                    // Keeps biztype 2 together with the numeric value of m_BizMode; if m_BizMode
                    // casts to 1, the clause reads "(c.biztype = 2 OR c.biztype = 1)".
                    sSQL += " AND (c.biztype = " + 2 + " OR c.biztype = " + (int)m_BizMode + ")"; //거래처가 소비자까지 포함하고있어서 별도로 설정
                    // Unless isChecked[11] is set, only customers with hidden = 0 are kept.
                    if (!isChecked[11]) sSQL += " AND c.hidden = 0";
                }
            }
            else
            {
                sSQL += string.Format(" AND c.code {0}", fbCustomersBuy.ResultMutiCode);
            }

            // The cmbCharge index picks which employee column the chosen employee filters: 0 uses
            // charge_code, 1 uses charge_code2, and 2 adds no condition. An empty fbEmployees.Code
            // adds nothing in any case.
            switch (this.cmbCharge.SelectedIndex)
            {
                case 0: // 영업사원
                    if (fbEmployees.Code != string.Empty)
                    {
                        sSQL += " AND c.charge_code = " + fbEmployees.Code;
                    }
                    break;
                case 1: // 담당자
                    if (fbEmployees.Code != string.Empty)
                    {
                        sSQL += " AND c.charge_code2 = " + fbEmployees.Code;
                    }
                    break;
                case 2: // 영업사원 + 담당자
                    break;
            }

            // Permission filter. Under AddonMarsaYn, a user without IsEnabledTotalCustomerYn sees
            // only customers whose charge_code is their user code. Otherwise, a user lacking the
            // "(GV)OtherCustCharge_3CS" right sees customers where they are either charge_code or
            // charge_code2.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (!GVar.Auth.IsEnabledTotalCustomerYn)
                {
                    sSQL += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }
            else
            {
                if (!(bool) GVar.Auth.GetValue("(GV)OtherCustCharge_3CS"))
                {
                    sSQL += string.Format(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                    sSQL += string.Format(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
                }                
            }
            
            // Second branch: in-period sales. It sums the detail tot_amt per transnum and customer
            // from the master and detail tables named by m_TableName_M_Trans and
            // m_TableName_D_Trans.
            sSQL += " UNION ALL";
            sSQL += " SELECT a.transnum, a.ccode AS code, SUM(b.tot_amt) AS sumtot";

            sSQL += " FROM " + sJoinTable + "(";

            sSQL += "(" + m_TableName_M_Trans + " AS a";

            // The detail rows must match their master on midx, ccode and transnum together, so a
            // detail line is never counted under another customer or transnum.
            sSQL += " INNER JOIN " + m_TableName_D_Trans + " AS b ON a.midx = b.midx and a.ccode = b.ccode and a.transnum = b.transnum)";

            // _sWHERE is appended to this branch and to the receipts branch, and the receipts
            // branch only has aliases a and c. It must therefore be empty or start with " AND" and
            // use only those aliases.
            sSQL += " INNER JOIN customers AS c ON a.ccode = c.code)";

            sSQL += " WHERE ";

            // With cmbType index 0, the upper bound becomes the same value as the lower bound, so
            // both in-period branches only match rows dated exactly 0000-01-01. The change is
            // local to this parameter.
            if (cmbType.SelectedIndex == 0)
            {
                _sDateTo = "0000-01-01";
            }

            sSQL += " a.dealdate";
            sSQL += " >= '" + sBeginDealDate + "'";

            sSQL += " AND a.dealdate";
            sSQL += " <= '" + _sDateTo + "'";
            sSQL += _sWHERE;

            // With a project chosen, sales are limited to detail lines whose gcode is that
            // project.
            if (fbProject.Code != string.Empty)
            {
                sSQL += " AND b.gcode = " + fbProject.Code;
            }

            // When m_bShaerView is false, trades are limited to one office by a.ocode, using the
            // same office choice as the customer filter above.
            if (!m_bShaerView)
            {
                if (GVar.ConfigDB.AddonMarsaYn) sSQL += string.Format(" AND a.ocode = {0}", this.m_iOcode);
                else sSQL += string.Format(" AND a.ocode = {0}", GVar.LoginUser.OfficeCode);
            }

            // Grouping by transnum and ccode gives one row per pair, matching the shape of the
            // other branches.
            sSQL += " GROUP BY a.transnum, a.ccode";
            
            sSQL += " UNION ALL";
            // Third branch: in-period receipts from m_TableName2_Trans. amount + dc + usepoint is
            // summed and negated so that it lowers the total; amount 100000, dc 5000 and usepoint
            // 0 give -105000.
            sSQL += " SELECT a.transnum, a.ccode AS code, SUM(a.amount + a.dc + a.usepoint) * -1 AS sumtot";
            sSQL += " FROM " + m_TableName2_Trans + " AS a";
            sSQL += " INNER JOIN customers AS c ON a.ccode = c.code";

            sSQL += " WHERE a.dealdate >= '" + sBeginDealDate;
            sSQL += "' AND a.dealdate <= '" + _sDateTo + "'";
            sSQL += _sWHERE;

            // Receipts use their own gcode column for the project filter, since this branch has no
            // detail table.
            if (fbProject.Code != string.Empty)
            {
                sSQL += " AND a.gcode = " + fbProject.Code;
            }

            if (!m_bShaerView)
            {
                if (GVar.ConfigDB.AddonMarsaYn) sSQL += string.Format(" AND a.ocode = {0}", this.m_iOcode);
                else sSQL += string.Format(" AND a.ocode = {0}", GVar.LoginUser.OfficeCode);
            }

            sSQL += " GROUP BY a.transnum, a.ccode";
            sSQL += " ORDER BY transnum, code";

            // The outer GROUP BY adds the three branches together. For one transnum and customer,
            // an opening 50000, sales 30000 and receipts -20000 give sumtot 60000.
            sSQL += ") AS a GROUP BY a.transnum, a.code";

            try
            {
                // On an exception, GMod.ExceptionCommon handles it and m_dtTable2_Trans keeps
                // whatever it held before, because the assignment is never reached.
                m_dtTable2_Trans = GVar.Db.GetDataTable(sSQL);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
            }
        }

        /// <summary>
        /// 거래처 데이터 테이블에 '전일잔액' 로우 분리해서 추가(트랜스 추가버전)
        /// </summary>
        private void AddPreBalanceRow_Trans(DataTable _table)
        {
            // nPrecCode holds the customer being processed. It starts at 0, so the first row
            // starts a new customer unless its code is 0.
            int nPrecCode = 0;
            int i;
            // nCount is cached and raised by one for each inserted header row, so the loop still
            // reaches the last original row.
            int nCount = _table.Rows.Count;
            // preBalance is the running balance of the current customer; every trade row writes it
            // into remainAmount.
            double preBalance = 0;
            // sRemainZeroCcode is a comma-separated list of customer codes to delete at the end,
            // for example "12,57", and is used in a "code in (...)" filter.
            string sRemainZeroCcode = string.Empty;

            // Grid updates are suspended while rows are inserted and rewritten; EndDataUpdate at
            // the end resumes them.
            dataGrid1.BeginDataUpdate();

            DataColumn col = new DataColumn("isPreBalance", typeof(int));
            // The column is added on each call, and DataColumnCollection.Add throws on a duplicate
            // name, so the table must not already contain isPreBalance.
            _table.Columns.Add(col);

            // The loop expects each customer's rows to be contiguous; a customer split across the
            // table would get a second header row and a restarted balance.
            for (i = 0; i < nCount; i++)
            {
                int iCount = 0;

                // A change of code means the previous customer is finished, so its final
                // remainAmount (on row i - 1) is checked for zero before the new customer starts.
                if (nPrecCode != (int)_table.Rows[i]["code"])
                {
                    // When zero balances are excluded, a previous customer ending at zero is
                    // queued for deletion. With isChecked[21], it is queued only if m_dtTable2
                    // holds no nonzero sumtot for that code.
                    if(!m_bIncludeZero)
                    {
                        if (i > 0 && GMod.ConvertDbToDouble(_table.Rows[i - 1]["remainAmount"]) == 0)
                        {
                            if (isChecked[21])
                            {
                                DataRow[] rowCheck = m_dtTable2.Select("code = " + _table.Rows[i - 1]["code"].ToString() + " and sumtot <> 0 ");
                                if (rowCheck == null || rowCheck.Length == 0)
                                {
                                    if (sRemainZeroCcode != "")
                                        sRemainZeroCcode += ",";
                                    sRemainZeroCcode += _table.Rows[i - 1]["code"].ToString();
                                }
                            }
                            else
                            {
                                if (sRemainZeroCcode != "")
                                    sRemainZeroCcode += ",";
                                sRemainZeroCcode += _table.Rows[i - 1]["code"].ToString();
                            }
                        }
                    }
                    else if (i > 0 && GMod.ConvertDbToDouble(_table.Rows[i - 1]["remainAmount"]) == 0)
                    {
                        // Counts the previous customer's rows by comparing codes as strings,
                        // scanning the whole table each time a customer changes.
                        iCount = _table.AsEnumerable().Count(r =>
                        {
                            return r.Field<int>("code").ToString() == _table.Rows[i - 1]["code"].ToString();
                        });

                        if (isChecked[21] && m_dtTable2 != null && iCount == 1)
                        {
                            DataRow[] rowCheck = m_dtTable2.Select("code = " + _table.Rows[i - 1]["code"].ToString() + " and sumtot <> 0 ");
                            if (rowCheck == null || rowCheck.Length == 0)
                            {
                                if (sRemainZeroCcode != "")
                                    sRemainZeroCcode += ",";
                                sRemainZeroCcode += _table.Rows[i - 1]["code"].ToString();
                            }
                        }
                    }

                    // 전월이월잔액
                    // 거래처코드가 변경되었다면(이전코드가 없다면)

                    nPrecCode = (int)_table.Rows[i]["code"];
                    // The balance restarts at zero for each customer and is seeded below from
                    // m_dtTable2 or m_dtTable2_Trans; if no matching row is found, it stays 0.
                    preBalance = 0;

                    // nPrecCode의 '전월이월잔액'의 정보를 추가한다.

                    DataRow row;

                    // If the customer's first row has a dealdate, it is a trade row, so a new
                    // header row is built and later inserted in front of it. An undated first row
                    // is already a balance row and is rewritten in place.
                    if (_table.Rows[i]["dealdate"] != DBNull.Value && _table.Rows[i]["dealdate"].ToString() != string.Empty)
                        row = _table.NewRow();
                    else
                        row = _table.Rows[i];

                    // The header copies transnum and the contact columns from the customer's first
                    // row, so it shows the customer even when trade rows are filtered out of view.
                    row["transnum"] = _table.Rows[i]["transnum"];

                    if (_table.Rows[i]["transnum"].ToString() != "9999999")
                    {
                        row["isPreBalance"] = 3;
                    }

                    row["code"] = nPrecCode;
                    row["comp_name"] = _table.Rows[i]["comp_name"];
                    row["comp_alias"] = _table.Rows[i]["comp_alias"];
                    row["telno"] = _table.Rows[i]["telno"];
                    row["hpno"] = _table.Rows[i]["hpno"];
                    row["faxno"] = _table.Rows[i]["faxno"];
                    row["address"] = _table.Rows[i]["address"];
                    row["ceo_name"] = _table.Rows[i]["ceo_name"];

                    // Rows with transnum 9999999 are labelled with Str04009 and all others with
                    // Str05566.
                    if (_table.Rows[i]["transnum"].ToString() == "9999999")
                    {
                        row["pname"] = Properties.Resources.Str04009;
                    }
                    else
                    {
                        row["pname"] = Properties.Resources.Str05566;
                    }

                    row["dealdate"] = _table.Rows[i]["dealdate"];

                    // With cmbGroupBy index 0, the header's dealnum gets EmptyCnt(1). Row i
                    // receives EmptyCnt(2) in dealdate, dealnum and const_name further down.
                    if (cmbGroupBy.SelectedIndex == 0)
                    {
                        row["dealnum"] = EmptyCnt(1);
                    }

                    // isPreBalance becomes 1 for transnum 9999999 and 2 for other balance rows;
                    // trade rows get 3 further down. This replaces the value set a few lines
                    // above.
                    if (_table.Rows[i]["transnum"].ToString() == "9999999")
                    {
                        row["isPreBalance"] = 1; //전월이월잔액
                    }
                    else
                    {
                        row["isPreBalance"] = 2; //순수 전일잔액
                    }

                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        if (chkShowProject.IsChecked == true)
                        {
                            row["const_name"] = EmptyCnt(1);
                        }
                    }

                    // Unless isChecked[1], dealdate_month is filled as "yyyy-MM" from the source
                    // row's date, parsed with DateTime.Parse. This is done before that date is
                    // overwritten with EmptyCnt(2).
                    if (!isChecked[1])
                    {
                        if (_table.Rows[i]["dealdate"].ToString() != string.Empty)
                        {
                            row["dealdate_month"] = DateTime.Parse(_table.Rows[i]["dealdate"].ToString()).ToString("yyyy-MM");
                        }
                    }

                    // Seeding: a 9999999 row takes the first m_dtTable2 row with the same code,
                    // and any other row takes the m_dtTable2_Trans row with the same code and
                    // transnum, as built by Refresh_Sheet2_Trans. Only the first match is used.
                    if (_table.Rows[i]["transnum"].ToString() == "9999999")
                    {
                        if (m_dtTable2 != null)
                        {
                            int nCode = int.Parse(row["code"].ToString());
                            DataRow[] rowCheck = m_dtTable2.Select("code = " + nCode);
                            if (rowCheck != null && rowCheck.Length > 0)
                            {
                                // 선수금 계산.
                                double total = GMod.ConvertToDouble(rowCheck[0]["sumtot"].ToString());
                                row["remainAmount"] = total;
                                preBalance = total;
                            }
                        }
                    }
                    else
                    {
                        if (m_dtTable2_Trans != null)
                        {
                            int nCode = int.Parse(row["code"].ToString());
                            int nTransNum = int.Parse(row["transnum"].ToString());
                            DataRow[] rowCheck = m_dtTable2_Trans.Select("code = " + nCode + " and transnum = " + nTransNum);
                            if (rowCheck != null && rowCheck.Length > 0)
                            {
                                // 선수금 계산.
                                double total = GMod.ConvertToDouble(rowCheck[0]["sumtot"].ToString());
                                row["remainAmount"] = total;
                                preBalance = total;
                            }
                        }
                    }

                    // Only 9999999 balances are added to total slot 0; the per-transnum balances
                    // are not.
                    if (_table.Rows[i]["transnum"].ToString() == "9999999")
                    {
                        m_TotalSummaryValue[0] += preBalance;
                    }
                    
                    // Inserting at i moves the trade row to i + 1, so the next iteration handles
                    // it under the same code. nCount grows so the end of the loop still covers it.
                    if (_table.Rows[i]["dealdate"] != DBNull.Value && _table.Rows[i]["dealdate"].ToString() != string.Empty)
                    {
                        _table.Rows.InsertAt(row, i);
                        nCount++;
                    }

                    // After an insertion, Rows[i] is the new header, so these writes replace its
                    // dealdate and the other columns with EmptyCnt(2). Without an insertion, they
                    // hit the rewritten balance row.
                    _table.Rows[i]["dealdate"] = EmptyCnt(2);
                    if (cmbGroupBy.SelectedIndex == 0)
                    {
                        _table.Rows[i]["dealnum"] = EmptyCnt(2);
                    }

                    // const_name is blanked only when the project checkbox is both checked and
                    // visible, unlike the header field above, which depends on the project add-on.
                    if (chkShowProject.IsChecked == true)
                    {
                        if (chkShowProject.Visibility == Visibility.Visible)
                            _table.Rows[i]["const_name"] = EmptyCnt(2);
                    }

                    // m_custCount is incremented once per customer, when its code first appears.
                    m_custCount++;

                }
                else if (_table.Rows[i]["dealdate"] == DBNull.Value || _table.Rows[i]["dealdate"].ToString() == string.Empty) //전잔액
                {
                    nPrecCode = (int)_table.Rows[i]["code"];
                    DataRow row = _table.Rows[i];

                    if (_table.Rows[i]["transnum"].ToString() != "9999999")
                    {
                        row["isPreBalance"] = 3;
                    }

                    row["code"] = nPrecCode;
                    row["comp_name"] = _table.Rows[i]["comp_name"];
                    row["comp_alias"] = _table.Rows[i]["comp_alias"];
                    row["telno"] = _table.Rows[i]["telno"];
                    row["hpno"] = _table.Rows[i]["hpno"];
                    row["faxno"] = _table.Rows[i]["faxno"];
                    row["address"] = _table.Rows[i]["address"];
                    row["ceo_name"] = _table.Rows[i]["ceo_name"];

                    if (_table.Rows[i]["transnum"].ToString() == "9999999")
                    {
                        row["pname"] = Properties.Resources.Str04009;
                    }
                    else
                    {
                        row["pname"] = Properties.Resources.Str05566;
                    }

                    row["dealdate"] = _table.Rows[i]["dealdate"];

                    if (cmbGroupBy.SelectedIndex == 0)
                    {
                        row["dealnum"] = EmptyCnt(1);
                    }

                    if (_table.Rows[i]["transnum"].ToString() == "9999999")
                    {
                        row["isPreBalance"] = 1; //전월이월잔액
                    }
                    else
                    {
                        row["isPreBalance"] = 2; // 순수 전일잔액
                    }

                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        if (chkShowProject.IsChecked == true)
                        {
                            row["const_name"] = EmptyCnt(1);
                        }
                    }

                    if (!isChecked[1])
                    {
                        if (_table.Rows[i]["dealdate"].ToString() != string.Empty)
                        {
                            row["dealdate_month"] = DateTime.Parse(_table.Rows[i]["dealdate"].ToString()).ToString("yyyy-MM");
                        }
                    }

                    if (_table.Rows[i]["transnum"].ToString() == "9999999")
                    {
                        if (m_dtTable2 != null)
                        {
                            int nCode = int.Parse(row["code"].ToString());
                            DataRow[] rowCheck = m_dtTable2.Select("code = " + nCode);
                            if (rowCheck != null && rowCheck.Length > 0)
                            {
                                // 선수금 계산.
                                double total = GMod.ConvertToDouble(rowCheck[0]["sumtot"].ToString());
                                row["remainAmount"] = total;
                                preBalance = total;
                            }
                        }
                    }
                    else
                    {
                        if (m_dtTable2_Trans != null)
                        {
                            int nCode = int.Parse(row["code"].ToString());
                            int nTransNum = int.Parse(row["transnum"].ToString());
                            DataRow[] rowCheck = m_dtTable2_Trans.Select("code = " + nCode + " and transnum = " + nTransNum);
                            if (rowCheck != null && rowCheck.Length > 0)
                            {
                                // 선수금 계산.
                                double total = GMod.ConvertToDouble(rowCheck[0]["sumtot"].ToString());
                                row["remainAmount"] = total;
                                preBalance = total;
                            }
                        }
                    }

                    if (_table.Rows[i]["transnum"].ToString() == "9999999")
                    {
                        m_TotalSummaryValue[0] += preBalance;
                    }

                    // 전일잔액을 컬렴명으로 치환한다.

                    _table.Rows[i]["dealdate"] = EmptyCnt(2);
                    if (cmbGroupBy.SelectedIndex == 0)
                    {
                        _table.Rows[i]["dealnum"] = EmptyCnt(2);
                    }

                    if (chkShowProject.IsChecked == true)
                    {
                        if (chkShowProject.Visibility == Visibility.Visible)
                            _table.Rows[i]["const_name"] = EmptyCnt(2);
                    }
                }
                else
                {
                    // Reached only for dated rows of the current customer, which are marked as
                    // trade rows with isPreBalance 3 unless their transnum is 9999999.
                    if (_table.Rows[i]["transnum"].ToString() != "9999999")
                    {
                        _table.Rows[i]["isPreBalance"] = 3;
                    }

                    // A non-empty balance column marks a sale. Its tot_amt raises the running
                    // balance, and qty, sup_amt, vat, dc and tot_amt feed total slots 1 to 5 and
                    // 9; slot 11 also collects tot_amt of 9999999 rows.
                    if (_table.Rows[i]["balance"].ToString() != string.Empty) // 판매
                    {
                        if (_table.Rows[i]["dealdate"].ToString() != string.Empty)
                        {
                            preBalance += GMod.ConvertToDouble(_table.Rows[i]["tot_amt"].ToString());

                            // 합계를 누적한다.
                            m_TotalSummaryValue[1] += GMod.ConvertToDouble(_table.Rows[i]["qty"].ToString());
                            m_TotalSummaryValue[2] += GMod.ConvertToDouble(_table.Rows[i]["sup_amt"].ToString());
                            m_TotalSummaryValue[3] += GMod.ConvertToDouble(_table.Rows[i]["vat"].ToString());
                            m_TotalSummaryValue[4] += GMod.ConvertToDouble(_table.Rows[i]["dc"].ToString());
                            m_TotalSummaryValue[5] += GMod.ConvertToDouble(_table.Rows[i]["tot_amt"].ToString());
                            m_TotalSummaryValue[9] += GMod.ConvertToDouble(_table.Rows[i]["tot_amt"].ToString());

                            if (_table.Rows[i]["transnum"].ToString() == "9999999")
                            {
                                m_TotalSummaryValue[11] += GMod.ConvertToDouble(_table.Rows[i]["tot_amt"].ToString());
                            }
                        }
                    }
                    else
                    {
                        // A row without balance is a receipt or return, and lowers the balance by
                        // dc_1 + amount. From 60000, amount 20000 and dc_1 1000 leave 39000. Slots
                        // 6, 7 and 8 collect amount, dc_1 and sumval.
                        preBalance -= GMod.ConvertToDouble(_table.Rows[i]["dc_1"].ToString()) +
                                      GMod.ConvertToDouble(_table.Rows[i]["amount"].ToString());

                        // balance가 없으면 입금 또는 반품 데이터 임.
                        m_TotalSummaryValue[6] += GMod.ConvertToDouble(_table.Rows[i]["amount"].ToString());
                        m_TotalSummaryValue[7] += GMod.ConvertToDouble(_table.Rows[i]["dc_1"].ToString());
                        m_TotalSummaryValue[8] += GMod.ConvertToDouble(_table.Rows[i]["sumval"].ToString());

                        // Slot 13 collects price only when the connected database user has that
                        // exact name.
                        if (GVar.Db.DbUser == "prinelor") m_TotalSummaryValue[13] += GMod.ConvertToDouble(_table.Rows[i]["price"].ToString());

                        if (_table.Rows[i]["transnum"].ToString() == "9999999")
                        {
                            // Slot 10 gathers sumval of 9999999 rows; after the loop it is
                            // subtracted into slot 11.
                            m_TotalSummaryValue[10] += GMod.ConvertToDouble(_table.Rows[i]["sumval"].ToString());
                        }
                    }

                    // 선수금이 있다면 기간내의 매입과 매출에 대한 잔액을 체크한다.
                    _table.Rows[i]["remainAmount"] = preBalance;
                }

                // The zero checks above run only when the code changes, so the last customer is
                // checked here on the final row. A continue on the final row simply ends the loop.
                if(!m_bIncludeZero)
                {
                    if (i == nCount - 1)
                    {
                        // With isChecked[21], the check is skipped when the row before shares the
                        // code, or when the row before's code occurs more than once in the table.
                        if (isChecked[21] && i > 0)
                        {
                            if ((int)_table.Rows[i - 1]["code"] == (int)_table.Rows[i]["code"])
                                continue;

                            iCount = _table.AsEnumerable().Count(row =>
                            {
                                return row.Field<int>("code").ToString() == _table.Rows[i - 1]["code"].ToString();
                            });
                            if (iCount > 1)
                                continue;
                        }
                        if (GMod.ConvertDbToDouble(_table.Rows[i]["remainAmount"]) == 0)
                        {
                            if (sRemainZeroCcode != "")
                                sRemainZeroCcode += ",";
                            sRemainZeroCcode += _table.Rows[i]["code"].ToString();
                        }
                    }
                }
                else if (isChecked[21] && i == nCount - 1)
                {
                    if (i > 0)
                    {
                        if ((int)_table.Rows[i - 1]["code"] == (int)_table.Rows[i]["code"])
                            continue;

                        iCount = _table.AsEnumerable().Count(row =>
                        {
                            return row.Field<int>("code").ToString() == _table.Rows[i - 1]["code"].ToString();
                        });
                        if (iCount > 1)
                            continue;
                    }
                    if (GMod.ConvertDbToDouble(_table.Rows[i]["remainAmount"]) == 0)
                    {
                        if (sRemainZeroCcode != "")
                            sRemainZeroCcode += ",";
                        sRemainZeroCcode += _table.Rows[i]["code"].ToString();
                    }
                }
            }

            // Slot 11 adds the 9999999 opening balances (slot 0) minus the 9999999 receipts (slot
            // 10), and slot 9 is then replaced with that figure. Slot 11 of 30000, slot 0 of 50000
            // and slot 10 of 20000 give 60000 in both slots.
            m_TotalSummaryValue[11] += m_TotalSummaryValue[0] - m_TotalSummaryValue[10];
            m_TotalSummaryValue[9] = m_TotalSummaryValue[11];

            // Queued codes are deleted together; AcceptChanges then removes the deleted rows from
            // the table. A code listed twice does no harm in the IN filter.
            if(!m_bIncludeZero)
            {
                if (sRemainZeroCcode != string.Empty)
                {
                    foreach (DataRow row in _table.Select("code in (" + sRemainZeroCcode + ")"))
                    {
                        row.Delete();
                    }
                    _table.AcceptChanges();
                }
            }
            else if(isChecked[21] && sRemainZeroCcode != string.Empty)
            {
                foreach (DataRow row in _table.Select("code in (" + sRemainZeroCcode + ")"))
                {
                    row.Delete();
                }
                _table.AcceptChanges();
            }

            // Pairs with BeginDataUpdate above, so the grid redraws once with all inserted,
            // rewritten and deleted rows.
            dataGrid1.EndDataUpdate();
        }

        private void chkTransExcept_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox state is stored as its string form ("True", "False" or empty for null)
            // under the key "chkTransExcept".
            m_cfgForm.SetValue("chkTransExcept", chkTransExcept.IsChecked.ToString());
        }

        private void chkCustEmail_Click(object sender, RoutedEventArgs e)
        {
            // Only event args that carry a RoutedEvent save the setting; args built without one
            // leave the stored value unchanged.
            if (e.RoutedEvent == null)
                return;

            m_cfgForm.SetValue("매출원장_이메일누락거래처제외", chkCustEmail.IsChecked.ToString());
        }

        private void cmbProdVat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty when there was no previous selection, so the first selection
            // neither saves the setting nor requeries.
            if (e.RemovedItems.Count == 0)
                return;
            m_cfgForm.SetValue("매출처원장_과면세구분", cmbProdVat.SelectedIndex.ToString());
            // Saves the tax-type index and then reruns the query by clicking btnQuery.
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            // With the WMS add-on, choosing a warehouse only refills cmbRack with that warehouse's
            // racks under an ALL top item, and the grid is refreshed later from the rack case.
            // Without WMS, the grid is refreshed at once.
            if (GVar.ConfigDB.AddonWms)
            {
                if (cmbStoreHouses.SelectedValue != null)
                {
                    int nHouseCode = int.Parse(cmbStoreHouses.SelectedValue.ToString());
                    FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(nHouseCode), FillComboBoxUtil.TopItemType.ALL);
                }
            }
            else
            {
                RefreshSheet(dataGrid1);
            }
        }

        private void cmbRack_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            if (GVar.ConfigDB.AddonWms && cmbRack.SelectedValue != null)
            {
                int nRackCode = int.Parse(cmbRack.SelectedValue.ToString());
                // A rack choice refills the rack cases for that rack; it does not refresh the grid
                // itself.
                FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData(nRackCode), FillComboBoxUtil.TopItemType.ALL);
            }
        }

        private void cmbRackCase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            // Under WMS, the rack case is the last level, so only its change refreshes the grid.
            if (GVar.ConfigDB.AddonWms)
            {
                RefreshSheet(dataGrid1);
            }
        }

        private void btnSendEmail_Excel_Click(object sender, RoutedEventArgs e)
        {
            // The information message is always shown first, on both paths.
            MsgBox.ShowInformation(Properties.Resources.Str11071);

            // With the web-link or multi-email add-on, no local Excel file is made.
            // m_bIsEmailExcel is set only around the btnSendEmail click, so that handler can tell
            // the Excel variant from a plain send.
            if (GVar.ConfigDB.AddonWeblink || GVar.ConfigDB.AddonLedgerReportMultiEmail)
            {
                m_bIsEmailExcel = true;
                ControlsUtil.PerformClick(btnSendEmail);
                m_bIsEmailExcel = false;
                return;
            }

            // Otherwise the grid is exported first, and the email step runs only when
            // ExportToExcel returns true.
            if (GMod.ExportToExcel(dataGrid1, true, "", true))
            {
                m_bIsEmailExcel = true;
                ControlsUtil.PerformClick(btnSendEmail);
                m_bIsEmailExcel = false;
            }
        }

        /// <summary>
        /// 거래처에 대해서 비고검색
        /// </summary>
        private void txtRemarksSearch_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // Enter raises btnQuery's Click event, so the remarks search runs the same query
                // as the button.
                btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            }
        }

        private void dataGrid1_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            // Applies only in average price mode, to data rows with a value; negative row handles,
            // which the grid uses for group rows, are skipped.
            if (!m_bIsPriceShowAvg || e.RowHandle < 0 || e.Value == null || e.Row == null) return;

            string sFieldName = e.Column.FieldName;
            // Only price cells of rows whose isSubTotal is not "0", under grouping index 0 or 1,
            // get the Str14030 label. 1234.56 is shown as the label plus 1235; Math.Round's
            // default rounds 1234.5 to 1234.
            if (sFieldName == "price" && (e.Row as DataRowView)["isSubTotal"].ToString() != "0")
            {
                if (cmbGroupBy.SelectedIndex == 0 || cmbGroupBy.SelectedIndex == 1)
                {
                    double dVal = 0;
                    if (double.TryParse(e.Value.ToString(), out dVal))
                    {
                        e.DisplayText = string.Format("{0} {1}", Properties.Resources.Str14030, Math.Round(dVal, 0));
                    }
                }
            }
        }

        #region Private Method

        /// <summary>
        /// Builds the account and phone line for one customer from a single query plus the screen's
        /// print settings. It returns an empty string when neither an account nor a phone number is
        /// available.
        /// </summary>
        private string getCustomerAcnt(string _sCcode)
        {
            string sResult = string.Empty;
            string sAddColName = string.Empty;

            // m_BizMode 0 joins the bankbook through bankbook_code_buy and any other mode through
            // bankbook_code_sale.
            if ((int)m_BizMode == 0)
            {
                sAddColName = "bankbook_code_buy";
            }
            else
            {
                sAddColName = "bankbook_code_sale";
            }

            string sSQL = "SELECT a.comp_name, a.comp_alias, a.telno, a.hpno, a.faxno";

            // The CMS columns and the bank join are added only with AddonCMSLink; the CMS branch
            // below reads cms_acntnumber and bankalias from them.
            if (GVar.ConfigDB.AddonCMSLink)
            {
                sSQL += ", a.cms_bankcode, a.cms_acntnumber, a.cms_accountholder, c.bankalias";
            }

            // IFNULL makes bankbook_name an empty string when no bankbook matches; acntnumber may
            // then be DBNull, whose ToString is also empty.
            sSQL += " , IFNULL(b.name, '') AS bankbook_name, b.acntnumber";
            sSQL += " FROM customers AS a ";
            sSQL += " LEFT JOIN bankbook AS b ON (b.nidx = a." + sAddColName + ")";

            if (GVar.ConfigDB.AddonCMSLink)
            {
                sSQL += " LEFT JOIN bank AS c ON (a.cms_bankcode = c.code)";
            }

            sSQL += " WHERE a.code = " + _sCcode;
            DataRow firstRow = GVar.Db.GetDataRow(sSQL);

            // m_iBankBookType selects the account source: 0 uses the configured text
            // m_sBankBookText, 1 the customer's bankbook, and any other value the CMS account.
            // Each case prints Str05504 and the account, plus Str05505 and the phone if set, or
            // falls back to Str05506 and the phone alone.
            if (m_iBankBookType == 0) //환경설정의 계좌
            {
                if (m_sBankBookText != "")
                {
                    sResult = Properties.Resources.Str05504 + " " + m_sBankBookText;
                    if (m_sPrintTelNum != "")
                    {
                        sResult = sResult + " " + Properties.Resources.Str05505 + " " + m_sPrintTelNum;
                    }
                }
                else
                {
                    if (m_sPrintTelNum != "")
                    {
                        sResult = Properties.Resources.Str05506 + " " + m_sPrintTelNum;
                    }
                }
            }
            else if (m_iBankBookType == 1) // customers.bankbook_code
            {
                if (firstRow["bankbook_name"].ToString() != "" || firstRow["acntnumber"].ToString() != "")
                {
                    sResult = Properties.Resources.Str05504 + " " + firstRow["bankbook_name"].ToString() + " " + firstRow["acntnumber"].ToString();
                    if (m_sPrintTelNum != "")
                    {
                        sResult = sResult + " " + Properties.Resources.Str05505 + " " + m_sPrintTelNum;
                    }
                }
                else
                {
                    if (m_sPrintTelNum != "")
                    {
                        sResult = Properties.Resources.Str05506 + " " + m_sPrintTelNum;
                    }
                }
            }
            else // CMS 연동
            {
                if (firstRow["cms_acntnumber"].ToString() != "")
                {
                    sResult = Properties.Resources.Str05504 + " " + firstRow["bankalias"].ToString() + " " + firstRow["cms_acntnumber"].ToString();
                    if (m_sPrintTelNum != "")
                    {
                        sResult = sResult + " " + Properties.Resources.Str05505 + " " + m_sPrintTelNum;
                    }
                }
                else
                {
                    if (m_sPrintTelNum != "")
                    {
                        sResult = Properties.Resources.Str05506 + " " + m_sPrintTelNum + ")";
                    }
                }
            }

            return sResult;
        }

        private void bbtnAddReceive_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Works on the focused grid row and returns silently when there is none.
            var drv = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            if (drv == null) return;
            DataRow dr = drv.Row;

            int code = GMod.ConvertToInt(dr["code"]);
            // A row without a customer code borrows one from the first m_dtTable row that has the
            // same comp_code and a nonzero code.
            if (code == 0)
            {
                string compCode = dr["comp_code"].ToString();
                if (!string.IsNullOrEmpty(compCode))
                {
                    var rows = m_dtTable.AsEnumerable()
                        .Where(r => (r.Field<string>("comp_code") ?? "") == compCode && r.Field<int?>("code").GetValueOrDefault() != 0);
                    // CopyToDataTable throws on an empty sequence, so Any() is checked first and
                    // an empty clone is used instead.
                    var dt = rows.Any() ? rows.CopyToDataTable() : m_dtTable.Clone();
                    if (dt.Rows.Count > 0)
                    {
                        code = GMod.ConvertToInt(dt.Rows[0]["code"]);
                    }
                    dt.Dispose(); dt = null;
                }
            }

            // If no customer code can be found, a message is shown and no window opens.
            if (code == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05104);
                return;
            }

            // When the PC setting "입금모달리스" is "True", a modeless receipt window is used. An
            // existing one is closed first, and if it is still open afterwards, nothing new is
            // opened.
            if (GVar.ConfigPC.GetValue("입금모달리스", "False") == "True")
            {
                var window = ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless));
                if (window != null)
                {
                    window.Close();
                    window = ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless));
                }
                if (window != null) return;

                // The window opens for adding a new entry, with m_bSaleYn false and m_SaleBuyCode
                // set to the resolved customer code. The modeless path does not rerun the query.
                var dialog = new CallaVel.RecvPaySaveWindow_modeless(SaveMode.ADDNEW, m_BizMode)
                {
                    Owner = this.Owner,
                    IsShowContinue = false,
                    m_bSaleYn = false,
                    m_SaleBuyCode = code
                };
                dialog.Show();

                return;
            }

            var dialog2 = new RecvPaySaveWindow(SaveMode.ADDNEW, m_BizMode)
            {
                Owner = this.Owner,
                IsShowContinue = false,
                m_bSaleYn = false,
                m_SaleBuyCode = code
            };
            // The modal dialog reruns the query only when it returns true, so a cancelled entry
            // leaves the grid as it was.
            bool? bRes = dialog2.ShowDialog();

            if (bRes == true)
            {
                ControlsUtil.PerformClick(btnQuery);
            }
        }
        #endregion
    }
}
