/*
 * Sets up the product search grid's columns, style, formats and selection mode from the window's
 * flags, the search parameters in m_parms and the global settings in GVar. InitSpread first adds
 * the optional storehouse, multi-price and customer-price column groups. It then picks one of
 * three modes: multi-select with per-row quantity entry, multi-select without it, or single-row
 * select. After that it applies stock-quantity visibility, number formats, user-defined headers
 * and add-on-driven columns. Later steps read what earlier steps decided; the quantity button, for
 * example, is collapsed according to the qty visibility set in the mode branches.
 */
using System;
using System.Drawing.Printing;
using System.Windows;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using static MjWpfControls.MjDataGrid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Properties;
using DevExpress.Xpf.LayoutControl;

namespace J3Main
{
    public partial class ProductFindWindow : Window, IFindWindow
    {
        /// <summary>
        /// Runs its steps in order, and some later steps overwrite what earlier ones set on the
        /// same columns, so moving a block can change the result.
        /// </summary>
        private void InitSpread()
        {
            // Each optional group is set up independently. RefreshAddColCombin then runs once with
            // all three flags, and only when at least one flag is set.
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
            // The multi-select branch splits on IsMultiQtyView. The else branch at the bottom
            // handles single-row selection.
            if (m_parms.IsAllowMultiSelect)
            {

                // In quantity-entry view, qty is shown and offered in the column chooser. The box,
                // piece and pack columns follow GVar.IsBoxUse, and the two bowl columns follow
                // GVar.IsBowlUse.
                if (m_parms.IsMultiQtyView)
                {
                    dataGrid1.Columns[ "qty"].Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("qty").ShowInColumnChooser = true;

                    dataGrid1.SetColumnHidden("packqty", !GVar.IsBoxUse);
                    dataGrid1.SetColumnHidden("box", !GVar.IsBoxUse);
                    dataGrid1.SetColumnHidden("piece", !GVar.IsBoxUse);

                    dataGrid1.SetColumnHidden("bowl", !GVar.IsBowlUse);
                    dataGrid1.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);

                    // The dictionary is created only when it is null, so if this runs again,
                    // entries already collected are kept rather than replaced.
                    if (m_SelectedItems == null)
                        m_SelectedItems = new System.Collections.Generic.Dictionary<int, System.Data.DataRowView>();

                    // Both multi-select branches force IsRememberProd to true, whatever the caller
                    // passed.
                    m_parms.IsRememberProd = true;

                    // m_cfgGrid_Buy is used only when multi-price is on and BizMode is BUY. Every
                    // other combination uses m_cfgGrid. The same choice is repeated in the other
                    // two mode branches.
                    if (m_bMutilPrice)
                    {
                        if (m_parms.BizMode == BizMode.BUY)
                        {
                            dataGrid1.SetMjStyle(m_cfgGrid_Buy, this, MjDataGridStyle.CELL, CustomSummaryType.None);
                        }
                        else
                        {
                            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.CELL, CustomSummaryType.None);
                        }
                    }
                    else
                    {
                        dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.CELL, CustomSummaryType.None);
                    }
                }
                else
                {
                    if (m_bMutilPrice)
                    {
                        if (m_parms.BizMode == BizMode.BUY)
                        {
                            dataGrid1.SetMjStyle(m_cfgGrid_Buy, this, MjDataGridStyle.CELL, CustomSummaryType.None);
                        }
                        else
                        {
                            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.CELL, CustomSummaryType.None);
                        }
                    }
                    else
                    {
                        dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.CELL, CustomSummaryType.None);
                    }

                    // In multi-select without quantity entry, the style is applied first, and then
                    // qty, bowl, box and piece are hidden. packqty and bowlpackqty are not touched
                    // in this branch.
                    dataGrid1.Columns[ "qty"].Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("qty").ShowInColumnChooser = false;

                    dataGrid1.Columns["bowl"].Visible = false;
                    dataGrid1.Columns["box"].Visible = false;
                    dataGrid1.Columns["piece"].Visible = false;

                    if (m_SelectedItems == null)
                        m_SelectedItems = new System.Collections.Generic.Dictionary<int, System.Data.DataRowView>();

                    m_parms.IsRememberProd = true;

                    // The selected-only filter and the selection counter are made visible only in
                    // this mode.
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
                        dataGrid1.SetMjStyle(m_cfgGrid_Buy, this, MjDataGridStyle.CELL, CustomSummaryType.None);
                    }
                    else
                    {
                        dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.CELL, CustomSummaryType.None);
                    }
                }
                else
                {
                    dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.CELL, CustomSummaryType.None);
                }




                // In single-select mode, qty is removed from the chooser before InitOneSelectGrid
                // runs. The unit columns are hidden afterwards and the grid is switched to
                // whole-row selection.
                dataGrid1.Columns.GetColumnByFieldName("qty").ShowInColumnChooser = false;



                m_helper.InitOneSelectGrid();
                dataGrid1.Columns["qty"].Visible = false;
                dataGrid1.Columns["bowl"].Visible = false;
                dataGrid1.Columns["box"].Visible = false;
                dataGrid1.Columns["piece"].Visible = false;
                dataGrid1.SelectionMode = MultiSelectMode.Row;
            }


            // Scode 0 hides every stock-quantity column. Any other value shows jqty and lets the
            // unit variants follow the unit settings. For example, with IsBoxUse true and
            // IsBowlUse false, box_jqty and piece_jqty show and bowl_jqty stays hidden.
            if (m_parms.Scode == 0)
            {
                dataGrid1.Columns["jqty"].Visible = false;
                dataGrid1.Columns["box_jqty"].Visible = false;
                dataGrid1.Columns["bowl_jqty"].Visible = false;
                dataGrid1.Columns["piece_jqty"].Visible = false; 
                // keepqty is touched only when the Torrovik add-on is on, in both branches and in
                // the formatting below.
                if (GVar.ConfigDB.AddonChltmdans)
                {
                    dataGrid1.Columns["keepqty"].Visible = false;
                }

            }
            else
            {
                dataGrid1.Columns["jqty"].Visible = true;

                dataGrid1.Columns["box_jqty"].Visible = GVar.IsBoxUse;
                dataGrid1.Columns["bowl_jqty"].Visible = GVar.IsBowlUse;
                dataGrid1.Columns["piece_jqty"].Visible = GVar.IsBoxUse;

                if (GVar.ConfigDB.AddonChltmdans)
                {
                    dataGrid1.Columns["keepqty"].Visible = true;
                }
            }

            // The summary grid gets the same m_cfgGrid style regardless of BizMode, and only when
            // AddonToolSmart is on.
            if (GVar.ConfigDB.AddonToolSmart)
            {
                dataGridSum.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.CELL);
            }

            // These formats apply in every mode. Pack and quantity columns use OptQtyDecNum and
            // the three price columns use OptPriceDecNum. The trailing booleans are passed
            // straight through to SetColumnTypeNumber.
            dataGrid1.SetColumnTypeNumber("packqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum, true, false, true);
            dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum, true, false, true);
            dataGrid1.SetColumnTypeNumber("baseprice", GVar.ConfigDB.OptPriceDecNum, true, false, true);
            dataGrid1.SetColumnTypePercent("buyrate", 2);

            // The optimum quantity bounds take OptPriceDecNum, not OptQtyDecNum.
            dataGrid1.SetColumnTypeNumber("min_optimum_qty", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("max_optimum_qty", GVar.ConfigDB.OptPriceDecNum);

            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true);
            dataGrid1.SetColumnTypeNumber("jqty", GVar.ConfigDB.OptQtyDecNum);
            // keepqty is formatted only under the same add-on check that governs its visibility
            // above.
            if (GVar.ConfigDB.AddonChltmdans)
            {
                dataGrid1.SetColumnTypeNumber("keepqty", GVar.ConfigDB.OptQtyDecNum);
            }

            dataGrid1.SetColumnTypeNumber("box_jqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("bowl_jqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("piece_jqty", GVar.ConfigDB.OptQtyDecNum);
            // The bowl, box and piece entry columns get zero decimal places, with different flag
            // arguments from the quantity columns.
            dataGrid1.SetColumnTypeNumber("bowl", 0, false, true);
            dataGrid1.SetColumnTypeNumber("box", 0, false, true);
            dataGrid1.SetColumnTypeNumber("piece", 0, false, true);

            dataGrid1.SetColumnTypeNumber("lastqnt", GVar.ConfigDB.OptQtyDecNum, true);

            // The creator and updater combo columns each get the result of a separate call for
            // their items.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // lastdate and lastqnt are kept only when m_bPreProduct or m_bAgoProduct is set.
            // Otherwise they are hidden and also removed from the chooser, so the user cannot
            // bring them back.
            if (!m_bPreProduct && !m_bAgoProduct)
            {
                dataGrid1.Columns["lastdate"].Visible = false;
                dataGrid1.Columns["lastqnt"].Visible = false;
                dataGrid1.Columns["lastdate"].ShowInColumnChooser = false;
                dataGrid1.Columns["lastqnt"].ShowInColumnChooser = false;
            }

            // Handles user_define1 through user_define10. A non-empty configured name under the
            // key prefix plus the number becomes the header. A missing or empty value (the default
            // is "") falls back to the Str01794 resource followed by the number; for i = 3, that
            // is the resource text followed by "3".
            for (int i = 1; i <= 10; i++)
            {
                if (GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "") != string.Empty)
                {
                    dataGrid1.Columns["user_define" + i.ToString()].Header = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "");
                }
                else
                {
                    dataGrid1.Columns["user_define" + i.ToString()].Header = Properties.Resources.Str01794 + i.ToString();
                }
            }

            if (GVar.ConfigDB.AddonSoltelio)
            {
                // With the Soltelio add-on the maker code column takes a different header.
                dataGrid1.Columns["maker_code_name"].Header = Properties.Resources.Str04214;
            }

            // Rebinds the data_updated column to read its values from the data_updated_d field.
            dataGrid1.Columns["data_updated"].FieldName = "data_updated_d";
            // With the option off, the goods_ columns and both USD price columns are hidden and
            // removed from the chooser. With it on, only the USD columns are explicitly shown. The
            // other goods_ columns keep whatever visibility they already had; they are only
            // formatted, with goods_buyprice at price decimals, USD prices at 2 and goods_cbm at
            // 5.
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
                dataGrid1.SetColumnTypeNumber("goods_buyprice", GVar.ConfigDB.OptPriceDecNum, true);
                dataGrid1.Columns["saleprice_usd"].Visible = true;
                dataGrid1.Columns["saleprice_usd"].ShowInColumnChooser = true;
                dataGrid1.SetColumnTypeNumber("saleprice_usd", 2);
                dataGrid1.Columns["buyprice_usd"].Visible = true;
                dataGrid1.Columns["buyprice_usd"].ShowInColumnChooser = true;
                dataGrid1.SetColumnTypeNumber("buyprice_usd", 2);
                dataGrid1.SetColumnTypeNumber("goods_cbm",5);
            }


            // This check has to come after every qty visibility decision above. In practice the
            // button is collapsed in the no-quantity multi-select mode and in single-select mode,
            // and left alone in quantity-entry view.
            if (!dataGrid1.Columns["qty"].Visible)
            {
                btnMultyQtyChane.Visibility = Visibility.Collapsed;
            }


            // Each add-on flag below hides its columns, and removes them from the chooser, when it
            // is off. The Cp2201 and Zalletra563 flags also apply quantity formatting when they
            // are on.
            if (!GVar.ConfigDB.AddonCp2201Yn)
            {
                dataGrid1.Columns.GetColumnByFieldName("jalvinix_lot").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("jalvinix_lot").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("blqty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("blqty").ShowInColumnChooser = false;
            }
            else
            {
                dataGrid1.SetColumnTypeNumber("blqty", GVar.ConfigDB.OptQtyDecNum);
            }
            if (!GVar.ConfigDB.AddonShopManage)
            {
                dataGrid1.Columns.GetColumnByFieldName("shop_hidden").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("shop_hidden").ShowInColumnChooser = false;
            }
            if (!GVar.ConfigDB.AddonJejoPro)
            {
                dataGrid1.Columns.GetColumnByFieldName("prod_type_name").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("prod_type_name").ShowInColumnChooser = false;
            }

            if (!GVar.ConfigDB.AddonZalletra563Yn)
            {
                dataGrid1.Columns.GetColumnByFieldName("jqty_total").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("jqty_total").ShowInColumnChooser = false;
            }
            else
            {
                dataGrid1.SetColumnTypeNumber("jqty_total", GVar.ConfigDB.OptQtyDecNum);
            }          
            

            // stock_qty is shown and offered in the chooser only when the database user exactly
            // matches one of the three listed names, using string Equals. Any other user has it
            // hidden and removed from the chooser.
            if (GVar.Db.DbUser.Equals("sampleuser01") || GVar.Db.DbUser.Equals("sampleuser02") || GVar.Db.DbUser.Equals("sampleuser03"))
            {
                dataGrid1.Columns.GetColumnByFieldName("stock_qty").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("stock_qty").ShowInColumnChooser = true;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("stock_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("stock_qty").ShowInColumnChooser = false;
            }

            // Runs last, after all column visibility and formatting have been set.
            GMod.bcodeSetting(dataGrid1, false);
        }
    }
}
