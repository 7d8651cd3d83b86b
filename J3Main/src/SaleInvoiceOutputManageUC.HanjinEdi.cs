/*
 * Registers courier waybills for a batch of sale rows and then prints their labels.
 * Edi_Hanjin_Print gets result rows from ModHanjinDelivery and adds routing data to them in
 * 100-row chunks through PrintWaybillMulti and MergeWaybillResponseToDtTable. It then checks each
 * row and registers the state-0 rows with InsertOrder in parallel groups of eight. Each waybill
 * that succeeds is appended to m_sPrintinvoice, a comma-separated list of quoted, escaped waybill
 * numbers. HanjinInvoicePrint splices that list into SQL IN clauses, fetches routing data again if
 * any hub code is blank, and passes the result to HanjinInvoicePrintInit. CellButtonClick_Hanjin
 * is a separate path that tracks the shipment of the focused grid row.
 */
namespace J3Main
{
	public partial class SaleInvoiceOutputManageUC : MdiChildCommon, System.Windows.Markup.IComponentConnector
	{
		/// <summary>
		/// m_dtTable_CjKey must already hold at least one row, because its Rows[0] is read before
		/// anything checks it. The final summary compares orgRowCount, the number of rows returned
		/// by the first call, with cntRowCount, the number of rows whose InsertOrder succeeded.
		/// </summary>
		private void Edi_Hanjin_Print (System.Data.DataTable _dtTable, System.Data.DataTable _dtOrderTable)
		{
			int i;
			string wblNo;
			string query;
			string _sErrMsg = string.Empty;

			string sDt;

			System.Data.DataTable dtApiResultTable = null;

			wblNo = string.Empty;
			query = string.Empty;

			m_dtTable_Cj_Base = null;
			{
				query = @"SELECT * FROM hanjin_invoice WHERE wblNo = '-1'";
				m_dtTable_Cj_Base = GVar.Db.GetDataTable (query, true, false);
			}

			sDt = GVar.ConfigDB.GetValue ("송장접수일자", string.Empty);
			sDt = System.DateTime.Now.ToString ("yyyy-MM-dd");

			// Cleared so that the rows reported through SetErrDataTable during this run are not
			// mixed with those of an earlier run.
			m_dtTable_Err.Clear ();

			double orgRowCount, cntRowCount;

			MjWpfForms.WaitDialog waitDialog;
			{
				waitDialog = new MjWpfForms.WaitDialog (Owner, "송장출력자료 생성중...");
			}

			bool bOK;
			{
				bOK = J3Main.BaseClasses.ModHanjinDelivery.Hanjin_DeliveryTrans_Ord_Total (_dtTable, _dtOrderTable, m_dtTable_CjKey.Rows [0], out dtApiResultTable, true, false);
			}

			// The wait dialog covers only the blocking call above, and it is closed before bOK is
			// looked at, so it closes on failure too.
			waitDialog.Close ();



			if (bOK)
			{
				// If the call succeeds but returns no table, the method ends here with no message.
				if (dtApiResultTable != null)
				{
					m_sPrintinvoice = string.Empty;

					// The row count as a double, for example 250.0, is both the progress maximum
					// and the total shown in the summary.
					orgRowCount = double.Parse (dtApiResultTable.Rows.Count.ToString ());
					cntRowCount = 0;

					MjWpfForms.ProgressDialog progressDialog;
					{
						progressDialog = new MjWpfForms.ProgressDialog (); progressDialog.Show (Owner, "송장출력[한진 EDI연동]중...", orgRowCount);
					}
					
					// 조회라키값
					System.Data.DataTable dtKeyDT;
					// If the key settings cannot be read, the progress dialog is closed and the
					// method returns without reporting an error.
					if (!J3Main.BaseClasses.ModHanjinDelivery.GetHanjinKeySetting (out dtKeyDT, false, -1))
					{
						progressDialog.Close ();
						return;
					}

					System.Data.DataRow drKeyDR = dtKeyDT.Rows [0];
					string hanjinContractNo = string.Empty;

					// 한진 계약번호 (14자리 숫자)
					if (drKeyDR != null && drKeyDR.Table.Columns.Contains ("contract_no"))
					{
						hanjinContractNo = drKeyDR ["contract_no"].ToString ();
					}

					// Falls back to ModHanjinDelivery.ContractNo when the key row has no
					// contract_no value, and to an empty string if that is null.
					if (string.IsNullOrEmpty (hanjinContractNo))
					{
						hanjinContractNo = J3Main.BaseClasses.ModHanjinDelivery.ContractNo ?? string.Empty;
					}

					// 병렬 청크 작업
					var multiTasks = new System.Collections.Generic.List<System.Threading.Tasks.Task<System.Tuple<int, int, System.Data.DataTable, System.Exception>>> ();

					// Splits the rows into chunks of 100. For example, 250 rows give chunks
					// [0,100), [100,200) and [200,250), which means three concurrent
					// PrintWaybillMulti calls.
					for (i = 0; i < dtApiResultTable.Rows.Count; i += 100)
					{
						// Per-iteration copies are needed because i is declared outside the loop;
						// a lambda that read i directly would see its value after the loop ends.
						int chunkStartCapture_hj = i;
						int chunkEndCapture_hj = System.Math.Min (i + 100, dtApiResultTable.Rows.Count);

						Newtonsoft.Json.Linq.JArray addressList_hj = new Newtonsoft.Json.Linq.JArray ();
						for (int j = chunkStartCapture_hj; j < chunkEndCapture_hj; j++)
						{
							System.Data.DataRow row = dtApiResultTable.Rows [j];

							// msg_key is the absolute row index, not the position within the
							// chunk, so the merge can put row 137 of the second chunk back at
							// Rows[137].
							string key = j.ToString ();
							// Missing address columns count as empty strings; the joining space is
							// removed later by Trim when both parts are empty.
							string address = (row.Table.Columns.Contains ("rcvrBaseAddr") ? row ["rcvrBaseAddr"].ToString () : "") + " " + (row.Table.Columns.Contains ("rcvrDtlAddr") ? row ["rcvrDtlAddr"].ToString () : "");

							string snd_zip = row.Table.Columns.Contains("sndrZip") ? row["sndrZip"].ToString() : string.Empty;
							string rcv_zip = row.Table.Columns.Contains("rcvrZip") ? row["rcvrZip"].ToString() : string.Empty;

                            // 원본 dt에 csr_num이 있으면 우선 사용, 없으면 마스터 계약번호 사용
                            string modCsrNum = hanjinContractNo;
                            // A non-empty csr_num on the row overrides the contract number for
                            // that row only.
                            if (row.Table.Columns.Contains ("csr_num") && !string.IsNullOrEmpty (row ["csr_num"].ToString ()))
                            {
                                modCsrNum = row ["csr_num"].ToString ();
                            }

                            Newtonsoft.Json.Linq.JObject obj = new Newtonsoft.Json.Linq.JObject
							{
								// [요청 파라미터]
								// msg_key: 송신한 MSG_KEY를 그대로 수신 (배열 순서 등으로 MSG_KEY 확인)
								// csr_num: 계약번호 (원본 dt 값 우선 사용)
								["msg_key"] = key,
								["csr_num"] = modCsrNum,
								["address"] = address.Trim(),
								["snd_zip"] = snd_zip,
								["rcv_zip"] = rcv_zip,
                            };

							addressList_hj.Add (obj);
						}

						// Each chunk runs on the thread pool. Exceptions are caught and returned
						// as Item4, so WaitAll does not throw, and a failed chunk leaves its rows
						// without merged data.
						multiTasks.Add (System.Threading.Tasks.Task.Factory.StartNew (() =>
						{
							try
							{
								var resp_hj = J3Main.BaseClasses.ModHanjinDelivery.PrintWaybillMulti (addressList_hj);
								return System.Tuple.Create (chunkStartCapture_hj, chunkEndCapture_hj, resp_hj, (System.Exception)null);
							}
							catch (System.Exception ex_hj)
							{
								return System.Tuple.Create (chunkStartCapture_hj, chunkEndCapture_hj, (System.Data.DataTable)null, ex_hj);
							}
						}));
					}



					// 모든 청크 완료 대기
					System.Threading.Tasks.Task[] waitTasks = multiTasks.ToArray ();
					// Blocks the calling thread until every chunk has returned.
					System.Threading.Tasks.Task.WaitAll (waitTasks);

					// 결과 병합
					foreach (var tsk in multiTasks)
					{
						// Results are merged one chunk at a time on this thread, so the worker
						// tasks never write to dtApiResultTable. Chunks that failed, and merges
						// that throw, are skipped without notice.
						int chunkStart_hj = tsk.Result.Item1;
						int chunkEnd_hj = tsk.Result.Item2;
						System.Data.DataTable apiResult_hj = tsk.Result.Item3;
						System.Exception ex = tsk.Result.Item4;
						if (ex == null)
						{
							try
							{
								MergeWaybillResponseToDtTable(dtApiResultTable, apiResult_hj);
							}
							catch (System.Exception)
							{
							}
						}
					}

					// 마지막 성공/실패 집계를 위한 준비
					var checkedWblSet_hj = new System.Collections.Generic.HashSet<string>();
					// existingSet_hj holds the waybill numbers already present in hanjin_invoice.
					// checkedWblSet_hj is filled by Edi_Hanjin_After; because it is a set, each
					// waybill appears in it once.
					var existingSet_hj = new System.Collections.Generic.HashSet<string>();

					{
						var wblList = new System.Collections.Generic.List<string>();

						foreach (System.Data.DataRow rowOr in dtApiResultTable.Rows)
						{
							string w = rowOr ["wblNo"].ToString();
							// Doubles embedded quotes before quoting, so AB'1 becomes 'AB''1'.
							// Empty numbers are skipped, and if none are left no query runs and
							// the set stays empty.
							if (!string.IsNullOrEmpty(w)) wblList.Add("'" + w.Replace("'", "''") + "'");
						}

						if (wblList.Count > 0)
						{
							string existQuery = "SELECT wblNo FROM hanjin_invoice WHERE wblNo IN (" + string.Join(",", wblList) + ")";
							var existDt = GVar.Db.GetDataTable(existQuery, true, false);
							if (existDt != null)
							{
								foreach (System.Data.DataRow er in existDt.Rows)
								{
									existingSet_hj.Add(er["wblNo"].ToString());
								}
							}
						}

						var pendingInserts_hj = new System.Collections.Generic.List<string>();
						var pendingUpdates_hj = new System.Collections.Generic.List<SaleInvoiceOutputManageUC.HanjinPendingItem_hj>();
						var _idxsToOrder_hj = new System.Collections.Generic.List<int>();

						// This validation pass either queues a row for InsertOrder or reports it
						// as an error. Rejected rows advance the progress here and queued rows
						// advance it in the batch loop, so each row counts once.
						for (i = 0; i < dtApiResultTable.Rows.Count; i++)
						{
							System.Data.DataRow _nRow = dtApiResultTable.Rows[i];
							_sErrMsg = string.Empty;

							// 수하인 필수값 검증
							if (!CheckRcvrInfoYn_Hanjin(_nRow, out _sErrMsg))
							{
								SetErrDataTable(_nRow, _sErrMsg);
								if (progressDialog != null) progressDialog.Increase();
								continue;
							}

							_nRow.AcceptChanges();

							// state 검사
							if (int.Parse(_nRow["state"].ToString()) == 0)
							{
								// Only rows with state 0 are registered; a state value that is not
								// numeric makes int.Parse throw.
								_idxsToOrder_hj.Add(i);
							}
							else
							{
								// State 1 gets the already-sent message, and any other nonzero
								// state gets the already-cancelled message.
								if (int.Parse(_nRow["state"].ToString()) == 1)
									_sErrMsg = string.Format("해당송장번호 : [{0}]는 이미 EDI전송완료된 상태입니다.", _nRow["wblNo"]);
								else
									_sErrMsg = string.Format("해당송장번호 : [{0}]는 이미 EDI전송취소가 된 상태입니다.", _nRow["wblNo"]);

								SetErrDataTable(_nRow, _sErrMsg);
								if (progressDialog != null) progressDialog.Increase();
							}
						} // end for (검증)

						// InsertOrder 8개씩 병렬 처리 (pendingInserts 직접 수정 금지)
						int ioBatch = 8;
						// Runs in groups of eight, and each group is fully awaited before the next
						// starts. For example, 19 queued rows give groups of 8, 8 and 3, so no
						// more than eight InsertOrder calls overlap.
						for (int off = 0; off < _idxsToOrder_hj.Count; off += ioBatch)
						{
							int takeHj = System.Math.Min(ioBatch, _idxsToOrder_hj.Count - off);
							System.Collections.Generic.List<System.Threading.Tasks.Task<System.Tuple<int,bool,string>>> ioTasksHj = new System.Collections.Generic.List<System.Threading.Tasks.Task<System.Tuple<int,bool,string>>>();

							for (int k = off; k < off + takeHj; k++)
							{
								int idx = _idxsToOrder_hj[k];
								// idx and rowCapture are locals of the loop body, so each closure
								// keeps its own row and index.
								System.Data.DataRow rowCapture = dtApiResultTable.Rows[idx];

								ioTasksHj.Add(System.Threading.Tasks.Task.Factory.StartNew(() =>
								{
									string liRetCode;
									bool ok = J3Main.BaseClasses.ModHanjinDelivery.InsertOrder(rowCapture, out liRetCode);
									return System.Tuple.Create(idx, ok, liRetCode);
								}));
							}

							waitTasks = ioTasksHj.ToArray();
							System.Threading.Tasks.Task.WaitAll(waitTasks);

							foreach (var ioTask in ioTasksHj)
							{
								// Results are handled on this thread in queue order, so
								// m_sPrintinvoice lists waybills in the same order as
								// _idxsToOrder_hj.
								int idx = ioTask.Result.Item1;
								bool ok = ioTask.Result.Item2;
								string liRetCode = ioTask.Result.Item3;

								System.Data.DataRow _nRow = dtApiResultTable.Rows[idx];

								if (ok)
								{
									// After two successes the list reads '111', '222', which
									// HanjinInvoicePrint inserts unchanged into IN (...).
									if (string.IsNullOrEmpty(m_sPrintinvoice))
										m_sPrintinvoice = "'" + EscapeSql(_nRow["wblNo"]) + "'";
									else
										m_sPrintinvoice = m_sPrintinvoice + ", '" + EscapeSql(_nRow["wblNo"]) + "'";

									_nRow["state"] = 1;
									_nRow.AcceptChanges();

									// Edi_Hanjin_After는 병렬 처리 후 동기적으로 실행 (Edi_Hanjin_After 함수 내부에 DB 쿼리 호출/파라미터 설정 등이 있을 경우 병렬 처리 시 race condition이 생길수 있기 때문)
									Edi_Hanjin_After(_nRow, existingSet_hj, pendingInserts_hj, pendingUpdates_hj, checkedWblSet_hj);
									// cntRowCount counts only rows whose InsertOrder succeeded.
									cntRowCount = cntRowCount + 1.0;
								}
								else
								{
									// On failure the return code from InsertOrder is used as the
									// error text.
									SetErrDataTable(_nRow, liRetCode);
								}

								if (progressDialog != null) progressDialog.Increase();
							}
						} // end for (InsertOrder batches)

						// 배치 인서트
						if (pendingInserts_hj.Count > 0)
						{
							// The insert strings that Edi_Hanjin_After collected for every batch
							// are written with one InsertRowsBatch call instead of one call per
							// row.
							J3Main.DbObject.HanjinInvoiceTable hjTable_batch = new J3Main.DbObject.HanjinInvoiceTable(GVar.Db);
							hjTable_batch.InsertRowsBatch(pendingInserts_hj);
						}

						// FS를 배치 처리
						FlushHanjinPendingUpdates_hj(pendingUpdates_hj);

						// When AddYummy5987 is set, TransNotice is called with code 2 once for
						// each distinct waybill in checkedWblSet_hj.
						if (GVar.ConfigDB.AddYummy5987 == true)
						{
							foreach (string sNo in checkedWblSet_hj)
							{
								J3Main.DbObject.SaleOrderShopTable.TransNotice(GVar.Db, sNo, 2);
							}
						}

						progressDialog.Close();

						// If every row succeeded, for example 10 of 10, a float message shows for
						// 1000 ms. Otherwise, for example 10 of 7, the error table opens with the
						// same summary.
						if (orgRowCount == cntRowCount)
						{
							MjWpfForms.FloatMsg.Show(string.Format("※ 처리대상 {0}건 중 {1}건 성공", orgRowCount, cntRowCount), this, false, 1000);
						}
						else
						{
							ShowErrDataTable(string.Format("※ 처리대상 {0}건 중 {1}건 성공", orgRowCount, cntRowCount));
						}

						// Labels are printed automatically only when at least one row succeeded
						// and the auto-print flag is on.
						if (cntRowCount > 0 && m_bAutoInvoicePrint)
						{
							// 송장출력
							HanjinInvoicePrint();
						}
					}
				}
			}
			else
			{
				System.Windows.MessageBox.Show ("송장출력정보가 생성되지 않았습니다." + "\n" + "확인 후 다시 시도하여 주십시오.", "확인");
			}
		}

