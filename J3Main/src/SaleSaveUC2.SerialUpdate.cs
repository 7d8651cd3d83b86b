/*
 * Slip-entry screen logic that edits the detail rows of m_dtTableDet shown in dataGrid1, in buy or
 * sale mode as set by m_bizMode. Serial and livestock-number editing open modal windows seeded
 * from a row's codes, quantity and slip keys. On OK they write a summary text back into the row
 * and commit it with AcceptChanges, and serial edits also push the confirmed quantity into the qty
 * cell. Other helpers refresh and copy blqty, recompute prices from a percent, persist that
 * percent, rebuild finders on office change, check an employee's edit-day limit and look up WMS
 * racks.
 */
namespace J3Main
{
    using DevExpress.Xpf.Grid;
    using J3Main.DbObject;
    using J3Main.SerialAndDate;
    using J3Main.Stockrasing;
    using CallaVel.Properties;
    using MjWpfForms;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;

    public partial class SaleSaveUC2 : MdiChildCommon
    {
        #region >>> 시리얼번호, 유통기한 <<<

        /// <summary>
        /// Opens the serial window that fits the mode and config for one detail row and writes the
        /// chosen serials back. In buy mode a window opens only when config 시리얼_재고관리 is "1". In
        /// sale mode "0" selects InputSerialWindow_nos and any other value selects
        /// OutputSerialWindow. qty_old and qty_new describe a quantity change: a drop in buy mode,
        /// or a negative value in sale mode, switches the window to delete or return handling. Rows
        /// on return slips, or already referenced by a return, are refused before any window opens.
        /// </summary>
        private void UpdateSerial(DataRow dtRow, string _fieldName = "" , int type = 0, double qty_old = 0, double qty_new = 0, bool continu = true, string inputText = "")
        {
            bool isUseSerial = false;

            // Quantity confirmed by the window. It is compared with the row's qty to set the
            // change flags and is then written into the grid's qty cell.
            double savequaty = 0;

            // Both flags are cleared at the start of each call so they describe only this edit.
            // mIsNewSerial becomes true when the row had no serial yet, and mIsUpdateQty when the
            // buy window returns a different quantity.
            mIsNewSerial = false;
            mIsUpdateQty = false;

            // Serial use is looked up only when type is 0; for any other type isUseSerial keeps
            // false.
            if(type == 0)
            { 
                isUseSerial = J3Main.SerialAndDate.Utill.CheckUseSerial(GMod.ConvertToInt(dtRow["pcode"]));
            }

            // A slip_type of 10 is refused with the message about return items, before the origin
            // query or any window runs.
            if (GMod.ConvertToInt(dtRow["slip_type"]) == 10)
            {
                System.Windows.MessageBox.Show("반품건은 시리얼을 수정할 수 없습니다.");
                return;
            }


            // Counts sale_d rows whose origin_midx and origin_seq point at this row's midx and
            // seq. Any match means a return was made from this sale line, so its serials are
            // locked. Both keys are converted to int before they are concatenated into the SQL.
            if (  
                GMod.ConvertToInt( GVar.Db.ExecuteScalar("SELECT COUNT(*) AS CNT FROM sale_d AS d WHERE d.origin_midx = " + GMod.ConvertToInt(dtRow["midx"]).ToString() + " AND d.origin_seq = " + GMod.ConvertToInt(dtRow["seq"]).ToString(), false)) > 0)
            {
                System.Windows.MessageBox.Show("반품된 매출건은 시리얼을 수정할 수 없습니다.");
                return;
            }

            if (isUseSerial)
            {

                // 시리얼 입력하는 부분
                if (m_bizMode == BizMode.BUY)
                {
                    // In buy mode nothing opens unless this config equals "1"; with any other
                    // value only the final refocus runs.
                    if (GVar.ConfigDB.GetValue("시리얼_재고관리", "0").ToString() == "1")
                    {
                        bool? result = false;
                        List<string> listGetSerial = new List<string>();
                        if(type == 0)
                        { 
                            // An empty serialno means the row is getting its first serials, which
                            // is recorded in mIsNewSerial.
                            if(string.IsNullOrEmpty(dtRow["serialno"].ToString()))
                            {
                                mIsNewSerial = true;
                            }

                            InputSerialWindow window = new InputSerialWindow();

                            window.pcode = GMod.ConvertToInt(dtRow["pcode"]);
                            window.scode = GMod.ConvertToInt(dtRow["scode"].ToString());
                            window.qty = GMod.ConvertToDouble(dtRow["qty"]);
                            window.Owner = this.Owner;
                            window.slip_type = SlipType.Buy;
                            window.slipseq = GMod.ConvertToInt(dtRow["seq"]);
                            window.slipmidx = GMod.ConvertToInt(dtRow["midx"]);
                            window.type = type;
                            window.pname = dtRow["pname"].ToString();
                            window.pnorm = dtRow["pnorm"].ToString();
                            window.ccode = GMod.ConvertToInt(dtRow["ccode"]);
                            // When the quantity was lowered, the window works in delete mode on
                            // the difference. For example, qty_old 5 and qty_new 3 give window.qty
                            // 2 with mSelectCount 3.
                            if (qty_old > qty_new)
                            {
                                window.qty = qty_old - qty_new;
                                window.mode = InputSerialWindow.WindowMode.Delete;
                                window.mSelectCount = qty_new;
                            }

                            // ShowDialog returns a nullable bool. Only true counts as OK, so both
                            // false and null follow the cancel path.
                            result = window.ShowDialog();
                            if (result == true)
                            {
                                listGetSerial = window.m_ListSerial;
                                savequaty = window.qty;
                                // A returned quantity that differs from the row's qty sets
                                // mIsUpdateQty.
                                if (savequaty != GMod.ConvertToDouble(dtRow["qty"]))
                                {
                                    mIsUpdateQty = true;
                                }
                            }
                            else
                            {
                               // Cancelling sets mIsNotUpdateSerial. When the call came from the
                               // serial button, both that flag and mIsEnterSerialButton are
                               // cleared instead.
                               mIsNotUpdateSerial = true;
                                if (mIsEnterSerialButton)
                                {
                                    mIsEnterSerialButton = false;
                                    mIsNotUpdateSerial = false;
                                }
                
                            }
                        }
                        else
                        {
                            // 유통기한 입력하는 부분
                            InputExpirationDateWindow window = new InputExpirationDateWindow();

                            window.pcode = GMod.ConvertToInt(dtRow["pcode"]);
                            window.scode = GMod.ConvertToInt(dtRow["scode"].ToString());
                            window.qty = GMod.ConvertToDouble(dtRow["qty"]);
                            window.pname = dtRow["pname"].ToString();
                            window.Owner = this.Owner;
                            window.slip_type = SlipType.Buy;
                            window.slipseq = GMod.ConvertToInt(dtRow["seq"]);
                            window.slipmidx = GMod.ConvertToInt(dtRow["midx"]);
                            window.type = type;

                            result = window.ShowDialog();
                            if (result == true)
                            {
                                listGetSerial = window.m_ListSerial;
                                savequaty = window.qty;
                            }
                        }

                        // On OK the serial list is de-duplicated, summarised and stored in the
                        // row; on cancel the row's pending edits are rejected.
                        if (result == true)
                        {
                            List<string> mListTmp = new List<string>();
                            // Builds mListTmp holding each non-empty serial once. Find returns
                            // null for a serial not kept yet, and that null is what lets the
                            // serial be added.
                            for (int i = 0; i < listGetSerial.Count; ++i)
                            {
                                if (string.IsNullOrEmpty(  mListTmp.Find(delegate (string t) { return t.Equals(listGetSerial[i]); })  )  &&   (!string.IsNullOrEmpty(listGetSerial[i]))  )
                                { 
                                    mListTmp.Add(listGetSerial[i]);
                                }
                            }

                            // One distinct serial is stored as is. More become the first serial,
                            // then 외, then the list count minus one, so A, B, C yields "A 외 2 건".
                            // With no serial the text column keeps its old value, while serial_qnt
                            // still becomes the list count.
                            if (mListTmp.Count != 0)
                            { 
                                if (mListTmp.Count == 1)
                                {
                                    m_getSerialNo = string.Format("{0}", mListTmp[0]);
                                }
                                else
                                {
                                    m_getSerialNo = string.Format("{0} 외 {1} 건", mListTmp[0], listGetSerial.Count -1);
                                }
                                if (type == 1) {
                                    dtRow["expiration_date"] = m_getSerialNo;
                                } else { 
                                    dtRow["serialno"] = m_getSerialNo;
                                }
                            }
                            dtRow["serial_qnt"] = listGetSerial.Count;
                            // EndEdit and AcceptChanges commit the row, so its RowState is
                            // Unchanged and these values are no longer tracked as pending changes.
                            dtRow.EndEdit();
                            dtRow.AcceptChanges();
                            // m_isChangeSerial is set when the confirmed quantity differs from the
                            // row's qty. double.Parse reads the cell text with the current
                            // culture.
                            if (savequaty != double.Parse(dtRow["qty"].ToString()))
                            {
                                m_isChangeSerial = true;
                            }

                            // The DataRow's position in m_dtTableDet is mapped to a grid row
                            // handle, because DevExpress row handles need not equal list indices.
                            // The confirmed quantity is then set into the qty cell through the
                            // grid.
                            int rowIndex = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.IndexOf(dtRow));
                            dataGrid1.SetCellValue(rowIndex, col_qty, savequaty);
                        }
                        else
                        {
                            // A cancelled window undoes the row's pending edits, passing the
                            // grid's focused row handle.
                            RowRejectChanges(dtRow, dataGrid1.View.FocusedRowHandle);
                        }
                    }
                }
                else
                {
                    // Sale mode: the 시리얼_재고관리 config picks InputSerialWindow_nos for "0" and
                    // OutputSerialWindow for any other value. For type 0 a negative quantity is
                    // also handled as a return.
                    bool? result = false;
                    List<string> listGetSerial = new List<string>();
                    if (type == 0)
                    {
                        if (string.IsNullOrEmpty(dtRow["serialno"].ToString()))
                        {
                            mIsNewSerial = true;
                        }
                        if (GVar.ConfigDB.GetValue("시리얼_재고관리", "0").ToString() == "0")
                        {
                            InputSerialWindow_nos window = new InputSerialWindow_nos();

                            window.Owner = this.Owner;
                            window.pcode = GMod.ConvertToInt(dtRow["pcode"]);
                            window.pname = dtRow["pname"].ToString();
                            window.pnorm = dtRow["pnorm"].ToString();
                            window.scode = GMod.ConvertToInt(dtRow["scode"].ToString());
                            window.inputText = inputText;
                            // With AddonMarsaYn the window's ocode follows the office combo;
                            // otherwise it is the logged-in user's office.
                            if (GVar.ConfigDB.AddonMarsaYn)
                            {
                                window.ocode = GMod.ConvertToInt(cmbOffice.SelectedValue);
                            }
                            else
                            {
                                window.ocode = GVar.LoginUser.OfficeCode;
                            }
                            window.slipmidx = GMod.ConvertToInt(dtRow["midx"]);
                            window.slipseq = GMod.ConvertToInt(dtRow["seq"]);
                            window.slip_type = SlipType.Sale;
                            window.qty = GMod.ConvertToDouble(dtRow["qty"]);
                            window.type = type;
                            window.ccode = GMod.ConvertToInt(dtRow["ccode"]);
                        // A negative new or current quantity turns the entry into a sale return.
                        // The window gets the absolute quantity, ReturnSale and Delete mode; for
                        // example, qty_new -3 gives window.qty 3 and mSelectCount 3. The direct
                        // (double) cast requires the qty cell to hold a boxed double.
                        if (qty_new < 0 || (double)dtRow["qty"] < 0)
                        {
                            if (qty_new < 0)
                            {
                                window.qty = Math.Abs(qty_new);
                            }
                            else
                            {
                                window.qty = Math.Abs((double)dtRow["qty"]);
                            }
                            window.slip_type = SlipType.ReturnSale;
                            window.mode = InputSerialWindow_nos.WindowMode.Delete;
                            window.mSelectCount = Math.Abs(qty_new);
                        }
                            result = window.ShowDialog();
                            if (result == true)
                            {
                                listGetSerial = window.m_ListSerial;
                                savequaty = window.qty;
                            }

                            // Uses the same de-duplication and summary as the buy path, but empty
                            // serials are not filtered out and serial_qnt is written only when at
                            // least one serial came back.
                            if (result == true)
                            {
                                List<string> mListTmp = new List<string>();
                                for (int i = 0; i < listGetSerial.Count; ++i)
                                {
                                    if (string.IsNullOrEmpty(mListTmp.Find(delegate (string t) { return t.Equals(listGetSerial[i]); })))
                                    {
                                        mListTmp.Add(listGetSerial[i]);
                                    }
                                }

                                if(mListTmp.Count != 0)
                                {
                                   if (mListTmp.Count == 1)
                                   {
                                        m_getSerialNo = string.Format("{0}", mListTmp[0]);
                                   }
                                   else
                                   {
                                        m_getSerialNo = string.Format("{0} 외 {1} 건", mListTmp[0], listGetSerial.Count - 1);
                                    }

                                    dtRow["serial_qnt"] = listGetSerial.Count;
                                }

                                if (type == 1)
                                {
                                    dtRow["expiration_date"] = m_getSerialNo;
                                }
                                else
                                {
                                    dtRow["serialno"] = m_getSerialNo;
                                }

                                dtRow.EndEdit();
                                dtRow.AcceptChanges();
                                if (savequaty != double.Parse(dtRow["qty"].ToString()))
                                {
                                    m_isChangeSerial = true;
                                }

                                int rowIndex = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.IndexOf(dtRow));
                                dataGrid1.SetCellValue(rowIndex, col_qty, savequaty);

                                // The serial info panel is refreshed only while it is visible.
                                if (ucSerialInfo.Visibility == Visibility.Visible)
                                {
                                    ucSerialInfo.Refresh();
                                }
                            }
                        }
                        else
                        {
                            OutputSerialWindow window = new OutputSerialWindow();

                            window.Owner = this.Owner;
                            window.pcode = GMod.ConvertToInt(dtRow["pcode"]);
                            window.pname = dtRow["pname"].ToString();
                            window.pnorm = dtRow["pnorm"].ToString();
                            window.scode = GMod.ConvertToInt(dtRow["scode"].ToString());
                            if (GVar.ConfigDB.AddonMarsaYn)
                            {
                                window.ocode = GMod.ConvertToInt(cmbOffice.SelectedValue);
                            }
                            else
                            {
                                window.ocode = GVar.LoginUser.OfficeCode;
                            }
                            window.slip_midx = GMod.ConvertToInt(dtRow["midx"]);
                            window.slip_seq = GMod.ConvertToInt(dtRow["seq"]);
                            window.slip_type = SlipType.Sale;
                            window.qnt = GMod.ConvertToDouble(dtRow["qty"]);
                            window.type = type;
                            window.ccode = GMod.ConvertToInt(dtRow["ccode"]);
                            // Output-window form of the return handling above. DeleteAll mode is
                            // used, and the quantity goes through qnt instead of qty.
                            if (qty_new < 0 || (double)dtRow["qty"] < 0)
                            {
                                if (qty_new < 0)
                                {
                                    window.qnt = Math.Abs(qty_new);
                                }
                                else
                                {
                                    window.qnt = Math.Abs((double)dtRow["qty"]);
                                }
                                window.slip_type = SlipType.ReturnSale;
                                window.mode = OutputSerialWindow.WindowMode.DeleteAll;
                                window.mSelectCount = Math.Abs(qty_new);
                            }
                            window.search_text = inputText;

                            result = window.ShowDialog();
                            if (result == true)
                            {
                                listGetSerial = window.listSerial;
                                // For a return the confirmed quantity is negated again so the row
                                // keeps its sign: confirming 2 gives savequaty -2.
                                if (qty_new < 0 || (double)dtRow["qty"] < 0)
                                {
                                    if (qty_new < 0)
                                    {
                                    savequaty = -1 * window.qnt;
                                    }
                                    else
                                    {
                                    savequaty = -1 * window.qnt;
                                }
                                }
                                else
                                {
                                    savequaty = window.qnt;
                                }
                            }
                        }
                    }
                    else if (GVar.ConfigDB.GetValue("시리얼_재고관리", "0").ToString() == "0")
                    {
                        InputSerialWindow_nos window = new InputSerialWindow_nos();

                        window.Owner = this.Owner;
                        window.pcode = GMod.ConvertToInt(dtRow["pcode"]);
                        window.pname = dtRow["pname"].ToString();
                        window.pnorm = dtRow["pnorm"].ToString();
                        window.scode = GMod.ConvertToInt(dtRow["scode"].ToString());
                        window.inputText = inputText;
                        if (GVar.ConfigDB.AddonMarsaYn)
                        {
                            window.ocode = GMod.ConvertToInt(cmbOffice.SelectedValue);
                        }
                        else
                        {
                            window.ocode = GVar.LoginUser.OfficeCode;
                        }
                        window.slipmidx = GMod.ConvertToInt(dtRow["midx"]);
                        window.slipseq = GMod.ConvertToInt(dtRow["seq"]);
                        window.slip_type = SlipType.Sale;
                        window.qty = GMod.ConvertToDouble(dtRow["qty"]);
                        window.type = type;

                        result = window.ShowDialog();
                        if (result == true)
                        {
                            listGetSerial = window.m_ListSerial;
                            savequaty = window.qty;
                        }
                    }
                    else
                    {
                        OutputSerialWindow window = new OutputSerialWindow();

                        window.Owner = this.Owner;
                        window.pcode = GMod.ConvertToInt(dtRow["pcode"]);
                        window.pname = dtRow["pname"].ToString();
                        window.pnorm = dtRow["pnorm"].ToString();
                        window.scode = GMod.ConvertToInt(dtRow["scode"].ToString());
                        if (GVar.ConfigDB.AddonMarsaYn)
                        {
                            window.ocode = GMod.ConvertToInt(cmbOffice.SelectedValue);
                        }
                        else
                        {
                            window.ocode = GVar.LoginUser.OfficeCode;
                        }
                        window.slip_midx = GMod.ConvertToInt(dtRow["midx"]);
                        window.slip_seq = GMod.ConvertToInt(dtRow["seq"]);
                        window.slip_type = SlipType.Sale;
                        window.qnt = GMod.ConvertToDouble(dtRow["qty"]);
                        window.type = type;
                        window.search_text = inputText;

                        result = window.ShowDialog();
                        if (result == true)
                        {
                            listGetSerial = window.listSerial;
                            savequaty = window.qnt;
                        }
                    }

                    // Runs after every sale-side window. This includes the type 0
                    // InputSerialWindow_nos case already written above, so that row is summarised
                    // and committed again from the same list.
                    if (result == true)
                    {
                        List<string> mListTmp = new List<string>();
                        for (int i = 0; i < listGetSerial.Count; ++i)
                        {
                            if (string.IsNullOrEmpty(mListTmp.Find(delegate (string t) { return t.Equals(listGetSerial[i]); })))
                            {
                                mListTmp.Add(listGetSerial[i]);
                            }
                        }

                        // Distinct serials produce the summary text; for example, serials A and B
                        // give "A 외 1 건". serial_qnt counts every entry returned, duplicates
                        // included.
                        if (mListTmp.Count != 0)
                        { 
                            if (mListTmp.Count == 1)
                            {
                                m_getSerialNo = string.Format("{0}", mListTmp[0]);
                            }
                            else
                            {
                                m_getSerialNo = string.Format("{0} 외 {1} 건", mListTmp[0], listGetSerial.Count - 1);
                            }

                            dtRow["serial_qnt"] = listGetSerial.Count;
                        }
                        if (type == 1)
                        {
                            dtRow["expiration_date"] = m_getSerialNo;
                        }
                        else
                        {
                            dtRow["serialno"] = m_getSerialNo;
                        }

                        dtRow.EndEdit();
                        dtRow.AcceptChanges();
                        if (savequaty != double.Parse(dtRow["qty"].ToString()))
                        {
                            m_isChangeSerial = true;
                        }

                        int rowIndex = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.IndexOf(dtRow));
                        dataGrid1.SetCellValue(rowIndex, col_qty, savequaty);
                    }
                    else
                    {
                        // Cancelling any sale-side window rejects the row's pending edits.
                        RowRejectChanges(dtRow, dataGrid1.View.FocusedRowHandle);
                    }
                }
            }
            else
            {
                // Reached whenever isUseSerial stayed false.
                System.Windows.MessageBox.Show("시리얼을 사용하지 않는 상품 입니다.");
            }

            // Focus returns to this row's qty cell after every path that did not return early,
            // including the message-only one.
            int focesRow = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.IndexOf(dtRow));
            tableView1.FocusedRowHandle = focesRow;
            dataGrid1.CurrentColumn = col_qty;
        }

        /// <summary>
        /// Runs UpdateSerial with type 0 for each selected row that has a midx; rows without one
        /// are skipped. mIsEnterSerialButton marks the call as button-driven, which changes how a
        /// cancelled buy window sets mIsNotUpdateSerial.
        /// </summary>
        private void ButtonSerial_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            foreach ( object  one in dataGrid1.SelectedItems)
            {
                DataRow row = ((DataRowView)one).Row;
                if (!string.IsNullOrEmpty(row["midx"].ToString())){
                    mIsEnterSerialButton = true;
                    UpdateSerial(row, "serialno");

                }
            }
        }
        #endregion

        #region >>> 축산물이력번호 <<<
        /// <summary>
        /// Validating the livestock-number cell opens the entry window for that row. In buy mode, a
        /// number already in use makes it return without any message.
        /// </summary>
        private void GridColumn_StockNo_Validate(object sender, GridCellValidationEventArgs e)
        {
            DataRow row = ((DataRowView)(object)e.Row).Row;
            UpdateStockrasing(row);
        }

        /// <summary>
        /// Opens the livestock-number window for each selected row that has a midx. In buy mode, a
        /// row whose number is in use shows a message, and the return also stops the loop, so the
        /// remaining selected rows are not processed.
        /// </summary>
        private void ButtonStockno_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            foreach(object one in dataGrid1.SelectedItems)
            {
                DataRow row = ((DataRowView)one).Row;
                if (!string.IsNullOrEmpty(row["midx"].ToString()))
                {
                    if (m_bizMode == BizMode.BUY)
                    {
                        if (StockRasingUtill.CheckUsingData(2, GMod.ConvertToInt(row["midx"]), GMod.ConvertToInt(row["seq"])))
                        {
                            System.Windows.MessageBox.Show("사용중인 축산물이력이 있어 수정 및 삭제가 불가능 합니다");
                            return;
                        }
                    }

                    UpdateStockrasing(row);
                }
            }
        }

        /// <summary>
        /// Buy mode edits the number in AddStockrasingWindow and stores the returned m_StockNo.
        /// Other modes pick entries in OutStockraisinrgWindow and store a summary of the chosen
        /// numbers. In both cases the row is changed and committed only on OK.
        /// </summary>
        private void UpdateStockrasing(DataRow row)
        {
            if (m_bizMode == BizMode.BUY)
            {
                // CheckUsingData with 2 and the row's slip keys returning true ends the call
                // silently; only the button handler shows a message for this case.
                if (StockRasingUtill.CheckUsingData(2, GMod.ConvertToInt(row["midx"]), GMod.ConvertToInt(row["seq"])))
                {
                    return;
                }

                AddStockrasingWindow window = new AddStockrasingWindow();

                window.ccode = this.fbCustomer.Code;
                window.scode = GMod.ConvertToInt(row["scode"]);
                window.pcode = GMod.ConvertToInt(row["pcode"]);
                // The quantity is passed as an int through GMod.ConvertToInt, so a fractional qty
                // does not reach the window with its fraction.
                window.qty = GMod.ConvertToInt(row["qty"]);
                window.Owner = this.Owner;

                // Inside this branch the mode is always BUY, so the window always gets
                // StockType.Buy and sType 1.
                if (m_bizMode == BizMode.BUY)
                {
                    window.slip_type = StockType.Buy;
                    window.sType = 1;
                }
                else
                {
                    window.slip_type = StockType.Sale;
                    window.sType = 2;
                }

                window.slipseq = GMod.ConvertToInt(row["seq"]);
                window.slipmidx = GMod.ConvertToInt(row["midx"]);
                window.pname = row["pname"].ToString();

                DateTime date = new DateTime();
                if (row != null)
                {
                    // dealdate is cast directly to DateTime and passed on as yyyy-MM-dd text, so
                    // the cell must hold a DateTime.
                    date = (DateTime)row["dealdate"];
                }
                window.dealdate = date.ToString("yyyy-MM-dd");

                if (!string.IsNullOrEmpty(row["stockno"].ToString()))
                {
                    window.getStockNo = row["stockno"].ToString();
                }

                bool? result = window.ShowDialog();
                if (result == true)
                {
                    row["stockno"] = window.m_StockNo;
                    row.EndEdit();
                    row.AcceptChanges();
                }
            }
            else
            {
                OutStockraisinrgWindow window = new OutStockraisinrgWindow();

                window.ccode = fbCustomer.Code;
                window.scode = GMod.ConvertToInt(row["scode"]);
                window.pcode = GMod.ConvertToInt(row["pcode"]);
                window.qty = GMod.ConvertToInt(row["qty"]);
                window.Owner = Owner;

                // Outside the buy branch this always picks StockType.Sale and sType 2.
                if (m_bizMode == BizMode.BUY)
                {
                    window.slip_type = StockType.Buy;
                    window.sType = 1;
                }
                else
                {
                    window.slip_type = StockType.Sale;
                    window.sType = 2;
                }

                window.slipseq = GMod.ConvertToInt(row["seq"]);
                window.slipmidx = GMod.ConvertToInt(row["midx"]);
                window.pname = row["pname"].ToString();

                DateTime dealdate = new DateTime();
                if (row != null)
                {
                    dealdate = (DateTime)row["dealdate"];
                }
                window.saleDealdate = dealdate.ToString("yyyy-MM-dd");

                bool? result = window.ShowDialog();
                if (result == true)
                {
                    // Several finished rows give the first number, then 외, then the remaining
                    // count, so three rows give "first 외 2". A single row gives just its number,
                    // and no rows empty the column.
                    if(window.mListFinishRowView.Count > 0)
                    { 
                        string retStockNo = "";
                        if (window.mListFinishRowView.Count > 1)
                        {
                            retStockNo = string.Format("{0} 외 {1}", window.mListFinishRowView[0].Row["stockno"].ToString(), window.mListFinishRowView.Count - 1);
                        }
                        else
                        {
                            retStockNo = string.Format("{0}", window.mListFinishRowView[0].Row["stockno"].ToString());
                        }

                        row["stockno"] = retStockNo;
                        row.EndEdit();
                        row.AcceptChanges();
                    }
                    else
                    {
                        if(window.mListFinishRowView.Count == 0)
                        {
                            row["stockno"] = "";
                            row.EndEdit();
                            row.AcceptChanges();
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Recomputes blqty for every row whose seq is not 0 from GetCp2201BLQty, using office 0
        /// when OptUseStockShare is on and the row's ocode otherwise. The closing AcceptChanges
        /// commits the whole table, so any other pending row edits also lose their modified state.
        /// </summary>
        private void RefreshSheetBLStock_Cp2201()
        {
            if (m_dtTableDet == null)
            {
                return;
            }
            if (m_dtTableDet.Rows.Count == 0)
            {
                return;
            }

            foreach (DataRow row in m_dtTableDet.Rows)
            {
                if (GMod.ConvertToInt(row["seq"]) != 0)
                {
                    int ocode = (GVar.ConfigDB.OptUseStockShare) ? 0 : (int)row["ocode"];
                    row["blqty"] = DbObject.StockCurrentTable.GetCp2201BLQty((int)row["pcode"], ocode);
                }
            }

            m_dtTableDet.AcceptChanges();
        }

        /// <summary>
        /// Refreshes blqty for one row, then copies it to the table's other rows with the same
        /// product. It does nothing while col_blqty is hidden, and it always queries with the row's
        /// own ocode, whatever OptUseStockShare says.
        /// </summary>
        private void RefreshRowBLStock_Cp2201(DataRow _dtRow)
        {
            if (!this.col_blqty.Visible) { return; }

            int pcode = (int)_dtRow["pcode"];
            // A pcode of 1 or less gets DBNull instead of a stock lookup.
            if (pcode <= 1)
            {
                _dtRow["blqty"] = DBNull.Value;
            }
            else
            {
                _dtRow["blqty"] = DbObject.StockCurrentTable.GetCp2201BLQty(pcode, (int)_dtRow["ocode"]);
            }

            _dtRow.AcceptChanges();
            AutoBLStockLine_Cp2201(_dtRow);
        }

        /// <summary>
        /// Copies the given row's blqty, or DBNull, into every other row with the same pcode and
        /// commits each one.
        /// </summary>
        private void AutoBLStockLine_Cp2201(DataRow _dtRow)
        {
            if (m_dtTableDet == null)
            {
                return;
            }
            if (m_dtTableDet.Rows.Count <= 0)
            {
                return;
            }

            string filter = string.Empty;

            // The Select filter excludes the source row by seq: seq 3 and pcode 120 give "seq <> 3
            // and pcode = 120".
            filter = ("seq <> " + _dtRow["seq"].ToString());
            filter = (filter + (" and pcode = " + _dtRow["pcode"].ToString()));
            DataRow[] foundRows;
            foundRows = m_dtTableDet.Select(filter);

            if (foundRows.Length == 0)
            {
                return;
            }

            for (int i = 0; i < foundRows.Length; i++)
            {
                if (_dtRow["blqty"] == DBNull.Value)
                {
                    foundRows[i]["blqty"] = DBNull.Value;
                }
                else
                {
                    // The (double) cast requires blqty to be stored as a double.
                    foundRows[i]["blqty"] = (double)_dtRow["blqty"];
                }

                foundRows[i].AcceptChanges();
            }
        }

        /// <summary>
        /// Recomputes price, supply amount, VAT and total from the base price column named by
        /// m_iPercentPrice and the row's percentprice, then saves the new price through
        /// SaveSpecialPrice. It returns false without changing the row when the base is buyprice
        /// and the user may not see buy prices.
        /// </summary>
        private bool CellValueChanged_PercentPrice(DataRow _dtRow)
        {
            if (m_iPercentPrice == "buyprice" && !GVar.Auth.IsShowBuyPrice)
            {
                FloatMsg.Show(Properties.Resources.Str04213, this, false, 1000);
                return false;
            }

            // The VAT calculation type comes from the combo's SelectedIndex, so the combo items
            // must stay in the order of the TaxCalculateType values.
            TaxType row_tax_type = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
            TaxCalculateType tax_type = (TaxCalculateType)cmbVattype.SelectedIndex;

            #region >>> %단가 적용시 공급가액/부가세/합계액/단가 계산 <<<<
            double savedPrice = (double)_dtRow["price"];
            double savedQty = (double)_dtRow["qty"];

            double payPrice = 0.0;
            double payVat = 0.0;
            double payTotal = 0.0;

            // The new price is the base times (1 + percent/100), rounded to OptAmtDecNum decimals
            // with halves away from zero. Base 1000 gives 1100 with 10 percent and 800 with -20
            // percent. This replaces the price read just above.
            savedPrice = Math.Round((double)_dtRow[m_iPercentPrice] * ((Convert.ToDouble(_dtRow["percentprice"]) / 100.0) + 1), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);

            // With qty 0 the rounded price is kept, and supply, VAT and total all stay 0.
            if (savedQty != 0)
            {
                // ADD_TAX adds ten percent on top: qty 2 at price 1100 gives a total of 2420.
                // Other types use qty times price as the total. GetPriceAmtVatByTotal then returns
                // price, supply amount and VAT from that total, the quantity and the row's tax
                // type.
                if (tax_type == TaxCalculateType.ADD_TAX)
                {
                    payTotal = savedQty * savedPrice * 1.1;     // 합계액
                }
                else
                {
                    payTotal = savedQty * savedPrice;
                }
                FnPrice.GetPriceAmtVatByTotal(payTotal, savedQty, row_tax_type, tax_type, out savedPrice, out payPrice, out payVat);
            }

            _dtRow["price"] = savedPrice;
            _dtRow["sup_amt"] = payPrice;
            _dtRow["vat"] = payVat;
            _dtRow["tot_amt"] = payTotal;

            // With AddonBoxPrice, box_price is the price times packqty, rounded the same way, so
            // 1100 times 12 gives 13200. A packqty of 0 or less uses the unit price, and the (int)
            // cast requires packqty to be stored as an int.
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                if ((int)_dtRow["packqty"] > 0)
                {
                    _dtRow["box_price"] = Math.Round((double)_dtRow["price"] * (int)_dtRow["packqty"], GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }
                else
                {
                    _dtRow["box_price"] = (double)_dtRow["price"];
                }
            }

            SaveSpecialPrice(_dtRow, savedPrice);

            #endregion
            return true;
        }

        /// <summary>
        /// In sale mode, writes percentprice straight to sale_d for the row's midx and seq,
        /// formatted with the invariant culture so the SQL always gets a dot as decimal separator.
        /// It then logs the change from _dtRowMstFrom to _dtRow through m_dbDet and commits the
        /// row. It always returns true.
        /// </summary>
        private bool UpdatePercentPrice(DataRow _dtRow, DataRow _dtRowMstFrom)
        {
            #region >>> Ver1.8 : [%단가] 는 "어디서 몇%하신 건지" 까지만 기록가능하면 할 필요가 없음 <<<

            if (m_bizMode == BizMode.SALE && _dtRow["percentprice"] != null)
            {
                string strSQL = string.Format("UPDATE sale_d AS d SET d.percentprice = {0} WHERE d.midx = {1} AND d.seq = {2}", GMod.ConvertToDouble(_dtRow["percentprice"]).ToString(System.Globalization.CultureInfo.InvariantCulture), GMod.ConvertToInt(_dtRow["midx"]).ToString(), GMod.ConvertToInt(_dtRow["seq"]).ToString());
                GVar.Db.ExecuteNonQuery(strSQL);
            }

            #endregion

            m_dbDet.WriteUpdatedLog(_dtRowMstFrom, _dtRow);
            _dtRow.AcceptChanges();

            return true;
        }

        #region >>> 영업소 <<<

        /// <summary>
        /// Acts only with AddonMarsaYn. A change that removes no item, such as the first selection,
        /// or any change while m_DoNewSlipNo is set, is ignored. Otherwise the finders are rebuilt
        /// for the new office and the screen is cleared.
        /// </summary>
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        { 
            if (!GVar.ConfigDB.AddonMarsaYn)
            {
                return;
            }

            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            if (m_DoNewSlipNo)
            {
                return;
            }

            SetOfficeSel();

            ClearScreen(false);
        }

        /// <summary>
        /// Enables the tax-print and order buttons only when the selected office is the user's own,
        /// then points the customer and product finders at the selected office. The product finder
        /// type comes from two PC settings checked in order, with ProductFindWindow as the
        /// fallback.
        /// </summary>
        private void SetOfficeSel()
        {
            if (GMod.ConvertToInt(cmbOffice.SelectedValue) != GVar.LoginUser.OfficeCode)
            {
                btnPrintTax.IsEnabled = false;

                btnOrder.IsEnabled = false;
            }
            else
            {
                btnPrintTax.IsEnabled = true;

                btnOrder.IsEnabled = true;
            }
            var ccfp = new CustomersFindWindow.Params("");
            ccfp.BizMode = m_bizMode;
            // The direct (int) cast requires SelectedValue to be a boxed int, unlike the
            // GMod.ConvertToInt calls used for the product finders below.
            ccfp.Ocode = (int)cmbOffice.SelectedValue;
            ccfp.IsAllowAddNew = true;
            this.fbCustomer.Parms = ccfp;

            // A customer given in m_initParm is put back into the customer finder after its
            // parameters are replaced.
            if (m_initParm.CustomerCode != 0)
            {
                fbCustomer.SetTextCode(m_initParm.CustomerCode, m_initParm.CustomerName);
            }
            // bool.Parse accepts only True or False in any letter case, so any other stored value
            // throws.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params pfp = new ProductDalvazoFindWindow.Params("");
                pfp.IsAllowProdAddNew = m_bIsAllowProdAddNew;
                if (GVar.ConfigDB.AddonAllalor)
                {
                    pfp.IsAllalorProdSerch = true;
                }
                pfp.Ocode = GMod.ConvertToInt(this.cmbOffice.SelectedValue);
                pfp.BizMode = this.m_bizMode;
                this.fbProduct.Parms = pfp;
            }
            else if(bool.Parse((GVar.ConfigPC.GetValue("상품검색창약식호출", "False"))))
            {
                ProductInformalFindWindow.Params pfp = new ProductInformalFindWindow.Params("");
                pfp.IsAllowProdAddNew = m_bIsAllowProdAddNew;
                if (GVar.ConfigDB.AddonAllalor)
                {
                    pfp.IsAllalorProdSerch = true;
                }
                pfp.Ocode = GMod.ConvertToInt(this.cmbOffice.SelectedValue);
                pfp.BizMode = this.m_bizMode;
                this.fbProduct.Parms = pfp;
            }
            else
            { 
                ProductFindWindow.Params pfp = new ProductFindWindow.Params("");
                pfp.IsAllowProdAddNew = m_bIsAllowProdAddNew;
                if (GVar.ConfigDB.AddonAllalor)
                {
                    pfp.IsAllalorProdSerch = true;
                }
                pfp.Ocode = GMod.ConvertToInt(this.cmbOffice.SelectedValue);
                pfp.BizMode = this.m_bizMode;
                this.fbProduct.Parms = pfp;
            }
        }

        #endregion

        /// <summary>
        /// Returns true when the deal date falls on or before the database's current date minus the
        /// employee's limitday. Admins, users without IsEnabledTermEditYn, and a limitday that is
        /// empty, 0 or negative never count as closed.
        /// </summary>
        private bool IsClosedPastDay_MarsaYn(DateTime _dealdate)
        {
            string strSQL = string.Empty;
            DateTime pastDay = new DateTime();
            string limitday = string.Empty;

            if (GVar.LoginUser.IsAdmin) { return false; }
            if (!GVar.Auth.IsEnabledTermEditYn) { return false; }

            strSQL = (@"SELECT IFNULL(a.limitday, 0) AS limitday " +
                      @"FROM employees AS a " +
                      @"WHERE a.code = " + GVar.LoginUser.UserCode);
            limitday = GVar.Db.ExecuteScalar(strSQL, false);

            if (limitday == "")
            {
                return false;
            }
            if (double.Parse(limitday) <= 0)
            {
                return false;
            }

            // The day arithmetic runs in the database: with limitday 3, pastDay is the date three
            // days before the database's current date.
            strSQL = ("SELECT DATE_FORMAT(CURDATE() - INTERVAL " + limitday + " DAY,'%Y-%m-%d') AS pastday FROM DUAL");
            pastDay = Convert.ToDateTime(GVar.Db.ExecuteScalar(strSQL, false));

            // pastDay has no time part, so a deal date at midnight of that day counts as closed,
            // while the same day with a later time does not.
            if (DateTime.Compare(_dealdate, pastDay) <= 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// With AddonWms, looks up a rack for the typed text within the row's scode. A match stores
        /// its code in rcode and its name in the active editor. No match hides the editor and, if
        /// Enter was pressed, keeps focus on the cell.
        /// </summary>
        private void GridColumn_Rname_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (!GVar.ConfigDB.AddonWms)
            {
                return;
            }

            DataRowView row = (DataRowView)(object)e.Row;

            WmsRackFindWindow.Params parm = new WmsRackFindWindow.Params(((e.Value == null) ? string.Empty : e.Value.ToString()));
            // scode is read from m_dtTableDet through the list index of the validated row handle,
            // and the cast requires an int cell.
            parm.Scode = (int)m_dtTableDet.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["scode"];
            DataRow resrow = TableBase.ShowFindWindow(new WmsRackTable.DataFind(), parm, Window.GetWindow(this));
            if (resrow != null)
            {
                DataRow dtRow = ((DataRowView)(object)e.Row).Row;
                dtRow["rcode"] = resrow["code"];
                dataGrid1.View.ActiveEditor.EditValue = resrow["name"];

                // Ver1.09 : 다른 로케이션으로 수정 시 바코드정보 초기화 
                dtRow["rccode"] = 0;
                dtRow["rcname"] = "(미지정)";
            }
            else
            {
                this.dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }
            }
        }
    }
}
