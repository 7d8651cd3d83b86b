/*
 * Configures the order daily report grid once, from configuration flags, the business mode (SALE
 * or BUY), user rights, the login user, the database user name and a sale order form setting.
 * InitSpread applies the base grid style first. It then sets number formats and custom totals, and
 * then works through one conditional block per feature flag, each switching columns on or off,
 * renaming headers or changing merging. The blocks run in sequence and several touch the same
 * columns, such as dealdate, sup_amt, vat and printname_allalor, so a later block can undo an
 * earlier one and their order decides what the user sees.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using FluentFTP;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using J3Main;
using J3Main.Modules;
using DevExpress.Data;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// OrderDailyReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class OrderDailyReportUC : MdiChildCommon
    {
        #region 그리드 초기화
        /// <summary>
        /// Every column name used below must exist in the grid definition, because the Columns
        /// indexer and GetColumnByFieldName are dereferenced directly with no null check. Only the
        /// business mode in m_BizMode and the global settings decide the layout, so m_BizMode must
        /// already be set when this runs.
        /// </summary>
        private void InitSpread()
        {
            // The base style is applied before any per-column change, so every later Visible,
            // Header, CellStyle or format setting is made on top of it.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, MjWpfControls.MjDataGrid.CustomSummaryType.None, true);

            // With the web link add-on, rows can be multi-selected. Cell merging is also turned
            // off for the order header columns, so each detail row shows its own order number,
            // dates, customer and codes. Without this, rows of the same order would merge into one
            // cell and could not be selected row by row.
            if (GVar.ConfigDB.AddonWeblink)
            {
                // The product change button appears only in SALE mode, but the selection and merge
                // changes apply in both modes.
                dataGrid1.SelectionMode = MultiSelectMode.Row;
                if (m_BizMode == BizMode.SALE)
                    btnProdChange.Visibility = Visibility.Visible;
                this.dataGrid1.Columns["midx"].AllowCellMerge = false;
                this.dataGrid1.Columns["orddate"].AllowCellMerge = false;
                this.dataGrid1.Columns["deliverydate"].AllowCellMerge = false;
                this.dataGrid1.Columns["comp_name"].AllowCellMerge = false;
                this.dataGrid1.Columns["comp_alias"].AllowCellMerge = false;
                this.dataGrid1.Columns["const_name"].AllowCellMerge = false;
                this.dataGrid1.Columns["ccode1"].AllowCellMerge = false;
                this.dataGrid1.Columns["ccode2"].AllowCellMerge = false;
                // CellStyle is replaced with the shared default resource. The "as Style" cast
                // yields null if the resource is missing or is not a Style.
                this.dataGrid1.Columns["midx"].CellStyle = Application.Current.Resources["MjDataGrid_Default"] as Style;
                this.dataGrid1.Columns["orddate"].CellStyle = Application.Current.Resources["MjDataGrid_Default"] as Style;
                this.dataGrid1.Columns["deliverydate"].CellStyle = Application.Current.Resources["MjDataGrid_Default"] as Style;
                this.dataGrid1.Columns["comp_name"].CellStyle = Application.Current.Resources["MjDataGrid_Default"] as Style;
                this.dataGrid1.Columns["comp_alias"].CellStyle = Application.Current.Resources["MjDataGrid_Default"] as Style;
                this.dataGrid1.Columns["const_name"].CellStyle = Application.Current.Resources["MjDataGrid_Default"] as Style;
                this.dataGrid1.Columns["ccode1"].CellStyle = Application.Current.Resources["MjDataGrid_Default"] as Style;
                this.dataGrid1.Columns["ccode2"].CellStyle = Application.Current.Resources["MjDataGrid_Default"] as Style;
            }

            // Supplies the selectable items for the input type combo column, taken from the code
            // dictionary for group 7.
            cmbColInputType.ItemsSource = GMod.GetCodeDictionary(7);
            
            // Decimal places come from three settings: quantities use OptQtyDecNum, unit prices
            // use OptPriceDecNum and money amounts use OptAmtDecNum. For example, with
            // OptQtyDecNum = 2 a qty of 3 displays as 3.00.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("delivery_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("cancel_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("non_qty", GVar.ConfigDB.OptQtyDecNum);            
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);         
            dataGrid1.SetColumnTypeNumber("remain_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("buy_price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("sale_price", GVar.ConfigDB.OptPriceDecNum);
            // Box and piece counts are formatted as whole numbers, whatever the quantity decimal
            // setting is.
            dataGrid1.SetColumnTypeNumber("box_qty", 0);
            dataGrid1.SetColumnTypeNumber("pce_qty", 0);
            dataGrid1.SetColumnTypeNumber("jqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("packqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("bowlpackqty", GVar.ConfigDB.OptQtyDecNum);

            // Totals use SummaryItemType.Custom, so the DevExpress grid computes each total
            // through its custom summary event rather than a built-in Sum. price, buy_price,
            // sale_price, packqty and bowlpackqty get a format here but no total.
            dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("delivery_qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("cancel_qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("non_qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Custom);            
            dataGrid1.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum, SummaryItemType.Custom);         
            dataGrid1.AddTotalSummary("remain_amt", GVar.ConfigDB.OptAmtDecNum, SummaryItemType.Custom);
            // The box and piece totals use OptQtyDecNum decimals, while their cells were formatted
            // with 0 above.
            dataGrid1.AddTotalSummary("box_qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("pce_qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("vat", GVar.ConfigDB.OptAmtDecNum, SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("sup_amt", GVar.ConfigDB.OptAmtDecNum, SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("jqty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Custom);
            
            // Visibility, printing and column chooser listing all follow the project management
            // flag together, so the construction name column is either fully available or fully
            // absent, including from printouts.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                dataGrid1.Columns["const_name"].Visible = true;
                dataGrid1.Columns["const_name"].AllowPrinting = true;
                dataGrid1.Columns["const_name"].ShowInColumnChooser = true;
            }
            else
            {
                dataGrid1.Columns["const_name"].Visible = false;
                dataGrid1.Columns["const_name"].AllowPrinting = false;
                dataGrid1.Columns["const_name"].ShowInColumnChooser = false;
            }

            // Box and piece columns follow the box usage setting in both directions, so this block
            // alone decides their initial visibility.
            if (GVar.IsBoxUse)
            {
                dataGrid1.SetColumnHidden("box_qty", false);
                dataGrid1.SetColumnHidden("pce_qty", false);
            }
            else
            {
                dataGrid1.SetColumnHidden("box_qty", true);
                dataGrid1.SetColumnHidden("pce_qty", true);
            }

            // Users without the right to see buy prices always lose buy_price. In BUY mode, where
            // the price and amount columns hold buy figures, price, sup_amt, vat, tot_amt and
            // remain_amt are hidden as well.
            if (GVar.Auth.IsShowBuyPrice == false)
            {
                if (m_BizMode == BizMode.BUY) // 매입일보
                {                                        
                    dataGrid1.SetColumnHidden("buy_price", true);
                    dataGrid1.SetColumnHidden("sup_amt", true);
                    dataGrid1.SetColumnHidden("vat", true);                    
                    dataGrid1.SetColumnHidden("price", true);
                    dataGrid1.SetColumnHidden("sup_amt", true);
                    dataGrid1.SetColumnHidden("tot_amt", true);
                    dataGrid1.SetColumnHidden("remain_amt", true);
                }
                else
                    dataGrid1.SetColumnHidden("buy_price", true);
            }

            // The delivery charge person column is shown only when the web link add-on is on.
            dataGrid1.SetColumnHidden("charge_name_delivery", GVar.ConfigDB.AddonWeblink == false);

            // Both audit combo columns resolve employee ids to display items. Each gets the result
            // of its own call to EmployeesTable.GetGridComboBoxItems.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db); 

            // ToolSmart in SALE mode shows the deal date and tool return columns and sets sup_amt
            // and vat visible. This cannot restore the buy-price hiding above, because that hiding
            // applies only in BUY mode.
            if(GVar.ConfigDB.AddonToolSmart)
            {
                if (m_BizMode == BizMode.SALE)
                {
                    dataGrid1.SetColumnHidden("dealdate", false);
                    dataGrid1.SetColumnHidden("tools_returned", false);
                    dataGrid1.SetColumnHidden("tools_return_user", false);

                    dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
                    dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);                    
                    dataGrid1.SetColumnHidden("sup_amt", false);
                    dataGrid1.SetColumnHidden("vat", false);
                }

                // Under ToolSmart, the audit creation and update columns are hidden from every
                // non-admin user, in both modes.
                if(GVar.LoginUser.IsAdmin == false)
                {
                    dataGrid1.SetColumnHidden("data_created", true);
                    dataGrid1.SetColumnHidden("data_updated", true);
                }
            }
            else
            {
                // With the ToolSmart add-on off, these three columns are hidden only when they are
                // currently visible. The AddonAllalor block below can show dealdate again after
                // this.
                if(dataGrid1.Columns["dealdate"].Visible == true)
                {
                    dataGrid1.SetColumnHidden("dealdate", true);
                }
                if (dataGrid1.Columns["tools_returned"].Visible == true)
                {
                    dataGrid1.SetColumnHidden("tools_returned", true);
                }
                if (dataGrid1.Columns["tools_return_user"].Visible == true)
                {
                    dataGrid1.SetColumnHidden("tools_return_user", true);
                }
            }          

            // Allalor renames the deal date column with a literal caption, shows it, and shows
            // keepqty with the quantity format. BUY mode then hides dealdate again, so under
            // Allalor the column stays visible only outside BUY.
            if (GVar.ConfigDB.AddonAllalor)
            {
                this.col_dealdate.Header = "완납일자";
                dataGrid1.SetColumnHidden("dealdate",false) ;

                dataGrid1.SetColumnTypeNumber("keepqty", GVar.ConfigDB.OptQtyDecNum);
                dataGrid1.Columns.GetColumnByFieldName("keepqty").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("keepqty").ShowInColumnChooser = true;

                if (m_BizMode == BizMode.BUY)
                {
                    if(dataGrid1.Columns["dealdate"].Visible == true)
                    {
                        dataGrid1.SetColumnHidden("dealdate", true);
                    }

                    // In BUY mode Allalor shows the delivery request separator, its button and the
                    // invoice number dock. The row multi-selection and unmerged order columns
                    // below mirror the web link block, so both add-ons can feed multi-row actions.
                    this.sptDeliveryRequest.Visibility = Visibility.Visible;
                    this.btnDeliveryRequest.Visibility = Visibility.Visible;
                    this.dckInvoiceNo.Visibility = Visibility.Visible;   
                    

                    dataGrid1.SelectionMode = MultiSelectMode.Row;

                    // Invoice count and source invoice columns are listed in the chooser as well
                    // as shown, so users can hide them and bring them back.
                    dataGrid1.Columns.GetColumnByFieldName("invoiceno_cnt").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("invoiceno_cnt").ShowInColumnChooser = true;

                    dataGrid1.Columns.GetColumnByFieldName("invoiceno_moto").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("invoiceno_moto").ShowInColumnChooser = true;

                    dataGrid1.Columns["midx"].AllowCellMerge = false;
                    dataGrid1.Columns["orddate"].AllowCellMerge = false;
                    dataGrid1.Columns["deliverydate"].AllowCellMerge = false;
                    dataGrid1.Columns["comp_name"].AllowCellMerge = false;
                    dataGrid1.Columns["comp_alias"].AllowCellMerge = false;
                    dataGrid1.Columns["const_name"].AllowCellMerge = false;
                    dataGrid1.Columns["ccode1"].AllowCellMerge = false;
                    dataGrid1.Columns["ccode2"].AllowCellMerge = false;

                    dataGrid1.Columns["midx"].CellStyle = Application.Current.Resources["MjDataGrid_Default"] as Style;
                    dataGrid1.Columns["orddate"].CellStyle = Application.Current.Resources["MjDataGrid_Default"] as Style;
                    dataGrid1.Columns["deliverydate"].CellStyle = Application.Current.Resources["MjDataGrid_Default"] as Style;
                    dataGrid1.Columns["comp_name"].CellStyle = Application.Current.Resources["MjDataGrid_Default"] as Style;
                    dataGrid1.Columns["comp_alias"].CellStyle = Application.Current.Resources["MjDataGrid_Default"] as Style;
                    dataGrid1.Columns["const_name"].CellStyle = Application.Current.Resources["MjDataGrid_Default"] as Style;
                    dataGrid1.Columns["ccode1"].CellStyle = Application.Current.Resources["MjDataGrid_Default"] as Style;
                    dataGrid1.Columns["ccode2"].CellStyle = Application.Current.Resources["MjDataGrid_Default"] as Style;
                }
                else if(m_BizMode == BizMode.SALE)
                {
                    // In SALE mode the two shop order number columns are shown, and the price,
                    // total and buy_price headers get literal captions. sale_price is hidden and
                    // left out of the chooser, so users cannot bring it back.
                    dataGrid1.Columns.GetColumnByFieldName("godo5_orderno_mast").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("godo5_orderno_mast").ShowInColumnChooser = true;
                    dataGrid1.Columns.GetColumnByFieldName("cafe24_orderno_mast").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("cafe24_orderno_mast").ShowInColumnChooser = true;
                    dataGrid1.Columns.GetColumnByFieldName("price").Header = "매출단가";
                    dataGrid1.Columns.GetColumnByFieldName("tot_amt").Header = "매출합계";
                    dataGrid1.Columns.GetColumnByFieldName("buy_price").Header = "상품원가";
                    dataGrid1.Columns.GetColumnByFieldName("sale_price").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("sale_price").ShowInColumnChooser = false;
                }
            }

            // Without the CP2201 add-on its five columns are hidden and left out of the chooser.
            // With it, the combo note and delivery status columns are merged into one cell across
            // adjacent rows with equal values.
            if (GVar.ConfigDB.AddonCp2201Yn == false)
            {
                dataGrid1.Columns.GetColumnByFieldName("dealtime").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("dealtime").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("progress").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("progress").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("cp_combobigo_name").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cp_combobigo_name").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("cp_del_status_name").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("cp_del_status_name").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("detail_remarks2").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("detail_remarks2").ShowInColumnChooser = false;
            }
            else
            {
                dataGrid1.Columns["cp_combobigo_name"].AllowCellMerge = true;
                dataGrid1.Columns["cp_del_status_name"].AllowCellMerge = true;
            }

            // Both AddonAllalor checks produce three cases: add-on off, add-on with BUY, and add-on
            // with SALE. In the BUY case the etc_* columns stay visible and get number formats. In
            // the SALE case they are hidden, just as when the add-on is off.
            if (GVar.ConfigDB.AddonAllalor == false)
            {
                // Outside Allalor, picking and return columns are hidden and the order state
                // header takes its text from resource Str00476.
                dataGrid1.Columns.GetColumnByFieldName("picking_yn").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("picking_yn").ShowInColumnChooser = false;
                this.col_ordstate_name.Header = Properties.Resources.Str00476;

                dataGrid1.Columns.GetColumnByFieldName("etc_price").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("etc_price").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("etc_tot").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("etc_tot").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("etc_bigo").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("etc_bigo").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("returncode_allalor_name").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("returncode_allalor_name").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("returndetail_bigo").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("returndetail_bigo").ShowInColumnChooser = false;
            }

            else if (m_BizMode == BizMode.BUY)
            {
                // In Allalor BUY mode the order state column and its splOrdState control are
                // hidden together, so no order state input remains. The price and amount headers
                // become literal captions, and etc_price and etc_tot get price and amount formats.
                dataGrid1.Columns.GetColumnByFieldName("picking_yn").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("picking_yn").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("ordstate_name").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("ordstate_name").ShowInColumnChooser = false;
                splOrdState.Visibility = Visibility.Collapsed;

                dataGrid1.Columns.GetColumnByFieldName("returncode_allalor_name").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("returncode_allalor_name").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("returndetail_bigo").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("returndetail_bigo").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("price").Header = "매입가격(vat별도)";
                dataGrid1.Columns.GetColumnByFieldName("sup_amt").Header = "공급가액";
                dataGrid1.Columns.GetColumnByFieldName("vat").Header = "부가세액";
                dataGrid1.Columns.GetColumnByFieldName("tot_amt").Header = "매앱가총액(vat포함)";
                dataGrid1.SetColumnTypeNumber("etc_price", GVar.ConfigDB.OptPriceDecNum);
                dataGrid1.SetColumnTypeNumber("etc_tot", GVar.ConfigDB.OptAmtDecNum);
            }           
            else
            {
                // This branch runs only for Allalor with a non-BUY mode. The etc_* columns are
                // hidden there, while the return columns keep their earlier visibility.
                dataGrid1.Columns.GetColumnByFieldName("etc_price").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("etc_price").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("etc_tot").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("etc_tot").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("etc_bigo").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("etc_bigo").ShowInColumnChooser = false;
            }
            // fish_qty is hidden without the web link add-on. With it, the column gets the
            // quantity format and its own custom total, added after the earlier total list.
            if(GVar.ConfigDB.AddonWeblink == false)
            {
                dataGrid1.Columns.GetColumnByFieldName("fish_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("fish_qty").ShowInColumnChooser = false;                
            }
            else
            {
                dataGrid1.SetColumnTypeNumber("fish_qty", GVar.ConfigDB.OptQtyDecNum);
                dataGrid1.AddTotalSummary("fish_qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Custom);
            }
            // dc_bigo is hidden only when Allalor is off. printname_allalor is hidden in that case
            // and also for Allalor with any mode other than SALE, so it shows only for Allalor
            // SALE.
            if(GVar.ConfigDB.AddonAllalor == false)
            {
                dataGrid1.Columns.GetColumnByFieldName("dc_bigo").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("dc_bigo").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("printname_allalor").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("printname_allalor").ShowInColumnChooser = false;
            }
            else if (m_BizMode != BizMode.SALE)
            {
                dataGrid1.Columns.GetColumnByFieldName("printname_allalor").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("printname_allalor").ShowInColumnChooser = false;
            }
            
            // The form setting is compared as an exact string, with "False" as the default when it
            // is absent. Only the text "True" shows delivery_info, and any other value, such as
            // "true", hides it.
            if (this.saleOrdForm.GetValue("수주납품내역조회", "False") == "True")
            {
                dataGrid1.Columns.GetColumnByFieldName("delivery_info").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("delivery_info").ShowInColumnChooser = true;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("delivery_info").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("delivery_info").ShowInColumnChooser = false;
            }

            // DbUser must not be null here, because Equals is called on it, and the match is
            // case-sensitive. For the three listed database users, BUY mode hides wrap_state2 and
            // Dday, and other modes keep their earlier visibility. Dday2 is hidden for every
            // database user.
            if (GVar.Db.DbUser.Equals("dbuser_alpha01") ||
                GVar.Db.DbUser.Equals("dbuser_beta02") ||
                GVar.Db.DbUser.Equals("dbuser_gamma03"))
            {
                if (m_BizMode == BizMode.BUY)
                {
                    dataGrid1.Columns.GetColumnByFieldName("wrap_state2").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("wrap_state2").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("Dday").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("Dday").ShowInColumnChooser = false;
                }
                dataGrid1.Columns.GetColumnByFieldName("Dday2").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("Dday2").ShowInColumnChooser = false;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("wrap_state2").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("wrap_state2").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("Dday").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("Dday").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("Dday2").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("Dday2").ShowInColumnChooser = false;
            }

            // The sale order customer column is listed in the chooser only for automatic buy
            // orders in BUY mode, and its visibility stays as the layout set it. In every other
            // case it is hidden and left out of the chooser.
            if (GVar.ConfigDB.AddonAutoBuyOrder && m_BizMode == BizMode.BUY)
            {
                dataGrid1.Columns.GetColumnByFieldName("sale_ord_cname").ShowInColumnChooser = true;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("sale_ord_cname").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("sale_ord_cname").Visible = false;
            }

            // Inspection columns are shown for Goldentr SALE but left out of the chooser, so they
            // cannot be turned back on from there once hidden. Outside this case their visibility
            // is not changed here.
            if (GVar.ConfigDB.AddonGoldentr && m_BizMode == BizMode.SALE)
            {
                dataGrid1.Columns.GetColumnByFieldName("insp_yn").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("insp_yn").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("insp_det_yn").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("insp_det_yn").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("insp_qty").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("insp_qty").ShowInColumnChooser = false;
                dataGrid1.SetColumnTypeNumber("insp_qty", GVar.ConfigDB.OptQtyDecNum);
            }

            // Columns user_define1 to user_define10 take their headers from configuration keys
            // suffixed 1 to 10. For example, if key _3 holds "Color", user_define3 shows "Color".
            // If key _5 is empty, the header is the Str01794 resource text followed by "5".
            for (int i = 1; i <= 10; i++)
            {
                string fieldCaption = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "");
                if (fieldCaption != string.Empty)
                {
                    dataGrid1.Columns["user_define" + i.ToString()].Header = fieldCaption;
                }
                else
                {
                    dataGrid1.Columns["user_define" + i.ToString()].Header = Properties.Resources.Str01794 + i.ToString();
                }
            }

            // The shop order state column is shown and listed in the chooser only for the shop
            // management add-on in SALE mode. Otherwise it is not changed here.
            if(GVar.ConfigDB.AddonShopManage)
            {
                if (m_BizMode == BizMode.SALE)
                {
                    this.col_shop_ordstate_name.Visible = true;
                    this.col_shop_ordstate_name.ShowInColumnChooser = true;
                }
            }     

            // The document panel background is set according to the business mode, so the SALE and
            // BUY report screens look different.
            ControlsUtil.SetDocumentPanelBackground(backPanel, m_BizMode, true);

            // Barcode setup runs last, after every column change above, so it works on the final
            // column layout.
            GMod.bcodeSetting(dataGrid1);
        }
        #endregion
    }
}