		/// <summary>
		/// Checks the receiver name, zip code, base address and detail address in that order and
		/// stops at the first empty one; DBNull also reads as empty. If a result column exists, any
		/// value other than success fails the row, and tables without that column pass. All four
		/// receiver columns must exist, or the indexer throws.
		/// </summary>
		private bool CheckRcvrInfoYn_Hanjin (System.Data.DataRow _nRow, out string _sErrMsg)
		{
			_sErrMsg = string.Empty;

			// 수하인
			if (_nRow ["rcvrNm"].ToString () == "")
			{
				_sErrMsg = "수하인명은 필수입니다.";
				return (false);
			}

			// 수하인 우편번호
			if (_nRow ["rcvrZip"].ToString () == "")
			{
				_sErrMsg = "수하인 우편번호는 필수입니다.";
				return (false);
			}

			// 수하인 기본주소
			if (_nRow ["rcvrBaseAddr"].ToString () == "")
			{
				_sErrMsg = "수하인 기본주소는 필수입니다.";
				return (false);
			}

			// 수하인 상세주소
			if (_nRow ["rcvrDtlAddr"].ToString () == "")
			{
				_sErrMsg = "수하인 상세주소는 필수입니다.";
				return (false);
			}

			if (_nRow.Table.Columns.Contains ("result") == true && _nRow ["result"].ToString () != "success")
			{
				_sErrMsg = "수하인 주소가 잘못되었거나 해당 주소로 올바른 행정구역을 찾을 수 없습니다.";
				return (false);
			}

			return (true);
		}

