/*
 * Shows the logged-in employee's sales in two tabs. The first tab, dataGrid1, sums quantities and
 * amounts per customer and item. The second tab, dataGrid2, lists each sale line. The constructor
 * loads the form and grid settings, Window_Loaded formats the grids and the period, and
 * Window_ContentRendered checks view rights and looks up m_emplNo, which both queries then use to
 * restrict customers and products within the login office. Query, print and Excel export all act
 * on whichever tab is selected, and both grid layouts are saved on closing.
 */
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
	[DesignTimeVisible(false)]
	public partial class Custom14596ReportUC : MdiChildCommon
	{
		/// <summary>
		/// Per-user form settings keyed by the class name; its ID is also the key for the grid
		/// settings below.
		/// </summary>
		private IConfigManager m_cfgForm;

		private IConfigManager m_cfgGrid;

		/// <summary>
		/// Employee number of the logged-in user, set once in Window_ContentRendered and used as
		/// the filter value in both queries and in the customer finder.
		/// </summary>
		private string m_emplNo;

		public Custom14596ReportUC()
		{
			InitializeComponent();
			// The form settings must be fetched first because m_cfgGrid is looked up by
			// m_cfgForm's ID.
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// If the common load step fails, the window closes before either grid is configured.
			if (!InitControls())
			{
				Close();
			}
		}

		private bool InitControls()
		{
			if (!this.LoadedCommon(m_cfgForm))
			{
				return false;
			}
			InitSpread1();
			InitSpread2();
			termDate.ToDay();
			return true;
		}

		private void InitSpread1()
		{
			// Both grids share m_cfgGrid. Quantity, price and amount columns take their decimal
			// places from the database configuration.
			dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);
			dataGrid1.SetColumnTypeNumber("sumqty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
			dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
			dataGrid1.SetColumnTypeNumber("sumsup", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
			dataGrid1.SetColumnTypeNumber("sumvat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
			dataGrid1.SetColumnTypeNumber("sumtot", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
		}

		private void InitSpread2()
		{
			dataGrid2.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);
			dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
			dataGrid2.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
			dataGrid2.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
			dataGrid2.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
			dataGrid2.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
		}

		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// On failure the method returns right after Close, so the employee lookup and finder
			// setup never run.
			if (!GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.VIEW_OR_USE, false, true, true))
			{
				Close();
				return;
			}
			m_emplNo = GVar.Db.ExecuteScalar($"SELECT empl_no FROM employees WHERE code = {GVar.LoginUser.UserCode}", false);
			// An empty employee number makes the window unusable: it shows a message and closes
			// instead of configuring the customer finder.
			if (m_emplNo == string.Empty)
			{
				MsgBox.ShowInformation("사원번호가 입력되지 않아 이 창을 사용할 수 없습니다. 관리자에게 문의바랍니다.", "");
				Close();
			}
			else
			{
				// The finder is limited to sales customers of the login office with single
				// selection, and it receives the custom tag and m_emplNo so it can apply the same
				// employee restriction as the queries.
				CustomersFindWindow.Params params1 = new CustomersFindWindow.Params(string.Empty);
				params1.BizMode = BizMode.SALE;
				params1.Ocode = GVar.LoginUser.OfficeCode;
				params1.IsAllowMultiSelect = false;
				params1.CustomExtra1 = "C14596";
				params1.CustomExtra2 = m_emplNo;
				fbCustomer.Parms = params1;
			}
		}

		private void Window_Closing(object sender, ItemCancelEventArgs e)
		{
			// The common closing step runs first, then each grid saves its own column layout.
			this.ClosingCommon(m_cfgForm);
			dataGrid1.MjSaveLayout();
			dataGrid2.MjSaveLayout();
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Every shortcut fires only when no modifier key is held; F6 is matched but left
			// unhandled, so it passes on like any other key.
			switch (e.Key)
			{
			case Key.F5:
				if ((int)e.KeyboardDevice.Modifiers == 0)
				{
					ControlsUtil.PerformClick(btnQuery);
					e.Handled = true;
				}
				break;
			case Key.F7:
				if ((int)e.KeyboardDevice.Modifiers == 0)
				{
					ControlsUtil.PerformClick(btnPrint);
					e.Handled = true;
				}
				break;
			case Key.F8:
				if ((int)e.KeyboardDevice.Modifiers == 0)
				{
					ControlsUtil.PerformClick(btnExcel);
					e.Handled = true;
				}
				break;
			case Key.F6:
				break;
			case Key.Escape:
				if ((int)e.KeyboardDevice.Modifiers == 0)
				{
					ControlsUtil.PerformClick(btnClose);
					e.Handled = true;
				}
				break;
			}
		}

		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			DateTime dateTime = new DateTime(2021, 12, 1);
			// A start date before the fixed cutoff is not queried. The start date is reset to the
			// cutoff and the user must press Query again.
			if (termDate.SelectedDate1.CompareTo(dateTime) < 0)
			{
				MsgBox.ShowInformation("2021년 12월 1일 이전내역은 조회할 수 없습니다.", "");
				termDate.SelectedDate1 = dateTime;
			}
			else if (tabMain.SelectedIndex == 0)
			{
				RefreshSheet();
			}
			else
			{
				RefreshSheet2();
			}
		}

		/// <summary>
		/// Doubles single quotes so a value stays inside the quoted SQL literals below, e.g. O'Neil
		/// becomes O''Neil. Null stays null, which AppendFormat writes as an empty string.
		/// </summary>
		private static string SqlText(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Groups sale lines by customer and by item name, spec and price, summing quantity,
		/// supply, VAT and total.
		/// </summary>
		private void RefreshSheet()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("SELECT m.ccode");
			stringBuilder.Append(", c.comp_sn, c.comp_name");
			stringBuilder.Append(", d.pname, d.pnorm, d.price");
			stringBuilder.Append(", SUM(d.qty) AS sumqty, SUM(d.sup_amt) AS sumsup, SUM(d.vat) AS sumvat, SUM(d.tot_amt) AS sumtot");
			stringBuilder.Append(", c.user_define5 AS comp_classification, c.user_define6 AS comp_shape, c.user_define7 AS user_comp_name");
			stringBuilder.Append(" FROM sale_m AS m");
			stringBuilder.Append(" INNER JOIN sale_d d ON m.midx = d.midx");
			stringBuilder.Append(" INNER JOIN customers c ON m.ccode = c.code");
			stringBuilder.Append(" INNER JOIN product_m p ON d.pcode = p.code");
			stringBuilder.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", SqlText(termDate.Text1), SqlText(termDate.Text2));
			if (fbCustomer.Code != string.Empty)
			{
				stringBuilder.AppendFormat(" AND m.ccode = '{0}'", SqlText(fbCustomer.Code));
			}
			else
			{
				stringBuilder.AppendFormat(" AND c.user_define8 = '{0}'", SqlText(m_emplNo));
			}
			stringBuilder.AppendFormat(" AND p.user_define8 = '{0}'", SqlText(m_emplNo));
			// The office code is written without quotes, as a numeric comparison.
			stringBuilder.AppendFormat(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode);
			stringBuilder.Append(" GROUP BY m.ccode");
			stringBuilder.Append(", c.comp_sn, c.comp_name");
			stringBuilder.Append(", d.pname, d.pnorm, d.price");
			// Sorting by customer name first keeps each customer's rows together, which the
			// per-comp_name subtotal rows at the end rely on.
			stringBuilder.Append(" ORDER BY c.comp_name, c.comp_sn, d.pname, d.pnorm, d.price");
			string sqlQry = stringBuilder.ToString();
			DataTable dataTable = GVar.Db.GetDataTable(sqlQry, true, false);
			// The table is bound even when empty, so rows from an earlier query are cleared before
			// the no-rows message.
			dataGrid1.ItemsSource = dataTable;
			if (dataTable.Rows.Count == 0)
			{
				FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
				return;
			}
			string[] totalColumns = new string[4] { "sumqty", "sumsup", "sumvat", "sumtot" };
			dataGrid1.AddSubTotalRowSingleIndicate(dataTable, "comp_name", totalColumns, Properties.Resources.Str04549, "", false);
			dataGrid1.View.Focus();
		}

		private void RefreshSheet2()
		{
			// Uses the same filters as RefreshSheet but returns individual sale lines instead of
			// sums.
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("SELECT m.dealdate, m.midx");
			stringBuilder.Append(", c.comp_sn, c.comp_name");
			stringBuilder.Append(", d.pname, d.pnorm, d.price");
			stringBuilder.Append(", d.qty, d.sup_amt, d.vat, d.tot_amt");
			stringBuilder.Append(", c.user_define5 AS comp_classification, c.user_define6 AS comp_shape, c.user_define7 AS user_comp_name");
			stringBuilder.Append(" FROM sale_m AS m");
			stringBuilder.Append(" INNER JOIN sale_d d ON m.midx = d.midx");
			stringBuilder.Append(" INNER JOIN customers c ON m.ccode = c.code");
			stringBuilder.Append(" INNER JOIN product_m p ON d.pcode = p.code");
			stringBuilder.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", SqlText(termDate.Text1), SqlText(termDate.Text2));
			if (fbCustomer.Code != string.Empty)
			{
				stringBuilder.AppendFormat(" AND m.ccode = '{0}'", SqlText(fbCustomer.Code));
			}
			else
			{
				stringBuilder.AppendFormat(" AND c.user_define8 = '{0}'", SqlText(m_emplNo));
			}
			stringBuilder.AppendFormat(" AND p.user_define8 = '{0}'", SqlText(m_emplNo));
			stringBuilder.AppendFormat(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode);
			// Ordering by slip and then line sequence keeps each slip's lines contiguous for the
			// per-midx subtotals.
			stringBuilder.Append(" ORDER BY m.dealdate, m.midx, d.seq");
			string sqlQry = stringBuilder.ToString();
			DataTable dataTable = GVar.Db.GetDataTable(sqlQry, true, false);
			dataGrid2.ItemsSource = dataTable;
			if (dataTable.Rows.Count == 0)
			{
				FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
				return;
			}
			string[] totalColumns = new string[4] { "qty", "sup_amt", "vat", "tot_amt" };
			// Subtotal rows are added per slip (midx), with comp_name passed as an extra column
			// for those rows.
			dataGrid2.AddSubTotalRowSingleIndicate(dataTable, "midx", totalColumns, Properties.Resources.Str04549, "comp_name", false);
			dataGrid2.View.Focus();
		}

		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			// Printing needs a separate print permission besides the view right checked on
			// opening.
			if (!GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE, false, true))
			{
				MsgBox.ShowInformation(Properties.Resources.Str11068, "");
				return;
			}
			TabItem tabItem = (TabItem)tabMain.SelectedItem;
			MjDataGrid val = null;
			// Chooses the grid with the same tab rule as the query: index 0 uses dataGrid1, and
			// any other index uses dataGrid2.
			val = ((tabMain.SelectedIndex != 0) ? dataGrid2 : dataGrid1);
			MjDataGridPrintContent val2 = new MjDataGridPrintContent();
			// The title becomes the window title followed by the tab header in parentheses, and
			// the centre text shows the selected period.
			val2.Header.Title = $"{Title}({tabItem.Header.ToString()})";
			val2.Header.LeftText = GVar.LoginUser.OfficeName;
			val2.Header.CenterText = string.Format(Properties.Resources.Str04019, termDate.Text1, termDate.Text2);
			val.PrintDialog(val2, false, null, true);
		}

		private void btnExcel_Click(object sender, RoutedEventArgs e)
		{
			// Four hidden columns are shown and positioned only for the export, then hidden again.
			// Each one placed at index 0 pushes the earlier ones right, so the final order is
			// classification, shape, user company name.
			if (tabMain.SelectedIndex == 0)
			{
				col_comp_classification.Visible = true;
				col_comp_shape.Visible = true;
				col_user_comp_name.Visible = true;
				col_item_classification.Visible = true;
				col_user_comp_name.VisibleIndex = 0;
				col_comp_shape.VisibleIndex = 0;
				col_comp_classification.VisibleIndex = 0;
				col_item_classification.VisibleIndex = 5;
				GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true, false, false, "", "", false, null, false);
				col_comp_classification.Visible = false;
				col_comp_shape.Visible = false;
				col_user_comp_name.Visible = false;
				col_item_classification.Visible = false;
			}
			else
			{
				col2_comp_classification.Visible = true;
				col2_comp_shape.Visible = true;
				col2_user_comp_name.Visible = true;
				col2_item_classification.Visible = true;
				// Index 1 is used here instead of 0, so the leading column of the detail grid
				// stays first in the export.
				col2_user_comp_name.VisibleIndex = 1;
				col2_comp_shape.VisibleIndex = 1;
				col2_comp_classification.VisibleIndex = 1;
				col2_item_classification.VisibleIndex = 6;
				GMod.ExportToExcel(dataGrid2, false, "", false, false, false, true, false, false, "", "", false, null, false);
				col2_comp_classification.Visible = false;
				col2_comp_shape.Visible = false;
				col2_user_comp_name.Visible = false;
				col2_item_classification.Visible = false;
			}
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void fb_AfterFind(object sender, bool succ)
		{
			// A successful customer pick runs the query immediately.
			if (succ)
			{
				ControlsUtil.PerformClick(btnQuery);
			}
		}

		private void tabMain_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Moving to the detail tab queries it automatically only the first time, while
			// dataGrid2 has never been bound. A non-zero RemovedItems count excludes the initial
			// selection made while the window loads.
			if (e.RemovedItems.Count != 0 && tabMain.SelectedIndex == 1 && dataGrid2.ItemsSource == null)
			{
				ControlsUtil.PerformClick(btnQuery);
			}
		}
	}
}
