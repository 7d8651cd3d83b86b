/*
 * Supplies sale and purchase sheet helpers: an employee past-day edit cutoff, a current-stock
 * check, expiry-lot display and dialog handling, and filters that drop blocked rows from a
 * multi-row selection. The expiry helpers query buy_d_expriation or sale_d_expriation, or
 * expriation_stock for sale returns. They format each lot as "yyyy-MM-dd[qty]", join the lots with
 * commas and write the result into the row's expriation_date_sale column. Button clicks and
 * mouse-ups on the expiry column are queued through the Dispatcher to ExpriationButtonClick, which
 * opens ExpriationOutWindow and then refreshes that row's text. m_bizMode (BUY or not) chooses the
 * tables, dialog modes and checks throughout.
 */
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfForms;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    public partial class SaleSaveUC : MdiChildCommon
    {
        #region 일반상품 전용 - 지난일자 내역수정 제한일수 체크 : 사용하지않음(14.05.21)
        /// <summary>
        /// Returns true when the deal date is on or before the server's current date minus the
        /// employee's limitday, meaning the day is closed for edits. Admins, and users without the
        /// term-edit authority, are never restricted. Example: with limitday 7, the cutoff is
        /// CURDATE minus 7 days, and any deal dated on or before that day returns true.
        /// </summary>
        private bool IsClosedPastDay_MarsaYn(DateTime _dealdate)
        {
            string sqlCmd = string.Empty;
            DateTime cmpDay;
            string strLimit = string.Empty;

            if (GVar.LoginUser.IsAdmin)
            {
                return false;
            }
            if (!GVar.Auth.IsEnabledTermEditYn)
            {
                return false;
            }

            sqlCmd = "SELECT IFNULL(a.limitday, 0) AS limitday FROM employees AS a "
                + "WHERE a.code = "
                + GVar.LoginUser.UserCode.ToString();
            strLimit = GVar.Db.ExecuteScalar(sqlCmd, false);

            // An empty scalar result means no limit. A NULL limitday becomes 0 through IFNULL and
            // is also treated as no limit by the <= 0 check below.
            if (strLimit == "")
            {
                return false;
            }
            else
            {
                if (double.Parse(strLimit) <= 0d)
                {
                    return false;
                }
            }

            // The cutoff is computed by the database with CURDATE, so the server's clock decides
            // the day, not the client's.
            sqlCmd = "SELECT DATE_FORMAT(CURDATE() - INTERVAL " + strLimit + " DAY,'%Y-%m-%d') AS pastday FROM DUAL";
            cmpDay = Convert.ToDateTime(GVar.Db.ExecuteScalar(sqlCmd, false));
            // cmpDay is midnight of the cutoff day. A deal date on that day that carries a later
            // time of day compares greater, so this returns false for it.
            if (DateTime.Compare(_dealdate, cmpDay) <= 0)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region - 일반상품 - 소비기한상품 관리
        /// <summary>
        /// Opens the expiry-date entry dialog for exactly one selected grid row, so the loop below
        /// runs once. Zero or several selected rows only show an error.
        /// </summary>
        private void btnExpriyDate_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid1.SelectedItems.Count == 1)
            {
                // The product-code check uses the focused row handle, while the dialog's data is
                // taken from the selected item.
                if (GetRowProductCode(tableView1.FocusedRowHandle) <= 0) return;
                foreach (DataRowView row in dataGrid1.SelectedItems)
                {
                    // A seq of 0 marks the trailing entry line, which has no saved detail to
                    // attach expiry data to.
                    if (GMod.ConvertToInt(row["seq"].ToString()) != 0)
                    {
                        ExpiryDate.InsertExpiryDateWindow diag = new ExpiryDate.InsertExpiryDateWindow();
                        diag.pcode = GMod.ConvertToInt(row["pcode"].ToString());
                        diag.pnorm = row["pnorm"].ToString();
                        // An unboxing cast needs the qty column to hold a boxed double; a DBNull
                        // or another numeric type throws InvalidCastException.
                        diag.qty = (double)row["qty"];
                        diag.pname = row["pname"].ToString();
                        diag.ocode = GVar.LoginUser.OfficeCode;
                        diag.scode = GMod.ConvertToInt(row["scode"].ToString());
                        // The customer code comes from the customer picker on the form, not from
                        // the grid row.
                        diag.ccode = fbCustomer.Code;
                        diag.dest_midx = GMod.ConvertToInt(row["midx"].ToString());
                        diag.dest_seq = GMod.ConvertToInt(row["seq"].ToString());
                        // The dialog type tells it the direction: 1 for purchase sheets, 2 for
                        // every other mode.
                        if (m_bizMode == BizMode.BUY)
                            diag.type = 1;
                        else
                            diag.type = 2;

                        diag.ShowDialog();
                    }
                    else
                    {
                        MsgBox.ShowError("맨마지막 줄은 입력하실 수 없습니다.s", "");
                    }
                }

            }
            else if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowError("선택된 상품이 없습니다.", "");
                return;
            }
            else
            {
                MsgBox.ShowError("한가지 상품만 선택해주시기 바랍니다.", "");
            }

        }
        #endregion

        #region - 재고 체크
        /// <summary>
        /// 지점기준 해당상품 현재 재고 체크
        /// </summary>
        /// <param name="pcode">상품코드</param>
        /// <param name="scode">지점코드</param>
        /// <param name="ocode">직영코드</param>
        /// <returns>true : 성공, false : 에러</returns>
        private bool ChecKCurrentQty(int pcode, int scode, int ocode)
        {
            // Starts optimistic, and is set to false when no row comes back or the current
            // quantity is zero or below. Purchase mode overrides the result at the end, so only
            // non-purchase modes can ever get false.
            bool bRet = true;
            StringBuilder strSql = new StringBuilder();
            // With stock sharing, quantities are summed over all ocode rows of the store (scode).
            // The WHERE d.ocode = s.ocode condition keeps only detail rows that have a matching
            // stock row, so a product with no stock at that store returns no rows and gives false.
            if (GVar.ConfigDB.OptUseStockShare)
            {
                strSql.Append("SELECT SUM(s.qty) AS cur_qty");
                strSql.Append(", m.name, m.stock_mng_yn, m.code1, m.code2");
                strSql.Append(", pl.min_optimum_qty, pl.max_optimum_qty");
                strSql.Append(" FROM product_m AS m");
                strSql.Append(" INNER JOIN product_d AS d ON m.code = d.pcode");
                strSql.AppendFormat(" LEFT JOIN stock_current AS s ON (d.pcode = s.pcode AND d.ocode = s.ocode AND s.scode = {0})", scode);
                strSql.AppendFormat(" LEFT JOIN product_loadplace AS pl ON (d.pcode = pl.pcode AND pl.scode = {0})", scode);
                strSql.AppendFormat(" WHERE m.code = {0} AND d.ocode = s.ocode", pcode);
                strSql.Append(" GROUP BY m.name, m.stock_mng_yn, m.code1, m.code2, pl.min_optimum_qty, pl.max_optimum_qty");
            }
            else
            {
                // Without sharing, only the given ocode's stock counts. The LEFT JOIN keeps the
                // product row even when no stock row exists, and cur_qty is then NULL.
                strSql.Append("SELECT s.qty as cur_qty");
                strSql.Append(", m.name, m.stock_mng_yn, m.code1, m.code2");
                strSql.Append(", pl.min_optimum_qty, pl.max_optimum_qty");
                strSql.Append(" FROM product_m AS m");
                strSql.Append(" INNER JOIN product_d AS d ON m.code = d.pcode");
                strSql.AppendFormat(" LEFT JOIN stock_current AS s ON (d.pcode = s.pcode AND d.ocode = s.ocode AND s.scode = {0})", scode);
                strSql.AppendFormat(" LEFT JOIN product_loadplace AS pl ON (d.pcode = pl.pcode AND d.ocode = pl.ocode AND pl.scode = {0})", scode);
                strSql.AppendFormat(" WHERE m.code = {0}", pcode);
                strSql.AppendFormat(" AND d.ocode = {0}", ocode);
            }
            DataTable tblCurQty = GVar.Db.GetDataTable(strSql.ToString(), true, false);
            if (tblCurQty != null && tblCurQty.Rows.Count > 0)
            {
                // Only the first result row is read; a quantity of 0 or below counts as out of
                // stock.
                if (GMod.ConvertToDouble(tblCurQty.Rows[0]["cur_qty"].ToString()) <= 0)
                {
                    bRet = false;
                }
            }
            else
                bRet = false;
            // Purchases add stock, so a purchase always passes, although the query has already
            // run.
            if (m_bizMode == BizMode.BUY)
            {
                bRet = true;
            }
            return bRet;
        }
        #endregion

        #region - 이력추적 나중 실행 - 140918
        /// <summary>
        /// Assigns the animal_no column's CellStyle object to six other trace columns so all seven
        /// render alike. Style is a reference type, so they share one instance.
        /// </summary>
        private void Set_Animal_Trace_ColumnColor()
        {
            Style cellstyle = dataGrid1.Columns["animal_no"].CellStyle;
            dataGrid1.Columns["grade_cd"].CellStyle = cellstyle;
            dataGrid1.Columns["return_yn"].CellStyle = cellstyle;
            dataGrid1.Columns["place_nm"].CellStyle = cellstyle;
            dataGrid1.Columns["type_nm"].CellStyle = cellstyle;
            dataGrid1.Columns["lot_type"].CellStyle = cellstyle;
            dataGrid1.Columns["part_type"].CellStyle = cellstyle;
        }
        #endregion

        #region 목포부류 추가 2014.07.29
        /// <summary>
        /// 계속 수정 키고 변경시 시트를 다시 불러옴
        /// </summary>
        /// <param name="_midx"></param>
        /// <param name="bShowWaitDiag"></param>
        public void RefreshSheetKeep(int _midx = -1, bool bShowWaitDiag = false)
        {
            // Captures the focused row's seq before the reload and hands it to RefreshSheet. On a
            // new-item row, seq stays -1.
            int seq;
            GetFocusedRowMidxSeq(out seq);

            WaitDialog diag = null;
            // The wait dialog exists only when requested and is closed once RefreshSheet returns.
            if (bShowWaitDiag)
            {
                diag = new WaitDialog(Owner, Properties.Resources.Str07042);
            }

            RefreshSheet(seq);

            if (diag != null)
            {
                diag.Close();
            }
        }

        /// <summary>
        /// 포커스드 로우의 midx, seq 리턴
        /// </summary>
        /// <param name="_seq"></param>
        /// <returns>Focused row's midx, if it's new item row return -1</returns>
        public int GetFocusedRowMidxSeq(out int _seq)
        {
            // _seq is assigned first so the out parameter is set on the early-return path too.
            _seq = -1;
            DataRowView drv = (DataRowView)dataGrid1.GetFocusedRow();
            // No focused row, or a DBNull midx (the new-item row), returns -1 with _seq left at
            // -1.
            if (drv == null || drv.Row["midx"] == DBNull.Value)
            {
                return -1;
            }

            // The direct casts need the seq and midx columns to be typed Int32.
            _seq = (int)drv.Row["seq"];
            return (int)drv.Row["midx"];
        }
        #endregion

        #region 목포부류 추가 2014.9.9
        private string GetEmpName()
        {
            string sRet = string.Empty;
            string sqlCmd = string.Empty;

            // Looks up the logged-in employee's name by code and returns whatever the scalar query
            // yields.
            sqlCmd = "SELECT a.name FROM employees AS a WHERE a.code = " + GVar.LoginUser.UserCode.ToString();
            sRet = GVar.Db.ExecuteScalar(sqlCmd, true);

            return sRet;
        }
        #endregion

        #region 목포부류 추가 2014.9.1
        /// <summary>
        /// Order-quantity validator that acts only in purchase mode with the Allalor addon on. A
        /// row without a product code is rejected. Otherwise MootobuyOrderFindWindow is opened with
        /// the row and the master row, and the quantity it returns replaces the edited value.
        /// </summary>
        private void GridColumn_Allalor_Order_Qty_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (!GVar.ConfigDB.AddonAllalor) return;

            if (m_bizMode != BizMode.BUY) return;

            bool bPass = true;
            DataRow row = ((DataRowView)e.Row).Row;
            // A product code that is empty or "0" means no product has been entered on the line
            // yet.
            if (row["pcode"].ToString() == "" || row["pcode"].ToString() == "0")
                bPass = false;

            if (bPass == false)
            {
                dataGrid1.View.HideEditor();
                // Without Enter, the editor is just closed. With Enter, StayCurrentCell keeps
                // focus on this cell instead of moving on.
                if (dataGrid1.IsEnterKeyPressed == false) return;
                dataGrid1.StayCurrentCell(e);
                return;
            }
            else
            {
                MootobuyOrderFindWindow diag = new MootobuyOrderFindWindow(row, m_dtRowMst);
                diag.Owner = Owner;
                bool? bDiag = diag.ShowDialog();
                // Only an explicit false counts as cancel. A null result falls into the accept
                // branch and takes m_RQty.
                if (bDiag.HasValue && !bDiag.Value)
                {
                    dataGrid1.View.HideEditor();
                    if (dataGrid1.IsEnterKeyPressed == false) return;
                    dataGrid1.StayCurrentCell(e);
                    return;
                }
                else
                {
                    // Writes into the active editor rather than the data row, so the grid commits
                    // the dialog's quantity as the validated value.
                    dataGrid1.View.ActiveEditor.EditValue = diag.m_RQty;
                    return;
                }

            }
        }
        #endregion

        #region 소비기한 추가 2015.1.12
        /// <summary>
        ///  소비기한 출고/입고용 행인지?
        /// </summary>
        /// <param name="_row"></param>
        /// <returns></returns>
        private bool IsBuyExpOutRow(DataRow _row)
        {
            // A purchase line counts as an outgoing expiry row only when the expiry addon is on,
            // the quantity is negative and expriation_yn is 1. Example: qty -3 with expriation_yn
            // 1 gives true; qty 3 gives false.
            if (!GVar.ConfigDB.AddonExpriation || m_bizMode != BizMode.BUY || _row == null)
            {
                return false;
            }

            // Tables without the expriation_yn column give false instead of throwing on the
            // lookup.
            if (!_row.Table.Columns.Contains("expriation_yn"))
            {
                return false;
            }

            return GMod.ConvertToDouble(_row["qty"]) < 0 && GMod.ConvertToInt(_row["expriation_yn"]) == 1;
        }

        /// <summary>
        /// Fills expriation_date_sale for every detail row with one query. It gathers the rows'
        /// midx values into an IN list, loads all their expiry lots, then filters the lots per row.
        /// </summary>
        private void RefreshSheetExpSaleTotal()
        {
            if (!GVar.ConfigDB.AddonExpriation) return;

            int i;
            string strSqlCmd = string.Empty;
            string strRelKey = string.Empty;
            string strRetu = string.Empty;
            string strExpVal = string.Empty;
            DataTable rTable;

            foreach (DataRow nRow in m_dtTableDet.Rows)
            {
                // The first midx starts the list and skips the duplicate test; later values are
                // appended only when not already found in the list text.
                if (strRelKey == "")
                {
                    strRelKey = nRow["midx"].ToString();
                    continue;
                }
                else
                {
                    if (!strRelKey.Contains(nRow["midx"].ToString()))
                        strRelKey = strRelKey + "," + nRow["midx"].ToString();
                }
            }
            if (strRelKey == "") return;

            if (m_bizMode == BizMode.BUY)
                strSqlCmd = "SELECT * FROM buy_d_expriation AS a";
            else
                strSqlCmd = "SELECT * FROM sale_d_expriation AS a";
            strSqlCmd = strSqlCmd
                + " WHERE";
            strSqlCmd = strSqlCmd
                + " a.midx in (" + strRelKey + ")";
            strSqlCmd = strSqlCmd
                + " ORDER BY a.midx, a.seq, a.expriation_date, a.expriation_seq";

            rTable = GVar.Db.GetDataTable(strSqlCmd, true, false);

            if (rTable == null)
                return;
            if (rTable.Rows.Count == 0)
                return;

            foreach (DataRow fRow in m_dtTableDet.Rows)
            {
                // Filters the loaded lots to this row's midx and seq, ordered by expiry date and
                // expiry seq. int.Parse needs both columns to hold integer text.
                DataRow[] selRow = rTable.Select(" midx = " + int.Parse(fRow["midx"].ToString()) + " AND seq = " + int.Parse(fRow["seq"].ToString()), "expriation_date, expriation_seq");

                strRetu = string.Empty;
                if (selRow.Length > 0)
                {
                    for (i = 0; i < selRow.Length; i++)
                    {
                        strExpVal = string.Empty;
                        // The #,##0.#### pattern groups thousands and keeps up to four decimals
                        // without trailing zeros. Example: 1234.50 gives "1,234.5", and 3 gives
                        // "3".
                        strExpVal = Convert.ToDateTime(selRow[i]["expriation_date"].ToString()).ToString("yyyy-MM-dd") + "[" + string.Format("{0:#,##0.####}", selRow[i]["qty"]) + "]";
                        if (strRetu == "")
                            strRetu = strExpVal;
                        else
                            strRetu = strRetu + "," + strExpVal;
                    }
                }
                // Rows without lots keep their existing text. AcceptChanges resets the row state
                // to Unchanged, so writing the display text does not leave the row marked
                // Modified.
                if (strRetu != "")
                {
                    fRow["expriation_date_sale"] = strRetu;
                    fRow.AcceptChanges();
                }

            }
        }

        /// <summary>
        /// 소비기한 시트표시
        /// </summary>
        /// <param name="_nRow"></param>
        private void RefreshSheetExpSaleRow(DataRow _nRow)
        {
            // Rebuilds one row's expiry text. In purchase mode it also redraws that grid row,
            // translating the DataTable index to a row handle because sorting can make the two
            // differ.
            RefreshSheetExpSaleRowCore(_nRow);

            if (m_bizMode == BizMode.BUY)
            {
                int rowIdx = m_dtTableDet.Rows.IndexOf(_nRow);
                // IndexOf returns -1 when the row is not in m_dtTableDet, and then no redraw is
                // attempted.
                if (rowIdx >= 0)
                {
                    dataGrid1.RefreshRow(dataGrid1.GetRowHandleByListIndex(rowIdx));
                }
            }
        }

        /// <summary>
        /// Builds the expiry text for a single row. Sale returns read expriation_stock lots with
        /// in_type 4 linked by link_key_mast and link_key_det, and show f_qty with a "[반입]:"
        /// prefix. Every other row reads its own buy or sale expiry table by midx and seq and shows
        /// qty. No lots gives the placeholder "등록/보기".
        /// </summary>
        private void RefreshSheetExpSaleRowCore(DataRow _nRow)
        {
            if (!GVar.ConfigDB.AddonExpriation) return;

            int i;
            string strSqlCmd = string.Empty;
            DataTable rTable;
            string strRetu = string.Empty;
            string strExpVal = string.Empty;

            // slip_type is converted to a signed byte before the cast to SaleType, so the column
            // must hold a value in that range.
            SaleType type = (SaleType)Convert.ToSByte(_nRow["slip_type"]);
            bool isBuy = m_bizMode == BizMode.BUY;
            if (type == SaleType.Return && !isBuy)
            {
                strSqlCmd = "SELECT * FROM expriation_stock AS a";
                strSqlCmd = strSqlCmd
                    + " WHERE";
                strSqlCmd = strSqlCmd
                    + " a.in_type = 4";
                strSqlCmd = strSqlCmd
                    + " AND a.link_key_mast = " + _nRow["midx"].ToString();
                strSqlCmd = strSqlCmd
                    + " AND a.link_key_det = " + _nRow["seq"].ToString();
                strSqlCmd = strSqlCmd
                    + " ORDER BY a.link_key_mast, a.link_key_det, a.expriation_date";
            }
            else
            {
                if (isBuy)
                    strSqlCmd = "SELECT * FROM buy_d_expriation AS a";
                else
                    strSqlCmd = "SELECT * FROM sale_d_expriation AS a";
                strSqlCmd = strSqlCmd
                    + " WHERE";
                strSqlCmd = strSqlCmd
                    + " a.midx = " + _nRow["midx"].ToString();
                strSqlCmd = strSqlCmd
                    + " AND a.seq = " + _nRow["seq"].ToString();
                strSqlCmd = strSqlCmd
                      + " ORDER BY a.midx, a.seq, a.expriation_date, a.expriation_seq";
            }

            rTable = GVar.Db.GetDataTable(strSqlCmd, true, false);

            // A null table and an empty table both end with the placeholder and AcceptChanges, so
            // the row is not left Modified.
            if (rTable == null)
            {
                _nRow["expriation_date_sale"] = "등록/보기";
                _nRow.AcceptChanges();
                return;
            }
            if (rTable.Rows.Count == 0)
            {
                _nRow["expriation_date_sale"] = "등록/보기";
                _nRow.AcceptChanges();
                return;
            }

            // The quantity column differs by branch: f_qty for return links, qty for buy or sale
            // lots. The lots keep the ORDER BY order of the query.
            for (i = 0; i < rTable.Rows.Count; i++)
            {
                strExpVal = string.Empty;
                if (type == SaleType.Return && !isBuy)
                {
                    strExpVal = Convert.ToDateTime(rTable.Rows[i]["expriation_date"].ToString()).ToString("yyyy-MM-dd")
                        + "[" + string.Format("{0:#,##0.####}", rTable.Rows[i]["f_qty"]) + "]";
                }
                else
                {
                    strExpVal = Convert.ToDateTime(rTable.Rows[i]["expriation_date"].ToString()).ToString("yyyy-MM-dd")
                        + "[" + string.Format("{0:#,##0.####}", rTable.Rows[i]["qty"]) + "]";
                }
                if (strRetu == "")
                    strRetu = strExpVal;
                else
                    strRetu = strRetu + "," + strExpVal;
            }

            if (strRetu != "")
            {
                if (type == SaleType.Return && !isBuy)
                {
                    _nRow["expriation_date_sale"] = "[반입]:" + strRetu;
                }
                else
                    _nRow["expriation_date_sale"] = strRetu;
                _nRow.AcceptChanges();
                return;
            }

            _nRow["expriation_date_sale"] = "등록/보기";
            _nRow.AcceptChanges();
        }

        void ButtonEditSettings_ExpriationButtonClick(object sender, RoutedEventArgs e)
        {
            // BeginInvoke queues the work, so this handler returns and the grid finishes its
            // current input handling before the modal dialog opens.
            this.Dispatcher.BeginInvoke(new Action(ExpriationButtonClick));
        }

        /// <summary>
        /// In purchase mode, a left-button release on the expiry cell of an outgoing expiry row
        /// opens the same dialog as the button. Negative row handles, such as the new-item row, are
        /// skipped.
        /// </summary>
        private void tableView1_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!GVar.ConfigDB.AddonExpriation)
            {
                return;
            }
            if (m_bizMode != BizMode.BUY)
            {
                return;
            }

            TableViewHitInfo ht = tableView1.CalcHitInfo(e.OriginalSource as DependencyObject);
            if (ht == null || !ht.InRowCell || ht.Column != col_expriation_date || ht.RowHandle < 0)
            {
                return;
            }

            DataRowView drv = dataGrid1.GetRow(ht.RowHandle) as DataRowView;
            if (drv == null || !IsBuyExpOutRow(drv.Row))
            {
                return;
            }

            this.Dispatcher.BeginInvoke(new Action(ExpriationButtonClick));
        }

        /// <summary>
        /// Overrides the displayed text of the expiry column only for purchase outgoing expiry
        /// rows, using expriation_date_sale. All other rows keep the grid's default text.
        /// </summary>
        private void dataGrid1_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            if (e.Column != col_expriation_date)
            {
                return;
            }

            DataRowView drv = e.Row as DataRowView;
            if (drv == null)
            {
                return;
            }

            if (!IsBuyExpOutRow(drv.Row))
            {
                return;
            }

            if (!drv.Row.Table.Columns.Contains("expriation_date_sale"))
            {
                return;
            }

            e.DisplayText = drv.Row["expriation_date_sale"].ToString();
            // ShowAsNullText false makes the grid show the assigned text even when the cell's own
            // value is null.
            e.ShowAsNullText = false;
        }

        /// <summary>
        /// Both the button handler and the mouse-up handler can queue this call. In purchase mode,
        /// m_bExpOutOpening drops any call that arrives while a dialog is already open, and the
        /// finally block clears the flag even if the dialog throws. Other modes open the dialog
        /// without the guard.
        /// </summary>
        private void ExpriationButtonClick()
        {
            if (m_bizMode != BizMode.BUY)
            {
                ExpriationButtonClickCore();
                return;
            }

            if (m_bExpOutOpening)
            {
                return;
            }

            m_bExpOutOpening = true;
            try
            {
                ExpriationButtonClickCore();
            }
            finally
            {
                m_bExpOutOpening = false;
            }
        }

        /// <summary>
        /// 소비기한 버튼 클릭
        /// </summary>
        private void ExpriationButtonClickCore()
        {
            // Works on the focused row. slip_type 10 starts return handling, but purchase mode
            // always turns it off.
            int rHandle = tableView1.FocusedRowHandle;
            DataRow nRow = (dataGrid1.GetRow(rHandle) as DataRowView).Row;
            bool bReturn = false;
            if (Convert.ToSByte(nRow["slip_type"]) == 10)
                bReturn = true;

            if (m_bizMode == BizMode.BUY)
                bReturn = false;

            int MidxNum = 0;    //마스터번호
            int SeqNum = 0;     //디테일번호

            SeqNum = int.Parse(nRow["seq"].ToString());
            // A seq of 0 means the line has not been saved as a product yet, so there is no detail
            // to attach lots to.
            if (SeqNum == 0)
            {
                MessageBox.Show("상품을 먼저 입력하여 주십시오.", "확인");
                return;
            }

            MidxNum = int.Parse(nRow["midx"].ToString());

            ExpriationOutWindow diag;
            // The first constructor argument selects the dialog mode: 6 for purchase sheets, 1
            // otherwise. Only the non-purchase call can pass true for returns.
            if (m_bizMode == BizMode.BUY)
            {
                diag = new ExpriationOutWindow(6,
                    MidxNum, SeqNum, false);

            }
            else
            {
                diag = new ExpriationOutWindow(1,
                    MidxNum, SeqNum, bReturn);
            }
            diag.Owner = this.Owner;
            string strMsg;

            // For returns, whether the dialog may change the return quantity depends on
            // DBCheckUpdateOrDeleteYn for the in_type 4 links of this midx and seq.
            if (bReturn)
                diag.EnabledReturnQtyChanged = DbObject.ExpriationStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 4, out strMsg, MidxNum, SeqNum, false);
            bool? bDiagRet = diag.ShowDialog();

            if (bDiagRet.HasValue && bDiagRet.Value)
            {
                // Only an accepted dialog on a return with IsChanged set writes to the database.
                // Other accepted dialogs just refresh the row text below.
                if (bReturn && diag.IsChanged)
                {
                    double reQty = diag.ProductReturnQty;
                    // The new quantity is validated on a one-row clone, so the real row stays
                    // untouched if IsValidInputBase rejects it.
                    DataTable tblNew = nRow.Table.Clone();
                    tblNew.ImportRow(nRow);
                    tblNew.Rows[0]["qty"] = reQty;

                    if (m_dbDet.IsValidInputBase(SaveMode.EDIT, tblNew.Rows[0]))
                    {
                        //반품수량 다를시 DB 수정
                        DbObject.ExpriationStockTable.DBDeleteReturn(GVar.Db, MidxNum.ToString(), SeqNum.ToString());

                        // 디비에서 반품수량 변경 후 반품유치제품 리스트 변경
                        dataGrid1.SetCellValue(rHandle, dataGrid1.Columns["qty"], reQty);
                        // Reads the cell back to see whether the grid accepted the new quantity.
                        // If it did, the dialog's NewReturnTable lots are inserted; if not, the
                        // BackupReturnTable lots are reinserted. Either way the links deleted
                        // above are rebuilt.
                        if (reQty == GMod.ConvertToDouble(dataGrid1.GetCellValue(rHandle, dataGrid1.Columns["qty"])))
                        {
                            if (diag.NewReturnTable != null)
                            {
                                foreach (DataRow dataRow in diag.NewReturnTable.Rows)
                                {
                                    DbObject.ExpriationStockTable.DBInsert(GVar.Db, 4, nRow, dataRow);
                                }
                            }
                        }
                        else
                        {
                            if (diag.BackupReturnTable != null)
                            {
                                foreach (DataRow dataRow in diag.BackupReturnTable.Rows)
                                {
                                    DbObject.ExpriationStockTable.DBInsert(GVar.Db, 4, nRow, dataRow);
                                }
                            }
                        }
                    }
                    else
                        MsgBox.ShowError(m_dbDet.LastInvalidErrMessage, "");
                }

                // Runs after every accepted dialog, changed or not, so the row text matches the
                // stored lots.
                RefreshSheetExpSaleRow(nRow);
            }
            // When expriation_date_sale is a tab-stop column and the focused row has a product
            // name, focus advances one cell as if Enter had been pressed.
            if (GVar.ConfigDB.AddonExpriation && IsTabStopColumn("expriation_date_sale") == true && dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "pname").ToString() != "")
            {
                dataGrid1.IsEnterKeyPressed = true;
                tableView1.MoveNextCell();
            }
        }

        /// <summary>
        /// 소비기한 면세,과세 제외
        /// </summary>
        private void ExpriationExemptionT()
        {
            // Removes from the current selection the expiry rows that a bulk function must skip,
            // after showing one message. The handles of rejected rows are collected into a comma
            // list during the loops and unselected afterwards.
            bool bInExist = false;
            string strMsg = string.Empty;
            string strRow = string.Empty;    // 적용되지 않는 Row 번호
            bool bReturn = false;
            bool bInOutExistMsg = false;
            bool bOutExistMsg = false;

            int expyn = 0; // 소비기한제품 체크

            if (!GVar.ConfigDB.AddonExpriation)
            { return; }

            if (m_bizMode == BizMode.SALE)
            {
                foreach (int rowHandle in dataGrid1.GetSelectedRowHandles())
                {
                    DataRowView drv = (DataRowView)dataGrid1.GetRow(rowHandle);
                    SaleType type = (SaleType)Convert.ToSByte(drv["slip_type"]);
                    // Set items (set_yn not 0) are always treated as expiry products; other rows
                    // use their own expriation_yn.
                    if (int.Parse(drv["set_yn"].ToString()) == 0)
                        expyn = Convert.ToSByte(drv.Row["expriation_yn"]);
                    else
                        expyn = 1;

                    if (expyn == 1)
                    {
                        // Sale returns are checked with DBCheckSaleReturnFunctionYn and all other
                        // sale lines with DBCheckSaleFunctionYn. A false result excludes the row.
                        if (type == SaleType.Return)
                        {
                            bReturn = true;
                            if (!J3Main.DbObject.ExpriationStockTable.DBCheckSaleReturnFunctionYn(GVar.Db, out strMsg, drv.Row["midx"].ToString(), drv.Row["seq"].ToString()))
                            {
                                bInExist = true;
                                if (strRow == "")
                                    strRow = rowHandle.ToString();
                                else
                                    strRow = strRow + "," + rowHandle.ToString();
                            }
                        }
                        else
                        {
                            if (!J3Main.DbObject.ExpriationStockTable.DBCheckSaleFunctionYn(GVar.Db, out strMsg, drv.Row["midx"].ToString(), drv.Row["seq"].ToString()))
                            {
                                bInExist = true;
                                if (strRow == "")
                                    strRow = rowHandle.ToString();
                                else
                                    strRow = strRow + "," + rowHandle.ToString();
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (int rowHandle in dataGrid1.GetSelectedRowHandles())
                {
                    DataRowView drv = (DataRowView)dataGrid1.GetRow(rowHandle);
                    expyn = Convert.ToSByte(drv.Row["expriation_yn"]);
                    if (expyn == 1)
                    {
                        // A non-empty expriation_midx marks a purchase line with inbound lot
                        // records, which is always excluded.
                        bool bInRecord = drv.Row["expriation_midx"].ToString() != "";
                        // The conditional operator binds looser than &&, so the whole &&
                        // expression is the else branch. When bInRecord is true, bOutRecord is
                        // false and no database check runs. Short-circuiting runs
                        // DBCheckBuyFunctionYn only for outgoing expiry rows.
                        bool bOutRecord = bInRecord ? false : this.IsBuyExpOutRow(drv.Row)    // 일반구매인 경우 (입고정보 존재 않함)
                            && !J3Main.DbObject.ExpriationStockTable.DBCheckBuyFunctionYn(GVar.Db, out strMsg, drv.Row["midx"].ToString(), drv.Row["seq"].ToString());
                        if (bInRecord || bOutRecord)
                        {
                            bInExist = true;
                            if (bInRecord)
                                bInOutExistMsg = true;
                            else
                                bOutExistMsg = true;
                            if (strRow == "")
                                strRow = rowHandle.ToString();
                            else
                                strRow = strRow + "," + rowHandle.ToString();
                        }
                    }
                }
            }

            if (bInExist)
            {
                if (m_bizMode == BizMode.SALE)
                {
                    // bReturn is set by any return expiry row in the selection, so one return row
                    // switches the whole message to the return wording.
                    if (bReturn)
                        MessageBox.Show("[소비기한제품] 반품입고내역은 해당기능에서 제외됩니다.", "확인");
                    else
                        MessageBox.Show("[소비기한제품] 출고내역은 해당기능에서 제외됩니다.", "확인");
                }
                else
                {
                    // If both inbound and outgoing rows were excluded, the combined message is
                    // shown; only outgoing rows give the outgoing text; otherwise the inbound text
                    // is shown.
                    if (bInOutExistMsg & bOutExistMsg)
                        MessageBox.Show("[소비기한제품] 입고/출고내역은 해당기능에서 제외됩니다.", "확인");
                    else if (bOutExistMsg)
                        MessageBox.Show("[소비기한제품] 출고내역은 해당기능에서 제외됩니다.", "확인");
                    else
                        MessageBox.Show("[소비기한제품] 입고내역은 해당기능에서 제외됩니다.", "확인");
                }

                if (strRow != "")
                {
                    string[] strRowList = strRow.Split(',');
                    for (int i = 0; i < strRowList.Length; i++)
                    {
                        dataGrid1.UnselectItem(int.Parse(strRowList[i]));
                    }
                }
            }
        }

        /// <summary>
        /// 소비기한 시트표시 (반품)
        /// </summary>
        private void RefreshSheetExpSaleReturnTotal()
        {
            // Fills the return lot text. Only rows with slip_type 10 feed the midx list for the
            // expriation_stock query (in_type 4), but the fill loop visits every detail row, and
            // rows with no matching links keep their current text.
            if (!GVar.ConfigDB.AddonExpriation) return;

            int i;
            string strSqlCmd = string.Empty;
            string strRelKey = string.Empty;
            string strRetu = string.Empty;
            string strExpVal = string.Empty;
            DataTable rTable;

            foreach (DataRow nRow in m_dtTableDet.Rows)
            {
                if (Convert.ToSByte(nRow["slip_type"]) == 10)
                {
                    if (strRelKey == "")
                    {
                        strRelKey = nRow["midx"].ToString();
                        continue;
                    }
                    else
                    {
                        if (!strRelKey.Contains(nRow["midx"].ToString()))
                            strRelKey = strRelKey + "," + nRow["midx"].ToString();
                    }
                }
            }
            if (strRelKey == "") return;

            strSqlCmd = "SELECT * FROM expriation_stock AS a";
            strSqlCmd = strSqlCmd
                + " WHERE";
            strSqlCmd = strSqlCmd
                + " a.in_type = 4";
            strSqlCmd = strSqlCmd
                + " AND a.link_key_mast in (" + strRelKey + ")";
            strSqlCmd = strSqlCmd
                + " ORDER BY a.link_key_mast, a.link_key_det, a.expriation_date";
            rTable = GVar.Db.GetDataTable(strSqlCmd, true, false);
            if (rTable == null)
                return;
            if (rTable.Rows.Count == 0)
                return;

            foreach (DataRow fRow in m_dtTableDet.Rows)
            {
                // Matches links to the row by link_key_mast and link_key_det, ordered by expiry
                // date; the quantity shown is f_qty.
                DataRow[] selRow = rTable.Select(" link_key_mast = '" + fRow["midx"].ToString() + "' AND link_key_det = '" + fRow["seq"].ToString() + "'",
                    "expriation_date");

                strRetu = string.Empty;
                if (selRow.Length > 0)
                {
                    for (i = 0; i < selRow.Length; i++)
                    {
                        strExpVal = string.Empty;
                        strExpVal = Convert.ToDateTime(selRow[i]["expriation_date"].ToString()).ToString("yyyy-MM-dd")
                            + "[" + string.Format("{0:#,##0.####}", selRow[i]["f_qty"]) + "]";
                        if (strRetu == "")
                            strRetu = strExpVal;
                        else
                            strRetu = strRetu + "," + strExpVal;
                    }
                }
                if (strRetu != "")
                {
                    // The "[반입]:" prefix matches the text RefreshSheetExpSaleRowCore writes for a
                    // single return row.
                    fRow["expriation_date_sale"] = "[반입]:" + strRetu;
                    fRow.AcceptChanges();
                }

            }
        }
        #endregion

        void col_buyprice_Validate(object sender, GridCellValidationEventArgs e)
        {
            #region 매입가 가격 수정
            // Without buy-price edit authority, the user is warned and the grid's
            // isCellValueChangedNotEvent flag is set before the editor closes.
            if (GVar.Auth.IsEditBuyPrice == false)
            {
                MessageBox.Show("매입가 수정권한이 없습니다.");
                dataGrid1.isCellValueChangedNotEvent = true;
                dataGrid1.View.HideEditor();
            }
            #endregion
        }

        #region 목포부류 추가
        /// <summary>
        /// 목포부류 장애 제외
        /// </summary>
        private void AllalorExemptionT()
        {
            // Applies the same pattern as ExpriationExemptionT to Allalor purchase lines: it
            // collects the handles, shows one message, then unselects those rows.
            bool bInExist = false;
            string strRow = string.Empty;    // 적용되지 않는 Row 번호

            // Only purchase sheets are checked; a line whose out_sync_yn_allalor is 1 has already
            // been received and is removed from the selection.
            if (m_bizMode == BizMode.BUY)
            {
                foreach (int rowHandle in dataGrid1.GetSelectedRowHandles())
                {
                    DataRowView drv = (DataRowView)dataGrid1.GetRow(rowHandle);
                    if (int.Parse(drv.Row["out_sync_yn_allalor"].ToString()) == 1)
                    {
                        bInExist = true;
                        if (strRow == "")
                            strRow = rowHandle.ToString();
                        else
                            strRow = strRow + "," + rowHandle.ToString();
                    }
                }
            }
            // The message and unselecting happen only when at least one selected row was marked as
            // received.
            if (bInExist)
            {
                MessageBox.Show("[입고처리] 내역은 해당기능에서 제외됩니다.", "확인");
                if (strRow != "")
                {
                    string[] strRowList = strRow.Split(',');
                    for (int i = 0; i < strRowList.Length; i++)
                    {
                        dataGrid1.UnselectItem(int.Parse(strRowList[i]));
                    }
                }
            }
        }

        /// <summary>
        /// In sale mode, returns true when the row's sale_d_udi record has transfer_yn above 0.
        /// Rows without a midx return false. In other modes strRet keeps its "0" default, so the
        /// result is always false.
        /// </summary>
        private bool RenlevikCheck(DataRowView _dtRowv)
        {
            string strSql = string.Empty;
            string strRet = "0";

            if (_dtRowv["midx"].ToString().Equals(""))
            {
                return false;
            }

            if (m_bizMode == BizMode.SALE)
            {
                strSql = "SELECT transfer_yn FROM sale_d_udi WHERE midx = " + _dtRowv["midx"] + " AND seq = " + _dtRowv["seq"];
                strRet = GVar.Db.ExecuteScalar(strSql, false);
            }

            // An empty scalar result means no sale_d_udi record, which gives false. Any other
            // value must be integer text for int.Parse.
            if (!(strRet.Equals("")))
            {
                if (int.Parse(strRet) > 0)
                    return true;
            }
            return false;
        }
        #endregion
    }
}
