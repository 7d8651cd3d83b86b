/*
 * Builds the summary and balance rows of a customer ledger grid from DataTables.
 * AddTaxTypeTotalSummaryRow creates four detached totals rows from m_dtTable, one per tax type and
 * one grand total, and returns them to the caller. AddPreBalanceRow opens each customer block with
 * a brought-forward row, writes a running balance into every detail row, and fills the shared
 * m_TotalSummaryValue slots. CalculateBalance then reads those slots for the total row, so it
 * depends on AddPreBalanceRow having run first. EmptyRowAdd and EmptyCnt insert spacer rows and
 * blank strings after subtotal rows.
 */
#region

using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Media.Animation;
using DevExpress.Xpf.Grid;
using J3Main.Properties;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

#endregion

namespace J3Main
{
    public partial class CustomerLedgerReportUC : MdiChildCommon
    {
        /// <summary>
        /// Returns four new rows made with m_dtTable.NewRow() but never added to it. Rows 0–2 hold
        /// sup_amt/vat/tot_amt taken from the taxfreeprod*, taxprod* and tax0prod* columns
        /// respectively, and row 3 is the grand total. The source rows of m_dtTable are changed
        /// too: their DBNull amounts are replaced with 0.
        /// </summary>
        private List<DataRow> AddTaxTypeTotalSummaryRow()
        {
            List<DataRow> AddRowList = new List<DataRow>();
            // The three column sets differ only in whether "price" is included. Price is included
            // for the special-cased DbUser and when average prices are shown, and left out
            // otherwise.
            string[] TotalColumns = null;
            if (GVar.Db.DbUser == "prinelor")
            {
                TotalColumns = new string[]
                {
                    "box_qty", "pce_qty", "qty", "dc", "amount", "dc_1", "sumval", "usepoint", "price", "sup_amt", "vat", "tot_amt" //해당 컬럼 총계
                };
            }
            else if (m_bIsPriceShowAvg)
            {
                TotalColumns = new string[]
                {
                    "box_qty", "pce_qty", "qty", "dc", "amount", "dc_1", "sumval", "usepoint", "price", "sup_amt", "vat", "tot_amt" //해당 컬럼 총계
                };
            }
            else
            {
                TotalColumns = new string[]
                {
                    "box_qty", "pce_qty", "qty", "dc", "amount", "dc_1", "sumval", "usepoint", "sup_amt", "vat", "tot_amt" //해당 컬럼 총계
                };
            }


            // Holds the per-tax-type counts of rows that added a price, indexed 0–2 the same way
            // as AddRowList. They are the divisors for the averages at the end.
            int[] m_nCountData = new int[3];
            // Four rows are made: indices 0–2 are the tax-type rows and index 3 is the grand
            // total.
            for (int x = 0; x < 4; x++)
            {
                AddRowList.Add(m_dtTable.NewRow());

                // AddRowList[x].Table is m_dtTable, so this adds the isSubTotal marker column to
                // the shared table the first time it is missing.
                if (!AddRowList[x].Table.Columns.Contains("isSubTotal"))
                {
                    DataColumn col = new DataColumn("isSubTotal", typeof(int));
                    AddRowList[x].Table.Columns.Add(col);
                }

                for (int y = 0; y < TotalColumns.Length; y++)
                {
                    AddRowList[x][TotalColumns[y]] = 0;
                }
                // The marker is 3 for the three tax-type rows and 2 for the grand-total row, which
                // is overwritten right after.
                AddRowList[x]["isSubTotal"] = 3;

                if (x == 3)
                    AddRowList[x]["isSubTotal"] = 2;
            }

            // dealdate gets a single space instead of staying null, so these rows show a blank
            // date cell.
            AddRowList[0]["dealdate"] = " ";
            AddRowList[1]["dealdate"] = " ";
            AddRowList[2]["dealdate"] = " ";
            AddRowList[3]["dealdate"] = " ";
            AddRowList[0]["pname"] = string.Format("[{0}]", Properties.Resources.Str09097);
            AddRowList[1]["pname"] = string.Format("[{0}]", Properties.Resources.Str09096);
            AddRowList[2]["pname"] = string.Format("[{0}]", Properties.Resources.Str09263);
            AddRowList[3]["pname"] = Properties.Resources.Str05453;

            foreach (DataRow tablerow in m_dtTable.Rows)
            {
                if (tablerow["sup_amt"] == DBNull.Value) tablerow["sup_amt"] = 0;
                if (tablerow["vat"] == DBNull.Value) tablerow["vat"] = 0;
                if (tablerow["tot_amt"] == DBNull.Value) tablerow["tot_amt"] = 0;

                if (tablerow["taxfreeprodAmount"] == DBNull.Value) tablerow["taxfreeprodAmount"] = 0;
                if (tablerow["taxfreeprodtax"] == DBNull.Value) tablerow["taxfreeprodtax"] = 0;
                if (tablerow["taxfreeprodtotal"] == DBNull.Value) tablerow["taxfreeprodtotal"] = 0;

                if (tablerow["taxprodAmount"] == DBNull.Value) tablerow["taxprodAmount"] = 0;
                if (tablerow["taxprodtax"] == DBNull.Value) tablerow["taxprodtax"] = 0;
                if (tablerow["taxprodtotal"] == DBNull.Value) tablerow["taxprodtotal"] = 0;

                if (tablerow["tax0prodAmount"] == DBNull.Value) tablerow["tax0prodAmount"] = 0;
                if (tablerow["tax0prodtax"] == DBNull.Value) tablerow["tax0prodtax"] = 0;
                if (tablerow["tax0prodtotal"] == DBNull.Value) tablerow["tax0prodtotal"] = 0;

                // For the prinelor database user, price is in TotalColumns, so a null price must
                // become 0 before the loop below sums it.
                if (GVar.Db.DbUser == "prinelor" && tablerow["price"] == DBNull.Value) tablerow["price"] = 0;

                // Prices are only gathered for averaging in the first two grouping modes. Rows
                // with a null tax_yn or price, or a tax_yn other than "0", "1" or "2", add nothing
                // and are not counted.
                if (m_bIsPriceShowAvg)  //단가 평균금액을 보여준다.
                {
                    if (cmbGroupBy.SelectedIndex == 0 || cmbGroupBy.SelectedIndex == 1)
                    {
                        if (tablerow["tax_yn"] != DBNull.Value && tablerow["price"] != DBNull.Value)
                        {
                            switch (tablerow["tax_yn"].ToString())
                            {
                                case "0": //영세
                                    AddRowList[0]["price"] = Convert.ToDouble(AddRowList[0]["price"]) + Convert.ToDouble(tablerow["price"]);
                                    m_nCountData[0]++;
                                    break;
                                case "1": //과세
                                    AddRowList[1]["price"] = Convert.ToDouble(AddRowList[1]["price"]) + Convert.ToDouble(tablerow["price"]);
                                    m_nCountData[1]++;
                                    break;
                                case "2": //면세
                                    AddRowList[2]["price"] = Convert.ToDouble(AddRowList[2]["price"]) + Convert.ToDouble(tablerow["price"]);
                                    m_nCountData[2]++;
                                    break;
                            }
                        }
                    }
                }

                // Every source row adds its three tax-free amounts to row 0, its taxable amounts
                // to row 1 and its tax0 amounts to row 2. No filter by pname or tax_yn applies
                // here.
                AddRowList[0]["sup_amt"] = Convert.ToDouble(AddRowList[0]["sup_amt"]) + Convert.ToDouble(tablerow["taxfreeprodAmount"]);
                AddRowList[0]["vat"] = Convert.ToDouble(AddRowList[0]["vat"]) + Convert.ToDouble(tablerow["taxfreeprodtax"]);
                AddRowList[0]["tot_amt"] = Convert.ToDouble(AddRowList[0]["tot_amt"]) + Convert.ToDouble(tablerow["taxfreeprodtotal"]);

                AddRowList[1]["sup_amt"] = Convert.ToDouble(AddRowList[1]["sup_amt"]) + Convert.ToDouble(tablerow["taxprodAmount"]);
                AddRowList[1]["vat"] = Convert.ToDouble(AddRowList[1]["vat"]) + Convert.ToDouble(tablerow["taxprodtax"]);
                AddRowList[1]["tot_amt"] = Convert.ToDouble(AddRowList[1]["tot_amt"]) + Convert.ToDouble(tablerow["taxprodtotal"]);

                AddRowList[2]["sup_amt"] = Convert.ToDouble(AddRowList[2]["sup_amt"]) + Convert.ToDouble(tablerow["tax0prodAmount"]);
                AddRowList[2]["vat"] = Convert.ToDouble(AddRowList[2]["vat"]) + Convert.ToDouble(tablerow["tax0prodtax"]);
                AddRowList[2]["tot_amt"] = Convert.ToDouble(AddRowList[2]["tot_amt"]) + Convert.ToDouble(tablerow["tax0prodtotal"]);

                // Length - 3 stops before the last three entries (sup_amt, vat, tot_amt), which
                // row 3 gets from rows 0–2 below instead. Price is inside this range when it is
                // listed, so row 3 first gets a plain sum of prices.
                for (int i = 0; i < TotalColumns.Length - 3; i++)
                {
                    // Any total column still null on the source row is set to 0 before it is
                    // summed.
                    if (tablerow[TotalColumns[i]] == DBNull.Value) tablerow[TotalColumns[i]] = 0;

                    // A row whose pname equals any of these four resource strings is left out of
                    // the grand total.
                    if (!tablerow["pname"].ToString().Equals(Properties.Resources.Str05455) &&
                        !tablerow["pname"].ToString().Equals(Properties.Resources.Str05540) &&
                        !tablerow["pname"].ToString().Equals(Properties.Resources.Str05456) &&
                        !tablerow["pname"].ToString().Equals(Properties.Resources.Str05539))
                        AddRowList[3][TotalColumns[i]] = Convert.ToDouble(AddRowList[3][TotalColumns[i]]) + Convert.ToDouble(tablerow[TotalColumns[i]]);
                }

            }
            // The grand-total amounts are the sums of the three tax-type rows. For example,
            // sup_amt values of 100, 200 and 0 give 300.
            AddRowList[3]["sup_amt"] = Convert.ToDouble(AddRowList[0]["sup_amt"]) + Convert.ToDouble(AddRowList[1]["sup_amt"]) + Convert.ToDouble(AddRowList[2]["sup_amt"]);
            AddRowList[3]["vat"] = Convert.ToDouble(AddRowList[0]["vat"]) + Convert.ToDouble(AddRowList[1]["vat"]) + Convert.ToDouble(AddRowList[2]["vat"]);
            AddRowList[3]["tot_amt"] = Convert.ToDouble(AddRowList[0]["tot_amt"]) + Convert.ToDouble(AddRowList[1]["tot_amt"]) + Convert.ToDouble(AddRowList[2]["tot_amt"]);

            // The special-cased DbUser is excluded only from the division. Its tax-type rows keep
            // raw price sums, and row 3 keeps the plain sum built in the loop.
            if (m_bIsPriceShowAvg)
            {
                if (cmbGroupBy.SelectedIndex == 0 || cmbGroupBy.SelectedIndex == 1)
                {
                    if (GVar.Db.DbUser != "prinelor")
                    {
                        // Worked example: tax_yn "1" prices 100 and 200 plus one tax_yn "2" price
                        // of 300. Row 1 becomes 150, row 2 becomes 300, and row 3 becomes 600 / 3
                        // = 200.
                        int nTotalcount = m_nCountData[0] + m_nCountData[1] + m_nCountData[2];
                        // When nothing was counted, row 3 keeps the summed price from the loop
                        // instead of an average. The per-row checks below also avoid dividing by
                        // zero.
                        if (nTotalcount > 0)
                        {
                            AddRowList[3]["price"] = (Convert.ToDouble(AddRowList[0]["price"]) + Convert.ToDouble(AddRowList[1]["price"]) + Convert.ToDouble(AddRowList[2]["price"])) / nTotalcount;
                        }

                        if (m_nCountData[0] > 0)
                        {
                            AddRowList[0]["price"] = Convert.ToDouble(AddRowList[0]["price"]) / m_nCountData[0];
                        }
                        if (m_nCountData[1] > 0)
                        {
                            AddRowList[1]["price"] = Convert.ToDouble(AddRowList[1]["price"]) / m_nCountData[1];
                        }
                        if (m_nCountData[2] > 0)
                        {
                            AddRowList[2]["price"] = Convert.ToDouble(AddRowList[2]["price"]) / m_nCountData[2];
                        }
                    }
                }
            }
            return AddRowList;
        }


