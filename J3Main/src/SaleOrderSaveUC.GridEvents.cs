/*
 * Handles the order detail grid of SaleOrderSaveUC in SALE or BUY mode. It covers focus and
 * Enter-driven cell movement, per-row edit refusals, values for unbound columns, the ord_status
 * cell button that opens SaleOrderSubDetailWindow, copying checked lines into a new order, and the
 * customer memo window. The last row of m_dtTableDet is the input line: navigation can target it
 * and copying leaves it out. Several shared flags are only read and cleared in this file:
 * tableView1_GotFocus clears m_bFirstGridFocus, dataGrid1_CurrentColumnChanged consumes
 * m_bMoveLastRow and positive m_iFocusProd values, and dataGrid1_CustomUnboundColumnData consumes
 * an m_iFocusProd of -1. IsTabStopColumn and tableView1_ShowingEditor apply matching vat, box_qty
 * and bowl_qty rules, the first to skip cells while moving and the second to refuse an editor.
 */
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

namespace J3Main
{
    /// <summary>
    /// SaleOrderSaveUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleOrderSaveUC
    {
        /// <summary>
        /// When the grid holds only its input line and no editor is active, the editor opens at
        /// once so typing can start. In every case m_bFirstGridFocus is cleared, and after that
        /// dataGrid1_CurrentColumnChanged only acts on Enter.
        /// </summary>
        private void tableView1_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtTableDet != null && m_dtTableDet.Rows.Count == 1
                && this.tableView1.ActiveEditor == null)
            { // 입력라인만 하나 있을 때
                tableView1.ShowEditor();
            }

