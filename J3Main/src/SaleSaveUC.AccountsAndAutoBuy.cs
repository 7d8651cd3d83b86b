/*
 * Lets the sale entry screen post the loaded sale to the accounting book or withdraw it, copy
 * chosen sale lines into a new purchase through SaleToBuyDialog, and print factory referral
 * reports. The handlers share the master row m_dtRowMst, the detail table m_dtTableDet and the
 * selection in dataGrid1. Export and printing use the same selection rule: with nothing picked, or
 * with only the trailing entry row picked, every row is selected, and the entry row is then
 * dropped. Successful changes are announced to the sale manage panel (WM) and, for accounting, to
 * AcntBookManageUC so that open views reload.
 */
namespace J3Main {
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.Net.Http;
	using System.Runtime.InteropServices;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using System.Windows.Interop;
	using System.Windows.Media;

	using DevExpress.Data;
	using DevExpress.Xpf.Grid;
	using DevExpress.Xpf.Printing;
	using DevExpress.XtraReports.UI;

	using MjLib;
	using MjWpfControls;
	using MjWpfForms;

	using WM = J3Main.SaleManageUC;
	using J3Main.BaseClasses.Report;

	/// <summary>
	/// SaleSaveUC.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class SaleSaveUC : MdiChildCommon {

		/// <summary>
		/// 회계 전송 상태 표시를 미전송 상태로 초기화한다.
		/// </summary>
		private void ClearAcntState() {
			// Without the accounting licence the label and buttons are left exactly as they are.
			if (!GVar.License.IsAcntDbLicensed) {
				return;     // 회계 연동 기능을 사용해야만 처리하도록.
			}

			// Shows the unsent state: a red label, the send button shown and the delete button
			// hidden.
			lblAcntStat.Content = Properties.Resources.Str00101;
			lblAcntStat.Foreground = Brushes.Red;
			btnAcntAdd.Visibility = Visibility.Visible;
			btnAcntDel.Visibility = Visibility.Collapsed;
		}


		private void btnAcntAdd_Click(object sender, RoutedEventArgs e) {
			// MasterIndex -1 or a missing master row means no saved sale is loaded, so there is
			// nothing to post.
			if (MasterIndex == -1 || m_dtRowMst == null) {
				MsgBox.ShowInformation(Properties.Resources.Str04307);
				return;
			}

			// 쓰기 잠금 상태 또는 마감 상태이면 편집불가.
			if (!CheckEditable(2, false, false)) {
				return;
			}

			if (MsgBox.ShowYesNo(Properties.Resources.Str04306, Properties.Resources.Str00100, false) == MessageBoxResult.No) { // 회계서에 전송하시겠습니까?
				return;
			}

			// The sequence returned by CreateAccountbook goes into accountbook_code, and acnt_stat
			// becomes 2. AcceptChanges then marks these columns unchanged, so a later save does
			// not treat them as pending edits.
			int acntSeq = m_dbMst.CreateAccountbook(MasterIndex);
			DbObject.TableBase.ChangedAssign(m_dtRowMst, "acnt_stat", 2);
			DbObject.TableBase.ChangedAssign(m_dtRowMst, "accountbook_code", acntSeq);
			DbObject.TableBase.ChangedAssign(m_dtRowMst, "data_updater", GVar.LoginUser.UserCode);
			DbObject.TableBase.ChangedAssign(m_dtRowMst, "data_updater_name", GVar.LoginUser.UserName);
			DbObject.TableBase.ChangedAssign(m_dtRowMst, "data_updated", DateTime.Now);
			m_dtRowMst.AcceptChanges();

			FloatMsg.Show(Properties.Resources.Str04203/* 회계서에 전송했습니다 */, this, false, 1000);
			// The label is refreshed before the broadcasts, so this screen shows the posted state
			// before other panels reload.
			RefreshAcntState();
			WM.SendDataChangedMsg(m_bizMode, 1);
			AcntBookManageUC.SendDataChangedMsg(1);
		}


