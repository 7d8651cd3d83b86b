/*
 * Lists stock that carries device codes (UDI) in three linked grids, for the office and storehouse
 * picked in the filters. Loading fills the filter combo boxes and search items, then RefreshSheet
 * appends the filter conditions to GetProductSQL's query and binds dataGrid1 with one row per
 * product and storehouse. Double-clicking a dataGrid1 row fills dataGrid2 with that product's
 * codes, grouped by udi. Double-clicking a dataGrid2 row fills dataGrid3 with that code's
 * receipts, sales and outgoing transfers. GetUdiSQL and GetUdiStockSQL take ocode, scode and code
 * from dataGrid1's selected row, so a row must be selected before either runs.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;

using MjLib;
using MjWpfControls;
using MjWpfForms;

using CallaVel.DbObject;
using CallaVel.Properties;
using CallaVel.BaseClasses;
using J3Main;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

namespace CallaVel // Dev_md
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class RenlevikStockManageUC : MdiChildCommon
    {
        /// <summary>
        /// Created in the constructor and not read by any of the methods here.
        /// </summary>
        private UdiStockTable m_dbObject;
        /// <summary>
        /// Backs dataGrid1; it is replaced on every RefreshSheet.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Backs dataGrid2. RefreshSheet_UDI fills it, and RefreshSheet resets it to null after a
        /// query that returns rows.
        /// </summary>
        private DataTable m_dtTable2;
        /// <summary>
        /// Backs dataGrid3. RefreshSheet_UDI_STOCK fills it, and RefreshSheet resets it to null
        /// after a query that returns rows.
        /// </summary>
        private DataTable m_dtTable3;

        /// <summary>
        /// Per-user settings for this form, keyed by the class name. They hold the search box, the
        /// limit box and the zero-stock checkbox state, and ClosingCommon receives them when the
        /// window closes.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid settings tied to the form config's ID, so m_cfgForm must be loaded first.
        /// </summary>
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Row count of product_m with code &gt; 0. It is set in MdiChildCommon_ContentRendered,
        /// after the authority check passes.
        /// </summary>
        private int m_countAll;
        /// <summary>
        /// Shared ModRenlevik instance. udi_validate calls ReadUDI on it and reads the completed
        /// code from its m_result.
        /// </summary>
        public ModRenlevik m_modmdeq;
        public RenlevikStockManageUC()
        {
            InitializeComponent();

            this.m_dbObject = new UdiStockTable();

            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // This depends on m_cfgForm from the previous line, because the grid config is looked
            // up by the form config's ID.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_modmdeq = ModRenlevik.Instance;
        }

        #region Event Handlers
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls returns false only when LoadedCommon fails, and the window is then
            // closed. RefreshSheet then builds the first listing from the filter defaults that
            // InitControls set.
            if (InitControls() == false)
            {
                Close();
            }

            RefreshSheet();
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // Without view/use authority the window closes, and the product count below is
            // skipped.
            if (GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                Close();
                return;
            }

            m_countAll = GVar.Db.GetRowCount("product_m", "code > 0", false);
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Form settings are saved first, then the grid layout.
            ClosingCommon(m_cfgForm);

            dataGrid1.MjSaveLayout();
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F5, F7 and F8 act only when no modifier key is held. They go through the buttons'
            // click handlers, so the same checks run as for a mouse click.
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
            }
        }


        #region Button, ComboBox	
        /// <summary>
        /// Printing needs the "(GV)PrintYn" authority. The grid prints in landscape, with the
        /// window title and the user's office name in the header.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            //권한 체크
            if (GVar.Auth.GetValue("(GV)PrintYn") == false) { MsgBox.ShowInformation(Properties.Resources.Str11068, ""); return; }

            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = Title;
            content.Header.LeftText = GVar.LoginUser.OfficeName;

            content.IsLandscape = true;
            dataGrid1.PrintDialog(content,false);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }


        #endregion

        #region SearchManageBox
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            // A search from the search box runs the same query path as the Query button.
            ControlsUtil.PerformClick(btnQuery);
        }
        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A combo box fires this with no removed items when its first selection is set, for
            // example while it is being filled. Skipping that case stops a query from running
            // during setup.
            if (e.RemovedItems.Count == 0) return;

            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        #endregion

        #region 함수
        private bool InitControls()
        {
            if (!LoadedCommon(m_cfgForm)) return false;

            // Fill ComboBox
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true), FillComboBoxUtil.TopItemType.ALL);
            // The office list starts on the logged-in user's office. The storehouse list below is
            // loaded for that office and starts on the user's storehouse.
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);
            FillComboBoxUtil.Fill(cmbMaker, ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL);

            ArrayList searchItems = new ArrayList();

            // Each search item pairs a SQL column list with its caption. searchManageBox.GetSQL
            // later turns the chosen item and the typed text into the condition that RefreshSheet
            // appends.
            searchItems.Add(new SearchManageBox.SearchItem("m.code1", Properties.Resources.Str00270, true));                                   // 상품코드
            searchItems.Add(new SearchManageBox.SearchItem("m.code2", Properties.Resources.Str00085, false));                                    // ERP코드
            searchItems.Add(new SearchManageBox.SearchItem("m.name", Properties.Resources.Str00086, false));                                   // 상품명
            searchItems.Add(new SearchManageBox.SearchItem("m.norm", Properties.Resources.Str00083, false));                                   // 규격
            searchItems.Add(new SearchManageBox.SearchItem("m.remarks", Properties.Resources.Str00126, false));                                // 비고											
            // One search item covers all nine barcode columns, so a single entry searches piece,
            // box and bowl barcodes together.
            searchItems.Add(new SearchManageBox.SearchItem("m.pce_bcode1, m.pce_bcode2, m.pce_bcode3, m.box_bcode1, m.box_bcode2, m.box_bcode3, m.bowl_bcode1, m.bowl_bcode2, m.bowl_bcode3", Properties.Resources.Str00082, false));                                   // 상품바코드


            searchManageBox.Setting(searchItems, 4, m_cfgForm); // 검색기준, 검색박스에 표시되는 콤보박스 인덱스								
            searchLimitBox.Setting(m_cfgForm);

            // The zero-stock option is restored from the form config, and an unset value defaults
            // to "False". Boolean.Parse throws if the stored text is not a boolean.
            chkInclueZero.IsChecked = Boolean.Parse(m_cfgForm.GetValue("현재고0포함", "False"));

            InitSpread();

            return true;
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, style: MjDataGrid.MjDataGridStyle.NORMAL);

            // The creator and updater columns each get their own employee list, and each call
            // queries the database.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            // Quantity columns use the decimal count from the database options. That covers qty
            // and udiqty in dataGrid1 and f_qty in dataGrid3.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("udiqty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("f_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);

        }

        private void cmbHiddenProduct_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the initial selection, which has no removed item, as in
            // cmbHideData_SelectionChanged.
            if (e.RemovedItems.Count == 0) return;

            RefreshSheet();
        }

        private void RefreshSheet()
        {
            string sql1 = string.Empty;

            // GetProductSQL ends inside a WHERE clause, so every filter below starts with " AND".
            sql1 = GetProductSQL();

            if (m_dtTable != null)
            {
                m_dtTable = null;
            }

            dataGrid1.ItemsSource = null;

            // Index 0 is the "all" entry that FillComboBoxUtil adds, so a filter is added only
            // when a real item is chosen. The category filter is a prefix LIKE on code2, so it
            // also matches codes that start with the chosen one.
            if (cmbProductCategory.SelectedIndex > 0)	// 품목
            {
                sql1 += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
            }
            if (cmbMaker.SelectedIndex > 0)				// 제조사
            {
                sql1 += " AND m.maker_code like '" + cmbMaker.SelectedValue?.ToString() + "%'";
            }

            // The search box supplies its own condition, wrapped in parentheses so that any OR
            // inside it stays grouped.
            if (searchManageBox.IsEmpty() == false) sql1 += " AND (" + searchManageBox.GetSQL() + ")";				// 상품검색조건

            if (cmbHiddenProduct.SelectedIndex > 0)		//숨김상품
            {
                // The entry index is mapped onto the flag value. Index 1 gives "m.hidden = 0" and
                // index 2 gives "m.hidden = 1".
                sql1 += string.Format(" AND m.hidden = {0}", cmbHiddenProduct.SelectedIndex - 1);
            }

            sql1 += " AND m.set_yn = 0";				//세트상품 빼고	
            // Grouping gives one row per product and storehouse, and udiqty is the sum of
            // udi_stock.c_qty for that pair. ORDER BY and the optional row limit must come after
            // this.
            sql1 += " GROUP BY us.pcode, s.code";
            sql1 += " ORDER BY m.code, s.code";

            // MakeSqlLimit wraps the finished statement with the row count from the limit box.
            if (searchLimitBox.IsChecked)
                sql1 = GVar.Db.MakeSqlLimit(sql1, searchLimitBox.GetIntValue());

            try
            {
                m_dtTable = GVar.Db.GetDataTable(sql1, true);

                dataGrid1.ItemsSource = m_dtTable;
                dataGrid1.EndDataUpdate();
            }
            catch (Exception ex)
            {
                // On a query error the exception is reported and the method returns, leaving
                // dataGrid1 empty.
                GMod.ExceptionCommon(ex, true, "");
                return;
            }

            // With no rows the method returns here, so dataGrid2 and dataGrid3 keep what they
            // showed before.
            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false);
                return;
            }
            else if (m_dtTable.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }

            // The lower grids are cleared only after a query that returns rows, because their
            // contents belonged to the previous dataGrid1 selection.
            m_dtTable2 = null;
            dataGrid2.ItemsSource = null;
            dataGrid2.EndDataUpdate();

            m_dtTable3 = null;
            dataGrid3.ItemsSource = null;
            dataGrid3.EndDataUpdate();
        }


        /// <summary>
        /// Null or empty gives 0, integer text gives its value, and "True"/"False" give 1/0. Any
        /// other text also gives 0, because a failed TryParse leaves val at 0. For example, "12"
        /// gives 12, "True" gives 1 and "abc" gives 0.
        /// </summary>
        private int ConvertInt(string value)
        {
            int val = 0;

            if (value == null || value.Length == 0) return 0;

            if (int.TryParse(value, out val) == false)
            {
                if (value == "True") val = 1;
                else if (value == "False") val = 0;
            }
            return val;
        }

        private string GetProductSQL()
        {

            // udiqty is the summed remaining device-code quantity, shown next to the general stock
            // quantity sc.qty. ocode and scode are returned so the lower grids can query the same
            // location.
            string sql = "SELECT m.code, m.code1, m.code2, m.name, m.norm, m.remarks, mk.name AS maker, m.udi_di, sc.qty, s.name AS sname, SUM(us.c_qty) AS udiqty, sc.ocode, sc.scode";

            sql += "       FROM product_m AS m";

            sql += "       INNER JOIN product_category as pc ON (pc.code = m.prod_cate_code )";
            sql += "       INNER JOIN stock_current AS sc ON (m.code = sc.pcode";
            // The office and storehouse filters are placed inside the stock_current join
            // condition, so only stock rows at that location join. The office value is cast to
            // int, while the storehouse value is checked for null first because the storehouse
            // list can be refilled.
            if ((int)cmbOffice.SelectedValue > 0)
                sql += " AND sc.ocode = " + cmbOffice.SelectedValue.ToString();
            if (cmbStoreHouses.SelectedValue != null)
            {
                if ((int)cmbStoreHouses.SelectedValue > 0)
                    sql += " AND sc.scode = " + cmbStoreHouses.SelectedValue.ToString();
            }

            sql += ")";
            sql += @"       INNER JOIN storehouses AS s ON (sc.scode = s.code)";
            // The inner join to udi_stock keeps only products that have device-code stock in the
            // same storehouse.
            sql += @"       INNER JOIN udi_stock AS us ON (m.code = us.pcode AND s.code = us.scode)";
            sql += "       LEFT JOIN product_maker AS mk ON (mk.code = m.maker_code)";

            sql += @"       WHERE";
            // Only products with a device identifier and at least one code with positive remaining
            // quantity are listed. The statement ends here, so the caller can append more
            // conditions.
            sql += " m.udi_di != ''";
            sql += "       AND us.c_qty > 0";

            return sql;
        }
        private string GetUdiSQL()
        {
            // Returns one row per code after the caller adds GROUP BY a.udi, and udi_stock_current
            // is the remaining quantity summed over that code's rows. The caller must also append
            // the product condition.
            string sql = @"SELECT midx, dealdate, a.f_qty, udi, pcode, cur_qty_created, ocode, scode, SUM(a.c_qty) AS udi_stock_current FROM udi_stock AS a";

            sql += " WHERE";
            sql += " a.ocode = " + ((DataRowView)dataGrid1.SelectedItem).Row["ocode"]?.ToString();
            sql += " AND a.scode = " + ((DataRowView)dataGrid1.SelectedItem).Row["scode"]?.ToString();
            // With the zero-stock option on, used-up codes (c_qty = 0) are listed as well. With it
            // off, only codes with stock left are listed.
            if (chkInclueZero.IsChecked == true)
            {
                sql += " AND a.c_qty >= 0";
            }
            else
            {
                sql += " AND a.c_qty > 0";
            }

            return sql;
        }
        private string GetUdiStockSQL(string _udi)
        {
            // Single quotes are doubled so the code can sit inside a SQL string literal. A null
            // code becomes an empty string.
            string udi = _udi == null ? string.Empty : _udi.Replace("'", "''");

            // The first part lists receipts from udi_stock and maps in_type codes 0 to 3 to text
            // labels. Any other in_type gives NULL, because the CASE has no ELSE.
            string sql = @"SELECT midx, dealdate, a.f_qty, udi, pcode, ocode, scode, 
CASE in_type 
WHEN 0 THEN '기초재고'
WHEN 1 THEN '매입'
WHEN 2 THEN '재고이동'
WHEN 3 THEN '재고조정'
END in_type
FROM udi_stock AS a";

            sql += " WHERE";
            sql += " a.ocode = " + ((DataRowView)dataGrid1.SelectedItem).Row["ocode"]?.ToString();
            sql += " AND a.scode = " + ((DataRowView)dataGrid1.SelectedItem).Row["scode"]?.ToString();
            sql += " AND a.pcode = " + ((DataRowView)dataGrid1.SelectedItem).Row["code"]?.ToString();
            sql += " AND a.udi = '" + udi + "'";

            // The second part lists sales as negative quantities. Office and storehouse come from
            // the udi_stock row that the sale line points to, and the conditions on b in the WHERE
            // clause drop any sale without a matching udi_stock row.
            sql += " UNION ALL";
            sql += @" SELECT a.midx, b.dealdate, a.qty * -1, a.udi, a.pcode, b.ocode, b.scode, '매출' AS in_type";
            sql += " FROM sale_d_udi AS a";
            sql += " LEFT JOIN udi_stock AS b ON a.udi_midx = b.midx";
            sql += " WHERE";
            sql += " b.ocode = " + ((DataRowView)dataGrid1.SelectedItem).Row["ocode"]?.ToString();
            sql += " AND b.scode = " + ((DataRowView)dataGrid1.SelectedItem).Row["scode"]?.ToString();
            sql += " AND a.pcode = " + ((DataRowView)dataGrid1.SelectedItem).Row["code"]?.ToString();
            sql += " AND a.udi = '" + udi + "'";

            // The third part lists outgoing stock moves as negative quantities, filtered by the
            // source office and storehouse (ocode_o, scode_o). Column names of the combined result
            // come from the first SELECT, so the caller's ORDER BY midx sorts all three parts
            // together.
            sql += " UNION ALL";
            sql += " SELECT a.midx, a.dealdate, c.qty * -1 , a.udi, a.pcode, c.ocode_o, c.scode_o, '재고이동' AS in_type FROM udi_stock AS a";
            sql += " INNER JOIN stock_move_udi AS b ON a.midx = b.udi_midx INNER JOIN stock_move AS c ON b.midx = c.nidx";
            sql += " WHERE";
            sql += " c.ocode_o = " + ((DataRowView)dataGrid1.SelectedItem).Row["ocode"]?.ToString();
            sql += " AND c.scode_o = " + ((DataRowView)dataGrid1.SelectedItem).Row["scode"]?.ToString();
            sql += " AND a.pcode = " + ((DataRowView)dataGrid1.SelectedItem).Row["code"]?.ToString();
            sql += " AND a.udi = '" + udi + "'";


            return sql;
        }
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            RefreshSheet();
        }
        private void cmbMaker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A maker change does not run a query. The maker filter takes effect at the next
            // query.
            if (e.RemovedItems.Count == 0) return;
        }
        private void GridView_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            // Delete, when no cell editor is open, sets f_qty or price on dataGrid2's focused row
            // to zero.
            if (e.Key == Key.Delete && dataview.ActiveEditor == null)
            {
                if (dataGrid2.CurrentColumn.FieldName.Equals("f_qty") || dataGrid2.CurrentColumn.FieldName.Equals("price"))
                {
                    dataGrid2.SetCellValue(dataGrid2.View.FocusedRowHandle, dataGrid2.CurrentColumn.FieldName, 0.00);
                    dataGrid2.RefreshRow(dataGrid2.View.FocusedRowHandle);
                }
            }
            // Enter on the price column jumps to the next row's cur_qty_udi column, or to f_qty
            // when cur_qty_udi is hidden. On the last row the key is left unhandled, so the grid's
            // default Enter behavior applies.
            if (e.Key == Key.Return)
            {
                if (dataGrid2.CurrentColumn == dataGrid2.Columns["price"])
                {
                    if (dataGrid2.View.FocusedRowHandle != dataGrid2.VisibleRowCount - 1)
                    {
                        dataGrid2.View.MoveNextRow();
                        if (dataGrid2.Columns["cur_qty_udi"].Visible)
                        {
                            dataGrid2.CurrentColumn = dataGrid2.Columns["cur_qty_udi"];
                        }
                        else
                        {
                            dataGrid2.CurrentColumn = dataGrid2.Columns["f_qty"];
                        }

                        e.Handled = true;
                    }
                }
            }
        }

        private void dataview_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            DataRowView row = (DataRowView)e.Row;

        }

        private void btnMaker_S_Click(object sender, RoutedEventArgs e)
        {
            ProductMakerManageWindow dlg = new ProductMakerManageWindow(ProductMakerOrUnit.MAKER_MANGE, true);
            dlg.Owner = this.Owner;
            if (dlg.ShowDialog() == true)
            {
                // The maker list is refilled with the current choice kept, then set to the code
                // that the dialog returned.
                FillComboBoxUtil.Fill(cmbMaker, ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, cmbMaker.SelectedValue);
                cmbMaker.SelectedValue = dlg.Code_Result;
            }
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow dlg = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            dlg.Owner = this.Owner;
            if (dlg.ShowDialog() == true)
            {
                // The category list is set to the code picked in the dialog, and the listing is
                // queried again at once.
                cmbProductCategory.SelectedValue = dlg.Code2_Sub_Result;

                RefreshSheet();
            }
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // Only the storehouse list is reloaded for the chosen office, again starting on the
            // user's storehouse. The grid is not queried again here.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData((int)cmbOffice.SelectedValue, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);
        }

        #endregion

        /// <summary>
        /// Commits an edit to a device code in the lower-left grid. A null value deletes the stored
        /// record for the row's midx. A non-empty value is treated as only the part after the
        /// device identifier. It is completed with "(01)" and the product's udi_di, then checked by
        /// ModRenlevik.ReadUDI.
        /// </summary>
        private void udi_validate(object sender, GridCellValidationEventArgs e)
        {
            DataRow row = ((DataRowView)e.Row).Row;
            string udi = e.Value == null ? string.Empty : e.Value.ToString();
            string sql = string.Empty;

            if (e.Value == null)
            {

                // This flag is reset before the stored record is deleted by its midx.
                dataGrid1.isCellValueChangedNotEvent = false;
                UdiStockTable.DBDelete(GVar.Db, Convert.ToInt32(row["midx"]));
                return;
            }
            if (udi.Length > 0)
            {
                // The product's udi_di is read so that a partial code can be completed.
                sql = "SELECT a.udi_di, a.uselotno, a.useitemseq, a.usemanufym, a.usetimelimit FROM product_m AS a WHERE a.code = " + row["pcode"].ToString();
                DataRow code = GVar.Db.GetDataRow(sql);

                if (code != null && !code["udi_di"].ToString().Equals(""))
                {
                    // Example: udi_di "08801234567890" and input "(10)ABC" give
                    // "(01)08801234567890(10)ABC". The completed text is written back into the
                    // open editor.
                    udi = "(01)" + code["udi_di"].ToString() + udi;
                    dataGrid2.View.ActiveEditor.EditValue = udi;
                }
                else
                {

                    // Without a udi_di no prefix can be built, so the editor is closed and the
                    // user must type the full code.
                    MessageBox.Show("의료기기 매칭이 안된 상품은 자동완성기능을 사용할 수 없습니다. 전체 표준코드를 입력해주세요.");
                    dataGrid2.View.HideEditor();
                    return;
                }

            }

            // An empty non-null value skips completion and goes to ReadUDI as it is. On success
            // the editor takes ReadUDI's result. On failure the editor is closed.
            if (m_modmdeq.ReadUDI(udi, BizMode.BUY))
            {
                dataGrid2.View.ActiveEditor.EditValue = m_modmdeq.m_result;
            }
            else
            {
                dataGrid2.View.HideEditor();
            }
        }

        private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataRowView row = dataGrid1.SelectedItem as DataRowView;
            // Loads dataGrid2 for the double-clicked product. GetUdiSQL reads the location from
            // the same selected row.
            if (row == null || row["code"] == null) return;

            RefreshSheet_UDI(Convert.ToInt32(row["code"]));
        }

        /// <summary>
        /// A focus of 0 means no row is focused afterwards, so row 0 cannot be asked for
        /// explicitly. For example, focus 3 focuses the fourth row after loading.
        /// </summary>
        private void RefreshSheet_UDI(int pcode, int focus = 0)
        {
            string sql = string.Empty;

            sql = GetUdiSQL();

            if (m_dtTable2 != null)
            {
                m_dtTable2 = null;
            }

            dataGrid2.ItemsSource = null;

            // The product condition and GROUP BY are appended here to GetUdiSQL's WHERE clause, in
            // that order, because GROUP BY must follow all conditions.
            sql += " AND a.pcode = " + pcode.ToString();

            sql += " GROUP BY a.udi";
            sql += " ORDER BY a.midx";

            try
            {
                m_dtTable2 = GVar.Db.GetDataTable(sql, true);

                dataGrid2.ItemsSource = m_dtTable2;
                dataGrid2.EndDataUpdate();
            }
            catch (Exception ex)
            {
                // On error the exception is reported and dataGrid2 stays empty.
                GMod.ExceptionCommon(ex, true, "");
                return;
            }

            if (focus != 0)
            {
                dataGrid2.View.FocusedRowHandle = focus;
            }
        }


        private void dataGrid2_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataRowView row = dataGrid2.SelectedItem as DataRowView;
            // Loads dataGrid3 with the history of the double-clicked code, at the product and
            // location selected in dataGrid1.
            if (row == null || row["udi"] == null) return;

            RefreshSheet_UDI_STOCK(row["udi"].ToString());
        }

        /// <summary>
        /// Uses the same focus rule as RefreshSheet_UDI: 0 leaves the focused row unchanged.
        /// </summary>
        private void RefreshSheet_UDI_STOCK(string _udi, int focus = 0)
        {
            string sql = string.Empty;

            sql = GetUdiStockSQL(_udi);

            if (m_dtTable3 != null)
            {
                m_dtTable3 = null;
            }

            dataGrid3.ItemsSource = null;

            // Applies to the whole UNION ALL result, so receipts, sales and moves are ordered
            // together by midx.
            sql += " ORDER BY midx";

            try
            {
                m_dtTable3 = GVar.Db.GetDataTable(sql, true);

                dataGrid3.ItemsSource = m_dtTable3;
                dataGrid3.EndDataUpdate();
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true, "");
                return;
            }

            if (focus != 0)
            {
                dataGrid3.View.FocusedRowHandle = focus;
            }
        }


        private void f_qty_Validate(object sender, GridCellValidationEventArgs e)
        {

        }


        /// <summary>
        /// Splits a GS1-style code into lot (10), manufacture date (11), expiry (17) and serial
        /// (21). renewUdi is rebuilt from those parts with parentheses and without the leading (01)
        /// part. Example: "(01)12345678901234(10)ABC(17)251231" returns true with lotno "ABC",
        /// timelimit "251231" and renewUdi "(10)ABC(17)251231".
        /// </summary>
        private bool udi_Validation(string udi, out string renewUdi, out string lotno, out string manufym, out string timelimit, out string itemseq)
        {
            bool success = true;
            renewUdi = string.Empty;
            lotno = string.Empty;
            manufym = string.Empty;
            timelimit = string.Empty;
            itemseq = string.Empty;

            string tempUdi = string.Empty;
            string tempUdi_Value = string.Empty;

            // If the input has no "<GS>" marks, one is added after the lot and serial values when
            // another "(" follows, because those two fields have variable length. In the example,
            // "(10)ABC" is followed by "(" and becomes "(10)ABC<GS>".
            if (!udi.Contains("<GS>"))
            {
                int start = 0;
                int end = 0;

                if (udi.Contains("(10)"))
                {
                    start = udi.IndexOf("(10)");
                    end = udi.IndexOf("(", start + 1, (udi.Length - (start + 1)));
                    if (end != -1)
                    {
                        string temp = udi.Substring(start, end - start);
                        udi = udi.Replace(temp, temp + "<GS>");
                    }
                }
                if (udi.Contains("(21)"))
                {
                    start = udi.IndexOf("(21)");
                    end = udi.IndexOf("(", start + 1, (udi.Length - (start + 1)));
                    if (end != -1)
                    {
                        string temp = udi.Substring(start, end - start);
                        udi = udi.Replace(temp, temp + "<GS>");
                    }
                }
            }

            // With the parentheses removed, the example reads "011234567890123410ABC<GS>17251231".
            udi = udi.Replace("(", "");
            udi = udi.Replace(")", "");

            // Codes of at least 16 characters that start with "01" carry the 2-digit AI plus a
            // 14-digit identifier, so the first 16 characters are skipped. Shorter input is parsed
            // from its start.
            if (udi.Length >= 16)
            {
                // Input of at least 16 characters that does not start with "01" is parsed whole.
                if (udi.Substring(0, 2) != "01")
                {
                    tempUdi = udi;
                }
                else
                {
                    tempUdi = udi.Substring(16, udi.Length - 16);
                }
            }
            else
            {
                tempUdi = udi;
            }

            string _lotno = string.Empty;
            string _manufym = string.Empty;
            string _timelimit = string.Empty;
            string _itemseq = string.Empty;

            int lotno_length = 0;

            // Each pass reads a two-character field code, takes its value and cuts both from the
            // front of tempUdi. The loop stops when nothing is left, or on the first error.
            while (tempUdi.Length > 0)
            {
                string checkType = tempUdi.Substring(0, 2);

                switch (checkType)
                {
                    //로트번호
                    case "10":
                        {
                            if (tempUdi.IndexOf("<GS>") != -1)
                            {
                                // The lot value runs up to "<GS>" or to the end. In the example,
                                // "<GS>" is at index 5, so the lot is "ABC".
                                lotno_length = tempUdi.IndexOf("<GS>");
                            }
                            else
                            {
                                lotno_length = tempUdi.Length;
                            }
                            _lotno = tempUdi.Substring(2, lotno_length - 2);

                            if (_lotno.Length > 20)
                            {
                                success = false;
                                MsgBox.ShowError("로트번호가 너무 깁니다.");
                                // This break leaves only the switch. The check after the switch
                                // then returns false.
                                break;
                            }

                            if (tempUdi.IndexOf("<GS>") == -1)
                            {
                                tempUdi = tempUdi.Substring(_lotno.Length + 2, tempUdi.Length - (_lotno.Length + 2));
                            }
                            else
                            {
                                // Six characters are skipped: two for the field code and four for
                                // "<GS>". In the example this leaves "17251231".
                                tempUdi = tempUdi.Substring(_lotno.Length + 6, tempUdi.Length - (_lotno.Length + 6));
                            }
                            tempUdi_Value += "(10)" + _lotno;
                            break;
                        }
                    //제조일자
                    case "11":
                        {
                            // Dates are six digits YYMMDD, prefixed with "20" for the check.
                            // "251231" is checked as "2025-12-31".
                            _manufym = tempUdi.Substring(2, 6);
                            DateTime temp;
                            if (DateTime.TryParse("20" + _manufym.Substring(0, 2) + "-" + _manufym.Substring(2, 2) + "-" + _manufym.Substring(4, 2), out temp))
                            {
                                tempUdi = tempUdi.Substring(_manufym.Length + 2, tempUdi.Length - (_manufym.Length + 2));
                                tempUdi_Value += "(11)" + _manufym;
                                break;
                            }
                            else
                            {
                                success = false;
                                MsgBox.ShowError("제조연월 일자 형식이 잘못되었습니다.");
                                break;
                            }
                        }
                    //사용기한 
                    case "17":
                        {
                            _timelimit = tempUdi.Substring(2, 6);
                            DateTime temp;
                            if (DateTime.TryParse("20" + _timelimit.Substring(0, 2) + "-" + _timelimit.Substring(2, 2) + "-" + _timelimit.Substring(4, 2), out temp))
                            {
                                tempUdi = tempUdi.Substring(_timelimit.Length + 2, tempUdi.Length - (_timelimit.Length + 2));
                                tempUdi_Value += "(17)" + _timelimit;
                                break;
                            }
                            else
                            {
                                success = false;
                                MsgBox.ShowError("사용기한 일자 형식이 잘못되었습니다.");
                                break;
                            }
                        }
                    //일련번호
                    case "21":
                        {
                            // The serial number follows the same end-mark and 20-character rules
                            // as the lot number.
                            if (tempUdi.IndexOf("<GS>") != -1)
                            {
                                lotno_length = tempUdi.IndexOf("<GS>");
                            }
                            else
                            {
                                lotno_length = tempUdi.Length;
                            }
                            _itemseq = tempUdi.Substring(2, lotno_length - 2);

                            if (_itemseq.Length > 20)
                            {
                                success = false;
                                MsgBox.ShowError("일련번호가 너무 깁니다.");
                                break;
                            }

                            if (tempUdi.IndexOf("<GS>") == -1)
                            {
                                tempUdi = tempUdi.Substring(_itemseq.Length + 2, tempUdi.Length - (_itemseq.Length + 2));
                            }
                            else
                            {
                                tempUdi = tempUdi.Substring(_itemseq.Length + 6, tempUdi.Length - (_itemseq.Length + 6));
                            }
                            tempUdi_Value += "(21)" + _itemseq;
                            break;
                        }
                    default:
                        {
                            // Any field code other than 10, 11, 17 or 21 stops parsing with an
                            // error.
                            MsgBox.ShowError("잘못 기입된 값이 있습니다. udi를 확인해주시기 바랍니다.");
                            success = false;
                            break;
                        }
                }
                if (success == false) return success;
            }
            // The out values are set only on success. On failure they stay as the empty strings
            // set at the start.
            lotno = _lotno;
            manufym = _manufym;
            timelimit = _timelimit;
            itemseq = _itemseq;
            renewUdi = tempUdi_Value;
            return true;
        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the initial selection, as in cmbHideData_SelectionChanged.
            if (e.RemovedItems.Count == 0) return;

            RefreshSheet();
        }

        private void chkInclueZero_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox state is saved first, so that the form config holds it when the form
            // closes and when it is next opened.
            m_cfgForm.SetValue("현재고0포함", chkInclueZero.IsChecked.ToString());

            // This runs the dataGrid1 query again. When that query returns rows, dataGrid2 and
            // dataGrid3 are cleared, and the new setting applies the next time dataGrid2 is
            // loaded.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

        }
    }

}