		private void CellButtonClick_Hanjin ()
		{
			string sTtk = string.Empty;
			string midx = string.Empty;

			// A negative handle means no data row is focused.
			if (dataGrid1.View.FocusedRowHandle < 0)
			{
				return;
			}

			System.Data.DataRow row = (this.dataGrid1.GetRow (this.dataGrid1.View.FocusedRowHandle) as System.Data.DataRowView).Row;

			sTtk = row["invoiceno_det_moto"].ToString();
			midx = row["midx"].ToString();

			// Rows without a waybill number in invoiceno_det_moto do nothing.
			if (sTtk != "")
			{
				// The key settings are loaded once and cached in m_dtTable_CjKey, the same field
				// Edi_Hanjin_Print reads. On failure the field is reset to null so the next click
				// tries again.
				if (m_dtTable_CjKey == null)
				{
					// Api를 위한 setting값 배송회사 테이블 조회 송장번호[key]
					if(J3Main.BaseClasses.ModHanjinDelivery.GetHanjinKeySetting(out m_dtTable_CjKey, true, -1) == false)
					{
						m_dtTable_CjKey = null;
						return;
					}
				}

				MjWpfForms.WaitDialog waitDialog = new MjWpfForms.WaitDialog (System.Windows.Application.Current.MainWindow, "배송추적중..");

				System.Data.DataTable dtOrderTable = J3Main.BaseClasses.ModHanjinDelivery.TrackingSingle(sTtk);
				// An empty or missing tracking result closes the wait dialog and shows a message
				// before returning.
				if (dtOrderTable == null || dtOrderTable.Rows.Count == 0)
				{
					System.Windows.MessageBox.Show ("배송추적자료를 가져오지 못하였습니다.", J3Main.Properties.Resources.Str01055);
					waitDialog.Close ();
					return;
				}

				waitDialog.Close ();

				if (dtOrderTable != null && dtOrderTable.Rows.Count > 0)
				{
					CjReqTrcDialog invoicePrintWindow = new CjReqTrcDialog (DeliveryCompany.HANJIN) { m_dtTable = dtOrderTable, Owner = Owner };
					invoicePrintWindow.ShowDialog ();
				}
			}
		}

