/*
 * Handles the rows of a stock-move grid. A product lookup result reaches ReturnProdDataTable,
 * which fills the target row with InputProduct and passes it to ProdCellValueChanged. That method
 * checks permissions, saves through RecSave and, for a new row, saves every found product in turn
 * through the table's last row; ReturnProdDataTable then places focus and the editor. Cell
 * validators open dialogs for serial numbers, stock-raising numbers, WMS racks and rack cases, and
 * write the picked values back into the row. Shared state is held in fields such as m_dtTable (the
 * grid's rows), m_findedTable (a copy of the lookup result), m_sProdUuid and m_getSerialNo.
 * Smaller handlers save sort options, narrow the table to the selected rows for printing, and open
 * expiry-date and detail windows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// StockMoveManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class StockMoveManageUC : MdiChildCommon
    {
        /// <summary>
        /// Applies a product lookup result to the grid row at list index _iIndex. Only a reply
        /// whose sUuid equals m_sProdUuid is used. After an optional stock check, the row is filled
        /// and saved, and focus then moves either within the row or to the pname cell of the last
        /// row.
        /// </summary>
        public void ReturnProdDataTable(DataTable _dtTable, int _iIndex, bool _isUpdateMode, string sUuid)
        {
            if (m_sProdUuid != sUuid)
            {
                return;
            }
            // The token is cleared as soon as it matches, so a second reply carrying the same
            // sUuid returns at the check above. A mismatched reply leaves focus and m_iFocusProd
            // untouched.
            m_sProdUuid = string.Empty;

            bool isMoveLast = false;
            // _iIndex is a list index. A negative index means the caller gave no target row, so
            // the focused row's list index takes its place. If nothing is focused, nothing is done.
            if (_iIndex < 0 && this.dataGrid1.View.FocusedRowHandle > -1)
            {
                _iIndex = this.dataGrid1.GetListIndexByRowHandle(this.dataGrid1.View.FocusedRowHandle);
            }
            if (_iIndex < 0)
            {
                m_iFocusProd = 0;
                return;
            }
            var row = this.dataGrid1.GetRow(_iIndex);

            // With the option that blocks moving more than current stock, the quantity checked is
            // the row's own qty for any row but the last of m_dtTable, and the lookup's qty for
            // the last row. With 5 rows and _iIndex 4, for example, the lookup qty is used. If
            // IsCanStockMove refuses, the table is disposed and set to null, so the else branch
            // further down reopens the pname editor instead of filling the row.
            if (GVar.ConfigDB.OptStockCurrentOutDontMove && _dtTable != null && _dtTable.Rows.Count > 0)
            {
                var cRow = m_dtTable.Rows[_iIndex];
                bool isNextRow = (_iIndex != (m_dtTable.Rows.Count - 1)) ? true : false;

                int scode_o = GMod.ConvertToInt(cRow["scode_o"]);
                int ocode_o = GMod.ConvertToInt(cRow["ocode_o"]);
                int pcode = GMod.ConvertToInt(_dtTable.Rows[0]["code"]);
                double qty = 1;
                if (isNextRow)
                {
                    qty = (double)cRow["qty"];
                }
                else
                {
                    qty = GMod.ConvertToDouble(_dtTable.Rows[0]["qty"]);
                }

                if (!DbObject.StockMoveTable.IsCanStockMove(ocode_o, scode_o, pcode, qty, true))
                {
                    _dtTable.Dispose();
                    _dtTable = null;
                }
            }

            
            // The lookup is copied into m_findedTable because ProdCellValueChanged reads every
            // found product from it. If InputProduct fails, the editor reopens on pname of the
            // same row so the user can search again.
            if (_dtTable != null && _dtTable.Rows.Count > 0)
            {
                m_findedTable = null;
                m_findedTable = _dtTable.Copy();
                if (!InputProduct(_iIndex, m_findedTable.Rows[0]))
                {
                    this.dataGrid1.View.HideEditor();
                    this.dataGrid1.CurrentColumn = this.dataGrid1.Columns["pname"];
                    dataview.FocusedRowHandle = this.dataGrid1.GetRowHandleByListIndex(_iIndex);
                    dataview.ShowEditor();
                }
                else
                {
                    // In update mode the row's edit is only ended. For a new entry the row's
                    // changes are accepted and the row is then marked Added, so its RowState reads
                    // Added; RowRejectChanges uses that state to remove the row and add an empty
                    // one when a later check fails.
                    if (_isUpdateMode)
                    {
                        m_dtTable.Rows[_iIndex].EndEdit();
                    }
                    else
                    {
                        m_dtTable.Rows[_iIndex].AcceptChanges();
                        m_dtTable.Rows[_iIndex].SetAdded();
                    }
                    ProdCellValueChanged(this.dataGrid1.GetRowHandleByListIndex(_iIndex), m_dtTable.Rows[_iIndex], m_findedTable);
                    // Focus placement: update mode stays in the row. A new entry jumps to the last
                    // row when there is no tab-stop list or the list has exactly 5 entries;
                    // otherwise the tab-stop list decides.
                    if (_isUpdateMode)
                    {
                        isMoveLast = false;
                    }
                    else if (m_gridTabStops == null)
                    {
                        isMoveLast = true;
                    }
                    else if (m_gridTabStops.Length == 5)
                    {
                        isMoveLast = true;
                    }

                    // m_bTabCheck is true only while focus is moved here and is reset afterwards.
                    int iCurrentIndex = 0;
                    if (!isMoveLast)
                    {
                        m_bTabCheck = true;
                        if (!IsTabStopColumn(this.dataGrid1.CurrentColumn.FieldName))
                        {
                            // The loop finds the current field's position in m_gridTabStops, and
                            // the stop after it becomes the current column. If the field is not in
                            // the list, iCurrentIndex stays 0 and the second stop is chosen. With
                            // 4 stops and the current field at position 3, 3 + 1 is not below 4,
                            // so focus goes to pname of the last row.
                            for (int i = 0; i < m_gridTabStops.Length; i++)
                            {
                                if (m_gridTabStops[i] == this.dataGrid1.CurrentColumn.FieldName)
                                {
                                    iCurrentIndex = i;
                                }
                            }
                            if (iCurrentIndex + 1 < m_gridTabStops.Length)
                            {
                                this.dataGrid1.CurrentColumn = this.dataGrid1.Columns[m_gridTabStops[iCurrentIndex + 1]];
                                dataview.FocusedRowHandle = this.dataGrid1.View.FocusedRowHandle;
                                if (this.dataview.ActiveEditor == null)
                                {
                                    dataview.ShowEditor();
                                }
                            }
                            else
                            {
                                dataview.MoveLastRow();
                                this.dataGrid1.CurrentColumn = this.dataGrid1.Columns["pname"];
                                dataview.FocusedRowHandle = this.dataGrid1.View.FocusedRowHandle;
                                if (this.dataview.ActiveEditor == null)
                                {
                                    dataview.ShowEditor();
                                }
                            }
                        }
                        else
                        {
                            dataview.FocusedRowHandle = this.dataGrid1.View.FocusedRowHandle;
                            if (this.dataview.ActiveEditor == null)
                            {
                                dataview.ShowEditor();
                            }
                        }
                        m_bTabCheck = false;
                    }
                    else
                    {
                        dataview.MoveLastRow();
                        this.dataGrid1.CurrentColumn = this.dataGrid1.Columns["pname"];
                        dataview.FocusedRowHandle = this.dataGrid1.View.FocusedRowHandle;
                        if (this.dataview.ActiveEditor == null)
                        {
                            dataview.ShowEditor();
                        }
                    }
                }
            }
            else
            {
                // A refused or empty lookup leaves the row unchanged and reopens the pname editor
                // on it.
                this.dataGrid1.View.HideEditor();
                this.dataGrid1.CurrentColumn = this.dataGrid1.Columns["pname"];
                dataview.FocusedRowHandle = this.dataGrid1.GetRowHandleByListIndex(_iIndex);
                if (this.dataview.ActiveEditor == null)
                {
                    dataview.ShowEditor();
                }
            }
            // Reset on every path that gets past the token check.
            m_iFocusProd = 0;
        }

        /// <summary>
        /// Saves a row after a product was put into it. _iIndex is a row handle, converted to a
        /// list index below. Rows that fail the permission check are rolled back. A new row saves
        /// every product in m_findedTable; an existing row passes the expiry and lot add-on checks
        /// before RecSave. The whole table is committed only when the save path completes.
        /// </summary>
        private void ProdCellValueChanged(int _iIndex, DataRow _nRow, DataTable _dtTable)
        {
            DataRow nRow = _nRow;

            if (!CheckEditable(_nRow, 0))
            {
                RowRejectChanges(_nRow, _iIndex);
                return;
            }
            int rowIndex = this.dataGrid1.GetListIndexByRowHandle(_iIndex);

            // When m_isChangeCell is false and the user is an office admin, a message is shown and
            // nothing is saved or rolled back.
            if (!m_isChangeCell && GVar.LoginUser.IsOfficeAdmin)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str09142);

                if (this.dataGrid1.View.ActiveEditor != null)
                {
                    this.dataGrid1.View.HideEditor();
                }
                return; 
            }
            // 출고, 입고 창고가 같으면 저장 안함
            if (nRow["sname_o"].ToString() == nRow["sname_i"].ToString() && nRow["sname_o"].ToString() != string.Empty
                && nRow["sname_i"].ToString() != string.Empty)
            {
                // Only a No answer stops the save; Yes goes on with the same warehouse on both
                // sides.
                if (MsgBox.ShowYesNo(J3Main.Properties.Resources.Str04961, GMod.GetApplicationProductName(), false)
                    == MessageBoxResult.No)
                {
                    if (this.dataGrid1.View.ActiveEditor != null)
                    {
                        this.dataGrid1.View.HideEditor();
                    }
                    return;
                }
            }
            
            // A row with no nidx (null, "0" or empty) is new. The first found product is already
            // in the last row from InputProduct and is saved first; each later product is written
            // into the last row and saved on the next pass. With 3 found products, RecSave runs 3
            // times, InputProduct runs twice and the progress dialog is shown because the count is
            // over 1.
            if (nRow["nidx"] == null || nRow["nidx"].ToString() == "0" || nRow["nidx"].ToString() == "")
            {
                int i = 0;
                ProgressDialog f = null;

                if (m_findedTable.Rows.Count > 1)
                {
                    f = new ProgressDialog();
                    f.Show(this.Owner, J3Main.Properties.Resources.Str04963, (double)m_findedTable.Rows.Count);
                }
                
                while (true)
                {
                    RecSave(m_dtTable.Rows[(m_dtTable.Rows.Count - 1)]);
                    i++;
                    if (i >= m_findedTable.Rows.Count)
                    {
                        break;
                    }
                    rowIndex = (m_dtTable.Rows.Count - 1);
                    InputProduct(rowIndex, m_findedTable.Rows[i]);
                    
                    if (f != null)
                    {
                        f.Increase();
                    }
                }
                if (f != null)
                {
                    f.Close();
                }         
                FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC);
            }
            else
            {
                // 소비기한 상품 대차 및 유무 확인하기
                if (GVar.ConfigDB.AddonExpriation == true)
                {
                    string _msg = string.Empty;

                    // Type 2 asks whether the saved row may still be changed. On false, the
                    // returned reason is shown and the row's edits are rolled back.
                    if (DbObject.ExpriationStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 2, out _msg, _nRow["nidx"].ToString()) == false)
                    {
                        System.Windows.MessageBox.Show(_msg, "소비기한상품");
                        this.RowRejectChanges(_nRow, _iIndex);
                        return;
                    }
                }
                // 로트 상품 대차 및 유무 확인하기
                if (GVar.ConfigDB.AddonLotManage == true)
                {
                    string _msg = string.Empty;

                    if (DbObject.MjLotStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 2, out _msg, _nRow["nidx"].ToString()) == false)
                    {
                        System.Windows.MessageBox.Show(_msg, "로트번호상품");
                        this.RowRejectChanges(_nRow, _iIndex);
                        return;
                    }
                }

                // rowIndex is the list index taken before any save, so the amounts are written
                // into the row that was edited.
                if (RecSave(nRow))
                {
                    // Amounts are recomputed after a save from the quantity and unit prices. A
                    // fractional quantity is kept, so a quantity of 2.5 at a price of 100 gives
                    // 250.
                    m_dtTable.Rows[rowIndex]["stockprice"] = GMod.ConvertToDouble(m_dtTable.Rows[rowIndex]["qty"].ToString()) * GMod.ConvertToDouble(m_dtTable.Rows[rowIndex]["price"].ToString());
                    m_dtTable.Rows[rowIndex]["saleamount"] = GMod.ConvertToDouble(m_dtTable.Rows[rowIndex]["qty"].ToString()) * GMod.ConvertToDouble(m_dtTable.Rows[rowIndex]["saleprice"].ToString());
                    FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC);
                }
                else
                {
                    return;
                }
            }
            // Every pending change in the grid table is committed here, even when a new row's save
            // was skipped, so the grid no longer reports these rows as dirty. A failed save of an
            // existing row returns above and stays dirty.
            m_dtTable.AcceptChanges();
        }

        /// <summary>
        /// Runs only for rows that already have an nidx, which means rows that were saved, since
        /// the serial window is keyed to the saved slip number.
        /// </summary>
        private void GridColumn_Serial_Validate(object sender, GridCellValidationEventArgs e)
        {
            DataRow row = ((DataRowView)e.Row).Row;

            if (!string.IsNullOrEmpty(row["nidx"].ToString()))
            {
                UpdateSerial(row, type: 0, continu: true);
            }
        }

        /// <summary>
        /// Opens the serial-number window for a row and writes the chosen serials back as a label.
        /// The window opens only when type is 0 and CheckUseSerial reports that the product uses
        /// serials. qty_old and qty_new pick a delete mode; the default 0/0 opens the window in its
        /// default mode with the row's qty.
        /// </summary>
        private void UpdateSerial(DataRow dtRow, int type = 0, double qty_old = 0.0, double qty_new = 0.0, bool continu = true)
        {
            bool isUse = false;
            if (type == 0)
            {
                isUse = SerialAndDate.Utill.CheckUseSerial((int)dtRow["pcode"]);
            }
            if (isUse)
            {
                double editQty = 0.0;

                SerialAndDate.OutputSerialWindow serialWindow = new SerialAndDate.OutputSerialWindow();
                serialWindow.Owner = this.Owner;
                serialWindow.pcode = (int)dtRow["pcode"];
                serialWindow.pname = dtRow["pname"].ToString();
                serialWindow.pnorm = dtRow["norm"].ToString();
                serialWindow.ocode = GMod.ConvertToInt(dtRow["ocode_o"].ToString());
                serialWindow.scode = GMod.ConvertToInt(dtRow["scode_o"].ToString());
                serialWindow.scode_i = GMod.ConvertToInt(dtRow["scode_i"].ToString());
                serialWindow.ocode_i = GMod.ConvertToInt(dtRow["ocode_i"].ToString());
                serialWindow.slip_midx = (int)dtRow["nidx"];
                serialWindow.slip_seq = 0;
                serialWindow.slip_type = SerialAndDate.SlipType.StockMoveOut;
                serialWindow.qnt = (double)dtRow["qty"];
                serialWindow.type = type;

                // A negative qty_new opens DeleteAll for its absolute value, so -3 gives qnt 3. A
                // drop from qty_old 5 to qty_new 2 opens Delete with qnt 3 and a select count of
                // 2.
                if (qty_new < 0)
                {
                    serialWindow.qnt = Math.Abs(qty_new);
                    serialWindow.mode = SerialAndDate.OutputSerialWindow.WindowMode.DeleteAll;
                    serialWindow.mSelectCount = Math.Abs(qty_new);
                }
                else if (qty_old > qty_new)
                {
                    serialWindow.qnt = qty_old - qty_new;
                    serialWindow.mode = SerialAndDate.OutputSerialWindow.WindowMode.Delete;
                    serialWindow.mSelectCount = qty_new;
                }

                var dialogResult = serialWindow.ShowDialog();
                if (dialogResult == true)
                {
                    var getSerials = serialWindow.listSerial;
                    editQty = serialWindow.qnt; 

                    // Duplicate serials are skipped. Find returns null when a value is absent, so
                    // only values not yet in the list are added.
                    List<string> serialNums = new List<string>();
                    for (int i = 0; i < getSerials.Count; i++)
                    {
                        if (string.IsNullOrEmpty(serialNums.Find(t => t.Equals(getSerials[i]))))
                        {
                            serialNums.Add(getSerials[i]);
                        }
                    }

                    if (serialNums.Count == 0)
                    {
                        m_getSerialNo = string.Empty;
                    }
                    else if (serialNums.Count == 1)
                    {
                        m_getSerialNo = string.Format("{0}", serialNums[0]);
                    }
                    else
                    {
                        // This path runs only when more than one serial was returned.
                        // The label shows the first serial plus how many others were
                        // returned, so 3 serials show the first one and "외 2 건".
                        m_getSerialNo = string.Format("{0} 외 {1} 건", serialNums[0], getSerials.Count - 1);
                    }

                    if (type == 1)
                    {
                        dtRow["expiration_date"] = m_getSerialNo;
                    }
                    else
                    {
                        dtRow["serialno"] = m_getSerialNo;
                    }

                    // The row is committed at once, so the serial label is not left as a pending
                    // change for RecSave.
                    dtRow.EndEdit();
                    dtRow.AcceptChanges();

                    // A quantity returned from the window that differs from the row's qty sets
                    // m_isChangeSerial. The returned quantity is then written into the qty cell of
                    // the focused row.
                    if (editQty != double.Parse(dtRow["qty"].ToString()))
                    {
                        m_isChangeSerial = true;
                    }
                    
                    this.dataGrid1.SetCellValue(dataview.FocusedRowHandle, col_qty, editQty);
                }
            }
        }

        /// <summary>
        /// Returns whether the row may be changed, showing a message only for the office rule. An
        /// _actionType of 1 checks delete rights and any other value checks edit rights. New rows,
        /// meaning a null row or is_new 1, need input rights instead. With the stock-raising
        /// add-on, a row whose nidx is used as move-out or move-in data is refused without a
        /// message.
        /// </summary>
        private bool CheckEditable(DataRow _dRow, int _actionType)
        {
            string title = J3Main.Properties.Resources.Str01779;

            bool isNew = false;
            if (_dRow != null)
            {
                isNew = this.IsNewRow(_dRow);
            }
            else
            {
                isNew = true;
            }
            
            if (isNew == true)
            {
                if (!GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.INPUT))
                {
                    return false;
                }
            }
            else
            {
                if (_actionType == 1)
                {
                    if (!GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.DEL))
                    {
                        return false;
                    }
                    title = J3Main.Properties.Resources.Str00321;
                }
                else if (!GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.EDIT))
                {
                    return false;
                }
            }

            if (GVar.ConfigDB.AddonStockraising)
            {
                int nidx = GMod.ConvertToInt(_dRow["nidx"]);
                int mseq = 0;

                if (Stockrasing.StockRasingUtill.CheckUsingData((int)Stockrasing.StockType.StockMoveOut, nidx, mseq))
                {
                    return false;
                }
                if (Stockrasing.StockRasingUtill.CheckUsingData((int)Stockrasing.StockType.StockMoveIn, nidx, mseq))
                {
                    return false;
                }
            }
            // 창고책임자가 아니면 타 창고는 수정할 수 없음.
            if (!GVar.LoginUser.IsAdminOrOfficeAdmin && (_dRow != null ? _dRow["ocode_o"] : this.dataGrid1.GetFocusedRowCellValue("ocode_o")).ToString() != GVar.LoginUser.OfficeCodeStr)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str04985, GMod.GetApplicationProductName());
                return false;
            }

            return true;
        }

        /// <summary>
        /// A null row counts as new; otherwise only an is_new value of 1 does.
        /// </summary>
        private bool IsNewRow(DataRow _dRow)
        {
            if (_dRow == null)
            {
                return true;
            }

            return Convert.ToInt64(_dRow["is_new"]) == 1 ? true : false;
        }

        /// <summary>
        /// Undoes a row's edits. RejectChanges on an Added row removes it from the table, so an
        /// empty row is added and focus is moved. If the removed row was the last one, the index is
        /// set to -1 and focus moves to the next row; otherwise it moves to the previous row. With
        /// 4 rows, for example, rejecting list index 3 moves next.
        /// </summary>
        private void RowRejectChanges(DataRow dtRow, int _rowHandle)
        {
            if (dtRow.RowState == DataRowState.Added)
            {
                int index = this.dataGrid1.GetListIndexByRowHandle(_rowHandle);
                if (index == (m_dtTable.Rows.Count - 1))
                {
                    index = -1;
                }

                dtRow.RejectChanges();
                this.dataGrid1.UnselectAll();
                this.AddEmptyRow();
                if (index == -1)
                {
                    this.dataview.MoveNextRow();
                }
                else
                {
                    this.dataview.MovePrevRow();
                }
            }
            else
            {
                dtRow.RejectChanges();
            }
        }

        /// <summary>
        /// Opens the stock-raising window for the out side of the row, using its warehouse,
        /// product, quantity and nidx. On OK, the row's stockno shows the first chosen number, plus
        /// " 외 " and the count of the others when more than one was chosen; with 3 picks that is
        /// the first plus "외 2". No picks clear it. Insert then records the in side for scode_i
        /// with the same label.
        /// </summary>
        private void GridColumn_StockNo_Validate(object sender, GridCellValidationEventArgs e)
        {
            DataRow row = ((DataRowView)e.Row).Row;
            J3Main.Stockrasing.OutStockraisinrgWindow StockRaisingWindow = new J3Main.Stockrasing.OutStockraisinrgWindow();
            StockRaisingWindow.ccode = "0";
            StockRaisingWindow.scode = GMod.ConvertToInt(row["scode_o"]);
            StockRaisingWindow.pcode = GMod.ConvertToInt(row["pcode"]);
            StockRaisingWindow.qty = GMod.ConvertToInt(row["qty"]);
            StockRaisingWindow.Owner = this.Owner;
            StockRaisingWindow.slip_type = J3Main.Stockrasing.StockType.StockMoveOut;
            StockRaisingWindow.sType = 4;
            StockRaisingWindow.slipseq = 0;
            StockRaisingWindow.slipmidx = GMod.ConvertToInt(row["nidx"]);
            StockRaisingWindow.pname = row["pname"].ToString();
            StockRaisingWindow.saleDealdate = row["dealdate"].ToString();
            var result = StockRaisingWindow.ShowDialog();
            if (result == true)
            {
                string lblvalue = "";
                if (StockRaisingWindow.mListFinishRowView.Count > 0)
                {
                    if (StockRaisingWindow.mListFinishRowView.Count > 1)
                    {
                        lblvalue = string.Format("{0} 외 {1}", StockRaisingWindow.mListFinishRowView[0].Row["stockno"].ToString(), StockRaisingWindow.mListFinishRowView.Count - 1);
                    }
                    else
                    {
                        lblvalue = string.Format("{0}", StockRaisingWindow.mListFinishRowView[0].Row["stockno"].ToString());
                    }

                    row["stockno"] = lblvalue;
                    row.EndEdit();
                    row.AcceptChanges();

                }
                else if (StockRaisingWindow.mListFinishRowView.Count == 0)
                {
                    row["stockno"] = "";
                    row.EndEdit();
                    row.AcceptChanges();
                }


                J3Main.Stockrasing.StockRasingUtill.Insert(
                        GMod.ConvertToInt(row["pcode"]),
                        GMod.ConvertDbToDouble(row["qty"]),
                        "0",
                        GMod.ConvertToInt(row["scode_i"]),
                        row["dealdate"].ToString(),
                        GMod.ConvertToInt(row["nidx"]),
                        0,
                        J3Main.Stockrasing.StockType.StockMoveIn,
                        lblvalue,
                        0,
                        4);
                // Commits every pending change in the grid table, not only this row's.
                m_dtTable.AcceptChanges();
            }

        }

        #region OfficeCodeEvent - Grid동작(Validate)에서는 새로고침(Refresh)하면 안됩니다.
        /// <summary>
        /// Opens the WMS rack finder for the out or in side, chosen by whether the column is
        /// rname_o, and only when the WMS add-on is on. The search is limited to that side's
        /// warehouse. A picked rack sets the editor text and rack code, and resets the rack case to
        /// "(미지정)" and 0, because a case belongs to one rack. A cancelled search hides the editor.
        /// </summary>
        private void GridColumn_Rname_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (GVar.ConfigDB.AddonWms == false)
            {
                return;
            }

            string ocode = m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)][e.Column.FieldName == "rname_o" ? "ocode_o" : "ocode_i"].ToString();
            string scode = m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)][e.Column.FieldName == "rname_o" ? "scode_o" :"scode_i"].ToString();

            //Scode = Sotck 기준으로 FindControl
            WmsRackFindWindow.Params prm = new WmsRackFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            // The warehouse code must be numeric, so nothing opens until a warehouse is chosen.
            if (string.IsNullOrEmpty(scode))
            {
                this.dataGrid1.View.HideEditor();
                return;
            }
            prm.Scode = int.Parse(scode);

            DataRow dRow = DbObject.TableBase.ShowFindWindow(new DbObject.WmsRackTable.DataFind(), prm, Window.GetWindow(this));
            if (dRow != null)
            {
                this.dataGrid1.View.ActiveEditor.EditValue = dRow["name"];

                if (e.Column.FieldName == "rname_o")
                {
                    this.dataGrid1.SetFocusedRowCellValue("rcode_o", dRow["code"]);
                    this.dataGrid1.SetFocusedRowCellValue("rcname_o", "(미지정)");
                    this.dataGrid1.SetFocusedRowCellValue("rccode_o", 0);
                }
                else
                {
                    this.dataGrid1.SetFocusedRowCellValue("rcode_i", dRow["code"]);
                    this.dataGrid1.SetFocusedRowCellValue("rcname_i", "(미지정)");
                    this.dataGrid1.SetFocusedRowCellValue("rccode_i", 0);
                }
                m_isChangedRow = true;
            }
            else
            {
                this.dataGrid1.View.HideEditor();
            }
        }

        /// <summary>
        /// Shows the rack finder for warehouse _iScode without a search text. Returns the picked
        /// rack's code and name, or -1 and an empty name when nothing is picked.
        /// </summary>
        private int GetRcode(int _iOcode, int _iScode, out string _sRname)
        {
            int _iRcode = -1;
            _sRname = string.Empty;

            WmsRackFindWindow.Params prm = new WmsRackFindWindow.Params("");
            prm.Scode = _iScode;

            DataRow dRow = DbObject.TableBase.ShowFindWindow(new DbObject.WmsRackTable.DataFind(), prm, Window.GetWindow(this));
            if (dRow != null)
            {
                _sRname = dRow["name"].ToString();
                _iRcode = int.Parse(dRow["code"].ToString());
            }

            return _iRcode;
        }

        /// <summary>
        /// Opens the rack-case finder for the side given by the column name when the WMS add-on is
        /// on. The picked case's code goes into rccode_o or rccode_i and marks the row changed; a
        /// cancelled search hides the editor.
        /// </summary>
        private void GridColumn_RCname_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (GVar.ConfigDB.AddonWms == false)
            {
                return;
            }

            // Rack cases are limited to the rack already chosen on the same side, so the rack must
            // be set first. Nothing opens while the rack code is empty.
            string rcodeStr = m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)][e.Column.FieldName == "rcname_o" ? "rcode_o" : "rcode_i"].ToString();
            if (string.IsNullOrEmpty(rcodeStr))
            {
                this.dataGrid1.View.HideEditor();
                return;
            }
            int rcode = int.Parse(rcodeStr);

            WmsRackCaseFindWindow.Params prm = new WmsRackCaseFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            //rcode == Sotck 기준으로 FindControl
            //단, rcode를 상위 코드로 가진 값만 보여주면 됨.
            prm.Rcode = rcode;

            DataRow dRow = DbObject.TableBase.ShowFindWindow(new DbObject.WmsRackCaseTable.DataFind(), prm, Window.GetWindow(this));
            if (dRow != null)
            {
                this.dataGrid1.View.ActiveEditor.EditValue = dRow["name"];
                if (e.Column.FieldName == "rcname_o")
                {
                    this.dataGrid1.SetFocusedRowCellValue("rccode_o", dRow["code"]);
                }
                else
                {
                    this.dataGrid1.SetFocusedRowCellValue("rccode_i", dRow["code"]);
                }
                m_isChangedRow = true;
            }
            else
            {
                this.dataGrid1.View.HideEditor();
            }
        }

        /// <summary>
        /// Shows the rack-case finder for rack _iRcode. Returns the picked case's code and name, or
        /// -1 and an empty name when nothing is picked.
        /// </summary>
        private int GetRCcode(int _iRcode, out string _sRCname)
        {
            int _iRCCode = -1;
            _sRCname = string.Empty;

            WmsRackCaseFindWindow.Params prm = new WmsRackCaseFindWindow.Params("");
            prm.Rcode = _iRcode;

            DataRow dRow = DbObject.TableBase.ShowFindWindow(new DbObject.WmsRackCaseTable.DataFind(), prm, Window.GetWindow(this));
            if (dRow != null)
            {
                _sRCname = dRow["name"].ToString();
                _iRCCode = int.Parse(dRow["code"].ToString());
            }

            return _iRCCode;
        }
        #endregion

        /// <summary>
        /// Stores the warehouse-code sort choice, then unchecks the product-code sort and stores
        /// that as well. After this click the two options are not both saved as checked.
        /// </summary>
        private void chkScodeSort_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("재고이동_창고코드순정렬", this.chkScodeSort.IsChecked.ToString());
            this.chkPcodeSort.IsChecked = false;
            m_cfgForm.SetValue("재고이동_상품코드순정렬", this.chkPcodeSort.IsChecked.ToString());
        }

        /// <summary>
        /// Keeps a full copy in m_dtTable_Temp, then removes from m_dtTable every row whose
        /// position is not among the selected row handles. iCount counts removals, so i - iCount
        /// maps an original position to the current one. With 3 rows and only 1 selected, row 0 is
        /// removed at 0, row 1 is kept, and row 2 is removed at 2 - 1 = 1, which leaves one row.
        /// </summary>
        private void SelectPrint()
        {
            m_dtTable_Temp = m_dtTable.Copy();

            var rows = this.dataGrid1.GetSelectedRowHandles();
            int iCount = 0;
            for (int i = 0; i < m_dtTable_Temp.Rows.Count; i++)
            {
                if (!rows.Contains(i))
                {
                    m_dtTable.Rows.RemoveAt(i - iCount);
                    iCount++;
                }
            }
        }
        
        /// <summary>
        /// Works only with exactly one selected row and shows an error for zero or several. The
        /// office and warehouse come from the out-side combo boxes, not from the row. Unsaved rows
        /// pass 0 as dest_midx.
        /// </summary>
        private void btnExpriyDate_Click(object sender, RoutedEventArgs e)
        {
            if (this.dataGrid1.SelectedItems.Count == 1)
            {
                foreach (DataRowView row in this.dataGrid1.SelectedItems)
                {
                    ExpiryDate.InsertExpiryDateWindow ins = new ExpiryDate.InsertExpiryDateWindow();
                    ins.pcode = GMod.ConvertToInt(row["code"].ToString());
                    ins.pnorm = row["norm"].ToString();
                    ins.qty = GMod.ConvertToDouble(row["qty"].ToString());
                    ins.pname = row["name"].ToString();

                    ins.ocode = GMod.ConvertToInt(this.cmbOffice_out.SelectedValue);
                    ins.scode = GMod.ConvertToInt(this.cmbStoreHouses_out.SelectedValue);
                    ins.ccode = "0";
                    if (!string.IsNullOrEmpty(row["nidx"].ToString()))
                    {
                        ins.dest_midx = GMod.ConvertToInt(row["nidx"].ToString());
                    }
                    else
                    {
                        ins.dest_midx = 0;
                    }
                    ins.dest_seq = 0;
                    ins.type = 3;

                    ins.ShowDialog();
                }
            }
            else if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MjLib.MsgBox.ShowError("선택된 상품이 없습니다.", "");
            }
            else
            {
                MjLib.MsgBox.ShowError("한가지 상품만 선택해주시기 바랍니다.", "");
            }
        }

        private void ButtonEditSettings_DefaultButtonClick_mdeqsuply(object sender, RoutedEventArgs e)
        {
            // The dialog is opened through the dispatcher, so it appears after the button click
            // has finished processing.
            this.Dispatcher.BeginInvoke(new Action(MdeqsuplyButtonClick));
        }

        /// <summary>
        /// Opens the detail list for the focused row only when it has both an nidx and an mdeqsuply
        /// value. The row's quantity and its in and out office and warehouse codes are passed as
        /// strings.
        /// </summary>
        private void MdeqsuplyButtonClick()
        {
            int iRowhandle = this.dataGrid1.View.FocusedRowHandle;
            var row = this.dataGrid1.GetRow(iRowhandle) as DataRowView;

            if (row["nidx"].ToString().Equals("") || row["mdeqsuply"].ToString().Equals(""))
            {
                return;
            }

            new RenlevikStockMoveList()
            {
                Owner = this.Owner,
                m_midx = row["nidx"].ToString(),
                m_totalqty = row["qty"].ToString(),
                m_ocodei = row["ocode_i"].ToString(),
                m_ocodeo = row["ocode_o"].ToString(),
                m_scodei = row["scode_i"].ToString(),
                m_scodeo = row["scode_o"].ToString()
            }.ShowDialog();

            
        }
    }
}
