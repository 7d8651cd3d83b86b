// Members of SaleOrderSaveUC that its other files call (its view in SaleOrderSaveUC.ViewElements wires the handlers) and no file
// of the class defines: the line edit path (cell change, detail update, row roll-back, row stock) written after
// EstimateSaveUC, the same one-slip screen over the same line columns.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    public partial class SaleOrderSaveUC
    {
        /// <summary>상품검색창 설정 "2차검색종류"의 값 (ProductFindWindow_Quick이 읽는 그대로): 0 이름, 1 규격, 2 비고, 3 원산지, 4 목록(수량칸), 5 입력박스</summary>
        private enum ProductSearchTwoType { Name = 0, Norm = 1, Remark = 2, Origin = 3, Code = 4, ProdOnly = 5 }

        /// <summary>
        /// Handles a committed grid cell edit. An Added row is saved only when its pname cell
        /// changes: the master is inserted first if the slip has none, then the row and any further
        /// products from the multi-product search result are inserted one after another. An
        /// existing row first goes through the price prompts below and then UpdateDetail, whose
        /// failure rolls the row back. Finally the master is updated unless the slip is new.
        /// </summary>
        private void tableView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            object newValue = e.Value;
            var dtRow = ((DataRowView)e.Row).Row;

            // A cleared cell is replaced by the not-null default for the column's type and written
            // back into the row, so the comparison and the casts below see a typed value.
            if (newValue == DBNull.Value)
            {
                newValue = GVar.Db.GetDbNotNullValue(m_dtTableDet.Columns[e.Column.FieldName].DataType);
                dtRow[e.Column.FieldName] = newValue;
            }
            // An unchanged value ends here unless m_bForceCellValueChanged was set. The flag is
            // cleared right after, so it forces only one pass.
            if ((e.OldValue == newValue) || (e.OldValue.Equals(newValue)))
                if (!m_bForceCellValueChanged)
                    return; // 변경된게 없으면 아무일도 하지 않는다. // 신규일경우는 강제로 탈 수 있음.
            m_bForceCellValueChanged = false;
            // When the slip can't be edited, the edit is undone through RowRejectChanges, which
            // also restores a blank row in place of an Added one.
            if (!CheckEditable(false))
            {
                RowRejectChanges(dtRow, e.RowHandle);
                return;
            }

            // _listindex is the row's position in m_dtTableDet. The insert loop below advances it
            // onto each row it fills.
            var _listindex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);
            if (dtRow.RowState == DataRowState.Added)
            {
                // 신규 > 수정값 추가(eg 상품명 입력) > 끝
                if (e.Column.FieldName != "pname")
                    return;

                // A slip with no master (MasterIndex -1) gets its master inserted before its first
                // line. If that fails, the typed row is deleted and a fresh blank row is appended
                // (-1).
                if (MasterIndex == -1)
                    if (!InsertMaster())
                    {
                        dtRow.Delete();
                        AddNewRow(-1);
                        return;
                    }

                // The progress dialog appears only when the product search returned more than one
                // product, and is sized to that count.
                ProgressDialog pgDialog = null;
                if ((m_prodFindedTable != null) && (m_prodFindedTable.Rows.Count > 1))
                {
                    pgDialog = new ProgressDialog();
                    pgDialog.Show(Owner, Properties.Resources.Str04074, m_prodFindedTable.Rows.Count);
                }
                
                var validCount = 0;
                var multiCount = 0;
                var editingRow = dtRow;

                // Each pass validates and inserts editingRow, then fills the next row with the
                // next found product. Example: three found products typed on the last grid row
                // insert that row and append a blank row, fill it with product 1 and insert it, do
                // the same for product 2, then stop when multiCount reaches 3, leaving one
                // trailing blank row. A validation or insert failure stops the loop, and rows
                // inserted before it stay.
                while (true)
                {
                    if (!m_dbDet.IsValidInput(SaveMode.ADDNEW, editingRow))
                    {
                        if (m_dbDet.LastInvalidErrMessage != String.Empty)
                            MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                        else
                            MessageBox.Show(Properties.Resources.Str03985);
                        // 폭포수 이벤트 현상으로 RejectChanges 대신 이전 값으로 되돌림
                        editingRow[e.Column.FieldName] = e.OldValue;

                        break;
                    }
                    if (!m_dbDet.InsertRow(editingRow, m_dtRowMst))
                        break;
                    RefreshRowStock(editingRow);
                    validCount++;

                    // 새줄 추가
                    if (_listindex == m_dtTableDet.Rows.Count - 1)
                    {
                        AddNewRow();
                    }
                    else
                    {
                        if (multiCount < m_prodFindedTable.Rows.Count - 1)
                            AddNewRow(_listindex + 1);
                    }
                    multiCount++;
                    if (multiCount >= m_prodFindedTable.Rows.Count)
                        break;

                    // 다음 row에 상품입력
                    _listindex++;
                    editingRow = m_dtTableDet.Rows[_listindex];
                    InputProduct(_listindex, m_prodFindedTable.Rows[multiCount], false);

                    if (pgDialog != null)
                        pgDialog.Increase();
                }
                if (pgDialog != null)
                    pgDialog.Close();

                // If more than one row went in and the form setting reads "True", only
                // m_bMoveLastRow is set; otherwise the detail panel and stock display are
                // refreshed for the focused row now.
                if ((validCount > 1) && (m_cfgForm.GetValue("다중등록후새줄포커스","False") == "True"))
                    m_bMoveLastRow = true;
                else
                {
                    RefreshDetailPanel(tableView1.FocusedRowHandle);
                    DisplayStock();
                }
                // Sums are recomputed only when at least one row was inserted.
                if (validCount > 0)
                    AddSumGridSale();
            }
            else
            {
                // An Unchanged row that still has a Proposed version is in an open edit. EndEdit
                // commits it, so UpdateDetail can read the row's Original values beside the new
                // ones.
                if ((dtRow.RowState == DataRowState.Unchanged) && (dtRow.HasVersion(DataRowVersion.Proposed)))
                    dtRow.EndEdit();
                // 수정
                int dtRow_pcode = (int)dtRow["pcode"];
                var ccode = fbCustomer.GetCodeToInt();
                var estidate = (DateTime) m_dtRowMst["orddate"];   // the order master's date (sale_ord_m / buy_ord_m)
                string message;
                double price;
                // Only a price edit gets extra handling here; every other column goes straight to
                // UpdateDetail.
                switch (e.Column.FieldName)
                {
                    case "price":
                        price = (double)newValue;


                        // Rows with pcode 1 or less never save a base or special price.
                        if(dtRow_pcode > 1)
                        {
                            if (price > 0)
                            {
                                // A base price is saved only for a positive price, and only when
                                // the base-unit option of the slip's mode is on.
                                if ((m_bizMode == BizMode.SALE && GVar.ConfigDB.OptCngBasicUnit_Sale) || (m_bizMode == BizMode.BUY && GVar.ConfigDB.OptCngBasicUnit_Buy))
                                    ProductTable.SaveBasePrice(GVar.Db, price, dtRow_pcode, m_bizMode);
                            }

                            // The special-price prompt runs only with special prices enabled and a
                            // customer chosen (code above 0).
                            if (GVar.ConfigDB.OptUseSpecialPrice && ccode > 0)
                            {
                                message = Properties.Resources.Str04072;
                                // The restriction setting must be "0", or the login must be admin.
                                // When both no-special-price settings are true, the price type is
                                // reset to 0 without asking.
                                if (GVar.ConfigDB.GetValue("기능제한_특별단가지정", "0") == "0" || GVar.LoginUser.UserID.ToLower() == "admin")
                                {
                                    if (Convert.ToBoolean(GVar.ConfigDB.GetValue("전표단가수정시특별단가적용안함", "False")) && Convert.ToBoolean(GVar.ConfigDB.GetValue("전표단가수정시특별단가적용안함_수발주", "False")))
                                    {
                                        ProductTable.inputPriceType(dtRow, 0, "", 0, BizMode.BOTH);
                                    }
                                    else if (GVar.ConfigDB.AddonMarsaYn)
                                    {
                                        if (price != 0)
                                        {
                                            if (MsgBox.ShowYesNo(message, Properties.Resources.Str02113, true) == MessageBoxResult.Yes)
                                            {
                                                SpecialpriceTable.SaveSpecialPrice(GVar.Db, price, dtRow_pcode, ccode, m_bizMode, estidate);

                                                if (GVar.ConfigDB.GetValue("전표단가수정시단가타입특별단가로지정", "True") == "True")
                                                {
                                                    ProductTable.inputPriceType(dtRow, 2, "", 0, BizMode.BOTH);
                                                }
                                                else
                                                {
                                                    ProductTable.inputPriceType(dtRow, 0, "", 0, BizMode.BOTH);
                                                }                                            
                                            }
                                            else
                                            {
                                                ProductTable.inputPriceType(dtRow, 0, "", 0, BizMode.BOTH);
                                            }
                                        }
                                        else
                                        {
                                            ProductTable.inputPriceType(dtRow, 0, "", 0, BizMode.BOTH);
                                        }
                                    }
                                    else
                                    {
                                        if (MsgBox.ShowYesNo(message, Properties.Resources.Str02113, true) == MessageBoxResult.Yes)
                                        {
                                            SpecialpriceTable.SaveSpecialPrice(GVar.Db, price, dtRow_pcode, ccode, m_bizMode, estidate);

                                            if (GVar.ConfigDB.GetValue("전표단가수정시단가타입특별단가로지정", "True") == "True")
                                            {
                                                ProductTable.inputPriceType(dtRow, 2, "", 0, BizMode.BOTH);
                                            }
                                            else
                                            {
                                                ProductTable.inputPriceType(dtRow, 0, "", 0, BizMode.BOTH);
                                            }                                        
                                        }
                                        else
                                        {
                                            ProductTable.inputPriceType(dtRow, 0, "", 0, BizMode.BOTH);
                                        }
                                    }                                
                                }
                            }
                        }
                        
                        break;
                }

                // UpdateDetail recalculates and saves the row. If it returns false, RejectChanges
                // puts the row back to its last accepted values.
                if (!UpdateDetail(dtRow, e.Column.FieldName, _listindex)) // 이미 수정된 상태
                {
                    dtRow.RejectChanges();
                }
            }

            // 신규 전표는 마스터정보도 insert인데,  기본상품 있을경우 detalpanel - validation에서 호출됨
            if (!m_isNewMaster)
                UpdateMaster("data_updated");
        }

        /// <summary>
        /// Undoes an edit on a row. RejectChanges on an Added row removes it from the table, so a
        /// blank row is added back at the same list index, or appended (-1) when it was the last
        /// row, and the grid moves on to the next row. Any other row simply gets its original
        /// values back.
        /// </summary>
        private void RowRejectChanges(DataRow dtRow, int _rowHandle)
        {
            if (dtRow.RowState == DataRowState.Added)
            {
                var _listindex = dataGrid1.GetListIndexByRowHandle(_rowHandle);
                if (_listindex == m_dtTableDet.Rows.Count - 1)
                    _listindex = -1;
                dtRow.RejectChanges();
                AddNewRow(_listindex);
                tableView1.MoveNextRow();
            }
            else
            {
                dtRow.RejectChanges();
            }
        }

        /// <summary>
        /// Runs the follow-up calculation for the edited column, then validates and saves the row
        /// through m_dbDet and refreshes sums and stock as needed. Returns false without saving
        /// when editing isn't allowed, a quantity is over the limit, an amount handler refuses, or
        /// validation or the update fails; the caller then rejects the row. The Original values are
        /// read first, because after the save they decide whether sums and stock need refreshing.
        /// </summary>
        private bool UpdateDetail(DataRow _dtRow, string _fieldName, int _listindex)
        {
            if (!CheckEditable(false))
                return false;
            var dtRow_Org_pcode = (int) _dtRow["pcode", DataRowVersion.Original];
            var dtRow_Org_total = (double) _dtRow["tot_amt", DataRowVersion.Original];
            var dtRow_Org_qty = (double) _dtRow["qty", DataRowVersion.Original];
            var _packqty = (int) _dtRow["packqty"]; // 입수단위
            var _bowlpackqty = (int) _dtRow["bowlpackqty"]; // 입수단위
            var _box_qty = (double) _dtRow["box_qty"]; // 박스수량
            var _bowl_qty = (double) _dtRow["bowl_qty"]; // 천수량
            var _pce_qty = (double) _dtRow["pce_qty"]; // P.C.E 수량

            //자료처리된 마지막 유저
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            // With AddonBoxPrice, a price edit also sets box_price to price × packqty, rounded to
            // OptAmtDecNum places. Example: price 1250 and packqty 12 give 15000. Without a
            // positive packqty, box_price equals price.
            if (GVar.ConfigDB.AddonBoxPrice && _fieldName == "price")
            {
                if ((int) _dtRow["packqty"] > 0)
                    _dtRow["box_price"] = Math.Round((double) _dtRow["price"]*(int) _dtRow["packqty"],
                        GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                else
                    _dtRow["box_price"] = (double) _dtRow["price"];
            }

            switch (_fieldName)
            {
                // Editing any split quantity recomputes the total qty from the box, bowl and piece
                // counts with the row's pack sizes. The total is then checked against the input
                // limit.
                case "box_qty":
                case "bowl_qty":
                case "pce_qty":
                    {
                        double _qty;
                        double _box_qty2;
                        double _bowl_qty2;
                        double _pce_qty2;
                        GMod.CalculateBoxToQty(_packqty, _bowlpackqty, _box_qty, _bowl_qty, _pce_qty, out _qty);
                        m_ListLimitQtyCheckResult.Clear();
                        m_ListLimitQtyCheckResult = GMod.IsCheckQtyInputLimit(_qty);
                        if (!bool.Parse(m_ListLimitQtyCheckResult[0]))
                        {
                            MsgBox.ShowError(m_ListLimitQtyCheckResult[1], "");
                            return false;
                        }
                        // Nothing more happens when the total equals the original qty. Without
                        // OptBoxInput, once the piece or bowl count reaches its pack size, the
                        // split is rebuilt from the total and only the parts that differ are
                        // written back.
                        if (_qty != dtRow_Org_qty)
                        {
                            if (!GVar.ConfigDB.OptBoxInput)
                            {
                                if (_packqty > 0 && (Math.Abs(_pce_qty) >= _packqty) || (_bowlpackqty > 0 && Math.Abs(_bowl_qty) >= _bowlpackqty))
                                {
                                    GMod.CalculateQtyToBox(_qty, _packqty, _bowlpackqty, out _box_qty2, out _bowl_qty2, out _pce_qty2);
                                    if (_box_qty2 != _box_qty)
                                        _dtRow["box_qty"] = _box_qty2;
                                    if (_bowl_qty2 != _bowl_qty)
                                        _dtRow["bowl_qty"] = _bowl_qty2;
                                    if (_pce_qty2 != _pce_qty)
                                        _dtRow["pce_qty"] = _pce_qty2;
                                }
                            }
                            // The new total is stored and then priced as if qty itself had been
                            // edited.
                            _dtRow["qty"] = _qty;
                            CellValueChanged_QtyOrPrice(_dtRow, "qty");
                        }
                    }
                    break;
                // A direct qty edit is limit-checked, then split into box, bowl and piece counts.
                // Only the parts that differ from the row's current values are written.
                case "qty":
                    {
                        double _box_qty2;
                        double _bowl_qty2;
                        double _pce_qty2;
                        m_ListLimitQtyCheckResult.Clear();
                        m_ListLimitQtyCheckResult = GMod.IsCheckQtyInputLimit((double)_dtRow["qty"]);
                        if (!bool.Parse(m_ListLimitQtyCheckResult[0]))
                        {
                            MsgBox.ShowError(m_ListLimitQtyCheckResult[1], "");
                            return false;
                        }
                        GMod.CalculateQtyToBox((double) _dtRow["qty"], _packqty, _bowlpackqty, out _box_qty2,
                            out _bowl_qty2, out _pce_qty2);

                        if (_box_qty2 != _box_qty)
                            _dtRow["box_qty"] = _box_qty2;
                        if (_bowl_qty2 != _bowl_qty)
                            _dtRow["bowl_qty"] = _bowl_qty2;
                        if (_pce_qty2 != _pce_qty)
                            _dtRow["pce_qty"] = _pce_qty2;
                        CellValueChanged_QtyOrPrice(_dtRow, _fieldName);
                    }
                    break;
                case "price":
                case "c.vattype":
                    CellValueChanged_QtyOrPrice(_dtRow, _fieldName);
                    break;
                case "sup_amt":
                    if (!CellValueChanged_Amount(_dtRow))
                        return false;
                    break;
                case "vat":
                    if (!CellValueChanged_Vat(_dtRow))
                        return false;
                    break;
                case "dc":
                    if (!CellValueChanged_DC(_dtRow))
                        return false;
                    break;
                case "pnorm":
                    CellValueChanged_Norm(_dtRow, _listindex);
                    break;
                case "box_price":
                    if (GVar.ConfigDB.AddonBoxPrice)
                        if (!CellValueChanged_Box_Price(_dtRow))
                            return false;
                    break;
                // A tax type change reprices the row only when the original type was 1 or the new
                // type is NORMAL_TAX. Any other change leaves the amounts as they are.
                case "tax_type":
                    var _tax_type_before = Convert.ToSByte(_dtRow["tax_type", DataRowVersion.Original]);
                    var _tax_type = (TaxType) Convert.ToSByte(_dtRow["tax_type"]);
                    var flag = false;
                    if (_tax_type_before == 1)
                        flag = true;
                    else if (_tax_type == TaxType.NORMAL_TAX)
                        flag = true;
                    if (flag)
                        CellValueChanged_QtyOrPrice(_dtRow, "tax_type");
                    break;
                case "tot_amt":
                    if (!CellValueChanged_Total(_dtRow))
                        return false;
                    break;
            }

            // Validation runs after the calculations, so it checks the recomputed values.
            if (!m_dbDet.IsValidInput(SaveMode.EDIT, _dtRow))
            {
                if (m_dbDet.LastInvalidErrMessage != String.Empty)
                    MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                else
                    MessageBox.Show(Properties.Resources.Str03985);
                return false;
            }

            if (!m_dbDet.UpdateRow(_dtRow, m_dtRowMst))
                return false;

            // Sums refresh only when tot_amt moved. Stock refreshes only when the product or the
            // quantity changed.
            if ((double) _dtRow["tot_amt"] - dtRow_Org_total != 0)
                AddSumGridSale();

            var pcode = (int) _dtRow["pcode"];
            var qty = (double) _dtRow["qty"];
            if ((dtRow_Org_pcode != pcode) || (dtRow_Org_qty != qty))
            {
                RefreshRowStock(_dtRow);
                DisplayStock();
            }
            return true;
        }

      /// <summary>
      /// Refreshes the stock shown for a row: Cp2201 row stock, then Allalor sheet stock when
      /// col_keepqty is visible. Only while col_jqty is visible is the available stock written into
      /// jqty (DBNull when there is none). AcceptChanges then accepts every pending change of the
      /// row, and its callers here run it only after InsertRow or UpdateRow has succeeded.
      /// </summary>
      private void RefreshRowStock(DataRow _dtRow)
      {
         if (GVar.ConfigDB.AddonCp2201Yn == true)
            RefreshRowBLStock_Cp2201(_dtRow);

         if (GVar.ConfigDB.AddonAllalor == true)
         {
            if(col_keepqty.Visible == true)
               RefreshSheetStock_Allalor();
         }

         //가용재고 컬럼이 보일때만 표시한다.
         if(col_jqty.Visible == false)
            return;

          //with column Jqty
         double? _currnetStock = GetRowStock(_dtRow);

         if (_currnetStock == null)
            _dtRow["jqty"] = DBNull.Value;
         else
            _dtRow["jqty"] = _currnetStock;

         _dtRow.AcceptChanges();
      }

        /// <summary>
        /// Holds the result of GMod.IsCheckQtyInputLimit. Item 0 parses as the pass flag and item 1
        /// holds the message. It is replaced on each check.
        /// </summary>
        private List<string> m_ListLimitQtyCheckResult = new List<string>();

      /// <summary>
      /// Returns the cached current stock for the row's product, or null when pcode is 1 or less.
      /// The store is 0 with shared stock, otherwise the master's ocode. The storehouse comes from
      /// form settings: with the default-storehouse option on and the type setting "0", the user's
      /// StoreHouseCode is used. In every other case the store's first storehouse from the cache is
      /// used.
      /// </summary>
      private double? GetRowStock(DataRow _dtRow)
      {
         int _pcode = (int)_dtRow["pcode"];

         if (_pcode <= 1) //피씨찾기 한줄 있음
            return null;

         int _store = GVar.ConfigDB.OptUseStockShare == true ? 0 : (int)m_dtRowMst["ocode"];
         int _scode = -1;

         //기본 창고의 재고로 표시 02.25 20:33 설정으로 추가..
         if (m_cfgForm.GetValue("기본창고_재고보기", false.ToString()) == true.ToString())
         {
            if ((m_cfgForm.GetValue("재고보기_창고구분", "0") == "0"))
               _scode = GVar.LoginUser.StoreHouseCode;
            else
               _scode = (int)J3Main.DbObject.StoreHousesTable.GetFirstDataInCache(GVar.Db, _store);
         }
         else
            _scode = (int)J3Main.DbObject.StoreHousesTable.GetFirstDataInCache(GVar.Db, _store);

         return StockCurrentTable.GetQtyInCache(GVar.Db, _pcode, _store, _scode);
      }

        /// <summary>
        /// Handles a vat edit. When amounts are locked for non-admins, it shows a message and
        /// returns false, so the caller rolls the row back. Otherwise tot_amt becomes sup_amt + vat
        /// and sup_amt is kept; for example 10000 + 1000 gives 11000.
        /// </summary>
        private bool CellValueChanged_Vat(DataRow _dtRow)
        {
            double sup_amt = 0;
            double vat = 0;
            double tot_amt = 0;

            if (GVar.ConfigDB.OptLockAmount && GVar.LoginUser.IsAdmin == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04076, "");
                return false;
            }

            sup_amt = (double)_dtRow["sup_amt"];
            vat = (double)_dtRow["vat"];
            tot_amt = sup_amt + vat;
            _dtRow["tot_amt"] = tot_amt;
            
            return true;
        }
    }
}
