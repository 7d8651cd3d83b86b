/*
 * Handles the serial, pallet, stock and price side tasks of a slip-entry screen. Its detail lines
 * live in m_dtTableDet and are shown in dataGrid1, and the slip header is m_dtRowMst. Dialogs are
 * opened for a focused or edited detail row, and their results are written back into that row and
 * committed with AcceptChanges, so the written values do not count as pending edits. m_bizMode
 * picks between the buy and sale paths: which serial window opens, which pallet table is read, and
 * whether percent prices are written to sale_d. A second grid, dataGrid_Sum, mirrors the main
 * grid's columns and holds one row of totals over the selected lines.
 */
namespace J3Main
{
    public partial class SaleSaveUC : J3Main.MdiChildCommon
    {
        /// <summary>
        /// Rebuilds dataGrid_Sum as a one-row footer that matches dataGrid1 column for column and
        /// shows the totals of the selected lines. The column layout is copied again on each call,
        /// so the footer follows any reordering, hiding or resizing done in the main grid before
        /// the call.
        /// </summary>
        private void SetFloorGrid()
        {
            int column_add_count = 0;
            // The sum grid is unbound and its conditional formats are cleared before its columns
            // are dropped, so no binding or format from the previous build is left on the new
            // columns.
            this.dataGrid_Sum.ItemsSource = null;
            this.dataview_Sum.FormatConditions.Clear();
            this.dataGrid_Sum.Columns.Clear();
            // BeginUpdate and EndUpdate wrap the column additions so the grid handles them as one
            // batch.
            this.dataGrid_Sum.Columns.BeginUpdate();
            for (column_add_count = 0; (column_add_count < this.dataGrid1.Columns.Count); column_add_count++)
            {
                DevExpress.Xpf.Grid.GridColumn column = new DevExpress.Xpf.Grid.GridColumn();
                column.Header = this.dataGrid1.Columns[column_add_count].Header;
                column.HorizontalHeaderContentAlignment = this.dataGrid1.Columns[column_add_count].HorizontalHeaderContentAlignment;
                column.FieldName = this.dataGrid1.Columns[column_add_count].FieldName;
                // The _Sum suffix keeps these column names distinct from those of dataGrid1.
                column.Name = (this.dataGrid1.Columns[column_add_count].Name + "_Sum");
                column.VisibleIndex = this.dataGrid1.Columns[column_add_count].VisibleIndex;
                column.Visible = this.dataGrid1.Columns[column_add_count].Visible;
                column.ShowInColumnChooser = this.dataGrid1.Columns[column_add_count].ShowInColumnChooser;
                column.CellStyle = this.dataGrid1.Columns[column_add_count].CellStyle;
                // ActualWidth, the rendered width, is copied so each sum column sits under its
                // main-grid column even when that column was sized automatically.
                column.Width = this.dataGrid1.Columns[column_add_count].ActualWidth;
                this.dataGrid_Sum.Columns.Add(column);
            }
            this.dataGrid_Sum.Columns.EndUpdate();
            // The three count columns get no decimals, qty follows the configured quantity
            // precision, and the four money columns follow the amount precision.
            this.dataGrid_Sum.SetColumnTypeNumber("box_qty", 0, false, false, true, false);
            this.dataGrid_Sum.SetColumnTypeNumber("bowl_qty", 0, false, false, true, false);
            this.dataGrid_Sum.SetColumnTypeNumber("pce_qty", 0, false, false, true, false);
            this.dataGrid_Sum.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            this.dataGrid_Sum.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            this.dataGrid_Sum.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            this.dataGrid_Sum.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            this.dataGrid_Sum.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            // The columns have already been rebuilt at this point, so an empty footer still shows
            // the main grid's layout.
            if ((this.m_dtTableDet == null))
            {
                this.dataGrid_Sum.ItemsSource = null;
                return;
            }
            // Clone copies only the schema, so the footer row accepts the same columns and types
            // as a detail line. seq 0 is the same value used elsewhere for lines without a
            // product.
            System.Data.DataTable dt_sum = this.m_dtTableDet.Clone();
            dt_sum.Clear();
            double box_qty = 0;
            double bowl_qty = 0;
            double pce_qty = 0;
            double qty = 0;
            double sup_amt = 0;
            double vat = 0;
            double dc = 0;
            double tot_amt = 0;
            System.Data.DataRow dr;
            dr = dt_sum.NewRow();
            dr["seq"] = 0;
            dr["pname"] = "선택합계";
            // Only the rows selected in dataGrid1 are summed, so with nothing selected the footer
            // shows zeros. Each cast requires the selected items to be DataRowView objects.
            System.Collections.IList items = this.dataGrid1.SelectedItems;
            foreach (System.Data.DataRowView rowview in items) {
                // A DBNull cell converts to an empty string and is skipped, so blanks count as
                // zero. Example: selected qty values of 2, 3.5 and DBNull give a qty of 5.5.
                if ((rowview.Row["box_qty"].ToString() != "")) {
                    box_qty = (box_qty + double.Parse(rowview.Row["box_qty"].ToString()));
                }
                if ((rowview.Row["bowl_qty"].ToString() != "")) {
                    bowl_qty = (bowl_qty + double.Parse(rowview.Row["bowl_qty"].ToString()));
                }
                if ((rowview.Row["pce_qty"].ToString() != "")) {
                    pce_qty = (pce_qty + double.Parse(rowview.Row["pce_qty"].ToString()));
                }
                if ((rowview.Row["qty"].ToString() != "")) {
                    qty = (qty + double.Parse(rowview.Row["qty"].ToString()));
                }
                if ((rowview.Row["sup_amt"].ToString() != "")) {
                    sup_amt = (sup_amt + double.Parse(rowview.Row["sup_amt"].ToString()));
                }
                if ((rowview.Row["vat"].ToString() != "")) {
                    vat = (vat + double.Parse(rowview.Row["vat"].ToString()));
                }
                if ((rowview.Row["dc"].ToString() != "")) {
                    dc = (dc + double.Parse(rowview.Row["dc"].ToString()));
                }
                if ((rowview.Row["tot_amt"].ToString() != "")) {
                    tot_amt = (tot_amt + double.Parse(rowview.Row["tot_amt"].ToString()));
                }
            }
            dr["box_qty"] = box_qty;
            dr["bowl_qty"] = bowl_qty;
            dr["pce_qty"] = pce_qty;
            dr["qty"] = qty;
            dr["sup_amt"] = sup_amt;
            dr["vat"] = vat;
            dr["dc"] = dc;
            dr["tot_amt"] = tot_amt;
            dt_sum.Rows.Add(dr);
            this.dataGrid_Sum.ItemsSource = dt_sum;
        }

