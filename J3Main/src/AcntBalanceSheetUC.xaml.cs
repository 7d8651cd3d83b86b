/*
 * A WPF MDI child that builds a balance sheet for one office as of a chosen date, on two tabs
 * sharing one pipeline. A query button, or an office, tab, checkbox or combo change, calls
 * RefreshSheets, which sets the band headers and calls RefreshSheet1 or RefreshSheet2. Each of
 * those loads per-account sums from GetSQL, then runs UpdateEndStock, AddCategorySum (with
 * GroupAcnt on the second tab), FitAcntName and CalcBalance in that order on one DataTable. The
 * steps pass information only through that table's rows, keyed by cate_code, account_code and lv.
 * Form and grid settings are read from per-user config at construction and written back on
 * closing.
 */
using System;
using Res = J3Main.Properties.Resources;
using String = MjLib.StringUtil;
using Convert = System.Convert;
using J3Main.Modules;
using J3Main.DbObject;
using System.Data;
using MjLib;
using System.Data.OleDb;
using MjWpfControls;
using DevExpress.Xpf.LayoutControl;
using System.Windows;
using DevExpress.Xpf.Grid;
using System.Linq;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class AcntBalanceSheetUC : MdiChildCommon
    {
        /// <summary>
        /// Per-user settings for this form, keyed by the type name; it holds the monthly-view and
        /// print-mode flags and is passed to the shared load and close helpers.
        /// </summary>
        MjLib.IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings looked up by the form config's ID, so it can only be created after
        /// m_cfgForm.
        /// </summary>
        MjLib.IConfigManager m_cfgGrid;

        public AcntBalanceSheetUC()
        {
            InitializeComponent();

            // Order matters: the grid config is keyed by the form config's ID.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        #region 화면 초기화
        
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A failed setup, for example a false result from the shared load step, closes the
            // window before it is used.
            if (!InitControls()) { Close(); return; }
        }
        
        private bool InitControls()
        {
            if (!base.LoadedCommon(m_cfgForm)) { return false; }

            // Both grids get the same style and number columns, so either tab can show the table
            // built by RefreshSheet1 or RefreshSheet2.
            InitSpread(dataGrid1);
            InitSpread(dataGrid2);

            // 매장
            J3Main.Modules.FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            // The login user's office is preselected; only admins can pick another office.
            if (!GVar.LoginUser.IsAdmin) { cmbOffice.IsEnabled = false; }

            dtpDate.ToDay();

            // Ten years, newest first; in 2024 the list is 2024 down to 2015 and index 0 selects
            // the current year.
            int[] arr_year = new int[10];
            for (int i = 0; i < arr_year.Length; i++)
            {
                arr_year[i] = System.DateTime.Today.Year - i;
            }
            cmbYear.ItemsSource = arr_year;
            cmbYear.SelectedIndex = 0;
            // Month indexes are zero-based, so the current month N selects index N-1.
            cmbMonth.SelectedIndex = System.DateTime.Today.Month - 1;
            // Both checkboxes are restored from the keys that chkMonth_Checked and
            // chkBeforePrint_Click write.
            chkMonth.IsChecked = (m_cfgForm.GetValue("월별보기", "False") == "True");
            chkBeforePrint.IsChecked = (m_cfgForm.GetValue("구모듈인쇄_재무상태표", "False") == "True");
            return true;
        }

        /// <summary>
        /// SpreadCell 초기화
        /// </summary>
        /// <param name="_grid"></param>
        private void InitSpread(MjWpfControls.MjDataGrid _grid)
        {
            // Sets the grid style from the user's grid config; the four amount columns then get
            // the configured decimal count.
            _grid.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, MjWpfControls.MjDataGrid.CustomSummaryType.None, true);

            _grid.SetColumnTypeNumber("cur_amt1", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("cur_amt2", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("pre_amt1", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("pre_amt2", GVar.ConfigDB.OptAmtDecNum);
        }

        #endregion

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // View permission is checked once the window has rendered, and the window closes when
            // it is missing.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                this.Close();
                return;
            }
        }
        
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves form settings and both grid layouts, whichever tab was shown.
            base.ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
        }
        
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only unmodified keys act: F5 queries, F7 prints, F8 exports and Escape closes, each
            // through its button so the button's own handler runs. Marking the key handled keeps
            // it from reaching other controls. F6 has no action.
            switch (e.Key)
            {
                case System.Windows.Input.Key.F5:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case System.Windows.Input.Key.F7:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
                case System.Windows.Input.Key.F8:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
                case System.Windows.Input.Key.Escape:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
                case System.Windows.Input.Key.F6:
                    break;
                default:
                    break;
            }
        }
        
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheets();
        }

        private void RefreshSheets()
        {
            // The wait cursor is set back to the arrow only after the table is built and bound.
            this.Cursor = System.Windows.Input.Cursors.Wait;

            // In monthly mode the date picker is overwritten with LastDayOfMonth of day 1 of the
            // chosen year and month, so every later step reads the date from dtpDate either way.
            if (chkMonth.IsChecked == true)
            {
                dtpDate.DateTime = J3Main.Modules.DateTimeUtil.LastDayOfMonth(new DateTime((int)cmbYear.SelectedItem, cmbMonth.SelectedIndex + 1, 1));
            }

            // 제N기
            string sql = string.Format("SELECT opendate FROM offices WHERE code = {0}", Convert.ToInt32(cmbOffice.SelectedValue));
            // The office's open date sets the term number: open year 2019 and a 2024 date give
            // (2024 - 2019) + 1 = 6. A date year two or more before the open year gives a negative
            // value, which is clamped to 0.
            DateTime opendate = Convert.ToDateTime(GVar.Db.ExecuteScalar(sql));
            int term_order = (dtpDate.DateTime.Year - opendate.Year) + 1;
            if (term_order < 0) { term_order = 0; }

            GridControlBand bandCurrTerm;
            GridControlBand bandPrevTerm;
            MjWpfControls.MjDataGrid dataGrid;
            // Tab 0 uses the first grid and its bands, and any other tab uses the second. Only the
            // selected tab's headers and data are refreshed.
            if (tabMain.SelectedIndex == 0)
            {
                bandCurrTerm = bandCurrTerm1;
                bandPrevTerm = bandPrevTerm1;
                dataGrid = dataGrid1;
            }
            else
            {
                bandCurrTerm = bandCurrTerm2;
                bandPrevTerm = bandPrevTerm2;
                dataGrid = dataGrid2;
            }

            // term_order is format argument 0, used only if the resource text has a {0} slot. The
            // current band spans Jan 1 of the date's year to the selected date, and the previous
            // band spans the whole prior year with term_order - 1.
            bandCurrTerm.Header = string.Format(Res.Str06804 + " [{1}-01-01 ~ {2}]", term_order, dtpDate.DateTime.Year, dtpDate.DateText);
            bandPrevTerm.Header = string.Format(Res.Str06805 + " [{1}-01-01 ~ {1}-12-31]", term_order - 1, dtpDate.DateTime.Year - 1);

            DataTable dtMaster;
            if (tabMain.SelectedIndex == 0)
            {
                dtMaster = RefreshSheet1();
            }
            else
            {
                dtMaster = RefreshSheet2();
            }

            dataGrid.ItemsSource = dtMaster;

            this.Cursor = System.Windows.Input.Cursors.Arrow;

            // A bound table with no rows shows a floating notice; otherwise focus moves into the
            // grid so keyboard navigation starts there.
            if (dtMaster.Rows.Count == 0)
            {
                MjWpfForms.FloatMsg.Show(Res.MSG_ROWS_ZERO, this, false);
            }

            if (dtMaster.Rows.Count > 0) { dataGrid.View.Focus(); }
        }

        private DataTable RefreshSheet1()
        {
            // 당기
            DataTable dtTbl;

            //방식1
            string sql = GetSQL();
            // Each row is one summary account with lv 9 and raw debit and credit sums for the
            // current and previous periods.
            dtTbl = GVar.Db.GetDataTable(sql, true, false);

            // This runs before AddCategorySum, so a replaced stock amount flows into the category
            // totals.
            UpdateEndStock(dtTbl, "14600"); // 상품
            AddUREarnings(dtTbl);

            AddCategorySum(dtTbl);

            // Names are indented after all category and total rows exist, so every row gets its
            // prefix.
            FitAcntName(dtTbl);

            // The four display columns are added here because CalcBalance writes into them.
            dtTbl.Columns.Add("cur_amt1", typeof(double));
            dtTbl.Columns.Add("cur_amt2", typeof(double));
            dtTbl.Columns.Add("pre_amt1", typeof(double));
            dtTbl.Columns.Add("pre_amt2", typeof(double));
            CalcBalance(dtTbl);

            dtTbl.AcceptChanges();
            // Only the view is sorted; steps that walk Rows see insertion order. Category rows
            // have a null account_code, and DBNull sorts first in a DataView, so each category row
            // comes before its accounts.
            dtTbl.DefaultView.Sort = "cate_code, account_code";
            return dtTbl;
        }

        /// <summary>
        /// 상품계정 당기말 기록
        /// </summary>
        /// <param name="_dtTable"></param>
        /// <param name="_accountCode"></param>
        private void UpdateEndStock(DataTable _dtTable, string _accountCode)
        {
            // Does nothing unless the checkbox is checked; null counts as unchecked.
            if (chkAutoEndStock.IsChecked != true) { return; }

            // Only the first row with the given account code is changed, and only in the current
            // period. Setting debit to the stock amount and credit to 0 makes the net debit equal
            // the stock amount.
            DataRow[] arrRow = _dtTable.Select(string.Format("account_code = '{0}'", _accountCode));
            if(arrRow.Length == 0) { return; }

            double amt = StockCurrentTable.GetStockAmount(GVar.Db, dtpDate.DateText, (int)cmbOffice.SelectedValue);
            arrRow[0]["cur_debit"] = amt;
            arrRow[0]["cur_credit"] = 0;
        }

        // 방식2
        private DataTable RefreshSheet2()
        {
            // 당기
            DataTable dtTbl;

            //방식1
            string sql = GetSQL();
            // Same steps as RefreshSheet1. The tab-specific part is GroupAcnt inside
            // AddCategorySum, which runs only while tabMain shows index 1.
            dtTbl = GVar.Db.GetDataTable(sql, true, false);

            UpdateEndStock(dtTbl, "14600"); // 상품
            AddUREarnings(dtTbl);

            AddCategorySum(dtTbl);

            FitAcntName(dtTbl);

            dtTbl.Columns.Add("cur_amt1", typeof(double));
            dtTbl.Columns.Add("cur_amt2", typeof(double));
            dtTbl.Columns.Add("pre_amt1", typeof(double));
            dtTbl.Columns.Add("pre_amt2", typeof(double));
            CalcBalance(dtTbl);

            dtTbl.AcceptChanges();
            dtTbl.DefaultView.Sort = "cate_code, account_code";
            return dtTbl;
        }

        private string GetSQL()
        {
            // 방식1 (일마감의 예수금항목 조건없음)
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // Outer query: each inner row's sum_code names the summary account that totals roll up
            // to. The inner join to account_category drops summary accounts whose category is
            // missing. lv is a fixed 9 to mark detail rows.
            builder.AppendFormat("SELECT a.cate_code, a.code AS account_code, {0}.name AS account_name, a.balance_side, 9 AS lv", AccountsTable.TransTblAlias("a"));
            builder.Append(", SUM(s.cur_debit) AS cur_debit, SUM(s.cur_credit) AS cur_credit, SUM(s.pre_debit) AS pre_debit, SUM(s.pre_credit) AS pre_credit");
            builder.Append(" FROM (");
            builder.Append("SELECT a1.sum_code");
            // First branch: current-year journal movements from Jan 1 of the selected year to the
            // selected date for this office. The previous-period columns are 0 here.
            builder.Append(", SUM(d.dr_amt) AS cur_debit, SUM(d.cr_amt) AS cur_credit, 0 AS pre_debit, 0 AS pre_credit");
            builder.Append(" FROM accountbook_m m");
            builder.Append(" INNER JOIN accountbook_d d ON m.midx = d.midx");
            builder.Append(" INNER JOIN accounts a1 ON d.account_code = a1.code");
            builder.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", dtpDate.DateTime.ToString("yyyy-01-01"), dtpDate.DateText);
            builder.AppendFormat(" AND m.ocode = {0}", Convert.ToInt32(cmbOffice.SelectedValue));
            // cate_code is compared as text, so codes sorting before '400' are included.
            builder.Append(" AND a1.cate_code < '400'");
            builder.Append(" GROUP BY a1.sum_code");

            builder.Append(" UNION ALL ");

            builder.Append("SELECT a1.sum_code");
            // Second branch: the prior year's stored yearly balances are added to both the current
            // and previous columns. The current period is therefore opening balance plus this
            // year's movements, and the previous period is last year alone.
            builder.Append(", SUM(d.dr_amt) AS cur_debit, SUM(d.cr_amt) AS cur_credit, SUM(d.dr_amt) AS pre_debit, SUM(d.cr_amt) AS pre_credit");
            builder.Append(" FROM account_yearly_bs d");
            builder.Append(" INNER JOIN accounts a1 ON d.account_code = a1.code");
            builder.AppendFormat(" WHERE d.yyyy = {0}", dtpDate.DateTime.Year - 1);
            builder.AppendFormat(" AND d.ocode = {0}", Convert.ToInt32(cmbOffice.SelectedValue));
            builder.Append(" GROUP BY a1.sum_code");


            builder.Append(") AS s");
            builder.Append(" INNER JOIN accounts a ON s.sum_code = a.code");
            builder.Append(AccountsTable.TransTblJoin("accounts", "a"));
            builder.Append(" INNER JOIN account_category c ON a.cate_code = c.code");
            builder.Append(" GROUP BY a.cate_code, a.code, a.name, a.balance_side");
            builder.Append(" ORDER BY a.cate_code, a.code");

            return builder.ToString();
        }

        private void AddUREarnings(DataTable _dtTable)
        {
        }

        /// <summary>
        /// 대계정 소계 추가 
        /// </summary>
        /// <param name="_dtTable"></param>
        private void AddCategorySum(DataTable _dtTable)
        {
            // Loads every category with kind_code up to 3, adds four amount columns defaulting to
            // 0, and keys the table by code so Rows.Find can look up categories and parents.
            string sql = string.Format("SELECT a.code, {0}.name, a.lv, a.parent_code, a.balance_side, a.kind_code FROM account_category a{1} WHERE a.kind_code <= 3 ORDER BY a.code",
                AccountsTable.TransTblAlias("a"),
                AccountsTable.TransTblJoin("account_category", "a")       
            );
            DataTable dtTbl = GVar.Db.GetDataTable(sql, true, false);
            string[] arrAmtField = new string[] { "cur_debit", "cur_credit", "pre_debit", "pre_credit" };
            DataRow drRow;
            for (int i = 0; i < arrAmtField.Length; i++)
            {
                DataColumn dc = new DataColumn(arrAmtField[i], typeof(double));
                dc.DefaultValue = 0;
                dtTbl.Columns.Add(dc);
            }
            GVar.Db.CreateTablePrimaryKey(dtTbl, "code");

            // Each account row's amounts are added into its own category. A null amount adds
            // nothing. An account whose category is not loaded shows a message and stops the whole
            // method, leaving the totals and extra rows unbuilt.
            foreach (DataRow dr in _dtTable.Rows)
            {
                string cate_code = dr["cate_code"].ToString();
                DataRow drCate = dtTbl.Rows.Find(cate_code);
                if (drCate == null)
                {
                    System.Windows.MessageBox.Show(Res.Str06806);
                    return;
                }

                for(int i= 0; i < arrAmtField.Length; i++)
                {
                    if (dr[arrAmtField[i]] == System.DBNull.Value)
                    {
                        drCate[arrAmtField[i]] = (double)drCate[arrAmtField[i]];
                    }
                    else
                    {
                        drCate[arrAmtField[i]] = (double)drCate[arrAmtField[i]] + (double)dr[arrAmtField[i]];
                    }
                }
            }

            // 하위 Level 합을 상위 Level에 더함
            for (int i = 2; i > 0; i--)
            {
                DataRow[] arrRow = dtTbl.Select("lv = " + i.ToString());
                foreach (DataRow dr in arrRow)
                {
                    string parent_code = dr["parent_code"].ToString();
                    DataRow drParent = dtTbl.Rows.Find(parent_code);
                    if (drParent == null)
                    {
                        System.Windows.MessageBox.Show(Res.Str06807);
                        return;
                    }

                    for (int j = 0; j < arrAmtField.Length; j++)
                    {
                        drParent[arrAmtField[j]] = (double)drParent[arrAmtField[j]] + (double)dr[arrAmtField[j]];
                    }
                }
            }

            // 원본 테이블에 추가
            foreach (DataRow dr in dtTbl.Rows)
            {
                drRow = _dtTable.NewRow();
                drRow["cate_code"] = dr["code"];
                drRow["account_name"] = dr["name"];
                drRow["balance_side"] = dr["balance_side"];
                drRow["lv"] = dr["lv"];

                if (Convert.ToSByte(dr["lv"]) > 0)
                {
                    for (int i = 0; i < arrAmtField.Length; i++)
                    {
                        drRow[arrAmtField[i]] = dr[arrAmtField[i]];
                    }
                }

                _dtTable.Rows.Add(drRow);
            }

            // 대계정 8단위 합계 구성
            if (tabMain.SelectedIndex == 1)
            {
                //유동자산(8)
                GroupAcnt(_dtTable, arrAmtField, "'10100', '10200', '10300', '10400'", Res.Str06808);
                //비유동자산(8)
                GroupAcnt(_dtTable, arrAmtField, "'10500', '10600', '10700'", Res.Str06809);
                //유동부채(8)
                GroupAcnt(_dtTable, arrAmtField, "'10800', '11000', '11200'", Res.Str06810);
                //비유동부채(8)
                GroupAcnt(_dtTable, arrAmtField, "'17600', '17700'", Res.Str06811);
                //자본금(8)
                GroupAcnt(_dtTable, arrAmtField, "'25100', '25200'", Res.Str06812);
            }

            double[] arySum = new double[arrAmtField.Length];
            double[] aryAsstSum = new double[arrAmtField.Length];
            // For each root category a total row is added with code first digit plus "99", so
            // "100" becomes "199". Roots with kind_code above 1 are also summed into the grand
            // total.
            foreach (DataRow dr in dtTbl.Select("lv = 0"))
            {
                drRow = _dtTable.NewRow();
                drRow["cate_code"] = dr["code"].ToString().Substring(0, 1) + "99"; // 대계정 합계
                drRow["account_name"] = dr["name"]?.ToString() + Res.Str06813;
                drRow["balance_side"] = dr["balance_side"];
                drRow["lv"] = dr["lv"];

                for (int i = 0; i < arrAmtField.Length; i++)
                {
                    drRow[arrAmtField[i]] = dr[arrAmtField[i]];
                    if (Convert.ToSByte(dr["kind_code"]) > 1 && dr[arrAmtField[i]] != System.DBNull.Value)
                    { 
                        arySum[i] += (double)dr[arrAmtField[i]];
                    }

                    if (dr["code"].ToString().StartsWith("1") && dr[arrAmtField[i]] != System.DBNull.Value)
                    {
                        aryAsstSum[i] += (double)dr[arrAmtField[i]];
                    }
                }

                _dtTable.Rows.Add(drRow);
            }

            // 이월잉여금 추가
            int ix330 = _dtTable.Rows.IndexOf(_dtTable.Select("cate_code = '330'").FirstOrDefault());
            if (ix330 >= 0)
            {
                drRow = _dtTable.NewRow();
                drRow["cate_code"] = "339";
                drRow["account_name"] = Res.Str06891;
                drRow["balance_side"] = 1;
                drRow["lv"] = 2;
                for (int i = 0; i < arrAmtField.Length; i++) { drRow[arrAmtField[i]] = 0; }

                _dtTable.Rows.InsertAt(drRow, ix330 + 1);
            }

            // 부채/자본총계
            drRow = _dtTable.NewRow();
            // Grand total row "999", credit side, holding the sums collected from roots with
            // kind_code above 1.
            drRow["cate_code"] = "999"; // 부채/자본총계
            drRow["account_name"] = Res.Str06814;
            drRow["balance_side"] = 1;
            drRow["lv"] = 0;
            for (int i = 0; i < arrAmtField.Length; i++)
            {
                drRow[arrAmtField[i]] = arySum[i];
            }
            _dtTable.Rows.Add(drRow);
        }

        /// <summary>
        /// 표에서 기초생성된 계정과목(_acntCodes)들을 _groupAcntName로 한줄로 합침
        /// </summary>
        private void GroupAcnt(DataTable _dtTable, string[] _sumfields, string _acntCodes, string _groupAcntName)
        {
            // Category rows have a null account_code and never match. With no match nothing
            // changes.
            DataRow[] arrFirstAcntRow = _dtTable.Select(string.Format("account_code IN ({0})", _acntCodes));
            if (arrFirstAcntRow.Length == 0) { return; }

            double?[] aryAmounts = new double?[_sumfields.Length];

            // With more than one match each field is summed with DataTable.Compute, which skips
            // nulls and returns DBNull when every value is null. For matches with cur_debit 100,
            // 50 and null, the kept row gets 150.
            if (arrFirstAcntRow.Length > 1)
            {
                for (int i = 0; i < aryAmounts.Length; i++)
                {
                    object objAmt =  _dtTable.Compute(string.Format("Sum({0})", _sumfields[i]), string.Format("account_code IN ({0})", _acntCodes));
                    if (objAmt != System.DBNull.Value) { aryAmounts[i] = (double)objAmt; }
                }
            }

            // The first match is kept, renamed and given lv 8; the other matches are removed. A
            // single match is only renamed and relevelled, and its amounts stay as they were.
            DataRow drRow = arrFirstAcntRow[0];
            drRow["account_name"] = _groupAcntName;
            drRow["lv"] = 8;
            if (arrFirstAcntRow.Length > 1)
            {
                for (int i = 0; i < _sumfields.Length; i++)
                {
                    if(aryAmounts[i] != null) { drRow[_sumfields[i]] = aryAmounts[i]; }
                }
            }

            for(int i= 1; i < arrFirstAcntRow.Length; i++)
            {
                _dtTable.Rows.Remove(arrFirstAcntRow[i]);
            }
        }

        /// <summary>
        /// 보고서상 계정과목명 포맷팅
        /// </summary>
        private void FitAcntName(DataTable _dtTable)
        {
            // Indent and name width by level: lv 0 gets 2 spaces and width 28, lv 1 gets 3 and 23,
            // lv 2 gets 6 and 20, and any other level gets 7 and 23.
            string[] arr1 = { new string(' ', 2), new string(' ', 3), new string(' ', 6), new string(' ', 7) };
            int[] arr2 = { 28, 23, 20, 23 };

            // The counters walk Rows in insertion order. lv 0 resets both, and lv 1 advances the
            // first and resets the second. lv 0, 1, 2, 2, 1 gives prefixes "", GetRomaNum(1)+". ",
            // "(1) ", "(2) ", GetRomaNum(2)+". ".
            int ix1 = 0;
            int ix2 = 0;

            foreach (DataRow dr in _dtTable.Rows)
            {
                string space, str_lv;
                int length;
                sbyte lv =  Convert.ToSByte(dr["lv"]);
                if (lv == 0)
                {
                    ix1 = 0;
                    ix2 = 0;
                    space = arr1[0];
                    length = arr2[0];
                    str_lv = string.Empty;
                }
                else if (lv == 1)
                {
                    ix1++;
                    ix2 = 0;
                    space = arr1[1];
                    length = arr2[1];
                    str_lv = String.GetRomaNum(ix1) + ". ";
                }
                else if (lv == 2)
                {
                    ix2++;
                    space = arr1[2];
                    length = arr2[2];
                    str_lv = string.Format("({0}) ", ix2);
                }
                else
                {
                    space = arr1[3];
                    length = arr2[3];
                    str_lv = string.Empty;
                }

                // The name is fitted to the level's width by GetFitAccountName, then prefixed with
                // the indent and number.
                string value = string.Format("{0}{1}{2}", space, str_lv, AccountsTable.GetFitAccountName(dr["account_name"].ToString(), length));
                dr["account_name"] = value;
            }
        }

        #region 표시값 계산

        private void CalcBalance(DataTable _dtTable)
        {
            foreach (DataRow dr in _dtTable.Rows)
            {
                // Root header rows whose code ends in "00" keep null display amounts. Their "x99"
                // total rows are computed instead.
                if (Convert.ToSByte(dr["lv"]) == 0 && dr["cate_code"].ToString().Substring(1, 2) == "00")
                {
                    continue;
                }

                //어느 금액에 표시할지 구분자
                sbyte nSplitLv = 8;

                string[] referFields = new string[] { "cur", "pre" };
                for (int i = 0; i < 2; i++)
                {
                    // Null sums count as 0. balance_side 0 gives debit minus credit and any other
                    // value gives credit minus debit: debit 500 and credit 200 give 300 or -300.
                    double debit = dr[referFields[i] + "_debit"] == System.DBNull.Value ? 0 : (double)dr[referFields[i] + "_debit"];
                    double credit = dr[referFields[i] + "_credit"] == System.DBNull.Value ? 0 : (double)dr[referFields[i] + "_credit"];

                    double val = 0;
                    if(Convert.ToSByte(dr["balance_side"]) == 0)
                    {
                        val = debit - credit;
                    }
                    else
                    {
                        val = credit - debit;
                    }

                    if (Convert.ToSByte(dr["lv"]) >= nSplitLv)
                    {
                        dr[referFields[i] + "_amt1"] = val;
                    }
                    else
                    {
                        dr[referFields[i] + "_amt2"] = val;
                    }
                }
            }

            // The balancing step runs only if the "199", "999", "399" and "339" rows all exist.
            DataRow drCate = _dtTable.Select("cate_code = '199'").FirstOrDefault();
            DataRow drTotal = _dtTable.Select("cate_code = '999'").FirstOrDefault();
            DataRow drAsstSum = _dtTable.Select("cate_code = '399'").FirstOrDefault();
            DataRow drAddBalance = _dtTable.Select("cate_code = '339'").FirstOrDefault();

            if (drCate == null || drTotal == null || drAddBalance == null || drAsstSum == null)
            {
                return;
            }
            foreach (string referField in new string[] { "cur", "pre" })
            {
                string col = referField + "_amt2";
                double dAmtCate = drCate[col] == System.DBNull.Value ? 0 : (double)drCate[col];
                double dAmtTotal = drTotal[col] == System.DBNull.Value ? 0 : (double)drTotal[col];
                double dAmtAffAsstSum = drAsstSum[col] == System.DBNull.Value ? 0 : (double)drAsstSum[col];

                // The "339" row takes the gap between the "199" total and the grand total, and
                // that gap is added to "399" and "999" only. With 199 = 1000 and 999 = 900, 339
                // becomes 100, 399 gains 100 and 999 becomes 1000.
                double dAmtAddBalance = dAmtCate - dAmtTotal;
                drAddBalance[col] = dAmtAddBalance;
                drAsstSum[col] = dAmtAffAsstSum + dAmtAddBalance;
                drTotal[col] = dAmtTotal + dAmtAddBalance;
            }
        }

        #endregion


        #region 가운데 영역 버튼 클릭 등

        private void btnPrint_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Printing needs a separate print permission; without it only an information box is
            // shown.
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE) == false)
            {
                MjLib.MsgBox.ShowInformation(Res.Str11068, "");
                return;
            }

            MjWpfControls.MjDataGrid dataGrid;
            if (tabMain.SelectedIndex == 0)
            {
                dataGrid = dataGrid1;
            }
            else
            {
                dataGrid = dataGrid2;
            }

            MjWpfControls.MjDataGridPrintContent content = new MjWpfControls.MjDataGridPrintContent();
            content.Header.Title = this.Title;
            // The header shows the office text after "] ": "[01] Main" becomes "Main". With no "]"
            // in the text, IndexOf returns -1 and the text loses its first character.
            content.Header.LeftText = cmbOffice.Text.Substring(cmbOffice.Text.IndexOf("]") + 2);

            // A false checkbox passes false as the second flag; true or null passes true.
            if (chkBeforePrint.IsChecked == false)
            {
                dataGrid.PrintDialog(content, false, null, true);
            }
            else
            {
                dataGrid.PrintDialog(content, true, null, true);
            }
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            MjWpfControls.MjDataGrid dataGrid;
            if (tabMain.SelectedIndex == 0)
            {
                dataGrid = dataGrid1;
            }
            else
            {
                dataGrid = dataGrid2;
            }

            // Exports whichever grid belongs to the selected tab.
            GMod.ExportToExcel(dataGrid, false);
        }

        private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion

        private void cmbOffice_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Skips the initial selection, which removes nothing, and events whose added item does
            // not match SelectedValue, so a query runs only for a real office change.
            if (e.RemovedItems.Count == 0) { return; }
            if (e.AddedItems.Count == 0) { return; }
            if ((int)(e.AddedItems[0] as System.Data.DataRowView)[cmbOffice.SelectedValuePath] != (int)cmbOffice.SelectedValue) { return; }

            ControlsUtil.PerformClick(btnQuery);
        }

        private void tabMain_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Only the first switch to the second tab while its grid is empty runs a query.
            // Returning to the first tab keeps its old data.
            if (e.RemovedItems.Count == 0) { return; }

            if (tabMain.SelectedIndex == 1 && dataGrid2.ItemsSource == null)
            {
                ControlsUtil.PerformClick(btnQuery);
            }
        }

        private void chkAutoEndStock_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
        }

        private void dataview1_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only left-button double clicks open the ledger.
            if(e.ChangedButton != System.Windows.Input.MouseButton.Left) { return; }

            ShowAcntCustLedger();
        }

        private System.Data.DataRowView GetFocusedRowView(MjWpfControls.MjDataGrid dataGrid)
        {
            int handle = dataGrid.View.FocusedRowHandle;
            // Int32.MinValue is treated as having no focused row, so null is returned.
            if (handle == System.Int32.MinValue) { return null; }

            return dataGrid.GetRow(handle) as System.Data.DataRowView;
        }

        private void ShowAcntCustLedger()
        {
            // Always reads the first grid's focused row.
            DataRowView drv = GetFocusedRowView(dataGrid1);
            if(drv == null) { return; }

            // Only detail account rows (lv 9 from the account query) have a ledger; subtotal,
            // grouped and total rows are skipped. The query's constant lv is read at either width.
            if (Convert.ToInt64(drv["lv"]) != 9) { return; }

            AcntCustomerLedgerUC.Params param = new AcntCustomerLedgerUC.Params();
            param.OfficeCode = (int)cmbOffice.SelectedValue;
            // The ledger covers Jan 1 of the selected year to the selected date. Removing all
            // spaces strips the indentation FitAcntName added.
            param.DateFrom = new DateTime(dtpDate.DateTime.Year, 1, 1);
            param.DateTo = dtpDate.DateTime;
            param.AccountCode = drv["account_code"].ToString();
            param.AccountName = drv["account_name"].ToString().Replace(" ", string.Empty);
            AcntCustomerLedgerUC winDx = new AcntCustomerLedgerUC(param);

            // MdiChildShow may return an already open ledger window instead of the new one. That
            // existing window is refreshed with the new parameters.
            AcntCustomerLedgerUC wUc = ((MainWindow)Application.Current.MainWindow).MdiChildShow(winDx) as AcntCustomerLedgerUC;
            if (wUc == null) { return; }
            if (wUc != winDx) { wUc.ConditionRefresh(param); }
        }

        private void cmb_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Skips the initial selection; later changes requery.
            if (e.RemovedItems.Count == 0) { return; }

            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
        }

        private void chkMonth_Checked(object sender, RoutedEventArgs e)
        {
            // Monthly mode hides the date picker and shows the year and month panel. The state is
            // saved so InitControls restores it.
            if(chkMonth.IsChecked == true)
            {
                dtpDate.Visibility = System.Windows.Visibility.Collapsed;
                pnlMonth.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                dtpDate.Visibility = System.Windows.Visibility.Visible;
                pnlMonth.Visibility = System.Windows.Visibility.Collapsed;
            }

            m_cfgForm.SetValue("월별보기", chkMonth.IsChecked.ToString());
        }

        private void chkBeforePrint_Click(object sender, RoutedEventArgs e)
        {
            // The print mode is saved so InitControls can restore it on the next open.
            m_cfgForm.SetValue("구모듈인쇄_재무상태표", chkBeforePrint.IsChecked.ToString());
        }

        private void btnPrintPublish_Click(object sender, RoutedEventArgs e)
        {
            // Returns when the event carries no routed event; otherwise only an information
            // message is shown.
            if (e.RoutedEvent == null) { return; }
            MsgBox.ShowInformation("당기, 전기를 포함하여 화면에 보여지는대로 인쇄합니다.");
        }
    }
}
