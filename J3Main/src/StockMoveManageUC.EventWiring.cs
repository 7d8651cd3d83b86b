/*
 * Attaches handlers to the control's buttons, selectors, check boxes, grid, grid columns and grid
 * view in one pass that runs after base initialization. Several columns share one validator or one
 * button handler, so changing a shared handler changes the behaviour of every column wired to it.
 * Template buttons inside grid cells are caught by one routed handler on the grid, which then
 * passes the click to a handler chosen by the cell's column.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using System.Windows.Controls.Primitives;
using MjLib;
using MjLib.DB;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using System.ComponentModel.DataAnnotations;
using System.Windows.Media.Animation;
using MjWpfForms.ZipCode;

namespace J3Main
{
    /// <summary>
    /// StockMoveManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class StockMoveManageUC : MdiChildCommon
    {
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // This runs after base initialization, when the controls and columns it wires are
            // expected to exist. Calling it a second time would add every handler again, and each
            // event would then run its handler twice.
            ConnectLayoutEvents();
        }

        private void ConnectLayoutEvents()
        {
            btnQuery.Click += btnQuery_Click;
            btnClose.Click += btnClose_Click;
            btnPrint.Click += btnPrint_Click;
            btnExcel.Click += btnExcel_Click;
            btnPrint2.Click += btnPrint2_Click;
            btnDel.Click += btnDel_Click;
            btnMultiEdit.Click += btnMultiEdit_Click;
            btnProfitCalc.Click += btnProfitCalc_Click;
            btnOption.Click += btnOption_Click;
            btnStockMove.Click += btnStockMove_Click;

            cmbOffice_out.SelectionChanged += cmbOffice_out_SelectionChanged;
            cmbStoreHouses_out.SelectionChanged += cmbStoreHouses_out_SelectionChanged;
            cmbOffice_in.SelectionChanged += cmbOffice_in_SelectionChanged;
            cmbStoreHouses_in.SelectionChanged += cmbStoreHouses_in_SelectionChanged;
            cmbProductCategory.SelectionChanged += cmbProductCategory_SelectionChanged;

            btnProduct.Click += btnProduct_Click;
            btnJqtyHelp.Click += btnJqtyHelp_Click;
            chkJqtyView.Click += chkJqtyView_Click;
            btnHelp.Click += btnHelp_Click;
            chkScodeSort.Click += chkScodeSort_Click;
            chkPcodeSort.Click += chkPcodeSort_Click;
            chkSetBuyPrice.Click += chkSetBuyPrice_Click;
            chkViewSalePrice.Click += chkViewSalePrice_Click;
            btnExpriyDate.Click += btnExpriyDate_Click;

            dataGrid1.CustomColumnSort += dataGrid1_CustomColumnSort;
            dataGrid1.CurrentColumnChanged += dataGrid1_CurrentColumnChanged;
            dataGrid1.CustomUnboundColumnData += dataGrid1_CustomUnboundColumnData;
            // The routed ButtonBase.ClickEvent is caught as it bubbles up from buttons built by
            // cell templates. The handledEventsToo flag is not set, so clicks already marked
            // handled never arrive here.
            dataGrid1.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(dataGrid1_TemplateButtonClick));

            // Outgoing and incoming columns of the same kind share a validator. For example,
            // col_sname_o and col_sname_i both use GridColumnSname_Validate, and the rname and
            // rcname pairs do the same.
            col_dealdate.Validate += col_dealdate_Validate;
            col_sname_o.Validate += GridColumnSname_Validate;
            col_rname_o.Validate += GridColumn_Rname_Validate;
            col_rcname_o.Validate += GridColumn_RCname_Validate;
            col_oname_i.Validate += GridColumnOname_Validate;
            col_sname_i.Validate += GridColumnSname_Validate;
            col_rname_i.Validate += GridColumn_Rname_Validate;
            col_rcname_i.Validate += GridColumn_RCname_Validate;
            col_pname.Validate += GridColumnPname_Validate;
            col_qty.Validate += col_qty_Validate;
            col_serial.Validate += GridColumn_Serial_Validate;
            col_stockno.Validate += GridColumn_StockNo_Validate;
            col_mdeqsuply.Validate += GridColumn_mdeqsuply_Validate;

            // Seven name columns share one default-button handler.
            ConnectDefaultButton(col_sname_o);
            ConnectDefaultButton(col_rname_o);
            ConnectDefaultButton(col_rcname_o);
            ConnectDefaultButton(col_oname_i);
            ConnectDefaultButton(col_sname_i);
            ConnectDefaultButton(col_rname_i);
            ConnectDefaultButton(col_rcname_i);

            // col_mdeqsuply subscribes the Click of every ButtonInfo in its button list, not only
            // the default button. Entries of other types are skipped, and settings that are not
            // ButtonEditSettings leave the column unwired.
            ButtonEditSettings mdeqsuplySettings = col_mdeqsuply.EditSettings as ButtonEditSettings;
            if (mdeqsuplySettings != null)
            {
                foreach (ButtonInfo button in mdeqsuplySettings.Buttons.OfType<ButtonInfo>())
                    button.Click += ButtonEditSettings_DefaultButtonClick_mdeqsuply;
            }

            dataview.CellValueChanged += Grid_CellValueChanged;
            dataview.PreviewKeyDown += GridView_PreviewKeyDown;
            dataview.CellMerge += dataview_CellMerge;
            dataview.GotFocus += dataview_GotFocus;
            dataview.ShownEditor += dataview_ShownEditor;
            dataview.ShowingEditor += dataview_ShowingEditor;
        }

        private void ConnectDefaultButton(GridColumn column)
        {
            // A column whose EditSettings is not ButtonEditSettings is skipped without error.
            ButtonEditSettings settings = column.EditSettings as ButtonEditSettings;
            if (settings != null)
                settings.DefaultButtonClick += ButtonEditSettings_DefaultButtonClick;
        }

        private void dataGrid1_TemplateButtonClick(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = e.OriginalSource as FrameworkElement;
            // A click passes only if it comes from a WPF Button whose DataContext is the
            // GridCellData of a grid cell. Other ButtonBase sources such as CheckBox or
            // ToggleButton are not Button, so they return here.
            if (!(element is System.Windows.Controls.Button) || !(element.DataContext is GridCellData))
                return;

            ColumnBase column = ((GridCellData)element.DataContext).Column;
            // The click is dispatched by the cell's column, and the clicked element, not the grid,
            // is passed on as sender. A template button in any other column does nothing.
            if (column == col_expriation_date_sale)
                ButtonEditSettings_ExpriationButtonClick(element, e);
            else if (column == col_lot_code_sale)
                ButtonEditSettings_LotCodeButtonClick(element, e);
        }
    }
}
