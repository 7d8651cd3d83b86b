/*
 * Supports the sale and purchase entry grid with lot code text, row search, customer locking,
 * settlement-day checks, margin pricing, delivery places and selection totals. Most methods read
 * or write the detail table m_dtTableDet, whose last row is treated as the sum row, and the
 * current customer row m_dtRowCust. Lot code refreshes write a summary string into each row's
 * lot_code_sale column and then accept the row's changes. CustLockAcqurie stores the lock id in
 * m_LockUuid, and CustRefreshLock and CustReleaseLock later pass it back. GetLoadProdPlace fills
 * m_dtCustomerLoadPlace, which UpdateLoadPlace then searches row by row.
 */
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using OpenNETCF.Desktop.Communication;
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using System.Linq.Expressions;
using System.Web.Configuration;
using DevExpress.Xpf.Docking;
using MjWpfForms;
using System.Windows.Forms.VisualStyles;
using static System.Net.Mime.MediaTypeNames;

namespace J3Main
{
    /// <summary>
    /// SaleSaveUC2.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleSaveUC2 : MdiChildCommon
    {
        /// <summary>
        /// Keeps the last list row, the sum row, out of the normal order. It is compared by list
        /// source index against the last list index, and the comparer places it after the other
        /// row whichever side it is on.
        /// </summary>
        private void DataGrid1_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            // For any other pair of rows the handler sets nothing, so the grid's own comparison
            // decides their order.
            if (e.ListSourceRowIndex1 == m_dtTableDet.Rows.Count - 1)
            {
                e.Result = 1;
                e.Handled = true;
            }
            else if (e.ListSourceRowIndex2 == m_dtTableDet.Rows.Count - 1)
            {
                e.Result = -1;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Keeps a single find window. A new one is built when none exists or the old one is
        /// hidden, and an open one is only brought to the front.
        /// </summary>
        private void ShowFindWindow()
        {
            if (_SearchLineFindWindow == null || !_SearchLineFindWindow.IsVisible)
            {
                _SearchLineFindWindow = new SearchLineFindWindow(this);
                _SearchLineFindWindow.SetCaller();
                // The handler is attached only when the window is created, so each window has one
                // subscription and every search runs on the product name column.
                _SearchLineFindWindow.SearchRequested += (text) => FindAndFocusRow(text, "pname");
                _SearchLineFindWindow.Show();  // 처음에 호출될 때 창을 띄움
            }
            else
            {
                _SearchLineFindWindow.Activate();  // 이미 활성화된 창이 있으면 포커스 이동
            }
        }

        // 컬럼 검색
        private void FindAndFocusRow(string searchText, string columnName)
        {
            // Searching resumes after the last hit and wraps around. With 10 visible rows and a
            // last hit at 7, rows 8 and 9 are checked, then 0 through 7, so a lone match at row 7
            // is found again on the last step.
            int startRowIndex = _lastFoundRowIndex + 1;

            // 다음 행부터 검색 시작
            for (int rowIndex = startRowIndex; rowIndex < dataGrid1.VisibleRowCount; rowIndex++)
            {
                if (FindRowAndFocus(rowIndex, searchText, columnName))
                    return;  // 해당 행을 찾았으면 함수 종료
            }

            // 끝까지 도달했으면 처처음부터 다시 검색
            for (int rowIndex = 0; rowIndex < startRowIndex; rowIndex++)
            {
                if (FindRowAndFocus(rowIndex, searchText, columnName))
                    return;  // 해당 행을 찾았으면 함수 종료
            }
        }

        /// <summary>
        /// Checks one visible row and focuses it on a match. The visible index is turned into a row
        /// handle for the grid calls, and the match is a case-sensitive substring test on the
        /// cell's text.
        /// </summary>
        private bool FindRowAndFocus(int rowIndex, string searchText, string columnName)
        {
            var cellValue = dataGrid1.GetCellValue(dataGrid1.GetRowHandleByVisibleIndex(rowIndex), columnName);
            if (cellValue != null && cellValue.ToString().Contains(searchText))
            {
                // Clears the earlier selection so that only the focused hit stands out.
                dataGrid1.SelectedItems.Clear();
                // Stores the visible index, not the row handle, because FindAndFocusRow loops over
                // visible indices.
                _lastFoundRowIndex = rowIndex;

                // DataGrid에서 해당 행으로 포커스 이동
                dataGrid1.View.FocusedRowHandle = dataGrid1.GetRowHandleByVisibleIndex(rowIndex);
                dataGrid1.View.ScrollIntoView(dataGrid1.View.FocusedRowHandle);

                // 컬럼 포커스도 설정 (optional)
                dataGrid1.CurrentColumn = dataGrid1.Columns[columnName];

                return true;
            }
            return false;
        }

        private void chkSortByDatacreated_Click(object sender, RoutedEventArgs e)
        {
            // Saves the check state as text in the form config. A null check state concatenates to
            // an empty string.
            m_cfgForm.SetValue("장부식_처리시간순정렬", "" + chkSortByDatacreated.IsChecked);
            // Sorting by processing time and the sort combo exclude each other. The combo is
            // disabled only while the box is checked, and a null state enables it.
            if (chkSortByDatacreated.IsChecked == true)
                cmbSort.IsEnabled = false;
            else
                cmbSort.IsEnabled = true;
        }

        /// <summary>
        /// Rebuilds the lot code text for all detail rows from the sale lot table with a single
        /// query, and only when lot management is turned on.
        /// </summary>
        private void RefreshSheetLotCodeSaleTotal()
        {
            if (!GVar.ConfigDB.AddonLotManage)
                return;

            int i;
            String strQuery = String.Empty;
            String strMidx = String.Empty;
            String strLotCodeTemp = String.Empty;
            String strLotCode = String.Empty;

            foreach (DataRow nRow in m_dtTableDet.Rows)
            {
                // Builds a list of distinct midx values. Wrapping both the list and the value in
                // commas matches whole items only, so 12 is not taken as present in "112". Rows
                // with midx 5, 5, 12 give "5,12".
                if (strMidx == "") strMidx = nRow["midx"].ToString();
                else if (!("," + strMidx + ",").Contains("," + nRow["midx"].ToString() + ",")) strMidx = strMidx + "," + nRow["midx"].ToString();
            }

            // An empty detail table leaves the list empty, and the method returns before running
            // any query.
            if (strMidx == "") return;

            strQuery = "SELECT * FROM sale_d_mj_lot AS a";
            strQuery += " WHERE";
            strQuery += " a.midx in (" + strMidx + ")";
            strQuery += " ORDER BY a.midx, a.seq, a.lot_code, a.lot_code_seq";
            DataTable table = GVar.Db.GetDataTable(strQuery);
            if (table == null)
                return;
            if (table.Rows.Count == 0)
                return;

            foreach (DataRow row in m_dtTableDet.Rows)
            {
                // Picks the lot rows of this detail line by midx and seq, sorted by lot code and
                // then lot sequence. Both keys go through int.Parse, so they must be numeric text.
                System.Data.DataRow[] dRow = table.Select(" midx = " + int.Parse(row["midx"].ToString()).ToString() + " AND seq = " + int.Parse(row["seq"].ToString()).ToString(), "lot_code, lot_code_seq");
                strLotCode = string.Empty;
                if (dRow.Length != 0)
                {
                    for (i = 0; i < dRow.Length; i++)
                    {
                        strLotCodeTemp = string.Empty;
                        // Each lot is shown as its code with the quantity in brackets. The format
                        // adds grouping and up to four decimals, so 1234.5 prints as 1,234.5 and
                        // two lots read like "A[1,234.5],B[3]".
                        strLotCodeTemp = dRow[i]["lot_code"].ToString() + "[" + string.Format("{0:#,##0.####}", dRow[i]["qty"]) + "]";
                        if (strLotCode == "")
                            strLotCode = strLotCodeTemp;
                        else
                            strLotCode = strLotCode + "," + strLotCodeTemp;
                    }
                }
                // Rows without lots keep their current cell text, because nothing is written for
                // them.
                if (strLotCode != "")
                {
                    row["lot_code_sale"] = strLotCode;
                    // Resets the row state to Unchanged after the display write. This also accepts
                    // any other pending edits on the row.
                    row.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Works like the sale version but only for return slips. It reads the lot stock table
        /// entries with in_type 4 that point to the slip through link_key_mast and link_key_det,
        /// and it shows f_qty with the return prefix.
        /// </summary>
        private void RefreshSheetLotCodeSaleReturnTotal()
        {
            if (!GVar.ConfigDB.AddonLotManage)
                return;

            int i;
            String strQuery = String.Empty;
            String strMidx = String.Empty;
            String strLotCodeTemp = String.Empty;
            String strLotCode = String.Empty;

            foreach (DataRow nRow in m_dtTableDet.Rows)
            {
                if (Convert.ToSByte(nRow["slip_type"]) == (sbyte)SaleType.Return)
                {
                    if (strMidx == "") strMidx = nRow["midx"].ToString();
                    else if (!("," + strMidx + ",").Contains("," + nRow["midx"].ToString() + ",")) strMidx = strMidx + "," + nRow["midx"].ToString();
                }
            }

            if (strMidx == "") return;

            strQuery = "SELECT * FROM mj_lot_stock AS a";
            strQuery += " WHERE";
            strQuery += " a.in_type = 4";
            strQuery += " AND a.link_key_mast in (" + strMidx + ")";
            strQuery += " ORDER BY a.link_key_mast, a.link_key_det, a.lot_code";
            DataTable table = GVar.Db.GetDataTable(strQuery);
            if (table == null)
                return;
            if (table.Rows.Count == 0)
                return;

            foreach (DataRow row in m_dtTableDet.Rows)
            {
                // The keys are compared as quoted text here, while the sale version compares
                // parsed integers.
                System.Data.DataRow[] dRow = table.Select(" link_key_mast = '" + row["midx"].ToString() + "' AND link_key_det = '" + row["seq"].ToString() + "'", "lot_code");
                strLotCode = string.Empty;
                if (dRow.Length != 0)
                {
                    for (i = 0; i < dRow.Length; i++)
                    {
                        strLotCodeTemp = string.Empty;
                        strLotCodeTemp = dRow[i]["lot_code"].ToString() + "[" + string.Format("{0:#,##0.####}", dRow[i]["f_qty"]) + "]";
                        if (strLotCode == "")
                            strLotCode = strLotCodeTemp;
                        else
                            strLotCode = strLotCode + "," + strLotCodeTemp;
                    }
                }
                if (strLotCode != "")
                {
                    row["lot_code_sale"] = "[반입]:" + strLotCode;
                    row.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Refreshes the lot text of one row. The slip type chooses the source table and the
        /// quantity column in the same way as the two bulk refreshes.
        /// </summary>
        private void RefreshSheetLotCodeSaleRow(DataRow _nRow)
        {
            if (!GVar.ConfigDB.AddonLotManage)
                return;

            int i;
            String strQuery = String.Empty; ;
            String strLotCodeTemp = String.Empty;
            String strLotCode = String.Empty;
            // Read once and reused to choose the query, the quantity column and the prefix.
            SaleType nSaleType = (SaleType)Convert.ToSByte(_nRow["slip_type"]);
            if (nSaleType == SaleType.Return)
            {
                strQuery = "SELECT * FROM mj_lot_stock AS a";
                strQuery += " WHERE";
                strQuery += " a.in_type = 4";
                strQuery += " AND a.link_key_mast = " + _nRow["midx"].ToString();
                strQuery += " AND a.link_key_det = " + _nRow["seq"].ToString();
                strQuery += " ORDER BY a.link_key_mast, a.link_key_det, a.lot_code";
            }
            else
            {
                strQuery = "SELECT * FROM sale_d_mj_lot AS a";
                strQuery += " WHERE";
                strQuery += " a.midx = " + _nRow["midx"].ToString();
                strQuery += " AND a.seq = " + _nRow["seq"].ToString();
                strQuery += " ORDER BY a.midx, a.seq, a.lot_code, a.lot_code_seq";
            }
            // Unlike the bulk refreshes, a null or empty result resets the cell to the placeholder
            // text, so stale lots disappear after they are deleted in the dialog.
            DataTable table = GVar.Db.GetDataTable(strQuery);
            if (table == null)
            {
                _nRow["lot_code_sale"] = "등록/보기";
                _nRow.AcceptChanges();
                return;
            }
            if (table.Rows.Count == 0)
            {
                _nRow["lot_code_sale"] = "등록/보기";
                _nRow.AcceptChanges();
                return;
            }

            // Lots arrive in the query's ORDER BY order and are joined with commas, using f_qty
            // for returns and qty otherwise.
            for (i = 0; i < table.Rows.Count; i++)
            {
                strLotCodeTemp = string.Empty;
                if (nSaleType == SaleType.Return)
                    strLotCodeTemp = table.Rows[i]["lot_code"].ToString() + "[" + string.Format("{0:#,##0.####}", table.Rows[i]["f_qty"]) + "]";
                else
                    strLotCodeTemp = table.Rows[i]["lot_code"].ToString() + "[" + string.Format("{0:#,##0.####}", table.Rows[i]["qty"]) + "]";

                if (strLotCode == "")
                    strLotCode = strLotCodeTemp;
                else
                    strLotCode = strLotCode + "," + strLotCodeTemp;
            }

            if (strLotCode != "")
            {
                if (nSaleType == SaleType.Return)
                    _nRow["lot_code_sale"] = "[반입]:" + strLotCode;
                else
                    _nRow["lot_code_sale"] = strLotCode;
                _nRow.AcceptChanges();
                return;
            }

            // Reached only when every lot row produced empty text. The cell then gets the
            // placeholder, as in the empty case.
            _nRow["lot_code_sale"] = "등록/보기";
            _nRow.AcceptChanges();
        }

        /// <summary>
        /// Queues the real work on the dispatcher, so it runs after this click handler returns
        /// rather than inside it.
        /// </summary>
        private void ButtonEditSettings_LotCodeButtonClick(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(this.LotCodeButtonClick), null);
        }

        /// <summary>
        /// Opens the lot dialog for the focused detail row and refreshes that row's lot text when
        /// the dialog returns true.
        /// </summary>
        private void LotCodeButtonClick()
        {
            int focusedRowHandle = tableView1.FocusedRowHandle;
            // The focused row handle is mapped to its DataRowView, and the underlying DataRow is
            // used from here on.
            var view = dataGrid1.GetRow(focusedRowHandle) as System.Data.DataRowView;
            DataRow nRow = view.Row;

            // 반입여부 체크
            bool bIsReturn = false;
            // A return slip is passed to the dialog as a flag, so the dialog can work on the
            // return side.
            if (Convert.ToSByte(nRow["slip_type"]) == (sbyte)SaleType.Return) bIsReturn = true;

            int nMidx = 0;
            int nSeq = 0;

            nSeq = int.Parse(nRow["seq"].ToString());
            // A row with seq 0 or below has no saved product line yet, so lots cannot be attached to it.
            if (nSeq <= 0)
            {
                MessageBox.Show("상품을 먼저 입력하여 주십시오.", "확인");
                return;
            }

            // midx is parsed only after the seq check has passed.
            nMidx = int.Parse(nRow["midx"].ToString());

            MjLotOutWindow nDlg = new MjLotOutWindow(1, nMidx, nSeq, bIsReturn) { Owner = this.Owner };
            var nResult = nDlg.ShowDialog();
            // A cancelled or closed dialog leaves the cell unchanged.
            if (nResult == true) RefreshSheetLotCodeSaleRow(nRow);

            //현재 컬럼명이 lot_code_sale 이고
            //제품이 선택되었을 경우 
            //엔터가 작동되게끔조치
            if (GVar.ConfigDB.AddonLotManage)
            {
                // When the lot column is a tab stop and the row already has a product name, an
                // Enter press is simulated and focus moves to the next cell, so keyboard entry
                // keeps flowing after the dialog.
                if (IsTabStopColumn("lot_code_sale"))
                {
                    if (dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "pname").ToString() != "")
                    {
                        dataGrid1.IsEnterKeyPressed = true;
                        tableView1.MoveNextCell();
                    }
                }
            }
        }

        /// <summary>
        /// Removes lot-managed rows from the current grid selection and explains why with a
        /// message. Only rows that pass the lot checks stay selected.
        /// </summary>
        private void LotCodeExemptionT()
        {
            bool bAuth = false;
            string strError = String.Empty;
            string strRows = String.Empty;
            bool bReturn = false;
            int nSet_yn = 0;

            if (!GVar.ConfigDB.AddonLotManage)
                return;
            if (m_bizMode == BizMode.SALE)
            {
                // In sale mode, set products always count as lot-managed. A single product uses
                // its mj_lot_yn flag.
                int[] rowhandles = dataGrid1.GetSelectedRowHandles();
                foreach (int row in rowhandles)
                {
                    var view = dataGrid1.GetRow(row) as DataRowView;
                    SaleType nSaleType = (SaleType)Convert.ToSByte(view["slip_type"]);

                    if (int.Parse(view["set_yn"].ToString()) == 0)//개별상품
                        nSet_yn = Convert.ToSByte(view.Row["mj_lot_yn"]);
                    else//세트상품
                        nSet_yn = 1;

                    if (nSet_yn == 1)
                    {
                        if (nSaleType == SaleType.Return)
                        {
                            bReturn = true;
                            // A return row is taken out when the return check returns false.
                            // bReturn is set for any lot-managed return row, whatever the check
                            // result.
                            if (!MjLotStockTable.DBCheckSaleReturnFunctionYn(GVar.Db, out strError, view.Row["midx"].ToString(), view.Row["seq"].ToString()))
                            {
                                bAuth = true;
                                if (strRows == "")
                                    strRows = row.ToString();
                                else
                                    strRows = strRows + "," + row.ToString();
                            }
                        }
                        else
                        {
                            if (!MjLotStockTable.DBCheckSaleFunctionYn(GVar.Db, out strError, view.Row["midx"].ToString(), view.Row["seq"].ToString()))
                            {
                                bAuth = true;
                                if (strRows == "")
                                    strRows = row.ToString();
                                else
                                    strRows = strRows + "," + row.ToString();
                            }
                        }
                    }
                }
            }
            else
            {
                // Outside sale mode, a row is taken out when it is lot-managed and already has an
                // mj_lot_midx value.
                int[] rowhandles = dataGrid1.GetSelectedRowHandles();
                foreach (int row in rowhandles)
                {
                    var view = dataGrid1.GetRow(row) as DataRowView;

                    if (Convert.ToSByte(view.Row["mj_lot_yn"]) == 1 && view.Row["mj_lot_midx"].ToString() != "")
                    {
                        bAuth = true;
                        if (strRows == "")
                            strRows = row.ToString();
                        else
                            strRows = strRows + "," + row.ToString();
                    }
                }
            }

            if (bAuth)
            {
                // The message depends on the mode. In sale mode, bReturn picks the return text
                // over the outgoing text.
                if (m_bizMode == BizMode.SALE)
                {
                    if (bReturn)
                        MessageBox.Show("[로트번호제품] 반품입고내역은 해당기능에서 제외됩니다.", "확인");
                    else
                        MessageBox.Show("[로트번호제품] 출고내역은 해당기능에서 제외됩니다.", "확인");
                }
                else
                    MessageBox.Show("[로트번호제품] 입고내역은 해당기능에서 제외됩니다.", "확인");

                // The collected row handles are parsed back from the comma list and unselected one
                // by one after the message.
                if (strRows != "")
                {
                    string[] selectRows = strRows.Split(',');
                    for (int i = 0; i < selectRows.Length; i++)
                        dataGrid1.UnselectItem(int.Parse(selectRows[i]));
                }
            }
        }


        /// <summary>
        /// Returns true when sale entry may go on. Every gate that does not apply lets the entry
        /// through: a database user other than the two named ones, a mode other than sale, no
        /// customer, a non-positive code, or a settlement day outside 1 to 31.
        /// </summary>
        bool CheckSettlementDayOverSaleInput(DateTime _baseDate)
        {
            if (!GVar.Db.DbUser.Equals("demo_test") && !GVar.Db.DbUser.Equals("demo_user01"))
                return true;

            if (m_bizMode != BizMode.SALE)
                return true;

            if (m_dtRowCust == null)
                return true;

            int nCcode = GMod.ConvertToInt(m_dtRowCust["code"]);
            if (nCcode <= 0)
                return true;

            int nSettlementDay = GMod.ConvertToInt(GVar.Db.ExecuteScalar(
                "SELECT settlement_day FROM customers WHERE code = " + nCcode.ToString(), false));

            if (nSettlementDay <= 0 || nSettlementDay > 31)
                return true;

            // The settlement day is clamped to the month's length, so a day of 31 becomes 30 in a
            // 30-day month. A sale dated on or before that day is allowed without any balance
            // check.
            DateTime nBaseDate = _baseDate.Date;
            DateTime nCurrentMonthStartDate = new DateTime(nBaseDate.Year, nBaseDate.Month, 1);
            int nDaysInMonth = DateTime.DaysInMonth(nBaseDate.Year, nBaseDate.Month);
            DateTime nCurrentMonthSettlementDate = new DateTime(
                nBaseDate.Year, nBaseDate.Month, Math.Min(nSettlementDay, nDaysInMonth));

            if (nBaseDate <= nCurrentMonthSettlementDate)
                return true;

            // The balance is taken at the end of the previous month. Receipts from the first of
            // this month up to the sale date are then subtracted in GetRemainingSettlementBalance.
            DateTime nPrevMonthEndDate = nCurrentMonthStartDate.AddDays(-1);
            double nRemainAmtBalance = GetRemainingSettlementBalance(nPrevMonthEndDate, nBaseDate);
            if (nRemainAmtBalance <= 0)
                return true;

            // The customer's alias is preferred for the message, and the full company name is used
            // when the alias is empty.
            string strCompName = m_dtRowCust["comp_alias"].ToString();
            if (string.IsNullOrEmpty(strCompName))
                strCompName = m_dtRowCust["comp_name"].ToString();

            string strRemain = string.Format("{0:#,##0.#####}", nRemainAmtBalance);
            string strMsg =
                strCompName + "의 결제일이 초과되었습니다.\n" +
                "전월 미수금액: " + strRemain;

            // Admins and holders of the named authority may confirm and go on with Yes. Everyone
            // else only sees the notice and the method returns false.
            if (GVar.LoginUser.IsAdmin ||
                GVar.LoginUser.IsAdminOrOfficeAdmin ||
                GVar.Auth.CheckAuth("SaleSaveUC_AllowOverSettlementDay", AuthorityType.VIEW_OR_USE, false, true, false))
            {
                strMsg += "\n\n그래도 처리하시겠습니까?";
                strMsg += "\n(관리자 또는 권한이 있는 직원만 처리가능)";
                return MsgBox.ShowYesNo(strMsg, "결제일초과", true) == MessageBoxResult.Yes;
            }

            MessageBox.Show(strMsg, "결제일초과", MessageBoxButton.OK, MessageBoxImage.Information);
            return false;
        }

        /// <summary>
        /// Returns the part of the customer's sale balance at _balanceBaseDate that receipts up to
        /// _baseDate have not covered. It is never negative and is rounded to the configured number
        /// of amount decimals.
        /// </summary>
        double GetRemainingSettlementBalance(DateTime _balanceBaseDate, DateTime _baseDate)
        {
            if (!GVar.Db.DbUser.Equals("demo_test") && !GVar.Db.DbUser.Equals("demo_user01"))
                return 0;

            if (m_dtRowCust == null)
                return 0;

            int nCcode = GMod.ConvertToInt(m_dtRowCust["code"]);
            if (nCcode <= 0)
                return 0;

            // The balance is rounded before the check, so tiny floating remainders below the
            // decimal setting count as zero.
            double dblBalanceAmt = CustomersTable.GetCurnBalance(GVar.Db, nCcode, BizMode.SALE, _balanceBaseDate);
            dblBalanceAmt = Math.Round(dblBalanceAmt, GVar.ConfigDB.OptAmtDecNum);

            if (dblBalanceAmt <= 0)
                return 0;

            // The receipt period starts the day after the balance date, so receipts already in
            // that balance are not counted twice.
            DateTime nPeriodStartDate = _balanceBaseDate.AddDays(1);
            string strQuery = string.Empty;
            // A receipt counts its amount plus discount plus used points. IFNULL turns "no
            // receipts" into 0 instead of a null sum.
            strQuery = "SELECT IFNULL(SUM(a.amount + a.dc + a.usepoint), 0) AS recv_amt";
            strQuery += " FROM receive AS a";
            strQuery += " WHERE a.ccode = " + nCcode.ToString();
            strQuery += " AND a.dealdate BETWEEN '" + nPeriodStartDate.ToString("yyyy-MM-dd") + "' AND '" + _baseDate.ToString("yyyy-MM-dd") + "'";

            DataTable nTable = GVar.Db.GetDataTable(strQuery, true, false);
            double dblRecvAmt = 0;
            if (nTable != null && nTable.Rows.Count > 0)
                dblRecvAmt = GMod.ConvertToDouble(nTable.Rows[0]["recv_amt"]);

            // With a balance of 100,000 and receipts of 30,000 plus a 5,000 discount, 65,000
            // remains. A surplus in receipts is clamped to 0.
            double dblRemainAmt = dblBalanceAmt - dblRecvAmt;
            if (dblRemainAmt < 0)
                dblRemainAmt = 0;

            return Math.Round(dblRemainAmt, GVar.ConfigDB.OptAmtDecNum);
        }

        // 전월미수 미결제 시 알림처리
        private void AccoutDayNotify()
        {
            // Warns when the customer has no receipt this month by the time settlement is due. It
            // runs only with the add-on enabled, a customer loaded and the form option set.
            string strQuery = string.Empty;
            DataTable nTable = null;
            Boolean bIsLastDay = false;
            if (!GVar.ConfigDB.AddonJugaram2014)
                return;
            if (m_dtRowCust == null)
                return;
            // The option is stored as text and defaults to the text of false, so the notice stays
            // off until the option is saved as true.
            if (m_cfgForm.GetValue("전월미수금미결제알림처리", "" + false) == "" + false)
                return;
            int nCcode = (int)m_dtRowCust["code"];
            int nSettlementDay = int.Parse(m_dtRowCust["settlement_day"].ToString());
            DateTime nSaleDate = dtpDate.DateTime;
            DateTime nCurrentMonthStartDate = new DateTime(nSaleDate.Year, nSaleDate.Month, 1);

            if (nSettlementDay == 0)
                return;

            int nCurrentDaysInMonth = DateTime.DaysInMonth(nSaleDate.Year, nSaleDate.Month);
            // The settlement date is clamped to the month's length, as in the settlement-day
            // check.
            int nSettlementDayAdjust = Math.Min(nSettlementDay, nCurrentDaysInMonth);
            DateTime nSettlementDate = new DateTime(nSaleDate.Year, nSaleDate.Month, nSettlementDayAdjust);
            // Flags a sale on the month's last day when the clamped settlement date is that same
            // day, for example a settlement day of 31 with a sale on the 30th of a 30-day month.
            if (nSaleDate.Day == nCurrentDaysInMonth && nSettlementDate.Day == nCurrentDaysInMonth)
                bIsLastDay = true;

            // The receipt check runs once the sale date passes the settlement date, on that
            // last-day case, or whenever the settlement day is 30 or 31.
            if (nSaleDate > nSettlementDate || bIsLastDay || nSettlementDay == 30 || nSettlementDay == 31)
            {
                // MAX over no rows gives null, which IFNULL turns into an empty string, so an
                // empty dealdate means no receipt from the first of the month through the sale
                // date.
                strQuery = "SELECT";
                strQuery += " IFNULL(MAX(dealdate), '') AS dealdate";
                strQuery += " FROM receive AS a";
                strQuery += " WHERE";
                strQuery += " a.ccode = " + nCcode.ToString();
                strQuery += " AND a.dealdate BETWEEN '" + nCurrentMonthStartDate.ToString("yyyy-MM-dd") + "' AND '" + nSaleDate.ToString("yyyy-MM-dd") + "'";
                nTable = GVar.Db.GetDataTable(strQuery, true, false);
                if (nTable == null)
                    return;
                if (nTable.Rows.Count == 0)
                    return;
                if (nTable.Rows[0]["dealdate"].ToString() == "")
                    MessageBox.Show("전월 미수금이 결제되지 않았습니다.\n확인부탁드립니다.", "확인");
            }
        }

		/// <summary>
		/// 해당 거래처 Refresh 하여 사용여부 확인
		/// </summary>
		/// <returns></returns>
		private Boolean CustRefreshLock()
        {
            // Returns false only when a refresh of a held lock fails. The form is then switched to
            // read-only. If locking is off or there is no customer, it returns true.
            Boolean bResult = true;

            if (!m_bOptLock)
            {
                return true;
            }

            int nCcode = -1;
            if (m_dtRowCust != null)
            {
                nCcode = int.Parse(m_dtRowCust["code"].ToString());
            }

            if (nCcode != -1)
            {
                if (m_LockUuid != "" || m_LockUuid != null)
                {
                    // Renews the lock with the id stored by CustLockAcqurie. The lock is keyed by
                    // customer code.
                    if (!m_dbLock.RefreshLock(nCcode, m_LockUuid))
                    {
                        MessageBox.Show("해당 거래처는 다른사용자가 해당창에서 사용중에 있습니다.\n읽기모드로 전환됩니다.");
                        bResult = false;
                        SetReadOnlyAuth(true);
                    }
                }
            }

            return bResult;
        }

		/// <summary>
		/// 거래처 락
		/// </summary>
		private void CustLockAcqurie()
        {
            // Acquires the customer lock for the logged-in user and sets the form's read-only
            // state from the result.
            if (!m_bOptLock)
            {
                return;
            }

            int nCcode = -1;
            if (m_dtRowCust != null)
            {
                nCcode = int.Parse(m_dtRowCust["code"].ToString());
            }
            // With no customer row no lock call is made, so the id already in m_LockUuid decides
            // the mode below.
            if (nCcode != -1)
            {
                m_LockUuid = m_dbLock.LockAcqurie(nCcode, GVar.LoginUser.UserCode);
            }
            // A null or empty id means the lock was not granted, and the form becomes read-only.
            // Any other id keeps it editable.
            if (m_LockUuid == null || m_LockUuid == "")
            {
                MessageBox.Show("해당 거래처는 다른사용자가 해당창에서 사용중에 있습니다.\n읽기모드로 전환됩니다.");
                SetReadOnlyAuth(true);
            }
            else
              SetReadOnlyAuth(false);
        }

		/// <summary>
		/// 거래처 언락
		/// </summary>
		private void CustReleaseLock()
		{
            // Releases the lock for the current customer with the stored id. m_LockUuid itself is
            // not cleared here.
            if (!m_bOptLock)
            {
                return;
            }

            int nCcode = -1;
			if (m_dtRowCust != null)
			{
				nCcode = int.Parse(m_dtRowCust["code"].ToString());
			}
			if (nCcode != -1)
			{
				if (m_LockUuid != "" || m_LockUuid != null)
				{
					m_dbLock.ReleaseLock(nCcode, m_LockUuid);
				}
			}
		}

		private void btnCalcMargin_Click(object sender, RoutedEventArgs e)
		{
            // The sum row sits at the last list index and is unselected first, so it never gets a
            // price.
            if (m_dtTableDet != null && m_dtTableDet.Rows.Count > 0)
			{
                var nSumRowIndex = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);
                dataGrid1.UnselectItem(nSumRowIndex);
            }
            
            if (dataGrid1.SelectedItems.Count == 0)
            {
                return;
            }

            // The cost_self column exists only when manual cost is enabled, and the margin is
            // applied to that cost.
            if (!m_dtTableDet.Columns.Contains("cost_self"))
            {
                MsgBox.ShowError("수동원가 설정을 활성화 해주세요.", "");
                return;
            }

            var nValue = InputBox.ShowNumeric(this.Owner, "마진률(%)을 입력해주세요.", 0, "마진률(%)", 1);
            // A cancelled input or a 0% margin changes nothing.
            if (!nValue.HasValue || nValue.Value == 0)
            {
                return;
            }

            // The percent becomes a multiplier, so 25 gives 1.25, and a cost of 1,000 becomes a
            // price of 1,250 before rounding to the configured decimals.
            double nDblValue = 1 + (nValue.Value / 100D);
            // BeginDataUpdate and EndDataUpdate batch the grid refresh. The flag is raised only
            // for the duration of the bulk write.
            dataGrid1.BeginDataUpdate();
            dataGrid1.isCellValueChangedNotEvent = true;
            foreach (int row in dataGrid1.GetSelectedRowHandles())
            {
                var nRow = dataGrid1.GetRow(row) as DataRowView;
                var nDrow = nRow.Row;
                var nCostSelf = GMod.ConvertToDouble(nDrow["cost_self"]);

                // Rows with no manual cost are skipped and keep their price.
                if (nCostSelf != 0)
                {
                    double dblPrice = Math.Round(nCostSelf * nDblValue, GVar.ConfigDB.OptAmtDecNum);
                    nDrow["price"] = dblPrice;
                    // When the detail update fails, the row's edits are rolled back, so the grid
                    // does not show a price that was not saved.
                    if (!UpdateDetail(nDrow, "price", dataGrid1.GetListIndexByRowHandle(row)))
                    {
                        RowRejectChanges(nDrow, row);
                    }
                }
            }
            dataGrid1.isCellValueChangedNotEvent = false;
            dataGrid1.EndDataUpdate();
        }

        private void txtRemarks_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // A right click sets this flag before focus leaves for the context menu. That one loss
            // of focus is skipped and the flag is cleared.
            if (m_bIsRihtClick)
            {
                m_bIsRihtClick = false;
                return;
            }

            var nRowFocus = (DataRowView)dataGrid1.GetFocusedRow();
            if (nRowFocus == null)
                return;

            // The remarks belong to the master row of the focused detail line, looked up by midx
            // through the table's primary key.
            DataRow nRowMst = m_dtTableMst.Rows.Find(nRowFocus["midx"]);

            if (nRowMst == null)
                return;

            // Saving is skipped only when both the stored and the typed remarks are empty. Any
            // other case, including unchanged text, is written.
            if (nRowMst["remarks"].ToString() == string.Empty && txtRemarks.Text == string.Empty)
                return;

            nRowMst["remarks"] = txtRemarks.Text;
            UpdateMaster("remarks", nRowMst);
            RefreshSheetKeep();
        }

        private void txtRemarks_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_bIsRihtClick = true;
        }

        /// <summary>
        /// Loads the delivery places of the customer's storehouse for the products in the detail
        /// table, keeps the result in m_dtCustomerLoadPlace, and copies a place into each matching
        /// detail row.
        /// </summary>
        private void GetLoadProdPlace()
        {
            string query = string.Empty;
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

            var productCodes = m_dtTableDet.AsEnumerable()
            .Where(r => r["pcode"] != DBNull.Value)
            .Select(r => r["pcode"].ToString())
            .ToList();

            strBuilder.Clear();
            strBuilder.Append("SELECT c.code, c.comp_name, s.name AS sname, pl.loadplace, c.scode, pl.pcode");
            strBuilder.Append(" FROM customers AS c");
            strBuilder.Append(" INNER JOIN storehouses AS s ON c.scode = s.code");
            strBuilder.Append(" INNER JOIN product_loadplace AS pl ON c.scode = pl.scode");
            strBuilder.Append(" INNER JOIN product_m AS p ON pl.pcode = p.code");
            strBuilder.Append(" WHERE");

            // The customer comes from the first master row when one exists, and otherwise from the
            // customer picker's code.
            if (m_dtTableMst != null && m_dtTableMst.Rows.Count > 0)
            {
                strBuilder.AppendFormat(" c.code = {0}", m_dtTableMst.Rows[0]["ccode"].ToString());
            }
            else
            {
                strBuilder.AppendFormat(" c.code = {0}", fbCustomer.Code);
            }
            strBuilder.Append(" AND c.ocode = pl.ocode");

            // With no product codes the IN filter is left out, so every delivery place of the
            // customer's storehouse is loaded.
            if (productCodes.Count > 0)
            {
                strBuilder.AppendFormat(" AND p.code in ({0})", string.Join(",", productCodes));
            }
            query = strBuilder.ToString();

            m_dtCustomerLoadPlace = GVar.Db.GetDataTable(query);
            if (m_dtCustomerLoadPlace != null && m_dtCustomerLoadPlace.Rows.Count > 0)
            {
                // Maps each product code to the delivery place of its first result row, so when a
                // product has several places the first one returned wins.
                var priceDictionary = m_dtCustomerLoadPlace.AsEnumerable()
                .Where(r => r["pcode"] != DBNull.Value)
                .GroupBy(r => r["pcode"].ToString())
                .ToDictionary(g => g.Key, g => g.First()["loadplace"]);

                foreach (DataRow detailRow in m_dtTableDet.Rows)
                {
                    if (detailRow["pcode"] != DBNull.Value)
                    {
                        string pcode = detailRow["pcode"].ToString();
                        object loadPlace;
                        // Rows whose product has no delivery place keep their current value.
                        if (priceDictionary.TryGetValue(pcode, out loadPlace))
                        {
                            detailRow["loadplace"] = loadPlace;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 제품에 올바른 제품의 납품장소가 들어갈 수 있게 하는 로직에서 사용
        /// </summary>
        private void UpdateLoadPlace(DataRow _row)
        {
            // An empty cache triggers a full reload, which also updates every detail row,
            // including this one if it is in the table.
            if (m_dtCustomerLoadPlace.Rows.Count == 0)
            {
                GetLoadProdPlace();
                return;
            }
            // Otherwise the first cached row with the same product code sets the place, found by a
            // linear scan.
            for (int i = 0; i < m_dtCustomerLoadPlace.Rows.Count; i++)
            {
                var row = m_dtCustomerLoadPlace.Rows[i];
                if (row["pcode"].ToString().Equals(_row["pcode"].ToString()))
                {
                    _row["loadplace"] = row["loadplace"];
                    return;
                }
            }
        }

        /// <summary>
        /// Shows the supply amount, VAT and total of the selected rows. Deleted and detached rows
        /// are left out, and an empty selection shows zeros.
        /// </summary>
        private void SelectSumView()
        {
            var SumSupAmt = (double)0;
            var SumVat = (double)0;
            var SumTotAmt = (double)0;

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (var item in dataGrid1.SelectedItems)
                {
                    var rowView = (DataRowView)item;

                    if (rowView.Row != null && rowView.Row.RowState != DataRowState.Deleted && rowView.Row.RowState != DataRowState.Detached)
                    {
                        SumSupAmt += GMod.ConvertToDouble(rowView.Row["sup_amt"]);
                        SumVat += GMod.ConvertToDouble(rowView.Row["vat"]);
                        SumTotAmt += GMod.ConvertToDouble(rowView.Row["tot_amt"]);
                    }
                }
            }

            txt_Sup.Text = string.Format("{0:#,##0.#####}", SumSupAmt);
            txt_Vat.Text = string.Format("{0:#,##0.#####}", SumVat);
            txt_Total.Text = string.Format("{0:#,##0.#####}", SumTotAmt);
        }

        /// <summary>
        /// Returns how many complete sets of a parent product can be built from its children's
        /// current stock at one office and storehouse. This is the smallest whole number of sets
        /// that any child allows.
        /// </summary>
        private double GetProductSetStock(int _ocode, int _scode, int _pcode)
        {
            double dbMinSetQty = double.MaxValue;
            string query = "SELECT ps.child_pcode, ps.child_seq, ps.child_qty, IFNULL(SUM(sc.qty), 0) as stock_current_qty";
            query += " FROM product_set ps";
            // The left join keeps children with no stock_current row at this office and
            // storehouse, so such a child counts as zero stock and lowers the minimum.
            query += $" LEFT JOIN stock_current sc ON ps.child_pcode = sc.pcode AND sc.ocode = {_ocode} AND sc.scode = {_scode}";
            query += $" WHERE ps.parent_pcode = {_pcode}";
            query += " GROUP BY ps.child_pcode, ps.child_seq, ps.child_qty";
            query += " ORDER BY ps.child_seq";
            
            var resultTable = GVar.Db.GetDataTable(query);

            foreach (DataRow row in resultTable.Rows)
            {
                // Example: one child needs 2 with stock 7, giving 3 sets, and another needs 1 with
                // stock 5, giving 5 sets, so the result is 3.
                double childQty = GMod.ConvertDbToDouble(row["child_qty"]);
                double stockCurrentQty = GMod.ConvertDbToDouble(row["stock_current_qty"]);

                // A child quantity of zero or less makes the set count 0 and stops the loop, which
                // also avoids dividing by zero.
                if (childQty <= 0)
                {
                    dbMinSetQty = 0;
                    break;
                }

                // Negative stock counts as none, so a child can never give a negative set count.
                if (stockCurrentQty < 0)
                {
                    stockCurrentQty = 0;
                }

                double setCandidate = Math.Floor(stockCurrentQty / childQty);

                if (setCandidate < dbMinSetQty)
                {
                    dbMinSetQty = setCandidate;
                }
            }

            // No rows means the product has no children; the sentinel is turned into 0
            // so that double.MaxValue never reaches the caller.
            if (dbMinSetQty == double.MaxValue)
            {
                dbMinSetQty = 0;
            }

            // The value is already a floor or 0, so rounding leaves it unchanged and returns it as
            // a whole number.
            return Math.Round(dbMinSetQty, 0);
        }
    }
}
