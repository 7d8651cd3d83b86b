/*
 * Handles two scanner-style search boxes and a batch delivery of the order detail lines shown in
 * dataGrid1, whose rows come from m_dtTable. An invoice search opens a check dialog, then reloads
 * the sheet for the order found by invoice number or by order index. A product barcode search maps
 * the scanned code to product codes and selects every grid row for those products. Once all rows
 * are selected, it starts the batch without the empty-selection messages. The batch asks for
 * confirmation and a delivery dialog, then walks the selected rows and writes a delivery for each
 * row with an outstanding quantity; when the dialog chose export to sale, it first creates a sale
 * master per order and a sale detail per line, and failures collected in m_dtTable_Err are shown
 * at the end when the success count falls short.
 */
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// 전표별 출고현황 창
    /// </summary>
    public partial class OrderInvoiceOutputManageUC : MdiChildCommon
    {
        /// <summary>
        /// Runs an invoice lookup from txtSearchInvoice: it shows the check dialog, then reloads
        /// the sheet for the matching order. Nothing happens when the box is empty.
        /// </summary>
        void SearchInvoiceAfter()
        {
            string sSql = string.Empty;

            string sIdx = string.Empty;

            if (txtSearchInvoice.Text.ToString() != string.Empty)
            {
                // The dialog receives the text with hyphens removed, while both queries below
                // compare against the text as typed.
                OrderInvoiceCheckWindow dlg = new OrderInvoiceCheckWindow(txtSearchInvoice.Text.ToString().Replace("-", ""));
                dlg.Owner = Owner;

                // The dialog is modal, so the lookup below runs only after it closes, whatever the
                // user chose.
                bool? bResult = dlg.ShowDialog();

                // First looks for a detail row whose invoiceno_det_moto equals the text. GROUP BY
                // collapses the detail lines of one order to one midx, and ExecuteScalar takes the
                // first value found.
                sSql = "";
                sSql = "SELECT a.midx FROM " + m_TableName_D + " AS a";
                sSql += " WHERE";
                sSql += " a.invoiceno_det_moto = '" + GMod.CnvSQLData(txtSearchInvoice.Text.ToString()) + "'";
                sSql += " GROUP BY a.midx";
                sIdx = GVar.Db.ExecuteScalar(sSql);
                // The code treats an empty string from ExecuteScalar as no match. When a match is
                // found, RefreshSheet gets the order index as its third argument.
                if(sIdx != "")
                {
                    RefreshSheet(false, true, sIdx);
                }
                else
                {
                    // Fallback: treats the text as an order index and checks that a detail row
                    // with that midx exists. If neither query matches, the sheet is left as it is.
                    sSql = "";
                    sSql = "SELECT a.midx FROM " + m_TableName_D + " AS a";
                    sSql += " WHERE";
                    sSql += " a.midx = '" + GMod.CnvSQLData(txtSearchInvoice.Text.ToString()) + "'";
                    sSql += " GROUP BY a.midx";
                    sIdx = GVar.Db.ExecuteScalar(sSql);
                    if (sIdx != "")
                    {
                        RefreshSheet(false, true, sIdx);
                    }
                }

                // The box is cleared and refocused only when the dialog returned true, so after a
                // cancel the text stays for another try.
                if (bResult == true)
                {
                    txtSearchInvoice.Text = "";
                    txtSearchInvoice.Focus();
                }
            }
        }

        /// <summary>
        /// Barcode search for products. On Enter, it finds the product codes whose barcodes match
        /// the text, selects the grid rows for those products, and starts a silent batch once every
        /// row in m_dtTable is selected. Other keys are ignored.
        /// </summary>
        private void txtSearchProd_KeyDown(object sender, KeyEventArgs e)
        {
            string sSql = string.Empty;
            string sSql_Where = string.Empty;
            string sFind = string.Empty;
            DataTable Dt = null;

            if (e.Key == Key.Return)
            {
                // With no loaded rows there is nothing to select, so the scanned text is
                // discarded.
                if(m_dtTable == null)
                {
                    txtSearchProd.Text = "";
                    return;
                }
                if(m_dtTable.Rows.Count == 0)
                {
                    txtSearchProd.Text = "";
                    return;
                }

                if (txtSearchProd.Text.ToString() != string.Empty)
                {
                    // "1 = 1" lets the barcode conditions be appended uniformly with AND.
                    sSql = "";
                    sSql = "SELECT a.code FROM product_m AS a";
                    sSql += " WHERE";
                    sSql += " 1 = 1";

                    sSql_Where = "";
                    // Bowl barcodes are searched only when bowl units are in use. The AddonAllalor
                    // setting widens each kind of barcode from slots 1 to 3 to slots 1 to 20.
                    if(GVar.IsBowlUse == false)
                    {
                        // Without bowl units, the OR group covers the pce and box barcode slots: 6
                        // columns, or 40 with AddonAllalor. Every comparison uses the same trimmed
                        // text passed through CnvSQLData.
                        sSql_Where += " AND ( a.pce_bcode1 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        sSql_Where += " OR a.pce_bcode2 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        sSql_Where += " OR a.pce_bcode3 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        sSql_Where += " OR a.box_bcode1 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        sSql_Where += " OR a.box_bcode2 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        sSql_Where += " OR a.box_bcode3 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";

                        if (GVar.ConfigDB.AddonAllalor)
                        {
                            sSql_Where += " OR a.pce_bcode4 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode5 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode6 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode7 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode8 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode9 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode10 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode11 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode12 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode13 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode14 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode15 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode16 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode17 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode18 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode19 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode20 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";

                            sSql_Where += " OR a.box_bcode4 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode5 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode6 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode7 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode8 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode9 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode10 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode11 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode12 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode13 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode14 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode15 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode16 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode17 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode18 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode19 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode20 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        }
                        sSql_Where += ")";
                    }
                    else
                    {
                        // With bowl units, the group adds the bowl slots: 9 columns, or 60 with
                        // AddonAllalor. The closing parenthesis after the optional block ends the
                        // group in both branches.
                        sSql_Where += " AND ( a.pce_bcode1 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        sSql_Where += " OR a.pce_bcode2 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        sSql_Where += " OR a.pce_bcode3 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        sSql_Where += " OR a.box_bcode1 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        sSql_Where += " OR a.box_bcode2 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        sSql_Where += " OR a.box_bcode3 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        sSql_Where += " OR a.bowl_bcode1 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        sSql_Where += " OR a.bowl_bcode2 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        sSql_Where += " OR a.bowl_bcode3 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";

                        if (GVar.ConfigDB.AddonAllalor)
                        {
                            sSql_Where += " OR a.pce_bcode4 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode5 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode6 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode7 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode8 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode9 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode10 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode11 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode12 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode13 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode14 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode15 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode16 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode17 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode18 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode19 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.pce_bcode20 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";

                            sSql_Where += " OR a.box_bcode4 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode5 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode6 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode7 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode8 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode9 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode10 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode11 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode12 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode13 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode14 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode15 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode16 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode17 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode18 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode19 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.box_bcode20 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";

                            sSql_Where += " OR a.bowl_bcode4 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.bowl_bcode5 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.bowl_bcode6 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.bowl_bcode7 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.bowl_bcode8 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.bowl_bcode9 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.bowl_bcode10 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.bowl_bcode11 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.bowl_bcode12 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.bowl_bcode13 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.bowl_bcode14 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.bowl_bcode15 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.bowl_bcode16 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.bowl_bcode17 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.bowl_bcode18 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.bowl_bcode19 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sSql_Where += " OR a.bowl_bcode20 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        }
                        sSql_Where += ")";
                    }

                    sSql += sSql_Where;

                    // A null result clears the box and stops without touching the selection.
                    Dt = GVar.Db.GetDataTable(sSql);
                    if (Dt == null)
                    {
                        txtSearchProd.Text = "";
                        return;
                    }
                    // One barcode can match several products. Each product code is looked up in
                    // m_dtTable, and a product may appear on several order lines.
                    if (Dt.Rows.Count > 0)
                    {
                        for (int j = 0; j < Dt.Rows.Count; j++)
                        {
                            DataRow nRow = Dt.Rows[j];

                            sFind = string.Empty;
                            // The code value goes unquoted into the DataTable.Select filter; code
                            // 1234 gives the filter " pcode = 1234".
                            sFind = sFind + " pcode = " + nRow["code"].ToString();

                            DataRow[] foundRows = m_dtTable.Select(sFind);
                            if (foundRows.Length > 0)
                            {
                                for (int i = 0; i < foundRows.Length; i++)
                                {
                                    DataRow foundRow = foundRows[i];

                                    // Scans grid row handles 0 to Rows.Count - 1 and selects each
                                    // row whose underlying DataRow is the found one. A handle that
                                    // yields null or a non-DataRowView is skipped. SelectItem adds
                                    // to the current selection, so rows selected by earlier scans
                                    // stay selected.
                                    for (int k = 0; k < m_dtTable.Rows.Count; k++)
                                    {
                                        var row = dataGrid1.GetRow(k) as DataRowView;
                                        if (row != null && foundRow == row.Row)
                                        {
                                            dataGrid1.SelectItem(k);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The box is cleared whether or not any row matched, ready for the next scan.
                    txtSearchProd.Text = "";

                    // The selection builds up over successive scans. When the selected count
                    // equals the row count in m_dtTable, the batch starts with BatchSale(false).
                    // For example, with 3 lines of 3 different products, the third matching scan
                    // triggers it.
                    if(m_dtTable.Rows.Count == dataGrid1.SelectedItems.Count)
                    {
                        BatchSale(false);
                    }
                }
            }
        }

        /// <summary>
        /// Button path: runs the batch with its validation messages enabled.
        /// </summary>
        private void btnBatchSale_Click(object sender, RoutedEventArgs e)
        {
            BatchSale();
        }

        /// <summary>
        /// Checks the selection, counts the rows that still have an outstanding quantity and asks
        /// for confirmation before handing that count to BatchSale_Mast. With _bValidCheckYn false,
        /// the empty-selection and nothing-outstanding cases return silently, but the yes/no
        /// question is still shown.
        /// </summary>
        private void BatchSale(bool _bValidCheckYn = true)
        {
            long lTotCnt = 0;

            // An empty selection is reported only when validation messages are on.
            if(dataGrid1.SelectedItems.Count <= 0)
            {
                if (_bValidCheckYn == true)
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str05005);
                }
                return;
            }

            // Only rows with non_qty above zero are counted; this count becomes the total that the
            // success count is compared against at the end. non_qty is cast directly to Double, so
            // the column must hold a double value.
            foreach (object rv in dataGrid1.SelectedItems)
            {
                if ((Double)(((DataRowView)rv)["non_qty"]) > 0)
                {
                    lTotCnt++;
                }
            }

            if (lTotCnt == 0)
            {
                if (_bValidCheckYn == true)
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str05563);
                }
                return;
            }

            // Answering No stops here, and nothing is written.
            if (MsgBox.ShowYesNo(J3Main.Properties.Resources.Str05576) == MessageBoxResult.No)
                return;

            // The count passed on excludes selected rows with nothing outstanding.
            BatchSale_Mast(lTotCnt);
        }

        /// <summary>
        /// Performs the batch delivery for the selected grid rows. _totCnt is the number of rows
        /// with non_qty above zero from BatchSale; it sizes the progress bar and is compared to the
        /// success count for the final message.
        /// </summary>
        private void BatchSale_Mast(Int64 _totCnt)
        {
            string sMidx_Before = string.Empty;
            string sMidx = string.Empty;

            int nSuccesCnt = 0;
            // Converts the count to int through its string form; int.Parse throws if the value
            // exceeds the int range.
            int nTotCnt = int.Parse(_totCnt.ToString());
            int nMidx = -1;
            int nSeq_Det = -1;
            int nSeq = 0;
            int nSeqStep = 1;

            DateTime fReturnDate = new DateTime();
            bool bIsExportSale = false;
            int nStorehouseCode = -1;
            int nRcodeCode = 0;
            int nRCcodeCode = 0;

            DataRow firstRow = null;

            // NewRow gives a row with m_dtTable's schema that is not added to the table. It only
            // carries the default delivery date (today, as yyyy-MM-dd) and the user's office code
            // into the dialog.
            DataRow nRow = m_dtTable.NewRow();
            nRow["deliverydate"] = DateTime.Now.ToString("yyyy-MM-dd");
            nRow["ocode"] = GVar.LoginUser.OfficeCode;

            // The dialog returns the delivery date, the export-to-sale choice and the storehouse;
            // with WMS it also returns two more codes, all used below.
            SaleOrderSaveDeliveryAllDialog dlg = new SaleOrderSaveDeliveryAllDialog(m_BizMode, nRow, true, "", "", true);
            dlg.Owner = Owner;

            bool? bResult = dlg.ShowDialog();

            // Anything but an explicit OK cancels the batch before the error list is cleared or
            // any data is written.
            if (bResult != true)
                return;

            // Errors from a previous run are cleared, so the error list shows only this run's
            // failures.
            m_dtTable_Err.Clear();
            fReturnDate = dlg.ResultDate;
            bIsExportSale = dlg.ResultIsExportSale;
            nStorehouseCode = dlg.ResultStorehouseCode;
            
            // Without the WMS addon, both codes stay 0 when they are passed to ExportToSaleDetail.
            if (GVar.ConfigDB.AddonWms)
            {
                nRcodeCode = dlg.ResultRcodeCode;
                nRCcodeCode = dlg.ResultRCcodeCode;
            }

            nMidx = -1;
            nSeq = 0;

            // The progress maximum is the counted total, and the bar advances only for rows that
            // succeed.
            ProgressDialog progress_dialog = new ProgressDialog();
            progress_dialog.Show(Owner, J3Main.Properties.Resources.Str04348, (double)_totCnt);

            try
            {

                // Rows are handled in the grid's selection order. A new sale master is started
                // whenever midx differs from the previous row's, so lines of one order must be
                // adjacent to share a master. If the same order appears again after another order,
                // it gets a second master.
                foreach (object rv in dataGrid1.SelectedItems)
                {
                    DataRow rGrid = ((DataRowView)rv).Row;

                    sMidx = rGrid["midx"].ToString();

                    // Resetting nMidx to -1 marks that no sale master exists yet for this order.
                    if (sMidx != sMidx_Before)
                    {
                        nMidx = -1;
                        sMidx_Before = sMidx;
                    }

                    // Rows without an outstanding quantity are skipped and count as neither
                    // successes nor errors.
                    if ((Double)(rGrid["non_qty"]) > 0)
                    {
                        // At the start of each order, the detail sequence restarts at 0. When the
                        // export option is off, nMidx stays -1, so this branch runs for every row
                        // and nSeq is 1 for each delivery.
                        if (nMidx == -1)
                        {
                            nSeqStep = 1;
                            nSeq = 0;

                            firstRow = null;

                            if (bIsExportSale == true)
                            {
                                TableBase tb = new SaleMstTable(GVar.Db, m_BizMode);
                                DataTable dummyDt = null;
                                if (firstRow == null)
                                {
                                    dummyDt = GVar.Db.GetEmptyDataTable(tb.TableName);
                                    firstRow = tb.GetNewRow(dummyDt);
                                    // Creates and inserts the sale master from a fresh empty row,
                                    // using the row's customer and office codes and the dialog
                                    // date. It returns the new master key.
                                    nMidx = ExportToSaleMaster(tb, firstRow, fReturnDate, int.Parse(rGrid["ccode"].ToString()), int.Parse(rGrid["ocode"].ToString()), rGrid);
                                    // When the master cannot be created, the row is skipped
                                    // without a progress step. nMidx remains -1, so the next row
                                    // of the same order tries to create the master again.
                                    if (nMidx == -1)
                                    {
                                        continue;
                                    }
                                }
                            }
                        }

                        TableBase tb_d = null;
                        DataTable dummyDt_d = null;

                        // Sale detail table objects are prepared only for the export case;
                        // otherwise tb_d stays null and is not used.
                        if (bIsExportSale == true)
                        {
                            tb_d = new SaleDetTable(GVar.Db, m_BizMode);
                            dummyDt_d = GVar.Db.GetEmptyDataTable(tb_d.TableName);
                        }

                        StringBuilder sb = new StringBuilder();

                        sb.Append(GetSqlSelect_Ord());

                        // Reloads the current state of this order line from the database rather
                        // than trusting the grid. The line is returned only if its absolute
                        // quantity still exceeds its absolute delivered total.
                        sb.AppendFormat(" where a.midx={0} and a.seq={1} and ABS(qty) - ABS(out_tot_qty) > 0", rGrid["midx"].ToString(), rGrid["seq"].ToString());

                        sb.Append(" order by a.seq");

                        string sSql_LoadData = sb.ToString();
                        DataTable searchDt = GVar.Db.GetDataTable(sSql_LoadData);

                        if (searchDt != null)
                        {
                            // Exactly one row is expected for a midx and seq pair. Zero rows,
                            // which also happens when the line is already fully delivered or when
                            // the inner join finds no product in product_m, sends the row to the
                            // error list.
                            if (searchDt.Rows.Count == 1)
                            {
                                DataRow row = searchDt.Rows[0];

                                // The whole remaining quantity is delivered: for qty 10 and
                                // out_tot_qty 4, dReturnQty is 6.
                                double dReturnQty = (double)row["remainder_qty"];

                                if (bIsExportSale == true)
                                {
                                    // Detail numbers follow nSeq. The first exported line of an
                                    // order gets 1 and the second gets 2, since nSeq is
                                    // incremented after each delivery.
                                    nSeq_Det = nSeq + nSeqStep;
                                    DataRow nPRow = tb_d.GetNewRow(dummyDt_d);

                                    // A failed sale detail puts the row in the error list and
                                    // skips it, so no delivery is written for that line.
                                    if (ExportToSaleDetail(nSeq_Det, row, nPRow, firstRow, tb_d, dReturnQty, nStorehouseCode, rGrid, nRcodeCode, nRCcodeCode) == false)
                                    {
                                        SetErrDataTable(rGrid, "주문번호 :  [" + rGrid["midx"].ToString() + "], 주문상세번호 [" + rGrid["midx"].ToString() + "] 완납처리시 오류발생");
                                        continue;
                                    }
                                }

                                // nSeq is incremented before the call, so the delivery gets the
                                // same number as the sale detail above.
                                nSeq++;

                                // Writes the delivery for the remaining quantity with the dialog
                                // date. It is linked to the sale master key nMidx (or -1 without
                                // export) and to sequence nSeq.
                                if (m_dbDet.OrderDelivery(row, 
                                                            dReturnQty, 
                                                            OrderProceedType.Delivery, 
                                                            fReturnDate, 
                                                            string.Empty, 
                                                            nMidx, 
                                                            nSeq,
                                                            false, 
                                                            true) <= 0)
                                {
                                    // A result of zero or less aborts the whole batch: the
                                    // remaining rows are not processed, and neither the success
                                    // message nor the error list is shown.
                                    progress_dialog.Close();
                                    return;
                                }

                                // The grid row is updated in memory after the delivery is
                                // written. AcceptChanges clears its modified state, so the
                                // DataTable does not treat the row as a pending edit.
                                rGrid["non_qty"] = 0;
                                // For example, a row with delivery_qty 4 and a delivered remainder
                                // of 6 ends with delivery_qty 10 and non_qty 0.
                                rGrid["delivery_qty"] = (Double)(rGrid["delivery_qty"]) + dReturnQty;

                                rGrid.AcceptChanges();

                                // Only rows that reach this point count toward the success total.
                                nSuccesCnt++;
                            }
                            else
                            {
                                // The query ran but did not return exactly one line, so the row
                                // goes to the error list.
                                SetErrDataTable(rGrid, "주문번호 :  [" + rGrid["midx"].ToString() + "], 주문상세번호 [" + rGrid["midx"].ToString() + "] 주문자료가 없습니다.");
                                continue;
                            }
                        }
                        else
                        {
                            // A null result from the query is treated the same as a missing order
                            // line.
                            SetErrDataTable(rGrid, "주문번호 :  [" + rGrid["midx"].ToString() + "], 주문상세번호 [" + rGrid["midx"].ToString() + "] 주문자료가 없습니다.");
                            continue;
                        }

                        // The progress step is reached only on success, since every failure path
                        // continues or returns before it.
                        progress_dialog.Increase();
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends the loop, and rows already delivered stay delivered. Execution
                // then falls through to the count comparison below.
                GMod.ExceptionCommon(ex);
                progress_dialog.Close();
            }

            progress_dialog.Close();

            // When every counted row succeeded, only a short floating message appears. Otherwise
            // the error list opens with the same count summary as its caption.
            if (nTotCnt == nSuccesCnt)
            {
                FloatMsg.Show("※ 처리대상 " + nTotCnt.ToString() + "건 중 " + nSuccesCnt.ToString() + "건 성공", this);

                dataGrid1.Focus();
            }
            else
            {
                ShowErrDataTable("※ 처리대상 " + nTotCnt.ToString() + "건 중 " + nSuccesCnt.ToString() + "건 성공");
            }
        }

        /// <summary>
        /// Builds the SELECT and FROM part of the order detail query; the caller appends WHERE and
        /// ORDER BY. remainder_qty is qty minus out_tot_qty, and the product columns come from
        /// product_m through an inner join on pcode.
        /// </summary>
        private string GetSqlSelect_Ord()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("select a.*, (a.qty - a.out_tot_qty) as remainder_qty");

            sb.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty");
            sb.Append(", p.unit");

            sb.AppendFormat(" from {0} a", m_TableName_D);
            sb.Append(" inner join product_m p on a.pcode=p.code");

            return sb.ToString();
        }

        /// <summary>
        /// Fills and inserts a sale master row for one order and returns its midx, or -1 on
        /// failure. _nRow is the grid row and is used only for error messages.
        /// </summary>
        private int ExportToSaleMaster(TableBase _dbMst, DataRow _dtRowMst, DateTime _destDate, int _ccode, int _ocode, DataRow _nRow)
        {
            _dtRowMst["dealdate"] = _destDate;
            _dtRowMst["ccode"] = _ccode;
            _dtRowMst["ocode"] = _ocode;
            // Marks the sale as created from an order export.
            _dtRowMst["input_type"] = (int)DataInputPath.ORDER_EXPORT;

            _dtRowMst["remarks"] = string.Empty;

            // The logged-in user is recorded as both creator and updater of the new master.
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;


            // Validation failures are added to the error list with the table's own message, or
            // with a generic resource message when the table gives none.
            if (_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst) == false)
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "주문번호 :  [" + _nRow["midx"].ToString() + "], 주문상세번호 [" + _nRow["midx"].ToString() + "] - " + _dbMst.LastInvalidErrMessage);
                }
                else
                {
                    SetErrDataTable(_nRow, "주문번호 :  [" + _nRow["midx"].ToString() + "], 주문상세번호 [" + _nRow["midx"].ToString() + "] - " + J3Main.Properties.Resources.Str03985);
                }
                return -1;
            }

            // An insert failure returns -1 without adding an error row, so such an order shows up
            // only in the count mismatch.
            if (!_dbMst.InsertRow(_dtRowMst, true))
                return -1;

            // The new key is read back from the row after InsertRow. The caller uses it as nMidx
            // for the details and deliveries.
            return (int)_dtRowMst["midx"];
        }
    }
}
