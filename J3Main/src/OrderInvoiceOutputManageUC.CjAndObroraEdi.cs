/*
 * Turns booked courier waybills into stored waybill rows, links them back to order lines, and
 * prints them. Edi_Cj_After maps one result row into the single-row table m_dtTable_Cj_Base. It
 * masks the receiver name and phone tails for the printed copy and keeps the real values beside
 * them. It then upserts the row into cj_invoice and stamps the waybill number on the matching sale
 * detail rows and order master. Edi_Obrora_Print validates and registers Obrora transfer rows and
 * gathers the quoted numbers of successful rows in m_sPrintinvoice. CjInvoicePrint and
 * ObroraInvoicePrint read that list back, add a page count and product lines, and pass them to a
 * preview window. CheckCjKeySetting fills m_dtTable_CjKey, whose first row supplies the customer
 * keys used by the tracking and Obrora calls.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using MjWpfControls;
using MjWpfForms;

using DevExpress.Data;
using DevExpress.Xpf.Grid;

using System.Data;
using System.Windows.Threading;

using J3Main.BaseClasses;

using Properties = J3Main.Properties;

namespace J3Main
{
	/// <summary>
	/// OrderInvoiceOutputManageUC.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class OrderInvoiceOutputManageUC : MdiChildCommon
	{
		#region CJ 송장출력처리 Edi_Cj_After(System.Data.DataRow _nRow)
		/// <summary>
		/// Leaves m_dtTable_Cj_Base holding exactly one row built from _nRow, and the save below
		/// reads it back as Rows[0]. The numeric codes iFrtDvCd and iBoxTypeCd go into the detail
		/// update, while the text labels go into the waybill row.
		/// </summary>
		private void Edi_Cj_After(DataRow _nRow)
		{
			string sSQL = string.Empty;
			string sRow_w = string.Empty;

			string sConNm = string.Empty;
			string sRcvTelNo = string.Empty;
			string sRcvHandNo = string.Empty;

			string strDate = string.Empty;

			int iFrtDvCd = 3;		// 운임구분 : 선불 1, 착불 2, 신용 3
			int iBoxTypeCd = 2;		// 박스크기 : 극소 1, 소 2, 중 3, 대 4, 특대 5

			// An empty code keeps the default. Otherwise the text is parsed, so "02" becomes 2,
			// and a code that is not a number makes Int32.Parse throw before anything is saved.
			if (_nRow["FRT_DV_CD"].ToString() != "")
			{
				iFrtDvCd = Int32.Parse(_nRow["FRT_DV_CD"].ToString());
			}

			if (_nRow["BOX_TYPE_CD"].ToString() != "")
			{
				iBoxTypeCd = Int32.Parse(_nRow["BOX_TYPE_CD"].ToString());
			}

			// Clearing first drops any row left from the previous waybill, so Rows[0] below is
			// always this one.
			m_dtTable_Cj_Base.Clear();

            DataRow nRow = m_dtTable_Cj_Base.NewRow();

            nRow["cust_id"] = _nRow["CUST_ID"].ToString();
            nRow["invc_no"] = _nRow["INVC_NO"].ToString();

            nRow["p_clsfcd"] = _nRow["p_clsfcd"].ToString();
            nRow["p_subclsfcd"] = _nRow["p_subclsfcd"].ToString();
			
            nRow["p_clsfaddr"] = _nRow["p_clsfaddr"].ToString();
            nRow["p_clldlcbranshortnm"] = _nRow["p_clldlcbranshortnm"].ToString();
            nRow["p_clldlvempnm"] = _nRow["p_clldlvempnm"].ToString();
            nRow["p_clldlvempnicknm"] = _nRow["p_clldlvempnicknm"].ToString();
            nRow["p_rspsdiv"] = _nRow["p_rspsdiv"].ToString();
            nRow["p_p2pcd"] = _nRow["p_p2pcd"].ToString();
            nRow["goodsNm"] = _nRow["GDS_NM"].ToString();

            strDate = _nRow["RCPT_YMD"].ToString();
            // RCPT_YMD is read as yyyyMMdd and rewritten as yyyy.MM.dd. A non-empty value shorter
            // than 8 characters makes Substring throw.
            if (strDate != "")
            {
                strDate = strDate.Substring(0, 4) + "." + strDate.Substring(4, 2) + "." + strDate.Substring(6, 2);
            }

            nRow["takeDt"] = strDate;
            strDate = string.Empty;

            nRow["goodscnt"] = _nRow["GDS_QTY"].ToString();

			// Under Zalrenex the charge comes from a fixed table by box size, and unknown sizes
			// fall back to the smallest box at 2200. Otherwise the charge is taken from FRT and
			// unknown sizes show as small. Unknown freight codes show as credit on both paths.
			if (GVar.ConfigDB.AddonZalrenex)
			{
				if (_nRow["FRT_DV_CD"].ToString() == "01")
				{
					nRow["freightcode"] = "선불";
				}
				else if (_nRow["FRT_DV_CD"].ToString() == "02")
				{
					nRow["freightcode"] = "착불";
				}
				else if (_nRow["FRT_DV_CD"].ToString() == "03")
				{
					nRow["freightcode"] = "신용";
				}
				else
				{
					nRow["freightcode"] = "신용";
				}

				// The charge is a fixed number picked by the two-digit code: "03" gives 3250 and
				// "05" gives 0.
				if (_nRow["BOX_TYPE_CD"].ToString() == "01")
				{
					nRow["boxtypecd"] = "극소";
					nRow["shipcharge"] = 2200;
				}
				else if (_nRow["BOX_TYPE_CD"].ToString() == "02")
				{
					nRow["boxtypecd"] = "소";
					nRow["shipcharge"] = 2700;
				}
				else if (_nRow["BOX_TYPE_CD"].ToString() == "03")
				{
					nRow["boxtypecd"] = "중";
					nRow["shipcharge"] = 3250;
				}
				else if (_nRow["BOX_TYPE_CD"].ToString() == "04")
				{
					nRow["boxtypecd"] = "대";
					nRow["shipcharge"] = 4700;
				}
				else if (_nRow["BOX_TYPE_CD"].ToString() == "05")
				{
					nRow["boxtypecd"] = "특대";
					nRow["shipcharge"] = 0;
				}
				else
				{
					nRow["boxtypecd"] = "극소";
					nRow["shipcharge"] = 2200;
				}
			}
			else
			{
				// On this path the charge is copied as text from FRT, and the column type decides
				// how it is stored.
				nRow["shipcharge"] = _nRow["FRT"].ToString();

				if (_nRow["FRT_DV_CD"].ToString() == "01")
				{
					nRow["freightcode"] = "선불";
				}
				else if (_nRow["FRT_DV_CD"].ToString() == "02")
				{
					nRow["freightcode"] = "착불";
				}
				else if (_nRow["FRT_DV_CD"].ToString() == "03")
				{
					nRow["freightcode"] = "신용";
				}
				else
				{
					nRow["freightcode"] = "신용";
				}

				if (_nRow["BOX_TYPE_CD"].ToString() == "01")
				{
					nRow["boxtypecd"] = "극소";
				}
				else if (_nRow["BOX_TYPE_CD"].ToString() == "02")
				{
					nRow["boxtypecd"] = "소";
				}
				else if (_nRow["BOX_TYPE_CD"].ToString() == "03")
				{
					nRow["boxtypecd"] = "중";
				}
				else if (_nRow["BOX_TYPE_CD"].ToString() == "04")
				{
					nRow["boxtypecd"] = "대";
				}
				else if (_nRow["BOX_TYPE_CD"].ToString() == "05")
				{
					nRow["boxtypecd"] = "특대";
				}
				else
				{
					nRow["boxtypecd"] = "소";
				}
			}

            nRow["boxqty"] = _nRow["BOX_QTY"].ToString();
			nRow["remarks"] = _nRow["REMARK_1"].ToString();

            nRow["sndCustNm"] = _nRow["SENDR_NM"].ToString();
            // sRcvTelNo and sRcvHandNo are reused here for the sender. Parts are joined with
            // hyphens even when empty, so three empty parts give "--".
            sRcvTelNo = _nRow["SENDR_TEL_NO1"].ToString() + "-" + _nRow["SENDR_TEL_NO2"].ToString() + "-" + _nRow["SENDR_TEL_NO3"].ToString();
            nRow["sndTelNo"] = sRcvTelNo;
            sRcvHandNo = _nRow["SENDR_CELL_NO1"].ToString() + "-" + _nRow["SENDR_CELL_NO2"].ToString() + "-" + _nRow["SENDR_CELL_NO3"].ToString();
            nRow["sndHandNo"] = sRcvHandNo;

            nRow["sndZipCd"] = _nRow["SENDR_ZIP_NO"].ToString();
            nRow["sndZipSeq"] = _nRow["SENDR_ZIP_NO"].ToString();
            nRow["sndCustAddr1"] = _nRow["SENDR_ADDR"].ToString();
            nRow["sndCustAddr2"] = _nRow["SENDR_DETAIL_ADDR"].ToString();

            sConNm = _nRow["RCVR_NM"].ToString();

            // Keeps at most the first three characters, then replaces the last kept one with '*'.
            // For example, "ABCD" becomes "ABC" and then "AB*", "AB" becomes "A*", and a single
            // character becomes "*".
            if (sConNm != "")
            {
                if (sConNm.Length > 3)
                {
                    sConNm = sConNm.Substring(0, 3);
                }

                sConNm = sConNm.Substring(0, sConNm.Length - 1) + "*";
            }

            nRow["rcvCustNm"] = sConNm;
            // The third block of each receiver number is replaced by "****" in the displayed
            // columns.
            sRcvTelNo = _nRow["RCVR_TEL_NO1"].ToString() + "-" + _nRow["RCVR_TEL_NO2"].ToString() + "-" + "****";
            nRow["rcvTelNo"] = sRcvTelNo;
            sRcvHandNo = _nRow["RCVR_CELL_NO1"].ToString() + "-" + _nRow["RCVR_CELL_NO2"].ToString() + "-" + "****";
            nRow["rcvHandNo"] = sRcvHandNo;
            

            nRow["rcvZipCd"] = _nRow["RCVR_ZIP_NO"].ToString();
            nRow["rcvZipSeq"] = _nRow["RCVR_ZIP_NO"].ToString();
            nRow["rcvCustAddr1"] = _nRow["RCVR_ADDR"].ToString();
            nRow["rcvCustAddr2"] = _nRow["RCVR_DETAIL_ADDR"].ToString();

			// The unmasked name and full numbers are stored in the _Real columns, beside the
			// masked ones.
			nRow["rcvCustNm_Real"] = _nRow["RCVR_NM"].ToString();
			nRow["rcvTelNo_Real"] = _nRow["RCVR_TEL_NO1"].ToString() + "-" + _nRow["RCVR_TEL_NO2"].ToString() + "-" + _nRow["RCVR_TEL_NO3"].ToString();
            nRow["rcvHandNo_Real"] = _nRow["RCVR_CELL_NO1"].ToString() + "-" + _nRow["RCVR_CELL_NO2"].ToString() + "-" + _nRow["RCVR_CELL_NO3"].ToString();

            nRow["state"] = _nRow["state"].ToString();

            nRow["custuseno"] = _nRow["CUST_USE_NO"].ToString();

            m_dtTable_Cj_Base.Rows.Add(nRow);

            // 송장데이타 저장처리
            DataRow nRow_Inv = m_dtTable_Cj_Base.Rows[0];
            DbObject.CjInvoiceTable cjInvoiceTable = new DbObject.CjInvoiceTable(GVar.Db);

            // Upsert keyed on invc_no: a row count of zero inserts the row, and any other count
            // updates it. Single quotes are doubled so the number stays one SQL literal.
            if (GVar.Db.GetRowCount("cj_invoice", "invc_no = '" + nRow_Inv["INVC_NO"].ToString().Replace("'", "''") + "'", false) == 0)
            {
                cjInvoiceTable.InsertRow(nRow_Inv, true);
            }
            else
            {
                cjInvoiceTable.UpdateRow(nRow_Inv, true);
            }

            // detail_sno_temp holds detail seq numbers separated by ';'. Split always returns at
            // least one entry, so an empty value gives one empty entry, and long.Parse throws on
            // it.
            string[] arrRows = _nRow["detail_sno_temp"].ToString().Split(';');

            if (arrRows.Length > 0)
            {
                for (int i = 0; i < arrRows.Length; i++)
                {
                    long lMidx = long.Parse(_nRow["orderNo"].ToString());
                    long lSeq = long.Parse(arrRows[i].ToString());

                    sRow_w = string.Empty;
                    sRow_w = sRow_w + "midx = " + lMidx.ToString();
                    sRow_w = sRow_w + " AND seq = " + lSeq.ToString();

                    // The detail row is updated only when exactly one loaded grid row has this
                    // midx and seq. No match, or more than one, skips both UPDATEs for that seq.
                    DataRow[] aRows = m_dtTable.Select(sRow_w);
                    if (aRows.Length == 1)
                    {
                        sSQL = "UPDATE " + m_TableName_D + " SET";
                        sSQL = sSQL + " invoiceno_det_moto = '" + _nRow["INVC_NO"].ToString().Replace("'", "''") + "'";
                        sSQL = sSQL + " ,invoiceno_frt_dv_cd = " + iFrtDvCd.ToString();
                        sSQL = sSQL + " ,invoiceno_box_type_cd = " + iBoxTypeCd.ToString();
                        sSQL += " WHERE";
                        sSQL = sSQL + " midx = " + lMidx.ToString();
                        sSQL = sSQL + " AND seq = " + lSeq.ToString();

                        // The master is stamped with the tracking number and ordstate = 1 only
                        // after the detail UPDATE changed a row. AcceptChanges keeps the in-memory
                        // edit from showing as a pending change.
                        if (GVar.Db.ExecuteNonQuery(sSQL) > 0)
                        {
                            aRows[0]["invoiceno_det_moto"] = _nRow["INVC_NO"].ToString();
                            aRows[0].AcceptChanges();

                            sSQL = "UPDATE " + m_TableName_M + " SET";
                            sSQL = sSQL + " tracking_number = '" + _nRow["INVC_NO"].ToString().Replace("'", "''") + "'";
                            sSQL += " , ordstate = 1";
                            sSQL += " WHERE";
                            sSQL = sSQL + " midx = " + lMidx.ToString();

                            GVar.Db.ExecuteNonQuerySilent(sSQL);
                        }
                    }
					
					// This runs for every seq, whether or not a grid row matched. invc_no in
					// Rows[0] was copied from _nRow's INVC_NO above.
					if (GVar.ConfigDB.AddonZalrenex)
					{
						string sSQL_invoice = string.Empty;

						sSQL_invoice = string.Format("UPDATE sale_ord_d_invoice SET tracking_num = '{0}' WHERE sdmidx = {1} AND sdseq = {2}",
							m_dtTable_Cj_Base.Rows[0]["invc_no"].ToString().Replace("'", "''"), lMidx.ToString(), lSeq.ToString());

						GVar.Db.ExecuteNonQuery(sSQL_invoice);
					}
                }
            }
        }
		#endregion

		#region CJ 송장출력하기 (적재내역 겸)
		/// <summary>
		/// Returns at once when m_sPrintinvoice is empty. Otherwise the list of quoted numbers is
		/// pasted as-is into each IN (...) clause.
		/// </summary>
		private void CjInvoicePrint()
		{
			DataTable dtTable = null;
			DataTable dtTable_Prod = null;

			string sSQL = string.Empty;

			if (m_sPrintinvoice == string.Empty)
			{
				return;
			}

			// Takes m_sSQL from its first "FROM" onward, so this query reuses the grid query's
			// joins and filters. That text must already end inside a WHERE clause with aliases ci,
			// m, oi and d, because " AND ..." and those aliases are appended. GROUP BY ci.invc_no
			// reduces the result to one row per waybill.
			if (GVar.ConfigDB.AddonZalrenex == true)
			{
				sSQL = "SELECT";
				sSQL += " ci.cust_id, ci.invc_no, ci.takeDt,";
				sSQL += " '출력매수' AS printcnt, '재출력매수' AS reprintcnt,";

				sSQL += " ci.p_clsfcd, ci.p_subclsfcd,";
				sSQL += " ci.rcvCustNm, ci.rcvTelNo, ci.rcvHandNo,";
				sSQL += " ci.rcvZipCd, ci.rcvZipSeq, ci.rcvCustAddr1, ci.rcvCustAddr2,";
				sSQL += " ci.p_clsfaddr, ci.sndCustNm, ci.sndTelNo, ci.sndHandNo,";

				// With AddonMarsaYn only the quantity is shown. Otherwise the box label and the
				// quantity are joined with a space.
				if (GVar.ConfigDB.AddonMarsaYn == true)
				{
					sSQL += " ci.boxqty AS box, ";
				}
				else
				{
					sSQL += " CONCAT(ci.boxtypecd,' ', ci.boxqty) AS box, ";
				}
				
				sSQL += " ci.shipcharge, ci.freightcode,";
				sSQL += " ci.sndZipCd, ci.sndZipSeq, ci.sndCustAddr1, ci.sndCustAddr2,";
				sSQL += " ci.goodsNm, ci.p_clsfaddr, ci.remarks,";

				sSQL += " ci.p_clldlcbranshortnm, ci.p_clldlvempnm, ci.p_clldlvempnicknm,";
				sSQL += " ci.p_rspsdiv, ci.p_p2pcd ";

				sSQL += m_sSQL.Substring(m_sSQL.IndexOf("FROM"));
				
				sSQL = sSQL + " AND ci.invc_no IN (" + m_sPrintinvoice + ")";
				sSQL += " GROUP BY ci.invc_no";
				
				// Index 0 of cmbType sorts by order date; any other index sorts by delivery date.
				if (this.cmbType.SelectedIndex == 0)
				{
					sSQL += " ORDER BY m.orddate, oi.sdmidx, oi.sdseq, m.midx, oi.con_addr, oi.ship_addr, d.seq";
				}
				else
				{
					sSQL += " ORDER BY m.deliverydate, oi.sdmidx, oi.sdseq, m.midx, oi.con_addr, oi.ship_addr, d.seq";
				}
			}
			else
			{
				// Without Zalrenex, only cj_invoice is read, sorted by waybill number.
				sSQL = "SELECT";
				sSQL += " a.cust_id, a.invc_no, a.takeDt,";
				sSQL += " '출력매수' AS printcnt, '재출력매수' AS reprintcnt,";

				sSQL += " a.p_clsfcd, a.p_subclsfcd,";
				sSQL += " a.rcvCustNm, a.rcvTelNo, a.rcvHandNo,";
				sSQL += " a.rcvZipCd, a.rcvZipSeq, a.rcvCustAddr1, a.rcvCustAddr2,";
				sSQL += " a.p_clsfaddr, a.sndCustNm, a.sndTelNo, a.sndHandNo,";

				if (GVar.ConfigDB.AddonMarsaYn == true)
				{
					sSQL += " a.boxqty AS box, ";
				}
				else
				{
					sSQL += " CONCAT(a.boxtypecd,' ', a.boxqty) AS box, ";
				}
				
				sSQL += " a.shipcharge, a.freightcode,";
				sSQL += " a.sndZipCd, a.sndZipSeq, a.sndCustAddr1, a.sndCustAddr2,";
				sSQL += " a.goodsNm, a.p_clsfaddr, a.remarks,";

				sSQL += " a.p_clldlcbranshortnm, a.p_clldlvempnm, a.p_clldlvempnicknm,";
				sSQL += " a.p_rspsdiv, a.p_p2pcd";

				sSQL += " FROM cj_invoice AS a";
				sSQL += " WHERE ";
				sSQL = sSQL + " a.invc_no IN (" + m_sPrintinvoice + ")";
				sSQL += " ORDER BY a.invc_no";
			}

			dtTable = GVar.Db.GetDataTable(sSQL, true, false);

			if (dtTable != null && dtTable.Rows.Count > 0)
			{
				// Each waybill starts at 1, and the count query below overwrites this when it
				// finds detail lines for the waybill.
				System.Data.DataColumn c_Data = new System.Data.DataColumn("c_count", typeof(double));
				c_Data.DefaultValue = 1;

				dtTable.Columns.Add(c_Data);

				sSQL = "SELECT";
				sSQL += " a.invoiceno_det_moto,";

				// Rounds the line count up to whole groups of 8. For 17 lines, FLOOR(17/8) is 2
				// and 17 MOD 8 is 1, giving 3; for 16 lines, it gives 2 + 0 = 2.
				sSQL += " FLOOR(COUNT(*) / 8) + CASE WHEN COUNT(*) MOD 8 > 0 THEN 1 ELSE 0 END AS cnt";
				sSQL += " FROM sale_ord_d AS a";
				sSQL += " WHERE";
				sSQL = sSQL + " a.invoiceno_det_moto IN (" + m_sPrintinvoice + ")";
				sSQL += " GROUP BY a.invoiceno_det_moto";

				DataTable dtCnt = GVar.Db.GetDataTable(sSQL, true, false);

				if (dtCnt != null && dtCnt.Rows.Count > 0)
				{
					foreach (DataRow nRow_Cnt in dtCnt.Rows)
					{
						DataRow[] aRows = dtTable.Select(" invc_no = '" + nRow_Cnt["invoiceno_det_moto"].ToString().Replace("'", "''") + "'");

						// The count is set only when exactly one waybill row matches the number.
						// Under Zalrenex the GROUP BY ci.invc_no keeps that to one row per waybill.
						if (aRows.Length == 1)
						{
							// cnt is parsed through its text form, because the database may return
							// it as a decimal or an integer type.
							aRows[0]["c_count"] = double.Parse(nRow_Cnt["cnt"].ToString());
							aRows[0].AcceptChanges();
						}
					}
				}

				dtTable_Prod = null;

				sSQL = "SELECT";
				// Gives the product lines of all listed waybills in one table, ordered by midx and
				// seq. The layout code groups them by invoiceno_det_moto.
				sSQL += " a.midx, a.seq, p.code2 AS pcode2, a.pname, a.pnorm, a.box_qty, a.bowl_qty, a.qty, a.invoiceno_det_moto";
				sSQL += " FROM sale_ord_d AS a";
				sSQL += " INNER JOIN product_m AS p ON a.pcode = p.code";
				sSQL += " WHERE";
				sSQL = sSQL + " a.invoiceno_det_moto IN (" + m_sPrintinvoice + ")";
				sSQL += " ORDER BY a.midx, a.seq";

				dtTable_Prod = GVar.Db.GetDataTable(sSQL, true, false);

				CjInvoicePrintInit(dtTable, dtTable_Prod);
			}
		}
		#endregion

		#region 출력시 처리
		/// <summary>
		/// 출력시 처리
		/// </summary>
		/// <param name="_dtTable">_dtTable 송장 정보</param>
		/// <param name="_dtProdTable">_dtProdTable 상품 정보</param>
		private void CjInvoicePrintInit(System.Data.DataTable _dtTable, System.Data.DataTable _dtProdTable)
		{
			// 기본 프린트 명으로~
			string printName = string.Empty;

			// 로컬 프린터허용
			PrintPreviewWindow pWindow = new PrintPreviewWindow(true);
			// The preview window is owned by this control's owner, so it stays in front of it
			// while open.
			pWindow.Owner = this.Owner;
			
			// printName stays empty unless DrivePrintYn is true. A missing default queue also
			// gives an empty name, through ?. and ??.
			if (GMod.DrivePrintYn() == true)
			{
				printName = new System.Printing.LocalPrintServer().DefaultPrintQueue?.FullName ?? string.Empty;
			}

			// A saved Printer_Invoice setting takes priority over the system default found above.
			if (Properties.Settings.Default.Printer_Invoice == String.Empty)
			{
				pWindow.m_PrintName = printName;	// 시스템 기본 프린트
			}
			else
			{
				pWindow.m_PrintName = Properties.Settings.Default.Printer_Invoice;
			}

			pWindow.m_bPreviewSkip = false;

			pWindow.m_bAllalorInvoicePrintYn = true;

			// The wait cursor covers only building the layout and is reset before the modal
			// preview opens.
			this.Cursor = System.Windows.Input.Cursors.Wait;

			// The setting defaults to "0" when missing. "0" uses the ModCjDelivery layout, and any
			// other value uses the ModDaehanDelivery layout.
			if (GVar.ConfigDB.GetValue("CJ택배운송장크기", "0") == "0")
			{
				ModCjDelivery.CjInvoicePrint(pWindow, _dtTable, _dtProdTable, false);
			}
			else
			{
				ModDaehanDelivery.DaehanInvoicePrint(pWindow, _dtTable, _dtProdTable);
			}

			this.Cursor = System.Windows.Input.Cursors.Arrow;

			pWindow.ShowDialog();
		}
		#endregion

		private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
		{
			// BeginInvoke queues CellButtonClick on the dispatcher, so this handler returns before
			// the tracking lookup and its dialogs run.
			this.Dispatcher.BeginInvoke(new Action(CellButtonClick), null);
		}

		#region 송장번호 셀버튼 클릭시 처리 CellButtonClick()
		/// <summary>
		/// 송장번호 셀버튼 클릭시 처리
		/// </summary>
		private void CellButtonClick()
		{
			DataTable dtTable = null;
			string sInvoiceNo = string.Empty;

			// A negative handle is not a data row, so there is no waybill to look up.
			if (this.dataGrid1.View.FocusedRowHandle < 0)
			{
				return;
			}

			// Assumes the focused grid row is backed by a DataRowView and takes its
			// invoiceno_det_moto.
			sInvoiceNo = (dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle) as System.Data.DataRowView).Row["invoiceno_det_moto"].ToString();

			if (sInvoiceNo == string.Empty)
			{
				return;
			}

			// The key table must be loaded, and its token obtained, before the lookup, which reads
			// custid from its first row.
			if (CheckCjKeySetting() == false)
			{
				return;
			}

			WaitDialog waitDialog = new WaitDialog(Application.Current.MainWindow, "배송추척중..");
			
			// The wait dialog is closed on both the failure path and the success path.
			if (ModCjDelivery.GetReqOneGdsTrc(m_dtTable_CjKey.Rows[0]["custid"].ToString(), sInvoiceNo, out dtTable) == false)
			{
				MessageBox.Show("배송추척자료를 가져오지 못하였습니다.", Properties.Resources.Str01055);
				waitDialog.Close();
				return;
			}
			
			waitDialog.Close();

			// The tracking dialog opens only when the lookup returned at least one row.
			if (dtTable != null)
			{
				if (dtTable.Rows.Count > 0)
				{
					CjReqTrcDialog cjReqTrcDialog = new CjReqTrcDialog(DeliveryCompany.CJ);			// 배송추적 조회
					cjReqTrcDialog.m_dtTable = dtTable;
					cjReqTrcDialog.Owner = this.Owner;
					cjReqTrcDialog.ShowDialog();
				}
			}
		}
		#endregion

		#region CJ 송장연동 키값 체크 CheckCjKeySetting()
		/// <summary>
		/// Loads m_dtTable_CjKey only while it is null. Once it is set, this returns true without
		/// loading again or requesting a new token. A load failure or a token failure resets the
		/// field to null, so the next call tries again.
		/// </summary>
		private bool CheckCjKeySetting()
		{
			if (m_dtTable_CjKey == null)
			{
				if (ModCjDelivery.GetCjDeliveryKeySetting(out m_dtTable_CjKey, true, -1, 0) == false)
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

				// The token request uses custid and comp_sn from the first key row. On failure the
				// user is told and the cached keys are dropped.
				if (ModCjDelivery.SetCj1DayTocken(m_dtTable_CjKey.Rows[0]["custid"].ToString(), m_dtTable_CjKey.Rows[0]["comp_sn"].ToString()) == false)
				{
					MessageBox.Show("1Day 토큰값을 가져오지 못하였습니다.\n확인후 다시 시도 하여주십시오.", "확인");
					m_dtTable_CjKey = null;
					return false;
				}
			}

			return true;
		}
		#endregion

		#region 환경설정 버튼 처리
		private void btnOption_Click(object sender, RoutedEventArgs e)
		{
			// The options window gets m_cfgForm and m_BizMode. Its owner is the window that hosts
			// this control.
			var popup = new OrderInvoiceOutputOptionWindow(m_cfgForm);
			popup.Owner = System.Windows.Window.GetWindow(this);
			popup.m_BizMode = m_BizMode;
			popup.ShowDialog();
		}

		#endregion

		#region 롯데 송장 연동 EDI Edi_Obrora_Print(DataTable _dtTable, DataTable _dtOrderTable)
		/// <summary>
		/// 롯데 송장 연동
		/// </summary>
		/// <param name="_dtTable">_dtTable Order master 정보</param>
		/// <param name="_dtOrderTable">_dtOrderTable Order Detail 정보</param>
		private void Edi_Obrora_Print(DataTable _dtTable, DataTable _dtOrderTable)
		{
			// Processes every row of the transfer table built by Obrora_DeliveryTrans_Ord_Total.
			// Each row is checked, given a number if it has none, and registered when its state is
			// 0. Successes are added to m_sPrintinvoice and passed to Edi_Obrora_After, and
			// failures go to m_dtTable_Err. Ends with a summary and an optional print.
			int MainIndex = 0;
			DataTable dtTable = null;
            string invoiceNo = string.Empty;
            string ediMsg = string.Empty;
			string compMsg = string.Empty;

			string strToday = string.Empty;

            m_dtTable_Cj_Base = null;
            // invNo = -1 matches no row, so this loads only the obrora_invoice column layout as an
            // empty table.
            m_dtTable_Cj_Base = GVar.Db.GetDataTable("SELECT * FROM obrora_invoice WHERE invNo = -1", true, false);

			string ediDate = GVar.ConfigDB.GetValue("송장접수일자", "");
			DateTime today = DateTime.Now;
			strToday = today.ToString("yyyy-MM-dd");

			// The error table is cleared so the summary lists only this run's failures.
			m_dtTable_Err.Clear();

			double iTotalCount = 0;
			double iCompCount = 0;

			WaitDialog waitDialog = new WaitDialog(this.Owner, "송장출력자료 생성중...");
			
			// Reads the first row of m_dtTable_CjKey, so the keys must be loaded before this call.
			// The wait dialog covers only building the transfer rows.
			bool bTrans_Res = ModObroraDelivery.Obrora_DeliveryTrans_Ord_Total(_dtTable, _dtOrderTable, m_dtTable_CjKey.Rows[0], out dtTable, false,false);
			
			waitDialog.Close();
			
			if ( bTrans_Res == true )
			{
				if (dtTable != null)
				{
					// The print list is reset, so only numbers registered in this run are printed.
					m_sPrintinvoice = string.Empty;

					iTotalCount = double.Parse(dtTable.Rows.Count.ToString());
					iCompCount = 0;

					ProgressDialog progressDialog = new ProgressDialog();
					progressDialog.Show(this.Owner, "송장출력[EDI연동]중...", iTotalCount);

					for (MainIndex = 0; MainIndex < dtTable.Rows.Count; MainIndex++)
					{
						DataRow nRow = dtTable.Rows[MainIndex];
						ediMsg = string.Empty;

						// A row that fails the receiver check is logged and skipped, with no
						// number and no registration.
						if (CheckRcvrInfoYn_Obrora(nRow, out ediMsg) == false)
						{
							SetErrDataTable(nRow, ediMsg);
						}
						else
						{
							// A row without invNo asks GetNewInvoiceNo, using jobCustCd from the
							// key row. An empty answer leaves the row unchanged.
							if (nRow["invNo"].ToString() == "")
							{
								invoiceNo = string.Empty;
								invoiceNo = ModObroraDelivery.GetNewInvoiceNo(m_dtTable_CjKey.Rows[0]["jobCustCd"].ToString());

								if (invoiceNo != "")
								{
									nRow["invNo"] = invoiceNo;
									nRow.AcceptChanges();
								}
							}

							// If there is still no number, the whole run stops. Rows already
							// registered keep their state, but no summary is shown and nothing is
							// printed.
							if (nRow["invNo"].ToString() == "")
							{
								MessageBox.Show("송장번호를 생성하지 못하였습니다\n\n확인 후 다시 시도하여 주십시오.", "확인");
								progressDialog.Close();
								return;
							}
							else
							{
								nRow.AcceptChanges();
							}

							ediMsg = string.Empty;

							// Only state 0 rows are registered. On success the number is appended
							// to the list, so two rows give "'A', 'B'", and the row's state
							// becomes 1.
							if (int.Parse(nRow["state"].ToString()) == 0)
							{
								// 운송장 연동전의 상태임으로 처리가능 CHECK

								if (ModObroraDelivery.TransRegBook(nRow, out ediMsg, false) == true )              // 상시건조연동을 false 로
								{
									// 출력대상 추가
									if (m_sPrintinvoice == "")
									{
										m_sPrintinvoice = "'" + nRow["invNo"].ToString().Replace("'", "''") + "'";
									}
									else
									{
										m_sPrintinvoice = m_sPrintinvoice + ", '" + nRow["invNo"].ToString().Replace("'", "''") + "'";
									}

									nRow["state"] = 1;
									nRow.AcceptChanges();

									Edi_Obrora_After(nRow);

									iCompCount++;
								}
								else
								{
									SetErrDataTable(nRow, ediMsg);
								}

							} else
							{
								// State 1 and any other state are both logged as errors with their
								// own messages.
								if (int.Parse(nRow["state"].ToString()) == 1)
								{
									// 기연동
									ediMsg = "해당송장번호 : [" + nRow["INV_NO"].ToString() + "]는 이미 EDI전송완료된 상태입니다.";
								} else
								{
									// 기연동후 취소
									ediMsg = "해당송장번호 : [" + nRow["INV_NO"].ToString() + "]는 이미 EDI전송취소가 된 상태입니다.";
								}
								
								SetErrDataTable(nRow, ediMsg);
							}
						}
					}

					progressDialog.Close();
					
					// The counts are equal only when every row succeeded; then a brief floating
					// message is shown and the grid gets focus. Otherwise the error table opens
					// with the same summary text.
					if (iTotalCount == iCompCount)
					{
						MjWpfForms.FloatMsg.Show("※ 처리대상 " + iTotalCount.ToString() + "건 중 " + iCompCount.ToString() + "건 성공", this as System.Windows.Controls.Control, false, 1000);
						this.dataGrid1.Focus();
					}
					else
					{
						ShowErrDataTable("※ 처리대상 " + iTotalCount.ToString() + "건 중 " + iCompCount.ToString() + "건 성공");
					}
					
					// 송장출력
					if ((iCompCount >0) && m_bAutoInvoicePrint)
					{
						string strBackupSQL = m_sSQL;

						// The quantity filter is removed from m_sSQL for the print call and
						// restored right after. The replacement only has an effect when the clause
						// text matches exactly.
						m_sSQL = m_sSQL.Replace("AND (ABS(d.qty) > ABS(d.out_tot_qty) OR d.qty = 0)", "");
						ObroraInvoicePrint();
						m_sSQL = strBackupSQL;
					}

					m_dtTable_Exp = null;
				}
			}
			else
			{
				MessageBox.Show("송장출력정보가 생성되지 않았습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
			}
		
		}
		#endregion

		#region 롯데연동시 수화인 기본 정보 체크 CheckRcvrInfoYn_Obrora(DataRow _nRow, out string _sErrMsg)
		/// <summary>
		/// Checks the fields in a fixed order and returns the message for the first failure. Both
		/// acperTel and acperCpno must be non-empty, and result must be exactly "success".
		/// </summary>
		private bool CheckRcvrInfoYn_Obrora(DataRow _nRow, out string _sErrMsg)
		{
			_sErrMsg = string.Empty;

			if (_nRow["acperNm"].ToString() == "")
			{
				_sErrMsg = "수화인명은 필수입니다.";
				return false;
			}

			if ((_nRow["acperTel"].ToString() == "") || (_nRow["acperCpno"].ToString() == ""))
			{
				_sErrMsg = "수화인 전화번호는 필수입니다. 전화번호여부 및 형식을 확인하시길 바랍니다.";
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
		#endregion

		#region 롯데 송장출력하기 (적재내역 겸)
		/// <summary>
		/// Obrora counterpart of CjInvoicePrint, using the same 8-lines-per-page count. Waybills are
		/// matched by invno.
		/// </summary>
		private void ObroraInvoicePrint()
		{
			DataTable dtTable = null;
			DataTable dtTable_Prod = null;

			string sSQL = string.Empty;

			if (m_sPrintinvoice == string.Empty)
			{
				return;
			}

			// Reads the stored obrora_invoice rows for every number in m_sPrintinvoice. These rows
			// become the waybill table that the layout prints.
			sSQL = "SELECT";
			sSQL += " a.jobCustCd, a.pickReqYmd, a.ustRtgSctCd, a.ordSct, a.fareSctCd";
			sSQL += " , a.ordNo, a.invNo, a.orglInvNo, a.state";

			sSQL += " , a.snperNm, a.snperTel, a.snperCpno, a.snperZipcd, a.snperAdr";
			sSQL += " , a.acperNm, a.acperTel, a.acperCpno, a.acperZipcd, a.acperAdr";

			sSQL += " , a.boxTypCd, a.sumFare, a.dlvMsgCont, a.cusMsgCont";

			sSQL += " , a.city_gun_gu, a.dong, a.area_no, a.zip_no, a.ship_fare, a.air_fare";
			sSQL += " , a.tml_cd, a.tml_nm, a.filt_cd, a.brnshp_nm, a.bld_annm, a.emp_nm";
			sSQL += " , a.lgtd, a.lttd, a.dlv_msg, a.bdpkSctCd, a.bdpkKey, bdpkRpnSeq";

			sSQL += " FROM obrora_invoice AS a";
			sSQL += " WHERE ";
			sSQL = sSQL + " a.invno IN (" + m_sPrintinvoice + ")";
			sSQL += " ORDER BY a.invno";

			dtTable = GVar.Db.GetDataTable(sSQL, true, false);

			if (dtTable != null && dtTable.Rows.Count > 0)
			{
				System.Data.DataColumn c_Data = new System.Data.DataColumn("c_count", typeof(double));
				c_Data.DefaultValue = 1;

				dtTable.Columns.Add(c_Data);

				sSQL = "SELECT";
				sSQL += " a.invoiceno_det_moto,";

				sSQL += " FLOOR(COUNT(*) / 8) + CASE WHEN COUNT(*) MOD 8 > 0 THEN 1 ELSE 0 END AS cnt";
				sSQL += " FROM sale_ord_d AS a";
				sSQL += " WHERE";
				sSQL = sSQL + " a.invoiceno_det_moto IN (" + m_sPrintinvoice + ")";
				sSQL += " GROUP BY a.invoiceno_det_moto";

				DataTable dtCnt = GVar.Db.GetDataTable(sSQL, true, false);

				if (dtCnt != null && dtCnt.Rows.Count > 0)
				{
					foreach (DataRow nRow_Cnt in dtCnt.Rows)
					{
						// Each count row is matched on invno, and the page count is set only when
						// exactly one waybill row matches.
						DataRow[] aRows = dtTable.Select(" invno = '" + nRow_Cnt["invoiceno_det_moto"].ToString().Replace("'", "''") + "'");

						if (aRows.Length == 1)
						{
							aRows[0]["c_count"] = double.Parse(nRow_Cnt["cnt"].ToString());
							aRows[0].AcceptChanges();
						}
					}
				}

				dtTable_Prod = null;

				sSQL = "SELECT";
				sSQL += " a.midx, a.seq, p.code2 AS pcode2, a.pname, a.pnorm, a.box_qty, a.bowl_qty, a.qty, a.invoiceno_det_moto";
				sSQL += " FROM sale_ord_d AS a";
				sSQL += " INNER JOIN product_m AS p ON a.pcode = p.code";
				sSQL += " WHERE";
				sSQL = sSQL + " a.invoiceno_det_moto IN (" + m_sPrintinvoice + ")";
				sSQL += " ORDER BY a.midx, a.seq";

				dtTable_Prod = GVar.Db.GetDataTable(sSQL, true, false);

				ObroraInvoicePrintInit(dtTable, dtTable_Prod);
			}
		}
		#endregion

		#region 출력시 처리
		/// <summary>
		/// 출력시 처리
		/// </summary>
		/// <param name="_dtTable">_dtTable 송장 정보</param>
		/// <param name="_dtProdTable">_dtProdTable 상품 정보</param>
		private void ObroraInvoicePrintInit(System.Data.DataTable _dtTable, System.Data.DataTable _dtProdTable)
		{
			// 기본 프린트 명으로~
			string printName = string.Empty;

			// 로컬 프린터허용
			PrintPreviewWindow pWindow = new PrintPreviewWindow(true);
			pWindow.Owner = this.Owner;
			
			// The printer choice is the same as on the Cj path: the saved Printer_Invoice setting
			// wins, and otherwise the default queue is used when DrivePrintYn allows it.
			if (GMod.DrivePrintYn() == true)
			{
				printName = new System.Printing.LocalPrintServer().DefaultPrintQueue?.FullName ?? string.Empty;
			}

			if (Properties.Settings.Default.Printer_Invoice == String.Empty)
			{
				pWindow.m_PrintName = printName;	// 시스템 기본 프린트
			}
			else
			{
				pWindow.m_PrintName = Properties.Settings.Default.Printer_Invoice;
			}

			pWindow.m_bPreviewSkip = false;

			pWindow.m_bAllalorInvoicePrintYn = true;

			this.Cursor = System.Windows.Input.Cursors.Wait;

			// There is no layout-size setting here: ModObroraDelivery.ObroraInvoicePrint always
			// builds the pages.
			ModObroraDelivery.ObroraInvoicePrint(pWindow, _dtTable, _dtProdTable, false);

			this.Cursor = System.Windows.Input.Cursors.Arrow;

			pWindow.ShowDialog();
		}
		#endregion
	}
}
