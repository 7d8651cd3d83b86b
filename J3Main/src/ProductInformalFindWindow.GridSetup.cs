/*
 * Sets up the product search grid's columns for the mode the window was opened in. InitSpread
 * first runs the optional storehouse, multi-price and customer-price column setups and then picks
 * the grid layout, based on single or multi selection, quantity entry and buy mode. Next it hides
 * or formats columns according to the stock code, the price and quantity decimal settings, the
 * product extra-item names and a set of add-on flags. It reads only the window's fields, the
 * m_parms options and the GVar configuration. It ends by passing the finished grid to
 * GMod.bcodeSetting.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using MjWpfForms;
using MjLib;
using MjWpfControls;

namespace J3Main
{
    /// <summary>
    /// ProductInformalFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductInformalFindWindow : System.Windows.Window, J3Main.BaseClasses.IFindWindow
    {
        #region 리 스 트 초 기 화

        /// <summary>
        /// Builds the whole column state of dataGrid1 in one pass, and the later steps depend on
        /// the earlier ones. The qty visibility set in the selection branches decides whether
        /// btnMultyQtyChane is collapsed at the end, and the lazily created m_SelectedItems
        /// dictionary is kept if InitSpread runs again.
        /// </summary>
        private void InitSpread()
        {
            // RefreshAddColCombin is called once, after the individual setups, with all three
            // flags. For example, with only m_bStoreHouses set, InitStoreHouses runs and then
            // RefreshAddColCombin(true, false, false) runs.
            if (this.m_bStoreHouses || this.m_bMutilPrice || this.m_bCustPriceNo)
            {
                if (this.m_bStoreHouses)
                {
                    this.InitStoreHouses();
                }

                if (this.m_bMutilPrice)
                {
                    this.InitMutilPrice();
                }

                if (this.m_bCustPriceNo)
                {
                    this.InitCustPrice();
                }

                this.RefreshAddColCombin(this.m_bStoreHouses, this.m_bMutilPrice, this.m_bCustPriceNo);
            }

            if (this.m_parms.IsAllowMultiSelect)
            {
                // Multi-select with quantity entry. In this path qty is made visible and added to
                // the column chooser, and it is the only path that does so before the layout is
                // applied.
                if (this.m_parms.IsMultiQtyView)     //수량을 입력 받음
                {
                    this.dataGrid1.Columns["qty"].Visible = true;
                    this.dataGrid1.Columns.GetColumnByFieldName("qty").ShowInColumnChooser = true;
                    // The box-related columns (packqty, box, piece) follow GVar.IsBoxUse, and the
                    // bowl columns (bowl, bowlpackqty) follow GVar.IsBowlUse.
                    this.dataGrid1.SetColumnHidden("packqty", GVar.IsBoxUse == false);
                    this.dataGrid1.SetColumnHidden("box", GVar.IsBoxUse == false);
                    this.dataGrid1.SetColumnHidden("piece", GVar.IsBoxUse == false);
                    this.dataGrid1.SetColumnHidden("bowl", GVar.IsBowlUse == false);
                    this.dataGrid1.SetColumnHidden("bowlpackqty", GVar.IsBowlUse == false);
                    // The dictionary is created only when it is null, so selections already in it
                    // survive a repeated call.
                    if (this.m_SelectedItems == null)
                    {
                        this.m_SelectedItems = new Dictionary<int, DataRowView>();
                    }
                    this.m_parms.IsRememberProd = true;
                    // Layout choice used in all three branches: m_cfgGrid_Buy applies only when
                    // multi-price is on and BizMode is BUY. Every other case uses m_cfgGrid.
                    if (this.m_bMutilPrice)
                    {
                        if (this.m_parms.BizMode == BizMode.BUY)
                        {
                            this.dataGrid1.SetMjStyle(this.m_cfgGrid_Buy, this, MjDataGrid.MjDataGridStyle.GRID_LAYOUT_CHANGER, MjDataGrid.CustomSummaryType.SUM);
                        }
                        else
                            this.dataGrid1.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.GRID_LAYOUT_CHANGER, MjDataGrid.CustomSummaryType.SUM);
                    }
                    else
                        this.dataGrid1.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.GRID_LAYOUT_CHANGER, MjDataGrid.CustomSummaryType.SUM);
                }
                else
                {
                    // Multi-select without quantity entry. Here the layout is applied first and
                    // the quantity columns are hidden after it.
                    if (this.m_bMutilPrice)
                    {
                        if (this.m_parms.BizMode == BizMode.BUY)
                        {
                            this.dataGrid1.SetMjStyle(this.m_cfgGrid_Buy, this, MjDataGrid.MjDataGridStyle.GRID_LAYOUT_CHANGER, MjDataGrid.CustomSummaryType.SUM);
                        }
                        else
                            this.dataGrid1.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.GRID_LAYOUT_CHANGER, MjDataGrid.CustomSummaryType.SUM);
                    }
                    else
                        this.dataGrid1.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.GRID_LAYOUT_CHANGER, MjDataGrid.CustomSummaryType.SUM);
                    this.dataGrid1.Columns["qty"].Visible = false;
                    this.dataGrid1.Columns["bowl"].Visible = false;
                    this.dataGrid1.Columns["box"].Visible = false;
                    this.dataGrid1.Columns["piece"].Visible = false;
                    if (this.m_SelectedItems == null)
                    {
                        this.m_SelectedItems = new Dictionary<int, DataRowView>();
                    }
                    this.m_parms.IsRememberProd = true;

                    // The selected-only filter and the selected-count label are made visible only
                    // in this branch, so single-select windows do not show them.
                    this.chkSelectedOnly.Visibility = Visibility.Visible;
                    this.lblSelectedCount.Visibility = Visibility.Visible;
                }
            }
            else
            {
                if (this.m_bMutilPrice)
                {
                    if (this.m_parms.BizMode == BizMode.BUY)
                    {
                        this.dataGrid1.SetMjStyle(this.m_cfgGrid_Buy, this, MjDataGrid.MjDataGridStyle.GRID_LAYOUT_CHANGER, MjDataGrid.CustomSummaryType.SUM);
                    }
                    else
                        this.dataGrid1.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.GRID_LAYOUT_CHANGER, MjDataGrid.CustomSummaryType.SUM);
                }
                else
                    this.dataGrid1.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.GRID_LAYOUT_CHANGER, MjDataGrid.CustomSummaryType.SUM);
                // Single-select path. The one-select helper runs after the layout is applied, and
                // then the quantity columns are hidden.
                this.m_helper.InitOneSelectGrid();

                this.dataGrid1.Columns["qty"].Visible = false;
                this.dataGrid1.Columns["bowl"].Visible = false;
                this.dataGrid1.Columns["box"].Visible = false;
                this.dataGrid1.Columns["piece"].Visible = false;
                // Row selection mode is set only for single-select. The multi-select branches
                // leave SelectionMode as they find it.
                this.dataGrid1.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.Row;
            }

            // 추가 옵션
            if (this.m_parms.Scode == 0)
            {
                // With Scode 0, every stock quantity column is hidden. keepqty is changed only
                // when the AddonChltmdans flag is on.
                this.dataGrid1.Columns["jqty"].Visible = false;
                this.dataGrid1.Columns["box_jqty"].Visible = false;
                this.dataGrid1.Columns["bowl_jqty"].Visible = false;
                this.dataGrid1.Columns["piece_jqty"].Visible = false;
                if (GVar.ConfigDB.AddonChltmdans)
                    this.dataGrid1.Columns["keepqty"].Visible = false;
            }
            else
            {
                this.dataGrid1.Columns["jqty"].Visible = true;
                // With a nonzero Scode, jqty is always shown, and its unit variants follow the
                // unit settings. piece_jqty is tied to IsBoxUse, not to a flag of its own.
                this.dataGrid1.Columns["box_jqty"].Visible = GVar.IsBoxUse;
                this.dataGrid1.Columns["bowl_jqty"].Visible = GVar.IsBowlUse;
                this.dataGrid1.Columns["piece_jqty"].Visible = GVar.IsBoxUse;
                if (GVar.ConfigDB.AddonChltmdans)
                    this.dataGrid1.Columns["keepqty"].Visible = true;
            }

            // Quantity columns use OptQtyDecNum decimals and price columns use OptPriceDecNum
            // decimals. The three price columns also get a total summary. buyrate is shown as a
            // percent with 2 decimals.
            this.dataGrid1.SetColumnTypeNumber("packqty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum, addTotalSummary: true);
            this.dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum, addTotalSummary: true);
            this.dataGrid1.SetColumnTypeNumber("baseprice", GVar.ConfigDB.OptPriceDecNum, addTotalSummary: true);
            this.dataGrid1.SetColumnTypePercent("buyrate", 2);
            this.dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true);
            this.dataGrid1.SetColumnTypeNumber("jqty", GVar.ConfigDB.OptQtyDecNum);
            if (GVar.ConfigDB.AddonChltmdans)
                this.dataGrid1.SetColumnTypeNumber("keepqty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid1.SetColumnTypeNumber("box_jqty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid1.SetColumnTypeNumber("bowl_jqty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid1.SetColumnTypeNumber("piece_jqty", GVar.ConfigDB.OptQtyDecNum);
            // bowl, box and piece are formatted with 0 decimals and the extra flag arguments,
            // unlike the other quantity columns.
            this.dataGrid1.SetColumnTypeNumber("bowl", 0, false, true, true);
            this.dataGrid1.SetColumnTypeNumber("box", 0, false, true, true);
            this.dataGrid1.SetColumnTypeNumber("piece", 0, false, true, true);
            this.dataGrid1.SetColumnTypeNumber("lastqnt", GVar.ConfigDB.OptQtyDecNum, true);

            // The creator and updater combo columns each get their own result from a separate
            // GetGridComboBoxItems call on the same database.
            this.cmbColDataCreator.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            this.cmbColDataUpdater.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            // 최근판매가 컬럼 
            if (this.m_bPreProduct == false && this.m_bAgoProduct == false)
            {
                // The recent-sale columns are hidden and removed from the chooser only when both
                // m_bPreProduct and m_bAgoProduct are false. If either one is set, they keep their
                // layout state.
                this.dataGrid1.Columns["lastdate"].Visible = false;     // 최근판매가
                this.dataGrid1.Columns["lastqnt"].Visible = false;

                this.dataGrid1.Columns["lastdate"].ShowInColumnChooser = false;     // 최근판매가
                this.dataGrid1.Columns["lastqnt"].ShowInColumnChooser = false;
            }

            // 상품추가항목명칭_
            for (int n = 1; n <= 10; n++)
            {
                // The header for each user_define1..10 column comes from the config key with the
                // same number. When that value is empty, the header is the resource string
                // followed by the number. For example, if key 3 is empty, user_define3 gets the
                // resource text plus "3". A non-empty value is read twice, once to test it and
                // once to assign it.
                if (GVar.ConfigDB.GetValue(string.Format("상품추가항목명칭_{0}", n), string.Empty) != string.Empty)
                {
                    this.dataGrid1.Columns[string.Format("user_define{0}", n)].Header = GVar.ConfigDB.GetValue(string.Format("상품추가항목명칭_{0}", n), string.Empty);
                }
                else
                {
                    this.dataGrid1.Columns[string.Format("user_define{0}", n)].Header = Properties.Resources.Str01794 + n.ToString();
                }
            }

            // 사용자 변경일
            this.dataGrid1.Columns["data_updated"].FieldName = "data_updated_d";

            // When the m_bAllalorOptionYn option is off, its goods_* columns and the USD price
            // columns are both hidden and removed from the chooser. When it is on, the USD prices
            // use two decimals and CBM uses five.
            if (!this.m_bAllalorOptionYn)
            {
                this.dataGrid1.Columns.GetColumnByFieldName("goods_kr").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("goods_eng").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("goods_color").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("goods_size").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("goods_origin").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("goods_buyprice").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("goods_zerostock").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("goods_cbm").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("goods_hscode").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("goods_stype_nm").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("goods_saletype_nm").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("goods_kr").ShowInColumnChooser = false;
                this.dataGrid1.Columns.GetColumnByFieldName("goods_eng").ShowInColumnChooser = false;
                this.dataGrid1.Columns.GetColumnByFieldName("goods_color").ShowInColumnChooser = false;
                this.dataGrid1.Columns.GetColumnByFieldName("goods_size").ShowInColumnChooser = false;
                this.dataGrid1.Columns.GetColumnByFieldName("goods_origin").ShowInColumnChooser = false;
                this.dataGrid1.Columns.GetColumnByFieldName("goods_buyprice").ShowInColumnChooser = false;
                this.dataGrid1.Columns.GetColumnByFieldName("goods_zerostock").ShowInColumnChooser = false;
                this.dataGrid1.Columns.GetColumnByFieldName("goods_cbm").ShowInColumnChooser = false;
                this.dataGrid1.Columns.GetColumnByFieldName("goods_hscode").ShowInColumnChooser = false;
                this.dataGrid1.Columns.GetColumnByFieldName("goods_stype_nm").ShowInColumnChooser = false;
                this.dataGrid1.Columns.GetColumnByFieldName("goods_saletype_nm").ShowInColumnChooser = false;
                this.dataGrid1.Columns["saleprice_usd"].Visible = false;
                this.dataGrid1.Columns["saleprice_usd"].ShowInColumnChooser = false;
                this.dataGrid1.Columns["buyprice_usd"].Visible = false;
                this.dataGrid1.Columns["buyprice_usd"].ShowInColumnChooser = false;
            }
            else
            {
                // goods_buyprice is formatted with the price decimals, and the USD prices are
                // shown and put back in the chooser. Each of these is done only when the option is
                // on.
                this.dataGrid1.SetColumnTypeNumber("goods_buyprice", GVar.ConfigDB.OptPriceDecNum, true);
                this.dataGrid1.Columns["saleprice_usd"].Visible = true;
                this.dataGrid1.Columns["saleprice_usd"].ShowInColumnChooser = true;
                this.dataGrid1.SetColumnTypeNumber("saleprice_usd", 2);
                this.dataGrid1.Columns["buyprice_usd"].Visible = true;
                this.dataGrid1.Columns["buyprice_usd"].ShowInColumnChooser = true;
                this.dataGrid1.SetColumnTypeNumber("buyprice_usd", 2);

                this.dataGrid1.SetColumnTypeNumber("goods_cbm", 5);
            }

            // This checks the result of the earlier selection branches. Single-select and
            // multi-select without quantity entry hide qty explicitly, so the multi-quantity
            // change button is collapsed in those modes.
            if (this.dataGrid1.Columns["qty"].Visible == false)
            {
                this.btnMultyQtyChane.Visibility = Visibility.Collapsed;
            }

            if (!GVar.ConfigDB.AddonCp2201Yn)
            {
                // When AddonCp2201Yn is off, the lot and blqty columns are hidden and removed from
                // the chooser. When it is on, only blqty gets number formatting and cp2201_lot
                // keeps its layout state.
                this.dataGrid1.Columns.GetColumnByFieldName("cp2201_lot").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("cp2201_lot").ShowInColumnChooser = false;
                this.dataGrid1.Columns.GetColumnByFieldName("blqty").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("blqty").ShowInColumnChooser = false;
            }
            else
            {
                this.dataGrid1.SetColumnTypeNumber("blqty", GVar.ConfigDB.OptQtyDecNum);
            }

            if (!GVar.ConfigDB.AddonShopManage)
            {
                // shop_hidden is changed only when AddonShopManage is off. When it is on, the
                // column keeps whatever state the layout gave it.
                this.dataGrid1.Columns.GetColumnByFieldName("shop_hidden").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("shop_hidden").ShowInColumnChooser = false;
            }
            //제조상품 활성화 유무
            if (!GVar.ConfigDB.AddonJejoPro)
            {
                // prod_type_name is hidden and removed from the chooser unless AddonJejoPro is on.
                this.dataGrid1.Columns.GetColumnByFieldName("prod_type_name").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("prod_type_name").ShowInColumnChooser = false;
            }

            if (!GVar.ConfigDB.AddonZalletra563Yn)
            {
                // jqty_total follows AddonZalletra563Yn. It is hidden when the flag is off and
                // formatted with the quantity decimals when it is on.
                this.dataGrid1.Columns.GetColumnByFieldName("jqty_total").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("jqty_total").ShowInColumnChooser = false;
            }
            else
            {
                this.dataGrid1.SetColumnTypeNumber("jqty_total", GVar.ConfigDB.OptQtyDecNum);
            }

            // 재고수량 컬럼 
            if (GVar.Db.DbUser.Equals("welnenia9999") || GVar.Db.DbUser.Equals("evtavik2007") || GVar.Db.DbUser.Equals("dalvalia"))
            {
                this.dataGrid1.Columns.GetColumnByFieldName("stock_qty").Visible = true;     // 재고수량
                this.dataGrid1.Columns.GetColumnByFieldName("stock_qty").ShowInColumnChooser = true;
            }
            else
            {
                this.dataGrid1.Columns.GetColumnByFieldName("stock_qty").Visible = false;     // 재고수량
                this.dataGrid1.Columns.GetColumnByFieldName("stock_qty").ShowInColumnChooser = false;
            }

            // This runs last, after all visibility and formatting changes above, and passes the
            // configured grid with false.
            GMod.bcodeSetting(this.dataGrid1, false);
        }
        #endregion
    }
}