		private void btnAcntDel_Click(object sender, RoutedEventArgs e) {
			// The same guard as for posting: a saved sale must be loaded.
			if (MasterIndex == -1 || m_dtRowMst == null) {
				MsgBox.ShowInformation(Properties.Resources.Str04316);
				return;
			}

			// 쓰기 잠금 상태 또는 마감 상태이면 편집불가.
			if (!CheckEditable(2, false, false)) {
				return;
			}

			if (MsgBox.ShowYesNo(Properties.Resources.Str04315, Properties.Resources.Str00099, false) == MessageBoxResult.No) { // 회계서에서 전표를 삭제하시겠습니까?
				return;
			}

			// When acnt_stat is 1 the delete is refused with a message, and DeleteAccountbook is
			// not called.
			if (Convert.ToSByte(m_dtRowMst["acnt_stat"]) == 1) {
				MsgBox.ShowInformation(Properties.Resources.Str03685, Properties.Resources.Str00099);
				return;
			}

			// If the delete fails, the local row keeps its posted values.
			if (!m_dbMst.DeleteAccountbook(MasterIndex, m_dtRowMst, true)) {
				return;
			}

			// Mirrors the posting step: status 0 and a null accountbook_code, accepted locally so
			// no pending change remains.
			DbObject.TableBase.ChangedAssign(m_dtRowMst, "acnt_stat", 0);
			DbObject.TableBase.ChangedAssign(m_dtRowMst, "accountbook_code", DBNull.Value);
			DbObject.TableBase.ChangedAssign(m_dtRowMst, "data_updater", GVar.LoginUser.UserCode);
			DbObject.TableBase.ChangedAssign(m_dtRowMst, "data_updater_name", GVar.LoginUser.UserName);
			DbObject.TableBase.ChangedAssign(m_dtRowMst, "data_updated", DateTime.Now);
			m_dtRowMst.AcceptChanges();

			FloatMsg.Show(Properties.Resources.Str04204/* 회계서에서 전표를 삭제했습니다 */, this, false, 1000);
			ClearAcntState();
			WM.SendDataChangedMsg(m_bizMode, 1);
			AcntBookManageUC.SendDataChangedMsg(1);
		}


		/// <summary>
		/// Opens the product search for sPcode and fills the grid's last row, which is the blank
		/// entry row. The found row's qty is set to dQty before InputProduct so the line gets that
		/// quantity. A dPrice of -1 keeps the price InputProduct set, and any other value
		/// overwrites the price cell. With bAutoBuy, the purchase export runs afterwards without
		/// asking first, even when the search was cancelled.
		/// </summary>
		public void InuptProduct_Popup(int sPcode, double dQty, bool bAutoBuy = false, double dPrice = -1) {
			DataRow row = m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1];
			// Moving focus to the last row makes FocusedRowHandle in the SetCellValue calls below
			// point at the row just filled.
			tableView1.MoveLastRow();
			// 상품조회 팝업을 호출한다.
			if (this.GetProductFindWindowResult(row, sPcode) == true) {
				m_prodFindedTable.Rows[0]["qty"] = dQty;    // 기본 수량 할당.
				this.InputProduct(m_dtTableDet.Rows.Count - 1, m_prodFindedTable.Rows[0], false);

				// 포커스 이동 로직에 의하여, Focused 이벤트 핸들러에서 포커스를 그리드로 다시 돌림.
				m_bForceCellValueChanged = true;

				// 품명을 세팅한다.
				dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_pname, m_prodFindedTable.Rows[0]["name"]);

