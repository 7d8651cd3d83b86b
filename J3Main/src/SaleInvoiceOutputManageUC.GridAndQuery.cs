/*
 * Sets up and fills a DevExpress grid of sale detail rows for invoice output. InitSpread runs once
 * to fix number formats and to show or hide columns by configuration flags and database user.
 * RefreshSheet rebuilds a SQL query from the filter controls on each search, loads the result into
 * m_dtTable and binds it to dataGrid1, grouped by dealnum_view. The query unions rows from the
 * m_TableName_D detail table with rows from sale_d_invoice, and AddPrintDateTimeCol then adds
 * print times from cj_invoice. SetComboBox_Cj supplies fixed code/name lookup tables for the
 * grid's combo columns, and RefreshSheet may swap some of them on each refresh.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core.ConditionalFormatting;
using DevExpress.Xpf.Grid;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfForms.ZipCode;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

// Partial Class of "SaleInvoiceOutputManageUC"

namespace J3Main
{
	/// <summary>
	/// "SaleInvoiceOutputManageUC.xaml" Partial Code
	/// </summary>
	public partial class SaleInvoiceOutputManageUC : MdiChildCommon
	{
		/// <summary>
		/// Applies column formats and visibility once. RefreshSheet later rebinds data onto these
		/// column settings, and for particular users some of its own visibility changes override
		/// what is set here.
		/// </summary>
		private void InitSpread()
		{
			dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
			// Decimal places come from the configuration, so quantity, price and the amount
			// columns can each show a different precision; shipcharge and the box/piece counts
			// always show whole numbers.
			dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
			dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
			dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
			dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
			dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
			dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
			dataGrid1.SetColumnTypeNumber("shipcharge", 0);
			dataGrid1.SetColumnTypeNumber("box_qty", 0);
			dataGrid1.SetColumnTypeNumber("pce_qty", 0);

			// Visibility, printing and the column chooser are switched together, so a hidden
			// project column can be neither printed nor brought back by the user.
			if (GVar.ConfigDB.AddonProjectManage) {
				dataGrid1.Columns["const_name"].Visible = true;
				dataGrid1.Columns["const_name"].AllowPrinting = true;
				dataGrid1.Columns["const_name"].ShowInColumnChooser = true;
			} else {
				dataGrid1.Columns["const_name"].Visible = false;
				dataGrid1.Columns["const_name"].AllowPrinting = false;
				dataGrid1.Columns["const_name"].ShowInColumnChooser = false;
			}

			if (GVar.IsBoxUse) {
				dataGrid1.SetColumnHidden("box_qty", false);
				dataGrid1.SetColumnHidden("pce_qty", false);
			} else {
				dataGrid1.SetColumnHidden("box_qty", true);
				dataGrid1.SetColumnHidden("pce_qty", true);
			}

			// Each combo column gets its own list from a separate call rather than sharing one
			// source.
			cmbColDataCreator.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
			cmbColDataUpdater.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);

			// With this flag on, the freight and box-type combo columns get fixed lookup tables.
			// With it off, the three invoice columns stay visible only if one of the two other
			// delivery flags is set.
			if (GVar.ConfigDB.AddonDeliveryCj) {
				cmbColFrtDvCD.ItemsSource = SetComboBox_Cj(0);
				cmbColBoxTypeCd.ItemsSource = SetComboBox_Cj(1);
			} else {
				if (!GVar.ConfigDB.AddonDeliveryObrora && !GVar.ConfigDB.AddonDeliveryHanjin) {
					dataGrid1.Columns.GetColumnByFieldName("invoiceno_frt_dv_cd").Visible = false;
					dataGrid1.Columns.GetColumnByFieldName("invoiceno_box_type_cd").Visible = false;
					dataGrid1.Columns.GetColumnByFieldName("invoiceno_trace").Visible = false;
				}
			}

			// Runs after the hiding above, so for these two database users the freight column is
			// shown even when every delivery flag is off.
			if (GVar.Db.DbUser.Equals("lanbevan") || GVar.Db.DbUser.Equals("cyrirel")) {
				dataGrid1.Columns.GetColumnByFieldName("invoiceno_frt_dv_cd").Visible = true;
			}

			// The edit-shipping column follows CanEditInvoiceShipping for display and for the
			// column chooser, but it is never printed, whatever that method returns.
			var tf = CanEditInvoiceShipping();
			col_edit_shipping.Visible = tf;
			col_edit_shipping.ShowInColumnChooser = tf;
			col_edit_shipping.AllowPrinting = false;
			// These users never see ship_base_type, because the else branch below only fills its
			// combo and does not make the column visible again.
			if (GVar.Db.DbUser.Equals("nenaratest") || GVar.Db.DbUser.Equals("lanbevan") || GVar.Db.DbUser.Equals("cyrirel")) {
				dataGrid1.Columns.GetColumnByFieldName("ship_base_type").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("ship_base_type").ShowInColumnChooser = false;
			}


			// Without this addon every print-tracking and cancel column is hidden. With it,
			// ship_base_type gets the six-entry lookup whose codes start at 0.
			if (!GVar.ConfigDB.AddonZalletra563Yn) {
				dataGrid1.Columns.GetColumnByFieldName("ship_base_type").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("ship_base_type").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("invoiceprinter").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("invoiceprinter").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("print_datetime").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("print_datetime").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("shipprinter").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("shipprinter").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("invoiceprinter_date").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("invoiceprinter_date").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("shipprinter_date").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("shipprinter_date").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("Invoice_cancel_date").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("Invoice_cancel_date").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("invoiceno_cancle").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("invoiceno_cancle").ShowInColumnChooser = false;
			}
			else {
				cmbColShipBaseType.ItemsSource = SetComboBox_Cj(2);
			}

			ControlsUtil.SetDocumentPanelBackground(backPanel, m_BizMode, true);

		}

		/// <summary>
		/// Builds an in-memory code/name table for a combo column: type 0 gives codes 1 to 3, type
		/// 1 gives codes 1 to 5, and type 2 gives codes 0 to 5. Any other type returns the two
		/// columns with no rows.
		/// </summary>
		private DataTable SetComboBox_Cj(int _iType)
		{
			DataTable table = new DataTable();
			table.Columns.Add(new DataColumn("code", typeof(int)));
			table.Columns.Add(new DataColumn("name", typeof(string)));

			if (_iType.Equals(0)) {
				DataRow r1 = table.NewRow();
				r1["code"] = 1;
				r1["name"] = "선불";
				table.Rows.Add(r1);

				DataRow r2 = table.NewRow();
				r2["code"] = 2;
				r2["name"] = "착불";
				table.Rows.Add(r2);

				DataRow r3 = table.NewRow();
				r3["code"] = 3;
				r3["name"] = "신용";
				table.Rows.Add(r3);
			}
			else if (_iType.Equals(1)) {
				DataRow r1 = table.NewRow();
				r1["code"] = 1;
				r1["name"] = "극소";
				table.Rows.Add(r1);

				DataRow r2 = table.NewRow();
				r2["code"] = 2;
				r2["name"] = "소";
				table.Rows.Add(r2);

				DataRow r3 = table.NewRow();
				r3["code"] = 3;
				r3["name"] = "중";
				table.Rows.Add(r3);

				DataRow r4 = table.NewRow();
				r4["code"] = 4;
				r4["name"] = "대";
				table.Rows.Add(r4);

				DataRow r5 = table.NewRow();
				r5["code"] = 5;
				r5["name"] = "특대";
				table.Rows.Add(r5);
			}
			else if (_iType.Equals(2)) {
				DataRow r1 = table.NewRow();
				r1["code"] = 0;
				r1["name"] = "기본배송처";
				table.Rows.Add(r1);

				DataRow r2 = table.NewRow();
				r2["code"] = 1;
				r2["name"] = "배송처1";
				table.Rows.Add(r2);

				DataRow r3 = table.NewRow();
				r3["code"] = 2;
				r3["name"] = "배송처2";
				table.Rows.Add(r3);

				DataRow r4 = table.NewRow();
				r4["code"] = 3;
				r4["name"] = "배송처3";
				table.Rows.Add(r4);

				DataRow r5 = table.NewRow();
				r5["code"] = 4;
				r5["name"] = "배송처4";
				table.Rows.Add(r5);

				DataRow r6 = table.NewRow();
				r6["code"] = 5;
				r6["name"] = "배송처5";
				table.Rows.Add(r6);
			}

			// AcceptChanges marks every added row Unchanged, so the table carries no pending
			// inserts into whatever binds it.
			table.AcceptChanges();

			return table;
		}

		/// <summary>
		/// Rebuilds and runs the search query, replacing m_dtTable and the grid source. A non-empty
		/// _sMidx bypasses every filter control and loads only that master, still limited to the
		/// login office. _bConfirmYn is handed to SetConfirmSpread before the query runs.
		/// </summary>
		private void RefreshSheet(bool isSkipMsgBox = false, bool _bConfirmYn = false, string _sMidx = "")
		{
			// Existing conditions are cleared first so repeated refreshes do not stack rules. A
			// null FieldName applies the pink background to the whole row when s_type is '1'.
			dataview.FormatConditions.Clear();
			FormatCondition condition1 = new FormatCondition();
			condition1.FieldName = null;
			condition1.Expression = "[s_type] = '1'";
			Format format1 = new Format();
			format1.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightPink);
			condition1.Format = format1;
			dataview.FormatConditions.Add(condition1);
			SetConfirmSpread(_bConfirmYn);

			String InsertClause = String.Empty;
			String sqlselect1 = String.Empty;
			String sqlselect2 = String.Empty;
			String sqlFrom1 = String.Empty;
			String sqlFrom2 = String.Empty;
			String sqlWhere = String.Empty;
			String sqlPjJoin = String.Empty;
			String sqlPjMIdxJoin = String.Empty;
			String sqlPjMIdxJoin2 = String.Empty;

			// sqlPjJoin holds one extra opening parenthesis for each optional join appended below,
			// and the six fixed ones match the six fixed joins, because every join clause ends
			// with a closing parenthesis. For example, with the project addon on and both product
			// groups chosen, the FROM opens nine parentheses and nine joins each close one.
			if (GVar.ConfigDB.AddonProjectManage) {
				sqlPjJoin += "(";
			}
			if (cmbProductGroup1.SelectedIndex > 0) {
				sqlPjJoin += "(";
			}
			if (cmbProductGroup2.SelectedIndex > 0) {
				sqlPjJoin += "(";
			}

			// The grid is unbound and m_dtTable dropped before querying, so a failed query leaves
			// an empty grid instead of stale rows.
			dataGrid1.ItemsSource = null;
			this.m_dtTable = null;
			this.Cursor = System.Windows.Input.Cursors.Wait;
			// The second half repeats the same joins over sale_d_invoice and later reuses the same
			// WHERE text, so both halves filter identically before they are combined with UNION
			// ALL.
			sqlselect1 = GetSqlSelect((int)SELECT_GUBUN.SALE_D);
			sqlFrom1 = " FROM " + sqlPjJoin + "((((((" + m_TableName_M + " AS m";
			sqlFrom1 += " INNER JOIN " + m_TableName_D + " AS d ON (m.midx = d.midx))";
			sqlFrom1 += " INNER JOIN customers AS c ON (m.ccode = c.code))";
			sqlFrom1 += " INNER JOIN employees AS e ON (d.charge_code = e.code))";
			sqlFrom1 += " INNER JOIN product_m AS p ON (d.pcode = p.code))";
			// product_d is limited to the login office, so products without a row for that office
			// drop out of the result.
			sqlFrom1 += " INNER JOIN product_d AS pd ON (pd.pcode = d.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
			sqlFrom1 += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
			// pc2 and pc3 are joined only when their combo has a selection. The WHERE conditions
			// further down that reference those aliases use the same test.
			if (cmbProductGroup1.SelectedIndex > 0) {
				sqlFrom1 += " INNER JOIN product_category2 AS pc2 ON (p.prod_cate_code2 = pc2.code))";
			}
			if (cmbProductGroup2.SelectedIndex > 0) {
				sqlFrom1 += " INNER JOIN product_category3 AS pc3 ON (p.prod_cate_code3 = pc3.code))";
			}
			if (GVar.ConfigDB.AddonProjectManage) {
				sqlFrom1 += " LEFT JOIN constrt AS g ON (d.gcode = g.code))";
			}

			sqlselect2 = GetSqlSelect((int)SELECT_GUBUN.SALE_INVOICE_D);
			sqlFrom2 = " FROM " + sqlPjJoin + "((((((" + m_TableName_M + " AS m";
			sqlFrom2 += " INNER JOIN sale_d_invoice AS d ON (m.midx = d.midx))";
			sqlFrom2 += " INNER JOIN customers AS c ON (m.ccode = c.code))";
			sqlFrom2 += " INNER JOIN employees AS e ON (d.charge_code = e.code))";
			sqlFrom2 += " INNER JOIN product_m AS p ON (d.pcode = p.code))";
			sqlFrom2 += " INNER JOIN product_d AS pd ON (pd.pcode = d.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
			sqlFrom2 += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
			if (cmbProductGroup1.SelectedIndex > 0) {
				sqlFrom2 += " INNER JOIN product_category2 AS pc2 ON (p.prod_cate_code2 = pc2.code))";
			}
			if (cmbProductGroup2.SelectedIndex > 0) {
				sqlFrom2 += " INNER JOIN product_category3 AS pc3 ON (p.prod_cate_code3 = pc3.code))";
			}
			if (GVar.ConfigDB.AddonProjectManage) {
				sqlFrom2 += " LEFT JOIN constrt AS g ON (d.gcode = g.code))";
			}
			
			sqlWhere = " WHERE ";
			sqlWhere += " m.ocode = " + GVar.LoginUser.OfficeCode.ToString();			

			if (_sMidx == "") {
				sqlWhere += " AND m.dealdate";
				sqlWhere += String.Format(" BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

				// A multi-selection takes precedence over a single customer code. ResultMutiCode
				// is a fragment appended directly after "m.ccode".
				if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null) {
					if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null) {
						sqlWhere += String.Format(" AND m.ccode = {0}", fbCustomersBuy.Code);
					}
				}
				else {
					sqlWhere += String.Format(" AND m.ccode {0}", fbCustomersBuy.ResultMutiCode);
				}
				// The customer's employee filter applies only when no customer is chosen at all,
				// single or multiple. It matches either of the customer's two charge columns.
				if (fbCustomersBuy.Code == string.Empty) {
					if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null) {
						if (fbEmployees_cust.Code != string.Empty) {
							sqlWhere += " AND (c.charge_code = " + fbEmployees_cust.Code + " OR c.charge_code2 = " + fbEmployees_cust.Code + ")";
						}
					}
				}

				if (fbProject.Code != string.Empty) {
					sqlWhere += " AND m.gcode = " + fbProject.Code;
				}
				if (fbEmployees_ord.Code != string.Empty) {
					sqlWhere += " AND d.charge_code = " + fbEmployees_ord.Code;
				}

				// Product filtering follows one path: the multi-selection fragment, else a
				// positive single product code, else the name and category filters. The name uses
				// LIKE with no added wildcards, so it matches the whole name unless the user types
				// wildcards. The category matches codes that start with the selected value.
				if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null) {
					if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0) {
						sqlWhere += " AND p.code = " + fbProduct.Code;
					}
					else {
						if (fbProduct.Text != string.Empty) {
							sqlWhere += " AND p.name LIKE '" + (fbProduct.Text ?? string.Empty).Replace("'", "''") + "'";
						}
						if (cmbProductCategory.SelectedIndex > 0) {
							sqlWhere += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";
						}
						if (cmbProductGroup1.SelectedIndex > 0) {
							sqlWhere += " AND pc2.code = " + cmbProductGroup1.SelectedValue;
						}
						if (cmbProductGroup2.SelectedIndex > 0) {
							sqlWhere += " AND pc3.code = " + cmbProductGroup2.SelectedValue;
						}
					}
				}
				else {
					sqlWhere += String.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
				}

				if (cmbStoreHouses.SelectedIndex > 0) {
					sqlWhere += " AND d.scode= " + cmbStoreHouses.SelectedValue;
				}

				// Extra conditions from searchManageBox are wrapped in parentheses so any OR
				// inside them cannot widen the ANDed filters before it.
				if (searchManageBox.IsEmpty() == false) {
					sqlWhere += " AND (" + searchManageBox.GetSQL() + ")";
				}
			}
			else {
				sqlWhere += " AND m.midx  = " + _sMidx;
			}

			// Index 0 returns all matching rows. Indexes 1 and 2 inner-join a subquery of master
			// midx values that have at least one detail with an empty (1) or non-empty (2)
			// invoiceno_det_moto. As a result, every detail row of a qualifying master is
			// returned, not only the matching ones. Each half uses its own subquery over its own
			// detail table.
			if (cmbEdiType.SelectedIndex == 0) {
				InsertClause = sqlselect1 + sqlFrom1 + sqlWhere;
				sqlselect2 = sqlselect2 + sqlFrom2 + sqlWhere;
				ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
			}
			else if (cmbEdiType.SelectedIndex == 1) {		// 생성
				sqlPjMIdxJoin = " INNER JOIN (SELECT m.midx" + sqlFrom1 + sqlWhere;
				sqlPjMIdxJoin += " AND d.invoiceno_det_moto = ''";	//송장번호가 없음
				sqlPjMIdxJoin += " GROUP BY m.midx";
				sqlPjMIdxJoin += " ) AS cro ON m.midx = cro.midx";
				InsertClause = sqlselect1 + sqlFrom1 + sqlPjMIdxJoin + sqlWhere;
				sqlPjMIdxJoin2 = " INNER JOIN (SELECT m.midx" + sqlFrom2 + sqlWhere;
				sqlPjMIdxJoin2 += " AND d.invoiceno_det_moto = ''";	//송장번호가 없음
				sqlPjMIdxJoin2 += " GROUP BY m.midx";
				sqlPjMIdxJoin2 += " ) AS cro ON m.midx = cro.midx";
				sqlselect2 = sqlselect2 + sqlFrom2 + sqlPjMIdxJoin2 + sqlWhere;
				ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
			}
			else if (cmbEdiType.SelectedIndex == 2) {	// 생성완료
				sqlPjMIdxJoin = " INNER JOIN (SELECT m.midx" + sqlFrom1 + sqlWhere;
				sqlPjMIdxJoin += " AND d.invoiceno_det_moto <> ''";    //송장번호가 있음
				sqlPjMIdxJoin += " GROUP BY m.midx";
				sqlPjMIdxJoin += " ) AS cro ON m.midx = cro.midx";
				InsertClause = sqlselect1 + sqlFrom1 + sqlPjMIdxJoin + sqlWhere;
				sqlPjMIdxJoin2 = " INNER JOIN (SELECT m.midx" + sqlFrom2 + sqlWhere;
				sqlPjMIdxJoin2 += " AND d.invoiceno_det_moto <> ''";  //송장번호가 있음
				sqlPjMIdxJoin2 += " GROUP BY m.midx";
				sqlPjMIdxJoin2 += " ) AS cro ON m.midx = cro.midx";
				sqlselect2 = sqlselect2 + sqlFrom2 + sqlPjMIdxJoin2 + sqlWhere;
			}

			// UNION ALL keeps every row from both halves. ORDER BY 1..5 sorts by the first five
			// columns of the combined select list.
			InsertClause = InsertClause + " UNION ALL " + sqlselect2;
			InsertClause += " ORDER BY 1, 2, 3, 4, 5";

			// 택배사에 따라 콤보박스 재설정
			if (GVar.Db.DbUser.Equals("lanbevan") || GVar.Db.DbUser.Equals("cyrirel")) {
				// For these users the freight combo is reset on every refresh to match
				// SelectedDeliveryCompany, and the cancel column is shown only for iLogen.
				if (SelectedDeliveryCompany == DeliveryCompany.iLogen) {
					cmbColFrtDvCD.ItemsSource = SetComboBox_IlogenFrt();
				}
				else if (GVar.ConfigDB.AddonDeliveryCj) {
					cmbColFrtDvCD.ItemsSource = SetComboBox_Cj(0);
				}

				bool isEnableCancel = SelectedDeliveryCompany == DeliveryCompany.iLogen; 
				dataGrid1.Columns.GetColumnByFieldName("invoiceno_cancle").Visible = isEnableCancel;
				dataGrid1.Columns.GetColumnByFieldName("invoiceno_cancle").ShowInColumnChooser = isEnableCancel;
			}

			try {
				this.m_dtTable = GVar.Db.GetDataTable(InsertClause);
			} catch (Exception ex) {
				GMod.ExceptionCommon(ex);
				return;
			}

			this.Cursor = System.Windows.Input.Cursors.Arrow;

			// The grid's ship_base_type column binds to an int copy of ship_base_type_real.
			// AcceptChanges keeps the copied values from counting as row edits.
			if (CanEditInvoiceShipping() || GVar.ConfigDB.AddonZalletra563Yn) {
				this.m_dtTable.Columns.Add(new DataColumn("ship_base_type", typeof(int)));

				foreach (DataRow row in this.m_dtTable.Rows) {
					row["ship_base_type"] = row["ship_base_type_real"];
				}
				this.m_dtTable.AcceptChanges();
			}

			if (GVar.ConfigDB.AddonZalletra563Yn == true && m_dtTable != null && m_dtTable.Rows.Count > 0) {
				var waitform = new WaitDialog(Application.Current.MainWindow, "송장출력일자 출력중...");
				AddPrintDateTimeCol();
				waitform.Close();			
			}
			// The primary key on midx, seq and subseq requires the combined result to hold each
			// triple only once. Edi_Obrora_After selects loaded rows by these same three values.
			GVar.Db.CreateTablePrimaryKey(this.m_dtTable, new String[] { "midx", "seq", "subseq" });
			dataGrid1.ItemsSource = this.m_dtTable;
			dataGrid1.ClearGrouping();

			if (this.m_dtTable.Rows.Count > 0) {
				// Groups by dealnum_view only when rows exist. The checkbox decides whether the
				// groups open expanded or collapsed.
				dataGrid1.Columns["dealnum_view"].GroupIndex = 0;
				if (chkShowExpand.IsChecked == true) {
					dataGrid1.ExpandAllGroups();
				} else {
					dataGrid1.CollapseAllGroups();
				}
				MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_VIEW_SUCC, false, 1000);
			} else {
				MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, false, 1000);
			}
		}

		/// <summary>
		/// Adds a print_datetime column and fills it from cj_invoice for every row whose
		/// invoiceno_det_moto matches an invc_no. The column is added before any lookup, so it is
		/// present with DBNull values when no number is found or the query returns nothing.
		/// </summary>
		private void AddPrintDateTimeCol()
		{
			var condition = string.Empty;
			var strDetMoto = string.Empty;

			var column = new DataColumn("print_datetime", typeof(DateTime));
			m_dtTable.Columns.Add(column);

			// Grouping by invoice number yields each number once, so rows sharing an invoice
			// produce a single entry in the IN list. For example, keys "A", "" and "B" give "'A',
			// 'B'": blank keys are skipped and single quotes are doubled.
			var customAddsubseq = m_dtTable.AsEnumerable().GroupBy(row => row.Field<string>("invoiceno_det_moto"));

			foreach (var group in customAddsubseq) {
				if (group.Key.ToString() != "") {
					if (strDetMoto == "") {
						strDetMoto = "'" + group.Key.ToString().Replace("'", "''") + @"'";
					}
					else {
						strDetMoto = strDetMoto + ", '" + group.Key.ToString().Replace("'", "''") + @"'";
					}
				}
			}

			if (strDetMoto != "") {
				DataTable search_datetime = null;

				condition = "SELECT a.invc_no, a.print_datetime FROM cj_invoice AS a";
				condition += " WHERE";
				condition = condition + " a.invc_no IN (" + strDetMoto + ")";

				search_datetime = GVar.Db.GetDataTable(condition);
				if (search_datetime == null) {
					return;
				}
				if (search_datetime.Rows.Count.Equals(0)) {
					return;
				}

				foreach (DataRow dr in search_datetime.Rows) {
					// Every loaded row that carries the number receives the same print time, since
					// one invoice may span several detail rows.
					var findRows = m_dtTable.Select(" invoiceno_det_moto = '" + dr["invc_no"].ToString().Replace("'", "''") + "'");
					if (findRows.Length != 0) {
						for (int i = 0; i < findRows.Length; i++) {
							findRows[i]["print_datetime"] = dr["print_datetime"];
						}
					}
				}
				m_dtTable.AcceptChanges();
			}
		}
	}
}
