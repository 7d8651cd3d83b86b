/*
 * Lists production records (makelist_m) for a date range and the chosen filters in a master grid
 * that ends with a blank entry row, and shows the component lines (makelist_d) of the current
 * record in a detail grid. Each cell edit in either grid is checked and converted between box,
 * bowl and each units, then saved at once through MakeListMstTable or MakeListDetTable. A new
 * master record with a product also expands that product's BOM into detail lines and stock
 * changes, using batched SQL. m_dtTableMst is shared state: RefreshSheet rebuilds it and
 * AddEmptyRow appends the blank row, which many methods take to be the last row.
 * dataGrid1_CurrentItemChanged or RecSave sets m_dtRowMst, and the detail methods read midx,
 * office and storehouse from it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Utils;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
	[DesignTimeVisible(false)]
	public partial class MakeSlipBelnenorManageUC : MdiChildCommon
	{
		/// <summary>
		/// Pending reload request read on tab activation. 0 means nothing to do. Any positive value
		/// reloads through DoRefreshSheet, passing whether the value equals 1, and the handler then
		/// resets it to 0.
		/// </summary>
		public int NeedRefreshState { get; set; }

		/// <summary>
		/// Text of the cost breakdown built by GetBuyPrice, as terms such as "(4 * 100) + (5 *
		/// 120)". Each call resets it first, so it only describes the most recent calculation.
		/// </summary>
		private string m_bigo = string.Empty;

		public MakeSlipBelnenorManageUC()
		{
			this.InitializeComponent();
			// Both table helpers are created in BomMode.JEONG. m_dbMst saves and deletes master
			// rows, and m_dbDet does the same for the lines of the record held in m_dtRowMst.
			this.m_dbMst = new MakeListMstTable(GVar.Db, BomMode.JEONG);
			this.m_dbDet = new MakeListDetTable(GVar.Db, BomMode.JEONG);
			this.m_cfgForm = GMod.GetUserConfig(base.GetType().Name, 1);
			// Grid settings are stored under the form's config ID with a "_Mst" or "_Det" suffix,
			// so each grid keeps its own saved layout.
			this.m_cfgGrid1 = GMod.GetUserGridConfig(this.m_cfgForm.GetID() + "_Mst");
			this.m_cfgGrid2 = GMod.GetUserGridConfig(this.m_cfgForm.GetID() + "_Det");
			this.NeedRefreshState = 0;
			// The first tab activation is ignored by MdiChildCommon_MdiTabActivated because
			// ContentRendered already runs the first query.
			this.m_isFirstActivate = true;
			// DbPatch on the product type table runs each time this form is constructed.
			// InsertMakeDetail later joins product_type to price components.
			ProductTypeTable productTypeTable = new ProductTypeTable(GVar.Db);
			productTypeTable.DbPatch();
		}

		private void MdiChildCommon_MdiTabActivated(object sender, DockItemActivatedEventArgs e)
		{
			// The first activation comes with opening the form, when ContentRendered does the
			// initial load, so only later activations consider a reload.
			if (this.m_isFirstActivate)
			{
				this.m_isFirstActivate = false;
				return;
			}
			if (this.NeedRefreshState > 0)
			{
				// A value of 1 is passed as the force flag. DoRefreshSheet clears the master rows
				// and queries again with the current filters in either case.
				this.DoRefreshSheet(this.NeedRefreshState == 1, -1);
				this.NeedRefreshState = 0;
			}
			base.BugFixGridFocus(this.dataGrid1, this.cmbOffice);
		}

		/// <summary>
		/// Product finder choice by PC config: the DALVAZO window takes priority, then the full
		/// window unless the short form is set.
		/// </summary>
		private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
		{
			// InitControls loads the combos, the grid formats and the tab-stop list. A false
			// result from the shared load step closes the form.
			if (!this.InitControls())
			{
				base.Close();
			}
			// The product filter box gets the same kind of finder parameters that
			// GridColumnPname_Validate uses for the grid's product cell, with box and set data
			// hidden.
			if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
			{
				ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params("");
				parms.IsShowBoxData = false;
				parms.IsShowSetData = false;
				this.fbProduct.Parms = parms;
				return;
			}
			if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
			{
				ProductFindWindow.Params parms2 = new ProductFindWindow.Params("");
				parms2.IsShowBoxData = false;
				parms2.IsShowSetData = false;
				this.fbProduct.Parms = parms2;
				return;
			}
			ProductInformalFindWindow.Params parms3 = new ProductInformalFindWindow.Params("");
			parms3.IsShowBoxData = false;
			parms3.IsShowSetData = false;
			this.fbProduct.Parms = parms3;
		}

		private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
		{
			// Without view permission the form closes before any query. Without input permission
			// the listed master columns become read-only, and the other columns keep their
			// settings.
			if (!GVar.Auth.CheckAuth(this.m_cfgForm.GetID(), AuthorityType.VIEW_OR_USE, false, true, true))
			{
				base.Close();
				return;
			}
			if (!GVar.Auth.CheckAuth(this.m_cfgForm.GetID(), AuthorityType.INPUT, false, true, false))
			{
				((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["dealdate"].AllowEditing = DefaultBoolean.False;
				((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["oname"].AllowEditing = DefaultBoolean.False;
				((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["sname"].AllowEditing = DefaultBoolean.False;
				((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["pname"].AllowEditing = DefaultBoolean.False;
				((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["pnorm"].AllowEditing = DefaultBoolean.False;
				((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["qty"].AllowEditing = DefaultBoolean.False;
				((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["price"].AllowEditing = DefaultBoolean.False;
				((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["pcucost"].AllowEditing = DefaultBoolean.False;
				((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["pccost"].AllowEditing = DefaultBoolean.False;
				((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["remarks"].AllowEditing = DefaultBoolean.False;
			}
			// The first master query runs here rather than in Loaded, so it comes after the
			// permission checks and the column locks.
			this.RefreshSheet(false);
		}

		private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
		{
			// Form settings and both grid layouts are written when the tab closes.
			base.ClosingCommon(this.m_cfgForm);
			this.dataGrid1.MjSaveLayout();
			this.dataGrid2.MjSaveLayout();
		}

		private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Function keys act only when no modifier key is held. They go through PerformClick,
			// so the button handlers' own permission and selection checks still apply: F4 deletes,
			// F5 queries, F7 prints and F8 exports to Excel.
			Key key = e.Key;
			if (key == Key.F4)
			{
				if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
				{
					ControlsUtil.PerformClick(this.btnDel);
				}
			}
			else if (key == Key.F5)
			{
				if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
				{
					ControlsUtil.PerformClick(this.btnQuery);
				}
			}
			else if (key == Key.F7)
			{
				if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
				{
					ControlsUtil.PerformClick(this.btnPrint);
				}
			}
			else if (key == Key.F8)
			{
				if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
				{
					ControlsUtil.PerformClick(this.btnExcel);
				}
			}
		}

		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			// The last master row is the blank entry row added by AddEmptyRow. With more than one
			// row it is removed so it doesn't print, then added back afterward. With a single row,
			// which is only the blank one, nothing is removed.
			bool blankRowRemoved = false;
			if (this.m_dtTableMst.Rows.Count > 1)
			{
				blankRowRemoved = true;
				this.m_dtTableMst.Rows.RemoveAt(this.m_dtTableMst.Rows.Count - 1);
			}
			MjDataGridPrintContent mjDataGridPrintContent = new MjDataGridPrintContent();
			mjDataGridPrintContent.Header.Title = base.Title;
			mjDataGridPrintContent.Header.LeftText = GVar.LoginUser.OfficeName;
			// The centre header joins a resource text, the selected date range and a closing
			// parenthesis.
			mjDataGridPrintContent.Header.CenterText = Properties.Resources.Str04545 + " " + this.dtpDate.SelectedDate1.ToShortDateString() + " ~ " + this.dtpDate.SelectedDate2.ToShortDateString() + ")";
			mjDataGridPrintContent.IsLandscape = true;
			this.dataGrid1.PrintDialog(mjDataGridPrintContent, false, null, true);
			if (blankRowRemoved)
			{
				// AddEmptyRow copies office, storehouse, line, date and make type from the row
				// above it, which is again the last real row.
				this.AddEmptyRow();
			}
		}

		private void btnExcel_Click(object sender, RoutedEventArgs e)
		{
			// Exports the master grid. Unlike printing, this does not remove the blank entry row
			// first.
			GMod.ExportToExcel(this.dataGrid1, false, "", false, false, false, true, false, false, "", "", false, null, false);
		}

		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			this.RefreshSheet(false);
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			base.Close();
		}

		private void searchManageBox_Query(object sender, EventArgs e)
		{
			ControlsUtil.PerformClick(this.btnQuery);
		}

		private bool InitControls()
		{
			bool result;
			// LoadedCommon is the shared load step of MdiChildCommon. When it fails nothing else
			// is initialized and the caller closes the form.
			if (!base.LoadedCommon(this.m_cfgForm))
			{
				result = false;
			}
			else
			{
				FillComboBoxUtil.Fill(this.cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, null);
				// The office combo preselects the login user's office, and the storehouse combo
				// lists that office's storehouses. Changing the office later refills the
				// storehouses in cmbOffice_SelectionChanged.
				FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
				FillComboBoxUtil.Fill(this.cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""), FillComboBoxUtil.TopItemType.ALL, null);
				// The production line filter starts from the value saved by
				// cmbLine_SelectionChanged, with "-1" as the default.
				FillComboBoxUtil.Fill(this.cmbLine, MakeLineTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, this.m_cfgForm.GetValue("cmbLine", "-1"));
				this.InitSpread();
				// chkSetBuyPrice selects how GetBuyPrice prices a product. Checked uses the office
				// buy price directly; unchecked uses FIFO stock lots. It defaults to checked and
				// is saved in chkSetBuyPrice_Click.
				this.chkSetBuyPrice.IsChecked = new bool?(bool.Parse(this.m_cfgForm.GetValue("원가계산시 매입가적용", true.ToString())));
				// Office and storehouse are always the first two Enter stops, followed by the
				// saved list, whose default is "pname;qty". With the default the result is
				// "oname;sname;pname;qty".
				string tabStopText = "oname;sname;" + this.m_cfgForm.GetValue("StockMove_MainGrid_TabStop", "pname;qty");
				if (tabStopText.Length > 0)
				{
					// Older saved lists used the detail grid's names box_qty, bowl_qty and
					// pce_qty. Each is renamed to the master name qty_box, qty_bowl or qty_ea and
					// the list is saved back, so "pname;box_qty;qty" becomes "pname;qty_box;qty".
					// Only names followed by a semicolon match, so an old name at the very end is
					// not renamed.
					if (tabStopText.Contains("box_qty;") || tabStopText.Contains("bowl_qty;") || tabStopText.Contains("pce_qty;"))
					{
						tabStopText = tabStopText.Replace("box_qty;", "qty_box;").Replace("bowl_qty;", "qty_bowl;").Replace("pce_qty;", "qty_ea;");
						this.m_cfgForm.SetValue("StockMove_MainGrid_TabStop", tabStopText);
					}
				}
				// m_gridTabStops drives IsTabStopColumn and the Enter handling in
				// dataGrid1_CurrentColumnChanged. A saved list ending in a semicolon would leave
				// an empty last entry.
				this.m_gridTabStops = tabStopText.Split(new char[]
				{
					';'
				});
				result = true;
			}
			return result;
		}

		private void InitSpread()
		{
			this.InitSpread_Mst();
			this.InitSpread_Det();
		}

		private void InitSpread_Mst()
		{
			this.dataGrid1.SetMjStyle(this.m_cfgGrid1, this, (MjDataGrid.MjDataGridStyle)4, (MjDataGrid.CustomSummaryType)0);
			this.cmbColMakeType.ItemsSource = GMod.GetCodeDictionary(29);
			this.cmbColBomType.ItemsSource = GMod.GetCodeDictionary(28);
			this.cmbColBomType_seq.ItemsSource = BomListSeqTable.GetGridComboBoxItems(GVar.Db, BomMode.JEONG);
			// Quantity columns use the configured quantity decimals and price columns use the
			// price decimals. The footer sums below cover the five quantity columns and
			// totprodamt.
			this.dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true, false, true, false);
			this.dataGrid1.SetColumnTypeNumber("badqty", GVar.ConfigDB.OptQtyDecNum, true, false, true, false);
			this.dataGrid1.SetColumnTypeNumber("recyleqty", GVar.ConfigDB.OptQtyDecNum, true, false, true, false);
			this.dataGrid1.SetColumnTypeNumber("realmqty", GVar.ConfigDB.OptQtyDecNum, true, false, true, false);
			this.dataGrid1.SetColumnTypeNumber("realsqty", GVar.ConfigDB.OptQtyDecNum, true, false, true, false);
			this.dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
			this.dataGrid1.SetColumnTypeNumber("price_tot", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
			this.dataGrid1.SetColumnTypeNumber("pcucost", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
			this.dataGrid1.SetColumnTypeNumber("pccost", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
			this.dataGrid1.SetColumnTypeNumber("totprodamt", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
			this.dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
			this.dataGrid1.AddTotalSummary("badqty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
			this.dataGrid1.AddTotalSummary("recyleqty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
			this.dataGrid1.AddTotalSummary("realmqty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
			this.dataGrid1.AddTotalSummary("realsqty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
			// This second call on totprodamt replaces the price-decimal format set above with 0
			// decimals. Its footer sum uses the quantity decimal count.
			this.dataGrid1.SetColumnTypeNumber("totprodamt", 0, false, false, true, false);
			this.dataGrid1.AddTotalSummary("totprodamt", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
			((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["qty_box"].Visible = GVar.IsBoxUse;
			((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["qty_box"].AllowPrinting = GVar.IsBoxUse;
			((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["qty_box"].ShowInColumnChooser = GVar.IsBoxUse;
			((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["qty_ea"].Visible = GVar.IsBoxUse;
			((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["qty_ea"].AllowPrinting = GVar.IsBoxUse;
			((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["qty_ea"].ShowInColumnChooser = GVar.IsBoxUse;
			// qty_box and qty_ea are shown, printed and listed in the column chooser only when box
			// units are in use, and qty_bowl follows the bowl setting. All three are formatted as
			// whole numbers.
			this.dataGrid1.SetColumnTypeNumber("qty_box", 0, false, false, true, false);
			this.dataGrid1.SetColumnTypeNumber("qty_ea", 0, false, false, true, false);
			((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["qty_bowl"].Visible = GVar.IsBowlUse;
			((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["qty_bowl"].AllowPrinting = GVar.IsBowlUse;
			((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["qty_bowl"].ShowInColumnChooser = GVar.IsBowlUse;
			this.dataGrid1.SetColumnTypeNumber("qty_bowl", 0, false, false, true, false);
			// Creator and updater columns map stored user codes to employee names through combo
			// items.
			this.cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
			this.cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
		}

		private void InitSpread_Det()
		{
			// The detail grid names its unit columns box_qty, bowl_qty and pce_qty, unlike the
			// master's qty_box, qty_bowl and qty_ea. pce_qty is shown together with box_qty under
			// the box setting.
			this.dataGrid2.SetMjStyle(this.m_cfgGrid2, this, (MjDataGrid.MjDataGridStyle)2, (MjDataGrid.CustomSummaryType)0);
			this.dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true, false, true, false);
			this.dataGrid2.SetColumnTypeNumber("badqty", GVar.ConfigDB.OptQtyDecNum, true, false, true, false);
			this.dataGrid2.SetColumnTypeNumber("recyleqty", GVar.ConfigDB.OptQtyDecNum, true, false, true, false);
			this.dataGrid2.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
			this.dataGrid2.SetColumnTypeNumber("total", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
			((ColumnCollectionBase<GridColumn>)this.dataGrid2.Columns)["box_qty"].Visible = GVar.IsBoxUse;
			((ColumnCollectionBase<GridColumn>)this.dataGrid2.Columns)["box_qty"].AllowPrinting = GVar.IsBoxUse;
			((ColumnCollectionBase<GridColumn>)this.dataGrid2.Columns)["box_qty"].ShowInColumnChooser = GVar.IsBoxUse;
			((ColumnCollectionBase<GridColumn>)this.dataGrid2.Columns)["bowl_qty"].Visible = GVar.IsBowlUse;
			((ColumnCollectionBase<GridColumn>)this.dataGrid2.Columns)["bowl_qty"].AllowPrinting = GVar.IsBowlUse;
			((ColumnCollectionBase<GridColumn>)this.dataGrid2.Columns)["bowl_qty"].ShowInColumnChooser = GVar.IsBowlUse;
			((ColumnCollectionBase<GridColumn>)this.dataGrid2.Columns)["pce_qty"].Visible = GVar.IsBoxUse;
			((ColumnCollectionBase<GridColumn>)this.dataGrid2.Columns)["pce_qty"].AllowPrinting = GVar.IsBoxUse;
			((ColumnCollectionBase<GridColumn>)this.dataGrid2.Columns)["pce_qty"].ShowInColumnChooser = GVar.IsBoxUse;
			this.dataGrid2.SetColumnTypeNumber("box_qty", 0, false, false, true, false);
			this.dataGrid2.SetColumnTypeNumber("bowl_qty", 0, false, false, true, false);
			this.dataGrid2.SetColumnTypeNumber("pce_qty", 0, false, false, true, false);
			this.cmbColDataCreator2.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
			this.cmbColDataUpdater2.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
		}

		private void DoRefreshSheet(bool _isForceSum, int _midx = -1)
		{
			// Only the rows are cleared here; RefreshSheet then replaces m_dtTableMst with a
			// freshly queried table. The wait cursor is set here and again inside RefreshSheet.
			if (this.m_dtTableMst != null)
			{
				this.m_dtTableMst.Clear();
			}
			this.Cursor = Cursors.Wait;
			this.RefreshSheet(false);
			this.Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// Caches in m_dtTableBom the first BOM (bomtype 0, seq 0) of every visible product, with
		/// its buy price at the login office. InsertMakeDetail_Det passes this table to
		/// BomListTable.GetCost_NEW when it prices components, and GridColumnPname_Validate reloads
		/// it before each product search.
		/// </summary>
		private void RefreshBomList()
		{
			string sql = string.Empty;
			sql = "SELECT a.bomtype, a.pcode, a.pscode, a.qty, a.seq, d.buyprice ";
			sql += " FROM bomlist AS a ";
			sql += " INNER JOIN product_m AS m ON a.pcode = m.code";
			sql = sql + " INNER JOIN product_d AS d on m.code=d.pcode and d.ocode=" + GVar.LoginUser.OfficeCode.ToString();
			sql += " WHERE a.bomtype = 0 AND a.seq = 0";
			sql += " AND m.hidden = 0";
			this.m_dtTableBom = GVar.Db.GetDataTable(sql, true, false);
		}

		private void RefreshSheet(bool isSkipMsgBox = false)
		{
			// Rebuilds m_dtTableMst from the filters and rebinds the grid through AddEmptyRow. The
			// grid is unbound first, so it shows no rows while the query runs.
			this.dataGrid1.ItemsSource = null;
			this.Cursor = Cursors.Wait;
			string sql = string.Empty;
			sql = "SELECT";
			sql += " m.dealdate, m.pcode, p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.name AS pname, p.norm AS pnorm,";
			sql += " m.scode, s.name AS sname, m.ocode, o.comp_name AS oname,";
			sql += " m.qty_box, m.qty_bowl, m.qty_ea, m.qty, m.remarks, m.price, m.badqty, m.recyleqty, m.pcucost, m.pccost,";
			sql += " p.packqty, p.bowlpackqty, m.data_created, m.data_creator, m.data_updated, m.data_updater, m.midx, m.ocode, m.scode, m.ccode, m.ord_ccode,";
			sql += " m.maketype, m.makeno, m.makeord_midx, m.makeord_seq, m.makemode,";
			// The two CASE columns turn codes into display text. maketype 0 gives one label and
			// any other value the second. buy_midx 0 gives one label and any other value the
			// second, and MakeBillIsValid uses zero buy keys to find records that can still be
			// billed.
			sql += " case when m.maketype = 0 then '일반' ELSE '외주' END AS maketypenm, m.buy_midx, m.buy_seq,";
			sql += " case when m.buy_midx = 0 then '미처리' ELSE '처리' END AS buyyn,";
			sql += " m.bomtype, m.bomtype_seq,";
			sql += " l.code as line_code, l.name as line_name, ";
			sql += " IFNULL(c.code1,'') AS ord_ccode1, IFNULL(c.comp_name,'') AS ord_cname";
			// Only with the belnenor add-on does the query return belnenor_type, which
			// dataGrid1_CustomUnboundColumnData turns into text.
			if (GVar.ConfigDB.AddonBelnenor)
			{
				sql += ", m.makeord_midx, m.makeord_seq, m.belnenor_type";
			}
			// Every join except customers is inner, so a record whose product, storehouse, office,
			// category or production line row is missing is not listed. Records without an order
			// customer stay, with ord_ccode1 and ord_cname returned as empty strings through
			// IFNULL.
			sql += " FROM (((((makelist_m AS m";
			sql += " INNER JOIN product_m AS p ON m.pcode = p.code)";
			sql += " INNER JOIN storehouses AS s ON m.scode = s.code)";
			sql += " INNER JOIN offices AS o ON m.ocode = o.code)";
			sql += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code)";
			sql += " LEFT JOIN customers AS c ON m.ord_ccode = c.code)";
			sql += " INNER JOIN makeline_m AS l ON m.line_code=l.code";
			sql += " WHERE";
			// Only records with makemode 0 are listed. AddEmptyRow sets makemode 0 on the blank
			// row, so new records match this filter after a reload.
			sql += " m.makemode = 0";
			sql += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);
			// SelectedIndex 0 is the "all" item added by FillComboBoxUtil with TopItemType.ALL, so
			// only a real choice adds a condition.
			if (this.cmbOffice.SelectedIndex > 0)
			{
				sql = sql + " AND m.ocode = " + this.cmbOffice.SelectedValue?.ToString();
			}
			if (this.cmbStoreHouses.SelectedIndex > 0)
			{
				sql = sql + " AND m.scode = " + this.cmbStoreHouses.SelectedValue?.ToString();
			}
			// A chosen product code takes precedence. The name text and the category are applied
			// only when no product code above 0 is set.
			if (this.fbProduct.Code != string.Empty && int.Parse(this.fbProduct.Code) > 0)
			{
				sql = sql + " AND m.pcode = " + this.fbProduct.Code;
			}
			else
			{
				if (this.fbProduct.Text != string.Empty)
				{
					// Backslashes and single quotes are doubled before the name is embedded. No
					// wildcards are added, so the name must match in full unless the user typed %
					// or _.
					sql = sql + " AND p.name LIKE '" + this.fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
				}
				if (this.cmbProductCategory.SelectedIndex > 0)
				{
					// Category filtering is a prefix match on code2, so the chosen category and
					// every category whose code2 starts with it are included.
					sql = sql + " AND pc.code2 LIKE '" + this.cmbProductCategory.SelectedValue?.ToString() + "%'";
				}
			}
			if (this.cmbLine.SelectedIndex > 0)
			{
				sql += string.Format(" AND m.line_code = {0}", this.cmbLine.SelectedValue);
			}
			// Rows are ordered by date, storehouse, product name, spec, product code and record
			// number. The blank entry row is appended after this order.
			sql += " ORDER BY m.dealdate, m.scode, p.name, p.norm, m.pcode, m.midx";
			try
			{
				this.m_dtTableMst = GVar.Db.GetDataTable(sql, true, false);
			}
			catch (Exception ex)
			{
				GMod.ExceptionCommon(ex, true, "");
				return;
			}
			// An empty result only shows a short message. The method still adds the blank entry
			// row so a first record can be typed.
			if (this.m_dtTableMst.Rows.Count == 0)
			{
				FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
			}
			GVar.Db.CreateTablePrimaryKey(this.m_dtTableMst, new string[]
			{
				"midx"
			});
			// Once AddEmptyRow has bound the table and rows exist, focus moves to the blank row's
			// product name cell, ready for entry.
			this.AddEmptyRow();
			if (this.m_dtTableMst.Rows.Count > 1)
			{
				this.dataGrid1.View.FocusedRowHandle = this.m_dtTableMst.Rows.Count - 1;
				this.dataGrid1.CurrentColumn = ((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["pname"];
				this.dataGrid1.View.Focus();
				// The editor opens after a 100 ms timer rather than at once. The Tick handler is
				// attached after Start and still sees the first tick, because ticks run on this
				// dispatcher, which can't process them until this method returns. The handler
				// stops the timer, so it fires only once.
				DispatcherTimer timer = new DispatcherTimer
				{
					Interval = TimeSpan.FromMilliseconds(100.0)
				};
				timer.Start();
				timer.Tick += delegate(object sender2, EventArgs args)
				{
					timer.Stop();
					if (this.dataview.ActiveEditor == null)
					{
						this.dataview.ShowEditor();
					}
				};
			}
			this.Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// Appends the blank entry row that the rest of the form treats as the last row of
		/// m_dtTableMst. The grid is unbound during the change and rebound at the end, all inside
		/// BeginDataUpdate and EndDataUpdate.
		/// </summary>
		private void AddEmptyRow()
		{
			this.dataGrid1.BeginDataUpdate();
			if (this.dataGrid1.ItemsSource != null)
			{
				this.dataGrid1.ItemsSource = null;
			}
			DataRow newRow_Each = this.m_dbMst.GetNewRow_Each(this.m_dtTableMst);
			// Defaults come from the row at Count - 2, the last real row once the new one is
			// appended: with three saved rows the new row is index 3 and copies from index 2. With
			// no saved rows it takes the login office, line code 1, today's date and make type 0.
			if (this.m_dtTableMst.Rows.Count > 1)
			{
				newRow_Each["sname"] = this.m_dtTableMst.Rows[this.m_dtTableMst.Rows.Count - 2]["sname"];
				newRow_Each["scode"] = this.m_dtTableMst.Rows[this.m_dtTableMst.Rows.Count - 2]["scode"];
				newRow_Each["oname"] = this.m_dtTableMst.Rows[this.m_dtTableMst.Rows.Count - 2]["oname"];
				newRow_Each["ocode"] = this.m_dtTableMst.Rows[this.m_dtTableMst.Rows.Count - 2]["ocode"];
				newRow_Each["line_name"] = this.m_dtTableMst.Rows[this.m_dtTableMst.Rows.Count - 2]["line_name"];
				newRow_Each["line_code"] = this.m_dtTableMst.Rows[this.m_dtTableMst.Rows.Count - 2]["line_code"];
				newRow_Each["dealdate"] = this.m_dtTableMst.Rows[this.m_dtTableMst.Rows.Count - 2]["dealdate"];
				newRow_Each["maketype"] = this.m_dtTableMst.Rows[this.m_dtTableMst.Rows.Count - 2]["maketype"];
			}
			else
			{
				newRow_Each["ocode"] = GVar.LoginUser.OfficeCodeStr;
				newRow_Each["oname"] = GVar.LoginUser.OfficeName;
				newRow_Each["line_name"] = "(미지정)";
				newRow_Each["line_code"] = 1;
				newRow_Each["dealdate"] = DateTime.Now.ToString("yyyy-MM-dd");
				newRow_Each["maketype"] = 0;
			}
			// The product, the customer and the work-order links start empty and the quantities
			// start at zero. GridColumnPname_Validate refuses a product choice while sname is
			// still empty.
			newRow_Each["data_creator"] = GVar.LoginUser.UserCode;
			newRow_Each["data_updater"] = GVar.LoginUser.UserCode;
			newRow_Each["pcode"] = DBNull.Value;
			newRow_Each["ccode"] = DBNull.Value;
			newRow_Each["ord_ccode"] = DBNull.Value;
			newRow_Each["qty"] = 0;
			newRow_Each["price"] = 0;
			newRow_Each["makemode"] = 0;
			newRow_Each["belnenor_type"] = 0;
			newRow_Each["makeord_midx"] = DBNull.Value;
			newRow_Each["makeord_seq"] = DBNull.Value;
			this.dataGrid1.ItemsSource = this.m_dtTableMst;
			// With saved rows, focus goes to the last saved row. With only the blank row, focus
			// goes to that row's storehouse cell so entry starts there.
			if (this.m_dtTableMst.Rows.Count > 1)
			{
				this.dataGrid1.View.FocusedRowHandle = this.m_dtTableMst.Rows.Count - 2;
			}
			else
			{
				this.dataGrid1.View.FocusedRowHandle = this.m_dtTableMst.Rows.Count - 1;
				this.dataGrid1.CurrentColumn = ((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["sname"];
				this.dataGrid1.View.Focus();
			}
			this.dataGrid1.EndDataUpdate();
		}

		private void btnProduct_Click(object sender, RoutedEventArgs e)
		{
			ProductCategoryPopUpWindow productCategoryPopUpWindow = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
			productCategoryPopUpWindow.Owner = base.Owner;
			// On confirmation the category combo takes the popup's code and the grid is unbound,
			// so the next query uses the new category.
			if (productCategoryPopUpWindow.ShowDialog() == true)
			{
				this.cmbProductCategory.SelectedValue = productCategoryPopUpWindow.Code2_Sub_Result;
				this.dataGrid1.ItemsSource = null;
			}
		}

		private void dataview_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Handles Enter on the four lookup columns whose validate handlers open find windows.
			if (!(e.Key != Key.Return))
			{
				string[] lookupColumns = new string[]
				{
					"pname",
					"oname",
					"sname",
					"ord_cname"
				};
				if (!(!lookupColumns.Contains(this.dataGrid1.CurrentColumn.FieldName)))
				{
					string focusedValue = string.Empty;
					string editorValue = string.Empty;
					if (this.dataGrid1.GetFocusedValue() != null)
					{
						focusedValue = this.dataGrid1.GetFocusedValue().ToString();
					}
					if (this.dataGrid1.View.ActiveEditor != null && this.dataGrid1.View.ActiveEditor.EditValue != null)
					{
						editorValue = this.dataGrid1.View.ActiveEditor.EditValue.ToString();
					}
					// When both the cell and the editor are empty, setting EditValue to 1 and back
					// to empty marks the value as changed. Committing with Enter then still runs
					// the column's validate handler, which opens its find window with an empty
					// search.
					if (focusedValue == string.Empty && editorValue == string.Empty && this.dataGrid1.View.ActiveEditor != null)
					{
						this.dataGrid1.View.ActiveEditor.EditValue = 1;
						this.dataGrid1.View.ActiveEditor.EditValue = string.Empty;
					}
				}
			}
		}

		private void fbProduct_AfterFind(object sender, bool succ)
		{
			// Unbinding the grid after any product search keeps it from showing rows that no
			// longer match the filter box.
			this.dataGrid1.ItemsSource = null;
		}

		private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
		{
			// Swaps the filter box's finder parameters between the full and the informal finder
			// when the PC setting changed after load. The check uses the parameter object's type
			// name. ProductDalvazoFindWindow parameters match neither name and are left alone.
			if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
			{
				string fullName = this.fbProduct.Parms.ToString();
				if (fullName == "J3Main.ProductInformalFindWindow+Params")
				{
					ProductFindWindow.Params parms = new ProductFindWindow.Params("");
					parms.IsShowBoxData = false;
					parms.IsShowSetData = false;
					this.fbProduct.Parms = parms;
				}
			}
			else
			{
				if (this.fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
				{
					ProductInformalFindWindow.Params parms2 = new ProductInformalFindWindow.Params("");
					parms2.IsShowBoxData = false;
					parms2.IsShowSetData = false;
					this.fbProduct.Parms = parms2;
				}
			}
		}

		private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// RemovedItems is empty for the first selection, so this runs only when the user
			// changes the office. The storehouse combo is then refilled for the new office.
			if (!(e.RemovedItems.Count == 0))
			{
				FillComboBoxUtil.Fill(this.cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(int.Parse(this.cmbOffice.SelectedValue.ToString()), ""), FillComboBoxUtil.TopItemType.ALL, null);
			}
		}

		private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			int count = e.RemovedItems.Count;
		}

		private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			int count = e.RemovedItems.Count;
		}

		private void btnDel_Click(object sender, RoutedEventArgs e)
		{
			// Deletes the selected master records after checking DEL permission and asking for
			// confirmation, and counts the records actually deleted.
			int deletedCount = 0;
			if (!(!GVar.Auth.CheckAuth(this.m_cfgForm.GetID(), AuthorityType.DEL, false, true, true)))
			{
				if (this.dataGrid1.SelectedItems.Count == 0)
				{
					MessageBox.Show(Properties.Resources.MSG_DEL_SELECT, GMod.GetApplicationProductName());
				}
				else
				{
					if (MsgBox.ShowYesNo(Properties.Resources.Str04967, Properties.Resources.Str04968, false) == MessageBoxResult.No)
					{
						this.dataGrid1.Focus();
					}
					else
					{
						ProgressDialog progressDialog = null;
						// A progress dialog appears only when two or more rows are selected.
						if (this.dataGrid1.SelectedItems.Count > 1)
						{
							progressDialog = new ProgressDialog();
							progressDialog.Show(base.Owner, Properties.Resources.Str04026, (double)this.dataGrid1.SelectedItems.Count);
						}
						foreach (object item in this.dataGrid1.SelectedItems)
						{
							DataRowView dataRowView = (DataRowView)item;
							// A row dated on or before the last closing date stops the loop. Rows
							// deleted before it are not restored, and the grid is not reloaded.
							if (DateTime.Compare((DateTime)dataRowView["dealdate"], GVar.ConfigDB.LastClosingDate) <= 0)
							{
								MessageBox.Show(Properties.Resources.Str06698 + "\n" + Properties.Resources.Str06699, GMod.GetApplicationProductName());
								if (progressDialog != null)
								{
									progressDialog.Close();
								}
								return;
							}
							if (this.RecDelete(dataRowView))
							{
								// RecDelete returns false for the blank row and for records it
								// keeps, so those are not counted.
								deletedCount++;
							}
							if (progressDialog != null)
							{
								progressDialog.Increase();
							}
						}
						if (progressDialog != null)
						{
							progressDialog.Close();
						}
						if (deletedCount > 0)
						{
							// The float message shows the number of selected rows and the number
							// deleted, so selected rows that were skipped appear only in the first
							// number.
							FloatMsg.Show("총 " + this.dataGrid1.SelectedItems.Count + "건 중 " + deletedCount + "건 삭제성공", false, 1000);
							// Reloading also appends the blank entry row again.
							this.RefreshSheet(true);
						}
						else
						{
							FloatMsg.Show(Properties.Resources.Str08336, false, 1000);
						}
						this.dataGrid1.Focus();
					}
				}
			}
		}

		/// <summary>
		/// Saves one master row. It returns false without saving when the date string doesn't
		/// parse, the product code is empty or scode is 0. Past those checks it returns true
		/// whatever UpdateRow or InsertRow reports, so callers' success messages reflect only these
		/// checks.
		/// </summary>
		private bool RecSave(DataRow _CurrentRow, string _sField, bool _bSerialUpdateYn = false, int _iReturnType = 0, string _sDelKeys = "", double dPlusReturnQty = 0.0)
		{
			DateTime dateTime = (DateTime)_CurrentRow["dealdate"];
			bool result;
			if (!this.IsDate(dateTime.ToString("yyyy-MM-dd")))
			{
				MessageBox.Show(Properties.Resources.Str04719, GMod.GetApplicationProductName());
				result = false;
			}
			else
			{
				if (_CurrentRow["pcode"].ToString() == string.Empty)
				{
					result = false;
				}
				else
				{
					if (int.Parse(_CurrentRow["scode"].ToString()) == 0)
					{
						result = false;
					}
					else
					{
						// A missing or empty midx is queried as 0. The database, not the row
						// state, chooses between update and insert: a makelist_m row with this
						// midx means update.
						string midxText = (_CurrentRow["midx"] == null || !(_CurrentRow["midx"].ToString() != string.Empty)) ? "0" : _CurrentRow["midx"].ToString();
						string filterExpression = string.Format("midx = {0}", midxText);
						if (GVar.Db.GetRowCount("makelist_m", filterExpression, false) > 0)
						{
							_CurrentRow["data_updater"] = GVar.LoginUser.UserCode;
							if (this.m_dbMst.UpdateRow(_CurrentRow, false))
							{
								// After a quantity change, ChangeRawQty rescales the detail lines
								// to the new master quantities.
								if (_sField == "qty_box" || _sField == "qty_ea" || _sField == "qty" || _sField == "qty_bowl" || _sField == "badqty" || _sField == "recyleqty")
								{
									this.ChangeRawQty((double)_CurrentRow["qty"], (double)_CurrentRow["badqty"], (double)_CurrentRow["recyleqty"]);
								}
								else
								{
									// A new product means a new BOM. The old detail lines are
									// deleted, the new product's components are inserted from its
									// BOM, and the detail grid is reloaded without a second BOM
									// insert.
									if (_sField == "pname")
									{
										if (this.m_dtTableDet != null)
										{
											this.m_dtTableDet.Clear();
										}
										this.m_dbMst.DeleteDetail(_CurrentRow);
										this.m_dtRowMst = _CurrentRow;
										this.InsertMakeDetail(true);
										this.RefreshSheet_Det(false);
									}
								}
								// Serial records are updated only with the serial add-on and when
								// the caller passes a returnType above 0. That value comes from
								// the serial dialog or from the office, storehouse or product
								// change codes set in dataview_CellValueChanged.
								if (GVar.ConfigDB.AddonSerialManager)
								{
									if (_bSerialUpdateYn && _iReturnType > 0)
									{
										BaseClasses.ModSerial.UpdateSerial(SerialType.MAKEIN, _iReturnType, _sDelKeys, dPlusReturnQty, int.Parse(midxText), 0);
									}
								}
							}
						}
						else
						{
							// A successful insert sets m_dtRowMst and expands the BOM into detail
							// lines. A new blank row is appended whether or not the insert
							// succeeded, and the save loop in dataview_CellValueChanged relies on
							// that row.
							if (this.m_dbMst.InsertRow(_CurrentRow, false))
							{
								this.m_dtRowMst = _CurrentRow;
								this.InsertMakeDetail(true);
							}
							this.AddEmptyRow();
						}
						result = true;
					}
				}
			}
			return result;
		}

		private bool RecDelete(DataRowView _rowView)
		{
			bool result;
			// Deletes one master record. The blank row and records with midx 0 are skipped, and
			// with the serial add-on a record whose serials fail ChkDel_Validation is kept.
			if (_rowView["midx"] == null || !(_rowView["midx"].ToString() != string.Empty))
			{
				result = false;
			}
			else
			{
				DataRow row = _rowView.Row;
				int midx = (int)row["midx"];
				if (midx == 0)
				{
					this.dataGrid1.Focus();
					result = false;
				}
				else
				{
					if (GVar.ConfigDB.AddonSerialManager && !BaseClasses.ModSerial.ChkDel_Validation(SerialType.MAKEIN, midx, 0))
					{
						this.dataGrid1.Focus();
						result = false;
					}
					else
					{
						result = this.m_dbMst.DeleteRow_New(row, false);
					}
				}
			}
			return result;
		}

		private bool IsDate(string date)
		{
			// Any string that DateTime.TryParse accepts counts as a date. RecSave passes a
			// yyyy-MM-dd string.
			return DateTime.TryParse(date, out var _);
		}

		private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
		{
			// Runs after each master cell edit. It checks the value, updates derived columns, then
			// either saves an existing record or, on the blank row, inserts one record per product
			// chosen.
			object value = e.Value;
			// This compares object references, so only the very same object is skipped. An equal
			// value boxed as a new object goes on.
			if (value == e.OldValue)
			{
				return;
			}
			// Office and storehouse name edits are ignored here. Their validate handlers set the
			// code cells, and an ocode change is handled further down.
			if (!(e.Column.FieldName == "oname" || e.Column.FieldName == "sname"))
			{
				bool serialUpdate = false;
				int storeCode = 0;
				string storeName = string.Empty;
				string fieldName = "scode";
				string fieldName2 = "sname";
				double newQty = 0.0;
				double boxQty = 0.0;
				double eaQty = 0.0;
				double bowlQty = 0.0;
				int packQty = 0;
				int bowlPackQty = 0;
				int returnType = 0;
				string delKeys = string.Empty;
				double plusReturnQty = 0.0;
				double serialQty = 0.0;
				double badQty = 0.0;
				double recyleQty = 0.0;
				double prodQty = 0.0;
				DataRowView dataRowView = (DataRowView)this.dataGrid1.GetRow(e.RowHandle);
				DataRow row = ((DataRowView)e.Row).Row;
				int listIndexByRowHandle = this.dataGrid1.GetListIndexByRowHandle(e.RowHandle);
				if (e.Column.FieldName == "qty_box" || e.Column.FieldName == "qty_ea" || e.Column.FieldName == "qty" || e.Column.FieldName == "qty_bowl" || e.Column.FieldName == "badqty" || e.Column.FieldName == "recyleqty" || e.Column.FieldName == "pcucost" || e.Column.FieldName == "pccost")
				{
					if (value.ToString() != string.Empty)
					{
						// On the blank row (midx empty or 0), a quantity or cost may be entered
						// only after office, storehouse and product are set. Each failure restores
						// the old value and moves to the first tab-stop column.
						if (dataRowView.Row["midx"] == null || dataRowView.Row["midx"].ToString() == "0" || dataRowView.Row["midx"].ToString() == "")
						{
							if (dataRowView.Row["oname"] == null || dataRowView.Row["oname"].ToString() == "")
							{
								MessageBox.Show(Properties.Resources.Str08337, Properties.Resources.Str01055);
								dataRowView.Row[e.Column.FieldName] = e.OldValue;
								this.dataGrid1.CurrentColumn = this.dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(this.IsTabStopColumn));
								this.dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);
								return;
							}
							if (dataRowView.Row["sname"] == null || dataRowView.Row["sname"].ToString() == "")
							{
								MessageBox.Show(Properties.Resources.Str08338, Properties.Resources.Str01055);
								dataRowView.Row[e.Column.FieldName] = e.OldValue;
								this.dataGrid1.CurrentColumn = this.dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(this.IsTabStopColumn));
								this.dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);
								return;
							}
							if (dataRowView.Row["pname"] == null || dataRowView.Row["pname"].ToString() == "")
							{
								MessageBox.Show(Properties.Resources.Str08339, Properties.Resources.Str01055);
								dataRowView.Row[e.Column.FieldName] = e.OldValue;
								this.dataGrid1.CurrentColumn = this.dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(this.IsTabStopColumn));
								this.dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);
								return;
							}
						}
						else if (e.Column.FieldName == "badqty")
						{
							// On saved rows the rules are recyleqty ≤ badqty ≤ qty. With qty 10, a
							// badqty of 12 is refused; with recyleqty 3, a badqty of 2 is refused.
							if ((double)dataRowView.Row["qty"] < double.Parse(value.ToString()))
							{
								MessageBox.Show(Properties.Resources.Str08340, Properties.Resources.Str01055);
								dataRowView.Row[e.Column.FieldName] = e.OldValue;
								this.dataGrid1.CurrentColumn = this.dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(this.IsTabStopColumn));
								this.dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);
								return;
							}
							if (double.Parse(value.ToString()) < (double)dataRowView.Row["recyleqty"])
							{
								MessageBox.Show(Properties.Resources.Str08304, Properties.Resources.Str01055);
								dataRowView.Row[e.Column.FieldName] = e.OldValue;
								this.dataGrid1.CurrentColumn = this.dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(this.IsTabStopColumn));
								this.dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);
								return;
							}
						}
						else
						{
							if (e.Column.FieldName == "recyleqty")
							{
								// recyleqty may not exceed badqty: with badqty 2, a recyleqty of 3
								// is refused.
								if ((double)dataRowView.Row["badqty"] < double.Parse(value.ToString()))
								{
									MessageBox.Show(Properties.Resources.Str08304, Properties.Resources.Str01055);
									dataRowView.Row[e.Column.FieldName] = e.OldValue;
									this.dataGrid1.CurrentColumn = this.dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(this.IsTabStopColumn));
									this.dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);
									return;
								}
							}
						}
					}
				}
				if (e.Column.FieldName == "qty" || e.Column.FieldName == "pcucost")
				{
					// pccost is kept as qty * pcucost, for example 10 * 250 = 2500. It is written
					// through the list index, so grid sorting doesn't change which table row is
					// updated.
					double qty = GMod.ConvertToDouble(dataRowView.Row["qty"]);
					double unitCost = GMod.ConvertToDouble(dataRowView.Row["pcucost"]);
					this.m_dtTableMst.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["pccost"] = qty * unitCost;
				}
				if (e.Column.FieldName == "ocode")
				{
					// For an office change, the first storehouse of that office is fetched now and
					// written into scode and sname further down.
					storeCode = StoreHousesTable.GetFirstData(GVar.Db, int.Parse(this.dataGrid1.GetCellValue(e.RowHandle, e.Column.FieldName).ToString()), out storeName, false);
				}
				if (e.Column.FieldName == "qty_box" || e.Column.FieldName == "qty_ea" || e.Column.FieldName == "qty" || e.Column.FieldName == "qty_bowl")
				{
					if (value.ToString() != string.Empty)
					{
						if (this.dataGrid1.GetCellValue(e.RowHandle, "qty").ToString() != string.Empty)
						{
							double.Parse(this.dataGrid1.GetCellValue(e.RowHandle, "qty").ToString());
						}
						// The row's packqty and bowlpackqty select which conversion applies below.
						packQty = GMod.ConvertToInt(this.m_dtTableMst.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["packqty"].ToString());
						bowlPackQty = GMod.ConvertToInt(this.m_dtTableMst.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["bowlpackqty"].ToString());
						// Editing a part (box, bowl or each) recomputes the total into newQty
						// through CalculateBoxToQty. Without pack sizes, the each value alone
						// becomes the total. Editing qty does the reverse and splits the total
						// into parts.
						if (e.Column.FieldName == "qty_box" || e.Column.FieldName == "qty_ea" || e.Column.FieldName == "qty_bowl")
						{
							if (value.ToString() != string.Empty)
							{
								if (GVar.IsBowlUse)
								{
									if (packQty <= 0 && bowlPackQty <= 0)
									{
										newQty = double.Parse(this.dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString());
									}
									else
									{
										string boxText = this.dataGrid1.GetCellValue(e.RowHandle, "qty_box").ToString();
										string eaText = this.dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString();
										string bowlText = this.dataGrid1.GetCellValue(e.RowHandle, "qty_bowl").ToString();
										// Empty part cells count as 0 before the parts are
										// combined.
										boxQty = ((boxText == string.Empty) ? 0.0 : double.Parse(this.dataGrid1.GetCellValue(e.RowHandle, "qty_box").ToString()));
										eaQty = ((eaText == string.Empty) ? 0.0 : double.Parse(this.dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString()));
										bowlQty = ((bowlText == string.Empty) ? 0.0 : double.Parse(this.dataGrid1.GetCellValue(e.RowHandle, "qty_bowl").ToString()));
										GMod.CalculateBoxToQty(packQty, bowlPackQty, boxQty, bowlQty, eaQty, out newQty);
									}
								}
								else
								{
									if (packQty <= 0)
									{
										newQty = double.Parse(this.dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString());
									}
									else
									{
										string boxText = this.dataGrid1.GetCellValue(e.RowHandle, "qty_box").ToString();
										string eaText = this.dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString();
										boxQty = ((boxText == string.Empty) ? 0.0 : GMod.ConvertToDouble(this.dataGrid1.GetCellValue(e.RowHandle, "qty_box").ToString()));
										eaQty = ((eaText == string.Empty) ? 0.0 : GMod.ConvertToDouble(this.dataGrid1.GetCellValue(e.RowHandle, "qty_ea").ToString()));
										GMod.CalculateBoxToQty(packQty, boxQty, eaQty, out newQty);
									}
								}
							}
						}
						else
						{
							// The typed total is split into parts with the bowl overload when
							// bowls are in use, otherwise into boxes and each only.
							newQty = double.Parse(value.ToString());
							if (GVar.IsBowlUse)
							{
								GMod.CalculateQtyToBox(newQty, packQty, bowlPackQty, out boxQty, out bowlQty, out eaQty);
							}
							else
							{
								GMod.CalculateQtyToBox(newQty, packQty, out boxQty, out eaQty);
							}
						}
						// The resulting total may not fall below the bad quantity: with badqty 3,
						// a total of 2 is refused and the old value restored.
						if (newQty < (double)dataRowView.Row["badqty"])
						{
							MessageBox.Show(Properties.Resources.Str08340, Properties.Resources.Str01055);
							dataRowView.Row[e.Column.FieldName] = e.OldValue;
							this.dataGrid1.CurrentColumn = this.dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(this.IsTabStopColumn));
							this.dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);
							return;
						}
					}
				}
				if (row["midx"] != null && row["midx"].ToString() != "0" && row["midx"].ToString() != "")
				{
					// Saved records with serials need extra checks when their office, storehouse,
					// product or any quantity changes.
					if (e.Column.FieldName == "ocode" || e.Column.FieldName == "scode" || e.Column.FieldName == "pname" || e.Column.FieldName == "qty_box" || e.Column.FieldName == "qty_bowl" || e.Column.FieldName == "qty_ea" || e.Column.FieldName == "qty" || e.Column.FieldName == "badqty" || e.Column.FieldName == "recyleqty")
					{
						if (value.ToString() != string.Empty)
						{
							if (GVar.ConfigDB.AddonSerialManager && BaseClasses.ModSerial.IsSerialYn(SerialType.MAKEIN, int.Parse(row["midx"].ToString()), 0))
							{
								if (e.Column.FieldName == "ocode" || e.Column.FieldName == "scode" || e.Column.FieldName == "pname")
								{
									// Office, warehouse or product may change only while none of
									// this production's serials has been shipped. When one has,
									// the edit is reverted and the serial report is shown.
									// Otherwise returnType carries a change code (3 office, 4 warehouse,
									// 5 product) into RecSave.
									if (!BaseClasses.ModSerial.ChkDel_Validation(SerialType.MAKEIN, int.Parse(row["midx"].ToString()), 0))
									{
										MessageBox.Show("이미 출고된 시리얼번호가 있어서 수정이 불가합니다.", Properties.Resources.Str01055);
										dataRowView.Row[e.Column.FieldName] = e.OldValue;
										this.dataGrid1.CurrentColumn = this.dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(this.IsTabStopColumn));
										this.dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);
										this.ShowSerialReport(SerialType.MAKEIN, out returnType, out delKeys, out plusReturnQty, int.Parse(row["midx"].ToString()), 0, 0, 0.0);
										return;
									}
									serialUpdate = true;
									if (e.Column.FieldName == "ocode")
									{
										returnType = 3;
									}
									else
									{
										if (e.Column.FieldName == "scode")
										{
											returnType = 4;
										}
										else if (e.Column.FieldName == "pname")
										{
											returnType = 5;
										}
									}
								}
								else
								{
									// For a bad or recycled edit, the edited column supplies the
									// new value and the other two come from the row. For a part or
									// qty edit, newQty is the produced quantity.
									if (e.Column.FieldName == "badqty")
									{
										badQty = double.Parse(value.ToString());
										recyleQty = double.Parse(this.dataGrid1.GetCellValue(e.RowHandle, "recyleqty").ToString());
										prodQty = double.Parse(this.dataGrid1.GetCellValue(e.RowHandle, "qty").ToString());
									}
									else
									{
										if (e.Column.FieldName == "recyleqty")
										{
											badQty = double.Parse(this.dataGrid1.GetCellValue(e.RowHandle, "badqty").ToString());
											recyleQty = double.Parse(value.ToString());
											prodQty = double.Parse(this.dataGrid1.GetCellValue(e.RowHandle, "qty").ToString());
										}
										else
										{
											badQty = double.Parse(this.dataGrid1.GetCellValue(e.RowHandle, "badqty").ToString());
											recyleQty = double.Parse(this.dataGrid1.GetCellValue(e.RowHandle, "recyleqty").ToString());
											prodQty = newQty;
										}
									}
									// The serial count to confirm is produced minus bad plus
									// recycled, rounded half away from zero: 10 - 2 + 1 = 9, and
									// 9.5 becomes 10. Cancelling the dialog restores the old
									// value.
									serialQty = Math.Round(prodQty - badQty + recyleQty, MidpointRounding.AwayFromZero);
									if (!this.ShowSerialReport(SerialType.MAKEIN, out returnType, out delKeys, out plusReturnQty, int.Parse(row["midx"].ToString()), 0, 1, serialQty))
									{
										dataRowView.Row[e.Column.FieldName] = e.OldValue;
										this.dataGrid1.CurrentColumn = this.dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(this.IsTabStopColumn));
										this.dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);
										return;
									}
									serialUpdate = true;
								}
							}
						}
					}
				}
				if (e.Column.FieldName == "ocode")
				{
					// The storehouse found for the new office replaces the row's storehouse.
					this.m_dtTableMst.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)][fieldName] = storeCode;
					this.m_dtTableMst.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)][fieldName2] = storeName;
				}
				if (e.Column.FieldName == "qty_box" || e.Column.FieldName == "qty_ea" || e.Column.FieldName == "qty" || e.Column.FieldName == "qty_bowl")
				{
					if (value.ToString() != string.Empty)
					{
						// The parts are written inside one data update, and the total qty is
						// written after EndDataUpdate.
						this.dataGrid1.BeginDataUpdate();
						if (GVar.IsBowlUse)
						{
							this.m_dtTableMst.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty_box"] = boxQty;
							this.m_dtTableMst.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty_bowl"] = bowlQty;
							this.m_dtTableMst.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty_ea"] = eaQty;
						}
						else
						{
							this.m_dtTableMst.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty_box"] = boxQty;
							this.m_dtTableMst.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty_ea"] = eaQty;
						}
						this.dataGrid1.EndDataUpdate();
						this.m_dtTableMst.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty"] = newQty;
					}
				}
				if (row["midx"] == null || row["midx"].ToString() == "0" || row["midx"].ToString() == "")
				{
					// On the blank row, an edit without input permission is rejected. Only a
					// product choice saves the row; other entries stay in it until a product is
					// picked.
					if (!GVar.Auth.CheckAuth(this.m_cfgForm.GetID(), AuthorityType.INPUT, false, true, true))
					{
						row.RejectChanges();
						this.AddNewRow_Det(-1, null);
						return;
					}
					if (e.Column.FieldName != "pname")
					{
						return;
					}
					int savedCount = 0;
					ProgressDialog progressDialog = null;
					// m_prodFindedTable holds every product picked in GridColumnPname_Validate,
					// and the first of them is already in the row. Each pass saves the last row,
					// after which RecSave appends a new blank row, and then the next product is
					// filled into that row. Three picks give three records followed by a blank
					// row. A progress dialog appears for two or more picks.
					if (this.m_prodFindedTable.Rows.Count > 1)
					{
						progressDialog = new ProgressDialog();
						progressDialog.Show(base.Owner, Properties.Resources.Str08341, (double)this.m_prodFindedTable.Rows.Count);
					}
					for (;;)
					{
						this.RecSave(this.m_dtTableMst.Rows[this.m_dtTableMst.Rows.Count - 1], e.Column.FieldName, false, 0, "", 0.0);
						savedCount++;
						if (savedCount >= this.m_prodFindedTable.Rows.Count)
						{
							break;
						}
						listIndexByRowHandle = this.m_dtTableMst.Rows.Count - 1;
						this.InputProduct(listIndexByRowHandle, this.m_prodFindedTable.Rows[savedCount], false);
						if (progressDialog != null)
						{
							progressDialog.Increase();
						}
					}
					if (progressDialog != null)
					{
						progressDialog.Close();
					}
					FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, false, 1000);
				}
				else
				{
					// A pending proposed version is ended so RecSave reads the edited value from
					// the current version.
					if (row.RowState == DataRowState.Unchanged && row.HasVersion(DataRowVersion.Proposed))
					{
						row.EndEdit();
					}
					// Saved rows need edit permission; without it the row goes back to its
					// original values.
					if (!GVar.Auth.CheckAuth(this.m_cfgForm.GetID(), AuthorityType.EDIT, false, true, true))
					{
						row.RejectChanges();
						return;
					}
					// serialUpdate, returnType, delKeys and plusReturnQty carry the serial
					// dialog's result, or the change code set above, into RecSave.
					if (this.RecSave(row, e.Column.FieldName, serialUpdate, returnType, delKeys, plusReturnQty))
					{
						FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, false, 1000);
					}
					else
					{
						FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, false, 1000);
					}
				}
				// Every row is marked unchanged after the save attempt, so the next edit starts
				// from a clean row state.
				this.m_dtTableMst.AcceptChanges();
			}
		}

		private void GridColumnPname_Validate(object sender, GridCellValidationEventArgs e)
		{
			// The storehouse must be set before a product can be chosen.
			if (this.dataGrid1.GetFocusedRowCellValue("sname").ToString() == string.Empty)
			{
				MessageBox.Show(Properties.Resources.Str04986, GMod.GetApplicationProductName());
				this.dataGrid1.View.HideEditor();
				if (this.dataGrid1.IsEnterKeyPressed)
				{
					this.dataGrid1.StayCurrentCell(e);
				}
				return;
			}
			// A product may be chosen only on rows whose office is the login user's office.
			if (this.dataGrid1.GetFocusedRowCellValue("ocode").ToString() != GVar.LoginUser.OfficeCodeStr)
			{
				MessageBox.Show(Properties.Resources.Str04985, GMod.GetApplicationProductName());
				this.dataGrid1.View.HideEditor();
				if (this.dataGrid1.IsEnterKeyPressed)
				{
					this.dataGrid1.StayCurrentCell(e);
				}
				return;
			}
			int listIndexByRowHandle = this.dataGrid1.GetListIndexByRowHandle(e.RowHandle);
			// Any row but the last is a saved row. Saved rows created from a work order
			// (makeord_midx not 0) keep their product. The blank row holds DBNull there, and the
			// cast is reached only for saved rows.
			bool isExistingRow = listIndexByRowHandle != this.m_dtTableMst.Rows.Count - 1;
			if (isExistingRow && (int)this.m_dtTableMst.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["makeord_midx"] != 0)
			{
				MessageBox.Show(Properties.Resources.Str08342, Properties.Resources.Str01055);
				this.dataGrid1.View.HideEditor();
				return;
			}
			// The BOM cost cache is reloaded before the search, so components priced during the
			// save use current buy prices.
			this.RefreshBomList();
			// All three finders get the typed text, barcode lookup and the row's office and
			// storehouse. Multi-select is offered only on the blank row. With product sets, a
			// saved row can't pick a set when ProductSetType is 0.
			if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
			{
				ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
				parms.IsShowBoxData = false;
				parms.IsGetByBarCode = true;
				parms.Ocode = (int)this.dataGrid1.GetCellValue(this.dataGrid1.View.FocusedRowHandle, this.dataGrid1.Columns["ocode"]);
				parms.Scode = (int)this.dataGrid1.GetCellValue(this.dataGrid1.View.FocusedRowHandle, this.dataGrid1.Columns["scode"]);
				if (GVar.ConfigDB.AddonProductSet)
				{
					parms.IsProdSetNoSelect = (isExistingRow && GVar.ConfigDB.ProductSetType == 0);
					parms.IsProdSetMulti = true;
				}
				parms.IsAllowMultiSelect = !isExistingRow;
				IFindBox find = new ProductTable.DataFind();
				this.m_prodFindedTable = TableBase.ShowMuitiFindWindow(find, parms, Window.GetWindow(this));
			}
			else
			{
				if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
				{
					ProductFindWindow.Params parms2 = new ProductFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
					parms2.IsShowBoxData = false;
					parms2.IsGetByBarCode = true;
					parms2.Ocode = (int)this.dataGrid1.GetCellValue(this.dataGrid1.View.FocusedRowHandle, this.dataGrid1.Columns["ocode"]);
					parms2.Scode = (int)this.dataGrid1.GetCellValue(this.dataGrid1.View.FocusedRowHandle, this.dataGrid1.Columns["scode"]);
					if (GVar.ConfigDB.AddonProductSet)
					{
						parms2.IsProdSetNoSelect = (isExistingRow && GVar.ConfigDB.ProductSetType == 0);
						parms2.IsProdSetMulti = true;
					}
					parms2.IsAllowMultiSelect = !isExistingRow;
					IFindBox find2 = new ProductTable.DataFind();
					this.m_prodFindedTable = TableBase.ShowMuitiFindWindow(find2, parms2, Window.GetWindow(this));
				}
				else
				{
					ProductInformalFindWindow.Params parms3 = new ProductInformalFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
					parms3.IsShowBoxData = false;
					parms3.IsGetByBarCode = true;
					parms3.Ocode = (int)this.dataGrid1.GetCellValue(this.dataGrid1.View.FocusedRowHandle, this.dataGrid1.Columns["ocode"]);
					parms3.Scode = (int)this.dataGrid1.GetCellValue(this.dataGrid1.View.FocusedRowHandle, this.dataGrid1.Columns["scode"]);
					if (GVar.ConfigDB.AddonProductSet)
					{
						parms3.IsProdSetNoSelect = (isExistingRow && GVar.ConfigDB.ProductSetType == 0);
						parms3.IsProdSetMulti = true;
					}
					parms3.IsAllowMultiSelect = !isExistingRow;
					IFindBox find3 = new ProductTable.DataFind();
					this.m_prodFindedTable = TableBase.ShowMuitiFindWindow(find3, parms3, Window.GetWindow(this));
				}
			}
			// The first product goes into the row through the open editor, and any further picks
			// are saved by the loop in dataview_CellValueChanged. With nothing picked, the editor
			// closes and Enter stays on the cell.
			bool isFound = this.m_prodFindedTable != null && this.m_prodFindedTable.Rows.Count > 0;
			if (isFound)
			{
				listIndexByRowHandle = this.dataGrid1.GetListIndexByRowHandle(e.RowHandle);
				this.InputProduct(listIndexByRowHandle, this.m_prodFindedTable.Rows[0], true);
				return;
			}
			this.dataGrid1.View.HideEditor();
			if (this.dataGrid1.IsEnterKeyPressed)
			{
				this.dataGrid1.StayCurrentCell(e);
			}
		}

		private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
		{
			// Copies a found product into master row _listindex, derives its quantities and fills
			// make price and order customer.
			DataRow dataRow = this.m_dtTableMst.Rows[_listindex];
			bool isExistingRow = _listindex != this.m_dtTableMst.Rows.Count - 1;
			this.dataGrid1.BeginDataUpdate();
			dataRow["pcode"] = _prodFindedRow["code"];
			dataRow["pcode1"] = _prodFindedRow["code1"];
			dataRow["pnorm"] = _prodFindedRow["norm"];
			dataRow["pcode2"] = _prodFindedRow["code2"];
			dataRow["pce_bcode1"] = _prodFindedRow["pce_bcode1"];
			// A saved row keeps its qty. The blank row keeps a typed non-zero qty and otherwise
			// takes the finder's qty. The total is then split into box, bowl and each parts using
			// the product's pack sizes.
			double qty = 1.0;
			if (isExistingRow)
			{
				qty = (double)dataRow["qty"];
			}
			else
			{
				if (dataRow["qty"] != DBNull.Value && GMod.ConvertDbToDouble(dataRow["qty"]) != 0.0)
				{
					qty = (double)dataRow["qty"];
				}
				else
				{
					qty = Convert.ToDouble(_prodFindedRow["qty"]);
				}
			}
			int packQty = (int)_prodFindedRow["packqty"];
			int iBowlPackQty = (int)_prodFindedRow["bowlpackqty"];
			double boxQty;
			double bowlQty;
			double eaQty;
			GMod.CalculateQtyToBox(qty, packQty, iBowlPackQty, out boxQty, out bowlQty, out eaQty);
			dataRow["qty_box"] = boxQty;
			dataRow["qty_bowl"] = bowlQty;
			dataRow["qty_ea"] = eaQty;
			dataRow["qty"] = qty;
			// When called from a validate handler, the name goes to the open editor, which becomes
			// the cell value when the edit is committed. For later products in a multi-pick, it is
			// written straight into the row.
			if (_isActiveEditor)
			{
				this.dataGrid1.View.ActiveEditor.EditValue = _prodFindedRow["name"];
			}
			else
			{
				dataRow["pname"] = _prodFindedRow["name"];
			}
			dataRow["packqty"] = _prodFindedRow["packqty"];
			dataRow["bowlpackqty"] = _prodFindedRow["bowlpackqty"];
			// Make price and order customer are filled for the row's make type;
			// GetMakePriceOrdCCode also marks the row unchanged.
			this.GetMakePriceOrdCCode(_listindex, dataRow["maketype"].ToString());
			this.dataGrid1.EndDataUpdate();
			return true;
		}

		public double GetBuyPrice(string _pcode, string _scode_o, DateTime _dealdate, double _qnt = 0.0, int _nidx = 0)
		{
			// Returns a product's buy price at the login office, or 0 when the product has no
			// price row there. With chkSetBuyPrice checked, that price is returned. Otherwise _qnt
			// is priced from the FIFO stock lots of storehouse _scode_o as of the day after
			// _dealdate, taken in midx, seq order.
			double price = 0.0;
			string sql = string.Empty;
			this.m_bigo = string.Empty;
			sql = " SELECT buyprice FROM product_d WHERE pcode = " + _pcode + " AND ocode = " + GVar.LoginUser.OfficeCode.ToString();
			DataRow dataRow = GVar.Db.GetDataRow(sql);
			if (dataRow != null)
			{
				if (this.chkSetBuyPrice.IsChecked == true)
				{
					price = (double)dataRow[0];
				}
				else
				{
					DataTable prodCalc_FiFo = BaseClasses.ModProdCalc.GetProdCalc_FiFo(_dealdate.AddDays(1.0), GVar.LoginUser.OfficeCode, _pcode, _nidx, false);
					if (prodCalc_FiFo.Rows.Count > 0)
					{
						DataRow[] lots = prodCalc_FiFo.Select(" scode = " + _scode_o + " AND qty > 0 ", " midx, seq ");
						// When the first lot alone covers the quantity, its price is returned
						// unchanged and m_bigo holds a single term.
						if (lots.Length != 0 && double.Parse(lots[0]["qty"].ToString()) >= _qnt)
						{
							price = double.Parse(lots[0]["price"].ToString());
							this.m_bigo = string.Concat(new string[]
							{
								this.m_bigo,
								" (",
								_qnt.ToString(),
								" * ",
								lots[0]["price"].ToString(),
								")"
							});
							return price;
						}
						// remaining is the quantity still to cover. Each lot adds a (quantity taken,
						// price) pair. A lot is taken whole while it fits; the lot that crosses
						// the remaining amount adds only the remainder. Example for 10 needed:
						// lots 4@100 and 5@120 are taken whole, then 1 is taken from a 3@130 lot.
						// Later lots add pairs with quantity 0, which add nothing to the total.
						double remaining = _qnt;
						List<double[]> pairs = new List<double[]>();
						foreach (DataRow lot in lots)
						{
							double lotQty = double.Parse(lot["qty"].ToString());
							if (remaining < lotQty)
							{
								if (remaining - lotQty >= 0.0)
								{
									remaining -= lotQty;
									double[] pair = new double[]
									{
										lotQty,
										double.Parse(lot["price"].ToString())
									};
									pairs.Add(pair);
								}
								else
								{
									double[] pair = new double[]
									{
										remaining,
										double.Parse(lot["price"].ToString())
									};
									pairs.Add(pair);
									remaining = 0.0;
								}
							}
							else
							{
								if (remaining - lotQty >= 0.0)
								{
									remaining -= lotQty;
									double[] pair = new double[]
									{
										lotQty,
										double.Parse(lot["price"].ToString())
									};
									pairs.Add(pair);
								}
							}
						}
						// Quantity not covered by any lot is priced at the office buy price. With
						// no lots at all, this one pair holds the whole quantity.
						if (remaining > 0.0)
						{
							double[] pair = new double[]
							{
								remaining,
								(double)dataRow[0]
							};
							pairs.Add(pair);
						}
						double weightedTotal = 0.0;
						foreach (double[] taken in pairs)
						{
							double takenQty = double.Parse(taken[0].ToString());
							double takenPrice = double.Parse(taken[1].ToString());
							this.m_bigo = string.Concat(new string[]
							{
								this.m_bigo,
								" (",
								takenQty.ToString(),
								" * ",
								takenPrice.ToString(),
								") + "
							});
							weightedTotal += takenQty * takenPrice;
						}
						// The last term's trailing " + " is cut off.
						if (this.m_bigo.Length > 0)
						{
							this.m_bigo = this.m_bigo.Substring(0, this.m_bigo.Length - 3);
						}
						// The weighted average is rounded to the price decimals: 4 * 100 + 5 * 120
						// + 1 * 130 = 1130, and 1130 / 10 gives 113. A zero total falls back to
						// the office buy price below.
						if (weightedTotal > 0.0)
						{
							price = Math.Round(weightedTotal / _qnt, GVar.ConfigDB.OptPriceDecNum);
						}
					}
					if (price == 0.0)
					{
						price = (double)dataRow[0];
					}
				}
			}
			return price;
		}

		private void GridColumnSname_Validate(object sender, GridCellValidationEventArgs e)
		{
			// Saved rows from a work order keep their storehouse. Otherwise the finder lists
			// storehouses of the row's office, and the chosen name goes to the editor and its code
			// into scode.
			int listIndexByRowHandle = this.dataGrid1.GetListIndexByRowHandle(e.RowHandle);
			bool isExistingRow = listIndexByRowHandle != this.m_dtTableMst.Rows.Count - 1;
			if (isExistingRow && (int)this.m_dtTableMst.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["makeord_midx"] != 0)
			{
				MessageBox.Show("작업지시에서 넘어온 자료는 창고를 수정할 수 없습니다.", Properties.Resources.Str01055);
				this.dataGrid1.View.HideEditor();
			}
			else
			{
				StoreHousesFindWindow.Params parms = new StoreHousesFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
				parms.Ocode = (int)this.m_dtTableMst.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["ocode"];
				DataRow dataRow = TableBase.ShowFindWindow(new StoreHousesTable.DataFind(), parms, Window.GetWindow(this));
				if (dataRow != null)
				{
					this.dataGrid1.View.ActiveEditor.EditValue = dataRow["name"];
					this.dataGrid1.SetFocusedRowCellValue("scode", dataRow["code"]);
				}
				else
				{
					this.dataGrid1.View.HideEditor();
					if (this.dataGrid1.IsEnterKeyPressed)
					{
						this.dataGrid1.StayCurrentCell(e);
					}
				}
			}
		}

		private void GridColumnOname_Validate(object sender, GridCellValidationEventArgs e)
		{
			// Same pattern for the office: work-order rows are locked. A chosen office's name goes
			// to the editor and its code into ocode, and dataview_CellValueChanged then assigns
			// that office's first storehouse.
			int listIndexByRowHandle = this.dataGrid1.GetListIndexByRowHandle(e.RowHandle);
			bool isExistingRow = listIndexByRowHandle != this.m_dtTableMst.Rows.Count - 1;
			if (isExistingRow && (int)this.m_dtTableMst.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["makeord_midx"] != 0)
			{
				MessageBox.Show("작업지시에서 넘어온 자료는 사업장을 수정할 수 없습니다.", Properties.Resources.Str01055);
				this.dataGrid1.View.HideEditor();
			}
			else
			{
				OfficesFindWindow.Params parms = new OfficesFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
				DataRow dataRow = TableBase.ShowFindWindow(new OfficesTable.DataFind(), parms, Window.GetWindow(this));
				if (dataRow != null)
				{
					this.dataGrid1.View.ActiveEditor.EditValue = dataRow["comp_name"];
					this.dataGrid1.SetFocusedRowCellValue("ocode", dataRow["code"]);
				}
				else
				{
					this.dataGrid1.View.HideEditor();
					if (this.dataGrid1.IsEnterKeyPressed)
					{
						this.dataGrid1.StayCurrentCell(e);
					}
				}
			}
		}

		private void dataGrid1_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
		{
			// Keeps the blank entry row last under any column sort. The result places it after the
			// other row, with the sign flipped for descending order. All other pairs use the
			// grid's default comparison.
			int blankRowIndex = this.m_dtTableMst.Rows.Count - 1;
			e.Handled = true;
			if (e.ListSourceRowIndex1 == blankRowIndex)
			{
				e.Result = ((e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? 1 : (-1));
			}
			else
			{
				if (e.ListSourceRowIndex2 == blankRowIndex)
				{
					e.Result = ((e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? (-1) : 1);
				}
				else
				{
					e.Handled = false;
				}
			}
		}

		private void col_dealdate_Validate(object sender, GridCellValidationEventArgs e)
		{
			// An empty date is replaced with today's date after a message.
			if (e.Value == null || e.Value.ToString() == string.Empty)
			{
				MessageBox.Show(Properties.Resources.Str04973, GMod.GetApplicationProductName());
				this.dataGrid1.View.ActiveEditor.EditValue = DateTime.Today;
				e.Handled = true;
			}
		}

		private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
		{
			// Drives Enter navigation in the master grid. When Enter lands on a column outside
			// m_gridTabStops, it skips to the next cell, or, when leaving the last tab stop, moves
			// to the next row's product cell. With the default list, Enter on qty jumps to the
			// next row's pname.
			if (base.IsInitialized)
			{
				if (!(e.NewColumn == null || e.OldColumn == null))
				{
					if (!(!Keyboard.IsKeyDown(Key.Return) && !this.dataGrid1.IsEnterKeyPressed))
					{
						if (!this.IsTabStopColumn(e.NewColumn.FieldName))
						{
							if (e.OldColumn.FieldName == this.m_gridTabStops[this.m_gridTabStops.Length - 1])
							{
								this.dataGrid1.View.FocusedRowHandle += 1;
								this.dataGrid1.CurrentColumn = ((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["pname"];
								// Focus passes to the filter box and back to the grid before the
								// editor is reopened after 100 ms, with the same one-shot timer as
								// in RefreshSheet.
								this.fbProduct.Focus();
								this.dataGrid1.View.Focus();
								DispatcherTimer timer = new DispatcherTimer
								{
									Interval = TimeSpan.FromMilliseconds(100.0)
								};
								timer.Start();
								timer.Tick += delegate(object sender2, EventArgs args)
								{
									timer.Stop();
									if (this.dataview.ActiveEditor == null)
									{
										this.dataview.ShowEditor();
									}
								};
							}
							else
							{
								this.dataview.MoveNextCell();
								this.dataview.ShowEditor();
							}
						}
					}
				}
			}
		}

		private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
		{
			// Only routed changes update m_dtRowMst. The detail grid then reloads the focused
			// record's lines without inserting BOM lines, and a null new item leaves the detail
			// grid unchanged.
			if (!(e.RoutedEvent == null))
			{
				DataRowView dataRowView = e.NewItem as DataRowView;
				if (dataRowView == null)
				{
					this.m_dtRowMst = null;
				}
				else
				{
					this.m_dtRowMst = dataRowView.Row;
					this.RefreshSheet_Det(false);
				}
			}
		}

		private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
		{
			// The click is handled later through the dispatcher, after the grid finishes its own
			// handling of it.
			base.Dispatcher.BeginInvoke(new Action(this.CellButtonClick), new object[0]);
		}

		private void CellButtonClick()
		{
			if (!(this.dataGrid1.View.ActiveEditor == null))
			{
				// The value is cleared, going through 1 first when it is already empty, and the
				// editor is closed and reopened. This commits a change, so the column's validate
				// handler opens its find window.
				if (this.dataGrid1.View.ActiveEditor.EditValue == null || this.dataGrid1.View.ActiveEditor.EditValue.ToString() == string.Empty)
				{
					this.dataGrid1.View.ActiveEditor.EditValue = 1;
				}
				this.dataGrid1.View.ActiveEditor.EditValue = string.Empty;
				this.dataGrid1.View.CloseEditor();
				this.dataGrid1.View.ShowEditor();
			}
		}

		private void chkSetBuyPrice_Click(object sender, RoutedEventArgs e)
		{
			// The checkbox state is saved with the form settings and read again in InitControls.
			this.m_cfgForm.SetValue("원가계산시 매입가적용", this.chkSetBuyPrice.IsChecked.ToString());
		}

		private void dataview_GotFocus(object sender, RoutedEventArgs e)
		{
			if (this.m_dtTableMst != null && this.m_dtTableMst.Rows.Count >= 1 && this.dataview.ActiveEditor == null)
			{
				// m_bShowEditorNo silences the BOM messages in dataview_ShowingEditor while the
				// editor is opened automatically on focus.
				this.m_bShowEditorNo = true;
				this.dataview.ShowEditor();
				this.m_bShowEditorNo = false;
			}
		}

		private void dataview_ShownEditor(object sender, EditorEventArgs e)
		{
			DataRowView rowView = (DataRowView)e.Row;
			// SelectAll is queued on the dispatcher so it runs after the editor has been shown.
			base.Dispatcher.BeginInvoke(new Action(delegate()
			{
				e.Editor.SelectAll();
			}), new object[0]);
		}

		private void dataview_ShowingEditor(object sender, ShowingEditorEventArgs e)
		{
			DataRowView dataRowView = (DataRowView)e.Row;
			// Box and bowl cells open only when the row's product has a non-zero pack size for
			// that unit. BOM type and BOM sequence open only on rows whose midx is exactly 0, so
			// saved records keep the BOM they were made with.
			if (e.Column == this.col_box_qty)
			{
				if (dataRowView["packqty"] == DBNull.Value || (int)dataRowView["packqty"] == 0)
				{
					e.Cancel = true;
				}
			}
			else
			{
				if (e.Column == this.col_bowl_qty)
				{
					if (dataRowView["bowlpackqty"] == DBNull.Value || (int)dataRowView["bowlpackqty"] == 0)
					{
						e.Cancel = true;
					}
				}
				else
				{
					if (e.Column == this.col_bomtype)
					{
						if (dataRowView["midx"] == DBNull.Value || (int)dataRowView["midx"] != 0)
						{
							e.Cancel = true;
							if (!this.m_bShowEditorNo)
							{
								FloatMsg.Show(Properties.Resources.Str08245, false, 1000);
							}
						}
					}
					else
					{
						if (e.Column == this.col_bomtype_seq)
						{
							if (dataRowView["midx"] == DBNull.Value || (int)dataRowView["midx"] != 0)
							{
								e.Cancel = true;
								if (!this.m_bShowEditorNo)
								{
									FloatMsg.Show(Properties.Resources.Str08245, false, 1000);
								}
							}
						}
					}
				}
			}
		}

		private bool IsTabStopColumn(string _fieldName)
		{
			bool result;
			// With no list loaded, every column is a stop. Box and bowl stops are dropped when the
			// focused row's product has no pack size for that unit, matching
			// dataview_ShowingEditor, so Enter doesn't stop on a locked cell.
			if (this.m_gridTabStops == null)
			{
				result = true;
			}
			else
			{
				bool isTabStop = this.m_gridTabStops.Contains(_fieldName);
				if (isTabStop)
				{
					if (_fieldName == "qty_box")
					{
						DataRowView focusedRow = (DataRowView)this.dataGrid1.GetFocusedRow();
						if (focusedRow["packqty"] == DBNull.Value || (int)focusedRow["packqty"] == 0)
						{
							isTabStop = false;
						}
					}
					else
					{
						if (_fieldName == "qty_bowl")
						{
							DataRowView focusedRow = (DataRowView)this.dataGrid1.GetFocusedRow();
							if (focusedRow["bowlpackqty"] == DBNull.Value || (int)focusedRow["bowlpackqty"] == 0)
							{
								isTabStop = false;
							}
						}
					}
				}
				result = isTabStop;
			}
			return result;
		}

		public void SetResult()
		{
			// Public entry point that reloads the master list with the current filters.
			this.RefreshSheet(false);
		}

		private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
		{
			if (!e.IsSetData)
			{
				// belnenor_type values 0, 1 and 2 map to three fixed labels; other values and
				// DBNull give empty text.
				if (e.Column == this.col_belnenor_type_name)
				{
					string typeName = string.Empty;
					if (e.GetListSourceFieldValue("belnenor_type") != DBNull.Value)
					{
						int belnenorType = Convert.ToInt32(e.GetListSourceFieldValue("belnenor_type"));
						if (belnenorType != 0)
						{
							if (belnenorType != 1)
							{
								if (belnenorType == 2)
								{
									typeName = "문틀";
								}
								else
								{
									typeName = "";
								}
							}
							else
							{
								typeName = "문짝";
							}
						}
						else
						{
							typeName = "일반";
						}
					}
					e.Value = typeName;
				}
				else
				{
					// The computed columns are filled only for saved rows (key above 0), so the
					// blank row shows none.
					if (!((int)e.GetListSourceFieldValue(this.m_dbMst.KeyField) <= 0))
					{
						if (e.Column == this.col_realmqty)
						{
							double qty = 0.0;
							double badQty = 0.0;
							double recyleQty = 0.0;
							qty = (double)e.GetListSourceFieldValue("qty");
							badQty = (double)e.GetListSourceFieldValue("badqty");
							recyleQty = (double)e.GetListSourceFieldValue("recyleqty");
							// Real quantity = qty - badqty + recyleqty, for example 10 - 2 + 1 =
							// 9.
							e.Value = qty - badQty + recyleQty;
						}
						if (e.Column == this.col_price_tot)
						{
							double qty = 0.0;
							double badQty = 0.0;
							double price = 0.0;
							qty = (double)e.GetListSourceFieldValue("qty");
							badQty = (double)e.GetListSourceFieldValue("badqty");
							price = (double)e.GetListSourceFieldValue("price");
							// price_tot = (qty - badqty) * price, for example (10 - 2) * 500 =
							// 4000.
							e.Value = (qty - badQty) * price;
						}
						if (e.Column == this.col_totprodamt)
						{
							double qty = 0.0;
							double badQty = 0.0;
							double price = 0.0;
							double unitCost = 0.0;
							qty = (double)e.GetListSourceFieldValue("qty");
							badQty = (double)e.GetListSourceFieldValue("badqty");
							price = (double)e.GetListSourceFieldValue("price");
							unitCost = (double)e.GetListSourceFieldValue("pcucost");
							// totprodamt = (qty - badqty) * (price + pcucost), for example 8 *
							// (500 + 250) = 6000.
							e.Value = (qty - badQty) * (price + unitCost);
						}
					}
				}
			}
		}

		private void dataGrid2_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
		{
			if (!e.IsSetData)
			{
				// Only saved lines (KeyField2 above 0) get a process label. make_type 0 to 3 map
				// to four fixed labels and other values to empty text. make_type comes from the
				// work-order join in RefreshSheet_Det.
				if (!((int)e.GetListSourceFieldValue(this.m_dbDet.KeyField2) <= 0))
				{
					if (e.Column == this.col2_make_type_name)
					{
						string processName = string.Empty;
						if (e.GetListSourceFieldValue("make_type") != DBNull.Value)
						{
							int makeType = Convert.ToInt32(e.GetListSourceFieldValue("make_type"));
							if (makeType != 0)
							{
								if (makeType != 1)
								{
									if (makeType != 2)
									{
										if (makeType == 3)
										{
											processName = "열처리";
										}
										else
										{
											processName = "";
										}
									}
									else
									{
										processName = "조립";
									}
								}
								else
								{
									processName = "절곡";
								}
							}
							else
							{
								processName = "절단";
							}
						}
						e.Value = processName;
					}
				}
			}
		}

		private void dataGrid2_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
		{
			if (base.IsInitialized)
			{
				// Enter in the detail grid skips columns outside the master's tab-stop list.
				if (!(!Keyboard.IsKeyDown(Key.Return) && !this.dataGrid2.IsEnterKeyPressed))
				{
					if (!this.IsTabStopColumn(e.NewColumn.FieldName))
					{
						this.tableView2.MoveNextCell();
					}
				}
			}
		}

		private void GridColumn2_Oname_Validate(object sender, GridCellValidationEventArgs e)
		{
			OfficesFindWindow.Params parms = new OfficesFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
			DataRow dataRow = TableBase.ShowFindWindow(new OfficesTable.DataFind(), parms, Window.GetWindow(this));
			// The chosen office code goes straight into the detail table row, and its name into
			// the editor.
			if (dataRow != null)
			{
				int listIndexByRowHandle = this.dataGrid2.GetListIndexByRowHandle(e.RowHandle);
				this.m_dtTableDet.Rows[listIndexByRowHandle]["ocode"] = dataRow["code"];
				this.dataGrid2.View.ActiveEditor.EditValue = dataRow["comp_name"];
			}
			else
			{
				this.dataGrid2.View.HideEditor();
				if (this.dataGrid2.IsEnterKeyPressed)
				{
					this.dataGrid2.StayCurrentCell(e);
				}
			}
		}

		private void ButtonEditSettings2_DefaultButtonClick(object sender, RoutedEventArgs e)
		{
			base.Dispatcher.BeginInvoke(new Action(this.CellButtonClick2), new object[0]);
		}

		private void CellButtonClick2()
		{
			if (!(this.dataGrid2.View.ActiveEditor == null))
			{
				if (this.dataGrid2.View.ActiveEditor.EditValue == null || this.dataGrid2.View.ActiveEditor.EditValue.ToString() == string.Empty)
				{
					this.dataGrid2.View.ActiveEditor.EditValue = 1;
				}
				this.dataGrid2.View.ActiveEditor.EditValue = string.Empty;
				this.dataGrid2.View.CloseEditor();
				this.dataGrid2.View.ShowEditor();
			}
		}

		private void GridColumn2_Pname_Validate(object sender, GridCellValidationEventArgs e)
		{
			// Product lookup for a detail line. The finder runs in sale mode without adding new
			// products, limited to the current master's office and the login user's storehouse.
			DataRowView dataRowView = (DataRowView)e.Row;
			int listIndexByRowHandle = this.dataGrid2.GetListIndexByRowHandle(e.RowHandle);
			int count = this.m_dtTableDet.Rows.Count;
			if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
			{
				ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
				parms.IsAllowProdAddNew = false;
				parms.BizMode = BizMode.SALE;
				parms.Ocode = (int)this.m_dtRowMst["ocode"];
				parms.Scode = GVar.LoginUser.StoreHouseCode;
				IFindBox find = new ProductTable.DataFind();
				this.m_prodFindedTable = TableBase.ShowMuitiFindWindow(find, parms, Window.GetWindow(this));
			}
			else
			{
				if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
				{
					ProductFindWindow.Params parms2 = new ProductFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
					parms2.IsAllowProdAddNew = false;
					parms2.BizMode = BizMode.SALE;
					parms2.Ocode = (int)this.m_dtRowMst["ocode"];
					parms2.Scode = GVar.LoginUser.StoreHouseCode;
					IFindBox find2 = new ProductTable.DataFind();
					this.m_prodFindedTable = TableBase.ShowMuitiFindWindow(find2, parms2, Window.GetWindow(this));
				}
				else
				{
					ProductInformalFindWindow.Params parms3 = new ProductInformalFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
					parms3.IsAllowProdAddNew = false;
					parms3.BizMode = BizMode.SALE;
					parms3.Ocode = (int)this.m_dtRowMst["ocode"];
					parms3.Scode = GVar.LoginUser.StoreHouseCode;
					IFindBox find3 = new ProductTable.DataFind();
					this.m_prodFindedTable = TableBase.ShowMuitiFindWindow(find3, parms3, Window.GetWindow(this));
				}
			}
			// The first pick is refused when it is the master's own product or already a line of
			// this record in the database. These checks apply to the first pick only.
			if (this.m_prodFindedTable != null && this.m_prodFindedTable.Rows.Count > 0)
			{
				if (this.m_prodFindedTable.Rows[0]["code"].ToString() == this.m_dtRowMst["pcode"].ToString())
				{
					MessageBox.Show(Properties.Resources.Str08234, Properties.Resources.Str01055);
					this.dataGrid2.View.HideEditor();
					if (this.dataGrid2.IsEnterKeyPressed)
					{
						this.dataGrid2.StayCurrentCell(e);
					}
				}
				else
				{
					if (GVar.Db.GetRowCount("makelist_d", "midx = " + this.m_dtRowMst["midx"].ToString() + " AND pcode = " + this.m_prodFindedTable.Rows[0]["code"].ToString(), true) > 0)
					{
						MessageBox.Show(Properties.Resources.Str08343, Properties.Resources.Str01055);
						this.dataGrid2.View.HideEditor();
						if (this.dataGrid2.IsEnterKeyPressed)
						{
							this.dataGrid2.StayCurrentCell(e);
						}
					}
					else
					{
						this.InputProduct_Det(listIndexByRowHandle, this.m_prodFindedTable.Rows[0], true);
					}
				}
			}
			else
			{
				this.dataGrid2.View.HideEditor();
				if (this.dataGrid2.IsEnterKeyPressed)
				{
					this.dataGrid2.StayCurrentCell(e);
				}
			}
		}

		private bool InputProduct_Det(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
		{
			// Fills detail line _listindex from a found product. The price is the product's BOM
			// cost, or its buy price when that cost is 0. A saved line keeps its quantity, and a
			// new line takes the finder's quantity.
			double price = 0.0;
			DataRow dataRow = this.m_dtTableDet.Rows[_listindex];
			double currentQty = (double)dataRow["qty"];
			bool isSavedLine = (int)dataRow[this.m_dbDet.KeyField2] > 0;
			int officeCode = (int)this.m_dtRowMst["ocode"];
			int productCode = (int)_prodFindedRow["code"];
			double qty;
			if (isSavedLine)
			{
				qty = (double)dataRow["qty"];
			}
			else
			{
				qty = Convert.ToDouble(_prodFindedRow["qty"]);
			}
			if (_isActiveEditor)
			{
				this.dataGrid2.View.ActiveEditor.EditValue = _prodFindedRow["name"];
			}
			else
			{
				dataRow["pname"] = _prodFindedRow["name"];
			}
			price = BomListTable.GetCost(_prodFindedRow["code"].ToString(), int.Parse(_prodFindedRow["ptype"].ToString()), 1, 0);
			if (price == 0.0)
			{
				price = (double)_prodFindedRow["buyprice"];
			}
			dataRow["price"] = price;
			dataRow["pnorm"] = _prodFindedRow["norm"];
			dataRow["unit"] = _prodFindedRow["unit"];
			dataRow["pcode"] = _prodFindedRow["code"];
			if (!isSavedLine)
			{
				dataRow["qty"] = qty;
			}
			return true;
		}

		private void GridColumn2_Sname_Validate(object sender, GridCellValidationEventArgs e)
		{
			StoreHousesFindWindow.Params parms = new StoreHousesFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
			DataRow dataRow = TableBase.ShowFindWindow(new StoreHousesTable.DataFind(), parms, Window.GetWindow(this));
			if (dataRow != null)
			{
				int listIndexByRowHandle = this.dataGrid2.GetListIndexByRowHandle(e.RowHandle);
				this.m_dtTableDet.Rows[listIndexByRowHandle]["scode"] = dataRow["code"];
				this.dataGrid2.View.ActiveEditor.EditValue = dataRow["name"];
				this.dataGrid2.SetFocusedRowCellValue("scode", dataRow["code"]);
			}
			else
			{
				this.dataGrid2.View.HideEditor();
				if (this.dataGrid2.IsEnterKeyPressed)
				{
					this.dataGrid2.StayCurrentCell(e);
				}
			}
		}

		private void tableView2_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (!(e.Key != Key.Return))
			{
				if (!(this.dataGrid2.View.ActiveEditor == null))
				{
					string[] lookupColumns = new string[]
					{
						"pname",
						"oname",
						"sname"
					};
					if (!(!lookupColumns.Contains(this.dataGrid2.CurrentColumn.FieldName)))
					{
						string focusedValue = string.Empty;
						string editorValue = string.Empty;
						if (this.dataGrid2.GetFocusedValue() != null)
						{
							focusedValue = this.dataGrid2.GetFocusedValue().ToString();
						}
						if (this.dataGrid2.View.ActiveEditor != null && this.dataGrid2.View.ActiveEditor.EditValue != null)
						{
							editorValue = this.dataGrid2.View.ActiveEditor.EditValue.ToString();
						}
						// Same empty-value toggle as in dataview_PreviewKeyDown, applied here only
						// while an editor is open.
						if (focusedValue == string.Empty && editorValue == string.Empty)
						{
							this.dataGrid2.View.ActiveEditor.EditValue = 1;
							this.dataGrid2.View.ActiveEditor.EditValue = string.Empty;
						}
					}
				}
			}
		}

		private void tableView2_CellValueChanged(object sender, CellValueChangedEventArgs e)
		{
			// Runs after each detail cell edit. It checks quantities, keeps total equal to qty *
			// price, then inserts new lines or saves existing ones.
			object value = e.Value;
			if (value == e.OldValue)
			{
				return;
			}
			DataRowView dataRowView = (DataRowView)this.dataGrid2.GetRow(e.RowHandle);
			int listIndexByRowHandle = this.dataGrid2.GetListIndexByRowHandle(e.RowHandle);
			DataRow dataRow = this.m_dtTableDet.Rows[listIndexByRowHandle];
			if (e.Column.FieldName == "qty" || e.Column.FieldName == "badqty" || e.Column.FieldName == "recyleqty" || e.Column.FieldName == "price")
			{
				if (value.ToString() != string.Empty)
				{
					// The detail rules mirror the master: recyleqty ≤ badqty ≤ qty. Errors restore
					// the old value and move focus in the master grid.
					if (e.Column.FieldName == "badqty")
					{
						if ((double)dataRowView.Row["qty"] < double.Parse(value.ToString()))
						{
							MessageBox.Show(Properties.Resources.Str08344, Properties.Resources.Str01055);
							dataRowView.Row[e.Column.FieldName] = e.OldValue;
							this.dataGrid1.CurrentColumn = this.dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(this.IsTabStopColumn));
							this.dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);
							return;
						}
						if (double.Parse(value.ToString()) < (double)dataRowView.Row["recyleqty"])
						{
							MessageBox.Show(Properties.Resources.Str08345, Properties.Resources.Str01055);
							dataRowView.Row[e.Column.FieldName] = e.OldValue;
							this.dataGrid1.CurrentColumn = this.dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(this.IsTabStopColumn));
							this.dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);
							return;
						}
					}
					else
					{
						if (e.Column.FieldName == "recyleqty")
						{
							if ((double)dataRowView.Row["badqty"] < double.Parse(value.ToString()))
							{
								MessageBox.Show(Properties.Resources.Str08345, Properties.Resources.Str01055);
								dataRowView.Row[e.Column.FieldName] = e.OldValue;
								this.dataGrid1.CurrentColumn = this.dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(this.IsTabStopColumn));
								this.dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);
								return;
							}
						}
						else
						{
							if (e.Column.FieldName == "qty")
							{
								if (double.Parse(value.ToString()) < (double)dataRowView.Row["badqty"])
								{
									MessageBox.Show(Properties.Resources.Str08344, Properties.Resources.Str01055);
									dataRowView.Row[e.Column.FieldName] = e.OldValue;
									this.dataGrid1.CurrentColumn = this.dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(this.IsTabStopColumn));
									this.dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);
									return;
								}
								// total is qty * price, for example 4 * 1500 = 6000, refreshed
								// after a qty or price change.
								dataRow["total"] = GMod.ConvertToDouble(dataRow["qty"]) * GMod.ConvertToDouble(dataRow["price"]);
							}
							else
							{
								if (e.Column.FieldName == "price")
								{
									dataRow["total"] = GMod.ConvertToDouble(dataRow["qty"]) * GMod.ConvertToDouble(dataRow["price"]);
								}
							}
						}
					}
				}
			}
			// An Added row is the blank line. Only a product choice inserts it; other edits are
			// put back to the old value.
			if (dataRow.RowState == DataRowState.Added)
			{
				if (!GVar.Auth.CheckAuth(this.m_cfgForm.GetID(), AuthorityType.INPUT, false, true, true))
				{
					dataRow.RejectChanges();
					this.AddNewRow_Det(-1, null);
				}
				else
				{
					if (e.Column.FieldName != "pname")
					{
						dataRow[e.Column.FieldName] = e.OldValue;
					}
					else
					{
						int insertedCount = 0;
						int productIndex = 0;
						DataRow nRow = dataRow;
						// Inserts lines while InsertRow succeeds, one per picked product, and
						// reloads the master price after each. A blank line is appended when the
						// edited line was the last one, or inserted after it when more picks
						// remain. The next product is then written into the table's last row.
						while (this.m_dbDet.InsertRow(nRow, this.m_dtRowMst, true, false))
						{
							this.MstPriceRenew();
							insertedCount++;
							if (listIndexByRowHandle == this.m_dtTableDet.Rows.Count - 1)
							{
								this.AddNewRow_Det(-1, null);
							}
							else
							{
								if (productIndex < this.m_prodFindedTable.Rows.Count - 1)
								{
									this.AddNewRow_Det(listIndexByRowHandle + 1, null);
								}
							}
							productIndex++;
							if (productIndex >= this.m_prodFindedTable.Rows.Count)
							{
								break;
							}
							listIndexByRowHandle = this.m_dtTableDet.Rows.Count - 1;
							nRow = this.m_dtTableDet.Rows[listIndexByRowHandle];
							this.InputProduct_Det(listIndexByRowHandle, this.m_prodFindedTable.Rows[productIndex], false);
						}
					}
				}
			}
			else
			{
				// Saved lines need edit permission; without it the row goes back to its original
				// values.
				if (!GVar.Auth.CheckAuth(this.m_cfgForm.GetID(), AuthorityType.EDIT, false, true, true))
				{
					dataRow.RejectChanges();
				}
				else
				{
					// An office change assigns that office's first storehouse to the line.
					if (e.Column.FieldName == "oname")
					{
						int storeCode = 0;
						string storeName = string.Empty;
						string fieldName = "sname";
						string fieldName2 = "scode";
						storeCode = StoreHousesTable.GetFirstData(GVar.Db, int.Parse(this.dataGrid2.GetCellValue(e.RowHandle, "ocode").ToString()), out storeName, false);
						this.m_dtTableDet.Rows[this.dataGrid2.GetListIndexByRowHandle(e.RowHandle)][fieldName2] = storeCode;
						this.m_dtTableDet.Rows[this.dataGrid2.GetListIndexByRowHandle(e.RowHandle)][fieldName] = storeName;
					}
					// m_dOldQty_2 records the quantity before the edit when the qty column
					// changed, and otherwise the line's current quantity.
					this.m_dOldQty_2 = 0.0;
					if (e.Column.Name == "qty")
					{
						this.m_dOldQty_2 = double.Parse(e.OldValue.ToString());
					}
					else
					{
						this.m_dOldQty_2 = (double)dataRow["qty"];
					}
					if (dataRow.RowState == DataRowState.Unchanged && dataRow.HasVersion(DataRowVersion.Proposed))
					{
						dataRow.EndEdit();
					}
					// A failed save restores the line's original values.
					if (!this.UpdateDetail_Det(dataRow, e.Column.FieldName, listIndexByRowHandle))
					{
						dataRow.RejectChanges();
					}
				}
			}
		}

		/// <summary>
		/// Saves one detail line and then reloads the master price from the database. Lines created
		/// from a work order (makeord_wseq &gt; 0 with the belnenor add-on) are saved with
		/// m_bStockChange off, so the stock is not moved again.
		/// </summary>
		private bool UpdateDetail_Det(DataRow _dtRow, string _fieldName, int _listindex)
		{
			_dtRow["data_updater"] = GVar.LoginUser.UserCode;
			if (GVar.ConfigDB.AddonBelnenor && GMod.ConvertToInt(_dtRow["makeord_wseq"]) > 0)
			{
				this.m_dbDet.m_bStockChange = false;
			}
			bool result;
			if (!this.m_dbDet.UpdateRow(_dtRow, this.m_dtRowMst, false, DataInputPath.NONE))
			{
				result = false;
			}
			else
			{
				this.MstPriceRenew();
				result = true;
			}
			return result;
		}

		private bool RefreshSheet_Det(bool _bAddBomDataYn = true)
		{
			// Reloads m_dtTableDet with the lines of m_dtRowMst. With no master row, or a midx of
			// 0 (the blank row), the table is left cleared and the method returns false.
			if (this.m_dtTableDet != null)
			{
				this.m_dtTableDet.Clear();
			}
			bool result;
			if (this.m_dtRowMst == null)
			{
				result = false;
			}
			else
			{
				if (GMod.ConvertToInt(this.m_dtRowMst["midx"].ToString()) == 0)
				{
					result = false;
				}
				else
				{
					StringBuilder stringBuilder = new StringBuilder();
					stringBuilder.Clear();
					stringBuilder.Append("SELECT a.*");
					stringBuilder.Append(" , p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty");
					stringBuilder.Append(" , p.unit, s.name AS sname, p.name as pname, p.norm as pnorm, o.comp_name AS oname");
					stringBuilder.Append(" , a.qty * a.price AS total");
					stringBuilder.Append(" , w.make_type");
					stringBuilder.Append(" FROM makelist_d AS a");
					stringBuilder.Append(" INNER JOIN product_m AS p ON a.pcode = p.code");
					stringBuilder.Append(" INNER JOIN storehouses AS s ON a.scode = s.code");
					stringBuilder.Append(" INNER JOIN offices AS o ON a.ocode = o.code");
					stringBuilder.Append(" INNER JOIN makelist_m AS m ON a.midx=m.midx");
					// The optional join adds make_type from the work-order breakdown, matched on
					// the record's work-order keys and the line seq. Lines without a match get
					// NULL.
					stringBuilder.Append(" LEFT JOIN makeord_belnenor_w AS w ON m.makeord_midx=w.midx AND m.makeord_seq=w.seq AND a.seq=w.wseq");
					stringBuilder.AppendFormat(" WHERE a.midx = {0}", GMod.ConvertToInt(this.m_dtRowMst["midx"].ToString()));
					stringBuilder.Append(" ORDER BY w.make_type, a.pcode");
					string commandText = stringBuilder.ToString();
					if (this.m_dtTableDet != null)
					{
						this.m_dtTableDet.Dispose();
					}
					this.m_dtTableDet = GVar.Db.GetDataTable(commandText, true, false);
					if (this.m_dtTableDet == null)
					{
						result = false;
					}
					else
					{
						// seq is the key of a line within its record.
						GVar.Db.CreateTablePrimaryKey(this.m_dtTableDet, new string[]
						{
							"seq"
						});
						this.dataGrid2.ItemsSource = this.m_dtTableDet;
						// With _bAddBomDataYn set and no lines found, the BOM is inserted into the
						// database. The grid still shows the empty table from this query.
						if (this.m_dtTableDet.Rows.Count == 0)
						{
							if (_bAddBomDataYn)
							{
								this.InsertMakeDetail(true);
							}
						}
						if (this.m_dtRowMst["midx"].ToString() != "0")
						{
							// A blank line is appended and focused on its product cell for the
							// next entry.
							this.AddNewRow_Det(-1, null);
							this.tableView2.MoveLastRow();
							this.dataGrid2.CurrentColumn = ((ColumnCollectionBase<GridColumn>)this.dataGrid2.Columns)["pname"];
							this.dataGrid2.SelectItem(this.dataGrid2.View.FocusedRowHandle);
						}
						result = true;
					}
				}
			}
			return result;
		}

		private DataRow AddNewRow_Det(int _insertPos = -1, DataRow _nRow = null)
		{
			// Builds a new detail line for the given master row, or for the focused master row
			// when none is given. It returns null when no master row is focused. Office,
			// storehouse and midx come from the master; quantity starts at 0 and unitqty at 1.
			DataRow mstRow = null;
			if (_nRow == null)
			{
				int focusedRowHandle = this.dataGrid1.View.FocusedRowHandle;
				if (focusedRowHandle < 0)
				{
					return null;
				}
				mstRow = (this.dataGrid1.GetRow(focusedRowHandle) as DataRowView).Row;
			}
			else
			{
				mstRow = _nRow;
			}
			int officeCode = GMod.ConvertToInt(mstRow["ocode"].ToString());
			string officeName = this.GetOfficeName(officeCode);
			// _insertPos is passed through to GetNewRow. btnRowInserdt_Det_Click passes a list
			// index to insert inside the list, and the other callers pass -1 or the row after the
			// edited one.
			DataRow newRow = this.m_dbDet.GetNewRow(this.m_dtTableDet, _insertPos);
			newRow["midx"] = GMod.ConvertToInt(mstRow["midx"].ToString());
			newRow["unit"] = DBNull.Value;
			newRow["packqty"] = DBNull.Value;
			newRow["bowlpackqty"] = DBNull.Value;
			newRow["qty"] = 0;
			newRow["unitqty"] = 1;
			newRow["ocode"] = officeCode;
			newRow["oname"] = officeName;
			newRow["scode"] = mstRow["scode"];
			newRow["sname"] = mstRow["sname"];
			newRow["data_creator"] = GVar.LoginUser.UserCode;
			newRow["data_updater"] = GVar.LoginUser.UserCode;
			if (this.m_dtTableDet.Rows.Count <= 1)
			{
				newRow["ocode"] = officeCode;
				newRow["oname"] = officeName;
				newRow["scode"] = mstRow["scode"];
				newRow["sname"] = mstRow["sname"];
			}
			return newRow;
		}

		private string GetOfficeName(int _iOcode)
		{
			string sql = string.Empty;
			sql = "SELECT a.comp_name FROM offices AS a WHERE a.code = " + _iOcode.ToString();
			return GVar.Db.ExecuteScalar(sql, false);
		}

		private void btnRowInserdt_Det_Click(object sender, RoutedEventArgs e)
		{
			if (!(this.m_dtTableDet == null))
			{
				if (!(this.m_dtTableDet.Rows.Count == 0))
				{
					// GetListIndexValidInsertRow gives the index for a new line at the focused
					// position. A negative result adds no line.
					int listIndexValidInsertRow = this.m_dbDet.GetListIndexValidInsertRow(this.m_dtTableDet, this.dataGrid2, this.tableView2.FocusedRowHandle);
					if (listIndexValidInsertRow >= 0)
					{
						this.AddNewRow_Det(listIndexValidInsertRow, null);
						this.tableView2.FocusedRowHandle = this.dataGrid2.GetRowHandleByListIndex(listIndexValidInsertRow);
						if (this.tableView2.ActiveEditor == null)
						{
							this.tableView2.ShowEditor();
						}
					}
				}
			}
		}

		private void btnDel_Det_Click(object sender, RoutedEventArgs e)
		{
			if (!(!GVar.Auth.CheckAuth(this.m_cfgForm.GetID(), AuthorityType.DEL, false, true, true)))
			{
				if (!(this.m_dtTableDet == null))
				{
					if (!(this.m_dtTableDet.Rows.Count == 0))
					{
						// After a deletion, the master price is read back from the database.
						if (this.DeleteDetail_Det(false) > 0)
						{
							this.MstPriceRenew();
							FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
						}
					}
				}
			}
		}

		private int DeleteDetail_Det(bool _isAllDelete)
		{
			int result;
			// With one line or none, which can only be the blank line, nothing is deleted.
			if (this.m_dtTableDet.Rows.Count <= 1)
			{
				result = 0;
			}
			else
			{
				bool selectedHere = false;
				// With nothing selected, the focused line is selected, and it is unselected again
				// if the user cancels.
				if (!_isAllDelete)
				{
					if (this.dataGrid2.SelectedItems.Count == 0)
					{
						this.dataGrid2.SelectItem(this.tableView2.FocusedRowHandle);
						selectedHere = true;
					}
				}
				else
				{
					this.dataGrid2.SelectAll();
					selectedHere = true;
				}
				int blankRowHandle = this.dataGrid2.GetRowHandleByListIndex(this.m_dtTableDet.Rows.Count - 1);
				// A single selection of the blank line is refused. A single unsaved line (negative
				// key) is only removed from the table and counts as 0 deletions.
				if (this.dataGrid2.SelectedItems.Count == 1)
				{
					if (this.dataGrid2.GetSelectedRowHandles()[0] == blankRowHandle)
					{
						MsgBox.ShowInformation(Properties.Resources.MSG_DEL_LAST_ROW, "");
						if (selectedHere)
						{
							this.dataGrid2.UnselectAll();
						}
						result = 0;
						return result;
					}
					int lineKey = (int)((DataRowView)this.dataGrid2.SelectedItems[0])[this.m_dbDet.KeyField2];
					if (lineKey < 0)
					{
						GVar.Db.DataRowDelete(this.m_dtTableDet, lineKey);
						result = 0;
						return result;
					}
				}
				// The blank line is removed from the selection before the confirmation shows the
				// count.
				this.dataGrid2.UnselectItem(blankRowHandle);
				string caption;
				string message;
				if (!_isAllDelete)
				{
					caption = Properties.Resources.Str02600;
					message = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, this.dataGrid2.SelectedItems.Count);
				}
				else
				{
					caption = Properties.Resources.Str00003;
					message = string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);
				}
				if (MsgBox.ShowYesNo(message, caption, false) == MessageBoxResult.No)
				{
					if (selectedHere)
					{
						this.dataGrid2.UnselectAll();
					}
					result = 0;
				}
				else
				{
					// Keys are copied first because each DataRowDelete removes a row from the
					// grid's source while the loop runs.
					string[] masterKeys = new string[this.dataGrid2.SelectedItems.Count];
					string[] lineKeys = new string[this.dataGrid2.SelectedItems.Count];
					int[] workSeqs = new int[this.dataGrid2.SelectedItems.Count];
					int selIndex = 0;
					foreach (object item in this.dataGrid2.SelectedItems)
					{
						DataRowView dataRowView = (DataRowView)item;
						masterKeys[selIndex] = dataRowView[this.m_dbDet.KeyField].ToString();
						lineKeys[selIndex] = dataRowView[this.m_dbDet.KeyField2].ToString();
						workSeqs[selIndex] = GMod.ConvertToInt(dataRowView["makeord_wseq"]);
						selIndex++;
					}
					int deletedCount = 0;
					for (int i = 0; i < masterKeys.Length; i++)
					{
						// m_bStockChange is a field of the shared m_dbDet and keeps its last
						// value. Lines from a work order (makeord_wseq above 0) are deleted
						// without a stock change, and other lines with one. UpdateDetail_Det also
						// sets it to false but never sets it back to true.
						if (workSeqs[i] > 0)
						{
							this.m_dbDet.m_bStockChange = false;
						}
						else
						{
							this.m_dbDet.m_bStockChange = true;
						}
						// The first failed delete ends the loop and returns the count so far.
						if (!this.m_dbDet.DeleteRow(masterKeys[i], lineKeys[i], false))
						{
							result = deletedCount;
							return result;
						}
						deletedCount++;
						GVar.Db.DataRowDelete(this.m_dtTableDet, lineKeys[i]);
					}
					result = deletedCount;
				}
			}
			return result;
		}

		private void InsertMakeDetail(bool bWaitView = true)
		{
			// Expands the BOM of m_dtRowMst's product into detail lines and stock changes, using
			// one multi-row line insert, one stock update and one stock insert.
			string sql = string.Empty;
			string pcode = string.Empty;
			int bomType = 0;
			int bomSeq = 0;
			double makeQty = 0.0;
			int midx = -1;
			WaitDialog waitDialog = null;
			if (this.m_dtRowMst != null)
			{
				pcode = this.m_dtRowMst["pcode"].ToString();
				makeQty = double.Parse(this.m_dtRowMst["qty"].ToString());
				midx = int.Parse(this.m_dtRowMst["midx"].ToString());
				bomType = int.Parse(this.m_dtRowMst["bomtype"].ToString());
				bomSeq = int.Parse(this.m_dtRowMst["bomtype_seq"].ToString());
			}
			else
			{
				return;
			}
			sql = "SELECT";
			sql += " a.pscode AS pcode, a.qty,";
			sql += " p.code1 AS pcode1,";
			sql += " p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty,";
			sql += " p.unit, p.name AS pname, p.norm AS pnorm, '' as remarks, p.ptype";
			sql += " , p.set_yn ";
			// With stock sharing, the query groups by component and keeps the largest matching
			// stock pcode, so several stock rows still give a single line.
			if (GVar.ConfigDB.OptUseStockShare)
			{
				sql += " , ifnull(max(s.pcode), 0) AS stock_pcode ";
			}
			else
			{
				sql += " , ifnull(s.pcode, 0) AS stock_pcode ";
			}
			// Components whose product_type has halfprod_yn 1 are priced from subquery z; others
			// are priced from their own office buy price.
			sql += " , case when ifnull(t.halfprod_yn, 0) = 1 then ifnull(z.buyprice, 0) else ifnull(d.buyprice, 0) end as buyprice";
			sql += " FROM bomlist AS a";
			sql += " INNER JOIN product_m AS p ON a.pscode = p.code";
			sql = sql + " INNER JOIN product_d AS d ON p.code = d.pcode AND d.ocode = " + int.Parse(this.m_dtRowMst["ocode"].ToString()).ToString();
			sql += string.Format(" LEFT JOIN stock_current AS s ON a.pscode = s.pcode AND s.ocode = {0} AND s.scode = {1} ", this.m_dtRowMst["ocode"], this.m_dtRowMst["scode"]);
			// Subquery z sums buy price * BOM quantity over each half product's own lowest bomtype
			// and, within it, its lowest seq. A half product made of 2 of A at 100 and 1 of B at
			// 50 gets 250.
			sql += " LEFT JOIN(SELECT b.pcode, sum(d.buyprice * b.qty) AS buyprice";
			sql += " FROM bomlist AS a";
			sql += " INNER JOIN bomlist AS b ON a.pscode = b.pcode";
			sql += " INNER JOIN product_m AS m ON b.pscode = m.code";
			sql += " INNER JOIN product_d AS d ON b.pscode = d.pcode";
			sql = sql + " WHERE a.pcode =" + pcode;
			sql = sql + " AND d.ocode =" + int.Parse(this.m_dtRowMst["ocode"].ToString()).ToString();
			sql = sql + " AND a.bomtype = " + bomType.ToString() + " AND a.seq = " + bomSeq.ToString();
			sql += " AND b.bomtype = (SELECT MIN(x.bomtype) FROM bomlist AS x WHERE x.pcode = b.pcode)";
			sql += " AND b.seq = (SELECT MIN(y.seq) FROM bomlist AS y WHERE y.pcode = b.pcode AND y.bomtype = b.bomtype)";
			sql += " GROUP BY a.pcode, b.pcode";
			sql += " ) AS z ON a.pscode = z.pcode";
			sql += " INNER JOIN product_type AS t ON p.prod_type = t.code ";
			sql += " WHERE";
			sql = sql + " a.bomtype = " + bomType.ToString();
			sql = sql + " AND a.seq = " + bomSeq.ToString();
			sql = sql + " AND a.pcode = " + pcode;
			sql += " AND p.hidden = 0";
			if (GVar.ConfigDB.OptUseStockShare)
			{
				sql += " GROUP BY a.pscode, a.qty, p.code1, p.code2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty, p.unit, p.name, p.norm, d.buyprice, p.ptype , p.set_yn ";
			}
			sql += " ORDER BY a.pscode ASC";
			DataTable components = GVar.Db.GetDataTable(sql, true, false);
			// No result or no BOM rows means no lines are inserted.
			if (!(components == null))
			{
				if (!(components.Rows.Count == 0))
				{
					if (bWaitView)
					{
						waitDialog = new WaitDialog(base.Owner, Properties.Resources.Str08346);
					}
					string componentCodes = string.Empty;
					string[] fragments = new string[]
					{
						"",
						"",
						""
					};
					string[] joined = new string[]
					{
						"",
						"",
						""
					};
					// Each component returns three SQL fragments: a VALUES tuple, a CASE branch
					// for an existing stock row, and a VALUES tuple for a new stock row. They are
					// joined per kind. componentCodes collects the component codes for the WHERE clause and
					// for the history entries.
					for (int i = 0; i < components.Rows.Count; i++)
					{
						DataRow component = components.Rows[i];
						fragments = this.InsertMakeDetail_Det(midx, makeQty, component, i);
						joined[0] += fragments[0];
						joined[1] += fragments[1];
						joined[2] += fragments[2];
						componentCodes = componentCodes + component["pcode"].ToString() + ",";
					}
					StringBuilder stringBuilder = new StringBuilder();
					stringBuilder.Append("INSERT INTO ").Append("makelist_d").Append("(midx, seq, pcode, ocode, scode, unitqty, qty, badqty, recyleqty, price, data_created, data_creator, data_updater) VALUES ");
					stringBuilder.Append(joined[0]);
					// Length -= 1 drops the comma that ends each tuple.
					stringBuilder.Length -= 1;
					// When the line insert affects no rows, no stock statement runs.
					if (GVar.Db.ExecuteNonQuerySilent(stringBuilder.ToString()) <= 0)
					{
						if (waitDialog != null) waitDialog.Close();
						return;
					}
					if (joined[1].Length > 0)
					{
						StringBuilder stringBuilder2 = new StringBuilder();
						// Components with a stock row at the master's office and storehouse each
						// add a CASE branch. The WHERE clause limits the update to this BOM's
						// component codes, and ELSE leaves any other matched row unchanged.
						stringBuilder2.Append(string.Format("UPDATE {0} SET qty = CASE", "stock_current"));
						stringBuilder2.Append(joined[1]);
						stringBuilder2.Append(" ELSE qty END");
						stringBuilder2.Append(" WHERE pcode IN (" + componentCodes.TrimEnd(new char[]
						{
							','
						}) + ")");
						GVar.Db.ExecuteNonQuerySilent(stringBuilder2.ToString());
					}
					if (joined[2].Length > 0)
					{
						StringBuilder stringBuilder3 = new StringBuilder();
						// Components without a stock row get new stock rows.
						stringBuilder3.Append("INSERT INTO ").Append("stock_current").Append("(pcode, ocode, scode, qty) VALUES ");
						stringBuilder3.Append(joined[2]);
						stringBuilder3.Length -= 1;
						GVar.Db.ExecuteNonQuerySilent(stringBuilder3.ToString());
					}
					// The master price is read back once the lines are in place.
					this.MstPriceRenew();
					if (componentCodes != string.Empty)
					{
						string[] codes = componentCodes.Split(new char[]
						{
							','
						});
						for (int j = 0; j < codes.Length; j++)
						{
							// componentCodes ends with a comma, so the split leaves an empty last entry.
							// The > 0 check skips it.
							if (GMod.ConvertToInt(codes[j]) > 0)
							{
								// One RepairListTable entry is written per component, with the
								// fixed argument 4 and the record's date.
								RepairListTable.InsertList(GVar.Db, 4, GMod.ConvertToInt(codes[j]), ((DateTime)this.m_dtRowMst["dealdate"]).ToString("yyyy-MM-dd"), false);
							}
						}
					}
					if (waitDialog != null)
					{
						waitDialog.Close();
					}
				}
			}
		}

		private string[] InsertMakeDetail_Det(int _iMidx, double _qty, DataRow _nRow, int _i)
		{
			// Builds the SQL fragments for one BOM component. Quantity is the master quantity
			// times the BOM quantity, for example 10 * 2.5 = 25. Price is GetCost_NEW from
			// m_dtTableBom, or the component's buy price when that is 0. A component failing
			// IsValidInput returns three empty fragments, but InsertMakeDetail still adds its code
			// to componentCodes.
			string[] fragments = new string[]
			{
				"",
				"",
				""
			};
			double qty = _qty * double.Parse(_nRow["qty"].ToString());
			double price = BomListTable.GetCost_NEW(this.m_dtTableBom, _nRow["pcode"].ToString(), int.Parse(_nRow["ptype"].ToString()), 1, 0);
			if (price == 0.0)
			{
				price = (double)_nRow["buyprice"];
			}
			MakeListDetTable makeListDetTable = new MakeListDetTable(GVar.Db, BomMode.JEONG);
			DataTable emptyDataTable = makeListDetTable.GetEmptyDataTable();
			DataRow newRow = makeListDetTable.GetNewRow(emptyDataTable);
			newRow["midx"] = _iMidx;
			newRow["pcode"] = _nRow["pcode"];
			newRow["ocode"] = this.m_dtRowMst["ocode"];
			newRow["scode"] = this.m_dtRowMst["scode"];
			newRow["unitqty"] = _nRow["qty"];
			newRow["qty"] = qty;
			newRow["price"] = price;
			newRow["data_creator"] = GVar.LoginUser.UserCode;
			newRow["data_updater"] = GVar.LoginUser.UserCode;
			string[] result;
			if (!makeListDetTable.IsValidInput(SaveMode.ADDNEW, newRow))
			{
				result = fragments;
			}
			else
			{
				bool isMidInsertedRow = makeListDetTable._IsMidInsertedRow(newRow);
				int seq = 1 + _i;
				if (seq <= 0)
				{
					result = fragments;
				}
				else
				{
					if (isMidInsertedRow)
					{
						makeListDetTable._InsertMidRow(seq, newRow);
					}
					StringBuilder stringBuilder = new StringBuilder();
					stringBuilder.Append("(").Append(newRow["midx"]).Append(", ").Append(seq).Append(", ").Append(newRow["pcode"]).Append(", ").Append(newRow["ocode"]).Append(", ").Append(newRow["scode"]).Append(", ").Append(newRow["unitqty"]).Append(", ").Append(newRow["qty"]).Append(", ").Append(newRow["badqty"]).Append(", ").Append(newRow["recyleqty"]).Append(", ").Append(newRow["price"]).Append(", ").Append("NOW(), ").Append(newRow["data_creator"]).Append(", ").Append(newRow["data_updater"]).Append("),");
					fragments[0] = stringBuilder.ToString();
					// stock_pcode above 0 means a stock row exists, and the component goes into
					// the CASE update; otherwise it goes into the new stock rows.
					if (GMod.ConvertToInt(_nRow["stock_pcode"]) > 0)
					{
						fragments[1] = makeListDetTable._Stock_Update(newRow, true, GMod.ConvertToInt(_nRow["set_yn"]) == 1, "price", true);
					}
					else
					{
						fragments[2] = makeListDetTable._Stock_Update(newRow, false, GMod.ConvertToInt(_nRow["set_yn"]) == 1, "price", true);
					}
					result = fragments;
				}
			}
			return result;
		}

		private void ChangeRawQty(double _dQty, double _dBadqty, double _dRecyleqty)
		{
			// Rescales the saved lines in m_dtTableDet by their unitqty and saves each: master qty
			// 10 with unitqty 2.5 gives 25, and badqty 1 gives 2.5. Added rows such as the blank
			// line are skipped, and the first failed save stops the loop with a message.
			if (!(this.m_dtTableDet == null))
			{
				if (!(this.m_dtTableDet.Rows.Count == 0))
				{
					WaitDialog waitDialog = new WaitDialog(base.Owner, Properties.Resources.Str08347);
					for (int i = 0; i < this.m_dtTableDet.Rows.Count; i++)
					{
						DataRow dataRow = this.m_dtTableDet.Rows[i];
						if (!(dataRow.RowState == DataRowState.Added))
						{
							dataRow["qty"] = _dQty * (double)dataRow["unitqty"];
							dataRow["badqty"] = _dBadqty * (double)dataRow["unitqty"];
							dataRow["recyleqty"] = _dRecyleqty * (double)dataRow["unitqty"];
							if (!this.UpdateDetail_Det(dataRow, "qty", i))
							{
								MessageBox.Show(Properties.Resources.Str08242, Properties.Resources.Str01055);
								break;
							}
						}
					}
					waitDialog.Close();
				}
			}
		}

		private bool MakeBill_Mast(DataRow _nRow)
		{
			// Creates a buy slip for a record's outside processing. It reads the record with its
			// order customer's VAT type, creates the slip header and one line, then links the
			// record to the slip. The inner join needs ord_ccode, and a failed line deletes the
			// new header.
			string sql = string.Empty;
			DataTable makeTable = null;
			sql = "SELECT";
			sql += " a.dealdate, a.ocode, a.scode,";
			sql += " a.ord_ccode, a.pcode, a.qty_box, a.qty_bowl, a.qty_ea, a.qty,";
			sql += " a.price, a.pcucost, a.pccost,";
			sql += " m.name AS pname, m.norm AS pnorm, m.tax_yn, c.vattype, c.buy_price_no AS price_no";
			sql += " FROM makelist_m AS a";
			sql += " INNER JOIN product_m AS m ON a.pcode = m.code";
			sql += " INNER JOIN customers AS c ON a.ord_ccode = c.code";
			sql += " WHERE";
			sql = sql + " a.midx = " + _nRow["midx"].ToString();
			makeTable = GVar.Db.GetDataTable(sql, true, false);
			bool result;
			if (makeTable == null)
			{
				result = false;
			}
			else
			{
				if (makeTable.Rows.Count == 0)
				{
					result = false;
				}
				else
				{
					int slipMidx = -1;
					SaleMstTable saleMstTable = new SaleMstTable(GVar.Db, BizMode.BUY);
					SaleDetTable saleDetTable = new SaleDetTable(GVar.Db, BizMode.BUY);
					DataTable emptyDataTable = GVar.Db.GetEmptyDataTable(saleMstTable.TableName);
					DataRow nRow = saleMstTable.GetNewRow(emptyDataTable);
					slipMidx = this.MakeBill_Det_Mst(saleMstTable, nRow, makeTable.Rows[0]);
					if (slipMidx == -1)
					{
						result = false;
					}
					else
					{
						int saleSeq = 1;
						if (!this.MakeBill_Det_Dst(saleSeq, slipMidx, nRow, saleDetTable, makeTable.Rows[0]))
						{
							saleMstTable.DeleteRow(slipMidx.ToString(), true);
							result = false;
						}
						else
						{
							// The buy keys are written back with line seq 1, and the row's status
							// column is set to the processed label.
							this.UpdateMakeBuyKey(_nRow, slipMidx, saleSeq);
							_nRow["buyyn"] = "처리";
							_nRow.AcceptChanges();
							result = true;
						}
					}
				}
			}
			return result;
		}

		private int MakeBill_Det_Mst(SaleMstTable _dbMst, DataRow _ToRow, DataRow _FromRow)
		{
			// The header copies the date, the office and the order customer as slip customer. The
			// method returns the new midx, or -1 after a validation message or a failed insert.
			_ToRow["dealdate"] = _FromRow["dealdate"];
			_ToRow["ccode"] = _FromRow["ord_ccode"];
			_ToRow["ocode"] = _FromRow["ocode"];
			_ToRow["input_type"] = DataInputPath.BASIC_COPY;
			_ToRow["remarks"] = "외주가공비";
			_ToRow["data_creator"] = GVar.LoginUser.UserCode;
			_ToRow["data_updater"] = GVar.LoginUser.UserCode;
			_ToRow.AcceptChanges();
			int result;
			if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _ToRow))
			{
				if (_dbMst.LastInvalidErrMessage != string.Empty)
				{
					MessageBox.Show(_dbMst.LastInvalidErrMessage);
				}
				else
				{
					MessageBox.Show(Properties.Resources.Str03985);
				}
				result = -1;
			}
			else
			{
				if (!_dbMst.InsertRow(_ToRow, true))
				{
					result = -1;
				}
				else
				{
					result = (int)_ToRow["midx"];
				}
			}
			return result;
		}

		/// <summary>
		/// The slip line amount is qty * unit processing cost, for example 100 * 3 = 300. FnPrice
		/// splits that total into unit price, supply amount and VAT. The output overwrites price
		/// with the unit price.
		/// </summary>
		private bool MakeBill_Det_Dst(int _saleSeq, int _mastIndex, DataRow _dtRowMst, SaleDetTable _dbDet, DataRow _FromRow)
		{
			DataTable emptyDataTable = GVar.Db.GetEmptyDataTable(_dbDet.TableName);
			DataRow newRow = _dbDet.GetNewRow(emptyDataTable);
			double qty = (double)_FromRow["qty"];
			double boxQty = (double)_FromRow["qty_box"];
			double bowlQty = (double)_FromRow["qty_bowl"];
			double eaQty = (double)_FromRow["qty_ea"];
			double price = (double)_FromRow["pcucost"];
			double totalAmt = qty * price;
			TaxCalculateType taxCalculateType = (TaxCalculateType)Convert.ToInt32(_FromRow["vattype"]);
			TaxType taxType = TaxType.FREE_TAX;
			// ADD_TAX and INCLUDE give normal tax, NO_TAX gives tax-free and ZERO_TAX gives
			// zero-rated; any other value stays tax-free.
			if (taxCalculateType == TaxCalculateType.ADD_TAX)
			{
				taxType = TaxType.NORMAL_TAX;
			}
			else
			{
				if (taxCalculateType == TaxCalculateType.INCLUDE)
				{
					taxType = TaxType.NORMAL_TAX;
				}
				else
				{
					if (taxCalculateType == TaxCalculateType.NO_TAX)
					{
						taxType = TaxType.FREE_TAX;
					}
					else
					{
						if (taxCalculateType == TaxCalculateType.ZERO_TAX)
						{
							taxType = TaxType.ZERO_TAX;
						}
					}
				}
			}
			double supplyAmt;
			double vat;
			FnPrice.GetPriceAmtVatByTotal(totalAmt, qty, taxType, taxCalculateType, out price, out supplyAmt, out vat);
			newRow["midx"] = _dtRowMst["midx"];
			newRow["seq"] = _saleSeq;
			// The line uses product code 1 with a fixed name instead of the made product, and
			// records the whole quantity as pieces.
			newRow["pcode"] = 1;
			newRow["pname"] = "가공비";
			newRow["pnorm"] = "";
			newRow["qty"] = qty;
			newRow["price"] = price;
			newRow["sup_amt"] = supplyAmt;
			newRow["vat"] = vat;
			newRow["dc"] = 0;
			newRow["tot_amt"] = totalAmt;
			newRow["tax_type"] = (int)taxType;
			newRow["box_qty"] = 0;
			newRow["bowl_qty"] = 0;
			newRow["pce_qty"] = qty;
			newRow["remarks"] = "외주가공비";
			newRow["scode"] = _FromRow["scode"];
			newRow["input_type"] = DataInputPath.ORDER_EXPORT;
			newRow["data_creator"] = GVar.LoginUser.UserCode;
			newRow["data_updater"] = GVar.LoginUser.UserCode;
			newRow.AcceptChanges();
			bool result;
			if (!_dbDet.IsValidInput(SaveMode.ADDNEW, newRow))
			{
				result = false;
			}
			else
			{
				if (!_dbDet.InsertRow(newRow, _dtRowMst, true, false))
				{
					result = false;
				}
				else
				{
					result = true;
				}
			}
			return result;
		}

		private bool MakeBillIsValid()
		{
			int billableCount = 0;
			bool result;
			if (this.m_dtTableMst == null)
			{
				MessageBox.Show(Properties.Resources.Str08350, Properties.Resources.Str01055);
				result = false;
			}
			else
			{
				if (this.m_dtTableMst.Rows.Count == 0)
				{
					MessageBox.Show(Properties.Resources.Str08350, Properties.Resources.Str01055);
					result = false;
				}
				else
				{
					if (this.dataGrid1.SelectedItems.Count == 0)
					{
						MessageBox.Show(Properties.Resources.Str08351, Properties.Resources.Str01055);
						result = false;
					}
					else
					{
						foreach (object item in this.dataGrid1.SelectedItems)
						{
							DataRowView dataRowView = (DataRowView)item;
							// A selected row can be billed when maketype is 1 and buy_midx and
							// buy_seq are both 0. At least one such row is required.
							if (int.Parse(dataRowView.Row["maketype"].ToString()) == 1 && int.Parse(dataRowView.Row["buy_midx"].ToString()) == 0 && int.Parse(dataRowView.Row["buy_seq"].ToString()) == 0)
							{
								billableCount++;
							}
						}
						if (billableCount == 0)
						{
							MessageBox.Show(Properties.Resources.Str08352, Properties.Resources.Str01055);
							result = false;
						}
						else
						{
							result = true;
						}
					}
				}
			}
			return result;
		}

		private void UpdateMakeBuyKey(DataRow _nRow, int _ibuy_midx, int _ibuy_seq)
		{
			string sql = string.Empty;
			sql = "UPDATE makelist_m SET";
			sql = sql + " buy_midx = " + _ibuy_midx.ToString();
			sql = sql + " ,buy_seq = " + _ibuy_seq.ToString();
			sql += " WHERE";
			sql = sql + " midx = " + _nRow["midx"].ToString();
			// The row's keys change only when the database update affected a row.
			if (GVar.Db.ExecuteNonQuerySilent(sql) > 0)
			{
				_nRow["buy_midx"] = _ibuy_midx;
				_nRow["buy_seq"] = _ibuy_seq;
				_nRow.AcceptChanges();
			}
		}

		private bool ShowSerialReport(SerialType serialType, out int _iReturnType, out string _sDelKeys, out double _dPlusReturnQty, int _iSlipMidx = 0, int _ISlipSeq = 0, int _iVewType = 0, double _dQnt = 0.0)
		{
			// The outputs start at zero or empty, and are taken from the dialog only when it
			// returns true.
			_iReturnType = 0;
			_sDelKeys = string.Empty;
			_dPlusReturnQty = 0.0;
			bool result = false;
			SerialConfirmDialog serialConfirmDialog = new SerialConfirmDialog(serialType, _iSlipMidx, _ISlipSeq, _iVewType, _dQnt);
			serialConfirmDialog.Owner = base.Owner;
			if (!(serialConfirmDialog.ShowDialog() == true))
			{
				result = false;
				return result;
			}
			_iReturnType = serialConfirmDialog.m_iReturnType;
			_sDelKeys = serialConfirmDialog.m_sDelKeys;
			_dPlusReturnQty = serialConfirmDialog.m_dPlusReturnQty;
			result = true;
			return result;
		}

		private void ViewSerialClick(object sender, RoutedEventArgs e)
		{
			if (GVar.ConfigDB.AddonSerialManager)
			{
				// Opens the serial dialog for the focused saved record once the dispatcher
				// finishes the click; blank and unsaved rows are ignored.
				base.Dispatcher.BeginInvoke(new Action(this.ViewButtonClick), new object[0]);
			}
			else
			{
				MessageBox.Show("시리얼 옵션을 등록하셔야 합니다.", Properties.Resources.Str01055);
			}
		}

		private void ViewButtonClick()
		{
			string midxText = string.Empty;
			if (!(this.dataGrid1.View.FocusedRowHandle < 0))
			{
				midxText = (this.dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle) as DataRowView).Row["midx"].ToString();
				if (!(midxText == "") && !(midxText == "0"))
				{
					SerialConfirmDialog serialConfirmDialog = new SerialConfirmDialog(SerialType.MAKEIN, int.Parse(midxText), 0, 0, 0.0);
					serialConfirmDialog.Owner = base.Owner;
					serialConfirmDialog.ShowDialog();
				}
			}
		}

		private void GridColumn1_Ord_Cname_Validate(object sender, GridCellValidationEventArgs e)
		{
			// Clearing a filled cell asks whether to remove the order customer, and Yes clears its
			// code, code1 and name. Otherwise a buy-side customer finder, limited to the row's
			// office and to make-type customers, fills code and code1, and the name goes to the
			// editor.
			if (e.Value == null && e.CellValue != null && MsgBox.ShowYesNo(Properties.Resources.Str06853, "", false) == MessageBoxResult.Yes)
			{
				DataRow dataRow = ((DataRowView)e.Row).Row;
				dataRow["ord_ccode"] = DBNull.Value;
				dataRow["ord_ccode1"] = string.Empty;
				dataRow["ord_cname"] = string.Empty;
				this.dataGrid1.View.ActiveEditor.EditValue = null;
			}
			else
			{
				CustomersFindWindow.Params parms = new CustomersFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
				parms.Ocode = (int)this.m_dtTableMst.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["ocode"];
				parms.BizMode = BizMode.BUY;
				parms.IsMakeTypeOnlyYn = true;
				DataRow customerRow = TableBase.ShowFindWindow(new CustomersTable.DataFind(), parms, Window.GetWindow(this));
				if (customerRow != null)
				{
					DataRow row = ((DataRowView)e.Row).Row;
					row["ord_ccode"] = customerRow["code"];
					row["ord_ccode1"] = customerRow["code1"];
					this.dataGrid1.View.ActiveEditor.EditValue = customerRow["comp_name"];
				}
				else
				{
					this.dataGrid1.View.HideEditor();
					if (this.dataGrid1.IsEnterKeyPressed)
					{
						this.dataGrid1.StayCurrentCell(e);
					}
				}
			}
		}

		private void MstPriceRenew()
		{
			string sql = string.Empty;
			string priceText = string.Empty;
			// Skipped without a master row or for midx "0". An empty result leaves the price
			// unchanged, and AcceptChanges keeps the reloaded price from counting as an edit.
			if (this.m_dtRowMst != null && this.m_dtRowMst["midx"].ToString() != "0")
			{
				sql = "SELECT a.price FROM makelist_m AS a WHERE a.midx = " + this.m_dtRowMst["midx"].ToString();
				priceText = GVar.Db.ExecuteScalar(sql, true);
				if (priceText != "")
				{
					this.m_dtRowMst["price"] = double.Parse(priceText);
					this.m_dtRowMst.AcceptChanges();
				}
			}
		}

		private void GetMakePriceOrdCCode(int iRow, string _maketype)
		{
			DataRow dataRow = this.m_dtTableMst.Rows[iRow];
			// Only rows with a product are updated. Make type "1" takes the product's make price
			// and order customer from bomlist_link at the login office, leaving the row as it was
			// when nothing is found. Any other make type clears them and sets pcucost to 0.
			// AcceptChanges marks the row unchanged; RecSave decides insert or update from the
			// database, not from row state.
			if (!(dataRow["pcode"].ToString() == ""))
			{
				string sql = "";
				sql += " SELECT d.makeprice, b.ord_ccode, c.code1 as ord_ccode1, c.comp_name";
				sql += " FROM product_m AS p";
				sql += " INNER JOIN product_d AS d ON p.code=d.pcode";
				sql += " LEFT JOIN bomlist_link AS b ON p.code=b.pcode";
				sql += " LEFT JOIN customers AS c ON b.ord_ccode=c.code";
				sql = sql + " WHERE p.code=" + dataRow["pcode"].ToString();
				sql = sql + " AND d.ocode=" + GVar.LoginUser.OfficeCode.ToString();
				DataRow linkRow = GVar.Db.GetDataRow(sql);
				if (_maketype == "1")
				{
					if (linkRow != null)
					{
						dataRow["pcucost"] = linkRow["makeprice"].ToString();
						dataRow["ord_ccode"] = linkRow["ord_ccode"].ToString();
						dataRow["ord_ccode1"] = linkRow["ord_ccode1"].ToString();
						dataRow["ord_cname"] = linkRow["comp_name"].ToString();
						dataRow.AcceptChanges();
					}
				}
				else
				{
					dataRow["pcucost"] = 0;
					dataRow["ord_ccode"] = DBNull.Value;
					dataRow["ord_ccode1"] = "";
					dataRow["ord_cname"] = "";
					dataRow.AcceptChanges();
				}
			}
		}

		private void GridColumnline_name_Validate(object sender, GridCellValidationEventArgs e)
		{
			int listIndexByRowHandle = this.dataGrid1.GetListIndexByRowHandle(e.RowHandle);
			bool isExistingRow = listIndexByRowHandle != this.m_dtTableMst.Rows.Count - 1;
			// Work-order rows keep their line. Otherwise the chosen line's name goes to the editor
			// and its code into line_code.
			if (isExistingRow && (int)this.m_dtTableMst.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["makeord_midx"] != 0)
			{
				MessageBox.Show("작업지시에서 넘어온 자료는 생산라인을 수정할 수 없습니다.", Properties.Resources.Str01055);
				this.dataGrid1.View.HideEditor();
			}
			else
			{
				MakeLineInfoFindWindow.Params parms = new MakeLineInfoFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
				DataRow dataRow = TableBase.ShowFindWindow(new MakeLineTable.DataFind(), parms, Window.GetWindow(this));
				if (dataRow != null)
				{
					this.dataGrid1.View.ActiveEditor.EditValue = dataRow["name"];
					this.dataGrid1.SetFocusedRowCellValue("line_code", dataRow["code"]);
				}
				else
				{
					this.dataGrid1.View.HideEditor();
					if (this.dataGrid1.IsEnterKeyPressed)
					{
						this.dataGrid1.StayCurrentCell(e);
					}
				}
			}
		}

		private void cmbLine_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Skipped for the first selection and for an empty combo. The choice is saved and the
			// list reloaded.
			if (!(e.RemovedItems.Count == 0 || this.cmbLine.Items.Count == 0))
			{
				if (this.cmbLine.SelectedValue != null)
				{
					this.m_cfgForm.SetValue("cmbLine", this.cmbLine.SelectedValue.ToString());
				}
				else
				{
					this.m_cfgForm.SetValue("cmbLine", this.m_cfgForm.GetValue("cmbLine", "-1"));
				}
				this.RefreshSheet(false);
			}
		}

		private void col_maketype_Validate(object sender, GridCellValidationEventArgs e)
		{
			// The new make type refreshes make price and order customer before the change is
			// committed.
			int listIndexByRowHandle = this.dataGrid1.GetListIndexByRowHandle(e.RowHandle);
			this.GetMakePriceOrdCCode(listIndexByRowHandle, e.Value.ToString());
		}

		private MakeListMstTable m_dbMst;

		private MakeListDetTable m_dbDet;

		/// <summary>
		/// Master rows from RefreshSheet plus the blank entry row, which AddEmptyRow and
		/// dataGrid1_CustomColumnSort keep last.
		/// </summary>
		private DataTable m_dtTableMst;

		/// <summary>
		/// Lines of m_dtRowMst's record, ending with a blank line added by AddNewRow_Det.
		/// </summary>
		private DataTable m_dtTableDet;

		/// <summary>
		/// The master row whose lines are shown. It is set on current-item changes and by RecSave,
		/// and every detail method reads midx, office and storehouse from it.
		/// </summary>
		private DataRow m_dtRowMst;

		/// <summary>
		/// BOM cost cache filled by RefreshBomList.
		/// </summary>
		private DataTable m_dtTableBom;

		private IConfigManager m_cfgForm;

		private IConfigManager m_cfgGrid1;

		private IConfigManager m_cfgGrid2;

		/// <summary>
		/// Products picked in the last product finder. The validate handlers fill it and both
		/// CellValueChanged loops read it.
		/// </summary>
		private DataTable m_prodFindedTable;

		/// <summary>
		/// Enter-key stop columns built by InitControls.
		/// </summary>
		private string[] m_gridTabStops;

		private bool m_isFirstActivate;

		private double m_dOldQty_2;

		private bool m_bShowEditorNo;
	}
}
