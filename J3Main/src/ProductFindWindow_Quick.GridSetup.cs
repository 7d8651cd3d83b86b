/*
 * Sets up the product search grid in one pass. It first adds the optional store-house, multi-price
 * and customer-price columns. It then picks one of four saved layouts for dataGrid1 from the
 * selection mode, the multi-price flag and the business mode, and sets selection state on
 * m_SelectedItems and m_parms. Last, it sets column visibility, column-chooser entries, number
 * formats and headers from the window's flags, m_parms and the global configuration in GVar. Order
 * matters: later visibility choices (qty, then the multi-quantity button) depend on earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Properties;
using MjLib.DB;
using MjWpfControls;
using static MjWpfControls.MjDataGrid;
using MjWpfForms;
using ZXing.OneD;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace J3Main
{
    public partial class ProductFindWindow_Quick : Window, IFindWindow
    {
        #region Init
        private void InitSpread()
        {
            // Each of the three Init calls runs only when its own flag is set. RefreshAddColCombin
            // runs once, after all of them, and gets all three flags so it can handle every
            // combination, e.g. store houses with customer price but no multi-price.
            if (m_bStoreHouses || m_bMutilPrice || m_bCustPriceNo)
            {
                if (m_bStoreHouses)
                {
                    InitStoreHouses();
                }
                if (m_bMutilPrice)
                {
                    InitMutilPrice();
                }
                if (m_bCustPriceNo)
                {
                    InitCustPrice();
                }

                RefreshAddColCombin(m_bStoreHouses, m_bMutilPrice, m_bCustPriceNo);
            }

            // There are three modes: multi-select with per-row quantity entry, multi-select
            // without it, and single select. Only the first leaves the qty column visible.
            if (m_parms.IsAllowMultiSelect)
            {
                if (m_parms.IsMultiQtyView)
                {
                    dataGrid1.Columns["qty"].Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("qty").ShowInColumnChooser = true;

                    // Box, piece and pack quantity follow IsBoxUse, while bowl and bowl pack
                    // quantity follow IsBowlUse, so a setup with boxes but no bowls shows only the
                    // box-related entry columns.
                    dataGrid1.SetColumnHidden("packqty", !GVar.IsBoxUse);
                    dataGrid1.SetColumnHidden("box", !GVar.IsBoxUse);
                    dataGrid1.SetColumnHidden("piece", !GVar.IsBoxUse);
                    dataGrid1.SetColumnHidden("bowl", !GVar.IsBowlUse);
                    dataGrid1.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);

                    // The selection dictionary is created only when absent, so rows picked earlier
                    // stay in it if this method runs again. IsRememberProd is forced on in both
                    // multi-select branches.
                    if (m_SelectedItems == null) m_SelectedItems = new Dictionary<int, System.Data.DataRowView>();
                    m_parms.IsRememberProd = true;

                    // Layout choice in the qty-view mode: a BUY business mode with multi-price
                    // uses m_cfgGrid_Buy, and every other case uses m_cfgGrid. The other two modes
                    // use the _Back pair the same way, e.g. multi-select without qty view,
                    // multi-price on and BUY gives m_cfgGrid_Buy_Back.
                    if (m_bMutilPrice)
                    {
                        if (m_parms.BizMode == BizMode.BUY)
                        {
                            dataGrid1.SetMjStyle(m_cfgGrid_Buy, this, MjDataGridStyle.NORMAL, CustomSummaryType.None);
                        }
                        else
                        {
                            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.NORMAL, CustomSummaryType.None);
                        }
                    }
                    else
                    {
                        dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.NORMAL, CustomSummaryType.None);
                    }
                }
                else
                {
                    if (m_bMutilPrice)
                    {
                        if (m_parms.BizMode == BizMode.BUY)
                        {
                            dataGrid1.SetMjStyle(m_cfgGrid_Buy_Back, this, MjDataGridStyle.NORMAL, CustomSummaryType.None);
                        }
                        else
                        {
                            dataGrid1.SetMjStyle(m_cfgGrid_Back, this, MjDataGridStyle.NORMAL, CustomSummaryType.None);
                        }
                    }
                    else
                    {
                        dataGrid1.SetMjStyle(m_cfgGrid_Back, this, MjDataGridStyle.NORMAL, CustomSummaryType.None);
                    }
                    // These hide calls come after SetMjStyle, so they take effect on top of
                    // whatever column state the layout applied.
                    dataGrid1.Columns["qty"].Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("qty").ShowInColumnChooser = false;
                    dataGrid1.Columns["bowl"].Visible = false;
                    dataGrid1.Columns["box"].Visible = false;
                    dataGrid1.Columns["piece"].Visible = false;

                    if (m_SelectedItems == null) m_SelectedItems = new Dictionary<int, System.Data.DataRowView>();
                    m_parms.IsRememberProd = true;
                    // The selected-only filter and the selected-count label are made visible only
                    // in this branch: multi-select without per-row quantities.
                    chkSelectedOnly.Visibility = Visibility.Visible;
                    lblSelectedCount.Visibility = Visibility.Visible;
                }
            }
            else
            {
                if (m_bMutilPrice)
                {
                    if (m_parms.BizMode == BizMode.BUY)
                    {
                        dataGrid1.SetMjStyle(m_cfgGrid_Buy_Back, this, MjDataGridStyle.NORMAL, CustomSummaryType.None);
                    }
                    else
                    {
                        dataGrid1.SetMjStyle(m_cfgGrid_Back, this, MjDataGridStyle.NORMAL, CustomSummaryType.None);
                    }
                }
                else
                {
                    dataGrid1.SetMjStyle(m_cfgGrid_Back, this, MjDataGridStyle.NORMAL, CustomSummaryType.None);                    
                }
                // Single-select mode gets its helper setup, the quantity entry columns hidden, and
                // whole-row selection.
                m_helper.InitOneSelectGrid();
                dataGrid1.Columns["qty"].Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("qty").ShowInColumnChooser = false;
                dataGrid1.Columns["bowl"].Visible = false;
                dataGrid1.Columns["box"].Visible = false;
                dataGrid1.Columns["piece"].Visible = false;
                dataGrid1.SelectionMode = MultiSelectMode.Row;
            }

            // With Scode equal to 0, all current-quantity columns are hidden. Otherwise jqty is
            // always shown, and the box, bowl and piece versions follow the same unit flags as the
            // entry columns. keepqty is touched only when the AddonChltmdans option is on, so
            // without it that column keeps its layout state.
            if (m_parms.Scode == 0)
            {
                dataGrid1.Columns["jqty"].Visible = false;
                dataGrid1.Columns["box_jqty"].Visible = false;
                dataGrid1.Columns["bowl_jqty"].Visible = false;
                dataGrid1.Columns["piece_jqty"].Visible = false;
                if(GVar.ConfigDB.AddonChltmdans)
                    dataGrid1.Columns["keepqty"].Visible = false;            
            }
            else
            {
                dataGrid1.Columns["jqty"].Visible = true;
                dataGrid1.Columns["box_jqty"].Visible = GVar.IsBoxUse;
                dataGrid1.Columns["bowl_jqty"].Visible = GVar.IsBowlUse;
                dataGrid1.Columns["piece_jqty"].Visible = GVar.IsBoxUse;
                if (GVar.ConfigDB.AddonChltmdans)
                    dataGrid1.Columns["keepqty"].Visible = true;            
            }

            #region skin
            // The summary grid always gets m_cfgGrid, whichever layout the main grid received
            // above.
            if (GVar.ConfigDB.AddonToolSmart)
            {
                dataGridSum.SetMjStyle(
                    m_cfgGrid, this, MjDataGridStyle.NORMAL);
            }
            #endregion

            


            // Prices use the configured price decimal count and quantities use the quantity
            // decimal count. min_optimum_qty and max_optimum_qty are given the price decimal count
            // here.
            dataGrid1.SetColumnTypeNumber("packqty", GVar.ConfigDB.OptQtyDecNum, false);
            dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("baseprice", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypePercent("buyrate", 2);
            dataGrid1.SetColumnTypeNumber("min_optimum_qty", GVar.ConfigDB.OptPriceDecNum, false);
            dataGrid1.SetColumnTypeNumber("max_optimum_qty", GVar.ConfigDB.OptPriceDecNum, false);


            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("jqty", GVar.ConfigDB.OptQtyDecNum, false);
            if (GVar.ConfigDB.AddonChltmdans)
                dataGrid1.SetColumnTypeNumber("keepqty", GVar.ConfigDB.OptQtyDecNum, false);            
            dataGrid1.SetColumnTypeNumber("box_jqty", GVar.ConfigDB.OptQtyDecNum, false);
            dataGrid1.SetColumnTypeNumber("bowl_jqty", GVar.ConfigDB.OptQtyDecNum, false);
            dataGrid1.SetColumnTypeNumber("piece_jqty", GVar.ConfigDB.OptQtyDecNum, false);

            // Bowl, box and piece are formatted with 0 decimals, so they hold whole unit counts.
            dataGrid1.SetColumnTypeNumber("bowl", 0, false, true);
            dataGrid1.SetColumnTypeNumber("box", 0, false, true);
            dataGrid1.SetColumnTypeNumber("piece", 0, false, true);

            dataGrid1.SetColumnTypeNumber("lastqnt", GVar.ConfigDB.OptQtyDecNum);
            // The employee item list is fetched once for each combo column, so the creator and
            // updater columns each get their own result rather than a shared one.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            // Last date and last quantity are kept only when at least one of m_bPreProduct or
            // m_bAgoProduct is set. Otherwise they are hidden and cannot be brought back from the
            // column chooser.
            if (!m_bPreProduct && !m_bAgoProduct)
            {
                dataGrid1.Columns["lastdate"].Visible = false;
                dataGrid1.Columns["lastqnt"].Visible = false;
                dataGrid1.Columns["lastdate"].ShowInColumnChooser = false;
                dataGrid1.Columns["lastqnt"].ShowInColumnChooser = false;
            }

            // Covers the columns user_define1 through user_define10. Each header is the configured
            // name for that index when non-empty, or else the resource text followed by the
            // number: for i = 3 with no configured name, the header is that text plus "3".
            for (int i = 1; i <= 10; i++)
            {
                if (GVar.ConfigDB.GetValue("상품추가항목명칭_" + i, "") != String.Empty)
                {                    
                    dataGrid1.Columns["user_define" + i].Header = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i, "");
                }
                else
                {
                    dataGrid1.Columns["user_define" + i].Header = Properties.Resources.Str01794 + i;
                }             
            }
            // Only the header text changes under this option; the column's visibility is left as
            // the layout set it.
            if (GVar.ConfigDB.AddonSoltelio)
            {
                dataGrid1.Columns["maker_code_name"].Header = Properties.Resources.Str04214;
            }
            // Rebinds this column to the data_updated_d field, so it shows that field's data from
            // here on.
            dataGrid1.Columns["data_updated"].FieldName = "data_updated_d";

            // Without this option, every goods_* column and both USD price columns are hidden and
            // removed from the chooser. With it, the goods_* columns keep their layout visibility
            // and only get formats: goods_buyprice uses price decimals, USD prices use 2 decimals
            // and goods_cbm uses 5.
            if (!m_bAllalorOptionYn)
            {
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
            else
            {
                dataGrid1.SetColumnTypeNumber("goods_buyprice", GVar.ConfigDB.OptPriceDecNum);
                dataGrid1.Columns["saleprice_usd"].Visible = true;
                dataGrid1.Columns["saleprice_usd"].ShowInColumnChooser = true;
                dataGrid1.SetColumnTypeNumber("saleprice_usd", 2, false);
                dataGrid1.Columns["buyprice_usd"].Visible = true;
                dataGrid1.Columns["buyprice_usd"].ShowInColumnChooser = true;
                dataGrid1.SetColumnTypeNumber("buyprice_usd", 2, false);
                dataGrid1.SetColumnTypeNumber("goods_cbm", 5, false);
            }

            // This must run after every qty visibility change above. qty is visible only in the
            // multi-select qty-view branch, so in the other two modes the multi-quantity button is
            // collapsed. In qty-view mode it keeps its existing visibility.
            if (!dataGrid1.Columns["qty"].Visible)
            {
                btnMultyQtyChane.Visibility = Visibility.Collapsed;
            }
            // The lot column and blqty appear only when the AddonCp2201Yn option is on, and in
            // that case blqty gets the quantity decimal format.
            if (!GVar.ConfigDB.AddonCp2201Yn)
            {
                dataGrid1.Columns.GetColumnByFieldName("jalvinix_lot").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("jalvinix_lot").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("blqty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("blqty").ShowInColumnChooser = false;
            }
            else
            {
                dataGrid1.SetColumnTypeNumber("blqty", GVar.ConfigDB.OptQtyDecNum, false);
            }

            // Only hides shop_hidden when the shop option is off. Nothing here makes it visible,
            // so with the option on it keeps its layout state.
            if (!GVar.ConfigDB.AddonShopManage)
            {
                dataGrid1.Columns.GetColumnByFieldName("shop_hidden").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("shop_hidden").ShowInColumnChooser = false;
            }
            // jqty_total is either hidden and removed from the chooser, or formatted with quantity
            // decimals, depending on this option.
            if (!GVar.ConfigDB.AddonZalletra563Yn)
            {
                dataGrid1.Columns.GetColumnByFieldName("jqty_total").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("jqty_total").ShowInColumnChooser = false;      
            }
            else
            {
                dataGrid1.SetColumnTypeNumber("jqty_total", GVar.ConfigDB.OptQtyDecNum, false);
            }
            // stock_qty is shown only when the connected database user exactly matches one of
            // these three names. string.Equals is case-sensitive, so a differently cased user name
            // falls into the hidden branch.
            if (GVar.Db.DbUser.Equals("client_alpha") || GVar.Db.DbUser.Equals("client_beta") || GVar.Db.DbUser.Equals("client_gamma"))
            {
                dataGrid1.Columns.GetColumnByFieldName("stock_qty").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("stock_qty").ShowInColumnChooser = true;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("stock_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("stock_qty").ShowInColumnChooser = false;
            }

            // No else branch: when AddonJejoPro is off, prod_type_name keeps whatever visibility
            // the layout gave it.
            if (GVar.ConfigDB.AddonJejoPro)
            {
                dataGrid1.Columns.GetColumnByFieldName("prod_type_name").Visible = true;      
                dataGrid1.Columns.GetColumnByFieldName("prod_type_name").ShowInColumnChooser = true;
            }

            // Called after all column changes above, passing the grid and false.
            GMod.bcodeSetting(dataGrid1, false);
        }
        #endregion
    }
}
