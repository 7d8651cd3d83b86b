/*
 * Builds the purchase or sales trade analysis screen. The user picks an analysis kind with a radio
 * button, sets filters (dates, office, customer, employee, product, category) and picks a display
 * style, and the screen turns all of this into one aggregated MySQL-style query whose rows feed a
 * DevExpress chart or a grid. Query, style change and analysis-kind change all go through
 * RefreshSheet_New, which calls RefreshSheetData to build the SQL and fill the shared fields
 * m_dtTable and, when comparison is on, m_dtTable2. The chart overload binds those tables to two
 * series made by the style helpers. The grid overload adds key, percentage and data_type columns
 * and merges the two tables. Checkbox states, combo indexes, print margins and the time interval
 * are read from m_cfgForm and written back to it.
 */
#pragma warning disable 0168, 1591 // 경고 표시안함

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using DevExpress.XtraPrinting;
using J3Main.ZALRORIA;
using J3Main.DbObject;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// 거래분석 차트 화면
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class DealAnalysisGraphUC : MdiChildCommon
    {
        #region 멤버필드

        /// <summary>
        /// Current analysis kind, copied from the Tag of the clicked analysis radio button. It
        /// starts at -1 so the first cate_Click never takes the "same kind" early return. The value
        /// drives the SELECT grouping in RefreshSheetData and the argument column in the refresh
        /// methods: 0–4 are date based, 8 is customer, 14 is time of day, 15 is norm, and the other
        /// kinds use a name column.
        /// </summary>
        int m_AnalysisSelectedIndex = (-1);
        /// <summary>
        /// Result of the main query. Every RefreshSheetData call replaces it, and the refresh
        /// methods then bind it to series 0 or extend it with grid columns.
        /// </summary>
        DataTable m_dtTable;
        /// <summary>
        /// Result of the comparison query. It is filled only while chkCompUse is checked; otherwise
        /// it keeps whatever an earlier comparison query left.
        /// </summary>
        DataTable m_dtTable2;
        /// <summary>
        /// m_cfgForm stores this screen's per-user values: checkbox states, combo indexes, print
        /// margins and the time interval. m_cfgGrid is the grid layout config obtained with
        /// m_cfgForm's ID.
        /// </summary>
        IConfigManager m_cfgForm, m_cfgGrid;
        /// <summary>
        /// Customer finder parameters, kept in a field so cmbOffice_SelectionChanged can change
        /// only the office code and then reassign the same object.
        /// </summary>
        CustomersFindWindow.Params m_CustParams = new CustomersFindWindow.Params("");
        /// <summary>
        /// Chooses the buy_m/buy_d or sale_m/sale_d tables, the title resource, the panel
        /// background and the permission key.
        /// </summary>
        BizMode m_bizMode = BizMode.BOTH;
        /// <summary>
        /// True until the first cate_Click, which InitControls raises itself. That first click only
        /// sets titles and formats and skips the query, so the screen opens without data.
        /// </summary>
        private bool m_Loading = true;
        #endregion

        #region 생성자
        /// <summary>
        /// The mode has to be stored before anything else because the title, the table names and
        /// the permission check all read it. The config objects are fetched here so InitControls
        /// and the closing handler can use them.
        /// </summary>
        public DealAnalysisGraphUC(BizMode _mode)
        {
            InitializeComponent();
            m_bizMode = _mode;
            // Using the mode string as the control name gives BUY and SALE instances different
            // names.
            this.Name = m_bizMode.ToString();

            // Every mode other than BUY, including BOTH, gets the second title resource.
            if (m_bizMode == BizMode.BUY)
            {
                Title = Properties.Resources.Str05567;
            }
            else
            {
                Title = Properties.Resources.Str05568;
            }

            // Form config is looked up by the class name, so both modes share one set of saved
            // values. The grid config comes from the form config's ID, so this line has to run
            // first.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }
        #endregion

        #region 폼 이벤트

        /// <summary>
        /// If InitControls returns false (LoadedCommon rejected the config), the window closes
        /// before any query runs.
        /// </summary>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                this.Close();
            }
        }

        /// <summary>
        /// Saves the form config and the grid column layout whenever the window closes.
        /// </summary>
        private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGrid_Chart.MjSaveLayout();
        }

        /// <summary>
        /// F5 runs a query and F7 prints, but only when no modifier key is held. Both go through a
        /// simulated button click, so the same handler code runs as for a mouse click.
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.F5)
            {
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    ControlsUtil.PerformClick(btnQuery);
            }
            else if (e.Key == Key.F7)
            {
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    ControlsUtil.PerformClick(btnPrint);
            }
            else
            {
                // Other keys are left unhandled and pass on to the focused control.
                return;
            }
        }

        /// <summary>
        /// Style index 2 is the grid view, which prints through the grid's own print dialog. The
        /// other styles print the chart through a maximized preview window.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (cmbStyle.SelectedIndex == 2)
            {
                MjDataGridPrintContent printDesign = new MjDataGridPrintContent();
                // The title resource is formatted with col_key's header, which cate_Click sets to
                // the text of the selected analysis kind.
                printDesign.Header.Title = string.Format(Properties.Resources.Str05541, col_key.Header);
                // The page center text shows only the main dtpDate range, even when a comparison
                // range is in use.
                printDesign.Header.CenterText = Properties.Resources.Str04545 + @" " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString() + @" )";
                printDesign.IsLandscape = true;

                dataGrid_Chart.PrintDialog(printDesign, false, null, true);
            }
            else
            {
                // Margins come from the form config, and an empty string means none were ever
                // saved, which leaves the library defaults. The right margin falls back to the
                // stored left value.
                var left = m_cfgForm.GetValue("인쇄_왼쪽여백", "");
                var right = m_cfgForm.GetValue("인쇄_오른쪽여백", left);
                var top = m_cfgForm.GetValue("인쇄_위쪽여백", "");
                var bottom = m_cfgForm.GetValue("인쇄_아래쪽여백", "");
                // Landscape defaults to true when nothing is stored.
                var landscape = bool.Parse(m_cfgForm.GetValue("인쇄_가로모드", bool.TrueString));

                // The chart title text is saved and then hidden, because it is printed in the page
                // header instead of inside the chart image.
                var sData = dataChart1.Titles[0].Content.ToString();
                // Stretch makes the chart fill the printable page area.
                dataChart1.PrintOptions = new ChartPrintOptions();
                dataChart1.PrintOptions.SizeMode = PrintSizeMode.Stretch;
                dataChart1.Titles[0].Visible = false;

                PrintableControlLink link = new PrintableControlLink(dataChart1);
                link.Landscape = landscape;
                // printHeaderTemplate is a resource of this control. It renders the HeaderData
                // object assigned as PageHeaderData.
                link.PageHeaderTemplate = (DataTemplate)FindResource("printHeaderTemplate");
                HeaderData headerData = new HeaderData();
                headerData.Title = sData;
                headerData.CenterText = Properties.Resources.Str04545 + @" " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString() + @" )";
                link.PageHeaderData = headerData;

                // Stored margins are applied only when a left margin was saved. Each stored value
                // is parsed as an int, matching what the save lines below write.
                if (left != "")
                {
                    link.Margins.Left = int.Parse(left);
                    link.Margins.Right = int.Parse(right);
                    link.Margins.Top = int.Parse(top);
                    link.Margins.Bottom = int.Parse(bottom);
                }

                // Open, save, document map and send are hidden in the preview, leaving printing
                // and page setup to the user.
                LinkPreviewModel model = new LinkPreviewModel(link);
                model.IsOpenButtonVisible = false;
                model.IsSaveButtonVisible = false;
                model.IsDocumentMapVisible = false;
                model.IsSendVisible = false;

                DocumentPreviewWindow window = new DocumentPreviewWindow();
                window.Owner = Window.GetWindow(this);
                window.Model = model;
                window.WindowState = System.Windows.WindowState.Maximized;

                // The document has to be built before the modal preview opens. ShowDialog blocks,
                // so the lines after it run only once the preview is closed.
                link.CreateDocument(true);
                window.ShowDialog();

                // Shows the chart title again, since it was hidden only for printing.
                dataChart1.Titles[0].Visible = true;

                // The orientation and margins the user chose in the preview are written back, so
                // the next print starts from them.
                m_cfgForm.SetValue("인쇄_가로모드", link.PrintingSystem.PageSettings.Landscape.ToString());
                m_cfgForm.SetValue("인쇄_왼쪽여백", link.PrintingSystem.PageMargins.Left.ToString());
                m_cfgForm.SetValue("인쇄_오른쪽여백", link.PrintingSystem.PageMargins.Right.ToString());
                m_cfgForm.SetValue("인쇄_위쪽여백", link.PrintingSystem.PageMargins.Top.ToString());
                m_cfgForm.SetValue("인쇄_아래쪽여백", link.PrintingSystem.PageMargins.Bottom.ToString());
            }
        }

        /// <summary>
        /// Style 2 refreshes the grid and the other styles refresh the first chart. With
        /// AddonSoltelio the second chart is also queried over dtpDate2, whatever the style.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            if (cmbStyle.SelectedIndex == 2)
                RefreshSheet_New(dataGrid_Chart, dtpDate);
            else
                RefreshSheet_New(dataChart1, dtpDate);

            if (GVar.ConfigDB.AddonSoltelio)
                RefreshSheet_New(dataChart2, dtpDate2);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The search box's query event reuses the query button's handler.
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Returns false only when LoadedCommon fails. Order matters here: the office combo must be
        /// filled before m_CustParams reads its SelectedValue, and the combos must be set before
        /// the cate_day click.
        /// </summary>
        private bool InitControls()
        {
            ///권한그룹 환경설정 불러오기
            if (LoadedCommon(m_cfgForm) == false) { return false; }

            // With the office-director add-on the office list is fetched with an extra argument of
            // 1. In both branches an "all" item is put on top and the login user's office is
            // preselected.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            // Index 0 of the product category combo is the "all" item. The SQL builders test
            // SelectedIndex > 0 before adding a category prefix condition.
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true), FillComboBoxUtil.TopItemType.ALL);
            // The category finder allows multiple selection at any level. Its ResultMutiCode then
            // feeds the three-level category condition in RefreshSheetData.
            CategoryFindWindow.Params paramsCtagFind = new CategoryFindWindow.Params("");
            paramsCtagFind.IsAllowMultiSelect = true;
            paramsCtagFind.IsSelectAllLevel = true;
            this.fbCategory.Parms = paramsCtagFind;

            // Style indexes are 0 for a spline line, 1 for side-by-side bars and 2 for the grid.
            // The handlers compare SelectedIndex against these numbers, so the order of these
            // items matters.
            cmbStyle.Items.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05572));
            cmbStyle.Items.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05569));
            cmbStyle.Items.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str14152));
            cmbStyle.SelectedIndex = 0;

            // cmbDataCate1 picks the measured column: 0 is d.qty, 1 is d.tot_amt and 2 is
            // d.sup_amt. Index 0 also makes the grid use quantity decimals instead of amount
            // decimals.
            cmbDataCate1.Items.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05570));
            cmbDataCate1.Items.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05571));
            cmbDataCate1.Items.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str00102));
            // The stored index is parsed with int.Parse. The SelectionChanged event fired here has
            // no removed items, so its handler does not write the value back.
            cmbDataCate1.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbDataCate1", "0"));

            // cmbDataCate2 picks the aggregate function: 0 gives SUM and 1 gives AVG.
            cmbDataCate2.Items.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str04109));
            cmbDataCate2.Items.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05573));
            cmbDataCate2.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbDataCate2", "0"));

            // Both filter checkboxes are restored from config and default to unchecked.
            chkShowNoDealCust.IsChecked = bool.Parse(m_cfgForm.GetValue("무거래업체_포함", bool.FalseString));
            chkShowHideCust.IsChecked = bool.Parse(m_cfgForm.GetValue("숨긴업체_제외", bool.FalseString));
            chkCompUse.IsChecked = bool.Parse(m_cfgForm.GetValue("비교그래프사용여부", bool.FalseString));
            // The comparison date picker is enabled only while comparison is on. chkCompUse_Click
            // keeps the two in step afterwards.
            if (chkCompUse.IsChecked == true)
            {
                dtpComp.IsEnabled = true;
            }
            else
            {
                dtpComp.IsEnabled = false;
            }

            // A non-admin user cannot change the office, so queries stay limited to the login
            // office preselected above.
            if (GVar.LoginUser.IsAdmin == false)
            {
                cmbOffice.IsEnabled = false;
            }

            // CmbUserType decides the employee column. In the employee analysis, 0 groups by the
            // customer's c.charge_code, 1 by d.charge_code and 2 by d.data_creator. The employee
            // filter uses d.charge_code for both 1 and 2.
            List<KeyValuePair<int, string>> paramUserType = new List<KeyValuePair<int, string>>();
            paramUserType.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str02132));
            paramUserType.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str04983));
            paramUserType.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str04982));

            CmbUserType.ItemsSource = paramUserType;
            CmbUserType.SelectedIndex = 0;


            // Moves the start date back to the first of its month: a 17th gives AddDays(1 - 17) =
            // AddDays(-16), which lands on the 1st.
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);

            // The spline style is applied up front so the chart already has its two series before
            // any query.
            this.Set2DSplineGraphStyle(dataChart1, "DealSeriesLine");

            //분석항목 초기 선택
            cate_day.IsChecked = true;
            // Raising Click runs cate_Click for the daily analysis. Because m_Loading is still
            // true, that handler only sets titles, formats and the analysis index and does not
            // query.
            cate_day.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

            m_CustParams = new CustomersFindWindow.Params("");
            // SelectedValue is converted through ToString and int.Parse, so the office combo must
            // already be filled above.
            m_CustParams.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            m_CustParams.BizMode = m_bizMode;
            m_CustParams.IsAllowMultiSelect = true;
            this.fbCustomersBuy.Parms = m_CustParams;
            // Two ConfigPC flags choose the product finder. The first flag gives
            // ProductDalvazoFindWindow parameters; otherwise the second flag being false gives
            // ProductFindWindow, and being true gives ProductInformalFindWindow. All of them allow
            // multi-select without the multi-quantity view, and fbProduct_GotFocus repeats the
            // same choice later.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", bool.FalseString)) == true)
            {
                ProductDalvazoFindWindow.Params pkP = new ProductDalvazoFindWindow.Params("");
                pkP.IsAllowMultiSelect = true;
                pkP.IsMultiQtyView = false;
                this.fbProduct.Parms = pkP;
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", bool.FalseString)) == false)
            {
                ProductFindWindow.Params pfP = new ProductFindWindow.Params("");
                pfP.IsAllowMultiSelect = true;
                pfP.IsMultiQtyView = false;
                this.fbProduct.Parms = pfP;
            }
            else
            {
                ProductInformalFindWindow.Params pdP = new ProductInformalFindWindow.Params("");
                pdP.IsAllowMultiSelect = true;
                pdP.IsMultiQtyView = false;
                this.fbProduct.Parms = pdP;
            }

            if (GVar.ConfigDB.AddonSoltelio)
            {
                ///통합 버전일 경우 두번째 그래프도 사용하도록 해준다.
                dpDtpDate2.Visibility = Visibility.Visible;
                // The second date range also starts on the first day of its month, in the same way
                // as dtpDate.
                dtpDate2.SelectedDate1 = dtpDate2.SelectedDate1.AddDays(1 - dtpDate2.SelectedDate1.Day);
                Set2DSplineGraphStyle(this.dataChart2, "DealSeriesLine");
            }
            else
            {
                // Without the add-on, gridMain's columns are replaced by a single star column so
                // the first chart gets the full width. The splitter and the second chart panel are
                // collapsed.
                gridMain.ColumnDefinitions.Clear();
                ColumnDefinition column1 = new ColumnDefinition();
                column1.Width = new GridLength(1, GridUnitType.Star);
                splitter1.Visibility = Visibility.Collapsed;
                dpDataChart2.Visibility = Visibility.Collapsed;

                gridMain.ColumnDefinitions.Add(column1);
            }

            // The background depends on the mode, and the grid gets view-mode styling with no
            // custom summary.
            ControlsUtil.SetDocumentPanelBackground(backPanel, m_bizMode);
            dataGrid_Chart.SetMjStyle(m_cfgGrid,
                        this,
                        MjDataGrid.MjDataGridStyle.VIEW,
                        MjDataGrid.CustomSummaryType.None,
                        true);

            return true;
        }

        /// <summary>
        /// Prepares text for a single-quoted SQL literal by doubling each backslash and then each
        /// single quote, so it's becomes it''s. A null input comes back as null. It is applied to
        /// the product and category name texts; code values are appended as they are.
        /// </summary>
        private static string EscapeSqlText(string text)
        {
            if (text == null) return text;
            return text.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Builds the same query as RefreshSheetData and binds the chart directly. It differs in a
        /// few ways: date keys always keep the year, each case sets ArgumentDataMember itself,
        /// binding continues when no rows come back, and its style switch has no case for index 2.
        /// </summary>
        private void RefreshSheet(ChartControl _chartControl, MjDateTerm _dtpDate, bool isSkipMsgBox = false)
        {
            string sql = string.Empty;
            string childsql = string.Empty;
            string SummaryType = string.Empty;
            int groupindex = 0;
            string Tsql = string.Empty;

            string header = string.Empty;
            string where = string.Empty;
            string sql2 = string.Empty;

            // The series are rebuilt for every query. Each style helper adds exactly two series,
            // which the index-0 and index-1 bindings below rely on.
            _chartControl.Diagram.Series.Clear();

            switch (cmbStyle.SelectedIndex)
            {
                case 0:
                    Set2DSplineGraphStyle(_chartControl);
                    break;
                case 1:
                    Set2DStackedBarStyle(_chartControl);
                    break;
            }

            // The norm analysis (15) needs a product. Without one the user gets a message, the
            // product finder gets focus and nothing is queried.
            if (m_AnalysisSelectedIndex == 15 && fbProduct.Code == "")
            {
                System.Windows.MessageBox.Show("[규격별] 조회 시 상품명 검색조건은 필수 입력사항입니다.");
                fbProduct.Focus();
            }
            else
            {
                // Collects the opening parentheses for the nested JOIN chain, the same way as in
                // RefreshSheetData.
                if (cmbProductCategory.SelectedIndex > 0)
                {
                    header += "(";
                }
                if (fbCategory.Code != string.Empty || fbCategory.Text != string.Empty)
                {
                    header += "(((";
                }
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    header += "(";
                }

                // The aggregate expression is always aliased sumval, which is the series
                // ValueDataMember.
                if (cmbDataCate1.SelectedIndex == 0)
                {
                    if (cmbDataCate2.SelectedIndex == 0)
                        SummaryType = " SUM(d.qty) AS sumval";
                    else
                        SummaryType = " AVG(d.qty) AS sumval";
                }
                else if (cmbDataCate1.SelectedIndex == 1)
                {
                    if (cmbDataCate2.SelectedIndex == 0)
                        SummaryType = " SUM(d.tot_amt) AS sumval";
                    else
                        SummaryType = " AVG(d.tot_amt) AS sumval";
                }
                else
                {
                    if (cmbDataCate2.SelectedIndex == 0)
                        SummaryType = " SUM(d.sup_amt) AS sumval";
                    else
                        SummaryType = " AVG(d.sup_amt) AS sumval";
                }

                // The header table s and the detail table d are joined on midx. The four opening
                // parentheses are closed by the detail, customer, product_m and product_d joins.
                if (m_bizMode == BizMode.BUY)
                {
                    childsql = " FROM " +
                               header +
                               @"((((buy_m AS s INNER JOIN buy_d AS d ON ( " +
                        " s.midx = d.midx))";
                }
                else
                {
                    childsql = " FROM " +
                               header +
                        @"((((sale_m AS s INNER JOIN sale_d AS d ON ( s.midx = d.midx))";
                }

                childsql = childsql + @" INNER JOIN customers AS c ON (s.ccode = c.code))" +
                           @" INNER JOIN product_m AS p ON (d.pcode = p.code))";

                childsql += @" INNER JOIN product_d AS pd ON pd.pcode = p.code " +
                            " AND pd.ocode = s.ocode)";

                // Limits deals to offices linked to the login office through office_x_office. Its
                // trailing parenthesis matches the one added to header.
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    childsql = childsql + @" INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " +
                               GVar.LoginUser.OfficeCode + @"))";
                }

                if (fbCategory.Code != string.Empty || fbCategory.Text != string.Empty)
                {
                    childsql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)) ";
                    childsql += " INNER JOIN product_category AS pc_cate2 ON (pc.parent_code = pc_cate2.code)) ";
                    childsql += " INNER JOIN product_category AS pc_cate1 ON (pc_cate2.parent_code = pc_cate1.code)) ";
                }

                where += " WHERE s.dealdate BETWEEN '" + string.Format("{0:yyyy-MM-dd}", _dtpDate.Text1) + "' AND '" +
                             string.Format("{0:yyyy-MM-dd}", _dtpDate.Text2) + @"'";
                // Customer filter priority: the multi-selection fragment first, then a single
                // customer code, then the chosen office.
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null)
                    {
                        where += @" AND s.ccode = " + fbCustomersBuy.Code;
                    }
                    else if (cmbOffice.SelectedIndex > 0)
                    {
                        where = where + @" AND s.ocode = " +
                             cmbOffice.SelectedValue;
                    }
                }
                else
                {
                    where += string.Format(@" AND s.ccode {0}", fbCustomersBuy.ResultMutiCode);
                }

                if (fbEmployees.Code != string.Empty)
                {
                    switch (CmbUserType.SelectedIndex)
                    {
                        case 0:
                            where = where + @" AND c.charge_code = " +
                                fbEmployees.Code;
                            break;
                        case 1:
                            where = where + @" AND d.charge_code = " +
                                fbEmployees.Code;
                            break;
                        case 2:
                            where = where + @" AND d.charge_code = " +
                                fbEmployees.Code;
                            break;
                    }
                }

                // Restricts rows to customers the login user is in charge of when the user lacks
                // the wider right. The add-on path checks charge_code only; the other path also
                // accepts charge_code2.
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                    {
                        where = where + @" AND c.charge_code = " +
                                GVar.LoginUser.UserCode;
                    }
                }
                else
                {
                    if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false) == false)
                    {
                        where = where + @" AND (c.charge_code = " +
                                GVar.LoginUser.UserCode;
                        where = where + @" OR c.charge_code2 = " +
                                GVar.LoginUser.UserCode + ")";
                    }
                }

                // For kinds other than norm the product filter applies. The norm kind instead
                // matches the product name exactly.
                if (m_AnalysisSelectedIndex != 15)
                {
                    if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                    {
                        if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                        {
                            where = where + @" AND d.pcode = " +
                                    fbProduct.Code;
                        }
                        else
                        {
                            if (fbProduct.Text != string.Empty)
                            {
                                where = where + @" AND p.name LIKE '" +
                                        EscapeSqlText(fbProduct.Text) + @"'";
                            }

                            if (cmbProductCategory.SelectedIndex > 0)
                            {
                                where = where + @" AND pc.code2 LIKE '" +
                                        cmbProductCategory.SelectedValue + @"%'";
                            }
                        }
                    }
                    else
                    {
                        where += string.Format(@" AND d.pcode  {0}", fbProduct.ResultMutiCode);
                    }

                }
                else
                {
                    where = where + " AND p.name = '" +
                                        EscapeSqlText(fbProduct.Text) + @"'";
                }

                if (chkShowHideCust.IsChecked == true)
                {
                    where += " AND c.hidden = 0";
                }

                if (fbCategory.Code != string.Empty || fbCategory.Text != string.Empty)
                {
                    if (fbCategory.ResultMutiCode == "" || fbCategory.ResultMutiCode == null)
                    {
                        if (fbCategory.Code != string.Empty && int.Parse(fbCategory.Code) > 0)
                        {
                            where += string.Format(" AND (pc_cate1.code = {0} OR pc_cate2.code = {0} OR pc.code = {0}) ", fbCategory.Code);
                        }
                        else if (fbCategory.Text != string.Empty)
                        {
                            where += string.Format(" AND (pc_cate1.name LIKE '%{0}%' OR pc_cate2.name LIKE '%{0}%' OR pc.name LIKE '%{0}%') ", EscapeSqlText(fbCategory.Text));
                        }
                    }
                    else
                    {
                        where += string.Format(" AND (pc_cate1.code  {0} OR pc_cate2.code {0} OR pc.code {0} )", fbCategory.ResultMutiCode);
                    }
                }


                sql = "";
                sql += " SELECT";

                // Each case adds its grouping column or columns, SummaryType, the FROM chain and
                // the filters, then its GROUP BY and ORDER BY.
                switch (m_AnalysisSelectedIndex)
                {
                    case 0:
                    case 2:
                        // Index 2 builds a week-of-month key with the formula described in
                        // RefreshSheetData. Index 0 keeps the raw dealdate.
                        if (m_AnalysisSelectedIndex == 2)
                            sql += @" CONCAT(DATE_FORMAT(s.dealdate, '%m'),  CONCAT('-', FLOOR((DATE_FORMAT(s.dealdate,'%d') + (DATE_FORMAT(DATE_FORMAT(s.dealdate,'%Y%m%01'),'%w')-1))/7)+1 )) AS dealdate, ";
                        else
                            sql += @" s.dealdate, ";
                        // With the add-on and a product or category filter, pcode and pname are
                        // selected so rows can be split into one series per product below.
                        if (GVar.ConfigDB.AddonSoltelio)
                        {
                            if (fbProduct.Code != string.Empty ||
                                cmbProductCategory.SelectedIndex > 0)
                            {
                                sql += @" d.pcode, d.pname, ";
                            }
                        }

                        sql += SummaryType;
                        sql = sql + childsql + where;

                        if (m_AnalysisSelectedIndex == 2)
                        {
                            sql += @" GROUP BY CONCAT(DATE_FORMAT(s.dealdate, '%m'),  CONCAT('-', FLOOR((DATE_FORMAT(s.dealdate,'%d')+(DATE_FORMAT(DATE_FORMAT(s.dealdate,'%Y%m%01'),'%w')-1))/7)+1 ))";
                            if (GVar.ConfigDB.AddonSoltelio)
                            {
                                if (fbProduct.Code != string.Empty ||
                                    cmbProductCategory.SelectedIndex > 0)
                                {
                                    sql += ", d.pcode, d.pname";
                                }
                            }
                            sql += " ORDER BY s.dealdate";
                        }
                        else
                        {
                            if (GVar.ConfigDB.AddonSoltelio)
                            {
                                if (fbProduct.Code != string.Empty ||
                                    cmbProductCategory.SelectedIndex > 0)
                                {
                                    sql += @" GROUP BY s.dealdate, d.pcode, d.pname ORDER BY s.dealdate";
                                }
                                else
                                {
                                    sql += @" GROUP BY s.dealdate ORDER BY s.dealdate";
                                }

                            }
                            else
                            {
                                sql += @" GROUP BY s.dealdate ORDER BY s.dealdate";
                            }
                        }
                        // The date-based kinds use the dealdate column as the X argument for both
                        // series.
                        _chartControl.Diagram.Series[0].ArgumentDataMember = "dealdate";
                        _chartControl.Diagram.Series[1].ArgumentDataMember = "dealdate";
                        break;
                    case 1:
                        // Turns the weekday number into a three-character day name, in the same
                        // way as in RefreshSheetData.
                        sql += @" SUBSTR(_UTF8'일요일월요일화요일수요일목요일금요일토요일', DATE_FORMAT(s.dealdate, '%w')*3+1, 3) AS dealdate, " + SummaryType;
                        if (GVar.ConfigDB.AddonSoltelio)
                        {
                            if (fbProduct.Code != string.Empty ||
                                cmbProductCategory.SelectedIndex > 0)
                            {
                                sql += ", d.pcode, d.pname";
                            }
                        }
                        sql = sql + childsql + where;

                        if (GVar.ConfigDB.AddonSoltelio)
                        {
                            if (fbProduct.Code != string.Empty ||
                                cmbProductCategory.SelectedIndex > 0)
                            {
                                sql += " GROUP BY DATE_FORMAT(s.dealdate, '%w'), d.pcode, d.pname";
                            }
                            else
                            {
                                sql += " GROUP BY DATE_FORMAT(s.dealdate, '%w')";
                            }
                        }
                        else
                        {
                            sql += " GROUP BY DATE_FORMAT(s.dealdate, '%w')";
                        }
                        sql += " ORDER BY DATE_FORMAT(s.dealdate, '%w')";

                        _chartControl.Diagram.Series[0].ArgumentDataMember = "dealdate";
                        _chartControl.Diagram.Series[1].ArgumentDataMember = "dealdate";
                        break;
                    case 3:
                        // Monthly key taken as the first seven characters of the date, year
                        // included.
                        sql += @" LEFT(s.dealdate, 7) AS dealdate, " + SummaryType;
                        if (GVar.ConfigDB.AddonSoltelio)
                        {
                            if (fbProduct.Code != string.Empty ||
                                cmbProductCategory.SelectedIndex > 0)
                            {
                                sql += ", d.pcode, d.pname";
                            }
                        }

                        sql = sql + childsql + where;
                        sql += " GROUP BY LEFT(s.dealdate, 7) ORDER BY LEFT(s.dealdate, 7)";

                        if (GVar.ConfigDB.AddonSoltelio)
                        {
                            if (fbProduct.Code != string.Empty ||
                                cmbProductCategory.SelectedIndex > 0)
                            {
                                sql += ", d.pcode, d.pname";
                            }
                        }
                        _chartControl.Diagram.Series[0].ArgumentDataMember = "dealdate";
                        _chartControl.Diagram.Series[1].ArgumentDataMember = "dealdate";
                        break;
                    case 4:
                        sql += @" LEFT(s.dealdate, 4) AS dealdate, " + SummaryType;
                        if (GVar.ConfigDB.AddonSoltelio)
                        {
                            if (fbProduct.Code != string.Empty ||
                                cmbProductCategory.SelectedIndex > 0)
                            {
                                sql += ", d.pcode, d.pname";
                            }
                        }
                        sql = sql + childsql + where;
                        sql += " GROUP BY LEFT(s.dealdate, 4) ORDER BY LEFT(s.dealdate, 4)";
                        if (GVar.ConfigDB.AddonSoltelio)
                        {
                            if (fbProduct.Code != string.Empty ||
                                cmbProductCategory.SelectedIndex > 0)
                            {
                                sql += ", d.pcode, d.pname";
                            }
                        }

                        _chartControl.Diagram.Series[0].ArgumentDataMember = "dealdate";
                        _chartControl.Diagram.Series[1].ArgumentDataMember = "dealdate";
                        break;
                    case 5:
                        // Groups by the product's own category. The pc join is added here only
                        // when the category filter has not already added it.
                        sql += @" pc.code, pc.name, " + SummaryType;
                        sql += childsql;

                        if (!childsql.Contains("product_category"))
                        {
                            sql += @" INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                        }
                        sql += where;
                        sql += " GROUP BY pc.code, pc.name ORDER BY pc.name, pc.code";

                        _chartControl.Diagram.Series[0].ArgumentDataMember = "name";
                        _chartControl.Diagram.Series[1].ArgumentDataMember = "name";
                        break;
                    case 6:
                    case 7:
                        if (m_AnalysisSelectedIndex == 6)
                        {
                            groupindex = 6;
                            SummaryType += @" , MAX(pc2.name) as name";
                        }
                        else
                        {
                            groupindex = 4;
                            SummaryType += @" , MAX(pc3.name) as name";
                        }

                        // Groups by a prefix of code2: six characters under kind 6 and four under
                        // kind 7. The group's name comes from the parent or grandparent category.
                        sql += " LEFT(pc.code2, " + groupindex + ") AS code2, " + SummaryType;
                        sql += childsql;

                        if (!childsql.Contains("product_category"))
                        {
                            sql += @" INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                        }

                        if (m_AnalysisSelectedIndex == 6)
                        {
                            sql += @" INNER JOIN product_category AS pc2 ON (pc.parent_code = pc2.code)";
                        }
                        else
                        {
                            sql += @" INNER JOIN product_category AS pc2 ON (pc.parent_code = pc2.code)";
                            sql += @" INNER JOIN product_category AS pc3 ON (pc2.parent_code = pc3.code)";
                        }

                        sql += where;
                        sql += " GROUP BY LEFT(pc.code2, " + groupindex + ") ORDER BY LEFT(pc.code2, " + groupindex + ")";

                        _chartControl.Diagram.Series[0].ArgumentDataMember = "name";
                        _chartControl.Diagram.Series[1].ArgumentDataMember = "name";
                        break;
                    case 8:
                        // With no-deal customers shown, the query starts from customers and LEFT
                        // JOINs the deal tables instead of using childsql.
                        if (chkShowNoDealCust.IsChecked == true)
                        {
                            sql += " s.ccode, c.comp_alias, " + SummaryType;
                            sql += " FROM customers AS c ";
                            if (m_bizMode == BizMode.BUY)
                            {
                                sql += " LEFT JOIN buy_m AS s ON (c.code = s.ccode) LEFT JOIN buy_d AS d ON (";
                            }
                            else
                            {
                                sql += " LEFT JOIN sale_m AS s ON (c.code = s.ccode) LEFT JOIN sale_d AS d ON (";
                            }

                            sql += " s.midx = d.midx) ";
                            sql += where;
                            sql += " GROUP BY s.ccode, c.comp_alias ORDER BY c.comp_alias, s.ccode";
                        }
                        else
                        {
                            sql += " s.ccode, c.comp_alias, " + SummaryType;
                            sql = sql + childsql + where;
                            sql += " GROUP BY s.ccode, c.comp_alias ORDER BY c.comp_alias, s.ccode";
                        }

                        _chartControl.Diagram.Series[0].ArgumentDataMember = "comp_alias";
                        _chartControl.Diagram.Series[1].ArgumentDataMember = "comp_alias";
                        break;
                    case 9:
                        sql += @" c.cust_cate_code, g.name, " + SummaryType;
                        sql += childsql;

                        sql += " INNER JOIN customer_category AS g ON (c.cust_cate_code = g.code) ";
                        sql += where;
                        sql += " GROUP BY c.cust_cate_code, g.name ORDER BY g.name, c.cust_cate_code";

                        // Binds the argument on dataChart1 rather than on the chart passed in.
                        dataChart1.Diagram.Series[0].ArgumentDataMember = "name";
                        dataChart1.Diagram.Series[1].ArgumentDataMember = "name";
                        break;
                    case 10:
                        sql += @" c.cust_cate2_code, g.name, " + SummaryType;
                        sql += childsql;

                        sql += " INNER JOIN customer_category2 AS g ON (c.cust_cate2_code = g.code) ";
                        sql += where;
                        sql += " GROUP BY c.cust_cate2_code, g.name ORDER BY g.name, c.cust_cate2_code";

                        _chartControl.Diagram.Series[0].ArgumentDataMember = "name";
                        _chartControl.Diagram.Series[1].ArgumentDataMember = "name";
                        break;
                    case 11:
                        sql += @" c.cust_cate3_code, g.name, " + SummaryType;
                        sql += childsql;

                        sql += " INNER JOIN customer_category3 AS g ON (c.cust_cate3_code = g.code) ";
                        sql += where;
                        sql += " GROUP BY c.cust_cate3_code, g.name ORDER BY g.name, c.cust_cate3_code";

                        _chartControl.Diagram.Series[0].ArgumentDataMember = "name";
                        _chartControl.Diagram.Series[1].ArgumentDataMember = "name";
                        break;
                    case 12:
                        // The employee grouping column follows CmbUserType, and the GROUP BY is
                        // kept in Tsql so it can be appended after the filters.
                        if (CmbUserType.SelectedIndex == 0)
                        {
                            sql += @" c.charge_code, u.name, " + SummaryType;
                            sql += childsql;

                            sql += " INNER JOIN employees AS u ON (c.charge_code = u.code)";
                            Tsql = " GROUP BY c.charge_code, u.name";
                        }
                        else if (CmbUserType.SelectedIndex == 1)
                        {
                            sql += @" d.charge_code, u.name, " + SummaryType;
                            sql += childsql;

                            sql += " INNER JOIN employees AS u ON (d.charge_code = u.code)";
                            Tsql = " GROUP BY d.charge_code, u.name";
                        }
                        else
                        {
                            sql += @" d.data_creator, u.name, " + SummaryType;
                            sql += childsql;

                            sql += " INNER JOIN employees AS u ON (d.data_creator = u.code)";
                            Tsql = " GROUP BY d.data_creator, u.name";
                        }

                        sql = sql + where + Tsql;

                        dataChart1.Diagram.Series[0].ArgumentDataMember = "name";
                        dataChart1.Diagram.Series[1].ArgumentDataMember = "name";
                        break;
                    case 13:
                        sql += @" d.pcode, p.name, p.norm, " + SummaryType;
                        sql += childsql;

                        sql += where;
                        sql += " GROUP BY d.pcode, p.name, p.norm ORDER BY p.name, p.norm, d.pcode";

                        _chartControl.Diagram.Series[0].ArgumentDataMember = "name";
                        _chartControl.Diagram.Series[1].ArgumentDataMember = "name";
                        break;
                    case 14:
                        // Groups by the hour the deal record was created.
                        sql += " DATE_FORMAT(s.data_created, '%H') AS ctime, " + SummaryType;
                        sql = sql + childsql + where;
                        sql += " GROUP BY DATE_FORMAT(s.data_created, '%H') ORDER BY DATE_FORMAT(s.data_created, '%H')";

                        _chartControl.Diagram.Series[0].ArgumentDataMember = "ctime";
                        _chartControl.Diagram.Series[1].ArgumentDataMember = "ctime";
                        break;
                    case 15:
                        // Norm analysis grouped within the one named product.
                        sql += @" p.norm, " + SummaryType;
                        sql = sql + childsql + where;
                        sql += " GROUP BY p.norm ORDER BY p.norm";

                        _chartControl.Diagram.Series[0].ArgumentDataMember = "norm";
                        _chartControl.Diagram.Series[1].ArgumentDataMember = "norm";
                        break;
                }

                try
                {
                    // Date kinds 0–2 pass false as GetDataTable's second argument, and all other
                    // kinds pass true.
                    if (m_AnalysisSelectedIndex < 3)
                        m_dtTable = GVar.Db.GetDataTable(sql, false, false);
                    else
                        m_dtTable = GVar.Db.GetDataTable(sql, true, false);

                    // The comparison query reuses the same SQL with the main dates replaced by
                    // dtpComp's dates, as in RefreshSheetData.
                    if (chkCompUse.IsChecked == true)
                    {
                        sql2 = sql;
                        int idx = sql2.IndexOf(_dtpDate.Text1);
                        if (idx != -1)
                        {
                            sql2 = sql2.Remove(idx, _dtpDate.Text1.Length).Insert(idx, dtpComp.Text1);
                        }
                        int idx2 = sql2.IndexOf(_dtpDate.Text2);
                        if (idx2 != -1)
                        {
                            sql2 = sql2.Remove(idx2, _dtpDate.Text2.Length).Insert(idx2, dtpComp.Text2);
                        }
                        sql2 = sql2.Replace(_dtpDate.Text1, dtpComp.Text1).Replace(_dtpDate.Text2, dtpComp.Text2);
                        if (m_AnalysisSelectedIndex < 3)
                            m_dtTable2 = GVar.Db.GetDataTable(sql2, false, false);
                        else
                            m_dtTable2 = GVar.Db.GetDataTable(sql2, true, false);
                    }
                }
                catch (Exception ex)
                {
                    GMod.ExceptionCommon(ex, true, "");
                    return;
                }

                // Shows a short notice when there are no rows, but carries on binding the empty
                // table.
                if (m_dtTable.Rows.Count.Equals(0))
                {
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
                }

                // Per-product split of date-based results, the same as in the chart overload of
                // RefreshSheet_New.
                if (GVar.ConfigDB.AddonSoltelio)
                {
                    if (fbProduct.Code != string.Empty ||
                            cmbProductCategory.SelectedIndex > 0)
                    {
                        if (m_AnalysisSelectedIndex < 5)
                        {
                            DataTable table = m_dtTable.Copy();
                            DataView dv = table.DefaultView;
                            dv.Sort = "pcode ASC";
                            table = dv.ToTable();
                            string iniData = string.Empty;
                            List<string> rowCount = new List<string>();
                            DataTable[] dt;

                            foreach (DataRow row in table.Rows)
                            {
                                if (row["pcode"].ToString() != iniData)
                                {
                                    rowCount.Add(row["pcode"].ToString());
                                    iniData = row["pcode"].ToString();
                                }
                            }

                            dt = new DataTable[rowCount.Count];

                            for (int i = 0; i < rowCount.Count; i++)
                            {
                                dt[i] = table.Clone();

                                foreach (DataRow row in table.Rows)
                                {
                                    if (rowCount[i] == row["pcode"].ToString())
                                    {
                                        dt[i].Rows.Add(row.ItemArray);
                                    }
                                }

                                if (i > 0)
                                {
                                    switch (cmbStyle.SelectedIndex)
                                    {
                                        case 0:
                                            Set2DSplineGraphStyle(_chartControl);
                                            break;
                                        case 1:
                                            Set2DStackedBarStyle(_chartControl);
                                            break;
                                    }
                                }
                                _chartControl.Diagram.Series[i].DisplayName = dt[i].Rows[0]["pname"].ToString();
                                _chartControl.Diagram.Series[i].ArgumentDataMember = "dealdate";

                                _chartControl.Diagram.Series[i].DataSource = dt[i];
                            }

                            return;
                        }
                    }
                }

                // Series 0 shows the main result. Series 1 shows the comparison result only while
                // comparison is on.
                _chartControl.Diagram.Series[0].DataSource = m_dtTable;
                if (chkCompUse.IsChecked == true)
                {
                    _chartControl.Diagram.Series[1].DataSource = m_dtTable2;
                }
            }
        }

        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
        }

        private void fbEmployees_AfterFind(object sender, bool succ)
        {
        }

        /// <summary>
        /// Ignores the event fired by the initial fill, when no item was removed. No further work
        /// follows.
        /// </summary>
        private void cmbProductCategory_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

        }

        /// <summary>
        /// Keeps the customer finder limited to the chosen office. Skips the initial selection,
        /// which has no removed items.
        /// </summary>
        private void cmbOffice_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // Unboxes SelectedValue directly, so the combo's values must be boxed ints.
            int ocode = (int)cmbOffice.SelectedValue;
            m_CustParams.Ocode = ocode;
            this.fbCustomersBuy.Parms = m_CustParams;
        }

        private void cmbStoreHouses_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
        }

        /// <summary>
        /// Closes the screen right after rendering if the user lacks view-or-use permission for
        /// this screen and mode.
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            //사용 권한 체크
            if (GVar.Auth.CheckAuth(this.GetType().Name, m_bizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                Close();
                return;
            }

            // Focus goes to the main date range so the user can type dates at once.
            dtpDate.Focus();
        }

        /// <summary>
        /// Saves the no-deal-customer option whenever it is clicked; a null IsChecked is not saved.
        /// </summary>
        private void chkShowNoDealCust_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chk = sender as CheckBox;
            if (chk.IsChecked != null)
                m_cfgForm.SetValue("무거래업체_포함", chk.IsChecked.ToString());
        }

        /// <summary>
        /// Saves the hidden-customer exclusion option in the same way as the no-deal option.
        /// </summary>
        private void chkShowHideCust_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chk = sender as CheckBox;
            if (chk.IsChecked != null)
                m_cfgForm.SetValue("숨긴업체_제외", chk.IsChecked.ToString());
        }

        /// <summary>
        /// Switches the analysis kind. It retitles both charts and the grid key column, sets the
        /// axis label formats and, except during InitControls, queries again.
        /// </summary>
        private void cate_Click(object sender, RoutedEventArgs e)
        {
            // The Tag must parse as an int. Clicking the kind that is already selected does
            // nothing, so the same kind is not queried twice.
            if (m_AnalysisSelectedIndex == int.Parse(((RadioButton)sender).Tag.ToString()))
                return;

            // Purchase and sale use different title resources. BOTH matches neither branch and
            // keeps the current title.
            if (m_bizMode == BizMode.BUY)
            {
                dataChart1.Titles[0].Content = string.Format(Properties.Resources.Str05542, ((RadioButton)sender).Content);
            }
            else if (m_bizMode == BizMode.SALE)
            {
                dataChart1.Titles[0].Content = string.Format(Properties.Resources.Str05541, ((RadioButton)sender).Content);
            }
            xTitle.Content = ((RadioButton)sender).Content;
            // The grid key column's header follows the chosen kind, and btnPrint_Click reuses it
            // in the print title.
            col_key.Header = ((RadioButton)sender).Content;
            m_AnalysisSelectedIndex = int.Parse(((RadioButton)sender).Tag.ToString());

            // Only the date kinds 0–4 change the X label pattern and the key column editor. Other
            // kinds keep what was last set.
            if (m_AnalysisSelectedIndex >= 0 && m_AnalysisSelectedIndex < 5)
            {
                string sStringFormat = string.Empty;

                // 0 shows month-day, 3 shows year-month and 4 uses a resource pattern. Kinds 1 and
                // 2 leave the pattern empty because their keys are day names or "MM-n" text.
                switch (m_AnalysisSelectedIndex)
                {
                    case 0:
                        sStringFormat = "{A:MM-dd}";
                        break;
                    case 3:
                        sStringFormat = "{A:yyyy-MM}";
                        break;
                    case 4:
                        sStringFormat = Properties.Resources.Str05518;
                        break;

                }

                XYDiagram2D diagram2D = (XYDiagram2D)this.dataChart1.Diagram;
                diagram2D.ActualAxisX.ActualLabel.TextPattern = sStringFormat;
                // An empty pattern removes the date editor. Otherwise the chart pattern is cut
                // down to a plain format, for example {A:MM-dd} becomes MM-dd for the grid column.
                if (sStringFormat == string.Empty)
                    col_key.EditSettings = null;
                else
                    col_key.EditSettings = new DevExpress.Xpf.Editors.Settings.DateEditSettings()
                    {
                        DisplayFormat = sStringFormat.Replace("{", "").Replace("}", "").Replace("A:", ""),
                        MaskType = DevExpress.Xpf.Editors.MaskType.DateTime
                    };
            }
            // The Y axis always shows the number of quantity decimals set in ConfigDB, for every
            // measure.
            XYDiagram2D diagram2DAxisY = (XYDiagram2D)this.dataChart1.Diagram;
            diagram2DAxisY.ActualAxisY.ActualLabel.TextPattern = "{V:n" + GVar.ConfigDB.OptQtyDecNum + "}";

            // The second chart copies the title, the X axis title and the X label pattern of the
            // first.
            if (GVar.ConfigDB.AddonSoltelio)
            {
                dataChart2.Titles[0].Content = dataChart1.Titles[0].Content;
                xTitle2.Content = xTitle.Content;
                XYDiagram2D diagram2D_2 = (XYDiagram2D)this.dataChart2.Diagram;
                diagram2D_2.ActualAxisX.ActualLabel.TextPattern = diagram2DAxisY.ActualAxisX.ActualLabel.TextPattern;
            }
            // The click raised by InitControls ends here, so the screen opens with an empty chart.
            if (m_Loading == true)
            {
                m_Loading = false;
                return;
            }
            // Queries again with the current style, and also queries the second chart when the
            // add-on is present.
            if (cmbStyle.SelectedIndex == 2)
                RefreshSheet_New(dataGrid_Chart, dtpDate);
            else
                RefreshSheet_New(dataChart1, dtpDate);

            if (GVar.ConfigDB.AddonSoltelio)
                RefreshSheet_New(dataChart2, dtpDate2);

            // Norm analysis filters on one exact product name, so the product finder is switched
            // to single selection for it.
            if (m_AnalysisSelectedIndex == 15)
            {
                fbProduct.Parms.IsAllowMultiSelect = false;
            }
            else
            {
                fbProduct.Parms.IsAllowMultiSelect = true;
            }
        }

        /// <summary>
        /// Switching style shows the grid or the first chart and queries again into the visible
        /// one.
        /// </summary>
        private void cmbStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the event fired when InitControls sets the first index, since it has no
            // removed items, so no query runs at startup.
            if (e.RemovedItems.Count == 0) return;

            if (cmbStyle.SelectedIndex == 2)
            {
                dataGrid_Chart.Visibility = Visibility.Visible;
                dataChart1.Visibility = Visibility.Collapsed;
            }
            else
            {
                dataGrid_Chart.Visibility = Visibility.Collapsed;
                dataChart1.Visibility = Visibility.Visible;
            }

            if (cmbStyle.SelectedIndex == 2)
                RefreshSheet_New(dataGrid_Chart, dtpDate);
            else
                RefreshSheet_New(dataChart1, dtpDate);

            if (GVar.ConfigDB.AddonSoltelio)
                RefreshSheet_New(dataChart2, dtpDate2);
        }

        /// <summary>
        /// Adds two identical spline series: index 0 for the main result and index 1 for the
        /// comparison result. Callers clear the series first, so the chart ends up with exactly two
        /// series per call.
        /// </summary>
        private void Set2DSplineGraphStyle(ChartControl _chartControl, string sName = "DealSeriesLine")
        {
            // Create Spline series #1.
            SplineSeries2D firstSeries = new SplineSeries2D(); //DealSeriesLine
            firstSeries.Name = "DealSeriesLine";
            firstSeries.MarkerSize = 15;
            firstSeries.MarkerVisible = true;
            // sumval is the alias every SummaryType gives to the aggregate column.
            firstSeries.ValueDataMember = "sumval";
            firstSeries.LineTension = 0.3;
            firstSeries.MarkerModel = new CircleMarker2DModel();
            firstSeries.Label = new SeriesLabel();
            firstSeries.Label.ConnectorVisible = true;
            firstSeries.Label.ResolveOverlappingMode = ResolveOverlappingMode.Default;
            // Point labels use the quantity decimals from ConfigDB; with 2 the pattern becomes
            // {V:n2}.
            firstSeries.Label.TextPattern = "{V:n" + GVar.ConfigDB.OptQtyDecNum + "}";
            firstSeries.LabelsVisibility = true;
            firstSeries.PointAnimation = new Marker2DSlideFromLeftBottomCornerAnimation();
            _chartControl.Diagram.Series.Add(firstSeries);

            // Create Spline series #2.
            SplineSeries2D secondSeries = new SplineSeries2D(); //DealSeriesLine
            secondSeries.Name = "DealSeriesLine";
            secondSeries.MarkerSize = 15;
            secondSeries.MarkerVisible = true;
            secondSeries.ValueDataMember = "sumval";
            secondSeries.LineTension = 0.3;
            secondSeries.MarkerModel = new CircleMarker2DModel();
            secondSeries.Label = new SeriesLabel();
            secondSeries.Label.ConnectorVisible = true;
            secondSeries.Label.ResolveOverlappingMode = ResolveOverlappingMode.Default;
            secondSeries.Label.TextPattern = "{V:n" + GVar.ConfigDB.OptQtyDecNum + "}";
            secondSeries.LabelsVisibility = true;
            secondSeries.PointAnimation = new Marker2DSlideFromLeftBottomCornerAnimation();
            _chartControl.Diagram.Series.Add(secondSeries);


        }

        /// <summary>
        /// Adds two side-by-side bar series in the same index roles as the spline helper. The bars
        /// have transparent models and labels set 20 units from the bar.
        /// </summary>
        private void Set2DStackedBarStyle(ChartControl _chartControl)
        {
            BarSideBySideSeries2D firstSeries = new BarSideBySideSeries2D();
            firstSeries.Name = "DealSeriesStack";
            firstSeries.ValueDataMember = "sumval";
            firstSeries.Model = new TransparentBar2DModel();
            firstSeries.Label = new SeriesLabel();
            firstSeries.Label.Indent = 20;
            firstSeries.Label.ConnectorThickness = 1;
            firstSeries.Label.ResolveOverlappingMode = ResolveOverlappingMode.Default;
            firstSeries.Label.TextPattern = "{V:n" + GVar.ConfigDB.OptQtyDecNum + "}";
            firstSeries.LabelsVisibility = true;
            firstSeries.PointAnimation = new Bar2DFadeInAnimation();

            BarSideBySideSeries2D secondSeries = new BarSideBySideSeries2D();
            secondSeries.Name = "DealSeriesStack2";
            secondSeries.ValueDataMember = "sumval";
            secondSeries.Model = new TransparentBar2DModel();
            secondSeries.Label = new SeriesLabel();
            secondSeries.Label.Indent = 20;
            secondSeries.Label.ConnectorThickness = 1;
            secondSeries.Label.ResolveOverlappingMode = ResolveOverlappingMode.Default;
            secondSeries.Label.TextPattern = "{V:n" + GVar.ConfigDB.OptQtyDecNum + "}";
            secondSeries.LabelsVisibility = true;
            secondSeries.PointAnimation = new Bar2DFadeInAnimation();

            // Both series are added only after they are fully configured, keeping main at index 0
            // and comparison at index 1.
            _chartControl.Diagram.Series.Add(firstSeries);
            _chartControl.Diagram.Series.Add(secondSeries);
        }

        /// <summary>
        /// Lets the user pick a product category in a popup. The result is stored as the product
        /// category combo's value.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow productPopUp = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            productPopUp.Owner = this.Owner;

            if (productPopUp.ShowDialog() == true)
            {
                // This value is later used as the code2 prefix in the pc.code2 LIKE condition.
                cmbProductCategory.SelectedValue = productPopUp.Code2_Sub_Result;

                // Clears the charts so data from the old filter is not shown as if it were
                // current.
                dataChart1.Diagram.Series.Clear();
                if (GVar.ConfigDB.AddonSoltelio)
                {
                    dataChart2.Diagram.Series.Clear();
                }
            }
        }

        /// <summary>
        /// Applies the product finder choice from the ConfigPC flags again, in case they changed
        /// after InitControls. It compares Parms.ToString() with nested type names of the form
        /// Outer+Params.
        /// </summary>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", bool.FalseString)) == true)
            {
                if (this.fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" ||
                    this.fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductDalvazoFindWindow.Params pkP = new ProductDalvazoFindWindow.Params("");
                    pkP.IsAllowMultiSelect = true;
                    pkP.IsMultiQtyView = false;
                    this.fbProduct.Parms = pkP;
                }
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", bool.FalseString)) == false)
            {
                if (this.fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" ||
                    this.fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductFindWindow.Params pfP = new ProductFindWindow.Params("");
                    pfP.IsAllowMultiSelect = true;
                    pfP.IsMultiQtyView = false;
                    this.fbProduct.Parms = pfP;
                }
            }
            else
            {
                if (this.fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" ||
                    this.fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductInformalFindWindow.Params pdP = new ProductInformalFindWindow.Params("");
                    pdP.IsAllowMultiSelect = true;
                    pdP.IsMultiQtyView = false;
                    this.fbProduct.Parms = pdP;
                }
            }
        }

        /// <summary>
        /// A new product choice clears only the first chart until the next query.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            dataChart1.Diagram.Series.Clear();
        }

        /// <summary>
        /// Opens the settings window with the shared form config. Settings it stores, such as the
        /// time interval, are read on the next query.
        /// </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            DealAnalysisGraphSettingWindow dc = new DealAnalysisGraphSettingWindow(m_cfgForm);
            dc.Owner = Window.GetWindow(this);
            bool? rst = dc.ShowDialog();
        }

        /// <summary>
        /// Saves the measure choice. The guard skips the event raised while InitControls restores
        /// the value.
        /// </summary>
        private void cmbDataCate1_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            m_cfgForm.SetValue("cmbDataCate1", cmbDataCate1.SelectedIndex.ToString());
        }

        /// <summary>
        /// Saves the SUM or AVG choice, with the same startup guard as the measure combo.
        /// </summary>
        private void cmbDataCate2_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            m_cfgForm.SetValue("cmbDataCate2", cmbDataCate2.SelectedIndex.ToString());
        }

        /// <summary>
        /// Enables the comparison date picker to match the checkbox and saves the state.
        /// </summary>
        private void chkCompUse_Click(object sender, RoutedEventArgs e)
        {
            if (chkCompUse.IsChecked == true)
            {
                dtpComp.IsEnabled = true;
            }
            else
            {
                dtpComp.IsEnabled = false;
            }

            CheckBox chk = sender as CheckBox;
            if (chk.IsChecked != null)
                m_cfgForm.SetValue("비교그래프사용여부", chk.IsChecked.ToString());
        }

        /// <summary>
        /// Rebuilds the chart's two series for the current style, fetches data through
        /// RefreshSheetData and binds series 0 to the main result and series 1 to the comparison
        /// result. With the add-on and a product or category filter, the date kinds get one series
        /// per product instead.
        /// </summary>
        private void RefreshSheet_New(ChartControl _chartControl, MjDateTerm _dtpDate, bool isSkipMsgBox = false)
        {
            _chartControl.Diagram.Series.Clear();
            if (chkCompUse.IsChecked == true)
            {
                // When comparison is on, every kind except yearly (4) refuses a main or comparison
                // range longer than 365 days, because day and month keys then drop the year. For
                // example, the 1st of January to the 2nd of January a year later spans 366 days
                // and is refused.
                if (m_AnalysisSelectedIndex != 4 && ((Math.Abs((dtpDate.SelectedDate1 - dtpDate.SelectedDate2).TotalDays) > 365) || (Math.Abs((dtpComp.SelectedDate1 - dtpComp.SelectedDate2).TotalDays) > 365)))
                {
                    System.Windows.MessageBox.Show("비교그래프는 최대 1년만 조회가능합니다.");
                    return;
                }
            }

            // Grid style (2) also gets bar series here, because the second chart is refreshed in
            // every style.
            switch (cmbStyle.SelectedIndex)
            {
                case 0:
                    Set2DSplineGraphStyle(_chartControl);
                    break;
                case 1:
                case 2:
                    Set2DStackedBarStyle(_chartControl);
                    break;
            }

            // A false result (norm without a product, a database error or no rows) leaves the
            // freshly built series without data.
            if (!RefreshSheetData(_dtpDate, isSkipMsgBox))
                return;

            // The argument column matches the grouping column chosen in RefreshSheetData. All
            // kinds not listed here select a column named name.
            switch (m_AnalysisSelectedIndex)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                    _chartControl.Diagram.Series[0].ArgumentDataMember = "dealdate";
                    _chartControl.Diagram.Series[1].ArgumentDataMember = "dealdate";
                    break;
                case 8:
                    _chartControl.Diagram.Series[0].ArgumentDataMember = "comp_alias";
                    _chartControl.Diagram.Series[1].ArgumentDataMember = "comp_alias";
                    break;
                case 14:
                    _chartControl.Diagram.Series[0].ArgumentDataMember = "ctime";
                    _chartControl.Diagram.Series[1].ArgumentDataMember = "ctime";
                    break;
                case 15:
                    _chartControl.Diagram.Series[0].ArgumentDataMember = "norm";
                    _chartControl.Diagram.Series[1].ArgumentDataMember = "norm";
                    break;
                default:
                    _chartControl.Diagram.Series[0].ArgumentDataMember = "name";
                    _chartControl.Diagram.Series[1].ArgumentDataMember = "name";
                    break;
            }

            // Splits date-based results into one series per product when the add-on is present and
            // a product or category filter is set. In that case RefreshSheetData selects pcode and
            // pname.
            if (GVar.ConfigDB.AddonSoltelio)
            {
                if (fbProduct.Code != string.Empty ||
                                cmbProductCategory.SelectedIndex > 0)
                {
                    if (m_AnalysisSelectedIndex < 5)
                    {
                        // Sorting a copy by pcode puts equal codes next to each other, so watching
                        // for a change finds the distinct codes. Rows with pcode 7, 7, 9 give the
                        // list [7, 9].
                        DataTable table = m_dtTable.Copy();
                        DataView dv = table.DefaultView;
                        dv.Sort = "pcode ASC";
                        table = dv.ToTable();
                        string iniData = string.Empty;
                        List<string> rowCount = new List<string>();
                        DataTable[] dt;

                        foreach (DataRow row in table.Rows)
                        {
                            if (row["pcode"].ToString() != iniData)
                            {
                                rowCount.Add(row["pcode"].ToString());
                                iniData = row["pcode"].ToString();
                            }
                        }

                        // One table per distinct product, each cloned from the sorted table so the
                        // columns match.
                        dt = new DataTable[rowCount.Count];

                        for (int i = 0; i < rowCount.Count; i++)
                        {
                            dt[i] = table.Clone();

                            foreach (DataRow row in table.Rows)
                            {
                                if (rowCount[i] == row["pcode"].ToString())
                                {
                                    dt[i].Rows.Add(row.ItemArray);
                                }
                            }

                            // Each style call adds two more series, so after product i the chart
                            // has 2(i+1) series and Series[i] always exists. Three products end
                            // with six series, of which 0–2 are bound.
                            if (i > 0)
                            {
                                switch (cmbStyle.SelectedIndex)
                                {
                                    case 0:
                                        Set2DSplineGraphStyle(_chartControl);
                                        break;
                                    case 1:
                                    case 2:
                                        Set2DStackedBarStyle(_chartControl);
                                        break;
                                }
                            }
                            // Each series is named after the first row's pname. The argument is
                            // dealdate because only date kinds reach this point.
                            _chartControl.Diagram.Series[i].DisplayName = dt[i].Rows[0]["pname"].ToString();
                            _chartControl.Diagram.Series[i].ArgumentDataMember = "dealdate";

                            _chartControl.Diagram.Series[i].DataSource = dt[i];
                        }

                        // Returns before the comparison binding, so m_dtTable2 is not shown in
                        // per-product mode.
                        return;
                    }
                }
            }

            // Series 1 gets data only while comparison is on; otherwise it stays without a data
            // source.
            _chartControl.Diagram.Series[0].DataSource = m_dtTable;
            if (chkCompUse.IsChecked == true)
            {
                _chartControl.Diagram.Series[1].DataSource = m_dtTable2;
            }
        }

        /// <summary>
        /// Shows the result as a table. It adds a key column copied from the grouping column, a
        /// percentage of the largest sumval and a data_type flag, then merges the comparison rows
        /// into one table sorted by key.
        /// </summary>
        private void RefreshSheet_New(MjDataGrid _grid, MjDateTerm _dtpDate, bool isSkipMsgBox = false)
        {
            // Clears the grid first, so a failed or empty query leaves it blank.
            _grid.ItemsSource = null;

            if (!RefreshSheetData(_dtpDate, isSkipMsgBox))
                return;

            bool isDuplication = chkCompUse.IsChecked == true ? true : false;
            // The key column takes the type of the source column: DateTime for raw daily dates,
            // text for the built keys. The sort below depends on that type.
            switch (m_AnalysisSelectedIndex)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                    m_dtTable.Columns.Add("key", m_dtTable.Columns["dealdate"].DataType);
                    if (isDuplication == true)
                        m_dtTable2.Columns.Add("key", m_dtTable2.Columns["dealdate"].DataType);
                    break;
                case 8:
                    m_dtTable.Columns.Add("key", m_dtTable.Columns["comp_alias"].DataType);
                    if (isDuplication == true)
                        m_dtTable2.Columns.Add("key", m_dtTable2.Columns["comp_alias"].DataType);
                    break;
                case 14:
                    m_dtTable.Columns.Add("key", m_dtTable.Columns["ctime"].DataType);
                    if (isDuplication == true)
                        m_dtTable2.Columns.Add("key", m_dtTable2.Columns["ctime"].DataType);
                    break;
                case 15:
                    m_dtTable.Columns.Add("key", m_dtTable.Columns["norm"].DataType);
                    if (isDuplication == true)
                        m_dtTable2.Columns.Add("key", m_dtTable2.Columns["norm"].DataType);
                    break;
                default:
                    m_dtTable.Columns.Add("key", m_dtTable.Columns["name"].DataType);
                    if (isDuplication == true)
                        m_dtTable2.Columns.Add("key", m_dtTable2.Columns["name"].DataType);
                    break;
            }

            // Both tables get the same added columns, so comparison rows can later be imported
            // into a copy of the main table.
            m_dtTable.Columns.Add("sumval_percent", typeof(double));
            m_dtTable.Columns.Add("data_type", typeof(int));
            if (isDuplication == true)
            {
                m_dtTable2.Columns.Add("sumval_percent", typeof(double));
                m_dtTable2.Columns.Add("data_type", typeof(int));
            }

            // One maximum is taken over both tables so both share one percentage scale. With a
            // main maximum of 200 and a comparison maximum of 250, a row of 50 shows 20.
            double maxValue = 0;

            // Field<double> needs the sumval values to be stored as doubles. An empty table leaves
            // the maximum at 0.
            if (m_dtTable.Rows.Count > 0)
                maxValue = m_dtTable.AsEnumerable().Select(row => row.Field<double>("sumval")).Max();
            if (isDuplication == true)
            {
                double maxValueDup = 0;
                if (m_dtTable2.Rows.Count > 0)
                    maxValueDup = m_dtTable2.AsEnumerable().Select(row => row.Field<double>("sumval")).Max();
                if (maxValueDup > maxValue)
                    maxValue = maxValueDup;
            }


            for (int row = 0; row < m_dtTable.Rows.Count; row++)
            {
                DataRow dataRow = m_dtTable.Rows[row];
                switch (m_AnalysisSelectedIndex)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                        dataRow["key"] = dataRow["dealdate"];
                        break;
                    case 8:
                        dataRow["key"] = dataRow["comp_alias"];
                        break;
                    case 14:
                        dataRow["key"] = dataRow["ctime"];
                        break;
                    case 15:
                        dataRow["key"] = dataRow["norm"];
                        break;
                    default:
                        dataRow["key"] = dataRow["name"];
                        break;
                }
                // Percentage of the shared maximum, for example 50 out of 200 gives 25.
                dataRow["sumval_percent"] = ((GMod.ConvertToDouble(dataRow["sumval"]) / maxValue) * 100);
                // data_type 0 marks main rows and 1 marks comparison rows, so the grid can tell
                // them apart after the merge.
                dataRow["data_type"] = 0;
            }
            if (isDuplication == true)
            {
                for (int row = 0; row < m_dtTable2.Rows.Count; row++)
                {
                    DataRow dataRow = m_dtTable2.Rows[row];
                    switch (m_AnalysisSelectedIndex)
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                            dataRow["key"] = dataRow["dealdate"];
                            break;
                        case 8:
                            dataRow["key"] = dataRow["comp_alias"];
                            break;
                        case 14:
                            dataRow["key"] = dataRow["ctime"];
                            break;
                        case 15:
                            dataRow["key"] = dataRow["norm"];
                            break;
                        default:
                            dataRow["key"] = dataRow["name"];
                            break;
                    }
                    dataRow["sumval_percent"] = ((GMod.ConvertToDouble(dataRow["sumval"]) / maxValue) * 100);
                    dataRow["data_type"] = 1;
                }
            }

            // Copying keeps m_dtTable as it is while the comparison rows are added to the merged
            // table.
            DataTable connectTable = m_dtTable.Copy();

            if (isDuplication == true)
            {
                for (int row = 0; row < m_dtTable2.Rows.Count; row++)
                {
                    DataRow dataRow = m_dtTable2.Rows[row];
                    connectTable.ImportRow(dataRow);
                }

                if (connectTable.Rows.Count > 0)
                {
                    // Sorting interleaves the two periods by key. LINQ's OrderBy is stable, so
                    // with equal keys the main row stays before the comparison row.
                    // CopyToDataTable throws on an empty sequence, which is why the row-count
                    // check comes first.
                    if (connectTable.Columns["key"].DataType == typeof(DateTime))
                        connectTable = connectTable.AsEnumerable().OrderBy(row => row.Field<DateTime>("key")).CopyToDataTable();
                    else
                        connectTable = connectTable.AsEnumerable().OrderBy(row => row.Field<string>("key")).CopyToDataTable();


                }
            }

            _grid.ItemsSource = connectTable;
            // A quantity measure gets the quantity decimals from ConfigDB; amount measures get the
            // amount decimals.
            if(cmbDataCate1.SelectedIndex == 0)
                _grid.SetColumnTypeNumber("sumval", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            else
                _grid.SetColumnTypeNumber("sumval", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
        }

        /// <summary>
        /// Builds the SELECT from the current filters and analysis kind and runs it into m_dtTable.
        /// It also runs the comparison version into m_dtTable2 when chkCompUse is checked. It
        /// returns true only when the main query returned rows, and both refresh methods bind
        /// nothing on false. _dtpDate is the main range (dtpDate or dtpDate2), while dtpComp is
        /// always read directly.
        /// </summary>
        private bool RefreshSheetData(MjDateTerm _dtpDate, bool isSkipMsgBox = false)
        {
            string sql = string.Empty;
            string childsql = string.Empty;
            string SummaryType = string.Empty;
            int groupindex = 0;
            string Tsql = string.Empty;

            string header = string.Empty;
            string where = string.Empty;
            string sql2 = string.Empty;

            // The norm kind (15) needs a product name. Without one the method shows a message,
            // focuses the finder and returns false before any SQL is built.
            if (m_AnalysisSelectedIndex == 15 && fbProduct.Code == "")
            {
                System.Windows.MessageBox.Show("[규격별] 조회 시 상품명 검색조건은 필수 입력사항입니다.");
                fbProduct.Focus();
                return false;
            }
            else
            {
                // Each JOIN in the FROM chain is wrapped in nested parentheses, so header collects
                // the opening ones needed by optional joins. The office add-on adds one closed by
                // the office_x_office join, and the category finder adds three closed by the three
                // category joins.
                if (cmbProductCategory.SelectedIndex > 0)
                {
                    header += "(";
                }
                if (fbCategory.Code != string.Empty || fbCategory.Text != string.Empty)
                {
                    header += "(((";
                }
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    header += "(";
                }

                // The measure comes from cmbDataCate1 and the function from cmbDataCate2, always
                // aliased sumval. Indexes 1 and 1 give AVG(d.tot_amt) AS sumval.
                if (cmbDataCate1.SelectedIndex == 0)
                {
                    if (cmbDataCate2.SelectedIndex == 0)
                        SummaryType = " SUM(d.qty) AS sumval";
                    else
                        SummaryType = " AVG(d.qty) AS sumval";
                }
                else if (cmbDataCate1.SelectedIndex == 1)
                {
                    if (cmbDataCate2.SelectedIndex == 0)
                        SummaryType = " SUM(d.tot_amt) AS sumval";
                    else
                        SummaryType = " AVG(d.tot_amt) AS sumval";
                }
                else
                {
                    if (cmbDataCate2.SelectedIndex == 0)
                        SummaryType = " SUM(d.sup_amt) AS sumval";
                    else
                        SummaryType = " AVG(d.sup_amt) AS sumval";
                }

                // Header table s and detail table d are joined on midx. The four opening
                // parentheses are closed by the detail, customer, product_m and product_d joins.
                if (m_bizMode == BizMode.BUY)
                {
                    childsql = " FROM " +
                               header +
                               @"((((buy_m AS s INNER JOIN buy_d AS d ON ( " +
                        " s.midx = d.midx))";
                }
                else
                {
                    childsql = " FROM " +
                               header +
                        @"((((sale_m AS s INNER JOIN sale_d AS d ON ( s.midx = d.midx))";
                }

                // Customers (c) and product master (p) are always joined, because the filters and
                // several groupings use their columns.
                childsql = childsql + @" INNER JOIN customers AS c ON (s.ccode = c.code))" +
                           @" INNER JOIN product_m AS p ON (d.pcode = p.code))";

                // product_d is matched on both the product and the deal's office, so only products
                // with a row for that office are counted.
                childsql += @" INNER JOIN product_d AS pd ON pd.pcode = p.code " +
                            " AND pd.ocode = s.ocode)";

                // With the office-director add-on, deals are limited to offices that
                // office_x_office lists under the login office.
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    childsql = childsql + @" INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " +
                               GVar.LoginUser.OfficeCode + @"))";
                }

                // Joins the product's category (pc), its parent (pc_cate2) and its grandparent
                // (pc_cate1). As inner joins, they keep only products whose category has two
                // ancestor levels.
                if (fbCategory.Code != string.Empty || fbCategory.Text != string.Empty)
                {
                    childsql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)) ";
                    childsql += " INNER JOIN product_category AS pc_cate2 ON (pc.parent_code = pc_cate2.code)) ";
                    childsql += " INNER JOIN product_category AS pc_cate1 ON (pc_cate2.parent_code = pc_cate1.code)) ";
                }

                where += " WHERE s.dealdate BETWEEN '" + string.Format("{0:yyyy-MM-dd}", _dtpDate.Text1) + "' AND '" +
                             string.Format("{0:yyyy-MM-dd}", _dtpDate.Text2) + @"'";
                // Customer filter priority: the multi-selection fragment, then one customer code,
                // then the chosen office (index 0 is all). ResultMutiCode is appended straight
                // after the column, so it carries its own comparison.
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null)
                    {
                        where += @" AND s.ccode = " + fbCustomersBuy.Code;
                    }
                    else if (cmbOffice.SelectedIndex > 0)
                    {
                        where = where + @" AND s.ocode = " +
                             cmbOffice.SelectedValue;
                    }
                }
                else
                {
                    where += string.Format(@" AND s.ccode {0}", fbCustomersBuy.ResultMutiCode);
                }

                // Employee filter, applied only when an employee is chosen. Type 0 filters on the
                // customer's person in charge, types 1 and 2 on the detail's.
                if (fbEmployees.Code != string.Empty)
                {
                    switch (CmbUserType.SelectedIndex)
                    {
                        case 0:
                            where = where + @" AND c.charge_code = " +
                                fbEmployees.Code;
                            break;
                        case 1:
                            where = where + @" AND d.charge_code = " +
                                fbEmployees.Code;
                            break;
                        case 2:
                            where = where + @" AND d.charge_code = " +
                                fbEmployees.Code;
                            break;
                    }
                }

                // Visibility limit. On the add-on path, users without the total-customer right see
                // only customers whose charge_code is theirs. Otherwise, users without the
                // authority key see customers where they are charge_code or charge_code2.
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                    {
                        where = where + @" AND c.charge_code = " +
                                GVar.LoginUser.UserCode;
                    }
                }
                else
                {
                    if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false) == false)
                    {
                        where = where + @" AND (c.charge_code = " +
                                GVar.LoginUser.UserCode;
                        where = where + @" OR c.charge_code2 = " +
                                GVar.LoginUser.UserCode + ")";
                    }
                }

                // For kinds other than norm: the multi-selection first, then a positive product
                // code, else the name text and the category prefix. The norm kind filters on the
                // exact product name instead.
                if (m_AnalysisSelectedIndex != 15)
                {
                    if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                    {
                        // A non-empty Code must be numeric, since it goes through int.Parse.
                        if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                        {
                            where = where + @" AND d.pcode = " +
                                    fbProduct.Code;
                        }
                        else
                        {
                            // No wildcards are added, so the name must match whole unless the user
                            // typed % or _ in it.
                            if (fbProduct.Text != string.Empty)
                            {
                                where = where + @" AND p.name LIKE '" +
                                        EscapeSqlText(fbProduct.Text) + @"'";
                            }

                            // The combo value is a code2 prefix: a value of 0102 matches every
                            // pc.code2 starting with 0102.
                            if (cmbProductCategory.SelectedIndex > 0)
                            {
                                where = where + @" AND pc.code2 LIKE '" +
                                        cmbProductCategory.SelectedValue + @"%'";
                            }
                        }
                    }
                    else
                    {
                        where += string.Format(@" AND d.pcode  {0}", fbProduct.ResultMutiCode);
                    }
                }
                else
                {
                    where = where + " AND p.name = '" +
                                        EscapeSqlText(fbProduct.Text) + @"'";
                }

                // When checked, customers flagged hidden are left out.
                if (chkShowHideCust.IsChecked == true)
                {
                    where += " AND c.hidden = 0";
                }

                // A category matches on any of its three levels, so choosing a parent category
                // also covers products in its child categories.
                if (fbCategory.Code != string.Empty || fbCategory.Text != string.Empty)
                {
                    if (fbCategory.ResultMutiCode == "" || fbCategory.ResultMutiCode == null)
                    {
                        if (fbCategory.Code != string.Empty && int.Parse(fbCategory.Code) > 0)
                        {
                            where += string.Format(" AND (pc_cate1.code = {0} OR pc_cate2.code = {0} OR pc.code = {0}) ", fbCategory.Code);
                        }
                        else if (fbCategory.Text != string.Empty)
                        {
                            where += string.Format(" AND (pc_cate1.name LIKE '%{0}%' OR pc_cate2.name LIKE '%{0}%' OR pc.name LIKE '%{0}%') ", EscapeSqlText(fbCategory.Text));
                        }
                    }
                    else
                    {
                        where += string.Format(" AND (pc_cate1.code  {0} OR pc_cate2.code {0} OR pc.code {0} )", fbCategory.ResultMutiCode);
                    }
                }


                // Each case below adds its grouping column or columns, SummaryType, the FROM chain
                // and the filters, then GROUP BY and ORDER BY on the same expression.
                sql = "";
                sql += " SELECT";

                switch (m_AnalysisSelectedIndex)
                {
                    // Daily kind (0): with comparison on, the key is MM-dd without the year so
                    // both periods share X values. Without comparison, the raw dealdate is used.
                    case 0:
                    case 2:
                        // Week-of-month key MM-n: FLOOR((day + weekday of the 1st − 1) / 7) + 1,
                        // with Sunday as 0. In a month starting on Wednesday (3), day 4 gives
                        // FLOOR(6/7)+1 = 1 and day 5, a Sunday, gives FLOOR(7/7)+1 = 2.
                        if (m_AnalysisSelectedIndex == 2)
                            sql += @" CONCAT(DATE_FORMAT(s.dealdate, '%m'),  CONCAT('-', FLOOR((DATE_FORMAT(s.dealdate,'%d') + (DATE_FORMAT(DATE_FORMAT(s.dealdate,'%Y%m%01'),'%w')-1))/7)+1 )) AS dealdate, ";
                        else
                            if (chkCompUse.IsChecked == true)
                                sql += @" CONCAT(DATE_FORMAT(s.dealdate, '%m'), '-', DATE_FORMAT(s.dealdate, '%d')) AS dealdate, ";
                            else
                                sql += @" dealdate, ";
                        // With the add-on and a product or category filter, pcode and pname are
                        // also selected and grouped, so RefreshSheet_New can split rows per
                        // product.
                        if (GVar.ConfigDB.AddonSoltelio)
                        {
                            if (fbProduct.Code != string.Empty ||
                                cmbProductCategory.SelectedIndex > 0)
                            {
                                sql += @" d.pcode, d.pname, ";
                            }
                        }

                        sql += SummaryType;
                        sql = sql + childsql + where;

                        // Weekly groups use the same key expression as the SELECT, plus the
                        // product columns when they were selected.
                        if (m_AnalysisSelectedIndex == 2)
                        {
                            sql += @" GROUP BY CONCAT(DATE_FORMAT(s.dealdate, '%m'),  CONCAT('-', FLOOR((DATE_FORMAT(s.dealdate,'%d')+(DATE_FORMAT(DATE_FORMAT(s.dealdate,'%Y%m%01'),'%w')-1))/7)+1 ))";
                            if (GVar.ConfigDB.AddonSoltelio)
                            {
                                if (fbProduct.Code != string.Empty ||
                                    cmbProductCategory.SelectedIndex > 0)
                                {
                                    sql += ", d.pcode, d.pname";
                                }
                            }
                            sql += " ORDER BY s.dealdate";
                        }
                        else
                        {
                            // Daily groups, split per product only under the same add-on condition
                            // as the SELECT.
                            if (GVar.ConfigDB.AddonSoltelio)
                            {
                                if (fbProduct.Code != string.Empty ||
                                    cmbProductCategory.SelectedIndex > 0)
                                {
                                    sql += @" GROUP BY s.dealdate, d.pcode, d.pname ORDER BY s.dealdate";
                                }
                                else
                                {
                                    sql += @" GROUP BY s.dealdate ORDER BY s.dealdate";
                                }

                            }
                            else
                            {
                                sql += @" GROUP BY s.dealdate ORDER BY s.dealdate";
                            }
                        }
                        break;
                    case 1:
                        // Picks a three-character name from the seven day names by weekday number:
                        // Wednesday (%w = 3) starts at 3*3+1 = 10, the fourth name. Sorting by %w
                        // puts Sunday first.
                        sql += @" SUBSTR(_UTF8'일요일월요일화요일수요일목요일금요일토요일', DATE_FORMAT(s.dealdate, '%w')*3+1, 3) AS dealdate, " + SummaryType;
                        if (GVar.ConfigDB.AddonSoltelio)
                        {
                            if (fbProduct.Code != string.Empty ||
                                cmbProductCategory.SelectedIndex > 0)
                            {
                                sql += ", d.pcode, d.pname";
                            }
                        }
                        sql = sql + childsql + where;

                        if (GVar.ConfigDB.AddonSoltelio)
                        {
                            if (fbProduct.Code != string.Empty ||
                                cmbProductCategory.SelectedIndex > 0)
                            {
                                sql += " GROUP BY DATE_FORMAT(s.dealdate, '%w'), d.pcode, d.pname";
                            }
                            else
                            {
                                sql += " GROUP BY DATE_FORMAT(s.dealdate, '%w')";
                            }
                        }
                        else
                        {
                            sql += " GROUP BY DATE_FORMAT(s.dealdate, '%w')";
                        }
                        sql += " ORDER BY DATE_FORMAT(s.dealdate, '%w')";
                        break;
                    case 3:
                        // Monthly kind (3): with comparison on, the key is the month alone so
                        // different years line up. Otherwise it is yyyy-MM from the first seven
                        // characters of the date.
                        if (chkCompUse.IsChecked == true)
                            sql += @" DATE_FORMAT(s.dealdate, '%m') AS dealdate, ";
                        else
                            sql += @" LEFT(s.dealdate, 7) AS dealdate, ";
                        sql += SummaryType;
                        if (GVar.ConfigDB.AddonSoltelio)
                        {
                            if (fbProduct.Code != string.Empty ||
                                cmbProductCategory.SelectedIndex > 0)
                            {
                                sql += ", d.pcode, d.pname";
                            }
                        }

                        sql = sql + childsql + where;

                        // GROUP BY and ORDER BY use the same expression as the SELECT, so each
                        // month yields one row.
                        if (chkCompUse.IsChecked == true)
                            sql += " GROUP BY DATE_FORMAT(s.dealdate, '%m')";
                        else
                            sql += " GROUP BY LEFT(s.dealdate, 7)";

                        if (GVar.ConfigDB.AddonSoltelio)
                        {
                            if (fbProduct.Code != string.Empty ||
                                cmbProductCategory.SelectedIndex > 0)
                            {
                                sql += ", d.pcode, d.pname";
                            }
                        }

                        if (chkCompUse.IsChecked == true)
                            sql += " ORDER BY DATE_FORMAT(s.dealdate, '%m')";
                        else
                            sql += " ORDER BY LEFT(s.dealdate, 7)";
                        break;
                    case 4:
                        // Yearly key from the first four characters of the date. This kind is
                        // exempt from the 365-day comparison limit.
                        sql += @" LEFT(s.dealdate, 4) AS dealdate, " + SummaryType;
                        if (GVar.ConfigDB.AddonSoltelio)
                        {
                            if (fbProduct.Code != string.Empty ||
                                cmbProductCategory.SelectedIndex > 0)
                            {
                                sql += ", d.pcode, d.pname";
                            }
                        }
                        sql = sql + childsql + where;
                        sql += " GROUP BY LEFT(s.dealdate, 4)";
                        if (GVar.ConfigDB.AddonSoltelio)
                        {
                            if (fbProduct.Code != string.Empty ||
                                cmbProductCategory.SelectedIndex > 0)
                            {
                                sql += ", d.pcode, d.pname";
                            }
                        }
                        sql += " ORDER BY LEFT(s.dealdate, 4)";
                        break;
                    case 5:
                        // Groups by the product's own category. The pc join is added only when
                        // childsql does not already contain it from the category filter.
                        sql += @" pc.code, pc.name, " + SummaryType;
                        sql += childsql;

                        if (!childsql.Contains("product_category"))
                        {
                            sql += @" INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                        }
                        sql += where;
                        sql += " GROUP BY pc.code, pc.name ORDER BY pc.name, pc.code";
                        break;
                    case 6:
                    case 7:
                        // Kind 6 groups by the first six characters of code2 and takes the name
                        // from the parent pc2. Kind 7 groups by the first four and takes it from
                        // the grandparent pc3. MAX(...) picks one name per group, since the name
                        // is not grouped.
                        if (m_AnalysisSelectedIndex == 6)
                        {
                            groupindex = 6;
                            SummaryType += @" , MAX(pc2.name) as name";
                        }
                        else
                        {
                            groupindex = 4;
                            SummaryType += @" , MAX(pc3.name) as name";
                        }

                        // The code2 prefix length goes straight into both the SELECT and the GROUP
                        // BY, so the two stay equal.
                        sql += " LEFT(pc.code2, " + groupindex + ") AS code2, " + SummaryType;
                        sql += childsql;

                        if (!childsql.Contains("product_category"))
                        {
                            sql += @" INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                        }

                        if (m_AnalysisSelectedIndex == 6)
                        {
                            sql += @" INNER JOIN product_category AS pc2 ON (pc.parent_code = pc2.code)";
                        }
                        else
                        {
                            sql += @" INNER JOIN product_category AS pc2 ON (pc.parent_code = pc2.code)";
                            sql += @" INNER JOIN product_category AS pc3 ON (pc2.parent_code = pc3.code)";
                        }

                        sql += where;
                        sql += " GROUP BY LEFT(pc.code2, " + groupindex + ") ORDER BY LEFT(pc.code2, " + groupindex + ")";
                        break;
                    case 8:
                        // With no-deal customers shown, the query starts from customers and LEFT
                        // JOINs only the deal tables. The product, category and office joins of
                        // childsql are not present here.
                        if (chkShowNoDealCust.IsChecked == true)
                        {
                            sql += " s.ccode, c.comp_alias, " + SummaryType;
                            sql += " FROM customers AS c ";
                            if (m_bizMode == BizMode.BUY)
                            {
                                sql += " LEFT JOIN buy_m AS s ON (c.code = s.ccode) LEFT JOIN buy_d AS d ON (";
                            }
                            else
                            {
                                sql += " LEFT JOIN sale_m AS s ON (c.code = s.ccode) LEFT JOIN sale_d AS d ON (";
                            }

                            sql += " s.midx = d.midx) ";
                            sql += where;
                            sql += " GROUP BY s.ccode, c.comp_alias ORDER BY c.comp_alias, s.ccode";
                        }
                        else
                        {
                            sql += " s.ccode, c.comp_alias, " + SummaryType;
                            sql = sql + childsql + where;
                            sql += " GROUP BY s.ccode, c.comp_alias ORDER BY c.comp_alias, s.ccode";
                        }

                        break;
                    case 9:
                        // Kinds 9–11 group by the customer's first, second or third category code
                        // and show the category name as name.
                        sql += @" c.cust_cate_code, g.name, " + SummaryType;
                        sql += childsql;

                        sql += " INNER JOIN customer_category AS g ON (c.cust_cate_code = g.code) ";
                        sql += where;
                        sql += " GROUP BY c.cust_cate_code, g.name ORDER BY g.name, c.cust_cate_code";

                        break;
                    case 10:
                        sql += @" c.cust_cate2_code, g.name, " + SummaryType;
                        sql += childsql;

                        sql += " INNER JOIN customer_category2 AS g ON (c.cust_cate2_code = g.code) ";
                        sql += where;
                        sql += " GROUP BY c.cust_cate2_code, g.name ORDER BY g.name, c.cust_cate2_code";

                        break;
                    case 11:
                        sql += @" c.cust_cate3_code, g.name, " + SummaryType;
                        sql += childsql;

                        sql += " INNER JOIN customer_category3 AS g ON (c.cust_cate3_code = g.code) ";
                        sql += where;
                        sql += " GROUP BY c.cust_cate3_code, g.name ORDER BY g.name, c.cust_cate3_code";

                        break;
                    case 12:
                        // The grouping column and the employees join follow CmbUserType: customer
                        // person in charge, detail person in charge or detail creator.
                        if (CmbUserType.SelectedIndex == 0)
                        {
                            sql += @" c.charge_code, u.name, " + SummaryType;
                            sql += childsql;

                            sql += " INNER JOIN employees AS u ON (c.charge_code = u.code)";
                            Tsql = " GROUP BY c.charge_code, u.name";
                        }
                        else if (CmbUserType.SelectedIndex == 1)
                        {
                            sql += @" d.charge_code, u.name, " + SummaryType;
                            sql += childsql;

                            sql += " INNER JOIN employees AS u ON (d.charge_code = u.code)";
                            Tsql = " GROUP BY d.charge_code, u.name";
                        }
                        else
                        {
                            sql += @" d.data_creator, u.name, " + SummaryType;
                            sql += childsql;

                            sql += " INNER JOIN employees AS u ON (d.data_creator = u.code)";
                            Tsql = " GROUP BY d.data_creator, u.name";
                        }

                        // The GROUP BY is added after the filters, and this kind has no ORDER BY.
                        sql = sql + where + Tsql;

                        break;
                    case 13:
                        // Groups per product, with the norm included in the grouping and sort.
                        sql += @" d.pcode, p.name, p.norm, " + SummaryType;
                        sql += childsql;

                        sql += where;
                        sql += " GROUP BY d.pcode, p.name, p.norm ORDER BY p.name, p.norm, d.pcode";

                        break;
                    case 14:
                        // The time bucket comes from config: 60, 30 or 10 minutes. At 14:47 the
                        // key is 14, 14:30 (FLOOR(47/30)*30) or 14:40. LPAD turns a minute of 0
                        // into 00.
                        if (m_cfgForm.GetValue("거래분석그래프_시간간격", "60").Equals("60"))
                        {
                            sql += " DATE_FORMAT(s.data_created, '%H') AS ctime, ";
                        }
                        else if (m_cfgForm.GetValue("거래분석그래프_시간간격", "60").Equals("30"))
                        {
                            // 30분
                            sql += " CONCAT(DATE_FORMAT(s.data_created, '%H'),':',LPAD(FLOOR(MINUTE(s.data_created) / 30) * 30, 2, '0')) AS ctime,";
                        }
                        else if (m_cfgForm.GetValue("거래분석그래프_시간간격", "60").Equals("10"))
                        {
                            // 10분
                            sql += " CONCAT(DATE_FORMAT(s.data_created, '%H'),':',LPAD(FLOOR(MINUTE(s.data_created) / 10) * 10, 2, '0')) AS ctime, ";
                        }
                        sql += SummaryType;
                        sql = sql + childsql + where;
                        // Grouping uses the hour plus the minute bucket, matching the ctime built
                        // above, and is ordered by time of day.
                        if (m_cfgForm.GetValue("거래분석그래프_시간간격", "60").Equals("60"))
                        {
                            sql += " GROUP BY";
                            sql += " DATE_FORMAT(s.data_created, '%H')";
                            sql += " ORDER BY";
                            sql += " DATE_FORMAT(s.data_created, '%H')";
                        }
                        else if (m_cfgForm.GetValue("거래분석그래프_시간간격", "60").Equals("30"))
                        {
                            sql += " GROUP BY";
                            sql += " HOUR(s.data_created), FLOOR(MINUTE(s.data_created) / 30)";
                            sql += " ORDER BY";
                            sql += " HOUR(s.data_created),FLOOR(MINUTE(s.data_created) / 30)";
                        }
                        else if (m_cfgForm.GetValue("거래분석그래프_시간간격", "60").Equals("10"))
                        {
                            sql += " GROUP BY";
                            sql += " HOUR(s.data_created),FLOOR(MINUTE(s.data_created) / 10)";
                            sql += " ORDER BY";
                            sql += " HOUR(s.data_created),FLOOR(MINUTE(s.data_created) / 10)";
                        }
                        break;
                    case 15:
                        // Norm grouping within the single product whose name the filter matched
                        // exactly.
                        sql += @" p.norm, " + SummaryType;
                        sql = sql + childsql + where;
                        sql += " GROUP BY p.norm ORDER BY p.norm";

                        break;
                }

                try
                {
                    // Date kinds 0–2 pass false as GetDataTable's second argument, and all other
                    // kinds pass true.
                    if (m_AnalysisSelectedIndex < 3)
                        m_dtTable = GVar.Db.GetDataTable(sql, false, false);
                    else
                        m_dtTable = GVar.Db.GetDataTable(sql, true, false);

                    // The comparison query is the same SQL with the main dates replaced by
                    // dtpComp's. The first occurrence of each main date is replaced by position,
                    // then Replace swaps any others. It depends on the main date texts appearing
                    // in the WHERE clause exactly as typed.
                    if (chkCompUse.IsChecked == true)
                    {
                        sql2 = sql;
                        int idx = sql2.IndexOf(_dtpDate.Text1);
                        if (idx != -1)
                        {
                            sql2 = sql2.Remove(idx, _dtpDate.Text1.Length).Insert(idx, dtpComp.Text1);
                        }
                        int idx2 = sql2.IndexOf(_dtpDate.Text2);
                        if (idx2 != -1)
                        {
                            sql2 = sql2.Remove(idx2, _dtpDate.Text2.Length).Insert(idx2, dtpComp.Text2);
                        }
                        sql2 = sql2.Replace(_dtpDate.Text1, dtpComp.Text1).Replace(_dtpDate.Text2, dtpComp.Text2);
                        if (m_AnalysisSelectedIndex < 3)
                            m_dtTable2 = GVar.Db.GetDataTable(sql2, false, false);
                        else
                            m_dtTable2 = GVar.Db.GetDataTable(sql2, true, false);
                    }
                }
                catch (Exception ex)
                {
                    // On a database error the exception is reported and false is returned, so no
                    // stale binding follows.
                    GMod.ExceptionCommon(ex, true, "");
                    return false;
                }

                // An empty main result shows a notice for 1000 ms and returns false. The
                // comparison result's row count is not checked.
                if (m_dtTable.Rows.Count.Equals(0))
                {
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
                    return false;
                }
            }


            return true;
        }
        #endregion

        /// <summary>
        /// Data object for printHeaderTemplate. btnPrint_Click fills Title from the chart title and
        /// CenterText from the main date range.
        /// </summary>
        private class HeaderData
        {
            public string Title { get; set; }
            public string LeftText { get; set; }
            public string CenterText { get; set; }
        }
    }
}