        /// <summary>
        /// Opens the serial entry window for a detail row whose product uses serial numbers. It
        /// then stores a summary of the chosen serials in the row and writes the quantity confirmed
        /// by the window back into the qty cell. BUY mode uses the input windows and every other
        /// mode uses the output window. Cancelling rolls the row back through RowRejectChanges.
        /// </summary>
        private void UpdateSerial(System.Data.DataRow dtRow, string _fieldName = "", int type = 0, double qty_old = 0, double qty_new = 0, bool continu = true, string _inputText = "")
        {
            bool checkQty = false;
            double total = 0;
            // These two flags are cleared on every call, so they describe only the latest call.
            // mIsNotUpdateSerial and m_isChangeSerial are set in this method but never cleared in
            // it.
            this.mIsNewSerial = false;
            this.mIsUpdateQty = false;
            // CheckUseSerial is consulted only for type 0. For any other type, checkQty stays
            // false and the method ends after clearing the flags.
            if ((type == 0))
            {
                checkQty = J3Main.SerialAndDate.Utill.CheckUseSerial(((int)(dtRow["pcode"])));
            }
            if ((checkQty == true))
            {
                bool? dialogResult = false;
                if ((this.m_bizMode == J3Main.BizMode.BUY))
                {
                    dialogResult = false;
                    System.Collections.Generic.List<string> listGetSerial = new System.Collections.Generic.List<string>();
                    if ((type == 0))
                    {
                        // An empty serialno means no serials have been recorded for this line yet,
                        // and that fact is kept in mIsNewSerial.
                        if (string.IsNullOrEmpty(dtRow["serialno"].ToString()))
                        {
                            this.mIsNewSerial = true;
                        }
                        J3Main.SerialAndDate.InputSerialWindow window = new J3Main.SerialAndDate.InputSerialWindow();
                        window.pcode = ((int)(dtRow["pcode"]));
                        window.scode = GMod.ConvertToInt(dtRow["scode"].ToString());
                        window.qty = ((double)(dtRow["qty"]));
                        window.Owner = this.Owner;
                        window.slip_type = J3Main.SerialAndDate.SlipType.Buy;
                        window.slipseq = ((int)(dtRow["seq"]));
                        window.slipmidx = ((int)(dtRow["midx"]));
                        window.type = type;
                        window.pname = dtRow["pname"].ToString();
                        window.pnorm = dtRow["pnorm"].ToString();
                        // When the quantity was lowered, the window opens in Delete mode for the
                        // difference. Example: qty_old 5 and qty_new 3 set window.qty to 2 and
                        // mSelectCount to 3.
                        if ((qty_old > qty_new))
                        {
                            window.qty = (qty_old - qty_new);
                            window.mode = J3Main.SerialAndDate.InputSerialWindow.WindowMode.Delete;
                            window.mSelectCount = qty_new;
                        }
                        dialogResult = window.ShowDialog();
                        if ((dialogResult == true))
                        {
                            listGetSerial = window.m_ListSerial;
                            total = window.qty;
                            // mIsUpdateQty is raised when the window confirmed a quantity that
                            // differs from the one in the row.
                            if ((total != ((double)(dtRow["qty"]))))
                            {
                                this.mIsUpdateQty = true;
                            }
                        }
                        else
                        {
                            // A cancelled buy-side serial window sets mIsNotUpdateSerial.
                            this.mIsNotUpdateSerial = true;
                        }
                    }
                    else
                    {
                        J3Main.SerialAndDate.InputExpirationDateWindow window = new J3Main.SerialAndDate.InputExpirationDateWindow();
                        window.pcode = ((int)(dtRow["pcode"]));
                        window.scode = GMod.ConvertToInt(dtRow["scode"].ToString());
                        window.qty = ((double)(dtRow["qty"]));
                        window.Owner = this.Owner;
                        window.slip_type = J3Main.SerialAndDate.SlipType.Buy;
                        window.slipseq = ((int)(dtRow["seq"]));
                        window.slipmidx = ((int)(dtRow["midx"]));
                        window.type = type;
                        dialogResult = window.ShowDialog();
                        if ((dialogResult == true))
                        {
                            listGetSerial = window.m_ListSerial;
                            total = window.qty;
                        }
                    }
                    // The summary text is built from the distinct serials. A single distinct value
                    // is stored as it is; otherwise the first value is followed by a count of the
                    // remaining entries.
                    if ((dialogResult == true))
                    {
                        System.Collections.Generic.List<string> msgSplit = new System.Collections.Generic.List<string>();
                        for (int i = 0; (i < listGetSerial.Count); i = (i + 1))
                        {
                            if (string.IsNullOrEmpty(msgSplit.Find(((System.Predicate<string>)(t => t.Equals(listGetSerial[i]))))))
                            {
                                msgSplit.Add(listGetSerial[i]);
                            }
                        }
                        // Example: serials A, B, C give "A 외 2 건", and A, A give just "A". The
                        // count comes from listGetSerial rather than msgSplit, so A, A, B also
                        // gives "A 외 2 건".
                        if ((msgSplit.Count == 1))
                        {
                            this.m_getSerialNo = string.Format("{0}", msgSplit[0]);
                        }
                        else
                        {
                            this.m_getSerialNo = string.Format("{0} 외 {1} 건", msgSplit[0], (listGetSerial.Count - 1));
                        }
                        if ((type == 1))
                        {
                            dtRow["expiration_date"] = this.m_getSerialNo;
                        }
                        else
                        {
                            dtRow["serialno"] = this.m_getSerialNo;
                        }
                        // serial_qnt holds the raw number of returned entries, with duplicates
                        // included.
                        dtRow["serial_qnt"] = listGetSerial.Count;
                        // The row is committed before the quantity is written, so the serial text
                        // and count are not left as pending edits.
                        dtRow.EndEdit();
                        dtRow.AcceptChanges();
                        // The comparison uses the row's qty before the grid write below replaces
                        // it with total.
                        if ((total != double.Parse(dtRow["qty"].ToString())))
                        {
                            this.m_isChangeSerial = true;
                        }
                        // The row's position in the table is turned into its grid row handle, and the
                        // confirmed total is written back into the quantity cell through the grid.
                        int RowIndex = this.dataGrid1.GetRowHandleByListIndex(this.m_dtTableDet.Rows.IndexOf(dtRow));
                        this.dataGrid1.SetCellValue(RowIndex, this.col_qty, total);
                    }
                    else
                    {
                        // On cancel, RowRejectChanges receives the focused row handle rather than
                        // a handle derived from dtRow.
                        RowRejectChanges(dtRow, this.dataGrid1.View.FocusedRowHandle);
                    }
                }
                else
                {
                    dialogResult = false;
                    System.Collections.Generic.List<string> listGetSerial = new System.Collections.Generic.List<string>();
                    if ((type == 0))
                    {
                        // _isLock is true only when the edit came from a field other than serialno
                        // and the row already has serials.
                        bool _isLock = false;
                        if (_fieldName.Equals("serialno"))
                        {
                            _isLock = false;
                        }
                        else if (string.IsNullOrEmpty(dtRow["serialno"].ToString()))
                        {
                            _isLock = false;
                        }
                        else
                        {
                            _isLock = true;
                        }
                        if (string.IsNullOrEmpty(dtRow["serialno"].ToString()))
                        {
                            this.mIsNewSerial = true;
                        }
                        // A lowered quantity on a line that has serials only raises a warning. The
                        // output window still opens with the row's current qty, and nothing is
                        // removed here.
                        if (_isLock && qty_old > qty_new)
                        {
                            System.Windows.MessageBox.Show("기존보다 수량이 적어졌기 때문에 삭제필요");
                        }
                        J3Main.SerialAndDate.OutputSerialWindow window = new J3Main.SerialAndDate.OutputSerialWindow();
                        window.Owner = this.Owner;
                        window.pcode = ((int)(dtRow["pcode"]));
                        window.pname = dtRow["pname"].ToString();
                        window.scode = GMod.ConvertToInt(dtRow["scode"].ToString());
                        // With the multi-office add-on, the office comes from cmbOffice, whose
                        // SelectedValue must hold an int. Otherwise the logged-in user's office is
                        // used.
                        if (GVar.ConfigDB.AddonMarsaYn)
                        {
                            window.ocode = (int)this.cmbOffice.SelectedValue;
                        }
                        else
                        {
                            window.ocode = GVar.LoginUser.OfficeCode;
                        }
                        window.slip_midx = ((int)(dtRow["midx"]));
                        window.slip_seq = ((int)(dtRow["seq"]));
                        window.slip_type = J3Main.SerialAndDate.SlipType.Sale;
                        window.qnt = ((double)(dtRow["qty"]));
                        window.type = type;
                        // The text typed into the cell is passed to the window as its search text.
                        window.search_text = _inputText;
                        dialogResult = window.ShowDialog();
                        if ((dialogResult == true))
                        {
                            listGetSerial = window.listSerial;
                            total = window.qnt;
                        }
                    }
                    else
                    {
                        J3Main.SerialAndDate.OutputSerialWindow window = new J3Main.SerialAndDate.OutputSerialWindow();
                        window.Owner = this.Owner;
                        window.pcode = ((int)(dtRow["pcode"]));
                        window.pname = dtRow["pname"].ToString();
                        window.scode = GMod.ConvertToInt(dtRow["scode"].ToString());
                        if (GVar.ConfigDB.AddonMarsaYn)
                        {
                            window.ocode = (int)this.cmbOffice.SelectedValue;
                        }
                        else
                        {
                            window.ocode = GVar.LoginUser.OfficeCode;
                        }
                        window.slip_midx = ((int)(dtRow["midx"]));
                        window.slip_seq = ((int)(dtRow["seq"]));
                        window.slip_type = J3Main.SerialAndDate.SlipType.Sale;
                        window.qnt = ((double)(dtRow["qty"]));
                        window.type = type;
                        window.search_text = _inputText;
                        dialogResult = window.ShowDialog();
                        if ((dialogResult == true))
                        {
                            listGetSerial = window.listSerial;
                            total = window.qnt;
                        }
                    }
                    // This uses the same summary logic as the buy path, except that serial_qnt is
                    // not updated on sale lines.
                    if ((dialogResult == true))
                    {
                        System.Collections.Generic.List<string> msgSplit = new System.Collections.Generic.List<string>();
                        for (int i = 0; (i < listGetSerial.Count); i = (i + 1))
                        {
                            if (string.IsNullOrEmpty(msgSplit.Find(((System.Predicate<string>)(t => t.Equals(listGetSerial[i]))))))
                            {
                                msgSplit.Add(listGetSerial[i]);
                            }
                        }
                        if ((msgSplit.Count == 1))
                        {
                            this.m_getSerialNo = string.Format("{0}", msgSplit[0]);
                        }
                        else
                        {
                            this.m_getSerialNo = string.Format("{0} 외 {1} 건", msgSplit[0], (listGetSerial.Count - 1));
                        }
                        if ((type == 1))
                        {
                            dtRow["expiration_date"] = this.m_getSerialNo;
                        }
                        else
                        {
                            dtRow["serialno"] = this.m_getSerialNo;
                        }
                        dtRow.EndEdit();
                        dtRow.AcceptChanges();
                        if ((total != double.Parse(dtRow["qty"].ToString())))
                        {
                            this.m_isChangeSerial = true;
                        }
                        // As in the buy path, total replaces the row's qty through the grid cell.
                        int nRowidex = this.dataGrid1.GetRowHandleByListIndex(this.m_dtTableDet.Rows.IndexOf(dtRow));
                        this.dataGrid1.SetCellValue(nRowidex, this.col_qty, total);
                    }
                    else
                    {
                        RowRejectChanges(dtRow, this.dataGrid1.View.FocusedRowHandle);
                    }
                }
            }
            if (GVar.ConfigDB.AddonExpirationDate)
            {
            }
        }

