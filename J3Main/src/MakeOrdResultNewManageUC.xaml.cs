/*
 * Records production-order progress: the header grid lists bundles of order lines, choosing one
 * fills the order-line grid, and choosing an order line loads its materials, saved process steps,
 * components and outsourced items. Confirming the pending step row stores it in makeordlist_m,
 * appends the next pending step, and adds that step's components and outsourced items. Confirming
 * a row whose next step is 생산처리 also writes a production record and raises makeord_d.makeqty.
 * m_MstRow and m_RowMst hold the chosen header and order-line rows, and reloads, steps and inserts
 * read them. Once a production record exists for the line, m_isReadOnly_MakeDetYn blocks component
 * and outsourced edits.
 */
namespace J3Main {
    using DevExpress.Xpf.Editors;
    using DevExpress.Xpf.Grid;
    using J3Main.BaseClasses;
    using J3Main.DbObject;
    using J3Main.Modules;
    using J3Main.UserControls;
    using MjLib;
    using MjWpfControls;
    using MjWpfForms;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    /// <summary>
    /// 생산지시서 결과 처리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class MakeOrdResultNewManageUC : MdiChildCommon {
        private string m_Title_Name = string.Empty;


        #region =====[ DBTABLE ]===========================================================
        /// <summary>
        /// Table helpers that validate, insert, update and delete rows for this screen:
        /// m_dbObject_Main serves the step rows bound to dataGrid_Pm, m_dbObject_Det the component
        /// rows of dataGrid_Pd, and m_dbObject_Wet the outsourced rows of dataGrid_Out. Each is
        /// built once in the constructor on GVar.Db.
        /// </summary>
        private MakeOrdListMstTable m_dbObject_Main;
        private MakeOrdListDetTable m_dbObject_Det;
        private MakeOrdListWetTable m_dbObject_Wet;
        #endregion
        #region =====[ TABLE ]=============================================================
        /// <summary>
        /// Order-line rows shown in dataGrid_Main, keyed by midx and seq, and rebuilt on every
        /// reload by ViewMakeOrdMain or Refresh_MakeOrdMain.
        /// </summary>
        private DataTable m_MainTable;
        /// <summary>
        /// Material rows of the selected order line with stock, shortfall and transfer quantities,
        /// keyed by wseq; dataGrid_Sub shows them and MakeOut reads the selected ones.
        /// </summary>
        private DataTable m_MainTable_Sub;
        /// <summary>
        /// The order line chosen in dataGrid_Main. Step, component and production methods read its
        /// midx, seq, mft_code, pcode and qty and write the current step name back into its
        /// pre_mftname, so it must be set before any step button is used.
        /// </summary>
        private DataRow m_RowMst;

        /// <summary>
        /// Header rows: one per order and bundle number, with the count of its detail lines, keyed
        /// by bundlenum.
        /// </summary>
        private DataTable m_MakeOrdList_H_Table;
        /// <summary>
        /// Saved process steps (makeordlist_m) of the chosen order line plus one unsaved pending
        /// step, keyed by wseq; the next and lastyn columns are computed on this screen and are not
        /// stored.
        /// </summary>
        private DataTable m_MakeOrdList_M_Table;
        /// <summary>
        /// Components (makeordlist_d) of the chosen order line, keyed by pcode and ending in one
        /// blank entry row.
        /// </summary>
        private DataTable m_MakeOrdList_D_Table;
        /// <summary>
        /// Outsourced items (makeordlist_w) of the chosen order line, keyed by pcode and ending in
        /// one blank entry row.
        /// </summary>
        private DataTable m_MakeOrdList_W_Table;

