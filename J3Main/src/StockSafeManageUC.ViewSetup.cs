/*
 * Builds the stock screen's buttons, filter controls and grid in code, attaching each control's
 * event handler before LayoutComponent arranges them.
 */
using System.Windows.Controls;

using DevExpress.Xpf.Grid;

using MjWpfControls;

using J3Main.UserControls;

namespace J3Main
{
    public partial class StockSafeManageUC
    {
        /// <summary>
        /// The TableView is attached to dataGrid1 only after all columns are added, and
        /// LayoutComponent runs last, once every field it places has been created.
        /// </summary>
        private void InitializeComponent()
        {
            backPanel = new DockPanel();

            // 상단 버튼
            btnQuery = NewButton();
            btnQuery.Click += btnQuery_Click;
            btnClose = NewButton();
            btnClose.Click += btnClose_Click;
            btnPrint2 = NewButton();
            btnPrint2.Click += btnPrint2_Click;
            btnPrint = NewButton();
            btnPrint.Click += btnPrint_Click;
            btnExcel = NewButton();
            btnExcel.Click += btnExcel_Click;
            btnEdit = NewButton();
            btnEdit.Click += btnEdit_Click;
            btnExportToBuyOrder = NewButton();
            btnExportToBuyOrder.Click += btnExportToBuyOrder_Click;
            btnOption = NewButton();
            btnOption.Click += btnOption_Click;

            // 조회 조건
            dtpDate = new MjDateEdit();
            dtpDate.EditValueChanged += dtpDate_EditValueChanged;
            dtpDuDate = new MjDateTerm();

            dck_YearAllalor = new DockPanel();
            cmbYearAllalor = new MjComboBox();
            cmbYearAllalor.SelectionChanged += cmbYearAllalor_SelectionChanged;

            dck_SaleTypeAllalor = new DockPanel();
            cmbSaleTypeAllalor = new MjComboBox();

            dtpStockZero = new MjDateEdit();
            dtpStockZero.EditValueChanged += dtpStockZero_EditValueChanged;

            cmbAssort2 = NewComboBox();
            cmbAssort2.SelectionChanged += cmbAssort2_SelectionChanged;
            out_assort = NewComboBox();
            out_assort.SelectionChanged += out_assort_SelectionChanged;
            cmbOffice = NewComboBox();
            cmbOffice.SelectionChanged += cmbOffice_SelectionChanged;
            cmbStoreHouses = NewComboBox();
            cmbStoreHouses.SelectionChanged += cmbStoreHouses_SelectionChanged;
            cmbAssort = NewComboBox();
            cmbAssort.SelectionChanged += cmbAssort_SelectionChanged;
            cmbProductCategory = NewComboBox();
            cmbProductCategory.SelectionChanged += cmbProductCategory_SelectionChanged;

            btnProduct = NewButton();
            btnProduct.Click += btnProduct_Click;

            dplCustBuy = new DockPanel();
            fbCustomersBuy = new FindBox { FindTypes = FindBox.FindBoxFindType.Customers };

            expander1 = new Expander();
            cmbProductCategory2 = NewComboBox();
            cmbProductCategory2.SelectionChanged += cmbProductCategory2_SelectionChanged;
            cmbProductCategory3 = NewComboBox();
            cmbProductCategory3.SelectionChanged += cmbProductCategory3_SelectionChanged;
            fbProduct = new FindBox { FindTypes = FindBox.FindBoxFindType.Product };
            cmbMaker = NewComboBox();
            btnMaker_S = NewButton();
            btnMaker_S.Click += btnMaker_S_Click;

            dck_FindSetup = new DockPanel();
            txtFind = new TextBox();
            txtFind.KeyDown += txtFind_KeyDown;
            btnFindSetup = NewButton();
            btnFindSetup.Click += btnFindSetup_Click;

            dck_KeepQty = new DockPanel();
            chkKeepQty = new CheckBox();
            chkKeepQty.Click += chkKeepQty_Click;

            dck_Growth_rate = new DockPanel();
            txtGrowth_rate = new MjNumericBox();
            btnGrowth_rate = NewButton();
            btnGrowth_rate.Click += btnGrowth_rate_Click;

            dck_BetaYn = new DockPanel();
            chkBetaYn = new CheckBox();
            chkBetaYn.Click += chkBetaYn_Click;

            // 리스트
            dataGrid1 = new MjDataGrid();
            dataGrid1.CustomUnboundColumnData += dataGrid1_CustomUnboundColumnData;

            col_category_name = NewColumn();
            col_pcode1 = NewColumn();
            col_pcode2 = NewColumn();
            col_pce_bcode1 = NewColumn();
            col_pname = NewColumn();
            col_norm = NewColumn();
            col_firstdate = NewColumn();
            col_datecap = NewColumn();
            col_lastdate = NewColumn();
            col_bsale_amount = NewColumn();
            col_bbuy_amount = NewColumn();
            col_tsale_qty = NewColumn();
            col_tsale_amount = NewColumn();
            col_tbuy_qty = NewColumn();
            col_tbuy_amount = NewColumn();
            col_sales_rate = NewColumn();
            col_buy_term = NewColumn();
            col_sale_term = NewColumn();
            col_loadplace = NewColumn();
            col_packqty = NewColumn();
            col_bowlpackqty = NewColumn();
            col_min_qty = NewColumn();
            col_max_qty = NewColumn();
            col_ex_qty = NewColumn();
            col_cur_qty = NewColumn();
            col_cur_qty_Daily = NewColumn();
            col_sale_qty_mt = NewColumn();
            col_sale_m_qty_mt = NewColumn();
            col_gr_rate_mt = NewColumn();
            col_gr_sale_qty_mt = NewColumn();
            col_gr_sale_m_qty_mt = NewColumn();
            col_product_period_mt = NewColumn();
            col_unstock_order_qty_mt = NewColumn();
            col_appro_jego_mt = NewColumn();
            col_jego_month_mt = NewColumn();
            col_keepqty_month_mt = NewColumn();
            col_total_order_mt = NewColumn();
            col_order_keepqty_mt = NewColumn();
            col_moqqty = NewColumn();
            col_year2_qty_mt = NewColumn();
            col_year1_qty_mt = NewColumn();
            col_year_qty_mt = NewColumn();
            col_year2_rate_mt = NewColumn();
            col_year1_rate_mt = NewColumn();
            col_year_rate_mt = NewColumn();
            col_keep_ord_qty = NewColumn();
            col_keepqty = NewColumn();
            col_box_qty = NewColumn();
            col_bowl_qty = NewColumn();
            col_piece_qty = NewColumn();
            col_out_qty = NewColumn();
            col_ord_qty = NewColumn();
            user_define1 = NewColumn();
            user_define2 = NewColumn();
            user_define3 = NewColumn();
            user_define4 = NewColumn();
            user_define5 = NewColumn();
            user_define6 = NewColumn();
            user_define7 = NewColumn();
            user_define8 = NewColumn();
            user_define9 = NewColumn();
            user_define10 = NewColumn();
            col_buyprice = NewColumn();
            col_price2 = NewColumn();
            col_cust_name = NewColumn();
            col_remarks = NewColumn();
            col_pcode = NewColumn();
            col_maker_name = NewColumn();
            col_stockuseup = NewColumn();
            col_prod_wt = NewColumn();
            col_goods_cbm = NewColumn();
            col_dayqnt = NewColumn();
            col_ldays = NewColumn();
            col_tqnt = NewColumn();
            col_ldays2 = NewColumn();
            col_scode = NewColumn();
            col_sname = NewColumn();

            dataview = new TableView();
            dataview.CellValueChanged += Grid_CellValueChanged;
            dataview.PreviewKeyDown += GridView_PreviewKeyDown;
            dataview.RowDoubleClick += dataview_RowDoubleClick;
            dataview.ShownEditor += dataview_ShownEditor;
            dataGrid1.View = dataview;
            LayoutComponent();
        }

        private static Button NewButton()
        {
            return new Button();
        }

        private static MjComboBox NewComboBox()
        {
            return new MjComboBox();
        }

        /// <summary>
        /// Adds to dataGrid1, so dataGrid1 must exist before the first call; grid column order
        /// follows the order of these calls.
        /// </summary>
        private GridColumn NewColumn()
        {
            GridColumn column = new GridColumn();
            dataGrid1.Columns.Add(column);
            return column;
        }
    }
}