        /// <summary>
        /// Posts PalletButtonClick to the dispatcher queue, so it runs after the button click
        /// handler has returned rather than inside it.
        /// </summary>
        private void ButtonEditSettings_PalletButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new System.Action(this.PalletButtonClick));
        }

        /// <summary>
        /// Opens the pallet in/out window for the focused detail line. When the window closes with
        /// OK, the line's pallet cell is marked.
        /// </summary>
        private void PalletButtonClick()
        {
            int rIndex = this.tableView1.FocusedRowHandle;
            System.Data.DataRow dtRow = (this.dataGrid1.GetRow(rIndex) as System.Data.DataRowView).Row;
            int nMidx = 0;
            int nSeq = 0;
            nSeq = int.Parse(dtRow["seq"].ToString());
            // seq 0 means the line has no product yet, so there is nothing to attach pallets to.
            if ((nSeq == 0))
            {
                System.Windows.MessageBox.Show("상품을 먼저 입력하여 주십시오.", "확인");
                return;
            }
            nMidx = int.Parse(dtRow["midx"].ToString());
            // The window receives the business mode plus the slip and line keys, midx and seq.
            PalletInoutWindow window = new PalletInoutWindow(this.m_bizMode, nMidx, nSeq);
            window.Owner = this.Owner;
            bool? ret = window.ShowDialog();
            // The fixed text in pallet serves only as a marker. Unlike in RefreshSheetPallet, the
            // row is not committed here.
            if ((ret == true))
            {
                dtRow["pallet"] = "수정";
            }
        }

        /// <summary>
        /// Marks each detail line that already has pallet records with the same marker text used by
        /// PalletButtonClick. SALE mode reads pallet_out and other modes read pallet_in, and the
        /// grouping yields one row per slip and line.
        /// </summary>
        private void RefreshSheetPallet()
        {
            string query = string.Empty;
            if ((this.m_bizMode == J3Main.BizMode.SALE))
            {
                query = "SELECT a.midx, a.seq";
                query += " FROM pallet_out AS a";
                query += " GROUP BY a.midx, a.seq";
            }
            else
            {
                query = "SELECT a.midx, a.seq";
                query += " FROM pallet_in AS a";
                query += " GROUP BY a.midx, a.seq";
            }
            System.Data.DataTable dt = GVar.Db.GetDataTable(query, true, false);
            if ((dt == null))
            {
                return;
            }
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                // The query covers all slips, so rows are filtered here against MasterIndex.
                // int.Parse requires midx to be non-empty.
                if ((this.MasterIndex == int.Parse(dr["midx"].ToString())))
                {
                    // Rows.Find looks up by primary key, so this relies on seq being the key of
                    // m_dtTableDet. Lines that are not found are skipped.
                    System.Data.DataRow det_row = this.m_dtTableDet.Rows.Find(dr["seq"]);
                    if ((det_row != null))
                    {
                        det_row["pallet"] = "수정";
                    }
                }
            }
            // AcceptChanges keeps the markers from counting as edits, but it commits every pending
            // change in the detail table, not only these cells.
            this.m_dtTableDet.AcceptChanges();
            dt.Dispose();
        }

        /// <summary>
        /// Fills blqty on every line that has a product, using one GetCp2201BLQty call per line. It
        /// does nothing when the detail table is missing or empty.
        /// </summary>
        private void RefreshSheetBLStock_Cp2201()
        {
            if ((this.m_dtTableDet == null))
            {
                return;
            }
            if ((this.m_dtTableDet.Rows.Count == 0))
            {
                return;
            }
            int ocode = 0; // 본사공유재고 사용여부 : false일 떄만 셋팅
            // When stock sharing is on, ocode stays 0 instead of taking the slip's office.
            if (!GVar.ConfigDB.OptUseStockShare)
            {
                ocode = ((int)(this.m_dtRowMst["ocode"]));
            }
            double basic_qty;
            foreach (System.Data.DataRow row in this.m_dtTableDet.Rows)
            {
                // Lines with seq 0 have no product and keep their current blqty.
                if ((GMod.ConvertToInt(row["seq"]) == 0))
                {
                    continue;
                }
                basic_qty = J3Main.DbObject.StockCurrentTable.GetCp2201BLQty(int.Parse(row["pcode"].ToString()), ocode);
                row["blqty"] = basic_qty;
            }
            // As in RefreshSheetPallet, this commits the whole table.
            this.m_dtTableDet.AcceptChanges();
        }

        /// <summary>
        /// Refreshes blqty for one line, then copies the value to every other line of the same
        /// product. Unlike RefreshSheetBLStock_Cp2201, it passes the slip's office even when stock
        /// sharing is on.
        /// </summary>
        private void RefreshRowBLStock_Cp2201(System.Data.DataRow _dtRow)
        {
            // Nothing is looked up while the column is hidden.
            if ((this.col_blqty.Visible == false))
            {
                return;
            }
            double dBlqty = 0;
            int nPcode = ((int)(_dtRow["pcode"]));
            // A pcode of 1 or less gets DBNull instead of a lookup.
            if (nPcode <= 1)
            {
                _dtRow["blqty"] = System.DBNull.Value;
            }
            else
            {
                dBlqty = J3Main.DbObject.StockCurrentTable.GetCp2201BLQty(nPcode, ((int)(this.m_dtRowMst["ocode"])));
                _dtRow["blqty"] = dBlqty;
            }
            _dtRow.AcceptChanges();
            // The row is committed first, and AutoBLStockLine_Cp2201 then reads blqty back from
            // it.
            this.AutoBLStockLine_Cp2201(_dtRow);
        }

        /// <summary>
        /// Copies one line's blqty into every other line with the same pcode, so all lines of a
        /// product show the same figure.
        /// </summary>
        private void AutoBLStockLine_Cp2201(System.Data.DataRow _dtRow)
        {
            if ((this.m_dtTableDet == null))
            {
                return;
            }

            if ((this.m_dtTableDet.Rows.Count > 0))
            {
                string filter = string.Empty;
                // Example: seq 4 and pcode 1203 give the filter "seq <> 4 and pcode = 1203". Both
                // values are inserted as raw text, so they must be numeric.
                filter = ("seq <> " + _dtRow["seq"].ToString());
                filter = (filter + (" and pcode = " + _dtRow["pcode"].ToString()));
                System.Data.DataRow[] dr_Copy = this.m_dtTableDet.Select(filter);
                if ((dr_Copy.Length == 0))
                {
                    return;
                }
                for (int i = 0; (i < dr_Copy.Length); i++)
                {
                    // DBNull is copied as DBNull because casting it to double would throw.
                    if ((_dtRow["blqty"] == System.DBNull.Value))
                    {
                        dr_Copy[i]["blqty"] = System.DBNull.Value;
                    }
                    else
                    {
                        dr_Copy[i]["blqty"] = ((double)(_dtRow["blqty"]));
                    }
                    // Each copied value is committed so it does not count as an edit.
                    dr_Copy[i].AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Checks the office stock for the line's quantity. When GetStockYn_Brameza does not return
        /// true, the shortfall it reports in Qty_Diff is passed to Marsh_StockPeference. Lines with
        /// qty 0 or less skip the check entirely because of the short-circuit.
        /// </summary>
        private void Marsh_StockSpecialF(System.Data.DataRow _nRow)
        {
            int p_Pcode = ((int)(_nRow["pcode"]));
            int p_Ocode = ((int)(this.m_dtRowMst["ocode"]));
            int p_Scode = ((int)(_nRow["scode"]));
            double Qty = ((double)(_nRow["qty"]));
            double Qty_Diff = 0;
            // 사업장 재고체크
            if (((Qty > 0) 
                        && (J3Main.DbObject.StockCurrentTable.GetStockYn_Brameza(p_Pcode, p_Ocode, p_Scode, out Qty_Diff, Qty) != true)))
            {
                this.Marsh_StockPeference(_nRow, Qty_Diff);
            }
        }

        /// <summary>
        /// Handles a stock shortfall for one line. If StockPeferenceYn is true and the office and
        /// storehouse pair passes Office_x_StorehouseYn, a window is shown whose outcome can start
        /// a new slip, delete the line or reload the table. If StockPeferenceYn is false,
        /// MarsaInvnBuyWindow is shown and its result is ignored.
        /// </summary>
        private void Marsh_StockPeference(System.Data.DataRow _nRow, double _dQty_Diff)
        {
            int p_Midx = ((int)(_nRow["midx"]));
            int p_Seq = ((int)(_nRow["seq"]));
            int p_Ccode = ((int)(this.m_dtRowMst["ccode"]));
            int p_Ocode = ((int)(this.m_dtRowMst["ocode"]));
            int p_Scode = ((int)(_nRow["scode"]));
            int p_Pcode = ((int)(_nRow["pcode"]));
            int p_Rcode = 0;
            int p_Rccode = 0;
            // Rack and rack-case codes are read only with the WMS add-on; without it, both stay 0.
            if (GVar.ConfigDB.AddonWms)
            {
                p_Rcode = ((int)(_nRow["rcode"]));
                p_Rccode = ((int)(_nRow["rccode"]));
            }
            double p_Qty = ((double)(_nRow["qty"]));
            bool noYn;
            bool succYn;
            bool mstDel;
            bool intactlyYn;
            if (J3Main.DbObject.StockCurrentTable.StockPeferenceYn(p_Pcode, p_Ocode, p_Scode))
            {
                // A failed office and storehouse check ends the method without showing any window.
                if (J3Main.DbObject.StockCurrentTable.Office_x_StorehouseYn(p_Ocode, p_Scode) != true)
                {
                    return;
                }
                // All codes are passed to the window as strings, together with the shortfall, the
                // line keys and the line's qty.
                MarsaInvnPeferenceWindow window = new MarsaInvnPeferenceWindow(p_Pcode.ToString(), p_Ocode.ToString(), p_Scode.ToString(), p_Rcode.ToString(), p_Rccode.ToString(), p_Ccode.ToString(), _dQty_Diff, p_Midx, p_Seq, p_Qty, true);
                window.Owner = this.Owner;
                bool? ret = window.ShowDialog();
                // The four result flags are read before the dialog result is checked. noYn is used
                // only when the window did not return true.
                noYn = window.m_bNoInvnYn;
                succYn = window.m_bSaleMoveSucc;
                mstDel = window.m_bSaleMoveAfterMstDel;
                intactlyYn = window.m_bSaleIntactlySucc;
                if ((ret == true))
                {
                    if (succYn)
                    {
                        if (mstDel)
                        {
                            // When the move removed the whole slip, a new slip is started. The
                            // form setting, compared with the exact text "True", decides whether
                            // the customer is kept.
                            bool bNew = (this.m_cfgForm.GetValue("새전표거래처유지", "False") == "True");
                            this.DoNewSlip(bNew);
                        }
                        else
                        {
                            // Otherwise, only this line is deleted from the detail table by its
                            // seq.
                            GVar.Db.DataRowDelete(this.m_dtTableDet, p_Seq);
                        }
                    }
                    else if (intactlyYn)
                    {
                        // The focused line's seq, or -1 when there is no focused row or its seq is
                        // DBNull, is passed to RefreshDataTable with MasterIndex.
                        int nCurRowSeq = -1;
                        System.Data.DataRowView curRow = (this.dataGrid1.GetRow(this.tableView1.FocusedRowHandle) as System.Data.DataRowView);
                        if (((curRow != null) && (curRow.Row["seq"] != System.DBNull.Value)))
                        {
                            nCurRowSeq = ((int)(curRow.Row["seq"]));
                        }
                        this.RefreshDataTable(this.MasterIndex, nCurRowSeq);
                    }
                }
                else if (noYn)
                {
                    System.Windows.MessageBox.Show("재고이동 및 타사업장 매입/매출 기능 사용시 필요한 재고가 없습니다.", "확인");
                }
            }
            else
            {
                MarsaInvnBuyWindow window = new MarsaInvnBuyWindow(p_Pcode.ToString(), p_Ocode.ToString(), p_Scode.ToString(), p_Ccode.ToString(), _dQty_Diff, 1);
                window.Owner = this.Owner;
                bool? ret = window.ShowDialog();
            }
        }

        /// <summary>
        /// With the WMS add-on, validates a rack name cell by opening the rack finder with the
        /// typed text and the line's storehouse. A pick stores the rack code, shows its name in the
        /// editor and resets the rack case; no pick closes the editor.
        /// </summary>
        private void GridColumn_Rname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            if (!GVar.ConfigDB.AddonWms)
            {
                return;
            }
            WmsRackFindWindow.Params parm = new WmsRackFindWindow.Params(((e.Value == null) ? string.Empty : e.Value.ToString()));
            // The row handle is turned into a list index to read scode from the detail table, and
            // the cast requires scode to be a non-null int.
            parm.Scode = ((int)(this.m_dtTableDet.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["scode"]));
            System.Data.DataRow edit_row = J3Main.DbObject.TableBase.ShowFindWindow(new J3Main.DbObject.WmsRackTable.DataFind(), parm, System.Windows.Window.GetWindow(this));
            if ((edit_row != null))
            {
                System.Data.DataRow row = ((System.Data.DataRowView)(e.Row)).Row;
                row["rcode"] = edit_row["code"];
                this.dataGrid1.View.ActiveEditor.EditValue = edit_row["name"];
                // A rack change resets rccode to 0 and rcname to fixed text, so no case from the
                // previous rack stays on the line.
                row["rccode"] = 0;
                row["rcname"] = "(미지정)";
                return;
            }
            // Without a pick, the editor is closed and rcode is left unchanged. When Enter was
            // pressed, StayCurrentCell is also called with the event.
            this.dataGrid1.View.HideEditor();
            if (this.dataGrid1.IsEnterKeyPressed)
            {
                this.dataGrid1.StayCurrentCell(e);
            }
        }

        /// <summary>
        /// Follows the same flow as GridColumn_Rname_Validate for the rack-case cell, passing the
        /// line's current rcode to the finder. A pick sets only rccode and the editor text.
        /// </summary>
        private void GridColumn_RCname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            if (!GVar.ConfigDB.AddonWms)
            {
                return;
            }
            WmsRackCaseFindWindow.Params parm = new WmsRackCaseFindWindow.Params(((e.Value == null) ? string.Empty : e.Value.ToString()));
            parm.Rcode = ((int)(this.m_dtTableDet.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["rcode"]));
            System.Data.DataRow edit_row = J3Main.DbObject.TableBase.ShowFindWindow(new J3Main.DbObject.WmsRackCaseTable.DataFind(), parm, System.Windows.Window.GetWindow(this));
            if ((edit_row != null))
            {
                System.Data.DataRow row = ((System.Data.DataRowView)(e.Row)).Row;
                row["rccode"] = edit_row["code"];
                this.dataGrid1.View.ActiveEditor.EditValue = edit_row["name"];
                return;
            }
            this.dataGrid1.View.HideEditor();
            if (this.dataGrid1.IsEnterKeyPressed)
            {
                this.dataGrid1.StayCurrentCell(e);
            }
        }

        /// <summary>
        /// Recomputes a line's price and amounts from the base price column named by
        /// m_iPercentPrice and the line's percentprice, then saves the new price through
        /// SaveSpecialPrice. It returns false without changing the row when the base is buyprice
        /// and the user may not see buy prices.
        /// </summary>
        private bool CellValueChanged_PercentPrice(System.Data.DataRow _dtRow)
        {
            if (((this.m_iPercentPrice == "buyprice")
                        && (GVar.Auth.IsShowBuyPrice == false)))
            {
                MjWpfForms.FloatMsg.Show(CallaVel.Properties.Resources.Str04213, this, false, 1000);
                return false;
            }
            // tax_type is read as a signed byte and cast to TaxType. cal_type comes from the
            // selected index of cmbVattype, so the combo's item order must match TaxCalculateType.
            J3Main.TaxType tax_type = ((J3Main.TaxType)(System.Convert.ToSByte(_dtRow["tax_type"])));
            J3Main.TaxCalculateType cal_type = ((J3Main.TaxCalculateType)(this.cmbVattype.SelectedIndex));
            double dPrice = ((double)(_dtRow["price"]));
            double dQty = ((double)(_dtRow["qty"]));
            double dSumAmt = 0;
            double dVat = 0;
            double dTotal = 0;
            // Price is the base raised by percentprice percent, rounded half away from zero to the
            // amount precision. Example: a base of 1000 and a percentprice of 15 give 1000 × 1.15
            // = 1150.
            dPrice = (System.Math.Round((System.Convert.ToDouble(_dtRow[this.m_iPercentPrice]) * ((System.Convert.ToDouble(_dtRow["percentprice"]) / 100) + 1)), GVar.ConfigDB.OptAmtDecNum, System.MidpointRounding.AwayFromZero));
            // With qty 0, the rounded price is kept and sup_amt, vat and tot_amt are all written
            // as 0.
            if ((dQty != 0))
            {
                if ((cal_type == J3Main.TaxCalculateType.ADD_TAX))
                {
                    // ADD_TAX multiplies by 1.1, so qty 2 at 1150 gives a total of 2530. Other
                    // modes use qty × price, which gives 2300.
                    dTotal = ((dQty * dPrice) * 1.1);
                }
                else
                {
                    dTotal = (dQty * dPrice);
                }
                // GetPriceAmtVatByTotal splits the total into a unit price, a supply amount and
                // VAT, and its unit price replaces dPrice.
                J3Main.DbObject.FnPrice.GetPriceAmtVatByTotal(dTotal, dQty, tax_type, cal_type, out dPrice, out dSumAmt, out dVat);
            }
            _dtRow["price"] = dPrice;
            _dtRow["sup_amt"] = dSumAmt;
            _dtRow["vat"] = dVat;
            _dtRow["tot_amt"] = dTotal;
            this.SaveSpecialPrice(_dtRow, dPrice);
            return true;
        }

        /// <summary>
        /// Writes a sale line's percentprice directly to sale_d, then writes an update log entry
        /// and commits the row. It always returns true.
        /// </summary>
        private bool UpdatePercentPrice(System.Data.DataRow _dtRow, System.Data.DataRow _dtRowMstFrom)
        {
            if (((this.m_bizMode == J3Main.BizMode.SALE) 
                        && (_dtRow["percentprice"] != null)
                        && (_dtRow["percentprice"] != System.DBNull.Value)))
            {
                // InvariantCulture keeps a decimal point in the SQL text whatever the machine's
                // locale. midx and seq select the line.
                string query = string.Format(System.Globalization.CultureInfo.InvariantCulture, "UPDATE sale_d AS d SET d.percentprice = {0} WHERE d.midx = {1} AND d.seq = {2}", System.Convert.ToDouble(_dtRow["percentprice"]), GMod.ConvertToInt(_dtRow["midx"]), GMod.ConvertToInt(_dtRow["seq"]));
                GVar.Db.ExecuteNonQuery(query);
            }
            // The log call runs in every mode, including when the UPDATE was skipped, and the row
            // is committed only after it.
            this.m_dbDet.WriteUpdatedLog(_dtRowMstFrom, _dtRow, -1, DataInputPath.BASIC);
            _dtRow.AcceptChanges();
            return true;
        }

        /// <summary>
        /// With the multi-office add-on, a change of office points the finders at that office and
        /// starts a new slip.
        /// </summary>
        private void cmbOffice_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!GVar.ConfigDB.AddonMarsaYn)
            {
                return;
            }
            // No removed item means nothing was deselected, as with a first selection, so nothing
            // is reset.
            if ((e.RemovedItems.Count == 0))
            {
                return;
            }
            // While m_DoNewSlipNo is true, the change is ignored, so no second slip is started.
            if (this.m_DoNewSlipNo)
            {
                return;
            }
            // SetOfficeSel runs first so the finders point at the new office before DoNewSlip
            // resets the slip.
            this.SetOfficeSel();
            this.DoNewSlip(false);
        }

        /// <summary>
        /// Points the customer and product finders at the office in cmbOffice, and enables tax
        /// printing only for the logged-in user's own office.
        /// </summary>
        private void SetOfficeSel()
        {
            if (((int)(this.cmbOffice.SelectedValue) != GVar.LoginUser.OfficeCode))
            {
                this.btnPrintTax.IsEnabled = false;
            }
            else
            {
                this.btnPrintTax.IsEnabled = true;
            }
            J3Main.CustomersFindWindow.Params parm_cust = new J3Main.CustomersFindWindow.Params("");
            parm_cust.BizMode = this.m_bizMode;
            parm_cust.Ocode = ((int)(this.cmbOffice.SelectedValue));
            parm_cust.IsAllowAddNew = true;
            this.fbCustomer.Parms = parm_cust;
            // One of three product finder kinds is chosen from PC settings read with the default
            // "False", and bool.Parse throws if a stored value is not a true/false text. The first
            // setting takes priority. Otherwise, the second setting being true selects
            // ProductInformalFindWindow, and with neither set, ProductFindWindow is used.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                J3Main.ProductDalvazoFindWindow.Params parm_prod = new J3Main.ProductDalvazoFindWindow.Params("");
                parm_prod.IsAllowProdAddNew = this.m_bIsAllowProdAddNew;
                // Each finder kind gets the same settings: the add-new permission, the Allalor
                // search flag when that add-on is on, the office and the business mode.
                if (GVar.ConfigDB.AddonAllalor)
                {
                    parm_prod.IsAllalorProdSerch = true;
                }
                parm_prod.Ocode = ((int)(this.cmbOffice.SelectedValue));
                parm_prod.BizMode = this.m_bizMode;
                this.fbProduct.Parms = parm_prod;
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                J3Main.ProductFindWindow.Params parm_prod = new J3Main.ProductFindWindow.Params("");
                parm_prod.IsAllowProdAddNew = this.m_bIsAllowProdAddNew;
                if (GVar.ConfigDB.AddonAllalor)
                {
                    parm_prod.IsAllalorProdSerch = true;
                }
                parm_prod.Ocode = ((int)(this.cmbOffice.SelectedValue));
                parm_prod.BizMode = this.m_bizMode;
                this.fbProduct.Parms = parm_prod;
            }
            else
            {
                J3Main.ProductInformalFindWindow.Params parm_prod = new J3Main.ProductInformalFindWindow.Params("");
                parm_prod.IsAllowProdAddNew = this.m_bIsAllowProdAddNew;
                if (GVar.ConfigDB.AddonAllalor)
                {
                    parm_prod.IsAllalorProdSerch = true;
                }
                parm_prod.Ocode = ((int)(this.cmbOffice.SelectedValue));
                parm_prod.BizMode = this.m_bizMode;
                this.fbProduct.Parms = parm_prod;
            }
        }

    }
}