        /// <summary>
        /// Products picked in the last finder call of each entry grid. The first fills the edited
        /// row and the rest fill following blank rows in the cell-changed handlers; the _Out table
        /// serves dataGrid_Out.
        /// </summary>
        private DataTable m_prodFindedTable;
        private DataTable m_prodFindedTable_Out;
        /// <summary>
        /// Set when a product is picked for a row that already held one (pcode above 0), so the
        /// next cell-changed pass goes on even when the old and new values compare equal; that pass
        /// clears it. The _Out flag does the same for dataGrid_Out.
        /// </summary>
        private bool m_bForceCellValueChanged;
        private bool m_bForceCellValueChanged_Out;
        #endregion
        #region =====[ CONFIG ]============================================================
        /// <summary>
        /// Per-user settings: m_cfgForm keeps filter choices and splitter sizes, and m_cfgGrid
        /// keeps the grid layouts stored under the form's ID.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        #endregion
        #region =====[ ETC ]===============================================================
        /// <summary>
        /// Add-on switches read from GVar.ConfigDB when the window loads.
        /// </summary>
        private bool m_bSetUseYn;
        private bool m_bBoxUseYn;
        /// <summary>
        /// Mode given at construction. It sets the panel background and is the makemode filter for
        /// order and job-path queries.
        /// </summary>
        private BomMode m_BomMode;
        #endregion
        #region =====[ READONLY ]==========================================================
        /// <summary>
        /// True once a production record (makelist_m) exists for the chosen order line; component
        /// and outsourced edits and deletes are then refused. It is reset to false whenever the
        /// order lines reload and recomputed by RefreshMftOrdDet and MakeListOut.
        /// </summary>
        private bool m_isReadOnly_MakeDetYn;
        #endregion
        /// <summary>
        /// Number of selected material rows whose new_qty is not zero; MakeOutValid counts them and
        /// MakeOut compares the count with its successes.
        /// </summary>
        private double m_MakeOutCnt;
        /// <summary>
        /// Empty stock_move table built by SetMakeEmptyTable; MakeOutDet clones its schema for each
        /// move row.
        /// </summary>
        private DataTable m_MakeTable;
        /// <summary>
        /// The header row chosen in dataGrid_Head; filter changes reload the order lines of this
        /// row through ReViewMakeOrdMain.
        /// </summary>
        private DataRow m_MstRow;
        #region =====[ CONSTRUCTOR ]=======================================================
        /// <summary>
        /// The mode is stored before SetBomModeChange, which reads it. The grid config is looked up
        /// by the form config's ID, so m_cfgForm has to be created first.
        /// </summary>
        public MakeOrdResultNewManageUC(BomMode _bomMode) {
            this.InitializeComponent();

            m_BomMode = _bomMode;

            m_dbObject_Main = new MakeOrdListMstTable(GVar.Db);
            m_dbObject_Det = new MakeOrdListDetTable(GVar.Db);
            m_dbObject_Wet = new MakeOrdListWetTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            SetBomModeChange();
            m_isReadOnly_MakeDetYn = false;
        }
        #endregion
        #region =====[ WINDOW EVENT METHOD ]===============================================
        /// <summary>
        /// Loads filters and finder settings. When LoadedCommon returns false the window closes
        /// before anything else is set up.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            if (!LoadedCommon(m_cfgForm)) {
                Close();
                return;
            }

            //2019.01.07 전역변수 부가기능 옵션설정
            m_bSetUseYn = GVar.ConfigDB.AddonProductSet;

            //2019.04.24 전역변수 부가기능 옵션설정
            m_bBoxUseYn = GVar.ConfigDB.AddonBoxManage2;

            // With the offices-director add-on the office list is filled with argument 1,
            // otherwise with 0. Either way the user's own office is preselected, and index 0 is
            // the ALL item, which the queries treat as no office filter.
            if (GVar.ConfigDB.AddonOfficesDirector) {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            } else {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            // Picks one of three product finder types from PC settings, checked in this order.
            // Each allows several products and hides the quantity column; the two name-cell
            // validators repeat the same choice.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False"))) {
                ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params("");
                parms.IsAllowMultiSelect = true;
                parms.IsMultiQtyView = false;
                fbProduct.Parms = parms;
            } else {
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"))) {
                    ProductInformalFindWindow.Params infoparms = new ProductInformalFindWindow.Params("");
                    infoparms.IsAllowMultiSelect = true;
                    infoparms.IsMultiQtyView = false;
                    fbProduct.Parms = infoparms;
                } else {
                    ProductFindWindow.Params parms = new ProductFindWindow.Params("");
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    fbProduct.Parms = parms;
                }
            }
            // Widens the start of the range to the first of the month: a SelectedDate1 on day 17
            // moves back 16 days to day 1.
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);
            // SelectedDate2 goes one month ahead and then back by that date's day number, which
            // lands on the last day of its own month. From day 31 of a month followed by a 30-day
            // month, AddMonths clamps to day 30 and subtracting 30 days returns day 31.
            dtpDate.SelectedDate2 = dtpDate.SelectedDate2.AddMonths(1).AddDays(-dtpDate.SelectedDate2.AddMonths(1).Day);
            // The category, process type and line filters are restored from the saved form config,
            // with -1 when nothing was stored.
            FillComboBoxUtil.Fill(this.cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProductCategory", "-1"));
            FillComboBoxUtil.Fill(this.cmbMftType, MakeFtMstTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbMftType", "-1"));
            FillComboBoxUtil.Fill(this.cmbLine, MakeLineTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbLine", "-1"));
            InitSpread_Main();
        }

        /// <summary>
        /// Styles the six grids, then restores the splitter sizes saved at closing.
        /// </summary>
        private void InitSpread_Main() {
            InitSpread_Head();
            InitSpread_MakeOrdMain();
            InitSpread_MakeOrdSub();
            InitSpread_Pm();
            InitSpread_Pd();
            InitSpread_Out();

            GridLengthConverter gridLengthConvert = new GridLengthConverter();
            // A stored -1, or nothing stored, lets the product column size itself. Any other text
            // is parsed by GridLengthConverter, so values written by GridLength.ToString, such as
            // Auto or 1*, round-trip.
            if (m_cfgForm.GetValue("cdf_Prod", "-1") == "-1") {
                cdf_Prod.Width = GridLength.Auto;
            } else {
                cdf_Prod.Width = (GridLength)gridLengthConvert.ConvertFromString(m_cfgForm.GetValue("cdf_Prod", "0").ToString());
            }
            // The job row height falls back to 200 pixels when nothing is stored.
            rowjob.Height = (GridLength)gridLengthConvert.ConvertFromString(m_cfgForm.GetValue("rowjob", "200").ToString());
        }


        /// <summary>
        /// The count column is numeric and uses the configured quantity decimals.
        /// </summary>
        private void InitSpread_Head() {
            // 상품 그리드 인스턴스 생성
            dataGrid_Head.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None, false);

            // 문자열 컬럼 타입 설정
            dataGrid_Head.SetColumnTypeNumber("cnt", GVar.ConfigDB.OptQtyDecNum, true, false, true, false);
        }

        private void InitSpread_MakeOrdMain() {
            // 상품 그리드 인스턴스 생성
            dataGrid_Main.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None, false);
        }

        /// <summary>
        /// Box, bowl and piece columns show whole numbers; the quantity, stock, required, shortfall
        /// and transfer columns use the configured quantity decimals.
        /// </summary>
        private void InitSpread_MakeOrdSub() {
            // 상품 그리드 인스턴스 생성
            dataGrid_Sub.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None, false);

            // 문자열 컬럼 타입 설정
            dataGrid_Sub.SetColumnTypeNumber("box_qty", 0, false, false, true, false);
            dataGrid_Sub.SetColumnTypeNumber("bowl_qty", 0, false, false, true, false);
            dataGrid_Sub.SetColumnTypeNumber("pce_qty", 0, false, false, true, false);
            dataGrid_Sub.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid_Sub.SetColumnTypeNumber("jego_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid_Sub.SetColumnTypeNumber("soyo_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid_Sub.SetColumnTypeNumber("need_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid_Sub.SetColumnTypeNumber("new_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);

        }

        /// <summary>
        /// Step grid: the planned, bad and recycled quantities are numeric.
        /// </summary>
        private void InitSpread_Pm() {
            // 상품 그리드 인스턴스 생성
            dataGrid_Pm.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None, false);
            dataGrid_Pm.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true);
            dataGrid_Pm.SetColumnTypeNumber("badqty", GVar.ConfigDB.OptQtyDecNum, true);
            dataGrid_Pm.SetColumnTypeNumber("recyleqty", GVar.ConfigDB.OptQtyDecNum, true);
        }

        /// <summary>
        /// Component grid: only the quantity column is numeric.
        /// </summary>
        private void InitSpread_Pd() {
            // 상품 그리드 인스턴스 생성
            dataGrid_Pd.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None, false);
            dataGrid_Pd.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true);
        }

        private void InitSpread_Out() {
            // 상품 그리드 인스턴스 생성
            dataGrid_Out.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None, false);
            dataGrid_Out.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true);
        }

        /// <summary>
        /// Closes the screen when the user lacks view rights. Every rights check on this screen
        /// uses the key MakeOrdResultManageUC_JEONG, whatever m_BomMode is.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e) {
            if (!GVar.Auth.CheckAuth("MakeOrdResultManageUC_JEONG", AuthorityType.VIEW_OR_USE, false, true)) {
                Close();
                return;
            }
        }

        /// <summary>
        /// Saves common state, each grid layout and three splitter sizes as text; the loader reads
        /// them back as GridLength strings.
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e) {
            ClosingCommon(m_cfgForm);
            dataGrid_Head.MjSaveLayout();
            dataGrid_Main.MjSaveLayout();
            dataGrid_Sub.MjSaveLayout();
            dataGrid_Pm.MjSaveLayout();
            dataGrid_Pd.MjSaveLayout();
            dataGrid_Out.MjSaveLayout();
            m_cfgForm.SetValue("cdf_Prod", cdf_Prod.Width.ToString());
            m_cfgForm.SetValue("rowjob", rowjob.Height.ToString());
            m_cfgForm.SetValue("rowmain", rowmain.Height.ToString());
        }

        /// <summary>
        /// Esc clicks Close and F5 clicks Query, but only with no modifier keys held; the key is
        /// then marked handled so the grids do not also act on it.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            switch (e.Key) {
                case Key.Escape:
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion
        #region =====[ TOOL BAR EVENT METHOD ]==============================================
        private void btnClose_Click(object sender, RoutedEventArgs e) {
            Close();
        }

        /// <summary>
        /// Query reloads only the header grid; the order-line and detail grids keep their rows
        /// until a header row is chosen.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e) {
            Cursor = Cursors.Wait;
            Refresh_Head();
            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Builds the header list: one row per order and bundle number with its count of detail
        /// lines, for the current mode and date range.
        /// </summary>
        private void Refresh_Head() {
            string strSql = string.Empty;

            strSql = " SELECT m.midx, d.bundlenum, COUNT(*) AS cnt FROM makeord_m AS m";
            strSql += " INNER JOIN makeord_d AS d ON m.midx = d.midx";
            strSql += " WHERE";
            strSql += " m.makemode = " + ((int)m_BomMode).ToString();
            // Index 0 is the ALL item, so the office filter is added only for a real office.
            if (cmbOffice.SelectedIndex > 0) {
                strSql += " AND m.ocode = " + cmbOffice.SelectedValue?.ToString();
            }
            // The picker texts go into quotes as they are, and BETWEEN includes both end dates.
            strSql += string.Format(" AND m.dealdate BETWEEN '{0}' AND '{1}'", dtpDate.Text1, dtpDate.Text2);
            // Detail lines without a bundle number never reach the header grid.
            strSql += " AND d.bundlenum <> ''";
            strSql += " GROUP BY m.midx, d.bundlenum";
            strSql += " ORDER BY d.bundlenum";


            // The old table is disposed before the new one replaces it as ItemsSource.
            if (m_MakeOrdList_H_Table != null) { m_MakeOrdList_H_Table.Dispose(); }
            m_MakeOrdList_H_Table = GVar.Db.GetDataTable(strSql, true);
            // bundlenum alone is the key of this table.
            GVar.Db.CreateTablePrimaryKey(m_MakeOrdList_H_Table, new string[] { "bundlenum" });
            dataGrid_Head.ItemsSource = m_MakeOrdList_H_Table;
            if (m_MakeOrdList_H_Table.Rows.Count == 0) {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false);
            }
        }

        /// <summary>
        /// Loads order lines by office, date range, process type and product filters instead of by
        /// one header row; it leaves out the line filter and GROUP BY that ViewMakeOrdMain adds.
        /// </summary>
        private void Refresh_MakeOrdMain() {
            // Clearing the step, component and outsourced tables and their grids keeps the details
            // of a previous order line from staying on screen.
            m_isReadOnly_MakeDetYn = false;

            // 테이블 정리

            m_MakeOrdList_M_Table = null;
            m_MakeOrdList_D_Table = null;
            m_MakeOrdList_W_Table = null;
            this.dataGrid_Pm.ItemsSource = null;
            this.dataGrid_Pd.ItemsSource = null;
            this.dataGrid_Out.ItemsSource = null;

            string strSql = GetSqlSelect_MakeOrd();

            string subSql = string.Empty;
            // Every condition starts with AND, so subSql is never empty at the WHERE step.
            subSql += " AND m.makemode = " + ((int)m_BomMode).ToString();
            if (cmbOffice.SelectedIndex > 0) {
                subSql += string.Format(" AND m.ocode = {0}", cmbOffice.SelectedValue);
            }

            subSql += string.Format(" AND m.dealdate BETWEEN '{0}' AND '{1}'", dtpDate.Text1, dtpDate.Text2);

            if (cmbMftType.SelectedIndex > 0) {
                subSql += string.Format(" AND d.mft_code = {0}", cmbMftType.SelectedValue);
            }
            // A multi-selection in the product box takes precedence over the single code, name and
            // category filters.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null) {
                // A single picked product filters by code; only without one do the name and
                // category filters apply.
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0) {
                    subSql += " AND d.pcode = " + fbProduct.Code;
                } else {
                    if (fbProduct.Text != string.Empty) {
                        // The name is matched with LIKE and no added wildcards, so only the exact
                        // text matches unless the user typed % or _. Quotes in it are doubled.
                        subSql += " AND p.name LIKE '" + (fbProduct.Text ?? string.Empty).Replace("'", "''") + "'";
                    }
                    if (cmbProductCategory.SelectedIndex > 0) {
                        // Category codes are matched as a prefix, so every code2 that begins with
                        // the chosen value also matches.
                        subSql += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                    }
                }
            } else {
                // ResultMutiCode has to carry the comparison itself, since nothing is put between
                // d.pcode and it.
                subSql += string.Format(" AND d.pcode  {0}", fbProduct.ResultMutiCode);
            }
            // Index 1 keeps lines that already have a production record, index 2 keeps those
            // without one, and index 0 adds no condition.
            if (cmbMkListYn.SelectedIndex == 1) {
                subSql += " AND mk.midx is not null";
            } else if (cmbMkListYn.SelectedIndex == 2) {
                subSql += " AND mk.midx is null";
            }
            if (subSql != string.Empty) {
                // Substring(4) cuts the leading " AND": " AND m.makemode = 0" becomes " m.makemode
                // = 0" after WHERE.
                strSql += " WHERE" + subSql.Substring(4);
            }
            strSql += " ORDER BY d.midx, d.seq";

            //  상품 그리드의 아이템소스 설정
            if (m_MainTable != null) { m_MainTable.Dispose(); }
            m_MainTable = GVar.Db.GetDataTable(strSql, true);
            GVar.Db.CreateTablePrimaryKey(m_MainTable, new string[] { "midx", "seq" });
            // Current step names are filled in before binding, and Add_SetMftName accepts each
            // change, so the grid shows no pending edits.
            Add_SetMftName();
            dataGrid_Main.ItemsSource = m_MainTable;
            if (m_MainTable.Rows.Count == 0) {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false);
            }
        }

        /// <summary>
        /// Returns the order-line SELECT without WHERE, GROUP BY or ORDER BY, and callers append
        /// those. pre_mftname starts empty for Add_SetMftName to fill. mftkey is the highest saved
        /// wseq of the line, or 1 when there is none. makelistyn is 처리완료 when a production record
        /// points at the line, else 미처리.
        /// </summary>
        private string GetSqlSelect_MakeOrd() {
            // 상품 그리드에 표시할 자료 SQL 정의
            string fmtSql = string.Empty;

            // The inner joins drop lines whose product, category, process or line row is missing;
            // customers, saved steps and production records are left-joined, so lines without them
            // remain.
            fmtSql = "SELECT"
                + " m.dealdate, p.code1, p.name AS pname, p.norm AS pnorm, mft.name AS mft_name,"
                + " l.code as line_code, l.name as line_name, "
                + " d.mft_code, '' AS pre_mftname, d.midx, d.seq, d.pcode,"
                + " MAX(d.qty) AS qty,"
                + " CASE WHEN d.maketype = 0 THEN '일반' ELSE '외주' END AS maketypenm, d.maketype,"
                + " IFNULL(d.ord_ccode, 0) AS ord_ccode,"
                + " IFNULL(c.comp_name, '') AS comp_name,"
                + " IFNULL(mord.wseq, 1) AS mftkey,"
                + " CASE WHEN IFNULL(mk.midx, -1) = -1 THEN '미처리' ELSE '처리완료' END AS makelistyn"
                + " FROM ((((((((makeord_m AS m"
                + " INNER JOIN makeord_d AS d ON m.midx = d.midx)"
                + " INNER JOIN product_m AS p ON d.pcode = p.code)"
                + " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code)"
                + " INNER JOIN mft_process_m AS mft ON d.mft_code = mft.code)"
                + " LEFT JOIN customers AS c ON m.ccode = c.code)"
                + " LEFT JOIN("
                + " SELECT a.midx, a.seq, MAX(a.wseq) AS wseq"
                + " FROM makeordlist_m AS a"
                + " GROUP BY a.midx, a.seq) AS mord ON(d.midx = mord.midx AND d.seq = mord.seq))"
                + " LEFT JOIN makelist_m AS mk ON(d.midx = mk.makeord_midx AND d.seq = mk.makeord_seq))"
                + " INNER JOIN makeline_m AS l ON d.line_code=l.code) ";
            return fmtSql;
        }

        /// <summary>
        /// Fills the current step name of each order line. Lines with saved steps take the
        /// mft_process_d name whose mft_code and code match the line's process and mftkey; lines
        /// without steps get an empty name and mftkey 0. Example: mft_code 3 with highest saved
        /// wseq 2 shows the name of step 2 of process 3.
        /// </summary>
        private void Add_SetMftName() {
            string strSql = string.Empty;
            DataTable strTable = new DataTable();


            strSql = " SELECT mft_code, code, name FROM mft_process_d";
            // All process steps are read once and searched in memory, though each row still costs
            // one count query in GetMakeordListDataYn.
            strTable = GVar.Db.GetDataTable(strSql, true);

            foreach (DataRow nRow in m_MainTable.Rows) {
                if (GetMakeordListDataYn(int.Parse(nRow["midx"].ToString()), int.Parse(nRow["seq"].ToString()))) {
                    DataRow[] dr = strTable.Select(" mft_code = " + nRow["mft_code"].ToString() + " AND code = " + nRow["mftkey"].ToString());
                    // When no process step matches, the row keeps the values it had.
                    if (dr.Length > 0) {
                        nRow["pre_mftname"] = dr[0]["name"];
                        nRow["mftkey"] = dr[0]["code"];
                        // AcceptChanges keeps these display values from counting as user edits.
                        nRow.AcceptChanges();
                    }
                } else {
                    nRow["pre_mftname"] = "";
                    nRow["mftkey"] = 0;
                    nRow.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// True when the order line has at least one saved step in makeordlist_m.
        /// </summary>
        private bool GetMakeordListDataYn(int _iMidx, int _iSeq) {
            if(GVar.Db.GetRowCount("makeordlist_m", "midx = " + _iMidx.ToString() + " AND seq = " + _iSeq.ToString(), true) > 0) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Skips the initial fill, which removes no items, and an empty list. A null selection
        /// writes back the stored value, so the saved category stays as before.
        /// </summary>
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if(e.RemovedItems.Count == 0 || cmbProductCategory.Items.Count == 0) { return; }

            if(cmbProductCategory.SelectedValue!=null)
                m_cfgForm.SetValue("cmbProductCategory", cmbProductCategory.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbProductCategory", m_cfgForm.GetValue("cmbProductCategory", "-1"));

            ReViewMakeOrdMain();
        }

        /// <summary>
        /// Opens the category picker; a confirmed choice sets the combo by code2 and reloads the
        /// order lines of the current header.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e) {
            ProductCategoryPopUpWindow win = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            win.Owner = this.Owner;
            if (win.ShowDialog() == true) {
                cmbProductCategory.SelectedValue = win.Code2_Sub_Result;
                ReViewMakeOrdMain();
            }
        }
        #endregion
        #region =====[ GRID EVENT METHOD ]=================================================
        /// <summary>
        /// Returns the product code of a component row, or null for a negative handle, which is not
        /// a data row.
        /// </summary>
        private string GetRowKey_Prod(int _rowHandle) {
            if (_rowHandle < 0) {
                return null;
            }
            System.Data.DataRowView dataRowView = dataGrid_Pd.GetRow(_rowHandle) as System.Data.DataRowView;
            return dataRowView.Row["code"].ToString();
        }
        /// <summary>
        /// JEONG uses the sale background and YEO the buy background; other modes keep the default.
        /// </summary>
        private void SetBomModeChange() {
            switch(m_BomMode) {
                case BomMode.JEONG:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE);
                    break;
                case BomMode.YEO:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY);
                    break;
            }
        }
        #endregion

        #region 생산지시서 상단 그리드
        //생산지시서 상단 그리드 선택
        private void dataGrid_Head_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e) {
            // Events without a routed event are ignored. A header row with a bundle number becomes
            // m_MstRow, and its order lines are loaded.
            if(e.RoutedEvent == null) { return; }
            if(e.NewItem is DataRowView) {
                if(((DataRowView)e.NewItem).Row["bundlenum"].ToString()!="") {
                    m_MstRow = ((DataRowView)e.NewItem).Row;
                    ViewMakeOrdMain(((DataRowView)e.NewItem).Row);
                }
            }
        }

        #endregion

        #region 생산지시서 본 그리드
        /// <summary>
        /// 생산지시서 본 리뷰
        /// </summary>
        private void ReViewMakeOrdMain() {
            // Does nothing until a header row has been chosen.
            if(m_MstRow == null) { return; }
            ViewMakeOrdMain(m_MstRow);
        }
        /// <summary>
        /// Loads the order lines of one order and bundle, narrowed by process type, line, product
        /// and production-state filters; the date and office filters are not applied here.
        /// </summary>
        private void ViewMakeOrdMain(DataRow _nRow) {
            m_isReadOnly_MakeDetYn = false;

            // 테이블 정리
            m_MakeOrdList_M_Table = null;
            m_MakeOrdList_D_Table = null;
            m_MakeOrdList_W_Table = null;
            this.dataGrid_Pm.ItemsSource = null;
            this.dataGrid_Pd.ItemsSource = null;
            this.dataGrid_Out.ItemsSource = null;
            string strSql = GetSqlSelect_MakeOrd();

            string subSql = string.Empty;
            // The (int) cast requires midx to come back as an integer column.
            subSql += " AND m.midx = " + ((int)_nRow["midx"]).ToString();
            // Quotes in the bundle number are doubled before it goes inside the literal.
            subSql += " AND d.bundlenum = '" + _nRow["bundlenum"]?.ToString().Replace("'", "''") + "'";

            if (cmbMftType.SelectedIndex > 0) {
                subSql += string.Format(" AND d.mft_code = {0}", cmbMftType.SelectedValue);
            }
            if (cmbLine.SelectedIndex > 0) {
                subSql += string.Format(" AND d.line_code = {0}", cmbLine.SelectedValue);
            }
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null) {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0) {
                    subSql += " AND d.pcode = " + fbProduct.Code;
                } else {
                    if (fbProduct.Text != string.Empty) {
                        subSql += " AND p.name LIKE '" + (fbProduct.Text ?? string.Empty).Replace("'", "''") + "'";
                    }
                    if (cmbProductCategory.SelectedIndex > 0) {
                        subSql += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                    }
                }
            } else {
                subSql += string.Format(" AND d.pcode  {0}", fbProduct.ResultMutiCode);
            }
            if (cmbMkListYn.SelectedIndex == 1) {
                subSql += " AND mk.midx is not null";//2019.02.20 null->is not null으로 변경.
            } else if (cmbMkListYn.SelectedIndex == 2) {
                subSql += " AND mk.midx is null";
            }
            if (subSql != string.Empty) {
                strSql += " WHERE" + subSql.Substring(4);
            }
            // GROUP BY folds the rows that the production-record join can multiply into one per
            // order line, which matches taking qty as MAX(d.qty).
            strSql += " GROUP BY d.midx, d.seq, m.dealdate, p.code1, p.name, p.norm, mft.name, ";
            strSql += " l.code, l.name, d.mft_code, d.pcode, d.maketype, d.ord_ccode ";
            strSql += " ORDER BY d.midx, d.seq";

            //  상품 그리드의 아이템소스 설정
            if (m_MainTable != null) { m_MainTable.Dispose(); }
            m_MainTable = GVar.Db.GetDataTable(strSql, true);
            GVar.Db.CreateTablePrimaryKey(m_MainTable, new string[] { "midx", "seq" });
            Add_SetMftName();
            dataGrid_Main.ItemsSource = m_MainTable;
            if (m_MainTable.Rows.Count == 0) {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false);
            }
        }

        /// <summary>
        /// Stores the chosen order line in m_RowMst before RefreshOrdListMain, because the step
        /// refresh reads mft_code and qty from that field rather than from its argument.
        /// </summary>
        private void dataGrid_Main_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e) {
            if (e.RoutedEvent == null) { return; }
            if (e.NewItem is DataRowView) {
                if (((DataRowView)e.NewItem).Row["midx"].ToString() != "") {
                    m_RowMst = ((DataRowView)e.NewItem).Row;
                    RefreshOrdListMain(((DataRowView)e.NewItem).Row);
                }
            }
        }

        /// <summary>
        /// Only the mft_code column counts as a tab stop in the order-line grid.
        /// </summary>
        private bool IsTabStopColumn_Main(string _fieldName) {
            bool bResult;

            switch(_fieldName) {
                case "mft_code":
                    bResult = true;
                    break;
                default:
                    bResult = false;
                    break;
            }
            return bResult;
        }

        /// <summary>
        /// 생산지시 행 하나를 삭제한다.
        /// </summary>
        /// <param name="_dtRow">삭제할 행</param>
        /// <returns>삭제 성공 여부</returns>
        private bool DeleteDetail_Main(DataRow _dtRow) {
            // DB테이블을 통해 삭제
            if (!m_dbObject_Main.DeleteRow(_dtRow["midx"].ToString(), true)) { return false; }
            // The local row gets midx 0 as a deleted marker, and AcceptChanges keeps that change
            // from showing as an edit; DeleteDetail_Pm skips rows whose midx is 0.
            _dtRow["midx"] = 0;
            _dtRow.AcceptChanges();
            return true;
        }

        /// <summary>
        /// Opens the cell editor when the order-line grid gets focus with data loaded and no editor
        /// open.
        /// </summary>
        private void dataview_Main_GotFocus(object sender, RoutedEventArgs e) {
            TableView tableview = (TableView)sender;
            if ((m_MainTable) != null && (tableview.ActiveEditor == null)) {
                tableview.ShowEditor();
            }
        }
        #endregion
        #region 생산지시서 본 그리드 상세
        /// <summary>
        /// Loads the components of one order line, adds the blank entry row, and recomputes the
        /// read-only flag from the production record.
        /// </summary>
        private void RefreshMftOrdDet(DataRow _nRow) {
            // SELECT 문 정의
            string fmtSql = string.Empty;
            string strMidx = _nRow["midx"].ToString();
            string strSeq = _nRow["seq"].ToString();

            fmtSql = "SELECT"
                   + " a.midx, a.seq, a.pcode, a.qty,"
                   + " b.code1, b.code2, b.name, b.norm,"
                   + " a.data_created, a.data_creator, a.data_updated, a.data_updater"
                   + " FROM makeordlist_d AS a"
                   + " INNER JOIN product_m AS b ON a.pcode = b.code"
                   + " WHERE"
                   + " a.midx = " + strMidx
                   + " AND a.seq = " + strSeq
                   + " ORDER BY b.code1";
            if (m_MakeOrdList_D_Table != null) {
                m_MakeOrdList_D_Table.Dispose();
            }
            m_MakeOrdList_D_Table = GVar.Db.GetDataTable(fmtSql, true);
            // pcode is the key, so a product can appear only once per order line; InsetComponent
            // also checks this before inserting.
            GVar.Db.CreateTablePrimaryKey(m_MakeOrdList_D_Table, new string[] { "pcode" });
            dataGrid_Pd.ItemsSource = m_MakeOrdList_D_Table;
            // The blank entry row goes last, and the delete and insert code expects it at the end.
            AddNewRow_Pd(_nRow["midx"].ToString(), _nRow["seq"].ToString());
            m_isReadOnly_MakeDetYn = CheckMakeListYn(_nRow);
        }


        /// <summary>
        /// Creates the blank entry row through GetNewRow_Each with the order-line keys, and sets
        /// the user as creator and updater. DeleteDetail_Pd counts this row, so a table of one row
        /// is treated as empty.
        /// </summary>
        private DataRow AddNewRow_Pd(string _sMidx, string _sSeq) {
            DataRow nRow = m_dbObject_Det.GetNewRow_Each(m_MakeOrdList_D_Table);
            nRow["midx"] = _sMidx;
            nRow["seq"] = _sSeq;
            nRow["data_creator"] = GVar.LoginUser.UserCode;
            nRow["data_updater"] = GVar.LoginUser.UserCode;
            return nRow;
        }

        /// <summary>
        /// Opens a product finder for the name cell. Nothing is saved here: the picked product is
        /// written into the row, and dataview_Pd_CellValueChanged saves it.
        /// </summary>
        private void GridColumn_name_Validate(object sender, GridCellValidationEventArgs e) {
            DataRowView nRow = (DataRowView)e.Row;

            // A line with a production record keeps its components; the editor closes and Enter
            // stays on the cell.
            if(m_isReadOnly_MakeDetYn) {
                dataGrid_Pd.View.HideEditor();
                if(dataGrid_Pd.IsEnterKeyPressed) {
                    dataGrid_Pd.StayCurrentCell(e);
                }
                return;
            }

            // Components can be entered only after at least one step of the line has been saved.
            if(!GetMakeordListDataYn((int)nRow["midx"], (int)nRow["seq"])) {
                MessageBox.Show(Properties.Resources.Str08288, Properties.Resources.Str01055);
                dataGrid_Pd.View.HideEditor();
                if(dataGrid_Pd.IsEnterKeyPressed) {
                    dataGrid_Pd.StayCurrentCell(e);
                }
                return;
            }

            // The list index addresses the DataTable row, which can differ from the row handle
            // when the grid is sorted or filtered.
            int listIndex = dataGrid_Pd.GetListIndexByRowHandle(e.RowHandle);
            // 새로 입력되는 Row 여부
            bool isNewRow = ((System.Int32)nRow["pcode"] > 0);

            // isNewRow is true when the row already holds a product (pcode above 0). Then only one
            // product may be picked, while the blank row accepts several.
            string isFindStr = ((e.Value == null) ? string.Empty : e.Value.ToString());

            if(bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False"))) {
                ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params(isFindStr);
                parms.IsAllowMultiSelect = !isNewRow; // 입력되는 Row 일때는 여러 상품 선택되지 않는다.
                parms.IsAllowProdAddNew = false;
                parms.Ocode = GVar.LoginUser.OfficeCode;
                IFindBox dataFind = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(dataFind, parms, Window.GetWindow(this));
            } else {
                //약식 상품검색창
                if(bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"))) {
                    ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params(isFindStr);
                    parms.IsAllowMultiSelect = !isNewRow; // 입력되는 Row 일때는 여러 상품 선택되지 않는다.
                    parms.IsAllowProdAddNew = false;
                    parms.Ocode = GVar.LoginUser.OfficeCode;
                    IFindBox dataFind = new ProductTable.DataFind();
                    m_prodFindedTable = TableBase.ShowMuitiFindWindow(dataFind, parms, Window.GetWindow(this));
                } else {
                    ProductFindWindow.Params parms = new ProductFindWindow.Params(((e.Value == null) ? string.Empty : e.Value.ToString()));
                    parms.IsAllowMultiSelect = !isNewRow; // 입력되는 Row 일때는 여러 상품 선택되지 않는다.
                    parms.IsAllowProdAddNew = false;
                    parms.Ocode = GVar.LoginUser.OfficeCode;
                    IFindBox dataFind = new ProductTable.DataFind();
                    m_prodFindedTable = TableBase.ShowMuitiFindWindow(dataFind, parms, Window.GetWindow(this));
                }
            }

            // With at least one pick, the first product goes into the edited row; the others wait
            // in m_prodFindedTable for the cell-changed handler.
            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0) {
                if (isNewRow) {
                    // A replacement product can carry the same name as the old one, so the flag
                    // forces the save.
                    m_bForceCellValueChanged = true;
                }
                if (!InputProduct(listIndex, m_prodFindedTable.Rows[0], true)) {
                    dataGrid_Pd.View.HideEditor();
                    if (dataGrid_Pd.IsEnterKeyPressed) {
                        dataGrid_Pd.StayCurrentCell(e);
                    }
                }
            } else {
                // With no pick, the editor closes and Enter keeps focus on the cell.
                dataGrid_Pd.View.HideEditor();
                if (dataGrid_Pd.IsEnterKeyPressed) {
                    dataGrid_Pd.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// Copies a picked product into a component row. With an open editor the name goes through
        /// the editor, so committing it raises the cell-changed handler; otherwise it is set on the
        /// row directly. It returns true in every case.
        /// </summary>
        private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor) {
            DataRow nRow = m_MakeOrdList_D_Table.Rows[_listindex];
            System.Int32 oldPcode = (System.Int32)nRow["pcode"];
            System.Int32 newPcode = (System.Int32)_prodFindedRow["code"];
            nRow["pcode"] = newPcode;
            if (_isActiveEditor) {
                dataGrid_Pd.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            } else {
                nRow["name"] = _prodFindedRow["name"];
            }
            nRow["code1"] = _prodFindedRow["code1"];
            nRow["code2"] = _prodFindedRow["code2"];
            nRow["norm"] = _prodFindedRow["norm"];
            return true;
        }

        /// <summary>
        /// On Enter in an empty name cell, the editor value is set to 1 and then back to empty, so
        /// the cell counts as changed and goes through validation, which opens the finder with an
        /// empty search.
        /// </summary>
        private void dataview_Pd_PreviewKeyDown(object sender, KeyEventArgs e) {
            if (e.Key != Key.Return) { return; }
            if (dataGrid_Pd.View.ActiveEditor == null) { return; }

            if (new string[] { "name" }.Contains<string>(dataGrid_Pd.CurrentColumn.FieldName) == false) { return; }

            string strValue = string.Empty;
            string strValue2 = string.Empty;

            if (((GridControl)dataGrid_Pd).GetFocusedValue() != null) {
                strValue = ((GridControl)dataGrid_Pd).GetFocusedValue().ToString();
            }
            if (dataGrid_Pd.View.ActiveEditor != null && dataGrid_Pd.View.ActiveEditor.EditValue != null) {
                strValue2 = dataGrid_Pd.View.ActiveEditor.EditValue.ToString();
            }
            if (strValue == string.Empty && strValue2 == string.Empty) {
                dataGrid_Pd.View.ActiveEditor.EditValue = 1;
                dataGrid_Pd.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        /// <summary>
        /// Saves component edits. Added rows are inserted only when the name changes, which
        /// InputProduct causes; saved rows are updated with their original pcode as the lookup key.
        /// </summary>
        private void dataview_Pd_CellValueChanged(object sender, CellValueChangedEventArgs e) {
            object newValue = e.Value;
            DataRow nRow = ((DataRowView)e.Row).Row;

            // For a line with a production record, the old value is put back.
            if (m_isReadOnly_MakeDetYn) {
                MessageBox.Show(Properties.Resources.Str08289, Properties.Resources.Str01055);
                nRow[e.Column.FieldName] = e.OldValue;
                return;
            }

            // A cleared cell takes the column's default value from GetDbNotNullValue.
            if (newValue == DBNull.Value) {
                newValue = GVar.Db.GetDbNotNullValue(m_MakeOrdList_D_Table.Columns[e.Column.FieldName].DataType);
                nRow[e.Column.FieldName] = newValue;
            }
            // Equal values end the handler unless a forced pass was requested.
            if (e.OldValue == newValue || e.OldValue.Equals(newValue)) {
                if (!m_bForceCellValueChanged) {
                    return;
                }
            }
            // 강제로 이벤트가 발생한 경우 플래그를 끔
            m_bForceCellValueChanged = false;
            int listIndex = dataGrid_Pd.GetListIndexByRowHandle(e.RowHandle);
            // Adding needs the INPUT right. Without it the row is rejected and a fresh blank row
            // is appended, so entry can go on.
            if (nRow.RowState == DataRowState.Added) {
                //  추가 권한 확인
                if (!GVar.Auth.CheckAuth("MakeOrdResultManageUC_JEONG", AuthorityType.INPUT, false, true)) {
                    //  추가 권한이 없는 경우 한 Row 가 추가되는데 추가되면 안되므로 정리
                    string strMidx = nRow["midx"].ToString();
                    string strSeq = nRow["seq"].ToString();
                    nRow.RejectChanges();
                    AddNewRow_Pd(strMidx, strSeq);
                    return;
                }
                // Only the name column triggers an insert, since InputProduct sets pcode and name
                // together.
                if (e.Column.FieldName != "name") { return; }
                MjWpfForms.ProgressDialog dialog = null;
                // A progress dialog appears only when several products were picked.
                if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 1) {
                    dialog = new ProgressDialog();
                    dialog.Show(this.Owner, Properties.Resources.Str04074, m_prodFindedTable.Rows.Count);
                }
                int successCount = 0;
                int loopCount = 0;
                DataRow insertRow = nRow;
                // Inserts the edited row, then one following row per extra pick. Example: three
                // picks on the blank row at list index 4 insert row 4 and append row 5, fill row 5
                // with pick 2, insert it and append row 6, then fill and insert row 6 with pick 3,
                // leaving blank row 7 when loopCount reaches 3.
                while (true) {
                    if (!m_dbObject_Det.IsValidInput(SaveMode.ADDNEW, insertRow)) {
                        if (m_dbObject_Det.LastInvalidErrMessage != string.Empty) {
                            MessageBox.Show(m_dbObject_Det.LastInvalidErrMessage);
                        } else {
                            MessageBox.Show(Properties.Resources.Str03985);
                        }
                        // An invalid row gets its old name back and the loop ends; rows inserted
                        // before it stay.
                        insertRow[e.Column.FieldName] = e.OldValue;
                        break;
                    }
                    if (!m_dbObject_Det.InsertRow(insertRow, true)) { break; }

                    ++successCount;
                    // A new blank row is added only when the inserted row was the last one.
                    if (listIndex == (m_MakeOrdList_D_Table.Rows.Count - 1)) {
                        AddNewRow_Pd(insertRow["midx"].ToString(), insertRow["seq"].ToString());
                    }

                    ++loopCount;
                    if (m_prodFindedTable == null || loopCount >= m_prodFindedTable.Rows.Count) { break; }
                    listIndex++;
                    // This assumes the row at listIndex is the blank row added above. The list
                    // index is passed on to InputProduct.
                    insertRow = m_MakeOrdList_D_Table.Rows[listIndex];

                    int nextfocusHandle = dataGrid_Pd.GetRowHandleByListIndex(listIndex);
                    if (!InputProduct(listIndex, m_prodFindedTable.Rows[loopCount], false)) { break; }
                    if (dialog != null) {
                        dialog.Increase();
                    }
                }
                if(dialog != null) {
                    dialog.Close();
                }
            } else {
                // Saved rows need the EDIT right; without it the change is rejected.
                if (!GVar.Auth.CheckAuth("MakeOrdResultManageUC_JEONG", AuthorityType.EDIT, false, true)) {
                    nRow.RejectChanges();
                    return;
                }
                // An unfinished edit (a Proposed version on an Unchanged row) is ended, so the new
                // value is current before saving.
                if ((nRow.RowState == DataRowState.Unchanged) && nRow.HasVersion(DataRowVersion.Proposed)) {
                    nRow.EndEdit();
                }
                if (!GVar.Auth.CheckAuth("MakeOrdResultManageUC_JEONG", AuthorityType.EDIT, false, true)) {
                    nRow.RejectChanges();
                    return;
                }
                // A failed update restores the row's earlier values.
                if (!UpdateDetail_Det(nRow)) {
                    nRow.RejectChanges();
                }
            }
        }

        /// <summary>
        /// Updates a saved component. The original pcode is read first because pcode is the key and
        /// may have been replaced; UpdateRow_New finds the database row by it.
        /// </summary>
        private bool UpdateDetail_Det(DataRow _dtRow) {
            System.Int32 oldPcode = (System.Int32)_dtRow["pcode", DataRowVersion.Original];
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;
            if (!m_dbObject_Det.IsValidInput(SaveMode.EDIT, _dtRow)) {
                if (m_dbObject_Det.LastInvalidErrMessage != string.Empty) {
                    System.Windows.MessageBox.Show(m_dbObject_Det.LastInvalidErrMessage);
                } else {
                    System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                }
                return false;
            }
            if (!m_dbObject_Det.UpdateRow_New(_dtRow, oldPcode, true)) { return false; }
            return true;
        }

        /// <summary>
        /// Opens the editor when the component table holds a single row, which is the blank entry
        /// row, so entry starts at once.
        /// </summary>
        private void dataview_Pd_GotFocus(object sender, RoutedEventArgs e) {
            TableView tableview = (TableView)sender;
            if (m_MakeOrdList_D_Table != null && m_MakeOrdList_D_Table.Rows.Count == 1) {
                // 상품 그리드에 데이터가 있는 경우
                if (tableview.ActiveEditor == null) {
                    tableview.ShowEditor();
                }
            }
        }
        #endregion

        #region 생산지시서 본 본 그리드
        /// <summary>
        /// Loads the four detail grids of an order line in this order: materials, steps, components
        /// (which set the read-only flag), then outsourced items. The step load uses m_RowMst,
        /// which the caller sets first.
        /// </summary>
        private void RefreshOrdListMain(DataRow _nRow) {
            Cursor = Cursors.Wait;
            m_MakeOrdList_D_Table = null;
            this.dataGrid_Pd.ItemsSource = m_MakeOrdList_D_Table;

            RefreshMftOrdSub(_nRow);
            RefreshMftOrdMain(_nRow);
            RefreshMftOrdDet(_nRow);
            RefreshMftOrdWet(_nRow);
            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Loads the materials of an order line with their stock at the line's storehouse and
        /// office (jego_qty). soyo_qty = (qty - makeqty) × unitqty. need_qty is soyo_qty minus
        /// stock when that is positive, else NULL. new_qty is the same shortfall, but only when the
        /// material's storehouse differs from the line's; otherwise it is 0.
        /// </summary>
        private void RefreshMftOrdSub(DataRow _nRow) {
            // SELECT 문 정의
            string fmtSql = string.Empty;
            string strMidx = _nRow["midx"].ToString();
            string strSeq = _nRow["seq"].ToString();


            // Example: qty 100, makeqty 40, unitqty 2 and stock 50 give soyo_qty 120 and need_qty
            // 70, with new_qty 70 if the storehouses differ or 0 if they match.
            fmtSql = "SELECT"
                + " w.midx, w.seq, w.wseq,"
                + " w.qty, w.unitqty, w.remarks,"
                + " p.code AS pcode, p.code1 AS pcode1, p.code2 AS pcode2,"
                + " p.name AS pname, p.norm, p.unit,"
                + " w.ocode AS ocode_o, ow.comp_name AS oname_o,"
                + " w.scode AS scode_o, sw.name AS sname_o,"
                + " m.ocode AS ocode_i, om.comp_name AS oname_i,"
                + " d.scode AS scode_i, sd.name AS sname_i,"
                + " IFNULL(i.qty, 0) AS jego_qty,"
                + " (d.qty - d.makeqty) *w.unitqty AS soyo_qty,"
                + " case when ((d.qty - d.makeqty) * w.unitqty) -IFNULL(i.qty, 0) > 0 then ((d.qty - d.makeqty) * w.unitqty) -IFNULL(i.qty, 0) end AS need_qty,"
                + " CASE WHEN w.scode<> d.scode AND ((d.qty -d.makeqty) *w.unitqty) -IFNULL(i.qty, 0) > 0 THEN((d.qty -d.makeqty) *w.unitqty) -IFNULL(i.qty, 0) ELSE 0 END AS new_qty,"
                + " p.packqty, p.bowlpackqty,"
                + " p.pce_bcode1, p.box_bcode1"
                + " FROM makeord_m AS m"
                + " INNER JOIN makeord_d AS d ON(m.midx = d.midx)"
                + " INNER JOIN makeord_w AS w ON(m.midx = w.midx AND d.seq = w.seq)"
                + " INNER JOIN product_m AS p ON(p.code = w.pcode)"
                + " INNER JOIN offices AS om ON(m.ocode = om.code)"
                + " INNER JOIN offices AS ow ON(w.ocode = ow.code)"
                + " INNER JOIN storehouses AS sd ON(d.scode = sd.code)"
                + " INNER JOIN storehouses AS sw ON(w.scode = sw.code)"
                + " INNER JOIN product_category AS pc ON(p.prod_cate_code = pc.code)"
                + " LEFT JOIN stock_current AS i ON(i.pcode = w.pcode AND i.scode = d.scode AND i.ocode = m.ocode)"
                + " WHERE"
                + " w.midx = " + strMidx
                + " AND w.seq = " + strSeq
                + " ORDER BY w.seq";

            if (m_MainTable_Sub != null) {
                m_MainTable_Sub.Dispose();
            }
            m_MainTable_Sub = GVar.Db.GetDataTable(fmtSql, true);
            // wseq is the key of this table.
            GVar.Db.CreateTablePrimaryKey(m_MainTable_Sub, new string[] { "wseq" });
            dataGrid_Sub.ItemsSource = m_MainTable_Sub;
        }
        #endregion
        #region 생산지시서 본 본 그리드(상세)
        /// <summary>
        /// Loads the saved steps, fills next and lastyn with SetNextView, then appends the pending
        /// next step through AddNewRow_NextMft.
        /// </summary>
        private void RefreshMftOrdMain(DataRow _nRow) {
            // SELECT 문 정의
            string fmtSql = string.Empty;
            string strMidx = _nRow["midx"].ToString();
            string strSeq = _nRow["seq"].ToString();
            string strMft_code = _nRow["mft_code"].ToString();

            fmtSql = "SELECT"
                   + " a.midx, a.seq, a.wseq, a.trun, a.wname, a.qty, a.badqty, a.recyleqty,"
                   + " a.data_created, a.data_creator, a.data_updated, a.data_updater, '' as next, 0 as lastyn"
                   + " FROM makeordlist_m AS a"
                   + " WHERE"
                   + " a.midx = " + strMidx
                   + " AND a.seq = " + strSeq
                   + " ORDER BY a.wseq";

            if (m_MakeOrdList_M_Table != null) {
                m_MakeOrdList_M_Table.Dispose();
            }
            m_MakeOrdList_M_Table = GVar.Db.GetDataTable(fmtSql, true);
            GVar.Db.CreateTablePrimaryKey(m_MakeOrdList_M_Table, new string[] { "wseq" });
            dataGrid_Pm.ItemsSource = m_MakeOrdList_M_Table;

            SetNextView();
            AddNewRow_NextMft();
        }

        /// <summary>
        /// Sets each saved step's next to the name of the following saved step, and the last step's
        /// next to the result of NextMftName. A next of 생산처리 marks the row with lastyn 1. Example:
        /// saved steps A and B give A the next B, and B the first process step after B's wseq, or
        /// 생산처리.
        /// </summary>
        private void SetNextView() {
            int cnt = 0;
            string nextneme = string.Empty;
            if (m_MakeOrdList_M_Table != null && m_MakeOrdList_M_Table.Rows.Count > 0) {
                cnt = m_MakeOrdList_M_Table.Rows.Count;

                for (int i = 0; i < m_MakeOrdList_M_Table.Rows.Count; i++) {
                    nextneme = string.Empty;

                    if ((i + 1) < cnt) {
                        nextneme = m_MakeOrdList_M_Table.Rows[i + 1]["wname"].ToString();
                        m_MakeOrdList_M_Table.Rows[i]["next"] = nextneme;
                        if (nextneme == "생산처리") {
                            m_MakeOrdList_M_Table.Rows[i]["lastyn"] = 1;
                        }
                    } else {
                        nextneme = NextMftName(m_MakeOrdList_M_Table.Rows[i]);
                        m_MakeOrdList_M_Table.Rows[i]["next"] = nextneme;
                        if (nextneme == "생산처리") {
                            m_MakeOrdList_M_Table.Rows[i]["lastyn"] = 1;
                        }
                    }
                }
                // AcceptChanges keeps the computed columns from counting as edits.
                m_MakeOrdList_M_Table.AcceptChanges();
            }
        }

        /// <summary>
        /// Returns the first process step of m_RowMst's process whose code is above the row's wseq,
        /// or 생산처리 when there is none. Example: codes 10, 20 and 30 with wseq 20 give step 30's
        /// name; wseq 30 gives 생산처리.
        /// </summary>
        private string NextMftName(DataRow _nRow) {
            string strResult = "생산처리";
            string strSql = string.Empty;
            DataTable dt = null;

            strSql = ""; {
                strSql = "SELECT a.code, a.name FROM mft_process_d AS a";
                strSql += " WHERE";
                strSql += " a.mft_code = " + m_RowMst["mft_code"].ToString();
                strSql += " AND a.code > " + _nRow["wseq"].ToString();
                strSql += " ORDER BY a.code asc";
            }
            dt = GVar.Db.GetDataTable(strSql, true);
            if (dt != null && dt.Rows.Count > 0) {
                strResult = dt.Rows[0]["name"].ToString();
            }
            return strResult;
        }

        /// <summary>
        /// Appends the unsaved pending step row to the step table, starting from the order line's
        /// qty.
        /// </summary>
        private void AddNewRow_NextMft() {
            string strSql = string.Empty;
            DataTable dt = null;
            DataTable dt2 = null;
            int iWSeq = 0;
            string strWname = string.Empty;
            string strNext = "생산처리";
            double iUpdateQty = 0;
            iUpdateQty = double.Parse(m_RowMst["qty"].ToString());


            // Process code 1 uses a single assembly step. A row with wseq 0, the name 조립공정 and
            // lastyn 1 is added only while no step is saved; once one exists, nothing is added.
            if (m_RowMst["mft_code"].ToString() == "1") {
                //조립생산인 경우에는 for 1 회로 하는게 좋으므로 생산지시수량이 콤포넌트수량이 무조건  생산지시수량 이라 판단하고 해당 공정이 마지막이다.
                // 마지막 공정의 가공수량(잔수량) 값 구하기
                strSql = "";
                strSql = "SELECT a.wseq, a.qty, a.badqty, a.qty - a.badqty AS difqty";
                strSql += " FROM makeordlist_m AS a";
                strSql += " WHERE";
                strSql += " a.midx = " + m_RowMst["midx"].ToString();
                strSql += " AND a.seq = " + m_RowMst["seq"].ToString();
                strSql += " ORDER BY a.wseq DESC";

                dt = GVar.Db.GetDataTable(strSql, true);
                if (dt == null) {
                    // 조립은 단일 공정
                    DataRow insertRow3 = m_dbObject_Main.GetNewRow(m_MakeOrdList_M_Table);
                    insertRow3["next"] = strNext;
                    insertRow3["lastyn"] = 1; // 마지막
                    insertRow3["midx"] = m_RowMst["midx"];
                    insertRow3["seq"] = m_RowMst["seq"];
                    insertRow3["wseq"] = iWSeq;
                    insertRow3["wname"] = "조립공정";
                    insertRow3["qty"] = iUpdateQty;
                    insertRow3["badqty"] = 0;
                    insertRow3["recyleqty"] = 0;
                    insertRow3["data_creator"] = GVar.LoginUser.UserCode;
                    insertRow3["data_updater"] = GVar.LoginUser.UserCode;

                } else {
                    if (dt.Rows.Count == 0) {
                        // 조립은 단일 공정
                        DataRow insertRow3 = m_dbObject_Main.GetNewRow(m_MakeOrdList_M_Table);
                        insertRow3["next"] = strNext;
                        insertRow3["lastyn"] = 1; // 마지막
                        insertRow3["midx"] = m_RowMst["midx"];
                        insertRow3["seq"] = m_RowMst["seq"];
                        insertRow3["wseq"] = iWSeq;
                        insertRow3["wname"] = "조립공정";
                        insertRow3["qty"] = iUpdateQty;
                        insertRow3["badqty"] = 0;
                        insertRow3["recyleqty"] = 0;
                        insertRow3["data_creator"] = GVar.LoginUser.UserCode;
                        insertRow3["data_updater"] = GVar.LoginUser.UserCode;
                    }

                }

            } else {

                // 마지막 공정의 가공수량(잔수량) 값 구하기
                strSql = "";
                // Other processes carry over the last saved step: its wseq and its qty minus
                // badqty. With no saved step, iWSeq stays 0 and the quantity stays the order qty.
                strSql = "SELECT a.wseq, a.qty, a.badqty, (a.qty - a.badqty) AS difqty";
                strSql += " FROM makeordlist_m AS a";
                strSql += " WHERE";
                strSql += " a.midx = " + m_RowMst["midx"].ToString();
                strSql += " AND a.seq = " + m_RowMst["seq"].ToString();
                strSql += " ORDER BY a.wseq DESC";

                dt = GVar.Db.GetDataTable(strSql, true);
                if (dt != null && dt.Rows.Count > 0) {
                    iWSeq = int.Parse(dt.Rows[0]["wseq"].ToString());
                    iUpdateQty = double.Parse(dt.Rows[0]["difqty"].ToString());
                }

                // 다음 공정 자료 얻기
                strSql = "";
                // The next step is the first code above the last saved wseq; the second such code
                // gives its next name, else 생산처리.
                strSql = "SELECT a.code, a.name FROM mft_process_d AS a";
                strSql += " WHERE";
                strSql += " a.mft_code = " + m_RowMst["mft_code"].ToString();
                strSql += " AND a.code > " + iWSeq.ToString();
                strSql += " ORDER BY a.code asc";

                dt2 = GVar.Db.GetDataTable(strSql, true);
                // Example: steps 10, 20 and 30 with step 10 saved at qty 100 and bad 5 add step 20
                // with qty 95, next 30 and lastyn 0. With 20 saved, step 30 gets next 생산처리 and
                // lastyn 1. With 30 saved, nothing is added.
                if (dt2 != null && dt2.Rows.Count > 0) {
                    if (dt2.Rows.Count > 1) {
                        strNext = dt2.Rows[1]["name"].ToString();
                    }

                    iWSeq = int.Parse(dt2.Rows[0]["code"].ToString());
                    strWname = dt2.Rows[0]["name"].ToString();

                    DataRow insertRow3 = m_dbObject_Main.GetNewRow(m_MakeOrdList_M_Table);
                    insertRow3["next"] = strNext;
                    if (strNext == "생산처리") {
                        insertRow3["lastyn"] = 1; // 마지막
                    } else {
                        insertRow3["lastyn"] = 0;
                    }
                    insertRow3["midx"] = m_RowMst["midx"];
                    insertRow3["seq"] = m_RowMst["seq"];
                    insertRow3["wseq"] = iWSeq;
                    insertRow3["wname"] = strWname;
                    insertRow3["qty"] = iUpdateQty;
                    insertRow3["badqty"] = 0;
                    insertRow3["recyleqty"] = 0;
                    insertRow3["data_creator"] = GVar.LoginUser.UserCode;
                    insertRow3["data_updater"] = GVar.LoginUser.UserCode;
                }
            }
        }


        /// <summary>
        /// 하단 그리드 상품 선택삭제
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDel_Pd_Click(object sender, RoutedEventArgs e) {
            // Needs the DEL right and a line without a production record.
            if (!GVar.Auth.CheckAuth("MakeOrdResultManageUC_JEONG", AuthorityType.DEL, false, true)) {
                return;
            }
            if (m_isReadOnly_MakeDetYn) {
                MessageBox.Show(Properties.Resources.Str08290, Properties.Resources.Str01055);
                return;
            }
            Cursor = Cursors.Wait;
            if (DeleteDetail_Pd(false) > 0) {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false);
            }
            dataGrid_Pd.View.Focus();
            Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// 생산지시서 자재출고 목록 자료 삭제
        /// </summary>
        /// <param name="_isAllDelete">모든 자료 삭제 여부</param>
        /// <returns>삭제 행 갯수</returns>
        private int DeleteDetail_Pd(bool _isAllDelete) {
            // One row or fewer means only the blank entry row is there.
            if (m_MakeOrdList_D_Table == null || m_MakeOrdList_D_Table.Rows.Count <= 1) {
                return 0;
            }

            bool isTmpSelect = false;
            // With nothing selected, the focused row is selected for this call, and isTmpSelect
            // clears that selection again on the early exits.
            if (!_isAllDelete) {
                if (dataGrid_Pd.SelectedItems.Count == 0) {
                    dataGrid_Pd.SelectItem(dataview_Pd.FocusedRowHandle);
                    isTmpSelect = true;
                }
            } else {
                dataGrid_Pd.SelectAll();
                isTmpSelect = true;
            }

            // 삭제를 위한 상품코드 모음
            int iLastHandleIndex = dataGrid_Pd.GetRowHandleByListIndex(m_MakeOrdList_D_Table.Rows.Count - 1);
            // The blank entry row can't be deleted: when it is the only selection the method ends
            // with a message, and when other rows are selected it is unselected.
            if (dataGrid_Pd.SelectedItems.Count == 1 && dataGrid_Pd.GetSelectedRowHandles()[0] == iLastHandleIndex) {
                MjLib.MsgBox.ShowInformation(Properties.Resources.MSG_DEL_LAST_ROW, "");
                if (isTmpSelect) {
                    dataGrid_Pd.UnselectAll();
                }
                return 0;
            }
            dataGrid_Pd.UnselectItem(iLastHandleIndex);

            string strCaption;
            string strMsg;
            if (!_isAllDelete) {
                strCaption = Properties.Resources.Str02600;
                strMsg = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid_Pd.SelectedItems.Count);
            } else {
                strCaption = Properties.Resources.Str00003;
                strMsg = string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);
            }
            if (MsgBox.ShowYesNo(strMsg, strCaption) == MessageBoxResult.No) {
                if (isTmpSelect) {
                    dataGrid_Pd.UnselectAll();
                }
                return 0;
            }

            // 선택된 행 주요 키 수집
            string[] sMidxs = new string[dataGrid_Pd.SelectedItems.Count];
            // Keys are copied before deleting, since removing rows changes the selection.
            string[] sSeqs = new string[dataGrid_Pd.SelectedItems.Count];
            string[] sPcodes = new string[dataGrid_Pd.SelectedItems.Count];
            int i = 0;
            int j = 0;
            int k = 0;
            foreach (DataRowView nRow in dataGrid_Pd.SelectedItems) {
                sMidxs[i++] = nRow["midx"].ToString();
                sSeqs[j++] = nRow["seq"].ToString();
                sPcodes[k++] = nRow["pcode"].ToString();
            }

            ProgressDialog dialog = null;
            if (sSeqs.Length > 1) {
                dialog = new ProgressDialog();
                dialog.Show(this.Owner, Properties.Resources.Str04026, sSeqs.Length);
            }

            int iSuccessCount = 0;
            // Each row is checked and deleted in turn. The first failure returns the count deleted
            // so far, and earlier deletions stay.
            for (int rowIndex = 0; rowIndex < sSeqs.Length; rowIndex++) {
                if (!m_dbObject_Det.IsValidDelete(sMidxs[rowIndex], sSeqs[rowIndex], sPcodes[rowIndex])) {
                    if (m_dbObject_Det.LastInvalidErrMessage != string.Empty) {
                        MessageBox.Show(m_dbObject_Det.LastInvalidErrMessage);
                    } else {
                        MessageBox.Show(Properties.Resources.Str03985);
                    }
                    return iSuccessCount;
                }
                if (!m_dbObject_Det.DeleteRow(sMidxs[rowIndex], sSeqs[rowIndex], sPcodes[rowIndex], true)) {
                    // Query 실패한 경우 삭제된 행 수를 리턴
                    return iSuccessCount;
                }
                ++iSuccessCount;
                // The local row is removed by its pcode key after the database delete succeeds.
                GVar.Db.DataRowDelete(m_MakeOrdList_D_Table, sPcodes[rowIndex]);
                if (dialog != null) {
                    dialog.Increase();
                }
            }
            if (dialog != null) {
                dialog.Close();
            }
            return iSuccessCount;
        }

        /// <summary>
        /// 생산지시서 공정진행 목록 자료 삭제
        /// </summary>
        /// <param name="_isAllDelete">모든 자료 삭제 여부</param>
        /// <returns>삭제 행 갯수</returns>
        private int DeleteDetail_Pm(bool _isAllDelete) {
            // Deletes the selected order lines through m_dbObject_Main by midx, after
            // confirmation. It then reloads the steps, components and outsourced items for the
            // last row deleted.
            bool isTmpSelect = false;
            if (!_isAllDelete) {
                if (dataGrid_Main.SelectedItems.Count == 0) {
                    dataGrid_Main.SelectItem(dataview_Main.FocusedRowHandle);
                    isTmpSelect = true;
                }
            } else {
                dataGrid_Main.SelectAll();
                isTmpSelect = true;
            }

            string strCaption;
            string strMsg;
            if (!_isAllDelete) {
                strCaption = Properties.Resources.Str02600;
                strMsg = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid_Main.SelectedItems.Count);
            } else {
                strCaption = Properties.Resources.Str00003;
                strMsg = string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);
            }
            if (MsgBox.ShowYesNo(strMsg, strCaption) == MessageBoxResult.No) {
                if (isTmpSelect) {
                    dataGrid_Main.UnselectAll();
                }
                return 0;
            }

            // 선택된 행 주요 키 수집
            string[] sMidxs = new string[dataGrid_Main.SelectedItems.Count];
            int i = 0;
            foreach (DataRowView nRow in dataGrid_Main.SelectedItems) {
                sMidxs[i++] = nRow["midx"].ToString();
            }

            ProgressDialog dialog = null;
            if (sMidxs.Length > 1) {
                dialog = new ProgressDialog();
                dialog.Show(this.Owner, Properties.Resources.Str04026, sMidxs.Length);
            }

            int iSuccessCount = 0;
            DataRow nDelRow = null;
            foreach (object nRows in dataGrid_Main.SelectedItems) {
                DataRow nRow = ((DataRowView)nRows).Row;
                // Rows already set to midx 0 are skipped.
                if (nRow["midx"].ToString() != "0") {
                    if (!m_dbObject_Main.IsValidDelete(nRow["midx"].ToString())) {
                        if (m_dbObject_Det.LastInvalidErrMessage != string.Empty) {
                            MessageBox.Show(m_dbObject_Main.LastInvalidErrMessage);
                        } else {
                            MessageBox.Show(Properties.Resources.Str03985);
                        }
                        return iSuccessCount;
                    }
                    if (!m_dbObject_Main.DeleteRow(nRow["midx"].ToString(), true)) { return iSuccessCount; }
                    iSuccessCount++;

                    // midx and mft_code are set to 0 on the local row to mark it as deleted.
                    nRow["midx"] = 0;
                    nRow["mft_code"] = 0;
                    nRow.AcceptChanges();
                    nDelRow = nRow;
                }
                if (dialog != null) {
                    dialog.Increase();
                }
            }
            if (dialog != null) {
                dialog.Close();
            }
            if (nDelRow != null) {
                RefreshMftOrdMain(nDelRow);
                RefreshMftOrdDet(nDelRow);
                RefreshMftOrdWet(nDelRow);
            }
            return iSuccessCount;
        }
        #endregion

        /// <summary>
        /// Stores the chosen process type and reloads the order lines of the current header,
        /// skipping the initial fill.
        /// </summary>
        private void cmbMftType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count == 0 || cmbMftType.Items.Count == 0) { return; }
            if (cmbMftType.SelectedValue != null)
                m_cfgForm.SetValue("cmbMftType", cmbMftType.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbMftType", m_cfgForm.GetValue("cmbMftType", "-1"));

            ReViewMakeOrdMain();
        }

        /// <summary>
        /// Stores the chosen line and reloads the order lines of the current header, skipping the
        /// initial fill.
        /// </summary>
        private void cmbLine_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count == 0 || cmbLine.Items.Count == 0) { return; }
            if (cmbLine.SelectedValue != null)
                m_cfgForm.SetValue("cmbLine", cmbLine.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbLine", m_cfgForm.GetValue("cmbLine", "-1"));

            ReViewMakeOrdMain();
        }

        /// <summary>
        /// Confirm button of a step row. It needs the INPUT right, and the work is posted to the
        /// dispatcher so it runs after the grid finishes handling the click.
        /// </summary>
        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e) {
            if (!GVar.Auth.CheckAuth("MakeOrdResultManageUC_JEONG", AuthorityType.INPUT, false, true)) {
                return;
            }

            Dispatcher.BeginInvoke(new System.Action(CellButtonClick));
        }

        /// <summary>
        /// Confirms the focused step row. A pending row is inserted and becomes the line's current
        /// step. It then gets its successor (unless it is the last), pulls in its components and
        /// outsourced items, and, when last, creates the production record. A saved last row only
        /// creates the production record, if none exists.
        /// </summary>
        private void CellButtonClick() {
            bool isLastButton = false;
            int iHandle = dataview_Pm.FocusedRowHandle;
            DataRow nRow = (dataGrid_Pm.GetRow(iHandle) as DataRowView).Row;

            // lastyn 1 means the next step is 생산처리.
            if (nRow["lastyn"].ToString() == "1") {
                isLastButton = true;
            }

            if (nRow.RowState == DataRowState.Added) {
                // 입력처리
                DataRow insertRow = nRow;
                if (!m_dbObject_Main.IsValidInput(SaveMode.ADDNEW, insertRow)) {
                    if (m_dbObject_Main.LastInvalidErrMessage != string.Empty) {
                        MessageBox.Show(m_dbObject_Main.LastInvalidErrMessage);
                    } else {
                        MessageBox.Show(Properties.Resources.Str03985);
                    }
                    return;
                }
                // Nothing after a failed insert runs, so no step, component or production record
                // is added.
                if (!m_dbObject_Main.InsertRow(insertRow, true)) {
                    return;
                }
                // The order line shows the saved step as its current step.
                m_RowMst["pre_mftname"] = insertRow["wname"];
                m_RowMst.AcceptChanges();

                // AddNewRow_NextMft runs after the insert, so its query finds this step as the
                // last saved one: saving 20 of steps 10, 20 and 30 appends 30.
                if (!isLastButton) {
                    AddNewRow_NextMft();
                }
                // Components and outsourced items refresh their own grids when something was
                // added.
                AddComponent(insertRow, m_RowMst);
                AddComponentOut(insertRow, m_RowMst);

                if (isLastButton) {
                    // A line gets one production record; a second confirm shows a message instead.
                    if (!CheckMakeListYn(insertRow)) {
                        if (MakeListOut(insertRow, m_RowMst, false)) {
                            System.Windows.MessageBox.Show(Properties.Resources.Str08291, Properties.Resources.Str01055);
                        }
                    } else {
                        System.Windows.MessageBox.Show(Properties.Resources.Str08292, Properties.Resources.Str01055);
                        return;
                    }
                }

            } else {
                // 수정 처리
                if (isLastButton) {
                    if (!CheckMakeListYn(nRow)) {
                        if (MakeListOut(nRow, m_RowMst, false)) {
                            System.Windows.MessageBox.Show(Properties.Resources.Str08291, Properties.Resources.Str01055);
                        }
                    } else {
                        System.Windows.MessageBox.Show(Properties.Resources.Str08292, Properties.Resources.Str01055);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the production record of an order line: a makelist_m row for the line's qty with
        /// the bad and recycle totals of all steps, then detail lines, then separate records for
        /// outsourced items, and finally adds the qty to makeord_d.makeqty. _bNoMsg hides messages
        /// and the wait dialog for batch use.
        /// </summary>
        private bool MakeListOut(DataRow _nRow, DataRow _nMstRow, bool _bNoMsg = false) {
            string strSql = string.Empty;
            // The produced quantity is the order line's qty from the row in the order-line grid.
            double dQty = double.Parse(_nMstRow["qty"].ToString());
            double dBad = 0;
            double dRecyle = 0;

            DataTable dtErr = null;
            DataTable dt = null;

            // 불량수와 재생수
            strSql = "SELECT ";
            // Bad and recycle totals are summed over every saved step of the line; the casts need
            // the sums to come back as double.
            strSql += " IFNULL(SUM(a.badqty),0) AS badqty,";
            strSql += " IFNULL(SUM(a.recyleqty),0) AS recyleqty";
            strSql += " FROM makeordlist_m AS a";
            strSql += " WHERE";
            strSql += " a.midx = " + _nRow["midx"].ToString();
            strSql += " AND a.seq = " + _nRow["seq"].ToString();
            dtErr = GVar.Db.GetDataTable(strSql, true);
            if (dtErr != null && dtErr.Rows.Count > 0) {
                dBad = (double)dtErr.Rows[0]["badqty"];
                dRecyle = (double)dtErr.Rows[0]["recyleqty"];
            }

            // A quantity of zero or below is refused before anything is written.
            if (dQty <= 0) { // 양품생산처리 안됨.
                if (!_bNoMsg) {
                    MessageBox.Show(Properties.Resources.Str08293, Properties.Resources.Str01055);
                }
                return false;
            }

            strSql = "SELECT";
            strSql += " m.midx, d.seq, m.dealdate,";
            strSql += " m.ocode, o.comp_name AS oname, d.scode," ;
            strSql += " s.name AS sname, p.code AS pcode, p.name AS pname,";
            strSql += " p.code1 AS pcode1, p.code2 AS pcode2,";
            strSql += " p.norm, p.unit, p.packqty, p.bowlpackqty, d.maketype,";
            strSql += " d.bomtype, d.bomtype_seq,";
            strSql += " l.code as line_code, l.name as line_name, ";
            strSql += " IFNULL(d.ord_ccode, 0) AS ord_ccode,";
            strSql += " IFNULL(m.ccode, 0) AS ccode,";
            strSql += " IFNULL(c.comp_name, '') AS comp_name,";
            strSql += " IFNULL(c.comp_alias, '') AS comp_alias";
            strSql += " FROM(((((((makeord_m AS m";
            strSql += " INNER JOIN makeord_d AS d ON m.midx = d.midx)";
            strSql += " INNER JOIN product_m AS p ON d.pcode = p.code)";
            strSql += " INNER JOIN offices AS o ON m.ocode = o.code)";
            strSql += " INNER JOIN storehouses AS s ON d.scode = s.code)";
            strSql += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code)";
            strSql += " LEFT JOIN customers AS c ON m.ccode = c.code)";
            strSql += " INNER JOIN makeline_m AS l ON d.line_code = l.code)";
            strSql += " WHERE";
            strSql += " m.midx = " + _nRow["midx"].ToString();
            strSql += " AND d.seq = " + _nRow["seq"].ToString();
            strSql += " ORDER BY o.code, s.code, p.code";
            // Exactly one order-line row is required; otherwise nothing is written.
            dt = GVar.Db.GetDataTable(strSql, true);
            if(dt == null) {
                if(!_bNoMsg) {
                    MessageBox.Show(Properties.Resources.Str08294, Properties.Resources.Str01055);
                }
                return false;
            }

            WaitDialog dialog = null;
            if (!_bNoMsg) {
                dialog = new WaitDialog(Application.Current.MainWindow, Properties.Resources.Str08295);
            }
            if(dt.Rows.Count == 1) {
                DataRow nRow = dt.Rows[0];

                // 계산 정리
                int iPackQty = 0;
                int iBowlPackQty = 0;
                double dMakeQty = 0;//주문수량
                double dMakeBoxQty = 0;
                double dMakeBowlQty = 0;
                double dMakeEaQty = 0;
                double dMakePrice = 0;

                iPackQty = GMod.ConvertToInt(nRow["packqty"].ToString());
                iBowlPackQty = GMod.ConvertToInt(nRow["bowlpackqty"].ToString());
                dMakeQty = dQty;
                // The quantity is split into box, bowl and single units by GMod.CalculateQtyToBox
                // using the product's pack sizes. The make price then comes from
                // ProductTable.GetMakePrice for the product and office.
                GMod.CalculateQtyToBox(dMakeQty, iPackQty, iBowlPackQty, out dMakeBoxQty, out dMakeBowlQty, out dMakeEaQty);

                //생산 주문의 경우 바로 계산 호출.
                dMakePrice = ProductTable.GetMakePrice(GVar.Db, (int)nRow["pcode"], (int)nRow["ocode"]);

                // 생산마스터테이블 삽입
                MakeListMstTable makeListOutMstTable = new MakeListMstTable(GVar.Db, BomMode.JEONG);
                // The record goes through a JEONG-mode MakeListMstTable with makemode 0, whatever
                // m_BomMode is.
                DataTable insertTable = makeListOutMstTable.GetEmptyDataTable();
                DataRow insertRow = makeListOutMstTable.GetNewRow(insertTable);

                //입고날짜 반영 2017.04.05
                insertRow["dealdate"] = dtpOutdate.DateTime.ToString("yyyy-MM-dd");

                // The date comes from dtpOutdate; office, storehouse, customer, product and line
                // come from the order line.
                insertRow["ocode"] = nRow["ocode"];
                insertRow["scode"] = nRow["scode"];
                insertRow["ccode"] = nRow["ccode"];
                insertRow["pcode"] = nRow["pcode"];
                insertRow["line_code"] = nRow["line_code"];
                insertRow["qty_box"] = dMakeBoxQty;
                insertRow["qty_bowl"] = dMakeBowlQty;
                insertRow["qty_ea"] = dMakeEaQty;
                insertRow["qty"] = dMakeQty;

                // Only maketype 1 takes a cost: qty 10 at price 2.5 gives pcucost 2.5 and pccost
                // 25. Other types get 0.
                if(int.Parse(nRow["maketype"].ToString()) == 1) {
                    // 원가계산방식으로 변경 2017. 4. 4
                    insertRow["pcucost"] = dMakePrice;
                    insertRow["pccost"] = dMakeQty * dMakePrice;
                } else {
                    insertRow["pcucost"] = 0;
                    insertRow["pccost"] = 0;
                }
                insertRow["badqty"] = dBad;
                insertRow["recyleqty"] = dRecyle;
                insertRow["maketype"] = nRow["maketype"];
                // makeord_midx and makeord_seq link the record to the line; CheckMakeListYn and
                // the makelistyn column look for this link.
                insertRow["makeord_midx"] = nRow["midx"];
                insertRow["makeord_seq"] = nRow["seq"];
                insertRow["makemode"] = 0;
                insertRow["ord_ccode"] = nRow["ord_ccode"];
                insertRow["bomtype"] = nRow["bomtype"];
                insertRow["bomtype_seq"] = nRow["bomtype_seq"];
                insertRow["data_creator"] = GVar.LoginUser.UserCode;
                insertRow["data_updater"] = GVar.LoginUser.UserCode;
                // A failed check or insert closes the wait dialog and stops before any detail or
                // makeqty change.
                if (!makeListOutMstTable.IsValidInput(SaveMode.ADDNEW, insertRow)) {
                    if (dialog != null) { dialog.Close(); }
                    return false;
                }
                if (!makeListOutMstTable.InsertRow(insertRow, true)) {
                    if (dialog != null) { dialog.Close(); }
                    return false;
                }
                // Details go in this order: materials scaled by the produced qty, then entered
                // components, then outsourced items, which get their own records.
                InsertMakeDetail(int.Parse(insertRow["midx"].ToString()), dMakeQty, dBad, dRecyle, nRow);
                InsertMakeDetail_Add(int.Parse(insertRow["midx"].ToString()), nRow);
                InsertMakeDetail_Add_Out(int.Parse(_nRow["midx"].ToString()), int.Parse(_nRow["seq"].ToString()));

                // makeqty grows by the produced qty, so soyo_qty in the materials grid drops by
                // that amount times unitqty.
                strSql = "UPDATE makeord_d";
                strSql += " SET makeqty = makeqty + " + dMakeQty.ToString();
                strSql += " WHERE";
                strSql += " midx = " + nRow["midx"].ToString();
                strSql += " AND seq = " + nRow["seq"].ToString();
                GVar.Db.ExecuteNonQuerySilent(strSql);

                // The grid row shows the line as done without a reload.
                _nMstRow["makelistyn"] = "처리완료";
                _nMstRow.AcceptChanges();
            } else {
                if (dialog != null) { dialog.Close(); }
                if (!_bNoMsg) {
                    MessageBox.Show(Properties.Resources.Str08294, Properties.Resources.Str01055);
                }
                return false;
            }
            // The read-only flag is recomputed, which locks the line's components and outsourced
            // items.
            m_isReadOnly_MakeDetYn = CheckMakeListYn(_nRow);

            if (dialog != null) { dialog.Close(); }
            return true;
        }

        /// <summary>
        /// Adds one production detail per material of the order line, read from makeord_w in wseq
        /// order. The inner join leaves out materials that have no product_d row for their office.
        /// </summary>
        private void InsertMakeDetail(int _iMidx, double _qty, double _badqty, double _recyleqty, DataRow _nRow) {
            string strSql = string.Empty;
            DataTable dt = null;
            int iMidx = -1;
            int iSeq = -1;
            int iPcode = -1;

            iMidx = int.Parse(_nRow["midx"].ToString());
            iSeq = int.Parse(_nRow["seq"].ToString());
            iPcode = int.Parse(_nRow["pcode"].ToString());

            strSql = ""; {
                strSql = "SELECT";
                strSql += " a.pcode, a.unitqty, a.ocode, a.scode, b.buyprice, p.ptype";
                strSql += " FROM makeord_w AS a";
                strSql += " INNER JOIN product_m AS p on a.pcode = p.code";
                strSql += " INNER JOIN product_d AS b on a.pcode = b.pcode AND a.ocode = b.ocode";
                strSql += " WHERE";
                strSql += " a.midx = " + iMidx.ToString();
                strSql += " AND a.seq = " + iSeq.ToString();
                strSql += " ORDER BY a.wseq";
            }

            dt = GVar.Db.GetDataTable(strSql, true);
            if (dt == null) {
                return;
            }

            if (dt.Rows.Count > 0) {
                for (int i = 0; i < dt.Rows.Count; i++) {
                    DataRow nRowDt = dt.Rows[i];
                    InsertMakeDetail_Det(_iMidx, _qty, _badqty, _recyleqty, nRowDt);
                }
            }
        }

        /// <summary>
        /// Scales the material by the produced quantities: produced 50, bad 3 and unitqty 2 give
        /// qty 100 and bad 6. The price is the BOM cost from BomListTable.GetCost, or the buy price
        /// when that is 0. A failed check or insert is skipped without a message.
        /// </summary>
        private void InsertMakeDetail_Det(int _iMidx, double _qty, double _badqty, double _recyleqty, DataRow _nRow) {
            double dUnitQty = 0;
            double dQty = 0;
            double dBad = 0;
            double dRecyle = 0;
            double dBuyPrice = 0;

            dUnitQty = double.Parse(_nRow["unitqty"].ToString());
            dQty = _qty * dUnitQty;
            dBad = _badqty * dUnitQty;
            dRecyle = _recyleqty * dUnitQty;

            dBuyPrice = BomListTable.GetCost(_nRow["pcode"].ToString(), int.Parse(_nRow["ptype"].ToString()), 1, 0);
            if(dBuyPrice==0)
                dBuyPrice= (double)_nRow["buyprice"];

            // 기본공정 배치내역 출하 테이블 삽입
            MakeListDetTable makeListDetTable = new MakeListDetTable(GVar.Db, BomMode.JEONG);
            DataTable insertTable = makeListDetTable.GetEmptyDataTable();
            DataRow insertRow = makeListDetTable.GetNewRow(insertTable);
            insertRow["midx"] = _iMidx;
            insertRow["pcode"] = _nRow["pcode"];
            insertRow["ocode"] = _nRow["ocode"];
            insertRow["scode"] = _nRow["scode"];
            insertRow["unitqty"] = _nRow["unitqty"];
            insertRow["qty"] = dQty;
            insertRow["badqty"] = dBad;
            insertRow["recyleqty"] = dRecyle;
            insertRow["price"] = dBuyPrice;
            insertRow["data_creator"] = GVar.LoginUser.UserCode;
            insertRow["data_updater"] = GVar.LoginUser.UserCode;
            if (!makeListDetTable.IsValidInput(SaveMode.ADDNEW, insertRow)) { return; }
            if (!makeListDetTable.InsertRow(insertRow, null, true, false)) { return; }
        }


        /// <summary>
        /// Adds production details for the entered components of the order line, priced with
        /// product_d of the line's office.
        /// </summary>
        private void InsertMakeDetail_Add(int _iMidx, DataRow _nRow) {
            string strSql = string.Empty;
            DataTable dt = null;
            int iMidx = -1;
            int iSeq = -1;

            iMidx = int.Parse(_nRow["midx"].ToString());
            iSeq = int.Parse(_nRow["seq"].ToString());

            strSql = "";
            {
                strSql = "SELECT a.pcode, a.qty, b.buyprice, p.ptype";
                strSql += " FROM makeordlist_d AS a";
                strSql += " INNER JOIN product_m AS p on a.pcode = p.code";
                strSql += " INNER JOIN product_d AS b ON a.pcode = b.pcode AND b.ocode = " + _nRow["ocode"].ToString();
                strSql += " WHERE";
                strSql += " a.midx = " + iMidx.ToString();
                strSql += " AND a.seq = " + iSeq.ToString();
                strSql += " ORDER BY a.pcode";
            }
            dt = GVar.Db.GetDataTable(strSql, true);
            if (dt == null) {
                return;
            }

            if (dt.Rows.Count > 0) {
                for (int i = 0; i < dt.Rows.Count; i++) {
                    DataRow nRowDt = dt.Rows[i];
                    InsertMakeDetail_Det_Add(_iMidx, nRowDt, _nRow);
                }
            }
        }
        /// <summary>
        /// Adds one component detail unless the production record already has a detail for the same
        /// product, for example one written from the materials. New details get unitqty 1, the
        /// entered qty and no bad or recycle quantity.
        /// </summary>
        private void InsertMakeDetail_Det_Add(int _iMidx, DataRow _nRow_Prod, DataRow _nRow_Info) {
            string strSql = string.Empty;
            DataTable dt = null;
            bool isChk = false;
            double dQty = 0;
            double dBuyPrice = 0;

            dQty = double.Parse(_nRow_Prod["qty"].ToString());
            dBuyPrice = BomListTable.GetCost(_nRow_Prod["pcode"].ToString(), int.Parse(_nRow_Prod["ptype"].ToString()), 1, 0);
            if (dBuyPrice == 0)
                dBuyPrice = (double)_nRow_Prod["buyprice"];

            strSql = "SELECT a.midx, a.seq, a.pcode FROM makelist_d AS a";
            strSql += " WHERE";
            strSql += " a.midx = " + _iMidx.ToString();
            strSql += " AND a.pcode = " + _nRow_Prod["pcode"].ToString();

            dt = GVar.Db.GetDataTable(strSql, true);
            if(dt!=null && dt.Rows.Count>0) {
                isChk = true;
            }

            MakeListDetTable makeListDetTable = new MakeListDetTable(GVar.Db, BomMode.JEONG);
            if (!isChk) {   // 해당사항 없을시 Insert
                                // 기본공정 배치내역 출하 테이블 삽입
                DataTable insertTable = makeListDetTable.GetEmptyDataTable();
                DataRow insertRow = makeListDetTable.GetNewRow(insertTable);
                insertRow["midx"] = _iMidx;
                insertRow["pcode"] = _nRow_Prod["pcode"];
                insertRow["ocode"] = _nRow_Info["ocode"];
                insertRow["scode"] = _nRow_Info["scode"];
                insertRow["unitqty"] = 1;
                insertRow["qty"] = dQty;
                insertRow["badqty"] = 0;
                insertRow["recyleqty"] = 0;
                insertRow["price"] = dBuyPrice;
                insertRow["data_creator"] = GVar.LoginUser.UserCode;
                insertRow["data_updater"] = GVar.LoginUser.UserCode;
                if (!makeListDetTable.IsValidInput(SaveMode.ADDNEW, insertRow)) { return; }
                if (!makeListDetTable.InsertRow(insertRow, null, true, false)) { return; }
            }
        }

        /// <summary>
        /// Outsourced items flagged makeyn 1 each become their own production record.
        /// </summary>
        private void InsertMakeDetail_Add_Out(int _iMidx, int _iSeq) {
            DataTable dt = null;
            string strSql = string.Empty;

            strSql = "SELECT";
            strSql += " a.midx, a.seq, a.pcode, a.ord_ccode, a.qty FROM makeordlist_w AS a";
            strSql += " WHERE";
            strSql += " a.midx = " + _iMidx.ToString();
            strSql += " AND a.seq = " + _iSeq.ToString();
            strSql += " AND a.makeyn = 1";
            strSql += " ORDER BY a.pcode";

            dt = GVar.Db.GetDataTable(strSql, true);
            if (dt == null) { return; }
            if (dt.Rows.Count == 0) { return; }
            for (int i = 0; i < dt.Rows.Count; i++) {
                DataRow nRow = dt.Rows[i];
                InsertMakeDetail_Add_Out_Det(nRow);
            }
        }

        /// <summary>
        /// Builds a production record for one outsourced item. Office, storehouse, pack sizes and
        /// BOM type come from the order line's material with the same product; with no such
        /// material, nothing is written.
        /// </summary>
        private void InsertMakeDetail_Add_Out_Det(DataRow _nRow) {
            DataTable dt = null;
            string strSql = string.Empty;
            DataRow nRow = null;

            strSql = "SELECT a.pcode, a.ocode, a.scode, p.packqty, "
                    + " p.bowlpackqty, d.bomtype, d.bomtype_seq, p.ptype"
                    + " FROM makeord_w AS a"
                    + " INNER JOIN product_m AS p ON a.pcode = p.code"
                    + " INNER JOIN makeord_d AS d ON (a.midx = d.midx AND a.seq = d.seq)"
                    + " WHERE"
                    + " a.midx = " + _nRow["midx"].ToString()
                    + " AND a.seq = " + _nRow["seq"].ToString()
                    + " AND a.pcode = " + _nRow["pcode"].ToString();

            dt = GVar.Db.GetDataTable(strSql, true);
            if (dt == null) { return; }
            if (dt.Rows.Count == 0) { return; }
            nRow = dt.Rows[0];

            // 계산 정리
            int iPackQty = 0;
            int iBowlPackQty = 0;
            double dQty = 0;
            double dMakeBoxQty = 0;
            double dMakeBowlQty = 0;
            double dMakeEaQty = 0;
            double dMakePrice = 0;

            iPackQty = GMod.ConvertToInt(nRow["packqty"].ToString());
            iBowlPackQty = GMod.ConvertToInt(nRow["bowlpackqty"].ToString());
            dQty = GMod.ConvertToDouble(_nRow["qty"].ToString());
            GMod.CalculateQtyToBox(dQty, iPackQty, iBowlPackQty, out dMakeBoxQty, out dMakeBowlQty, out dMakeEaQty);

            // 생산 주문의 경우 바로 계산 호출.
            dMakePrice = ProductTable.GetMakePrice(GVar.Db, (int)nRow["pcode"], (int)nRow["ocode"]);

            // 생산마스터테이블 삽입
            MakeListMstTable makeListOutMstTable = new MakeListMstTable(GVar.Db, BomMode.JEONG);
            DataTable insertTable = makeListOutMstTable.GetEmptyDataTable();
            DataRow insertRow = makeListOutMstTable.GetNewRow(insertTable);

            //입고날짜 반영 2017.04.05
            insertRow["dealdate"] = dtpOutdate.DateTime.ToString("yyyy-MM-dd");

            insertRow["ocode"] = nRow["ocode"];
            insertRow["scode"] = nRow["scode"];
            insertRow["pcode"] = nRow["pcode"];
            insertRow["qty_box"] = dMakeBoxQty;
            insertRow["qty_bowl"] = dMakeBowlQty;
            insertRow["qty_ea"] = dMakeEaQty;
            insertRow["qty"] = dQty;
            // These records take the make price as their cost and use maketype 1.
            insertRow["pcucost"] = dMakePrice;
            insertRow["pccost"] = dQty * dMakePrice;
            insertRow["badqty"] = 0;
            insertRow["recyleqty"] = 0;
            insertRow["maketype"] = 1;
            insertRow["makemode"] = 0;
            insertRow["ord_ccode"] = _nRow["ord_ccode"];
            insertRow["bomtype"] = nRow["bomtype"];
            insertRow["bomtype_seq"] = nRow["bomtype_seq"];
            insertRow["data_creator"] = GVar.LoginUser.UserCode;
            insertRow["data_updater"] = GVar.LoginUser.UserCode;
            if (!makeListOutMstTable.IsValidInput(SaveMode.ADDNEW, insertRow)) { return; }
            if (!makeListOutMstTable.InsertRow(insertRow, true)) { return; }

            // Detail lines are added only after the record insert succeeds, since they use its
            // midx.
            AddOut_Detail(insertRow, nRow);
        }

        /// <summary>
        /// Adds one production detail per BOM child of the product for its bomtype and bomtype_seq:
        /// a child qty of 0.5 with 20 produced gives 10. The price is the BOM cost or the buy
        /// price, and invalid rows are skipped without a message.
        /// </summary>
        private void AddOut_Detail(DataRow _nRow, DataRow _nRow_Info) {
            string strSql = string.Empty;
            DataTable dt = null;
            double dQty = 0;
            double dUseQty = 0;
            double dUseBuyPrice = 0;

            dQty = GMod.ConvertToDouble(_nRow["qty"].ToString());

            strSql = "SELECT a.pscode as pcode, a.qty, d.buyprice, m.ptype FROM bomlist AS a";
            strSql += " INNER JOIN product_m AS m ON a.pscode = m.code";
            strSql += " INNER JOIN product_d AS d ON a.pscode = d.pcode AND d.ocode = " + _nRow_Info["ocode"].ToString();
            strSql += " WHERE";
            strSql += " a.pcode = " + _nRow_Info["pcode"].ToString();
            strSql += " AND a.bomtype = " + _nRow_Info["bomtype"].ToString();
            strSql += " AND a.seq = " + _nRow_Info["bomtype_seq"].ToString();

            dt = GVar.Db.GetDataTable(strSql, true);
            if (dt == null) { return; }
            if (dt.Rows.Count == 0) { return; }
            for (int i = 0; i < dt.Rows.Count; i++) {
                DataRow nRow = dt.Rows[i];
                dUseQty = dQty * double.Parse(nRow["qty"].ToString());
                dUseBuyPrice = 0;
                dUseBuyPrice = BomListTable.GetCost(nRow["pcode"].ToString(), int.Parse(nRow["ptype"].ToString()), 1, 0);
                if (dUseBuyPrice == 0)
                    dUseBuyPrice = (double)nRow["buyprice"];

                // 생산 출하 테이블 삽입
                MakeListDetTable makeListDetTable = new MakeListDetTable(GVar.Db, BomMode.JEONG);
                DataTable insertTable = makeListDetTable.GetEmptyDataTable();
                DataRow insertRow = makeListDetTable.GetNewRow(insertTable);
                insertRow["midx"] = _nRow["midx"];
                insertRow["pcode"] = nRow["pcode"];
                insertRow["ocode"] = _nRow_Info["ocode"];
                insertRow["scode"] = _nRow_Info["scode"];
                insertRow["unitqty"] = double.Parse(nRow["qty"].ToString());
                insertRow["qty"] = dUseQty;
                insertRow["badqty"] = 0;
                insertRow["recyleqty"] = 0;
                insertRow["price"] = dUseBuyPrice;
                insertRow["data_creator"] = GVar.LoginUser.UserCode;
                insertRow["data_updater"] = GVar.LoginUser.UserCode;
                if (makeListDetTable.IsValidInput(SaveMode.ADDNEW, insertRow)) {
                    makeListDetTable.InsertRow(insertRow, null, true, false);
                }
            }
        }

        /// <summary>
        /// Cancel button of a step row, run through the dispatcher after the click is handled.
        /// </summary>
        private void ButtonEditSettings1_DefaultButtonClick(object sender, RoutedEventArgs e) {
            Dispatcher.BeginInvoke(new System.Action(CellButtonClick_Cancel));
        }
        /// <summary>
        /// Cancels the focused step. A pending row only gets its bad and recycle counts reset. A
        /// saved row is removed together with all later steps, unless the line already has a
        /// production record.
        /// </summary>
        private void CellButtonClick_Cancel() {
            int iHandle = dataview_Pm.FocusedRowHandle;
            DataRow nRow = (dataGrid_Pm.GetRow(iHandle) as DataRowView).Row;
            if (nRow.RowState == DataRowState.Added) {
                // 처리안한상태이면 그냥 원위치
                nRow["badqty"] = 0;
                nRow["recyleqty"] = 0;
                nRow.AcceptChanges();
            } else {
                if (CheckMakeListYn(nRow)) {
                    MessageBox.Show(Properties.Resources.Str08297, Properties.Resources.Str01055);
                    return;
                }
                DelMakeOrdList_M_Mst(nRow);
            }
        }

        /// <summary>
        /// Deletes the step and every later saved step (wseq at or above it), highest first, after
        /// one confirmation whose text depends on how many steps are affected. Afterwards the
        /// line's current step name and the step, component and outsourced grids are reloaded,
        /// which also brings back the pending step row.
        /// </summary>
        private void DelMakeOrdList_M_Mst(DataRow _nRow) {
            int i = 0;
            int cnt = 0;
            DataTable dt = null;
            string strSql = string.Empty;
            string strMsg = string.Empty;

            strSql = "";
            strSql = "SELECT a.midx, a.seq, a.wseq FROM makeordlist_m AS a";
            strSql += " WHERE";
            strSql += " a.midx = " + _nRow["midx"].ToString();
            strSql += " AND a.seq = " + _nRow["seq"].ToString();
            strSql += " AND a.wseq >= " + _nRow["wseq"].ToString();
            strSql += " ORDER BY a.wseq desc";
            dt = GVar.Db.GetDataTable(strSql, true);
            if (dt != null) {
                cnt = dt.Rows.Count;
                if (cnt > 0) {
                    if (cnt > 1) {
                        strMsg = Properties.Resources.Str08298;
                    } else {
                        strMsg = Properties.Resources.Str08299;
                    }

                    if (MsgBox.ShowYesNo(strMsg, Properties.Resources.Str00488) == MessageBoxResult.Yes) {
                        for (i = 0; i < dt.Rows.Count; i++) {
                            DataRow nDtRow = dt.Rows[i];
                            // A failed delete stops the loop; steps already deleted stay deleted,
                            // and the grids reload to show the actual state.
                            if (!DelMakeOrdList_M_Det(nDtRow)) {
                                MessageBox.Show(Properties.Resources.Str08300, Properties.Resources.Str01055);
                                ChangeMftName(m_RowMst);
                                RefreshMftOrdMain(m_RowMst);
                                RefreshMftOrdDet(m_RowMst);
                                RefreshMftOrdWet(m_RowMst);
                                return;
                            }
                        }
                        FloatMsg.Show(Properties.Resources.Str08301, this, false);
                        ChangeMftName(m_RowMst);
                        RefreshMftOrdMain(m_RowMst);
                        RefreshMftOrdDet(m_RowMst);
                        RefreshMftOrdWet(m_RowMst);
                    }
                } else {
                    MessageBox.Show(Properties.Resources.Str08302, Properties.Resources.Str01055);
                    return;
                }
            } else {
                MessageBox.Show(Properties.Resources.Str08302, Properties.Resources.Str01055);
            }
        }

        /// <summary>
        /// Deletes one saved step by midx, seq and wseq; true when at least one row was removed.
        /// </summary>
        private bool DelMakeOrdList_M_Det(DataRow _nRow) {
            bool bResult = false;
            string strSql = string.Empty;

            strSql = ""; {
                strSql = "DELETE FROM makeordlist_m";
                strSql += " WHERE";
                strSql += " midx = " + _nRow["midx"].ToString();
                strSql += " AND seq = " + _nRow["seq"].ToString();
                strSql += " AND wseq = " + _nRow["wseq"].ToString();
            }

            if (GVar.Db.ExecuteNonQuery(strSql) > 0) {
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// Recomputes an order line's current step name after steps change, as Add_SetMftName does
        /// for one row. The highest saved wseq (1 when none) is looked up in the line's process; no
        /// saved step gives an empty name and mftkey 0.
        /// </summary>
        private void ChangeMftName(DataRow _nRowMst) {
            string strSql = string.Empty;
            string strWSeq = "1";

            if (GetMakeordListDataYn(int.Parse(_nRowMst["midx"].ToString()), int.Parse(_nRowMst["seq"].ToString()))){
                DataTable dt = new DataTable();

                strSql = "SELECT IFNULL(MAX(a.wseq),1) AS wseq FROM makeordlist_m AS a WHERE a.midx = " + _nRowMst["midx"].ToString() + " AND a.seq = " + _nRowMst["seq"].ToString();
                strWSeq = GVar.Db.ExecuteScalar(strSql, false);

                strSql = "SELECT mft_code, code, name FROM mft_process_d";
                strSql += " WHERE";
                strSql += " mft_code = " + _nRowMst["mft_code"].ToString();
                strSql += " AND code = " + strWSeq;
                dt = GVar.Db.GetDataTable(strSql, true);
                if (dt == null) { return; }
                // The row changes only when exactly one process step matches.
                if (dt.Rows.Count == 1) {
                    _nRowMst["pre_mftname"] = dt.Rows[0]["name"].ToString();
                    _nRowMst["mftkey"] = int.Parse(dt.Rows[0]["code"].ToString());
                    _nRowMst.AcceptChanges();
                }
            } else {
                _nRowMst["pre_mftname"] = "";
                _nRowMst["mftkey"] = 0;
                _nRowMst.AcceptChanges();
            }
        }

        /// <summary>
        /// True when a production record links to the row's midx and seq. It works for order-line
        /// and step rows alike, since both carry these columns.
        /// </summary>
        private bool CheckMakeListYn(DataRow _nRow) {
            bool bResult = false;

            if (GVar.Db.GetRowCount("makelist_m", "makeord_midx = " + _nRow["midx"].ToString() + " AND makeord_seq = " + _nRow["seq"].ToString(), false) > 0) {
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// Adds components from the job path of the line's product, process and mode whose seq
        /// equals the step's wseq. The component grid refreshes only if something was added and
        /// _bRefreshYn is true; batch advancing passes false.
        /// </summary>
        private void AddComponent(DataRow _nRow, DataRow _nRowMst, bool _bRefreshYn = true) {
            bool bResult = false;
            DataTable dt = null;
            string strSql = string.Empty;
            string strMftCode = _nRowMst["mft_code"].ToString();
            string strPcode = _nRowMst["pcode"].ToString();
            string strWSeq = _nRow["wseq"].ToString();

            strSql = "SELECT b.pcode, b.qty FROM makejobpath_m AS a";
            strSql += " INNER JOIN makejobpath_d AS b ON a.midx = b.midx";
            strSql += " WHERE";
            strSql += " a.makemode = " + ((int)m_BomMode).ToString();
            strSql += " AND a.pcode = " + strPcode;
            strSql += " AND a.mft_code = " + strMftCode;
            strSql += " AND b.seq = " + strWSeq;
            dt = GVar.Db.GetDataTable(strSql, true);
            if (dt == null) { return; }
            if (dt.Rows.Count > 0) {
                for (int i = 0; i < dt.Rows.Count; i++) {
                    DataRow nRowDt = dt.Rows[i];
                    if (InsetComponent(nRowDt, _nRowMst)) {
                        bResult = true;
                    }
                }
            }
            if (bResult) {
                if (_bRefreshYn) {
                    RefreshMftOrdDet(_nRowMst);
                }
            }
        }
        /// <summary>
        /// Inserts one job-path component for the line. A product already listed for the line is
        /// skipped, since pcode is the component key.
        /// </summary>
        private bool InsetComponent(DataRow nRow, DataRow _nRowMst) {
            string strMidx = _nRowMst["midx"].ToString();
            string strSeq = _nRowMst["seq"].ToString();

            if (GVar.Db.GetRowCount("makeordlist_d", "midx = " + strMidx + " AND seq = " + strSeq + " AND pcode = " + nRow["pcode"].ToString(), true) > 0) {
                return false;
            }

            DataTable insertTable = m_dbObject_Det.GetEmptyDataTable();
            DataRow insertRow = m_dbObject_Det.GetNewRow_Each(insertTable);//각공정부품에 넣는거임.
            insertRow["midx"] = strMidx;
            insertRow["seq"] = strSeq;
            insertRow["pcode"] = nRow["pcode"];
            insertRow["qty"] = double.Parse(nRow["qty"].ToString());//공정별 자품수량
            insertRow["data_creator"] = GVar.LoginUser.UserCode;
            insertRow["data_updater"] = GVar.LoginUser.UserCode;
            if (!m_dbObject_Det.IsValidInput(SaveMode.ADDNEW, insertRow)) {
                return false;
            }
            if (!m_dbObject_Det.InsertRow(insertRow, true)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds outsourced items when the step's process definition has out_yn set. The cast needs
        /// out_yn to be a boolean column, and anything other than exactly one match adds nothing.
        /// </summary>
        private void AddComponentOut(DataRow _nRow, DataRow _nRowMst, bool _bRefreshYn = true) {
            bool bResult = false;
            DataTable dt = null;
            string strSql = string.Empty;
            string strMftCode = _nRowMst["mft_code"].ToString();
            string strPcode = _nRowMst["pcode"].ToString();
            string strWSeq = _nRow["wseq"].ToString();

            strSql = "SELECT a.mft_code, a.code, a.name, a.out_yn";
            strSql += " FROM mft_process_d AS a";
            strSql += " WHERE";
            strSql += " a.mft_code = " + strMftCode;
            strSql += " AND a.code = " + strWSeq;
            dt = GVar.Db.GetDataTable(strSql, true);
            if (dt == null) { return; }
            //조립의 출고까지 넣는거임
            if (dt.Rows.Count == 1 && (bool)dt.Rows[0]["out_yn"] == true) {
                if (InsetComponentOut(_nRowMst)) {
                    bResult = true;
                }
            }
            if (bResult) {
                if (_bRefreshYn) {
                    RefreshMftOrdWet(_nRowMst);
                }
            }
        }
        /// <summary>
        /// Inserts BOM items of the order's details that are not yet listed for this seq, with the
        /// outsourcing vendor from bomlist_link or 0. Only items of this order line are taken.
        /// </summary>
        private bool InsetComponentOut(DataRow _nRowMst) {
            string strSql = string.Empty;

            string strMidx = _nRowMst["midx"].ToString();
            string strSeq = _nRowMst["seq"].ToString();
            DataTable dt = null;

            strSql = "SELECT d.bomtype, d.bomtype_seq, w.pcode, IFNULL(l.ord_ccode, 0) AS ord_ccode, w.qty";
            strSql += " FROM makeord_d AS d";
            strSql += " INNER JOIN makeord_w AS w ON (d.midx = w.midx AND d.seq = w.seq)";
            strSql += " INNER JOIN bomlist AS b ON(d.bomtype = b.bomtype AND d.bomtype_seq = b.seq AND w.pcode = b.pcode)";
            strSql += " LEFT JOIN bomlist_link AS l ON(b.bomtype = l.bomtype AND b.seq = l.seq AND w.pcode = l.pcode)";
            strSql += " WHERE";
            strSql += " d.midx = " + strMidx;
            strSql += " AND d.seq = " + strSeq;
            dt = GVar.Db.GetDataTable(strSql, true);
            if (dt == null) { return false; }
            if (dt.Rows.Count == 0) { return false; }

            for (int i = 0; i < dt.Rows.Count; i++) {
                DataRow nRowDt = dt.Rows[i];

                // Products already listed for the line are skipped, and invalid rows are dropped
                // without a message.
                if (GVar.Db.GetRowCount("makeordlist_w", "midx = " + strMidx + " AND seq = " + strSeq + " AND pcode = " + nRowDt["pcode"].ToString(), true) <= 0) {
                    DataTable insertTable = m_dbObject_Wet.GetEmptyDataTable();
                    DataRow insertRow = m_dbObject_Wet.GetNewRow_Each(insertTable);//각공정부품에 넣는거임.
                    insertRow["midx"] = strMidx;
                    insertRow["seq"] = strSeq;
                    insertRow["pcode"] = nRowDt["pcode"];
                    insertRow["qty"] = double.Parse(nRowDt["qty"].ToString());//공정별 자품수량
                    insertRow["ord_ccode"] = int.Parse(nRowDt["ord_ccode"].ToString());
                    insertRow["data_creator"] = GVar.LoginUser.UserCode;
                    insertRow["data_updater"] = GVar.LoginUser.UserCode;
                    if (m_dbObject_Wet.IsValidInput(SaveMode.ADDNEW, insertRow)) {
                        m_dbObject_Wet.InsertRow(insertRow, true);
                    }
                }
            }
            // Returns true whenever the BOM query found rows, even if every row was already
            // listed, so AddComponentOut still refreshes the outsourced grid.
            return true;
        }
        private void dataview_Pm_PreviewKeyDown(object sender, KeyEventArgs e) {
            if(e.Key != Key.Return) { return; }

            DevExpress.Xpf.Editors.BaseEdit eb = dataGrid_Pm.View.ActiveEditor;
            if(eb == null) { return; }
        }
        /// <summary>
        /// Checks the bad and recycle counts of a step row: bad may not exceed qty or fall below
        /// recycle, and recycle may not exceed bad. Example: qty 100, bad 10 and recycle 4 reject
        /// bad 120, bad 3 and recycle 12. A failing value reverts to the old one; nothing is saved
        /// here.
        /// </summary>
        private void dataview_Pm_CellValueChanged(object sender, CellValueChangedEventArgs e) {
            DataRowView nRow2 = (DataRowView)dataGrid_Pm.GetRow(e.RowHandle);
            DataRow nRow = ((DataRowView)e.Row).Row;
            int listIndex = dataGrid_Pm.GetListIndexByRowHandle(e.RowHandle);

            // A cleared cell takes the column's default (0), and that value is checked.
            object applyValue = e.Value;
            if (applyValue == DBNull.Value) {
                applyValue = GVar.Db.GetDbNotNullValue(nRow.Table.Columns[e.Column.FieldName].DataType);
                nRow[e.Column.FieldName] = applyValue;
            }

            if (e.Column.FieldName == "badqty") {
                if ((double)nRow2.Row["qty"] < double.Parse(applyValue.ToString())) {
                    MessageBox.Show(Properties.Resources.Str08303, Properties.Resources.Str01055);
                    nRow2.Row[e.Column.FieldName] = e.OldValue;
                    dataGrid_Pm.SelectItem(dataGrid_Pm.View.FocusedRowHandle);
                    return;
                } else {
                    if (double.Parse(applyValue.ToString()) < (double)nRow2.Row["recyleqty"]) {
                        MessageBox.Show(Properties.Resources.Str08304, Properties.Resources.Str01055);
                        nRow2.Row[e.Column.FieldName] = e.OldValue;
                        dataGrid_Pm.SelectItem(dataGrid_Pm.View.FocusedRowHandle);
                        return;
                    }
                }
            } else if (e.Column.FieldName == "recyleqty") {
                if ((double)nRow2.Row["badqty"] < double.Parse(applyValue.ToString())) {
                    MessageBox.Show(Properties.Resources.Str08304, Properties.Resources.Str01055);
                    nRow2.Row[e.Column.FieldName] = e.OldValue;
                    dataGrid_Pm.SelectItem(dataGrid_Pm.View.FocusedRowHandle);
                    return;
                }
            }
        }

        /// <summary>
        /// Updates a saved step after validation, with the current user as updater; validation
        /// messages come from m_dbObject_Main, or a general message when it gives none.
        /// </summary>
        private bool UpdateDetail_Mftm(DataRow _dtRow) {
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;
            if (!m_dbObject_Main.IsValidInput(SaveMode.EDIT, _dtRow)) {
                if (m_dbObject_Main.LastInvalidErrMessage != string.Empty) {
                    System.Windows.MessageBox.Show(m_dbObject_Main.LastInvalidErrMessage);
                } else {
                    System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                }
                return false;
            }
            if (!m_dbObject_Main.UpdateRow(_dtRow, true)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Batch step action for the selected order lines: 0 removes each line's last step, and any
        /// other value advances each line by one step.
        /// </summary>
        private void PackageMakeProc(int _iType) {
            if (!IsValidPackgeMakeProc_Main()) { return; }

            if (_iType == 0) {
                TotalCancleMft_Mst();
            } else {
                TotalNextMft_Mst();
            }
        }

        /// <summary>
        /// Advances each selected order line, then reloads the detail grids of m_RowMst once if at
        /// least one line succeeded.
        /// </summary>
        private void TotalNextMft_Mst() {
            int i = 0;
            int cnt = 0;

            cnt = dataGrid_Main.SelectedItems.Count;

            ProgressDialog dialog = new ProgressDialog();
            dialog.Show(this.Owner, Properties.Resources.Str08306, cnt);

            foreach (DataRowView nRows in dataGrid_Main.SelectedItems) {
                if (TotalNextMft_Det(nRows.Row)) {
                    i++;
                }
                dialog.Increase();
            }
            dialog.Close();
            if (i > 0) {//작업한게 하나이상있으면 리프레쉬한다.
                this.Cursor = Cursors.Wait;
                RefreshMftOrdMain(m_RowMst);
                RefreshMftOrdDet(m_RowMst);
                RefreshMftOrdWet(m_RowMst);
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Saves the next step of an order line directly, like AddNewRow_NextMft but without a
        /// pending row; there is no special case for process 1. When no step follows the last saved
        /// one, a production record is made silently unless one exists.
        /// </summary>
        private bool TotalNextMft_Det(DataRow _nRow) {
            string strSql = string.Empty;
            DataTable dt = null;
            DataTable dt2 = null;
            DataTable dtMftList = null;
            DataRow nSaveRow = null;
            int iWSeq = 0;
            string strNext = "생산처리";
            int iMftCode = 0;
            string strWname = string.Empty;
            double iUpdateQty = 0;

            // The process code is filled from qty and never read. qty is parsed as a double, so
            // fractional quantities are kept.
            iMftCode = (int)double.Parse(_nRow["qty"].ToString());
            iUpdateQty = double.Parse(_nRow["qty"].ToString());

            // 마지막 공정의 가공수량(잔수량) 값 구하기
            strSql = ""; {
                // The last saved step's qty minus badqty becomes the new step's qty; with none
                // saved, the line's qty is used and steps are counted from 0.
                strSql = "SELECT a.wseq, a.qty, a.badqty, a.qty - a.badqty AS difqty";
                strSql += " FROM makeordlist_m AS a";
                strSql += " WHERE";
                strSql += " a.midx = " + _nRow["midx"].ToString();
                strSql += " AND a.seq = " + _nRow["seq"].ToString();
                strSql += " ORDER BY a.wseq DESC";
            }
            dt = GVar.Db.GetDataTable(strSql, true);
            if (dt != null && dt.Rows.Count > 0) {
                iWSeq = int.Parse(dt.Rows[0]["wseq"].ToString());
                iUpdateQty = double.Parse(dt.Rows[0]["difqty"].ToString());
            }

            // 다음 공정 자료 얻기
            strSql = "";
            // Example: steps 10, 20 and 30 with 20 saved at qty 95 and bad 5 save step 30 at qty
            // 90 with lastyn 1. The next run finds no step above 30 and makes the production
            // record.
            strSql = "SELECT a.code, a.name FROM mft_process_d AS a";
            strSql += " WHERE";
            strSql += " a.mft_code = " + _nRow["mft_code"].ToString();
            strSql += " AND a.code > " + iWSeq.ToString();
            strSql += " ORDER BY a.code asc";

            dt2 = GVar.Db.GetDataTable(strSql, true);
            if (dt2 != null && dt2.Rows.Count > 0) {
                if (dt2.Rows.Count > 1) {
                    strNext = dt2.Rows[1]["name"].ToString();
                }

                iWSeq = int.Parse(dt2.Rows[0]["code"].ToString());
                strWname = dt2.Rows[0]["name"].ToString();

                // The row is built on a clone, so it never appears in the visible step grid.
                dtMftList = m_MakeOrdList_M_Table.Clone();
                nSaveRow = m_dbObject_Main.GetNewRow_Each(dtMftList);
                nSaveRow["next"] = strNext;
                if (strNext == "생산처리") {
                    nSaveRow["lastyn"] = 1;
                } else {
                    nSaveRow["lastyn"] = 0;
                }
                nSaveRow["midx"] = _nRow["midx"];
                nSaveRow["seq"] = _nRow["seq"];
                nSaveRow["wseq"] = iWSeq;
                nSaveRow["wname"] = strWname;
                nSaveRow["qty"] = iUpdateQty;
                nSaveRow["badqty"] = 0;
                nSaveRow["recyleqty"] = 0;
                nSaveRow["data_creator"] = GVar.LoginUser.UserCode;
                nSaveRow["data_updater"] = GVar.LoginUser.UserCode;

                if (nSaveRow == null) { return false; }
                if (!m_dbObject_Main.IsValidInput(SaveMode.ADDNEW, nSaveRow)) {
                    return false;
                }
                // After the insert, the line shows the new step, and its job-path components are
                // added without a grid refresh.
                if (m_dbObject_Main.InsertRow(nSaveRow, true)) {
                    _nRow["pre_mftname"] = nSaveRow["wname"];
                    _nRow["mftkey"] = nSaveRow["wseq"];
                    _nRow.AcceptChanges();
                    AddComponent(nSaveRow, _nRow, false);
                }
            }

            // Reached when no next step exists and at least one step is saved; the last saved step
            // is read back for MakeListOut.
            if (nSaveRow == null && iWSeq > 0) {
                strSql = "SELECT";
                strSql += " a.midx, a.seq, a.wseq, a.trun, a.wname, a.qty, a.badqty, a.recyleqty,";
                strSql += " a.data_created, a.data_creator, a.data_updated, a.data_updater, '' as next, 0 as lastyn";
                strSql += " FROM makeordlist_m AS a";
                strSql += " WHERE";
                strSql += " a.midx = " + _nRow["midx"]?.ToString();
                strSql += " AND a.seq = " + _nRow["seq"]?.ToString();
                
                strSql += " AND a.wseq = " + iWSeq.ToString();
                strSql += " ORDER BY a.wseq";

                dt = GVar.Db.GetDataTable(strSql, true);
                if (dt != null && dt.Rows.Count > 0) {
                    if (!CheckMakeListYn(dt.Rows[0])) {
                        // The result of MakeListOut is not checked, so the line counts as
                        // processed either way.
                        MakeListOut(dt.Rows[0], _nRow, true);
                    } else {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Removes the last step of each selected line, then reloads m_RowMst's detail grids once
        /// if any line succeeded.
        /// </summary>
        private void TotalCancleMft_Mst() {
            int i = 0;
            int cnt = 0;

            cnt = dataGrid_Main.SelectedItems.Count;

            ProgressDialog dialog = new ProgressDialog();
            dialog.Show(this.Owner, Properties.Resources.Str08307, cnt);

            foreach (DataRowView nRows in dataGrid_Main.SelectedItems) {
                if (TotalCancleMft_Det(nRows.Row)) {
                    i++;
                }
                dialog.Increase();
            }
            dialog.Close();
            if (i > 0) {
                this.Cursor = Cursors.Wait;
                RefreshMftOrdMain(m_RowMst);
                RefreshMftOrdDet(m_RowMst);
                RefreshMftOrdWet(m_RowMst);
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Removes the highest saved step of a line. It returns false when no step is saved, the
        /// step can't be read, a production record exists, or the delete fails. On success the
        /// line's current step name is recomputed.
        /// </summary>
        private bool TotalCancleMft_Det(DataRow _nRow) {
            int iWSeq = 0;
            string strSql = string.Empty;
            DataTable dt = null;

            strSql = "SELECT";
            strSql += " IFNULL(MAX(a.wseq), 0) AS wseq";
            strSql += " FROM makeordlist_m AS a";
            strSql += " WHERE";
            strSql += " a.midx = " + _nRow["midx"].ToString();
            strSql += " AND a.seq = " + _nRow["seq"].ToString();
            iWSeq = int.Parse(GVar.Db.ExecuteScalar(strSql, true));
            if (iWSeq == 0) {
                return false;
            }

            strSql = "SELECT";
            strSql += " a.midx, a.seq, a.wseq, a.trun, a.wname, a.qty, a.badqty, a.recyleqty,";
            strSql += " a.data_created, a.data_creator, a.data_updated, a.data_updater, '' as next, 0 as lastyn";
            strSql += " FROM makeordlist_m AS a";
            strSql += " WHERE";
            strSql += " a.midx = " + _nRow["midx"]?.ToString();
            strSql += " AND a.seq = " + _nRow["seq"]?.ToString();
            strSql += " AND a.wseq = " + iWSeq.ToString();
            strSql += " ORDER BY a.wseq";

            dt = GVar.Db.GetDataTable(strSql, true);
            if (dt == null) { return false; }
            if (dt.Rows.Count == 0) { return false; }
            if (CheckMakeListYn(dt.Rows[0])) {
                return false;
            }
            if (!DelMakeOrdList_M_Det(dt.Rows[0])) {
                return false;
            }
            ChangeMftName(_nRow);
            return true;
        }

        /// <summary>
        /// Batch actions need loaded order lines and at least one selected line.
        /// </summary>
        private bool IsValidPackgeMakeProc_Main() {
            if(m_MainTable == null) {
                MessageBox.Show(Properties.Resources.Str08308, Properties.Resources.Str01055);
                return false;
            }
            if(m_MainTable.Rows.Count == 0) {
                MessageBox.Show(Properties.Resources.Str08308, Properties.Resources.Str01055);
                return false;
            }
            if(dataGrid_Main.SelectedItems.Count == 0) {
                MessageBox.Show(Properties.Resources.Str08315, Properties.Resources.Str01055);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Office changes reload the order lines of the current header, skipping the initial fill.
        /// </summary>
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if(e.RemovedItems.Count == 0 || cmbOffice.Items.Count == 0) { return; }
            ReViewMakeOrdMain();
        }

        /// <summary>
        /// Any finder result, found or not, reloads the order lines.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ) {
            ReViewMakeOrdMain();
        }

        /// <summary>
        /// Production-state filter changes reload the order lines.
        /// </summary>
        private void cmbMkListYn_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if(e.RemovedItems.Count == 0) { return; }
            ReViewMakeOrdMain();
        }
        /// <summary>
        /// Bad and recycle cells lock once a step with the same wseq is saved for the line, so they
        /// can be edited only on the pending row before it is confirmed.
        /// </summary>
        private void dataview_Pm_ShowingEditor(object sender, ShowingEditorEventArgs e) {
            DataRow nRow = ((DataRowView)e.Row).Row;
            bool bIsBadqty = false;
            bool isCancel = false;

            if (e.Column == Pm_badqty) {
                bIsBadqty = true;
            } else if (e.Column == Pm_recyleqty) {
                bIsBadqty = true;
            }

            if (bIsBadqty) {
                if (Pm_NoChange(nRow)) {
                    isCancel = true;
                }
            }

            if (isCancel) {
                e.Cancel = true;
                FloatMsg.Show(Properties.Resources.Str08309, false);
            }
        }
        /// <summary>
        /// Opens the editor when the step table holds a single row.
        /// </summary>
        private void dataview_Pm_GotFocus(object sender, RoutedEventArgs e) {
            TableView tableview = (TableView)sender;
            if (m_MakeOrdList_M_Table != null && m_MakeOrdList_M_Table.Rows.Count == 1) {
                // 생산지시서 공정진행 목록 그리드에 데이터가 있는 경우는 에디터를 연다.
                if (tableview.ActiveEditor == null) {
                    tableview.ShowEditor();
                }
            }
        }

        /// <summary>
        /// A saved step with the same wseq on the same order line blocks editing.
        /// </summary>
        private bool Pm_NoChange(DataRow _nRow) {
            // Each key goes through int.Parse first, so a non-integer value throws before any SQL
            // is built.
            bool bResult = false;
            string strSql = string.Empty;

            strSql = "SELECT";
            strSql += " COUNT(*) AS cnt";
            strSql += " FROM makeordlist_m AS a";
            strSql += " WHERE";
            strSql += " a.midx = " + int.Parse(_nRow["midx"].ToString()).ToString();
            strSql += " AND a.seq = " + int.Parse(_nRow["seq"].ToString()).ToString();
            strSql += " AND a.wseq = " + int.Parse(_nRow["wseq"].ToString()).ToString();
            if (int.Parse(GVar.Db.ExecuteScalar(strSql, false)) > 0) {
                bResult = true;
            }
            return bResult;
        }
        /// <summary>
        /// Loads outsourced items with their vendor code and name (empty when no vendor matches),
        /// then appends the blank entry row.
        /// </summary>
        private void RefreshMftOrdWet(DataRow _nRow) {
            // SELECT 문 정의
            string fmtSql = string.Empty;
            string strMidx = _nRow["midx"].ToString();
            string strSeq = _nRow["seq"].ToString();

            fmtSql = "SELECT"
                   + " a.midx, a.seq, a.pcode, a.qty,"
                   + " b.code1, b.code2, b.name, b.norm,"
                   + " IFNULL(c.code1, '') AS ord_ccode1,"
                   + " IFNULL(c.comp_name, '') AS ord_cname,"
                   + " a.ord_ccode, a.makeyn,"
                   + " a.data_created, a.data_creator,"
                   + " a.data_updated, a.data_updater"
                   + " FROM makeordlist_w AS a"
                   + " INNER JOIN product_m AS b ON a.pcode = b.code"
                   + " LEFT JOIN customers AS c ON a.ord_ccode = c.code"
                   + " WHERE"
                   + " a.midx = " + strMidx
                   + " AND a.seq = " + strSeq
                   + " ORDER BY b.code1";
            if (m_MakeOrdList_W_Table != null) {
                m_MakeOrdList_W_Table.Dispose();
            }
            m_MakeOrdList_W_Table = GVar.Db.GetDataTable(fmtSql, true);
            GVar.Db.CreateTablePrimaryKey(m_MakeOrdList_W_Table, new string[] { "pcode" });
            dataGrid_Out.ItemsSource = m_MakeOrdList_W_Table;
            AddNewRow_W(_nRow["midx"].ToString(), _nRow["seq"].ToString());
        }

        /// <summary>
        /// Creates the blank outsourced entry row with the order-line keys, and sets the user as
        /// creator and updater.
        /// </summary>
        private DataRow AddNewRow_W(string _sMidx, string _sSeq) {
            DataRow nRow = m_dbObject_Wet.GetNewRow_Each(m_MakeOrdList_W_Table);
            nRow["midx"] = _sMidx;
            nRow["seq"] = _sSeq;
            nRow["data_creator"] = GVar.LoginUser.UserCode;
            nRow["data_updater"] = GVar.LoginUser.UserCode;
            return nRow;
        }

        /// <summary>
        /// Product finder for the outsourced name cell. It works like the component finder but
        /// without the saved-step check, and the row is saved once a vendor is chosen.
        /// </summary>
        private void GridColumnOut_name_Validate(object sender, GridCellValidationEventArgs e) {
            DataRowView nRow = (DataRowView)e.Row;

            if(m_isReadOnly_MakeDetYn) {
                dataGrid_Out.View.HideEditor();
                if(dataGrid_Out.IsEnterKeyPressed) {
                    dataGrid_Out.StayCurrentCell(e);
                }
                return;
            }

            int listIndex = dataGrid_Out.GetListIndexByRowHandle(e.RowHandle);
            // 새로 입력되는 Row 여부
            bool isNewRow = ((System.Int32)nRow["pcode"] > 0);


            string isFindStr = ((e.Value == null) ? string.Empty : e.Value.ToString());

            if(bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False"))) {
                ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params(isFindStr);
                parms.IsAllowMultiSelect = !isNewRow; // 입력되는 Row 일때는 여러 상품 선택되지 않는다.
                parms.IsAllowProdAddNew = false;
                parms.Ocode = GVar.LoginUser.OfficeCode;
                IFindBox dataFind = new ProductTable.DataFind();
                m_prodFindedTable_Out = TableBase.ShowMuitiFindWindow(dataFind, parms, Window.GetWindow(this));
            } else {
                // 약식 상품검색창
                if(bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"))) {
                    ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params(isFindStr);
                    parms.IsAllowMultiSelect = !isNewRow; // 입력되는 Row 일때는 여러 상품 선택되지 않는다.
                    parms.IsAllowProdAddNew = false;
                    parms.Ocode = GVar.LoginUser.OfficeCode;
                    IFindBox dataFind = new ProductTable.DataFind();
                    m_prodFindedTable_Out = TableBase.ShowMuitiFindWindow(dataFind, parms, Window.GetWindow(this));
                } else {
                    ProductFindWindow.Params parms = new ProductFindWindow.Params(((e.Value == null) ? string.Empty : e.Value.ToString()));
                    parms.IsAllowMultiSelect = !isNewRow; // 입력되는 Row 일때는 여러 상품 선택되지 않는다.
                    parms.IsAllowProdAddNew = false;
                    parms.Ocode = GVar.LoginUser.OfficeCode;
                    IFindBox dataFind = new ProductTable.DataFind();
                    m_prodFindedTable_Out = TableBase.ShowMuitiFindWindow(dataFind, parms, Window.GetWindow(this));
                }
            }

            if (m_prodFindedTable_Out != null && m_prodFindedTable_Out.Rows.Count > 0) {
                if (isNewRow) {
                    m_bForceCellValueChanged_Out = true;
                }
                if (!InputProduct_Out(listIndex, m_prodFindedTable_Out.Rows[0], true)) {
                    dataGrid_Out.View.HideEditor();
                    if (dataGrid_Out.IsEnterKeyPressed) {
                        dataGrid_Out.StayCurrentCell(e);
                    }
                }
            } else {
                dataGrid_Out.View.HideEditor();
                if (dataGrid_Out.IsEnterKeyPressed) {
                    dataGrid_Out.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// Copies a picked product into an outsourced row: the name goes through the editor when
        /// one is open, else straight into the row.
        /// </summary>
        private bool InputProduct_Out(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor) {
            DataRow nRow = m_MakeOrdList_W_Table.Rows[_listindex];
            System.Int32 oldPcode = (System.Int32)nRow["pcode"];
            System.Int32 newPcode = (System.Int32)_prodFindedRow["code"];
            nRow["pcode"] = newPcode;
            if (_isActiveEditor) {
                dataGrid_Out.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            } else {
                nRow["name"] = _prodFindedRow["name"];
            }
            nRow["code1"] = _prodFindedRow["code1"];
            nRow["code2"] = _prodFindedRow["code2"];
            nRow["norm"] = _prodFindedRow["norm"];
            return true;
        }

        /// <summary>
        /// Vendor finder for the outsourced vendor cell, limited to buy-side customers of the
        /// user's office that pass IsMakeTypeOnlyYn. The vendor code fields are set on the row and
        /// the name goes through the editor, whose commit triggers the insert of an added row.
        /// </summary>
        private void GridColumnOut_Cname_Validate(object sender, GridCellValidationEventArgs e) {
            CustomersFindWindow.Params Parms = new CustomersFindWindow.Params(((e.Value == null) ? string.Empty : e.Value.ToString()));
            Parms.Ocode = GVar.LoginUser.OfficeCode;
            Parms.BizMode = BizMode.BUY;
            Parms.IsMakeTypeOnlyYn = true;
            DataRow strFind = TableBase.ShowFindWindow(new CustomersTable.DataFind(), Parms, Window.GetWindow(this));
            if (strFind != null) {
                DataRow nRow = ((DataRowView)e.Row).Row;
                nRow["ord_ccode"] = strFind["code"];
                nRow["ord_ccode1"] = strFind["code1"];

                dataGrid_Out.View.ActiveEditor.EditValue = strFind["comp_name"];
            } else {
                dataGrid_Out.View.HideEditor();
                if (dataGrid_Out.IsEnterKeyPressed) {
                    dataGrid_Out.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// Same empty-Enter handling as the component grid, for the product and vendor name cells.
        /// </summary>
        private void dataview_Out_PreviewKeyDown(object sender, KeyEventArgs e) {
            if (e.Key != Key.Return) { return; }
            if (dataGrid_Out.View.ActiveEditor == null) { return; }
            if (new string[] { "name", "ord_cname" }.Contains<string>(dataGrid_Out.CurrentColumn.FieldName) == false) { return; }

            string strValue = string.Empty;
            string strValue2 = string.Empty;

            if (((GridControl)dataGrid_Out).GetFocusedValue() != null) {
                strValue = ((GridControl)dataGrid_Out).GetFocusedValue().ToString();
            }
            if (dataGrid_Out.View.ActiveEditor != null && dataGrid_Out.View.ActiveEditor.EditValue != null) {
                strValue2 = dataGrid_Out.View.ActiveEditor.EditValue.ToString();
            }
            if (strValue == string.Empty && strValue2 == string.Empty) {
                dataGrid_Out.View.ActiveEditor.EditValue = 1;
                dataGrid_Out.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        /// <summary>
        /// Saves outsourced items. Added rows are inserted only when the vendor name cell changes,
        /// so a product must be chosen before the vendor. Existing rows update with their original
        /// pcode as the key. Edits to existing rows need the edit right, as in the component grid.
        /// </summary>
        private void dataview_Out_CellValueChanged(object sender, CellValueChangedEventArgs e) {
            object newValue = e.Value;
            DataRow nRow = ((DataRowView)e.Row).Row;

            if (m_isReadOnly_MakeDetYn) {
                MessageBox.Show(Properties.Resources.Str08310, Properties.Resources.Str01055);
                nRow[e.Column.FieldName] = e.OldValue;
                return;
            }

            if (newValue == DBNull.Value) {
                newValue = GVar.Db.GetDbNotNullValue(m_MakeOrdList_W_Table.Columns[e.Column.FieldName].DataType);
                nRow[e.Column.FieldName] = newValue;
            }
            if (e.OldValue == newValue || e.OldValue.Equals(newValue)) {
                if (!m_bForceCellValueChanged_Out) {
                    return;
                }
            }
            // 강제로 이벤트가 발생한 경우 플래그를 끔
            m_bForceCellValueChanged_Out = false;
            int listIndex = dataGrid_Out.GetListIndexByRowHandle(e.RowHandle);
            if (nRow.RowState == DataRowState.Added) {
                //  추가 권한 확인
                if (!GVar.Auth.CheckAuth("MakeOrdResultManageUC_JEONG", AuthorityType.INPUT, false, true)) {
                    //  추가 권한이 없는 경우 한 Row 가 추가되는데 추가되면 안되므로 정리
                    string strMidx = nRow["midx"].ToString();
                    string strSeq = nRow["seq"].ToString();
                    nRow.RejectChanges();
                    AddNewRow_W(strMidx, strSeq);
                    return;
                }
                // Added rows wait for the vendor name cell; picking only a product does not
                // insert.
                if (e.Column.FieldName != "ord_cname") { return; }
                MjWpfForms.ProgressDialog dialog = null;
                if (m_prodFindedTable_Out != null && m_prodFindedTable_Out.Rows.Count > 1) {
                    dialog = new ProgressDialog();
                    dialog.Show(this.Owner, Properties.Resources.Str04074, m_prodFindedTable_Out.Rows.Count);
                }
                int successCount = 0;
                int loopCount = 0;
                DataRow insertRow = nRow;
                while (true) {
                    if (!m_dbObject_Wet.IsValidInput(SaveMode.ADDNEW, insertRow)) {
                        if (m_dbObject_Wet.LastInvalidErrMessage != string.Empty) {
                            MessageBox.Show(m_dbObject_Wet.LastInvalidErrMessage);
                        } else {
                            MessageBox.Show(Properties.Resources.Str03985);
                        }
                        insertRow[e.Column.FieldName] = e.OldValue;
                        break;
                    }
                    if (!m_dbObject_Wet.InsertRow(insertRow, true)) { break; }

                    ++successCount;
                    if (listIndex == (m_MakeOrdList_W_Table.Rows.Count - 1)) {
                        AddNewRow_W(insertRow["midx"].ToString(), insertRow["seq"].ToString());
                    }

                    // Extra picks fill following rows as in the component grid, through
                    // InputProduct_W.
                    ++loopCount;
                    if (m_prodFindedTable_Out == null || loopCount >= m_prodFindedTable_Out.Rows.Count) { break; }
                    listIndex++;
                    insertRow = m_MakeOrdList_W_Table.Rows[listIndex];

                    int nextfocusHandle = dataGrid_Out.GetRowHandleByListIndex(listIndex);
                    if (!InputProduct_W(listIndex, m_prodFindedTable_Out.Rows[loopCount], false)) { break; }
                    if (dialog != null) {
                        dialog.Increase();
                    }
                }
                if (dialog != null) {
                    dialog.Close();
                }
            } else {
                if (!GVar.Auth.CheckAuth("MakeOrdResultManageUC_JEONG", AuthorityType.EDIT, false, true)) {
                    nRow.RejectChanges();
                    return;
                }
                if ((nRow.RowState == DataRowState.Unchanged) && nRow.HasVersion(DataRowVersion.Proposed)) {
                    nRow.EndEdit();
                }
                if (!UpdateDetail_Wet(nRow)) {
                    nRow.RejectChanges();
                }
            }
        }

        /// <summary>
        /// Updates a saved outsourced row, finding it by its original pcode, since pcode is the
        /// key.
        /// </summary>
        private bool UpdateDetail_Wet(DataRow _dtRow) {
            System.Int32 oldPcode = (System.Int32)_dtRow["pcode", DataRowVersion.Original];
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;
            if (!m_dbObject_Wet.IsValidInput(SaveMode.EDIT, _dtRow)) {
                if (m_dbObject_Wet.LastInvalidErrMessage != string.Empty) {
                    System.Windows.MessageBox.Show(m_dbObject_Wet.LastInvalidErrMessage);
                } else {
                    System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                }
                return false;
            }
            if (!m_dbObject_Wet.UpdateRow_New(_dtRow, oldPcode, true)) { return false; }
            return true;
        }

        /// <summary>
        /// Fills an outsourced row for extra picks. The insert loop calls it with _isActiveEditor
        /// false, so the name goes straight into the row.
        /// </summary>
        private bool InputProduct_W(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor) {
            DataRow nRow = m_MakeOrdList_W_Table.Rows[_listindex];
            System.Int32 oldPcode = (System.Int32)nRow["pcode"];
            System.Int32 newPcode = (System.Int32)_prodFindedRow["code"];
            nRow["pcode"] = newPcode;
            if (_isActiveEditor) {
                dataGrid_Pd.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            } else {
                nRow["name"] = _prodFindedRow["name"];
            }
            nRow["code1"] = _prodFindedRow["code1"];
            nRow["code2"] = _prodFindedRow["code2"];
            nRow["norm"] = _prodFindedRow["norm"];
            return true;
        }

        /// <summary>
        /// Opens the editor when the outsourced table holds a single row.
        /// </summary>
        private void dataview_Out_GotFocus(object sender, RoutedEventArgs e) {
            TableView tableview = (TableView)sender;
            if (m_MakeOrdList_W_Table != null && m_MakeOrdList_W_Table.Rows.Count == 1) {
                // 상품 그리드에 데이터가 있는 경우
                if (tableview.ActiveEditor == null) {
                    tableview.ShowEditor();
                }
            }
        }

        /// <summary>
        /// Needs the DEL right and a line without a production record.
        /// </summary>
        private void btnDel_Out_Click(object sender, RoutedEventArgs e) {
            if (!GVar.Auth.CheckAuth("MakeOrdResultManageUC_JEONG", AuthorityType.DEL, false, true)) {
                return;
            }
            if (m_isReadOnly_MakeDetYn) {
                MessageBox.Show(Properties.Resources.Str08290, Properties.Resources.Str01055);
                return;
            }
            Cursor = Cursors.Wait;
            if (DeleteDetail_Out(false) > 0) {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false);
            }
            dataGrid_Out.View.Focus();
            Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Deletes the selected outsourced rows after confirmation and returns how many were
        /// removed; the first failed check or delete stops the loop with the count so far.
        /// </summary>
        private int DeleteDetail_Out(bool _isAllDelete) {
            if (m_MakeOrdList_W_Table.Rows.Count == 0) {
                return 0;
            }

            bool isTmpSelect = false;
            if (!_isAllDelete) {
                if (dataGrid_Out.SelectedItems.Count == 0) {
                    dataGrid_Out.SelectItem(dataview_Out.FocusedRowHandle);
                    isTmpSelect = true;
                }
            } else {
                dataGrid_Out.SelectAll();
                isTmpSelect = true;
            }

            string strCaption;
            string strMsg;
            if (!_isAllDelete) {
                strCaption = Properties.Resources.Str02600;
                strMsg = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid_Out.SelectedItems.Count);
            } else {
                strCaption = Properties.Resources.Str00003;
                strMsg = string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);
            }
            if (MsgBox.ShowYesNo(strMsg, strCaption) == MessageBoxResult.No) {
                if (isTmpSelect) {
                    dataGrid_Out.UnselectAll();
                }
                return 0;
            }

            // 선택된 행 주요 키 수집
            string[] sMidxs = new string[dataGrid_Out.SelectedItems.Count];
            string[] sSeqs = new string[dataGrid_Out.SelectedItems.Count];
            string[] sPcodes = new string[dataGrid_Out.SelectedItems.Count];
            int i = 0;
            int j = 0;
            int k = 0;
            foreach (DataRowView nRow in dataGrid_Out.SelectedItems) {
                sMidxs[i++] = nRow["midx"].ToString();
                sSeqs[j++] = nRow["seq"].ToString();
                sPcodes[k++] = nRow["pcode"].ToString();
            }

            ProgressDialog dialog = null;
            if (sSeqs.Length > 1) {
                dialog = new ProgressDialog();
                dialog.Show(this.Owner, Properties.Resources.Str04026, sSeqs.Length);
            }

            int iSuccessCount = 0;
            for (int rowIndex = 0; rowIndex < sSeqs.Length; rowIndex++) {
                if (!m_dbObject_Wet.IsValidDelete(sMidxs[rowIndex], sSeqs[rowIndex], sPcodes[rowIndex])) {
                    if (m_dbObject_Wet.LastInvalidErrMessage != string.Empty) {
                        MessageBox.Show(m_dbObject_Wet.LastInvalidErrMessage);
                    } else {
                        MessageBox.Show(Properties.Resources.Str03985);
                    }
                    return iSuccessCount;
                }
                if (!m_dbObject_Wet.DeleteRow(sMidxs[rowIndex], sSeqs[rowIndex], sPcodes[rowIndex], true)) {
                    // Query 실패한 경우 삭제된 행 수를 리턴
                    return iSuccessCount;
                }
                ++iSuccessCount;
                GVar.Db.DataRowDelete(m_MakeOrdList_W_Table, sPcodes[rowIndex]);
                if (dialog != null) {
                    dialog.Increase();
                }
            }
            if (dialog != null) {
                dialog.Close();
            }
            return iSuccessCount;
        }

        #region 생산지시서-생산처리-외주발주

        /// <summary>
        /// Creates stock transfers for the selected material rows. It needs the INPUT right, and
        /// the counter is reset before MakeOutValid counts.
        /// </summary>
        private void btnMakeOrd2Out_Click(object sender, RoutedEventArgs e) {
            if (!GVar.Auth.CheckAuth("MakeOrdResultManageUC_JEONG", AuthorityType.INPUT, false, true)) {
                return;
            }
            m_MakeOutCnt = 0;
            if (!MakeOutValid()) {
                return;
            }
            MakeOut();
        }

        /// <summary>
        /// Needs loaded materials, a selection, and at least one selected row whose new_qty is not
        /// 0.
        /// </summary>
        private bool MakeOutValid() {
            if (m_MainTable_Sub == null) {
                MessageBox.Show(Properties.Resources.Str08311, Properties.Resources.Str01055);
                return false;
            }
            if (dataGrid_Sub.SelectedItems.Count == 0) {
                MessageBox.Show(Properties.Resources.Str08312, Properties.Resources.Str01055);
                return false;
            }
            if (dataGrid_Sub.SelectedItems.Count > 0) {
                foreach (object dr in dataGrid_Sub.SelectedItems) {
                    DataRow nRow = ((DataRowView)dr).Row;
                    if (GMod.ConvertToDouble(nRow["new_qty"].ToString()) != 0) {
                        m_MakeOutCnt++;
                    }
                }
            }
            if (m_MakeOutCnt == 0) {
                MessageBox.Show(Properties.Resources.Str08313, Properties.Resources.Str01055);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Passes each selected material row to MakeOutDet, then reports the successes against
        /// m_MakeOutCnt: a short message when they are equal, a message box otherwise. The
        /// materials grid is reloaded from the last row handled.
        /// </summary>
        private void MakeOut() {
            double dResultCnt = 0;
            DataRow nRow = null;

            ProgressDialog dialog = new ProgressDialog();
            dialog.Show(this.Owner, Properties.Resources.Str08314, m_MakeOutCnt);

            // The empty stock_move schema must exist before MakeOutDet clones it.
            SetMakeEmptyTable();

            if (dataGrid_Sub.SelectedItems.Count > 0) {
                foreach (object nSelRow in dataGrid_Sub.SelectedItems) {
                    nRow = ((DataRowView)nSelRow).Row;

                    if (MakeOutDet(nRow)) {
                        dResultCnt++;
                    }

                    dialog.Increase();
                }
            }

            dialog.Close();

            if (m_MakeOutCnt == dResultCnt) {
                FloatMsg.Show("※ 처리대상 " + m_MakeOutCnt.ToString() + "건 중 " + dResultCnt.ToString() + "건 성공", this, false);
            } else {
                MessageBox.Show("※ 처리대상 " + m_MakeOutCnt.ToString() + "건 중 " + dResultCnt.ToString() + "건 성공", "확인");
            }

            if (m_MakeOutCnt > 0 && nRow != null) {
                RefreshMftOrdSub(nRow);
            }
        }

        /// <summary>
        /// Writes one stock_move row that moves new_qty of the material from its own office and
        /// storehouse (ocode_o, scode_o) to the order line's (ocode_i, scode_i). It is dated by
        /// dtpOut2date, uses movetype 1 and takes the buy price of the sending office.
        /// </summary>
        private bool MakeOutDet(DataRow _nRow) {
            DataTable dt = null;

            StockMoveTable stockMoveTable = new StockMoveTable(GVar.Db);
            dt = m_MakeTable.Clone();
            DataRow nRowIn = stockMoveTable.GetNewRow(dt);
            nRowIn["dealdate"] = dtpOut2date.DateTime.ToString("yyyy-MM-dd");
            nRowIn["ocode_o"] = _nRow["ocode_o"];
            nRowIn["ocode_i"] = _nRow["ocode_i"];
            nRowIn["scode_o"] = _nRow["scode_o"];
            nRowIn["scode_i"] = _nRow["scode_i"];
            nRowIn["pcode"] = _nRow["pcode"];
            nRowIn["qty"] = _nRow["new_qty"];
            nRowIn["remarks"] = "";
            nRowIn["movetype"] = 1;
            nRowIn["data_created"] = System.DateTime.Now;
            nRowIn["data_updated"] = System.DateTime.Now;
            nRowIn["data_creator"] = GVar.LoginUser.UserCode;
            nRowIn["data_updater"] = GVar.LoginUser.UserCode;

            // 계산 정리
            double dQty = 0;
            double dMakeBoxQty = 0;
            double dMakeBowlQty = 0;
            double dMakeEaQty = 0;
            int iPackQty = 0;
            int iBowlPackQty = 0;

            iPackQty = GMod.ConvertToInt(_nRow["packqty"].ToString());
            iBowlPackQty = GMod.ConvertToInt(_nRow["bowlpackqty"].ToString());
            dQty = GMod.ConvertToDouble(_nRow["new_qty"].ToString());

            // Bowl units are computed only when GVar.IsBowlUse is set; otherwise only boxes and
            // singles are computed and qty_bowl stays 0.
            if (GVar.IsBowlUse) {
                GMod.CalculateQtyToBox(dQty, iPackQty, iBowlPackQty, out dMakeBoxQty, out dMakeBowlQty, out dMakeEaQty);
            } else {
                GMod.CalculateQtyToBox(dQty, iPackQty, out dMakeBoxQty, out dMakeEaQty);
            }


            nRowIn["qty_box"] = dMakeBoxQty;
            nRowIn["qty_bowl"] = dMakeBowlQty;
            nRowIn["qty_ea"] = dMakeEaQty;
            nRowIn["price"] = GetBuyPrice(_nRow["pcode"].ToString(), _nRow["ocode_o"].ToString());
            nRowIn.AcceptChanges();
            if (!stockMoveTable.InsertRow(nRowIn, false)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads stock_move with the condition nidx = -1 to get its columns; MakeOutDet clones this
        /// table for its rows.
        /// </summary>
        private void SetMakeEmptyTable() {
            m_MakeTable = null;
            string strSql = string.Empty;

            strSql = ""; {
                strSql = "SELECT";
                strSql += " a.nidx, a.dealdate, a.ocode_o, a.ocode_i, a.scode_o, a.scode_i, a.pcode, ";
                strSql += " a.qty_box, a.qty_bowl, a.qty_ea, a.qty, a.price, a.remarks, a.movetype, ";
                strSql += " a.data_created, a.data_updated, a.data_creator, a.data_updater ";
                strSql += " FROM stock_move AS a ";
                strSql += " WHERE ";
                strSql += " a.nidx = -1 ";
            }
            m_MakeTable = GVar.Db.GetDataTable(strSql, true);
        }

        /// <summary>
        /// Returns the buy price of a product at an office from product_d, converted from
        /// ExecuteScalar's text result by GMod.ConvertToDouble.
        /// </summary>
        private double GetBuyPrice(string _pcode, string _ocode_o) {
            string strSql = string.Empty;
            strSql = String.Format(@"SELECT buyprice FROM product_d WHERE pcode = {0} AND ocode = {1}", _pcode, _ocode_o);

            return GMod.ConvertToDouble(GVar.Db.ExecuteScalar(strSql, false));
        }
        #endregion
    }
}
