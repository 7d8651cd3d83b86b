/*
 * Shows a production-planning screen built from four grids. A query loads the products flagged for
 * production into dataGrid1. The same product filter is then reused to fill that table, by
 * primary-key lookup, with current stock, sales-order quantities for the next twelve days and
 * monthly sales for four months. The query also lays out fourteen days of hour-by-hour plans per
 * product and equipment in dataGrid2, and RefreshSheet_Ord lists the work orders of one plan row
 * in dataGrid3, which can be printed and moved to the started state. The date picker drives every
 * window through the fields DtpDate sets, and grid layouts and row heights are saved on close and
 * restored on load.
 */
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Data;
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    public partial class ProdPlanUC : MdiChildCommon
    {
        private GridLength GridLen = new GridLength(1.0, GridUnitType.Star);
        /// <summary>
        /// Hour of day as two digits; view_ProdPlan refreshes it each time it runs.
        /// </summary>
        public string hour = DateTime.Now.ToString("HH");
        public string day_sql = string.Empty;
        /// <summary>
        /// Year, month and day of the query date as zero-padded strings. They start at today,
        /// DtpDate overwrites them, and RefreshSheet and RefreshSheet_Ord build their start date
        /// from them.
        /// </summary>
        private string this_year = DateTime.Now.ToString("yyyy");
        private string this_month = DateTime.Now.ToString("MM");
        private string this_day = DateTime.Now.ToString("dd");
        /// <summary>
        /// Number of days in the query month, recomputed by DtpDate; view_ProdPlan stops adding day
        /// bands before this day.
        /// </summary>
        private int last_day = DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);
        /// <summary>
        /// Query date in yyyy-MM-dd form, set by DtpDate.
        /// </summary>
        private string dtp_Date = string.Empty;
        /// <summary>
        /// Date in yyyyMMdd form, fixed when the control is created.
        /// </summary>
        private string today = DateTime.Now.ToString("yyyyMMdd");

        public ProdPlanUC()
        {
            this.InitializeComponent();
            this.m_dbPlan = new ProdPlanTable(GVar.Db);
            this.m_dbProdPlanBoard = new ProdPlanBoardTable(GVar.Db);
            // The form config is keyed by the runtime type name and the grid config by that form
            // config's ID, so m_cfgForm has to be loaded before m_cfgGrid.
            this.m_cfgForm = GMod.GetUserConfig(base.GetType().Name);
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Without view/use authority for this type name the control closes before any grid is
            // built or queried.
            if (!GVar.Auth.CheckAuth(base.GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                base.Close();
            }
            else
            {
                // The wait dialog stays up while the grids are prepared. DtpDate copies the
                // picker's date into the year/month/day fields before the headers and the board
                // are built.
                MjWpfForms.WaitDialog waitDialog = new MjWpfForms.WaitDialog(Application.Current.MainWindow, "그리드 구성중...");
                this.SetGrid2HeaderName();
                this.DtpDate();
                this.view_Item();
                this.RefreshProdPlanBoard();
                waitDialog.Close();
                this.dtpDate.Focus();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If InitControls fails, meaning LoadedCommon rejected the form config, the control
            // closes.
            if (!this.InitControls())
            {
                base.Close();
            }
        }

        private bool InitControls()
        {
            bool result;
            if (base.LoadedCommon(this.m_cfgForm))
            {
                // The first PC config flag that parses as true picks the product finder, and every
                // variant gets the same options: multi-select on and box, set and multi-quantity
                // views off. bool.Parse throws if a stored value is not the text True or False.
                if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
                {
                    ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params("")
                    {
                        IsShowBoxData = false,
                        IsShowSetData = false,
                        IsAllowMultiSelect = true,
                        IsMultiQtyView = false
                    };
                    this.fbProduct.Parms = parms;
                }
                else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {
                    ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params("")
                    {
                        IsShowBoxData = false,
                        IsShowSetData = false,
                        IsAllowMultiSelect = true,
                        IsMultiQtyView = false
                    };
                    this.fbProduct.Parms = parms;
                }
                else
                {
                    ProductFindWindow.Params parms = new ProductFindWindow.Params("")
                    {
                        IsShowBoxData = false,
                        IsShowSetData = false,
                        IsAllowMultiSelect = true,
                        IsMultiQtyView = false
                    };
                    this.fbProduct.Parms = parms;
                }

                FillComboBoxUtil.FillComboBoxData categoryComboData = ProductCategoryTable.GetFillComboBoxData();
                // TopItemType.ALL adds a leading "all" item, which is why select_item and
                // select_equip treat SelectedIndex 0 as no filter.
                FillComboBoxUtil.Fill(this.cmbProductCategory, categoryComboData, FillComboBoxUtil.TopItemType.ALL, null);
                FillComboBoxUtil.FillComboBoxData equipComboData = EquipTable.GetFillComboBoxData();
                // The equipment combo is reselected from the saved cmbEquip value, which defaults
                // to 0.
                FillComboBoxUtil.Fill(this.cmbEquip, equipComboData, FillComboBoxUtil.TopItemType.ALL, this.m_cfgForm.GetValue("cmbEquip", "0"));

                // The picker starts at today each time the control loads; no saved date is
                // restored.
                this.dtpDate.DateTime = DateTime.Now;
                this.InitSpread();

                GridLengthConverter gridLengthConverter = new GridLengthConverter();
                // Row heights are stored as GridLength strings written by Window_Closing, for
                // example "200" for 200 pixels or "1*" for a star share, and are parsed back here.
                this.gridrow_1.Height = (System.Windows.GridLength)gridLengthConverter.ConvertFromString(this.m_cfgForm.GetValue("gridrow_1", "200").ToString());
                this.gridrow_2.Height = (System.Windows.GridLength)gridLengthConverter.ConvertFromString(this.m_cfgForm.GetValue("gridrow_2", "300").ToString());
                // Each check box is on for any stored value other than the exact text False, so a
                // missing key leaves it off.
                if (this.m_cfgForm.GetValue("chkPrintPlus", bool.FalseString) == bool.FalseString)
                {
                    this.chkPrintPlus.IsChecked = new bool?(false);
                }
                else
                {
                    this.chkPrintPlus.IsChecked = new bool?(true);
                }
                if (this.m_cfgForm.GetValue("chkPrintOnlyMain", bool.FalseString) == bool.FalseString)
                {
                    this.chkPrintOnlyMain.IsChecked = new bool?(false);
                }
                else
                {
                    this.chkPrintOnlyMain.IsChecked = new bool?(true);
                }

                if (this.m_cfgForm.GetValue("chkBarcodePrintYn", bool.FalseString) == bool.FalseString)
                {
                    this.chkBarcodePrintYn.IsChecked = new bool?(false);
                }
                else
                {
                    this.chkBarcodePrintYn.IsChecked = new bool?(true);
                }
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        public void view_Item()
        {
            // Sets headers day1 to day12 to the query date plus 0 to 11 days, in month-day format.
            // RefreshSheetOrd fills the same twelve columns counting from the same start date.
            int dayIndex = 0;
            do
            {
                DateTime headerDate = this.dtpDate.DateTime.AddDays(dayIndex);
                dataGrid1.Columns["day" + ((dayIndex + 1)).ToString()].Header = headerDate.ToString("M");
                ++dayIndex;
            }
            while (dayIndex <= 11);
            // Offsets run from -3 to 0. At offset 0, month4 shows the query date moved back one
            // month; at offsets -1 and -2, month3 and month2 show the date one or two days earlier
            // moved back two and three months. month1 is then relabelled as the current month,
            // matching the column layout RefreshSheetSale fills.
            int monthOffset = -3;
            while (monthOffset <= 0)
            {
                DateTime headerDate = this.dtpDate.DateTime.AddDays(monthOffset);
                dataGrid1.Columns["month" + ((monthOffset + 4)).ToString()].Header = headerDate.AddMonths(monthOffset - 1).ToString("Y");
                if (monthOffset == -3)
                    dataGrid1.Columns["month1"].Header = "당월";
                ++monthOffset;
            }
        }

        public void view_ProdPlan(string year, string month, string day)
        {
            // Adds one band per day starting at the given day, each with 24 read-only hour
            // columns. Each column is named and bound as "T" + year + month + two-digit day +
            // two-digit hour, so day 5 at hour 9 ends in "0509".
            int hourIndex = 0;
            this.hour = DateTime.Now.ToString("HH");
            int bandCount = 0;
            string fieldKey = string.Empty;
            int dayOfMonth = int.Parse(day);
            // The loop stops after seven bands or before last_day, whichever comes first. Starting
            // at day 5 gives bands 5 to 11; starting at day 27 in a 30-day month gives bands 27,
            // 28 and 29.
            for (; dayOfMonth < this.last_day; dayOfMonth++)
            {
                GridControlBand gridControlBand = new GridControlBand();
                dataGrid2.Bands.Add(gridControlBand);
                gridControlBand.Header = month + "월  " + dayOfMonth.ToString() + "일";
                gridControlBand.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                for (hourIndex = 0; hourIndex < 24; hourIndex++)
                {
                    GridColumn gridColumn = new GridColumn();
                    gridControlBand.Columns.Add(gridColumn);
                    gridColumn.Header = hourIndex.ToString() + "시";
                    fieldKey = year + month + dayOfMonth.ToString("00") + hourIndex.ToString("00");
                    gridColumn.Name = "T" + fieldKey;
                    gridColumn.Width = 60.0;
                    gridColumn.FieldName = "T" + fieldKey;
                    gridColumn.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                    gridColumn.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                }
                ++bandCount;
                if (bandCount >= 7)
                    break;
            }
        }

        private void InitSpread()
        {
            // dataGrid1 and dataGrid3 use the NORMAL style and dataGrid2 and dataGrid4 the VIEW
            // style; dataGrid3 also has custom summaries turned off.
            this.dataGrid1.SetMjStyle(this.m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
            this.dataGrid2.SetMjStyle(this.m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            this.dataGrid3.SetMjStyle(this.m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);
            this.dataGrid4.SetMjStyle(this.m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);

            // Quantity columns get the configured number of decimals. The names must match the
            // columns produced by select_item's query and by SetProdAddColumn.
            this.dataGrid1.SetColumnTypeNumber("jego", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            this.dataGrid1.SetColumnTypeNumber("rjego", GVar.ConfigDB.OptQtyDecNum, false, false, true);

            this.dataGrid1.SetColumnTypeNumber("day1", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            this.dataGrid1.SetColumnTypeNumber("day2", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            this.dataGrid1.SetColumnTypeNumber("day3", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            this.dataGrid1.SetColumnTypeNumber("day4", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            this.dataGrid1.SetColumnTypeNumber("day5", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            this.dataGrid1.SetColumnTypeNumber("day6", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            this.dataGrid1.SetColumnTypeNumber("day7", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            this.dataGrid1.SetColumnTypeNumber("day8", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            this.dataGrid1.SetColumnTypeNumber("day9", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            this.dataGrid1.SetColumnTypeNumber("day10", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            this.dataGrid1.SetColumnTypeNumber("day11", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            this.dataGrid1.SetColumnTypeNumber("day12", GVar.ConfigDB.OptQtyDecNum, false, false, true);

            this.dataGrid1.SetColumnTypeNumber("day_sum", GVar.ConfigDB.OptQtyDecNum, false, false, true);

            this.dataGrid1.SetColumnTypeNumber("jego_b", GVar.ConfigDB.OptQtyDecNum, false, false, true);

            this.dataGrid1.SetColumnTypeNumber("month1", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            this.dataGrid1.SetColumnTypeNumber("month2", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            this.dataGrid1.SetColumnTypeNumber("month3", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            this.dataGrid1.SetColumnTypeNumber("month4", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            this.dataGrid1.SetColumnTypeNumber("cst_max_safe_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            this.dataGrid1.SetColumnTypeNumber("cst_min_safe_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            this.dataGrid1.SetColumnTypeNumber("cst_safe_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            this.dataGrid1.SetColumnTypeNumber("cst_angle_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            this.dataGrid1.SetColumnTypeNumber("cst_angle_per_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            this.dataGrid1.SetColumnTypeNumber("cst_hourly_make", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            // Formats the 336 hour columns day01_00 through day14_23 (14 days × 24 hours), the
            // same names select_equip adds to its table.
            int dayNo = 1;
            do
            {
                int hourNo = 0;
                do
                {
                    this.dataGrid2.SetColumnTypeNumber("day" + dayNo.ToString("00") + "_" + hourNo.ToString("00"), GVar.ConfigDB.OptQtyDecNum, false, false, true);
                    ++hourNo;
                }
                while (hourNo <= 23);
                ++dayNo;
            }
            while (dayNo <= 14);

            // Work-order quantities are shown with no decimals.
            this.dataGrid3.SetColumnTypeNumber("order_qty", 0, false, false, true);
        }

        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            // Saves the form config and each grid layout, then stores the row heights under the
            // row definitions' names. These are the gridrow_1 and gridrow_2 keys that InitControls
            // reads back.
            base.ClosingCommon(this.m_cfgForm);
            this.dataGrid1.MjSaveLayout();
            this.dataGrid2.MjSaveLayout();
            this.dataGrid3.MjSaveLayout();
            this.dataGrid4.MjSaveLayout();
            this.m_cfgForm.SetValue(this.gridrow_1.Name, this.gridrow_1.Height.ToString());
            this.m_cfgForm.SetValue(this.gridrow_2.Name, this.gridrow_2.Height.ToString());
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only unmodified keys act as shortcuts, so a key pressed with Ctrl, Alt or Shift
            // passes through untouched. Each handled key clicks its button and stops further
            // routing.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
            {
                return;
            }
            switch (e.Key)
            {
                case Key.F4:
                    ControlsUtil.PerformClick(this.btnDel);
                    e.Handled = true;
                    break;
                case Key.F5:
                    ControlsUtil.PerformClick(this.btnQuery);
                    e.Handled = true;
                    break;
                case Key.F7:
                    ControlsUtil.PerformClick(this.btnPrint);
                    e.Handled = true;
                    break;
                case Key.F8:
                    ControlsUtil.PerformClick(this.btnExcel);
                    e.Handled = true;
                    break;
                case Key.Escape:
                    ControlsUtil.PerformClick(this.btnClose);
                    e.Handled = true;
                    break;
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // DtpDate has to run first. view_Item reads the picker directly, but RefreshSheet and
            // RefreshSheet_Ord read the year/month/day fields that DtpDate sets.
            this.DtpDate();
            this.view_Item();
            this.Cursor = Cursors.Wait;
            // An empty code loads the whole filtered list without the single-row reload at the end
            // of select_item.
            this.select_item(string.Empty);
            this.RefreshSheet();
            this.RefreshProdPlanBoard();
            this.Cursor = Cursors.Arrow;
        }

        private void RefreshSheet()
        {
            // The plan grid window starts at the query-date fields, not at today.
            this.select_equip(this.this_year, this.this_month, this.this_day);
        }

        public void select_item(string _code)
        {
            this.m_dtTable = null;
            // The grid is detached here and rebound only after the table has been rebuilt and
            // filled.
            this.dataGrid1.ItemsSource = null;
            string Sql = string.Empty;
            Sql = "SELECT p.code, p.code1 AS code1, p.code2 AS code2, p.name AS pname, p.norm AS pnorm,";
            Sql += " p.cst_mix, p.cst_mix_color,";
            Sql += " p.cst_min_safe_qty, 0 AS cst_safe_qty, ";
            Sql += " p.cst_max_safe_qty, p.cst_angle_norm,";
            Sql += " p.cst_angle_qty, p.cst_angle_per_qty,";
            Sql += " p.cst_produce_yn, p.cst_cutting_yn,";
            Sql += " p.cst_cycle_time, p.cst_cycle_rate,";
            Sql += " 0 AS jego,";
            Sql += " 0 AS rjego";
            Sql += " FROM product_m AS p";
            Sql += " INNER JOIN product_category AS pc ON(p.prod_cate_code = pc.code)";
            // sWHR is a string of " AND ..." clauses. It always holds at least the two fixed
            // conditions: product code 1 is excluded and only products flagged for production are
            // kept.
            string sWHR = string.Empty;
            sWHR += " AND p.code <> 1";
            sWHR += " AND p.cst_produce_yn = 1";
            // A multi-select result takes precedence and is appended right after p.code, so it
            // must be a complete predicate tail such as an IN list. Otherwise a positive product
            // code filters by exact code (Code must parse as an integer when non-empty). Failing
            // that, the typed text is matched with LIKE, with quotes doubled and no wildcards
            // added.
            if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sWHR += " AND p.code = " + fbProduct.Code;
                }
                else if (fbProduct.Text != string.Empty)
                {
                    sWHR += " AND p.name LIKE " + "'" + fbProduct.Text.Replace("'", "''") + "'";
                }
            }
            else
            {
                sWHR += $" AND p.code {this.fbProduct.ResultMutiCode}";
            }
            if (cmbProductCategory.SelectedIndex > 0)
            {
                // The selected category's code2 is used as a prefix, so every category whose code2
                // starts with it matches.
                sWHR += " AND pc.code2 LIKE " + "'" + cmbProductCategory.SelectedValue?.ToString().Replace("'", "''") + "%'";
            }
            if (sWHR != string.Empty)
            {
                // Substring(4) drops the leading " AND", turning " AND p.code <> 1 AND ..." into "
                // p.code <> 1 AND ...". The untrimmed sWHR is what gets passed on below, where
                // each query appends it after a WHERE condition of its own.
                Sql += " WHERE" + sWHR.Substring(4);
            }
            Sql += " ORDER BY p.code1";
            if (this.searchLimitBox.IsChecked)
            {
                // The row limit is applied by the database helper to the finished statement, ORDER
                // BY included.
                Sql = GVar.Db.MakeSqlLimit(Sql, this.searchLimitBox.GetIntValue());
            }
            if (this.m_dtTable != null)
            {
                this.m_dtTable.Dispose();
            }
            this.m_dtTable = GVar.Db.GetDataTable(Sql);
            // The primary key on code is what lets RefreshSheetStock, RefreshSheetOrd and
            // RefreshSheetSale find rows with Rows.Find.
            GVar.Db.CreateTablePrimaryKey(this.m_dtTable, "code");
            // The extra columns are added and the three fills run only when there are rows, so an
            // empty result has no day1 to month4 columns.
            if (this.m_dtTable != null && this.m_dtTable.Rows.Count > 0)
            {
                // SetProdAddColumn must come before RefreshSheetOrd and RefreshSheetSale, which
                // write into its columns. RefreshSheetStock gets its own copy of sWHR, so the
                // storehouse clauses it appends never reach the other two queries.
                this.SetProdAddColumn();
                this.RefreshSheetStock(sWHR);
                this.RefreshSheetOrd(sWHR);
                this.RefreshSheetSale(sWHR);
            }
            // With a code, that product row is re-read and written back over the matching grid
            // row. gridRows[0] throws if the product is not in the current result.
            if (_code != string.Empty)
            {
                // The text from GetSelectSql must be able to take an appended AND clause, because
                // the product code condition is added to its end.
                string productSql = string.Format("{0} AND p.code = {1}", this.GetSelectSql(), _code);
                DataRow productRow = GVar.Db.GetDataRow(productSql);
                DataRow[] gridRows = this.m_dtTable.Select("code = " + "'" + productRow["code"].ToString() + "' ");
                GVar.Db.DataRowOverwrite(gridRows[0], this.m_dtTable);
            }
            this.dataGrid1.ItemsSource = this.m_dtTable;
            this.dataGrid1.View.Focus();
            if (this.m_dtTable.Rows.Count > 0)
            {
                this.dataGrid1.View.Focus();
            }
        }

        private void SetProdAddColumn()
        {
            // Adds nullable double columns day1 to day12, day_sum and month1 to month4. Their
            // DBNull defaults leave days and months without data blank instead of 0. Adding a
            // column name a second time to the same table throws, so this runs once per freshly
            // loaded table.
            DataColumn dataColumn1 = new DataColumn("day1", typeof(double));
            dataColumn1.DefaultValue = DBNull.Value;
            this.m_dtTable.Columns.Add(dataColumn1);
            DataColumn dataColumn2 = new DataColumn("day2", typeof(double));
            dataColumn2.DefaultValue = DBNull.Value;
            this.m_dtTable.Columns.Add(dataColumn2);
            DataColumn dataColumn3 = new DataColumn("day3", typeof(double));
            dataColumn3.DefaultValue = DBNull.Value;
            this.m_dtTable.Columns.Add(dataColumn3);
            DataColumn dataColumn4 = new DataColumn("day4", typeof(double));
            dataColumn4.DefaultValue = DBNull.Value;
            this.m_dtTable.Columns.Add(dataColumn4);
            DataColumn dataColumn5 = new DataColumn("day5", typeof(double));
            dataColumn5.DefaultValue = DBNull.Value;
            this.m_dtTable.Columns.Add(dataColumn5);
            DataColumn dataColumn6 = new DataColumn("day6", typeof(double));
            dataColumn6.DefaultValue = DBNull.Value;
            this.m_dtTable.Columns.Add(dataColumn6);
            DataColumn dataColumn7 = new DataColumn("day7", typeof(double));
            dataColumn7.DefaultValue = DBNull.Value;
            this.m_dtTable.Columns.Add(dataColumn7);
            DataColumn dataColumn8 = new DataColumn("day8", typeof(double));
            dataColumn8.DefaultValue = DBNull.Value;
            this.m_dtTable.Columns.Add(dataColumn8);
            DataColumn dataColumn9 = new DataColumn("day9", typeof(double));
            dataColumn9.DefaultValue = DBNull.Value;
            this.m_dtTable.Columns.Add(dataColumn9);
            DataColumn dataColumn10 = new DataColumn("day10", typeof(double));
            dataColumn10.DefaultValue = DBNull.Value;
            this.m_dtTable.Columns.Add(dataColumn10);
            DataColumn dataColumn11 = new DataColumn("day11", typeof(double));
            dataColumn11.DefaultValue = DBNull.Value;
            this.m_dtTable.Columns.Add(dataColumn11);
            DataColumn dataColumn12 = new DataColumn("day12", typeof(double));
            dataColumn12.DefaultValue = DBNull.Value;
            this.m_dtTable.Columns.Add(dataColumn12);

            // dataColumn1 is reused for day_sum; day1 has already been added to the table at this
            // point.
            dataColumn1 = new DataColumn("day_sum", typeof(double));
            dataColumn1.DefaultValue = DBNull.Value;
            this.m_dtTable.Columns.Add(dataColumn1);

            DataColumn dataColumn13 = new DataColumn("month1", typeof(double));
            dataColumn13.DefaultValue = DBNull.Value;
            this.m_dtTable.Columns.Add(dataColumn13);
            DataColumn dataColumn14 = new DataColumn("month2", typeof(double));
            dataColumn14.DefaultValue = DBNull.Value;
            this.m_dtTable.Columns.Add(dataColumn14);
            DataColumn dataColumn15 = new DataColumn("month3", typeof(double));
            dataColumn15.DefaultValue = DBNull.Value;
            this.m_dtTable.Columns.Add(dataColumn15);
            DataColumn dataColumn16 = new DataColumn("month4", typeof(double));
            dataColumn16.DefaultValue = DBNull.Value;
            this.m_dtTable.Columns.Add(dataColumn16);
        }

        /// <summary>
        /// 조회일(dtpDate)을 조회에 쓰는 년/월/일 값으로 옮긴다.
        /// </summary>
        private void DtpDate()
        {
            DateTime dt = this.dtpDate.DateTime;
            this.this_year = dt.ToString("yyyy");
            this.this_month = dt.ToString("MM");
            this.this_day = dt.ToString("dd");
            // last_day follows the picked month, for example 29 for a February in a leap year.
            this.last_day = DateTime.DaysInMonth(dt.Year, dt.Month);
            this.dtp_Date = dt.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// 주문수량: 조회일부터 12일(day1~day12, view_Item의 머리글)의 일자별 매출주문 수량과 그 합(day_sum; 잔량 jego_b = 재고 - day_sum).
        /// _sWHR은 select_item의 품목 조건(p, pc 별칭).
        /// </summary>
        private void RefreshSheetOrd(string _sWHR)
        {
            // Orders are read from the query date through 11 days later, twelve days matching day1
            // to day12, and _sWHR adds the product filter after the date condition.
            DateTime dtStart = this.dtpDate.DateTime.Date;
            string Sql = "SELECT d.pcode, m.orddate, SUM(d.qty) AS qty";
            Sql += " FROM sale_ord_m AS m";
            Sql += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
            Sql += " INNER JOIN product_m AS p ON d.pcode = p.code";
            Sql += " INNER JOIN product_category AS pc ON(p.prod_cate_code = pc.code)";
            Sql += " WHERE m.orddate BETWEEN @date1 AND @date2" + _sWHR;
            Sql += " GROUP BY d.pcode, m.orddate";
            DataTable ordTable = GVar.Db.GetDataTable(Sql, new DbParameter[] {
                GVar.Db.CreateDbParameter("@date1", dtStart), GVar.Db.CreateDbParameter("@date2", dtStart.AddDays(11)) });
            if (ordTable == null)
                return;
            foreach (DataRow ordRow in ordTable.Rows)
            {
                DataRow productRow = this.m_dtTable.Rows.Find(ordRow["pcode"]);
                if (productRow == null)
                    continue;
                // The day number is the offset from the start date plus one. An order dated four
                // days after the query date lands in day5, and rows are already summed per product
                // and order date by the GROUP BY.
                int dayNo = (Convert.ToDateTime(ordRow["orddate"]).Date - dtStart).Days + 1;
                double qty = GMod.ConvertToDouble(ordRow["qty"]);
                productRow["day" + dayNo.ToString()] = qty;
                // day_sum accumulates every daily total written into the row.
                productRow["day_sum"] = GMod.ConvertToDouble(productRow["day_sum"]) + qty;
            }
            // AcceptChanges clears the Modified state these writes leave on the rows.
            this.m_dtTable.AcceptChanges();
            ordTable.Dispose();
        }

        /// <summary>
        /// 판매수량: 조회월(month1, 당월)과 그 전 석 달(month4 지난달, month3 두 달 전, month2 석 달 전; view_Item의 머리글)의 월별 매출 수량.
        /// </summary>
        private void RefreshSheetSale(string _sWHR)
        {
            // dtMonth is the first of the query month. The range runs from three months before it
            // up to, but not including, the first of the next month, which covers four whole
            // months.
            DateTime dtMonth = new DateTime(this.dtpDate.DateTime.Year, this.dtpDate.DateTime.Month, 1);
            string Sql = "SELECT d.pcode, YEAR(m.dealdate) AS deal_year, MONTH(m.dealdate) AS deal_month, SUM(d.qty) AS qty";
            Sql += " FROM sale_m AS m";
            Sql += " INNER JOIN sale_d AS d ON m.midx = d.midx";
            Sql += " INNER JOIN product_m AS p ON d.pcode = p.code";
            Sql += " INNER JOIN product_category AS pc ON(p.prod_cate_code = pc.code)";
            Sql += " WHERE m.dealdate >= @date1 AND m.dealdate < @date2" + _sWHR;
            Sql += " GROUP BY d.pcode, YEAR(m.dealdate), MONTH(m.dealdate)";
            DataTable saleTable = GVar.Db.GetDataTable(Sql, new DbParameter[] {
                GVar.Db.CreateDbParameter("@date1", dtMonth.AddMonths(-3)), GVar.Db.CreateDbParameter("@date2", dtMonth.AddMonths(1)) });
            if (saleTable == null)
                return;
            foreach (DataRow saleRow in saleTable.Rows)
            {
                DataRow productRow = this.m_dtTable.Rows.Find(saleRow["pcode"]);
                if (productRow == null)
                    continue;
                // monthsBack counts whole months between the query month and the sale month across
                // year ends. For example, query month 2 and a sale in month 11 of the year before
                // give 1*12 + 2 - 11 = 3. A value of 0 goes to month1, and 1, 2 and 3 go to
                // month4, month3 and month2 through 5 - monthsBack.
                int monthsBack = (dtMonth.Year - GMod.ConvertToInt(saleRow["deal_year"])) * 12 + dtMonth.Month - GMod.ConvertToInt(saleRow["deal_month"]);
                productRow[monthsBack == 0 ? "month1" : "month" + (5 - monthsBack).ToString()] = GMod.ConvertToDouble(saleRow["qty"]);
            }
            this.m_dtTable.AcceptChanges();
            saleTable.Dispose();
        }

        /// <summary>
        /// 설비별 생산계획(lv2): 조회일부터 14일 동안 계획이 걸친 품목/설비마다 한 줄, 날짜(day01~day14)마다 24시간 칸
        /// (수량, 색상 _cname, 계획번호 _midx; 한 줄을 다시 만드는 RefreshSheetRow와 같은 모양)을 만들어 dataGrid2에 보인다.
        /// 계획의 수량은 창 안의 첫 시간 칸에, 색상과 계획번호는 시작부터 종료까지의 시간 칸마다. cmbEquip에서 설비를 고르면 그 설비만.
        /// </summary>
        public void select_equip(string _year, string _month, string _day)
        {
            // The window runs from dtStart to dtStart plus 14 days, inclusive at both ends. A plan
            // is picked when its start date or end date falls inside it.
            DateTime dtStart = new DateTime(int.Parse(_year), int.Parse(_month), int.Parse(_day));
            // @equip is always supplied, but the SQL only references it when a specific equipment
            // is selected.
            DbParameter[] prm = new DbParameter[] {
                GVar.Db.CreateDbParameter("@date1", dtStart), GVar.Db.CreateDbParameter("@date2", dtStart.AddDays(14)),
                GVar.Db.CreateDbParameter("@equip", GMod.ConvertToInt(this.cmbEquip.SelectedValue)) };
            string sWhere = " WHERE (pm.plandate BETWEEN @date1 AND @date2 OR pm.plandate_end BETWEEN @date1 AND @date2)";
            if (this.cmbEquip.SelectedIndex > 0)
                sWhere += " AND pm.equip_code = @equip";

            // Returns one row per product and equipment pair with a plan in the window. pkey joins
            // the product code and the equipment code with an underscore, and rowyn is the
            // constant 1.
            string Sql = "SELECT CONCAT(pm.code1 , '_' , e.equip_code) AS pkey, pm.code1, e.equip_code, e.equip_name, e.rout_code, p.norm, p.name, p.code1 AS pcode1, 1 as rowyn";
            Sql += " FROM prodplan_mmdd AS pm";
            Sql += " INNER JOIN equip AS e ON e.equip_code = pm.equip_code";
            Sql += " INNER JOIN product_m AS p ON pm.code1 = p.code";
            Sql += sWhere;
            Sql += " GROUP BY pm.code1, e.equip_code, e.equip_name, e.rout_code, p.norm, p.name, p.code1";
            Sql += " ORDER BY e.equip_name, p.code1";
            DataTable dtEquip = GVar.Db.GetDataTable(Sql, prm);
            if (dtEquip == null)
                return;

            // Each of the 336 hour cells gets three columns: a quantity (blank by default), a
            // colour string (default #00FFFFFF) and the plan midx (-1 where no plan covers that
            // hour).
            for (int iDay = 1; iDay <= 14; iDay++)
            {
                for (int iTime = 0; iTime < 24; iTime++)
                {
                    string sCol = "day" + iDay.ToString("00") + "_" + iTime.ToString("00");
                    dtEquip.Columns.Add(new DataColumn(sCol, typeof(int)) { DefaultValue = DBNull.Value });
                    dtEquip.Columns.Add(new DataColumn(sCol + "_cname", typeof(string)) { DefaultValue = "#00FFFFFF" });
                    dtEquip.Columns.Add(new DataColumn(sCol + "_midx", typeof(int)) { DefaultValue = -1 });
                }
            }

            // Plans are read with the same filter in plan_time order. Where two plans cover the
            // same hour, the later plan's colour and midx are the ones left in the cell.
            Sql = "SELECT pm.midx, pm.plandate, pm.plan_hour, pm.plan_minute, pm.plandate_end, pm.plan_hour_end,";
            Sql += " pm.day_qty, pm.code1, pm.equip_code, pm.color_name";
            Sql += " FROM prodplan_mmdd AS pm";
            Sql += sWhere;
            Sql += " ORDER BY pm.plan_time";
            DataTable dtPlan = GVar.Db.GetDataTable(Sql, new DbParameter[] {
                GVar.Db.CreateDbParameter("@date1", dtStart), GVar.Db.CreateDbParameter("@date2", dtStart.AddDays(14)),
                GVar.Db.CreateDbParameter("@equip", GMod.ConvertToInt(this.cmbEquip.SelectedValue)) });
            if (dtPlan == null)
                return;

            foreach (DataRow row in dtPlan.Rows)
            {
                // Finds the row for the plan's product and equipment. The codes go into the filter
                // unquoted, so they have to be numeric.
                DataRow[] ndrTmp = dtEquip.Select("code1 = " + row["code1"].ToString() + " AND equip_code = " + row["equip_code"].ToString());
                if (ndrTmp.Length == 0)
                    continue;
                // Start and end are the plan dates plus their hours; minutes are not used. The
                // walk then goes hour by hour from start to end, both included.
                DateTime dtFrom = Convert.ToDateTime(row["plandate"]).Date.AddHours(GMod.ConvertToInt(row["plan_hour"]));
                DateTime dtTo = Convert.ToDateTime(row["plandate_end"]).Date.AddHours(GMod.ConvertToInt(row["plan_hour_end"]));
                bool bQty = false;
                // Hours before day01 or after day14 are skipped; a day-15 hour can occur because
                // the window end is inclusive. So a plan that starts before dtStart puts its
                // quantity in the first covered hour inside the window. Example: a plan from day 3
                // hour 22 to day 4 hour 1 marks day03_22, day03_23, day04_00 and day04_01, with
                // day_qty only in day03_22.
                for (DateTime dtTim = dtFrom; dtTim <= dtTo; dtTim = dtTim.AddHours(1))
                {
                    int iDay = (dtTim.Date - dtStart).Days + 1;
                    if (iDay < 1 || iDay > 14)
                        continue;
                    string sCol = "day" + iDay.ToString("00") + "_" + dtTim.ToString("HH");
                    if (!bQty)
                    {
                        ndrTmp[0][sCol] = row["day_qty"];
                        bQty = true;
                    }
                    ndrTmp[0][sCol + "_cname"] = row["color_name"].ToString();
                    ndrTmp[0][sCol + "_midx"] = row["midx"];
                }
            }
            dtEquip.AcceptChanges();

            // The previous table is disposed only after the new one is fully built; an early
            // return above leaves the grid on its old data.
            if (this.m_dtTable2 != null)
                this.m_dtTable2.Dispose();
            this.m_dtTable2 = dtEquip;
            this.dataGrid2.ItemsSource = this.m_dtTable2;
            // With no plan rows there is no plan to list work orders for, so the work-order grid
            // is cleared.
            if (this.m_dtTable2.Rows.Count == 0)
                this.RefreshSheet_Ord(null);
        }

        /// <summary>
        /// 작업지시(lv3): 고른 계획 줄(품목/설비)의 작업지시 중 계획표와 같은 창(조회일부터 14일 뒤까지 시작 또는 종료)에 걸친 계획의 것을 dataGrid3에 보인다 (null이면 비운다).
        /// tyn은 같은 계획에서 나뉜 다른 작업지시 수 (0보다 크면 출력 때 계획의 작업지시를 모두 출력).
        /// </summary>
        private void RefreshSheet_Ord(DataRow _nPlanRow)
        {
            // The grid is detached and the old table disposed before anything else, so a null row
            // simply leaves dataGrid3 empty.
            this.dataGrid3.ItemsSource = null;
            if (this.m_dtTable3 != null)
                this.m_dtTable3.Dispose();
            this.m_dtTable3 = null;
            if (_nPlanRow == null)
                return;

            // Uses the query-date fields from DtpDate, the same start as select_equip, together
            // with the code1 and equip_code columns of a select_equip row.
            DateTime dtStart = new DateTime(int.Parse(this.this_year), int.Parse(this.this_month), int.Parse(this.this_day));
            string Sql = "SELECT a.midx, a.order_no, a.orderseq, CONCAT(a.order_no, '_L', a.orderseq) AS order_lot, a.order_dt,";
            Sql += " a.order_qty, a.order_state, a.confirm_yn, a.plan_midx, a.equip_code, e.equip_name,";
            Sql += " a.code, p.code1 AS pcode1, p.name AS pname, p.norm AS pnorm,";
            // The correlated count includes the order itself, hence the minus one.
            Sql += " (SELECT COUNT(*) FROM prod_order AS b WHERE b.plan_midx = a.plan_midx) - 1 AS tyn";
            Sql += " FROM prod_order AS a";
            Sql += " INNER JOIN equip AS e ON a.equip_code = e.equip_code";
            Sql += " INNER JOIN product_m AS p ON a.code = p.code";
            Sql += " INNER JOIN prodplan_mmdd AS pm ON a.plan_midx = pm.midx";
            Sql += " WHERE pm.code1 = @code AND pm.equip_code = @equip";
            Sql += " AND (pm.plandate BETWEEN @date1 AND @date2 OR pm.plandate_end BETWEEN @date1 AND @date2)";
            Sql += " ORDER BY a.order_dt, a.order_no, a.orderseq";
            this.m_dtTable3 = GVar.Db.GetDataTable(Sql, new DbParameter[] {
                GVar.Db.CreateDbParameter("@code", GMod.ConvertToInt(_nPlanRow["code1"])),
                GVar.Db.CreateDbParameter("@equip", GMod.ConvertToInt(_nPlanRow["equip_code"])),
                GVar.Db.CreateDbParameter("@date1", dtStart), GVar.Db.CreateDbParameter("@date2", dtStart.AddDays(14)) });
            this.dataGrid3.ItemsSource = this.m_dtTable3;
        }

        /// <summary>
        /// 작업지시서 출력: dataGrid3에서 고른 작업지시 중 준비(0)는 출력과 함께 작업시작(1)으로 바꾸고
        /// (출력 함수들은 0보다 큰 것만 출력), 일반용지만(chkPrintOnlyMain) 또는 작업지시서(chkPrintPlus면 일반용지도),
        /// chkBarcodePrintYn이면 바코드 라벨까지 출력한다.
        /// </summary>
        private void btnPrintOrder_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected, no state changes and nothing is printed.
            if (this.dataGrid3.SelectedItems.Count == 0)
                return;
            foreach (DataRowView row in this.dataGrid3.SelectedItems)
            {
                // Only orders in state 0 are updated. The grid row changes only when the UPDATE
                // reports an affected row, so the displayed state follows the database.
                if (GMod.ConvertToInt(row["order_state"]) != 0)
                    continue;
                if (GVar.Db.ExecuteNonQuery("UPDATE prod_order SET order_state = 1 WHERE midx = @midx",
                    new DbParameter[] { GVar.Db.CreateDbParameter("@midx", row["midx"]) }) > 0)
                    row["order_state"] = 1;
            }

            // chkPrintOnlyMain takes priority over chkPrintPlus; the barcode print depends on
            // neither of them.
            if (this.chkPrintOnlyMain.IsChecked == true)
            {
                this.PrintOrderMain_Mast();
            }
            else
            {
                this.PrintOrder_Mast();
                if (this.chkPrintPlus.IsChecked == true)
                    this.PrintOrderMain_Mast();
            }
            if (this.chkBarcodePrintYn.IsChecked == true)
                this.PrintBacode_Mast();
        }

        private void RefreshSheetStock(string _sWHR)
        {
            string Sql = string.Empty;
            int ocode = GVar.LoginUser.OfficeCode;
            int scode;
            // With the default config value "0" the logged-in user's storehouse is used; any other
            // value takes the first storehouse cached for the user's office.
            if (m_cfgForm.GetValue("재고보기_창고구분", "0") == "0") {
                scode = GVar.LoginUser.StoreHouseCode;
            } else {
                scode = StoreHousesTable.GetFirstDataInCache(GVar.Db, ocode);
            }
            // With stock sharing on, stock is filtered by storehouse only; otherwise it is
            // filtered by both storehouse and office. The two branches build the same query apart
            // from that.
            if (GVar.ConfigDB.OptUseStockShare)
            {
                Sql = "SELECT s.pcode, SUM(s.qty) AS qty, SUM(s.qty)- IFNULL(z.non_qty, 0) AS rqty";
                Sql += " FROM stock_current AS s";
                Sql += " INNER JOIN product_m AS p ON s.pcode = p.code";
                Sql += " INNER JOIN product_category AS pc ON(p.prod_cate_code = pc.code)";
                // The subquery totals the open sales-order quantity, ordered minus shipped, for
                // lines where the absolute ordered amount exceeds the shipped amount. It only
                // counts orders dated on the system's current date, not the query date. rqty is
                // stock minus that total, with products that have no open orders counted as 0.
                Sql += " LEFT OUTER JOIN( ";
                Sql += " SELECT d.pcode, SUM(d.qty) - SUM(d.out_tot_qty) AS non_qty ";
                Sql += " FROM sale_ord_m AS m ";
                Sql += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx ";
                Sql += " WHERE (ABS(d.qty) > ABS(d.out_tot_qty)) ";
                Sql += " AND m.orddate = " + "'" + DateTime.Today.ToString("yyyy-MM-dd") + "'" + " ";
                Sql += " GROUP BY d.pcode ";
                Sql += " ORDER BY d.pcode ";
                Sql += " ) AS z ON s.pcode = z.pcode ";
                // _sWHR is a local copy, so these clauses do not change the caller's filter. The
                // emptiness check below always passes, because clauses were just appended.
                _sWHR += " AND s.scode = " + scode.ToString() ;
                if (_sWHR != string.Empty)
                {
                    Sql += " WHERE" + _sWHR.Substring(4);
                }
                Sql += " GROUP BY s.pcode";
            }
            else
            {
                Sql = "SELECT s.pcode, SUM(s.qty) AS qty, SUM(s.qty)- IFNULL(z.non_qty, 0) AS rqty";
                Sql += " FROM stock_current AS s";
                Sql += " INNER JOIN product_m AS p ON s.pcode = p.code";
                Sql += " INNER JOIN product_category AS pc ON(p.prod_cate_code = pc.code)";
                Sql += " LEFT OUTER JOIN( ";
                Sql += " SELECT d.pcode, SUM(d.qty) - SUM(d.out_tot_qty) AS non_qty ";
                Sql += " FROM sale_ord_m AS m ";
                Sql += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx ";
                Sql += " WHERE (ABS(d.qty) > ABS(d.out_tot_qty)) ";

                Sql += " AND m.orddate = " + "'" + DateTime.Today.ToString("yyyy-MM-dd") + "'" + " ";
                Sql += " GROUP BY d.pcode ";
                Sql += " ORDER BY d.pcode ";
                Sql += " ) AS z ON s.pcode = z.pcode ";

                _sWHR += " AND s.scode = " + scode.ToString();
                _sWHR += " AND s.ocode = " + ocode.ToString();
                if (_sWHR != string.Empty)
                {
                    Sql += " WHERE" + _sWHR.Substring(4);
                }
                Sql += " GROUP BY s.pcode";
            }
            // Products with no stock row keep the 0 placeholders from select_item's query.
            DataTable stockTable = GVar.Db.GetDataTable(Sql);
            if (stockTable == null)
                return;
            foreach (DataRow stockRow in stockTable.Rows)
            {
                DataRow productRow = this.m_dtTable.Rows.Find(stockRow["pcode"]);
                if (productRow != null)
                {
                    productRow["jego"] = stockRow["qty"];
                    productRow["rjego"] = stockRow["rqty"];
                    // cst_safe_qty becomes stock minus the minimum safe quantity. The unboxing
                    // casts require both values to be stored as non-null doubles.
                    productRow["cst_safe_qty"] = (double)stockRow["qty"] - (double)productRow["cst_min_safe_qty"];
                }
            }
            this.m_dtTable.AcceptChanges();
            stockTable.Dispose();
        }
    }
}
