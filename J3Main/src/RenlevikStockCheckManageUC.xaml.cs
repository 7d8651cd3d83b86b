/*
 * Shows, for products that carry a device identifier, their current stock per storehouse beside
 * the summed quantity of their device-code stock entries, and lets the user edit one product's
 * entries in a second grid. Filters and search build the upper query in RefreshSheet from
 * GetProductSQL. Double-clicking an upper row stores it in m_udiRow and loads that product's
 * entries for the same office and storehouse through RefreshSheet_UDI, which adds a blank row for
 * new input. Lower-grid edits go first through udi_validate, which completes and normalizes the
 * code with the shared ModRenlevik reader, then through Grid_CellValueChanged. That handler
 * deletes, inserts or updates the entry, adjusts the upper row's total and reloads the lower grid,
 * so a double-click must come before any lower-grid edit.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjWpfControls;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class RenlevikStockCheckManageUC : MdiChildCommon
    {
        /// <summary>
        /// Device identifier of the upper row last double-clicked. Its length is passed to ReadUDI
        /// in both udi_validate and the code branch of Grid_CellValueChanged. It stays empty until
        /// the first double-click.
        /// </summary>
        string selectedudi_di = string.Empty;
        /// <summary>
        /// Upper-grid row last double-clicked. It supplies the office and storehouse for GetUdiSQL
        /// and for every save, and its udiqty cell is adjusted after quantity saves. It is null
        /// until the first double-click, so lower-grid loads and saves depend on that click.
        /// </summary>
        private DataRowView m_udiRow;
        private DbObject.UdiStockTable m_dbObject;
        /// <summary>
        /// m_dtTable backs the upper product grid and m_dtTable2 backs the lower entry grid. Each
        /// reload replaces the whole table.
        /// </summary>
        private DataTable m_dtTable, m_dtTable2;
        /// <summary>
        /// m_cfgForm holds per-user form settings such as the search box setup and the zero-stock
        /// checkbox. m_cfgGrid holds the upper grid's layout.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm, m_cfgGrid;
        /// <summary>
        /// Count of product_m rows with a code above zero, taken once when the content is first
        /// rendered.
        /// </summary>
        private int m_countAll;
        /// <summary>
        /// Shared reader instance. Each ReadUDI call leaves its parsed lot, manufacture date,
        /// expiry, serial and normalized result in this object, and the saves below read those
        /// fields. A save therefore uses whatever the most recent ReadUDI call parsed.
        /// </summary>
        public BaseClasses.ModRenlevik m_modmdeq;

        #region 초기화
        public RenlevikStockCheckManageUC()
        {
            InitializeComponent();
            
            m_dbObject = new DbObject.UdiStockTable();
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // The grid config is keyed by the form config's ID, so the form config has to be read
            // first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_modmdeq = BaseClasses.ModRenlevik.Instance;
        }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // Sets up the combos, search box and columns before the first product query runs.
            if (InitControls() == false)
            {
                Close();
            }
            RefreshSheet();
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // Without view permission the screen closes before anything else is set up.
            if (GVar.Auth.CheckAuth(GetType().Name, DbObject.AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                Close();
                return;
            }

            // Without input permission, the date, quantity and code columns of the lower grid
            // become read-only, so none of the edit paths in Grid_CellValueChanged can start.
            if (GVar.Auth.CheckAuth(GetType().Name, DbObject.AuthorityType.INPUT, false, true, true) == false)
            {
                dataGrid2.Columns["dealdate"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGrid2.Columns["f_qty"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGrid2.Columns["udi"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            }

            m_countAll = GVar.Db.GetRowCount("product_m", "code > 0");
        }
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the form settings and the upper grid's layout as the screen closes.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // F5, F7 and F8 act only with no modifier held. They go through PerformClick so
                // the buttons' own handlers, including the print permission check, run.
                case Key.F5: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) Modules.ControlsUtil.PerformClick(btnQuery); break;
                case Key.F7: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) Modules.ControlsUtil.PerformClick(btnPrint); break;
                case Key.F8: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) Modules.ControlsUtil.PerformClick(btnExcel); break;
            }
        }

        /// <summary>
        /// Needs the print permission value. It prints the upper grid only, in landscape, with the
        /// screen title and the login user's office name in the header.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            //인쇄권한 체크
            if (GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE) == false)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent a = new MjDataGridPrintContent();
            a.Header.Title = Title;
            a.Header.LeftText = GVar.LoginUser.OfficeName;
            a.IsLandscape = true;
            dataGrid1.PrintDialog(a);
        }
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Only the upper product grid is exported.
            GMod.ExportToExcel(dataGrid1);
        }
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            Modules.ControlsUtil.PerformClick(btnQuery);
        }
        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change with no removed item is the first selection made while the combo is filled,
            // so only later user changes re-query.
            if (e.RemovedItems.Count == 0) return;
            Modules.ControlsUtil.PerformClick(btnQuery);
        }
        /// <summary>
        /// Returns false only when LoadedCommon fails. Otherwise it fills every filter combo with
        /// an ALL entry on top, preselecting the login user's office and storehouse, and then
        /// configures the search box and grid.
        /// </summary>
        private bool InitControls()
        {
            if (LoadedCommon(m_cfgForm) == false)
                return false;

            // Category values are later matched as a prefix of pc.code2.
            Modules.FillComboBoxUtil.Fill(cmbProductCategory, DbObject.ProductCategoryTable.GetFillComboBoxData(true, -1),
                Modules.FillComboBoxUtil.TopItemType.ALL);

            Modules.FillComboBoxUtil.Fill(cmbOffice, DbObject.OfficesTable.GetFillComboBoxData(), Modules.FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            // The storehouse list starts limited to the login user's office.
            // cmbOffice_SelectionChanged refills it when the office changes.
            Modules.FillComboBoxUtil.Fill(cmbStoreHouses, DbObject.StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode), Modules.FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);

            Modules.FillComboBoxUtil.Fill(cmbMaker, DbObject.ProductMakerTable.GetFillComboBoxData(), Modules.FillComboBoxUtil.TopItemType.ALL);

            //검색
            ArrayList list = new ArrayList();
            // Each search item pairs a column expression, which searchManageBox.GetSQL puts into
            // the WHERE clause in RefreshSheet, with a caption. The last item covers all nine
            // barcode columns at once.
            list.Add(new UserControls.SearchManageBox.SearchItem("m.code1", Properties.Resources.Str00270, true));
            list.Add(new UserControls.SearchManageBox.SearchItem("m.code2", Properties.Resources.Str00085, false));
            list.Add(new UserControls.SearchManageBox.SearchItem("m.name", Properties.Resources.Str00086, false));
            list.Add(new UserControls.SearchManageBox.SearchItem("m.norm", Properties.Resources.Str00083, false));
            list.Add(new UserControls.SearchManageBox.SearchItem("m.remarks", Properties.Resources.Str00126, false));
            list.Add(new UserControls.SearchManageBox.SearchItem("m.pce_bcode1, " +
                "m.pce_bcode2, " +
                "m.pce_bcode3, " +
                "m.box_bcode1, " +
                "m.box_bcode2, " +
                "m.box_bcode3, " +
                "m.bowl_bcode1, " +
                "m.bowl_bcode2, " +
                "m.bowl_bcode3", Properties.Resources.Str00082, false));
            searchManageBox.Setting(list, 4, m_cfgForm);
            searchLimitBox.Setting(m_cfgForm);

            // Restores the zero-stock checkbox from the form config, defaulting to unchecked.
            // chkInclueZero_Click writes the value back.
            chkInclueZero.IsChecked = bool.Parse(m_cfgForm.GetValue("현재고0포함", false.ToString()));

            InitSpread();
            return true;
        }
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
            
            // Both employee columns in the upper grid show names from the same employee lookup
            // list.
            cmbColDataCreator.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // The qty column uses the configured number of quantity decimals.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
        }
        #endregion
        private void cmbHiddenProduct_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the selection made when the combo is first filled.
            if (e.RemovedItems.Count == 0) return;
            RefreshSheet();
        }

        #region RefreshSheet
        /// <summary>
        /// Combines the base query from GetProductSQL with the filters, then grouping, ordering and
        /// an optional row limit, and binds the result to the upper grid. The lower grid is emptied
        /// only when the result has rows.
        /// </summary>
        private void RefreshSheet()
        {
            string sql = string.Empty, where = "";
            sql = GetProductSQL();
            if (m_dtTable != null)
                m_dtTable = null;
            // Unbinding first leaves the grid empty if the query below throws.
            dataGrid1.ItemsSource = null;

            // SelectedIndex 0 is the ALL entry. Category matching is by prefix, so a selected
            // value "01" also matches code2 "0102". Single quotes are doubled before being placed
            // in the literal.
            if (cmbProductCategory.SelectedIndex > 0)
            {
                sql = sql + " AND pc.code2 LIKE " +
                    "'" + Convert.ToString(cmbProductCategory.SelectedValue).Replace("'", "''") + "%'";
            }
            if (cmbMaker.SelectedIndex > 0)
            {
                // Maker codes are also matched as a prefix.
                sql = sql + " AND m.maker_code like " +
                    "'" + Convert.ToString(cmbMaker.SelectedValue).Replace("'", "''") + "%'";
            }
            if (searchManageBox.IsEmpty() == false)
                sql = sql + " AND (" + searchManageBox.GetSQL() + ")";

            // Index 0 means no filter, index 1 adds hidden = 0 and index 2 adds hidden = 1.
            if (cmbHiddenProduct.SelectedIndex > 0)
                sql += string.Format(" AND m.hidden = {0}", cmbHiddenProduct.SelectedIndex - 1);

            // Every filter is appended with AND after the WHERE from GetProductSQL, so it must
            // come before the GROUP BY added next.
            sql += (" AND m.set_yn = 0");
            // Gives one row per product and storehouse, and udiqty becomes the sum of c_qty over
            // that product's entries in that storehouse. For example, entries of 5 and -2 in one
            // storehouse show as 3.
            sql += " GROUP BY us.pcode, s.code";
            sql += " ORDER BY m.code, s.code";
            // When the limit box is checked, MakeSqlLimit applies its row count to the finished
            // statement.
            if (searchLimitBox.IsChecked) sql = GVar.Db.MakeSqlLimit(sql, searchLimitBox.GetIntValue());

            try
            {
                // On failure GMod.ExceptionCommon reports the error and the upper grid stays
                // unbound.
                m_dtTable = GVar.Db.GetDataTable(sql);
                dataGrid1.ItemsSource = m_dtTable;
                dataGrid1.EndDataUpdate();
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }
            if (m_dtTable.Rows.Count == 0)
            {
                // An empty result shows a floating message and stops here.
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false);
                return;
            }
            else if (m_dtTable.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }

            // The lower grid's entries belonged to a row of the previous result, so it is unbound.
            m_dtTable2 = null;
            dataGrid2.ItemsSource = null;
            dataGrid2.EndDataUpdate();
        }

        #endregion

        /// <summary>
        /// Empty or null gives 0. Numeric text is parsed, so "12" gives 12. "True" gives 1, and any
        /// other text gives 0 because a failed TryParse leaves the result at 0.
        /// </summary>
        private int ConvertInt(string value)
        {
            int returnInt = 0;
            if (value == null || value.Length == 0) return 0;
            if (!int.TryParse(value, out returnInt))
            {
                if (value == "True")
                {
                    returnInt = 1;
                }
                else if (value == "False")
                {
                    returnInt = 0;
                }
            }

            return returnInt;
        }

        /// <summary>
        /// Builds the SELECT, FROM and WHERE part of the upper query without filters, grouping or
        /// ordering. RefreshSheet appends those.
        /// </summary>
        private string GetProductSQL()
        {
            string sql = "SELECT m.code, m.code1, m.code2, m.name, m.norm," +
                " m.remarks, mk.name AS maker, m.udi_di, sc.qty, s.name AS sname, SUM(us.c_qty) AS udiqty, sc.ocode, sc.scode";

            sql += " FROM product_m AS m";
            sql += " INNER JOIN product_category as pc ON (pc.code = m.prod_cate_code )";
            // The office and storehouse conditions go inside this join's ON clause, so only stock
            // rows of the chosen office and storehouse are joined.
            sql += " INNER JOIN stock_current AS sc ON (m.code = sc.pcode";
            // Only a positive selected office code adds an office condition.
            if ((int)cmbOffice.SelectedValue > 0)
                sql = sql + " AND sc.ocode = " + cmbOffice.SelectedValue.ToString();
            // The storehouse combo is refilled when the office changes, so its value is checked
            // for null before the cast.
            if (cmbStoreHouses.SelectedValue != null && (int)cmbStoreHouses.SelectedValue > 0)
                sql = sql + " AND sc.scode = " + cmbStoreHouses.SelectedValue.ToString();
            
            // Closes the stock join's condition, which may have been extended above.
            sql += ")";
            // Entries are joined on both product and storehouse, so each stock row only sums
            // entries of its own storehouse.
            sql += " INNER JOIN storehouses AS s ON (sc.scode = s.code)";
            sql += " INNER JOIN udi_stock AS us ON (m.code = us.pcode AND s.code = us.scode)";
            // A left join keeps products that have no maker; their maker column is null.
            sql += " LEFT JOIN product_maker AS mk ON (mk.code = m.maker_code)";

          
            sql += " WHERE";
            // Only products that have a device identifier are listed.
            sql += " m.udi_di != ''";
            // A null (indeterminate) checkbox counts as unchecked. Without the option, entries
            // with c_qty 0 are dropped before summing, so a product appears only if it has at
            // least one nonzero entry in that storehouse.
            if (chkInclueZero.IsChecked != true)
            {
                sql += " AND us.c_qty != 0";
            }
            return sql;
        }
        /// <summary>
        /// Selects entries of in_type 3 for the office and storehouse of m_udiRow. RefreshSheet_UDI
        /// adds the product condition and ordering. Every save in this class also passes 3 as the
        /// entry type.
        /// </summary>
        private string GetUdiSQL()
        {
            string sql = "SELECT midx, dealdate, a.f_qty, udi, pcode, cur_qty_created, ocode, scode FROM udi_stock AS a";
            sql += " WHERE";
            sql += " a.in_type = 3";
            sql += " AND a.ocode = " + m_udiRow.Row["ocode"];
            sql += " AND a.scode = " + m_udiRow.Row["scode"];

            return sql;
        }        

        private void Grid_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // Nothing is saved when the edit left the value unchanged.
            if (e.OldValue == e.Value) return;
            DataRow row = ((DataRowView)e.Row).Row;

            // A row whose cur_qty_created is anything but "0" is locked: any edit is rolled back
            // with an error. The blank input row is created with 0, so it is always editable.
            if (!m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["cur_qty_created"].ToString().Equals("0"))
            {
                MjLib.MsgBox.ShowError("확정된 상품은 수정할 수 없습니다.");
                row.RejectChanges();
                return;
            }
            // A code edit has three cases. Clearing a saved row deletes its entry, editing the
            // blank row (midx 0) inserts a new entry, and editing a saved row updates it.
            if (e.Column.FieldName == "udi")
            {
                // A non-empty code shorter than five characters stops here with an error.
                if (e.Value.ToString().Length != 0 && e.Value.ToString().Length < 5)
                {
                    MjLib.MsgBox.ShowError("입력하신 UDI 길이가 너무 짧습니다.(5자 이상)");
                    return;
                }
                // A saved row whose code is cleared needs delete permission; without it the row is
                // rolled back.
                if (Convert.ToInt32(row["midx"]) != 0 &&
                    e.Value.ToString().Equals(""))
                {
                    if (GVar.Auth.CheckAuth(GetType().Name, DbObject.AuthorityType.DEL, false, true, true) == false)
                    {
                        row.RejectChanges();
                        return;
                    }

                    // The flag passed to DBDelete is true for rows with a negative quantity, as in
                    // udi_validate. The cast requires f_qty to hold a double.
                    if ((double)row["f_qty"] < 0)
                    {
                        DbObject.UdiStockTable.DBDelete(GVar.Db, Convert.ToInt32(row["midx"]), true);
                    }
                    else
                    {
                        DbObject.UdiStockTable.DBDelete(GVar.Db, Convert.ToInt32(row["midx"]), false);
                    }

                    // Reloading rebuilds the lower grid from the database and puts focus back on
                    // the edited row handle.
                    RefreshSheet_UDI(Convert.ToInt32(row["pcode"]), e.RowHandle);
            
                }
                else if (Convert.ToInt32(row["midx"]) == 0)
                {
                    //UDI 분석
                    m_modmdeq.ReadUDI(row["udi"].ToString(), BizMode.BUY, selectedudi_di.Length);

                    // ReadUDI has just refreshed the shared lot, date and serial fields. With a
                    // zero quantity nothing is saved yet, and the row is stored later when a
                    // quantity is entered through the f_qty branch.
                    if (Convert.ToDouble(row["f_qty"]) == 0) return; //수량이 0이면 pass

                    // Inserts a new entry with the product, the office and storehouse from
                    // m_udiRow, today's date, the code, the quantity, midx 0 and the fields parsed
                    // by ReadUDI.
                    if (DbObject.UdiStockTable.DBInsertOrUpdate(GVar.Db, 3,
                    m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["pcode"].ToString(),
                    m_udiRow.Row["ocode"].ToString(),
                    m_udiRow.Row["scode"].ToString(),
                    DateTime.Now.ToString("yyyy-MM-dd"),
                    m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["udi"].ToString(),
                    Convert.ToDouble(m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["f_qty"]),
                    int.Parse(m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["midx"].ToString()),
                    m_modmdeq.m_lotno,
                    m_modmdeq.m_manufym,
                    m_modmdeq.m_timelimit,
                    m_modmdeq.m_itemseq,
                    "",
                    false))
                    {
                        RefreshSheet_UDI(Convert.ToInt32(row["pcode"]), e.RowHandle);
                        
                    }

                   
                }
                else
                {
                    // udi_validate has already run ReadUDI on the new code, so the parsed fields
                    // match it. The saved row is updated under its own midx with today's date.
                    if (DbObject.UdiStockTable.DBInsertOrUpdate(GVar.Db, 3,
                        m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["pcode"].ToString(),
                        m_udiRow.Row["ocode"].ToString(),
                        m_udiRow.Row["scode"].ToString(),
                        DateTime.Now.ToString("yyyy-MM-dd"),
                        m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["udi"].ToString(),
                        Convert.ToDouble(m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["f_qty"]),
                        int.Parse(m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["midx"].ToString()),
                        m_modmdeq.m_lotno,
                        m_modmdeq.m_manufym,
                        m_modmdeq.m_timelimit,
                        m_modmdeq.m_itemseq,
                        "",
                        false)
                        )
                    {

                        RefreshSheet_UDI(Convert.ToInt32(row["pcode"]), e.RowHandle);
                    }
                }

            }
            else if (e.Column.FieldName == "f_qty")
            {
                // A negative quantity is an outgoing entry. The user must pick a matching stock
                // entry in RenlevikStockList. Cancelling restores the old quantity and saves nothing.
                if (e.Value.ToString().Contains("-"))
                {
                    // row2 is the edited row. Its product and new negative quantity, with
                    // m_udiRow's office and storehouse, are handed to the picker window.
                    int RowHandle = e.RowHandle;
                    var row2 = (dataGrid2.GetRow(RowHandle) as DataRowView);
                    RenlevikStockList ps = new RenlevikStockList(Int32.Parse(row2["pcode"].ToString()), Double.Parse(row2["f_qty"].ToString()),Convert.ToInt32(m_udiRow.Row["ocode"]), Convert.ToInt32(m_udiRow.Row["scode"]));
                    ps.Owner = Owner;
                    bool? result = ps.ShowDialog();

                    if (result != true)
                    {
                        row2["f_qty"] = e.OldValue;
                        return;
                    }
                    // The picked entry's code is written into the row. If the picker returned an
                    // empty code, nothing is saved.
                    row2["udi"] = ps.resultUdi;

                    if (m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["udi"].ToString() == string.Empty) return;

                    if (Convert.ToInt32(row["midx"]) != 0 &&
                        e.Value.ToString().Equals("0"))
                    {
                        if (DbObject.UdiStockTable.DBDelete(GVar.Db, Convert.ToInt32(row["midx"]), true))
                        {
                            RefreshSheet_UDI(Convert.ToInt32(row["pcode"]), e.RowHandle);
                        }
                    }

                    // Suspends lower-grid updates during the save. The matching EndDataUpdate runs
                    // at the end of the handler.
                    dataGrid2.BeginDataUpdate();
                    // Saves the outgoing entry with the picked entry's midx and true as the final
                    // argument. Lot and date fields come from the last ReadUDI call.
                    if (DbObject.UdiStockTable.DBInsertOrUpdate(GVar.Db, 3,
                           m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["pcode"].ToString(),
                    m_udiRow.Row["ocode"].ToString(),
                    m_udiRow.Row["scode"].ToString(),
                    DateTime.Now.ToString("yyyy-MM-dd"),
                    m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["udi"].ToString(),
                    Convert.ToDouble(m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["f_qty"]),
                    int.Parse(m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["midx"].ToString()),
                    ps.resultMidx.ToString(),
                    m_modmdeq.m_lotno,
                    m_modmdeq.m_manufym,
                    m_modmdeq.m_timelimit,
                    m_modmdeq.m_itemseq, true))
                    {
                        // The upper row's total moves by the change in quantity. For example,
                        // udiqty 10, old 0 and new -3 gives 7. AcceptChanges keeps the adjusted
                        // cell from counting as a pending edit.
                        dataGrid1.BeginDataUpdate();
                        m_udiRow.Row["udiqty"] =
                            (Convert.ToDouble(m_udiRow.Row["udiqty"])) + Convert.ToDouble(e.Value) - Convert.ToDouble(e.OldValue);
                        dataGrid1.EndDataUpdate();
                        m_dtTable.AcceptChanges();
                        RefreshSheet_UDI(Convert.ToInt32(row["pcode"]), e.RowHandle);
                    }
                        
                }
                else if (e.OldValue.ToString().Contains("-"))
                {
                    // Old quantity negative, new quantity not. The outgoing entry is deleted, and
                    // savedMidx becomes 0 after a successful delete so the save below inserts a
                    // new entry instead of updating the removed one.
                    int savedMidx = Convert.ToInt32(row["midx"]);
                    if (Convert.ToInt32(row["midx"]) != 0)
                    {
                        if (GVar.Auth.CheckAuth(GetType().Name, DbObject.AuthorityType.DEL, false, true, true) == false)
                        {
                            row.RejectChanges();
                            return;
                        }

                        if (DbObject.UdiStockTable.DBDelete(GVar.Db, Convert.ToInt32(row["midx"]), true))
                        {
                            savedMidx = 0;
                            RefreshSheet_UDI(Convert.ToInt32(row["pcode"]), e.RowHandle);
                        }
                    
                    }

                    // After the delete, a new quantity of 0 or a row without a code leaves nothing
                    // more to save.
                    if (e.Value.ToString().Equals("0")) return;
                    if (row["udi"].ToString() == string.Empty) return;
                    dataGrid2.BeginDataUpdate();
                    // Builds the save from the edited row's own values and savedMidx.
                    if (DbObject.UdiStockTable.DBInsertOrUpdate(GVar.Db, 3,
                    row["pcode"].ToString(),
                    m_udiRow.Row["ocode"].ToString(),
                    m_udiRow.Row["scode"].ToString(),
                    DateTime.Now.ToString("yyyy-MM-dd"),
                    row["udi"].ToString(),
                    Convert.ToDouble(row["f_qty"]),
                    savedMidx,
                    row["midx"].ToString(),
                    m_modmdeq.m_lotno,
                    m_modmdeq.m_manufym,
                    m_modmdeq.m_timelimit,
                    m_modmdeq.m_itemseq,
                    false))
                    {
                        // Adjusts the upper total by the same difference. For example, udiqty 7,
                        // old -3 and new 2 gives 12.
                        dataGrid1.BeginDataUpdate();
                        m_udiRow.Row["udiqty"] =
                            (Convert.ToDouble(m_udiRow.Row["udiqty"])) + Convert.ToDouble(e.Value) - Convert.ToDouble(e.OldValue);
                        dataGrid1.EndDataUpdate();
                        m_dtTable.AcceptChanges();
                        RefreshSheet_UDI(Convert.ToInt32(row["pcode"]), e.RowHandle);
                       
                    }
                    
                    
                }
                else
                {
                    // If the quantity changed between non-negative values, setting it to 0 deletes
                    // the saved entry; otherwise the row is saved with its current values.
                    if (m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["udi"].ToString() == string.Empty) return;
                    // A saved row set to 0 is deleted with the non-negative flag, and the handler
                    // returns before the grid update block.
                    if (Convert.ToInt32(row["midx"]) != 0 &&
                        e.Value.ToString().Equals("0"))
                    {
                        if (DbObject.UdiStockTable.DBDelete(GVar.Db, Convert.ToInt32(row["midx"]), false))
                        {
                            RefreshSheet_UDI(Convert.ToInt32(row["pcode"]), e.RowHandle);
                        }
                        return;
                    }

                    // Saves the non-negative quantity under the row's midx; a blank row with midx
                    // 0 is inserted as a new entry.
                    dataGrid2.BeginDataUpdate();
                    if (DbObject.UdiStockTable.DBInsertOrUpdate(GVar.Db, 3,
                    m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["pcode"].ToString(),
                    m_udiRow.Row["ocode"].ToString(),
                    m_udiRow.Row["scode"].ToString(),
                    DateTime.Now.ToString("yyyy-MM-dd"),
                    m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["udi"].ToString(),
                    Convert.ToDouble(m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["f_qty"]),
                    int.Parse(m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["midx"].ToString()),
                    row["midx"].ToString(),
                    m_modmdeq.m_lotno,
                    m_modmdeq.m_manufym,
                    m_modmdeq.m_timelimit,
                    m_modmdeq.m_itemseq,
                    false))
                    {
                        // Adjusts the upper total by the change. For example, udiqty 12, old 2 and
                        // new 5 gives 15.
                        dataGrid1.BeginDataUpdate();
                        m_udiRow.Row["udiqty"] =
                             (Convert.ToDouble(m_udiRow.Row["udiqty"])) + Convert.ToDouble(e.Value) - Convert.ToDouble(e.OldValue);
                        dataGrid1.EndDataUpdate();
                        m_dtTable.AcceptChanges();
                        RefreshSheet_UDI(Convert.ToInt32(row["pcode"]), e.RowHandle);
                      
                    }
                }
            }
            else if (e.Column.FieldName == "dealdate")
            {
                // A date that cannot be parsed is rolled back with an error.
                DateTime dteMakingDateTime;
                if (!DateTime.TryParse(e.Value.ToString(), out dteMakingDateTime))
                {
                    MjLib.MsgBox.ShowError("일자 형식이 잘못되었습니다.");
                    row.RejectChanges();
                    return;
                }

                // Only saved rows store the new date, formatted yyyy-MM-dd. The blank row keeps
                // its date only in the grid, and every other save in this handler passes today's
                // date instead.
                if (Convert.ToInt32(row["midx"]) != 0)
                {
                    if (DbObject.UdiStockTable.DBInsertOrUpdate(GVar.Db, 3,
                    m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["pcode"].ToString(),
                    m_udiRow.Row["ocode"].ToString(),
                    m_udiRow.Row["scode"].ToString(),
                    dteMakingDateTime.ToString("yyyy-MM-dd"),
                    m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["udi"].ToString(),
                    Convert.ToDouble(m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["f_qty"]),
                    int.Parse(m_dtTable2.Rows[dataGrid2.GetListIndexByRowHandle(e.RowHandle)]["midx"].ToString()),
                    m_modmdeq.m_lotno,
                    m_modmdeq.m_manufym,
                    m_modmdeq.m_timelimit,
                    m_modmdeq.m_itemseq,
                    "",
                    false))
                    {
                        RefreshSheet_UDI(Convert.ToInt32(row["pcode"]), e.RowHandle);

                    }

                    
                }
            }
            else
            {
                // Other columns are not saved and skip the closing grid update.
                return;
            }
            // Ends the update block started by the branches above. AcceptChanges marks the lower
            // rows unchanged so a later RejectChanges cannot undo these edits.
            dataGrid2.EndDataUpdate();
            m_dtTable2.AcceptChanges();
        }
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            // Ignores the fill-time selection and then re-queries.
            RefreshSheet();
        }
        private void cmbMaker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A maker change does not re-query; the new maker filter applies at the next query.
            if (e.RemovedItems.Count == 0) return;
        }

        private void GridView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Delete outside an open editor, in an editable quantity or price column, writes 0.0
            // into the focused cell and redraws the row.
            if (e.Key == Key.Delete &&
                dataview.ActiveEditor == null &&
                dataGrid2.CurrentColumn.AllowEditing != DevExpress.Utils.DefaultBoolean.False)
            {
                if (dataGrid2.CurrentColumn.FieldName.Equals("f_qty") ||
                     dataGrid2.CurrentColumn.FieldName.Equals("price"))
                {
                    dataGrid2.SetCellValue(dataGrid2.View.FocusedRowHandle, dataGrid2.CurrentColumn.FieldName, 0.0);
                    dataGrid2.RefreshRow(dataGrid2.View.FocusedRowHandle);
                }
            }

            // Enter in the price column, on any row but the last visible one, moves to the next
            // row. The cursor goes to cur_qty_udi when that column is visible, otherwise to f_qty,
            // and Handled stops the grid's own Enter handling.
            if (e.Key == Key.Return &&
                dataGrid2.CurrentColumn == dataGrid2.Columns["price"] &&
                dataGrid2.View.FocusedRowHandle != dataGrid2.VisibleRowCount - 1)
            {
                dataGrid2.View.MoveNextRow();

                if (dataGrid2.Columns["cur_qty_udi"].Visible)
                    dataGrid2.CurrentColumn = dataGrid2.Columns["cur_qty_udi"];
                else
                    dataGrid2.CurrentColumn = dataGrid2.Columns["f_qty"];
                e.Handled = true;
            }    
        }
        private void dataview_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
        {
        }

        private void btnMaker_S_Click(object sender, RoutedEventArgs e)
        {
            // When the maker window closes with OK, the combo is refilled keeping the current
            // selection, and the returned code is selected.
            ProductMakerManageWindow f = new ProductMakerManageWindow(ProductMakerOrUnit.MAKER_MANGE, true);
            f.Owner = Owner;
            if (f.ShowDialog() == true)
            {
                Modules.FillComboBoxUtil.Fill(cmbMaker, DbObject.ProductMakerTable.GetFillComboBoxData(), Modules.FillComboBoxUtil.TopItemType.ALL, cmbMaker.SelectedValue);
                cmbMaker.SelectedValue = f.Code_Result;
            }
        }
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // Selects the picked category and re-queries.
            ProductCategoryPopUpWindow f = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            f.Owner = Owner;
            if (f.ShowDialog() == true)
            {
                cmbProductCategory.SelectedValue = f.Code2_Sub_Result;
                RefreshSheet();
            }
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Refills the storehouse list for the new office, preselecting the login user's
            // storehouse; this handler does not re-query itself.
            if (e.RemovedItems.Count == 0) return;

            Modules.FillComboBoxUtil.Fill(cmbStoreHouses, DbObject.StoreHousesTable.GetFillComboBoxData((int)cmbOffice.SelectedValue), Modules.FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);
        }
        /// <summary>
        /// Runs before a lower-grid code edit is committed. It completes a partial code with the
        /// product's device identifier, then lets ReadUDI normalize it into the editor.
        /// </summary>
        private void udi_validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            DataRow row = ((DataRowView)e.Row).Row;
            // A null value becomes an empty string so the later string tests do not fail.
            string inputData = e.Value == null ? string.Empty : e.Value.ToString();
            string query = string.Empty;
            // A cleared cell deletes the stored entry for this row right away, before any edit
            // event runs, if the user has delete permission.
            if (e.Value == null)
            {
                dataGrid1.isCellValueChangedNotEvent = false;
                if (GVar.Auth.CheckAuth(GetType().Name, DbObject.AuthorityType.DEL, false, true, true) == false)
                    return;
                // The negative-quantity flag matches the one used in the code branch of
                // Grid_CellValueChanged.
                DbObject.UdiStockTable.DBDelete(GVar.Db, Convert.ToInt32(row["midx"]), (double)row["f_qty"] < 0);
                return;
            }

            // Input of four characters or fewer, or input not starting with "(01)", "01", "+" or
            // "=/", counts as partial. The length test comes first, so the Substring calls never
            // see fewer than five characters.
            if (inputData.Length <= 4 ||
                (!inputData.Substring(0, 4).Equals("(01)") && !inputData.Substring(0, 2).Equals("01")
                && !inputData.Substring(0, 1).Equals("+") && !inputData.ToString().Substring(0, 2).Equals("=/")))
            {
                //의료기기 매칭 되었는지 확인 후 매칭 안되었으면 코드 완성 못하게 수정
                query = "SELECT a.udi_di, a.uselotno, a.useitemseq, a.usemanufym, a.usetimelimit FROM product_m AS a WHERE a.code = " + row["pcode"].ToString();
                // Looks up the edited row's product to get its device identifier.
                DataRow udirow = GVar.Db.GetDataRow(query);

                if (udirow != null && !udirow["udi_di"].ToString().Equals(""))
                {
                    // For example, identifier ABC and input "(10)L1" become "(01)ABC(10)L1".
                    inputData = "(01)" + udirow["udi_di"].ToString() + inputData; //01자동완성
                    dataGrid2.View.ActiveEditor.EditValue = inputData;
                }
                else
                {
                    // A product without a device identifier cannot be completed. The message is
                    // shown and the editor closes without processing the value.
                    MessageBox.Show("의료기기 매칭이 안된 상품은 자동완성기능을 사용할 수 없습니다. 전체 표준코드를 입력해주세요.");
                    dataGrid2.View.HideEditor();
                    return;
                }
            }
            
            // On success the editor receives the reader's normalized code; on failure the editor
            // closes.
            if (m_modmdeq.ReadUDI(inputData, BizMode.BUY, selectedudi_di.Length))
            {
                dataGrid2.View.ActiveEditor.EditValue = m_modmdeq.m_result;
            }
            else
            {
                dataGrid2.View.HideEditor();
                return;
            }
        }
        private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Uses the selected upper row. It remembers its identifier and the row itself before
            // loading its entries, since GetUdiSQL and all saves read m_udiRow.
            var row2 = (dataGrid1.SelectedItem as DataRowView);
            if (row2 == null || row2["code"] == null) return;
            selectedudi_di = row2["udi_di"].ToString();
            m_udiRow = row2;
            RefreshSheet_UDI(Convert.ToInt32(row2["code"]));
        }

        /// <summary>
        /// Reloads the device-code entries of one product for the site and storehouse of the row
        /// last double-clicked in the upper grid. This throws if no row was double-clicked.
        /// </summary>
        private void RefreshSheet_UDI(int pcode, int focus = 0)
        {
            string sql = string.Empty;


            sql = GetUdiSQL();
            if (m_dtTable2 != null)
                m_dtTable2 = null;
            dataGrid2.ItemsSource = null;

            // Limits the entries to one product within m_udiRow's office and storehouse, ordered
            // by midx.
            sql = sql + " AND a.pcode = " + pcode.ToString();
            sql += " ORDER BY a.midx";

            try
            {
                // On failure the error is reported and the lower grid stays unbound.
                m_dtTable2 = GVar.Db.GetDataTable(sql);
                dataGrid2.ItemsSource = m_dtTable2;
                dataGrid2.EndDataUpdate();
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }

            // Adds the blank input row when none has midx 0. It gets today's date, an empty code,
            // quantity 0 and cur_qty_created 0, so it passes the lock check.
            if (m_dtTable2.Select("midx = 0").Length == 0)
            {
                DataRow row = m_dtTable2.NewRow();
                row["pcode"] = pcode;
                row["dealdate"] = DateTime.Today.ToString("yyyy-MM-dd");
                row["midx"] = 0;
                row["udi"] = "";
                row["f_qty"] = 0;
                row["cur_qty_created"] = 0;
                // A position past the row count appends the row at the end.
                m_dtTable2.Rows.InsertAt(row, m_dtTable2.Rows.Count + 1 );
                dataGrid2.RefreshData();
            }
            // Only a nonzero row handle is refocused, so the default 0 leaves focus where the grid
            // puts it.
            if (focus != 0)
                dataGrid2.View.FocusedRowHandle = focus;
        }

        private void f_qty_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
        }

        /// <summary>
        /// Splits a bracketed or plain element string into lot (10), manufacture date (11), expiry
        /// (17) and serial (21). It returns them with a bracketed rebuild of the fields after the
        /// leading 01 element. On any error it shows a message, returns false and leaves all
        /// outputs empty.
        /// </summary>
        private bool udi_Validation(string udi, out string renewUdi, out string lotno, out string manufym, out string timelimit, out string itemseq)
        {
            bool result = true;
            renewUdi = string.Empty;
            lotno = string.Empty;
            manufym = string.Empty;
            timelimit = string.Empty;
            itemseq = string.Empty;
            string temp = string.Empty;
            string temp2 = string.Empty;

            // Without "<GS>" markers, one is inserted after the (10) and (21) fields whenever
            // another "(" follows, marking where the variable-length field ends. For example,
            // "(01)X(10)AB(17)250101" becomes "(01)X(10)AB<GS>(17)250101".
            if (!udi.Contains("<GS>"))
            {

                int gs_1_index = 0;
                int gs_2_index = 0;

                if (udi.Contains("(10)"))
                {
                    gs_1_index = udi.IndexOf("(10)");
                    // Searches for the next "(" after the one that opens "(10)".
                    gs_2_index = udi.IndexOf("(", gs_1_index + 1, udi.Length - (gs_1_index + 1));
                    if (gs_2_index != -1)
                    {
                        string gs1_str = udi.Substring(gs_1_index, gs_2_index - gs_1_index);
                        udi = udi.Replace(gs1_str, gs1_str + "<GS>");
                    }
                }

                if (udi.Contains("(21)"))
                {
                    gs_1_index = udi.IndexOf("(21)");
                    gs_2_index = udi.IndexOf("(", gs_1_index + 1, udi.Length - (gs_1_index + 1));
                    if (gs_2_index != -1)
                    {
                        string gs2_str = udi.Substring(gs_1_index, gs_2_index - gs_1_index);
                        udi = udi.Replace(gs2_str, gs2_str + "<GS>");
                    }
                }
            }

            // Brackets are dropped, so the example becomes "01X10AB<GS>17250101".
            udi = udi.Replace("(", "");
            udi = udi.Replace(")", "");

            // Only inputs of at least 16 characters that start with "01" lose their first 16
            // characters ("01" plus the 14 characters after it). The rest of the string must then
            // start with one of the two-character element prefixes handled below. Shorter inputs
            // are parsed whole.
            if (udi.Length >= 16)
            {
                if (udi.Substring(0, 2) != "01")
                    temp = udi;
                else
                    temp = udi.Substring(16, udi.Length - 16);
            }
            else
            {
                temp = udi;
            }

            string getLotno = string.Empty;
            string getmanufym = string.Empty;
            string gettimelimit = string.Empty;
            string getSerialno = string.Empty;

            int getlength = 0;

            // Each pass reads a two-character prefix, copies that field into temp2 and cuts it
            // from temp, until temp is empty or an error occurs.
            while (temp.Length > 0)
            {
                string getType = temp.Substring(0, 2);

                switch (getType)
                {
                    case "10":
                        {
                            int getLength = 0;
                            if (temp.IndexOf("<GS>") != -1)
                            {
                                // The field runs up to the first "<GS>" or the end. For
                                // "10AB<GS>17250101" the marker is at 4, the lot is "AB", and
                                // cutting 2 + 2 + 4 characters leaves "17250101".
                                getLength = temp.IndexOf("<GS>") - 0;
                            }
                            else
                            {
                                getLength = temp.Length;
                            }
                            getlength = getLength;
                            getLotno = temp.Substring(2, getlength - 2);

                            // Lots longer than 20 characters are rejected.
                            if (getLotno.Length > 20)
                            {
                                result = false;
                                MjLib.MsgBox.ShowError("로트번호가 너무 깁니다.");
                                break;
                            }
                            if (temp.IndexOf("<GS>") == -1)
                            {
                                temp = temp.Substring(getLotno.Length + 2, temp.Length - (getLotno.Length + 2));
                            }
                            else
                            {
                                temp = temp.Substring(getLotno.Length + 6, temp.Length - (getLotno.Length + 6));

                            }
                            temp2 += string.Format("(10){0}", getLotno);
                        }
                        break;
                    case "11":
                        {
                            // Dates are six digits read as YYMMDD in the 2000s. For example,
                            // "250131" is checked as 2025-01-31, while a month of 13 fails and
                            // reports an error.
                            getmanufym = temp.Substring(2, 6);
                            DateTime dt;
                            if (DateTime.TryParse("20" + getmanufym.Substring(0, 2) + "-" + getmanufym.Substring(2, 2) + "-" + getmanufym.Substring(4, 2), out dt))
                            {
                                temp = temp.Substring(getmanufym.Length + 2, temp.Length - (getmanufym.Length + 2));
                                temp2 += string.Format("(11){0}", getmanufym);
                            }
                            else
                            {
                                result = false;
                                MjLib.MsgBox.ShowError("제조연월 일자 형식이 잘못되었습니다.");
                                break;
                            }

                        }
                        break;
                    case "17":
                        {
                            // Expiry uses the same six-digit YYMMDD check as the manufacture date.
                            gettimelimit = temp.Substring(2, 6);
                            DateTime dt;
                            
                            if (DateTime.TryParse("20" + gettimelimit.Substring(0, 2) + "-" + gettimelimit.Substring(2, 2) + "-" + gettimelimit.Substring(4, 2), out dt))
                            {
                                temp = temp.Substring(gettimelimit.Length + 2, temp.Length - (gettimelimit.Length + 2));
                                temp2 += string.Format("(17){0}", gettimelimit);
                            }
                            else
                            {
                                result = false;
                                MjLib.MsgBox.ShowError("사용기한 일자 형식이 잘못되었습니다.");
                                break;
                            }

                        }
                        break;
                    case "21":
                        {
                            int getLength = 0;
                            if (temp.IndexOf("<GS>") != -1)
                            {
                                getLength = temp.IndexOf("<GS>") - 0;
                            }
                            else
                            {
                                getLength = temp.Length;
                            }
                            getlength = getLength;
                            // Serials end like lots, at "<GS>" or the end of the string, and are
                            // limited to 20 characters.
                            getSerialno = temp.Substring(2, getlength - 2);
                            if (getSerialno.Length > 20)
                            {
                                result = false;
                                MjLib.MsgBox.ShowError("일련번호가 너무 깁니다.");
                                break;
                            }
                            if (temp.IndexOf("<GS>") == -1)
                            {
                                temp = temp.Substring(getSerialno.Length + 2, temp.Length - (getSerialno.Length + 2));
                            }
                            else
                            {

                                temp = temp.Substring(getSerialno.Length + 6, temp.Length - (getSerialno.Length + 6));
                            }
                            temp2 += string.Format("(21){0}", getSerialno);
                        }
                        break;
                    default:
                        {
                            // Any other prefix stops parsing with an error.
                            MjLib.MsgBox.ShowError("잘못 기입된 값이 있습니다. udi를 확인해주시기 바랍니다." );
                            result = false;
                            break;
                        }
                }

                // The break statements inside the cases leave only the switch, so the failure is
                // checked here to end the loop.
                if (result == false)
                    return false;
            }
            lotno = getLotno;
            manufym = getmanufym;
            timelimit = gettimelimit;
            itemseq = getSerialno;

            // For the example, renewUdi is "(10)AB(17)250101"; the leading 01 element is not part
            // of it.
            renewUdi = temp2;

            return true;
        }
        

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            // Ignores the fill-time selection and then re-queries.
            RefreshSheet();
        }

        private void chkInclueZero_Click(object sender, RoutedEventArgs e)
        {
            // Stores the checkbox state in the form config and raises btnQuery's Click event
            // directly, which runs RefreshSheet.
            m_cfgForm.SetValue("현재고0포함", chkInclueZero.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }
    }
}