		/// <summary>
		/// Does nothing until Edi_Hanjin_Print has recorded at least one successful waybill in
		/// m_sPrintinvoice.
		/// </summary>
		private void HanjinInvoicePrint ()
		{
			System.Data.DataTable dtInvoice, dtInvoice_det;
			string query = string.Empty;

			if (m_sPrintinvoice == string.Empty)
			{
				return;
			}

			query = "SELECT a.client_id, a.ordNo, a.wblNo, a.state";
			query += " , a.svcCatCd, a.payTypCd, a.boxTypCd, a.comodityNm, a.pickupAskDt";
			query += " , a.sndrNm, a.sndrTelNo, a.sndrZip, a.sndrBaseAddr, a.sndrDtlAddr";
			query += " , a.rcvrNm, a.rcvrTelNo, a.rcvrZip, a.rcvrBaseAddr, a.rcvrDtlAddr";
			query += " , a.rcvrAskCntent";
			query += " , a.hub_cod, a.tml_cod, a.tml_nam, a.dom_mid, a.cen_cod, a.cen_nam, a.s_tml_cod, s_tml_nam";
			query += " , a.prt_add, a.dom_rgn, a.es_cod, a.grp_rnk, a.es_nam";
			
			query += " FROM hanjin_invoice AS a";
			query += " WHERE a.wblNo IN (" + this.m_sPrintinvoice + ")";
			query += " ORDER BY a.wblNo";

			dtInvoice = GVar.Db.GetDataTable (query, true, false);
			if (dtInvoice != null && dtInvoice.Rows.Count > 0)
			{
				// 제품건수
				System.Data.DataColumn dc = new System.Data.DataColumn("c_count", typeof(double));
				// Setting DefaultValue before the column is added means every invoice row starts
				// at 1, so waybills with no sale_d lines keep a count of 1.
				dc.DefaultValue = 1;
                dtInvoice.Columns.Add (dc);

				// cnt is the number of line items divided by 8, rounded up. 17 lines give
				// FLOOR(17/8)=2 plus 1 for the remainder, so 3; 16 lines give 2.
				query = @"SELECT a.invoiceno_det_moto, FLOOR(COUNT(*) / 8) + CASE WHEN COUNT(*) MOD 8 > 0 THEN 1 ELSE 0 END AS cnt FROM sale_d AS a WHERE a.invoiceno_det_moto IN (" + this.m_sPrintinvoice + ") GROUP BY a.invoiceno_det_moto";

				dtInvoice_det = GVar.Db.GetDataTable (query, true, false);
				if (dtInvoice_det != null && dtInvoice_det.Rows.Count > 0)
				{
					foreach (System.Data.DataRow row in dtInvoice_det.Rows)
					{
						System.Data.DataRow[] selRows = dtInvoice.Select (" wblNo = '" + row["invoiceno_det_moto"].ToString () + "'");
						// The count is written only when exactly one invoice row matches the
						// waybill.
						if (selRows.Length == 1)
						{
							selRows [0] ["c_count"] = double.Parse (row ["cnt"].ToString ());
							selRows [0].AcceptChanges ();
						}
					}
				}

				// 상품 정보
				System.Data.DataTable dtProduct = null;
				// Because the joins are inner joins, sale_d lines without a matching product_m or
				// sale_m row are left out of the product list.
				query = "SELECT a.midx, a.seq, p.code2 AS pcode2, a.pname, a.pnorm, a.box_qty, a.bowl_qty, a.qty, a.invoiceno_det_moto";

				query += ", m.remarks";
				query += " FROM sale_d AS a";
				query += " INNER JOIN product_m AS p ON a.pcode = p.code";
				query += " INNER JOIN sale_m AS m ON a.midx=m.midx";
				query += " WHERE a.invoiceno_det_moto IN (" + this.m_sPrintinvoice + ")";
				query += " ORDER BY a.midx, a.seq";

				dtProduct = GVar.Db.GetDataTable (query, true, false);

				System.Data.DataTable dtKeyDT;
				// If the key settings are missing, the method returns without printing anything.
				if (!J3Main.BaseClasses.ModHanjinDelivery.GetHanjinKeySetting(out dtKeyDT, false, -1))
				{
					return;
				}

				System.Data.DataRow drKeyDR = dtKeyDT.Rows [0];
				string hanjinContractNo = string.Empty;

				// 한진 계약번호 (14자리 숫자)
				if (drKeyDR != null && drKeyDR.Table.Columns.Contains ("contract_no"))
				{
					hanjinContractNo = drKeyDR ["contract_no"].ToString ();
				}

				if (string.IsNullOrEmpty (hanjinContractNo))
				{
					hanjinContractNo = J3Main.BaseClasses.ModHanjinDelivery.ContractNo ?? string.Empty;
				}

				// 2연동 - START
				bool needSlip = false;
				// The scan stops at the first row with a null or empty hub_cod; if every row has
				// one, no routing call is made.
				foreach (System.Data.DataRow row in dtInvoice.Rows)
				{
					// 허브 코드(hub_cod)가 없으면 슬립 API 호출 필요
					if (row ["hub_cod"] == System.DBNull.Value || string.IsNullOrEmpty (row ["hub_cod"].ToString ()))
					{
						needSlip = true;
						break;
					}
				}

				if (needSlip)
				{
					// Same 100-row chunking as in Edi_Hanjin_Print, but the index is into
					// dtInvoice, which is ordered by wblNo. Every row uses the master contract
					// number. A failed chunk leaves its rows with their stored values.
					for (int i = 0; i < dtInvoice.Rows.Count; i += 100)
					{
						int chunkEnd_re = System.Math.Min (i + 100, dtInvoice.Rows.Count);

						try
						{
							Newtonsoft.Json.Linq.JArray addressList_re = new Newtonsoft.Json.Linq.JArray ();
							for (int j = i; j < chunkEnd_re; j++)
							{
								System.Data.DataRow row = dtInvoice.Rows [j];

								string key = j.ToString ();
								string address = (row.Table.Columns.Contains ("rcvrBaseAddr") ? row ["rcvrBaseAddr"].ToString () : "") + " " + (row.Table.Columns.Contains ("rcvrDtlAddr") ? row ["rcvrDtlAddr"].ToString () : "");

								string snd_zip = row.Table.Columns.Contains ("sndrZip") ? row ["sndrZip"].ToString () : string.Empty;
								string rcv_zip = row.Table.Columns.Contains ("rcvrZip") ? row ["rcvrZip"].ToString () : string.Empty;
								string csrNum = hanjinContractNo;

								Newtonsoft.Json.Linq.JObject obj = new Newtonsoft.Json.Linq.JObject
								{
									["msg_key"] = key,
									["csr_num"] = csrNum,
									["address"] = address.Trim (),
									["snd_zip"] = snd_zip,
									["rcv_zip"] = rcv_zip,
								};

								addressList_re.Add (obj);
							}

							System.Data.DataTable dtRet = J3Main.BaseClasses.ModHanjinDelivery.PrintWaybillMulti (addressList_re);
							MergeWaybillResponseToDtTable (dtInvoice, dtRet);
						}
						catch (System.Exception)
						{
						}
					}
				}
				// 2연동 - END

				HanjinInvoicePrintInit (dtInvoice, dtProduct, drKeyDR);
			}
		}

