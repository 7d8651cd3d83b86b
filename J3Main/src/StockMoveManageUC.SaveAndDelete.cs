/*
 * Handles the editing events of the stock-move grid: it picks which product search window the two
 * product boxes open, adds a found product to the grid or merges it into an existing row, saves a
 * row to stock_move, and deletes selected rows along with their stock effects. A product found by
 * fbProduct2 goes through InputProduct into the last grid row and then to RecSave, which updates
 * or inserts by nidx and, after an insert, appends a fresh empty row. btnDel_Click runs guards on
 * each selected row and passes each row that passes them to RecDelete. RecDelete removes the row,
 * clears its add-on records and reverses its effect on current stock. Flags in GVar.ConfigPC and
 * GVar.ConfigDB decide which search window is used and which add-on steps run, while m_dtTable and
 * dataGrid1 hold the shared state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.BaseClasses;
using J3Main.Modules;
using MjLib;
using J3Main.SerialAndDate;
using J3Main.Stockrasing;

namespace J3Main
{
    /// <summary>
    /// StockMoveManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class StockMoveManageUC : MdiChildCommon
    {
        #region 함수

        /// <summary>
        /// Swaps fbProduct.Parms to match the search-window flags in the PC configuration each time
        /// the box gets focus. The check compares Parms.ToString() with the type name, and nested
        /// types print with a '+' between the outer and inner class names.
        /// </summary>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // When the first flag is set, the Dalvazo parameters are always assigned, whatever
            // Parms currently holds.
            if (Convert.ToBoolean(GVar.ConfigPC.GetValue("코파스상품검색창호출", false.ToString())) == true)
            {
                ProductDalvazoFindWindow.Params prms = new ProductDalvazoFindWindow.Params("");

                // Box data is shown only when the AddonBoxManage2 option is on. Set data is never
                // shown in this box.
                if (GVar.ConfigDB.AddonBoxManage2 == true)
                    prms.IsShowBoxData = true;
                else
                    prms.IsShowBoxData = false;

                prms.IsShowSetData = false;

                fbProduct.Parms = prms;
            }
            else
            {
                // Informal mode: parameters are replaced only if the current ones are the regular
                // ProductFindWindow type. Any other type, such as the Dalvazo one, is left as it
                // is.
                if (Convert.ToBoolean(GVar.ConfigPC.GetValue("상품검색창약식호출", false.ToString())) == true)
                {
                    if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                    {
                        ProductInformalFindWindow.Params prms = new ProductInformalFindWindow.Params("");

                        if (GVar.ConfigDB.AddonBoxManage2 == true)
                            prms.IsShowBoxData = true;
                        else
                            prms.IsShowBoxData = false;

                        prms.IsShowSetData = false;

                        fbProduct.Parms = prms;
                    }
                }
                else
                {
                    // Regular mode: only informal parameters are switched back to the regular
                    // ProductFindWindow type.
                    if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params")
                    {
                        ProductFindWindow.Params prms = new ProductFindWindow.Params("");

                        if (GVar.ConfigDB.AddonBoxManage2 == true)
                            prms.IsShowBoxData = true;
                        else
                            prms.IsShowBoxData = false;

                        prms.IsShowSetData = false;

                        fbProduct.Parms = prms;
                    }
                }
            }
        }

        /// <summary>
        /// Runs after fbProduct2 finds a product and either appends it as a new row or adds its
        /// quantity to a matching row. A quantity of 0 is treated as 1. For example, if a matching
        /// row holds qty 3 and the find returns qty 0, the cell becomes 4.
        /// </summary>
        private void fbProduct2_AfterFind(object sender, bool succ)
        {
            if (!succ)
                return;

            // Clears the selection on the focused row so the later focus change does not carry an
            // old selection with it.
            dataGrid1.UnselectItem(dataGrid1.View.FocusedRowHandle);
            double qty = (double)fbProduct2.ResultDataRow["qty"];
            if (qty == 0)
            {
                qty = 1;
                fbProduct2.ResultDataRow["qty"] = qty;
            }

            // The match uses columns 1 and 3 of the last table row and the found pcode, with the
            // values concatenated unquoted, so they must be numeric. The last row serves as the
            // entry row whose locations the new product belongs to.
            string filterstr = "scode_o = " + m_dtTable.Rows[m_dtTable.Rows.Count - 1][1]
                             + " AND scode_i = " + m_dtTable.Rows[m_dtTable.Rows.Count - 1][3]
                             + " AND pcode = " + fbProduct2.Code;

            DataRow[] rows = m_dtTable.Select(filterstr);

            // With no match, the product fills the last row through InputProduct. The row is saved
            // right away only if InputProduct reports success.
            if (rows.Length == 0)
            {
                dataview.MoveLastRow();
                if (this.InputProduct(m_dtTable.Rows.Count - 1, fbProduct2.ResultDataRow, false) == true)
                {
                    dataGrid1.CurrentColumn = col_pname;
                    dataGrid1.SetCellValue(dataview.FocusedRowHandle, col_pname, fbProduct2.ResultDataRow["name"]);
                    this.RecSave(m_dtTable.Rows[m_dtTable.Rows.Count - 1]);
                }
            }
            else
            {
                // With more than one match, the last matching row is used. Its table index is
                // converted to a grid row handle because sorting can make the two differ.
                DataRow targetRow = rows[rows.Length - 1];
                int i = dataGrid1.GetRowHandleByListIndex(m_dtTable.Rows.IndexOf(targetRow));
                dataview.FocusedRowHandle = i;
                dataGrid1.CurrentColumn = col_qty;
                double odrqty = (double)targetRow["qty"] + qty;
                // The row is changed through the grid cell rather than the DataRow, so the grid's
                // own cell-change handling for the qty column runs.
                dataGrid1.SetCellValue(i, col_qty, odrqty);
            }
            // Selects the box text so the next code typed or scanned replaces it.
            fbProduct2.SelectAll();
        }

        /// <summary>
        /// Checks the focused row before the product search opens. Both locations must be named,
        /// they must differ in scode or ocode, and the source ocode must equal the login user's
        /// office. A failed check shows a message and opens no window.
        /// </summary>
        private void fbProduct2_GotFocus(object sender, RoutedEventArgs e)
        {
            if (dataGrid1.GetFocusedRowCellValue("sname_o").ToString() == string.Empty || dataGrid1.GetFocusedRowCellValue("sname_i").ToString() == string.Empty)
            {
                MessageBox.Show(Properties.Resources.Str04986, GMod.GetApplicationProductName()); //창고 또는 출고 창고를 선택하여 주십시요.
                return;
            }
            // The row is rejected only when both scode and ocode match, so a move between offices
            // with the same scode is still allowed.
            if (dataGrid1.GetFocusedRowCellValue("scode_o").ToString() == dataGrid1.GetFocusedRowCellValue("scode_i").ToString()
                && dataGrid1.GetFocusedRowCellValue("ocode_o").ToString() == dataGrid1.GetFocusedRowCellValue("ocode_i").ToString())
            {
                MessageBox.Show(Properties.Resources.Str04984, GMod.GetApplicationProductName()); //창고와 출고창고가 같을 수 없습니다.
                return;
            }
            if (dataGrid1.GetFocusedRowCellValue("ocode_o").ToString() != GVar.LoginUser.OfficeCodeStr)
            {
                MessageBox.Show(Properties.Resources.Str04985, GMod.GetApplicationProductName()); //지점와 재품의 지점이 달라서 입력할 수 없습니다.
                return;
            }
            // In each mode the multi-select window opens only when fbProduct2.Parms is one of the
            // other two types. The result is stored in m_findedTable, and Parms itself is not
            // reassigned here.
            if (Convert.ToBoolean(GVar.ConfigPC.GetValue("코파스상품검색창호출", false.ToString())) == true)
            {
                if (fbProduct2.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct2.Parms.ToString() == "J3Main.ProductFindWindow+Params") //상품검색창이 약식이나 일반이면.
                {
                    ProductDalvazoFindWindow.Params prms = new ProductDalvazoFindWindow.Params("");
                    // The source office and storehouse of the focused row go into the search
                    // parameters. The cast requires these cells to hold int values.
                    prms.Ocode = (int)dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["ocode_o"]); //지점을 가셧왓서
                    prms.Scode = (int)dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["scode_o"]); //넘겨줌

                    // With the product-set add-on on, sets may be picked in multiples, and they
                    // cannot be picked when ProductSetType is 0.
                    if (GVar.ConfigDB.AddonProductSet == true)
                    {
                        prms.IsProdSetNoSelect = GVar.ConfigDB.ProductSetType == 0;
                        prms.IsProdSetMulti = true;
                    }

                    IFindBox df = new ProductTable.DataFind();
                    m_findedTable = TableBase.ShowMuitiFindWindow(df, prms, Window.GetWindow(this));
                }
            }
            else
            {
                if (Convert.ToBoolean(GVar.ConfigPC.GetValue("상품검색창약식호출", false.ToString())) == true )
                {
                    if (fbProduct2.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct2.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params") //상품검색창이 들어오면
                    {
                        ProductInformalFindWindow.Params prms = new ProductInformalFindWindow.Params("");
                        prms.Ocode = (int)dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["ocode_o"]); //지점을 가셧왓서
                        prms.Scode = (int)dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["scode_o"]); //넘겨줌
                        if (GVar.ConfigDB.AddonProductSet == true)
                        {
                            prms.IsProdSetNoSelect = GVar.ConfigDB.ProductSetType == 0;
                            prms.IsProdSetMulti = true;
                        }

                        IFindBox df = new ProductTable.DataFind();
                        m_findedTable = TableBase.ShowMuitiFindWindow(df, prms, Window.GetWindow(this));
                    }
                }
                else
                {
                    if (fbProduct2.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct2.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params") //상품검색창이 들어오면
                    {
                        ProductFindWindow.Params prms = new ProductFindWindow.Params("");
                        prms.Ocode = (int)dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["ocode_o"]); //지점을 가셧왓서
                        prms.Scode = (int)dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["scode_o"]); //넘겨줌
                        if (GVar.ConfigDB.AddonProductSet == true)
                        {
                            prms.IsProdSetNoSelect = GVar.ConfigDB.ProductSetType == 0;
                            prms.IsProdSetMulti = true;
                        }

                        IFindBox df = new ProductTable.DataFind();
                        m_findedTable = TableBase.ShowMuitiFindWindow(df, prms, Window.GetWindow(this));
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the incoming storehouse list for the newly selected office, with an ALL entry
        /// at the top. The handler does nothing when RemovedItems is empty, which happens on the
        /// first selection while the form loads.
        /// </summary>
        private void cmbOffice_in_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            // int.Parse throws if SelectedValue is not numeric, so the office combo must be bound
            // to numeric codes.
            FillComboBoxUtil.Fill(cmbStoreHouses_in, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice_in.SelectedValue.ToString())), FillComboBoxUtil.TopItemType.ALL);
        }

        private void cmbStoreHouses_in_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
        }

        private void cmbOffice_out_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            // Same refill for the outgoing side. The outgoing office combo drives
            // cmbStoreHouses_out.
            FillComboBoxUtil.Fill(cmbStoreHouses_out, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice_out.SelectedValue.ToString())), FillComboBoxUtil.TopItemType.ALL);
        }

        private void cmbStoreHouses_out_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
        }

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
        }

        /// <summary>
        /// Deletes every selected row after the permission, selection, add-on and confirmation
        /// checks. The first row that fails a per-row check stops the loop and refreshes the sheet.
        /// Rows handled before that row are already deleted by then.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL))
                return;

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT, GMod.GetApplicationProductName());
                return;
            }

            // The expiration and lot checks are called with 0 before any confirmation is asked.
            // Returning false cancels the whole deletion.
            if (GVar.ConfigDB.AddonExpriation == true)
            {
                if (CheckExpriationYn(0) == false)
                    return;
            }


            if (GVar.ConfigDB.AddonLotManage == true)
            {
                if (CheckLotCodeYn(0) == false)
                    return;
            }

            if (MsgBox.ShowYesNo(Properties.Resources.Str04967, Properties.Resources.Str04968) == MessageBoxResult.No)
            {
                dataGrid1.Focus();
                return;
            }

            ProgressDialog pd = null;
            // A progress dialog is shown only when more than one row is selected. Every exit path
            // below closes it when it exists.
            if (dataGrid1.SelectedItems.Count > 1)
            {
                pd = new ProgressDialog();
                pd.Show(this.Owner, Properties.Resources.Str04026, dataGrid1.SelectedItems.Count); //전표 삭제
            }

            foreach (DataRowView rowView in dataGrid1.SelectedItems)
            {
                // A row dated on or before LastClosingDate is refused, since Compare returns 0 or
                // less for equal or earlier dates.
                if (DateTime.Compare((DateTime)rowView["dealdate"], GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    MessageBox.Show(Properties.Resources.Str06698 + "\n" + Properties.Resources.Str06699, GMod.GetApplicationProductName());
                    if (pd != null)
                        pd.Close();
                    RefreshSheet(true, -1);

                    return;
                }

                if (GVar.ConfigDB.AddonSerialManager == true)
                {
                    // Slip types 6 and 20 are the ones checked against the serial records for this
                    // row's nidx. Rows with an empty nidx skip the check.
                    List<int> slipno = new List<int>() { 6, 20 };
                    if (string.IsNullOrEmpty(rowView["nidx"].ToString()) == false && !Utill.CheckIsValid(Convert.ToInt32(rowView["nidx"].ToString()), 0, slipno, 0, -1))
                    {
                        MessageBox.Show("현재 사용 중인 시리얼이 있습니다.", GMod.GetApplicationProductName());
                        if (pd != null)
                            pd.Close();
                        RefreshSheet(true, -1);

                        return;
                    }
                }

                // 축산물 점검
                if (GVar.ConfigDB.AddonStockraising == true)
                {
                    // Livestock history is checked with seq 0 under both slip type 20 and slip
                    // type 6. A hit in either blocks the delete.
                    int midx = GMod.ConvertToInt(rowView["nidx"]);
                    int seq = 0;

                    if (StockRasingUtill.CheckUsingData(20, midx, seq) == true)
                    {
                        MessageBox.Show("사용중인 축산물이력이 있어 수정 및 삭제가 불가능 합니다");
                        if (pd != null)
                            pd.Close();
                        RefreshSheet(true, -1);

                        return;
                    }

                    if (StockRasingUtill.CheckUsingData(6, midx, seq) == true)
                    {
                        MessageBox.Show("사용중인 축산물이력이 있어 수정 및 삭제가 불가능 합니다");
                        if (pd != null)
                            pd.Close();
                        RefreshSheet(true, -1);

                        return;
                    }
                }

                // The result of RecDelete is ignored, so a row it declines, such as one with nidx
                // 0, is skipped without a message.
                this.RecDelete(rowView);

                if (pd != null)
                    pd.Increase();
            }

            if (pd != null)
                pd.Close();

            // The success message depends on the selection count after the loop, and RefreshSheet
            // runs only after it.
            if (dataGrid1.SelectedItems.Count > 0)
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC);

            RefreshSheet(true, -1);
            dataGrid1.Focus();
        }

        /// <summary>
        /// Validates one grid row and writes it to stock_move: an update when a record with its
        /// nidx already exists, otherwise an insert. Returns false and leaves the database
        /// unchanged when any check fails. After a successful write it can refresh the row's
        /// current-stock columns.
        /// </summary>
        private bool RecSave(DataRow _CurrentRow)
        {
            DateTime dealDate = (DateTime)_CurrentRow["dealdate"];

            if (IsDate(dealDate.ToString("yyyy-MM-dd")) == false)
            {
                MessageBox.Show(Properties.Resources.Str04719, GMod.GetApplicationProductName()); //잘못된 날짜 형식입니다.
                return false;
            }

            // Rows dated on or before the last closing date cannot be saved, which matches the
            // rule applied when deleting.
            if (DateTime.Compare(((DateTime)dealDate), GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MessageBox.Show(Properties.Resources.Str06698 + "\n" + Properties.Resources.Str06699, GMod.GetApplicationProductName());
                return false;
            }

            // qty is checked as text, so a DBNull value, which prints as an empty string, is
            // refused.
            if (string.IsNullOrEmpty(_CurrentRow["qty"].ToString()))
            {
                MsgBox.ShowError(Properties.Resources.Str10140); // 재고수량은 공백일 수 없습니다.
                return false;
            }

            List<int> seqs = new List<int>();
            seqs.Add(6);
            seqs.Add(20);

            // A row with no product is refused without a message. The same happens when either
            // scode value is 0, such as the empty entry row.
            if (_CurrentRow["pcode"].ToString() == string.Empty)
                return false;

            int strOcode = int.Parse(_CurrentRow["scode_o"].ToString());
            int strScode = int.Parse(_CurrentRow["scode_i"].ToString());

            if (strOcode == 0 || strScode == 0)
                return false;

            string nidx = string.Empty;
            // An empty nidx, including DBNull, becomes "0". That marks the row as not yet stored,
            // so the lookup below finds nothing and the row is inserted.
            if (_CurrentRow["nidx"] == null || (_CurrentRow["nidx"] != null && _CurrentRow["nidx"].ToString() == string.Empty))
            {
                nidx = "0";
            }
            else
            {
                nidx = _CurrentRow["nidx"].ToString();
            }

            if (GVar.ConfigDB.AddonSerialManager == true)
            {
                if (!Utill.CheckIsValid(Convert.ToInt32(nidx), 0, seqs, 0, -1))
                {
                    MessageBox.Show("등록안된다");
                    return false;
                }
            }

            // 수량이 없으면 이동할수 없도록함
            if (GVar.ConfigDB.OptStockCurrentOutDontMove == true)
            {
                // When the option that forbids moving more than is on hand is set, a refused row
                // is rolled back with RejectChanges to its last accepted values before returning.
                if (m_dbObject.IsCanStockMove(_CurrentRow, true) == false)
                {
                    _CurrentRow.RejectChanges();
                    return false;
                }
            }

            string filterString = string.Format("nidx = {0}", GMod.ConvertToInt(nidx));

            // The existence check queries the database by nidx rather than trusting the row state,
            // so a row already saved earlier in the session is updated, not inserted again.
            if (GVar.Db.GetRowCount("stock_move", filterString) > 0)
            {
                // Only updates stamp data_updater with the login user's code.
                _CurrentRow["data_updater"] = GVar.LoginUser.UserCode;
                m_dbObject.UpdateRow(_CurrentRow, false);

                if (GVar.ConfigDB.AddonExpriation == true)
                    RefreshSheetExpMoveRow(_CurrentRow); // 유통기한 입력화면 저장

                if (GVar.ConfigDB.AddonLotManage == true)
                    RefreshSheetLotCodeMoveRow(_CurrentRow); // 상품별LOT관리
            }
            else
            {
                // After an insert, the expiration and lot screens are refreshed. AddEmptyRow then
                // appends a new blank entry row, which fbProduct2_AfterFind fills next.
                m_dbObject.InsertRow(_CurrentRow, false);

                if (GVar.ConfigDB.AddonExpriation == true)
                    RefreshSheetExpMoveRow(_CurrentRow); // 유통기한 입력화면 저장

                if (GVar.ConfigDB.AddonLotManage == true)
                    RefreshSheetLotCodeMoveRow(_CurrentRow); // 상품별LOT관리

                AddEmptyRow();
            }

            // Reads current stock for both ends of the move in one query. Each SUM keeps only the
            // stock_current rows whose ocode and scode match that side. For example, stock rows
            // (ocode 1, scode 2, qty 5) and (1, 3, 7) on a move from 1/2 to 1/3 give qty1 = 5 and
            // qty2 = 7.
            if (Convert.ToBoolean(chkJqtyView.IsChecked) == true)
            {
                string sql = "";
                sql = "SELECT";
                sql += string.Format(" SUM(CASE WHEN s.ocode = {0} AND s.scode = {1} THEN s.qty ELSE 0 END) AS qty1",
                    GMod.ConvertToInt(_CurrentRow["ocode_o"]), GMod.ConvertToInt(_CurrentRow["scode_o"]));
                sql += string.Format(" ,SUM(CASE WHEN s.ocode = {0} and s.scode = {1} THEN s.qty ELSE 0 END) AS qty2",
                    GMod.ConvertToInt(_CurrentRow["ocode_i"]), GMod.ConvertToInt(_CurrentRow["scode_i"]));
                sql += " FROM stock_current AS s";
                sql += " WHERE";
                sql += string.Format(" s.pcode = {0}", GMod.ConvertToInt(_CurrentRow["pcode"]));

                DataTable currentTable = GVar.Db.GetDataTable(sql);
                // When the query returns nothing, jqty_o and jqty_i keep their old values, and the
                // method still returns true.
                if (currentTable != null && currentTable.Rows.Count > 0)
                {
                    _CurrentRow["jqty_o"] = Convert.ToDouble(currentTable.Rows[0]["qty1"]);
                    _CurrentRow["jqty_i"] = Convert.ToDouble(currentTable.Rows[0]["qty2"]);
                }
            }

            return true;
        }

        /// <summary>
        /// Deletes one stored move by nidx and undoes what it did. It writes a log entry, deletes
        /// the record, clears the serial and livestock records, and reverses current stock. Returns
        /// false when the row has no nidx, when nidx is 0, or when DeleteRow fails.
        /// </summary>
        private bool RecDelete(DataRowView _rowView)
        {
            if (_rowView["nidx"] == null || _rowView["nidx"].ToString() == string.Empty)
                return false;

            // The direct cast requires nidx to be held as an int in the row.
            int index = (int)_rowView["nidx"];

            if (index == 0)
            {
                dataGrid1.Focus();
                return false;
            }


            // The log entry is written before the delete, so it is recorded even when DeleteRow
            // then fails.
            this.m_dbObject.WriteLog(_rowView.Row, 2, index);

            if (m_dbObject.DeleteRow(index.ToString()))
            {
                double qty = double.Parse(_rowView["qty"].ToString());
                int pcode = int.Parse(_rowView["pcode"].ToString());
                int scodeo = int.Parse(_rowView["scode_o"].ToString());
                int scodei = int.Parse(_rowView["scode_i"].ToString());
                int ocodeo = int.Parse(_rowView["ocode_o"].ToString());
                int ocodei = int.Parse(_rowView["ocode_i"].ToString());

                // Rack codes default to -1 and are read from the row only when the WMS add-on is
                // on. The row must then hold numeric rcode and rccode values for both sides.
                int rcodeo = -1;
                int rcodei = -1;
                int rccodeo = -1;
                int rccodei = -1;
                if (GVar.ConfigDB.AddonWms == true)
                {
                    rcodeo = int.Parse(_rowView["rcode_o"].ToString());
                    rcodei = int.Parse(_rowView["rcode_i"].ToString());
                    rccodeo = int.Parse(_rowView["rccode_o"].ToString());
                    rccodei = int.Parse(_rowView["rccode_i"].ToString());
                }



                if (GVar.ConfigDB.AddonSerialManager == true)
                {
                    // 시리얼 유틸
                    Utill.StockMoveDel(index, pcode, ocodei, scodei, ocodeo, scodeo);
                }

                if (GVar.ConfigDB.AddonStockraising == true)
                {
                    string strSql = "";
                    strSql = "SELECT sd.midx, sd.seq, sd.qnt FROM stock_raising_d AS sd ";
                    strSql += " WHERE";
                    // Livestock detail records for this slip under type 6 are removed with their
                    // quantity negated. Records under type 20 below are removed with the quantity
                    // as stored.
                    strSql += string.Format(" sd.slip_midx = {0} AND sd.slip_seq = {1} AND sd.slip_type = {2}", index, 0, 6);
                    DataTable dt = GVar.Db.GetDataTable(strSql);

                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow row in dt.Rows)
                        {
                            int midx = GMod.ConvertToInt(row["midx"]);
                            int seq = GMod.ConvertToInt(row["seq"]);

                            StockRasingUtill.DeleteDetail(GMod.ConvertToInt(row["midx"]), GMod.ConvertToInt(row["seq"]), (GMod.ConvertToDouble(row["qnt"]) * -1));
                        }
                    }

                    strSql = "";
                    strSql = "SELECT sd.midx, sd.seq, sd.qnt FROM stock_raising_d AS sd ";
                    strSql += " WHERE";
                    strSql += string.Format(" sd.slip_midx = {0} AND sd.slip_seq = {1} AND sd.slip_type = {2}", index, 0, 20);
                    DataTable dtOrder = GVar.Db.GetDataTable(strSql);
                    
                    if (dtOrder.Rows.Count > 0)
                    {
                        foreach (DataRow row in dtOrder.Rows)
                        {
                            int midx = GMod.ConvertToInt(row["midx"]);
                            int seq = GMod.ConvertToInt(row["seq"]);

                            StockRasingUtill.DeleteDetail(GMod.ConvertToInt(row["midx"]), GMod.ConvertToInt(row["seq"]), GMod.ConvertToDouble(row["qnt"]));
                        }
                    }
                }

                // 현재 재고 계산
                StockCurrentTable.UpdateQty(GVar.Db, pcode, qty * -1, scodei, ocodei, false, false, rcodei, rccodei, -1);
                // Reverses the move. The qty is subtracted at the _i location and added back at
                // the _o location. For example, deleting a move of 10 from 1/2 to 1/3 takes 10
                // from 1/3 and returns 10 to 1/2.
                StockCurrentTable.UpdateQty(GVar.Db, pcode, qty, scodeo, ocodeo, false, false, rcodeo, rccodeo, -1);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets the delete flag of every table row except the last one to the state of the clicked
        /// checkbox. The last row of m_dtTable is left unchanged.
        /// </summary>
        private void chkSelectAll_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTable == null || m_dtTable.Rows.Count <= 0)
                return;

            bool checkValue = (e.OriginalSource as CheckBox).IsChecked == true;

            for (int i = 0; i < m_dtTable.Rows.Count - 1; i++)
            {
                m_dtTable.Rows[i]["delete"] = checkValue;
            }
        }

        /// <summary>
        /// Accepts any string that DateTime.TryParse reads under the current culture.
        /// </summary>
        private bool IsDate(string date)
        {
            DateTime dt;
            return DateTime.TryParse(date, out dt);
        }

        private void dataview_CellMerge(object sender, CellMergeEventArgs e)
        {
        }

        /// <summary>
        /// Saves the product-code sort setting and clears and saves the storehouse-code sort
        /// setting, so this handler never leaves both saved as checked.
        /// </summary>
        private void chkPcodeSort_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("재고이동_상품코드순정렬", chkPcodeSort.IsChecked.ToString());
            chkScodeSort.IsChecked = false;
            m_cfgForm.SetValue("재고이동_창고코드순정렬", chkScodeSort.IsChecked.ToString());
        }

        /// <summary>
        /// Saves the sale-price visibility setting and shows or hides the saleprice and saleamount
        /// columns. Any exception is passed to GMod.ExceptionCommon instead of being raised.
        /// </summary>
        private void chkViewSalePrice_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox chk = sender as CheckBox;
                if (chk.IsChecked != null)
                {
                    m_cfgForm.SetValue("기본_매출가_보기", chk.IsChecked.ToString());

                    // If the current column is about to be hidden, focus moves to dealdate first
                    // so the grid is not left on an invisible column.
                    if (dataGrid1.CurrentColumn.FieldName == "saleprice" || dataGrid1.CurrentColumn.FieldName == "saleamount")
                    {
                        dataGrid1.Focus();
                        dataGrid1.CurrentColumn = dataGrid1.Columns["dealdate"];
                    }

                    dataGrid1.Columns["saleprice"].Visible = (bool)chk.IsChecked;
                    dataGrid1.Columns["saleamount"].Visible = (bool)chk.IsChecked;
                    
                }
            }
            catch (Exception err)
            {
                GMod.ExceptionCommon(err, true);
            }
        }
        #endregion
    }
}
