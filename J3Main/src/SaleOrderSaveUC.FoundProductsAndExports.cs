/*
 * Turns the rows returned by a product search into saved detail lines of the order grid, then
 * moves the grid focus to the next cell to edit. It also sends the order to a courier EDI to get
 * an invoice number, stores that number and prints the invoice, and exports the selected order
 * lines as a production request or hands them to a production plan. ReturnProdDataTable checks the
 * search reply against the pending m_sProdUuid token and fills the first row through InputProduct.
 * It then calls ProdCellValueChanged, which inserts one detail row per product in
 * m_prodFindedTable and may set m_bMoveLastRow, a flag that ReturnProdDataTable reads afterwards.
 * The export buttons check permission, business mode and a saved master before they write
 * anything.
 */
using DevExpress.Xpf.Grid;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using J3Main.DbObject;
using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// (공용) 수주/발주 저장 화면
    /// </summary>
    public partial class SaleOrderSaveUC : MdiChildCommon
    {
        /// <summary>
        /// 상품 검색 후 InputRecordFORM에서 호출
        /// </summary>
        /// <param name="_dtTable">Product 상세 DataTable</param>
        /// <param name="_isUpdateMode">업데이트 모드 여부</param>
        public void ReturnProdDataTable(DataTable _dtTable, int _iIndex, bool _isUpdateMode, string sUuid)
        {
            // The search form passes back the token it was started with, and a reply whose token
            // differs from the pending m_sProdUuid is ignored. This keeps a late or unrelated
            // search result from writing into the grid.
            if (m_sProdUuid != sUuid)
            {
                return;
            }

            // Clearing the token makes the reply one-shot, so a second call with the same uuid
            // returns early at the check above.
            m_sProdUuid = string.Empty;

            bool bAddNew = false;

            // A negative index means the caller named no row, so the focused grid row is used
            // instead. If no row is focused either, _iIndex stays negative.
            if (_iIndex < 0 && dataGrid1.View.FocusedRowHandle > -1)
            {
                _iIndex = dataGrid1.View.FocusedRowHandle;
            }

            var nRow = dataGrid1.GetRow(_iIndex);

            if (_dtTable != null && _dtTable.Rows.Count > 0)
            {
                // 조회한 Table, row 정보 저장
                m_prodFindedTable = null;
                // A copy is kept so ProdCellValueChanged can walk the found products row by row.
                // Row 0 fills the target row now, and each later row fills a following grid row.
                m_prodFindedTable = _dtTable.Copy();

                // 조회한 상품정보를 grid에 추가
                if (!InputProduct(_iIndex, m_prodFindedTable.Rows[0]))
                {
                    // The first product could not be placed in the row. Forced cell-change
                    // handling is turned off and the user goes back into the product-name editor
                    // of the same row to search again.
                    m_bForceCellValueChanged = false;
                    dataGrid1.View.HideEditor();
                    dataGrid1.CurrentColumn = dataGrid1.Columns["pname"];
                    tableView1.FocusedRowHandle = _iIndex;
                    if (tableView1.ActiveEditor == null)
                    {
                        tableView1.ShowEditor();
                    }
                }
                else
                {
                    // In update mode the pending edit is committed and the row stays modified. For
                    // a new line the row is accepted and then marked Added, so
                    // ProdCellValueChanged takes its insert path instead of its update path.
                    if (_isUpdateMode)
                    {
                        m_dtTableDet.Rows[_iIndex].EndEdit();
                    }
                    else
                    {
                        m_dtTableDet.Rows[_iIndex].AcceptChanges();
                        m_dtTableDet.Rows[_iIndex].SetAdded();
                    }

                    // 조회 후처리
                    ProdCellValueChanged(_iIndex, m_dtTableDet.Rows[_iIndex], m_prodFindedTable);

                    // bAddNew picks where focus goes next. For a new line it is true when no tab
                    // stops are configured or only one exists, because the row has no further
                    // column to tab to, so focus jumps to the last row.
                    if (_isUpdateMode)
                    {
                        bAddNew = false;
                    }
                    else
                    {
                        if (m_gridTabStops == null)
                        {
                            bAddNew = true;
                        }
                        else if (m_gridTabStops.Length == 1)
                        {
                            bAddNew = true;
                        }
                    }

                    int iCol = 0;
                    int i = 0;

                    if (!bAddNew)
                    {
                        // m_bTabCheck is raised only while focus is moved by code below and is
                        // lowered again afterwards.
                        m_bTabCheck = true;

                        if (IsTabStopColumn(dataGrid1.CurrentColumn.FieldName))
                        {
                            // The loop finds the position of the current column among the tab
                            // stops. Example: with tab stops {pname, qty, price} and current
                            // column pname, iCol becomes 0 and focus moves to qty.
                            for (i = 0; i < m_gridTabStops.Length; i++)
                            {
                                if (m_gridTabStops[i] == dataGrid1.CurrentColumn.FieldName)
                                {
                                    iCol = i;
                                }
                            }

                            // If the current column is not the last tab stop, focus moves to the
                            // next one in the same row. Otherwise MoveNextCell is called and focus
                            // goes to the first tab-stop column.
                            if (iCol + 1 < m_gridTabStops.Length)
                            {
                                dataGrid1.Focus();
                                dataGrid1.CurrentColumn = dataGrid1.Columns[m_gridTabStops[iCol + 1]];
                                dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                                tableView1.FocusedRowHandle = dataGrid1.View.FocusedRowHandle;
                                if (tableView1.ActiveEditor == null)
                                {
                                    tableView1.ShowEditor();
                                }
                            }
                            else
                            {
                                dataGrid1.Focus();

                                tableView1.MoveNextCell();
                                dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
                                tableView1.FocusedRowHandle = dataGrid1.View.FocusedRowHandle;
                                if (tableView1.ActiveEditor == null)
                                {
                                    tableView1.ShowEditor();
                                }
                            }
                        }
                        else
                        {
                            // When the current column is no tab stop, focus stays on the row. The
                            // detail panel is refreshed for it and the editor is reopened.
                            RefreshDetailPanel(tableView1.FocusedRowHandle);

                            dataGrid1.Focus();
                            tableView1.FocusedRowHandle = dataGrid1.View.FocusedRowHandle;
                            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                            if (tableView1.ActiveEditor == null)
                            {
                                tableView1.CloseEditor();
                                tableView1.ShowEditor(true);
                            }
                        }

                        m_bTabCheck = false;

                        // ProdCellValueChanged sets m_bMoveLastRow after a multi-product insert
                        // when that config option is on. Raising the column-changed handler here
                        // lets it act on the flag.
                        if (m_bMoveLastRow)
                        {
                            TriggerCurrentColumnChanged();
                        }
                    }
                    else
                    {
                        dataGrid1.Focus();
                        // After a new line, focus goes to the last row and its first tab-stop
                        // column, ready for the next product.
                        tableView1.MoveLastRow();
                        dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
                        dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                        tableView1.FocusedRowHandle = dataGrid1.View.FocusedRowHandle;
                        if (tableView1.ActiveEditor == null)
                        {
                            tableView1.ShowEditor();
                        }
                        m_iFocusProd = -1 ;
                    }
                }
                m_iFocusProd = -1;
            }
            else
            {
                // A null or empty search result sends the user back into the product-name editor
                // of the same row. m_iFocusProd is 0 here but -1 after a successful search.
                dataGrid1.View.HideEditor();
                dataGrid1.CurrentColumn = dataGrid1.Columns["pname"];
                tableView1.FocusedRowHandle = _iIndex;
                if (dataGrid1.View.ActiveEditor == null)
                {
                    dataGrid1.View.ShowEditor();
                }

                m_iFocusProd = 0;
            }
        }

        private void TriggerCurrentColumnChanged()
        {
            // Calls the grid's CurrentColumnChanged handler directly, with no old column and the
            // current column as the new one. m_bFirstGridFocus is true only for the length of that
            // call.
            DevExpress.Xpf.Grid.ColumnBase column = dataGrid1.CurrentColumn;
            GridColumnBase column1 = null;
            CurrentColumnChangedEventArgs e = new CurrentColumnChangedEventArgs(dataGrid1, column1, (GridColumnBase)column);

            m_bFirstGridFocus = true;
            this.dataGrid1_CurrentColumnChanged(dataGrid1, e);
            m_bFirstGridFocus = false;
        }

        /// <summary>
        /// 상품 검색 후처리 로직
        /// </summary>
        /// <param name="_iIndex">dataGrid index</param>
        /// <param name="_nRow">상품 Row</param>
        private void ProdCellValueChanged(int _iIndex, DataRow _nRow, DataTable _dtTable)
        {
            DataRow nRow = _nRow;

            // If the document cannot be edited, RowRejectChanges rolls the row back and nothing is
            // saved.
            if (!CheckEditable(false))
            {
                RowRejectChanges(nRow, _iIndex);
                return;
            }

            // In sale mode with AddonAllalor on, an existing line whose midx_cnt is not "0" cannot
            // be changed and is rolled back. New rows skip this check.
            if (GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
            {
                if (nRow.RowState != DataRowState.Added && nRow["midx_cnt"].ToString() != "0")
                {
                    MessageBox.Show("수출발주건으로 자동 입력된 자료는 수정이 불가합니다.", "확인");
                    RowRejectChanges(nRow, _iIndex);
                    return;
                }
            }

            int listIndex = _iIndex;

            // Added rows are inserted, possibly many when the search returned several products.
            // Any other state updates the single existing line.
            if (nRow.RowState == DataRowState.Added)
            {
                // Details need a master record. When none exists and creating one fails, the new
                // row is deleted and a fresh blank row is added in its place.
                if (MasterIndex == -1 && !InsertMaster())
                {
                    nRow.Delete();
                    AddNewRow();
                    return;
                }

                MjWpfForms.ProgressDialog diag = null;

                int iInsRowCnt = 0;
                int iLoopCnt = 0;

                // A progress dialog appears only when more than one product was found. That is why
                // every later use of diag checks it for null.
                if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 1)
                {
                    diag = new MjWpfForms.ProgressDialog();
                    diag.Show(this.Owner, Properties.Resources.Str04074, m_prodFindedTable.Rows.Count);
                }

                // Each pass validates and inserts one detail row. It then prepares the next grid
                // row and fills it with the next found product. A failed validation, insert or
                // fill ends the loop, and rows already inserted stay saved.
                while (true)
                {
                    if (!m_dbDet.IsValidInput(SaveMode.ADDNEW, nRow))
                    {
                        if (m_dbDet.LastInvalidErrMessage != string.Empty)
                        {
                            MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                        }
                        else
                        {
                            MessageBox.Show(Properties.Resources.Str03985);
                        }

                        break;
                    }

                    if (!m_dbDet.InsertRow(nRow, m_dtRowMst))
                    {
                        break;
                    }

                    // 생산/배송 추가
                    if (GVar.ConfigDB.AddonOrdProdDelivery)
                    {
                        // With the production/delivery add-on, a companion record is written for
                        // the same detail. If that record fails validation, it is skipped and the
                        // loop goes on.
                        SaleOrderProdDelivTable dbProd = new SaleOrderProdDelivTable(GVar.Db, m_bizMode);

                        if (dbProd.IsValidInput(SaveMode.ADDNEW, nRow))
                        {
                            dbProd.InsertRow(nRow, m_dtRowMst);
                        }
                    }

                    RefreshRowStock(nRow);

                    iInsRowCnt++;

                    // After the last table row a blank row is appended. Otherwise a blank row is
                    // inserted right after the saved one, but only while products remain. Example:
                    // three products found at row 2 of a 10-row table get blank rows inserted at 3
                    // and 4, and no blank row follows the third product.
                    if (listIndex == m_dtTableDet.Rows.Count - 1)
                    {
                        AddNewRow();
                    }
                    else
                    {
                        if (iLoopCnt < m_prodFindedTable.Rows.Count - 1)
                        {
                            AddNewRow(listIndex + 1);
                        }
                    }

                    iLoopCnt++;

                    // The loop ends once every found product has been handled.
                    if (m_prodFindedTable == null || iLoopCnt >= m_prodFindedTable.Rows.Count)
                    {
                        break;
                    }

                    listIndex++;
                    nRow = m_dtTableDet.Rows[listIndex];

                    // The next product goes into the row that was just inserted. If that fails,
                    // the loop stops with the products before it already saved.
                    if (!InputProduct(listIndex, m_prodFindedTable.Rows[iLoopCnt]))
                    {
                        break;
                    }

                    if (diag != null)
                    {
                        diag.Increase();
                    }
                }

                if (diag != null)
                {
                    diag.Close();
                }

                // If more than one row was inserted and the config value is "True", focus is
                // flagged to move to the new row. In every other case the stock display is
                // refreshed.
                if (iInsRowCnt > 1 && m_cfgForm.GetValue("발주서_다중등록후새줄포커스", "False") == "True")
                {
                    m_bMoveLastRow = true;
                }
                else
                {
                    DisplayStock();
                }

                // Sums are recalculated only when at least one row was really inserted.
                if (iInsRowCnt > 0)
                {
                    AddSumGridSale();
                }
            }
            else
            {
                // An Unchanged row that still holds a Proposed version is in an open edit. EndEdit
                // applies the proposed values before UpdateDetail saves them.
                if (nRow.RowState == DataRowState.Unchanged && nRow.HasVersion(DataRowVersion.Proposed))
                {
                    nRow.EndEdit();
                }

                int pcode = Convert.ToInt32(nRow["pcode"]);
                int ccode = fbCustomer.GetCodeToInt();

                // If saving the changed product name fails, the row goes back to its values from
                // before the edit.
                if (!UpdateDetail(nRow, "pname", listIndex))
                {
                    nRow.RejectChanges();
                    return;
                }
            }

            // Every detail change that reaches this point stamps the existing master with
            // "data_updated". A master marked as new through m_isNewMaster is skipped.
            if (!m_isNewMaster)
            {
                UpdateMaster("data_updated");
            }
        }

        #region 로젠 택배발송 및 송장출력 버튼 클릭 이벤트 - btnEdi_ilogen_Click, btnPrint_ilogen_Click

        /// <summary>
        /// 송장출력 버튼 클릭 이벤트 - 로젠택배EDI연동
        /// </summary>
        private void btnEdi_ilogen_Click(object sender, RoutedEventArgs e)
        {
            // A saved master and more than one detail row are needed. A single row counts as no
            // entered lines.
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1)
            {
                MjLib.MsgBox.ShowInformation("수주자료를 먼저 등록하여 주십시오.", "");
                return;
            }

            Edi_Ilogen_Print();
        }

        /// <summary>
        /// 송장출력 버튼 클릭 이벤트 - 로젠택배EDI연동
        /// </summary>
        private void Edi_Ilogen_Print()
        {
            DataTable dtTable = null;

            string sTrackingNumber = string.Empty;
            string sTakeDate = string.Empty;
            string sTakeDateEx = string.Empty;
            string sErrorTxt = string.Empty;

            sTrackingNumber = txtTrackingNumber.Text;

            // The stored receipt date is compared with today's date. This decides below whether
            // the daily receipt counter goes on or starts again.
            sTakeDate = GVar.ConfigDB.GetValue("송장접수일자", string.Empty);
            sTakeDateEx = DateTime.Now.ToString("yyyy-MM-dd");

            int iOldTakeSN;
            // The wait dialog closes right after the transfer call returns, before any message box
            // appears.
            MjWpfForms.WaitDialog diag = new MjWpfForms.WaitDialog(Owner, "송장출력자료 생성중...");
            bool bSuccess;
            {
                sErrorTxt = string.Empty;
                // Builds the invoice data for this order. On failure sErrorTxt holds the message
                // shown in the final else branch.
                bSuccess = ModGodo5.ilogen_DeliveryTrans_Ord(MasterIndex, out dtTable, out sErrorTxt);
            }

            diag.Close();
            if (bSuccess)
            {
                if (dtTable != null)
                {
                    // Only the first row of the returned table is used.
                    DataRow nRow = dtTable.Rows[0];

                    // The invoice number comes from the tracking-number box. If that is empty,
                    // ModIlogen.GetSlipNo is asked first with true and then with false. If all
                    // three are empty, the method stops before any counter changes.
                    nRow["invoice"] = sTrackingNumber;

                    if (nRow["invoice"].ToString() == "")
                    {
                        nRow["invoice"] = ModIlogen.GetSlipNo(true);
                    }

                    if (nRow["invoice"].ToString() == "")
                    {
                        nRow["invoice"] = ModIlogen.GetSlipNo(false);
                    }

                    if (nRow["invoice"].ToString() == "")
                    {
                        MessageBox.Show("로젠택배사로 부터 송장번호를 부여받지 못하였습니다\n\n확인 후 다시 시도하여 주십시오.", "확인");
                        return;
                    }

                    #region  송장접수번호 부여

                    // Receipt numbers restart each day. On the same date the stored counter plus
                    // one is used, so a stored 5 gives 6. On a new date, today is saved, the
                    // counter is reset to "0" and 1 is used. The counter is stored only after a
                    // successful send, so a failed send reuses the same number on the next try.
                    if (sTakeDate == sTakeDateEx)
                    {
                        iOldTakeSN = Convert.ToInt32(GVar.ConfigDB.GetValue("송장NO", "0"));
                        iOldTakeSN += 1;
                    }
                    else
                    {
                        GVar.ConfigDB.SetValue("송장접수일자", sTakeDateEx);
                        GVar.ConfigDB.SetValue("송장NO", "0");
                        iOldTakeSN = 1;
                    }

                    nRow["takesn"] = iOldTakeSN;
                    nRow.AcceptChanges();

                    #endregion

                    sErrorTxt = string.Empty;
                    if (ModIlogen.W_PHP_Tx_Order_Save(nRow, out sErrorTxt))
                    {
                        GVar.ConfigDB.SetValue("송장NO", nRow["takesn"].ToString());

                        // useyn 2 marks the row as sent. The print button selects only invoice
                        // rows with useyn = 2.
                        nRow["useyn"] = 2;
                        nRow.AcceptChanges();

                        Edi_Ilogen_After(nRow);
                    }
                    else
                    {
                        MessageBox.Show(sErrorTxt, "확인");
                    }
                }
                else
                {
                    MessageBox.Show("송장출력정보가 생성되지 않았습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                }
            }
            else
            {
                MessageBox.Show(sErrorTxt, "확인");
            }
        }

        /// <summary>
        /// 송장출력 버튼 클릭 이벤트 - 로젠택배EDI연동 - 후처리 부여된 번호 설정 업데이트
        /// </summary>
        private void Edi_Ilogen_After(DataRow _nRow)
        {
            IlogenInvoiceTable dbIlogen = new IlogenInvoiceTable(GVar.Db);

            // The invoice row is inserted or updated, keyed by invoice number, with single quotes
            // doubled in the filter. It is inserted when no row has this invoice and updated
            // otherwise.
            if (GVar.Db.GetRowCount("ilogen_invoice", "invoice = '" + _nRow["invoice"].ToString().Replace("'", "''") + "'") == 0)
            {
                dbIlogen.InsertRow(_nRow);
            }
            else
            {
                dbIlogen.UpdateRow(_nRow);
            }

            // The tracking number is filled and saved to the master's tracking_number column only
            // when the box is empty. A number the user typed in is never replaced.
            if (txtTrackingNumber.Text == "")
            {
                txtTrackingNumber.Text = _nRow["invoice"].ToString();
                txtTrackingNumber.IsModified = true;
                UpdateMasterCommonTextBox(this.txtTrackingNumber, "tracking_number");
            }
        }

        /// <summary>
        /// 송장출력 버튼 클릭 이벤트
        /// </summary>
        private void btnPrint_ilogen_Click(object sender, RoutedEventArgs e)
        {
            string sInvoice = string.Empty;
            string sSQL = string.Empty;

            DataTable dtTable = null;
            bool bPrintChk = true;

            sInvoice = txtTrackingNumber.Text;

            // Printing needs an invoice number in the tracking-number box.
            if (sInvoice == "")
            {
                MessageBox.Show("송장번호가 등록되지 않았습니다.", "확인");
                return;
            }

            // Reads the sender, receiver, goods and branch fields the invoice layout needs. An
            // extra print-name column is added when AddonAllalor is on.
            sSQL = "SELECT";
            sSQL += " a.invoice,";
            sSQL += " a.sndCustNm, a.sndTelNo, a.sndHandNo, a.sndZipCd, a.sndZipSeq, a.sndCustAddr1, a.sndCustAddr2,";
            sSQL += " a.rcvCustNm, a.rcvTelNo, a.rcvHandNo, a.rcvZipCd, a.rcvZipSeq, a.rcvCustAddr1, a.rcvCustAddr2,";
            sSQL += " a.goodsNm, a.a1, a.a2, a.a3, a.a4, a.a5, a.a6, a.a7, a.freightcode, a.takeDt, a.remarks,";
            sSQL += " a.rcvCustNm_Real, a.rcvTelNo_Real, a.rcvHandNo_Real, a.goodscnt, a.takesn, a.salesnm, a.bran_cd, a.bran_nm, a.sales_cd, a.sales_nm";

            if (GVar.ConfigDB.AddonAllalor)
            {
                sSQL += ", a.printname_allalor";
            }

            sSQL += " FROM ilogen_invoice AS a ";
            sSQL += " WHERE ";
            sSQL += " a.invoice = '" + sInvoice.Replace("'", "''") + "'";
            sSQL += " AND a.useyn = 2";
            sSQL += " ORDER BY a.takesn";

            dtTable = GVar.Db.GetDataTable(sSQL);

            // Printing goes on only when exactly one sent row matches. A null table, no match or
            // several matches all show the same message.
            if (dtTable == null)
            {
                bPrintChk = false;
            }
            else if (dtTable.Rows.Count == 1)
            {
                bPrintChk = true;
            }
            else
            {
                bPrintChk = false;
            }

            if (!bPrintChk)
            {
                MessageBox.Show("해당송장번호는 [로젠택배 송장번호]가 아니거나\n[로젠택배EDI연동]이 되지않은 송장번호입니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                return;
            }

            InvoicePrintInit(dtTable);
        }

        private void InvoicePrintInit(DataTable _dtTable)
        {
            string sDefPrinterName = string.Empty;
            PrintPreviewWindow PPWindow = new PrintPreviewWindow(true);
            PPWindow.Owner = this.Owner;

            // The system default printer is looked up only when GMod.DrivePrintYn returns true,
            // otherwise it stays empty. A non-empty Printer_Invoice setting always wins over it.
            if (GMod.DrivePrintYn() == true)
            {
                sDefPrinterName = new System.Printing.LocalPrintServer().DefaultPrintQueue.FullName;
            }

            if (Properties.Settings.Default.Printer_Invoice == "")
            {
                PPWindow.m_PrintName = sDefPrinterName;
            }
            else
            {
                PPWindow.m_PrintName = Properties.Settings.Default.Printer_Invoice;
            }

            PPWindow.m_bPreviewSkip = false;

            PPWindow.m_bAllalorInvoicePrintYn = true;

            // The wait cursor shows while the preview window is filled and is reset before the
            // modal preview opens.
            this.Cursor = Cursors.Wait;

            ModGodo5.IlogenInvoicePrint(PPWindow, _dtTable);

            this.Cursor = Cursors.Arrow;

            PPWindow.ShowDialog();
        }

        #endregion

        private void UpdateMasterOrdStates_AllaLor(bool _bSaveYn = false)
        {
            // With _bSaveYn set and a saved master, ordstate is set to 2 through ChangedAssign and
            // only that column is saved.
            if (_bSaveYn && MasterIndex != -1)
            {
                DbObject.TableBase.ChangedAssign(m_dtRowMst, "ordstate", 2);
                this.UpdateMaster("ordstate");
            }

            // 발주금액과 주문금액이 상이할 경우 주문서 수정 후 출력 시 오류 발생
            // Form 다시 불러(사유, 변경금액 표시)
            if (MasterIndex != -1)
            {
                // Whenever a master exists, the whole document is reloaded so the screen shows
                // what the database now holds.
                RefreshDataTable(MasterIndex, false);
            }
        }

        #region 일괄처리 버튼 클릭 이벤트 - btnExportToMakeRequestAll_Click, btnExportToMakePlanAll_Click

        /// <summary>
        /// 생산요청등록 일괄처리 버튼 클릭 이벤트
        /// </summary>
        private void btnExportToMakeRequestAll_Click(object sender, RoutedEventArgs e)
        {
            // The user needs permission for the production-request screen. After that, the export
            // requires sale mode and a saved order with lines.
            if (!GVar.Auth.CheckAuth(nameof(MakeRequestManageUC), AuthorityType.VIEW_OR_USE, false, true, true))
                return;

            if (m_bizMode != BizMode.SALE)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str08149);
                return;
            }

            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str08150);
                return;
            }

            if (MasterIndex != -1)
            {
                string sMIdx = string.Empty;

                // The export runs only once per order. An existing request master with input_mode
                // 0 for this order is offered for opening, and the method returns whatever the
                // answer. An empty result counts as none.
                sMIdx = GVar.Db.ExecuteScalar("SELECT a.midx FROM makerequest_m AS a WHERE a.input_mode = 0 and a.ord_code = " + MasterIndex.ToString(), false);

                if (sMIdx != string.Empty)
                {
                    if (MessageBox.Show(Properties.Resources.Str08151, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        MdiChildCommon child = new MakeRequestManageUC(int.Parse(sMIdx));
                        // MdiChildShow can return a window that is already open instead of the new
                        // one. That window is then reloaded with the found midx.
                        MdiChildCommon retMdi = ((MainWindow)Application.Current.MainWindow).MdiChildShow(child);
                        if (retMdi != null && retMdi != child)
                        {
                            ((MakeRequestManageUC)retMdi).RefreshDataTable(int.Parse(sMIdx));
                        }
                    }

                    return;
                }
            }

            ExportToMakeRequestAll();
        }

        /// <summary>
        /// 생산요청등록 일괄처리 버튼의 남은수량 존재하는 row들 추출 로직
        /// </summary>
        private void ExportToMakeRequestAll()
        {
            string sMessRtn = string.Empty;

            DataRow[] dataRows;
            // The last grid row is deselected and empty rows are unselected, so only filled lines
            // are exported. If nothing stays selected, the export stops.
            int rowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);
            dataGrid1.UnselectItem(rowHandle);
            m_dbDet.UnSelectEmptyRows(m_dtTableDet, dataGrid1);

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str06712);
                return;
            }

            // 남은수량이 0 이하인지 검사
            foreach (DataRowView selectedRow in dataGrid1.SelectedItems)
            {
                // One selected line with a remaining quantity of zero or less stops the whole
                // export. Focus moves to that line before the message shows, and nothing has been
                // written yet.
                if ((double)selectedRow["remainder_qty"] <= 0d)
                {
                    int iListIndex = m_dtTableDet.Rows.IndexOf(selectedRow.Row);
                    tableView1.FocusedRowHandle = dataGrid1.GetRowHandleByListIndex(iListIndex);
                    MjLib.MsgBox.ShowInformation(Properties.Resources.Str06778);
                    return;
                }
            }

            {
                dataRows = dataGrid1.SelectedItems.Cast<DataRowView>().Select(dr => dr.Row).ToArray();

                SaleOrdToMakeRequestDialog dlg = new SaleOrdToMakeRequestDialog(m_dtRowMst);
                dlg.Owner = this.Owner;
                DateTime requestDate = DateTime.Now;
                bool result = false;

                // Only an explicit OK goes on. The dialog gives the request date and whether to
                // open the new request when it is done.
                bool? dialogResult = dlg.ShowDialog();
                if (dialogResult != true)
                {
                    return;
                }

                requestDate = dlg.ResultDate;
                result = dlg.ResultJumpToMake;

                // (1) 일괄로 Master를 생성한다.
                int iMasterMidx = -1;
                int iNewSeq = -1;

                DataRow dtRowMst = null;

                // 그리드 자동 저장 방지 플래그
                bool bPreventAutoSave = true;

                // The master is created first because every detail needs its midx. A result of -1
                // ends the export with nothing inserted.
                DbObject.TableBase dbMaster = new DbObject.MakeRequestMstTable(GVar.Db);
                DataTable dtTableMst = null;

                dtTableMst = GVar.Db.GetEmptyDataTable(dbMaster.TableName);
                dtRowMst = dbMaster.GetNewRow(dtTableMst);
                iMasterMidx = this.ExportToMakeRequestMaster(dbMaster, dtRowMst, requestDate);

                if (iMasterMidx == -1)
                {
                    return;
                }

                // (2) 일괄로 Detail을 생성한다.
                TableBase dbDetail = null;
                DataTable dtTableDet = null;
                MjWpfForms.ProgressDialog diag = null;

                int iMasterCnt = 0;

                // Detail sequence numbers are the loop index plus iNewDetailSeq. With the starting
                // value 1, three selected lines get seq 1, 2 and 3 in selection order.
                int iNewDetailSeq = 1;

                dbDetail = new DbObject.MakeRequestDetTable(GVar.Db);
                dtTableDet = GVar.Db.GetEmptyDataTable(dbDetail.TableName);

                if (!bPreventAutoSave)
                {
                    sMessRtn = string.Format("midx = {0}", iMasterMidx);
                    iNewDetailSeq = GVar.Db.GetNextSeq(dbDetail.TableName, "seq", sMessRtn);
                }

                diag = new MjWpfForms.ProgressDialog();
                diag.Show(this.Owner, Properties.Resources.Str08152, dataRows.Length);

                for (int i = 0; i < dataRows.Length; i++)
                {
                    // Each line asks for its remaining quantity, not its ordered quantity.
                    double outQty = (double)dataRows[i]["remainder_qty"];
                    iMasterCnt = i;
                    iNewSeq = iMasterCnt + iNewDetailSeq;

                    DataRow dtRowMakeDet = dbDetail.GetNewRow(dtTableDet);
                    // A failing detail closes the progress dialog and stops. The master and the
                    // details before it stay inserted.
                    if (!ExportToMakeRequestDetail(iNewSeq, dataRows[i], dtRowMakeDet, dtRowMst, dbDetail, outQty))
                    {
                        diag.Close();
                        return;
                    }

                    diag.Increase();
                }

                diag.Close();
                MjWpfForms.FloatMsg.Show(Properties.Resources.Str04060, this, false, 1000);

                // The new request opens only when the user chose this in the dialog.
                if (result)
                {
                    MdiChildCommon child = new MakeRequestManageUC(iMasterMidx);
                    MdiChildCommon retMdi = ((MainWindow)Application.Current.MainWindow).MdiChildShow(child);
                    if (retMdi != null && retMdi != child)
                    {
                        ((MakeRequestManageUC)retMdi).RefreshDataTable(iMasterMidx);
                    }
                }
            }
        }

        /// <summary>
        /// 마스터 추가 - 메이크 리퀘스트 (생산요청등록) master 동기화 작업
        /// </summary>
        /// <param name="_dbMst">디비 객체</param>
        /// <param name="_dtRowMst">master dataRow</param>
        /// <returns>midx</returns>
        private int ExportToMakeRequestMaster(DbObject.TableBase _dbMst, DataRow _dtRowMst, DateTime _reqDate)
        {
            // ord_code links the request to this order, and input_mode 0 matches the lookup in the
            // button handler. That lookup is what catches a second export of the same order.
            _dtRowMst["ord_code"] = this.MasterIndex;
            _dtRowMst["reqdate"] = _reqDate;
            _dtRowMst["charge_code"] = GVar.LoginUser.UserCode;
            _dtRowMst["input_mode"] = 0;
            _dtRowMst["makemode"] = 0;
            _dtRowMst["ccode"] = fbCustomer.GetCodeToInt();
            _dtRowMst["ocode"] = this.m_dtRowMst["ocode"];
            _dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;

            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(_dbMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }

                return -1;
            }

            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return -1;
            }

            // The new midx is read back from the row after the insert and becomes the key for
            // every detail.
            return Convert.ToInt32(_dtRowMst["midx"]);
        }

        /// <summary>
        /// 사출생산요청등록 - 상세  data설정
        /// </summary>        
        private bool ExportToMakeRequestDetail(int _makeSeq, DataRow _dtRowSourceDet, DataRow _dtRowMakeDet, DataRow _dtRowMakeMst, DbObject.TableBase _dbMakeDet, double _outQty)
        {
            // 기본 설정
            string[] strColumns = new string[] { "pcode", "pname", "pnorm", "remarks" };
            // The product code, name, spec and remarks are copied as they stand from the order
            // line.
            for (int i = 0; i < strColumns.Length; i++)
            {
                _dtRowMakeDet[strColumns[i]] = _dtRowSourceDet[strColumns[i]];
            }

            // The detail takes the new master's midx, so it belongs to the request created in this
            // run.
            _dtRowMakeDet["midx"] = _dtRowMakeMst["midx"];
            _dtRowMakeDet["seq"] = _makeSeq;
            _dtRowMakeDet["qty"] = _outQty;
            _dtRowMakeDet["input_type"] = DataInputPath.ORDER_EXPORT;

            _dtRowMakeDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMakeDet["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbMakeDet.IsValidInput(SaveMode.ADDNEW, _dtRowMakeDet))
            {
                if (_dbMakeDet.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(_dbMakeDet.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }

                return false;
            }

            if (!_dbMakeDet.InsertRow(_dtRowMakeDet, _dtRowMakeMst, true))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 생산계획등록 일괄처리 버튼 클릭 이벤트
        /// </summary>
        private void btnExportToMakePlanAll_Click(object sender, RoutedEventArgs e)
        {
            // Runs the same checks as the request export, but for the plan screen. It looks for an
            // existing request master with input_mode 1 and offers to open a plan window instead.
            if (!GVar.Auth.CheckAuth(nameof(MakePlanManageUC), AuthorityType.VIEW_OR_USE, false, true, true))
                return;

            if (m_bizMode != BizMode.SALE)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str08149);
                return;
            }

            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str08150);
                return;
            }

            if (MasterIndex != -1)
            {
                string sMIdx = string.Empty;

                sMIdx = GVar.Db.ExecuteScalar("SELECT a.midx FROM makerequest_m AS a WHERE a.input_mode = 1 and a.ord_code = " + MasterIndex.ToString(), false);

                if (sMIdx != string.Empty)
                {
                    if (MessageBox.Show(Properties.Resources.Str08151, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        MdiChildCommon child = new MakePlanManageUC(int.Parse(sMIdx));
                        MdiChildCommon retMdi = ((MainWindow)Application.Current.MainWindow).MdiChildShow(child);
                        if (retMdi != null && retMdi != child)
                        {
                            ((MakePlanManageUC)retMdi).RefreshDataTable(int.Parse(sMIdx));
                        }
                    }

                    return;
                }
            }

            // With no earlier plan for this order, the work passes to ExportToMakePlanAll.
            ExportToMakePlanAll();
        }

        #endregion
    }
}
