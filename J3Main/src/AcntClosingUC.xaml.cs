/*
 * Builds a yearly income-statement closing sheet for one office and lets the user enter closing
 * amounts and turn them into closing journal entries. RefreshSheet runs a fixed pipeline: GetData1
 * builds the account rows, GetData2 fills amt1 from auto-closing slips and amt2 from ordinary
 * slips, GetData3 adds cost-of-goods figures, GetData4 loads saved closing input into amt3,
 * GetData5 drops empty leaves, and GetData6 and GetData7 compute subtotals. Edits to amt3 on
 * writable rows go to account_closing_m and account_closing_d through InsertData or UpdateData,
 * then GetData7 recomputes the amt3 totals. CreateClosingData posts the entered amounts into an
 * account book linked to the closing master, and DeleteClosingData removes those lines.
 * RefreshSheet resets m_midx, m_acntMidx and m_bCreatedClosingData and GetData4 reloads them from
 * the database, so a query must run before any edit, create or delete.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Docking.Base;
using J3Main.DbObject;
using J3Main.Modules;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using RichTextBox = System.Windows.Controls.RichTextBox;
using TextBox = System.Windows.Controls.TextBox;

namespace J3Main
{
    /// <summary>
    /// 결산작업(손익계산서)
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class AcntClosingUC : MdiChildCommon
    {
        #region [Fields]
        /// <summary>
        /// Form settings, looked up by this control's type name and saved again by ClosingCommon
        /// when the window closes.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, keyed by the form config's ID, so m_cfgForm must be loaded first.
        /// </summary>
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// First day of the queried year, set in RefreshSheet and passed to the stock cost lookup.
        /// </summary>
        private DateTime m_dateFrom;
        /// <summary>
        /// Last day of December of the selected year; its year and yyyyMM drive every query, the
        /// master lookup and the account book date.
        /// </summary>
        private DateTime m_dateTo;
        /// <summary>
        /// Source of the cost-of-goods figures (opening inventory and cost details) used by
        /// GetData3_2StockCalc.
        /// </summary>
        private AccountYearlySaleCostTable m_salecostTbl;
        /// <summary>
        /// True when the linked account book already has detail rows; CreateClosingData refuses to
        /// run while it is set and DeleteClosingData requires it.
        /// </summary>
        private bool m_bCreatedClosingData;
        /// <summary>
        /// Set when the user lacks INPUT authority; every write path (cell edit, insert, update,
        /// create, delete) checks it and stops.
        /// </summary>
        private bool m_isReadOnlyAuth;
        /// <summary>
        /// midx of the account_closing_m row for December of the year and the office, or -1 when
        /// none exists yet, in which case InsertData creates it.
        /// </summary>
        private int m_midx;
        /// <summary>
        /// Account book master linked through account_closing_m.accountbook_code, or -1 until
        /// GetData4 reads it or CreateClosingData creates it.
        /// </summary>
        private int m_acntMidx;
        #endregion

        #region [Constructor]
        public AcntClosingUC()
        {
            // Controls must exist before any field below is used by the load and render handlers.
            InitializeComponent();
            m_isReadOnlyAuth = false;
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_salecostTbl = new AccountYearlySaleCostTable(GVar.Db);
            m_bCreatedClosingData = false;
        }
        #endregion

        #region [Window Event]
        /// <summary>
        /// Closes the child window when common loading or control setup fails, so no query runs on
        /// a half-built form.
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
        /// Returns false only when LoadedCommon fails; the office and year combos are filled here,
        /// and the grid is left empty until a query runs.
        /// </summary>
        private bool InitControls()
        {
            if (!LoadedCommon(m_cfgForm))
            {
                return false;
            }

            // 그리드 설정
            InitSpread(dataGrid1);

            // 사무소
            J3Main.Modules.FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            // Non-admin users are locked to their own office, which was preselected from the login
            // user.
            if (!GVar.LoginUser.IsAdmin)
            {
                cmbOffice.IsEnabled = false;
            }

            // 년도
            int[] years = new int[10];
            // Fills ten years counting back from the current one: if the current year is Y, the
            // list is Y, Y-1, ... Y-9, and index 0 selects Y.
            for (int i = 0; i < years.Length; i++)
            {
                years[i] = DateTime.Today.Year - i;
            }
            cmbYear.ItemsSource = years;
            cmbYear.SelectedIndex = 0;

            // Setting SelectedIndex above raises cmb_SelectionChanged with no removed items, so no
            // query is triggered during setup.
            return true;
        }

        private void InitSpread(MjDataGrid _grid)
        {
            // Applies the saved grid layout with grid borders and no custom summary row.
            _grid.SetMjStyle(m_cfgGrid, this, 
                MjDataGrid.MjDataGridStyle.NORMAL	// 보더: 격자
                , MjDataGrid.CustomSummaryType.None			// 총계 종류
                );

            // 자료형
            _grid.SetColumnTypeNumber("amt1", GVar.ConfigDB.OptAmtDecNum);
            // amt1, amt2, amt3 and tot all show the configured number of amount decimals.
            _grid.SetColumnTypeNumber("amt2", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("amt3", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("tot", GVar.ConfigDB.OptAmtDecNum);
        }

        /// <summary>
        /// Authority is checked after rendering: without VIEW_OR_USE the window closes; without
        /// INPUT the grid becomes read-only and the delete button is disabled.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 접근권한
            if ( !GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false) )
            {
                Close();
                return;
            }
            // The create button stays enabled here; CreateClosingData checks m_isReadOnlyAuth
            // itself.
            if (!GVar.Auth.GetValue(GetType().Name, AuthorityType.INPUT, false))
            {
                m_isReadOnlyAuth = true;
                tableView1.AllowEditing = false;
                btnDel.IsEnabled = false;
            }
        }

        /// <summary>
        /// Saves form settings and the grid layout so column widths and order persist for the next
        /// open.
        /// </summary>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// Shortcut keys act only with no modifier held: F5 queries, F7 prints, F8 exports to Excel
        /// and Escape closes.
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
                    // While a cell editor is open, Escape is left to the grid so it cancels the
                    // edit instead of closing the window.
                    if (dataGrid1.View.ActiveEditor != null) break;
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Asks for confirmation first; the sheet is reloaded only after a successful create so
        /// m_bCreatedClosingData and m_acntMidx reflect the new account book.
        /// </summary>
        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04033, Properties.Resources.Str07055), Properties.Resources.Str07055) == MessageBoxResult.No)
                return;
            if (CreateClosingData())
            {
                RefreshSheet();
            }
        }

        /// <summary>
        /// Same confirm-then-reload pattern as create; the reload clears m_bCreatedClosingData once
        /// the detail lines are gone.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04033, Properties.Resources.Str07056), Properties.Resources.Str07056) == MessageBoxResult.No)
                return;
            if (DeleteClosingData())
            {
                RefreshSheet();
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        /// <summary>
        /// Printing needs the separate (GV)PrintYn permission on top of access to this form.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            var head = new MjDataGridPrintContent();
            head.Header.Title = Title;
            // Takes the office text after the closing bracket plus one more character; for a text
            // of "[01] Main" the bracket is at index 3, so the substring starts at 5 and gives
            // "Main".
            head.Header.LeftText = cmbOffice.Text.Substring(cmbOffice.Text.IndexOf("]") +2);
            // The period header always covers January to December of the selected year.
            head.Header.CenterText = string.Format("( 기간: {0}년 01월 ~ {0}년 12월 )", cmbYear.Text);
            dataGrid1.PrintDialog(head);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        /// <summary>
        /// Re-queries when the office changes, but only for a real change with both a removed and
        /// an added item.
        /// </summary>
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || e.AddedItems.Count == 0) return;
            // Skips the event when the added item's value does not match the combo's current
            // SelectedValue, so a transient selection does not trigger a query.
            if ((int)((DataRowView)e.AddedItems[0])[cmbOffice.SelectedValuePath] != (int)cmbOffice.SelectedValue) return;
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Reloads the whole sheet for the selected office and year; each stage needs the rows and
        /// columns left by the previous one.
        /// </summary>
        private void RefreshSheet()
        {
            this.Cursor = Cursors.Wait;

            // Resets closing state so values from a previous office or year can't leak into edits;
            // GetData4 sets them again when a master exists.
            m_bCreatedClosingData = false;
            m_midx = -1;
            m_acntMidx = -1;
            // For a selected year Y, m_dateTo becomes the last day of December of Y and m_dateFrom
            // becomes January 1 of Y.
            m_dateTo = DateTimeUtil.LastDayOfMonth(new DateTime((int)cmbYear.SelectedItem, 12, 1));
            m_dateFrom = new DateTime(m_dateTo.Year, 1, 1);
            
            // 조회
            var dtTable = GetData1_Accounts();
            // A null table or a failed stage stops the refresh and leaves the grid's previous data
            // in place.
            if (dtTable == null) return;
            if (!GetData2_Slip(dtTable)) return;
            if (!GetData3_Stock(dtTable)) return;
            if (!GetData4_CloseData(dtTable)) return;
            if (!GetData5_RemoveEmptyRows(dtTable)) return;

            // 계산된 합계
            GetData6_SlipSum(dtTable);
            GetData7_CloseSum(dtTable);

            // Accepting changes makes the loaded values the baseline, so a later RejectChanges on
            // a failed edit restores the queried amount.
            dtTable.AcceptChanges();
            dataGrid1.ItemsSource = dtTable;
            this.Cursor = Cursors.Arrow;

            // An empty result shows a floating notice; otherwise focus moves into the grid for
            // keyboard entry.
            if (dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false);
            }
            if (dtTable.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }
        }

        /// <summary>
        /// 계정과목 조회
        /// </summary>
        private DataTable GetData1_Accounts()
        {
            // Builds the row skeleton of the statement; every later stage relies on the account
            // codes created here through Rows.Find.
            var sbQry = new StringBuilder();

            // Leaf accounts of categories starting with 4 come in as lv 9 rows and are never
            // writable.
            sbQry.Append("SELECT a.cate_code, a.code AS account_code, a.name AS account_name, a.balance_side, a.sum_code, 9 AS lv, 0 AS is_writeable");
            sbQry.Append(" FROM accounts a");
            sbQry.Append(" WHERE a.cate_code LIKE '4%'");
            sbQry.Append(" UNION ALL");
            // Category headers of kind 4 get account_code '00000' plus their code, so they cannot
            // collide with real account codes, and they take their own lv.
            sbQry.Append(" SELECT a.code, CONCAT('00000', a.code), a.name, a.balance_side, a.parent_code, a.lv, 0");
            sbQry.Append(" FROM account_category a");
            sbQry.Append(" WHERE a.kind_code = 4 AND a.lv > 0");
            // 판매관리비 추가계정과목
            sbQry.Append(" UNION ALL");
            // Extra writable rows under category 434: accounts referenced by rel_code from
            // accounts named 감가상각누계액.
            sbQry.Append(" SELECT '434', a.code AS account_code, a.name AS account_name, a.balance_side, a.sum_code, 9 AS lv, 1");
            sbQry.Append(" FROM accounts a INNER JOIN");
            sbQry.Append(" (SELECT rel_code FROM accounts a");
            sbQry.Append(" WHERE a.rel_code IS NOT NULL");
            sbQry.Append(" AND a.name = '감가상각누계액') b ON a.code = b.rel_code");
            sbQry.Append(" UNION ALL");
            sbQry.Append(" SELECT '435', a.code AS account_code, a.name AS account_name, a.balance_side, a.sum_code, 9 AS lv, 1");
            sbQry.Append(" FROM accounts a INNER JOIN");
            sbQry.Append(" (SELECT rel_code FROM accounts a");
            sbQry.Append(" WHERE a.rel_code IS NOT NULL");
            sbQry.Append(" AND a.name = '대손충당금') b ON a.code = b.rel_code");
            sbQry.Append(" UNION ALL");
            sbQry.Append(" SELECT '436', a.code AS account_code, a.name AS account_name, a.balance_side, a.sum_code, 9 AS lv, 1");
            sbQry.Append(" FROM accounts a");
            // Extra writable rows under category 436 come from every account whose cate_code is
            // 123.
            sbQry.Append(" WHERE a.cate_code = '123'");
            // Sorting by cate_code then account_code puts each header ('00000430') before its
            // leaves in category 430, since '0' sorts before other digits.
            sbQry.Append(" ORDER BY 1, 2");

            // The primary key on account_code is what the many Rows.Find calls depend on, and it
            // rejects a second row with the same code.
            var dt = GVar.Db.GetDataTable(sbQry.ToString());
            GVar.Db.CreateTablePrimaryKey(dt, "account_code");
            // Per-row amounts: amt1 comes from auto-closing slips, amt2 from ordinary slips, amt3
            // from closing input; the _cr and _dr columns hold raw credit and debit sums.
            dt.Columns.Add("amt1_cr", typeof(double));
            dt.Columns.Add("amt1_dr", typeof(double));
            dt.Columns.Add("amt1", typeof(double));
            dt.Columns.Add("amt2_cr", typeof(double));
            dt.Columns.Add("amt2_dr", typeof(double));
            dt.Columns.Add("amt2", typeof(double));
            dt.Columns.Add("amt3", typeof(double));
            // tot is computed by the DataTable itself: with amt2 = 500 and amt3 null it shows 500;
            // with amt2 null it stays null.
            dt.Columns.Add("tot", typeof(double), "amt2 + ISNULL(amt3, 0)");

            // 매출원가
            var rows = dt.Rows.Find("45100");
            // Each call inserts right after the previous row (default _insPos 1), so the six cost
            // rows follow 45100 in the order Z0, Z1, Z2, Z3, Z6, Z9; only Z9 (the total) is
            // writable.
            rows = AddRow(dt, rows: rows, _cateCode: "420", _acntCode: "451Z0", _acntName: Properties.Resources.Str01242/* 기초상품재고액*/, _lv: 3, _drcrType: AccountDrCrType.Debit);
            rows = AddRow(dt, rows: rows, _cateCode: "420", _acntCode: "451Z1", _acntName: Properties.Resources.Str01244/* 상품매입액*/, _lv: 3, _drcrType: AccountDrCrType.Debit);
            rows = AddRow(dt, rows: rows, _cateCode: "420", _acntCode: "451Z2", _acntName: Properties.Resources.Str01247/* 매입에누리 및 환출액*/, _lv: 3, _drcrType: AccountDrCrType.Credit);
            rows = AddRow(dt, rows: rows, _cateCode: "420", _acntCode: "451Z3", _acntName: Properties.Resources.Str06887/* 매입할인액*/, _lv: 3, _drcrType: AccountDrCrType.Credit);
            rows = AddRow(dt, rows: rows, _cateCode: "420", _acntCode: "451Z6", _acntName: Properties.Resources.Str01250/* 기말상품재고액*/, _lv: 3, _drcrType: AccountDrCrType.Credit);
            rows = AddRow(dt, rows: rows, _cateCode: "420", _acntCode: "451Z9", _acntName: Properties.Resources.Str01254/* 매출원가 합계*/, _lv: 3, _isWriteable: 1, _drcrType: AccountDrCrType.Credit);
            // 판매및관리비
            rows = dt.Rows.Find("00000430");
            // _insPos 0 places the 429 subtotal at the position of the 430 header, pushing the
            // header down; 431 then lands directly after the 430 header.
            AddRow(dt, rows: rows, _cateCode: "429", _acntCode: "00000429", _acntName: Properties.Resources.Str06880, _lv: 1, _insPos: 0);
            AddRow(dt, rows: rows, _cateCode: "430", _acntCode: "00000431", _acntName: "직원급여 외", _lv: 2);

            // 80800 is moved to just before row 20200 and made writable; if 20200 is not in the
            // table, Find gives null and the row is appended at the end.
            rows = dt.Rows.Find("20200"); // 070:미지급비용 20200
            rows = MoveRow(dt, dt.Rows.Find("80800")/* 081:퇴직급여(전입액) 80800에서 이동*/, _cateCode: "432", _acntName: "퇴직급여(전입액)", _lv: 2, rows: rows,
                _addInsPos: 0, _isWriteable: 1);
            // 81800 goes right after the moved 80800 row, keeps its name because the empty string
            // means no rename, and stays read-only.
            rows = MoveRow(dt, dt.Rows.Find("81800")/* 083:감가상각비 81800에서 이동 */, _cateCode: "434", _acntName: string.Empty, _lv: 2, rows: rows, _isWriteable: 0);

            // 83500 is moved to just before row 10800 and renamed under category 435.
            rows = dt.Rows.Find("10800");   //  05:매출채권 10800 
            rows = MoveRow(dt, dt.Rows.Find("83500")/* 087:대손상각 83500에서 이동*/, _cateCode: "435", _acntName: "대손상각", _lv: 2, rows: rows,
                _addInsPos: 0);

            // 84000 is moved to just before row 23100 under category 436.
            rows = dt.Rows.Find("23100"); // 08: 무형고정자산 23100
            MoveRow(dt, dt.Rows.Find("84000")/* 087:무형자산상각비 84000에서 이동*/, _cateCode: "436", _acntName: "무형고정자산상각", _lv: 2, rows: rows, _addInsPos: 0);

            // 영업외비용
            rows = dt.Rows.Find("00000440");
            // Subtotal rows 439 and 459 go in front of the 440 and 460 headers, in the same way as
            // 429.
            rows = AddRow(dt, rows: rows, _cateCode: "439", _acntCode: "00000439", _acntName: Properties.Resources.Str06881, _lv: 1, _insPos: 0);
            // 특별손실 
            rows = dt.Rows.Find("00000460");
            rows = AddRow(dt, rows: rows, _cateCode: "459", _acntCode: "00000459", _acntName: Properties.Resources.Str06882, _lv: 1, _insPos: 0);
            // 법인세 
            rows = AddRow(dt, rows: null, _cateCode: "460", _acntCode: "13600", _acntName: "법인세 선납세금", _lv: 9, _isWriteable: 1);
            // Tax rows 13600 and 26100 and the final 469 net-income row have no anchor, so they
            // are appended in that order at the end of the table.
            rows = AddRow(dt, rows: null, _cateCode: "460", _acntCode: "26100", _acntName: "법인세 추가계상액", _lv: 9, _isWriteable: 1);

            // 당기순익
            rows = AddRow(dt, rows: null, _cateCode: "469", _acntCode: "00000469", _acntName: Properties.Resources.Str06891/*당기순이익*/, _lv: 1);


            // 입력여부
            sbQry.Clear();
            // Collects accounts in categories 111, 122 and 123 that either had a prior-year
            // balance or got an ordinary debit this year for the office.
            sbQry.Append("SELECT d.account_code");
            sbQry.Append(" FROM account_yearly_bs d");
            sbQry.Append(" INNER JOIN accounts a ON d.account_code = a.code");
            sbQry.AppendFormat(" WHERE d.yyyy = '{0}'", m_dateTo.Year - 1);
            sbQry.AppendFormat(" AND d.ocode = {0}", cmbOffice.SelectedValue);
            sbQry.Append(" AND a.cate_code IN ('111','122','123')");
            sbQry.Append(" UNION ");
            sbQry.Append("SELECT DISTINCT d.account_code");
            sbQry.Append(" FROM accountbook_m m");
            sbQry.Append(" INNER JOIN accountbook_d d ON m.midx = d.midx");
            sbQry.Append(" INNER JOIN accounts a ON d.account_code = a.code");
            sbQry.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", m_dateTo.ToString("yyyy-01-01"), m_dateTo.ToString("yyyy-MM-dd"));
            sbQry.AppendFormat(" AND m.ocode = {0}", cmbOffice.SelectedValue);
            sbQry.Append(" AND a.cate_code IN ('111','122','123')");
            sbQry.Append(" AND d.slip_type < 5");
            sbQry.Append(" AND d.dr_amt IS NOT NULL");
            var dt2 = GVar.Db.GetDataTable(sbQry.ToString());
            GVar.Db.CreateTablePrimaryKey(dt2, "account_code");
            // 잔액/거래가 없는 행 삭제함
            foreach(var chgRow in dt.Select("cate_code IN ('434','435','436') AND lv = 9"))
            {
                // Extra 434/435/436 leaves whose account has no balance or debit in that list are
                // dropped; Select returns an array, so removing rows inside the loop is allowed.
                if (dt2.Rows.Find(chgRow["account_code"]) == null)
                    dt.Rows.Remove(chgRow);
            }

            // 계정과목 표기방식
            IndentAcntName(dt);

            // Names are indented last, after all inserts and moves, because numbering depends on
            // final row order.
            return dt;
        }

        /// <summary>
        /// Creates a detached row, fills the key columns and either appends it (rows null) or
        /// inserts it at the anchor's index plus _insPos (0 = before the anchor, 1 = after it). The
        /// new row is returned so calls can be chained.
        /// </summary>
        private DataRow AddRow(DataTable _dtTable, string _cateCode, string _acntCode, string _acntName, sbyte _lv, DataRow rows, int _insPos = 1, int _isWriteable = 0,
            AccountDrCrType _drcrType = AccountDrCrType.Debit)
        {
            var row = _dtTable.NewRow();
            row["cate_code"] = _cateCode;
            row["account_code"] = _acntCode;
            row["account_name"] = _acntName;
            row["balance_side"] = _drcrType;
            row["lv"] = _lv;
            row["is_writeable"] = _isWriteable;
            if (rows == null)
            {
                _dtTable.Rows.Add(row);
            }
            else
            {
                _dtTable.Rows.InsertAt(row, _dtTable.Rows.IndexOf(rows) + _insPos);
            }
            return row;
        }

        /// <summary>
        /// Re-creates an existing row at a new position with a new category, level and writable
        /// flag. Values are copied and the source removed before the new row is added, because the
        /// primary key rejects two rows with the same account_code.
        /// </summary>
        private DataRow MoveRow(DataTable _dtTable, DataRow _dtRowSrc, string _cateCode, string _acntName, sbyte _lv, DataRow rows, int _addInsPos = 1, 
            int _isWriteable = 0)
        {
            var row = _dtTable.NewRow();
            row.ItemArray = _dtRowSrc.ItemArray;
            _dtTable.Rows.Remove(_dtRowSrc);
            row["cate_code"] = _cateCode;
            if (_acntName != string.Empty)
                row["account_name"] = _acntName;
            row["lv"] = _lv;
            row["is_writeable"] = _isWriteable;
            if (rows == null)
            {
                _dtTable.Rows.Add(row);
            }
            else
            {
                _dtTable.Rows.InsertAt(row, _dtTable.Rows.IndexOf(rows) + _addInsPos);
            }
            return row;
        }

        /// <summary>
        /// 계정과목 표현 방식
        /// </summary>
        private void IndentAcntName(DataTable _dtTable)
            // ReSharper disable once SuggestBaseTypeForParameter
        {
            // Numbers and indents names by level in one pass over the table's row order. Example
            // for lv 1, 2, 9, 2: " 1. A", "    1) B", "        C", "    2) D".
            string[] indents = { "", new string(' ', 2), new string(' ', 4), new string(' ', 6), new string(' ', 8) };
            int addnum = 0;
            int cnt2 = 0, cnt3 = 0;
            foreach (DataRow row in _dtTable.Rows)
            {
                string prefix, suffix;
                sbyte lv = Convert.ToSByte(row["lv"]);

                // A lv 1 row takes the next top number, padded to width 2, and resets the lv 2 and
                // lv 3 counters.
                if (lv == 1)
                {
                    addnum++;
                    cnt2 = cnt3 = 0;
                    prefix = indents[0];
                    suffix = addnum.ToString().PadLeft(2) + ". ";
                }
                else if (lv == 2)
                {
                    cnt2++;
                    cnt3 = 0;
                    prefix = indents[2];
                    suffix = string.Format("{0}) ", cnt2);
                }
                else if (lv == 3)
                {
                    cnt3++;
                    prefix = indents[3];
                    suffix = string.Format("({0}) ", cnt3);
                }
                else
                {
                    // Any other level: 2 spaces when no lv 2 or lv 3 has been seen since the last
                    // lv 1, 2 spaces after a run of lv 3 rows (also restarting the lv 3 count),
                    // otherwise 8 spaces.
                    if (cnt2 == 0 && cnt3 == 0)
                    {
                        prefix = indents[1];
                    }
                    else if (cnt3 > 0)
                    {
                        cnt3 = 0;
                        prefix = indents[1];
                    }
                    else
                    {
                        prefix = indents[4];
                    }
                    suffix = string.Empty;
                }
                // The name is overwritten in place, so calling this twice on the same table would
                // prefix the numbers twice.
                row["account_name"] = string.Format("{0}{1}{2}", prefix, suffix, row["account_name"]);
            }
        }

        /// <summary>
        /// 전표를 조회하여 기초/기말 계산
        /// </summary>
        private bool GetData2_Slip(DataTable _dtTableMain)
        {
            // Runs the same query twice: pass 0 reads slip types 5 and 6 of auto-closing account
            // books into amt1, and pass 1 reads slip types below 5 of all other input paths into
            // amt2.
            var sbQry = new StringBuilder();
            string[] fldNm = { "amt1", "amt2" };

            for (int i = 0; i < 2; i++)
            {
                sbQry.Clear();
                sbQry.Append("SELECT d.account_code");
                sbQry.Append(", SUM(d.dr_amt) AS dr, SUM(d.cr_amt) AS cr");
                sbQry.Append(" FROM accountbook_m m");
                sbQry.Append(" INNER JOIN accountbook_d d ON m.midx = d.midx");
                sbQry.Append(" INNER JOIN accounts a1 ON d.account_code = a1.code");
                sbQry.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", m_dateTo.ToString("yyyy-01-01"), m_dateTo.ToString("yyyy-MM-dd"));
                sbQry.AppendFormat(" AND m.ocode = {0}", cmbOffice.SelectedValue);
                sbQry.Append(" AND a1.cate_code LIKE '4%'");
                if (i == 0)
                {
                    sbQry.Append(" AND d.slip_type IN (5,6)");
                    sbQry.AppendFormat(" AND m.input_type = {0}", (int)DataInputPath.ACNT_AUTO_CLOSING);
                }
                else
                {
                    sbQry.Append(" AND d.slip_type < 5");
                    sbQry.AppendFormat(" AND m.input_type <> {0}", (int)DataInputPath.ACNT_AUTO_CLOSING);
                }
                sbQry.Append(" GROUP BY d.account_code");
                var dt = GVar.Db.GetDataTable(sbQry.ToString());
                // A failed query aborts the refresh; an empty result just leaves the columns null.
                if (dt == null) return false;

                // Net amount follows the account's side: balance_side 0 (debit) gives dr - cr,
                // otherwise cr - dr; dr 1,000 and cr 200 give 800 on a debit account and -800 on a
                // credit one.
                foreach (DataRow row in dt.Rows)
                {
                    var rows = _dtTableMain.Rows.Find(row["account_code"]);
                    double drAmt = GMod.ConvertDbToDouble(row["dr"]);
                    double crAmt = GMod.ConvertDbToDouble(row["cr"]);
                    double acntAmt;
                    if (Convert.ToSByte(rows["balance_side"]) == 0)  // 차변
                    {
                        acntAmt = drAmt - crAmt;
                    }
                    else
                    {
                        acntAmt = crAmt - drAmt;
                    }
                    rows[fldNm[i] + "_dr"] = drAmt;
                    rows[fldNm[i] + "_cr"] = crAmt;
                    rows[fldNm[i]] = acntAmt;
                }
            }

            return true;
        }

        /// <summary>
        /// 재고자산 조회: 상품매출원가 계정과목만
        /// </summary>
        private bool GetData3_Stock(DataTable _dtTable)
        {
            // Adds up the stock figures of cost of goods: debit items add and credit items
            // subtract. Opening 100, purchases 500, returns 20, discounts 10 and ending 150 give
            // 100 + 500 - 20 - 10 - 150 = 420.
            double totAmt = 0;
            string costAcntCode = "45100";  // 상품매출원가

            // 상품매출원가
            totAmt += GetData3_2StockCalc(_dtTable, 0, costAcntCode, "451Z0"); //기초재고
            totAmt += GetData3_2StockCalc(_dtTable, 1, costAcntCode, "451Z1"); //상품매입액
            totAmt += GetData3_2StockCalc(_dtTable, 2, costAcntCode, "451Z2"); //매입에누리
            totAmt += GetData3_2StockCalc(_dtTable, 3, costAcntCode, "451Z3"); //매입할인
            totAmt += GetData3_2StockCalc(_dtTable, 6, costAcntCode, "451Z6"); //기말재고금액

            // 매출원가합계
            _dtTable.Rows.Find(costAcntCode)["amt2_dr"] = totAmt;

            // The total replaces 45100's slip debit sum; since it is always written, even as 0,
            // GetData5 never removes 45100.
            return true;
        }

        /// <summary>
        /// Fetches one stock figure: index 0 is the prior year's ending inventory and other indexes
        /// are cost details for the year. Nonzero amounts go into amt2_dr or amt2_cr by the row's
        /// side and come back signed (+ for debit, - for credit); a zero amount removes the row and
        /// returns 0.
        /// </summary>
        private double GetData3_2StockCalc(DataTable _dtTable, int _columnIndex, string _costAcntCode, string _itemAcntCode)
        {
            double itemAmt = 0;
            double amt;
            if (_columnIndex == 0)
            {
                amt = m_salecostTbl.GetEndInventoryByYearlyIs(_costAcntCode, m_dateTo.Year - 1, (int)cmbOffice.SelectedValue);
            }
            else
            {

                amt = m_salecostTbl.GetCostDetailsAmount(_costAcntCode, _columnIndex, m_dateFrom, m_dateTo, (int)cmbOffice.SelectedValue);
            }
            var rows = _dtTable.Rows.Find(_itemAcntCode);
            if (amt != 0)
            {
                if (Convert.ToSByte(rows["balance_side"]) == 0)  // 차변
                {
                    rows["amt2_dr"] = amt;
                    itemAmt = amt;
                }
                else
                {
                    rows["amt2_cr"] = amt;
                    itemAmt = -amt;
                }
            }
            else
            {
                _dtTable.Rows.Remove(rows);
            }
            return itemAmt;
        }

        /// <summary>
        /// 결산입력 금액 조회
        /// </summary>
        private bool GetData4_CloseData(DataTable _dtTableMain)
        {
            // Loads the saved closing input for December of the year and the office into amt3,
            // setting m_midx, m_acntMidx and m_bCreatedClosingData.
            var sbQry = new StringBuilder();

            // 년월로 Master의 midx, 분개코드 확인
            sbQry.Append("SELECT m.midx, m.accountbook_code FROM account_closing_m m");
            sbQry.AppendFormat(" WHERE m.yyyymm = {0}", m_dateTo.ToString("yyyyMM"));
            sbQry.AppendFormat(" AND m.ocode = {0}", cmbOffice.SelectedValue);
            
            var rowGet = GVar.Db.GetDataRow(sbQry.ToString());
            // With no master the sheet simply has no amt3, and m_midx stays -1 until the first
            // edit creates one.
            if (rowGet == null) return true;
            
            // m_bCreatedClosingData is set only when the linked account book has at least one
            // detail row, so a master with an empty book still allows creation.
            m_midx = (int)rowGet["midx"];
            if (rowGet["accountbook_code"] != DBNull.Value)
            {
                m_acntMidx = (int) rowGet["accountbook_code"];
                m_bCreatedClosingData = GVar.Db.IsExistRow("accountbook_d", "midx = " + m_acntMidx);
            }

            // 디테일 조회
            sbQry.Clear();
            sbQry.Append("SELECT d.account_code, d.amt FROM account_closing_d d");
            sbQry.AppendFormat(" WHERE d.midx = {0}", m_midx);
            var dt = GVar.Db.GetDataTable(sbQry.ToString());
            if (dt == null) return false;
            // Zero amounts are deleted from the database as they are read, which keeps the rule
            // the edit handler relies on: an amount of 0 or null means no detail row exists.
            foreach (DataRow row in dt.Rows)
            {
                if ((double) row["amt"] == 0)
                {
                    // 잘못 저장된 것 지우기
                    string qry = "DELETE FROM account_closing_d";
                    qry += string.Format(" WHERE midx = {0} AND account_code = '{1}'",
                        m_midx, row["account_code"]);
                    GVar.Db.ExecuteNonQuery(qry);
                }
                else
                {
                    // Saved codes that no longer have a row in the sheet are ignored.
                    var rows = _dtTableMain.Rows.Find(row["account_code"]);
                    if (rows != null)
                    {
                        rows["amt3"] = (double) row["amt"];
                    }
                }

            }
            return true;
        }

        /// <summary>
        /// 조회후 금액이 0인 행은 제외
        /// </summary>
        private bool GetData5_RemoveEmptyRows(DataTable _dtTable)
        {
            // Drops read-only leaf rows that got no debit or credit from either slip pass; header,
            // subtotal and writable rows always stay, as do rows with stock figures.
            foreach (DataRow row in _dtTable.Select("lv = 9 AND is_writeable = 0 AND amt1_cr IS NULL AND amt1_dr IS NULL AND amt2_cr IS NULL AND amt2_dr IS NULL"))
            {
                _dtTable.Rows.Remove(row);
            }
            return true;
        }

        /// <summary>
        /// 소계
        /// </summary>
        private void GetData6_SlipSum(DataTable _dtTable)
        {
            // Fills the amt1 and amt2 subtotals: category header sums, the copied salary line, the
            // profit chain, and finally the net amounts of every row.
            DataRow rows, row_431, row_430;
            string[] fldNm = {"amt1_dr", "amt1_cr", "amt2_dr", "amt2_cr"};
            object o;

            // 각 계정분류별 합계
            foreach (DataRow row in _dtTable.Select("lv = 1"))
            {
                for (int i = 0; i < fldNm.Length; i++)
                {
                    // Compute gives DBNull when no lv 9 row of that category has a value, and then
                    // the header is left as it was.
                    o = _dtTable.Compute(string.Format("Sum({0})", fldNm[i]), 
                        string.Format("lv = 9 AND cate_code = '{0}'", row["cate_code"]));
                    if (o != DBNull.Value)
                    {
                        row[fldNm[i]] = (double)o;
                    }
                }
            }

            // 급여
            row_431 = _dtTable.Rows.Find("00000431");
            // Row 431 repeats only the amt2 debit and credit of the 430 header, because the loop
            // starts at index 2.
            row_430 = _dtTable.Rows.Find("00000430");
            for (int i = 2; i < fldNm.Length; i++)
            {
                if (row_430[fldNm[i]] != DBNull.Value)
                {
                    row_431[fldNm[i]] = (double) row_430[fldNm[i]];
                }
            }

            // 매출총이익
            rows = _dtTable.Rows.Find("00000429");
            // Gross profit 429 = header 410 minus header 420, from their debit/credit sums.
            PlusDataRows(_dtTable, new[] { "410", "420" }, new[] { '-' }, rows);

            // 영업이익
            rows = _dtTable.Rows.Find("00000439");
            // Operating profit 439 = 429 - 430, so 429 must be filled first.
            PlusDataRows(_dtTable, new[] { "429", "430" }, new[] { '-' }, rows);

            // 경상이익
            rows = _dtTable.Rows.Find("00000459");
            // 459 = 439 + 440 - 450; each operator applies to the category that follows it.
            PlusDataRows(_dtTable, new[] { "439", "440", "450" }, new[] { '+', '-' }, rows);
            // 당기순익 
            rows = _dtTable.Rows.Find("00000469");
            // Net income 469 = 459 - 460, the last link in the chain.
            PlusDataRows(_dtTable, new[] { "459", "460" }, new[] { '-' }, rows);

            // Amt1, Amt2
            foreach (DataRow row in _dtTable.Rows)
            {
                // Every row, headers included, gets amt1 and amt2 from its dr/cr columns with
                // nulls counted as 0, so after this no row has a null amt1 or amt2.
                string[] fldNm2 = { "amt1", "amt2" };
                for (int i = 0; i < 2; i++)
                {
                    double drAmt = row[fldNm2[i] + "_dr"] == DBNull.Value ? 0 : (double)row[fldNm2[i] + "_dr"];
                    double crAmt = row[fldNm2[i] + "_cr"] == DBNull.Value ? 0 : (double)row[fldNm2[i] + "_cr"];
                    double amt = 0;

                    if (Convert.ToSByte(row["balance_side"]) == 0)  // 차변
                    {
                        amt = drAmt - crAmt;
                    }
                    else
                    {
                        amt = crAmt - drAmt;
                    }
                    row[fldNm2[i]] = amt;
                }
            }

        }

        /// <summary>
        /// 결산입력금액 Sum - Amt3
        /// </summary>
        private void GetData7_CloseSum(DataTable _dtTable)
        {

            // Rolls up amt3 (closing input) into the related rows and the profit chain; it also
            // runs after every cell edit, so it recomputes from the leaf values each time.
            object o;
            DataRow rows;
            double itemAmt = 0;

            // 상품매출원가합계
            rows = _dtTable.Rows.Find("45100");
            // The cost-of-goods total entered on 451Z9 is shown negated on 45100: an entry of 420
            // becomes -420, and the same value goes to the 420 header.
            if (rows != null)
            {
                itemAmt = GMod.ConvertDbToDouble(_dtTable.Rows.Find("451Z9")["amt3"]) * -1;
                rows["amt3"] = itemAmt;
            }
            // 매출원가합계
            rows = _dtTable.Rows.Find("00000420");
            rows["amt3"] = itemAmt;

            // 감가상각비
            rows = _dtTable.Rows.Find("81800");
            // The 81800, 83500 and 84000 rows take the amt3 sums of their 434, 435 and 436 leaves;
            // when Compute returns DBNull the row keeps its earlier amt3.
            o = _dtTable.Compute("Sum(amt3)", "lv = 9 AND cate_code = '434'");
            if ( o != DBNull.Value)
            {
                rows["amt3"] = (double) o;
            }
            // 대손상각
            rows = _dtTable.Rows.Find("83500");
            o = _dtTable.Compute("Sum(amt3)", "lv = 9 AND cate_code = '435'");
            if (o != DBNull.Value)
            {
                rows["amt3"] = (double)o;
            }
            // 무형고정자산상각 
            rows = _dtTable.Rows.Find("84000");
            o = _dtTable.Compute("Sum(amt3)", "lv = 9 AND cate_code = '436'");
            if ( o != DBNull.Value)
            {
                rows["amt3"] = (double)o;
            }

            // 판매및관리비
            itemAmt = 0;
            // The 430 header's amt3 is the sum of the four moved expense rows, with nulls counted
            // as 0.
            rows = _dtTable.Rows.Find("80800");
            itemAmt += GMod.ConvertDbToDouble(rows["amt3"]);    // 퇴직급여
            rows = _dtTable.Rows.Find("81800");
            itemAmt += GMod.ConvertDbToDouble(rows["amt3"]);    // 감가상각비
            rows = _dtTable.Rows.Find("83500");
            itemAmt += GMod.ConvertDbToDouble(rows["amt3"]);    // 대손상각
            rows = _dtTable.Rows.Find("84000");
            itemAmt += GMod.ConvertDbToDouble(rows["amt3"]);    // 무형자산상각비
            rows = _dtTable.Rows.Find("00000430");
            rows["amt3"] = itemAmt;

            // 법인세 추가계상액
            rows = _dtTable.Rows.Find("00000460");
            // The 460 header takes the sum of all lv 9 rows in category 460, which includes the
            // two tax rows added in GetData1.
            o = _dtTable.Compute("Sum(amt3)", "lv = 9 AND cate_code = '460'");
            if (o != DBNull.Value)
            {
                rows["amt3"] = (double) o;
            }

            // 계정분류별합계 - Amt3
            // 매출총이익
            rows = _dtTable.Rows.Find("00000429");
            // The same profit chain as GetData6, but on amt3 and in that order, since each
            // subtotal feeds the next.
            PlusDataRows2(_dtTable, new[] { "410", "420" }, new[] { '-' }, rows);

            // 영업이익
            rows = _dtTable.Rows.Find("00000439");
            PlusDataRows2(_dtTable, new[] { "429", "430" }, new[] { '-' }, rows);

            // 경상이익
            rows = _dtTable.Rows.Find("00000459");
            PlusDataRows2(_dtTable, new[] { "439", "440", "450" }, new[] { '+', '-' }, rows);

            // 당기순익 
            rows = _dtTable.Rows.Find("00000469");
            PlusDataRows2(_dtTable, new[] { "459", "460" }, new[] { '-' }, rows);
        }

        /// <summary>
        /// Combines the debit/credit sums of category header rows into the target: each header is
        /// netted by its own side, the first becomes the start value and the rest are added or
        /// subtracted per _op[i-1]. If 410 nets 1,000 and 420 nets 600, a debit-side target gets
        /// 400 in _dr. A missing header leaves the target untouched.
        /// </summary>
        private void PlusDataRows(DataTable _dtTable, string[] _cate, char[] _op, DataRow _newRow)
        {
            string[] fldNm = { "amt1", "amt2" };
            var lstSum = new List<double>() { 0, 0 };

            for (int i = 0; i < _cate.Length; i++)
            {
                var row = _dtTable.Rows.Find("00000" + _cate[i]);
                if (row == null) return;
                for (int k = 0; k < 2; k++)
                {
                    double drAmt = GMod.ConvertDbToDouble(row[fldNm[k] + "_dr"]);
                    double crAmt = GMod.ConvertDbToDouble(row[fldNm[k] + "_cr"]);
                    double amt = 0;
                    if (Convert.ToSByte(row["balance_side"]) == 0)  // 차변
                    {
                        amt = drAmt - crAmt;
                    }
                    else
                    {
                        amt = crAmt - drAmt;
                    }
                    if (i == 0)
                    {
                        lstSum[k] = amt;
                    }
                    else if (_op[i - 1] == '+')
                    {
                        lstSum[k] += amt;
                    }
                    else
                    {
                        lstSum[k] -= amt;
                    }
                }
            }
            for (int k = 0; k < 2; k++)
            {
                if (Convert.ToSByte(_newRow["balance_side"]) == 0)  // 차변
                {
                    _newRow[fldNm[k] + "_dr"] = (double)lstSum[k];
                }
                else
                {
                    _newRow[fldNm[k] + "_cr"] = (double)lstSum[k];
                }
            }
        }

        /// <summary>
        /// Like PlusDataRows but on amt3 alone, with no side netting: for 439 = 429 - 430, amt3
        /// values of 300 and 100 give 200. Nulls count as 0, and a missing header leaves the target
        /// unchanged.
        /// </summary>
        private void PlusDataRows2(DataTable _dtTable, string[] _cate, char[] _op, DataRow _newRow)
        {
            double sum = 0;
            for (int i = 0; i < _cate.Length; i++)
            {
                var row = _dtTable.Rows.Find("00000" + _cate[i]);
                if (row == null) return;
                var amt = GMod.ConvertDbToDouble(row["amt3"]);
                if (i == 0)
                {
                    sum = amt;
                }
                else if (_op[i - 1] == '+')
                {
                    sum += amt;
                }
                else
                {
                    sum -= amt;
                }
            }
            _newRow["amt3"] = sum;
        }

        #region [Query ComboBox, TextBox]

        /// <summary>
        /// Re-queries on a real selection change; the first selection made during setup has no
        /// removed items and is ignored.
        /// </summary>
        private void cmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        #region [TableView Event]

        private void tableView1_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // Only rows marked is_writeable can be edited. The flag is a constant of the query (INT
            // on MariaDB, BIGINT on MySQL), so it is read at either width.
            if (Convert.ToInt64(((DataRowView) e.Row)["is_writeable"]) == 0)
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Saves an amt3 edit at once; failure of any step rolls the cell back with RejectChanges.
        /// </summary>
        private void tableView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (dataGrid1.isCellValueChangedNotEvent) return;

            // Both reference equality and Equals are checked so that boxed copies of the same
            // value count as unchanged.
            var row = ((DataRowView) e.Row).Row;

            // 변한 값이 없으면 return
            if (e.OldValue == e.Value || e.OldValue.Equals(e.Value)) return;

            // 접근권한
            if (m_isReadOnlyAuth)
            {
                // Read-only users get a notice and their edit is reverted.
                MsgBox.ShowInformation(Properties.Resources.Str04008);
                row.RejectChanges();
                return;
            }

            // An old value of null or 0 means no detail row exists, because zero rows are deleted
            // on load and on update, so the edit becomes an insert; any other old value is an
            // update.
            bool isNew = false;
            if (e.OldValue == DBNull.Value || (double)e.OldValue == 0)
            {
                isNew = true;
            }

            if (isNew) // insert
            {
                if (!InsertData(row))
                {
                    row.RejectChanges();
                    return;
                }
            }
            else // update
            {
                if (!UpdateData(row))   
                {
                    row.RejectChanges();
                    return;
                }
            }
            // The row is accepted before totals are recomputed so it becomes the new baseline for
            // a later reject.
            row.AcceptChanges();

            // 계산된 합계
            GetData7_CloseSum((DataTable)dataGrid1.ItemsSource);
        }

        /// <summary>
        /// DB Insert
        /// </summary>
        private bool InsertData(DataRow _dtRow)
        {
            // Creates the month master on the first saved amount, then inserts the detail row with
            // the entered amount, the row's side and the creator and updater.
            string qry;
            var sbQry = new StringBuilder();

            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008);
                return false;
            }

            // Master 저장
            if (m_midx == -1)
            {
                // The new master's id is taken from the last insert id and kept in m_midx for the
                // following inserts and updates.
                qry = "INSERT INTO account_closing_m (yyyymm, ocode) VALUES (";
                sbQry.Clear();
                GVar.Db.InsertAppendN(sbQry, m_dateTo.ToString("yyyyMM"));
                GVar.Db.InsertAppendN(sbQry, (int)cmbOffice.SelectedValue);
                sbQry.Append(")");
                qry = qry + sbQry.ToString();
                if (GVar.Db.ExecuteNonQuery(qry) <= 0)
                {
                    return false;
                }
                m_midx = GVar.Db.GetLastInsertID();
                sbQry.Clear();
            }

            // Detail 저장
            qry = "INSERT INTO account_closing_d (midx, account_code, amt, balance_side, data_created, data_creator, data_updater) VALUES (";
            // Zero affected rows counts as a failure so the caller reverts the cell.
            GVar.Db.InsertAppendN(sbQry, m_midx);
            GVar.Db.InsertAppendA(sbQry, _dtRow["account_code"]);
            GVar.Db.InsertAppendN(sbQry, _dtRow["amt3"]);
            GVar.Db.InsertAppendN(sbQry, _dtRow["balance_side"]);
            GVar.Db.InsertAppendN(sbQry, "NOW()");
            GVar.Db.InsertAppendN(sbQry, GVar.LoginUser.UserCode);
            GVar.Db.InsertAppendN(sbQry, GVar.LoginUser.UserCode);
            sbQry.Append(")");
            qry = qry + sbQry.ToString();
            if (GVar.Db.ExecuteNonQuery(qry) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// DB Update
        /// </summary>
        private bool UpdateData(DataRow _dtRow)
        {
            // Changing an amount to 0 deletes the detail row; any other value updates the amount
            // and updater.
            string qry;
            var sbQry = new StringBuilder();

            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008);
                return false;
            }

            double amt = GMod.ConvertDbToDouble(_dtRow["amt3"]);
            if (amt == 0)   // 값이 0 이면 행 삭제
            {
                // Deleting rather than storing 0 keeps the no-zero-rows rule the edit handler uses
                // to choose between insert and update.
                qry = "DELETE FROM account_closing_d";
                qry += string.Format(" WHERE midx = {0} AND account_code = '{1}'",
                    m_midx, _dtRow["account_code"]);
                if (GVar.Db.ExecuteNonQuery(qry) <= 0)
                {
                    return false;
                }
            }
            else
            {
                qry = "UPDATE account_closing_d SET ";
                GVar.Db.UpdateAppendN(sbQry, "amt", amt);
                GVar.Db.UpdateAppendN(sbQry, "data_updater", GVar.LoginUser.UserCode);
                sbQry.AppendFormat(" WHERE midx = {0} AND account_code = '{1}'",
                    m_midx, _dtRow["account_code"]);
                qry = qry + sbQry.ToString();
                if (GVar.Db.ExecuteNonQuery(qry) <= 0)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (!IsInitialized) return;
            // 엔터쳐서 셀이 움직인 경우만 처리한다. 수정 후 화살표로 움직인 경우 제외
            if (!(Keyboard.IsKeyDown(Key.Return) || dataGrid1.IsEnterKeyPressed)) return;
            // After Enter leaves the amt3 column, the cursor goes back one cell and down one row,
            // so repeated Enter walks down the input column.
            if (e.OldColumn.FieldName == "amt3" && e.NewColumn.FieldName != "amt3")
            {
                dataGrid1.View.MovePrevCell();
                dataGrid1.View.MoveNextRow();
            }
        }

        /// <summary>
        /// Turns the entered amounts into debit and credit lines of the auto-closing account book.
        /// It needs a saved master, no existing closing lines, and at least one writable row with
        /// an amount.
        /// </summary>
        private bool CreateClosingData()
        {
            var dt = (DataTable)dataGrid1.ItemsSource;
            DataTable dtAcnt;
            DataRow rows;
            var sbQry = new StringBuilder();
            var objAcnt = new AccountBookCreate(GVar.Db);
            string acntCode, cateCode;
            string chkCateCode = string.Empty;

            // 접근권한
            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008);
                return false;
            }

            if (dt == null || m_midx == -1)
            {
                MsgBox.ShowInformation("[결산입력금액] 칼럼에 값을 입력해야 [결산전표생성]을 할 수 있습니다.");
                return false;
            }

            if (m_bCreatedClosingData)
            {
                MsgBox.ShowInformation("이미 결산전표가 생성되어 있습니다. [결산전표삭제] 후 생성가능합니다.");
                return false;
            }

            // Sorting by cate_code keeps each 434/435/436 group together, so the group's single
            // debit line is added before its credits.
            var rowsCreate = dt.Select("is_writeable = 1 and amt3 is not null", "cate_code, account_code");
            if (rowsCreate.Length == 0)
            {
                MsgBox.ShowInformation("[결산입력금액] 칼럼에 값을 입력해야 [결산전표생성]을 할 수 있습니다.");
                return false;
            }

            // 감가상각누계액, 대손충당금에 해당하는 계정코드 찾기
            sbQry.Clear();
            // Maps each rel_code to the code of the accumulated-depreciation or allowance account
            // that refers to it, used for the 434 and 435 credits.
            sbQry.Append("SELECT rel_code, code FROM accounts a");
            sbQry.Append(" WHERE a.rel_code IS NOT NULL");
            sbQry.Append(" AND a.name IN ('감가상각누계액','대손충당금')");
            dtAcnt = GVar.Db.GetDataTable(sbQry.ToString());
            GVar.Db.CreateTablePrimaryKey(dtAcnt, "rel_code");

            // 분게장 생성
            if (m_acntMidx == -1)
            {
                // A new book is created on the ACNT_AUTO_CLOSING input path, the same path
                // GetData2 reads into amt1, and linked to the closing master so later loads find
                // it.
                m_acntMidx = objAcnt.CreateMaster(m_dateTo, (int)cmbOffice.SelectedValue, DataInputPath.ACNT_AUTO_CLOSING, -1, "결산전표 자동생성");

                var subSql = string.Format("UPDATE account_closing_m SET accountbook_code = {0} WHERE midx = {1}", m_acntMidx, m_midx);
                GVar.Db.ExecuteNonQuery(subSql);
            }
            else
            {
                // When a book already exists (its lines were deleted earlier), it is reused
                // instead of creating another master.
                objAcnt.LoadAccountBook(m_acntMidx);
            }

            // 분게장 디테일 생성
            double itemAmt;
            // Rows with amt3 of 0 post nothing.
            foreach (DataRow row in rowsCreate)
            {
                double amt = GMod.ConvertDbToDouble(row["amt3"]);
                if (amt != 0)
                {
                    acntCode = row["account_code"].ToString();
                    cateCode = row["cate_code"].ToString();

                    // The cost-of-goods total posts 45100's tot (slip amount plus closing amount),
                    // not the value typed on 451Z9, debiting 45100 and crediting 14600.
                    if (acntCode == "451Z9" /* 매출원가 합계*/)
                    {
                        rows = dt.Rows.Find("45100"); // 상품매출원가
                        amt = GMod.ConvertDbToDouble(rows["tot"]);
                        // 상품매출원가 대체
                        objAcnt.AddDetail(AccountBookType.CloseDr, "45100", amt, 0, "상품매출원가 대체", "", -1, 0);
                        objAcnt.AddDetail(AccountBookType.CloseCr, "14600", amt, 0, "상품매출원가 대체", "", -1, 0);
                    }
                    else if (acntCode == "80800" /* 퇴직급여(전입액) */)
                    {
                        // 퇴직충당금 당기분전입액
                        objAcnt.AddDetail(AccountBookType.CloseDr, "80800", amt, 0, "퇴직충당금 당기분전입액", "", -1, 0);
                        // The retirement entry debits 80800 and credits 29500 for the same amount.
                        objAcnt.AddDetail(AccountBookType.CloseCr, "29500", amt, 0, "퇴직충당부채의당기설정액", "", -1, 0);
                    }
                    else if (cateCode == "434" /* 감가상각누계액 */)
                    {
                        // On the first row of a group the whole group's amt3 is debited once; with
                        // 434 rows of 300 and 200, 81800 gets one debit of 500 and each row its
                        // own credit.
                        if (chkCateCode != cateCode)
                        {
                            itemAmt = (double)dt.Compute(string.Format("Sum(amt3)"), string.Format("cate_code = '{0}' AND is_writeable = 1", cateCode));
                            // 당기말 감가상각비계상
                            objAcnt.AddDetail(AccountBookType.CloseDr, "81800", itemAmt, 0, "당기말 감가상각비계상", "", -1, 0);
                        }
                        rows = dtAcnt.Rows.Find(acntCode);
                        if (rows == null)
                        {
                            MsgBox.ShowInformation("[감가상각누계액] 계정과목을 찾을 수 없습니다. 계정과목코드: " + acntCode);
                        }
                        else
                        {
                            objAcnt.AddDetail(AccountBookType.CloseCr, rows["code"].ToString(), amt, 0, "당기감가충당금 설정", "", -1, 0);
                        }
                    }
                    else if (cateCode == "435" /* 대손충당금 */)
                    {
                        if (chkCateCode != cateCode)
                        {
                            itemAmt = (double)dt.Compute(string.Format("Sum(amt3)"), string.Format("cate_code = '{0}' AND is_writeable = 1", cateCode));
                            // 대손상각비계상
                            objAcnt.AddDetail(AccountBookType.CloseDr, "83500", itemAmt, 0, "대손상각비계상", "", -1, 0);
                        }
                        rows = dtAcnt.Rows.Find(acntCode);
                        if (rows == null)
                        {
                            MsgBox.ShowInformation("[대손충당금] 계정과목을 찾을 수 없습니다. 계정과목코드: " + acntCode);
                        }
                        else
                        {
                            objAcnt.AddDetail(AccountBookType.CloseCr, rows["code"].ToString(), amt, 0, "대손충당금 설정", "", -1, 0);
                        }
                    }
                    else if (cateCode == "436" /* 무형고정자산상각 */)
                    {
                        // For 436 the credit goes to the row's own account instead of a looked-up
                        // counter account.
                        if (chkCateCode != cateCode)
                        {
                            itemAmt = (double)dt.Compute(string.Format("Sum(amt3)"),
                                string.Format("cate_code = '{0}' AND is_writeable = 1", cateCode));
                            // 당기상각액
                            objAcnt.AddDetail(AccountBookType.CloseDr, "84000", itemAmt, 0, "무형고정자산 당기상각액", "", -1, 0);
                        }
                        // 무형고정자산 당기상각액
                        objAcnt.AddDetail(AccountBookType.CloseCr, acntCode, amt, 0, "당기상각액 설정", "", -1, 0);
                    }
                    else if (acntCode == "13600" /*법인세 선납세금 13600*/)
                    {
                        // Both tax rows debit 99800 and credit their own account.
                        objAcnt.AddDetail(AccountBookType.CloseDr, "99800", amt, 0, "법인세 선납세금", "", -1, 0);
                        objAcnt.AddDetail(AccountBookType.CloseCr, acntCode, amt, 0, "법인세 선납세금", "", -1, 0);
                    }
                    else if (acntCode == "26100" /*법인세 추가계상액*/)
                    {
                        objAcnt.AddDetail(AccountBookType.CloseDr, "99800", amt, 0, "법인세 추가계상액", "", -1, 0);
                        objAcnt.AddDetail(AccountBookType.CloseCr, acntCode, amt, 0, "법인세 추가계상액", "", -1, 0);
                    }
                    else
                    {
                        // An unknown row is reported and skipped without updating chkCateCode, so
                        // it does not affect group detection.
                        MsgBox.ShowInformation(string.Format("알수없는 계정과목입니다. 계정과목코드: {0} {1}", acntCode, row["account_name"]));
                        continue;
                    }
                    // Remembers the category just posted so the next row of the same group skips
                    // the group debit.
                    chkCateCode = cateCode;
                }
            }

            MsgBox.ShowInformation("[결산전표생성]이 완료되었습니다.");

            return true;
        }

        /// <summary>
        /// Removes the posted closing lines for the linked book after checking authority and that
        /// lines exist.
        /// </summary>
        private bool DeleteClosingData()
        {
            var dt = (DataTable)dataGrid1.ItemsSource;
            var sbQry = new StringBuilder();

            // 접근권한
            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008);
                return false;
            }

            if (dt == null)
            {
                MsgBox.ShowInformation("[조회] 후 [결산전표삭제]가 가능합니다.");
                return false;
            }

            // Both the loaded flag and a linked book id are required; both come from the last
            // refresh.
            if (!m_bCreatedClosingData || m_acntMidx == -1)
            {
                MsgBox.ShowInformation("삭제할 결산전표가 없습니다.");
                return false;
            }

            // 분게장 디테일 삭제
            sbQry.Clear();
            // Only lines with slip type 5 or above are deleted; the book master and its link stay,
            // so a later create reuses them through LoadAccountBook.
            sbQry.Append("DELETE FROM accountbook_d");
            sbQry.AppendFormat(" WHERE midx = {0}", m_acntMidx);
            sbQry.Append(" AND slip_type >= 5");
            GVar.Db.ExecuteNonQuery(sbQry.ToString());

            MsgBox.ShowInformation("[결산전표삭제]가 완료되었습니다.");
            return true;
        }
    }
}
