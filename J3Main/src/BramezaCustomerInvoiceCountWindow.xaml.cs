/*
 * Counts invoices per day in brameza_sale_invoiceno_m over a chosen date range and shows them in a
 * read-only grid with a total. The count is grouped either by customer or by product category. The
 * grouping choice is kept in the form config and decides which filter panel is visible. Changing
 * the grouping or the category filter throws away the loaded table, so figures from the old
 * grouping never stay on screen. RefreshSheet builds one SQL statement per grouping from select,
 * join, where, group and order pieces and binds the result. Print and Excel export work on
 * whatever the grid currently holds.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Data;

using MjLib;
using MjWpfControls;
using J3Main.Modules;

namespace J3Main
{
	/// <summary>
	/// BramezaCustomerInvoiceCountWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class BramezaCustomerInvoiceCountWindow : Window
	{
		IConfigManager m_cfgForm = null;
		IConfigManager m_cfgGrid = null;
		System.Data.DataTable m_dtTable = null;

		public BramezaCustomerInvoiceCountWindow()
		{
			InitializeComponent();

			m_cfgForm = GMod.GetUserConfig(GetType().Name);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			if (GMod.WindowLoadedCommon(this, m_cfgForm) == false) { Close(); return; }

			InitControl();
			InitSpread();
		}

		private void InitControl()
		{
			// The customer find box searches only customers of the login user's office in sale
			// mode, with IsPlayAutoYn set.
			CustomersFindWindow.Params cfParams = new CustomersFindWindow.Params("");
			cfParams.Ocode = GVar.LoginUser.OfficeCode;
			cfParams.IsPlayAutoYn = true;
			cfParams.BizMode = BizMode.SALE;
			fbCustomers.Parms = cfParams;

			// Values 0 and 1 are the grouping codes that SetSumTypeUI and RefreshSheet switch on.
			List<KeyValuePair<int, string>> list = new List<KeyValuePair<int, string>>();
			list.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00705)); // 거래처별
			list.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str02102)); // 상품군별
			cmbSumType.ItemsSource = list;
			// The last grouping is restored from the form config, with "0" when none is stored.
			// cmbSumType_SelectionChanged does not save it again, because this first selection
			// removes no item.
			cmbSumType.SelectedValue = m_cfgForm.GetValue("일별대기송장건수_집계", "0");

			FillComboBoxUtil.Fill(cmbProductCategory, DbObject.ProductCategoryTable.GetFillComboBoxData(true), FillComboBoxUtil.TopItemType.ALL);

			SetSumTypeUI();
		}

		private void InitSpread()
		{
			dataGrid.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
			// qty is formatted with the configured number of decimals and totalled in the summary
			// row.
			dataGrid.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
			dataGrid.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum);
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			GMod.WindowClosingCommon(this, m_cfgForm);
			dataGrid.MjSaveLayout();
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Each key works only without modifiers and goes through its button, so btnPrint's
			// permission check also applies to F7.
			switch (e.Key)
			{
				case Key.F7:
					if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
					ControlsUtil.PerformClick(btnPrint);
					e.Handled = true;
					break;
				case Key.F8:
					if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
					ControlsUtil.PerformClick(btnExcel);
					e.Handled = true;
					break;
				case Key.F5:
					if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
					ControlsUtil.PerformClick(btnQuery);
					e.Handled = true;
					break;
			}
		}

		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			// Printing needs the print permission. Without it the user only gets a message.
			if (GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE) == false)
			{
				MsgBox.ShowInformation(Properties.Resources.Str11068);
				return;
			}

			MjDataGridPrintContent printcontent = new MjDataGridPrintContent();
			printcontent.Header.Title = this.Title;

			// The header text combines a resource label, the inclusive date range, the customer
			// name when one is chosen, and a closing " )".
			printcontent.Header.CenterText = Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString();
			if (fbCustomers.Text != string.Empty) printcontent.Header.CenterText += Properties.Resources.Str05450 + " " + fbCustomers.Text;
			printcontent.Header.CenterText += " )";

			printcontent.IsLandscape = true;
			dataGrid.PrintDialog(printcontent);
		}

		private void btnExcel_Click(object sender, RoutedEventArgs e)
		{
			GMod.ExportToExcel(dataGrid);
		}

		private void cmbSumType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// The first selection has nothing removed, so only a real user change is saved to
			// config and clears the grid.
			if (e.RemovedItems.Count == 0) return;

			m_cfgForm.SetValue("일별대기송장건수_집계", cmbSumType.SelectedValue.ToString());
			SetSumTypeUI();
			
			// The old table is disposed because its rows belong to the other grouping.
			if (m_dtTable != null) m_dtTable.Dispose();
			m_dtTable = null;
			dataGrid.ItemsSource = null;
		}

		void SetSumTypeUI()
		{
			// The single name column is reused for both groupings. Its header takes the display
			// text of the selected pair, such as the customer or the category label.
			dataGrid.Columns["sum_type_name"].Header = (cmbSumType.SelectedItem as KeyValuePair<int, string>?).Value.Value;
			// Both filters are reset so a filter from the panel now hidden does not apply. Setting
			// the category index to 0 also runs cmbProductCategory_SelectionChanged, which drops
			// the loaded table.
			fbCustomers.SetTextCode(string.Empty, string.Empty);
			cmbProductCategory.SelectedIndex = 0;
			switch (GMod.ConvertToInt(cmbSumType.SelectedValue))
			{
				case 0:
					dpCustomers.Visibility = Visibility.Visible;
					dpProdCategory.Visibility = Visibility.Collapsed;
					break;
				case 1:
					dpCustomers.Visibility = Visibility.Collapsed;
					dpProdCategory.Visibility = Visibility.Visible;
					break;
			}
		}

		private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0) return;
			if (m_dtTable != null) m_dtTable.Dispose();
			m_dtTable = null;
			dataGrid.ItemsSource = null;
		}

		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			RefreshSheet();
		}

		void RefreshSheet()
		{
			// Despite its name, sFrom holds the WHERE clause. It keeps the inclusive date range,
			// invoices with a non-empty invoiceno_det_moto, and invoices with no cancel date. It
			// goes after the joins and is also reused inside the product subquery.
			string sFrom = " WHERE m.dealdate BETWEEN '" + dtpDate.SelectedDate1.ToShortDateString() + "' AND '" + dtpDate.SelectedDate2.ToShortDateString() + "'";
			sFrom += " AND m.invoiceno_det_moto <> '' AND m.invoice_cancel_date IS NULL";

			string sJoin = " FROM brameza_sale_invoiceno_m AS m";

			string sQuery = string.Empty;
			string sAndWhere = string.Empty;
			string sGroup = string.Empty;
			string sOrder = string.Empty;
			switch (GMod.ConvertToInt(cmbSumType.SelectedValue))
			{
				case 0:
					{
						sQuery = "SELECT c.code1, c.comp_name AS sum_type_name, m.dealdate, COUNT(m.midx) AS qty";
						sJoin += " INNER JOIN customers AS c ON m.ccode = c.code";

						// ResultMutiCode is appended right after "m.ccode ", so it carries its own
						// comparison. A multi-selection wins over the single Code.
						if (string.IsNullOrEmpty(fbCustomers.ResultMutiCode) == false)
							sAndWhere += " AND m.ccode " + fbCustomers.ResultMutiCode;
						else if (string.IsNullOrEmpty(fbCustomers.Code) == false)
							sAndWhere += " AND m.ccode = " + fbCustomers.Code;

						// The subquery keeps each invoice only once, through GROUP BY m.midx, and
						// only invoices with a line whose pname or pnorm contains the text.
						// Joining the detail rows directly would count an invoice once per
						// matching line. Example: an invoice with two matching lines gives one
						// midx, so its count is 1, not 2. Backslashes and quotes in the text are
						// doubled before it goes into the LIKE.
						if (string.IsNullOrEmpty(tbProductList.Text) == false)
						{
							string sProduct = tbProductList.Text.Replace("\\", "\\\\").Replace("'", "''");
							sJoin += " INNER JOIN (";
							sJoin += " SELECT m.midx";
							sJoin += " FROM brameza_sale_invoiceno_m AS m";
							sJoin += " INNER JOIN brameza_sale_invoiceno_d AS d ON m.midx = d.midx";
							sJoin += sFrom;
							sJoin += sAndWhere;
							sJoin += " AND (d.pname LIKE '%" + sProduct + "%' OR d.pnorm LIKE '%" + sProduct + "%')";
							sJoin += " GROUP BY m.midx";
							sJoin += ") AS m2 ON m.midx = m2.midx";
						}

						sGroup = " GROUP BY m.ccode, c.code1, c.comp_name, m.dealdate";
						sOrder = " ORDER BY m.dealdate, c.code1, c.comp_name";
						break;
					}
				case 1:
					{
						sQuery = "SELECT";
						// code1 is a prefix of code2 chosen by level: the first 3 characters for
						// lv 0, the first 6 for lv 1, and the full code deeper down. Example: lv 1
						// with code2 "ABCDEFGHI" gives "ABCDEF".
						sQuery += " CASE pc.lv WHEN 0 THEN  LEFT(pc.code2,3) WHEN 1 THEN LEFT(pc.code2,6) ELSE pc.code2 END AS code1";
						// COUNT(DISTINCT) is needed because the detail join yields one row per
						// invoice line. An invoice with lines in two categories is counted once in
						// each.
						sQuery += ", pc.name AS sum_type_name, m.dealdate, COUNT(DISTINCT m.midx) AS qty";
						sJoin += " INNER JOIN brameza_sale_invoiceno_d d ON m.midx = d.midx";
						sJoin += " INNER JOIN product_m p ON d.pcode = p.code";
						sJoin += " INNER JOIN product_category pc ON p.prod_cate_code = pc.code";

						// Index 0 is the ALL item. Any other choice keeps categories whose code2
						// starts with the selected value, so its sub-categories are included.
						if (cmbProductCategory.SelectedIndex > 0) sAndWhere += string.Format(" AND pc.code2 LIKE '{0}%'", cmbProductCategory.SelectedValue);

						sGroup = " GROUP BY pc.code, CASE pc.lv WHEN 0 THEN  LEFT(pc.code2,3) WHEN 1 THEN LEFT(pc.code2,6) ELSE pc.code2 END, pc.name, m.dealdate";
						// Rows are ordered by date, then the first 6 characters of code2, then
						// level, then the numeric sort value (an empty sort counts as 999), then
						// the rest of code2.
						sOrder = " ORDER BY m.dealdate, SUBSTRING(pc.code2, 1, 6), pc.lv, CAST(case when pc.sort='' then 999 ELSE pc.sort end AS UNSIGNED), SUBSTRING(pc.code2, 7, 9)";
						break;
					}
			}

			string sSelect = sQuery + sJoin + sFrom + sAndWhere + sGroup + sOrder;

			// The previous table is disposed before the new result replaces it as the grid source.
			if (m_dtTable != null) m_dtTable.Dispose();
			m_dtTable = null;

			m_dtTable = GVar.Db.GetDataTable(sSelect);
			dataGrid.ItemsSource = m_dtTable;
		}
	}
}
