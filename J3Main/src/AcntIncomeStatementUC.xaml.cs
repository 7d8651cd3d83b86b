/*
 * Builds and shows an income statement for one office, with the current year to the selected date
 * beside the prior full year, in a banded grid that can be printed or exported. A query runs on
 * load and whenever the query button is clicked or a filter changes. RefreshSheets sets the date
 * and the band headers, and then calls RefreshSheet1. RefreshSheet1 reads account totals through
 * GetSQL, adds the cost-of-sales breakdown rows, category sums and subtotal rows, indents the
 * names, and splits each balance into amount columns. The checkboxes for monthly view, single
 * month and automatic closing stock are read at each step, so they change the SQL, the columns and
 * the layout together.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjWpfForms;
using MjWpfControls;
using MjLib;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using System.Data;
using MjLib.DB;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Windows.Markup;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Core;
using System.Windows.Input.StylusPlugIns;
using System.Windows.Controls.Primitives;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class AcntIncomeStatementUC : MdiChildCommon
    {
        /// <summary>
        /// Per-user form settings: the saved checkbox states and the values that LoadedCommon and
        /// ClosingCommon read and write.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Per-user grid settings, keyed by the form config's ID and used by SetMjStyle to restore
        /// the grid layout.
        /// </summary>
        IConfigManager m_cfgGrid;

        /// <summary>
        /// Both config managers are created here, before any Loaded handler runs, because
        /// InitControls and InitSpread read them.
        /// </summary>
        public AcntIncomeStatementUC()
        {
            InitializeComponent();
            // The form config is keyed by the runtime type name, so a subclass would get its own
            // settings.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // The grid config depends on the form config's ID, so this line must run after the one
            // above it.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        #region 초기화 관련
        //------------------------------------------------------------------------
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step or control setup fails, the window closes at once and the
            // user check below is skipped.
            if (InitControls() == false)
            {
                Close();
                return;
            }

            // The single-month option is shown on load only for these database users. In all other
            // cases it appears only while monthly mode is on.
            if (GVar.Db.DbUser.Contains("norsario")
                || GVar.Db.DbUser.Contains("ixnevik")
                || GVar.Db.DbUser.Contains("sampledb"))
            {
                // Window_Loaded only ever makes the option visible. chkMonth_Checked can hide it
                // again when monthly mode is turned off.
                chk1Month.Visibility = System.Windows.Visibility.Visible;
            }
        }

        //------------------------------------------------------------------------
        bool InitControls()
        {
            //------------------------------------------------------------------------
            //* Controls 초기화

            if (LoadedCommon(m_cfgForm) == false)
                return false;

            // Number formats are set on the grid columns before any data is bound. RefreshSheets
            // later replaces ItemsSource on each query.
            InitSpread(dataGrid1);

            // The office list starts with the login user's office selected, with no blank top
            // item, so SelectedValue always holds an office code once this fill succeeds.
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            // A user who is not an admin is held to their own office, which is also the office
            // used for every query and for the ledger window.
            if (GVar.LoginUser.IsAdmin == false)
                cmbOffice.IsEnabled = false;

            // The date picker starts at today, which is the query end date when monthly mode is
            // off.
            dtpDate.ToDay();
            
            // The year list holds the current year and the nine years before it, newest first.
            int[] _years = new int[10];
            // For example, in 2024 the list runs 2024, 2023, and so on down to 2015.
            for (int i = 0; i < _years.Length; i++)
            {
                _years[i] = DateTime.Today.Year - i;
            }
            // Only the year list's values are used. RefreshSheets reads the year as
            // (int)SelectedItem.
            cmbYear.ItemsSource = _years;
            // Index 0 is the newest year, so the year list and the month list below start at the
            // current year and month.
            cmbYear.SelectedIndex = 0;
            // Month indexes are 0-based, so January is 0 and December is 11. RefreshSheets and
            // AddSaleCostRows add 1 to get the calendar month.
            cmbMonth.SelectedIndex = DateTime.Today.Month - 1;

            // Saved states are strings compared with "True", the text that bool.ToString produces
            // when the settings are written. A missing value falls back to "False".
            chkMonth.IsChecked = m_cfgForm.GetValue("월별보기", "False") == "True" ? true : false;
            // The single-month setting is restored even when the box is hidden, and the hidden
            // value still affects RefreshSheet1, which adds the monthly columns whenever this box
            // is checked.
            chk1Month.IsChecked = m_cfgForm.GetValue("1개월보기", "False") == "True" ? true : false;
            // This choice sets which PrintDialog argument btnPrint_Click passes. It is saved again
            // in chkBeforePrint_Click.
            chkBeforePrint.IsChecked = m_cfgForm.GetValue("구모듈인쇄_손익계산서", "False") == "True" ? true : false;
            return true;
        }
        #endregion

        //------------------------------------------------------------------------
        void InitSpread(MjDataGrid _grid)
        {
            // SetMjStyle uses the grid config to restore the saved layout in VIEW style.
            // MjSaveLayout in Window_Closing writes that layout back.
            _grid.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            // Every amount column uses the configured number of decimal places for amounts.
            _grid.SetColumnTypeNumber("cur_amt1", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("cur_amt2", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("pre_amt1", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("pre_amt2", GVar.ConfigDB.OptAmtDecNum);

            // The 24 monthly columns are formatted here even though RefreshSheet1 only creates
            // them in single-month mode.
            _grid.SetColumnTypeNumber("1_cur_amt1", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("1_cur_amt2", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("2_cur_amt1", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("2_cur_amt2", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("3_cur_amt1", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("3_cur_amt2", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("4_cur_amt1", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("4_cur_amt2", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("5_cur_amt1", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("5_cur_amt2", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("6_cur_amt1", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("6_cur_amt2", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("7_cur_amt1", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("7_cur_amt2", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("8_cur_amt1", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("8_cur_amt2", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("9_cur_amt1", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("9_cur_amt2", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("10_cur_amt1", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("10_cur_amt2", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("11_cur_amt1", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("11_cur_amt2", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("12_cur_amt1", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("12_cur_amt2", GVar.ConfigDB.OptAmtDecNum);
        }

        #region 폼이 열린 후 처리할 사항
        //------------------------------------------------------------------------
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            //--------------------------------------------------------------------
            //* 폼 Shown 후 기능권한과 사용자권한 체크

            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, _isShowMsg: true) == false)
            {
                // CheckAuth shows its own message because _isShowMsg is true, so this branch only
                // closes the window.
                Close();
                return;
            }
        }
        #endregion

        #region 폼이 닫힐 때 처리할 사항
        //------------------------------------------------------------------------
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // ClosingCommon gets the same form config that LoadedCommon got, so the values read at
            // load are written back here.
            ClosingCommon(m_cfgForm);

            // This saves the grid layout so SetMjStyle can restore it the next time the window
            // opens.
            dataGrid1.MjSaveLayout();
        }
        #endregion

        #region 키보드 명령 처리
        //------------------------------------------------------------------------
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keys are caught in the preview stage so they work wherever the focus is inside the
            // window.
            switch (e.Key)
            {
                // F5 runs the query only with no modifier keys held. Any modifier leaves the key
                // for other handlers.
                case Key.F5:
                    if (Keyboard.Modifiers != ModifierKeys.None) break;
                    // PerformClick goes through btnQuery_Click, so the keyboard and the button
                    // take the same path.
                    ControlsUtil.PerformClick(btnQuery);
                    // Marking the key as handled stops it from reaching the focused child control.
                    e.Handled = true;
                    break;

                // F7 runs the print button's handler, including its print-permission check.
                case Key.F7:
                    if (Keyboard.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(btnPrint);
                    e.Handled = true;
                    break;

                // F8 runs the Excel export through the same button handler.
                case Key.F8:
                    if(Keyboard.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(btnExcel);
                    e.Handled = true;
                    break;

                // Escape closes the window only when no modifier keys are held.
                case Key.Escape:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion

        #region 버튼 클릭
        //------------------------------------------------------------------------
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Clicking the query button only starts RefreshSheets, which does all the query work.
            RefreshSheets();
        }

        //------------------------------------------------------------------------
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the "(GV)PrintYn" permission. Without it an information message is
            // shown and nothing is printed.
            if (GVar.Auth.GetValue("(GV)PrintYn",
                    AuthorityType.VIEW_OR_USE) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            // The print header takes the window title and the office name, with the code part in
            // brackets removed.
            MjDataGridPrintContent _content = new MjDataGridPrintContent();
            // For example, the office text "[10] Main" has "]" at index 3, so the substring from
            // index 5 gives "Main".
            _content.Header.Title = this.Title;
            // This takes the text after the first "]" and skips one more character. The office
            // text is expected to be in the form "[code] name".
            _content.Header.LeftText = cmbOffice.Text.Substring(cmbOffice.Text.IndexOf(@"]") + 2);
            
            // An unchecked box passes false as the second PrintDialog argument and a checked box
            // passes true. The other arguments are the same in both calls.
            if (chkBeforePrint.IsChecked == false)
            {
                dataGrid1.PrintDialog(_content, false, null, true);
            }
            else
            {
                dataGrid1.PrintDialog(_content, true, null, true);
            }
            
        }

        //------------------------------------------------------------------------
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // This exports the grid as it is now loaded. No new query is run first.
            GMod.ExportToExcel(dataGrid1);
        }

        //------------------------------------------------------------------------
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // This closes the window through the normal Close path, so Window_Closing still saves
            // the settings and the layout.
            this.Close();
        }
        #endregion

        #region 콤보박스
        //------------------------------------------------------------------------
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The query is skipped on the initial fill, when nothing was removed, and when the
            // selection is cleared.
            if (e.RemovedItems.Count == 0 || e.AddedItems.Count == 0) return;
            // The query runs only when the added row's key equals the current SelectedValue. The
            // cast assumes that the items are DataRowViews with an int key column.
            if ((int)(e.AddedItems[0] as DataRowView)[cmbOffice.SelectedValuePath] != (int)cmbOffice.SelectedValue) return;

            // PerformClick runs the query through the button handler, as the shortcut keys do.
            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        #region 체크박스 클릭
        //------------------------------------------------------------------------
        /// <summary>
        /// 기말재고금액 자동계산.
        /// </summary>
        void chkAutoEndStock_Click(object sender, RoutedEventArgs e)
        {
            // AddSaleCostRows reads this checkbox to decide how closing stock is worked out, so
            // the statement is queried again to show the new figures.
            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        #region 공용 함수
        //------------------------------------------------------------------------
        void RefreshSheets()
        {
            // The wait cursor stays on while the data is loaded and is set back to the arrow after
            // the grid is bound.
            this.Cursor = Cursors.Wait;
            if (chkMonth.IsChecked == true)
            {
                // In monthly mode the date is forced to the last day of the chosen month, for
                // example 2/2024 becomes 2024-02-29, and every query reads from dtpDate.
                dtpDate.DateTime = DateTimeUtil.LastDayOfMonth(new DateTime((int)cmbYear.SelectedItem, cmbMonth.SelectedIndex + 1, 1));
            }

            // The office opening date is read to number the business years in the band headers.
            string _sql = $"SELECT opendate FROM offices WHERE code = {cmbOffice.SelectedValue}";
            // The value comes from the selected office's row and is used only to get its year.
            DateTime _openDate = Convert.ToDateTime(GVar.Db.ExecuteScalar(_sql, showException: false));
            // This is the business-year ordinal counted from the office's opening year, used in
            // the band headers. For example, opening in 2020 and querying 2024 gives 5.
            int _difyear = dtpDate.DateTime.Year - _openDate.Year + 1;
            // Only a date more than a year before the opening year gives a negative ordinal. For
            // example, opening in 2024 and querying 2022 gives -1, which is clamped to 0.
            if (_difyear < 0) _difyear = 0;

            // The range text added to the resource string only uses {1} and {2}. The ordinal {0}
            // can appear only where the resource string itself holds that placeholder. For a date
            // in 2024 the range reads "[2024-01-01 ~ " followed by the picker's date text.
            bandCurrTerm1.Header = string.Format(Properties.Resources.Str06804 + " [{1}-01-01 ~ {2}]", _difyear, dtpDate.DateTime.Year, dtpDate.DateText);
            // The prior band always covers the whole year before, for example "[2023-01-01 ~
            // 2023-12-31]", with the ordinal one less than the current band's.
            bandPrevTerm1.Header = string.Format(Properties.Resources.Str06805 + " [{1}-01-01 ~ {1}-12-31]", _difyear - 1, dtpDate.DateTime.Year - 1);

            // All twelve month bands are hidden first, so a band left visible by an earlier
            // single-month query cannot stay on screen.
            bandCurrTerm1_1.Visible = false;
            bandCurrTerm1_2.Visible = false;
            bandCurrTerm1_3.Visible = false;
            bandCurrTerm1_4.Visible = false;
            bandCurrTerm1_5.Visible = false;
            bandCurrTerm1_6.Visible = false;
            bandCurrTerm1_7.Visible = false;
            bandCurrTerm1_8.Visible = false;
            bandCurrTerm1_9.Visible = false;
            bandCurrTerm1_10.Visible = false;
            bandCurrTerm1_11.Visible = false;
            bandCurrTerm1_12.Visible = false;

            // Both boxes must be checked. Single-month alone, without monthly mode, keeps the
            // year-to-date layout.
            if (chkMonth.IsChecked == true && chk1Month.IsChecked == true)
            {
                // In single-month mode the year-to-date band is hidden and only the selected
                // month's band is shown.
                bandCurrTerm1.Visible = false;

                // Each block below matches one month index to its band and gives that band its
                // header. Exactly one block runs for any index from 0 to 11.
                if (cmbMonth.SelectedIndex == 0)
                {
                    bandCurrTerm1_1.Visible = true;
                    // The end day comes from DaysInMonth for the picked year, for example
                    // "[2024-01-01 ~ 2024-01-31]".
                    bandCurrTerm1_1.Header = String.Format(Properties.Resources.Str06804 + " [{1}-01-01 ~ {1}-01-{2}]", _difyear, dtpDate.DateTime.Year, DateTime.DaysInMonth(dtpDate.DateTime.Year, 1));
                }

                if (cmbMonth.SelectedIndex == 1)
                {
                    bandCurrTerm1_2.Visible = true;
                    // February depends on the year: 2024 gives "[2024-02-01 ~ 2024-02-29]" and
                    // 2023 gives "...-02-28".
                    bandCurrTerm1_2.Header = String.Format(Properties.Resources.Str06804 + " [{1}-02-01 ~ {1}-02-{2}]", _difyear, dtpDate.DateTime.Year, DateTime.DaysInMonth(dtpDate.DateTime.Year, 2));
                }

                if (cmbMonth.SelectedIndex == 2)
                {
                    bandCurrTerm1_3.Visible = true;
                    // March always ends on day 31.
                    bandCurrTerm1_3.Header = String.Format(Properties.Resources.Str06804 + " [{1}-03-01 ~ {1}-03-{2}]", _difyear, dtpDate.DateTime.Year, DateTime.DaysInMonth(dtpDate.DateTime.Year, 3));
                }

                if (cmbMonth.SelectedIndex == 3)
                {
                    bandCurrTerm1_4.Visible = true;
                    // April always ends on day 30.
                    bandCurrTerm1_4.Header = String.Format(Properties.Resources.Str06804 + " [{1}-04-01 ~ {1}-04-{2}]", _difyear, dtpDate.DateTime.Year, DateTime.DaysInMonth(dtpDate.DateTime.Year, 4));
                }

                if (cmbMonth.SelectedIndex == 4)
                {
                    bandCurrTerm1_5.Visible = true;
                    // The same pattern holds for May, which ends on day 31.
                    bandCurrTerm1_5.Header = String.Format(Properties.Resources.Str06804 + " [{1}-05-01 ~ {1}-05-{2}]", _difyear, dtpDate.DateTime.Year, DateTime.DaysInMonth(dtpDate.DateTime.Year, 5));
                }

                if (cmbMonth.SelectedIndex == 5)
                {
                    bandCurrTerm1_6.Visible = true;
                    // June ends on day 30.
                    bandCurrTerm1_6.Header = String.Format(Properties.Resources.Str06804 + " [{1}-06-01 ~ {1}-06-{2}]", _difyear, dtpDate.DateTime.Year, DateTime.DaysInMonth(dtpDate.DateTime.Year, 6));
                }

                if (cmbMonth.SelectedIndex == 6)
                {
                    bandCurrTerm1_7.Visible = true;
                    // July ends on day 31.
                    bandCurrTerm1_7.Header = String.Format(Properties.Resources.Str06804 + " [{1}-07-01 ~ {1}-07-{2}]", _difyear, dtpDate.DateTime.Year, DateTime.DaysInMonth(dtpDate.DateTime.Year, 7));
                }

                if (cmbMonth.SelectedIndex == 7)
                {
                    bandCurrTerm1_8.Visible = true;
                    // August ends on day 31.
                    bandCurrTerm1_8.Header = String.Format(Properties.Resources.Str06804 + " [{1}-08-01 ~ {1}-08-{2}]", _difyear, dtpDate.DateTime.Year, DateTime.DaysInMonth(dtpDate.DateTime.Year, 8));
                }

                if (cmbMonth.SelectedIndex == 8)
                {
                    bandCurrTerm1_9.Visible = true;
                    // September ends on day 30.
                    bandCurrTerm1_9.Header = String.Format(Properties.Resources.Str06804 + " [{1}-09-01 ~ {1}-09-{2}]", _difyear, dtpDate.DateTime.Year, DateTime.DaysInMonth(dtpDate.DateTime.Year, 9));
                }

                if (cmbMonth.SelectedIndex == 9)
                {
                    bandCurrTerm1_10.Visible = true;
                    // October ends on day 31.
                    bandCurrTerm1_10.Header = String.Format(Properties.Resources.Str06804 + " [{1}-10-01 ~ {1}-10-{2}]", _difyear, dtpDate.DateTime.Year, DateTime.DaysInMonth(dtpDate.DateTime.Year, 10));
                }

                if (cmbMonth.SelectedIndex == 10)
                {
                    bandCurrTerm1_11.Visible = true;
                    // November ends on day 30.
                    bandCurrTerm1_11.Header = String.Format(Properties.Resources.Str06804 + " [{1}-11-01 ~ {1}-11-{2}]", _difyear, dtpDate.DateTime.Year, DateTime.DaysInMonth(dtpDate.DateTime.Year, 11));
                }

                if (cmbMonth.SelectedIndex == 11)
                {
                    bandCurrTerm1_12.Visible = true;
                    // December ends on day 31, so the band covers the last month of the year.
                    bandCurrTerm1_12.Header = String.Format(Properties.Resources.Str06804 + " [{1}-12-01 ~ {1}-12-{2}]", _difyear, dtpDate.DateTime.Year, DateTime.DaysInMonth(dtpDate.DateTime.Year, 12));
                }
      
                // The prior-year band is moved to position 2 so that it follows whichever
                // current-period band is showing.
                bandPrevTerm1.VisibleIndex = 2;
            }
            else
            {
                // The year-to-date band is shown again, since an earlier single-month query may
                // have hidden it.
                bandCurrTerm1.Visible = true;
                bandPrevTerm1.VisibleIndex = 2;
            }
            
            // RefreshSheet1 builds the whole table before it is bound, so the grid never shows
            // rows that are only half calculated.
            var _sheet1_table = RefreshSheet1();
            dataGrid1.ItemsSource = _sheet1_table;
            this.Cursor = Cursors.Arrow;
            // When the table is empty, a floating notice is shown in place of moving focus.
            if (_sheet1_table.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }
            // Focus moves to the grid view only when there are rows, so keyboard navigation starts
            // in the data.
            if (_sheet1_table.Rows.Count > 0) dataGrid1.View.Focus();
        }

        /// <summary>
        /// sheet1
        /// </summary>
        DataTable RefreshSheet1()
        {
            // GetSQL returns one row per account with current and prior debit and credit sums, and
            // also the monthly sums in single-month mode.
            string _sql = GetSQL();
            DataTable _dtTable = GVar.Db.GetDataTable(_sql);
            // A primary key on account_code is required for the Rows.Find lookups in
            // AddSaleCostRows, AddCategorySum and PlusDataRows.
            GVar.Db.CreateTablePrimaryKey(_dtTable, new string[] { "account_code" });

            // 매출원가 & 판매비와관리비 항목 추가
            AddSaleCostRows(_dtTable, "45100", Properties.Resources.Str01433); // 제조업
            // The construction account is handled in the same way as the manufacturing one. Each
            // call returns early when its account code has no row in the result.
            AddSaleCostRows(_dtTable, "45500", Properties.Resources.Str06879); // 건설업

            // 분류합계 추가
            AddCategorySum(_dtTable);

            // 들여쓰기로 계정명 재구성하기
            FitAcntName(_dtTable);

            //* 화폐단위 옵션에 따라 데이터 정리
            _dtTable.Columns.Add("cur_amt1", typeof(double));
            // The amount columns are added after the category and subtotal rows exist, so
            // CalcBalance fills them for every row, those rows included.
            _dtTable.Columns.Add("cur_amt2", typeof(double));
            // In the prior-year columns, amt1 holds the account-level amounts and amt2 holds the
            // totals, as in the current-year pair.
            _dtTable.Columns.Add("pre_amt1", typeof(double));
            _dtTable.Columns.Add("pre_amt2", typeof(double));


            // These columns are added whenever the single-month box is checked. CalcBalance fills
            // them only when monthly mode is on as well.
            if (chk1Month.IsChecked == true)
            {
                _dtTable.Columns.Add("1_cur_amt1", typeof(double));
                _dtTable.Columns.Add("1_cur_amt2", typeof(double));
                _dtTable.Columns.Add("2_cur_amt1", typeof(double));
                _dtTable.Columns.Add("2_cur_amt2", typeof(double));
                _dtTable.Columns.Add("3_cur_amt1", typeof(double));
                _dtTable.Columns.Add("3_cur_amt2", typeof(double));
                _dtTable.Columns.Add("4_cur_amt1", typeof(double));
                _dtTable.Columns.Add("4_cur_amt2", typeof(double));
                _dtTable.Columns.Add("5_cur_amt1", typeof(double));
                _dtTable.Columns.Add("5_cur_amt2", typeof(double));
                _dtTable.Columns.Add("6_cur_amt1", typeof(double));
                _dtTable.Columns.Add("6_cur_amt2", typeof(double));
                _dtTable.Columns.Add("7_cur_amt1", typeof(double));
                _dtTable.Columns.Add("7_cur_amt2", typeof(double));
                _dtTable.Columns.Add("8_cur_amt1", typeof(double));
                _dtTable.Columns.Add("8_cur_amt2", typeof(double));
                _dtTable.Columns.Add("9_cur_amt1", typeof(double));
                _dtTable.Columns.Add("9_cur_amt2", typeof(double));
                _dtTable.Columns.Add("10_cur_amt1", typeof(double));
                _dtTable.Columns.Add("10_cur_amt2", typeof(double));
                _dtTable.Columns.Add("11_cur_amt1", typeof(double));
                _dtTable.Columns.Add("11_cur_amt2", typeof(double));
                _dtTable.Columns.Add("12_cur_amt1", typeof(double));
                _dtTable.Columns.Add("12_cur_amt2", typeof(double));
            }

            // CalcBalance must run last, because it reads the debit and credit values that every
            // earlier step has written or changed.
            CalcBalance(_dtTable);

            // AcceptChanges marks every added and edited row as unchanged before the table is
            // handed to the grid.
            _dtTable.AcceptChanges();

            // The table is returned with account_code as its primary key.
            return _dtTable;
        }

        //------------------------------------------------------------------------
        string GetSQL()
        {
            // A single builder is used for two queries: first the closing-row lookup, then the
            // statement query after Clear.
            StringBuilder _sb = new StringBuilder();

            // 조회일 이후의 월보데이터를 제외시킨다(계정별원장을 월보로 정산했을 경우 기준일 이후의 월보수치가 잘림)
            int _excludeMonMidx = -1;
            // This finds the accountbook entry recorded for the chosen office's month, for example
            // yyyymm 202403 for a date in March 2024.
            _sb.Append("SELECT m.accountbook_code FROM account_earnings_m m");
            _sb.AppendFormat(" WHERE m.yyyymm = {0}", dtpDate.DateTime.ToString("yyyyMM"));
            _sb.AppendFormat(" AND m.ocode = {0}", cmbOffice.SelectedValue);
            // The result is cast to int below, so the accountbook_code column must hold an
            // integer.
            object _excludeMonMidxObj = GVar.Db.ExecuteScalarObject(_sb.ToString());
            // The midx stays -1 when no closing row exists, and the exclusion filter below is then
            // skipped.
            if (_excludeMonMidxObj != null && _excludeMonMidxObj != DBNull.Value)
                _excludeMonMidx = (int)_excludeMonMidxObj;

            // The builder is emptied so that the statement query does not carry over the lookup
            // text.
            _sb.Clear();

            // The constant lv 9 marks every row from the query as an account row. Later steps use
            // lv to tell accounts apart from categories, subtotals and cost-of-sales rows.
            _sb.Append("SELECT a.cate_code, s.account_code, a.name AS account_name, a.balance_side, 9 AS lv");
            // These outer sums add the current-year and prior-year parts of the UNION into one row
            // for each account.
            _sb.Append(", SUM(s.cur_debit) AS cur_debit, SUM(s.cur_credit) AS cur_credit, SUM(s.pre_debit) AS pre_debit, SUM(s.pre_credit) AS pre_credit");
            if (chkMonth.IsChecked == true)
            {
                if (chk1Month.IsChecked == true)
                {
                    // Each month pair sums only the inner rows whose MONTH ends in that month, for
                    // example "2024-03" matches '%-03'.
                    _sb.Append($", SUM(CASE WHEN s.MONTH LIKE '%-01' then cur_debit ELSE 0 END) AS '1_debit'");
                    _sb.Append($", SUM(CASE WHEN s.MONTH LIKE '%-01' then cur_credit ELSE 0 END) AS '1_credit'");
                    _sb.Append($", SUM(CASE WHEN s.MONTH LIKE '%-02' then cur_debit ELSE 0 END) AS '2_debit'");
                    _sb.Append($", SUM(CASE WHEN s.MONTH LIKE '%-02' then cur_credit ELSE 0 END) AS '2_credit'");
                    _sb.Append($", SUM(CASE WHEN s.MONTH LIKE '%-03' then cur_debit ELSE 0 END) AS '3_debit'");
                    _sb.Append($", SUM(CASE WHEN s.MONTH LIKE '%-03' then cur_credit ELSE 0 END) AS '3_credit'");
                    _sb.Append($", SUM(CASE WHEN s.MONTH LIKE '%-04' then cur_debit ELSE 0 END) AS '4_debit'");
                    _sb.Append($", SUM(CASE WHEN s.MONTH LIKE '%-04' then cur_credit ELSE 0 END) AS '4_credit'");
                    _sb.Append($", SUM(CASE WHEN s.MONTH LIKE '%-05' then cur_debit ELSE 0 END) AS '5_debit'");
                    _sb.Append($", SUM(CASE WHEN s.MONTH LIKE '%-05' then cur_credit ELSE 0 END) AS '5_credit'");
                    _sb.Append($", SUM(CASE WHEN s.MONTH LIKE '%-06' then cur_debit ELSE 0 END) AS '6_debit'");
                    _sb.Append($", SUM(CASE WHEN s.MONTH LIKE '%-06' then cur_credit ELSE 0 END) AS '6_credit'");
                    _sb.Append($", SUM(CASE WHEN s.MONTH LIKE '%-07' then cur_debit ELSE 0 END) AS '7_debit'");
                    _sb.Append($", SUM(CASE WHEN s.MONTH LIKE '%-07' then cur_credit ELSE 0 END) AS '7_credit'");
                    _sb.Append($", SUM(CASE WHEN s.MONTH LIKE '%-08' then cur_debit ELSE 0 END) AS '8_debit'");
                    _sb.Append($", SUM(CASE WHEN s.MONTH LIKE '%-08' then cur_credit ELSE 0 END) AS '8_credit'");
                    _sb.Append($", SUM(CASE WHEN s.MONTH LIKE '%-09' then cur_debit ELSE 0 END) AS '9_debit'");
                    _sb.Append($", SUM(CASE WHEN s.MONTH LIKE '%-09' then cur_credit ELSE 0 END) AS '9_credit'");
                    _sb.Append($", SUM(CASE WHEN s.MONTH LIKE '%-10' then cur_debit ELSE 0 END) AS '10_debit'");
                    _sb.Append($", SUM(CASE WHEN s.MONTH LIKE '%-10' then cur_credit ELSE 0 END) AS '10_credit'");
                    _sb.Append($", SUM(CASE WHEN s.MONTH LIKE '%-11' then cur_debit ELSE 0 END) AS '11_debit'");
                    _sb.Append($", SUM(CASE WHEN s.MONTH LIKE '%-11' then cur_credit ELSE 0 END) AS '11_credit'");
                    _sb.Append($", SUM(CASE WHEN s.MONTH LIKE '%-12' then cur_debit ELSE 0 END) AS '12_debit'");
                    _sb.Append($", SUM(CASE WHEN s.MONTH LIKE '%-12' then cur_credit ELSE 0 END) AS '12_credit'");
                }
            }

            // The derived table s is the UNION of the current-year detail sums and the prior-year
            // summary amounts.
            _sb.Append(" FROM (");

            // The current-year part sums debit and credit amounts for each account from the detail
            // lines of the entries.
            _sb.Append("SELECT d.account_code");
            _sb.Append(", SUM(d.dr_amt) AS cur_debit, SUM(d.cr_amt) AS cur_credit, 0 AS pre_debit, 0 AS pre_credit");
            if (chkMonth.IsChecked == true)
            {
                if (chk1Month.IsChecked == true)
                {
                    // The month key has the form "2024-03" and lets the outer CASE sums split the
                    // amounts by month.
                    _sb.Append(", DATE_FORMAT(m.dealdate, '%Y-%m') as MONTH");
                }
            }
            // The master table holds the deal date and the office, and the detail table holds the
            // account and the amounts.
            _sb.Append(" FROM accountbook_m m");
            _sb.Append(" INNER JOIN accountbook_d d ON m.midx = d.midx");
            // The join with accounts is needed only for the category filter below.
            _sb.Append(" INNER JOIN accounts a1 ON d.account_code = a1.code");
            // The current-year range runs from January 1 of the selected year up to the selected
            // date.
            _sb.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", dtpDate.DateTime.ToString("yyyy-01-01"), dtpDate.DateText);
            // The office filter uses the combo's SelectedValue, which is also used for every other
            // query in the window.
            _sb.AppendFormat(" AND m.ocode = {0}", cmbOffice.SelectedValue);
            // Only accounts whose category code starts with 4 are read, which covers the
            // income-statement categories.
            _sb.Append(" AND a1.cate_code LIKE '4%'");
            // When a closing entry exists for the month, that one entry is left out of the
            // current-year sums.
            if (_excludeMonMidx != -1)
            {
                _sb.AppendFormat(" AND m.midx <> {0}", _excludeMonMidx);
            }
            // In single-month mode the inner rows are also grouped by month, so each account has
            // one inner row for each month that has entries.
            _sb.Append(" GROUP BY d.account_code");
            if (chkMonth.IsChecked == true)
            {
                if (chk1Month.IsChecked == true)
                {
                    _sb.Append(", DATE_FORMAT(m.dealdate, '%Y-%m')");
                }
            }

            // The prior-year figures come from the yearly summary table. Each amount is placed on
            // the debit or credit side according to the account's balance_side, and the
            // current-year columns are zero.
            _sb.Append(" UNION ALL ");

            // The prior-year part reads stored yearly amounts, not detail lines.
            _sb.Append("SELECT d.account_code");
            // With balance_side 0 the stored amount becomes a prior debit, and any other value
            // makes it a prior credit. CalcBalance then turns both back into the same positive
            // balance.
            _sb.Append(", 0 AS cur_debit, 0 AS cur_credit, IF(a1.balance_side = 0, d.amt, 0) AS pre_debit, IF(a1.balance_side = 0, 0, d.amt) AS pre_credit");
            if (chkMonth.IsChecked == true)
            {
                if (chk1Month.IsChecked == true)
                {
                    // The prior-year branch supplies a MONTH value so the UNION has matching
                    // columns. That value never matches a '%-01'..'%-12' pattern, so prior-year
                    // amounts never reach the monthly sums.
                    _sb.Append(", 0000-00 AS MONTH");
                }
            }
            // The prior-year figures come from the yearly summary table for the chosen office.
            _sb.Append(" FROM account_yearly_is d");
            _sb.Append(" INNER JOIN accounts a1 ON d.account_code = a1.code");
            // The prior year is the year before the picked date. For a 2024 query it is 2023.
            _sb.AppendFormat(" WHERE d.yyyy = {0}", dtpDate.DateTime.Year - 1);
            // The prior-year rows are limited to the same office as the current-year part.
            _sb.AppendFormat(" AND d.ocode = {0}", cmbOffice.SelectedValue);
            // The derived table is closed and given the alias s, which the outer SELECT and joins
            // refer to.
            _sb.Append(") AS s");

            // Names and balance sides come from a second join with accounts, on the alias a.
            _sb.Append(" INNER JOIN accounts a ON s.account_code = a.code");
            // Because this is an inner join, an account whose category has no row in
            // account_category is left out of the result.
            _sb.Append(" INNER JOIN account_category c ON a.cate_code = c.code");
            // The outer GROUP BY folds the current and prior parts, and all months, into one row
            // per account, with lv set to 9.
            _sb.Append(" GROUP BY a.cate_code, s.account_code, a.name, a.balance_side");
            // The rows are ordered by category and account. FitAcntName sorts by the same keys
            // again after the extra rows are added.
            _sb.Append(" ORDER BY a.cate_code, s.account_code");

            return _sb.ToString();
        }

        /// <summary>
        /// 분류합계 추가
        /// </summary>
        void AddCategorySum(DataTable _dtTable)
        {
            // Only categories with kind_code 4 and lv above 0 are read, with their names taken
            // through the AccountsTable translation join helpers.
            string _sql = $"SELECT a.code, {AccountsTable.TransTblAlias("a")}.name, a.lv, a.parent_code, a.balance_side, a.kind_code FROM account_category a{AccountsTable.TransTblJoin("account_category", "a")} WHERE a.kind_code = 4 AND a.lv > 0 ORDER BY a.code";
            DataTable _dtCate = GVar.Db.GetDataTable(_sql);

            // The sum fields match the debit and credit columns that GetSQL returned for the
            // current check state.
            string[] _sumFields;
            if (chkMonth.IsChecked == true)
            {
                if (chk1Month.IsChecked == true)
                {
                    // In single-month mode the list also holds the 24 monthly debit and credit
                    // fields, 28 fields in all.
                    _sumFields = new string[] { "cur_debit", "cur_credit", "pre_debit", "pre_credit", "1_debit", "1_credit", "2_debit", "2_credit", "3_debit", "3_credit", "4_debit", "4_credit", "5_debit", "5_credit", "6_debit", "6_credit", "7_debit", "7_credit", "8_debit", "8_credit", "9_debit", "9_credit", "10_debit", "10_credit", "11_debit", "11_credit", "12_debit", "12_credit" };
                }
                else
                {
                    _sumFields = new string[] { "cur_debit", "cur_credit", "pre_debit", "pre_credit" };
                }
            }
            else
            {
                _sumFields = new string[] { "cur_debit", "cur_credit", "pre_debit", "pre_credit" };
            }
            
            for (int i = 0; i < _sumFields.Length; i++)
            {
                // Every sum column defaults to 0, so a category with no accounts still sums to 0
                // and adds without a null check.
                DataColumn _dc = new DataColumn(_sumFields[i], typeof(double));
                _dc.DefaultValue = 0;
                _dtCate.Columns.Add(_dc);
            }

            // The primary key on code allows the Find lookups by account category and by parent
            // code below.
            GVar.Db.CreateTablePrimaryKey(_dtCate, new string[] { "code" });

            //* 하위 계정 -> 상위 분류계정으로 합산
            foreach (DataRow _dr in _dtTable.Rows)
            {
                // Rows with lv 10 are the cost-of-sales detail rows built in AddSaleCostRows. They
                // are left out so those amounts are not added to category 420 a second time.
                if (Convert.ToInt64(_dr["lv"]) == 10) continue;

                // Each account row is matched to its category by cate_code.
                string _key = _dr["cate_code"].ToString();
                DataRow _catRow = _dtCate.Rows.Find(_key);
                // If an account's category is missing from the category table, a message is shown
                // and the method stops. The statement is then left without category sums or
                // subtotal rows.
                if (_catRow == null)
                {
                    MessageBox.Show(Properties.Resources.Str06806);
                    return;
                }

                for (int i = 0; i < _sumFields.Length; i++)
                {
                    if (_dr[_sumFields[i]] != DBNull.Value)
                    {
                        // For example, a category holding 1000 plus an account value of 250
                        // becomes 1250.
                        _catRow[_sumFields[i]] = (double)_catRow[_sumFields[i]] + (double)_dr[_sumFields[i]];
                    } else
                    {
                        // A null detail value leaves the category total unchanged.
                        _catRow[_sumFields[i]] = (double)_catRow[_sumFields[i]];
                    }
                }
            }

            //* 하위 분류항목 -> 상위 분류항목로 합산
            for (int _lv = 2; _lv > 1; _lv--)
            {
                // The loop only runs for lv 2, so level-2 categories are added into their parents
                // once. Levels above 2 are not rolled up.
                var _foundRows = _dtCate.Select("lv = " + _lv.ToString());
                foreach (DataRow _dr in _foundRows)
                {
                    // The parent category is found by parent_code through the primary key set
                    // above.
                    string _key = _dr["parent_code"].ToString();
                    DataRow _catRow = _dtCate.Rows.Find(_key);
                    if (_catRow == null)
                    {
                        // A missing parent stops the method before any category or subtotal rows
                        // are added to the statement.
                        MessageBox.Show(Properties.Resources.Str06807);
                        return;
                    }

                    // Each of the sum fields is added from the child category into its parent.
                    for (int i = 0; i < _sumFields.Length; i++)
                    {
                        // This line reads the child value without a DBNull check. That works
                        // because every sum column was created with a default value of 0.
                        _catRow[_sumFields[i]] = (double)_catRow[_sumFields[i]] + (double)_dr[_sumFields[i]];
                    }
                }
            }

            //* 합산한 계정분류들을 계산서 양식에 맞게 추가
            DataRow _row;
            // Every category becomes a statement row, including those whose sums are all 0.
            foreach (DataRow _catRow in _dtCate.Rows)
            {
                _row = _dtTable.NewRow();
                // The category row keeps its own code as cate_code, so it sorts in front of its
                // accounts under the same code.
                _row["cate_code"] = _catRow["code"];
                // The "00000" prefix keeps category rows' primary keys apart from real account
                // codes and is the key that PlusDataRows searches for.
                _row["account_code"] = "00000" + _catRow["code"];
                // The name is the translated category name read through the join above.
                _row["account_name"] = _catRow["name"];
                _row["balance_side"] = _catRow["balance_side"];
                // The category's level sets the indent and the numbering prefix in FitAcntName.
                _row["lv"] = _catRow["lv"];

                // Every category read here has lv > 0 because of the query filter, so this check
                // always passes and the sums are always copied.
                if (Convert.ToSByte(_catRow["lv"]) > 0)
                {
                    for (int i = 0; i < _sumFields.Length; i++)
                    {
                        _row[_sumFields[i]] = _catRow[_sumFields[i]];
                    }
                }
                
                // Once added, this row can be found by the "00000" + code key that PlusDataRows
                // uses.
                _dtTable.Rows.Add(_row);
            }

            #region 매출총이익 = 매출액 - 매출원가
            // Subtotal rows use the key "00000" + category code, the same form as category rows,
            // so later PlusDataRows calls can Find them. They must be built in this order because
            // each one reads the one before it.
            _row = CreateNewRow(_dtTable, "429", "00000429", Properties.Resources.Str06880, 1);

            // The gross-profit subtotal is category 410 minus category 420. For example, 1000
            // minus 600 gives 400.
            string[] _cate = new string[] { "410", "420" };
            // One operator is paired with each category after the first.
            char[] _op = new char[] { '-' };
            // PlusDataRows reads the category rows added above and writes the result into the new
            // subtotal row.
            PlusDataRows(_dtTable, _cate, _op, _row, _sumFields);
            #endregion

            #region 영업이익 = 매출총이익 - 판매비와관리비
            // The operating-income subtotal reads the gross-profit row made just above.
            _row = CreateNewRow(_dtTable, "439", "00000439", Properties.Resources.Str06881, 1);

            // This is 429 minus 430, for example 400 minus 150 gives 250.
            _cate = new string[] { "429", "430" };
            // The same operator array, holding one '-', is used again.
            PlusDataRows(_dtTable, _cate, _op, _row, _sumFields);
            #endregion

            #region 세전순이익 = 영업이익 + 영업외수익 - 영업외비용
            // The pre-tax subtotal row reads the operating-income row.
            _row = CreateNewRow(_dtTable, "459", "00000459", Properties.Resources.Str06882, 1);

            // This is 439 plus 440 minus 450. For example, 250 + 50 - 30 gives 270.
            _cate = new string[] { "439", "440", "450" };
            // Two operators are used because there are three categories. '+' goes with 440 and '-'
            // goes with 450.
            _op = new char[] { '+', '-' };
            PlusDataRows(_dtTable, _cate, _op, _row, _sumFields);
            #endregion

            #region 당기순이익 = 세전순이익 - 법인세비용
            // The net-income subtotal row reads the pre-tax row.
            _row = CreateNewRow(_dtTable, "469", "00000469", Properties.Resources.Str06891, 1);

            // This is 459 minus 460, for example 270 minus 70 gives 200.
            _cate = new string[] { "459", "460" };
            _op = new char[] { '-' };
            // This is the last subtotal. The chain breaks if any earlier row was not written.
            PlusDataRows(_dtTable, _cate, _op, _row, _sumFields);
            #endregion
        }

        //------------------------------------------------------------------------
        void PlusDataRows(DataTable _dtTable, string[] _cate, char[] _op, DataRow _newRow, string[] _sumfields)
        {
            // The two prefixes name the current and prior column sets for slots 0 and 1.
            string[] _column = new string[] { "cur", "pre"};

            // The 14 slots start at 0, and the first category sets each slot directly.
            double[] _amt = new double[14];
            // Categories are read in array order, and each one after the first is added or
            // subtracted using _op[i - 1].
            for (int i = 0; i < _cate.Length; i++)
            {
                // "429", "439", 등의 키로 _dt를 검색해서 해당 값 가져오기
                var _srcRow = _dtTable.Rows.Find("00000" + _cate[i]);
                // If any source category row is missing, nothing is written to _newRow, so its
                // amount columns stay null.
                if (_srcRow == null) return;

                // This uses the same 14-slot layout as CalcBalance: slot 0 is "cur", slot 1 is
                // "pre", and slots 2 to 13 are months 1 to 12.
                for (int j = 0; j < 14; j++) 
                {
                    double _debit = 0;
                    double _credit = 0;
                    double _amount = 0;
                    // The monthly slots are worked out only when both month boxes are checked.
                    // Otherwise they stay 0 and are not written back.
                    if (j > 1)
                    {
                        if (chkMonth.IsChecked == true)
                        {
                            if (chk1Month.IsChecked == true)
                            {
                                // Slot j reads month j - 1. For example, slot 4 reads "3_debit".
                                _debit = _srcRow[(j - 1).ToString() + "_debit"] == DBNull.Value ? 0 : (double)_srcRow[(j - 1).ToString() + "_debit"];
                                _credit = _srcRow[(j - 1).ToString() + "_credit"] == DBNull.Value ? 0 : (double)_srcRow[(j - 1).ToString() + "_credit"];
                                // Each source is turned into a signed amount using its own balance
                                // side before the operator is applied.
                                if (Convert.ToSByte(_srcRow["balance_side"]) == 0)
                                {
                                    _amount = _debit - _credit;
                                }
                                else
                                {
                                    _amount = _credit - _debit;
                                }

                                // 합계가 0이어도 연산자(인덱스 0은 사용안함, 1...)와 _newRow에 미리 값을 넣어준다(null 경우를 방지)
                                if (i == 0)
                                {
                                    _amt[j] = _amount;
                                }
                                else
                                {
                                    if (_op[i - 1] == '+')
                                        _amt[j] += _amount;
                                    else
                                        _amt[j] -= _amount;
                                }


                            }
                        }
                    } else
                    {
                        // Slot 0 reads "cur_debit" and "cur_credit", and slot 1 reads "pre_debit"
                        // and "pre_credit".
                        _debit = _srcRow[_column[j] + "_debit"] == DBNull.Value ? 0 : (double)_srcRow[_column[j] + "_debit"];
                        _credit = _srcRow[_column[j] + "_credit"] == DBNull.Value ? 0 : (double)_srcRow[_column[j] + "_credit"];
                        // Earlier subtotal rows store their result as a debit with balance_side 0,
                        // so reading them here with debit minus credit gives that result back
                        // unchanged.
                        if (Convert.ToSByte(_srcRow["balance_side"]) == 0)
                        {
                            _amount = _debit - _credit;
                        }
                        else
                        {
                            _amount = _credit - _debit;
                        }

                        // 합계가 0이어도 연산자(인덱스 0은 사용안함, 1...)와 _newRow에 미리 값을 넣어준다(null 경우를 방지)
                        if (i == 0)
                        {
                            _amt[j] = _amount;
                        }
                        else
                        {
                            if (_op[i - 1] == '+')
                                _amt[j] += _amount;
                            else
                                _amt[j] -= _amount;
                        }
                    }
                }
            }

            // The slots are written back in the same layout used to read them.
            for (int i = 0; i < 14; i++)
            {
                if (i > 1)
                {
                    if (chkMonth.IsChecked == true)
                    {
                        if (chk1Month.IsChecked == true)
                        {
                            // The result is stored on the row's balance side. CreateNewRow always
                            // sets balance_side to 0, so subtotals land in the debit columns.
                            if (Convert.ToSByte(_newRow["balance_side"]) == 0)
                                _newRow[(i - 1).ToString() + "_debit"] = _amt[i];
                            else
                                _newRow[(i - 1).ToString() + "_credit"] = _amt[i];
                        }
                    }
                } else
                {
                    // The current and prior results are always written, so a subtotal shows 0 and
                    // not an empty cell when all the sources net to 0.
                    if (Convert.ToSByte(_newRow["balance_side"]) == 0)
                        _newRow[_column[i] + "_debit"] = _amt[i];
                    else
                        _newRow[_column[i] + "_credit"] = _amt[i];
                }
            }
        }

        //------------------------------------------------------------------------
        DataRow CreateNewRow(DataTable _dtTable, string _cateCode, string _accountCode, string _accountName, sbyte _lv, bool _doAdd = true)
        {
            // NewRow gives a detached row with the table's columns, and its amount columns stay
            // null until they are set.
            DataRow _row = _dtTable.NewRow();
            _row["cate_code"] = _cateCode;
            _row["account_code"] = _accountCode;
            _row["account_name"] = _accountName;
            // Rows built here always use balance_side 0, so PlusDataRows and CalcBalance treat
            // their amounts as debit minus credit.
            _row["balance_side"] = 0;
            // The level decides both the indent in FitAcntName and which amount column CalcBalance
            // fills.
            _row["lv"] = _lv;

            // With _doAdd false the row is returned detached, so it can be filled and then added
            // later or not at all. Adding a second row with an account_code already in the table
            // breaks the primary key and throws.
            if (_doAdd) _dtTable.Rows.Add(_row);

            // The row is returned whether or not it was added, so the caller can fill its amount
            // columns.
            return _row;
        }

        /// <summary>
        /// 매출원가와 판매비와관리비 로우를 추가합니다.
        /// </summary>
        void AddSaleCostRows(DataTable _dtTable, string _accountCode, string _title)
        {
            // 제조/건설원가 data를 가져온다.
            DataRow _tblSaleCost = _dtTable.Rows.Find(_accountCode);

            // The lookup goes through the account_code primary key. An office with no row for this
            // code gets no cost-of-sales rows.
            if (_tblSaleCost == null)
                return;

            // The opening-row title combines the given title with a suffix that depends on the
            // account code.
            string _invTitle;
            if (_accountCode == "45100")
                _invTitle = Properties.Resources.Str01105 + _title + Properties.Resources.Str06883;
            else
                _invTitle = Properties.Resources.Str01105 + _title + Properties.Resources.Str06884;

            // 매출원가/판매비와관리비 Row를 생성한다.
            DataRow _saleCostRow = CreateNewRow(_dtTable, "420", _accountCode.Substring(0, 3) + "Z0", Properties.Resources.Str06878 + _title + Properties.Resources.Str06885, 10);
            // The generated codes keep the first three digits, so "45100" gives "451Z0" to
            // "451Z9", and these sort after the account's numeric codes.
            DataRow _beginRow = CreateNewRow(_dtTable, "420", _accountCode.Substring(0, 3) + "Z1", _invTitle, 10);
            // These rows are created without being added. Each is added later only when its
            // current or prior amount is nonzero, and the closing-stock row is always added last.
            DataRow _buyRetRow = CreateNewRow(_dtTable, "420", _accountCode.Substring(0, 3) + "Z2", Properties.Resources.Str06886, 10, false);
            // The discount row is held back until its amounts are known.
            DataRow _DcRow = CreateNewRow(_dtTable, "420", _accountCode.Substring(0, 3) + "Z3", Properties.Resources.Str06887, 10, false);
            // The return row is built in the same way, with the code ending in Z6.
            DataRow _retRow = CreateNewRow(_dtTable, "420", _accountCode.Substring(0, 3) + "Z6", Properties.Resources.Str06888, 10, false);
            // The closing-stock row ends in Z9, so it sorts last in this block.
            DataRow _endRow = CreateNewRow(_dtTable, "420", _accountCode.Substring(0, 3) + "Z9", Properties.Resources.Str06889 + _title + Properties.Resources.Str06885, 10, false);

            StringBuilder sb = new StringBuilder();
            // This reads the stored prior-year cost record for this account and office.
            sb.Append("SELECT begin_invn, buy_in, buy_ret, dc, trans_in, trans_out, tariff_ret, losses, losses_ret, end_invn, salecost");
            sb.Append(" FROM account_yearly_salecost");
            sb.AppendFormat(" WHERE yyyy = {0}", dtpDate.DateTime.Year - 1);
            sb.AppendFormat(" AND ocode = {0}", cmbOffice.SelectedValue);
            sb.AppendFormat(" AND account_code = '{0}'", _accountCode);

            // The current year's opening figure depends on the prior year's closing stock, so a
            // missing record stops the whole breakdown.
            DataTable _tblSales = GVar.Db.GetDataTable(sb.ToString());
            // When there is no prior-year cost record, the method returns here. The title row and
            // the opening row have already been added but carry no amounts.
            if (_tblSales == null || _tblSales.Rows.Count == 0) return;

            // 직전년도의 데이터를 입력한다
            _saleCostRow["pre_debit"] = _tblSales.Rows[0]["begin_invn"];
            // In the prior-year column, the row made second holds the purchases amount (buy_in),
            // while the row made first holds opening inventory.
            _beginRow["pre_debit"] = _tblSales.Rows[0]["buy_in"];
            // These three prior amounts decide, together with the current ones, whether the
            // held-back rows are added.
            _buyRetRow["pre_debit"] = _tblSales.Rows[0]["buy_ret"];
            _DcRow["pre_debit"] = _tblSales.Rows[0]["dc"];
            _retRow["pre_debit"] = _tblSales.Rows[0]["tariff_ret"];
            // The prior closing inventory is also the value copied into this year's opening column
            // below.
            _endRow["pre_debit"] = _tblSales.Rows[0]["end_invn"];

            // By default the current figures go into the year-to-date debit and credit columns.
            string _columnDeb = "cur_debit";
            string _columnCre = "cur_credit";

            // In single-month mode the current-year cost figures go into the selected month's
            // columns instead of the year-to-date columns.
            if (chkMonth.IsChecked == true && chk1Month.IsChecked == true)
            {
                // For example, month index 2 gives "3_debit" and "3_credit".
                _columnDeb = (cmbMonth.SelectedIndex + 1).ToString() + "_debit";
                _columnCre = (cmbMonth.SelectedIndex + 1).ToString() + "_credit";
            }

            // This year's opening inventory is last year's closing inventory.
            _saleCostRow[_columnDeb] = _endRow["pre_debit"];
            // ConvertDbToDouble reads the opening amount as a number for the sum below.
            double _saleCostRowAmt = GMod.ConvertDbToDouble(_saleCostRow[_columnDeb]);
            // One helper object is used for all four detail-amount lookups.
            var _costObj = new AccountYearlySaleCostTable(GVar.Db);

            // Each lookup covers January 1 to the picked date for the office, even in single-month
            // mode. The second argument picks which detail amount is read.
            _beginRow[_columnDeb] = _costObj.GetCostDetailsAmount(_accountCode, 1, new DateTime(dtpDate.DateTime.Year, 1, 1), dtpDate.DateTime, (int)cmbOffice.SelectedValue);
            // The purchase-return amount goes into the held-back row with the code ending in Z2.
            _buyRetRow[_columnDeb] = _costObj.GetCostDetailsAmount(_accountCode, 2, new DateTime(dtpDate.DateTime.Year, 1, 1), dtpDate.DateTime, (int)cmbOffice.SelectedValue);
            // The discount amount goes into the row with the code ending in Z3.
            _DcRow[_columnDeb] = _costObj.GetCostDetailsAmount(_accountCode, 3, new DateTime(dtpDate.DateTime.Year, 1, 1), dtpDate.DateTime, (int)cmbOffice.SelectedValue);
            // The return amount goes into the row with the code ending in Z6.
            _retRow[_columnDeb] = _costObj.GetCostDetailsAmount(_accountCode, 6, new DateTime(dtpDate.DateTime.Year, 1, 1), dtpDate.DateTime, (int)cmbOffice.SelectedValue);

            // _endRowAmt ends up as the cost of sales and _stockamount as the closing stock,
            // whichever branch runs.
            double _endRowAmt = 0;
            double _saleCostAmt = 0;
            double _stockamount = 0;

            // Goods available equals opening inventory plus purchases, minus purchase returns,
            // discounts and returns. For example, 100 + 500 - 20 - 10 - 5 gives 565.
            _saleCostAmt = _saleCostRowAmt;
            _saleCostAmt += GMod.ConvertDbToDouble(_beginRow[_columnDeb]);
            _saleCostAmt -= GMod.ConvertDbToDouble(_buyRetRow[_columnDeb]);
            _saleCostAmt -= GMod.ConvertDbToDouble(_DcRow[_columnDeb]);
            _saleCostAmt -= GMod.ConvertDbToDouble(_retRow[_columnDeb]);

            // In auto mode, closing stock comes from current stock, and the account's cost of
            // sales is overwritten with available minus stock, for example 565 - 65 = 500.
            // Otherwise closing stock is worked back from the recorded cost of sales, as 565 - 500
            // = 65.
            if (chkAutoEndStock.IsChecked == true)
            {
                // The wait dialog is shown only while the current stock amount is read.
                var _waitDialog = new WaitDialog(Owner, Properties.Resources.Str06890);
                // Stock is read as of the picked date's text, for the selected office.
                _stockamount = StockCurrentTable.GetStockAmount(GVar.Db, dtpDate.DateText, (int)cmbOffice.SelectedValue);
                _waitDialog.Close();

                // Cost of sales is goods available minus current stock.
                _endRowAmt = _saleCostAmt - _stockamount;

                // This writes into the account's own row, so AddCategorySum adds the derived
                // amount into category 420.
                _tblSaleCost[_columnDeb] = _endRowAmt;
                // Credit is cleared so that the balance of the overwritten cost-of-sales row
                // equals exactly the derived debit amount.
                _tblSaleCost[_columnCre] = 0.0;
            } else
            {
                // Without auto mode, the account's recorded debit is kept as the cost of sales.
                _endRowAmt = GMod.ConvertDbToDouble(_tblSaleCost[_columnDeb]);
                // Closing stock is whatever part of goods available was not recorded as cost.
                _stockamount = _saleCostAmt - _endRowAmt;
            }

            // The closing stock lands in the same current column as the other breakdown rows.
            _endRow[_columnDeb] = _stockamount;

            // A held-back row is added only when its current or prior amount is not 0, so empty
            // lines stay out of the statement.
            if (GMod.ConvertDbToDouble(_buyRetRow[_columnDeb]) != 0 || GMod.ConvertDbToDouble(_buyRetRow["pre_debit"]) != 0)
            {
                _dtTable.Rows.Add(_buyRetRow);
            }

            // The discount row follows the same nonzero rule.
            if (GMod.ConvertDbToDouble(_DcRow[_columnDeb]) != 0 || GMod.ConvertDbToDouble(_DcRow["pre_debit"]) != 0)
            {
                _dtTable.Rows.Add(_DcRow);
            }

            // The return row follows the same nonzero rule.
            if (GMod.ConvertDbToDouble(_retRow[_columnDeb]) != 0 || GMod.ConvertDbToDouble(_retRow["pre_debit"]) != 0)
            {
                _dtTable.Rows.Add(_retRow);
            }

            // The closing-stock row is always added, even when it is 0.
            _dtTable.Rows.Add(_endRow);
        }

        /// <summary>
        /// 들여쓰기를 이용하여 항목명을 재구성.
        /// </summary>
        void FitAcntName(DataTable _dtTable)
        {
            // Five indent widths are used: 2 spaces for level 0, 3 for level 1, 6 for level 2, 7
            // for other levels and 8 for level 10.
            string[] _indent = new string[] { new string(' ', 2), new string(' ', 3), new string(' ', 6), new string(' ', 7), new string(' ', 8) };
            // Each width is paired with the length value passed to GetFitAccountName for that
            // level.
            int[] _minusLen = new int[] { 28, 23, 20, 23, 22 }; // 들여쓰기함수에서 빼줄 길이
            // _maxIdx is 4, the slot for level-10 rows. The slot before it is used for all other
            // levels, account rows at level 9 among them.
            int _maxIdx = _minusLen.Length - 1;

            // The two counters number level-1 and level-2 rows in the order they are shown, and
            // are reset by higher levels.
            int _lv1_seq = 0, _lv2_seq = 0;
            string _idt;
            int _lenSubAmt;
            string _prefix;

            // The view is sorted so that the Roman-numeral and parenthesized counters number the
            // rows in the order they are shown.
            _dtTable.DefaultView.Sort = "cate_code, account_code";
            // Writing through a DataRowView updates the underlying row, so the names change in the
            // table the grid gets.
            foreach (DataRowView _drv in _dtTable.DefaultView)
            {
                // lv is 9 for accounts, 10 for cost-of-sales rows, 1 for subtotals, and the
                // category's own level for category rows.
                sbyte _lv = Convert.ToSByte(_drv["lv"]);
                if (_lv == 0)
                {
                    // A level-0 row resets both counters, a level-1 row resets the level-2
                    // counter, and level 10 and the other levels get deeper indents with no
                    // prefix.
                    _lv1_seq = _lv2_seq = 0;
                    _idt = _indent[0];
                    _lenSubAmt = _minusLen[0];
                    _prefix = string.Empty;
                }
                else if (_lv == 1)
                {
                    _lv1_seq++;
                    _lv2_seq = 0;
                    _idt = _indent[1];
                    _lenSubAmt = _minusLen[1];
                    // StringUtil.GetRomaNum turns the counter into the prefix, which is followed
                    // by ". ".
                    _prefix = StringUtil.GetRomaNum(_lv1_seq) + ". ";
                }
                else if (_lv == 2)
                {
                    _lv2_seq++;
                    _idt = _indent[2];
                    _lenSubAmt = _minusLen[2];
                    // Level-2 rows get "(1) ", "(2) " and so on, counting again after each level-1
                    // row.
                    _prefix = "(" + _lv2_seq.ToString() + ") ";
                }
                else if (_lv == 10)
                {
                    // Cost-of-sales rows get the deepest indent of 8 spaces with the length value
                    // 22.
                    _idt = _indent[_maxIdx];
                    _lenSubAmt = _minusLen[_maxIdx];
                    _prefix = string.Empty;
                }
                else
                {
                    // Account rows at level 9 land here, with 7 spaces and the length value 23.
                    _idt = _indent[_maxIdx - 1];
                    _lenSubAmt = _minusLen[_maxIdx - 1];
                    _prefix = string.Empty;
                }

                // For example, the second level-2 row after a reset becomes six spaces, then "(2)
                // ", then the name fitted with length 20.
                string _idtAcntName = _idt + _prefix + AccountsTable.GetFitAccountName(_drv["account_name"].ToString(), _lenSubAmt);
                _drv["account_name"] = _idtAcntName;
            }
        }

        /// <summary>
        /// 잔액 계산.
        /// </summary>
        void CalcBalance(DataTable _dtTable)
        {
            // Every row is handled, whether it is an account, a category, a subtotal or a
            // cost-of-sales row, so all of them get amount columns.
            foreach (DataRow _dr in _dtTable.Rows)
            {
                // These prefixes build "cur_debit", "pre_amt1" and similar names for slots 0 and
                // 1.
                string[] _column = new string[] { "cur", "pre" };

                // Index 0 is the current year and 1 the prior year; indexes 2 to 13 map to months
                // 1 to 12 through i - 1, so index 2 reads "1_debit" and index 13 reads "12_debit".
                for (int i = 0; i < 14; i++)
                {
                    double _debit = 0;
                    double _credit = 0;
                    double _amount = 0;
                    // Monthly columns exist only when both month checkboxes are ticked, so indexes
                    // 2 to 13 are skipped otherwise to avoid reading columns that were never
                    // added.
                    if (i > 1)
                    {
                        if (chkMonth.IsChecked == true)
                        {
                            if (chk1Month.IsChecked == true)
                            {
                                _debit = _dr[(i - 1).ToString() + "_debit"] == DBNull.Value ? 0 : (double)_dr[(i-1).ToString() + "_debit"];
                                _credit = _dr[(i - 1).ToString() + "_credit"] == DBNull.Value ? 0 : (double)_dr[(i - 1).ToString() + "_credit"];
                                _amount = 0;
                                // A balance_side of 0 means the balance is debit minus credit, and
                                // any other value means credit minus debit. For example, debit 500
                                // and credit 200 give 300 on the debit side and -300 on the credit
                                // side.
                                if (Convert.ToSByte(_dr["balance_side"]) == 0)
                                {
                                    _amount = _debit - _credit;
                                }
                                else
                                {
                                    _amount = _credit - _debit;
                                }

                                // Rows with lv 8 or above that are not cost-of-sales accounts go
                                // in the amount column; category, subtotal and cost-of-sales rows
                                // go in the total column, which gives the two-column statement
                                // layout.
                                if(Convert.ToSByte(_dr["lv"]) >= 8 && AccountsTable.IsSaleCostAccount(_dr["account_code"].ToString()) == false)
                                    _dr[(i - 1).ToString() + "_cur_amt1"] = _amount;
                                else
                                    _dr[(i - 1).ToString() + "_cur_amt2"] = _amount;
                            }
                        }
                    } else
                    {
                        // Slot 0 reads "cur_debit" and "cur_credit", and slot 1 reads "pre_debit"
                        // and "pre_credit". A null value counts as 0.
                        _debit = _dr[_column[i] + "_debit"] == DBNull.Value ? 0 : (double)_dr[_column[i] + "_debit"];
                        _credit = _dr[_column[i] + "_credit"] == DBNull.Value ? 0 : (double)_dr[_column[i] + "_credit"];
                        _amount = 0;
                        // The balance is signed in the same way as in the monthly branch.
                        if (Convert.ToSByte(_dr["balance_side"]) == 0)
                        {
                            _amount = _debit - _credit;
                        }
                        else
                        {
                            _amount = _credit - _debit;
                        }

                        // Account rows at level 9 go to "cur_amt1" or "pre_amt1", and category and
                        // subtotal rows go to amt2. Level-10 rows pass the level test, so their
                        // column depends on IsSaleCostAccount for their generated code.
                        if (Convert.ToSByte(_dr["lv"]) >= 8 && AccountsTable.IsSaleCostAccount(_dr["account_code"].ToString()) == false)
                            _dr[_column[i] + "_amt1"] = _amount;
                        else
                            _dr[_column[i] + "_amt2"] = _amount;
                    }
                }

            }
        }
        #endregion

        //------------------------------------------------------------------------
        void dataview1_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click opens the ledger.
            if (e.ChangedButton != MouseButton.Left) return;
            ShowAcntCustLedger();
        }

        /// <summary>
        /// 선택된 로우 반환.
        /// </summary>
        DataRowView GetFocusedRowView(MjDataGrid dataGrid)
        {
            // The grid's focused row handle finds the row the user is on.
            int _handle = dataGrid.View.FocusedRowHandle;
            // An invalid handle means that no row has focus, and null is returned.
            if (_handle == DevExpress.Xpf.Grid.GridControl.InvalidRowHandle) return null;

            // The cast gives null when the grid row is not a DataRowView.
            return dataGrid.GetRow(_handle) as DataRowView;
        }
 
        //------------------------------------------------------------------------
        private void ShowAcntCustLedger()
        {
            // 선택된 계정의 거래처원장을 오픈
            var _drv = GetFocusedRowView(dataGrid1);
            if (_drv == null) return;
            // Only account-level rows with lv 9 open a ledger. Category, subtotal and
            // cost-of-sales rows do not.
            if (Convert.ToInt64(_drv["lv"]) != 9) return;   // 계정단계

            // The ledger gets the same office and the same January 1 to picked-date range as this
            // statement.
            AcntCustomerLedgerUC.Params _form_params = new AcntCustomerLedgerUC.Params();
            _form_params.OfficeCode = (int)cmbOffice.SelectedValue;
            // The range always starts on January 1 of the picked year, matching the current-year
            // query.
            _form_params.DateFrom = new DateTime(dtpDate.DateTime.Year, 1, 1);
            _form_params.DateTo = dtpDate.DateTime;
            // The account code is taken as stored, since FitAcntName changes only the name.
            _form_params.AccountCode = _drv["account_code"].ToString();
            // Spaces are removed to strip the indentation that FitAcntName added.
            _form_params.AccountName = _drv["account_name"].ToString().Replace(" ", string.Empty);

            AcntCustomerLedgerUC _form_new = new AcntCustomerLedgerUC(_form_params);
            // MdiChildShow can return an existing ledger window in place of the new one, or null.
            var _form = ((MainWindow)Application.Current.MainWindow).MdiChildShow(_form_new) as AcntCustomerLedgerUC;
            if (_form == null) return;
            // If an existing ledger window is returned in place of the new one, it is refreshed
            // with the new conditions.
            if (_form != _form_new) _form.ConditionRefresh(_form_params);
        }

        //------------------------------------------------------------------------
        private void cmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes with no removed item, such as the first setup in InitControls, do
            // not start a query.
            if (e.RemovedItems.Count == 0) return;
            // Any later change of a bound combo, such as year or month, runs the query again.
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// This one handler covers both states and saves the setting every time.
        /// </summary>
        private void chkMonth_Checked(object sender, RoutedEventArgs e)
        {
            if (chkMonth.IsChecked == true)
            {
                // In monthly mode the date picker is hidden and the year and month lists take its
                // place, because RefreshSheets sets the date from them.
                dtpDate.Visibility = System.Windows.Visibility.Collapsed;
                pnlMonth.Visibility = System.Windows.Visibility.Visible;
                // The single-month box can be used only in monthly mode, and RefreshSheets needs
                // both boxes checked for the per-month layout.
                chk1Month.Visibility = System.Windows.Visibility.Visible;
            } else
            {
                dtpDate.Visibility = System.Windows.Visibility.Visible;
                pnlMonth.Visibility = System.Windows.Visibility.Collapsed;
                // When monthly mode is off the single-month box is hidden again, even if
                // Window_Loaded had made it visible.
                chk1Month.Visibility = System.Windows.Visibility.Collapsed;
            }

            // The saved string is "True" or "False", matching the text that InitControls compares
            // against.
            m_cfgForm.SetValue("월별보기", chkMonth.IsChecked.ToString());
        }

        private void chkBeforePrint_Click(object sender, RoutedEventArgs e)
        {
            // Only the setting is saved. btnPrint_Click reads the box directly when printing.
            m_cfgForm.SetValue("구모듈인쇄_손익계산서", chkBeforePrint.IsChecked.ToString());
        }

        private void btnPrintPublish_Click(object sender, RoutedEventArgs e)
        {
            // A click raised without a routed event does nothing.
            if(e.RoutedEvent == null)
            {
                return;
            }

            // This shows a fixed information message and does nothing else.
            MsgBox.ShowInformation("당기, 전기를 포함하여 화면에 보여지는대로 인쇄합니다.");
        }

        private void chk1Month_Click(object sender, RoutedEventArgs e)
        {
            if(chk1Month.IsChecked == true)
            {
                // Both branches store the box's current state under the same key that InitControls
                // reads.
                m_cfgForm.SetValue("1개월보기", chk1Month.IsChecked.ToString());
            } else
            {
                m_cfgForm.SetValue("1개월보기", chk1Month.IsChecked.ToString());
            }  
        }

        private void chk1Month_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#19453");
        }
    }
}