            m_bFirstGridFocus = false;
        }

        /// <summary>
        /// Keeps the stock display and the detail panel in step with the grid's current row.
        /// </summary>
        private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            dataGrid1.RowChangedSelection(e);

            // A null new item means there are no visible rows, so the stock and detail panel are
            // cleared and nothing else runs.
            if (e.NewItem == null)
            { // 그리드에 표시되는 로우가 없으면 null로 변경됨
                ClearStock();
                ClearDetailPanel();

                return;
            }

            // When OldItem is null, neither the stock nor the detail panel is refreshed by this
            // handler.
            if (e.OldItem != null)
            { // 그리드에 새로 포커스된 로우가 있으면
                DisplayStock();
                RefreshDetailPanel(this.tableView1.FocusedRowHandle);

                // Reaching the last list row (the input line) while Down is held moves the current
                // column to the first tab-stop column, so entry starts at the line's first field.
                // The CurrentColumn check avoids raising a column change when it is already there.
                if (e.NewItem != null && e.NewItem == dataGrid1.GetRowByListIndex(m_dtTableDet.Rows.Count - 1)
                    && Keyboard.IsKeyDown(Key.Down))
                {
                    DevExpress.Xpf.Grid.GridColumn col = dataGrid1.GetFirstTabColumn(IsTabStopColumn);

                    if (dataGrid1.CurrentColumn != col)
                    {
                        dataGrid1.CurrentColumn = col;
                    }
                }
            }
        }

        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Column changes raised before the control has loaded are ignored.
            if (!this.IsLoaded)
                return;

            // Outside the first grid focus, only a change caused by Enter (a held Return key or
            // the grid's own Enter flag) continues; other moves, such as a mouse click, stop here.
            if (!m_bFirstGridFocus && !Keyboard.IsKeyDown(Key.Return) && !dataGrid1.IsEnterKeyPressed)
            {
                return;
            }

            // m_bMoveLastRow is one-shot. It is cleared before the moves below, which can raise
            // this handler again, so they do not repeat this branch.
            if (m_bMoveLastRow)
            { // 해당 그리드의 마지막행의 첫칸으로 이동하기
                m_bMoveLastRow = false;

                this.tableView1.MoveLastRow();
                dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);

                // Selection is reduced to just the focused last row so an earlier selection is not
                // carried over.
                dataGrid1.UnselectAll();
                dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);

                // The editor opens from a 100 ms dispatcher timer, which is stopped on its first
                // tick so it fires once; this lets the grid finish the row and column moves first.
                // The return skips all later steps on this pass.
                DispatcherTimer timer = new DispatcherTimer();

                timer.Interval = TimeSpan.FromMilliseconds(100);
                timer.Start();
                timer.Tick += delegate(object sender2, EventArgs args)
                {
                    timer.Stop();

                    if (tableView1.ActiveEditor == null)
                        tableView1.ShowEditor();
                };
                return;
            }

            // A column that is not a tab stop is skipped by moving to the next cell. That changes
            // the current column again and can raise this handler for the next column.
            if (!IsTabStopColumn(e.NewColumn.FieldName))
                this.tableView1.MoveNextCell();

            // m_iFocusProd selects which product search window gets focus back: 1 for
            // ProductFindWindow_Quick, 2 for ProductInformalFindWindow_Quick. It is reset to 0
            // afterwards even when no such window is open.
            if (m_iFocusProd > 0)
            {
                if (m_iFocusProd == 1)
                {
                    // Only the first open window of exactly this type is used, since GetType
                    // equality does not match derived types; the break ends the search.
                    foreach (Window win in Application.Current.Windows)
                    {
                        if (win.GetType() == typeof(ProductFindWindow_Quick))
                        {
                            ProductFindWindow_Quick wnd = (ProductFindWindow_Quick)win;
                            wnd.dataGrid1.Focus();

                            // bool.Parse throws on any configured text other than true or false.
                            // With the second-search option off, focus stays on the result grid.
                            // With it on, the second-search type picks the text box, and for Code
                            // with multi-quantity view the qty column of the grid is made current
                            // instead.
                            if (bool.Parse(wnd.m_cfgForm.GetValue("2차검색여부", "False")))
                            {
                                switch (wnd.m_cfgForm.GetValue("2차검색종류", "0").ConvertToInt())
                                {
                                    case (int)ProductSearchTwoType.Name: wnd.txtPname.Focus(); break;
                                    case (int)ProductSearchTwoType.Norm: wnd.txtPnorm.Focus(); break;
                                    case (int)ProductSearchTwoType.Remark: wnd.txtRemarks.Focus(); break;
                                    case (int)ProductSearchTwoType.Origin: wnd.txtLoadplace.Focus(); break;
                                    case (int)ProductSearchTwoType.Code:
                                        if (wnd.m_parms.IsMultiQtyView)
                                        { // 다중수량조회-수량칸으로 포커스
                                            wnd.dataGrid1.View.Focus();
                                            wnd.dataGrid1.CurrentColumn = wnd.dataGrid1.Columns["qty"];
                                            wnd.dataGrid1.View.Focusable = true;
                                        }
                                        break;
                                    case (int)ProductSearchTwoType.ProdOnly: wnd.txtNameSearch.Focus(); break;
                                }
                            }

                            break;
                        }
                    }
                }
                else if (m_iFocusProd == 2)
                {
                    foreach (Window win in Application.Current.Windows)
                    {
                        if (win.GetType() == typeof(ProductInformalFindWindow_Quick))
                        {
                            ProductInformalFindWindow_Quick wnd = (ProductInformalFindWindow_Quick)win;

                            // Unlike the branch above, this window's grid is focused only when the
                            // second-search option is off, Code does not set the qty column, and
                            // there is no ProdOnly case.
                            if (bool.Parse(wnd.m_cfgForm.GetValue("2차검색여부", "False")))
                            {
                                switch (wnd.m_cfgForm.GetValue("2차검색종류", "0").ConvertToInt())
                                {
                                    case (int)ProductSearchTwoType.Name: wnd.txtPname.Focus(); break;
                                    case (int)ProductSearchTwoType.Norm: wnd.txtPnorm.Focus(); break;
                                    case (int)ProductSearchTwoType.Remark: wnd.txtRemarks.Focus(); break;
                                    case (int)ProductSearchTwoType.Origin: wnd.txtLoadplace.Focus(); break;
                                    case (int)ProductSearchTwoType.Code:
                                        if (wnd.m_parms.IsMultiQtyView)
                                        { // 다중수량조회-수량칸으로 포커스
                                            wnd.dataGrid1.View.Focus();
                                            wnd.dataGrid1.View.Focusable = true;
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                wnd.dataGrid1.Focus();
                            }

                            break;
                        }
                    }
                }

                m_iFocusProd = 0;
            }

            // Unless quick product entry is on, the new cell opens its editor immediately.
            if (!m_bQuickProdYn)
                this.tableView1.ShowEditor();

        }

        /// <summary>
        /// Decides whether navigation may stop on a column. A null m_gridTabStops makes every
        /// column a tab stop; otherwise the field must be listed. When the "(구)상품검색창사용" PC setting
        /// or m_bTabCheck is true, vat, box_qty and bowl_qty are also checked against the focused
        /// row. Example: box_qty on a row whose packqty is 0 returns false, so navigation skips it.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            if (m_gridTabStops == null)
                return true;

            bool result = m_gridTabStops.Contains(_fieldName);

            if (result && (bool.Parse(GVar.ConfigPC.GetValue("(구)상품검색창사용", "False")) || m_bTabCheck))
            {
                if (_fieldName == "vat")
                {
                    DataRowView grdRow = (DataRowView)dataGrid1.GetFocusedRow();

                    if (grdRow["tax_type"] == DBNull.Value || Convert.ToSByte(grdRow["tax_type"]) != 1)
                    {
                        result = false;
                    }
                }
                else if (_fieldName == "box_qty")
                {
                    DataRowView grdRow = (DataRowView)dataGrid1.GetFocusedRow();

                    // The (int) casts require packqty and bowlpackqty to hold Int32 values; any
                    // other numeric type throws InvalidCastException on unboxing.
                    if (grdRow["packqty"] == DBNull.Value || (int)grdRow["packqty"] == 0)
                    {
                        result = false;
                    }
                }
                else if (_fieldName == "bowl_qty")
                {
                    DataRowView grdRow = (DataRowView)dataGrid1.GetFocusedRow();

                    if (grdRow["bowlpackqty"] == DBNull.Value || (int)grdRow["bowlpackqty"] == 0)
                    {
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Refuses an editor based on the edited row: vat needs tax_type 1, box_qty a nonzero
        /// packqty, bowl_qty a nonzero bowlpackqty, and tax_type a pcode of exactly 1. The vat and
        /// tax_type refusals show a floating message, while the quantity refusals are silent.
        /// </summary>
        private void tableView1_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            DataRowView dataRow = (DataRowView)e.Row;
            if (e.Column == col_vat)
            { // 과세여부를 체크
                if (dataRow["tax_type"] == DBNull.Value || Convert.ToSByte(dataRow["tax_type"]) != 1)
                {
                    e.Cancel = true;
                    FloatMsg.Show(J3Main.Properties.Resources.Str04084, false, 1000);
                }
            }
            else if (e.Column == col_box_qty)
            { // box qty
                if (dataRow["packqty"] == DBNull.Value || (int)dataRow["packqty"] == 0)
                {
                    e.Cancel = true;
                }
            }
            else if (e.Column == col_bowl_qty)
            { // bowl qty
                if (dataRow["bowlpackqty"] == DBNull.Value || (int)dataRow["bowlpackqty"] == 0)
                {
                    e.Cancel = true;
                }
            }
            else if (e.Column == col_tax_type)
            {
                if (dataRow["pcode"] == DBNull.Value || (int)dataRow["pcode"] != 1)
                {
                    e.Cancel = true;
                    FloatMsg.Show(J3Main.Properties.Resources.Str04305, false, 1000);
                }
            }
        }

        /// <summary>
        /// BeginInvoke queues CellButtonClick to run after this click event has returned, not
        /// inside the editor's button handling.
        /// </summary>
        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(CellButtonClick));
        }

        private void CellButtonClick()
        {
            // Acts only for a saved order (MasterIndex not -1), an existing focused row whose
            // KeyField2 value is not 0, and only in the ord_status column.
            if (MasterIndex == -1)
                return;

            int rowHandle = this.tableView1.FocusedRowHandle;
            DataRowView grdRow = dataGrid1.GetRow(rowHandle) as DataRowView;
            if (grdRow == null)
                return;
            int seqDet = (int)grdRow[m_dbDet.KeyField2];
            if (seqDet == 0)
                return;

            if (dataGrid1.CurrentColumn.FieldName == "ord_status")
            {
                // The out_tot_qty shown in the grid is compared with the value now stored for the
                // same keys. If they differ, the screen reloads and no dialog opens, so the dialog
                // never starts from stale quantities. Example: the grid shows 5 but the table
                // holds 7.
                double db_grips = (double)grdRow["out_tot_qty"];

                string sql = string.Format("SELECT out_tot_qty FROM {0} WHERE midx={1} AND seq={2}"
                    , DET_TABLE_NAME, grdRow[m_dbDet.KeyField], grdRow[m_dbDet.KeyField2]);
                // Both the grid value and the scalar result must be boxed doubles for these casts.
                double real_grips = (double)GVar.Db.ExecuteScalarObject(sql);
                if (db_grips != real_grips)
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str04357, "");
                    RefreshDataTable(MasterIndex, false);
                    return;
                }

                // Rows with input_type 98 are refused with a message before any dialog opens.
                if (GMod.ConvertToInt(grdRow["input_type"]) == 98)
                {
                    MsgBox.ShowInformation("쇼핑몰에서 입력된 자료는 완납 불가", "");
                    return;
                }

                SaleOrderSubDetailWindow win = new SaleOrderSubDetailWindow(m_bizMode, MasterIndex, seqDet);
                win.Owner = this.Owner;
                // bZeroQty comes from the form setting "수량0개완납처리", defaulting to False;
                // Convert.ToBoolean throws on other text.
                win.bZeroQty = Convert.ToBoolean(m_cfgForm.GetValue("수량0개완납처리", "False"));
                // Only a confirmed dialog triggers the follow-up: the row refresh, a data_updated
                // master update for an existing master, the order-state update when the Allalor
                // addon is on in SALE mode, and first serials when the serial addon is on.
                if (win.ShowDialog() == true)
                {
                    RefreshSheetRow(seqDet);

                    if (!m_isNewMaster)
                        UpdateMaster("data_updated");

                    if (GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
                        UpdateMasterOrdStates_AllaLor();

                    if (GVar.ConfigDB.AddonSerialManager)
                        InsertFirstSerial(grdRow, (double)grdRow["out_tot_qty"]);
                }
            }
        }

        /// <summary>
        /// 일부만 담겨있어도 그 수량만큼은 시리얼 입력창 오픈, 출고 완납처리했다면 수량만큼 시리얼 생성
        ///종속모드
        /// </summary>
        /// <param name="detRow"></param>
        /// <param name="newQnt">출고된 수량</param>
        void InsertFirstSerial(DataRowView detRow, double newQnt)
        {
            // Gathers the keys passed to CheckOverlapSerial. SALE passes owner 2 and any other
            // mode passes 12. Office and storehouse come from the logged-in user, midx and seq
            // from the row, and the deal code from fbCustomer.
            int fkOwner = -1;
            int fkOffice = -1;
            int fkStore = -1;
            int fkIndexOwner = -1;
            int fkIndexOwnerDetail = -1;
            int pcode = -1;
            int qnt = -1;
            string dealCode = fbCustomer.GetCodeToInt(0).ToString();

            if (this.m_bizMode == BizMode.SALE)
            {
                fkOwner = 2;
            }
            else
            {
                fkOwner = 12;
            }

            fkOffice = GVar.LoginUser.OfficeCode;
            fkStore = GVar.LoginUser.StoreHouseCode;

            fkIndexOwner = GMod.ConvertToInt(detRow["midx"].ToString());
            fkIndexOwnerDetail = GMod.ConvertToInt(detRow["seq"].ToString());
            // pcode must be a boxed Int32 for this cast.
            pcode = (int)detRow["pcode"];
            // qnt is always passed as 0 and the last argument as false; the shipped quantity goes
            // in as newQnt.
            qnt = 0;


            J3Main.SerialAndDate.Utill.CheckOverlapSerial(
                fkOwner, fkIndexOwner, fkIndexOwnerDetail,
                fkOffice, fkStore, qnt, pcode, dealCode, newQnt, false);
        }


        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.Column.FieldName == "color_display")
            {
                if (e.IsGetData)
                {
                    // color_code text is parsed as an int and split into its four bytes; an empty
                    // value, or DBNull whose ToString is empty, becomes 0. On a little-endian
                    // machine the lowest byte becomes alpha, then red, green, and the highest byte
                    // blue. Example: 255 gives opaque black, and 0 a fully transparent color.
                    byte[] arrByte = BitConverter.GetBytes(int.Parse(string.IsNullOrEmpty(e.GetListSourceFieldValue("color_code").ToString()) ? "0" : e.GetListSourceFieldValue("color_code").ToString()));

                    Color _getColor = new Color();
                    _getColor.A = arrByte[0];
                    _getColor.R = arrByte[1];
                    _getColor.G = arrByte[2];
                    _getColor.B = arrByte[3];

                    e.Value = _getColor;
                }
            }
            else if (e.Column.FieldName == "buy_profit_rate")
            { // 이익율
                // Profit rate is computed only for a visible column in SALE mode; otherwise no
                // value is set.
                if (e.Column.Visible && m_bizMode == BizMode.SALE)
                {
                    double buyPrice = 0, price = 0;
                    // With m_bIsProfitRateUseBuyPrice on, unit prices are compared; otherwise
                    // buyprice times qty is compared with the line's tot_amt.
                    if (m_bIsProfitRateUseBuyPrice)
                    {
                        buyPrice = GMod.ConvertToDouble(e.GetListSourceFieldValue("buyprice"));
                        price = GMod.ConvertToDouble(e.GetListSourceFieldValue("price"));
                    }
                    else
                    {
                        buyPrice = GMod.ConvertToDouble(e.GetListSourceFieldValue("buyprice")) * GMod.ConvertToDouble(e.GetListSourceFieldValue("qty"));
                        price = GMod.ConvertToDouble(e.GetListSourceFieldValue("tot_amt"));
                    }
                    object val = null;

                    // A zero divisor or an unlisted formula type leaves val null, so no value is
                    // set. Example: price 1000 and buyPrice 800 give 20 for type 0, 25 for type 1,
                    // 125 for type 2 and 80 for type 3, since the ratio is multiplied by 100.
                    switch (GVar.ConfigDB.OptProfitFormulaType)
                    {
                        case 0: if (price != 0) val = (price - buyPrice) / price; break;
                        case 1:
                            if (buyPrice != 0) val = (price - buyPrice) / buyPrice; break;
                        case 2:
                            if (buyPrice != 0) val = price / buyPrice; break;
                        case 3:
                            if (price != 0) val = buyPrice / price; break;
                    }

                    if (val != null)
                    {
                        e.Value = GMod.ConvertToDouble(val) * 100;
                    }
                }
            }

            // Runs for every unbound column, after the branches above.
            if (e.IsGetData)
            {
                if (e.Column == col_ord_status)
                { // 수주-(주문)상태 체크
                    string statusStr = string.Empty;

                    if (e.GetListSourceFieldValue("qty") != DBNull.Value)
                    {
                        double n_qty = Convert.ToDouble(e.GetListSourceFieldValue("qty"));
                        double cancel_qty = Convert.ToDouble(e.GetListSourceFieldValue("cancel_qty"));
                        double out_qty = Convert.ToDouble(e.GetListSourceFieldValue("out_tot_qty"));

                        // Example: qty 10 with 4 shipped gives Str00491. A qty of 0 also gives
                        // Str00491, unless the zero-quantity form setting is on and out_zero_qty
                        // is above 0, which gives Str00495.
                        if (n_qty == 0
                            || Math.Abs(out_qty) < Math.Abs(n_qty))
                        { // 미납(수량이 0개일 경우 미납으로 표시)
                            if(m_cfgForm.GetValue("수량0개완납처리", "False").ToUpper() == "TRUE" && n_qty == 0)
                            {
                                if (Convert.ToInt32(e.GetListSourceFieldValue("out_zero_qty")) > 0)
                                {
                                    // 참고) 수량 0 수주의 경우, 출고시 출고수량을 1로 했으나 쿼리문이 변경되면 합계값은 바뀌지않고 출고 수량 0의 값만 배출
                                    statusStr = J3Main.Properties.Resources.Str00495;
                                }
                                else
                                {
                                    statusStr = J3Main.Properties.Resources.Str00491;
                                }
                            }
                            else
                            {
                                statusStr = J3Main.Properties.Resources.Str00491;
                            }
                        }
                        else if (Math.Abs(cancel_qty) >= Math.Abs(n_qty))
                        { // 완납(취소포함)
                            statusStr = J3Main.Properties.Resources.Str00488;
                        }
                        else
                        { // 일부완납
                            statusStr = J3Main.Properties.Resources.Str00495;
                        }
                    }
                    e.Value = statusStr;
                }

                // These columns are filled only while the Allalor addon is on.
                if (GVar.ConfigDB.AddonAllalor)
                {
                    if (e.Column == col_delay_remarks_New)
                    { // 지연일수
                        if (e.GetListSourceFieldValue("ord_status").ToString() == "완납")
                        { // 완납이면 0으로 배출
                            e.Value = 0;
                        }
                        else
                        {
                            // Days are the master row's delivery date minus today, the same for
                            // every line. Example: delivery three days ahead gives 3, two days
                            // past gives -2. The cast requires deliverydate to be set on
                            // m_dtRowMst.
                            DateTime deliveryDate = (DateTime)m_dtRowMst["deliverydate"];
                            DateTime nowDate = DateTime.Today;

                            TimeSpan subResult = deliveryDate - nowDate;
                            double allDays = subResult.TotalDays;
                            e.Value = allDays;
                        }
                    }
                    else if (e.Column == col_etc_tot)
                    {
                        // The extra total is qty times etc_price, for example 3 × 1500 = 4500; if
                        // either value is null, no value is set.
                        if (e.GetListSourceFieldValue("qty") != DBNull.Value
                            && e.GetListSourceFieldValue("etc_price") != DBNull.Value)
                        {
                            double qty = Convert.ToDouble(e.GetListSourceFieldValue("qty"));
                            double price = Convert.ToDouble(e.GetListSourceFieldValue("etc_price"));

                            e.Value = qty * price;
                        }
                    }
                }
            }

            // A pending m_iFocusProd of -1 is consumed by the first unbound-data request for any
            // column, which resets it and returns focus to the grid.
            if (m_iFocusProd == -1)
            {
                m_iFocusProd = 0;
                dataGrid1.Focus();
            }
        }

        /// <summary>
        /// Copies the checked order lines into a new order through SaleOrderCopyDialog. Returns
        /// true once that dialog is accepted, and false when nothing can be copied or the user
        /// cancels.
        /// </summary>
        private bool DataCopy()
        {
            // DeleteAllEmptyRows runs first, so the row count checked below is taken after it.
            m_dbDet.DeleteAllEmptyRows(m_dtTableDet);

            // A count of 1 or less leaves at most the input line, so there is nothing to copy.
            if (this.MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.MSG_COPY_SELECT);
                return false;
            }

            bool unselectAll = false;

            int newRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);

            // With nothing checked, or only the input line checked, every row is checked, and
            // unselectAll records that this selection must be undone if the user declines.
            if (dataGrid1.SelectedItems.Count == 0) // 체크항목이 없으면 모두 체크
            {
                dataGrid1.SelectAll();
                unselectAll = true;
            }
            else if (dataGrid1.SelectedItems.Count == 1
                && dataGrid1.GetSelectedRowHandles()[0] == newRowHandle)
            {
                dataGrid1.SelectAll();
                unselectAll = true;
            }
            // The input line is always unchecked, so neither the confirmation count nor the copy
            // includes it.
            dataGrid1.UnselectItem(newRowHandle); // 입력 마지막 라인 제외
            if (MsgBox.ShowYesNo(string.Format(J3Main.Properties.Resources.Str04025
                , J3Main.Properties.Resources.MSG_COPY_YN, dataGrid1.SelectedItems.Count), J3Main.Properties.Resources.Str00014, false) == MessageBoxResult.No)
            {
                if (unselectAll)
                {
                    dataGrid1.UnselectAll();
                }

                return false;
            }

            DataTable dtSrc;

            // Example: with 5 rows, the last being the input line, checking all 4 lines copies the
            // whole table and drops its last row. Checking 2 of them clones the schema and imports
            // just those rows, found by KeyField2 through the table's primary key.
            if (dataGrid1.SelectedItems.Count == m_dtTableDet.Rows.Count - 1)
            { // 최종 입력라인 제외 모두 체크
                dtSrc = m_dtTableDet.Copy();
                dtSrc.Rows.RemoveAt(dtSrc.Rows.Count - 1);
            }
            else
            { // 수주라인 일부 체크
                dtSrc = m_dtTableDet.Clone();
                foreach (DataRowView drd in dataGrid1.SelectedItems)
                {
                    dtSrc.ImportRow(m_dtTableDet.Rows.Find((int)drd[m_dbDet.KeyField2])); // 원본의 복사본 행이므로 새로운 시퀀스 생성
                }
            }

            SaleOrderCopyDialog win = new SaleOrderCopyDialog(m_bizMode, m_dtRowMst, dtSrc, fbCustomer.Text, false, false);
            win.Owner = this.Owner;
            // Any result other than OK returns false.
            if (win.ShowDialog() != true)
                return false;

            int mIdx = win.NewMasterIndex;
            // The new order is opened only when its index is above 0 and the user agrees.
            if (mIdx > 0
                && MsgBox.ShowYesNo(J3Main.Properties.Resources.Str04078, J3Main.Properties.Resources.Str04085, true) == MessageBoxResult.Yes)
            {
                if (win.tabsTop1.SelectedIndex == 1)
                { // 추가정보입력
                    RefreshDataTable(mIdx, false);
                }
                else
                {
                    // A copy into another office only shows a message and opens nothing.
                    if (win.ToOfficeCode != (int)m_dtRowMst["ocode"])
                    { // 지점간 교차복사인 경우
                        MsgBox.ShowInformation(Properties.Resources.Str04262, Properties.Resources.Str04247);
                    }
                    else if (win.cmbOrderType.SelectedIndex < 2)
                    { // 일반 수주 또는 일반 발주
                        // For a cross order, a new SaleOrderSaveUC of the same mode is shown
                        // through MdiChildShow. When MdiChildShow returns a different, already
                        // open screen, that screen is reloaded with the new index instead.
                        if (win.m_bCrossOrder)
                        {
                            if (m_bizMode == BizMode.SALE)
                            {
                                MdiChildCommon nextWin = new SaleOrderSaveUC(BizMode.SALE, mIdx, 0, 0);
                                MdiChildCommon currWin = ((MainWindow)Application.Current.MainWindow).MdiChildShow(nextWin);

                                if (currWin != null && currWin != nextWin)
                                {
                                    ((SaleOrderSaveUC)currWin).RefreshDataTable(mIdx, false);
                                }
                            }
                            else
                            {
                                MdiChildCommon nextWin = new SaleOrderSaveUC(BizMode.BUY, mIdx, 0, 0);
                                MdiChildCommon currWin = ((MainWindow)Application.Current.MainWindow).MdiChildShow(nextWin);

                                if (currWin != null && currWin != nextWin)
                                {
                                    ((SaleOrderSaveUC)currWin).RefreshDataTable(mIdx, false);
                                }
                            }
                        }
                        else
                        {
                            // Otherwise this screen itself loads the new order.
                            RefreshDataTable(mIdx, false);
                        }
                    }
                    else
                    {
                        // Any other order type opens the new index in EstimateSaveUC, reusing an
                        // open one the same way.
                        MdiChildCommon nextWin = new EstimateSaveUC(mIdx);
                        MdiChildCommon currWin = ((MainWindow)Application.Current.MainWindow).MdiChildShow(nextWin);

                        if (currWin != null && currWin != nextWin)
                        {
                            ((EstimateSaveUC)currWin).RefreshDataTable(mIdx);
                        }
                    }
                }
            }
            // True is returned whenever the dialog was accepted, whether or not the user chose to
            // open the new order.
            return true;
        }

        /// <summary>
        /// An open CustomerMemoWindow is reused by switching its customer and focusing it. A new
        /// one is created only when none is open and _isShowWindow is true.
        /// </summary>
        private void RefreshCustomerMemoWindow(bool _isShowWindow, int _ccode, string _cname)
        {
            Window wnd = ControlsUtil.GetExistWindow(typeof(CustomerMemoWindow));

            if (wnd == null)
            {
                if (_isShowWindow)
                {
                    wnd = new CustomerMemoWindow(_ccode, _cname);
                    wnd.Show();
                }
            }
            else
            {
                ((CustomerMemoWindow)wnd).ChangeCustomer(_ccode, _cname);
                wnd.Focus();
            }
        }

        /// <summary>
        /// The memo button is bold when _isExistMemo is true and normal weight otherwise.
        /// </summary>
        private void SetIndicateCustMemo(bool _isExistMemo)
        {
            if (_isExistMemo)
            {
                this.btnMemo.FontWeight = FontWeights.Bold;
            }
            else
            {
                this.btnMemo.FontWeight = FontWeights.Normal;
            }
        }
    }
}
