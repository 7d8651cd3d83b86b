/*
 * Handles the livestock-trace (animal number) work on the slip detail grid. It checks stock
 * sufficiency against the database, opens customer or product editors on double-click, gives the
 * trace columns a shared look, and runs the animal-number flow. That flow walks the grid's
 * selected rows and maps each one to its detail-table index and grid row handle. It then branches
 * on whether the line has a product and an animal number and on m_bizMode, opens dialogs, and
 * writes trace, trade, egg-trade or animal-stock records. Shared fields such as m_prodFindedTable,
 * Animal_No and sel_dataRow are read right after helper calls that precede them, so the call order
 * matters.
 */
using System;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Speech.Synthesis;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main;
using J3Main.DbObject;
using J3Main.UserControls;
using Microsoft.Win32;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using Binding = System.Windows.Data.Binding;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = DevExpress.Xpf.Editors.ComboBoxEdit;
using ContextMenu = System.Windows.Controls.ContextMenu;
using DataGridCell = System.Windows.Controls.DataGridCell;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using KeyEventHandler = System.Windows.Input.KeyEventHandler;
using MenuItem = System.Windows.Controls.MenuItem;
using MessageBox = System.Windows.MessageBox;

namespace J3Main
{
    public partial class SaleSaveUC2
    {
        /// <summary>
        /// 현재고를 체크한다.
        /// </summary>
        /// <param name="pcode">제품 코드</param>
        /// <param name="scode">창고코드</param>
        /// <param name="ocode">상태코드</param>
        /// <param name="oldqty">기존수량</param>
        /// <param name="newqty">신규수량</param>
        /// <returns>true: 재고가 충분함, false: 재고가 부족함</returns>
        private bool ChecKCurrentQty(int pcode, int scode, int ocode, double oldqty = 0.0, double newqty = 0.0)
        {
            // Starts as true and becomes false only when the stock total cannot cover the new
            // quantity or when the query returns no row.
            var _bRtnBool = true;

            var oSbSql = new StringBuilder();
            // With stock sharing on, the ocode argument does not filter the query: the current
            // quantities of every status row of the product in warehouse scode are summed into one
            // cur_qty.
            if (GVar.ConfigDB.OptUseStockShare)
            {
                oSbSql.Append("SELECT SUM(s.qty) AS cur_qty");
                oSbSql.Append(", m.name, m.stock_mng_yn, m.code1, m.code2");
                oSbSql.Append(", pl.min_optimum_qty, pl.max_optimum_qty");

                oSbSql.Append(" FROM product_m AS m");
                oSbSql.Append(" INNER JOIN product_d AS d ON m.code = d.pcode");
                oSbSql.AppendFormat(" LEFT JOIN stock_current AS s ON (d.pcode = s.pcode AND d.ocode = s.ocode AND s.scode = {0})", scode);
                oSbSql.AppendFormat(" LEFT JOIN product_loadplace AS pl ON (d.pcode = pl.pcode AND pl.scode = {0})", scode);
                // The d.ocode = s.ocode condition drops product_d rows that have no stock_current
                // row in this warehouse, so a product with no stock there yields no row at all and
                // the method returns false.
                oSbSql.AppendFormat(" WHERE m.code = {0} AND d.ocode = s.ocode", pcode);
                oSbSql.Append(" GROUP BY m.name, m.stock_mng_yn, m.code1, m.code2, pl.min_optimum_qty, pl.max_optimum_qty");
            }
            else
            {
                // Without stock sharing, only the single stock row matching this pcode, ocode and
                // scode is read; cur_qty comes back null when no such stock row exists while the
                // product detail does.
                oSbSql.Append("SELECT s.qty as cur_qty");
                oSbSql.Append(", m.name, m.stock_mng_yn, m.code1, m.code2");
                oSbSql.Append(", pl.min_optimum_qty, pl.max_optimum_qty");

                oSbSql.Append(" FROM product_m AS m");
                oSbSql.Append(" INNER JOIN product_d AS d ON m.code = d.pcode");
                oSbSql.AppendFormat(" LEFT JOIN stock_current AS s ON (d.pcode = s.pcode AND d.ocode = s.ocode AND s.scode = {0})", scode);
                oSbSql.AppendFormat(" LEFT JOIN product_loadplace AS pl ON (d.pcode = pl.pcode AND d.ocode = pl.ocode AND pl.scode = {0})", scode);
                oSbSql.AppendFormat(" WHERE m.code = {0}", pcode);
                oSbSql.AppendFormat(" AND d.ocode = {0}", ocode);
            }
            var _dtTable = GVar.Db.GetDataTable(oSbSql.ToString(), true, false);
            if (_dtTable != null && _dtTable.Rows.Count > 0)
            {
                var curQty = GMod.ConvertToDouble(_dtTable.Rows[0]["cur_qty"].ToString());
                // oldqty is added back because the line being edited already holds that amount.
                // Example: curQty 3, oldqty 2, newqty 6 gives 6 > 5, so false; newqty 5 gives
                // true. A combined total of 0 also fails, even when newqty is 0.
                if (newqty > curQty + oldqty || curQty + oldqty == 0)
                {
                    _bRtnBool = false;
                }
            }
            else
            {
                //재고가 없는 경우
                _bRtnBool = false;
            }

            return _bRtnBool;
        }

