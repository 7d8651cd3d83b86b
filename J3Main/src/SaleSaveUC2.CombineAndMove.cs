/*
 * Handles several actions on the lines of a sale or purchase slip: rack-cell lookup when the WMS
 * addon is on, combining several selected slips into one, pallet entry, automatic stock-transfer
 * or buy/sell prompts when stock runs short, and expiry-date entry. Combining runs in this order:
 * DetailsCombine validates the selection, checks dates and UDI limits, and asks for confirmation.
 * It then calls DeleteDetail2 for each slip other than the base slip. DataMoveDetail then
 * re-inserts copies of the lines under the base slip and repoints shop-linker and Godo5 link rows.
 * All of these paths share m_dtTableDet, m_dtTableMst, m_bizMode and the GVar.ConfigDB addon
 * flags.
 */
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;
using DevExpress.Xpf.Printing;
using FluentFTP;
using J3Main.DbObject;
using J3Main.ExpiryDate;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.ZipCode;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Runtime.Remoting.Contexts;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Net.Http.Headers;
using System.Net.Mail;

namespace J3Main
{
	public partial class SaleSaveUC2 : MdiChildCommon
	{
		#region 전표의 각 내용 탭에..

		/// <summary>
		/// Only with the WMS addon: opens the rack-cell finder seeded with the typed text and
		/// limited to the row's rack code. A picked cell writes its code to rccode and its name
		/// into the editor. Cancelling closes the editor, and when validation came from Enter the
		/// focus stays on the cell.
		/// </summary>
		private void GridColumn_RCname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
		{
			if (!GVar.ConfigDB.AddonWms)
				return;

			WmsRackCaseFindWindow.Params request = new WmsRackCaseFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
			// The row handle is converted to a list index because m_dtTableDet is indexed by
			// data-source position, which differs from the grid handle once the grid is sorted or
			// filtered.
			request.Rcode = (int)m_dtTableDet.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["rcode"];

			DataRow nRow = DbObject.TableBase.ShowFindWindow(new DbObject.WmsRackCaseTable.DataFind(), request, Window.GetWindow(this));

			if (nRow != null)
			{
				((DataRowView)e.Row).Row["rccode"] = nRow["code"];
				dataGrid1.View.ActiveEditor.EditValue = nRow["name"];
			}
			else
			{
				dataGrid1.View.HideEditor();
				if (dataGrid1.IsEnterKeyPressed == true) // 엔터키 입력시 셀유지
					dataGrid1.StayCurrentCell(e);
			}
		}
		#endregion

		#region 전표통합 (함수, 버튼)
		private void btnCombine_Click(object sender, RoutedEventArgs e)
		{
			DetailsCombine();
		}