        /// <summary>
        /// Scans m_dtTable, not the _table argument. After each row whose given column equals
        /// _sPrintText and whose isSubTotal is "1", it inserts a spacer row.
        /// </summary>
        private void EmptyRowAdd(DataTable _table, string _sPrintText, string _sPrintTextColumnName) //소계 아래에 한줄 추가
        {
            // If the isSubTotal column is missing, nothing can be flagged as a subtotal. Indexing
            // that column below would throw, so the method returns first.
            if (!m_dtTable.Columns.Contains("isSubTotal")) return;

            // Rows.Count is read again on every pass, so rows inserted during the loop are still
            // covered.
            for (var i = 0; i < m_dtTable.Rows.Count; i++)
            {
                if (m_dtTable.Rows[i][_sPrintTextColumnName].ToString() == _sPrintText &&
                    m_dtTable.Rows[i]["isSubTotal"].ToString() == "1")
                {
                    var dr = m_dtTable.NewRow();
                    // The spacer's identifying cells get three spaces rather than staying null.
                    dr["comp_name"] = EmptyCnt(3);
                    dr["comp_alias"] = EmptyCnt(3);
                    dr["ccode2"] = EmptyCnt(3);
                    dr["dealdate"] = EmptyCnt(3);
                    dr["dealnum"] = EmptyCnt(3);
                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        // const_name is only touched when the project add-on is on and the project
                        // checkbox is ticked. Those are the conditions under which that column is
                        // shown elsewhere in this file.
                        if (chkShowProject.IsChecked == true)
                            dr["const_name"] = EmptyCnt(3);
                    }
                    // InsertAt puts the spacer directly below the matched subtotal row.
                    m_dtTable.Rows.InsertAt(dr, i + 1);
                    // Stepping past the inserted spacer stops it from being compared on the next
                    // pass.
                    i++;
                }
            }
        }

