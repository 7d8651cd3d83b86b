/*
 * Loads the sale-order detail lines that share one picking number and records product scans
 * against them until every line is counted. Then it confirms the picking and can book the
 * remaining quantities as sales. SearchPinkingNum fills m_dtTable with one row per sale_ord_d line
 * and sets the mode flags. SetTrvProdView then builds m_dtTable_Tree, a summary with one row per
 * order and product. That summary is bound to the trvProd control, or to dataGrid1 when the list's
 * picking_type is not 0. Barcode scans, grid edits and double-clicks raise qtycheck on the detail
 * rows, and BatchSetTreeTable or ChangeMainScanQty keeps the two tables in step. A picking number
 * must be loaded first: every scan, confirm and delete path checks m_dtTable and stops or warns
 * while it is null.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.TreeMap;
using MjLib;
using MjWpfForms;
using static J3Main.MainWindow;
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using DevExpress.XtraReports.UI;
using J3Main.DbObject;


namespace J3Main
{
    public partial class AllalorOrderPickingScanCheckWindow : System.Windows.Window
    {
        #region Members
        /// <summary>
        /// Detail rows for the loaded picking number, one per sale_ord_d line (midx, seq), with a
        /// qtycheck column that the query always starts at 0. Every scan path writes qtycheck here,
        /// and PickingConfirm, ExportToSaleAll and btnDel_Click read from it. Null until a search
        /// succeeds and again after InitTable.
        /// </summary>
        DataTable m_dtTable;
        /// <summary>
        /// Summary rows built by SetTrvProdView, grouped by order and product, with qty summed over
        /// the lines and a picking_confirm_seq computed per order. This table, not m_dtTable, is
        /// what the UI binds to. BatchSetTreeTable copies the summed detail qtycheck into it after
        /// each scan.
        /// </summary>
        DataTable m_dtTable_Tree;
        /// <summary>
        /// Per-form user settings. They hold the two checkbox states and are passed to the common
        /// load and close helpers.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Grid settings keyed by the form config's ID, so the constructor must create m_cfgForm
        /// before this one.
        /// </summary>
        IConfigManager m_cfgGrid;

        /// <summary>
        /// Sale-order detail table helper. PickingConfirm uses it to write each confirmed line, and
        /// BatchSale uses it to record deliveries.
        /// </summary>
        SaleOrderDetTable m_dbDet;

        /// <summary>
        /// True when at least one loaded line still has picking_confirm 0. Scanning and confirming
        /// only run while it is true, and SetTrvProdView starts summary counts at 0 when it is set.
        /// SearchPinkingNum and InitTable reset it.
        /// </summary>
        bool m_bConfirmPoYn;
        /// <summary>
        /// Set from the first loaded row's picking_type: 0 gives false and any other value gives
        /// true. It picks the layout, the binding target and whether box numbers are generated.
        /// InitTable leaves it unchanged.
        /// </summary>
        bool m_bForeignYn;

        /// <summary>
        /// Optional callback run after a successful confirmation with the picking number and
        /// SaveMode.EDIT. If it is never set, nothing is called.
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }
        /// <summary>
        /// Summary row last selected in the trvProd control, or the focused grid row picked up by
        /// btnDel_Click in grid mode. CheckDoubleClick and btnDel_Click act on this row.
        /// </summary>
        DataRow m_SelectRow;
        #endregion

        #region Constructor
        public AllalorOrderPickingScanCheckWindow()
        {
            this.InitializeComponent();

            // Both mode flags start false, so before any search the tree layout and the
            // unconfirmed-list checks apply.
            m_bConfirmPoYn = false;
            m_bForeignYn = false;

            // The window's type name is the config key, so settings saved by Window_Closing are
            // found again here.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // Built for sales mode with the BASIC make type. This one instance is reused for every
            // confirm and delivery call during the window's life.
            m_dbDet = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);
        }
        #endregion
        #region Event - Window
        /// <summary>
        /// Handles the ContentRendered event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Focus starts in the picking-number box, so the first scanner read goes into the
            // picking search.
            txtSearchPinkingNum.Focus();
        }
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Handles the Loaded event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load routine fails, the window closes before any control is filled or
            // any config is read.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }

            // Contents
            if (m_cfgForm.GetValue("chkExportToSaleAll", bool.FalseString) == bool.FalseString)
            {
                this.chkExportToSaleAll.IsChecked = false;
            }
            else
            {
                this.chkExportToSaleAll.IsChecked = true;
            }
            // Same rule as the export checkbox: a missing key returns the default "False" and
            // leaves the box unchecked, and any other stored text checks it. The Click handlers at
            // the end of the class write the value back as IsChecked.ToString().
            if (m_cfgForm.GetValue("chkPackingPrintYn", bool.FalseString) == bool.FalseString)
            {
                this.chkPackingPrintYn.IsChecked = false;
            }
            else
            {
                this.chkPackingPrintYn.IsChecked = true;
            }

            // This date becomes the deal date of sale masters and deliveries made by BatchSale,
            // and the date matched in GetSaleMidx.
            this.dtpDate.ToDay();

            // The grid theme is set before InitSpread applies the MjStyle layout and column
            // formats.
            DevExpress.Xpf.Core.ThemeManager.SetThemeName(this.dataGrid1, "Default");
            this.InitSpread();
        }
        //--------------------------------------------------------------------------------
        /// <summary>
        /// 스프레드 초기화
        /// </summary>
        private void InitSpread()
        {
            #region 전표그리드
            this.dataGrid1.SetMjStyle(m_cfgGrid, this
                , MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL
                | MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.None);

            // Quantity columns use the configured decimal places. The two packing number columns
            // are formatted as whole numbers.
            this.dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid1.SetColumnTypeNumber("qtycheck", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid1.SetColumnTypeNumber("packing_num", 0);
            this.dataGrid1.SetColumnTypeNumber("packing_num_end", 0);

            #endregion
        }
        //--------------------------------------------------------------------------------

        /// <summary>
        /// Handles the Closing event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="CancelEventArgs" /> instance containing the event data.</param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Saves form settings and then the grid layout, so the checkbox states and column
            // layout come back on the next open.
            GMod.WindowClosingCommon(this, m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        }
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Handles the PreviewKeyDown event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs" /> instance containing the event data.</param>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Escape clicks Close and F4 clicks the cancel-picking button, each only with no
            // modifier keys. Handled stops the key from reaching the focused control.
            switch (e.Key)
            {
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnDel);
                        e.Handled = true;
                    }
                    break;
            }
        }
        //--------------------------------------------------------------------------------

        /// <summary>
        /// Handles the Click event of the btnClose control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        //--------------------------------------------------------------------------------


        #endregion
        #region Event

        private void txtSearchPinkingNum_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter, which a barcode scanner usually sends after the code, starts the picking
            // search. Other keys only type into the box.
            if (e.Key == Key.Return)
            {
                SearchPinkingNum_Main();
            }
        }
        #endregion

        #region 메인그리드 검색
        private void SearchPinkingNum_Main()
        {
            // The search must run first, because it sets m_bForeignYn, which the layout switch and
            // SetTrvProdView below depend on. When nothing is found, the search clears the picking
            // box, so SetTrvProdView only clears the bindings.
            SearchPinkingNum();
            GridLengthConverter gridLengthConverter = new GridLengthConverter();
            // Star sizing gives the whole height to one row and "0" collapses the other. Tree mode
            // shows grow1 and grid mode shows grow2.
            if (!m_bForeignYn)
            {
                this.grow1.Height = (GridLength)gridLengthConverter.ConvertFromString("1*");
                this.grow2.Height = (GridLength)gridLengthConverter.ConvertFromString("0");
                this.btnDel.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.grow1.Height = (GridLength)gridLengthConverter.ConvertFromString("0");
                this.grow2.Height = (GridLength)gridLengthConverter.ConvertFromString("1*");
                this.btnDel.Visibility = System.Windows.Visibility.Visible;
            }
            // Rebuilds the summary for the new number, or clears it when the search emptied the
            // picking box.
            this.SetTrvProdView();

        }
        //--------------------------------------------------------------------------------

        #endregion

        #region PickingScan
        /// <summary>
        /// 피킹번호로 데이타 테이블 자료 검색
        /// </summary>
        private void SearchPinkingNum()
        {
            // The where fragment only ever holds the optional opening parenthesis for the project
            // add-on.
            string sql = string.Empty;
            string strSql_Where = string.Empty;

            //원주문 데이타 엑세스
            string sMidx_Table = "sale_ord_m";
            string sDet_Table = "sale_ord_d";

            // Clears the previous list and the unconfirmed flag before querying. m_bForeignYn
            // keeps its old value until a row is found.
            this.m_dtTable = null;
            this.m_bConfirmPoYn = false;

            bool bNoFindYn = false;

            // This extra opening parenthesis is closed by the one after the LEFT JOIN constrt that
            // is added under the same flag, so the join nesting stays balanced.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                strSql_Where += "(";
            }

            // A wait cursor is shown during the query. Both the not-found return and the normal
            // end restore the arrow.
            this.Cursor = System.Windows.Input.Cursors.Wait;

            // With an empty box nothing is queried, m_dtTable stays null, and every scan path
            // later stops at its null check.
            if (this.txtSearchPinkingNum.Text.ToString() != string.Empty)
            {
                sql = "";
                // One row per order line. non_qty is qty minus out_tot_qty and remain_amt is that
                // remainder times price. "0 qtycheck" gives every line a scan count of zero on
                // load.
                sql = " SELECT DATE_FORMAT(m.orddate, '%Y-%m-%d') as orddate, m.deliverydate, m.midx, d.seq, m.route, m.ordstate";
                sql += ", c.comp_name, c.comp_alias, m.remarks as master_remarks, e.name as ord_charge_name, d.pname, d.pnorm";
                sql += ", m.ccode, c.code2 AS ccode2";
                sql += ", c.code1 AS ccode1";
                sql += " , d.qty, d.delivery_qty, d.cancel_qty, d.delay_qty, d.keep_qty, d.qty - d.out_tot_qty as non_qty, d.price, d.tot_amt, (d.qty - out_tot_qty) * price AS remain_amt, d.out_tot_qty,  d.remarks AS detail_remarks, pd.loadplace";
                sql += " , m.consignee_name, m.consignee_telno, m.consignee_hpno, CONCAT(m.consignee_zipcode, ' ', m.consignee_addr_m, ' ', m.consignee_addr_d) as consignee_address";
                sql += " , m.transport_msg, m.tracking_number, cd.name as freight_term_name";
                sql += " , m.consignee_zipcode, m.consignee_addr_m, m.consignee_addr_d, m.freight_term ";
                sql += " , m.ocode, p.code as pcode, p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, pd.buyprice AS buy_price, pd.saleprice AS sale_price";

                // const_name comes from the constrt join, which only exists under the same flag.
                if (GVar.ConfigDB.AddonProjectManage)
                {
                    sql += ", g.const_name";
                }

                sql += ", d.box_qty, d.pce_qty";
                sql += ", d.data_created, d.data_creator, d.data_updated, d.data_updater";
                sql += ", d.input_type";
                sql += ", p.unit";
                sql += ", d.invoiceno_det_moto";

                // The stored picking_confirm flag decides which lines still need scanning.
                // qtycheck is the in-memory scan counter.
                sql += ", d.picking_confirm_seq, d.picking_confirm, 0 qtycheck";

                // The add-on order number columns are only selected when the matching add-on flags
                // are on, because the columns are read only under those flags.
                if (GVar.ConfigDB.AddonGodo5)
                {
                    sql += ", d.godo5_orderno_mast, d.godo5_orderno_det, d.godo5_key_c";
                }

                if (GVar.ConfigDB.AddonCafe24 && GVar.ConfigDB.AddonAllalor)
                {
                    sql += ", d.cafe24_orderno_mast, d.cafe24_orderno_det, d.cafe24_key_c";
                }

                sql += ", p.pce_bcode1, p.pce_bcode2, p.pce_bcode3, p.box_bcode1, p.box_bcode2, p.box_bcode3";
                sql += ", m.out_stock";

                // picking_type decides the layout. picking_scanyn marks a list that was already
                // opened for scanning.
                sql += ", d.picking_type, d.packing_num, d.packing_num_end";
                sql += ", d.picking_scanyn";
                // Eight opening parentheses, one for each join from the detail join through the
                // inv subquery. Each join line below closes one of them.
                sql = sql + " FROM " + strSql_Where + "((((((((" + sMidx_Table + " AS m";
                sql = sql + " INNER JOIN " + sDet_Table + " AS d ON (m.midx = d.midx))";
                sql += " INNER JOIN customers AS c ON (m.ccode = c.code))";
                sql += " INNER JOIN employees AS e ON (m.charge_code = e.code))";
                sql += " INNER JOIN product_m AS p ON (d.pcode = p.code))";
                // Inner join on the product row for the login user's office. An order line whose
                // product has no product_d row for that office is left out of the list.
                sql += " INNER JOIN product_d AS pd ON (pd.pcode = d.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
                // The freight-term name comes from code dictionary category 16. Because this is an
                // inner join, an order whose freight_term has no entry there also drops out.
                sql = sql + " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS cd ON (cd.cate_code = 16 AND cd.code = m.freight_term" + GMod.GetTransWhr("cd") + "))";
                sql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
                // The inv subquery picks the (midx, seq) pairs whose picking_num equals the typed
                // text. GROUP BY makes each pair appear once, so no line is doubled by the join.
                sql = sql + " INNER JOIN(SELECT a.midx, a.seq FROM " + sDet_Table + " AS a";
                sql += " WHERE";
                sql = sql + " a.picking_num = '" + GMod.CnvSQLData(this.txtSearchPinkingNum.Text.ToString(), false) + "'";
                sql += " GROUP BY a.midx, a.seq) AS inv ON inv.midx = d.midx AND inv.seq = d.seq)";
                if (GVar.ConfigDB.AddonProjectManage)
                {
                    sql += " LEFT JOIN constrt AS g ON (m.gcode = g.code))";
                }
                // Lines come back ordered by stored confirm sequence, then customer name, then
                // product name. CheckScanProd relies on Select with its own midx order, not on
                // this order.
                sql += " ORDER BY d.picking_confirm_seq, c.comp_name, d.pname";

                if (this.m_dtTable != null)
                {
                    this.m_dtTable.Dispose();
                }
                // A null table and an empty table are treated the same: both show the not-found
                // message.
                this.m_dtTable = GVar.Db.GetDataTable(sql);

                if (this.m_dtTable == null)
                {
                    bNoFindYn = true;
                }
                if (bNoFindYn == false && m_dtTable.Rows.Count == 0)
                {
                    bNoFindYn = true;
                }
                // On no match the box is cleared and focused for the next scan, and the method
                // returns early, so SetInfo is not called.
                if (bNoFindYn == true)
                {
                    MessageBox.Show("검색된 피킹리스트가 없습니다.", "확인");
                    this.txtSearchPinkingNum.Text = "";
                    this.txtSearchPinkingNum.Focus();
                    this.m_bConfirmPoYn = false;

                    this.Cursor = System.Windows.Input.Cursors.Arrow;

                    return;
                }
                else
                {
                    // One unconfirmed line is enough. For example, lines with picking_confirm 1, 1
                    // and 0 set the flag true and allow scanning.
                    foreach (DataRow nRow in this.m_dtTable.Rows)
                    {
                        if (int.Parse(nRow["picking_confirm"].ToString()) == 0)
                        {
                            this.m_bConfirmPoYn = true;
                            break;
                        }
                    }
                    // Only the first row is checked, so the whole list uses one layout even if its
                    // lines have mixed picking types.
                    if (int.Parse(this.m_dtTable.Rows[0]["picking_type"].ToString()) == 0)
                    {
                        this.m_bForeignYn = false;
                    }
                    else
                    {
                        this.m_bForeignYn = true;
                    }

                    // If any line was already flagged as scanned, a notice is shown. Its result is
                    // ignored and loading goes on.
                    bool bData = false;
                    foreach (DataRow nRow in this.m_dtTable.Rows)
                    {
                        if (int.Parse(nRow["picking_scanyn"].ToString()) == 1)
                        {
                            bData = true;
                            break;
                        }
                    }
                    if (bData)
                    {
                        ShowConfirmDialog(4, "스캔된 피킹리스트 번호입니다.");
                    }

                    //스캔 처리
                    sql = "UPDATE sale_ord_d AS a SET";
                    sql += " a.picking_scanyn = 1";
                    // Setting data_updated to its own value leaves it unchanged. On a MySQL column
                    // with ON UPDATE CURRENT_TIMESTAMP, this keeps the scan flag from refreshing
                    // the timestamp.
                    sql += " , a.data_updated = a.data_updated";
                    sql += " WHERE";
                    sql = sql + " a.picking_num = '" + GMod.CnvSQLData(this.txtSearchPinkingNum.Text.ToString(), false) + "'";
                    // Only lines not yet flagged are updated. The statement's result is not read.
                    sql += " AND a.picking_scanyn = 0";
                    GVar.Db.ExecuteNonQuerySilent(sql);

                    // Warehouse setup runs after the list is loaded, because SetInfoTop reads the
                    // first row. Focus then moves to the product box, ready for barcode scans.
                    this.SetInfo();
                    this.txtSearchProd.Focus();
                }

            }

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }
        //--------------------------------------------------------------------------------

        /// <summary>
        /// 피킹리스트 상단 조회
        /// </summary>
        private void SetInfo()
        {
            // Header setup currently only fills the warehouse combo.
            this.SetInfoTop();
        }
        private void SetInfoTop()
        {
            // Every value here comes from the first detail row, so the warehouse and office shown
            // are those of that row's order.
            DataRow nRow = this.m_dtTable.Rows[0];
            bool bOutStock = true;
            // DBNull.ToString() returns an empty string, so a null out_stock takes the fallback
            // and preselects the login user's warehouse. Both branches list the warehouses of the
            // row's office (ocode).
            if (nRow["out_stock"] != null && nRow["out_stock"].ToString() != "")
            {
                FillComboBoxUtil.Fill(this.cmbStoreHouses,
                    StoreHousesTable.GetFillComboBoxData((int)nRow["ocode"]),
                    FillComboBoxUtil.TopItemType.NONE, GMod.ConvertToInt(nRow["out_stock"].ToString()));
                bOutStock = false;
            }
            if (bOutStock)
            {
                FillComboBoxUtil.Fill(this.cmbStoreHouses,
                    StoreHousesTable.GetFillComboBoxData((int)nRow["ocode"]),
                    FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);
            }
        }
        //--------------------------------------------------------------------------------

        /// <summary>
        /// 메인트리 조회(전체)
        /// </summary>
        private void SetTrvProdView()
        {
            string sql = string.Empty;

            #region 그리드 초기화
            // Bindings are cleared before the query, so a failed or skipped query leaves both
            // views empty rather than showing the previous list.
            this.dataGrid1.ItemsSource = null;
            this.trvProd.DataSource = null;
            this.m_dtTable_Tree = null;
            #endregion 그리드 초기화

            // The picking box is empty after a failed search or InitTable. In that case this
            // method only performs the clearing above.
            if (this.txtSearchPinkingNum.Text.ToString() != string.Empty)
            {
                sql = "SELECT";
                sql += " a.midx, a.picking_confirm_seq,";
                // Display label for one order group, for example "2번 [alias]" for the second order
                // in the list.
                sql += " CONCAT(a.picking_confirm_seq, '번 [', a.comp_alias, ']') AS group_name, a.ccode,";
                sql += " a.comp_name, a.comp_alias, a.pcode, a.pname,";
                sql += " a.pnorm, a.qty, a.color_name, a.goods_color";
                // When any line is unconfirmed, every summary row starts at 0 so that scans count
                // up from nothing. A fully confirmed list shows qtycheck equal to qty.
                if (this.m_bConfirmPoYn) //미확정 건인 경우
                {
                    sql += " , 0 AS qtycheck";
                }
                else                    //기확정 건인 경우
                {
                    sql += " ,  a.qty AS qtycheck";
                }


                // Grid mode numbers boxes with a running counter per summary row. Both columns
                // read the same counter value, so with three rows the start and end pairs are
                // (1,1), (2,2) and (3,3).
                if (this.m_bForeignYn)
                {
                    sql += " , @RBOXNUM:= @RBOXNUM + 1 AS packing_num";
                    sql += " , @RBOXNUM:= @RBOXNUM AS packing_num_end";
                }
                else
                {
                    // Tree mode has no box numbers and gets a constant sort column instead.
                    sql += " , 1 AS qtysort";
                }
                // Starting color for every summary row. BatchSetTreeTable replaces it with "Red"
                // once the row's count reaches qty.
                sql += " , '#FF5D6B99' AS colorchange";

                sql += " FROM(";
                sql += " SELECT";
                sql += " a.*,";
                // @RNUM goes up by one each time midx differs from the previous row's @RGRP. For
                // example, midx 10, 10, 12 give confirm sequences 1, 1, 2. PickingConfirm later
                // copies these numbers back to the detail rows.
                sql += " CASE WHEN @RGRP != a.midx THEN @RNUM:= @RNUM + 1 ELSE @RNUM END AS picking_confirm_seq,";
                // Stores the current midx for the next row's comparison. The dum column has no
                // other use.
                sql += " (@RGRP:= a.midx) as dum";
                sql += " FROM";
                sql += " (SELECT";
                sql += " m.midx, m.ccode, c.comp_name,";
                sql += " c.comp_alias, d.pcode, d.pname,";
                // Inner grouping: the quantity is summed over all lines of one order and product
                // for this picking number.
                sql += " d.pnorm, p.color_name, p.goods_color, SUM(d.qty) AS qty";
                sql += " FROM sale_ord_m AS m";
                sql += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
                sql += " INNER JOIN customers AS c ON m.ccode = c.code";
                sql += " INNER JOIN product_m AS p ON d.pcode = p.code";
                sql += " WHERE";
                sql = sql + " d.picking_num = '" + GMod.CnvSQLData(this.txtSearchPinkingNum.Text.ToString(), false) + "'";
                sql += " GROUP BY";
                // The stored picking_confirm_seq is also a grouping key, so the same product in
                // one order can give more than one summary row.
                sql += " m.midx, d.picking_confirm_seq,";
                sql += " m.ccode, c.comp_name, c.comp_alias, d.pcode, d.pname, d.pnorm, p.color_name, p.goods_color) AS a,";
                // This cross-joined derived table resets the sequence variables for each run of
                // the query.
                sql += " (SELECT @RNUM:= 0, @RGRP:= '') AS b) AS a";
                if (this.m_bForeignYn)
                {
                    // The box counter is only initialized in grid mode, where the packing columns
                    // use it.
                    sql += " , (SELECT @RBOXNUM:= 0) AS b";
                }
                sql += " ORDER BY a.picking_confirm_seq, a.midx";

                if (this.m_dtTable_Tree != null)
                {
                    this.m_dtTable_Tree.Dispose();
                }
                // The summary table is replaced, so row references held elsewhere, such as
                // m_SelectRow, point at the old table afterwards.
                this.m_dtTable_Tree = GVar.Db.GetDataTable(sql);

                //스캔그리드에 바인딩
                if (this.m_bForeignYn)
                {
                    // Grid mode binds the summary to the editable grid, where qtycheck and
                    // packing_num_end are changed by hand. Tree mode binds it to trvProd.
                    this.dataGrid1.ItemsSource = this.m_dtTable_Tree;
                }
                else
                {
                    this.trvProd.DataSource = this.m_dtTable_Tree;
                }
            }
        }
        //--------------------------------------------------------------------------------
        #endregion end of region PickingScan

        #region 스캔모드
        private void txtSearchProd_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the product box runs one scan.
            if (e.Key == Key.Return)
            {
                this.ProdScanProc();
            }
        }
        //--------------------------------------------------------------------------------
        /// <summary>
        /// 상품 스캔처리 프로시저
        /// </summary>
        private void ProdScanProc()
        {
            //미확정 건인 경우만
            if (this.m_bConfirmPoYn)
            {
                // Scans are only counted on a list with unconfirmed lines. After each scan,
                // CheckConfirmYn runs without its force prompt, so it only reports whether every
                // unconfirmed line is complete. Only then is the user asked to confirm.
                this.CheckScanProd();

                if (this.CheckConfirmYn())
                {
                    if (this.ShowConfirmDialog(1, "피킹 상품 전체가 스캔 되었습니다.확정처리 하시겠습니까?(Y,N)"))
                    {
                        this.PickingConfirm();
                    }
                }
            }
            else
            {
                // A fully confirmed list refuses further scans.
                MessageBox.Show("이미확정된 피킹리스트 입니다.", "확정");
            }
        }
        //--------------------------------------------------------------------------------

        private void txtSearchProdQty_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                double dQty;
                // Enter in the quantity box only scans when the box holds a non-zero number and a
                // barcode is present. For example, "abc" or "0" does nothing.
                if (double.TryParse(this.txtSearchProdQty.Text, out dQty) && dQty != 0 && this.txtSearchProd.Text != "")
                {
                    this.ProdScanProc();
                }
            }
        }
        //--------------------------------------------------------------------------------
        /// <summary>
        /// 상품 스캔처리
        /// </summary>
        private void CheckScanProd()
        {
            string sql = string.Empty;
            string strSql_Where = string.Empty;

            // Set when a matched product has no line in this picking list. It is reported only if
            // no overflow was seen.
            bool bNoFindCodeYn = false;         //출고대상상품이 아닌경우
            bool bNoFindChkYn = false;          //출고대상상품중 스캔수가 초과된경우
            string sNoScanPName = string.Empty;     //상품명

            // Units counted per scan, taken from the product's pack size for the barcode type.
            int iUseQty = 0;

            // Barcode kind from GetBcodeType: 0 piece or unmatched, 1 bowl, 2 box.
            int iScanNum = 1;

            #region 스캔갯수 설정
            // The quantity box overrides the per-barcode pack size. With 5 entered, 5 units are
            // added, whatever barcode type was scanned. A value of 0 means one scan of the
            // barcode's pack size. Non-numeric text counts as 0.
            double dPushScanQty;
            double.TryParse(this.txtSearchProdQty.Text, out dPushScanQty);
            double dScanqty = 1;
            // True when the quantity box holds a value. In that mode the pack-size multiplier is
            // always 1.
            bool bAddYn = false;
            if (dPushScanQty != 0)
            {
                dScanqty = dPushScanQty;
                bAddYn = true;
            }
            #endregion



            double dDataQty;
            double dScanQty;
            DataTable dtProdCode;



            #region 상품 스캔처리
            // Without a loaded list, or with a blank barcode, the box is cleared and nothing is
            // counted.
            if (this.m_dtTable == null)
            {
                this.txtSearchProd.Text = "";
                return;
            }
            if (this.m_dtTable.Rows.Count == 0)
            {
                this.txtSearchProd.Text = "";
                return;
            }
            if (this.txtSearchProd.Text.ToString().Trim() == "")
            {
                this.txtSearchProd.Text = "";
                return;
            }

            if (this.txtSearchProd.Text.ToString() != string.Empty)
            {
                sql = "";
                // SELECT문
                sql = "SELECT a.code, ";
                sql += " a.pce_bcode1, a.pce_bcode2, a.pce_bcode3, ";
                sql += " a.box_bcode1, a.box_bcode2, a.box_bcode3, ";
                sql += " a.bowl_bcode1, a.bowl_bcode2, a.bowl_bcode3, ";
                sql += " a.packqty, a.bowlpackqty ";
                // The add-on selects box slots 4–20, and bowl slots 4–20 only when bowl use is on.
                // Piece slots 4–20 are searched below but not selected, and GetBcodeType returns 0
                // for them, which is also the piece result.
                if (GVar.ConfigDB.AddonAllalor)
                {
                    for (int n = 4; n <= 20; n++)
                    {
                        sql += ", a.box_bcode" + n;
                        if (GVar.IsBowlUse)
                        {
                            sql += ", a.bowl_bcode" + n;
                        }
                    }
                }
                sql += " FROM product_m AS a";
                sql += " WHERE";
                // "1 = 1" lets the barcode group that follows begin with AND.
                sql += " 1 = 1";

                // WHRER문
                strSql_Where = "";
                // The bowl barcode columns are searched only when bowl use is on. Allalor adds
                // slots 4–20 for each barcode kind.
                if (!GVar.IsBowlUse)
                {
                    // Every slot is compared with the same trimmed text passed through CnvSQLData,
                    // the same form GetBcodeType compares against.
                    strSql_Where = strSql_Where + " AND ( a.pce_bcode1 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                    strSql_Where = strSql_Where + " OR a.pce_bcode2 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                    strSql_Where = strSql_Where + " OR a.pce_bcode3 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";

                    strSql_Where = strSql_Where + " OR a.box_bcode1 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                    strSql_Where = strSql_Where + " OR a.box_bcode2 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                    strSql_Where = strSql_Where + " OR a.box_bcode3 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        strSql_Where = strSql_Where + " OR a.pce_bcode4 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode5 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode6 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode7 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode8 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode9 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode10 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode11 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode12 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode13 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode14 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode15 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode16 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode17 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode18 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode19 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode20 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        //BOX
                        strSql_Where = strSql_Where + " OR a.box_bcode4 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode5 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode6 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode7 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode8 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode9 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode10 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode11 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode12 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode13 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode14 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode15 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode16 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode17 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode18 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode19 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode20 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                    }

                    // Closes the OR group, so the product may match on any one barcode slot.
                    strSql_Where += ")";
                }
                else
                {
                    // Bowl-use variant: the same piece and box slots plus the bowl slots.
                    strSql_Where = strSql_Where + " AND ( a.pce_bcode1 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                    strSql_Where = strSql_Where + " OR a.pce_bcode2 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                    strSql_Where = strSql_Where + " OR a.pce_bcode3 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";

                    strSql_Where = strSql_Where + " OR a.box_bcode1 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                    strSql_Where = strSql_Where + " OR a.box_bcode2 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                    strSql_Where = strSql_Where + " OR a.box_bcode3 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";

                    strSql_Where = strSql_Where + " OR a.bowl_bcode1 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                    strSql_Where = strSql_Where + " OR a.bowl_bcode2 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                    strSql_Where = strSql_Where + " OR a.bowl_bcode3 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        strSql_Where = strSql_Where + " OR a.pce_bcode4 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode5 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode6 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode7 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode8 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode9 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode10 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode11 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode12 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode13 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode14 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode15 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode16 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode17 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode18 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode19 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.pce_bcode20 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        //BOX
                        strSql_Where = strSql_Where + " OR a.box_bcode4 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode5 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode6 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode7 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode8 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode9 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode10 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode11 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode12 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode13 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode14 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode15 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode16 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode17 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode18 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode19 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.box_bcode20 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        //BOWL
                        strSql_Where = strSql_Where + " OR a.bowl_bcode4 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.bowl_bcode5 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.bowl_bcode6 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.bowl_bcode7 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.bowl_bcode8 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.bowl_bcode9 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.bowl_bcode10 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.bowl_bcode11 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.bowl_bcode12 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.bowl_bcode13 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.bowl_bcode14 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.bowl_bcode15 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.bowl_bcode16 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.bowl_bcode17 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.bowl_bcode18 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.bowl_bcode19 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        strSql_Where = strSql_Where + " OR a.bowl_bcode20 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                    }
                    strSql_Where += ")";
                }
                sql = sql + strSql_Where;
                // Several products can share a barcode, so this can return more than one row. Each
                // is handled in the loop below.
                dtProdCode = GVar.Db.GetDataTable(sql);
                // A null result clears the box and stops without a message.
                if (dtProdCode == null)
                {
                    this.txtSearchProd.Text = "";
                    return;
                }
                // When no barcode matches, the typed text goes to a product find window. Which of
                // the two windows opens depends on a PC setting read as a bool. Text there that is
                // not "True" or "False" makes bool.Parse throw.
                if (dtProdCode.Rows.Count == 0)
                {
                    //상품조회
                    dtProdCode = null;
                    if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                    {
                        ProductFindWindow.Params param = new ProductFindWindow.Params(this.txtSearchProd.Text == null ? string.Empty : this.txtSearchProd.Text.ToString());
                        param.Ocode = GVar.LoginUser.OfficeCode;
                        param.IsAllowMultiSelect = false;
                        // Single selection only. The chosen product row replaces the barcode
                        // result and goes through the same matching below.
                        dtProdCode = TableBase.ShowMuitiFindWindow(new ProductTable.DataFind(), param, Window.GetWindow(this));
                    }
                    else
                    {
                        ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params(this.txtSearchProd.Text == null ? string.Empty : this.txtSearchProd.Text.ToString());
                        param.Ocode = GVar.LoginUser.OfficeCode;
                        param.IsAllowMultiSelect = false;

                        dtProdCode = TableBase.ShowMuitiFindWindow(new ProductTable.DataFind(), param, Window.GetWindow(this));
                    }
                    // A null result from the find window clears the box and stops.
                    if (dtProdCode == null)
                    {
                        this.txtSearchProd.Text = "";
                        return;
                    }
                }

                // An empty table can only come from the find window here. It gets the "no product
                // for this barcode" notice.
                if (dtProdCode.Rows.Count > 0)
                {
                    bNoFindCodeYn = false;
                    bNoFindChkYn = false;
                    sNoScanPName = string.Empty;

                    // The flags and name are reset once before the loop. A product later in the
                    // loop can still set them, and its messages show after the loop.
                    for (int j = 0; j < dtProdCode.Rows.Count; j++)
                    {
                        DataRow nProdRow = dtProdCode.Rows[j];
                        // The barcode kind is decided per matched product, because different
                        // products may hold the same code in different slot kinds.
                        iScanNum = GetBcodeType(nProdRow);

                        sNoScanPName = "";
                        strSql_Where = "";
                        strSql_Where = strSql_Where + " pcode = " + nProdRow["code"].ToString();
                        // Lines of the loaded list for this product, ordered by midx. The first
                        // order in midx order that has room receives the scan.
                        DataRow[] dr_filterProd = this.m_dtTable.Select(strSql_Where, "midx ASC");
                        if (dr_filterProd.Length != 0)
                        {
                            // The status label is cleared here. BatchSetTreeTable refills it when
                            // a scan is accepted.
                            this.txt_Information.Content = "";

                            //스캔상태
                            for (int i = 0; i < dr_filterProd.Length; i++)
                            {
                                DataRow nRow = dr_filterProd[i];
                                // All lines of the same order and product. The totals below are
                                // summed over them, because one order can carry the product on
                                // several lines.
                                DataRow[] dr_filter = this.m_dtTable.Select(" pcode = " + nProdRow["code"].ToString() + " AND midx = " + nRow["midx"].ToString(), "midx ASC");


                                // For example, lines with qty 3 and 2 and qtycheck 3 and 0 give
                                // dScanQty 3 and dDataQty 5.
                                dScanQty = 0;
                                dDataQty = 0;

                                for (int x = 0; x < dr_filter.Length; x++)
                                {
                                    dScanQty = dScanQty + double.Parse(dr_filter[x]["qtycheck"].ToString());
                                    dDataQty = dDataQty + double.Parse(dr_filter[x]["qty"].ToString());
                                }


                                // A line already at its qty is marked as overflow, and the loop
                                // goes on to the next line. An accepted scan later in the loop
                                // returns before that flag is shown.
                                if (nRow["qty"].ToString() != nRow["qtycheck"].ToString())                 //스캔수량이 체크수량보다 작을때 만 처리
                                {
                                    // Finds the same DataRow object in the table by reference, so
                                    // nRow1 is the row being checked.
                                    for (int k = 0; k < this.m_dtTable.Rows.Count; k++)
                                    {
                                        DataRow nRow1 = this.m_dtTable.Rows[k];

                                        if ((object)nRow == (object)nRow1) //일치하는 건
                                        {
                                            if (int.Parse(nRow["qtycheck"].ToString()) != int.Parse(nRow["qty"].ToString()))
                                            {

                                                if (!bAddYn)
                                                {
                                                    // Bowl barcodes use bowlpackqty and box barcodes use
                                                    // packqty. Pieces, and codes GetBcodeType could not
                                                    // place, count as 1.
                                                    if (iScanNum == 1)
                                                    {
                                                        iUseQty = int.Parse(nProdRow["bowlpackqty"].ToString());
                                                    }
                                                    else if (iScanNum == 2)
                                                    {
                                                        iUseQty = int.Parse(nProdRow["packqty"].ToString());
                                                    }
                                                    else
                                                    {
                                                        iUseQty = 1;
                                                    }

                                                    // A pack size of 0 counts as 1, so a product with no
                                                    // pack size still moves by one unit.
                                                    if (iUseQty == 0)
                                                    {
                                                        iUseQty = 1;
                                                    }
                                                }
                                                else
                                                {
                                                    // With an explicit quantity the typed value is
                                                    // itself the unit count. For example, 5 adds 5 units
                                                    // even for a box barcode.
                                                    iUseQty = 1;
                                                }

                                                if (!bAddYn)
                                                {
                                                    // The check is against the totals of this order and
                                                    // product. For example, with dScanQty 3 and dDataQty
                                                    // 5, a box scan with packqty 12 gives 3 + 12 > 5. It
                                                    // is marked as overflow and the next order with the
                                                    // product is tried.
                                                    if (dScanQty + (dScanqty * iUseQty) > dDataQty)
                                                    {
                                                        bNoFindChkYn = true;
                                                        sNoScanPName = nRow["pname"].ToString() + " " + nRow["pnorm"].ToString();

                                                    }
                                                    else
                                                    {
                                                        // Without an explicit quantity, the amount is spread
                                                        // over the order's lines that have room. AcceptChanges
                                                        // keeps the row
                                                        // Unchanged, because these counts are never saved as
                                                        // table edits.
                                                        if (dr_filter.Length > 1)
                                                        {
                                                            // Units are spread one at a time over lines that
                                                            // still have room, in the Select's midx order.
                                                            this.MutilScanProdProc(dr_filter, dScanqty * iUseQty);
                                                        }
                                                        else
                                                        {
                                                            // With a single line the whole amount goes straight
                                                            // onto it.
                                                            nRow1["qtycheck"] = int.Parse(nRow1["qtycheck"].ToString()) + (dScanqty * iUseQty);
                                                            nRow1.AcceptChanges();
                                                        }
                                                        // Refreshes the summary row for this order and
                                                        // product, its color and the status label.
                                                        this.BatchSetTreeTable(nRow1);

                                                        // Clears both inputs and returns, so one scan fills
                                                        // at most one order. The quantity box goes back to
                                                        // "0", which means a plain scan next time.
                                                        this.txtSearchProd.Text = "";
                                                        this.txtSearchProdQty.Text = "0";
                                                        return;
                                                    }
                                                }
                                                else
                                                {
                                                    // Same limit as above. Because iUseQty is 1 in this
                                                    // mode, dScanqty is the full amount added.
                                                    if (dScanQty + (dScanqty * iUseQty) > dDataQty)
                                                    {
                                                        bNoFindChkYn = true;
                                                        sNoScanPName = nRow["pname"].ToString() + " " + nRow["pnorm"].ToString();
                                                    }
                                                    else
                                                    {

                                                        // Several lines: the typed quantity is spread over
                                                        // them one unit at a time.
                                                        if (dr_filter.Length > 1)
                                                        {
                                                            this.MutilScanProdProc(dr_filter, dScanqty);

                                                            this.BatchSetTreeTable(nRow1);

                                                            this.txtSearchProd.Text = "";
                                                            this.txtSearchProdQty.Text = "0";
                                                            return;
                                                        }
                                                        else
                                                        {
                                                            // One line: the typed quantity goes onto it
                                                            // directly.
                                                            nRow1["qtycheck"] = int.Parse(nRow1["qtycheck"].ToString()) + (dScanqty * iUseQty);
                                                            nRow1.AcceptChanges();
                                                            this.BatchSetTreeTable(nRow1);

                                                            this.txtSearchProd.Text = "";
                                                            this.txtSearchProdQty.Text = "0";
                                                            return;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // The line is already full, so its name is kept for the
                                    // overflow message.
                                    bNoFindChkYn = true;
                                    sNoScanPName = nRow["pname"].ToString() + " " + nRow["pnorm"].ToString();
                                }
                            }
                        }
                        else
                        {
                            // The barcode matched a product, but this picking list has no line for
                            // it.
                            bNoFindCodeYn = true;
                        }
                    }
                }
                else
                {
                    this.ShowConfirmDialog(4, "스캔된 바코드의 상품이 없습니다.");
                }


                // An overflow message takes precedence over the not-in-list message. It names the
                // last line that overflowed.
                if (bNoFindChkYn)
                {
                    this.ShowConfirmDialog(4, "[" + sNoScanPName + "] 상품의 스캔이 초과 되었습니다.");
                }
                else if (bNoFindCodeYn)
                {
                    this.ShowConfirmDialog(4, "출고 대상 상품이 아닙니다.");
                }

                // Reached only when no scan was accepted, because accepted scans return earlier.
                // The barcode box is cleared either way.
                this.txtSearchProd.Text = "";
            }
            #endregion
        }
        /// <summary>
        /// 상품바코드 스캔갯수에따른 스캔갯수 적용
        /// </summary>
        /// <param name="_FilterRows_Midx"></param>
        /// <param name="_dScanQty"></param>
        private void MutilScanProdProc(DataRow[] _FilterRows_Midx, double _dScanQty)
        {
            // Each pass adds one unit to the first line whose qtycheck is still below qty. A
            // fractional amount rounds the pass count up, for example 2.5 runs 3 passes. Passes
            // that find no line with room add nothing.
            for (int i = 0; i < _dScanQty; i++)
            {
                for (int k = 0; k < _FilterRows_Midx.Length; k++)
                {
                    // For example, lines with qty 2 and 3 and qtycheck 2 and 0, given 2 units, end
                    // at 2 and 2. The first line is already full.
                    if (int.Parse(_FilterRows_Midx[k]["qtycheck"].ToString()) != int.Parse(_FilterRows_Midx[k]["qty"].ToString())
                        && int.Parse(_FilterRows_Midx[k]["qtycheck"].ToString()) + 1 <= int.Parse(_FilterRows_Midx[k]["qty"].ToString()))
                    {
                        // AcceptChanges keeps these in-memory counts from showing as pending table
                        // edits.
                        _FilterRows_Midx[k]["qtycheck"] = int.Parse(_FilterRows_Midx[k]["qtycheck"].ToString()) + 1;
                        _FilterRows_Midx[k].AcceptChanges();
                        break;
                    }
                }
            }
        }

        //전체완료체크

        private bool CheckConfirmYn(bool _bNoConfIrmMsgYn = false)
        {
            // Starts true, so a list whose unconfirmed lines are all complete, or one with no
            // unconfirmed lines, counts as complete.
            bool bNoFindYn = true;
            string sPName = string.Empty;
            string sMessagebox = string.Empty;

            sMessagebox = "아직 스캔처리가되지 않은 상품이 있습니다.\n\n강제스캔을 처리하시겠습니까?";

            #region 데이타 테이블 체크
            // With no list loaded there is nothing to confirm, so the result is false.
            if (this.m_dtTable == null)
            {
                return false;
            }
            if (this.m_dtTable.Rows.Count == 0)
            {
                return false;
            }

            // Only the first incomplete unconfirmed line is inspected, and the loop breaks there.
            // Confirmed lines never block completion.
            foreach (DataRow nRow in this.m_dtTable.Rows)
            {
                if (int.Parse(nRow["picking_confirm"].ToString()) == 0 //미확정건인경우에만
                    && double.Parse(nRow["qty"].ToString()) != double.Parse(nRow["qtycheck"].ToString()))
                {
                    bNoFindYn = false;
                    // The scan path calls this without the flag, so an incomplete list just
                    // returns false with no prompt. btnConfirm_Click passes true to offer a forced
                    // count.
                    if (_bNoConfIrmMsgYn)
                    {
                        MessageBoxResult MsgResultValue = MessageBox.Show(sMessagebox, "강제스캔", MessageBoxButton.YesNo, MessageBoxImage.Question);

                        if (MsgResultValue == MessageBoxResult.Yes)
                        {
                            // Choosing Yes fills every incomplete line through CheckCompulsion and
                            // reports the list as complete.
                            this.CheckCompulsion();
                            bNoFindYn = true;
                        }
                        else
                        {
                            // Choosing No names the customer and product of the first short line
                            // and returns false.
                            sPName = "[" + nRow["comp_name"].ToString() + "] 고객 ";
                            sPName = sPName + "[" + nRow["pname"].ToString() + "] 상품 수캔이 부족합니다.";
                            sPName = sPName + "다시 확인해 주십시오.";

                            this.ShowConfirmDialog(4, sPName);
                        }


                    }
                    break;
                }
            }
            #endregion

            return bNoFindYn;
        }
        /// <summary>
        /// 강제 스캔 체크
        /// </summary>
        private void CheckCompulsion()
        {
            #region 데이타 테이블 체크
            if (this.m_dtTable == null)
            {
                return;
            }
            if (this.m_dtTable.Rows.Count == 0)
            {
                return;
            }

            // The progress range is the full row count. Increase runs once per row, whether or not
            // the row needed filling.
            ProgressDialog progress = new ProgressDialog();
            progress.Show(this.Owner, "강제스캔 처리중...", m_dtTable.Rows.Count);



            foreach (DataRow nRow in this.m_dtTable.Rows)
            {
                // Only unconfirmed lines whose count differs from qty are set, each straight to
                // its full qty.
                if (int.Parse(nRow["picking_confirm"].ToString()) == 0 //미확정건인경우에만
                        && double.Parse(nRow["qty"].ToString()) != double.Parse(nRow["qtycheck"].ToString()))
                {
                    nRow["qtycheck"] = nRow["qty"];
                    // The summary is refreshed per filled row. In tree mode that rebinds trvProd
                    // each time.
                    this.BatchSetTreeTable(nRow);
                }
                progress.Increase();
            }

            progress.Close();
            #endregion
        }




        /// <summary>
        /// 상품바코드 스캔 구분
        /// </summary>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        private int GetBcodeType(DataRow _nRow)
        {
            // Piece barcodes and unmatched codes both give 0. Allalor box and bowl slots 4–20 are
            // compared after slots 1–3. The input runs through the same
            // CnvSQLData as the query text, so the two compare on equal terms.
            int iRtn = 0;
            string sScanItem = string.Empty;
            sScanItem = GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false);
            // Result codes: 0 for a piece barcode or no match, 2 for a box barcode, 1 for a bowl
            // barcode. The first slot that matches decides, so a code stored as both piece and box
            // counts as a piece.
            if (_nRow["pce_bcode1"].ToString() == sScanItem)
            {
                iRtn = 0;
            }
            else if (_nRow["pce_bcode2"].ToString() == sScanItem)
            {
                iRtn = 0;
            }
            else if (_nRow["pce_bcode3"].ToString() == sScanItem)
            {
                iRtn = 0;
            }
            else if (_nRow["box_bcode1"].ToString() == sScanItem)
            {
                iRtn = 2;
            }
            else if (_nRow["box_bcode2"].ToString() == sScanItem)
            {
                iRtn = 2;
            }
            else if (_nRow["box_bcode3"].ToString() == sScanItem)
            {
                iRtn = 2;
            }
            else if (_nRow["bowl_bcode1"].ToString() == sScanItem)
            {
                iRtn = 1;
            }
            else if (_nRow["bowl_bcode2"].ToString() == sScanItem)
            {
                iRtn = 1;
            }
            else if (_nRow["bowl_bcode3"].ToString() == sScanItem)
            {
                iRtn = 1;
            }
            else if (GVar.ConfigDB.AddonAllalor)
            {
                // Box slot n is tested before bowl slot n. The loop stops at the first match.
                for (int n = 4; n <= 20; n++)
                {
                    // The Contains checks cover bowl slots 4–20, which the barcode query only
                    // selects with bowl use on, and rows from the find window.
                    if (_nRow.Table.Columns.Contains("box_bcode" + n) && _nRow["box_bcode" + n].ToString() == sScanItem)
                    {
                        iRtn = 2;
                        break;
                    }
                    if (_nRow.Table.Columns.Contains("bowl_bcode" + n) && _nRow["bowl_bcode" + n].ToString() == sScanItem)
                    {
                        iRtn = 1;
                        break;
                    }
                }
            }
            return iRtn;
        }
        //---------------------------------------------------------------
        /// <summary>
        /// 트리테이블 계산처리
        /// </summary>
        /// <param name="_nRow"></param>
        private void BatchSetTreeTable(DataRow _nRow)
        {
            string strSql_Where = string.Empty;
            double dSum_qty = 0;


            // The count is summed over all detail lines of this order and product, because one
            // summary row stands for all of them.
            DataRow[] dr_filter_Main = this.m_dtTable.Select(" midx = " + _nRow["midx"].ToString() + " AND pcode = " + _nRow["pcode"].ToString());
            if (dr_filter_Main.Length == 0)
            {
                return;
            }

            for (int i = 0; i < dr_filter_Main.Length; i++)
            {
                dSum_qty = dSum_qty + double.Parse(dr_filter_Main[i]["qtycheck"].ToString());
            }



            // The summary row is found by midx and pcode. Only the first match is updated.
            if (this.m_dtTable_Tree.Rows.Count > 0)
            {
                #region 변경사항 저장
                strSql_Where = string.Empty;
                strSql_Where = strSql_Where + " midx = " + _nRow["midx"].ToString();
                strSql_Where = strSql_Where + " AND pcode = " + _nRow["pcode"].ToString();

                DataRow[] dr_filterRow = this.m_dtTable_Tree.Select(strSql_Where);
                if (dr_filterRow.Length != 0)
                {
                    // For example, detail counts 2 and 3 set the summary qtycheck to 5. When its
                    // text equals qty's text, the row's color turns "Red" to show it is complete.
                    dr_filterRow[0]["qtycheck"] = dSum_qty;
                    //체크로끝난경우 다시 색반영
                    if (dr_filterRow[0]["qtycheck"].ToString() == dr_filterRow[0]["qty"].ToString())
                    {
                        dr_filterRow[0]["colorchange"] = "Red";
                    }

                    // Accepted so the grid does not hold the change as an edit.
                    dr_filterRow[0].AcceptChanges();

                    // Shows which order group got the last scan, in the same "seq번 [alias]" form
                    // as group_name.
                    this.txt_Information.Content = dr_filterRow[0]["picking_confirm_seq"].ToString() + "번 [" + _nRow["comp_alias"].ToString() + "]";
                }
                #endregion 변경사항 저장
            }


            #region 스프레드 재설정
            // The tree view is rebound to pick up the new values. Grid mode relies on the grid's
            // binding to the same table.
            if (!this.m_bForeignYn)
            {
                this.trvProd.DataSource = null;
                this.trvProd.DataSource = this.m_dtTable_Tree;
            }
            #endregion 그리드 재설정
        }
        //-----------------------------------------------------------------------

        #endregion

        #region 피킹확정
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Handles the Click event of the btnConfirm control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // An unconfirmed list asks about a forced count if lines are short, then asks to
            // confirm. Declining either prompt leaves the list as it is.
            if (this.m_bConfirmPoYn)
            {
                if (this.CheckConfirmYn(true))
                {
                    if (this.ShowConfirmDialog(1, "피킹 상품 전체가 스캔 되었습니다.확정처리 하시겠습니까?(Y,N)"))
                    {
                        this.PickingConfirm();
                    }
                }
            }
            else
            {
                // A null summary means nothing has been loaded. Otherwise the loaded list is
                // already fully confirmed.
                if (this.m_dtTable_Tree == null)
                {
                    MessageBox.Show("확정처리할 피킹리스트를 스캔하여 주십시오.", "확정");
                    this.txtSearchPinkingNum.Focus();
                    return;
                }
                else
                {
                    MessageBox.Show("이미확정된 피킹리스트 입니다.", "확정");
                }
            }
        }
        //--------------------------------------------------------------------------------


        /// <summary>
        /// 확인창 호출
        /// </summary>
        /// <param name="_iType"></param>
        /// <param name="_sMsg"></param>
        /// <returns></returns>
        private bool ShowConfirmDialog(int _iType, string _sMsg)
        {
            // Calls that pass 1 use the result as a yes/no answer. Calls that pass 4 ignore it.
            // The dialog's owner is this window's owner, not this window.
            AllalorPickingConfirmDialog dialog = new AllalorPickingConfirmDialog(_iType, _sMsg, "") { Owner = this.Owner };
            // A false or null DialogResult both count as No.
            if (dialog.ShowDialog() != true)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 피킹확정
        /// </summary>
        private void PickingConfirm()
        {
            string sMidx = string.Empty;

            bool bOk = true;
            int iVal = 0;

            #region 마스터 정보 동일건 확정번호 채번
            // Copies each order's computed picking_confirm_seq onto all its detail lines before
            // they are written. For example, midx 10 with summary seq 1 gives every midx 10 line
            // seq 1. Repeat summary rows for the same order write the same value again.
            foreach (DataRow nRow in this.m_dtTable_Tree.Rows)
            {
                DataRow[] dr_filter_Tree = this.m_dtTable.Select(" midx = " + nRow["midx"].ToString());
                if (dr_filter_Tree.Length != 0)
                {
                    iVal = 0;
                    for (; iVal < dr_filter_Tree.Length; iVal++)
                    {
                        dr_filter_Tree[iVal]["picking_confirm_seq"] = int.Parse(nRow["picking_confirm_seq"].ToString());

                        // Accepted so the copied numbers are not left as pending edits on the
                        // rows.
                        dr_filter_Tree[iVal].AcceptChanges();
                    }
                }
            }
            #endregion

            ProgressDialog progress = new ProgressDialog();

            progress.Show(Application.Current.MainWindow, "확정처리 진행중..", double.Parse(this.m_dtTable.Rows.Count.ToString()));
            foreach (DataRow nRow in this.m_dtTable.Rows)
            {
                // Lines are written one at a time. The first failure stops the loop, and lines
                // written before it stay written.
                if (!this.m_dbDet.PickingConfirmUpdate(nRow))
                {
                    bOk = false;
                    break;
                }

                progress.Increase();
            }
            progress.Close();
            // On failure the list stays loaded, so confirming can be tried again.
            if (!bOk)
            {
                MessageBox.Show("확정처리 중 오류가 발생하였습니다.\n다시 시도하여 주십시오.", "확인");
                return;
            }
            else
            {
                //일괄완납
                if (this.chkExportToSaleAll.IsChecked == true)
                {
                    // Export runs before InitTable because it reads m_dtTable. It only runs when
                    // every line was confirmed and the checkbox is on.
                    this.ExportToSaleAll();
                }
                FloatMsg.Show("확정처리가 되었습니다.", this, false, 1000);

                // The picking number is read before InitTable clears the box, so the caller still
                // receives it.
                sMidx = this.txtSearchPinkingNum.Text.ToString();
                this.InitTable();

                if (this.CallerHandler != null)
                {
                    this.CallerHandler(sMidx, SaveMode.EDIT);
                }

            }
        }
        //--------------------------------------------------------------------------------
        private void chkExportToSaleAll_Click(object sender, RoutedEventArgs e)
        {
            // Saves the state as "True" or "False", the text Window_Loaded compares against.
            m_cfgForm.SetValue("chkExportToSaleAll", this.chkExportToSaleAll.IsChecked.ToString());
        }

        #region 일괄 완납 처리
        /// <summary>
        /// 일괄 완납 처리
        /// </summary>
        private void ExportToSaleAll()
        {

            ProgressDialog progress = new ProgressDialog();
            progress.Show(Application.Current.MainWindow, "일괄완납 진행중..", double.Parse(this.m_dtTable.Rows.Count.ToString()));


            int iRow;
            DataRow nRow_Ord;
            // Only lines with a remaining quantity at load time go to BatchSale. Per-line messages
            // are suppressed, and a failing line does not stop the others.
            for (iRow = 0; iRow < this.m_dtTable.Rows.Count; iRow++)
            {
                nRow_Ord = this.m_dtTable.Rows[iRow] as DataRow;
                if (int.Parse(nRow_Ord["non_qty"].ToString()) > 0)
                {
                    this.BatchSale(nRow_Ord, false);
                }
                progress.Increase();
            }
            progress.Close();

        }
        //--------------------------------------------------------------------------------
        /// <summary>
        /// 완납
        /// </summary>
        /// <param name="_nRow"></param>
        /// <param name="_bMsgYn"></param>
        private void BatchSale(DataRow _nRow, bool _bMsgYn = true)
        {
            int iSaleMidx = -1;
            int iSaleSeq = -1;
            DataRow nRowSaleMst = null;
            // The date picker sets the sale deal date. The warehouse combo must have an int value
            // selected, because of the cast.
            DateTime destDate = this.dtpDate.DateTime;
            int scode = (int)this.cmbStoreHouses.SelectedValue;

            if ((double)_nRow["non_qty"] > 0)
            {
                // Reuses the sale master already made for this order on this date, when
                // GetSaleMidx finds one. Otherwise a new master is inserted.
                nRowSaleMst = this.GetSaleMidx(_nRow);
                if (nRowSaleMst == null)
                {
                    TableBase dbMst = new SaleMstTable(GVar.Db, BizMode.SALE);
                    DataTable dtMst = null;
                    if (nRowSaleMst == null)
                    {
                        dtMst = GVar.Db.GetEmptyDataTable(dbMst.TableName);
                        nRowSaleMst = dbMst.GetNewRow(dtMst);
                        // Returns -1 when validation or insert fails. The master has already shown
                        // any message, so this line is skipped quietly.
                        iSaleMidx = this.ExportToSaleMaster(dbMst, nRowSaleMst, destDate, int.Parse(_nRow["ccode"].ToString()), int.Parse(_nRow["ocode"].ToString()), _nRow);
                        if (iSaleMidx == -1)
                        {
                            return;
                        }
                    }
                }
                else
                {
                    iSaleMidx = int.Parse(nRowSaleMst["midx"].ToString());
                }

                SaleDetTable dbSaleDet = null;
                DataTable dtDet = null;

                dbSaleDet = new SaleDetTable(GVar.Db, BizMode.SALE);
                dtDet = GVar.Db.GetEmptyDataTable(dbSaleDet.TableName);

                StringBuilder sb = new StringBuilder();
                // The order line is queried again for its current remainder. A line with nothing
                // left returns no row and is skipped.
                sb.Append(this.GetSqlSelect_Ord());
                sb.AppendFormat(" where a.midx={0} and a.seq={1} and ABS(qty) - ABS(out_tot_qty) > 0", _nRow["midx"].ToString(), _nRow["seq"].ToString());
                sb.Append(" order by a.seq");
                string sql = sb.ToString();

                DataTable nRows = GVar.Db.GetDataTable(sql);
                // Exactly one row is expected for one midx and seq. Any other count skips the line
                // with no message.
                if (nRows != null && nRows.Rows.Count == 1)
                {
                    DataRow nRow = nRows.Rows[0];
                    // The sale quantity is the line's current remainder, qty minus out_tot_qty,
                    // not the scanned count.
                    double qty = (double)nRow["remainder_qty"];

                    // Seq 0 is passed into the insert. The real seq is read back from the inserted
                    // row below.
                    iSaleSeq = 0;

                    DataRow nRow_SaleOrder = dbSaleDet.GetNewRow(dtDet);
                    if (!this.ExportToSaleDetail(iSaleSeq, nRow, nRow_SaleOrder, nRowSaleMst, dbSaleDet, qty, scode, _nRow))
                    {
                        MessageBox.Show("주문번호 :  [" + _nRow["midx"].ToString() + "], 주문상세번호 [" + _nRow["seq"].ToString() + "] 완납처리시 오류발생", "확인");
                        return;
                    }



                    // The in-memory line is marked as delivered, so later reads show no remaining
                    // quantity.
                    _nRow["qtycheck"] = 0;
                    _nRow["non_qty"] = 0;
                    _nRow["delivery_qty"] = (double)_nRow["delivery_qty"] + qty;
                    _nRow.AcceptChanges();

                    // The seq the insert assigned links the delivery record to this sale line.
                    iSaleSeq = (int)nRow_SaleOrder["seq"];

                    // Records the delivery against the order line with the sale master and seq. A
                    // result of 0 or less ends this line without a message.
                    if (this.m_dbDet.OrderDelivery(nRow, qty, OrderProceedType.Delivery, destDate, string.Empty, iSaleMidx, iSaleSeq) <= 0)
                    {
                        return;
                    }

                    if (_bMsgYn)
                    {
                        FloatMsg.Show("완납이 처리되었습니다.", this, false, 1000);
                    }
                }
            }
        }

        /// <summary>
        /// 일괄판매 저장처리
        /// </summary>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        private DataRow GetSaleMidx(DataRow _nRow)
        {

            StringBuilder sb = new StringBuilder();
            TableBase dbSaleOrderSub = new SaleOrderSubDetTable(GVar.Db, BizMode.SALE);

            // Latest sale master made from this order on the chosen date with dealtype 0.
            sb.Append("SELECT MAX(sd.dest_midx)");
            sb.AppendFormat(" FROM {0} sd", dbSaleOrderSub.TableName);
            sb.AppendFormat(" WHERE sd.midx = {0}", _nRow["midx"]);
            sb.AppendFormat(" AND sd.dealdate = '{0}'", this.dtpDate.DateText);
            sb.Append(" AND sd.dealtype = 0");
            object maxResult = GVar.Db.ExecuteScalarObject(sb.ToString());
            // No earlier sale (null, DBNull or 0) means a new master is needed.
            if (maxResult == null || maxResult == DBNull.Value || (int)maxResult == 0)
            {
                return null;
            }

            TableBase dbMst = new SaleMstTable(GVar.Db, BizMode.SALE);

            sb.Clear();
            // The master is fetched only if it still matches the date, customer and office, came
            // from one of the two input paths, and has receipt_yn 0. If not, the row lookup finds
            // nothing and BatchSale makes a new master.
            sb.AppendFormat("SELECT * FROM {0}", dbMst.TableName);
            sb.AppendFormat(" WHERE midx = {0}", maxResult);
            sb.AppendFormat(" AND dealdate = '{0}'", this.dtpDate.DateText);
            sb.AppendFormat(" AND ccode = {0}", _nRow["ccode"]);
            sb.AppendFormat(" AND ocode = {0}", _nRow["ocode"]);
            sb.AppendFormat(" AND input_type IN ({0}, {1})", (int)DataInputPath.DATA_OUTPUT_PRINT, (int)DataInputPath.ORDER_EXPORT);
            sb.Append(" AND receipt_yn = 0");
            return GVar.Db.GetDataRow(sb.ToString());
        }

        /// <summary>
        /// 신규 판매주문 마스터 생성
        /// </summary>
        /// <param name="_dbMst"></param>
        /// <param name="_dtRowMst"></param>
        /// <param name="_destDate"></param>
        /// <param name="_ccode"></param>
        /// <param name="_ocode"></param>
        /// <returns></returns>
        private int ExportToSaleMaster(TableBase _dbMst, DataRow _dtRowMst, DateTime _destDate, int _ccode, int _ocode, DataRow _nRow)
        {
            // Only header fields are set here. Everything else keeps the values that GetNewRow
            // gave the empty-table row.
            _dtRowMst["dealdate"] = _destDate;
            _dtRowMst["ccode"] = _ccode;
            _dtRowMst["ocode"] = _ocode;
            _dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowMst["remarks"] = "";
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // When validation fails, the table's own message is shown if it has one, otherwise a
            // general resource message. -1 tells BatchSale to skip this line.
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show("주문번호 :  [" + _nRow["midx"].ToString() + "], 주문상세번호 [" + _nRow["midx"].ToString() + "] - " + _dbMst.LastInvalidErrMessage, "확인");
                }
                else
                {
                    MessageBox.Show("주문번호 :  [" + _nRow["midx"].ToString() + "], 주문상세번호 [" + _nRow["midx"].ToString() + "] - " + Properties.Resources.Str03985, "확인");
                }
                return -1;
            }

            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return -1;
            }

            // The midx is read back from the row after InsertRow, which therefore has to fill it
            // in.
            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// 신규 판매주문 상세생성
        /// </summary>
        /// <param name="_saleSeq"></param>
        /// <param name="_dtRowSourceDet"></param>
        /// <param name="_dtRowSaleDet"></param>
        /// <param name="_dtRowSaleMst"></param>
        /// <param name="_dbSaleDet"></param>
        /// <param name="_qty"></param>
        /// <param name="_scode"></param>
        /// <returns></returns>
        private bool ExportToSaleDetail(int _saleSeq, DataRow _dtRowSourceDet, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst,
            SaleDetTable _dbSaleDet, double _qty, int _scode, DataRow _nRow)
        {
            // These twelve fields are copied as they are from the re-queried order line, so price,
            // amounts and tax type follow the order.
            string[] fieldNames = new string[] { "pcode", "pname", "pnorm", "price", "sup_amt", "vat", "dc", "tot_amt", "tax_type", "box_qty"
                                        , "pce_qty", "remarks" };
            for (int i = 0; i < fieldNames.Length; i++)
            {
                _dtRowSaleDet[fieldNames[i]] = _dtRowSourceDet[fieldNames[i]];
            }
            // Links the line to its master. The quantity is the remainder BatchSale passed in, and
            // scode is the selected warehouse.
            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["seq"] = _saleSeq;
            _dtRowSaleDet["qty"] = _qty;
            _dtRowSaleDet["scode"] = _scode;
            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

            // The consignee columns exist in the source row only when GetSqlSelect_Ord joined the
            // master under the same flag, so both checks must stay the same.
            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                _dtRowSaleDet["consignee_name"] = _dtRowSourceDet["consignee_name"];
                _dtRowSaleDet["consignee_zipcode"] = _dtRowSourceDet["consignee_zipcode"];
                _dtRowSaleDet["consignee_addr_m"] = _dtRowSourceDet["consignee_addr_m"];
                _dtRowSaleDet["consignee_addr_d"] = _dtRowSourceDet["consignee_addr_d"];
                _dtRowSaleDet["consignee_telno"] = _dtRowSourceDet["consignee_telno"];
                _dtRowSaleDet["consignee_hpno"] = _dtRowSourceDet["consignee_hpno"];
                _dtRowSaleDet["transport_msg"] = _dtRowSourceDet["transport_msg"];
                // With the Godo5 and Allalor add-ons both on, the tracking number comes from the
                // line-level invoice number instead of the order master.
                if (GVar.ConfigDB.AddonGodo5 && GVar.ConfigDB.AddonAllalor) // 고도모라 수정
                {
                    _dtRowSaleDet["tracking_number"] = _dtRowSourceDet["invoiceno_det_moto"];
                }
                else
                {
                    _dtRowSaleDet["tracking_number"] = _dtRowSourceDet["tracking_number"];
                }
            }

            // These order number columns come from the order line itself (a.*).
            if (GVar.ConfigDB.AddonGodo5 && GVar.ConfigDB.AddonAllalor) // 고도모라 수정
            {
                _dtRowSaleDet["godo5_orderno_mast"] = _dtRowSourceDet["godo5_orderno_mast"];
                _dtRowSaleDet["godo5_orderno_det"] = _dtRowSourceDet["godo5_orderno_det"];
            }
            //카페24
            if (GVar.ConfigDB.AddonCafe24 && GVar.ConfigDB.AddonAllalor)
            {
                _dtRowSaleDet["cafe24_orderno_mast"] = _dtRowSourceDet["cafe24_orderno_mast"];
                _dtRowSaleDet["cafe24_orderno_det"] = _dtRowSourceDet["cafe24_orderno_det"];
            }

            // Same validation and message pattern as the master. A false return makes BatchSale
            // report the order and stop this line.
            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show("주문번호 :  [" + _nRow["midx"].ToString() + "], 주문상세번호 [" + _nRow["midx"].ToString() + "] - " + _dbSaleDet.LastInvalidErrMessage, "확인");
                }
                else
                {
                    MessageBox.Show("주문번호 :  [" + _nRow["midx"].ToString() + "], 주문상세번호 [" + _nRow["midx"].ToString() + "] - " + Properties.Resources.Str03985, "확인");
                }
                return false;
            }

            // The insert also receives the master row.
            if (!_dbSaleDet.InsertRow_Allalor(_dtRowSaleDet, _dtRowSaleMst, true, true))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 관련 색인을 위한 단순 SELECT 쿼리 생성
        /// </summary>
        /// <returns></returns>
        private string GetSqlSelect_Ord()
        {
            StringBuilder sb = new StringBuilder();
            // remainder_qty is the quantity still open. BatchSale books exactly that amount.
            sb.Append("select a.*, (a.qty - a.out_tot_qty) as remainder_qty");
            sb.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty");
            sb.Append(", p.unit");
            // Consignee details live on the order master, so the master join and these columns are
            // added together under one flag.
            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                sb.Append(", m.consignee_name, m.consignee_zipcode, m.consignee_addr_m");
                sb.Append(", m.consignee_addr_d, m.consignee_telno");
                sb.Append(", m.consignee_hpno, m.transport_msg, m.tracking_number");
            }
            // The caller appends the WHERE and ORDER BY clauses for the line.
            sb.AppendFormat(" from {0} a", "sale_ord_d");
            sb.Append(" inner join product_m p on a.pcode=p.code");
            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                sb.AppendFormat(" inner join {0} as m on a.midx = m.midx", "sale_ord_m");
            }
            return sb.ToString();
        }
        #endregion

        #endregion

        #region ETC
        /// <summary>
        /// 테이블 초기화
        /// </summary>
        private void InitTable()
        {
            // Clears the list, summary, bindings and label so the next picking number starts
            // fresh. m_bForeignYn and the row layout keep their last values until the next search.
            this.m_dtTable = null;
            this.m_dtTable_Tree = null;
            this.trvProd.DataSource = null;
            this.dataGrid1.ItemsSource = null;
            this.txt_Information.Content = "";
            this.txtSearchPinkingNum.Text = "";
            this.txtSearchPinkingNum.Focus();
            this.m_bConfirmPoYn = false;
        }
        //-------------------------------------------------------------
        /// <summary>
        /// 포커스 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataview_Main_GotFocus(object sender, RoutedEventArgs e)
        {
            // With a single detail row, focusing the grid opens its editor straight away, so the
            // count can be typed without clicking a cell.
            if (this.m_dtTable != null)
            {
                if (this.m_dtTable.Rows.Count == 1)
                {
                    if (this.dataview_Main.ActiveEditor == null)
                    {
                        this.dataview_Main.ShowEditor();
                    }
                }
            }
        }


        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Passes the change of current item on to the grid's selection helper.
            this.dataGrid1.RowChangedSelection(e);
        }
        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.OldValue == e.Value)
            {
                return;
            }
            // In grid mode this row belongs to the summary table. A valid qtycheck edit is passed
            // on to the detail rows below.
            DataRowView drv = (DataRowView)this.dataGrid1.GetRow(e.RowHandle);
            DataRow dr = ((DataRowView)e.Row).Row as DataRow;
            int index = this.dataGrid1.GetListIndexByRowHandle(e.RowHandle);

            string sPname = dr["pname"].ToString() + " " + dr["pnorm"].ToString();

            if (e.Column.FieldName == "qtycheck")
            {
                double dQty = double.Parse(dr["qty"].ToString());

                // A count above the summary qty is refused and the old value put back. For
                // example, with qty 5, typing 6 reverts.
                if (double.Parse(e.Value.ToString()) > dQty)
                {
                    this.ShowConfirmDialog(4, "[" + sPname + "] 상품의 체크수량이 초과 되었습니다.");
                    dr[e.Column.FieldName] = e.OldValue;

                    return;
                }
            }
            else if (e.Column.FieldName == "packing_num_end")
            {
                // A box end number below the start number is refused and reverted in the same way.
                double dStartNum = double.Parse(dr["packing_num"].ToString());
                if (double.Parse(e.Value.ToString()) < dStartNum)
                {
                    this.ShowConfirmDialog(4, "[" + sPname + "] 상품의 [박스종료]연번이 [박스시작]연번보다 클수는 없습니다.");
                    dr[e.Column.FieldName] = e.OldValue;

                    return;
                }
            }

            // Ends an edit that is still pending on an otherwise unchanged row, so the new value
            // is committed.
            if (dr.RowState == DataRowState.Unchanged && dr.HasVersion(DataRowVersion.Proposed))
            {
                dr.EndEdit();
            }


            // Only count edits change the detail rows. Packing number edits stay on the summary.
            if (e.Column.FieldName == "qtycheck")
            {
                ChangeMainScanQty(dr);
            }
        }
        /// <summary>
        /// 메인그리드 포커스 스캔시 해당 수량만큼 체크 처리
        /// </summary>
        /// <param name="_nRow"></param>
        private void ChangeMainScanQty(DataRow _nRow)
        {            

            double dScanQty = double.Parse(_nRow["qtycheck"].ToString());

            // Detail lines of the same order and product, in seq order, so lower seqs fill first.
            DataRow[] dr_filter = this.m_dtTable.Select("midx = " + _nRow["midx"].ToString() + " AND pcode = " + _nRow["pcode"].ToString(), "seq ASC");
            if (dr_filter.Length != 0)
            {
                int i;
                int k;
                // All lines are zeroed first, because the edited value replaces the count rather
                // than adding to it.
                for (i = 0; i < dr_filter.Length; i++)
                {
                    dr_filter[i]["qtycheck"] = 0;

                    dr_filter[i].AcceptChanges();
                }

                // One unit at a time goes to the first line with room. For example, lines with qty
                // 2 and 3 given 4 end at 2 and 2.
                for (i = 0; i < dScanQty; i++)
                {
                    for (k=0;k< dr_filter.Length;k++)
                    {
                        if (int.Parse(dr_filter[k]["qtycheck"].ToString()) != int.Parse(dr_filter[k]["qty"].ToString())
                        && int.Parse(dr_filter[k]["qtycheck"].ToString()) + 1 <= int.Parse(dr_filter[k]["qty"].ToString()))
                        {
                            dr_filter[k]["qtycheck"] = int.Parse(dr_filter[k]["qtycheck"].ToString()) + 1;
                            dr_filter[k].AcceptChanges();
                            break;
                        }
                    }
                    
                }
            }   

        }

        private void dataview_ShownEditor(object sender, EditorEventArgs e)
        {
            // SelectAll is queued on the dispatcher, so it runs after the editor has finished
            // opening and the whole value is selected for overtyping.
            DataRowView drv = (DataRowView)e.Row;

            // 하위에 붙은 editor 셀렉트.
            this.Dispatcher.BeginInvoke(new System.Action(() => { e.Editor.SelectAll(); }));
        }
        #endregion

        private void TreeMapControl_SelectionChanged(object sender, TreeMapSelectionChangedEventArgs e)
        {
            // Only a non-empty selection changes the stored row. Clearing the selection keeps the
            // previous row.
            if (e.Selection.Count > 0)
            {
                this.m_SelectRow = null;
                // Selection items are DataRowViews over the summary table, so the stored row is a
                // summary row.
                DataRowView drv = (DataRowView)e.Selection[0];
                this.m_SelectRow = drv.Row;
            }
        }

        private void TreeMapControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only a left double-click counts one unit.
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            if (this.m_SelectRow != null)
            {
                this.CheckDoubleClick();
                // Cleared after use, so another double-click needs the row to be selected again.
                this.m_SelectRow = null;
            }
        }


        /// <summary>
        /// 더블클릭시 1씩 스캔값처리
        /// </summary>
        private void CheckDoubleClick()
        {
            if (this.m_SelectRow == null)
            {
                return;
            }
            if (this.m_dtTable == null)
            {
                return;
            }

            double dScanqty = 0;
            double dDataQty = 0;

            bool bNoFindChkYn = false;          //출고대상상품중 스캔수가 초과된경우
            string sNoScanPName = string.Empty;     //상품명

            // Detail lines for the selected order and product. Their totals decide whether one
            // more unit fits.
            DataRow[] dr_filter = this.m_dtTable.Select(" midx = " + this.m_SelectRow["midx"].ToString() + " AND pcode = " + this.m_SelectRow["pcode"].ToString());
            if (dr_filter.Length != 0)
            {
                dScanqty = 0;
                dDataQty = 0;
                int i;
                for (i = 0; i < dr_filter.Length; i++)
                {
                    dScanqty = dScanqty + double.Parse(dr_filter[i]["qtycheck"].ToString());
                    dDataQty = dDataQty + double.Parse(dr_filter[i]["qty"].ToString());
                }
                i = 0;
                for (; i < dr_filter.Length; i++)
                {
                    // The limit is checked against the totals of the order and product. When
                    // another unit fits, it goes on the first line the Select returned and the
                    // method returns.
                    if (dScanqty + 1 > dDataQty)
                    {
                        bNoFindChkYn = true;
                        sNoScanPName = dr_filter[i]["pname"].ToString() + " " + dr_filter[i]["pnorm"].ToString();

                    }
                    else
                    {
                        dr_filter[i]["qtycheck"] = int.Parse(dr_filter[i]["qtycheck"].ToString()) + 1;

                        dr_filter[i].AcceptChanges();
                        // Refreshes the summary row and label for the line that took the unit.
                        this.BatchSetTreeTable(dr_filter[i]);
                        return;
                    }
                }
            }
            if (bNoFindChkYn)
            {
                this.ShowConfirmDialog(4, "[" + sNoScanPName + "] 상품의 스캔이 초과 되었습니다.");
            }
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            int iVal = 0;
            bool bNoFindConfirmPoYn = false;
            int iOkCnt = 0;
            DataRow[] dr_filter = null;



            // Tree mode uses the row picked in trvProd. Grid mode takes the focused grid row and
            // overwrites m_SelectRow with it.
            if (!this.m_bForeignYn)
            {
                if (this.m_SelectRow == null || this.m_dtTable == null)
                {
                    MessageBox.Show("삭제할 피킹내역을 선택하여 주십시오.", "확인");
                    return;
                }
                dr_filter = this.m_dtTable.Select(" midx = " + this.m_SelectRow["midx"].ToString() + " AND pcode = " + this.m_SelectRow["pcode"].ToString());
            }
            else
            {
                if (this.dataGrid1.View.FocusedRowHandle > -1)
                {
                    DataRowView drv = this.dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle) as DataRowView;
                    this.m_SelectRow = drv.Row as DataRow;
                }
                if (this.m_SelectRow == null || this.m_dtTable == null)
                {
                    MessageBox.Show("삭제할 피킹내역을 선택하여 주십시오.", "확인");
                    return;
                }
                dr_filter = this.m_dtTable.Select(" midx = " + this.m_SelectRow["midx"].ToString() + " AND pcode = " + this.m_SelectRow["pcode"].ToString());

            }




            // The detail lines of the chosen order and product are what gets cancelled.
            if (dr_filter.Length != 0)
            {
                iVal = 0;

                for (iVal = 0; iVal < dr_filter.Length; iVal++)
                {
                    if (int.Parse(dr_filter[iVal]["picking_confirm"].ToString()) == 0)
                    {
                        bNoFindConfirmPoYn = true;
                        break;
                    }
                }
                // Confirmed lines can't be un-picked, so a selection where every line is confirmed
                // stops here.
                if (!bNoFindConfirmPoYn) //전부 확정이 된 경우
                {
                    MessageBox.Show("선택한 피킹자료 중 미확정된 자료가 없습니다.\n확정된 자료는 취소 불가합니다.", Properties.Resources.Str01055);
                    return;
                }
                // Anything except No, including the default Yes, goes on to cancel.
                if (!(System.Windows.MessageBoxResult.No == MessageBox.Show("정말 선택한 자료에 한해\n피킹취소를 처리하시겠습니까?\n\n※이미 스캔한 상품의 스캔수량도 일괄 초기화 됩니다.", Properties.Resources.Str01055, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question, System.Windows.MessageBoxResult.Yes)))
                {
                    ProgressDialog progress = new ProgressDialog();
                    progress.Show(this.Owner, "피킹취소중...", dr_filter.Length);
                    iVal = 0;
                    for (; iVal < dr_filter.Length; iVal++)
                    {
                        // Only unconfirmed lines are reset, and the progress bar counts only
                        // those.
                        if (int.Parse(dr_filter[iVal]["picking_confirm"].ToString()) == 0)
                        {
                            if (this.UnPinking_Both_Det(dr_filter[iVal]))
                            {
                                iOkCnt++;
                            }
                            progress.Increase();
                        }
                    }
                    progress.Close();
                    // Reloads the picking number. Once every line is cancelled none has this
                    // picking_num left, so the search shows not-found and clears the box.
                    if (iOkCnt > 0)
                    {
                        this.SearchPinkingNum_Main();
                    }
                }
            }
            else
            {
                MessageBox.Show("삭제할 피킹내역이 없습니다.\n\n자료를 확인하여 주십시오.", "확인");
                return;
            }
        }
        /// <summary>
        /// 피킹취소
        /// </summary>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        private bool UnPinking_Both_Det(DataRow _nRow)
        {
            string sql = string.Empty;

            // Clears every picking field of the one line identified by midx and seq, and adds a
            // tag to its remarks. The line is no longer found by picking number.
            sql = "UPDATE sale_ord_d AS a";
            sql += " SET";
            sql += " a.picking_date = NULL";
            sql += " , a.picking_num = ''";
            sql += " , a.picking_seq = NULL";
            sql += " , a.picking_type = 0";
            sql += " , a.picking_confirm_seq = NULL";
            sql += " , a.picking_confirm = 0";
            sql += " , a.picking_printyn = 0";
            sql += " , a.packing_num = 0";
            sql += " , a.remarks = concat(a.remarks, '[피킹보류건]')";
            // The self-assignment keeps data_updated at its old value, in the same way as the scan
            // flag update.
            sql += " , a.data_updated = a.data_updated";
            sql += " WHERE";
            sql = sql + " a.midx = " + _nRow["midx"].ToString();
            sql = sql + " AND a.seq = " + _nRow["seq"].ToString();

            GVar.Db.ExecuteNonQuerySilent(sql);

            // Always returns true, so the caller counts every line it tried.
            return true;
        }

        private void chkPackingPrintYn_Click(object sender, RoutedEventArgs e)
        {
            // Saves the packing-print checkbox state in the same "True" or "False" form that
            // Window_Loaded reads.
            m_cfgForm.SetValue("chkPackingPrintYn", this.chkPackingPrintYn.IsChecked.ToString());
        }
    }
}