		/// <summary>
		/// Copies routing fields from an API response into rows of dtTable. If either table is
		/// null, nothing happens.
		/// </summary>
		private void MergeWaybillResponseToDtTable (System.Data.DataTable dtTable, System.Data.DataTable apiResp)
		{
			if (apiResp == null || dtTable == null)
			{
				return;
			}

			// 복사할 컬럼들(항상 생성)
			string[] cols = new string []
			{
				"hub_cod", "tml_cod", "tml_nam", "dom_mid", "cen_cod", "cen_nam", "s_tml_cod", "s_tml_nam",
				"prt_add", "payTypCd", "rcvrAskCntent", "dom_rgn", "es_cod", "grp_rnk", "es_nam", "wblNo"
			};

			// Any of the 16 listed columns that is missing is added as a string column, so the
			// copies below have somewhere to go.
			foreach (string cName in cols)
			{
				EnsureColumn (dtTable, cName);
			}

			// 각 API 결과행 처리
			foreach (System.Data.DataRow apiRow in apiResp.Rows)
			{
				string msgKey = apiRow.Table.Columns.Contains ("msg_key") ? apiRow ["msg_key"].ToString () : "";
				string apiWblNo = apiRow.Table.Columns.Contains ("wbl_num") ? apiRow ["wbl_num"].ToString () : "";

				// 우선 msg_key 가 숫자인 경우 정확한 행 인덱스로 타깃 롤 확인
				System.Data.DataRow targetRow = null;
				int idx;
				// A numeric msg_key in range picks the row directly. For example, with 250 rows,
				// key 137 selects Rows[137], while 300 or a non-numeric key falls back to a lookup
				// by wbl_num. This depends on the caller having built msg_key from indexes into
				// this same table.
				if (int.TryParse (msgKey, out idx) == true && idx >= 0 && idx < dtTable.Rows.Count)
				{
					targetRow = dtTable.Rows [idx];
				}
				else
				{
					// 못 찾으면 wblNo 로 매칭 시도(있으면)
					System.Data.DataRow [] foundRows = dtTable.Select ("wblNo = '" + EscapeSql (apiWblNo) + "'");
					// The fallback takes effect only when exactly one row has that wblNo; no match
					// or a duplicate leaves the response row unused.
					if (foundRows.Length == 1)
					{
						targetRow = foundRows [0];
					}
				}

				// 타깃 롤에 api 결과행 복사
				if (targetRow != null)
				{
					// 안전하게 있는 컬럼에만 값 복사
					SafeSet (targetRow, "hub_cod", apiRow, "hub_cod");
					SafeSet (targetRow, "tml_cod", apiRow, "tml_cod");
					SafeSet (targetRow, "tml_nam", apiRow, "tml_nam");
					SafeSet (targetRow, "dom_mid", apiRow, "dom_mid");
					SafeSet (targetRow, "cen_cod", apiRow, "cen_cod");
					SafeSet (targetRow, "cen_nam", apiRow, "cen_nam");
					SafeSet (targetRow, "s_tml_cod", apiRow, "s_tml_cod");
					SafeSet (targetRow, "s_tml_nam", apiRow, "s_tml_nam");
					SafeSet (targetRow, "prt_add", apiRow, "prt_add");
					SafeSet (targetRow, "payTypCd", apiRow, "payTypCd");
					SafeSet (targetRow, "rcvrAskCntent", apiRow, "rcvrAskCntent");
					SafeSet (targetRow, "dom_rgn", apiRow, "dom_rgn");
					SafeSet (targetRow, "es_cod", apiRow, "es_cod");
					SafeSet (targetRow, "grp_rnk", apiRow, "grp_rnk");
					SafeSet (targetRow, "es_nam", apiRow, "es_nam");
					// wblNo is filled from the response's wbl_num column.
					SafeSet (targetRow, "wblNo", apiRow, "wbl_num");
					
					// Marks the merged values as unchanged so the row does not show as modified.
					targetRow.AcceptChanges();
				}
			}
		}

