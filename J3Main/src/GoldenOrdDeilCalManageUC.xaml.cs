/*
 * Lists sales orders for a date range and office, with optional customer and remark filters, and
 * marks each order by whether it already has waiting-invoice rows in sale_ord_d_invoice. The query
 * button runs RefreshSheet, which fills m_dtTable, flags Invoice_yn through RefreshSheetInvoice,
 * and then applies the combo filter. Moving the focus in grid 1 loads that order's lines into grid
 * 2 and its boxes into grid 3. Three bulk actions each validate the selection, walk the qualifying
 * selected rows through a per-order worker, update the in-memory flag when the worker succeeds,
 * and collect failures in m_dtTable_Err. Window and grid layouts are restored on load and saved on
 * close.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using MjWpfForms;
using MjWpfControls;

using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using J3Main.DbObject;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;

namespace J3Main
{
	/// <summary>
	/// GoldenOrdDeilCalManageUC.xaml에 대한 상호 작용 논리
	/// </summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	public partial class GoldenOrdDeilCalManageUC : MdiChildCommon
	{
		/// <summary>
		/// Order rows bound to dataGrid1, with one row per order and the Invoice_yn flag. Each
		/// query replaces this table. It is null when a query or the combo filter leaves no rows,
		/// and every bulk action stops at that null check.
		/// </summary>
		DataTable m_dtTable = null;
		/// <summary>
		/// Lines of the focused order, bound to dataGrid2. RefreshSheet_Det replaces the table and
		/// ClearDetailGrids empties it.
		/// </summary>
		DataTable m_dtTable_Det_D = null;
		/// <summary>
		/// Box rows of the focused order, bound to dataGrid3. Each row is one subseq of
		/// sale_ord_d_invoice.
		/// </summary>
		DataTable m_dtTable_Det_H = null;
		/// <summary>
		/// Failure rows (midx, msg) gathered during a bulk action. The table is built in
		/// Window_Loaded, cleared at the start of each action, and shown by ShowErrDataTable when
		/// it has rows.
		/// </summary>
		DataTable m_dtTable_Err = null;

		IConfigManager m_cfgForm;// 레이아웃 및 메모장저장
		IConfigManager m_cfgGrid1;// 격자 디자인
		IConfigManager m_cfgGrid2;// 격자 디자인
		IConfigManager m_cfgGrid3;// 격자 디자인

		public GoldenOrdDeilCalManageUC()
		{
			InitializeComponent();
			// The form config must exist first, because the three grid configs are keyed by its ID
			// plus "_1" to "_3". This stores each grid's layout separately.
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			m_cfgGrid1 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_1");
			m_cfgGrid2 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_2");
			m_cfgGrid3 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_3");

			m_dtTable_Err = null;
		}

		#region Form
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// If common loading fails, the form closes before any combo or grid is set up.
			if (LoadedCommon(m_cfgForm) == false)
			{
				this.Close();
				return;
			}

			// The only difference between the branches is the second argument to
			// GetFillComboBoxData: 1 when the office-director add-on is on, 0 otherwise. Both
			// branches preselect the login user's office.
			if (GVar.ConfigDB.AddonOfficesDirector == true)
			{
				FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, ""), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
			}
			else
			{
				FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
			}
			this.dtpDate.SelectedDate1 = this.dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day); // 해당월의 1일
			// Worked example: with 15 Feb, AddMonths(1) gives 15 Mar, and subtracting its Day (15)
			// lands on 28 Feb, the last day of the starting month.
			this.dtpDate.SelectedDate2 = this.dtpDate.SelectedDate2.AddMonths(1).AddDays(-this.dtpDate.SelectedDate2.AddMonths(1).Day);// 해당월의 말일

			// The customer finder is limited to sale mode and to the office selected at this
			// moment. cmbOffice_SelectionChanged re-queries but does not reset these parameters.
			CustomersFindWindow.Params parms = new CustomersFindWindow.Params("");
			parms.BizMode = BizMode.SALE;
			parms.Ocode = Convert.ToInt32(this.cmbOffice.SelectedValue);
			this.fbCustomer.Parms = parms;

			// Index meanings for the filter combo: 0 shows all orders, 1 only orders without
			// invoice rows, and 2 only orders with them. Int32.Parse throws if the stored value is
			// not numeric.
			this.cmbInvoiceYn.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("대기송장생성여부", "0"));
			
			InitSpread_Main();

			// The error table gets its columns from the empty table returned by ModShopLinker. The
			// bulk actions call Clear on it, so they depend on this line having run.
			m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();
		}

		/// <summary>
		/// A saved value of "-1" or a missing value falls back to a 600 width and a 300 height.
		/// Otherwise the string written by Window_Closing is parsed back, so forms such as "450",
		/// "Auto" or "2*" all round-trip through GridLengthConverter.
		/// </summary>
		private void InitSpread_Main()
		{
			InitSpread1();
			InitSpread2();
			InitSpread3();

			GridLengthConverter gc = new GridLengthConverter();
			if (m_cfgForm.GetValue("cdf_Main", "-1") == "-1")
			{
				this.cdf_Main.Width = (GridLength)gc.ConvertFromString("600");
			}
			else
			{
				this.cdf_Main.Width = (GridLength)gc.ConvertFromString(m_cfgForm.GetValue("cdf_Main", "0").ToString());
			}

			if (m_cfgForm.GetValue("crf_Main", "-1") == "-1")
			{
				this.crf_Main.Height = (GridLength)gc.ConvertFromString("300");
			}
			else
			{
				this.crf_Main.Height = (GridLength)gc.ConvertFromString(m_cfgForm.GetValue("crf_Main", "0").ToString());
			}

		}
		/// <summary>
		/// Sets up the order grid as a read-only view with sum summaries. Creator and updater codes
		/// are shown as employee names through combo items. Project columns are hidden without the
		/// project add-on, and decimal places come from the quantity and amount settings.
		/// </summary>
		private void InitSpread1()
		{
			this.dataGrid1.SetMjStyle(m_cfgGrid1, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.SUM);

			this.cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
			this.cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

			if (GVar.ConfigDB.AddonProjectManage == false)
			{
				this.dataGrid1.SetColumnHidden("gcode", true);
				this.dataGrid1.SetColumnHidden("const_name", true);
			}

			this.dataGrid1.SetColumnTypeNumber("sumqty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
			this.dataGrid1.SetColumnTypeNumber("sumsup", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
			this.dataGrid1.SetColumnTypeNumber("sumvat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
			this.dataGrid1.SetColumnTypeNumber("sumtot", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
			this.dataGrid1.SetColumnTypeNumber("sumrecv", GVar.ConfigDB.OptAmtDecNum, false, true, true, false);
		}
		/// <summary>
		/// box_price is shown and formatted only with the box-price add-on; otherwise it is hidden.
		/// packqty and bowlpackqty are hidden only when still visible and the box or bowl feature
		/// is off. The box, bowl and piece counts are whole numbers.
		/// </summary>
		private void InitSpread2()
		{
			this.dataGrid2.SetMjStyle(m_cfgGrid2, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.SUM);

			if (GVar.ConfigDB.AddonBoxPrice == false)
			{
				this.dataGrid2.SetColumnHidden("box_price", true);
			}
			else
			{
				this.dataGrid2.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
				this.dataGrid2.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;
			}

			if (GVar.IsBoxUse == false && this.dataGrid2.Columns["packqty"].Visible == true)
				this.dataGrid2.SetColumnHidden("packqty", true);
			if (GVar.IsBowlUse == false && this.dataGrid2.Columns["bowlpackqty"].Visible == true)
				this.dataGrid2.SetColumnHidden("bowlpackqty", true);

			this.dataGrid2.SetColumnHidden("box_qty", !GVar.IsBoxUse);
			this.dataGrid2.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
			this.dataGrid2.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

			this.dataGrid2.SetColumnTypeNumber("box_qty", 0, false, false, true, false);
			this.dataGrid2.SetColumnTypeNumber("bowl_qty", 0, false, false, true, false);
			this.dataGrid2.SetColumnTypeNumber("pce_qty", 0, false, false, true, false);
			this.dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
			this.dataGrid2.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
			this.dataGrid2.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
			this.dataGrid2.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
			this.dataGrid2.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
			this.dataGrid2.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
		}
		/// <summary>
		/// The box grid shows quantity with the configured decimals and a total summary, so the sum
		/// over all boxes matches the order quantity that was split.
		/// </summary>
		private void InitSpread3()
		{
			this.dataGrid3.SetMjStyle(m_cfgGrid3, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.SUM);
			this.dataGrid3.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true, false, true, false);
			this.dataGrid3.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum);
		}

		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// The view permission is checked after rendering; without it the form closes.
			if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false)
			{
				this.Close();
				return;
			}
		}

		/// <summary>
		/// Saves the form config, each grid's layout, and the current splitter sizes that
		/// InitSpread_Main reads back on the next load.
		/// </summary>
		private void Window_Closing(object sender, ItemCancelEventArgs e)
		{
			ClosingCommon(m_cfgForm);
			this.dataGrid1.MjSaveLayout();
			this.dataGrid2.MjSaveLayout();
			this.dataGrid3.MjSaveLayout();
			this.m_cfgForm.SetValue("cdf_Main", this.cdf_Main.Width.ToString());
			this.m_cfgForm.SetValue("crf_Main", this.crf_Main.Height.ToString());
		}

		/// <summary>
		/// F4 deletes, F9 creates normal waiting invoices, F5 queries, and Esc closes, each only
		/// with no modifier key. Going through PerformClick means the permission checks in the
		/// click handlers still apply.
		/// </summary>
		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.F4:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(this.btnDelAll);
						e.Handled = true;
					}
					break;
				case Key.F9:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(this.btnDeilCal);
						e.Handled = true;
					}
					break;
				case Key.F5:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(this.btnQuery);
						e.Handled = true;
					}
					break;

				case Key.Escape:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(this.btnClose);
						e.Handled = true;
					}
					break;
			}
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			this.Cursor = Cursors.Wait;
			RefreshSheet();
			this.Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// Type 0 is written as inv_type 0; the other button passes 1.
		/// </summary>
		private void btnDeilCal_Click(object sender, RoutedEventArgs e)
		{
			if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true) == false)
				return;

			AutoDeilCal(0);
		}

		private void btnDeilCal_Kdexp_Click(object sender, RoutedEventArgs e)
		{
			if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true) == false)
				return;

			AutoDeilCal(1);
		}

		private void btnDelAll_Click(object sender, RoutedEventArgs e)
		{
			if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true) == false)
			{
				return;
			}

			InvoiceDel();
		}

		/// <summary>
		/// When RemovedItems is empty (the first selection, as when Window_Loaded sets
		/// SelectedIndex), the handler does nothing, so loading does not trigger a query. A real
		/// change is saved to config and then re-queries.
		/// </summary>
		private void cmbInvoiceYn_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
				return;
			m_cfgForm.SetValue("대기송장생성여부", this.cmbInvoiceYn.SelectedIndex.ToString());
			ControlsUtil.PerformClick(this.btnQuery);
		}

		private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0 || this.cmbOffice.Items.Count == 0)
				return; // 다중컨테이너에서 focus가 변경될 때 이벤트가 발생하지 않도록(부하 방지)
			// Raising the Click event directly reaches btnQuery_Click just as PerformClick does.
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void fb_AfterFind(object sender, bool succ)
		{
			// The query runs again only after a successful customer find.
			if (succ == false)
				return;
			ControlsUtil.PerformClick(this.btnQuery);
		}

		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			TextBox txt = sender as TextBox;

			// Enter runs the query and returns focus to the same text box; other keys go to
			// MyMoveFocus for field navigation.
			if (e.Key == Key.Enter)
			{
				ControlsUtil.PerformClick(this.btnQuery);
				e.Handled = true;
				txt.Focus();
			}
			else
				ControlsUtil.MyMoveFocus(sender, e, false);
		}

		private void txtDealListNum_TextChanged(object sender, TextChangedEventArgs e)
		{

		}
		#endregion
		#region Sheet
		/// <summary>
		/// Builds one row per order master with its line count and the sums of qty, sup_amt, vat
		/// and tot_amt. Invoice_yn starts at 0 for every row and is set later.
		/// </summary>
		private void RefreshSheet()
		{
			string sql = string.Empty;

			StringBuilder oSB = new StringBuilder();
			oSB.Append("SELECT m.midx, m.orddate, m.ccode, m.remarks");
			oSB.Append(", m.ocode");
			oSB.Append(", m.data_created, m.data_creator, m.data_updated, m.data_updater");
			oSB.Append(", c.comp_name, c.comp_alias, c.ceo_name");
			oSB.Append(", COUNT(*) AS cnt, SUM(d.qty) AS sumqty, SUM(d.sup_amt) AS sumsup, SUM(d.vat) AS sumvat, SUM(d.tot_amt) AS sumtot");
			oSB.Append(", 0 AS Invoice_yn");
			oSB.Append(" FROM (((");
			oSB.AppendFormat("{0} AS m", "sale_ord_m");
			oSB.AppendFormat(" INNER JOIN {0} d ON m.midx = d.midx)", "sale_ord_d");
			// The grouped subquery returns each midx once. This limits the list to orders that
			// appear in that table without multiplying COUNT(*) and the SUMs by repeated rows.
			oSB.AppendFormat(" INNER JOIN (select midx from {0} group by midx) pt ON m.midx = pt.midx)", "playauto20_ord_m");
			oSB.Append(" INNER JOIN customers c ON m.ccode = c.code)");
			oSB.AppendFormat(" WHERE m.orddate BETWEEN '{0}' AND '{1}'", this.dtpDate.Text1, this.dtpDate.Text2);
			// The customer filter applies only when a customer code is set. The office filter
			// always applies.
			if (this.fbCustomer.Code != string.Empty)
			{
				oSB.AppendFormat(" AND m.ccode = {0}", this.fbCustomer.Code);
			}
			if (this.txtMstRemarks.Text != string.Empty)
			{
				oSB.AppendFormat(" AND m.remarks LIKE '%{0}%'", GVar.Db.AddSlashes(this.txtMstRemarks.Text));
			}
			oSB.AppendFormat(" AND m.ocode = {0}", this.cmbOffice.SelectedValue);
			oSB.Append(" GROUP BY m.midx, m.orddate, m.ccode, m.remarks, m.data_created, m.data_creator, m.data_updated, m.data_updater");
			oSB.Append(", c.comp_name, c.comp_alias, c.ceo_name");
			oSB.Append(", m.ocode");
			oSB.Append(" ORDER BY m.orddate, m.midx");
			sql = oSB.ToString();

			if (m_dtTable != null)
			{
				m_dtTable.Dispose();
			}

			m_dtTable = GVar.Db.GetDataTable(sql);
			// Rows.Find in RefreshSheetInvoice needs this primary key, so the key must be created
			// before that call.
			GVar.Db.CreateTablePrimaryKey(m_dtTable, "midx");
			// 송장 등록여부
			if (m_dtTable != null)
			{
				RefreshSheetInvoice();
			}
			
			// 등록여부에 따라 보여주기
			if (m_dtTable != null && m_dtTable.Rows.Count > 0)
			{
				DataTable dtInvoice = null;
				string sWhere = string.Empty;
				// With index 0, sWhere stays empty and Select("") returns every row, so the copy
				// below keeps all orders.
				if (this.cmbInvoiceYn.SelectedIndex == 1)
				{
					sWhere = " Invoice_yn = 0";
				}
				else if (this.cmbInvoiceYn.SelectedIndex == 2)
				{
					sWhere = " Invoice_yn = 1";
				}

				DataRow[] drInvoice = m_dtTable.Select(sWhere);
				if (drInvoice.Length > 0)
				{
					// Matching rows are copied column by column into a clone, which then replaces
					// the full table.
					dtInvoice = m_dtTable.Clone();
					for (int i = 0; i < drInvoice.Length; i++)
					{
						DataRow drInvoiceRow = dtInvoice.NewRow();
						for (int j = 0; j < m_dtTable.Columns.Count; j++)
						{
							drInvoiceRow[m_dtTable.Columns[j].ColumnName] = drInvoice[i][m_dtTable.Columns[j].ColumnName];
						}
						dtInvoice.Rows.Add(drInvoiceRow);
					}
				}

				// If no row passes the filter (for example, index 2 when no order has invoice
				// rows), m_dtTable becomes null. The grid then empties, the not-found message
				// shows, and bulk actions stop at their null check.
				m_dtTable = null;
				if (dtInvoice != null && dtInvoice.Rows.Count > 0)
				{
					m_dtTable = dtInvoice.Copy();
				}
			}

			this.dataGrid1.ItemsSource = m_dtTable;
			// A null table and an empty table both show the not-found message. The grid gets focus
			// only when rows exist.
			if (m_dtTable == null)
			{
				FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false, 1000);
				return;
			}
			if (m_dtTable.Rows.Count == 0)
			{
				FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false, 1000);
				return;
			}
			this.dataGrid1.View.Focus();
		}
		/// <summary>
		/// Uses the same filters as RefreshSheet but inner-joins sale_ord_d_invoice on midx and
		/// seq, so only orders with at least one box row return. Each returned midx is flagged 1. A
		/// midx missing from m_dtTable gets null from Find and is skipped.
		/// </summary>
		private void RefreshSheetInvoice()
		{
			string sql = string.Empty;
			DataTable Inv_dtTable = null;
			StringBuilder oSB = new StringBuilder();
			oSB.Append("SELECT m.midx");
			oSB.Append(" FROM (((");
			oSB.AppendFormat("{0} AS m", "sale_ord_m");
			oSB.AppendFormat(" INNER JOIN {0} AS d ON m.midx = d.midx)", "sale_ord_d");
			oSB.AppendFormat(" INNER JOIN {0} AS i ON d.midx = i.midx AND d.seq = i.seq)", "sale_ord_d_invoice");
			oSB.Append(" INNER JOIN customers AS c ON m.ccode = c.code)");
			oSB.AppendFormat(" WHERE m.orddate BETWEEN '{0}' AND '{1}'", this.dtpDate.Text1, this.dtpDate.Text2);
			if (this.fbCustomer.Code != string.Empty)
			{
				oSB.AppendFormat(" AND m.ccode = {0}", this.fbCustomer.Code);
			}
			if (this.txtMstRemarks.Text != string.Empty)
			{
				oSB.AppendFormat(" AND m.remarks LIKE '%{0}%'", GVar.Db.AddSlashes(this.txtMstRemarks.Text));
			}
			oSB.AppendFormat(" AND m.ocode = {0}", this.cmbOffice.SelectedValue);
			oSB.Append(" GROUP BY m.midx");
			sql = oSB.ToString();

			Inv_dtTable = GVar.Db.GetDataTable(sql);
			if (Inv_dtTable == null)
			{
				return;
			}
			
			foreach (DataRow drInv in Inv_dtTable.Rows)
			{
				DataRow drRow = m_dtTable.Rows.Find(drInv["midx"]);
				if (drRow != null)
				{
					drRow["Invoice_yn"] = 1;
				}
			}
			// AcceptChanges keeps the flag edits from staying as pending row changes.
			m_dtTable.AcceptChanges();
			Inv_dtTable.Dispose();
		}

		/// <summary>
		/// Loads the lines of one order in seq order, together with product codes and pack
		/// quantities, and disposes the previous table before replacing it.
		/// </summary>
		private void RefreshSheet_Det(int _iMidx)
		{
			StringBuilder oSB = new StringBuilder();
			oSB.Append("SELECT d.*");
			oSB.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty, p.bowlpackqty, p.unit, p.invpackqty");
			oSB.AppendFormat(" FROM {0} d", "sale_ord_d");
			oSB.Append(" INNER JOIN product_m p ON d.pcode=p.code");
			oSB.AppendFormat(" WHERE d.midx = {0}", _iMidx);
			oSB.Append(" ORDER BY d.seq");
			string sql = oSB.ToString();

			if (m_dtTable_Det_D != null)
			{
				m_dtTable_Det_D.Dispose();
			}

			m_dtTable_Det_D = GVar.Db.GetDataTable(sql);
			this.dataGrid2.ItemsSource = m_dtTable_Det_D;
		}

		/// <summary>
		/// Returns one row per box (subseq). GROUP_CONCAT joins "name qty ea" parts with ", " and
		/// SUM gives the box quantity. For example, a box holding 2 of A and 1 of B becomes "A 2ea,
		/// B 1ea" with qty 3. The CASE maps cj_box_type codes 0 to 4 to size labels; any other code
		/// yields NULL.
		/// </summary>
		private void RefreshSheet_Invoice(int _iMidx)
		{
			string sql = string.Empty;
			sql = " SELECT midx, subseq, group_concat(pname, ' ', qty, 'ea' separator ', ') as pname, SUM(qty) as qty";
			sql += " , CASE WHEN cj_box_type = 0 THEN '극소' WHEN cj_box_type = 1 THEN '소'";
			sql += " WHEN cj_box_type = 2 THEN '중' WHEN cj_box_type = 3 THEN '대' WHEN cj_box_type = 4 THEN '특대' END AS cj_box_type";
			sql += " FROM (";
			sql += " SELECT i.*, p.name AS pname, p.norm AS pnorm";
			sql += " FROM sale_ord_m AS m";
			sql += " INNER JOIN sale_ord_d AS d ON m.midx=d.midx";
			sql += " INNER JOIN sale_ord_d_invoice AS i ON d.midx=i.midx AND d.seq=i.seq";
			sql += " INNER JOIN product_m AS p ON d.pcode=p.code";
			sql += string.Format(" WHERE m.midx={0}", _iMidx);
			sql += " ) AS z";
			sql += " GROUP BY midx, subseq";
			sql += " ORDER BY subseq";
			if (m_dtTable_Det_H != null)
			{
				m_dtTable_Det_H.Dispose();
			}

			m_dtTable_Det_H = GVar.Db.GetDataTable(sql);
			this.dataGrid3.ItemsSource = m_dtTable_Det_H;
		}

		private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
		{
			// Losing the current row empties both detail grids.
			if (e.NewItem == null)
			{
				this.ClearDetailGrids();
				return;
			}
			RefreshSheet2(e.NewItem as DataRowView);
		}

		private void RefreshSheet2(DataRowView _rowv)
		{
			// Details are cleared first, so a null row or a failed load never leaves another
			// order's lines on screen. The cast requires midx to come back as an int.
			this.ClearDetailGrids();
			if (_rowv == null) return;

			int iMidx = (int)_rowv["midx"];
			RefreshSheet_Det(iMidx);
			RefreshSheet_Invoice(iMidx);
		}

		/// <summary>
		/// Clear keeps both tables bound to their grids but removes their rows.
		/// </summary>
		private void ClearDetailGrids()
		{
			if (m_dtTable_Det_D != null)
			{
				m_dtTable_Det_D.Clear();
			}
			if (m_dtTable_Det_H != null)
			{
				m_dtTable_Det_H.Clear();
			}
		}

		/// <summary>
		/// Fills the unbound status column from Invoice_yn. A value of 1 shows "생성", 0 or any other
		/// number shows "미생성", and DBNull shows an empty string.
		/// </summary>
		private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
		{
			if (e.IsGetData == true)
			{
				if (e.Column == col_Invoice_name)
				{
					string sVal = string.Empty;
					if (e.GetListSourceFieldValue("Invoice_yn") != DBNull.Value)
					{
						int iCode = Convert.ToInt32(e.GetListSourceFieldValue("Invoice_yn"));
						if (iCode == 0)
						{
							sVal = "미생성";
						}
						else if (iCode == 1)
						{
							sVal = "생성";
						}
						else
						{
							sVal = "미생성";
						}
					}
					e.Value = sVal;
				}
			}
		}

		#endregion Sheet

		#region Auto Deil Cals
		/// <summary>
		/// Only selected rows with Invoice_yn 0 are processed and counted in iSelCnt. A success
		/// sets the in-memory flag to 1, and the closing message reports successes out of targets.
		/// AutoDeilCal_Mst adds no error rows, so for this action failures show only as the gap
		/// between the two counts.
		/// </summary>
		private void AutoDeilCal(int _iType)
		{
			// _iType 0 : 일반 대기송장 자동생성, 1 : KDEXP 대기송장 자동생성
			m_dtTable_Err.Clear();
			if (!AutoDeilCalValid())
				return;

			int iSelCnt = 0;

			if (this.dataGrid1.SelectedItems.Count > 0)
			{
				foreach (DataRowView _nRowView in this.dataGrid1.SelectedItems)
				{
					if (int.Parse(_nRowView.Row["Invoice_yn"].ToString()) == 0)
					{
						iSelCnt = iSelCnt + 1;
					}
				}
			}

			double _cnt = double.Parse(this.dataGrid1.SelectedItems.Count.ToString());
			int _icnt = 0;
			ProgressDialog _oForm = new ProgressDialog();
			// The progress maximum is the full selection count, but Increase is called only for
			// rows that are processed.
			_oForm.Show(Owner, "대기송장생성중...", _cnt);

			if (this.dataGrid1.SelectedItems.Count > 0)
			{ 
				foreach (DataRowView _nRowView in this.dataGrid1.SelectedItems)
				{
					DataRow drRow = _nRowView.Row;
					if (int.Parse(drRow["Invoice_yn"].ToString()) == 0)
					{
						if (AutoDeilCal_Mst(drRow, _iType))
						{
							_icnt++;
							drRow["Invoice_yn"] = 1;
						}
						_oForm.Increase();
					}
				}
			}
			_oForm.Close();
			m_dtTable.AcceptChanges();

			if (m_dtTable_Err != null)
			{
				if (m_dtTable_Err.Rows.Count > 0)
				{
					ShowErrDataTable("※ 처리대상 " + iSelCnt.ToString() + "건 중 " + _icnt.ToString() + "건 성공");
				}
				else
				{
					MjWpfForms.FloatMsg.Show("※ 처리대상 " + iSelCnt.ToString() + "건 중 " + _icnt.ToString() + "건 성공", this);
				}
			}
			else
			{
				MjWpfForms.FloatMsg.Show("※ 처리대상 " + iSelCnt.ToString() + "건 중 " + _icnt.ToString() + "건 성공", this);
			}

			// Reloads the focused order's details so grid 3 shows any boxes just written.
			if (this.dataGrid1.View.FocusedRowHandle > -1)
			{
				DataRowView _row = this.dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle) as DataRowView;
				RefreshSheet2(_row);
			}
		}

		/// <summary>
		/// Returns false with a message when there is no order table, no selection, or no selected
		/// order still without invoice rows.
		/// </summary>
		private bool AutoDeilCalValid()
		{
			int iSelCnt = 0;
			if (m_dtTable == null)
			{
				MessageBox.Show("검색된 매출자료가 없습니다.", Properties.Resources.Str01055);
				return false;
			}
			if (this.dataGrid1.SelectedItems.Count == 0)
			{
				MessageBox.Show("[대기송장생성] 처리할 매출자료가 없습니다.", Properties.Resources.Str01055);
				return false;
			}
			iSelCnt = 0;
			if (this.dataGrid1.SelectedItems.Count > 0)
			{
				foreach (DataRowView _nRowView in this.dataGrid1.SelectedItems)
				{
					if (int.Parse(_nRowView.Row["Invoice_yn"].ToString()) == 0)
					{
						iSelCnt = iSelCnt + 1;
					}
				}
			}
			if (iSelCnt == 0)
			{
				MessageBox.Show("[대기송장생성] 처리할 자료가 없습니다.", Properties.Resources.Str01055);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Splits each line with a non-zero invpackqty into full boxes, and each full box gets its
		/// own subseq. Remainders from all lines go into one shared last box. Example: line A has
		/// qty 7 with pack 3, and line B has qty 2 with pack 5. A fills subseq 1 and 2 with 3 each;
		/// B fills none. Box 3 then holds A's 1 and B's 2.
		/// </summary>
		private bool AutoDeilCal_Mst(DataRow _nRow, int _iType)
		{
			// _iType  0 : 일반 대기송장 자동생성, 1 : KDEXP 대기송장 자동생성
			int iInv_type = 0; // 0 일반대기송장, 1 KDEXP 대기송장
			int iDseq = 0; // 디테일의 갯수
			int iSseq = 0; // 박스번호
			if (_iType == 0)
				iInv_type = 0;
			else
				iInv_type = 1;

			int iCnt = 0;
			string sql = string.Empty;
			sql = " SELECT d.*, p.packqty, p.cj_box_type, p.invpackqty ";
			sql += " FROM sale_ord_d AS d ";
			sql += " INNER JOIN product_m AS p ON d.pcode=p.code";
			sql = sql + " WHERE d.midx=" + GMod.ConvertToInt(_nRow["midx"]).ToString();
			DataTable _nDetDataTable = GVar.Db.GetDataTable(sql);
			
			if (_nDetDataTable != null)
			{
				List<string> insertRows = new List<string>();
				List<Tuple<int, int, int, Double, Double, int>> insertRows2 = new List<Tuple<int, int, int, Double, Double, int>>(); // midx, seq, pcode, 처리갯수, 팩수량

				foreach (DataRow _nRow2 in _nDetDataTable.Rows)
				{
					// Lines whose product has invpackqty 0 are skipped entirely. This also keeps
					// the division below from dividing by zero.
					if (GMod.ConvertToDouble(_nRow2["invpackqty"]) != 0)
					{
						iCnt = iCnt + 1;
						double dQty = GMod.ConvertToDouble(_nRow2["qty"]);
						double dInvpackqty = GMod.ConvertToDouble(_nRow2["invpackqty"]);
						int iMidx = GMod.ConvertToInt(_nRow2["midx"]);
						int iSeq = GMod.ConvertToInt(_nRow2["seq"]);
						int iPcode = GMod.ConvertToInt(_nRow2["pcode"]);
						int iCj_box_type = GMod.ConvertToInt(_nRow2["cj_box_type"]);

						// The cast truncates toward zero. The double % keeps fractions, so qty 7.5
						// with pack 3 gives 2 boxes and a remainder of 1.5.
						int iCntBox = (int)(dQty / dInvpackqty);
						double iETCQty = dQty % dInvpackqty;

						for (int i = 0; i < iCntBox; i++)
						{
							iSseq = iSseq + 1;
							iDseq = iDseq + 1;
							// A full box records the pack quantity and the product's cj_box_type.
							insertRows.Add(string.Format("({0}, {1}, {2}, {3}, {4}, {5}, now(), {6})", iMidx, iSeq, iSseq, dInvpackqty, iCj_box_type, iInv_type, GVar.LoginUser.UserCode));
						}
						if (iETCQty > 0)
						{
							insertRows2.Add(new Tuple<int, int, int, Double, Double, int>(iMidx, iSeq, iPcode, iETCQty, dInvpackqty, 0));
						}
					}
				}

				if (insertRows2.Count > 0)
				{
					// subseq is raised once before the loop, so every remainder row shares the
					// same box number after the last full box.
					iSseq = iSseq + 1;
					foreach (Tuple<int, int, int, Double, Double, int> _iArray in insertRows2)
					{
						int x = _iArray.Item1;
						int y = _iArray.Item2;
						Double dPackQty = _iArray.Item4;
						Double dNewQty = 0;

						iDseq = iDseq + 1;
						// Remainder rows store the leftover quantity in qty and 0 as cj_box_type.
						insertRows.Add(string.Format("({0}, {1}, {2}, {3}, {4}, {5}, now(), {6})", x, y, iSseq, dPackQty, dNewQty, iInv_type, GVar.LoginUser.UserCode));
					}
				}

				// 실제 자료 등록
				if (iCnt > 0 && insertRows.Count > 0)
				{
					// Each value tuple follows this column order: midx, seq, subseq, qty,
					// cj_box_type, inv_type, now() for data_created, and the login user code.
					sql = "INSERT INTO sale_ord_d_invoice (midx, seq, subseq, qty, cj_box_type, inv_type, data_created, data_creator) VALUES ";
					sql = sql + string.Join(",", insertRows) + ";";
					// All boxes of the order go into one multi-row INSERT, so they are written in
					// a single statement; true is returned only when the call reports written
					// rows.
					if (GVar.Db.ExecuteNonQuerySilent(sql) > 0)
						return true;
				}
			}

			// Returns false when the line query returns null, when no line has a pack quantity, or
			// when the insert reports no written rows.
			return false;
		}
		#endregion Auto

		/// <summary>
		/// Processes selected rows with Invoice_yn 1. A success sets the flag back to 0. Failures
		/// are recorded by InvoiceDel_Mst and shown in the error dialog with the counts.
		/// </summary>
		private void InvoiceDel()
		{
			// 대기송장 삭제
			m_dtTable_Err.Clear();
			if (!InvoiceDelValid())
				return;

			int iSelCnt = 0;

			if (this.dataGrid1.SelectedItems.Count > 0)
			{
				foreach (DataRowView _nRowView in this.dataGrid1.SelectedItems)
				{
					if (int.Parse(_nRowView.Row["Invoice_yn"].ToString()) == 1)
					{
						iSelCnt = iSelCnt + 1;
					}
				}
			}

			double _cnt = double.Parse(this.dataGrid1.SelectedItems.Count.ToString());
			int _icnt = 0;

			ProgressDialog _oForm = new ProgressDialog();
			_oForm.Show(Owner, "대기송장삭제중...", _cnt);

			if (this.dataGrid1.SelectedItems.Count > 0)
			{
				foreach (DataRowView _nRowView in this.dataGrid1.SelectedItems)
				{
					DataRow drRow = _nRowView.Row;
					if (int.Parse(drRow["Invoice_yn"].ToString()) == 1)
					{
						if (InvoiceDel_Mst(drRow))
						{
							_icnt++;
							drRow["Invoice_yn"] = 0;
						}
						_oForm.Increase();
					}
				}
			}
			_oForm.Close();
			m_dtTable.AcceptChanges();

			if (m_dtTable_Err != null)
			{
				if (m_dtTable_Err.Rows.Count > 0)
				{
					ShowErrDataTable("※ 처리대상 " + iSelCnt.ToString() + "건 중 " + _icnt.ToString() + "건 성공");
				}
				else
				{
					MjWpfForms.FloatMsg.Show("※ 처리대상 " + iSelCnt.ToString() + "건 중 " + _icnt.ToString() + "건 성공", this);
				}
			}
			else
			{
				MjWpfForms.FloatMsg.Show("※ 처리대상 " + iSelCnt.ToString() + "건 중 " + _icnt.ToString() + "건 성공", this);
			}

			if (this.dataGrid1.View.FocusedRowHandle > -1)
			{
				DataRowView _row = this.dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle) as DataRowView;
				RefreshSheet2(_row);
			}
		}

		/// <summary>
		/// Returns false with a message when there is no order table, no selection, or no selected
		/// order with invoice rows.
		/// </summary>
		private bool InvoiceDelValid()
		{
			int iSelCnt = 0;
			if (m_dtTable == null)
			{
				MessageBox.Show("검색된 매출자료가 없습니다.", Properties.Resources.Str01055);
				return false;
			}
			if (this.dataGrid1.SelectedItems.Count == 0)
			{
				MessageBox.Show("[대기송장삭제] 처리할 매출자료가 없습니다.", Properties.Resources.Str01055);
				return false;
			}
			iSelCnt = 0;
			if (this.dataGrid1.SelectedItems.Count > 0)
			{
				foreach (DataRowView _nRowView in this.dataGrid1.SelectedItems)
				{
					if (int.Parse(_nRowView.Row["Invoice_yn"].ToString()) == 1)
					{
						iSelCnt = iSelCnt + 1;
					}
				}
			}
			if (iSelCnt == 0)
			{
				MessageBox.Show("[대기송장삭제] 처리할 자료가 없습니다.", Properties.Resources.Str01055);
				return false;
			}
			return true;
		}

		/// <summary>
		/// If any box row of the order has a non-empty invoiceno_det_moto, nothing is deleted.
		/// Otherwise all its rows with an empty value are deleted. A blocked order and a delete
		/// that removes nothing both record the same error row.
		/// </summary>
		private bool InvoiceDel_Mst(DataRow _nRow)
		{
			string sql = string.Empty;
			bool bFlag = true;

			// 송장번호 단일건
			sql = "SELECT COUNT(*) AS cnt FROM sale_ord_d_invoice AS a";
			sql = sql + " WHERE a.midx = " + _nRow["midx"].ToString();
			sql += " AND a.invoiceno_det_moto <> ''";

			// The scalar result is parsed as an int, so the count query must return a number.
			if (int.Parse(GVar.Db.ExecuteScalar(sql, true)) > 0)
			{
				bFlag = false;
			}
			
			if (bFlag)
			{
				sql = "DELETE FROM sale_ord_d_invoice WHERE midx = " + _nRow["midx"].ToString() + " AND invoiceno_det_moto = ''";
				if (GVar.Db.ExecuteNonQuerySilent(sql) > 0)
				{
					return true;
				}
			}

			SetErrDataTable(_nRow, "해당건은 송장번호가 이미 출력되었거나, 삭제 할 수 없는 자료입니다.\n송장번호를 삭제 후 다시 시도하여 주십시오.");
			return false;
		}

		/// <summary>
		/// Stores midx as text next to the message, one row per failed order.
		/// </summary>
		private void SetErrDataTable(DataRow _nRow, string _sMsg)
		{
			DataRow _nNewRow = m_dtTable_Err.NewRow();
			_nNewRow["midx"] = _nRow["midx"].ToString();
			_nNewRow["msg"] = _sMsg;
			m_dtTable_Err.Rows.Add(_nNewRow);
		}

		/// <summary>
		/// Opens the error dialog modally with code 8, the collected rows and the summary text,
		/// using this form's owner.
		/// </summary>
		private void ShowErrDataTable(string _sMsg)
		{
			SLinkerErrDialog _oForm = new SLinkerErrDialog(8);
			_oForm.m_dtTable = m_dtTable_Err;
			_oForm.m_TotalMsg = _sMsg;
			_oForm.Owner = this.Owner;
			_oForm.ShowDialog();
		}

		private void btnVisit_take_Click(object sender, RoutedEventArgs e)
		{
			// Changing the delivery type needs input permission.
			if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true) == false)
				return;

			ChangeVisitTake();

		}
		/// <summary>
		/// After confirmation, writes the combo's SelectedIndex as visit_take for selected orders
		/// with Invoice_yn 0. On success, visit_take and visit_take_name in the grid row are
		/// updated when those columns exist.
		/// </summary>
		private void ChangeVisitTake()
		{
			m_dtTable_Err.Clear();
			if (!ChangeVisitTakeValid())
				return;

			if (MessageBox.Show("정말 배송구분을 일괄변경하시겠습니까?\n\n이미 대기송장생성된 자료는 제외됩니다.\n\n변경될 배송구분 : " + this.cmbVisit_take.Text.ToString(),
				"배송구분일괄변경", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) { return; }


			int iSelCnt = 0;

			if (this.dataGrid1.SelectedItems.Count > 0)
			{
				foreach (DataRowView _nRowView in this.dataGrid1.SelectedItems)
				{
					if (int.Parse(_nRowView.Row["Invoice_yn"].ToString()) == 0)
					{
						iSelCnt = iSelCnt + 1;
					}
				}
			}

			double _cnt = double.Parse(this.dataGrid1.SelectedItems.Count.ToString());
			int _icnt = 0;

			ProgressDialog _oForm = new ProgressDialog();
			_oForm.Show(Owner, "배송구분 일괄변경 중...", _cnt);

			if (this.dataGrid1.SelectedItems.Count > 0)
			{
				foreach (DataRowView _nRowView in this.dataGrid1.SelectedItems)
				{
					DataRow drRow = _nRowView.Row;
					if (int.Parse(drRow["Invoice_yn"].ToString()) == 0)
					{
						if (ChangeVisitTake_Mst(drRow, this.cmbVisit_take.SelectedIndex))
						{
							_icnt++;
							if (drRow.Table.Columns.Contains("visit_take"))
								drRow["visit_take"] = this.cmbVisit_take.SelectedIndex;
							if (drRow.Table.Columns.Contains("visit_take_name"))
								drRow["visit_take_name"] = this.cmbVisit_take.Text;
						}
						_oForm.Increase();
					}
				}
			}
			_oForm.Close();
			m_dtTable.AcceptChanges();

			if (m_dtTable_Err != null)
			{
				if (m_dtTable_Err.Rows.Count > 0)
				{
					ShowErrDataTable("※ 처리대상 " + iSelCnt.ToString() + "건 중 " + _icnt.ToString() + "건 성공");
				}
				else
				{
					MjWpfForms.FloatMsg.Show("※ 처리대상 " + iSelCnt.ToString() + "건 중 " + _icnt.ToString() + "건 성공", this);
				}
			}
			else
			{
				MjWpfForms.FloatMsg.Show("※ 처리대상 " + iSelCnt.ToString() + "건 중 " + _icnt.ToString() + "건 성공", this);
			}
		}

		/// <summary>
		/// Loads the sale_m row with the order's midx. Because the employee joins are inner joins,
		/// a missing creator or updater employee also gives no row and the "could not load" error.
		/// The row is then changed, validated in edit mode, and only the visit_take field is saved.
		/// Each failure records an error row and returns false.
		/// </summary>
		private bool ChangeVisitTake_Mst(DataRow _nRow, int _iVisit_take)
		{
			DataTable dtSale = null;
			SaleMstTable _oSaleMstTable = new SaleMstTable(GVar.Db, BizMode.SALE);
			StringBuilder SB = new StringBuilder();
			SB.Append("select m.*, 0 AS is_new");
			SB.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");
			SB.AppendFormat(" from {0} m", "sale_m");
			SB.Append(" inner join employees e1 on m.data_updater=e1.code");
			SB.Append(" inner join employees e2 on m.data_creator=e2.code");
			SB.AppendFormat(" WHERE m.midx = {0}", _nRow["midx"].ToString());
			string sql = SB.ToString();

			dtSale = GVar.Db.GetDataTable(sql);

			if (dtSale == null)
			{
				SetErrDataTable(_nRow, "해당 매출자료를 가져오지 못하였습니다.\n확인 후 다시 시도하여 주십시오.");
				return false;
			}
			if (dtSale.Rows.Count == 0)
			{
				SetErrDataTable(_nRow, "해당 매출자료를 가져오지 못하였습니다.\n확인 후 다시 시도하여 주십시오.");
				return false;
			}

			DataRow drSale = dtSale.Rows[0];
			TableBase.ChangedAssign(drSale, "visit_take", _iVisit_take);
			
			TableBase.ChangedAssign(drSale, "data_updater", GVar.LoginUser.UserCode);
			TableBase.ChangedAssign(drSale, "data_updater_name", GVar.LoginUser.UserName);
			// 유효성
			if (_oSaleMstTable.IsValidInput(SaveMode.EDIT, drSale) == false)
			{
				// The table's own validation message is preferred; a generic resource message is
				// used only when that message is empty.
				if (_oSaleMstTable.LastInvalidErrMessage != string.Empty)
				{
					SetErrDataTable(_nRow, _oSaleMstTable.LastInvalidErrMessage);
					return false;
				}
				SetErrDataTable(_nRow, Properties.Resources.Str03985);
				return false;
			}
			// DB 저장
			if (!_oSaleMstTable.UpdateField(drSale, "visit_take", true, false))
			{			
				SetErrDataTable(_nRow, "배송구분변경시 오류가 발생하였거나 변경된 내용이 없습니다.");
				return false;
			}
			dtSale = null;
			_oSaleMstTable = null;
			return true;
		}

		/// <summary>
		/// Returns false with a message when there is no order table, no selection, or no selected
		/// order still without invoice rows.
		/// </summary>
		private bool ChangeVisitTakeValid()
		{
			int iSelCnt = 0;
			if (m_dtTable == null)
			{
				MessageBox.Show("검색된 매출자료가 없습니다.", Properties.Resources.Str01055);
				return false;
			}
			if (this.dataGrid1.SelectedItems.Count == 0)
			{
				MessageBox.Show("[배송구분 일괄변경] 처리할 매출자료가 없습니다.", Properties.Resources.Str01055);
				return false;
			}
			iSelCnt = 0;
			if (this.dataGrid1.SelectedItems.Count > 0)
			{
				foreach (DataRowView _nRowView in this.dataGrid1.SelectedItems)
				{
					if (int.Parse(_nRowView.Row["Invoice_yn"].ToString()) == 0)
					{
						iSelCnt = iSelCnt + 1;
					}
				}
			}
			if (iSelCnt == 0)
			{
				MessageBox.Show("[배송구분 일괄변경] 처리할 자료가 없습니다.", Properties.Resources.Str01055);
				return false;
			}
			return true;
		}
	}
}
