/*
 * Sets up the Allalor order grid and its surrounding controls in one pass. It applies the shared
 * grid style, fills the code and employee combo columns, and gives each numeric column a decimal
 * precision taken from the configuration. It then adds matching group and total summaries, and
 * shows or hides columns according to configuration, the user's price permission and a saved form
 * option. Last, it turns off cell merging on the key columns, shows the delivery-request toolbar
 * items and sets the panel background for the current business mode.
 */
using J3Main.Modules;
using DevExpress.XtraPrinting;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Data;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using System.Windows.Markup;

namespace J3Main
{
    public partial class OrderDailyReportUC : MdiChildCommon
    {
        #region - 그리드 세팅 -

        //#. 그리드 설정
        private void InitSpread_Allalor()
        {
            // Runs before any per-column change, so the column settings below are applied on top
            // of the common grid style.
            dataGrid1_Allalor.SetMjStyle(m_cfgGrid, this);

            // The argument selects which code group the dictionary is built from; the combo column
            // shows the matching entry for each row's input-type value.
            cmbColInputType_Allalor.ItemsSource = GMod.GetCodeDictionary(7);  //#. 입력유형
            // Creator and updater each get their own list from a separate call to the employees
            // table, rather than sharing one collection.
            cmbColDataCreator_Allalor.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater_Allalor.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);

