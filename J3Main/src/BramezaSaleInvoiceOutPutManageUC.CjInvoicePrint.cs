/*
 * Records courier label results, prints the stored labels and handles shipment tracking and label
 * cancellation for the sales invoice screen. After a label is issued, Edi_Cj_After saves a display
 * copy in cj_invoice. It then writes the number onto the matching marsa_sale_invoiceno_m master
 * row, mirrors it into m_dtTable and the linked marsa_sale_stay rows, and queues bundle mappings
 * in m_dtTable_PlayAuto. CjInvoicePrint reads m_sPrintinvoice, builds header and product tables
 * with GetPrintInvoiceData and GetPrintInvoiceProductData, and shows a preview through
 * CjInvoicePrintInit, printing only when the preview is confirmed. Tracking needs
 * CheckCjKeySetting to load the key table and token before the request, while cancellation clears
 * the number from the master, stay and cj_invoice tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Printing;
using System.Text;
using MjLib;
using MjWpfForms;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using MjWpfControls;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// 2019년 마르사 송장출력
    /// </summary>
    public partial class BramezaSaleInvoiceOutPutManageUC : MdiChildCommon
    {
        #region 기본 재정의 함수

        /// <summary>
        /// CJ대한통운 송장 발급 결과를 저장하고 주문에 송장번호를 반영
        /// </summary>
        private void Edi_Cj_After(DataRow _nRow)
        {
            // Fields of _nRow are read by name from the issued-label result and each is taken
            // through ToString, so a DBNull field becomes an empty string instead of throwing.
            string sFilter = string.Empty;
            string Query = string.Empty;
            string sTakeDt = string.Empty;
            string sRcvCustNm = string.Empty;
            string sSndTelNo = string.Empty;
            string sSndHandNo = string.Empty;
            string sRcvTelNo = string.Empty;
            string sRcvHandNo = string.Empty;
            int iFreightCode = 0;
            int iBoxTypeCode = 0;

            // An empty code leaves the number at 0; a non-empty value that is not an integer makes
            // int.Parse throw, which ends the method before anything is saved.
            if (_nRow["FRT_DV_CD"].ToString() != "")
                iFreightCode = int.Parse(_nRow["FRT_DV_CD"].ToString());

            if (_nRow["BOX_TYPE_CD"].ToString() != "")
                iBoxTypeCode = int.Parse(_nRow["BOX_TYPE_CD"].ToString());

            // The base table is cleared so that the single row added below is always Rows[0] when
            // it is read back for saving.
            m_dtTable_Cj_Base.Clear();

            DataRow drBase = m_dtTable_Cj_Base.NewRow();
            drBase["cust_id"] = _nRow["CUST_ID"].ToString();
            drBase["invc_no"] = _nRow["INVC_NO"].ToString();
            drBase["p_clsfcd"] = _nRow["p_clsfcd"].ToString();
            drBase["p_subclsfcd"] = _nRow["p_subclsfcd"].ToString();
            drBase["p_clsfaddr"] = _nRow["p_clsfaddr"].ToString();
            drBase["p_clldlcbranshortnm"] = _nRow["p_clldlcbranshortnm"].ToString();
            drBase["p_clldlvempnm"] = _nRow["p_clldlvempnm"].ToString();
            drBase["p_clldlvempnicknm"] = _nRow["p_clldlvempnicknm"].ToString();
            drBase["p_rspsdiv"] = _nRow["p_rspsdiv"].ToString();
            drBase["p_p2pcd"] = _nRow["p_p2pcd"].ToString();
            drBase["goodsNm"] = _nRow["GDS_NM"].ToString();

            //접수일자 yyyy.MM.dd 형식으로 변환
            sTakeDt = _nRow["RCPT_YMD"].ToString();
            // RCPT_YMD is expected as yyyyMMdd; eight digits become yyyy.MM.dd, while a non-empty
            // value shorter than eight characters makes Substring throw.
            if (sTakeDt != "")
            {
                sTakeDt = sTakeDt.Substring(0, 4) + "." + sTakeDt.Substring(4, 2) + "." + sTakeDt.Substring(6, 2);
            }
            drBase["takeDt"] = sTakeDt;

            drBase["goodscnt"] = _nRow["GDS_QTY"].ToString();
            drBase["shipcharge"] = _nRow["FRT"].ToString();

            //운임구분
            if (_nRow["FRT_DV_CD"].ToString() == "01")
                drBase["freightcode"] = "선불";
            else if (_nRow["FRT_DV_CD"].ToString() == "02")
                drBase["freightcode"] = "착불";
            else if (_nRow["FRT_DV_CD"].ToString() == "03")
                drBase["freightcode"] = "신용";
            else
                drBase["freightcode"] = "신용";

            //박스타입
            if (_nRow["BOX_TYPE_CD"].ToString() == "01")
                drBase["boxtypecd"] = "극소";
            else if (_nRow["BOX_TYPE_CD"].ToString() == "02")
                drBase["boxtypecd"] = "소";
            else if (_nRow["BOX_TYPE_CD"].ToString() == "03")
                drBase["boxtypecd"] = "중";
            else if (_nRow["BOX_TYPE_CD"].ToString() == "04")
                drBase["boxtypecd"] = "대";
            else if (_nRow["BOX_TYPE_CD"].ToString() == "05")
                drBase["boxtypecd"] = "특대";
            else
                drBase["boxtypecd"] = "소";

            drBase["boxqty"] = _nRow["BOX_QTY"].ToString();
            drBase["remarks"] = _nRow["REMARK_1"].ToString();

            //발송인 정보
            drBase["sndCustNm"] = _nRow["SENDR_NM"].ToString();
            // Telephone parts are joined with hyphens even when they are empty, so three empty
            // parts give "--".
            sSndTelNo = _nRow["SENDR_TEL_NO1"].ToString() + "-" + _nRow["SENDR_TEL_NO2"].ToString() + "-" + _nRow["SENDR_TEL_NO3"].ToString();
            drBase["sndTelNo"] = sSndTelNo;
            sSndHandNo = _nRow["SENDR_CELL_NO1"].ToString() + "-" + _nRow["SENDR_CELL_NO2"].ToString() + "-" + _nRow["SENDR_CELL_NO3"].ToString();
            drBase["sndHandNo"] = sSndHandNo;
            drBase["sndZipCd"] = _nRow["SENDR_ZIP_NO"].ToString();
            // The same zip number is written to both the code column and the sequence column.
            drBase["sndZipSeq"] = _nRow["SENDR_ZIP_NO"].ToString();
            drBase["sndCustAddr1"] = _nRow["SENDR_ADDR"].ToString();
            drBase["sndCustAddr2"] = _nRow["SENDR_DETAIL_ADDR"].ToString();

            //수취인 정보 (이름, 전화번호 마스킹)
            sRcvCustNm = _nRow["RCVR_NM"].ToString();
            // The displayed receiver name keeps at most its first two characters and ends with an
            // asterisk: ABCD is first cut to ABC and becomes AB*, AB becomes A*, and a
            // one-character name becomes just *.
            if (sRcvCustNm != "")
            {
                if (sRcvCustNm.Length > 3)
                {
                    sRcvCustNm = sRcvCustNm.Substring(0, 3);
                }
                sRcvCustNm = sRcvCustNm.Substring(0, sRcvCustNm.Length - 1) + "*";
            }
            drBase["rcvCustNm"] = sRcvCustNm;
            // Only the first two number parts are shown; the last part is always replaced with
            // four asterisks, whatever its length.
            sRcvTelNo = _nRow["RCVR_TEL_NO1"].ToString() + "-" + _nRow["RCVR_TEL_NO2"].ToString() + "-****";
            drBase["rcvTelNo"] = sRcvTelNo;
            sRcvHandNo = _nRow["RCVR_CELL_NO1"].ToString() + "-" + _nRow["RCVR_CELL_NO2"].ToString() + "-****";
            drBase["rcvHandNo"] = sRcvHandNo;
            drBase["rcvZipCd"] = _nRow["RCVR_ZIP_NO"].ToString();
            drBase["rcvZipSeq"] = _nRow["RCVR_ZIP_NO"].ToString();
            drBase["rcvCustAddr1"] = _nRow["RCVR_ADDR"].ToString();
            drBase["rcvCustAddr2"] = _nRow["RCVR_DETAIL_ADDR"].ToString();

            //수취인 실제 정보
            drBase["rcvCustNm_Real"] = _nRow["RCVR_NM"].ToString();
            drBase["rcvTelNo_Real"] = _nRow["RCVR_TEL_NO1"].ToString() + "-" + _nRow["RCVR_TEL_NO2"].ToString() + "-" + _nRow["RCVR_TEL_NO3"].ToString();
            drBase["rcvHandNo_Real"] = _nRow["RCVR_CELL_NO1"].ToString() + "-" + _nRow["RCVR_CELL_NO2"].ToString() + "-" + _nRow["RCVR_CELL_NO3"].ToString();

            drBase["state"] = _nRow["state"].ToString();
            drBase["custuseno"] = _nRow["CUST_USE_NO"].ToString();
            m_dtTable_Cj_Base.Rows.Add(drBase);

            //cj_invoice 저장
            DataRow drInvoice = m_dtTable_Cj_Base.Rows[0];
            CjInvoiceTable cjInvoiceTable = new CjInvoiceTable(GVar.Db);
            if (GVar.Db.GetRowCount("cj_invoice", "invc_no = '" + EscapeSqlValue(drInvoice["INVC_NO"].ToString()) + "'", false) == 0)
            {
                cjInvoiceTable.InsertRow(drInvoice, true);
            }
            else
            {
                cjInvoiceTable.UpdateRow(drInvoice, true);
            }

            string sUserId = GVar.LoginUser.UserID;
            string sDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // orderNo of the result row is matched against midx in the master grid table; the
            // database and grid change only when exactly one row matches, so zero or duplicate
            // matches leave everything as it was.
            sFilter = sFilter + "midx = " + _nRow["orderNo"].ToString();
            DataRow[] drr = m_dtTable.Select(sFilter);
            if (drr.Length == 1)
            {
                Query = "UPDATE marsa_sale_invoiceno_m SET";
                Query += " invoiceno_det_moto = '" + EscapeSqlValue(_nRow["INVC_NO"].ToString()) + "'";
                Query += " ,invoiceprinter = '" + EscapeSqlValue(sUserId) + "'";
                Query += " ,invoiceprinter_date = '" + sDate + "'";
                Query += " ,p_clsfcd = '" + EscapeSqlValue(_nRow["p_clsfcd"].ToString()) + "'";
                Query += " WHERE";
                Query += " midx = " + drr[0]["midx"].ToString();

                // The number, user and timestamp are written in one statement, and the grid row is
                // changed only after that update reports at least one affected row.
                if (GVar.Db.ExecuteNonQuery(Query) > 0)
                {
                    drr[0]["invoiceno_det_moto"] = _nRow["INVC_NO"].ToString();
                    drr[0]["invoiceprinter"] = sUserId;
                    drr[0]["invoiceprinter_date"] = sDate;
                    drr[0]["p_clsfcd"] = _nRow["p_clsfcd"].ToString();
                    // AcceptChanges marks the grid row unchanged so the values just written
                    // straight to the database are not treated as pending edits.
                    drr[0].AcceptChanges();

                    // 판매관리 연계
                    UpdateStaySaleInvoice(int.Parse(drr[0]["midx"].ToString()), _nRow["INVC_NO"].ToString());

                    //묶음번호별 송장번호 매핑
                    if (drr[0]["bundle_no"].ToString() != string.Empty && _nRow["INVC_NO"].ToString() != string.Empty)
                    {
                        // bundle_no holds comma-separated numbers; each gets its own
                        // m_dtTable_PlayAuto row with the same invoice number, so "A,B" gives two
                        // rows, and an empty piece from a doubled comma is added as an empty
                        // value.
                        string[] arrBundleNo = drr[0]["bundle_no"].ToString().Split(new char[] { ',' });
                        for (int i = 0; i < arrBundleNo.Length; ++i)
                        {
                            DataRow drPlayAuto = m_dtTable_PlayAuto.NewRow();
                            drPlayAuto["bundle_no"] = arrBundleNo[i];
                            drPlayAuto["invc_no"] = _nRow["INVC_NO"].ToString();
                            m_dtTable_PlayAuto.Rows.Add(drPlayAuto);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 마스터정보를 인쇄출력
        /// </summary>
        private void CjInvoicePrint()
        {
            // m_sPrintinvoice is placed verbatim inside IN (...) by both data methods, so it must
            // already be a list of SQL literals; an empty value ends printing at once.
            string strStayCode = string.Empty;
            if (m_sPrintinvoice == string.Empty)
            {
                return;
            }


            //CJ대한통운 EDU 송장 정보
            DataTable dtPrintTable = GetPrintInvoiceData(m_sPrintinvoice);

            // Printing stops when the header query returns nothing, so product rows are only
            // loaded for invoices that exist in cj_invoice.
            if (dtPrintTable == null || dtPrintTable.Rows.Count == 0)
                return;


            //CJ대한통운 EDU 송장 제품 정보
            DataTable dtPrintProdTable = GetPrintInvoiceProductData(m_sPrintinvoice);


            Dictionary<string, string> dicInvoiceNumberPageNumbers;
            // The preview lays out the pages and fills the invoice-to-page map; PrintReceipt runs
            // only when the user confirms the preview, otherwise nothing further happens.
            if (CjInvoicePrintInit(dtPrintTable, dtPrintProdTable, out dicInvoiceNumberPageNumbers))
            {
                // The same fixed text is used for the signature field on every printed receipt.
                string cpyTitle = "'torbevan'";

                //CJ대한통운은 사인란을 'torbevan' 으로 고정
                PrintReceipt(dtPrintTable, dtPrintProdTable, dicInvoiceNumberPageNumbers, cpyTitle);

            }


        }



        /// <summary>
        /// 송장 출력을 위한 데이터 테이블을 리턴
        /// </summary>
        private DataTable GetPrintInvoiceData(string _printinvoice)
        {        
            // Builds one row per stored label from cj_invoice, then fills in memory the master
            // midx, a box set count, the first linked stay site and an optional sender override;
            // printcnt and reprintcnt come back as fixed label text, not counts.
            DataTable dt, dt2;
            string Query = string.Empty;
                   
            if (_printinvoice == string.Empty) return null;

            //출력
            Query = "SELECT" +
                " a.cust_id, a.invc_no, a.takeDt," +
                " '출력매수' AS printcnt, '재출력매수' AS reprintcnt," +
                " a.p_clsfcd, a.p_subclsfcd," + 
                " a.rcvCustNm, a.rcvTelNo, a.rcvHandNo," + 
                " a.rcvZipCd, a.rcvZipSeq, a.rcvCustAddr1, a.rcvCustAddr2," +
                " a.p_clsfaddr, a.sndCustNm, a.sndTelNo, a.sndHandNo,";
            if (GVar.ConfigDB.AddonMarsaYn){
                Query += " a.boxqty AS box, ";
            } else {
                Query += " CONCAT(a.boxtypecd,' ', a.boxqty) AS box, ";
            }
            Query += " CONCAT(a.boxtypecd,' ', a.boxqty) AS box, ";
            Query += " a.shipcharge, a.freightcode," + 
                " a.sndZipCd, a.sndZipSeq, a.sndCustAddr1, a.sndCustAddr2," + 
                " a.goodsNm, a.p_clsfaddr, a.remarks," + 
                " a.p_clldlcbranshortnm, a.p_clldlvempnm, a.p_clldlvempnicknm," +
                " a.p_rspsdiv, a.p_p2pcd" +
            " FROM cj_invoice AS a" +
            " WHERE ";


            // The invoice list is inserted as given, so it must already hold quoted values
            // separated by commas.
            Query = Query + " a.invc_no IN (" + _printinvoice + ")";

            // Index 1 of cmbOrderBy sorts by goods name and classification code; any other index
            // sorts by the real receiver name, then classification code and invoice number.
            if (cmbOrderBy.SelectedIndex == 1)   //order by : 제품순
            {
                Query += " ORDER BY a.goodsNm, a.p_clsfcd";

            }
            else           
            {
                Query += " ORDER BY a.rcvCustNm_Real, a.p_clsfcd, a.invc_no";
            }


            dt = GVar.Db.GetDataTable(Query, true);

            if (dt != null && dt.Rows.Count > 0)
            {
                //박스수 추가
                DataColumn cnt = new DataColumn("c_count", typeof(double));
                // Invoices with no matching master detail rows keep the default count of 1.
                cnt.DefaultValue = 1;
                dt.Columns.Add(cnt);

                //m_dtTable의 m_dt마스터 번호를 출력하기 위해 변수 추가
                DataColumn dccMstMidx = new DataColumn("midx", typeof(int));
                dt.Columns.Add(dccMstMidx);

                //박스 세트 수량 표시
                Query = "SELECT" +
                    " a.midx, a.invoiceno_det_moto," +
                    " FLOOR(COUNT(*) / 8) + CASE WHEN COUNT(*) MOD 8 > 0 THEN 1 ELSE 0 END AS cnt" +
                " FROM(" +
                    " SELECT a.midx, a.invoiceno_det_moto, b.seq_sale" +
                    " FROM marsa_sale_invoiceno_m AS a" +
                    " INNER JOIN marsa_sale_invoiceno_d AS b ON a.midx = b.midx" +
                    " WHERE";
                // The inner query keeps one row per distinct seq_sale of each master row, and the
                // outer one rounds that count up in groups of eight: 17 distinct sales give
                // FLOOR(17/8) = 2 plus 1 for the remainder, so 3.
                Query = Query + " a.invoiceno_det_moto IN (" + _printinvoice + ")" +
                    " GROUP BY a.midx, a.invoiceno_det_moto, b.seq_sale) AS a" +
                    " GROUP BY a.midx, a.invoiceno_det_moto;";

                dt2 = GVar.Db.GetDataTable(Query, true);

                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    foreach (DataRow r in dt2.Rows)
                    {
                        // Each count row is matched to a header row by invoice number and applied
                        // only when exactly one header row has that number.
                        DataRow[] dr = dt.Select(" invc_no = '" + r["invoiceno_det_moto"].ToString() + "'");
                        if (dr.Length == 1)
                        {
                            dr[0]["midx"] = r["midx"];
                            dr[0]["c_count"] = double.Parse(r["cnt"].ToString());
                            dr[0].AcceptChanges();
                        }
                    }
                }

                // 마사 제휴처 반영
                DataColumn dccMkName = new DataColumn("mk_name", typeof(string));
                dt.Columns.Add(dccMkName);
                DataColumn dccMsMidx = new DataColumn("smidx", typeof(int));
                dt.Columns.Add(dccMsMidx);

                // A master row may link to several stay rows through marsa_sale_invoiceno_sd, so
                // this query can return several rows for one invoice.
                Query = " SELECT m.invoiceno_det_moto, mss.mk_site AS mk_name, mss.midx as smidx";
                Query += " FROM marsa_sale_invoiceno_m AS m";
                Query += " INNER JOIN marsa_sale_invoiceno_sd AS sd ON sd.midx = m.midx";
                Query += " INNER JOIN marsa_sale_stay AS mss ON mss.midx = sd.smidx";
                Query = Query + " WHERE m.invoiceno_det_moto IN (" + _printinvoice + ")";

                dt2 = GVar.Db.GetDataTable(Query, true);

                if (dt2 != null)
                {
                    for (int row = 0; row < dt2.Rows.Count; ++row)
                    {
                        DataRow dr2 = dt2.Rows[row];
                        DataRow[] r2 = dt.Select(" invc_no = '" + dr2["invoiceno_det_moto"].ToString() + "'");
                        if (r2.Length == 1)
                        {
                            // Only the first returned stay row is kept: once mk_name is filled,
                            // later rows for the same invoice are skipped, and with no ORDER BY
                            // the first row is whichever the database returns first.
                            if (string.IsNullOrEmpty(r2[0]["mk_name"].ToString())) // 가장 최초 stay_code만 반영하기 위함
                            {
                                r2[0]["mk_name"] = dr2["mk_name"];
                                r2[0]["smidx"] = dr2["smidx"];
                                r2[0].AcceptChanges();
                            }                            
                        }
                    }
                }


                //송장 인쇄시 발송인 정보 select 박스 데이터가 있으면 발송인정보 바꿔서 매핑
                if (cmbSaleInvoiceSender.SelectedIndex > 0 )
                {
                    // Index 0 of cmbSaleInvoiceSender means no override; any other choice replaces
                    // the name, both phones, zip code and both address lines on every header row,
                    // while sndZipSeq keeps its stored value.
                    DataRow dr = ((System.Data.DataRowView)(cmbSaleInvoiceSender.SelectedItem)).Row; //현재 발송인 선택값 받기

                    for (int row = 0; row < dt.Rows.Count; ++row)
                    {
                        DataRow dr2 = dt.Rows[row];
                        dr2["sndCustNm"] = dr["name"];
                        dr2["sndTelNo"] = dr["telNo"];
                        dr2["sndHandNo"] = dr["handNo"];
                        dr2["sndZipCd"] = dr["zipCd"];
                        dr2["sndCustAddr1"] = dr["addr1"];
                        dr2["sndCustAddr2"] = dr["addr2"];

                    }
                }

            }


            // With product order selected, the table is passed to GetPnameOrderMst and its result
            // is returned in place of the SQL-sorted table.
            if (cmbOrderBy.SelectedIndex == 1)   //order by : 제품순
            {
                dt = GetPnameOrderMst(_printinvoice, dt);
            }

            return dt;
        }

        /// <summary>
        /// 송장 제품 출력을 위한 데이터 테이블을 리턴
        /// </summary>
        private DataTable GetPrintInvoiceProductData(string _printinvoice)
        {
            // Returns one row per product line of every master row carrying a listed invoice
            // number, with set products expanded into their components; an empty list returns
            // null.
            if (_printinvoice == string.Empty)
            {
                return null;
            }

            string Query = string.Empty;

            // seq comes from the MySQL user variable @row_number, which the init derived table in
            // the FROM clause resets to 0 and each output row increments, so the first row gets 1.
            Query = "SELECT" +
                " a.midx, (@row_number:= @row_number + 1) AS seq," +
                " p.code2 AS pcode2, p.name AS pname, p.norm AS pnorm," +
                " a.qty, a.invoiceno_det_moto, a.transport_msg AS remarks," +
                " a.pcode, a.parent_pcode, p.set_yn";
                //박스바코드, 날짜 추가
                Query += ", a.dealdate, a.price, a.sup_amt, a.vat, a.dc, a.tot_amt, a.tax_type, p.unit AS punit";
                Query += ", p.pce_bcode1, p.pce_bcode2, p.pce_bcode3, p.box_bcode1, p.box_bcode2, p.box_bcode3, p.maker_code, pm.name AS maker_name";
                Query += ", a.ocode, a.scode, a.box_qty, a.bowl_qty, a.pce_qty, a.box_price, sc.qty AS current_qty, p.code1 AS pcode1";

                //추가속성 user_define fetch
                Query += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7";
                Query += ", p.user_define8, p.user_define9, p.user_define10";

                Query += ", a.ccode, p.packqty, p.bowlpackqty";
                
            // The inner union has two branches: a plain product (set_yn = 0) gives one row with
            // parent_pcode equal to pcode and setseq 0, while a set product is replaced by its
            // product_set children, each carrying the set code as parent_pcode and child_seq as
            // setseq.
            Query += " FROM(" +
                    " SELECT @row_number:= 0) AS init," +
                    " (" +
                        " SELECT * FROM" +
                        " (SELECT" +
                            " a.midx, a.invoiceno_det_moto, a.transport_msg," +
                            " b.pcode, b.pcode AS parent_pcode, SUM(b.qty) AS qty, p.set_yn" +
                            " , b.seq" +
                            ", 0 AS setseq" +
                            //박스바코드, 날짜 추가
                            ", a.dealdate, SUM(b.price) AS price, SUM(b.sup_amt) AS sup_amt, SUM(b.vat) AS vat, SUM(b.dc) AS dc, SUM(b.tot_amt) AS tot_amt"
                            + ", a.ocode, b.scode, b.box_qty, b.bowl_qty, b.pce_qty, b.box_price, b.tax_type"
                            + ", a.ccode" +
                        " FROM marsa_sale_invoiceno_m AS a" +
                        " INNER JOIN marsa_sale_invoiceno_d AS b ON a.midx = b.midx" +
                        " INNER JOIN product_m AS p ON b.pcode = p.code AND p.set_yn = 0" +
                        " WHERE";
            Query = Query + " a.invoiceno_det_moto IN (" + _printinvoice + ")" +
                        " GROUP BY a.midx, a.invoiceno_det_moto, a.transport_msg, b.pcode, p.set_yn, b.seq, a.dealdate"
                        + ", a.ocode, b.scode, b.box_qty, b.bowl_qty, b.pce_qty, b.box_price, b.tax_type" 
                        + ", a.ccode" +
                    " UNION all" +
                        " SELECT" +
                            " a.midx, a.invoiceno_det_moto, a.transport_msg," +
                            " s.child_pcode AS pcode, b.pcode AS parent_pcode, SUM(b.qty * s.child_qty) AS qty, 0 set_yn" +
                            " , b.seq" +
                            " , s.child_seq AS setseq" +
                            //박스바코드, 날짜 추가
                            ", a.dealdate, SUM(b.price / s.child_qty) AS price, SUM(b.sup_amt) AS sup_amt, SUM(b.vat) AS vat, SUM(b.dc) AS dc, SUM(b.tot_amt) AS tot_amt"
                            + ", a.ocode, b.scode, b.box_qty, b.bowl_qty, b.pce_qty, b.box_price, b.tax_type"
                            + ", a.ccode" +
                        " FROM marsa_sale_invoiceno_m AS a" +
                        " INNER JOIN marsa_sale_invoiceno_d AS b ON a.midx = b.midx" +
                        " INNER JOIN product_m AS p ON b.pcode = p.code AND p.set_yn <> 0" +
                        " INNER JOIN product_set AS s ON s.parent_pcode = p.code" +
                        " WHERE";
            // In the set branch quantity is multiplied and price divided by child_qty: a set line
            // with qty 2 and price 9000 and a child_qty of 3 gives a child row with qty 6 and
            // price 3000, while the amount columns are summed without division.
            Query = Query + " a.invoiceno_det_moto IN (" + _printinvoice + ")" +
                        " GROUP BY a.midx, a.invoiceno_det_moto, a.transport_msg, b.pcode, s.child_pcode, b.seq, s.child_seq, a.dealdate"
                        + ", a.ocode, b.scode, b.box_qty, b.bowl_qty, b.pce_qty, b.box_price, b.tax_type"  
                        + ", a.ccode" +
                    ") AS a" +
                    " ORDER BY a.midx, a.parent_pcode, a.set_yn DESC, a.seq, a.setseq" +
                    " ) AS a" +
                    " INNER JOIN product_m AS p ON a.pcode = p.code" +
                    " LEFT JOIN product_maker AS pm ON p.maker_code = pm.code" +
                    " LEFT JOIN stock_current sc ON p.code = sc.pcode AND a.ocode = sc.ocode AND a.scode = sc.scode";


            // The outer joins add product, maker and current stock details; maker and stock are
            // LEFT JOINs, so a product with no maker or stock row still appears, with nulls in
            // those columns.
            return GVar.Db.GetDataTable(Query, true);
        }


        /// <summary>
        /// CjInvoicePrint 함수 내 호출되어 프린트 창 세자 및 상 세팅하는 함수 2019-06-11 
        /// </summary>
        private bool CjInvoicePrintInit(DataTable _dtTable, DataTable _dtProdTable, out Dictionary<string, string> _dicInvoiceNumberPageNumbers)
        {
            // Sets up a preview window, lays the given tables out into it and returns whether the
            // user confirmed the preview.
            string sLocalPrinter = string.Empty;

            PrintPreviewWindow prevWin = new PrintPreviewWindow(true);
            prevWin.Owner = Owner;

            // The default print queue name is looked up only when GMod.DrivePrintYn is true;
            // otherwise the fallback printer name stays empty.
            if (GMod.DrivePrintYn()) //출력 설정을 드라이브에 저장 체크하는 경우 
            {
                //프린터명을 이용해서 출력
                sLocalPrinter = new LocalPrintServer().DefaultPrintQueue?.FullName ?? string.Empty;
            }

            // A saved Printer_Invoice setting always wins; only when it is empty does the preview
            // get the name found above.
            if (Properties.Settings.Default.Printer_Invoice == "")
                prevWin.m_PrintName = sLocalPrinter;
            else
                prevWin.m_PrintName = Properties.Settings.Default.Printer_Invoice;

            prevWin.m_bPreviewSkip = false;
            prevWin.m_bAllalorInvoicePrintYn = true;  //기출력의 경우, 송장번호 초기화/송장출력여부 등이 초기화 되지 않도록

            //당일출고는 위에 1행 더 보여야하기 때문에 가로 세로 방향 다르게
            if (cmbInvoiceType.SelectedIndex == 0)
            {
                // Invoice type 0 reads Printer_Invoice_PageOrientation and the other types read
                // the priority setting; a stored 0 leaves the preview's own orientation in place.
                if (Properties.Settings.Default.Printer_Invoice_PageOrientation != 0)
                    prevWin.m_PageOrientation = (PageOrientation)Properties.Settings.Default.Printer_Invoice_PageOrientation;
            }
            else
            {
                if (Properties.Settings.Default.Printer_Invoice_PageOrientation_Priority != 0)
                    prevWin.m_PageOrientation = (PageOrientation)Properties.Settings.Default.Printer_Invoice_PageOrientation_Priority;
            }

            prevWin.m_bDocumentPaginatorExYn = m_bPaginatorExYn;
            // The wait cursor covers page layout only and is reset before the modal preview opens.
            this.Cursor = Cursors.Wait;

            //CJ대한통운 EDU 출력
            ModCjDelivery.CjInvoicePrint_Marsa(prevWin, _dtTable, _dtProdTable,
                out _dicInvoiceNumberPageNumbers,
                true, cmbInvoiceType.SelectedIndex);
            this.Cursor = Cursors.Arrow;


            // A closed or cancelled preview yields null or false, which makes CjInvoicePrint skip
            // PrintReceipt.
            bool? dlgRes = prevWin.ShowDialog();
            if (dlgRes == null || (bool)dlgRes == false)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// 배송추적 버튼 클릭
        /// </summary>
        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Queues CellButtonClick on the dispatcher, so it runs after this click handler has
            // returned rather than inside it.
            Dispatcher.BeginInvoke(new System.Action(CellButtonClick), new object[] { });
        }

        /// <summary>
        /// 배송추적 버튼 클릭
        /// </summary>
        private void CellButtonClick()
        {
            DataTable tmpDt = null;
            string cellValue = string.Empty;

            if (dataGrid1.View.FocusedRowHandle < 0)
                return;

            // The focused row supplies the invoice number; rows with is_direct_stay equal to 1 are
            // refused with a message, and an empty number does nothing.
            DataRow _nRow = (dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as System.Data.DataRowView).Row;

            //송장번호
            cellValue = _nRow["invoiceno_det_moto"].ToString();


            //가져오기로 생성한 송장인지 확인
            if (_nRow["is_direct_stay"].ToString() == "1")
            {
                MessageBox.Show("가져오기로 생성한 항목은 배송추적을 할 수 없습니다", "확인");
                return;
            }


            if (cellValue != "")
            {
                // CJ Key Setting 가져오기
                string sQuery = "SELECT b.ocode ";
                sQuery += " FROM cj_invoice AS a";
                sQuery += " INNER JOIN cj_invoice_key AS b ON a.cust_id = b.custid";
                sQuery = sQuery + " WHERE a.invc_no = '" + EscapeSqlValue(cellValue) + "'";

                // The label's cust_id is joined to cj_invoice_key to find the ocode whose key
                // issued it; no match means the key was changed or removed, and tracking stops.
                DataRow dr = GVar.Db.GetDataRow(sQuery);

                if (dr == null)
                {
                    MsgBox.ShowInformation("해당 송장번호로 만들어진 택배코드를 찾을 수 없습니다.\n택배코드가 변경되었는지 확인해주세요.", "");
                    return;
                }

                int ocode = GMod.ConvertToInt(dr["ocode"]);

                // CheckCjKeySetting loads m_dtTable_CjKey for that ocode and refreshes the token;
                // the tracking call below reads custid from its first row, so this check must come
                // first.
                if (!CheckCjKeySetting(ocode)) { return; }


                // 배송추적 Request
                WaitDialog dialog = new WaitDialog(System.Windows.Application.Current.MainWindow, "배송추척중..");


                // The wait dialog is closed on both the failure and the success path; a null or
                // empty result opens no tracking dialog.
                if (!ModCjDelivery.GetReqOneGdsTrc(m_dtTable_CjKey.Rows[0]["custid"].ToString(), cellValue, out tmpDt))
                {
                    MessageBox.Show("배송추척자료를 가져오지 못하였습니다.", Properties.Resources.Str01055);
                    dialog.Close(); return;
                }

                dialog.Close();


                if (tmpDt != null && tmpDt.Rows.Count > 0)
                {
                    CjReqTrcDialog dlg = new CjReqTrcDialog(DeliveryCompany.CJ);
                    dlg.m_dtTable = tmpDt;
                    dlg.Owner = this.Owner;
                    dlg.ShowDialog();
                }
            }
        }


        //CJ Key Setting
        private bool CheckCjKeySetting(int ocode)
        {
            // The key table is cached per ocode: it is reloaded only when nothing is cached or the
            // requested ocode differs from m_lastCjKeyOcode, so repeated tracking for the same
            // ocode reuses the key and token.
            if (m_dtTable_CjKey == null || m_lastCjKeyOcode != ocode)
            {
                // CJ Key 가져오기
                if (!ModCjDelivery.GetCjDeliveryKeySetting(out m_dtTable_CjKey, true, ocode, cmbInvoiceType.SelectedIndex))
                {
                    // Clearing the cache on failure makes the next call fetch the key again.
                    m_dtTable_CjKey = null;
                    return false;
                }

                if (m_dtTable_CjKey == null) { return false; }
                if (m_dtTable_CjKey.Rows.Count == 0) { return false; }

                if (!ModCjDelivery.SetCj1DayTocken(m_dtTable_CjKey.Rows[0]["custid"].ToString(), m_dtTable_CjKey.Rows[0]["comp_sn"].ToString()))
                {
                    System.Windows.MessageBox.Show("1Day 토큰값을 가져오지 못하였습니다.\n확인후 다시 시도 하여주십시오.", "확인");
                    m_dtTable_CjKey = null;
                    return false;
                }

                // The ocode is recorded only after the token call succeeds, so a failed token
                // fetch is tried again on the next call.
                m_lastCjKeyOcode = ocode;
            }

            return true;
        }
        #endregion
        #region 이벤트 처리

        /// <summary>
        /// 에디 출력 여부 변경 이벤트
        /// EDI출력여부에 따른 배경색 변경
        /// </summary>
        private void cmbEdiType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty for the initial selection and m_bIsInitControls is false while
            // controls load, so only user changes are saved to the form configuration.
            if (e.RemovedItems.Count == 0 || m_bIsInitControls == false) return;

            m_cfgForm.SetValue("송장출력여부", cmbEdiType.SelectedIndex.ToString());
            SetEdiState();
        }

        private void cmbInspectionType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || m_bIsInitControls == false) return;

            m_cfgForm.SetValue("패킹검수여부", cmbInspectionType.SelectedIndex.ToString());
        }

        private void SetEdiState()
        {
            // Indices 0, 1 and 2 select the BOTH, SALE and BUY backgrounds; any other index leaves
            // the background unchanged.
            if (cmbEdiType.SelectedIndex == 0)	//출력모두
            {
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BOTH, true);
            }
            else if (cmbEdiType.SelectedIndex == 1)	//출력
            {
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
            }
            else if (cmbEdiType.SelectedIndex == 2)	//사용안함
            {
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
            }
        }


        /// <summary>
        /// 송장번호를 무르기 버튼 클릭
        /// </summary>
        private void ButtonEditSettings_DefaultButtonClick_Invoiceno(object sender, RoutedEventArgs e)
        {
            // Deferred through the dispatcher in the same way as the tracking button.
            Dispatcher.BeginInvoke(new System.Action(CellButtonClick_Invoiceno), new object[] { });
        }

        /// <summary>
        /// 송장번호를 무르기 버튼 클릭
        /// </summary>
        private void CellButtonClick_Invoiceno()
        {
            CjInvoiceno_Cancel();
        }



        /// <summary>
        /// 송장번호를 무르기(공용)
        /// </summary>
        private void CjInvoiceno_Cancel()
        {
            // Clears the focused row's invoice number from its master row, the linked stay rows
            // and the stored label, after the user confirms.
            int i;
            string Query = string.Empty;
            string msg = string.Empty;
            string cellValue = string.Empty;
            bool bSucc = false;

            string sDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            if (dataGrid1.View.FocusedRowHandle < 0)
                return;

            DataRow _nRow = (dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as System.Data.DataRowView).Row;
            cellValue = _nRow["invoiceno_det_moto"].ToString();
            if (cellValue == "")
            {
                return;
            }


            //가져오기로 생성한 송장을 지우려는 건지 확인
            if (_nRow["is_direct_stay"].ToString() == "1")
            {
                MessageBox.Show("가져오기로 생성한 항목은 삭제할 수 없습니다", "확인");
                return;
            }


            // GetCjEdiScanYn only asks for confirmation and returns false when the user answers
            // No.
            if (GetCjEdiScanYn(_nRow))
            {
                // The grid is searched by both invoice number and midx, so normally one row is
                // processed; the progress dialog counts the matched rows.
                DataRow[] drr = m_dtTable.Select("invoiceno_det_moto = '" + cellValue + "' AND midx = " + _nRow["midx"].ToString());

                if (drr.Length == 0) return;

                MjWpfForms.ProgressDialog dlg = null;

                dlg = new MjWpfForms.ProgressDialog();
                dlg.Show(Owner, "[송장취소] 진행중...", drr.Length);

                //송장번호를 무르기(공용)
                for (i = 0; i < drr.Length; ++i)
                {
                    //marsa_sale_invoiceno_m 테이블 업데이트
                    Query = "UPDATE marsa_sale_invoiceno_m SET" +
                        " invoiceno_det_moto = ''" +
                        " , invoice_cancel_date = '" + sDate + "'" + 
                        " , p_clsfcd = ''";

                    Query += " WHERE";
                    Query += " midx = " + drr[i]["midx"].ToString();
                    // A row whose update affects nothing keeps its values, skips the stay update
                    // and does not count as a success.
                    if (GVar.Db.ExecuteNonQuerySilent(Query) > 0)
                    {
                        bSucc = true;
                        drr[i]["invoiceno_det_moto"] = "";
                        drr[i]["invoice_cancel_date"] = sDate;
                        drr[i]["p_clsfcd"] = "";
                        drr[i].AcceptChanges();
                        // 판매관리 연계
                        UpdateStaySaleInvoice(int.Parse(drr[i]["midx"].ToString()), "");
                    }
                    if (dlg != null) dlg.Increase();
                }
                if (dlg != null) dlg.Close();

                // The stored label row is deleted only when at least one master update succeeded,
                // so a failed cancel leaves cj_invoice unchanged and shows no completion message.
                if (bSucc) //송장에 데이터 있으면 삭제
                {
                    Query = "DELETE FROM cj_invoice WHERE invc_no = '" + EscapeSqlValue(cellValue) + "'";
                    GVar.Db.ExecuteNonQuerySilent(Query);

                    MessageBox.Show("[송장취소] 처리가 완료되었습니다.", "확인");
                }
            }

        }




        /// <summary>
        /// 송장취소 진행 여부 확인
        /// </summary>
        private bool GetCjEdiScanYn(DataRow _nRow)
        {
            bool bRes = true;
            string Query = string.Empty;
            string msg = string.Empty;


            // A label missing from cj_invoice gets the plain confirmation; one that exists gets a
            // warning that self-printing customers cannot cancel, though answering Yes still
            // proceeds.
            Query = "SELECT COUNT(*) AS cnt FROM cj_invoice AS a WHERE a.invc_no = '" + EscapeSqlValue(_nRow["invoiceno_det_moto"].ToString()) + "'";
            if (int.Parse(GVar.Db.ExecuteScalar(Query, false)) == 0)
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

            return bRes;
        }


		//속도 개선을 위하여 직접 sql 실행
        private void UpdateStaySaleInvoice(int _iMidx, string _sInvoice)
        {
            string Query = string.Empty;
            DataTable dt = null;

            // Collects the distinct stay rows linked to the master row through
            // marsa_sale_invoiceno_sd and writes the invoice number, or an empty string on cancel,
            // into their mk_invoice in one statement.
            Query = "SELECT a.smidx";
            Query += " FROM marsa_sale_invoiceno_sd AS a";
            Query += " WHERE";
            Query = Query + " a.midx = " + _iMidx.ToString();
            Query += " GROUP BY a.smidx";
            dt = GVar.Db.GetDataTable(Query, true);
            if (dt == null)
                return;

            // With no linked stay rows nothing is updated, so the statement below is never built
            // with an empty IN list.
            if (dt.Rows.Count == 0)
                return;

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            string midx = string.Empty;
            // smidx values are joined with commas: rows 3 and 7 give "3, 7", so the statement ends
            // in IN (3, 7).
            foreach (DataRow dr in dt.Rows)
            {
                if (sb.Length > 0) sb.Append(", ");
                sb.Append(dr["smidx"]);
            }

            Query = "UPDATE marsa_sale_stay SET mk_invoice = '" + EscapeSqlValue(_sInvoice) + "' WHERE midx IN " + string.Format("({0})", sb);           
            GVar.Db.ExecuteNonQuerySilent(Query);

        }

        //SQL 문자열 값 이스케이프
        private static string EscapeSqlValue(string _sValue)
        {
            // A null value becomes an empty string.
            if (_sValue == null) return string.Empty;

            // Backslashes and single quotes are each doubled for use inside a single-quoted SQL
            // literal, so it's becomes it''s and one backslash becomes two.
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }



        #endregion

    }
}
