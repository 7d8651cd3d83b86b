/*
 * Handles the estimate detail grid's product-lookup result, live stock figures, price
 * recalculation from box or total entries, and manual entry of the estimate total.
 * ReturnProdDataTable accepts a search result only when its id matches m_sProdUuid. It fills the
 * row through InputProduct, then hands off to ProdCellValueChanged. That method saves the master
 * if needed, inserts the row and repeats for each further found product kept in m_prodFindedTable,
 * then moves focus along m_gridTabStops. The stock helpers write jqty, blqty and keepqty into
 * m_dtTableDet and call AcceptChanges, so these display values never show up as pending edits.
 * m_bMoveLastRow carries a multi-insert outcome from ProdCellValueChanged back to
 * ReturnProdDataTable, which replays the column-changed handler.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using MjLib;
using MjWpfControls;
using MjWpfForms;
using DevExpress.Xpf.Grid;

using J3Main.DbObject;
using J3Main.UserControls;

namespace J3Main
{
   /// <summary>
   /// EstimateSaveUC.xaml에 대한 상호 작용 논리
   /// </summary>
   public partial class EstimateSaveUC : MdiChildCommon
   {
      /// <summary>
      /// Callback for a product search. _dtTable holds the found products, _iIndex the detail row
      /// they go into, and _isUpdateMode tells an existing row from a new one. _iIndex is used both
      /// as a grid row handle and as a position in m_dtTableDet.Rows.
      /// </summary>
      public void ReturnProdDataTable(DataTable _dtTable, int _iIndex, bool _isUpdateMode, string sUuid)
      {
         // Only the request whose id was stored in m_sProdUuid is handled. Clearing the id right
         // away means a repeated callback with the same id does nothing.
         if (m_sProdUuid != sUuid) return;
         m_sProdUuid = string.Empty;

         bool bTabStop = false;

         // A negative index means the caller named no row, so the focused grid row is used when
         // there is one.
         if (_iIndex < 0 && dataGrid1.View.FocusedRowHandle > -1)
            _iIndex = dataGrid1.View.FocusedRowHandle;

         int _rowHandle = _iIndex;
         DataRowView _dtRowView = dataGrid1.GetRow(_rowHandle) as DataRowView;

         if (_dtTable != null && _dtTable.Rows.Count > 0)
         {
            m_prodFindedTable = null;
            // The copy keeps the found rows for the loop in ProdCellValueChanged, which reads the
            // products after the first one from m_prodFindedTable.
            m_prodFindedTable = _dtTable.Copy();

            // InputProduct writes the first found product into the row. When it fails, the editor
            // is reopened on the pname cell of the same row so the user can search again.
            if (!InputProduct(_iIndex, m_prodFindedTable.Rows[0], false))
            {
               m_bForceCellValueChanged = false;
               dataGrid1.View.HideEditor();
               dataGrid1.CurrentColumn = dataGrid1.Columns["pname"];
               tableView1.FocusedRowHandle = _iIndex;
               if (tableView1.ActiveEditor == null)
                  tableView1.ShowEditor(true);
            }
            else
            {
               // Update mode commits the pending proposed values. For a new row, AcceptChanges
               // first makes the row Unchanged, because DataRow.SetAdded only works on Unchanged
               // rows. The row is then marked Added so ProdCellValueChanged takes its insert
               // branch.
               if (_isUpdateMode == true)
                  m_dtTableDet.Rows[_iIndex].EndEdit();
               else
               {
                  m_dtTableDet.Rows[_iIndex].AcceptChanges();
                  m_dtTableDet.Rows[_iIndex].SetAdded();
               }

               ProdCellValueChanged(_iIndex, m_dtTableDet.Rows[_iIndex], m_prodFindedTable);

               // bTabStop true sends focus to the first tab column of the last row. That happens
               // for a new row when there are no tab stops or only one. Update mode, and new rows
               // with several tab stops, stay on the row and advance to the next tab stop.
               if (_isUpdateMode == true)
                  bTabStop = false;
               else if (m_gridTabStops == null)
                  bTabStop = true;
               else if (m_gridTabStops.Length == 1)
                  bTabStop = true;


               int idx = 0;

               if (bTabStop == false)
               {
                  // m_bTabCheck is raised only while this block moves focus and is cleared right
                  // after it.
                  m_bTabCheck = true;

                  if (IsTabStopColumn(dataGrid1.CurrentColumn.FieldName))
                  {
                     // Finds the position of the current column in the tab-stop list.
                     for (int i = 0; i < m_gridTabStops.Length; i++)
                     {
                        // The loop keeps the last matching index. Example: tab stops {pname, qty,
                        // price} with the cursor on qty give idx 1, so focus goes to price. On
                        // price, idx 2 has no successor and the else branch jumps to the last row.
                        if (m_gridTabStops[i] == dataGrid1.CurrentColumn.FieldName)
                           idx = i;
                     }

                     if (idx + 1 < m_gridTabStops.Length)
                     {
                        dataGrid1.Focus();
                        dataGrid1.CurrentColumn = dataGrid1.Columns[m_gridTabStops[idx + 1]];
                        dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                        tableView1.FocusedRowHandle = dataGrid1.View.FocusedRowHandle;
                        if (tableView1.ActiveEditor == null)
                           tableView1.ShowEditor(true);
                     }
                     else
                     {
                        dataGrid1.Focus();
                        tableView1.MoveLastRow();
                        dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
                        tableView1.FocusedRowHandle = dataGrid1.View.FocusedRowHandle;

                        if (tableView1.ActiveEditor == null)
                           tableView1.ShowEditor(true);
                     }
                  }
                  else
                  {
                     // When the current column is not a tab stop, the column is kept and only the
                     // row selection and editor are refreshed.
                     dataGrid1.Focus();
                     tableView1.FocusedRowHandle = dataGrid1.View.FocusedRowHandle;
                     dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);

                     //2011-09-03 그리드뷰 포커스가 이동안할때 로우 포커스만 이동하고, 그 아래 TABLEVIEW 포커스가 남아있어 키 인식 못하는 오류 수정
                     if (tableView1.ActiveEditor == null)
                     {
                        tableView1.CloseEditor();
                        tableView1.ShowEditor(true);
                     }
                  }

                  m_bTabCheck = false;

                  // m_bMoveLastRow is set by ProdCellValueChanged after a multi-row insert.
                  // Replaying the column-changed handler here runs its logic for the column focus
                  // ended on.
                  if (m_bMoveLastRow)
                     TriggerCurrentColumnChanged();
               }
               else
               {
                  dataGrid1.Focus();
                  tableView1.MoveLastRow();

                  dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
                  dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                  tableView1.FocusedRowHandle = dataGrid1.View.FocusedRowHandle;

                  if (tableView1.ActiveEditor == null)
                     tableView1.ShowEditor(true);
               }
            }

            // m_iFocusProd records the outcome: -1 after a non-empty result, 0 when the result was
            // null or empty.
            m_iFocusProd = -1;
         }
         else
         {
            // With a null or empty result, the user is returned to the pname editor on the same
            // row.
            dataGrid1.View.HideEditor();
            dataGrid1.CurrentColumn = dataGrid1.Columns["pname"];
            tableView1.FocusedRowHandle = _iIndex;
            if (dataGrid1.View.ActiveEditor == null)
               dataGrid1.View.ShowEditor(true);

            m_iFocusProd = 0;
         }
      }

      /// <summary>
      /// Saves a detail row after a product was entered. If CheckEditable fails, the row's changes
      /// are rejected. Added rows are inserted together with any further found products, and other
      /// rows go through UpdateDetail. On success, the master's data_updated field is refreshed
      /// unless the master is new.
      /// </summary>
      private void ProdCellValueChanged(int _iIndex, DataRow _nRow, DataTable _dtTable)
      {
         DataRow _dtRow = _nRow;

         if (!CheckEditable(false))
         {
            RowRejectChanges(_dtRow, _iIndex);
         }
         else
         {
            int _listIdx = _iIndex;

            //New Row
            if (_dtRow.RowState == DataRowState.Added)
            {
               // save master
               if (MasterIndex == -1)
               {
                  // If the master cannot be saved, the new detail row is deleted and a blank row
                  // is requested again, so the grid keeps an entry line.
                  if (!InsertMaster())
                  {
                     _dtRow.Delete();
                     AddNewRow(-1);
                     return;
                  }
               }

               ProgressDialog pgrsDlg = null;


               // The progress dialog is shown only when more than one product was found. Increase
               // is called once for each extra row filled.
               if ((m_prodFindedTable != null) && (m_prodFindedTable.Rows.Count > 1))
               {
                  pgrsDlg = new ProgressDialog();
                  pgrsDlg.Show(Owner, J3Main.Properties.Resources.Str04074, m_prodFindedTable.Rows.Count);
               }

               int icnt = 0;
               int jcnt = 0;
               DataRow _nNewRow = _dtRow;

               // icnt counts inserted rows and jcnt counts consumed found rows. Example: 3
               // products found while on the last row. Pass 1 inserts the row, requests a new row,
               // and fills Rows[_listIdx+1] with found row 1. Pass 2 does the same with found row
               // 2. Pass 3 inserts and ends with jcnt = 3 and icnt = 3.
               while (true)
               {
                  // A validation failure stops the loop. Rows filled but not yet inserted remain
                  // unsaved. The message is the detail table's own error text, or a generic
                  // resource when that text is empty.
                  if (!m_dbDet.IsValidInput(SaveMode.ADDNEW, _nNewRow))
                  {
                     if (m_dbDet.LastInvalidErrMessage != String.Empty)
                        MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                     else
                        MessageBox.Show(Properties.Resources.Str03985);
                     break;
                  }

                  // An insert failure ends the loop without a message here. Rows inserted in
                  // earlier passes stay saved.
                  if (!m_dbDet.InsertRow(_nNewRow, m_dtRowMst))
                     break;

                  // Fills the stock columns for the inserted row and accepts the row, leaving it
                  // Unchanged.
                  RefreshRowStock(_nNewRow);

                  icnt++;

                  if (_listIdx == m_dtTableDet.Rows.Count - 1)//마지막줄이면 포커스 해제.
                     AddNewRow(-1);
                  else
                  {
                     // On a row in the middle of the table, a following row is requested only
                     // while found products remain, so no spare blank row is left between existing
                     // rows.
                     if (jcnt < (m_prodFindedTable.Rows.Count - 1))
                        AddNewRow(_listIdx + 1);
                  }

                  jcnt++;

                  if (m_prodFindedTable == null || jcnt >= m_prodFindedTable.Rows.Count)
                     break;

                  _listIdx++;

                  // _listIdx is the list position inside m_dtTableDet, which differs from the grid
                  // row handle under sorting or grouping; InputProduct takes the list position.
                  _nNewRow = m_dtTableDet.Rows[_listIdx];
                  // _listIdx is the position in m_dtTableDet that the row requested in this pass
                  // occupies. A failure to fill it ends the loop, and earlier inserts are kept.
                  if (!InputProduct(_listIdx, m_prodFindedTable.Rows[jcnt], false))
                     break;

                  if (pgrsDlg != null)
                     pgrsDlg.Increase();
               }

               if (pgrsDlg != null)
                  pgrsDlg.Close();

               // After more than one insert, if the form option is on, focus handling is left to
               // ReturnProdDataTable through m_bMoveLastRow. Otherwise the detail panel and stock
               // panel are refreshed for the focused row.
               if (icnt > 1 && m_cfgForm.GetValue("다중등록후새줄포커스", false.ToString()) == true.ToString())
                  m_bMoveLastRow = true;
               else
               {
                  RefreshDetailPanel(tableView1.FocusedRowHandle);
                  DisplayStock();
               }

               // Grid sums are recomputed only when at least one row was actually inserted.
               if(icnt > 0) AddSumGridSale();
            }
            else //UPdate Row
            {
               // An Unchanged row that still has a proposed version has an open edit. EndEdit
               // commits it so UpdateDetail sees the new values.
               if (_dtRow.RowState == DataRowState.Unchanged && _dtRow.HasVersion(DataRowVersion.Proposed))
                  _dtRow.EndEdit();

               int _pcode = (int)_dtRow["pcode"];
               int _ccode = fbCustomer.GetCodeToInt(0);

               // A failed update restores the row's original values and skips the master update.
               if (!UpdateDetail(_dtRow, "pname", _listIdx))
               {
                  _dtRow.RejectChanges();
                  return;
               }
            }
            if (!m_isNewMaster)
               UpdateMasterField("data_updated");
         }
      }

      private void ClearStock()
      {
         txtStock.Text = string.Empty;
      }

      /// <summary>
      /// Shows the focused row's stock in the side panel, only while the panel is visible. The
      /// store is 0 under shared stock, otherwise the master's ocode. The storehouse is the login
      /// user's when the form setting is "0", otherwise the first cached storehouse of that store.
      /// </summary>
      private void DisplayStock()
      {
         if (pnlStock.Visibility != Visibility.Visible)
            return;

         ClearStock();

         if (tableView1.FocusedRowHandle < 0)
            return;

         int _rowHandle = tableView1.FocusedRowHandle;
         DataRowView _dtRowView = dataGrid1.GetRow(_rowHandle) as DataRowView;

         if (_dtRowView == null)
            return;

         int _pcode = (int)_dtRowView.Row["pcode"];
         if (_pcode <= 1) //피씨찾기 한줄 있음
            return;
         int _store = GVar.ConfigDB.OptUseStockShare == true ? 0 : (int)m_dtRowMst["ocode"];
         int _scode;

         //기본 창고의 재고로 표시

         if ((m_cfgForm.GetValue("재고보기_창고구분", "0") == "0"))
            _scode = GVar.LoginUser.StoreHouseCode;
         else
            _scode = (int)J3Main.DbObject.StoreHousesTable.GetFirstDataInCache(GVar.Db, _store);

         double _currentStock = StockCurrentTable.GetQtyInCache(GVar.Db, _pcode, _store, _scode);

         // With box management and the component-stock option, rows that manage stock or have
         // set_yn 2 go on. Every other row shows the non-stock label. Without that option, only
         // stock_mng_yn false shows the label.
         if (GVar.ConfigDB.AddonBoxManage2
            && GVar.ConfigDB.GetValue("박스상품재고_구성품재고_표시", false.ToString()) == true.ToString())
         {
            if ((bool)_dtRowView["stock_mng_yn"] == true
               || GMod.ConvertToInt(_dtRowView.Row["set_yn"]) == 2)
            { }
            else
            {
               txtStock.Text = "비재고";
               return;
            }
         }
         else
         {
            if ((bool)_dtRowView.Row["stock_mng_yn"] == false)
            {
               txtStock.Text = "비재고";
               return;
            }

         }

         int _packqty = (int)_dtRowView.Row["packqty"];
         int _bowlpackqty = (int)_dtRowView.Row["bowlpackqty"];

         //박스상품은 구성품 재고로 박스/낱개 수량을 구한다.
         if (GVar.ConfigDB.AddonBoxManage2)
         {
            //박스상품 재고/비재고 구분 
            if (GVar.ConfigDB.GetValue("박스상품재고_구성품재고_표시", false.ToString()) == true.ToString())
            {
               // A set_yn 2 row that does not manage its own stock takes its stock from its
               // components. GetBoxBowlChildQtyAndPackQty overwrites _currentStock and supplies
               // the inner pack quantity used for the box/piece split.
               if ((bool)_dtRowView["stock_mng_yn"] == false && GMod.ConvertToInt(_dtRowView.Row["set_yn"]) == 2)
               {
                  int _innerPackqty;

                  GMod.GetBoxBowlChildQtyAndPackQty(_pcode, _store, _scode, out _currentStock, out _innerPackqty);

                  double _boxQty;
                  double _pceQty;

                  GMod.CalculateQtyToBox(_currentStock, _innerPackqty, out _boxQty, out _pceQty);

                  //view set
                  txtStock.Text = _boxQty.ToString() + "/" + _pceQty.ToString();
                  return;
               }
            }
         }

         // The split applies only when a unit type is in use and its pack quantity is positive.
         // Whenever bowl use is on, the three-part box/bowl/piece text is produced, even if only
         // packqty qualified.
         if ((GVar.IsBoxUse == true && _packqty > 0)
            || (GVar.IsBowlUse == true && _bowlpackqty > 0))
         {
            double _boxQty;
            double _bowlQty;
            double _pceQty;

            if (GVar.IsBowlUse == true)
            {
               GMod.CalculateQtyToBox(_currentStock, _packqty, _bowlpackqty, out _boxQty, out _bowlQty, out _pceQty);

               //view set
               txtStock.Text = _boxQty.ToString() + "/" + _bowlQty.ToString() + "/" + _pceQty.ToString();
               return;
            }
            else
            {
               GMod.CalculateQtyToBox(_currentStock, _packqty, out _boxQty, out _pceQty);

               //view set
               txtStock.Text = _boxQty.ToString() + "/" + _pceQty.ToString();
               return;
            }
         }
         else
         {
            //기존 로직
            txtStock.Text = string.Format("{0:#,##0.#####}", _currentStock);
         }
      }

      /// <summary>
      /// Loads stock for every detail row of this master in one query and writes it into jqty,
      /// matched by seq through Rows.Find. Rows.Find needs a primary key on m_dtTableDet. Shared
      /// stock sums over all offices for the chosen storehouse. WMS sums within the master's
      /// office. The default joins one office and storehouse without grouping. The left join leaves
      /// qty null for products without stock.
      /// </summary>
      private void RefreshSheetStock()
      {
         StringBuilder _sql = new StringBuilder();
         int _store = GVar.ConfigDB.OptUseStockShare == true ? 0 : (int)m_dtRowMst["ocode"];
         int _scode;

         //기본 창고의 재고로 표시
         if ((m_cfgForm.GetValue("재고보기_창고구분", "0") == "0"))
            _scode = GVar.LoginUser.StoreHouseCode;
         else
            _scode = (int)J3Main.DbObject.StoreHousesTable.GetFirstDataInCache(GVar.Db, _store);

         if (GVar.ConfigDB.OptUseStockShare == true)
         {
            _sql.Append("select d.seq, SUM(s.qty) AS qty");
            _sql.AppendFormat(" from {0} d", DET_TABLE_NAME);
            _sql.AppendFormat(" left join stock_current s on (s.pcode=d.pcode and s.scode = " + _scode + ")");
            _sql.AppendFormat(" where d.midx={0}", MasterIndex);
            _sql.Append(" group by d.seq");
         }
         else if (GVar.ConfigDB.AddonWms == true)
         {
            _sql.Append("select d.seq, SUM(s.qty) AS qty");
            _sql.AppendFormat(" from {0} d", DET_TABLE_NAME);
            _sql.AppendFormat(" left join stock_current s on (s.pcode=d.pcode and s.ocode={0} and s.scode = " + _scode + ")", (int)m_dtRowMst["ocode"]);
            _sql.AppendFormat(" where d.midx={0}", MasterIndex);
            _sql.Append(" group by d.seq");
         }
         else
         {
            _sql.Append("select d.seq, s.qty");
            _sql.AppendFormat(" from {0} d", DET_TABLE_NAME);
            _sql.AppendFormat(" left join stock_current s on (s.pcode=d.pcode and s.ocode={0} and s.scode = " + _scode + ")", (int)m_dtRowMst["ocode"]);
            _sql.AppendFormat(" where d.midx={0}", MasterIndex);
         }

         DataTable _dt = GVar.Db.GetDataTable(_sql.ToString(), true);

         if (_dt == null)
            return;

         foreach (DataRow _row in _dt.Rows)
         {
            DataRow _tmpRow = m_dtTableDet.Rows.Find(_row["seq"]);
            if (_tmpRow != null)
               _tmpRow["jqty"] = _row["qty"];
         }

         // Accepting changes keeps the written stock figures from counting as unsaved edits.
         m_dtTableDet.AcceptChanges();

         _dt.Dispose();
      }

      /// <summary>
      /// Refreshes the stock columns of one row. blqty is refreshed when the CP2201 add-on is on.
      /// keepqty is refreshed for the whole sheet when the Allalor add-on is on and its column is
      /// visible. jqty is refreshed when its column is visible.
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

         // AcceptChanges leaves the row Unchanged, which also commits any other pending values on
         // it.
         _dtRow.AcceptChanges();
      }

      /// <summary>
      /// Returns the cached stock for the row's product, or null for pcode 1 or lower. When the
      /// default-storehouse option is off, the store's first cached storehouse is used regardless
      /// of the storehouse setting.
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
      /// Recalculates a row after its box price changes. The unit price is box_price / packqty,
      /// rounded to 4 places away from zero, or box_price itself when packqty is 0. The total is
      /// box_qty * box_price + bowlpackqty * bowl_qty * price + pce_qty * price. Example: box_price
      /// 12000, packqty 12 give price 1000. Then box_qty 2, bowlpackqty 3, bowl_qty 1 and pce_qty 5
      /// give 24000 + 3000 + 5000 = 32000. It always returns true.
      /// </summary>
      private bool CellValueChanged_Box_Price(DataRow _dtRow)
      {
         TaxType _type = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
         TaxCalculateType _calType = (TaxCalculateType)cmbVattype.SelectedIndex;

         int pcode = (int)_dtRow["pcode"];

         int _packQty = (int)_dtRow["packqty"];
         int _bowlPackQty = (int)_dtRow["bowlpackqty"];

         double _totQty = (double)_dtRow["qty"];
         double _boxQty = (double)_dtRow["box_qty"];
         double _bowlQty = (double)_dtRow["bowl_qty"];

         double _pceQty = (double)_dtRow["pce_qty"];

         double _price = (double)_dtRow["price"];
         double _supAmt = 0;
         double _vat = 0;

         double _temp_errorPrice;
         
         double _boxPrice = 0;
         double _bowlPrice = 0;
         double _pcePrice = 0;

         //View에 설정된 계산 값을 토대로 견적서 설정해당단위가격를 null로 두고...
         //재계산한다...

         if ((double)_dtRow["dc"] != 0)
            _dtRow["dc"] = 0;

         //상자입수량이 설정되어 있고, 설정적용사용의 설정이 되어있으면(예전 박스상품적용 체크박스)
         if ((int)_dtRow["packqty"] > 0)
         {
            _price = Math.Round((double)_dtRow["box_price"] / _packQty, 4, MidpointRounding.AwayFromZero);
            _dtRow["price"] = _price;
         }
         else
            _price = (double)_dtRow["box_price"]; //입수량이 없다면 박스단가값을 넣어주자

         _temp_errorPrice = _price;

         _boxPrice = _boxQty * (double)_dtRow["box_price"];

         //만약에 설정상자 입수량이 없다면	계산 방식으로 전환 box_price에 값이 입력되도 설정박스입수량이 입력되면 계산로직에는 box_price 없음.
         _bowlPrice = (_bowlPackQty * _bowlQty) * _price;
         _pcePrice = _pceQty * _price;

         // _totQty is reused here to hold the money total rather than a quantity.
         _totQty = _boxPrice + _bowlPrice + _pcePrice;

         // Only the supply amount and VAT from this split are kept. The price it returns is
         // replaced by the unit price derived from box_price.
         FnPrice.GetPriceAmtVatByTotal(_totQty, (double)_dtRow["qty"], _type, _calType, out _price, out _supAmt, out _vat);

         _price = _temp_errorPrice; //입력된 공급가

         _dtRow["price"] = _price;

         _dtRow["sup_amt"] = _supAmt;
         _dtRow["vat"] = _vat;
         _dtRow["tot_amt"] = _totQty;

         // 공통관리코드 되었을때 표준가격에 저장해준다..
         if (pcode > 1 && _price > 0 && GVar.ConfigDB.OptCngBasicUnit_Sale == true && GVar.ConfigDB.OptCngBasicUnit_Estimate_Ext == false)
            ProductTable.SaveBasePrice(GVar.Db, _price, pcode, BizMode.SALE);

         return true;
      }

      /// <summary>
      /// Refreshes blqty for every row whose seq converts to a nonzero value. It uses office 0
      /// under shared stock, and accepts the changes so the figures are not pending edits.
      /// </summary>
      private void RefreshSheetBLStock_Cp2201()
      {
         if (m_dtTableDet == null)
            return;

         if (m_dtTableDet.Rows.Count == 0)
            return;

         int _ocode = GVar.ConfigDB.OptUseStockShare == true ? 0 : (int)m_dtRowMst["ocode"];

         foreach (DataRow _row in m_dtTableDet.Rows)
         {
            if (GMod.ConvertToInt(_row["seq"]) != 0)
               _row["blqty"] = StockCurrentTable.GetCp2201BLQty((int)_row["pcode"], _ocode);
         }

         m_dtTableDet.AcceptChanges();
      }

      /// <summary>
      /// Refreshes blqty for one row while its column is visible. pcode 1 or lower clears it to
      /// DBNull. The value is then copied to the other rows with the same product.
      /// </summary>
      private void RefreshRowBLStock_Cp2201(DataRow _dtRow)
      {
         if(col_blqty.Visible == false)
            return;

         int _pcode = (int)_dtRow["pcode"];

         if (_pcode <= 1) //피씨찾기 한줄 있음
            _dtRow["blqty"] = DBNull.Value;
         else
            _dtRow["blqty"] = StockCurrentTable.GetCp2201BLQty(_pcode, (int)m_dtRowMst["ocode"]);

         _dtRow.AcceptChanges();

         AutoBLStockLine_Cp2201(_dtRow);
      }

      /// <summary>
      /// CP2201 --next shelf life 에서
      /// 출고BL재고 필드의 변경시 같은 항목에 일괄반영
      /// </summary>
      /// <param name="_dtRow"></param>
      private void AutoBLStockLine_Cp2201(DataRow _dtRow)
      {
         if (m_dtTableDet == null)
            return;

         if (m_dtTableDet.Rows.Count > 0)
         {
            string _where = string.Empty;

            // Example: seq 7 and pcode 1502 give the filter "seq <> 7 and pcode = 1502". Every
            // other line of the same product receives this row's blqty, and DBNull is copied as
            // DBNull.
            _where = "seq" + " <> " + _dtRow["seq"].ToString();
            _where = _where + " and " + "pcode" + " = " + _dtRow["pcode"].ToString();

            DataRow[] _rows = m_dtTableDet.Select(_where);

            if (_rows.Count() != 0)
            {
               for (int ix = 0; ix < _rows.Count(); ++ix)
               {
                  if (_dtRow["blqty"] == System.DBNull.Value) //"0" series를 클릭후 "."을 누르면 System.DBNull.Value가..)
                     _rows[ix]["blqty"] = System.DBNull.Value;
                  else
                     _rows[ix]["blqty"] = (double)_dtRow["blqty"]; //duble로 안넣어주고 _dtRow["blqty"] 이렇게 넣어주면 또 오류날 수도 있으니..
                  // Each copied value is accepted right away so it does not appear as an unsaved
                  // edit.
                  _rows[ix].AcceptChanges();
               }
            } 
         }
      }

      /// <summary>
      /// Computes keepqty for every detail row. A subquery sums stock_current over storehouses with
      /// keep = 1, per product, limited to the master's office unless stock is shared. It is
      /// outer-joined to the master's detail rows, and each row's order quantity is then
      /// subtracted.
      /// </summary>
      private void RefreshSheetStock_Allalor()
      {
         StringBuilder _sql = new StringBuilder();
         string duellQty;
         int _store = GVar.ConfigDB.OptUseStockShare == true ? 0 : (int)m_dtRowMst["ocode"];

         if (GVar.ConfigDB.OptUseStockShare == true)
         {
            _sql.Append("select d.seq, SUM(s.qty) AS qty");
            _sql.AppendFormat(" from {0} AS d", DET_TABLE_NAME);
            _sql.AppendFormat(" LEFT JOIN (SELECT a.pcode, SUM(a.qty) AS qty FROM stock_current AS a");
            _sql.AppendFormat(" INNER JOIN storehouses AS b ON a.scode = b.code");
            _sql.AppendFormat(" WHERE");
            _sql.AppendFormat(" b.keep = 1");
            _sql.AppendFormat(" GROUP BY a.pcode) AS s on s.pcode = d.pcode");
            _sql.AppendFormat(" where d.midx={0}", MasterIndex);
            _sql.Append(" group by d.seq");
         }
         else
         {
            _sql.Append("select d.seq, SUM(s.qty) AS qty");
            _sql.AppendFormat(" from {0} AS d", DET_TABLE_NAME);
            _sql.AppendFormat(" LEFT JOIN (SELECT a.pcode, SUM(a.qty) AS qty FROM stock_current AS a");
            _sql.AppendFormat(" INNER JOIN storehouses AS b ON a.scode = b.code");
            _sql.AppendFormat(" WHERE");
            _sql.AppendFormat(" b.keep = 1");
            _sql.AppendFormat(" AND a.ocode = {0}", (int)m_dtRowMst["ocode"]);
            _sql.AppendFormat(" GROUP BY a.pcode) AS s on s.pcode = d.pcode");
            _sql.AppendFormat(" where d.midx={0}", MasterIndex);
            _sql.Append(" group by d.seq");
         }

         DataTable _dt = GVar.Db.GetDataTable(_sql.ToString(), true);

         if (_dt == null)
            return;

         foreach (DataRow _row in _dt.Rows)
         {
            DataRow _tmpRow = m_dtTableDet.Rows.Find(_row["seq"]);
            if (_tmpRow != null)
            {
               double edateQty = StockCurrentTable.GetOrderQty_Allalor((int)_tmpRow["pcode"], 0);
               duellQty = _row["qty"].ToString();
               // A null sum turns into an empty string through ToString and counts as 0. Example:
               // keep stock 50 and order quantity 20 give keepqty 30; no keep stock with order
               // quantity 20 gives -20.
               if (duellQty == "")
                  duellQty = "0";

               //Keep(창고=>KEEP체크=>주문필드=>보관량)
               _tmpRow["keepqty"] = double.Parse(duellQty) - edateQty;
            }
         }

         m_dtTableDet.AcceptChanges();

         _dt.Dispose();
      }
      
      private void fbProduct_AfterFind(object sender, bool succ)
      {
         if (fbProduct.Code != string.Empty)
         {
            // When the product finder holds a code, the last detail row with that pcode is
            // focused.
            DataRow[] _foundRow = m_dtTableDet.Select(string.Format("pcode = {0}", fbProduct.Code));
            if (_foundRow.Length > 0)
            {
               DataRow _dtRowView = _foundRow[_foundRow.Length - 1];
               // The list position is converted to a grid row handle, because handles differ from
               // list positions when the grid is sorted or grouped.
               int _rowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.IndexOf(_dtRowView));

               tableView1.FocusedRowHandle = _rowHandle;
               dataGrid1.SelectItem(_rowHandle);
            }
         }
      }

      private void btnCustInfo_Click(object sender, RoutedEventArgs e)
      {
         // An empty customer code shows a message instead of opening the customer window.
         if (fbCustomer.Code == "")
         {
            MessageBox.Show(J3Main.Properties.Resources.Str05026);
            return;
         }

         ShowCustomerInfoWindow(fbCustomer.GetCodeToInt());
      }

      private void ShowCustomerInfoWindow(int _ccode)
      {
         // Code 0 shows an information message. Any other code opens the customer edit window
         // modally in SALE mode, owned by this form's owner.
         if (_ccode == 0)
         {
            MsgBox.ShowInformation(Properties.Resources.Str04056, "");
            return;
         }

         CustomersSaveWindow _win = new CustomersSaveWindow(SaveMode.EDIT, false)
         {
            Code = _ccode.ToString(),    
            Owner = this.Owner,
            BizType = BizMode.SALE
         };

         _win.ShowDialog();
      }

      /// <summary>
      /// Recalculates a row from an entered total amount. It returns false while the form's
      /// total-input lock setting is on, which is the default. It also returns false when qty is 0,
      /// since no unit price can be derived over zero quantity. Otherwise price, sup_amt and vat
      /// come from splitting tot_amt over qty.
      /// </summary>
      private bool CellValueChanged_Total(DataRow _dtRow)
      {
         double qty = (double)_dtRow["qty"];
         double price = 0, supAmt = 0, vat = 0;
         double mqty = (double)_dtRow["tot_amt"];
         int pcode = (int)_dtRow["pcode"];

         if (m_cfgForm.GetValue("견적서_합계입력잠금", true.ToString()) == true.ToString())
         {
            //수량, 단가, 총단가


            MsgBox.ShowInformation(Properties.Resources.Str07031, "");
            return false;
         }
         if (qty == 0)
         {
            MsgBox.ShowInformation(Properties.Resources.Str04301, "");
            return false;
         }
         if ((double)_dtRow["dc"] != 0)
            _dtRow["dc"] = 0;

         TaxType spCoVatType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
         TaxCalculateType calType = (TaxCalculateType)cmbVattype.SelectedIndex;
         FnPrice.GetPriceAmtVatByTotal(mqty, qty, spCoVatType, calType, out price, out supAmt, out vat);

         _dtRow["price"] = price;
         _dtRow["sup_amt"] = supAmt;
         _dtRow["vat"] = vat;

         // 공통관리코드 되었을때 표준가격에 저장해준다..
         if (pcode > 1 && price > 0 && GVar.ConfigDB.OptCngBasicUnit_Sale == true && GVar.ConfigDB.OptCngBasicUnit_Estimate_Ext == false)
            ProductTable.SaveBasePrice(GVar.Db, price, pcode, BizMode.SALE);

         // With the box-price add-on, box_price is rebuilt from the new unit price. Example: price
         // 1000.4, packqty 12 and 0 amount decimals give 12004.8, rounded to 12005. Without a pack
         // quantity, box_price equals the unit price.
         if (GVar.ConfigDB.AddonBoxPrice)
         {
            if ((int)_dtRow["packqty"] > 0)//입수량
               _dtRow["box_price"] = Math.Round((double)_dtRow["price"] * (int)_dtRow["packqty"], GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
            else
               _dtRow["box_price"] = (double)_dtRow["price"];
         }

         return true;
      }

      /// <summary>
      /// Switches the estimate total between manual and automatic. Checking it warns once, with the
      /// Tag remembering that the warning was shown, and unlocks the text box. Unchecking on a
      /// saved master asks first when a nonzero manual amount differs from m_total[2]. Answering No
      /// re-checks the box.
      /// </summary>
      private void chkTotAmt_Self_Click(object sender, RoutedEventArgs e)
      {
         string wMsg = string.Empty;
         wMsg = J3Main.Properties.Resources.Str01052;

         if (chkTotAmt_Self.IsChecked.Value == true)
         {
            if (chkTotAmt_Self.Tag == null || (bool)chkTotAmt_Self.Tag == false)
            {
               MessageBox.Show("견적금액을 수동입력시 견적내역을 작성해도 합계가 자동으로 계산되지 않습니다.\n견적내역의 실제합산과 다르게 입력하고 싶을때만 사용바랍니다." , wMsg);
               chkTotAmt_Self.Tag = true;
            }

            txtTotAmt.IsReadOnly = false;
         }
         else
         {  //수동으로 변경시 자동계산으로 변경시 기존에 입력한 값세팅해주어야 한다..
            if (m_dtRowMst != null && GMod.ConvertToInt(m_dtRowMst["midx"]) > 0)
            {
               string _msg = "수동 입력한 견적 합계금액이 존재합니다. 자동계산된 합계금액으로 변경하시겠습니까?";

               double _amtTemp = GMod.ConvertToDouble(txtTotAmt.Text.Replace(",", ""));

               if (_amtTemp != 0 && _amtTemp != m_total[2])
                  if (MsgBox.ShowYesNo(_msg, wMsg, true) == MessageBoxResult.No)
                  {
                     chkTotAmt_Self.IsChecked = true;
                     return;
                  }


               // The master amount is set to 0 when switching back to automatic. If the save
               // succeeds, the computed total m_total[2] is shown and the box is locked again.
               m_dtRowMst["amount"] = GMod.ConvertToDouble(0);

               if (UpdateMasterField("amount"))
               {
                  txtTotAmt.Text = string.Format("{0:#,##0.#####}", m_total[2]);
                  txtTotAmt.IsReadOnly = true;
               }
            }
         }
      }

      private void txtTotAmt_LostFocus(object sender, RoutedEventArgs e)
      {
         SaveManualTotAmt();
      }

      private void txtTotAmt_TextChanged(object sender, TextChangedEventArgs e)
      {
         // The Tag marks the text as edited. The reformatting write in SaveManualTotAmt fires this
         // handler too, which is why the Tag is cleared after that write.
         txtTotAmt.Tag = "EDIT"; //ischanged 로직을 txtTOtAmt.Tag = "EDIT"으로 변경
      }

      /// <summary>
      /// Amt를 수동저장할때만...(계산된 Amt는 DB에서 가져온다)
      /// </summary>
      private void SaveManualTotAmt()
      {
         // Only a saved master (midx above 0) in manual mode is stored. Commas are stripped before
         // conversion, so "1,234,567" is saved as 1234567.
         if (m_dtRowMst != null && GMod.ConvertToInt(m_dtRowMst["midx"]) > 0)//저장된 주문서인.. 오류처리....
         {
            if (chkTotAmt_Self.IsChecked == true)
            {
               double _amtTemp = GMod.ConvertToDouble(txtTotAmt.Text.Replace(",", ""));
               m_dtRowMst["amount"] = _amtTemp;

               if (UpdateMasterField("amount"))
               {
                  //재쿼리라 값 제대로 들어갔는지 확인..
                  txtTotAmt.Text = string.Format("{0:#,##0}", _amtTemp);
                     txtTotAmt.Tag = "";
               }
            }
         }
      }

      private void TriggerCurrentColumnChanged()
      {
         // 2011.01.11 Id열 무시하는 FirstTabColumn이 시프트탭시 잘못 나오는 문제로 이하 코드 작성
         // colBound.Visible == true && colBound.IsFocusable == true 인 조건만 사용해도 OK?
         ColumnBase currCol = dataGrid1.CurrentColumn;
         // Calls the column-changed handler directly, with a null column and the current column as
         // arguments. m_bFirstGridFocus is true only for the duration of that call.
         GridColumnBase arg = null;
         CurrentColumnChangedEventArgs CCArgs = new CurrentColumnChangedEventArgs(dataGrid1, arg, currCol);
         m_bFirstGridFocus = true;
         dataGrid1_CurrentColumnChanged(dataGrid1, CCArgs);
         m_bFirstGridFocus = false;
      }
   }
}
