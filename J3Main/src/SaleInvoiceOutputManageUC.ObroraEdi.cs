/*
 * Drives the Obrora delivery path and the _hj batch updates for the invoice output screen.
 * Edi_Obrora_Print asks ModObroraDelivery for print rows, validates each one, assigns any missing
 * invoice numbers and transmits rows in state 0. It then calls Edi_Obrora_After to store the
 * obrora_invoice record and write the number back into the detail and master tables. The numbers
 * that succeed accumulate in m_sPrintinvoice, which ObroraInvoicePrint turns into print queries
 * for ObroraInvoicePrintInit to preview. m_dtTable_CjKey must hold the delivery key row before
 * printing; CellButtonClick_Obrora loads it lazily for tracking, and FlushHanjinPendingUpdates_hj
 * writes queued waybill numbers in a few batched UPDATE statements.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Drawing.Printing;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.BaseClasses;
using J3Main.DbObject;
using MjWpfForms;
using DevExpress.Xpf.Grid;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Printing;
using J3Main.Properties;
using System.Net.Http;
using System.Net.Http.Headers;
using MjLib;
using System.Text;
using DevExpress.Data;
using BCrypt.Net;

namespace J3Main
{
    /// <summary>
    /// 송장출력에 대하여 
    /// 송장출력하는 모든 처리를 총괄적으로 관리(출력, 프린트 등)하는 class
    /// </summary>
    public partial class SaleInvoiceOutputManageUC : MdiChildCommon
    {
        /// <summary>
        /// Requires m_dtTable_CjKey to hold at least one row, because its first row is passed to
        /// ModObroraDelivery and supplies jobCustCd for new invoice numbers.
        /// </summary>
        private void Edi_Obrora_Print(DataTable _dtTable, DataTable _dtOrderTable)
        {
            int nRow;
            DataTable dtPrint;
            string sErrMsg;

            string sInvNo = string.Empty;               // 송장번호

            // Only the obrora_invoice schema is needed here. Edi_Obrora_After clears this table
            // and adds one row per transmitted invoice to pass to ObroraInvoiceTable.
            m_dtTable_Cj_Base = null;
            m_dtTable_Cj_Base = GVar.Db.GetDataTable("SELECT * FROM obrora_invoice WHERE invNo = -1");

            string strToday = GVar.ConfigDB.GetValue("송장접수일자", "");
            string strPickReqYmd = DateTime.Now.ToString("yyyy-MM-dd");

            // The error table is emptied so that ShowErrDataTable reports only this run's
            // failures.
            m_dtTable_Err.Clear();

            double nTotCnt, nCnt;

            // 송장출력자료 생성
            var waitDialog = new WaitDialog(Owner, "송장출력자료 생성중...");
            // A false result ends with a message box. A true result with a null dtPrint ends
            // silently with nothing transmitted.
            bool nRtn = ModObroraDelivery.Obrora_DeliveryTrans_Ord_Total(_dtTable, _dtOrderTable, m_dtTable_CjKey.Rows[0], out dtPrint, true);
            waitDialog.Close();

            if (nRtn)
            {
                if (dtPrint != null)
                {
                    // m_sPrintinvoice is reset on every run, so ObroraInvoicePrint prints only
                    // invoices transmitted by this call.
                    m_sPrintinvoice = string.Empty;
                    // nTotCnt counts every print row and nCnt counts only those transmitted. For
                    // example, 10 rows with 2 failing validation give "8 of 10" and open the error
                    // list instead of the float message.
                    nTotCnt = double.Parse(dtPrint.Rows.Count.ToString());
                    nCnt = 0;

                    var progressDialog = new ProgressDialog();
                    progressDialog.Show(Owner, "송장출력[EDI연동]중...", nTotCnt);

                    for (nRow = 0; nRow < dtPrint.Rows.Count; nRow++)
                    {
                        DataRow nRow2 = dtPrint.Rows[nRow];
                        sErrMsg = string.Empty;

                        //Input정보 체크(수하물, 수화인 정보 체크)
                        if (!CheckRcvrInfoYn_Obrora(nRow2, out sErrMsg))
                        {
                            SetErrDataTable(nRow2, sErrMsg);
                        }
                        else
                        {
                            // 신규 송장번호 발행
                            if (nRow2["invNo"].ToString() == "")
                            {
                                sInvNo = string.Empty;
                                sInvNo = ModObroraDelivery.GetNewInvoiceNo(m_dtTable_CjKey.Rows[0]["jobCustCd"].ToString());

                                if (sInvNo != "")
                                {
                                    // 송장번호 드롭
                                    nRow2["invNo"] = sInvNo;

                                    nRow2.AcceptChanges();
                                }
                            }

                            // A row left without a number stops the whole run. Rows already
                            // transmitted stay saved, but the result message and automatic
                            // printing are skipped.
                            if (nRow2["invNo"].ToString() == "")
                            {
                                MessageBox.Show("송장번호를 생성하지 못하였습니다\n\n확인 후 다시 시도하여 주십시오.", "확인");

                                progressDialog.Close();
                                return;
                            }
                            nRow2.AcceptChanges();

                            sErrMsg = string.Empty;

                            // Only state 0 is transmitted. State 1 and any other value are
                            // reported as already sent or already cancelled, and nothing is sent
                            // again.
                            if (int.Parse(nRow2["state"].ToString()) == 0)
                            {
                                // Obrora EDI전송작업
                                if (ModObroraDelivery.TransRegBook(nRow2, out sErrMsg, false))
                                {
                                    // Builds a comma-separated list of quoted numbers with single
                                    // quotes doubled, such as "'1001', '1002'", which
                                    // ObroraInvoicePrint places directly inside SQL IN clauses.
                                    if (m_sPrintinvoice == "")
                                        m_sPrintinvoice = "'" + nRow2["invNo"].ToString().Replace("'", "''") + "'";
                                    else
                                        m_sPrintinvoice = m_sPrintinvoice + ", '" + nRow2["invNo"].ToString().Replace("'", "''") + "'";

                                    // State is set to 1 before Edi_Obrora_After copies the row, so
                                    // the stored obrora_invoice record shows the invoice as
                                    // transmitted.
                                    nRow2["state"] = 1;
                                    nRow2.AcceptChanges();

                                    //  신규 송장번호로 업데이트(sale_d_invoice, sale_m 에 업데이트
                                    Edi_Obrora_After(nRow2);

                                    nCnt += 1;
                                }
                                else
                                {
                                    SetErrDataTable(nRow2, sErrMsg);
                                }
                            }
                            else
                            {
                                if (int.Parse(nRow2["state"].ToString()) == 1)
                                    sErrMsg = "해당송장번호 : [" + nRow2["INV_NO"].ToString() + "]는 이미 EDI전송완료된 상태입니다.";
                                else
                                    sErrMsg = "해당송장번호 : [" + nRow2["INV_NO"].ToString() + "]는 이미 EDI전송취소가 된 상태입니다.";

                                SetErrDataTable(nRow2, sErrMsg);
                            }
                        }
                    }
                    progressDialog.Close();

                    // Equal counts mean no row failed validation, numbering or transmission.
                    if (nTotCnt == nCnt)
                    {
                        MjWpfForms.FloatMsg.Show("※ 처리대상 " + nTotCnt.ToString() + "건 중 " + nCnt.ToString() + "건 성공", this, false, 1000);
                        dataGrid1.Focus();
                    }
                    else
                    {
                        ShowErrDataTable("※ 처리대상 " + nTotCnt.ToString() + "건 중 " + nCnt.ToString() + "건 성공");
                    }

                    // Printing starts automatically only when at least one row was sent and
                    // m_bAutoInvoicePrint is on.
                    if (nCnt > 0 && m_bAutoInvoicePrint)
                    {
                        // 송장출력
                        ObroraInvoicePrint();
                    }
                }
            }
            else
            {
                MessageBox.Show("송장출력정보가 생성되지 않았습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                return;
            }
        }

        /// <summary>
        /// 롯데택배보낼 내용이 유효한지 체크
        /// </summary>
        bool CheckRcvrInfoYn_Obrora(DataRow _nRow, out string _sErrMsg)
        {
            // Checks run in a fixed order, and the first failure sets _sErrMsg and returns false.
            // The order is receiver name, both phone columns (either one blank fails), zip,
            // address, and finally the result column, which must read exactly "success".
            _sErrMsg = string.Empty;

            if (_nRow["acperNm"].ToString() == "")
            {
                _sErrMsg = "수화인명은 필수입니다.";
                return false;
            }

            if (_nRow["acperTel"].ToString() == "" || _nRow["acperCpno"].ToString() == "")
            {
                _sErrMsg = "수화인 전화번호는 필수입니다." +
                           " 전화번호여부 및 형식을 확인하시길 바랍니다.";
                return false;
            }

            if (_nRow["zip_no"].ToString() == "")
            {
                _sErrMsg = "수화인 우편번호는 필수입니다.";
                return false;
            }

            if (_nRow["acperAdr"].ToString() == "")
            {
                _sErrMsg = "수화인 기본주소는 필수입니다.";
                return false;
            }

            if (_nRow["result"].ToString() != "success")
            {
                _sErrMsg = "수화인 주소가 잘못되었거나 해당 주소로 올바른 행정구역을 찾을수 없습니다.";              
                return false;
            }
           
            
            return true;
        }

        /// <summary>
        /// Shows delivery tracking for the invoice number on the focused grid row. Rows without a
        /// number, and group rows with negative handles, do nothing.
        /// </summary>
        private void CellButtonClick_Obrora()
        {
            DataTable dt = null;
            string ls_InvoiceNo = string.Empty;
            string ls_FareSctCd = string.Empty;

            if (dataGrid1.View.FocusedRowHandle < 0)
                return;

            var nRow = (dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle)
                                  as DataRowView).Row;

            ls_InvoiceNo = nRow["invoiceno_det_moto"].ToString();
            // The row's midx is passed as the third tracking argument.
            ls_FareSctCd = nRow["midx"].ToString();

            if (ls_InvoiceNo != "")
            {
                // The key table is loaded on first use. On failure it is set back to null so that
                // the next click tries again.
                if (m_dtTable_CjKey == null)
                {
                    if (!ModObroraDelivery.GetObroraDeliveryKeySetting(out m_dtTable_CjKey, true))
                    {
                        m_dtTable_CjKey = null;
                        return;
                    }
                }

                // The wait dialog is closed on both the failure path and the success path before
                // any other dialog opens.
                var waitDialog = new WaitDialog(System.Windows.Application.Current.MainWindow, "배송추척중..");
                if (!ModObroraDelivery.GetReqOneGdsTrc(m_dtTable_CjKey.Rows[0]["jobCustCd"].ToString(), ls_InvoiceNo, ls_FareSctCd, out dt))
                {
                    MessageBox.Show("배송추척자료를 가져오지 못하였습니다.", J3Main.Properties.Resources.Str01055);

                    waitDialog.Close();

                    return;
                }
                waitDialog.Close();

                // The tracking dialog opens only when the lookup returned at least one row.
                if (dt != null)
                    if (dt.Rows.Count > 0)
                        new CjReqTrcDialog(DeliveryCompany.OBRORA) { m_dtTable = dt, Owner = Owner }.ShowDialog();
            }
        }

        /// <summary>
        /// OBRORA 택배  송장출력
        /// </summary>
        private void ObroraInvoicePrint()
        {
            // Loads the obrora_invoice records named in m_sPrintinvoice, adds a page count per
            // invoice, reads the product lines, and passes both tables to ObroraInvoicePrintInit.
            // Nothing happens when the list is empty or no record is found.
            DataTable dtMaster;
            DataTable dtTable;

            string sSql = string.Empty;

            if (m_sPrintinvoice == string.Empty)
                return;

            sSql = "SELECT";
            sSql = sSql + " a.jobCustCd, a.pickReqYmd, a.ustRtgSctCd, a.ordSct, a.fareSctCd";
            sSql = sSql + " , a.ordNo, a.invNo, a.orglInvNo, a.state";
            sSql = sSql + " , a.snperNm, a.snperTel, a.snperCpno, a.snperZipcd, a.snperAdr";
            sSql = sSql + " , a.acperNm, a.acperTel, a.acperCpno, a.acperZipcd, a.acperAdr";
            sSql = sSql + " , a.boxTypCd, a.sumFare, a.dlvMsgCont, a.cusMsgCont";

            sSql = sSql + " , a.city_gun_gu, a.dong, a.area_no, a.zip_no, a.ship_fare, a.air_fare";
            sSql = sSql + " , a.tml_cd, a.tml_nm, a.filt_cd, a.brnshp_nm, a.bld_annm, a.emp_nm";
            sSql = sSql + " , a.lgtd, a.lttd, a.dlv_msg, a.bdpkSctCd, a.bdpkKey, bdpkRpnSeq";
            
            sSql = sSql + " FROM obrora_invoice AS a";
            sSql = sSql + " WHERE ";

            sSql = sSql + " a.invno IN (" + m_sPrintinvoice + ")";
            sSql = sSql + " ORDER BY a.invno";

            dtMaster = GVar.Db.GetDataTable(sSql);
            if (dtMaster != null)
                if (dtMaster.Rows.Count > 0)
                {
                    // -----------------------------------------------------------
                    // 품목 행 개수
                    // -----------------------------------------------------------
                    var col_prdt_count = new DataColumn("c_count", typeof(double));
                    // Every invoice defaults to 1, so an invoice with no sale_d lines still counts
                    // as one page.
                    col_prdt_count.DefaultValue = 1;
                    dtMaster.Columns.Add(col_prdt_count);

                    sSql = "SELECT";
                    sSql = sSql + " a.invoiceno_det_moto,";
                    // Counts the sale_d lines per invoice in blocks of 8, rounding up. For
                    // example, 17 lines give FLOOR(17/8)=2 plus 1 for the remainder, so 3 pages,
                    // while 16 lines give 2.
                    sSql = sSql + " FLOOR(COUNT(*) / 8) + CASE WHEN COUNT(*) MOD 8 > 0 THEN 1 ELSE 0 END AS cnt";
                    sSql = sSql + " FROM sale_d AS a";
                    sSql = sSql + " WHERE";
                    sSql = sSql + " a.invoiceno_det_moto IN (" + m_sPrintinvoice + ")";
                    sSql = sSql + " GROUP BY a.invoiceno_det_moto";

                    dtTable = GVar.Db.GetDataTable(sSql);
                    if (dtTable != null)
                        if (dtTable.Rows.Count > 0)
                            foreach (DataRow x in dtTable.Rows)
                            {
                                // The count is written only when exactly one master record has the
                                // number.
                                var nRow = dtMaster.Select(" invno = '" + x["invoiceno_det_moto"].ToString() + "'");
                                if (nRow.Length == 1)
                                {
                                    nRow[0]["c_count"] = double.Parse(x["cnt"].ToString());
                                    nRow[0].AcceptChanges();
                                }
                            }

                    DataTable dtProdTable = null;
                    // ------------------------------------------------------------
                    // 상세내역(택배송장에 들어갈 품목명)
                    // ------------------------------------------------------------
                    sSql = "SELECT";
                    sSql = sSql + " a.midx, a.seq, p.code2 AS pcode2, a.pname, a.pnorm, a.box_qty, a.bowl_qty, a.qty, a.invoiceno_det_moto";
                    // For three particular database users the query also joins sale_m and returns
                    // its remarks. The join is added under the same test, so the m alias exists
                    // only when remarks are selected.
                    if (GVar.Db.DbUser == "tenant_a" || GVar.Db.DbUser == "tenant_b" || GVar.Db.DbUser == "tenant_c")
                    {
                        sSql = sSql + ", m.remarks";
                    }
                    sSql = sSql + " FROM sale_d AS a";
                    sSql = sSql + " INNER JOIN product_m AS p ON a.pcode = p.code";
                    if (GVar.Db.DbUser == "tenant_a" || GVar.Db.DbUser == "tenant_b" || GVar.Db.DbUser == "tenant_c")
                    {
                        sSql = sSql + " INNER JOIN sale_m AS m ON a.midx=m.midx";
                    }
                    sSql = sSql + " WHERE";
                    sSql = sSql + " a.invoiceno_det_moto IN (" + m_sPrintinvoice + ")";
                    sSql = sSql + " ORDER BY a.midx, a.seq";
                    // Product lines come from sale_d only, ordered by midx and seq.
                    // ModObroraDelivery.ObroraInvoicePrint receives them as returned, which may be
                    // null.
                    dtProdTable = GVar.Db.GetDataTable(sSql);

                    ObroraInvoicePrintInit(dtMaster, dtProdTable);
                }
        }

        /// <summary>
        /// OBRORA 택배송장 출력
        /// </summary>
        void ObroraInvoicePrintInit(DataTable _dtTable
                                        , DataTable _dtProdTable)
        {
            // Opens a print preview for the given records. The saved Printer_Invoice setting takes
            // priority. Otherwise the default print queue name is used when GMod.DrivePrintYn is
            // true, and an empty name is used when it is false or there is no default queue.
            string sPrintName = string.Empty;

            PrintPreviewWindow pp = new PrintPreviewWindow(true);
            pp.Owner = Owner;

            if (GMod.DrivePrintYn())
            {
                sPrintName = new LocalPrintServer().DefaultPrintQueue?.FullName ?? string.Empty;
            }

            if (Settings.Default.Printer_Invoice == "")
                pp.m_PrintName = sPrintName;
            else
                pp.m_PrintName = Settings.Default.Printer_Invoice;

            pp.m_bPreviewSkip = false;
            pp.m_bAllalorInvoicePrintYn = true;

            // The wait cursor covers only building the pages. It is restored before the modal
            // preview opens.
            this.Cursor = Cursors.Wait;

            // The stored orientation setting is cast straight to PageOrientation, so it must hold
            // a valid value of that enum.
            pp.m_PageOrientation = (System.Printing.PageOrientation)Settings.Default.Printer_Invoice_PageOrientation;

            ModObroraDelivery.ObroraInvoicePrint(pp, _dtTable, _dtProdTable, false);

            this.Cursor = Cursors.Arrow;

            pp.ShowDialog();
        }

        /// <summary>
        /// Obrora EDI전송 후 처리
        /// </summary>
        private void Edi_Obrora_After(DataRow _nRow)
        {
            // Saves the transmitted row into obrora_invoice, inserting or updating by invNo. It
            // then writes the invoice number back to each detail row listed in detail_sno_temp and
            // to that row's master.
            string sSql;
            int nRow;

            string sUpdateSql = string.Empty;
            string sTableName;

            // These fallback codes are used only in the detail-table UPDATE, when the row's
            // fareSctCd or boxTypCd is blank. The obrora_invoice record keeps the raw values,
            // which may be blank.
            string strFareSctCd = "03";
            string strBoxTypCd = "A";

            if (_nRow["fareSctCd"].ToString() != "")
                strFareSctCd = _nRow["fareSctCd"].ToString();
            if (_nRow["boxTypCd"].ToString() != "")
                strBoxTypCd = _nRow["boxTypCd"].ToString();

            // Cleared first so that the new row is always Rows[0] of the shared template table.
            m_dtTable_Cj_Base.Clear();    // 인서트문

            DataRow nRow3 = m_dtTable_Cj_Base.NewRow();
            nRow3["jobCustCd"] = _nRow["jobCustCd"].ToString();
            nRow3["ustRtgSctCd"] = _nRow["ustRtgSctCd"].ToString();
            nRow3["ordSct"] = _nRow["ordSct"].ToString();
            nRow3["fareSctCd"] = _nRow["fareSctCd"].ToString();
            // The order number comes from the source column orderNo, which is also used as midx
            // when the detail rows are matched below.
            nRow3["ordNo"] = _nRow["orderNo"].ToString();
            nRow3["invNo"] = _nRow["invNo"].ToString();
            nRow3["orglInvNo"] = _nRow["orglInvNo"].ToString();
            nRow3["state"] = _nRow["state"].ToString();
            nRow3["snperNm"] = _nRow["snperNm"].ToString();
            nRow3["snperTel"] = _nRow["snperTel"].ToString();
            nRow3["snperCpno"] = _nRow["snperCpno"].ToString();
            nRow3["snperZipcd"] = _nRow["snperZipcd"].ToString();
            nRow3["snperAdr"] = _nRow["snperAdr"].ToString();
            nRow3["acperNm"] = _nRow["acperNm"].ToString();
            nRow3["acperTel"] = _nRow["acperTel"].ToString();
            nRow3["acperCpno"] = _nRow["acperCpno"].ToString();
            nRow3["acperZipcd"] = _nRow["acperZipcd"].ToString();
            nRow3["acperAdr"] = _nRow["acperAdr"].ToString();
            nRow3["cusMsgCont"] = _nRow["cusMsgCont"].ToString();

            nRow3["city_gun_gu"] = _nRow["city_gun_gu"].ToString();
            nRow3["dong"] = _nRow["dong"].ToString();
            nRow3["area_no"] = _nRow["area_no"].ToString();
            nRow3["zip_no"] = _nRow["zip_no"].ToString();
            nRow3["ship_fare"] = _nRow["ship_fare"].ToString();
            nRow3["air_fare"] = _nRow["air_fare"].ToString();
            nRow3["tml_cd"] = _nRow["tml_cd"].ToString();
            nRow3["tml_nm"] = _nRow["tml_nm"].ToString();
            nRow3["filt_cd"] = _nRow["filt_cd"].ToString();
            nRow3["brnshp_nm"] = _nRow["brnshp_nm"].ToString();
            nRow3["bld_annm"] = _nRow["bld_annm"].ToString();
            nRow3["emp_nm"] = _nRow["emp_nm"].ToString();
            nRow3["lgtd"] = _nRow["lgtd"].ToString();
            nRow3["lttd"] = _nRow["lttd"].ToString();
            nRow3["dlvMsgCont"] = _nRow["dlvMsgCont"].ToString();
            
            nRow3["boxTypCd"] = _nRow["boxTypCd"].ToString();
            nRow3["sumFare"] = GMod.ConvertToDouble(_nRow["sumFare"].ToString());
            nRow3["pickReqYmd"] = _nRow["pickReqYmd"].ToString();
            nRow3["bdpkSctCd"] = _nRow["bdpkSctCd"].ToString();
            nRow3["bdpkKey"] = _nRow["bdpkKey"].ToString();
            nRow3["bdpkRpnSeq"] = _nRow["bdpkRpnSeq"].ToString();

            m_dtTable_Cj_Base.Rows.Add(nRow3);

            DataRow nRow2 = m_dtTable_Cj_Base.Rows[0];

            string sInvNoSql = _nRow["invNo"].ToString().Replace("'", "''");

            ObroraInvoiceTable lt = new ObroraInvoiceTable(GVar.Db);
            // An existing record with the same number is updated rather than duplicated, so
            // re-running for the same invoice does not insert it twice.
            if (GVar.Db.GetRowCount("obrora_invoice", "invNo = '" + nRow2["invNo"].ToString().Replace("'", "''") + "'") == 0)
            {
                lt.InsertRow(nRow2);
            }
            else
            {
                lt.UpdateRow(nRow2);
            }

            // detail_sno_temp holds "seq:subseq" pairs separated by semicolons. For example,
            // "3:0;3:1" gives one entry for seq 3 subseq 0 and one for seq 3 subseq 1.
            string[] sMinidx = _nRow["detail_sno_temp"].ToString().Split(';');

            if (sMinidx.Length > 0)
            {
                // --------------------------------------------------
                // 아래에서 AS row 를 변경시켜
                // 시스템인식 ROW에 반영-정교한 작업
                // --------------------------------------------------
                for (nRow = 0; nRow < sMinidx.Length; nRow++)
                {
                    string[] Minidx = sMinidx[nRow].Split(':');

                    sUpdateSql = string.Empty;

                    sUpdateSql = sUpdateSql + "midx = " + _nRow["orderno"].ToString();
                    sUpdateSql = sUpdateSql + " AND seq = " + Minidx[0].ToString();
                    sUpdateSql = sUpdateSql + " AND subseq = " + Minidx[1].ToString();
                    // Each pair must match exactly one loaded grid row for this midx. Otherwise
                    // the pair is skipped and the database is not changed.
                    var nRows = m_dtTable.Select(sUpdateSql);
                    if (nRows.Length == 1)
                    {
                        // 시스템인식 ROW에 반영
                        // 송장번호, 운임구분코드, 박스구분코드
                        if (Minidx[1].ToString() != "0")
                            sTableName = "sale_d_invoice";
                        else
                            sTableName = m_TableName_D;

                        // Subseq "0" means the row came from m_TableName_D, which is keyed by midx
                        // and seq only. Any other subseq means sale_d_invoice, which is also keyed
                        // by subseq. For "3:1", the UPDATE targets sale_d_invoice where seq is 3
                        // and subseq is 1.
                        sSql = "UPDATE " + sTableName + " SET";
                        sSql = sSql + " invoiceno_det_moto = '" + sInvNoSql + "'";
                        sSql = sSql + " ,invoiceno_fareSctCd = '" + strFareSctCd.Replace("'", "''") + "'";
                        sSql = sSql + " ,invoiceno_oxTypCd = '" + strBoxTypCd.Replace("'", "''") + "'";

                        sSql = sSql + " WHERE";
                        sSql = sSql + " midx = " + nRows[0]["midx"].ToString();
                        sSql = sSql + " AND seq = " + nRows[0]["seq"].ToString();
                        if (Minidx[1].ToString() != "0")
                            sSql = sSql + " AND subseq = " + nRows[0]["subseq"].ToString();

                        // The loaded row and the master are updated only after the detail UPDATE
                        // affects a row. The grid then shows the new number without a reload, and
                        // the master gets tracking_number and ordstate 1. The master update runs
                        // once per pair, so it repeats for pairs that share a midx.
                        if (GVar.Db.ExecuteNonQuery(sSql) > 0)
                        {
                            nRows[0]["invoiceno_det_moto"] = _nRow["invNo"].ToString();
                            nRows[0].AcceptChanges();

                            sSql = "UPDATE " + m_TableName_M + " SET";
                            sSql = sSql + " tracking_number = '" + sInvNoSql + "'";
                            sSql = sSql + " , ordstate = 1"; // 항상 1로 변경
                            sSql = sSql + " WHERE";
                            sSql = sSql + " midx = " + nRows[0]["midx"].ToString();

                            GVar.Db.ExecuteNonQuerySilent(sSql);
                        }
                    }
                }
            }
        }
        #region 한진 일괄처리 메서드 (hj_code)

        /// <summary>
        /// 한진 처리 대기 항목 (hj_code): 송장번호(WblNo), 운임구분(PayTypCd), 박스구분(BoxTypCd)을 적을 행의 키.
        /// Subseq "0"이면 sale_d, 그 밖에는 sale_d_invoice의 행이다 (FlushHanjinPendingUpdates_hj).
        /// </summary>
        internal class HanjinPendingItem_hj
        {
            /// <summary>
            /// Midx, Seq and Subseq go into SQL as unquoted text and must hold numbers. WblNo,
            /// PayTypCd and BoxTypCd go in as quoted literals and must not be null, since Replace
            /// is called on them.
            /// </summary>
            public string Midx { get; set; }
            public string Seq { get; set; }
            public string Subseq { get; set; }
            public string WblNo { get; set; }
            public string PayTypCd { get; set; }
            public string BoxTypCd { get; set; }
        }

        /// <summary>
        /// 한진 대기중인 업데이트를 DB에 일괄 반영 (hj_code)
        /// sale_d, sale_d_invoice, sale_ord_d 테이블을 일괄 업데이트하여 성능 최적화
        /// </summary>
        /// <param name="_items">한진 처리 대기 중인 항목 리스트</param>
        private void FlushHanjinPendingUpdates_hj(List<HanjinPendingItem_hj> _items)
        {
            // Splits the queued items by target table and runs one batched update per table. It
            // then copies each waybill number to the matching sale_ord_d rows, found through
            // sale_ord_sd. A null or empty list does nothing.
            if (_items == null || _items.Count == 0) 
                return;
            
            // subseq별로 테이블 분리하여 처리 (sale_d_invoice vs sale_d)
            var byInvoiceTable = new List<HanjinPendingItem_hj>();  // subseq != "0" -> sale_d_invoice
            var byMainTable = new List<HanjinPendingItem_hj>();     // subseq == "0" -> sale_d
            
            foreach (var item in _items)
            {
                if (item.Subseq != "0")
                {
                    byInvoiceTable.Add(item);
                }
                else
                {
                    byMainTable.Add(item);
                }
            }
            
            // 1. sale_d_invoice 테이블 일괄 업데이트 (subseq != "0")
            if (byInvoiceTable.Count > 0)
            {
                ExecuteHanjinCaseUpdate_hj("sale_d_invoice", byInvoiceTable, true);
            }
            
            // 2. sale_d 테이블 일괄 업데이트 (subseq == "0")
            if (byMainTable.Count > 0)
            {
                // Subseq "0" items go to m_TableName_D, the same detail table that
                // Edi_Obrora_After uses for that case.
                ExecuteHanjinCaseUpdate_hj(m_TableName_D, byMainTable, false);
            }
            
            // 3. sale_ord_d 테이블 일괄 업데이트
            // sale_ord_sd를 통해 (midx, seq)를 매핑하고 송장번호를 일괄 업데이트
            var subseqMap = new Dictionary<string, HanjinPendingItem_hj>();
            // Keys are "midx,seq", so several subseq items for one detail line collapse into one
            // entry. The last item's WblNo is the one sale_ord_d receives.
            foreach (var item in _items)
            {
                string key = item.Midx + "," + item.Seq;
                subseqMap[key] = item;
            }
            
            // (midx, seq) 목록 생성
            var queryMap = new Dictionary<string, List<string>>();  // key: midx, value: 해당 midx의 seq 목록
            // Groups seq values by midx so that sale_ord_sd is queried once per master. For
            // example, keys "10,1", "10,2" and "11,1" give two queries.
            foreach (var kvp in subseqMap)
            {
                string midx = kvp.Value.Midx;
                if (!queryMap.ContainsKey(midx))
                    queryMap[midx] = new List<string>();
                queryMap[midx].Add(kvp.Value.Seq);
            }
            
            // sale_ord_sd를 쿼리하여 (dest_midx, dest_seq) -> (ord_midx, ord_seq) 매핑 정보 획득
            DataTable mappingTable = null;
            foreach (var kvp in queryMap)
            {
                string sql = "SELECT os.dest_midx AS dest_midx, os.dest_seq AS dest_seq, od.midx AS ord_midx, od.seq AS ord_seq";
                sql += " FROM sale_ord_sd AS os";
                sql += " INNER JOIN sale_ord_d AS od ON (os.midx = od.midx AND os.seq = od.seq)";
                sql += " WHERE os.dest_midx = " + kvp.Key;
                sql += " AND os.dest_seq IN (" + string.Join(",", kvp.Value) + ")";
                
                DataTable dtTemp = GVar.Db.GetDataTable(sql);
                if (dtTemp != null)
                {
                    // The mapping table takes its columns from the first non-null result, and
                    // later results are imported row by row.
                    if (mappingTable == null)
                        mappingTable = dtTemp.Clone();
                    foreach (DataRow dr in dtTemp.Rows)
                    {
                        mappingTable.ImportRow(dr);
                    }
                }
            }
            
            if (mappingTable != null && mappingTable.Rows.Count > 0)
            {
                // sale_ord_d에 대한 일괄 업데이트 쿼리 생성
                var orderWhenClauses = new System.Text.StringBuilder();
                var updateConditionList = new List<string>();
                
                foreach (DataRow dr in mappingTable.Rows)
                {
                    // Each mapping row is matched back to the queue by its destination "midx,seq"
                    // key to find the waybill number.
                    string destKey = dr["dest_midx"].ToString() + "," + dr["dest_seq"].ToString();
                    
                    if (subseqMap.ContainsKey(destKey))
                    {
                        string wblNo = subseqMap[destKey].WblNo;
                        string ordMidx = dr["ord_midx"].ToString();
                        string ordSeq = dr["ord_seq"].ToString();
                        
                        // UPDATE 조건 추가
                        orderWhenClauses.Append("WHEN midx=" + ordMidx + " AND seq=" + ordSeq + " THEN '" + wblNo.Replace("'", "''") + "' ");
                        updateConditionList.Add("(" + ordMidx + "," + ordSeq + ")");
                    }
                }
                
                if (updateConditionList.Count > 0)
                {
                    // One UPDATE covers all mapped order lines. The CASE picks the number for each
                    // (midx, seq), and the row-value IN list limits which rows change. Only
                    // invoiceno_det_moto is written here; the pay and box codes are not copied to
                    // sale_ord_d.
                    string updateOrderSql = "UPDATE sale_ord_d SET invoiceno_det_moto = CASE " + 
                                            orderWhenClauses.ToString() + "END";
                    updateOrderSql += " WHERE (midx, seq) IN (" + string.Join(",", updateConditionList) + ")";
                    
                    GVar.Db.ExecuteNonQuerySilent(updateOrderSql);
                }
            }
        }

        /// <summary>
        /// 한진 아이템 일괄 업데이트 실행 (hj_code)
        /// UPDATE ... CASE WHEN 구문으로 단일 쿼리에서 여러 행 동시 업데이트
        /// 대상 테이블에 따라 WHERE 절이 다름:
        /// - sale_d_invoice: (midx, seq, subseq) 매핑
        /// - sale_d: (midx, seq) 매핑
        /// </summary>
        /// <param name="_tableName">대상 테이블명 (sale_d 또는 sale_d_invoice)</param>
        /// <param name="_items">업데이트할 아이템 리스트</param>
        /// <param name="_bySubseq">subseq 매핑 여부 (sale_d_invoice = true, sale_d = false)</param>
        private void ExecuteHanjinCaseUpdate_hj(string _tableName, 
                                                List<HanjinPendingItem_hj> _items, 
                                                bool _bySubseq)
        {
            // With _bySubseq, one statement updates all items, and each column is set by a CASE
            // keyed on the full (midx, seq, subseq) triple. For example, two items give two WHEN
            // branches per column and "(midx, seq, subseq) IN ((10,1,1),(10,2,1))".
            if (_bySubseq)
            {
                // sale_d_invoice: (midx, seq, subseq) 조건으로 업데이트
                var whenClausesWbl = new System.Text.StringBuilder();
                var whenClausesPayType = new System.Text.StringBuilder();
                var whenClausesBoxType = new System.Text.StringBuilder();
                var updateConditionList = new List<string>();
                
                foreach (var item in _items)
                {
                    string whereCondition = "midx=" + item.Midx + " AND seq=" + item.Seq + " AND subseq=" + item.Subseq;
                    
                    // If two items share a key, SQL CASE returns the first matching WHEN, so the
                    // earlier item in the list wins.
                    whenClausesWbl.Append("WHEN " + whereCondition + " THEN '" + item.WblNo.Replace("'", "''") + "' ");
                    whenClausesPayType.Append("WHEN " + whereCondition + " THEN '" + item.PayTypCd.Replace("'", "''") + "' ");
                    whenClausesBoxType.Append("WHEN " + whereCondition + " THEN '" + item.BoxTypCd.Replace("'", "''") + "' ");
                    updateConditionList.Add("(" + item.Midx + "," + item.Seq + "," + item.Subseq + ")");
                }

                // These writes use the invoiceno_payTypCd and invoiceno_boxTypCd columns, unlike
                // Edi_Obrora_After, which writes invoiceno_fareSctCd and invoiceno_oxTypCd.
                string sql = "UPDATE " + _tableName + " SET";
                sql += " invoiceno_det_moto = CASE " + whenClausesWbl.ToString() + "END";
                sql += " ,invoiceno_payTypCd = CASE " + whenClausesPayType.ToString() + "END";
                sql += " ,invoiceno_boxTypCd = CASE " + whenClausesBoxType.ToString() + "END";
                sql += " WHERE (midx, seq, subseq) IN (" + string.Join(",", updateConditionList) + ")";

                GVar.Db.ExecuteNonQuery(sql);
            }
            else
            {
                // sale_d: (midx, seq) 조건으로 업데이트
                // midx별로 그룹화하여 쿼리 일괄 실행
                var byMidx = new Dictionary<string, List<HanjinPendingItem_hj>>();
                
                // Without subseq, items are grouped by midx and one UPDATE runs per master, with
                // WHEN branches keyed on seq alone. For example, items for midx 10 and 11 give two
                // statements.
                foreach (var item in _items)
                {
                    if (!byMidx.ContainsKey(item.Midx))
                        byMidx[item.Midx] = new List<HanjinPendingItem_hj>();
                    byMidx[item.Midx].Add(item);
                }

                foreach (var kvp in byMidx)
                {
                    string midx = kvp.Key;
                    var items = kvp.Value;
                    
                    var whenClausesWbl = new System.Text.StringBuilder();
                    var whenClausesPayType = new System.Text.StringBuilder();
                    var whenClausesBoxType = new System.Text.StringBuilder();
                    var updateConditionList = new List<string>();
                    
                    foreach (var item in items)
                    {
                        string whereCondition = "seq=" + item.Seq;
                        
                        whenClausesWbl.Append("WHEN " + whereCondition + " THEN '" + item.WblNo.Replace("'", "''") + "' ");
                        whenClausesPayType.Append("WHEN " + whereCondition + " THEN '" + item.PayTypCd.Replace("'", "''") + "' ");
                        whenClausesBoxType.Append("WHEN " + whereCondition + " THEN '" + item.BoxTypCd.Replace("'", "''") + "' ");
                        updateConditionList.Add(item.Seq);
                    }

                    string sql = "UPDATE " + _tableName + " SET";
                    sql += " invoiceno_det_moto = CASE " + whenClausesWbl.ToString() + "END";
                    sql += " ,invoiceno_payTypCd = CASE " + whenClausesPayType.ToString() + "END";
                    sql += " ,invoiceno_boxTypCd = CASE " + whenClausesBoxType.ToString() + "END";
                    sql += " WHERE midx = " + midx + " AND seq IN (" + string.Join(",", updateConditionList) + ")";

                    GVar.Db.ExecuteNonQuery(sql);
                }
            }
        }

        #endregion
    }
}