		/// <summary>
		/// Returns false on any stop (bad selection, fewer than two slips, UDI rule, declined
		/// confirmation, failed move) and true only after the lines are moved and the screen is
		/// refreshed.
		/// </summary>
		private bool DetailsCombine()
		{
			string winTitle = Properties.Resources.Str08355; // "전표통합";

			if (!IsValidSelectedEdit(winTitle))
				return false;

			if (GVar.ConfigDB.AddonExpriation)
				ExpriationExemptionT();

			if (GVar.ConfigDB.AddonLotManage)
				LotCodeExemptionT();

			if (GVar.ConfigDB.AddonBelnenor)
				LotNumExemptionT();

			if (bAllalor2023)
				AllalorExemptionT();

			// 전표선택하기--------------------------------------------------------------------
			int[] fRows = GetMidxsSelectedRows();

			// A null result means no slip could be taken from the selection; both this and a
			// single slip show the same message, since combining needs at least two slips.
			if (fRows == null)
			{
				MessageBox.Show(Properties.Resources.Str08356, Properties.Resources.Str01055);
				return false;
			}

			if (fRows.Length <= 1)
			{
				MessageBox.Show(Properties.Resources.Str08356, Properties.Resources.Str01055);
				return false;
			}

			// 읽어들인 전표의 키들을 복사한다.
			DataTable mDt1 = CopyMasterRows(fRows);

			DataTable dtSelect1 = CopySelectedRows();

			// 선택된 항목(들)을 복사하고 기존 것은 삭제예약한다.
			int mastIndex;
			string regNum;

			//전표패침
			bool isDiff = false;
			string dealDate = string.Empty;
			string destDealNum = string.Empty;

			#region 전표패침하기위해
			// isDiff turns true at the first master row whose dealdate differs from the first one;
			// for dates D1, D1, D2 it becomes true on the third row and the loop stops.
			foreach (DataRow dr in mDt1.Rows)
			{
				// An empty dealDate means no reference date yet; a row with an empty dealdate
				// leaves it unset, so the next row becomes the reference.
				if (dealDate == "")
				{
					dealDate = dr["dealdate"].ToString();
				}
				else
				{
					if (dealDate != dr["dealdate"].ToString())
					{
						isDiff = true;
						break;
					}
				}
			}

			#region Udi체크
			// With the Renlevik addon, medical-device lines (non-empty udi) may not be combined
			// across different dates. No line may carry a dealdate earlier than the earliest
			// udi_stock date for its product and warehouse.
			foreach (DataRow dr in dtSelect1.Rows)
			{
				if (GVar.ConfigDB.AddonRenlevik)
				{
					string sql = string.Empty; //원거래 유디아이 기준일자 이전 기준 일자 입력 막기위함
					if (!dr["udi"].ToString().Equals(""))
					{
						if (isDiff)
						{
							MessageBox.Show("의료기기내역은 일자가 다른 전표끼리 통합할수 없습니다.");
							return false;
						}
					}

					// 원거래처의 최소 udi 입력 일자 이전으로 전표통합을 할수 없음.
					sql = string.Format("SELECT u.in_type, u.dealdate AS min_dealdate FROM udi_stock AS u WHERE u.pcode = {0} AND u.scode = {1} ORDER BY u.dealdate", GMod.ConvertToInt(dr["pcode"]), GMod.ConvertToInt(dr["scode"]));
					// The query sorts by dealdate ascending, so the row returned first holds the
					// earliest date. in_type codes 0, 1 and 2 become the label shown in the
					// message; any other code leaves the label blank.
					DataRow min_row = GVar.Db.GetDataRow(sql);
					if (min_row != null && !string.IsNullOrEmpty(min_row["min_dealdate"].ToString()))
					{
						DateTime min_date = Convert.ToDateTime(min_row["min_dealdate"]);
						if (Convert.ToDateTime(dr["dealdate"]) < min_date)
						{
							string in_type = string.Empty;
							if (min_row["in_type"].ToString() == "0") in_type = "기초재고";
							else if (min_row["in_type"].ToString() == "1") in_type = "매입";
							else if (min_row["in_type"].ToString() == "2") in_type = "재고이동";

							MessageBox.Show(string.Format("해당 내역은 최초 UDI 입력 시점({0}/{1}) 이전 일자로 전표통합을 할 수 없습니다.", min_date.ToString("yyyy-MM-dd"), in_type));
							return false;
						}
					}
				}
			}
			#endregion

			// The first selected detail row decides the base slip: its midx becomes mastIndex and
			// its dealnum is shown in the confirmation.
			DataRow dtRow = dtSelect1.Rows[0];

			mastIndex = (int)dtRow["midx"];
			regNum = dtRow["dealnum"].ToString();
			destDealNum = string.Empty;


			// The confirmation text differs when dates differ; both are formatted with the window
			// title and the number of selected grid items.
			if (isDiff == true)
			{
				destDealNum = string.Format(Properties.Resources.Str08360 + "\n\n" + Properties.Resources.Str08357 + regNum, winTitle, dataGrid1.SelectedItems.Count);
			}
			else
			{
				destDealNum = string.Format(Properties.Resources.Str04311 + "\n\n" + Properties.Resources.Str08357 + regNum, winTitle, dataGrid1.SelectedItems.Count);
			}

			if (MsgBox.ShowYesNo(destDealNum, winTitle) == MessageBoxResult.No)
				return false;

			#endregion

			#region 상위 전표의 키로 셋팅.

			// The base master row is read fresh from the database; it supplies the midx and
			// dealdate applied to moved lines and is passed to InsertRow as the parent.
			DataTable orgMst = new SaleMstTable(GVar.Db, m_bizMode).GetDataTable(mastIndex.ToString());
			DataRow dtRowMst = orgMst.Rows[0];

			//동일한 midx 를 가진 값들은 모두 복사해서 특정 midx밑에 몰아넣는다.
			TableBase dbDet = new SaleDetTable(GVar.Db, m_bizMode);

			// Runs before DataMoveDetail, so the line data must come from mDt1 and dtSelect1,
			// which were copied earlier. When DeleteDetail2 reports a positive count and the
			// master is not new, its data_updated is refreshed through UpdateMaster.
			for (int i = 0; i < fRows.Length; i++)
			{
				//기준 전표가 아니라면 삭제 체크 표시
				if (fRows[i] != mastIndex)
				{
					//전표내역 리스트에서도 해당 midx 를 제거해 주어야 db와 일치하게 유지된다.
					if (DeleteDetail2(fRows[i]) > 0)
					{
						DataRow nRow = m_dtTableMst.Rows.Find(fRows[i]);

						if (!IsNewMaster(nRow))
						{
							UpdateMaster("data_updated", nRow);
						}
					}
				}
			}

			if (!DataMoveDetail(mastIndex, dtRowMst, dbDet, mDt1, dtSelect1))
				return false;

			// Yes reloads the screen on the base slip, No keeps the current sheet; the balance is
			// refreshed either way.
			if (MsgBox.ShowYesNo(Properties.Resources.Str08358, Properties.Resources.Str08359, true) == MessageBoxResult.Yes)
			{
				RefreshDataTable(mastIndex, -1, -1);
			}
			else
			{
				RefreshSheetKeep(-1, false);
			}

			RefreshBalance();
			return true;
			#endregion

		}

