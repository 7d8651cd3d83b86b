/*
 * Builds a daily and weekly business report screen from MySQL queries. On refresh it fills weekly
 * sale and purchase bar charts, day, month, year or range totals for sales and receipts (one
 * variant limited to shopping-mall orders), a per-customer receipt breakdown, and the sales,
 * purchase or sales-return grid on the selected tab. RefreshPosition decides from the saved item
 * list which summary panels are visible, and RefreshSheet queries only the visible ones, so it
 * depends on RefreshPosition having run first. DataGridRefresh fills a tab grid and then loads
 * receipt or payment totals into dt2. dataGrid1_CustomUnboundColumnData reads dt2 by key to fill
 * the unbound amount columns. Office, shared-customer and person-in-charge filters come from
 * m_cfgForm options and user rights, and the same config keeps row heights, combo choices and grid
 * layouts between sessions.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.DbObject;
using MjWpfControls;
using System.Data;
using MjLib;
using J3Main.Modules;
using System.ComponentModel;
using System.Windows.Media;
using DevExpress.Xpf.Charts;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class DailyWeeklyReportUC : MdiChildCommon
    {
        /// <summary>
        /// Layout version written on every close and compared on load. Saved row heights are
        /// restored only when the stored version equals this value, so changing it makes previously
        /// saved heights be ignored at the next load.
        /// </summary>
        private const string GRID1_GRIDSPLITTER_VERSION = "1";

        /// <summary>
        /// Per-user form settings keyed by this class name. They hold the report options read
        /// throughout (hide profit, include other offices, aggregation level, monthly basis,
        /// visible panel list) together with row heights and combo choices.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout config whose key is the form config's ID. It is passed to every grid's
        /// SetMjStyle, so it can only be created after m_cfgForm.
        /// </summary>
        IConfigManager m_cfgGrid;

        // 라디오버튼 이전 체크된 인덱스 기억용, 검색조회비교 없으면 계속 체크됨.
        int m_iRdoBtn_Sale = 0;
        /// <summary>
        /// All three fields hold the radio Tag numbers 1 to 4 (today, last seven days, month, date
        /// range). 0 means nothing chosen yet, and InitControls sets all three to 1 to match the
        /// radios it checks.
        /// </summary>
        int m_iRdoBtn_Buy = 0;
        int m_iRdoBtn_Sale_Return = 0;

        /// <summary>
        /// Profit formula type copied from OptProfitFormulaType, each result times 100. 0 is profit
        /// over sale amount, 1 is profit over cost, 2 is sale amount over cost and 3 is cost over
        /// sale amount. Any other value adds no profit_rate total and leaves the rate label
        /// unchanged.
        /// </summary>
        int PriPct;
        /// <summary>
        /// Last main result of DataGridRefresh, kept after the call and bound as ItemsSource when
        /// it has rows.
        /// </summary>
        DataTable dt;
        /// <summary>
        /// Receipt or payment totals from the second query of DataGridRefresh, keyed by ccode,
        /// gcode or dealidx. It holds the figures of whichever grid refreshed last, and the unbound
        /// column handler looks rows up in it with Rows.Find.
        /// </summary>
        DataTable dt2;
        /// <summary>
        /// Compared with "True" to choose pd.buyprice times quantity as the sale cost. RefreshSheet
        /// reloads it from the form config before each full refresh, so this initial value matters
        /// only for queries run before that.
        /// </summary>
        private string m_sBasePrice = "true";

        public DailyWeeklyReportUC()
        {
            InitializeComponent();
            // The user config must be loaded before the grid config, because the grid config key
            // is taken from m_cfgForm.GetID().
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        #region EventHandler - UC

        /// <summary>
        /// Closes the panel when setup fails, for example when LoadedCommon rejects the form
        /// config.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (InitControls() == false)
            {
                this.Close();
                return;
            }
        }

        private bool InitControls()
        {
            if (LoadedCommon(m_cfgForm) == false) // <-- 맨윗줄에 꼭 넣어줘야합니다.
                return false;

            // Styles, formats and total summaries must exist on the grids before RefreshPosition
            // hides profit columns on them.
            this.InitSpread();

            // Sets panel visibility from the saved item list. RefreshSheet later queries only
            // panels made visible here.
            RefreshPosition();

            // Setting IsChecked from code raises Checked, not Click, so the click handlers do not
            // run. The remembered indices are therefore set to 1 by hand; otherwise a first user
            // click on "today" would count as a change and requery.
            rdoDaily_Sale.IsChecked = true;
            rdoDaily_Buy.IsChecked = true;
            rdoDaily_Sale_return.IsChecked = true;
            m_iRdoBtn_Sale = 1;
            m_iRdoBtn_Buy = 1;
            m_iRdoBtn_Sale_Return = 1;

            // Restores the saved period choices for the normal and shopping-mall summary panels.
            // int.Parse throws if the stored text is not a whole number.
            cmbType.SelectedIndex = int.Parse(m_cfgForm.GetValue("일일보고_매출집계_구분", "0"));
            cmbTypeShop.SelectedIndex = int.Parse(m_cfgForm.GetValue("일일보고(쇼핑몰)_매출집계_구분", "0"));

            // An empty version means no layout has been saved yet. The current version is stored
            // so the values written on closing and read on loading stay paired.
            string gridLayoutVer = m_cfgForm.GetValue("grid1.LayoutVer", "");
            if (gridLayoutVer == string.Empty)
            {       // 최초에는 그리드 디자인 버전을 넣어준다.
                m_cfgForm.SetValue("grid1.LayoutVer", GRID1_GRIDSPLITTER_VERSION);
            }
            else
            {
                if (gridLayoutVer == GRID1_GRIDSPLITTER_VERSION)
                {
                    // Rows 0, 1 and 3 are read back and row 2 is skipped. Closing writes only rows
                    // 1 and 3, so row 0 keeps its designed size unless a positive value is stored
                    // for it.
                    for (int i = 0; i < 4; i++)
                    {
                        if (i == 2) continue;

                        double dWidth;
                        string strWidth = m_cfgForm.GetValue(string.Format("grid1.Row[{0}].Height", i), "-1");
                        // A missing key gives "-1", and unparsable text fails TryParse, so both
                        // leave the XAML height. Values become star weights: for example 2 and 1
                        // split the remaining height 2:1 between rows 1 and 3.
                        if (double.TryParse(strWidth, out dWidth) && dWidth > 0)
                            this.gridMain.RowDefinitions[i].Height = new GridLength(dWidth, GridUnitType.Star);
                    }
                }
            }

            // Each customer finder gets its own Params object. The sale-return and sale finders
            // search in SALE mode and the buy finder in BUY mode, all limited to the login office
            // with multi-select allowed.
            CustomersFindWindow.Params pac = new CustomersFindWindow.Params("");
            pac.BizMode = BizMode.SALE; pac.Ocode = GVar.LoginUser.OfficeCode; pac.IsAllowMultiSelect = true;
            fbCustomerSale_return.Parms = pac;

            pac = new CustomersFindWindow.Params("");
            pac.BizMode = BizMode.SALE; pac.Ocode = GVar.LoginUser.OfficeCode; pac.IsAllowMultiSelect = true;
            fbCustomerSale.Parms = pac;

            pac = new CustomersFindWindow.Params("");
            pac.BizMode = BizMode.BUY; pac.Ocode = GVar.LoginUser.OfficeCode; pac.IsAllowMultiSelect = true;
            fbCustomerBuy.Parms = pac;

            // const_name is selected in the grid SQL only when the project add-on is on, so the
            // column is hidden otherwise.
            if (GVar.ConfigDB.AddonProjectManage == false)
            {
                this.dataGrid1.SetColumnHidden("const_name", true);
                this.dataGrid2.SetColumnHidden("const_name", true);
            }

            return true;
        }

        private void InitSpread()
        {
            // Sales grid: counts and quantities use OptQtyDecNum, amounts use OptAmtDecNum, and
            // profit_rate is a percent with 2 decimals.
            dataGrid1.SetMjStyle(m_cfgGrid, this);
            dataGrid1.SetColumnTypeNumber("cnt", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("totalQty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("total", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("totalRevPay", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("totalRevDC", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("recvbl_arrear", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("prft", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypePercent("profit_rate", 2);

            dataGrid1.AddTotalSummary("cnt", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddTotalSummary("totalQty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddTotalSummary("total", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("prft", GVar.ConfigDB.OptAmtDecNum);

            // Sales-return grid: line amounts are formatted with the price decimal count but their
            // totals use the amount decimal count.
            dataGrid1_return.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, MjWpfControls.MjDataGrid.CustomSummaryType.SUM);
            dataGrid1_return.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1_return.SetColumnTypeNumber("vat", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1_return.SetColumnTypeNumber("dc", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1_return.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1_return.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1_return.SetColumnTypePercent("profit_rate", 2);

            dataGrid1_return.AddTotalSummary("totalQty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1_return.AddTotalSummary("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_return.AddTotalSummary("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_return.AddTotalSummary("dc", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_return.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum);

            // The custom profit_rate total is given the two operand columns the SQL uses for the
            // chosen formula. For example, type 0 pairs prft with total_cur to match (total_cur -
            // Cost_Total) / total_cur. RefreshSheet removes and re-adds this total on every
            // refresh.
            PriPct = GVar.ConfigDB.OptProfitFormulaType;
            try
            {
                switch (PriPct)
                {
                    case 0:
                        dataGrid1.AddTotalSummary("profit_rate", 2, DevExpress.Data.SummaryItemType.Custom, false, new string[] { "prft", "total_cur", "profit_rate" }, true);

                        break;
                    case 1:
                        dataGrid1.AddTotalSummary("profit_rate", 2, DevExpress.Data.SummaryItemType.Custom, false, new string[] { "prft", "Cost_total", "profit_rate" }, true);

                        break;
                    case 2:
                        dataGrid1.AddTotalSummary("profit_rate", 2, DevExpress.Data.SummaryItemType.Custom, false, new string[] { "total_cur", "Cost_total", "profit_rate" }, true);

                        break;
                    case 3:
                        dataGrid1.AddTotalSummary("profit_rate", 2, DevExpress.Data.SummaryItemType.Custom, false, new string[] { "Cost_total", "total_cur", "profit_rate" }, true);
                        break;
                }
            }
            catch (Exception e)
            {
                // After reporting, setup returns here, so the column hiding below and the setup of
                // grids 2 and 3 do not run.
                GMod.ExceptionCommon(e, true);
                return;
            }
            // Profit and rate columns are hidden when the user lacks the buy-price view right. The
            // hide-profit option below hides the same columns, so either condition alone is
            // enough.
            if (GVar.Auth.CheckAuth("(GV)BuyPriceShow", AuthorityType.VIEW_OR_USE, false, true, false) == false)
            {
                this.dataGrid1.SetColumnHidden("prft", true);
                this.dataGrid1.SetColumnHidden("profit_rate", true);
                this.dataGrid1_return.SetColumnHidden("profit_rate", true);
            }
            if (m_cfgForm.GetValue("판매이익/이익률_숨김", "False").Equals("True"))
            {
                this.dataGrid1.SetColumnHidden("prft", true);
                this.dataGrid1.SetColumnHidden("profit_rate", true);
                this.dataGrid1_return.SetColumnHidden("profit_rate", true);
            }

            // Purchase grid: same number formats as the sales grid, without profit columns. Its
            // totalRevPay total uses the quantity decimal count.
            dataGrid2.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, MjWpfControls.MjDataGrid.CustomSummaryType.SUM);
            dataGrid2.SetColumnTypeNumber("cnt", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("totalQty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("total", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.SetColumnTypeNumber("totalRevPay", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.SetColumnTypeNumber("totalRevDC", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.SetColumnTypeNumber("recvbl_arrear", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.AddTotalSummary("cnt", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.AddTotalSummary("totalQty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.AddTotalSummary("total", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.AddTotalSummary("totalRevPay", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.AddTotalSummary("totalRevDC", GVar.ConfigDB.OptAmtDecNum);

            // Receipt-breakdown grid filled by GetDailyRevReport, with card, cash, etc and the
            // total per customer.
            dataGrid3.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, MjWpfControls.MjDataGrid.CustomSummaryType.SUM);
            dataGrid3.SetColumnTypeNumber("card", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.SetColumnTypeNumber("cash", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.SetColumnTypeNumber("etc", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.SetColumnTypeNumber("totalRev", GVar.ConfigDB.OptAmtDecNum);
            // The slip type column shows names from the SALE-mode slip type code dictionary.
            this.cmbColSlipType.ItemsSource = GMod.GetCodeDictionaryBizMode(CodeType.SlipType, BizMode.SALE);

            dataGrid3.AddTotalSummary("card", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.AddTotalSummary("cash", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.AddTotalSummary("etc", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.AddTotalSummary("totalRev", GVar.ConfigDB.OptAmtDecNum);
            // With the tax-refund add-on, DataGridRefresh loads both refund sums but only
            // totalTaxRefund2 is shown and totalled. Without the add-on both columns are hidden.
            if (GVar.ConfigDB.AddonTaxRefund == true)
            {
                this.dataGrid1.SetColumnHidden("totalTaxRefund1", true);
                dataGrid1.AddTotalSummary("totalTaxRefund2", GVar.ConfigDB.OptAmtDecNum);
            }
            else
            {
                this.dataGrid1.SetColumnHidden("totalTaxRefund1", true);
                this.dataGrid1.SetColumnHidden("totalTaxRefund2", true);
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Permission is checked by this class name once content has rendered. A user without
            // view or use right gets the panel closed before any further interaction.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE) == false)
            {
                this.Close();
                return;
            }
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Order on closing: common form state, then the layout version with the star values of
            // rows 1 and 3, then each grid's own layout. InitControls reads the heights back only
            // when the stored version matches.
            ClosingCommon(m_cfgForm);
            m_cfgForm.SetValue("grid1.LayoutVer", GRID1_GRIDSPLITTER_VERSION);
            m_cfgForm.SetValue("grid1.Row[1].Height", this.gridMain.RowDefinitions[1].Height.Value.ToString());
            m_cfgForm.SetValue("grid1.Row[3].Height", this.gridMain.RowDefinitions[3].Height.Value.ToString());
            this.dataGrid1.MjSaveLayout();
            this.dataGrid2.MjSaveLayout();
            this.dataGrid3.MjSaveLayout();
            this.dataGrid1_return.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F5 queries, F8 exports and Esc closes, each only with no modifier key. Handled stops
            // the key at this level, so a combination such as Ctrl+F5 still reaches the focused
            // control.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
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

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }
        #endregion - EventHandler - UC

        /// <summary>
        /// Builds the single stacked bar series that GetWeekBuySaleSum binds. Values come from the
        /// query's "sumval" column and labels use the quantity decimal count: OptQtyDecNum 2 gives
        /// "{V:n2}", so 1234.5 shows as 1,234.50. Purchase bars are orange-red and every other mode
        /// dark blue. Callers clear the diagram first, because the binding code reaches this series
        /// as Series[0].
        /// </summary>
        private void Set2DStackedBarStyle(ChartControl _cc, BizMode _bizMode)
        {
            BarStackedSeries2D barStackedSeries2D = new DevExpress.Xpf.Charts.BarStackedSeries2D();
            barStackedSeries2D.Name = "DealSeriesStack";
            barStackedSeries2D.ValueDataMember = "sumval";
            barStackedSeries2D.Model = new DevExpress.Xpf.Charts.TransparentBar2DModel();
            barStackedSeries2D.Label = new DevExpress.Xpf.Charts.SeriesLabel();
            barStackedSeries2D.Label.Indent = 20;
            barStackedSeries2D.Label.ConnectorThickness = 1;
            barStackedSeries2D.Label.ResolveOverlappingMode = DevExpress.Xpf.Charts.ResolveOverlappingMode.Default;
            barStackedSeries2D.Label.TextPattern = "{V:n" + GVar.ConfigDB.OptQtyDecNum.ToString() + "}";
            barStackedSeries2D.LabelsVisibility = true;            
            barStackedSeries2D.PointAnimation = new DevExpress.Xpf.Charts.Bar2DFadeInAnimation();
            if (_bizMode == BizMode.BUY)
            {
                SolidColorBrush mySolidColorBrush = new SolidColorBrush();
                mySolidColorBrush.Color = System.Windows.Media.Colors.OrangeRed;
                barStackedSeries2D.Brush = mySolidColorBrush;
                _cc.Diagram.Series.Add(barStackedSeries2D);
            }
            else
            {
                SolidColorBrush mySolidColor = new SolidColorBrush();
                mySolidColor.Color = System.Windows.Media.Colors.DarkBlue;
                barStackedSeries2D.Brush = mySolidColor;
                _cc.Diagram.Series.Add(barStackedSeries2D);
            }
        }

        #region - Refresh  - members

        private void RefreshSheet()
        {
            // The base-price option and formula type are reread on every refresh, so changes from
            // the options dialog apply to the queries below without reopening the screen.
            m_sBasePrice = m_cfgForm.GetValue("판매원가계산_기본매입가", "True");
            PriPct = (int)GVar.ConfigDB.OptProfitFormulaType;
            if (dataGrid1.TotalSummary.Count > 0)
            {
                // The loop walks backward so RemoveAt does not shift entries not yet checked.
                // Every existing profit_rate total is removed, leaving at most one after re-adding
                // even if the formula type changed since InitSpread.
                for (int i = this.dataGrid1.TotalSummary.Count - 1; i >= 0; i--)
                {
                    if (this.dataGrid1.TotalSummary[i].FieldName.Equals("profit_rate"))
                    {
                        this.dataGrid1.TotalSummary.RemoveAt(i);
                    }
                }
            }
            // With the hide-profit option on, no profit_rate total is re-added, matching the SQL,
            // which then selects no cost or rate columns.
            if (m_cfgForm.GetValue("판매이익/이익률_숨김", "False").Equals("False"))
            {
                try
                {
                    switch (PriPct)
                    {
                        case 0:
                            dataGrid1.AddTotalSummary("profit_rate", 2, DevExpress.Data.SummaryItemType.Custom, false, new string[] { "prft", "total_cur", "profit_rate" }, true);
                            break;
                        case 1:
                            dataGrid1.AddTotalSummary("profit_rate", 2, DevExpress.Data.SummaryItemType.Custom, false, new string[] { "prft", "Cost_total", "profit_rate" }, true);
                            break;

                        case 2:
                            dataGrid1.AddTotalSummary("profit_rate", 2, DevExpress.Data.SummaryItemType.Custom, false, new string[] { "total_cur", "Cost_total", "profit_rate" }, true);
                            break;

                        case 3:
                            dataGrid1.AddTotalSummary("profit_rate", 2, DevExpress.Data.SummaryItemType.Custom, false, new string[] { "Cost_total", "total_cur", "profit_rate" }, true);
                            break;
                    }
                }
                catch (Exception e)
                {
                    GMod.ExceptionCommon(e, true);
                    return;
                }
            }
            // Each panel is queried only when RefreshPosition made it visible. dpItem3 and dpItem5
            // share GetDailyMontyYearSum, and its flag picks the shopping-mall variant.
            if (dpItem1.Visibility == Visibility.Visible)
            {
                GetWeekBuySaleSum(this.dataChart1, BizMode.SALE);
            }

            if (dpItem2.Visibility == Visibility.Visible)
            {
                GetWeekBuySaleSum(this.dataChart2, BizMode.BUY);
            }

            if (dpItem3.Visibility == Visibility.Visible)
            {
                GetDailyMontyYearSum(false);
            }
            if (dpItem4.Visibility == Visibility.Visible)
            {
                GetDailyRevReport();
            }
            if (dpItem5.Visibility == Visibility.Visible)
            {
                GetDailyMontyYearSum(true);
            }

            // Only the grid on the selected tab is refreshed, using that tab's remembered period
            // choice; the other grids keep their earlier data.
            if ((this.myTabCtrl.SelectedIndex == 0))    // 매출
            {
                DataGridRefresh(dataGrid1, BizMode.SALE, m_iRdoBtn_Sale);
            }
            else if (this.myTabCtrl.SelectedIndex == 1) // 매입
            {
                DataGridRefresh(dataGrid2, BizMode.BUY, m_iRdoBtn_Buy);
            }
            else                                        // 매출반품
            {
                DataGridRefresh_Return(BizMode.SALE, m_iRdoBtn_Sale_Return);
            }

            this.Cursor = Cursors.Arrow;
        }

        private void GetDailyRevReport()
        {
            DataTable dt = null;

            string strSQL = string.Empty;
            string strWhere = string.Empty;
            // The grid is emptied first, so an empty or failed query leaves no stale rows.
            this.dataGrid3.ItemsSource = null;
            strWhere = "";
            // Index 0 is today, comparing dealdate with the first 10 characters of NOW(), its
            // yyyy-MM-dd text. Index 1 is the current calendar month: after the last day of the
            // previous month, up to the last day of this one. Index 2 is the current calendar
            // year. Any other index uses the termDateRev range with quotes and backslashes
            // escaped.
            if (cmbRevType.SelectedIndex == 0)
            {
                strWhere += " WHERE a.dealdate = LEFT(NOW(), 10)";
                lblDailyRevTitle.Content = Properties.Resources.Str01834;
            }
            else if (cmbRevType.SelectedIndex == 1)
            {
                strWhere += " WHERE a.dealdate > LAST_DAY(NOW() - interval 1 month) AND a.dealdate <= LAST_DAY(NOW()) ";
                lblDailyRevTitle.Content = Properties.Resources.Str05244;
            }
            else if (cmbRevType.SelectedIndex == 2)
            {
                strWhere += " WHERE a.dealdate BETWEEN CONCAT(LEFT(NOW(), 4), '-01-01') AND CONCAT(LEFT(NOW(), 4), '-12-31')";
                lblDailyRevTitle.Content = Properties.Resources.Str05243;
            }
            else
            {
                strWhere += " WHERE a.dealdate BETWEEN '" + EscapeSqlText(termDateRev.Text1.ToString()) + "' AND '" + EscapeSqlText(termDateRev.Text2.ToString()) + "'";
                lblDailyRevTitle.Content = Properties.Resources.Str06147;
            }
            // Rows of the login office are taken, and with the include-other-offices option also
            // customers flagged custshare. The parentheses keep the OR from spreading over the
            // ANDs appended later.
            strWhere += " AND (a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            if (m_cfgForm.GetValue("일일주간보고_타사업장처리내역포함", "False").Equals("True"))
            {
                strWhere += " OR b.custshare = true ";
            }

            strWhere += " )";
            // When AddonMarsaYn is false, users without the "(GV)OtherCustCharge_3CS" right see
            // only receipts whose charge_code is their own user code.
            if (GVar.ConfigDB.AddonMarsaYn == false)
            {
                if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false, true) == false)
                {
                    strWhere += " AND a.charge_code = " + GVar.LoginUser.UserCode.ToString();
                }
            }

            
            strSQL = "";
            // A totals receipts per customer, and B, C and D sum the same filtered receipts for
            // dealtype 0 (cash), 1 (card) and above 1 (etc). strWhere is repeated in every
            // subquery so all four see the same rows. The LEFT JOINs keep customers with no
            // receipts of a kind and return NULL there. For example, 50,000 cash and 20,000 card
            // give totalRev 70,000 and etc NULL.
            strSQL += " SELECT A.comp_name, A.totalRev, B.cash, C.card, D.etc";
            strSQL += " FROM";
            strSQL += " (((SELECT b.comp_name, a.ccode, SUM(a.total) AS totalRev";
            strSQL += " FROM receive AS a ";
            strSQL += " INNER JOIN customers b ON (a.ccode = b.code) ";
            strSQL += strWhere;
            strSQL += " GROUP BY a.ccode, b.comp_name";
            strSQL += ") AS A";
            strSQL += " LEFT JOIN (SELECT a.ccode, SUM(a.total) AS cash FROM receive AS a";
            strSQL += " INNER JOIN customers b ON (a.ccode = b.code) ";
            strSQL += strWhere + " AND a.dealtype = 0";
            strSQL += " GROUP BY a.ccode";
            strSQL += " ) AS B ON (A.ccode = B.ccode))";
            strSQL += " LEFT JOIN (SELECT a.ccode, SUM(a.total) AS card FROM receive AS a";
            strSQL += " INNER JOIN customers b ON (a.ccode = b.code) ";
            strSQL += strWhere + " AND a.dealtype = 1";
            strSQL += " GROUP BY a.ccode";
            strSQL += " ) AS C ON (A.ccode = C.ccode))";
            strSQL += " LEFT JOIN (SELECT a.ccode, SUM(a.total) AS etc FROM receive AS a";
            strSQL += " INNER JOIN customers b ON (a.ccode = b.code) ";
            strSQL += strWhere + " AND a.dealtype > 1";
            strSQL += " GROUP BY a.ccode";
            strSQL += " ) AS D ON (A.ccode = D.ccode)";

            try
            {
                dt = GVar.Db.GetDataTable(strSQL, true);

                // ItemsSource is set only when rows come back; otherwise the grid stays empty from
                // the clearing above.
                if (dt.Rows.Count > 0)
                {
                    this.dataGrid3.ItemsSource = dt;
                }
            }
            catch (Exception e)
            {
                GMod.ExceptionCommon(e, true);
            }
        }

        private void GetDailyMontyYearSum(bool _UseShopManage)
        {
            // row1 holds the sale totals and row3 the receipt total. In shopping-mall mode row2
            // and row4 hold the same totals limited to mall orders, and labels ending in 1, 2 and
            // 3 show non-mall, mall and overall figures.
            DataRow row1 = null;
            DataRow row2 = null;
            DataRow row3 = null;
            DataRow row4 = null;
            string strSQL = string.Empty;
            string strSQL2 = string.Empty;
            string strWhere_Month = string.Empty;
            string sCostUnitPrice;
            // Picks the normal or the shopping-mall set of controls, so the same query code serves
            // both dpItem3 and dpItem5.
            ComboBox _cmbType = _UseShopManage == true ? cmbTypeShop : cmbType;
            Label _lbl = _UseShopManage == true ? lblTypeTitleShop : lblTypeTitle;
            MjDateTerm _termDate = _UseShopManage == true ? termDateShop : termDate;

            // The cost expression is chosen in this order: the PC real-time-cost option, then the
            // DB manual-cost option, then the base-price option, else b.cost_amt. Under real-time
            // cost, ProfitReportUC's moving-average and VAT options pick one of four
            // back-calculated cost columns.
            if (GVar.ConfigPC.GetValue("실시간원가표시", "False") == "True")
            {
                if (GMod.GetUserConfig("ProfitReportUC", 1).GetValue("rdoMoveAvg", false.ToString()) == false.ToString())
                {
                    if (GMod.GetUserConfig("ProfitReportUC", 1).GetValue("chkAddVat", false.ToString()) == true.ToString())
                    {
                        sCostUnitPrice = "b.cost_amt_backf";
                    }
                    else
                    {
                        sCostUnitPrice = "b.cost_amt_backf_novat";
                    }
                }
                else
                {
                    if (GMod.GetUserConfig("ProfitReportUC", 1).GetValue("chkAddVat", false.ToString()) == true.ToString())
                    {
                        sCostUnitPrice = "b.cost_amt_backa";
                    }
                    else
                    {
                        sCostUnitPrice = "b.cost_amt_backa_novat";
                    }
                }
            }
            else if (Convert.ToBoolean(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString())) == true)
            {
                // Under manual cost, when tabMac is not selected, cost_self times quantity is
                // used. When it is selected, the base-price rule applies instead.
                if(this.tabMac.IsSelected == false)
                {
                    sCostUnitPrice = "b.cost_self * b.qty";
                }
                else
                    if(m_sBasePrice == "True")
                    {
                        sCostUnitPrice = "pd.buyprice * b.qty";
                    }
                    else
                    {
                        sCostUnitPrice = "b.cost_amt";
                    }
            }
            else if (m_sBasePrice == "True")
            {
                sCostUnitPrice = "pd.buyprice * b.qty";
            }
            else
            {
                sCostUnitPrice = "b.cost_amt";
            }
            strSQL = "";
            strSQL += " SELECT ifnull(SUM(b.sup_amt), 0) AS SumSupAmt, ifnull(SUM(b.vat), 0) AS SumVat";
            // The cost sum is queried only when profit is shown, because pd and c1 are joined only
            // then. A NULL buy_dcrate counts as 0; a rate of 10 gives the factor (100 - 10) / 100
            // = 0.9, so 1,000 of cost becomes 900.
            if (m_cfgForm.GetValue("판매이익/이익률_숨김", "False").Equals("False"))
            {
                strSQL += ", IFNULL(sum(" + sCostUnitPrice + " * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)), 0) AS Cost_SumTotal";
            }

            // SumTotal_cur follows ProfitReportUC's VAT option: tot_amt with VAT, or tot_amt minus
            // vat, so 11,000 with 1,000 VAT gives 10,000. SumTotal below always includes VAT.
            if (GMod.GetUserConfig("ProfitReportUC", 1).GetValue("chkAddVat", false.ToString()) == true.ToString())
            {
                strSQL += ", IFNULL(sum(b.tot_amt), 0) AS SumTotal_cur";
            }
            else
            {
                strSQL += ", IFNULL(sum(b.tot_amt) - sum(b.vat), 0) AS SumTotal_cur";
            }


            strSQL += ", IFNULL(sum(b.tot_amt), 0) AS SumTotal";

            strSQL += " FROM sale_m AS a INNER JOIN sale_d AS b ON(a.midx = b.midx)";
            strSQL += " INNER JOIN product_m p ON b.pcode = p.code";
            if (m_cfgForm.GetValue("판매이익/이익률_숨김", "False").Equals("False"))
            {
                strSQL += " INNER JOIN product_d pd ON p.code = pd.pcode AND pd.ocode = a.ocode";
                strSQL += " LEFT JOIN customers AS c1 ON pd.cust_buy_code_d = c1.code";
            }
            strSQL += " INNER JOIN customers AS c ON (a.ccode = c.code) ";

            strSQL2 = "";
            // Receipt total query. It receives the same period clause and office clause as the
            // sale query below.
            strSQL2 += " SELECT ifnull(SUM(total), 0) AS RevTotal";
            strSQL2 += " FROM receive AS a";
            strSQL2 += " INNER JOIN customers AS c ON a.ccode=c.code";

            // Period choices match GetDailyRevReport. Choosing index 3 also shows the date range
            // control, and the other indices hide it.
            if (_cmbType.SelectedIndex == 0)
            {
                strSQL += " WHERE a.dealdate = LEFT(NOW(), 10)";
                strSQL2 += " WHERE a.dealdate = LEFT(NOW(), 10)";
                _lbl.Content = Properties.Resources.Str01831;
                _termDate.Visibility = Visibility.Collapsed;
            }
            else if (_cmbType.SelectedIndex == 1)
            {
                strWhere_Month = " WHERE a.dealdate > LAST_DAY(NOW() - interval 1 month) AND a.dealdate <= LAST_DAY(NOW()) ";
                strSQL += strWhere_Month;
                strSQL2 += strWhere_Month;
                _lbl.Content = Properties.Resources.Str05245;
                _termDate.Visibility = Visibility.Collapsed;
            }
            else if (_cmbType.SelectedIndex == 2)
            {
                strWhere_Month = " WHERE a.dealdate BETWEEN CONCAT(LEFT(NOW(), 4), '-01-01') AND CONCAT(LEFT(NOW(), 4), '-12-31')";
                strSQL += strWhere_Month;
                strSQL2 += strWhere_Month;
                _lbl.Content = Properties.Resources.Str05246;
                _termDate.Visibility = Visibility.Collapsed;
            }
            else
            {
                strSQL += " WHERE a.dealdate BETWEEN '" + EscapeSqlText(_termDate.Text1.ToString()) + "' AND '" + EscapeSqlText(_termDate.Text2.ToString()) + "'";
                strSQL2 += " WHERE a.dealdate BETWEEN '" + EscapeSqlText(_termDate.Text1.ToString()) + "' AND '" + EscapeSqlText(_termDate.Text2.ToString()) + "'";
                _lbl.Content = "매출집계";
                _termDate.Visibility = Visibility.Visible;
            }

            // The office clause, with the optional custshare alternative, is wrapped in
            // parentheses before the person-in-charge AND is added.
            strSQL += " AND (a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            if (m_cfgForm.GetValue("일일주간보고_타사업장처리내역포함", "False").Equals("True"))
            {
                strSQL += " OR c.custshare = true ";
            }

            strSQL += ")";
            if (GVar.ConfigDB.AddonMarsaYn == false)
            {
                if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false, true) == false)
                {
                    strSQL += " AND c.charge_code = " + GVar.LoginUser.UserCode.ToString();
                }
            }

            strSQL2 += " AND (a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            if (m_cfgForm.GetValue("일일주간보고_타사업장처리내역포함", "False").Equals("True"))
            {
                strSQL2 += " OR c.custshare = true ";
            }
            strSQL2 += ")";

            try
            {
                // row1 and row3 are fetched first. The mall filters are then appended to the
                // already-run strSQL, so row2 is the same totals limited to ORDER_EXPORT input
                // carrying the mall remark text.
                row1 = GVar.Db.GetDataRow(strSQL);
                row3 = GVar.Db.GetDataRow(strSQL2);
                if (row1 != null)
                {
                    if (_UseShopManage == true)
                    {
                        strSQL += " AND a.input_type = " + ((int)J3Main.DataInputPath.ORDER_EXPORT).ToString();
                        strSQL += " AND a.remarks = '쇼핑몰 주문자료'";
                        row2 = GVar.Db.GetDataRow(strSQL);

                        // Receipts are filtered through their sale slip: strSQL2 is rewritten to
                        // join each receipt to sale_m on dealidx, and the input type and remark
                        // are tested on that slip.
                        strSQL2 = strSQL2.Replace("receive AS a", "receive AS a INNER JOIN sale_m AS sm on (sm.midx = a.dealidx)");
                        strSQL2 += " AND sm.input_type = " + ((int)J3Main.DataInputPath.ORDER_EXPORT).ToString();
                        strSQL2 += " AND sm.remarks = '쇼핑몰 주문자료'";
                        row4 = GVar.Db.GetDataRow(strSQL2);

                        // The non-mall figure is overall minus mall: 10,000 VAT overall with 3,000
                        // from mall orders shows 7,000. The format "#,##0.#####" adds thousands
                        // separators and up to five decimals without trailing zeros.
                        lblVat1.Content = string.Format("{0:#,##0.#####}", GMod.ConvertToDouble(row1["SumVat"]) - GMod.ConvertToDouble(row2["SumVat"]));
                        lblVat2.Content = string.Format("{0:#,##0.#####}", row2["SumVat"]);
                        lblVat3.Content = string.Format("{0:#,##0.#####}", row1["SumVat"]);
                        
                        lblsup_amt1.Content = string.Format("{0:#,##0.#####}", GMod.ConvertToDouble(row1["SumSupAmt"]) - GMod.ConvertToDouble(row2["SumSupAmt"]));
                        lblsup_amt2.Content = string.Format("{0:#,##0.#####}", row2["SumSupAmt"]);
                        lblsup_amt3.Content = string.Format("{0:#,##0.#####}", row1["SumSupAmt"]);

                        lblTotal1.Content = string.Format("{0:#,##0.#####}", GMod.ConvertToDouble(row1["SumTotal"]) - GMod.ConvertToDouble(row2["SumTotal"]));
                        lblTotal2.Content = string.Format("{0:#,##0.#####}", row2["SumTotal"]);
                        lblTotal3.Content = string.Format("{0:#,##0.#####}", row1["SumTotal"]);

                        // Receipt labels are set only when the mall receipt row exists, and the
                        // subtraction converts both totals to Int64.
                        if (row4 != null)
                        {
                            lblReceive1.Content = string.Format("{0:#,##0.#####}", Convert.ToInt64(row3["RevTotal"]) - Convert.ToInt64(row4["RevTotal"]));
                            lblReceive2.Content = string.Format("{0:#,##0.#####}", row4["RevTotal"]);
                            lblReceive3.Content = string.Format("{0:#,##0.#####}", row3["RevTotal"]);
                        }
                    }
                    else
                    {
                        lblVat.Content = string.Format("{0:#,##0.#####}", row1["SumVat"]);
                        lblsup_amt.Content = string.Format("{0:#,##0.#####}", row1["SumSupAmt"]);
                        lblTotal.Content = string.Format("{0:#,##0.#####}", row1["SumTotal"]);
                        // The rate uses the same formula types as the grids, rounded to 2
                        // decimals. With SumTotal_cur 1,000 and cost 700, type 0 gives 30, type 1
                        // gives 42.86, type 2 gives 142.86 and type 3 gives 70.
                        if (m_cfgForm.GetValue("판매이익/이익률_숨김", "False").Equals("False"))
                            switch (PriPct)
                            {
                                case 0:
                                    lblCostTotal.Content = System.Math.Round((double.Parse(row1["SumTotal_cur"].ToString()) - double.Parse(row1["Cost_SumTotal"].ToString())) / double.Parse(row1["SumTotal_cur"].ToString()) * 100, 2);
                                    break;
                                case 1:
                                    lblCostTotal.Content = System.Math.Round((double.Parse(row1["SumTotal_cur"].ToString()) - double.Parse(row1["Cost_SumTotal"].ToString())) / double.Parse(row1["Cost_SumTotal"].ToString()) * 100, 2);
                                    break;
                                case 2:
                                    lblCostTotal.Content = System.Math.Round(double.Parse(row1["SumTotal_cur"].ToString()) / double.Parse(row1["Cost_SumTotal"].ToString()) * 100, 2);
                                    break;
                                case 3:
                                    lblCostTotal.Content = System.Math.Round(double.Parse(row1["Cost_SumTotal"].ToString()) / double.Parse(row1["SumTotal_cur"].ToString()) * 100, 2);
                                    break;

                                default:
                                    break;
                            }
                        // Equals on a boxed double treats NaN as equal to NaN, unlike ==. So a 0/0
                        // rate, when there are no sales and no cost, is shown as "0".
                        if (lblCostTotal.Content.Equals(double.NaN))
                            lblCostTotal.Content = "0";
                        // Without the buy-price view right, the cost-rate title and value panels
                        // are collapsed after each refresh.
                        if (GVar.Auth.CheckAuth("(GV)BuyPriceShow", AuthorityType.VIEW_OR_USE, false, true, false) == false)
                        {
                            this.dpICostTotal.Visibility = Visibility.Collapsed;
                            this.dpICostTotalTitle.Visibility = Visibility.Collapsed;
                        }

                        if (row3 != null)
                        {
                            lblReceive.Content = string.Format("{0:#,##0.#####}", row3["RevTotal"]);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                GMod.ExceptionCommon(e, true);
            }
        }

        private void GetWeekBuySaleSum(ChartControl _cc, BizMode _bizMode)
        {
            // Series are cleared first, so a week with no rows leaves an empty chart.
            // Set2DStackedBarStyle then adds the only series, which is why it is reached as
            // Series[0] below.
            _cc.Diagram.Series.Clear();
            string strSQL = string.Empty;
            DataTable dt = null;
            string sMasterName = string.Empty;
            string sDetailName = string.Empty;

            // BUY reads buy_m and buy_d; every other mode reads sale_m and sale_d.
            if (_bizMode == BizMode.BUY)
            {
                sMasterName = "buy_m";
                sDetailName = "buy_d";
            }
            else
            {
                sMasterName = "sale_m";
                sDetailName = "sale_d";
            }

            strSQL = "";

            strSQL += " SELECT a.dealdate";
            strSQL += ", SUM(b.tot_amt) AS sumval ";
            strSQL += " FROM " + sMasterName + " AS a INNER JOIN " + sDetailName + " AS b ON(a.midx = b.midx)";
            strSQL += " INNER JOIN customers AS c ON (a.ccode = c.code) ";

            // The window runs from seven days before now up to now. Sums are grouped and ordered
            // by dealdate, giving one bar per day that has deals.
            strSQL += " WHERE a.dealdate BETWEEN date_add(NOW(), interval -7 day) AND NOW()";
            strSQL += " AND (a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            if (m_cfgForm.GetValue("일일주간보고_타사업장처리내역포함", "False").Equals("True"))
            {
                strSQL += " OR c.custshare = true ";
            }

            strSQL += ")";
            if (GVar.ConfigDB.AddonMarsaYn == false && GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                strSQL += " AND c.charge_code = " + GVar.LoginUser.UserCode.ToString();
            }
            strSQL += " GROUP BY a.dealdate";
            strSQL += " ORDER BY a.dealdate";

            try
            {
                dt = GVar.Db.GetDataTable(strSQL, true);

                if (dt.Rows.Count > 0)
                {
                    // The cast requires the chart's diagram to be an XYDiagram2D. The X axis shows
                    // dealdate as MM-dd and the Y axis uses the quantity decimal count.
                    Set2DStackedBarStyle(_cc, _bizMode);
                    ((DevExpress.Xpf.Charts.XYDiagram2D)_cc.Diagram).ActualAxisX.ActualLabel.TextPattern = "{A:MM-dd}";
                    ((DevExpress.Xpf.Charts.XYDiagram2D)_cc.Diagram).ActualAxisY.ActualLabel.TextPattern = "{V:n" + GVar.ConfigDB.OptQtyDecNum.ToString() + "}";

                    _cc.Diagram.Series[0].ArgumentDataMember = "dealdate";
                    _cc.Diagram.Series[0].DataSource = dt;
                }
            }
            catch (Exception e)
            {
                GMod.ExceptionCommon(e, true);
            }
        }

        private void DataGridRefresh_Return(BizMode _bizMode, int _index)
        {
            DataTable dt = null;
            string strSQL = string.Empty;
            string strWhere = string.Empty;

            MjDateTerm _termDate = termDateSale_return;

            // _index follows the radio Tag: 1 is today and 2 the last seven days. 3 is a month:
            // with option "0" the past month up to now, otherwise this calendar month from
            // FirstDayOfMonth to LastDayOfMonth. Any other value uses the termDateSale_return
            // range.
            if (_index == 1)
            {
                strWhere += " s.dealdate = LEFT(NOW(), 10)";        // 일일보고
            }
            else if (_index == 2)
            {
                strWhere += " s.dealdate BETWEEN date_add(NOW(), interval -7 day) AND NOW()";
            }
            else if (_index == 3)
            {
                if (m_cfgForm.GetValue("일일주간보고_월간_검색기준", "0").Equals("0"))
                {
                    strWhere += " s.dealdate BETWEEN date_add(NOW(), interval -1 month) AND NOW()"; //이전30일 ~ Today           
                }
                else
                {
                    DateTime firstDay = FirstDayOfMonth(DateTime.Now);
                    DateTime lastDay = LastDayOfMonth(DateTime.Now);

                    strWhere += " s.dealdate BETWEEN '" + firstDay.ToString("yyyy-MM-dd") + "' AND '" + lastDay.ToString("yyyy-MM-dd") + "'";
                }
            }
            else
            {
                strWhere += " s.dealdate BETWEEN '" + EscapeSqlText(_termDate.Text1.ToString()) + "' AND '" + EscapeSqlText(_termDate.Text2.ToString()) + "'";
            }
            // The office clause and its optional custshare alternative are parenthesised so the
            // customer and quantity conditions apply to both.
            strWhere += " AND (s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            if (m_cfgForm.GetValue("일일주간보고_타사업장처리내역포함", "False").Equals("True"))
            {
                strWhere += " OR c.custshare = true ";
            }

            strWhere += ")";

            // ResultMutiCode is appended straight after "s.ccode ", so it has to carry its own
            // comparison. Otherwise a single Code is compared with "=" and no quotes.
            if (fbCustomerSale_return.ResultMutiCode != string.Empty)
                strWhere += string.Format(" AND s.ccode {0}", fbCustomerSale_return.ResultMutiCode);
            else if (fbCustomerSale_return.Code != string.Empty)
                strWhere += string.Format(" AND s.ccode = {0}", fbCustomerSale_return.Code);

            // Only sale detail lines with a negative quantity are listed as returns.
            strWhere += " AND sd.qty < 0";

            if (GVar.ConfigDB.AddonMarsaYn == false && GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                strWhere += " AND c.charge_code = " + GVar.LoginUser.UserCode.ToString();
            }


            // Per-line profit_rate is (price - buyprice) / price * 100, so a price of 1,000 and a
            // buyprice of 800 give 20. Every lookup table except the buy-side customer is joined
            // with INNER JOIN, so a line appears only when all of those codes resolve.
            strSQL = "SELECT DATE_FORMAT(s.dealdate, '%Y-%m-%d') AS dealdate";
            strSQL += ", s.ccode, c.comp_sn, c.comp_alias, c.comp_name, sd.pname AS prod_name, sd.pnorm AS norm, s.midx, p.code";
            strSQL += ", p.code1, p.pce_bcode1, p.unit, p.packqty, sd.price, sd.seq, p.color_code AS color, p.color_name";
            strSQL += ", p.bowlpackqty, p.code2, sd.slip_type, sd.qty AS qty, sd.dc AS dc, sd.vat AS vat, sd.sup_amt AS sup_amt";
            strSQL += ", sd.tot_amt AS tot_amt, sd.remarks, sd.scode, sh.name AS store_name, sd.data_created, sd.data_creator";
            strSQL += ", sd.data_updated, sd.data_updater, CONCAT(c.addr_m, ' ', c.addr_d) AS addr, c.hpno, c.telno, c.zipcode, c.faxno";
            strSQL += ", pd.loadplace, c.code1 AS ccode1, p.remarks AS prod_remarks, pmk.name AS maker_name, pd.saleprice, p.prod_wt";
            strSQL += ", proj.const_name, u.name AS charge_name, uu.name AS charge_name2, buy_name.comp_name AS cust_buy_name";
            strSQL += ", pc_l.name AS prod_cate_name_l, pc_m.name AS prod_cate_name_m, pc.name AS prod_cate_name_s";
            strSQL += ", ac.name AS acntname";
            strSQL += ", c.user_define1 AS userdefine1, c.user_define2 AS userdefine2, c.user_define3 AS userdefine3";
            strSQL += ", c1.name AS customercategory1, c2.name AS customercategory2, c3.name AS customercategory3";
            strSQL += ", s.remarks AS m_remarks, pd.buyprice, (sd.price - pd.buyprice) / sd.price * 100 AS profit_rate";
            strSQL += ", 0 AS check_qnt, 0 AS check_bigo, s.dealnum";
            strSQL += " FROM sale_m AS s";
            strSQL += " INNER JOIN sale_d AS sd ON (s.midx = sd.midx)";
            strSQL += " INNER JOIN customers AS c ON (s.ccode = c.code)";
            strSQL += " INNER JOIN product_m AS p ON (sd.pcode = p.code)";
            strSQL += " INNER JOIN product_d AS pd ON p.code = pd.pcode AND pd.ocode = s.ocode";
            strSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            strSQL += " INNER JOIN storehouses AS sh ON (sd.scode = sh.code)";
            strSQL += " INNER JOIN product_maker AS pmk ON (p.maker_code = pmk.code)";
            strSQL += " INNER JOIN product_category AS pc_m ON (pc.parent_code = pc_m.code)";
            strSQL += " INNER JOIN product_category AS pc_l ON (pc_m.parent_code = pc_l.code)";
            strSQL += " INNER JOIN employees AS u ON (c.charge_code = u.code)";
            strSQL += " INNER JOIN employees AS uu ON (c.charge_code2 = uu.code)";
            strSQL += " INNER JOIN constrt AS proj ON (sd.gcode = proj.code)";
            strSQL += " INNER JOIN accounts AS ac ON (pd.acnt_code_sale = ac.code)";
            strSQL += " LEFT JOIN customers AS buy_name ON (pd.cust_buy_code_d = buy_name.code)";
            strSQL += " INNER JOIN customer_category AS c1 ON (c1.code = c.cust_cate_code)";
            strSQL += " INNER JOIN customer_category2 AS c2 ON (c2.code = c.cust_cate2_code)";
            strSQL += " INNER JOIN customer_category3 AS c3 ON (c3.code = c.cust_cate3_code)";
            strSQL += " WHERE";
            strSQL += strWhere;
            strSQL += " ORDER BY s.dealdate, c.comp_alias, c.comp_name, s.ccode, s.midx, sd.seq";

            try
            {
                dt = GVar.Db.GetDataTable(strSQL, true);

                if (dt.Rows.Count > 0)
                {
                    this.dataGrid1_return.ItemsSource = dt;
                }
            }
            catch (Exception e)
            {
                GMod.ExceptionCommon(e, true);
            }
        }

        private void DataGridRefresh(MjDataGrid _dg, BizMode _bizMode, int _index)
        {   //_index : 조회구분(1 오늘/ 2 주/ 3 월/ 4 기간)

            // The query nests up to three levels. The inner A sums each slip's detail lines per
            // project code, and the middle level adds prft and profit_rate per row. In Cust or
            // Project aggregation, an outer level wraps the middle as C and regroups by customer
            // or by gcode. Detail, the default, returns the middle level as it is.
            string strSQL = string.Empty, strWhere = string.Empty;
            string sMasterName = string.Empty, sDetailName = string.Empty, sMasterName2 = string.Empty;

            // BUY uses the purchase tables, payment and termDateBuy. Every other mode uses the
            // sale tables, receive and termDateSale.
            MjDateTerm _termDate = (_bizMode == BizMode.BUY ? termDateBuy : termDateSale);

            // The grid is emptied first, so a failed or empty query shows no earlier rows.
            _dg.ItemsSource = null;

            if (_bizMode == BizMode.BUY)
            {
                sMasterName = "buy_m";
                sDetailName = "buy_d";
                sMasterName2 = "payment";
            }
            else
            {
                sMasterName = "sale_m";
                sDetailName = "sale_d";
                sMasterName2 = "receive";
            }

            strSQL = "";

            
            // Customer aggregation recomputes the rate from summed columns instead of averaging
            // row rates. Rows at 30% of 1,000 and 10% of 9,000 give (300 + 900) / 10,000 = 12%.
            if (m_cfgForm.GetValue("매입/매출현황_집계구분", "Detail").Equals("Cust"))
            {
                //일일보고 집계기준 "거래처"로 표시되도록 추가
                strSQL += " SELECT MAX(dealdate) AS dealdate, MAX(dealnum) AS dealnum, comp_name, MAX(remarks) AS remarks";
                strSQL += ", SUM(cnt) AS cnt, SUM(totalQty) AS totalQty, SUM(total) AS total, SUM(total_cur) AS total_cur";
                strSQL += ", ccode";
                if (m_cfgForm.GetValue("판매이익/이익률_숨김", "False").Equals("False"))
                {      
                    strSQL += ", SUM(prft) AS prft";
                    switch(PriPct)
                    {
                        case 0:
                            // IF(SUM(total_cur)<0,-1,1) flips the sign for a negative total, so a
                            // return of -1,000 with cost -700 shows -30 rather than 30. A zero
                            // denominator yields NULL in MySQL, which IFNULL turns into 0.
                            strSQL += ", (IFNULL(SUM(total_cur - Cost_Total) /SUM(total_cur)* 100, 0)*IF(SUM(total_cur)<0,-1,1)) AS profit_rate";
                            break;
                        case 1:
                            strSQL += ", (IFNULL(SUM(total_cur - Cost_Total) /SUM(Cost_Total) * 100, 0)*IF(SUM(total_cur)<0,-1,1)) AS profit_rate";
                            break;
                        case 2:
                            strSQL += ", (IFNULL(SUM(total_cur) /SUM(Cost_Total) * 100, 0)*IF(SUM(total_cur)<0,-1,1)) AS profit_rate";
                            break;
                        case 3:
                            strSQL += ", (IFNULL(SUM(Cost_Total)/SUM(total_cur) * 100, 0)*IF(SUM(total_cur)<0,-1,1)) AS profit_rate";
                            break;
                    }
                    strSQL += ", -1 AS GrandTotalSummary";
                    if (m_cfgForm.GetValue("판매이익/이익률_숨김", "False").Equals("False"))
                    {
                        strSQL += ", SUM(Cost_total) AS Cost_total";
                    }
                }
                strSQL += ", comp_alias";

                strSQL += " FROM (";
            }
            else if (m_cfgForm.GetValue("매입/매출현황_집계구분", "Detail").Equals("Project"))
            {
                //일일보고 집계기준 "타입/원산지"로 표시되도록 추가
                strSQL += " SELECT MAX(dealdate) AS dealdate, MAX(dealnum) AS dealnum, comp_name, MAX(remarks) AS remarks";
                // Project aggregation selects the same columns grouped by gcode, plus const_name
                // when the project add-on is on.
                strSQL += ", SUM(cnt) AS cnt, SUM(totalQty) AS totalQty, SUM(total) AS total, SUM(total_cur) AS total_cur";
                strSQL += ", gcode";
                if (m_cfgForm.GetValue("판매이익/이익률_숨김", "False").Equals("False"))
                {
                    strSQL += ", SUM(prft) AS prft";
                    switch (PriPct)
                    {
                        case 0:
                            strSQL += ", (IFNULL(SUM(total_cur - Cost_Total) /SUM(total_cur)* 100, 0)*IF(SUM(total_cur)<0,-1,1)) AS profit_rate";
                            break;
                        case 1:
                            strSQL += ", (IFNULL(SUM(total_cur - Cost_Total) /SUM(Cost_Total) * 100, 0)*IF(SUM(total_cur)<0,-1,1)) AS profit_rate";
                            break;
                        case 2:
                            strSQL += ", (IFNULL(SUM(total_cur) /SUM(Cost_Total) * 100, 0)*IF(SUM(total_cur)<0,-1,1)) AS profit_rate";
                            break;
                        case 3:
                            strSQL += ", (IFNULL(SUM(Cost_Total)/SUM(total_cur) * 100, 0)*IF(SUM(total_cur)<0,-1,1)) AS profit_rate";
                            break;
                    }
                    strSQL += ", -1 AS GrandTotalSummary";
                    if (m_cfgForm.GetValue("판매이익/이익률_숨김", "False").Equals("False"))
                    {
                        strSQL += ", SUM(Cost_total) AS Cost_total";
                    }
                }
                strSQL += ", comp_alias";
                if (GVar.ConfigDB.AddonProjectManage)
                {
                    strSQL += ", const_name";
                }

                strSQL += " FROM (";
            }
            
            // The middle level passes A's columns through; ccode and gcode are kept because the
            // outer grouping and the unbound lookups need them.
            strSQL += " SELECT A.dealdate, A.dealnum, A.comp_name, A.remarks, A.cnt";
            strSQL += ", A.totalQty, A.total, A.total_cur, A.midx";
            strSQL += ", A.ccode, A.gcode";
            strSQL += ", A.comp_alias";
            if (GVar.ConfigDB.AddonProjectManage)
            {
                strSQL += ", A.const_name";
            }
            if (m_cfgForm.GetValue("판매이익/이익률_숨김", "False").Equals("False"))
            {
                // prft is total_cur minus Cost_Total per row, for example 1,000 - 700 = 300. The
                // row rate uses the same four formulas and sign rule as the outer level.
                strSQL += ", IFNULL(A.total_cur - A.Cost_Total, 0) AS prft";
                switch (PriPct)
                {
                    case 0:
                        strSQL += ", (IFNULL(((A.total_cur - A.Cost_Total) / A.total_cur) * 100, 0)*IF(A.total_cur<0,-1,1)) AS profit_rate";
                        break;
                    case 1:
                        strSQL += ", (IFNULL(((A.total_cur - A.Cost_Total) / A.Cost_Total) * 100, 0)*IF(A.total_cur<0,-1,1)) AS profit_rate";
                        break;
                    case 2:
                        strSQL += ", (IFNULL(A.total_cur / A.Cost_Total * 100, 0)*IF(A.total_cur<0,-1,1)) AS profit_rate";
                        break;
                    case 3:
                        strSQL += ", (IFNULL(A.Cost_Total / A.total_cur * 100, 0)*IF(A.total_cur<0,-1,1)) AS profit_rate";
                        break;
                }
            }
            // The constant -1 GrandTotalSummary column is added only in Cust and Project modes.
            if (!m_cfgForm.GetValue("매입/매출현황_집계구분", "Detail").Equals("Detail"))
            {
                strSQL += ", -1 AS GrandTotalSummary";
            }
            if (m_cfgForm.GetValue("판매이익/이익률_숨김", "False").Equals("False"))
            {
                strSQL += ", A.Cost_total";
            }

            strSQL += " FROM";
            strSQL += " (SELECT a.dealdate, a.dealnum, c.comp_name, a.remarks, a.midx";
            strSQL += ", a.ccode";
            strSQL += ", c.comp_alias, b.gcode";
            if (GVar.ConfigDB.AddonProjectManage)
            {
                strSQL += ", g.const_name";
            }
            // In the inner A, count(*) counts detail lines per group and totalQty sums their
            // quantities.
            strSQL += ", IFNULL(sum(b.qty),0) AS totalQty, count(*) AS cnt";
            // total_cur follows ProfitReportUC's VAT option: with VAT it is tot_amt, otherwise
            // tot_amt minus vat. total always includes VAT.
            if (GMod.GetUserConfig("ProfitReportUC", 1).GetValue("chkAddVat", false.ToString()) == true.ToString())
                {
                    strSQL += ", IFNULL(sum(b.tot_amt), 0) AS total_cur";
                }
                else
                {
                    strSQL += ", IFNULL(sum(b.tot_amt) - sum(b.vat), 0) AS total_cur";
                }
            strSQL += ", IFNULL(sum(b.tot_amt), 0) AS total";
            if (m_cfgForm.GetValue("판매이익/이익률_숨김", "False").Equals("False"))
            {
                // For sales, the base-price option is tested first and uses buyprice times
                // quantity with no discount factor. Otherwise real-time cost, manual cost or
                // cost_amt is used, each times the supplier discount factor. Purchases always use
                // cost_amt times that factor.
                if (_bizMode == BizMode.SALE)
                {
                    if (m_sBasePrice == "True")
                    {
                        strSQL += ", IFNULL(SUM(pd.buyprice * b.qty), 0) AS Cost_Total";
                    }
                    else if (GVar.ConfigPC.GetValue("실시간원가표시", "False") == "True")
                        if (GMod.GetUserConfig("ProfitReportUC", 1).GetValue("rdoMoveAvg", false.ToString()) == false.ToString())
                        {
                            if (GMod.GetUserConfig("ProfitReportUC", 1).GetValue("chkAddVat", false.ToString()) == true.ToString())
                            {
                                strSQL += ", IFNULL(SUM(b.cost_amt_backf * (((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100))), 0) AS Cost_Total";
                            }
                            else
                            {
                                strSQL += ", IFNULL(SUM(b.cost_amt_backf_novat * (((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100))), 0) AS Cost_Total";
                            }
                        }
                        else
                        {
                            if (GMod.GetUserConfig("ProfitReportUC", 1).GetValue("chkAddVat", false.ToString()) == true.ToString())
                            {
                                strSQL += ", IFNULL(SUM(b.cost_amt_backa * (((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100))), 0) AS Cost_Total";
                            }
                            else
                            {
                                strSQL += ", IFNULL(SUM(b.cost_amt_backa_novat * (((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100))), 0) AS Cost_Total";
                            }
                        }
                    else if (Convert.ToBoolean(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString())) == true)
                    {
                        strSQL += ", IFNULL(SUM(b.cost_self * b.qty * (((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100))), 0) AS Cost_Total";
                    }
                    else if (m_sBasePrice == "True")
                    {
                        strSQL += ", IFNULL(SUM(pd.buyprice * b.qty * (((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100))), 0) AS Cost_Total";
                    }
                    else
                    {
                        strSQL += ", IFNULL(SUM(b.cost_amt * (((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100))), 0) AS Cost_Total";
                    }
                }
                else
                {
                    strSQL += ", IFNULL(SUM(b.cost_amt * (((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100))), 0) AS Cost_Total";
                }
            }

            // Four of the parentheses opened here close after the detail, customers, product_m and
            // constrt joins. The extra one is opened only together with the product_d join that
            // closes it, so both must stay under the same condition.
            strSQL += " FROM (((( ";
            if (m_cfgForm.GetValue("판매이익/이익률_숨김", "False").Equals("False"))
            {
                strSQL += " (";
            }
                strSQL += sMasterName +" AS a";
                strSQL += " INNER JOIN "+ sDetailName + " AS b ON a.midx = b.midx)";
                strSQL += " INNER JOIN customers AS c ON a.ccode = c.code)";
                strSQL += " INNER JOIN product_m p ON b.pcode = p.code)";
                strSQL += " INNER JOIN constrt g ON b.gcode = g.code)";


            if (m_cfgForm.GetValue("판매이익/이익률_숨김", "False").Equals("False"))
            {
                strSQL += " INNER JOIN product_d pd ON p.code = pd.pcode AND pd.ocode = a.ocode)";
                strSQL += " LEFT JOIN customers AS c1 ON pd.cust_buy_code_d = c1.code";
            }

            // Same period rules as DataGridRefresh_Return, applied to alias a. This clause is
            // reused by the receipt query below.
            strWhere = " WHERE";
            if (_index == 1)
            {
                strWhere += " a.dealdate = LEFT(NOW(), 10)";        // 일일보고
            }
            else if (_index == 2)
            {
                strWhere += " a.dealdate BETWEEN date_add(NOW(), interval -7 day) AND NOW()";
            }
            else if (_index == 3)
            {
                if (m_cfgForm.GetValue("일일주간보고_월간_검색기준", "0").Equals("0"))
                {
                    strWhere += " a.dealdate BETWEEN date_add(NOW(), interval -1 month) AND NOW()"; //이전30일 ~ Today           
                }
                else
                {
                    DateTime firstDay = FirstDayOfMonth(DateTime.Now);
                    DateTime lastDay = LastDayOfMonth(DateTime.Now);

                    strWhere += " a.dealdate BETWEEN '" + firstDay.ToString("yyyy-MM-dd") + "' AND '" + lastDay.ToString("yyyy-MM-dd") + "'";
                }
            }
            else
            {
                strWhere += " a.dealdate BETWEEN '" + EscapeSqlText(_termDate.Text1.ToString()) + "' AND '" + EscapeSqlText(_termDate.Text2.ToString()) + "'";
            }
            strWhere += " AND ( a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            if (m_cfgForm.GetValue("일일주간보고_타사업장처리내역포함", "False").Equals("True"))
            {
                strWhere += " OR c.custshare = true ";
            }

            strWhere += ")";

            // The customer finder of the grid's own mode filters a.ccode, preferring the
            // multi-code result over a single Code.
            if (_bizMode == BizMode.BUY)
            {
                if (fbCustomerBuy.ResultMutiCode != string.Empty)
                    strWhere += string.Format(" AND a.ccode {0}", fbCustomerBuy.ResultMutiCode);
                else if (fbCustomerBuy.Code != string.Empty)
                    strWhere += string.Format(" AND a.ccode = {0}", fbCustomerBuy.Code);
            }
            else
            {
                if (fbCustomerSale.ResultMutiCode != string.Empty)
                    strWhere += string.Format(" AND a.ccode {0}", fbCustomerSale.ResultMutiCode);
                else if (fbCustomerSale.Code != string.Empty)
                    strWhere += string.Format(" AND a.ccode = {0}", fbCustomerSale.Code);
            }
            // Without AddonMarsaYn and the "(GV)OtherCustCharge_3CS" right, only customers whose
            // charge_code is the login user are included.
            if (GVar.ConfigDB.AddonMarsaYn == false && GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                strWhere += " AND c.charge_code = " + GVar.LoginUser.UserCode.ToString();
            }

            strSQL += strWhere;
            // The GROUP BY lists every non-aggregated column of A, including b.gcode. A slip whose
            // lines belong to two projects therefore gives two rows.
            strSQL += " GROUP BY a.dealdate, a.midx, a.dealnum, c.comp_name, a.remarks, a.ccode, b.gcode, c.comp_alias";
            if (GVar.ConfigDB.AddonProjectManage)
            {
                strSQL += ", g.const_name";
            }
            strSQL += ") AS A ";

            // The outer wrapper opened before the middle SELECT is closed here with the same
            // aggregation test.
            if (m_cfgForm.GetValue("매입/매출현황_집계구분", "Detail").Equals("Cust"))
            {
                //일일보고 집계기준 "거래처"로 표시되도록 추가
                strSQL += " ) AS C";
                strSQL += " GROUP BY ccode, comp_name, comp_alias";
            }
            else if (m_cfgForm.GetValue("매입/매출현황_집계구분", "Detail").Equals("Project"))
            {
                //일일보고 집계기준 "타입/원산지"로 표시되도록 추가
                strSQL += " ) AS C";
                strSQL += " GROUP BY gcode, comp_name, comp_alias";
                if (GVar.ConfigDB.AddonProjectManage)
                {
                    strSQL += ", const_name";
                }
            }

            try
            {
                // On a query failure the method returns before dt2 is reloaded, so the unbound
                // columns keep their previous lookup data.
                this.dt = GVar.Db.GetDataTable(strSQL, true);
                if (dt.Rows.Count > 0)
                {
                    _dg.ItemsSource = dt;
                }
            }
            catch (Exception e)
            {
                GMod.ExceptionCommon(e, true);
                return;
            }
            /*=======================입금/ 출금====================*/
            strSQL = "SELECT IFNULL(sum(total),0) AS totalRev, IFNULL(sum(amount),0) AS totalRevPay, IFNULL(sum(dc),0) AS totalRevDC";
            // The second query sums receipts or payments with the key matching the aggregation
            // level: ccode, gcode, or dealidx, which pairs with the slip midx in Detail mode.
            if (m_cfgForm.GetValue("매입/매출현황_집계구분", "Detail").Equals("Cust"))
            {
                //일일보고 집계기준 "거래처"로 표시되도록 추가
                strSQL += ", ccode";
            }
            else if (m_cfgForm.GetValue("매입/매출현황_집계구분", "Detail").Equals("Project"))
            {
                //일일보고 집계기준 "타입/원산지"로 표시되도록 추가
                strSQL += ", gcode";
            }
            else
            {
                strSQL += ", dealidx";
            }
            // Tax refunds are summed separately for refund_type 0 and 1, through a LEFT JOIN so
            // receipts without refund data still count.
            if (GVar.ConfigDB.AddonTaxRefund == true)
            {
                strSQL += ", SUM(case when t.refund_type = 0 then a.taxRefund ELSE 0 END ) AS totalTaxRefund1, SUM(case when t.refund_type = 1 then a.taxRefund ELSE 0 END) AS totalTaxRefund2";
            }
            strSQL += " FROM " + sMasterName2 + " AS a";
            strSQL += " INNER JOIN customers AS c ON a.ccode=c.code";
            if (GVar.ConfigDB.AddonTaxRefund == true)
            {
                strSQL += " LEFT JOIN taxrefunddata AS t ON a.taxRefund_Key = t.midx";
            }
            // strWhere is reused unchanged, so every column it names through a and c must exist on
            // receive and payment as well. Only receipts tied to a slip through dealidx are
            // counted.
            strSQL += strWhere; //매출현황, 매입현황에서 작성한 조건절 OK
            strSQL += " AND dealidx IS NOT NULL";
            if (m_cfgForm.GetValue("매입/매출현황_집계구분", "Detail").Equals("Cust"))
            {
                //일일보고 집계기준 "거래처"로 표시되도록 추가
                strSQL += " GROUP BY ccode";
                this.dt2 = GVar.Db.GetDataTable(strSQL, true);
                // The primary key lets dataGrid1_CustomUnboundColumnData find rows with Rows.Find
                // by ccode.
                GVar.Db.CreateTablePrimaryKey(dt2, "ccode");
            }
            else if (m_cfgForm.GetValue("매입/매출현황_집계구분", "Detail").Equals("Project"))
            {
                //일일보고 집계기준 "타입/원산지"로 표시되도록 추가
                strSQL += " GROUP BY gcode";
                this.dt2 = GVar.Db.GetDataTable(strSQL, true);
                GVar.Db.CreateTablePrimaryKey(dt2, "gcode");
            }
            else
            {
                strSQL += " GROUP BY dealidx";
                this.dt2 = GVar.Db.GetDataTable(strSQL, true);
                // In Detail mode the key is dealidx, and the grid looks it up with each row's
                // midx.
                GVar.Db.CreateTablePrimaryKey(dt2, "dealidx");
            }
            // Totals are recomputed so summaries over the unbound columns pick up the new dt2.
            _dg.UpdateTotalSummary();
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exporting asks for confirmation only when at least one of the four grids has visible
            // rows; otherwise a message is shown.
            if ((this.dataGrid1.VisibleRowCount > 0) || (this.dataGrid2.VisibleRowCount > 0) || (this.dataGrid3.VisibleRowCount > 0) || (this.dataGrid1_return.VisibleRowCount > 0))
            {
                if (MessageBox.Show(Properties.Resources.Str04138, Properties.Resources.Str04134, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.No)
                {
                    return;
                }
                // iSync records that dataGrid1 or dataGrid2 has exported. While it is nonzero,
                // each later export first waits 1.5 seconds.
                int iSync = 0;
                if (this.dataGrid1.VisibleRowCount > 0)
                {
                    iSync = 1;
                    this.dataGrid1.ExportToExcel();
                }
                if (this.dataGrid2.VisibleRowCount > 0)
                {
                    if (iSync > 0) System.Threading.Thread.Sleep(1500);
                    iSync = 2;
                    this.dataGrid2.ExportToExcel();
                }
                if (this.dataGrid3.VisibleRowCount > 0)
                {
                    if (iSync > 0) System.Threading.Thread.Sleep(1500);
                    this.dataGrid3.ExportToExcel();
                }
                if (this.dataGrid1_return.VisibleRowCount > 0)
                {
                    if (iSync > 0) System.Threading.Thread.Sleep(1500);
                    this.dataGrid1_return.ExportToExcel();
                }
            }
            else
            {
                MessageBox.Show(Properties.Resources.Str06702 + "\n" + Properties.Resources.Str06703, Properties.Resources.Str04134);
            }
        }

        #endregion -Refresh -members

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The options dialog edits this same form config. Only an OK result (true) re-lays out
            // the panels and refreshes; null or false does nothing.
            DailyWeeklyOptionWindow wnd = new DailyWeeklyOptionWindow(m_cfgForm);
            wnd.Owner = Window.GetWindow(this);
            bool? result = wnd.ShowDialog();
            if (!result.HasValue || !result.Value)
                return;
            RefreshPosition();
            RefreshSheet();
        }

        private void myTabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }


        #region - 조회조건 변경 -
        private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns when no earlier item was deselected, so only a change away from an existing
            // selection saves the choice and queries.
            if (e.RemovedItems.Count == 0)
                return;

            // Stored so InitControls restores the same period choice next time.
            m_cfgForm.SetValue("일일보고_매출집계_구분", cmbType.SelectedIndex.ToString());

            if (cmbType.SelectedIndex == 3)
            {   //기간선택이면
                termDate.Visibility = Visibility.Visible;
            }
            else
            {
                termDate.Visibility = Visibility.Collapsed;
            }
            // Requeries the normal summary panel right away.
            GetDailyMontyYearSum(false);
        }

        private void cmbTypeShop_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            m_cfgForm.SetValue("일일보고(쇼핑몰)_매출집계_구분", cmbTypeShop.SelectedIndex.ToString());
            if (cmbTypeShop.SelectedIndex == 3)
            {   //기간선택이면
                termDateShop.Visibility = Visibility.Visible;
            }
            else
            {
                termDateShop.Visibility = Visibility.Collapsed;
            }
            // The shopping-mall summary is queried only when its panel is shown.
            if (dpItem5.Visibility == Visibility.Visible)
            {
                GetDailyMontyYearSum(true);
            }
        }

        private void cmbRevType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Unlike the two summary combos, this period choice is not saved to the config.
            if (e.RemovedItems.Count == 0)
                return;
            if (cmbRevType.SelectedIndex == 3)
            {   //기간선택이면
                termDateRev.Visibility = Visibility.Visible;
            }
            else
            {
                termDateRev.Visibility = Visibility.Collapsed;
            }
            GetDailyRevReport();
        }

        private void RefreshPosition()
        {
            // The stored list ends each name with ";", so Split returns one more element than
            // there are names; the default three names give 4 elements. Lengths 2, 3 and 4 show
            // one, two and three panels, and any other length hides them all.
            string defaultItem = m_cfgForm.GetValue("항목_조회될항목", "dpItem1;dpItem2;dpItem3;");
            string[] defaultItems = defaultItem.Split(';');


            if (defaultItems.Length == 2)
            {
                // One panel fills a single star column.
                gridMain.ColumnDefinitions.Clear();

                ColumnDefinition c1 = new ColumnDefinition();
                c1.Width = new System.Windows.GridLength(1, GridUnitType.Star);

                CollapsedItems();

                gridMain.ColumnDefinitions.Add(c1);

                // Each listed name must belong to a DockPanel in this control, or the cast fails.
                DockPanel item1 = (DockPanel)FindName(defaultItems[0]);

                item1.Visibility = Visibility.Visible;
                Grid.SetRow(item1, 1);
                Grid.SetColumn(item1, 0);
            }
            else if (defaultItems.Length == 3)
            {
                // Two panels get equal star columns with a 10-pixel splitter column between them.
                gridMain.ColumnDefinitions.Clear();

                ColumnDefinition c1 = new ColumnDefinition();
                c1.Width = new System.Windows.GridLength(1, GridUnitType.Star);
                ColumnDefinition c2 = new ColumnDefinition();
                c2.Width = new System.Windows.GridLength(10, GridUnitType.Pixel);
                ColumnDefinition c3 = new ColumnDefinition();
                c3.Width = new System.Windows.GridLength(1, GridUnitType.Star);

                CollapsedItems();

                gridMain.ColumnDefinitions.Add(c1);
                gridMain.ColumnDefinitions.Add(c2);
                gridMain.ColumnDefinitions.Add(c3);


                DockPanel item1 = (DockPanel)FindName(defaultItems[0]);
                DockPanel item2 = (DockPanel)FindName(defaultItems[1]);

                splitter1.Visibility = Visibility.Visible;
                item1.Visibility = Visibility.Visible;
                item2.Visibility = Visibility.Visible;

                Grid.SetRow(item1, 1);
                Grid.SetColumn(item1, 0);

                Grid.SetRow(splitter1, 1);
                Grid.SetColumn(splitter1, 1);

                Grid.SetRow(item2, 1);
                Grid.SetColumn(item2, 2);
            }
            else if (defaultItems.Length == 4)
            {
                // Three panels get equal star columns at 0, 2 and 4, with splitters in the
                // 10-pixel columns 1 and 3.
                gridMain.ColumnDefinitions.Clear();

                ColumnDefinition c1 = new ColumnDefinition();
                c1.Width = new System.Windows.GridLength(1, GridUnitType.Star);
                ColumnDefinition c2 = new ColumnDefinition();
                c2.Width = new System.Windows.GridLength(10, GridUnitType.Pixel);
                ColumnDefinition c3 = new ColumnDefinition();
                c3.Width = new System.Windows.GridLength(1, GridUnitType.Star);
                ColumnDefinition c4 = new ColumnDefinition();
                c4.Width = new System.Windows.GridLength(10, GridUnitType.Pixel);
                ColumnDefinition c5 = new ColumnDefinition();
                c5.Width = new System.Windows.GridLength(1, GridUnitType.Star);

                CollapsedItems();

                gridMain.ColumnDefinitions.Add(c1);
                gridMain.ColumnDefinitions.Add(c2);
                gridMain.ColumnDefinitions.Add(c3);
                gridMain.ColumnDefinitions.Add(c4);
                gridMain.ColumnDefinitions.Add(c5);


                DockPanel item1 = (DockPanel)FindName(defaultItems[0]);
                DockPanel item2 = (DockPanel)FindName(defaultItems[1]);
                DockPanel item3 = (DockPanel)FindName(defaultItems[2]);

                splitter1.Visibility = Visibility.Visible;
                splitter2.Visibility = Visibility.Visible;
                item1.Visibility = Visibility.Visible;
                item2.Visibility = Visibility.Visible;
                item3.Visibility = Visibility.Visible;

                Grid.SetRow(item1, 1);
                Grid.SetColumn(item1, 0);

                Grid.SetRow(splitter1, 1);
                Grid.SetColumn(splitter1, 1);

                Grid.SetRow(item2, 1);
                Grid.SetColumn(item2, 2);

                Grid.SetRow(splitter2, 1);
                Grid.SetColumn(splitter2, 3);

                Grid.SetRow(item3, 1);
                Grid.SetColumn(item3, 4);
            }
            else
            {
                gridMain.ColumnDefinitions.Clear();
                CollapsedItems();
            }

            #region 판매이익/이익률_숨김 영역
            // With the hide-profit option on, the profit columns and the cost-rate panels are
            // hidden. With it off, they are shown through the column fields.
            if (m_cfgForm.GetValue("판매이익/이익률_숨김", "False").Equals("True"))
            {
                this.dataGrid1.SetColumnHidden("prft", true);
                this.dataGrid1.SetColumnHidden("profit_rate", true);
                this.dpICostTotalTitle.Visibility = Visibility.Collapsed;
                this.dpICostTotal.Visibility = Visibility.Collapsed;
                
            }
            else
            {
                this.col_prft.Visible = true;
                this.col_profit_rate.Visible = true;
                this.dpICostTotalTitle.Visibility = Visibility.Visible;
                this.dpICostTotal.Visibility = Visibility.Visible;
            }
            #endregion

            #region 매입가격 표시되지 않도록 권한처리(마이너스 표시 처리)
            // This check runs after the option block, so a user without the buy-price right still
            // has the profit columns hidden.
            if (GVar.Auth.CheckAuth("(GV)BuyPriceShow", AuthorityType.VIEW_OR_USE, false, true, false) == false)
            {
                this.dataGrid1.SetColumnHidden("prft", true);
                this.dataGrid1.SetColumnHidden("profit_rate", true);
                this.dataGrid1_return.SetColumnHidden("profit_rate", true);
            }
            #endregion
        }

        private void CollapsedItems()
        {
            // Hides all five panels and both splitters, so each layout starts with nothing
            // visible.
            this.dpItem1.Visibility = Visibility.Collapsed;     // 주간매출현황
            this.dpItem2.Visibility = Visibility.Collapsed;     // 주간매입현황
            this.dpItem3.Visibility = Visibility.Collapsed;     // 일일/월/연보고표
            this.dpItem4.Visibility = Visibility.Collapsed;     // 일일/월/연보고(입금)표
            this.dpItem5.Visibility = Visibility.Collapsed;     // 일일/월/연보고표(쇼핑몰)
            splitter1.Visibility = Visibility.Collapsed;
            splitter2.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 달의 첫째 날을 리턴(예: 2000년 10월 12일 : 2000년 10월 1일)
        /// </summary>
        /// <param name="_date"></param>
        /// <returns></returns>
        private DateTime FirstDayOfMonth(DateTime _date)
        {
            // For day 12 this adds -11 days and lands on day 1 of the same month, keeping the time
            // of day.
            return _date.AddDays(1 - _date.Day);
        }

        private static string EscapeSqlText(string _value)
        {
            // Null becomes an empty string. Backslashes are doubled, then single quotes, so it's
            // becomes it''s before being placed inside quotes in the SQL.
            if (_value == null)
                return string.Empty;
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }
        /// <summary>
        /// 달의 마지막 날을 리턴(예: 2010년 2월 12 : 2010년 2월 28일)
        /// </summary>
        /// <param name="_date"></param>
        /// <returns></returns>
        private DateTime LastDayOfMonth(DateTime _date)
        {
            // One month is added, then that date's day count is subtracted. For the 12th of a
            // 28-day month, the 12th of the next month minus 12 days is the 28th.
            DateTime _temp = _date.AddMonths(1);
            return _temp.AddDays(-_date.AddMonths(1).Day);
        }

        private void rdoSale_Click(object sender, RoutedEventArgs e)
        {
            // Tag holds the period number 1 to 4, and 4 shows the date range control. Clicking the
            // same choice again only updates visibility and does not query.
            int iTag = int.Parse(((RadioButton)sender).Tag.ToString());
            if (iTag == 4)
            {
                termDateSale.Visibility = Visibility.Visible;
            }
            else
            {
                termDateSale.Visibility = Visibility.Collapsed;
            }

            if (m_iRdoBtn_Sale == iTag) return;
            m_iRdoBtn_Sale = iTag;

            DataGridRefresh(dataGrid1, BizMode.SALE, m_iRdoBtn_Sale);
        }

        private void rdoSale_return_Click(object sender, RoutedEventArgs e)
        {
            // Same handling as rdoSale_Click for the sales-return grid and its own remembered
            // choice.
            int iTag = int.Parse(((RadioButton)sender).Tag.ToString());
            if (iTag == 4)
            {
                termDateSale_return.Visibility = Visibility.Visible;
            }
            else
            {
                termDateSale_return.Visibility = Visibility.Collapsed;
            }

            if (m_iRdoBtn_Sale_Return == iTag) return;
            m_iRdoBtn_Sale_Return = iTag;

            DataGridRefresh_Return(BizMode.SALE, m_iRdoBtn_Sale_Return);
        }

        private void rdoBuy_Click(object sender, RoutedEventArgs e)
        {
            // Same handling as rdoSale_Click for the purchase grid and termDateBuy.
            int iTag = int.Parse(((RadioButton)sender).Tag.ToString());
            if (iTag == 4)
            {
                termDateBuy.Visibility = Visibility.Visible;
            }
            else
            {
                termDateBuy.Visibility = Visibility.Collapsed;
            }

            if (m_iRdoBtn_Buy == iTag) return;
            m_iRdoBtn_Buy = iTag;

            DataGridRefresh(dataGrid2, BizMode.BUY, m_iRdoBtn_Buy);
        }

        #endregion

        private void dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                DataRow row;
                // dt2's key follows the aggregation level. In Detail mode the row's midx is
                // matched against dealidx, and without dt2 data the row stays null.
                if (dt2 == null || dt2.Rows.Count == 0)
                {
                    row = null;
                }
                else if (m_cfgForm.GetValue("매입/매출현황_집계구분", "Detail").Equals("Cust"))
                {
                    row = dt2.Rows.Find(e.GetListSourceFieldValue("ccode"));
                }
                else if (m_cfgForm.GetValue("매입/매출현황_집계구분", "Detail").Equals("Project"))
                {
                    row = dt2.Rows.Find(e.GetListSourceFieldValue("gcode"));
                }
                else
                {
                    row = dt2.Rows.Find(e.GetListSourceFieldValue("midx"));
                }

                // Both grids' unbound columns come here; names ending in 2 belong to dataGrid2. A
                // missing receipt row gives 0.
                if (e.Column == col_totalRevPay || e.Column == col_totalRevPay2)
                {
                    if (row != null)
                    {
                        e.Value = Convert.ToDouble(row["totalRevPay"]);
                    }
                    else
                    {
                        e.Value = Convert.ToDouble(0);
                    }
                }
                else if (e.Column == col_totalRevDC || e.Column == col_totalRevDC2)
                {
                    if (row != null)
                    {
                        e.Value = Convert.ToDouble(row["totalRevDC"]);
                    }
                    else
                    {
                        e.Value = Convert.ToDouble(0);
                    }
                }
                else if (e.Column == col_recvbl_arrear || e.Column == col_recvbl_arrear2)
                {
                    // Arrears are total minus received, so 100,000 with 30,000 received gives
                    // 70,000. Without a receipt row the whole total is owed.
                    if (row != null)
                    {
                        e.Value = Convert.ToDouble(e.GetListSourceFieldValue("total")) - Convert.ToDouble(row["totalRev"]);
                    }
                    else
                    {
                        e.Value = Convert.ToDouble(e.GetListSourceFieldValue("total"));
                    }
                }

                else if (GVar.ConfigDB.AddonTaxRefund == true)
                {
                 if (e.Column == col_totalTaxRefund1)
                    {
                        if (row != null)
                        {
                            e.Value = Convert.ToDouble(row["totalTaxRefund1"]);
                        }
                        else
                        {
                            e.Value = Convert.ToDouble(0);
                        }
                    }
                    else if (e.Column == col_totalTaxRefund2)
                    {
                        if (row != null)
                        {
                            e.Value = Convert.ToDouble(row["totalTaxRefund2"]);
                        }
                        else
                        {
                            e.Value = Convert.ToDouble(0);
                        }
                    }
                 }
            }
        }

        //=== 주문서 상세 창 처리
        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Opens the slip behind a double-clicked row. The view's Tag selects the mode ("SALE"
            // for sales, anything else for purchases) and becomes part of the panel tag name.
            DevExpress.Xpf.Grid.TableView tv = sender as DevExpress.Xpf.Grid.TableView;
            if (tv == null || tv.Tag == null)
                return;

            MjDataGrid grid = tv.Grid as MjDataGrid;
            if (grid == null)
                return;

            DataRowView drTarget = grid.GetRow(tv.FocusedRowHandle) as DataRowView;
            if (drTarget == null)
                return;

            string strTag = tv.Tag.ToString();
            string strTagName = string.Empty;
            BizMode mode;
            if ("SALE".Equals(strTag))  //매출
            {
                mode = BizMode.SALE;
            }
            else   //매입
            {
                mode = BizMode.BUY;
            }

            // Only Detail rows correspond to a single slip midx. Aggregated rows, or rows without
            // a midx, get a message instead.
            if (     m_cfgForm.GetValue("매입/매출현황_집계구분", "Detail").Equals("Cust") == true
                    || m_cfgForm.GetValue("매입/매출현황_집계구분", "Detail").Equals("Project") == true
                    || drTarget.Row.Table.Columns.Contains("midx") == false
                    || drTarget["midx"].ToString() == string.Empty)
            {
                MessageBox.Show(Properties.Resources.Str14044);
                return;
            }

            // PC option "0" opens SaleSaveUC and any other value SaleSaveUC2. A panel already open
            // under the same tag name, for example "SaleSaveUC_SALE", is refreshed to the slip
            // instead of a second one being opened.
            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
            {
                strTagName = "SaleSaveUC_" + strTag;
                if (drTarget != null)
                {
                    SaleSaveUC wnd = null;
                    wnd = (((MainWindow)Application.Current.MainWindow).GetPanelByTagName(strTagName, true) as SaleSaveUC);
                    if (wnd == null)
                    {
                        wnd = new SaleSaveUC(mode, int.Parse(drTarget["midx"].ToString()));

                        ((MainWindow)Application.Current.MainWindow).MdiChildShow(wnd, false, true);
                    }
                    else
                    {
                        wnd.RefreshDataTable(int.Parse(drTarget["midx"].ToString()));
                    }
                }
            }
            else
            {
                strTagName = "SaleSaveUC2_" + strTag;
                if (drTarget != null)
                {
                    SaleSaveUC2 wnd = null;
                    wnd = (((MainWindow)Application.Current.MainWindow).GetPanelByTagName(strTagName, true) as SaleSaveUC2);
                    if (wnd == null)
                    {
                        wnd = new SaleSaveUC2(mode, int.Parse(drTarget["midx"].ToString()));

                        ((MainWindow)Application.Current.MainWindow).MdiChildShow(wnd, false, true);
                    }
                    else
                    {
                        wnd.RefreshDataTable(int.Parse(drTarget["midx"].ToString()));
                    }
                }
            }
            
        }

        private void dataGrid1_Loaded(object sender, RoutedEventArgs e)
        {
            // A full refresh runs when the grid loads. Totals for the two unbound receipt columns
            // are then added only if missing, otherwise just recomputed, so loading the grid again
            // adds no duplicates.
            this.RefreshSheet();
            if(dataGrid1.Columns["totalRevPay"].HasTotalSummaries)
            {
                 dataGrid1.UpdateTotalSummary();
            }
            else
                dataGrid1.AddTotalSummary("totalRevPay", GVar.ConfigDB.OptQtyDecNum);

            if (dataGrid1.Columns["totalRevDC"].HasTotalSummaries)
            {
                dataGrid1.UpdateTotalSummary();
            }
            else
                dataGrid1.AddTotalSummary("totalRevDC", GVar.ConfigDB.OptQtyDecNum);
        }
    }
}