            //#. 숫자
            dataGrid1_Allalor.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            // Quantity columns use OptQtyDecNum, unit prices use OptPriceDecNum and amounts use
            // OptAmtDecNum. The box and piece counts are fixed at 0 places and the _f columns at
            // 2, so they do not follow the configuration.
            dataGrid1_Allalor.SetColumnTypeNumber("delivery_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1_Allalor.SetColumnTypeNumber("cancel_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1_Allalor.SetColumnTypeNumber("non_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1_Allalor.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1_Allalor.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_Allalor.SetColumnTypeNumber("remain_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_Allalor.SetColumnTypeNumber("buy_price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1_Allalor.SetColumnTypeNumber("sale_price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1_Allalor.SetColumnTypeNumber("box_qty", 0);
            dataGrid1_Allalor.SetColumnTypeNumber("pce_qty", 0);
            dataGrid1_Allalor.SetColumnTypeNumber("out_allalor_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1_Allalor.SetColumnTypeNumber("out_allalor_box_qty", 0);
            dataGrid1_Allalor.SetColumnTypeNumber("out_allalor_pce_qty", 0);
            dataGrid1_Allalor.SetColumnTypeNumber("remain_allalor_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1_Allalor.SetColumnTypeNumber("remain_allalor_box_qty", 0);
            dataGrid1_Allalor.SetColumnTypeNumber("remain_allalor_pce_qty", 0);
            dataGrid1_Allalor.SetColumnTypeNumber("price_f", 2);
            dataGrid1_Allalor.SetColumnTypeNumber("tot_amt_f", 2);
            dataGrid1_Allalor.SetColumnTypeNumber("jqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1_Allalor.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_Allalor.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);

            // Every group summary uses the same precision as the column's number format, so a
            // subtotal shows as many decimals as its cells. The unit-price columns price,
            // buy_price and sale_price are formatted but get no summary.
            dataGrid1_Allalor.AddGroupSummary("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1_Allalor.AddGroupSummary("delivery_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1_Allalor.AddGroupSummary("cancel_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1_Allalor.AddGroupSummary("non_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1_Allalor.AddGroupSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_Allalor.AddGroupSummary("remain_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_Allalor.AddGroupSummary("box_qty", 0);
            dataGrid1_Allalor.AddGroupSummary("pce_qty", 0);
            dataGrid1_Allalor.AddGroupSummary("out_allalor_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1_Allalor.AddGroupSummary("out_allalor_box_qty", 0);
            dataGrid1_Allalor.AddGroupSummary("out_allalor_pce_qty", 0);
            dataGrid1_Allalor.AddGroupSummary("remain_allalor_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1_Allalor.AddGroupSummary("remain_allalor_box_qty", 0);
            dataGrid1_Allalor.AddGroupSummary("remain_allalor_pce_qty", 0);
            dataGrid1_Allalor.AddGroupSummary("price_f", 2);
            dataGrid1_Allalor.AddGroupSummary("tot_amt_f", 2);
            dataGrid1_Allalor.AddGroupSummary("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_Allalor.AddGroupSummary("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_Allalor.AddGroupSummary("jqty", GVar.ConfigDB.OptQtyDecNum);

            // Total summaries are SummaryItemType.Custom, so the grid does not add these columns
            // itself; their footer values have to come from a custom summary calculation. They
            // cover the same 19 columns as the group summaries above.
            dataGrid1_Allalor.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1_Allalor.AddTotalSummary("delivery_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1_Allalor.AddTotalSummary("cancel_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1_Allalor.AddTotalSummary("non_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1_Allalor.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1_Allalor.AddTotalSummary("remain_amt", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1_Allalor.AddTotalSummary("box_qty", 0, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1_Allalor.AddTotalSummary("pce_qty", 0, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1_Allalor.AddTotalSummary("out_allalor_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1_Allalor.AddTotalSummary("out_allalor_box_qty", 0, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1_Allalor.AddTotalSummary("out_allalor_pce_qty", 0, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1_Allalor.AddTotalSummary("remain_allalor_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1_Allalor.AddTotalSummary("remain_allalor_box_qty", 0, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1_Allalor.AddTotalSummary("remain_allalor_pce_qty", 0, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1_Allalor.AddTotalSummary("price_f", 2, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1_Allalor.AddTotalSummary("tot_amt_f", 2, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1_Allalor.AddTotalSummary("vat", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1_Allalor.AddTotalSummary("sup_amt", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1_Allalor.AddTotalSummary("jqty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom);

            // All three properties are switched together, so when project management is off,
            // const_name is not shown, not printed and cannot be restored from the column chooser.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                dataGrid1_Allalor.Columns["const_name"].Visible = true;
                dataGrid1_Allalor.Columns["const_name"].AllowPrinting = true;
                dataGrid1_Allalor.Columns["const_name"].ShowInColumnChooser = true;
            }
            else
            {
                dataGrid1_Allalor.Columns["const_name"].Visible = false;
                dataGrid1_Allalor.Columns["const_name"].AllowPrinting = false;
                dataGrid1_Allalor.Columns["const_name"].ShowInColumnChooser = false;
            }
            // Box and piece counts are shown only when box units are in use.
            if (GVar.IsBoxUse)
            {
                dataGrid1_Allalor.SetColumnHidden("box_qty", false);
                dataGrid1_Allalor.SetColumnHidden("pce_qty", false);

            }
            else
            {
                dataGrid1_Allalor.SetColumnHidden("box_qty", true);
                dataGrid1_Allalor.SetColumnHidden("pce_qty", true);
            }
            // Only the hiding case is handled: when the user may see buy prices, these columns
            // keep whatever visibility they already had.
            if (!GVar.Auth.IsShowBuyPrice)
            {
                dataGrid1_Allalor.SetColumnHidden("buy_price", true);
                dataGrid1_Allalor.SetColumnHidden("sup_amt", true);
                dataGrid1_Allalor.SetColumnHidden("vat", true);
                dataGrid1_Allalor.SetColumnHidden("price", true);
                dataGrid1_Allalor.SetColumnHidden("sup_amt", true);
                dataGrid1_Allalor.SetColumnHidden("tot_amt", true);
                dataGrid1_Allalor.SetColumnHidden("remain_amt", true);
            }

            // This sets only the header text of the col_m_dealdate column. The visibility of the
            // dealdate field is set in the next lines.
            col_m_dealdate.Header = "완납일자";
            dataGrid1_Allalor.SetColumnHidden("dealdate", false);
            dataGrid1_Allalor.SetColumnTypeNumber("keepqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1_Allalor.Columns.GetColumnByFieldName("keepqty").Visible = true;
            dataGrid1_Allalor.Columns.GetColumnByFieldName("keepqty").ShowInColumnChooser = true;



            // This check runs after dealdate was unhidden just above, so if the column reads as
            // visible here it is hidden again, while the header text set above stays on it.
            if (dataGrid1_Allalor.Columns["dealdate"].Visible)
            {
                dataGrid1_Allalor.SetColumnHidden("dealdate", true);
            }


            // These toolbar items are shown on every call, with no condition.
            sptDeliveryRequest.Visibility = Visibility.Visible;
            btnDeliveryRequest.Visibility = Visibility.Visible;
            dckInvoiceNo.Visibility = Visibility.Visible;

            // Lets the user select several whole rows at once, instead of single cells.
            dataGrid1_Allalor.SelectionMode = MultiSelectMode.Row;

            dataGrid1_Allalor.Columns.GetColumnByFieldName("invoiceno_cnt").Visible = true;
            dataGrid1_Allalor.Columns.GetColumnByFieldName("invoiceno_cnt").ShowInColumnChooser = true;


            dataGrid1_Allalor.Columns.GetColumnByFieldName("invoiceno_moto").Visible = true;
            dataGrid1_Allalor.Columns.GetColumnByFieldName("invoiceno_moto").ShowInColumnChooser = true;

            // Merging is turned off for the key columns, so each row shows its own order number,
            // dates, customer and codes even when they repeat in adjacent rows.
            dataGrid1_Allalor.Columns["midx"].AllowCellMerge = false;
            dataGrid1_Allalor.Columns["orddate"].AllowCellMerge = false;
            dataGrid1_Allalor.Columns["deliverydate"].AllowCellMerge = false;
            dataGrid1_Allalor.Columns["comp_name"].AllowCellMerge = false;
            dataGrid1_Allalor.Columns["comp_alias"].AllowCellMerge = false;
            dataGrid1_Allalor.Columns["const_name"].AllowCellMerge = false;
            dataGrid1_Allalor.Columns["ccode1"].AllowCellMerge = false;
            dataGrid1_Allalor.Columns["ccode2"].AllowCellMerge = false;
            // The as cast yields null when the resource is missing or is not a Style, and that
            // null is then assigned as the cell style.
            dataGrid1_Allalor.Columns["midx"].CellStyle = Application.Current.Resources["MjDataGrid_Default"] as Style;
            dataGrid1_Allalor.Columns["orddate"].CellStyle = Application.Current.Resources["MjDataGrid_Default"] as Style;
            dataGrid1_Allalor.Columns["deliverydate"].CellStyle = Application.Current.Resources["MjDataGrid_Default"] as Style;
            dataGrid1_Allalor.Columns["comp_name"].CellStyle = Application.Current.Resources["MjDataGrid_Default"] as Style;
            dataGrid1_Allalor.Columns["comp_alias"].CellStyle = Application.Current.Resources["MjDataGrid_Default"] as Style;
            dataGrid1_Allalor.Columns["const_name"].CellStyle = Application.Current.Resources["MjDataGrid_Default"] as Style;
            dataGrid1_Allalor.Columns["ccode1"].CellStyle = Application.Current.Resources["MjDataGrid_Default"] as Style;
            dataGrid1_Allalor.Columns["ccode2"].CellStyle = Application.Current.Resources["MjDataGrid_Default"] as Style;

            //#. 픽킹가능여부 컬럼 숨김
            dataGrid1_Allalor.Columns.GetColumnByFieldName("picking_yn").Visible = false;
            dataGrid1_Allalor.Columns.GetColumnByFieldName("picking_yn").ShowInColumnChooser = false;

            //#. 주문상태 컬럼 숨김
            dataGrid1_Allalor.Columns.GetColumnByFieldName("ordstate_name").Visible = false;
            dataGrid1_Allalor.Columns.GetColumnByFieldName("ordstate_name").ShowInColumnChooser = false;
            // The order-state panel is collapsed together with its column.
            splOrdState.Visibility = Visibility.Collapsed;

            // These extra price and total columns use the price and amount precisions, but they
            // get no summaries.
            dataGrid1_Allalor.SetColumnTypeNumber("etc_price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1_Allalor.SetColumnTypeNumber("etc_tot", GVar.ConfigDB.OptAmtDecNum);

            // The saved option is read as a string with "False" as the default. Only an exact
            // "True" shows the column, so a missing entry or any other spelling hides it.
            if (saleOrdForm.GetValue("수주납품내역조회", "False") == "True")
            {
                dataGrid1_Allalor.Columns.GetColumnByFieldName("delivery_info").Visible = true;
                dataGrid1_Allalor.Columns.GetColumnByFieldName("delivery_info").ShowInColumnChooser = true;
            }
            else
            {
                dataGrid1_Allalor.Columns.GetColumnByFieldName("delivery_info").Visible = false;
                dataGrid1_Allalor.Columns.GetColumnByFieldName("delivery_info").ShowInColumnChooser = false;
            }

            // These two calls act on dataGrid1, not on dataGrid1_Allalor, so this setup also
            // changes the other grid on the control.
            dataGrid1.Columns.GetColumnByFieldName("returncode_allalor_name").Visible = false;
            dataGrid1.Columns.GetColumnByFieldName("returncode_allalor_name").ShowInColumnChooser = false;

            dataGrid1.Columns.GetColumnByFieldName("returndetail_bigo").Visible = false;
            dataGrid1.Columns.GetColumnByFieldName("returndetail_bigo").ShowInColumnChooser = false;

            // The background depends on m_BizMode, so the panel's look follows the current
            // business mode.
            ControlsUtil.SetDocumentPanelBackground(backPanel, m_BizMode);
        }

        #endregion
    }
}
