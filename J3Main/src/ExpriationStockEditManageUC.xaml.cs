/*
 * Compares each product's current stock with the quantity tracked in expiration-date lots, and
 * lets the user record adjustment lots. Window_Loaded fills the filter combos and InitSpread sets
 * up the two grids. A search runs from btnQuery and from every filter change. RefreshSheet_Main
 * loads stock rows into m_dtTable, then RefreshSheetExpStock fills exp_qty and dif_qty from the
 * lot balance query built by GetExpStockTotal. Focusing a left-grid row stores it in m_dtRowMain,
 * and RefreshData_Exp loads that row's type 3 lots into m_dtTable_Exp, followed by one unsaved
 * trailing row. Inserts, field updates and deletes on the right grid each end in
 * RefreshSheetEachExpStock, which recomputes the focused main row.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using DevExpress.Utils;
using DevExpress.Xpf.Grid;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
	/// <summary>
	/// ExpriationStockEditManageUC.xaml에 대한 상호 작용 논리
	/// </summary>

	[System.ComponentModel.DesignTimeVisible(false)]
	public partial class ExpriationStockEditManageUC : MdiChildCommon
	{
		/// <summary>
		/// Left grid rows: one per product, office and storehouse (plus rack and case with WMS).
		/// exp_qty and dif_qty are added after the query, and the whole table is disposed and
		/// replaced on every search.
		/// </summary>
		DataTable m_dtTable = null;
		/// <summary>
		/// Lot rows for m_dtRowMain, keyed on midx. The last row is kept as the unsaved row from
		/// AddNewRow_Exp, and the sort, delete and recount code all rely on that position.
		/// </summary>
		DataTable m_dtTable_Exp = null;

		/// <summary>
		/// Left-grid row whose lots are shown. It is cleared on every focus change and read by
		/// every per-row query, by AddNewRow_Exp and by RefreshSheetEachExpStock.
		/// </summary>
		DataRow m_dtRowMain = null;

		/// <summary>
		/// Per-user form settings: splitter widths, the two group filters and the checkbox state,
		/// read at load and written as they change.
		/// </summary>
		IConfigManager m_cfgForm = null;
		IConfigManager m_cfgGrid = null;

		public ExpriationStockEditManageUC()
		{
			this.InitializeComponent();

			// The grid config is found through the form config's ID, so the form config must be
			// loaded first.
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// 폼 셋팅
			if (!LoadedCommon(m_cfgForm))
			{
				// When LoadedCommon fails, the form closes before any combo is filled.
				this.Close();
				return;
			}

			// The office combo starts on the user's own office. The storehouse combo below is
			// filled from whatever office this selects, so this fill must come first.
			FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);

			// A non-admin user with more than one office and no all-office stock right is held to
			// their own office by disabling the combo. The explanation prompt keeps appearing
			// until the user answers Yes once, which stores false in the PC setting.
			if (!GVar.LoginUser.IsAdmin && OfficesTable.GetCountAll(GVar.Db, false) > 1 && !GVar.Auth.AllOfficeStockView)
			{
				if (bool.Parse(GVar.ConfigPC.GetValue("재고조회 권한설명", true.ToString())) &&
					MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04904, GVar.LoginUser.UserName), Properties.Resources.Str04901) == MessageBoxResult.Yes)
				{
					GVar.ConfigPC.SetValue("재고조회 권한설명", false.ToString());
				}

				cmbOffice.IsEnabled = false;
			}

			FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL);

			// Storehouses are listed for the office chosen above; cmbOffice_SelectionChanged
			// refills this list when the office changes.
			FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice.SelectedValue.ToString())), FillComboBoxUtil.TopItemType.ALL);


			// Both group combos restore the last value their SelectionChanged handlers saved, or
			// -1 when nothing was saved.
			FillComboBoxUtil.Fill(cmbProductCategory2, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("소비기한재고조정_상품그룹1", "-1"));
			FillComboBoxUtil.Fill(cmbProductCategory3, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("소비기한재고조정_상품그룹2", "-1"));

			// Rack and rack-case filters exist only with the WMS add-on. Racks are listed for the
			// login user's storehouse, cases for the rack now selected, and the int cast needs the
			// rack combo to have a selected value.
			if (GVar.ConfigDB.AddonWms)
			{
				dck_Rack.Visibility = Visibility.Visible;
				FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(GVar.LoginUser.StoreHouseCode), FillComboBoxUtil.TopItemType.ALL);

				dck_RackCase.Visibility = Visibility.Visible;
				FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData((int)cmbRack.SelectedValue), FillComboBoxUtil.TopItemType.ALL);
			}

			// Two PC settings pick the product finder variant; all three variants allow
			// multi-select, whose result RefreshSheet_Main reads from ResultMutiCode.
			// fbProduct_GotFocus repeats the same choice, so a setting changed later takes effect
			// on the next focus.
			if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
			{
				fbProduct.Parms = new ProductDalvazoFindWindow.Params("")
				{
					IsAllowMultiSelect = true 
					, IsShowBoxData = false 
					, IsShowSetData = false
					, IsMultiQtyView = false
				};
			}
			else if(!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
			{
				fbProduct.Parms = new ProductFindWindow.Params("")
				{
					IsAllowMultiSelect = true
					, IsShowBoxData = false
					, IsShowSetData = false
					, IsMultiQtyView = false
				};
			}
			else
			{
				fbProduct.Parms = new ProductInformalFindWindow.Params("")
				{
					IsAllowMultiSelect = true
					, IsShowBoxData = false
					, IsShowSetData = false
					, IsMultiQtyView = false
				};
			}

			// Restores whether lot usage with no lot link is counted; GetExpStockTotal reads this
			// checkbox on every query.
			chkNoExpriationYn.IsChecked = bool.Parse(m_cfgForm.GetValue("소비기한재고조정_수동출고내역포함", false.ToString()));

			// Grid setup runs last, after the WMS switch is known, because InitSpread_Main hides
			// the rack columns from that same switch.
			InitSpread();
		}

		private void InitSpread()
		{
			var gridLengthConv = new GridLengthConverter();

			// A stored -1 means nothing was saved, so the default 1* left / 0.4* right split is
			// used. Otherwise the string written by Window_Closing, such as "1*" or "350", is
			// parsed back into a GridLength.
			if (m_cfgForm.GetValue("cdf_left", "-1") == "-1")
			{
				cdf_left.Width = (GridLength)gridLengthConv.ConvertFromString("1*");
			}
			else
			{
				cdf_left.Width = (GridLength)gridLengthConv.ConvertFromString(m_cfgForm.GetValue("cdf_left", "0").ToString());
			}

			if (m_cfgForm.GetValue("cdf_right", "-1") == "-1")
			{
				cdf_right.Width = (GridLength)gridLengthConv.ConvertFromString("0.4*");
			}
			else
			{
				cdf_right.Width = (GridLength)gridLengthConv.ConvertFromString(m_cfgForm.GetValue("cdf_right", "0").ToString());
			}

			// 왼쪽 스프레드
			InitSpread_Main();

			// 오른쪽 스프레드
			InitSpread_Sub();
		}

		// 왼쪽 스프레드 셋팅
		private void InitSpread_Main()
		{
			// boxqty 관련
			dataGrid1.SetColumnHidden("packqty", !GVar.IsBoxUse);
			// Box and bowl columns are hidden when that unit is off. Their values come from the
			// integer division in RefreshSheet_Main's query.
			dataGrid1.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);
			dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
			dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
			dataGrid1.SetColumnHidden("piece_qty", !GVar.IsBoxUse);

			// The left grid uses cell style with sum summaries, so the quantity and stock value
			// columns show totals.
			dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.CELL, MjWpfControls.MjDataGrid.CustomSummaryType.SUM);

			// Quantity columns use the configured decimal count. Box, bowl and piece counts are
			// whole numbers from DIV and MOD, so they get zero decimals.
			dataGrid1.SetColumnTypeNumber("cur_qty", GVar.ConfigDB.OptQtyDecNum);
			dataGrid1.SetColumnTypeNumber("exp_qty", GVar.ConfigDB.OptQtyDecNum);
			dataGrid1.SetColumnTypeNumber("dif_qty", GVar.ConfigDB.OptQtyDecNum);
			dataGrid1.SetColumnTypeNumber("packqty", GVar.ConfigDB.OptQtyDecNum);
			dataGrid1.SetColumnTypeNumber("bowlpackqty", GVar.ConfigDB.OptQtyDecNum);
			dataGrid1.SetColumnTypeNumber("box_qty", 0);
			dataGrid1.SetColumnTypeNumber("bowl_qty", 0);
			dataGrid1.SetColumnTypeNumber("piece_qty", 0);

			// Without WMS the query returns no rname or rcname, so those columns are hidden and
			// also removed from the column chooser.
			if (!GVar.ConfigDB.AddonWms)
			{
                dataGrid1.Columns.GetColumnByFieldName("rname").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rname").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("rcname").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rcname").ShowInColumnChooser = false;
			}
		}

		// 오른쪽 스프레드 셋팅
		private void InitSpread_Sub()
		{
			// The lot grid uses normal style with no summary row.
			dataGrid_Exp.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.None);

			dataGrid_Exp.SetColumnTypeNumber("f_qty", GVar.ConfigDB.OptQtyDecNum);
			dataGrid_Exp.SetColumnTypeNumber("c_qty", GVar.ConfigDB.OptQtyDecNum);
		}

		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// 권한
			if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE))
			{
				this.Close();
				return;
			}

			if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT))
			{
				this.dataGrid_Exp.Columns["expriation_date"].AllowEditing = DefaultBoolean.False;
				this.dataGrid_Exp.Columns["f_qty"].AllowEditing = DefaultBoolean.False;
			}

			// Focus starts in the product finder, ready for a search.
			fbProduct.Focus();
		}

		private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
		{
			// 보기설정 저장
			ClosingCommon(m_cfgForm);
			// Grid layouts and splitter widths are saved here and read back by InitSpread on the
			// next open.
			dataGrid1.MjSaveLayout();
			dataGrid_Exp.MjSaveLayout();

			m_cfgForm.SetValue("cdf_left", this.cdf_left.Width.ToString());
			m_cfgForm.SetValue("cdf_right", this.cdf_right.Width.ToString());
		}

		// 윈도우 활성 
		private void Window_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs ea)
		{
			// Grid Focus버그 처리
			BugFixGridFocus(dataGrid1, cmbOffice);
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// 바로가기키

			switch (e.Key)
			{
				// Each function key acts only with no modifier and simulates a button click, so
				// the permission checks inside the click handlers still apply.
				case Key.F4:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(btnDel);
						e.Handled = true;
					}
					break;

				case Key.F5:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(btnQuery);
						e.Handled = true;
					}
					break;

				case Key.F7:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(btnPrint);
						e.Handled = true;
					}
					break;

				case Key.F8:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(btnExcel);
						e.Handled = true;
					}
					break;

				case Key.Escape:
					// While a lot cell editor is open, Escape is left to the editor to cancel the
					// edit and does not close the form.
					if (dataGrid_Exp.View.ActiveEditor != null)
					{
						return;
					}

					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(btnClose);
						e.Handled = true;
					}
					break;
				// F6 is listed but does nothing.
				case Key.F6:
					break;
			}
		}

		// print
		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			// Printing needs its own permission; without it the user only gets a message.
			if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
			{
				MsgBox.ShowInformation(Properties.Resources.Str11068);
				return;
			}

			// Any open lot cell editor is committed first. That can run
			// dataview_Exp_CellValueChanged with its database write and main-row recount before
			// the print.
			this.CommitExpGrid();

			MjDataGridPrintContent mc = new MjDataGridPrintContent();
			mc.Header.Title = this.Title;
			mc.IsLandscape = true;

			dataGrid1.PrintDialog(mc);
		}

		// excel
		private void btnExcel_Click(object sender, RoutedEventArgs e)
		{
			// Commits the open lot edit first, so the exported main grid reflects it.
			this.CommitExpGrid();
			GMod.ExportToExcel(dataGrid1);
		}


		// 닫기
		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			// The open lot edit is committed before closing, so a typed value is not lost.
			this.CommitExpGrid();

			this.Close();
		}

		// 검색
		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			// Commits the open lot edit before the main table it refers to is replaced.
			this.CommitExpGrid();

			RefreshSheet_Main();
		}

		private void RefreshSheet_Main()
		{
			string sQuery = string.Empty;
			// cur_qty falls back to 0 when the stock row has no quantity. The stock value columns
			// multiply the stock quantity by the buy and sale prices of the office's product_d
			// row.
			sQuery += "SELECT p.prod_cate_code, pc.name AS category_name, p.code AS pcode, p.code1 AS pcode1, p.code2 As pcode2, p.pce_bcode1, p.name AS pname, p.norm, p.unit, d.ocode, o.comp_name AS officename, sh.name AS storehouse";
			sQuery += ", sh.code AS scode, p.packqty, p.bowlpackqty, IFNULL(i.qty, 0) as cur_qty, d.buyprice, p.code2, p.pce_bcode1 AS barcode, d.saleprice, d.baseprice, p.stock_mng_yn, i.qty * d.buyprice as buy_stockprice, i.qty * d.saleprice as sale_stockprice";
			if (GVar.IsBowlUse)
			{
				// Splits stock into box, bowl and piece by integer division. For example, qty 27
				// with packqty 10 and bowlpackqty 3 gives box 2, bowl 7 DIV 3 = 2 and piece 7 MOD
				// 3 = 1. Without bowls it gives box 2 and piece 7.
				sQuery += ", i.qty DIV p.packqty as box_qty, MOD(i.qty, p.packqty) DIV p.bowlpackqty as bowl_qty,  MOD(MOD(i.qty, p.packqty), p.bowlpackqty) as piece_qty";

				// loadplace is real only when one office is chosen, because product_loadplace is
				// joined only then. Otherwise an empty column keeps the same result columns.
				if (cmbOffice.SelectedIndex > 0)
					sQuery += ", pl.loadplace as loadplace";
				else
					sQuery += ", '' as loadplace";
			}
			else
			{
				sQuery += ", i.qty DIV p.packqty as box_qty, MOD(i.qty, p.packqty) as piece_qty";

				if (cmbOffice.SelectedIndex > 0)
					sQuery += ", pl.loadplace as loadplace";
				else
					sQuery += ", '' as loadplace";
			}

			sQuery += ", pm.name AS prod_maker ";
			sQuery += " ,p.remarks";

			if (GVar.ConfigDB.AddonWms)
			{
				// Rack and case names fall back to an empty string when the name is null.
				sQuery += ",i.rcode AS rcode, IFNULL(wr.name,'') AS rname";
				sQuery += ",i.rccode AS rccode, IFNULL(wrc.name,'') AS rcname";
			}

			sQuery += " FROM product_m AS p INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
			sQuery += " INNER JOIN product_d AS d ON (p.code = d.pcode";

			// Index 0 is the ALL item added by FillComboBoxUtil. Any later index limits product_d
			// to that office inside the join condition.
			if (cmbOffice.SelectedIndex > 0)
				sQuery += " AND d.ocode = " + cmbOffice.SelectedValue.ToString();

			sQuery += ")";
			sQuery += " INNER JOIN product_maker AS pm ON ( p.maker_code = pm.code ) ";

			// 사업장 지정 상품그룹(소분류만) 검색
			if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"))
					&& bool.Parse(m_cfgForm.GetValue("최종재고현황_사업장별지정상품소분류만검색", bool.TrueString)))
			{
				// The category-by-office limit needs both the database switch and this form's
				// setting, which defaults to true. It uses the chosen office, or the user's own
				// office under ALL, and the join is added only when GetOfficeXProudctCateogry
				// returns true for that office.
				var nOcode = 0;
				if (cmbOffice.SelectedIndex > 0)
				{
					nOcode = GMod.ConvertToInt(cmbOffice.SelectedValue.ToString());
				}
				else
				{
					nOcode = GVar.LoginUser.OfficeCode;
				}

				if (ProductCategoryTable.GetOfficeXProudctCateogry(nOcode))
				{
					sQuery += " INNER JOIN office_x_product_category AS op ON ( pc.code = op.prod_cate_code AND op.ocode = " + nOcode + ")";
				}
			}

			// Three storehouse join shapes. With one office: its office_x_storehouse rows,
			// optionally narrowed to one storehouse. With a storehouse only: that storehouse
			// linked through product_d's office. With neither: every storehouse linked to
			// product_d's office.
			if (cmbOffice.SelectedIndex > 0)
			{
				sQuery += " CROSS JOIN office_x_storehouse os ON (os.ocode = " + cmbOffice.SelectedValue?.ToString();
				if (cmbStoreHouses.SelectedIndex > 0)
					sQuery += " AND os.scode = " + cmbStoreHouses.SelectedValue?.ToString() + ") ";
				else
					sQuery += ")";

				sQuery += " INNER JOIN storehouses sh ON (os.scode = sh.code)  ";
			}
			else if (cmbStoreHouses.SelectedIndex > 0)
			{
				sQuery += " CROSS JOIN office_x_storehouse os INNER JOIN  storehouses sh ON (os.scode = sh.code AND d.ocode = os.ocode AND sh.code = " + cmbStoreHouses.SelectedValue?.ToString() + ") ";
			}
			else
			{
				sQuery += " CROSS JOIN office_x_storehouse os  INNER JOIN storehouses sh ON (os.scode = sh.code AND d.ocode = os.ocode)  ";
			}

			// The office must match both the storehouse link and product_d, so each row's office,
			// storehouse and prices belong together.
			sQuery += " INNER JOIN offices AS o ON ( os.ocode = o.code AND o.code = d.ocode) ";

			// Stock rows are matched on product, office and storehouse, and with WMS optionally on
			// rack and case, all inside one ON clause.
			sQuery += " INNER JOIN stock_current AS i ON  ( p.code = i.pcode ";

			//창고
			if (cmbStoreHouses.SelectedIndex > 0)
				sQuery += "  AND i.scode = sh.code ";
			//사업장 창고 입력된 사업장 조건
			if (cmbOffice.SelectedIndex > 0)
				sQuery += " AND i.ocode = " + cmbOffice.SelectedValue.ToString();
			else
				sQuery += " AND i.ocode = o.code";


			// With a storehouse chosen, its code is matched as a literal. Otherwise stock is
			// matched to each linked storehouse, which gives one row per storehouse that holds the
			// product.
			if (cmbStoreHouses.SelectedIndex > 0)
				sQuery += " AND i.scode = " + cmbStoreHouses.SelectedValue.ToString();
			else
				sQuery += " AND os.scode = i.scode ";

			if (GVar.ConfigDB.AddonWms)
			{
				if (cmbRack.SelectedIndex > 0)
					sQuery += " AND i.rcode = " + cmbRack.SelectedValue.ToString();

				if (cmbRackCase.SelectedIndex > 0)
					sQuery += " AND i.rccode = " + cmbRackCase.SelectedValue.ToString();
			}
			sQuery += ") ";


			if (GVar.ConfigDB.AddonWms)
			{
				// These inner joins drop stock rows whose rack or case code has no wms_rack or
				// wms_rack_case row.
				sQuery += " INNER JOIN wms_rack AS wr ON (i.rcode = wr.code)";
				sQuery += " INNER JOIN wms_rack_case AS wrc ON (i.rccode = wrc.code)";
			}


			// 상품 매장진열 (입력된 사업장조건)
			if (cmbOffice.SelectedIndex > 0)
			{
				// The LEFT join keeps products that have no display place, with loadplace null.
				// The inner office check repeats the outer one, so it is always true here.
				sQuery += " LEFT JOIN product_loadplace AS pl ON ( d.pcode = pl.pcode ";

				if (cmbOffice.SelectedIndex > 0)
				{
					sQuery += " AND os.scode = pl.scode  AND d.ocode = pl.ocode";
					sQuery = sQuery + " AND pl.ocode = " + cmbOffice.SelectedValue.ToString();
				}

				if (cmbStoreHouses.SelectedIndex > 0)
				{
					sQuery += " AND sh.code = pl.scode ";
					sQuery = sQuery + " AND pl.scode = " + cmbStoreHouses.SelectedValue.ToString();
				}

				sQuery += ")";
			}

			// WHERE 1 = 1 lets every following filter start with AND.
			sQuery += " WHERE 1 = 1";

			// Only expiration-managed, visible products that are not sets are listed.
			sQuery += " AND p.expriation_yn = true";
			sQuery += " AND p.hidden = 0";
			sQuery += " AND p.set_yn = 0 ";

			// Product filter order: a multi-select result wins and is appended as-is after p.code,
			// so it must hold a complete predicate. Next comes a single positive code. Otherwise
			// the typed text is used as a LIKE pattern, with backslashes and quotes doubled,
			// together with a code2 prefix match for the category.
			if ((fbProduct.ResultMutiCode == "") || (fbProduct.ResultMutiCode == null))
			{
				if ((fbProduct.Code != string.Empty) && (int.Parse(fbProduct.Code) > 0))
				{
					sQuery += " AND d.pcode = " + fbProduct.Code;
				}
				else
				{
					if (fbProduct.Text != string.Empty)
					{
						sQuery += " AND p.name LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
					}

					if (cmbProductCategory.SelectedIndex > 0)
					{
						sQuery += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
					}
				}
			}
			else
			{
				sQuery += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
			}

			// 사업장 지정 상품그룹 검색
			if (cmbProductCategory2.SelectedIndex > 0)
			{
				// The two group combos filter independently of the product filter above.
				sQuery += " AND p.prod_cate_code2 = " + cmbProductCategory2.SelectedValue?.ToString();
			}

			if (cmbProductCategory3.SelectedIndex > 0)
			{
				sQuery += " AND p.prod_cate_code3 = " + cmbProductCategory3.SelectedValue?.ToString();
			}

			// 사업장 지정 상품
			if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"))
					&& bool.Parse(m_cfgForm.GetValue("최종재고현황_사업장별지정상품만검색", bool.TrueString)))
			{
				// Hidden product_d rows are left out only when both the database switch and this
				// form's setting are on.
				sQuery += " AND d.hidden = 0";
			}

			// Hidden storehouses are always excluded.
			sQuery += " AND sh.hidden = 0";
			// The order groups rows by category and product, then by storehouse, and with WMS then
			// by rack and case.
			sQuery += " ORDER BY pc.name, p.prod_cate_code, p.name, p.norm, p.code, sh.name, sh.code";

			if (GVar.ConfigDB.AddonWms)
			{
				sQuery += ",i.rcode";
				sQuery += ",i.rccode";
			}

			try
			{
				// The previous table is disposed before the new query. If the query throws,
				// ExceptionCommon reports it and the grid keeps its old source.
				if (m_dtTable != null)
					m_dtTable.Dispose();

				m_dtTable = GVar.Db.GetDataTable(sQuery, true);
			}
			catch (Exception ex)
			{
				GMod.ExceptionCommon(ex);
				return;
			}

			if (m_dtTable.Rows.Count == 0)
			{
				// An empty result only shows a floating message; the empty table is still bound,
				// which clears the grid.
				FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
			}

			// exp_qty and dif_qty are not in the query, so they are added as double columns that
			// default to 0. The IndexOf check keeps a second add from failing.
			if (m_dtTable.Columns.IndexOf("exp_qty") == -1)
			{
				DataColumn dtCol = new DataColumn("exp_qty", typeof(double));
				dtCol.DefaultValue = 0;

				m_dtTable.Columns.Add(dtCol);
			}

			if (m_dtTable.Columns.IndexOf("dif_qty") == -1)
			{
				DataColumn dtCol = new DataColumn("dif_qty", typeof(double));
				dtCol.DefaultValue = 0;

				m_dtTable.Columns.Add(dtCol);
			}

			// Lot totals are merged before binding, so the grid shows them at once.
			RefreshSheetExpStock();

			dataGrid1.ItemsSource = this.m_dtTable;

			// 전체 검색 포커스
			dataGrid1.Focus();
		}

		private void RefreshSheetExpStock()
		{
			// With no table or no rows there is nothing to merge.
			if (m_dtTable == null)
				return;

			if (m_dtTable.Rows.Count == 0)
				return;

			string sFilter = string.Empty;
			string sQuery = string.Empty;
			DataTable dtTable = null;

			// 전체 소비기한 재고조사
			sQuery = GetExpStockTotal(false);

			// One grouped query (false means no per-row filter) returns lot balances for every
			// location. They are matched back to m_dtTable in memory below.
			dtTable = GVar.Db.GetDataTable(sQuery, true);
			if (dtTable == null)
				return;

			// With no lot rows at all, exp_qty stays at its default 0 and dif_qty becomes cur_qty
			// on every row.
			if (dtTable.Rows.Count == 0)
			{
				foreach (DataRow dr in m_dtTable.Rows)
					dr["dif_qty"] = double.Parse(dr["cur_qty"].ToString()) - double.Parse(dr["exp_qty"].ToString());
				return;
			}

			foreach (DataRow dr in m_dtTable.Rows)
			{
				// Rows are matched on the same keys GetExpStockTotal groups by, so at most one
				// total row is expected. A row with several matches keeps both columns at 0.
				sFilter = "pcode = " + dr["pcode"].ToString();
				sFilter += " AND ocode = " + dr["ocode"].ToString();
				sFilter += " AND scode = " + dr["scode"].ToString();

				if (GVar.ConfigDB.AddonWms)
				{
					sFilter += " AND rcode = " + dr["rcode"].ToString();
					sFilter += " AND rccode = " + dr["rccode"].ToString();
				}

				var dtRows = dtTable.Select(sFilter);

				if (dtRows.Length > 0)
				{
					if (dtRows.Length == 1)
					{
						// Example: cur_qty 10 and remain_qty 7 give exp_qty 7 and dif_qty 3.
						// AcceptChanges keeps these computed values from marking the row modified.
						dr["exp_qty"] = double.Parse(dtRows[0]["remain_qty"].ToString());
						dr["dif_qty"] = double.Parse(dr["cur_qty"].ToString()) - double.Parse(dtRows[0]["remain_qty"].ToString());

						dr.AcceptChanges();
					}
				}
				else
				{
					// No lot balance for this location, so dif_qty is cur_qty minus the default 0.
					dr["dif_qty"] = double.Parse(dr["cur_qty"].ToString()) - double.Parse(dr["exp_qty"].ToString());
				}
			}
		}

		private string GetExpStockTotal(bool _bEachYn = false)
		{
			// Builds the lot balance query. Each UNION ALL part fills one of f_qty, s_qty or m_qty
			// and zeroes the others. The outer group then gives remain_qty = f_qty − s_qty − m_qty
			// per product, office, storehouse and, with WMS, rack and case; for example, lots 20,
			// sales 5 and moves out 3 give remain_qty 12. With _bEachYn every part is limited to
			// m_dtRowMain's keys, so that row must be set.
			string sQuery = string.Empty;

			sQuery = "SELECT";
			sQuery += " a.pcode, a.ocode, a.scode";

			if (GVar.ConfigDB.AddonWms)
			{
				sQuery += " ,a.rcode, a.rccode"; //wms 사용할때는 로케이션코드, 로케이션표시코드 추가된 조건으로 조회.
			}

			sQuery += " ,SUM(a.f_qty) AS f_qty";
			sQuery += " ,SUM(a.s_qty) AS s_qty";
			sQuery += " ,SUM(a.m_qty) AS m_qty";
			sQuery += " ,SUM(a.f_qty) - SUM(a.s_qty) - SUM(a.m_qty) AS remain_qty";

			sQuery += " FROM(";

			// 기초
			sQuery += " SELECT";
			// Lot records: every expriation_stock row adds its f_qty, whatever its in_type.
			sQuery += " a.pcode, a.ocode, a.scode";

			if (GVar.ConfigDB.AddonWms)
			{
				sQuery += " , a.rcode, a.rccode"; //wms 사용할때는 로케이션코드, 로케이션표시코드 추가된 조건으로 조회.
			}

			sQuery += " , SUM(a.f_qty) f_qty";
			sQuery += " , 0 AS s_qty";
			sQuery += " , 0 AS m_qty";

			sQuery += " FROM expriation_stock AS a";

			sQuery += " WHERE 1 = 1";

			// 전체검색
			if (_bEachYn)
			{
				sQuery = sQuery + " AND a.pcode = " + m_dtRowMain["pcode"].ToString();
				sQuery = sQuery + " AND a.ocode = " + m_dtRowMain["ocode"].ToString();
				sQuery = sQuery + " AND a.scode = " + m_dtRowMain["scode"].ToString();

				if (GVar.ConfigDB.AddonWms)
				{
					sQuery = sQuery + " AND a.rcode = " + m_dtRowMain["rcode"].ToString();
					sQuery = sQuery + " AND a.rccode =" + m_dtRowMain["rccode"].ToString();
				}
			}

			sQuery += " GROUP BY a.pcode, a.ocode, a.scode";

			if (GVar.ConfigDB.AddonWms)
			{
				sQuery += " ,a.rcode, a.rccode"; //wms 사용할때는 로케이션코드, 로케이션표시코드 추가된 조건으로 조회.
			}

			sQuery += " UNION all";

			// 판매
			sQuery += " SELECT";
			// Sales usage. The office comes from sale_m, and the storehouse and rack from the
			// matching sale_d line. It is summed into s_qty.
			sQuery += " a.pcode, s.ocode, d.scode";

			if (GVar.ConfigDB.AddonWms)
			{
				sQuery += " , d.rcode, d.rccode"; //wms 사용할때는 로케이션코드, 로케이션표시코드 추가된 조건으로 조회.
			}

			sQuery += " , 0 AS f_qty";
			sQuery += " , SUM(a.qty) AS s_qty";
			sQuery += " , 0 AS m_qty";

			sQuery += " FROM sale_d_expriation AS a";

			sQuery += " INNER JOIN sale_m AS s ON a.midx = s.midx";
			sQuery += " INNER JOIN sale_d AS d ON a.midx = d.midx AND a.seq = d.seq";

			sQuery += " WHERE 1 = 1";

			// With the checkbox off, only usage tied to a lot (expriation_midx set) counts. With
			// it on, unlinked usage is counted as well.
			if (chkNoExpriationYn.IsChecked == false)
			{
				// 수동출고 포함할때 nullable
				sQuery += " AND a.expriation_midx IS NOT NULL";
			}

			// 전체검색
			if (_bEachYn)
			{
				sQuery = sQuery + " AND a.pcode = " + m_dtRowMain["pcode"].ToString();
				sQuery = sQuery + " AND s.ocode = " + m_dtRowMain["ocode"].ToString();
				sQuery = sQuery + " AND d.scode = " + m_dtRowMain["scode"].ToString();

				if (GVar.ConfigDB.AddonWms)
				{
					sQuery = sQuery + " AND d.rcode = " + m_dtRowMain["rcode"].ToString();
					sQuery = sQuery + " AND d.rccode =" + m_dtRowMain["rccode"].ToString();
				}
			}

			sQuery += " GROUP BY a.pcode, s.ocode, d.scode";

			if (GVar.ConfigDB.AddonWms)
			{
				sQuery += ",d.rcode, d.rccode"; //wms 사용할때는 로케이션코드, 로케이션표시코드 추가된 조건으로 조회.
			}

			sQuery += " UNION all";

			// 매입
			sQuery += " SELECT";
			// Buy lot records are summed into s_qty as well, so they are subtracted exactly like
			// sales.
			sQuery += " a.pcode, s.ocode, d.scode";

			if (GVar.ConfigDB.AddonWms)
			{
				sQuery += " , d.rcode, d.rccode"; //wms 사용할때는 로케이션코드, 로케이션표시코드 추가된 조건으로 조회.
			}

			sQuery += " , 0 AS f_qty";
			sQuery += " , SUM(a.qty) AS s_qty";
			sQuery += " , 0 AS m_qty";

			sQuery += " FROM buy_d_expriation AS a";

			sQuery += " INNER JOIN buy_m AS s ON a.midx = s.midx";
			sQuery += " INNER JOIN buy_d AS d ON a.midx = d.midx AND a.seq = d.seq";

			sQuery += " WHERE 1 = 1";

			if (chkNoExpriationYn.IsChecked == false)
			{
				// 수동출고 포함할때 nullable
				sQuery += " AND a.expriation_midx IS NOT NULL";
			}

			// 전체검색
			if (_bEachYn)
			{
				sQuery = sQuery + " AND a.pcode = " + m_dtRowMain["pcode"].ToString();
				sQuery = sQuery + " AND s.ocode = " + m_dtRowMain["ocode"].ToString();
				sQuery = sQuery + " AND d.scode = " + m_dtRowMain["scode"].ToString();

				if (GVar.ConfigDB.AddonWms)
				{
					sQuery = sQuery + " AND d.rcode = " + m_dtRowMain["rcode"].ToString();
					sQuery = sQuery + " AND d.rccode =" + m_dtRowMain["rccode"].ToString();
				}
			}

			sQuery += " GROUP BY a.pcode, s.ocode, d.scode";

			if (GVar.ConfigDB.AddonWms)
			{
				sQuery += ",d.rcode, d.rccode"; //wms 사용할때는 로케이션코드, 로케이션표시코드 추가된 조건으로 조회.
			}

			sQuery += " UNION all";

			// 이동출고
			sQuery += " SELECT";
			// Stock moves subtract from the source side (the _o columns) as m_qty.
			sQuery += " a.pcode, b.ocode_o AS ocode, b.scode_o AS scode";

			if (GVar.ConfigDB.AddonWms)
			{
				sQuery += " , b.rcode_o AS rcode, b.rccode_o AS rccode"; //wms 사용할때는 로케이션코드, 로케이션표시코드 추가된 조건으로 조회.
			}

			sQuery += " , 0 AS f_qty";
			sQuery += " , 0 AS s_qty";
			sQuery += " , SUM(a.qty) AS m_qty";

			sQuery += " FROM stock_move_expriation AS a";

			sQuery += " INNER JOIN stock_move AS b ON a.midx = b.nidx";

			sQuery += " WHERE 1 = 1";

			if (chkNoExpriationYn.IsChecked == false)
			{
				// 수동출고 포함할때 nullable
				sQuery += " AND a.expriation_midx IS NOT NULL";
			}

			// 전체검색
			if (_bEachYn)
			{
				sQuery = sQuery + " AND a.pcode = " + m_dtRowMain["pcode"].ToString();
				sQuery = sQuery + " AND b.ocode_o = " + m_dtRowMain["ocode"].ToString();
				sQuery = sQuery + " AND b.scode_o = " + m_dtRowMain["scode"].ToString();

				if (GVar.ConfigDB.AddonWms)
				{
					sQuery = sQuery + " AND b.rcode_o = " + m_dtRowMain["rcode"].ToString();
					sQuery = sQuery + " AND b.rccode_o =" + m_dtRowMain["rccode"].ToString();
				}
			}

			sQuery += " GROUP BY a.pcode, b.ocode_o, b.scode_o";
			
			if (GVar.ConfigDB.AddonWms)
			{
				sQuery += " , b.rcode_o, b.rccode_o"; //wms 사용할때는 로케이션코드, 로케이션표시코드 추가된 조건으로 조회.
			}

			// Only when the checkbox is on, unlinked moves also add their quantity to the
			// destination side (the _i columns) as f_qty. This mirrors the unlinked outflow
			// counted above.
			if (chkNoExpriationYn.IsChecked == true)
			{
				sQuery += " UNION all";

				// 수동입고
				sQuery += " SELECT";
				sQuery += " a.pcode, b.ocode_i AS ocode, b.scode_i AS scode";

				if (GVar.ConfigDB.AddonWms)
				{
					sQuery += " , b.rcode_i AS rcode, b.rccode_i AS rccode"; //wms 사용할때는 로케이션코드, 로케이션표시코드 추가된 조건으로 조회.
				}

				sQuery += " , SUM(a.qty) AS f_qty";
				sQuery += " , 0 AS s_qty";
				sQuery += " , 0 AS m_qty";

				sQuery += " FROM stock_move_expriation AS a";

				sQuery += " INNER JOIN stock_move AS b ON a.midx = b.nidx";

				sQuery += " WHERE 1 = 1";

				sQuery += " AND a.expriation_midx IS NULL";

				// 전체검색
				if (_bEachYn)
				{
					sQuery = sQuery + " AND a.pcode = " + m_dtRowMain["pcode"].ToString();
					sQuery = sQuery + " AND b.ocode_i = " + m_dtRowMain["ocode"].ToString();
					sQuery = sQuery + " AND b.scode_i = " + m_dtRowMain["scode"].ToString();

					if (GVar.ConfigDB.AddonWms)
					{
						sQuery = sQuery + " AND b.rcode_i = " + m_dtRowMain["rcode"].ToString();
						sQuery = sQuery + " AND b.rccode_i =" + m_dtRowMain["rccode"].ToString();
					}
				}

				sQuery += " GROUP BY a.pcode, b.ocode_i, b.scode_i";

				if (GVar.ConfigDB.AddonWms)
				{
					sQuery += " , b.rcode_i, b.rccode_i"; //wms 사용할때는 로케이션코드, 로케이션표시코드 추가된 조건으로 조회.
				}
			}

			sQuery += " ) AS a";

			// The outer group collapses the parts into one balance row per location key.
			sQuery += " GROUP BY a.pcode, a.ocode, a.scode";

			if (GVar.ConfigDB.AddonWms)
			{
				sQuery += " ,a.rcode, a.rccode"; //wms 사용할때는 로케이션코드, 로케이션표시코드 추가된 조건으로 조회.
			}

			return sQuery;
		}

		private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// RemovedItems is empty for the first selection made while a combo is filled, so
			// loading does not start a search.
			if (e.RemovedItems.Count == 0)
				return;

			// 스프레드 clear
			dataGrid1.ItemsSource = null;

			// 창고 콤보
			FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice.SelectedValue.ToString())), FillComboBoxUtil.TopItemType.ALL);

			// 사업장별 목록 숨김
			if (cmbOffice.SelectedIndex == 0)
			{
				// Under ALL the office column is shown just left of the storehouse column. With
				// one office it is hidden, since every row has the same office.
				dataGrid1.Columns["officename"].VisibleIndex = dataGrid1.Columns["storehouse"].VisibleIndex - 1;
				dataGrid1.Columns["officename"].Visible = true;
			}
			else
			{
				dataGrid1.Columns["officename"].VisibleIndex = 0;
				dataGrid1.Columns["officename"].Visible = false;
			}

			// 이벤트 호출
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
				return;

			// 스프레드 clear
			dataGrid1.ItemsSource = null;

			// Racks are listed again for the new storehouse. The case list changes only when the
			// rack combo raises its own change.
			if (GVar.ConfigDB.AddonWms && cmbStoreHouses.SelectedValue != null)
			{
				var nScode = int.Parse(cmbStoreHouses.SelectedValue.ToString());
				FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(nScode), FillComboBoxUtil.TopItemType.ALL);
			}

			// 이벤트 호출
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void cmbRack_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
				return;

			// 스프레드 clear
			dataGrid1.ItemsSource = null;

			if (GVar.ConfigDB.AddonWms && cmbRack.SelectedValue != null)
			{
				// Cases are listed again for the new rack before the search runs.
				var nRcode = int.Parse(cmbRack.SelectedValue.ToString());
				FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData(nRcode), FillComboBoxUtil.TopItemType.ALL);
			}

			// 이벤트 호출
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void cmbRackCase_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// A change of rack case only starts a new search.
			if (e.RemovedItems.Count == 0)
				return;

			// 이벤트 호출
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// 초기화면에는 탄다.
			if (e.RemovedItems.Count == 0)
				return;

			// 이벤트 호출
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void btnProduct_Click(object sender, RoutedEventArgs e)
		{
			// 중분류 단일 선택 팝업 호출
			var prodCateWin = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH) { Owner = this.Owner };

			// The popup's Code2_Sub_Result is put into the category combo. The search is raised
			// explicitly as well, so it runs even when the value did not change.
			if (prodCateWin.ShowDialog() == true)
			{
				cmbProductCategory.SelectedValue = prodCateWin.Code2_Sub_Result;
				// 이벤트 호출
				btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
			}
		}

		private void cmbProductCategory2_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// 초기화면에는 탄다.
			if (e.RemovedItems.Count == 0)
				return;

			// The chosen group is saved for the next Window_Loaded. On a null selection the stored
			// value is written back unchanged.
			if (cmbProductCategory2.SelectedValue != null)
				m_cfgForm.SetValue("소비기한재고조정_상품그룹1", cmbProductCategory2.SelectedValue.ToString());
			else
				m_cfgForm.SetValue("소비기한재고조정_상품그룹1", m_cfgForm.GetValue("소비기한재고조정_상품그룹1", "-1"));

			// 이벤트 호출
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void cmbProductCategory3_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// 초기화면에는 탄다.
			if (e.RemovedItems.Count == 0)
				return;

			// Same persistence as the first group combo, under its own key.
			if (cmbProductCategory3.SelectedValue != null)
				m_cfgForm.SetValue("소비기한재고조정_상품그룹2", cmbProductCategory3.SelectedValue.ToString());
			else
				m_cfgForm.SetValue("소비기한재고조정_상품그룹2", m_cfgForm.GetValue("소비기한재고조정_상품그룹2", "-1"));


			// 이벤트 호출
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}
		private void fbProduct_AfterFind(object sender, bool succ)
		{
			// A failed find clears the grid and does not search.
			if (succ == false)
			{
				// 스프레드 clear
				dataGrid1.ItemsSource = null;
				return;
			}

			// 이벤트 호출
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
		{
			// The default ToString of the nested Params types gives their full type name.
			// Comparing it shows which finder variant is set, and the parameters are replaced only
			// when the variant no longer matches the PC settings.
			if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
			{
				if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
				{
					fbProduct.Parms = new ProductDalvazoFindWindow.Params("")
					{
						IsAllowMultiSelect = true
						,
						IsShowBoxData = false
						,
						IsShowSetData = false
						,
						IsMultiQtyView = false
					};
				}
			}
			else if(!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
			{
				if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
				{
					fbProduct.Parms = new ProductFindWindow.Params("")
					{
						IsAllowMultiSelect = true
						,
						IsShowBoxData = false
						,
						IsShowSetData = false
						,
						IsMultiQtyView = false
					};
				}
			}
			else
			{
				if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
				{
					fbProduct.Parms = new ProductInformalFindWindow.Params("")
					{
						IsAllowMultiSelect = true
						,
						IsShowBoxData = false
						,
						IsShowSetData = false
						,
						IsMultiQtyView = false
					};
				}
			}
		}
		private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
		{
			// Cleared first, so no row stays current when the new item is not a data row.
			m_dtRowMain = null;

			dataGrid1.RowChangedSelection(e);

			// A change raised without a routed event leaves m_dtRowMain null and does not load
			// lots.
			if (e.RoutedEvent == null)
				return;

			DataRowView drv = e.NewItem as DataRowView;

			if (drv != null)
			{
				DataRow dr = drv.Row;
				m_dtRowMain = dr;

				RefreshData_Exp();
			}
		}

		private void RefreshData_Exp()
		{
			if (m_dtRowMain == null)
			{
				// Without a row, the lot table is emptied and the header labels are reset.
				m_dtTable_Exp.Clear();

				lab_pcode.Content = Properties.Resources.Str05409;
				lab_pname.Content = Properties.Resources.Str05410;
				lab_norm.Content = Properties.Resources.Str05408;
			}
			else
			{
				string sQuery = GetSqlSelect_Exp();

				sQuery += " WHERE 1 = 1";
				// Only in_type 3 lots are listed, the same type passed to every
				// ExpriationStockTable call on this form. The keys select one product at one
				// location.
				sQuery += " AND e.in_type = 3";
				sQuery = sQuery + " AND e.pcode = " + m_dtRowMain["pcode"].ToString();
				sQuery = sQuery + " AND e.ocode = " + m_dtRowMain["ocode"].ToString();
				sQuery = sQuery + " AND e.scode = " + m_dtRowMain["scode"].ToString();

				if (GVar.ConfigDB.AddonWms)
				{
					sQuery = sQuery + " AND e.rcode = " + m_dtRowMain["rcode"].ToString();
					sQuery = sQuery + " AND e.rccode =" + m_dtRowMain["rccode"].ToString();
				}

				sQuery += " ORDER BY e.midx";

				if (m_dtTable_Exp != null)
					m_dtTable_Exp.Dispose();

				m_dtTable_Exp = GVar.Db.GetDataTable(sQuery, true);
				// midx is made the primary key, so rows can be found by midx when they are
				// deleted.
				GVar.Db.CreateTablePrimaryKey(m_dtTable_Exp, new string[] { "midx" });

				dataGrid_Exp.ItemsSource = this.m_dtTable_Exp;
			}

			// The header labels name the product whose lots are shown.
			lab_pcode.Content = Properties.Resources.Str02105 + " " + m_dtRowMain["pcode1"]?.ToString();
			lab_pname.Content = Properties.Resources.Str00509 + " " + m_dtRowMain["pname"]?.ToString();
			lab_norm.Content = Properties.Resources.Str02106 + " " + m_dtRowMain["norm"]?.ToString();

			// A new row is appended last and focused on the first tab-stop column,
			// expriation_date, ready for entry.
			AddNewRow_Exp();
			dataview_Exp.MoveLastRow();
			dataGrid_Exp.CurrentColumn = dataGrid_Exp.GetFirstTabColumn(IsTabStopColumn_Exp);

			dataGrid_Exp.SelectItem(dataGrid_Exp.View.FocusedRowHandle);
		}

		private DataRow AddNewRow_Exp()
		{
			// The new row's quantity is taken from the main row's dif_qty, so entering only a date
			// records the lot that closes the gap. For example, cur_qty 10 and exp_qty 7 give
			// f_qty 3.
			var dtRow = ExpriationStockTable.GetNewRow_Each(m_dtTable_Exp);

			dtRow["dealdate"] = DateTime.Today;

			dtRow["in_type"] = 3;
			dtRow["pcode"] = m_dtRowMain["pcode"];
			dtRow["ocode"] = m_dtRowMain["ocode"];
			dtRow["scode"] = m_dtRowMain["scode"];
			dtRow["f_qty"] = m_dtRowMain["dif_qty"];
			dtRow["c_qty"] = 0;
			// Link keys are empty because these lots come from manual adjustment, not from a
			// linked document.
			dtRow["link_key_mast"] = string.Empty;
			dtRow["link_key_det"] = string.Empty;

			if (GVar.ConfigDB.AddonWms)
			{
				// Rack and case are copied only with WMS, matching the columns GetSqlSelect_Exp
				// selects.
				dtRow["rcode"] = m_dtRowMain["rcode"];
				dtRow["rccode"] = m_dtRowMain["rccode"];
			}

			return dtRow;
		}

		private string GetSqlSelect_Exp()
		{
			string sQuery = string.Empty
				;
			sQuery = "SELECT";
			// The columns match the new row that AddNewRow_Exp fills, so inserted and loaded rows
			// share one layout.
			sQuery += " e.midx, e.dealdate, e.pcode, e.ocode, e.scode";

			if (GVar.ConfigDB.AddonWms)
			{
				sQuery += ", e.rcode, e.rccode";
			}

			sQuery += " , e.expriation_date, e.f_qty, e.c_qty";
			sQuery += " , e.in_type, e.link_key_mast, e.link_key_det, e.data_updated";

			sQuery += " FROM expriation_stock AS e";
			sQuery += " INNER JOIN product_m AS p ON e.pcode = p.code";

			return sQuery;
		}

		private bool IsTabStopColumn_Exp(string _fieldName)
		{
			bool bResult = false;

			// Only expriation_date and f_qty are tab stops, which is where RefreshData_Exp puts
			// the cursor.
			if (_fieldName == "expriation_date" || _fieldName == "f_qty")
				bResult = true;
			else
				bResult = false;

			return bResult;
		}

		private void dataview_Exp_CellValueChanged(object sender, CellValueChangedEventArgs e)
		{
			bool bIsUpate = false;

			object value = e.Value;
			var dtRow = ((DataRowView)e.Row).Row;

			// A cleared cell is replaced by GetDbNotNullValue for the column's type, so the row
			// never holds DBNull.
			if (value == DBNull.Value)
			{
				value = GVar.Db.GetDbNotNullValue(m_dtTable_Exp.Columns[e.Column.FieldName].DataType);
				dtRow[e.Column.FieldName] = value;
			}

			// Equal to the old value by reference or by Equals, so nothing changed and nothing is
			// written.
			if (e.OldValue == value || e.OldValue.Equals(value))
			{
				return;
			}

			int nIndex = dataGrid_Exp.GetListIndexByRowHandle(e.RowHandle);

			// A midx of -1 marks the unsaved new row. Edits to its other columns stay in memory;
			// entering expriation_date inserts the whole row, after which a fresh new row is
			// appended.
			if (int.Parse(dtRow["midx"].ToString()) == -1)
			{
				if (e.Column.FieldName != "expriation_date")
				{
					return;
				}

				bIsUpate = ExpriationStockTable.DBInsert(GVar.Db, 3, dtRow);

				if (bIsUpate)
				{
					AddNewRow_Exp();
				}
			}
			else
			{
				// A pending proposed version is ended, so the row holds the edited value before
				// the check and the write.
				if (dtRow.RowState == DataRowState.Unchanged && dtRow.HasVersion(DataRowVersion.Proposed))
					dtRow.EndEdit();

				string sMsg = string.Empty;

				// When DBCheckUpdateOrDeleteYn refuses a change, its message is shown and the cell
				// edit is rolled back.
				if (!ExpriationStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 3, out sMsg, dtRow["midx"].ToString(), false))
				{
					MessageBox.Show(sMsg, "확인");
					dtRow.RejectChanges();
					return;
				}

				// Only the edited field is written. A failed write restores the row.
				bIsUpate = UpdateDetail_Exp(dtRow, e.Column.FieldName);

				if (!bIsUpate)
				{
					dtRow.RejectChanges();
				}
			}

			if (bIsUpate)
			{
				// After any successful insert or update, the main row and the new row's quantity
				// are recomputed.
				RefreshSheetEachExpStock();
			}
		}

		private void RefreshSheetEachExpStock()
		{
			bool bCheck = false;

			// Without a focused main row there is nothing to recount.
			if (m_dtRowMain == null)
			{
				return;
			}

			string sQuery = string.Empty;
			DataTable dtTable = null;

			// 개별 소비기한 재고조사
			sQuery = GetExpStockTotal(true);

			// The same balance query, limited to m_dtRowMain. remain_qty becomes exp_qty and
			// cur_qty minus it becomes dif_qty; with no balance row, exp_qty is 0, so cur_qty 10
			// gives dif_qty 10.
			dtTable = GVar.Db.GetDataTable(sQuery, true);

			if (dtTable != null && dtTable.Rows.Count > 0)
				bCheck = true;

			if (bCheck)
			{
				m_dtRowMain["exp_qty"] = double.Parse(dtTable.Rows[0]["remain_qty"].ToString());
				m_dtRowMain["dif_qty"] = double.Parse(m_dtRowMain["cur_qty"].ToString()) - double.Parse(dtTable.Rows[0]["remain_qty"].ToString());

				m_dtRowMain.AcceptChanges();
			}
			else
			{
				m_dtRowMain["exp_qty"] = 0;
				m_dtRowMain["dif_qty"] = double.Parse(m_dtRowMain["cur_qty"].ToString()) - double.Parse(m_dtRowMain["exp_qty"].ToString());

				m_dtRowMain.AcceptChanges();
			}

			// The trailing new row's prefilled quantity follows the new difference. AcceptChanges
			// on both tables keeps these computed values from counting as edits.
			m_dtTable_Exp.Rows[m_dtTable_Exp.Rows.Count - 1]["f_qty"] = m_dtRowMain["dif_qty"];
			m_dtTable_Exp.AcceptChanges();
		}

		private bool UpdateDetail_Exp(DataRow _dtRow, string _sField)
		{
			if (!ExpriationStockTable.DBUpdateField(GVar.Db, 3, _dtRow, _sField))
			{
				return false;
			}

			return true;
		}

		private void btnDel_Click(object sender, RoutedEventArgs e)
		{
			// Without delete rights the click does nothing.
			if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL))
			{
				return;
			}

			if (m_dtTable_Exp != null)
			{
				if (m_dtTable_Exp.Rows.Count > 0)
				{
					dataview_Exp.CommitEditing();	// 에디트 되는 동안에 값을 지워 버리면 DataRow가 NULL 오류가 난다.
				}
			}

			this.Cursor = Cursors.Wait;

			// 현재 선택된 열을 삭제한다.
			if (DeleteDetail(false) > 0)
			{
				// Totals are recomputed only when at least one row was removed.
				FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
				RefreshSheetEachExpStock();
			}

			// 에디트 버라벨처리 이후 Focus를 못잡는 오류 있어서 잡아 준다.
			dataGrid_Exp.View.Focus();

			this.Cursor = Cursors.Arrow;
		}

		private int DeleteDetail(bool _isAllDelete)
		{
			bool bExpReturn = false;

			string sMsg = string.Empty;

			// 출고내역이 있는지 확인
			// 행삭제 관련 됨.
			string sMidxs = string.Empty;

			// With only the trailing new row, or none, there is nothing to delete.
			if (m_dtTable_Exp == null || m_dtTable_Exp.Rows.Count <= 1)
				return 0;

			bool bAggregate = false;	// 자동으로 첫번째 열을 Select 했을 때 true

			if (!_isAllDelete)
			{
				// With no selection, the focused row is selected. bAggregate remembers that, so
				// the selection is undone if the delete stops.
				if (dataGrid_Exp.SelectedItems.Count == 0)
				{
					dataGrid_Exp.SelectItem(dataview_Exp.FocusedRowHandle);
					bAggregate = true;
				}
			}
			else
			{
				dataGrid_Exp.SelectAll();
				bAggregate = true;
			}

			// The last list row is the unsaved new row. If it is the only selected row the user is
			// told it cannot be deleted; otherwise it is quietly unselected.
			var indx = dataGrid_Exp.GetRowHandleByListIndex(m_dtTable_Exp.Rows.Count - 1);

			if (dataGrid_Exp.SelectedItems.Count == 1 && dataGrid_Exp.GetSelectedRowHandles()[0] == indx)
			{
				MsgBox.ShowInformation(Properties.Resources.MSG_DEL_LAST_ROW);
				if (bAggregate)
				{
					dataGrid_Exp.UnselectAll();
				}
				return 0;
			}

			dataGrid_Exp.UnselectItem(indx);

			// Each selected row goes through the same check used for edits. Refused rows are
			// gathered as row handles in a comma list and unselected after one message.
			foreach (int nRowHandle in dataGrid_Exp.GetSelectedRowHandles())
			{
				var dtSelRow = dataGrid_Exp.GetRow(nRowHandle) as DataRowView;

				if (!ExpriationStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 3, out sMsg, dtSelRow.Row["midx"].ToString(), false))
				{
					bExpReturn = true;
					
					if((sMidxs) == "")
					{
						sMidxs = nRowHandle.ToString();
					}
					else
					{
						sMidxs = sMidxs + "," + nRowHandle.ToString();
					}
				}
			}

			if (bExpReturn == true)
			{
				MessageBox.Show("출고내역이 있는자료는 삭제에서 제외됩니다.", "확인");

				if (sMidxs != "")
				{
					var aMidxs = sMidxs.Split(',');
					for (int i = 0; i < aMidxs.Length; i++)
					{
						dataGrid_Exp.UnselectItem(int.Parse(aMidxs[i]));
					}
				}

				// If every selected row was refused, nothing is deleted.
				if (dataGrid_Exp.SelectedItems.Count == 0)
					return 0;
			}

			string sCaption = string.Empty;
			string sMessage = string.Empty;

			if (!_isAllDelete)
			{
				sCaption = Properties.Resources.Str02600;										// 삭제 확인
				// The confirmation shows how many rows are still selected after the refusals.
				sMessage = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid_Exp.SelectedItems.Count);
			}
			else
			{
				sCaption = Properties.Resources.Str00003;
				sMessage = string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);
			}

			if (MsgBox.ShowYesNo(sMessage, sCaption) == MessageBoxResult.No)
			{
				if (bAggregate)
				{
					dataGrid_Exp.UnselectAll();
				}
				return 0;
			}

			// [1] 선택된 midx 를 string 배열로 만들어 둔다.
			// 1-1. 선택된 데이터 (dataGrid.Selected.Rows) 에서는 공간 인터섹션이 풀리는 경우가 발생된다.
			// 1-2. 때문에 left 여백이 ROW수만큼 넘어가는 오류가 있다.
			string[] aSelectRows = new string[dataGrid_Exp.SelectedItems.Count];
			// The loop below reads only this array of midx values.
			var iSelRowCnt = 0;
			foreach (object rows in dataGrid_Exp.SelectedItems)
			{
				aSelectRows[iSelRowCnt++] = (rows as DataRowView)["midx"].ToString();
			}

			ProgressDialog pd = null;

			// The progress dialog appears only when more than one row is deleted.
			if (aSelectRows.Length > 1)
			{
				pd = new ProgressDialog();
				pd.Show(this.Owner, Properties.Resources.Str04026, aSelectRows.Length);
			}

			int nRetCount = 0;


			// Each row is deleted in the database, then from the table. The first failure stops
			// the loop and returns the count already deleted, and those earlier deletions stay.
			for (var i = 0; i < aSelectRows.Length; i++)
			{

				if (!ExpriationStockTable.DBDeleteMidxKey(GVar.Db, 3, aSelectRows[i]))
				{
					pd?.Close();
					return nRetCount;
				}
				else
				{
					nRetCount++;

					GVar.Db.DataRowDelete(m_dtTable_Exp, aSelectRows[i]);

					pd?.Increase();
				}
			}

			pd?.Close();

			return nRetCount;
		}

		private void dataview_Exp_ShownEditor(object sender, EditorEventArgs e)
		{
			// SelectAll is deferred through the dispatcher, so it runs after the editor has
			// finished showing its value.
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				e.Editor.SelectAll();
			}));
		}

		private void dataGrid_Exp_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
		{

			// Keeps the trailing new row at the bottom in either direction. Against any other row
			// it sorts greater when ascending and smaller when descending; all other pairs use the
			// default sort.
			var iLastIndex = m_dtTable_Exp.Rows.Count - 1;

			e.Handled = true;
			if (e.ListSourceRowIndex1 == iLastIndex)
				e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? 1 : -1;
			else if (e.ListSourceRowIndex2 == iLastIndex)
				e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? -1 : 1;
			else
				e.Handled = false;
		}

		private void ButtonEditSettings_ExpriationButtonClick(object sender, RoutedEventArgs e)
		{
			// Deferred, so the button click finishes before the modal window opens.
			this.Dispatcher.BeginInvoke(new Action(ExpriationButtonClick));
		}

		private void ExpriationButtonClick()
		{
			// Uses the left grid's focused row, which need not be m_dtRowMain.
			int nRow = dataview1.FocusedRowHandle;
			var win = new ExpriationInOutWindow((dataGrid1.GetRow(nRow) as DataRowView).Row) { Owner = this.Owner };
			win.ShowDialog();
		}

		private void chkNoExpriationYn_Click(object sender, RoutedEventArgs e)
		{
			// Saves the checkbox state. The new value applies at the next search or lot recount.
			m_cfgForm.SetValue("소비기한재고조정_수동출고내역포함", chkNoExpriationYn.IsChecked.ToString());
		}

		private void dataview_Exp_GotFocus(object sender, RoutedEventArgs e)
		{
			// When only the new row exists, focusing the lot grid opens its editor at once.
			if (m_dtTable_Exp != null && m_dtTable_Exp.Rows.Count == 1 && dataview_Exp.ActiveEditor == null)
			{
				dataview_Exp.ShowEditor();
			}
		}

		private void CommitExpGrid()
		{
			// Any exception from committing is swallowed, so closing, printing, export and search
			// still go ahead.
			try
			{
				if (m_dtTable_Exp != null)
				{
					if (m_dtTable_Exp.Rows.Count > 0)
					{
						dataview_Exp.CommitEditing();	// 에디트 되는 동안에 값을 지워 버리면 DataRow가 NULL 오류가 난다.
					}   
				}
			}
			catch (Exception)
			{

			}
		}
	}
}