		/// <summary>
		/// Adds a column only when it is absent, with string as the default type. An existing
		/// column keeps its type, and a null table is ignored.
		/// </summary>
		private void EnsureColumn (System.Data.DataTable dt, string colName, System.Type type = null)
		{
			if (dt == null)
			{
				return;
			}

			if (!dt.Columns.Contains (colName))
			{
				// 기본 타입 문자열, 필요시 int 등으로 변경하시면 됩니다.
				dt.Columns.Add (colName, type ?? typeof (string));
				
				// EnsureColumn 호출 후 자동으로 AcceptChanges 처리는 하지 않으니
				// 필요하면 dt.AcceptChanges() 호출 권장 (DataRow.ItemArray 복사 후)
			}
		}

		/// <summary>
		/// Returns silently when either row is null or either column is missing, so the target
		/// keeps its previous value.
		/// </summary>
		private void SafeSet (System.Data.DataRow target, string targetCol, System.Data.DataRow src, string srcCol)
		{
			if (target == null || src == null)
			{
				return;
			}

			if (!target.Table.Columns.Contains (targetCol))
			{
				return;
			}

			if (!src.Table.Columns.Contains (srcCol))
			{
				return;
			}

			// DBNull 처리
			target [targetCol] = src [srcCol] ?? System.DBNull.Value;
		}

