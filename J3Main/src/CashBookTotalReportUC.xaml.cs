/*
 * Totals cash book amounts per account and per month for one office over a chosen date range, with
 * an optional filter on the transfer flag. A query first lists the distinct months in the range,
 * newest first. The main grid then gets one row per account with its total for the period, and the
 * sub grid gets a single row with total outlay minus income. Both grids gain one numeric column
 * per month, and a second per-month query fills those cells. The month list must load before
 * either grid is built. Grid layouts and the sub-grid row height are saved on close and restored
 * on load.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;

namespace J3Main
{
	[System.ComponentModel.DesignTimeVisible(false)]
	public partial class CashBookTotalReportUC : MdiChildCommon
	{
		/// <summary>
		/// One row per account (acntcode, acntname, total), plus one double column per month that
		/// is added on each refresh.
		/// </summary>
		private DataTable m_dtTable_Main;		// 그리드 DataTable
		/// <summary>
		/// A single row holding the net total, plus the same per-month columns as the main table.
		/// </summary>
		private DataTable m_dtTable_Sub;		// 그리드 DataTable
		/// <summary>
		/// Distinct "yyyy-MM" strings in column smonth, newest first; both grids build their month
		/// columns from it.
		/// </summary>
		private DataTable m_dtTable_Month;		// 월 Table

		private MjLib.IConfigManager m_cfgForm;
		private MjLib.IConfigManager m_cfgGrid;

		public CashBookTotalReportUC()
		{
			InitializeComponent();

			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);					// 사용자 Form 설정 가져오기
			// The grid config is keyed by the form config's ID, so the form config has to be read
			// first.
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());					// 사용자 Spread 설정 가져오기
		}

		#region Window_Loaded()
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			if(LoadedCommon(m_cfgForm) == false)
			{
				Close();
				return;
			}

			GridLengthConverter gridLengthConverter = new GridLengthConverter();

			// The row height is stored as a string and parsed by GridLengthConverter, so "110"
			// (the default) becomes 110 pixels; Window_Closing writes the value back.
			gridRowSub.Height			= (GridLength)gridLengthConverter.ConvertFromString(m_cfgForm.GetValue(this.gridRowSub.Name		, "110").ToString());

			//사무실
			FillComboBoxUtil.Fill(this.cmbOffice, DbObject.OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
			dtpDate.ThisYear();
			InitSpread();
		}
		#endregion

		#region Spread 초기화
		private void InitSpread()
		{
			this.InitSpread_Main();
			this.InitSpread_Sub();
		}

		private void InitSpread_Main()
		{
			dataGrid_Main.SetMjStyle(m_cfgGrid, this);
			// The month columns added in RefreshSheet_Main copy this column's EditSettings and
			// CellStyle, so this formatting must be set before any refresh.
			dataGrid_Main.SetColumnTypeNumber("total", GVar.ConfigDB.OptAmtDecNum, true);
		}

		private void InitSpread_Sub()
		{
			dataGrid_Sub.SetMjStyle(m_cfgGrid, this);
			dataGrid_Sub.SetColumnTypeNumber("total", GVar.ConfigDB.OptAmtDecNum, true);
		}
		#endregion

		#region Window_ContentRendered()
		private void Window_ContentRendered(object sender, System.EventArgs e)
		{
			// Without view permission the form closes. Otherwise a Click is raised on the query
			// button, so the report loads once the content is shown.
			if(GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE) == false)
			{
				Close();
				return;
			}

			btnQuery.RaiseEvent( new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
		}
		#endregion

		#region 폼 종료 사건 - Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
		private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
		{
			ClosingCommon(m_cfgForm);
			dataGrid_Main.MjSaveLayout();
			dataGrid_Sub.MjSaveLayout();

			// Saved as the GridLength's string form so that Window_Loaded can parse it back with
			// GridLengthConverter.
			m_cfgForm.SetValue(this.gridRowSub.Name		, this.gridRowSub.Height.ToString());
		}
		#endregion

		#region Window_PreviewKeyDown
		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// F5, F7, F8 and Escape act only when no modifier key is held. Only F5 and Escape mark
			// the key as handled, so F7 and F8 keep routing after the click. F6 has no action.
			switch (e.Key)
			{
				case Key.F5:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);
						e.Handled = true;
					}
					break;

				case Key.F6:
					break;

				case Key.F7:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						J3Main.Modules.ControlsUtil.PerformClick(this.btnPrint);
					}
					break;

				case Key.F8:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						J3Main.Modules.ControlsUtil.PerformClick(this.btnExcel);
					}
					break;

				case Key.Escape:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						J3Main.Modules.ControlsUtil.PerformClick(this.btnClose);
						e.Handled = true;
					}
					break;
			}
		}
		#endregion

		#region 닫기 버튼 - private void btnClose_Click(object sender, RoutedEventArgs e)
		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
		#endregion

		#region 출력 버튼 / private void btnPrint_Click(object sender, RoutedEventArgs e)
		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			// Printing needs the "(GV)PrintYn" authority; only the main grid is printed, in
			// landscape.
			if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE) == false)
			{
				MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068);
				return;
			}

			var printContent = new MjWpfControls.MjDataGridPrintContent();
			printContent.Header.Title = "기간별 경비계정별 집계";
			printContent.IsLandscape = true;

			dataGrid_Main.PrintDialog(printContent, false, null);
		}
		#endregion

		#region 엑셀 버튼 - private void btnExcel_Click(object sender, RoutedEventArgs e)
		private void btnExcel_Click(object sender, RoutedEventArgs e)
		{
			// Only the main grid is exported; the sub grid's net totals are not included.
			GMod.ExportToExcel(dataGrid_Main);
		}
		#endregion

		#region 조회 버튼 - private void btnQuery_Click(object sender, RoutedEventArgs e)
		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			RefreshSheet();
		}

		private void RefreshSheet()
		{
			// The month list must be loaded first, because RefreshSheet_Main and RefreshSheet_Sub
			// both build their month columns from m_dtTable_Month.
			this.Cursor = System.Windows.Input.Cursors.Wait;

			// 월 데이터 조회
			RefreshSheet_Month();

			RefreshSheet_Main();

			RefreshSheet_Sub();

			this.Cursor = System.Windows.Input.Cursors.Arrow;
		}

		// 사무실 코드를 숫자로만 쿼리에 넣는다
		private string GetOfficeCodeSql()
		{
			long officeCode;
			// The selected value is turned into a string and parsed as a long, so "12" yields
			// "12". A null or non-numeric value yields "NULL", and because "a.ocode = NULL"
			// matches no row in SQL, every query then comes back empty.
			if (long.TryParse(Convert.ToString(this.cmbOffice.SelectedValue), out officeCode)) return officeCode.ToString();
			return "NULL";
		}

		private void RefreshSheet_Main()
		{
			int i = 0;

			this.Cursor = System.Windows.Input.Cursors.Wait;

			// The grid is unbound before its columns are changed, so it does not react to the
			// column list while that list is rebuilt.
			this.dataGrid_Main.ItemsSource = null;
			this.dataview_Main.FormatConditions.Clear();	// 조건부 서식을 제거
			this.dataGrid_Main.Columns.BeginUpdate();

			// 컬럼 추가
			int intCol = this.dataGrid_Main.Columns.Count - 1;

			// 딸려 있는 컬럼 제외하고 삭제
			for (i = intCol; i > 3; i--)
			{
				// Removes columns from the last one down to index 4, so the first four fixed
				// columns stay. For example, 4 fixed columns plus 3 month columns give intCol 6,
				// and indexes 6, 5 and 4 are removed.
				this.dataGrid_Main.Columns.RemoveAt(i);
			}
			this.dataGrid_Main.Columns.EndUpdate();

			// This replaces m_dtTable_Main with a fresh table, so it must run before the month
			// DataColumns below are added to that table.
			RefreshSheet_Main_1();

			this.dataview_Main.FormatConditions.Clear();	// 조건부 서식을 제거

			// 컬럼 추가
			this.dataGrid_Main.Columns.BeginUpdate();
			// Each month gets a grid column and a DataColumn with the same "yyyy-MM" name, and
			// that shared name is what binds them. DefaultValue 0 makes accounts with no activity
			// in a month show 0.
			if (m_dtTable_Month != null && m_dtTable_Month.Rows.Count > 0)
			{
				for (i = 0; i < m_dtTable_Month.Rows.Count; i++)
				{
					DataRow dr_month = m_dtTable_Month.Rows[i];
					var newColumn = new DevExpress.Xpf.Grid.GridColumn();
					newColumn.Header = dr_month["smonth"].ToString();
					newColumn.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
					newColumn.FieldName = dr_month["smonth"].ToString();
					// Columns are named colM_0, colM_1 and so on, by their position in the month
					// list.
					newColumn.Name = "colM_" + i.ToString();
					newColumn.VisibleIndex = intCol++;
					newColumn.EditSettings = this.dataGrid_Main.Columns["total"].EditSettings;
					newColumn.CellStyle = this.dataGrid_Main.Columns["total"].CellStyle;
					this.dataGrid_Main.Columns.Add(newColumn);

					DataColumn dc = new DataColumn(newColumn.FieldName, typeof(double));
					dc.DefaultValue = 0;
					this.m_dtTable_Main.Columns.Add(dc);
				}
			}
			this.dataGrid_Main.Columns.EndUpdate();

			// The per-month fill runs only when there is at least one account row to write into.
			if (this.m_dtTable_Main != null && this.m_dtTable_Main.Rows.Count > 0)
			{
				Add_Main_Table();
			}
			this.Cursor = System.Windows.Input.Cursors.Arrow;
		}

		#region 월 리스트
		/// <summary>
		/// substr(sdate, 1, 7) keeps the "yyyy-MM" part of a "yyyy-MM-dd" date string, so grouping
		/// by it gives one row per month that has cash book entries.
		/// </summary>
		private void RefreshSheet_Month()
		{
			string query = string.Empty;
			this.m_dtTable_Month = null;

			query = "SELECT";
			query += " substr(a.sdate, 1, 7) AS smonth";
			query += " FROM cashbook AS a";
			query += " INNER JOIN cashbook_accounts AS b ON a.acntcode = b.code";
			query += " WHERE a.ocode = " + GetOfficeCodeSql();
			// BETWEEN includes both ends, with Text1 as the start and Text2 as the end, each
			// formatted as yyyy-MM-dd.
			query += string.Format(" AND a.sdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);

			// Index 1 keeps only rows where transfer is true, and index 2 keeps only rows where
			// transfer is 0. Any other index adds no filter. Every query in this class uses the
			// same rule.
			switch (this.cmbTransfer.SelectedIndex)
			{
				case 1:
					query += " AND a.transfer = true";
					break;

				case 2:
					query += " AND a.transfer = 0";
					break;
			}

			query += " GROUP BY substr(a.sdate, 1, 7)";
			query += " ORDER BY substr(a.sdate, 1, 7) DESC";

			this.m_dtTable_Month = GVar.Db.GetDataTable(query, true);
		}
		#endregion

		#region 조회 그리드
		private void RefreshSheet_Main_1()
		{
			string query = string.Empty;

			// Sums income per account (only rows where income is nonzero), unions that with outlay
			// per account, then sums the two, so total is income plus outlay. For example, an
			// account with 100 income and 30 outlay shows 130.
			query = "SELECT a.acntcode, a.name AS acntname, SUM(a.total) AS total";
			query += " FROM";
			query += " (SELECT";
			query += " a.acntcode, b.name, SUM(a.income) AS total";
			query += " FROM cashbook AS a";
			query += " INNER JOIN cashbook_accounts AS b ON a.acntcode = b.code";
			query += " WHERE";
			query += " a.income <> 0";
			query += " AND a.ocode = " + GetOfficeCodeSql();
			query += string.Format(" AND a.sdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);

			switch (this.cmbTransfer.SelectedIndex)
			{
				case 1:
					query += " AND a.transfer = true";
					break;

				case 2:
					query += " AND a.transfer = 0";
					break;
			}

			query += " GROUP BY a.acntcode, b.name";
			query += " UNION all";
			query += " SELECT";
			query += " a.acntcode, b.name, SUM(a.outlay) AS total";
			query += " FROM cashbook AS a";
			query += " INNER JOIN cashbook_accounts AS b ON a.acntcode = b.code";
			query += " WHERE";
			query += " a.outlay <> 0";
			query += " AND a.ocode = " + GetOfficeCodeSql();
			query += string.Format(" AND a.sdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);

			switch (this.cmbTransfer.SelectedIndex)
			{
				case 1:
					query += " AND a.transfer = true";
					break;

				case 2:
					query += " AND a.transfer = 0";
					break;
			}

			query += " GROUP BY a.acntcode, b.name) AS a";
			query += " GROUP BY a.acntcode, a.name";
			query += " ORDER BY a.acntcode";

			this.m_dtTable_Main = GVar.Db.GetDataTable(query, true);

			if (this.m_dtTable_Main != null) this.m_dtTable_Main.Dispose();

			this.m_dtTable_Main = GVar.Db.GetDataTable(query, true);
			// The grid is bound before the caller adds the month columns; those columns get their
			// values in Add_Main_Table.
			this.dataGrid_Main.ItemsSource = this.m_dtTable_Main;
		}

		private void Add_Main_Table()
		{
			string query = string.Empty;
			DataTable dtTable = null;

			// Uses the same union as RefreshSheet_Main_1 but also groups by month, so each result
			// row is one account's total for one month.
			query = "SELECT a.smonth, a.acntcode, a.name AS acntname, SUM(a.total) AS total";
			query += " FROM";
			query += " (SELECT";
			query += " substr(a.sdate, 1, 7) AS smonth, a.acntcode, b.name, SUM(a.income) AS total";
			query += " FROM cashbook AS a";
			query += " INNER JOIN cashbook_accounts AS b ON a.acntcode = b.code";
			query += " WHERE";
			query += " a.income <> 0";
			query += " AND a.ocode = " + GetOfficeCodeSql();
			query += string.Format(" AND a.sdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);

			switch (this.cmbTransfer.SelectedIndex)
			{
				case 1:
					query += " AND a.transfer = true";
					break;

				case 2:
					query += " AND a.transfer = 0";
					break;
			}

			query += " GROUP BY substr(a.sdate, 1, 7), a.acntcode, b.name";
			query += " UNION all";
			query += " SELECT";
			query += " substr(a.sdate, 1, 7) AS smonth, a.acntcode, b.name, SUM(a.outlay) AS total";
			query += " FROM cashbook AS a";
			query += " INNER JOIN cashbook_accounts AS b ON a.acntcode = b.code";
			query += " WHERE";
			query += " a.outlay <> 0";
			query += " AND a.ocode = " + GetOfficeCodeSql();
			query += string.Format(" AND a.sdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);

			switch (this.cmbTransfer.SelectedIndex)
			{
				case 1:
					query += " AND a.transfer = true";
					break;

				case 2:
					query += " AND a.transfer = 0";
					break;
			}

			query += " GROUP BY substr(a.sdate, 1, 7), a.acntcode, b.name) AS a";
			query += " GROUP BY a.smonth, a.acntcode, a.name";
			query += " ORDER BY a.smonth desc, a.acntcode";

			dtTable = GVar.Db.GetDataTable(query, true);

			int i = 0;
			int j = 0;
			if (dtTable != null && dtTable.Rows.Count > 0)
			{
				for (i = 0; i < dtTable.Rows.Count; i++)
				{
					DataRow dr = dtTable.Rows[i];
					// Looks up the main-table rows whose acntcode matches this month-and-account
					// row.
					DataRow[] valDataRow = this.m_dtTable_Main.Select(" acntcode = " + dr["acntcode"].ToString());

					if (valDataRow.Length > 0)
					{
						for (j = 0; j < valDataRow.Length; j++)
						{
							// Cells are written only for months that have a column. The months
							// come from the same office, date and transfer filters as the month
							// list.
							if (m_dtTable_Main.Columns.Contains(dr["smonth"].ToString()))
							{
								// Replaces the default 0 with the month's total. For example, a
								// row for account 5 with total 40 puts 40 in that month's column
								// on account 5's row.
								if (valDataRow[j][dr["smonth"].ToString()] != null) valDataRow[j][dr["smonth"].ToString()] = dr["total"];
							}
						}
					}
				}
			}
		}
		#endregion

		#region 합계 그리드
		private void RefreshSheet_Sub()
		{
			int i = 0;

			this.Cursor = System.Windows.Input.Cursors.Wait;

			this.dataGrid_Sub.ItemsSource = null;
			this.dataview_Sub.FormatConditions.Clear();	// 조건부 서식을 제거
			this.dataGrid_Sub.Columns.BeginUpdate();

			// 컬럼 추가
			int intCol = this.dataGrid_Sub.Columns.Count - 1;

			// 딸려 있는 컬럼 제외하고 삭제
			for (i = intCol; i > 1; i--)
			{
				// Removes columns from the last one down to index 2, so the first two fixed
				// columns stay.
				this.dataGrid_Sub.Columns.RemoveAt(i);
			}
			this.dataGrid_Sub.Columns.EndUpdate();

			// This replaces m_dtTable_Sub, so it must run before the month DataColumns below are
			// added.
			RefreshSheet_Sub_1();

			this.dataview_Sub.FormatConditions.Clear();	// 조건부 서식을 제거

			// 컬럼 추가
			this.dataGrid_Sub.Columns.BeginUpdate();
			if (m_dtTable_Month != null && m_dtTable_Month.Rows.Count > 0)
			{
				for (i = 0; i < m_dtTable_Month.Rows.Count; i++)
				{
					DataRow dr_month = m_dtTable_Month.Rows[i];
					var newColumn = new DevExpress.Xpf.Grid.GridColumn();
					newColumn.Header = dr_month["smonth"].ToString();
					newColumn.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
					newColumn.FieldName = dr_month["smonth"].ToString();
					newColumn.Name = "colM_" + i.ToString();
					newColumn.VisibleIndex = intCol++;
					newColumn.EditSettings = this.dataGrid_Sub.Columns["total"].EditSettings;
					newColumn.CellStyle = this.dataGrid_Sub.Columns["total"].CellStyle;
					this.dataGrid_Sub.Columns.Add(newColumn);

					DataColumn dc = new DataColumn(newColumn.FieldName, typeof(double));
					dc.DefaultValue = 0;
					this.m_dtTable_Sub.Columns.Add(dc);
				}
			}
			this.dataGrid_Sub.Columns.EndUpdate();

			// The aggregate query has no GROUP BY and so returns one row. Add_Sub_Table writes
			// into Rows[0], so it runs only when exactly that one row exists.
			if (this.m_dtTable_Sub != null && this.m_dtTable_Sub.Rows.Count == 1)
			{
				Add_Sub_Table();
			}
			this.Cursor = System.Windows.Input.Cursors.Arrow;
		}

		private void RefreshSheet_Sub_1()
		{
			string query = string.Empty;

			// The income branch yields (income, 0) and the outlay branch yields (0, outlay), so
			// the outer sums give outlay minus income. For example, income 100 and outlay 250 give
			// 150. If a branch matches no rows its SUM is NULL, but the other branch's literal 0
			// keeps each outer SUM defined.
			query = "SELECT SUM(a.outlay) - SUM(a.income) AS total";
			query += " FROM";
			query += " (SELECT";
			query += " SUM(a.income) AS income,";
			query += " 0 as outlay";
			query += " FROM cashbook AS a";
			query += " INNER JOIN cashbook_accounts AS b ON a.acntcode = b.code";
			query += " WHERE";
			query += " a.income <> 0";
			query += " AND a.ocode = " + GetOfficeCodeSql();
			query += string.Format(" AND a.sdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);

			switch (this.cmbTransfer.SelectedIndex)
			{
				case 1:
					query += " AND a.transfer = true";
					break;

				case 2:
					query += " AND a.transfer = 0";
					break;
			}

			query += " UNION all";
			query += " SELECT";
			query += " 0 as income,";
			query += " SUM(a.outlay) AS outlay";
			query += " FROM cashbook AS a";
			query += " INNER JOIN cashbook_accounts AS b ON a.acntcode = b.code";
			query += " WHERE";
			query += " a.outlay <> 0";
			query += " AND a.ocode = " + GetOfficeCodeSql();
			query += string.Format(" AND a.sdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);

			switch (this.cmbTransfer.SelectedIndex)
			{
				case 1:
					query += " AND a.transfer = true";
					break;

				case 2:
					query += " AND a.transfer = 0";
					break;
			}

			query += " ) AS a";

			this.m_dtTable_Sub = GVar.Db.GetDataTable(query, true);

			if (this.m_dtTable_Sub != null) this.m_dtTable_Sub.Dispose();

			this.m_dtTable_Sub = GVar.Db.GetDataTable(query, true);
			this.dataGrid_Sub.ItemsSource = this.m_dtTable_Sub;
		}

		private void Add_Sub_Table()
		{
			string query = string.Empty;
			DataTable dtTable = null;

			// Gives the same net outlay-minus-income figure as RefreshSheet_Sub_1, but grouped by
			// month, one row per "yyyy-MM".
			query = "SELECT a.smonth, SUM(a.outlay) - SUM(a.income) AS total";
			query += " FROM";
			query += " (SELECT";
			query += " substr(a.sdate, 1, 7) AS smonth,";
			query += " SUM(a.income) AS income,";
			query += " 0 as outlay";
			query += " FROM cashbook AS a";
			query += " INNER JOIN cashbook_accounts AS b ON a.acntcode = b.code";
			query += " WHERE";
			query += " a.income <> 0";
			query += " AND a.ocode = " + GetOfficeCodeSql();
			query += string.Format(" AND a.sdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);

			switch (this.cmbTransfer.SelectedIndex)
			{
				case 1:
					query += " AND a.transfer = true";
					break;

				case 2:
					query += " AND a.transfer = 0";
					break;
			}

			query += " GROUP BY substr(a.sdate, 1, 7)";
			query += " UNION all";
			query += " SELECT";
			query += " substr(a.sdate, 1, 7) AS smonth,";
			query += " 0 as income,";
			query += " SUM(a.outlay) AS outlay";
			query += " FROM cashbook AS a";
			query += " INNER JOIN cashbook_accounts AS b ON a.acntcode = b.code";
			query += " WHERE";
			query += " a.outlay <> 0";
			query += " AND a.ocode = " + GetOfficeCodeSql();
			query += string.Format(" AND a.sdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);

			switch (this.cmbTransfer.SelectedIndex)
			{
				case 1:
					query += " AND a.transfer = true";
					break;

				case 2:
					query += " AND a.transfer = 0";
					break;
			}

			query += " GROUP BY substr(a.sdate, 1, 7)) AS a";
			query += " GROUP BY a.smonth";
			query += " ORDER BY a.smonth DESC";


			dtTable = GVar.Db.GetDataTable(query, true);

			int i = 0;
			if (dtTable != null && dtTable.Rows.Count > 0)
			{
				for (i = 0; i < dtTable.Rows.Count; i++)
				{
					DataRow dr = dtTable.Rows[i];

					// The net total for each month goes into that month's column on the table's
					// only row.
					if (m_dtTable_Sub.Columns.Contains(dr["smonth"].ToString()))
					{
						if (m_dtTable_Sub.Rows[0][dr["smonth"].ToString()] != null) m_dtTable_Sub.Rows[0][dr["smonth"].ToString()] = dr["total"];
					}
				}
			}
		}
		#endregion
		#endregion

		#region 기타 버튼 / private void cmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
		private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// When nothing was deselected, as with the first selection made when the combo is
			// filled, no query runs; later changes re-run the report.
			if (e.RemovedItems.Count == 0) return;
			J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);
		}

		private void cmbTransfer_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0) return;
			// Raises Click directly, the same effect as PerformClick, so any change of the
			// transfer filter after the first selection reloads both grids.
			this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
		}
		#endregion
	}
}
