/*
 * Handles each edited cell in the stock-move grid and drives the whole edit-to-save path from one
 * handler. It first drops events gated by the shared flags m_isChangedRow and m_isWmsChangedRow.
 * It then turns away edits that CheckEditable, the expiry or lot checks, or the column rules
 * refuse. Next it keeps the warehouse, rack and rack-case columns of the in and out sides in step
 * with an edited location code, and with the WMS add-on it refuses a move whose two sides resolve
 * to the same rack case. For quantity columns it recomputes qty, price and the two amounts, then
 * saves the row, or for a new row edited in pname saves one row per product in m_findedTable, and
 * finally accepts every change in m_dtTable.
 */
namespace J3Main
{
    using DevExpress.Xpf.Grid;
    using MjLib;
    using MjWpfForms;
    using System;
    using System.Data;
    using System.Windows;
    using System.Windows.Threading;

	public partial class StockMoveManageUC : MdiChildCommon
	{
        /// <summary>
        /// Most early returns skip both the save and the AcceptChanges at the end, so the DataTable
        /// keeps those rows in a modified state. A later RejectChanges can still roll them back to
        /// the last accepted values.
        /// </summary>
        private void Grid_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Only read inside the WMS branch, where it tells a row that already has an nidx (a
            // saved record) from one that has none.
            bool hasRecord = false;
            // The == here compares the two boxed objects as references. When the event hands back
            // the very same object for both, the handler stops before any check or save.
            if (e.OldValue == e.Value)
            {
                return;
            }
            // Values are read through this view's Row. Writes to derived columns go through
            // m_dtTable.Rows at the list index that GetListIndexByRowHandle gives for the same
            // handle.
            DataRowView dataRowView = (DataRowView)dataGrid1.GetRow(e.RowHandle);
            // An event raised while m_isChangedRow is set is swallowed and the flag is cleared.
            // With WMS on, the event is let through only if m_isWmsChangedRow is also set, and
            // then both flags are cleared. The WMS refusals further down set m_isWmsChangedRow to
            // true for this purpose.
            if (m_isChangedRow)
            {
                if (GVar.ConfigDB.AddonWms)
                {
                    if (!m_isWmsChangedRow)
                    {
                        m_isChangedRow = false;
                        return;
                    }
                    m_isWmsChangedRow = false;
                    m_isChangedRow = false;
                }
                else
                {
                    m_isChangedRow = false;
                    return;
                }
            }
            // When the row may not be edited, RowRejectChanges restores it and the open editor is
            // closed. Nothing is saved.
            if (!CheckEditable(dataRowView.Row, 0))
            {
                RowRejectChanges(dataRowView.Row, e.RowHandle);
                dataGrid1.View.HideEditor();
                return;
            }
            // The typed value is not reverted here. Only the editor is closed, so the row keeps
            // the new value unsaved until something accepts or rejects it.
            if (!m_isChangeCell && GVar.LoginUser.IsOfficeAdmin)
            {
                MessageBox.Show(Properties.Resources.Str09142);
                if (dataGrid1.View.ActiveEditor != null)
                {
                    dataGrid1.View.HideEditor();
                }
                return;
            }
            // Rows flagged 1 in expriation_yn are checked against the database by their nidx, in
            // mode 2. On refusal the returned text is shown and the row is restored.
            if (GVar.ConfigDB.AddonExpriation && Convert.ToSByte(dataRowView.Row["expriation_yn"]) == 1)
            {
                string msgText = string.Empty;
                if (!DbObject.ExpriationStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 2, out msgText, dataRowView.Row["nidx"].ToString(), false))
                {
                    MessageBox.Show(msgText, "소비기한상품");
                    RowRejectChanges(dataRowView.Row, e.RowHandle);
                    return;
                }
            }
            // The same check as above, for rows flagged 1 in mj_lot_yn, using the lot-stock table
            // instead of the expiry one.
            if (GVar.ConfigDB.AddonLotManage && Convert.ToSByte(dataRowView.Row["mj_lot_yn"]) == 1)
            {
                string msgText = string.Empty;
                if (!DbObject.MjLotStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 2, out msgText, dataRowView.Row["nidx"].ToString(), false))
                {
                    MessageBox.Show(msgText, "로트번호상품");
                    RowRejectChanges(dataRowView.Row, e.RowHandle);
                    return;
                }
            }
            // This triggers only when the event's column and the grid's current column are both
            // norm. The old value is written straight back into the row, and the editor is left
            // open.
            if (e.Column.FieldName == "norm" && dataGrid1.CurrentColumn.FieldName == "norm")
            {
                MessageBox.Show(Properties.Resources.Str04969, GMod.GetApplicationProductName());
                dataRowView.Row[e.Column.FieldName] =  e.OldValue;
                return;
            }
            // Unlike norm, the stockprice value is not written back; the editor is closed and the
            // handler stops. Both amount columns are recomputed by this handler itself further
            // down.
            if (e.Column.FieldName == "stockprice" && dataGrid1.CurrentColumn.FieldName == "stockprice")
            {
                MessageBox.Show(Properties.Resources.Str04960, GMod.GetApplicationProductName());
                if (dataGrid1.View.ActiveEditor != null)
                {
                    dataGrid1.View.HideEditor();
                }
                return;
            }
            // Clearing mdeqsuply to an empty text ends the handler, so the empty value is neither
            // saved nor accepted.
            if (e.Column.FieldName == "mdeqsuply" && e.OldValue != e.Value && e.Value.ToString().Equals(""))
            {
                return;
            }
            // The WMS branch keeps three levels in step on each side: warehouse (scode/sname),
            // rack (rcode/rname) and rack case (rccode/rcname). The _i or _o suffix of the edited
            // column picks which side's columns are written.
            if (GVar.ConfigDB.AddonWms)
            {
                if (dataRowView.Row["nidx"].ToString() == "")
                {
                    hasRecord = false;
                }
                else
                {
                    hasRecord = true;
                }
                // Saved rows get checked lookups through GetRcode and GetRCcode, where -1 means
                // nothing could be chosen. Unsaved rows take the first entry that each table's
                // GetFirstData returns, with no -1 or same-location check.
                if (hasRecord)
                {
                    // An ocode edit resolves everything below it. The warehouse comes from
                    // StoreHousesTable by the new code, the rack from GetRcode with that code and
                    // warehouse, and the rack case from GetRCcode with that rack.
                    if (e.Column.FieldName == "ocode_i" || e.Column.FieldName == "ocode_o")
                    {
                        int storeCode = 0;
                        string storeName = string.Empty;
                        string storeNameColumn = "sname_i";
                        string storeCodeColumn = "scode_i";
                        if (e.Column.FieldName == "ocode_o")
                        {
                            storeNameColumn = "sname_o";
                            storeCodeColumn = "scode_o";
                        }
                        // The edited cell must hold integer text, because int.Parse throws a
                        // FormatException on empty or non-numeric text. The same holds for every
                        // int.Parse on a grid cell below.
                        storeCode = DbObject.StoreHousesTable.GetFirstData(GVar.Db, int.Parse(dataGrid1.GetCellValue(e.RowHandle, e.Column.FieldName).ToString()), out storeName, false);
                        int rcode = 0;
                        string rackName = string.Empty;
                        string rackNameColumn = "rname_i";
                        string rackCodeColumn = "rcode_i";
                        rcode = GetRcode(int.Parse(dataGrid1.GetCellValue(e.RowHandle, e.Column.FieldName).ToString()), storeCode, out rackName);
                        if (e.Column.FieldName == "ocode_o")
                        {
                            rackNameColumn = "rname_o";
                            rackCodeColumn = "rcode_o";
                        }
                        // A -1 rack stops the edit before anything is written. The flag set below
                        // lets the next change event past the gate at the top when WMS is on.
                        if (rcode == -1)
                        {
                            MessageBox.Show("[랙]을 선택하여 주십시오.", GMod.GetApplicationProductName());
                            if (dataGrid1.View.ActiveEditor != null)
                            {
                                dataGrid1.View.HideEditor();
                            }
                            m_isWmsChangedRow = true;
                            return;
                        }
                        int rccode = 0;
                        string rcname = string.Empty;
                        string rackCaseNameColumn = "rcname_i";
                        string rackCaseCodeColumn = "rccode_i";
                        rccode = GetRCcode(rcode, out rcname);
                        if (e.Column.FieldName == "ocode_o")
                        {
                            rackCaseNameColumn = "rcname_o";
                            rackCaseCodeColumn = "rccode_o";
                        }
                        if (rccode == -1)
                        {
                            MessageBox.Show("[랙케이스]를 선택하여 주십시오.", GMod.GetApplicationProductName());
                            if (dataGrid1.View.ActiveEditor != null)
                            {
                                dataGrid1.View.HideEditor();
                            }
                            m_isWmsChangedRow = true;
                            return;
                        }
                        // Editing the out side compares the freshly looked-up out warehouse, rack
                        // and case with the row's in columns, plus ocode_o against ocode_i. For
                        // example, with scode_i 3, rcode_i 7 and rccode_i 12, and both ocodes
                        // equal, an ocode_o that resolves to 3, 7 and 12 is refused.
                        if (e.Column.FieldName == "ocode_o")
                        {
                            if (storeCode.ToString() == dataRowView.Row["scode_i"].ToString() && rcode.ToString() == dataRowView.Row["rcode_i"].ToString() && dataRowView.Row["ocode_o"].ToString() == dataRowView.Row["ocode_i"].ToString() && rccode.ToString() == dataRowView.Row["rccode_i"].ToString())
                            {
                                MessageBox.Show("입고 [랙케이스]와 출고 [랙케이스]가 동일하여 처리할 수 없습니다.", GMod.GetApplicationProductName());
                                if (dataGrid1.View.ActiveEditor != null)
                                {
                                    dataGrid1.View.HideEditor();
                                }
                                m_isWmsChangedRow = true;
                                return;
                            }
                        }
                        else if (dataRowView.Row["scode_o"].ToString() == storeCode.ToString() && dataRowView.Row["rcode_o"].ToString() == rcode.ToString() && dataRowView.Row["ocode_o"].ToString() == dataRowView.Row["ocode_i"].ToString() && dataRowView.Row["rccode_o"].ToString() == rccode.ToString())
                        {
                            MessageBox.Show("입고 [랙케이스]와 출고 [랙케이스]가 동일하여 처리할 수 없습니다.", GMod.GetApplicationProductName());
                            if (dataGrid1.View.ActiveEditor != null)
                            {
                                dataGrid1.View.HideEditor();
                            }
                            m_isWmsChangedRow = true;
                            return;
                        }
                        // The derived columns are written only after every lookup and both
                        // same-location checks have passed. A refused edit therefore leaves the
                        // warehouse, rack and case columns as they were.
                        m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][storeCodeColumn] = storeCode;
                        m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][storeNameColumn] = storeName;
                        m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][rackCodeColumn] = rcode;
                        m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][rackNameColumn] = rackName;
                        m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][rackCaseCodeColumn] = rccode;
                        m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][rackCaseNameColumn] = rcname;
                    }
                    // A warehouse edit keeps the side's ocode. It picks the rack by that ocode and
                    // the new warehouse code, then the rack case from the rack.
                    if (e.Column.FieldName == "scode_i" || e.Column.FieldName == "scode_o")
                    {
                        int rcode = 0;
                        string rackName = string.Empty;
                        string rackNameColumn = "rname_i";
                        string rackCodeColumn = "rcode_i";
                        string outerCodeColumn = "ocode_i";
                        if (e.Column.FieldName == "scode_o")
                        {
                            rackNameColumn = "rname_o";
                            rackCodeColumn = "rcode_o";
                            outerCodeColumn = "ocode_o";
                        }
                        // Both the side's ocode cell and the edited scode cell must hold integer
                        // text for these two int.Parse calls.
                        rcode = GetRcode(int.Parse(dataGrid1.GetCellValue(e.RowHandle, outerCodeColumn).ToString()), int.Parse(dataGrid1.GetCellValue(e.RowHandle, e.Column.FieldName).ToString()), out rackName);
                        if (rcode == -1)
                        {
                            MessageBox.Show("[랙]을 선택하여 주십시오.", GMod.GetApplicationProductName());
                            if (dataGrid1.View.ActiveEditor != null)
                            {
                                dataGrid1.View.HideEditor();
                            }
                            m_isWmsChangedRow = true;
                            return;
                        }
                        int rccode = 0;
                        string rcname = string.Empty;
                        string rackCaseNameColumn = "rcname_i";
                        string rackCaseCodeColumn = "rccode_i";
                        if (e.Column.FieldName == "scode_o")
                        {
                            rackCaseNameColumn = "rcname_o";
                            rackCaseCodeColumn = "rccode_o";
                        }
                        rccode = GetRCcode(rcode, out rcname);
                        if (rccode == -1)
                        {
                            MessageBox.Show("[랙케이스]를 선택하여 주십시오.", GMod.GetApplicationProductName());
                            if (dataGrid1.View.ActiveEditor != null)
                            {
                                dataGrid1.View.HideEditor();
                            }
                            m_isWmsChangedRow = true;
                            return;
                        }
                        if (e.Column.FieldName == "scode_o")
                        {
                            // Here the row's scode_o already holds the new value, so it is
                            // compared directly with scode_i. The rack and case come from the
                            // lookups.
                            if (dataRowView.Row["scode_o"].ToString() == dataRowView.Row["scode_i"].ToString() && rcode.ToString() == dataRowView.Row["rcode_i"].ToString() && dataRowView.Row["ocode_o"].ToString() == dataRowView.Row["ocode_i"].ToString() && rccode.ToString() == dataRowView.Row["rccode_i"].ToString())
                            {
                                MessageBox.Show("입고 [랙케이스]와 출고 [랙케이스]가 동일하여 처리할 수 없습니다.", GMod.GetApplicationProductName());
                                if (dataGrid1.View.ActiveEditor != null)
                                {
                                    dataGrid1.View.HideEditor();
                                }
                                m_isWmsChangedRow = true;
                                return;
                            }
                        }
                        else if (dataRowView.Row["scode_o"].ToString() == dataRowView.Row["scode_i"].ToString() && dataRowView.Row["rcode_o"].ToString() == rcode.ToString() && dataRowView.Row["ocode_o"].ToString() == dataRowView.Row["ocode_i"].ToString() && dataRowView.Row["rccode_o"].ToString() == rccode.ToString())
                        {
                            MessageBox.Show("입고 [랙케이스]와 출고 [랙케이스]가 동일하여 처리할 수 없습니다.", GMod.GetApplicationProductName());
                            if (dataGrid1.View.ActiveEditor != null)
                            {
                                dataGrid1.View.HideEditor();
                            }
                            m_isWmsChangedRow = true;
                            return;
                        }
                        // The warehouse columns are left untouched because the user set them. Only
                        // the rack and rack case of the edited side are filled in.
                        m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][rackCodeColumn] = rcode;
                        m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][rackNameColumn] = rackName;
                        m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][rackCaseCodeColumn] = rccode;
                        m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][rackCaseNameColumn] = rcname;
                    }
                    // A rack edit only needs the rack case, taken from GetRCcode for the new rack
                    // code.
                    if (e.Column.FieldName == "rcode_i" || e.Column.FieldName == "rcode_o")
                    {
                        int rccode = 0;
                        string rcname = string.Empty;
                        string rackCaseNameColumn = "rcname_i";
                        string rackCaseCodeColumn = "rccode_i";
                        if (e.Column.FieldName == "rcode_o")
                        {
                            rackCaseNameColumn = "rcname_o";
                            rackCaseCodeColumn = "rccode_o";
                        }
                        rccode = GetRCcode(int.Parse(dataGrid1.GetCellValue(e.RowHandle, e.Column.FieldName).ToString()), out rcname);
                        if (rccode == -1)
                        {
                            MessageBox.Show("[랙케이스]를 선택하여 주십시오.", GMod.GetApplicationProductName());
                            if (dataGrid1.View.ActiveEditor != null)
                            {
                                dataGrid1.View.HideEditor();
                            }
                            m_isWmsChangedRow = true;
                            return;
                        }
                        // The warehouse, rack and ocode columns are compared as stored in the row.
                        // Only the rack case comes from the lookup.
                        if (e.Column.FieldName == "rcode_o")
                        {
                            if (dataRowView.Row["scode_o"].ToString() == dataRowView.Row["scode_i"].ToString() && dataRowView.Row["rcode_o"].ToString() == dataRowView.Row["rcode_i"].ToString() && dataRowView.Row["ocode_o"].ToString() == dataRowView.Row["ocode_i"].ToString() && rccode.ToString() == dataRowView.Row["rccode_i"].ToString())
                            {
                                MessageBox.Show("입고 [랙케이스]와 출고 [랙케이스]가 동일하여 처리할 수 없습니다.", GMod.GetApplicationProductName());
                                if (dataGrid1.View.ActiveEditor != null)
                                {
                                    dataGrid1.View.HideEditor();
                                }
                                m_isWmsChangedRow = true;
                                return;
                            }
                        }
                        else if (dataRowView.Row["scode_o"].ToString() == dataRowView.Row["scode_i"].ToString() && dataRowView.Row["rcode_o"].ToString() == dataRowView.Row["rcode_i"].ToString() && dataRowView.Row["ocode_o"].ToString() == dataRowView.Row["ocode_i"].ToString() && dataRowView.Row["rccode_o"].ToString() == rccode.ToString())
                        {
                            MessageBox.Show("입고 [랙케이스]와 출고 [랙케이스]가 동일하여 처리할 수 없습니다.", GMod.GetApplicationProductName());
                            if (dataGrid1.View.ActiveEditor != null)
                            {
                                dataGrid1.View.HideEditor();
                            }
                            m_isWmsChangedRow = true;
                            return;
                        }
                        // Only the rack-case pair is written, and only after the same-location
                        // check has passed.
                        m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][rackCaseCodeColumn] = rccode;
                        m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][rackCaseNameColumn] = rcname;
                    }
                    // This last check runs for every edit of a saved WMS row, whatever the column,
                    // including ones none of the blocks above handle. It compares all four in/out
                    // pairs as the row now stands.
                    if (dataRowView.Row["scode_o"].ToString() == dataRowView.Row["scode_i"].ToString() && dataRowView.Row["rcode_o"].ToString() == dataRowView.Row["rcode_i"].ToString() && dataRowView.Row["ocode_o"].ToString() == dataRowView.Row["ocode_i"].ToString() && dataRowView.Row["rccode_o"].ToString() == dataRowView.Row["rccode_i"].ToString())
                    {
                        MessageBox.Show("입고 [랙케이스]와 출고 [랙케이스]가 동일하여 처리할 수 없습니다.", GMod.GetApplicationProductName());
                        if (dataGrid1.View.ActiveEditor != null)
                        {
                            dataGrid1.View.HideEditor();
                        }
                        m_isWmsChangedRow = true;
                        return;
                    }
                }
                else
                {
                    // An unsaved row under WMS fills in the first matching entries without asking.
                    // For an ocode edit that means the warehouse for the code, then the first rack
                    // of that warehouse, then the first case of that rack.
                    if (e.Column.FieldName == "ocode_i" || e.Column.FieldName == "ocode_o")
                    {
                        int storeCode = default(int);
                        string storeName = string.Empty;
                        string storeNameColumn = "sname_i";
                        string storeCodeColumn = "scode_i";
                        if (e.Column.FieldName == "ocode_o")
                        {
                            storeNameColumn = "sname_o";
                            storeCodeColumn = "scode_o";
                        }
                        storeCode = DbObject.StoreHousesTable.GetFirstData(GVar.Db, int.Parse(dataGrid1.GetCellValue(e.RowHandle, e.Column.FieldName).ToString()), out storeName, false);
                        m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][storeCodeColumn] = storeCode;
                        m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][storeNameColumn] = storeName;
                        if (GVar.ConfigDB.AddonWms)
                        {
                            int rcode = 0;
                            string rackName = string.Empty;
                            string rackNameColumn = "rname_i";
                            string rackCodeColumn = "rcode_i";
                            if (e.Column.FieldName == "ocode_o")
                            {
                                rackNameColumn = "rname_o";
                                rackCodeColumn = "rcode_o";
                            }
                            // The rack is the first one WmsRackTable returns for the warehouse,
                            // and the rack case below is the first one for that rack.
                            rcode = DbObject.WmsRackTable.GetFirstData(GVar.Db, storeCode, out rackName);
                            m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][rackCodeColumn] = rcode;
                            m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][rackNameColumn] = rackName;
                            int rccode = 0;
                            string rcname = string.Empty;
                            string rackCaseNameColumn = "rcname_i";
                            string rackCaseCodeColumn = "rccode_i";
                            if (e.Column.FieldName == "ocode_o")
                            {
                                rackCaseNameColumn = "rcname_o";
                                rackCaseCodeColumn = "rccode_o";
                            }
                            rccode = DbObject.WmsRackCaseTable.GetFirstData(GVar.Db, rcode, out rcname);
                            m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][rackCaseCodeColumn] = rccode;
                            m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][rackCaseNameColumn] = rcname;
                        }
                    }
                    // A warehouse edit on an unsaved row fills in the first rack of the new
                    // warehouse, then the first case of that rack.
                    if (e.Column.FieldName == "scode_i" || e.Column.FieldName == "scode_o")
                    {
                        int rcode = 0;
                        string rackName = string.Empty;
                        string rackNameColumn = "rname_i";
                        string rackCodeColumn = "rcode_i";
                        if (e.Column.FieldName == "scode_o")
                        {
                            rackNameColumn = "rname_o";
                            rackCodeColumn = "rcode_o";
                        }
                        rcode = DbObject.WmsRackTable.GetFirstData(GVar.Db, int.Parse(dataGrid1.GetCellValue(e.RowHandle, e.Column.FieldName).ToString()), out rackName);
                        m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][rackCodeColumn] = rcode;
                        m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][rackNameColumn] = rackName;
                        int rccode = 0;
                        string rcname = string.Empty;
                        string rackCaseNameColumn = "rcname_i";
                        string rackCaseCodeColumn = "rccode_i";
                        if (e.Column.FieldName == "scode_o")
                        {
                            rackCaseNameColumn = "rcname_o";
                            rackCaseCodeColumn = "rccode_o";
                        }
                        rccode = DbObject.WmsRackCaseTable.GetFirstData(GVar.Db, rcode, out rcname);
                        m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][rackCaseCodeColumn] = rccode;
                        m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][rackCaseNameColumn] = rcname;
                    }
                    // A rack edit on an unsaved row fills in only the first case of the new rack.
                    if (e.Column.FieldName == "rcode_i" || e.Column.FieldName == "rcode_o")
                    {
                        int rccode = 0;
                        string rcname = string.Empty;
                        string rackCaseNameColumn = "rcname_i";
                        string rackCaseCodeColumn = "rccode_i";
                        if (e.Column.FieldName == "rcode_o")
                        {
                            rackCaseNameColumn = "rcname_o";
                            rackCaseCodeColumn = "rccode_o";
                        }
                        rccode = DbObject.WmsRackCaseTable.GetFirstData(GVar.Db, int.Parse(dataGrid1.GetCellValue(e.RowHandle, e.Column.FieldName).ToString()), out rcname);
                        m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][rackCaseCodeColumn] = rccode;
                        m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][rackCaseNameColumn] = rcname;
                    }
                }
                // RejectChanges reverts every pending change in the row, not just serialno, and
                // the handler stops before saving.
                if (e.Column.FieldName == "serialno")
                {
                    dataRowView.Row.RejectChanges();
                    return;
                }
            }
            else
            {
                // The yes/no dialog appears only when both warehouse names are non-empty and
                // equal. Answering No closes the editor and stops without reverting; answering Yes
                // carries on to the save.
                if (dataRowView.Row["sname_o"].ToString() == dataRowView.Row["sname_i"].ToString() && dataRowView.Row["sname_o"].ToString() != string.Empty && dataRowView.Row["sname_i"].ToString() != string.Empty && MsgBox.ShowYesNo(Properties.Resources.Str04961, GMod.GetApplicationProductName(), false) == MessageBoxResult.No)
                {
                    if (dataGrid1.View.ActiveEditor != null)
                    {
                        dataGrid1.View.HideEditor();
                    }
                    return;
                }
                // Without WMS, serialno edits are also reverted row-wide, after the warehouse-name
                // question.
                if (e.Column.FieldName == "serialno")
                {
                    dataRowView.Row.RejectChanges();
                    return;
                }
                // Without WMS, an ocode edit fills in only the warehouse code and name of its
                // side. No rack columns are touched.
                if (e.Column.FieldName == "ocode_i" || e.Column.FieldName == "ocode_o")
                {
                    int storeCode = 0;
                    string storeName = string.Empty;
                    string storeNameColumn = "sname_i";
                    string storeCodeColumn = "scode_i";
                    if (e.Column.FieldName == "ocode_o")
                    {
                        storeNameColumn = "sname_o";
                        storeCodeColumn = "scode_o";
                    }
                    storeCode = DbObject.StoreHousesTable.GetFirstData(GVar.Db, int.Parse(dataGrid1.GetCellValue(e.RowHandle, e.Column.FieldName).ToString()), out storeName, false);
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][storeCodeColumn] = storeCode;
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][storeNameColumn] = storeName;
                }
            }
            // Any quantity column edit recomputes qty and, for non-empty input, price and both
            // amounts. An empty new value skips this whole block and goes straight to saving.
            if (e.Column.FieldName == "qty_box" || e.Column.FieldName == "qty_ea" || e.Column.FieldName == "qty" || e.Column.FieldName == "qty_bowl")
            {
                if (e.Value.ToString() != string.Empty)
                {
                    if (dataGrid1.GetCellValue(e.RowHandle, "qty").ToString() != string.Empty)
                    {
                        double.Parse(dataGrid1.GetCellValue(e.RowHandle, "qty").ToString());
                    }
                    double totalQty = 0.0;
                    double qtyBox = 0.0;
                    double qtyEa = 0.0;
                    double qtyBowl = 0.0;
                    int packQty = 0;
                    int bowlPackQty = 0;
                    // The pack sizes come from the table row through ConvertToInt. A value of 0 or
                    // less in each case below means the product has no box (or bowl) packing.
                    packQty = GMod.ConvertToInt(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["packqty"].ToString());
                    bowlPackQty = GMod.ConvertToInt(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["bowlpackqty"].ToString());
                    if (e.Column.FieldName == "qty_box" || e.Column.FieldName == "qty_ea" || e.Column.FieldName == "qty_bowl")
                    {
                        if (e.Value.ToString() != string.Empty)
                        {
                            double enteredBox;
                            double enteredEa;
                            // With bowls in use and neither pack size set, the total is just
                            // qty_ea, which must then parse as a number. Otherwise box, bowl and
                            // ea are read with empty text taken as 0 and combined by
                            // CalculateBoxToQty.
                            if (GVar.IsBowlUse)
                            {
                                if (packQty <= 0 && bowlPackQty <= 0)
                                {
                                    totalQty = double.Parse(dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString());
                                }
                                else
                                {
                                    string boxText = dataGrid1.GetCellValue(e.RowHandle, "qty_box").ToString();
                                    string eaText = dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString();
                                    string bowlText = dataGrid1.GetCellValue(e.RowHandle, "qty_bowl").ToString();
                                    qtyBox = ((!(boxText == string.Empty)) ? double.Parse(dataGrid1.GetCellValue(e.RowHandle, "qty_box").ToString()) : 0.0);
                                    qtyEa = ((!(eaText == string.Empty)) ? double.Parse(dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString()) : 0.0);
                                    qtyBowl = ((!(bowlText == string.Empty)) ? double.Parse(dataGrid1.GetCellValue(e.RowHandle, "qty_bowl").ToString()) : 0.0);
                                    GMod.CalculateBoxToQty(packQty, bowlPackQty, qtyBox, qtyBowl, qtyEa, out totalQty);
                                }
                            }
                            else if (packQty <= 0)
                            {
                                totalQty = double.Parse(dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString());
                            }
                            else
                            {
                                string boxText = dataGrid1.GetCellValue(e.RowHandle, "qty_box").ToString();
                                string eaText = dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString();
                                enteredBox = ((!(boxText == string.Empty)) ? GMod.ConvertToDouble(dataGrid1.GetCellValue(e.RowHandle, "qty_box").ToString()) : 0.0);
                                enteredEa = ((!(eaText == string.Empty)) ? GMod.ConvertToDouble(dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString()) : 0.0);
                                GMod.CalculateBoxToQty(packQty, enteredBox, enteredEa, out totalQty);
                            }
                        }
                        else
                        {
                            totalQty = double.Parse(e.Value.ToString());
                        }
                    }
                    else
                    {
                        // When the qty column itself was edited, the typed value is the total, and
                        // the box split is rebuilt from it further down.
                        totalQty = double.Parse(e.Value.ToString());
                    }
                    // IsCheckQtyInputLimit returns a list whose item 0 is text for a bool and item
                    // 1 is the message to show. A failed check reverts the whole row and stops
                    // before qty is written.
                    m_ListLimitQtyCheckResult.Clear();
                    m_ListLimitQtyCheckResult = GMod.IsCheckQtyInputLimit(totalQty);
                    if (!bool.Parse(m_ListLimitQtyCheckResult[0]))
                    {
                        MsgBox.ShowError(m_ListLimitQtyCheckResult[1], "");
                        dataRowView.Row.RejectChanges();
                        return;
                    }
                    // qty is written first because the amounts below read it back from the row.
                    // The price comes from GetBuyPrice with the product, out warehouse, deal date,
                    // total and nidx, and dealdate must parse as a DateTime.
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty"] = totalQty;
                    if (e.Column.FieldName == "qty_box" || e.Column.FieldName == "qty_ea" || e.Column.FieldName == "qty" || e.Column.FieldName == "qty_bowl")
                    {
                        if (e.Value.ToString() != string.Empty)
                        {
                            m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["price"] = GetBuyPrice(dataGrid1.GetCellValue(e.RowHandle, "pcode").ToString(), dataGrid1.GetCellValue(e.RowHandle, "scode_o").ToString(), DateTime.Parse(dataGrid1.GetCellValue(e.RowHandle, "dealdate").ToString()), totalQty, GMod.ConvertToInt(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["nidx"].ToString()));
                            // Both amounts keep a fractional qty. For example, a qty of 2.5 at a
                            // price of 100 gives 250.
                            m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["stockprice"] = GMod.ConvertToDouble(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty"].ToString()) * GMod.ConvertToDouble(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["price"].ToString());
                            m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["saleamount"] = GMod.ConvertToDouble(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty"].ToString()) * GMod.ConvertToDouble(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["saleprice"].ToString());
                            // Only a direct qty edit splits the total back into box, (bowl) and
                            // ea. BeginDataUpdate and EndDataUpdate wrap the writes so the grid
                            // refreshes once instead of once per column.
                            if (e.Column.FieldName == "qty")
                            {
                                dataGrid1.BeginDataUpdate();
                                if (GVar.IsBowlUse)
                                {
                                    GMod.CalculateQtyToBox(totalQty, packQty, bowlPackQty, out qtyBox, out qtyBowl, out qtyEa);
                                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty_box"] = qtyBox;
                                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty_bowl"] = qtyBowl;
                                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty_ea"] = qtyEa;
                                }
                                else
                                {
                                    GMod.CalculateQtyToBox(totalQty, packQty, out qtyBox, out qtyEa);
                                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty_box"] = qtyBox;
                                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty_ea"] = qtyEa;
                                }
                                dataGrid1.EndDataUpdate();
                            }
                        }
                    }
                    // With OptUdiEasy also on, the row is refreshed here after the quantity change
                    // and again after the save.
                    if (GVar.ConfigDB.AddonRenlevik && GVar.ConfigDB.OptUdiEasy)
                    {
                        RefreshRowRenlevikSuply(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]);
                    }
                }
            }
            // The row for saving is taken from the event's own row. The list index is kept so the
            // loop below can reuse the variable.
            DataRow dataRow = ((DataRowView)e.Row).Row;
            int listIndex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);
            // A row with no nidx (null, "0" or empty) is new. It is saved only when pname was
            // edited; any other column returns without saving, without the refresh below and
            // without AcceptChanges.
            if (dataRow["nidx"] == null || dataRow["nidx"].ToString() == "0" || dataRow["nidx"].ToString() == "")
            {
                if (e.Column.FieldName != "pname")
                {
                    return;
                }
                // The loop saves once per row of m_findedTable, each time using the last row of
                // m_dtTable. For example, with 3 found rows it saves the row just entered, fills
                // the last row with found row 1 and saves, then fills it with found row 2 and
                // saves, then stops at 3.
                int savedCount = 0;
                ProgressDialog progressDialog = null;
                // The progress dialog is shown only for more than one product. It advances once
                // after each InputProduct, so 3 products move it twice.
                if (m_findedTable.Rows.Count > 1)
                {
                    progressDialog = new ProgressDialog();
                    progressDialog.Show(Owner, Properties.Resources.Str04963, m_findedTable.Rows.Count);
                }
                while (true)
                {
                    RecSave(m_dtTable.Rows[m_dtTable.Rows.Count - 1]);
                    savedCount++;
                    if (savedCount >= m_findedTable.Rows.Count)
                    {
                        break;
                    }
                    // Each pass targets whatever is the last row of m_dtTable at that moment. Its
                    // grid handle is looked up afresh from the list index.
                    listIndex = m_dtTable.Rows.Count - 1;
                    int rowHandle = dataGrid1.GetRowHandleByListIndex(listIndex);
                    InputProduct(rowHandle, m_findedTable.Rows[savedCount], false);
                    if (progressDialog != null)
                    {
                        progressDialog.Increase();
                    }
                }
                progressDialog?.Close();
                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, false, 1000);
            }
            else if (RecSave(dataRow))
            {
                m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["stockprice"] = GMod.ConvertToDouble(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty"].ToString()) * GMod.ConvertToDouble(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["price"].ToString());
                m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["saleamount"] = GMod.ConvertToDouble(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty"].ToString()) * GMod.ConvertToDouble(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["saleprice"].ToString());
                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, false, 1000);
            }
            // This refresh runs whenever the Renlevik add-on is on, even when the row was not saved.
            if (GVar.ConfigDB.AddonRenlevik)
            {
                RefreshRowRenlevikSuply(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]);
            }
            // Marks every row in m_dtTable unchanged. Any later RejectChanges then rolls back only
            // edits made after this event, not values already saved.
            m_dtTable.AcceptChanges();
        }
    }
}
