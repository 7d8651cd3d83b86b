/*
 * Runs a head-office screen for reviewing return requests stored in han_sale_rtn. The top grid
 * sums requests per customer over a date range, and the bottom grid lists the focused customer's
 * items. Editing the approval quantity, price or reason writes to the database at once and
 * recounts the master row's state columns. The Approve and Reject buttons move selected rows to
 * state 2 or 3. Approval also creates negative-quantity sale and buy vouchers per customer and
 * writes the voucher keys back onto each request. Grid splitter heights are saved on close and
 * restored after the content renders.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;

namespace J3Main {
    ///<summary>
    ///HanSaleRtnManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class HanSaleRtnManageUC : MdiChildCommon {
        #region private vars

        // DATA TABLE
        DataTable m_dtMaster;           // 거래처별 요약 (master)
        /// <summary>
        /// Replaced, never cleared in place, whenever the master reloads or focus moves.
        /// RefreshMasterRow recounts states from it, so it must hold only the focused customer's
        /// rows.
        /// </summary>
        DataTable m_dtDetail;           // 선택된 거래처의 품목 표시용
        HanSaleRtnTable m_dbRtn;        // DB 처리
        /// <summary>
        /// Stays true until the first RefreshData in Window_ContentRendered has finished, so
        /// chkState_Click ignores check changes raised while the form is still setting up.
        /// </summary>
        bool m_isFirstLoad = true;      // 최초 로딩 플래그
        #endregion

        #region private vars

        // VARIANT
        IConfigManager m_cfgForm;				// 환경정보변수 관리자 (폼 자체).
        /// <summary>
        /// The grid config IDs are the form's ID plus "_1" or "_2", so each grid keeps its own
        /// saved layout.
        /// </summary>
        IConfigManager m_cfgGrid1;				// 환경정보변수 관리자 (마스터그리드).
        IConfigManager m_cfgGrid2;				// 환경정보변수 관리자 (디테일그리드).

		/// <summary>
		/// Saved splitter heights are restored only when the stored version equals this value.
		/// Changing it makes every previously saved height be ignored.
		/// </summary>
		const string GRIDSPLITTER_VER = "1";
        #endregion

        #region constructor

        public HanSaleRtnManageUC() {
            InitializeComponent();

			// DB 처리
			m_dbRtn = new HanSaleRtnTable(GVar.Db);

			// 환경 정보 그리드 지정
			m_cfgForm = GMod.GetUserConfig("HanSaleRtnManageUC", 1);
			// Both grid configs hang off m_cfgForm, so the form config must be created first.
			m_cfgGrid1 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_1");
			m_cfgGrid2 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_2");
		}
		#endregion

		#region event : Loaded,ContentRendered,Closing,PreviewKeyDown

		private void Window_Loaded(object sender, RoutedEventArgs e) {
			// Defaults to the last seven days including today; on the 10th the range is the 3rd to
			// the 10th.
			termDate.SelectedDate1 = DateTime.Today.AddDays(-7);
			termDate.SelectedDate2 = DateTime.Today;


			// 거래처 검색 설정
			CustomersFindWindow.Params pr = new CustomersFindWindow.Params("");
			pr.Ocode = GVar.LoginUser.OfficeCode;
			pr.BizMode = BizMode.SALE;
			// Multi-select fills ResultMutiCode, which RefreshData checks before the single Code.
			pr.IsAllowMultiSelect = true;
			fbCustomers.Parms = pr;
		}

		private void Window_ContentRendered(object sender, EventArgs e) {
			// 권한 체크
			if(!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false)) {
				this.Close();
				return;
			}

			// 본사 전용 메뉴 체크
			if(GVar.LoginUser.OfficeCode != 1) {
				MessageBox.Show("해당 메뉴는 본사 전용 메뉴입니다.", "확인");
				this.Close();
				return;
			}

			// 스프레드 초기화
			InitSpread1();
			InitSpread2();

			// GridSplitter 복원
			if(m_cfgForm.GetValue("GridSplitter.Ver", "") == GRIDSPLITTER_VER) {
				double val;
				// 마지막 바뀐 값.
				if(Double.TryParse(m_cfgForm.GetValue("GridSplitter.Row0.Height", "-1"), out val) && val > 0)
					gridrow1.Height = new GridLength(val, GridUnitType.Star);   // UI Height는 항상 Star 이다.
				if(Double.TryParse(m_cfgForm.GetValue("GridSplitter.Row2.Height", "-1"), out val) && val > 0)
					gridrow2.Height = new GridLength(val, GridUnitType.Star);   // UI Height는 항상 Star 이다.
			}


			// The filter flag is cleared only after this first load, so check clicks raised during
			// initialization do not trigger a second query.
			RefreshData();
			m_isFirstLoad = false;
		}

		private void Window_Closing(object sender, ItemCancelEventArgs e) {
			// 마지막으로 변경된 사이즈를 보관해 둔다.
			m_cfgForm.SetValue("GridSplitter.Ver", GRIDSPLITTER_VER);
			// Only the numeric weight is stored. Restoring always rebuilds it as a Star length.
			m_cfgForm.SetValue("GridSplitter.Row0.Height", gridrow1.Height.Value.ToString()); // UI Height는 항상 Star 이다.
			m_cfgForm.SetValue("GridSplitter.Row2.Height", gridrow2.Height.Value.ToString()); // UI Height는 항상 Star 이다.
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
			// F2 approves, F3 rejects and F5 refreshes, each only with no modifier key held.
			// PerformClick goes through the click handlers, so their permission checks and
			// confirmations still apply.
			switch(e.Key) {
				case Key.F2:
					if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
						ControlsUtil.PerformClick(btnApprove);
						e.Handled = true;
					}
					break;
				case Key.F3:
					if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
						ControlsUtil.PerformClick(btnReject);
						e.Handled = true;
					}
					break;
				default:
					if(e.Key == Key.F5 && e.KeyboardDevice.Modifiers == ModifierKeys.None) {
						ControlsUtil.PerformClick(btnRefresh);
						e.Handled = true;
					}
					break;
			}
		}

		// 반려상태 필터 문자열 생성 (체크된 상태들만 반환)
		private string GetRtnStateFilter() {
			// Builds the IN-list for rtn_state from the checked boxes; with 0 and 2 checked it
			// returns "0,2". With none or all four checked it returns empty, which callers treat
			// as no filter, so unchecking everything still shows every state.
			var states = new List<string>();
			if(chkState0.IsChecked == true) states.Add("0");
			if(chkState1.IsChecked == true) states.Add("1");
			if(chkState2.IsChecked == true) states.Add("2");
			if(chkState3.IsChecked == true) states.Add("3");
			if(states.Count == 0 || states.Count == 4) return string.Empty; // 전체 선택시 필터 없음
			return string.Join(",", states);
		}
		#endregion

		#region private method : InitSpread1, InitSpread2, RefreshData, RefreshDetail, RefreshCurrentDetail

		private void InitSpread1() {
			// The master grid is view-only. Quantity and amount columns take their decimal places
			// from the database config.
			dataGrid1.SetMjStyle(m_cfgGrid1, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);
			dataGrid1.SetColumnTypeNumber("req_qty", GVar.ConfigDB.OptQtyDecNum);
			dataGrid1.SetColumnTypeNumber("req_amt", GVar.ConfigDB.OptAmtDecNum);
		}

		private void InitSpread2() {
			// Detail quantity, price and amount columns, including the editable complete_qty and
			// complete_price, use the same configured decimal places.
			dataGrid2.SetMjStyle(m_cfgGrid2, this, MjDataGrid.MjDataGridStyle.DETAIL, MjDataGrid.CustomSummaryType.None);
			dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
			dataGrid2.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
			dataGrid2.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
			dataGrid2.SetColumnTypeNumber("complete_qty", GVar.ConfigDB.OptQtyDecNum);
			dataGrid2.SetColumnTypeNumber("complete_price", GVar.ConfigDB.OptPriceDecNum);
		}

		/// <summary>
		/// Builds one row per customer with the request count, summed quantity and amount, and a
		/// count per state 0 to 3. For example, three requests in states 0, 1 and 1 give state_cnt0
		/// = 1 and state_cnt1 = 2. The dates are taken as text from termDate.
		/// </summary>
		private void RefreshData() {
			string dt1 = termDate.Text1;
			string dt2 = termDate.Text2;

			string sql = " SELECT a.ccode, c.comp_alias AS cname,";
			sql += "  COUNT(*) AS req_cnt,";
			sql += "  SUM(a.qty) AS req_qty,";
			sql += "  SUM(a.tot_amt) AS req_amt,";
			sql += "  SUM(CASE WHEN a.rtn_state = 0 THEN 1 ELSE 0 END) AS state_cnt0,";
			sql += "  SUM(CASE WHEN a.rtn_state = 1 THEN 1 ELSE 0 END) AS state_cnt1,";
			sql += "  SUM(CASE WHEN a.rtn_state = 2 THEN 1 ELSE 0 END) AS state_cnt2,";
			sql += "  SUM(CASE WHEN a.rtn_state = 3 THEN 1 ELSE 0 END) AS state_cnt3";
			sql += " FROM han_sale_rtn AS a";
			sql += " INNER JOIN customers AS c ON c.code = a.ccode";
			
			sql += " WHERE a.requestdate BETWEEN '" + dt1 + "' AND '" + dt2 + "'";

            // ResultMutiCode is appended directly after "a.ccode", so it must carry its own
            // operator and value list. The single Code adds an equality test instead.
            if(!string.IsNullOrEmpty(fbCustomers.ResultMutiCode)) {
                sql += " AND a.ccode " + fbCustomers.ResultMutiCode;
            } else if(fbCustomers.Code != string.Empty) {
                sql += " AND a.ccode = " + fbCustomers.Code;
            }

			// 반려상태 필터
			string rtnStateFilter = GetRtnStateFilter();
			// The master and detail queries use the same date range and state filter, so the
			// master counts match the rows the detail grid shows.
			if(!string.IsNullOrEmpty(rtnStateFilter)) {
				sql += " AND a.rtn_state IN (" + rtnStateFilter + ")";
			}

			sql += " GROUP BY a.ccode, c.comp_alias ORDER BY c.comp_alias";

			// A null result is replaced by an empty table, so the grid and RefreshMasterRow never
			// see null.
			m_dtMaster = GVar.Db.GetDataTable(sql, true);
			if(m_dtMaster == null) {
				m_dtMaster = new DataTable();
			}

			// 상세 초기화
			m_dtDetail = new DataTable();
			dataGrid2.ItemsSource = m_dtDetail;

		// Master 그리드 바인딩
		dataGrid1.ItemsSource = m_dtMaster;
		}

		/// <summary>
		/// A ccode of 0 or below clears the detail grid instead of querying.
		/// </summary>
		private void RefreshDetail(int _ccode) {
			if(_ccode <= 0) {
				m_dtDetail = new DataTable();
				dataGrid2.ItemsSource = m_dtDetail;
				return;
			}

			string dt1 = termDate.Text1;
			string dt2 = termDate.Text2;

			string sql = " SELECT a.midx, a.ccode, a.requestdate, a.pcode, a.pname, a.pnorm,";
			sql += " a.qty, a.price, a.sup_amt, a.vat, a.tot_amt, a.tax_type, a.remarks,";
			sql += " a.rtn_state, a.complete_qty, a.complete_price, a.completedate, a.rtn_reason,";
			sql += " a.rtn_midx_sale, a.rtn_midx_sale_seq, a.rtn_midx_buy, a.rtn_midx_buy_seq,";
			sql += " a.input_type, a.data_created, a.data_creator, a.data_updated, a.data_updater";
			sql += " FROM han_sale_rtn AS a";
			sql += " WHERE a.ccode = " + _ccode.ToString();
			sql += " AND a.requestdate BETWEEN '" + dt1 + "' AND '" + dt2 + "'";

			// 반려상태 필터
			string rtnStateFilter = GetRtnStateFilter();
			if(!string.IsNullOrEmpty(rtnStateFilter)) {
				sql += " AND a.rtn_state IN (" + rtnStateFilter + ")";
			}

			// Sorted by request date, then midx, so items of the same day keep their insert order.
			sql += " ORDER BY a.requestdate, a.midx";

			m_dtDetail = GVar.Db.GetDataTable(sql, true);
			if(m_dtDetail == null) {
				m_dtDetail = new DataTable();
			}

			dataGrid2.ItemsSource = m_dtDetail;
		}

		/// <summary>
		/// Remembers the focused customer before RefreshData replaces the master table, then
		/// refocuses that customer and reloads its items.
		/// </summary>
		private void RefreshCurrentDetail() {
			int ccode = 0;
			// With no focused row, ccode stays 0 and only the master is reloaded.
			DataRowView drv = dataGrid1.GetRow(dataView1.FocusedRowHandle) as DataRowView;
			if(drv != null) {
				ccode = GMod.ConvertToInt(drv["ccode"]);
			}

			RefreshData();

			if(ccode > 0) {
				// Loops over visible row indexes 0 to VisibleRowCount-1 as row handles. If the
				// customer is no longer listed, focus is not moved, but RefreshDetail still loads
				// that customer's rows.
				for(int i = 0; i < dataGrid1.VisibleRowCount; i++) {
					DataRowView d = dataGrid1.GetRow(i) as DataRowView;
					if(d != null && GMod.ConvertToInt(d["ccode"]) == ccode) {
						dataView1.FocusedRowHandle = i;
						break;
					}
				}

				RefreshDetail(ccode);
			}
		}

		#endregion

		#region event : dataGrid1 - CurrentItemChanged :: 그리드에 포커스 이동시 해당 거래처 상세 조회

		/// <summary>
		/// Any focus change in the master reloads the detail for the new customer. Losing the
		/// current item clears the detail.
		/// </summary>
		private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e) {
			dataGrid1.RowChangedSelection(e);
			if(e.NewItem == null) {
				// 상세 초기화
				m_dtDetail = new DataTable();
				dataGrid2.ItemsSource = m_dtDetail;
				return;
			}

			DataRowView drv = e.NewItem as DataRowView;
			if(drv == null) return;

			int ccode = GMod.ConvertToInt(drv["ccode"]);
			RefreshDetail(ccode);
		}

		#endregion

		#region event : dataView2 - CustomUnboundColumnData, ShowingEditor, ShownEditor, CellValueChanged, TryUpdateDetail, RefreshMasterRow

		/// <summary>
		/// Supplies the unbound rtn_state_name column from rtn_state: 0 request, 1 awaiting review,
		/// 2 review complete, 3 rejected. Any other value shows blank.
		/// </summary>
		private void dataGrid2_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e) {
			if(e.Column.FieldName != "rtn_state_name") return;
			if(!e.IsGetData) return;

			DataRowView d = dataGrid2.GetRowByListIndex(e.ListSourceRowIndex) as DataRowView;
			if(d == null) return;

			switch(GMod.ConvertToInt(d["rtn_state"])) {
				case 0: e.Value = "요청"; break;
				case 1: e.Value = "심사대기"; break;
				case 2: e.Value = "심사완료"; break;
				case 3: e.Value = "반려처리"; break;
				default: e.Value = string.Empty; break;
			}
		}

		private void dataView2_ShowingEditor(object sender, ShowingEditorEventArgs e) {
			// 심사완료/반려처리 상태는 수정 불가
			DataRowView drv = e.Row as DataRowView;
			if(drv == null) return;

			int rtnState = GMod.ConvertToInt(drv["rtn_state"]);
			// Rows in state 2 or 3 cannot be edited in the grid, so their approval values and
			// reason stay as they were finalized.
			if(rtnState == 2 || rtnState == 3) {
				e.Cancel = true;
			}
		}

		private void dataView2_ShownEditor(object sender, EditorEventArgs e) {
			// 입력 편의: 편집 시작 시 텍스트 전체 선택
			this.Dispatcher.BeginInvoke(new Action(() => {
				if(dataView2.ActiveEditor != null) {
					dataView2.ActiveEditor.SelectAll();
				}
			}));
		}

		private void dataView2_CellValueChanged(object sender, CellValueChangedEventArgs e) {
			// Without INPUT permission the edited value stays in the grid but is never saved.
			if(!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false)) return;

			// 승인수량/승인단가/반려사유 변경 시 DB 즉시 반영
			string fieldName = e.Column.FieldName;
			// Only these three editable fields trigger a save. Other columns change nothing in the
			// database.
			if(fieldName != "complete_qty" && fieldName != "complete_price" && fieldName != "rtn_reason") return;

			TryUpdateDetail(e.RowHandle);
		}

		/// <summary>
		/// Saves one detail row right after an edit. Rows with midx of 0 or below are skipped. A
		/// null or unparsable complete_qty or complete_price counts as 0. Entering a positive
		/// quantity or price moves state 0 to 1; state 1 is never moved back when the values are
		/// cleared. Example: state 0 and complete_qty 5 gives state 1, saved together with the
		/// quantity.
		/// </summary>
		private void TryUpdateDetail(int _rowHandle) {
			DataRowView drv = dataGrid2.GetRow(_rowHandle) as DataRowView;
			if(drv == null) return;

			DataRow dr = drv.Row;
			int midx = GMod.ConvertToInt(dr["midx"]);
			if(midx <= 0) return;

			// 승인수량/단가 입력 시 상태를 심사대기(1)로 자동 변경
			double completeQty;
			double completePrice;
			double.TryParse(dr["complete_qty"]?.ToString(), out completeQty);
			double.TryParse(dr["complete_price"]?.ToString(), out completePrice);

			if(completeQty > 0 || completePrice > 0) {
				int currentState = GMod.ConvertToInt(dr["rtn_state"]);
				if(currentState == 0) { // 요청 상태일 때만 심사대기로 변경
					dr["rtn_state"] = 1;
				}
			}

			// The row is stamped with the current user before UpdateDetail writes it.
			dr["data_updater"] = GVar.LoginUser.UserCode;
			m_dbRtn.UpdateDetail(dr);

			// 그리드 새로고침
			dataGrid2.RefreshData();

			// 마스터 그리드 건수 갱신
			RefreshMasterRow(GMod.ConvertToInt(dr["ccode"]));
		}

		/// <summary>
		/// Finds the master row with the given ccode and recounts states over every row in
		/// m_dtDetail. This is valid because the detail holds only that customer's rows. States
		/// outside 0 to 3 are not counted.
		/// </summary>
		private void RefreshMasterRow(int _ccode) {
			if(m_dtMaster == null || m_dtDetail == null) return;

			DataRow masterRow = null;
			foreach(DataRow m in m_dtMaster.Rows) {
				if(GMod.ConvertToInt(m["ccode"]) == _ccode) { masterRow = m; break; }
			}
			if(masterRow == null) return;

			int cnt0 = 0, cnt1 = 0, cnt2 = 0, cnt3 = 0;
			foreach(DataRow d in m_dtDetail.Rows) {
				switch(GMod.ConvertToInt(d["rtn_state"])) {
					case 0: cnt0++; break;
					case 1: cnt1++; break;
					case 2: cnt2++; break;
					case 3: cnt3++; break;
				}
			}

			// BeginEdit and EndEdit group the four count changes into a single row edit before the
			// master grid is redrawn.
			masterRow.BeginEdit();
			masterRow["state_cnt0"] = cnt0;
			masterRow["state_cnt1"] = cnt1;
			masterRow["state_cnt2"] = cnt2;
			masterRow["state_cnt3"] = cnt3;
			masterRow.EndEdit();
			dataGrid1.RefreshData();
		}
		#endregion

		#region event : dataView2 - CurrentColumnChanged, PreviewKeyDown, RowDoubleClick

		/// <summary>
		/// Marks the only columns Enter navigation stops on: the approval quantity and price.
		/// </summary>
		private bool IsTabStopColumn2(string _fieldName) {
			switch(_fieldName) {
				case "complete_qty":
				case "complete_price":
					return true;
				default:
					return false;
			}
		}

		private void dataGrid2_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e) {
			if(!this.IsInitialized) return;
			if(e.NewColumn == null) return;

			// Acts only when the column change came from Enter. Calling MoveNextCell raises this
			// event again, so Enter keeps moving until it lands on a tab-stop column.
			bool isNextCell = System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.Return) || dataGrid2.IsEnterKeyPressed;
			if(!isNextCell) return;

			if(!IsTabStopColumn2(e.NewColumn.FieldName)) {
				dataView2.MoveNextCell();
			}
		}

		private void dataView2_PreviewKeyDown(object sender, KeyEventArgs e) {
		}

		// 심사완료 내용 수정: 심사완료(2) 상태인 건을 더블클릭하면
		// 매출전표 수정 화면이 열려 해당 전표를 조회·재수정할 수 있도록 이동
		private void dataView2_RowDoubleClick(object sender, RowDoubleClickEventArgs e) {
			if(e.ChangedButton != MouseButton.Left) return;

			// Reads the focused row rather than the clicked row from the event args. A request
			// without a linked sale voucher (rtn_midx_sale of 0 or below) opens nothing.
			DataRowView drv = dataGrid2.GetRow(dataGrid2.View.FocusedRowHandle) as DataRowView;
			if(drv == null) return;

			int rtnState = GMod.ConvertToInt(drv["rtn_state"]);
			if(rtnState != 2) return; // 심사완료 상태만 수정 가능

			int saleMidx = GMod.ConvertToInt(drv["rtn_midx_sale"]);
			if(saleMidx <= 0) {
				return;
			}

			this.Cursor = Cursors.Wait;
			MainWindow mainview = (MainWindow)Application.Current.MainWindow;

			// 매출전표등록 방식 설정값에 따라 적절한 화면 호출
			if(GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0") {
				// 일반 매출전표등록 방식
				var saveWin = mainview.GetPanelByTagName("SaleSaveUC_SALE", true) as SaleSaveUC;
				if(saveWin == null) {
					saveWin = new SaleSaveUC(BizMode.SALE, saleMidx);
					mainview.MdiChildShow(saveWin);
				} else {
					saveWin.RefreshDataTable(saleMidx);
				}
			} else {
				// 표준 매출전표등록 방식
				var saveWin = mainview.GetPanelByTagName("SaleSaveUC2_SALE", true) as SaleSaveUC2;
				if(saveWin == null) {
					saveWin = new SaleSaveUC2(BizMode.SALE, saleMidx);
					mainview.MdiChildShow(saveWin);
				} else {
					saveWin.RefreshDataTable(saleMidx);
				}
			}

			this.Cursor = Cursors.Arrow;
		}

		private void dataView2_GotFocus(object sender, RoutedEventArgs e) {
			// When the detail grid gets focus and has rows, it opens an editor on the focused cell
			// at once, so typing goes straight into the cell.
			if(m_dtDetail != null && m_dtDetail.Rows.Count >= 1 && dataView2.ActiveEditor == null) {
				dataView2.ShowEditor(true);
			}
		}
		#endregion

		#region event : 버튼 - 승인처리(btnApprove_Click), 반려처리(btnReject_Click)

		// 승인처리: 심사대기→승인, 요청→승인 처리
		private void btnApprove_Click(object sender, RoutedEventArgs e) {
			// Sorts the selection into three groups: state 2 or 3 counted as already processed,
			// rows with no positive approval quantity or price counted as skipped, and the rest to
			// approve. Example: five rows with one rejected, one blank and three filled ask to
			// confirm 3 rows and note that 1 is excluded.
			if(!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false)) return;

			if(dataGrid2.SelectedItems.Count == 0) {
				MsgBox.ShowInformation("승인처리할 항목을 선택해주세요.", "");
				return;
			}

			List<DataRow> rowsToApprove = new List<DataRow>();
			int skipped = 0;
			int alreadyProcessed = 0;
			foreach(DataRowView drv in dataGrid2.SelectedItems) {
				int state = GMod.ConvertToInt(drv["rtn_state"]);
				if(state == 2 || state == 3) {  // 심사완료/반려처리
					alreadyProcessed++;
					continue;
				}

				// 승인수량 또는 승인단가가 입력되어야 승인처리 가능
				double completeQty;
				double completePrice;
				double.TryParse(drv["complete_qty"]?.ToString(), out completeQty);
				double.TryParse(drv["complete_price"]?.ToString(), out completePrice);

				if(completeQty > 0 || completePrice > 0) {
					rowsToApprove.Add(drv.Row);
				} else {
					skipped++;
				}
			}

			if(rowsToApprove.Count == 0) {
				// The "already processed" message appears only when nothing qualified and no row
				// was skipped for missing values.
				if(skipped == 0 && alreadyProcessed > 0) {
					MsgBox.ShowInformation("선택한 항목은 이미 심사완료 또는 반려처리된 건입니다.", "");
					return;
				}
				MsgBox.ShowInformation("승인처리할 항목이 없습니다.\n승인수량 또는 승인단가를 먼저 입력해주세요.", "");
				return;
			}

			string msg = rowsToApprove.Count.ToString() + "건을 승인처리하시겠습니까?";
			if(skipped > 0) msg += "\n(승인수량/단가 미입력 " + skipped.ToString() + "건은 제외됩니다)";

			if(MsgBox.ShowYesNo(msg, "", false) != MessageBoxResult.Yes) return;

			int processed = 0;
			List<DataRow> rowsForVoucher = new List<DataRow>();
			// Each row is updated on its own. A failed update is neither counted nor given a
			// voucher. Rows that already have rtn_midx_sale are approved again but get no new
			// voucher.
			foreach(DataRow dr in rowsToApprove) {
				dr["data_updater"] = GVar.LoginUser.UserCode;

				if(m_dbRtn.UpdateApproveState(dr, 2)) { // 2 = 심사완료
					processed++;
					if(GMod.ConvertToInt(dr["rtn_midx_sale"]) <= 0) {
						rowsForVoucher.Add(dr);
					}
				}
			}

			// 거래처별 전표 생성 (승인 완료 후)
			if(rowsForVoucher.Count > 0) {
				// Groups the approved rows by customer, so each customer's rows go into one pair
				// of sale and buy vouchers.
				Dictionary<int, List<DataRow>> groupedByCustomer = new Dictionary<int, List<DataRow>>();
				foreach(DataRow dr in rowsForVoucher) {
					int ccode = GMod.ConvertToInt(dr["ccode"]);
					if(!groupedByCustomer.ContainsKey(ccode)) {
						groupedByCustomer[ccode] = new List<DataRow>();
					}
					groupedByCustomer[ccode].Add(dr);
				}

				foreach(var kvp in groupedByCustomer) {
					CreateReturnVouchersForGroup(kvp.Value);
				}
			}

			// Reloads only when at least one row changed, keeping the same customer focused.
			if(processed > 0) {
				MsgBox.ShowInformation(processed.ToString() + "건이 승인처리 되었습니다.", "");
				RefreshCurrentDetail();
			}
		}

		// 반려처리: 반려사유 필수 입력 + 반려처리
		private void btnReject_Click(object sender, RoutedEventArgs e) {
			// Rejection needs a non-blank rtn_reason. Rows already in state 2 or 3 are dropped
			// silently and are not counted as skipped.
			if(!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false)) return;

			if(dataGrid2.SelectedItems.Count == 0) {
				MsgBox.ShowInformation("반려처리할 항목을 선택해주세요.", "");
				return;
			}

			List<DataRow> rowsToReject = new List<DataRow>();
			int skipped = 0;
			foreach(DataRowView drv in dataGrid2.SelectedItems) {
				int state = GMod.ConvertToInt(drv["rtn_state"]);
				if(state == 2 || state == 3) continue;

				string reason = drv["rtn_reason"]?.ToString() ?? string.Empty;
				if(!string.IsNullOrWhiteSpace(reason)) {
					rowsToReject.Add(drv.Row);
				} else {
					skipped++;
				}
			}

			if(rowsToReject.Count == 0) {
				MsgBox.ShowInformation("반려처리할 항목이 없습니다.\n반려사유를 먼저 입력해주세요.", "");
				return;
			}

			string msg = rowsToReject.Count.ToString() + "건을 반려처리하시겠습니까?";
			if(skipped > 0) msg += "\n(반려사유 미입력 " + skipped.ToString() + "건은 제외됩니다)";

			if(MsgBox.ShowYesNo(msg, "", false) != MessageBoxResult.Yes) return;

			int processed = 0;
			foreach(DataRow dr in rowsToReject) {
				dr["data_updater"] = GVar.LoginUser.UserCode;

				// State 3 is written row by row. Rejection creates no vouchers.
				if(m_dbRtn.UpdateApproveState(dr, 3)) { // 3 = 반려
					processed++;
				}
			}

			if(processed > 0) {
				MsgBox.ShowInformation(processed.ToString() + "건이 반려처리 되었습니다.", "");
				RefreshCurrentDetail();
			}
		}
		#endregion

		#region event : 버튼 & 체크 - 갱신(btnRefresh_Click), 닫기(btnClose_Click), 상태체크(chkState_Click), 거래처찾기(fbCustomers_AfterFind)

		private void btnRefresh_Click(object sender, RoutedEventArgs e) {
			RefreshData();
		}

		private void btnClose_Click(object sender, RoutedEventArgs e) {
			this.Close();
		}

		private void chkState_Click(object sender, RoutedEventArgs e) {
			// 최초 로딩 중 cancel
			if(m_isFirstLoad) return;

			RefreshCurrentDetail();
		}

		private void fbCustomers_AfterFind(object sender, bool succ) {
			ControlsUtil.PerformClick(btnRefresh);
		}

		#endregion

		#region private method : 전표 생성

		/// <summary>
		/// 거래처별 매출/매입 전표 자동 생성
		/// </summary>
		private void CreateReturnVouchersForGroup(List<DataRow> _rows) {
			// Assumes every row has the same ccode, taken from the first row. It finds the
			// franchise office through ocustlink, then that office's customer link to the head
			// office. It uses or creates a return sale master at the login office and a return buy
			// master at the franchise office, then adds one sale and one buy detail per request. A
			// failure on either master returns early, leaving those rows approved but without
			// vouchers.
			if(_rows == null || _rows.Count == 0) return;

			int ccode = GMod.ConvertToInt(_rows[0]["ccode"]);

			// 가맹점 조회
			int ocodeFranchise = GetFranchiseOcode(ccode);
			if(ocodeFranchise <= 0) {
				MsgBox.ShowInformation(string.Format("거래처#{0}: 가맹점 사업장을 찾을 수 없어 전표를 생성하지 못했습니다.", ccode), "");
				return;
			}

			// 본사 거래처 조회
			int ccodeHead = GetFranchiseHeadCcode(ocodeFranchise);
			if(ccodeHead <= 0) {
				MsgBox.ShowInformation(string.Format("거래처#{0}: 가맹점→본사 거래처 연결이 없어 전표를 생성하지 못했습니다.", ccode), "");
				return;
			}

			// 창고 조회
			int scodeHead = GetDefaultScode(GVar.LoginUser.OfficeCode);
			// GetDefaultScode returns 0 when an office has no warehouse, and that 0 is then
			// written as the detail's scode.
			int scodeFranchise = GetDefaultScode(ocodeFranchise);

			// [매출] 전표 생성
			SaleMstTable saleMstTable = new SaleMstTable(GVar.Db, BizMode.SALE);
			DataRow saleMasterRow = null;

			// 기존 전표 확인 (오늘자 미발행 반품 전표 재사용)
			int existingSaleMidx = FindExistingReturnMaster(saleMstTable.TableName, "sale_d", ccode, GVar.LoginUser.OfficeCode);
			if(existingSaleMidx > 0) {
				DataTable dtMst = GVar.Db.GetDataTable("SELECT * FROM sale_m WHERE midx = " + existingSaleMidx.ToString(), true);
				if(dtMst != null && dtMst.Rows.Count > 0) {
					saleMasterRow = dtMst.Rows[0];
				}
			}

			if(saleMasterRow == null) {
				// 신규 마스터 생성
				DataTable dtTemp = GVar.Db.GetEmptyDataTable(saleMstTable.TableName);
				saleMasterRow = saleMstTable.GetNewRow(dtTemp);
				saleMasterRow["dealdate"] = DateTime.Today;
				saleMasterRow["ccode"] = ccode;
				saleMasterRow["ocode"] = GVar.LoginUser.OfficeCode;
				saleMasterRow["input_type"] = DataInputPath.ORDER_EXPORT;
				saleMasterRow["return_yn"] = 1;
				saleMasterRow["data_creator"] = GVar.LoginUser.UserCode;
				saleMasterRow["data_updater"] = GVar.LoginUser.UserCode;

				if(!saleMstTable.IsValidInput(SaveMode.ADDNEW, saleMasterRow)) {
					if(saleMstTable.LastInvalidErrMessage != string.Empty) {
						MsgBox.ShowInformation(saleMstTable.LastInvalidErrMessage, "");
					}
					return;
				}

				if(!saleMstTable.InsertRow(saleMasterRow, true)) return;

				// InsertRow fills midx on the row, and it is read back as the master key for the
				// details.
				existingSaleMidx = (int)saleMasterRow["midx"];
			}

			// [매입] 전표 생성
			SaleMstTable buyMstTable = new SaleMstTable(GVar.Db, BizMode.BUY);
			DataRow buyMasterRow = null;

			// 기존 전표 확인 (오늘자 미발행 반품 전표 재사용)
			int existingBuyMidx = FindExistingReturnMaster(buyMstTable.TableName, "buy_d", ccodeHead, ocodeFranchise);
			if(existingBuyMidx > 0) {
				DataTable dtMst = GVar.Db.GetDataTable("SELECT * FROM buy_m WHERE midx = " + existingBuyMidx.ToString(), true);
				if(dtMst != null && dtMst.Rows.Count > 0) {
					buyMasterRow = dtMst.Rows[0];
				}
			}

			if(buyMasterRow == null) {
				// 신규 마스터 생성
				DataTable dtTemp = GVar.Db.GetEmptyDataTable(buyMstTable.TableName);
				buyMasterRow = buyMstTable.GetNewRow(dtTemp);
				buyMasterRow["dealdate"] = DateTime.Today;
				buyMasterRow["ccode"] = ccodeHead;
				buyMasterRow["ocode"] = ocodeFranchise;
				buyMasterRow["input_type"] = DataInputPath.SALE_AUTO_BUY;
				buyMasterRow["return_yn"] = 1;
				buyMasterRow["data_creator"] = GVar.LoginUser.UserCode;
				buyMasterRow["data_updater"] = GVar.LoginUser.UserCode;

				if(!buyMstTable.IsValidInput(SaveMode.ADDNEW, buyMasterRow)) {
					if(buyMstTable.LastInvalidErrMessage != string.Empty) {
						MsgBox.ShowInformation(buyMstTable.LastInvalidErrMessage, "");
					}
					return;
				}

				if(!buyMstTable.InsertRow(buyMasterRow, true)) return;

				existingBuyMidx = (int)buyMasterRow["midx"];
			}

			// 전표 디테일 추가
			SaleDetTable saleDetTable = new SaleDetTable(GVar.Db, BizMode.SALE);
			SaleDetTable buyDetTable = new SaleDetTable(GVar.Db, BizMode.BUY);

			// 세금 타입 확인
			TaxCalculateType saleVatType = (TaxCalculateType)Convert.ToSByte(GVar.Db.ExecuteScalar("SELECT vattype FROM customers WHERE code = " + ccode.ToString()));
			TaxCalculateType buyVatType = (TaxCalculateType)Convert.ToSByte(GVar.Db.ExecuteScalar("SELECT vattype FROM customers WHERE code = " + ccodeHead.ToString()));

			foreach(DataRow r in _rows) {
				// Example: complete_qty 3 and complete_price 1000 give qty -3. The amount -3000 is
				// then split into supply, VAT and total by the tax type and VAT type.
				double qty = -GMod.ConvertToDouble(r["complete_qty"]); // 반품이므로 음수
				double price = GMod.ConvertToDouble(r["complete_price"]);
				TaxType taxType = (TaxType)GMod.ConvertToInt(r["tax_type"]);
				string dateStr = Convert.ToDateTime(r["requestdate"]).ToString("yyyy-MM-dd");

				// 매출 디테일
				double supAmtSale = 0, vatSale = 0, totalAmtSale = 0;
				FnPrice.GetAmtVatTot(qty * price, taxType, saleVatType, out supAmtSale, out vatSale, out totalAmtSale, 0, BizMode.SALE);

				DataTable dtSaleDetEmpty = GVar.Db.GetEmptyDataTable(saleDetTable.TableName);
				DataRow dr_sale_det_new = saleDetTable.GetNewRow(dtSaleDetEmpty);
				dr_sale_det_new["midx"] = existingSaleMidx;
				dr_sale_det_new["pcode"] = r["pcode"];
				dr_sale_det_new["pname"] = r["pname"];
				dr_sale_det_new["pnorm"] = r["pnorm"];
				dr_sale_det_new["qty"] = qty;
				dr_sale_det_new["price"] = price;
				dr_sale_det_new["sup_amt"] = supAmtSale;
				dr_sale_det_new["vat"] = vatSale;
				dr_sale_det_new["dc"] = 0;
				dr_sale_det_new["tot_amt"] = totalAmtSale;
				dr_sale_det_new["tax_type"] = r["tax_type"];
				dr_sale_det_new["scode"] = scodeHead;
				dr_sale_det_new["input_type"] = DataInputPath.ORDER_EXPORT;
				dr_sale_det_new["remarks"] = "반품요청 처리 [요청일: " + dateStr + "]";
				dr_sale_det_new["data_creator"] = GVar.LoginUser.UserCode;
				dr_sale_det_new["data_updater"] = GVar.LoginUser.UserCode;

				// The seq stays 0 when validation or insert fails, and a 0 is still written back
				// by UpdateRtnMidx.
				int newSaleSeq = 0;
				if(saleDetTable.IsValidInput(SaveMode.ADDNEW, dr_sale_det_new)) {
					if(saleDetTable.InsertRow(dr_sale_det_new, saleMasterRow, true, false)) {
						newSaleSeq = GMod.ConvertToInt(dr_sale_det_new["seq"]);
					}
				}

				// 매입 디테일
				double supAmtBuy = 0, vatBuy = 0, totalAmtBuy = 0;
				FnPrice.GetAmtVatTot(qty * price, taxType, buyVatType, out supAmtBuy, out vatBuy, out totalAmtBuy, 0, BizMode.BUY);

				DataTable dtBuyDetEmpty = GVar.Db.GetEmptyDataTable(buyDetTable.TableName);
				DataRow dr_buy_det_new = buyDetTable.GetNewRow(dtBuyDetEmpty);
				dr_buy_det_new["midx"] = existingBuyMidx;
				dr_buy_det_new["pcode"] = r["pcode"];
				dr_buy_det_new["pname"] = r["pname"];
				dr_buy_det_new["pnorm"] = r["pnorm"];
				dr_buy_det_new["qty"] = qty;
				dr_buy_det_new["price"] = price;
				dr_buy_det_new["sup_amt"] = supAmtBuy;
				dr_buy_det_new["vat"] = vatBuy;
				dr_buy_det_new["dc"] = 0;
				dr_buy_det_new["tot_amt"] = totalAmtBuy;
				dr_buy_det_new["tax_type"] = r["tax_type"];
				dr_buy_det_new["scode"] = scodeFranchise;
				dr_buy_det_new["input_type"] = DataInputPath.SALE_AUTO_BUY;
				dr_buy_det_new["remarks"] = "반품요청 처리 [요청일: " + dateStr + "]";
				dr_buy_det_new["data_creator"] = GVar.LoginUser.UserCode;
				dr_buy_det_new["data_updater"] = GVar.LoginUser.UserCode;

				int newBuySeq = 0;
				if(buyDetTable.IsValidInput(SaveMode.ADDNEW, dr_buy_det_new)) {
					if(buyDetTable.InsertRow(dr_buy_det_new, buyMasterRow, true, false)) {
						newBuySeq = GMod.ConvertToInt(dr_buy_det_new["seq"]);
					}
				}

				// 전표 master/seq 연결
				if(existingSaleMidx > 0 || existingBuyMidx > 0) {
					m_dbRtn.UpdateRtnMidx(r, existingSaleMidx, newSaleSeq, existingBuyMidx, newBuySeq);
				}
			}
		}

		/// <summary>
		/// Returns the lowest midx of today's return master for the office and customer with
		/// receipt_yn 0 and no detail that has a positive taxno. Returns -1 when there is none.
		/// </summary>
		private int FindExistingReturnMaster(string _mstTable, string _detTable, int _ccode, int _ocode) {
			string sql = string.Format(
				" SELECT m.midx FROM {0} AS m" +
				" WHERE m.ocode = {1} AND m.ccode = {2}" +
				" AND DATE(m.dealdate) = CURDATE()" +
				" AND m.return_yn = 1 AND m.receipt_yn = 0" +
				" AND NOT EXISTS (SELECT 1 FROM {3} d WHERE d.midx = m.midx AND d.taxno > 0)" +
				" ORDER BY m.midx ASC LIMIT 1",
				_mstTable, _ocode, _ccode, _detTable);
			object val = GVar.Db.ExecuteScalarObject(sql);
			if(val == null || val == System.DBNull.Value) return -1;
			return GMod.ConvertToInt(val);
		}

		private int GetFranchiseOcode(int _ccode) {
			// Reads the customer's office link. Returns 0 when there is no link, which stops
			// voucher creation.
			string sql = "SELECT ocode_to FROM ocustlink WHERE ccode = " + _ccode.ToString();
			object val = GVar.Db.ExecuteScalarObject(sql);
			if(val == null || val == System.DBNull.Value) return 0;
			return GMod.ConvertToInt(val);
		}

		private int GetFranchiseHeadCcode(int _franchiseOcode) {
			// Looks for the link from the franchise office to office 1. Returns 0 when it is
			// missing.
			string sql = "SELECT ccode FROM ocustlink WHERE ocode_from = " + _franchiseOcode.ToString() + " AND ocode_to = 1";
			object val = GVar.Db.ExecuteScalarObject(sql);
			if(val == null || val == System.DBNull.Value) return 0;
			return GMod.ConvertToInt(val);
		}

		private int GetDefaultScode(int _ocode) {
			// Takes the lowest warehouse code of the office as its default. Returns 0 when the
			// office has none.
			string sql = "SELECT MIN(scode) FROM office_x_storehouse WHERE ocode = " + _ocode.ToString();
			object val = GVar.Db.ExecuteScalarObject(sql);
			if(val == null || val == System.DBNull.Value) return 0;
			return GMod.ConvertToInt(val);
		}
		#endregion
	}
}
