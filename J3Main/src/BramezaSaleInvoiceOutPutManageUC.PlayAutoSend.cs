/*
 * Code-behind for the sale invoice output screen. It sends invoice numbers to an external order
 * service in batches, links online-market order rows to invoice detail lines, picks sender names,
 * cancels invoices in bulk and prints receipt images. The Load*_Sale methods query the database
 * and keep the result in m_dt* fields, and the matching Get*_Sale methods then copy out the rows
 * for one invoice or product, so each Load must run before its Get. FindProdSyncSaleStay reads the
 * mapping cache to choose an order row, and InsertSaleMk stores that choice and removes the row it
 * used, so later detail lines cannot claim it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.Properties;
using MjLib;
using MjWpfForms;
using Oracle.ManagedDataAccess.Client;

namespace J3Main
{
    /// <summary>
    /// MarsaSaleInvoiceOutPutManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BramezaSaleInvoiceOutPutManageUC : MdiChildCommon
    {
        // 플레이오토로 송장전송
        private void PlayAuto_Trans_Invoice_Multi()
        {
            WaitDialog waitDialog = new WaitDialog(this.Owner, "플레이오토로 송장 전송중...");
            try
            {
                // The error table is cleared first, so the failure list shown at the end holds
                // only this run's rows.
                m_dtTable_Err_PlayAuto.Clear();
                int nPageSize = m_dtTable_PlayAuto.Rows.Count;
                // Rows go out in batches of 500. With 1,234 rows, the batches cover 0–499, 500–999
                // and 1000–1233, and the last is cut short by Math.Min.
                for (int n = 0; n < nPageSize; n += 500)
                {
                    // 송장번호 재확인
                    var n_End = Math.Min(n + 500, nPageSize);
                    // Clone copies only the schema, so dtTemp starts empty with the same columns,
                    // and ImportRow fills it with this batch's rows.
                    DataTable dtTemp = m_dtTable_PlayAuto.Clone();
                    for (int i = n; i < n_End; i++)
                    {
                        dtTemp.ImportRow(m_dtTable_PlayAuto.Rows[i]);
                    }

                    // Every distinct bundle number in the batch is joined by newlines, which gives
                    // the search call a single argument for the whole batch.
                    string strBundleNos = string.Join(
                        "\n",
                        dtTemp
                            .AsEnumerable()
                            .Select(r => r["bundle_no"].ToString())
                            .Distinct()
                    );
                    // This is empty only when the batch's bundle_no values are all empty text.
                    // That gives one distinct empty value, so the batch is skipped.
                    if (string.IsNullOrEmpty(strBundleNos))
                    {
                        continue;
                    }

                    // Live order states are fetched by bundle number. The batch is sent only when
                    // this search returns at least one row; otherwise nothing from it is uploaded.
                    DataTable dtSearchTemp = m_ModPlayAuto.PlayAutoOrderSearch_Bundle(strBundleNos, false);
                    if (dtSearchTemp != null && dtSearchTemp.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtSearchTemp.Rows)
                        {
                            string bundle_no = dr["bundle_no"].ToString();
                            // The filter is built by pasting in bundle_no, and only the first
                            // local row with that bundle gets the message.
                            DataRow[] arrDr = dtTemp.Select("bundle_no = '" + bundle_no + "'");

                            // Only the four listed order states accept an invoice. Any other state
                            // writes an explanatory message into the local row's msg column before
                            // the batch is sent.
                            if (arrDr.Length > 0 && dr["ord_status"].ToString() != "출고대기"
                                 && dr["ord_status"].ToString() != "출고보류" && dr["ord_status"].ToString() != "운송장출력"
                                 && dr["ord_status"].ToString() != "주문재확인")
                            {
                                arrDr[0]["msg"] = "송장입력은 [출고대기, 출고보류, 운송장출력, 주문재확인] 상태의 주문만 가능합니다." + Environment.NewLine +
                                     " (주문상태:" + dr["ord_status"].ToString() + ", 송장번호:" + arrDr[0]["invc_no"].ToString() + ")";
                            }
                        }
                        DataTable dtUpdateSetInvoiceErr = null;
                        // The whole batch is sent, including rows that just received a status
                        // message. Rows the service rejects come back through the out table.
                        m_ModPlayAuto.UpdateSetInvoice(dtTemp, false, out dtUpdateSetInvoiceErr);
                        if (dtUpdateSetInvoiceErr != null)
                        {
                            foreach (DataRow drErrRow in dtUpdateSetInvoiceErr.Rows)
                            {
                                if (!string.IsNullOrEmpty(drErrRow["msg"].ToString()))
                                {
                                    // The service message is tidied before it is stored. For
                                    // example, ["bad invoice"] loses its quotes, then its outer
                                    // brackets and line breaks, and then its surrounding spaces,
                                    // leaving bad invoice.
                                    SetErrDataTable_PlayAuto(drErrRow, drErrRow["msg"].ToString().Replace("\"", "").Trim(new char[] { '[', ']', '\r', '\n' }).Trim());
                                }
                            }
                        }
                    }
                }
                // The wait dialog is closed before the failure list opens, so the two windows are
                // never shown together.
                waitDialog.Close();

                if (m_dtTable_Err_PlayAuto != null)
                {
                    if (m_dtTable_Err_PlayAuto.Rows.Count > 0)
                    {
                        ShowErrDataTable_PlayAuto("※ 플레이오토 송장전송 실패내역");
                    }
                }

            }
            catch (Exception err)
            {
                // Any exception stops all remaining batches. Batches already sent are not rolled
                // back.
                MessageBox.Show("플레이오토로 송장전송 중 오류가 발생하였습니다!" + Environment.NewLine + err.Message.ToString(), "확인");
                waitDialog.Close();
            }
        }

        // 오픈마켓 조회 기능(from marsa_sale_stay -> ..)
        private DataTable LoadSaleStay(DataRow _dtRow)
        {
            // Fetches the market order rows linked to one invoice. Link rows in
            // marsa_sale_invoiceno_sd hold the invoice key in midx and the order row key in smidx.
            string cmdText = string.Empty;

            cmdText += "SELECT mss.*";
            cmdText += " FROM marsa_sale_stay AS mss";
            cmdText += " INNER JOIN marsa_sale_invoiceno_sd AS sd ON sd.smidx = mss.midx";
            cmdText += string.Format(" WHERE sd.midx = {0}", _dtRow["midx"]);

            return GVar.Db.GetDataTable(cmdText, true);
        }

        // 오픈마켓 상품 매핑(insert marsa_sale_openmarket)
        private void InsertSaleMk(DataTable _saleStayTable, DataRow _saleDetRow, int _seq, double _qty, DataRow _saleInvoiceRow)
        {
            // With no order rows left to map there is nothing to insert, so the detail line stays
            // unmapped.
            if (_saleStayTable == null || _saleStayTable.Rows.Count == 0)
            {
                return;
            }

            int nPcode = GMod.ConvertToInt(_saleDetRow["pcode"]);
            // Select() takes an array snapshot of the remaining rows on each call. Rows removed by
            // earlier calls are therefore never offered again.
            DataRow drSaleStay = FindProdSyncSaleStay(nPcode, _saleStayTable.Select(), _seq, _qty);
            if (drSaleStay == null)
            {
                return;
            }

            // The new mapping row copies the market fields from the matched order row. The invoice
            // number comes from the invoice row instead, and the creator and updater are set to
            // the logged-in user.
            DataRow drSale = m_saleMkDbObject.GetEmptyDataTable().NewRow();
            drSale["midx"] = _saleDetRow["midx"];
            drSale["seq"] = _saleDetRow["seq"];
            drSale["mk_site"] = drSaleStay["mk_site"];
            drSale["mk_pname"] = drSaleStay["mk_pname"];
            drSale["mk_opname"] = drSaleStay["mk_opname"];
            drSale["mk_ordtime"] = drSaleStay["mk_ordtime"];
            drSale["mk_paytime"] = drSaleStay["mk_paytime"];
            drSale["mk_coltime"] = drSaleStay["mk_coltime"];
            drSale["mk_qnt"] = drSaleStay["mk_qnt"];
            drSale["mk_total"] = drSaleStay["mk_total"];
            drSale["mk_buyid"] = drSaleStay["mk_buyid"];
            drSale["mk_buyname"] = drSaleStay["mk_buyname"];
            drSale["mk_buytelno"] = drSaleStay["mk_buytelno"];
            drSale["mk_buyhpno"] = drSaleStay["mk_buyhpno"];
            drSale["mk_receivname"] = drSaleStay["mk_receivname"];
            drSale["mk_receivtelno"] = drSaleStay["mk_receivtelno"];
            drSale["mk_receivhpno"] = drSaleStay["mk_receivhpno"];
            drSale["mk_deltype"] = drSaleStay["mk_deltype"];
            drSale["mk_delprice"] = drSaleStay["mk_delprice"];
            drSale["mk_delzip"] = drSaleStay["mk_delzip"];
            drSale["mk_deladdr"] = drSaleStay["mk_deladdr"];
            drSale["mk_delmsg"] = drSaleStay["mk_delmsg"];
            drSale["mk_delname"] = drSaleStay["mk_delname"];
            drSale["mk_invoice"] = _saleInvoiceRow["invoiceno_det_moto"];
            drSale["mk_caution"] = drSaleStay["mk_caution"];
            drSale["mk_ordno"] = drSaleStay["mk_ordno"];
            drSale["mk_pcode"] = drSaleStay["mk_pcode"];
            drSale["mk_sitecode"] = drSaleStay["mk_sitecode"];
            drSale["mk_siteordno"] = drSaleStay["mk_siteordno"];
            drSale["mk_sitepcode"] = drSaleStay["mk_sitepcode"];
            drSale["mk_add"] = drSaleStay["mk_add"];
            drSale["mk_opprice"] = drSaleStay["mk_opprice"];
            drSale["mk_addprice"] = drSaleStay["mk_addprice"];
            drSale["mk_price"] = drSaleStay["mk_price"];
            drSale["mk_amount"] = drSaleStay["mk_amount"];
            drSale["mk_fixdate"] = drSaleStay["mk_fixdate"];
            drSale["mk_realprodnm"] = drSaleStay["mk_realprodnm"];
            drSale["data_creator"] = GVar.LoginUser.UserCode;
            drSale["data_updater"] = GVar.LoginUser.UserCode;

            // If the insert fails, the order row stays in the table and a later detail line can
            // still claim it.
            if (!m_saleMkDbObject.InsertRow(drSale))
            {
                return;
            }

            // The matched order row is removed only after a successful insert, so one order row is
            // linked to at most one detail line.
            _saleStayTable.Rows.Remove(drSaleStay);
        }

        /// <summary>
        /// The sender list is reloaded after the modal editor closes, so senders added or renamed
        /// there appear in the combo box at once.
        /// </summary>
        private void btnInvoiceSenderManage_Click(object sender, RoutedEventArgs e)
        {
            BramezaSaleInvoiceSenderManageWindow invoiceSenderWindow = new BramezaSaleInvoiceSenderManageWindow();
            invoiceSenderWindow.ShowDialog();
            InitInvoiceSender();
        }

        private void InitInvoiceSender()
        {
            // The current selection is passed back to Fill so it can be kept after the refill.
            // When nothing is selected, -1 is passed.
            object selectedValue = -1;
            if (this.cmbSaleInvoiceSender.SelectedValue != null)
            {
                selectedValue = this.cmbSaleInvoiceSender.SelectedValue;
            }

            J3Main.Modules.FillComboBoxUtil.Fill(
                this.cmbSaleInvoiceSender,
                J3Main.DbObject.BramezaSaleInvoiceSenderTable.GetFillComboBoxData(),
                J3Main.Modules.FillComboBoxUtil.TopItemType.UNKNOWN,
                selectedValue);
        }

        // 통합매출 상품매핑 찾기
        private DataRow FindProdSyncSaleStay(int _pcode, DataRow[] _saleStayRows, int _seq = -1, double _qty = -1)
        {
            // Returns the order row to link with product _pcode, or null when the product has no
            // name mappings or no order row matches. GetMappingProd_Sale returns a copy, so
            // clearing it at the end leaves the shared cache untouched.
            DataRow result = null;
            DataTable dtMappingProd = GetMappingProd_Sale(_pcode);
            if (dtMappingProd == null || dtMappingProd.Rows.Count == 0)
            {
                return result;
            }

            // In this mode the first order row whose product and option names appear together in a
            // mapping row wins, whatever its seq or quantity.
            if (_seq == -1)     // 온라인 주문건 우선으로 매핑될수있도록(출력된 상품 하나만)
            {
                for (int i = 0; i < _saleStayRows.Length; i++)
                {
                    DataRow drSaleStay = _saleStayRows[i];
                    // Product and option names are pasted into the filter text with apostrophes
                    // doubled, so the Select expression stays valid.
                    if (dtMappingProd.Select(string.Format("prodname = '{0}' AND opname = '{1}'", drSaleStay["mk_pname"].ToString().Replace("'", "''"), drSaleStay["mk_opname"].ToString().Replace("'", "''"))).Length == 0)
                    {
                        continue;
                    }

                    result = drSaleStay;
                    break;
                }
            }
            else        // 수기주문건 우선으로 매핑될수있도록(seq기반 seq가 일치하는 리스트)
            {
                // Collects the positions of every order row that matches both by names and by the
                // invoice detail seq. Only these positions are looked at in the quantity pass.
                List<int> indexes = new List<int>();
                for (int i = 0; i < _saleStayRows.Length; i++)
                {
                    DataRow drSaleStay = _saleStayRows[i];
                    if (dtMappingProd.Select(string.Format("prodname = '{0}' AND opname = '{1}'", drSaleStay["mk_pname"].ToString().Replace("'", "''"), drSaleStay["mk_opname"].ToString().Replace("'", "''"))).Length == 0)
                    {
                        continue;
                    }

                    if (GMod.ConvertToInt(drSaleStay["seq"]) != _seq)
                    {
                        continue;
                    }

                    indexes.Add(i);
                }
                if (indexes.Count > 0)
                {
                    // 수량을 이용한 매칭(ex)2,1 ~> 상온-2,상온-1)
                    for (int i = 0; i < indexes.Count; i++)
                    {
                        DataRow drSaleStay = _saleStayRows[indexes[i]];
                        // Quantity breaks ties between candidates. If candidates have quantities 2
                        // and 1 and _qty is 1, the second candidate is chosen.
                        if (GMod.ConvertToDouble(drSaleStay["mk_qnt"]) != _qty)
                        {
                            continue;
                        }

                        result = drSaleStay;
                        break;
                    }

                    // When no candidate has the exact quantity, the first candidate is used, so a
                    // line with a matching name and seq is still mapped.
                    if (result == null)
                    {
                        result = _saleStayRows[indexes[0]];
                    }
                }
                indexes.Clear();
                indexes = null;
            }
            dtMappingProd.Rows.Clear();
            dtMappingProd = null;
            return result;
        }

        private void btnImportData_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Application.Current.MainWindow).MdiChildShow(new MarsaSaleInvoiceOutPutImportUC());
        }

        private void cmbIsSaleType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changes with no previous item (the initial selection) and changes made before the
            // controls finish initialising are ignored, so loading the form does not overwrite the
            // saved setting.
            if (e.RemovedItems.Count == 0 || !m_bIsInitControls)
            {
                return;
            }

            // The combo box index is saved as text under the form's settings key and restored from
            // there.
            m_cfgForm.SetValue("매출처리여부", this.cmbIsSaleType.SelectedIndex.ToString());
        }

        private void txtPname_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void chkSenderChanged_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so the stored text is True or False.
            m_cfgForm.SetValue("송장출력_발송자를주문자로변경", this.chkSenderChanged.IsChecked.ToString());
        }

        private void btnSenderChangedHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("적용업체\n - 스마트스토어(seller-a@mail.example)\n - 지마켓(seller-b)\n - 나100샵(lansatro)\n - 이지웰샵\n\n위의 4개업체에만 적용되는 설정입니다.", this.chkSenderChanged.Content.ToString());
        }

        // 발송자를 주문자로 변경할 플레이오토 주문 조회
        private DataTable GetSenderChangePlayautoTable(DataTable _dtTable)
        {
            // Field<int> requires midx to be a non-null integer column in every row of the input
            // table.
            int[] arrMidxs = _dtTable.Select().Select(r => r.Field<int>("midx")).ToArray();

            // For each invoice midx, returns one buyer name from market orders made on two fixed
            // site code and account pairs. MAX picks a single name when an invoice links to
            // several order rows.
            string cmdText = "SELECT sd.midx, MAX(mss.mk_buyname) AS mk_buyname";
            cmdText += " FROM marsa_sale_stay AS mss";
            cmdText += " INNER JOIN playauto20_marsa_ss pmss ON mss.midx = pmss.midx";
            cmdText += " INNER JOIN playauto20_custmap pc ON mss.mk_sitecode = pc.site_code AND mss.mk_site_id = pc.site_id";
            cmdText += " INNER JOIN marsa_sale_invoiceno_sd AS sd ON mss.midx = sd.smidx";
            cmdText += " WHERE ((pc.site_code ='A077' AND pc.site_id ='seller-a@mail.example') OR (pc.site_code ='A006' AND pc.site_id = 'seller-b'))";
            cmdText += " AND sd.midx IN (" + string.Join(",", arrMidxs) + ")";
            cmdText += " GROUP BY sd.midx";

            return GVar.Db.GetDataTable(cmdText, true);
        }

        // 발송자를 주문자로 변경할 엑셀 주문 조회
        private DataTable GetSenderChangeExcelTable(DataTable _dtTable)
        {
            int[] arrMidxs = _dtTable.Select().Select(r => r.Field<int>("midx")).ToArray();

            // Does the same for imported order rows, limited by a fixed input_type value and two
            // fixed mk_site names, and returns one buyer name per invoice midx.
            string cmdText = "SELECT sd.midx, MAX(mss.mk_buyname) AS mk_buyname";
            cmdText += " FROM marsa_sale_stay AS mss";
            cmdText += " INNER JOIN marsa_sale_invoiceno_sd AS sd ON mss.midx = sd.smidx";
            cmdText += string.Format(" WHERE mss.input_type = {0}", 91);
            cmdText += " AND mss.mk_site IN ('lansatro3PL-이지웰샵-dravabex', 'lansatro3PL-나100샵')";
            cmdText += " AND sd.midx IN (" + string.Join(",", arrMidxs) + ")";
            cmdText += " GROUP BY sd.midx";

            return GVar.Db.GetDataTable(cmdText, true);
        }

        // 발송자명 설정(주문자 또는 기본 발송자)
        private void UpdateSenderChangedTable(DataTable _dtTable, string _defaultSenderName)
        {
            // The sender_name column is added on the first call only, so repeated calls reuse it.
            if (!_dtTable.Columns.Contains("sender_name"))
            {
                _dtTable.Columns.Add("sender_name", typeof(string));
            }

            DataTable dtPlayauto = GetSenderChangePlayautoTable(_dtTable);
            DataTable dtExcel = GetSenderChangeExcelTable(_dtTable);
            int nMidx = -1;
            DataRow[] arrDr;
            // The checks run in order: the order-service buyer first, then the imported-order
            // buyer, then the default sender. An invoice found in both lookups takes the
            // order-service name.
            foreach (DataRow dr in _dtTable.Rows)
            {
                nMidx = GMod.ConvertToInt(dr["midx"]);
                if (dtPlayauto.Rows.Count > 0)
                {
                    arrDr = dtPlayauto.Select(string.Format("midx = {0}", nMidx));
                    if (arrDr != null && arrDr.Length > 0)
                    {
                        dr["sender_name"] = arrDr[0]["mk_buyname"];
                        continue;
                    }
                }

                if (dtExcel.Rows.Count > 0)
                {
                    arrDr = dtExcel.Select(string.Format("midx = {0}", nMidx));
                    if (arrDr != null && arrDr.Length > 0)
                    {
                        dr["sender_name"] = arrDr[0]["mk_buyname"];
                        continue;
                    }
                }

                dr["sender_name"] = _defaultSenderName;
            }
            // AcceptChanges clears the row states, so these name assignments are not treated as
            // unsaved edits.
            _dtTable.AcceptChanges();
        }

        // 송장 상품 불러오기(수기 출력)
        private void LoadInvoiceProd_Sale(int[] _midxs)
        {
            // Loads the header, detail and product data for every listed invoice into one cached
            // table, ordered by invoice and detail seq.
            string cmdText = string.Empty;

            cmdText = "SELECT";
            cmdText += " b.midx, b.seq, a.ccode, a.ocode, a.consignee_name, a.consignee_zipcode, a.consignee_addr_m, a.consignee_addr_d,";
            cmdText += " a.consignee_telno, a.consignee_hpno, a.transport_msg, a.shipcharge, a.invoiceno_det_moto, a.invoiceno_frt_dv_cd,";
            cmdText += " a.invoiceno_box_type_cd, b.pcode, b.pname, b.pnorm, b.qty, b.price, b.box_price, b.sup_amt, b.vat, b.dc, b.tot_amt,";
            // A missing sale link becomes 0 through IFNULL. Other checks on this screen compare
            // midx_sale with 0 to tell whether an invoice has been through sale processing.
            cmdText += " b.tax_type, b.scode, b.box_qty, b.pce_qty, b.bowl_qty, p.set_yn, IFNULL(a.midx_sale,0) AS midx_sale";
            cmdText += " , p.packqty, p.bowlpackqty";        // 묶음 단위
            cmdText += " FROM marsa_sale_invoiceno_m AS a";
            cmdText += " INNER JOIN marsa_sale_invoiceno_d AS b ON a.midx = b.midx";
            cmdText += " INNER JOIN product_m AS p ON b.pcode = p.code";
            cmdText += " WHERE";
            cmdText += " a.midx IN (" + string.Join(",", _midxs) + ")";
            cmdText += " ORDER BY b.midx, b.seq";

            // The previous cache is disposed before it is replaced, so each load holds only the
            // invoices requested last.
            if (m_dtInvoiceProd_Sale != null)
            {
                m_dtInvoiceProd_Sale.Dispose();
                m_dtInvoiceProd_Sale = null;
            }
            m_dtInvoiceProd_Sale = GVar.Db.GetDataTable(cmdText, true);
            // The (midx, seq) primary key lets the cache find a detail line by its key pair.
            GVar.Db.CreateTablePrimaryKey(m_dtInvoiceProd_Sale, new string[] { "midx", "seq" });
        }

        private DataTable GetInvoiceProd_Sale(int _midx)
        {
            // Returns null when the cache is empty or the invoice is absent. The empty-array check
            // matters because CopyToDataTable throws on an empty sequence.
            if (m_dtInvoiceProd_Sale == null || m_dtInvoiceProd_Sale.Rows.Count == 0)
            {
                return null;
            }

            var findRows = m_dtInvoiceProd_Sale.AsEnumerable().Where(r => r.Field<int>("midx") == _midx).ToArray();
            if (findRows == null || findRows.Length == 0)
            {
                return null;
            }
                

            return findRows.CopyToDataTable();
        }

        // 미매핑 리스트 불러오기(수기출력)
        private void LoadMappingProd_Sale(int[] _pcodes)
        {
            // Loads the product and option name mappings for the listed product codes, skipping
            // products whose hidden flag is set. FindProdSyncSaleStay reads this cache through
            // GetMappingProd_Sale.
            string cmdText = string.Empty;

            cmdText += "SELECT a.*";
            cmdText += " FROM marsa_prod_stay_sync AS a";
            cmdText += " INNER JOIN product_m AS p ON p.code = a.pcode";
            cmdText += " WHERE a.pcode IN (" + string.Join(",", _pcodes) + ")";
            cmdText += " AND p.hidden = 0";

            if (m_dtMappingProd_Sale != null)
            {
                m_dtMappingProd_Sale.Dispose();
                m_dtMappingProd_Sale = null;
            }
            m_dtMappingProd_Sale = GVar.Db.GetDataTable(cmdText, true);
        }

        private DataTable GetMappingProd_Sale(int _pcode)
        {
            if (m_dtMappingProd_Sale == null || m_dtMappingProd_Sale.Rows.Count == 0)
            {
                return null;
            }

            // Copies out the mapping rows for one product code. Null means the product has no
            // mappings, and FindProdSyncSaleStay then returns null.
            var findRows = m_dtMappingProd_Sale.AsEnumerable().Where(r => r.Field<int>("pcode") == _pcode).ToArray();
            if (findRows == null || findRows.Length == 0)
            {
                return null;
            }

            return findRows.CopyToDataTable();
        }

        // 오픈마켓 주문정보 불러오기(금형출력)
        private void LoadSaleStay_Sale(int[] _midxs)
        {
            // Each order row is joined to every detail line of its invoice and tagged with that
            // line's seq. An invoice with 2 detail lines and 3 order rows gives 6 rows, so
            // FindProdSyncSaleStay can filter candidates by seq.
            string cmdText = string.Empty;

            cmdText += "SELECT d.seq, ms.*";
            cmdText += " FROM marsa_sale_invoiceno_m m";
            cmdText += " INNER JOIN marsa_sale_invoiceno_d d ON m.midx = d.midx";
            cmdText += " INNER JOIN (";
            // Inside the subquery, smidx is the invoice midx aliased from m. GetSaleStay_Sale
            // filters on this column to get an invoice's order rows.
            cmdText += " SELECT m.midx AS smidx, mss.*";
            cmdText += " FROM marsa_sale_stay mss";
            cmdText += " INNER JOIN marsa_sale_invoiceno_sd sd ON mss.midx = sd.smidx";
            cmdText += " INNER JOIN marsa_sale_invoiceno_m m ON sd.midx = m.midx";
            cmdText += " WHERE m.midx IN (" + string.Join(",", _midxs) + ")";

            cmdText += ") AS ms ON ms.smidx = m.midx";
            cmdText += " WHERE m.midx IN (" + string.Join(",", _midxs) + ")";
            
            if (m_dtSaleStay_Sale != null)
            {
                m_dtSaleStay_Sale.Dispose();
                m_dtSaleStay_Sale = null;
            }
            m_dtSaleStay_Sale = GVar.Db.GetDataTable(cmdText, true);
        }

        private DataTable GetSaleStay_Sale(int _midx)
        {
            if (m_dtSaleStay_Sale == null || m_dtSaleStay_Sale.Rows.Count == 0)
            {
                return null;
            }

            // Returns a copy of the cached order rows for one invoice, or null when there are
            // none. The caller can remove rows from the copy without changing the cache.
            var findRows = m_dtSaleStay_Sale.AsEnumerable().Where(r => r.Field<int>("smidx") == _midx).ToArray();

            if (findRows == null || findRows.Length == 0)
            {
                return null;
            }

            return findRows.CopyToDataTable();
        }

        private void btnDelAll_Click(object sender, RoutedEventArgs e)
        {
            // The whole batch is refused if any selected row fails validation, so cancellation
            // never covers only part of a selection for that reason.
            if (!IsDelAllValid())
            {
                return;
            }

            if (MsgBox.ShowYesNo("선택한 송장을 정말 취소할까요?", "일괄송장취소") == MessageBoxResult.No)
            {
                return;
            }

            int nSelCnt = this.dataGrid1.SelectedItems.Count;
            string sErrMsg = string.Empty;
            int nOK = 0;

            // Failures from this run are collected in m_dtTable_Err and listed together after the
            // loop.
            m_dtTable_Err.Clear();
            this.Cursor = Cursors.Wait;
            MjWpfForms.ProgressDialog pd = new MjWpfForms.ProgressDialog();
            pd.Show(Owner, "[송장취소] 진행중...", Convert.ToDouble(nSelCnt));
            for (int i = 0; i < nSelCnt; i++)
            {
                pd.Increase();
                DataRow dr = ((DataRowView)this.dataGrid1.SelectedItems[i]).Row;
                // A row counts as a success once it has an invoice number and was not created by
                // import. Any other failure is recorded with its message.
                if (CjInvoiceno_Cancel(dr, out sErrMsg))
                {
                    nOK++;
                }
                else
                {
                    SetErrDataTable_Del(dr, sErrMsg);
                }
            }

            pd.Close();
            pd = null;
            this.Cursor = Cursors.Arrow;

            // The summary reports how many succeeded. For example, if 10 are selected and 8
            // succeed, it reads 10건 중 8건 성공, and the failure list opens.
            if (nSelCnt == nOK)
            {
                MsgBox.ShowInformation("[일괄송장취소] 처리가 완료되었습니다.", "");
            }
            else
            {
                string strMsg = string.Empty;
                
                strMsg = "※ 처리대상 " + nSelCnt.ToString() + "건 중 " + nOK.ToString() + "건 성공";
                ShowErrDataTable_Del(strMsg);
            }
        }

        // 송장 일괄 취소 마감완료된 선택한 그리드 rows 재확인
        private bool IsDelAllValid()
        {
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation("송장을 선택해주세요.", "");
                return false;
            }

            int nSelCnt = this.dataGrid1.SelectedItems.Count;
            for (int i = 0; i < nSelCnt; i++)
            {
                DataRow dr = ((DataRowView)this.dataGrid1.SelectedItems[i]).Row;
                // The checks compare the text form with "0". A DBNull value becomes empty text and
                // is also rejected.
                if (dr["midx_sale"].ToString() != "0")
                {
                    MsgBox.ShowInformation("매출처리된 송장은 제외하고 선택해주세요.", "");
                    return false;
                }

                if (dr["inspection_type"].ToString() != "0")
                {
                    MsgBox.ShowInformation("패킹검수된 송장은 제외하고 선택해주세요.", "");
                    return false;
                }

            }

            return true;
        }

        private bool CjInvoiceno_Cancel(DataRow _row, out string _error)
        {
            string cmdText = string.Empty;
            bool mResult = false;

            string sOldInvcNo = string.Empty;
            _error = string.Empty;

            // One timestamp is taken for the whole call, so every header row cleared here gets the
            // same cancel date.
            string sDay = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            DataRow dr = _row;

            sOldInvcNo = dr["invoiceno_det_moto"].ToString();
            if (sOldInvcNo == "")
            {
                _error = string.Format("송장번호가 없음({0}, {1})", _row["consignee_name"], _row["consignee_address"]);
                return false;
            }

            // Invoices created by import (is_direct_stay = 1) are refused with a message and left
            // unchanged.
            if (dr["is_direct_stay"].ToString() == "1")
            {
                _error = "가져오기로 생성한 송장";
                return false;
            }

            // Finds the grid rows that carry this invoice number and midx. Each one's header is
            // cleared in the database and then mirrored in memory.
            DataRow[] r = m_dtTable.Select("invoiceno_det_moto = '" + sOldInvcNo + "' AND midx = " + dr["midx"].ToString());

            if (r.Length > 0)
            {
                for (int i = 0; i < r.Length; i++)
                {
                    cmdText = "UPDATE marsa_sale_invoiceno_m SET";
                    cmdText += " invoiceno_det_moto = ''";
                    cmdText += " , invoice_cancel_date = '" + sDay + "'";
                    cmdText += " , p_clsfcd = ''";
                    cmdText += " WHERE";
                    cmdText += " midx = " + r[i]["midx"].ToString();

                    // The in-memory row changes only when the database update touched a row.
                    // AcceptChanges keeps the grid row from showing as edited.
                    if (GVar.Db.ExecuteNonQuerySilent(cmdText) > 0)
                    {
                        mResult = true;

                        r[i]["invoiceno_det_moto"] = "";
                        r[i]["invoice_cancel_date"] = sDay;
                        r[i]["p_clsfcd"] = "";
                        r[i].AcceptChanges();
                        // The linked order data is updated with an empty invoice number, matching
                        // the cleared header.
                        UpdateStaySaleInvoice(int.Parse(r[i]["midx"].ToString()), "");   // 원본 정보 갱신
                    }
                }

                // The courier's waybill entry is deleted only after at least one header was
                // cleared. Backslashes and apostrophes are escaped for the SQL literal.
                if (mResult)
                {
                    cmdText = "DELETE FROM cj_invoice WHERE invc_no = '" + sOldInvcNo.Replace("\\", "\\\\").Replace("'", "''") + "'";       // CJ-대한통운 운송장입력 취소
                    GVar.Db.ExecuteNonQuerySilent(cmdText);
                }
            }

            // Returns true once the two early checks pass, whether or not a header row was found
            // or updated.
            return true;
        }

        private void SetErrDataTable_Del(DataRow _nRow, string _sMsg)
        {
            // Failure rows are identified by their invoice number column when they are added to
            // the error table.
            SetErrDataTable(_nRow, "invoiceno_det_moto", _sMsg);
        }

        private void ShowErrDataTable_Del(string _sMsg)
        {
            ShowErrDataTable(_sMsg, m_dtTable_Err, 14);
        }

        // 금형 인쇄(Image Print)
        private void PrintReceipt(System.Data.DataTable _dtTable, System.Data.DataTable _dtProdTable, Dictionary<string, string> _dicInvoiceNumberPageNumbers = null, string _siteNames = "'torbevan'")
        {
            // Without a configured receipt printer, nothing is queried or printed.
            if (string.IsNullOrEmpty(Settings.Default.Printer_Receipt))
            {
                return;
            }

            // Loads the market order rows for the given invoices, with each invoice's midx and
            // deal date added under m_-prefixed names.
            int[] arrMidxs = _dtTable.AsEnumerable().Select(r => r.Field<int>("midx")).ToArray();
            string strCmd = "SELECT m.midx AS m_midx, m.dealdate AS m_dealdate, mss.*";
            strCmd += " FROM marsa_sale_stay mss";
            strCmd += " INNER JOIN marsa_sale_invoiceno_sd sd ON mss.midx = sd.smidx";
            strCmd += " INNER JOIN marsa_sale_invoiceno_m m ON sd.midx = m.midx";
            strCmd += " WHERE m.midx IN (" + string.Join(",", arrMidxs) + ")";

            // _siteNames is pasted into an SQL IN list as written, so it must already be a
            // comma-separated list of quoted names. A null or empty value removes the site filter.
            if (!string.IsNullOrEmpty(_siteNames))
            {
                strCmd += " AND mss.mk_site IN (" + _siteNames + ")";
            }

            DataTable dtSearch = GVar.Db.GetDataTable(strCmd, true);
            if (dtSearch == null || dtSearch.Rows.Count == 0)
            {
                return;
            }

            // UpdateSpecialPrice is given the order rows and the product table before any print
            // data is built.
            UpdateSpecialPrice(dtSearch, _dtProdTable);

            // Any earlier options window is closed before a new one is created, so only one is
            // open at a time.
            if (m_receiptOptions != null)
            {
                m_receiptOptions.Close();
            }
            m_receiptOptions = new ReceiptOptionWindow(-1 /*nSiteSeq*/, false);

            // 출력 옵션
            m_receiptOptions.IsPrintSlipBigo = true;
            m_receiptOptions.PrintSlipBigo = 0; // 납품처비고
            m_receiptOptions.IsPrintFromInfo = true;
            m_receiptOptions.IsPrintFromTel = true;
            m_receiptOptions.IsPrintToTel = true;
            m_receiptOptions.IsProjectNameView = false;     // 프로젝트 안보이게
            m_receiptOptions.IsProjectInfoView = false;     // 프로젝트 정보 안보이게
            m_receiptOptions.IsPrintReceive = false;        // 프로젝트 영수 문구 안보이게
            m_receiptOptions.IsCustBankBook = false;        // 거래처 계좌 안보이게
            m_receiptOptions.IsPrintBankbook = false;       // 매출처 계좌 안보이게
            m_receiptOptions.IsUseNotice = false;           // 공지사항 안보이게
            m_receiptOptions.IsUseNote_Brameza = false;       // 추가 문구 안보이게
            m_receiptOptions.IsPrintTotalAmount = true;     // 합계금액
            m_receiptOptions.IsPrintSupplyPriceVat = true;  // 공급가액 + VAT
            m_receiptOptions.IsPrintAmount = true;          // 공급가액
            m_receiptOptions.IsPrintVat = true;             // VAT

            m_receiptOptions.PrintVatRemarksType = 0;   // VAT 문구(없음)
            m_receiptOptions.IsPrintPrice = true;           // 금액

            m_receiptOptions.IsPrintDealdate = true;        // 전표일자
            m_receiptOptions.IsPrintIssueDate = true;       // 발행일자
            m_receiptOptions.IsPrintIssueDay = true;        // 발행(요일)일자
            m_receiptOptions.IsFreeIssueDate = false;       // 발행자유일자(yyyy-MM-dd)

            List<PrintData> pdetailArray = new List<PrintData>();

            // GetPrintData fills pdetailArray and returns a row count. A count of zero ends the
            // method before the preview window is created.
            int nInvoiceRowCnt = GetPrintData(_dtTable, _dtProdTable, dtSearch, pdetailArray, _dicInvoiceNumberPageNumbers, 21);
            if (nInvoiceRowCnt == 0)
            {
                return;
            }

            PrintPreviewWindow previewPrint = new PrintPreviewWindow(true);
            previewPrint.Owner = Owner;
            previewPrint.m_PrintName = m_receiptOptions.PrinterName;
            previewPrint.m_bizmode = BizMode.SALE;
            // m_bPreviewSkip is set, and ShowDialog still blocks until the preview window closes.
            previewPrint.m_bPreviewSkip = true;

            BaseClasses.ReceiptPrint receiptPrint = new BaseClasses.ReceiptPrint(m_receiptOptions, nInvoiceRowCnt, pdetailArray);
            receiptPrint.IsBizMode = BizMode.SALE;
            receiptPrint.PrintRcpt(previewPrint, 7, 0, false);   // 롯데 운송장
            previewPrint.ShowDialog();
            if (previewPrint != null)
            {
                if (previewPrint.Document != null)
                {
                    // Pages are cleared after the dialog closes, releasing the rendered receipt
                    // images.
                    previewPrint.Document.ClearAllPages();
                }
                previewPrint = null;
            }

            // The options window is closed at the end, so the next print starts from a new one.
            if (m_receiptOptions != null)
            {
                m_receiptOptions.Close();
            }
        }
    }
}
