/*
 * Sets up the product grid's columns. It may refresh a multi-price selection count, then applies
 * the saved grid style with SetMjStyle, bracketed by two Select_Multi_Find calls when that count
 * is positive. It then formats numeric and percent columns with the configured decimal places, and
 * shows, hides or renames columns based on add-on flags in GVar.ConfigDB, license flags in
 * GVar.License, GVar.Auth, the database user name and the buy-price checkbox. It also restores the
 * tree column width from form settings, fills two employee combo columns, adds row menu items for
 * one add-on, records three class-name column visibilities in fields, and passes the grid to
 * GMod.bcodeSetting at the end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using System.Windows.Media.Imaging;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using static MjWpfControls.MjDataGrid;
using J3Main;
using System.Speech.Synthesis;
using Newtonsoft.Json;

using J3Main.DbObject;
using System.Xml.Serialization;
using NAudio.Wave;
using System.Printing;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.ConditionalFormatting;
using System.Web.UI;

namespace J3Main
{
    /// <summary>
    /// ProductManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductManageUC : MdiChildCommon
    {
        /// <summary>
        /// Every field name used below must exist as a grid column. Properties are set straight on
        /// the lookup result, so a missing name makes that line fail and the remaining setup steps
        /// are skipped. Because the column changes come after SetMjStyle, they are applied on top
        /// of whatever the style call set.
        /// </summary>
        private void InitSpread()
        {
            // The count is refreshed only when m_bMultiHide is false. Otherwise
            // m_iSelectMultiPriceCount keeps the value it already held, and the two checks below
            // use that value.
            if (m_bMultiHide == false)
                GetSelectMultyPriceCount();

            // When the count is positive, Select_Multi_Find runs twice with the same empty string
            // and null arguments: once here with true before the style is applied, and once after
            // it with false. The bool is the only difference between the two calls.
            if(m_iSelectMultiPriceCount > 0)
            {
                Select_Multi_First();
                Select_Multi_Find("",null,true);
            }
            // Applies the stored grid configuration m_cfgGrid in VIEW style. The per-column
            // settings below run after this call, so the values they assign are the ones left in
            // place when the method ends.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.VIEW);

            if (m_iSelectMultiPriceCount > 0)
                Select_Multi_Find("",null,false);

            // Quantity columns use OptQtyDecNum decimals with the first bool false. The price
            // columns below use OptPriceDecNum with the first bool true. Apart from that, all
            // these calls pass the same flags.
            dataGrid1.SetColumnTypeNumber("packqty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
            dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
            dataGrid1.SetColumnTypeNumber("baseprice", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
            // The purchase rate is shown as a percent with two decimals. The loss rates further
            // down use one decimal.
            dataGrid1.SetColumnTypePercent("buyrate", 2, true);
            dataGrid1.SetColumnTypeNumber("min_optimum_qty_d", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("max_optimum_qty_d", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("jqty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("bowl", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("box", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("piece", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);


            // 현재고
            if (GVar.ConfigDB.AddonChltmdans)
            {
                // 유지
                dataGrid1.SetColumnTypeNumber("keepqty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
                // With the add-on on, the keep quantity and both non_qty columns are formatted,
                // made visible and offered in the column chooser.
                dataGrid1.Columns.GetColumnByFieldName("keepqty").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("keepqty").ShowInColumnChooser = true;

                // 미출
                dataGrid1.SetColumnTypeNumber("non_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
                dataGrid1.Columns.GetColumnByFieldName("non_qty").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("non_qty").ShowInColumnChooser = true;

                // 미출(간편주문)
                dataGrid1.SetColumnTypeNumber("non_qty_s", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
                dataGrid1.Columns.GetColumnByFieldName("non_qty_s").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("non_qty_s").ShowInColumnChooser = true;
            }
            else
            {
                // The off branch hides only the two non_qty columns. keepqty is not touched here,
                // so it keeps whatever visibility and chooser setting it had before this method.
                dataGrid1.Columns.GetColumnByFieldName("non_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("non_qty").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("non_qty_s").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("non_qty_s").ShowInColumnChooser = false;
            }

            // 트리뷰 사이즈 조절

            GridLengthConverter gLconvert = new GridLengthConverter();
            // A stored value of "-1", which is also the default when the key is missing, means no
            // saved width, and the tree column sizes itself with Auto. Any other stored string is
            // parsed by GridLengthConverter. For example, "180" gives a fixed 180-unit width,
            // "Auto" gives Auto, and "*" gives a star width. A string the converter cannot parse
            // makes the conversion throw.
            if (m_cfgForm.GetValue("cdf_tree", "-1") == "-1")
            {
                cdf_tree.Width = System.Windows.GridLength.Auto;
            }
            else
            {                
                cdf_tree.Width = (GridLength)gLconvert.ConvertFromString(m_cfgForm.GetValue("cdf_tree", "0").ToString());
            }

            // The buy price column is shown only when the hide checkbox is unchecked. An
            // indeterminate (null) check state counts as unchecked through GetValueOrDefault. For
            // buyrate, only its chooser entry follows the checkbox; its Visible value is left
            // alone.
            dataGrid1.Columns.GetColumnByFieldName("buyprice").Visible = chkBuypriceHide.IsChecked.GetValueOrDefault() == true ? false : true;
            dataGrid1.Columns.GetColumnByFieldName("buyprice").ShowInColumnChooser = chkBuypriceHide.IsChecked.GetValueOrDefault() == true ? false : true;
            dataGrid1.Columns.GetColumnByFieldName("buyrate").ShowInColumnChooser = chkBuypriceHide.IsChecked.GetValueOrDefault() == true ? false : true;

            // Each combo column gets the result of its own call to GetGridComboBoxItems instead of
            // sharing one list.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // Turning bowl use on only sets the four bowl columns visible and leaves their chooser
            // setting as it was. Turning it off both hides them and removes them from the chooser.
            if (GVar.IsBowlUse)
            {
                dataGrid1.Columns.GetColumnByFieldName("bowlpackqty").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("bowl_bcode1").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("bowl_bcode2").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("bowl_bcode3").Visible = true;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("bowlpackqty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("bowl_bcode1").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("bowl_bcode2").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("bowl_bcode3").Visible = false;

                dataGrid1.Columns.GetColumnByFieldName("bowlpackqty").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("bowl_bcode1").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("bowl_bcode2").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("bowl_bcode3").ShowInColumnChooser = false;
            }


            // The account code and name columns are hidden and removed from the chooser only when
            // unlicensed. There is no else branch, so licensed users keep whatever the style set.
            if (!GVar.License.IsAcntLicensed)
            {
                dataGrid1.Columns.GetColumnByFieldName("acnt_code_sale").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("acnt_name_sale").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("acnt_code_buy").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("acnt_name_buy").Visible = false;

                dataGrid1.Columns.GetColumnByFieldName("acnt_code_sale").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("acnt_name_sale").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("acnt_code_buy").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("acnt_name_buy").ShowInColumnChooser = false;
            }

            // Three row-cell menu items are appended to dataview. All share customItem_ItemClick
            // and the same icon, and differ in Name and resource caption. They are appended on
            // each run of this method, so running it twice adds the items twice.
            if (GVar.ConfigDB.AddonSoltelio)
            {
                BarButtonItem item;
                item = new BarButtonItem { Name = "custItem_ProductSaleInsert", Content = Properties.Resources.Str00290, Glyph = new BitmapImage(new Uri("pack://application:,,,/MjWpfControls;component/Images/설정_16.png")) };
                item.ItemClick += customItem_ItemClick;
                this.dataview.RowCellMenuCustomizations.Add(item);

                item = new BarButtonItem { Name = "custItem_ProductBuyInsert", Content = Properties.Resources.Str04914, Glyph = new BitmapImage(new Uri("pack://application:,,,/MjWpfControls;component/Images/설정_16.png")) };
                item.ItemClick += customItem_ItemClick;
                this.dataview.RowCellMenuCustomizations.Add(item);

                item = new BarButtonItem { Name = "custItem_ProductBuySaleInsert", Content = Properties.Resources.Str04915, Glyph = new BitmapImage(new Uri("pack://application:,,,/MjWpfControls;component/Images/설정_16.png")) };
                item.ItemClick += customItem_ItemClick;
                this.dataview.RowCellMenuCustomizations.Add(item);

                // These lookups use the Columns indexer by name rather than GetColumnByFieldName.
                // The five headers are replaced with resource strings only when this add-on is on.
                this.dataGrid1.Columns["code2"].Header = Properties.Resources.Str04215;
                this.dataGrid1.Columns["maker_code_name"].Header = Properties.Resources.Str04214;
                this.dataGrid1.Columns["remarks"].Header = Properties.Resources.Str01299;
                this.dataGrid1.Columns["color_name"].Header = Properties.Resources.Str00096;
                this.dataGrid1.Columns["loadplace_d"].Header = Properties.Resources.Str00078;
            }

            // 상품추가항목 처리
            for (int i = 1; i <= 10; i++)
            {
                // For each i from 1 to 10, the header of column user_define{i} comes from config
                // key 상품추가항목명칭_{i}. An empty or missing value falls back to resource Str01794
                // followed by the number. For example, with no name set for i = 3, the header is
                // Str01794 + "3".
                string user = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "");
                if (user != string.Empty)
                    this.dataGrid1.Columns["user_define" + i.ToString()].Header = user;
                else
                    this.dataGrid1.Columns["user_define" + i.ToString()].Header = Properties.Resources.Str01794 + i.ToString();
            }

            // Stores the visibility of the three class-name columns as it stands after the style
            // call and the steps above. Hiding done later in this method does not affect these
            // three fields.
            m_bpclassnm1 = dataGrid1.Columns["pclassnm1"].Visible;
            m_bpclassnm2 = dataGrid1.Columns["pclassnm2"].Visible;
            m_bpclassnm3 = dataGrid1.Columns["pclassnm3"].Visible;
            // The code column is hidden every time, whatever the saved layout says. Its column
            // chooser entry is left unchanged.
            dataGrid1.Columns.GetColumnByFieldName("code").Visible = false; ;


            // Without this option, the same twelve goods and allalor columns are hidden and
            // removed from the chooser. With it, only goods_buyprice and goods_cbm are formatted,
            // and the regular buyprice column's header is changed to the literal "상품원가".
            if(!m_bAllalorOptionYn)
            {

                dataGrid1.Columns.GetColumnByFieldName("goods_kr").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("goods_eng").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("goods_color").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("goods_size").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("goods_origin").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("goods_cbm").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("goods_buyprice").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("goods_zerostock").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("goods_hscode").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("goods_stype_nm").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("goods_saletype_nm").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cafe24_code2_allalor").Visible = false;

                dataGrid1.Columns.GetColumnByFieldName("goods_kr").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("goods_eng").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("goods_color").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("goods_size").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("goods_origin").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("goods_cbm").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("goods_buyprice").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("goods_zerostock").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("goods_hscode").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("goods_stype_nm").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("goods_saletype_nm").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("cafe24_code2_allalor").ShowInColumnChooser = false;
            }
            else
            {

                dataGrid1.SetColumnTypeNumber("goods_buyprice", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
                // The volume column uses the shorter overload with a fixed five decimals,
                // independent of the configured decimal settings.
                dataGrid1.SetColumnTypeNumber("goods_cbm", 5);
                dataGrid1.Columns.GetColumnByFieldName("buyprice").Header = "상품원가";
            }

            // Each of the next single-flag blocks hides one add-on column when its flag is off and
            // does nothing when it is on.
            if (!GVar.ConfigDB.AddonCp2201Yn)
            {
                dataGrid1.Columns.GetColumnByFieldName("jalvinix_lot").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("jalvinix_lot").ShowInColumnChooser = false;
            }

            if (!GVar.ConfigDB.AddonGodo5)
            {
                dataGrid1.Columns.GetColumnByFieldName("godo5_code").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("godo5_code").ShowInColumnChooser = false;
            }

            // Box prices are hidden through the SetColumnHidden helper instead of the Visible
            // property. When enabled, they are formatted with the first bool false, unlike
            // saleprice and buyprice above, and are explicitly put back in the chooser.
            if (!GVar.ConfigDB.AddonBoxPrice)
            {
                dataGrid1.SetColumnHidden("boxsaleprice", true);
                dataGrid1.SetColumnHidden("boxbuyprice", true);
            }
            else
            {
                dataGrid1.SetColumnTypeNumber("boxsaleprice", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
                dataGrid1.Columns.GetColumnByFieldName("boxsaleprice").ShowInColumnChooser = true;
                dataGrid1.SetColumnTypeNumber("boxbuyprice", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
                dataGrid1.Columns.GetColumnByFieldName("boxbuyprice").ShowInColumnChooser = true;
            }

            if (!GVar.ConfigDB.AddonCafe24)
            {
                dataGrid1.Columns.GetColumnByFieldName("cafe24_code").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cafe24_code").ShowInColumnChooser = false;
            }

            // With the CST add-on off, all fifteen cst_ columns are hidden and removed from the
            // chooser. With it on, only the eight numeric quantity, cycle time and cycle rate
            // columns are formatted, and their visibility is left as loaded.
            if (!GVar.ConfigDB.AddonBritetiaCST)
            {
                dataGrid1.Columns.GetColumnByFieldName("cst_mix").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cst_mix").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("cst_mix_color_display").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cst_mix_color_display").ShowInColumnChooser = false;

                
                dataGrid1.Columns.GetColumnByFieldName("cst_mix_color").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cst_mix_color").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("cst_min_safe_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cst_min_safe_qty").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("cst_max_safe_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cst_max_safe_qty").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("cst_angle_norm").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cst_angle_norm").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("cst_angle_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cst_angle_qty").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("cst_angle_per_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cst_angle_per_qty").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("cst_produce_yn_nm").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cst_produce_yn_nm").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("cst_cutting_yn_nm").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cst_cutting_yn_nm").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("cst_oneshot_yn_nm").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cst_oneshot_yn_nm").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("cst_pack_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cst_pack_qty").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("cst_pack_box_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cst_pack_box_qty").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("cst_cycle_time").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cst_cycle_time").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("cst_cycle_rate").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cst_cycle_rate").ShowInColumnChooser = false;


            }
            else
            {
                dataGrid1.SetColumnTypeNumber("cst_min_safe_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
                dataGrid1.SetColumnTypeNumber("cst_max_safe_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
                dataGrid1.SetColumnTypeNumber("cst_angle_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
                dataGrid1.SetColumnTypeNumber("cst_angle_per_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
                dataGrid1.SetColumnTypeNumber("cst_pack_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
                dataGrid1.SetColumnTypeNumber("cst_pack_box_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
                dataGrid1.SetColumnTypeNumber("cst_cycle_time", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
                dataGrid1.SetColumnTypeNumber("cst_cycle_rate", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            }

            // The pos_main_yn column is hidden and removed from the chooser when the POS license
            // flag is false.
            if (!GVar.License.IsPosLicensed)
            {
                dataGrid1.Columns.GetColumnByFieldName("pos_main_yn").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("pos_main_yn").ShowInColumnChooser = false;
            }

            // 네이버스토어팜 팜사용자와 그외 사용자에 따른 그리드 컬럼 표시
            if (!GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                // All three sync and category columns are hidden together. The on case leaves them
                // as loaded.
                dataGrid1.Columns["shopsyncyn_name"].Visible = false;
                dataGrid1.Columns["shopsyncyn_name"].ShowInColumnChooser = false;

                dataGrid1.Columns["mainCategory"].Visible = false;
                dataGrid1.Columns["mainCategory"].ShowInColumnChooser = false;

                dataGrid1.Columns["subCategory"].Visible = false;
                dataGrid1.Columns["subCategory"].ShowInColumnChooser = false;
            }

            // With the add-on off, seven zalletra columns are hidden. With it on, five are
            // formatted: volume uses OptWgtDecNum, the two charges and qty_price use price
            // decimals, and qty_base uses quantity decimals. del_type and freeze_type are left
            // unformatted.
            if(!GVar.ConfigDB.AddonZalletra563Yn)
            {
                dataGrid1.Columns["zalletra_del_type"].Visible = false;
                dataGrid1.Columns["zalletra_del_type"].ShowInColumnChooser = false;

                dataGrid1.Columns["zalletra_prod_volume"].Visible = false;
                dataGrid1.Columns["zalletra_prod_volume"].ShowInColumnChooser = false;

                dataGrid1.Columns["zalletra_freeze_type"].Visible = false;
                dataGrid1.Columns["zalletra_freeze_type"].ShowInColumnChooser = false;

                dataGrid1.Columns["zalletra_freeze_price"].Visible = false;
                dataGrid1.Columns["zalletra_freeze_price"].ShowInColumnChooser = false;

                dataGrid1.Columns["zalletra_pack_price"].Visible = false;
                dataGrid1.Columns["zalletra_pack_price"].ShowInColumnChooser = false;

                dataGrid1.Columns["zalletra_qty_base"].Visible = false;
                dataGrid1.Columns["zalletra_qty_base"].ShowInColumnChooser = false;

                dataGrid1.Columns["zalletra_qty_price"].Visible = false;
                dataGrid1.Columns["zalletra_qty_price"].ShowInColumnChooser = false;
            }
            else
            {
                dataGrid1.SetColumnTypeNumber("zalletra_prod_volume", GVar.ConfigDB.OptWgtDecNum, false, false, true, false);
                dataGrid1.SetColumnTypeNumber("zalletra_freeze_price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
                dataGrid1.SetColumnTypeNumber("zalletra_pack_price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
                dataGrid1.SetColumnTypeNumber("zalletra_qty_base", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
                dataGrid1.SetColumnTypeNumber("zalletra_qty_price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            }

            // Without permission to see the customer buy information, both the dplCustBuy panel
            // and the two related columns are hidden. With permission, nothing here changes them.
            if (GVar.Auth.IsVisibleCustBuyInfo == false)
            {
                dplCustBuy.Visibility = Visibility.Collapsed;
                dataGrid1.SetColumnHidden("cust_buy_name", true);
                dataGrid1.SetColumnHidden("cust_buy_code_d", true);
            }

            // With the add-on off, the fish flag and three loss-rate columns are hidden. With it
            // on, the loss rates become one-decimal percent columns.
            if(!GVar.ConfigDB.AddonWeblink)
            {
                dataGrid1.Columns["fish_use_yn"].Visible = false;
                dataGrid1.Columns["fish_use_yn"].ShowInColumnChooser = false;

                dataGrid1.Columns["lossrate1"].Visible = false;
                dataGrid1.Columns["lossrate1"].ShowInColumnChooser = false;

                dataGrid1.Columns["lossrate2"].Visible = false;
                dataGrid1.Columns["lossrate2"].ShowInColumnChooser = false;

                dataGrid1.Columns["lossrate3"].Visible = false;
                dataGrid1.Columns["lossrate3"].ShowInColumnChooser = false;
            }
            else
            {
                dataGrid1.SetColumnTypePercent("lossrate1", 1, true);
                dataGrid1.SetColumnTypePercent("lossrate2", 1, true);
                dataGrid1.SetColumnTypePercent("lossrate3", 1, true);
            }

            // This is an exact, case-sensitive match against three database user names. Only those
            // users get the stock-edit quantity, which is formatted and shown, and its date column
            // made visible and offered in the chooser. For everyone else these columns stay as
            // loaded.
            if(GVar.Db.DbUser == "demo_user1" || GVar.Db.DbUser == "demo_user2" || GVar.Db.DbUser == "demo_user3")
            {
                dataGrid1.SetColumnTypeNumber("stockedit_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
                dataGrid1.Columns["stockedit_qty"].Visible = true;
                dataGrid1.Columns["stockedit_qty"].ShowInColumnChooser = true;

                dataGrid1.Columns["stockedit_date"].Visible = true;
                dataGrid1.Columns["stockedit_date"].ShowInColumnChooser = true;

            }

            // With this add-on, five headers are overwritten with fixed Korean literals instead of
            // resource strings. This includes saleprice, which was formatted above.
            if (GVar.ConfigDB.AddonJHService)
            {
                dataGrid1.Columns["name"].Header = "판매상품명";
                dataGrid1.Columns["prod_cate_name2"].Header = "상품과목";
                dataGrid1.Columns["prod_cate_name3"].Header = "원장";
                dataGrid1.Columns["pce_bcode1"].Header = "판매상품코드";
                dataGrid1.Columns["saleprice"].Header = "판매단가";
            }


            // Expiration columns are only added to the column chooser. Their visibility is not
            // changed, so users can show them by choice.
            if (GVar.ConfigDB.AddonExpriation)
            {
                dataGrid1.Columns.GetColumnByFieldName("expriation_yn").ShowInColumnChooser = true;
                dataGrid1.Columns.GetColumnByFieldName("expriation_type").ShowInColumnChooser = true;
                dataGrid1.Columns.GetColumnByFieldName("expriation_day").ShowInColumnChooser = true;
            }

            // Both conditions must hold. Because the config default is "0", a missing integration
            // setting also counts as a match, and sale_cd and sku_cd are then shown.
            if (GVar.ConfigDB.AddonPlayAuto && GVar.ConfigDB.GetValue("플레이오토연동솔루션", "0") == "0")
            {
                dataGrid1.Columns["sale_cd"].Visible = true;
                dataGrid1.Columns["sale_cd"].ShowInColumnChooser = true;

                dataGrid1.Columns["sku_cd"].Visible = true;
                dataGrid1.Columns["sku_cd"].ShowInColumnChooser = true;
            }


            // The package_name column is hidden and removed from the chooser when AddonMelsavia is
            // off.
            if (!GVar.ConfigDB.AddonMelsavia)
            {
                dataGrid1.Columns.GetColumnByFieldName("package_name").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("package_name").ShowInColumnChooser = false;
            }

            // Runs last with the bowl flag, after every visibility and header change above, so
            // GMod.bcodeSetting sees the grid in its final state from this method.
            GMod.bcodeSetting(this.dataGrid1, GVar.IsBowlUse);
        }
    }
}
