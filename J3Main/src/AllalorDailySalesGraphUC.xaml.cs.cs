/*
 * Builds a one-day sales report for the date in dtpDate, filtered by office and three customer
 * categories. A query runs RefreshSheetData first, which fills the summary labels with
 * supply-amount totals and top sellers and then writes the filter caption. RefreshSheet then fills
 * m_dtTable and binds it to a stacked-bar chart that ranks products or customers. SetExcelPrint
 * runs last and copies those labels and m_dtTable into a hidden grid for Excel export, so the
 * three steps must keep this order. Printing puts the chart in a preview, with the same labels in
 * the page header. Print margins, orientation, category choices and the ranking mode persist
 * through m_cfgForm.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;

using MjLib;
using J3Main.Modules;
using J3Main.DbObject;


namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class AllalorDailySalesGraphUC : MdiChildCommon
    {
        /// <summary>
        /// Set once in the constructor; drives the control's Name, the title choice, the panel
        /// background and the permission check in MdiChildCommon_ContentRendered.
        /// </summary>
        BizMode m_bizMode;

        /// <summary>
        /// Ranking rows ("name", "sumval") from the last RefreshSheet call; the chart series is
        /// bound to it and SetExcelPrint iterates it. When the query throws, RefreshSheet returns
        /// before assigning it, so the previous contents stay.
        /// </summary>
        DataTable m_dtTable;

        /// <summary>
        /// Per-user settings store keyed by Korean string names; values are read and written as
        /// strings, so booleans are compared against "True"/"False".
        /// </summary>
        IConfigManager m_cfgForm;

        /// <summary>
        /// The mode decides which of the two Korean titles is shown; the settings store is fetched
        /// last, keyed by this class's type name.
        /// </summary>
        public AllalorDailySalesGraphUC(BizMode _mode)
        {
            InitializeComponent();
            
            this.m_bizMode = _mode;
            this.Name = m_bizMode.ToString();
            // 매니저 폼 초기화
            if (m_bizMode is BizMode.SALE)
            {
                this.Title = "일일매입보고";
            }
            else
            {
                this.Title = "일일매출보고";
            }

            // The same store is later handed to LoadedCommon and ClosingCommon, so every setting
            // written during the session goes through this one object.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
        }

        /// <summary>
        /// 폼 로드
        /// </summary>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls returns false only when the shared load routine fails, and the control
            // then closes before any query runs.
            if (!InitControls())
            {
                this.Close();
            }
        }

        /// <summary>
        /// 폼 닫기
        /// </summary>
        private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
        {
            // Hands the settings store to the shared closing routine, after the handlers below
            // have written their values into it.
            ClosingCommon(m_cfgForm);
        }

        /// <summary>
        /// F5, F7, F8 키눌렀을 때, 조회, 인쇄, 엑셀 실행하기
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each shortcut fires only with no modifier held, so Ctrl+F5 and similar combinations
            // pass through. Only F8 marks the event handled, so F5 and F7 keep routing after their
            // buttons are clicked.
            switch (e.Key)
            {
                case Key.F5:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                    }
                    break;
                case Key.F7:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                    }
                    break;
                case Key.F8:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// 인쇄하기
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Reads the saved page setup, prints the chart with the summary text as a page header,
            // then saves whatever setup the user left in the preview so it is reused next time.
            string strtext = string.Empty;
            string strbottom = string.Empty;

            // 이전 인쇄여백
            string strMarginLeft = m_cfgForm.GetValue("인쇄_왼쪽여백", "");
            string strMarginRight = m_cfgForm.GetValue("인쇄_오른쪽여백", "");
            string strMarginTop = m_cfgForm.GetValue("인쇄_위쪽여백", "");
            string strMarginBottom = m_cfgForm.GetValue("인쇄_아래쪽여백", "");
            // A missing orientation setting defaults to "True", so the first print is landscape.
            bool bolLandscape = bool.Parse(m_cfgForm.GetValue("인쇄_가로모드", true.ToString()));

            // 차트프린트옵션셋팅(그래프가 짤리지 않도록)
            dataChart1.PrintOptions = new ChartPrintOptions();
            // Non-proportional zoom stretches the chart to the printable area on both axes, so
            // wide rankings are not clipped.
            dataChart1.PrintOptions.SizeMode = PrintSizeMode.NonProportionalZoom;
            // 차트타이틀 인쇄안하기
            dataChart1.Titles[0].Visible = false;

            // 출력물 헤더의 제목
            string strTitle = dataChart1.Titles[0].Content.ToString();
            // The link wraps the live chart control, so the chart must already hold the data bound
            // by the last query.
            PrintableControlLink link = new PrintableControlLink(dataChart1);

            // 인쇄설정
            link.Landscape = bolLandscape;

            // 출력물 헤더 템플릿
            link.PageHeaderTemplate = (DataTemplate)FindResource("printHeaderTemplate");
            // Object that the header template reads its Title and LeftText from.
            HeaderData headerData = new HeaderData();

            // 출력물 상단
            headerData.Title = strTitle;

            // Builds a two-column text block. Each new line starts with an item padded by KorPad
            // to 100 bytes, and the right-hand item is appended after it. Lines: today's total;
            // month-to-date beside last year's month-to-date; last year's full month beside the
            // difference; percentage change beside today's top product; today's top customer
            // beside that customer's top product; this month's top product beside this month's top
            // customer.
            strtext = txt_1DayTotal_Name.Content.ToString() + " " + txt_1DayTotal.Content.ToString();
            strtext = strtext + "\n" + KorPad(txt_PreMonthSum_Name.Content.ToString() + " " + txt_PreMonthSum.Content.ToString(), 100, false);
            strtext = strtext + txt_BefMonthSum_Name.Content.ToString() + " " + txt_BefMonthSum.Content.ToString();
            strtext = strtext + "\n" + KorPad(txt_BefMonth_Name.Content.ToString() + " " + txt_BefMonth.Content.ToString(), 100, false);
            strtext = strtext + txt_DiffSum_Name.Content.ToString() + " " + txt_DiffSum.Content.ToString();
            strtext = strtext + "\n" + KorPad(txt_PercentageChange_Name.Content.ToString() + " " + txt_PercentageChange.Content.ToString(), 100, false);
            strtext = strtext + txt_BastProd_Name.Content.ToString() + " " + txt_BastProd.Content.ToString();
            strtext = strtext + "\n" + KorPad(txt_BastCust_Name.Content.ToString() + " " + txt_BastCust.Content.ToString(), 100, false);
            strtext = strtext + txt_BastCustSum_Name.Content.ToString() + " " + txt_BastCustSum.Content.ToString();
            strtext = strtext + "\n" + KorPad(txt_BastProdMonth_Name.Content.ToString() + " " + txt_BastProdMonth.Content.ToString(), 100, false);
            strtext = strtext + txt_BastCustMonth_Name.Content.ToString() + " " + txt_BastCustMonth.Content.ToString();
            headerData.LeftText = strtext;

            link.PageHeaderData = headerData;

            #region 프린트 설정 사용자 셋팅
            // 페이지 여백을 사용자설정으로 변경(프린트설정이 유지되지 않는 현상 해결)
            if (strMarginLeft != "")
            {
                link.Margins.Left = int.Parse(strMarginLeft);
                link.Margins.Right = int.Parse(strMarginRight);
                link.Margins.Top = int.Parse(strMarginTop);
                link.Margins.Bottom = int.Parse(strMarginBottom);
            }
            #endregion 프린트 설정 사용자 셋팅
            
            // Hides open, save, document map and send in the preview, so only printing and page
            // setup remain available there.
            var previewModel = new LinkPreviewModel(link) 
            { 
                IsOpenButtonVisible = false, 
                IsSaveButtonVisible = false,
                IsDocumentMapVisible = false,
                IsSendVisible = false
            };

            DocumentPreviewWindow prvWindow = new DocumentPreviewWindow();
            prvWindow.Owner = Window.GetWindow(this);
            prvWindow.Model = previewModel;
            prvWindow.WindowState = System.Windows.WindowState.Maximized;

            // The document is generated before the dialog opens, so the preview shows pages at
            // once.
            link.CreateDocument(true);
            // Modal: the title restore and settings save below run only after the user closes the
            // preview.
            prvWindow.ShowDialog();

            // [2015-01-13] 인쇄시, 차트 타이틀 복원
            dataChart1.Titles[0].Visible = true;

            // [2015-01-27] 미리보기 프린트설정 저장
            m_cfgForm.SetValue("인쇄_가로모드", link.PrintingSystem.PageSettings.Landscape.ToString());
            m_cfgForm.SetValue("인쇄_왼쪽여백", link.PrintingSystem.PageMargins.Left.ToString());
            m_cfgForm.SetValue("인쇄_오른쪽여백", link.PrintingSystem.PageMargins.Right.ToString());
            m_cfgForm.SetValue("인쇄_위쪽여백", link.PrintingSystem.PageMargins.Top.ToString());
            m_cfgForm.SetValue("인쇄_아래쪽여백", link.PrintingSystem.PageMargins.Bottom.ToString());
        }

        /// <summary>
        /// 조회하기
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Runs the full refresh: summary, filter caption, chart and Excel grid.
            RefreshSheet_Main();
        }

        /// <summary>
        /// 닫기
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }


        /// <summary>
        /// 조회버튼 클릭 이벤트 (조회 엔터키 및 조회버튼 클릭시)
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            // Routes the search box's query event through the Query button, so every query follows
            // the same path.
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// 사용자정의폼 초기화
        /// </summary>
        private bool InitControls()
        {
            // 폼 로드
            if (!LoadedCommon(m_cfgForm))
            {

                // Returns false so the Loaded handler closes the control.
                return false;
            }

            // [2014-01-12] 구글지도에서 지사 셋팅하기 옵션시, 지사를 보여준다.
            if (GVar.ConfigDB.AddonOfficesDirector == true)
            {
                // 지사
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, (int)OfficesTable.OfficeKindType.OfficesDirector, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            else
            {
                // 지사 : (관리자, 대표s) 아닐때: 자기 (지사코드), 관리자, 대표s면 전체
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, (int)OfficesTable.OfficeKindType.Offices, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            // 분류
            FillComboBoxUtil.Fill(cmbCustCateCode, CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str01661, m_cfgForm.GetValue("거래처관리_분류변경", "-1"));
            FillComboBoxUtil.Fill(cmbCustCate2Code, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), Properties.Resources.Str01663, m_cfgForm.GetValue("거래처관리_분류2변경", "-1"));
            FillComboBoxUtil.Fill(cmbCustCate3Code, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), Properties.Resources.Str01664, m_cfgForm.GetValue("거래처관리_분류3변경", "-1"));


            // [관리자 아닐때] 매장 선택 불가 및 자기 자신의 매장으로 셋팅 (컨트롤 초기화 이후에 해줘야함)
            if (GVar.LoginUser.IsAdmin == false)
            {
                // For non-admins the combo stays on the user's own office chosen during the fill,
                // so their queries are always limited to that office.
                cmbOffice.IsEnabled = false;
            }

            // 조회일자 셋팅
            dtpDate.ToDay();

            // Restores the ranking mode. If neither key was saved as "True", both radios keep
            // whatever state they already had.
            if (m_cfgForm.GetValue("rdoProd", false.ToString()) == true.ToString())
            {
                rdoProd.IsChecked = true;
            }
            if (m_cfgForm.GetValue("rdoCust", false.ToString()) == true.ToString())
            {
                rdoCust.IsChecked = true;
            }

            // 매출현황 기본차트 셋팅
            this.Set2DStackedBarStyle(dataChart1);

            ControlsUtil.SetDocumentPanelBackground(backPanel, m_bizMode, true);

            // The chart title is fixed text; the print routine copies it into the page header.
            dataChart1.Titles[0].Content = "판매순위[공급가액 기준]";
            // Shows whether the ranking is by product or by customer.
            if (rdoProd.IsChecked == true)
            {
                xTitle.Content = "상품순";
            }
            else
            {
                xTitle.Content = "거래처순";
            }

            return true;
        }

        /// <summary>
        /// 화면갱신하기
        /// </summary>
        private void RefreshSheet_Main()
        {
            // [RefreshSheet]-공통
            this.Cursor = System.Windows.Input.Cursors.Wait;

            // Must run before RefreshSheet and SetExcelPrint: it fills the labels and the filter
            // caption that SetExcelPrint copies.
            RefreshSheetData();

            // The cursor briefly returns to the arrow between the two stages, then switches back
            // to wait.
            this.Cursor = System.Windows.Input.Cursors.Arrow;

            // [RefreshSheet]-전용 : 매장매출현황

            this.Cursor = System.Windows.Input.Cursors.Wait;

            // Fills m_dtTable, which SetExcelPrint iterates next.
            this.RefreshSheet(dataChart1);

            // Rebuilds the export grid from the labels and m_dtTable just refreshed.
            SetExcelPrint();

            this.Cursor = System.Windows.Input.Cursors.Arrow;

            // 디폴트 포커스 셋팅
            dataChart1.Focus();
        }
        
        /// <summary>
        /// 차트시트 새로고침하기
        /// </summary>
        private void RefreshSheet(ChartControl _chartControl, bool isSkipMsgBox = false)
        {

            // Rebuilds the ranking chart from scratch for the selected date and filters, grouping
            // by product or by customer depending on rdoProd.
            string strSql = string.Empty;//sql문

            // Clearing the series and re-adding one keeps exactly one series, so Series[0] below
            // is always the freshly styled one.
            _chartControl.Diagram.Series.Clear();
            this.Set2DStackedBarStyle(_chartControl);
            // The axis caption is re-synced here because the radio handlers call this method
            // directly.
            if (rdoProd.IsChecked == true)
            {
                xTitle.Content = "상품순";
            }
            else
            {
                xTitle.Content = "거래처순";
            }

            // =============================
            // [1] SQL문 만들기

            strSql = "";
            // SELECT 부분(*주의*: SQL문을 .NET 지정 차트의 필드명으로 셋팅하기)
            //    name (=차트명), sumval(=차트값)
            strSql = "SELECT";
            // The SELECT aliases must stay "name" and "sumval" to match ArgumentDataMember and
            // ValueDataMember. For example, code1 "A01" and name "Pen" give the argument "[A01]
            // Pen".
            if (rdoProd.IsChecked == true)
            {
                strSql = strSql + " CONCAT('[',p.code1,'] ', d.pname) AS name,";
            }
            else
            {
                strSql = strSql + " CONCAT('[',c.code1,'] ', c.comp_name) AS name,";
            }
            // Ranks by supply amount (sup_amt) summed per group.
            strSql = strSql + " SUM(d.sup_amt) AS sumval";

            // FROM 부분
            strSql = strSql + " FROM";
            strSql = strSql + " sale_m AS s";
            strSql = strSql + " INNER JOIN sale_d AS d ON s.midx = d.midx";
            strSql = strSql + " INNER JOIN customers AS c ON s.ccode = c.code";
            strSql = strSql + " INNER JOIN product_m AS p ON d.pcode = p.code";
            // This join on product and office appears only in the chart query. Sale lines whose
            // product has no product_d row for the sale's office are therefore left out of the
            // chart but still counted in the summary totals.
            strSql = strSql + " INNER JOIN product_d AS pd ON (pd.pcode = p.code AND pd.ocode = s.ocode)";

            // WHERE 부분
            strSql = strSql + string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.DateText, dtpDate.DateText); // 매출일자검색

            // Index 0 is the combo's top item, which means no filter. These four conditions match
            // those in RefreshSheetData and should be changed together.
            if (cmbOffice.SelectedIndex > 0) // 매장
            {
                strSql = strSql + " AND s.ocode = " + cmbOffice.SelectedValue?.ToString();
            }
            if (cmbCustCateCode.SelectedIndex > 0) // 거래처분류1
            {
                strSql = strSql + string.Format(" AND c.cust_cate_code = {0}", cmbCustCateCode.SelectedValue);
            }
            if (cmbCustCate2Code.SelectedIndex > 0) // 거래처분류2
            {
                strSql = strSql + string.Format(" AND c.cust_cate2_code = {0}", cmbCustCate2Code.SelectedValue);
            }
            if (cmbCustCate3Code.SelectedIndex > 0) // 거래처분류3
            {
                strSql = strSql + string.Format(" AND c.cust_cate3_code = {0}", cmbCustCate3Code.SelectedValue);
            }

            // GROUP BY 부분
            if (rdoProd.IsChecked == true)
            {
                strSql = strSql + " GROUP BY CONCAT('[',p.code1,'] ', d.pname)";
            }
            else
            {
                strSql = strSql + " GROUP BY CONCAT('[',c.code1,'] ', c.comp_name)";
            }
            // Drops groups whose total is zero or negative.
            strSql = strSql + " HAVING SUM(d.sup_amt) > 0";
            // Orders by the second column (sumval), largest first, so the bars appear in rank
            // order.
            strSql = strSql + " ORDER BY 2 desc";

            // =============================
            // 차트 컨트롤의 인수 필드 셋팅
            _chartControl.Diagram.Series[0].ArgumentDataMember = "name"; // (*주의*: SQL문 set값에 사용된 Alias name)셋팅

            // A null result becomes an empty table. A thrown exception goes to the shared handler
            // and the method returns without binding, which leaves the chart empty after the Clear
            // above.
            try
            {
                // GetDataTable returns null when the query fails; an empty table stands in.
                m_dtTable = GVar.Db.GetDataTable(strSql, true, false) ?? new DataTable();
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true, "");
                return;
            }

            // 자료가 없습니다.
            if (m_dtTable.Rows.Count == 0)
            {
                // An empty result only shows a short floating notice; the empty table is still
                // bound, so the chart clears.
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
            }
            
            // Binding the DataTable itself means the chart reads the same rows that SetExcelPrint
            // later lists.
            _chartControl.Diagram.Series[0].DataSource = m_dtTable;
        }

        /// <summary>
        /// 매출현황 집계 새로고침하기
        /// </summary>
        private void RefreshSheetData()
        {
            // ============================
            // [1] SQL문 만들기

            string strWhere = string.Empty;
            // Computes the summary figures with one scalar or top-1 query each, writes them
            // straight into the labels, and ends with the filter caption.
            string strWhere_Cat = string.Empty;
            string strSql = string.Empty;
            string strName = string.Empty;
            string strCode = string.Empty;
            string strSelectSum = string.Empty;

            DataTable dt = null;

            double dDayTotal = 0;
            double dPreMonthSum = 0;
            double dBefMonthSum = 0;
            double dBefMonth = 0;
            double result = 0;

            string sYear = string.Empty;
            string sMonth = string.Empty;
            string sBefYear = string.Empty;
            // N is the same day twelve months earlier. AddMonths clamps to month end, so a
            // selected 29th of February gives the 28th in the previous year.
            DateTime N = dtpDate.DateTime.AddMonths(-12);

            sYear = dtpDate.DateTime.ToString("yyyy");
            sMonth = dtpDate.DateTime.ToString("MM");
            sBefYear = N.ToString("yyyy");

            // Caption for the report date; it also becomes the first content line of the Excel
            // grid.
            lab_date.Content = "[" + dtpDate.DateTime.ToString("yyyy-MM-dd") + "] 매출현황";

            // Both fragments end in WHERE, so each query must append the date condition first and
            // the filter conditions (which begin with " AND") after it.
            strWhere = " FROM sale_m AS s";
            strWhere += " INNER JOIN sale_d AS d ON s.midx = d.midx";
            strWhere += " INNER JOIN customers AS c ON s.ccode = c.code";
            strWhere += " INNER JOIN product_m AS p ON d.pcode = p.code";
            strWhere += " WHERE";

            // IFNULL turns "no matching rows" into 0, so the scalar conversion below always
            // receives a number.
            strSelectSum = "SELECT IFNULL(SUM(d.sup_amt), 0) AS sumval";
            strSelectSum += " FROM sale_m AS s";
            strSelectSum += " INNER JOIN sale_d AS d ON s.midx = d.midx";
            strSelectSum += " INNER JOIN customers AS c ON s.ccode = c.code";
            strSelectSum += " INNER JOIN product_m AS p ON d.pcode = p.code";
            strSelectSum += " WHERE";

            // Empty when no combo is filtered; the date condition then stands alone.
            strWhere_Cat = "";

            // Same four filter conditions as in RefreshSheet; keep both copies in step.
            if (cmbOffice.SelectedIndex > 0) // 매장
            {
                strWhere_Cat = strWhere_Cat + " AND s.ocode = " + cmbOffice.SelectedValue?.ToString();
            }
            if (cmbCustCateCode.SelectedIndex > 0) // 거래처분류1
            {
                strWhere_Cat = strWhere_Cat + string.Format(" AND c.cust_cate_code = {0}", cmbCustCateCode.SelectedValue);
            }
            if (cmbCustCate2Code.SelectedIndex > 0) // 거래처분류2
            {
                strWhere_Cat = strWhere_Cat + string.Format(" AND c.cust_cate2_code = {0}", cmbCustCate2Code.SelectedValue);
            }
            if (cmbCustCate3Code.SelectedIndex > 0) // 거래처분류3
            {
                strWhere_Cat = strWhere_Cat + string.Format(" AND c.cust_cate3_code = {0}", cmbCustCate3Code.SelectedValue);
            }

            // 1. 당일 총매출
            strSql = string.Empty;
            strSql = strSelectSum;
            strSql = strSql + string.Format(" s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.DateText, dtpDate.DateText); // 매출일자검색
            strSql = strSql + strWhere_Cat;
            
            // Today's total: both BETWEEN bounds are the chosen date.
            dDayTotal = GMod.ConvertToDouble(GVar.Db.ExecuteScalar(strSql, false));

            // "#,##0.#####" groups thousands and shows up to five decimals with no trailing zeros,
            // e.g. 1234567.5 becomes "1,234,567.5" and 1000 becomes "1,000".
            txt_1DayTotal.Content = string.Format("{0:#,##0.#####}", dDayTotal);


            // 2. 당월 1일부터 당일기준 판매금액 총 합계
            strSql = string.Empty;
            strSql = strSelectSum;
            // Month-to-date: from the first of the chosen month through the chosen date.
            strSql = strSql + string.Format(" s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.DateTime.ToString("yyyy-MM-01"), dtpDate.DateText); // 매출일자검색
            strSql = strSql + strWhere_Cat;

            txt_PreMonthSum_Name.Content = sYear + "년도 " + sMonth + "월 당일기준 누계 매출액:";
            dPreMonthSum = GMod.ConvertToDouble(GVar.Db.ExecuteScalar(strSql, false));

            txt_PreMonthSum.Content = string.Format("{0:#,##0.#####}", dPreMonthSum);


            // 3. 전년도 당월 1일부터 당일 까지
            strSql = string.Empty;
            strSql = strSelectSum;
            // The same span one year earlier: from the first of N's month through N.
            strSql = strSql + string.Format(" s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", N.ToString("yyyy-MM-01"), N.ToString("yyyy-MM-dd")); // 매출일자검색
            strSql = strSql + strWhere_Cat;

            txt_BefMonthSum_Name.Content = sBefYear + "년도 " + sMonth + "월 당일기준 누계 매출액:";
            dBefMonthSum = GMod.ConvertToDouble(GVar.Db.ExecuteScalar(strSql, false));

            txt_BefMonthSum.Content = string.Format("{0:#,##0.#####}", dBefMonthSum);

            // 4. 전년도 당월 1일부터 말일까지 판매금액 총 합계
            strSql = string.Empty;
            strSql = strSelectSum;
            // Last year's whole month: from the first of N's month through its last day.
            strSql = strSql + string.Format(" s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'",
                N.ToString("yyyy-MM-01"),
                J3Main.Modules.DateTimeUtil.LastDayOfMonth(N).ToString("yyyy-MM-dd")); // 매출일자검색
            strSql = strSql + strWhere_Cat;

            // sMonth comes from the chosen date, which is the same month as N because N is exactly
            // twelve months back.
            txt_BefMonth_Name.Content = sBefYear + "년도 " + sMonth + "월 매출액:";
            dBefMonth = GMod.ConvertToDouble(GVar.Db.ExecuteScalar(strSql, false));

            txt_BefMonth.Content = string.Format("{0:#,##0.#####}", dBefMonth);

            // 5. (1일부터 당일기준 판매금액 총 합계 - 전년도 1일부터 당일 판매금액 총 합계) 차이 
            result = dPreMonthSum - dBefMonthSum;

            txt_DiffSum.Content = string.Format("{0:#,##0.#####}", result);

            // 8. (특이사항) 판매 순위
            // 8.1 당일 상품 판매순위 TOP 1
            strCode = string.Empty;
            strName = string.Empty;
            dt = null;
            strSql = string.Empty;
            // Top product for the day. LIMIT 1 after the descending sort keeps only the largest
            // total; equal totals have no defined winner.
            strSql = "SELECT CONCAT('[',p.code1,'] ', d.pname) AS name, IFNULL(SUM(d.sup_amt), 0) AS sumval";
            strSql = strSql + strWhere;
            strSql = strSql + string.Format(" s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.DateText, dtpDate.DateText);
            strSql = strSql + strWhere_Cat;
            strSql = strSql + " GROUP BY CONCAT('[',p.code1,'] ', d.pname)";
            strSql = strSql + " HAVING SUM(d.sup_amt) > 0";
            strSql = strSql + " ORDER BY 2 DESC";
            strSql = strSql + " LIMIT 1";

            dt = GVar.Db.GetDataTable(strSql, true, false);

            if (dt == null)
            {
                strName = "";
            }
            else if (dt.Rows.Count > 0)
            {
                // Formats the label as "name (amount원)" using the same number pattern as the
                // totals.
                strName = dt.Rows[0]["name"].ToString() + " (" + string.Format("{0:#,##0.#####}", GMod.ConvertToDouble(dt.Rows[0]["sumval"].ToString())) + "원)";
            }
            else
            {
                strName = "";
            }

            txt_BastProd.Content = strName;

            // 8.3 당일 거래처 구매순위 TOP 1
            strName = string.Empty;
            dt = null;
            strSql = string.Empty;
            // Also selects c.code, so the next step can restrict the query to this winning
            // customer.
            strSql = "SELECT CONCAT('[',c.code1,'] ', c.comp_name) AS name, IFNULL(SUM(d.sup_amt), 0) AS sumval, c.code";
            strSql = strSql + strWhere;
            strSql = strSql + string.Format(" s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.DateText, dtpDate.DateText);
            strSql = strSql + strWhere_Cat;
            strSql = strSql + " GROUP BY CONCAT('[',c.code1,'] ', c.comp_name), c.code";
            strSql = strSql + " HAVING SUM(d.sup_amt) > 0";
            strSql = strSql + " ORDER BY 2 DESC";
            strSql = strSql + " LIMIT 1";

            dt = GVar.Db.GetDataTable(strSql, true, false);

            if (dt == null)
            {
                strName = "";
            }
            else if (dt.Rows.Count > 0)
            {
                strName = dt.Rows[0]["name"].ToString() + " (" + string.Format("{0:#,##0.#####}", GMod.ConvertToDouble(dt.Rows[0]["sumval"].ToString())) + "원)";
                // strCode stays empty when no customer qualifies, and that skips the per-customer
                // query below.
                strCode = dt.Rows[0]["code"].ToString();
            }
            else
            {
                strName = "";
            }

            txt_BastCust.Content = strName;

            // 8.4 당일 거래처 상품 구매순위 TOP 1
            txt_BastCustSum.Content = "";
            if (strCode != "")
            {
                strName = string.Empty;
                dt = null;
                strSql = string.Empty;
                strSql = "SELECT CONCAT('[',p.code1,'] ', d.pname) AS name, IFNULL(SUM(d.sup_amt), 0) AS sumval";

                strSql = strSql + strWhere;
                strSql = strSql + string.Format(" s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.DateText, dtpDate.DateText);
                strSql = strSql + strWhere_Cat;
                // Restricts the product ranking to today's top customer.
                strSql = strSql + " AND s.ccode = " + strCode;
                strSql = strSql + " GROUP BY CONCAT('[',p.code1,'] ', d.pname)";
                strSql = strSql + " HAVING SUM(d.sup_amt) > 0";
                strSql = strSql + " ORDER BY 2 DESC";
                strSql = strSql + " LIMIT 1";

                dt = GVar.Db.GetDataTable(strSql, true, false);

                if (dt == null)
                {
                    strName = "";
                }
                else if (dt.Rows.Count > 0)
                {
                    strName = dt.Rows[0]["name"].ToString() + " (" + string.Format("{0:#,##0.#####}", GMod.ConvertToDouble(dt.Rows[0]["sumval"].ToString())) + "원)";
                }
                else
                {
                    strName = "";
                }

                txt_BastCustSum.Content = strName;

            }

            // 8.5 당월 상품 판매순위 TOP 1
            strName = string.Empty;
            dt = null;
            strSql = string.Empty;
            // Same top-product query as for the day, but over the month-to-date span.
            strSql = "SELECT CONCAT('[',p.code1,'] ', d.pname) AS name, IFNULL(SUM(d.sup_amt), 0) AS sumval";
            strSql = strSql + strWhere;
            strSql = strSql + string.Format(" s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.DateTime.ToString("yyyy-MM-01"), dtpDate.DateText);
            strSql = strSql + strWhere_Cat;
            strSql = strSql + " GROUP BY CONCAT('[',p.code1,'] ', d.pname)";
            strSql = strSql + " HAVING SUM(d.sup_amt) > 0";
            strSql = strSql + " ORDER BY 2 DESC";
            strSql = strSql + " LIMIT 1";

            dt = GVar.Db.GetDataTable(strSql, true, false);

            if (dt == null)
            {
                strName = "";
            }
            else if (dt.Rows.Count > 0)
            {
                strName = dt.Rows[0]["name"].ToString() + " (" + string.Format("{0:#,##0.#####}", GMod.ConvertToDouble(dt.Rows[0]["sumval"].ToString())) + "원)";
            }
            else
            {
                strName = "";
            }

            txt_BastProdMonth.Content = strName;

            // 8.6 당월 거래처 구매순위 TOP 1
            strName = string.Empty;
            dt = null;
            strSql = string.Empty;
            // Same top-customer query as for the day, over the month-to-date span.
            strSql = "SELECT CONCAT('[',c.code1,'] ', c.comp_name) AS name, IFNULL(SUM(d.sup_amt), 0) AS sumval, c.code";
            strSql = strSql + strWhere;
            strSql = strSql + string.Format(" s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.DateTime.ToString("yyyy-MM-01"), dtpDate.DateText);
            strSql = strSql + strWhere_Cat;
            strSql = strSql + " GROUP BY CONCAT('[',c.code1,'] ', c.comp_name), c.code";
            strSql = strSql + " HAVING SUM(d.sup_amt) > 0";
            strSql = strSql + " ORDER BY 2 DESC";
            strSql = strSql + " LIMIT 1";

            dt = GVar.Db.GetDataTable(strSql, true, false);

            if (dt == null)
            {
                strName = "";
            }
            else if (dt.Rows.Count > 0)
            {
                strName = dt.Rows[0]["name"].ToString() + " (" + string.Format("{0:#,##0.#####}", GMod.ConvertToDouble(dt.Rows[0]["sumval"].ToString())) + "원)";
            }
            else
            {
                strName = "";
            }

            txt_BastCustMonth.Content = strName;

            // Runs last so the filter caption is ready when SetExcelPrint copies it.
            SetStoreDeal();
        }

        /// <summary>
        /// 조회조건셋팅하기
        /// </summary>
        private void SetStoreDeal()
        {
            // Builds the filter caption by looking up the display name of each selected code. "전체"
            // is used for all offices, and "선택안됨" for any category left at index 0.
            string strSql = string.Empty;

            string strOfficeComCode = string.Empty;
            string strCustCateName1 = string.Empty;
            string strCustCateName2 = string.Empty;
            string strCustCateName3 = string.Empty;

            if (cmbOffice.SelectedIndex > 0) // 지사(SDCode, SDName)
            {
                // The office code is appended unquoted, so it is used as a numeric code.
                strSql = "SELECT a.comp_name FROM offices AS a WHERE a.code = " + cmbOffice.SelectedValue.ToString();
                strOfficeComCode = GVar.Db.ExecuteScalar(strSql, false);
            }
            else
            {
                strOfficeComCode = "전체";
            }

            if (cmbCustCateCode.SelectedIndex > 0) // 거래처분류1(BCode, BName)
            {
                strSql = "SELECT a.name FROM customer_category AS a WHERE a.code = " + cmbCustCateCode.SelectedValue.ToString();
                strCustCateName1 = GVar.Db.ExecuteScalar(strSql, false);
            }
            else
            {
                strCustCateName1 = "선택안됨";
            }

            if (cmbCustCate2Code.SelectedIndex > 0) // 거래처분류2(MCode, MName)
            {
                strSql = "SELECT a.name FROM customer_category2 AS a WHERE a.code = " + cmbCustCate2Code.SelectedValue.ToString();
                strCustCateName2 = GVar.Db.ExecuteScalar(strSql, false);
            }
            else
            {
                strCustCateName2 = "선택안됨";
            }

            if (cmbCustCate3Code.SelectedIndex > 0) // 거래처분류3(DCode, DName)
            {
                strSql = "SELECT a.name FROM customer_category3 AS a WHERE a.code = " + cmbCustCate3Code.SelectedValue.ToString();
                strCustCateName3 = GVar.Db.ExecuteScalar(strSql, false);
            }
            else
            {
                strCustCateName3 = "선택안됨";
            }

            // The format is office name followed by "[거래처분류 : c1,c2,c3]", always listing all three
            // categories.
            lab_StoreDeal2.Content = strOfficeComCode + "[거래처분류 : " + strCustCateName1 + "," + strCustCateName2 + "," + strCustCateName3 + "]"; 
        }

        /// <summary>
        /// 조회 콤보박스 변경 이벤트
        /// </summary>
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) // 파라매타가 설정될 때(초기let 및 set value값을 설정할 때)는 이벤트 처리를 하지 않는다.
                return;

            // The cast requires SelectedValue to be an int; the query follows either way.
            int selectedValue = (int)cmbOffice.SelectedValue;

            // Re-runs the full query whenever the office changes.
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Saves the new first-category choice so InitControls restores it, then re-queries.
        /// </summary>
        private void cmbCustCateCode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) // 파라매타가 설정될 때(초기let 및 set value값을 설정할 때)는 이벤트 처리를 하지 않는다.
                return;

            //현장출하(웹링크) 연동시 수정금지
            if (GVar.ConfigDB.AddonWeblink == false)
            {
                if (cmbCustCateCode.SelectedValue != null)
                {
                    m_cfgForm.SetValue("거래처관리_분류변경", cmbCustCateCode.SelectedValue.ToString());
                }
                else
                {
                    // A null selection writes back the stored value, so the saved choice is not
                    // lost.
                    m_cfgForm.SetValue("거래처관리_분류변경", m_cfgForm.GetValue("거래처관리_분류변경", "-1"));
                }
            }

            // Triggers the full refresh with the new filter.
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Same save-then-query flow as the first category, using the second category's key.
        /// </summary>
        private void cmbCustCate2Code_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) // 파라매타가 설정될 때(초기let 및 set value값을 설정할 때)는 이벤트 처리를 하지 않는다.
                return;

            //현장출하(웹링크) 연동시 수정금지
            if (GVar.ConfigDB.AddonWeblink == false)
            {
                if (cmbCustCate2Code.SelectedValue != null)
                {
                    m_cfgForm.SetValue("거래처관리_분류2변경", cmbCustCate2Code.SelectedValue.ToString());
                }
                else
                {
                    m_cfgForm.SetValue("거래처관리_분류2변경", m_cfgForm.GetValue("거래처관리_분류2변경", "-1"));
                }
            }

            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Same save-then-query flow as the first category, using the third category's key.
        /// </summary>
        private void cmbCustCate3Code_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) // 파라매타가 설정될 때(초기let 및 set value값을 설정할 때)는 이벤트 처리를 하지 않는다.
                return;
            
            //현장출하(웹링크) 연동시 수정금지
            if (GVar.ConfigDB.AddonWeblink == false)
            {
                if (cmbCustCate3Code.SelectedValue != null)
                {
                    m_cfgForm.SetValue("거래처관리_분류3변경", cmbCustCate3Code.SelectedValue.ToString());
                }
                else
                {
                    m_cfgForm.SetValue("거래처관리_분류3변경", m_cfgForm.GetValue("거래처관리_분류3변경", "-1"));
                }
            }

            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// 내용이 노출되었을때(폼 권한 설정) 이벤트
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // Checks view/use permission for this type and mode each time content is rendered, and
            // closes before any focus change if permission is denied.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, m_bizMode.ToString(), AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }

            dtpDate.Focus();    // 조회일자에 포커스(필드의 값이 있으면 값 전체 선택)
        }

        // ================================
        // 사용자 정의 메소드
        // ================================

        /// <summary>
        /// 2D막대차트 스타일(판매매입현황)
        /// </summary>
        private void Set2DStackedBarStyle(ChartControl _chartControl)
        {
            // 2D 중첩 막대 차트 시리즈 만들기
            BarStackedSeries2D stacked = new BarStackedSeries2D();
            // Creates the single ranking series. Its value column must match the "sumval" alias in
            // RefreshSheet's SQL.
            stacked.Name = "DealSeriesStack";
            stacked.ValueDataMember = "sumval";
            stacked.Model = new TransparentBar2DModel();
            stacked.Label = new SeriesLabel();
            stacked.Label.Indent = 20;
            stacked.Label.ConnectorThickness = 1;
            stacked.Label.ResolveOverlappingMode = ResolveOverlappingMode.Default;
            // Decimal places come from the quantity setting, e.g. a setting of 2 yields "{V:n2}",
            // shown as 1,234.50.
            stacked.Label.TextPattern = "{V:n" + GVar.ConfigDB.OptQtyDecNum.ToString() + "}";

            stacked.LabelsVisibility = true;

            stacked.PointAnimation = new Bar2DFadeInAnimation();

            // 차트에 추가하기
            _chartControl.Diagram.Series.Add(stacked);
        }

        /// <summary>
        /// Saves both radio keys as complements so that InitControls restores exactly one mode.
        /// Only the chart is rebuilt: the summary labels and the Excel grid keep the results of the
        /// last full query until Query runs again.
        /// </summary>
        private void rdoProd_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("rdoProd", rdoProd.IsChecked.ToString());
            if (rdoProd.IsChecked == true)
                m_cfgForm.SetValue("rdoCust", false.ToString());
            else
                m_cfgForm.SetValue("rdoCust", true.ToString());

            this.Cursor = System.Windows.Input.Cursors.Wait;
            this.RefreshSheet(dataChart1);
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Mirror of rdoProd_Click with the keys swapped.
        /// </summary>
        private void rdoCust_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("rdoCust", rdoCust.IsChecked.ToString());
            if (rdoCust.IsChecked == true)
                m_cfgForm.SetValue("rdoProd", false.ToString());
            else
                m_cfgForm.SetValue("rdoProd", true.ToString());

            this.Cursor = System.Windows.Input.Cursors.Wait;
            this.RefreshSheet(dataChart1);
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Bound by the print header template through PageHeaderData; btnPrint_Click fills Title
        /// and LeftText.
        /// </summary>
        private class HeaderData
        {
            public string Title { get; set; }
            public string LeftText { get; set; }
            public string CenterText { get; set; }
        }

        /// <summary>
        /// 출력문자열중 한글사이즈 보정
        /// (한글깨짐 대비)
        /// </summary>
        /// <param name="text"></param>
        /// <param name="length">출력문자열 길이</param>
        /// <param name="isLeftPad">좌측 공백패딩 여부(*주의*:좌우측 패딩은 엑셀시에 좌우측 정렬에 따른 궁여지책임)</param>
        /// <returns></returns>
        private string KorPad(string text, int length, bool isLeftPad)
        {
            // Pads or cuts text to exactly length bytes in Encoding.Default, so that a double-byte
            // Hangul character counts as two columns. isLeftPad right-aligns the text, otherwise
            // it is left-aligned. A zero length gives "".
            if (length == 0) return "";

            // The buffer starts as all spaces; null text returns it unchanged as a blank field of
            // the full width.
            byte[] fmt = new byte[length];
            byte[] frmt;
            for (int i = 0; i < fmt.Length; i++)
            {
                fmt[i] = Encoding.Default.GetBytes(" ")[0];
            }

            if (text == null) return Encoding.Default.GetString(fmt, 0, fmt.Length);

            try
            {
                frmt = Encoding.Default.GetBytes(text);
            }
            catch (Exception)
            {
                return "";
            }

            // Text that fits is copied either to the end of the buffer (right-aligned) or to the
            // start, leaving spaces in the rest.
            if (frmt.Length <= length)
            { //byte가 같거나 작은 경우
                if (isLeftPad)
                {
                    Array.Copy(frmt, 0, fmt, length - frmt.Length, frmt.Length);
                }
                else
                {
                    Array.Copy(frmt, 0, fmt, 0, frmt.Length);
                }
            }
            else
            {
                //한글자르는 경우
                int ck = 0;
                // Counts high-bit bytes backward from the last byte kept. An odd count means the
                // cut splits a double-byte character. Example: length 5 with bytes "AB" plus two
                // Hangul characters (6 bytes): bytes 4, 3 and 2 are high, so ck=3 and byte 4
                // becomes a space, leaving "AB", one Hangul character and a space.
                for (int i = length - 1; i >= 0; i--)
                {
                    if ((frmt[i] & 0x80) == 0) break;
                    ck++;
                }

                if ((ck % 2) == 1)
                {
                    // Replacing the orphaned lead byte avoids decoding half a character.
                    frmt[length - 1] = Encoding.Default.GetBytes(" ")[0];
                }

                Array.Copy(frmt, 0, fmt, 0, length);
            }

            try
            {
                return Encoding.Default.GetString(fmt, 0, fmt.Length);
            }
            catch (Exception)
            {
                return "";
            }
        }
        
        /// <summary>
        /// 엑셀출력용 자료 만들기
        /// </summary>
        private void SetExcelPrint()
        {
            // Rebuilds the grid that Excel export reads: one text column of report lines followed
            // by one line per ranking row.
            string strSql = string.Empty;
            DataTable dt = null;

            dataGrid1.ItemsSource = null;

            // The query gives the table its code1/code2 schema and also returns one row of empty
            // strings, so the grid's first line is blank.
            strSql = "SELECT '' AS code1, '' AS code2 FROM DUAL";
            dt = GVar.Db.GetDataTable(strSql, true, false);

            DataRow row0 = dt.NewRow();
            row0["code1"] = lab_date.Content.ToString();
            dt.Rows.Add(row0);

            DataRow row1 = dt.NewRow();
            // Joins the three store/filter labels, including the caption built by SetStoreDeal.
            row1["code1"] = lab_StoreDeal1.Content.ToString() + lab_StoreDeal2.Content.ToString() + lab_StoreDeal3.Content.ToString();
            dt.Rows.Add(row1);

            DataRow row2 = dt.NewRow();
            row2["code1"] = txt_1DayTotal_Name.Content.ToString() + txt_1DayTotal.Content.ToString();
            dt.Rows.Add(row2);

            DataRow row3 = dt.NewRow();
            row3["code1"] = txt_BefMonthSum_Name.Content.ToString() + txt_BefMonthSum.Content.ToString();
            dt.Rows.Add(row3);

            DataRow row4 = dt.NewRow();
            row4["code1"] = txt_DiffSum_Name.Content.ToString() + txt_DiffSum.Content.ToString();
            dt.Rows.Add(row4);

            DataRow row5 = dt.NewRow();
            row5["code1"] = txt_PreMonthSum_Name.Content.ToString() + txt_PreMonthSum.Content.ToString();
            dt.Rows.Add(row5);

            DataRow row6 = dt.NewRow();
            row6["code1"] = txt_BefMonth_Name.Content.ToString() + txt_BefMonth.Content.ToString();
            dt.Rows.Add(row6);

            DataRow row7 = dt.NewRow();
            row7["code1"] = txt_PercentageChange_Name.Content.ToString() + txt_PercentageChange.Content.ToString();
            dt.Rows.Add(row7);

            DataRow row8 = dt.NewRow();
            // Plain heading row that separates the totals from the top-seller lines.
            row8["code1"] = "특이사항";
            dt.Rows.Add(row8);

            DataRow row9 = dt.NewRow();
            row9["code1"] = txt_BastProd_Name.Content.ToString() + txt_BastProd.Content.ToString();
            dt.Rows.Add(row9);

            DataRow row10 = dt.NewRow();
            row10["code1"] = txt_BastCust_Name.Content.ToString() + txt_BastCust.Content.ToString();
            dt.Rows.Add(row10);

            DataRow row11 = dt.NewRow();
            row11["code1"] = txt_BastCustSum_Name.Content.ToString() + txt_BastCustSum.Content.ToString();
            dt.Rows.Add(row11);

            DataRow row12 = dt.NewRow();
            row12["code1"] = txt_BastProdMonth_Name.Content.ToString() + txt_BastProdMonth.Content.ToString();
            dt.Rows.Add(row12);

            DataRow row13 = dt.NewRow();
            row13["code1"] = txt_BastCustMonth_Name.Content.ToString() + txt_BastCustMonth.Content.ToString();
            dt.Rows.Add(row13);

            DataRow row14 = dt.NewRow();
            row14["code1"] = "판매순위기준[" + xTitle.Content?.ToString() + "]";
            dt.Rows.Add(row14);

            // Appends the chart's ranking in the same descending order. "#,###" formats 1234567 as
            // "1,234,567"; zero would print empty, but the HAVING clause keeps only positive
            // totals.
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow rows = m_dtTable.Rows[i];

                DataRow rows20 = dt.NewRow();
                rows20["code1"] = rows["name"].ToString() + " : " + string.Format("{0:#,###}", double.Parse(rows["sumval"].ToString()));
                dt.Rows.Add(rows20);
            }

            // The table is assigned after all rows are added, replacing the null set at the start.
            dataGrid1.ItemsSource = dt;
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports the hidden grid filled by SetExcelPrint, so it reflects the last full query.
            GMod.ExportToExcel(this.dataGrid1, false, "", false, false, false);
        }

    }
}
