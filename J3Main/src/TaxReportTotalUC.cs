// 세금계산서 합계표: 메뉴 "세금계산서 합계표"(매입 mnuTaxReportTotal_Buy / 매출 mnuTaxReportTotal_Sale)가
// new TaxReportTotalUC(BizMode)로 연다. 형제 화면 TaxReportUC(세금계산서 현황, TaxReportUC.xaml.cs)가 같은 표
// (매출 sale_tax_m/d, 매입 buy_tax_m/d)의 행을 하나씩 보여 준다면, 이 화면은 작성일 기간의 계산서를 거래처별·과세유형별로
// 모아 매수, 공급가액, 세액, 합계를 보여 준다 (신고용 합계표의 거래처별 명세).
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public class TaxReportTotalUC : MdiChildCommon
    {
        /// <summary>
        /// Only BUY or SALE, fixed in the constructor. It picks the tables, the title, the config
        /// and authority keys, the e-tax number column tested by the publish filter and the panel
        /// background.
        /// </summary>
        private readonly BizMode m_BizMode;
        /// <summary>
        /// GetSql splices these table names into the SQL text. The header is aliased a and the
        /// detail b, joined on midx.
        /// </summary>
        private readonly string MainTable;
        private readonly string MainTable_Det;
        /// <summary>
        /// Type name, an underscore and the mode, e.g. "TaxReportTotalUC_BUY".
        /// Window_ContentRendered checks rights against it, so the buy and sale screens are
        /// authorised separately.
        /// </summary>
        private readonly string m_Title_Name;
        private readonly IConfigManager m_cfgForm;
        private readonly IConfigManager m_cfgGrid;
        /// <summary>
        /// Result of the last query, bound to the grid. DataQuery disposes it before loading the
        /// next one.
        /// </summary>
        private DataTable m_dtTable;

        private readonly DockPanel backPanel = new DockPanel();
        private readonly Button btnQuery = new Button { Content = "조회(F5)", Width = 80, Margin = new Thickness(2) };
        private readonly Button btnPrint = new Button { Content = "출력(F7)", Width = 80, Margin = new Thickness(2) };
        private readonly Button btnExcel = new Button { Content = "엑셀(F8)", Width = 80, Margin = new Thickness(2) };
        private readonly Button btnClose = new Button { Content = "닫기(Esc)", Width = 80, Margin = new Thickness(2) };
        /// <summary>
        /// Text1 and Text2 become the inclusive BETWEEN bounds on writedate and the range printed
        /// in the report header.
        /// </summary>
        private readonly MjDateTerm dtpDate = new MjDateTerm { Margin = new Thickness(2) };
        private readonly MjComboBox cmbOffice = new MjComboBox { Width = 120, Margin = new Thickness(2) };
        /// <summary>
        /// Index 0 applies no filter, 1 keeps rows whose e-tax number is empty, and 2 keeps rows
        /// whose number is not empty. GetSql reads the index, not the text.
        /// </summary>
        private readonly ComboBox cmbPublishType = new ComboBox { Width = 80, Margin = new Thickness(2) };
        private readonly MjDataGrid dataGrid1 = new MjDataGrid();
        private readonly TableView dataview = new TableView();

        public TaxReportTotalUC(BizMode _bizMode = BizMode.SALE)
        {
            // Any mode other than BUY, BizMode.BOTH included, is treated as SALE.
            m_BizMode = _bizMode == BizMode.BUY ? BizMode.BUY : BizMode.SALE;
            if (m_BizMode == BizMode.BUY)
            {
                MainTable = "buy_tax_m";
                MainTable_Det = "buy_tax_d";
                Title = "매입 세금계산서 합계표";
            }
            else
            {
                MainTable = "sale_tax_m";
                MainTable_Det = "sale_tax_d";
                Title = "매출 세금계산서 합계표";
            }
            Name = m_BizMode.ToString();
            m_Title_Name = GetType().Name + "_" + m_BizMode.ToString();
            // The form config key joins type name and mode with no separator, e.g.
            // "TaxReportTotalUCSALE", unlike m_Title_Name. The grid config is looked up by this
            // config's ID, so it must be read first.
            m_cfgForm = GMod.GetUserConfig(GetType().Name + m_BizMode.ToString(), 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // Controls are built before the window events are hooked, so every handler finds a
            // complete tree.
            BuildView();
            Loaded += Window_Loaded;
            ContentRendered += Window_ContentRendered;
            Closing += Window_Closing;
            PreviewKeyDown += Window_PreviewKeyDown;
        }

        private static TextBlock Label(string _text)
        {
            return new TextBlock { Text = _text, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(6, 2, 2, 2) };
        }

        /// <summary>
        /// Docks the buttons and filters to the top and adds the grid last, so the DockPanel gives
        /// it the remaining space. It then wires the buttons and filter combos to their actions.
        /// </summary>
        private void BuildView()
        {
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(2) };
            buttons.Children.Add(btnPrint);
            buttons.Children.Add(btnExcel);
            buttons.Children.Add(btnQuery);
            buttons.Children.Add(btnClose);
            var filter = new WrapPanel { Margin = new Thickness(2) };
            filter.Children.Add(Label("작성일"));
            filter.Children.Add(dtpDate);
            filter.Children.Add(Label("영업소"));
            filter.Children.Add(cmbOffice);
            filter.Children.Add(Label("발행"));
            cmbPublishType.Items.Add("전체");
            cmbPublishType.Items.Add("일반");
            cmbPublishType.Items.Add("전자");
            // The default is chosen before the SelectionChanged handler is attached, so it starts
            // no query.
            cmbPublishType.SelectedIndex = 0;
            filter.Children.Add(cmbPublishType);

            // Field names must equal the column aliases produced by GetSql. DataQuery also groups
            // on "tax_type_name".
            foreach (var col in new[] { new[] { "code1", "거래처코드" }, new[] { "comp_sn", "사업자번호" }, new[] { "comp_name", "거래처명" },
                                        new[] { "ceo_name", "대표자" }, new[] { "tax_type_name", "유형" }, new[] { "cnt", "매수" },
                                        new[] { "sup_amt", "공급가액" }, new[] { "vat", "세액" }, new[] { "total", "합계" } })
            {
                dataGrid1.Columns.Add(new GridColumn { FieldName = col[0], Header = col[1], Name = "col_" + col[0] });
            }
            dataview.AllowEditing = false;
            dataGrid1.View = dataview;

            DockPanel.SetDock(buttons, Dock.Top);
            DockPanel.SetDock(filter, Dock.Top);
            backPanel.Children.Add(buttons);
            backPanel.Children.Add(filter);
            backPanel.Children.Add(dataGrid1);
            Content = backPanel;

            btnQuery.Click += (s, e) => DataQuery();
            btnClose.Click += (s, e) => Close();
            btnExcel.Click += (s, e) => GMod.ExportToExcel(dataGrid1, false);
            btnPrint.Click += btnPrint_Click;
            // A change with nothing removed, such as a combo's first selection after it is filled,
            // is ignored. Only switching from one item to another re-queries.
            cmbOffice.SelectionChanged += (s, e) => { if (e.RemovedItems.Count > 0) DataQuery(); };
            cmbPublishType.SelectionChanged += (s, e) => { if (e.RemovedItems.Count > 0) DataQuery(); };
        }

        /// <summary>
        /// If LoadedCommon fails, the screen closes at once. Otherwise it sets the date range,
        /// fills the office combo and styles the grid but runs no query, so the grid stays empty
        /// until 조회 or a filter change.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }
            ControlsUtil.SetDocumentPanelBackground(backPanel, m_BizMode);
            // 이번 달 1일부터 말일까지 (형제 화면과 같다)
            DateTime today = DateTime.Today;
            // With today on the 17th, AddDays(-16) gives the 1st. The next line adds one month and
            // steps one day back, giving the month's last day, 28 to 31.
            dtpDate.SelectedDate1 = today.AddDays(1 - today.Day);
            dtpDate.SelectedDate2 = dtpDate.SelectedDate1.AddMonths(1).AddDays(-1);
            // The ALL item sits at index 0, which is why GetSql adds the office condition only for
            // SelectedIndex > 0. The login user's office is preselected.
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Without view rights for m_Title_Name, the screen closes right after it is first
            // drawn.
            if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.VIEW_OR_USE, false, true))
            {
                Close();
            }
        }

        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            // Saves the form config and the grid layout so the next opening restores them.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only unmodified keys are handled; Ctrl+F5 and the like pass through. PerformClick
            // goes through each button's Click handler, so the print right check still applies.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
            {
                return;
            }
            switch (e.Key)
            {
                case Key.F5: ControlsUtil.PerformClick(btnQuery); e.Handled = true; break;
                case Key.F7: ControlsUtil.PerformClick(btnPrint); e.Handled = true; break;
                case Key.F8: ControlsUtil.PerformClick(btnExcel); e.Handled = true; break;
                case Key.Escape: ControlsUtil.PerformClick(btnClose); e.Handled = true; break;
            }
        }

        /// <summary>
        /// 거래처·과세유형별 합계: 매수는 계산서(midx) 수, 금액은 명세 행의 합 (TaxReportUC의 합계 = 공급가액 + 세액).
        /// </summary>
        private string GetSql()
        {
            // The date texts are quoted as they are, and both ends of the range are inclusive.
            string where = string.Format(" WHERE a.writedate BETWEEN '{0}' AND '{1}'", dtpDate.Text1, dtpDate.Text2);
            // Index 0 is the ALL item. A chosen office value goes through GMod.ConvertToInt before
            // it is appended.
            if (cmbOffice.SelectedIndex > 0)
            {
                where += " AND a.ocode = " + GMod.ConvertToInt(cmbOffice.SelectedValue?.ToString());
            }
            // Sale headers are tested on etax_srvc_no and buy headers on etax_appv_no. An empty
            // value counts as 일반, anything else as 전자.
            string etaxNo = m_BizMode == BizMode.SALE ? "a.etax_srvc_no" : "a.etax_appv_no";
            if (cmbPublishType.SelectedIndex == 1)
            {
                where += " AND " + etaxNo + " = ''";
            }
            else if (cmbPublishType.SelectedIndex == 2)
            {
                where += " AND " + etaxNo + " <> ''";
            }
            // Without the (GV)OtherCustCharge_3CS right, the list is limited to customers whose
            // charge_code is the login user's code.
            if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false, true))
            {
                where += " AND c.charge_code = " + GVar.LoginUser.UserCode;
            }

            // The header is joined to every detail line. So an invoice with lines of 100 + 10 and
            // 200 + 20 adds cnt 1 (DISTINCT midx), sup_amt 300, vat 30 and total 330 to its group.
            // Inner joins drop headers with no detail line or no matching customer. A tax_type
            // equal to TaxTypeEnum.SALE is named 세금계산서, NOTAX is 계산서, and any other value is 영세율.
            // Grouping includes c.code, so customers sharing a name stay apart.
            return "SELECT c.code, c.code1, c.comp_sn, c.comp_name, c.ceo_name, a.tax_type"
                 + string.Format(", CASE a.tax_type WHEN {0} THEN '세금계산서' WHEN {1} THEN '계산서' ELSE '영세율' END AS tax_type_name",
                       (int)TaxTypeEnum.SALE, (int)TaxTypeEnum.NOTAX)
                 + ", COUNT(DISTINCT a.midx) AS cnt, SUM(b.sup_amt) AS sup_amt, SUM(b.vat) AS vat, SUM(b.sup_amt + b.vat) AS total"
                 + " FROM " + MainTable + " AS a"
                 + " INNER JOIN " + MainTable_Det + " AS b ON a.midx = b.midx"
                 + " INNER JOIN customers AS c ON a.ccode = c.code"
                 + where
                 + " GROUP BY c.code, c.code1, c.comp_sn, c.comp_name, c.ceo_name, a.tax_type"
                 + " ORDER BY a.tax_type DESC, c.comp_name, c.code";
        }

        private void DataQuery()
        {
            // The wait cursor is put back in finally, even if the query throws.
            Cursor = Cursors.Wait;
            try
            {
                m_dtTable?.Dispose();
                m_dtTable = GVar.Db.GetDataTable(GetSql());
                dataGrid1.ItemsSource = m_dtTable;
                // Old grouping is cleared first. Grouping by type is applied only when rows came
                // back; an empty result shows MSG_ROWS_ZERO instead.
                dataGrid1.ClearGrouping();
                if (m_dtTable.Rows.Count > 0)
                {
                    dataGrid1.Columns["tax_type_name"].GroupIndex = 0;
                    // Expanding keeps every customer row visible under its 유형 group.
                    dataGrid1.ExpandAllGroups();
                }
                else
                {
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
                }
            }
            finally
            {
                Cursor = Cursors.Arrow;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the (GV)PrintYn right; without it the user only gets the Str11068
            // message.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }
            var content = new MjDataGridPrintContent();
            content.Header.Title = Title;
            // The left header shows the login user's office, not the office chosen in the filter.
            // The right header shows the date range as typed.
            content.Header.LeftText = GVar.LoginUser.OfficeName;
            content.Header.RightText = dtpDate.Text1 + " ~ " + dtpDate.Text2;
            dataGrid1.PrintDialog(content, false, null, true);
        }
    }
}
