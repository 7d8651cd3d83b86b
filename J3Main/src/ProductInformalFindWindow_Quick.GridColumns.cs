/*
 * Sets up the product search grid: it adds optional price and storehouse columns, applies a saved
 * layout chosen by the selection, quantity, multi-price and buy/sell settings, then shows, hides
 * and formats columns from the global configuration. InitSpread works on state held by the rest of
 * the class: the m_b* flags, m_parms, m_helper and m_SelectedItems, which it creates here when
 * multi-select is on. Visibility is set in layers, so a later block can override an earlier one.
 * The qty column's final visibility decides whether the multi-quantity button stays shown, and
 * GMod.bcodeSetting runs last, after all formats are applied.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using MjLib;

namespace J3Main {
	public partial class ProductInformalFindWindow_Quick : Window, J3Main.BaseClasses.IFindWindow {
		/// <summary>
		/// Every step indexes dataGrid1 columns by name or field name, so each name used here must
		/// exist in the grid or the lookup gives no column to set.
		/// </summary>
		private void InitSpread() {
			//창고 사용여부에 따라서 컬럼을 추가,숨김............
			if(m_bStoreHouses || m_bMutilPrice || m_bCustPriceNo) {
				// The extra column sets are built before any layout is applied, and
				// RefreshAddColCombin receives all three flags together.
				if(m_bStoreHouses) this.InitStoreHouses(false);
				if(m_bMutilPrice) this.InitMutilPrice(false);
				if(m_bCustPriceNo) this.InitCustPrice();
				this.RefreshAddColCombin(m_bStoreHouses, m_bMutilPrice, m_bCustPriceNo);
			}
			//주문선택기능사용에 따른 선택컬럼설정
			if(m_parms.IsAllowMultiSelect) {
				//멀티모드이고 다중수량입력이 가능한 경우.............
				if(m_parms.IsMultiQtyView) {
					// In multi-select with multi-quantity entry, the qty column is shown and
					// offered in the column chooser.
					dataGrid1.Columns["qty"].Visible = true;
					dataGrid1.Columns.GetColumnByFieldName("qty").ShowInColumnChooser = true;
					//박스 숨김처리.............
					dataGrid1.SetColumnHidden("packqty", !GVar.IsBoxUse);
					dataGrid1.SetColumnHidden("box", !GVar.IsBoxUse);
					dataGrid1.SetColumnHidden("piece", !GVar.IsBoxUse);
					//옵션에 따른숨김처리.............
					dataGrid1.SetColumnHidden("bowl", !GVar.IsBowlUse);
					dataGrid1.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);

					// The dictionary is created only when null, so items already held from an
					// earlier call are kept.
					if(m_SelectedItems == null) m_SelectedItems = new Dictionary<int, DataRowView>();
					m_parms.IsRememberProd = true;
					//다중 단가사용시
					if(m_bMutilPrice) {
						// Layout choice: BUY mode with multi-price uses m_cfgGrid_Buy; any other
						// case in this branch uses m_cfgGrid. For example, a non-BUY mode with
						// multi-price gives m_cfgGrid.
						if(m_parms.BizMode == BizMode.BUY)
							dataGrid1.SetMjStyle(m_cfgGrid_Buy, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
						else
							dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
					}
					else {
						dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
					}
				}
				//멀티모드이고 다중수량입력이 불가능한 경우.............
				else {
					// Without multi-quantity entry, the _Back layouts are used, with the same
					// BUY/multi-price rule.
					if(m_bMutilPrice) {
						if(m_parms.BizMode == BizMode.BUY)
							dataGrid1.SetMjStyle(m_cfgGrid_Buy_Back, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
						else
							dataGrid1.SetMjStyle(m_cfgGrid_Back, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
					}
					else {
						dataGrid1.SetMjStyle(m_cfgGrid_Back, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
					}
					// Here qty, bowl, box and piece are hidden after the layout is applied.
					dataGrid1.Columns["qty"].Visible = false;
					dataGrid1.Columns.GetColumnByFieldName("qty").ShowInColumnChooser = false;
					//옵션에 다른 숨김처리.............
					dataGrid1.Columns["bowl"].Visible = false;
					dataGrid1.Columns["box"].Visible = false;
					dataGrid1.Columns["piece"].Visible = false;

					if(m_SelectedItems == null) m_SelectedItems = new Dictionary<int,DataRowView>();
					m_parms.IsRememberProd = true;
					// The selected-only checkbox and count label are made visible only in this
					// branch.
					this.chkSelectedOnly.Visibility = Visibility.Visible;
					this.lblSelectedCount.Visibility = Visibility.Visible;
				}
			}
			//주문선택기능을 사용하지 않는 경우 선택컬럼을 숨김처리한다.
			else {
				// Single-select path: same _Back layout rule as the branch above.
				if(m_bMutilPrice) {
					if(m_parms.BizMode == BizMode.BUY)
						dataGrid1.SetMjStyle(m_cfgGrid_Buy_Back, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
					else
						dataGrid1.SetMjStyle(m_cfgGrid_Back, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
				}
				else {
					dataGrid1.SetMjStyle(m_cfgGrid_Back, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
				}
				m_helper.InitOneSelectGrid();
				dataGrid1.Columns["qty"].Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("qty").ShowInColumnChooser = false;
				dataGrid1.Columns["bowl"].Visible = false;
				dataGrid1.Columns["box"].Visible = false;
				dataGrid1.Columns["piece"].Visible = false;

				// Row selection mode is set only on the single-select path.
				dataGrid1.SelectionMode = MultiSelectMode.Row;
			}
			// Scode 0 hides the jqty settlement columns. Otherwise jqty is always shown, box_jqty
			// and piece_jqty follow IsBoxUse, and bowl_jqty follows IsBowlUse. keepqty is touched
			// only when AddonChltmdans is set.
			if(m_parms.Scode == 0) {	//정산외 칼럼제외
				dataGrid1.Columns["jqty"].Visible = false;
				dataGrid1.Columns["box_jqty"].Visible = false;
				dataGrid1.Columns["bowl_jqty"].Visible = false;
				dataGrid1.Columns["piece_jqty"].Visible = false;
				if(GVar.ConfigDB.AddonChltmdans) {
					dataGrid1.Columns["keepqty"].Visible = false;
				}
			}
			else {
				dataGrid1.Columns["jqty"].Visible = true;
				dataGrid1.Columns["box_jqty"].Visible = GVar.IsBoxUse;
				dataGrid1.Columns["bowl_jqty"].Visible = GVar.IsBowlUse;
				dataGrid1.Columns["piece_jqty"].Visible = GVar.IsBoxUse;
				if(GVar.ConfigDB.AddonChltmdans) {
					dataGrid1.Columns["keepqty"].Visible = true;
				}
			}
			//컬럼 형식.....
			dataGrid1.SetColumnTypeNumber("packqty", GVar.ConfigDB.OptQtyDecNum, false, false);
			dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum, true, false);
			dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum, true, false);
			dataGrid1.SetColumnTypeNumber("baseprice", GVar.ConfigDB.OptPriceDecNum, true, false);
			// buyrate is shown as a percent with two decimals.
			dataGrid1.SetColumnTypePercent("buyrate", 2, true);
			dataGrid1.SetColumnTypeNumber("min_optimum_qty", GVar.ConfigDB.OptPriceDecNum, false, false);
			dataGrid1.SetColumnTypeNumber("max_optimum_qty", GVar.ConfigDB.OptPriceDecNum, false, false);
			
			dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true, false);
			dataGrid1.SetColumnTypeNumber("jqty", GVar.ConfigDB.OptQtyDecNum, false, false);
			if(GVar.ConfigDB.AddonChltmdans) {
				// keepqty is formatted only under the same AddonChltmdans flag that controls its
				// visibility above.
				dataGrid1.SetColumnTypeNumber("keepqty", GVar.ConfigDB.OptQtyDecNum, false, false);
			}
			dataGrid1.SetColumnTypeNumber("box_jqty", GVar.ConfigDB.OptQtyDecNum, false, false);
			dataGrid1.SetColumnTypeNumber("bowl_jqty", GVar.ConfigDB.OptQtyDecNum, false, false);
			dataGrid1.SetColumnTypeNumber("piece_jqty", GVar.ConfigDB.OptQtyDecNum, false, false);
			
			// bowl, box and piece are whole-number columns with zero decimals.
			dataGrid1.SetColumnTypeNumber("bowl", 0, false, true);
			dataGrid1.SetColumnTypeNumber("box", 0, false, true);
			dataGrid1.SetColumnTypeNumber("piece", 0, false, true);
			dataGrid1.SetColumnTypeNumber("lastqnt", GVar.ConfigDB.OptQtyDecNum, true, false);
			// Creator and updater combos each get their own list from the same employee query.
			this.cmbColDataCreator.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
			this.cmbColDataUpdater.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
			//20161116 이전이력이 아니면 숨김..
			if(!m_bPreProduct && !m_bAgoProduct) {
				dataGrid1.Columns["lastdate"].Visible = false;
				dataGrid1.Columns["lastqnt"].Visible = false;
				dataGrid1.Columns["lastdate"].ShowInColumnChooser = false;
				dataGrid1.Columns["lastqnt"].ShowInColumnChooser = false;
			}
			// Runs for i = 1..10, covering user_define1 to user_define10. A configured name
			// becomes the header; an empty one falls back to Str01794 plus the number, e.g. an
			// unset name for 3 gives Str01794 + "3".
			for(int i = 1; i < 11; i++) {
				if(GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "") != string.Empty)
					dataGrid1.Columns["user_define" + i.ToString()].Header = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "");
				else
					dataGrid1.Columns["user_define" + i.ToString()].Header = Properties.Resources.Str01794 + i.ToString();
			}
			// Only the bound field changes; the column keeps the name data_updated that is used to
			// index it.
			dataGrid1.Columns["data_updated"].FieldName = "data_updated_d";
			#region OPE사용일경우 활성화
			// When m_bAllalorOptionYn is false, eleven goods_* columns plus saleprice_usd and
			// buyprice_usd are hidden and removed from the chooser.
			if(!m_bAllalorOptionYn) {
				//해외상품정보
				dataGrid1.Columns.GetColumnByFieldName("goods_kr").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("goods_eng").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("goods_color").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("goods_size").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("goods_origin").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("goods_buyprice").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("goods_zerostock").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("goods_cbm").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("goods_hscode").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("goods_stype_nm").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("goods_saletype_nm").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("goods_kr").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("goods_eng").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("goods_color").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("goods_size").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("goods_origin").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("goods_buyprice").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("goods_zerostock").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("goods_cbm").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("goods_hscode").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("goods_stype_nm").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("goods_saletype_nm").ShowInColumnChooser = false;
				dataGrid1.Columns["saleprice_usd"].Visible = false;
				dataGrid1.Columns["saleprice_usd"].ShowInColumnChooser = false;
				dataGrid1.Columns["buyprice_usd"].Visible = false;
				dataGrid1.Columns["buyprice_usd"].ShowInColumnChooser = false;
			}
			else {
				//한글 영어상품명은 안쓰인다
				//20130416 수입원가 활성화
				dataGrid1.SetColumnTypeNumber("goods_buyprice", GVar.ConfigDB.OptPriceDecNum, true, false);

				// In this branch the goods_* visibility is left to the layout; the USD prices are
				// shown with two decimals and goods_cbm with five.
				dataGrid1.Columns["saleprice_usd"].Visible = true;
				dataGrid1.Columns["saleprice_usd"].ShowInColumnChooser = true;
				dataGrid1.SetColumnTypeNumber("saleprice_usd", 2, false, false);

				dataGrid1.Columns["buyprice_usd"].Visible = true;
				dataGrid1.Columns["buyprice_usd"].ShowInColumnChooser = true;
				dataGrid1.SetColumnTypeNumber("buyprice_usd", 2, false, false);
				dataGrid1.SetColumnTypeNumber("goods_cbm", 5, false, false);
			}
			#endregion
			// Reads qty's state after the layout and all branches above have run; qty is hidden on
			// every path except multi-select with multi-quantity entry.
			if(dataGrid1.Columns["qty"].Visible == false) {
				btnMultyQtyChane.Visibility = Visibility.Collapsed;
			}
			#region 칼럼숨기기.....
			// Without AddonCp2201Yn, the lot and blqty columns are hidden; with it, blqty gets
			// quantity formatting.
			if(!GVar.ConfigDB.AddonCp2201Yn) {
				dataGrid1.Columns.GetColumnByFieldName("cp2201_lot").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("cp2201_lot").ShowInColumnChooser = false;
				dataGrid1.Columns.GetColumnByFieldName("blqty").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("blqty").ShowInColumnChooser = false;
			}
			else {
				dataGrid1.SetColumnTypeNumber("blqty", GVar.ConfigDB.OptQtyDecNum, false, false);
			}
			//옵션에 따른 숨김처리
			if(!GVar.ConfigDB.AddonShopManage) {
				dataGrid1.Columns.GetColumnByFieldName("shop_hidden").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("shop_hidden").ShowInColumnChooser = false;
			}			
			// jqty_total is shown and formatted only under AddonZalletra563Yn.
			if(!GVar.ConfigDB.AddonZalletra563Yn) {
				dataGrid1.Columns.GetColumnByFieldName("jqty_total").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("jqty_total").ShowInColumnChooser = false;
			}
			else {
				dataGrid1.SetColumnTypeNumber("jqty_total", GVar.ConfigDB.OptQtyDecNum, false, false);
			}
			// stock_qty is shown only for three fixed database user names, compared
			// case-sensitively; every other user has it hidden and out of the chooser.
			if(GVar.Db.DbUser.Equals("user0001") || GVar.Db.DbUser.Equals("user0002") || GVar.Db.DbUser.Equals("user0003")) {
				dataGrid1.Columns.GetColumnByFieldName("stock_qty").Visible = true;
				dataGrid1.Columns.GetColumnByFieldName("stock_qty").ShowInColumnChooser = true;
			}
			else {
				dataGrid1.Columns.GetColumnByFieldName("stock_qty").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("stock_qty").ShowInColumnChooser = false;
			}
			// When AddonJejoPro is off, prod_type_name is left as the layout set it.
			if(GVar.ConfigDB.AddonJejoPro) {
				dataGrid1.Columns.GetColumnByFieldName("prod_type_name").Visible = true;
				dataGrid1.Columns.GetColumnByFieldName("prod_type_name").ShowInColumnChooser = true;
			}
			#endregion

			// Runs after all column formats and visibility are set.
			GMod.bcodeSetting(dataGrid1, false);
		}
	}
}