				// 재 지정된 단가 설정 : 매입을 발주서에서 가져올 때 단가를 발주서 값으로 동일하게 한다.
				if (dPrice != -1) {
					dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_price, dPrice);
				}
			}
			// 자동 매입처리
			if (bAutoBuy && ExportToBuy(true) == true) {
				// 매출관리 화면을 갱신한다.
				this.RefreshDataTable(int.Parse(txtMidx.Text.ToString()), -1);
				// After reloading the sale, focus goes back to the grid for further entry.
				dataGrid1.Focus();

				string tagNameI = string.Format("{0}_{1}", "SaleManageUC", BizMode.SALE.ToString());
				// The sale-mode manage panel is found by its tag, for example "SaleManageUC_SALE".
				// If it is not open, nothing else is done.
				SaleManageUC uc = ((MainWindow)App.Current.MainWindow).GetPanelByTagName(tagNameI, false) as SaleManageUC;
				if (uc == null) {
					return;
				}
				// Only a state of 0 is raised to 2, so a refresh state that is already set is not
				// overwritten.
				if (uc.NeedRefreshState == 0) {
					uc.NeedRefreshState = 2;  // 매출 저장 후, 매출 관리 탭 화면 갱신 필요.
				}
			}
		}


		// 매출 품목 데이터를 매입처리한다.
		private void btnAutoBuy_Click(object sender, RoutedEventArgs e) {
			// The same follow-up as the auto-buy path in InuptProduct_Popup, but
			// ExportToBuy(false) asks for confirmation first.
			if (ExportToBuy(false) == true) {
				// 매출관리 화면을 갱신한다.
				this.RefreshDataTable(int.Parse(txtMidx.Text.ToString()), -1);
				dataGrid1.Focus();

				string tagNameI = string.Format("{0}_{1}", "SaleManageUC", BizMode.SALE.ToString());
				SaleManageUC uc = ((MainWindow)App.Current.MainWindow).GetPanelByTagName(tagNameI, false) as SaleManageUC;
				if (uc == null) {
					return;
				}
				if (uc.NeedRefreshState == 0) {
					uc.NeedRefreshState = 2;  // 매출 저장 후, 매출 관리 탭 화면 갱신 필요.
				}
			}
		}


		// 매출 품목 데이터를 매입처리한다.
		private bool ExportToBuy(bool bOK = false) {
			// Blank rows are removed first so that they are neither counted nor exported.
			this.m_dbDet.DeleteAllEmptyRows(this.m_dtTableDet);   // 빈 row 를 모두 삭제한다.

			// The last list row is treated as the grid's entry row, so a table with one row or
			// fewer counts as having no sale lines.
			if (this.MasterIndex == -1 || this.m_dtTableDet.Rows.Count <= 1) {
				MsgBox.ShowInformation(Properties.Resources.Str04228/* 선택된 매출 내역이 없습니다 */);
				return false;
			}

			bool selAll = false;
			// Grid handle of the last list row, the new-entry row, which is never exported.
			int handleNewEmptyRow = this.dataGrid1.GetRowHandleByListIndex(this.m_dtTableDet.Rows.Count - 1);
			// Example: three data rows plus the entry row and nothing selected leads to SelectAll
			// and then removal of the entry row, so three items are exported. A selection of only
			// the entry row is handled the same way.
			if (dataGrid1.SelectedItems.Count == 0) {
				dataGrid1.SelectAll();
				selAll = true;  // SelectAll 된 것이므로 셀 값 변경 시 row 추가
			}
			else if (dataGrid1.SelectedItems.Count == 1 && dataGrid1.GetSelectedRowHandles()[0] == handleNewEmptyRow) {
				dataGrid1.SelectAll();
				selAll = true;  // SelectAll 된 것이므로 셀 값 변경 시 row 추가
			}
			dataGrid1.UnselectItem(handleNewEmptyRow);

			// bOK true, as used by auto-buy, skips the confirmation. On No, the selection is
			// cleared only if this method made it, so a user's own selection survives.
			if (bOK == false) {
				if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04226, dataGrid1.SelectedItems.Count), Properties.Resources.Str00059, false) == MessageBoxResult.No) {
					if (selAll) {
						dataGrid1.UnselectAll();
					}
					return false;
				}
			}
			// Purchase header for a new document: office from the sale master, deal date set to
			// the current time, and the master timestamps carried over.
			SaleToBuyDialog.BuyMaster bmst = new SaleToBuyDialog.BuyMaster();
			bmst.CreateMode = SaleToBuyDialog.CreateModes.NEW_MODE;
			bmst.OfficeCode = (int)this.m_dtRowMst["ocode"];
			bmst.DealDate = System.DateTime.Now;    // 날자는 현재 로그인한 시각으로 사용하도록 한다.
			bmst.data_created = this.m_dtRowMst["data_created"];
			bmst.data_updated = this.m_dtRowMst["data_updated"];

			// The array is sized to the selection count. i starts at -1 and is incremented before
			// use, so the first line fills bdet[0].
			SaleToBuyDialog.BuyItem[] bdet = new SaleToBuyDialog.BuyItem[dataGrid1.SelectedItems.Count];
			int i = -1;
			foreach (DataRowView row in dataGrid1.SelectedItems) {
				// If any selected line already has a sale_buy_sd record for its midx and seq, the
				// whole export stops before the dialog opens, and the selection stays as it is.
				int nCount = GVar.Db.GetRowCount("sale_buy_sd", string.Format("midx = {0} AND seq = {1}", row["midx"], row["seq"]), false);
				if (nCount > 0) {
					System.Windows.MessageBox.Show(Properties.Resources.Str06705 + "\n" + Properties.Resources.Str06708, Properties.Resources.Str01055);
					return false;
				}
				++i;
				bdet[i] = new SaleToBuyDialog.BuyItem();
				bdet[i].ProductCode = (int)row["pcode"];
				bdet[i].ProductName = row["pname"].ToString();
				bdet[i].ProductNorm = row["pnorm"].ToString();
				// These direct unboxing casts require each column to hold a non-null value of
				// exactly that type.
				bdet[i].Quantity = (double)row["qty"];
				bdet[i].BoxQty = (double)row["box_qty"];
				bdet[i].BowlQty = (double)row["bowl_qty"];
				bdet[i].PieceQty = (double)row["pce_qty"];
				bdet[i].TaxType = (TaxType)Convert.ToSByte(row["tax_type"]);
				bdet[i].Remarks = row["remarks"].ToString();
				bdet[i].ChargeCode = (int)row["charge_code"];
				bdet[i].scode = (int)row["scode"];
				bdet[i].midx = (int)row["midx"];
				bdet[i].seq = (int)row["seq"];
				bdet[i].data_created = row["data_created"];
				bdet[i].data_updated = row["data_updated"];
			}

			// 다이얼로그로 보여지고, 저장 버튼을 누르면 저장이 되고 결과를 true 로 전달한다.
			bool? ret = new SaleToBuyDialog(bmst, bdet, bOK) {
				Owner = this.Owner,     // 출하 등록 화면의 Owner를 적용
				IsOk = bOK,
			}.ShowDialog();
			// Only an explicit true from the dialog counts. A false or null result means nothing
			// is reported as exported.
			if (ret != true) {
				return false;
			}

			// The count reported is the number of grid items still selected.
			MsgBox.ShowInformation(string.Format(Properties.Resources.Str04229, dataGrid1.SelectedItems.Count));
			return true;
		}

		/// <summary>
		/// Loads the office row used in the report headers into m_dtRowOffice. With AddonMarsaYn it
		/// uses the office chosen in cmbOffice, otherwise the logged-in user's office. It returns
		/// false after a query exception or when no row is found.
		/// </summary>
		private bool SetOfficeInfo() {
			string strQuery = string.Empty;
			if (GVar.ConfigDB.AddonMarsaYn) {
				// The cast requires cmbOffice.SelectedValue to hold a boxed int.
				strQuery = " SELECT * FROM offices WHERE code = " + ((int)cmbOffice.SelectedValue).ToString();
			}
			else {
				strQuery = " SELECT * FROM offices WHERE code = " + GVar.LoginUser.OfficeCode.ToString();
			}
			try {
				this.m_dtRowOffice = GVar.Db.GetDataRow(strQuery);
			}
			catch (Exception ex) {
				GMod.ExceptionCommon(ex, true);
				return false;
			}
			if (this.m_dtRowOffice == null) {
				MsgBox.ShowError(Properties.Resources.Str04092, "");
				return false;
			}

			return true;
		}

		// 공장의뢰서 출력
		private void btnFactoryReferral_Click(object sender, RoutedEventArgs e) {
			// Selected lines are prepared with the same cleanup and selection rule as the purchase
			// export.
			this.m_dbDet.DeleteAllEmptyRows(this.m_dtTableDet);   // 빈 row 를 모두 삭제한다.

			if (this.MasterIndex == -1 || this.m_dtTableDet.Rows.Count <= 1) {
				MsgBox.ShowInformation(Properties.Resources.Str04230/* 선택된 매출 내역이 없습니다 */);
				return;
			}

			bool selAll = false;
			int handleNewEmptyRow = this.dataGrid1.GetRowHandleByListIndex(this.m_dtTableDet.Rows.Count - 1);
			if (dataGrid1.SelectedItems.Count == 0) {
				dataGrid1.SelectAll();
				selAll = true;  // SelectAll 된 것이므로 셀 값 변경 시 row 추가
			}
			else if (dataGrid1.SelectedItems.Count == 1 && dataGrid1.GetSelectedRowHandles()[0] == handleNewEmptyRow) {
				dataGrid1.SelectAll();
				selAll = true;  // SelectAll 된 것이므로 셀 값 변경 시 row 추가
			}
			dataGrid1.UnselectItem(handleNewEmptyRow);

			// Selected rows are copied into a clone and sorted by referral number, so equal
			// numbers sit next to each other.
			DataTable dtSortTable = this.m_dtTableDet.Clone();
			foreach (DataRowView row in dataGrid1.SelectedItems) {
				dtSortTable.Rows.Add(row.Row.ItemArray);
			}

			DataView view = dtSortTable.DefaultView;
			view.Sort = "factoryreferralno ASC";
			dtSortTable = view.ToTable();

			string strReferralNos = string.Empty;
			string pReferralNo = string.Empty;
			List<string> referralNo = new List<string>();
			// Only neighbouring rows are compared, which is enough after sorting. Example:
			// selected numbers 0, 5, 5, 7 give the list 5, 7, and 0 is skipped because only values
			// above 0 count.
			foreach (DataRow row in dtSortTable.Rows) {
				if (GMod.ConvertToInt(row["factoryreferralno"]) > 0) {
					if (row["factoryreferralno"].ToString() != pReferralNo) {
						referralNo.Add(row["factoryreferralno"].ToString());
						pReferralNo = row["factoryreferralno"].ToString();
					}
				}
			}

			// Joins the numbers into a comma list, for example "5,7", for the SQL IN clause below.
			if (referralNo != null && referralNo.Count > 0) {
				for (int i = 0; i < referralNo.Count; i++) {
					if (strReferralNos != "") {
						strReferralNos += ",";
					}
					strReferralNos += referralNo[i];
				}
			}

			string sDialog = Properties.Resources.Str04232;
			string tDialog = Properties.Resources.Str00061;
			// When any selected line already has a referral number, the reprint branch runs, and
			// it uses a different question and title.
			if (strReferralNos != string.Empty) {
				sDialog = Properties.Resources.Str06706 + "\n\n" + Properties.Resources.Str06709 + "\n\n" + Properties.Resources.Str06707;
				tDialog = Properties.Resources.Str04231;
			}
			if (MsgBox.ShowYesNo(sDialog, tDialog, false) == MessageBoxResult.No) {
				if (selAll) {
					dataGrid1.UnselectAll();
				}
				return;
			}

			// 출하지시서에 기재할 본사 정보를 가져온다.
			if (!this.SetOfficeInfo()) {
				return;
			}

			// The option window is not shown here. Only its seal settings are read, and it is
			// closed at the end of both branches.
			ReceiptOptionWindow optWin = new ReceiptOptionWindow(-1, false);

			Dictionary<string, object> opt = new Dictionary<string, object>();
			// The seal path comes from the office seal when SealKind is 0, otherwise from the
			// personal seal. The size is passed only when a seal is printed, and an empty path is
			// passed when no seal is printed.
			if (optWin.IsPrintSeal == true) {
				// 현재 조직의 도장인지 선택하였는 경우에는 ofc_base의 도장 이미지를 사용
				if (optWin.SealKind == 0) {
					opt.Add("출고의뢰서_도장파일경로", optWin.OfficeSeal);
				}
				else { // 개인의 도장인 경우
					opt.Add("출고의뢰서_도장파일경로", optWin.Seal);
				}

				opt.Add("출고의뢰서_도장사이즈", optWin.SealSize);
			}
			else {
				opt.Add("출고의뢰서_도장파일경로", "");
			}

			// Reprint branch: this query fetches every sale_d line carrying one of the collected
			// numbers, including lines that were not selected. Product details are restricted to
			// the loaded office's code.
			if (strReferralNos != string.Empty) {
				string strQuery = string.Empty;
				strQuery = "SELECT a.*, b.dealdate, c.code2 AS pcode2, e.name AS maker_name, c.prod_wt, c.color_name, d.loadplace AS sname";
				strQuery += ", d.cust_buy_code_d";
				strQuery += " FROM sale_d AS a";
				strQuery += " INNER JOIN sale_factory_referral AS b ON a.factoryreferralno = b.midx";
				strQuery += " INNER JOIN product_m AS c ON a.pcode = c.code";
				strQuery += " INNER JOIN product_d AS d ON a.pcode = d.pcode AND d.ocode = " + m_dtRowOffice["code"]?.ToString();
				strQuery += " INNER JOIN product_maker AS e ON c.maker_code = e.code";
				strQuery += " WHERE b.midx in (" + strReferralNos + ")";
				strQuery += " ORDER BY a.factoryreferralno";

				DataTable dtDetail = GVar.Db.GetDataTable(strQuery, true, false);

				// One report is built per referral number. dt is refilled with that number's lines
				// and cleared after each report. The pages of later reports are appended to
				// report[0], so one preview shows all of them with continuous page numbers.
				XtraReport[] report = new XtraReport[referralNo.Count];
				DataTable dt = dtDetail.Clone();

				for (int i = 0; i < referralNo.Count; i++) {
					foreach (DataRow row in dtDetail.Rows) {
						if (referralNo[i] == row["factoryreferralno"].ToString() && GMod.ConvertToInt(row["factoryreferralno"]) > 0) {
							dt.Rows.Add(row.ItemArray);
						}
					}
					report[i] = new J3Main.BaseClasses.Report.FactoryReferral(this.m_dtRowOffice, this.m_dtRowCust, this.m_dtRowMst, dt, referralNo[i], opt, true);
					report[i].CreateDocument();

					if (i > 0) {
						report[0].Pages.AddRange(report[i].Pages);
					}
					dt.Clear();
				}
				report[0].PrintingSystem.ContinuousPageNumbering = true;

				// Modal, maximized preview with open, save, document map and send hidden. Nothing
				// in the database depends on its result in this branch.
				DocumentPreviewWindow docPreviewWin = new DocumentPreviewWindow();
				docPreviewWin.Owner = Window.GetWindow(this);
				MjXtraReportPreviewModel xtraModel = new MjXtraReportPreviewModel(report[0], docPreviewWin);
				xtraModel.IsOpenButtonVisible = false;
				xtraModel.IsSaveButtonVisible = false;
				xtraModel.IsDocumentMapVisible = false;
				xtraModel.IsSendVisible = false;
				docPreviewWin.Model = xtraModel;

				docPreviewWin.WindowState = WindowState.Maximized;
				docPreviewWin.ShowDialog();
			}
			else {
				// New-referral branch: selected lines are grouped by scode, and each group gets
				// one new referral number and one report.
				string pReferralNos = string.Empty;
				DataTable dtFactory = m_dtTableDet.Clone(); // 선택한 내역 담을 테이블 생성

				// dataGrid1.SelectedItems 을 담음
				foreach (DataRowView row in dataGrid1.SelectedItems) {
					dtFactory.Rows.Add(row.Row.ItemArray);
				}

				DataView viewFy = dtFactory.DefaultView;
				viewFy.Sort = "scode ASC";
				dtFactory = viewFy.ToTable();

				pReferralNo = string.Empty;
				List<string> scode = new List<string>();
				// Sorting by scode makes the neighbour comparison yield distinct codes. Example:
				// scode values 3, 3, 8 give two groups.
				foreach (DataRow row in dtFactory.Rows) {
					if (row["scode"].ToString() != pReferralNo) {
						scode.Add(row["scode"].ToString());
						pReferralNo = row["scode"].ToString();
					}
				}

				XtraReport[] customReport = new XtraReport[scode.Count];    // 공장의뢰서 최종 리포트

				DataTable dtOne = dtFactory.Clone();
				for (int i = 0; i < scode.Count; i++) {
					foreach (DataRow row in dtFactory.Rows) {
						if (scode[i] == row["scode"].ToString()) {
							dtOne.Rows.Add(row.ItemArray);
						}
					}

					// The new number is the current maximum midx plus one; for example, a maximum
					// of 41 gives 42. The header row is inserted at once with the sale's office
					// and customer codes.
					int nReferralNo = GMod.ConvertToInt(GVar.Db.GetMaxData("sale_factory_referral", "midx", "", false));
					nReferralNo = nReferralNo + 1;

					string query = string.Empty;
					query = " INSERT sale_factory_referral (midx, ocode, ccode, dealdate, data_created, data_creator, data_updater)";
					query += " VALUES (";
					query += string.Format("{0}, {1}, {2}, NOW(), NOW(), {3}, {3})", nReferralNo, this.m_dtRowMst["ocode"], m_dtRowMst["ccode"], GVar.LoginUser.UserCode);
					GVar.Db.ExecuteNonQuery(query);
					// Collects every number created in this run so they can be rolled back if
					// printing does not happen.
					pReferralNos += (pReferralNos == "" ? "" : ",") + nReferralNo.ToString();


					// 공장의뢰서 키값 매겨주기
					foreach (DataRow row in dtOne.Rows) {
						// Tagging stops at the first line without a midx, and also when the number
						// is 0.
						if (row["midx"].ToString() == string.Empty) {
							break;
						}

						if (nReferralNo == 0) {
							break;
						}

						query = "";
						// Each saved line in the group gets the new number, keyed by midx and seq.
						query += string.Format(" UPDATE sale_d SET factoryreferralno = {0} WHERE midx = {1} AND seq = {2}", nReferralNo, row["midx"], row["seq"]);
						GVar.Db.ExecuteNonQuery(query);
					}

					customReport[i] = new J3Main.BaseClasses.Report.FactoryReferral(this.m_dtRowOffice, this.m_dtRowCust, this.m_dtRowMst, dtOne, nReferralNo.ToString(), opt, false);
					customReport[i].CreateDocument();

					if (i > 0) {
						customReport[0].Pages.AddRange(customReport[i].Pages);
					}
					dtOne.Clear();
				}

				customReport[0].PrintingSystem.ContinuousPageNumbering = true;

				DocumentPreviewWindow docPreviewWin = new DocumentPreviewWindow();
				docPreviewWin.Owner = Window.GetWindow(this);
				MjXtraReportPreviewModel xtraModel = new MjXtraReportPreviewModel(customReport[0], docPreviewWin);
				xtraModel.IsOpenButtonVisible = false;
				xtraModel.IsSaveButtonVisible = false;
				xtraModel.IsDocumentMapVisible = false;
				xtraModel.IsSendVisible = false;
				docPreviewWin.Model = xtraModel;

				docPreviewWin.WindowState = WindowState.Maximized;
				docPreviewWin.ShowDialog();

				// A completed print keeps the new numbers; the table is reloaded to show them and
				// the change is broadcast. Otherwise the lines are cleared first and the header
				// rows are then deleted, which undoes everything this run inserted.
				if (xtraModel.bPrintResult == true) {
					this.RefreshDataTable(this.MasterIndex, -1);

					WM.SendDataChangedMsg(m_bizMode, 1);
				}
				else {
					if (pReferralNos != "") {
						string query = string.Empty;
						query = "";
						query += "UPDATE sale_d SET factoryreferralno = null WHERE factoryreferralno in (" + pReferralNos + ")";
						GVar.Db.ExecuteNonQuery(query);

						query = "";
						query += "DELETE FROM sale_factory_referral WHERE midx in (" + pReferralNos + ")";
						GVar.Db.ExecuteNonQuery(query);
					}
				}
			}
			// Closes the option window created above; early returns before it was created skip
			// this line.
			optWin.Close();
			return;
		}
	}
}
