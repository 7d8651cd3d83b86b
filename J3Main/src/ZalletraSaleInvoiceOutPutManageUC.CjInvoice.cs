/*
 * Registers, prints, tracks and cancels courier invoices for box-space sale headers, using two
 * courier paths named Cj and Kdexp. Edi_Kdexp_Print builds invoice rows through a Kdexp module,
 * checks each receiver, registers it, saves it through Edi_Kdexp_After and collects the quoted
 * invoice numbers of successful rows in m_sPrintinvoice. CjInvoicePrint reads m_sPrintinvoice as a
 * ready-made SQL IN list, loads invoice headers and product lines, and hands them to
 * CjInvoicePrintInit, which previews, prints and stamps the print time. The courier key tables
 * m_dtTable_CjKey and m_dtTable_KdexpKey are loaded on first use and kept in fields. The grid's
 * backing table m_dtTable is edited in place so that the screen matches each database update.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;

using J3Main.BaseClasses;
using J3Main.Modules;


using MjLib;
using MjWpfControls;


using J3Main.DbObject;
using DevExpress.Xpf.Grid;




namespace J3Main
{
    public partial class ZalletraSaleInvoiceOutPutManageUC : MdiChildCommon
    {
        /// <summary>
        /// Doubles backslashes, then single quotes, so a value can sit inside a quoted SQL literal.
        /// For example, O'Ne\il becomes O''Ne\\il. A null value gives an empty string.
        /// </summary>
        private static string EscapeSqlText(string _sValue)
        {
            if (_sValue == null)
            {
                return string.Empty;
            }

            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        #region CJ대한통헹 관련

        /// <summary>
        /// m_sPrintinvoice must already be a comma-separated list of quoted invoice numbers, such
        /// as 'A1', 'B2', because it is pasted straight into three IN clauses. An empty list
        /// returns at once. Passing true skips the preview and shows a wait dialog around the print
        /// instead.
        /// </summary>
        private void CjInvoicePrint(bool _bPrevievSkipYn = false)
        {
            DataTable dtTable, dtTable_Prod;

            string sSql = string.Empty;

            if (m_sPrintinvoice == string.Empty)
            {
                return;
            }

           sSql = "SELECT";
           sSql += " a.cust_id, a.invc_no, a.takeDt,";
           // These are fixed text columns rather than real counts, so every row carries the same
           // labels for the report layout.
           sSql += " '출력매수' AS printcnt, '재출력매수' AS reprintcnt,";
           sSql += " a.p_clsfcd, a.p_subclsfcd,";
           sSql += " a.rcvCustNm, a.rcvTelNo, a.rcvHandNo,";
           sSql += " a.rcvZipCd, a.rcvZipSeq, a.rcvCustAddr1, a.rcvCustAddr2,";
           sSql += " a.p_clsfaddr, a.sndCustNm, a.sndTelNo, a.sndHandNo,";
           // Box type code and box quantity are joined with one space into a single display
           // column.
           sSql += " CONCAT(a.boxtypecd,' ', a.boxqty) AS box, ";
           sSql += " a.shipcharge, a.freightcode,";
           sSql += " a.sndZipCd, a.sndZipSeq, a.sndCustAddr1, a.sndCustAddr2,";
           sSql += " a.goodsNm, a.p_clsfaddr, a.remarks,";
           sSql += " a.p_clldlcbranshortnm, a.p_clldlvempnm, a.p_clldlvempnicknm,";
           sSql += " a.p_rspsdiv, a.p_p2pcd";
           sSql += " FROM cj_invoice AS a";
           sSql += " WHERE ";
           sSql += " a.invc_no IN (" + this.m_sPrintinvoice + ")";
           sSql += " ORDER BY a.invc_no";

            dtTable = GVar.Db.GetDataTable(sSql, true, false);

            if (dtTable != null && dtTable.Rows.Count > 0)
            {
                // The default of 1 gives one page to any invoice that the page-count query below
                // does not return.
                DataColumn dcolCount = new DataColumn("c_count", typeof(Double));
                dcolCount.DefaultValue = 1;
                dtTable.Columns.Add(dcolCount);

                sSql = "SELECT";
                sSql += " a.invoiceno_det_moto,";
                // This is a ceiling of the line count divided by 8. For example, 17 grouped lines
                // give FLOOR(2.125) = 2, plus 1 for the remainder, so 3. Exactly 16 lines give 2 +
                // 0 = 2.
                sSql += " FLOOR(COUNT(*) / 8) + CASE WHEN COUNT(*) MOD 8 > 0 THEN 1 ELSE 0 END AS cnt";
                sSql += " FROM(";

                sSql += " SELECT a.invoiceno_det_moto, b.seq_sale";
                sSql += " FROM zalletra_box_space_sale_m AS a";
                sSql += " INNER JOIN zalletra_box_space_sale_d AS b ON a.midx = b.midx";

                // With set components on, a set product joins one row per child, and grouping by
                // child_seq below makes each child count as its own line toward the page total.
                if (this.m_bPrintProdSetComponent)
                {
                    sSql += " LEFT JOIN product_set as ps ON b.pcode = ps.parent_pcode";
                }

                sSql += " WHERE";
                sSql += " a.invoiceno_det_moto IN (" + this.m_sPrintinvoice + ")";
                sSql += " GROUP BY a.invoiceno_det_moto, b.seq_sale";

                if (this.m_bPrintProdSetComponent)
                {
                    sSql += ", ps.child_seq";
                }

                sSql += " ) AS a"; 
                sSql += " GROUP BY a.invoiceno_det_moto;";

                dtTable_Prod = GVar.Db.GetDataTable(sSql, true, false);

                if (dtTable_Prod != null && dtTable_Prod.Rows.Count > 0)
                {
                    
                    foreach (DataRow drow in dtTable_Prod.Rows)
                    {
                        // The page count is written only when exactly one header row has this
                        // invoice number. AcceptChanges keeps the edit from showing as a pending
                        // change.
                        DataRow[] row = dtTable.Select(" invc_no = '" + drow["invoiceno_det_moto"].ToString() + "'");
                        if (row.Length == 1)
                        {
                            row[0]["c_count"] = double.Parse(drow["cnt"].ToString());
                            row[0].AcceptChanges();
                        }
                    }
                }

                DataTable dtProdTable = null;
                sSql = "SELECT";

                sSql += " b.midx,";

                // A MySQL session variable numbers the rows 1, 2, 3 and so on across all invoices.
                // It is reset to 0 by the init subquery in the FROM clause.
                sSql += " (@row_number:= @row_number + 1) AS seq,";

                if (this.m_bPrintProdSetComponent)
                {
                    // A product that has set rows turns into one output row per child, using the
                    // child's code, name and norm, with quantity multiplied by child_qty. Products
                    // without set rows keep their own values. Product code 1 always takes the name
                    // stored on the sale line.
                    sSql += " CASE WHEN ps.parent_pcode IS NOT NULL THEN psp.code2 ELSE p.code2 END AS pcode2,";
                    sSql += " CASE WHEN p.code = 1 THEN b.pname WHEN ps.parent_pcode IS NOT NULL THEN psp.name ELSE p.name END AS pname,";
                    sSql += " CASE WHEN ps.parent_pcode IS NOT NULL THEN psp.norm ELSE p.norm END AS pnorm,";
                    sSql += " CASE WHEN ps.parent_pcode IS NOT NULL THEN b.qty * ps.child_qty ELSE b.qty END AS qty,";
                }
                else
                {
                    sSql += " p.code2 AS pcode2,";
                    sSql += " CASE WHEN p.code = 1 THEN b.pname ELSE p.name END AS pname,";
                    sSql += " p.norm AS pnorm,";
                    sSql += " b.qty,";
                }

                sSql += " b.invoiceno_det_moto,";
                sSql += " a.remarks";

                // The loadplace column exists only with this add-on on. The inner subquery and its
                // extra joins below must be added under the same condition, or this column would
                // not resolve.
                if (GVar.ConfigDB.AddonZalletra563Yn)
                {
                    sSql += ", b.loadplace";
                }

                sSql += " FROM";

                // Declaring the variable reset inside FROM restarts the sequence on every run of
                // the query, without a separate statement.
                sSql += " (SELECT @row_number:= 0) AS init,";
                sSql += " sale_m AS a";
                sSql += " INNER JOIN(";

                // Sums quantities per box header, sale, invoice, product and sale-line name, so
                // repeated box detail lines for one product print as one line.
                sSql += " SELECT a.midx, a.midx_sale, a.invoiceno_det_moto, b.pcode, sd.pname, SUM(b.qty) AS qty";

                if (GVar.ConfigDB.AddonZalletra563Yn)
                {
                    sSql += ", pl.loadplace";
                }

                sSql += " FROM zalletra_box_space_sale_m AS a";
                sSql += " INNER JOIN zalletra_box_space_sale_d AS b ON a.midx = b.midx";
                sSql += " INNER JOIN sale_d as sd ON b.midx_sale = sd.midx AND b.seq_sale = sd.seq";

                if (GVar.ConfigDB.AddonZalletra563Yn)
                {
                    sSql += " INNER JOIN product_m AS p ON sd.pcode = p.code";
                    sSql += " INNER JOIN sale_m AS sm ON b.midx_sale = sm.midx";
                    sSql += " INNER JOIN product_d AS pd ON p.code = pd.pcode AND sm.ocode = pd.ocode";
                    // This is a left join, so a product with no load-place row still prints, with
                    // a null loadplace. Only scode 2 entries match.
                    sSql += " LEFT JOIN product_loadplace AS pl ON (pl.scode = 2 AND pd.pcode = pl.pcode AND sm.ocode = pl.ocode)";
                }

                sSql += " WHERE";
                sSql += " a.invoiceno_det_moto IN (" + this.m_sPrintinvoice + ")";
                sSql += " GROUP BY a.midx, a.midx_sale, a.invoiceno_det_moto, b.pcode, sd.pname";
                sSql += " ) AS b ON a.midx = b.midx_sale";

                sSql += " INNER JOIN product_m AS p ON b.pcode = p.code";

                if (this.m_bPrintProdSetComponent)
                {
                    sSql += " LEFT JOIN product_set AS ps ON p.code = ps.parent_pcode";
                    sSql += " LEFT JOIN product_m AS psp ON ps.child_pcode = psp.code";
                }

                if (GVar.ConfigDB.AddonZalletra563Yn)
                {
                    // Combo index 0 sorts by load place ascending, and any other index sorts
                    // descending. Without the add-on the query has no ORDER BY at all.
                    if (this.cmbOrderByLoadPlace.SelectedIndex == 0)
                    {
                        sSql += " ORDER BY b.loadplace";
                    }
                    else
                    {
                        sSql += " ORDER BY b.loadplace DESC";
                    }
                }

                dtProdTable = GVar.Db.GetDataTable(sSql, true, false);

                // The wait dialog exists only when the preview is skipped, and is closed after
                // CjInvoicePrintInit returns. That includes the case where the print dialog was
                // cancelled.
                MjWpfForms.WaitDialog waitForm = null;

                if (_bPrevievSkipYn)
                {
                    waitForm = new MjWpfForms.WaitDialog(System.Windows.Application.Current.MainWindow, "송장인쇄중...");
                }

                CjInvoicePrintInit(dtTable, dtProdTable, _bPrevievSkipYn);

                if (_bPrevievSkipYn)
                {
                    waitForm.Close();
                }
            }
        }

        /// <summary>
        /// Sets up a PrintPreviewWindow, lets ModCjDelivery.CjInvoicePrint lay out the pages from
        /// the header and product tables, then shows the window modally. Only an accepted dialog
        /// leads to print_datetime being stamped for every header row.
        /// </summary>
        private void CjInvoicePrintInit(DataTable _dtTable, DataTable _dtProdTable, bool _bPrevievSkipYn = false)
        {
            string defPrintName = string.Empty;

            PrintPreviewWindow pform1 = new PrintPreviewWindow(true);

            pform1.Owner = this.Owner;

            if (GMod.DrivePrintYn())
            {
                // The null-conditional gives an empty name when the machine has no default print
                // queue.
                defPrintName = new System.Printing.LocalPrintServer().DefaultPrintQueue?.FullName ?? string.Empty;
            }

            // A saved invoice printer always wins. The default queue is used only when that
            // setting is empty, and it is itself empty unless GMod.DrivePrintYn returned true.
            if (Properties.Settings.Default.Printer_Invoice == "")
            {
                pform1.m_PrintName = defPrintName;
            }
            else
            {
                pform1.m_PrintName = Properties.Settings.Default.Printer_Invoice;
            }

            pform1.m_bPreviewSkip = _bPrevievSkipYn;

            if (_bPrevievSkipYn)
            {
                // When skipping the preview, the window is minimized so that printing happens
                // without it being seen.
                pform1.WindowState = WindowState.Minimized;
            }

            pform1.m_bAllalorInvoicePrintYn = true;

            // The wait cursor covers only the report build. It is restored before the modal dialog
            // opens.
            this.Cursor = System.Windows.Input.Cursors.Wait;

            J3Main.BaseClasses.ModCjDelivery.CjInvoicePrint(pform1, _dtTable, _dtProdTable, false);

            this.Cursor = System.Windows.Input.Cursors.Arrow;

            // ShowDialog returns a nullable bool, so a false or null result both leave the print
            // times untouched.
            if (pform1.ShowDialog() != true)
            {
                return;
            }

            MjWpfForms.WaitDialog waitForm = null;

            if (_bPrevievSkipYn == false)
            {
                waitForm = new MjWpfForms.WaitDialog(System.Windows.Application.Current.MainWindow, "출력일시 업데이트중...");
            }

            // Each header row is stamped separately with its own cust_id and invc_no pair.
            foreach (DataRow nRow in _dtTable.Rows)
            {
                UpdateInvoPrint(nRow);
            }

            if (_bPrevievSkipYn == false)
            {
                waitForm.Close();
            }
        }

        /// <summary>
        /// Stamps the database server's NOW() on one cj_invoice row, matched by cust_id and
        /// invc_no. The silent call's row count is ignored, so a missing row goes unnoticed.
        /// </summary>
        private void UpdateInvoPrint(DataRow _nRow)
        {
            string sSql = string.Empty;
            sSql = "UPDATE cj_invoice AS a SET";
            sSql += " a.print_datetime = NOW()";
            sSql += " WHERE";
            sSql += " a.cust_id = '" + EscapeSqlText(_nRow["cust_id"].ToString()) + "'";
            sSql += " AND a.invc_no = '" + EscapeSqlText(_nRow["invc_no"].ToString()) + "'";

            GVar.Db.ExecuteNonQuerySilent(sSql);
        }

        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // BeginInvoke queues the tracking work to run after the click handler has returned, so
            // its dialogs open outside the editor's button event.
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick));
        }

        /// <summary>
        /// Tracks the focused row's invoice. sSql is reused here to hold the invoice number and not
        /// a query. Delivery type index 1 takes the Kdexp branch, which always returns once it has
        /// an invoice number. Any other index, or an empty number, falls through to the Cj block.
        /// </summary>
        private void CellButtonClick()
        {
            DataTable dtTable = null;

            string sSql = string.Empty;
            if (this.dataGrid1.View.FocusedRowHandle < 0)
            {
                return;
            }
            var View2 = this.dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle) as DataRowView;

            sSql = View2.Row["invoiceno_det_moto"].ToString();

            //경동택배 연동
            if (this.cmbDeliveryType.SelectedIndex == 1)
            {
                // With the Kdexp link version set to "0", tracking is refused before any key is
                // loaded.
                if (GVar.ConfigDB.GetValue("경동택배연동VER", "0") == "0")
                {
                    MessageBox.Show("경동택배는 [배송추적]이 지원되지 않습니다.", "확인");
                    return;
                }

                if (sSql != "")
                {
                    string sErrMsg2 = string.Empty;
                    string sErrMsg = string.Empty;

                    if (m_dtTable_KdexpKey == null)
                    {
                        // On a failed key load the field is set back to null, so the next click
                        // tries to load it again.
                        if (ModKdexpDeliveryNew.GetKdexpDeliveryKeySetting(out m_dtTable_KdexpKey, true) == false)
                        {
                            m_dtTable_KdexpKey = null;
                            return;
                        }
                    }

                    if (ModKdexpDeliveryNew.TransRegBook_Base_Express(m_dtTable_KdexpKey.Rows[0]["custkey"].ToString(), sSql, out sErrMsg2, out sErrMsg) == false)
                    {
                        MessageBox.Show(sErrMsg2, "확인");
                        
                        return;
                    }

                    // When the call succeeds and fills sErrMsg, that message is shown. Only a
                    // success with an empty message reaches the no-data message below.
                    if (sErrMsg != "")
                    {
                        MessageBox.Show(sErrMsg, "확인");
                        return;
                    }

                    MessageBox.Show("배송추적자료가 없습니다.", "확인");
                    return;
                }
            }

            //CJ대한통운 택배
            if (sSql != "")
            {
                // Loads the Cj key and day token once. Tracking stops if either is unavailable.
                if (CheckCjKeySetting() == false)
                {
                    return;
                }

                MjWpfForms.WaitDialog waitForm = new MjWpfForms.WaitDialog(System.Windows.Application.Current.MainWindow, "배송추척중..");

                // Uses the custid of the first key row. The wait dialog is closed on both the
                // failure path and the success path.
                if (ModCjDelivery.GetReqOneGdsTrc(m_dtTable_CjKey.Rows[0]["custid"].ToString(), sSql, out dtTable) == false)
                {
                    MessageBox.Show("배송추척자료를 가져오지 못하였습니다.", Properties.Resources.Str01055);
                    waitForm.Close();
                    return;
                }

                waitForm.Close();

                // The tracking dialog opens only for a non-null result that has at least one row.
                if (dtTable != null)
                {
                    if (dtTable.Rows.Count > 0)
                    {
                        CjReqTrcDialog form = new CjReqTrcDialog(DeliveryCompany.CJ);
                        form.m_dtTable = dtTable;
                        form.Owner = this.Owner;
                        form.ShowDialog();
                    }
                }
            }
        }

        #endregion

        #region  초기설정 및 기본설정들

        /// <summary>
        /// Loads the Cj key table only while the field is null, so the token request runs only on
        /// that first load. A failed key load or a failed token request sets the field back to
        /// null, so the next call retries. The checks for a null table or zero rows return false
        /// without clearing the field.
        /// </summary>
        private bool CheckCjKeySetting()
        {
            if (m_dtTable_CjKey == null)
            {
                if (ModCjDelivery.GetCjDeliveryKeySetting(out m_dtTable_CjKey, true, -1) == false)
                {
                    m_dtTable_CjKey = null;
                    return false;
                }

                if (m_dtTable_CjKey == null)
                {
                    return false;
                }

                if (m_dtTable_CjKey.Rows.Count == 0)
                {
                    return false;
                }

                //최초 진행시 Tocken을 가져온다.
                if (ModCjDelivery.SetCj1DayTocken(m_dtTable_CjKey.Rows[0]["custid"].ToString(), m_dtTable_CjKey.Rows[0]["comp_sn"].ToString()) == false)
                {
                    MessageBox.Show("1Day 토큰값을 가져오지 못하였습니다.\n확인후 다시 시도 하여주십시오.", "확인");
                    m_dtTable_CjKey = null;
                    return false;
                }
            }

            return true;
        }

        private void cmbEdiType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An event with nothing removed, as when a first selection is made, is ignored. Only a
            // real change by the user saves the choice and queries again.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Saves the index under a form setting key, recolours the panel, then reruns the query
            // by simulating a click on the query button.
            m_cfgForm.SetValue("송장출력여부", cmbEdiType.SelectedIndex.ToString());
            SetEdiState();
            ControlsUtil.PerformClick(this.btnQuery);
        }

        private void cmbDeliveryType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Saves the courier choice the same way, then queries again so the grid shows that
            // courier's invoices.
            m_cfgForm.SetValue("택배사여부", this.cmbDeliveryType.SelectedIndex.ToString());

            //송장을 일단 는재조회 한다.
            ControlsUtil.PerformClick(this.btnQuery);
        }

        /// <summary>
        /// Index 0 gives the BOTH background, 1 gives SALE and 2 gives BUY. Any other index leaves
        /// the background as it was.
        /// </summary>
        private void SetEdiState()
        {
            if (cmbEdiType.SelectedIndex == 0)
            {
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BOTH, true);
            }
            else if (cmbEdiType.SelectedIndex == 1)
            {
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
            }
            else if (cmbEdiType.SelectedIndex == 2)
            {
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
            }
        }

        #endregion

        #region 송장취소

        private void ButtonEditSettings_DefaultButtonClick_Invoiceno(object sender, RoutedEventArgs e)
        {
            // Deferred with BeginInvoke for the same reason as the tracking button, so the cancel
            // dialogs run after the click event.
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick_Invoiceno));
        }

        private void CellButtonClick_Invoiceno()
        {
            // Delivery type index 0 cancels through the Cj path. Every other index uses the Kdexp
            // cancel.
            if (this.cmbDeliveryType.SelectedIndex == 0)
            {
                CjInvoiceno_Cancel();
            }
            else
            {
                kdexpInvoiceno_Cancel();
            }
        }

        /// <summary>
        /// Cancels the focused row's invoice. It asks for confirmation, clears invoiceno_det_moto
        /// and sets a cancel date on the matching header, then runs the shop sync and deletes the
        /// cj_invoice row. The last two steps run only if at least one header update changed a row.
        /// </summary>
        private void CjInvoiceno_Cancel()
        {
            int nCnt;
			
			string sSql = string.Empty;
            string sInvoiceno = string.Empty;

			bool bSuc = false;
			
			// One timestamp, taken before any update, is written both to the database and to the
			// in-memory rows, so the two always agree.
			string sTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			
			if (this.dataGrid1.View.FocusedRowHandle < 0)
			{
				return;
			}
			
			DataRow nRow;
			
			var View = this.dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle) as DataRowView;
			
			nRow = View.Row;
			sInvoiceno = nRow["invoiceno_det_moto"].ToString();
			
			if (sInvoiceno == "")
			{
				return;
			}
			
			
			//설정된 EDI 연동여부가 있는지 확인후 정말 취소처리 하겠습니까를 확인한다.
			if (GetCjEdiScanYn(nRow) == false)
			{
				return;
			}
			
			// Matches the grid table on both the invoice number and the focused row's midx, so
			// only that header's rows are cancelled.
			DataRow[] dRows = m_dtTable.Select("invoiceno_det_moto = '" + sInvoiceno + "' AND midx = " + nRow["midx"].ToString());
			
			if (dRows.Length == 0)
			{
				return;
			}
			
			
			MjWpfForms.ProgressDialog fProgress = null;
			fProgress = new MjWpfForms.ProgressDialog();
			// The progress bar is sized to the number of matched rows and advances once per row,
			// whether or not its update succeeded.
			fProgress.Show(this.Owner, "[송장취소] 진행중...", dRows.Length);
			
			for (nCnt = 0; nCnt < dRows.Length; nCnt++)
			{
				sSql = "UPDATE zalletra_box_space_sale_m SET";
				sSql += " invoiceno_det_moto = ''";
				sSql += " , Invoice_cancel_date = '" + sTime + "'";
				sSql += " WHERE";
				sSql += " midx = " + dRows[nCnt]["midx"].ToString();

				// Local rows change only when the database reports an affected row, and
				// AcceptChanges keeps them from looking modified.
				if (GVar.Db.ExecuteNonQuerySilent(sSql) > 0)
                {
					bSuc = true;
					dRows[nCnt]["invoiceno_det_moto"] = "";
					dRows[nCnt]["Invoice_cancel_date"] = sTime;
					dRows[nCnt].AcceptChanges();
				}
				
				if (fProgress != null)
				{
					fProgress.Increase();
				}
			}
			
			if (fProgress != null)
			{
				fProgress.Close();
			}
			
			if (bSuc)
			{
				// Runs once, with the focused row's midx and the old invoice number. This is the
				// opposite argument pattern from the call made after registration in
				// Edi_Kdexp_After.
				ShopInvoiceSync(0, int.Parse(nRow["midx"].ToString()), sInvoiceno, 1);
				
				// Removing the cj_invoice row keeps the cancelled number out of later print
				// queries.
				sSql = "DELETE FROM cj_invoice WHERE invc_no = '" + EscapeSqlText(sInvoiceno) + "'";
				GVar.Db.ExecuteNonQuerySilent(sSql);
				
				MessageBox.Show("[송장취소] 처리가 완료되었습니다.", "확인");
			}
        }

        /// <summary>
        /// Counts cj_invoice rows for the invoice. A count of 0 gives a plain confirmation. Any
        /// other count gives a stronger warning that still lets the user go ahead. Answering No
        /// returns false, and every other case returns true.
        /// </summary>
        private bool GetCjEdiScanYn(DataRow _nRow)
        {
            bool bResult = true;

            string sSql = string.Empty;

            sSql = "SELECT COUNT(*) AS cnt FROM cj_invoice AS a WHERE a.invc_no = '" + EscapeSqlText(_nRow["invoiceno_det_moto"].ToString()) + "'";

            if (int.Parse(GVar.Db.ExecuteScalar(sSql, false)) == 0)
            {
                if (MsgBox.ShowYesNo("정말 선택한 송장내역을 취소처리 하시겠습니까?", "송장취소", false) == MessageBoxResult.No)
                {
                    return false;
                }
            }
            else
            {
                if (MsgBox.ShowYesNo("자체 출력하는 고객사인 경우 송장취소가 불가합니다.\n그래도 정말 송장내역을 취소처리 하시겠습니까?", "송장취소", false) == MessageBoxResult.No)
                {
                    return false;
                }
            }

            return bResult;
        }
        #endregion

        #region 경동택배

        /// <summary>
        /// Registers Kdexp invoices for the given rows and saves each success. It rebuilds
        /// m_sPrintinvoice from this run alone and reports the success count. When at least one row
        /// succeeds and auto-print is on, it prints straight away.
        /// </summary>
        private void Edi_Kdexp_Print(DataTable _dtTable, DataTable _dtOrderTable)
        {
            int i;

            DataTable dtTable = null;

            bool bTrans = false;

            string sErrMsg = string.Empty;

            m_dtTable_Kdexp_Base = null;
            // invc_no = -1 is meant to load an empty table with the kdexp_invoice schema.
            // Edi_Kdexp_After reuses it as a one-row buffer.
            m_dtTable_Kdexp_Base = GVar.Db.GetDataTable("SELECT * FROM kdexp_invoice WHERE invc_no = -1", true, false);

            m_dtTable_Err.Clear();
       
            MjWpfForms.WaitDialog waitForm = new MjWpfForms.WaitDialog(this.Owner, "송장출력자료 생성중...");

            DataTable dtCheckTable = GetKdexpInvoiceCheckTable(_dtTable);

            // The config value "0" selects the ModKdexpDelivery module, and any other value
            // selects ModKdexpDeliveryNew. The per-row loop below makes the same choice.
            if (GVar.ConfigDB.GetValue("경동택배연동VER", "0") == "0")
            {
                bTrans = ModKdexpDelivery.Kdexp_DeliveryTrans_Zalletra_Total(_dtTable, _dtOrderTable, this.m_dtTable_KdexpKey.Rows[0], out dtTable, true, dtCheckTable);
            }
            else
            {
                bTrans = ModKdexpDeliveryNew.Kdexp_DeliveryTrans_Zalletra_Total(_dtTable, _dtOrderTable, this.m_dtTable_KdexpKey.Rows[0], out dtTable, true, dtCheckTable);
            }

            waitForm.Close();

            if (bTrans)
            {
                if (dtTable != null)
                {
                    // The list is cleared first, so only invoices registered in this run print.
                    // For example, successes A and B give 'A', 'B'.
                    this.m_sPrintinvoice = string.Empty;

                    int nGridCnt = dtTable.Rows.Count;
                    int nDataCnt = 0;

                    MjWpfForms.ProgressDialog fProgress = new MjWpfForms.ProgressDialog();
                    fProgress.Show(this.Owner, "송장출력[EDI연동]중...", nGridCnt);

                    for (i = 0; i < dtTable.Rows.Count; i++)
                    {
                        DataRow nRow = dtTable.Rows[i];

                        sErrMsg = string.Empty;

                        #region 수화인 Data 유효성

                        // A row that fails the receiver checks goes to the error table and is
                        // never sent for registration.
                        if (Check_Kdexp_RcvrInfoYn(nRow, out sErrMsg) == false)
                        {
                            this.SetErrDataTable(nRow, sErrMsg);
                        }
                        #endregion

                        else if (GVar.ConfigDB.GetValue("경동택배연동VER", "0") == "0")
                        {
                            if (ModKdexpDelivery.TransRegBook_Base(m_dtTable_KdexpKey.Rows[0]["custkey"].ToString(), nRow, out sErrMsg))
                            {
                                if (this.m_sPrintinvoice == "")
                                {
                                    // Each number is escaped and quoted so that the list can be
                                    // pasted into CjInvoicePrint's IN clauses unchanged.
                                    this.m_sPrintinvoice = "'" + EscapeSqlText(nRow["INVC_NO"].ToString()) + "'";
                                }
                                else
                                {
                                    this.m_sPrintinvoice = this.m_sPrintinvoice + ", '" + EscapeSqlText(nRow["INVC_NO"].ToString()) + "'";
                                }

                                // State 1 is set before Edi_Kdexp_After, which copies it into the
                                // saved kdexp_invoice row.
                                nRow["state"] = 1;
                                nRow.AcceptChanges();

                                Edi_Kdexp_After(nRow);

                                nDataCnt++;
                            }
                            else
                            {
                                SetErrDataTable(nRow, sErrMsg);
                            }
                        }
                        else
                        {
                            if (ModKdexpDeliveryNew.TransRegBook_Base(m_dtTable_KdexpKey.Rows[0]["custkey"].ToString(), nRow, out sErrMsg))
                            {
                                if (this.m_sPrintinvoice == "")
                                {
                                    this.m_sPrintinvoice = "'" + EscapeSqlText(nRow["INVC_NO"].ToString()) + "'";
                                }
                                else
                                {
                                    this.m_sPrintinvoice = this.m_sPrintinvoice + ", '" + EscapeSqlText(nRow["INVC_NO"].ToString()) + "'";
                                }

                                nRow["state"] = 1;
                                nRow.AcceptChanges();

                                Edi_Kdexp_After(nRow);

                                nDataCnt++;
                            }
                            else
                            {
                                SetErrDataTable(nRow, sErrMsg);
                            }
                        }



                        if (fProgress != null)
                        {
                            fProgress.Increase();
                        }
                    }

                    fProgress.Close();

                    // For example, with 5 targets and 4 successes the counts differ, so the error
                    // table is shown together with the summary. When all succeed, only a floating
                    // message appears and focus returns to the grid.
                    if (nGridCnt == nDataCnt)
                    {
                        MjWpfForms.FloatMsg.Show("※ 처리대상 " + nGridCnt.ToString() + "건 중 " + nDataCnt.ToString() + "건 성공", this, false);
                        this.dataGrid1.Focus();
                    }
                    else
                    {
                        this.ShowErrDataTable("※ 처리대상 " + nGridCnt.ToString() + "건 중 " + nDataCnt.ToString() + "건 성공");
                    }

                    // Printing runs only when something was registered in this run, so
                    // m_sPrintinvoice is never empty here.
                    if (nDataCnt > 0 && this.m_bAutoInvoicePrint == true)
                    {
                        kdexpInvoicePrint(true);
                    }
                }
            }
            else
            {
                MessageBox.Show("이미 송장을 출력한 자료이거나\n송장출력자료를 생성하지 못하였습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
            }
        }

        /// <summary>
        /// Checks receiver name, first phone, zip code and main address in that order, and returns
        /// the first empty field's message. The second phone and the detail address are allowed to
        /// be empty.
        /// </summary>
        private bool Check_Kdexp_RcvrInfoYn(DataRow _nRow, out string _sErrMsg)
        {
            _sErrMsg = string.Empty;

            if (_nRow["RECV_NM"].ToString() == "")
            {
                _sErrMsg = "수화인명은 필수입니다.";
                return false;
            }

            if (_nRow["RECV_TEL1"].ToString() == "")
            {
                _sErrMsg = "수화인 전화번호는 필수입니다. 전화번호여부 및 형식을 확인하시길 바랍니다.";
                return false;
            }

            if (_nRow["RECV_ZIPCODE"].ToString() == "")
            {
                _sErrMsg = "수화인 우편번호는 필수입니다.";
                return false;
            }

            if (_nRow["RECV_ADDR1"].ToString() == "")
            {
                _sErrMsg = "수화인 기본주소는 필수입니다.";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Saves one registered Kdexp row into kdexp_invoice, inserting it or overwriting it. It
        /// then writes the invoice number and receiver details to the box-space header whose midx
        /// equals the row's orderNo, and mirrors the change in the grid.
        /// </summary>
        private void Edi_Kdexp_After(DataRow _nRow)
        {
            string sSql = string.Empty;
            DataRow[] dRows;

            //송장전송의 DeliveryPayType은 선불이 집하지, 착불이 수하 타입임
            // 1 : 선불 택배, 2 : 착불 택배, 3 : 신용 택배
            int nInvoiceno_frt_dv_cd = 3;

            //1 : 극소, 2 : 소, 3 : 중, 4 : 대
            int nInvoiceno_box_type_cd = 2;

            int nShipBaseType = 0;

            string sInvoiceprinter = GVar.LoginUser.UserID;
            string sInvoiceDate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // The pay type text "현택" maps to 1 and "착택" maps to 2. Any other text keeps the
            // default of 3.
            if (_nRow["DeliveryPayType"].ToString() == "현택")
            {
                nInvoiceno_frt_dv_cd = 1;
            }
            else if (_nRow["DeliveryPayType"].ToString() == "착택")
            {
                nInvoiceno_frt_dv_cd = 2;
            }

            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                if (_nRow["ship_base_type"].ToString() != "")
                {
                    // ship_base_type is read only with the add-on on. An empty value, or the
                    // add-on being off, leaves it at 0.
                    nShipBaseType = int.Parse(_nRow["ship_base_type"].ToString());
                }
            }

            #region 송장출력부분

            //송장저장(kdexp_invoice)
            m_dtTable_Kdexp_Base.Clear();

            // Clearing the buffer first makes Rows[0] below always the row built here.
            DataRow nRow = m_dtTable_Kdexp_Base.NewRow();

            nRow["cust_key"] = _nRow["CUST_KEY"].ToString();
            nRow["invc_no"] = _nRow["INVC_NO"].ToString();
            nRow["takeDt"] = _nRow["takeDt"].ToString();

            nRow["br_str_code"] = _nRow["br_str_code"].ToString();
            nRow["br_str_nm"] = _nRow["br_str_nm"].ToString();
            nRow["br_str_tel"] = _nRow["br_str_tel"].ToString();

            nRow["br_end_code"] = _nRow["br_end_code"].ToString();
            nRow["br_end_nm"] = _nRow["br_end_nm"].ToString();
            nRow["br_end_tel"] = _nRow["br_end_tel"].ToString();

            // double.Parse throws on an empty or non-numeric fee, and that would abort the whole
            // save for this row.
            nRow["pd_dosun_pay"] = double.Parse(_nRow["pd_dosun_pay"].ToString());
            nRow["pd_bohum_pay"] = double.Parse(_nRow["pd_bohum_pay"].ToString());

            nRow["pd_dock1"] = _nRow["pd_dock1"].ToString();
            nRow["pd_dock2"] = _nRow["pd_dock2"].ToString();

            nRow["pd_terminal1"] = _nRow["pd_terminal1"].ToString();
            nRow["pd_terminal2"] = _nRow["pd_terminal2"].ToString();

            nRow["pd_temp"] = _nRow["pd_temp"].ToString();

            nRow["goodsNm"] = _nRow["PD_NM"].ToString();
            nRow["goodscnt"] = _nRow["PD_CNT"].ToString();

            nRow["shipcharge"] = double.Parse(_nRow["PD_DELI_PAY"].ToString());
            nRow["pd_island_pay"] = double.Parse(_nRow["PD_ISLAND_PAY"].ToString());

            // Only "현택" gets the first freight label. Every other pay type, including those mapped
            // to 3 above, gets the second.
            if (_nRow["DeliveryPayType"].ToString() == "현택")
            {
                nRow["freightcode"] = "선불택배";
            }
            else
            {
                nRow["freightcode"] = "착불택배";
            }

            nRow["boxtypecd"] = "";
            nRow["boxqty"] = 0;

            nRow["custuseno"] = "";

            nRow["remarks"] = _nRow["PD_MEMO"].ToString();

            nRow["sndCustNm"] = _nRow["SEND_NM"].ToString();
            nRow["sndTelNo"] = _nRow["SEND_TEL1"].ToString();
            nRow["sndHandNo"] = _nRow["SEND_TEL2"].ToString();
            nRow["sndZipCd"] = _nRow["SEND_ZIPCODE"].ToString();
            nRow["sndCustAddr1"] = _nRow["SEND_ADDR1"].ToString();
            nRow["sndCustAddr2"] = _nRow["SEND_ADDR2"].ToString();

            nRow["rcvCustNm"] = _nRow["RECV_NM"].ToString();
            nRow["rcvTelNo"] = _nRow["RECV_TEL1"].ToString();
            nRow["rcvHandNo"] = _nRow["RECV_TEL2"].ToString();
            nRow["rcvZipCd"] = _nRow["RECV_ZIPCODE"].ToString();
            nRow["rcvCustAddr1"] = _nRow["RECV_ADDR1"].ToString();
            nRow["rcvCustAddr2"] = _nRow["RECV_ADDR2"].ToString();

            nRow["state"] = _nRow["state"].ToString();
            nRow["outdelitotalpay"] = _nRow["outdelitotalpay"].ToString();
            nRow["departbranch"] = _nRow["departbranch"].ToString();

            m_dtTable_Kdexp_Base.Rows.Add(nRow);

            DataRow nRowInvoice = m_dtTable_Kdexp_Base.Rows[0];

            J3Main.DbObject.KdexpInvoiceTable table_Kdexp_Invoice = new J3Main.DbObject.KdexpInvoiceTable(GVar.Db);

            sSql = "cust_key = '" + EscapeSqlText(nRowInvoice["cust_key"].ToString()) + "' AND invc_no = '" + EscapeSqlText(nRowInvoice["invc_no"].ToString()) + "'";

            // Inserts when no row has this cust_key and invc_no, and updates otherwise, so
            // registering the same invoice again overwrites it.
            if (GVar.Db.GetRowCount("kdexp_invoice", sSql, false) == 0)
            {
                table_Kdexp_Invoice.InsertRow(nRowInvoice, true);
            }
            else
            {
                table_Kdexp_Invoice.UpdateRow(nRowInvoice, true);
            }
            #endregion

            sSql = string.Empty;

            // orderNo holds the header midx. Anything other than exactly one match skips the
            // header update, but the kdexp_invoice row is already saved by then.
            sSql = "midx = " + _nRow["orderNo"].ToString();
            dRows = m_dtTable.Select(sSql);

            if (dRows.Length != 1)
            {
                return;
            }

            sSql = "UPDATE zalletra_box_space_sale_m SET";
            sSql += " invoiceno_det_moto = '" + EscapeSqlText(_nRow["INVC_NO"].ToString()) + "'";

            // The box type code is always written as 2, and ship_base_type is written as 0 unless
            // the add-on supplied a value.
            sSql += " ,invoiceno_frt_dv_cd = " + nInvoiceno_frt_dv_cd.ToString();
            sSql += " ,invoiceno_box_type_cd = " + nInvoiceno_box_type_cd.ToString();
            sSql += " ,ship_base_type = " + nShipBaseType.ToString();

            sSql += " ,invoiceprinter = '" + EscapeSqlText(sInvoiceprinter) + "'";
            sSql += " ,invoiceprinter_date = '" + sInvoiceDate + "'";

            sSql += " ,consignee_name = '" + EscapeSqlText(_nRow["RECV_NM"].ToString()) + "'";
            sSql += " ,consignee_zipcode = '" + EscapeSqlText(_nRow["RECV_ZIPCODE"].ToString()) + "'";
            sSql += " ,consignee_addr_m = '" + EscapeSqlText(_nRow["RECV_ADDR1"].ToString()) + "'";
            sSql += " ,consignee_addr_d = '" + EscapeSqlText(_nRow["RECV_ADDR2"].ToString()) + "'";
            sSql += " ,consignee_telno = '" + EscapeSqlText(_nRow["RECV_TEL1"].ToString()) + "'";
            sSql += " ,consignee_hpno = '" + EscapeSqlText(_nRow["RECV_TEL2"].ToString()) + "'";

            sSql += " WHERE";
            sSql += " midx = " + dRows[0]["midx"].ToString();

            // Unlike the silent calls elsewhere, this uses ExecuteNonQuery. The grid row and the
            // shop sync are updated only when a row actually changed.
            if (GVar.Db.ExecuteNonQuery(sSql) > 0)
            {
                dRows[0]["invoiceno_det_moto"] = _nRow["INVC_NO"].ToString();
                dRows[0]["invoiceprinter"] = sInvoiceprinter;
                dRows[0]["invoiceprinter_date"] = sInvoiceDate;

                dRows[0].AcceptChanges();
                ShopInvoiceSync(1, int.Parse(dRows[0]["midx"].ToString()), _nRow["INVC_NO"].ToString(), 0);
            }
        }
        #endregion
    }
}
