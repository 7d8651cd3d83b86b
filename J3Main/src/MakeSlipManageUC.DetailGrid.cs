/*
 * Drives the detail (process) grid of the make-slip form, where each row is a component line of
 * the selected master slip. RefreshSheet_Det loads the lines for the master row's midx into
 * m_dtTableDet and adds a blank row for typing. Find windows for office, product and storehouse
 * fill the row's codes. tableView2_CellValueChanged then checks quantity rules and the user's
 * authority, and either inserts the new row or rows through m_dbDet or saves the change through
 * UpdateDetail_Det. After each save, the master price and the expiry and lot data are recomputed.
 */
using DevExpress.Utils;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using MjLib;
using MjWpfControls;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// MakeSlipManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MakeSlipManageUC : MdiChildCommon
    {        
        /// <summary>
        /// Before opening the second make-slip screen, makes sure its authority item exists. If it
        /// is missing, it adds the item under category 91 with all four rights enabled, then gives
        /// it to each group that already appears in authority_set. The item insert runs first, then
        /// the grants.
        /// </summary>
        private void btnMakeListOut_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Db.IsExistRow("authority_item","code='MakeSlip2ManageUC'") == false)
            {
                string query = string.Empty;
                query = "";
                query += "INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
                query += " VALUES";
                query += " (1, 1, 1, 1, 0, 0, NOW(), 91, 'MakeSlip2ManageUC', '지시대생산처리')";
                GVar.Db.ExecuteNonQuery(query);

                query = "";
                query += "INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
                // DISTINCT yields one grant row per existing group. A group with no authority_set
                // row at all receives no grant.
                query += " SELECT DISTINCT auth_group_code, 'MakeSlip2ManageUC', 1, 1, 1, 1, NOW() FROM authority_set";
                GVar.Db.ExecuteNonQuery(query);
            }

            // 지시대생산처리
            MdiChildCommon form = new MakeSlip2ManageUC(BomMode.JEONG);
            ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(form);
        }
        
        /// <summary>
        /// 작업의뢰등록화면으로부터 결과를 받아서 그리드 재조회
        /// </summary>
        public void SetResult()
        {
            RefreshSheet(false);
        }

        #region 디테일(공정) 부분
        #region 디테일(공정)데이타그리드이벤트
        /// <summary>
        /// 계산 컬럼(실생산수량, 금액, 총생산금액) 값 계산
        /// </summary>
        /// <param name="sender">발신인</param>
        /// <param name="e">이밴트 아규먼트</param>        
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // IsSetData is true when the grid tries to write a value back into an unbound column.
            // These columns are computed only, so such writes are dropped.
            if (e.IsSetData)
            {
                return;
            }
            // Rows whose master key is zero or less, such as an unsaved entry row, get no computed
            // values. The cast requires the key field to hold a boxed int.
            if ((int)e.GetListSourceFieldValue(m_dbMst.KeyField) <= 0)
            {
                return;
            }
            // Real production quantity adds back repaired units. Example: qty 100, badqty 10,
            // recyleqty 4 gives 100 - 10 + 4 = 94.
            if (e.Column == this.col_realmqty)
            {
                double qty = 0;
                double badqty = 0;
                double recyleqty = 0;

                qty = GMod.ConvertToDouble(e.GetListSourceFieldValue("qty"));
                badqty = GMod.ConvertToDouble(e.GetListSourceFieldValue("badqty"));
                recyleqty = GMod.ConvertToDouble(e.GetListSourceFieldValue("recyleqty"));
                e.Value = qty - badqty + recyleqty;
            }
            // Amount counts only good units. Example: qty 100, badqty 10, price 50 gives 90 × 50 =
            // 4500.
            if (e.Column == this.col_price_tot)
            {
                double qty = 0;
                double badqty = 0;
                double price = 0;
                qty = GMod.ConvertToDouble(e.GetListSourceFieldValue("qty"));
                badqty = GMod.ConvertToDouble(e.GetListSourceFieldValue("badqty"));
                price = GMod.ConvertToDouble(e.GetListSourceFieldValue("price"));
                e.Value = (qty - badqty) * price;
            }
            // Total production amount adds pcucost to each unit's price. Example: qty 100, badqty
            // 10, price 50, pcucost 5 gives 90 × 55 = 4950.
            if (e.Column == this.col_totprodamt)
            {
                double qty = 0;
                double badqty = 0;
                double price = 0;
                double pcucost;
                qty = GMod.ConvertToDouble(e.GetListSourceFieldValue("qty"));
                badqty = GMod.ConvertToDouble(e.GetListSourceFieldValue("badqty"));
                price = GMod.ConvertToDouble(e.GetListSourceFieldValue("price"));
                pcucost = GMod.ConvertToDouble(e.GetListSourceFieldValue("pcucost"));
                e.Value = (qty - badqty) * (price + pcucost);
            }
            return;
        }

        /// <summary>
        /// 엔터키로 이동한 컬럼이 tabstop 컬럼이 아니면 다음 셀로 이동하기
        /// </summary>
        private void dataGrid2_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Column changes raised while the control is still being built are ignored.
            if (this.IsInitialized == false)
            {
                return;
            }
            // Continues only when the move came from Enter, either because the key is down now or
            // because the grid has flagged an Enter press.
            if (!Keyboard.IsKeyDown(Key.Return))
            {
                if (dataGrid2.IsEnterKeyPressed==false) return;
            }

            // A column that is not a tab stop is passed over by moving one cell further.
            if (!this.IsTabStopColumn(e.NewColumn.FieldName))
            {
                tableView2.MoveNextCell();
            }
        }

        /// <summary>
        /// 거래처명 Validate Event
        /// 쿼리결과창에서 그리드가 먹통이 되지 않도록 그리드 편집을 clear함
        /// </summary>        
        private void GridColumn2_Oname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // The typed text becomes the search term, or an empty search when the cell is null.
            FindWindowParamsBase param = new OfficesFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());

            DataRow findedRow = TableBase.ShowFindWindow(new OfficesTable.DataFind(), param, Window.GetWindow(this));

            // The code goes straight into the DataTable row, found by list index, while the editor
            // receives the company name. After commit, the cell shows the name and ocode holds the
            // code.
            if (findedRow != null)
            {
                int listIndex = dataGrid2.GetListIndexByRowHandle(e.RowHandle);
                m_dtTableDet.Rows[listIndex]["ocode"] = findedRow["code"];
                dataGrid2.View.ActiveEditor.EditValue = findedRow["comp_name"];
            }
            else
            {
                // On cancel, the editor closes without committing. If Enter started the edit,
                // focus stays on the same cell.
                dataGrid2.View.HideEditor();
                if (dataGrid2.IsEnterKeyPressed)
                {
                    dataGrid2.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// 확장버튼 클릭 이벤트 핸들러
        /// </summary>
        private void ButtonEditSettings2_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Deferred through the dispatcher so the editor work runs after the button click has
            // finished being handled.
            Dispatcher.BeginInvoke(new Action(CellButtonClick2));
        }

        /// <summary>
        /// 셀 버튼 이벤트 핸들러
        /// </summary>
        private void CellButtonClick2()
        {
            if (dataGrid2.View.ActiveEditor == null)
            {
                return;
            }
            // Writing 1 first makes the following empty assignment a real value change, even when
            // the editor was already empty.
            if (Convert.ToString(dataGrid2.View.ActiveEditor.EditValue) == string.Empty)
            {
                dataGrid2.View.ActiveEditor.EditValue = 1;
            }
            dataGrid2.View.ActiveEditor.EditValue = string.Empty;
            // Closing and reopening the editor pushes the emptied value through the cell's commit
            // path and leaves the cell in edit mode.
            dataGrid2.View.CloseEditor();
            dataGrid2.View.ShowEditor();
        }

        /// <summary>
        /// 상품명 Validate Event
        /// 쿼리결과창에서 그리드가 먹통이 되지 않도록 그리드 편집을 clear함
        /// </summary>        
        private void GridColumn2_Pname_Validate(object sender, GridCellValidationEventArgs e)
        {            
            // The list index, not the row handle, addresses m_dtTableDet. It is taken before any
            // find window opens.
            int listIndex = dataGrid2.GetListIndexByRowHandle(e.RowHandle);
            int rowsCount = m_dtTableDet.Rows.Count;

            // Two PC settings pick one of three product find windows. All three use the same
            // search text, disallow adding new products, use SALE mode, the master row's office
            // code and the user's storehouse, and allow several products to be picked. bool.Parse
            // throws if a setting holds text other than True or False.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False"))==true)
            {
                ProductDalvazoFindWindow.Params paramsInform = new ProductDalvazoFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
                paramsInform.IsAllowProdAddNew = false;
                paramsInform.BizMode = BizMode.SALE;
                paramsInform.Ocode = (int)m_dtRowMst["ocode"];
                paramsInform.Scode = GVar.LoginUser.StoreHouseCode;

                IFindBox findBox2 = new ProductTable.DataFind();

                m_prodFindedTable = TableBase.ShowMuitiFindWindow(findBox2, paramsInform, Window.GetWindow(this));
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"))==false)
            {
                ProductFindWindow.Params paramsInform = new ProductFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
                paramsInform.IsAllowProdAddNew = false;
                paramsInform.BizMode = BizMode.SALE;
                paramsInform.Ocode = (int)m_dtRowMst["ocode"];
                paramsInform.Scode = GVar.LoginUser.StoreHouseCode;

                IFindBox findBox2 = new ProductTable.DataFind();

                m_prodFindedTable = TableBase.ShowMuitiFindWindow(findBox2, paramsInform, Window.GetWindow(this));
            }
            else
            {
                ProductInformalFindWindow.Params paramsInform = new ProductInformalFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
                paramsInform.IsAllowProdAddNew = false;
                paramsInform.BizMode = BizMode.SALE;
                paramsInform.Ocode = (int)m_dtRowMst["ocode"];
                paramsInform.Scode = GVar.LoginUser.StoreHouseCode;
                IFindBox findBox2 = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(findBox2, paramsInform, Window.GetWindow(this));
            }

            // Only the first picked product is checked and entered here. The remaining picks are
            // entered by the multi-select loop in tableView2_CellValueChanged.
            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                // A slip's own product cannot be one of its components. The pick is rejected and
                // the edit is cancelled.
                if (m_prodFindedTable.Rows[0]["code"].ToString() == m_dtRowMst["pcode"].ToString())
                {
                    MessageBox.Show(Properties.Resources.Str08234, Properties.Resources.Str01055);
                    dataGrid2.View.HideEditor();
                    if (dataGrid2.IsEnterKeyPressed)
                    {
                        dataGrid2.StayCurrentCell(e);
                    }
                    return;
                }

                // A product that already has a makelist_d line for this midx is rejected, so a
                // product appears at most once per slip.
                if (GVar.Db.GetRowCount("makelist_d", "midx = " + m_dtRowMst["midx"].ToString() + " AND pcode = " + m_prodFindedTable.Rows[0]["code"].ToString(), true) > 0)
                {
                    MessageBox.Show(Properties.Resources.Str08343, Properties.Resources.Str01055);
                    dataGrid2.View.HideEditor();
                    if (dataGrid2.IsEnterKeyPressed)
                    {
                        dataGrid2.StayCurrentCell(e);
                    }
                    return;
                }
                // The name goes in through the active editor, so the pname commit then raises
                // tableView2_CellValueChanged for this row.
                InputProduct_Det(listIndex, m_prodFindedTable.Rows[0], true);
            }
            else
            {
                // Nothing was picked: the editor closes without a value.
                dataGrid2.View.HideEditor();
                if (dataGrid2.IsEnterKeyPressed)
                {
                    dataGrid2.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// 상품을 BOM(공정)그리드에 입력하는 함수
        /// </summary>
        /// <param name="_listindex">리스트인덱스</param>
        /// <param name="_prodFindedRow">선택된 상품 정보</param>
        /// <param name="_isActiveEditor">지금 편집중인 컬럼에 상품명을 입력할 경우 True</param>
        private bool InputProduct_Det(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
        {
            // Copies a picked product into the detail row at the given list index: name, price,
            // norm, unit, code, quantity and the addon flags. It always returns true.
            double pcucost = 0;
            DataRow detRow = m_dtTableDet.Rows[_listindex];

            double detRow_qty = (double)detRow["qty"];
            // A positive KeyField2 marks a line linked from a purchase request. Its quantity must
            // keep its current value.
            bool isLinked = (int)detRow[m_dbDet.KeyField2] > 0 ? true : false;
            int ocode = (int)m_dtRowMst["ocode"];
            int pcode = (int)_prodFindedRow["code"];
            double qty;
            if (isLinked) // 구매의뢰 건에서 연동된 건일 경우 수량 변경 방지.
            {
                qty = (double)detRow["qty"];
            }
            else
            {
                // An unlinked line takes the quantity from the find result's qty column.
                qty = System.Convert.ToDouble(_prodFindedRow["qty"]);
            }

            // When a cell is being edited, the name goes through the editor so the grid's commit
            // writes pname. Rows filled by the multi-select loop are not in edit mode, so the name
            // is written directly.
            if (_isActiveEditor)
            {
                dataGrid2.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            }
            else
            {
                detRow["pname"] = _prodFindedRow["name"];
            }

            #region 원가에서 매입 단가 가져오기            
            // The price comes first from BomListTable.GetCost. A result of exactly 0 falls back to
            // the product's buyprice. Example: cost 0 and buyprice 1200 give price 1200.
            pcucost = BomListTable.GetCost(_prodFindedRow["code"].ToString(), int.Parse(_prodFindedRow["ptype"].ToString()), 1, 0);
            if (pcucost==0)
            {
                pcucost = (double)_prodFindedRow["buyprice"];
            }
            detRow["price"] = pcucost;
            #endregion

            detRow["pnorm"] = _prodFindedRow["norm"];
            detRow["unit"] = _prodFindedRow["unit"];
            detRow["pcode"] = _prodFindedRow["code"];           
            if (!isLinked) // 구매의뢰 건에서 연동된 건일 경우 수량 변경 방지.
            {
                detRow["qty"] = qty;
            }

            // The lot and expiry flags are copied only when their addon is on. These are the same
            // conditions under which RefreshSheet_Det selects those columns.
            if (GVar.ConfigDB.AddonLotManage)
            {
                detRow["mj_lot_yn"] = _prodFindedRow["mj_lot_yn"];
            }

            if (GVar.ConfigDB.AddonExpriation)
            {
                detRow["expriation_yn"] = _prodFindedRow["expriation_yn"];
                detRow["expriation_type"] = _prodFindedRow["expriation_type"];
            }
            return true;
        }
        
        /// <summary>
        /// 창고명 validate 이벤트 핸들러
        /// 쿼리결과창에서 그리드가 먹통이 되지 않도록 그리드 편집을 clear함
        /// </summary>
        private void GridColumn2_Sname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // The typed text becomes the storehouse search term, or an empty search when the cell
            // is null.
            FindWindowParamsBase param = new StoreHousesFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());

            DataRow findedRow = TableBase.ShowFindWindow(new StoreHousesTable.DataFind(), param, Window.GetWindow(this));

            if (findedRow != null)
            {
                int listIndex = dataGrid2.GetListIndexByRowHandle(e.RowHandle);
                m_dtTableDet.Rows[listIndex]["scode"] = findedRow["code"];
                dataGrid2.View.ActiveEditor.EditValue = findedRow["name"];
                // scode is written both into the DataTable row and through the grid's focused-row
                // API.
                dataGrid2.SetFocusedRowCellValue("scode",findedRow["code"]);
            }
            else
            {
                // On cancel, the editor closes without committing. If Enter started the edit,
                // focus stays on the same cell.
                dataGrid2.View.HideEditor();
                if (dataGrid2.IsEnterKeyPressed)
                {
                    dataGrid2.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// PreviewKeyDown 이벤트 핸들러
        /// 상품검색창에서 사용
        /// 1) 이값을 비우고, 창을 열고자 시도할 경우 값이 적용되지 않도록 하기위해서 1로 입력하고 지워버린다.
        /// </summary>     
        private void tableView2_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            if (dataGrid2.View.ActiveEditor == null)
            {
                return;
            }
            // Only the three lookup columns open find windows, so Enter in any other column passes
            // through unchanged.
            if (!new string[] { "pname", "oname", "sname" }.Contains(dataGrid2.CurrentColumn.FieldName))
            {
                return;
            }

            string s1 = string.Empty;
            string s2 = string.Empty;

            if (dataGrid2.GetFocusedValue() != null)
            {
                s1 = dataGrid2.GetFocusedValue().ToString();
            }
            if (dataGrid2.View.ActiveEditor != null && dataGrid2.View.ActiveEditor.EditValue != null)
            {
                s2 = dataGrid2.View.ActiveEditor.EditValue.ToString();
            }
            // Runs only when both the stored value and the editor text are empty. Toggling to 1
            // and back to empty makes the editor register a change, so validation still runs and
            // opens the find window with an empty search.
            if (s1 == string.Empty && s2 == string.Empty)
            {
                dataGrid2.View.ActiveEditor.EditValue = 1;
                dataGrid2.View.ActiveEditor.EditValue = string.Empty;
            }            
        }

        /// <summary>
        /// Runs after each committed cell edit in the detail grid. First it enforces the quantity
        /// rules and restores the old value if one is broken. A row not yet saved is inserted once
        /// a product name is entered, along with any extra products picked. A saved row is updated
        /// after an EDIT authority check.
        /// </summary>
        private void tableView2_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.OldValue == e.Value)
            {
                return;
            }
            DataRowView dtRowView = (DataRowView)dataGrid2.GetRow(e.RowHandle);

            int listIndex = dataGrid2.GetListIndexByRowHandle(e.RowHandle);
            DataRow detRow = m_dtTableDet.Rows[listIndex];

            // The rules are recyleqty ≤ badqty ≤ qty. Example with qty 100 and badqty 10: badqty
            // 120 is refused, recyleqty 12 is refused, and qty 8 is refused. An empty value skips
            // all checks.
            if (e.Column.FieldName == "qty" || e.Column.FieldName == "badqty" || e.Column.FieldName == "recyleqty" || e.Column.FieldName == "price")
            {
                if (e.Value.ToString() != string.Empty)
                {
                    if (e.Column.FieldName == "badqty")       // 불량수량
                    {
                        // 불량수량은 생산수량보다 적어야하고, 불량수량이 회수수량보다 커야 한다.
                        if ((double)dtRowView.Row["qty"] < double.Parse(e.Value.ToString()))
                        {
                            MessageBox.Show(J3Main.Properties.Resources.Str08344, Properties.Resources.Str01055);
                            dtRowView.Row[e.Column.FieldName] = e.OldValue;
                            dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(this.IsTabStopColumn);
                            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                            return;
                        }
                        if (double.Parse(e.Value.ToString()) < (double)dtRowView.Row["recyleqty"])
                        {
                            MessageBox.Show(J3Main.Properties.Resources.Str08345, Properties.Resources.Str01055);
                            dtRowView.Row[e.Column.FieldName] = e.OldValue;
                            dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(this.IsTabStopColumn);
                            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                            return;
                        }
                    }
                    else if (e.Column.FieldName == "recyleqty")       // 정비수량
                    {
                        // 정비수량은 불량수량보다 작아야 한다.
                        if ((double)dtRowView.Row["badqty"] < double.Parse(e.Value.ToString()))
                        {
                            MessageBox.Show(J3Main.Properties.Resources.Str08345, Properties.Resources.Str01055);
                            dtRowView.Row[e.Column.FieldName] = e.OldValue;
                            dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(this.IsTabStopColumn);
                            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                            return;
                        }
                    }
                    else if (e.Column.FieldName == "qty")         // 생산수량
                    {
                        // 생산수량은 불량수량보다 커야 한다.
                        if (double.Parse(e.Value.ToString()) < (double)dtRowView.Row["badqty"])
                        {
                            MessageBox.Show(J3Main.Properties.Resources.Str08344, Properties.Resources.Str01055);
                            dtRowView.Row[e.Column.FieldName] = e.OldValue;
                            dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(this.IsTabStopColumn);
                            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                            return;
                        }
                        // total is recomputed from the row's values. Example: qty 100 and price 50
                        // give 5000.
                        detRow["total"] = GMod.ConvertToDouble(detRow["qty"]) * GMod.ConvertToDouble(detRow["price"]);
                    }
                    else if (e.Column.FieldName == "price")     // 매입단가
                    {
                        detRow["total"] = GMod.ConvertToDouble(detRow["qty"]) * GMod.ConvertToDouble(detRow["price"]);
                    }
                }
            }

            // An Added row exists only in the DataTable and is not yet in the database.
            if (detRow.RowState == DataRowState.Added)
            {
                // Without INPUT rights, the row's changes are discarded and a fresh blank row is
                // added.
                if (GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.INPUT, false, true, true) == false)
                {
                    detRow.RejectChanges();
                    AddNewRow_Det();
                }
                else if (e.Column.FieldName != "pname")
                {
                    // On an unsaved row, any column other than pname is set back to its old value.
                    // The row is saved only once a product is chosen.
                    detRow[e.Column.FieldName] = e.OldValue;
                }
                else
                {
                    bool bRet = true;
                    // 다건선택 처리 시작
                    int i = 0;                                  // 현재 insert 된 데이타 카운트
                    int findIndex = 0;                          // 선택된 상품 목록에서 처리중인 인덱스
                    DataRow tempDetRow = detRow;    // 상품이 Ctrl키로 다중 선택되었을 때 insert , InputProduct_Det 하는 대상 행

                    // Each pass inserts tempDetRow and stops on failure. After a successful insert
                    // it recomputes the master price and the expiry data, makes sure a blank row
                    // exists for the next product, then fills that row with the next pick.
                    while (bRet)
                    {
                        bRet = m_dbDet.InsertRow(tempDetRow, m_dtRowMst, true);
                        if (bRet == false) { break; }

                        // 폐기했던 작지에 배합비 추가시에는 SetResult() 안타므로 재조회되지 않는다. 
                        // 단가, 합계, 총합계 재조회 처리 코드
                        MstPriceRenew();
                        
                        // 유통소비기한
                        RefreshSheetExpMakeRow(tempDetRow);
                        i++;
                        // If the edited row was the last one, the blank row is appended.
                        // Otherwise, while picks remain, the row is added at listIndex + 1.
                        if (listIndex == (m_dtTableDet.Rows.Count - 1))
                        {
                            AddNewRow_Det();
                        }
                        else if (findIndex < m_prodFindedTable.Rows.Count-1)
                        {
                            AddNewRow_Det(listIndex + 1);
                        }

                        // 다음 신규 detRow 에 대한 명칭, 단가, 규격, 단위 처리 시작
                        findIndex++;
                        // The loop ends once every picked product is inserted. The blank row made
                        // in the final pass stays as the entry row.
                        if (findIndex >= m_prodFindedTable.Rows.Count) { break; }

                        // The next pick is written into the table's last row.
                        listIndex = m_dtTableDet.Rows.Count - 1;
                        DataRow detRow2 = m_dtTableDet.Rows[listIndex];
                        tempDetRow = detRow2;
                        int nRowHandle = dataGrid2.GetRowHandleByListIndex(listIndex);

                        // InputProduct_Det takes the list index of the row, not its row handle.
                        // The two values differ while the grid is sorted or filtered.
                        InputProduct_Det(listIndex, m_prodFindedTable.Rows[findIndex],false); 
                        // 다음 신규 detRow 에 대한 명칭, 단가, 규격, 단위 처리 끝
                    }
                    // 다건선택 처리 끝
                }
            }
            else
            {
                // A saved row can be changed only with EDIT rights. Otherwise its changes are
                // rolled back.
                if (GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.EDIT, false, true, true) == false)
                {
                    detRow.RejectChanges();
                }
                else
                {
                    // Changing the office resets the storehouse code and name to the office's
                    // first storehouse, as returned by StoreHousesTable.GetFirstData.
                    if (e.Column.FieldName == "oname")
                    {
                        int scode = 0;
                        string sname = string.Empty;
                        int ocode = int.Parse(dataGrid2.GetCellValue(e.RowHandle, "ocode").ToString());

                        scode = StoreHousesTable.GetFirstData(GVar.Db, ocode, out sname, false);
                        m_dtTableDet.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["scode"] = scode;
                        m_dtTableDet.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["sname"] = sname;
                    }

                    // m_dOldQty_2 is a field shared across the class. It holds the edit's previous
                    // quantity when qty itself changed, and otherwise the row's current qty.
                    m_dOldQty_2 = 0;
                    if (e.Column.Name == "qty")
                    {
                        m_dOldQty_2 = double.Parse(e.OldValue.ToString());
                    }
                    else
                    {
                        m_dOldQty_2 = (double)detRow["qty"];
                    }

                    // 수정건의 데이타백업을 위해서 EndEdit 추가 2013.07.02
                    if (detRow.RowState == DataRowState.Unchanged && detRow.HasVersion(DataRowVersion.Proposed))
                    {
                        detRow.EndEdit();
                    }

                    // If the database update fails, the row goes back to its last accepted values.
                    if (UpdateDetail_Det(detRow, e.Column.FieldName,listIndex) == false)
                    {
                        detRow.RejectChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Stamps the current user as updater and saves the row with its master through
        /// m_dbDet.UpdateRow. Only after a successful save does it recompute the master price and
        /// refresh this row's expiry and lot data. It returns false if the save failed.
        /// </summary>
        private bool UpdateDetail_Det(DataRow _dtRow, string _fieldName, int _listindex)
        {
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;
            if (m_dbDet.UpdateRow(_dtRow, m_dtRowMst) == false)
            {
                return false;
            }

            MstPriceRenew();

            RefreshSheetExpMakeRow(_dtRow);
            RefreshSheetLotCodeMakeRow(_dtRow);

            return true;
        }

        /// <summary>
        /// 조회버튼을 클릭하거나 마스터 행을 변경하였을때 수행되는 함수
        /// </summary>
        /// <param name="_bAddBomDataYn">작지등록시 BOM을 자동추가할지의 여부</param>
        private bool RefreshSheet_Det(bool _bAddBomDataYn = true)
        {
            if (m_dtTableDet != null)
            {
                // Rows are cleared first so that an early return leaves an empty grid rather than
                // lines from the previous slip.
                m_dtTableDet.Clear();
            }

            if (m_dtRowMst == null)
            {
                return false;
            }

            // A midx of 0 means the master slip is not yet saved, so there are no lines to load.
            if (GMod.ConvertToInt(m_dtRowMst["midx"].ToString()) == 0)
            {
                return false;
            }

            System.Text.StringBuilder strSelect = new System.Text.StringBuilder();
            strSelect.Clear();
            strSelect.Append("SELECT a.midx, a.seq, a.pcode, a.ocode, a.scode, a.unitqty, a.qty, a.badqty, a.recyleqty");
            strSelect.Append(" , a.data_created, a.data_creator, a.data_updated, a.data_updater");
            strSelect.Append(" , p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty");
            strSelect.Append(" , p.unit, s.name AS sname, p.name as pname, p.norm as pnorm, o.comp_name AS oname");
            // The price column is chosen at run time by sColPrice and aliased to price. total is
            // computed in SQL as qty times that same column.
            strSelect.Append(string.Format(" , a.{0} AS price", sColPrice));
            strSelect.Append(string.Format(" , a.qty * {0} AS total", sColPrice));
            // 유통소비기한
            if (GVar.ConfigDB.AddonExpriation)
            {
                strSelect.Append(" , p.expriation_yn, p.expriation_type, p.expriation_day");
            }
            // LOT번호
            if (GVar.ConfigDB.AddonLotManage)
            {
                strSelect.Append(" , p.mj_lot_yn");
            }
            strSelect.Append(" FROM makelist_d AS a");
            // Inner joins: a line whose product, storehouse or office code has no matching row is
            // not loaded.
            strSelect.Append(" INNER JOIN product_m AS p ON a.pcode = p.code");
            strSelect.Append(" INNER JOIN storehouses AS s ON a.scode = s.code");
            strSelect.Append(" INNER JOIN offices AS o ON a.ocode = o.code");
            strSelect.AppendFormat(" WHERE a.midx = {0}", GMod.ConvertToInt(m_dtRowMst["midx"].ToString()));
            strSelect.Append(" ORDER BY a.pcode");

            string strQuery = strSelect.ToString();

            // 2013.06.14 최초조회시 두번조회되던 현상 제거
            if (m_dtTableDet != null)
            {
                // The previous table is disposed before GetDataTable replaces it.
                m_dtTableDet.Dispose();
            }

            // 데이타 테이블 지정
            m_dtTableDet = GVar.Db.GetDataTable(strQuery, true, false);

            if (m_dtTableDet == null)
            {
                return false;
            }

            // seq becomes the primary key, so rows can be looked up by seq.
            GVar.Db.CreateTablePrimaryKey(m_dtTableDet, new string[] { "seq" });

            // 유통소비기한
            if (GVar.ConfigDB.AddonExpriation)
            {
                // Adds a display-only string column with a default text when the query did not
                // return it. Totals are refreshed only when there are rows.
                if (m_dtTableDet.Columns.IndexOf("expriation_date") == -1)
                {
                    DataColumn newColumn = new DataColumn("expriation_date", typeof(string));
                    newColumn.DefaultValue = "등록/보기";
                    m_dtTableDet.Columns.Add(newColumn);
                }
                if (m_dtTableDet != null && m_dtTableDet.Rows.Count > 0)
                {
                    RefreshSheetExpMakeTotal();
                    RefreshSheetExpMakeReturnTotal();
                }
            }
            // LOT번호
            if (GVar.ConfigDB.AddonLotManage)
            {
                // Same pattern for lot codes: a display-only string column is added when missing,
                // and totals are refreshed only when there are rows.
                if (m_dtTableDet.Columns.IndexOf("lot_code") == -1)
                {
                    DataColumn newColumn = new DataColumn("lot_code", typeof(string));
                    newColumn.DefaultValue = "등록/보기";
                    m_dtTableDet.Columns.Add(newColumn);
                }
                if (m_dtTableDet != null && m_dtTableDet.Rows.Count > 0)
                {
                    RefreshSheetLotCodeMakeTotal();
                    RefreshSheetLotCodeMakeReturnTotal();
                }
            }

            // The grid is bound only after the extra columns are added, so it sees them.
            dataGrid2.ItemsSource = m_dtTableDet;

            if (m_dtTableDet.Rows.Count == 0)
            {
                // An empty, saved slip gets its BOM lines added automatically through
                // InsertMakeDetail, unless the caller passed false.
                if (_bAddBomDataYn)
                {
                    InsertMakeDetail(true);
                }
            }

            if (m_dtRowMst["midx"].ToString() != "0")
            {
                // Appends a blank row, moves to it and places the cursor in pname, so the user can
                // start typing a product.
                AddNewRow_Det();

                tableView2.MoveLastRow();
                dataGrid2.CurrentColumn = dataGrid2.Columns["pname"];
                dataGrid2.SelectItem(dataGrid2.View.FocusedRowHandle);
            }

            return true;
        }

        #endregion
        #endregion

    }
}
