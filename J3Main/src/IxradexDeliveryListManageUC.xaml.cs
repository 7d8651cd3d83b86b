/*
 * Lists sales slips in a date range for one office in a master grid, with the current slip's lines
 * in a detail grid below. Checkbox and number edits in the master grid are written to sale_m as
 * they happen, with no separate save. RefreshData_Mast builds its query from the filter controls,
 * and each change of current row reloads the details with the same product filters. The print
 * paths query the database again per employee or per selected slip, build one report per result
 * set and merge all pages into a single preview.
 */
using System;

using System.Collections.Generic;

using System.Data;


using System.Drawing.Printing;

using System.Linq;

using System.Printing;

using System.Text;

using System.Windows;

using System.Windows.Controls;

using System.Windows.Input;

using DevExpress.Xpf.Docking;

using DevExpress.Xpf.Docking.Base;

using DevExpress.Xpf.Grid;

using DevExpress.Xpf.Printing;

using DevExpress.XtraReports.UI;

using J3Main.BaseClasses.Report;

using J3Main.DbObject;

using J3Main.Modules;

using J3Main.UserControls;


using MjLib;

using MjLib.DB;

using MjWpfControls;

using MjWpfForms;



namespace J3Main

{
	/// <summary>

	/// IxradexDeliveryListManageUC.xaml에 대한 상호 작용 논리

	/// </summary>

	[global::System.ComponentModel.DesignTimeVisible(false)]

	public partial class IxradexDeliveryListManageUC : MdiChildCommon

	{

		readonly List<KeyValuePair<int, string>> m_NidxList = new List<KeyValuePair<int, string>>();


		/// <summary>
		/// Master result set, rebuilt by each query and read by the edit handlers and print paths;
		/// it carries an extra client-side order_input column.
		/// </summary>
		private DataTable m_dtMast = null;

		/// <summary>
		/// Detail lines of the current master row, replaced on each row change.
		/// </summary>
		private DataTable m_dtDet = null;

		private IConfigManager m_cfgForm = null;

		private IConfigManager m_cfgGrid = null;

		/// <summary>
		/// Only ever set false in this class, so the column-skip logic in
		/// dataGrid1_CurrentColumnChanged runs only when Enter caused the move.
		/// </summary>
		private bool m_bFirstGridFocus_Mast = false;

		/// <summary>
		/// When true, printing receipts first marks the selected slips as receipted.
		/// </summary>
		private bool m_bAutoReceiptYn = false;

		/// <summary>
		/// Receipt print type: 0 prints each slip twice with alternating layouts, 1 and 2 print
		/// once with a fixed layout.
		/// </summary>
		private int m_iPrintType = 0; //0 : 내부1/외부1, 1 : 내부1, 2 : 내부2, 



		public IxradexDeliveryListManageUC()

		{

			this.InitializeComponent();

			// The grid settings store is keyed by the form store's ID, so both are tied to this
			// screen.
			this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);

