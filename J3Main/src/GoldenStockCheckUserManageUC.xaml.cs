/*
 * Shows user-entered stock count records for one office and warehouse over a date range, and
 * copies selected counts into the stock check table. Loading fills the filter combos and sets up
 * the grid. Rendering applies permission and option rules to the columns. The Query button, F5 or
 * a successful customer pick runs RefreshSheet, which builds one SQL text from every filter and
 * binds the resulting DataTable to the grid. Most filter changes clear the grid's source, so rows
 * from an earlier query are not left on screen after the criteria change. btnTrans_Click sums the
 * selected rows per date, office, warehouse and product, then inserts or updates one stock check
 * row per group.
 */
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace J3Main
{
	[DesignTimeVisible(false)]
	public partial class GoldenStockCheckUserManageUC : MdiChildCommon
	{
		/// <summary>
		/// Writes the summed counts into the stock check table in btnTrans_Click; it is bound to
		/// the shared database connection.
		/// </summary>
		private StockCheckTable m_dbObject;
		/// <summary>
		/// Result of the last RefreshSheet, keyed on nidx; btnTrans_Click reads the selected rows
		/// from it and does nothing while it is null.
		/// </summary>
		private DataTable m_dtTable;
		private DataTable m_dtTable_toolsmart;
		private MjLib.IConfigManager m_cfgForm;
		private MjLib.IConfigManager m_cfgGrid;
		private int m_countAll;
		/// <summary>
		/// These flags are static, so every open instance of this window shares them, and the last
		/// one to read the config sets them for all.
		/// </summary>
		private static bool m_bOfficeProdView = false;
		private static bool m_bOfficePCategoryView = false;
		private static bool m_bBuyPriceView = false;
		private OptionWindowHelper m_helper;

		public GoldenStockCheckUserManageUC()
		{
			InitializeComponent();

			m_dbObject = new StockCheckTable(GVar.Db);
			// The grid config is looked up by the form config's ID, so the form config has to be
			// created first.
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
			m_helper = new OptionWindowHelper(m_cfgForm);
		}

		private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
		{
			// When common loading fails the window is closed; the find window setup below still
			// runs afterwards.
			if (!this.InitControls())
			{
				this.Close();
			}

			// The product search window type comes from PC settings. Dalvazo takes priority, then
			// the full window, then the informal one. fbProduct_GotFocus reapplies the same choice
			// when the setting differs from the current Parms type.
			if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
			{
				this.fbProduct.Parms = new ProductDalvazoFindWindow.Params("") { IsShowBoxData = false, IsShowSetData = false, IsAllowMultiSelect = true, IsMultiQtyView = false };
			}
			else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
			{
				this.fbProduct.Parms = new ProductFindWindow.Params("") { IsShowBoxData = false, IsShowSetData = false, IsAllowMultiSelect = true, IsMultiQtyView = false };
			}
			else
			{
				this.fbProduct.Parms = new ProductInformalFindWindow.Params("") { IsShowBoxData = false, IsShowSetData = false, IsAllowMultiSelect = true, IsMultiQtyView = false };
			}
		}
		private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
		{
			// Without view-or-use permission the window closes before any column rules are
			// applied.
			if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true))
			{
				this.Close();
				return;
			}

			if (GVar.ConfigDB.AddonBoxManage2)
			{
				dataGrid1.Columns["check_boruBoxPiece_qty"].Visible = true;
				dataGrid1.Columns["check_boru_qty"].Visible = true;
				dataGrid1.Columns["check_boruBox_qty"].Visible = true;
			}
			else
			{
				dataGrid1.Columns["check_boruBoxPiece_qty"].Visible = false;
				dataGrid1.Columns["check_boru_qty"].Visible = false;
				dataGrid1.Columns["check_boruBox_qty"].Visible = false;
			}

			dataGrid1.Columns["check_boruBoxPiece_qty"].Visible = false;
			dataGrid1.Columns["check_boru_qty"].Visible = false;
			dataGrid1.Columns["check_boruBox_qty"].Visible = false;

			if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true)) // 입력권한 검사한번 더. 상황따라 입력권한 그리드 활성화 여부 달라짐.
			{
				// Without input permission the counted quantity and remarks become read-only, and
				// so do the box count columns when that add-on is on.
				dataGrid1.Columns["act_qty"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
				dataGrid1.Columns["remarks"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;

				if (GVar.ConfigDB.AddonBoxManage2)
				{
					dataGrid1.Columns["check_boruBoxPiece_qty"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
					dataGrid1.Columns["check_boru_qty"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
					dataGrid1.Columns["check_boruBox_qty"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
				}
			}

			if (!GVar.Auth.IsShowBuyPrice)
			{
				// Hides the purchase price column and shows a floating notice for 1000 ms instead
				// of blocking with a dialog.
				dataGrid1.SetColumnHidden("buyprice", true);
				MjWpfForms.FloatMsg.Show(Properties.Resources.Str04213, this, false, 1000);
			}

			// Counts the product master rows with a code above zero and keeps the number in
			// m_countAll.
			m_countAll = GVar.Db.GetRowCount("product_m", "code > 0");

			this.dtpDate.Focus();
		}
		private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
		{
			// Saves the form config first, then the grid layout, when the window is closing.
			this.ClosingCommon(m_cfgForm);

			dataGrid1.MjSaveLayout();
		}
		private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// F5, F7 and F8 act only when no modifier key is held, and they go through the buttons
			// so each button's own checks apply.
			switch (e.Key)
			{
				case Key.F5:
					if (Keyboard.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(this.btnQuery);
					}
					break;
				case Key.F7:
					if (Keyboard.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(this.btnPrint);
					}
					break;
				case Key.F8:
					if (Keyboard.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(this.btnExcel);
					}
					break;
			}
		}
		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			// Printing needs the print permission flag; without it an information box is shown and
			// nothing is printed.
			if (!GVar.Auth.GetValue("(GV)PrintYn"))
			{
				MjLib.MsgBox.ShowInformation(Properties.Resources.Str11068);
				return;
			}

			// Prints in landscape, with the window title as heading and the login office name on
			// the left.
			MjWpfControls.MjDataGridPrintContent prtContent = new MjWpfControls.MjDataGridPrintContent();
			prtContent.Header.Title = this.Title;
			prtContent.Header.LeftText = GVar.LoginUser.OfficeName;
			prtContent.IsLandscape = true;

			dataGrid1.PrintDialog(prtContent);
		}
		private void btnExcel_Click(object sender, RoutedEventArgs e)
		{
			GMod.ExportToExcel(dataGrid1);
		}
		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			RefreshSheet();
		}
		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
		private void searchManageBox_Query(object sender, EventArgs e)
		{
			ControlsUtil.PerformClick(this.btnQuery);
		}
		private bool InitControls()
		{
			// Returns false when common loading fails, and the Loaded handler then closes the
			// window.
			if (!this.LoadedCommon(m_cfgForm))
			{
				return false;
			}

			// 사업장
			FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);

			if (!GVar.LoginUser.IsAdmin) // 최고관리자는 사업장 변경 가능
			{
				// 여러 사업장 가질 수 있나 체크
				if (OfficesTable.GetCountAll(GVar.Db) > 1)
				{
					// 전체 사업장 재고 조회 권한 여부 체크
					if (!GVar.Auth.AllOfficeStockView)
					{
						// 설명 띄워주기 여부 체크
						if ((bool.Parse(GVar.ConfigPC.GetValue("재고조회 권한설명", true.ToString())) == true))
						{
							// The explanation appears on each open until the user answers Yes,
							// which stores false in the PC config and stops it.
							string msgWriteAuthority = string.Format(Properties.Resources.Str04904, GVar.LoginUser.UserName);

							if (MjLib.MsgBox.ShowYesNo(msgWriteAuthority, Properties.Resources.Str04901) == MessageBoxResult.Yes)
							{
								GVar.ConfigPC.SetValue("재고조회 권한설명", false.ToString()); // 설명을 보지 않음으로 설정 변경
							}
						}

						// Locking the combo keeps a non-admin user on the office preselected from
						// their login when several offices exist and they lack all-office stock
						// view.
						cmbOffice.IsEnabled = false;  
					}
				}
			}

			// 상품분류
			FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL);
			// 창고
			FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);

			// 상품분류2
			FillComboBoxUtil.Fill(cmbProductCategory2, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("재고실사_상품그룹1", "-1"));

			// 상품분류3
			FillComboBoxUtil.Fill(cmbProductCategory3, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("재고실사_상품그룹2", "-1"));

			// 랙 / 랙칸
			if (GVar.ConfigDB.AddonWms)
			{
				dck_Rack.Visibility = Visibility.Visible;
				// Racks are filled for the login warehouse; rack cases are filled only when a rack
				// ends up selected.
				FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(GVar.LoginUser.StoreHouseCode), FillComboBoxUtil.TopItemType.NONE, 0);

				dck_RackCase.Visibility = Visibility.Visible;
				if (cmbRack.SelectedValue != null)
				{
					FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData(((int)cmbRack.SelectedValue), "s.code, s.name"), FillComboBoxUtil.TopItemType.NONE, 0);
				}
			}

			// Must be read before InitSpread, which uses it to show or hide the price columns.
			m_bBuyPriceView = bool.Parse(m_cfgForm.GetValue("실사재고_최종매입가_보기", "False"));

			InitSpread();

			// 출고처
			InitLoadPlace(cmbOffice.SelectedValue, cmbStoreHouses.SelectedValue);

			// 사업장별권한 상품만 보기
			m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));

			// 사업장별권한 상품 소분류만 보기
			m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));

			// 거래처
			CustomersFindWindow.Params pCB = new CustomersFindWindow.Params("")
			{
				Ocode = GMod.ConvertToInt(cmbOffice.SelectedValue.ToString()),
				BizMode = J3Main.BizMode.BUY
			};
			// The supplier search is limited to the selected office and to buy-side customers.
			fbCustomersBuy.Parms = pCB;

			if (!GVar.Auth.IsVisibleCustBuyInfo)
			{
				this.dplCustBuy.Visibility = Visibility.Collapsed;
			}

			return true;
		}
		private void InitSpread()
		{
			dataGrid1.SetColumnHidden("cur_box_qty", !GVar.IsBoxUse);
			dataGrid1.SetColumnHidden("cur_piece_qty", !GVar.IsBoxUse);
			dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
			dataGrid1.SetColumnHidden("piece_qty", !GVar.IsBoxUse);

			dataGrid1.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);
			dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
			dataGrid1.SetColumnHidden("cur_bowl_qty", !GVar.IsBowlUse);

			// Applies the saved grid config in VIEW style; the number formats below take decimal
			// places from the database options.
			dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
			dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum, false, false);
			dataGrid1.SetColumnTypeNumber("act_qty", GVar.ConfigDB.OptQtyDecNum, true, false);
			dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
			dataGrid1.SetColumnTypeNumber("tot_price", GVar.ConfigDB.OptPriceDecNum);
			dataGrid1.SetColumnTypeNumber("cur_box_qty", 0);
			dataGrid1.SetColumnTypeNumber("cur_piece_qty", 0);
			dataGrid1.SetColumnTypeNumber("box_qty", 0);
			dataGrid1.SetColumnTypeNumber("piece_qty", 0);

			if (GVar.ConfigDB.AddonBoxManage2)
			{
				dataGrid1.SetColumnTypeNumber("check_boruBoxPiece_qty", 0, false, true);
				dataGrid1.SetColumnTypeNumber("check_boru_qty", 0, false, true);
				dataGrid1.SetColumnTypeNumber("check_boruBox_qty", 0, false, true);
			}

			if (!GVar.IsBoxUse) dataGrid1.SetColumnHidden("cur_box_qty", !GVar.IsBoxUse);

			if (!GVar.IsBoxUse) dataGrid1.SetColumnHidden("cur_piece_qty", !GVar.IsBoxUse);

			if (!GVar.IsBoxUse) dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);

			if (!GVar.IsBoxUse) dataGrid1.SetColumnHidden("piece_qty", !GVar.IsBoxUse);

			if (!GVar.IsBowlUse) dataGrid1.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);

			if (!GVar.IsBowlUse) dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);

			if (!GVar.IsBowlUse) dataGrid1.SetColumnHidden("cur_bowl_qty", !GVar.IsBowlUse);

			// The price and total columns are shown, and offered in the column chooser, only when
			// the purchase price option is on.
			if (m_bBuyPriceView == true)
			{
				dataGrid1.SetColumnHidden("price", false);
				col_price.ShowInColumnChooser = true;
				dataGrid1.SetColumnHidden("tot_price", false);
				col_tot_price.ShowInColumnChooser = true;
			}
			else
			{
				dataGrid1.SetColumnHidden("price", true);
				col_price.ShowInColumnChooser = false;
				dataGrid1.SetColumnHidden("tot_price", true);
				col_tot_price.ShowInColumnChooser = false;
			}
		}
		private void InitLoadPlace(object _ocode, object _scode)
		{
			// A null code stays 0, and 0 adds no filter, so with no office and no warehouse every
			// load place is listed.
			int nOcode = 0, nScode = 0;

			if (_ocode != null)
			{
				nOcode = int.Parse(_ocode.ToString());
			}

			if (_scode != null)
			{
				nScode = int.Parse(_scode.ToString());
			}

			// 출고처 설정
			string strQuery = string.Empty;
			strQuery = "SELECT DISTINCT loadplace FROM product_loadplace ";
			strQuery += " WHERE 1=1 ";

			if (nOcode > 0)
			{
				strQuery += " AND ocode = " + nOcode.ToString();
			}

			// Blank load places are left out so the list holds only named places.
			strQuery += " AND loadplace <> '' ";

			if (nScode > 0)
			{
				strQuery += " AND scode = " + nScode.ToString();
			}

			strQuery += " ORDER BY loadplace ";

			// Cleared before the query, so a failed reader leaves the list empty.
			cmbLoadPlace.Items.Clear();

			DbDataReader dr = null;
			try
			{
				if (GVar.Db.ExecuteReader(strQuery, out dr) == false)
				{
					return;
				}

				// The empty first entry lets the user pick no load place, which RefreshSheet
				// treats as no filter.
				cmbLoadPlace.Items.Add("");
				while (dr.Read())
				{
					cmbLoadPlace.Items.Add(dr["loadplace"].ToString());
				}
			}
			catch (Exception ex)
			{
				GMod.ExceptionCommon(ex);
			}
			finally
			{
				// The reader is disposed on every path, including after an exception.
				if (dr != null) { dr.Dispose(); }
			}
		}
		private void cmbStoreHouses_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// A selection with nothing removed is the first selection made while filling, so it
			// neither clears the grid nor reloads the dependent lists.
			if (e.RemovedItems.Count == 0)
			{
				return;
			}

			dataGrid1.ItemsSource = null;

			InitLoadPlace(cmbOffice.SelectedValue, cmbStoreHouses.SelectedValue);

			// With the WMS add-on the rack list follows the new warehouse.
			if (GVar.ConfigDB.AddonWms && cmbStoreHouses.SelectedValue != null)
			{
				int nScode = int.Parse(cmbStoreHouses.SelectedValue.ToString());
				FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(nScode), FillComboBoxUtil.TopItemType.NONE, 0);
			}
		}
		private void cmbRack_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
			{
				return;
			}

			// Rack cases are reloaded for the chosen rack before the grid is cleared.
			if (cmbRack.SelectedValue != null)
			{
				int rackCode = int.Parse(cmbRack.SelectedValue.ToString());

				FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData(((int)cmbRack.SelectedValue), "s.code, s.name"), FillComboBoxUtil.TopItemType.NONE, 0);
			}

			dataGrid1.ItemsSource = null;
		}
		private void cmbRackCase_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
			{
				return;
			}

			dataGrid1.ItemsSource = null;
		}
		/// <summary>
		/// Builds one SQL query from every filter, loads it into m_dtTable, keys it on nidx and
		/// binds it to the grid; the cursor shows wait while it runs.
		/// </summary>
		private void RefreshSheet(bool isSkipMsgBox = false)
		{
			if (m_dtTable != null)
			{
				m_dtTable = null;
			}

			this.Cursor = Cursors.Wait;

			string strFilter = string.Empty;
			string strwhere = string.Empty;

			string p_category = string.Empty;
			string p_jaego0 = string.Empty;

			// Index 0 is the ALL item added when filling, so only later items filter by category.
			if (cmbProductCategory.SelectedIndex > 0)
			{
				p_category = cmbProductCategory.SelectedValue.ToString(); // 분류
			}
			else
			{
				p_category = string.Empty;
			}

			p_jaego0 = string.Empty;

			// When a single product code is chosen and no multi-selection exists, the category is
			// cleared, so that product is found whatever the category combo shows.
			if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
			{
				if ((fbProduct.Code != String.Empty) && (int.Parse(fbProduct.Code) > 0))
				{
					int nPCode = int.Parse(fbProduct.Code);
					p_category = string.Empty;
				}
			}

			string strQuery = string.Empty;

			strQuery += "SELECT a.nidx, a.dealdate, a.ocode, a.scode, p.code AS pcode, p.code1 AS pcode1, p.code2 AS pcode2";
			strQuery += " , p.pce_bcode1, pl.loadplace, p.prod_cate_code, pc.name AS category_name, p.name AS name";
			strQuery += " , p.norm, p.unit, p.packqty, p.bowlpackqty, d.buyprice, a.qty AS act_qty, a.remarks AS remarks";

			// Box use splits the counted quantity in SQL; for example qty 31, packqty 12 and
			// bowlpackqty 4 give 2 boxes, remainder 7, then 1 bowl and 3 pieces.
			if (!GVar.IsBoxUse)
			{
				strQuery += ", 0 as box_qty, 0 as piece_qty";
				strQuery += ", 0 as cur_box_qty, 0 as cur_piece_qty";
			}
			else
			{
				if (GVar.IsBowlUse)
				{
					strQuery += ", a.qty DIV p.packqty as box_qty, MOD(a.qty, p.packqty) DIV p.bowlpackqty as bowl_qty,  MOD(MOD(a.qty, p.packqty), p.bowlpackqty) as piece_qty ";
				}
				else
				{
					strQuery += ", a.qty DIV p.packqty as box_qty, MOD(a.qty, p.packqty) as piece_qty";
				}
				strQuery += ", 0 as cur_box_qty, 0 as cur_bowl_qty, 0 as cur_piece_qty"; // 처음쿼리시 의미없음 실시간처리 하지 않음
			}

			strQuery += " , p.boru_qty, p.box_qty AS borubox_qty, p.boru_x_box_yn, 0 AS check_boruBoxPiece_qty, 0 AS check_boru_qty, 0 AS check_boruBox_qty";
			strQuery += " , p.boru_code, p.box_code, p.color_code, p.color_name, a.data_updated, a.data_updater, a.data_created, a.data_creator, e.name AS data_creator_name";

			if (GVar.ConfigDB.AddonBoxManage2)
			{
				strQuery += " , p.boru_qty, p.box_qty AS borubox_qty, p.boru_x_box_yn, 0 AS check_boruBoxPiece_qty, 0 AS check_boru_qty, 0 AS check_boruBox_qty, p.boru_code, p.box_code";
			}

			strQuery += " , p.color_code, p.color_name";

			// 최종수정 / 최종수정자 / 최초생성 / 최초생성자
			strQuery += " , a.data_updated, a.data_updater, a.data_created, a.data_creator";

			strQuery += " FROM stock_check_user AS a";
			strQuery += " INNER JOIN product_m AS p ON a.pcode=p.code";

			if (GVar.ConfigDB.OptUseStockShare == true)
			{
				// With stock sharing the product detail join uses the login office, not the office
				// chosen in the combo.
				strQuery += " INNER JOIN product_d AS d ON (p.code = d.pcode AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
			}
			else
			{
				strQuery += " INNER JOIN product_d AS d ON (p.code = d.pcode AND d.ocode = " + cmbOffice.SelectedValue.ToString() + ")";
			}

			strQuery += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code AND p.hidden = 0";

			if (p_category != string.Empty)
			{
				// The category code is matched as a prefix; backslash, quote, % and _ are escaped
				// first, so A_1 becomes A\_1% and the underscore is not a wildcard.
				string category = p_category.Replace("\\", "\\\\").Replace("'", "''").Replace("%", "\\%").Replace("_", "\\_");
				strQuery += " AND pc.code2 LIKE '" + category + "%'";
			}

			if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
			{
				if ((fbProduct.Code != String.Empty) && (int.Parse(fbProduct.Code) > 0))
				{
					strQuery += " AND p.code = " + fbProduct.Code;
				}
				else
				{
					strQuery += " AND p.code > 0";
				}
			}
			else
			{
				// The multi-selection text is appended directly after p.code, so it has to carry
				// its own operator and operand.
				strQuery += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
			}
			strQuery += ")";

			// The LEFT join keeps products with no load place, but the LIKE filter below drops
			// them when a load place text is given, because NULL does not match LIKE.
			strQuery += " LEFT JOIN product_loadplace AS pl ON ( d.pcode = pl.pcode AND d.ocode = pl.ocode ";
			strQuery += " AND pl.scode = " + cmbStoreHouses.SelectedValue.ToString();
			strQuery += ")";

			if (fbCustomersBuy.Code != "" && fbCustomersBuy.Code != null)
			{
				// Purchase links are joined only when a supplier is chosen, and the supplier
				// filter in the WHERE clause uses them.
				strQuery += " LEFT JOIN product_buy AS pb ON ( d.pcode = pb.pcode AND d.ocode = pb.ocode ) ";
            }

			// An inner join, so records whose creator has no employee row are left out.
			strQuery += " INNER JOIN employees AS e ON a.data_creator = e.code";
			
			strQuery += " WHERE p.stock_mng_yn = true AND p.set_yn = 0";
			// Both date ends are quoted with backslashes and single quotes escaped, and BETWEEN
			// includes both ends.
			string dateFrom = (dtpDate.Text1 ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
			string dateTo = (dtpDate.Text2 ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
			strQuery += string.Format(" AND a.dealdate BETWEEN '{0}' AND '{1}'", dateFrom, dateTo);
			strQuery += " AND a.ocode = " + cmbOffice.SelectedValue.ToString();
			strQuery += " AND a.scode = " + cmbStoreHouses.SelectedValue.ToString();

			if (cmbLoadPlace.Text != string.Empty)
			{
				string loadPlace = cmbLoadPlace.Text.Replace("\\", "\\\\").Replace("'", "''");
				strQuery += " AND pl.loadplace LIKE '%" + loadPlace + "%'";
			}

			if (m_bOfficeProdView == true) {
				strQuery += " AND d.hidden = 0";
			}

			// Index 0 is the ALL item, so the product group filters apply only from index 1.
			if (cmbProductCategory2.SelectedIndex > 0)
			{
				strQuery += " AND p.prod_cate_code2 = " + cmbProductCategory2.SelectedValue?.ToString(); // 상품그룹
			}

			if (cmbProductCategory3.SelectedIndex > 0)
			{
				strQuery += " AND p.prod_cate_code3 = " + cmbProductCategory3.SelectedValue?.ToString(); // 상품그룹
			}

			if (fbCustomersBuy.Code != "" && fbCustomersBuy.Code != null)
			{
				strQuery += " AND pb.ccode = " + fbCustomersBuy.Code;
			}

			// 보기설정
			if (GVar.ConfigDB.OptUseStockShare == true)
			{
				// With stock sharing the rows are grouped by product, quantity and the audit
				// columns.
				strQuery += " GROUP BY p.code, a.qty, a.data_updated, a.data_updater, a.data_created, a.data_creator";
			}

			// 데이타가져오기
			try
			{
				m_dtTable = GVar.Db.GetDataTable(strQuery, true);
			}
			catch (Exception ex)
			{
				GMod.ExceptionCommon(ex);
				// On a failed query the exception is handled in common code, and the grid keeps
				// its current source.
				return;
			}

			if (m_dtTable.Rows.Count == 0)
			{
				MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
			}

			// nidx is the primary key of the result table.
			GVar.Db.CreateTablePrimaryKey(m_dtTable, "nidx");

			dataGrid1.ItemsSource = m_dtTable;

			if (m_dtTable.Rows.Count == 0)
			{
				MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
			}
			else
			{
				MjWpfForms.FloatMsg.Show(Properties.Resources.Str04926, false, 1000);
			}

			// 재고실사조회 후 데이터 최초행 선택
			if (m_dtTable.Rows.Count > 0)
			{
				// Focuses the grid view only when there are rows to select.
				this.dataGrid1.View.Focus();
			}

			this.Cursor = Cursors.Arrow;
		}
		private void Grid_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
		{
		}
		private void btnProduct_Click(object sender, RoutedEventArgs e)
		{
			ProductCategoryPopUpWindow dlg = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
			dlg.Owner = this.Owner;

			bool? result = dlg.ShowDialog();
			if (result == true)
			{
				cmbProductCategory.SelectedValue = dlg.Code2_Sub_Result;

				dataGrid1.ItemsSource = null;
			}
		}
		private void cmbProductCategory_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
			{
				return;
			}

			dataGrid1.ItemsSource = null;
		}
		private void GridView_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Enter moves to the next row while keeping the same column, and Handled stops the
			// grid's default Enter behaviour.
			if (e.Key == Key.Return)
			{
				var fieldName = this.dataGrid1.CurrentColumn.FieldName;

				this.dataGrid1.View.MoveNextRow();
				this.dataGrid1.CurrentColumn = this.dataGrid1.Columns[fieldName];

				e.Handled = true;
			}
		}
		/// <summary>
		/// Returns whether the text parses as a date under the current culture.
		/// </summary>
		private bool IsDate(string date)
		{
			DateTime result;
			if (DateTime.TryParse(date, out result))
			{
				return true;
			}

			return false;
		}
		private void cmbOffice_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
			{
				return;
			}

			// A new office refills the warehouses, preselecting the login warehouse, and then
			// reloads the load places for that pair.
			int nOcode = int.Parse(cmbOffice.SelectedValue.ToString());
			// 창고
			FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(nOcode), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);

			// 출고처 설정
			InitLoadPlace(cmbOffice.SelectedValue, cmbStoreHouses.SelectedValue);
		}
		/// <summary>
		/// Each of these filter changes clears the grid so old results are not shown against new
		/// criteria.
		/// </summary>
		private void dtpDate_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
		{
			dataGrid1.ItemsSource = null;
		}
		private void fbProduct_AfterFind(object sender, bool succ)
		{
			dataGrid1.ItemsSource = null;
		}
		/// <summary>
		/// Reapplies the find window choice on focus, so a change in the PC settings takes effect
		/// without reopening the window.
		/// </summary>
		private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
		{
			if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
			{
				// Compares Parms.ToString() with the nested type names, so it relies on the Params
				// types not overriding ToString.
				if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
				{
					this.fbProduct.Parms = new ProductDalvazoFindWindow.Params("") { IsShowBoxData = false, IsShowSetData = false, IsAllowMultiSelect = true, IsMultiQtyView = false };
				}
			}
			else
			{
				if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
				{
					if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
					{
						this.fbProduct.Parms = new ProductFindWindow.Params("") { IsShowBoxData = false, IsShowSetData = false, IsAllowMultiSelect = true, IsMultiQtyView = false };
					}
				}
				else
				{
					if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
					{
						this.fbProduct.Parms = new ProductInformalFindWindow.Params("") { IsShowBoxData = false, IsShowSetData = false, IsAllowMultiSelect = true, IsMultiQtyView = false };
					}
				}
			}
		}
		private void cmbLoadPlace_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			dataGrid1.ItemsSource = null;
		}
		private void MdiChildCommon_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs ea)
		{
			// Passes the grid and the office combo to the common tab focus helper whenever this
			// tab is activated.
			BugFixGridFocus(dataGrid1, cmbOffice);
		}
		private void dataview_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
		{
		}
		private void dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
		{
			if (e.Column.FieldName == "color_display")
			{
				if (e.IsGetData == true)
				{
					// BitConverter gives the bytes in host order, low byte first on little-endian
					// machines, so 0x11223344 yields A 0x44, R 0x33, G 0x22 and B 0x11.
					byte[] byteColor = BitConverter.GetBytes(int.Parse(e.GetListSourceFieldValue("color_code").ToString()));

					System.Windows.Media.Color winClor = new System.Windows.Media.Color();
					winClor.A = byteColor[0];
					winClor.R = byteColor[1];
					winClor.G = byteColor[2];
					winClor.B = byteColor[3];

					e.Value = winClor;
				}
				else
				{
					// On set, the edited value is written back as is into color_code of the same
					// row.
					dataGrid1.SetCellValue(dataGrid1.GetRowHandleByListIndex(e.ListSourceRowIndex), "color_code", e.Value);
				}
			}
		}

		private void cmbProductCategory2_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
			{
				return;
			}

			// 저장
			if (cmbProductCategory2.SelectedValue != null)
			{
				// The chosen group is stored in the form config so InitControls preselects it the
				// next time the window opens.
				m_cfgForm.SetValue("재고실사_상품그룹1", cmbProductCategory2.SelectedValue.ToString());
			}
			else
			{
				// With no selection the stored value is written back unchanged, with -1 (the ALL
				// item) as its default.
				m_cfgForm.SetValue("재고실사_상품그룹1", m_cfgForm.GetValue("재고실사_상품그룹1", "-1"));
			}
		}

		private void cmbProductCategory3_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
			{
				return;
			}

			// 저장
			if (cmbProductCategory3.SelectedValue != null)
			{
				m_cfgForm.SetValue("재고실사_상품그룹2", cmbProductCategory3.SelectedValue.ToString());
			}
			else
			{
				m_cfgForm.SetValue("재고실사_상품그룹2", m_cfgForm.GetValue("재고실사_상품그룹2", "-1"));
			}
		}

		private void fbCustomersBuy_AfterFind(object sender, bool succ)
		{
			if (!succ)
			{
				return;
			}

			// A successful supplier pick runs the query at once; a failed one leaves the grid as
			// it is.
			ControlsUtil.PerformClick(this.btnQuery);
		}

		private void dataGrid1_SelectionChanged(object sender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
		{
			// A negative controller row means no cell is being edited; after 100 ms the timer
			// stops itself and opens the editor if none is active.
			if (e.ControllerRow < 0) // 현재 컬럼 편집상태가 아님
			{
				DispatcherTimer timer = new DispatcherTimer();
				timer.Interval = TimeSpan.FromMilliseconds(100);
				timer.Start();

				timer.Tick += (sender2, args) =>
				{
					timer.Stop();

					if (this.dataview.ActiveEditor == null)
					{
						this.dataview.ShowEditor();
					}
				};
			}
		}

		private void dataGrid1_SelectedItemChanged(object sender, DevExpress.Xpf.Grid.SelectedItemChangedEventArgs e)
		{
	
		}

		private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
		{
			dataGrid1.RowChangedSelection(e); // 흔히 사용하는 공통 함수화한 메서드 추가
		}

		private void btnOption_Click(object sender, RoutedEventArgs e)
		{
			// The option window edits the same form config, so its changes are reread only when it
			// returns true.
			bool? result = new StockCheckOptionWindow(m_cfgForm) { Owner = this.Owner }.ShowDialog();
			if (result != true)
			{
				return;
			}

			InitFormConfig();
		}

		private void InitFormConfig()
		{
			// Rereads the purchase price option and applies the same column rules that InitSpread
			// uses.
			m_bBuyPriceView = bool.Parse(m_cfgForm.GetValue("실사재고_최종매입가_보기", "False"));

			if (m_bBuyPriceView == true)
			{
				dataGrid1.SetColumnHidden("price", false);
				col_price.ShowInColumnChooser = true;
				dataGrid1.SetColumnHidden("tot_price", false);
				col_tot_price.ShowInColumnChooser = true;
			}
			else
			{
				dataGrid1.SetColumnHidden("price", true);
				col_price.ShowInColumnChooser = false;
				dataGrid1.SetColumnHidden("tot_price", true);
				col_tot_price.ShowInColumnChooser = false;
			}
		}

		private void btnPriceTypeHelp_Click(object sender, RoutedEventArgs e)
		{
			MjLib.MsgBox.ShowInformation(Properties.Resources.Str14184); // 판매구매금액 계산방식에 따라 금액이 보일 수 있습니다.\n환경설정 하단에 있는 금액계산방식 설정에 따라 표시됩니다.
		}

		private void btnTrans_Click(object sender, RoutedEventArgs e)
		{
			// Nothing to transfer until a query has filled m_dtTable.
			if (m_dtTable == null)
			{
				return;
			}

			// Clone copies only the columns, and the selected rows are then imported into it.
			DataTable selRows = m_dtTable.Clone();

			foreach (DataRowView drv in dataGrid1.SelectedItems)
			{
				selRows.ImportRow(drv.Row);
			}

			// 키 구성을 기준으로 그룹화하고 합계 계산
			var result = selRows.AsEnumerable()
				.GroupBy(row => new
				{
					dealdate = row.Field<DateTime>("dealdate").Date, // 날짜 비교는 시간 제외
					ocode = row.Field<int>("ocode"),
					scode = row.Field<int>("scode"),
					pcode = row.Field<int>("pcode")
				})
				.Select(grp => new
				{
					dealdate = grp.Key.dealdate.ToString("yyyy-MM-dd"),
					ocode = grp.Key.ocode,
					scode = grp.Key.scode,
					pcode = grp.Key.pcode,
					act_qty = grp.Sum(r => r.Field<double>("act_qty")) // 수량 합계
				});

			// A one-row buffer holding the summed quantity and empty remarks, passed to the insert
			// or update for each group.
			DataTable dtLast = new DataTable();
			dtLast.Columns.Add("act_qty", typeof(double));
			dtLast.Columns.Add("remarks", typeof(string));

			foreach (var item in result)
			{
				dtLast.Rows.Add(item.act_qty, "");

				string strOcode = string.Empty;
				string strScode = string.Empty;
				string strPcode = string.Empty;
				string strDealDate = string.Empty;
				string nIdx = string.Empty;

				strOcode = item.ocode.ToString();
				strScode = item.scode.ToString();
				strPcode = item.pcode.ToString();
				strDealDate = item.dealdate.ToString();

				// Looks for an existing stock check row with the same product, office, warehouse
				// and date to decide between insert and update.
				nIdx = GVar.Db.ExecuteScalar(string.Format("SELECT nidx FROM stock_check WHERE pcode = {0} AND ocode = {1} AND scode = {2} AND dealdate = '{3}'", strPcode, strOcode, strScode, strDealDate));

				if (nIdx == null || nIdx == string.Empty)
				{
					m_dbObject.DBInsert(dtLast.Rows[0], strPcode, strOcode, strScode, GVar.LoginUser.UserCode, strDealDate, "-1", "-1");
				}
				else
				{
					m_dbObject.DBUpdate(dtLast.Rows[0], nIdx, GVar.LoginUser.UserCode, strDealDate);
				}
				// Clearing the buffer makes Rows[0] the next group's row; with no selected rows
				// the loop does not run and nothing is written.
				dtLast.Clear();
			}
		}
	}
}
