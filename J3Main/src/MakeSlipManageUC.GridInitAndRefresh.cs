/*
 * Sets up two DevExpress grids for production records and fills the first one from a database
 * query built from the screen's filter controls. InitSpread_Mst and InitSpread_Det set number
 * formats, combo sources and column visibility from global configuration flags. DoRefreshSheet and
 * RefreshSheet load makelist_m rows into m_dtTableMst. AddEmptyRow then appends a blank entry row,
 * prefilled from the previous row, and binds the table. Focus moves to that row and its editor
 * opens. The addon flags that hide columns here also decide which fields the query selects, so the
 * two must be changed together.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid.TreeList;
using DevExpress.Data;

namespace J3Main
{
    /// <summary>
    /// MakeSlipManage_UC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MakeSlipManageUC : MdiChildCommon
    {
        #region --[Spread 초기화]--------------------------------------------------------
        /// <summary>
        /// Configures the master grid. SetMjStyle runs first, and every later call adjusts columns
        /// of that styled grid. Quantity columns use the configured quantity decimal count and
        /// price columns use the price decimal count. Only the five quantity columns and totprodamt
        /// get sum footers. totprodamt is formatted twice, and the call with 0 decimals is the
        /// later one.
        /// </summary>
        private void InitSpread_Mst()
        {
            dataGrid1.SetMjStyle(m_cfgGrid1, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, MjWpfControls.MjDataGrid.CustomSummaryType.None);

            // Lookup combos map stored codes to display text. Make type and BOM type come from
            // code dictionaries, and the BOM sequence items come from the database.
            cmbColMakeType.ItemsSource = GMod.GetCodeDictionary(CodeType.MakeType);
            cmbColBomType.ItemsSource = GMod.GetCodeDictionary(CodeType.BomType);
            cmbColBomType_seq.ItemsSource = J3Main.DbObject.BomListSeqTable.GetGridComboBoxItems(GVar.Db, BomMode.JEONG);
            
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true);
            dataGrid1.SetColumnTypeNumber("badqty", GVar.ConfigDB.OptQtyDecNum, true);
            dataGrid1.SetColumnTypeNumber("recyleqty", GVar.ConfigDB.OptQtyDecNum, true);
            dataGrid1.SetColumnTypeNumber("realmqty", GVar.ConfigDB.OptQtyDecNum, true);
            dataGrid1.SetColumnTypeNumber("realsqty", GVar.ConfigDB.OptQtyDecNum, true);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid1.SetColumnTypeNumber("price_tot", GVar.ConfigDB.OptPriceDecNum, true);

            dataGrid1.SetColumnTypeNumber("pcucost", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid1.SetColumnTypeNumber("pccost", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid1.SetColumnTypeNumber("totprodamt", GVar.ConfigDB.OptPriceDecNum, true);

            dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum, false);
            dataGrid1.AddTotalSummary("badqty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum, false);
            dataGrid1.AddTotalSummary("recyleqty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum, false);
            dataGrid1.AddTotalSummary("realmqty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum, false);
            dataGrid1.AddTotalSummary("realsqty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum, false);

            dataGrid1.SetColumnTypeNumber("totprodamt", 0, false);
            dataGrid1.AddTotalSummary("totprodamt", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum, false);

            // Box and piece columns follow the same flag, so both appear or both stay hidden. The
            // flag also sets printing and column chooser access, so a hidden column can't be
            // reopened or printed.
            dataGrid1.Columns["qty_box"].Visible = GVar.IsBoxUse;
            dataGrid1.Columns["qty_box"].AllowPrinting = GVar.IsBoxUse;
            dataGrid1.Columns["qty_box"].ShowInColumnChooser = GVar.IsBoxUse;
            dataGrid1.Columns["qty_ea"].Visible = GVar.IsBoxUse;
            dataGrid1.Columns["qty_ea"].AllowPrinting = GVar.IsBoxUse;
            dataGrid1.Columns["qty_ea"].ShowInColumnChooser = GVar.IsBoxUse;
            dataGrid1.SetColumnTypeNumber("qty_box", 0, false);
            dataGrid1.SetColumnTypeNumber("qty_ea", 0, false);

            dataGrid1.Columns["qty_bowl"].Visible = GVar.IsBowlUse;
            dataGrid1.Columns["qty_bowl"].AllowPrinting = GVar.IsBowlUse;
            dataGrid1.Columns["qty_bowl"].ShowInColumnChooser = GVar.IsBowlUse;
            dataGrid1.SetColumnTypeNumber("qty_bowl", 0, false);

            // Creator and updater columns show employee entries for the user codes that
            // AddEmptyRow writes into data_creator and data_updater.
            cmbColDataCreator.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // The expiration and lot columns are shown or hidden to match the addon flags.
            // RefreshSheet selects expriation_date and lot_code only when those same flags are on.
            if (!GVar.ConfigDB.AddonExpriation) { dataGrid1.Columns.GetColumnByFieldName("expriation_date").Visible = false; dataGrid1.Columns.GetColumnByFieldName("expriation_date").ShowInColumnChooser = false; }
            else { dataGrid1.Columns.GetColumnByFieldName("expriation_date").Visible = true; dataGrid1.Columns.GetColumnByFieldName("expriation_date").ShowInColumnChooser = true; }

            if (!GVar.ConfigDB.AddonLotManage) { dataGrid1.Columns.GetColumnByFieldName("lot_code").Visible = false; dataGrid1.Columns.GetColumnByFieldName("lot_code").ShowInColumnChooser = false; }
            else { dataGrid1.Columns.GetColumnByFieldName("lot_code").Visible = true; dataGrid1.Columns.GetColumnByFieldName("lot_code").ShowInColumnChooser = true; }

            // MES columns are only hidden here and no branch turns them back on. They are visible
            // when the addon is on, which matches the query adding the mes_ fields only in that
            // case.
            if (!GVar.ConfigDB.AddonMesLink)
            {
                dataGrid1.Columns.GetColumnByFieldName("mes_lot_code").Visible = false; dataGrid1.Columns.GetColumnByFieldName("mes_lot_code").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("mes_mft_name").Visible = false; dataGrid1.Columns.GetColumnByFieldName("mes_mft_name").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("mes_line_name").Visible = false; dataGrid1.Columns.GetColumnByFieldName("mes_line_name").ShowInColumnChooser = false;
            }
        }

        /// <summary>
        /// Configures the detail grid the same way as the master grid, but with no sum footers.
        /// pce_qty follows the box flag and bowl_qty follows the bowl flag. The detail grid gets
        /// its own creator and updater combos.
        /// </summary>
        private void InitSpread_Det()
        {
            dataGrid2.SetMjStyle(m_cfgGrid2, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, MjWpfControls.MjDataGrid.CustomSummaryType.None);

            dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true);
            dataGrid2.SetColumnTypeNumber("badqty", GVar.ConfigDB.OptQtyDecNum, true);
            dataGrid2.SetColumnTypeNumber("recyleqty", GVar.ConfigDB.OptQtyDecNum, true);
            dataGrid2.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid2.SetColumnTypeNumber("total", GVar.ConfigDB.OptPriceDecNum, true);

            dataGrid2.Columns["box_qty"].Visible = GVar.IsBoxUse;
            dataGrid2.Columns["box_qty"].AllowPrinting = GVar.IsBoxUse;
            dataGrid2.Columns["box_qty"].ShowInColumnChooser = GVar.IsBoxUse;
            dataGrid2.Columns["bowl_qty"].Visible = GVar.IsBowlUse;
            dataGrid2.Columns["bowl_qty"].AllowPrinting = GVar.IsBowlUse;
            dataGrid2.Columns["bowl_qty"].ShowInColumnChooser = GVar.IsBowlUse;
            dataGrid2.Columns["pce_qty"].Visible = GVar.IsBoxUse;
            dataGrid2.Columns["pce_qty"].AllowPrinting = GVar.IsBoxUse;
            dataGrid2.Columns["pce_qty"].ShowInColumnChooser = GVar.IsBoxUse;
            dataGrid2.SetColumnTypeNumber("box_qty", 0, false);
            dataGrid2.SetColumnTypeNumber("bowl_qty", 0, false);
            dataGrid2.SetColumnTypeNumber("pce_qty", 0, false);

            cmbColDataCreator2.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater2.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);

            if (!GVar.ConfigDB.AddonExpriation) { dataGrid2.Columns.GetColumnByFieldName("expriation_date").Visible = false; dataGrid2.Columns.GetColumnByFieldName("expriation_date").ShowInColumnChooser = false; }
            else { dataGrid2.Columns.GetColumnByFieldName("expriation_date").Visible = true; dataGrid2.Columns.GetColumnByFieldName("expriation_date").ShowInColumnChooser = true; }

            if (!GVar.ConfigDB.AddonLotManage) { dataGrid2.Columns.GetColumnByFieldName("lot_code").Visible = false; dataGrid2.Columns.GetColumnByFieldName("lot_code").ShowInColumnChooser = false; }
            else { dataGrid2.Columns.GetColumnByFieldName("lot_code").Visible = true; dataGrid2.Columns.GetColumnByFieldName("lot_code").ShowInColumnChooser = true; }
        }
        #endregion--[Spread 초기화]--------------------------------------------------------
    
        #region --[그리기]---------------------------------------------------------------
        /// <summary>
        /// Clears the current master rows, then reloads them with a wait cursor shown. The cursor
        /// is reset to Arrow here even when RefreshSheet returns early after a query exception,
        /// because that early return skips RefreshSheet's own reset.
        /// </summary>
        private void DoRefreshSheet(bool _isForceSum, int _midx = -1)
        {
            if (m_dtTableMst != null)
                m_dtTableMst.Clear();

            this.Cursor = System.Windows.Input.Cursors.Wait;

            RefreshSheet();

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        #region --[기초자료 Refresh]--
        /// <summary>
        /// Loads rows that are BOM type 0 and sequence 0 into m_dtTableBom, replacing the previous
        /// table. Each row also gets the product's buyprice from product_d for the login user's
        /// office, and products flagged hidden are left out. Errors from the query are not caught
        /// here.
        /// </summary>
        private void RefreshBomList()
        {
            string sQry = string.Empty;

            sQry = @"SELECT a.bomtype, a.pcode, a.pscode, a.qty, a.seq, d.buyprice  ";
            sQry += " FROM bomlist AS a ";
            sQry += " INNER JOIN product_m AS m ON a.pcode = m.code";
            sQry += " INNER JOIN product_d AS d ON m.code=d.pcode AND d.ocode=" + GVar.LoginUser.OfficeCode.ToString();
            sQry += " WHERE a.bomtype = 0 AND a.seq = 0";
            sQry += " AND m.hidden = 0";

            m_dtTableBom = GVar.Db.GetDataTable(sQry);
        }

        /// <summary>
        /// Rebuilds the master list. It unbinds the grid, builds and runs the query, and sets a
        /// primary key on midx. It then adds the blank entry row and focuses it. A query exception
        /// is reported and the method returns, leaving the grid unbound.
        /// </summary>
        private void RefreshSheet(bool isSkipMsgBox = false)
        {
            dataGrid1.ItemsSource = null;

            this.Cursor = System.Windows.Input.Cursors.Wait;

            #region Query
            string sQry = string.Empty;

            sQry = @"SELECT";
            sQry += " m.dealdate, m.pcode, p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.name AS pname, p.norm AS pnorm,";
            sQry += " m.scode, s.name AS sname, m.ocode, o.comp_name AS oname,";
            sQry += " m.qty_box, m.qty_bowl, m.qty_ea, m.qty, m.remarks, m.badqty, m.recyleqty, m.pcucost, m.pccost,";
            sQry += " p.packqty, p.bowlpackqty, m.data_created, m.data_creator, m.data_updated, m.data_updater, m.midx, m.ocode, m.scode, m.ccode, m.ord_ccode,";
            sQry += " m.maketype, m.makeno, m.makeord_midx, m.makeord_seq, m.makemode,";
            sQry += " CASE WHEN m.maketype = 0 THEN '일반' ELSE '외주' END AS maketypenm, m.buy_midx, m.buy_seq,";
            sQry += " CASE WHEN m.buy_midx = 0 THEN '미처리' ELSE '처리' END AS buyyn,";
            sQry += " m.bomtype, m.bomtype_seq,";
            sQry += " l.code AS line_code, l.name AS line_name, ";
            sQry += " IFNULL(c.code1,'') AS ord_ccode1, IFNULL(c.comp_name,'') AS ord_cname";
            // Optional fields are added only when their addon is on. Code that reads lot_num,
            // expriation_* or mes_* from the rows must check the same flag first.
            if (GVar.ConfigDB.AddonBelnenor) sQry += ", lot_seq, lot_num, lot_num_real";
            // price is taken from the column named in sColPrice, and the stored m.price is kept as
            // price_real. The grid can show a different price basis without losing the real value.
            sQry += string.Format(", m.price AS price_real, m.{0} AS price", sColPrice);
            if (GVar.ConfigDB.AddonExpriation) sQry += ", m.expriation_date, m.expriation_midx, p.expriation_yn, p.expriation_type, p.expriation_day";
            if (GVar.ConfigDB.AddonLotManage) sQry += ", m.lot_code, m.mj_lot_midx, p.mj_lot_yn";
            if (GVar.ConfigDB.AddonMesLink) sQry += ", m.mes_lot_code, m.mes_mft_name, m.mes_line_name";
            // The nested parentheses group the joins into one chain. The joins to product,
            // storehouse, office, category and line are inner joins, so a row missing any of those
            // records is dropped. The customer join is a left join, and the IFNULL calls turn a
            // missing ordering customer into empty strings.
            sQry += " FROM (((((makelist_m AS m";
            sQry += " INNER JOIN product_m AS p ON m.pcode = p.code)";
            sQry += " INNER JOIN storehouses AS s ON m.scode = s.code)";
            sQry += " INNER JOIN offices AS o ON m.ocode = o.code)";
            sQry += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code)";
            sQry += " LEFT JOIN customers AS c ON m.ord_ccode = c.code)";
            sQry += " INNER JOIN makeline_m AS l ON m.line_code=l.code";
            sQry += " WHERE";
            sQry += " m.makemode = 0";
            // Only makemode 0 rows in the inclusive date range are listed. Both bounds are
            // formatted as yyyy-MM-dd text.
            sQry += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

            // Index 0 is skipped, so choosing the first entry of the office, storehouse or line
            // combo adds no filter.
            if (cmbOffice.SelectedIndex > 0)
            {
                sQry += " AND m.ocode = " + cmbOffice.SelectedValue?.ToString();
            }
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                sQry += " AND m.scode = " + cmbStoreHouses.SelectedValue?.ToString();
            }
            // A product code that parses above zero filters by exact pcode, and the name and
            // category filters are then ignored. An empty code or "0" falls through to those
            // filters.
            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
            {
                sQry += " AND m.pcode = " + fbProduct.Code;
            }
            else
            {
                if (fbProduct.Text != string.Empty)
                {
                    // No wildcards are added, so the name must match as typed unless the user
                    // enters % or _ themselves. Single quotes are doubled so they stay inside the
                    // string literal.
                    sQry += " AND p.name LIKE '" + fbProduct.Text.Replace("'", "''") + "'";
                }
                if (cmbProductCategory.SelectedIndex > 0)
                {
                    // The category filter is a prefix match. For example, a selected value of
                    // "0102" becomes LIKE '0102%' and matches category code2 "010203".
                    sQry += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString().Replace("'", "''") + "%'";
                }
            }
            if (cmbLine.SelectedIndex > 0)
            {
                sQry += string.Format(" AND m.line_code = {0}", cmbLine.SelectedValue);
            }
            
            sQry += " ORDER BY m.dealdate, m.midx, m.scode, p.name, p.norm, m.pcode";
            #endregion

            try
            {
                m_dtTableMst = GVar.Db.GetDataTable(sQry);
            }
            catch (System.Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
                return;
            }

            // An empty result only shows a short message and does not stop the method. The blank
            // entry row is still added so the user can start typing.
            if (m_dtTableMst.Rows.Count == 0)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
            }

            // The key on midx must exist before AddEmptyRow and grid binding, which rely on rows
            // being found by midx.
            GVar.Db.CreateTablePrimaryKey(m_dtTableMst, new string[] { "midx" });
            AddEmptyRow();

            // After AddEmptyRow, a count above 1 means at least one loaded row plus the blank row.
            // Focus goes to the last row at the product name column. This overrides the Count - 2
            // focus that AddEmptyRow sets.
            if (m_dtTableMst.Rows.Count > 1)
            {
                dataGrid1.View.FocusedRowHandle = m_dtTableMst.Rows.Count - 1;
                dataGrid1.CurrentColumn = dataGrid1.Columns["pname"];
                dataGrid1.View.Focus();

                // The editor is opened 100 ms later on the dispatcher so that the focus and
                // binding changes are applied first. The timer stops on its first tick, so it runs
                // once, and it won't open a second editor if one is already active.
                System.Windows.Threading.DispatcherTimer aTimer = new System.Windows.Threading.DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(100) };
                aTimer.Start();
                aTimer.Tick += new EventHandler((sender2, args) =>
                    {
                        aTimer.Stop();

                        if (dataview.ActiveEditor == null)
                            dataview.ShowEditor();
                    }
                );
            }
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Appends the blank entry row and binds m_dtTableMst to the grid. The changes are wrapped
        /// in Begin/EndDataUpdate so the grid redraws once. The previous row is read at Count - 2,
        /// so the code treats the new row as the last row of the table.
        /// </summary>
        private void AddEmptyRow()
        {            
            dataGrid1.BeginDataUpdate();

            if (dataGrid1.ItemsSource != null)
            {
                dataGrid1.ItemsSource = null;
            }
            System.Data.DataRow dr = m_dbMst.GetNewRow_Each(m_dtTableMst);

            // With at least one loaded row, the storehouse, office, line, date and make type are
            // copied from the most recent row. This lets consecutive entries reuse the same
            // context.
            if (m_dtTableMst.Rows.Count > 1)
            {
                dr["sname"] = m_dtTableMst.Rows[m_dtTableMst.Rows.Count - 2]["sname"];
                dr["scode"] = m_dtTableMst.Rows[m_dtTableMst.Rows.Count - 2]["scode"];
                dr["oname"] = m_dtTableMst.Rows[m_dtTableMst.Rows.Count - 2]["oname"];
                dr["ocode"] = m_dtTableMst.Rows[m_dtTableMst.Rows.Count - 2]["ocode"];
                dr["line_name"] = m_dtTableMst.Rows[m_dtTableMst.Rows.Count - 2]["line_name"];
                dr["line_code"] = m_dtTableMst.Rows[m_dtTableMst.Rows.Count - 2]["line_code"];
                dr["dealdate"] = m_dtTableMst.Rows[m_dtTableMst.Rows.Count - 2]["dealdate"];
                dr["maketype"] = m_dtTableMst.Rows[m_dtTableMst.Rows.Count - 2]["maketype"];
            }
            else
            {
                // With no previous row, the defaults are the login office, line code 1, today's
                // date and make type 0.
                dr["ocode"] = GVar.LoginUser.OfficeCodeStr;
                dr["oname"] = GVar.LoginUser.OfficeName;
                dr["line_name"] = "(미지정)";
                dr["line_code"] = 1;
                dr["dealdate"] = DateTime.Now.ToString("yyyy-MM-dd");
                dr["maketype"] = 0;
            }

            dr["data_creator"] = GVar.LoginUser.UserCode;
            dr["data_updater"] = GVar.LoginUser.UserCode;
            // The product and customer codes start as DBNull so the row has no product until one
            // is chosen. Quantity and price start at zero.
            dr["pcode"] = DBNull.Value;
            dr["ccode"] = DBNull.Value;
            dr["ord_ccode"] = DBNull.Value;
            dr["qty"] = 0;
            dr["price"] = 0;
            dr["makemode"] = 0;

            dataGrid1.ItemsSource = m_dtTableMst;

            // Focus goes to the last loaded row when there is one. Otherwise it goes to the
            // storehouse column of the blank row, because that value could not be copied from an
            // earlier row.
            if (m_dtTableMst.Rows.Count > 1)
            {
                dataGrid1.View.FocusedRowHandle = m_dtTableMst.Rows.Count - 2;
            }
            else
            {
                dataGrid1.View.FocusedRowHandle = m_dtTableMst.Rows.Count - 1;
                dataGrid1.CurrentColumn = dataGrid1.Columns["sname"];
                dataGrid1.View.Focus();
            }

            dataGrid1.EndDataUpdate();
        }

        #endregion --[기초자료 Refresh]--
        #endregion --[그리기]---------------------------------------------------------------

        /// <summary>
        /// Opens the category search dialog owned by this window. Only a true dialog result applies
        /// the chosen code to the category combo. The grid is then unbound so rows from the old
        /// filter aren't shown before the next refresh.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow aWindow = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            aWindow.Owner = Owner;
            bool? bResult = aWindow.ShowDialog();

            if (bResult == true)
            {
                cmbProductCategory.SelectedValue = aWindow.Code2_Sub_Result;
                dataGrid1.ItemsSource = null;
            }
        }
    }
}