			this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());

		}


		private void Window_Loaded(object sender, RoutedEventArgs e)

		{

			if (LoadedCommon(this.m_cfgForm) == false) { this.Close(); return; }						// *필수 : loaded공통


			// The office list query takes 1 or 0 depending on the director add-on, and the login
			// user's office starts out selected.
			if (GVar.ConfigDB.AddonOfficesDirector == true)

			{	//판매사업장 data fillComboBox

				FillComboBoxUtil.Fill(this.cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);

			}

			else

			{	//판매사업장 data fillComboBox

				FillComboBoxUtil.Fill(this.cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);

			}

			// Only administrators get the office box enabled by this code; for others it keeps
			// whatever state the markup gives it.
			if (GVar.LoginUser.IsAdmin == true)

			{

				this.cmbOfficeCategory.IsEnabled = true;

			}			


			{

				CustomersFindWindow.Params parms = new CustomersFindWindow.Params("");

				// The customer search is limited to the selected office;
				// cmbOfficeCategory_SelectionChanged rebuilds these parameters when the office
				// changes.
				parms.Ocode = int.Parse(this.cmbOfficeCategory.SelectedValue.ToString());

				parms.BizMode = BizMode.SALE;

				parms.IsAllowMultiSelect = true;

				this.fbCustomers.Parms = parms;

			}


			//조회기간

			this.termDate.ToDay();

			//-------------------------

			//설정 정보 가져오기

			//-------------------------

			this.m_bAutoReceiptYn = bool.Parse(this.m_cfgForm.GetValue("배송목록_자동거래명세서내부발행", "False"));

			// Both print options come from the form store and are read again after the options
			// window closes.
			this.m_iPrintType = int.Parse(this.m_cfgForm.GetValue("배송목록_거래명세표출력구분", "0"));


			// Grids are set up only after the options load and before the combo boxes fill.
			InitSpread();			//그리드 초기화


			FillComboBoxUtil.Fill(this.cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, null);  // 상품분류 선택						

			// The product group boxes start on the values last saved by their SelectionChanged
			// handlers, or "-1" if none was saved.
			FillComboBoxUtil.Fill(this.cmbProductGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str02258, this.m_cfgForm.GetValue("배송목록관리_상품그룹1", "-1"));	//상품그룹1(fillcombobox)

			FillComboBoxUtil.Fill(this.cmbProductGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str02259, this.m_cfgForm.GetValue("배송목록관리_상품그룹2", "-1"));	//상품그룹2(fillcombobox)

			// The PC setting picks the full or the short product search window; fbProduct_GotFocus
			// repeats this choice later.
			if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)

			{
				ProductFindWindow.Params parms = new ProductFindWindow.Params("");

				parms.IsAllowMultiSelect = true;

				parms.IsMultiQtyView = false;

				this.fbProduct.Parms = parms;

			}

			else

			{
				ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params("");

				parms.IsAllowMultiSelect = true;

				parms.IsMultiQtyView = false;

				this.fbProduct.Parms = parms;

			}

		}


		private void InitSpread()

		{

			InitSpread1();

			InitSpread2();


			// Saved heights are ActualHeight pixels written on closing, applied again as star
			// weights so the two rows keep their ratio; for example 300 and 150 give a 2:1 split
			// at any window size. A value of 0 means nothing was saved, and that row keeps its
			// markup height.
			double gridrow1Height = GMod.ConvertToDouble(this.m_cfgForm.GetValue("gridrow1Height", "0"));

			double gridrow2Height = GMod.ConvertToDouble(this.m_cfgForm.GetValue("gridrow2Height", "0"));


			if (gridrow1Height != 0)

				this.gridrow1.Height = new GridLength(gridrow1Height, GridUnitType.Star);


			if (gridrow2Height != 0)

				this.gridrow2.Height = new GridLength(gridrow2Height, GridUnitType.Star);

		}


		private void InitSpread1()

		{

			dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);


			// 합계 특정열 표시

			dataGrid1.AddTotalSummary("cnt", 0, DevExpress.Data.SummaryItemType.Sum, false, null, false);

			// Quantity and amount sums use the database decimal settings; delivery_order is the
			// one master number column set up differently.
			dataGrid1.SetColumnTypeNumber("sumqty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);

			dataGrid1.SetColumnTypeNumber("sumsup", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);

			dataGrid1.SetColumnTypeNumber("sumvat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);

			dataGrid1.SetColumnTypeNumber("sumtot", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);

			dataGrid1.SetColumnTypeNumber("delivery_order", 0, true, false, true, false);

		}


		private void InitSpread2()

		{

			dataGrid2.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.DETAIL);


			//- 사용하지 않는 컬럼 숨김

			if (GVar.IsBoxUse == false && this.dataGrid2.Columns["packqty"].Visible == true) { this.dataGrid2.SetColumnHidden("packqty", true); }

			// A box or bowl pack column is hidden only if it is still visible, so a layout that
			// already hides it is left alone.
			if (GVar.IsBowlUse == false && this.dataGrid2.Columns["bowlpackqty"].Visible == true) { this.dataGrid2.SetColumnHidden("bowlpackqty", true); }

			// Box and piece counts depend on box use and bowl counts on bowl use.
			this.dataGrid2.SetColumnHidden("box_qty", GVar.IsBoxUse == false);

			this.dataGrid2.SetColumnHidden("bowl_qty", GVar.IsBowlUse == false);

			this.dataGrid2.SetColumnHidden("pce_qty", GVar.IsBoxUse == false);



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


		private void Window_ContentRendered(object sender, EventArgs e)

		{

			// Authority is checked once the content has rendered, and the screen closes if viewing
			// is not allowed.
			if (GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.VIEW_OR_USE, false, true, true) == false) { this.Close(); return; }

		}


		private void Window_Closing(object sender, ItemCancelEventArgs e)

		{

			// Grid layouts and row heights are saved on closing so the next open restores them.
			ClosingCommon(this.m_cfgForm);								// *필수 : closing공통

			this.dataGrid1.MjSaveLayout();
			this.dataGrid2.MjSaveLayout();

			SaveColumnDefinition();

		}


		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)

		{

			// Shortcuts act only with no modifier keys: F2 delivery list, F7 receipts, F9 print
			// settings, F5 query, Esc close.
			if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(this.btnDeliveryPrint); e.Handled = true; }

			else if (e.Key == Key.F7 && e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(this.btnPublish); e.Handled = true; }

			else if (e.Key == Key.F9 && e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(this.btnPrintSettings); e.Handled = true; }

			else if (e.Key == Key.F5 && e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(this.btnQuery); e.Handled = true; }

			else if (e.Key == Key.Escape)

			{

				if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(this.btnClose); e.Handled = true; }

			}

		}


		private void btnClose_Click(object sender, RoutedEventArgs e) { this.Close(); }


		private void btnQuery_Click(object sender, RoutedEventArgs e) {

			RefreshData_Mast();

		}


		private void RefreshData_Mast()

		{

			bool bflag = false;

			// bflag turns on when any product filter is set, either a multi-selection, a single
			// product, product text, or a category or group choice; it decides whether the master
			// query joins the product-filtered subquery below.
			if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)

			{

				if (this.fbProduct.Code != String.Empty && int.Parse(this.fbProduct.Code) > 0)

					bflag = true;

				else

				{

					if (this.fbProduct.Text != String.Empty)

						bflag = true;


					if (this.cmbProductCategory.SelectedIndex > 0)

						bflag = true;


					if (this.cmbProductGroup1.SelectedIndex > 0)

						bflag = true;


					if (this.cmbProductGroup2.SelectedIndex > 0)

						bflag = true;

				}

			}

			else

				bflag = true;


			// Without product filters the query groups each slip with all its detail lines; with
			// them, an inner join to a subquery of matching midx values keeps only slips that have
			// at least one matching line, while the sums still cover all of that slip's lines.
			StringBuilder qb = new StringBuilder();


			qb.Append("SELECT m.midx, m.dealdate, m.dealnum, m.ccode, m.remarks");

			qb.Append(", m.receipt_yn, m.acnt_stat, m.accountbook_code");

			qb.Append(", m.data_created, m.data_creator, m.data_updated, m.data_updater");


			qb.Append(", c.comp_name, c.comp_alias, c.ceo_name, m.delivery_yn, m.delivery_order");

			// The project add-on adds the site code and name to the select, the grouping and the
			// joins.
			if (GVar.ConfigDB.AddonProjectManage)

			{

				qb.Append(", d.gcode, g.const_name");

			}

			qb.Append(", COUNT(*) AS cnt, SUM(d.qty) AS sumqty, SUM(d.sup_amt) AS sumsup, SUM(d.vat) AS sumvat, SUM(d.tot_amt) AS sumtot");

			// Joins are nested in parentheses, one pair per join; the extra opening parenthesis
			// for the project add-on matches the closing one after the constrt join.
			qb.Append(" FROM ((");

			if (GVar.ConfigDB.AddonProjectManage)

			{

				qb.Append("(");

			}

			qb.AppendFormat("{0} AS m", "sale_m");

			qb.AppendFormat(" INNER JOIN {0} d ON m.midx = d.midx)", "sale_d");

			qb.Append(" INNER JOIN customers c ON m.ccode = c.code)");

			if (GVar.ConfigDB.AddonProjectManage)

			{

				qb.Append(" INNER JOIN constrt g ON d.gcode = g.code)");

			}

			if (bflag == true)



			{

				// No leading space is needed because the text before it always ends with a closing
				// parenthesis.
				qb.Append("INNER JOIN ");
				qb.Append(" ( SELECT m.midx FROM");

				qb.AppendFormat(" {0} AS m", "sale_m");

				qb.AppendFormat(" INNER JOIN {0} d ON m.midx = d.midx", "sale_d");

				{

					qb.Append(" INNER JOIN customers c ON m.ccode = c.code");

					if (GVar.ConfigDB.AddonProjectManage)

					{

						qb.Append(" INNER JOIN constrt g ON d.gcode = g.code");

					}

				}

				qb.Append(" INNER JOIN product_m AS p ON d.pcode = p.code");

				{

					{

						// The category join is always present, and the group tables are joined
						// only when a group is chosen, matching the conditions added further down.
						qb.Append(" INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code");

						if (this.cmbProductGroup1.SelectedIndex > 0)

						{

							qb.Append(" INNER JOIN product_category2 AS pc2 ON p.prod_cate_code2 = pc2.code");

						}

						if (this.cmbProductGroup2.SelectedIndex > 0)

						{

							qb.Append(" INNER JOIN product_category3 AS pc3 ON p.prod_cate_code3 = pc3.code");

						}

					}

				}



				// The subquery repeats the date, office, customer and employee conditions so its
				// midx set matches the outer filter.
				qb.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", this.termDate.Text1, this.termDate.Text2);

				qb.AppendFormat(" AND m.ocode = {0}", this.cmbOfficeCategory.SelectedValue);

				if (this.fbCustomers.ResultMutiCode == "" || this.fbCustomers.ResultMutiCode == null)

				{

					if (!this.fbCustomers.Code.Equals(String.Empty) && this.fbCustomers.Code != null)

					{

						qb.AppendFormat(" AND m.ccode = {0}", this.fbCustomers.Code);

					}

				}

				else

				{

					// The multi-selection text goes straight after the column name, so it has to
					// carry its own comparison.
					qb.AppendFormat(" AND m.ccode {0}", this.fbCustomers.ResultMutiCode);

				}

				if (!this.fbEmployees.Code.Equals(String.Empty) && this.fbEmployees.Code != null)

				{

					qb.AppendFormat(" AND c.charge_code = {0}", this.fbEmployees.Code);

				}

				if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)

				{

					if (this.fbProduct.Code != String.Empty && int.Parse(this.fbProduct.Code) > 0)

						qb.AppendFormat(" AND p.code = {0}", this.fbProduct.Code);

					else

					{

						if (this.fbProduct.Text != String.Empty)

							qb.AppendFormat(" AND p.name LIKE '{0}'", this.fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''"));


						if (this.cmbProductCategory.SelectedIndex > 0)

							qb.AppendFormat(" AND pc.code2 LIKE '{0}%'", this.cmbProductCategory.SelectedValue?.ToString());


						if (this.cmbProductGroup1.SelectedIndex > 0)

							qb.AppendFormat(" AND pc2.code = {0}", this.cmbProductGroup1.SelectedValue?.ToString());


						if (this.cmbProductGroup2.SelectedIndex > 0)

							qb.AppendFormat(" AND pc3.code = {0}", this.cmbProductGroup2.SelectedValue?.ToString());

					}

				}

				else

				{

					qb.AppendFormat(" AND p.code  {0}", this.fbProduct.ResultMutiCode);

				}




				// Grouping by midx gives one row per slip in the subquery, so the join cannot
				// repeat master rows.
				qb.Append(" GROUP BY m.midx) AS mk ON m.midx = mk.midx");

			}

			// Outer filters apply in both modes; product conditions appear only inside the
			// subquery.
			qb.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", this.termDate.Text1, this.termDate.Text2);

			qb.AppendFormat(" AND m.ocode = {0}", this.cmbOfficeCategory.SelectedValue);

			if (this.fbCustomers.ResultMutiCode == "" || this.fbCustomers.ResultMutiCode == null)

			{

				if (!this.fbCustomers.Code.Equals(String.Empty) && this.fbCustomers.Code != null)

				{

					qb.AppendFormat(" AND m.ccode = {0}", this.fbCustomers.Code);

				}

			}

			else

			{

				qb.AppendFormat(" AND m.ccode {0}", this.fbCustomers.ResultMutiCode);

			}

			if (!this.fbEmployees.Code.Equals(String.Empty) && this.fbEmployees.Code != null)

			{

				qb.AppendFormat(" AND c.charge_code = {0}", this.fbEmployees.Code);

			}

			// Every selected master and customer column is repeated in GROUP BY next to the
			// aggregates.
			qb.Append(" GROUP BY m.midx, m.dealdate, m.dealnum, m.ccode, m.remarks, m.data_created, m.data_creator, m.data_updated, m.data_updater");

			qb.Append(", m.receipt_yn, m.acnt_stat, m.accountbook_code");

			qb.Append(", c.comp_name, c.comp_alias, c.ceo_name, m.delivery_yn, m.delivery_order");

			if (GVar.ConfigDB.AddonProjectManage)

			{

				qb.Append(", d.gcode, g.const_name");

			}

			qb.Append(" ORDER BY m.dealdate, m.midx");

			string sql = qb.ToString();


			// The previous table is disposed before it is replaced by the new result.
			if (m_dtMast != null)

				m_dtMast.Dispose();

			m_dtMast = GVar.Db.GetDataTable(sql);

			if (m_dtMast != null)

			{

				//20230621 체크박스 컬럼 추가함

				DataColumn cheakBoxCol = new DataColumn("order_input", typeof(bool));

				cheakBoxCol.DefaultValue = false;

				// order_input is added on the client only and is never part of the SQL.
				m_dtMast.Columns.Add(cheakBoxCol);

				if (m_dtMast.Rows.Count > 0)
				{
					foreach(DataRow nRow in m_dtMast.Rows)
					{
						// A slip shows as checked when it already has a nonzero delivery order.
						if(nRow["delivery_order"].ToString() != "0")
						{
							nRow["order_input"] = true;
						}
					}

					// Committing the column fill keeps the rows Unchanged, so a later
					// RejectChanges rolls back to these values and not to an empty checkbox.
					m_dtMast.AcceptChanges();
				}
			}			

			// The grid is bound even for a null or empty result, so old rows are cleared before
			// the not-found message.
			dataGrid1.ItemsSource = m_dtMast;


			if (m_dtMast == null || m_dtMast.Rows.Count == 0)

			{

				FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL);

				return;

			}

			dataGrid1.View.Focus();

		}


		private void RefreshData_Det(DataRowView _rowv)

		{

			// The details are cleared first, so a null row leaves the lower grid empty.
			ClearDetailGrids();


			if (_rowv == null) { return; }

			int midx = (int)_rowv["midx"];

			RefreshData_Det_Sub(midx);

		}


		private void ClearDetailGrids() // 디테일 그리드들을 초기화함.
		{

			if (m_dtDet != null)

				m_dtDet.Clear();

		}



		/// <summary>
		/// Loads one slip's lines with the same product conditions as the master subquery, so the
		/// lower grid shows only the lines that matched the filter.
		/// </summary>
		private void RefreshData_Det_Sub(int _midx)

		{

			string sql = string.Empty;


			sql = "SELECT d.*";

			sql += " , p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty, p.bowlpackqty, p.unit";

			sql += " FROM sale_d AS d";

			sql += " INNER JOIN product_m AS p ON (d.pcode = p.code)";

			sql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";

			// Group joins are added only when the matching WHERE condition below needs them.
			if (this.cmbProductGroup1.SelectedIndex > 0)

			{

				sql += " INNER JOIN product_category2 AS pc2 ON (p.prod_cate_code2 = pc2.code)";

			}

			if (this.cmbProductGroup2.SelectedIndex > 0)

			{

				sql += " INNER JOIN product_category3 AS pc3 ON (p.prod_cate_code3 = pc3.code)";

			}

			sql += " WHERE d.midx = " + _midx.ToString();

			if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)

			{

				if (this.fbProduct.Code != String.Empty && int.Parse(this.fbProduct.Code) > 0)

					sql += " AND p.code = " + this.fbProduct.Code;

				else

				{

					if (this.fbProduct.Text != String.Empty)

						sql += " AND p.name LIKE '" + this.fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";


					if (this.cmbProductCategory.SelectedIndex > 0)

						sql += " AND pc.code2 LIKE '" + this.cmbProductCategory.SelectedValue?.ToString() + "%'";


					if (this.cmbProductGroup1.SelectedIndex > 0)

						sql += " AND pc2.code = " + this.cmbProductGroup1.SelectedValue?.ToString();


					if (this.cmbProductGroup2.SelectedIndex > 0)

						sql += " AND pc3.code = " + this.cmbProductGroup2.SelectedValue?.ToString();

				}

			}

			else

			{

				// Same multi-selection form as the master query: the text carries its own
				// comparison.
				sql += string.Format(" AND p.code  {0}", this.fbProduct.ResultMutiCode);

			}

			sql += " ORDER BY d.seq";


			// The old table is disposed and a new one is bound, not cleared in place.
			if (m_dtDet != null)

				m_dtDet.Dispose();

			m_dtDet = GVar.Db.GetDataTable(sql);

			dataGrid2.ItemsSource = m_dtDet;

		}


		private void SaveColumnDefinition()

		{

			// Row heights are saved as ActualHeight pixels; InitSpread reads them back as star
			// weights.
			m_cfgForm.SetValue("gridrow1Height", this.gridrow1.ActualHeight.ToString());

			m_cfgForm.SetValue("gridrow2Height", this.gridrow2.ActualHeight.ToString());

		}


		private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)

		{

			dataGrid1.RowChangedSelection(e);							// row전환시 그리드내선택 등록				

			// With no current row the detail grid is emptied, not reloaded.
			if (e.NewItem == null) { this.ClearDetailGrids(); return; }

			RefreshData_Det(e.NewItem as DataRowView);

		}


		private void dataGrid1_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)

		{

			if (IsInitialized == false) { return; }

			// Skipping applies only when the column change came from Enter, since
			// m_bFirstGridFocus_Mast is never set true in this class.
			if (m_bFirstGridFocus_Mast == false && (Keyboard.IsKeyDown(Key.Return) == false && dataGrid1.IsEnterKeyPressed == false)) { return; }																//첫 포커시는 tab이동 제외

			// Columns other than delivery_yn and delivery_order are passed over, so Enter moves
			// only between the two editable fields.
			if (IsTabStopColumn_Mast(e.NewColumn.FieldName) == false) { this.dataView1.MoveNextCell(); return; }														//tab정지 대상 아니면 패스

		}


		private bool IsTabStopColumn_Mast(string _fieldName)

		{

			bool bRes; 	//예/아니오

			if (_fieldName == "delivery_yn" || _fieldName == "delivery_order")

			{

				bRes = true;

			}

			else

			{

				bRes = false;

			}

			return bRes;

		}


		private void dataView1_CellValueChanged(object sender, CellValueChangedEventArgs e)

		{

			// Compares the boxed values as objects, so an unchanged value can still pass this
			// check.
			if (e.OldValue == e.Value) { return; }



			if (e.Column.FieldName == "delivery_order" )

			{

				DataRowView selectDView = dataGrid1.GetRow(e.RowHandle) as DataRowView;
				// The row handle is mapped to the list index before indexing m_dtMast, because
				// sorting or grouping in the grid changes the order of row handles.
				DataRow nRow = m_dtMast.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)];


				if (e.Column.FieldName == "delivery_order" )

				{

					string duplicorder = string.Empty;
					
					// Zero means no order number, so only nonzero values are checked against other
					// slips on the same date.
					if(int.Parse(e.Value.ToString()) != 0 )
					{
						duplicorder = DuplicDeliveryCheck(int.Parse(e.Value.ToString()), nRow);
						if (duplicorder != string.Empty)
						{
							MessageBox.Show("입력한 정렬순번은 이미 거래번호[" + duplicorder + "]에서 사용중입니다.\n\n다시 입력하여 주십시오.", Properties.Resources.Str01055);
							// Puts the old value back in the grid row; the return skips the
							// database write, so sale_m keeps its previous number.
							selectDView.Row[e.Column.FieldName] = e.OldValue;
							return;
						}
					}
					


					// Ending the pending edit marks the row Modified, which lets RejectChanges
					// below go back to the value held before the edit.
					if (nRow.RowState == DataRowState.Unchanged && nRow.HasVersion(DataRowVersion.Proposed) == true) { nRow.EndEdit(); }

					// A failed write shows a message and restores the row, so the grid matches
					// sale_m again.
					if (UpdateDetail_DeliveryOrder(int.Parse(e.Value.ToString()), nRow) == false)
					{

						FloatMsg.Show("정렬순번 변경시 오류가 발생하였습니다.", this, false);

						nRow.RejectChanges();

						return;

					}

				}
			}
		}

		private void dataView1_CellValueChanging(object sender, CellValueChangedEventArgs e)
		{
			if (e.OldValue == e.Value) { return; }

			// The checkbox columns are handled while changing, not after, so each click reaches
			// the database at once.
			if (e.Column.FieldName == "delivery_yn" || e.Column.FieldName == "order_input")
			{

				DataRowView selectDView = dataGrid1.GetRow(e.RowHandle) as DataRowView;
				DataRow nRow = m_dtMast.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)];


				//20230622 건별 배송 여부 및 배송순번자동지정
				if (e.Column.FieldName == "delivery_yn" )
				{
					// A failed write rolls the row back so the checkbox shows the stored state
					// again.
					if (UpdateDetail_DeliveryYn(nRow, (bool)e.Value) == false)
					{
						nRow.RejectChanges();
						return;
					}
				}
				else if (e.Column.FieldName == "order_input")
				{
					if ((bool)e.Value == true)
					{
						// Only a slip without an order number gets a new one; an existing number
						// is kept.
						if (int.Parse(selectDView.Row["delivery_order"].ToString()) == 0)
						{

							// The next number is one above the larger of the grid's largest value
							// (across every loaded date) and sale_m's largest for this slip's
							// date.
							int maxAppraisalNum = (from row in m_dtMast.AsEnumerable()
												   select row.Field<int>("delivery_order")).Max();
							// The date goes in as a parameter, formatted yyyy-MM-dd to match
							// dealdate; a null MAX means no order number exists yet for that date.
							DataTable maxDt = GVar.Db.GetDataTable("SELECT MAX(delivery_order) AS max_order FROM sale_m WHERE dealdate = @dealdate", new System.Data.Common.DbParameter[] {
								GVar.Db.CreateDbParameter("@dealdate", ((DateTime)nRow["dealdate"]).ToString("yyyy-MM-dd")) });
							if (maxDt != null && maxDt.Rows.Count > 0 && maxDt.Rows[0]["max_order"] != DBNull.Value)
							{
								maxAppraisalNum = Math.Max(maxAppraisalNum, Convert.ToInt32(maxDt.Rows[0]["max_order"]));
							}
							// Example: grid rows hold 0, 2 and 3 and sale_m's maximum for the date
							// is 5, so the slip gets 6.
							maxAppraisalNum++;

							// The result of the write is not checked, and the grid value is set
							// whatever it returns.
							UpdateDetail_DeliveryOrder(maxAppraisalNum, nRow);
							selectDView.Row["delivery_order"] = maxAppraisalNum;
						}
					}
					else
					{
						// Unchecking clears the order in sale_m and in the grid.
						DuplicDeliveryDel((int)nRow["midx"]);
						selectDView.Row["delivery_order"] = 0;
					}
				}
			}
		}

		

		//20230622
		//배송일자, 배송순번 검사 및 해당번호 리셋
		private string DuplicDeliveryCheck(int _iOrder, DataRow _nRow)
		{
			// Looks for other slips on the same deal date that already use the order number and
			// returns the deal number of the one holding it, or an empty string.
			string chkDuplicOrder = string.Empty;
			string sql = string.Empty;
			DateTime dealdate;
			DataTable duplicDt = null;

			dealdate = (DateTime)_nRow["dealdate"];

			sql = "SELECT a.midx, a.dealnum FROM sale_m AS a";
			sql += " WHERE";
			sql += " a.delivery_order = " + _iOrder.ToString() ;
			sql += " AND a.dealdate = '" + dealdate.ToString("yyyy-MM-dd") + "'";

			duplicDt = GVar.Db.GetDataTable(sql);
			
			// A failed query is treated as no clash.
			if (duplicDt == null) { return chkDuplicOrder; }

			// With two or more holders, every row after the first is reset to 0 and an empty
			// string is returned, so the caller accepts the new value; only the first holder keeps
			// the number.
			if (duplicDt.Rows.Count > 1)
			{
				for (int i = 1; i < duplicDt.Rows.Count; i++)
				{
					DataRow nRow = duplicDt.Rows[i];
					DuplicDeliveryDel((int)nRow["midx"]);
					
				}
			}
			else if(duplicDt.Rows.Count == 1)
			{
				// Exactly one holder: its deal number goes into the caller's message.
				chkDuplicOrder = duplicDt.Rows[0]["dealnum"].ToString();
			}

			return chkDuplicOrder;
		}

		//배송순서 Delete 
		private void DuplicDeliveryDel(int _iMidx)
		{
			string sql = string.Empty;

			sql = "UPDATE sale_m SET";
			sql += " delivery_order = 0";
			// data_updated is set to itself, which leaves its stored value unchanged; in MySQL a
			// column given an explicit value in SET is not stamped automatically.
			sql += " , data_updated = data_updated";

			sql += " WHERE";
			sql += " midx = " + _iMidx.ToString();

			GVar.Db.ExecuteNonQuerySilent(sql);
		}
		/// <summary>
		/// Writes the order number by midx and returns false only when the silent execute reports a
		/// negative count; zero affected rows still counts as success.
		/// </summary>
		private bool UpdateDetail_DeliveryOrder(int _iOrder, DataRow _nRow)
		{
			string sql = string.Empty;

			sql = "UPDATE sale_m SET";
			sql += " delivery_order = " + _iOrder.ToString();
			sql += " , data_updated = data_updated";

			sql += " WHERE";
			sql += " midx = " + _nRow["midx"].ToString();

			if (GVar.Db.ExecuteNonQuerySilent(sql) < 0) { return false; }

			return true;
		}

		private bool UpdateDetail_DeliveryYn(DataRow _nRow, bool _bDelivery_Yn)
		{
			string sql = "UPDATE sale_m SET";
			// bool.ToString gives True or False, which goes into the SQL as a bare literal.
			sql += " delivery_yn = " + _bDelivery_Yn.ToString() ;
			sql += " , data_updated = data_updated";

			sql += " WHERE";
			sql += " midx = " + _nRow["midx"].ToString();

			if (GVar.Db.ExecuteNonQuerySilent(sql) < 0) { return false; }

			return true;
		}

		private void dataView1_GotFocus(object sender, RoutedEventArgs e)

		{

			//-- 첨 포커시는 자동으로 편집창띄움

			if (m_dtMast != null && m_dtMast.Rows.Count == 1 && dataView1.ActiveEditor == null) { this.dataView1.ShowEditor(); }				// 데이타 1건인경우 바로 편집창으로

			// Focus resets the flag, so Enter-driven skipping in dataGrid1_CurrentColumnChanged
			// stays active.
			this.m_bFirstGridFocus_Mast = false;

		}


		private void dataView1_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)

		{

			DataRowView drv = (DataRowView)e.Row;			// 현재선택된 row의 dataRowView


			// Deferred through the dispatcher so the text is selected after the editor has
			// finished showing its value.
			Dispatcher.BeginInvoke(new Action(() => { e.Editor.SelectAll(); }));			// 편집창 텍스트 전체 선택

		}


		private void btnDeliveryPrint_Click(object sender, RoutedEventArgs e)

		{

			//-- 프린터 사용시 : 프린터 설정여부 확인

			PrintServer printserver = new PrintServer();

			// Printing stops early when the machine has no print queues at all.
			if (printserver.GetPrintQueues().Count() == 0)

			{

				MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);

				return;

			}

			// The first radio button groups the list by customer; any other choice groups it by
			// product category.
			if(rdoDeliveryType1.IsChecked == true)
			{
				DeliveryPrint_Cust();
				return;
			}
			DeliveryPrint_Prod();


		}


		/// <summary>
		/// Prints delivery lists grouped by customer: one report per employee in charge of
		/// customers with delivery-flagged slips, all merged into one preview.
		/// </summary>
		private void DeliveryPrint_Cust()

		{

			int iRptCnt = 0;

			string sql = string.Empty;

			DataTable dtAdd = null;

			DataTable dtD = null;

			string dealDate = string.Empty;

			// Date range text handed to each report as its period caption.
			dealDate = string.Format("({0} ~ {1})", this.termDate.Text1, this.termDate.Text2);


			// The first pass lists the employees in charge of customers that have delivery-flagged
			// slips under the current filters; each becomes one report.
			sql = "SELECT";

			sql += " e.code, e.name";

			sql += " FROM sale_m AS m";

			sql += " INNER JOIN sale_d AS d ON m.midx = d.midx";

			sql += " INNER JOIN customers AS c ON m.ccode = c.code";

			sql += " INNER JOIN offices AS o ON m.ocode = o.code";

			sql += " INNER JOIN employees AS e ON c.charge_code = e.code";

			sql += " WHERE";

			sql += " 1 = 1";

			sql += " AND m.ocode = " + this.cmbOfficeCategory.SelectedValue?.ToString();

			sql += string.Format(" AND m.dealdate BETWEEN '{0}' AND '{1}'", this.termDate.Text1, this.termDate.Text2);


			// Only slips whose delivery checkbox is set are printed.
			sql += " AND m.delivery_yn = 1";


			if (this.fbCustomers.ResultMutiCode == "" || this.fbCustomers.ResultMutiCode == null)

			{

				if (!this.fbCustomers.Code.Equals(String.Empty) && this.fbCustomers.Code != null)

				{

					sql += string.Format(" AND m.ccode = {0}", this.fbCustomers.Code);

				}

			}

			else

			{

				sql += string.Format(" AND m.ccode {0}", this.fbCustomers.ResultMutiCode);

			}


			if (!this.fbEmployees.Code.Equals(String.Empty) && this.fbEmployees.Code != null)

			{

				sql += string.Format(" AND c.charge_code = {0}", this.fbEmployees.Code);

			}

			sql += " GROUP BY e.code, e.name";
			sql += " ORDER BY e.code, e.name";



			dtAdd = GVar.Db.GetDataTable(sql);
			if (dtAdd == null) { MessageBox.Show("해당조건으로 출력할 자료가 없습니다.", "확인"); return; }

			if (dtAdd.Rows.Count == 0) { MessageBox.Show("해당조건으로 출력할 자료가 없습니다.", "확인"); return; }

			iRptCnt = dtAdd.Rows.Count;


			// One table slot per employee; a slot stays null when that employee's detail query
			// returns no rows.
			DataTable[] dtReport = new DataTable[iRptCnt];


			ProgressDialog dlg = new ProgressDialog();

			dlg.Show(Owner, "배송목록 자료 생성중..", iRptCnt);

			for (int i = 0; i < iRptCnt; i++)
			{

				DataRow drAdd = dtAdd.Rows[i];

				sql = "SELECT";

				// The group caption joins the customer name with the slip's delivery order in
				// brackets.
				sql += " CONCAT(c.comp_name,' (', m.delivery_order, ')') AS group_name, o.comp_name AS oname,";

				sql += " m.ccode, d.pcode, d.pname, d.pnorm, d.qty, m.delivery_order, m.dealdate, d.seq, e.code as e_code, e.name as e_name, p.code2";

				sql += " FROM sale_m AS m";

				sql += " INNER JOIN sale_d AS d ON m.midx = d.midx";

				sql += " INNER JOIN customers AS c ON m.ccode = c.code";

				sql += " INNER JOIN offices AS o ON m.ocode = o.code";

				sql += " INNER JOIN employees AS e ON c.charge_code = e.code";

				sql += " INNER JOIN product_m AS p ON d.pcode = p.code";

				sql += " WHERE";

				sql += " 1 = 1";

				sql += " AND m.ocode = " + this.cmbOfficeCategory.SelectedValue?.ToString();

				sql += string.Format(" AND m.dealdate BETWEEN '{0}' AND '{1}'", this.termDate.Text1, this.termDate.Text2);

				sql += " AND m.delivery_yn = 1";

				if (this.fbCustomers.ResultMutiCode == "" || this.fbCustomers.ResultMutiCode == null)

				{

					if (!this.fbCustomers.Code.Equals(String.Empty) && this.fbCustomers.Code != null)

					{

						sql += string.Format(" AND m.ccode = {0}", this.fbCustomers.Code);

					}

				}

				else

				{

					sql += string.Format(" AND m.ccode {0}", this.fbCustomers.ResultMutiCode);

				}

				// Limits the repeated filter to the current employee's customers.
				sql = sql + " AND e.code = " + drAdd["code"].ToString();


				// rpad pads the product code to 10 characters with '0' so shorter codes sort as if
				// aligned; delivery order runs from high to low within each customer and date.
				sql += " ORDER BY m.ccode, m.dealdate, m.delivery_order DESC, rpad(p.code2,10,'0'), d.seq";


				dtD = GVar.Db.GetDataTable(sql);
				// A copy is kept so each report has its own table.
				if (dtD != null && dtD.Rows.Count > 0)
				{

					dtReport[i] = dtD.Copy();
				}

				dlg.Increase();

			}

			dlg.Close();



			XtraReport testReport = new XtraReport();

			XtraReport[] tmpXtra = new XtraReport[iRptCnt];


			ProgressDialog dlg1 = new ProgressDialog();

			dlg1.Show(Owner, "배송목록 출력중..", iRptCnt);

			for (int i = 0; i < iRptCnt; i++)

			{
				// Layout argument 0 selects the customer grouping.
				tmpXtra[i] = new IxradexShippingListReport(dtReport[i], 0, dealDate, string.Empty);

				// Each part numbers its pages on its own; the merged report then has continuous
				// numbering turned off.
				tmpXtra[i].PrintingSystem.ContinuousPageNumbering = true;

				tmpXtra[i].PaperKind = System.Drawing.Printing.PaperKind.A4;


				tmpXtra[i].CreateDocument();

				// Rendered pages are moved into one report, so the preview shows every employee's
				// list in order.
				testReport.Pages.AddRange(tmpXtra[i].Pages);

				dtReport[i].Dispose();

				dlg1.Increase();

			}

			dlg1.Close();



			testReport.PrintingSystem.ContinuousPageNumbering = false;

			DocumentPreviewWindow window = new DocumentPreviewWindow();

			window.Owner = Window.GetWindow(this);

			// The preview hides open, save, document map and send, leaving only viewing and
			// printing.
			MjXtraReportPreviewModel model = new MjXtraReportPreviewModel(testReport, window);

			{

				model.IsOpenButtonVisible = false;

				model.IsSaveButtonVisible = false;

				model.IsDocumentMapVisible = false;

				model.IsSendVisible = false;

			}

			window.Model = model;

			window.WindowState = WindowState.Maximized;

			window.ShowDialog();
		}


		/// <summary>
		/// Same flow as DeliveryPrint_Cust, but within each employee's report lines are grouped and
		/// sorted by product category.
		/// </summary>
		private void DeliveryPrint_Prod()

		{

			int iRptCnt = 0;

			string sql = string.Empty;

			DataTable dtAdd = null;

			DataTable dtD = null;

			string dealDate = string.Empty;

			dealDate = string.Format("({0} ~ {1})", this.termDate.Text1, this.termDate.Text2);


			sql = "SELECT";

			sql += " e.code, e.name";

			sql += " FROM sale_m AS m";

			sql += " INNER JOIN sale_d AS d ON m.midx = d.midx";

			sql += " INNER JOIN customers AS c ON m.ccode = c.code";

			sql += " INNER JOIN offices AS o ON m.ocode = o.code";

			sql += " INNER JOIN employees AS e ON c.charge_code = e.code";

			sql += " WHERE";

			sql += " 1 = 1";

			sql += " AND m.ocode = " + this.cmbOfficeCategory.SelectedValue?.ToString();

			sql += string.Format(" AND m.dealdate BETWEEN '{0}' AND '{1}'", this.termDate.Text1, this.termDate.Text2);


			sql += " AND m.delivery_yn = 1";


			if (this.fbCustomers.ResultMutiCode == "" || this.fbCustomers.ResultMutiCode == null)

			{

				if (!this.fbCustomers.Code.Equals(String.Empty) && this.fbCustomers.Code != null)

				{

					sql += string.Format(" AND m.ccode = {0}", this.fbCustomers.Code);

				}

			}

			else

			{

				sql += string.Format(" AND m.ccode {0}", this.fbCustomers.ResultMutiCode);

			}


			if (!this.fbEmployees.Code.Equals(String.Empty) && this.fbEmployees.Code != null)

			{

				sql += string.Format(" AND c.charge_code = {0}", this.fbEmployees.Code);

			}

			sql += " GROUP BY e.code, e.name";
			sql += " ORDER BY e.code, e.name";



			dtAdd = GVar.Db.GetDataTable(sql);
			if (dtAdd == null) { MessageBox.Show("해당조건으로 출력할 자료가 없습니다.", "확인"); return; }

			if (dtAdd.Rows.Count == 0) { MessageBox.Show("해당조건으로 출력할 자료가 없습니다.", "확인"); return; }

			iRptCnt = dtAdd.Rows.Count;


			DataTable[] dtReport = new DataTable[iRptCnt];


			ProgressDialog dlg = new ProgressDialog();

			dlg.Show(Owner, "배송목록 자료 생성중..", iRptCnt);

			for (int i = 0; i < iRptCnt; i++)
			{

				DataRow drAdd = dtAdd.Rows[i];

				sql = "SELECT";

				sql += " pc.name AS group_name, o.comp_name AS oname,";

				sql += " m.ccode, d.pcode, d.pname, d.pnorm, d.qty, m.delivery_order, m.dealdate, d.seq, e.code as e_code, e.name as e_name, p.code2";

				sql += " FROM sale_m AS m";

				sql += " INNER JOIN sale_d AS d ON m.midx = d.midx";

				sql += " INNER JOIN customers AS c ON m.ccode = c.code";

				sql += " INNER JOIN offices AS o ON m.ocode = o.code";

				sql += " INNER JOIN employees AS e ON c.charge_code = e.code";

				sql += " INNER JOIN product_m AS p ON d.pcode = p.code";

				// The category join supplies the group caption and the first sort key.
				sql += " INNER JOIN product_category AS pc ON  p.prod_cate_code = pc.code";
				sql += " WHERE";

				sql += " 1 = 1";

				sql += " AND m.ocode = " + this.cmbOfficeCategory.SelectedValue?.ToString();

				sql += string.Format(" AND m.dealdate BETWEEN '{0}' AND '{1}'", this.termDate.Text1, this.termDate.Text2);

				sql += " AND m.delivery_yn = 1";
				// Here the employee condition comes before the customer filter; the order makes no
				// difference to the result.
				sql = sql + " AND e.code = " + drAdd["code"].ToString();
				if (this.fbCustomers.ResultMutiCode == "" || this.fbCustomers.ResultMutiCode == null)

				{

					if (!this.fbCustomers.Code.Equals(String.Empty) && this.fbCustomers.Code != null)

					{

						sql += string.Format(" AND m.ccode = {0}", this.fbCustomers.Code);

					}
				}

				else

				{

					sql += string.Format(" AND m.ccode {0}", this.fbCustomers.ResultMutiCode);

				}



				sql += " ORDER BY pc.code, m.dealdate, m.delivery_order DESC, rpad(p.code2,10,'0'), d.seq";


				dtD = GVar.Db.GetDataTable(sql);
				if (dtD != null && dtD.Rows.Count > 0)
				{

					dtReport[i] = dtD.Copy();
				}

				dlg.Increase();

			}

			dlg.Close();



			XtraReport testReport = new XtraReport();

			XtraReport[] tmpXtra = new XtraReport[iRptCnt];


			ProgressDialog dlg1 = new ProgressDialog();

			dlg1.Show(Owner, "배송목록 출력중..", iRptCnt);

			for (int i = 0; i < iRptCnt; i++)

			{
				// Layout argument 1 selects the product-category grouping.
				tmpXtra[i] = new IxradexShippingListReport(dtReport[i], 1, dealDate, string.Empty);

				tmpXtra[i].PrintingSystem.ContinuousPageNumbering = true;

				tmpXtra[i].PaperKind = System.Drawing.Printing.PaperKind.A4;


				tmpXtra[i].CreateDocument();

				testReport.Pages.AddRange(tmpXtra[i].Pages);

				dtReport[i].Dispose();

				dlg1.Increase();

			}

			dlg1.Close();



			testReport.PrintingSystem.ContinuousPageNumbering = false;

			DocumentPreviewWindow window = new DocumentPreviewWindow();

			window.Owner = Window.GetWindow(this);

			MjXtraReportPreviewModel model = new MjXtraReportPreviewModel(testReport, window);

			{

				model.IsOpenButtonVisible = false;

				model.IsSaveButtonVisible = false;

				model.IsDocumentMapVisible = false;

				model.IsSendVisible = false;

			}

			window.Model = model;

			window.WindowState = WindowState.Maximized;

			window.ShowDialog();
		}


		private void btnPublish_Click(object sender, RoutedEventArgs e)

		{

			// Receipts need a queried list and at least one selected master row.
			if (this.m_dtMast == null) { MessageBox.Show("거래명세표를 출력할 자료를 조회하여 주십시오.", "확인"); return; }

			if (this.m_dtMast.Rows.Count == 0) { MessageBox.Show("거래명세표를 출력할 자료를 조회하여 주십시오.", "확인"); return; }


			if (dataGrid1.SelectedItems.Count == 0)

			{

				MessageBox.Show("거래명세표를 출력할 자료를 선택하여 주십시오.", "확인");

				return;

			}


			//-- 출고증(-> 거래명세서로 변경된 듯)

			if (m_bAutoReceiptYn == true) { Publish(); }													//출고자동확인이면 출고확인처리

			// Printing runs even when Publish returns early after its past-day check.
			PublishList_Mast(dataGrid1.SelectedItems.Count);        										//출고증 출력

		}



		/// <summary>
		/// Builds one receipt data set per selected slip, or two for print type 0, and previews
		/// them as one document.
		/// </summary>
		private void PublishList_Mast(int _iReportCnt)

		{

			string sql = string.Empty;

			DataTable dtAdd = null;

			int iRptCnt = 0;

			int iRdoFlag = 0;	//0 : 2P = 1 x 2, 1 : 1P = 내부거래명세서, 2 : 1P = 외부거래명세서

			int icnt = this.m_iPrintType;
			int reprtCnt = 0;


			// Type 0 prints each slip twice, so three selected slips size the array for six
			// reports.
			if (icnt == 0) { _iReportCnt = _iReportCnt * 2; }		// 2P = 1 x 2이면 출력매수 * 2


			//-- 프린터 사용시 : 프린터 설정여부 확인

			PrintServer printserver = new PrintServer();

			if (printserver.GetPrintQueues().Count() == 0)

			{

				MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);

				return;

			}


			// Slots fill from the front; slips with no lines leave empty slots at the end, which
			// the print loop never reaches.
			DataTable[] dtReport = new DataTable[_iReportCnt];						//-- 리포트 출력데이터셋



			ProgressDialog dlg = new ProgressDialog();

			dlg.Show(Owner, "거래명세표 자료 생성중..", _iReportCnt);


			foreach (DataRowView rView in dataGrid1.SelectedItems)

			{

				DataRow nRow = rView.Row;


				//-- DataTable 생성

				sql = "SELECT ";

				// MySQL session variables number lines within each product category: @jisinum
				// holds the previous row's pc_code, so rownum runs 1, 2, 3 inside a category and
				// restarts at 1 when it changes.
				sql += " (CASE @jisinum WHEN a.pc_code THEN @RNUM:= @RNUM + 1 ELSE @RNUM:= 1 END) rownum,";

				sql += " (@jisinum:= a.pc_code) jisinum,";

				sql += " a.*";

				sql += " FROM";

				sql += " (SELECT";

				sql += " b.pcode, b.pname, b.pnorm, b.qty, b.price, b.tot_amt, b.remarks, pc.name AS pc_name, pc.code AS pc_code,";

				sql += " o.comp_sn AS o_comp_sn, o.comp_name AS o_comp_name, o.ceo_name AS o_ceo_name,";

				sql += " o.addr_m AS o_addr_m, o.addr_d AS o_addr_d, o.biz_status AS o_biz_status, o.biz_item AS o_biz_item,";

				sql += " o.telno1 AS o_telno1, o.hpno AS o_hpno, o.faxno AS o_faxno, o.email AS o_email,";

				sql += " c.code1 AS ccode1, c.comp_name AS c_comp_name, c.comp_alias AS c_comp_alias,";

				sql += " c.telno AS c_telno, c.addr_m AS c_addr_m, c.addr_d AS c_addr_d, a.dealdate, a.receipt_date, a.remarks as m_remarks,";

				sql += " a.ccode, a.midx, a.dealnum, a.data_created";

				sql += " FROM sale_m AS a";

				sql += " INNER JOIN sale_d AS b ON a.midx = b.midx";

				sql += " INNER JOIN offices AS o ON a.ocode = o.code";

				sql += " INNER JOIN customers AS c ON a.ccode = c.code";

				sql += " INNER JOIN product_m AS p ON b.pcode = p.code";

				sql += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";

				sql += " WHERE";

				// Only slips marked as receipted return lines; with automatic receipt on, Publish
				// sets that flag before this runs.
				sql += " a.receipt_yn = 1";

				sql = sql + " AND a.midx = " + nRow["midx"].ToString();

				sql += " ORDER BY pc.code";

				// The cross join with this one-row select resets both variables at the start of
				// each query.
				sql += " ) AS a, (select @RNUM:= 0, @jisinum:= 0) AS b";
				sql += " ORDER BY a.pc_code";


				dtAdd = GVar.Db.GetDataTable(sql);
				if (dtAdd != null && dtAdd.Rows.Count > 0)
				{

					if (icnt == 0)				// 2P 사용시
					{

						
						dtReport[reprtCnt] = dtAdd.Copy();

						iRptCnt += 1;
						reprtCnt += 1;

						dtReport[reprtCnt] = dtAdd.Copy();

						iRptCnt += 1;
						reprtCnt += 1;

					}

					else					// 2P사용 아니면
					{

						dtReport[reprtCnt] = dtAdd.Copy();

						iRptCnt += 1;
						reprtCnt += 1;

					}

				}

				dlg.Increase();

			}

			dlg.Close();


			// When no selected slip produced lines, nothing is printed.
			if (iRptCnt == 0)

			{

				MessageBox.Show("출력할 거래명세표 자료를 가져오지 못하였습니다.", "확인");

				return;

			}


			//-- 출고증 출력

			XtraReport testReport = new XtraReport();

			// Sized by the reports actually filled, which can be fewer than the slots above.
			XtraReport[] tmpXtra = new XtraReport[iRptCnt];



			ProgressDialog dlg1 = new ProgressDialog();

			dlg1.Show(Owner, "거래명세표 출력중..", iRptCnt);


			// Types 1 and 2 use a fixed layout flag of 0 or 1; type 0 starts at 0 and alternates
			// below.
			if (icnt == 1) { iRdoFlag = 0; }

			else if (icnt == 2) { iRdoFlag = 1; }



			for (int i = 0; i < iRptCnt; i++)

			{

				tmpXtra[i] = new IxradexReceiptReport(dtReport[i], iRdoFlag);

				tmpXtra[i].PrintingSystem.ContinuousPageNumbering = true;

				// The flag flips after each report is built, so the two copies of a slip get 0
				// then 1; three slips give 0, 1, 0, 1, 0, 1.
				if (icnt == 0)

				{
					if (iRdoFlag == 0)
					{
						iRdoFlag = 1;
					}
					else if (iRdoFlag == 1)
					{
						iRdoFlag = 0;
					}
				}



				tmpXtra[i].PaperKind = System.Drawing.Printing.PaperKind.A4;



				tmpXtra[i].CreateDocument();

				testReport.Pages.AddRange(tmpXtra[i].Pages);

				// The source table is disposed once its pages have been created and added to the
				// merged report.
				dtReport[i].Dispose();

				dlg1.Increase();

			}

			dlg1.Close();


			testReport.PrintingSystem.ContinuousPageNumbering = false;



			DocumentPreviewWindow window = new DocumentPreviewWindow();

			window.Owner = Window.GetWindow(this);

			MjXtraReportPreviewModel model = new MjXtraReportPreviewModel(testReport, window);

			{

				model.IsOpenButtonVisible = false;

				model.IsSaveButtonVisible = false;

				model.IsDocumentMapVisible = false;

				model.IsSendVisible = false;

			}

			window.Model = model;

			window.WindowState = WindowState.Maximized;

			window.ShowDialog();

		}


		private void Publish()

		{
			// Without the past-day authority, any selected slip on a past day stops the whole
			// receipt step before anything is written.
			if (GVar.Auth.GetValue("ReceiptManageUC_PastDay_SALE", AuthorityType.VIEW_OR_USE) == false)

			{

				foreach (DataRowView rView in dataGrid1.SelectedItems)

				{

					bool b = GMod.GetPastDayYN((DateTime)rView.Row["dealdate"]);

					if (b) { MjLib.MsgBox.ShowInformation(Properties.Resources.Str05321); return; }

				}

			}

			


			ReceiptPublish();

		}



		private void ReceiptPublish()

		{

			this.Cursor = Cursors.Wait;


			string sql = string.Empty;


			ProgressDialog dlg = new ProgressDialog();

			dlg.Show(Owner, Properties.Resources.Str05337, dataGrid1.SelectedItems.Count);

			foreach (DataRowView rView in dataGrid1.SelectedItems)

			{

				// Already receipted slips are skipped; the others are marked receipted now by the
				// logged-in user.
				if (((bool)rView.Row["receipt_yn"]) == false)

				{


					sql = string.Format("UPDATE {0} SET receipt_yn = 1, receipt_date = NOW(), receipt_publisher = {2} WHERE midx = {1}", "sale_m", GMod.ConvertToInt(rView.Row["midx"].ToString()), GVar.LoginUser.UserCode);

					// Zero or fewer affected rows ends the loop with an error, and slips updated
					// earlier in the loop stay receipted.
					if (GVar.Db.ExecuteNonQuery(sql) <= 0)

					{

						MsgBox.ShowError(Properties.Resources.Str05338);

						dlg.Close();

						this.Cursor = Cursors.Arrow;

						return;

					}


					//-- 새값 교체

					rView.Row["receipt_yn"] = 1;

					// Committing the new value keeps the grid row Unchanged, so a later rollback
					// does not undo it.
					rView.Row.AcceptChanges();

				}

				dlg.Increase();

			}

			dlg.Close();



			this.Cursor = Cursors.Arrow;

		}


		private void btnPrintSettings_Click(object sender, RoutedEventArgs e)

		{

			IxradexDeliveryListOptionWindow window = new IxradexDeliveryListOptionWindow(this.m_cfgForm);

			window.Owner = Window.GetWindow(this);

			// The options window writes into the same store, so both options are read again once
			// it closes.
			window.ShowDialog();


			//-- 옵션정보 다시 셋팅

			this.m_bAutoReceiptYn = bool.Parse(this.m_cfgForm.GetValue("배송목록_자동거래명세서내부발행", "False"));

			this.m_iPrintType = int.Parse(this.m_cfgForm.GetValue("배송목록_거래명세표출력구분", "0"));

		}


		private void dataview1_RowDoubleClick(object sender, RowDoubleClickEventArgs e)

		{
			if (e.ChangedButton != MouseButton.Left) { return; }
			// Double-clicks on the editable delivery columns stay edits; any other column opens
			// the slip.
			if (e.HitInfo.Column.FieldName.ToString() != "delivery_yn" && e.HitInfo.Column.FieldName.ToString() != "order_input" && e.HitInfo.Column.FieldName.ToString() != "delivery_order")
			{
				DataEdit();
			}
		}
		private DataRowView GetFocusedRowView()

		{

			int dataSourceIndex = dataGrid1.View.FocusedRowHandle;

			// With no focused row, callers get null and do nothing.
			if (dataSourceIndex == GridControl.InvalidRowHandle) { return null; }



			// A focused group row is swapped for its first data row, so a slip still opens from a
			// group header.
			if (dataGrid1.IsGroupRowHandle(dataSourceIndex) == true)

			{

				dataSourceIndex = dataGrid1.GetDataRowHandleByGroupRowHandle(dataSourceIndex);

			}

			return dataGrid1.GetRow(dataSourceIndex) as DataRowView;

		}


		private void DataEdit()

		{

			DataRowView drView = GetFocusedRowView();

			if (drView == null) { return; }


			int selectedMidx = (int)drView["midx"];


			//거래관리 화면 호출.

			SaleSaveUC f = new SaleSaveUC(BizMode.SALE, selectedMidx);

			// The main window returns either this new form or an already open one for the slip.
			SaleSaveUC originF = ((App.Current.MainWindow as MainWindow).MdiChildShow(f) as SaleSaveUC);


			//original을 리턴받아 original과 요청한 form이 다르면 새창을 띄운것이니 refresh

			if (originF == null) { return; }

			// An already open form is reloaded with the selected midx instead of showing the new
			// one.
			if (originF != f) { originF.RefreshDataTable(selectedMidx); }

		}


		private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)

		{

			// No removed items means the initial fill, which must not start a query.
			if (e.RemovedItems.Count == 0) { return; }


			int iOCode = int.Parse(this.cmbOfficeCategory.SelectedValue.ToString());


			// 거래처 FindBox 초기화

			this.fbCustomers.SetTextCode("", "");	// 우선 선택된 값 비우기. 아래에서 parms을 바꿔도 또한번 SelectionChanged가 발생하는데 이때 선택되어있는 값으로 재조회가 일어나므로 그전에 값을 비운다.


			// The customer search is rebuilt for the new office, then the list is queried again.
			CustomersFindWindow.Params parms = new CustomersFindWindow.Params("");

			parms.Ocode = iOCode;

			parms.BizMode = BizMode.SALE;

			parms.IsAllowMultiSelect = true;

			this.fbCustomers.Parms = parms;



			ControlsUtil.PerformClick(this.btnQuery);

		}


		private void fbCustomers_AfterFind(object sender, bool succ)

		{

			ControlsUtil.PerformClick(this.btnQuery);

		}


		private void fbEmployees_AfterFind(object sender, bool succ)

		{

			ControlsUtil.PerformClick(this.btnQuery);

		}


		private void fbProduct_AfterFind(object sender, bool succ)

		{

			ControlsUtil.PerformClick(this.btnQuery);

		}


		private void fbProduct_GotFocus(object sender, RoutedEventArgs e)

		{

			if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)

			{

				// The Params type in use is read from its ToString text, and it is swapped only
				// when it no longer matches the PC setting.
				if (this.fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params")

				{

					ProductFindWindow.Params parms = new ProductFindWindow.Params("");

					parms.IsAllowMultiSelect = true;

					parms.IsMultiQtyView = false;

					this.fbProduct.Parms = parms;

				}

			}

			else

			{

				if (this.fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")

				{

					ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params("");

					parms.IsAllowMultiSelect = true;

					parms.IsMultiQtyView = false;

					this.fbProduct.Parms = parms;

				}

			}

		}


		private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)

		{

			// The initial fill has no removed items and is ignored.
			if (e.RemovedItems.Count == 0) { return; }

			ControlsUtil.PerformClick(this.btnQuery);

		}


		private void btnProduct_Click(object sender, RoutedEventArgs e)

		{

			ProductCategoryPopUpWindow productPopUpWnd = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);

			productPopUpWnd.Owner = this.Owner;

			if (productPopUpWnd.ShowDialog() == true)

			{

				// Setting the value raises SelectionChanged, which queries again; the explicit
				// click below runs the query again.
				this.cmbProductCategory.SelectedValue = productPopUpWnd.Code2_Sub_Result;

				ControlsUtil.PerformClick(this.btnQuery);

			}

		}


		private void cmbProductGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)

		{

			if (e.RemovedItems.Count == 0) { return; }								// 초기화시는 무시


			//-- 값 보존

			if (this.cmbProductGroup1.SelectedValue != null)

			{

				// The chosen group is saved so Window_Loaded selects it next time.
				this.m_cfgForm.SetValue("배송목록관리_상품그룹1", this.cmbProductGroup1.SelectedValue.ToString());

			}

			else

			{

				// With no selection the stored value is written back unchanged.
				this.m_cfgForm.SetValue("배송목록관리_상품그룹1", this.m_cfgForm.GetValue("배송목록관리_상품그룹1", "-1"));

			}

			ControlsUtil.PerformClick(this.btnQuery);

		}


		private void cmbProductGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)

		{

			// Same handling as group 1, stored under the group 2 key.
			if (e.RemovedItems.Count == 0) { return; }								// 초기화시는 무시


			//-- 값 보존

			if (this.cmbProductGroup2.SelectedValue != null)

			{

				this.m_cfgForm.SetValue("배송목록관리_상품그룹2", this.cmbProductGroup2.SelectedValue.ToString());

			}

			else

			{

				this.m_cfgForm.SetValue("배송목록관리_상품그룹2", this.m_cfgForm.GetValue("배송목록관리_상품그룹2", "-1"));

			}

			ControlsUtil.PerformClick(this.btnQuery);

		}
	}

}
