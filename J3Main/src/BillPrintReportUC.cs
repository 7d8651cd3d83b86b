// 청구서(거래명세표 통합출력): 메뉴(MainWindow.AccountingToolMenus mnuBillPrintReport)와 매출전표의 연결 메뉴(SaleSaveUC/SaleSaveUC2 mnuLinkWin5 —
// 거래처를 넣고 조회를 누른다)가 연다. 기간 안의 매출처별 전잔액·매출·입금·잔액을 보여 주고, 고른 거래처마다 청구서
// (BaseClasses.Report.BillPrintReport)를 만들어 한 미리보기로 낸다. 조회 옵션(잔액 0 포함, 수동조회)은 BillOptionWindow,
// 인쇄 옵션(칸 너비, 글꼴, 도장, 계좌, 집계 방식…)은 BillPrintOptionWindow가 이 화면의 설정("BillPrintReportUC")에 저장한다.
// 잔액은 거래처원장과 같은 셈이다: 기초잔액(customer_begin_balance, yyyymm 0) + 매출 합계(sale_d.tot_amt) - 입금(amount+dc+usepoint).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses.Report;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// Lists sales customers with the balance before the chosen period, the period's sales and
    /// receipts, and the closing balance, then prints a bill for each ticked customer into one
    /// preview. The grid, toolbar and handlers are built in code. Loaded runs the common setup and
    /// formats the amount columns; ContentRendered checks view rights and runs DataQuery unless the
    /// manual-query option is set. DataQuery fills m_dtTable, and DataPrint later reads its ticked
    /// rows. For each of them, GetDetail queries that customer's sales and receipts, orders them by
    /// date and carries a running balance, and BillPrintReport renders the header row, those lines
    /// and the office row. Every option is read from m_cfgForm under the keys the two option
    /// windows write.
    /// </summary>
    [DesignTimeVisible(false)]
    public class BillPrintReportUC : MdiChildCommon
    {
        /// <summary>옵션 창에서 이 너비 이하로 줄인 칸은 청구서에서 뺀다.</summary>
        private const double MIN_CELL_WIDTH = 5;
        /// <summary>
        /// Holds one width per bill column, used when no width is saved for it. The saved key is
        /// 청구서_칼럼길이 followed by the 1-based column index.
        /// </summary>
        private static readonly string[] DEFAULT_WIDTHS = { "75", "170", "100", "55", "55", "55", "70", "80", "70", "80", "67", "67", "101", "220" };

        private readonly IConfigManager m_cfgForm;
        private readonly IConfigManager m_cfgGrid;
        /// <summary>
        /// Holds the last DataQuery result. It stays null until the first query, and DataPrint does
        /// nothing while it is null.
        /// </summary>
        private DataTable m_dtTable;

        private readonly DockPanel backPanel = new DockPanel();
        internal readonly Button btnQuery = new Button { Content = "조회(F5)", Width = 80, Margin = new Thickness(2) };
        private readonly Button btnPrint = new Button { Content = "인쇄(F7)", Width = 80, Margin = new Thickness(2) };
        private readonly Button btnOption = new Button { Content = "조회 옵션", Width = 80, Margin = new Thickness(2) };
        private readonly Button btnPrintOption = new Button { Content = "인쇄 옵션", Width = 80, Margin = new Thickness(2) };
        private readonly Button btnClose = new Button { Content = "닫기(Esc)", Width = 80, Margin = new Thickness(2) };
        internal readonly MjDateTerm dtpDate = new MjDateTerm { Margin = new Thickness(2) };
        internal readonly FindBox fbCustomer = new FindBox { Width = 240, Margin = new Thickness(2), FindTypes = FindBox.FindBoxFindType.Customers };
        private readonly MjDataGrid dataGrid1 = new MjDataGrid();
        private readonly TableView dataview = new TableView();

        public BillPrintReportUC()
        {
            Title = "청구서";
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // The grid settings are keyed by the form config's ID, so the column layout is stored
            // with this screen's settings.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            BuildView();

            Loaded += Window_Loaded;
            ContentRendered += Window_ContentRendered;
            Closing += Window_Closing;
            PreviewKeyDown += Window_PreviewKeyDown;
        }

        private void BuildView()
        {
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(2) };
            foreach (Button b in new[] { btnQuery, btnPrint, btnOption, btnPrintOption, btnClose })
                buttons.Children.Add(b);
            var filter = new WrapPanel { Margin = new Thickness(2) };
            filter.Children.Add(new TextBlock { Text = "기간", VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(6, 2, 2, 2) });
            filter.Children.Add(dtpDate);
            filter.Children.Add(new TextBlock { Text = "거래처", VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(6, 2, 2, 2) });
            filter.Children.Add(fbCustomer);

            // Only the tick column is editable. DataQuery adds chk to the table as a bool column,
            // so the check editor binds to a real bool.
            AddColumn("chk", "선택", false);
            dataGrid1.Columns["chk"].EditSettings = new CheckEditSettings();
            AddColumn("code1", "거래처코드", true);
            AddColumn("comp_name", "거래처", true);
            AddColumn("pre_balance", "전잔액", true);
            AddColumn("sale_amt", "매출", true);
            AddColumn("recv_amt", "입금", true);
            AddColumn("balance", "잔액", true);
            dataview.AllowEditing = true;
            dataGrid1.View = dataview;

            // DockPanel fills the remaining space with its last child, so the grid is added after
            // the two panels docked to the top.
            DockPanel.SetDock(buttons, Dock.Top);
            DockPanel.SetDock(filter, Dock.Top);
            backPanel.Children.Add(buttons);
            backPanel.Children.Add(filter);
            backPanel.Children.Add(dataGrid1);
            Content = backPanel;

            btnQuery.Click += (s, e) => DataQuery();
            btnPrint.Click += (s, e) => DataPrint();
            // Query options can change which rows appear, so confirming that dialog runs the query
            // again. Print options are read only at print time, so their dialog needs no
            // follow-up.
            btnOption.Click += (s, e) => { if (new BillOptionWindow(m_cfgForm) { Owner = Window.GetWindow(this) }.ShowDialog() == true) DataQuery(); };
            btnPrintOption.Click += (s, e) => new BillPrintOptionWindow(m_cfgForm) { Owner = Window.GetWindow(this) }.ShowDialog();
            btnClose.Click += (s, e) => Close();
        }

        private void AddColumn(string _field, string _header, bool _readOnly)
        {
            dataGrid1.Columns.Add(new GridColumn { FieldName = _field, Header = _header, Name = "col_" + _field, ReadOnly = _readOnly });
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }
            ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE);
            dtpDate.ThisMonth();
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);
            foreach (string f in new[] { "pre_balance", "sale_amt", "recv_amt", "balance" })
                dataGrid1.SetColumnTypeNumber(f, GVar.ConfigDB.OptAmtDecNum);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true))
            {
                Close();
                return;
            }
            // The flag defaults to "False", so the list loads as soon as the screen shows unless
            // manual query has been saved.
            if (m_cfgForm.GetValue("청구서_수동조회", "False") != "True")
                DataQuery();
        }

        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only a bare F5, F7 or Esc acts. With Ctrl, Alt or Shift held, the key passes on
            // untouched.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
            Button target = e.Key == Key.F5 ? btnQuery : e.Key == Key.F7 ? btnPrint : e.Key == Key.Escape ? btnClose : null;
            if (target != null)
            {
                ControlsUtil.PerformClick(target);
                e.Handled = true;
            }
        }

        private System.Data.Common.DbParameter[] Params(int _ccode = 0)
        {
            return new[]
            {
                GVar.Db.CreateDbParameter("@from", dtpDate.SelectedDate1.Date),
                GVar.Db.CreateDbParameter("@to", dtpDate.SelectedDate2.Date),
                GVar.Db.CreateDbParameter("@ocode", GVar.LoginUser.OfficeCode),
                GVar.Db.CreateDbParameter("@ccode", _ccode),
            };
        }

        /// <summary>매출처(biztype 매출·양쪽)마다 전잔액·기간 매출·입금·잔액, 거래처 한 곳이면 그 거래처만.</summary>
        private void DataQuery()
        {
            int ccode = fbCustomer.GetCodeToInt();
            // A receipt lowers the balance by its amount, discount and used points together: a
            // 100,000 payment with a 2,000 discount and 1,000 in points counts as 103,000.
            string recvAmt = "SUM(r.amount + r.dc + r.usepoint)";
            // pre_balance is the opening balance stored under yyyymm 0, plus all sales before
            // @from, minus all receipts before @from. Each part is wrapped in IFNULL, so a
            // customer with no such rows adds 0 instead of making the whole sum NULL.
            string sql = "SELECT c.code, c.code1, c.comp_name, c.comp_alias, c.telno, c.faxno, c.comp_sn, c.ceo_name,"
                + " CONCAT(IFNULL(ba.bankalias, ''), ' ', IFNULL(bb.acntnumber, ''), '(', IFNULL(bb.accountholder, ''), ')') AS bankname,"
                + " IFNULL(b.begin_recvbl, 0)"
                + " + IFNULL((SELECT SUM(d.tot_amt) FROM sale_m AS m INNER JOIN sale_d AS d ON m.midx = d.midx WHERE m.ccode = c.code AND m.dealdate < @from), 0)"
                + " - IFNULL((SELECT " + recvAmt + " FROM receive AS r WHERE r.ccode = c.code AND r.dealdate < @from), 0) AS pre_balance,"
                + " IFNULL((SELECT SUM(d.tot_amt) FROM sale_m AS m INNER JOIN sale_d AS d ON m.midx = d.midx WHERE m.ccode = c.code AND m.dealdate BETWEEN @from AND @to), 0) AS sale_amt,"
                + " IFNULL((SELECT " + recvAmt + " FROM receive AS r WHERE r.ccode = c.code AND r.dealdate BETWEEN @from AND @to), 0) AS recv_amt"
                + " FROM customers AS c"
                + " LEFT JOIN customer_begin_balance AS b ON (b.ccode = c.code AND b.yyyymm = 0)"
                + " LEFT JOIN bankbook AS bb ON c.bankbook_code_sale = bb.nidx"
                + " LEFT JOIN bank AS ba ON bb.bankcode = ba.code"
                + " WHERE c.code > 0 AND c.biztype IN (" + (int)BizMode.SALE + ", " + (int)BizMode.BOTH + ")";
            // A chosen customer is shown even when hidden or belonging to another office.
            // Otherwise only visible customers of the login office, or shared ones, are listed.
            sql += ccode > 0 ? " AND c.code = @ccode" : " AND c.hidden = 0 AND (c.ocode = @ocode OR c.custshare = true)";
            sql += " ORDER BY c.comp_name";

            DataTable dt = GVar.Db.GetDataTable(sql, Params(ccode));
            if (dt == null) return;

            // balance and chk exist only in this client-side table. balance is pre_balance +
            // sale_amt - recv_amt, for example 500,000 + 200,000 - 300,000 = 400,000.
            dt.Columns.Add("balance", typeof(double));
            dt.Columns.Add("chk", typeof(bool)).DefaultValue = false;
            bool zeroBalance = m_cfgForm.GetValue("청구서_잔액0포함", "True") == "True";
            foreach (DataRow dr in dt.Rows)
            {
                double balance = GMod.ConvertToDouble(dr["pre_balance"]) + GMod.ConvertToDouble(dr["sale_amt"]) - GMod.ConvertToDouble(dr["recv_amt"]);
                dr["balance"] = balance;
                // Unless zero balances are kept, a row is dropped only when the list covers all
                // customers, the balance rounds to zero at six decimals, and the period has no
                // sales. A customer who bought and paid in full in the period therefore stays
                // listed.
                if (!zeroBalance && ccode <= 0 && Math.Round(balance, 6) == 0 && GMod.ConvertToDouble(dr["sale_amt"]) == 0)
                    dr.Delete();
            }
            // Delete only marks rows as deleted. AcceptChanges removes them, so the tick loop and
            // the grid see only the rows that remain.
            dt.AcceptChanges();
            foreach (DataRow dr in dt.Rows)
                dr["chk"] = ccode > 0;      // 거래처 한 곳을 조회하면 바로 인쇄할 수 있게 골라 둔다

            m_dtTable = dt;
            dataGrid1.ItemsSource = m_dtTable;
            // An empty result still replaces the grid's source, so the old list disappears before
            // the message shows.
            if (m_dtTable.Rows.Count == 0)
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
        }

        /// <summary>고른 거래처마다 청구서 한 부, 한 미리보기에 이어서.</summary>
        private void DataPrint()
        {
            // Commits a checkbox still being edited, so its tick is in the table before the rows
            // are read.
            dataview.CommitEditing();
            if (m_dtTable == null) return;
            // The pattern test counts only a cell holding true as ticked.
            List<DataRow> rows = m_dtTable.Rows.Cast<DataRow>().Where(r => r["chk"] is bool b && b).ToList();
            if (rows.Count == 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            // The heading data comes from the login office. If there is no such row, nothing is
            // printed and no message is shown.
            DataRow office = GVar.Db.GetDataTable("SELECT comp_name, telno1, faxno, comp_sn, ceo_name FROM offices WHERE code = @ocode", Params()) is DataTable o && o.Rows.Count > 0 ? o.Rows[0] : null;
            if (office == null) return;

            // A width that is saved but not numeric goes through ConvertToDouble like any other;
            // the sum of all widths goes to the report as the total width.
            double[] widths = new double[DEFAULT_WIDTHS.Length];
            for (int i = 0; i < widths.Length; i++)
                widths[i] = GMod.ConvertToDouble(m_cfgForm.GetValue("청구서_칼럼길이" + (i + 1), DEFAULT_WIDTHS[i]));
            Dictionary<string, object> items = PrintItems();
            string sDate = dtpDate.SelectedDate1.ToString("yyyy-MM-dd"), eDate = dtpDate.SelectedDate2.ToString("yyyy-MM-dd");
            bool landscape = m_cfgForm.GetValue("청구서_가로인쇄", "False") == "True";

            BillPrintReport report = null;
            foreach (DataRow cust in rows)
            {
                // Each customer row is copied into a one-row table with the same columns, so
                // changing balance here leaves the grid row as it was.
                DataRow header = m_dtTable.Clone().Rows.Add(cust.ItemArray);
                // With the previous balance left out, the bill's total shows only the period's
                // movement: a closing 400,000 minus a previous 500,000 gives -100,000.
                if (m_cfgForm.GetValue("청구서_합계금액전미수미포함", "False") == "True")
                    header["balance"] = GMod.ConvertToDouble(cust["balance"]) - GMod.ConvertToDouble(cust["pre_balance"]);
                // Columns the options narrowed to MIN_CELL_WIDTH or less are left off this bill.
                var one = new BillPrintReport(header, GetDetail(cust), office, widths, widths.Sum(), items, sDate, eDate, MIN_CELL_WIDTH, landscape);
                // The document has to be created before its pages exist. The first bill keeps its
                // pages and each later bill appends its pages to them, so the preview shows all
                // bills as one document.
                one.CreateDocument();
                if (report == null)
                    report = one;
                else
                    report.Pages.AddRange(one.Pages);
            }
            // report is always set here, since rows held at least one row. Page numbers are not
            // carried on across the joined bills.
            report.PrintingSystem.ContinuousPageNumbering = false;

            var window = new DevExpress.Xpf.Printing.DocumentPreviewWindow { Owner = Window.GetWindow(this), WindowState = WindowState.Maximized };
            window.Model = new MjXtraReportPreviewModel(report, window);
            window.ShowDialog();
        }

        /// <summary>인쇄 옵션 창이 저장한 값들을 청구서가 읽는 형으로.</summary>
        private Dictionary<string, object> PrintItems()
        {
            // Turns a saved "True"/"False" string into a bool, using the given default when the
            // key is absent.
            Func<string, string, bool> flag = (k, d) => m_cfgForm.GetValue(k, d) == "True";
            return new Dictionary<string, object>
            {
                { "청구서_상호명폰트크기", m_cfgForm.GetValue("청구서_상호명폰트크기", "10") },
                { "청구서_디테일줄높이", m_cfgForm.GetValue("청구서_디테일줄높이", "32") },
                { "청구서_내용폰트크기", m_cfgForm.GetValue("청구서_내용폰트크기", "10") },
                { "청구서_계좌폰트크기", m_cfgForm.GetValue("청구서_계좌폰트크기", m_cfgForm.GetValue("청구서_내용폰트크기", "10")) },
                { "청구서_페이지수표시", flag("청구서_페이지수표시", "False") },
                { "청구서_발행일자표시", flag("청구서_발행일자표시", "False") },
                { "청구서_도장인쇄", flag("청구서_도장인쇄", "False") },
                { "청구서_도장파일경로", m_cfgForm.GetValue("청구서_도장파일경로", string.Empty) },
                { "청구서_도장사이즈", GMod.ConvertToDouble(m_cfgForm.GetValue("청구서_도장사이즈", "1.8")) },
                { "청구서_박스/낱개표시", flag("청구서_박스/낱개표시", "False") },
                { "청구서_약칭으로인쇄", flag("청구서_약칭으로인쇄", "False") },
                { "청구서_인쇄상호명", GMod.ConvertToInt(m_cfgForm.GetValue("청구서_인쇄상호명", "0")) },
                { "청구서_계좌번호입력구분", GMod.ConvertToInt(m_cfgForm.GetValue("청구서_계좌번호입력구분", "0")) },
                { "청구서_계좌번호텍스트", m_cfgForm.GetValue("청구서_계좌번호텍스트", string.Empty) },
                { "청구서_제목_설정", GMod.ConvertToInt(m_cfgForm.GetValue("청구서_제목_설정", "0")) },
                { "청구서_제목", m_cfgForm.GetValue("청구서_제목", string.Empty) },
            };
        }

        /// <summary>
        /// 한 거래처의 기간 내역: 전잔액 줄, 매출 줄(품목별; 옵션에 따라 일자별·명세표별로 모으고 반품은 따로), 입금 줄(옵션),
        /// 일자 순으로 늘어놓고 잔액을 이어 셈한다.
        /// </summary>
        private DataTable GetDetail(DataRow _cust)
        {
            int ccode = GMod.ConvertToInt(_cust["code"]);
            // When pcode is 1, the line's own unit_det is taken instead of the product's unit. The
            // LEFT JOIN keeps lines whose product row is missing.
            string sql = "SELECT m.dealdate, m.midx, d.seq, d.pname, d.pnorm, d.qty, d.box_qty, d.pce_qty,"
                + " IF(d.pcode = 1, d.unit_det, p.unit) AS unit, d.price, d.dc AS dc_sale, d.sup_amt, d.vat, d.tot_amt, d.remarks"
                + " FROM sale_m AS m INNER JOIN sale_d AS d ON m.midx = d.midx LEFT JOIN product_m AS p ON d.pcode = p.code"
                + " WHERE m.ccode = @ccode AND m.dealdate BETWEEN @from AND @to";
            if (m_cfgForm.GetValue("청구서_거래명세표_발행_기준", "0") == "1")
                sql += " AND m.receipt_yn = 1";     // 명세표 발행분만
            sql += " ORDER BY m.dealdate, m.midx, d.seq";
            DataTable sale = GVar.Db.GetDataTable(sql, Params(ccode)) ?? new DataTable();

            // Text columns hold what is printed as text and double columns hold the amounts.
            // sort_date and sort_kind only order the lines, and sort_date stays empty only in the
            // previous-balance row added later.
            var detail = new DataTable();
            foreach (string c in new[] { "dealdate", "pname", "pnorm", "qty", "unit", "remarks", "seq" })
                detail.Columns.Add(c, typeof(string));
            foreach (string c in new[] { "price", "dc_sale", "sup_amt", "vat", "tot_amt", "receive", "dc_recv", "remain_amount" })
                detail.Columns.Add(c, typeof(double));
            detail.Columns.Add("sort_date", typeof(DateTime));
            detail.Columns.Add("sort_kind", typeof(int));

            bool boxQty = m_cfgForm.GetValue("청구서_박스/낱개표시", "False") == "True";
            string sumType = m_cfgForm.GetValue("청구서_출력시집계구분", "0");     // 0 품목별 상세, 1 일자별 집계, 2 명세표별 집계
            bool returnApart = m_cfgForm.GetValue("청구서_집계반품따로표기", "False") == "True";
            if (sumType == "0")
            {
                foreach (DataRow s in sale.Rows)
                {
                    double qty = GMod.ConvertToDouble(s["qty"]);
                    // With box/piece display on, qty prints as box/piece(total), so 2 boxes and 3
                    // pieces with qty 27 give 2/3(27). The # format drops trailing zero decimals.
                    string qtyText = boxQty ? string.Format("{0:#,##0.#####}/{1:#,##0.#####}({2:#,##0.#####})", s["box_qty"], s["pce_qty"], qty) : qty.ToString("#,##0.#####");
                    AddLine(detail, (DateTime)s["dealdate"], 1, s["pname"].ToString(), s["pnorm"].ToString(), qtyText, s["unit"].ToString(),
                        GMod.ConvertToDouble(s["price"]), GMod.ConvertToDouble(s["dc_sale"]), GMod.ConvertToDouble(s["sup_amt"]), GMod.ConvertToDouble(s["vat"]),
                        GMod.ConvertToDouble(s["tot_amt"]), 0, 0, s["remarks"].ToString());
                }
            }
            else
            {
                // The grouping key is the date, plus the slip key when sumType is 2, plus a return
                // flag when returns are kept apart. With sumType 1 and no return split, all of a
                // day's lines fall into one 매출 line.
                var groups = sale.Rows.Cast<DataRow>().GroupBy(s => new
                {
                    Date = (DateTime)s["dealdate"],
                    Slip = sumType == "2" ? s["midx"].ToString() : string.Empty,
                    Return = returnApart && GMod.ConvertToDouble(s["qty"]) < 0,
                });
                foreach (var g in groups)
                {
                    // In slip mode the line is named after the slip's first item plus 외 n건 for the
                    // rest, so three items give the first name followed by 외 2건.
                    string name = sumType == "2"
                        ? g.First()["pname"] + (g.Count() > 1 ? string.Format(" 외 {0}건", g.Count() - 1) : string.Empty)
                        : (g.Key.Return ? "반품" : "매출");
                    // Grouped lines keep price at 0 and sum the quantity, discount, supply, VAT
                    // and total of their rows.
                    AddLine(detail, g.Key.Date, 1, name, string.Empty, g.Sum(s => GMod.ConvertToDouble(s["qty"])).ToString("#,##0.#####"), string.Empty, 0,
                        g.Sum(s => GMod.ConvertToDouble(s["dc_sale"])), g.Sum(s => GMod.ConvertToDouble(s["sup_amt"])), g.Sum(s => GMod.ConvertToDouble(s["vat"])),
                        g.Sum(s => GMod.ConvertToDouble(s["tot_amt"])), 0, 0, string.Empty);
                }
            }

            if (m_cfgForm.GetValue("청구서_입금내역출력", "True") == "True")
            {
                // receive here is amount plus points, with the discount in its own column. The
                // running balance subtracts both, which matches amount+dc+usepoint in the list
                // query.
                DataTable recv = GVar.Db.GetDataTable("SELECT r.dealdate, r.amount + r.usepoint AS receive, r.dc, r.remarks FROM receive AS r"
                    + " WHERE r.ccode = @ccode AND r.dealdate BETWEEN @from AND @to ORDER BY r.dealdate, r.nidx", Params(ccode)) ?? new DataTable();
                bool remarks = m_cfgForm.GetValue("청구서_입금비고출력", "False") == "True";
                bool skipZero = m_cfgForm.GetValue("청구서_입금액_0원_출력제외", "False") == "True";
                foreach (DataRow r in recv.Rows)
                {
                    double amount = GMod.ConvertToDouble(r["receive"]);
                    // The zero test uses amount plus points only, so a receipt made of discount
                    // alone is skipped as well when this option is on.
                    if (skipZero && amount == 0) continue;
                    AddLine(detail, (DateTime)r["dealdate"], 2, "입금", string.Empty, string.Empty, string.Empty, 0, 0, 0, 0, 0,
                        amount, GMod.ConvertToDouble(r["dc"]), remarks ? r["remarks"].ToString() : string.Empty);
                }
            }

            // Sorting by date and then kind puts each day's sales (kind 1) before its receipts
            // (kind 2). ToTable copies the rows in that order into a new table.
            DataView ordered = new DataView(detail) { Sort = "sort_date, sort_kind" };
            DataTable result = ordered.ToTable();
            // withPre is the reverse of the leave-out-previous-balance option. When the previous
            // balance is left out, the running balance starts at 0, matching the header balance
            // DataPrint changed.
            bool withPre = m_cfgForm.GetValue("청구서_합계금액전미수미포함", "False") != "True";
            double remain = withPre ? GMod.ConvertToDouble(_cust["pre_balance"]) : 0;
            DataRow pre = result.NewRow();
            pre["pname"] = "전잔액";
            pre["remain_amount"] = remain;
            result.Rows.InsertAt(pre, 0);

            // The saved index picks the date format and is clamped to 0..2, so an out-of-range
            // value gives the full or the shortest format instead of an index error.
            string dateFormat = new[] { "yyyy-MM-dd", "yy-MM-dd", "MM-dd" }[Math.Min(2, Math.Max(0, GMod.ConvertToInt(m_cfgForm.GetValue("청구서_인쇄_일자_날짜형식", "0"))))];
            int seq = 1;
            foreach (DataRow dr in result.Rows)
            {
                // Numbering covers every row, so the previous-balance row is 1 and the first dated
                // line is 2.
                dr["seq"] = (seq++).ToString();
                // The previous-balance row has no sort_date; it keeps only its remain_amount and
                // blank date.
                if (dr["sort_date"] == DBNull.Value) continue;
                // Starting from 400,000, a sale with a total of 50,000 gives 450,000, and a later
                // receipt of 30,000 with a 1,000 discount gives 419,000.
                remain += GMod.ConvertToDouble(dr["tot_amt"]) - GMod.ConvertToDouble(dr["receive"]) - GMod.ConvertToDouble(dr["dc_recv"]);
                dr["remain_amount"] = remain;
                dr["dealdate"] = ((DateTime)dr["sort_date"]).ToString(dateFormat);
            }
            return result;
        }

        /// <summary>
        /// Kind 1 rows get only the sale amounts and kind 2 rows only the receipt amounts. The
        /// other side's columns stay DBNull.
        /// </summary>
        private static void AddLine(DataTable _dt, DateTime _date, int _kind, string _pname, string _pnorm, string _qty, string _unit,
            double _price, double _dc, double _sup, double _vat, double _tot, double _receive, double _dcRecv, string _remarks)
        {
            DataRow dr = _dt.NewRow();
            dr["sort_date"] = _date;
            dr["sort_kind"] = _kind;
            dr["pname"] = _pname;
            dr["pnorm"] = _pnorm;
            dr["qty"] = _qty;
            dr["unit"] = _unit;
            if (_kind == 1)
            {
                dr["price"] = _price;
                dr["dc_sale"] = _dc;
                dr["sup_amt"] = _sup;
                dr["vat"] = _vat;
                dr["tot_amt"] = _tot;
            }
            else
            {
                dr["receive"] = _receive;
                dr["dc_recv"] = _dcRecv;
            }
            dr["remarks"] = _remarks;
            _dt.Rows.Add(dr);
        }
    }
}
