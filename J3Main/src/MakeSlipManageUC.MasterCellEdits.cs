/*
 * Handles a cell edit in the production-slip grid and then validates, recalculates and saves the
 * edited row. Edits to quantity and cost columns are first checked against the row's required
 * names and its quantity limits. Next the derived values are computed: total cost, zeroed blanks,
 * the storehouse lookup and the conversion between box, bowl and each counts. For a row that
 * already has a midx and has serials, the serial module must approve the change first. A row
 * without a midx is saved, with any further found products, only when pname is edited; any other
 * row is saved through RecSave with the serial details gathered along the way.
 */
#pragma warning disable CS1591
using J3Main.BaseClasses;
using J3Main.DbObject;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace J3Main
{
    /// <summary>
    /// MakeSlipManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MakeSlipManageUC : MdiChildCommon
    {
        /// <summary>
        /// Runs after the grid commits a cell value. Each rejected edit writes e.OldValue back into
        /// the row, moves the current column to the first tab-stop column, reselects the focused
        /// row and returns. That return also skips the AcceptChanges at the end.
        /// </summary>
        void dataview_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // Compares the two boxed objects by reference, so this exit only happens when both are
            // the same instance, for example both null.
            if (e.OldValue == e.Value)
            {
                return;
            }

            // The name columns are display text, and the storehouse name is written into sname by
            // the ocode branch further down, so edits to them are never processed or saved here.
            if (e.Column.FieldName == "oname"
                || e.Column.FieldName == "sname")
            {
                return;
            }

            // These locals carry results from the conversion and serial steps down to the
            // write-back and to the RecSave call at the end. stOCodeFName and stOnameFName are the
            // columns that an ocode edit is copied into.
            bool isSerialDel = false;
            int iOCode = 0;
            String stOName = String.Empty;
            const String stOCodeFName = "scode";
            const String stOnameFName = "sname";
            Double boxQty = 0;
            Double eaQty = 0;
            Double boxQty_box = 0;
            Double eaQty_ea = 0;
            Double bowlQty_bowl = 0;
            int packQty = 0;
            int bowlPackQty = 0;
            int serialType = 0;
            String serialKey = String.Empty;
            Double slipSerial_Idx = 0;
            double chkQty_Math = 0;
            double qtyBadQty = 0;

            // drv and dr both come from the edited row handle: drv through the grid and dr through
            // the event. iRow is only reused later as the index passed to InputProduct.
            System.Data.DataRowView drv = (System.Data.DataRowView)(object)dataGrid1.GetRow(e.RowHandle);
            DataRow dr = ((System.Data.DataRowView)(object)e.Row).Row;
            int iRow = dataGrid1.GetListIndexByRowHandle(e.RowHandle);

            // A blank new value skips this validation. A midx that is null, empty or "0" marks a
            // row that has not been saved yet, and such a row must have oname, sname and pname
            // filled, in that order, before any quantity or cost is accepted.
            if (e.Column.FieldName == "qty_box" || e.Column.FieldName == "qty_ea" || e.Column.FieldName == "qty" || e.Column.FieldName == "qty_bowl"
                || e.Column.FieldName == "badqty" || e.Column.FieldName == "recyleqty" || e.Column.FieldName == "pcucost" || e.Column.FieldName == "pccost")
            {
                if (e.Value.ToString() != String.Empty)
                {
                    if (drv.Row["midx"] == null || drv.Row["midx"].ToString() == "0" || drv.Row["midx"].ToString() == String.Empty)
                    {
                        if (drv.Row["oname"] == null || drv.Row["oname"].ToString() == String.Empty)
                        {
                            MessageBox.Show(J3Main.Properties.Resources.Str08337, J3Main.Properties.Resources.Str01055);
                            drv.Row[e.Column.FieldName] = e.OldValue;
                            dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
                            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                            return;
                        }

                        if (drv.Row["sname"] == null || drv.Row["sname"].ToString() == String.Empty)
                        {
                            MessageBox.Show(J3Main.Properties.Resources.Str08338, J3Main.Properties.Resources.Str01055);
                            drv.Row[e.Column.FieldName] = e.OldValue;
                            dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
                            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                            return;
                        }

                        if (drv.Row["pname"] == null || drv.Row["pname"].ToString() == String.Empty)
                        {
                            MessageBox.Show(J3Main.Properties.Resources.Str08339, J3Main.Properties.Resources.Str01055);
                            drv.Row[e.Column.FieldName] = e.OldValue;
                            dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
                            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                            return;
                        }
                    }
                    else
                    {
                        // For a row that already has a midx, badqty may not exceed qty and may not
                        // fall below recyleqty. For example, qty 10 with a new badqty of 12 is
                        // rejected, and so is recyleqty 3 with a new badqty of 2.
                        if (e.Column.FieldName == "badqty")
                        {
                            if (GMod.ConvertToDouble(drv.Row["qty"]) < GMod.ConvertToDouble(e.Value.ToString()))
                            {
                                MessageBox.Show(J3Main.Properties.Resources.Str08340, J3Main.Properties.Resources.Str01055);
                                drv.Row[e.Column.FieldName] = e.OldValue;
                                dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
                                dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                                return;
                            }
                            if (GMod.ConvertToDouble(e.Value.ToString()) < GMod.ConvertToDouble(drv.Row["recyleqty"]))
                            {
                                MessageBox.Show(J3Main.Properties.Resources.Str08304, J3Main.Properties.Resources.Str01055);
                                drv.Row[e.Column.FieldName] = e.OldValue;
                                dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
                                dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                                return;
                            }
                        }
                        else if (e.Column.FieldName == "recyleqty")
                        {
                            if (GMod.ConvertToDouble(drv.Row["badqty"]) < GMod.ConvertToDouble(e.Value.ToString()))
                            {
                                MessageBox.Show(J3Main.Properties.Resources.Str08304, J3Main.Properties.Resources.Str01055);
                                drv.Row[e.Column.FieldName] = e.OldValue;
                                dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
                                dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                                return;
                            }
                        }
                    }
                }
            }
            // Total cost is recomputed from the row as it now stands. For example, qty 4 with
            // pcucost 2.5 gives pccost 10. pcucost is written back after ConvertToDouble, so it is
            // stored as the converted number.
            if (e.Column.FieldName == "qty" || e.Column.FieldName == "pcucost")
            {
                double qty = GMod.ConvertToDouble(drv.Row["qty"]);
                double pcucost = GMod.ConvertToDouble(drv.Row["pcucost"]);

                m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["pccost"] = qty * pcucost;
                m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["pcucost"] = pcucost;
            }

            // A blank numeric cell is stored as 0 so that the calculations and RecSave read a
            // number. This list also covers price, which the validation above does not check.
            if (e.Column.FieldName == "qty_box" || e.Column.FieldName == "qty_ea" || e.Column.FieldName == "qty" || e.Column.FieldName == "qty_bowl"
                || e.Column.FieldName == "badqty" || e.Column.FieldName == "recyleqty" || e.Column.FieldName == "price" || e.Column.FieldName == "pcucost" || e.Column.FieldName == "pccost")
            {
                if (m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][e.Column.FieldName].ToString() == String.Empty)
                {
                    m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][e.Column.FieldName] = 0;
                }
            }


            // int.Parse throws if the cell does not hold an integer. The looked-up code and name
            // are kept in iOCode and stOName, and they reach the row only after the serial checks
            // below pass.
            if (e.Column.FieldName == "ocode")
            {
                iOCode = StoreHousesTable.GetFirstData(GVar.Db, int.Parse(dataGrid1.GetCellValue(e.RowHandle, e.Column.FieldName).ToString()), out stOName, false);
            }

            // Converts between the unit columns and the total qty. Editing box, each or bowl
            // rebuilds the total eaQty, while editing qty splits the total back into parts.
            // packQty and bowlPackQty are the pack sizes read from the row.
            if (e.Column.FieldName == "qty_box" || e.Column.FieldName == "qty_ea" || e.Column.FieldName == "qty" || e.Column.FieldName == "qty_bowl")
            {
                if (e.Value.ToString() != String.Empty)
                {
                    if (dataGrid1.GetCellValue(e.RowHandle, "qty").ToString() != String.Empty)
                    {
                        double.Parse(dataGrid1.GetCellValue(e.RowHandle, "qty").ToString());
                    }

                    packQty = GMod.ConvertToInt(m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["packqty"].ToString());
                    bowlPackQty = GMod.ConvertToInt(m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["bowlpackqty"].ToString());
                    if (e.Column.FieldName == "qty_box" || e.Column.FieldName == "qty_ea" || e.Column.FieldName == "qty_bowl")
                    {
                        if (e.Value.ToString() != String.Empty)
                        {
                            // With bowl use enabled, the parts are combined only if at least one
                            // pack size is positive. Otherwise the qty_ea cell alone is the total.
                            // Blank part cells count as 0 before GMod.CalculateBoxToQty folds them
                            // into eaQty.
                            if (GVar.IsBowlUse)
                            {
                                if (packQty <= 0 && bowlPackQty <= 0)
                                {
                                    eaQty = double.Parse(dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString());
                                }
                                else
                                {
                                    string strBoxQty_box = dataGrid1.GetCellValue(e.RowHandle, "qty_box").ToString();
                                    string strBoxQty_ea = dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString();
                                    string strBoxQty_bowl = dataGrid1.GetCellValue(e.RowHandle, "qty_bowl").ToString();

                                    boxQty_box = strBoxQty_box == String.Empty ? 0 : double.Parse(dataGrid1.GetCellValue(e.RowHandle, "qty_box").ToString());
                                    eaQty_ea = strBoxQty_ea == String.Empty ? 0 : double.Parse(dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString());
                                    bowlQty_bowl = strBoxQty_bowl == String.Empty ? 0 : double.Parse(dataGrid1.GetCellValue(e.RowHandle, "qty_bowl").ToString());
                                    GMod.CalculateBoxToQty(packQty, bowlPackQty, boxQty_box, bowlQty_bowl, eaQty_ea, out eaQty);
                                }
                            }
                            else
                            {
                                // Without bowl use, a pack size of 0 or less makes qty_ea the
                                // total. Otherwise box and each counts are combined through the
                                // two-argument GMod.CalculateBoxToQty overload.
                                if (packQty <= 0)
                                {
                                    eaQty = double.Parse(dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString());
                                }
                                else
                                {
                                    String strQty = dataGrid1.GetCellValue(e.RowHandle, "qty_box").ToString();
                                    String strEa = dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString();
                                    boxQty_box = strQty == String.Empty ? 0 : GMod.ConvertToDouble(dataGrid1.GetCellValue(e.RowHandle, "qty_box").ToString());
                                    eaQty_ea = strEa == String.Empty ? 0 : GMod.ConvertToDouble(dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString());
                                    GMod.CalculateBoxToQty(packQty, boxQty_box, eaQty_ea, out eaQty);
                                }
                            }
                        }
                    }
                    else
                    {
                        // A direct qty edit takes the typed value as the total.
                        // GMod.CalculateQtyToBox then fills boxQty_box, eaQty_ea and, with bowl
                        // use, bowlQty_bowl for the write-back further down.
                        eaQty = double.Parse(e.Value.ToString());

                        if (GVar.IsBowlUse)
                        {
                            GMod.CalculateQtyToBox(eaQty, packQty, bowlPackQty, out boxQty_box, out bowlQty_bowl, out eaQty_ea);
                        }
                        else
                        {
                            GMod.CalculateQtyToBox(eaQty, packQty, out boxQty_box, out eaQty_ea);
                        }
                    }

                    // The converted total may not drop below the row's badqty. This cast unboxes
                    // badqty and needs that cell to hold a double.
                    if (eaQty < (double)drv.Row["badqty"])
                    {
                        MessageBox.Show(J3Main.Properties.Resources.Str08340, J3Main.Properties.Resources.Str01055);
                        drv.Row[e.Column.FieldName] = e.OldValue;
                        dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
                        dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                        return;
                    }
                }
            }

            // Serial checks apply only to rows that already have a midx, when the serial manager
            // add-on is enabled and ModSerial reports serials for this MAKEIN slip line.
            if (dr["midx"] != null && dr["midx"].ToString() != "0" && dr["midx"].ToString() != String.Empty)
            {
                if (e.Column.FieldName == "ocode" || e.Column.FieldName == "scode" || e.Column.FieldName == "pname" ||
                    e.Column.FieldName == "qty_box" || e.Column.FieldName == "qty_bowl" ||
                    e.Column.FieldName == "qty_ea" || e.Column.FieldName == "qty" || e.Column.FieldName == "badqty" || e.Column.FieldName == "recyleqty")
                {
                    if (e.Value.ToString() != String.Empty)
                    {
                        if (GVar.ConfigDB.AddonSerialManager)
                        {
                            if (ModSerial.IsSerialYn(SerialType.MAKEIN, int.Parse(dr["midx"].ToString()), 0))
                            {
                                // Changing the storehouse, ocode or pname is allowed only if
                                // ModSerial.ChkDel_Validation approves removing the line's
                                // serials. serialType is then set to 3, 4 or 5 for ocode, scode or
                                // pname, and RecSave receives it with isSerialDel.
                                if (e.Column.FieldName == "ocode" || e.Column.FieldName == "scode" || e.Column.FieldName == "pname")
                                {
                                    if (e.Value.ToString() != String.Empty)
                                    {
                                        if (ModSerial.ChkDel_Validation(SerialType.MAKEIN, int.Parse(dr["midx"].ToString()), 0) == true)
                                        {
                                            isSerialDel = true;

                                            if (e.Column.FieldName == "ocode")
                                            {
                                                serialType = 3;
                                            }
                                            else if (e.Column.FieldName == "scode")
                                            {
                                                serialType = 4;
                                            }
                                            else if (e.Column.FieldName == "pname")
                                            {
                                                serialType = 5;
                                            }
                                        }
                                        else
                                        {
                                            // The message says the edit cannot be made because
                                            // serial numbers have already been shipped. After
                                            // reverting, the serial report is opened in mode 0 so
                                            // the user can see them, and its outputs are discarded
                                            // by the return.
                                            MessageBox.Show("이미 출고된 시리얼번호가 있어서 수정이 불가합니다.", J3Main.Properties.Resources.Str01055);
                                            drv.Row[e.Column.FieldName] = e.OldValue;
                                            dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
                                            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                                            ShowSerialReport(SerialType.MAKEIN, out serialType, out serialKey, out slipSerial_Idx, int.Parse(dr["midx"].ToString()), 0, 0, 0);
                                            return;
                                        }
                                    }
                                }
                                else if (e.Column.FieldName == "badqty")
                                {
                                    // The good quantity after the change is qty − badqty +
                                    // recyleqty, rounded half away from zero. For example, qty 10,
                                    // badqty 3 and recyleqty 1 give 8. ShowSerialReport in mode 1
                                    // gets this count, and a false return reverts the edit.
                                    qtyBadQty = double.Parse(e.Value.ToString());
                                    double qty_recyle = double.Parse(dataGrid1.GetCellValue(e.RowHandle, "recyleqty").ToString());
                                    double qty_num = double.Parse(dataGrid1.GetCellValue(e.RowHandle, "qty").ToString());
                                    chkQty_Math = Math.Round((qty_num - qtyBadQty + qty_recyle), MidpointRounding.AwayFromZero);
                                    if (ShowSerialReport(SerialType.MAKEIN, out serialType, out serialKey, out slipSerial_Idx, int.Parse(dr["midx"].ToString()), 0, 1, chkQty_Math) == false)
                                    {
                                        drv.Row[e.Column.FieldName] = e.OldValue;
                                        dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
                                        dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                                        return;
                                    }
                                    isSerialDel = true;
                                }
                                else if (e.Column.FieldName == "recyleqty")
                                {
                                    double qty_bad = double.Parse(dataGrid1.GetCellValue(e.RowHandle, "badqty").ToString());
                                    double qty_recyle = double.Parse(e.Value.ToString());
                                    double qty_num = double.Parse(dataGrid1.GetCellValue(e.RowHandle, "qty").ToString());
                                    chkQty_Math = Math.Round((qty_num - qty_bad + qty_recyle), MidpointRounding.AwayFromZero);
                                    if (ShowSerialReport(SerialType.MAKEIN, out serialType, out serialKey, out slipSerial_Idx, int.Parse(dr["midx"].ToString()), 0, 1, chkQty_Math) == false)
                                    {
                                        drv.Row[e.Column.FieldName] = e.OldValue;
                                        dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
                                        dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                                        return;
                                    }
                                    isSerialDel = true;
                                }
                                else
                                {
                                    // For unit-column edits, the converted total eaQty stands in
                                    // for qty. For example, 12 − 2 + 0.5 = 10.5 rounds away from
                                    // zero to 11. A blank badqty or recyleqty cell makes
                                    // double.Parse throw here.
                                    double qty_bad = double.Parse(dataGrid1.GetCellValue(e.RowHandle, "badqty").ToString());
                                    double qty_recyle = double.Parse(dataGrid1.GetCellValue(e.RowHandle, "recyleqty").ToString());
                                    double qty_num = eaQty;

                                    chkQty_Math = Math.Round((qty_num - qty_bad + qty_recyle), MidpointRounding.AwayFromZero);

                                    if (ShowSerialReport(SerialType.MAKEIN, out serialType, out serialKey, out slipSerial_Idx, int.Parse(dr["midx"].ToString()), 0, 1, chkQty_Math) == false)
                                    {
                                        drv.Row[e.Column.FieldName] = e.OldValue;
                                        dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
                                        dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                                        return;
                                    }
                                    isSerialDel = true;
                                }
                            }
                        }
                    }
                }
            }

            // Copies the storehouse found for the edited ocode into the scode and sname columns.
            // This happens only after any serial rejection has returned.
            if (e.Column.FieldName == "ocode")
            {
                m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][stOCodeFName] = iOCode;
                m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][stOnameFName] = stOName;
            }

            if (e.Column.FieldName == "qty_box" || e.Column.FieldName == "qty_ea" || e.Column.FieldName == "qty" || e.Column.FieldName == "qty_bowl")
            {
                if (e.Value.ToString() != String.Empty)
                {
                    // The unit parts are written inside BeginDataUpdate/EndDataUpdate so the grid
                    // refreshes once. qty_bowl is only written when bowl use is enabled, and qty
                    // is set after EndDataUpdate.
                    dataGrid1.BeginDataUpdate();
                    if (GVar.IsBowlUse)
                    {
                        m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty_box"] = boxQty_box;
                        m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty_bowl"] = bowlQty_bowl;
                        m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty_ea"] = eaQty_ea;
                    }
                    else
                    {
                        m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty_box"] = boxQty_box;
                        m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty_ea"] = eaQty_ea;
                    }
                    dataGrid1.EndDataUpdate();
                    m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty"] = eaQty;
                }
            }


            // A row without a midx is new. Without INPUT authority its changes are rolled back,
            // and AddNewRow_Det(-1) is called before returning.
            if (dr["midx"] == null || dr["midx"].ToString() == "0" || dr["midx"].ToString() == String.Empty)
            {
                if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.INPUT, false, true, true))
                {
                    dr.RejectChanges();
                    AddNewRow_Det(-1);
                    return;
                }

                // On a new row only a pname edit triggers saving, so values typed into other
                // columns stay unsaved until a product is chosen.
                if (e.Column.FieldName != "pname")
                {
                    return;
                }

                // Saves the last row of m_dtTableMst, then for each further row of
                // m_prodFindedTable fills the last row through InputProduct and saves again. With
                // 3 found products, RecSave runs 3 times, InputProduct runs for rows 1 and 2, and
                // Increase runs twice. With 0 or 1 found products, it saves once and exits.
                int revCount = 0;
                // The progress dialog is only shown when more than one product was found. It is
                // sized to the found-product count and closed after the loop.
                ProgressDialog pdlg = null;
                if (m_prodFindedTable.Rows.Count > 1)
                {
                    pdlg = new ProgressDialog();
                    pdlg.Show(this.Owner, J3Main.Properties.Resources.Str08341, m_prodFindedTable.Rows.Count);
                }
                while (true)
                {
                    RecSave(m_dtTableMst.Rows[m_dtTableMst.Rows.Count - 1], e.Column.FieldName);
                    ++revCount;

                    if (revCount >= m_prodFindedTable.Rows.Count)
                    {
                        break;
                    }
                    else
                    {
                        iRow = m_dtTableMst.Rows.Count - 1;
                        InputProduct(iRow, m_prodFindedTable.Rows[revCount], false);
                    }

                    if (pdlg != null)
                    {
                        pdlg.Increase();
                    }
                }
                if (pdlg != null)
                {
                    pdlg.Close();
                }

                // The success message is shown without checking what the RecSave calls in the loop
                // returned.
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, false, 1000);
            }
            else
            {
                // If the row is still Unchanged but holds a proposed value from an open edit,
                // EndEdit commits that value so the row counts as modified before the authority
                // check and RecSave.
                if (dr.RowState == DataRowState.Unchanged && dr.HasVersion(DataRowVersion.Proposed))
                {
                    dr.EndEdit();
                }

                // Without EDIT authority the row's pending changes are rolled back and nothing is
                // saved.
                if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.EDIT, false, true, true))
                {
                    dr.RejectChanges();
                    return;
                }

                // RecSave receives the serial outcome gathered above: whether serials are to be
                // deleted, plus the type, key and slip-serial index from the serial checks or the
                // report. Its result chooses which message is shown.
                if (RecSave(dr, e.Column.FieldName, isSerialDel, serialType, serialKey, slipSerial_Idx))
                {
                    MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, false, 1000);
                }
                else
                {
                    MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL, false, 1000);
                }
            }

            // Marks every row of the table as unchanged, so a later RejectChanges only rolls back
            // to this point. The early returns above leave their changes pending.
            m_dtTableMst.AcceptChanges();
        }
    }
}
