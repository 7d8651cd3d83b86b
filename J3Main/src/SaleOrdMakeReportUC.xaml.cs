/*
 * Builds a per-product report that sets stock on hand against outstanding sales orders and recent
 * sales, shown in a grid inside an MDI child window. Window_Loaded restores saved settings and
 * fills the product finder, the office, category and mode controls, and InitSpread sets number
 * formats and footer totals. A query (the button, F5, a combo change or a finished product search)
 * first runs SetGrid1HeaderName, which rebuilds the day headers and the shared m_date array.
 * RefreshSheet then loads product rows, adds empty numeric columns and fills them in a fixed
 * order: stock, overdue orders, per-day orders, later orders, past-month sales, current-month
 * sales and finally retention, which may delete rows. Each fill step gets the same WHERE fragment,
 * whose clauses all begin with " AND". Totals and status labels are not stored; the grid's
 * unbound-column handler works them out on demand from the filled columns.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Data;

using MjWpfControls;
using MjWpfForms;
using MjLib;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;

using DevExpress.XtraReports.UI;

using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// SaleOrdMakeReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	public partial class SaleOrdMakeReportUC : MdiChildCommon
    {
        /// <summary>
        /// Result table bound to the grid, rebuilt on every query; its primary key on "code" lets
        /// the fill steps match their result rows to products with Rows.Find.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Per-form user settings: saved mode, category, retention checkbox and row-limit box. They
        /// are read in Window_Loaded and written back by the change handlers and on closing.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, keyed by the form config's ID, so they can only be created after
        /// m_cfgForm.
        /// </summary>
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// Index values of cmbMode; Window_Loaded only accepts a saved mode in the range 0 to 2 and
        /// falls back to 0 otherwise.
        /// </summary>
        private const int MODE_PRODUCE = 0;
        private const int MODE_OUTSOURCE = 1;
        private const int MODE_PACKING = 2;

        /// <summary>
        /// Copied from cmbMode at load and at each query. BuildModeCondition reads it to narrow the
        /// product list, and the cst_state_4/5 columns read it to choose between total stock and
        /// the sh1 column.
        /// </summary>
        private int m_mode;

        /// <summary>
        /// Store-house codes compared with stock_current.scode in the subqueries built by
        /// BuildModeCondition.
        /// </summary>
        private const int SCODE_MAIN = 1;
        private const int SCODE_PRODUCE = 5;
        private const int SCODE_OUTSOURCE = 6;
        private const int SCODE_PACKING = 7;

        /// <summary>
        /// Ten "yyyy-MM-dd" strings, one for each of day1..day10, filled by SetGrid1HeaderName.
        /// RefreshSheetOrd matches delivery dates to their index, and RefreshSheetOrd_After uses
        /// the last element as its lower bound, so headers must be built before any query.
        /// </summary>
        private string[] m_date = new string[10];

        /// <summary>
        /// Loads the form settings first, because the grid settings are looked up by the form
        /// config's ID.
        /// </summary>
        public SaleOrdMakeReportUC()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load routine rejects the form, the window closes and none of the
            // control setup below runs.
            if (LoadedCommon(m_cfgForm) == false) 
            {
                Close();
                return;
            }

            searchLimitBox.Setting(m_cfgForm);
            
            // A per-PC flag selects which finder parameter type fbProduct uses. Both types get the
            // same settings: box and set data hidden, multi-select allowed, no multi-quantity
            // view. fbProduct_GotFocus checks the flag again later.
            if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                ProductFindWindow.Params p = new ProductFindWindow.Params("");
                p.IsShowBoxData = false;
                p.IsShowSetData = false;
                p.IsAllowMultiSelect = true;
                p.IsMultiQtyView = false;
                fbProduct.Parms = p;
            }
            else
            {
                ProductInformalFindWindow.Params p = new ProductInformalFindWindow.Params("");
                p.IsShowBoxData = false;
                p.IsShowSetData = false;
                p.IsAllowMultiSelect = true;
                p.IsMultiQtyView = false;
                fbProduct.Parms = p;
			}

            // The office list is filled with a different second argument depending on
            // AddonOfficesDirector, and it preselects the login user's office. Every fill step
            // parses the selected office value as an int, so a selection must exist before a
            // query.
            if(GVar.ConfigDB.AddonOfficesDirector)
				J3Main.Modules.FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            else
				J3Main.Modules.FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);

			// The category list gets an "all" item at index 0, and RefreshSheet adds a category
			// filter only for a higher index. The saved value, or "-1" if none is saved, is
			// preselected.
			J3Main.Modules.FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProductCategory", "-1"));
            // bool.Parse accepts only "True"/"False" text, which is what
            // chkRetentionGoodsZeroLimitShow_Click stores.
            chkRetentionGoodsZeroLimitShow.IsChecked = bool.Parse(m_cfgForm.GetValue("완제품_보유율0_제외", false.ToString()));

            // An unparsable saved mode leaves nMode at 0, and an out-of-range value also becomes
            // 0; for example, a saved "5" opens in mode 0.
            int nMode;
            int.TryParse(m_cfgForm.GetValue("사용자지정", 0.ToString()), out nMode);

            cmbMode.SelectedIndex = (nMode >= 0 && nMode <= 2) ? nMode : 0;
            m_mode = cmbMode.SelectedIndex;

            InitSpread();
        }

        /// <summary>
        /// Quantity columns use the database's configured number of quantity decimals, and the two
        /// retention columns show as percentages with 2 decimals. Columns are addressed by field
        /// name, so these names must match the grid's columns.
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, 
                this, 
                MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);

            dataGrid1.SetColumnTypeNumber("jego", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("remainder_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("day1", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("day2", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("day3", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("day4", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("day5", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("f01sum", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("outofstock1", GVar.ConfigDB.OptQtyDecNum);

            dataGrid1.SetColumnTypeNumber("day6", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("day7", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("day8", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("day9", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("day10", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("afterqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("f02sum", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("outofstock2", GVar.ConfigDB.OptQtyDecNum);

            dataGrid1.SetColumnTypePercent("retention", 2);
            dataGrid1.SetColumnTypePercent("retention_goods", 2);

            dataGrid1.SetColumnTypeNumber("month_outqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("month_cur", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("month1", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("month2", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("month3", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("month4", GVar.ConfigDB.OptQtyDecNum);

            dataGrid1.SetColumnTypeNumber("cst_max_safe_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("cst_min_safe_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("cst_angle_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("cst_angle_per_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("cst_hourly_make", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("cst_angle_full_qty", GVar.ConfigDB.OptQtyDecNum);

            dataGrid1.SetColumnTypeNumber("sh5", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("sh6", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("sh3", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("sh8", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("sh7", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("sh1", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("sh4", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("shsum", GVar.ConfigDB.OptQtyDecNum);
			
		    // Footer totals are sums over the quantity columns. Each retention column gets two
		    // summaries, one Custom and one Average.
		    dataGrid1.AddTotalSummary("jego", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("outofstock_total", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("remainder_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("f01sum", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("outofstock1", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("f02sum", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("outofstock2", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("sh5", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("sh6", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("sh3", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("sh8", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("sh1", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("sh7", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("sh4", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("shsum", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            dataGrid1.AddTotalSummary("retention", 2, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("retention_goods", 2, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("retention", 2, DevExpress.Data.SummaryItemType.Average);
            dataGrid1.AddTotalSummary("retention_goods", 2, DevExpress.Data.SummaryItemType.Average);
        }

        /// <summary>
        /// Fills the day/month headers and m_date as soon as the grid has rendered, so m_date holds
        /// dates even before the first query.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            SetGrid1HeaderName();
        }

        /// <summary>
        /// Saves the form settings and the grid layout so the next opening restores them.
        /// </summary>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// Only unmodified F5, F7, F8 and Esc are mapped to the query, print, Excel and close
        /// buttons. Marking them handled stops the key from reaching the focused control.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;

                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;

                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing requires the print permission. Without it an information message is shown
            // and nothing is printed.
            if(!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068, string.Empty);
                return;
            }

            // Prints the grid in landscape with the window title as the page header.
            MjWpfControls.MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = Title;
            content.IsLandscape = true;

            dataGrid1.PrintDialog(content, false);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Headers and m_date are rebuilt from the current dtpDate before loading, so the order
            // and sale date conditions match what the headers show.
            SetGrid1HeaderName();

            // A negative index (no selection) is treated as mode 0. The wait cursor stays on for
            // the whole synchronous load.
            m_mode = (cmbMode.SelectedIndex < 0) ? 0 : cmbMode.SelectedIndex;
            this.Cursor = Cursors.Wait;
            RefreshSheet();
            this.Cursor = Cursors.Arrow;
        }

        private void RefreshSheet()
        {
            // Clears the old table and unbinds the grid before the new query is built.
            m_dtTable = null;
            dataGrid1.ItemsSource = null;

            string sSQL = string.Empty;

            // Base product query. cst_safe_qty and jego start as literal zeros, and
            // RefreshSheetStock later overwrites jego for products that have stock rows.
            sSQL = "SELECT p.code, p.code1 AS code1, p.code2 AS code2, p.name AS pname, p.norm AS pnorm,";
            sSQL += " p.cst_mix, p.cst_mix_color,";
            sSQL += " p.cst_min_safe_qty, 0 AS cst_safe_qty,";
            sSQL += " p.cst_max_safe_qty, p.cst_angle_norm,";
            sSQL += " p.cst_safe_update,";
            sSQL += " p.cst_angle_qty, p.cst_angle_per_qty,";
            sSQL += " p.cst_produce_yn, p.cst_cutting_yn,";
            sSQL += " p.cst_cycle_time, p.cst_cycle_rate,";
            sSQL += " 0 AS jego";
            sSQL += " FROM product_m AS p";
            sSQL += " INNER JOIN product_category AS pc ON(p.prod_cate_code = pc.code)";

            // Every clause in sWHR starts with " AND", and Substring(4) strips that prefix when
            // "WHERE" is prepended. For example, " AND p.code <> 1 AND p.code = 12" becomes "
            // WHERE p.code <> 1 AND p.code = 12". The same fragment goes to each fill step.
            string sWHR = string.Empty;
            sWHR += " AND p.code <> 1";

            // A multi-select result wins over a single product. A single code is used only when it
            // parses to a number above 0; otherwise a non-empty finder text is matched with LIKE,
            // with quotes doubled and no wildcards added, so the user's own pattern decides the
            // match.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
			{
                sWHR += " AND p.code = " + fbProduct.Code;
            }
			else if (fbProduct.Text != string.Empty)
            {
                sWHR += " AND p.name LIKE '" + fbProduct.Text.Replace("'", "''") + "'";
            }

            }
            else
            {
                // The multi-select result is appended right after "p.code", so it must already be
                // a complete predicate tail, for example an IN list.
                sWHR += string.Format(" AND p.code {0}", fbProduct.ResultMutiCode);
            }
            // Index 0 is the "all" item. Any other selection keeps products whose category code2
            // starts with the selected value.
            if (cmbProductCategory.SelectedIndex > 0)
            {
                sWHR += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString().Replace("'", "''") + "%'";
            }

            // The mode condition goes into the shared fragment, so it also narrows the stock,
            // order and sale queries below.
            sWHR += BuildModeCondition();

            if (sWHR != string.Empty)
            {
                sSQL += " WHERE" + sWHR.Substring(4);
            }

            sSQL += " ORDER BY p.code1";

            // When the row-limit box is checked, the database helper rewrites the query to return
            // at most the entered number of rows.
            if (searchLimitBox.IsChecked)
            {
                sSQL = GVar.Db.MakeSqlLimit(sSQL, searchLimitBox.GetIntValue());
            }

            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }
            m_dtTable = GVar.Db.GetDataTable(sSQL);

            // The key on "code" is what makes the Rows.Find lookups in the order and sale steps
            // work.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });

            // The extra columns must be added before any fill step writes to them. Retention runs
            // last because it reads the jego and sh1 values written by RefreshSheetStock and may
            // delete rows.
            if (m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                SetProdAddColumn();

                RefreshSheetStock(sWHR);
                RefreshSheetRemain(sWHR);
                RefreshSheetOrd(sWHR);
                RefreshSheetOrd_After(sWHR);
                RefreshSheetSale(sWHR);
                RefreshSheetSaleCurMonth(sWHR);
                RefreshSheetRetention();
            }

            dataGrid1.ItemsSource = m_dtTable;

            dataGrid1.View.Focus();

            if (m_dtTable.Rows.Count > 0)
                dataGrid1.View.Focus();
        }

        /// <summary>
        /// Mode 0 adds no filter. Outsource mode keeps products that have any stock_current row
        /// with scode 6, whatever its quantity. Any other mode keeps products whose summed quantity
        /// over scodes 5, 6 and 7 is above 0; for example, rows of 3, -3 and 0 sum to 0, so the
        /// product is dropped.
        /// </summary>
        private string BuildModeCondition()
        {
            if (m_mode == MODE_PRODUCE)
            {
                return string.Empty;
            }

            string shareSql = string.Empty;

            // Without stock sharing, the stock subqueries count only the selected office's rows.
            if (GVar.ConfigDB.OptUseStockShare == false)
            {
                shareSql = " AND sx.ocode = " + int.Parse(cmbOffice.SelectedValue.ToString());
            }

            if (m_mode == MODE_OUTSOURCE)
            {
                return " AND EXISTS (SELECT 1 FROM stock_current AS sx WHERE sx.pcode = p.code AND sx.scode = " + SCODE_OUTSOURCE + shareSql + ")";
            }

            return " AND (SELECT IFNULL(SUM(sx.qty), 0) FROM stock_current AS sx WHERE sx.pcode = p.code AND sx.scode IN (" + SCODE_PRODUCE + "," + SCODE_OUTSOURCE + "," + SCODE_PACKING + ")" + shareSql + ") > 0";
        }

        /// <summary>
        /// Adds the columns filled later, all typed double and defaulting to DBNull, so a cell
        /// stays empty until a step writes it; the unbound handler reads empty cells as 0.
        /// Columns.Add rejects a name the table already has, so this runs once per loaded table.
        /// Only store houses 1, 3, 4, 5, 6, 7 and 8 get an sh column.
        /// </summary>
        private void SetProdAddColumn()
        {
            DataColumn dc = new DataColumn("month_cur", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);

            dc = new DataColumn("makeday", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);

            dc = new DataColumn("month_outqty", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);
            dc = new DataColumn("remainder_qty", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);

            dc = new DataColumn("day1", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);
            dc = new DataColumn("day2", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);
            dc = new DataColumn("day3", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);
            dc = new DataColumn("day4", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);
            dc = new DataColumn("day5", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);
            dc = new DataColumn("day6", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);
            dc = new DataColumn("day7", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);
            dc = new DataColumn("day8", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);
            dc = new DataColumn("day9", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);
            dc = new DataColumn("day10", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);
            dc = new DataColumn("afterqty", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);
            dc = new DataColumn("month1", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);
            dc = new DataColumn("month2", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);
            dc = new DataColumn("month3", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);
            dc = new DataColumn("month4", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);
            dc = new DataColumn("sh5", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);
            dc = new DataColumn("sh6", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);
            dc = new DataColumn("sh3", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);
            dc = new DataColumn("sh8", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);
            dc = new DataColumn("sh7", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);
            dc = new DataColumn("sh1", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);
            dc = new DataColumn("sh4", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);
            dc = new DataColumn("shsum", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);

            dc = new DataColumn("retention", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);
			
			dc = new DataColumn("retention_goods", typeof(double));
            dc.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dc);
        }

        /// <summary>
        /// Writes total stock into jego and per-store-house stock into the sh columns, then the sum
        /// of the sh columns into shsum.
        /// </summary>
        private void RefreshSheetStock(string _sWHR)
        {
            string sSQL = string.Empty;
            double qty = 0;
            // The selected office, used below to restrict stock when stock is not shared.
            int nOCode = int.Parse(cmbOffice.SelectedValue.ToString());

            if (m_cfgForm.GetValue("재고보기_창고구분", "0") == "0")
			{
                int nSCode = GVar.LoginUser.StoreHouseCode;
            }
            else
			{
                StoreHousesTable.GetFirstDataInCache(GVar.Db, nOCode);
            }

            // With stock sharing, stock from every office is counted. Otherwise the office
            // condition is appended to this method's own copy of the fragment; strings are
            // immutable, so the caller's sWHR and the later steps do not see it.
            if (GVar.ConfigDB.OptUseStockShare)
            {
                sSQL = "SELECT s.pcode, s.scode, SUM(s.qty) AS qty";
                sSQL += " FROM stock_current AS s";
                sSQL += " INNER JOIN product_m AS p ON s.pcode = p.code";
                sSQL += " INNER JOIN product_category AS pc ON(p.prod_cate_code = pc.code)";

                if (_sWHR != string.Empty)
                {
                    sSQL += " WHERE" + _sWHR.Substring(4);
                }

                // Grouped by product and store house, so one product can return several rows.
                sSQL += " GROUP BY s.pcode, s.scode";
            }
            else
            {
                sSQL = "SELECT s.pcode, s.scode, SUM(s.qty) AS qty";
                sSQL += " FROM stock_current AS s";
                sSQL += " INNER JOIN product_m AS p ON s.pcode = p.code";
                sSQL += " INNER JOIN product_category AS pc ON(p.prod_cate_code = pc.code)";
                
                _sWHR += " AND s.ocode = " + nOCode;

                if (_sWHR != string.Empty)
                {
                    sSQL += " WHERE" + _sWHR.Substring(4);
                }

                sSQL += " GROUP BY s.pcode, s.scode";
            }

            DataTable dtStock = GVar.Db.GetDataTable(sSQL);

            // With no result, jego keeps the literal 0 from the base query and the sh columns stay
            // empty.
            if (dtStock == null)
            {
                return;
            }

            // Each product is matched by a filter expression on pcode, because dtStock has no key.
            // Example: rows (scode 1, 10), (scode 2, 3), (scode 5, 4) give jego 17, sh1 10 and sh5
            // 4. Scode 2 has no column, so it counts only in jego, and shsum becomes 14.
            foreach (DataRow dr in m_dtTable.Rows)
            {
                qty = 0;

                DataRow[] drs = dtStock.Select("pcode = " + dr["code"].ToString());

                if (drs.Length > 0)
                {
                    if (GVar.ConfigDB.OptUseStockShare)
                    {
                        qty = drs.Sum(row => Convert.ToDouble(row["qty"]));
                    }
                    else
                    {
                        qty = drs.Sum(row => Convert.ToDouble(row["qty"]));
                    }
                    dr["jego"] = qty;
                    foreach (var drStock in drs)
                    {
                        // Store houses without a matching sh column are skipped here, but they
                        // still count in jego.
                        if (m_dtTable.Columns.Contains("sh" + drStock["scode"].ToString()))
                        {
                            dr["sh" + drStock["scode"].ToString()] = drStock["qty"];
                        }
                    }

                    // shsum is the sum of the seven sh columns, each read through
                    // GMod.ConvertToDouble.
                    double shsum5 = 0;
                    double shsum6 = 0;
                    double shsum3 = 0;
                    double shsum8 = 0;
                    double shsum7 = 0;
                    double shsum1 = 0;
                    double shsum4 = 0;

                    if (dr.Table.Columns.Contains("sh5"))
                        shsum5 = GMod.ConvertToDouble(dr["sh5"]);
                    if (dr.Table.Columns.Contains("sh6"))
                        shsum6 = GMod.ConvertToDouble(dr["sh6"]);
                    if (dr.Table.Columns.Contains("sh3"))
                        shsum3 = GMod.ConvertToDouble(dr["sh3"]);
                    if (dr.Table.Columns.Contains("sh8"))
                        shsum8 = GMod.ConvertToDouble(dr["sh8"]);
                    if (dr.Table.Columns.Contains("sh7"))
                        shsum7 = GMod.ConvertToDouble(dr["sh7"]);
                    if (dr.Table.Columns.Contains("sh1"))
						shsum1 = GMod.ConvertToDouble(dr["sh1"]);
					if (dr.Table.Columns.Contains("sh4"))
						shsum4 = GMod.ConvertToDouble(dr["sh4"]);

                    dr["shsum"] = shsum5 + shsum6 + shsum3 + shsum8 + shsum7 + shsum1 + shsum4;
                }

            }
            // Commits the written values so every row is back in the Unchanged state before the
            // next step.
            m_dtTable.AcceptChanges();
            dtStock.Dispose();
        }

        /// <summary>
        /// Overdue outstanding quantity per product: ordered minus shipped over order lines whose
        /// delivery date is before dtpDate and after a fixed lower bound, for the selected office.
        /// </summary>
        private void RefreshSheetRemain(string _sWHR)
        {
            string sSQL = string.Empty;

            int nOCode = int.Parse(cmbOffice.SelectedValue.ToString());

            sSQL = "SELECT d.pcode, SUM(d.qty) - SUM(d.out_tot_qty) AS non_qty ";
            sSQL += " FROM sale_ord_m AS m ";
            sSQL += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx ";
            sSQL += " INNER JOIN product_m AS p ON d.pcode = p.code";
            sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";

            // Keeps only lines not yet fully shipped, compared by absolute value so negative
            // quantities are handled alike. For example, a line with qty 10 and out_tot_qty 4 adds
            // 6, and a line with qty 5 and out_tot_qty 5 is left out.
            _sWHR += " AND (ABS(d.qty) > ABS(d.out_tot_qty)) ";
            _sWHR += " AND m.deliverydate < '" + dtpDate.DateTime.ToString("yyyy-MM-dd") + "' ";
            _sWHR += " AND m.deliverydate > '2023-01-01'";
            _sWHR += " AND m.ocode = " + nOCode;

            if (_sWHR != string.Empty)
            {
                sSQL += " WHERE" + _sWHR.Substring(4);
            }

            sSQL += " GROUP BY d.pcode ";
            sSQL += " ORDER BY d.pcode ";

            DataTable dtRemain = GVar.Db.GetDataTable(sSQL);

            if (dtRemain == null)
            {
                return;
            }

            // Grouping by pcode gives at most one row per product, so the first match holds the
            // whole overdue quantity.
            foreach (DataRow dr in m_dtTable.Rows)
            {
                DataRow[] drs = dtRemain.Select("pcode = " + dr["code"].ToString());

                if (drs.Length > 0)
                {
                    dr["remainder_qty"] = drs[0]["non_qty"];
                }
            }
            m_dtTable.AcceptChanges();
            dtRemain.Dispose();
        }

        /// <summary>
        /// Outstanding quantity per product and delivery date for the ten dates in m_date, written
        /// to day1..day10 by the date's position in the array.
        /// </summary>
        private void RefreshSheetOrd(string _sWHR)
        {
            string sSQL = string.Empty;
            int nOCode = int.Parse(cmbOffice.SelectedValue.ToString());
            int wdIdx = 0;

            sSQL = "SELECT d.pcode, m.deliverydate,  SUM(d.qty) - SUM(d.out_tot_qty) AS qty FROM sale_ord_m AS m";
            sSQL += " INNER JOIN sale_ord_d as d ON m.midx = d.midx";
            sSQL += " INNER JOIN product_m as p ON d.pcode = p.code";
            sSQL += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";            
            // The OR chain is wrapped in parentheses. Without them, AND binds tighter than OR, and
            // the office and unshipped conditions would apply only to the last date.
            _sWHR +=  " AND (" + BuildDateCondition(m_date) + ")";            
            _sWHR += " AND m.ocode = " + nOCode;
            _sWHR += " AND (ABS(d.qty) > ABS(d.out_tot_qty)) ";

            if (_sWHR != string.Empty)
            {
                sSQL += " WHERE" + _sWHR.Substring(4);
            }

            sSQL += " GROUP BY d.pcode, m.deliverydate";


            DataTable dtOrd = GVar.Db.GetDataTable(sSQL);

            if (dtOrd == null)
            {
                return;
            }

            foreach (DataRow drOrd in dtOrd.Rows)
            {
                // Result rows for products not in the loaded table, for example products cut off
                // by the row limit, are skipped.
                DataRow dr = m_dtTable.Rows.Find(drOrd["pcode"]);

                if (dr != null)
                {
                    wdIdx = 0;
                    for (wdIdx = 0; wdIdx < m_date.Length; wdIdx++)
                    {
                        // The delivery date is parsed and reformatted as yyyy-MM-dd so it compares
                        // equal to the m_date strings even if the value carries a time. The
                        // matching index i goes to column "day" + (i+1); each product/date group
                        // is written once.
                        if (Convert.ToDateTime(drOrd["deliverydate"].ToString()).ToString("yyyy-MM-dd") == m_date[wdIdx])
                        {
                            dr["day" + (wdIdx + 1).ToString()] = drOrd["qty"];
                            break;
                        }
                    }
                }
            }
            m_dtTable.AcceptChanges();
            dtOrd.Dispose();
        }

        /// <summary>
        /// Outstanding quantity for delivery dates after the tenth listed weekday, written to
        /// afterqty. It depends on m_date already being filled.
        /// </summary>
        private void RefreshSheetOrd_After(string _sWHR)
        {
            string sSQL = string.Empty;
            int nOCode = int.Parse(cmbOffice.SelectedValue.ToString());

            sSQL = "SELECT d.pcode, SUM(d.qty) - SUM(d.out_tot_qty) AS qty FROM sale_ord_m AS m";
            sSQL += " INNER JOIN sale_ord_d as d ON m.midx = d.midx";
            sSQL += " INNER JOIN product_m as p ON d.pcode = p.code";
            sSQL += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";

            // The dates are compared as yyyy-MM-dd text, where text order matches date order.
            _sWHR +=  " AND m.deliverydate > '" + m_date[m_date.Length - 1] + "'";
            _sWHR += " AND m.ocode = " + nOCode;
            _sWHR += " AND (ABS(d.qty) > ABS(d.out_tot_qty)) ";

            if (_sWHR != string.Empty)
            {
                sSQL += " WHERE" + _sWHR.Substring(4);
            }

            sSQL += " GROUP BY d.pcode";

            DataTable dtOrd = GVar.Db.GetDataTable(sSQL);

            if (dtOrd == null)
            {
                return;
            }

            foreach (DataRow drOrd in dtOrd.Rows)
            {
                DataRow dr = m_dtTable.Rows.Find(drOrd["pcode"]);

                if (dr != null)
                {
                    dr["afterqty"] = drOrd["qty"];
                }
            }
            m_dtTable.AcceptChanges();
            dtOrd.Dispose();
        }

        //날짜 검색문 
        private string BuildDateCondition(string[] dates)
        {
            // Joins one equality test per date with OR and no trailing OR. Three dates give "
            // m.deliverydate = 'd1' OR  m.deliverydate = 'd2' OR  m.deliverydate = 'd3'".
            StringBuilder dateCondition = new StringBuilder();
            for (int i = 0; i < dates.Length; i++)
            {
                string dateStr = " m.deliverydate = '" + dates[i] + "'";
                if (i < dates.Length - 1) 
                {
                    dateStr += " OR ";
                }
                dateCondition.Append(dateStr);
            }
            return dateCondition.ToString();
        }

        /// <summary>
        /// Sales quantity for each of the four calendar months before dtpDate's month goes into
        /// month1..month4, with month1 the nearest. Their average goes into month_outqty.
        /// </summary>
        private void RefreshSheetSale(string _sWHR)
        {
            string sSQL = string.Empty;
            int nOCode = int.Parse(cmbOffice.SelectedValue.ToString());
            string sReference1 = string.Empty;

            // The end of the range is the last day of the previous month, whatever day dtpDate is.
            // DaysInMonth handles both 28-day and 31-day months.
            DateTime lastMonth = dtpDate.DateTime.AddMonths(-1);
            DateTime endOfMonth = new DateTime(lastMonth.Year, lastMonth.Month, DateTime.DaysInMonth(lastMonth.Year, lastMonth.Month));

            sReference1 = endOfMonth.ToString("yyyy-MM-dd");

            sSQL = "SELECT d.pcode, substr(m.dealdate, 1, 7) AS dealdate, SUM(d.qty) AS qty FROM sale_m AS m";
            sSQL += " INNER JOIN sale_d AS d ON m.midx = d.midx";
            sSQL += " INNER JOIN product_m as p ON d.pcode = p.code";
            sSQL += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";

            // The "01" in the format string is literal, so the range starts on the first day of
            // the fourth month back. AddMonths only moves the month, so the day of dtpDate does
            // not matter.
            _sWHR += " AND m.dealdate BETWEEN '" + dtpDate.DateTime.AddMonths(-4).ToString("yyyy-MM-01") + "' AND '" + sReference1 + "'";
            _sWHR += " AND m.ocode = " + nOCode;

            if (_sWHR != string.Empty)
            {
                sSQL += " WHERE" + _sWHR.Substring(4);
            }

            // Grouping on the first seven characters of dealdate gives one row per product and
            // year-month, which is compared below with yyyy-MM strings.
            sSQL += " GROUP BY d.pcode, substr(m.dealdate,1,7)";

            DataTable dt = GVar.Db.GetDataTable(sSQL);

            if (dt == null)
            {
                return;
            }

            foreach (DataRow dr in dt.Rows)
            {
                DataRow dr2 = m_dtTable.Rows.Find(dr["pcode"]);

                if (dr2 != null)
                {
                    // Each group's year-month picks one of the four month columns. Months outside
                    // the range cannot occur because of the BETWEEN filter.
                    if (dr["dealdate"].ToString() == dtpDate.DateTime.AddMonths(-1).ToString("yyyy-MM"))
                    {
                        dr2["month1"] = dr["qty"];
                    }

                    else if (dr["dealdate"].ToString() == dtpDate.DateTime.AddMonths(-2).ToString("yyyy-MM"))
                    {
                        dr2["month2"] = dr["qty"];
                    }

                     else if (dr["dealdate"].ToString() == dtpDate.DateTime.AddMonths(-3).ToString("yyyy-MM"))
                    {
                        dr2["month3"] = dr["qty"];
                    }
                    else if (dr["dealdate"].ToString() == dtpDate.DateTime.AddMonths(-4).ToString("yyyy-MM"))
                    {
                        dr2["month4"] = dr["qty"];
                    }
                }
            }
            // The divisor is always 4, and empty months count as 0. For example, sales of 40,
            // none, 20 and 12 give 72 / 4 = 18. A product with no sales at all gets 0, not an
            // empty cell.
            double total = 0;
            foreach (DataRow dr3 in m_dtTable.Rows)
            {
               total = GMod.ConvertToDouble(dr3["month1"].ToString()) + GMod.ConvertToDouble(dr3["month2"].ToString()) + GMod.ConvertToDouble(dr3["month3"].ToString()) + GMod.ConvertToDouble(dr3["month4"].ToString());
               dr3["month_outqty"] = total / 4;
            }
            m_dtTable.AcceptChanges();
            dt.Dispose();
        }

        /// <summary>
        /// Month-to-date sales into month_cur, from the first of dtpDate's month through the day
        /// before dtpDate.
        /// </summary>
        private void RefreshSheetSaleCurMonth(string _sWHR)
        {
            DateTime currentMonthStart = new DateTime(dtpDate.DateTime.Year, dtpDate.DateTime.Month, 1);
            DateTime currentMonthEnd = dtpDate.DateTime.AddDays(-1);

            // When dtpDate is the first of the month the range is empty, so the method returns
            // early and month_cur stays empty.
            if (currentMonthEnd < currentMonthStart)
            {
                return;
            }
            int nOCode = int.Parse(cmbOffice.SelectedValue.ToString());
            string sSQL = "SELECT d.pcode, SUM(d.qty) AS qty FROM sale_m AS m";
            sSQL += " INNER JOIN sale_d AS d ON m.midx = d.midx";
            sSQL += " INNER JOIN product_m as p ON d.pcode = p.code";
            sSQL += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";

            _sWHR += " AND m.dealdate BETWEEN '" + currentMonthStart.ToString("yyyy-MM-dd") + "' AND '" + currentMonthEnd.ToString("yyyy-MM-dd") + "'";
            _sWHR += " AND m.ocode = " + nOCode;

            if (_sWHR != string.Empty)
            {
                sSQL += " WHERE" + _sWHR.Substring(4);
            }

            sSQL += " GROUP BY d.pcode";

            DataTable dt = GVar.Db.GetDataTable(sSQL);

            if (dt == null)
            {
                return;
            }

            foreach (DataRow dr in dt.Rows)
            {
                DataRow dr2 = m_dtTable.Rows.Find(dr["pcode"]);
                if (dr2 != null)
                {
                    dr2["month_cur"] = dr["qty"];
                }
            }
            m_dtTable.AcceptChanges();
            dt.Dispose();
        }

        //보유율
        private void RefreshSheetRetention()
        {
            // Writes retention (total stock as a percentage of cst_min_safe_qty) and
            // retention_goods (sh1 as a percentage of it). jego and cst_min_safe_qty are parsed
            // directly, so every row needs numeric values in both.
            double jego = 0;
            double min_safe = 0;
            double sh1 = 0;
            foreach (DataRow dr in m_dtTable.Rows)
            {
                jego = Double.Parse(dr["jego"].ToString());
                min_safe = Double.Parse(dr["cst_min_safe_qty"].ToString());
                sh1 = GMod.ConvertToDouble(dr["sh1"]);

                // A zero minimum would divide by zero, so both percentages are set to 0.
                // Otherwise, for example, jego 30, sh1 10 and minimum 40 give 75 and 25.
                if (min_safe == 0)//보유적정량이 0일 때 
                {
                    dr["retention"] = 0;
                    dr["retention_goods"] = 0;
                }
                else
                {
                    dr["retention"] = jego / min_safe * 100;
                    dr["retention_goods"] = sh1 / min_safe * 100;
                }

                
                // With the box checked, rows whose retention_goods is exactly 0 are marked
                // deleted; this includes every row with a zero minimum. Rows were committed by the
                // earlier steps, so Delete only marks them, the loop keeps going, and the
                // AcceptChanges below removes them.
                if (chkRetentionGoodsZeroLimitShow.IsChecked == true && dr["retention_goods"].ToString() == "0")
                {
                    dr.Delete();
                }
            }
            m_dtTable.AcceptChanges();
        }
        /// <summary>
        /// Raises the query button's Click, so the search box takes the same path as the button.
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// A change with no removed item is the first selection, for example when the list is
        /// filled, and does not trigger a query. Real changes of office reload the report.
        /// </summary>
        private void cmbOffice_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            if (cmbOffice.Items.Count == 0) return;
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Saves the new mode index for the next opening and then reloads. btnQuery_Click reads the
        /// mode again from the combo.
        /// </summary>
        private void cmbMode_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            if (cmbMode.SelectedIndex < 0) return;

            m_cfgForm.SetValue("사용자지정", cmbMode.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Changing the date only rebuilds the headers and m_date. The rows keep the old data until
        /// the next query.
        /// </summary>
        private void dtpDate_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            SetGrid1HeaderName();
        }

        /// <summary>
        /// Day columns get ten consecutive weekdays starting at dtpDate itself, or at the next
        /// Monday if it falls on a weekend. Starting on a Thursday gives Thu, Fri, Mon, Tue, Wed,
        /// Thu, Fri, Mon, Tue, Wed, so day1..day5 need not be one calendar week. Headers read
        /// "MM/dd(ddd)" in the current culture.
        /// </summary>
        private void SetGrid1HeaderName()
        {
            int nCol;

            DateTime dtTarget = dtpDate.DateTime;

            for (nCol = 1; nCol <= 10; nCol++)
            {
                DateTime nextWeekday = GetNextWeekday(dtTarget);

                dataGrid1.Columns["day" + nCol].Header = nextWeekday.ToString("MM") + "/" + nextWeekday.ToString("dd") + "(" + nextWeekday.ToString("ddd") + ")";
                m_date[nCol - 1] = nextWeekday.ToString("yyyy-MM-dd");

                // The next search starts the day after the weekday just used. Without this step
                // every column would get the same date.
                dtTarget = nextWeekday.AddDays(1);
            }

            // Month headers name the 1st to 4th months before dtpDate, in the same order that
            // RefreshSheetSale uses for month1..month4.
            for (nCol = 1; nCol <= 4; nCol++)
            {
                dataGrid1.Columns["month" + nCol].Header = dtpDate.DateTime.AddMonths(nCol * -1).ToString("MM월");
            }
        }

        /// <summary>
        /// Returns the date unchanged on a weekday. Saturday moves forward 2 days and Sunday 1 day,
        /// in both cases to Monday; the time of day is kept.
        /// </summary>
        private DateTime GetNextWeekday(DateTime startDate)
        {
            while (startDate.DayOfWeek == DayOfWeek.Saturday || startDate.DayOfWeek == DayOfWeek.Sunday)
            {
                startDate = startDate.AddDays(1);
            }
            return startDate;
        }

        /// <summary>
        /// The first selection is ignored, as in the other combos. A null value stores the existing
        /// saved value again, and then the report reloads.
        /// </summary>
        private void cmbProductCategory_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            if (cmbProductCategory.Items.Count == 0) return;
            if (cmbProductCategory.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProductCategory", cmbProductCategory.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbProductCategory", m_cfgForm.GetValue("cmbProductCategory", "-1"));
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // On OK the category returned by the popup is selected and the grid is cleared until
            // the next query.
            ProductCategoryPopUpWindow winProductCategory = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            winProductCategory.Owner = this.Owner;

            bool? dlgResult = winProductCategory.ShowDialog();
            if (dlgResult == true)
            {
                cmbProductCategory.SelectedValue = winProductCategory.Code2_Sub_Result;
                dataGrid1.ItemsSource = null;
            }
        }

        /// <summary>
        /// A failed search leaves the grid as it is; a successful one reloads at once.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            if (!succ)
            {
                return;
            }

            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// The per-PC flag may change while the window is open, so on focus the finder's parameter
        /// type is brought back in line with it. The type is recognised by its ToString text, which
        /// for these classes is the full type name with "+" marking the nested class.
        /// </summary>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params"||
                    fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductFindWindow.Params p = new ProductFindWindow.Params("");
                    p.IsShowBoxData = false;
                    p.IsShowSetData = false;
                    p.IsAllowMultiSelect = true;
                    p.IsMultiQtyView = false;
                    fbProduct.Parms = p;
                }
                return;
            }
            else
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params"||
                    fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductInformalFindWindow.Params p = new ProductInformalFindWindow.Params("");
                    p.IsShowBoxData = false;
                    p.IsShowSetData = false;
                    p.IsAllowMultiSelect = true;
                    p.IsMultiQtyView = false;
                    fbProduct.Parms = p;
                }
            }
        }

        /// <summary>
        /// Fills the grid's unbound columns on each value request; set requests are ignored. Each
        /// branch reads the row's values, treats DBNull as 0, and for the status columns leaves the
        /// value unset when no label applies.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                if (e.Column.FieldName == "cst_mix_color_display")
                {
                    if (e.GetListSourceFieldValue("cst_mix_color") != DBNull.Value)
                    {
                        // BitConverter returns the int's bytes in machine order, least significant
                        // first on little-endian hardware. The first byte becomes alpha, then red,
                        // green and blue; for example, 0x11223344 gives A=0x44, R=0x33, G=0x22,
                        // B=0x11.
                        byte[] temp = BitConverter.GetBytes(int.Parse(e.GetListSourceFieldValue("cst_mix_color").ToString()));
                        System.Windows.Media.Color c = new System.Windows.Media.Color { A = temp[0], R = temp[1], G = temp[2], B = temp[3] };
                        e.Value = c;
                    }
                }
                else if (e.Column.FieldName == "f01sum")
                {
                    double day1 = 0;
                    double day2 = 0;
                    double day3 = 0;
                    double day4 = 0;
                    double day5 = 0;
                    if (e.GetListSourceFieldValue("remainder_qty") != DBNull.Value)
                    {
                        double remainder_qty = double.Parse(e.GetListSourceFieldValue("remainder_qty").ToString());
                    }
                    if (e.GetListSourceFieldValue("day1") != DBNull.Value)
                    {
                        day1 = double.Parse(e.GetListSourceFieldValue("day1").ToString());
                    }
                    if (e.GetListSourceFieldValue("day2") != DBNull.Value)
                    {
                        day2 = double.Parse(e.GetListSourceFieldValue("day2").ToString());
                    }
                    if (e.GetListSourceFieldValue("day3") != DBNull.Value)
                    {
                        day3 = double.Parse(e.GetListSourceFieldValue("day3").ToString());
                    }
                    if (e.GetListSourceFieldValue("day4") != DBNull.Value)
                    {
                        day4 = double.Parse(e.GetListSourceFieldValue("day4").ToString());
                    }
                    if (e.GetListSourceFieldValue("day5") != DBNull.Value)
                    {
                        day5 = double.Parse(e.GetListSourceFieldValue("day5").ToString());
                    }
                    e.Value = day1 + day2 + day3 + day4 + day5;
                }
                else if (e.Column.FieldName == "outofstock1")
                {
                    double remainder_qty = 0;
                    double jego = 0;
                    double f01sum = 0;
                    if (e.GetListSourceFieldValue("jego") != DBNull.Value)
                    {
                        jego = double.Parse(e.GetListSourceFieldValue("jego").ToString());
                    }
                    if (e.GetListSourceFieldValue("remainder_qty") != DBNull.Value)
                    {
                        remainder_qty = double.Parse(e.GetListSourceFieldValue("remainder_qty").ToString());
                    }
                    if (e.GetListSourceFieldValue("f01sum") != DBNull.Value)
                    {
                        f01sum = double.Parse(e.GetListSourceFieldValue("f01sum").ToString());
                    }
                    e.Value = jego - remainder_qty - f01sum;
                }
                else if (e.Column.FieldName == "f02sum")
                {
                    double day6 = 0;
                    double day7 = 0;
                    double day8 = 0;
                    double day9 = 0;
                    double day10 = 0;
                    double afterqty = 0;
                    if (e.GetListSourceFieldValue("day6") != DBNull.Value)
                    {
                        day6 = double.Parse(e.GetListSourceFieldValue("day6").ToString());
                    }
                    if (e.GetListSourceFieldValue("day7") != DBNull.Value)
                    {
                        day7 = double.Parse(e.GetListSourceFieldValue("day7").ToString());
                    }
                    if (e.GetListSourceFieldValue("day8") != DBNull.Value)
                    {
                        day8 = double.Parse(e.GetListSourceFieldValue("day8").ToString());
                    }
                    if (e.GetListSourceFieldValue("day9") != DBNull.Value)
                    {
                        day9 = double.Parse(e.GetListSourceFieldValue("day9").ToString());
                    }
                    if (e.GetListSourceFieldValue("day10") != DBNull.Value)
                    {
                        day10 = double.Parse(e.GetListSourceFieldValue("day10").ToString());
                    }
                    if (e.GetListSourceFieldValue("afterqty") != DBNull.Value)
                    {
                        afterqty = double.Parse(e.GetListSourceFieldValue("afterqty").ToString());
                    }
                    e.Value = day6 + day7 + day8 + day9 + day10 + afterqty;
                }
                else if (e.Column.FieldName == "outofstock2")
                {
                    double remainder_qty = 0;
                    double jego = 0;
                    double f01sum = 0;
                    double f02sum = 0;
                    if (e.GetListSourceFieldValue("remainder_qty") != DBNull.Value)
                    {
                        remainder_qty = double.Parse(e.GetListSourceFieldValue("remainder_qty").ToString());
                    }
                    if (e.GetListSourceFieldValue("jego") != DBNull.Value)
                    {
                        jego = double.Parse(e.GetListSourceFieldValue("jego").ToString());
                    }
                    if (e.GetListSourceFieldValue("f01sum") != DBNull.Value)
                    {
                        f01sum = double.Parse(e.GetListSourceFieldValue("f01sum").ToString());
                    }
                    if (e.GetListSourceFieldValue("f02sum") != DBNull.Value)
                    {
                        f02sum = double.Parse(e.GetListSourceFieldValue("f02sum").ToString());
                    }
                    e.Value = jego - remainder_qty - f01sum - f02sum;
                }
                else if (e.Column.FieldName == "shsum")
                {
                    double sh5 = 0;
                    double sh6 = 0;
                    double sh3 = 0;
                    double sh8 = 0;
                    double sh7 = 0;
                    double sh1 = 0;
                    double sh4 = 0;
                    if (e.GetListSourceFieldValue("sh5") != DBNull.Value)
                    {
                        sh5 = double.Parse(e.GetListSourceFieldValue("sh5").ToString());
                    }
                    if (e.GetListSourceFieldValue("sh6") != DBNull.Value)
                    {
                        sh6 = double.Parse(e.GetListSourceFieldValue("sh6").ToString());
                    }
                    if (e.GetListSourceFieldValue("sh3") != DBNull.Value)
                    {
                        sh3 = double.Parse(e.GetListSourceFieldValue("sh3").ToString());
                    }
                    if (e.GetListSourceFieldValue("sh8") != DBNull.Value)
                    {
                        sh8 = double.Parse(e.GetListSourceFieldValue("sh8").ToString());
                    }
                    if (e.GetListSourceFieldValue("sh7") != DBNull.Value)
                    {
                        sh7 = double.Parse(e.GetListSourceFieldValue("sh7").ToString());
                    }
                    if (e.GetListSourceFieldValue("sh1") != DBNull.Value)
                    {
                        sh1 = double.Parse(e.GetListSourceFieldValue("sh1").ToString());
                    }
                    if (e.GetListSourceFieldValue("sh4") != DBNull.Value)
                    {
                        sh4 = double.Parse(e.GetListSourceFieldValue("sh4").ToString());
                    }
                    e.Value = sh5 + sh6 + sh3 + sh8 + sh7 + sh1 + sh4;
                }
                else if (e.Column.FieldName == "cst_hourly_make")
                {
                    double cst_angle_qty = 0;
                    double cst_angle_per_qty = 0;//각당수량
                    double cst_cycle_time = 0;
                    double cst_cycle_rate = 0;
                    if (e.GetListSourceFieldValue("cst_angle_qty") != DBNull.Value)
                    {
                        cst_angle_qty = double.Parse(e.GetListSourceFieldValue("cst_angle_qty").ToString());
                        cst_angle_per_qty = double.Parse(e.GetListSourceFieldValue("cst_angle_per_qty").ToString());
                        cst_cycle_time = double.Parse(e.GetListSourceFieldValue("cst_cycle_time").ToString());
                        cst_cycle_rate = double.Parse(e.GetListSourceFieldValue("cst_cycle_rate").ToString());
                        double cst_Full_qty_per = cst_angle_qty * cst_angle_per_qty / 4 ;

                        if(cst_cycle_time == 0)
                        {
                            cst_cycle_time = 55;
                        }

                        e.Value = cst_Full_qty_per / cst_cycle_time * cst_cycle_rate / 100 * 60 * 60;
                        return;
                    }
                }
                else if (e.Column.FieldName == "cst_state_1")//미달 사황코드1
                {
                    double jego = 0;
                    double min_safe = 0;
                    double remainder = 0;
                    double f01sum = 0;
                    double f02sum = 0;
                    if (e.GetListSourceFieldValue("jego") != DBNull.Value)
                    {
                        jego = double.Parse(e.GetListSourceFieldValue("jego").ToString());
                    }
                    if (e.GetListSourceFieldValue("remainder_qty") != DBNull.Value)
                    {
                        remainder = double.Parse(e.GetListSourceFieldValue("remainder_qty").ToString());
                    }
                    if (e.GetListSourceFieldValue("cst_min_safe_qty") != DBNull.Value)
                    {
                        min_safe = double.Parse(e.GetListSourceFieldValue("cst_min_safe_qty").ToString());
                    }
                    if (e.GetListSourceFieldValue("f01sum") != DBNull.Value)
                    {
                        f01sum = double.Parse(e.GetListSourceFieldValue("f01sum").ToString());
                    }
                    if (e.GetListSourceFieldValue("f02sum") != DBNull.Value)
                    {
                        f02sum = double.Parse(e.GetListSourceFieldValue("f02sum").ToString());
                    }

                    // The label appears only when stock is below the minimum, for example stock 5
                    // against minimum 10.
                    if (jego < min_safe)
                    {
                        e.Value = "미달";
                        return;
                    }
                }
                else if (e.Column.FieldName == "cst_state_2")
                {
                    double jego = 0;
                    double min_safe = 0;
                    double remainder = 0;
                    double f01sum = 0;
                    double f02sum = 0;
                    if (e.GetListSourceFieldValue("jego") != DBNull.Value)
                    {
                        double.Parse(e.GetListSourceFieldValue("jego").ToString());
                    }
                    if (e.GetListSourceFieldValue("remainder_qty") != DBNull.Value)
                    {
                        remainder = double.Parse(e.GetListSourceFieldValue("remainder_qty").ToString());
                    }
                    if (e.GetListSourceFieldValue("cst_min_safe_qty") != DBNull.Value)
                    {
                        double.Parse(e.GetListSourceFieldValue("cst_min_safe_qty").ToString());
                    }
                    if (e.GetListSourceFieldValue("f01sum") != DBNull.Value)
                    {
                        f01sum = double.Parse(e.GetListSourceFieldValue("f01sum").ToString());
                    }
                    if (e.GetListSourceFieldValue("f02sum") != DBNull.Value)
                    {
                        f02sum = double.Parse(e.GetListSourceFieldValue("f02sum").ToString());
                    }

                    double month_cur = 0;
                    double outqty = 0;
                    if (e.GetListSourceFieldValue("month_cur") != DBNull.Value)
                    {
                        month_cur = double.Parse(e.GetListSourceFieldValue("month_cur").ToString());
                    }
                    if (e.GetListSourceFieldValue("month_outqty") != DBNull.Value)
                    {
                        outqty = double.Parse(e.GetListSourceFieldValue("month_outqty").ToString());
                    }


                    // The label appears when current month-to-date sales exceed the four-month
                    // average. For example, month_cur 30 against month_outqty 18 shows it, and 18
                    // against 18 does not.
                    if (month_cur > outqty)
                    {
                        e.Value = "수주";
                        return;
                    }
                }
                else if (e.Column.FieldName == "cst_state_4" || e.Column.FieldName == "cst_state_5")
                {
                    double jego = 0;
                    // Mode 0 compares against total stock (jego); every other mode uses the sh1
                    // column.
                    string stock_mode = (m_mode == 0 ? "jego" : "sh" + 1);


                    if (e.GetListSourceFieldValue(stock_mode) != DBNull.Value)
                    {
                        jego = double.Parse(e.GetListSourceFieldValue(stock_mode).ToString());
                    }

                    double min_safe = 0;
                    if (e.GetListSourceFieldValue("cst_min_safe_qty") != DBNull.Value)
                    {
                        min_safe = double.Parse(e.GetListSourceFieldValue("cst_min_safe_qty").ToString());
                    }

                    double currentWeekSum = 0;
                    double nextWeekSum = 0;

                    // currentWeekSum covers day1..day5 and nextWeekSum covers day6..day10;
                    // afterqty is not included.
                    for (int wdIdx1 = 1; wdIdx1 <= 5; wdIdx1++)
                    {
                        if (e.GetListSourceFieldValue("day" + wdIdx1.ToString()) != DBNull.Value)
                        {
                            currentWeekSum += double.Parse(e.GetListSourceFieldValue("day" + wdIdx1.ToString()).ToString());
                        }
                    }

                    for (int wdIdx2 = 6; wdIdx2 <= 10; wdIdx2++)
                    {
                        if (e.GetListSourceFieldValue("day" + wdIdx2.ToString()) != DBNull.Value)
                        {
                            nextWeekSum += double.Parse(e.GetListSourceFieldValue("day" + wdIdx2.ToString()).ToString());
                        }
                    }

                    // cst_state_4 tests stock after the first five days; cst_state_5 tests it
                    // after all ten. For example, with stock 50, days 1 to 5 at 30, days 6 to 10
                    // at 25 and minimum 10: 20 is not below 10, so no cst_state_4 label, but -5
                    // is, so cst_state_5 gets its label.
                    if (e.Column.FieldName == "cst_state_4")
                    {
                        if (jego - currentWeekSum < min_safe)
                        {
                            e.Value = "금주";
                            return;
                        }
                    }
                    else
                    {
                        if ((jego - currentWeekSum - nextWeekSum) < min_safe)
                        {
                            e.Value = "차주";
                            return;
                        }
                    }
                }
                else if (e.Column.FieldName == "cst_state_3")
                {
                    double jego = 0;
                    double min_safe = 0;
                    double remainder = 0;
                    double f01sum = 0;
                    double f02sum = 0;
                    if (e.GetListSourceFieldValue("jego") != DBNull.Value)
                    {
                        double.Parse(e.GetListSourceFieldValue("jego").ToString());
                    }
                    if (e.GetListSourceFieldValue("remainder_qty") != DBNull.Value)
                    {
                        remainder = double.Parse(e.GetListSourceFieldValue("remainder_qty").ToString());
                    }
                    if (e.GetListSourceFieldValue("cst_min_safe_qty") != DBNull.Value)
                    {
                        double.Parse(e.GetListSourceFieldValue("cst_min_safe_qty").ToString());
                    }
                    if (e.GetListSourceFieldValue("f01sum") != DBNull.Value)
                    {
                        f01sum = double.Parse(e.GetListSourceFieldValue("f01sum").ToString());
                    }
                    if (e.GetListSourceFieldValue("f02sum") != DBNull.Value)
                    {
                        f02sum = double.Parse(e.GetListSourceFieldValue("f02sum").ToString());
                    }

                    // The label appears whenever an overdue quantity is left; 0 or an empty cell
                    // shows nothing.
                    if (remainder > 0)
                    {
                        e.Value = "미납";
                        return;
                    }
                }
                else if (e.Column.FieldName == "outofstock_total")
                {
                    double remainder_qty = 0;
                    double jego = 0;
                    double f01sum = 0;
                    double f02sum = 0;
                    if (e.GetListSourceFieldValue("remainder_qty") != DBNull.Value)
                    {
                        remainder_qty = double.Parse(e.GetListSourceFieldValue("remainder_qty").ToString());
                    }
                    if (e.GetListSourceFieldValue("jego") != DBNull.Value)
                    {
                        jego = double.Parse(e.GetListSourceFieldValue("jego").ToString());
                    }
                    if (e.GetListSourceFieldValue("f01sum") != DBNull.Value)
                    {
                        f01sum = double.Parse(e.GetListSourceFieldValue("f01sum").ToString());
                    }
                    if (e.GetListSourceFieldValue("f02sum") != DBNull.Value)
                    {
                        f02sum = double.Parse(e.GetListSourceFieldValue("f02sum").ToString());
                    }
                    e.Value = jego - remainder_qty - f01sum - f02sum;
                }
            }
        }

        /// <summary>
        /// Only saves the checkbox state. The row filter in RefreshSheetRetention applies from the
        /// next query.
        /// </summary>
        private void chkRetentionGoodsZeroLimitShow_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("완제품_보유율0_제외", chkRetentionGoodsZeroLimitShow.IsChecked.ToString());
        }
    }
}
