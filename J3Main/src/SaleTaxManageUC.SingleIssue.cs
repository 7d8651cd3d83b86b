/*
 * Issues tax invoices one at a time from the selected grid rows and ties the underlying sale lines
 * to them. PrnTaxNO_Single walks the selection in order. Each time the customer, customer code,
 * month or tax type changes, it writes a new sale_tax_m header, then writes one sale_tax_d line
 * per row. It then calls SalePrn_Check_New, which stamps the matching sale_d rows with the new
 * header id. The grouped modes pick those sale_d rows from the midx:seq list that
 * SetIssueTargetKeys or SetIssueTargetKeysDetail stored in each row's ISSUE_TARGET_KEYS column
 * beforehand. GetIssueTargetBatches turns that list into WHERE batches, and UpdateIssueTargets
 * applies them in one transaction that succeeds only if every listed line was still unissued.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Speech.Synthesis;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

using DevExpress.Xpf.Grid;

using J3Main.Modules;
using J3Main.Properties;

using MjLib;
using MjWpfForms;

namespace J3Main
{
	/// <summary>
	/// SaleTaxManageUC.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class SaleTaxManageUC : MdiChildCommon
	{
		#region 세금계산서 발행 함수 - 순차 발행


		/// <summary>
		/// Returns true only when the last processed row was both inserted and stamped. Returning
		/// early on a bad serial number or a failed insert skips the issue log and the removal of
		/// grid lines. bDelLine controls whether issued rows are removed from m_dtTable_Select
		/// afterwards, and also whether the etax_inner flag can be written.
		/// </summary>
		private bool PrnTaxNO_Single(bool bDelLine = true)
		{
			//여기에 오는 테크이면, 순차발행이다.
			bool bOK = false;

			string sDupCust = "";
			string sCode = "";

			int iDupCode = -1;
			int iCode = 0;

			string sMonth = "";
			string sDupMonth = "";

			string sTaxType = "";
			string sDupTaxType = "";

			string sTaxYn = "";

			string sDelSql = string.Empty;
			string sSql = string.Empty;

			double dQty = 0;
			double dPrice = 0;
			double dSupAmt = 0;
			double dVat = 0;
			double dTotAmt = 0;

			// Keeps a copy of the selection table as it was before this run, because the loop
			// below may overwrite price and qty in the live rows.
			this.m_dtTable_Select_Back = null;
			this.m_dtTable_Select_Back = this.m_dtTable_Select.Copy();

			iDupCode = -1;
			sDupMonth = "";
			sDupTaxType = "";

			int iMidx2 = 0;
			int iSeq = 0;

			// m_sPrnno collects ",midx" for every header created in this run, so it reads like
			// ",101,102" and is reset here so earlier runs do not leak into it.
			this.m_sPrnno = string.Empty;
			this.m_sPrnno_Succ = string.Empty;

			int iShopYn = 0;

			ProgressDialog progress1 = new ProgressDialog();
			progress1.Show(this.Owner, Properties.Resources.Str06077 /* 선택된 거래내역 # 세금계산서 발행 준비중... # 입니다. */, dataGrid1_Select.SelectedItems.Count);

			string sWritedate = string.Empty;

			int iCountSuccess = 0;
			int iFirstMidx = 0;
			int iLastMidx = 0;

			// One timestamp is taken for the whole run and passed to WriteInnerPrnLog, so every
			// header from this batch shares the same issue time.
			this.sIssueTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

			string sDealdate = string.Empty;
			bool bSkipMonthCheck = false;

			// Grouping only compares each row with the one before it, so rows of one customer that
			// are not adjacent in the selection produce separate headers.
			foreach (DataRowView drView in this.dataGrid1_Select.SelectedItems)
			{
				progress1.Increase();
				System.Threading.Thread.Sleep(1);

				// The customer key includes gcode when present, e.g. code 15 with gcode 3 becomes
				// "15||3", so different gcode values of one customer start separate headers.
				if (drView.Row["gcode"].ToString() != "")
				{
					sCode = drView.Row["code"].ToString() + "||" + drView.Row["gcode"].ToString();
				}
				else
				{
					sCode = drView.Row["code"].ToString();
				}

				if (rdoGrid_Sum.IsChecked == true)
				{
					// In sum mode with this PC setting on, a row whose cnt is 0 takes piceprice
					// and piceqty in place of price and qty before they are read below.
					if (bool.Parse(GVar.ConfigPC.GetValue("집계발행상품한건수량_단가표기", false.ToString())) == true)
					{
						if (Convert.ToInt32(drView.Row["cnt"].ToString()) == 0)
						{
							drView.Row["price"] = drView.Row["piceprice"];
							drView.Row["qty"] = drView.Row["piceqty"];
						}
					}
				}

				iCode = int.Parse(drView.Row["code"].ToString());
				sMonth = DateTime.Parse(drView.Row["dealdate"].ToString()).ToString("yyyyMM");
				sTaxType = drView.Row["tax_name"].ToString();
				sTaxYn = drView.Row["tax_yn"].ToString();

				dQty = double.Parse(drView.Row["qty"].ToString());
				dPrice = double.Parse(drView.Row["price"].ToString());
				dSupAmt = double.Parse(drView.Row["sup_amt"].ToString());
				dVat = double.Parse(drView.Row["vat"].ToString());
				dTotAmt = double.Parse(drView.Row["tot_amt"].ToString());

				sDealdate = string.Empty;
				iShopYn = int.Parse(drView.Row["shop_yn"].ToString());

				bSkipMonthCheck = false;
				// For three specific database users, and only when a fixed write date is set, the
				// month is left out of the grouping test, so one customer's rows from different
				// months share a header.
				if (m_bWritedate_yn == true)
				{
					if (GVar.Db.DbUser == "dbuser_alpha" || GVar.Db.DbUser == "dbuser_beta" || GVar.Db.DbUser == "dbuser_gamma")
					{
						bSkipMonthCheck = true;
					}
				}

				// A new header starts when any compared key differs from the previous row. The
				// first row always qualifies because iDupCode starts at -1 and sDupCust starts
				// empty.
				if ((bSkipMonthCheck && (sCode != sDupCust ||
				                         iCode != iDupCode ||
				                         sTaxType != sDupTaxType)) ||
				    (!bSkipMonthCheck && (sCode != sDupCust ||
				                          iCode != iDupCode ||
				                          sMonth != sDupMonth ||
				                          sTaxType != sDupTaxType)))
				{
					sWritedate = string.Empty;

					sDupCust = sCode;
					iDupCode = iCode;
					sDupMonth = sMonth;
					sDupTaxType = sTaxType;

					iSeq = 0;

					// When automatic serials are off, the guard is always true here because
					// iDupCode was just set from the row, so SetStartSerial runs for every new
					// header either way.
					if (chkAutoSn.IsChecked == false)
					{
						if (iDupCode != -1)
						{
							SetStartSerial();
						}
					}
					else
					{
						SetStartSerial();
					}

					#region Header 작성

					long lTaxSn;
					long lBookNo;
					long lIsueNo;
					// The serial, book and issue numbers come from text boxes. If any is not a
					// whole number, the run stops before writing this header, and headers already
					// written stay in place.
					if (!long.TryParse(txtTaxSn.Text, out lTaxSn) ||
					    !long.TryParse(txtBookNo.Text, out lBookNo) ||
					    !long.TryParse(txtIsueNo.Text, out lIsueNo))
					{
						progress1.Close();
						return false;
					}

					sSql = "INSERT INTO sale_tax_m ( ocode, taxsn, bookno1, bookno2, immd_yn, tax_type, ccode, writedate, ";
					sSql += "issue_dttime, blank, remarks, recved_yn, card_yn, etax_appv_no, etax_srvc_no, cng_reason, ";
					sSql += "shop_yn, ";
					// The etax_inner column and its value 1 are added only when lines are kept
					// (bDelLine false) and the database setting is "True"; the same test at the
					// values list keeps the column and value counts equal.
					if (bDelLine == false && GVar.ConfigDB.GetValue("전자세금계산서_내부발행값구분", "False") == "True")
						sSql += "data_created, data_creator, data_updater, etax_inner) VALUES (";
					else
						sSql += "data_created, data_creator,data_updater) VALUES (";

					sSql += this.m_sOcode;
					sSql += ", " + lTaxSn.ToString();
					sSql += ", " + lBookNo.ToString();
					sSql += ", " + lIsueNo.ToString();
					sSql += ", " + 0.ToString();
					sSql += ", " + sTaxYn;
					sSql += ", " + iCode.ToString();

					// The write date is the fixed date when one is set. Otherwise it is today for
					// a deal in the current month, and the last day of the deal's month for any
					// other month, so a deal from an earlier month is dated at that month's end.
					if (m_bWritedate_yn)
					{
						sSql += ", '" + this.m_dWritedate.ToString("yyyy-MM-dd") + "'";
						sWritedate = this.m_dWritedate.ToString("yyyy-MM-dd");
					}
					else
					{
						if (DateTime.Today.ToString("yyyyMM") == DateTime.Parse(drView.Row["dealdate"].ToString()).ToString("yyyyMM"))
						{
							sWritedate = DateTime.Today.ToString("yyyy-MM-dd");
						}
						else
						{
							sWritedate = DateTimeUtil.LastDayOfMonthToString(DateTime.Parse(drView.Row["dealdate"].ToString()));
						}

						sSql += ", '" + sWritedate + "'";
					}

					sSql += ", NOW()";
					sSql += ", " + 0.ToString();

					sSql += ", '" + GMod.CnvSQLData(drView.Row["remarks"].ToString(), false) + "'";

					sSql += ", " + m_iRecveid_yn.ToString();
					sSql += ", " + m_iCard_yn.ToString();

					sSql += ", ''"; //승인번호
					sSql += ", ''"; //전송번호
					sSql += ", ''"; //수정사유

					sSql += ", " + iShopYn.ToString(); //샵 혹은  가구

					sSql += ", NOW()";
					sSql += ", " + GVar.LoginUser.UserCode.ToString();
					sSql += ", " + GVar.LoginUser.UserCode.ToString();
					if (bDelLine == false && GVar.ConfigDB.GetValue("전자세금계산서_내부발행값구분", "False") == "True")
						sSql += ", 1";

					sSql += " )";

					// A header that inserts no row ends the run at once. The progress dialog is
					// closed, and no log is written.
					if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
					{
						progress1.Close();
						return false;
					}

					// The new header's id becomes the midx of every detail line in this group and
					// the taxno stamped onto its sale_d rows, so it must be read right after the
					// insert.
					iMidx2 = this.m_dbObject.GetLastID();

					this.m_sPrnno += string.Format(",{0}", iMidx2);

					bOK = true;

					iCountSuccess++;

					if (iCountSuccess == 1)
					{
						iFirstMidx = iMidx2;
					}

					iLastMidx = iMidx2;

					#endregion
				}
				else
				{
					// A later row of the same group with non-empty remarks overwrites the header's
					// remarks, so the last non-empty remark in the group is the one kept.
					if (iMidx2 != 0)
					{
						if (drView.Row["remarks"].ToString() != "")
						{
							sSql = string.Empty;

							sSql = "update sale_tax_m set";
							sSql += " remarks = '" + GMod.CnvSQLData(drView.Row["remarks"].ToString(), false) + "'";
							sSql += " where ";
							sSql += " midx = " + iMidx2.ToString();

							GVar.Db.ExecuteNonQuery(sSql);
						}
					}
				}

				// iSeq was reset to 0 when the header was created, so the detail lines of each
				// header are numbered 1, 2, 3 in selection order.
				iSeq++;

				#region Detail 작성

				sSql = string.Empty;

				sSql = "INSERT INTO sale_tax_d ( midx, seq, dealdate, pname, pnorm, unit, ";
				sSql += "qty, price, sup_amt, vat, remarks, ";
				sSql += "data_created, data_creator,data_updater) VALUES (";

				sSql += " " + iMidx2.ToString();
				sSql += ", " + iSeq.ToString();

				// The detail date is the fixed deal date if set. In summary printing it is today
				// or the month's last day, by the same rule as the write date. Otherwise it is the
				// row's own deal date.
				if (m_bDealdate_yn)
				{
					sSql += ", '" + this.m_dDealdate.ToString("yyyy-MM-dd") + "'";
				}
				else if (m_bPrnSum)
				{
					if (DateTime.Today.ToString("yyyyMM") == DateTime.Parse(drView.Row["dealdate"].ToString()).ToString("yyyyMM"))
					{
						sDealdate = DateTime.Today.ToString("yyyy-MM-dd");
					}
					else
					{
						sDealdate = DateTimeUtil.LastDayOfMonthToString(DateTime.Parse(drView.Row["dealdate"].ToString()));
					}

					//날짜 비교해서 체크하고자 한다.
					TimeSpan oPriod = Convert.ToDateTime(sWritedate) - Convert.ToDateTime(sDealdate);
					DateTime dtWrite = Convert.ToDateTime(sWritedate);
					DateTime dtDeal = Convert.ToDateTime(sDealdate);

					// If the write date falls in the same month as, but before, the computed deal
					// date, the deal date is pulled back to it. For example, a write date on day
					// 10 and a current-month deal computed as today, day 20, gives day 10.
					if (dtWrite.Month == dtDeal.Month && oPriod.Days < 0)
					{
						sDealdate = sWritedate;
					}

					sSql += ", '" + sDealdate + "'";
				}
				else
				{
					sSql += ", '" + DateTime.Parse(drView.Row["dealdate"].ToString()).ToString("yyyy-MM-dd") + "'";
				}

				sSql += ", '" + GMod.CnvSQLData(drView.Row["pname"].ToString(), false) + "'";
				sSql += ", '" + GMod.CnvSQLData(drView.Row["pnorm"].ToString(), false) + "'";
				sSql += ", '" + GMod.CnvSQLData(drView.Row["unit"].ToString(), false) + "'";

				sSql += ", " + dQty.ToString();
				sSql += ", " + dPrice.ToString();
				sSql += ", " + dSupAmt.ToString();
				sSql += ", " + dVat.ToString();

				// In project view the line's remarks column carries const_name instead of
				// remarks_det.
				if (m_bProjectView)
				{
					sSql += ", '" + GMod.CnvSQLData(drView.Row["const_name"].ToString(), false) + "'";
				}
				else
				{
					sSql += ", '" + GMod.CnvSQLData(drView.Row["remarks_det"].ToString(), false) + "'";
				}

				sSql += ", NOW()";
				sSql += ", " + GVar.LoginUser.UserCode.ToString();
				sSql += ", " + GVar.LoginUser.UserCode.ToString();
				sSql += " )";

				// A detail insert that fails ends the run like a failed header. The header already
				// written for this group stays.
				if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
				{
					progress1.Close();
					return false;
				}

				bOK = true;

				// Stamping failure stops the loop with false. Rows stamped so far keep their mkey
				// in sDelSql, so they are still removed from the grid below when bDelLine is set.
				if (SalePrn_Check_New(drView, iMidx2) == false)
				{
					bOK = false;
					break;
				}
				else
				{
					sDelSql += string.Format(",{0}", drView.Row["mkey"].ToString());

					bOK = true;
				}

				#endregion
			}

			progress1.Close();

			// The log is written only when at least one header was created, and it records the
			// count and the first and last header ids of this run.
			if (iCountSuccess > 0)
			{
				m_dbObject.WriteInnerPrnLog(iCountSuccess, iFirstMidx, iLastMidx, sIssueTime);
			}

			// sDelSql is built as ",k1,k2", so the leading comma is dropped before splitting into
			// mkeys.
			if (bDelLine == true && sDelSql != string.Empty)
			{
				string[] array_mkey = sDelSql.Substring(1).Split(','); // 선두에 ,제거

				progress1 = new ProgressDialog();
				progress1.Show(this.Owner, Properties.Resources.Str06078, array_mkey.Length);

				for (int iLoop = 0; iLoop < array_mkey.Length; iLoop++)
				{
					progress1.Increase();

					// m_bSelectSumViewYn is cleared around each row delete and set back
					// afterwards.
					m_bSelectSumViewYn = false;
					GVar.Db.DataRowDelete(m_dtTable_Select, array_mkey[iLoop]);
					m_bSelectSumViewYn = true;
				}

				progress1.Close();
			}

			return bOK;
		}

		/// <summary>
		/// The current m_SaleMastUpdateNo is handed out through saleMastUpdateNo. It is written
		/// back after the query is built, so any change made while building the query is undone.
		/// </summary>
		private DataTable GetIssueTargetDetails(out int saleMastUpdateNo)
		{
			saleMastUpdateNo = m_SaleMastUpdateNo;

			string sql = GetSqlSelect_Detail_New();
			m_SaleMastUpdateNo = saleMastUpdateNo;

			return GVar.Db.GetDataTable(sql, true, false);
		}

		/// <summary>
		/// In the per-line mode every selected row targets exactly its own sale line, e.g. midx 40
		/// and seq 2 give the key "40:2".
		/// </summary>
		private void SetIssueTargetKeysDetail()
		{
			if (m_dtTable_Select == null || m_dtTable_Select.Rows.Count == 0)
				return;
			if (!m_dtTable_Select.Columns.Contains(ISSUE_TARGET_KEYS))
				m_dtTable_Select.Columns.Add(ISSUE_TARGET_KEYS, typeof(string));
			foreach (DataRow row in m_dtTable_Select.Rows)
				row[ISSUE_TARGET_KEYS] = row["midx"].ToString() + ":" + row["seq"].ToString();
		}

		/// <summary>
		/// The column is added before the detail-table check. When the detail table is empty, the
		/// rows keep a null key value, which yields no batches and so makes issuing fail for them.
		/// </summary>
		private void SetIssueTargetKeys(int issueMode, DataTable detailTable, int saleMastUpdateNo)
		{
			if (m_dtTable_Select == null || m_dtTable_Select.Rows.Count == 0)
				return;
			if (!m_dtTable_Select.Columns.Contains(ISSUE_TARGET_KEYS))
				m_dtTable_Select.Columns.Add(ISSUE_TARGET_KEYS, typeof(string));
			if (detailTable == null || detailTable.Rows.Count == 0)
				return;

			var detailsByGroup = new Dictionary<string, List<DataRow>>();
			string sMidx = saleMastUpdateNo.ToString();
			foreach (DataRow row in detailTable.Rows)
			{
				// When a single sale master is being updated, details from any other midx are
				// ignored.
				if (saleMastUpdateNo != -1 && row["midx"].ToString() != sMidx)
					continue;

				// Detail rows are grouped by the same key a selection row builds. isDetailRow
				// chooses the issue_ columns on detail rows and the plain columns on selection
				// rows, so that both sides yield the same key.
				string key = GetIssueGroupKey(row, issueMode, true);
				List<DataRow> rows;
				if (!detailsByGroup.TryGetValue(key, out rows))
				{
					rows = new List<DataRow>();
					detailsByGroup.Add(key, rows);
				}
				rows.Add(row);
			}

			foreach (DataRow selectRow in m_dtTable_Select.Rows)
			{
				HashSet<string> exceptRows = new HashSet<string>();
				// except_midx is a comma list of master ids whose lines this selection row must
				// not claim, e.g. "7,9" drops every line from midx 7 and 9.
				if (selectRow.Table.Columns.Contains("except_midx"))
					exceptRows = new HashSet<string>(selectRow["except_midx"].ToString().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));

				HashSet<string> targetKeys = new HashSet<string>();
				List<DataRow> matchedRows;
				if (detailsByGroup.TryGetValue(GetIssueGroupKey(selectRow, issueMode, false), out matchedRows))
				{
					foreach (DataRow detailRow in matchedRows)
					{
						if (!exceptRows.Contains(detailRow["midx"].ToString()))
							targetKeys.Add(detailRow["midx"].ToString() + ":" + detailRow["seq"].ToString());
					}
				}
				// Keys are de-duplicated by the set and stored as "midx:seq,midx:seq", which
				// GetIssueTargetBatches later parses back.
				selectRow[ISSUE_TARGET_KEYS] = string.Join(",", targetKeys.ToArray());
			}
		}

		/// <summary>
		/// Every mode groups by office, customer code and tax flag, plus gcode in project view.
		/// Mode 1 adds product name, spec and product code, and mode 2 adds the deal number.
		/// </summary>
		private string GetIssueGroupKey(DataRow row, int issueMode, bool isDetailRow)
		{
			StringBuilder key = new StringBuilder();
			AppendIssueGroupKeyPart(key, row["ocode"].ToString());
			AppendIssueGroupKeyPart(key, row["code"].ToString());
			AppendIssueGroupKeyPart(key, row["tax_yn"].ToString());
			if (m_bProjectView)
				AppendIssueGroupKeyPart(key, row["gcode"].ToString());

			if (issueMode == 1)
			{
				AppendIssueGroupKeyPart(key, row[isDetailRow ? "issue_pname" : "pname_real"].ToString());
				AppendIssueGroupKeyPart(key, row["pnorm"].ToString());
				AppendIssueGroupKeyPart(key, row[isDetailRow ? "issue_pcode" : "pcode"].ToString());
			}
			else if (issueMode == 2)
			{
				AppendIssueGroupKeyPart(key, row[isDetailRow ? "issue_dealnum" : "dealnum"].ToString());
			}

			return key.ToString();
		}

		/// <summary>
		/// Each part is prefixed with its length so adjacent parts cannot run together. "ab" then
		/// "c" gives "2:ab1:c", while "a" then "bc" gives "1:a2:bc".
		/// </summary>
		private void AppendIssueGroupKeyPart(StringBuilder key, string value)
		{
			key.Append(value.Length).Append(':').Append(value);
		}

		/// <summary>
		/// All batches run in one transaction and only touch lines whose taxno is still null. If
		/// the total affected count differs from the number of target keys, for instance because
		/// another issue already took a line, everything is rolled back and false is returned.
		/// </summary>
		private bool UpdateIssueTargets(DataRow row, int newCode)
		{
			int targetCount;
			List<IssueTargetBatch> batches = GetIssueTargetBatches(row, out targetCount);
			if (batches.Count == 0)
				return false;

			using (DbTransaction transaction = GVar.Db.BeginTransaction())
			{
				try
				{
					int affectedCount = 0;
					foreach (IssueTargetBatch batch in batches)
					{
						// data_updated is assigned its own value, so a column that updates itself
						// automatically on change keeps its stored value.
						string sql = "UPDATE sale_d SET taxno = " + newCode.ToString() + ", data_updated = data_updated";
						sql += " WHERE taxno IS NULL AND (" + batch.Where + ")";
						affectedCount += GVar.Db.ExecuteNonQuery(sql, transaction);
					}

					if (affectedCount != targetCount)
					{
						transaction.Rollback();
						return false;
					}

					transaction.Commit();
					return true;
				}
				catch
				{
					// Any exception from a batch also rolls back the whole transaction, so no line
					// is left half-assigned.
					transaction.Rollback();
					return false;
				}
			}
		}

		/// <summary>
		/// Read-only check with the same batches: true only when every target line still exists
		/// with a null taxno, and false if a count query returns anything but one row.
		/// </summary>
		private bool ValidateIssueTargets(DataRow row)
		{
			int targetCount;
			List<IssueTargetBatch> batches = GetIssueTargetBatches(row, out targetCount);
			if (batches.Count == 0)
				return false;

			int actualCount = 0;
			foreach (IssueTargetBatch batch in batches)
			{
				DataTable table = GVar.Db.GetDataTable("SELECT COUNT(*) AS target_count FROM sale_d WHERE taxno IS NULL AND (" + batch.Where + ")", true, false);
				if (table == null || table.Rows.Count != 1)
					return false;
				actualCount += GMod.ConvertToInt(table.Rows[0]["target_count"]);
			}

			return actualCount == targetCount;
		}

		/// <summary>
		/// Groups the "midx:seq" keys by master and writes batched WHERE clauses. "10:1,10:2,12:5"
		/// becomes "(midx = 10 AND seq IN (1,2)) OR (midx = 12 AND seq IN (5))" with targetCount 3.
		/// </summary>
		private List<IssueTargetBatch> GetIssueTargetBatches(DataRow row, out int targetCount)
		{
			targetCount = 0;
			List<IssueTargetBatch> batches = new List<IssueTargetBatch>();
			if (!row.Table.Columns.Contains(ISSUE_TARGET_KEYS))
				return batches;

			string[] tokens = row[ISSUE_TARGET_KEYS].ToString().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			if (tokens.Length == 0)
				return batches;

			var seqByMidx = new SortedDictionary<int, SortedSet<int>>();
			foreach (string token in tokens)
			{
				string[] parts = token.Split(':');
				int midx;
				int seq;
				if (parts.Length != 2 || !int.TryParse(parts[0], out midx) || !int.TryParse(parts[1], out seq))
					return new List<IssueTargetBatch>();
				if (!seqByMidx.ContainsKey(midx))
					seqByMidx.Add(midx, new SortedSet<int>());
				seqByMidx[midx].Add(seq);
			}

			StringBuilder where = new StringBuilder();
			int currentParameterCount = 0;
			// A batch holds at most 100 seq values and about 8000 characters. A master with 250
			// lines is split into conditions of 100, 100 and 50, each in its own batch.
			const int maxParameterCount = 100;
			const int maxWhereLength = 8000;
			foreach (KeyValuePair<int, SortedSet<int>> midxItem in seqByMidx)
			{
				int[] seqs = midxItem.Value.ToArray();
				for (int offset = 0; offset < seqs.Length; offset += maxParameterCount)
				{
					int count = Math.Min(maxParameterCount, seqs.Length - offset);
					string condition = "(midx = " + midxItem.Key.ToString() + " AND seq IN (" + string.Join(",", seqs.Skip(offset).Take(count)) + "))";
					// The extra 4 covers the " OR " joiner. A new batch is started only when the
					// current one already has content, so a single oversize condition still goes
					// out alone.
					if (where.Length > 0 && (currentParameterCount + count > maxParameterCount || where.Length + condition.Length + 4 > maxWhereLength))
					{
						batches.Add(new IssueTargetBatch { Where = where.ToString() });
						where.Clear();
						currentParameterCount = 0;
					}
					if (where.Length > 0)
						where.Append(" OR ");
					where.Append(condition);
					currentParameterCount += count;
				}
			}
			if (where.Length > 0)
				batches.Add(new IssueTargetBatch { Where = where.ToString() });
			// targetCount counts distinct pairs, because duplicate keys collapse in the sets. The
			// count therefore matches the rows the batches can update.
			targetCount = seqByMidx.Sum(x => x.Value.Count);
			return batches;
		}

		#region 발행 함수 (New)
		/// <summary>
		/// 세금계산서 발행 자료 Check, 점유추가
		/// 수정 2011.10.31 Voucher Mode 추가 
		/// Voucher Mode 추가 요건
		/// 1. 조건에 따른 확인 표시 처리
		/// 2. 확인에 따른 세금계산서 발행
		/// </summary>
		/// <returns></returns>
		private bool SalePrn_Check_New(DataRowView _rowv, int _iNewCode)
		{
			bool bResult = false;
			string sSql = string.Empty;
			string sSql_Where = string.Empty;

			#region 집계, 상품별, 거래번호집계
			// All five grid modes take the key-list path. They use the ISSUE_TARGET_KEYS prepared
			// earlier, and the data-changed message is sent only when the update succeeds.
			if (rdoGrid_Sum.IsChecked == true ||
				 rdoGrid_Product.IsChecked == true ||
				 rdoGrid_DealnumSum.IsChecked == true ||
				 rdoGrid_Detail.IsChecked == true ||
				 rdoGrid_Dealnum.IsChecked == true)
			{
				bResult = UpdateIssueTargets(_rowv.Row, _iNewCode);

				if (bResult)
				{
					SendDataChangedMsg();
				}

				return bResult;
			}
			#endregion

			// The shared filter takes only lines without a tax number. It is limited either to one
			// sale master or to the screen's date range, office, account state and extra
			// conditions.
			sSql_Where = "";
			sSql_Where = " where";

			sSql_Where += " b.taxno is null ";

			if (m_SaleMastUpdateNo != -1)
			{
				sSql_Where += " and a.midx = " + m_SaleMastUpdateNo.ToString();
			}
			else
			{
				sSql_Where += string.Format(" and a.dealdate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);

				if (cmbOffice.SelectedValue != null)
				{
					sSql_Where += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
				}

				if (cmbAcntType_Stand.SelectedIndex == 1)
				{
					sSql_Where += string.Format(" and a.acnt_stat = 2");
				}
				else if (cmbAcntType_Stand.SelectedIndex == 2)
				{
					sSql_Where += string.Format(" and a.acnt_stat = 0");
				}

				sSql_Where += m_sWhere + m_sWhere_cash;
			}

			#region 개인사업자 출력여부 세팅

			string sWhere2 = string.Empty;

			// Shop type filter: index 1 keeps lines with shop_type 0, index 2 keeps all others,
			// and any other index adds nothing.
			switch (cmbInputTypeShop.SelectedIndex)
			{
				case 1:
					sWhere2 = " AND b.shop_type = 0 ";
					break;
				case 2:
					sWhere2 = " AND b.shop_type <> 0 ";
					break;
			}

			#endregion

			#region Code

			if (rdoGrid_Sum.IsChecked == true)
			{
				sSql = "";
				sSql = " update sale_m as a ";
                sSql += " inner join sale_d as b on a.midx = b.midx ";
                sSql += m_sLeftJoin + m_sLeftJoin_cash;
				sSql += " SET ";
				sSql = sSql + " b.taxno = " + _iNewCode.ToString();
				sSql += " , b.data_updated = b.data_updated";
				sSql += sSql_Where;
				sSql = sSql + " and a.ccode = " + int.Parse(_rowv.Row["code"].ToString());

				// A tax flag of "0" that differs from tax_yn_real is filtered by vat = 0, and only
				// when the row's vat is zero. Every other case filters by the line's tax_type.
				if (_rowv.Row["tax_yn"].ToString() == "0")
				{
					if (_rowv.Row["tax_yn"].ToString() != _rowv.Row["tax_yn_real"].ToString()) // 영세 상품
					{
						if (double.Parse(_rowv.Row["vat"].ToString()) == 0)
							sSql += " and b.vat = 0";
					}
					else
						sSql = sSql + " and b.tax_type = " + int.Parse(_rowv.Row["tax_yn"].ToString());
				}
				else
					sSql = sSql + " and b.tax_type = " + int.Parse(_rowv.Row["tax_yn"].ToString());

				if (m_bProjectView)
					sSql = sSql + " and b.gcode = " + int.Parse(_rowv.Row["gcode"].ToString());

				if (m_SaleMastUpdateNo == -1)
				{
					if (cmb0Skip.SelectedIndex == 0)
					{
						sSql += string.Format(" and b.tot_amt <> 0");
					}

					sSql += sWhere2;
				}

				// Masters listed in except_midx are excluded from the update.
				if (_rowv.Row.Table.Columns.Contains("except_midx") && !string.IsNullOrEmpty(_rowv["except_midx"].ToString()))
					sSql = sSql + " AND a.midx NOT IN (" + _rowv["except_midx"].ToString() + ")";
			}

			#endregion

			#region 전표

			if (rdoGrid_Detail.IsChecked == true)
			{
				sSql = "";
				sSql = " update sale_m as a ";
				sSql += " inner join sale_d as b on a.midx = b.midx set ";
				sSql = sSql + " b.taxno = " + _iNewCode.ToString();
				sSql += " , b.data_updated = b.data_updated";
				sSql += " where";
				sSql = sSql + "     b.midx = " + int.Parse(_rowv.Row["midx"].ToString());
				sSql = sSql + " and b.seq = " + int.Parse(_rowv.Row["seq"].ToString());

				if(m_bProjectView)
					sSql = sSql + " and b.gcode = " + int.Parse(_rowv.Row["gcode"].ToString());

				if (m_SaleMastUpdateNo == -1)
				{
					if (cmb0Skip.SelectedIndex == 0)
					{
						sSql += string.Format(" and b.tot_amt <> 0");
					}

					sSql += sWhere2;
				}
			}

			#endregion

			#region pname

			if (rdoGrid_Product.IsChecked == true)
			{
				sSql = "";
				sSql = " update sale_m as a ";
                sSql += " inner join sale_d as b on a.midx = b.midx ";
                sSql += m_sLeftJoin + m_sLeftJoin_cash;
				sSql += " SET ";
				sSql = sSql + " b.taxno = " + _iNewCode.ToString();
				sSql += " , b.data_updated = b.data_updated";
				sSql += sSql_Where;
				sSql = sSql + " and a.ccode = " + int.Parse(_rowv.Row["code"].ToString());

				if (_rowv.Row["tax_yn"].ToString() == "0")
				{
					if (_rowv.Row["tax_yn"].ToString() != _rowv.Row["tax_yn_real"].ToString()) // 영세 상품
					{
						if (double.Parse(_rowv.Row["vat"].ToString()) == 0)
							sSql += " and b.vat = 0";
					}
					else
						sSql = sSql + " and b.tax_type = " + int.Parse(_rowv.Row["tax_yn"].ToString());
				}
				else
					sSql = sSql + " and b.tax_type = " + int.Parse(_rowv.Row["tax_yn"].ToString());

				sSql = sSql + " and b.pname = '" + _rowv.Row["pname_real"].ToString().Replace("'", "''") + "'";
				sSql = sSql + " and b.pnorm = '" + GVar.Db.AddSlashes(_rowv.Row["pnorm"].ToString()) + "'";
				sSql = sSql + " and b.pcode = " + _rowv.Row["pcode"].ToString();

				if (m_bProjectView)
					sSql = sSql + " and b.gcode = " + int.Parse(_rowv.Row["gcode"].ToString());

				if (m_SaleMastUpdateNo == -1)
				{
					if (cmb0Skip.SelectedIndex == 0)
					{
						sSql += string.Format(" and b.tot_amt <> 0");
					}

					sSql += sWhere2;
				}
			}

			#endregion

			#region 전표번호

			if (rdoGrid_Dealnum.IsChecked == true)
			{
				sSql = "";
				sSql = " update sale_m as a ";
                sSql += " inner join sale_d as b on a.midx = b.midx ";
                sSql += m_sLeftJoin + m_sLeftJoin_cash;
				sSql += " SET ";
				sSql = sSql + " b.taxno = " + _iNewCode.ToString();
				sSql += " , b.data_updated = b.data_updated";
				sSql += " where";
				sSql = sSql + "     b.midx = " + int.Parse(_rowv.Row["midx"].ToString());
				sSql = sSql + " and b.seq = " + int.Parse(_rowv.Row["seq"].ToString());

				if (m_bProjectView)
					sSql = sSql + " and b.gcode = " + int.Parse(_rowv.Row["gcode"].ToString());

				if (m_SaleMastUpdateNo == -1)
				{
					if (cmb0Skip.SelectedIndex == 0)
					{
						sSql += string.Format(" and b.tot_amt <> 0");
					}

					sSql += sWhere2;
				}
			}

			#endregion

			#region 전표번호 집계

			if (rdoGrid_DealnumSum.IsChecked == true)
			{
				sSql = "";
				sSql = " update sale_m as a ";
                sSql += " inner join sale_d as b on a.midx = b.midx  ";
                sSql += m_sLeftJoin + m_sLeftJoin_cash;
				sSql += " SET ";
				sSql = sSql + " b.taxno = " + _iNewCode.ToString();
				sSql += " , b.data_updated = b.data_updated";
				sSql += " where";
				sSql = sSql + "     b.midx = " + int.Parse(_rowv.Row["midx"].ToString());

				if (m_bProjectView)
					sSql = sSql + " and b.gcode = " + int.Parse(_rowv.Row["gcode"].ToString());

				if (m_SaleMastUpdateNo == -1)
				{
					if (cmb0Skip.SelectedIndex == 0)
					{
						sSql += string.Format(" and b.tot_amt <> 0");
					}

					sSql += sWhere2;
				}
			}

			#endregion

			// The update must touch at least one line. Zero affected rows is treated as failure,
			// and no data-changed message is sent.
			if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
			{
				return false;
			}

			bResult = true;

			SendDataChangedMsg();

			return bResult;
		}
		#endregion

		/// <summary>
		/// 세금계산서 발행 자료 Check, 점유추가
		/// 수정 2011.10.31 Voucher Mode 추가 
		/// Voucher Mode 추가 요건
		/// 1. 조건에 따른 확인 표시 처리
		/// 2. 확인에 따른 세금계산서 발행
		/// </summary>
		/// <returns></returns>
		private bool SalePrn_Check(int _iMidx, int _iSeq, int _iNewCode, bool _bDelLine)
		{
			bool bResult = false;
			string sSql = string.Empty;

			// Stamps one sale line with the new tax number by midx and seq, and returns false if
			// no line matched.
			sSql = " update sale_d set";
			sSql = sSql + " taxno = " + _iNewCode.ToString();
			sSql += " where ";
			sSql = sSql + " midx = " + _iMidx.ToString();
			sSql = sSql + " and seq = " + _iSeq.ToString();

			if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
			{
				return false;
			}

			bResult = true;

			SendDataChangedMsg();

			// When lines are to be removed, every row of m_dtTable with the same midx and seq is
			// deleted by its mkey after the update succeeds.
			for (int iLoop = 0; iLoop < m_dtTable.Rows.Count; iLoop++)
			{
				DataRow dr = m_dtTable.Rows[iLoop];

				if (dr["midx"].ToString() ==
					_iMidx.ToString() &&
					dr["seq"].ToString() ==
					_iSeq.ToString())
				{
					if (_bDelLine)
					{
						GVar.Db.DataRowDelete(m_dtTable, dr["mkey"]);
					}
				}
			}

			return bResult;
		}
		#endregion
	}
}
