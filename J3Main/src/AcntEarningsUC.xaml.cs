/*
 * Shows and edits the statement of appropriation of retained earnings for one office and one year,
 * in a grid whose rows form a fixed layout keyed by seq. RefreshSheet builds that layout and fills
 * it in order: prior-year amounts from the account_yearly_sare tables, current amounts saved in
 * account_earnings_m/d, the carried-forward balance and net income, then the subtotal columns.
 * Each edit to a writeable cell is saved at once to account_earnings_d, with the master row
 * created when first needed, and the subtotals are then recomputed. The closing-voucher buttons
 * build entries through AccountBookCreate, linked by the master's accountbook_code, or delete that
 * voucher's detail rows. m_midx, m_acntMidx and m_bCreatedClosingData are set by RefreshSheet and
 * read by the save and voucher methods, so a query has to run before editing or creating a
 * voucher.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// 이익잉여금처분계산서
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class AcntEarningsUC : MdiChildCommon
    {
        /// <summary>
        /// Used in this class only for GetNetIncome when the sheet is refreshed.
        /// </summary>
        private DbObject.AccountYearlySareTable m_dbObject = null;
        /// <summary>
        /// Form settings; the constructor uses its ID to fetch the grid settings.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm = null;
        private MjLib.IConfigManager m_cfgGrid = null;

        /// <summary>
        /// The selected year's span, from Jan 1 to Dec 31, recalculated on every refresh from
        /// cmbYear.
        /// </summary>
        private DateTime m_dateFrom;
        private DateTime m_dateTo;
        /// <summary>
        /// True only when the linked voucher already has rows in accountbook_d. Every refresh
        /// clears it first and RefreshSheet_LoadData sets it; CreateClosingData refuses while it is
        /// true and DeleteClosingData runs only while it is true.
        /// </summary>
        private bool m_bCreatedClosingData;
        /// <summary>
        /// Set in Window_ContentRendered when the user lacks INPUT authority; every save and
        /// voucher path checks it again before writing.
        /// </summary>
        private bool m_isReadOnlyAuth;

        /// <summary>
        /// -1 after each refresh until RefreshSheet_LoadData finds a master row or InsertDataMaster
        /// creates one.
        /// </summary>
        private int m_midx;     // 이익잉여처분계산서 마스터 번호
        /// <summary>
        /// -1 until a master row with a linked voucher is loaded or CreateClosingData creates a
        /// voucher master.
        /// </summary>
        private int m_acntMidx; // 회계전표 마스터 번호


        /// <summary>
        /// 생성자
        /// </summary>
        public AcntEarningsUC()
        {
            InitializeComponent();

            m_isReadOnlyAuth = false;
            m_dbObject = new DbObject.AccountYearlySareTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid settings are keyed by the form config's ID, so m_cfgForm must be fetched
            // first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_bCreatedClosingData = false;
        }


        #region 0. Startup


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If setup fails, the window closes before the user can use it.
            if (!InitControls())
            {
                Close();
                return;
            }
        }


        private bool InitControls()
        {
            // A false result from the shared setup ends initialisation, and Window_Loaded then
            // closes the window.
            if (!LoadedCommon(m_cfgForm))
            {
                return false;
            }

            InitSpread(dataGrid1);

            // 1. 지사정보 콤보박스 
            Modules.FillComboBoxUtil.Fill(cmbOffice, DbObject.OfficesTable.GetFillComboBoxData(false, 0),
                                          Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            // Non-admin users stay locked to the office preselected from their login.
            if (!GVar.LoginUser.IsAdmin)
            {
                cmbOffice.IsEnabled = false;
            }

            // 2. 년도
            var listYear = new int[10];
            // Fills the list newest first: if the current year is Y, the list is Y, Y-1, …, Y-9,
            // and index 0 picks Y.
            for (var n = 0; n < listYear.Length; ++n)
            {
                listYear[n] = DateTime.Today.Year - n;
            }

            cmbYear.ItemsSource = listYear;
            cmbYear.SelectedIndex = 0;

            return true;
        }


        private void InitSpread(MjWpfControls.MjDataGrid _grid)
        {
            // Applies the saved layout in view style; which cells can be edited is decided per row
            // in tableView1_ShowingEditor.
            _grid.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);

            // All four amount columns use the configured number of decimal places for amounts.
            _grid.SetColumnTypeNumber("cur_amt1", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("cur_amt2", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("pre_amt1", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("pre_amt2", GVar.ConfigDB.OptAmtDecNum);
        }


        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Without view/use authority the window closes as soon as it has rendered.
            if (!GVar.Auth.CheckAuth(GetType().Name, DbObject.AuthorityType.VIEW_OR_USE, false))
            {
                Close();
                return;
            }

            // Without input authority the grid becomes read-only and delete is disabled; the flag
            // also guards every write path.
            if (!GVar.Auth.GetValue(GetType().Name, DbObject.AuthorityType.INPUT, false))
            {
                m_isReadOnlyAuth = true;
                tableView1.AllowEditing = false;
                btnDel.IsEnabled = false;
            }
        }


        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the form settings and then the grid layout while the window closes.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }


        #endregion


        #region 1. Button Event


        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only unmodified keys act, and each one goes through its button so the button's own
            // click handler runs.
            switch (e.Key)
            {
                case Key.F5:  // 조회
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                        return;
                    }
                    break;
                case Key.F7:  // 출력
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                        return;
                    }
                    break;
                case Key.F8:  // 엑셀
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                        return;
                    }
                    break;
                case Key.Escape:
                    {
                        // While a cell editor is open, Escape is left unhandled so the editor gets
                        // it instead of the window closing.
                        if (dataGrid1.View.ActiveEditor != null)
                        {
                            return;
                        }

                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            Modules.ControlsUtil.PerformClick(btnClose);
                            e.Handled = true;
                        }
                    }
                    break;
                default:
                    break;
            }
        }


        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            // Creates the voucher only after confirmation; the refresh that follows reloads the
            // flags so they show the new voucher.
            if (MjLib.MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04033, Properties.Resources.Str07055),
                Properties.Resources.Str07055, false) == MessageBoxResult.No)
            {
                return;
            }

            if (CreateClosingData())
            {
                RefreshSheet();
            }
        }


        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (MjLib.MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04033, Properties.Resources.Str07056),
                Properties.Resources.Str07056, false) == MessageBoxResult.No)
            {
                return;
            }

            // Refreshing after a delete clears m_bCreatedClosingData and reloads it from
            // accountbook_d.
            if (DeleteClosingData())
            {
                RefreshSheet();
            }
        }


        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }


        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs its own print permission on top of the window's authority.
            if (!GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE, false))
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }            

            var oHeaderFooterInfo = new MjWpfControls.MjDataGridPrintContent();

            oHeaderFooterInfo.Header.Title = Title;
            // Keeps the text after "] " in the combo text; for "[12] Main", IndexOf gives 3 and
            // the substring starts at 5, giving "Main". Without a ']' IndexOf gives -1 and only
            // the first character is dropped.
            oHeaderFooterInfo.Header.LeftText = cmbOffice.Text.Substring(cmbOffice.Text.IndexOf("]") + 2);
            // The printed period is always the full calendar year shown in cmbYear.
            oHeaderFooterInfo.Header.CenterText = string.Format("( 기간: {0}년 01월 ~ {0}년 12월 )", cmbYear.Text);

            dataGrid1.PrintDialog(oHeaderFooterInfo, false);
        }


        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false);
        }


        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


        #endregion


        #region 2. Control Event


        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the first selection, which removes no item, and a cleared selection, which
            // adds none.
            if ((e.RemovedItems.Count == 0) || (e.AddedItems.Count == 0))
            {
                return;
            }

            var oRow = e.AddedItems[0] as DataRowView;
            // Queries only when the newly added row's value matches the combo's current
            // SelectedValue.
            if ((int)oRow[cmbOffice.SelectedValuePath] != (int)cmbOffice.SelectedValue)
            {
                return;
            }

            Modules.ControlsUtil.PerformClick(btnQuery);
        }


        #endregion


        #region 3. Private


        private void RefreshSheet()
        {
            // Clears state from the previous office or year so that a later save or voucher action
            // cannot reuse old master or voucher IDs.
            this.Cursor = Cursors.Wait;
            m_bCreatedClosingData = false;
            
            m_midx = -1;
            m_acntMidx = -1;

            // m_dateTo becomes Dec 31 of the selected year; every query and save below uses its
            // year, or yyyyMM for December.
            m_dateTo = Modules.DateTimeUtil.LastDayOfMonth(new DateTime((int)cmbYear.SelectedItem, 12, 1));
            m_dateFrom = new DateTime(m_dateTo.Year, 1, 1);

            // 사업년도
            string strSql = string.Format("SELECT opendate FROM offices WHERE code = {0}", cmbOffice.SelectedValue);
            // The term number counts years from the office's opening year. An office opened in
            // year Y and viewed for Y+4 gives term 5 and prior term 4. A selected year two or more
            // years before opening gives a negative value, which is clamped to 0.
            DateTime dtStartDate = Convert.ToDateTime(GVar.Db.ExecuteScalar(strSql));
            int iTerm = m_dateTo.Year - dtStartDate.Year + 1;
            if (iTerm < 0)
            {
                iTerm = 0;
            }

            // {0} is the term inside the resource text, {1} the year and {2} the end date; the
            // prior band shows the whole previous year.
            bandCurrTerm1.Header = string.Format(Properties.Resources.Str06804 + " [{1}-01-01 ~ {2:yyyy-MM-dd}]", iTerm, m_dateTo.Year, m_dateTo);
            bandPrevTerm1.Header = string.Format(Properties.Resources.Str06805 + " [{1}-01-01 ~ {1}-12-31]", iTerm - 1, m_dateTo.Year - 1);

            // The order matters. The layout must exist first. The prior year fills pre_amt2 of row
            // 4000, which GetEarning carries forward. LoadData sets m_acntMidx, which GetEarning
            // passes on. GetEarning runs after LoadData, so its values replace any stored amounts
            // for rows 1100 and 1600.
            var dtGridMain = RefreshSheet_Accounts();
            if (dtGridMain == null)
            {
                return;
            }
            if (!RefreshSheet_LoadPrevYear(dtGridMain))
            {
                return;
            }
            if (!RefreshSheet_LoadData(dtGridMain))
            {
                return;
            }
            if (!RefreshSheet_GetEarning(dtGridMain))
            {
                return;
            }

            // 미처분 계 = SUM(1100:1900)
            RefreshSum(dtGridMain, 0);
            // Makes the loaded values the baseline that RejectChanges restores when a cell save
            // fails.
            dtGridMain.AcceptChanges();

            dataGrid1.ItemsSource = dtGridMain;
            this.Cursor = Cursors.Arrow;

            // An empty result shows a floating message; otherwise the grid takes focus.
            if (dtGridMain.Rows.Count == 0)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }
            if (dtGridMain.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }
        }


        private DataTable RefreshSheet_Accounts()
        {
            // Builds the fixed statement layout. seq is the primary key used by every Rows.Find
            // and matches the seq stored in the detail tables. lv marks headings and totals (1),
            // items (2) and sub-items (3).
            var dtClone = new DataTable();

            dtClone.Columns.Add("seq", typeof(int));             // 결산정리 순서
            dtClone.Columns.Add("cate", typeof(string));         // 계
            dtClone.Columns.Add("account_code", typeof(string)); // 계정과목 코드
            dtClone.Columns.Add("account_name", typeof(string)); // 계정과목 명
            dtClone.Columns.Add("cur_amt1", typeof(double));      // 당기
            dtClone.Columns.Add("cur_amt2", typeof(double));      // 당기 소계
            dtClone.Columns.Add("pre_amt1", typeof(double));      // 전기
            dtClone.Columns.Add("pre_amt2", typeof(double));      // 전기 소계
            dtClone.Columns.Add("lv", typeof(int));               // label 레벨
            dtClone.Columns.Add("is_writeable", typeof(int));    // 0:계정없음, 1:입력가능

            // Without this key, Rows.Find in the load, sum and voucher code would throw.
            GVar.Db.CreateTablePrimaryKey(dtClone, new string[] { "seq" });
            
            AddRow(dtClone, 1000, "I. 미처분이익잉여금", "", "",   1);
            AddRow(dtClone, 1100, "  1. 전기이월미처분이익잉여금", "", "", 2);
            AddRow(dtClone, 1200, "  2. 회계변경의 누적효과", "36900", "회계변경의누적효과", 2);
            AddRow(dtClone, 1300, "  3. 전기오류수정이익", "37000", "전기오류수정이익", 2);
            AddRow(dtClone, 1400, "  4. 전기오류수정손실", "37100", "전기오류수정손실", 2);
            AddRow(dtClone, 1500, "  5. 중간배당금", "37200", "중간배당금", 2);
            AddRow(dtClone, 1600, "  6. 당기순이익", "", "", 2);
            
            AddRow(dtClone, 2000, "II. 임의적립금 등의 이입액", "",   "",   1);
            // Rows 2100 and 2200 are numbered placeholders with no account and no input.
            AddRow(dtClone, 2100, "  1.", "", "", 2);
            AddRow(dtClone, 2200, "  2.", "", "", 2);
            
            // Row 2900 gets its cur_amt2/pre_amt2 from RefreshSum, and CreateClosingData reads it
            // for the carry-forward entries.
            AddRow(dtClone, 2900, "합계(I + II)", "", "", 1);
            AddRow(dtClone, 3000, "III. 이익잉여금처분액", "", "", 1);
            // is_writeable 1 makes the row editable in tableView1_ShowingEditor; only
            // appropriation items 3100–3600 have it, and 3300 is a subtotal only.
            AddRow(dtClone, 3100, "  1. 이익준비금", "35100", "이익준비금", 2, 1); // 입력가능
            AddRow(dtClone, 3200, "  2. 기업합리화적립금", "35200", "기업합리화적립금", 2, 1); // 입력가능

            AddRow(dtClone, 3300, "  3. 배당금", "", "", 2);
            AddRow(dtClone, 3310, "    가. 현금배당", "26500", "미지급배당금", 3, 1); // 입력가능
            AddRow(dtClone, 3320, "    나. 주식배당", "38700", "미교부주식배당금", 3, 1); // 입력가능

            AddRow(dtClone, 3400, "  4. 사업확장적립금", "35600", "사업확장적립금", 2, 1); // 입력가능
            AddRow(dtClone, 3500, "  5. 감채적립금", "35700", "감채적립금", 2, 1); // 입력가능
            AddRow(dtClone, 3600, "  6. 배당평균적립금", "35800", "배당평균적립금", 2, 1); // 입력가능
            
            AddRow(dtClone, 4000, "IV.차기이월미처분이익잉여금", "", "", 1);

            return dtClone;
        }


        private void AddRow(DataTable _dtTable, int _seq, string _cate, string _acntCode, string _acntName, sbyte _lv, int _isWriteable = 0)
        {
            // Amount columns are left as DBNull, so cells start blank, Compute skips them, and the
            // first edit of a cell counts as an insert.
            var dr = _dtTable.NewRow();

            dr["seq"] = _seq;
            dr["cate"] = _cate;
            dr["account_code"] = _acntCode;
            dr["account_name"] = _acntName;
            dr["lv"] = _lv;
            dr["is_writeable"] = _isWriteable;

            _dtTable.Rows.Add(dr);
        }


        private bool RefreshSheet_LoadPrevYear(DataTable _dtTableMain)
        {
            var oStbSql = new StringBuilder();
            // Reads the previous year's closing amounts for the same office; seq values not in the
            // layout are skipped.
            oStbSql.Append("SELECT d.seq, d.amt FROM account_yearly_sare_m m");
            oStbSql.Append(" INNER JOIN account_yearly_sare_d d ON m.midx = d.midx");
            oStbSql.AppendFormat(" WHERE m.yyyy = {0}", m_dateTo.Year - 1);
            oStbSql.AppendFormat(" AND m.ocode = {0}", cmbOffice.SelectedValue);

            var dtTable = GVar.Db.GetDataTable(oStbSql.ToString());
            // No result counts as no prior-year data, and loading goes on.
            if (dtTable == null)
            {
                return true;
            }

            // The sums for index 1 that follow fill the pre_amt2 column, including row 4000, which
            // GetEarning carries into this year.
            foreach (DataRow drRow in dtTable.Rows)
            {
                var drFind = _dtTableMain.Rows.Find(drRow["seq"]);
                if (drFind != null)
                {
                    drFind["pre_amt1"] = (double)drRow["amt"];
                }
            }

            // 계 재계산
            RefreshSum(_dtTableMain, 1);

            return true;
        }


        private bool RefreshSheet_GetEarning(DataTable _dtTable)
        {
            var oStbSql = new StringBuilder();

            // 전기이월미처분이익잉여금
            var obVal = _dtTable.Rows.Find(4000)["pre_amt2"];
            if (obVal != DBNull.Value)
            {
                _dtTable.Rows.Find(1100)["cur_amt1"] = (double)obVal;
            }

            // 당기순이익
            double dbRet = m_dbObject.GetNetIncome(m_dateTo.Year, (int)cmbOffice.SelectedValue, m_acntMidx);
            if (dbRet != 0)
            {
                _dtTable.Rows.Find(1600)["cur_amt1"] = dbRet;
            }

            return true;
        }


        private bool RefreshSheet_LoadData(DataTable _dtTableMain)
        {
            var oStbSql = new StringBuilder();

            // 이익잉여금처분계산서 마스터
            oStbSql.Append("SELECT m.midx, m.accountbook_code FROM account_earnings_m m");
            oStbSql.AppendFormat(" WHERE m.yyyymm = {0}", m_dateTo.ToString("yyyyMM"));
            oStbSql.AppendFormat(" AND m.ocode = {0}", cmbOffice.SelectedValue);

            var oRow = GVar.Db.GetDataRow(oStbSql.ToString());
            if (oRow == null)
            {
                // No master means nothing has been saved yet; m_midx stays -1, so the first edit
                // or voucher creation inserts one.
                return true;
            }

            m_midx = (int)oRow["midx"];
            // m_bCreatedClosingData is true only when the linked voucher has detail rows. A
            // voucher whose details were deleted counts as not created, and CreateClosingData then
            // reloads it instead of making a new one.
            if (oRow["accountbook_code"] != DBNull.Value)
            {
                m_acntMidx = (int)oRow["accountbook_code"];
                m_bCreatedClosingData = GVar.Db.IsExistRow("accountbook_d", "midx = " + m_acntMidx.ToString());
            }
            
            // 이익잉여금처분계산서 디테일
            oStbSql.Clear();
            oStbSql.Append("SELECT d.seq, d.amt FROM account_earnings_d d");
            oStbSql.AppendFormat(" WHERE d.midx = {0}", m_midx);

            var dtTable = GVar.Db.GetDataTable(oStbSql.ToString());
            // A failed detail query returns false, which stops RefreshSheet before the grid is
            // bound.
            if (dtTable == null)
            {
                return false;
            }

            foreach (DataRow drRow in dtTable.Rows)
            {
                var drFind = _dtTableMain.Rows.Find(drRow["seq"]);
                if (drFind != null)
                {
                    drFind["cur_amt1"] = (double)drRow["amt"];
                }
            }

            return true;
        }


        private void RefreshSum(DataTable _dtTable, int _index)
        {
            // _index 0 computes the current columns (cur_amt1 into cur_amt2) and 1 computes the
            // prior columns (pre_amt1 into pre_amt2).
            string[] arrSumCol = new string[] { "cur_amt1", "pre_amt1" };
            string[] arrCol = new string[] { "cur_amt2", "pre_amt2" };
            
            DataRow drFind;
            object obSum;
            double dbCurSum = 0, dbBalance = 0;

            drFind = _dtTable.Rows.Find((int)1000);

            // 미처분 계 = SUM(1100:1900)
            obSum = _dtTable.Compute(string.Format("Sum({0})", arrSumCol[_index]),
                                             "seq >= 1100 AND seq <= 1900 AND lv = 2");
            // When every item is blank, Sum gives DBNull and row 1000 is left as it is, but 0 is
            // still written to rows 2900 and 4000.
            if (obSum != DBNull.Value)
            {
                dbCurSum = (double)obSum;
                drFind[arrCol[_index]] = (double)obSum;
            }

            drFind = _dtTable.Rows.Find((int)2900);
            drFind[arrCol[_index]] = dbCurSum;

            // 계 = SUM(3310:3390)
            drFind = _dtTable.Rows.Find((int)3300);
            // Cash 100 and stock 50 make the dividend subtotal 3300 = 150.
            obSum = _dtTable.Compute(string.Format("Sum({0})", arrSumCol[_index]),
                                             "seq >= 3310 AND seq <= 3390 AND lv = 3");
            if (obSum != DBNull.Value)
            {
                drFind[arrCol[_index]] = (double)obSum;
            }

            drFind = _dtTable.Rows.Find((int)3000);

            // 처분액 계 = SUM(3100:3900)
            obSum = _dtTable.Compute(string.Format("Sum({0})", arrSumCol[_index]),
                                             "seq >= 3100 AND seq <= 3900 AND lv >= 2");
            if (obSum != DBNull.Value)
            {
                dbBalance = (double)obSum;
                drFind[arrCol[_index]] = (double)obSum;
            }

            // 차기이월미처분이익잉여금 = 미처분이익잉여금(dbCurSum) - 이익잉여금처분액(dbBalance) 
            drFind = _dtTable.Rows.Find((int)4000);
            var dbGridSum = dbCurSum - dbBalance;
            drFind[arrCol[_index]] = dbGridSum;
        }


        private void cmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the first selection and cleared selections, and otherwise re-queries through
            // the query button.
            if ((e.RemovedItems.Count == 0) || (e.AddedItems.Count == 0))
            {
                return;
            }

            Modules.ControlsUtil.PerformClick(btnQuery);
        }


        #endregion


        #region 4. Save


        private void tableView1_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
        {
            var oRowData = e.Row as DataRowView;
            
            // Only rows built with is_writeable 1 can be edited; every other cell refuses to open
            // an editor.
            if ((int)oRowData["is_writeable"] == 0)
            {
                e.Cancel = true;
                return;
            }
        }


        /// <summary>
        /// Saves an edited amount immediately. A blank or zero old value means there is no detail
        /// row yet, so an INSERT is used; otherwise an UPDATE is used, and an UPDATE to 0 deletes
        /// the row instead. On any failure RejectChanges puts the cell back to its last accepted
        /// value.
        /// </summary>
        private void tableView1_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // The grid flag suppresses saving while cell values are being changed without a user
            // edit.
            if (dataGrid1.isCellValueChangedNotEvent)
            {
                return;
            }

            var oViewData = (DevExpress.Xpf.Grid.RowEventArgs)e;
            var dtData = ((DataRowView)oViewData.Row).Row as DataRow;

            // An unchanged value needs no database write; Equals covers boxed values that are
            // equal but are separate objects.
            if ((e.OldValue == e.Value) || (e.OldValue.Equals(e.Value)))
            {
                return;
            }

            // Read-only users see a message and the cell goes back to its accepted value.
            if (m_isReadOnlyAuth)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04008);
                dtData.RejectChanges();
                return;
            }

            bool bInsertData = false;
            // A blank or zero old value means no detail row exists, because UpdateData deletes the
            // row when a value is set to 0.
            if (e.OldValue == DBNull.Value || (e.OldValue is double && (double)e.OldValue == 0))
            {
                bInsertData = true;
            }

            if (bInsertData == true)
            {
                // Entering 0 into a blank cell stores nothing, so the cell simply goes back to
                // blank.
                if ((double)e.Value == 0)
                {
                    dtData.RejectChanges();
                    return;
                }
                if (!InsertData(dtData))
                {
                    dtData.RejectChanges();
                    return;
                }
            }
            else
            {
                if (!UpdateData(dtData))
                {
                    dtData.RejectChanges();
                    return;
                }
            }

            // Accepting the row makes this value the new baseline before the subtotal columns are
            // recomputed from it.
            dtData.AcceptChanges();

            // 계 재계산
            RefreshSum(dataGrid1.ItemsSource as DataTable, 0);
        }


        private bool InsertData(DataRow _dtRow)
        {
            string strSql;
            var oStbSql = new StringBuilder(); 

            // Checks the read-only flag again here, as every write path does.
            if (m_isReadOnlyAuth)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04008);
                return false;
            }

            // The first detail saved for this office and year creates the master row and sets
            // m_midx.
            if (m_midx == -1)
            {
                if (!InsertDataMaster())
                {
                    return false;
                }
            }

            // The detail row stores the master ID, seq and cur_amt1, with NOW() as its creation
            // time and the login user as creator and updater.
            strSql = "INSERT INTO account_earnings_d (midx, seq, amt, data_created, data_creator, data_updater) VALUES (";
            
            GVar.Db.InsertAppendN(oStbSql, m_midx);                  // midx
            GVar.Db.InsertAppendA(oStbSql, _dtRow["seq"]);           // 결산계정
            GVar.Db.InsertAppendN(oStbSql, _dtRow["cur_amt1"]);      // 금액
            GVar.Db.InsertAppendN(oStbSql, "NOW()");                 // data_created
            GVar.Db.InsertAppendN(oStbSql, GVar.LoginUser.UserCode); // data_creator
            GVar.Db.InsertAppendN(oStbSql, GVar.LoginUser.UserCode); // data_updater
            
            oStbSql.Append(")");
            strSql += oStbSql.ToString();

            // Zero affected rows counts as failure, and the caller then rejects the cell change.
            if (GVar.Db.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Shared by InsertData and CreateClosingData; creates the master for the selected year's
        /// December and office.
        /// </summary>
        private bool InsertDataMaster()
        {
            string strSql;
            var oStbSql = new StringBuilder();
            
            strSql = "INSERT INTO account_earnings_m (yyyymm, ocode, dealdate) VALUES (";

            oStbSql.Clear();
            GVar.Db.InsertAppendN(oStbSql, m_dateTo.ToString("yyyyMM"));   // 대상 년월
            GVar.Db.InsertAppendN(oStbSql, (int)cmbOffice.SelectedValue);  // 지사코드
            // The processing date is Feb 25 of the following year, worked out from m_dateTo.
            GVar.Db.InsertAppendD(oStbSql, new DateTime(m_dateTo.Year + 1, 2, 25)); // 처리일시: 다음해 2월 25일
            
            oStbSql.Append(")");
            strSql += oStbSql.ToString();

            // On success m_midx takes the new row's key, so the detail inserts and the voucher
            // link that follow point to it.
            if (GVar.Db.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }

            // PK값
            m_midx = GVar.Db.GetLastInsertID();

            return true;
        }


        private bool UpdateData(DataRow _dtRow)
        {
            string strSql;
            var oStbSql = new StringBuilder();
            
            if (m_isReadOnlyAuth)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04008);
                return false;
            }

            var dbAmt = (double)_dtRow["cur_amt1"];
            // Setting an amount to 0 deletes its detail row, so a later non-zero entry is saved as
            // an insert again.
            if (dbAmt == 0)
            {
                strSql = "DELETE FROM account_earnings_d";
                strSql += string.Format(" WHERE midx = {0} AND seq = {1}", m_midx, _dtRow["seq"]);

                // The delete must remove at least one row; otherwise the change is rejected.
                if (GVar.Db.ExecuteNonQuery(strSql) < 1)
                {
                    return false;
                }
            }
            else
            {
                // Updates only the amount and the updater, matched by master ID and seq.
                strSql = "UPDATE account_earnings_d SET ";
                GVar.Db.UpdateAppendN(oStbSql, "amt", dbAmt);
                GVar.Db.UpdateAppendN(oStbSql, "data_updater", GVar.LoginUser.UserCode);

                oStbSql.AppendFormat(" WHERE midx = {0} AND seq = {1}", m_midx, _dtRow["seq"]);
                strSql += oStbSql.ToString();

                if (GVar.Db.ExecuteNonQuery(strSql) <= 0)
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// 그리드 엔터 이동- 데이터 입력은 엔터키로 하기 편하도록!!
        /// </summary>
        private void dataGrid1_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            // Ignores column changes before initialisation and any change not caused by Enter.
            if (!IsInitialized)
            {
                return;
            }
            if (!(Keyboard.IsKeyDown(Key.Return) || dataGrid1.IsEnterKeyPressed))
            {
                return;
            }

            // Makes Enter move down the amount column: Enter in cur_amt1 of row 3100 goes to the
            // next column, then moves back one cell and down to row 3200.
            if (e.OldColumn.FieldName == "cur_amt1" && e.NewColumn.FieldName != "cur_amt1")
            {
                dataGrid1.View.MovePrevCell();
                dataGrid1.View.MoveNextRow();
            }
        }


        #endregion


        #region 5. Accountbook


        private bool CreateClosingData()
        {
            var dtGrid = dataGrid1.ItemsSource as DataTable;
            var oStbSql = new StringBuilder();
            // The voucher builder; every entry below is added through AddDetail on it.
            var oAcntBook = new DbObject.AccountBookCreate(GVar.Db);

            // Checks run in order: authority, a loaded grid, the master row, then an existing
            // voucher. The master may be created even when a voucher already exists.
            if (m_isReadOnlyAuth)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04008);
                return false;
            }

            if (dtGrid == null)
            {
                MjLib.MsgBox.ShowInformation("조회 후 [결산전표생성]을 할 수 있습니다.");
                return false;
            }

            if (m_midx == -1)
            {
                if (!InsertDataMaster())
                {
                    return false;
                }
            }

            if (m_bCreatedClosingData)
            {
                MjLib.MsgBox.ShowInformation("이미 결산전표가 생성되어 있습니다. [결산전표삭제] 후 생성가능합니다.");
                return false;
            }

            //--------------------------------------------------------------
            // 계정 합계
            var drFindTarget = dtGrid.Rows.Find(2900);
            double dbRetVal, dbSum;
            AccountBookType abType;

            //--------------------------------------------------------------
            // 회계전표 생성
            if (m_acntMidx == -1)
            {
                m_acntMidx = oAcntBook.CreateMaster(m_dateTo, (int)cmbOffice.SelectedValue, DataInputPath.ACNT_AUTO_CLOSING, -1, "이익잉여금처분계산서 자동생성");

                // 회계전표 마스터 저장
                string strSql = string.Format("UPDATE account_earnings_m SET accountbook_code = {0} WHERE midx = {1}", m_acntMidx, m_midx);
                GVar.Db.ExecuteNonQuery(strSql);
            }
            else
            {
                oAcntBook.LoadAccountBook(m_acntMidx);
            }

            //--------------------------------------------------------------
            for (int n = 0; n < 2; ++n)
            {
                oStbSql.Clear();
                oStbSql.Append("SELECT d.account_code, a1.balance_side");
                oStbSql.Append(", SUM(d.dr_amt) AS dr, SUM(d.cr_amt) AS cr");
                oStbSql.Append(" FROM accountbook_m m");
                oStbSql.Append(" INNER JOIN accountbook_d d ON m.midx = d.midx");
                oStbSql.Append(" INNER JOIN accounts a1 ON d.account_code = a1.code");
                oStbSql.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", m_dateTo.ToString("yyyy-01-01"), m_dateTo.ToString("yyyy-MM-dd"));
                oStbSql.AppendFormat(" AND m.ocode = {0}", cmbOffice.SelectedValue);
                if (n == 0)
                {
                    oStbSql.Append(" AND a1.cate_code IN ('410', '440')");
                }
                else
                {
                    oStbSql.Append(" AND a1.cate_code IN ('420','430','450','460')");
                }
                oStbSql.AppendFormat(" AND m.input_type <> {0}", 57);
                oStbSql.Append(" GROUP BY d.account_code, a1.balance_side");
                oStbSql.Append(" ORDER BY d.account_code, a1.balance_side");

                var dtTable = GVar.Db.GetDataTable(oStbSql.ToString());
                if (dtTable == null)
                {
                    return false;
                }

                foreach (DataRow drRow in dtTable.Rows)
                {
                    double dbDr = GMod.ConvertDbToDouble(drRow["dr"]);
                    double dbCr = GMod.ConvertDbToDouble(drRow["cr"]);
                    var strAcntCode = drRow["account_code"].ToString();

                    // Each account's balance is posted on the side opposite its normal side to
                    // bring it to zero. For example, balance side 0 with dr 1000 and cr 200 gives
                    // a credit of 800.
                    if (Convert.ToSByte(drRow["balance_side"]) == 0) // 차
                    {
                        dbRetVal = dbDr - dbCr;
                        abType = AccountBookType.Credit;
                    }
                    else // 대
                    {
                        dbRetVal = dbCr - dbDr;
                        abType = AccountBookType.Debit;
                    }

                    oAcntBook.AddDetail(abType, strAcntCode, dbRetVal, 0, "손익계정에 대체", "");
                }

                //---------------------------------------------------------------
                if (n == 0) // 수익 / 영업
                {
                    dbSum = GMod.ConvertDbToDouble(dtTable.Compute("Sum(cr)", string.Empty))
                          - GMod.ConvertDbToDouble(dtTable.Compute("Sum(dr)", string.Empty));
                    oAcntBook.AddDetail(AccountBookType.Credit, "40000", dbSum, 0, "수익에서 대체", "");
                }
                else // 비용 / 금융비용, 기타비용, 법인세비용
                {
                    dbSum = GMod.ConvertDbToDouble(dtTable.Compute("Sum(dr)", string.Empty))
                          - GMod.ConvertDbToDouble(dtTable.Compute("Sum(cr)", string.Empty));
                    oAcntBook.AddDetail(AccountBookType.Debit, "40000", dbSum, 0, "비용에서 대체", "");
                }
            }

            //---------------------------------------------------------------
            // 당기순이익
            dbSum = GMod.ConvertDbToDouble(dtGrid.Rows.Find(1600)["cur_amt1"]);
            oAcntBook.AddDetail(AccountBookType.Debit, "40000", dbSum, 0, "당기순손익 잉여금에 대체", "");
            oAcntBook.AddDetail(AccountBookType.Credit, "37700", dbSum, 0, "당기순손익 대체", "");

            // 전기이월미처분이익잉여금
            dbSum = GMod.ConvertDbToDouble(dtGrid.Rows.Find(1100)["cur_amt1"]);
            oAcntBook.AddDetail(AccountBookType.Debit, "37500", dbSum, 0, "미처분이익잉여금에 대체", "");
            oAcntBook.AddDetail(AccountBookType.Credit, "37700", dbSum, 0, "이월이익잉여금에 대체", "");

            // 차기이월미처분이익잉여금
            dbSum = GMod.ConvertDbToDouble(dtGrid.Rows.Find(2900)["cur_amt2"]);
            oAcntBook.AddDetail(AccountBookType.Debit, "37700", dbSum, 0, "이월이익잉여금에서 대체", "");
            oAcntBook.AddDetail(AccountBookType.Credit, "37500", dbSum, 0, "차기이월이익잉여금", "");

            MjLib.MsgBox.ShowInformation("[결산전표생성]이 완료되었습니다.");

            return true;
        }


        private bool DeleteClosingData()
        {
            var dtGrid = dataGrid1.ItemsSource as DataTable;
            var oStbSql = new StringBuilder();

            // Deleting needs input authority, a loaded grid and a voucher that has detail rows.
            if (m_isReadOnlyAuth)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04008);
                return false;
            }

            if (dtGrid == null)
            {
                MjLib.MsgBox.ShowInformation("[조회] 후 [결산전표삭제]가 가능합니다.");
                return false;
            }

            if (!m_bCreatedClosingData || m_acntMidx == -1)
            {
                MjLib.MsgBox.ShowInformation("삭제할 결산전표가 없습니다.");
                return false;
            }

            // Removes only the voucher's detail rows; the voucher master and its link stay, so the
            // next CreateClosingData reloads that voucher.
            oStbSql.Clear();
            oStbSql.Append("DELETE FROM accountbook_d");
            oStbSql.AppendFormat(" WHERE midx = {0}", m_acntMidx);

            GVar.Db.ExecuteNonQuery(oStbSql.ToString());

            MjLib.MsgBox.ShowInformation("[결산전표삭제]가 완료되었습니다.");

            return true;
        }

        #endregion
    }
}
