/*
 * Builds the opening-balance ("carried forward") part of a customer ledger. Refresh_Sheet_1_RsBase
 * loads one row per customer from customer_begin_balance for the starting month into m_dtTable,
 * filling every ledger column it has no value for with an empty placeholder. AddPreBalanceRow_New
 * walks a ledger table whose rows for one customer code are adjacent. It gives each customer a
 * labelled opening row, writes a running balance into remainAmount and adds amounts into the
 * m_TotalSummaryValue slots. It then deletes customers that have nothing to show.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using MjLib;
using J3Main;
using DevExpress.Xpf.Bars;
using MjWpfForms;
using MjWpfControls;
using DevExpress.XtraReports.UI;
using DevExpress.XtraEditors;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Grid;
using DevExpress.Utils;
using DevExpress.Xpf.LayoutControl;
using DevExpress.XtraPrinting;
using System.Diagnostics.Eventing.Reader;
using System.Net.Mail;
using System.Diagnostics.CodeAnalysis;
using DevExpress.Xpf.Printing;
using System.Linq;

using DevExpress.XtraScheduler;
using MjWpfForms.ZipCode;


namespace J3Main
{
    /// <summary>
    /// CustomerLedgerReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomerLedgerReportUC : MdiChildCommon
    {
        // 전기이월 row
        void AddPreBalanceRow_New(DataTable _table)
        {
            // Returning here, before BeginDataUpdate and BeginLoadData, means no End call is ever
            // left unmatched.
            if (_table == null || _table.Rows.Count == 0)
                return;

            // nTemp holds the code of the customer being walked and starts at 0, so a first row
            // whose code is 0 is not seen as a new group. nRowCount grows with every inserted row
            // so that the last-row test below still finds the end.
            int nTemp = 0, nRowCount = _table.Rows.Count;
            double nTempRemainAmount = 0;
            string sDeleteCodes = string.Empty;

            // Grid and table notifications are held until the matching End calls at the bottom,
            // since rows are inserted, edited and deleted in bulk.
            dataGrid1.BeginDataUpdate();
            _table.BeginLoadData();

            // 잔액이 0인 거래처인지 확인할 임시 컬럼
            if (!_table.Columns.Contains("isPreBalance"))
                _table.Columns.Add("isPreBalance", typeof(int));

            // Counts each code's rows before any opening row is inserted. A count of 1 means the
            // customer has only its one row and no transactions.
            Dictionary<int, int> dicRowCount = new Dictionary<int, int>();
            foreach (DataRow dr in _table.Rows)
            {
                if (dicRowCount.ContainsKey((int)dr["code"]))
                    dicRowCount[(int)dr["code"]]++;
                else
                    dicRowCount.Add((int)dr["code"], 1);
            }

            // Rows.Count is read on every pass, so inserted rows are visited too. The original row
            // pushed down by an insert is met again on the next pass as a same-code row.
            for (int i = 0; i < _table.Rows.Count; i++)
            {
                DataRow dr = _table.Rows[i];

                // A change of code starts a new customer group. If one code's rows were not
                // adjacent, that customer would get several opening rows.
                if (nTemp != (int)dr["code"])
                {
                    // The row before a group change is the previous customer's last row, so its
                    // remainAmount is that customer's final running balance. Zero-balance pruning
                    // happens only when no single customer is chosen in fbCustomersBuy.
                    if (string.IsNullOrEmpty(fbCustomersBuy.Code) && i > 0)
                    {
                        DataRow drPrev = _table.Rows[i - 1];

                        int nPrevCode = (int)drPrev["code"];

                        if (!m_bIncludeZero)
                        {
                            // When zero balances are excluded, a one-row customer whose balance is
                            // 0 is dropped. This happens if isChecked[21] is off, or if m_dtTable2
                            // exists and holds no nonzero sumtot for that code.
                            if (GMod.ConvertDbToDouble(drPrev["remainAmount"]) == 0 && dicRowCount[nPrevCode] <= 1)
                            {
                                if (!isChecked[21] || (m_dtTable2 != null && m_dtTable2.Select("code = " + nPrevCode + " and sumtot <> 0").Length == 0))
                                {
                                    if (sDeleteCodes != "")
                                        sDeleteCodes += ",";

                                    sDeleteCodes += nPrevCode;
                                }
                            }
                        }
                        else
                        {
                            // When zero balances are included, such a customer is dropped only if
                            // isChecked[21] is on, m_dtTable2 exists and it has no nonzero sumtot
                            // for the code.
                            if (isChecked[21] && GMod.ConvertDbToDouble(drPrev["remainAmount"]) == 0  && dicRowCount[nPrevCode] == 1
                                && m_dtTable2 != null && m_dtTable2.Select("code = " + nPrevCode + " and sumtot <> 0").Length == 0)
                            {
                                    sDeleteCodes += (sDeleteCodes == "" ? "" : ",") + nPrevCode;
                            }
                        }
                    }

                    nTemp = (int)dr["code"];

                    DataRow drNew;

                    // If the group's first row is a dated transaction (dealdate, or dealdate_recv
                    // in this grouping mode), a fresh row is built for the opening balance.
                    // Otherwise the undated first row is relabelled in place.
                    if (cmbGroupBy.SelectedIndex == 0 && isChecked[5])
                    {
                        if ((dr["dealdate"] != DBNull.Value && _table.Rows[i]["dealdate"].ToString() != string.Empty) ||
                            (_table.Rows[i]["dealdate_recv"] != DBNull.Value && _table.Rows[i]["dealdate_recv"].ToString() != string.Empty))
                        {
                            drNew = _table.NewRow();
                        }
                        else
                            drNew = _table.Rows[i];
                    }
                    else
                    {
                        if (_table.Rows[i]["dealdate"] != DBNull.Value && _table.Rows[i]["dealdate"].ToString() != string.Empty)
                            drNew = _table.NewRow();
                        else
                            drNew = _table.Rows[i];
                    }


                    // Customer details are copied only onto the opening row; the user_define
                    // fields of later rows are cleared further down.
                    drNew["code"] = nTemp;
                    drNew["comp_name"] = dr["comp_name"];
                    drNew["comp_alias"] = dr["comp_alias"];
                    drNew["telno"] = dr["telno"];
                    drNew["hpno"] = dr["hpno"];
                    drNew["faxno"] = dr["faxno"];
                    drNew["address"] = dr["address"];
                    drNew["comp_sn"] = dr["comp_sn"];
                    drNew["ccode2"] = dr["ccode2"];
                    drNew["user_define1"] = dr["user_define1"];
                    drNew["user_define2"] = dr["user_define2"];
                    drNew["user_define3"] = dr["user_define3"];
                    drNew["user_define4"] = dr["user_define4"];
                    drNew["user_define5"] = dr["user_define5"];
                    drNew["user_define6"] = dr["user_define6"];
                    drNew["user_define7"] = dr["user_define7"];
                    drNew["user_define8"] = dr["user_define8"];

                    drNew["cust_email"] = dr["cust_email"];
                    drNew["email_send_date"] = dr["email_send_date"];
                    drNew["vattype"] = dr["vattype"];

                    if (GVar.ConfigDB.AddonProjectManage && chkShowProject.IsChecked == true)
                    {
                        drNew["address_project"] = dr["address_project"];
                    }

                    drNew["ceo_name"] = dr["ceo_name"];
                    drNew["pname"] = Properties.Resources.Str04009;
                    drNew["dealdate"] = dr["dealdate"];

                    if (cmbGroupBy.SelectedIndex == 0)
                    {
                        drNew["dealnum"] = EmptyCnt(1);
                    }

                    drNew["isPreBalance"] = 1;

                    if (GVar.ConfigDB.AddonProjectManage && chkShowProject.IsChecked == true)
                        drNew["const_name"] = EmptyCnt(1);

                    //월계금 체크 여부 파악
                    if ((!isChecked[1]) && _table.Rows[i]["dealdate"].ToString() != string.Empty)
                    {
                        // At this point Rows[i] is still the original first row. Its dealdate
                        // becomes a year-month key, and DateTime.Parse throws on text it cannot
                        // read.
                        drNew["dealdate_month"] = DateTime.Parse(_table.Rows[i]["dealdate"].ToString()).ToString("yyyy-MM");
                    }

                    //임시 코드 (잔액부분)
                    nTempRemainAmount = 0;
                    if (m_dtTable2 != null)
                    {
                        // The opening balance comes from m_dtTable2's sumtot, not from the query's
                        // balance column; when no row matches, the opening figure added to total
                        // [0] is zero.
                        int nCode = int.Parse(drNew["code"].ToString());
                        DataRow[] drs = m_dtTable2.Select("code = " + nCode.ToString());
                        if (drs != null && drs.Length > 0)
                        {
                            // Only the first matching m_dtTable2 row counts.
                            double nBalance = GMod.ConvertToDouble(drs[0]["sumtot"].ToString());

                            drNew["remainAmount"] = nBalance;
                            nTempRemainAmount = nBalance;
                        }
                    }
                    double nRemainAmount = nTempRemainAmount;
                    // Slot 0 totals the opening balances of all customers and feeds slot 9 after
                    // the loop.
                    m_TotalSummaryValue[0] += nRemainAmount;

                    if (cmbGroupBy.SelectedIndex == 0 && isChecked[5])
                    {
                        if ((_table.Rows[i]["dealdate"] != DBNull.Value && _table.Rows[i]["dealdate"].ToString() != string.Empty) ||
                            (_table.Rows[i]["dealdate_recv"] != DBNull.Value && _table.Rows[i]["dealdate_recv"].ToString() != string.Empty))
                        {
                            // Inserting at i pushes dr down to i+1, and nRowCount grows to match.
                            _table.Rows.InsertAt(drNew, i);
                            nRowCount++;
                        }
                    }
                    else
                    {
                        if (_table.Rows[i]["dealdate"] != DBNull.Value && _table.Rows[i]["dealdate"].ToString() != string.Empty)
                        {
                            _table.Rows.InsertAt(drNew, i);
                            nRowCount++;
                        }
                    }

                    // In both the insert case and the reuse case, Rows[i] is now the opening row,
                    // so its date and number are replaced by what EmptyCnt(2) returns.
                    _table.Rows[i]["dealdate"] = EmptyCnt(2);
                    _table.Rows[i]["dealnum"] = EmptyCnt(2);

                    if (chkShowProject.IsChecked == true && chkShowProject.Visibility == Visibility.Visible)
                        _table.Rows[i]["const_name"] = EmptyCnt(2);

                    //거래처수 체크
                    m_custCount++;
                } else
                {
                    // A row with a balance and a date adds tot_amt to the running balance. A row
                    // with a balance but no date leaves it unchanged. A row with no balance
                    // subtracts.
                    if (dr["balance"].ToString() != string.Empty)
                    {
                        if (dr["dealdate"].ToString() != string.Empty)
                        {
                            double nTotAmt = GMod.ConvertToDouble(dr["tot_amt"].ToString());
                            nTempRemainAmount += nTotAmt;

                            if (GVar.ConfigDB.AddonTaxRefund && _table.Rows[i]["refund_type"].ToString() != "0")
                            {
                                nTempRemainAmount += GMod.ConvertToDouble(_table.Rows[i]["taxRefund2"].ToString());
                            }

                            // 소계 - 출고 금액
                            m_TotalSummaryValue[1] += GMod.ConvertToDouble(_table.Rows[i]["qty"].ToString());
                            m_TotalSummaryValue[2] += GMod.ConvertToDouble(_table.Rows[i]["sup_amt"].ToString());
                            m_TotalSummaryValue[3] += GMod.ConvertToDouble(_table.Rows[i]["vat"].ToString());
                            m_TotalSummaryValue[4] += GMod.ConvertToDouble(_table.Rows[i]["dc"].ToString());
                            m_TotalSummaryValue[5] += nTotAmt;

                            // 그룹바
                            m_TotalSummaryValue[9] += nTotAmt;
                        }
                    }
                    else
                    {
                        // Example with the refund add-on off: opening sumtot 50,000, then a sale
                        // with tot_amt 30,000 gives 80,000. A payment with amount 20,000, dc_1
                        // 1,000 and usepoint 0 then leaves 59,000.
                        nTempRemainAmount -= GMod.ConvertToDouble(dr["dc_1"].ToString()) + GMod.ConvertToDouble(dr["amount"].ToString()) + GMod.ConvertToDouble(dr["usepoint"].ToString());

                        if (GVar.ConfigDB.AddonTaxRefund && _table.Rows[i]["refund_type"].ToString() != "0")
                        {
                            nTempRemainAmount -= GMod.ConvertToDouble(_table.Rows[i]["taxRefund2"].ToString());
                        }

                        m_TotalSummaryValue[6] += GMod.ConvertToDouble(_table.Rows[i]["amount"].ToString());
                        m_TotalSummaryValue[7] += GMod.ConvertToDouble(_table.Rows[i]["dc_1"].ToString());
                        m_TotalSummaryValue[8] += GMod.ConvertToDouble(_table.Rows[i]["sumval"].ToString());

                        // Slot 13 is filled only for one specific database user name.
                        if (GVar.Db.DbUser == "demouser")
                        {
                            m_TotalSummaryValue[13] += GMod.ConvertToDouble(_table.Rows[i]["price"].ToString());
                        }

                        m_TotalSummaryValue[12] += GMod.ConvertToDouble(_table.Rows[i]["usepoint"].ToString());
                        if (GVar.ConfigDB.AddonTaxRefund)
                        {
                            m_TotalSummaryValue[14] += GMod.ConvertToDouble(_table.Rows[i]["taxRefund2"].ToString());
                        }
                    }

                    // Each non-opening row shows the customer's balance after that row.
                    dr["remainAmount"] = nTempRemainAmount;

                    // Clearing these leaves the user-defined values shown only on the opening row.
                    for (int n = 1; n <= 8; n++)
                    {
                        dr["user_define" + n] = "";
                    }
                }

                if (string.IsNullOrEmpty(fbCustomersBuy.Code))
                {
                    // The previous-row test at a code change never reaches the final customer, so
                    // the same pruning rules are applied here on the last row.
                    if (i == (nRowCount - 1) && GMod.ConvertDbToDouble(dr["remainAmount"]) == 0 && dicRowCount[nTemp] <= 1)
                    {
                        bool bNoSumtot = m_dtTable2 != null && m_dtTable2.Select("code = " + nTemp + " and sumtot <> 0").Length == 0;
                        if ((m_bIncludeZero == false && (!isChecked[21] || bNoSumtot)) || (m_bIncludeZero && isChecked[21] && bNoSumtot))
                        {
                            sDeleteCodes += (sDeleteCodes == "" ? "" : ",") + nTemp;
                        }
                    }
                }
            }

            
            // Slot 9 ends as transaction tot_amt plus opening balances minus receipt sumval. For
            // example, 30,000 + (50,000 − 20,000) = 60,000.
            m_TotalSummaryValue[9] += (m_TotalSummaryValue[0] - m_TotalSummaryValue[8]);

            if (!string.IsNullOrEmpty(sDeleteCodes))
            {
                // Deleting after the loop keeps row indices steady during the walk. The codes are
                // joined into a DataTable IN filter.
                DataRow[] drs = _table.Select("code in (" + sDeleteCodes + ")");
                for (int i = 0; i < drs.Length; i++)
                    drs[i].Delete();

                // AcceptChanges removes the rows marked deleted, and also marks every remaining
                // row as unchanged.
                _table.AcceptChanges();
            }

            _table.EndLoadData();
            dataGrid1.EndDataUpdate();
        }       

        void Refresh_Sheet_1_RsBase(string _sWHERE, string _sDateFrom, string _sWHERE_PCODE)
        {
            string sQ = string.Empty;

            // Each base-balance row gets the fixed transnum 9999999.
            sQ = " SELECT 9999999 as transnum, c.code";
            // When a product filter or a chosen project narrows the report, the stored customer
            // balance is not used and the balance column is zero.
            if (_sWHERE_PCODE != string.Empty || (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty))
            {
                sQ += ", '0' + 0.0 AS balance";
            }
            else
            {
                // m_sFieldName picks which customer_begin_balance column is read as the balance.
                sQ += ", b." + m_sFieldName + " AS balance";
            }

            sQ += ", c.comp_name, c.comp_alias, c.telno, c.hpno, c.faxno, c.ceo_name, CONCAT(c.zipcode , ' ', c.addr_m , ' ', c.addr_d) AS address, 0 AS data_type ";
            sQ += ", c.code2 AS ccode2";

            // dealdate_recv is present under the same condition that makes AddPreBalanceRow_New
            // read it.
            if (cmbGroupBy.SelectedIndex == 0 && isChecked[5])
                sQ += ", '' AS dealdate_recv";

            sQ += ", '' AS dealdate, '' AS dealnum, '' AS remarks, '' AS pname, '' AS pnorm, '' AS unit";
            sQ += ", '' AS midx, '0' + 0 AS seq, '' AS taxno, '' AS color, '' AS color_name";
            sQ += ", '' AS submemo, '' AS dealidx, '' AS nidx";

            if (GVar.ConfigDB.AddonProjectManage)
            {
                sQ += ", null AS const_code, '' AS const_name, 0 AS ord";
                sQ += ", '' AS cust_charge_name, '' as constrt_hpno";
            }

            // dealdate_month exists only when isChecked[1] is off, the same case in which
            // AddPreBalanceRow_New writes it.
            if (!isChecked[1])
                sQ += ", '' AS dealdate_month";

            sQ += ", '' AS pcode, '' AS code1, '' AS code2, '' AS pce_bcode1";
            sQ += ", '' AS sname";

            if (GVar.ConfigDB.AddonWms)
            {
                sQ += ", '' AS rname";
                sQ += ", '' AS rcname";
            }

            sQ += ", '' AS taxno_yn";
            sQ += ", '' AS remarks_m";
            sQ += ", '' AS maker_name";
            sQ += ", '0' + 0 AS prod_wt";
            sQ += ", em.name AS charge_name";
            sQ += ", c.email AS cust_email";
            sQ += ", c.user_define1 AS user_define1, c.user_define2 AS user_define2";
            sQ += ", c.user_define3, c.user_define4, c.user_define5";
            sQ += ", c.user_define6, c.user_define7, c.user_define8";
            sQ += ", c.code1 AS comp_code";
            sQ += ", c.comp_sn";


            // Inner joins leave out any customer that has no begin-balance row for the month or no
            // matching employee for charge_code.
            sQ += " FROM ((customers AS c";
            sQ += " INNER JOIN customer_begin_balance AS b ON c.code = b.ccode)";
            sQ += " INNER JOIN employees AS em ON c.charge_code = em.code)";
            // A year-month-day value with dashes becomes its first six digits, year then month.
            // Substring throws if fewer than six characters remain.
            sQ += " WHERE b.yyyymm = " + _sDateFrom.Replace("-", "").Substring(0, 6);
            // _sWHERE is appended straight after this condition, so it must be empty or begin with
            // a connective such as AND.
            sQ += _sWHERE;

            // The result replaces whatever m_dtTable held before.
            m_dtTable = GVar.Db.GetDataTable(sQ, true, false);
        }
    }
}
