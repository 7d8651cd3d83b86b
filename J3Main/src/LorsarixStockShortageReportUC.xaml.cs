/*
 * Shows how often products ran short of stock in one office and storehouse over a date range: a
 * bar chart and a master grid count shortages per product, and a detail grid lists the shortage
 * dates of the selected product. Every filter change, the query button or F5 runs
 * Refresh_Sheet_Main. It first runs RefreshSheet_ChartSum, which draws the chart and leaves a copy
 * of the grouped rows in m_dtTable_M; RefreshSheet_M then binds that copy to the master grid.
 * Moving the master grid's current row loads the dates through RefreshSheet_D.
 */
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.DbObject;
using J3Main.Modules;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Markup;
using System.Linq;

namespace J3Main
{
    /// <summary>
    /// LorsarixStockShortageReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class LorsarixStockShortageReportUC : MdiChildCommon
    {
        /// <summary>
        /// Grouped per-product rows shown in the master grid; reset to null at the start of every
        /// query and set only when the query returns at least one row.
        /// </summary>
        private DataTable m_dtTable_M = null;
        /// <summary>
        /// Shortage dates of the currently selected product, replaced (and the old table disposed)
        /// on every master row change.
        /// </summary>
        private DataTable m_dtTable_D = null;

        /// <summary>
        /// The form settings are keyed by this class's name, and the grid layout settings are keyed
        /// by the form settings' ID. Both are saved in Window_Closing.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        public LorsarixStockShortageReportUC()
        {
            InitializeComponent();

            // Loaded before the controls are initialised because InitControls reads the saved
            // chart checkbox state from m_cfgForm.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A failed initialisation closes the window at once, so no query runs with half-filled
            // combo boxes.
            if (InitControls() == false)
            {
                Close();
                return;
            }
        }

        private bool InitControls()
        {
            // LoadedCommon receives the form settings and can veto the load; when it fails,
            // nothing below runs.
            if (LoadedCommon(m_cfgForm) == false)
                return false;

            // The default range ends today and starts 60 days earlier; if today is day 100 of a
            // year, the range starts on day 40.
            dtpDate.SelectedDate2 = DateTime.Now;
            dtpDate.SelectedDate1 = dtpDate.SelectedDate2.AddDays(-60);

            // This config flag decides whether the office list is built with 1 or 0 as its second
            // argument; the rest of the call is the same.
            if (GVar.ConfigDB.AddonOfficesDirector == true)
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.NONE, 1);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.NONE, 1);
            }

            // The PC setting, with a default of "False", picks the product finder type.
            // fbProduct_GotFocus checks the same setting again, so a change made while the form is
            // open still takes effect.
            if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                ProductFindWindow.Params param = new ProductFindWindow.Params("");
                param.IsAllowMultiSelect = true;
                param.IsMultiQtyView = false;
                fbProduct.Parms = param;
            }
            else
            {
                ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params("");
                param.IsAllowMultiSelect = true;
                param.IsMultiQtyView = false;
                fbProduct.Parms = param;
            }

            // Only the category list gets an ALL top item, which is why the query treats
            // SelectedIndex 0 as no filter.
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true), FillComboBoxUtil.TopItemType.ALL);
            FillComboBoxUtil.Fill(cmbProductGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), null);
            FillComboBoxUtil.Fill(cmbProductGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), null);

            // The storehouse list depends on the office chosen just above. This line expects the
            // office combo to hold a selected value after its fill; otherwise int.Parse has
            // nothing to parse.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice.SelectedValue.ToString()), ""), FillComboBoxUtil.TopItemType.NONE, 1);

            // The saved chart visibility is applied to the row heights before the first query, so
            // a hidden chart takes no space.
            chkNoChartView.IsChecked = bool.Parse(m_cfgForm.GetValue("chkNoChartView", false.ToString()));
            ViewChartChange();

            InitSpread();

            return true;
        }

        private void InitSpread()
        {
            dataGrid_m.SetMjStyle(m_cfgGrid, this);

            // The count column uses the configured quantity decimals, and its footer sums the
            // counts, giving the total shortage records in the range.
            dataGrid_m.SetColumnTypeNumber("cnt", GVar.ConfigDB.OptQtyDecNum);

            dataGrid_m.AddTotalSummary("cnt", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);

            dataGrid_d.SetMjStyle(m_cfgGrid, this);
        }

        /// <summary>
        /// Permission is checked after rendering; a user without view rights sees the window close
        /// right away.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE) == false)
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// Settings and both grid layouts are saved while the window is still closing, before its
        /// controls are gone.
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGrid_m.MjSaveLayout();
            dataGrid_d.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each shortcut fires only with no modifier keys. It is marked handled so the grids do
            // not also react to it.
            switch (e.Key)
            {
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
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
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            Refresh_Sheet_Main();
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing is refused with a message when the print permission is missing. The
            // printout covers the master grid only, headed with the current date range.
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent _content = new MjDataGridPrintContent();
            _content.Header.Title = this.Title;
            _content.Header.LeftText = "로그기간 : " + dtpDate.Text1 + " ~ " + dtpDate.Text2;

            dataGrid_m.PrintDialog(_content);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Only the master grid is exported; the detail dates are not included.
            GMod.ExportToExcel(dataGrid_m);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        void Refresh_Sheet_Main()
        {
            // Clearing first means a failed or empty query leaves an empty grid rather than stale
            // rows from the previous filters.
            m_dtTable_M = null;
            dataGrid_m.ItemsSource = null;


            this.Cursor = Cursors.Wait;
            // This order is required. The chart query is the only step that fills m_dtTable_M, and
            // RefreshSheet_M just binds whatever it left.
            RefreshSheet_ChartSum(dataChart1);
            this.Cursor = Cursors.Arrow;

            this.Cursor = Cursors.Wait;
            RefreshSheet_M();
            this.Cursor = Cursors.Arrow;

            // m_dtTable_M stays null both when no rows match and when the query throws, so both
            // cases show the no-rows message.
            if (m_dtTable_M == null)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
                return;
            }
            else
            {
                if (m_dtTable_M.Rows.Count == 0)
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }
        }

        private void RefreshSheet_ChartSum(DevExpress.Xpf.Charts.ChartControl _cc)
        {
            // Old series are always removed, so with the chart hidden the chart stays empty while
            // the grid is still filled.
            _cc.Diagram.Series.Clear();

            string sql = string.Empty;
            DataTable dt = null;

            // Builds one row per product with COUNT(*) of its shortage history records in the
            // chosen office, storehouse and date range. pname_chart joins code, name and spec into
            // one axis label, for example [A10]Bolt M6.
            sql = "SELECT";
            sql += " a.pcode, p.code1 AS pcode1,";
            sql += " p.name AS pname, p.norm AS pnorm,";
            sql += " CONCAT('[', p.code1, ']', p.name, ' ', p.norm) AS pname_chart, COUNT(*) AS cnt";
            sql += " FROM stock_shortage_history AS a";
            sql += " INNER JOIN product_m AS p ON a.pcode = p.code";
            sql += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";
            sql += " WHERE";
            sql += " a.ocode = " + cmbOffice.SelectedValue;
            sql += " AND a.scode = " + cmbStoreHouses.SelectedValue;
            sql += string.Format(" AND a.dealdate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);

            //제품코드 체크
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                // A single code is used only when it parses as a number above 0, and int.Parse
                // throws on a non-numeric code. Otherwise the typed name is matched with LIKE
                // after doubling backslashes and single quotes (O'Brien becomes O''Brien); no
                // wildcards are added.
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    sql += " AND p.code = " + fbProduct.Code;
                else if (fbProduct.Text != string.Empty)
                    sql += " AND p.name LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
            }
            else
            {
                // With a multi-selection, ResultMutiCode is placed right after the column, so it
                // must carry its own operator and value list.
                sql += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
            }

            // The selected category value is matched as a prefix on code2 by appending %, so a
            // parent category also takes in its subcategories.
            if (cmbProductCategory.SelectedIndex > 0)
                sql += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue.ToString().Replace("\\", "\\\\").Replace("'", "''") + "%'";

            // GetComboBoxEditString supplies the whole comparison for the checked groups, in the
            // same way as the multi-code product filter.
            if (cmbProductGroup1.SelectedItems.Count > 0)
                sql += string.Format(" AND p.prod_cate_code2 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1, false));

            if (cmbProductGroup2.SelectedItems.Count > 0)
                sql += string.Format(" AND p.prod_cate_code3 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2, false));

            sql += " GROUP BY a.pcode, p.code1, p.name, p.norm";
            // Sorting by count puts the products with the most shortages first in both the chart
            // and the grid.
            sql += " ORDER BY COUNT(*) DESC";

            try
            {
                dt = GVar.Db.GetDataTable(sql, true);
                if (dt.Rows.Count > 0)
                {
                    // The grid gets a copy while the chart keeps dt as its data source, so keying
                    // and binding the grid's table does not touch the chart's rows.
                    m_dtTable_M = dt.Copy();
                    if (chkNoChartView.IsChecked == false)
                    {
                        // Set2DStackedBarStyle adds exactly one series to the series list cleared
                        // above, which is why Series[0] is that new series.
                        Set2DStackedBarStyle(_cc);
                        (_cc.Diagram as DevExpress.Xpf.Charts.XYDiagram2D).ActualAxisX.ActualLabel.TextPattern = "{A}";
                        (_cc.Diagram as DevExpress.Xpf.Charts.XYDiagram2D).ActualAxisY.ActualLabel.TextPattern = "{V:n" + 0.ToString() + "}";
                        _cc.Diagram.Series[0].ArgumentDataMember = "pname_chart";
                        _cc.Diagram.Series[0].DataSource = dt;
                    }
                }
            }
            catch (Exception _e)
            {
                // On error, m_dtTable_M is left null and the caller reports no rows.
                GMod.ExceptionCommon(_e);
                return;
            }
        }

        private void Set2DStackedBarStyle(DevExpress.Xpf.Charts.ChartControl _cc)
        {
            // Builds the single dark blue bar series that reads its values from cnt. Labels show
            // whole numbers ({V:n0}) and are set 20 units from the bars.
            DevExpress.Xpf.Charts.BarStackedSeries2D _series = new DevExpress.Xpf.Charts.BarStackedSeries2D();
            _series.Name = "DealSeriesStack";
            _series.ValueDataMember = "cnt";
            _series.Model = new DevExpress.Xpf.Charts.TransparentBar2DModel();
            _series.Label = new DevExpress.Xpf.Charts.SeriesLabel();
            _series.Label.Indent = 20;
            _series.Label.ConnectorThickness = 1;
            _series.Label.ResolveOverlappingMode = DevExpress.Xpf.Charts.ResolveOverlappingMode.Default;
            _series.Label.TextPattern = "{V:n" + 0.ToString() + "}";

            _series.LabelsVisibility = true;
            _series.PointAnimation = new DevExpress.Xpf.Charts.Bar2DFadeInAnimation();

            SolidColorBrush _brush = new SolidColorBrush(Colors.DarkBlue);
            _series.Brush = _brush;

            _cc.Diagram.Series.Add(_series);
        }

        void RefreshSheet_M()
        {
            if ((m_dtTable_M != null))
            {
                // A primary key on pcode requires each product to appear once, which the GROUP BY
                // on a.pcode ensures.
                GVar.Db.CreateTablePrimaryKey(m_dtTable_M, new string[] { "pcode" });
                dataGrid_m.ItemsSource = m_dtTable_M;
            }
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means the first selection made while the list is filled, so no
            // refill or query runs then.
            if (e.RemovedItems.Count == 0)
                return;

            // Unlike in InitControls, the fill is called without the trailing 1, and the first
            // storehouse is then selected explicitly.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice.SelectedValue.ToString()), ""), FillComboBoxUtil.TopItemType.NONE);

            cmbStoreHouses.SelectedIndex = 0;
            SetGridInit();

        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            // A null selection can occur while the list is being refilled, and a query then would
            // put an empty value into the SQL.
            if (cmbStoreHouses.SelectedValue != null)
                SetGridInit();
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            SetGridInit();
        }

        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                // The check compares the default ToString of the current params, which is the
                // nested type's full name, and swaps in the finder type that the PC setting asks
                // for. Params of the matching type are kept, so their selections survive.
                if ((fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params") ||
                    (fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params"))
                {
                    ProductFindWindow.Params param = new ProductFindWindow.Params("");
                    param.IsAllowMultiSelect = true;
                    param.IsMultiQtyView = false;
                    fbProduct.Parms = param;
                }
            }
            else
            {
                if ((fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params") ||
                    (fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params"))
                {
                    ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params("");
                    param.IsAllowMultiSelect = true;
                    param.IsMultiQtyView = false;
                    fbProduct.Parms = param;
                }
            }
        }

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            SetGridInit();
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // The popup's parent is set to this window's owner. Only a confirmed dialog changes
            // the category and requeries.
            ProductCategoryPopUpWindow wnd = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            wnd.Owner = this.Owner;
            if (wnd.ShowDialog() == true)
            {
                cmbProductCategory.SelectedValue = wnd.Code2_Sub_Result;
                SetGridInit();
            }
        }

        private void SetGridInit()
        {
            // Every filter change runs a full requery at once; there is no separate apply step.
            Refresh_Sheet_Main();
        }

        private void chkNoChartView_Click(object sender, RoutedEventArgs e)
        {
            // The new state is saved to the form settings immediately. A requery is needed because
            // the chart series is only filled when the chart is visible.
            m_cfgForm.SetValue("chkNoChartView", chkNoChartView.IsChecked.ToString());
            ViewChartChange();
            Refresh_Sheet_Main();
        }

        private void ViewChartChange()
        {
            GridLengthConverter _glc = new GridLengthConverter();
            if (chkNoChartView.IsChecked == true)
            {
                // A height of 0 hides both rows; otherwise the first takes the remaining star
                // space and the second a fixed 10 units.
                rdf_1.Height = (GridLength)_glc.ConvertFromString("0");
                rdf_2.Height = (GridLength)_glc.ConvertFromString("0");
            }
            else
            {
                rdf_1.Height = (GridLength)_glc.ConvertFromString("1.*");
                rdf_2.Height = (GridLength)_glc.ConvertFromString("10");
            }
        }

        private void dataview_m_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left double-click proceeds. The row is taken from the focused row handle, not
            // from the event arguments.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
                return;

            DataRowView rowv = dataGrid_m.GetRow(dataGrid_m.View.FocusedRowHandle) as DataRowView;
            string pcode = rowv.Row["pcode"].ToString();
            string pname = rowv.Row["pname"].ToString();

            if (pcode == string.Empty)
            {
                this.dataGrid_m.Focus();
                return;
            }

            // After confirmation, a ProductIOReportUC is opened as an MDI child and FindBuyData is
            // called on the window MdiChildShow returns, passing the same product and date range.
            if (MsgBox.ShowYesNo("수불현황으로 이동 하시겠습니까?", GMod.GetApplicationProductName()) == MessageBoxResult.No)
                return;

            ProductIOReportUC _ui = new ProductIOReportUC();
            (((MainWindow)Application.Current.MainWindow).MdiChildShow(_ui, false) as ProductIOReportUC).FindBuyData(pcode, pname, dtpDate.Text1, dtpDate.Text2);
        }

        private void dataGrid_m_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            // No current row, for example after the grid's source is set to null, empties the
            // detail rows instead of running a query.
            if (e.NewItem == null)
            {
                ClearDetailGrids();
            }
            else
            {
                RefreshSheet_D(e.NewItem as DataRowView);
            }
        }

        private void ClearDetailGrids()
        {
            // Clear keeps the existing table, and so the detail grid's binding, while removing its
            // rows; it does nothing before the first detail load.
            m_dtTable_D?.Clear();
        }

        private void RefreshSheet_D(DataRowView _rowv)
        {
            ClearDetailGrids();

            if (_rowv == null)
                return;

            // The cast requires the pcode column to come back as a 32-bit integer; any other
            // column type throws InvalidCastException.
            int pcode = (int)_rowv["pcode"];

            string sql = string.Empty;

            // Uses the same office, storehouse and date filters as the master query. Product and
            // group filters are not needed because pcode fixes the product, so the number of rows
            // matches that product's count.
            sql = "SELECT";
            sql += " a.dealdate";
            sql += " FROM stock_shortage_history AS a";
            sql += " WHERE";
            sql += " a.ocode = " + cmbOffice.SelectedValue;
            sql += " AND a.scode = " + cmbStoreHouses.SelectedValue;
            sql += " AND a.pcode = " + pcode;
            sql += string.Format(" AND a.dealdate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);

            // The old table is disposed only after its rows were cleared above, and the grid is
            // then pointed at the new table.
            m_dtTable_D?.Dispose();
            m_dtTable_D = GVar.Db.GetDataTable(sql, true);
            dataGrid_d.ItemsSource = m_dtTable_D;
        }
    }
}
