/*
 * Handles grid cell validation, display text and dialog launching for the detail lines of a sale
 * or purchase slip screen, with each feature gated by a configuration add-on flag: an Allalor
 * order-quantity lookup, UDI entry and display for Renlevik, and expiration-date batches.
 * Validation handlers either accept the typed value or call HideEditor, and call StayCurrentCell
 * when Enter was pressed so focus stays on the rejected cell. The expiration helpers query batch
 * tables by each line's midx and seq and write a "date[qty]" list into the expriation_date_sale
 * column. The bulk helpers at the end filter or act on the grid's selected rows. State shared
 * across the file includes m_bizMode, m_dtTableDet, m_modmdeq, the grid controls and the
 * m_bExpOutOpening re-entry flag.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using Newtonsoft.Json;
using J3Main.BaseClasses;
using J3Main.DbObject;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace J3Main
{
    public partial class SaleSaveUC2 : MdiChildCommon
    {
        /// <summary>
        /// Runs only when the Allalor add-on is enabled and the screen is in purchase mode; in any
        /// other case the typed value is accepted as is.
        /// </summary>
        private void GridColumn_Allalor_Order_Qty_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            if (!GVar.ConfigDB.AddonAllalor)
                return;

            if (m_bizMode != BizMode.BUY) //매입 선택 시에만 진행
                return;

            // A product code of "" or "0" means the line has no product yet, so no order lookup
            // window is opened for it.
            bool search = true;
            var _row = ((System.Data.DataRowView)e.Row).Row;
            if (_row["pcode"].ToString() == "" || _row["pcode"].ToString() == "0")
                search = false;

            if (!search)
            {
                // HideEditor closes the active editor. When the edit was committed with Enter,
                // StayCurrentCell keeps focus on this cell instead of letting the grid move on.
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                    return;
                }
            }
            else
            {
                // The lookup window is built from the current data row and is owned by this
                // screen's owner window, so it stays modal above it.
                MootobuyOrderFindWindow mootobuyOrderFindWindow = new MootobuyOrderFindWindow(_row);
                mootobuyOrderFindWindow.Owner = this.Owner;
                var result = mootobuyOrderFindWindow.ShowDialog();
                // Only an explicit false result is treated as a cancel. Any other result,
                // including null, writes the window's m_RQty into the active editor as the new
                // quantity.
                if (result == false)
                {
                    dataGrid1.View.HideEditor();
                    if (dataGrid1.IsEnterKeyPressed)
                    {
                        dataGrid1.StayCurrentCell(e);
                        return;
                    }
                }
                else
                    dataGrid1.View.ActiveEditor.EditValue = mootobuyOrderFindWindow.m_RQty;
            }
        }

        /// <summary>
        /// Rebuilds the mdeqsuply display text of one detail line from its sale_d_udi entries. In
        /// purchase mode it also reloads the product's udi_di and writes m_modmdeq.m_result into
        /// the udi cell.
        /// </summary>
        private void RefreshRowRenlevikSuply(System.Data.DataRow _dtRow)
        {
            //udi 조회
            string selectComure = string.Format("SELECT MIN(udi) AS udi, COUNT(udi_seq) - 1 AS udi_count FROM sale_d_udi WHERE midx = {0} AND seq = {1}",
                                                _dtRow["midx"],
                                                _dtRow["seq"]);

            // The query aggregates every UDI entry of the line into a single row, which is
            // returned even when no entry exists.
            System.Data.DataRow UdiReadrow = GVar.Db.GetDataRow(selectComure);
            // Because COUNT(udi_seq) - 1 is returned, udi_count is -1 for no entries, 0 for
            // exactly one entry, and n for n + 1 entries.
            if (UdiReadrow == null) return;

            // Exactly one entry: that UDI is shown as is.
            if (UdiReadrow["udi_count"].ToString().Equals("0"))
            {
                _dtRow["mdeqsuply"] = UdiReadrow["udi"];
            }
            else if (UdiReadrow["udi_count"].ToString().Equals("-1"))
            {
                // No entries: MIN(udi) has nothing to return, so the text is cleared instead of
                // copying that value.
                _dtRow["mdeqsuply"] = "";
            }
            else
            {
                // Several entries: the lowest UDI is shown with the count of the others. For
                // example, four entries give udi_count 3 and the text "<lowest udi> 외 3 건".
                _dtRow["mdeqsuply"] = UdiReadrow["udi"]?.ToString() + " 외 " + UdiReadrow["udi_count"]?.ToString() + " 건";
            }

            #region UDI Pi ,UDI DI
            // Runs only when a UDI DI is already held in m_modmdeq. The product's current udi_di
            // replaces it when they differ before the result is written.
            if (m_bizMode == BizMode.BUY && !m_modmdeq.m_UDI_Di.Equals(""))
            {
                selectComure = string.Format("SELECT udi_di FROM product_m WHERE code = {0}", _dtRow["pcode"]);
                string UDI_DI = GVar.Db.ExecuteScalar(selectComure, false);
                if (!m_modmdeq.m_UDI_Di.Equals(UDI_DI))
                    m_modmdeq.m_UDI_Di = UDI_DI;

                // The cell written is on the grid's focused row handle, which is taken
                // independently of _dtRow.
                dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_udi, m_modmdeq.m_result);
            }
            #endregion

            // AcceptChanges marks the row unchanged, so these display-only values are not tracked
            // by the DataTable as pending modifications.
            _dtRow.AcceptChanges();
        }

        private void col_mdeqsuply_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter is marked handled so the grid does not process it as a normal key. The UDI
            // list window opens only in sale mode.
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                if (m_bizMode == BizMode.SALE && m_bizMode == BizMode.SALE)
                {
                    LoadRenlevikUdiListWindow(null, true);
                }
            }
        }

        /// <summary>
        /// Validates a UDI typed into a line's mdeqsuply cell when the Renlevik add-on is on. It
        /// rejects the edit for several line states, deletes stored UDIs when the value is null,
        /// and otherwise parses the input with m_modmdeq.ReadUDI, either as typed or after
        /// prefixing the product's udi_di. The UDI list window opens only when the parsed input
        /// does not match one of the full-code prefixes.
        /// </summary>
        private void GridColumn_mdeqsuply_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            if (GVar.ConfigDB.AddonRenlevik)
            {
                var val = e.Value == null ? string.Empty : e.Value.ToString();
                var row = ((DataRowView)e.Row).Row;
                // slip_type is converted through sbyte into SaleType. A DBNull or non-numeric
                // slip_type makes the conversion throw.
                SaleType saleType = (SaleType)Convert.ToSByte(row["slip_type"]);
                // The empty-string check comes first so that the (double) unboxing below only runs
                // on a stored value. A negative quantity on slip_type 0 is refused.
                if (!row["qty"].ToString().Equals("")
                    && (double)row["qty"] < 0
                    && row["slip_type"].ToString().Equals("0"))
                {
                    MessageBox.Show("수량이 음수인 경우엔 UDI 등록을 출고로 할 수 없습니다.");
                    dataGrid1.View.HideEditor();
                    return;
                }

                // Without a udi_di on the line, neither a full code nor the prefixing path below
                // can produce a UDI.
                if (row["udi_di"].ToString().Equals(""))
                {
                    MessageBox.Show("상품에 등록된 UDI정보가 없습니다. 상품에 UDI를 먼저 등록해주세요.");
                    dataGrid1.View.HideEditor();
                    return;
                }

                // Return lines in sale mode are never editable here. The message is shown and the
                // editor is closed.
                if (m_bizMode == BizMode.SALE && saleType == SaleType.Return) 
                {
                    MessageBox.Show("UDI 등록내역이 있는 건입니다. 수정할 수 없습니다.");
                    dataGrid1.View.HideEditor();
                    return;
                }

                // For a normal sale line, counts sale_d rows whose origin_midx/origin_seq point at
                // this line. Any such return line blocks the edit until it is deleted. A null
                // count is treated like zero.
                if (m_bizMode == BizMode.SALE && saleType == SaleType.Normal)
                {
                    StringBuilder sl = new StringBuilder();
                    sl.Append("SELECT count(*)");
                    sl.AppendFormat(" FROM {0} d", "sale_d");
                    sl.AppendFormat(" WHERE d.origin_midx = {0} AND d.origin_seq = {1}",
                        row["midx"],
                        row["seq"]);

                    string cntVal = GVar.Db.ExecuteScalar(sl.ToString());
                    if (cntVal != null && !cntVal.Equals("0"))
                    {
                        MessageBox.Show("반품이 생선된 건입니다. 먼저 반품건을 삭제해야합니다.");
                        dataGrid1.View.HideEditor();
                        return;
                    }
                }

                // A null value means the cell was cleared. The stored UDI records for this
                // midx/seq are deleted and no parsing is done.
                if (e.Value == null)
                {
                    dataGrid1.isCellValueChangedNotEvent = false;
                    m_dbDet.DeleteProduct_Udi(GVar.Db, row["midx"].ToString(), row["seq"].ToString());
                    return;
                }

                // The list index is taken from the grid row handle and used below as a row index
                // into m_dtTableDet.
                int index = dataGrid1.GetListIndexByRowHandle(e.RowHandle);
                int midx, seq;
                midx = (int)row[m_dbDet.KeyField2];
                // The parser's fields are reset so that values from a previous line cannot carry
                // into this parse or into the m_result checks below.
                m_modmdeq.m_UDI = string.Empty;
                m_modmdeq.m_UDI_Di = string.Empty;
                m_modmdeq.m_UDI_Pi = string.Empty;
                m_modmdeq.m_UDIType = string.Empty;

                // Input longer than 14 characters that starts with "(01)", "01", "+" or "=/" is
                // treated as a complete code. The length test runs first, so Substring(0, 4)
                // cannot go past the end of the string.
                if (val.Length > 14 && (val.Substring(0, 4).Equals("(01)")
                                || val.Substring(0, 2).Equals("01")
                                || val.Substring(0, 1).Equals("+")
                                || val.ToString().Substring(0, 2).Equals("=/")
                                )
                    )
                {
                    if (val.Length > 14)
                    {
                        // A full code that fails to parse closes the editor and leaves the cell
                        // unchanged.
                        if (!m_modmdeq.ReadUDI(val, m_bizMode))
                        {
                            dataGrid1.View.HideEditor();
                            return;
                        }
                        else
                        {
                            // On success the editor shows the parsed result, and the method
                            // returns here, so the list window below is not opened on this path.
                            dataGrid1.View.ActiveEditor.EditValue = m_modmdeq.m_result;
                            return;
                        }
                    }
                    else
                        dataGrid1.isCellValueChangedNotEvent = false;
                }
                else
                {
                    #region 의료기기 시스템 매칭 기능 [ 상품 ]
                    //2023.10.30 의료기기 정보 없이 바코드만 입력 시 자동완성되도록 하는 기능 추가 
                    string selectComure = "SELECT a.udi_di, a.uselotno, a.useitemseq, a.usemanufym, a.usetimelimit " +
                                          "FROM product_m AS a " +
                                          "WHERE a.code = " + row["pcode"].ToString();

                    // Anything else is treated as the tail of a code. When the product has a
                    // udi_di, "01" and that udi_di are prepended. For example, a 14-digit udi_di D
                    // and typed text T become "01" + D + T, which is at least 16 characters long.
                    DataRow readrow = GVar.Db.GetDataRow(selectComure);
                    if (readrow != null && !readrow["udi_di"].ToString().Equals(""))
                    {
                        val = "01" + readrow["udi_di"].ToString() + val;

                        // Parentheses are stripped before parsing, so a tail typed as "(10)ABC"
                        // reaches ReadUDI as "10ABC".
                        if (m_modmdeq.ReadUDI(val.Replace(")", "").Replace("(", ""), m_bizMode))
                            dataGrid1.View.ActiveEditor.EditValue = m_modmdeq.m_result;
                        else
                        {
                            dataGrid1.View.HideEditor();
                            return;
                        }
                    }
                    else
                    {
                        // Products with no udi_di cannot use the short form. The user must type
                        // the full code.
                        MessageBox.Show("의료기기 매칭이 안된 상품은 자동완성기능을 사용할 수 없습니다. 전체 표준코드를 입력해주세요.");
                        dataGrid1.View.HideEditor();
                        return;
                    }
                    #endregion
                }

                // With more than one detail row, midx and seq are re-read from m_dtTableDet at the
                // computed index, but only when that row already has a midx.
                if (m_dtTableDet.Rows.Count > 1)
                {
                    if (m_dtTableDet.Rows[index]["midx"] != DBNull.Value)
                    {
                        midx = (int)m_dtTableDet.Rows[index]["midx"];
                        seq = (int)m_dtTableDet.Rows[index]["seq"];
                    }
                }

                // If parsing left no result but the line has a product name, the list window is
                // searched by name with false. Otherwise it is searched by m_result with true. A
                // false return from the window closes the editor and keeps focus on the cell when
                // Enter was used.
                if (row["pname"].ToString() != "" && m_modmdeq.m_result == "")
                {
                    if (!LoadRenlevikUdiListWindow(row["pname"].ToString(), false))
                    {
                        dataGrid1.View.HideEditor();
                        if (dataGrid1.IsEnterKeyPressed)
                        {
                            dataGrid1.StayCurrentCell(e);
                        }
                        return;
                    }
                }
                else if(!LoadRenlevikUdiListWindow(m_modmdeq.m_result, true))
                {
                    dataGrid1.View.HideEditor();
                    if (dataGrid1.IsEnterKeyPressed)
                    {
                        dataGrid1.StayCurrentCell(e);
                    }
                    return;
                }

                if (!string.IsNullOrEmpty(Udi))
                {
                    val = Udi;
                }
            }
        }

        /// <summary>
        /// Returns whether the line's UDI may still be changed. Sale mode always passes. In
        /// purchase mode, only the first udi_stock row with in_type 1 linked to this line's
        /// midx/seq is checked.
        /// </summary>
        private bool checkInputUDI(DataRow dtRow)
        {
            string selectComure = string.Empty;

            if (m_bizMode == BizMode.SALE)
                return true;

            // A line with an empty midx or seq has no stored stock to check, so it passes.
            if (m_bizMode == BizMode.BUY && !string.IsNullOrEmpty(dtRow["midx"].ToString()) && !string.IsNullOrEmpty(dtRow["seq"].ToString()))
            {
                selectComure = string.Empty;
                selectComure = string.Format("SELECT u.cur_qty_created, f_qty, c_qty FROM udi_stock AS u WHERE u.in_type = 1 AND u.link_key_mast = {0} AND u.link_key_det = {1}",
                                            dtRow["midx"],
                                            dtRow["seq"]);
                System.Data.DataTable selectedTable = GVar.Db.GetDataTable(selectComure, true);
                if (selectedTable.Rows.Count > 0)
                {
                    // The edit is refused when cur_qty_created is "1" or when f_qty and c_qty
                    // differ as text. For example, f_qty 10 and c_qty 7 means part of the stock
                    // has gone out, so the edit is refused.
                    if (selectedTable.Rows[0]["cur_qty_created"].ToString().Equals("1") 
                        || !selectedTable.Rows[0]["f_qty"].ToString().Equals(selectedTable.Rows[0]["c_qty"].ToString()))
                    {
                        MessageBox.Show("해당 매입 내역의 의료기기가 출고되어 수정할 수 없습니다.");
                        dataGrid1.View.HideEditor();
                        return false;
                    }
                }
            }

            return true;
        }

        #region 소비기한
        /// <summary>
        /// True only for an outgoing purchase line: the expiration add-on is on, the screen is in
        /// purchase mode, the row's table has expriation_yn, expriation_yn is 1 and qty is below
        /// zero. For example, qty -3 with expriation_yn 1 gives true, while qty 0 gives false.
        /// </summary>
        private bool IsBuyExpOutRow(System.Data.DataRow _row)
        {
            if (!GVar.ConfigDB.AddonExpriation)
                return false;

            if (m_bizMode != BizMode.BUY)
                return false;

            if (_row == null)
                return false;

            if (!_row.Table.Columns.Contains("expriation_yn"))
                return false;

            var qty = GMod.ConvertToDouble(_row["qty"]);
            var expriationYn = GMod.ConvertToInt(_row["expriation_yn"]);
            return qty < 0 && expriationYn == 1;
        }

        /// <summary>
        /// Fills expriation_date_sale for every detail row with a single query over all of the
        /// slip's masters. Each row's batches are then picked out in memory.
        /// </summary>
        private void RefreshSheetExpSaleTotal()
        {
            if (!GVar.ConfigDB.AddonExpriation)
                return;

            string selectComure = string.Empty;
            string strmidx = string.Empty;
            string strVal = string.Empty;
            string strdata = string.Empty;
            int i = 0;

            // Collects the distinct midx values into a comma list such as "12,15".
            foreach (System.Data.DataRow dr in m_dtTableDet.Rows)
            {
                if (strmidx == "")
                    strmidx = dr["midx"].ToString();
                else
                {
                    // Both sides are wrapped in commas so that only whole values match. For
                    // example, with strmidx "12", the test for midx 1 looks for ",1," in ",12,"
                    // and finds nothing, so 1 is appended.
                    if (!("," + strmidx + ",").Contains("," + dr["midx"].ToString() + ","))
                        strmidx = strmidx + "," + dr["midx"].ToString();
                }
            }

            if (strmidx == "")
                return;

            if (m_bizMode == BizMode.BUY)
                selectComure = "SELECT * FROM buy_d_expriation AS a";
            else
                selectComure = "SELECT * FROM sale_d_expriation AS a";

            selectComure += " WHERE";
            // The IN list is built directly from the row values. A row with an empty midx would
            // leave an empty entry in the list.
            selectComure = selectComure + " a.midx in (" + strmidx + ")";
            selectComure += " ORDER BY a.midx, a.seq, a.expriation_date, a.expriation_seq";

            var dataEx = GVar.Db.GetDataTable(selectComure);
            if (dataEx == null)
                return;

            if (dataEx.Rows.Count == 0)
                return;

            foreach (System.Data.DataRow dr in m_dtTableDet.Rows)
            {
                // midx and seq go through int.Parse to form a numeric filter. A non-numeric value
                // throws here. Matches are ordered by date, then by batch number.
                var dr_sel = dataEx.Select(" midx = " + int.Parse(dr["midx"].ToString()).ToString() + " AND seq = " + int.Parse(dr["seq"].ToString()).ToString(), "expriation_date, expriation_seq");
                strdata = string.Empty;
                if (dr_sel.Length != 0)
                {
                    for (i = 0; i < dr_sel.Length; i++)
                    {
                        strVal = string.Empty;
                        // Each batch becomes "yyyy-MM-dd[qty]". The quantity has thousands
                        // separators and up to four decimals, so 1234.56789 shows as "1,234.5679"
                        // and 3 shows as "3".
                        strVal = Convert.ToDateTime(dr_sel[i]["expriation_date"].ToString()).ToString("yyyy-MM-dd") + "[" + string.Format("{0:#,##0.####}", dr_sel[i]["qty"]) + "]";
                        if (strdata == "")
                            strdata = strVal;
                        else
                            strdata = strdata + "," + strVal;
                    }
                }

                // Rows without batches keep whatever text they already had. Unlike the single-row
                // refresh, no placeholder is written.
                if (strdata != "")
                {
                    dr["expriation_date_sale"] = strdata;
                    dr.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Refreshes one row's batch text. In purchase mode the grid row is also redrawn, using the
        /// table index as the list index. A row not in m_dtTableDet gives -1 and is skipped.
        /// </summary>
        private void RefreshSheetExpSaleRow(DataRow _nRow)
        {
            RefreshSheetExpSaleRowCore(_nRow);

            if (m_bizMode == BizMode.BUY)
            {
                var rowIndex = m_dtTableDet.Rows.IndexOf(_nRow);
                if (rowIndex >= 0)
                    dataGrid1.RefreshRow(dataGrid1.GetRowHandleByListIndex(rowIndex));
            }
        }

        /// <summary>
        /// Writes one row's batch text. Sale-mode return lines read expriation_stock rows with
        /// in_type 4 linked by link_key_mast/det and show f_qty. Every other case reads
        /// buy_d_expriation or sale_d_expriation by midx/seq and shows qty.
        /// </summary>
        private void RefreshSheetExpSaleRowCore(DataRow _nRow)
        {
            if (!GVar.ConfigDB.AddonExpriation)
                return;

            string selectComure = string.Empty;
            string strVal = string.Empty;
            string strRtn = string.Empty;
            string strdata = string.Empty;
            int i = 0;
            // slip_type is read even in purchase mode, so it must convert to sbyte there too.
            SaleType saleType = (SaleType)Convert.ToSByte(_nRow["slip_type"]);

            bool isBuyMode = m_bizMode == BizMode.BUY;
            if (saleType == SaleType.Return && !isBuyMode) //반품
            {
                selectComure = "SELECT * FROM expriation_stock AS a";
                selectComure += " WHERE";
                selectComure += " a.in_type = 4";
                selectComure = selectComure + " AND a.link_key_mast = " + _nRow["midx"].ToString();
                selectComure = selectComure + " AND a.link_key_det = " + _nRow["seq"].ToString();
                selectComure += " ORDER BY a.link_key_mast, a.link_key_det, a.expriation_date";
            }
            else //매입 or 매출
            {
                if (isBuyMode)
                    selectComure = "SELECT * FROM buy_d_expriation AS a";
                else
                    selectComure = "SELECT * FROM sale_d_expriation AS a";

                selectComure += " WHERE";
                selectComure = selectComure + " a.midx = " + _nRow["midx"].ToString();
                selectComure = selectComure + " AND a.seq = " + _nRow["seq"].ToString();
                selectComure += " ORDER BY a.midx, a.seq, a.expriation_date, a.expriation_seq";
            }

            var dataEx = GVar.Db.GetDataTable(selectComure);
            // A failed or empty query writes the "등록/보기" placeholder, so the cell always offers a
            // way to open the dialog.
            if (dataEx == null)
            {
                _nRow["expriation_date_sale"] = "등록/보기";
                _nRow.AcceptChanges();
                return;
            }

            if (dataEx.Rows.Count == 0) //등록
            {
                _nRow["expriation_date_sale"] = "등록/보기";
                _nRow.AcceptChanges();
                return;
            }

            for (i = 0; i < dataEx.Rows.Count; i++)
            {
                strVal = string.Empty;
                // Return lines show f_qty from expriation_stock, because that is the quantity
                // column read for them. Other lines show qty.
                if (saleType == SaleType.Return && !isBuyMode) //반품
                    strVal = Convert.ToDateTime(dataEx.Rows[i]["expriation_date"].ToString()).ToString("yyyy-MM-dd") + "[" + string.Format("{0:#,##0.####}", dataEx.Rows[i]["f_qty"]) + "]";
                else
                    strVal = Convert.ToDateTime(dataEx.Rows[i]["expriation_date"].ToString()).ToString("yyyy-MM-dd") + "[" + string.Format("{0:#,##0.####}", dataEx.Rows[i]["qty"]) + "]";

                if (strRtn == "")
                    strRtn = strVal;
                else
                    strRtn = strRtn + "," + strVal;
            }

            if (strRtn != "")
            {
                // The return prefix marks these batches as items taken back in, matching
                // RefreshSheetExpSaleReturnTotal.
                if (saleType == SaleType.Return && !isBuyMode) //반품
                    _nRow["expriation_date_sale"] = "[반입]:" + strRtn;
                else
                    _nRow["expriation_date_sale"] = strRtn;

                _nRow.AcceptChanges();
            }
            else
            {
                _nRow["expriation_date_sale"] = "등록/보기";
                _nRow.AcceptChanges();
            }
        }

        private void ButtonEditSettings_ExpriationButtonClick(object sender, RoutedEventArgs e)
        {
            // The dialog call is queued on the dispatcher, so it opens after the button's click
            // handling has returned.
            this.Dispatcher.BeginInvoke(new Action(ExpriationButtonClick));
        }

        /// <summary>
        /// For outgoing purchase lines, the expiration-date column shows the expriation_date_sale
        /// summary instead of its own value. All other cells and rows keep their default text.
        /// </summary>
        private void dataGrid1_CustomColumnDisplayText(object sender, DevExpress.Xpf.Grid.CustomColumnDisplayTextEventArgs e)
        {
            if (e.Column != col_expriation_date)
                return;

            var drView = e.Row as System.Data.DataRowView;
            if (drView == null)
                return;

            if (!IsBuyExpOutRow(drView.Row))
                return;

            if (!drView.Row.Table.Columns.Contains("expriation_date_sale"))
                return;

            e.DisplayText = drView.Row["expriation_date_sale"].ToString();
            // Prevents the grid from replacing the text with its null text when the underlying
            // cell value is empty.
            e.ShowAsNullText = false;
        }

        /// <summary>
        /// Lets a plain click on the expiration cell of an outgoing purchase line open the batch
        /// dialog, as the button does in other cases.
        /// </summary>
        private void tableView1_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!GVar.ConfigDB.AddonExpriation)
                return;

            if (m_bizMode != BizMode.BUY)
                return;

            var hitInfo = tableView1.CalcHitInfo(e.OriginalSource as DependencyObject);
            // Negative row handles, which the grid uses for non-data rows, and clicks outside the
            // expiration cell are ignored.
            if (hitInfo == null || !hitInfo.InRowCell || hitInfo.Column != col_expriation_date || hitInfo.RowHandle < 0)
                return;

            var drView = dataGrid1.GetRow(hitInfo.RowHandle) as System.Data.DataRowView;
            if (drView == null || !IsBuyExpOutRow(drView.Row))
                return;

            this.Dispatcher.BeginInvoke(new Action(ExpriationButtonClick));
        }

        /// <summary>
        /// In purchase mode, m_bExpOutOpening stops a second queued call from opening another
        /// dialog while one is open, because both the button and the cell click can queue this
        /// method. The finally block clears the flag even if the dialog throws.
        /// </summary>
        private void ExpriationButtonClick()
        {
            if (m_bizMode != BizMode.BUY)
            {
                ExpriationButtonClickCore();
                return;
            }

            if (m_bExpOutOpening)
                return;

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

        private void ExpriationButtonClickCore()
        {
            // Works on the focused row. A null row view or a non-numeric seq or midx would throw
            // here.
            int nSelRow = tableView1.FocusedRowHandle;
            DataRow nRow = (dataGrid1.GetRow(nSelRow) as DataRowView).Row;

            bool isReturn = false;
            if (Convert.ToSByte(nRow["slip_type"]) == (sbyte)SaleType.Return)
                isReturn = true;

            // Purchase lines are never handled as returns in this dialog.
            if (m_bizMode == BizMode.BUY)
                isReturn = false;

            int nMidx = 0, nSeq = 0;
            nSeq = int.Parse(nRow["seq"].ToString());
            // seq 0 or below means the line has not been saved yet, so there is nothing to attach
            // batches to.
            if (nSeq <= 0)
            {
                MessageBox.Show("상품을 먼저 입력하여 주십시오.", "확인");
                return;
            }
            nMidx = int.Parse(nRow["midx"].ToString());

            ExpriationOutWindow dialogWin;
            if (m_bizMode == BizMode.BUY)
            {
                // Purchase lines open the dialog with the BUY in-type. Sale lines use SALE and
                // pass the return flag.
                dialogWin = new ExpriationOutWindow((int)ExpriationStockTable.InType.BUY, nMidx, nSeq);
            }
            else
            {
                dialogWin = new ExpriationOutWindow((int)ExpriationStockTable.InType.SALE, nMidx, nSeq, isReturn);
            }

            dialogWin.Owner = this.Owner;

            string errMsg;
            // For a return line, the dialog is told whether its return quantity may be changed,
            // based on the existing RETURN stock for this midx/seq.
            if (isReturn)
                dialogWin.EnabledReturnQtyChanged = ExpriationStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, (int)ExpriationStockTable.InType.RETURN, out errMsg, nMidx, nSeq);

            var dialogRslt = dialogWin.ShowDialog();
            if (dialogRslt == true)
            {
                // When the return quantity changed, a detached copy of the row is validated with
                // the new qty first, so an invalid quantity leaves the real row and the stored
                // batches untouched.
                if (isReturn && dialogWin.IsChanged)
                {
                    double qty = dialogWin.ProductReturnQty;

                    System.Data.DataTable tempDt = nRow.Table.Clone();
                    tempDt.ImportRow(nRow);
                    tempDt.Rows[0]["qty"] = qty;

                    if (m_dbDet.IsValidInputBase(SaveMode.EDIT, tempDt.Rows[0]))
                    {
                        // Existing return batches are deleted before the quantity is written. If
                        // the grid then shows the new qty, the dialog's new batches are inserted.
                        // If it does not, for example because the cell still reads 8 after 5 was
                        // set, the backed-up batches are inserted again.
                        ExpriationStockTable.DBDeleteReturn(GVar.Db, nMidx.ToString(), nSeq.ToString());
                        dataGrid1.SetCellValue(nSelRow, dataGrid1.Columns["qty"], qty);

                        if (qty == GMod.ConvertToDouble(dataGrid1.GetCellValue(nSelRow, dataGrid1.Columns["qty"])))
                        {
                            if (dialogWin.NewReturnTable != null)
                            {
                                foreach (DataRow dr in dialogWin.NewReturnTable.Rows)
                                    ExpriationStockTable.DBInsert(GVar.Db, (int)ExpriationStockTable.InType.RETURN, nRow, dr);
                            }
                        }
                        else
                        {
                            if (dialogWin.BackupReturnTable != null)
                            {
                                foreach (DataRow dr in dialogWin.BackupReturnTable.Rows)
                                    ExpriationStockTable.DBInsert(GVar.Db, (int)ExpriationStockTable.InType.RETURN, nRow, dr);
                            }
                        }
                    }
                    else
                    {
                        MjLib.MsgBox.ShowError(m_dbDet.LastInvalidErrMessage, "");
                    }
                }

                // Any confirmed dialog, not only a return change, refreshes the row's batch text.
                RefreshSheetExpSaleRow(nRow);
            }

            // Whatever the dialog result, when the expiration column is a tab stop and the line
            // has a product, focus moves to the next cell as if Enter were pressed.
            if (GVar.ConfigDB.AddonExpriation && IsTabStopColumn("expriation_date_sale"))
            {
                if (dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "pname").ToString() != "")
                {
                    dataGrid1.IsEnterKeyPressed = true;
                    tableView1.MoveNextCell();
                }
            }
        }

        /// <summary>
        /// Removes from the grid selection the expiration-tracked lines that this bulk function
        /// must skip. It shows one message describing the kind of lines removed.
        /// </summary>
        private void ExpriationExemptionT()
        {
            bool isY = false;
            string errMsg = string.Empty;
            string strL = string.Empty;

            bool retturnYn = false;
            bool buyOutInYn = false;
            bool buyOutYn = false;

            if (!GVar.ConfigDB.AddonExpriation)
                return;

            // Every mode other than sale takes this branch. Only lines with expriation_yn 1 are
            // considered.
            if (m_bizMode != BizMode.SALE) //매입
            {
                foreach (var nSelRow in dataGrid1.GetSelectedRowHandles())
                {
                    var drView = dataGrid1.GetRow(nSelRow) as DataRowView;
                    if (Convert.ToSByte(drView.Row["expriation_yn"]) != 1)
                        continue;

                    // A line with an expriation_midx counts as linked incoming stock. A line
                    // without one counts as outgoing when it is an outgoing purchase row that
                    // DBCheckBuyFunctionYn refuses.
                    bool outInYn = drView.Row["expriation_midx"].ToString() != "";
                    bool outYn = !outInYn
                        && IsBuyExpOutRow(drView.Row)
                        && !ExpriationStockTable.DBCheckBuyFunctionYn(
                            GVar.Db,
                            out errMsg,
                            drView.Row["midx"].ToString(),
                            drView.Row["seq"].ToString());

                    if (outInYn || outYn)
                    {
                        isY = true;
                        if (outInYn)
                            buyOutInYn = true;
                        else
                            buyOutYn = true;

                        // Row handles are collected as a comma list and unselected after both
                        // loops have finished.
                        if (strL == "")
                            strL = nSelRow.ToString();
                        else
                            strL = strL + "," + nSelRow.ToString();
                    }
                }
            }
            else //매출
            {
                foreach (var nSelRow in dataGrid1.GetSelectedRowHandles())
                {
                    var drView = (System.Data.DataRowView) dataGrid1.GetRow(nSelRow);
                    DataRow nRow = drView.Row;

                    SaleType saleType = (SaleType)Convert.ToSByte(drView.Row["slip_type"]);

                    int val = 0;
                    // Set items (set_yn other than 0) are always treated as expiration-tracked.
                    // Other lines use their own expriation_yn.
                    if (int.Parse(drView["set_yn"].ToString()) == 0)
                        val = Convert.ToSByte(nRow["expriation_yn"]);
                    else
                        val = 1;

                    if (val == 1)
                    {
                        if (saleType == SaleType.Return)
                        {
                            // retturnYn is set for any tracked return line in the selection, even
                            // one that is not refused. This decides which message is shown below.
                            retturnYn = true;

                            //반입 대상
                            if (!ExpriationStockTable.DBCheckSaleReturnFunctionYn(GVar.Db, out errMsg, nRow["midx"].ToString(), nRow["seq"].ToString()))
                            {
                                isY = true;
                                if (strL == "")
                                    strL = nSelRow.ToString();
                                else
                                    strL = strL + "," + nSelRow.ToString();
                            }
                        }
                        else
                        {
                            //출고 대상
                            if (!ExpriationStockTable.DBCheckSaleFunctionYn(GVar.Db, out errMsg, nRow["midx"].ToString(), nRow["seq"].ToString()))
                            {
                                isY = true;
                                if (strL == "")
                                    strL = nSelRow.ToString();
                                else
                                    strL = strL + "," + nSelRow.ToString();
                            }
                        }
                    }
                }
            }

            if (isY)
            {
                if (m_bizMode == BizMode.SALE) //매출
                {
                    if (retturnYn)
                        MessageBox.Show("[소비기한제품] 반품입고내역은 해당기능에서 제외됩니다.", "확인");
                    else
                        MessageBox.Show("[소비기한제품] 출고내역은 해당기능에서 제외됩니다.", "확인");
                }
                else //매입
                {
                    // Both flags are plain bools, so & gives the same result as &&. Lines of both
                    // kinds give the combined message.
                    if (buyOutInYn & buyOutYn)
                        MessageBox.Show("[소비기한제품] 입고/출고내역은 해당기능에서 제외됩니다.", "확인");
                    else if (buyOutYn)
                        MessageBox.Show("[소비기한제품] 출고내역은 해당기능에서 제외됩니다.", "확인");
                    else
                        MessageBox.Show("[소비기한제품] 입고내역은 해당기능에서 제외됩니다.", "확인");
                }

                if (strL != "")
                {
                    string[] strLs = strL.Split(',');
                    for (int i = 0; i < strLs.Length; i++)
                    {
                        dataGrid1.UnselectItem(int.Parse(strLs[i]));
                    }
                }
            }
        }

        /// <summary>
        /// Fills expriation_date_sale for return lines from expriation_stock rows with in_type 4,
        /// with one query across all return masters. It uses the same comma-list de-duplication as
        /// RefreshSheetExpSaleTotal.
        /// </summary>
        private void RefreshSheetExpSaleReturnTotal()
        {
            if (!GVar.ConfigDB.AddonExpriation)
                return;

            string selectComure = string.Empty;
            string strmidx = string.Empty;
            string strVal = string.Empty;
            string strdata = string.Empty;
            int i = 0;

            foreach (System.Data.DataRow dr in m_dtTableDet.Rows)
            {
                if (Convert.ToSByte(dr["slip_type"]) == (sbyte)SaleType.Return)
                {
                    if (strmidx == "")
                        strmidx = dr["midx"].ToString();
                    else
                    {
                        if (!("," + strmidx + ",").Contains("," + dr["midx"].ToString() + ","))
                            strmidx = strmidx + "," + dr["midx"].ToString();
                    }
                }
            }

            if (strmidx == "")
                return;

            selectComure = "SELECT * FROM expriation_stock AS a";
            selectComure += " WHERE";
            selectComure += " a.in_type = 4";
            selectComure = selectComure + " AND a.link_key_mast in (" + strmidx + ")";
            selectComure += " ORDER BY a.link_key_mast, a.link_key_det, a.expriation_date";

            var dataEx = GVar.Db.GetDataTable(selectComure);
            if (dataEx == null)
                return;

            if (dataEx.Rows.Count == 0)
                return;

            foreach (System.Data.DataRow dr in m_dtTableDet.Rows)
            {
                // The keys are compared as quoted literals. The second loop covers every detail
                // row, but only rows with matching stock entries receive text.
                var dr_sel = dataEx.Select("" + " link_key_mast = '" + dr["midx"].ToString() + "' AND link_key_det = '" + dr["seq"].ToString() + "'", "expriation_date");
                strdata = string.Empty;
                if (dr_sel.Length != 0)
                {
                    for (i = 0; i < dr_sel.Length; i++)
                    {
                        strVal = string.Empty;
                        // Shows f_qty in the same "yyyy-MM-dd[qty]" form, and the result gets the
                        // "[반입]:" prefix.
                        strVal = Convert.ToDateTime(dr_sel[i]["expriation_date"].ToString()).ToString("yyyy-MM-dd") + "[" + string.Format("{0:#,##0.####}", dr_sel[i]["f_qty"]) + "]";
                        if (strdata == "")
                            strdata = strVal;
                        else
                            strdata = strdata + "," + strVal;
                    }
                }

                if (strdata != "")
                {
                    dr["expriation_date_sale"] = "[반입]:" + strdata;
                    dr.AcceptChanges();
                }
            }
        }

        #endregion

        private void btnSortUpdate_Click(object sender, RoutedEventArgs e)
        {
            // The sort update runs only when m_bAldarixYn is set.
            if (m_bAldarixYn)
                DetailsUpdateChange();
        }

        /// <summary>
        /// Applies DetUpdateUp to each selected line after validation and a confirmation prompt,
        /// then reloads the sheet when at least one line was updated.
        /// </summary>
        private void DetailsUpdateChange()
        {
            int cnt = 0;
            string strGubun = "정렬변경";

            if (!IsValidSelectedEdit(strGubun))
                return;

            // A null result from GetMidxsSelectedRows aborts before the prompt is shown.
            int[] rowIdxs = GetMidxsSelectedRows();
            if (rowIdxs == null)
                return;

            bool isSelAll;

            if (rowIdxs.Length == 1)
                isSelAll = (GetSelectedItemsCount(rowIdxs[0]) == GetSeqCount(rowIdxs[0]));
            else
                isSelAll = false;

            // The prompt is formatted with the action name and the number of selected items.
            // Answering No stops before any update.
            if (MjLib.MsgBox.ShowYesNo(string.Format(J3Main.Properties.Resources.Str04311, strGubun, dataGrid1.SelectedItems.Count), strGubun, true) == System.Windows.MessageBoxResult.No)
                return;

            foreach (System.Data.DataRowView dr in dataGrid1.SelectedItems)
            {
                if (m_dbDet.DetUpdateUp(dr.Row))
                    cnt = cnt + 1;

            }
            // Each successful DetUpdateUp adds one to cnt. The sheet reloads at m_iLastRefreshMidx
            // only when something changed and there is more than one detail row.
            if (cnt > 0)
            {
                if (m_dtTableDet != null && m_dtTableDet.Rows.Count > 1)
                    RefreshSheet(m_iLastRefreshMidx, -1, -1, false);
            }
        }

        //동물용 출고
        private void AnimalOutWindowButton()
        {
            // Opens AnimalOutWindow for the focused line with the SALE in-type. Unlike the
            // expiration dialog, the return flag comes from slip_type in every mode, and seq must
            // be above zero. A confirmed dialog refreshes the row through RefreshSheetAniSaleRow.
            int nSelRow = tableView1.FocusedRowHandle;
            DataRow nRow = (dataGrid1.GetRow(nSelRow) as System.Data.DataRowView).Row;

            bool isReturn = false;
            if (Convert.ToSByte(nRow["slip_type"]) == (sbyte)SaleType.Return)
                isReturn = true;

            int nMidx = 0, nSeq = 0;
            nSeq = int.Parse(nRow["seq"].ToString());
            if (nSeq <= 0)
            {
                MessageBox.Show("상품을 먼저 입력하여 주십시오.", "확인");
                return;
            }
            nMidx = int.Parse(nRow["midx"].ToString());
            AnimalOutWindow dialogWin = new AnimalOutWindow((int)ExpriationStockTable.InType.SALE, nMidx, nSeq, isReturn);

            dialogWin.Owner = this.Owner;
            var dialogRslt = dialogWin.ShowDialog();
            if (dialogRslt == true)
            {
                RefreshSheetAniSaleRow(nRow);
            }
        }
    }

}
