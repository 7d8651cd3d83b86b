/*
 * Prepares the order line-item grid each time InitSpread is called. It first applies a grid style
 * chosen by buy or sell mode and fills the lookup combo columns. It then sets decimal places from
 * the ConfigDB decimal options and shows or hides columns according to add-on flags, the biz mode,
 * admin status and the database account. Most hide steps set Visible and ShowInColumnChooser to
 * false together, so the user cannot bring a column back from the chooser. Steps run in a fixed
 * sequence that ends with InitSpread_Belnenor, GMod.bcodeSetting and one last quantity block, so a
 * later step can override an earlier one for the same column.
 */
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using J3Main.Properties;
using MjWpfControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace J3Main
{
    public partial class SaleOrderSaveUC : MdiChildCommon
    {
        /// <summary>
        /// Configures the line-item grid for the current buy or sell mode, the enabled add-ons, the
        /// user's rights and the database account. The result is also shaped by whatever hide or
        /// number-format calls the grid already has, so the order of steps matters. Later blocks
        /// can undo earlier ones. For example, Allalor unhides keepqty and style_no after the
        /// earlier steps.
        /// </summary>
        public void InitSpread(MjDataGrid _grid)
        {
            // Only sell mode passes CustomSummaryType.SUM to SetMjStyle, and buy mode uses the
            // shorter overload. Both calls pass m_cfgGrid and the DETAIL style.
            if (m_bizMode == BizMode.BUY)
            {
                _grid.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.DETAIL);
            }
            else
            {
                _grid.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.DETAIL, MjDataGrid.CustomSummaryType.SUM);
            }
            // The creator and updater combos each get the result of their own call for the same
            // employee list on GVar.Db.
            cmbColDataCreator.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            // Tax type and input type lookups come from GMod.GetCodeDictionary, keyed by a numeric
            // code group.
            cmbColTaxType.ItemsSource = GMod.GetCodeDictionary(4);
            cmbColInputType.ItemsSource = GMod.GetCodeDictionary(7);
            // The freight_term lookup is filled only under AddonOrdProdDelivery. Without that flag
            // the freight_term column is hidden further down, so the empty combo is never seen.
            if (GVar.ConfigDB.AddonOrdProdDelivery)
            {
                cmbColfreight_term.ItemsSource = GMod.GetCodeDictionary(16);
            }
            // Under TalraVio, dealdate is hidden only in buy mode. The creator and updater stamp
            // columns are hidden from everyone except admins.
            if (GVar.ConfigDB.AddonToolSmart)
            {
                // This check is nested under AddonToolSmart, so in sell mode dealdate keeps
                // whatever visibility the grid already has.
                if (m_bizMode == BizMode.BUY)
                {
                    _grid.SetColumnHidden("dealdate", true);
                }
                if (!GVar.LoginUser.IsAdmin)
                {
                    _grid.SetColumnHidden("data_created", true);
                    _grid.SetColumnHidden("data_updated", true);
                }
            }
            else if (_grid.Columns["dealdate"].Visible)
            {
                // Without AddonToolSmart, dealdate is hidden in both modes. The Visible check on
                // the line above skips the call when the column is already hidden.
                dataGrid1.SetColumnHidden("dealdate", true);
            }
            if (!GVar.ConfigDB.AddonBoxPrice)
            {
                // Without AddonBoxPrice, box_price is hidden. With it, the column gets price
                // decimals and is offered in the column chooser, but its Visible state is left as
                // it is.
                _grid.SetColumnHidden("box_price", true);
            }
            else
            {
                _grid.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum);
                _grid.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;
            }
            if (!GVar.IsBoxUse && _grid.Columns["packqty"].Visible)
            {
                // packqty is hidden only when box units are off and the column is still visible.
                // The box and pce quantity columns below are hidden whenever box units are off.
                _grid.SetColumnHidden("packqty", true);
            }
            if (!GVar.IsBowlUse && _grid.Columns["bowlpackqty"].Visible)
            {
                _grid.SetColumnHidden("bowlpackqty", true);
            }
            if (!GVar.IsBoxUse)
            {
                _grid.SetColumnHidden("box_qty", true);
                _grid.SetColumnHidden("pce_qty", true);
            }
            if (!GVar.IsBowlUse)
            {
                // bowl_qty follows GVar.IsBowlUse, just as bowlpackqty did above.
                _grid.SetColumnHidden("bowl_qty", true);
            }
            // Box, bowl and piece counts always show zero decimals, whatever the config says. They
            // are formatted even when the steps above hid them.
            _grid.SetColumnTypeNumber("box_qty", 0);
            _grid.SetColumnTypeNumber("bowl_qty", 0);
            _grid.SetColumnTypeNumber("pce_qty", 0);
            // Each column takes the decimal count of its kind: quantities use OptQtyDecNum, unit
            // prices use OptPriceDecNum and money amounts use OptAmtDecNum. For example, with
            // OptAmtDecNum at 0, sup_amt, vat, dc and tot_amt show whole numbers. Some of these
            // are changed later in the Allalor buy branch.
            _grid.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            _grid.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            _grid.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("remainder_qty", GVar.ConfigDB.OptQtyDecNum);
            _grid.SetColumnTypeNumber("delivery_qty", GVar.ConfigDB.OptQtyDecNum);
            _grid.SetColumnTypeNumber("cancel_qty", GVar.ConfigDB.OptQtyDecNum);
            // These price and optimum-quantity formats are applied through dataGrid1 rather than
            // the _grid parameter.
            dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("min_optimum_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("max_optimum_qty", GVar.ConfigDB.OptQtyDecNum);
            _grid.SetColumnTypeNumber("jqty", GVar.ConfigDB.OptQtyDecNum);
            // Runs for i from 1 to 10 inclusive. Each pass reads a config key made of a fixed
            // prefix plus the index, so i = 3 reads the key ending in "_3". A missing key returns
            // string.Empty and keeps the grid's existing header.
            for (int i = 1; i <= 10; i++)
            {
                string value = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i, string.Empty);
                if (value != string.Empty)
                {
                    // A non-empty config value becomes the header of the matching user_define
                    // column. In Allalor sell mode all ten of these columns are hidden later, so a
                    // custom header set here is not seen there.
                    dataGrid1.Columns["user_define" + i].Header = value;
                }
            }
            // Without Allalor, every Allalor-only column is hidden and also removed from the column
            // chooser, so users cannot bring it back. prod_wt keeps a plain weight header.
            if (!GVar.ConfigDB.AddonAllalor)
            {
                // Only the header of prod_wt changes here, to the resource string Str00111. Its
                // visibility is left untouched.
                _grid.Columns.GetColumnByFieldName("prod_wt").Header = Properties.Resources.Str00111;
                // Each Allalor-only column gets Visible false and ShowInColumnChooser false as a
                // pair.
                _grid.Columns.GetColumnByFieldName("goods_cbm").Visible = false;
                _grid.Columns.GetColumnByFieldName("goods_cbm").ShowInColumnChooser = false;
                _grid.Columns.GetColumnByFieldName("delay_remarks_New").Visible = false;
                _grid.Columns.GetColumnByFieldName("delay_remarks_New").ShowInColumnChooser = false;
                _grid.Columns.GetColumnByFieldName("etc_price").Visible = false;
                _grid.Columns.GetColumnByFieldName("etc_price").ShowInColumnChooser = false;
                _grid.Columns.GetColumnByFieldName("etc_tot").Visible = false;
                _grid.Columns.GetColumnByFieldName("etc_tot").ShowInColumnChooser = false;
                _grid.Columns.GetColumnByFieldName("etc_bigo").Visible = false;
                _grid.Columns.GetColumnByFieldName("etc_bigo").ShowInColumnChooser = false;
                _grid.Columns.GetColumnByFieldName("return_orgin").Visible = false;
                _grid.Columns.GetColumnByFieldName("return_orgin").ShowInColumnChooser = false;
                _grid.Columns.GetColumnByFieldName("returncode_allalor_name").Visible = false;
                _grid.Columns.GetColumnByFieldName("returncode_allalor_name").ShowInColumnChooser = false;
                _grid.Columns.GetColumnByFieldName("returndetail_bigo").Visible = false;
                _grid.Columns.GetColumnByFieldName("returndetail_bigo").ShowInColumnChooser = false;
                // The two marketplace order-number columns are hidden here without Allalor, and
                // again in Allalor buy mode below.
                _grid.Columns.GetColumnByFieldName("godo5_orderno_mast").Visible = false;
                _grid.Columns.GetColumnByFieldName("godo5_orderno_mast").ShowInColumnChooser = false;
                _grid.Columns.GetColumnByFieldName("cafe24_orderno_mast").Visible = false;
                _grid.Columns.GetColumnByFieldName("cafe24_orderno_mast").ShowInColumnChooser = false;
            }
            else
            {
                // Weight and CBM use fixed decimal counts, 3 and 5, not config values. Each one
                // also gets a sum footer with the same precision, and ShowTotalSummary at the end
                // of this branch makes those footers visible.
                _grid.SetColumnTypeNumber("prod_wt", 3);
                _grid.AddTotalSummary("prod_wt", 3, DevExpress.Data.SummaryItemType.Sum);
                _grid.SetColumnTypeNumber("goods_cbm", 5);
                _grid.AddTotalSummary("goods_cbm", 5, DevExpress.Data.SummaryItemType.Sum);
                // delay_remarks_New is formatted as a number with no decimals.
                _grid.SetColumnTypeNumber("delay_remarks_New", 0);
                // Allalor buy mode hides the sale-side and marketplace order columns, including the
                // dc discount.
                if (m_bizMode == BizMode.BUY)
                {
                    _grid.Columns.GetColumnByFieldName("buyprice").Visible = false;
                    _grid.Columns.GetColumnByFieldName("buyprice").ShowInColumnChooser = false;
                    _grid.Columns.GetColumnByFieldName("saleprice").Visible = false;
                    _grid.Columns.GetColumnByFieldName("saleprice").ShowInColumnChooser = false;
                    _grid.Columns.GetColumnByFieldName("maker_name").Visible = false;
                    _grid.Columns.GetColumnByFieldName("maker_name").ShowInColumnChooser = false;
                    _grid.Columns.GetColumnByFieldName("dc").Visible = false;
                    _grid.Columns.GetColumnByFieldName("dc").ShowInColumnChooser = false;
                    _grid.Columns.GetColumnByFieldName("godo5_orderno_mast").Visible = false;
                    _grid.Columns.GetColumnByFieldName("godo5_orderno_mast").ShowInColumnChooser = false;
                    _grid.Columns.GetColumnByFieldName("cafe24_orderno_mast").Visible = false;
                    _grid.Columns.GetColumnByFieldName("cafe24_orderno_mast").ShowInColumnChooser = false;
                    // An m_iAllalorType of 0 keeps the domestic price headers. Any other value
                    // takes the dollar branch.
                    if (m_iAllalorType == 0)
                    {
                        // Only headers change here, so the config decimal counts set earlier still
                        // apply to these columns.
                        _grid.Columns.GetColumnByFieldName("price").Header = "매입가격(vat별도)";
                        _grid.Columns.GetColumnByFieldName("sup_amt").Header = "공급가액";
                        _grid.Columns.GetColumnByFieldName("vat").Header = "부가세액";
                        _grid.Columns.GetColumnByFieldName("tot_amt").Header = "매앱가총액(vat포함)";
                    }
                    else
                    {
                        // In the dollar branch, tot_amt becomes editable and takes the cell style
                        // of price, so the total looks and behaves like an input column.
                        _grid.Columns.GetColumnByFieldName("price").Header = "해외매입가격$";

                        _grid.Columns.GetColumnByFieldName("tot_amt").Header = "해외매입가총액$";
                        _grid.Columns.GetColumnByFieldName("tot_amt").ReadOnly = false;
                        _grid.Columns.GetColumnByFieldName("tot_amt").CellStyle = _grid.Columns.GetColumnByFieldName("price").CellStyle;

                        // sup_amt and vat get headers but are then hidden, along with their
                        // chooser entries.
                        _grid.Columns.GetColumnByFieldName("sup_amt").Header = "공급가액";
                        _grid.Columns.GetColumnByFieldName("vat").Header = "부가세액";

                        _grid.Columns.GetColumnByFieldName("sup_amt").Visible = false;
                        _grid.Columns.GetColumnByFieldName("sup_amt").ShowInColumnChooser = false;
                        _grid.Columns.GetColumnByFieldName("vat").Visible = false;
                        _grid.Columns.GetColumnByFieldName("vat").ShowInColumnChooser = false;

                        // Two decimals replace the config decimals set earlier for these columns.
                        // For example, with OptPriceDecNum at 0, price still shows two decimals in
                        // this branch.
                        _grid.SetColumnTypeNumber("price", 2);
                        _grid.SetColumnTypeNumber("sup_amt", 2);
                        _grid.SetColumnTypeNumber("vat", 2);
                        _grid.SetColumnTypeNumber("tot_amt", 2);
                    }
                    // The extra cost columns are formatted only in Allalor buy mode. Allalor sell
                    // mode hides them.
                    _grid.SetColumnTypeNumber("etc_price", GVar.ConfigDB.OptPriceDecNum);
                    _grid.SetColumnTypeNumber("etc_tot", GVar.ConfigDB.OptAmtDecNum);
                    // The return columns stay visible in Allalor sell mode and are hidden only in
                    // buy mode.
                    _grid.Columns.GetColumnByFieldName("return_orgin").Visible = false;
                    _grid.Columns.GetColumnByFieldName("return_orgin").ShowInColumnChooser = false;
                    _grid.Columns.GetColumnByFieldName("returncode_allalor_name").Visible = false;
                    _grid.Columns.GetColumnByFieldName("returncode_allalor_name").ShowInColumnChooser = false;
                    _grid.Columns.GetColumnByFieldName("returndetail_bigo").Visible = false;
                    _grid.Columns.GetColumnByFieldName("returndetail_bigo").ShowInColumnChooser = false;
                }
                else
                {
                    // Allalor sell mode hides the extra cost columns and saleprice, and relabels
                    // price, box price, total and cost for sales. It also hides all ten
                    // user-defined columns, which overrides any custom headers set above.
                    _grid.Columns.GetColumnByFieldName("etc_price").Visible = false;
                    // In Allalor sell mode, the extra cost entries are also taken out of the
                    // column chooser, not only hidden.
                    _grid.Columns.GetColumnByFieldName("etc_price").ShowInColumnChooser = false;
                    _grid.Columns.GetColumnByFieldName("etc_tot").Visible = false;
                    _grid.Columns.GetColumnByFieldName("etc_tot").ShowInColumnChooser = false;
                    _grid.Columns.GetColumnByFieldName("etc_bigo").Visible = false;
                    _grid.Columns.GetColumnByFieldName("etc_bigo").ShowInColumnChooser = false;
                    // Only the headers of price, box_price, tot_amt and buyprice change here.
                    // Their number formats stay as set earlier.
                    _grid.Columns.GetColumnByFieldName("price").Header = "매출단가";
                    _grid.Columns.GetColumnByFieldName("box_price").Header = "매출박스단가";
                    _grid.Columns.GetColumnByFieldName("tot_amt").Header = "매출합계";
                    _grid.Columns.GetColumnByFieldName("buyprice").Header = "상품원가";
                    _grid.Columns.GetColumnByFieldName("saleprice").Visible = false;
                    _grid.Columns.GetColumnByFieldName("saleprice").ShowInColumnChooser = false;
                    // Runs for j from 1 to 10 inclusive, matching the header loop above, so no
                    // user_define column survives in Allalor sell mode.
                    for (int j = 1; j <= 10; j++)
                    {
                        _grid.Columns["user_define" + j].Visible = false;
                        _grid.Columns["user_define" + j].ShowInColumnChooser = false;
                    }
                }
                // Total summaries are shown only under Allalor, where the weight and CBM sums are
                // added.
                tableView1.ShowTotalSummary = true;
            }
            // buy_profit_rate is shown as a percentage with two decimals in every configuration.
            _grid.SetColumnTypePercent("buy_profit_rate", 2, true);
            // invoiceno_det_moto stays visible only when AddonDeliveryilogen is on and the mode is
            // not BUY. Both other cases hide it together with its chooser entry.
            if (!GVar.ConfigDB.AddonDeliveryilogen)
            {
                _grid.Columns.GetColumnByFieldName("invoiceno_det_moto").Visible = false;
                _grid.Columns.GetColumnByFieldName("invoiceno_det_moto").ShowInColumnChooser = false;
            }
            else if (m_bizMode == BizMode.BUY)
            {
                _grid.Columns.GetColumnByFieldName("invoiceno_det_moto").Visible = false;
                _grid.Columns.GetColumnByFieldName("invoiceno_det_moto").ShowInColumnChooser = false;
            }
            // Allalor shows the keep quantity and style number, and the order export button in sell
            // mode only. Without Allalor, the discount remark column is hidden.
            if (GVar.ConfigDB.AddonAllalor)
            {
                // This runs after the add-on blocks above, so keepqty and style_no end up visible
                // under Allalor whatever was done to them earlier.
                _grid.SetColumnTypeNumber("keepqty", GVar.ConfigDB.OptQtyDecNum);
                _grid.Columns.GetColumnByFieldName("keepqty").Visible = true;
                _grid.Columns.GetColumnByFieldName("keepqty").ShowInColumnChooser = true;
                _grid.Columns.GetColumnByFieldName("style_no").Visible = true;
                _grid.Columns.GetColumnByFieldName("style_no").ShowInColumnChooser = true;
                // The export button is only made visible here and never collapsed. In buy mode, or
                // without Allalor, it keeps whatever visibility it already has.
                if (m_bizMode == BizMode.SALE)
                {
                    btnExportOrder.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // dc_bigo is hidden only without Allalor. Under Allalor it keeps its prior state.
                _grid.Columns.GetColumnByFieldName("dc_bigo").Visible = false;
                _grid.Columns.GetColumnByFieldName("dc_bigo").ShowInColumnChooser = false;
            }
            if (GVar.ConfigDB.AddonChltmdans)
            {
                // keepqty_ch is shown with quantity decimals only under AddonChltmdans. Without
                // that flag this method leaves it as it is.
                _grid.SetColumnTypeNumber("keepqty_ch", GVar.ConfigDB.OptQtyDecNum);
                _grid.Columns.GetColumnByFieldName("keepqty_ch").Visible = true;
                _grid.Columns.GetColumnByFieldName("keepqty_ch").ShowInColumnChooser = true;
            }
            // The lot, progress, BL quantity and second remark columns belong to the Jalvinix
            // add-on. Its progress lookup is filled only when the add-on is on.
            if (!GVar.ConfigDB.AddonCp2201Yn)
            {
                // These four columns depend on AddonCp2201Yn. When the flag is off they are hidden
                // and dropped from the chooser.
                _grid.Columns.GetColumnByFieldName("jalvinix_lot").Visible = false;
                _grid.Columns.GetColumnByFieldName("jalvinix_lot").ShowInColumnChooser = false;
                _grid.Columns.GetColumnByFieldName("progress").Visible = false;
                _grid.Columns.GetColumnByFieldName("progress").ShowInColumnChooser = false;
                _grid.Columns.GetColumnByFieldName("blqty").Visible = false;
                _grid.Columns.GetColumnByFieldName("blqty").ShowInColumnChooser = false;
                _grid.Columns.GetColumnByFieldName("remarks2").Visible = false;
                _grid.Columns.GetColumnByFieldName("remarks2").ShowInColumnChooser = false;
            }
            else
            {
                _grid.SetColumnTypeNumber("blqty", GVar.ConfigDB.OptQtyDecNum);
                // The progress combo is filled from GetProgress only when these columns are in
                // use.
                cmbColProgress.ItemsSource = GetProgress();
            }
            if (!GVar.ConfigDB.AddonWeblink)
            {
                // fish_qty is tied to AddonWeblink. It is hidden without the flag and gets
                // quantity decimals with it.
                _grid.Columns.GetColumnByFieldName("fish_qty").Visible = false;
                _grid.Columns.GetColumnByFieldName("fish_qty").ShowInColumnChooser = false;
            }
            else
            {
                _grid.SetColumnTypeNumber("fish_qty", GVar.ConfigDB.OptQtyDecNum);
            }
            // The per-form setting is compared to the exact string "True", and a missing key falls
            // back to "False". Any other text, including lowercase "true", hides delivery_info.
            if (m_cfgForm.GetValue("수주납품내역조회", "False") == "True")
            {
                dataGrid1.Columns.GetColumnByFieldName("delivery_info").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("delivery_info").ShowInColumnChooser = true;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("delivery_info").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("delivery_info").ShowInColumnChooser = false;
            }
            // wrap_state2 and the two wrap buttons stay only for the three listed database
            // accounts, and only outside buy mode. Equals here is an exact, case-sensitive match.
            if (!GVar.Db.DbUser.Equals("dbuser_a01") && !GVar.Db.DbUser.Equals("dbuser_a02") && !GVar.Db.DbUser.Equals("dbuser_a03"))
            {
                dataGrid1.Columns.GetColumnByFieldName("wrap_state2").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("wrap_state2").ShowInColumnChooser = false;
                btnWrapOK.Visibility = Visibility.Collapsed;
                btnWrapCancel.Visibility = Visibility.Collapsed;
            }
            else if (m_bizMode == BizMode.BUY)
            {
                // In buy mode, even the listed accounts lose the wrap column and buttons.
                dataGrid1.Columns.GetColumnByFieldName("wrap_state2").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("wrap_state2").ShowInColumnChooser = false;
                btnWrapOK.Visibility = Visibility.Collapsed;
                btnWrapCancel.Visibility = Visibility.Collapsed;
            }
            // Consignee and shipper columns are shown only for Zalrenex in sell mode. Every other
            // case hides them, so they never survive from an earlier setup.
            if (GVar.ConfigDB.AddonZalrenex && m_bizMode == BizMode.SALE)
            {
                // Each consignee and shipper column is set both visible and in the chooser, so the
                // user can still hide it again.
                dataGrid1.Columns.GetColumnByFieldName("consignee").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("consignee").ShowInColumnChooser = true;
                dataGrid1.Columns.GetColumnByFieldName("con_zipcode").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("con_zipcode").ShowInColumnChooser = true;
                dataGrid1.Columns.GetColumnByFieldName("con_addr").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("con_addr").ShowInColumnChooser = true;
                dataGrid1.Columns.GetColumnByFieldName("con_phone1").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("con_phone1").ShowInColumnChooser = true;
                dataGrid1.Columns.GetColumnByFieldName("con_phone2").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("con_phone2").ShowInColumnChooser = true;
                dataGrid1.Columns.GetColumnByFieldName("con_remarks").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("con_remarks").ShowInColumnChooser = true;
                dataGrid1.Columns.GetColumnByFieldName("con_caltype").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("con_caltype").ShowInColumnChooser = true;
                dataGrid1.Columns.GetColumnByFieldName("shipper").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("shipper").ShowInColumnChooser = true;
                dataGrid1.Columns.GetColumnByFieldName("ship_addr").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("ship_addr").ShowInColumnChooser = true;
                dataGrid1.Columns.GetColumnByFieldName("ship_phone").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("ship_phone").ShowInColumnChooser = true;
            }
            else
            {
                // The same eleven columns are hidden here and dropped from the chooser, mirroring
                // the branch above.
                dataGrid1.Columns.GetColumnByFieldName("consignee").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("consignee").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("con_zipcode").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("con_zipcode").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("con_addr").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("con_addr").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("con_phone1").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("con_phone1").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("con_phone2").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("con_phone2").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("con_remarks").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("con_remarks").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("con_caltype").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("con_caltype").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("shipper").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("shipper").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("ship_addr").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("ship_addr").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("ship_phone").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("ship_phone").ShowInColumnChooser = false;
            }
            // InitSpread_Belnenor runs after the consignee block and before the delivery,
            // storehouse, weight, account and Lanvotec steps. Those later steps can override any
            // change it makes to the same columns.
            InitSpread_Belnenor();
            if (!GVar.ConfigDB.AddonOrdProdDelivery)
            {
                // The consignee_* delivery columns are separate from the consignee columns above.
                // They are hidden through SetColumnHidden when AddonOrdProdDelivery is off.
                dataGrid1.SetColumnHidden("consignee_name", true);
                dataGrid1.SetColumnHidden("consignee_zipcode", true);
                dataGrid1.SetColumnHidden("consignee_addr_m", true);
                dataGrid1.SetColumnHidden("consignee_addr_d", true);
                dataGrid1.SetColumnHidden("consignee_telno", true);
                dataGrid1.SetColumnHidden("consignee_hpno", true);
                dataGrid1.SetColumnHidden("transport_msg", true);
                dataGrid1.SetColumnHidden("tracking_number", true);
                dataGrid1.SetColumnHidden("freight_term", true);
            }
            if (!m_bUseStoreHousePlace)
            {
                // sname is hidden only when m_bUseStoreHousePlace is false. Otherwise it keeps its
                // prior state.
                dataGrid1.SetColumnHidden("sname", true);
            }
            // Total weight is shown for the listed accounts or the Lanvotec add-on. The sum
            // panel's sixth row, at index 5, is made to stretch to hold it, so Grid_Sum must have
            // at least six rows.
            if (GVar.Db.DbUser == "dbuser_b01" || GVar.Db.DbUser == "dbuser_b02" || GVar.Db.DbUser == "dbuser_b03" || GVar.ConfigDB.AddonGoldentr)
            {
                // Total weight uses OptWgtDecNum, the weight decimal option, rather than the
                // quantity decimals.
                _grid.SetColumnTypeNumber("sum_wt", GVar.ConfigDB.OptWgtDecNum);
                _grid.Columns.GetColumnByFieldName("sum_wt").Visible = true;
                _grid.Columns.GetColumnByFieldName("sum_wt").ShowInColumnChooser = true;
                // A star height of 1.0 gives that row a proportional share of the leftover height
                // in Grid_Sum, in place of whatever height it had before.
                Grid_Sum.RowDefinitions[5].Height = new GridLength(1.0, GridUnitType.Star);
            }
            if (m_bizMode == BizMode.BUY)
            {
                // In buy mode, email_send_date only becomes selectable in the chooser. Its Visible
                // state is not changed.
                _grid.Columns.GetColumnByFieldName("email_send_date").ShowInColumnChooser = true;
            }
            if (GVar.ConfigDB.AddonAutoBuyOrder && m_bizMode == BizMode.BUY)
            {
                // sale_ord_cname becomes selectable only when automatic buy orders are on and the
                // mode is buy.
                _grid.Columns.GetColumnByFieldName("sale_ord_cname").ShowInColumnChooser = true;
            }
            // By De Morgan, bom_order_yn and the export-to-buy button are shown only when the
            // account matches and the mode is not buy. Every other combination hides both.
            if (!GVar.Db.DbUser.Equals("dbuser_c01") || m_bizMode == BizMode.BUY)
            {
                dataGrid1.Columns.GetColumnByFieldName("bom_order_yn").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("bom_order_yn").ShowInColumnChooser = false;
                btnExportToBuyAutoOrder.Visibility = Visibility.Collapsed;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("bom_order_yn").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("bom_order_yn").ShowInColumnChooser = true;
                btnExportToBuyAutoOrder.Visibility = Visibility.Visible;
            }
            // Under Lanvotec, price type cells reading exactly "행사단가" turn red. The style builds
            // on the shared disabled cell style, so that resource has to exist in the application.
            if (GVar.ConfigDB.AddonGoldentr)
            {
                // FindResource throws if the key cannot be found, so this line stops the rest of
                // InitSpread when the style resource is missing.
                Style baseOn = (Style)Application.Current.FindResource("MjDataGrid_DisabledCellStyle");
                Style style = new Style(typeof(LightweightCellEditor), baseOn);
                // The trigger binds one-way to the cell's Value and compares it with the literal
                // below. Only an exact match turns the text red.
                DataTrigger dataTrigger = new DataTrigger();
                dataTrigger.Binding = new Binding("Value")
                {
                    Mode = BindingMode.OneWay
                };
                dataTrigger.Value = "행사단가";
                dataTrigger.Setters.Add(new Setter(TextBlock.ForegroundProperty, Brushes.Red));
                style.Triggers.Add(dataTrigger);
                col_pricetype.CellStyle = style;
                // Only BUY and SALE are handled. Any other mode leaves the inspection columns as
                // they were.
                switch (m_bizMode)
                {
                    case BizMode.BUY:
                        dataGrid1.Columns.GetColumnByFieldName("insp_qty").Visible = false;
                        dataGrid1.Columns.GetColumnByFieldName("insp_qty").ShowInColumnChooser = false;
                        dataGrid1.Columns.GetColumnByFieldName("insp_det_yn").Visible = false;
                        dataGrid1.Columns.GetColumnByFieldName("insp_det_yn").ShowInColumnChooser = false;
                        dataGrid1.Columns.GetColumnByFieldName("insp_date").Visible = false;
                        dataGrid1.Columns.GetColumnByFieldName("insp_date").ShowInColumnChooser = false;
                        break;
                    case BizMode.SALE:
                        {
                            dataGrid1.Columns.GetColumnByFieldName("insp_qty").Visible = true;
                            dataGrid1.Columns.GetColumnByFieldName("insp_qty").ShowInColumnChooser = true;
                            dataGrid1.Columns.GetColumnByFieldName("insp_det_yn").Visible = true;
                            dataGrid1.Columns.GetColumnByFieldName("insp_det_yn").ShowInColumnChooser = true;
                            dataGrid1.Columns.GetColumnByFieldName("insp_date").Visible = true;
                            dataGrid1.Columns.GetColumnByFieldName("insp_date").ShowInColumnChooser = true;
                            // The inspection flag combo pairs key 0 and key 1 with the two status
                            // labels.
                            List<KeyValuePair<sbyte, string>> list = new List<KeyValuePair<sbyte, string>>();
                            list.Add(new KeyValuePair<sbyte, string>(0, "미검수"));
                            list.Add(new KeyValuePair<sbyte, string>(1, "검수완료"));
                            cmbInsp_Det_Yn.ItemsSource = list;
                            // The second style is built from the same disabled base style. Its
                            // trigger sets the text to red and bold when the value equals "0", the
                            // key the list pairs with the first label.
                            Style baseOn2 = new Style(typeof(LightweightCellEditor), baseOn);
                            DataTrigger dataTrigger2 = new DataTrigger();
                            dataTrigger2.Binding = new Binding("Value")
                            {
                                Mode = BindingMode.OneWay
                            };
                            dataTrigger2.Value = "0";
                            dataTrigger2.Setters.Add(new Setter(TextBlock.ForegroundProperty, Brushes.Red));
                            dataTrigger2.Setters.Add(new Setter(TextBlock.FontWeightProperty, FontWeights.Bold));
                            baseOn2.Triggers.Add(dataTrigger2);
                            col_insp_det_yn.CellStyle = baseOn2;
                            break;
                        }
                }
            }
            // For the listed accounts, the three jqty breakdown columns get quantity decimals.
            // Their visibility is not changed here.
            if (GVar.Db.DbUser == "dbuser_d01" || GVar.Db.DbUser == "dbuser_b02" || GVar.Db.DbUser == "dbuser_d02")
            {
                _grid.SetColumnTypeNumber("jqty_qty", GVar.ConfigDB.OptQtyDecNum);
                _grid.SetColumnTypeNumber("jqty_pce_qty", GVar.ConfigDB.OptQtyDecNum);
                _grid.SetColumnTypeNumber("jqty_box_qty", GVar.ConfigDB.OptQtyDecNum);
            }
            // bcodeSetting runs after almost all the visibility steps, so any column change it
            // makes overrides them. Only the Lanvotec quantity block below runs after it.
            GMod.bcodeSetting(_grid, false);
            // Lanvotec shows the outstanding and available quantity columns with quantity
            // decimals.
            if (GVar.ConfigDB.AddonGoldentr)
            {
                // These outstanding and available quantity columns are formatted and shown through
                // dataGrid1, the last change this method makes to the grid.
                dataGrid1.SetColumnTypeNumber("non_qty_s", GVar.ConfigDB.OptQtyDecNum);
                dataGrid1.Columns.GetColumnByFieldName("non_qty_s").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("non_qty_s").ShowInColumnChooser = true;
                dataGrid1.SetColumnTypeNumber("non_qty_b", GVar.ConfigDB.OptQtyDecNum);
                dataGrid1.Columns.GetColumnByFieldName("non_qty_b").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("non_qty_b").ShowInColumnChooser = true;
                dataGrid1.SetColumnTypeNumber("availqty1", GVar.ConfigDB.OptQtyDecNum);
                dataGrid1.Columns.GetColumnByFieldName("availqty1").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("availqty1").ShowInColumnChooser = true;
                dataGrid1.SetColumnTypeNumber("availqty2", GVar.ConfigDB.OptQtyDecNum);
                dataGrid1.Columns.GetColumnByFieldName("availqty2").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("availqty2").ShowInColumnChooser = true;
            }
        }
    }
}
