/*
 * Shows one person's week as a grid with three rows (plan, results, instructions/reports). It has
 * a label column, one column per day from Sunday to Saturday and a remarks column, and the user
 * can add, edit or delete single cells. RefreshSheet is the hub: it derives the week's Sunday and
 * Saturday from the date picker, reads weeklyplan for day cells and weeklyplanadd for remarks,
 * refills the shared dtTable and rebinds the grid. Save and delete turn the focused cell back into
 * an owner, date and planrow key, where the grid's row handle doubles as planrow. Query, a date
 * edit and an employee lookup each end in a refresh, and the Sunday-column choice is stored in the
 * form config.
 */
using System;
using System.Data;

using System.Windows;
using System.Windows.Input;

using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Grid;
using System.Windows.Controls;

using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;

using System.Data.SqlClient;
using System.Data.OleDb;

using OpenNETCF.Desktop.Communication;

using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main {
	public partial class WeeklyPlanUC : MdiChildCommon {
		private J3Main.DbObject.DepartTable m_dbObject;

		private MjLib.IConfigManager m_cfgForm;
		private MjLib.IConfigManager m_cfgGrid;

		/// <summary>
		/// Raw rows for the shown week: m_dtTable1 from weeklyplan (day cells), m_dtTable2 from
		/// weeklyplanadd (remarks), both replaced on every refresh and keyed on nidx.
		/// </summary>
		DataTable m_dtTable1;
		DataTable m_dtTable2;
		/// <summary>
		/// Bound display table; its columns are added once by MakeDataTable and its rows are
		/// cleared and rebuilt by each RefreshSheet, so MakeDataTable must run before the first
		/// refresh.
		/// </summary>
		private DataTable dtTable = new DataTable();
		/// <summary>
		/// Sunday and Saturday of the picked week: subtracting DayOfWeek (Sunday 0) lands on
		/// Sunday, adding 6 minus it lands on Saturday; for a Wednesday (3) that is 3 days back and
		/// 3 days ahead.
		/// </summary>
		DateTime startdate;
		DateTime lastdate;

		public WeeklyPlanUC() {
			InitializeComponent();

			this.m_dbObject = new J3Main.DbObject.DepartTable(GVar.Db);

			// The form config is looked up by this class's type name, and the grid config is tied
			// to that form config's ID.
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

			startdate = this.dtpDate.DateTime.AddDays(-(int)this.dtpDate.DateTime.DayOfWeek);
			lastdate = this.dtpDate.DateTime.AddDays(6 - (int)this.dtpDate.DateTime.DayOfWeek);
		}

		private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e) {
			// Control 초기화가 안되있을 경우
			if (!InitControls()) {
				this.Close();
				return;
			}
		}
		private void MdiChildCommon_ContentRendered(object sender, EventArgs e) {

			// The English enum name, such as Tuesday, matches the day column names built in
			// MakeDataTable, so the column of the picked date gets focus in the first row.
			string str = dtpDate.DateTime.DayOfWeek.ToString();
			dataGrid1.Focus();

			//시간에 따른 현재 요일 열로 스크롤
			dataGrid1.View.FocusedRowHandle = Convert.ToInt32(0);
			dataGrid1.CurrentColumn = dataGrid1.Columns[str];

		}

		private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e) {
			// Saves the form config, which holds the Sunday setting, then the grid layout.
			ClosingCommon(m_cfgForm);

			dataGrid1.MjSaveLayout();
		}

		private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e) {
			// Each shortcut acts only with no modifier held and runs through the button, so the
			// button's own handler and permission checks apply.
			switch (e.Key) {
				case Key.F2:
				if (Keyboard.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(this.btnSave);
				break;
				case Key.F4:
				if (Keyboard.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(this.btnDel);
				break;
				
				case Key.F5:
				if (Keyboard.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(this.btnQuery);
				break;
				case Key.F7:
				if (Keyboard.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(this.btnPrint);
				break;
				case Key.F8:
				if (Keyboard.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(this.btnExcel);
				break;
			}
		}

		private void btnPrint_Click(object sender, RoutedEventArgs e) {
			// Printing needs the view-or-use right for the print setting; otherwise an information
			// message is shown and nothing prints.
			if (!GVar.Auth.GetValue("(GV)PrintYn", J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true)) {
				MsgBox.ShowInformation(Properties.Resources.Str11068, "");
				return;
			}

			MjDataGridPrintContent printContent = new MjDataGridPrintContent();
			printContent.IsLandscape = true;
			// 240 matches the row height set in InitSpread, so printed rows keep the screen's tall
			// cells.
			printContent.CellHeightSize = 240;
			dataGrid1.PrintDialog(printContent, false, null, true);
		}

		private void btnExcel_Click(object sender, RoutedEventArgs e) {
			GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true);
		}

		private void btnQuery_Click(object sender, RoutedEventArgs e) {
			RefreshSheet();
		}

		private void btnClose_Click(object sender, RoutedEventArgs e) {
			this.Close();
		}

		private void btnDel_Click(object sender, RoutedEventArgs e) {
			//권한 체크
			Type t = Type.GetType("J3Main.WeeklyPlanUC");
			// Delete right is checked under the class name; a false result returns with no further
			// prompt here.
			if (GVar.Auth.CheckAuth(t.Name, J3Main.DbObject.AuthorityType.DEL, false, true, true) == false) return;

			int col = 0;

			// The label column carries no stored entry, so there is nothing to delete.
			if (dataGrid1.CurrentColumn.Header.ToString() == "분류") {
				return;
			}

			//컬럼 선택 인덱스
			if (chkShowSunday.IsChecked == true) {
				col = dataGrid1.CurrentColumn.VisibleIndex;
			} else {
				col = dataGrid1.CurrentColumn.VisibleIndex + 1;
			}

			int charge_code;

			// With an employee picked, only the logged-in user's own entries may be deleted; an
			// empty code falls back to the logged-in user.
			if (this.fbEmployee.Code != "") {
				charge_code = int.Parse(this.fbEmployee.Code);

				if (this.fbEmployee.GetCodeToInt(0) != GVar.LoginUser.UserCode) {
					MsgBox.ShowInformation(Properties.Resources.Str04746, "");
					return;
				}
			} else {
				charge_code = GVar.LoginUser.UserCode;
			}

			// The delete runs only when the user confirms.
			if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, "") == MessageBoxResult.No)
				return;

			// The remarks column is stored in weeklyplanadd, and every other day column in
			// weeklyplan.
			bool isRemark = dataGrid1.CurrentColumn.Header.ToString() == "시장동향";
			string sql = isRemark ? "Delete FROM weeklyplanadd " : "Delete FROM weeklyplan ";
			// The entry is keyed by owner, date and row. The date is the week's Sunday plus col -
			// 1 days (the Sunday itself for remarks), and the focused row handle (0 plan, 1 results, 2 instructions/reports) is
			// the planrow. Example: Sunday hidden, Tuesday column at index 2, col 3, so Sunday + 2
			// days.
			sql += string.Format("WHERE charge_code = {0} AND plandate = '{1}' AND planrow = {2}", charge_code, dtpDate.DateTime.AddDays(-(int)this.dtpDate.DateTime.DayOfWeek).AddDays(isRemark ? 0 : col - 1).ToString("yyyy-MM-dd"), dataGrid1.View.FocusedRowHandle);
			// A negative result ends the handler before the success message and refresh.
			if (GVar.Db.ExecuteNonQuery(sql) < 0)
				return;

			FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this.Owner);
			dataGrid1.View.Focus();
			RefreshSheet();
		}

		private void btnSave_Click(object sender, RoutedEventArgs e) {
			//권한 체크
			Type t = Type.GetType("J3Main.WeeklyPlanUC");
			if (GVar.Auth.CheckAuth(t.Name, J3Main.DbObject.AuthorityType.INPUT, false, true, true) == false) return;

			int col = 0;

			// As with delete, the label column cannot be edited.
			if (this.dataGrid1.CurrentColumn.Header.ToString() == "분류") {
				return;
			}

			if (this.dataGrid1.CurrentCellValue == null) {
				return;
			}
			int focusRowIndex = this.dataGrid1.View.FocusedRowHandle;

			int charge_code;


			//컬럼 선택 인덱스
			if (chkShowSunday.IsChecked == true) {
				col = dataGrid1.CurrentColumn.VisibleIndex;
			} else {
				col = dataGrid1.CurrentColumn.VisibleIndex + 1;
			}
			
			var date = this.dtpDate.DateTime.ToString("yyyy-MM-dd");

			startdate = this.dtpDate.DateTime.AddDays(-(int)this.dtpDate.DateTime.DayOfWeek);

			// Same ownership rule as delete: a picked employee must be the logged-in user,
			// otherwise a message is shown and nothing opens.
			if (this.fbEmployee.Code != "") {
				charge_code = int.Parse(this.fbEmployee.Code);

				if (this.fbEmployee.GetCodeToInt(0) != GVar.LoginUser.UserCode) {
					MsgBox.ShowInformation(Properties.Resources.Str11011, "");
					return;
				}
			} else {
				charge_code = GVar.LoginUser.UserCode;
			}

			e.Handled = true;
			WeeklyPlanSaveWindow useFullPlanWindow = null;
			// The editor gets the mode (ADDNEW for an empty cell, EDIT otherwise), the row handle
			// as planrow, the cell's date and current text. The last argument is 0 for day cells
			// dated startdate plus col - 1, and 1 for remarks dated the week's Sunday.
			if (this.dataGrid1.CurrentColumn.Header.ToString() != "시장동향") {
				if (this.dataGrid1.CurrentCellValue.ToString() == "") {
					useFullPlanWindow = new WeeklyPlanSaveWindow(SaveMode.ADDNEW, focusRowIndex, startdate.AddDays(col - 1).ToString("yyyy-MM-dd"), charge_code, this.dataGrid1.CurrentCellValue.ToString(), 0);
				} else {
					useFullPlanWindow = new WeeklyPlanSaveWindow(SaveMode.EDIT, focusRowIndex, startdate.AddDays(col - 1).ToString("yyyy-MM-dd"), charge_code, this.dataGrid1.CurrentCellValue.ToString(), 0);
				}
			} else {
				if (this.dataGrid1.CurrentCellValue.ToString() == "") {
					useFullPlanWindow = new WeeklyPlanSaveWindow(SaveMode.ADDNEW, focusRowIndex, startdate.ToString("yyyy-MM-dd"), charge_code, this.dataGrid1.CurrentCellValue.ToString(), 1);
				} else {
					useFullPlanWindow = new WeeklyPlanSaveWindow(SaveMode.EDIT, focusRowIndex, startdate.ToString("yyyy-MM-dd"), charge_code, this.dataGrid1.CurrentCellValue.ToString(), 1);

				}
			}
		
			// The grid is reloaded only when the editor closes with a true result.
			if (useFullPlanWindow.ShowDialog() == true) {
				RefreshSheet();
			}
		}


		private bool InitControls() {
			// Order matters: grid styling and the table schema come before the first RefreshSheet.
			// The Sunday setting defaults to false when the config has none, and the employee box
			// is set to the logged-in user so the first query is for them.
			if (!LoadedCommon(m_cfgForm))
				return false;

			InitSpread();
			MakeDataTable();

			this.chkShowSunday.IsChecked = bool.Parse(m_cfgForm.GetValue("일요일보기", false.ToString()));
			if (this.chkShowSunday.IsChecked == true) {
				this.col_Sunday.Visible = true;
			} else {
				this.col_Sunday.Visible = false;

			}
			this.fbEmployee.SetTextCode(GVar.LoginUser.UserCode, GVar.LoginUser.UserName);
		    RefreshSheet();
			return true;
		}

		private void InitSpread() {
			this.dataGrid1.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);

			this.dataGrid1.SetRowHeight(240);
		}

		private void RefreshSheet() {

			startdate = this.dtpDate.DateTime.AddDays(-(int)this.dtpDate.DateTime.DayOfWeek);
			lastdate = this.dtpDate.DateTime.AddDays(6 - (int)this.dtpDate.DateTime.DayOfWeek);
			string dispUserSql;
			string dispUserAddTableSql;

			// Both queries use the inclusive Sunday-to-Saturday range and filter by the picked
			// employee's code, or by the logged-in user when none is picked.
			dispUserSql = "SELECT nidx,charge_code, plandate, planrow, note FROM weeklyplan ";
			dispUserSql += string.Format("WHERE plandate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}' ", startdate, lastdate);
			if (this.fbEmployee.Code != "") {
				dispUserSql = dispUserSql + "AND charge_code = " + this.fbEmployee.GetCodeToInt(0);
			} else {
				dispUserSql = dispUserSql + "AND charge_code = " + GVar.LoginUser.UserCode;
			}

			dispUserAddTableSql = "SELECT nidx,charge_code, plandate, planrow, note FROM weeklyplanadd";
			dispUserAddTableSql += string.Format(" WHERE plandate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}' ", startdate, lastdate);
			if (this.fbEmployee.Code != "") {
				dispUserAddTableSql = dispUserAddTableSql + "AND charge_code = " + this.fbEmployee.GetCodeToInt(0);
			} else {
				dispUserAddTableSql = dispUserAddTableSql + "AND charge_code = " + GVar.LoginUser.UserCode;
			}

			m_dtTable1 = GVar.Db.GetDataTable(dispUserSql);
			GVar.Db.CreateTablePrimaryKey(m_dtTable1, "nidx");

			m_dtTable2 = GVar.Db.GetDataTable(dispUserAddTableSql);
			GVar.Db.CreateTablePrimaryKey(m_dtTable2, "nidx");

			// Each header shows the Korean day name and that day's month.day, counted from the
			// week's Sunday.
			this.col_Sunday.Header = "일요일(" + startdate.AddDays(0).ToString("MM.dd") + ")";
			this.col_Monday.Header = "월요일(" + startdate.AddDays(1).ToString("MM.dd") + ")";
			this.col_Tuesday.Header = "화요일(" + startdate.AddDays(2).ToString("MM.dd") + ")";
			this.col_Wednesday.Header = "수요일(" + startdate.AddDays(3).ToString("MM.dd") + ")";
			this.col_Thursday.Header = "목요일(" + startdate.AddDays(4).ToString("MM.dd") + ")";
			this.col_Friday.Header = "금요일(" + startdate.AddDays(5).ToString("MM.dd") + ")";
			this.col_Saturday.Header = "토요일(" + startdate.AddDays(6).ToString("MM.dd") + ")";

			dtTable.Clear();
			string[] planRemarks;
			planRemarks = new string[3];
			// Each remarks row goes to slot planrow 0, 1 or 2; a later row with the same planrow
			// overwrites an earlier one, and other planrow values are dropped.
			foreach (DataRow dr in m_dtTable2.Rows) {
				for (int i = 0; i < 3; i++) {
					if (dr["planrow"].ToString() == string.Format("{0}", i))
						planRemarks[i] = dr["note"].ToString();
				}
			}

			string[] planSunday;
			string[] planActive;
			string[] planPlan;
			planSunday = new string[7];
			planActive = new string[7];
			planPlan = new string[7];

			// planrow 0 fills the plan array, 1 results and 2 instructions/reports, each indexed
			// by the entry date's DayOfWeek (Sunday 0 to Saturday 6); a slot with no entry stays
			// null.
			foreach (DataRow dr in m_dtTable1.Rows) {
				if (dr["planrow"].ToString() == "0") {
					for (int i = 0; i < 7; i++) {
						DateTime date = Convert.ToDateTime(dr["plandate"].ToString());
						if ((int)date.DayOfWeek == i) {
							planSunday[i] = dr["note"].ToString();
						}
					}
				}
				if (dr["planrow"].ToString() == "1") {
					for (int i = 0; i < 8; i++) {
						DateTime date = Convert.ToDateTime(dr["plandate"].ToString());
						if ((int)date.DayOfWeek == i) {
							planActive[i] = dr["note"].ToString();
						}
					}
				}
				if (dr["planrow"].ToString() == "2") {
					for (int i = 0; i < 8; i++) {
						DateTime date = Convert.ToDateTime(dr["plandate"].ToString());
						if ((int)date.DayOfWeek == i) {
							planPlan[i] = dr["note"].ToString();
						}
					}
				}
			}

			string dispButton;
			// Seven line breaks on each side of the row label place it in the middle of the tall
			// cell.
			dispButton = "\r\n\r\n\r\n\r\n\r\n\r\n\r\n";

			// Row order is significant: the row handles 0, 1 and 2 are written back as planrow by
			// save and delete, so they must stay plan, results, instructions/reports.
			dtTable.Rows.Add(new object[] { dispButton + "계획" + dispButton, planSunday[0], planSunday[1], planSunday[2], planSunday[3], planSunday[4], planSunday[5], planSunday[6], planRemarks[0] });
			dtTable.Rows.Add(new object[] { dispButton + "실적" + dispButton, planActive[0], planActive[1], planActive[2], planActive[3], planActive[4], planActive[5], planActive[6], planRemarks[1] });
			dtTable.Rows.Add(new object[] { dispButton + "지시/보고사항" + dispButton, planPlan[0], planPlan[1], planPlan[2], planPlan[3], planPlan[4], planPlan[5], planPlan[6], planRemarks[2] });

			// DispWeekHead runs after the rebind so the week label follows the current picker
			// date.
			this.dataGrid1.ItemsSource = dtTable;
			DispWeekHead();
		}

		private void chkShowSunday_Checked(object sender, RoutedEventArgs e) {
			if (this.chkShowSunday.IsChecked == true) {
				this.col_Sunday.Visible = true;
			} else {
				this.col_Sunday.Visible = false;
			}
			// The choice is stored under the config key, which InitControls reads on the next
			// load.
			m_cfgForm.SetValue("일요일보기", this.chkShowSunday.IsChecked.ToString());
		}

		private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
			// Double-clicking a cell opens the same add/edit flow as the save button, including
			// its checks.
			ControlsUtil.PerformClick(this.btnSave);
		}

		private void btnPrevWeek_Click(object sender, RoutedEventArgs e) {
			// Moves the picker one week back; the grid refreshes from the picker's change handler.
			this.dtpDate.DateTime = this.dtpDate.DateTime.AddDays(-7);
		}

		private void dtpDate_EditValueChanged(object sender, RoutedEventArgs e) {
			RefreshSheet();
		}

		private void btnNextWeek_Click(object sender, RoutedEventArgs e) {
			this.dtpDate.DateTime = this.dtpDate.DateTime.AddDays(7);
		}

		private void fbEmployee_AfterFind(object sender, bool succ) {
			RefreshSheet();
		}

		private void DispWeekHead() {
			DateTime dtWeek;

			var str = this.lb_week.Content.ToString();

			dtWeek = DateTime.Parse(this.dtpDate.DateTime.ToString("yyyy-MM-01"));
			// The label shows the month and week number computed for the picker date.
			this.lb_week.Content = CalcWeekNumberFromDate(this.dtpDate.DateTime);
		}

		/// <summary>
		/// The week-in-month number is the Korean calendar's week of the year for date, minus the
		/// week of the year for the 1st of the picker's month, plus one. If the 1st falls in week 9
		/// and the date in week 11, the result is the date's month followed by week 3. The caller
		/// passes the picker date, so both dates come from the same month.
		/// </summary>
		private string CalcWeekNumberFromDate(DateTime date) {

			var daysta = string.Empty;
			var str = this.dtpDate.DateTime.ToString("yyyy-MM-01");
			DateTime dtWeek;

			dtWeek = new DateTime();

			DateTime.TryParse(str, out dtWeek);
			var ci = new System.Globalization.CultureInfo("ko-KR");
			var cal = ci.Calendar;
			var calWeekRule = ci.DateTimeFormat.CalendarWeekRule;
			var fdw = ci.DateTimeFormat.FirstDayOfWeek;

			var weekeNumberInYear = cal.GetWeekOfYear(date, calWeekRule, fdw);

			var result = date.ToString("MM");

			var Year1stWeeks = cal.GetWeekOfYear(dtWeek, calWeekRule, fdw);

			var weekeNumber = weekeNumberInYear - Year1stWeeks;

			return result + "월" + (weekeNumber + 1).ToString() + "주차";
		}

		/// <summary>
		/// Column order must match the object arrays in RefreshSheet: label, Sunday through
		/// Saturday, then remarks. The columns are added only once, from InitControls, because
		/// adding a second column with the same name would fail.
		/// </summary>
		void MakeDataTable() {
			DataColumn dtTableColumn = new DataColumn("Type", typeof(string));
			dtTable.Columns.Add(dtTableColumn);

			dtTableColumn = new DataColumn("Sunday", typeof(string));
			dtTable.Columns.Add(dtTableColumn);

			dtTableColumn = new DataColumn("Monday", typeof(string));
			dtTable.Columns.Add(dtTableColumn);

			dtTableColumn = new DataColumn("Tuesday", typeof(string));
			dtTable.Columns.Add(dtTableColumn);

			dtTableColumn = new DataColumn("Wednesday", typeof(string));
			dtTable.Columns.Add(dtTableColumn);

			dtTableColumn = new DataColumn("Thursday", typeof(string));
			dtTable.Columns.Add(dtTableColumn);

			dtTableColumn = new DataColumn("Friday", typeof(string));
			dtTable.Columns.Add(dtTableColumn);

			dtTableColumn = new DataColumn("Saturday", typeof(string));
			dtTable.Columns.Add(dtTableColumn);

			dtTableColumn = new DataColumn("Remarks", typeof(string));
			dtTable.Columns.Add(dtTableColumn);
		}
	}
}
