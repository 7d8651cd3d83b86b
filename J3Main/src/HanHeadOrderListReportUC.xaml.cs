/*
 * Shows a franchise store's order headers and, for the selected header, its order lines, in two
 * linked grids. Loaded fills the filter combos from saved settings, and ContentRendered checks
 * access and finds the store's customer code. The query builds one SQL string from the date range
 * and the filters and binds the result to dataGrid1. Each change of current row in dataGrid1
 * reloads dataGrid2 for that order's midx. Closing writes the filters, the grid layouts and the
 * row heights back to the user config.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using DevExpress.Xpf.Grid;

using MjLib;

namespace J3Main
{
	/// <summary>
	/// HanHeadOrderListReportUC.xaml에 대한 상호 작용 논리
	/// </summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	public partial class HanHeadOrderListReportUC : MdiChildCommon
	{
		/// <summary>
		/// Header result table, replaced on every query; the old table is disposed before the new
		/// one is bound.
		/// </summary>
		DataTable m_dtMast;
		/// <summary>
		/// Line table for the current header; it is cleared rather than disposed when no header is
		/// selected.
		/// </summary>
		DataTable m_dtDet;
		IConfigManager m_cfgForm;
		IConfigManager m_cfgGrid1;
		IConfigManager m_cfgGrid2;

		/// <summary>
		/// Customer code used to filter headers; it stays 0 until GetStatusYn finds a link row.
		/// </summary>
		int m_iCcode;   //가맹점 코드
		int m_iOcode;   //가맹점 코드

		public HanHeadOrderListReportUC()
		{
			InitializeComponent();

			// Grid configs below are keyed by this config's ID plus "_1" and "_2", so this must be
			// read first.
			m_cfgForm = GMod.GetUserConfig(GetType().Name, 1); //userconfig 읽기
			m_cfgGrid1 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_1");
			m_cfgGrid2 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_2");
		}

		#region Window_Loaded() - 폼로드
		private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
            if (!LoadedCommon(m_cfgForm))
			{
				Close();
				return;
			}

			// The value is stored as the text "True" or "False", and a missing key means
			// unchecked.
			chkIncludeDeleted.IsChecked = (m_cfgForm.GetValue("chkIncludeDeleted", "False") == "True");
			J3Main.Modules.FillComboBoxUtil.Fill(cmbSCHcode, J3Main.DbObject.HanSchedulesOrdMstTable.GetFillComboBoxData(chkIncludeDeleted.IsChecked == true), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL);


			var itemsApprovalType = new List<KeyValuePair<int, string>>();
			itemsApprovalType.Add(new KeyValuePair<int, string>(0, "전체"));
			itemsApprovalType.Add(new KeyValuePair<int, string>(1, "승인건만"));
			itemsApprovalType.Add(new KeyValuePair<int, string>(2, "미승인건만"));
			cmbApprovalType.ItemsSource = itemsApprovalType;
			// The stored index is written by cmbApprovalType_SelectionChanged; default "0" selects
			// 전체, and int.Parse throws on a non-numeric value.
			cmbApprovalType.SelectedIndex = (int.Parse(m_cfgForm.GetValue("cmbApprovalType", "0")));

			var itemsAutoType = new List<KeyValuePair<int, string>>();
			itemsAutoType.Add(new KeyValuePair<int, string>(0, "전체"));
			itemsAutoType.Add(new KeyValuePair<int, string>(1, "자동건만"));
			itemsAutoType.Add(new KeyValuePair<int, string>(2, "수동건만"));
			cmbAutoType.ItemsSource = itemsAutoType;
			cmbAutoType.SelectedIndex = (int.Parse(m_cfgForm.GetValue("cmbAutoType", "0")));

			this.termDate.ToDay();

			// Runs after the combos are filled, because the saved row heights and grid configs are
			// applied here.
			InitSpread();
		}
		#endregion

		#region InitSpread()
		private void InitSpread()
		{
			InitSpread1();
			InitSpread2();

			double dGrid1Height = GMod.ConvertToDouble(m_cfgForm.GetValue("gridrow1Height", "0"));
			double dGrid2Height = GMod.ConvertToDouble(m_cfgForm.GetValue("gridrow2Height", "0"));

			// Heights are saved as pixel ActualHeight but restored as star weights, so only their
			// ratio matters: saved 300 and 200 become 300* and 200*, a 3:2 split. A value of 0
			// means nothing was saved, so the XAML height stays.
			if (dGrid1Height != 0)
			{
				gridrow1.Height = new System.Windows.GridLength(dGrid1Height, System.Windows.GridUnitType.Star);
			}
			if (dGrid2Height != 0)
			{
				gridrow2.Height = new System.Windows.GridLength(dGrid2Height, System.Windows.GridUnitType.Star);
			}

		}
		#endregion

		#region InitSpread1() - 
		private void InitSpread1()
		{
			// Header grid columns below get decimal places from the global quantity and amount
			// options; cnt is a whole count.
			dataGrid1.SetMjStyle(m_cfgGrid1, this, MjWpfControls.MjDataGrid.MjDataGridStyle.DETAIL);

			dataGrid1.SetColumnTypeNumber("cnt", 0, false, false, true, false);
			dataGrid1.SetColumnTypeNumber("sumqty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
			dataGrid1.SetColumnTypeNumber("sum_approval_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
			dataGrid1.SetColumnTypeNumber("sum_distribution_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
			dataGrid1.SetColumnTypeNumber("sumamt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
			dataGrid1.SetColumnTypeNumber("sumvat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
			dataGrid1.SetColumnTypeNumber("sumtot", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
		}
		#endregion

		#region InitSpread2() - 데이터그리드 초기화
		void InitSpread2()
		{
			dataGrid2.SetMjStyle(m_cfgGrid2, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);

			dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
			dataGrid2.SetColumnTypeNumber("approval_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
			dataGrid2.SetColumnTypeNumber("distribution_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
			dataGrid2.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
			dataGrid2.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
			dataGrid2.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
			dataGrid2.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
		}
		#endregion

		#region Window_ContentRendered()
		private void Window_ContentRendered(object sender, System.EventArgs e)
		{
			// 권한 체크
			if (!GVar.Auth.CheckAuth(GetType().Name, J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true, true))
			{
				Close();
				return;
			}


			//본사는 못쓰게 한다.
			if (GVar.LoginUser.OfficeCode == 1)
			{
				System.Windows.MessageBox.Show("해당메뉴는 가맹점전용 메뉴입니다.", "확인");
				Close();
				return;
			}
			// Without a link row the store has no customer code, so the query could not be scoped
			// and the window closes.
			if (!GetStatusYn())
			{
				System.Windows.MessageBox.Show("아직 본사에서 가맹점 등록 전 입니다.\n본사에 요청하여 주십시오.", "확인");
				Close();
				return;
			}

		}
		#endregion

		#region  GetStatusYn() - 가맹점 상태를 가져온다.
		private bool GetStatusYn()
		{
			string strSQL = string.Empty;
			DataTable dt = null;

			// Finds the customer linked to the logged-in office through ocode_to.
			strSQL = "SELECT a.ccode FROM ocustlink AS a";
			strSQL = strSQL + " WHERE";
			strSQL = strSQL + " a.ocode_to = " + GVar.LoginUser.OfficeCode.ToString();

			dt = GVar.Db.GetDataTable(strSQL, true, false);

			if (dt == null)
			{
				return false;
			}
			else
			{
				// A null result or no rows both count as not registered. With several rows, only
				// the first ccode is used.
				if (dt.Rows.Count == 0)
				{
					return false;
				}
				else
				{
					// Sets the customer code that every header query filters on.
					m_iCcode = int.Parse(dt.Rows[0]["ccode"].ToString());

					m_iOcode = GVar.LoginUser.OfficeCode;

					return true;
				}

			}
		}
		#endregion

		#region Window_Closing() - 폼을 닫는다.
		private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
		{
			// Saves the form settings and both grid layouts, then the row heights through
			// SaveColumnDefinition.
			ClosingCommon(m_cfgForm);
			dataGrid1.MjSaveLayout();
			dataGrid2.MjSaveLayout();

			SaveColumnDefinition();
		}
		#endregion

		#region Window_PreviewKeyDown
		private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			switch (e.Key)
			{
				case System.Windows.Input.Key.F5:
					// Shortcuts act only with no modifier keys held. F5 and Escape mark the key
					// handled; F7 and F8 let it keep routing.
					if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
					{
						J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
						e.Handled = true;
					}
					break;
				case System.Windows.Input.Key.F7:
					if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
					{
						J3Main.Modules.ControlsUtil.PerformClick(btnPrint);
					}
					break;
				case System.Windows.Input.Key.F8:
					if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
					{
						J3Main.Modules.ControlsUtil.PerformClick(btnExcel);
					}
					break;

				case System.Windows.Input.Key.Escape:
					if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
					{
						J3Main.Modules.ControlsUtil.PerformClick(btnClose);
						e.Handled = true;
					}
					break;
			}
		}
		#endregion

		#region btnClose_Click() - 닫기
		private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			Close();
		}
		#endregion

		#region btnPrint_Click() - 인쇄
		private void btnPrint_Click(object sender, System.Windows.RoutedEventArgs e)
		{
            //  출력 권한 체크.
            if (!GVar.Auth.GetValue("(GV)PrintYn", J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true))
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068, "");
                return;
            }


			string strCenterText = string.Empty;

			MjWpfControls.MjDataGridPrintContent content = new MjWpfControls.MjDataGridPrintContent();
			content.Header.Title = this.Title;

			if (this.cmbDateType.SelectedIndex == 0) { strCenterText = "(발주기간:"; } else { strCenterText = "(출고예정일:"; }
			content.Header.CenterText = strCenterText + " " + this.termDate.SelectedDate1.ToShortDateString() + " ~ " + this.termDate.SelectedDate2.ToShortDateString();
			content.Header.CenterText += " )";
			content.IsLandscape = false;
			dataGrid1.PrintDialog
			( 
				content, false, null, true);
		}
		#endregion

		#region btnExcel_Click() - 엑셀
		private void btnExcel_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true);
		}
		#endregion

		#region btnQuery_Click() - 조회
		private void btnQuery_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// 조회
			this.Cursor = System.Windows.Input.Cursors.Wait;
			RefreshData_Mast();
			this.Cursor = System.Windows.Input.Cursors.Arrow;
		}
		#endregion

		#region cmbAffCcode_SelectionChanged()
		private void cmbAffCcode_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// No removed item means there was no earlier selection, as when Loaded sets
			// SelectedIndex, so no query runs on that first selection.
			if (e.RemovedItems.Count == 0)
			{
				return;
			}
			else
			{
				J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
			}
		}
		#endregion

		#region cmbDateType_SelectionChanged()
		private void cmbDateType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
			{
				return;
			}
			else
			{
				J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
			}

		}
		#endregion

		#region cmbSCHcode_SelectionChanged()
		private void cmbSCHcode_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
			{
				return;
			}
			else
			{
				J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
			}

		}
		#endregion

		#region chkIncludeDeleted_Changed() - 스케줄삭제포함 변경시
		private void chkIncludeDeleted_Changed(object sender, System.Windows.RoutedEventArgs e)
		{
			// InitializeComponent runs before the constructor assigns m_cfgForm, so a Checked or
			// Unchecked event raised then must do nothing.
			if (m_cfgForm == null)
			{
				return;
			}
			m_cfgForm.SetValue("chkIncludeDeleted", chkIncludeDeleted.IsChecked == true ? "True" : "False");

			// The schedule selection is kept, the list is refilled with or without deleted
			// schedules, and then the same value is selected again.
			object objValue = cmbSCHcode.SelectedValue;

			J3Main.Modules.FillComboBoxUtil.Fill(cmbSCHcode, J3Main.DbObject.HanSchedulesOrdMstTable.GetFillComboBoxData(chkIncludeDeleted.IsChecked == true), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL);

			if (objValue != null)
			{
				cmbSCHcode.SelectedValue = objValue;
			}
		}
		#endregion

		#region cmbApprovalType_SelectionChanged() - 승인유무선택시
		private void cmbApprovalType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
			{
				return;
			}
			else
			{
				// Saves the index so Loaded restores this filter next time; 0 all, 1 approved
				// only, 2 unapproved only.
				m_cfgForm.SetValue("cmbApprovalType", cmbApprovalType.SelectedIndex.ToString());
				J3Main.Modules.ControlsUtil.PerformClick(btnQuery);

			}
		}
		#endregion

		#region cmbAutoType_SelectionChanged() - 발주구분선택시
		private void cmbAutoType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
			{
				return;
			}
			else
			{
				// Same as the approval filter: 0 all, 1 automatic only, 2 manual only.
				m_cfgForm.SetValue("cmbAutoType", cmbAutoType.SelectedIndex.ToString());
				J3Main.Modules.ControlsUtil.PerformClick(btnQuery);

			}
		}
		#endregion






		#region RefreshData_Mast() - 발주서 헤더 내역 조회
		//====================================================================================================
		/// <summary>1) 데이터 조회: 발주서 헤더 내역</summary> 
		//====================================================================================================
		private void RefreshData_Mast()
		{
			#region 발주서 헤더 내역 조회 - sale_ord_m

			string strSQL = string.Empty;

			// Each header row sums its detail lines. The inner join on sale_ord_d drops orders
			// that have no lines, and COUNT(*) counts their lines.
			strSQL = "SELECT";
			strSQL += " m.midx, m.orddate, m.deliverydate, m.ccode,";
			strSQL += " m.remarks, m.print_yn, m.data_created, m.data_creator, m.data_updated, m.data_updater,";
			strSQL += " c.comp_name, c.comp_alias, m.ordstate, m.s_nidx, m.close_datatime, m.auto_order_yn, m.ship_approval,";
			// The left join keeps orders with no schedule, and their schedule name becomes an
			// empty string.
			strSQL += " IFNULL(h.name, '') AS sname,";
			strSQL += " CASE WHEN m.auto_order_yn = 1 THEN CONCAT( '자동발주확정','(', m.data_created,')') ELSE '' END auto_memo,";
			strSQL += " COUNT(*) AS cnt, SUM(d.qty) AS sumqty,";
			// A header whose lines all lack approval_qty shows 0 here, because SUM skips nulls and
			// IFNULL turns the null total into 0.
			strSQL += " IFNULL(SUM(d.approval_qty), 0) AS sum_approval_qty,";
			strSQL += " IFNULL(SUM(d.distribution_qty),0) AS sum_distribution_qty,";
			strSQL += " SUM(d.tot_amt) AS sumtot,";
			strSQL += " SUM(d.sup_amt) AS sumamt, SUM(d.vat) AS sumvat";
			strSQL += " FROM sale_ord_m AS m";
			strSQL += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
			strSQL += " INNER JOIN customers AS c ON m.ccode = c.code";
			strSQL += " LEFT JOIN han_schedules_ord_m AS h ON m.s_nidx = h.nidx";


			// Index 0 filters on order date and index 1 on delivery date, matching the print
			// header labels. BETWEEN takes the text of both picker dates as inclusive bounds.
			string[] dategubun = new string[] { "m.orddate", "m.deliverydate" };
			if (this.cmbDateType.SelectedIndex == 0)
			{
				strSQL += string.Format(" WHERE {0} BETWEEN '{1}' AND '{2}'",
									  dategubun[this.cmbDateType.SelectedIndex],
										this.termDate.Text1, this.termDate.Text2);
			}
			else
			{
				strSQL += string.Format(" WHERE {0} BETWEEN '{1}' AND '{2}'",
									  dategubun[this.cmbDateType.SelectedIndex],
										this.termDate.Text1, this.termDate.Text2);


			}


			//가맹점 전용
			strSQL = strSQL + " AND m.ccode = " + m_iCcode.ToString();

			// Only rows with ocode 1 are listed, the code ContentRendered treats as headquarters.
			strSQL += " AND m.ocode = 1";

			// Index 0 is skipped, so the top item added by TopItemType.ALL puts no schedule filter
			// on the query.
			if (cmbSCHcode.SelectedIndex > 0) { strSQL = strSQL + " AND m.s_nidx = " + cmbSCHcode.SelectedValue.ToString(); }

			if (cmbApprovalType.SelectedIndex == 1)
			{
				strSQL += " AND m.ship_approval = 1";
			}
			else if (cmbApprovalType.SelectedIndex == 2)
			{
				strSQL += " AND m.ship_approval = 0";
			}

			if (cmbAutoType.SelectedIndex == 1)
			{
				strSQL += " AND m.auto_order_yn = 1";
			}
			else if (cmbAutoType.SelectedIndex == 2)
			{
				strSQL += " AND m.auto_order_yn = 0";
			}


			// Every column that is not summed is grouped, so each midx gives exactly one row.
			strSQL += " GROUP BY";
			strSQL += " m.midx, m.orddate, m.deliverydate, m.ccode,";
			strSQL += " m.remarks, m.print_yn, m.data_created, m.data_creator, m.data_updated, m.data_updater,";
			strSQL += " c.comp_name, c.comp_alias, m.ordstate, m.s_nidx, m.close_datatime, m.auto_order_yn, m.ship_approval, h.name";

			// Highest midx first.
			strSQL += " ORDER BY m.midx DESC";

			if (m_dtMast != null) { m_dtMast.Dispose(); }

			m_dtMast = GVar.Db.GetDataTable(strSQL, true, false);

			// Keys the table on midx.
			GVar.Db.CreateTablePrimaryKey(m_dtMast, new string[] { "midx" });

			// datagrid 에 바인드
			dataGrid1.ItemsSource = m_dtMast;
			// An empty result shows a short floating message; otherwise focus moves to the grid
			// for keyboard use.
			if (m_dtMast.Rows.Count == 0)
			{
				MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false, 1000);
			}
			else
			{
				dataGrid1.View.Focus();
			}
			#endregion
		}
		#endregion RefreshData_Mast() - 발주서 헤더 내역 조회

		#region RefreshData_Det() - 발주서 상세 조회
		/// <summary>
		/// 데이터 조회: 발주서 상세 내역
		/// </summary>
		private void RefreshData_Det(System.Data.DataRowView _rowv)
		{
			// The lines are cleared first, so the line grid is empty even when no header row is
			// given.
			ClearDetailGrids();

			if (_rowv == null) { return; }

			// This direct cast needs the midx column to hold an Int32.
			int iMidx = (int)_rowv["midx"];

			RefreshData_Det_Sub(iMidx);
		}

		private void ClearDetailGrids()
		{
			// Clears the rows but keeps the table bound, so dataGrid2 shows an empty grid rather
			// than losing its source.
			if (m_dtDet != null) { m_dtDet.Clear(); }
		}
		#endregion

		#region RefreshData_Det_Sub() - 발주서 상세
		/// <summary>
		/// 데이터 조회: 발주서 상세 내역
		/// </summary>
		/// <param name="_midx">발주서MID</param>
		private void RefreshData_Det_Sub(int _midx)
		{
			StringBuilder sb = new StringBuilder();


			sb.Append("SELECT");
			// Unlike the header sums, a missing approval_qty is shown as the ordered qty, and a
			// missing distribution_qty as 0.
			sb.Append(" a.midx, a.seq, a.pcode, a.pname, a.pnorm, a.qty, IFNULL(a.approval_qty, a.qty) AS  approval_qty, IFNULL(a.distribution_qty,0) AS distribution_qty,");
			sb.Append(" a.price, a.sup_amt, a.vat, a.tot_amt, a.remarks,");
			sb.Append(" p.code1 AS pcode1, p.pce_bcode1, p.packqty, p.bowlpackqty");
			sb.Append(" FROM sale_ord_d AS a");
			sb.Append(" INNER JOIN product_m AS p ON a.pcode = p.code");

			// Lines are listed in seq order for one order header.
			sb.AppendFormat(" WHERE a.midx = {0}", _midx);
			sb.Append(" ORDER BY a.seq");

			string strSQL = sb.ToString();

			if (m_dtDet != null) { m_dtDet.Dispose(); }

			m_dtDet = GVar.Db.GetDataTable(strSQL, true, false);

			dataGrid2.ItemsSource = m_dtDet;

		}
		#endregion

		#region 그리드 상세 높이 고정 - Window_Closing()
		// 그리드 상세 높이 고정
		void SaveColumnDefinition()
		{
			// 높이
			m_cfgForm.SetValue("gridrow1Height", gridrow1.ActualHeight.ToString());
			// Saved as pixels; InitSpread turns them back into star weights on the next load.
			m_cfgForm.SetValue("gridrow2Height", gridrow2.ActualHeight.ToString());
		}
		#endregion


		#region dataGrid1_CurrentItemChanged() - 데이타그리드 포커스 이동시
		/// <summary>
		/// 데이터그리드 포커스 이동시
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
		{
			// Keeps the row selection in step with the current row before the lines reload.
			dataGrid1.RowChangedSelection(e); // 마우스 포커스 연결

			// A null current item, such as after an empty result is bound, only empties the line
			// grid.
			if (e.NewItem == null)
			{
				ClearDetailGrids();
				return;
			}

			// A row that is not a DataRowView arrives here as null and leaves the line grid empty.
			RefreshData_Det(e.NewItem as System.Data.DataRowView);
		}
		#endregion


		#region dataGrid1_CustomUnboundColumnData() - 데이타그리드 사용자 데이타 처리시
		private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
		{
			// Fills the approval-name column from ship_approval: 0 gives 미승인, 1 gives 승인, and
			// DBNull or any other value gives an empty string.
			if (e.IsGetData == true)
			{
				if (e.Column == this.col_ship_approval_name)
				{
					string strApproval_state = string.Empty;
					if (e.GetListSourceFieldValue("ship_approval") != DBNull.Value)
					{
						int ship_approval = Convert.ToInt32(e.GetListSourceFieldValue("ship_approval"));
						if (ship_approval == 0) { strApproval_state = "미승인"; }
						else if (ship_approval == 1) { strApproval_state = "승인"; }
					}
					e.Value = strApproval_state;
				}
			}
		}
		#endregion
	}
}
