/*
 * Sends Hanjin courier orders over EDI, records the waybill numbers, and prints the invoice
 * labels; a similar routine does the record-keeping for the obrora_invoice table. Edi_Hanjin_Print
 * drives the run: it builds order rows through ModHanjinDelivery, checks each row with
 * CheckRcvrInfoYn_Hanjin, makes sure each row has a waybill number, and registers the order. It
 * then has Edi_Hanjin_After save the invoice row and stamp the order lines, and finally prints the
 * collected waybills through HanjinInvoicePrint and HanjinInvoicePrintInit. The methods share
 * several fields: m_dtTable_Cj_Base is a one-row buffer, m_dtTable holds the loaded order lines,
 * m_sPrintinvoice holds the list of waybills to print, and m_dtTable_Err collects per-row errors.
 * The buffer must have its schema loaded before either After method runs. IsValidInvoiceProcessing
 * and UpdateInoviceProcessing read and set a processing flag on sale_ord_d_invoice.
 */
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjWpfForms;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Printing;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using MjLib;
using Newtonsoft.Json;
using MjWpfForms.ZipCode;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace J3Main {
	/// <summary>
	/// OrderInvoiceOutputManageUC.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class OrderInvoiceOutputManageUC : MdiChildCommon {

		#region 외부 롯데 EDI 전송 후 송장번호 반영
		/// <summary>
		/// Copies one EDI result row into the one-row buffer m_dtTable_Cj_Base and upserts it into
		/// obrora_invoice. It then writes the invoice number, fare code and box code onto each
		/// order line listed in detail_sno_temp, and sets tracking_number and ordstate on that
		/// order's master row. The buffer must already have the obrora_invoice columns, because
		/// assigning to a column it lacks throws.
		/// </summary>
		private void Edi_Obrora_After(DataRow _nRow) {

			string fval = string.Empty;
			string oTyp = string.Empty;

			// Fallbacks apply only to the line updates below: when the source row has an empty
			// fareSctCd or boxTypCd, the lines get "03" and "A". The obrora_invoice row keeps the
			// raw value, which may be empty.
			string p_fareSctMobl = "03";
			string p_boxTypCd = "A";

			if (_nRow["fareSctCd"].ToString() != "") p_fareSctMobl = _nRow["fareSctCd"].ToString();
			if (_nRow["boxTypCd"].ToString() != "") p_boxTypCd = _nRow["boxTypCd"].ToString();

			// Clearing first guarantees that Rows[0] below is the row built here and not one left
			// over from an earlier call.
			m_dtTable_Cj_Base.Clear();

			DataRow newRow = m_dtTable_Cj_Base.NewRow();

			newRow["jobCustCd"] = _nRow["jobCustCd"].ToString();
			newRow["ustRtgSctCd"] = _nRow["ustRtgSctCd"].ToString();
			newRow["ordSct"] = _nRow["ordSct"].ToString();
			newRow["fareSctCd"] = _nRow["fareSctCd"].ToString(); // 03 : 선불, 20 : 신용, 30 : 착불 

			newRow["ordNo"] = _nRow["orderNo"].ToString();
			newRow["invNo"] = _nRow["invNo"].ToString();

			newRow["orglInvNo"] = _nRow["orglInvNo"].ToString();
			newRow["state"] = _nRow["state"].ToString();

			newRow["snperNm"] = _nRow["snperNm"].ToString();
			newRow["snperTel"] = _nRow["snperTel"].ToString();
			newRow["snperCpno"] = _nRow["snperCpno"].ToString();
			newRow["snperZipcd"] = _nRow["snperZipcd"].ToString();
			newRow["snperAdr"] = _nRow["snperAdr"].ToString();

			newRow["acperNm"] = _nRow["acperNm"].ToString();
			newRow["acperTel"] = _nRow["acperTel"].ToString();
			newRow["acperCpno"] = _nRow["acperCpno"].ToString();
			newRow["acperZipcd"] = _nRow["acperZipcd"].ToString();
			newRow["acperAdr"] = _nRow["acperAdr"].ToString();

			newRow["cusMsgCont"] = _nRow["cusMsgCont"].ToString();

			newRow["city_gun_gu"] = _nRow["city_gun_gu"].ToString();  //시군구명
			newRow["dong"] = _nRow["dong"].ToString();  //읍면동명

			newRow["area_no"] = _nRow["area_no"].ToString();  //차량인식코드
			newRow["zip_no"] = _nRow["zip_no"].ToString();  //우편번호

			newRow["ship_fare"] = _nRow["ship_fare"].ToString();  //기본운임
			newRow["air_fare"] = _nRow["air_fare"].ToString();  //도선운임

			newRow["tml_cd"] = _nRow["tml_cd"].ToString();  //터미널코드
			newRow["tml_nm"] = _nRow["tml_nm"].ToString();  //터미널명			
			newRow["filt_cd"] = _nRow["filt_cd"].ToString();  //필터코드
			newRow["brnshp_nm"] = _nRow["brnshp_nm"].ToString();  //지사명 
			newRow["bld_annm"] = _nRow["bld_annm"].ToString();  //빌딩동명

			newRow["emp_nm"] = _nRow["emp_nm"].ToString();  //사원명
			newRow["lgtd"] = _nRow["lgtd"].ToString();  //경도
			newRow["lttd"] = _nRow["lttd"].ToString();  //위도
			newRow["dlvMsgCont"] = _nRow["dlvMsgCont"].ToString();  //배송메세지

			newRow["boxTypCd"] = _nRow["boxTypCd"].ToString();  //박스구분
			// sumFare is the only field stored as a converted number; every other field is copied
			// as text.
			newRow["sumFare"] = GMod.ConvertToDouble(_nRow["sumFare"].ToString());  //합계운임

			newRow["pickReqYmd"] = _nRow["pickReqYmd"].ToString();  //집하예정일자 

			newRow["bdpkSctCd"] = _nRow["bdpkSctCd"].ToString();  //착불고지서구분코드 
			newRow["bdpkKey"] = _nRow["bdpkKey"].ToString();  //착불고지서구분키 
			newRow["bdpkRpnSeq"] = _nRow["bdpkRpnSeq"].ToString();  //착불고지서발행순번 

			m_dtTable_Cj_Base.Rows.Add(newRow);


			// obrora_invoice update
			DataRow cjRow= m_dtTable_Cj_Base.Rows[0];

			ObroraInvoiceTable obroraInvoiceTable = new ObroraInvoiceTable(GVar.Db);
			// This is an upsert on obrora_invoice keyed on invNo, using the single row just built
			// in m_dtTable_Cj_Base.
			if (GVar.Db.GetRowCount("obrora_invoice", "invNo = '" + cjRow["invNo"].ToString().Replace("'", "''") + "'") == 0) obroraInvoiceTable.InsertRow(cjRow);
			else obroraInvoiceTable.UpdateRow(cjRow);
			///////////////////////////


			string[] _varray = _nRow["detail_sno_temp"].ToString().Split(';');

			// detail_sno_temp holds line sequence numbers joined by semicolons, so "1;3" makes the
			// loop visit seq 1 and seq 3 of this order.
			if (_varray.Length != 0) {

				for (int i = 0; i < _varray.Length; i++) {

					fval = string.Empty;

					fval = "midx = " + _nRow["orderno"].ToString();
					fval = fval + " AND seq = " + _varray[i].ToString();

					// Filters the loaded grid table, for example "midx = 100 AND seq = 3". A line
					// is updated only when exactly one loaded row matches.
					DataRow[] selectRow = m_dtTable.Select(fval);

					if (selectRow.Length == 1) {
						oTyp = "UPDATE " + m_TableName_D + " SET";
						oTyp = oTyp + " invoiceno_det_moto = '" + _nRow["invNo"].ToString().Replace("'", "''") + "'";
						oTyp = oTyp + " ,invoiceno_fareSctCd = '" + p_fareSctMobl.Replace("'", "''") + "'";	// 03 : 선불, 20 : 신용, 30 : 착불 
						oTyp = oTyp + " ,invoiceno_oxTypCd = '" + p_boxTypCd.Replace("'", "''") + "'";
						oTyp = oTyp + " WHERE";
						oTyp = oTyp + " midx = " + selectRow[0]["midx"].ToString();
						oTyp = oTyp + " AND seq = " + selectRow[0]["seq"].ToString();

						// The master row is updated only after the line update actually changed a
						// row. With several lines, the same master statement runs once per updated
						// line, each time with the same values.
						if (GVar.Db.ExecuteNonQuery(oTyp) > 0) {
							// Keeps the loaded grid row in step with the database, and
							// AcceptChanges stops the row from being seen as modified.
							selectRow[0]["invoiceno_det_moto"] = _nRow["invNo"].ToString();
							selectRow[0].AcceptChanges();

							oTyp = "UPDATE " + m_TableName_M + " SET";
							oTyp = oTyp + " tracking_number = '" + _nRow["invNo"].ToString().Replace("'", "''") + "'";
							oTyp = oTyp + " , ordstate = 1";
							oTyp = oTyp + " WHERE";
							oTyp = oTyp + " midx = " + selectRow[0]["midx"].ToString();
							GVar.Db.ExecuteNonQuerySilent(oTyp);

						}
					}

				}
			}
		}
		#endregion

		/// <summary>
		/// For each row built from the selected orders, this validates the receiver, obtains a
		/// waybill number if the row has none, registers the order with Hanjin when its state is 0,
		/// and saves the results. Rows that fail go to m_dtTable_Err. Successful waybills are
		/// collected in m_sPrintinvoice and, if auto print is on, printed at the end. A failure to
		/// obtain a waybill number stops the whole run.
		/// </summary>
		private void Edi_Hanjin_Print(DataTable _dtTable, DataTable _dtOrderTable) {
				DataTable dtOrder = null;

				string sWaybillNumber = string.Empty;
				string _sErrMsg = string.Empty;
				string _sCenterDlvYmd = string.Empty;
				string _sMessage = string.Empty;
				bool result = false;

				// 초기화
				m_dtTable_Cj_Base = null;
				// No waybill is numbered -1, so this query returns an empty table with the
				// hanjin_invoice columns; Edi_Hanjin_After uses it as its one-row buffer.
				m_dtTable_Cj_Base = GVar.Db.GetDataTable("SELECT * FROM hanjin_invoice WHERE wblNo = '-1'");

				_sCenterDlvYmd = GVar.ConfigDB.GetValue("송장접수일자", "");
				_sCenterDlvYmd = _sCenterDlvYmd == "" ? DateTime.Now.ToString("yyyy-MM-dd") : _sCenterDlvYmd;

				// Clears errors from earlier runs so that the summary lists only this run's
				// failures.
				m_dtTable_Err.Clear();

				double maxRow, nowRow;

				WaitDialog dialog;

				dialog = new WaitDialog(Owner, "송장출력자료 생성중...");

				// Takes the first row of m_dtTable_CjKey as the key settings, so that table must
				// have at least one row. The wait dialog is closed as soon as this call returns.
				result = ModHanjinDelivery.Hanjin_DeliveryTrans_Ord_Total (_dtTable, _dtOrderTable, m_dtTable_CjKey.Rows[0], out dtOrder);

				dialog.Close();


                if (result)
                {

                    if (dtOrder != null)
                    {

                        m_sPrintinvoice = "";

						int i;

                        // maxRow counts every built row, including rows later rejected, so it
                        // equals nowRow only when all of them succeed.
                        int _nmaxRow = dtOrder.Rows.Count;
                        maxRow = double.Parse(_nmaxRow.ToString());
                        nowRow = 0;

                        var progressDialog = new ProgressDialog();

                        progressDialog.Show(Owner, "송장출력[한진 EDI연동]중...", maxRow);

                        for (i = 0; i < dtOrder.Rows.Count; i++)
                        {

                            DataRow _nRow = dtOrder.Rows[i];

                            _sMessage = string.Empty;

                            // A row with incomplete receiver data is logged and skipped; it does
                            // not count as a success and is never registered.
                            if (!CheckRcvrInfoYn_Hanjin(_nRow, out _sMessage))
                            {
                                SetErrDataTable(_nRow, _sMessage);
                                continue;
                            }

                            // A row without a waybill number gets one generated; if generation
                            // returns empty, the user is told and the check below ends the run.
                            if (string.IsNullOrEmpty(_nRow["wblNo"].ToString()))
                            {
                                sWaybillNumber = ModHanjinDelivery.GenerateWaybillNumber();
                                if (!string.IsNullOrEmpty(sWaybillNumber))
                                {
                                    _nRow["wblNo"] = sWaybillNumber;
                                    _nRow.AcceptChanges();
                                }
                                else
                                {
                                    System.Windows.MessageBox.Show("운송장번호 채번 실패", "확인");
                                }
                            }


                            // Returning here skips the summary and printing; rows handled earlier
                            // in the loop have already been registered and saved.
                            if (string.IsNullOrEmpty(_nRow["wblNo"].ToString()))
                            {
                                System.Windows.MessageBox.Show("송장번호를 생성하지 못하였습니다\n\n확인 후 다시 시도하여 주십시오.", "확인");
                                progressDialog.Close();
                                return;
                            }

                            _nRow.AcceptChanges();

                            _sErrMsg = string.Empty;

                            // State 0 means not yet sent. Going by the messages below, state 1
                            // means already sent and any other value means cancelled. A
                            // non-numeric state makes int.Parse throw.
                            if (int.Parse(_nRow["state"].ToString()) == 0)
                            {
                                if (ModHanjinDelivery.InsertOrder(_nRow, out _sErrMsg))
                                {
                                    // Builds a quoted, comma-separated list for the SQL IN clauses
                                    // in HanjinInvoicePrint; two waybills 111 and 222 give '111',
                                    // '222'.
                                    if (string.IsNullOrEmpty(m_sPrintinvoice))
                                    {
                                        m_sPrintinvoice = "'" + _nRow["wblNo"].ToString().Replace("'", "''") + "'";
                                    }
                                    else
                                    {
                                        m_sPrintinvoice = m_sPrintinvoice + ", '" + _nRow["wblNo"].ToString().Replace("'", "''") + "'";
                                    }

                                    // 송장출력 상태 업데이트
                                    _nRow["state"] = 1;
                                    // The state is set to 1 before Edi_Hanjin_After so that the
                                    // hanjin_invoice row is saved as sent.
                                    _nRow.AcceptChanges();

                                    Edi_Hanjin_After(_nRow);

                                    // 1. 한진 운송장 조회로 받은 hub_cod값을 hanjin_invoice에 업데이트
                                    // 2. ModHanjinDelivery.InsertOrder() 한진 운송장 등록 시 rtn_hub_cd가 항상 NULL로 반환되는 이슈 때문에 추가
                                    try
                                    {
                                        // Any exception in this lookup is swallowed, so a failed
                                        // lookup neither stops the run nor marks the row as
                                        // failed; the row still counts as a success.
                                        DataTable dtKeyInfo;

                                        if (ModHanjinDelivery.GetHanjinKeySetting(out dtKeyInfo))
                                        {
                                            DataRow dr = dtKeyInfo.Rows[0];

                                            // contract_no falls back to empty when the key
                                            // settings have no such column.
                                            string contract_no = dtKeyInfo.Columns.Contains("contract_no") ? dr["contract_no"].ToString() : "";

                                            string rcvrAddress = _nRow["rcvrBaseAddr"].ToString() + " " + _nRow["rcvrDtlAddr"].ToString();

                                            DataTable dt_trackingInfo = ModHanjinDelivery.PrintWaybillSingle(contract_no, rcvrAddress.Trim(), _nRow["sndrZip"].ToString(), _nRow["rcvrZip"].ToString(), _nRow["wblNo"].ToString());
                                            if (dt_trackingInfo != null && dt_trackingInfo.Rows.Count > 0)
                                            {
                                                DataRow drTrackInfo = dt_trackingInfo.Rows[0];
                                                // Only columns that are present and non-empty in the
                                                // lookup result are written. If only hub_cod and
                                                // tml_cod come back, the statement is UPDATE
                                                // hanjin_invoice SET hub_cod = '…', tml_cod = '…'
                                                // WHERE wblNo = '…'. This runs after
                                                // Edi_Hanjin_After, so these values replace what
                                                // that method wrote.
                                                string[] keyArray = { "hub_cod", "tml_cod", "tml_nam", "dom_mid", "cen_cod", "cen_nam", "s_tml_cod", "s_tml_nam", "prt_add", "dom_rgn", "es_cod", "grp_rnk", "es_nam" };

                                                StringBuilder queryBuilder = new StringBuilder("UPDATE hanjin_invoice SET ");
                                                bool hasUpdates = false;

                                                foreach (string key in keyArray)
                                                {
                                                    if (drTrackInfo.Table.Columns.Contains(key) && drTrackInfo[key] != DBNull.Value && !string.IsNullOrEmpty(drTrackInfo[key].ToString()))
                                                    {
                                                        if (hasUpdates) queryBuilder.Append(", ");
                                                        queryBuilder.AppendFormat("{0} = '{1}'", key, drTrackInfo[key].ToString().Replace("'", "''"));
                                                        hasUpdates = true;
                                                    }
                                                }

                                                // With no usable column, no statement is sent, which
                                                // avoids an UPDATE with an empty SET list.
                                                if (hasUpdates)
                                                {
                                                    queryBuilder.AppendFormat(" WHERE wblNo = '{0}'", _nRow["wblNo"].ToString().Replace("'", "''"));
                                                    GVar.Db.ExecuteNonQuerySilent(queryBuilder.ToString());
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    // 성공
                                    nowRow = nowRow + 1;
                                }
                                else
                                {
                                    SetErrDataTable(_nRow, _sErrMsg);
                                }
                            }
                            else
                            {
                                if (int.Parse(_nRow["state"].ToString()) == 1)
                                {
                                    _sErrMsg = string.Format("해당송장번호 : [{0}]는 이미 EDI전송완료된 상태입니다.", _nRow["wblNo"]);
                                }
                                else
                                {
                                    _sErrMsg = string.Format("해당송장번호 : [{0}]는 이미 EDI전송취소가 된 상태입니다.", _nRow["wblNo"]);
                                }

                                SetErrDataTable(_nRow, _sErrMsg);
                            }
                        }
                        progressDialog.Close();

                        // For 10 target rows with 8 successes, the message reports 10 targets and
                        // 8 successes. An all-success run shows a floating note; any shortfall
                        // opens the error table with the same summary.
                        if (maxRow == nowRow)
                        {
                            FloatMsg.Show(string.Format("※ 처리대상 {1}건 중 {0}건 성공", nowRow, maxRow), this);
                        }
                        else
                        {
                            ShowErrDataTable(string.Format("※ 처리대상 {1}건 중 {0}건 성공", nowRow, maxRow));
                        }


                        // Printing runs only when at least one row succeeded and auto print is
                        // enabled.
                        if (nowRow > 0 && m_bAutoInvoicePrint)
                        {
                            // m_sSQL is saved so that removing the quantity filter lasts only for
                            // the print call and is undone right after it.
                            string _qtyDiffFilter = m_sSQL;
                            m_sSQL = m_sSQL.Replace("AND (ABS(d.qty) > ABS(d.out_tot_qty) OR d.qty = 0)", "");
                            HanjinInvoicePrint();
                            m_sSQL = _qtyDiffFilter;
                        }

                        m_dtTable_Exp = null;

                    }

                }
				else
				{
					// Reached when building the order data fails; nothing is registered or
					// printed.
					System.Windows.MessageBox.Show("송장출력정보가 생성되지 않았습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
				}

		}

		/// <summary>
		/// Checks the receiver name, phone, zip code, base address and detail address in that order
		/// and returns false with a message at the first empty one. When the row has a result
		/// column, any value other than "success", empty included, also fails.
		/// </summary>
		private bool CheckRcvrInfoYn_Hanjin(
			DataRow _nRow
			, out string _sErrMsg
		) {
			_sErrMsg = string.Empty;

			if (_nRow["rcvrNm"].ToString() == "") {
				_sErrMsg = "수하인명은 필수입니다.";
				return false;
			}

			if (_nRow["rcvrTelNo"].ToString() == "") {
				_sErrMsg = "수하인 전화번호는 필수입니다. 전화번호 여부 및 형식을 확인하시길 바랍니다.";
				return false;
			}

			if (_nRow["rcvrZip"].ToString() == "") {
				_sErrMsg = "수하인 우편번호는 필수입니다.";
				return false;
			}

			if (_nRow["rcvrBaseAddr"].ToString() == "") {
				_sErrMsg = "수하인 기본주소는 필수입니다.";
				return false;
			}

			if (_nRow["rcvrDtlAddr"].ToString() == "") {
				_sErrMsg = "수하인 상세주소는 필수입니다.";
				return false;
			}

			if (_nRow.Table.Columns.Contains("result") && _nRow["result"].ToString() != "success")
			{
				_sErrMsg = "수하인 주소가 잘못되었거나 해당 주소로 올바른 행정구역을 찾을 수 없습니다.";
				return false;
			}

			return true;
		}

		/// <summary>
		/// Loads the hanjin_invoice rows for the waybills in m_sPrintinvoice, adds a label count
		/// per waybill and the product lines, and passes both to HanjinInvoicePrintInit. With
		/// nothing collected it returns without querying.
		/// </summary>
		private void HanjinInvoicePrint() {
			if (m_sPrintinvoice == string.Empty) return;

			DataTable dtTable, dtUnitTable;
			string sql = string.Empty;

			sql = "SELECT";
            sql += " a.client_id, a.ordNo, a.wblNo, a.state";
			sql += " , a.svcCatCd, a.payTypCd, a.boxTypCd, a.comodityNm, a.pickupAskDt";
			sql += " , a.sndrNm, a.sndrTelNo, a.sndrZip, a.sndrBaseAddr, a.sndrDtlAddr";
			sql += " , a.rcvrNm, a.rcvrTelNo, a.rcvrZip, a.rcvrBaseAddr, a.rcvrDtlAddr";
			sql += " , a.rcvrAskCntent";

			sql += " , a.hub_cod, a.tml_cod, a.tml_nam, a.dom_mid, a.cen_cod, a.cen_nam";
			sql += " , a.s_tml_cod, a.s_tml_nam, a.prt_add, a.dom_rgn, a.es_cod, a.grp_rnk, a.es_nam";
            sql += " FROM hanjin_invoice AS a";
			sql += " WHERE ";
			sql += " a.wblNo IN (" + m_sPrintinvoice + ")";
			sql += " ORDER BY a.wblNo";

            dtTable = GVar.Db.GetDataTable(sql);

			if (dtTable != null && dtTable.Rows.Count > 0) {

				// c_count defaults to 1, so a waybill with no matching order lines still prints
				// one label.
				DataColumn newCol = new DataColumn("c_count", typeof(double));
				newCol.DefaultValue = 1;

				dtTable.Columns.Add(newCol);

				sql = "SELECT";
				sql += " a.invoiceno_det_moto,";
				// Gives the number of labels at eight lines each, rounded up: 17 lines give
				// FLOOR(17/8) = 2 plus 1 for the remainder, so 3; 16 lines give 2 with nothing
				// added.
				sql += " FLOOR(COUNT(*) / 8) + CASE WHEN COUNT(*) MOD 8 > 0 THEN 1 ELSE 0 END AS cnt";	// 정상운임적용에서 8줄 초과되면 처리안되어 mssql 8줄 인쇄방식으로 변경한다.
				sql += " FROM sale_ord_d AS a";
				sql += " WHERE";
				sql += " a.invoiceno_det_moto IN (" + m_sPrintinvoice + ")";
				sql += " GROUP BY a.invoiceno_det_moto";

				dtUnitTable = GVar.Db.GetDataTable(sql);

				if (dtUnitTable != null && dtUnitTable.Rows.Count > 0) {
                    foreach (DataRow _nRow in dtUnitTable.Rows) {
                        // Each waybill number is unique in the header query, so a match sets that
                        // waybill's label count; unmatched rows keep the default.
                        DataRow[] selectRow = dtTable.Select(" wblNo = '" + _nRow["invoiceno_det_moto"].ToString() + "'");

                        if (selectRow.Length == 1) {
                            selectRow[0]["c_count"] = double.Parse(_nRow["cnt"].ToString());
                            selectRow[0].AcceptChanges();
                        }
                    }
                }

				DataTable dtProductTable = null;

				// The inner join with product_m leaves out any order line whose pcode has no
				// product row, and ordering by midx and seq keeps lines in order within each
				// order.
				sql = "SELECT";
				sql += " a.midx, a.seq, p.code2 AS pcode2, a.pname, a.pnorm, a.box_qty, a.bowl_qty, a.qty, a.invoiceno_det_moto";
				sql += " FROM sale_ord_d AS a";
                sql += " INNER JOIN product_m AS p ON a.pcode = p.code";
                sql += " WHERE";
				sql += " a.invoiceno_det_moto IN (" + m_sPrintinvoice + ")";
				sql += " ORDER BY a.midx, a.seq";

                dtProductTable = GVar.Db.GetDataTable(sql);

                HanjinInvoicePrintInit(dtTable, dtProductTable);
            }
		}


		/// <summary>
		/// Sets up a print preview window, fills it with the Hanjin label layout and shows it
		/// modally. The printer is the Printer_Invoice setting when it is set. Otherwise it is the
		/// default print queue when GMod.DrivePrintYn() is true, and empty in any other case.
		/// </summary>
		private void HanjinInvoicePrintInit (
			DataTable _dtTable
			, DataTable _dtProdTable
		) {
			string pclip = string.Empty;

			var printWindow = new PrintPreviewWindow(true);

            printWindow.Owner = Owner;

            if (GMod.DrivePrintYn()) {
				pclip = new LocalPrintServer().DefaultPrintQueue?.FullName ?? string.Empty;
			}

			if (Properties.Settings.Default.Printer_Invoice == "") {
				printWindow.m_PrintName = pclip;
			} else {
				printWindow.m_PrintName = Properties.Settings.Default.Printer_Invoice;
			}
			printWindow.m_bPreviewSkip = false;
			printWindow.m_bAllalorInvoicePrintYn = true;

			// The page orientation setting is stored as a number and cast to PageOrientation.
			printWindow.m_PageOrientation = (PageOrientation)Properties.Settings.Default.Printer_Invoice_PageOrientation;

			// The wait cursor covers only building the labels; it is restored before the modal
			// preview opens.
			Cursor = Cursors.Wait;

			/* 한진 송장 인쇄물 */
			ModHanjinDelivery.HanjinInvoicePrintFS (printWindow, _dtTable, _dtProdTable, null, false);

			Cursor = Cursors.Arrow;
			printWindow.ShowDialog();
		}

		/// <summary>
		/// Saves one registered Hanjin order into hanjin_invoice through the one-row buffer, then
		/// stamps the waybill, pay type and box type onto each order line in detail_sno_temp. It
		/// sets tracking_number and ordstate on the master row, then copies any routing fields that
		/// _nRow already carries. The buffer must hold the hanjin_invoice schema, which
		/// Edi_Hanjin_Print loads.
		/// </summary>
		private void Edi_Hanjin_After (DataRow _nRow) {

			string fval = string.Empty;
			string oTyp = string.Empty;

			// When the row gives no pay type or box type, "CD" and "S" are used; unlike the obrora
			// version, the saved invoice row also gets these fallback values.
			string p_PayTpCd = "CD";
			string p_BoxTpCd = "S";

			if (_nRow["invoiceno_payTypCd"].ToString() != "") p_PayTpCd = _nRow["invoiceno_payTypCd"].ToString();
			if (_nRow["invoiceno_boxTypCd"].ToString() != "") p_BoxTpCd = _nRow["invoiceno_boxTypCd"].ToString();

			// Clearing first guarantees that Rows[0] below is the row built here and not one left
			// over from an earlier order.
			m_dtTable_Cj_Base.Clear();

			DataRow newRow = m_dtTable_Cj_Base.NewRow();
            
            newRow["client_id"] = _nRow["client_id"].ToString();
            newRow["ordNo"] = _nRow["orderno"].ToString();
			newRow["wblNo"] = _nRow["wblNo"].ToString();
			newRow["state"] = _nRow["state"].ToString();
			newRow["svcCatCd"] = _nRow["svcCatCd"].ToString();
			newRow["payTypCd"] = p_PayTpCd;
			newRow["boxTypCd"] = p_BoxTpCd;
			newRow["comodityNm"] = _nRow["comodityNm"].ToString();
			newRow["pickupAskDt"] = _nRow["pickupAskDt"].ToString();
			newRow["sndrNm"] = _nRow["sndrNm"].ToString();
			newRow["sndrTelNo"] = _nRow["sndrTelNo"].ToString();
			newRow["sndrZip"] = _nRow["sndrZip"].ToString();
			newRow["sndrBaseAddr"] = _nRow["sndrBaseAddr"].ToString();
			newRow["sndrDtlAddr"] = _nRow["sndrDtlAddr"].ToString();
			newRow["rcvrNm"] = _nRow["rcvrNm"].ToString();
			newRow["rcvrTelNo"] = _nRow["rcvrTelNo"].ToString();
			newRow["rcvrZip"] = _nRow["rcvrZip"].ToString();
			newRow["rcvrBaseAddr"] = _nRow["rcvrBaseAddr"].ToString();
			newRow["rcvrDtlAddr"] = _nRow["rcvrDtlAddr"].ToString();
			newRow["rcvrAskCntent"] = _nRow["rcvrAskCntent"].ToString();

			m_dtTable_Cj_Base.Rows.Add(newRow);


			// hanjin_invoice update
			DataRow cjRow = m_dtTable_Cj_Base.Rows[0];
			HanjinInvoiceTable hanjinInvoiceTable = new HanjinInvoiceTable(GVar.Db);

            // This is an upsert keyed on wblNo: a new waybill is inserted and an existing one is
            // updated.
            if (GVar.Db.GetRowCount("hanjin_invoice", "wblNo = '" + cjRow["wblNo"].ToString().Replace("'", "''") + "'") == 0)
				hanjinInvoiceTable.InsertRow(cjRow);
			else
				hanjinInvoiceTable.UpdateRow(cjRow);
			///////////////////////////


			string[] _varray = _nRow["detail_sno_temp"].ToString().Split(';');

			// detail_sno_temp holds line sequence numbers joined by semicolons, so "2;5" updates
			// seq 2 and seq 5 of this order.
			if (_varray.Length != 0) {

				for (int i = 0; i < _varray.Length; i++) {

					fval = string.Empty;

					fval = "midx = " + _nRow["orderno"].ToString();
					fval = fval + " AND seq = " + _varray[i].ToString();

					DataRow[] selectRow = m_dtTable.Select(fval);

					if (selectRow.Length == 1) {
						oTyp = "UPDATE " + m_TableName_D + " SET";
						oTyp = oTyp + " invoiceno_det_moto = '" + _nRow["wblNo"].ToString().Replace("'", "''") + "'";
						oTyp = oTyp + " ,invoiceno_payTypCd = '" + p_PayTpCd.Replace("'", "''") + "'";
						oTyp = oTyp + " ,invoiceno_boxTypCd = '" + p_BoxTpCd.Replace("'", "''") + "'";
						oTyp = oTyp + " WHERE";
						oTyp = oTyp + " midx = " + selectRow[0]["midx"].ToString();
						oTyp = oTyp + " AND seq = " + selectRow[0]["seq"].ToString();

						// The master row is updated only after the line update changed a row, and
						// the loaded grid row is kept in step with the database.
						if (GVar.Db.ExecuteNonQuery(oTyp) > 0) {
							selectRow[0]["invoiceno_det_moto"] = _nRow["wblNo"].ToString();
							selectRow[0].AcceptChanges();

							oTyp = "UPDATE " + m_TableName_M + " SET";
							oTyp = oTyp + " tracking_number = '" + _nRow["wblNo"].ToString().Replace("'", "''") + "'";
							oTyp = oTyp + " , ordstate = 1";
							oTyp = oTyp + " WHERE";
							oTyp = oTyp + " midx = " + selectRow[0]["midx"].ToString();

							GVar.Db.ExecuteNonQuerySilent(oTyp);

						}
					}

				}
			}


			// 1. 한진 운송장 조회로 받은 hub_cod값을 hanjin_invoice에 업데이트
			// 2. ModHanjinDelivery.InsertOrder() 한진 운송장 등록 시 rtn_hub_cd가 항상 NULL로 반환되는 이슈 때문에 추가
			string[] keyArray = { "hub_cod", "tml_cod", "tml_nam", "dom_mid", "cen_cod", "cen_nam", "s_tml_cod", "s_tml_nam", "prt_add", "dom_rgn", "es_cod", "grp_rnk", "es_nam" };

			// This update comes from the row itself, not from a tracking lookup, and is keyed on
			// both client_id and wblNo. Only non-empty routing columns are included, and the
			// statement is skipped when there are none.
			StringBuilder queryBuilder = new StringBuilder("UPDATE hanjin_invoice SET ");
			bool hasUpdates = false;

			foreach (string key in keyArray)
			{
				if (_nRow.Table.Columns.Contains(key) && _nRow[key] != DBNull.Value && !string.IsNullOrEmpty(_nRow[key].ToString()))
				{
					if (hasUpdates) queryBuilder.Append(", ");
					queryBuilder.AppendFormat("{0} = '{1}'", key, _nRow[key].ToString().Replace("'", "''"));
					hasUpdates = true;
				}
			}

			if (hasUpdates)
			{
                queryBuilder.AppendFormat(" WHERE client_id = '{0}' AND wblNo = '{1}'", cjRow["client_id"].ToString().Replace("'", "''"), cjRow["wblNo"].ToString().Replace("'", "''"));
                GVar.Db.ExecuteNonQuerySilent(queryBuilder.ToString());
			}
		}

		/// <summary>
		/// 주문데이터 테이블에서 자료를 조회하여 배치생성프로세스 실행 전
		/// 처리 가능한 상태인지 검증한다.
		/// </summary>
		/// <param name="_dtTable">sale_ord 와 조인된 테이블</param>
		private bool IsValidInvoiceProcessing (DataTable _dtTable) {
			// Collects the oi_midx value of every row; Field<int> throws when a value is null or
			// not an int. The method returns false as soon as any of those orders has a nonzero
			// invoice_processing flag, and true otherwise.
			int[] _nArray = _dtTable.AsEnumerable().Select(row => row.Field<int>("oi_midx")).ToArray();
			string sql = string.Empty;

			sql += "SELECT *";
			sql += " FROM sale_ord_d_invoice";
			sql += " WHERE midx IN (" + string.Join(",", _nArray) + ")";
			sql += " AND invoice_processing <> 0";

			DataTable dt = GVar.Db.GetDataTable(sql);

			if (dt != null && dt.Rows.Count > 0) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// 배치 처리중 여부를 지정해 배치 처리 대상 데이터를 잠그거나
		/// 잠금을 해제한다.
		/// </summary>
		private void UpdateInoviceProcessing (DataTable _dtTable, bool isProcessing) {
			// Sets the flag on every order in the table at once. IsValidInvoiceProcessing treats
			// any nonzero value as in progress, so the flag must be cleared again with false after
			// a batch.
			int[] _nArray = _dtTable.AsEnumerable().Select(row => row.Field<int>("oi_midx")).ToArray();
			string sql = string.Empty;

			sql += "UPDATE sale_ord_d_invoice";
			// The bool is formatted into the statement text as True or False.
			sql += string.Format(" SET invoice_processing = {0}", isProcessing);
			sql += " WHERE midx IN (" + string.Join(",", _nArray) + ")";

			GVar.Db.ExecuteNonQuerySilent(sql);
		}
	}
}
