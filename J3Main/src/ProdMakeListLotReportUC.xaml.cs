/*
 * Produces a report of production orders for a date range, one row per order date, product,
 * equipment, lot and color, then adds stock-movement quantities per storehouse for each lot. On
 * load the window sets the period to a whole month, picks a product search dialog from PC
 * settings, fills the filter combos and sets up the grid columns. A query runs from the Query
 * button, F5, a product search or a filter change, and goes through RefreshSheet. RefreshSheet
 * builds one date-limited SQL for the grid and a second WHERE string without the date, which it
 * passes to AddColTable. AddColTable fills the added quantity columns, and CaleColEmpty then
 * derives qty_empty from them.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;
using DevExpress.Xpf.Grid;
using DevExpress.Data;
using DevExpress.Xpf.Docking;

namespace J3Main
{
    /// <summary>
    /// ProdMakeListLotReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class ProdMakeListLotReportUC : MdiChildCommon
    {
        private MakeListMstTable m_dbMst;
        /// <summary>
        /// Holds the current query result, which is bound to dataGrid1; it is rebuilt on every
        /// query and changed in place by SetAddColumn, AddColTable and CaleColEmpty.
        /// </summary>
        private DataTable m_dtTable;

        /// <summary>
        /// m_cfgForm keeps per-user form values such as the remembered category and equipment; its
        /// ID is the key of m_cfgGrid, which holds the grid layout.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm;
        private MjLib.IConfigManager m_cfgGrid;

        public ProdMakeListLotReportUC()
        {
            InitializeComponent();
            m_dbMst = new MakeListMstTable(GVar.Db, BomMode.JEONG);
            // Settings are keyed by the class name, and m_cfgGrid is read with m_cfgForm's ID, so
            // m_cfgForm must be loaded first.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the common load step fails, the window closes before any filter or grid setup
            // runs.
            if (!LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }
            // Moves the start date to day 1 of its month: on day 17, AddDays(1 - 17) steps back 16
            // days to day 1.
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);    // 그달 1일로
            // Moves the end date to the last day of its month. On day 31 of a month followed by a
            // 30-day month, AddMonths(1) clamps to day 30, and AddDays(-30) lands back on day 31.
            dtpDate.SelectedDate2 = dtpDate.SelectedDate2.AddMonths(1).AddDays(-(dtpDate.SelectedDate2.AddMonths(1).Day));  // 그달 말일로

            // bool.Parse accepts only "True" or "False", in any case, and throws on anything else.
            // The first setting that is true decides which search dialog fbProduct opens; every
            // choice allows multi-select.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params param = new ProductDalvazoFindWindow.Params("")
                {
                    IsAllowMultiSelect = true,
                    IsMultiQtyView = false,
                };
                fbProduct.Parms = param;
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params("")
                {
                    IsAllowMultiSelect = true,
                    IsMultiQtyView = false,
                };
                fbProduct.Parms = param;
            }
            else
            {
                ProductFindWindow.Params param = new ProductFindWindow.Params("")
                {
                    IsAllowMultiSelect = true,
                    IsMultiQtyView = false,
                };
                fbProduct.Parms = param;
            }

            // Category and equipment start from values saved in the form config. Office starts at
            // the login user's office, and storehouses are listed for that office.
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1)
                , FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProductCategory", "-1"));
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, "")
              , FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, "")
              , FillComboBoxUtil.TopItemType.ALL, null);
            FillComboBoxUtil.Fill(cmbEquip, EquipTable.GetFillComboBoxData()
              , FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbEquip", "0"));


            // Grid columns are set up before any data exists, including the added quantity columns
            // that SetAddColumn creates on each query.
            InitSpread();
        }
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL
                , MjDataGrid.CustomSummaryType.None, true);

            // Every quantity column uses the configured decimal places and gets a sum in the total
            // summary row.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("qty_o_3", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("qty_o_6", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("qty_o_4", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("qty_i_6", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("qty_o_8", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("qty_o_7", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("qty_o_1", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber("qty_empty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("qty_o_3", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("qty_o_6", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("qty_o_4", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("qty_i_6", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("qty_o_8", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("qty_o_7", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("qty_o_1", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("qty_empty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);

            // The creator and updater combo columns show employee lists.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }
        /// <summary>
        /// Adds eight double columns that default to 0, so every row starts at 0 when no stock
        /// movement matches and AddColTable can add to them. It must run once on each new
        /// m_dtTable, because adding a column name that already exists throws.
        /// </summary>
        private void SetAddColumn()
        {
            DataColumn column = new DataColumn("qty_o_3", typeof(double));
            column.DefaultValue = 0;
            m_dtTable.Columns.Add(column);

            DataColumn column1 = new DataColumn("qty_o_6", typeof(double));
            column1.DefaultValue = 0;
            m_dtTable.Columns.Add(column1);

            DataColumn column2 = new DataColumn("qty_i_6", typeof(double));
            column2.DefaultValue = 0;
            m_dtTable.Columns.Add(column2);

            DataColumn column3 = new DataColumn("qty_o_8", typeof(double));
            column3.DefaultValue = 0;
            m_dtTable.Columns.Add(column3);

            DataColumn column4 = new DataColumn("qty_o_7", typeof(double));
            column4.DefaultValue = 0;
            m_dtTable.Columns.Add(column4);

            DataColumn column5 = new DataColumn("qty_o_4", typeof(double));
            column5.DefaultValue = 0;
            m_dtTable.Columns.Add(column5);

            DataColumn column6 = new DataColumn("qty_o_1", typeof(double));
            column6.DefaultValue = 0;
            m_dtTable.Columns.Add(column6);

            DataColumn column7 = new DataColumn("qty_empty", typeof(double));
            column7.DefaultValue = 0;
            m_dtTable.Columns.Add(column7);

        }
        /// <summary>
        /// Closes the window when the user lacks view or use rights for this form.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                this.Close();
                return;
            }
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the form settings first, then the grid layout.
            ClosingCommon(m_cfgForm);

            // 그리드 레이아웃을 저장한다.
            dataGrid1.MjSaveLayout();
        }
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F5, F7, F8 and Esc map to query, print, Excel and close only when pressed with no
            // modifier. With a modifier, the key passes on unhandled.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    btnQuery.PerformClick();
                    e.Handled = true;
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    btnPrint.PerformClick();
                    e.Handled = true;
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    btnExcel.PerformClick();
                    e.Handled = true;
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    btnClose.PerformClick();
                    e.Handled = true;
                    break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Without print permission, the user gets an information message and nothing prints.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent mjPrintContent = new MjDataGridPrintContent();
            mjPrintContent.Header.Title = this.Title;
            mjPrintContent.Header.LeftText = GVar.LoginUser.OfficeName;
            // Prints landscape, with the window title as the heading and the login office name on
            // the left.
            mjPrintContent.IsLandscape = true;
            dataGrid1.PrintDialog(mjPrintContent);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            // RefreshSheet runs synchronously on the UI thread, so the wait cursor stays until the
            // grid is bound.
            RefreshSheet();
            this.Cursor = Cursors.Arrow;
        }

        #region ===== SubFunction =====

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // A query runs only after a successful product search.
            if (!succ) return;

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When RemovedItems is empty, this is the first selection made while the combo is
            // filled, so nothing is saved or queried.
            if (e.RemovedItems.Count == 0 || cmbProductCategory.Items.Count == 0) return;

            if (cmbProductCategory.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProductCategory", cmbProductCategory.SelectedValue.ToString());
            }
            else
            {
                // With no selection, the stored value is written back unchanged.
                m_cfgForm.SetValue("cmbProductCategory", m_cfgForm.GetValue("cmbProductCategory", "-1"));
            }
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // On OK, the chosen category code is put in the category combo and a query runs.
            ProductCategoryPopUpWindow dlg = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            dlg.Owner = this.Owner;
            bool? showDialogResult = dlg.ShowDialog();
            if (showDialogResult == true)
            {
                cmbProductCategory.SelectedValue = dlg.Code2_Sub_Result;
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        #endregion

        #region ===== Function =====

        private void RefreshSheet()
        {
            // The grid is unbound and the table dropped before the new query.
            m_dtTable = null;
            dataGrid1.ItemsSource = null;

            string sSql = string.Empty;
            string sSqlJoin = string.Empty;

            string sSqlColumn = string.Empty;

            // Each join is wrapped in its own parenthesis: the eight opening brackets here close
            // after the eight joins that follow.
            sSqlJoin = " FROM ((((((((prod_order AS po";
            sSqlJoin += " LEFT JOIN makelist_m AS m ON po.midx=m.makeord_midx";
            sSqlJoin += " AND m.makemode = 0";
            // Office and storehouse filters sit in the ON clause of the makelist_m LEFT JOIN, not
            // in WHERE. SelectedIndex 0 is the ALL item and adds no filter.
            if(cmbOffice.SelectedIndex > 0) sSqlJoin += " AND m.ocode = " + cmbOffice.SelectedValue?.ToString();
            if(cmbStoreHouses.SelectedIndex > 0) sSqlJoin += " AND m.scode = " + cmbStoreHouses.SelectedValue?.ToString();
            sSqlJoin += ")";

            sSqlJoin += " INNER JOIN product_m AS p ON po.code = p.code)";
            sSqlJoin += " LEFT JOIN storehouses AS s ON m.scode = s.code)";
            sSqlJoin += " LEFT JOIN offices AS o ON m.ocode = o.code)";
            sSqlJoin += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code)";
            sSqlJoin += " LEFT JOIN prod_result AS rs ON m.makeord_seq = rs.midx) ";
            sSqlJoin += " INNER JOIN equip AS e ON po.equip_code = e.equip_code) ";
            sSqlJoin += " INNER JOIN prodplan_mmdd AS pp ON po.plan_midx = pp.midx)";

            sSqlJoin += " WHERE";
            // sSqlColumn copies the joins plus "m.makemode = 0" before the date test is appended,
            // so the lot subquery in AddColTable is not limited by date. Both strings then get the
            // same equipment, product and category filters.
            sSqlColumn = " m.makemode = 0";

            sSqlColumn = sSqlJoin + sSqlColumn;

            // Compares the first eight characters of order_dt as yyyyMMdd text, inclusive at both
            // ends. InvariantCulture keeps the digits independent of the user's locale.
            sSqlJoin += string.Format(CultureInfo.InvariantCulture, " LEFT(po.order_dt, 8) BETWEEN '{0:yyyyMMdd}' AND '{1:yyyyMMdd}'", dtpDate.SelectedDate1, dtpDate.SelectedDate2); 
            
            if (cmbEquip.SelectedIndex > 0)
            {
                sSqlJoin += " AND e.equip_code = " + cmbEquip.SelectedValue.ToString();
                sSqlColumn += " AND e.equip_code = " + cmbEquip.SelectedValue.ToString();
            }
            
            // A selected product code overrides the name and category filters. int.Parse throws
            // when Code holds non-numeric text. The grid query filters on po.code, and the lot
            // query on m.pcode.
            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
            {
                sSqlJoin += " AND po.code = " + fbProduct.Code;
                sSqlColumn += " AND m.pcode = " + fbProduct.Code;
            }
            else
            {
                if (fbProduct.Text != string.Empty)
                {
                    // Doubles backslashes and single quotes so the text stays inside the SQL
                    // literal. No wildcard is added, so any pattern comes from what the user
                    // typed.
                    string sProductName = fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''");
                    sSqlJoin += " AND p.name LIKE '" + sProductName + "'";
                    sSqlColumn += " AND p.name LIKE '" + sProductName + "'";
                }

                if (cmbProductCategory.SelectedIndex > 0) 
                {
                    // Prefix match on the category code: a selection of "01" matches "01" and
                    // "0105".
                    sSqlJoin += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                    sSqlColumn += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                }
            }

            // Rows are grouped by order date, product, equipment, lot and color. makelist_m fields
            // take MAX and quantities are summed. order_dt is shown as yyyy-MM-dd.
            sSql = "SELECT";
            sSql += " CONCAT(LEFT(po.order_dt, 4), '-', MID(po.order_dt, 5, 2), '-', MID(po.order_dt, 7, 2)) AS order_dt,";
            sSql += " MAX(m.dealdate) AS dealdate,";
            sSql += " MAX(m.scode) AS scode, MAX(s.name) AS sname, MAX(m.ocode) AS ocode, MAX(o.comp_name) AS oname,";
            sSql += " MAX(m.qty_box) AS qty_box, MAX(m.qty_bowl) AS qty_bowl, MAX(m.remarks) AS remarks, MAX(m.price) AS price,";
            sSql += " MAX(m.badqty) AS badqty, MAX(m.recyleqty) AS recyleqty, MAX(m.pcucost) AS pcucost, MAX(m.pccost) AS pccost,";
            sSql += " MAX(m.ccode) AS ccode, MAX(m.ord_ccode) AS ord_ccode,";
            sSql += " MAX(m.maketype) AS maketype, MAX(m.makeno) AS makeno, ";
            // Labels are chosen from the grouped maximums: maketype 0 gives the first label and
            // anything else the second; buy_midx 0 likewise.
            sSql += " case when MAX(m.maketype) = 0 then '일반' ELSE '외주' END AS maketypenm, ";
            sSql += " case when MAX(m.buy_midx) = 0 then '미처리' ELSE '처리' END AS buyyn,";
            sSql += string.Format(" MAX(m.bomtype) AS bomtype, MAX(m.bomtype_seq) AS bomtype_seq,");
            sSql += " po.code AS pcode, p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.name AS pname, p.norm AS pnorm,";
            sSql += " p.packqty, p.bowlpackqty,";
            sSql += " SUM(m.qty_ea) AS qty_ea, SUM(m.qty) AS qty,";
            sSql += " e.equip_code, e.equip_name, ";
            sSql += " 1 AS coloryn,";
            sSql += " po.order_no_group AS order_lot,";
            sSql += " pp.color_name";
            sSql += sSqlJoin;
            sSql += " GROUP BY po.order_dt, po.code, p.code1, p.code2, p.pce_bcode1, p.name, p.norm,";
            sSql += " p.packqty, p.bowlpackqty, e.equip_code, e.equip_name, po.order_no_group, pp.color_name";
            sSql += " ORDER BY po.order_dt, m.scode, p.name, p.norm, m.pcode, m.midx";

            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(sSql);
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "midx" });

            if (m_dtTable != null)
            {
                // Added columns are created even for an empty result, so the grid's quantity
                // columns always exist. They are only filled when there are rows.
                SetAddColumn();

                if (m_dtTable.Rows.Count > 0)
                {
                    AddColTable(sSqlColumn);
                    CaleColEmpty();
                }
            }

            dataGrid1.ItemsSource = m_dtTable;

            if (m_dtTable != null)
            {
                if (m_dtTable.Rows.Count == 0)
                    FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);

                if (m_dtTable.Rows.Count > 0)
                {
                    ((TableView)dataGrid1.View).Focus();
                }
                    
            }
            else
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }
        }

        /// <summary>
        /// Sums stock_move quantities for the report's lots and adds them to matching grid rows.
        /// The inner query lists the distinct order_no_group values that pass _sWhere. Stock moves
        /// with those lot numbers are summed per source and target office and storehouse, product
        /// and lot.
        /// </summary>
        private void AddColTable(string _sWhere)
        {
            int i = 0;
            string sSql = string.Empty;
            string sColumn = string.Empty;
            string sColumn2 = string.Empty;
            DataTable dtTemp = null;

            sSql = "SELECT";
            sSql += " a.dcs_lot_no,";
            sSql += " a.ocode_o, a.scode_o,";
            sSql += " a.ocode_i, a.scode_i,";
            sSql += " a.pcode,";
            sSql += " sum(a.qty) AS qty";
            sSql += " FROM stock_move AS a";
            sSql += " INNER JOIN";
            sSql += " (SELECT";
            sSql += " po.order_no_group AS order_lot";
            // _sWhere begins with " FROM ... WHERE", so it supplies both the FROM and the WHERE of
            // the subquery.
            sSql += _sWhere;
            sSql += " GROUP BY po.order_no_group";
            sSql += " ) AS b ON a.dcs_lot_no = b.order_lot";
            sSql += " GROUP BY a.ocode_o, a.scode_o, a.ocode_i, a.scode_i, a.pcode, a.dcs_lot_no";
            sSql += " ORDER BY a.dcs_lot_no";

            dtTemp = GVar.Db.GetDataTable(sSql);

            // With no result, the added columns keep their default 0.
            if (dtTemp == null) return;
            if (dtTemp.Rows.Count == 0) return;

            
            foreach (DataRow row in dtTemp.Rows)
            {
                // The target storehouse code picks the qty_o_N column for codes 1, 3, 4, 6, 7 and
                // 8; any other code adds nothing here.
                switch (GMod.ConvertToInt(row["scode_i"]))
                {
                    case 1:
                        sColumn = "qty_o_1";
                        break;
                    case 3:
                        sColumn = "qty_o_3";
                        break;
                    case 4:
                        sColumn = "qty_o_4";
                        break;
                    case 6:
                        sColumn = "qty_o_6";
                        break;
                    case 7:
                        sColumn = "qty_o_7";
                        break;
                    case 8:
                        sColumn = "qty_o_8";
                        break;
                    default:
                        sColumn = "";
                        break;
                }

                // Source storehouse 6 is counted separately in qty_i_6, so one group can feed two
                // columns. For example, source 6 and target 3 with qty 10 add 10 to both qty_o_3
                // and qty_i_6.
                if (GMod.ConvertToInt(row["scode_o"]) == 6)
                {
                    sColumn2 = "qty_i_6";
                }
                else
                {
                    sColumn2 = "";
                }

                if (sColumn != "" || sColumn2 != "")
                {
                    // Every grid row with the same product and lot gets the amount, including rows
                    // from different dates, equipment or colors that share the lot.
                    DataRow[] rows = m_dtTable.Select(string.Format(" pcode = {0} AND order_lot = '{1}'",
                        row["pcode"].ToString(), row["dcs_lot_no"].ToString()));
                    if (rows.Length > 0)
                    {
                        for (i = 0; i < rows.Length; i++)
                        {
                            if (sColumn != "")
                            {
                                // Adds to the running value, which starts at the column default 0;
                                // double.Parse reads the text in the current culture.
                                rows[i][sColumn] = double.Parse(rows[i][sColumn].ToString())
                                    + double.Parse(row["qty"].ToString());
                            }

                            if (GMod.ConvertToInt(row["scode_o"]) == 6 && sColumn2 != "")
                            {
                                rows[i][sColumn2] = double.Parse(rows[i][sColumn2].ToString())
                                    + double.Parse(row["qty"].ToString());
                            }
                        }

                    }
                }
            }
            
        }

        /// <summary>
        /// qty_empty is qty minus qty_o_1: qty 100 with 30 moved to storehouse 1 gives 70.
        /// AcceptChanges marks each row unchanged after the edit.
        /// </summary>
        private void CaleColEmpty()
        {
            double dqty = 0;
            double dqty1 = 0;

            foreach (DataRow row in m_dtTable.Rows)
            {
                dqty = GMod.ConvertToDouble(row["qty"].ToString());
                dqty1 = GMod.ConvertToDouble(row["qty_o_1"].ToString());

                row["qty_empty"] = dqty - dqty1;
                row.AcceptChanges();
            }
        }

        #endregion

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // Refills the storehouse list for the newly selected office, parsing its value as an
            // int. This does not run a query.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice.SelectedValue.ToString()), "")
              , FillComboBoxUtil.TopItemType.ALL, null);
        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A storehouse change takes effect on the next query only.
            if (e.RemovedItems.Count == 0) return;
        }
        private void cmbEquip_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbEquip.Items.Count == 0) return;

            // Saves the equipment SelectedIndex under "cmbEquip", then runs a query.
            m_cfgForm.SetValue("cmbEquip", cmbEquip.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
    }
}
