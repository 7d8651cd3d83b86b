/*
 * Lists products with their opening stock (stock_begin rows with yyyymm 0) and their current stock
 * for the chosen store house, optionally narrowed to a WMS rack and rack case, and saves each cell
 * edit straight to the database. The constructor creates the table controller and the user
 * settings, Loaded fills the filter combos and sets up the grid, and ContentRendered applies the
 * user's permissions. Every query trigger (button, F5, search box, combo changes, checkbox) ends
 * in RefreshSheet, which appends filters to the base SELECT from GetSheetSelectSQL and binds the
 * result to the grid as m_dtTable. Grid_CellValueChanged keeps qty, box/bowl/piece and cur_qty
 * consistent inside m_dtTable, then inserts or updates the opening-stock row depending on whether
 * its nidx is zero, and optionally records serials and stock-raising data.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data.OleDb;
using System.Data;
using MjLib;
using DevExpress.Xpf.Grid;

using System.ComponentModel;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using DevExpress.Xpf.Editors.Settings;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// StockBeginManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class StockBeginManageUC : MdiChildCommon
    {
        /// <summary>
        /// Controller that writes opening-stock rows from the grid's DataRows: insert for new rows,
        /// plus separate quantity and price updates.
        /// </summary>
        StockBeginTable m_dbObject;
        /// <summary>
        /// Table bound to the grid; RefreshSheet replaces it on each query. Edits reach it through
        /// GetListIndexByRowHandle, so the grid's row handles must map onto this table's row order.
        /// </summary>
        DataTable m_dtTable;

        /// <summary>
        /// Per-form user settings: passed to LoadedCommon/ClosingCommon and the search boxes, and
        /// holding the hide-zero checkbox state.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, looked up by the form config's ID.
        /// </summary>
        IConfigManager m_cfgGrid;

        // 상품 수
        int m_countAll = 0;

        // 거래처별 지정 상품만
        static private bool m_bCustProdView = false;

        // 거래처별 지정 상품 소분류만
        static private bool m_bCustPCategoryView = false;

        // 사업장별 지정 상품
        static private bool m_bOfficeProdView = false;

        // 사업장별 지정 상품 소분류
        static private bool m_bOfficePCategoryView = false;

        /// <summary>
        /// Order matters here: the grid config is keyed on m_cfgForm.GetID(), so the form config
        /// has to be loaded first.
        /// </summary>
        public StockBeginManageUC()
        {
            InitializeComponent();

            // 컨트롤러
            m_dbObject = new StockBeginTable(GVar.Db);

            // 폼별 사용자설정
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        //------------------------------------------------------------------------------------------
        #region Window Events
        //------------------------------------------------------------------------------------------

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls fails only when LoadedCommon fails; the window then closes before any
            // combo is filled or any query is run.
            if (!InitControls())
            {
                this.Close();
                return;
            }
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // Without view permission the window closes. Without input permission the five
            // quantity and price columns become read-only and take the remarks column's cell
            // style, so they look the same as the other non-editable cells.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true)) { Close(); return; }
            if (!GVar.Auth.GetValue(GetType().Name, AuthorityType.INPUT, false, true))
            {
                dataGrid1.Columns["qty"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGrid1.Columns["price"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGrid1.Columns["box_qty"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGrid1.Columns["piece_qty"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGrid1.Columns["bowl_qty"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;

                dataGrid1.Columns["qty"].CellStyle = dataGrid1.Columns["remarks"].CellStyle;
                dataGrid1.Columns["price"].CellStyle = dataGrid1.Columns["remarks"].CellStyle;
                dataGrid1.Columns["box_qty"].CellStyle = dataGrid1.Columns["remarks"].CellStyle;
                dataGrid1.Columns["piece_qty"].CellStyle = dataGrid1.Columns["remarks"].CellStyle;
                dataGrid1.Columns["bowl_qty"].CellStyle = dataGrid1.Columns["remarks"].CellStyle;
            }
            // Counts the product_m rows with code > 0, the same condition the base query's WHERE
            // uses.
            m_countAll = GVar.Db.GetRowCount("product_m", "code > 0", false);

            // The expiry-date button is shown only when that addon is enabled in the database
            // config.
            if (GVar.ConfigDB.AddonExpirationDate2)
            {
                btnExpriyDate.Visibility = Visibility.Visible;
            }
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the form settings and the grid's column layout, so the next opening restores
            // them.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each shortcut fires only with no modifier key held. None of them marks the event
            // handled, so the key still reaches other handlers.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnQuery);
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnPrint);
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnExcel);
                    break;
                case Key.F6:
                    break;
                default:
                    return;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs its own permission. The print is landscape, with the window title as
            // the header title and the user's office name on the left.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            MjWpfControls.MjDataGridPrintContent MyPrintOption = new MjWpfControls.MjDataGridPrintContent();
            MyPrintOption.Header.Title = Title;
            MyPrintOption.Header.LeftText = GVar.LoginUser.OfficeName;
            MyPrintOption.IsLandscape = true;
            dataGrid1.PrintDialog(MyPrintOption, false);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false, "");
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void searchManageBox_Query(object sender, EventArgs e)
        {
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Requery on a real selection change only; a change with no removed items is the combo
        /// getting its first selection while being filled.
        /// </summary>
        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 컨트롤 초기화할 때 재조회 기능 방지
            if (e.RemovedItems.Count == 0) return;

            ControlsUtil.PerformClick(btnQuery);
        }

        //------------------------------------------------------------------------------------------
        #endregion
        //------------------------------------------------------------------------------------------
        #region private Sub UI

        private bool InitControls()
        {
            if (!LoadedCommon(m_cfgForm)) return false;

            // The category combo gets an ALL item at index 0, which is why RefreshSheet adds the
            // category filter only when SelectedIndex > 0.
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true),
                FillComboBoxUtil.TopItemType.ALL);
            // Store houses are those of the login office, with no top item, and the user's own
            // store house is preselected. SelectedValue is therefore always a real code, and it is
            // concatenated into the stock joins and parsed on every edit.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""),
                        FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);

            // With WMS, the rack combo is filled for the user's store house and the rack-case
            // combo for the rack it selected. The (int) cast needs the rack fill to leave an item
            // selected; it is filled with 0 as the selected value.
            if (GVar.ConfigDB.AddonWms)
            {
                dck_Rack.Visibility = Visibility.Visible;
                FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(GVar.LoginUser.StoreHouseCode, ""), FillComboBoxUtil.TopItemType.NONE, 0);
                dck_RackCase.Visibility = Visibility.Visible;
                FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData((int)cmbRack.SelectedValue, ""), FillComboBoxUtil.TopItemType.NONE, 0);
            }

            // 제조사 콤보박스 ( S/L 표시 )
            FillComboBoxUtil.Fill(cmbMaker, ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL);

            // Each search item pairs a SQL column expression with a label, and the search box
            // builds its condition from them. The barcode item covers nine columns at once, so one
            // search term matches any piece, box or bowl barcode.
            ArrayList MyFieldList = new ArrayList();
            MyFieldList.Add(new SearchManageBox.SearchItem("m.code1", Properties.Resources.Str00270, true));
            MyFieldList.Add(new SearchManageBox.SearchItem("m.code2", Properties.Resources.Str00085, false));
            MyFieldList.Add(new SearchManageBox.SearchItem("m.name", Properties.Resources.Str00086, false));
            MyFieldList.Add(new SearchManageBox.SearchItem("m.norm", Properties.Resources.Str00083, false));
            MyFieldList.Add(new SearchManageBox.SearchItem("m.remarks", Properties.Resources.Str00126, false));
            MyFieldList.Add(new SearchManageBox.SearchItem("m.pce_bcode1, m.pce_bcode2, m.pce_bcode3, m.box_bcode1, m.box_bcode2, m.box_bcode3, m.bowl_bcode1, m.bowl_bcode2, m.bowl_bcode3", Properties.Resources.Str00082, false));
            searchManageBox.Setting(MyFieldList, 2, m_cfgForm);     // 2: 상품명 (m.name)
            searchLimitBox.Setting(m_cfgForm);

            // 0인 상품 숨기기
            chkHiddenZero.IsChecked = bool.Parse(m_cfgForm.GetValue("기초재고_0_숨김", false.ToString()));

            // 거래처별 지정 상품만
            m_bCustProdView = bool.Parse(GVar.ConfigDB.GetValue("거래처별지정상품만검색", "False"));

            // 거래처별 지정 상품 소분류만
            m_bCustPCategoryView = bool.Parse(GVar.ConfigDB.GetValue("거래처별지정상품소분류만검색", "False"));

            // 사업장별 지정 상품
            m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));

            // 사업장별 지정 상품 소분류
            m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));

            // Runs last because the grid setup reads global box/bowl flags and config, not the
            // combos filled above.
            InitSpread();

            return true;
        }

        private void InitSpread()
        {
            // Bowl columns appear only when bowl units are in use. The box and piece columns are
            // shown, printed and offered in the column chooser only when box units are in use.
            dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);

            dataGrid1.Columns["box_qty"].Visible = GVar.IsBoxUse;
            dataGrid1.Columns["box_qty"].AllowPrinting = GVar.IsBoxUse;
            dataGrid1.Columns["box_qty"].ShowInColumnChooser = GVar.IsBoxUse;
            dataGrid1.Columns["piece_qty"].Visible = GVar.IsBoxUse;
            dataGrid1.Columns["piece_qty"].AllowPrinting = GVar.IsBoxUse;
            dataGrid1.Columns["piece_qty"].ShowInColumnChooser = GVar.IsBoxUse;
            dataGrid1.Columns["bowl_qty"].Visible = GVar.IsBowlUse;
            dataGrid1.Columns["bowl_qty"].AllowPrinting = GVar.IsBowlUse;
            dataGrid1.Columns["bowl_qty"].ShowInColumnChooser = GVar.IsBowlUse;

            // Both employee combos map the data_creator/data_updater codes to names in the grid.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // The total quantities and price use the configured decimal places; box, piece and
            // bowl counts are whole numbers (0 decimals).
            dataGrid1.SetColumnTypeNumber("cur_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("box_qty", 0);
            dataGrid1.SetColumnTypeNumber("piece_qty", 0);
            dataGrid1.SetColumnTypeNumber("bowl_qty", 0);

            // Applies the shared barcode column setup to this grid.
            GMod.bcodeSetting(dataGrid1, false);
        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the first selection made while the combo is being filled, the same rule as the
            // other combos.
            if (e.RemovedItems.Count == 0) return;

            // With WMS, a new store house means its racks are refilled, and the sheet requeries
            // only if a rack ends up selected, because the joins need a rack code. Without WMS it
            // requeries directly.
            if (GVar.ConfigDB.AddonWms)
            {
                if (cmbStoreHouses.SelectedValue != null)
                {
                    int nCode = int.Parse(cmbStoreHouses.SelectedValue.ToString());

                    FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(nCode, ""), FillComboBoxUtil.TopItemType.NONE, 0);
                }

                if (cmbRack.SelectedValue != null)
                    RefreshSheet();
            }
            else
                RefreshSheet();
        }

        /// <summary>
        /// 로케이션 상 콤보박스
        /// </summary>
        private void cmbRack_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A new rack reloads its rack cases, then requeries once a rack is selected.
            if (e.RemovedItems.Count == 0) return;

            if (cmbRack.SelectedValue != null)
            {
                int nCode = int.Parse(cmbRack.SelectedValue.ToString());

                FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData(nCode, ""), FillComboBoxUtil.TopItemType.NONE, 0);
            }

            if (cmbRack.SelectedValue != null) RefreshSheet();

        }

        /// <summary>
        /// 로케이션 상세 콤보박스
        /// </summary>
        private void cmbRackCase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Requeries only when a rack case is selected, since the WMS joins compare b.rccode
            // and sc.rccode with it.
            if (e.RemovedItems.Count == 0) return;

            if (cmbRackCase.SelectedValue != null) RefreshSheet();
        }

        private void cmbHiddenProduct_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 means no hidden filter; RefreshSheet turns any other index into m.hidden =
            // index - 1.
            if (e.RemovedItems.Count == 0) return;

            RefreshSheet();
        }
        //------------------------------------------------------------------------------------------
        #endregion
        //------------------------------------------------------------------------------------------
        #region private Sub SQL

        // 조회
        private void RefreshSheet()
        {
            // The base query ends in WHERE m.code > 0, so every filter below is appended with a
            // leading AND. The category and maker filters are prefix matches (LIKE 'value%') with
            // single quotes doubled.
            string SQL = GetSheetSelectSQL();
            // The old table is dropped and the grid unbound before querying, so if the query
            // throws the grid is left empty, not showing stale rows.
            if (m_dtTable != null) m_dtTable = null;
            dataGrid1.ItemsSource = null;

            // 사용자 입력조건 추가
            if (cmbProductCategory.SelectedIndex > 0)
                SQL += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString().Replace("'", "''") + "%'";

            if (cmbMaker.SelectedIndex > 0)
                SQL += " AND m.maker_code like '" + cmbMaker.SelectedValue?.ToString().Replace("'", "''") + "%'";

            // The search box's condition is wrapped in parentheses so any OR inside it cannot
            // widen the ANDed filters.
            if (!searchManageBox.IsEmpty())
                SQL += " AND (" + searchManageBox.GetSQL() + ")";

            // 숨김상품
            if (cmbHiddenProduct.SelectedIndex > 0) SQL += string.Format(" AND m.hidden = {0}", cmbHiddenProduct.SelectedIndex-1);

            // 0인 상품 숨김
            if (chkHiddenZero.IsChecked == true) SQL += " AND b.qty <> 0";

            // -- 세트상품 숨김
            SQL += " AND m.set_yn = 0";

            // 사업장별 지정상품
            if (m_bOfficeProdView)
                SQL += string.Format(" AND d.hidden = 0");

            // GROUP BY
            if (GVar.ConfigDB.OptUseStockShare)
            {
                // In stock-share mode stock_current is joined without an office filter, so a
                // product can match several rows. GROUP BY m.code collapses them and the SELECT
                // sums them. Example: rows of 5 and 3 give cur_qty 8.
                SQL += " GROUP BY m.code";
            }

            // 정렬 순서
            SQL += " ORDER BY m.code";

            // The limit is applied to the finished statement, after ORDER BY, so it keeps the
            // first N products by code.
            if (searchLimitBox.IsChecked)
                SQL = GVar.Db.MakeSqlLimit(SQL, searchLimitBox.GetIntValue());

            // On failure the exception is reported and the method leaves m_dtTable null with the
            // grid unbound.
            try
            {
                m_dtTable = GVar.Db.GetDataTable(SQL);
                dataGrid1.ItemsSource = m_dtTable;
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
                return;
            }

            // Makes code the table's primary key so rows can be found by product code.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });

            // An empty result shows a floating message; otherwise the grid gets focus for entry.
            if (m_dtTable.Rows.Count == 0)
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false);

            if (m_dtTable.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }

            // The final data refresh is skipped only for the DbUser "sample_user".
            if (GVar.Db.DbUser != "sample_user")
                dataGrid1.RefreshData();
        }

        /// <summary>
        /// Turns text into an int: null or empty gives 0, numbers parse normally, and the literals
        /// "True"/"False" give 1/0. Any other text gives 0, because a failed TryParse sets nValue
        /// to 0. Example: "12" gives 12, "True" gives 1, "abc" gives 0.
        /// </summary>
        private int ConvertInt(string value)
        {
            int nValue = 0;
            if (value == null || value.Length == 0) return 0;

            if (int.TryParse(value, out nValue))
            {
                // Success..
            }
            else
            {
                // Fail...
                if (value == "True") nValue = 1;
                else if (value == "False") nValue = 0;
            }

            return nValue;
        }
        /// <summary>
        /// Builds the SELECT...WHERE m.code &gt; 0 shared by RefreshSheet and RefreshSheetRow. It
        /// lists all products with a category and left-joins current stock, the opening-stock
        /// record (yyyymm = 0) and the maker, so products with no stock rows still appear.
        /// </summary>
        private string GetSheetSelectSQL()
        {
            string scode = string.Empty;

            // The login office code as text, used for the opening-stock join's b.ocode.
            scode = GVar.LoginUser.OfficeCode.ToString();

            string SQL = "SELECT";
            SQL += " m.code, m.code1, m.code2, m.name, m.norm, m.packqty, m.bowlpackqty, m.remarks, m.pce_bcode1, m.pce_bcode2, m.pce_bcode3, m.box_bcode1, m.box_bcode2, m.box_bcode3, m.bowl_bcode1, m.bowl_bcode2, m.bowl_bcode3, mk.name AS maker,";
            // A product with no opening-stock row gets nidx 0, which Grid_CellValueChanged uses to
            // choose insert over update. Its qty and price stay null, shown as empty cells.
            SQL += " IFNULL(b.nidx, 0) AS nidx, b.qty, b.price, IFNULL(b.remarks, '') AS sb_remarks,";

            SQL += " IFNULL(b.data_created, '') AS data_created, IFNULL(b.data_updated, '') AS data_updated, b.data_updater, b.data_creator";

            // Without box units, the box and piece columns are constant 0. With them, the total is
            // split by pack size: qty 27 with packqty 12 gives box 2 and piece 3. Adding bowls
            // splits the remainder again: with bowlpackqty 2, remainder 3 gives bowl 1 and piece
            // 1.
            if (GVar.IsBoxUse == false)
            {
                if (GVar.ConfigDB.OptUseStockShare)
                {
                    // SUM is used only in share mode, matching the GROUP BY that RefreshSheet adds
                    // only then.
                    SQL += ", 0 as box_qty, 0 as piece_qty, SUM(sc.qty) AS cur_qty";
                }
                else
                {

                    SQL += ", 0 as box_qty, 0 as piece_qty, sc.qty AS cur_qty";
                }


            }
            else
            {
                if (GVar.IsBowlUse)
                {
                    if (GVar.ConfigDB.OptUseStockShare)
                    {
                        SQL += ", b.qty DIV m.packqty as box_qty, MOD(b.qty, m.packqty) DIV m.bowlpackqty as bowl_qty,  MOD(MOD(b.qty, m.packqty), m.bowlpackqty) as piece_qty, SUM(sc.qty) AS cur_qty";
                    }
                    else
                    {
                        SQL += ", b.qty DIV m.packqty as box_qty, MOD(b.qty, m.packqty) DIV m.bowlpackqty as bowl_qty,  MOD(MOD(b.qty, m.packqty), m.bowlpackqty) as piece_qty, sc.qty AS cur_qty";
                    }
                }
                else
                {
                    SQL += ", b.qty DIV m.packqty as box_qty";
                    SQL += ", MOD(b.qty, m.packqty) as piece_qty";

                    if (GVar.ConfigDB.OptUseStockShare)
                    {
                        SQL += ", SUM(sc.qty) AS cur_qty";
                    }
                    else
                    {
                        SQL += ", sc.qty AS cur_qty";
                    }
                }
            }
            SQL += " FROM";
            SQL += " product_m AS m";
            // An inner join, so a product whose category code has no product_category row is never
            // listed.
            SQL += " INNER JOIN product_category as pc ON (pc.code = m.prod_cate_code )";
            // With WMS, both stock joins also match the rack and rack case selected in the combos.
            // In share mode both joins leave out the office code, so stock of every office for
            // that store house is included; otherwise both are limited to the login office.
            if (GVar.ConfigDB.AddonWms)
            {
                if (GVar.ConfigDB.OptUseStockShare)
                {
                    SQL += " LEFT JOIN stock_current AS sc ON (m.code = sc.pcode AND sc.scode = " + cmbStoreHouses.SelectedValue?.ToString() + " AND sc.rcode = " + cmbRack.SelectedValue?.ToString() + " AND sc.rccode = " + cmbRackCase.SelectedValue?.ToString() + ")";

                    SQL += " LEFT JOIN stock_begin AS b ON (b.yyyymm = 0 AND b.scode = " + cmbStoreHouses.SelectedValue?.ToString() + " AND m.code = b.pcode AND b.rcode = " + cmbRack.SelectedValue?.ToString() + " AND b.rccode = " + cmbRackCase.SelectedValue?.ToString() + ")";
                }
                else
                {
                    SQL += " LEFT JOIN stock_current AS sc ON (m.code = sc.pcode AND sc.scode = " + cmbStoreHouses.SelectedValue?.ToString() + " AND sc.ocode = " + GVar.LoginUser.OfficeCode + " AND sc.rcode = " + cmbRack.SelectedValue?.ToString() + " AND sc.rccode = " + cmbRackCase.SelectedValue?.ToString() + ")";

                    SQL += " LEFT JOIN stock_begin AS b ON (b.ocode = " + scode.ToString() + " AND b.yyyymm = 0 AND b.scode = " + cmbStoreHouses.SelectedValue?.ToString() + " AND m.code = b.pcode AND b.rcode = " + cmbRack.SelectedValue?.ToString() + " AND b.rccode = " + cmbRackCase.SelectedValue?.ToString() + ")";
                }
            }
            else
            {
                if (GVar.ConfigDB.OptUseStockShare)
                {
                    SQL += " LEFT JOIN stock_current AS sc ON (m.code = sc.pcode AND sc.scode = " + cmbStoreHouses.SelectedValue?.ToString() + ")";
                    SQL += " LEFT JOIN stock_begin AS b ON (b.yyyymm = 0 AND b.scode = " + cmbStoreHouses.SelectedValue?.ToString() + " AND m.code = b.pcode)";
                }
                else
                {
                    SQL += " LEFT JOIN stock_current AS sc ON (m.code = sc.pcode AND sc.scode = " + cmbStoreHouses.SelectedValue?.ToString() + " AND sc.ocode = " + GVar.LoginUser.OfficeCode + ")";
                    SQL += " LEFT JOIN stock_begin AS b ON (b.ocode = " + scode.ToString() + " AND b.yyyymm = 0 AND b.scode = " + cmbStoreHouses.SelectedValue?.ToString() + " AND m.code = b.pcode)";
                }
            }
            SQL += " LEFT JOIN product_maker AS mk ON (mk.code = m.maker_code)";

            // 사업장별지정상품 or 사업장별지정상품 소분류
            if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode))
            {
                SQL += " INNER JOIN office_x_product_category as i on pc.code = i.prod_cate_code and i.ocode = " + GVar.LoginUser.OfficeCode;
            }

            // The office product join is controlled by the same flag as the d.hidden = 0 condition
            // that RefreshSheet appends, so the alias d exists whenever that condition is used.
            if (m_bOfficeProdView)
                SQL += string.Format(" INNER JOIN product_d AS d ON m.code = d.pcode AND d.ocode = {0}", GVar.LoginUser.OfficeCode);

            // The WHERE is left open for callers to append AND conditions.
            SQL += " WHERE";
            SQL += " m.code > 0";
            return SQL;

        }

        /// <summary>
        /// Handles every committed cell edit. Quantity columns (qty, cur_qty, box, piece, bowl)
        /// turn into one difference applied to qty and cur_qty, are redistributed into units and
        /// saved. A price edit saves only the price. Both paths stamp the user as updater and put
        /// the old cell value back when the save fails.
        /// </summary>
        private void Grid_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {

            if (e.OldValue == e.Value) return;

            // A negative opening quantity is put back to its old value in the table and rejected,
            // with nothing saved. The cast expects the qty editor to deliver a double.
            if (e.Column.FieldName == "qty" && (double)e.Value < 0)
            {
                m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty"] = e.OldValue;
                MsgBox.ShowError("기초재고에 -값을 입력할 수 없습니다.");
                return;
            }

            // nkey is the opening-stock id (0 means no row yet). scode here holds the login office
            // code, wcode the store house, pcode the product. The rack codes stay -1 unless WMS is
            // on.
            int? nkey = int.Parse(dataGrid1.GetCellValue(e.RowHandle, "nidx").ToString());
            int scode = GVar.LoginUser.OfficeCode;
            int wcode = int.Parse(cmbStoreHouses.SelectedValue.ToString());
            int pcode = int.Parse(dataGrid1.GetCellValue(e.RowHandle, "code").ToString());
            int nRack = -1;
            int nRackCase = -1;

            if (GVar.ConfigDB.AddonWms)
            {
                nRack = int.Parse(cmbRack.SelectedValue.ToString());
                nRackCase = int.Parse(cmbRackCase.SelectedValue.ToString());
            }

            // For a row with no opening record yet, the edited value is copied into the table as a
            // double. Editing cur_qty on such a row also sets qty to 0 so the difference
            // arithmetic below starts from zero.
            if (nkey == 0)
            {
                if (e.Column.FieldName == "cur_qty")
                {
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["cur_qty"]
                        = GMod.ConvertToDouble(e.Value.ToString());

                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty"]
                        = 0;
                }
                else if (e.Column.FieldName == "qty")
                {
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty"]
      = GMod.ConvertToDouble(e.Value.ToString());
                }
            }

            int packqty = 0;
            int bowlqty = 0;
            if (e.Column.FieldName == "box_qty" || e.Column.FieldName == "piece_qty" || e.Column.FieldName == "qty" || e.Column.FieldName == "cur_qty" || e.Column.FieldName == "bowl_qty")
            {
                // dbqty starts as the row's current total qty (empty counts as 0). For
                // box/piece/bowl edits it is still the pre-edit total; for qty/cur_qty edits it is
                // replaced below by the event's old value.
                double dbqty = dataGrid1.GetCellValue(e.RowHandle, "qty").ToString() == string.Empty ? 0 : GMod.ConvertToDouble(dataGrid1.GetCellValue(e.RowHandle, "qty").ToString());
                double dbnewqty = 0;
                double dbpackcalcqty = 0;
                double dbbowlcalcqty = 0;
                double dbthrowcalcqty = 0;
                // Pack sizes come from m_dtTable. Null or non-numeric values come back from
                // GMod.ConvertToInt and are then treated by the <= 0 checks as having no pack
                // size.
                packqty = GMod.ConvertToInt(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["packqty"].ToString());
                bowlqty = GMod.ConvertToInt(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["bowlpackqty"].ToString());

                // Unit edits rebuild the total from the row's current box, bowl and piece cells;
                // an empty edited value skips this and leaves dbnewqty at 0.
                if (e.Column.FieldName == "box_qty" || e.Column.FieldName == "piece_qty" || e.Column.FieldName == "bowl_qty")
                {
                    if (e.Value.ToString() != string.Empty)
                    {
                        if (GVar.IsBowlUse)
                        {
                            // Without any pack size, the piece count alone is the new total.
                            if (packqty <= 0 && bowlqty <= 0)
                            {
                                dbnewqty = double.Parse(dataGrid1.GetCellValue(e.RowHandle, "piece_qty").ToString());
                            }
                            else 
                            {
                                string box = dataGrid1.GetCellValue(e.RowHandle, "box_qty").ToString();
                                string piece = dataGrid1.GetCellValue(e.RowHandle, "piece_qty").ToString();
                                string bowl = dataGrid1.GetCellValue(e.RowHandle, "bowl_qty").ToString();

                                // Empty unit cells count as 0 before conversion.
                                dbpackcalcqty = box == string.Empty ? 0 : GMod.ConvertToDouble(dataGrid1.GetCellValue(e.RowHandle, "box_qty").ToString());
                                dbthrowcalcqty = piece == string.Empty ? 0 : GMod.ConvertToDouble(dataGrid1.GetCellValue(e.RowHandle, "piece_qty").ToString());
                                dbbowlcalcqty = bowl == string.Empty ? 0 : GMod.ConvertToDouble(dataGrid1.GetCellValue(e.RowHandle, "bowl_qty").ToString());

                                // Fills dbnewqty from the box, bowl and piece counts and the two
                                // pack sizes.
                                GMod.CalculateBoxToQty(packqty, bowlqty, dbpackcalcqty, dbbowlcalcqty, dbthrowcalcqty, out dbnewqty);

                                // Writes the parsed unit values back so empty unit cells become 0
                                // in the table.
                                m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["box_qty"] = dbpackcalcqty;
                                m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["bowl_qty"] = dbbowlcalcqty;
                                m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["piece_qty"] = dbthrowcalcqty;
                            }
                           
                        }
                        else
                        {
                            if (packqty <= 0)
                            {
                                dbnewqty = GMod.ConvertToDouble(dataGrid1.GetCellValue(e.RowHandle, "piece_qty").ToString());
                            }
                            else {
                                string box = dataGrid1.GetCellValue(e.RowHandle, "box_qty").ToString();
                                string piece = dataGrid1.GetCellValue(e.RowHandle, "piece_qty").ToString();

                                dbpackcalcqty = box == string.Empty ? 0 : GMod.ConvertToDouble(dataGrid1.GetCellValue(e.RowHandle, "box_qty").ToString());
                                dbthrowcalcqty = piece == string.Empty ? 0 : GMod.ConvertToDouble(dataGrid1.GetCellValue(e.RowHandle, "piece_qty").ToString());

                                GMod.CalculateBoxToQty(packqty, dbpackcalcqty, dbthrowcalcqty, out dbnewqty);
                            }
                               
                        }
                        
                        // If the units add up to the same total, nothing changes and nothing is
                        // saved; this return happens before BeginDataUpdate.
                        if (dbqty == dbnewqty) return;
                    }
                }
                else
                {
                    // For qty and cur_qty, both old and new totals come from the event, with empty
                    // treated as 0.
                    if (e.Column.FieldName == "qty" || e.Column.FieldName == "cur_qty")
                    {
                        // 기초재고 탭
                        if (e.OldValue.ToString() == string.Empty)
                            dbqty = 0;
                        else
                            dbqty = GMod.ConvertToDouble(e.OldValue.ToString());

                        if (e.Value.ToString() == string.Empty)
                            dbnewqty = 0;
                        else
                            dbnewqty = GMod.ConvertToDouble(e.Value.ToString());
                    }
                }


                // The change applied to the other columns. Example: qty 10 -> 15 gives +5, so
                // cur_qty rises by 5.
                double dbdiffqty = dbnewqty - dbqty;

                // A qty edit moves cur_qty; a unit edit moves both qty and cur_qty; a cur_qty edit
                // moves qty. Example: cur_qty 20 -> 25 raises qty by 5, keeping cur_qty minus qty
                // unchanged.
                if (e.Column.FieldName == "qty")
                {
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["cur_qty"] = GMod.ConvertToDouble(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["cur_qty"].ToString()) + dbdiffqty;
                }
                else if (e.Column.FieldName == "box_qty" || e.Column.FieldName == "piece_qty" || e.Column.FieldName == "bowl_qty")
                {
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["cur_qty"] = GMod.ConvertToDouble(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["cur_qty"].ToString()) + dbdiffqty;
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty"] = GMod.ConvertToDouble(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty"].ToString()) + dbdiffqty;
                }
                else
                {
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty"] = GMod.ConvertToDouble(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["qty"].ToString()) + dbdiffqty;
                }

                // Batches the grid refresh while several columns of the row are rewritten;
                // EndDataUpdate at the end closes the batch.
                dataGrid1.BeginDataUpdate();

                // The new total is split back into box/bowl/piece (or box/piece) by pack size, so
                // the unit cells always match the saved total.
                if (GVar.IsBowlUse)
                {
                    GMod.CalculateQtyToBox(dbnewqty, packqty, bowlqty, out dbpackcalcqty, out dbbowlcalcqty, out dbthrowcalcqty);
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["box_qty"] = dbpackcalcqty;
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["bowl_qty"] = dbbowlcalcqty;
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["piece_qty"] = dbthrowcalcqty;
                }
                else
                {
                    GMod.CalculateQtyToBox(dbnewqty, packqty, out dbpackcalcqty, out dbthrowcalcqty);
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["box_qty"] = dbpackcalcqty;
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["piece_qty"] = dbthrowcalcqty;
                }


                // DBInsert writes the new nidx back into the row, so later edits on the same row
                // update the inserted row.
                if (!nkey.HasValue || nkey == 0)
                {
                    // A new opening-stock row gets the user as both creator and updater. If the
                    // insert fails, the edited cell goes back to its old value.
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["data_creator"] = GVar.LoginUser.UserCode;
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["data_updater"] = GVar.LoginUser.UserCode;

                    if (!m_dbObject.DBInsert(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)],
                        scode, wcode, nRack, nRackCase))
                    {
                        dataGrid1.SetCellValue(e.RowHandle, e.Column, e.OldValue);
                    }
                }
                else
                {
                    // An existing row only gets a new updater before its quantity is updated; on
                    // failure the edited cell is restored.
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["data_updater"] = GVar.LoginUser.UserCode;

                    if (!m_dbObject.UpdateStockBeginQty(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)],
                        scode, wcode, nRack, nRackCase))
                    {
                        dataGrid1.SetCellValue(e.RowHandle, e.Column, e.OldValue);
                    }
                }

                // With the serial addon, only increases get serial entries, one batch of dbdiffqty
                // units per edit; decreases add nothing.
                if (GVar.ConfigDB.AddonSerialManager)
                {
                    // 시리얼추가.
                    if (dbdiffqty > 0)
                    {
                        InsertFirstSerial(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)], dbdiffqty);
                    }
                }

                // With the stock-raising addon, the row's nidx identifies the record. Unless
                // CheckUsingData reports it in use, the code updates an existing BaseQty record
                // when one is found, or inserts a new one. Both calls use the new total and the
                // store house; the insert also gets today's date as yyyy-MM-dd.
                if (GVar.ConfigDB.AddonStockraising)
                {
                    DateTime dt = new DateTime();
                    DataRow stockrasing = m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)];
                    int m_scode = (int)cmbStoreHouses.SelectedValue;
                    int m_wmidx = GMod.ConvertToInt(stockrasing["nidx"].ToString());
                    int m_wseq = 0;
                    int m_pcode = (int)stockrasing["code"];
                    dt = DateTime.Now;
                    int m_ctype = 3;

                    if (J3Main.Stockrasing.StockRasingUtill.CheckUsingData(1, m_wmidx, m_wseq) == false)
                    {
                        DataTable dtstock = J3Main.Stockrasing.StockRasingUtill.ChecKStockNo(m_wmidx, m_wseq,
                        J3Main.Stockrasing.StockType.BaseQty, "0");

                        if (dtstock != null)
                        {
                            if (dtstock.Rows.Count > 0)
                            {
                                int n_midx = GMod.ConvertToInt(dtstock.Rows[0]["midx"]);
                                int n_wseq = GMod.ConvertToInt(dtstock.Rows[0]["seq"]);
                                string stockno = dtstock.Rows[0]["stockno"].ToString();

                                J3Main.Stockrasing.StockRasingUtill.Update(n_midx, n_wseq, m_wmidx, m_wseq, "0", m_scode, m_pcode,
                                    stockno, dbnewqty, m_ctype, "");
                            }
                            else
                            {
                                J3Main.Stockrasing.StockRasingUtill.Insert(m_pcode, dbnewqty, "0", m_scode, dt.ToString("yyyy-MM-dd"), m_wmidx, m_wseq,
                   J3Main.Stockrasing.StockType.BaseQty, "", 0, m_ctype, -1);
                            }
                        }
                        else
                        {
                            J3Main.Stockrasing.StockRasingUtill.Insert(m_pcode, dbnewqty, "0", m_scode, dt.ToString("yyyy-MM-dd"), m_wmidx, m_wseq,
                              J3Main.Stockrasing.StockType.BaseQty, "", 0, m_ctype, -1);
                        }
                    }
                }
            }
            else if (e.Column.FieldName == "price" && e.Value.ToString() != string.Empty)
            {
                if (dataGrid1.GetCellValue(e.RowHandle, "qty").ToString() == string.Empty && e.Value.ToString() != string.Empty)
                {
                    System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str04921, GMod.GetApplicationProductName());

                    dataGrid1.SetCellValue(e.RowHandle, e.Column, e.OldValue);
                    return;
                }

                m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["data_updater"] = GVar.LoginUser.UserCode;

                // Only the price is updated, after stamping the updater; on failure the old price
                // is put back.
                if (!m_dbObject.UpdateStockBeginPrice(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]))
                {
                    dataGrid1.SetCellValue(e.RowHandle, e.Column, e.OldValue);
                }
            }

            dataGrid1.EndDataUpdate();

            // Marks every change to the table as accepted, so the edits made above leave rows
            // Unchanged and do not look pending.
            m_dtTable.AcceptChanges();
        }

        /// <summary>
        /// Registers serials for an opening-stock increase. It passes worksheet type 1, the row's
        /// nidx as the master id, seq 0, rack case 0, an empty customer code, the office, store
        /// house and product, and the added quantity.
        /// </summary>
        private void InsertFirstSerial(DataRow detRow, double newQnt)
        {
            int ocode = -1;
            int wcode = -1;
            int midx = -1;
            int wseq = -1;
            int rccode = -1;
            int pcode = -1;
            string cocode = "";

            int worksheet = 1;

            ocode = GVar.LoginUser.OfficeCode;
            wcode = (int)cmbStoreHouses.SelectedValue;
            midx = GMod.ConvertToInt(detRow["nidx"].ToString());
            wseq = 0;
            pcode = (int)detRow["code"];
            rccode = 0;

            SerialAndDate.Utill.CheckOverlapSerial(worksheet, midx, wseq,
            ocode, wcode, rccode, pcode, cocode, newQnt, false);
        }
        /// <summary>
        /// Re-reads one opening-stock row by nidx (ConvertInt turns bad text into 0) with the base
        /// query, and overwrites the matching row in m_dtTable. It returns quietly if nothing
        /// matches. None of RefreshSheet's filters are applied.
        /// </summary>
        private void RefreshSheetRow(string _code)
        {
            string SQL = GetSheetSelectSQL();
            SQL += " AND b.nidx = " + ConvertInt(_code);

            DataRow drRow = GVar.Db.GetDataRow(SQL);
            if (drRow == null) return;

            GVar.Db.DataRowOverwrite(drRow, m_dtTable);
        }


        #endregion


        /// <summary>
        /// The category popup's chosen sub-category becomes the combo selection, then the sheet is
        /// requeried.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow frm = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            frm.Owner = this.Owner;

            if (frm.ShowDialog() == true)
            {
                cmbProductCategory.SelectedValue = frm.Code2_Sub_Result;
                RefreshSheet();
            }
        }

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Requeries on category changes, but not on the combo's first selection while being
            // filled.
            if (e.RemovedItems.Count == 0) return;
            RefreshSheet();
        }

        private void cmbMaker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Delete, pressed while no editor is open, sets a box, piece, qty or price cell of the
        /// focused row to 0. Other columns are left alone.
        /// </summary>
        private void GridView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if( e.Key == Key.Delete && dataview.ActiveEditor == null)
            {

                if (dataGrid1.CurrentColumn.FieldName.Equals("box_qty") ||
                     dataGrid1.CurrentColumn.FieldName.Equals("piece_qty") ||
                    dataGrid1.CurrentColumn.FieldName.Equals("qty") ||
                    dataGrid1.CurrentColumn.FieldName.Equals("price") )
                {
                    dataGrid1.SetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.CurrentColumn.FieldName, 0d);
                    dataGrid1.RefreshRow(dataGrid1.View.FocusedRowHandle);
                }
            }
            // Enter on the price column jumps to the next row's first entry column: cur_qty if
            // visible, else box_qty when boxes are used and shown, else qty. On the last row the
            // key is left to the grid.
            if (e.Key == Key.Return && (dataGrid1.CurrentColumn == dataGrid1.Columns["price"]))
            {
                if (dataGrid1.View.FocusedRowHandle == dataGrid1.VisibleRowCount - 1) 
                    return;
                dataGrid1.View.MoveNextRow();

                if (dataGrid1.Columns["cur_qty"].Visible == true)
                {
                    dataGrid1.CurrentColumn = dataGrid1.Columns["cur_qty"];
                }
                else if (GVar.IsBoxUse == true && dataGrid1.Columns["box_qty"].Visible == true)
                {
                    dataGrid1.CurrentColumn = dataGrid1.Columns["box_qty"];
                }
                else
                {
                    dataGrid1.CurrentColumn = dataGrid1.Columns["qty"];
                }
                e.Handled = true;
            }
        }

        private void HiddenZero_Clicked(object sender, RoutedEventArgs e)
        {
            // The checkbox state is saved to the form settings so it is restored next time, then
            // the sheet requeries.
            m_cfgForm.SetValue("기초재고_0_숨김", chkHiddenZero.IsChecked.ToString());

            RefreshSheet();
        }

        /// <summary>
        /// Blocks the box editor when the row's packqty is null or 0, and the bowl editor when
        /// bowlpackqty is null or 0, so units can only be typed where a pack size exists.
        /// </summary>
        private void dataview_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            DataRowView row = (System.Data.DataRowView)e.Row;
            if(e.Column == col_box_qty)
            {
                if(row["packqty"] == DBNull.Value || (int)row["packqty"] == 0)
                    e.Cancel = true;
                return;
            }
            if (e.Column == col_bowl_qty)
            {
                if (row["bowlpackqty"] == DBNull.Value || (int)row["bowlpackqty"] == 0)
                    e.Cancel = true;
                return;
            }
        }


        private void btnMaker_S_Click(object sender, RoutedEventArgs e)
        {
            // After the maker dialog closes with OK, the maker combo is refilled, keeping its
            // current value, and the code the dialog returned is then selected.
            ProductMakerManageWindow frm = new ProductMakerManageWindow(ProductMakerOrUnit.MAKER_MANGE, true);
            frm.Owner = Owner;

            if (frm.ShowDialog() == true)
            {
                FillComboBoxUtil.Fill(this.cmbMaker, ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, cmbMaker.SelectedValue);
                cmbMaker.SelectedValue = frm.Code_Result;
            }
        }

        /// <summary>
        /// Exactly one row must be selected. Its cur_qty, converted to int, must be positive before
        /// the expiry-date dialog opens for that product and store house; zero or negative stock
        /// shows an error. The dialog's target master id is the row's nidx, or 0 when it is empty.
        /// </summary>
        private void btnExpriyDate_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid1.SelectedItems.Count == 1)
            {
                foreach (DataRowView rows in dataGrid1.SelectedItems)
                {
                    string dbqty = rows["cur_qty"].ToString();

                    if (GMod.ConvertToInt(dbqty) < 0)
                    {
                        MsgBox.ShowError("현재고가 마이너스인 상품은 입력하실 수 없습니다.");
                    }
                    else if (GMod.ConvertToInt(dbqty) == 0)
                    {
                        MsgBox.ShowError("현재고가 0인 상품은 입력하실 수 없습니다.");
                    }
                    else
                    {
                        ExpiryDate.InsertExpiryDateWindow frm = new ExpiryDate.InsertExpiryDateWindow();

                        frm.pcode = GMod.ConvertToInt(rows["code"].ToString());
                        frm.pnorm = rows["norm"].ToString();
                        frm.qty = GMod.ConvertToInt(dbqty);
                        frm.pname = rows["name"].ToString();
                        frm.ocode = GVar.LoginUser.OfficeCode;
                        frm.scode = int.Parse(cmbStoreHouses.SelectedValue.ToString());
                        frm.ccode = "0";
                        if (!string.IsNullOrEmpty(rows["nidx"].ToString()))
                        {
                            frm.dest_midx = GMod.ConvertToInt(rows["nidx"].ToString());
                        }
                        else
                        {
                            frm.dest_midx = 0;
                        }
                        frm.dest_seq = 0;
                        frm.type = 0;

                        frm.ShowDialog();
                    }
                }
            }
            else if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowError("선택된 상품이 없습니다.");
                return;
            }
            else
            {
                MsgBox.ShowError("한가지 상품만 선택해주시기 바랍니다.");
            }
        }
    }
}
