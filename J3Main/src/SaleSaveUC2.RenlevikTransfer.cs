/*
 * Handles the toolbar, key and grid events of the sale/purchase screen. These events send selected
 * UDI lines to the medical-device supply report through m_modmdeq, open the panel option window,
 * and register trace numbers for purchase or sale lines. They also pick one of three product
 * search windows from PC settings, validate UDI-related cells, group the grid by date or slip, and
 * save slip remarks. The handlers share the grid selection, m_dtTableDet, m_prodFindedTable and
 * sel_dataRow with the rest of the partial class. Modal helper windows fill those fields, and the
 * code reads them right after each window returns.
 */
using J3Main.BaseClasses;
using MjLib;
using MjWpfControls;
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using J3Main.UserControls;
using J3Main.DbObject;
using DevExpress.Xpf.Grid;
using System.Windows.Controls.Primitives;
using J3Main.Properties;
using DevExpress.Xpf.Editors;

using System.Linq;

namespace J3Main
{
    /// <summary>
    /// 매출/매입 화면의 기본 기능을 구현한 화면
    /// </summary>
    public partial class SaleSaveUC2 : MdiChildCommon
    {
        #region "데이터그리드 UDI전송버튼"
        /// <summary>
        /// Sends every selected detail line that carries both udi and mdeqsuply to the supply
        /// report. Lines that fail a check, or that ReportRegister rejects, go into a local table
        /// with a message. RenlevikErrDialog then shows that table and a success summary, but only
        /// after an ID row was found and ObtainAccessToken succeeded. If either step fails, the
        /// method ends with no dialog.
        /// </summary>
        private void btnRenlevikTransfer_Click(object sender, RoutedEventArgs e)
        {
            // The last row of m_dtTableDet is the entry row (maxRow below), so a table with one
            // row has nothing to send.
            if (m_dtTableDet == null || m_dtTableDet.Rows.Count <= 1)
            {
                return;
            }
            int iErrCnt = 0;

            // The handles are read once. Unselecting rows inside the loop does not change this
            // array, so every originally selected handle is visited.
            int[] selected = this.dataGrid1.GetSelectedRowHandles();
            if (selected == null || selected.Length == 0) return;

            bool falg = false;
            for (int i = 0; i < selected.Length; i++)
            {
                DataRowView selRow = this.dataGrid1.GetRow(selected[i]) as DataRowView;
                if (selRow == null)
                {
                    dataGrid1.UnselectItem(selected[i]);
                    continue;
                }
                // A row missing udi or mdeqsuply is dropped from the selection. Because of falg,
                // the message box appears only for the first such row, not once per row.
                if (string.IsNullOrEmpty(selRow["udi"].ToString()) || string.IsNullOrEmpty(selRow["mdeqsuply"].ToString()))
                {
                    if (falg == false)
                    {
                        falg = true;
                        if (falg)
                        {
                            MessageBox.Show("UDI 관련 상품이 아닙니다.");
                        }
                    }

                    dataGrid1.UnselectItem(selected[i]);
                    continue;
                }
                
            }

            // Gets the grid handle of the entry row so it can be kept out of the send. This stays
            // correct while the grid is grouped, because the list index is mapped to a handle
            // rather than used directly.
            int maxRow = this.dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);
            if(dataGrid1.SelectedItems.Count == 0)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04308, "");
                return;
            }
            // If the entry row is the only thing selected, the same information message is shown.
            // Otherwise the entry row is unselected so the loop below never sends it.
            if(dataGrid1.SelectedItems.Count == 1 && dataGrid1.GetSelectedRowHandles()[0] == maxRow)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04308, "");
                return;
            }
            else
            {
                this.dataGrid1.UnselectItem(maxRow);
            }
            
            // Error table with the columns midx, seq and msg, one row per failed line. Its rows
            // are added through ItemArray, so only the three values are copied into the table.
            DataTable dt = new DataTable();
            DataColumn _column = null;
            _column = new DataColumn("midx", typeof(string));
            dt.Columns.Add(_column);

            _column = new DataColumn("seq", typeof(string));
            dt.Columns.Add(_column);

            _column = new DataColumn("msg", typeof(string));
            dt.Columns.Add(_column);
            // The first two columns of the returned row are passed to ObtainAccessToken. A null
            // row skips the whole send with no message.
            DataRow orderRow = m_modmdeq.ObtainIdandPw();
            if (orderRow != null)
            {
                if(this.dataGrid1.SelectedItems.Count == 0)
                {

                    this.dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);
                }
                // Each line below runs checks in this order: blank pname, more than one UDI row
                // for the slip line, already transferred, empty mdeqsuply. Only a line that passes
                // all four reaches ReportRegister.
                if (m_modmdeq.ObtainAccessToken(orderRow[0].ToString(), orderRow[1].ToString(), false))
                {
                    foreach (DataRowView row in this.dataGrid1.SelectedItems)
                    {

                        // Rows with an empty pname are skipped without adding an error. The
                        // summary therefore counts them as successes.
                        if (row["pname"].ToString().Equals("")) continue;
                        // A slip line with more than one sale_d_udi row is not sent from here. The
                        // message sends the user to the separate supply report screen.
                        if (int.Parse(GVar.Db.ExecuteScalar(string.Format(@"SELECT COUNT(*) 
  FROM sale_d_udi WHERE midx = {0} AND seq = {1}", row["midx"], row["seq"]), true)) > 1)
                        {
                            DataRow newrow = dt.NewRow();
                            newrow["midx"] = row["midx"];
                            newrow["seq"] = row["seq"];
                            newrow["msg"] = "한 전표에 여러건의 UDI가 등록되어 있습니다. 의료기기 공급내역 보고화면에서 보고를 진행해주세요.";
                            dt.Rows.Add(newrow.ItemArray);
                            iErrCnt++;
                            continue;
                        }
                            

                        // MAX(transfer_yn) equals "1" when at least one UDI row of the slip line
                        // has already been sent.
                        if (GVar.Db.ExecuteScalar(string.Format(@"SELECT MAX(transfer_yn) 
  FROM sale_d_udi WHERE midx = {0} AND seq = {1}", row["midx"], row["seq"]), true) == "1")
                        {
                            DataRow newrow = dt.NewRow();
                            newrow["midx"] = row["midx"];
                            newrow["seq"] = row["seq"];
                            newrow["msg"] = "이미 전송된 내역입니다.";
                            dt.Rows.Add(newrow.ItemArray);
                            iErrCnt++;
                            continue;
                        }

                        if (row["mdeqsuply"].ToString().Equals(""))
                        {
                            DataRow newrow = dt.NewRow();
                            newrow["midx"] = row["midx"];
                            newrow["seq"] = row["seq"];
                            newrow["msg"] = "\"입력된 UDI가 없습니다.\"";
                            dt.Rows.Add(newrow.ItemArray);
                            iErrCnt++;
                            continue;
                        }
                        // The supply UDI is copied into udi and parsed by ReadUDI. If the DI that
                        // ReadUDI extracts differs from the row's udi_di, the row's stored value
                        // wins and is what gets reported.
                        row["udi"] = row["mdeqsuply"];

                        m_modmdeq.ReadUDI(row["udi"].ToString(), BizMode.BUY, 14);
                        if(!m_modmdeq.m_UDI_Di.Equals(row["udi_di"].ToString()))
                        {
                            m_modmdeq.m_UDI_Di = row["udi_di"].ToString();
                        }

                        // Dashes are removed from dealdate, so a value in the form YYYY-MM-DD
                        // becomes YYYYMMDD. The first six characters give year and month, and the
                        // first eight give the full day. Substring throws if fewer than eight
                        // characters remain. The customer's bcnccode goes in as the trading
                        // partner code.
                        if(m_modmdeq.ReportRegister(
                            row, 
                            row["dealdate"].ToString().Replace("-", "").Substring(0,6), 
                            row["dealdate"].ToString().Replace("-", "").Substring(0, 8),
                            m_dtRowCust["bcnccode"].ToString()))
                        {
                            // 전송성공
                            string strCon = string.Format("UPDATE sale_d_udi SET transfer_yn = 1 WHERE midx = {0} AND seq = {1}",
                                row["midx"], row["seq"]);
                            // If the transfer_yn update touches no row, the line counts as an
                            // error but gets no entry in the error table.
                            if(GVar.Db.ExecuteNonQuery(strCon) > 0)
                            {
                                // When the result's suplyContSeq is the literal "정상", a message
                                // box appears for that line and suplycontseq is stored as -1
                                // instead of a number.
                                if(m_modmdeq.MdeqresultInfo.suplyContSeq.Equals("정상"))
                                {
                                    MjLib.MsgBox.ShowInformation(string.Format("보고내역에 테스트로 추가되었습니다."), "");
                                    strCon = string.Format("UPDATE sale_d_udi SET suplycontseq = {0} WHERE midx = {1} AND seq = {2}",
                                    -1, row["midx"], row["seq"]);
                                    GVar.Db.ExecuteNonQuery(strCon);
                                }
                                else
                                {
                                    long suplyContSeq;
                                    // Any other result is stored only if it parses as an integer
                                    // with invariant culture. A non-numeric value leaves
                                    // suplycontseq unchanged.
                                    if (long.TryParse(m_modmdeq.MdeqresultInfo.suplyContSeq, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out suplyContSeq))
                                    {
                                        strCon = string.Format(System.Globalization.CultureInfo.InvariantCulture, "UPDATE sale_d_udi SET suplycontseq = {0} WHERE midx = {1} AND seq = {2}",
                                            suplyContSeq, row["midx"], row["seq"]);
                                        GVar.Db.ExecuteNonQuery(strCon);
                                    }
                                }

                                // Marks the grid row as sent, so its display matches the database
                                // without a reload.
                                row["transfer_yn"] = "1";
                            }
                            else
                            {
                                iErrCnt++;
                            }
                        }
                        else
                        {
                            // ReportRegister returned false, so the line's error row takes its
                            // text from m_modmdeq.Errmsg.
                            DataRow newrow = dt.NewRow();
                            newrow["midx"] = row["midx"];
                            newrow["seq"] = row["seq"];
                            newrow["msg"] = m_modmdeq.Errmsg;
                            dt.Rows.Add(newrow.ItemArray);
                            iErrCnt++;
                            continue;
                        }
                    }

                    RenlevikErrDialog ed = new RenlevikErrDialog();
                    ed.m_dtTable = dt;
                    // The total is the selection count after the loop, and successes are that
                    // count minus iErrCnt. For example, 5 selected lines with 2 errors give "처리대상
                    // 5건 중 3건 성공".
                    ed.m_TotalMsg = "※ 처리대상 " + dataGrid1.SelectedItems.Count + "건 중 " + (dataGrid1.SelectedItems.Count - iErrCnt) + "건 성공";
                    ed.Owner = this.Owner;
                    ed.ShowDialog();
                }
            }
        }
        #endregion

        #region "옵션화면"
        /// <summary>
        /// Only when the option window closes with a true result is the form configuration
        /// reapplied through InitFormConfig(false). Cancelling leaves the screen as it was.
        /// </summary>
        void btnPanelOption_Click(object sender, RoutedEventArgs e)
        {
            SaleSavePanelOptionWindow2 _window = new SaleSavePanelOptionWindow2(m_cfgForm, m_bizMode);
            _window.Owner = this.Owner;

            if (true != _window.ShowDialog())
            {
                return;
            }

            InitFormConfig(false);
        }
        #endregion

        #region DALVAZO 묶음번호 이력추적 테이블

        #region 이력추적번호등록
        /// <summary>
        /// Needs a chosen customer and at least one detail row. The work is queued through
        /// Dispatcher.BeginInvoke, so it runs after the current click or key event has finished
        /// processing.
        /// </summary>
        private void btnAnimalNo_Find_Click(object sender, RoutedEventArgs e)
        {
            if (fbCustomer.Code == string.Empty || m_dtTableDet.Rows.Count == 0)
            {
                return;
            }
            Dispatcher.BeginInvoke(new Action(AnimalNoButtonClicl_2));
        }


        /// <summary>
        /// For each selected row whose pcode is "0" or whose animal_no is empty, registers a trace
        /// number. In purchase mode it uses AnimalNumberSaveWindow and AnimalTraceBuyTable. In sale
        /// mode it uses loadAnimalNumberWindow and Animal_Trace_Update or Animal_Trace_In. It
        /// finishes by clearing txtAnimalNo and refreshing the sheet.
        /// </summary>
        private void AnimalNoButtonClicl_2()
        {
            tableView1.MoveLastRow();

            foreach (DataRowView rowView in dataGrid1.SelectedItems)
            {
                DataRow row = rowView.Row;
                if (row["pcode"].ToString() == "0" || row["animal_no"].ToString() == "")
                {
                    #region 매입

                    if (m_bizMode == BizMode.BUY)
                    {
                        string pcode = string.Empty;

                        if (row["pcode"].ToString() == "0")
                        {
                            // LoadProductFindWindow fills m_prodFindedTable. If nothing is picked,
                            // the whole method returns, which also skips the remaining selected
                            // rows and the final clear and refresh.
                            LoadProductFindWindow();

                            if (m_prodFindedTable == null || m_prodFindedTable.Rows.Count == 0)
                            {
                                return;
                            }
                            else
                            {
                                pcode = m_prodFindedTable.Rows[0]["code"].ToString();
                            }
                        }

                        // The window opens in add-new mode with the customer, the business mode,
                        // the slip key, the product code and the number typed in txtAnimalNo.
                        AnimalNumberSaveWindow _window = new AnimalNumberSaveWindow(SaveMode.ADDNEW);

                        if (pcode == string.Empty)
                        {
                            pcode = row["pcode"].ToString();
                        }

                        _window.Owner = this.Owner;
                        _window.Ccode = fbCustomer.Code;
                        _window.BizType = m_bizMode;
                        _window.Slip_Midx = row["midx"].ToString();
                        _window.Slip_Seq = row["seq"].ToString();
                        _window.pcode = pcode;
                        _window.AnimalNo = txtAnimalNo.Text; // 구매에서 입력한 추적번호를 샘플화면에서 넘기기 위해

                        // Cancelling the window also returns from the whole method, not just from
                        // this row.
                        if (_window.ShowDialog() != true)
                        {
                            return;
                        }

                        // When the window changed the quantity, the new value is written to the
                        // focused row.
                        if (_window.IsChangeQty)
                        {
                            dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_qty, _window.m_NewQty.ToString());
                        }


                        DataTable am_dt_table = _window.am_dt_table;

                        // The product from the window is entered into the last row of
                        // m_dtTableDet. m_bForceCellValueChanged is set before pname is written,
                        // so the cell-change handling runs for that write.
                        tableView1.MoveLastRow();

                        if (GetProductFindWindowResult(row, int.Parse(_window.pcode)))
                        {
                            InputProduct(m_dtTableDet.Rows.Count - 1, m_prodFindedTable.Rows[0], false);
                            m_bForceCellValueChanged = true;

                            dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_pname, m_prodFindedTable.Rows[0]["name"].ToString());
                        }
                        fbProduct.SelectAll();

                        // The window's first result row gets the product, store, office and
                        // customer codes and the slip key of the selected row. It is then inserted
                        // as a purchase trace record.
                        am_dt_table.Rows[0]["pcode"] = row["pcode"].ToString();
                        am_dt_table.Rows[0]["scode"] = row["scode"].ToString();
                        am_dt_table.Rows[0]["ocode"] = row["ocode"].ToString();

                        am_dt_table.Rows[0]["ccode"] = row["ccode"].ToString();
                        am_dt_table.Rows[0]["slip_midx"] = row["midx"].ToString();
                        am_dt_table.Rows[0]["slip_seq"] = row["seq"].ToString();
                        new AnimalTraceBuyTable(GVar.Db).InsertRow(am_dt_table.Rows[0], BizMode.BUY, false, false);
                    }

                    #endregion

                    #region 매출
                    else if (m_bizMode == BizMode.SALE)
                    {
                        // The focused row's list index is taken now, because later SetCellValue
                        // calls and InputProduct target that position.
                        int fouces_Row = dataGrid1.GetListIndexByRowHandle(tableView1.FocusedRowHandle);

                        // A positive value in the detail key field means the row already exists,
                        // so its trace is updated. Otherwise a new trace is inserted further down.
                        // The cast throws if the field does not hold an int.
                        bool animal_Trace_Insert = (int)row[m_dbDet.KeyField2] > 0;

                        // An empty qty becomes 0. The window receives that quantity and the typed
                        // trace number, and it sets sel_dataRow.
                        double fouce_Qty = String.IsNullOrEmpty(row["qty"].ToString()) ? 0 : Double.Parse(row["qty"].ToString());

                        #region DALVAZO TEST

                        loadAnimalNumberWindow(txtAnimalNo.Text, fouce_Qty);

                        // No number was picked, so the forced-change flag and the editor are reset
                        // and the loop moves on to the next selected row.
                        if (sel_dataRow == null)
                        {
                            m_bForceCellValueChanged = false;

                            dataGrid1.View.HideEditor();

                            tableView1.MoveLastRow();

                            continue;
                        }

                        #endregion

                        // The picked product's pcode is looked up again. On success it is written
                        // into the focused row's list position.
                        if (GetProductFindWindowResult(sel_dataRow, Convert.ToInt32(sel_dataRow["pcode"].ToString())))
                        {
                            InputProduct(fouces_Row, m_prodFindedTable.Rows[0], false);
                        }

                        // pcode, qty and animal_no are set first. pname is written last, after
                        // m_bForceCellValueChanged is set, so that this final write triggers the
                        // cell-change logic.
                        dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_pcode, sel_dataRow["pcode"].ToString());
                        dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_qty, sel_dataRow["qty"].ToString());
                        dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_animal_no, sel_dataRow["animal_no"].ToString());

                        dataGrid1.CurrentColumn = col_pname;

                        m_bForceCellValueChanged = true;

                        dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_pname, sel_dataRow["pname"].ToString());


                        // For lines not yet saved (empty midx or seq 0 or below), m and s stay 0 and the
                        // insert gets no slip key.
                        var m = 0; var s = 0;
                        // For a non-empty midx, seq must hold an integer, because int.Parse on it
                        // throws otherwise.
                        if (row != null && !String.IsNullOrEmpty(row["midx"].ToString()) && int.Parse(row["seq"].ToString()) > 0)
                        {
                            m = int.Parse(row["midx"].ToString());
                            s = int.Parse(row["seq"].ToString());
                        }


                        // An existing row has its trace updated from the grid row. A new row
                        // inserts the picked record with the customer code and the slip key m and
                        // s.
                        if (animal_Trace_Insert)
                        {
                            Animal_Trace_Update(row);
                            animal_Trace_Insert = true;
                        }
                        else
                        {
                            if(sel_dataRow != null)
                            {
                                sel_dataRow["ccode"] = fbCustomer.Code;

                                Animal_Trace_In(sel_dataRow, m, s, "", "");

                                animal_Trace_Insert = true;
                            }
                        }
                    }




                    #endregion
                }
            }

            // Runs once after all selected rows are done: it clears the entry box, focuses it for
            // the next scan, and refreshes the sheet without a forced reload.
            txtAnimalNo.Text = string.Empty;
            txtAnimalNo.Focus();

            RefreshSheetKeep(-1, false);
        }


        /// <summary>
        /// Pressing Enter in the trace number box raises the button's Click event, so typing and
        /// clicking follow the same path.
        /// </summary>
        void txtAnimalNo_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            btnAnimalNo_Find.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Adds one row to m_dtTable_Err. The source row must have the columns slip_midx, slip_seq,
        /// pname, animal_no and part_nm, whose values are copied as strings.
        /// </summary>
        private void SetAnimalErrDataTable(DataRow _nRow, string _sMsg)
        {
            DataRow row = m_dtTable_Err.NewRow();
            row["midx"] = _nRow["slip_midx"].ToString();
            row["seq"] = _nRow["slip_seq"].ToString();
            row["pname"] = _nRow["pname"].ToString();
            row["animal_no"] = _nRow["animal_no"].ToString();
            row["part_nm"] = _nRow["part_nm"].ToString();
            row["msg"] = _sMsg;

            m_dtTable_Err.Rows.Add(row);
        }
        /// <summary>
        /// Shows the rows collected in m_dtTable_Err with a summary message, in a modal dialog
        /// owned by this screen's owner.
        /// </summary>
        private void ShowAnimalErrDataTable(string _sMsg)
        {
            var _result = new AnimalTraceErrDialog
            {
                m_dtTable = this.m_dtTable_Err,
                m_TotalMsg = _sMsg
            };
            _result.Owner = this.Owner;
            _result.ShowDialog();
        }
        #endregion

        //FindBox형식의 검색창 생성
        private void LoadProductFindWindow()
        {
            #region 코파스용 상품 검색창 활성화시
            // Three search windows are possible, chosen by PC settings. When fbProduct still holds
            // Params of another window type, they are replaced, keeping the same add-new, Allalor,
            // office and mode options. bool.Parse throws if a setting holds anything other than
            // "True" or "False".
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // The check compares the default type name that ToString returns for nested
                // classes, in the form "Namespace.Outer+Nested". If a Params class overrode
                // ToString, this comparison would stop matching.
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductDalvazoFindWindow.Params fbParms = new ProductDalvazoFindWindow.Params("");
                    fbParms.IsAllowProdAddNew = m_bIsAllowProdAddNew;

                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        fbParms.IsAllalorProdSerch = true;
                    }

                    if (GVar.ConfigDB.AddonMarsaYn)
                    {
                        // The cast throws if cmbOffice has no selected value while the office
                        // add-on is on.
                        fbParms.Ocode = (int)cmbOffice.SelectedValue;
                    }

                    fbParms.BizMode = m_bizMode;
                    fbProduct.Parms = fbParms;
                }

                // Scode comes from the last detail row, which is the entry row, and FindText from
                // txtProductFind. The picked products land in m_prodFindedTable for the caller.
                ProductDalvazoFindWindow.Params rp = (ProductDalvazoFindWindow.Params)fbProduct.Parms;
                rp.Scode = (int)(m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["scode"]);
                rp.FindText = txtProductFind.Text;

                IFindBox fbobj = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(fbobj, rp, Window.GetWindow(this));    // 팝업창 출력
            }
            #endregion

            #region 상품 검색창 활성화시
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                // Reached when the brief-window setting is False. The next branch takes the True
                // case, so once the first setting is off, one of these two branches always runs.
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductFindWindow.Params fbParms = new ProductFindWindow.Params("");
                    fbParms.IsAllowProdAddNew = m_bIsAllowProdAddNew;

                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        fbParms.IsAllalorProdSerch = true;
                    }

                    if (GVar.ConfigDB.AddonMarsaYn)
                    {
                        fbParms.Ocode = (int)cmbOffice.SelectedValue;
                    }

                    fbParms.BizMode = m_bizMode;
                    fbProduct.Parms = fbParms;
                }

                ProductFindWindow.Params rp = (ProductFindWindow.Params)fbProduct.Parms;
                rp.Scode = (int)(m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["scode"]);
                rp.FindText = txtProductFind.Text;

                IFindBox fbobj = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(fbobj, rp, Window.GetWindow(this));    // 팝업창 출력
            }
            #endregion

            #region 간단 상품 검색창 활성화시
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                // Reached when the brief-window setting is True. It swaps in
                // ProductInformalFindWindow parameters if another window's Params are still
                // attached.
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductInformalFindWindow.Params fbParms = new ProductInformalFindWindow.Params("");
                    fbParms.IsAllowProdAddNew = m_bIsAllowProdAddNew;

                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        fbParms.IsAllalorProdSerch = true;
                    }

                    if (GVar.ConfigDB.AddonMarsaYn)
                    {
                        fbParms.Ocode = (int)cmbOffice.SelectedValue;
                    }

                    fbParms.BizMode = m_bizMode;
                    fbProduct.Parms = fbParms;
                }

                ProductInformalFindWindow.Params rp = (ProductInformalFindWindow.Params)fbProduct.Parms;
                rp.Scode = (int)(m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["scode"]);
                rp.FindText = txtProductFind.Text;

                IFindBox fbobj = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(fbobj, rp, Window.GetWindow(this));    // 팝업창 출력
            }
            #endregion
        }

        /// <summary>
        /// 해당 검색한 상품의 동물여부 구하기
        /// </summary>
        private int GetAnimalType(string pcode)
        {
            // An unparseable pcode becomes 0 through TryParse. int.Parse throws if animal_type is
            // empty or not numeric.
            string sql = string.Empty;
            long code;
            long.TryParse(pcode, out code);
            sql = "SELECT animal_type FROM product_m WHERE CODE = " + code;
            return int.Parse(GVar.Db.GetDataRow(sql)["animal_type"].ToString());
        }
        #endregion

        /// <summary>
        /// 테스트 입력모드 버튼 이벤트
        /// </summary>
        private void btnRenlevikTest_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the stored mode and the caption together. A caption of "정식" switches both to
            // "테스트", and any other caption switches both to "정식".
            if (btnRenlevikTest.Content.ToString() == "정식")
            {
                GVar.ConfigDB.SetValue("의료기기_테스트", "테스트");
                btnRenlevikTest.Content = "테스트";
            }
            else
            {
                GVar.ConfigDB.SetValue("의료기기_테스트", "정식");
                btnRenlevikTest.Content = "정식";
            }
        }
        
        private void col_udi_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter is marked handled so the grid does not take its own Enter action. The UDI list
            // window opens only in sale mode.
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                if(m_bizMode == BizMode.SALE)
                    LoadRenlevikUdiListWindow(null, true);
            }
        }

        /// <summary>
        /// 데이터 그리드의 셀값이 변경될때 발생하는 이벤트
        /// </summary>
        private void tableView1_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // Does nothing unless the medical-device add-on is enabled.
            if (GVar.ConfigDB.AddonRenlevik == false) return;
            
            DataRowView rowview = (DataRowView)e.Row;
            // On a row that has a UDI, checking isdiffdvyfg unlocks the delivery-place column and
            // opens its editor on the changed row. Unchecking locks that column again. The bool
            // cast throws if the value is null.
            if (e.Column.FieldName == "isdiffdvyfg" && !String.IsNullOrEmpty(rowview["udi"].ToString()))
            {
                if ((bool)e.Value)
                {
                    col_dvyfgPlaceBcncName.ReadOnly = false;
                    col_dvyfgPlaceBcncName.AllowEditing = DevExpress.Utils.DefaultBoolean.True;

                    dataGrid1.CurrentColumn = col_dvyfgPlaceBcncName;

                    this.tableView1.FocusedRowHandle = e.RowHandle;
                    if (tableView1.ActiveEditor == null)
                        this.tableView1.ShowEditor(true);
                }
                else
                {
                    col_dvyfgPlaceBcncName.ReadOnly = true;
                }
            }
            #region "그리드 첫 로우 선택 유지"
            // Keeps focus on the row whose udi was just changed.
            if (e.Column.FieldName == "udi" && e.OldValue != e.Value)
            {
                this.tableView1.FocusedRowHandle = e.RowHandle;
            }
            #endregion
            #region "QR코드 등록시 미국어 입력모드로 전환하기"
            // QR코드 앞자리 01이 들어오면 일시적으로 영어로 변환
            if(e.Column.FieldName == "pname" && e.Value != null)
            {
                
                // Only an exact "(01)" or "01" triggers the switch, so the IME changes as soon as
                // the first characters of a QR code arrive.
                if (e.Value.Equals("(01)") || e.Value.Equals("01"))
                {
                    InputMethod.Current.ImeConversionMode = ImeConversionModeValues.Alphanumeric;
                
                }
            }
            #endregion
        }

        /// <summary>
        /// Returns true unless the query result is an empty string. Index 0 looks for the UDI in
        /// udi_stock, with single quotes doubled. Index 1 checks that the product has a non-empty
        /// udi_di, and a non-numeric text becomes code 0.
        /// </summary>
        private bool chkRenlevikUdi(int _index, string text)
        {
            string strSql = string.Empty;

            switch(_index)
            {
                case 0:
                    strSql = string.Format("SELECT midx FROM udi_stock WHERE udi = '{0}'", (text ?? string.Empty).Replace("'", "''"));
                    break;
                case 1:
                    long code;
                    long.TryParse(text, out code);
                    strSql = string.Format("SELECT code FROM product_m WHERE code = {0} AND IFNULL(udi_di, '') <> '' ", code);
                    break;
            }

            if (GVar.Db.ExecuteScalar(strSql, false) == "")
            {
                return false;
            }

            return true;
        }

        #region UDI 받는 경우 반품 수량, 반품 사유 체크
        /// <summary>
        /// Each rejection shows a message and hides the editor. Return and disposal slips
        /// (slip_type 10 or 11) cannot change their supply type at all, and supply values "2", "3"
        /// and "5" cannot be chosen.
        /// </summary>
        private void GridColumn_suplyFlagCode_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (GVar.ConfigDB.AddonRenlevik == false) return;

            String value = (e.Value == null) ? String.Empty : e.Value.ToString();

            DataRow row = ((DataRowView)e.Row).Row;

            #region 공급구분 수정 방지
            if (Int32.Parse(row["slip_type"].ToString()) == 10 || Int32.Parse(row["slip_type"].ToString()) == 11)
            {
                MessageBox.Show("반품과 폐기는 공급 구분을 바꿀 수 없습니다..");
                dataGrid1.View.HideEditor();
                return;
            }
            if(value.Equals("2") || value.Equals("3"))
            {
                MessageBox.Show("반품과 폐기는 선택할 수 없습니다.");
                dataGrid1.View.HideEditor();
                return;
            }
            if (value.Equals("5"))
            {
                MessageBox.Show("회수기능은 지원예정입니다.");
                dataGrid1.View.HideEditor();
                return;
            }
            #endregion
        }
        /// <summary>
        /// For rows with a UDI, normal slips reject negative quantities and return slips reject
        /// positive ones. If neither rejection applies, checkInputUDI runs for the row. Rejections
        /// return early, so checkInputUDI does not run after one.
        /// </summary>
        private void GridColumn_qty_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (GVar.ConfigDB.AddonRenlevik == false) return;

            Double value = (e.Value == null) ? 0 : (Double)Convert.ToDouble(e.Value);

            DataRow row = ((DataRowView)e.Row).Row;
            SaleType slip_type = (SaleType)Convert.ToSByte(row["slip_type"]);

            if (row["udi"].ToString().Equals("") == false)
            {
                if(slip_type == SaleType.Normal && value < 0)
                {
                    MessageBox.Show("의료기기 출고항목은 음수를 입력할 수 없습니다.");
                    dataGrid1.View.HideEditor();
                    return;
                }
                if (slip_type == SaleType.Return && value > 0)
                {
                    MessageBox.Show("의료기기 반품항목은 양수를 입력할 수 없습니다.");
                    dataGrid1.View.HideEditor();
                    return;
                }
            }
            checkInputUDI(row);
            
        }
        #endregion



        #region "전표별 합계, 전표별 구분"
        /// <summary>
        /// 일자별, 전표별 합계 표시모드 (읽기전용) 5.3 추가
        /// </summary>
        void SetDateDivision()
        {
            // The setting chooses the grouping: 1 groups by dealdate_real and 2 by midx_real. Any
            // other positive value only clears the grouping, and zero or less takes the ungrouped
            // branch.
            m_iDivision = GMod.ConvertToInt(m_cfgForm.GetValue("전표일자별표기", "0"));

            if (m_iDivision > 0)
            {
                if (dataGrid1.ItemsSource != null)
                {
                    int _currentlayOutHandle = -1;

                    if (dataGrid1.SelectedItem != null)
                    {
                        DataTable _dt = (DataTable)dataGrid1.ItemsSource;
                        DataRowView _cRow = dataGrid1.SelectedItem as DataRowView;
                        // The selected row's DataTable index is turned into a grid handle before
                        // the grouping changes. That handle is focused again afterwards, and
                        // without a selection the last row is focused instead.
                        int rowNum = _dt.Rows.IndexOf(_cRow.Row);
                        _currentlayOutHandle = dataGrid1.GetRowHandleByListIndex(rowNum);
                    }

                    dataGrid1.ClearGrouping();

                    switch (m_iDivision)
                    {
                        case 1:
                            dataGrid1.Columns["dealdate_real"].GroupIndex = 0;
                            break;
                        case 2:
                            dataGrid1.Columns["midx_real"].GroupIndex = 0;
                            break;
                    }

                    dataGrid1.ExpandAllGroups();

                    if (_currentlayOutHandle >= 0)
                    {
                        this.tableView1.FocusedRowHandle = _currentlayOutHandle;
                        dataGrid1.SelectItem(_currentlayOutHandle);
                    }
                    else
                    {
                        tableView1.MoveLastRow();
                    }

                    // After regrouping, the current column is reset to the first tab-stop column
                    // chosen by IsTabStopColumn.
                    dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
                }
            }
            else
            {
                if (dataGrid1.ItemsSource != null)
                {
                    int _rowHandle = -1;

                    if (dataGrid1.SelectedItem != null)
                    {
                        DataTable _dt = (DataTable)dataGrid1.ItemsSource;
                        DataRowView _cRow = dataGrid1.SelectedItem as DataRowView;
                        int rowNum = _dt.Rows.IndexOf(_cRow.Row);
                        _rowHandle = dataGrid1.GetRowHandleByListIndex(rowNum);
                    }

                    dataGrid1.ClearGrouping();

                    if (_rowHandle >= 0)
                    {
                        this.tableView1.FocusedRowHandle = _rowHandle;
                        dataGrid1.SelectItem(_rowHandle);
                    }
                    else
                    {
                        tableView1.MoveLastRow();
                    }

                    dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
                }
            }
        }

        #endregion

        /// <summary>
        /// Pressing Enter copies txtRemarks into the master row of the focused line's slip, saves
        /// it through UpdateMaster, then refreshes the sheet with a forced reload. Rows.Find needs
        /// m_dtTableMst to have a primary key on midx.
        /// </summary>
        private void txtRemarks_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            DataRowView _row = (DataRowView)dataGrid1.GetFocusedRow();

            if (_row == null)
            {
                return;
            }

            DataRow _mRow = m_dtTableMst.Rows.Find(_row["midx"]);

            if (_mRow == null)
            {
                return;
            }

            // Nothing is saved when both the stored remark and the box are empty, which avoids a
            // pointless update and refresh.
            if (_mRow["remarks"].ToString() == string.Empty && txtRemarks.Text == string.Empty)
            {
                return;
            }

            _mRow["remarks"] = txtRemarks.Text;
            UpdateMaster("remarks", _mRow);

            RefreshSheetKeep(-1, true);
        }
    }
}