        /// <summary>
        /// Acts only when the animal-trace add-on is enabled. After either dialog closes,
        /// RefreshSheetKeep reloads the sheet whether or not anything was saved.
        /// </summary>
        private void tableView1_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                // dt is the whole detail table; the product dialog below opens with the clicked
                // row's pcode.
                var dt = ((DataRowView)e.Source.FocusedRow).Row.Table;

                // The customer/incoming-trace columns all open the slip's own customer
                // (fbCustomer.Code) in edit mode, not a value taken from the clicked row.
                if (e.HitInfo.Column.FieldName.ToString() == "refno"
                    || e.HitInfo.Column.FieldName.ToString() == "incorp_no"
                    || e.HitInfo.Column.FieldName.ToString() == "incorp_owner_nm"
                    || e.HitInfo.Column.FieldName.ToString() == "incorp_tel"
                    || e.HitInfo.Column.FieldName.ToString() == "incorp_Addr"
                    || e.HitInfo.Column.FieldName.ToString() == "inplace_nm"
                    || e.HitInfo.Column.FieldName.ToString() == "intype_nm")
                {
                    var win = new CustomersSaveWindow(SaveMode.EDIT, false) { Code = fbCustomer.Code, Owner = Owner, BizType = m_bizMode };
                    win.ShowDialog();
                    RefreshSheetKeep();
                }
                if (e.HitInfo.Column.FieldName.ToString() == "part_nm"
                    || e.HitInfo.Column.FieldName.ToString() == "part_cd"
                    || e.HitInfo.Column.FieldName.ToString() == "lot_type")
                {
                    // The product code comes from e.HitInfo.RowHandle, so the clicked row is used
                    // even if another row has focus.
                    var win = new ProductSaveWindow(SaveMode.EDIT) { Code = ((DataRowView)dataGrid1.GetRow(e.HitInfo.RowHandle)).Row["pcode"].ToString(), Owner = Owner };
                    win.ShowDialog();
                    RefreshSheetKeep();
                }
            }
        }

        /// <summary>
        /// Assigns the very style object of the animal_no column to six other trace columns, so
        /// they share its appearance. It reads the style at call time, so animal_no must already
        /// have its style when this runs.
        /// </summary>
        private void Set_Animal_Trace_ColumnColor()
        {
            var style = dataGrid1.Columns["animal_no"].CellStyle;
            dataGrid1.Columns["grade_cd"].CellStyle = style;
            dataGrid1.Columns["return_yn"].CellStyle = style;
            dataGrid1.Columns["place_nm"].CellStyle = style;
            dataGrid1.Columns["type_nm"].CellStyle = style;
            dataGrid1.Columns["lot_type"].CellStyle = style;
            dataGrid1.Columns["part_type"].CellStyle = style;
        }

        /// <summary>
        /// Marking Enter as handled keeps the grid from treating it as its own navigation key
        /// before the animal number window opens.
        /// </summary>
        private void col_animal_no_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                loadAnimalNumberWindow();
            }
        }

        private void ButtonEditSettings_DefaultButtonClick_1(object sender, RoutedEventArgs e)
        {
            // The flow is queued on the dispatcher, so the button's click handler returns first
            // and AnimalNoButtonClick runs afterwards on the UI thread.
            Dispatcher.BeginInvoke(new Action(AnimalNoButtonClick), null);
        }

        /// <summary>
        /// 축산 이력관리의 정보를 조회한다.
        /// </summary>
        private void AnimalNoButtonClick()
        {
            // Every path for a line lacking a product or animal number returns, so the loop goes
            // past the first row only for lines that already have both and whose edit dialog is
            // confirmed.
            foreach (DataRowView items in dataGrid1.SelectedItems)
            {
                var tag = items.Row;

                // rowIdx is the position in m_dtTableDet and targetIdx the grid row handle; the
                // two can differ when the grid is sorted or filtered.
                int rowIdx = m_dtTableDet.Rows.IndexOf(tag);
                int targetIdx;
                targetIdx = dataGrid1.GetRowHandleByListIndex(rowIdx);

                // Lines with no product or no animal number take the registration path; lines with
                // both skip to the edit dialog further down.
                if (tag["pcode"].ToString() == "0" || tag["animal_no"].ToString() == "")
                {
                    // A sale line that has a product but no animal number yet.
                    if (tag["pcode"].ToString() != "0" && m_bizMode == BizMode.SALE)
                    {
                        Animal_No = tag["animal_no"].ToString();
                        sel_pcode = int.Parse(tag["pcode"].ToString());
                        sel_pname = tag["pname"].ToString();

                        // A result of 0 marks a product that is not livestock, which is rejected
                        // and clears the found-product table.
                        int animal = GetAnimalType(tag["pcode"].ToString());

                        //가축선택 아닐때.
                        if (animal == 0)
                        {
                            MsgBox.ShowError("축산물만 등록이 가능합니다.");
                            m_prodFindedTable = null;
                            return;
                        }
                        double qty = 0;
                        //수량이 있으면.
                        if (!string.IsNullOrEmpty(tag["qty"].ToString()))
                        {
                            qty = double.Parse(tag["qty"].ToString());
                        }

                        // If Animal_No is still empty after this call, no number was chosen and
                        // the whole flow stops without changing the row.
                        AnimalOutWindowButton();
                        if (Animal_No == "")
                            return;

                        tag["animal_no"] = Animal_No;

                        // When the product lookup succeeds, a false result from InputProduct puts
                        // the cursor back into the product-name cell so the user can correct it. A
                        // true result commits the row and pushes the animal number and product
                        // data into the grid.
                        if (GetProductFindWindowResult(tag, Convert.ToInt32(tag["pcode"].ToString())))
                        {
                            if (!InputProduct(rowIdx, m_prodFindedTable.Rows[0], false))
                            {
                                m_bForceCellValueChanged = false;

                                dataGrid1.View.HideEditor();
                                dataGrid1.CurrentColumn = dataGrid1.Columns["pname"];
                                tableView1.FocusedRowHandle = targetIdx;
                                if (tableView1.ActiveEditor == null)
                                    tableView1.ShowEditor();
                            }
                            else
                            {
                                // EndEdit and AcceptChanges commit the row so it is unchanged
                                // before the grid cells are written.
                                m_dtTableDet.Rows[rowIdx].EndEdit();
                                m_dtTableDet.Rows[rowIdx].AcceptChanges();

                                // The flag is set around the animal_no write and
                                // ProdCellValueChanged and cleared before the qty write, so only
                                // the qty write happens with it off.
                                dataGrid1.isCellValueChangedNotEvent = true;
                                dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_animal_no, tag["animal_no"].ToString());
                                ProdCellValueChanged(targetIdx, m_dtTableDet.Rows[rowIdx], m_prodFindedTable);
                                dataGrid1.isCellValueChangedNotEvent = false;
                                dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_qty, double.Parse(tag["qty"].ToString()));
                            }
                        }

                        // Stay 0 for a line not yet saved, so the trace record gets no slip keys
                        // from the line.
                        int tidx = 0;
                        int tseq = 0;
                        // A line already saved has midx and a seq above 0; those keys are passed
                        // so the trace record links to it.
                        if (tag != null && !string.IsNullOrEmpty(tag["midx"].ToString()) && int.Parse(tag["seq"].ToString()) > 0)
                        {
                            //수정일 때, DB에서 가져옴.
                            tidx = int.Parse(tag["midx"].ToString());
                            tseq = int.Parse(tag["seq"].ToString());
                        }
                        // Types 1 and 2 go through Animal_Trace_In, 3 to the trade table and 4 to
                        // the egg-trade table. Any other value writes no trace record.
                        if (tag["animal_type"].ToString() == "1" || tag["animal_type"].ToString() == "2")
                        {
                            //축산물
                            Animal_Trace_In(tag, tidx, tseq);
                        }
                        else if (tag["animal_type"].ToString() == "3")
                        {
                            var trade_buy = new AnimalTradeBuyTable(GVar.Db);
                            // The slip keys here come from the Animal_buy_midx and Animal_buy_seq
                            // fields, not from the line's midx and seq.
                            tag["slip_midx"] = Animal_buy_midx;
                            tag["slip_seq"] = Animal_buy_seq;
                            trade_buy.InsertRow(tag, BizMode.SALE, false);
                        }
                        else if (tag["animal_type"].ToString() == "4")
                        {
                            var trade_bud = new AnimalEggTradeBuyTable(GVar.Db);
                            tag["slip_midx"] = Animal_buy_midx;
                            tag["slip_seq"] = Animal_buy_seq;
                            trade_bud.InsertRow(tag, BizMode.SALE, false);
                        }
                        // Refreshing and returning here ends the loop after this row.
                        RefreshSheetKeep();
                        return;
                    }

                    // A line without a product: sale slips stop here, other slips first pick a
                    // product.
                    if (tag["pcode"].ToString() == "0")
                    {
                        if (m_bizMode == BizMode.SALE) return;

                        // The chosen product is read from the first row of m_prodFindedTable; an
                        // empty result stops the flow.
                        LoadProductFindWindow();

                        if (m_prodFindedTable == null || m_prodFindedTable.Rows.Count == 0) return;
                        if (m_prodFindedTable.Rows[0]["animal_type"].ToString() == "0")
                        {
                            MessageBox.Show("축산물만 등록가능합니다.");
                            return;
                        }
                        // The picked product's code is written into the line before the livestock
                        // check below.
                        tag["pcode"] = m_prodFindedTable.Rows[0]["code"];
                    }

                    // Rechecks the livestock type from product info, for both a just-picked
                    // product and one already on the line.
                    if (LoadProductInfo(tag["pcode"].ToString(), "animal_type") == "0")
                    {
                        MsgBox.ShowError("축산물만 등록이 가능합니다.");
                        return;
                    }

                    if (m_bizMode == BizMode.SALE)
                    {
                        // An empty qty cell counts as 0.
                        double qty = string.IsNullOrEmpty(tag["qty"].ToString()) ? 0 : double.Parse(tag["qty"].ToString());

                        AnimalOutWindowButton();

                        if (loadAnimalNumberWindow(null, qty))
                        {
                            InputProduct(m_dtTableDet.Rows.Count - 1, m_prodFindedTable.Rows[0], false);
                            dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_pname, m_prodFindedTable.Rows[0]["name"].ToString());
                            fbProduct.SelectAll();
                            if (sel_dataRow["qty"].ToString() != "1.00")
                            {
                                dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_qty, double.Parse(sel_dataRow["qty"].ToString()));
                            }

                            // animal_type up to 2 goes to the trace buy table. Types from 3 with
                            // parent_code1 below 4 go to the trade table with a deal type, and
                            // everything else goes to the egg-trade table.
                            if (int.Parse(sel_dataRow["animal_type"].ToString()) <= 2) //축산물
                            {
                                var buyTable = new AnimalTraceBuyTable(GVar.Db);
                                buyTable.InsertRow(sel_dataRow, BizMode.SALE, false);
                            }
                            else if (int.Parse(sel_dataRow["animal_type"].ToString()) >= 3 && int.Parse(sel_dataRow["parent_code1"].ToString()) < 4)
                            {
                                // 매입전표는 위탁, 매출전표는 매매
                                if (m_bizMode == BizMode.SALE)
                                {
                                    sel_dataRow["dealtype"] = "261001";  // 매매
                                }
                                else
                                {
                                    sel_dataRow["dealtype"] = "261002";  // 위탁
                                }

                                var trade_sale = new AnimalTradeBuyTable(GVar.Db);
                                trade_sale.InsertRow(sel_dataRow, BizMode.SALE, false);
                            }
                            else // 계란
                            {
                                var trade_el = new AnimalEggTradeBuyTable(GVar.Db);
                                trade_el.InsertRow(sel_dataRow, BizMode.SALE, false);
                            }

                        }
                        else // 종료
                        {
                            return;
                        }
                    }
                    else
                    {
                        // Opens the number dialog in add mode with the slip keys, customer and
                        // product. The preset number is Animal_No when that field is set,
                        // otherwise the line's own animal_no.
                        var win = new AnimalNumberSaveWindow(SaveMode.ADDNEW)
                        {
                            Owner = Owner,
                            Ccode = fbCustomer.Code,
                            BizType = m_bizMode,
                            Slip_Midx = tag["midx"].ToString(),
                            Slip_Seq = tag["seq"].ToString(),
                            pcode = tag["pcode"].ToString()
                        };
                        if (Animal_No == string.Empty)
                            win.AnimalNo = tag["animal_no"].ToString();
                        else
                            win.AnimalNo = Animal_No;
                        // qty must hold a number here; double.Parse throws on an empty cell.
                        win.m_qty = double.Parse(tag["qty"].ToString());

                        // Cancelling or closing the dialog (a result of false or null) ends the
                        // flow with nothing written.
                        if (win.ShowDialog() != true)
                            return;

                        if (win.IsChangeQty)
                        {
                            dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_qty, win.m_NewQty.ToString());
                        }

                        // The first row of the dialog's table is the trace record that is
                        // completed and inserted below.
                        DataTable animal_trace_tb = win.am_dt_table;
                        // Moving to the last grid row makes the FocusedRowHandle writes and
                        // InputProduct at index Count - 1 land on the last line.
                        tableView1.MoveLastRow();
                        if (GetProductFindWindowResult(tag, int.Parse(win.pcode)))
                        {
                            InputProduct(m_dtTableDet.Rows.Count - 1, m_prodFindedTable.Rows[0], false);
                            dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_pname, m_prodFindedTable.Rows[0]["name"].ToString());
                        }
                        fbProduct.SelectAll();

                        // Product, warehouse, status and customer keys come from the grid line,
                        // and slip keys from the dialog, before the record is inserted.
                        animal_trace_tb.Rows[0]["pcode"] = tag["pcode"].ToString();
                        animal_trace_tb.Rows[0]["scode"] = tag["scode"].ToString();
                        animal_trace_tb.Rows[0]["ocode"] = tag["ocode"].ToString();
                        animal_trace_tb.Rows[0]["ccode"] = tag["ccode"].ToString();
                        animal_trace_tb.Rows[0]["slip_midx"] = win.Slip_Midx;
                        animal_trace_tb.Rows[0]["slip_seq"] = win.Slip_Seq;

                        // "1.00" is left alone as the default; any other text, such as "3.00", is
                        // parsed and written to the qty cell as 3.
                        if (win.txtQty.Text != "1.00")
                        {
                            dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_qty, double.Parse(win.txtQty.Text));
                        }

                        // parent_code1 picks the table: below 333 the trace buy table, 333 to 357
                        // the trade table, 358 and up the egg-trade table. Example: 340 goes to
                        // trade.
                        if (int.Parse(animal_trace_tb.Rows[0]["parent_code1"].ToString()) < 333)
                        {
                            //축산물
                            var buyTable = new AnimalTraceBuyTable(GVar.Db);
                            buyTable.InsertRow(animal_trace_tb.Rows[0], BizMode.BUY, false);
                        }
                        else if (int.Parse(animal_trace_tb.Rows[0]["parent_code1"].ToString()) >= 333 && int.Parse(animal_trace_tb.Rows[0]["parent_code1"].ToString()) < 358)
                        {
                            // In this branch (non-sale slips) m_bizMode is BUY, so the trade is recorded
                            // as 매매, as SaleSaveUC2.AnimalTraceInput.cs does for the same range.
                            if (m_bizMode == BizMode.BUY)
                            {
                                animal_trace_tb.Rows[0]["dealtype"] = "261001";  // 매매
                            }
                            else
                            {
                                animal_trace_tb.Rows[0]["dealtype"] = "261002";  // 위탁
                            }

                            var trade_sale = new AnimalTradeBuyTable(GVar.Db);
                            trade_sale.InsertRow(animal_trace_tb.Rows[0], BizMode.BUY, false);
                        }
                        else // 계란
                        {
                            var trade_el = new AnimalEggTradeBuyTable(GVar.Db);
                            trade_el.InsertRow(animal_trace_tb.Rows[0], BizMode.BUY, false);
                        }

                        // After the insert, the line takes the record's animal number and qty,
                        // then the animal stock row is synced: deleted when the number is empty,
                        // updated when found, inserted when missing.
                        DataRow findStockRow = null;
                        tag["animal_no"] = animal_trace_tb.Rows[0]["animal_no"];
                        tag["qty"] = animal_trace_tb.Rows[0]["qty"];
                        if (AnimalStockTable.GetaniStockRow(GVar.Db, 1, tag, out findStockRow))
                        {
                            if (tag["animal_no"].ToString() == "")
                            {
                                //축종별 출고장의 데이터를 삭제
                                AnimalStockTable.DBDeleteMain(GVar.Db, int.Parse(findStockRow["midx"].ToString()));
                                tag["animal_midx"] = DBNull.Value;
                                // Clearing animal_midx and accepting changes leaves the line
                                // without a link to the deleted stock row and with no pending
                                // edit.
                                tag.AcceptChanges();
                            }
                            else
                            {
                                AnimalStockTable.DBUpdateMain(GVar.Db, 1, tag, findStockRow);
                            }
                        }
                        else
                        {
                            AnimalStockTable.DBInsertMain(GVar.Db, 1, tag);
                        }
                    }
                    RefreshSheetKeep();
                    return;
                }


                //각각 수정페이지 띄움.
                if (LoadProductInfo(tag["pcode"].ToString(), "animal_type") == "0")
                {
                    MessageBox.Show("축산물만 등록가능합니다.");
                    return;
                }

                // The dialog is keyed by the line's slip keys (midx, seq) and its trace keys
                // (a_midx, a_seq). The number comes from the Animal_No field, not from the row.
                var winAnimal = new AnimalNumberSaveWindow(SaveMode.EDIT)
                {
                    Owner = Owner,
                    Ccode = fbCustomer.Code,
                    BizType = m_bizMode,
                    animal_type = int.Parse(tag["animal_type"].ToString()),
                    Slip_Midx = tag["midx"].ToString(),
                    Slip_Seq = tag["seq"].ToString(),
                    Midx = tag["a_midx"].ToString(),
                    Seq = tag["a_seq"].ToString(),
                    pcode = tag["pcode"].ToString(),
                    AnimalNo = Animal_No,
                    returnYn = tag["return_yn"].ToString()
                };
                winAnimal.m_qty = double.Parse(tag["qty"].ToString());

                if (winAnimal.ShowDialog() != true)
                    return;

                // A quantity changed in the dialog replaces the focused line's qty cell.
                if (winAnimal.IsChangeQty)
                {
                    dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_qty, winAnimal.m_NewQty.ToString());
                }
            }

            // Reached only after every selected row went through the edit dialog, or when nothing
            // was selected.
            RefreshSheetKeep();

        }

        /// <summary>
        /// 수불 이관된 건인지 체크
        /// true: 이관됨, false: 이관되지 않음
        /// </summary>
        /// <param name="_dtRowv"></param>
        /// <returns></returns>
        private bool RenlevikCheck(DataRowView _dtRowv)
        {
            // chk stays "0" for buy slips, so only sale lines can ever report a transfer.
            var sql = string.Empty;
            var chk = "0";

            // A line not saved yet has an empty midx and counts as not transferred.
            if (_dtRowv["midx"].ToString().Equals("")) return false;


            if (m_bizMode == BizMode.SALE)
            {
            //판매라면.
                long midx;
                long seq;
                // Only numeric midx and seq values reach the SQL text; anything else returns
                // false.
                if (!long.TryParse(_dtRowv["midx"].ToString(), out midx) || !long.TryParse(_dtRowv["seq"].ToString(), out seq))
                    return false;
                sql = "SELECT transfer_yn FROM sale_d_udi WHERE midx = " + midx + " AND seq = " + seq;
                chk = GVar.Db.ExecuteScalar(sql);
            }

            // The scalar is treated as a number: "1" returns true, while "0" or an empty result
            // returns false.
            if (!chk.Equals("") && int.Parse(chk) > 0) return true;
            return false;
        }

    }
}
