/*
 * Cancels and prints the carrier invoice numbers attached to box-space sale records, and keeps the
 * order tables' tracking fields in step with them. Cancelling starts from the focused grid row.
 * kdexpInvoiceno_Cancel blocks inspected invoices through KdexpInspectionYn and gets confirmation,
 * plus a carrier-side cancel, from GetkdexpEdiScanYn. It then blanks the invoice in the database
 * and in m_dtTable, removes it from order tracking through ShopInvoiceSync and deletes the
 * kdexp_invoice row. Printing reads the invoice list in m_sPrintinvoice, builds a label table and
 * a packing-line table, and passes both to kdexpInvoicePrintInit, which previews and then stamps
 * print times. The config value read in several places picks ModKdexpDelivery ("0") or
 * ModKdexpDeliveryNew (anything else), and m_dtTable_KdexpKey caches the carrier key table between
 * calls.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Printing;
using DevExpress.Xpf.Grid;
using MjWpfForms;
using J3Main.BaseClasses;

namespace J3Main
{
    public partial class ZalletraSaleInvoiceOutPutManageUC : MdiChildCommon
    {
        #region 송장취소 / 함수명 : kdexpInvoiceno_Cancel
        /// <summary>
        /// Cancels the invoice on the focused row. It checks in order: a row is focused, the
        /// invoice is not empty, packing inspection is not done, and the user confirms (with a
        /// carrier cancel when one applies). Only then are the database rows cleared, the order
        /// tracking fields synced and the kdexp_invoice record deleted.
        /// </summary>
        private void kdexpInvoiceno_Cancel()
        {
            int i;
            string sQuery = string.Empty;
            string sNomulNo = string.Empty;
            string sKdexp_invoice = string.Empty;
            bool bExecuteOk = false;
            // Taken once so that the database update and the in-memory rows record the same cancel
            // time.
            string today = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // A negative handle means no data row is focused, for example an empty grid or a group
            // row.
            if (this.dataGrid1.View.FocusedRowHandle < 0) return;

            // Assumes the grid is bound to a DataView. The DataRow belongs to m_dtTable, so later
            // edits to the selected rows show in the grid.
            DataRow nRow = (this.dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle) as DataRowView).Row;
            sKdexp_invoice = nRow["invoiceno_det_moto"].ToString();

            // An empty invoice has nothing to cancel, so the method returns without asking the
            // user anything.
            if (sKdexp_invoice == "") return;

            // An inspected invoice is refused before any confirmation or carrier call is made.
            if (KdexpInspectionYn(sKdexp_invoice))
            {
                System.Windows.MessageBox.Show("패킹검수가 완료된 송장번호입니다.\n패킹검수가 완료된 송장은 취소가 불가합니다.", "확인");
                return;
            }

            // Returns false when the user answers No or when the carrier cancel fails. In either
            // case nothing is changed locally.
            if (GetkdexpEdiScanYn(nRow))
            {
                ///선택 송장 찾기
                DataRow[] selectRow = m_dtTable.Select("invoiceno_det_moto = '" + sKdexp_invoice.Replace("'", "''") + "'" + " AND midx = " + nRow["midx"].ToString());

                // Both the invoice and the midx are matched, so only rows of this sale record are
                // updated, even when other records share the invoice number.
                if (selectRow.Length > 0)
                {
                    ProgressDialog dlg = null;

                    dlg = new ProgressDialog();
                    dlg.Show(Owner, "[송장취소] 진행중...", selectRow.Length);

                    for (i = 0; i < selectRow.Length; i++)
                    {
                        sQuery = "UPDATE zalletra_box_space_sale_m SET";
                        sQuery += " invoiceno_det_moto = ''";
                        sQuery += " , Invoice_cancel_date = '" + today + "'";
                        sQuery += " WHERE";
                        sQuery += " midx = " + selectRow[i]["midx"].ToString();



                        // A positive affected-row count counts as success. Only then is the
                        // in-memory row changed. AcceptChanges keeps the edit from staying pending
                        // in m_dtTable.
                        if (GVar.Db.ExecuteNonQuerySilent(sQuery) > 0)
                        {
                            bExecuteOk = true;

                            selectRow[i]["invoiceno_det_moto"] = "";
                            selectRow[i]["Invoice_cancel_date"] = today;
                            selectRow[i].AcceptChanges();
                        }

                        if (dlg != null) dlg.Increase();
                    }

                    if (dlg != null) dlg.Close();

                    // True when at least one row was updated. If every update affected nothing, no
                    // sync, deletion or message follows.
                    if (bExecuteOk == true)
                    {
                        // Type 1 selects the kdexp together list and trans type 1 takes the
                        // removal path of ShopInvoiceSync. int.Parse throws if midx is not an
                        // integer string.
                        ShopInvoiceSync(1, int.Parse(nRow["midx"].ToString()), sKdexp_invoice, 1);  //웹솔루션 연동 송장

                        // Deleting the record after the sync means a later GetkdexpEdiScanYn for
                        // this invoice counts zero and skips the carrier cancel.
                        sQuery = "DELETE FROM kdexp_invoice WHERE invc_no = '" + EscapeSqlText(sKdexp_invoice) + "'";
                        GVar.Db.ExecuteNonQuerySilent(sQuery);

                        System.Windows.MessageBox.Show("[송장취소] 처리가 완료되었습니다.", "확인");
                    }
                }
            }
        }
        #endregion

        #region 패킹검수여부 체크 / 함수명 : KdexpInspectionYn
        /// <summary>
        /// Returns true only when the first sale row carrying this invoice has inspection_type 1. A
        /// null table or no matching rows gives false. An empty or non-numeric inspection_type
        /// makes int.Parse throw.
        /// </summary>
        private bool KdexpInspectionYn(string _sInvoiceno)
        {
            bool bYn = false;

            string sQuery = string.Empty;

            sQuery = "SELECT a.inspection_type";
            sQuery += " FROM zalletra_box_space_sale_m AS a";
            sQuery += " WHERE";
            sQuery += " a.invoiceno_det_moto = '" + EscapeSqlText(_sInvoiceno) + "'";

            DataTable dt = GVar.Db.GetDataTable(sQuery);

            if (dt == null) return bYn;

            if (dt.Rows.Count > 0)
            {
                if (int.Parse(dt.Rows[0]["inspection_type"].ToString()) == 1)
                {
                    bYn = true;
                }
            }

            return bYn;

        }
        #endregion

        #region EDI 수거종료 여부체크 / 함수명 : GetkdexpEdiScanYn
        /// <summary>
        /// Confirms the cancel and, when a kdexp_invoice record exists for the row's invoice, asks
        /// the carrier module to cancel it. With no record there is a single Yes/No prompt and true
        /// is returned without a carrier call. With a record, the key table is loaded if needed, a
        /// second warning is shown, then the cancel is sent. bResult is never changed, so true
        /// means no early return fired.
        /// </summary>
        private bool GetkdexpEdiScanYn(DataRow _nRow)
        {
            bool bExecuteOk = false;
            bool bResult = true;

            string sQuery = string.Empty;
            string sShipment_no = string.Empty;
            string sMsg = string.Empty;

            sQuery = "SELECT COUNT(*) AS cnt FROM kdexp_invoice AS a WHERE a.invc_no = '" + EscapeSqlText(_nRow["invoiceno_det_moto"].ToString()) + "'";

            // int.Parse on the scalar result throws if the query returns nothing numeric.
            if (int.Parse(GVar.Db.ExecuteScalar(sQuery)) == 0)
            {
                if (MjLib.MsgBox.ShowYesNo("정말 선택한 송장내역을 취소처리 하시겠습니까?", "송장취소") == MessageBoxResult.No)
                {
                    return false;
                }
            }
            else
            {
                // The key table is loaded only once and then reused by later cancels in this
                // control.
                if (m_dtTable_KdexpKey == null)
                {
                    // The default "0" is used when the setting is absent, so the older module is
                    // the fallback.
                    if (GVar.ConfigDB.GetValue("경동택배연동VER", "0") == "0")
                    {
                        if (ModKdexpDelivery.GetKdexpDeliveryKeySetting(out m_dtTable_KdexpKey, true) == false)
                        {
                            // Reset to null so the next cancel attempt tries the key loading again
                            // rather than reusing a failed result.
                            m_dtTable_KdexpKey = null;
                            return false;
                        }
                    }
                    else
                    {
                        if (ModKdexpDeliveryNew.GetKdexpDeliveryKeySetting(out m_dtTable_KdexpKey, true) == false)
                        {
                            m_dtTable_KdexpKey = null;
                            return false;
                        }
                    }
                }

                if (MjLib.MsgBox.ShowYesNo("자체 출력하는 고객사인 경우 상황에 따라\n송장 취소가 불가 할 수 있습니다.\n그래도 정말 송장 내역을 취소 처리하시겠습니까?", "송장취소") == MessageBoxResult.No)
                {
                    return false;
                }

                bExecuteOk = true;
            }

            if (bExecuteOk == true)
            {
                if (GVar.ConfigDB.GetValue("경동택배연동VER", "0") == "0")
                {
                    // Only the custkey of the first key row is sent. On failure the module's
                    // message is shown and nothing is cancelled locally.
                    if (ModKdexpDelivery.TransRegBook_Base_Cancel(m_dtTable_KdexpKey.Rows[0]["custkey"].ToString(), _nRow["invoiceno_det_moto"].ToString(), out sMsg) == false)
                    {
                        System.Windows.MessageBox.Show(sMsg, "확인");
                        return false;
                    }
                }
                else
                {
                    if (ModKdexpDeliveryNew.TransRegBook_Base_Cancel(m_dtTable_KdexpKey.Rows[0]["custkey"].ToString(), _nRow["invoiceno_det_moto"].ToString(), out sMsg) == false)
                    {
                        System.Windows.MessageBox.Show(sMsg, "확인");
                        return false;
                    }
                }
            }

            return bResult;
        }
        #endregion

        #region 송장 인쇄 / 함수명 : kdexpInvoicePrint
        /// <summary>
        /// Builds the label table (dt) and the packing-line table (dt3) for every invoice in
        /// m_sPrintinvoice, then hands both to kdexpInvoicePrintInit. m_sPrintinvoice goes into IN
        /// (...) as it is, so it must already be a comma list of quoted invoice numbers. An empty
        /// value skips printing.
        /// </summary>
        private void kdexpInvoicePrint(bool _bPrevievSkipYn = false)
        {
            DataTable dt, dt3;
            string sQuery = string.Empty;

            if (m_sPrintinvoice == string.Empty) return;

            #region 인쇄용
            sQuery = "SELECT";
            // printcnt and reprintcnt are constant text columns added to every label row.
            sQuery += " a.*, '출력매수' AS printcnt, '재출력매수' AS reprintcnt";
            sQuery += " FROM kdexp_invoice AS a";
            sQuery += " WHERE";
            sQuery += " a.invc_no IN (" + m_sPrintinvoice + ")";
            sQuery += " ORDER BY a.invc_no";

            dt = GVar.Db.GetDataTable(sQuery);

            if (dt != null && dt.Rows.Count > 0)
            {
                // Every label row starts with c_count 1. Only invoices found by the next query are
                // raised to 2.
                DataColumn sc_count = new DataColumn("c_count", typeof(System.Double));
                sc_count.DefaultValue = 1;
                dt.Columns.Add(sc_count);

                // The inner query yields one row per invoice and product (and per child product
                // when set components print). The outer COUNT(*) is at least 1 for every invoice
                // it returns, so each returned invoice gets 2. Invoices with no detail rows keep
                // the default 1.
                sQuery = "SELECT a.invoiceno_det_moto, CASE WHEN COUNT(*) > 0 THEN 2 ELSE 1 END AS cnt";
                sQuery += " FROM";
                sQuery += " (SELECT a.invoiceno_det_moto, b.pcode";
                sQuery += " FROM zalletra_box_space_sale_m AS a";
                sQuery += " INNER JOIN zalletra_box_space_sale_d AS b ON a.midx = b.midx";

                if (m_bPrintProdSetComponent)
                {
                    //구성품 출력
                    sQuery += " LEFT JOIN product_set as ps ON b.pcode = ps.parent_pcode";
                }

                sQuery += " WHERE";
                sQuery += " a.invoiceno_det_moto IN (" + m_sPrintinvoice + ")";

                sQuery += " GROUP BY a.invoiceno_det_moto, b.pcode";

                if (m_bPrintProdSetComponent)
                {
                    //구성품 출력
                    sQuery += ", ps.child_pcode";
                }

                sQuery += " ) AS a";

                sQuery += " GROUP BY a.invoiceno_det_moto";

                DataTable dt2 = GVar.Db.GetDataTable(sQuery);

                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    foreach (DataRow item in dt2.Rows)
                    {
                        // The quote doubling keeps an invoice number containing a quote from
                        // breaking the DataTable filter expression.
                        DataRow[] filterRow = dt.Select(" invc_no = '" + item["invoiceno_det_moto"].ToString().Replace("'", "''") + "'");

                        // Rows are updated only when exactly one label row has the invoice. Zero
                        // or duplicate matches leave c_count at 1.
                        if (filterRow.Length == 1)
                        {
                            filterRow[0]["c_count"] = double.Parse(item["cnt"].ToString());
                            filterRow[0].AcceptChanges();
                        }
                    }
                }
                #endregion

                #region 패킹출력용
                dt3 = null;

                sQuery = "SELECT";
                sQuery += " b.midx,";
                sQuery += " (@row_number:= @row_number + 1) AS seq,";

                if (m_bPrintProdSetComponent)
                {
                    //상품세트 구성품 출력
                    sQuery += " CASE WHEN ps.parent_pcode IS NOT NULL THEN psp.code2 ELSE p.code2 END AS pcode2,";
                    sQuery += " CASE WHEN ps.parent_pcode IS NOT NULL THEN psp.name ELSE p.name END AS pname,";
                    sQuery += " CASE WHEN ps.parent_pcode IS NOT NULL THEN psp.norm ELSE p.norm END AS pnorm,";
                    // Set components print child codes and names with the quantity multiplied out.
                    // For example, 3 sets with child_qty 2 gives 6. Products that are not sets
                    // keep their own values because of the LEFT JOIN.
                    sQuery += " CASE WHEN ps.parent_pcode IS NOT NULL THEN b.qty * ps.child_qty ELSE b.qty END AS qty,";
                }
                else
                {
                    sQuery += " p.code2 AS pcode2,";
                    sQuery += " p.name AS pname,";
                    sQuery += " p.norm AS pnorm,";
                    sQuery += " b.qty,";
                }

                sQuery += " b.invoiceno_det_moto,";
                sQuery += " a.remarks";

                // The AddonZalletra563Yn option adds a loadplace column, the joins that supply it
                // and the ordering by it. These three pieces must stay in step.
                if (GVar.ConfigDB.AddonZalletra563Yn == true)
                {
                    sQuery += ", b.loadplace";
                }

                sQuery += ", b.sum_weight, b.sum_volume";

                sQuery += " FROM";

                sQuery += " (SELECT @row_number:= 0) AS init,";

                sQuery += " sale_m AS a";

                sQuery += " INNER JOIN(";
                sQuery += " SELECT a.midx, a.midx_sale, a.invoiceno_det_moto, b.pcode, SUM(b.qty) AS qty";

                if (GVar.ConfigDB.AddonZalletra563Yn == true)
                {
                    sQuery += ", pl.loadplace";
                }

                sQuery += ", a.sum_weight, a.sum_volume";
                sQuery += " FROM zalletra_box_space_sale_m AS a";
                sQuery += " INNER JOIN zalletra_box_space_sale_d AS b ON a.midx = b.midx";

                if (GVar.ConfigDB.AddonZalletra563Yn == true)
                {
                    sQuery += " INNER JOIN sale_m AS sm ON b.midx_sale = sm.midx";
                    sQuery += " INNER JOIN product_d AS pd ON b.pcode = pd.pcode AND sm.ocode = pd.ocode";
                    // These are inner joins, so with the option on, products with no scode 2
                    // load-place row for the sale's ocode drop out of the packing list.
                    sQuery += " INNER JOIN product_loadplace AS pl ON (pl.scode = 2 AND pd.pcode = pl.pcode AND sm.ocode = pl.ocode)";
                }

                sQuery += " WHERE";
                sQuery += " a.invoiceno_det_moto IN (" + m_sPrintinvoice + ")";
                sQuery += " GROUP BY a.midx, a.midx_sale, a.invoiceno_det_moto, b.pcode";
                sQuery += ", a.sum_weight, a.sum_volume";
                // Detail groups join back to sale_m through midx_sale, which is where remarks come
                // from.
                sQuery += " ) AS b ON a.midx = b.midx_sale";



                sQuery += " INNER JOIN product_m AS p ON b.pcode = p.code";

                if (m_bPrintProdSetComponent)
                {
                    //상품세트 구성품 출력
                    sQuery += " LEFT JOIN product_set AS ps ON p.code = ps.parent_pcode";
                    sQuery += " LEFT JOIN product_m AS psp ON ps.child_pcode = psp.code";
                }


                // Index 0 sorts by load place ascending and any other index descending. Without
                // the option the query has no ORDER BY.
                if (GVar.ConfigDB.AddonZalletra563Yn == true)
                {
                    //물류창고순
                    if (this.cmbOrderByLoadPlace.SelectedIndex == 0)
                    {
                        sQuery += " ORDER BY b.loadplace";
                    }
                    else  //물류창고역순
                    {
                        sQuery += " ORDER BY b.loadplace DESC";
                    }
                }

                dt3 = GVar.Db.GetDataTable(sQuery);
                #endregion

                string sMsg = string.Empty;
                DataTable dtReal = null;


                // Only when both settings are "1" is label data fetched from the new module, using
                // the cust_key of the first label row for the whole list. A null result shows the
                // message and stops printing.
                if (GVar.ConfigDB.GetValue("경동택배연동VER", "0") == "1" && GVar.ConfigDB.GetValue("경동택배연동송장", "0") == "1")
                {
                    dtReal = ModKdexpDeliveryNew.TransRegBook_Base_Portrait(dt.Rows[0]["cust_key"].ToString(), m_sPrintinvoice, out sMsg);

                    if (dtReal == null)
                    {
                        MessageBox.Show(sMsg, "확인");
                        return;
                    }
                }


                // The wait dialog appears only when the preview is skipped, and is closed after
                // printing returns.
                WaitDialog dlg = null;

                if (_bPrevievSkipYn)
                {
                    dlg = new WaitDialog(System.Windows.Application.Current.MainWindow, "송장인쇄중...");
                }

                kdexpInvoicePrintInit(dt, dt3, _bPrevievSkipYn, dtReal);

                if (_bPrevievSkipYn)
                {
                    dlg.Close();
                }
            }
        }
        #endregion

        #region 송장 인쇄 초기화 / 함수명 : kdexpInvoicePrintInit
        /// <summary>
        /// Sets up the preview window, lets the selected carrier module fill it and shows it
        /// modally. The printer is Printer_Kdexp when that setting is non-empty. Otherwise it is
        /// the default queue's name when GMod.DrivePrintYn is true, and an empty string if not.
        /// </summary>
        private void kdexpInvoicePrintInit(DataTable _dtTable, DataTable _dtProdTable, bool _bPrevievSkipYn = false, DataTable _dtRealInvoice = null)
        {
            string PrinterName = string.Empty;

            //---
            PrintPreviewWindow frm = new PrintPreviewWindow(true);

            frm.Owner = Owner;

            if (GMod.DrivePrintYn())
            {
                // The null-conditional and coalesce turn a missing default queue into an empty
                // name instead of an exception.
                PrinterName = new LocalPrintServer().DefaultPrintQueue?.FullName ?? string.Empty;
            }

            if (J3Main.Properties.Settings.Default.Printer_Kdexp == "")
            {
                frm.m_PrintName = PrinterName;
            }
            else
            {
                frm.m_PrintName = J3Main.Properties.Settings.Default.Printer_Kdexp;
            }

            // With the preview skipped the window is also minimized, so printing runs without
            // showing the preview.
            frm.m_bPreviewSkip = _bPrevievSkipYn;

            if (_bPrevievSkipYn)
            {
                frm.WindowState = WindowState.Minimized;
            }

            frm.m_bAllalorInvoicePrintYn = true;

            // The wait cursor covers only the module's filling of the preview. It is restored
            // before the modal dialog opens.
            this.Cursor = Cursors.Wait;

            if (GVar.ConfigDB.GetValue("경동택배연동VER", "0") == "0")
            {
                //경동택배연동
                ModKdexpDelivery.KdexpInvoicePrint(frm, _dtTable, _dtProdTable);
            }
            else
            {
                //경동택배연동v2
                ModKdexpDeliveryNew.KdexpInvoicePrint(frm, _dtTable, _dtProdTable, _dtRealInvoice);
            }

            this.Cursor = Cursors.Arrow;

            // Print times are stamped only when the dialog returns true. Closing or cancelling
            // leaves print_datetime unchanged.
            if (frm.ShowDialog() == true)
            {
                WaitDialog dlg = null;

                if (_bPrevievSkipYn == false)
                {
                    dlg = new WaitDialog(System.Windows.Application.Current.MainWindow, "출력일시 업데이트중...");
                }

                // Every label row is stamped, one UPDATE per row.
                foreach (DataRow nRow in _dtTable.Rows)
                {
                    UpdateInvoPrint_kdexp(nRow);
                }

                if (_bPrevievSkipYn == false)
                {
                    dlg.Close();
                }
            }
        }
        #endregion

        #region 인쇄 후 출력일시 변경 / 함수명 : UpdateInvoPrint_kdexp
        /// <summary>
        /// Stamps the database's current time, matching the record on both cust_key and invc_no.
        /// </summary>
        private void UpdateInvoPrint_kdexp(DataRow _nRow)
        {
            string sQuery = string.Empty;

            sQuery = "UPDATE kdexp_invoice AS a SET";
            sQuery += " a.print_datetime = NOW()";
            sQuery += " WHERE";
            sQuery += " a.cust_key = '" + EscapeSqlText(_nRow["cust_key"].ToString()) + "'";
            sQuery += " AND a.invc_no = '" + EscapeSqlText(_nRow["invc_no"].ToString()) + "'";

            GVar.Db.ExecuteNonQuerySilent(sQuery);
        }
        #endregion

        #region 도서산간지역여부 체크  / 함수명 : GetIslandYn
        /// <summary>
        /// Returns true when any shop_sendcost zip range contains the zip. Comparison is by string,
        /// so '63100' matches a range from '63000' to '63644'. The price is only used to pick one
        /// row. An empty zip or a null table gives false.
        /// </summary>
        private bool GetIslandYn(string _sZipCode)
        {
            string sQuery = string.Empty;
            DataTable dtTable = null;
            bool bIsLandYn = false;

            if (_sZipCode == "")
            {
                return bIsLandYn;
            }

            sQuery = "SELECT sc_price";
            sQuery += " FROM shop_sendcost";
            sQuery += " WHERE";
            sQuery += " sc_zip1 <= '" + EscapeSqlText(_sZipCode) + "'";
            sQuery += " AND sc_zip2 >= '" + EscapeSqlText(_sZipCode) + "'";
            sQuery += " ORDER BY sc_price DESC";
            sQuery += " LIMIT 1";

            dtTable = GVar.Db.GetDataTable(sQuery);

            if (dtTable == null)
            {
                return bIsLandYn;
            }

            if (dtTable.Rows.Count > 0)
            {
                bIsLandYn = true;
            }

            return bIsLandYn;
        }
        #endregion

        #region 쇼핑몰 송장번호 동기화 / 함수명 : ShopInvoiceSync
        /// <summary>
        /// Adds an invoice to, or removes it from, the tracking fields of the order linked to a
        /// box-space record. _iType 0 uses the cj list and any other value the kdexp list.
        /// _iTranType 0 adds and any other value removes. The link goes through midx_sale, which is
        /// compared with sale_ord_m.shopexport_code. Only the first order row is used.
        /// </summary>
        private void ShopInvoiceSync(int _iType, int _iMidx, string _sInvc_no, int _iTranType)
        {
            string sQuery = string.Empty;
            string sDeliCompany = string.Empty;
            DataTable dtTable = null;
            bool bTracking_number = false;

            string sCJtogether = string.Empty;
            string sKdexptogether = string.Empty;
            string sTrackingnumber = string.Empty;

            string sShopExport_code = string.Empty;

            sQuery = "SELECT a.midx_sale FROM zalletra_box_space_sale_m AS a WHERE a.midx = " + _iMidx.ToString();
            // An empty result means the record has no linked sale, and nothing is synced.
            sShopExport_code = GVar.Db.ExecuteScalar(sQuery, true);

            if (sShopExport_code == "") return;

            if (_iType == 0)
            {
                sDeliCompany = "CJ대한통운";
            }
            else
            {
                sDeliCompany = "경동택배";
            }

            sQuery = "SELECT a.midx, a.tracking_number, a.cj_tracking_together, a.kdexp_tracking_together, b.deli_company";
            sQuery += " FROM sale_ord_m AS a";
            sQuery += " INNER JOIN sale_ord_s AS b on a.midx = b.midx";
            sQuery += " WHERE";
            // The value is put in without quotes, so it is compared as a number.
            sQuery += " a.shopexport_code = " + sShopExport_code;

            dtTable = GVar.Db.GetDataTable(sQuery);

            if (dtTable == null) return;

            if (dtTable.Rows.Count > 0)
            {
                if (_iTranType == 0)
                {
                    // The added invoice becomes the main tracking number only when none is set
                    // yet. Later additions go into the together lists only.
                    if (dtTable.Rows[0]["tracking_number"].ToString() == "")
                    {
                        bTracking_number = true;
                    }

                    sCJtogether = dtTable.Rows[0]["cj_tracking_together"].ToString();
                    sKdexptogether = dtTable.Rows[0]["kdexp_tracking_together"].ToString();

                    if (_iType == 0)
                    {
                        if (sCJtogether == "")
                        {
                            sCJtogether = _sInvc_no;
                        }
                        else if (sCJtogether.Contains(_sInvc_no) == false)
                        {
                            sCJtogether += ("," + _sInvc_no);
                        }
                    }

                    if (_iType == 1)
                    {
                        if (sKdexptogether == "")
                        {
                            sKdexptogether = _sInvc_no;
                        }
                        else if (sKdexptogether.Contains(_sInvc_no) == false)
                        {
                            sKdexptogether += ("," + _sInvc_no);
                        }
                    }



                    // Both together lists are rewritten even though only one of them changed.
                    sQuery = "UPDATE sale_ord_m AS a SET";
                    sQuery += " a.cj_tracking_together = '" + EscapeSqlText(sCJtogether) + "'";
                    sQuery += " , a.kdexp_tracking_together = '" + EscapeSqlText(sKdexptogether) + "'";

                    if (bTracking_number == true)
                    {
                        sQuery += " , a.tracking_number = '" + EscapeSqlText(_sInvc_no) + "'";
                    }

                    sQuery += " WHERE";
                    sQuery += " a.midx = " + dtTable.Rows[0]["midx"].ToString();

                    GVar.Db.ExecuteNonQuerySilent(sQuery);




                    // The carrier name is written only when this invoice became the main tracking
                    // number.
                    if (bTracking_number == true)
                    {
                        sQuery = "UPDATE sale_ord_s AS a SET";
                        sQuery += " a.deli_company = '" + EscapeSqlText(sDeliCompany) + "'";
                        sQuery += " WHERE";
                        sQuery += " a.midx = " + dtTable.Rows[0]["midx"].ToString();

                        GVar.Db.ExecuteNonQuerySilent(sQuery);
                    }
                }
                else
                {
                    // Removal starts from the stored values. sDeliCompany is overwritten with the
                    // stored carrier, so it changes only if the main number is replaced below.
                    sCJtogether = dtTable.Rows[0]["cj_tracking_together"].ToString();
                    sKdexptogether = dtTable.Rows[0]["kdexp_tracking_together"].ToString();
                    sTrackingnumber = dtTable.Rows[0]["tracking_number"].ToString();
                    sDeliCompany = dtTable.Rows[0]["deli_company"].ToString();


                    //1. cjtogether <-> kdexptogether를 각각 10개씩 보유할 수 있도록 변경완료, 2. 따라서 아래 같이 수정
                    //2-2. 송장한개취소 변수 세팅
                    if (_iType == 0)
                    {
                        if (sCJtogether != "")
                        {
                            sCJtogether = RemoveKeywordFromCommaSeparatedList(sCJtogether, _sInvc_no);
                        }
                    }
                    else
                    {
                        if (sKdexptogether != "")
                        {
                            sKdexptogether = RemoveKeywordFromCommaSeparatedList(sKdexptogether, _sInvc_no);
                        }
                    }

                    //2-2. 송장한개취소 변수 세팅
                    if (sTrackingnumber == _sInvc_no)
                    {
                        // When the removed invoice was the main number, the first remaining cj
                        // entry takes its place, then the first kdexp entry. For example, removing
                        // "A" with an empty cj list and kdexp "A,B" leaves kdexp "B" and sets the
                        // main number to "B" with the type 1 carrier name. If neither list has an
                        // entry, both values stay empty.
                        sTrackingnumber = "";
                        sDeliCompany = "";

                        if (sCJtogether != "")
                        {
                            // Split on a non-empty string always returns at least one part. That
                            // part is empty when the list starts with a comma, and then the next
                            // list is tried.
                            sTrackingnumber = GetFirstItemFromCommaSeparatedList(sCJtogether);

                            if (sTrackingnumber != "")
                            {
                                sDeliCompany = "CJ대한통운";
                            }
                        }

                        if (sTrackingnumber == "" && sKdexptogether != "")
                        {
                            sTrackingnumber = GetFirstItemFromCommaSeparatedList(sKdexptogether);

                            if (sTrackingnumber != "")
                            {
                                sDeliCompany = "경동택배";
                            }
                        }
                    }

                    // The tracking number and both lists are always written back, even when the
                    // removed invoice was in neither list.
                    sQuery = "UPDATE sale_ord_m AS a SET";
                    sQuery += " a.cj_tracking_together = '" + EscapeSqlText(sCJtogether) + "'";
                    sQuery += " , a.kdexp_tracking_together = '" + EscapeSqlText(sKdexptogether) + "'";
                    sQuery += " , a.tracking_number = '" + EscapeSqlText(sTrackingnumber) + "'";
                    sQuery += " WHERE";
                    sQuery += " a.midx = " + dtTable.Rows[0]["midx"].ToString();



                    GVar.Db.ExecuteNonQuerySilent(sQuery);


                    // The carrier name is always written back: either the stored value, a promoted
                    // one, or empty.
                    sQuery = "UPDATE sale_ord_s AS a SET";
                    sQuery += " a.deli_company = '" + EscapeSqlText(sDeliCompany) + "'";
                    sQuery += " WHERE";
                    sQuery += " a.midx = " + dtTable.Rows[0]["midx"].ToString();

                    GVar.Db.ExecuteNonQuerySilent(sQuery);
                }
            }
            return;
        }

        /// <summary>
        /// 쉼표로 구분된 문자열 리스트에서 특정 키워드를 제거합니다.
        /// </summary>
        /// <param name="text">쉼표로 구분된 원본 문자열</param>
        /// <param name="keyword">제거할 키워드</param>
        /// <returns>키워드가 제거된 새 문자열</returns>
        private string RemoveKeywordFromCommaSeparatedList(string text, string keyword)
        {
            // 문자열을 쉼표로 분리하고, 키워드를 제거한 후 다시 결합
            var filteredParts = text.Split(new[] { ',' })
                                    .Where(part => part != keyword)
                                    .ToArray();

            // Entries are compared exactly, without trimming, and every equal entry is removed.
            // "A,B,A" minus "A" gives "B", and removing the only entry gives an empty string.
            return string.Join(",", filteredParts);
        }

        /// <summary>
        /// 쉼표로 구분된 문자열에서 첫 번째 아이템을 추출합니다.
        /// </summary>
        /// <param name="text">쉼표로 구분된 문자열</param>
        /// <returns>첫 번째 아이템 문자열</returns>
        private string GetFirstItemFromCommaSeparatedList(string text)
        {
            // 문자열을 쉼표로 분리하고, 첫 번째 항목 반환
            string[] items = text.Split(',');

            // 첫 번째 항목이 없는 경우(빈 문자열인 경우) 빈 문자열 반환
            return items.Length > 0 ? items[0] : string.Empty;
        }

        #endregion

        #region 저장윈도우 핸들러
        /// <summary>
        /// Delegates to RefreshSheetRow with the given sale index. The save mode does not change
        /// what happens.
        /// </summary>
        private void SaveWindowHandler(string _midx_sale, SaveMode _saveMode)
        {
            RefreshSheetRow(_midx_sale);
        }
        #endregion 
    }
}