		/// <summary>
		/// Wraps the text in single quotes, doubling backslashes and single quotes; null becomes
		/// ''. Example: it's becomes 'it''s' and a\b becomes 'a\\b'.
		/// </summary>
		private static string QuoteSqlText(string value)
		{
			return "'" + (value ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''") + "'";
		}

		/// <summary>
		/// Walks the selected lines, skips those already on the base slip, and builds a new detail
		/// row for each other line. Each new row is validated and inserted under _mastIndex, a
		/// change log is written against the original line, and shop-linker rows are moved with it.
		/// Returns false at the first line that fails validation or insertion.
		/// </summary>
		private bool DataMoveDetail(int _mastIndex, DataRow _dtRowMst, TableBase _dbDet, DataTable _dtMastTable, DataTable _dtDetTable)
		{
			DataTable dtTemp = null;
			string mallID = string.Empty;
			string shopLinkerID = string.Empty;
			string sql = string.Empty;

			// An empty row shape for the detail table; with Renlevik the UDI-related columns are
			// added so the copied values have a place on the new row.
			DataTable table = GVar.Db.GetEmptyDataTable(_dbDet.TableName);
			if (GVar.ConfigDB.AddonRenlevik)
			{
				table.Columns.Add("udi");
				table.Columns.Add("mdeqsuply");
				table.Columns.Add("ocode");
				table.Columns.Add("dealdate");
				table.Columns.Add("suplyflagcode");
				table.Columns.Add("suplytypecode");
				table.Columns.Add("bcnccode");
				table.Columns.Add("isdiffdvyfg");
				table.Columns.Add("dvyfgplacebcnccode");
				table.Columns.Add("indvdlzsuplyqty");
			}
			// Columns copied by name from each old line; in BUY mode cost_self is dropped from the
			// list.
			string[] colList = new string[] { "pcode", "pname", "pnorm", "qty", "price", "sup_amt", "vat", "dc", "tot_amt", "tax_type"
																		, "scode", "charge_code", "gcode", "box_qty", "bowl_qty", "pce_qty", "remarks", "savepoint", "taxno", "pricetype", "cost_self", "slip_type" };

			if (this.m_bizMode == BizMode.BUY)
				colList = colList.Where(x => x != "cost_self").ToArray();

			// dt holds one master row at a time; mRow is that row with the base slip's midx and
			// dealdate, and it is passed to WriteUpdatedLog.
			DataTable dt = _dtMastTable.Clone();

			DataRow mRow = null;
			ProgressDialog pdlg = new ProgressDialog();
			pdlg.Show(Owner, "전표통합 진행중...", _dtDetTable.Rows.Count);
			// The new seq is nSeq + seqIdx, and seqIdx goes up by one before each moved line. If
			// GetNextSeq returns 4, moved lines get 4, 5, 6 in order.
			int nSeq = GVar.Db.GetNextSeq(_dbDet.TableName, _dbDet.KeyField2, string.Format("{0} = {1}", _dbDet.KeyField, _mastIndex), -1);

			int seqIdx = -1;

			int midx = -1;

			for (int i = 0; i < _dtDetTable.Rows.Count; i++)
			{
				int zmidx = (int)_dtDetTable.Rows[i][_dbDet.KeyField];

				// Lines of the base slip stay where they are, but the progress dialog still
				// advances so its count matches all selected lines.
				if (zmidx == _mastIndex)
				{
					pdlg.Increase();
					continue;
				}

				// The master copy is rebuilt only when the slip changes from the previous line.
				if (midx != zmidx)
				{
					midx = zmidx;

					dt.Clear();
					// With several master rows the row is looked up with Rows.Find on zmidx, which
					// needs a primary key on the copied table; with a single master row that row
					// is used directly.
					if (_dtMastTable.Rows.Count > 1)
					{
						dt.ImportRow(_dtMastTable.Rows.Find(zmidx));
					}
					else
					{
						dt.ImportRow(_dtMastTable.Rows[0]);
					}

					mRow = dt.Rows[0];

					mRow["midx"] = _dtRowMst["midx"];
					mRow["dealdate"] = _dtRowMst["dealdate"];
				}

				seqIdx++;

				// 쇼핑몰 수기주문 연동정보저장------------start
				if (GVar.ConfigDB.AddonShopLinker)
				{
					dtTemp = null;
					mallID = string.Empty;
					shopLinkerID = string.Empty;

					// The link is looked up by the old midx and old seq; only exactly one matching
					// row sets the IDs, so zero or several matches leave them empty and no link is
					// moved.
					sql = "SELECT shoplinkerid, mallid from slinker_sale_d AS a WHERE a.midx = " + zmidx.ToString() + " AND a.seq = " + int.Parse(_dtDetTable.Rows[i]["seq"].ToString()).ToString();
					dtTemp = GVar.Db.GetDataTable(sql, true);

					if (dtTemp != null)
					{
						if (dtTemp.Rows.Count == 1)
						{
							mallID = dtTemp.Rows[0]["mallid"].ToString();
							shopLinkerID = dtTemp.Rows[0]["shoplinkerid"].ToString();
						}
					}
				}
				// 쇼핑몰 수기주문 연동정보저장------------end

				DataRow nRow = _dbDet.GetNewRow(table);

				// 복사는 컬럼명이 일치하는 것만 일단 대입했다.
				for (int j = 0; j < colList.Length; j++)
				{
					nRow[colList[j]] = _dtDetTable.Rows[i][colList[j]];
				}

				if (GVar.ConfigDB.AddonBoxPrice)
				{
					nRow["box_price"] = _dtDetTable.Rows[i]["box_price"];
				}

				if (GVar.ConfigDB.AddonRenlevik)
				{
					nRow["udi"] = _dtDetTable.Rows[i]["udi"];
					nRow["mdeqsuply"] = _dtDetTable.Rows[i]["mdeqsuply"];
					nRow["ocode"] = _dtDetTable.Rows[i]["ocode"];
					nRow["dealdate"] = _dtDetTable.Rows[i]["dealdate"];
					nRow["suplyflagcode"] = _dtDetTable.Rows[i]["suplyflagcode"];
					nRow["suplytypecode"] = _dtDetTable.Rows[i]["suplytypecode"];
					nRow["bcnccode"] = _dtDetTable.Rows[i]["bcnccode"].ToString();
					nRow["isdiffdvyfg"] = _dtDetTable.Rows[i]["isdiffdvyfg"];
					nRow["dvyfgplacebcnccode"] = _dtDetTable.Rows[i]["dvyfgplacebcnccode"];
					nRow["indvdlzsuplyqty"] = _dtDetTable.Rows[i]["indvdlzsuplyqty"];
				}

				if (GVar.ConfigDB.AddonSaleDelivery)
				{
					nRow["consignee_name"] = _dtDetTable.Rows[i]["consignee_name"];
					nRow["consignee_zipcode"] = _dtDetTable.Rows[i]["consignee_zipcode"];
					nRow["consignee_addr_m"] = _dtDetTable.Rows[i]["consignee_addr_m"];
					nRow["consignee_addr_d"] = _dtDetTable.Rows[i]["consignee_addr_d"];
					nRow["consignee_telno"] = _dtDetTable.Rows[i]["consignee_telno"];
					nRow["consignee_hpno"] = _dtDetTable.Rows[i]["consignee_hpno"];
					nRow["transport_msg"] = _dtDetTable.Rows[i]["transport_msg"];
					nRow["freight_term"] = _dtDetTable.Rows[i]["freight_term"];
					nRow["tracking_number"] = _dtDetTable.Rows[i]["tracking_number"];
				}

				// The line moves to the base slip with a new seq and input type BASIC_MOVE. The
				// original creation time is kept, and creator and updater become the current user.
				nRow["midx"] = _mastIndex;
				nRow["seq"] = seqIdx + nSeq;

				nRow["input_type"] = DataInputPath.BASIC_MOVE;

				nRow["data_created"] = _dtDetTable.Rows[i]["data_created"];

				nRow["data_creator"] = GVar.LoginUser.UserCode;
				nRow["data_updater"] = GVar.LoginUser.UserCode;


				// 2024-07-31 추가 2차 분류
				nRow["slip_type"] = _dtDetTable.Rows[i]["slip_type"];


				// Shows the table's own validation message if it has one, otherwise a generic
				// message.
				if (!_dbDet.IsValidInput(SaveMode.ADDNEW, nRow))
				{
					if (_dbDet.LastInvalidErrMessage != string.Empty)
					{
						MessageBox.Show(_dbDet.LastInvalidErrMessage);
					}
					else
					{
						MessageBox.Show(Properties.Resources.Str03985);
					}

					return false;
				}

				// 정식 업데이트
				if (!_dbDet.InsertRow(nRow, _dtRowMst, true, true))
				{
					return false;
				}

				// The new data_updated is written back to the source line before the log entry
				// records the old-to-new seq move.
				_dtDetTable.Rows[i]["data_updated"] = nRow["data_updated"];
				((SaleDetTable)_dbDet).WriteUpdatedLog(mRow, _dtDetTable.Rows[i], (int)nRow["seq"] /* 새로생성된 seq */, DataInputPath.BASIC_COMBINE);

				// 쇼핑몰에 전표가 합쳐지면 연동정보도 바꿈 ------------start
				if (GVar.ConfigDB.AddonShopLinker)
				{
					// The old link row (old midx and seq) is deleted first, and only then is it
					// inserted again under the new midx and seq.
					if (mallID != string.Empty && shopLinkerID != string.Empty)
					{
						sql = "DELETE FROM slinker_sale_d";
						sql += " WHERE";
						sql += " midx = " + zmidx.ToString();
						sql += " AND seq = " + int.Parse(_dtDetTable.Rows[i]["seq"].ToString()).ToString();
						GVar.Db.ExecuteNonQuerySilent(sql);

						sql = "INSERT INTO `slinker_sale_d` (`midx`, `seq`, `shoplinkerid`, `mallid`) VALUES (";
						sql += nRow["midx"];
						sql += " ," + nRow["seq"];
						sql += " ," + QuoteSqlText(shopLinkerID);
						sql += " ," + QuoteSqlText(mallID);
						sql += ")";
						GVar.Db.ExecuteNonQuerySilent(sql);
					}
				}
				// 쇼핑몰에 전표가 합쳐지면 연동정보도 바꿈 ------------end

				pdlg.Increase();
			}

			// 고도 전표통합시 연동준비
			if (GVar.ConfigDB.AddonGodo5)
			{
				// The Godo5 record is deleted and re-inserted under the base slip's midx. It is
				// rewritten only when its stored midx differs from the base slip and is positive.
				for (int i = 0; i < _dtMastTable.Rows.Count; i++)
				{
					// Only masters other than the base slip are considered; the base slip's own
					// Godo5 link stays as it is.
					int zmidx = GMod.ConvertToInt(_dtMastTable.Rows[i]["midx"]);

					if (zmidx == _mastIndex)
					{
						continue;
					}

					dtTemp = null;
					sql = string.Empty;

					// g5_kcode 로 연동이 되어 있었다면 이 midx로 sale_m의 midx와 매칭된 정보가 godo5_sale_m에 있음
					sql = "SELECT g5_kcode, midx, orderNo from godo5_sale_m AS a WHERE a.midx = " + zmidx.ToString();
					// As with the shop-linker lookup, only a single matching row fills in the
					// code, order number and linked midx.
					dtTemp = GVar.Db.GetDataTable(sql, true);

					string g5_kcode = string.Empty, g5_orderNo = string.Empty;
					int synched_midx = 0;

					if (dtTemp != null)
					{
						if (dtTemp.Rows.Count == 1)
						{
							// 고도 연동코드에 기록할 것들 기록
							g5_kcode = dtTemp.Rows[0]["g5_kcode"].ToString();
							g5_orderNo = dtTemp.Rows[0]["orderNo"].ToString();
							synched_midx = GMod.ConvertToInt(dtTemp.Rows[0]["midx"]);
						}
					}

					if (g5_kcode != string.Empty && g5_orderNo != string.Empty && synched_midx != _mastIndex && synched_midx > 0)
					{
						// 기존 value 를 제대로 없앰
						sql = "DELETE FROM godo5_sale_m";
						sql += " WHERE";
						sql += " g5_kcode = " + QuoteSqlText(g5_kcode);
						sql += " AND midx = " + zmidx.ToString();
						sql += " AND orderNo = " + QuoteSqlText(g5_orderNo);
						GVar.Db.ExecuteNonQuerySilent(sql);

						// 고도 연동코드는 같도록 연결된 전표는 현재 midx 처럼
						sql = "INSERT INTO `godo5_sale_m` (`g5_kcode`, `midx`, `orderNo`) VALUES (";
						sql += QuoteSqlText(g5_kcode);
						sql += " ," + _mastIndex.ToString();
						sql += " ," + QuoteSqlText(g5_orderNo);
						sql += ")";
						GVar.Db.ExecuteNonQuerySilent(sql);
					}
				}
			}

			pdlg.Close();


			MjWpfForms.FloatMsg.Show(Properties.Resources.Str04060, this);
			return true;
		}
		#endregion

		#region V_지출상세관리 버튼 클릭 시
		private void ButtonEditSettings_PalletButtonClick(object sender, RoutedEventArgs e)
		{
			// WPF의 전역 이벤트는 WindowsFormsHost 컨트롤에서 Validation에 오류가 발생한다.
			// BeginInvoke를 이용하여 무명함수로 처리하고 무명함수를 호출한다.
			this.Dispatcher.BeginInvoke(new Action(PalletButtonClick));
		}
		/// <summary>
		/// Reads the focused line and opens the pallet window for the current biz mode with that
		/// line's midx and seq; an OK result sets the pallet column to the edited label.
		/// </summary>
		private void PalletButtonClick()
		{
			int rowHandle = tableView1.FocusedRowHandle;
			DataRow nRow = (dataGrid1.GetRow(rowHandle) as DataRowView).Row;

			int nMidx = 0;
			int nSeq = 0;

			nSeq = int.Parse(nRow["seq"].ToString());

			// A seq of 0 or below marks an unsaved line, which has no saved line to attach pallets to.
			if (nSeq <= 0)
			{
				MessageBox.Show("상품을 먼저 입력하여 주십시오.", "확인");
				return;
			}

			nMidx = int.Parse(nRow["midx"].ToString());

			PalletInoutWindow dlg = new PalletInoutWindow(m_bizMode, nMidx, nSeq)
			{
				Owner = this.Owner
			};

			var result = dlg.ShowDialog();

			if (result == true)
			{
				nRow["pallet"] = "수정";
			}
		}
		/// <summary>
		/// Reads every midx/seq pair with pallet records (pallet_out for sales, pallet_in
		/// otherwise) and labels the first matching detail line as edited.
		/// </summary>
		private void RefreshSheetPallet()
		{
			string sql = string.Empty;

			// 팔레트 처리가 있으면 팔레투 수정으로 글씨 변경
			if (m_bizMode == BizMode.SALE)
			{
				sql = "SELECT a.midx, a.seq";
				sql += " FROM pallet_out AS a";
				sql += " GROUP BY a.midx, a.seq";
			}
			else
			{
				sql = "SELECT a.midx, a.seq";
				sql += " FROM pallet_in AS a";
				sql += " GROUP BY a.midx, a.seq";
			}

			DataTable dt = GVar.Db.GetDataTable(sql);

			if (dt == null)
			{
				return;
			}

			foreach (DataRow dR in dt.Rows)
			{
				// Values are parsed to int before being put into the Select filter, so only
				// numbers end up in the expression.
				DataRow[] dr = m_dtTableDet.Select(" midx = " + int.Parse(dR["midx"].ToString()).ToString() + " AND seq = " + int.Parse(dR["seq"].ToString()).ToString());

				if (dr.Length > 0)
				{
					dr[0]["pallet"] = "수정";
				}
			}
			// Accepting the changes keeps the label from counting as an unsaved edit of the detail
			// table.
			m_dtTableDet.AcceptChanges();

			dt.Dispose();
		}

		#endregion
		/// <summary>
		/// Only positive quantities are checked; when GetStockYn_Brameza returns false, its out
		/// value qty_Diff is passed to Marsh_StockPeference.
		/// </summary>
		private void Marsh_StockSpecialF(DataRow _nRow)
		{
			//주문확정에서는 무시하시오

			int pcode = (int)_nRow["pcode"];      // 품목코드
			int ocode = (int)_nRow["ocode"];      // 사업장코드
			int scode = (int)_nRow["scode"];      // 창고코드
			double qty = (double)_nRow["qty"];      // 수량

			double qty_Diff = 0;

			if (qty > 0)
			{
				// 재고여부 판단
				if (StockCurrentTable.GetStockYn_Brameza(pcode, ocode, scode, out qty_Diff, qty) == false)
				{
					//여기에 해당 처리부분 돌림.
					Marsh_StockPeference(_nRow, qty_Diff);
				}
			}
		}

		/// <summary>
		///  자동 매입매출 처리.
		/// </summary>
		/// <param name="_nRow"></param>
		/// <param name="_dQty_Diff"></param>
		private void Marsh_StockPeference(DataRow _nRow, double _dQty_Diff)
		{
			// With other stock available, opens the transfer/sale window unless
			// Office_x_StorehouseYn returns false for the office and warehouse, in which case it
			// returns at once. Without other stock, opens the buy window for the shortfall.
			int midx = (int)_nRow["midx"];          // 전표arr[0]
			int seq = (int)_nRow["seq"];            // 순번arr[1]
			int ccode = (int)_nRow["ccode"];        // 거래처코드
			int ocode = (int)_nRow["ocode"];        // 사업장코드
			int scode = (int)_nRow["scode"];        // 창고코드
			int pCode = (int)_nRow["pcode"];        // 품목코드

			int rCode = 0;
			int rcCode = 0;

			// Rack and rack-cell codes are read only with WMS; otherwise 0 is passed to the
			// window.
			if (GVar.ConfigDB.AddonWms)
			{
				rCode = (int)_nRow["rcode"];			// 랙코드
				rcCode = (int)_nRow["rccode"];			// 적랙셀코드
			}

			double qty = (double)_nRow["qty"];      // 수량

			bool nche = false;  //매입매출 안되는거
			bool nnch = false;  //매입매출 되는거
			bool aftMaster = false;             // m_bSaleMoveAfterMstDel 용

			// Reset before any branch so a stale success from a previous call never survives an
			// early return.
			m_bSaleIntactlySucc = false;

			//다른 사업장, 창고재고가 존재하고 있는가?
			if (StockCurrentTable.StockPeferenceYn(pCode, ocode, scode))
			{
				// [재고보유] 전표창고 사업장 같은 끼리는 다른 재고 check않하여도 됀다는 이야기..
				// 공통설정-----20130503-----재고보유사업장
				if (StockCurrentTable.Office_x_StorehouseYn(ocode, scode) == false)
				{
					// 출고 사업장 또는 창고가 재고보유사업장 설정이 되어있으면
					// 자동재고이동 기능을 사용하지 않는다.
					return;
				}

				var dlg = new MarsaInvnPeferenceWindow(
					pCode.ToString(),
					ocode.ToString(),
					scode.ToString(),
					rCode.ToString(),
					rcCode.ToString(),
					ccode.ToString(),
					_dQty_Diff,
					midx,
					seq,
					qty, true)
				{
					Owner = this.Owner
				};

				// The window's flags are read whatever the dialog result is, and
				// m_bSaleIntactlySucc is copied back for the caller.
				var dlgRetVal = dlg.ShowDialog();

				nche = dlg.m_bNoInvnYn;
				nnch = dlg.m_bSaleMoveSucc; //전표삭제안됐을경우는 ? m_bSaleMoveAfterMstDel
				aftMaster = dlg.m_bSaleMoveAfterMstDel;
				m_bSaleIntactlySucc = dlg.m_bSaleIntactlySucc;

				if (dlgRetVal == true)
				{
					// 정상저장했을때는 행삭제 안함 자동으로 삭제된다.
					if (nnch)
					{
						// 전표자체가 삭제된 경우는.. 새전표두 따로 함수 태워줌~
						if (aftMaster)
						{
							// A missing setting defaults to "True", which keeps the screen; any
							// other value clears it and moves focus to the customer box.
							if (m_cfgForm.GetValue("새전표거래처유지2", "True") != "True")
							{
								ClearScreen(false);
								fbCustomer.Focus();
							}
						}
						else
						{
							// When the slip itself stays, only this line is removed from
							// m_dtTableDet, matched by seq.
							GVar.Db.DataRowDelete(m_dtTableDet, seq);
						}
					}
				}
				else
				{
					if (nche)
					{
						MessageBox.Show("재고이동 및 타사업장 매입/매출 기능 사용시 필요한 재고가 없습니다.", "확인");
					}
				}

			}
			else
			{
				MarsaInvnBuyWindow dlg = new MarsaInvnBuyWindow(
						pCode.ToString(),
						ocode.ToString(),
						scode.ToString(),
						ccode.ToString(),
						_dQty_Diff,
						1
						)
				{
					Owner = this.Owner
				};
				dlg.ShowDialog();
			}
		}


		// 버튼 클릭 시 유효기간 입력창 띄움
		private void btnExpriyDate_Click(object sender, RoutedEventArgs e)
		{
			// Works only with exactly one selected line that has a positive product code and a
			// positive seq; lines with seq 0 or below are rejected.
			if (dataGrid1.SelectedItems.Count == 1)
			{
				// Row 가 없으면 실행 안되게 막음
				if (GetRowProductCode(tableView1.FocusedRowHandle) <= 0)
				{
					return;
				}

				foreach (DataRowView nView in dataGrid1.SelectedItems)
				{
					//마지막 줄은 선택 하지 않게 한다.
					if (GMod.ConvertToInt(nView["seq"].ToString()) > 0)
					{
						InsertExpiryDateWindow dlg = new InsertExpiryDateWindow();

						dlg.pcode = GMod.ConvertToInt(nView["pcode"].ToString());
						dlg.pnorm = nView["pnorm"].ToString();
						dlg.qty = (double)nView["qty"];
						dlg.pname = nView["pname"].ToString();
						// The office code comes from the logged-in user rather than from the line,
						// while the warehouse comes from the line.
						dlg.ocode = GVar.LoginUser.OfficeCode;
						dlg.scode = GMod.ConvertToInt(nView["scode"].ToString());
						dlg.ccode = fbCustomer.Code;
						dlg.dest_midx = GMod.ConvertToInt(nView["midx"].ToString());
						dlg.dest_seq = GMod.ConvertToInt(nView["seq"].ToString());

						if (m_bizMode == BizMode.BUY)
						{
							dlg.type = 1;  // 구입
						}
						else
						{
							dlg.type = 2;  // 판매
						}

						dlg.ShowDialog();
					}
					else
					{
						MjLib.MsgBox.ShowError("맨마지막 줄은 입력하실 수 없습니다.s", "");
					}
				}
			}
			else
			{
				if (dataGrid1.SelectedItems.Count == 0)
				{
					MjLib.MsgBox.ShowError("선택된 상품이 없습니다.", "");
				}
				else
				{
					MjLib.MsgBox.ShowError("한가지 상품만 선택해주시기 바랍니다.", "");
				}
			}
		}
	}
}