        //주어진 문자수 만큼 공백 생성                 
        private string EmptyCnt(int emptyCnt)
        {
            // Starts from null and appends one space per step, so EmptyCnt(3) gives three spaces.
            // An argument of 0 or less returns null, not an empty string.
            string str = null;
            for (int i = 0; i < emptyCnt; i++)
            {
                str += " ";
            }

            return str;
        }

        //잔고 계산(미수+매출+조정-수금) - 항목별 금액을 table 상단에 출력
        private void CalculateBalance(DataTable _table)
        {
            // Reads row 0 straight away, so the table must have at least one row with a non-null
            // int "code". Otherwise the index or the cast throws.
            int nCheck_Code = (int)_table.Rows[0]["code"];
            var iCount = _table.Rows.Count;
            var firstRemainAmount = GMod.ConvertToDouble(_table.Rows[0]["remainAmount"].ToString());
            var preRemainAmount = 0.0;

            // BeginDataUpdate/EndDataUpdate make the grid refresh once after all the cell writes,
            // not once per change.
            dataGrid1.BeginDataUpdate();
            for (var i = 0; i < iCount; i++)
            {
                // nCheck_Code follows the current customer code. A row with an empty code leaves
                // it unchanged.
                if (_table.Rows[i]["code"].ToString() != string.Empty && nCheck_Code != (int)_table.Rows[i]["code"])
                {
                    nCheck_Code = (int)_table.Rows[i]["code"];
                }

                string GVarPrt;
                // If the column has to be added here, every row reads as empty. Each is then
                // treated as 0 and matches neither case below, so no row is changed.
                if (!_table.Columns.Contains("isSubTotal"))
                {
                    DataColumn col = new DataColumn("isSubTotal", typeof(int));
                    _table.Columns.Add(col);
                }
                GVarPrt = _table.Rows[i]["isSubTotal"].ToString();
                if (GVarPrt == string.Empty) GVarPrt = "0";
                // int.Parse needs a numeric marker. Values other than the Sub and Total markers
                // fall through unchanged.
                switch (int.Parse(GVarPrt))
                {
                    case (int)J3Main.PrintModule.SubtotaVar.Sub:
                        // A Sub row takes the customer fields from the row directly above it,
                        // which must exist. A Sub row at index 0 would throw on Rows[-1].
                        _table.Rows[i]["comp_name"] = _table.Rows[i - 1]["comp_name"];
                        _table.Rows[i]["comp_alias"] = _table.Rows[i - 1]["comp_alias"];
                        // The subtotal shows the same running balance as the last detail row above
                        // it.
                        _table.Rows[i]["remainAmount"] = _table.Rows[i - 1]["remainAmount"];
                        _table.Rows[i]["comp_code"] = _table.Rows[i - 1]["comp_code"];
                        _table.Rows[i]["address"] = _table.Rows[i - 1]["address"];
                        if (GVar.ConfigDB.AddonProjectManage)
                        {
                            if (chkShowProject.IsChecked == true)
                                _table.Rows[i]["address_project"] = _table.Rows[i - 1]["address_project"];
                        }
                        // Rows with this particular pname add the first row's remainAmount to a
                        // local accumulator.
                        if (_table.Rows[i]["pname"].ToString() == Properties.Resources.Str05456)
                        {
                            preRemainAmount += firstRemainAmount;
                        }

                        _table.Rows[i]["cust_cate_name"] = _table.Rows[i - 1]["cust_cate_name"];
                        _table.Rows[i]["cust_cate2_name"] = _table.Rows[i - 1]["cust_cate2_name"];
                        _table.Rows[i]["cust_cate3_name"] = _table.Rows[i - 1]["cust_cate3_name"];
                        _table.Rows[i]["comp_sn"] = _table.Rows[i - 1]["comp_sn"];
                        _table.Rows[i]["telno"] = _table.Rows[i - 1]["telno"];
                        _table.Rows[i]["faxno"] = _table.Rows[i - 1]["faxno"];
                        _table.Rows[i]["ccode2"] = _table.Rows[i - 1]["ccode2"];
                        _table.Rows[i]["user_define1"] = _table.Rows[i - 1]["user_define1"];
                        _table.Rows[i]["user_define2"] = _table.Rows[i - 1]["user_define2"];
                        _table.Rows[i]["user_define3"] = _table.Rows[i - 1]["user_define3"];
                        _table.Rows[i]["user_define4"] = _table.Rows[i - 1]["user_define4"];
                        _table.Rows[i]["user_define5"] = _table.Rows[i - 1]["user_define5"];
                        _table.Rows[i]["user_define6"] = _table.Rows[i - 1]["user_define6"];
                        _table.Rows[i]["user_define7"] = _table.Rows[i - 1]["user_define7"];
                        _table.Rows[i]["user_define8"] = _table.Rows[i - 1]["user_define8"];
                        _table.Rows[i]["cust_email"] = _table.Rows[i - 1]["cust_email"];
                        _table.Rows[i]["email_send_date"] = _table.Rows[i - 1]["email_send_date"];
                        _table.Rows[i]["vattype"] = _table.Rows[i - 1]["vattype"];
                        if (GVar.ConfigDB.AddonTaxRefund)
                        {
                            // The refund columns are copied only when the tax-refund add-on is on,
                            // since that is when AddPreBalanceRow fills them.
                            _table.Rows[i]["taxRefund1"] = _table.Rows[i - 1]["taxRefund1"];
                            _table.Rows[i]["taxRefund2"] = _table.Rows[i - 1]["taxRefund2"];
                        }

                        break;
                    case (int)J3Main.PrintModule.SubtotaVar.Total:
                        {
                            bool bExceptZeroLine = false;
                            // The brought-forward caption is suppressed when transaction data is
                            // shown, not excluded, and m_dtTable_Trans has rows. It is also
                            // suppressed when m_bTotalBalanceView is set.
                            if (m_bTransDataViewYn && chkTransExcept.IsChecked == false)
                            {
                                if (m_dtTable_Trans != null)
                                {
                                    if (m_dtTable_Trans.Rows.Count > 0)
                                    {
                                        bExceptZeroLine = true;
                                    }
                                }
                            }
                            if (!bExceptZeroLine && !m_bTotalBalanceView)
                                _table.Rows[i]["pnorm"] = Properties.Resources.Str05457 + " " + m_TotalSummaryValue[0].ToString("#,##0") + "]";

                            // Slot 9 is the grand balance that AddPreBalanceRow finishes after its
                            // loop: sales totals plus pre-balances minus collected sumval.
                            _table.Rows[i]["remainAmount"] = m_TotalSummaryValue[9];
                            if (GVar.ConfigDB.AddonTaxRefund)
                            {
                                // Slot 14 is the tax-refund total from collection rows, so the
                                // total row shows the summed taxRefund2.
                                _table.Rows[i]["taxRefund2"] = m_TotalSummaryValue[14];
                            }
                        }
                        break;
                }
            }
            dataGrid1.EndDataUpdate();
        }

