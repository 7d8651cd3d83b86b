/*
 * Builds the SQL for the first sheet's receipt and payment rows and walks that sheet's result
 * table to insert a per-customer opening-balance row and write running balances into remainAmount.
 * It also persists product and customer category choices to the form configuration and runs the
 * second sheet's purchase/sales summary. On the first sheet, AddPreBalanceRow1 has to run before
 * CalculateBalance1. The opening row and running balances it writes are what CalculateBalance1
 * copies into subtotal rows, and its sums in m_TotalPreValance1 and m_TotalRemainAmount1 feed the
 * grand total row. RefreshSheet2 fixes a similar order for the second sheet: opening rows,
 * subtotals, CalculateBalance2, the grand total row, then TotalBalance2.
 */
using DevExpress.Xpf.Printing;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Data;
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    public partial class BuySaleCombineReportUC : MdiChildCommon
    {
        /// <summary>
        /// 특정 거래처 입금/출금내역 불러오기 쿼리 생성
        /// </summary>
        /// <param name="_sWHERE">조건 쿼리</param>
        /// <returns>SQL문</returns>
        string Refresh_Sheet1_4(string _sWHERE)
        {
            // Builds two SELECTs joined by UNION ALL, first over receive rows and then over
            // payment rows. Both halves must emit the same columns in the same order, so each
            // optional column (deal number, project name, box price) is added to both halves under
            // the same condition.
            string strSQL = string.Empty;
            // strFrom holds extra opening parentheses, one for each optional join appended after
            // the seven fixed joins, so the nested join syntax stays balanced.
            string strFrom = string.Empty;

            // '0' + 0.0 gives a numeric zero remainAmount that AddPreBalanceRow1 later overwrites.
            // The empty balance_buy and balance_sale columns send these rows to its
            // receipt/payment branch.
            strSQL = " SELECT a.ccode AS code, c.code1, '' as balance_buy, '' as balance_sale, c.comp_name, c.comp_alias, c.telno, c.hpno, c.faxno, c.ceo_name, CONCAT(c.zipcode, ' ', c.addr_m, ' ', c.addr_d) as address, '0' + 0.0 as remainAmount";
            // With the deal-number view on, a receipt is shown under the date and number of the
            // sales master it links to through dealidx2. Without a link it falls back to its own
            // date and a fixed label, and its own date is kept as dealdate_recv.
            if (chkByDealNum.IsChecked == true)
            {
                strSQL += ", IFNULL(m.dealdate, a.dealdate) as dealdate , a.dealdate AS dealdate_recv, IFNULL(m.dealnum, '미수입금') AS dealnum";
                strFrom = "(";
            }
            else
            {
                strSQL += ", a.dealdate, '' as dealnum";
            }

            strSQL += ", a.remarks, b.name as pname ";
            // pnorm describes the means of receipt by dealtype: 0 shows submemo, 1 the card name
            // and number, 2 the bank name and account alias, and any other value the bill type,
            // customer alias and expiry date from billnote.
            strSQL += ", CASE a.dealtype WHEN 0 THEN a.submemo WHEN 1 THEN CONCAT('카드명 : ',cc.name,'(',cc.cardnumber,')') WHEN 2 THEN CONCAT('은행사 : ',bb.name,', 계좌명 : ',bb_b.bankalias) ELSE CONCAT(bi_type.name,', ', c.comp_alias,', 만기일자 : ', bi.expiredate) END AS pnorm ";
            strSQL += ", 0 as price, 0 as box_qty, 0 as bowl_qty, 0 as pce_qty, 0 as qty, 0 as packqty, '' as unit, a.dc, null as midx, null as seq, '' as taxno ";
            strSQL += ",0 AS buy_amt, 0 AS buy_vat, 0 AS buy_tot, 0 AS sale_amt, 0 AS sale_vat, 0 AS sale_tot";
            // A receipt fills receive with discount + amount + points used and leaves payment at
            // 0. The payment half does the reverse, so the balance pass reads just one column per
            // row.
            strSQL += ", a.amount, a.dc + a.amount + a.usepoint as receive, 0 as payment, a.usepoint, a.submemo, a.dealidx, a.nidx, '입금' as type, c.charge_code";
            strSQL += ", c.code2";

            // The project name column needs the constrt join below, so one more "(" is queued in
            // strFrom for it.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                strSQL += ", ct.const_name";
                strFrom += "(";
            }

            // data_type 3 marks receipts; the payment half uses 4.
            strSQL += ", 3 AS data_type";
            strSQL += " , a.dealtype ";
            strSQL += " , cc.name AS card_name ";
            strSQL += " , cc.cardnumber  ";
            strSQL += " , bb_b.bankalias ";
            strSQL += " , bb.name AS bank_name ";
            strSQL += " , bi_type.name AS bi_name ";
            strSQL += " , bi.expiredate ";
            strSQL += ", c.comp_sn ";

            if (GVar.ConfigDB.AddonBoxPrice)
            {
                strSQL += ", 0 AS box_price";
            }

            // Seven "(" match the seven fixed joins, each ending in "))": one closes its ON clause
            // and one its nesting level. The INNER JOIN on customers drops receipts with no
            // matching customer, and the code_dictionary join keeps only dealtypes listed under
            // category 6.
            strSQL = strSQL + " FROM " + strFrom + "(((((((receive as a";
            strSQL = strSQL + " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as b on (a.dealtype = b.code AND b.cate_code = 6" + GMod.GetTransWhr("b") + "))";
            strSQL += " INNER JOIN customers as c on (a.ccode = c.code)) ";
            strSQL += " LEFT JOIN credit_card AS cc ON (a.card_code = cc.nidx)) ";
            strSQL += " LEFT JOIN bankbook bb ON (a.bankbook_code = bb.nidx)) ";
            strSQL += " LEFT JOIN bank bb_b ON (bb.bankcode = bb_b.code)) ";
            strSQL += " LEFT JOIN billnote bi ON (a.billnote_code = bi.code)) ";
            strSQL += " LEFT JOIN code_dictionary AS bi_type ON (bi.billtype = bi_type.code AND bi_type.cate_code = 13))";

            if (chkByDealNum.IsChecked == true)
            {                
                // Receipts link to sales masters; LEFT JOIN keeps receipts that have no link.
                strSQL += " LEFT JOIN sale_m AS m ON (m.midx = a.dealidx2))";
            }

            if (GVar.ConfigDB.AddonProjectManage)
            {
                // An INNER JOIN, so with project management on, receipts whose gcode matches no
                // project are left out.
                strSQL += " INNER JOIN constrt AS ct on (a.gcode = ct.code))";
            }

            // _sWHERE has to start with WHERE because every condition after it begins with AND.
            strSQL += _sWHERE;
            // BETWEEN includes both the start and end dates.
            strSQL += string.Format(" AND a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

            // Unless checkbox1_2 is checked, dealtype 4 rows are excluded.
            if (checkbox1_2.IsChecked == false)
            {
                strSQL += " AND a.dealtype <> 4";
            }

            // An empty employee code adds no filter, and int.Parse throws FormatException on a
            // non-numeric code. CmbUserType index 0 filters on the customer's assigned employee;
            // any other index filters on the employee stored on the transaction.
            if (fbEmployees.Code != string.Empty)
            {
                if (CmbUserType.SelectedIndex == 0)
                {
                    strSQL += " AND c.charge_code = " + int.Parse(fbEmployees.Code).ToString();
                }
                else
                {
                    strSQL += " AND a.charge_code = " + int.Parse(fbEmployees.Code).ToString();
                }
            }

            if (GVar.ConfigDB.AddonProjectManage)
            {
                if (fbProject.Code != string.Empty)
                {
                    strSQL += " AND a.gcode = " + int.Parse(fbProject.Code).ToString();
                }
            }

            // Index 0 of cmbDealType adds no dealtype filter.
            if (cmbDealType.SelectedIndex > 0)
            {
                strSQL += " AND a.dealtype = " + GMod.ConvertToInt(cmbDealType.SelectedValue);
            }

            // Second half: the same column layout over payment rows.
            strSQL += " UNION ALL";
            strSQL += " SELECT a.ccode AS code, c.code1, '' as balance_buy, '' as balance_sale, c.comp_name, c.comp_alias, c.telno, c.hpno, c.faxno, c.ceo_name, CONCAT(c.zipcode, ' ', c.addr_m, ' ', c.addr_d) as address, '0' + 0.0 as remainAmount";
            if (chkByDealNum.IsChecked == true)
            {
                strSQL += ", IFNULL(m.dealdate, a.dealdate) as dealdate, a.dealdate AS dealdate_recv, IFNULL(m.dealnum, '미불출금') AS dealnum";
                // strFrom is rebuilt here because the first half already used its parentheses.
                strFrom = "(";
            }
            else
            {
                strSQL += ", a.dealdate, '' as dealnum";
                strFrom = string.Empty;
            }
            // Payments carry no means-of-payment text, so pnorm is an empty string.
            strSQL += ", a.remarks, b.name as pname, '' as pnorm, 0 as price, 0 as box_qty, 0 AS bowl_qty, 0 as pce_qty, 0 as qty, 0 as packqty, '' as unit, a.dc, null as midx, null as seq, '' as taxno";
            strSQL += ",0 AS buy_amt, 0 AS buy_vat, 0 AS buy_tot, 0 AS sale_amt, 0 AS sale_vat, 0 AS sale_tot";
            // Mirror of the receipt half: payment holds discount + amount + points used and
            // receive is 0.
            strSQL += ", a.amount, 0 as receive, a.dc + a.amount + a.usepoint as payment, a.usepoint, a.submemo, a.dealidx, a.nidx, '출금' as type, c.charge_code";
            strSQL += ", c.code2";

            if (GVar.ConfigDB.AddonProjectManage)
            {
                strSQL += ", ct.const_name";
                strFrom += "(";
            }

            strSQL += ", 4 AS data_type";
            strSQL += " , a.dealtype ";
            strSQL += " , cc.name AS card_name ";
            strSQL += " , cc.cardnumber  ";
            strSQL += " , bb_b.bankalias ";
            strSQL += " , bb.name AS bank_name ";
            strSQL += " , bi_type.name AS bi_name ";
            strSQL += " , bi.expiredate ";
            strSQL += ", c.comp_sn ";
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                strSQL += ", 0 AS box_price";
            }
            // Same parenthesis scheme as the receipt half, using the rebuilt strFrom.
            strSQL = strSQL + " FROM " + strFrom + "(((((((payment as a";
            strSQL = strSQL + " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as b on (a.dealtype = b.code AND b.cate_code = 6" + GMod.GetTransWhr("b") + "))";
            strSQL += " INNER JOIN customers as c on (a.ccode = c.code))";
            strSQL += " LEFT JOIN credit_card AS cc ON (a.card_code = cc.nidx ))";
            strSQL += " LEFT JOIN bankbook bb ON (a.bankbook_code = bb.nidx)) ";
            strSQL += " LEFT JOIN bank bb_b ON (bb.bankcode = bb_b.code)) ";
            strSQL += " LEFT JOIN billnote bi ON (a.billnote_code = bi.code)) ";
            strSQL += " LEFT JOIN code_dictionary AS bi_type ON (bi.billtype = bi_type.code AND bi_type.cate_code = 13))";

            if (GVar.ConfigDB.AddonProjectManage)
            {
                // In this half constrt is joined before buy_m. Each still takes one "(" from
                // strFrom, so the order does not unbalance the nesting.
                strSQL += " INNER JOIN constrt AS ct on (a.gcode = ct.code))";
            }

            if (chkByDealNum.IsChecked == true)
            {
                // Payments link to purchase masters rather than sales masters.
                strSQL += " LEFT JOIN buy_m AS m ON (m.midx = a.dealidx2))";
            }


            // The same _sWHERE is reused, so its text must only refer to aliases both halves
            // define (a and c).
            strSQL += _sWHERE;
            strSQL += string.Format(" AND a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

            if (checkbox1_2.IsChecked == false)
            {
                strSQL += " AND a.dealtype <> 4";
            }

            if (fbEmployees.Code != string.Empty)
            {
                if (CmbUserType.SelectedIndex == 0)
                {
                    strSQL += " AND c.charge_code = " + int.Parse(fbEmployees.Code).ToString();
                }
                else
                {
                    strSQL += " AND a.charge_code = " + int.Parse(fbEmployees.Code).ToString();
                }
            }

            if (GVar.ConfigDB.AddonProjectManage)
            {
                if (fbProject.Code != string.Empty)
                {
                    strSQL += " AND a.gcode = " + int.Parse(fbProject.Code).ToString();
                }
            }

            if (cmbDealType.SelectedIndex > 0)
            {
                strSQL += " AND a.dealtype = " + GMod.ConvertToInt(cmbDealType.SelectedValue);
            }

            // The ORDER BY follows the second half, so it sorts the whole union by output column
            // names. Sorting by code keeps each customer's rows together, and the balance passes
            // rely on that because they detect a new customer by a change in code.
            if (cmbOrderBY.SelectedIndex == 0)
            {
                strSQL += " ORDER BY code, dealdate";
            }
            else
            {
                strSQL += " ORDER BY comp_name, comp_alias, dealdate";
            }

            return strSQL;
        }

        /// <summary>
        /// 합계행 잔액 계산
        /// </summary>
        /// <param name="_table">수정하려는 DataTable</param>
        private void CalculateBalance1(DataTable _table)
        {
            // Expects at least one row, with an int code in the first row; the cast throws
            // otherwise. total holds the current customer's opening balance, taken from the first
            // row of each code run, which AddPreBalanceRow1 made the opening row.
            int iFirstCode = (int)_table.Rows[0]["code"];
            int iRowCount = _table.Rows.Count;
            double total = GMod.ConvertToDouble(_table.Rows[0]["remainAmount"].ToString());
            // subtotal sums the closing balances of the subtotal rows for the grand total row.
            double subtotal = 0;

            // Batching the edits lets the grid refresh once at EndDataUpdate instead of once per
            // cell.
            dataGrid1.BeginDataUpdate();

            for (int i = 0; i < iRowCount; i++)
            {
                // Rows with an empty code (summary rows) never reset total.
                if (_table.Rows[i]["code"].ToString() != string.Empty && iFirstCode != (int)_table.Rows[i]["code"])
                {
                    iFirstCode = (int)_table.Rows[i]["code"];
                    total = GMod.ConvertToDouble(_table.Rows[i]["remainAmount"].ToString());
                }

                // isSubTotal 1 marks a per-customer subtotal row and 2 the grand total row; other
                // values pass unchanged. int.Parse throws if any row has an empty or non-numeric
                // isSubTotal.
                switch (int.Parse(_table.Rows[i]["isSubTotal"].ToString()))
                {
                    case 1:
                        // A subtotal row copies name, date and remainAmount from the row above,
                        // which is the customer's last transaction, so it shows the closing
                        // balance. A subtotal in row 0 would throw.
                        _table.Rows[i]["comp_name"] = _table.Rows[i - 1]["comp_name"];
                        _table.Rows[i]["comp_alias"] = _table.Rows[i - 1]["comp_alias"];
                        _table.Rows[i]["dealdate"] = _table.Rows[i - 1]["dealdate"];
                        _table.Rows[i]["remainAmount"] = _table.Rows[i - 1]["remainAmount"];

                        // Only subtotal rows whose type matches Str05456 get the opening-balance
                        // label and count toward subtotal. Example: closing balances 7,500 and
                        // -2,000 give subtotal 5,500.
                        if (_table.Rows[i]["type"].ToString() == J3Main.Properties.Resources.Str05456)
                        {
                            if (chkReceiveOnly.IsChecked == false)
                            {
                                // The label appends the opening balance formatted "#,##0" (10000
                                // becomes "10,000") and a closing "]".
                                _table.Rows[i]["pname"] = J3Main.Properties.Resources.Str05457 + " " + total.ToString("#,##0") + "]";
                            }

                            subtotal += GMod.ConvertToDouble(_table.Rows[i]["remainAmount"]);
                        }
                        break;

                    case 2:
                        if (chkReceiveOnly.IsChecked == false)
                        {
                            _table.Rows[i]["type"] = J3Main.Properties.Resources.Str05457 + " " + m_TotalPreValance1.ToString("#,##0") + "]";
                        }

                        // When subtotal is 0 but the running total is not, for example because no
                        // subtotal rows were added, the grand total falls back to
                        // m_TotalRemainAmount1: subtotal 0 and a running total of 3,000 give
                        // 3,000. Otherwise it shows the sum of the subtotals.
                        if (m_TotalRemainAmount1 != subtotal && subtotal == 0)
                        {
                            _table.Rows[i]["remainAmount"] = m_TotalRemainAmount1;
                        }
                        else
                        {
                            _table.Rows[i]["remainAmount"] = subtotal;
                        }

                        break;

                    default:
                        break;
                }
            }

            dataGrid1.EndDataUpdate();
        }

        /// <summary>
        /// 초기거래처잔액 행 삽입 및 초기거래처잔액계 구하기
        /// </summary>
        /// <param name="_table">수정하려는 DataTable</param>
        private void AddPreBalanceRow1(DataTable _table)
        {
            // code starts at 0, so the first row with a non-zero code opens a customer run.
            // remainAmount carries the current customer's running balance from row to row.
            int code = 0;
            int iCount = _table.Rows.Count;
            double remainAmount = 0.0;

            dataGrid1.BeginDataUpdate();

            for (int i = 0; i < iCount; i++)
            {
                if (!_table.Rows[i]["code"].ToString().Equals("") && code != (int)_table.Rows[i]["code"])
                {
                    code = (int)_table.Rows[i]["code"];
                    DataRow newrow;
                    // A row with a deal date is a real transaction, so a new opening row goes in
                    // ahead of it. A row without a date holds only customer data and is itself
                    // turned into the opening row.
                    if (_table.Rows[i]["dealdate"] != System.DBNull.Value && _table.Rows[i]["dealdate"].ToString() != string.Empty)
                    {
                        newrow = _table.NewRow();
                    }
                    else
                    {
                        newrow = _table.Rows[i];
                    }

                    newrow["code"] = code;
                    newrow["code1"] = _table.Rows[i]["code1"];
                    newrow["comp_name"] = _table.Rows[i]["comp_name"];
                    newrow["comp_alias"] = _table.Rows[i]["comp_alias"];
                    newrow["dealdate"] = _table.Rows[i]["dealdate"];
                    newrow["telno"] = _table.Rows[i]["telno"];
                    newrow["hpno"] = _table.Rows[i]["hpno"];
                    newrow["faxno"] = _table.Rows[i]["faxno"];
                    newrow["address"] = _table.Rows[i]["address"];
                    newrow["ceo_name"] = _table.Rows[i]["ceo_name"];
                    newrow["type"] = J3Main.Properties.Resources.Str04009;

                    // The opening balance is the sumtot of the m_dtTable1_2 row with the same
                    // code. It is 0 when that table is null, empty, or has no match.
                    if (m_dtTable1_2 != null && m_dtTable1_2.Rows.Count > 0)
                    {
                        DataRow[] dr = null;
                        dr = m_dtTable1_2.Select("code = " + newrow["code"]);

                        if (dr != null && dr.Length > 0)
                        {
                            newrow["remainAmount"] = GMod.ConvertToDouble(dr[0]["sumtot"].ToString());
                            remainAmount = GMod.ConvertToDouble(dr[0]["sumtot"].ToString());
                        }
                        else
                        {
                            newrow["remainAmount"] = 0.0;
                            remainAmount = 0.0f;
                        }
                    }
                    else
                    {
                        newrow["remainAmount"] = 0.0;
                        remainAmount = 0.0f;
                    }

                    // Both fields only accumulate here and are never reset, so they must be zeroed
                    // before each run or totals from the previous query carry over.
                    m_TotalPreValance1 += remainAmount;
                    m_TotalRemainAmount1 += remainAmount;

                    if (_table.Rows[i]["dealdate"] != System.DBNull.Value && _table.Rows[i]["dealdate"].ToString() != string.Empty)
                    {
                        // InsertAt shifts the current transaction to i + 1. Raising iCount keeps
                        // the loop reaching the last row, and the next pass meets the shifted row
                        // with the same code, so it goes to the balance branches.
                        _table.Rows.InsertAt(newrow, i);

                        iCount++;
                    }
                }
                else if (_table.Rows[i]["balance_buy"].ToString() != string.Empty &&
                         _table.Rows[i]["balance_sale"].ToString() != string.Empty)
                {
                    // Reached for rows of an already started customer whose balance_buy and
                    // balance_sale are both non-empty, unlike the receipt and payment rows from
                    // Refresh_Sheet1_4. If neither buy_tot nor sale_tot is set, the row keeps its
                    // remainAmount.
                    if (_table.Rows[i]["buy_tot"].ToString() != string.Empty ||
                        _table.Rows[i]["sale_tot"].ToString() != string.Empty)
                    {
                        // Rows with isSubTotal "1" are not added again. The column may not exist
                        // yet, and then every row counts.
                        if (_table.Rows[i].Table.Columns.Contains("isSubTotal"))
                        {
                            if (_table.Rows[i]["isSubTotal"].ToString() != "1")
                            {
                                // Type Str01035 subtracts buy_tot and any other type adds
                                // sale_tot. Example: opening 10,000, a sale of 2,000 gives 12,000,
                                // then a buy of 1,500 gives 10,500.
                                if (_table.Rows[i]["type"].ToString() == J3Main.Properties.Resources.Str01035)
                                {
                                    remainAmount -= GMod.ConvertToDouble(_table.Rows[i]["buy_tot"].ToString());
                                    m_TotalRemainAmount1 -= GMod.ConvertToDouble(_table.Rows[i]["buy_tot"].ToString());
                                }
                                else
                                {
                                    remainAmount += GMod.ConvertToDouble(_table.Rows[i]["sale_tot"].ToString());
                                    m_TotalRemainAmount1 += GMod.ConvertToDouble(_table.Rows[i]["sale_tot"].ToString());
                                }
                            }
                        }
                        else
                        {
                            if (_table.Rows[i]["type"].ToString() == J3Main.Properties.Resources.Str01035)
                            {
                                remainAmount -= GMod.ConvertToDouble(_table.Rows[i]["buy_tot"].ToString());
                                m_TotalRemainAmount1 -= GMod.ConvertToDouble(_table.Rows[i]["buy_tot"].ToString());
                            }
                            else
                            {
                                remainAmount += GMod.ConvertToDouble(_table.Rows[i]["sale_tot"].ToString());
                                m_TotalRemainAmount1 += GMod.ConvertToDouble(_table.Rows[i]["sale_tot"].ToString());
                            }
                        }

                        // Also written for skipped subtotal rows, which then carry the balance
                        // reached so far.
                        _table.Rows[i]["remainAmount"] = remainAmount;
                    }
                }
                else
                {
                    // Receipt and payment rows: type Str00803 subtracts receive and any other type
                    // adds payment. Example: opening 10,000, a receipt of 3,000 gives 7,000, then
                    // a payment of 500 gives 7,500.
                    if (_table.Rows[i].Table.Columns.Contains("isSubTotal"))
                    {
                        if (_table.Rows[i]["isSubTotal"].ToString() != "1")
                        {
                            if (_table.Rows[i]["type"].ToString() == J3Main.Properties.Resources.Str00803)
                            {
                                remainAmount -= GMod.ConvertToDouble(_table.Rows[i]["receive"].ToString());
                                m_TotalRemainAmount1 -= GMod.ConvertToDouble(_table.Rows[i]["receive"].ToString());
                            }
                            else
                            {
                                remainAmount += GMod.ConvertToDouble(_table.Rows[i]["payment"].ToString());
                                m_TotalRemainAmount1 += GMod.ConvertToDouble(_table.Rows[i]["payment"].ToString());
                            }
                        }
                    }
                    else
                    {
                        if (_table.Rows[i]["type"].ToString() == J3Main.Properties.Resources.Str00803)
                        {
                            remainAmount -= GMod.ConvertToDouble(_table.Rows[i]["receive"].ToString());
                            m_TotalRemainAmount1 -= GMod.ConvertToDouble(_table.Rows[i]["receive"].ToString());
                        }
                        else
                        {
                            remainAmount += GMod.ConvertToDouble(_table.Rows[i]["payment"].ToString());
                            m_TotalRemainAmount1 += GMod.ConvertToDouble(_table.Rows[i]["payment"].ToString());
                        }
                    }

                    // Written unconditionally, so every receipt or payment row, including skipped
                    // subtotal rows, shows the running balance after it.
                    _table.Rows[i]["remainAmount"] = remainAmount;
                }
            }

            dataGrid1.EndDataUpdate();
        }

        #region 거래처/상품 분류변경

        #region 매출

        private void cmbProductCategory_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }

        private void cmbProductGroup1_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Saves the selection under a form setting key. When nothing is selected, the stored
            // value is written back unchanged, or "-1" if none was stored.
            if (cmbProductGroup1.SelectedValue != null)
            {
                m_cfgForm.SetValue("매입매출집계현황_상품그룹1", cmbProductGroup1.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("매입매출집계현황_상품그룹1", m_cfgForm.GetValue("매입매출집계현황_상품그룹1", "-1"));
            }
        }

        private void cmbProductGroup2_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (cmbProductGroup2.SelectedValue != null)
            {
                m_cfgForm.SetValue("매입매출집계현황_상품그룹2", cmbProductGroup2.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("매입매출집계현황_상품그룹2", m_cfgForm.GetValue("매입매출집계현황_상품그룹2", "-1"));
            }
        }

        private void btnProduct_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Opens the category picker modally in search mode under the same owner window.
            ProductCategoryPopUpWindow win = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            win.Owner = this.Owner;
            if (win.ShowDialog() == true)
            {
                // On confirmation the category combo takes the chosen code and the grid is
                // emptied, so rows from the old filter are not left on screen.
                cmbProductCategory.SelectedValue = win.Code2_Sub_Result;
                dataGrid1.ItemsSource = null;
            }
        }
        #endregion
        #region 매입

        private void cmbCustomerCategory_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Same pattern as the product group handlers, for the first customer category.
            if (cmbCustomerCategory.SelectedValue != null)
            {
                m_cfgForm.SetValue("매입매출집계현황_분류변경", cmbCustomerCategory.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("매입매출집계현황_분류변경", m_cfgForm.GetValue("매입매출집계현황_분류변경", "-1"));
            }
        }

        private void cmbCustomerCategory2_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Same pattern, for the second customer category.
            if (cmbCustomerCategory2.SelectedValue != null)
            {
                m_cfgForm.SetValue("매입매출집계현황_분류변경2", cmbCustomerCategory2.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("매입매출집계현황_분류변경2", m_cfgForm.GetValue("매입매출집계현황_분류변경2", "-1"));
            }
        }

        private void cmbCustomerCategory3_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Same pattern, for the third customer category.
            if (cmbCustomerCategory3.SelectedValue != null)
            {
                m_cfgForm.SetValue("매입매출집계현황_분류변경3", cmbCustomerCategory3.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("매입매출집계현황_분류변경3", m_cfgForm.GetValue("매입매출집계현황_분류변경3", "-1"));
            }
        }
        #endregion
        #endregion

        #region 일/월 집계

        private void cmbGroupBy_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // RemovedItems is empty when there was no previous selection, such as the first
            // selection on load, so no setting is saved and no query runs then.
            if (e.RemovedItems.Count == 0) return;

            m_cfgForm.SetValue("매입매출집계현황_일월집계", cmbGroupBy.SelectedIndex.ToString());

            // Changing between daily and monthly grouping reruns the second sheet's query at once.
            RefreshSheet2();
        }

        /// <summary>
        /// 매입 매출 집계 조회
        /// </summary>
        /// <param name="isSkipMsgBox">메시지 박스 호출 여부</param>
        private void RefreshSheet2(bool isSkipMsgBox = false)
        {
            // Pending customer and date values held in fields are applied to the filters first.
            // The date fields are cleared below so they apply once; the customer fields are not
            // cleared here. DateTime.Parse throws on text it cannot read.
            if (m_custCode2 != string.Empty && m_compName2 != string.Empty)
            {
                fbCustomersBuy.SetTextCode(m_custCode2, m_compName2);
            }

            if (m_dealDate2_1 != string.Empty)
            {
                dtpDate.SelectedDate1 = DateTime.Parse(m_dealDate2_1);
            }

            if (m_dealDate2_2 != string.Empty)
            {
                dtpDate.SelectedDate2 = DateTime.Parse(m_dealDate2_2);
            }

            // The grid, totals and both result tables are cleared up front, so an empty or failed
            // run leaves nothing from the previous one.
            dataGrid2.ItemsSource = null;

            m_TotalPreValance2 = 0.0f;
            m_TotalBuyBalance2 = 0.0f;
            m_TotalSaleBalance2 = 0.0f;
            m_dtTable2_1 = null;
            m_dtTable2_2 = null;

            m_dealDate2_1 = string.Empty;
            m_dealDate2_2 = string.Empty;

            Cursor = Cursors.Wait;

            string strWhere = string.Empty;
            string strSQL2_2 = string.Empty;

            // strLastPeriodDate is the first day of the month GetLastBeginMonth returns for the
            // start date, or "0000-01-01" when it returns "0000-00".
            string date1 = CallaVel.DbObject.Options.GetLastBeginMonth(GVar.Db, dtpDate.SelectedDate1);
            string strLastPeriodDate;
            if (date1 != "0000-00")
            {
                strLastPeriodDate = date1 + "-01";
            }
            else
            {
                strLastPeriodDate = "0000-01-01";
            }


            // date2 is the day before the start date, passed on for the opening-balance query.
            string date2 = GMod.AddDay(dtpDate.SelectedDate1, -1, "yyyy-MM-dd");

            // A multiple selection is inserted right after "c.code", so ResultMutiCode must
            // complete the comparison itself. Otherwise a single selected customer gives an
            // equality filter.
            if (fbCustomersBuy.ResultMutiCode == null || fbCustomersBuy.ResultMutiCode == "")
            {
                if (fbCustomersBuy.Code != string.Empty)
                    strWhere = " WHERE c.code = " + int.Parse(fbCustomersBuy.Code);
            }
            else
            {
                strWhere += string.Format(" WHERE c.code {0}", fbCustomersBuy.ResultMutiCode);
            }

            // On every path strWhere begins with WHERE before the AND clauses below. Office, type,
            // category and hidden filters apply only when no customer is selected.
            if (fbCustomersBuy.Code == string.Empty)
            {
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    // When this setting is true, customers shared from other offices are included
                    // alongside the user's own office.
                    if (m_cfgForm.GetValue("매입매출집계_공유거래처타사업장내역보기", false.ToString()) == true.ToString())
                    {
                        strWhere += " WHERE (c.ocode = " + GVar.LoginUser.OfficeCode + " OR c.custshare = true)";
                    }
                    else
                    {
                        strWhere = " WHERE c.ocode = " + GVar.LoginUser.OfficeCode;
                    }

                    // checkbox1 limits the list to customers whose biztype equals BizMode.SALE.
                    if (checkbox1.IsChecked == true)
                    {
                        strWhere = strWhere + " AND c.biztype = " + (int)BizMode.SALE;
                    }

                    // For each category combo, index 0 adds no filter and any other index filters
                    // on the selected value.
                    if (cmbCustomerCategory.SelectedIndex > 0)
                    {
                        strWhere = strWhere + " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue;
                    }

                    if (cmbCustomerCategory2.SelectedIndex > 0)
                    {
                        strWhere = strWhere + " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue;
                    }

                    if (cmbCustomerCategory3.SelectedIndex > 0)
                    {
                        strWhere = strWhere + " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue;
                    }

                    // bool.Parse throws if the stored setting is not "true" or "false".
                    if (bool.Parse(m_cfgForm.GetValue("매입매출집계_관리안함업체제외", "false")))
                    {
                        strWhere += " AND c.hidden = 0";
                    }
                }
            }
            // 담당자 권한
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                // Users without the all-customer permission see only customers assigned to them.
                if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                {
                    strWhere += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }
            else
            {
                // Without the view permission under this key, users see only customers where they
                // are the first or the second assigned employee.
                if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", J3Main.DbObject.AuthorityType.VIEW_OR_USE, false) == false)
                {
                    strWhere += string.Format(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                    strWhere += string.Format(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
                }
            }

            // Filters on alias s, so the queries that receive strWhere must define s.
            strWhere += string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

            //쿼리 생성...
            Refresh_Sheet2_1(strWhere, strLastPeriodDate, date1);

            // For a staff search, the opening-balance query uses WHERE 1=0. It returns no rows but
            // still has the code, buy_balance and sale_balance columns, so m_dtTable2_2 is an
            // empty table that the check below lets through. Both tables were set to null above,
            // so the check sees only what this part produces.
            if (CmbUserType.SelectedIndex == 1 && fbEmployees.Code != "")
            {
                //담당자 검색일경우에 잔액계산하는 예외처리
                //매입/매출처 잔액 - 전기 이월액
                strSQL2_2 = " SELECT a.code, SUM(a.buy_balance) as buy_balance, SUM(a.sale_balance) as sale_balance FROM (";
                strSQL2_2 += " SELECT c.code, b.begin_arrear as buy_balance, b.begin_recvbl as sale_balance";
                strSQL2_2 += " FROM customers as c";
                strSQL2_2 += " INNER JOIN customer_begin_balance as b on (c.code = b.ccode)";
                strSQL2_2 += " WHERE 1=0) as a";
                strSQL2_2 += " GROUP BY a.code";

                try
                {
                    m_dtTable2_2 = GVar.Db.GetDataTable(strSQL2_2);
                }
                catch (Exception ex)
                {
                    // A query failure is reported and the run stops, leaving the grid empty.
                    GMod.ExceptionCommon(ex);
                    return;
                }
            }
            else
            {
                // Other searches get the normal opening-balance query, using the day before the
                // start date and the last period's dates.
                Refresh_Sheet2_2(strWhere, date2, strLastPeriodDate, date1);
            }

            Cursor = Cursors.Arrow;

            // Any empty result stops here, except the opening table in a transaction staff search,
            // before subtotal rows are added, so the balance passes never run on an empty table.
            if (m_dtTable2_1 == null || m_dtTable2_2 == null || m_dtTable2_1.Rows.Count == 0 || (m_dtTable2_2.Rows.Count == 0 && !(CmbUserType.SelectedIndex == 1 && fbEmployees.Code != "")))
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, false, 1000);
                return;
            }

            // The table is bound first; the helpers then edit it inside BeginDataUpdate and
            // EndDataUpdate on dataGrid2.
            dataGrid2.ItemsSource = m_dtTable2_1;

            if (m_dtTable2_1.Rows.Count > 0)
            {
                // Order matters: opening rows, per-code subtotals unless the setting omits them,
                // subtotal balances, the grand total row appended last, its label, then
                // TotalBalance2, which reads that last row.
                AddPreBalanceRow2(m_dtTable2_1);
                string sKey = "code";
                string[] totalCols_0 = { "buy_price", "pay_price", "sale_price", "recv_price" };

                if (m_cfgForm.GetValue("매입매출집계_업체계생략", false.ToString()) == false.ToString())
                {
                    dataGrid2.AddSubTotalRowSingleIndicate(m_dtTable2_1, sKey, totalCols_0, J3Main.Properties.Resources.Str05456, "code1");
                }

                CalculateBalance2(m_dtTable2_1);
                string[] totalCols_1 = { "buy_price", "pay_price", "sale_price", "recv_price" };
                dataGrid2.AddGrandTotalSummaryRow(m_dtTable2_1, "", totalCols_1, J3Main.Properties.Resources.Str05453, "code1");
                // The last row is the grand total row just appended; its type gets a label with
                // the summed opening balance.
                m_dtTable2_1.Rows[m_dtTable2_1.Rows.Count - 1]["type"] = J3Main.Properties.Resources.Str05452 + " " + m_TotalPreValance2.ToString("#,##0") + "]";

                TotalBalance2(m_dtTable2_1);

                FloatMsg.Show(J3Main.Properties.Resources.MSG_VIEW_SUCC, false, 1000);
            }

        }

        /// <summary>
        /// 총합계행 잔액 계산
        /// </summary>
        /// <param name="_table">수정하려는 DataTable</param>
        private void TotalBalance2(DataTable _table)
        {
            // Count - 1 leaves out the grand total row at the end, which receives the sums.
            int iRowCount = _table.Rows.Count - 1;
            double buyTotal = 0;
            double saleTotal = 0;
            double setoffTotal = 0;

            dataGrid2.BeginDataUpdate();

            for (int i = 0; i < iRowCount; i++)
            {
                // Only rows with an empty code or isSubTotal "1" are summed. The casts expect
                // non-null double values in all three balance columns.
                if (_table.Rows[i]["code"].ToString() == string.Empty || _table.Rows[i]["isSubTotal"].ToString() == "1")
                {
                    buyTotal += (double)_table.Rows[i]["buy_balance"];
                    saleTotal += (double)_table.Rows[i]["sale_balance"];
                    setoffTotal += (double)_table.Rows[i]["setoff_balance"];
                }
            }

            // When subtotal rows are omitted, there is nothing to sum, so the totals come from
            // m_TotalBuyBalance2 and m_TotalSaleBalance2 and setoff is sale minus buy: 5,000 and
            // 2,000 give 3,000.
            if (m_cfgForm.GetValue("매입매출집계_업체계생략", false.ToString()) == false.ToString())
            {
                _table.Rows[_table.Rows.Count - 1]["buy_balance"] = buyTotal;
                _table.Rows[_table.Rows.Count - 1]["sale_balance"] = saleTotal;
                _table.Rows[_table.Rows.Count - 1]["setoff_balance"] = setoffTotal;
            }
            else
            {
                _table.Rows[_table.Rows.Count - 1]["buy_balance"] = m_TotalBuyBalance2;
                _table.Rows[_table.Rows.Count - 1]["sale_balance"] = m_TotalSaleBalance2;
                _table.Rows[_table.Rows.Count - 1]["setoff_balance"] = m_TotalSaleBalance2 - m_TotalBuyBalance2;
            }
            dataGrid2.EndDataUpdate();
        }
        #endregion
    }
}
