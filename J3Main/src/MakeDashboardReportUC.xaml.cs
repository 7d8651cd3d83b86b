/*
 * Builds a production dashboard. It shows a bar chart of the last eight days of output, pivot
 * grids of production, defects, packing and box packing broken out by machine or packing place,
 * and a grid comparing this month with last month. Each pivot grid follows the same path:
 * InitGridColumn removes the previous dynamic columns, a base query loads one row per product
 * category (or per product when chkViewProdYn is checked), a second query adds one set of double
 * columns per machine or place, and a third query fills those cells by primary-key lookup before
 * the table is bound. Each tab's period comes from an m_iRdoBtn_ field that its radio buttons set.
 * One WHERE fragment is passed to all three queries, so rows, columns and cells cover the same
 * records. RefreshSheet_Total refreshes the chart, the daily grid and only the grid of the
 * selected tab, and it first runs after the permission check in ContentRendered.
 */
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// MakeDashboardReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class MakeDashboardReportUC : MdiChildCommon
    {
        /// <summary>
        /// Form settings store, fetched by this type's name. It holds the chkViewProdYn choice as
        /// text and is handed to LoadedCommon on load and ClosingCommon on close.
        /// </summary>
        private IConfigManager m_cfgForm = null;
        /// <summary>
        /// Grid layout store taken from the form config's ID. Every grid gets it through SetMjStyle
        /// in InitSpread, and MjSaveLayout writes the layouts back when the form closes.
        /// </summary>
        private IConfigManager m_cfgGrid = null;
        
        /// <summary>
        /// Backing table of dataGrid_m. Each daily query rebuilds it with the two key columns from
        /// SQL plus one double column per machine that SetDayMakeSumAddColumn adds.
        /// </summary>
        private DataTable m_dtTable_DaySum = null;
        /// <summary>
        /// Backing table of dataGrid_c. Each machine adds three double columns: own, outsourced and
        /// total.
        /// </summary>
        private DataTable m_dtTable_Cutting = null;
        /// <summary>
        /// Backing table of dataGrid_f. Each machine adds one double column per process step, 1 to
        /// 3.
        /// </summary>
        private DataTable m_dtTable_Faulty = null;
        /// <summary>
        /// Backing table of dataGrid_p. Each packing place adds two columns: summed units and
        /// record count.
        /// </summary>
        private DataTable m_dtTable_Pack = null;
        /// <summary>
        /// Backing table of dataGrid_b. Each box-packing place adds two columns: summed box
        /// quantity and record count.
        /// </summary>
        private DataTable m_dtTable_BoxPack = null;
        /// <summary>
        /// Backing table of dataGrid_pm. Its columns come straight from the month query and are
        /// never added at run time.
        /// </summary>
        private DataTable m_dtTable_MonthSum = null;

        /// <summary>
        /// Period codes for the four tabs: 1 is today, 2 is the last seven days through today, 3 is
        /// the current month and 4 is the user's term. The fields start at 0, which adds no date
        /// filter, until InitControls sets each one to 1 to match the checked daily option.
        /// </summary>
        int m_iRdoBtn_Cutting = 0;              // 컷팅
        int m_iRdoBtn_Faulty = 0;               // 불량행
        int m_iRdoBtn_Pack = 0;                 // 포장
        int m_iRdoBtn_BoxPack = 0;              // 박스QR

        /// <summary>
        /// The config objects are loaded here, before Loaded, because InitControls and InitSpread
        /// read them. The grid config is looked up by the form config's ID, so the two calls must
        /// stay in this order.
        /// </summary>
        public MakeDashboardReportUC()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }
        
        #region 화면 초기화
        /// <summary>
        /// When setup fails the form closes at once. No query has run by then, because the first
        /// refresh happens later in ContentRendered.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// 폼을 초기화 한다.
        /// </summary>
        private bool InitControls()
        {
            // LoadedCommon gets the form config. A false return stops the rest of setup, and
            // Window_Loaded then closes the form.
            if (!LoadedCommon(m_cfgForm))
            {
                return false;
            }

            // Grid styles and the month grid's number formats are applied before any table is
            // bound, so the first query already shows formatted values and footers.
            InitSpread();

            // 폼 설정
            if (m_cfgForm.GetValue("chkViewProdYn", false.ToString()) == false.ToString())
            {
                // The setting is stored as bool.ToString(), so only the text "False" means
                // unchecked.
                chkViewProdYn.IsChecked = false;
            }
            else
            {
                chkViewProdYn.IsChecked = true;
            }

            // 컷팅 라디오버튼
            rdoDaily_Cutting.IsChecked = true;
            // The radio handlers respond to Click, which setting IsChecked in code does not raise.
            // Each period field is therefore set by hand to 1 so it matches the checked daily
            // option; the first query would otherwise run with code 0 and no date filter.
            m_iRdoBtn_Cutting = 1;

            // 불량 라디오버튼
            rdoDaily_Faulty.IsChecked = true;
            m_iRdoBtn_Faulty = 1;

            // 포장 라디오버튼
            rdoDaily_Pack.IsChecked = true;
            m_iRdoBtn_Pack = 1;

            // 박스 라디오버튼
            rdoDaily_BoxPack.IsChecked = true;
            m_iRdoBtn_BoxPack = 1;

            // Returning true lets Window_Loaded keep the form open. Data loading is left to
            // ContentRendered.
            return true;
        }

        /// <summary>
        /// Applies the shared grid style and layout store to the grids, then fixes the month grid's
        /// number formats and footers. Those settings are made only once because the month grid's
        /// columns never change. The pivot grids get their formats per query in the Set...AddColumn
        /// methods, because their columns are created at run time.
        /// </summary>
        private void InitSpread()
        {
            // 일일생산현황
            dataGrid_m.SetMjStyle(m_cfgGrid, this);

            // 컷팅, 소조립
            dataGrid_c.SetMjStyle(m_cfgGrid, this);

            // 포장
            dataGrid_p.SetMjStyle(m_cfgGrid, this);

            // 박스QR
            dataGrid_b.SetMjStyle(m_cfgGrid, this);

            // 월별일일생산목표량
            dataGrid_pm.SetMjStyle(m_cfgGrid, this);
            // Quantity columns take OptQtyDecNum and price columns take OptPriceDecNum, so the two
            // kinds of figure can round to different numbers of decimals.
            dataGrid_pm.SetColumnTypeNumber("bf_make_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid_pm.SetColumnTypeNumber("bf_make_price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid_pm.SetColumnTypeNumber("af_make_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid_pm.SetColumnTypeNumber("af_make_price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid_pm.SetColumnTypeNumber("plus_make_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid_pm.SetColumnTypeNumber("plus_make_price", GVar.ConfigDB.OptPriceDecNum);
            // Each footer total uses the same decimals as its column, so the sum rounds like the
            // cells above it. InitGridColumn has no branch for this grid, so these summaries stay
            // for the life of the form.
            dataGrid_pm.AddTotalSummary("bf_make_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid_pm.AddTotalSummary("bf_make_price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid_pm.AddTotalSummary("af_make_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid_pm.AddTotalSummary("af_make_price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid_pm.AddTotalSummary("plus_make_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid_pm.AddTotalSummary("plus_make_price", GVar.ConfigDB.OptPriceDecNum);
        }

        /// <summary>
        /// The permission check runs once the form is on screen. If it fails, the form closes
        /// before RefreshSheet_Total is ever reached.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 권한설정
            if (!GVar.Auth.CheckAuth(this.GetType().Name,
                                     DbObject.AuthorityType.VIEW_OR_USE,
                                     false, true, true))
            {
                Close();
                return;
            }

            // The first query runs after rendering and the permission check, not in Loaded, so a
            // user without access never triggers it.
            RefreshSheet_Total();
        }

        /// <summary>
        /// Runs while the form closes. ClosingCommon gets the form config, which by now holds any
        /// chkViewProdYn change made with SetValue, and each grid then saves its layout through the
        /// grid config that InitSpread gave it.
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);

            // 그리드 설정 저장
            dataGrid_m.MjSaveLayout();
            dataGrid_c.MjSaveLayout();
            dataGrid_p.MjSaveLayout();
            dataGrid_b.MjSaveLayout();
            dataGrid_pm.MjSaveLayout();
        }
        #endregion

        #region 화면 키 전송(shortcut key)
        /// <summary>
        /// 단축키 처리
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F5
            if (e.Key == Key.F5)
            {
                // Shortcuts fire only with no modifier keys held.
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    // The key goes through PerformClick on the button rather than calling a
                    // refresh directly, so F5 runs exactly what btnQuery_Click runs.
                    J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);

                    // PreviewKeyDown tunnels from the form down to the focused control. Marking
                    // the event handled keeps the key from reaching that control as well.
                    e.Handled = true;
                }
            }
            // F7
            else if (e.Key == Key.F7)
            {
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    J3Main.Modules.ControlsUtil.PerformClick(this.btnPrint);

                    e.Handled = true;
                }
            }
            // F8
            else if (e.Key == Key.F8)
            {
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    J3Main.Modules.ControlsUtil.PerformClick(this.btnExcel);

                    e.Handled = true;
                }
            }
            // Esc
            else if (e.Key == Key.Escape)
            {
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    // Esc triggers btnClose, whose handler calls Close, so Escape acts like the
                    // close button.
                    J3Main.Modules.ControlsUtil.PerformClick(this.btnClose);

                    e.Handled = true;
                }

            }
        }
        #endregion
        /// <summary>
        /// 조회
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Runs a full refresh with the current selections: the weekly chart, the daily grid
            // and the grid of the selected tab.
            RefreshSheet_Total();
        }
        /// <summary>
        /// 조회 모두 
        /// </summary>
        private void RefreshSheet_Total()
        {
            // 주간생산현황
            this.Cursor = Cursors.Wait;
            // The wait cursor is set before each step and reset after it. All queries run one
            // after another on the UI thread, so the form does not respond until each step
            // returns. The chart control is passed in rather than read from the field inside the
            // method.
            RefreshSheet_WeekMakeSum(dataChart1);
            this.Cursor = Cursors.Arrow;

            // 일일생산현황
            this.Cursor = Cursors.Wait;
            RefreshSheet_DayMakeSum();
            this.Cursor = Cursors.Arrow;

            // 컷팅, 소조립
            if (myTabCtrl.SelectedIndex == 0)
            {
                // Tab indexes map to grids as 0 cutting, 1 defects, 2 packing, 3 box packing and 4
                // month comparison. Only the selected tab's grid is queried here, and any other
                // index refreshes no tab grid.
                this.Cursor = Cursors.Wait;
                RefreshSheet_DayCutting();
                this.Cursor = Cursors.Arrow;
            }
            // 불량행
            else if (myTabCtrl.SelectedIndex == 1)
            {
                this.Cursor = Cursors.Wait;
                RefreshSheet_DayFaulty();
                this.Cursor = Cursors.Arrow;
            }
            // 포장
            else if (myTabCtrl.SelectedIndex == 2)
            {
                this.Cursor = Cursors.Wait;
                RefreshSheet_DayPack();
                this.Cursor = Cursors.Arrow;
            }
            // 박스QR
            else if (myTabCtrl.SelectedIndex == 3)
            {
                this.Cursor = Cursors.Wait;
                RefreshSheet_DayBoxPack();
                this.Cursor = Cursors.Arrow;
            }
            // 월별일일생산목표량 
            else if (myTabCtrl.SelectedIndex == 4)
            {
                this.Cursor = Cursors.Wait;
                RefreshSheet_MonthDayMakeSum();
                this.Cursor = Cursors.Arrow;
            }
        }
        /// <summary>
        /// 닫기
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 출력
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 엑셀 저장
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            
        }
            
        /// <summary>
        /// Draws the weekly chart as one bar per day, from seven days ago through today, with
        /// summed makelist_m.qty. Any exception goes to GMod.ExceptionCommon and is not rethrown,
        /// so RefreshSheet_Total still goes on to the grids. In that case the chart stays empty
        /// because its series were cleared first.
        /// </summary>
        private void RefreshSheet_WeekMakeSum(ChartControl _cc)
        {
            // Series are cleared on each call because Set2DStackedBarStyle adds a new one every
            // time.
            _cc.Diagram.Series.Clear();

            string sSql = string.Empty;
            DataTable dtTable = null;

            // The eight derived dates (today and the seven days before it) are left-joined to the
            // sums, so days with no output still show as 0 instead of dropping out of the chart.
            sSql = "SELECT a.dealdate, IFNULL(b.sumval, 0) AS sumval FROM";
            // The derived table lists the eight day strings, formatted '%Y-%m-%d'.
            // dataChart1_MouseDown later converts a clicked bar's argument back to a DateTime, so
            // the format has to stay parseable.
            sSql += " (SELECT a.dealdate FROM(";

            // Trace: if today is the 15th, the rows run from the 8th through the 15th, eight days
            // in all. The 8th comes from the -7 interval and the 15th from NOW() itself.
            sSql += " SELECT DATE_FORMAT(date_add(NOW(), interval - 7 DAY), '%Y-%m-%d') AS dealdate FROM DUAL";
            sSql += " UNION all";
            sSql += " SELECT DATE_FORMAT(date_add(NOW(), INTERVAL - 6 DAY), '%Y-%m-%d') AS dealdate FROM DUAL";
            sSql += " UNION all";
            sSql += " SELECT DATE_FORMAT(date_add(NOW(), INTERVAL - 5 DAY), '%Y-%m-%d') AS dealdate FROM DUAL";
            sSql += " UNION all";
            sSql += " SELECT DATE_FORMAT(date_add(NOW(), INTERVAL - 4 DAY), '%Y-%m-%d') AS dealdate FROM DUAL";
            sSql += " UNION all";
            sSql += " SELECT DATE_FORMAT(date_add(NOW(), INTERVAL - 3 DAY), '%Y-%m-%d') AS dealdate FROM DUAL";
            sSql += " UNION all";
            sSql += " SELECT DATE_FORMAT(date_add(NOW(), INTERVAL - 2 DAY), '%Y-%m-%d') AS dealdate FROM DUAL";
            sSql += " UNION all";
            sSql += " SELECT DATE_FORMAT(date_add(NOW(), INTERVAL - 1 DAY), '%Y-%m-%d') AS dealdate FROM DUAL";
            sSql += " UNION all";
            sSql += " SELECT DATE_FORMAT(NOW(), '%Y-%m-%d') AS dealdate FROM DUAL) AS a) AS a";
            sSql += " LEFT JOIN";
            // The subquery sums qty per dealdate. Its lower bound DATE(now minus 7 days) is the
            // same first day as the derived list, so no summed day falls outside the listed days.
            sSql += " (SELECT a.dealdate, SUM(a.qty) AS sumval FROM makelist_m AS a";
            sSql += " WHERE";
            // The upper bound NOW() still includes today, since dealdate is compared as a date
            // string and today's date sorts before the current date-time.
            sSql += " a.dealdate BETWEEN DATE(date_add(NOW(), interval -7 day)) AND NOW()";
            // After GROUP BY, b has one row per dealdate. Joining on the day string therefore
            // keeps exactly one output row per listed day.
            sSql += " GROUP BY a.dealdate) AS b ON a.dealdate = b.dealdate";
            sSql += " ORDER BY a.dealdate";
            
            try
            {
                dtTable = GVar.Db.GetDataTable(sSql, true, false);

                // On an empty result no series is added, so the chart stays cleared.
                if (dtTable.Rows.Count > 0)
                {
                    // The casts below require the diagram to be an XYDiagram2D. The axis patterns
                    // show dates as MM-dd and values with the configured quantity decimals; for
                    // example, OptQtyDecNum 2 gives the pattern {V:n2}.
                    Set2DStackedBarStyle(_cc);

                    ((XYDiagram2D)_cc.Diagram).ActualAxisX.ActualLabel.TextPattern = "{A:MM-dd}";
                    ((XYDiagram2D)_cc.Diagram).ActualAxisY.ActualLabel.TextPattern = "{V:n" + GVar.ConfigDB.OptQtyDecNum + "}";
                    // Series[0] is the series that Set2DStackedBarStyle just added; the Clear() at
                    // the top of the method keeps it the only series.
                    _cc.Diagram.Series[0].ArgumentDataMember = "dealdate";

                    // The DataTable is bound after ArgumentDataMember is set. The series then
                    // reads dealdate as the argument and sumval as the value named in
                    // Set2DStackedBarStyle.
                    _cc.Diagram.Series[0].DataSource = dtTable;                    
                }                
            }
            catch (Exception ex)
            {
                // Errors go to the shared handler and are not rethrown, so a failed chart query
                // does not stop the grid refreshes that follow in RefreshSheet_Total.
                GMod.ExceptionCommon(ex);
            }
        }

        /// <summary>
        /// 쌓는 막대그래프 차트 설정
        /// </summary>
        /// <param name="_cc">차트</param>
        private void Set2DStackedBarStyle(ChartControl _cc)
        {
            // Builds one stacked bar series and adds it to the chart. Its value column is fixed to
            // sumval, the alias used in the weekly query, so renaming either one leaves the bars
            // without values. The argument column is set later by the caller.
            BarStackedSeries2D barSideBySideSeries = new BarStackedSeries2D();
            barSideBySideSeries.Name = "DealSeriesStack";
            barSideBySideSeries.ValueDataMember = "sumval";
            barSideBySideSeries.Model = new TransparentBar2DModel();

            // 레이블의 속성을 설정합니다.
            barSideBySideSeries.Label = new SeriesLabel();
            // Labels sit 20 units out from their bars, with a 1-unit connector line. They use the
            // same quantity decimals as the Y axis, so a bar label and the axis round alike.
            barSideBySideSeries.Label.Indent = 20;
            barSideBySideSeries.Label.ConnectorThickness = 1;
            barSideBySideSeries.Label.ResolveOverlappingMode = ResolveOverlappingMode.Default;
            barSideBySideSeries.Label.TextPattern = "{V:n" + GVar.ConfigDB.OptQtyDecNum + "}";
            barSideBySideSeries.LabelsVisibility = true;
            // The fade-in animation plays each time the series is rebuilt, which happens on every
            // refresh.
            barSideBySideSeries.PointAnimation = new DevExpress.Xpf.Charts.Bar2DFadeInAnimation();

            // 차트에 시리즈를 추가합니다.
            System.Windows.Media.SolidColorBrush sb = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.DarkBlue);
            // All bars share one dark blue brush. With only one series in the chart there is
            // nothing for stacking to separate.
            barSideBySideSeries.Brush = sb;
            _cc.Diagram.Series.Add(barSideBySideSeries);
        }
        /// <summary>
        /// Clears the daily grid's dynamic columns and footers first. GetDayMakeSum then adds fresh
        /// ones, and without the clear the column names would repeat.
        /// </summary>
        private void RefreshSheet_DayMakeSum()
        {
            // 그리드 설정
            InitGridColumn(0); 
            GetDayMakeSum();
        }
        /// <summary>
        /// Builds the daily pivot by machine. Base rows, machine columns from
        /// SetDayMakeSumAddColumn and cells from GetDayMakeSum_Det all use the same sWhere. A
        /// machine therefore gets a column only if it has at least one matching record, and every
        /// row key has at least one record in the period.
        /// </summary>
        private void GetDayMakeSum()
        {
            // The grid is unbound before the table is replaced, so it never shows a table whose
            // columns are being changed.
            m_dtTable_DaySum = null;
            dataGrid_m.ItemsSource = null;

            string sWhere = string.Empty;

            // Only records with orderseq 3 and work_state 2 are counted. GetMonthDayMakeSum uses
            // the same pair.
            sWhere = " AND a.orderseq = 3";
            sWhere += " AND a.work_state = 2";
            // cmbDailyMakeSumType indexes 0 to 4 pick today, the last seven days, this month, this
            // year or the term control. Any other index adds no date filter, so every record
            // matching the two fixed conditions is summed.
            if (cmbDailyMakeSumType.SelectedIndex == 0)
            {
                // Each period is an inclusive date-time range on end_dtm. Only rows with orderseq
                // 3 and work_state 2 are counted.
                sWhere += " AND a.end_dtm BETWEEN CONCAT(LEFT(NOW(), 10), ' 00:00:00') AND CONCAT(LEFT(NOW(), 10), ' 23:59:59')";
                // The title label is set together with the filter, so the heading always names the
                // period being queried.
                lblDailyMakeSumTitle.Content = "기계별 일간 생산현황";
            }
            else if (cmbDailyMakeSumType.SelectedIndex == 1)
            {
                // The week runs from 00:00:00 seven days back to 23:59:59 today, eight calendar
                // days. If today is the 15th, it covers the 8th through the 15th, the same span as
                // the weekly chart.
                sWhere += " AND a.end_dtm BETWEEN CONCAT(DATE_FORMAT(DATE_ADD(NOW(), INTERVAL - 7 DAY), '%Y-%m-%d'), ' 00:00:00') AND CONCAT(LEFT(NOW(), 10), ' 23:59:59')";
                lblDailyMakeSumTitle.Content = "기계별 주간 생산현황";
            }
            else if (cmbDailyMakeSumType.SelectedIndex == 2)
            {
                // The month range starts at 00:00 on the first day of the current month. For
                // example, in March it runs from Mar 1 00:00:00 to Mar 31 23:59:59.
                sWhere += " AND a.end_dtm BETWEEN CONCAT(DATE_FORMAT(NOW(), '%Y-%m-01'), ' 00:00:00') AND CONCAT(LAST_DAY(NOW()), ' 23:59:59')";
                lblDailyMakeSumTitle.Content = "기계별 월간 생산현황";
            }
            else if (cmbDailyMakeSumType.SelectedIndex == 3)
            {
                // Year range: Jan 1 00:00:00 to Dec 31 23:59:59 of the current year, taken from
                // the first four characters of NOW().
                sWhere += " AND a.end_dtm BETWEEN CONCAT(CONCAT(LEFT(NOW(), 4), '-01-01'), ' 00:00:00') AND CONCAT(CONCAT(LEFT(NOW(), 4), '-12-31'), ' 23:59:59')";
                lblDailyMakeSumTitle.Content = "기계별 년간 생산현황";
            }
            else if (cmbDailyMakeSumType.SelectedIndex == 4)
            {
                // The user-entered dates are quoted through EscapeSqlText, and the time suffixes
                // make the end day count in full.
                sWhere += " AND a.end_dtm BETWEEN '" + EscapeSqlText(termDailyMakeSum.Text1) + " 00:00:00' AND '" + EscapeSqlText(termDailyMakeSum.Text2) + " 23:59:59'";
                lblDailyMakeSumTitle.Content = "기계별 기간별 생산현황";
            } 

            string sSql = string.Empty;

            // In product view the row key is product_m.code aliased to prod_cate_code2. The
            // primary-key setup and the Find lookups work on that one column name in both views.
            if (chkViewProdYn.IsChecked == true)
            {
                sSql = "SELECT";
                sSql += " b.code AS prod_cate_code2,";
                // Product rows are labelled '[code1] name norm'; for example, code1 A01, name Bolt
                // and norm M8 give '[A01] Bolt M8'. MySQL's CONCAT returns NULL when any part is
                // NULL, so such a row shows an empty name.
                sSql += " CONCAT('[', b.code1, '] ', b.name, ' ', b.norm) AS prod_cate_name2";
                sSql += " FROM prod_result AS a";
                sSql += " INNER JOIN product_m AS b ON a.code = b.code";
                sSql += " WHERE 1 = 1";
                sSql += sWhere;
                sSql += " GROUP BY b.code, b.code1, b.name, b.norm";
                sSql += " ORDER BY b.code";
            }
            else
            {
                // In category view the rows are product_category2 codes and names. A product whose
                // category has no product_category2 row drops out through the inner join.
                sSql = "SELECT";
                sSql += " b.prod_cate_code2,";
                sSql += " c.name AS prod_cate_name2";
                sSql += " FROM prod_result AS a";
                sSql += " INNER JOIN product_m AS b ON a.code = b.code";
                sSql += " INNER JOIN product_category2 AS c ON b.prod_cate_code2 = c.code";
                sSql += " WHERE 1 = 1";
                sSql += sWhere;
                sSql += " GROUP BY b.prod_cate_code2, c.name";
                sSql += " ORDER BY b.prod_cate_code2";
            }

            if (m_dtTable_DaySum != null)
            {
                m_dtTable_DaySum.Dispose();
            }

            // The base query returns only the row keys (category or product). The per-machine
            // values are filled in afterwards as dynamic columns.
            m_dtTable_DaySum = GVar.Db.GetDataTable(sSql, true);
            // The primary key lets the detail pass find each row by code with Rows.Find; without
            // it Find throws.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_DaySum, "prod_cate_code2");

            // When the base query returns no rows, no columns are added and no detail query runs.
            // The table is then bound with only its two key columns.
            if (m_dtTable_DaySum != null &&
                m_dtTable_DaySum.Rows.Count > 0)
            {
                // 동적으로 그리드에 열(Column) 추가
                if (SetDayMakeSumAddColumn(sWhere))
                {
                    // 상세 데이터 가져오기
                    GetDayMakeSum_Det(sWhere);
                }
            }

            // The table is bound only after its columns are added, so the grid sees the final
            // schema.
            dataGrid_m.ItemsSource = m_dtTable_DaySum;
        }
        /// <summary>
        /// Adds one double column per machine to both the DataTable and the grid. It returns false
        /// when the query fails or finds no machines, and the caller then skips the detail fill.
        /// Field names are 'equip_' plus the machine code: code 12 gives field equip_12 and grid
        /// name colm_equip_12, and GetDayMakeSum_Det writes to exactly these names.
        /// </summary>
        private bool SetDayMakeSumAddColumn(string _sWHERE)
        {
            string sSql = string.Empty;
            DataTable dtTable = null;

            sSql = "SELECT";
            sSql += " a.equip_code, b.equip_name";
            sSql += " FROM prod_result AS a";
            sSql += " INNER JOIN equip AS b ON a.equip_code = b.equip_code";
            sSql += " WHERE 1 = 1";
            sSql += _sWHERE;
            sSql += " GROUP BY a.equip_code, b.equip_name";
            sSql += " ORDER BY a.equip_code";

            dtTable = GVar.Db.GetDataTable(sSql, true);

            if (dtTable == null)
                return false;

            if (dtTable.Rows.Count > 0)
            {
                dataview_m.FormatConditions.Clear();
                // BeginUpdate and EndUpdate wrap the loop, so the grid rebuilds its column layout
                // once instead of once per added column.
                dataGrid_m.Columns.BeginUpdate();
                for (int i = 0; i < dtTable.Rows.Count; i++)
                {
                    // DataTable.Columns.Add throws if a name already exists. Each equip_code from
                    // this query must therefore appear once, and InitGridColumn must have removed
                    // the previous run's columns.
                    DataRow dr = (DataRow)dtTable.Rows[i];

                    // 실제 DataTable에서 매칭될 컬럼 추가
                    DataColumn dcColumn = new DataColumn("equip_" + dr["equip_code"].ToString(), typeof(double));
                    // A DataColumn's DefaultValue also fills rows that already exist when the
                    // column is added. Every base row therefore starts at 0 for this machine, and
                    // a machine with no output for a row shows 0 rather than an empty cell.
                    dcColumn.DefaultValue = 0;

                    // datatable에 실제 컬럼 추가
                    m_dtTable_DaySum.Columns.Add(dcColumn);

                    // 그리드에 컬럼 추가.
                    GridColumn colm = new GridColumn();
                    colm.Header = dr["equip_name"].ToString();
                    colm.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                    colm.FieldName = "equip_" + dr["equip_code"].ToString();
                    colm.Name = "colm_equip_" + dr["equip_code"].ToString();
                    // Hidden from the column chooser, since the column exists only until
                    // InitGridColumn removes it on the next refresh.
                    colm.ShowInColumnChooser = false;
                    dataGrid_m.Columns.Add(colm);

                    // A number format and a footer total are registered for each dynamic column.
                    // InitGridColumn clears TotalSummary before the next rebuild, so totals for
                    // removed fields do not stay behind.
                    dataGrid_m.SetColumnTypeNumber("equip_" + dr["equip_code"].ToString(), GVar.ConfigDB.OptQtyDecNum);
                    dataGrid_m.AddTotalSummary("equip_" + dr["equip_code"].ToString(), GVar.ConfigDB.OptQtyDecNum);
                }
                dataGrid_m.Columns.EndUpdate();
            }
            else
                return false;

            return true;
        }
        /// <summary>
        /// Fills the per-machine cells. The query returns one row per machine and key with
        /// SUM(prod_qty), and each row is written to 'equip_' plus its machine code in the base row
        /// with the same key. For example, a row with equip_code 12, key 305 and prod_qty 480 sets
        /// row 305's equip_12 to 480. Cells without a detail row keep their default 0.
        /// </summary>
        private void GetDayMakeSum_Det(string _sWHERE)
        {
            string sSql = string.Empty;
            DataTable dtTable = null;

            if (chkViewProdYn.IsChecked == true)
            {
                sSql = "SELECT";
                sSql += " a.equip_code,";
                sSql += " b.code AS prod_cate_code2,";
                sSql += " CONCAT('[', b.code1, '] ', b.name, ' ', b.norm) AS prod_cate_name2,";
                sSql += " SUM(a.prod_qty) AS prod_qty";
                sSql += " FROM prod_result AS a";
                sSql += " INNER JOIN product_m AS b ON a.code = b.code";
                sSql += " WHERE 1 = 1";
                sSql += _sWHERE;
                // The grouping keys match those of the base query and the column query, and all
                // three use the same filter, so each detail row has both a base row and a machine
                // column.
                sSql += " GROUP BY a.equip_code, b.code, b.code1, b.name, b.norm";
            }
            else
            {
                sSql = "SELECT";
                sSql += " a.equip_code,";
                sSql += " b.prod_cate_code2,";
                sSql += " c.name AS prod_cate_name2,";
                sSql += " SUM(a.prod_qty) AS prod_qty";
                sSql += " FROM prod_result AS a";
                sSql += " INNER JOIN product_m AS b ON a.code = b.code";
                sSql += " INNER JOIN product_category2 AS c ON b.prod_cate_code2 = c.code";
                sSql += " WHERE 1 = 1";
                sSql += _sWHERE;
                sSql += " GROUP BY a.equip_code, b.prod_cate_code2, c.name";
            }

            dtTable = GVar.Db.GetDataTable(sSql, true);
            if (dtTable == null)
            {
                return;
            }

            if (dtTable.Rows.Count == 0)
            {
                return;
            }

            foreach (DataRow drRow in dtTable.Rows)
            {
                // Find uses the primary key that GetDayMakeSum set on prod_cate_code2. It returns
                // null for a key that is not in the base table.
                DataRow dr = m_dtTable_DaySum.Rows.Find(drRow["prod_cate_code2"]);
                if (dr != null)
                {
                    // A detail row whose key is missing from the base table is skipped.
                    dr["equip_" + drRow["equip_code"].ToString()] = drRow["prod_qty"];
                }
            }

            // AcceptChanges leaves the filled values as the rows' unchanged state before binding.
            m_dtTable_DaySum.AcceptChanges();
            dtTable.Dispose();
        }
        private void cmbDailyMakeSumType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means the first selection while the form loads, so no query
            // runs then; the full refresh happens in ContentRendered.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            // Only index 4 shows the term picker and its button. The other periods compute their
            // range in SQL from NOW().
            if (cmbDailyMakeSumType.SelectedIndex == 4)
            {
                termDailyMakeSum.Visibility = System.Windows.Visibility.Visible;
                btnDailyMakeSum.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                // Hidden keeps the controls' layout space, so nearby controls stay in place while
                // they toggle.
                termDailyMakeSum.Visibility = System.Windows.Visibility.Hidden;
                btnDailyMakeSum.Visibility = System.Windows.Visibility.Hidden;
            }
            this.Cursor = Cursors.Wait;
            // Any user change of period refreshes at once. For index 4 the query uses whatever
            // dates termDailyMakeSum already holds, and btnDailyMakeSum reruns it after they are
            // edited.
            RefreshSheet_DayMakeSum();
            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// Reruns the daily query with the term dates now in termDailyMakeSum. The combo handler
        /// queries only when the selection changes, so this button is how edited dates take effect.
        /// </summary>
        private void btnDailyMakeSum_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            RefreshSheet_DayMakeSum();
            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// Clears the cutting grid's columns, bands and footers, then rebuilds them for the period
        /// in m_iRdoBtn_Cutting.
        /// </summary>
        private void RefreshSheet_DayCutting()
        {
            InitGridColumn(1);
            GetDayCutting();
        }

        /// <summary>
        /// Uses the same three-query pivot as the daily grid, but on dataGrid_c with three cells
        /// per machine (own, outsourced and total) grouped under a band per machine.
        /// </summary>
        private void GetDayCutting()
        {
            m_dtTable_Cutting = null;
            dataGrid_c.ItemsSource = null;

            string sWhere = string.Empty;

            // The fixed conditions are orderseq 2 and work_state 2. The column query and the
            // detail query get them through sWhere, so all three see the same records.
            sWhere = " AND a.orderseq = 2";
            sWhere += " AND a.work_state = 2";

            // Radio tags 1 to 4 mean day, week, month and chosen term. Any other value adds no
            // date filter.
            if (m_iRdoBtn_Cutting == 1)
            {
                sWhere += " AND a.end_dtm BETWEEN CONCAT(LEFT(NOW(), 10), ' 00:00:00') AND CONCAT(LEFT(NOW(), 10), ' 23:59:59')";
            }
            else if (m_iRdoBtn_Cutting == 2)
            {
                sWhere += " AND a.end_dtm BETWEEN CONCAT(DATE_FORMAT(DATE_ADD(NOW(), INTERVAL - 7 DAY), '%Y-%m-%d'), ' 00:00:00') AND CONCAT(LEFT(NOW(), 10), ' 23:59:59')";
            }
            else if (m_iRdoBtn_Cutting == 3)
            {
                sWhere += " AND a.end_dtm BETWEEN CONCAT(DATE_FORMAT(NOW(), '%Y-%m-01'), ' 00:00:00') AND CONCAT(LAST_DAY(NOW()), ' 23:59:59')";
            }
            else if (m_iRdoBtn_Cutting == 4)
            {
                // The term dates come from termDateCutting. The end date gets 23:59:59, so a term
                // from the 15th to the 15th covers that whole day.
                sWhere += " AND a.end_dtm BETWEEN '" + EscapeSqlText(termDateCutting.Text1) + " 00:00:00' AND '" + EscapeSqlText(termDateCutting.Text2) + " 23:59:59'";
            }


            string sSql = string.Empty;

            if (chkViewProdYn.IsChecked == true)
            {
                sSql = "SELECT";
                sSql += " b.code AS prod_cate_code2,";
                sSql += " CONCAT('[', b.code1, '] ', b.name, ' ', b.norm) AS prod_cate_name2";
                sSql += " FROM prod_result AS a";
                sSql += " INNER JOIN product_m AS b ON a.code = b.code";
                sSql += " WHERE 1 = 1";
                sSql += sWhere;
                sSql += " GROUP BY b.code, b.code1, b.name, b.norm";
                sSql += " ORDER BY b.code";
            }
            else
            {
                sSql = "SELECT";
                sSql += " b.prod_cate_code2,";
                sSql += " c.name AS prod_cate_name2";
                sSql += " FROM prod_result AS a";
                sSql += " INNER JOIN product_m AS b ON a.code = b.code";
                sSql += " INNER JOIN product_category2 AS c ON b.prod_cate_code2 = c.code";
                sSql += " WHERE 1 = 1";
                sSql += sWhere;
                sSql += " GROUP BY b.prod_cate_code2, c.name";
                sSql += " ORDER BY b.prod_cate_code2";
            }

            if (m_dtTable_Cutting != null)
            {
                m_dtTable_Cutting.Dispose();
            }

            m_dtTable_Cutting = GVar.Db.GetDataTable(sSql, true);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Cutting, "prod_cate_code2");

            if (m_dtTable_Cutting != null &&
                m_dtTable_Cutting.Rows.Count > 0)
            {
                // 동적으로 그리드에 열(Column) 추가
                if (SetDayCuttingAddColumn(sWhere))
                {
                    // 상세 데이터 가져오기
                    GetDayCutting_Det(sWhere);
                }
            }

            // The table is bound after the fill, so the grid sees the three added columns per
            // machine and their values together.
            dataGrid_c.ItemsSource = m_dtTable_Cutting;
        }

        /// <summary>
        /// Adds one band per machine with three double columns: equip_i_ (일반), equip_o_ (외주) and
        /// equip_s_ (계), each followed by the machine code. For example, machine 12 gives
        /// equip_i_12, equip_o_12 and equip_s_12 under band colc_band_equip_12. It returns false on
        /// a failed query or when there are no machines, so the detail fill is skipped.
        /// </summary>
        private bool SetDayCuttingAddColumn(string _sWHERE)
        {
            string sSql = string.Empty;
            DataTable dtTable = null;

            sSql = "SELECT";
            sSql += " a.equip_code, b.equip_name";
            sSql += " FROM prod_result AS a";
            sSql += " INNER JOIN equip AS b ON a.equip_code = b.equip_code";
            sSql += " WHERE 1 = 1";
            sSql += _sWHERE;
            sSql += " GROUP BY a.equip_code, b.equip_name";
            sSql += " ORDER BY a.equip_code";

            dtTable = GVar.Db.GetDataTable(sSql, true);

            if (dtTable == null)
                return false;

            if (dtTable.Rows.Count > 0)
            {
                dataview_c.FormatConditions.Clear();
                dataGrid_c.Columns.BeginUpdate();
                for (int i = 0; i < dtTable.Rows.Count; i++)
                {
                    DataRow dr = (DataRow)dtTable.Rows[i];

                    // 그리드에 컬럼 추가.
                    GridControlBand cb = new GridControlBand();
                    // The band is named after the machine and added to the grid only after its
                    // three columns are attached, so it never appears without them.
                    cb.Header = dr["equip_name"].ToString();
                    cb.Name = "colc_band_equip_" + dr["equip_code"].ToString();
                    cb.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;

                    // 실제 DataTable에서 매칭될 컬럼 추가
                    DataColumn dcColumn_i = new DataColumn("equip_i_" + dr["equip_code"].ToString(), typeof(double));
                    // Default 0 fills every existing base row, so a machine with only outsourced
                    // work still shows 0 in its own-work cell.
                    dcColumn_i.DefaultValue = 0;

                    // datatable에 실제 컬럼 추가
                    m_dtTable_Cutting.Columns.Add(dcColumn_i);

                    // 그리드에 컬럼 추가.
                    GridColumn colm_i = new GridColumn();
                    colm_i.Header = "일반";
                    colm_i.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                    colm_i.FieldName = "equip_i_" + dr["equip_code"].ToString();
                    colm_i.Name = "colc_equip_i_" + dr["equip_code"].ToString();
                    // The two part columns are 60 wide and the total column 80, so the larger
                    // total has more room.
                    colm_i.Width = 60;
                    colm_i.ShowInColumnChooser = false;
                    dataGrid_c.Columns.Add(colm_i);

                    dataGrid_c.SetColumnTypeNumber("equip_i_" + dr["equip_code"].ToString(), GVar.ConfigDB.OptQtyDecNum);
                    dataGrid_c.AddTotalSummary("equip_i_" + dr["equip_code"].ToString(), GVar.ConfigDB.OptQtyDecNum);


                    // 실제 DataTable에서 매칭될 컬럼 추가
                    DataColumn dcColumn_o = new DataColumn("equip_o_" + dr["equip_code"].ToString(), typeof(double));
                    dcColumn_o.DefaultValue = 0;

                    // datatable에 실제 컬럼 추가
                    m_dtTable_Cutting.Columns.Add(dcColumn_o);

                    // 그리드에 컬럼 추가.
                    GridColumn colm_o = new GridColumn();
                    colm_o.Header = "외주";
                    colm_o.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                    colm_o.FieldName = "equip_o_" + dr["equip_code"].ToString();
                    colm_o.Name = "colc_equip_o_" + dr["equip_code"].ToString();
                    colm_o.Width = 60;
                    colm_o.ShowInColumnChooser = false;
                    dataGrid_c.Columns.Add(colm_o);

                    dataGrid_c.SetColumnTypeNumber("equip_o_" + dr["equip_code"].ToString(), GVar.ConfigDB.OptQtyDecNum);
                    dataGrid_c.AddTotalSummary("equip_o_" + dr["equip_code"].ToString(), GVar.ConfigDB.OptQtyDecNum);


                    // 실제 DataTable에서 매칭될 컬럼 추가
                    DataColumn dcColumn_s = new DataColumn("equip_s_" + dr["equip_code"].ToString(), typeof(double));
                    dcColumn_s.DefaultValue = 0;

                    // datatable에 실제 컬럼 추가
                    m_dtTable_Cutting.Columns.Add(dcColumn_s);

                    // 그리드에 컬럼 추가.
                    GridColumn colm_s = new GridColumn();
                    colm_s.Header = "계";
                    colm_s.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                    colm_s.FieldName = "equip_s_" + dr["equip_code"].ToString();
                    colm_s.Name = "colc_equip_s_" + dr["equip_code"].ToString();
                    colm_s.Width = 80;
                    colm_s.ShowInColumnChooser = false;
                    dataGrid_c.Columns.Add(colm_s);

                    dataGrid_c.SetColumnTypeNumber("equip_s_" + dr["equip_code"].ToString(), GVar.ConfigDB.OptQtyDecNum);
                    dataGrid_c.AddTotalSummary("equip_s_" + dr["equip_code"].ToString(), GVar.ConfigDB.OptQtyDecNum);

                    // The three columns go under this machine's band, so they appear beneath its
                    // header in the order own, outsourced, total.
                    cb.Columns.Add(colm_i);
                    cb.Columns.Add(colm_o);
                    cb.Columns.Add(colm_s);

                    dataGrid_c.Bands.Add(cb);
                }
                dataGrid_c.Columns.EndUpdate();
            }
            else
                return false;

            return true;
        }
        /// <summary>
        /// Fills the three cells per machine. The UNION splits records by out_ccode, the outer
        /// GROUP BY merges both halves per machine and key, and the code adds them up for the
        /// total. For example, own 120 and outsourced 30 on machine 12 give equip_i_12 120,
        /// equip_o_12 30 and equip_s_12 150.
        /// </summary>
        private void GetDayCutting_Det(string _sWHERE)
        {
            string sSql = string.Empty;
            DataTable dtTable = null;

            if (chkViewProdYn.IsChecked == true)
            {
                sSql = "SELECT";
                sSql += " a.equip_code,";
                sSql += " a.prod_cate_code2,";
                sSql += " a.prod_cate_name2,";
                // Own work (out_ccode NULL) and outsourced work (out_ccode set) are summed in
                // separate UNION halves and merged per machine and key, so each output row has
                // both figures.
                sSql += " SUM(prod_qty_i) AS prod_qty_i, SUM(prod_qty_o) AS prod_qty_o";
                sSql += " FROM(";
                sSql += " SELECT";
                sSql += " a.equip_code,";
                sSql += " b.code AS prod_cate_code2,";
                sSql += " CONCAT('[', b.code1, '] ', b.name, ' ', b.norm) AS prod_cate_name2,";
                sSql += " SUM(a.prod_qty) AS prod_qty_i, 0 AS prod_qty_o";
                sSql += " FROM prod_result AS a";
                sSql += " INNER JOIN product_m AS b ON a.code = b.code";
                sSql += " INNER JOIN product_category2 AS c ON b.prod_cate_code2 = c.code";
                sSql += " WHERE 1 = 1";
                sSql += _sWHERE;
                // A NULL out_ccode marks own work here and a non-NULL one marks outsourced work,
                // so each record is summed in exactly one half.
                sSql += " AND a.out_ccode IS NULL";
                sSql += " GROUP BY a.equip_code, b.code, b.code1, b.name, b.norm";
                sSql += " UNION ALL";
                sSql += " SELECT";
                sSql += " a.equip_code,";
                sSql += " b.code AS prod_cate_code2,";
                sSql += " CONCAT('[', b.code1, '] ', b.name, ' ', b.norm) AS prod_cate_name2,";
                sSql += " 0 AS prod_qty_i, SUM(a.prod_qty) AS prod_qty_o";
                sSql += " FROM prod_result AS a";
                sSql += " INNER JOIN product_m AS b ON a.code = b.code";
                sSql += " INNER JOIN product_category2 AS c ON b.prod_cate_code2 = c.code";
                sSql += " WHERE 1 = 1";
                sSql += _sWHERE;
                sSql += " AND a.out_ccode IS NOT NULL";
                sSql += " GROUP BY a.equip_code, b.code, b.code1, b.name, b.norm";
                sSql += " ) AS a";
                // The outer grouping adds the zero-padded halves. A machine and key pair found in
                // only one half keeps 0 in the other column.
                sSql += " GROUP BY a.equip_code, a.prod_cate_code2, a.prod_cate_name2";
                sSql += " ORDER BY a.equip_code, a.prod_cate_code2";
            }
            else
            {
                sSql = "SELECT";
                sSql += " a.equip_code, a.prod_cate_code2, a.prod_cate_name2,";
                sSql += " SUM(prod_qty_i) AS prod_qty_i,";
                sSql += " SUM(prod_qty_o) AS prod_qty_o";
                sSql += " FROM";
                sSql += " (SELECT";
                sSql += " a.equip_code,";
                sSql += " b.prod_cate_code2,";
                sSql += " c.name AS prod_cate_name2,";
                sSql += " SUM(a.prod_qty) AS prod_qty_i,";
                sSql += " 0 AS prod_qty_o";
                sSql += " FROM prod_result AS a";
                sSql += " INNER JOIN product_m AS b ON a.code = b.code";
                sSql += " INNER JOIN product_category2 AS c ON b.prod_cate_code2 = c.code";
                sSql += " WHERE 1 = 1";
                sSql += _sWHERE;
                sSql += " AND a.out_ccode IS NULL";
                sSql += " GROUP BY a.equip_code, b.prod_cate_code2, c.name";
                sSql += " UNION all";
                sSql += " SELECT";
                sSql += " a.equip_code,";
                sSql += " b.prod_cate_code2,";
                sSql += " c.name AS prod_cate_name2,";
                sSql += " 0 AS prod_qty_i,";
                sSql += " SUM(a.prod_qty) AS prod_qty_o";
                sSql += " FROM prod_result AS a";
                sSql += " INNER JOIN product_m AS b ON a.code = b.code";
                sSql += " INNER JOIN product_category2 AS c ON b.prod_cate_code2 = c.code";
                sSql += " WHERE 1 = 1";
                sSql += _sWHERE;
                sSql += " AND a.out_ccode IS NOT NULL";
                sSql += " GROUP BY a.equip_code, b.prod_cate_code2, c.name) AS a";
                sSql += " GROUP BY a.equip_code, a.prod_cate_code2, a.prod_cate_name2";
                sSql += " ORDER BY a.equip_code, a.prod_cate_code2";
            }

            dtTable = GVar.Db.GetDataTable(sSql, true);
            if (dtTable == null)
            {
                return;
            }

            if (dtTable.Rows.Count == 0)
            {
                return;
            }

            foreach (DataRow drRow in dtTable.Rows)
            {
                DataRow dr = m_dtTable_Cutting.Rows.Find(drRow["prod_cate_code2"]);
                if (dr != null)
                {
                    // The SQL sums are assigned as they come back. The columns are typed double,
                    // so the DataTable converts each value on assignment.
                    dr["equip_i_" + drRow["equip_code"].ToString()] = drRow["prod_qty_i"];
                    dr["equip_o_" + drRow["equip_code"].ToString()] = drRow["prod_qty_o"];
                    // The total is computed here instead of in SQL. The sums come back as objects,
                    // so they go through Parse.
                    dr["equip_s_" + drRow["equip_code"].ToString()] = Double.Parse(drRow["prod_qty_i"].ToString()) + Double.Parse(drRow["prod_qty_o"].ToString());
                }
            }

            m_dtTable_Cutting.AcceptChanges();
            dtTable.Dispose();
        }
        /// <summary>
        /// 불량생산현황
        /// </summary>
        private void RefreshSheet_DayFaulty()
        {
            // 그리드 설정
            InitGridColumn(2);
            // InitGridColumn type 2 is the defect grid dataGrid_f, with its columns and bands.
            GetDayFaulty();
        }
        /// <summary>
        /// 불량생산현황
        /// </summary>
        private void GetDayFaulty()
        {
            // 불량생산현황
            m_dtTable_Faulty = null;
            // The defect pivot binds to dataGrid_f and dataview_f. Rows are keys that have at
            // least one defect record in the period, and columns are machines split by process
            // step.
            dataGrid_f.ItemsSource = null;

            string sWhere = string.Empty;

            // Uses the same period codes 1 to 4 as the other tabs. Any other value leaves sWhere
            // empty, and then only the joins restrict the rows.
            if (m_iRdoBtn_Faulty == 1)
            {
                // The fault queries filter on start_dtm and take every orderseq and work_state,
                // unlike the other tabs, which use end_dtm.
                sWhere += " AND a.start_dtm BETWEEN CONCAT(LEFT(NOW(), 10), ' 00:00:00') AND CONCAT(LEFT(NOW(), 10), ' 23:59:59')";
            }
            else if (m_iRdoBtn_Faulty == 2)
            {
                sWhere += " AND a.start_dtm BETWEEN CONCAT(DATE_FORMAT(DATE_ADD(NOW(), INTERVAL - 7 DAY), '%Y-%m-%d'), ' 00:00:00') AND CONCAT(LEFT(NOW(), 10), ' 23:59:59')";
            }
            else if (m_iRdoBtn_Faulty == 3)
            {
                sWhere += " AND a.start_dtm BETWEEN CONCAT(DATE_FORMAT(NOW(), '%Y-%m-01'), ' 00:00:00') AND CONCAT(LAST_DAY(NOW()), ' 23:59:59')";
            }
            else if (m_iRdoBtn_Faulty == 4)
            {
                // The term comes from termDateFaulty. dataview_f_RowDoubleClick rebuilds this same
                // range when it shows the breakdown of a cell.
                sWhere += " AND a.start_dtm BETWEEN '" + EscapeSqlText(termDateFaulty.Text1) + " 00:00:00' AND '" + EscapeSqlText(termDateFaulty.Text2) + " 23:59:59'";
            }

            string sSql = string.Empty;

            if (chkViewProdYn.IsChecked == true)
            {
                sSql = "SELECT";
                sSql += " b.code AS prod_cate_code2,";
                sSql += " CONCAT('[', b.code1, '] ', b.name, ' ', b.norm) AS prod_cate_name2";
                sSql += " FROM prod_result AS a";
                // The inner join on prod_result_poor keeps only results that have fault rows. A
                // result with several fault rows is counted once per row in the SUM.
                sSql += " INNER JOIN prod_result_poor AS p ON a.midx = p.midx";
                sSql += " INNER JOIN product_m AS b ON a.code = b.code";
                sSql += " WHERE 1 = 1";
                sSql += sWhere;
                sSql += " GROUP BY b.code, b.code1, b.name, b.norm";
                sSql += " ORDER BY b.code";
            }
            else
            {
                sSql = "SELECT";
                sSql += " b.prod_cate_code2,";
                sSql += " c.name AS prod_cate_name2";
                sSql += " FROM prod_result AS a";
                sSql += " INNER JOIN prod_result_poor AS p ON a.midx = p.midx";
                sSql += " INNER JOIN product_m AS b ON a.code = b.code";
                sSql += " INNER JOIN product_category2 AS c ON b.prod_cate_code2 = c.code";
                sSql += " WHERE 1 = 1";
                sSql += sWhere;
                sSql += " GROUP BY b.prod_cate_code2, c.name";
                sSql += " ORDER BY b.prod_cate_code2";
            }

            if (m_dtTable_Faulty != null)
            {
                m_dtTable_Faulty.Dispose();
            }

            m_dtTable_Faulty = GVar.Db.GetDataTable(sSql, true);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Faulty, "prod_cate_code2");

            if (m_dtTable_Faulty != null &&
                m_dtTable_Faulty.Rows.Count > 0)
            {
                // 동적으로 그리드에 열(Column) 추가
                if (SetDayFaultyAddColumn(sWhere))
                {
                    // 상세 데이터 가져오기
                    GetDayFaulty_Det(sWhere);
                }
            }

            dataGrid_f.ItemsSource = m_dtTable_Faulty;
        }
        /// <summary>
        /// Adds one band per machine with three defect columns, equip_1_, equip_2_ and equip_3_,
        /// headed 디핑, 컷팅 and 검사. The digit is the orderseq that GetDayFaulty_Det fills and that the
        /// double-click handler reads back. Machines come only from results with defect records,
        /// because of the join on prod_result_poor.
        /// </summary>
        private bool SetDayFaultyAddColumn(string _sWHERE)
        {
            string sSql = string.Empty;
            DataTable dtTable = null;

            sSql = "SELECT";
            sSql += " a.equip_code, b.equip_name";
            sSql += " FROM prod_result AS a";
            sSql += " INNER JOIN prod_result_poor AS p ON a.midx = p.midx";
            sSql += " INNER JOIN equip AS b ON a.equip_code = b.equip_code";
            sSql += " WHERE 1 = 1";
            sSql += _sWHERE;
            sSql += " GROUP BY a.equip_code, b.equip_name";
            sSql += " ORDER BY a.equip_code";

            dtTable = GVar.Db.GetDataTable(sSql, true);

            if (dtTable == null)
                return false;

            if (dtTable.Rows.Count > 0)
            {
                dataview_f.FormatConditions.Clear();
                dataGrid_f.Columns.BeginUpdate();
                for (int i = 0; i < dtTable.Rows.Count; i++)
                {
                    DataRow dr = (DataRow)dtTable.Rows[i];

                    // 그리드에 컬럼 추가.
                    GridControlBand cb = new GridControlBand();
                    // For example, machine 12 gets band colf_band_equip_12 and fields equip_1_12,
                    // equip_2_12 and equip_3_12. The double-click handler splits such names on '_'
                    // to get the step and the machine back.
                    cb.Header = dr["equip_name"].ToString();
                    cb.Name = "colf_band_equip_" + dr["equip_code"].ToString();
                    cb.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;

                    // 실제 DataTable에서 매칭될 컬럼 추가
                    DataColumn dcColumn_1 = new DataColumn("equip_1_" + dr["equip_code"].ToString(), typeof(double));
                    dcColumn_1.DefaultValue = 0;

                    // datatable에 실제 컬럼 추가
                    m_dtTable_Faulty.Columns.Add(dcColumn_1);

                    // 그리드에 컬럼 추가.
                    GridColumn colm_1 = new GridColumn();
                    colm_1.Header = "디핑";
                    colm_1.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                    colm_1.FieldName = "equip_1_" + dr["equip_code"].ToString();
                    colm_1.Name = "colf_equip_1_" + dr["equip_code"].ToString();
                    colm_1.Width = 60;
                    colm_1.ShowInColumnChooser = false;
                    dataGrid_f.Columns.Add(colm_1);

                    dataGrid_f.SetColumnTypeNumber("equip_1_" + dr["equip_code"].ToString(), GVar.ConfigDB.OptQtyDecNum);
                    dataGrid_f.AddTotalSummary("equip_1_" + dr["equip_code"].ToString(), GVar.ConfigDB.OptQtyDecNum);


                    // 실제 DataTable에서 매칭될 컬럼 추가
                    DataColumn dcColumn_2 = new DataColumn("equip_2_" + dr["equip_code"].ToString(), typeof(double));
                    dcColumn_2.DefaultValue = 0;

                    // datatable에 실제 컬럼 추가
                    m_dtTable_Faulty.Columns.Add(dcColumn_2);

                    // 그리드에 컬럼 추가.
                    GridColumn colm_2 = new GridColumn();
                    colm_2.Header = "컷팅";
                    colm_2.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                    colm_2.FieldName = "equip_2_" + dr["equip_code"].ToString();
                    colm_2.Name = "colf_equip_2_" + dr["equip_code"].ToString();
                    colm_2.Width = 60;
                    colm_2.ShowInColumnChooser = false;
                    dataGrid_f.Columns.Add(colm_2);

                    dataGrid_f.SetColumnTypeNumber("equip_2_" + dr["equip_code"].ToString(), GVar.ConfigDB.OptQtyDecNum);
                    dataGrid_f.AddTotalSummary("equip_2_" + dr["equip_code"].ToString(), GVar.ConfigDB.OptQtyDecNum);


                    // 실제 DataTable에서 매칭될 컬럼 추가
                    DataColumn dcColumn_3 = new DataColumn("equip_3_" + dr["equip_code"].ToString(), typeof(double));
                    dcColumn_3.DefaultValue = 0;

                    // datatable에 실제 컬럼 추가
                    m_dtTable_Faulty.Columns.Add(dcColumn_3);

                    // 그리드에 컬럼 추가.
                    GridColumn colm_3 = new GridColumn();
                    colm_3.Header = "검사";
                    colm_3.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                    colm_3.FieldName = "equip_3_" + dr["equip_code"].ToString();
                    colm_3.Name = "colf_equip_3_" + dr["equip_code"].ToString();
                    colm_3.Width = 60;
                    colm_3.ShowInColumnChooser = false;
                    dataGrid_f.Columns.Add(colm_3);

                    dataGrid_f.SetColumnTypeNumber("equip_3_" + dr["equip_code"].ToString(), GVar.ConfigDB.OptQtyDecNum);
                    dataGrid_f.AddTotalSummary("equip_3_" + dr["equip_code"].ToString(), GVar.ConfigDB.OptQtyDecNum);

                    cb.Columns.Add(colm_1);
                    cb.Columns.Add(colm_2);
                    cb.Columns.Add(colm_3);

                    dataGrid_f.Bands.Add(cb);
                }
                dataGrid_f.Columns.EndUpdate();
            }
            else
                return false;

            return true;
        }
        /// <summary>
        /// Sums prod_result_poor.qty per machine, key and process step. Each UNION branch takes one
        /// orderseq and sets the other two sums to zero, and the outer GROUP BY merges them. For
        /// example, 5 defects at step 1 and 2 at step 3 on machine 12 give equip_1_12 5, equip_2_12
        /// 0 and equip_3_12 2.
        /// </summary>
        private void GetDayFaulty_Det(string _sWHERE)
        {
            string sSql = string.Empty;
            DataTable dtTable = null;

            if (chkViewProdYn.IsChecked == true)
            {
                sSql = "SELECT";
                sSql += " a.equip_code,";
                sSql += " a.prod_cate_code2, a.prod_cate_name2,";
                // These sums are of p.qty, the defect quantity, not of prod_qty. The cells count
                // defects, not output.
                sSql += " SUM(qty_1) AS qty_1, SUM(qty_2) AS qty_2, SUM(qty_3) AS qty_3";
                sSql += " FROM(";
                sSql += " SELECT";
                sSql += " a.equip_code,";
                sSql += " b.code AS prod_cate_code2,";
                sSql += " CONCAT('[', b.code1, '] ', b.name, ' ', b.norm) AS prod_cate_name2,";
                // Each UNION half fills one process slot (orderseq 1, 2, 3), which becomes the
                // equip_1_/equip_2_/equip_3_ columns.
                sSql += " SUM(p.qty) AS qty_1, 0 AS qty_2, 0 AS qty_3";
                sSql += " FROM prod_result AS a";
                sSql += " INNER JOIN prod_result_poor AS p ON a.midx = p.midx";
                sSql += " INNER JOIN product_m AS b ON a.code = b.code";
                sSql += " INNER JOIN product_category2 AS c ON b.prod_cate_code2 = c.code";
                sSql += " WHERE 1 = 1";
                sSql += _sWHERE;
                // A result whose orderseq is outside 1 to 3 matches no branch, so its defects
                // appear in no cell even though its key can still have a base row.
                sSql += " AND a.orderseq = 1";
                sSql += " GROUP BY a.equip_code, b.code, b.code1, b.name, b.norm";
                sSql += " UNION ALL";
                sSql += " SELECT";
                sSql += " a.equip_code,";
                sSql += " b.code AS prod_cate_code2,";
                sSql += " CONCAT('[', b.code1, '] ', b.name, ' ', b.norm) AS prod_cate_name2,";
                sSql += " 0 AS qty_1, SUM(p.qty) AS qty_2, 0 AS qty_3";
                sSql += " FROM prod_result AS a";
                sSql += " INNER JOIN prod_result_poor AS p ON a.midx = p.midx";
                sSql += " INNER JOIN product_m AS b ON a.code = b.code";
                sSql += " INNER JOIN product_category2 AS c ON b.prod_cate_code2 = c.code";
                sSql += " WHERE 1 = 1";
                sSql += _sWHERE;
                sSql += " AND a.orderseq = 2";
                sSql += " GROUP BY a.equip_code, b.code, b.code1, b.name, b.norm";
                sSql += " UNION ALL";
                sSql += " SELECT";
                sSql += " a.equip_code,";
                sSql += " b.code AS prod_cate_code2,";
                sSql += " CONCAT('[', b.code1, '] ', b.name, ' ', b.norm) AS prod_cate_name2,";
                sSql += " 0 AS qty_1, 0 AS qty_2, SUM(p.qty) AS qty_3";
                sSql += " FROM prod_result AS a";
                sSql += " INNER JOIN prod_result_poor AS p ON a.midx = p.midx";
                sSql += " INNER JOIN product_m AS b ON a.code = b.code";
                sSql += " INNER JOIN product_category2 AS c ON b.prod_cate_code2 = c.code";
                sSql += " WHERE 1 = 1";
                sSql += _sWHERE;
                sSql += " AND a.orderseq = 3";
                sSql += " GROUP BY a.equip_code, b.code, b.code1, b.name, b.norm";
                sSql += " ) AS a";
                sSql += " GROUP BY a.equip_code, a.prod_cate_code2, a.prod_cate_name2";
                sSql += " ORDER BY a.equip_code, a.prod_cate_code2";
            }
            else
            {
                sSql = "SELECT";
                sSql += " a.equip_code, a.prod_cate_code2, a.prod_cate_name2,";
                sSql += " SUM(qty_1) AS qty_1,";
                sSql += " SUM(qty_2) AS qty_2,";
                sSql += " SUM(qty_3) AS qty_3";
                sSql += " FROM";
                sSql += " (SELECT";
                sSql += " a.equip_code,";
                sSql += " b.prod_cate_code2,";
                sSql += " c.name AS prod_cate_name2,";
                sSql += " SUM(p.qty) AS qty_1,";
                sSql += " 0 AS qty_2,";
                sSql += " 0 AS qty_3";
                sSql += " FROM prod_result AS a";
                sSql += " INNER JOIN prod_result_poor AS p ON a.midx = p.midx";
                sSql += " INNER JOIN product_m AS b ON a.code = b.code";
                sSql += " INNER JOIN product_category2 AS c ON b.prod_cate_code2 = c.code";
                sSql += " WHERE 1 = 1";
                sSql += _sWHERE;
                sSql += " AND a.orderseq = 1";
                sSql += " GROUP BY a.equip_code, b.prod_cate_code2, c.name";
                sSql += " UNION ALL";
                sSql += " SELECT";
                sSql += " a.equip_code,";
                sSql += " b.prod_cate_code2,";
                sSql += " c.name AS prod_cate_name2,";
                sSql += " 0 AS qty_1,";
                sSql += " SUM(p.qty) AS qty_2,";
                sSql += " 0 AS qty_3";
                sSql += " FROM prod_result AS a";
                sSql += " INNER JOIN prod_result_poor AS p ON a.midx = p.midx";
                sSql += " INNER JOIN product_m AS b ON a.code = b.code";
                sSql += " INNER JOIN product_category2 AS c ON b.prod_cate_code2 = c.code";
                sSql += " WHERE 1 = 1";
                sSql += _sWHERE;
                sSql += " AND a.orderseq = 2";
                sSql += " GROUP BY a.equip_code, b.prod_cate_code2, c.name";
                sSql += " UNION ALL";
                sSql += " SELECT";
                sSql += " a.equip_code,";
                sSql += " b.prod_cate_code2,";
                sSql += " c.name AS prod_cate_name2,";
                sSql += " 0 AS qty_1,";
                sSql += " 0 AS qty_2,";
                sSql += " SUM(p.qty) AS qty_3";
                sSql += " FROM prod_result AS a";
                sSql += " INNER JOIN prod_result_poor AS p ON a.midx = p.midx";
                sSql += " INNER JOIN product_m AS b ON a.code = b.code";
                sSql += " INNER JOIN product_category2 AS c ON b.prod_cate_code2 = c.code";
                sSql += " WHERE 1 = 1";
                sSql += _sWHERE;
                sSql += " AND a.orderseq = 3";
                sSql += " GROUP BY a.equip_code, b.prod_cate_code2, c.name) AS a";
                sSql += " GROUP BY a.equip_code, a.prod_cate_code2, a.prod_cate_name2";
                sSql += " ORDER BY a.equip_code, a.prod_cate_code2";
            }

            dtTable = GVar.Db.GetDataTable(sSql, true);
            if (dtTable == null)
            {
                return;
            }

            if (dtTable.Rows.Count == 0)
            {
                return;
            }

            foreach (DataRow drRow in dtTable.Rows)
            {
                // Rows are found by the primary key that GetDayFaulty set. A key that is missing
                // from the base table is skipped.
                DataRow dr = m_dtTable_Faulty.Rows.Find(drRow["prod_cate_code2"]);
                if (dr != null)
                {
                    // The digit in each target column name matches the qty_ number, and so the
                    // orderseq of the branch it came from.
                    dr["equip_1_" + drRow["equip_code"].ToString()] = drRow["qty_1"];
                    dr["equip_2_" + drRow["equip_code"].ToString()] = drRow["qty_2"];
                    dr["equip_3_" + drRow["equip_code"].ToString()] = drRow["qty_3"];
                }
            }

            m_dtTable_Faulty.AcceptChanges();
            dtTable.Dispose();
        }
        /// <summary>
        /// 포장현황
        /// </summary>
        private void RefreshSheet_DayPack()
        {
            // 그리드 설정
            InitGridColumn(3);
            // InitGridColumn type 3 clears dataGrid_p's columns, bands and footers.
            GetDayPack();
        }
        /// <summary>
        /// 포장현황
        /// </summary>
        private void GetDayPack()
        {
            // Pivots makepacklist by packing place. Rows are products or categories linked through
            // pcode, columns are packing places, and cells hold the unit quantity and the record
            // count.
            m_dtTable_Pack = null;
            dataGrid_p.ItemsSource = null;

            string sWhere = string.Empty;

            if (m_iRdoBtn_Pack == 1)
            {
                // packdate is compared as a plain date string with no time part; a daily range has
                // the same start and end.
                sWhere += " AND a.packdate BETWEEN LEFT(NOW(), 10) AND LEFT(NOW(), 10)";
            }
            else if (m_iRdoBtn_Pack == 2)
            {
                // The week range runs from seven days back through today as date strings; if today
                // is the 15th, that is the 8th through the 15th.
                sWhere += " AND a.packdate BETWEEN DATE_FORMAT(DATE_ADD(NOW(), INTERVAL - 7 DAY), '%Y-%m-%d') AND LEFT(NOW(), 10)";
            }
            else if (m_iRdoBtn_Pack == 3)
            {
                // LAST_DAY gives the month's final date, so the range covers the whole current
                // month, including days that have not yet come.
                sWhere += " AND a.packdate BETWEEN DATE_FORMAT(NOW(), '%Y-%m-01') AND LAST_DAY(NOW())";
            }
            else if (m_iRdoBtn_Pack == 4)
            {
                // The term dates are used as given, with no time part, to match the date-only
                // packdate comparisons of the other options.
                sWhere += " AND a.packdate BETWEEN '" + EscapeSqlText(termDatePack.Text1) + "' AND '" + EscapeSqlText(termDatePack.Text2) + "'";
            }

            string sSql = string.Empty;

            if (chkViewProdYn.IsChecked == true)
            {
                sSql = "SELECT";
                sSql += " b.code AS prod_cate_code2,";
                sSql += " CONCAT('[', b.code1, '] ', b.name, ' ', b.norm) AS prod_cate_name2";
                sSql += " FROM makepacklist AS a";
                // Packing rows link to products through pcode, not through code as prod_result
                // does.
                sSql += " INNER JOIN product_m AS b ON a.pcode = b.code";
                sSql += " WHERE 1 = 1";
                sSql += sWhere;
                sSql += " GROUP BY b.code, b.code1, b.name, b.norm";
                sSql += " ORDER BY b.code";
            }
            else
            {
                sSql = "SELECT";
                sSql += " b.prod_cate_code2,";
                sSql += " c.name AS prod_cate_name2";
                sSql += " FROM makepacklist AS a";
                sSql += " INNER JOIN product_m AS b ON a.pcode = b.code";
                sSql += " INNER JOIN product_category2 AS c ON b.prod_cate_code2 = c.code";
                sSql += " WHERE 1 = 1";
                sSql += sWhere;
                sSql += " GROUP BY b.prod_cate_code2, c.name";
                sSql += " ORDER BY b.prod_cate_code2";
            }

            if (m_dtTable_Pack != null)
            {
                m_dtTable_Pack.Dispose();
            }

            m_dtTable_Pack = GVar.Db.GetDataTable(sSql, true);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Pack, "prod_cate_code2");

            if (m_dtTable_Pack != null &&
                m_dtTable_Pack.Rows.Count > 0)
            {
                // 동적으로 그리드에 열(Column) 추가
                if (SetDayPackAddColumn(sWhere))
                {
                    // 상세 데이터 가져오기
                    GetDayPack_Det(sWhere);
                }
            }

            dataGrid_p.ItemsSource = m_dtTable_Pack;
        }

        /// <summary>
        /// Adds one band per packing place with two columns, equip_1_ for 낱개수량 and equip_2_ for
        /// 소포장수량. It returns false on a failed query or when there are no places. For example,
        /// place 3 gives equip_1_3 and equip_2_3 under band colp_band_equip_3.
        /// </summary>
        private bool SetDayPackAddColumn(string _sWHERE)
        {
            string sSql = string.Empty;
            DataTable dtTable = null;

            sSql = "SELECT";
            // Packing place codes are aliased to equip_code/equip_name so the column and detail
            // logic matches the machine tabs.
            sSql += " a.packplace AS equip_code, b.name AS equip_name";
            sSql += " FROM makepacklist AS a";
            // Place names come from makepack_place_category. The inner join lists only place codes
            // that have a row there.
            sSql += " INNER JOIN makepack_place_category AS b ON a.packplace = b.code";
            sSql += " WHERE 1 = 1";
            sSql += _sWHERE;
            sSql += " GROUP BY a.packplace, b.name";
            sSql += " ORDER BY a.packplace";

            dtTable = GVar.Db.GetDataTable(sSql, true);

            if (dtTable == null)
                return false;

            if (dtTable.Rows.Count > 0)
            {
                dataview_p.FormatConditions.Clear();
                dataGrid_p.Columns.BeginUpdate();
                for (int i = 0; i < dtTable.Rows.Count; i++)
                {
                    DataRow dr = (DataRow)dtTable.Rows[i];

                    // 그리드에 컬럼 추가.
                    GridControlBand cb = new GridControlBand();
                    cb.Header = dr["equip_name"].ToString();
                    cb.Name = "colp_band_equip_" + dr["equip_code"].ToString();
                    cb.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;

                    // 실제 DataTable에서 매칭될 컬럼 추가
                    DataColumn dcColumn_1 = new DataColumn("equip_1_" + dr["equip_code"].ToString(), typeof(double));
                    dcColumn_1.DefaultValue = 0;

                    // datatable에 실제 컬럼 추가
                    m_dtTable_Pack.Columns.Add(dcColumn_1);

                    // 그리드에 컬럼 추가.
                    GridColumn colm_1 = new GridColumn();
                    colm_1.Header = "낱개수량";
                    colm_1.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                    colm_1.FieldName = "equip_1_" + dr["equip_code"].ToString();
                    colm_1.Name = "colp_equip_1_" + dr["equip_code"].ToString();
                    colm_1.Width = 60;
                    colm_1.ShowInColumnChooser = false;
                    dataGrid_p.Columns.Add(colm_1);

                    dataGrid_p.SetColumnTypeNumber("equip_1_" + dr["equip_code"].ToString(), GVar.ConfigDB.OptQtyDecNum);
                    dataGrid_p.AddTotalSummary("equip_1_" + dr["equip_code"].ToString(), GVar.ConfigDB.OptQtyDecNum);


                    // 실제 DataTable에서 매칭될 컬럼 추가
                    DataColumn dcColumn_2 = new DataColumn("equip_2_" + dr["equip_code"].ToString(), typeof(double));
                    dcColumn_2.DefaultValue = 0;

                    // datatable에 실제 컬럼 추가
                    m_dtTable_Pack.Columns.Add(dcColumn_2);

                    // 그리드에 컬럼 추가.
                    GridColumn colm_2 = new GridColumn();
                    colm_2.Header = "소포장수량";
                    colm_2.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                    colm_2.FieldName = "equip_2_" + dr["equip_code"].ToString();
                    colm_2.Name = "colp_equip_2_" + dr["equip_code"].ToString();
                    // The small-pack column is 70 wide and the unit column 60.
                    colm_2.Width = 70;
                    colm_2.ShowInColumnChooser = false;
                    dataGrid_p.Columns.Add(colm_2);

                    dataGrid_p.SetColumnTypeNumber("equip_2_" + dr["equip_code"].ToString(), GVar.ConfigDB.OptQtyDecNum);
                    dataGrid_p.AddTotalSummary("equip_2_" + dr["equip_code"].ToString(), GVar.ConfigDB.OptQtyDecNum);

                    cb.Columns.Add(colm_1);
                    cb.Columns.Add(colm_2);

                    dataGrid_p.Bands.Add(cb);
                }
                dataGrid_p.Columns.EndUpdate();
            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// Per packing place and key, SUM(packqty) goes to equip_1_ and the record count to
        /// equip_2_. For example, three records of 10, 10 and 5 units at place 3 give equip_1_3 25
        /// and equip_2_3 3.
        /// </summary>
        private void GetDayPack_Det(string _sWHERE)
        {
            string sSql = string.Empty;
            DataTable dtTable = null;

            if (chkViewProdYn.IsChecked == true)
            {
                sSql = "SELECT";
                sSql += " a.packplace AS equip_code,";
                sSql += " b.code AS prod_cate_code2,";                
                sSql += " CONCAT('[', b.code1, '] ', b.name, ' ', b.norm) AS prod_cate_name2,";                
                sSql += " SUM(a.packqty) AS packqty,";
                // COUNT(midx) counts packing records (the small-pack quantity column), while
                // SUM(packqty) is the unit quantity.
                sSql += " COUNT(a.midx) AS packqty_sum";
                sSql += " FROM makepacklist AS a";
                sSql += " INNER JOIN product_m AS b ON a.pcode = b.code";
                sSql += " WHERE 1 = 1";
                sSql += _sWHERE;                
                // The grouping includes the place, so each place fills its own pair of cells in
                // each row.
                sSql += " GROUP BY a.packplace, b.code, b.code1, b.name, b.norm";
                sSql += " ORDER BY b.code, a.packplace";
            }
            else
            {
                sSql = "SELECT";
                sSql += " a.packplace AS equip_code,";
                sSql += " b.prod_cate_code2,";
                sSql += " c.name AS prod_cate_name2,";                
                sSql += " SUM(a.packqty) AS packqty,";                
                sSql += " COUNT(a.midx) AS packqty_sum";
                sSql += " FROM makepacklist AS a";
                sSql += " INNER JOIN product_m AS b ON a.pcode = b.code";
                sSql += " INNER JOIN product_category2 AS c ON b.prod_cate_code2 = c.code";
                sSql += " WHERE 1 = 1";
                sSql += _sWHERE;                
                sSql += " GROUP BY a.packplace, b.prod_cate_code2, c.name";
                sSql += " ORDER BY b.prod_cate_code2, a.packplace";
            }

            dtTable = GVar.Db.GetDataTable(sSql, true);
            if (dtTable == null)
            {
                return;
            }

            if (dtTable.Rows.Count == 0)
            {
                return;
            }

            foreach (DataRow drRow in dtTable.Rows)
            {
                DataRow dr = m_dtTable_Pack.Rows.Find(drRow["prod_cate_code2"]);
                if (dr != null)
                {
                    // packqty goes to the unit column and packqty_sum, the COUNT, to the
                    // small-pack column.
                    dr["equip_1_" + drRow["equip_code"].ToString()] = drRow["packqty"];
                    dr["equip_2_" + drRow["equip_code"].ToString()] = drRow["packqty_sum"];
                }
            }

            m_dtTable_Pack.AcceptChanges();
            dtTable.Dispose();
        }
        /// <summary>
        /// 박스포장현황
        /// </summary>
        private void RefreshSheet_DayBoxPack()
        {
            // 그리드 설정
            InitGridColumn(4);
            // InitGridColumn type 4 clears dataGrid_b's columns, bands and footers.
            GetDayBoxPack();
        }
        /// <summary>
        /// 박스포장현황
        /// </summary>
        private void GetDayBoxPack()
        {
            // Uses the same pivot as the packing tab, but on makeboxpacklist, filtered by
            // boxpackdate and split by boxpackplace. Cells hold the summed boxpackqty and the
            // record count.
            m_dtTable_BoxPack = null;
            dataGrid_b.ItemsSource = null;

            string sWhere = string.Empty;

            if (m_iRdoBtn_BoxPack == 1)
            {
                // For the daily code the range is today only, with the same date string as start
                // and end.
                sWhere += " AND a.boxpackdate BETWEEN LEFT(NOW(), 10) AND LEFT(NOW(), 10)";
            }
            else if (m_iRdoBtn_BoxPack == 2)
            {
                sWhere += " AND a.boxpackdate BETWEEN DATE_FORMAT(DATE_ADD(NOW(), INTERVAL - 7 DAY), '%Y-%m-%d') AND LEFT(NOW(), 10)";
            }
            else if (m_iRdoBtn_BoxPack == 3)
            {
                sWhere += " AND a.boxpackdate BETWEEN DATE_FORMAT(NOW(), '%Y-%m-01') AND LAST_DAY(NOW())";
            }
            else if (m_iRdoBtn_BoxPack == 4)
            {
                // The term bounds are the picker dates as text, and both ends are included.
                sWhere += " AND a.boxpackdate BETWEEN '" + EscapeSqlText(termDateBoxPack.Text1) + "' AND '" + EscapeSqlText(termDateBoxPack.Text2) + "'";
            }

            string sSql = string.Empty;

            if (chkViewProdYn.IsChecked == true)
            {
                sSql = "SELECT";
                sSql += " b.code AS prod_cate_code2,";
                sSql += " CONCAT('[', b.code1, '] ', b.name, ' ', b.norm) AS prod_cate_name2";
                sSql += " FROM makeboxpacklist AS a";
                sSql += " INNER JOIN product_m AS b ON a.pcode = b.code";
                sSql += " WHERE 1 = 1";
                sSql += sWhere;
                sSql += " GROUP BY b.code, b.code1, b.name, b.norm";
                sSql += " ORDER BY b.code";
            }
            else
            {
                sSql = "SELECT";
                sSql += " b.prod_cate_code2,";
                sSql += " c.name AS prod_cate_name2";
                sSql += " FROM makeboxpacklist AS a";
                sSql += " INNER JOIN product_m AS b ON a.pcode = b.code";
                sSql += " INNER JOIN product_category2 AS c ON b.prod_cate_code2 = c.code";
                sSql += " WHERE 1 = 1";
                sSql += sWhere;
                sSql += " GROUP BY b.prod_cate_code2, c.name";
                sSql += " ORDER BY b.prod_cate_code2";
            }

            if (m_dtTable_BoxPack != null)
            {
                m_dtTable_BoxPack.Dispose();
            }

            m_dtTable_BoxPack = GVar.Db.GetDataTable(sSql, true);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_BoxPack, "prod_cate_code2");

            if (m_dtTable_BoxPack != null &&
                m_dtTable_BoxPack.Rows.Count > 0)
            {
                // 동적으로 그리드에 열(Column) 추가
                if (SetDayBoxPackAddColumn(sWhere))
                {
                    // 상세 데이터 가져오기
                    GetDayBoxPack_Det(sWhere);
                }
            }

            dataGrid_b.ItemsSource = m_dtTable_BoxPack;
        }

        /// <summary>
        /// Adds one band per box-packing place with equip_1_ (낱개수량) and equip_2_ (박스수량). Place
        /// codes resolve through makepack_place_category, the same table the packing tab uses, and
        /// it returns false on a failed query or when there are no places.
        /// </summary>
        private bool SetDayBoxPackAddColumn(string _sWHERE)
        {
            string sSql = string.Empty;
            DataTable dtTable = null;

            sSql = "SELECT";
            sSql += " a.boxpackplace AS equip_code, b.name AS equip_name";
            sSql += " FROM makeboxpacklist AS a";
            sSql += " INNER JOIN makepack_place_category AS b ON a.boxpackplace = b.code";
            sSql += " WHERE 1 = 1";
            sSql += _sWHERE;
            sSql += " GROUP BY a.boxpackplace, b.name";
            sSql += " ORDER BY a.boxpackplace";

            dtTable = GVar.Db.GetDataTable(sSql, true);

            if (dtTable == null)
                return false;

            if (dtTable.Rows.Count > 0)
            {
                dataview_b.FormatConditions.Clear();
                dataGrid_b.Columns.BeginUpdate();
                for (int i = 0; i < dtTable.Rows.Count; i++)
                {
                    DataRow dr = (DataRow)dtTable.Rows[i];

                    // 그리드에 컬럼 추가.
                    GridControlBand cb = new GridControlBand();
                    cb.Header = dr["equip_name"].ToString();
                    cb.Name = "colb_band_equip_" + dr["equip_code"].ToString();
                    cb.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;

                    // 실제 DataTable에서 매칭될 컬럼 추가
                    DataColumn dcColumn_1 = new DataColumn("equip_1_" + dr["equip_code"].ToString(), typeof(double));
                    dcColumn_1.DefaultValue = 0;

                    // datatable에 실제 컬럼 추가
                    m_dtTable_BoxPack.Columns.Add(dcColumn_1);

                    // 그리드에 컬럼 추가.
                    GridColumn colm_1 = new GridColumn();
                    colm_1.Header = "낱개수량";
                    colm_1.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                    colm_1.FieldName = "equip_1_" + dr["equip_code"].ToString();
                    colm_1.Name = "colb_equip_1_" + dr["equip_code"].ToString();
                    colm_1.Width = 60;
                    colm_1.ShowInColumnChooser = false;
                    dataGrid_b.Columns.Add(colm_1);

                    dataGrid_b.SetColumnTypeNumber("equip_1_" + dr["equip_code"].ToString(), GVar.ConfigDB.OptQtyDecNum);
                    dataGrid_b.AddTotalSummary("equip_1_" + dr["equip_code"].ToString(), GVar.ConfigDB.OptQtyDecNum);


                    // 실제 DataTable에서 매칭될 컬럼 추가
                    DataColumn dcColumn_2 = new DataColumn("equip_2_" + dr["equip_code"].ToString(), typeof(double));
                    dcColumn_2.DefaultValue = 0;

                    // datatable에 실제 컬럼 추가
                    m_dtTable_BoxPack.Columns.Add(dcColumn_2);

                    // 그리드에 컬럼 추가.
                    GridColumn colm_2 = new GridColumn();
                    colm_2.Header = "박스수량";
                    colm_2.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                    colm_2.FieldName = "equip_2_" + dr["equip_code"].ToString();
                    colm_2.Name = "colb_equip_2_" + dr["equip_code"].ToString();
                    colm_2.Width = 60;
                    colm_2.ShowInColumnChooser = false;
                    dataGrid_b.Columns.Add(colm_2);

                    dataGrid_b.SetColumnTypeNumber("equip_2_" + dr["equip_code"].ToString(), GVar.ConfigDB.OptQtyDecNum);
                    dataGrid_b.AddTotalSummary("equip_2_" + dr["equip_code"].ToString(), GVar.ConfigDB.OptQtyDecNum);

                    cb.Columns.Add(colm_1);
                    cb.Columns.Add(colm_2);

                    dataGrid_b.Bands.Add(cb);
                }
                dataGrid_b.Columns.EndUpdate();
            }
            else
                return false;

            return true;
        }


        /// <summary>
        /// Fills equip_1_ with SUM(boxpackqty) and equip_2_ with COUNT(midx) per place and key. For
        /// example, two box records of 40 each at place 5 give 80 and 2.
        /// </summary>
        private void GetDayBoxPack_Det(string _sWHERE)
        {
            string sSql = string.Empty;
            DataTable dtTable = null;

            if (chkViewProdYn.IsChecked == true)
            {
                sSql = "SELECT";
                sSql += " a.boxpackplace AS equip_code,";
                sSql += " b.code AS prod_cate_code2,";
                sSql += " CONCAT('[', b.code1, '] ', b.name, ' ', b.norm) AS prod_cate_name2,";
                sSql += " SUM(a.boxpackqty) AS boxpackqty, COUNT(a.midx) AS boxpackplace_sum";
                sSql += " FROM makeboxpacklist AS a";
                sSql += " INNER JOIN product_m AS b ON a.pcode = b.code";
                sSql += " INNER JOIN product_category2 AS c ON b.prod_cate_code2 = c.code";
                sSql += " WHERE 1 = 1";
                sSql += _sWHERE;
                sSql += " GROUP BY a.boxpackplace, b.code, b.code1, b.name, b.norm";
                sSql += " ORDER BY b.code, a.boxpackplace";
            }
            else
            {
                sSql = "SELECT";
                sSql += " a.boxpackplace AS equip_code,";
                sSql += " b.prod_cate_code2,";
                sSql += " c.name AS prod_cate_name2,";
                sSql += " SUM(a.boxpackqty) AS boxpackqty,";
                sSql += " COUNT(a.midx) AS boxpackplace_sum";
                sSql += " FROM makeboxpacklist AS a";
                sSql += " INNER JOIN product_m AS b ON a.pcode = b.code";
                sSql += " INNER JOIN product_category2 AS c ON b.prod_cate_code2 = c.code";
                sSql += " WHERE 1 = 1";
                sSql += _sWHERE;
                sSql += " GROUP BY a.boxpackplace, b.prod_cate_code2, c.name";
                sSql += " ORDER BY b.prod_cate_code2, a.boxpackplace";
            }

            dtTable = GVar.Db.GetDataTable(sSql, true);
            if (dtTable == null)
            {
                return;
            }

            if (dtTable.Rows.Count == 0)
            {
                return;
            }

            foreach (DataRow drRow in dtTable.Rows)
            {
                DataRow dr = m_dtTable_BoxPack.Rows.Find(drRow["prod_cate_code2"]);
                if (dr != null)
                {
                    // boxpackplace_sum holds the COUNT(midx) value, which goes to the box count
                    // column.
                    dr["equip_1_" + drRow["equip_code"].ToString()] = drRow["boxpackqty"];
                    dr["equip_2_" + drRow["equip_code"].ToString()] = drRow["boxpackplace_sum"];
                }
            }

            m_dtTable_BoxPack.AcceptChanges();
            dtTable.Dispose();
        }

        /// <summary>
        /// 월별일일생산목표량
        /// </summary>
        private void RefreshSheet_MonthDayMakeSum()
        {
            // The month grid is cleared and rebound inside GetMonthDayMakeSum itself. Its columns
            // and footers stay as InitSpread set them.
            InitGridColumn(5);
            GetMonthDayMakeSum();
        }
        /// <summary>
        /// Compares production per key between the month before the base date and the current month
        /// up to the base date, in one query with no per-machine columns. Both halves join
        /// product_d for the logged-in office, so the value columns are quantity times that
        /// office's sale price.
        /// </summary>
        private void GetMonthDayMakeSum()
        {
            m_dtTable_MonthSum = null;
            dataGrid_pm.ItemsSource = null;

            string sWhere = string.Empty;

            // Same finished-work filter pair as GetDayMakeSum. The base date replaces NOW() as the
            // reference for the date ranges.
            sWhere = " AND a.orderseq = 3";
            sWhere += " AND a.work_state = 2";

            string sSql = string.Empty;

            if (chkViewProdYn.IsChecked == true)
            {
                sSql = "SELECT";
                sSql += " a.prod_cate_code2, a.prod_cate_name2,";
                sSql += " SUM(a.bf_make_qty) AS bf_make_qty,";
                sSql += " SUM(a.bf_make_price) AS bf_make_price,";
                sSql += " SUM(a.af_make_qty) AS af_make_qty,";
                sSql += " SUM(a.af_make_price) AS af_make_price,";
                // The change is the current-month figure minus the previous-month figure, so a
                // drop shows as a negative number.
                sSql += " SUM(a.af_make_qty) -SUM(a.bf_make_qty) AS plus_make_qty,";
                // Example: last month 100 units worth 50,000 and this month 130 worth 65,000 give
                // plus_make_qty 30 and plus_make_price 15,000.
                sSql += " SUM(a.af_make_price) -SUM(a.bf_make_price) AS plus_make_price";
                sSql += " FROM(";
                sSql += " SELECT";
                sSql += " b.code AS prod_cate_code2,";
                sSql += " CONCAT('[', b.code1, '] ', b.name, ' ', b.norm) AS prod_cate_name2,";
                sSql += " SUM(a.prod_qty) AS bf_make_qty,";
                // Value is quantity times the sale price from product_d for the logged-in office.
                // A product with no product_d row for that office drops out of both months.
                sSql += " SUM(a.prod_qty) * d.saleprice AS bf_make_price,";
                sSql += " 0 AS af_make_qty, 0 AS af_make_price";
                sSql += " FROM prod_result AS a";
                sSql += " INNER JOIN product_m AS b ON a.code = b.code";
                // The join takes only product_d rows whose ocode equals the logged-in user's
                // office code.
                sSql += " INNER JOIN product_d AS d ON(b.code = d.pcode AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                sSql += " )";
                sSql += " INNER JOIN product_category2 AS c ON b.prod_cate_code2 = c.code";
                sSql += " WHERE 1 = 1";
                sSql += sWhere;
                // Previous month: from the 1st of the month before the base date to the end of
                // that month. For example, base 2024-03-15 gives 02-01 00:00:00 to 02-29 23:59:59.
                sSql += " AND a.end_dtm BETWEEN CONCAT(DATE_FORMAT(('" + EscapeSqlText(dtpBaseDate.DateText) + "' - interval 1 MONTH),'%Y-%m'),'-01 00:00:00') AND CONCAT(DATE_FORMAT(LAST_DAY('" + EscapeSqlText(dtpBaseDate.DateText) + "' - INTERVAL 1 MONTH),'%Y-%m-%d'), ' 23:59:59')";
                // Grouping also by the three product_d prices keeps each price combination in its
                // own inner row, so SUM(prod_qty) * saleprice multiplies by one sale price per
                // group.
                sSql += " GROUP BY b.code, b.code1, b.name, b.norm, d.buyprice, d.saleprice, d.baseprice";
                sSql += " UNION ALL";
                sSql += " SELECT";
                sSql += " b.code AS prod_cate_code2,";
                sSql += " CONCAT('[', b.code1, '] ', b.name, ' ', b.norm) AS prod_cate_name2,";
                sSql += " 0 AS bf_make_qty, 0 AS bf_make_price,";
                sSql += " SUM(a.prod_qty) AS af_make_qty,";
                sSql += " SUM(a.prod_qty) *d.saleprice AS af_make_price";
                sSql += " FROM prod_result AS a";
                sSql += " INNER JOIN product_m AS b ON a.code = b.code";
                sSql += " INNER JOIN product_d AS d ON(b.code = d.pcode AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                sSql += " )";
                sSql += " INNER JOIN product_category2 AS c ON b.prod_cate_code2 = c.code";
                sSql += " WHERE 1 = 1";
                sSql += sWhere;
                // Current month runs from the 1st up to the base date itself, not to month end.
                sSql += " AND a.end_dtm BETWEEN CONCAT(DATE_FORMAT('" + EscapeSqlText(dtpBaseDate.DateText) + "','%Y-%m'),'-01 00:00:00') AND '" + EscapeSqlText(dtpBaseDate.DateText) + " 23:59:59'";
                sSql += " GROUP BY b.code, b.code1, b.name, b.norm, d.buyprice, d.saleprice, d.baseprice";
                // The outer query adds the two halves per key. A product made in only one of the
                // two months shows 0 for the other, and its change equals the one month's figure,
                // negative if it was made only last month.
                sSql += " ) AS a";
                sSql += " GROUP BY a.prod_cate_code2, a.prod_cate_name2";
                sSql += " ORDER BY a.prod_cate_code2";
            }
            else
            {
                sSql = "SELECT";
                sSql += " a.prod_cate_code2, a.prod_cate_name2,";
                sSql += " SUM(a.bf_make_qty) AS bf_make_qty,";
                sSql += " SUM(a.bf_make_price) AS bf_make_price,";
                sSql += " SUM(a.af_make_qty) AS af_make_qty,";
                sSql += " SUM(a.af_make_price) AS af_make_price,";
                sSql += " SUM(a.af_make_qty) -SUM(a.bf_make_qty) AS plus_make_qty,";
                sSql += " SUM(a.af_make_price) -SUM(a.bf_make_price) AS plus_make_price";
                sSql += " FROM";
                sSql += " (SELECT";
                sSql += " b.prod_cate_code2,";
                sSql += " c.name AS prod_cate_name2,";
                sSql += " SUM(a.prod_qty) AS bf_make_qty,";
                sSql += " SUM(a.prod_qty) * d.saleprice AS bf_make_price,";
                sSql += " 0 AS af_make_qty,";
                sSql += " 0 AS af_make_price";
                sSql += " FROM prod_result AS a";
                sSql += " INNER JOIN product_m AS b ON a.code = b.code";
                sSql += " INNER JOIN product_d AS d ON(b.code = d.pcode AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                sSql += " )";
                sSql += " INNER JOIN product_category2 AS c ON b.prod_cate_code2 = c.code";
                sSql += " WHERE 1 = 1";
                sSql += sWhere;
                sSql += " AND a.end_dtm BETWEEN CONCAT(DATE_FORMAT(('" + EscapeSqlText(dtpBaseDate.DateText) + "' - interval 1 MONTH),'%Y-%m'),'-01 00:00:00') AND CONCAT(DATE_FORMAT(LAST_DAY('" + EscapeSqlText(dtpBaseDate.DateText) + "' - INTERVAL 1 MONTH),'%Y-%m-%d'), ' 23:59:59')";
                // Category view groups by category and by price. A category whose products have
                // different sale prices yields several inner rows, which the outer GROUP BY adds
                // up; for example, 10 units at 500 and 4 units at 800 give 5,000 + 3,200 = 8,200.
                sSql += " GROUP BY b.prod_cate_code2, c.name, d.buyprice, d.saleprice, d.baseprice";
                sSql += " UNION ALL";
                sSql += " SELECT";
                sSql += " b.prod_cate_code2,";
                sSql += " c.name AS prod_cate_name2,";
                sSql += " 0 AS bf_make_qty,";
                sSql += " 0 AS bf_make_price,";
                sSql += " SUM(a.prod_qty) AS af_make_qty,";
                sSql += " SUM(a.prod_qty) * d.saleprice AS af_make_price";
                sSql += " FROM prod_result AS a";
                sSql += " INNER JOIN product_m AS b ON a.code = b.code";
                sSql += " INNER JOIN product_d AS d ON(b.code = d.pcode AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                sSql += " )";
                sSql += " INNER JOIN product_category2 AS c ON b.prod_cate_code2 = c.code";
                sSql += " WHERE 1 = 1";
                sSql += sWhere;
                // The current-month range is the same as in product view, from the 1st to the base
                // date at 23:59:59.
                sSql += " AND a.end_dtm BETWEEN CONCAT(DATE_FORMAT('" + EscapeSqlText(dtpBaseDate.DateText) + "','%Y-%m'),'-01 00:00:00') AND '" + EscapeSqlText(dtpBaseDate.DateText) + " 23:59:59'";
                sSql += " GROUP BY b.prod_cate_code2, c.name, d.buyprice, d.saleprice, d.baseprice) AS a";
                sSql += " GROUP BY a.prod_cate_code2, a.prod_cate_name2";
                sSql += " ORDER BY a.prod_cate_code2";
            }

            if (m_dtTable_MonthSum != null)
            {
                m_dtTable_MonthSum.Dispose();
            }

            m_dtTable_MonthSum = GVar.Db.GetDataTable(sSql, true);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_MonthSum, "prod_cate_code2");


            // Bound directly, since the month grid's columns were defined once in InitSpread and
            // no columns are added here.
            dataGrid_pm.ItemsSource = m_dtTable_MonthSum;
        }

        /// <summary>
        /// SQL 문자열 리터럴에 넣을 값의 따옴표와 역슬래시를 이스케이프한다.
        /// </summary>
        private static string EscapeSqlText(object _oValue)
        {
            // Convert.ToString gives "" for null. Backslashes are doubled first, then quotes, so
            // MySQL-style string literals stay closed.
            string sValue = Convert.ToString(_oValue);
            // Example: the input 15' becomes 15'', which MySQL reads back as one quote inside the
            // literal.
            return sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        #region 라디오 버튼 조작
        /// <summary>
        /// 컷팅
        /// </summary>
        private void rdoCutting_Click(object sender, RoutedEventArgs e)
        {
            // The Tag holds the period code 1 to 4 set in XAML. A non-numeric Tag throws here.
            int _tag = int.Parse(((RadioButton)sender).Tag.ToString());

            // Option 4 shows the term picker and its query button; the other options hide both.
            if (_tag == 4)
            {
                termDateCutting.Visibility = System.Windows.Visibility.Visible;
                btnDateCutting.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                termDateCutting.Visibility = System.Windows.Visibility.Hidden;
                btnDateCutting.Visibility = System.Windows.Visibility.Hidden;
            }

            // The term controls are shown or hidden before this check, so re-clicking the current
            // option skips only the query; option 4 waits for its own button.
            if (m_iRdoBtn_Cutting == _tag)
            {
                return;
            }

            // The new code is stored before the refresh, because GetDayCutting reads the period
            // from this field and not from the button.
            m_iRdoBtn_Cutting = _tag;

            this.Cursor = Cursors.Wait;
            RefreshSheet_DayCutting();
            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// 불량 생산현황
        /// </summary>
        private void rdoFaulty_Click(object sender, RoutedEventArgs e)
        {
            // Handles the defect tab's period the same way rdoCutting_Click handles the cutting
            // tab's.
            int _tag = int.Parse(((RadioButton)sender).Tag.ToString());

            if (_tag == 4)
            {
                termDateFaulty.Visibility = System.Windows.Visibility.Visible;
                btnDateFaulty.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                termDateFaulty.Visibility = System.Windows.Visibility.Hidden;
                btnDateFaulty.Visibility = System.Windows.Visibility.Hidden;
            }

            if (m_iRdoBtn_Faulty == _tag)
            {
                return;
            }

            // GetDayFaulty and dataview_f_RowDoubleClick both read this field, so the grid and its
            // breakdowns always use the same period.
            m_iRdoBtn_Faulty = _tag;

            this.Cursor = Cursors.Wait;
            RefreshSheet_DayFaulty();
            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// 포장 현황
        /// </summary>
        private void rdoPack_Click(object sender, RoutedEventArgs e)
        {
            // Handles the packing tab's period the same way as the other tabs.
            int _tag = int.Parse(((RadioButton)sender).Tag.ToString());

            if (_tag == 4)
            {
                termDatePack.Visibility = System.Windows.Visibility.Visible;
                btnDatePack.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                termDatePack.Visibility = System.Windows.Visibility.Hidden;
                btnDatePack.Visibility = System.Windows.Visibility.Hidden;
            }

            if (m_iRdoBtn_Pack == _tag)
            {
                return;
            }

            // Stored before the refresh, because GetDayPack builds its date filter from this
            // field.
            m_iRdoBtn_Pack = _tag;

            this.Cursor = Cursors.Wait;
            RefreshSheet_DayPack();
            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// 박스 포장 현황
        /// </summary>
        private void rdoBoxPack_Click(object sender, RoutedEventArgs e)
        {
            // Handles the box-packing tab's period the same way as the other tabs.
            int _tag = int.Parse(((RadioButton)sender).Tag.ToString());

            if (_tag == 4)
            {
                termDateBoxPack.Visibility = System.Windows.Visibility.Visible;
                btnDateBoxPack.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                termDateBoxPack.Visibility = System.Windows.Visibility.Hidden;
                btnDateBoxPack.Visibility = System.Windows.Visibility.Hidden;
            }

            if (m_iRdoBtn_BoxPack == _tag)
            {
                return;
            }

            // Stored before the refresh, because GetDayBoxPack builds its date filter from this
            // field.
            m_iRdoBtn_BoxPack = _tag;

            this.Cursor = Cursors.Wait;
            RefreshSheet_DayBoxPack();
            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// Type 5 has no branch, because the month grid's columns are fixed.
        /// </summary>
        private void InitGridColumn(int _iType)
        {
            // Type 0 is the daily grid, which has plain dynamic columns and no machine bands, so
            // only columns are removed.
            if (_iType == 0)
            {
                // The grid is unbound before its columns are removed, so it never shows a table
                // while its grid columns are going away.
                dataGrid_m.ItemsSource = null;
                dataview_m.FormatConditions.Clear();
                dataGrid_m.Columns.BeginUpdate();
                // TotalSummary is cleared so the next AddColumn pass can register footers for the
                // new fields without keeping the old ones.
                dataGrid_m.TotalSummary.Clear();
                // The first two columns are the fixed XAML code and name columns; every dynamic
                // column after them is removed. The loop counts down so removal does not shift the
                // indexes still to visit.
                for (int i = dataGrid_m.Columns.Count - 1; i > 1; i--)
                {
                    dataGrid_m.Columns.RemoveAt(i);
                }
                dataGrid_m.Columns.EndUpdate();
            }
            else if (_iType == 1)
            {
                // Types 1 to 4 also remove the bands, because their dynamic columns sit under one
                // band per machine or place.
                dataGrid_c.ItemsSource = null;
                dataview_c.FormatConditions.Clear();
                dataGrid_c.Columns.BeginUpdate();
                dataGrid_c.TotalSummary.Clear();
                for (int i = dataGrid_c.Columns.Count - 1; i > 1; i--)
                {
                    dataGrid_c.Columns.RemoveAt(i);
                }
                // Band 0 is the fixed main band from XAML; the per-machine bands after it are
                // removed.
                for (int i = dataGrid_c.Bands.Count - 1; i > 0; i--)
                {
                    // Removed from the end down, so each RemoveAt leaves the indexes still to
                    // visit unchanged.
                    dataGrid_c.Bands.RemoveAt(i);
                }

                dataGrid_c.Columns.EndUpdate();
            }
            else if (_iType == 2)
            {
                dataGrid_f.ItemsSource = null;
                dataview_f.FormatConditions.Clear();
                dataGrid_f.Columns.BeginUpdate();
                dataGrid_f.TotalSummary.Clear();
                for (int i = dataGrid_f.Columns.Count - 1; i > 1; i--)
                {
                    dataGrid_f.Columns.RemoveAt(i);
                }
                for (int i = dataGrid_f.Bands.Count - 1; i > 0; i--)
                {
                    dataGrid_f.Bands.RemoveAt(i);
                }

                dataGrid_f.Columns.EndUpdate();
            }
            else if (_iType == 3)
            {
                dataGrid_p.ItemsSource = null;
                dataview_p.FormatConditions.Clear();
                dataGrid_p.Columns.BeginUpdate();
                dataGrid_p.TotalSummary.Clear();
                for (int i = dataGrid_p.Columns.Count - 1; i > 1; i--)
                {
                    dataGrid_p.Columns.RemoveAt(i);
                }
                for (int i = dataGrid_p.Bands.Count - 1; i > 0; i--)
                {
                    dataGrid_p.Bands.RemoveAt(i);
                }

                dataGrid_p.Columns.EndUpdate();
            }
            else if (_iType == 4)
            {
                dataGrid_b.ItemsSource = null;
                dataview_b.FormatConditions.Clear();
                dataGrid_b.Columns.BeginUpdate();
                dataGrid_b.TotalSummary.Clear();
                for (int i = dataGrid_b.Columns.Count - 1; i > 1; i--)
                {
                    dataGrid_b.Columns.RemoveAt(i);
                }
                for (int i = dataGrid_b.Bands.Count - 1; i > 0; i--)
                {
                    dataGrid_b.Bands.RemoveAt(i);
                }

                dataGrid_b.Columns.EndUpdate();
            }          
        }
        #endregion

        #region 버튼 클릭 조작
        /// <summary>
        /// 컷팅
        /// </summary>
        private void btnDateCutting_Click(object sender, RoutedEventArgs e)
        {
            // Reruns the cutting query with the current term dates. The radio handler does not
            // query again while option 4 is already selected, so edited dates take effect only
            // through this button.
            this.Cursor = Cursors.Wait;
            RefreshSheet_DayCutting();
            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// 불량생산
        /// </summary>
        private void btnDateFaulty_Click(object sender, RoutedEventArgs e)
        {
            // Reruns the defect query with the current dates in termDateFaulty.
            this.Cursor = Cursors.Wait;
            RefreshSheet_DayFaulty();
            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// 포장
        /// </summary>
        private void btnDatePack_Click(object sender, RoutedEventArgs e)
        {
            // Reruns the packing query with the current dates in termDatePack.
            this.Cursor = Cursors.Wait;
            RefreshSheet_DayPack();
            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// 박스 포장
        /// </summary>
        private void btnDateBoxPack_Click(object sender, RoutedEventArgs e)
        {
            // Reruns the box-packing query with the current dates in termDateBoxPack.
            this.Cursor = Cursors.Wait;
            RefreshSheet_DayBoxPack();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 월별 일생산 목표량
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBaseDate_Click(object sender, RoutedEventArgs e)
        {
            // Recomputes the month comparison for the date now in dtpBaseDate. The query reads
            // DateText at run time.
            this.Cursor = Cursors.Wait;
            RefreshSheet_MonthDayMakeSum();
            this.Cursor = Cursors.Arrow;
        }
        #endregion
        

        /// <summary>
        /// Switches every grid between product rows and category rows. Both modes keep the key
        /// column name prod_cate_code2, so the pivot code and the primary-key lookups work
        /// unchanged.
        /// </summary>
        private void chkViewProdYn_Click(object sender, RoutedEventArgs e)
        {
            // The choice is saved as text, read back in InitControls, and every grid is requeried
            // in the new key mode.
            m_cfgForm.SetValue("chkViewProdYn", chkViewProdYn.IsChecked.ToString());

            RefreshSheet_Total();
        }

        /// <summary>
        /// Shows a message box listing defect types and quantities behind a double-clicked defect
        /// cell. The list is filtered by the cell's machine, process step and row key, and by the
        /// tab's current period.
        /// </summary>
        private void dataview_f_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            string sFieldName = string.Empty;

            // Only a left double-click opens the breakdown; other buttons leave the grid alone.
            if (e.ChangedButton != MouseButton.Left)
                return;

            int iIndex = dataGrid_f.GetListIndexByRowHandle(dataview_f.FocusedRowHandle);
            // The grid's visible order can differ from the table's after sorting or filtering, so
            // the focused row handle is mapped back to a list index before the DataTable row is
            // read.
            DataRow dr = m_dtTable_Faulty.Rows[iIndex];

            #region 불량상세
            sFieldName = dataGrid_f.CurrentColumn.FieldName;
            // Only the dynamic per-machine columns start with "equip"; double-clicking the name
            // column shows nothing.
            if (sFieldName.StartsWith("equip"))
            {                
                DataTable dtTable = null;
                string sSql = string.Empty;
                string sWhere = string.Empty;

                // Fault column names are "equip_{process}_{equipcode}", so after splitting on "_"
                // part 1 is the process number (orderseq 1, 2 or 3) and part 2 is the machine
                // code. An equipment code containing "_" would shift these parts.
                string[] sFName = sFieldName.Split(char.Parse("_"));
                // Example: field equip_3_12 gives orderseq 3 and machine 12.
                string sEquip = sFName[2];
                string sorderseq = sFName[1];
                // The row key is a product code in product view and a category code otherwise, and
                // the filter below is chosen to match.
                string sCate = dr["prod_cate_code2"].ToString();

                // This rebuilds the same start_dtm range as GetDayFaulty so the breakdown adds up
                // to the clicked cell; change both together.
                if (m_iRdoBtn_Faulty == 1)
                {
                    sWhere += " AND a.start_dtm BETWEEN CONCAT(LEFT(NOW(), 10), ' 00:00:00') AND CONCAT(LEFT(NOW(), 10), ' 23:59:59')";
                }
                else if (m_iRdoBtn_Faulty == 2)
                {
                    sWhere += " AND a.start_dtm BETWEEN CONCAT(DATE_FORMAT(DATE_ADD(NOW(), INTERVAL - 7 DAY), '%Y-%m-%d'), ' 00:00:00') AND CONCAT(LEFT(NOW(), 10), ' 23:59:59')";
                }
                else if (m_iRdoBtn_Faulty == 3)
                {
                    sWhere += " AND a.start_dtm BETWEEN CONCAT(DATE_FORMAT(NOW(), '%Y-%m-01'), ' 00:00:00') AND CONCAT(LAST_DAY(NOW()), ' 23:59:59')";
                }
                else if (m_iRdoBtn_Faulty == 4)
                {
                    sWhere += " AND a.start_dtm BETWEEN '" + EscapeSqlText(termDateFaulty.Text1) + " 00:00:00' AND '" + EscapeSqlText(termDateFaulty.Text2) + " 23:59:59'";
                }
                
                // Sums defect qty per defect type from prod_poor_category, ordered by type code.
                // The figures add up to the clicked cell when the period matches the grid's.
                sSql = "SELECT pc.code, pc.name, SUM(p.qty) AS qty";
                sSql += " FROM prod_result AS a";                
                sSql += " INNER JOIN prod_result_poor AS p ON a.midx = p.midx";
                sSql += " INNER JOIN prod_poor_category AS pc ON p.poor_code = pc.code";
                sSql += " INNER JOIN product_m AS b ON a.code = b.code";
                sSql += " INNER JOIN product_category2 AS c ON b.prod_cate_code2 = c.code";
                sSql += " WHERE 1 = 1";
                sSql += sWhere;

                // In product view the key column holds product_m.code rather than a category code,
                // so the filter switches to a.code.
                if (chkViewProdYn.IsChecked == true)
                {
                    // These values go into the SQL unquoted, so they must be numeric codes.
                    sSql += " AND a.code = " + sCate;                    
                }
                else
                {
                    sSql += " AND b.prod_cate_code2= " + sCate;
                }

                // The machine and step come from the column name, so the breakdown covers exactly
                // the clicked column.
                sSql += " AND a.equip_code = " + sEquip;
                sSql += " AND a.orderseq = " + sorderseq;
                sSql += " GROUP BY pc.code, pc.name";
                sSql += " ORDER BY pc.code";

                dtTable = GVar.Db.GetDataTable(sSql, true);

                if (dtTable == null)
                {
                    return;
                }

                // With no rows no message box appears, so double-clicking a 0 cell shows nothing.
                if (dtTable.Rows.Count > 0)
                {
                    string sPoorMsg = string.Empty;
                    foreach (DataRow row in dtTable.Rows)
                    {
                        if (sPoorMsg == "")
                        {
                            // Quantities are shown with group separators and no decimals; for
                            // example, 1234 prints as 'name : 1,234'.
                            sPoorMsg = row["name"].ToString() + " : " + string.Format("{0:#,##0}", double.Parse(row["qty"].ToString()));
                        }
                        else
                        {
                            // Each further defect type goes on its own line, in type-code order.
                            sPoorMsg = sPoorMsg + "\n" + row["name"].ToString() + " : " + string.Format("{0:#,##0}", double.Parse(row["qty"].ToString()));
                        }
                    }

                    if (sPoorMsg != "")
                    {
                        MessageBox.Show(sPoorMsg, "불량내역");
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Clicking a bar switches the daily grid to the term mode for that bar's day and requeries
        /// it. The other grids are not changed.
        /// </summary>
        private void dataChart1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ChartControl cc = sender as ChartControl;
            if (cc != null)
            {
                // Hit testing at the click point finds the bar, if any. A click on empty chart
                // space has no SeriesPoint and does nothing.
                ChartHitInfo hit = cc.CalcHitInfo(e.GetPosition(cc));
                if (hit.SeriesPoint != null)
                {
                    // 마우스 선택지점
                    string sData = hit.SeriesPoint.Argument.ToString();

                    // 일일생산현황 화면 재조회
                    if (sData != "")
                    {
                        // The chart argument is the 'yyyy-MM-dd' dealdate string built by the
                        // weekly query, so it converts back to a single day.
                        DateTime dateTime = Convert.ToDateTime(sData);
                        // Moving to index 4 ("기간별") runs the SelectionChanged handler, which
                        // already refreshes once; the explicit refresh below then runs again with
                        // the clicked date.
                        cmbDailyMakeSumType.SelectedIndex = 4;
                        // Date2 is set before Date1, so the term never holds a start later than
                        // its end.
                        termDailyMakeSum.SelectedDate2 = dateTime;
                        termDailyMakeSum.SelectedDate1 = dateTime;
                        this.Cursor = Cursors.Wait;
                        // This second refresh uses the date just set. For example, clicking the
                        // bar for the 12th shows output by machine from 00:00:00 to 23:59:59 on
                        // the 12th.
                        RefreshSheet_DayMakeSum();
                        this.Cursor = Cursors.Arrow;
                    }
                }
            }
        }
    }
}