        //전잔고 계산
        private void AddPreBalanceRow(DataTable _table) //미수잔액 출력
        {
            // nCheck_Code starts at 0, so the first row begins a customer block unless its code is
            // 0. Each change of code after that starts a new block.
            var nCheck_Code = 0;
            var iCount = _table.Rows.Count;
            var preRemainAmount = 0.0;
            int nFindCount = 0;
            string sCode = string.Empty;

            dataGrid1.BeginDataUpdate();
            // Columns.Add throws if isPreBalance already exists, so this method can run only once
            // per table.
            DataColumn newDataCol = new DataColumn("isPreBalance", typeof(int));
            _table.Columns.Add(newDataCol);

            for (int nIndex = 0; nIndex < iCount; nIndex++)
            {
                // nFindCount is reset for every row. The zero-balance checks below each count
                // afresh.
                nFindCount = 0;
                // A change of code means the row above was the last one of the previous customer.
                // That customer is checked for removal first, and then a pre-balance row is made
                // for the new one.
                if (nCheck_Code != (int)_table.Rows[nIndex]["code"])
                {
                    if (m_bIncludeZero == false)
                    {
                        // Applies only when no single customer is selected in fbCustomersBuy. The
                        // previous customer is removed when its final running balance is 0 and it
                        // has at most one row, meaning only the brought-forward row and no
                        // transactions.
                        if (string.IsNullOrEmpty(fbCustomersBuy.Code) && nIndex > 0 && GMod.ConvertDbToDouble(_table.Rows[nIndex - 1]["remainAmount"]) == 0)
                        {
                            nFindCount = _table.AsEnumerable().Count(row => row.Field<int>("code").ToString() == _table.Rows[nIndex - 1]["code"].ToString());
                            if (nFindCount <= 1)
                            {
                                // With option 21 on and balance data present, a customer whose
                                // code matches any row in m_dtTable2 with a non-zero sumtot is
                                // kept even though its ledger balance is 0.
                                if(isChecked[21] && m_dtTable2 != null)
                                {
                                    // The filter is built by string concatenation from the integer
                                    // code. For code 15 it reads "code = 15 and sumtot <> 0".
                                    DataRow[] result = m_dtTable2.Select("code = " + _table.Rows[nIndex - 1]["code"].ToString() + " and sumtot <> 0 ");
                                    if (result == null || result.Length == 0)
                                    {
                                        if (sCode.Equals(""))
                                            sCode += _table.Rows[nIndex - 1]["code"].ToString();
                                        else
                                            sCode += "," + _table.Rows[nIndex - 1]["code"].ToString();
                                    }
                                }
                                else
                                {
                                    if (sCode.Equals(""))
                                        sCode += _table.Rows[nIndex - 1]["code"].ToString();
                                    else
                                        sCode += "," + _table.Rows[nIndex - 1]["code"].ToString();
                                }
                                
                            }
                        }
                    }
                    // 미완료 미납금액 0인 거래처 합계 행 미표시
                    else if (string.IsNullOrEmpty(fbCustomersBuy.Code) && nIndex > 0 && GMod.ConvertDbToDouble(_table.Rows[nIndex - 1]["remainAmount"]) == 0)
                    {
                        // When zero rows are included, a customer is only dropped under option 21
                        // and with exactly one row. Without m_dtTable2 no code is added here.
                        nFindCount = _table.AsEnumerable().Count(row => row.Field<int>("code").ToString() == _table.Rows[nIndex - 1]["code"].ToString());
                        if (isChecked[21] && m_dtTable2 != null && nFindCount == 1)
                        {
                            DataRow[] result = m_dtTable2.Select("code = " + _table.Rows[nIndex - 1]["code"].ToString() + " and sumtot <> 0 ");
                            if (result == null || result.Length == 0)
                            {
                                if (sCode.Equals(""))
                                    sCode += _table.Rows[nIndex - 1]["code"].ToString();
                                else
                                    sCode += "," + _table.Rows[nIndex - 1]["code"].ToString();
                            }
                        }
                    }


                    // Stores the new customer's code, so the following rows of the same customer
                    // go to the running-balance branch.
                    nCheck_Code = (int)_table.Rows[nIndex]["code"];
                    DataRow dataRow;

                    // 미납일 데이터가 있을 때만 전잔고 자료 삽입(2016.04.20)
                    if (cmbGroupBy.SelectedIndex == (int)CustomerLedgerReportUC.GroupBy.PAYMENTDATE && 
                       isChecked[Column.PayDt] == true)
                    {
                        // In payment-date grouping with the pay-date column on, a row that has a
                        // dealdate or a dealdate_recv is a real transaction. A fresh row is then
                        // made for the pre-balance. Otherwise the row is empty and is turned into
                        // the pre-balance row itself.
                        if (_table.Rows[nIndex]["dealdate"] != DBNull.Value && _table.Rows[nIndex]["dealdate"].ToString() != string.Empty ||
                            _table.Rows[nIndex]["dealdate_recv"] != DBNull.Value && _table.Rows[nIndex]["dealdate_recv"].ToString() != string.Empty)
                        {
                            // table에 빈 행 추가
                            dataRow = _table.NewRow();
                        }
                        else
                        {
                            dataRow = _table.Rows[nIndex];
                        }
                    }
                    else if (_table.Rows[nIndex]["dealdate"] != DBNull.Value && _table.Rows[nIndex]["dealdate"].ToString() != string.Empty)
                    {
                        // table에 빈 행 추가
                        dataRow = _table.NewRow();
                    }
                    else
                    {
                        dataRow = _table.Rows[nIndex];
                    }

                    // The customer fields are copied onto the pre-balance row, which is the one
                    // that shows them. Detail rows later have their user_define fields cleared.
                    dataRow["code"] = nCheck_Code;
                    dataRow["comp_name"] = _table.Rows[nIndex]["comp_name"];
                    dataRow["comp_alias"] = _table.Rows[nIndex]["comp_alias"];
                    dataRow["telno"] = _table.Rows[nIndex]["telno"];
                    dataRow["hpno"] = _table.Rows[nIndex]["hpno"];
                    dataRow["faxno"] = _table.Rows[nIndex]["faxno"];
                    dataRow["address"] = _table.Rows[nIndex]["address"];
                    dataRow["comp_sn"] = _table.Rows[nIndex]["comp_sn"];
                    dataRow["ccode2"] = _table.Rows[nIndex]["ccode2"];
                    dataRow["user_define1"] = _table.Rows[nIndex]["user_define1"];
                    dataRow["user_define2"] = _table.Rows[nIndex]["user_define2"];
                    dataRow["user_define3"] = _table.Rows[nIndex]["user_define3"];
                    dataRow["user_define4"] = _table.Rows[nIndex]["user_define4"];
                    dataRow["user_define5"] = _table.Rows[nIndex]["user_define5"];
                    dataRow["user_define6"] = _table.Rows[nIndex]["user_define6"];
                    dataRow["user_define7"] = _table.Rows[nIndex]["user_define7"];
                    dataRow["user_define8"] = _table.Rows[nIndex]["user_define8"];
                    dataRow["cust_email"] = _table.Rows[nIndex]["cust_email"];
                    dataRow["email_send_date"] = _table.Rows[nIndex]["email_send_date"];
                    dataRow["vattype"] = _table.Rows[nIndex]["vattype"];
                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        if (chkShowProject.IsChecked == true)
                            dataRow["address_project"] = _table.Rows[nIndex]["address_project"];
                    }
                    dataRow["ceo_name"] = _table.Rows[nIndex]["ceo_name"];
                    dataRow["pname"] = Properties.Resources.Str04009;
                    // dealdate is copied here so dealdate_month can be worked out, and then
                    // blanked at the end of this branch.
                    dataRow["dealdate"] = _table.Rows[nIndex]["dealdate"];
                    if (cmbGroupBy.SelectedIndex == (int)CustomerLedgerReportUC.GroupBy.PAYMENTDATE)
                    {
                        dataRow["dealnum"] = EmptyCnt(1);
                    }
                    // isPreBalance = 1 flags the brought-forward row. Rows created after the
                    // column was added and never set stay DBNull.
                    dataRow["isPreBalance"] = 1;
                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        if (chkShowProject.IsChecked == true)
                            dataRow["const_name"] = EmptyCnt(1);
                    }
                    // 년월(2016.04.20)
                    if (isChecked[1] == false && _table.Rows[nIndex]["dealdate"].ToString() != string.Empty)
                        dataRow["dealdate_month"] = DateTime.Parse(_table.Rows[nIndex]["dealdate"].ToString()).ToString("yyyy-MM");

                    // The running balance restarts for each customer. It is 0 unless m_dtTable2
                    // has a row for this code, in which case the sumtot of the first match becomes
                    // both the shown and the running balance.
                    preRemainAmount = 0.0;
                    if (m_dtTable2 != null)
                    {
                        int nCode = int.Parse(dataRow["code"].ToString());
                        DataRow[] rw = m_dtTable2.Select("code = " + nCode);
                        if (rw != null && rw.Length > 0)
                        {
                            var sumTot = GMod.ConvertToDouble(rw[0]["sumtot"].ToString());

                            dataRow["remainAmount"] = (double)sumTot;
                            preRemainAmount = sumTot;
                        }
                    }
                    // Slot 0 gathers every customer's pre-balance. CalculateBalance prints it on
                    // the total row and it is added into slot 9 after the loop.
                    m_TotalSummaryValue[0] += preRemainAmount;

                    // 금액이 존재하는 경우에만 전잔고 자료 삽입(2016.04.20)
                    if (cmbGroupBy.SelectedIndex == (int)CustomerLedgerReportUC.GroupBy.PAYMENTDATE && isChecked[Column.PayDt] == true)
                    {
                        // The new row is inserted at nIndex under the same condition that created
                        // it, so the transaction row moves down one place. iCount grows so the
                        // loop still reaches the last row.
                        if (_table.Rows[nIndex]["dealdate"] != DBNull.Value && _table.Rows[nIndex]["dealdate"].ToString() != string.Empty ||
                            _table.Rows[nIndex]["dealdate_recv"] != DBNull.Value && _table.Rows[nIndex]["dealdate_recv"].ToString() != string.Empty)
                        {
                            // table 전잔고 자료 삽입
                            _table.Rows.InsertAt(dataRow, nIndex);

                            iCount++;
                        }
                    }
                    else
                    {
                        if (_table.Rows[nIndex]["dealdate"] != DBNull.Value && _table.Rows[nIndex]["dealdate"].ToString() != string.Empty)
                        {
                            // table 전잔고 자료 삽입
                            _table.Rows.InsertAt(dataRow, nIndex);

                            iCount++;
                        }
                    }
                    // nIndex now points at the pre-balance row, whether inserted or reused. Its
                    // date and number cells are set to two spaces, and the moved transaction is
                    // handled on the next pass.
                    _table.Rows[nIndex]["dealdate"] = EmptyCnt(2);
                    _table.Rows[nIndex]["dealnum"] = EmptyCnt(2);

                    // Casting Visibility to byte and comparing with 0 tests for
                    // Visibility.Visible.
                    if (chkShowProject.IsChecked == true && (byte)chkShowProject.Visibility == 0)
                        _table.Rows[nIndex]["const_name"] = EmptyCnt(2);
                    // m_custCount goes up once per customer block.
                    m_custCount++;
                }
                else
                {
                    // A non-empty balance with a dealdate marks a sale, which raises the running
                    // balance by tot_amt. Example: a pre-balance of 1000 plus a sale with tot_amt
                    // 500 gives 1500.
                    if (_table.Rows[nIndex]["balance"].ToString() != string.Empty)
                    {
                        if (_table.Rows[nIndex]["dealdate"].ToString() != string.Empty)
                        {
                            // With the tax-refund add-on on, a refund_type other than "0" also
                            // adds taxRefund2 to the running balance.
                            preRemainAmount += GMod.ConvertToDouble(_table.Rows[nIndex]["tot_amt"].ToString());
                            if (GVar.ConfigDB.AddonTaxRefund)
                            {
                                if (_table.Rows[nIndex]["refund_type"].ToString() != "0")
                                {
                                    preRemainAmount += GMod.ConvertToDouble(_table.Rows[nIndex]["taxRefund2"].ToString());
                                }
                            }

                            // Slots 1–5 total qty, sup_amt, vat, dc and tot_amt over sale rows.
                            // Slot 9 also begins as the sum of tot_amt.
                            m_TotalSummaryValue[1] += GMod.ConvertToDouble(_table.Rows[nIndex]["qty"].ToString());
                            m_TotalSummaryValue[2] += GMod.ConvertToDouble(_table.Rows[nIndex]["sup_amt"].ToString());
                            m_TotalSummaryValue[3] += GMod.ConvertToDouble(_table.Rows[nIndex]["vat"].ToString());
                            m_TotalSummaryValue[4] += GMod.ConvertToDouble(_table.Rows[nIndex]["dc"].ToString());
                            m_TotalSummaryValue[5] += GMod.ConvertToDouble(_table.Rows[nIndex]["tot_amt"].ToString());                                
                            m_TotalSummaryValue[9] += GMod.ConvertToDouble(_table.Rows[nIndex]["tot_amt"].ToString());
                        }
                    }
                    else
                    {
                        // A row with an empty balance is a collection, which lowers the balance by
                        // dc_1 + amount + usepoint. Continuing the example, 1500 minus amount 300
                        // with dc_1 and usepoint 0 gives 1200.
                        preRemainAmount -= GMod.ConvertToDouble(_table.Rows[nIndex]["dc_1"].ToString()) +
                                        GMod.ConvertToDouble(_table.Rows[nIndex]["amount"].ToString()) +
                                        GMod.ConvertToDouble(_table.Rows[nIndex]["usepoint"].ToString());
                        if (GVar.ConfigDB.AddonTaxRefund)
                        {
                            if (_table.Rows[nIndex]["refund_type"].ToString() != "0")
                            {
                                preRemainAmount -= GMod.ConvertToDouble(_table.Rows[nIndex]["taxRefund2"].ToString());
                            }
                        }

                        // Slots 6, 7, 8 and 12 total the collected amount, dc_1, sumval and
                        // usepoint. Slot 13 totals price only for the special-cased DbUser, and
                        // slot 14 totals taxRefund2 only with the refund add-on.
                        m_TotalSummaryValue[6] += GMod.ConvertToDouble(_table.Rows[nIndex]["amount"].ToString());
                        m_TotalSummaryValue[7] += GMod.ConvertToDouble(_table.Rows[nIndex]["dc_1"].ToString());
                        m_TotalSummaryValue[8] += GMod.ConvertToDouble(_table.Rows[nIndex]["sumval"].ToString());

                        if (GVar.Db.DbUser == "prinelor")
                        {
                            m_TotalSummaryValue[13] += GMod.ConvertToDouble(_table.Rows[nIndex]["price"].ToString());
                        }

                        m_TotalSummaryValue[12] += GMod.ConvertToDouble(_table.Rows[nIndex]["usepoint"].ToString());
                        if (GVar.ConfigDB.AddonTaxRefund)
                        {
                            m_TotalSummaryValue[14] += GMod.ConvertToDouble(_table.Rows[nIndex]["taxRefund2"].ToString());
                        }
                    }

                    // Each detail row shows the running balance after its own transaction. Its
                    // user_define fields are emptied because the pre-balance row already carries
                    // them.
                    _table.Rows[nIndex]["remainAmount"] = preRemainAmount;
                    _table.Rows[nIndex]["user_define1"] = "";
                    _table.Rows[nIndex]["user_define2"] = "";
                    _table.Rows[nIndex]["user_define3"] = "";
                    _table.Rows[nIndex]["user_define4"] = "";
                    _table.Rows[nIndex]["user_define5"] = "";
                    _table.Rows[nIndex]["user_define6"] = "";
                    _table.Rows[nIndex]["user_define7"] = "";
                    _table.Rows[nIndex]["user_define8"] = "";
                }