		/// <summary>
		/// Doubles single quotes for use inside a quoted SQL or DataTable.Select literal, so O'K
		/// becomes O''K; null becomes an empty string.
		/// </summary>
		private string EscapeSql (object o)
		{
			if (o == null)
			{
				return "";
			}

			return o.ToString ().Replace ("'", "''");
		}

		/// <summary>
		/// The printer name comes from the Printer_Invoice setting when that is non-empty.
		/// Otherwise it is the default queue name when GMod.DrivePrintYn() is true, and an empty
		/// string when it is false.
		/// </summary>
		private void HanjinInvoicePrintInit (System.Data.DataTable _dtTable, System.Data.DataTable _dtProdTable, System.Data.DataRow _dtHanjinKeyRow)
		{
			string sPrinter = string.Empty;

			PrintPreviewWindow printWindow = new PrintPreviewWindow (true);

			printWindow.Owner = Owner;

			// 기본 설정 프린터가 없을 때 프린터가 많으면 다음 창을 띄우는 방식이라 굉장히 번거롭다. 프린터 설정에서 기본 프린터를 만들 수도 없고..
			if ((GMod.DrivePrintYn() == true))
			{
				// With no default queue, the null-conditional operators give an empty string
				// instead of throwing.
				sPrinter = new System.Printing.LocalPrintServer ().DefaultPrintQueue?.FullName ?? string.Empty;
			}
			
			if (Properties.Settings.Default.Printer_Invoice == "")
			{
				printWindow.m_PrintName = sPrinter;
			}
			else
			{
				printWindow.m_PrintName = Properties.Settings.Default.Printer_Invoice;
			}

			printWindow.m_bPreviewSkip = false;
			printWindow.m_bAllalorInvoicePrintYn = true; // 국내 송장 타입
			// The stored setting is an integer that is cast to a PageOrientation value.
			printWindow.m_PageOrientation = (System.Printing.PageOrientation)Properties.Settings.Default.Printer_Invoice_PageOrientation;

			// The wait cursor is shown only while HanjinInvoicePrintFS fills the preview, and it
			// is restored before the dialog opens.
			this.Cursor = System.Windows.Input.Cursors.Wait;
			J3Main.BaseClasses.ModHanjinDelivery.HanjinInvoicePrintFS (printWindow, _dtTable, _dtProdTable, _dtHanjinKeyRow, false);
			this.Cursor = System.Windows.Input.Cursors.Arrow;

			printWindow.ShowDialog ();
		}
	}
}
