/*
 * Lists and edits YEO-mode production records: the top grid holds makelist_m rows for the chosen
 * date range and filters, and the bottom grid holds the makelist_d component rows of the focused
 * top row. RefreshSheet loads m_dtTableMst and AddEmptyRow appends a blank entry row as its last
 * row. Picking a product in that row runs dataview_CellValueChanged, which derives quantities and
 * cost and calls RecSave to insert or update through m_dbMst. A new or re-productised row gets
 * component rows expanded from its BOM by InsertMakeDetail, and RefreshSheet_Det reloads them
 * whenever the focused top row changes. m_dtRowMst, the current top row, and m_prodFindedTable,
 * the last product-search result, are shared between the grid handlers. The screen also turns
 * outsourced rows into purchase slips (MakeBill_*) and checks serial numbers when detail rows
 * change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class MakeYeoSlipManageUC : MdiChildCommon
    {
        /// <summary>
        /// Table helpers for the master and detail tables, both bound to GVar.Db in BomMode.YEO, so
        /// saves, updates and deletes made through them stay within YEO-mode records.
        /// </summary>
        private MakeListMstTable m_dbMst = null;
        private MakeListDetTable m_dbDet = null;

        //데이타테이블
        private DataTable m_dtTableMst = null;
        /// <summary>
        /// Detail rows of m_dtRowMst, replaced on each RefreshSheet_Det; it stays null until a top
        /// row with a saved midx has been focused, so detail handlers test it for null before use.
        /// </summary>
        private DataTable m_dtTableDet = null;

        //데이타테이블의 Row
        private DataRow m_dtRowMst = null;

        //화면설정
        private IConfigManager m_cfgForm = null;
        /// <summary>
        /// Layout settings for the two grids, keyed on the form's config ID plus "_Mst" or "_Det"
        /// and applied by SetMjStyle in InitSpread_Mst and InitSpread_Det.
        /// </summary>
        private IConfigManager m_cfgGrid1 = null;
        private IConfigManager m_cfgGrid2 = null;

        //상품정보
        private DataTable m_prodFindedTable = null;

        /// <summary>
        /// Field names where Enter stops, built once in InitControls; with the default setting it
        /// holds oname, sname, pname and qty, and its last entry decides when Enter moves to the
        /// next row in dataGrid1_CurrentColumnChanged.
        /// </summary>
        private string[] m_gridTabStops;
        /// <summary>
        /// Read and reset to 0 in MdiChildCommon_MdiTabActivated; this class only ever sets it to
        /// 0, so a non-zero value comes from outside through the public setter.
        /// </summary>
        public int NeedRefreshState { get; set; }       // 데이터 리프레시 필요한 화면 : 매입입력, 매출입력, 출고전표관리, 이체전표관리
                                                        // 0: nothing, 1: normal refresh, 2:only 계산
        bool m_isFirstActivate;
        /// <summary>
        /// Built by GetBuyPrice as a readable formula of the quantity × price pieces it averaged,
        /// for example " (3 * 100) +  (2 * 120)"; it is cleared at the start of every GetBuyPrice
        /// call.
        /// </summary>
        string m_bigo = string.Empty;

        /// <summary>
        /// The make type passed to the constructor, also used for the control Name and the config
        /// key so each make type keeps its own settings.
        /// </summary>
        MakeType m_MakeType;
        public MakeYeoSlipManageUC(MakeType _MakeType)
        {
            InitializeComponent();

            // Both helpers are created before any handler can run, because InitControls and the
            // grid events use them straight away.
            m_dbMst = new MakeListMstTable(GVar.Db, BomMode.YEO);
            m_dbDet = new MakeListDetTable(GVar.Db, BomMode.YEO);
            // The element Name comes from the make type, so two instances opened with different
            // make types get different names.
            Name = _MakeType.ToString();

            // The config ID combines the class name and make type; every later authority check and
            // both grid layout keys derive from m_cfgForm.GetID().
            m_cfgForm = GMod.GetUserConfig(GetType().Name + "_" + _MakeType.ToString(), 1);
            m_cfgGrid1 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Mst");
            m_cfgGrid2 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Det");
            m_MakeType = _MakeType;
            ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
            ControlsUtil.SetDocumentPanelBackground(wrpSub2, BizMode.BUY, true);
            Title = "생산등록(역생산)";

            // No refresh is pending at start, and the first tab activation is marked so
            // MdiTabActivated can skip it.
            NeedRefreshState = 0;
            m_isFirstActivate = true;
        }

        /// <summary>
        /// Tab activation handler: after the first activation it applies a pending refresh
        /// requested through NeedRefreshState and then repairs grid focus.
        /// </summary>
        private void MdiChildCommon_MdiTabActivated(object sender, DockItemActivatedEventArgs e)
        {
            // The first activation comes with the initial opening, where
            // MdiChildCommon_ContentRendered already loads the data, so it is ignored once.
            if (m_isFirstActivate)
            {
                m_isFirstActivate = false;
                return;
            }

            if (NeedRefreshState > 0)       // 매입입력, 매출입력, 출고전표관리, 이체전표관리
            {
                // A state of 1 passes true and any other positive state passes false; the state is
                // reset afterwards so the refresh runs once per request.
                DoRefreshSheet(NeedRefreshState == 1 ? true:false);
                NeedRefreshState = 0;
            }

            BugFixGridFocus(dataGrid1, cmbOffice);
        }

        /// <summary>
        /// Load handler: InitControls must succeed or the tab is closed, then the product filter
        /// box gets search parameters matching the PC settings.
        /// </summary>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                Close();
            }

            //상품 검색창 속도 개선
            if (Convert.ToBoolean(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // Three search windows are possible: the first PC flag selects
                // ProductDalvazoFindWindow, otherwise the second selects
                // ProductInformalFindWindow, otherwise ProductFindWindow is used; every variant
                // hides box and set data. fbProduct_GotFocus re-applies the same choice later.
                ProductDalvazoFindWindow.Params p = new ProductDalvazoFindWindow.Params("");
                p.IsShowBoxData = false;
                p.IsShowSetData = false;
                fbProduct.Parms = p;
            }
            else
            {
                if (Convert.ToBoolean(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {
                    ProductInformalFindWindow.Params p = new ProductInformalFindWindow.Params("");
                    p.IsShowBoxData = false;
                    p.IsShowSetData = false;
                    fbProduct.Parms = p;
                }
                else
                {
                    ProductFindWindow.Params p = new ProductFindWindow.Params("");
                    p.IsShowBoxData = false;
                    p.IsShowSetData = false;
                    fbProduct.Parms = p;
                }
            }
        }

        /// <summary>
        /// Runs after rendering: without VIEW_OR_USE right the tab closes; without INPUT right nine
        /// master columns become read-only; then the first query runs.
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.VIEW_OR_USE, false, true, true))
            {
                this.Close();
                return;
            }

            // The INPUT check is made with the last flag false, unlike the VIEW_OR_USE check
            // above; lacking the right only locks editing instead of closing the screen.
            if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.INPUT, false, true, false))
            {
                dataGrid1.Columns["dealdate"].AllowEditing = DefaultBoolean.False;
                dataGrid1.Columns["oname"].AllowEditing = DefaultBoolean.False;
                dataGrid1.Columns["sname"].AllowEditing = DefaultBoolean.False;
                dataGrid1.Columns["pname"].AllowEditing = DefaultBoolean.False;
                dataGrid1.Columns["pnorm"].AllowEditing = DefaultBoolean.False;
                dataGrid1.Columns["qty"].AllowEditing = DefaultBoolean.False;
                dataGrid1.Columns["pcucost"].AllowEditing = DefaultBoolean.False;
                dataGrid1.Columns["pccost"].AllowEditing = DefaultBoolean.False;
                dataGrid1.Columns["remarks"].AllowEditing = DefaultBoolean.False;
            }

            // First data load of the screen; later loads come from the query button, the line
            // combo, deletions and external refresh requests.
            RefreshSheet(false);
        }

        /// <summary>
        /// Saves the form settings and the top grid layout when the tab closes; the bottom grid
        /// layout is not saved here.
        /// </summary>
        private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// Function-key shortcuts work only without modifier keys and go through PerformClick, so
        /// the button handlers run with their own authority checks.
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(this.btnDel);
                    break;

                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(this.btnQuery);
                    break;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(this.btnPrint);
                    break;

                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(this.btnExcel);
                    break;
            }
        }

        /// <summary>
        /// Prints the top grid; the blank entry row is taken out first so it does not appear on
        /// paper, and put back afterwards.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            bool bTotalRowYn = false;
            // The last row is the blank entry row added by AddEmptyRow; with more than one row it
            // is removed, e.g. 5 records plus the blank row gives 6 rows, index 5 is removed and 5
            // rows print. With a single row nothing is removed.
            if (m_dtTableMst.Rows.Count > 1)
            {
                bTotalRowYn = true;
                m_dtTableMst.Rows.RemoveAt(m_dtTableMst.Rows.Count - 1);
            }

            MjWpfControls.MjDataGridPrintContent con = new MjDataGridPrintContent();
            con.Header.Title = Title;
            con.Header.LeftText = GVar.LoginUser.OfficeName;
            // The header centre text joins a resource string with the picker's two dates and a
            // closing parenthesis.
            con.Header.CenterText = Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString() + ")";
            con.IsLandscape = true;
            dataGrid1.PrintDialog(con);

            // Re-creates the blank entry row, which again copies storehouse, office, line, date
            // and make type from the row above it.
            if (bTotalRowYn) AddEmptyRow();
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports whatever dataGrid1 currently shows, including the blank entry row.
            GMod.ExportToExcel(dataGrid1);
        }

        /// <summary>
        /// Re-runs the query with the current filters; F5 and the search box query event both route
        /// here.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The search box query event is forwarded by clicking btnQuery, so all queries share one
        /// path.
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            ControlsUtil.PerformClick(btnQuery);
        }

        #region 각종 메소드

        /// <summary>
        /// One-time setup called from the Loaded handler; returns false only when LoadedCommon
        /// fails, which makes the caller close the tab.
        /// </summary>
        private bool InitControls()
        {
            // Base form setup must succeed before any combo or grid is touched.
            if (!LoadedCommon(m_cfgForm)) return false;

            // Each filter combo gets an ALL item at index 0; RefreshSheet adds a filter only when
            // the selected index is above 0.
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL);
            // The office combo preselects the login user's office, and the storehouse list below
            // is filled for that same office.
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, (int)OfficesTable.OfficeKindType.Offices, string.Empty), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, string.Empty), FillComboBoxUtil.TopItemType.ALL);
            // The production line filter starts from the value saved by cmbLine_SelectionChanged,
            // or -1 when none was saved.
            FillComboBoxUtil.Fill(cmbLine, MakeLineTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbLine", "-1"));

            InitSpread();

            // Restores the checkbox that GetBuyPrice reads to choose between the plain purchase
            // price and FIFO costing; default is checked.
            chkSetBuyPrice.IsChecked = Convert.ToBoolean(m_cfgForm.GetValue("원가계산시 매입가적용", @"True"));      //매입가 적용하기

            // oname and sname are always the first two tab stops; the configured part follows,
            // defaulting to "pname;qty".
            String tabStopField = "oname;sname;" + m_cfgForm.GetValue("StockMove_MainGrid_TabStop", "pname;qty");
            if (tabStopField.Length > 0)
            {
                // The names box_qty, bowl_qty and pce_qty belong to dataGrid2; here they are
                // replaced by dataGrid1's qty_box, qty_bowl and qty_ea and the corrected list is
                // saved back. Each name is matched only together with its trailing semicolon.
                if (tabStopField.IndexOf("box_qty;") >= 0 || tabStopField.IndexOf("bowl_qty;") >= 0 || tabStopField.IndexOf("pce_qty;") >= 0)
                {
                    tabStopField = tabStopField.Replace("box_qty;", "qty_box;").Replace("bowl_qty;", "qty_bowl;").Replace("pce_qty;", "qty_ea;");
                    m_cfgForm.SetValue("StockMove_MainGrid_TabStop", tabStopField);
                }
            }
            // For example "oname;sname;pname;qty" becomes the four stops oname, sname, pname and
            // qty.
            m_gridTabStops = tabStopField.Split(';');

            return true;
        }

        /// <summary>
        /// Sets up the master grid first, then the detail grid.
        /// </summary>
        private void InitSpread()
        {
            InitSpread_Mst();
            InitSpread_Det();
        }

        /// <summary>
        /// Applies the saved master grid style, lookup sources, numeric formats and unit column
        /// visibility.
        /// </summary>
        private void InitSpread_Mst()
        {
            dataGrid1.SetMjStyle(m_cfgGrid1, this);

            // Code dictionaries and the YEO-mode BOM list feed the combo columns for make type,
            // BOM type and BOM sequence.
            cmbColMakeType.ItemsSource = GMod.GetCodeDictionary(29);        //생산유형
            cmbColBomType.ItemsSource = GMod.GetCodeDictionary(28);         //BOM구분
            cmbColBomType_seq.ItemsSource = BomListSeqTable.GetGridComboBoxItems(GVar.Db, BomMode.YEO); // BOM

            // Quantity and cost columns use the decimal counts from the database options; only qty
            // gets a total summary.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true, false, true);
            dataGrid1.SetColumnTypeNumber("pcucost", GVar.ConfigDB.OptPriceDecNum, true, false, true);
            dataGrid1.SetColumnTypeNumber("pccost", GVar.ConfigDB.OptPriceDecNum, true, false, true);
            dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum);

            // Box and piece columns are shown, printed and offered in the column chooser only when
            // box units are in use; the bowl column follows the bowl setting.
            dataGrid1.Columns["qty_box"].Visible = GVar.IsBoxUse;
            dataGrid1.Columns["qty_box"].AllowPrinting = GVar.IsBoxUse;
            dataGrid1.Columns["qty_box"].ShowInColumnChooser = GVar.IsBoxUse;
            dataGrid1.Columns["qty_ea"].Visible = GVar.IsBoxUse;
            dataGrid1.Columns["qty_ea"].AllowPrinting = GVar.IsBoxUse;
            dataGrid1.Columns["qty_ea"].ShowInColumnChooser = GVar.IsBoxUse;
            // Unit-count columns are formatted with zero decimals.
            dataGrid1.SetColumnTypeNumber("qty_box", 0, false, false, true);        //박스단위수량
            dataGrid1.SetColumnTypeNumber("qty_ea", 0, false, false, true);
            dataGrid1.Columns["qty_bowl"].Visible = GVar.IsBowlUse;
            dataGrid1.Columns["qty_bowl"].AllowPrinting = GVar.IsBowlUse;
            dataGrid1.Columns["qty_bowl"].ShowInColumnChooser = GVar.IsBowlUse;
            dataGrid1.SetColumnTypeNumber("qty_bowl", 0, false, false, true);       //BOWL단위수량

            // Creator and updater columns each get their own employee item list from the database.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }

        /// <summary>
        /// Detail grid setup; the detail table names its unit columns box_qty, bowl_qty and pce_qty
        /// instead of the master's qty_box, qty_bowl and qty_ea.
        /// </summary>
        private void InitSpread_Det()
        {
            dataGrid2.SetMjStyle(m_cfgGrid2, this);
            
            dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true, false, true);
            dataGrid2.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, true, false, true);

            // As in the master grid, box and piece columns depend on box use and the bowl column
            // on bowl use.
            dataGrid2.Columns["box_qty"].Visible = GVar.IsBoxUse;
            dataGrid2.Columns["box_qty"].AllowPrinting = GVar.IsBoxUse;
            dataGrid2.Columns["box_qty"].ShowInColumnChooser = GVar.IsBoxUse;
            dataGrid2.Columns["bowl_qty"].Visible = GVar.IsBowlUse;
            dataGrid2.Columns["bowl_qty"].AllowPrinting = GVar.IsBowlUse;
            dataGrid2.Columns["bowl_qty"].ShowInColumnChooser = GVar.IsBowlUse;
            dataGrid2.Columns["pce_qty"].Visible = GVar.IsBoxUse;
            dataGrid2.Columns["pce_qty"].AllowPrinting = GVar.IsBoxUse;
            dataGrid2.Columns["pce_qty"].ShowInColumnChooser = GVar.IsBoxUse;
    
            // Unit columns in the detail grid are whole numbers.
            dataGrid2.SetColumnTypeNumber("box_qty", 0, false, false, true);
            dataGrid2.SetColumnTypeNumber("bowl_qty", 0, false, false, true);
            dataGrid2.SetColumnTypeNumber("pce_qty", 0, false, false, true);

            // Employee lookups for the detail creator and updater columns.
            cmbColDataCreator2.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater2.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }

        //데이타 리프레시
        private void DoRefreshSheet(bool _isForceSum, int _midx = -1)
        {
            // Existing rows are cleared before RefreshSheet replaces the table, with a wait cursor
            // around the reload.
            if (m_dtTableMst != null) m_dtTableMst.Clear();

            Cursor = Cursors.Wait;
            RefreshSheet();
            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Queries YEO-mode master rows for the filters, binds them to dataGrid1 with a blank entry
        /// row appended, and focuses that row for product entry.
        /// </summary>
        private void RefreshSheet(bool isSkipMsgBox = false)
        { 
            // The grid is unbound first so the old table is not shown while the query runs; if the
            // query fails it stays unbound.
            dataGrid1.ItemsSource = null;
            Cursor = Cursors.Wait;

            string sql = string.Empty;
            // The SELECT returns display names from the joined tables together with the master's
            // quantity, cost, work-order and purchase-link columns.
            sql = "SELECT";
            sql += " m.dealdate, m.pcode, p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.name AS pname, p.norm AS pnorm,";
            sql += " m.scode, s.name AS sname, m.ocode, o.comp_name AS oname,";
            sql += " m.qty_box, m.qty_bowl, m.qty_ea, m.qty, m.remarks, m.price, m.badqty, m.recyleqty, m.pcucost, m.pccost,";
            sql += " p.packqty, p.bowlpackqty, m.data_created, m.data_creator, m.data_updated, m.data_updater, m.midx, m.ocode, m.scode, m.ccode, m.ord_ccode,";
            sql += " m.maketype, m.makeno, m.makeord_midx, m.makeord_seq, m.makemode,";
            // maketype 0 is labelled '일반' and any other value '외주'.
            sql += " case when m.maketype = 0 then '일반' ELSE '외주' END AS maketypenm, m.buy_midx, m.buy_seq,";
            sql += " m.bomtype, m.bomtype_seq,";
            sql += " l.code as line_code, l.name as line_name, ";
            // The outsourcing customer may be missing, so its code and name come back as empty
            // strings instead of NULL.
            sql += " IFNULL(c.code1,'') AS ord_ccode1, IFNULL(c.comp_name,'') AS ord_cname";       
            // The nested parentheses are the join grouping this SQL dialect requires for several
            // joins.
            sql += " FROM (((((makelist_m AS m";
            sql += " INNER JOIN product_m AS p ON m.pcode = p.code)";
            sql += " INNER JOIN storehouses AS s ON m.scode = s.code)";
            sql += " INNER JOIN offices AS o ON m.ocode = o.code)";
            sql += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code)";
            // Only the customer join is a LEFT JOIN; master rows whose product, storehouse,
            // office, category or line is missing are dropped by the inner joins.
            sql += " LEFT JOIN customers AS c ON m.ord_ccode = c.code)";
            sql += " INNER JOIN makeline_m AS l ON m.line_code=l.code";
            sql += " WHERE";
            // Restricts the list to rows saved in YEO mode, matching the makemode that AddEmptyRow
            // writes into new rows.
            sql += " m.makemode = " + ((int)BomMode.YEO).ToString();
            // The date range is inclusive on both ends.
            sql += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            // Index 0 is the ALL item, so office and storehouse filters apply only to a real
            // selection.
            if (cmbOffice.SelectedIndex > 0) sql += " AND m.ocode = " + cmbOffice.SelectedValue?.ToString();
            if (cmbStoreHouses.SelectedIndex > 0) sql += " AND m.scode = " + cmbStoreHouses.SelectedValue?.ToString();
            // A chosen product code greater than 0 filters by exact product and ignores the name
            // and category filters; otherwise the typed name and the category are used.
            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
            {
                sql += " AND m.pcode = " + fbProduct.Code;
            }
            else
            {
                // Single quotes in the typed name are doubled; no wildcard is added, so the name
                // matches exactly unless the user types one.
                if (fbProduct.Text != string.Empty) sql += " AND p.name LIKE '" + fbProduct.Text.Replace("'", "''") + "'";
                // Category codes match by prefix: a selected value "01" becomes "01%" and also
                // matches "0101".
                if (cmbProductCategory.SelectedIndex > 0) sql += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
            }
            // The line filter uses the selected value as a number, so the line_code column is
            // compared without quotes.
            if (cmbLine.SelectedIndex > 0) sql += string.Format(" AND m.line_code = {0}", cmbLine.SelectedValue);

            // Rows are ordered by date, storehouse, product name and standard, code and midx.
            sql += " ORDER BY m.dealdate, m.scode, p.name, p.norm, m.pcode, m.midx";

            try
            {
                // GetDataTable replaces the table object, so any reference to the previous
                // m_dtTableMst no longer points at the grid's data.
                m_dtTableMst = GVar.Db.GetDataTable(sql, true, false);
            }
            catch (Exception ex)
            {
                // On a query error the message is shown and the method stops before the table is
                // keyed or bound.
                GMod.ExceptionCommon(ex, true);
                return;
            }

            //데이타가 없을 경우 안내 표시
            if (m_dtTableMst.Rows.Count == 0)
            {
                // An empty result only shows a notice; the blank entry row is still added so new
                // records can be typed in.
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false);
            }

            // Keys the table by midx before the blank entry row is added.
            GVar.Db.CreateTablePrimaryKey(m_dtTableMst, "midx");        //프라이머리키 생성
            // Appends the blank entry row and binds the table to the grid.
            AddEmptyRow();

            //여기까지 데이터 가져오기 완료 및 합계 뺀 row에 포커스 설정
            if (m_dtTableMst.Rows.Count > 1)
            {
                // Focuses the last row, the blank entry row, on its product name column.
                dataGrid1.View.FocusedRowHandle = m_dtTableMst.Rows.Count - 1;
                dataGrid1.CurrentColumn = dataGrid1.Columns["pname"];
                dataGrid1.View.Focus();

                // The timer fires once after 100 ms, stops itself and opens the editor if none is
                // open yet, so typing can start in the product cell.
                DispatcherTimer _timer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(100) };
                _timer.Start();
                _timer.Tick += (sender2, args) =>
                {
                    _timer.Stop();
                    if (dataview.ActiveEditor == null) dataview.ShowEditor();
                };
            }

            Cursor = Cursors.Arrow;
        }

        //빈줄 추가
        private void AddEmptyRow()
        {
            // Batches the grid updates so it redraws once; the grid is unbound while the row is
            // added and rebound at the end.
            dataGrid1.BeginDataUpdate();

            if (dataGrid1.ItemsSource != null) dataGrid1.ItemsSource = null;
            // GetNewRow_Each adds the row to m_dtTableMst; the code below treats it as the last
            // row and reads the row before it at Count - 2.
            DataRow newRow = m_dbMst.GetNewRow_Each(m_dtTableMst);

            //추가한 행에 이전 행 값 대입
            if (m_dtTableMst.Rows.Count > 1)
            {
                // With earlier rows, the new row copies storehouse, office, line, date and make
                // type from the row just above; with 4 rows after adding, values come from index
                // 2.
                newRow["sname"] = m_dtTableMst.Rows[m_dtTableMst.Rows.Count - 2]["sname"];
                newRow["scode"] = m_dtTableMst.Rows[m_dtTableMst.Rows.Count - 2]["scode"];
                newRow["oname"] = m_dtTableMst.Rows[m_dtTableMst.Rows.Count - 2]["oname"];
                newRow["ocode"] = m_dtTableMst.Rows[m_dtTableMst.Rows.Count - 2]["ocode"];
                newRow["line_name"] = m_dtTableMst.Rows[m_dtTableMst.Rows.Count - 2]["line_name"];
                newRow["line_code"] = m_dtTableMst.Rows[m_dtTableMst.Rows.Count - 2]["line_code"];
                newRow["dealdate"] = m_dtTableMst.Rows[m_dtTableMst.Rows.Count - 2]["dealdate"];
                newRow["maketype"] = m_dtTableMst.Rows[m_dtTableMst.Rows.Count - 2]["maketype"];
            }
            else
            {
                newRow["ocode"] = GVar.LoginUser.OfficeCodeStr;
                newRow["oname"] = GVar.LoginUser.OfficeName;
                newRow["line_name"] = "(미지정)";
                newRow["line_code"] = 1;
                newRow["dealdate"] = DateTime.Now.ToString("yyyy-MM-dd");
                newRow["maketype"] = 0;
            }

            // These values are set on every new row; pcode is null so RecSave refuses to save the
            // row until a product is filled in.
            newRow["data_creator"] = GVar.LoginUser.UserCode;
            newRow["data_updater"] = GVar.LoginUser.UserCode;
            newRow["pcode"] = DBNull.Value;
            newRow["ccode"] = DBNull.Value;
            newRow["ord_ccode"] = DBNull.Value;
            newRow["qty"] = 0;                                              //수량
            newRow["price"] = 0;
            newRow["makemode"] = (int)BomMode.YEO;

            // Rebinding makes the new row visible as the grid's last row.
            dataGrid1.ItemsSource = m_dtTableMst;

            // With earlier rows the focus goes to the last saved row, not the blank one;
            // RefreshSheet moves it to the blank row afterwards.
            if (m_dtTableMst.Rows.Count > 1)
            {
                dataGrid1.View.FocusedRowHandle = m_dtTableMst.Rows.Count - 2;
            }
            else
            {
                // With only the blank row, it is focused on the storehouse column because a
                // storehouse is needed before a product can be entered.
                dataGrid1.View.FocusedRowHandle = m_dtTableMst.Rows.Count - 1;

                dataGrid1.CurrentColumn = dataGrid1.Columns["sname"];
                dataGrid1.View.Focus();
            }

            // Ends the batch begun above so the grid redraws once.
            dataGrid1.EndDataUpdate();
        }

        #endregion

        #region 상품찾기와 대응, 일반 이벤트 처리

        //상품 검색창 상품 분류명 보여주기
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // Opens the category picker owned by this tab's owner window.
            var win = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH) { Owner = Owner };
            var ret = win.ShowDialog();
            if (ret == true)
            {
                // Confirming puts the chosen sub-category code into the filter combo and unbinds
                // the grid, so the user has to query again.
                cmbProductCategory.SelectedValue = win.Code2_Sub_Result;
                dataGrid1.ItemsSource = null;
            }
        }

        //상품 판매창 하단에 상품명, 규격이 있을 경우 대입
        private void dataview_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handles Enter in lookup columns only.
            if (e.Key != Key.Return) return;

            // Only the product, office, storehouse and outsourcing customer columns open search
            // windows on validation.
            if (new string[] { "pname", "oname", "sname", "ord_cname" }.Contains(dataGrid1.CurrentColumn.FieldName) == false) return;

            //같은 열에 연이어 작성되어 있는 부분이 없는 경우 열 전체가 선택된 상태가 됨.
            //active표시만 된 상태인 것으로 보임
            string strFocusedValue = String.Empty;
            // Text of the cell's stored value and of the open editor, each left empty when null.
            string strActiveEditValue = String.Empty;
            if (dataGrid1.GetFocusedValue() != null)
            {
                strFocusedValue = dataGrid1.GetFocusedValue().ToString();
            }

            if ((dataGrid1.View.ActiveEditor != null) && (dataGrid1.View.ActiveEditor.EditValue != null))
            {
                strActiveEditValue = dataGrid1.View.ActiveEditor.EditValue.ToString();
            }

            // When both are empty, setting the editor to 1 and then back to empty gives it a
            // changed value, so committing with Enter still reaches the column's Validate handler
            // and its search window opens with no search text.
            if ((strFocusedValue == string.Empty) && (strActiveEditValue == string.Empty))
            {
                if (dataGrid1.View.ActiveEditor != null)
                {
                    dataGrid1.View.ActiveEditor.EditValue = 1;
                    dataGrid1.View.ActiveEditor.EditValue = string.Empty;
                }
            }
        }

        /// <summary>
        /// A new product filter makes the shown rows stale, so the grid is unbound until the next
        /// query.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            dataGrid1.ItemsSource = null;
        }

        /// <summary>
        /// Re-checks the PC settings whenever the product filter box gets focus and swaps its
        /// search parameters if the setting now points to another window.
        /// </summary>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            //상품 검색창 속도 개선

            if (Convert.ToBoolean(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // The parameter object's default ToString gives its full type name, with '+'
                // separating the nested Params class, so the comparison tells which window the
                // current parameters belong to.
                if ((fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params") || (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params"))
                {
                    ProductDalvazoFindWindow.Params p = new ProductDalvazoFindWindow.Params("");
                    p.IsShowBoxData = false;
                    p.IsShowSetData = false;
                    fbProduct.Parms = p;
                }
            }
            else
            {
                if (Convert.ToBoolean(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {
                    if ((fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params") || (fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params"))
                    {
                        ProductInformalFindWindow.Params p = new ProductInformalFindWindow.Params("");
                        p.IsShowBoxData = false;
                        p.IsShowSetData = false;
                        fbProduct.Parms = p;
                    }
                }
                else
                {
                    if ((fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params") || (fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params"))
                    {
                        ProductFindWindow.Params p = new ProductFindWindow.Params("");
                        p.IsShowBoxData = false;
                        p.IsShowSetData = false;
                        fbProduct.Parms = p;
                    }
                }
            }
        }

        //사업장 리스트 보여주기
        private void cmbOffice_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // No removed items means the combo is being filled, not changed by the user, so
            // nothing is reloaded.
            if (e.RemovedItems.Count == 0) return;
            // Refills storehouses for the newly chosen office, again with an ALL item.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(Int32.Parse(cmbOffice.SelectedValue.ToString()), string.Empty), 
                FillComboBoxUtil.TopItemType.ALL);
        }

        //창고 리스트 보여주기
        private void cmbStoreHouses_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Nothing else runs on storehouse or category changes.
            if (e.RemovedItems.Count == 0) return;
        }

        //품목 리스트 보여주기
        private void cmbProductCategory_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
        }

        //전표삭제
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Counts rows that RecDelete reports as deleted.
            int iCount = 0;

            // Needs DEL right before anything else.
            if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.DEL, false, true, true)) return;
            // At least one grid row must be selected.
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_SELECT, GMod.GetApplicationProductName());
                return;
            }
            // Answering No returns focus to the grid without deleting.
            if (MjLib.MsgBox.ShowYesNo(J3Main.Properties.Resources.Str04967, J3Main.Properties.Resources.Str04968) == MessageBoxResult.No)
            {
                dataGrid1.Focus();
                return;
            }

            ProgressDialog pD = null;
            // A progress dialog is shown only when more than one row is selected.
            if (dataGrid1.SelectedItems.Count > 1)
            {
                pD = new ProgressDialog();
                pD.Show(Owner, J3Main.Properties.Resources.Str04026, dataGrid1.SelectedItems.Count);
            }

            // Rows are deleted one at a time in selection order.
            foreach (DataRowView r in dataGrid1.SelectedItems)
            {
                // A row dated on or before the last closing date stops the loop with a message;
                // rows already deleted earlier in the loop stay deleted and no refresh follows.
                if (DateTime.Compare((DateTime)r["dealdate"], GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str06698 + "\n" + J3Main.Properties.Resources.Str06699, GMod.GetApplicationProductName());
                    if (pD != null)
                        pD.Close();

                    return;
                }

                // RecDelete returns false for rows without a saved midx, such as the blank entry
                // row, so those do not count.
                if (RecDelete(r))
                {
                    iCount += 1;
                }

                if (pD != null) pD.Increase();
            }

            if (pD != null) pD.Close();

            if (iCount > 0)
            {
                // Shows the selected count against the deleted count; selecting 3 rows including
                // the blank entry row gives "총 3건 중 2건".
                FloatMsg.Show("총 " + dataGrid1.SelectedItems.Count.ToString() + "건 중 " + iCount.ToString() + "건 삭제성공", false);
                // Reloads the grid after any successful deletion.
                RefreshSheet(true);
            }
            else
            {
                // Shown when no selected row could be deleted.
                FloatMsg.Show(J3Main.Properties.Resources.Str08336, false);
            }

            dataGrid1.Focus();
        }


        //느낌표 있을 경우 저장
        private bool RecSave(DataRow _CurrentRow, string _sField)
        {
            // dealdate is cast straight to DateTime, so the row must hold a date value here.
            DateTime isDate = ((DateTime)_CurrentRow["dealdate"]);

            string midx;

            if (!this.IsDate(isDate.ToString("yyyy-MM-dd")))
            {
                MessageBox.Show(J3Main.Properties.Resources.Str04719, GMod.GetApplicationProductName());
                return false;
            }
            // Rows without a product code or with storehouse code 0 are not saved and the method
            // returns false.
            if (_CurrentRow["pcode"].ToString() == string.Empty) return false;                                     //상품코드
            if (int.Parse(_CurrentRow["scode"].ToString()) == 0) return false;                                     //창고코드

            // A missing or empty midx is treated as 0, so the existence check below finds no row
            // and the insert path is taken.
            if (_CurrentRow["midx"] == null || _CurrentRow["midx"].ToString() == string.Empty)
            {
                midx = "0";
            }
            else
            {
                midx = _CurrentRow["midx"].ToString();
            }

            // Condition text for the existence check on makelist_m.
            string _sSql = string.Format("midx = {0}", midx);

            // Whether makelist_m already holds this midx decides between update and insert.
            if (GVar.Db.GetRowCount("makelist_m", _sSql, false) > 0)
            {
                // Stamps the current user as updater before the update.
                _CurrentRow["data_updater"] = GVar.LoginUser.UserCode;      //변경자 코드

                if (m_dbMst.UpdateRow(_CurrentRow, false))
                {
                    //수량등의 항목이 변경되는 경우만.
                    if (_sField == "qty_box" || _sField == "qty_ea" || _sField == "qty" || _sField == "qty_bowl" || _sField == "badqty")
                    {
                        // Quantity-related edits rescale the components by the good quantity, qty
                        // minus badqty: qty 10 with badqty 2 passes 8, and ChangeRawQty sets each
                        // component to 8 × its unitqty.
                        ChangeRawQty((double)_CurrentRow["qty"] - (double)_CurrentRow["badqty"]);         //사입상품수량변경
                    }
                    else if (_sField == "pname")
                    {
                        // A product change replaces the components: the detail table is cleared,
                        // the old detail rows are deleted, and m_dtRowMst points at this row so
                        // InsertMakeDetail reads its product, quantity and BOM.
                        if (m_dtTableDet != null) m_dtTableDet.Clear();
                        m_dbMst.DeleteDetail(_CurrentRow);
                        m_dtRowMst = _CurrentRow;
                        InsertMakeDetail();
                        // Reloads the components without a second BOM insert, since
                        // InsertMakeDetail has just written them.
                        RefreshSheet_Det(false);                                    // RefreshSheet_Det 내에 AddNewRow_Det 가 수행된다.
                    }
                }
            }
            else
            {
                // On insert, InsertMakeDetail reads m_dtRowMst["midx"], so the new key must be in
                // the row after InsertRow.
                if (m_dbMst.InsertRow(_CurrentRow, false))
                {
                    m_dtRowMst = _CurrentRow;
                    InsertMakeDetail();
                }

                // A new blank entry row is appended after the insert branch, so the row just saved
                // is no longer the last row.
                AddEmptyRow();
            }

            // Any row that passed the checks above returns true, whichever branch ran.
            return true;
        }

        //삭제
        private bool RecDelete(DataRowView _rowView)
        {
            // Rows without a midx cannot be deleted.
            if (_rowView["midx"] == null || _rowView["midx"].ToString() == string.Empty) return false;
            DataRow r = _rowView.Row;
            // midx 0 marks a row never saved, such as the blank entry row; focus returns to the
            // grid and nothing is deleted.
            if ((int)r["midx"] == 0)
            {
                dataGrid1.Focus();
                return false;
            }

            // Deletion goes through DeleteRow_New on the master helper, and its result is passed
            // back.
            if (m_dbMst.DeleteRow_New(r, false))
            {
                return true;
            }

            return false;
        }

        //날짜 검사
        private bool IsDate(string date)
        {
            DateTime temp;
            // True whenever the text parses as a date.
            if (DateTime.TryParse(date, out temp)) return true;
            return false;
        }

        #endregion

        /// <summary>
        /// Central handler for top-grid edits: it checks required fields, derives cost and quantity
        /// splits, then saves new rows when a product is chosen and existing rows on any change.
        /// </summary>
        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // == on object compares references, so this returns only when both values are the same
            // instance, such as both null.
            if (e.OldValue == e.Value) return;
            // Office and storehouse name edits are not saved here; their Validate handlers set the
            // matching code columns.
            if (e.Column.FieldName == "oname" || e.Column.FieldName == "sname") return;

            int iScode = 0;
            string sSname = string.Empty;
            const string key2 = "scode";
            const string key3 = "sname";
            double dOutQty = 0;
            double dOutQty_Box = 0;
            double dOutQty_Bowl = 0;
            double dOutQty_Pce = 0;
            int iPackQty = 0;
            int iBowlPackQty = 0;

            // ObjRow and r both give the edited row; iListIndex is its position in m_dtTableMst.
            DataRowView ObjRow = (DataRowView)dataGrid1.GetRow(e.RowHandle);
            DataRow r = ((DataRowView)e.Row).Row;
            int iListIndex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);

            // Quantity edits on a row not yet saved need office, storehouse and product filled in,
            // checked in that order.
            if (e.Column.FieldName == "qty_box" || e.Column.FieldName == "qty_ea" || e.Column.FieldName == "qty" || e.Column.FieldName == "qty_bowl")
            {
                if (e.Value.ToString() != string.Empty)
                {
                    // midx null, "0" or empty marks an unsaved row.
                    if (ObjRow.Row["midx"] == null || ObjRow.Row["midx"].ToString() == "0" || ObjRow.Row["midx"].ToString() == "")
                    {
                        if (ObjRow.Row["oname"] == null || ObjRow.Row["oname"].ToString() == "")
                        {
                            MessageBox.Show(J3Main.Properties.Resources.Str08337, J3Main.Properties.Resources.Str01055);
                            // On a missing field the old value is restored, the cursor goes to the
                            // first tab-stop column and the method returns without saving.
                            ObjRow.Row[e.Column.FieldName] = e.OldValue;
                            dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
                            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                            return;
                        }

                        if (ObjRow.Row["sname"] == null || ObjRow.Row["sname"].ToString() == "")
                        {
                            MessageBox.Show(J3Main.Properties.Resources.Str08338, J3Main.Properties.Resources.Str01055);
                            ObjRow.Row[e.Column.FieldName] = e.OldValue;
                            dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
                            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                            return;
                        }

                        if (ObjRow.Row["pname"] == null || ObjRow.Row["pname"].ToString() == "")
                        {
                            MessageBox.Show(J3Main.Properties.Resources.Str08339, J3Main.Properties.Resources.Str01055);
                            ObjRow.Row[e.Column.FieldName] = e.OldValue;
                            dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
                            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                            return;
                        }
                    }
                }
            }

            // Total cost is quantity times unit cost: qty 4 with pcucost 2500 gives pccost 10000.
            if (e.Column.FieldName == "qty" || e.Column.FieldName == "pcucost")
            {
                double dQty = GMod.ConvertToDouble(ObjRow.Row["qty"]);
                double dPrice = GMod.ConvertToDouble(ObjRow.Row["pcucost"]);

                // Cost is written through the table row located by list index, not through the
                // grid handle.
                m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["pccost"] = dQty * dPrice;
            }

            // An office code change picks that office's first storehouse; GetFirstData returns its
            // code and gives its name through the out parameter. They are written further down.
            if (e.Column.FieldName == "ocode")
            {
                iScode = StoreHousesTable.GetFirstData(GVar.Db, Int32.Parse((dataGrid1.GetCellValue(e.RowHandle, e.Column.FieldName)).ToString()), out sSname);
            }

            // Keeps total qty and the box, bowl and piece split consistent; which side is derived
            // depends on the edited column.
            if (e.Column.FieldName == "qty_box" || e.Column.FieldName == "qty_ea" || e.Column.FieldName == "qty" || e.Column.FieldName == "qty_bowl")
            {
                if (!(e.Value.ToString() == string.Empty))
                {
                    // Pack sizes come from the row's packqty and bowlpackqty, filled by
                    // InputProduct when the product was chosen.
                    iPackQty = GMod.ConvertToInt(m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["packqty"].ToString());
                    iBowlPackQty = GMod.ConvertToInt(m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["bowlpackqty"].ToString());

                    // Editing a unit column recomputes the total from all unit cells; empty unit
                    // cells count as 0.
                    if ((e.Column.FieldName == "qty_box" || e.Column.FieldName == "qty_ea" || e.Column.FieldName == "qty_bowl"))
                    {
                        // With bowls in use, the three-level conversion runs when either pack size
                        // is above 0.
                        if (GVar.IsBowlUse)
                        {
                            if (iPackQty > 0 || iBowlPackQty > 0)
                            {
                                string sbox_qty = (dataGrid1.GetCellValue(e.RowHandle, "qty_box")).ToString();
                                string sea_qty = (dataGrid1.GetCellValue(e.RowHandle, "qty_ea")).ToString();
                                string sbowl_qty = (dataGrid1.GetCellValue(e.RowHandle, "qty_bowl")).ToString();
                                dOutQty_Box = (sbox_qty == string.Empty ? 0 : double.Parse((dataGrid1.GetCellValue(e.RowHandle, "qty_box")).ToString()));
                                dOutQty_Pce = (sea_qty == string.Empty ? 0 : double.Parse((dataGrid1.GetCellValue(e.RowHandle, "qty_ea")).ToString()));
                                dOutQty_Bowl = (sbowl_qty == string.Empty ? 0 : double.Parse((dataGrid1.GetCellValue(e.RowHandle, "qty_bowl")).ToString()));
                                // CalculateBoxToQty returns the total through its out parameter,
                                // which is written back to qty below.
                                GMod.CalculateBoxToQty(iPackQty, iBowlPackQty, dOutQty_Box, dOutQty_Bowl, dOutQty_Pce, out dOutQty);
                            }
                            else
                            {
                                // Without pack sizes only the piece cell counts, and its value
                                // becomes the total.
                                dOutQty = double.Parse((dataGrid1.GetCellValue(e.RowHandle, "qty_ea")).ToString());
                            }
                        }
                        else
                        {
                            // Without bowls only the box pack size matters, and the two-level
                            // conversion is used.
                            if (iPackQty > 0)
                            {
                                string sbox_qty = (dataGrid1.GetCellValue(e.RowHandle, "qty_box")).ToString();
                                string sea_qty = (dataGrid1.GetCellValue(e.RowHandle, "qty_ea")).ToString();
                                dOutQty_Box = (sbox_qty == string.Empty ? 0 : GMod.ConvertToDouble((dataGrid1.GetCellValue(e.RowHandle, "qty_box")).ToString()));
                                dOutQty_Pce = (sea_qty == string.Empty ? 0 : GMod.ConvertToDouble((dataGrid1.GetCellValue(e.RowHandle, "qty_ea")).ToString()));
                                GMod.CalculateBoxToQty(iPackQty, dOutQty_Box, dOutQty_Pce, out dOutQty);
                            }
                            else
                            {
                                // Same fallback as above: the piece cell becomes the total.
                                dOutQty = double.Parse((dataGrid1.GetCellValue(e.RowHandle, "qty_ea")).ToString());
                            }
                        }
                    }
                    else
                    {
                        // Editing qty directly splits the total into units instead.
                        dOutQty = double.Parse((e.Value).ToString());

                        if (GVar.IsBowlUse)
                        {
                            // The split uses box and bowl pack sizes together when bowls are in
                            // use, otherwise box pack size only.
                            GMod.CalculateQtyToBox(dOutQty, iPackQty, iBowlPackQty, out dOutQty_Box, out dOutQty_Bowl, out dOutQty_Pce);
                        }
                        else
                        {
                            GMod.CalculateQtyToBox(dOutQty, iPackQty, out dOutQty_Box, out dOutQty_Pce);
                        }
                    }
                }
            }

            // Applies the storehouse found for the new office.
            if (e.Column.FieldName == "ocode")
            {
                m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][key2] = iScode;
                m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)][key3] = sSname;
            }

            // Writes the unit split, then the total; the unit cells are written inside a
            // data-update batch and qty after it ends.
            if (e.Column.FieldName == "qty_box" || e.Column.FieldName == "qty_ea" || e.Column.FieldName == "qty" || e.Column.FieldName == "qty_bowl")
            {
                if (!(e.Value.ToString() == string.Empty))
                {
                    dataGrid1.BeginDataUpdate();

                    if (GVar.IsBowlUse)
                    {
                        m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty_box"] = dOutQty_Box;
                        m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty_bowl"] = dOutQty_Bowl;
                        m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty_ea"] = dOutQty_Pce;
                    }
                    else
                    {
                        m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty_box"] = dOutQty_Box;
                        m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty_ea"] = dOutQty_Pce;
                    }

                    dataGrid1.EndDataUpdate();

                    // qty is written last, after the batch has ended.
                    m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty"] = dOutQty;
                }
            }

            //삭제할 row값 midx 가져옴
            if (r["midx"] == null || r["midx"].ToString() == "0" || r["midx"].ToString() == "")
            {
                // A new row needs INPUT right; without it the row's changes are rejected.
                if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.INPUT, false, true, true))
                {
                    r.RejectChanges();
                    return;
                }

                // New rows are saved only when a product name arrives; other edits wait until
                // then.
                if (e.Column.FieldName != "pname") return;

                // m_prodFindedTable was filled by GridColumnPname_Validate just before, and can
                // hold several products when multi-select was allowed on the blank entry row.
                int i = 0;
                ProgressDialog pD = null;
                // The progress dialog appears only when more than one product was picked.
                if (m_prodFindedTable.Rows.Count > 1)
                {
                    pD = new ProgressDialog();
                    pD.Show(Owner, "역생산등록중...", m_prodFindedTable.Rows.Count);
                }
                // Saves the last row, then fills the next blank row with the next product and
                // repeats: with 3 products picked, 3 rows are inserted and one empty entry row
                // remains at the end.
                while (true)
                {
                    // RecSave inserts the row and AddEmptyRow appends a fresh blank row, which the
                    // next step fills.
                    RecSave(m_dtTableMst.Rows[m_dtTableMst.Rows.Count - 1], e.Column.FieldName);
                    i += 1;
                    // Stops once every picked product has been saved.
                    if (i >= m_prodFindedTable.Rows.Count) break;

                    iListIndex = m_dtTableMst.Rows.Count - 1;
                    int iRowHandle = dataGrid1.GetRowHandleByListIndex(iListIndex);
                    // Puts the next product straight into the new blank row without the editor;
                    // the next loop pass saves it.
                    InputProduct(iRowHandle, m_prodFindedTable.Rows[i], false);

                    if (pD != null) pD.Increase();
                }
                if (pD != null) pD.Close();
                // The success notice follows the loop.
                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC);
            }
            else
            {
                // For saved rows, an edit still pending as a Proposed version is committed with
                // EndEdit so RecSave sees the new value.
                if (r.RowState == DataRowState.Unchanged && r.HasVersion(DataRowVersion.Proposed)) r.EndEdit();

                //수정권한 검사
                if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.EDIT, false, true, true))
                {
                    // Without EDIT right the row returns to its last accepted values.
                    r.RejectChanges();
                    return;
                }
                // RecSave decides between update and insert; the result only chooses the notice
                // text.
                if (RecSave(r, e.Column.FieldName))
                {
                    FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC);
                }
                else
                {
                    FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL);
                }
            }

            // Accepting the changes here means a later RejectChanges only undoes that later edit.
            m_dtTableMst.AcceptChanges();        // data가 변경되면 바로 반영해주어야한다.
        }

        //상품 검색창 이벤트
        private void GridColumnPname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // The storehouse must be set before a product can be searched.
            if (dataGrid1.GetFocusedRowCellValue("sname").ToString() == string.Empty) //입고창고가 비었을 경우 입력 불가
            {
                MessageBox.Show(J3Main.Properties.Resources.Str04986, GMod.GetApplicationProductName());
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed == true) dataGrid1.StayCurrentCell(e);
                return;
            }
            //입고사업장검사
            if (dataGrid1.GetFocusedRowCellValue("ocode").ToString() != GVar.LoginUser.OfficeCodeStr)
            {
                // Products can be entered only on rows belonging to the login user's office.
                MessageBox.Show(J3Main.Properties.Resources.Str04985, GMod.GetApplicationProductName());
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed == true) dataGrid1.StayCurrentCell(e);
                return;
            }

            // Position of the edited row in m_dtTableMst.
            int iListIndex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);
            // bAllowMultiSelect is true for every row except the last one, the blank entry row;
            // the search window allows picking several products only on that last row.
            bool bAllowMultiSelect = (iListIndex != m_dtTableMst.Rows.Count - 1);      //합계행을 빼고 이상 일때만 한번에 여러개가 옵션이 가능하다.
            // An existing row that came from a work order (makeord_midx not 0) cannot change its
            // product.
            if (bAllowMultiSelect 
                && (int)m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["makeord_midx"] != 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str08342, J3Main.Properties.Resources.Str01055);
                dataGrid1.View.HideEditor();
                return;
            }

            // Chooses the same search window as the Loaded handler, passing the typed text,
            // barcode lookup and the row's office and storehouse.
            if (Convert.ToBoolean(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params p = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                p.IsShowBoxData = false;
                p.IsGetByBarCode = true;
                p.Ocode = (int)dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["ocode"]);
                p.Scode = (int)dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["scode"]);
                if (GVar.ConfigDB.AddonProductSet == true)
                {
                    // With product sets enabled and ProductSetType 0, sets cannot be picked on
                    // existing rows.
                    p.IsProdSetNoSelect = bAllowMultiSelect && (GVar.ConfigDB.ProductSetType == 0);         //세트인 경우 선택못하게 한다.
                    p.IsProdSetMulti = true;                                                                //세트선택 품목은 구성품으로 대체해야함.
                }
                // Multi-select is on only for the blank entry row.
                p.IsAllowMultiSelect = !bAllowMultiSelect;
                IFindBox find = new ProductTable.DataFind();
                // The result is kept in m_prodFindedTable for dataview_CellValueChanged, which
                // saves every picked product.
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(find, p, Window.GetWindow(this));
            }
            else
            {
                if (Convert.ToBoolean(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {
                    ProductInformalFindWindow.Params p = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                    p.IsShowBoxData = false;
                    p.IsGetByBarCode = true;
                    p.Ocode = (int)dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["ocode"]);
                    p.Scode = (int)dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["scode"]);
                    if (GVar.ConfigDB.AddonProductSet == true)
                    {
                        p.IsProdSetNoSelect = bAllowMultiSelect && (GVar.ConfigDB.ProductSetType == 0);         //세트인 경우 선택못하게 한다.
                        p.IsProdSetMulti = true;                                                                //세트선택 품목은 구성품으로 대체해야함.
                    }
                    p.IsAllowMultiSelect = !bAllowMultiSelect;
                    IFindBox find = new ProductTable.DataFind();
                    m_prodFindedTable = TableBase.ShowMuitiFindWindow(find, p, Window.GetWindow(this));
                }
                else
                {
                    ProductFindWindow.Params p = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                    p.IsShowBoxData = false;
                    p.IsGetByBarCode = true;
                    p.Ocode = (int)dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["ocode"]);
                    p.Scode = (int)dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.Columns["scode"]);
                    if (GVar.ConfigDB.AddonProductSet == true)
                    {
                        p.IsProdSetNoSelect = bAllowMultiSelect && (GVar.ConfigDB.ProductSetType == 0);         //세트인 경우 선택못하게 한다.
                        p.IsProdSetMulti = true;                                                                //세트선택 품목은 구성품으로 대체해야함.
                    }
                    p.IsAllowMultiSelect = !bAllowMultiSelect;
                    IFindBox find = new ProductTable.DataFind();
                    m_prodFindedTable = TableBase.ShowMuitiFindWindow(find, p, Window.GetWindow(this));
                }
            }

            // The first picked product goes into the edited row through the editor; the others are
            // handled by the save loop in dataview_CellValueChanged.
            if ((m_prodFindedTable != null) && (m_prodFindedTable.Rows.Count > 0))
            {
                iListIndex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);
                InputProduct(iListIndex, m_prodFindedTable.Rows[0], true);
            }
            else
            {
                // If nothing was picked the editor closes, and with Enter pressed the cursor stays
                // in the cell.
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed == true) dataGrid1.StayCurrentCell(e);
            }
        }

        /// <summary>
        /// Copies a search result into a master row by list index and sets its quantity split; the
        /// product name goes through the open editor when _isActiveEditor is true, otherwise into
        /// the row directly.
        /// </summary>
        private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
        {
            // The target row is addressed by list index in m_dtTableMst.
            DataRow dtRow = m_dtTableMst.Rows[_listindex];
            // bAddnew is true for every row except the last one.
            bool bAddnew = (_listindex != m_dtTableMst.Rows.Count-1);

            dataGrid1.BeginDataUpdate();

            // Product code, codes, standard and barcode come from the search result.
            dtRow["pcode"] = _prodFindedRow["code"];
            dtRow["pcode1"] = _prodFindedRow["code1"];
            dtRow["pnorm"] = _prodFindedRow["norm"];
            dtRow["pcode2"] = _prodFindedRow["code2"];
            dtRow["pce_bcode1"] = _prodFindedRow["pce_bcode1"];       //바코드

            // Quantity starts at 1 and is overwritten below.
            double dQty = 1;
            // Rows other than the last keep their existing qty.
            if (bAddnew)
                dQty = (double)dtRow["qty"];
            else
            {
                // On the last row a non-zero qty typed earlier is kept; otherwise the quantity
                // from the search result is used.
                if (dtRow["qty"] != DBNull.Value && GMod.ConvertDbToDouble(dtRow["qty"]) != 0)
                    dQty = (double)dtRow["qty"];
                else
                    dQty = Convert.ToDouble(_prodFindedRow["qty"]);
            }

            // Pack sizes from the search result are cast to int, so they must be non-null there.
            int iPackQty = (int)_prodFindedRow["packqty"];
            int iBowlPackQty = (int)_prodFindedRow["bowlpackqty"];
            double iBox, iBowl, iPce;
            // Splits the quantity with the three-level conversion, whatever the bowl setting.
            GMod.CalculateQtyToBox(dQty, iPackQty, iBowlPackQty, out iBox, out iBowl, out iPce);

            dtRow["qty_box"] = iBox;
            dtRow["qty_bowl"] = iBowl;
            dtRow["qty_ea"] = iPce;
            dtRow["qty"] = dQty;

            // Through the editor the name is committed by the grid, which raises
            // dataview_CellValueChanged for pname; the save loop uses the direct path.
            if (_isActiveEditor)
                dataGrid1.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            else
                dtRow["pname"] = _prodFindedRow["name"];

            // Pack sizes are kept on the row for later conversions, ShowingEditor and
            // IsTabStopColumn.
            dtRow["packqty"] = _prodFindedRow["packqty"];
            dtRow["bowlpackqty"] = _prodFindedRow["bowlpackqty"];

            // Ends the batch begun at the start of the method.
            dataGrid1.EndDataUpdate();

            return true;
        }

        /// <summary>
        /// 상품메타에좌하는 매입가Get
        /// </summary>
        /// <param name="_pcode"></param>
        /// <param name="_scode_o"></param> 사업장+창고코드
        /// <param name="_dealdate"></param>
        /// <returns></returns>
        public double GetBuyPrice(string _pcode, string _scode_o, DateTime _dealdate, double _qnt = 0, int _nidx = 0)
        {
            // Result stays 0 when product_d has no row for the product and office.
            double buyPrice = 0;
            string strSql = string.Empty;
            // m_bigo is rebuilt for each call.
            m_bigo = string.Empty;

            // Reads the purchase price for the product in the login user's office; every result
            // below falls back to it.
            strSql = " SELECT buyprice FROM product_d WHERE pcode = " + _pcode + " AND ocode = " + GVar.LoginUser.OfficeCode.ToString();
            DataRow dr = GVar.Db.GetDataRow(strSql);

            if (dr != null)
            {
                //원가계산시 매입가 반영이 체크되어 있다면 매입가로 표시
                if (chkSetBuyPrice.IsChecked == true)
                {
                    // With the checkbox ticked the plain purchase price is returned.
                    buyPrice = (double)dr[0];
                }
                else
                {
                    DataTable dt = null;
                    // Otherwise FIFO stock layers are fetched with the day after _dealdate as the
                    // date argument, and with _nidx passed along.
                    dt = ModProdCalc.GetProdCalc_FiFo(_dealdate.AddDays(1), GVar.LoginUser.OfficeCode, _pcode, _nidx);

                    // An empty layer table falls through to the purchase-price fallback.
                    if (dt.Rows.Count > 0)
                    {
                        // Keeps layers of the given storehouse that still hold stock, oldest first
                        // by midx and seq.
                        DataRow[] ro = dt.Select(" scode = " + _scode_o + " AND qty > 0 ", " midx, seq ");

                        if (ro.Length > 0)
                        {
                            // If the first layer covers the whole quantity its price is returned;
                            // with the default _qnt of 0 any first layer qualifies.
                            if (double.Parse(ro[0]["qty"].ToString()) >= _qnt)
                            {
                                buyPrice = double.Parse(ro[0]["price"].ToString());
                                // Records the formula, e.g. " (5 * 100)".
                                m_bigo += " (" + _qnt.ToString() + " * " + ro[0]["price"].ToString() + ")";
                                return buyPrice;
                            }
                        }

                        // iQty is the quantity still to be priced, taken layer by layer.
                        double iQty = 0;
                        iQty = _qnt; //계산시작할 수량                               

                        List<double[]> iCost = new List<double[]>();

                        // Example: _qnt 5 with layers 3@100 and 4@120 gives pieces (3,100),
                        // leaving 2, then (2,120), leaving 0; any later layer adds a piece of
                        // quantity 0.
                        foreach (DataRow r in ro)
                        {
                            double rOutQty = double.Parse(r["qty"].ToString());

                            // When the remaining quantity is smaller than the layer, the piece
                            // takes only the remainder and the remainder becomes 0.
                            if (iQty < rOutQty)
                            {
                                if ((iQty - rOutQty) >= 0)
                                {
                                    iQty -= rOutQty;
                                    double[] item = { rOutQty, double.Parse(r["price"].ToString()) };
                                    iCost.Add(item);
                                }
                                else
                                {
                                    double[] item = { iQty, double.Parse(r["price"].ToString()) };
                                    iCost.Add(item);
                                    iQty = 0;
                                }
                            }
                            else if ((iQty - rOutQty) >= 0)
                            {
                                // When the layer fits, all of it is used and the remainder shrinks
                                // by its size.
                                iQty -= rOutQty;
                                double[] item = { rOutQty, double.Parse(r["price"].ToString()) };
                                iCost.Add(item);
                            }
                        }

                        // 사입재고가 부족하여 매입단가로 계산해야할경우
                        if (iQty > 0)
                        {
                            // What the layers cannot cover is priced at the purchase price: _qnt
                            // 10 with layers 3@100 and 4@120 adds a piece of 3 at buyprice. With
                            // no matching layers the whole quantity is priced this way.
                            double[] item = { iQty, (double)dr[0] };
                            iCost.Add(item);
                        }

                        // Sums quantity × price over the pieces and appends each to m_bigo.
                        double sum = 0;
                        foreach (double[] iD in iCost)
                        {
                            double iPQty = double.Parse(iD[0].ToString());
                            double iPrice = double.Parse(iD[1].ToString());

                            m_bigo += " (" + iPQty.ToString() + " * " + iPrice.ToString() + ") + ";
                            sum += (iPQty * iPrice);
                        }

                        if(m_bigo.Length>0)
                        {
                            // Removes the trailing " + " (3 characters) left by the loop.
                            m_bigo = m_bigo.Substring(0, m_bigo.Length - 3);
                        }

                        // Average cost is the sum over _qnt, rounded to the price decimals: (3×100
                        // + 2×120) / 5 = 108.
                        if (sum > 0)
                            buyPrice = Math.Round(sum / _qnt, GVar.ConfigDB.OptPriceDecNum);
                    }

                    
                    // A result of 0 falls back to the purchase price.
                    if (buyPrice == 0)
                        buyPrice = (double)dr[0];

                    
                }
            }

            // Returns 0 only when product_d has no row for the product and office.
            return buyPrice;
        }

        //입고창고 이벤트 처리
        private void GridColumnSname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Rows other than the last need EDIT right and must not come from a work order; the
            // last row, the blank entry row, needs INPUT right.
            if(dataGrid1.GetListIndexByRowHandle(e.RowHandle) != m_dtTableMst.Rows.Count - 1)
            {
                // Without the right the handler returns, leaving the typed text in the editor.
                if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.EDIT, false, true, true))
                {
                    return;
                }
                //수정불가능 조건 판단
                if ((int)m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["makeord_midx"] != 0)
                {
                    // Rows created from a work order keep their storehouse.
                    MessageBox.Show("작업지시에서 넘어온 자료는 창고를 수정할 수 없습니다.", "확인");
                    dataGrid1.View.HideEditor();
                    return;
                }
            }
            else
            {
                // The blank entry row only needs INPUT right.
                if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.INPUT, false, true, true))
                {
                    return;
                }
            }

            // Storehouse search starts from the typed text.
            StoreHousesFindWindow.Params p = new StoreHousesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            // The search is limited to the office of the edited row.
            p.Ocode = (int)m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["ocode"];
            DataRow r = TableBase.ShowFindWindow(new StoreHousesTable.DataFind(), p, Window.GetWindow(this));
            if (r != null)
            {
                // The name goes through the editor and the code into the focused row's scode.
                dataGrid1.View.ActiveEditor.EditValue = r["name"];      //판매창고명화면에 대입
                dataGrid1.SetFocusedRowCellValue("scode", r["code"]);   //판매창고코드화면에 대입
            }
            else
            {
                // With nothing picked the editor closes; with Enter pressed the cursor stays in
                // the cell.
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed == true) dataGrid1.StayCurrentCell(e);
            }
        }

        //사업장 검색창 이벤트
        private void GridColumnOname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Same authority and work-order rules as the storehouse column, applied to the office
            // column.
            if (dataGrid1.GetListIndexByRowHandle(e.RowHandle) !=
                m_dtTableMst.Rows.Count - 1)
            {
                if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.EDIT, false, true, true))
                {
                    return;
                }
                //수정불가능 조건 판단
                if ((int)m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["makeord_midx"] != 0)
                {
                    MessageBox.Show("작업지시에서 넘어온 자료는 사업장을 수정할 수 없습니다.", "확인");
                    dataGrid1.View.HideEditor();
                    return;
                }
            }
            else
            {
                if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.INPUT, false, true, true))
                {
                    return;
                }
            }

            // Office search has no office filter.
            FindWindowParamsBase p = new OfficesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            DataRow r = TableBase.ShowFindWindow(new OfficesTable.DataFind(), p, Window.GetWindow(this));
            if (r != null)
            {
                // Sets the office name through the editor and the code into ocode; when that ocode
                // change reaches dataview_CellValueChanged, the storehouse is reset to the
                // office's first one.
                dataGrid1.View.ActiveEditor.EditValue = r["comp_name"];
                dataGrid1.SetFocusedRowCellValue("ocode", r["code"]);
            }
            else
            {
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed == true) dataGrid1.StayCurrentCell(e);
            }
        }

        //기본 정렬
        private void dataGrid1_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            // Keeps the last list row, the blank entry row, at the bottom whichever direction the
            // user sorts.
            int iLastRow = m_dtTableMst.Rows.Count - 1;

            // The comparison is marked as handled unless neither row is the last one.
            e.Handled = true;
            if (e.ListSourceRowIndex1 == iLastRow)
            {
                // In ascending order the last row compares greater, in descending smaller, so it
                // sorts after everything else in both cases.
                e.Result = (e.SortOrder == ColumnSortOrder.Ascending) ? 1 : -1;
            }
            else if (e.ListSourceRowIndex2 == iLastRow)
            {
                // Mirror case when the last row is the second operand.
                e.Result = (e.SortOrder == ColumnSortOrder.Ascending) ? -1 : 1;
            }
            else
            {
                // Other pairs use the grid's normal comparison.
                e.Handled = false;
            }
        }

        //일자 이벤트 처리
        private void col_dealdate_Validate(object sender, GridCellValidationEventArgs e)
        {
            // An empty date is not allowed; it is replaced with today and the validation is marked
            // handled.
            if (e.Value == null || e.Value.ToString() == string.Empty)
            {
                MessageBox.Show(Properties.Resources.Str04973, GMod.GetApplicationProductName());
                // The editor gets today's date so the cell never holds an empty date.
                dataGrid1.View.ActiveEditor.EditValue = DateTime.Today;
                e.Handled = true;
            }
        }

        //Current Column이 변경될때 마다 -> 라인 이동시 데이터 가져온다.
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Ignores column changes before initialisation and ones without both an old and a new
            // column.
            if (this.IsInitialized == false) return;
            if (e.NewColumn == null || e.OldColumn == null) return;

            // Acts only on Enter-driven moves, so mouse and Tab navigation is left alone.
            if (!Keyboard.IsKeyDown(Key.Return) && dataGrid1.IsEnterKeyPressed == false) return;         //장바구니 부분 조절

            // Enter landing on a column that is not a tab stop is redirected.
            if (IsTabStopColumn(e.NewColumn.FieldName) == false)
            {
                // Leaving the last tab stop moves to the next row's product column: with stops
                // oname, sname, pname and qty, Enter on qty goes to the next row's pname.
                if (e.OldColumn.FieldName == m_gridTabStops[m_gridTabStops.Length - 1])
                {
                    //마지막 탭 컬럼에서 엔터 입력 시 다음 행으로 이동
                    dataGrid1.View.FocusedRowHandle = dataGrid1.View.FocusedRowHandle + 1;
                    // Focus passes to the filter box and back to the grid before the editor opens.
                    dataGrid1.CurrentColumn = dataGrid1.Columns["pname"];
                    fbProduct.Focus();
                    dataGrid1.View.Focus();

                    // The one-shot timer opens the editor 100 ms later if none is open.
                    DispatcherTimer _timer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(100) };
                    _timer.Start();
                    _timer.Tick += (sender2, args) =>
                    {
                        _timer.Stop();
                        if (dataview.ActiveEditor == null) dataview.ShowEditor();
                    };
                }
                else
                {
                    // Otherwise the cursor moves one cell right and the editor opens; that move
                    // changes the column again, so this handler repeats until a tab stop is
                    // reached.
                    dataview.MoveNextCell();
                    dataview.ShowEditor();
                }
            }
        }

        //Current ROW 변경시 마다
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Only routed change notifications are handled.
            if (e.RoutedEvent == null) return;

            DataRowView r = (e.NewItem as DataRowView);

            if (r == null)
            {
                m_dtRowMst = null;
                return;
            }

            // The focused top row becomes m_dtRowMst, which the detail grid handlers read, and its
            // components load without BOM insertion.
            m_dtRowMst = r.Row;
            RefreshSheet_Det(false);
        }

        //그리드옵션
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The cell button's work is posted to the dispatcher so it runs after the click has been
        /// handled.
        /// </summary>
        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(CellButtonClick), new object[] { });
        }

        /// <summary>
        /// Opens a lookup column's search window from its cell button.
        /// </summary>
        private void CellButtonClick()
        {
            if (dataGrid1.View.ActiveEditor == null) return;
            // Puts a value in first when the editor is empty, so the next line is always a change.
            if (dataGrid1.View.ActiveEditor.EditValue == null || dataGrid1.View.ActiveEditor.EditValue.ToString() == string.Empty) dataGrid1.View.ActiveEditor.EditValue = 1;

            // Emptying the editor and closing it commits an empty value, so the column's Validate
            // handler runs and opens the search window with no search text; the editor is then
            // reopened.
            dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            dataGrid1.View.CloseEditor();
            dataGrid1.View.ShowEditor();
        }

        /// <summary>
        /// Saves the checkbox state that InitControls restores and GetBuyPrice reads.
        /// </summary>
        private void chkSetBuyPrice_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("원가계산시 매입가적용", chkSetBuyPrice.IsChecked.ToString());
        }

        /// <summary>
        /// Opens an editor as soon as the grid view gets focus while rows exist.
        /// </summary>
        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtTableMst != null && m_dtTableMst.Rows.Count >= 1)
            {
                if (dataview.ActiveEditor == null)
                {
                    // m_bShowEditorNo is set around the call so ShowingEditor refuses BOM columns
                    // without showing its notice.
                    m_bShowEditorNo = true;
                    dataview.ShowEditor();
                    m_bShowEditorNo = false;
                }
            }
        }

        /// <summary>
        /// True only while dataview_GotFocus opens the editor, to silence ShowingEditor's notice.
        /// </summary>
        private bool m_bShowEditorNo = false;
        /// <summary>
        /// The text is selected after the current dispatcher work, once the editor has its value,
        /// so typing replaces it.
        /// </summary>
        private void dataview_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        /// <summary>
        /// Blocks editors that do not apply to the row: unit cells need a pack size, and BOM cells
        /// are editable only before the row is saved.
        /// </summary>
        private void dataview_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
        {
            DataRowView row = (DataRowView)e.Row;

            // Box quantity cannot be edited without a box pack size; IsTabStopColumn skips the
            // column for the same reason.
            if (e.Column == col_box_qty)
            {
                if (row["packqty"] == DBNull.Value || (int)row["packqty"] == 0)
                {
                    e.Cancel = true;
                }
            }
            else if (e.Column == col_bowl_qty)
            {
                // Bowl quantity likewise needs a bowl pack size.
                if (row["bowlpackqty"] == DBNull.Value || (int)row["bowlpackqty"] == 0)
                {
                    e.Cancel = true;
                }
            }
            else if (e.Column == col_bomtype)
            {
                // BOM type can be chosen only while midx is 0, before the first save, because
                // InsertMakeDetail reads it when the row is inserted.
                if (row["midx"] == DBNull.Value || (int)row["midx"] != 0)
                {
                    e.Cancel = true;
                    if (!m_bShowEditorNo)
                    {
                        FloatMsg.Show(Properties.Resources.Str08245, false);
                    }
                }
            }
            else if (e.Column == col_bomtype_seq)
            {
                // Same rule for the BOM sequence.
                if (row["midx"] == DBNull.Value || (int)row["midx"] != 0)
                {
                    e.Cancel = true;
                    if (!m_bShowEditorNo)
                    {
                        FloatMsg.Show(Properties.Resources.Str08245, false);
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether Enter stops at a column; used by both grids and by GetFirstTabColumn.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            // Before InitControls has built the list, every column counts as a stop.
            if (m_gridTabStops == null) return true;

            // Box and bowl columns stop only when the focused top-grid row has the matching pack
            // size.
            bool _result = m_gridTabStops.Contains(_fieldName);
            if (_result)
            {
                if (_fieldName == "qty_box")
                {
                    DataRowView _rowView = (DataRowView)dataGrid1.GetFocusedRow();
                    if (_rowView["packqty"] == DBNull.Value || (int)_rowView["packqty"] == 0)
                    {
                        _result = false;
                    }
                }
                else if (_fieldName == "qty_bowl")
                {
                    DataRowView _rowView = (DataRowView)dataGrid1.GetFocusedRow();
                    if (_rowView["bowlpackqty"] == DBNull.Value || (int)_rowView["bowlpackqty"] == 0)
                    {
                        _result = false;
                    }
                }
            }

            return _result;
        }

        /// <summary>
        /// Opens MakeSlip2ManageUC in YEO mode as another tab of the main window.
        /// </summary>
        private void btnMakeListOut_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon _frm = new MakeSlip2ManageUC(BomMode.YEO);
            ((MainWindow)Application.Current.MainWindow).MdiChildShow(_frm);
        }

        #region 상/하단 Spread
        /// <summary>
        /// Public hook that re-runs the query with the current filters.
        /// </summary>
        public void SetResult()
        {
            RefreshSheet();
            
        }
        #endregion

        /// <summary>
        /// Only the read side is reached, and it does nothing.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsSetData) return;
        }

        #region 하단--------------------------------------------------------------

        /// <summary>
        /// 하단에 디테일 영역
        /// </summary>

        //날짜행 클릭시 상세항목에 보여줄 것.
        private void dataGrid2_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Detail-grid counterpart of the Enter navigation, using the same tab-stop list.
            if (this.IsInitialized == false) return;

            // Only Enter-driven moves are redirected.
            if (!Keyboard.IsKeyDown(Key.Return) && dataGrid2.IsEnterKeyPressed == false) return;      //기존그대로 놔두니 메모도 엔터때문에 넘어가 버림.

            // Non-stop columns are skipped one cell at a time; each move re-enters this handler.
            if (IsTabStopColumn(e.NewColumn.FieldName) == false)
            {
                tableView2.MoveNextCell();
            }
        }

        //입고사업장 이벤트 처리
        private void GridColumn2_Oname_Validate(object sender, GridCellValidationEventArgs e)
        {
            //공급사업장 찾아오기
            FindWindowParamsBase p = new OfficesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            // Office search for a detail row, with no office filter.
            DataRow r = TableBase.ShowFindWindow(new OfficesTable.DataFind(), p, Window.GetWindow(this));
            if (r != null)
            {
                int iListIndex = dataGrid2.GetListIndexByRowHandle(e.RowHandle);
                // The code is written to the table row and to the focused row, and the name
                // through the editor.
                m_dtTableDet.Rows[iListIndex]["ocode"] = r["code"];    //판매창고코드화면에 대입
                dataGrid2.View.ActiveEditor.EditValue = r["comp_name"];
                dataGrid2.SetFocusedRowCellValue("ocode", r["code"]);
            }
            else
            {
                dataGrid2.View.HideEditor();
                if (dataGrid2.IsEnterKeyPressed == true) dataGrid1.StayCurrentCell(e);
            }
        }

        //입고사업장창호출 -> Validate 이벤트 호출
        private void ButtonEditSettings2_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Deferred through the dispatcher for the same reason as
            // ButtonEditSettings_DefaultButtonClick.
            Dispatcher.BeginInvoke(new Action(CellButtonClick2), new object[] { });
        }
        /// <summary>
        /// Detail-grid version of CellButtonClick: forces an empty commit so the Validate handler
        /// opens the search window.
        /// </summary>
        private void CellButtonClick2()
        {
            if (dataGrid2.View.ActiveEditor == null) return;
            if (dataGrid2.View.ActiveEditor.EditValue == null || dataGrid2.View.ActiveEditor.EditValue.ToString() == string.Empty) dataGrid2.View.ActiveEditor.EditValue = 1;

            dataGrid2.View.ActiveEditor.EditValue = string.Empty;
            dataGrid2.View.CloseEditor();
            dataGrid2.View.ShowEditor();
        }

        //상품 검색창 이벤트
        private void GridColumn2_Pname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // List index of the detail row, used when the search result is applied.
            int iListIndex = dataGrid2.GetListIndexByRowHandle(e.RowHandle);

            // Same window choice as elsewhere, but in SALE mode, without adding new products,
            // filtered by the master row's office and the login user's storehouse.
            if (Convert.ToBoolean(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params p = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                p.IsAllowProdAddNew = false;
                p.BizMode = BizMode.SALE;
                p.Ocode = (int)m_dtRowMst["ocode"];
                p.Scode = GVar.LoginUser.StoreHouseCode;
                IFindBox find = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(find, p, Window.GetWindow(this));
            }
            else
            {
                if (Convert.ToBoolean(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {
                    ProductInformalFindWindow.Params p = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                    p.IsAllowProdAddNew = false;
                    p.BizMode = BizMode.SALE;
                    p.Ocode = (int)m_dtRowMst["ocode"];
                    p.Scode = GVar.LoginUser.StoreHouseCode;
                    IFindBox find = new ProductTable.DataFind();
                    m_prodFindedTable = TableBase.ShowMuitiFindWindow(find, p, Window.GetWindow(this));
                }
                else
                {
                    ProductFindWindow.Params p = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                    p.IsAllowProdAddNew = false;
                    p.BizMode = BizMode.SALE;
                    p.Ocode = (int)m_dtRowMst["ocode"];
                    p.Scode = GVar.LoginUser.StoreHouseCode;
                    IFindBox find = new ProductTable.DataFind();
                    m_prodFindedTable = TableBase.ShowMuitiFindWindow(find, p, Window.GetWindow(this));
                }
            }

            // Only the first picked product is checked and entered here; the rest are handled by
            // the insert loop in tableView2_CellValueChanged.
            if ((m_prodFindedTable != null) && (m_prodFindedTable.Rows.Count > 0))
            {
                //현재행의 상품이랑 기존 선택된 행의 상품이랑 같은지 검색
                if (m_prodFindedTable.Rows[0]["code"].ToString() == m_dtRowMst["pcode"].ToString())
                {
                    // A component cannot be the same product as the master row.
                    MessageBox.Show(J3Main.Properties.Resources.Str08234, J3Main.Properties.Resources.Str01055);
                    dataGrid2.View.HideEditor();
                    if (dataGrid2.IsEnterKeyPressed == true) dataGrid2.StayCurrentCell(e);
                    return;
                }

                //현재항목의 상품 검색
                if (GVar.Db.GetRowCount("makelist_d", "midx = " + m_dtRowMst["midx"].ToString() + " AND pcode = " + m_prodFindedTable.Rows[0]["code"].ToString(), true) > 0)
                {
                    // A product already saved as a component of this midx is refused.
                    MessageBox.Show(J3Main.Properties.Resources.Str08235, J3Main.Properties.Resources.Str01055);
                    dataGrid2.View.HideEditor();
                    if (dataGrid2.IsEnterKeyPressed == true) dataGrid2.StayCurrentCell(e);
                    return;
                }

                // Puts the first product into the row through the editor so the grid commits the
                // name.
                InputProduct_Det(iListIndex, m_prodFindedTable.Rows[0], true);
            }
            else
            {
                dataGrid2.View.HideEditor();
                if (dataGrid2.IsEnterKeyPressed == true) dataGrid2.StayCurrentCell(e);
            }
        }

        //상품 검색창에 보이기 -> Validate 이벤트 호출
        private bool InputProduct_Det(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
        {
            // Detail row addressed by list index in m_dtTableDet.
            DataRow dtRow = m_dtTableDet.Rows[_listindex];

            // bAddnew is true when the row's KeyField2 value is above 0, a saved row; unsaved rows
            // carry a non-positive key, as DeleteDetail_Det also assumes.
            bool bAddnew = ((int)dtRow[m_dbDet.KeyField2] > 0);      //마지막 row인지 검사

            // Saved rows keep their qty; unsaved rows take the search result's qty.
            double dQty = 0;
            if (bAddnew)
                dQty = (double)dtRow["qty"];
            else
                dQty = Convert.ToDouble(_prodFindedRow["qty"]);

            // The name goes through the editor when called from the Validate handler, otherwise
            // into the row.
            if (_isActiveEditor)
                dataGrid2.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            else
                dtRow["pname"] = _prodFindedRow["name"];

            // Standard, unit and code are copied whichever path set the name.
            dtRow["pnorm"] = _prodFindedRow["norm"];
            dtRow["unit"] = _prodFindedRow["unit"];
            dtRow["pcode"] = _prodFindedRow["code"];

            // Only unsaved rows get the search quantity.
            if (!bAddnew)
                dtRow["qty"] = dQty;

            return true;
        }

        //창고 검색창 이벤트
        private void GridColumn2_Sname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Storehouse search for a detail row, with no office filter.
            StoreHousesFindWindow.Params p = new StoreHousesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            DataRow r = TableBase.ShowFindWindow(new StoreHousesTable.DataFind(), p, Window.GetWindow(this));
            if (r != null)
            {
                int iListIndex = dataGrid2.GetListIndexByRowHandle(e.RowHandle);
                // The code is written to the table row and the focused row, the name through the
                // editor.
                m_dtTableDet.Rows[iListIndex]["scode"] = r["code"];    //판매창고코드화면에 대입
                dataGrid2.View.ActiveEditor.EditValue = r["name"];      //판매창고명화면에 대입
                dataGrid2.SetFocusedRowCellValue("scode", r["code"]);
            }
            else
            {
                dataGrid2.View.HideEditor();
                if (dataGrid2.IsEnterKeyPressed == true) dataGrid2.StayCurrentCell(e);
            }
        }

        //상품 검색창 상품 분류명 보여주기
        private void tableView2_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter handling for the detail grid, limited to an open editor in a lookup column.
            if (e.Key != Key.Return) return;
            if (dataGrid2.View.ActiveEditor == null) return;
            // Only product, office and storehouse columns open search windows here.
            if (new string[] { "pname", "oname", "sname" }.Contains(dataGrid2.CurrentColumn.FieldName) == false) return;

            //같은 열에 연이어 작성되어 있는 부분이 없는 경우 열 전체가 선택된 상태가 됨.
            //active표시만 된 상태인 것으로 보임
            string strFocusedValue = string.Empty;
            string strActiveEditValue = string.Empty;
            if (dataGrid2.GetFocusedValue() != null)
            {
                strFocusedValue = dataGrid2.GetFocusedValue().ToString();
            }

            if ((dataGrid2.View.ActiveEditor != null) && (dataGrid2.View.ActiveEditor.EditValue != null))
            {
                strActiveEditValue = dataGrid2.View.ActiveEditor.EditValue.ToString();
            }

            // Same empty-value toggle as dataview_PreviewKeyDown, so Enter on an empty lookup cell
            // opens its search window.
            if ((strFocusedValue == string.Empty) && (strActiveEditValue == string.Empty))
            {
                if (dataGrid2.View.ActiveEditor != null)
                {
                    dataGrid2.View.ActiveEditor.EditValue = 1;
                    dataGrid2.View.ActiveEditor.EditValue = string.Empty;
                }
            }
        }

        //UPDATE SQL
        private void tableView2_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Same reference comparison as in dataview_CellValueChanged.
            if (e.OldValue == e.Value) return;
            // Name edits are handled by the Validate handlers.
            if (e.Column.FieldName == "oname" || e.Column.FieldName == "sname") return;

            int iScode = 0;
            string sSname = string.Empty;
            const string key2 = "scode";
            const string key3 = "sname";
            double dOutQty = 0;
            // Serial results collected below and passed on to UpdateDetail_Det.
            bool bSerialUpdateYn = false;
            int iReturnType = 0;
            string sDelKeys = string.Empty;
            double dPlusReturnQty = 0;

            // ObjRow and r refer to the edited detail row.
            DataRowView ObjRow = (DataRowView)dataGrid2.GetRow(e.RowHandle);
            DataRow r = ((DataRowView)e.Row).Row;     //수정할 row값 midx 가져옴
            int iListIndex = dataGrid2.GetListIndexByRowHandle(e.RowHandle);
            // Quantity on an unsaved detail row needs office, storehouse and product first.
            if (e.Column.FieldName == "qty")
            {
                if (e.Value.ToString() != string.Empty)
                {
                    // seq null, "0" or empty marks an unsaved detail row.
                    if (ObjRow.Row["seq"] == null || ObjRow.Row["seq"].ToString() == "0" || ObjRow.Row["seq"].ToString() == "")
                    {
                        if (ObjRow.Row["oname"] == null || ObjRow.Row["oname"].ToString() == "")
                        {
                            MessageBox.Show("입고사업장을 먼저 선택하여 주십시오.", "확인");
                            ObjRow.Row[e.Column.FieldName] = e.OldValue;
                            dataGrid2.CurrentColumn = dataGrid2.GetFirstTabColumn(IsTabStopColumn);
                            dataGrid2.SelectItem(dataGrid2.View.FocusedRowHandle);
                            return;
                        }

                        if (ObjRow.Row["sname"] == null || ObjRow.Row["sname"].ToString() == "")
                        {
                            MessageBox.Show("입고창고를 먼저 선택하여 주십시오.", "확인");
                            ObjRow.Row[e.Column.FieldName] = e.OldValue;
                            dataGrid2.CurrentColumn = dataGrid2.GetFirstTabColumn(IsTabStopColumn);
                            dataGrid2.SelectItem(dataGrid2.View.FocusedRowHandle);
                            return;
                        }

                        if (ObjRow.Row["pname"] == null || ObjRow.Row["pname"].ToString() == "")
                        {
                            MessageBox.Show(J3Main.Properties.Resources.Str08339, J3Main.Properties.Resources.Str01055);
                            ObjRow.Row[e.Column.FieldName] = e.OldValue;
                            dataGrid2.CurrentColumn = dataGrid2.GetFirstTabColumn(IsTabStopColumn);
                            dataGrid2.SelectItem(dataGrid2.View.FocusedRowHandle);
                            return;
                        }
                    }
                }
            }

            // An office change picks that office's first storehouse, applied further down.
            if (e.Column.FieldName == "ocode")
            {
                iScode = StoreHousesTable.GetFirstData(GVar.Db, Int32.Parse((dataGrid2.GetCellValue(e.RowHandle, e.Column.FieldName)).ToString()), out sSname);
            }

            // The new quantity is kept for the serial check below.
            if (e.Column.FieldName == "qty")
            {
                if (e.Value.ToString() != string.Empty)
                {
                    dOutQty = double.Parse((e.Value).ToString());
                }
            }

            // Serial checks run only for saved rows, for office, storehouse or quantity changes
            // with a value, when the serial add-on is on and the row has serials.
            if (r["seq"] != null && r["seq"].ToString() != "0" && r["seq"].ToString() != "")               //Insert 이후의 품목만 Serial번호 체크 진행
            {
                if (e.Column.FieldName == "ocode" || e.Column.FieldName == "scode" || e.Column.FieldName == "qty")
                {
                    if (e.Value.ToString() != string.Empty)
                    {
                        if (GVar.ConfigDB.AddonSerialManager == true)
                        {
                            if (ModSerial.IsSerialYn(SerialType.MAKEIN, Int32.Parse(r["midx"].ToString()), Int32.Parse(r["seq"].ToString())))
                            {
                                // Office or storehouse changes must pass the serial deletion
                                // check; iReturnType records which field changed.
                                if (e.Column.FieldName == "ocode" || e.Column.FieldName == "scode" || e.Column.FieldName == "pname")
                                {
                                    //Serial번호 2단계 삭제만 검증
                                    if (ModSerial.ChkDel_Validation(SerialType.MAKEIN, Int32.Parse(r["midx"].ToString()), Int32.Parse(r["seq"].ToString())))
                                    {
                                        // 3 marks an office change and 4 a storehouse change.
                                        bSerialUpdateYn = true;
                                        if (e.Column.FieldName == "ocode")
                                        {
                                            iReturnType = 3;
                                        }
                                        else if (e.Column.FieldName == "scode")
                                        {
                                            iReturnType = 4;
                                        }
                                        else if (e.Column.FieldName == "pname")
                                        {
                                            iReturnType = 5;
                                        }
                                    }
                                    else
                                    {
                                        // If the check fails the old value is restored and the
                                        // serial list opens read-only (view type 0) before
                                        // returning.
                                        MessageBox.Show("이미 출고된 시리얼번호가 있어서 수정이 불가합니다.", "확인");
                                        ObjRow.Row[e.Column.FieldName] = e.OldValue;
                                        dataGrid2.CurrentColumn = dataGrid2.GetFirstTabColumn(IsTabStopColumn);
                                        dataGrid2.SelectItem(dataGrid2.View.FocusedRowHandle);
                                        ShowSerialReport(SerialType.MAKEIN, out iReturnType, out sDelKeys, out dPlusReturnQty,
                                            Int32.Parse(r["midx"].ToString()), Int32.Parse(r["seq"].ToString()), 0);              //데이터 조회
                                        return;
                                    }
                                }
                                else
                                {
                                    // A quantity change opens the serial dialog in edit mode (type
                                    // 1) with the new quantity; cancelling restores the old value
                                    // and stops the save.
                                    if (ShowSerialReport(SerialType.MAKEIN, out iReturnType, out sDelKeys, out dPlusReturnQty,
                                        Int32.Parse(r["midx"].ToString()), Int32.Parse(r["seq"].ToString()), 1, dOutQty) == false)      //Serial번호 측정
                                    {
                                        ObjRow.Row[e.Column.FieldName] = e.OldValue;
                                        dataGrid2.CurrentColumn = dataGrid2.GetFirstTabColumn(IsTabStopColumn);
                                        dataGrid2.SelectItem(dataGrid2.View.FocusedRowHandle);
                                        return;
                                    }

                                    // Confirmed dialog: the serial results from the out parameters
                                    // go along with the update.
                                    bSerialUpdateYn = true;
                                }
                            }
                        }
                    }
                }
            }

            // Applies the storehouse found for the new office.
            if (e.Column.FieldName == "ocode")
            {
                m_dtTableDet.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)][key2] = iScode;
                m_dtTableDet.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)][key3] = sSname;
            }

            //입력모드(신규)인가?
            if (r.RowState == DataRowState.Added)
            {
                // New detail rows need INPUT right; without it the edited value is put back.
                if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.INPUT, false, true, true))
                {
                    r[e.Column.FieldName] = e.OldValue;
                    return;
                }

                // Only a product choice inserts a new detail row; other edits to an unsaved row
                // are undone.
                if (e.Column.FieldName != "pname")
                {
                    r[e.Column.FieldName] = e.OldValue;
                    return;
                }

                // Counts picked products already inserted.
                int iFindCount = 0;
                while (true)
                {
                    // Inserts the row under m_dtRowMst; a failed insert ends the loop.
                    if (!m_dbDet.InsertRow(r, m_dtRowMst, true, false)) break;

                    // Inserting at the last row appends a new blank row; inserting elsewhere adds
                    // one right after while products remain.
                    if (iListIndex == m_dtTableDet.Rows.Count - 1) 
                        AddNewRow_Det(-1);
                    else if (iFindCount < m_prodFindedTable.Rows.Count - 1)
                        AddNewRow_Det(iListIndex + 1);

                    // Stops after the last picked product.
                    iFindCount += 1;
                    if (iFindCount >= m_prodFindedTable.Rows.Count) break;

                    // Example: 3 products picked on the last row give 3 inserts and one empty row
                    // left at the end.
                    iListIndex = m_dtTableDet.Rows.Count - 1;
                    r = m_dtTableDet.Rows[iListIndex];
                    // Fills the last row with the next product without the editor; the next loop
                    // pass inserts it.
                    InputProduct_Det(iListIndex, m_prodFindedTable.Rows[iFindCount], false);
                }
            }
            else
            {
                // Saved rows need EDIT right; otherwise all changes of the row are rejected.
                if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.EDIT, false, true, true))
                {
                    r.RejectChanges();
                    return;
                }

                // Commits a pending Proposed version before saving, as in the master grid.
                if (r.RowState == DataRowState.Unchanged && r.HasVersion(DataRowVersion.Proposed)) r.EndEdit();
                // A failed update rejects the row's changes so the grid shows the stored values
                // again.
                if (!UpdateDetail_Det(r, e.Column.FieldName, iListIndex, bSerialUpdateYn, iReturnType, sDelKeys, dPlusReturnQty))
                {
                    r.RejectChanges();
                    return;
                }
            }
        }

        /// <summary>
        /// Saves a detail row through m_dbDet with m_dtRowMst as its master; the remaining
        /// parameters are accepted but not read here.
        /// </summary>
        private bool UpdateDetail_Det(DataRow _dtRow, string _fieldName, int _listindex, 
            bool _bSerialUpdateYn = false, int _iReturnType = 0, string _sDelKeys = "", double dPlusReturnQty = 0)
        {
            // Stamps the current user as updater.
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;
            // DataInputPath.NONE is passed as the input path.
            if (m_dbDet.UpdateRow(_dtRow, m_dtRowMst, false, DataInputPath.NONE) == false) return false;

            return true;
        }

        //하단 Detail 상세 데이터 리프레시
        private bool RefreshSheet_Det(bool _bAddBomDataYn = true)
        {
            // Clears the current details first so the grid shows none when the method returns
            // early.
            if (m_dtTableDet != null) m_dtTableDet.Clear();
            // No focused master row means no details.
            if (m_dtRowMst == null) return false;
            // midx 0 means the master row has not been saved yet, so it has no components.
            if (GMod.ConvertToInt(m_dtRowMst["midx"].ToString()) == 0) return false;       //최초등록시는 midx가 0이므로 상세정보가 없음

            StringBuilder sb = new StringBuilder();

            sb.Clear();
            // All detail columns plus product, storehouse and office display fields.
            sb.Append("SELECT a.*");
            sb.Append(" , p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty");
            sb.Append(" , p.unit, s.name AS sname, p.name as pname, p.norm as pnorm, o.comp_name AS oname");
            // Inner joins drop detail rows whose product, storehouse or office is missing.
            sb.Append(" FROM makelist_d AS a");
            sb.Append(" INNER JOIN product_m AS p ON a.pcode = p.code");
            sb.Append(" INNER JOIN storehouses AS s ON a.scode = s.code");
            sb.Append(" INNER JOIN offices AS o ON a.ocode = o.code");
            // Only the components of the current master row, ordered by product code.
            sb.AppendFormat(" WHERE a.midx = {0}",GMod.ConvertToInt(m_dtRowMst["midx"].ToString()));
            sb.Append(" ORDER BY a.pcode");
            string _sql = sb.ToString();

            // The old table is disposed before the new one replaces it.
            if (m_dtTableDet != null) m_dtTableDet.Dispose();
            m_dtTableDet = GVar.Db.GetDataTable(_sql, true, false);
            if (m_dtTableDet == null) return false;

            // Keys the rows by seq; DeleteDetail_Det removes rows by this key.
            GVar.Db.CreateTablePrimaryKey(m_dtTableDet, "seq");
            // Binds before the blank row is added, so the grid shows it.
            dataGrid2.ItemsSource = m_dtTableDet;

            // With no components and _bAddBomDataYn true, InsertMakeDetail writes them from the
            // BOM to the database.
            if (m_dtTableDet.Rows.Count == 0)
            {
                if (_bAddBomDataYn)
                    InsertMakeDetail();
            }

            // Saved master rows get a blank detail row at the end, focused on its product column
            // for entry.
            if (m_dtRowMst["midx"].ToString() != "0")
            {
                // AddNewRow_Det(-1) appends at the end.
                AddNewRow_Det(-1);
                tableView2.MoveLastRow();               //MoveFirstRow(), MoveLastRow()

                dataGrid2.CurrentColumn = dataGrid2.Columns["pname"];
                dataGrid2.SelectItem(dataGrid2.View.FocusedRowHandle);
            }

            return true;
        }

        //사입상품 행 추가
        private DataRow AddNewRow_Det(int _insertPos = -1, DataRow _nRow = null)
        {
            // Source master row for the new detail row's defaults.
            DataRow dtRow = null;

            //값이 없을 경우, dataGrid1의 선택행의 row
            if (_nRow == null)
            {
                // Without an explicit row, dataGrid1's focused row is used; with no focused row
                // nothing is added and null is returned.
                int iFocusRowHandle = dataGrid1.View.FocusedRowHandle;
                if (iFocusRowHandle < 0) return null;

                // Values come from the master row's DataRow.
                dtRow = ((DataRowView)dataGrid1.GetRow(iFocusRowHandle)).Row;           //선택한 row는 상위 dataGrid1에서 선택된 n번째 row
            }
            else
            {
                // A caller can pass the master row directly.
                dtRow = _nRow;           //선택한 row는 상위 dataGrid1에서 선택된 n번째 row
            }

            // Office code and its name, looked up in the offices table.
            int _ioCode = GMod.ConvertToInt(dtRow["ocode"].ToString());
            string _osName = GetOfficeName(_ioCode);

            // GetNewRow adds the row to m_dtTableDet at _insertPos, where -1 means the end.
            DataRow newRow = m_dbDet.GetNewRow(m_dtTableDet, _insertPos);
            newRow["midx"] = GMod.ConvertToInt(dtRow["midx"].ToString());
            newRow["unit"] = DBNull.Value;
            newRow["packqty"] = DBNull.Value;
            newRow["bowlpackqty"] = DBNull.Value;
            // New rows start with quantity 0 and unitqty 1, and inherit the master's office and
            // storehouse.
            newRow["qty"] = 0;
            // unitqty 1 means ChangeRawQty sets this row's qty equal to the master's good
            // quantity.
            newRow["unitqty"] = 1;
            newRow["ocode"] = _ioCode;
            newRow["oname"] = _osName;
            newRow["scode"] = dtRow["scode"];
            newRow["sname"] = dtRow["sname"];
            newRow["data_creator"] = GVar.LoginUser.UserCode;
            newRow["data_updater"] = GVar.LoginUser.UserCode;

            // With at most one row the office and storehouse are set again to the same master
            // values.
            if (m_dtTableDet.Rows.Count <= 1)
            {
                newRow["ocode"] = _ioCode;                      //입고사업장코드
                newRow["oname"] = _osName;                      //입고사업장명
                newRow["scode"] = dtRow["scode"];               //입고창고코드
                newRow["sname"] = dtRow["sname"];               //입고창고명
            }

            return newRow;
        }

        /// <summary>
        /// 사업장코드->사업장이름
        /// </summary>
        /// <param name="_iOcode"></param>
        /// <returns></returns>
        private string GetOfficeName(int _iOcode)
        {
            // Looks up an office name by its code.
            string sOname = string.Empty;

            sOname = "SELECT a.comp_name FROM offices AS a WHERE a.code = " + _iOcode.ToString();

            // Returns the scalar result of the query.
            return GVar.Db.ExecuteScalar(sOname);
        }

        /// <summary>
        /// Inserts a blank detail row at a position chosen by the helper.
        /// </summary>
        private void btnRowInserdt_Det_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTableDet == null) return;
            if (m_dtTableDet.Rows.Count == 0) return;

            // The helper chooses a valid insert index for the focused row; a negative index means
            // no insert.
            int _insertPopIdx = m_dbDet.GetListIndexValidInsertRow(m_dtTableDet, dataGrid2, tableView2.FocusedRowHandle);
            // Adds the row there, focuses it and opens its editor.
            if (_insertPopIdx >= 0)
            {
                AddNewRow_Det(_insertPopIdx);
                tableView2.FocusedRowHandle = dataGrid2.GetRowHandleByListIndex(_insertPopIdx);

                // The editor opens only if none is open.
                if (tableView2.ActiveEditor == null) tableView2.ShowEditor();
            }
        }

        /// <summary>
        /// Deletes the selected detail rows and shows a notice when at least one was deleted.
        /// </summary>
        private void btnDel_Det_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTableDet == null) return;
            if (m_dtTableDet.Rows.Count == 0) return;

            // DeleteDetail_Det returns the number of rows deleted in the database.
            if (DeleteDetail_Det(false) > 0)
            {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this);
            }
        }

        //delete
        private int DeleteDetail_Det(bool _isAllDelete)
        {
            // A table of one row holds only the blank entry row, so there is nothing to delete.
            if (m_dtTableDet.Rows.Count <= 1) return 0;

            // Marks selections made here so they can be undone on cancel.
            bool bNoSelectedRow = false;

            //전체 삭제를 그리드의 선택 아이템 처리와 동급으로 만들기 위해
            //전체 삭제는 그리드의 선택 아이템을 모두 선택후 진행한다.
            if (!_isAllDelete)
            {
                // With nothing selected the focused row is selected and treated as the target.
                if (dataGrid2.SelectedItems.Count == 0)
                {
                    dataGrid2.SelectItem(tableView2.FocusedRowHandle);//itemSource에서 focus되어있는 row를 선택
                    bNoSelectedRow = true;
                }
            }
            else
            {
                // Delete-all is done by selecting every row, so both modes share the code below.
                dataGrid2.SelectAll();
                bNoSelectedRow = true;
            }

            // Handle of the last detail row, the blank entry row.
            int iLastRowHandle = dataGrid2.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);            //합계행 리스트 인덱스
            // A single selection on the last row is refused.
            if (dataGrid2.SelectedItems.Count == 1)
            {
                if ((dataGrid2.GetSelectedRowHandles())[0] == iLastRowHandle)
                {
                    MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.MSG_DEL_LAST_ROW, "");
                    if (bNoSelectedRow)
                    {
                        dataGrid2.UnselectAll();
                    }
                    return 0;
                }

                // Rows with a negative key were never saved; they are removed from the table only,
                // no database call is made, and 0 is returned.
                DataRowView r = (DataRowView)dataGrid2.SelectedItems[0];

                Int32 Seq = (Int32)r[m_dbDet.KeyField2];

                if (Seq < 0)
                {
                    GVar.Db.DataRowDelete(m_dtTableDet, Seq);
                    return 0;
                }
            }

            // The blank entry row is unselected so it is never deleted.
            dataGrid2.UnselectItem(iLastRowHandle);
            string sTitle;
            string sMsg;
            // The confirmation shows the selected count, or the delete-all wording.
            if (!_isAllDelete)
            {
                sTitle = J3Main.Properties.Resources.Str02600;
                sMsg = string.Format(J3Main.Properties.Resources.Str04025, J3Main.Properties.Resources.MSG_DEL_YN, dataGrid2.SelectedItems.Count);
            }
            else
            {
                sTitle = J3Main.Properties.Resources.Str00003;
                sMsg = string.Format("{0}", J3Main.Properties.Resources.MSG_DEL_ALL_YN);
            }

            // Cancelling clears the selection made above and returns 0.
            if (MjLib.MsgBox.ShowYesNo(sMsg, sTitle) == MessageBoxResult.No)
            {
                if (bNoSelectedRow) dataGrid2.UnselectAll();//전체 선택상태 해제
                return 0;
            }

            // Keys are copied first so the loop below works on a fixed list while rows leave
            // m_dtTableDet.
            string[] array_midx = new string[dataGrid2.SelectedItems.Count];
            string[] array_seq = new string[dataGrid2.SelectedItems.Count];

            int _idx = 0;
            // KeyField and KeyField2 hold the master key and row sequence.
            foreach (DataRowView r in dataGrid2.SelectedItems)
            {
                array_midx[_idx] = r[m_dbDet.KeyField].ToString();
                array_seq[_idx] = r[m_dbDet.KeyField2].ToString();
                _idx++;
            }


            // Rows are deleted in selection order; the first database failure stops the loop and
            // returns the count so far.
            int _cnt = 0;
            for (int i = 0; i < array_midx.Length; i++)
            {
                if (m_dbDet.DeleteRow(array_midx[i], array_seq[i], false) == false) return _cnt;
                _cnt++;
                // Each row leaves the table only after its database delete succeeds.
                GVar.Db.DataRowDelete(m_dtTableDet, array_seq[i]);
            }

            // Example: 3 selected including the blank row gives 2 keys, 2 deletes and a return of
            // 2.
            return _cnt;
        }

        #endregion

        /// <summary>
        /// 선택된 생산행의 역생산 BOM 구성품을 상세 항목으로 등록한다.
        /// </summary>
        private void InsertMakeDetail(bool bWaitView = true)
        {
            // Reads the BOM for the master row's product, type and sequence, and inserts one
            // detail row per component.
            string sql = string.Empty;

            string _pcode = string.Empty;
            int _bomtype = 0, _bomtypeseq = 0;
            double _iQty = 0;
            int _iMidx = -1;
            WaitDialog pW = null;                   //작업표시줄 
            DataTable _dtBomHead = null;            //BOM헤더테이블

            // Without a current master row nothing is inserted.
            if (m_dtRowMst != null)
            {
                // Product, quantity, key and BOM selection are parsed from the master row.
                _pcode = m_dtRowMst["pcode"].ToString();                               //상품코드
                _iQty = double.Parse(m_dtRowMst["qty"].ToString());
                _iMidx = Int32.Parse(m_dtRowMst["midx"].ToString());
                _bomtype = Int32.Parse(m_dtRowMst["bomtype"].ToString());
                _bomtypeseq = Int32.Parse(m_dtRowMst["bomtype_seq"].ToString());
            }
            else
            {
                return;
            }

            // The component list comes from bomlist_yeo, with product data and the purchase price.
            sql = "SELECT";
            sql += " a.pscode AS pcode, a.qty,";
            sql += " p.code1 AS pcode1,";
            sql += " p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty,";
            sql += " p.unit, p.name AS pname, p.norm AS pnorm, '' as remarks, d.buyprice";
            sql += " , a.scode";
            // Each BOM line gives a component product, its quantity per unit and a storehouse.
            sql += " FROM bomlist_yeo AS a";
            sql += " INNER JOIN product_m AS p ON a.pscode = p.code";
            // Purchase prices come from the master office's product_d rows; components without
            // such a row are left out by the inner join.
            sql += " INNER JOIN product_d AS d ON p.code = d.pcode AND d.ocode = " + (int.Parse(m_dtRowMst["ocode"].ToString())).ToString();
            sql += " WHERE";
            // BOM type, sequence and parent product must all match.
            sql += " a.bomtype = " + _bomtype.ToString();
            sql += " AND a.seq = " + _bomtypeseq.ToString();
            sql += " AND a.pcode = " + _pcode;
            sql += " ORDER BY a.pscode ASC";

            // A failed or empty query ends the method without inserting anything.
            _dtBomHead = GVar.Db.GetDataTable(sql, true, false);
            if (_dtBomHead == null) return;
            if (_dtBomHead.Rows.Count == 0) return;

            // The wait dialog is optional so callers can hide it.
            if (bWaitView) pW = new WaitDialog(Owner, "역생산 데이터 생성중...");

            // One detail row per component.
            for (int i = 0; i < _dtBomHead.Rows.Count; i++)
            {
                DataRow dr = _dtBomHead.Rows[i];
                InsertMakeDetail_Det(_iMidx, _iQty, dr);
            }

            if (pW != null) pW.Close();
        }

        /// <summary>
        /// Inserts a single component row with its quantity scaled by the master quantity.
        /// </summary>
        private void InsertMakeDetail_Det(int _iMidx, double _qty, DataRow _nRow)
        {
            double _realQty = 0;
            // Master qty 10 with a BOM quantity of 0.5 gives a detail qty of 5.
            _realQty = _qty * double.Parse(_nRow["qty"].ToString());

            // A separate helper and empty table are used, so the inserted row does not appear in
            // m_dtTableDet until the next RefreshSheet_Det.
            MakeListDetTable _dbDet = new MakeListDetTable(GVar.Db, BomMode.YEO);
            DataTable _DtTable = _dbDet.GetEmptyDataTable();

            DataRow newRow = _dbDet.GetNewRow(_DtTable);
            // Links the component to the master row's key.
            newRow["midx"] = _iMidx;                                                                          //외상매출마스터키
            newRow["pcode"] = _nRow["pcode"];                                                                   //상품코드
            // The office comes from the master row and the storehouse from the BOM line.
            newRow["ocode"] = m_dtRowMst["ocode"];                                    //입고사업장코드
            newRow["scode"] = _nRow["scode"];                                         //입고창고코드
            // The BOM quantity is stored as unitqty, which ChangeRawQty later multiplies by the
            // master's good quantity.
            newRow["unitqty"] = _nRow["qty"];
            newRow["qty"] = _realQty;                                                   //계상재고수량
            // The unit price is the office's purchase price.
            newRow["price"] = _nRow["buyprice"];                                        //단가
            newRow["data_creator"] = GVar.LoginUser.UserCode;
            newRow["data_updater"] = GVar.LoginUser.UserCode;

            // Rows failing validation are skipped without a message.
            if (!_dbDet.IsValidInput(SaveMode.ADDNEW, newRow)) return;
            // The master row argument is null here.
            _dbDet.InsertRow(newRow, null, true, false);
        }

        // 사입 재고 변경
        private void ChangeRawQty(double _dQty)
        {
            // Without loaded details there is nothing to rescale.
            if (m_dtTableDet == null) return;
            if (m_dtTableDet.Rows.Count == 0) return;

            bool bSerialUpdateYn = false;
            int iReturnType = 0;
            string sDelKeys = string.Empty;
            double dPlusReturnQty = 0;

            // Shows a wait dialog while every saved component is updated.
            WaitDialog pW = new WaitDialog(Owner, "역생산 상품 수량변경중...");
            // Walks the detail rows of the focused master.
            for (int i = 0; i < m_dtTableDet.Rows.Count; i++)
            {
                DataRow r = m_dtTableDet.Rows[i];

                // Rows still in Added state are skipped.
                if (r.RowState != DataRowState.Added)                            //전체 라인
                {
                    // New qty = good quantity × unitqty: 8 × 2.5 = 20.
                    r["qty"] = _dQty * (double)r["unitqty"];

                    // Each row is saved at once.
                    if (!UpdateDetail_Det(r, "qty", i, bSerialUpdateYn, iReturnType, sDelKeys, dPlusReturnQty))
                    {
                        // The first failure shows a message and stops; rows updated before it keep
                        // their new quantity.
                        MessageBox.Show("역생산 상품 수량변경시 오류가 발생하였습니다.", "확인");
                        break;
                    }
                }
            }

            pW.Close();
        }


        /// <summary>
        /// Creates purchase slips for selected outsourced rows that have no purchase yet.
        /// </summary>
        private void btnMakeBill_Click(object sender, RoutedEventArgs e)
        {
            int icount = 0;

            // MakeBillIsValid checks the table, the selection and that some row qualifies.
            if (!MakeBillIsValid()) return;

            // The user must confirm before any slip is created.
            if (MessageBox.Show(J3Main.Properties.Resources.Str08348, J3Main.Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question)
                == MessageBoxResult.No) return;

            // The progress dialog counts every selected row, qualifying or not.
            ProgressDialog pD = new ProgressDialog();
            pD.Show(Owner, J3Main.Properties.Resources.Str08349, dataGrid1.SelectedItems.Count);

            // Qualifying rows are outsourced (MakeType.OUT), have buy_midx and buy_seq 0 and a
            // non-zero pccost; MakeBillIsValid does not test pccost.
            foreach (DataRowView ObjRow in dataGrid1.SelectedItems)
            {
                //외주생산이면서 매입이 아직 안들어온것만 처리
                if ((int.Parse(ObjRow.Row["maketype"].ToString()) == (int)MakeType.OUT)
                    && (int.Parse(ObjRow.Row["buy_midx"].ToString()) == 0)
                    && (int.Parse(ObjRow.Row["buy_seq"].ToString()) == 0)
                    && ((double)ObjRow.Row["pccost"] != 0))
                {
                    // Only rows for which a slip was created are counted.
                    if (MakeBill_Mast(ObjRow.Row))
                        icount += 1;
                }

                if (pD != null) pD.Increase();
            }

            if (pD != null) pD.Close();

            // Reports how many slips were created.
            FloatMsg.Show("[" + icount.ToString() + "]건이 처리되었습니다.", this);
        }

        /// <summary>
        /// Builds one purchase slip, master and one detail line, from a master row and links it
        /// back to that row.
        /// </summary>
        private bool MakeBill_Mast(DataRow _nRow)
        {
            string sql = string.Empty;
            DataTable dtTable = null;

            // Rereads the row from the database with product and customer data.
            sql = "SELECT";
            sql += " a.dealdate, a.ocode, a.scode,";
            sql += " a.ord_ccode, a.pcode, a.qty_box, a.qty_bowl, a.qty_ea, a.qty,";
            sql += " a.price, a.pcucost, a.pccost,";
            sql += " m.name AS pname, m.norm AS pnorm, m.tax_yn, c.vattype, c.buy_price_no AS price_no";
            sql += " FROM makelist_m AS a";
            sql += " INNER JOIN product_m AS m ON a.pcode = m.code";
            // The customer join is an inner join, so rows without an outsourcing customer return
            // nothing and no slip is made.
            sql += " INNER JOIN customers AS c ON a.ord_ccode = c.code";
            sql += " WHERE";
            // One row by its key.
            sql += " a.midx = " + _nRow["midx"].ToString();
            dtTable = GVar.Db.GetDataTable(sql, true, false);
            // Missing data returns false without a message.
            if (dtTable == null) return false;
            if (dtTable.Rows.Count == 0) return false;

            // Key of the new purchase master; -1 means creation failed.
            int _prebuymidx = -1;

            // Purchase-mode helpers for the slip master and detail tables.
            SaleMstTable DbMst = new SaleMstTable(GVar.Db, BizMode.BUY);
            SaleDetTable DbDet = new SaleDetTable(GVar.Db, BizMode.BUY);
            // A new empty row for the purchase master.
            DataTable dtMst = GVar.Db.GetEmptyDataTable(DbMst.TableName);
            DataRow dtMstRow = DbMst.GetNewRow(dtMst);

            //매입전표
            _prebuymidx = MakeBill_Det_Mst(DbMst, dtMstRow, dtTable.Rows[0]);
            // A failed master insert stops here.
            if (_prebuymidx == -1) return false;
            // The single detail line gets sequence 1, which is also stored as buy_seq.
            int iSaleSeq = 1;
            if (!MakeBill_Det_Dst(iSaleSeq, _prebuymidx, dtMstRow, DbDet, dtTable.Rows[0]))
            {
                // If the detail insert fails the purchase master just created is deleted.
                DbMst.DeleteRow(_prebuymidx.ToString(), true);
                return false;
            }

            //외주생산 db정보 업데이트
            UpdateMakeBuyKey(_nRow, _prebuymidx, iSaleSeq);

            // buyyn is set only when the row's table has that column.
            if (_nRow.Table.Columns.Contains("buyyn")) _nRow["buyyn"] = "처리";
            // The row is marked unchanged.
            _nRow.AcceptChanges();
            return true;
        }

        /// <summary>
        /// Fills and inserts the purchase master; returns its midx, or -1 on failure.
        /// </summary>
        private int MakeBill_Det_Mst(SaleMstTable _dbMst, DataRow _ToRow, DataRow _FromRow)
        {
            // Date, supplier (the outsourcing customer) and office come from the production row.
            _ToRow["dealdate"] = _FromRow["dealdate"];
            _ToRow["ccode"] = _FromRow["ord_ccode"];        //거래처코드
            _ToRow["ocode"] = _FromRow["ocode"];            //사업장코드
            // Marked as a BASIC_COPY input.
            _ToRow["input_type"] = (int)DataInputPath.BASIC_COPY;
            _ToRow["remarks"] = "외주가공비";
            _ToRow["data_creator"] = GVar.LoginUser.UserCode;
            _ToRow["data_updater"] = GVar.LoginUser.UserCode;

            // Changes are accepted before validation and insert.
            _ToRow.AcceptChanges();
            // Validation failure shows the helper's message, or a general one when it is empty.
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _ToRow))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(_dbMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str03985);
                }
                // -1 signals failure to MakeBill_Mast.
                return -1;
            }

            // An insert failure also returns -1.
            if (!_dbMst.InsertRow(_ToRow, true)) return -1;

            // The new key is read from the row after InsertRow.
            return (int)_ToRow["midx"];
        }

        //출고, 외상매출
        private bool MakeBill_Det_Dst(int _saleSeq, int _mastIndex, DataRow _dtRowMst, SaleDetTable _dbDet, DataRow _FromRow)
        {
            // Builds and inserts the single processing-fee line of the purchase slip.
            DataTable dtTable = GVar.Db.GetEmptyDataTable(_dbDet.TableName);
            DataRow newRow = _dbDet.GetNewRow(dtTable);

            // Amounts derived below.
            double sup_am, vat, tot_am, costPrice;
            // Quantity and unit processing cost from the production row.
            double iQty = (double)_FromRow["qty"];
            costPrice = (double)_FromRow["pcucost"];
            // Total = qty × unit cost: 4 × 2500 = 10000.
            tot_am = iQty * costPrice;

            // The customer's VAT type selects the tax category.
            TaxCalculateType taxCalcType = (TaxCalculateType)Convert.ToInt32(_FromRow["vattype"]);
            // ADD_TAX and INCLUDE map to NORMAL_TAX, NO_TAX to FREE_TAX, ZERO_TAX to ZERO_TAX; any
            // other value stays FREE_TAX.
            TaxType taxType = TaxType.FREE_TAX;
            if (taxCalcType == TaxCalculateType.ADD_TAX) taxType = TaxType.NORMAL_TAX;
            else if (taxCalcType == TaxCalculateType.INCLUDE) taxType = TaxType.NORMAL_TAX;
            else if (taxCalcType == TaxCalculateType.NO_TAX) taxType = TaxType.FREE_TAX;
            else if (taxCalcType == TaxCalculateType.ZERO_TAX) taxType = TaxType.ZERO_TAX;

            // Splits the total into unit price, supply amount and VAT; costPrice is overwritten
            // with the derived unit price.
            FnPrice.GetPriceAmtVatByTotal(tot_am, iQty, taxType, taxCalcType, out costPrice, out sup_am, out vat);

            newRow["midx"] = _dtRowMst["midx"];                                 //외상매출마스터키
            newRow["seq"] = _saleSeq;                                           //순번
            // The line uses product code 1 and the name "가공비" instead of the produced product.
            newRow["pcode"] = 1;                                                //상품코드
            newRow["pname"] = "가공비";                                           //상품명
            newRow["pnorm"] = "";                                               //규격
            newRow["qty"] = iQty;                                               //수량
            newRow["price"] = costPrice;                                        //단가
            newRow["sup_amt"] = sup_am;                                         //공급가
            newRow["vat"] = vat;                                                //부가세
            newRow["dc"] = 0;                                                   //할인금액
            newRow["tot_amt"] = tot_am;                                         //계
            // The tax type saved on the line follows the mapping above.
            newRow["tax_type"] = (int)taxType;                                  // 과세구분 1: 정상과세, 2: 면세, 3: 영세
            newRow["box_qty"] = 0;
            newRow["bowl_qty"] = 0;
            // The whole quantity is counted in pieces, with box and bowl counts 0.
            newRow["pce_qty"] = iQty;
            newRow["remarks"] = "외주가공비";
            newRow["scode"] = _FromRow["scode"];
            // Marked as ORDER_EXPORT input.
            newRow["input_type"] = (int)DataInputPath.ORDER_EXPORT;
            newRow["data_creator"] = GVar.LoginUser.UserCode;
            newRow["data_updater"] = GVar.LoginUser.UserCode;

            // Changes are accepted before validation and insert, as for the master.
            newRow.AcceptChanges();
            // Validation or insert failure returns false, which makes MakeBill_Mast delete the
            // master.
            if (!_dbDet.IsValidInput(SaveMode.ADDNEW, newRow)) return false;
            if (!_dbDet.InsertRow(newRow, _dtRowMst, true, false)) return false;

            return true;
        }

        /// <summary>
        /// Checks for MakeBill: a table with rows, a selection, and at least one outsourced row
        /// without a purchase.
        /// </summary>
        private bool MakeBillIsValid()
        {
            int icnt = 0;

            // A null or empty table gets the same message.
            if (m_dtTableMst == null)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str08350, J3Main.Properties.Resources.Str01055);
                return false;
            }

            if (m_dtTableMst.Rows.Count == 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str08350, J3Main.Properties.Resources.Str01055);
                return false;
            }

            // Requires a selection.
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str08351, J3Main.Properties.Resources.Str01055);
                return false;
            }

            // Counts selected rows that are outsourced and have no purchase link.
            foreach (DataRowView ObjRow in dataGrid1.SelectedItems)
            {
                if ((int.Parse(ObjRow.Row["maketype"].ToString()) == (int)MakeType.OUT)
                    && (int.Parse(ObjRow.Row["buy_midx"].ToString()) == 0)
                    && (int.Parse(ObjRow.Row["buy_seq"].ToString()) == 0))
                {
                    icnt += 1;
                }
            }

            // With no such row nothing is processed.
            if (icnt == 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str08352, J3Main.Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 처리 Update SQL
        /// </summary>
        private void UpdateMakeBuyKey(DataRow _nRow, int _ibuy_midx, int _ibuy_seq)
        {
            // Writes the purchase slip keys into the production master row.
            string _sql = string.Empty;

            // Update by the row's midx.
            _sql = "UPDATE makelist_m SET";
            _sql += " buy_midx = " + _ibuy_midx.ToString();
            _sql += " ,buy_seq = " + _ibuy_seq.ToString();
            _sql += " WHERE";
            _sql += " midx = " + _nRow["midx"].ToString();

            //실행
            if (GVar.Db.ExecuteNonQuerySilent(_sql) > 0)
            {
                // The in-memory row is updated and accepted only when the database reports
                // affected rows.
                _nRow["buy_midx"] = _ibuy_midx;
                _nRow["buy_seq"] = _ibuy_seq;
                _nRow.AcceptChanges();        // data가 변경되면 바로 반영해주어야한다.
            }
        }

        /// <summary>
        /// Serial번호 관리
        /// </summary>
        /// <param name="serialType"></param>
        /// <param name="_iReturnType"></param>
        /// <param name="_sDelKeys"></param>
        /// <param name="_dPlusReturnQty"></param>
        /// <param name="_iSlipMidx"></param>
        /// <param name="_ISlipSeq"></param>
        /// <param name="_iVewType">0: 조회, 1: 수정</param>
        /// <param name="_dQnt"></param>
        /// <returns></returns>
        private bool ShowSerialReport(SerialType serialType, out int _iReturnType, out string _sDelKeys, out double _dPlusReturnQty, int _iSlipMidx = 0, int _ISlipSeq = 0, int _iVewType = 0, double _dQnt = 0)
        {
            // Out values default to 0 or empty, which is what callers get on cancel.
            _iReturnType = 0;
            _sDelKeys = string.Empty;
            _dPlusReturnQty = 0;
            bool result = default(bool);
            // The dialog opens for the given slip key, view type and quantity.
            SerialConfirmDialog frm = new SerialConfirmDialog(serialType, _iSlipMidx, _ISlipSeq, _iVewType, _dQnt);
            frm.Owner = Owner;
            // Anything but OK returns false.
            if (frm.ShowDialog() != true)
            {
                result = false;
            }
            else
            {
                // On OK the dialog's return type, deleted keys and extra quantity are passed back.
                _iReturnType = frm.m_iReturnType;
                _sDelKeys = frm.m_sDelKeys;
                _dPlusReturnQty = frm.m_dPlusReturnQty;

                result = true;
            }
            return result;
        }

        #region 시리얼 정보 수정 그리드

        // Serial 정보 버튼 클릭
        private void ViewSerialClick(object sender, RoutedEventArgs e)
        {
            // The serial view opens only when the serial add-on is enabled; otherwise a message is
            // shown.
            if (GVar.ConfigDB.AddonSerialManager == true)
            {
                // Deferred through the dispatcher, like the cell buttons.
                Dispatcher.BeginInvoke(new Action(ViewButtonClick), new object[] { });
            }
            else
                MessageBox.Show("시리얼 옵션을 등록하셔야 합니다.", "확인");
        }
        /// <summary>
        /// Shows the serial numbers of the focused detail row read-only.
        /// </summary>
        private void ViewButtonClick()
        {
            string _midx = string.Empty;
            string _seq = string.Empty;

            // Needs a focused detail row.
            if (dataGrid2.View.FocusedRowHandle < 0) return;
            // The focused row handle is used as the index into m_dtTableDet.
            DataRow dtRow = m_dtTableDet.Rows[dataGrid2.View.FocusedRowHandle];

            _midx = dtRow["midx"].ToString();
            _seq =  dtRow["seq"].ToString();

            // Only saved rows (seq non-empty and not 0) open the dialog, in view mode with
            // quantity 0.
            if (_seq != "" && _seq != "0") new SerialConfirmDialog(SerialType.MAKEIN, Int32.Parse(_midx), Int32.Parse(_seq), 0, 0) { Owner = this.Owner }.ShowDialog();
        }
        #endregion



        #region 외주가공처

        //외주가공처 이벤트 처리
        private void GridColumn1_Ord_Cname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Clearing a previously set customer asks for confirmation; on Yes the code and names
            // are emptied.
            if (e.Value == null && e.CellValue != null)
            {
                // Answering No continues to the search below with empty text.
                if (MjLib.MsgBox.ShowYesNo(J3Main.Properties.Resources.Str06853, "") == MessageBoxResult.Yes)
                {
                    // Clearing also removes ord_ccode, so MakeBill_Mast finds no customer for this
                    // row.
                    DataRow row = ((DataRowView)e.Row).Row;
                    row["ord_ccode"] = DBNull.Value;
                    row["ord_ccode1"] = string.Empty;
                    row["ord_cname"] = string.Empty;
                    dataGrid1.View.ActiveEditor.EditValue = null;
                    return;
                }
            }
            //거래처 찾아오기
            CustomersFindWindow.Params p = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            // The customer search is limited to the row's office, purchase mode and make-type
            // customers.
            p.Ocode = (int)m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["ocode"];
            p.BizMode = BizMode.BUY;
            p.IsMakeTypeOnlyYn = true;
            // Shows the customer search window.
            DataRow r = TableBase.ShowFindWindow(new CustomersTable.DataFind(), p, Window.GetWindow(this));
            if (r != null)
            {
                DataRow t = ((DataRowView)e.Row).Row;
                // The code and customer code go into the row directly, and the name through the
                // editor.
                t["ord_ccode"] = r["code"];              //코드값
                t["ord_ccode1"] = r["code1"];            //거래처코드
                dataGrid1.View.ActiveEditor.EditValue = r["comp_name"];    //거래처이름
            }
            else
            {
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed == true) dataGrid1.StayCurrentCell(e);
            }
        }

        #endregion

        /// <summary>
        /// Saves the chosen production line and re-runs the query.
        /// </summary>
        private void cmbLine_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Ignores the initial fill and empty lists.
            if (e.RemovedItems.Count == 0 || cmbLine.Items.Count == 0) return;
            // A null selection writes back the value already saved.
            if (cmbLine.SelectedValue != null)
                m_cfgForm.SetValue("cmbLine", cmbLine.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbLine", m_cfgForm.GetValue("cmbLine", "-1"));
            // Reloads the grid with the new line filter.
            RefreshSheet();
        }

        /// <summary>
        /// Line lookup for a master row; rows from a work order keep their line.
        /// </summary>
        private void GridColumnline_name_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Position of the edited row in m_dtTableMst.
            int iListIndex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);
            // bAddnew is true for every row except the last one.
            bool bAddnew = (iListIndex != m_dtTableMst.Rows.Count - 1);      //마지막 row인지 검사
            //수정 불가능 조건 판단
            if (bAddnew && (int)m_dtTableMst.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["makeord_midx"] != 0)
            {
                MessageBox.Show("작업지시에서 넘어온 자료는 생산라인을 수정할 수 없습니다.", J3Main.Properties.Resources.Str01055);
                dataGrid1.View.HideEditor();
                return;
            }
            // Line search starts from the typed text.
            FindWindowParamsBase p = new MakeLineInfoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            DataRow r = TableBase.ShowFindWindow(new MakeLineTable.DataFind(), p, Window.GetWindow(this));
            if (r != null)
            {
                dataGrid1.View.ActiveEditor.EditValue = r["name"];    //생산라인명
                // The line name goes through the editor and its code into line_code.
                dataGrid1.SetFocusedRowCellValue("line_code", r["code"]);
            }
            else
            {
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed == true) dataGrid1.StayCurrentCell(e);
            }
        }
    }
}