                // Handles the last row, which the change-of-code check never reaches because no
                // later row follows. The customer there is checked for a zero balance.
                if (m_bIncludeZero == false)
                {
                    // 미납잔액이 없는 경우 문자열 변수 sCode에 저장(2016.04.20)
                    // 마지막 거래 여부 추가(2016.11.10)
                    if (string.IsNullOrEmpty(fbCustomersBuy.Code) && nIndex == iCount - 1)
                    {
                        // With option 21 on, the last customer is not removed if the row above has
                        // the same code. It is also kept if the previous customer code has more
                        // than one row.
                        bool m_SkipFlag = false;
                        // 이전행의 거래처코드와 다를 경우, 거래처별 전잔고행 삽입 경우 
                        if (isChecked[21] == true && nIndex > 0)
                        {
                            if ((int)_table.Rows[nIndex - 1]["code"] == (int)_table.Rows[nIndex]["code"])
                            {
                                m_SkipFlag = true;
                            }
                            else
                            {
                                nFindCount = _table.AsEnumerable().Count(row => row.Field<int>("code").ToString() == _table.Rows[nIndex - 1]["code"].ToString());

                                if (nFindCount > 1)
                                    m_SkipFlag = true;
                            }
                        }

                        if (m_SkipFlag)
                        {
                            // This is already the last pass, so continue only skips the
                            // zero-balance check below.
                            continue;
                        }

                        // A zero running balance on the last row adds its code to the removal
                        // list.
                        if (GMod.ConvertDbToDouble(_table.Rows[nIndex]["remainAmount"]) == 0)
                        {
                            if (sCode.Equals(""))
                                sCode += _table.Rows[nIndex]["code"].ToString();
                            else
                                sCode += "," + _table.Rows[nIndex]["code"].ToString();
                        }
                    }
                }
                else
                {
                    // 마지막행 잔액 0일 시 전잔고 표시
                    if (isChecked[21] && string.IsNullOrEmpty(fbCustomersBuy.Code) && nIndex == iCount - 1)
                    {
                        // When zero rows are included, the same last-row check runs only under
                        // option 21. It uses the same skip rules, applied whenever a previous row
                        // exists.
                        bool m_SkipFlag = false;
                        if (nIndex > 0)
                        {
                            if ((int)_table.Rows[nIndex - 1]["code"] == (int)_table.Rows[nIndex]["code"])
                            {
                                m_SkipFlag = true;
                            }
                            else
                            {
                                nFindCount = _table.AsEnumerable().Count(row => row.Field<int>("code").ToString() == _table.Rows[nIndex - 1]["code"].ToString());

                                if (nFindCount > 1)
                                    m_SkipFlag = true;
                            }
                        }
                        if (m_SkipFlag)
                        {
                            continue;
                        }
                        if (GMod.ConvertDbToDouble(_table.Rows[nIndex]["remainAmount"]) == 0)
                        {
                            if (sCode.Equals(""))
                                sCode += _table.Rows[nIndex]["code"].ToString();
                            else
                                sCode += "," + _table.Rows[nIndex]["code"].ToString();
                        }
                    }
                }
            }

            // 총 거래총액에 미수금 합계
            m_TotalSummaryValue[9] += m_TotalSummaryValue[0] - m_TotalSummaryValue[8];

            // By this point slot 9 has been turned into the grand balance: sales tot_amt plus
            // pre-balances minus collected sumval. For example, 500 + 1000 - 300 = 1200. The
            // collected codes are then removed from the table.
            if (m_bIncludeZero == false)
            {
                // 미납금액 0인 레코드 table에서 삭제(2016.04.20)
                if (string.IsNullOrEmpty(fbCustomersBuy.Code) && sCode != string.Empty)
                {
                    // sCode is a comma list of integer codes such as "3,8", so the filter reads
                    // "code in (3,8)". Every row of those customers is deleted, including
                    // pre-balance and detail rows.
                    foreach (DataRow dr in _table.Select("code in (" + sCode + ")"))
                    {
                        dr.Delete();
                    }

                    // AcceptChanges commits the deletions, so the deleted rows leave _table.Rows
                    // before the grid update ends.
                    _table.AcceptChanges();
                }
            }
            else
            {
                // When zero rows are included, deletion happens only under option 21 and only when
                // no single customer is selected.
                if (isChecked[21] && string.IsNullOrEmpty(fbCustomersBuy.Code) && sCode != string.Empty)
                {
                    foreach (DataRow dr in _table.Select("code in (" + sCode + ")"))
                    {
                        dr.Delete();
                    }

                    _table.AcceptChanges();
                }
            }
             
            // Ends the batch started at the top, and the grid shows the inserted, recalculated and
            // removed rows in one refresh.
            dataGrid1.EndDataUpdate();
        }
    }
}
