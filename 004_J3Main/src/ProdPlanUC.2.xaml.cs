using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    public partial class ProdPlanUC : MdiChildCommon
    {
        private GridLength GridLen = new GridLength(1.0, GridUnitType.Star);
        public string hour = DateTime.Now.ToString("HH");
        public string day_sql = string.Empty;
        private string this_year = DateTime.Now.ToString("yyyy");
        private string this_month = DateTime.Now.ToString("MM");
        private string this_day = DateTime.Now.ToString("dd");
        private int last_day = DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);
        private string dtp_Date = string.Empty;
        private string today = DateTime.Now.ToString("yyyyMMdd");

        public ProdPlanUC()
        {
            this.InitializeComponent();
            this.m_dbPlan = new ProdPlanTable(GVar.Db);
            this.m_dbProdPlanBoard = new ProdPlanBoardTable(GVar.Db);
            this.m_cfgForm = GMod.GetUserConfig(base.GetType().Name);
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth(base.GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                base.Close();
            }
            else
            {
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

                ProductCategoryTable.FillComboBoxData fillComboBoxData = ProductCategoryTable.GetFillComboBoxData();
                FillComboBoxUtil.Fill(this.cmbProductCategory, fillComboBoxData, FillComboBoxUtil.TopItemType.ALL, null);
                EquipTable.FillComboBoxData fillComboBoxData1 = EquipTable.GetFillComboBoxData();
                FillComboBoxUtil.Fill(this.cmbEquip, fillComboBoxData1, FillComboBoxUtil.TopItemType.ALL, this.m_cfgForm.GetValue("cmbEquip", "0"));

                this.dtpDate.DateTime = DateTime.Now;
                this.InitSpread();

                GridLengthConverter gridLengthConverter = new GridLengthConverter();
                this.gridrow_1.Height = (System.Windows.GridLength)gridLengthConverter.ConvertFromString(this.m_cfgForm.GetValue("gridrow_1", "200").ToString());
                this.gridrow_2.Height = (System.Windows.GridLength)gridLengthConverter.ConvertFromString(this.m_cfgForm.GetValue("gridrow_2", "300").ToString());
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
            int dayIndex = 0;
            do
            {
                DateTime dateTime = this.dtpDate.DateTime.AddDays(dayIndex);
                dataGrid1.Columns["day" + ((dayIndex + 1)).ToString()].Header = dateTime.ToString("M");
                ++dayIndex;
            }
            while (dayIndex <= 11);
            // Sets the headers of month1..month4 from offsets -3..0, where the column index is
            // offset + 4. The base date is first shifted by the same offset in days, then by
            // offset - 1 months. So month4 (offset 0) shows one month before the selected date.
            int monthOffset = -3;
            while (monthOffset <= 0)
            {
                DateTime dateTime = this.dtpDate.DateTime.AddDays(monthOffset);
                dataGrid1.Columns["month" + ((monthOffset + 4)).ToString()].Header = dateTime.AddMonths(monthOffset - 1).ToString("Y");
                // month1 is computed first like the others, then its header is overwritten with
                // the fixed current-month label.
                if (monthOffset == -3)
                    dataGrid1.Columns["month1"].Header = "당월";
                ++monthOffset;
            }
        }

        /// <summary>
        /// Adds one band per day, starting at the given day of the month, with 24 hourly columns
        /// per band. It stops after seven bands, or before last_day, whichever comes first.
        /// last_day is taken from the month that was current when the form was built, not from the
        /// year/month arguments. Because the loop uses &lt; last_day, the month's final day never
        /// gets a band. For example, day "28" in a 31-day month yields bands for days 28, 29 and 30
        /// only.
        /// </summary>
        public void view_ProdPlan(string year, string month, string day)
        {
            int hourIndex = 0;
            this.hour = DateTime.Now.ToString("HH");
            int bandCount = 0;
            string fieldKey = string.Empty;
            // Throws a FormatException if day is not numeric. Callers pass a two-digit day string
            // such as "05".
            int index = int.Parse(day);
            for (; index < this.last_day; index++)
            {
                GridControlBand gridControlBand = new GridControlBand();
                dataGrid2.Bands.Add(gridControlBand);
                gridControlBand.Header = month + "월  " + index.ToString() + "일";
                gridControlBand.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                for (hourIndex = 0; hourIndex < 24; hourIndex++)
                {
                    GridColumn gridColumn = new GridColumn();
                    gridControlBand.Columns.Add(gridColumn);
                    gridColumn.Header = hourIndex.ToString() + "시";
                    // The field key is yyyyMMddHH built from the arguments, e.g. year "2024",
                    // month "03", day 5, hour 9 gives "2024030509". The bound data source must
                    // expose matching "T"-prefixed columns, or the cells stay empty.
                    fieldKey = year + month + index.ToString("00") + hourIndex.ToString("00");
                    gridColumn.Name = "T" + fieldKey;
                    gridColumn.Width = 60.0;
                    gridColumn.FieldName = "T" + fieldKey;
                    gridColumn.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                    gridColumn.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                }
                ++bandCount;
                // Caps the grid at seven days even when more days remain in the month.
                if (bandCount >= 7)
                    break;
            }
        }

        private void InitSpread()
        {
            MjDataGridStyleBuilder spreadEvents = new MjWpfControls.MjDataGridStyleBuilder();
            spreadEvents.mjGridMenuStyle = MjWpfControls.MjDataGrid.MjGridMenuStyle.CONTEXT_MENU;
            // dataGrid1 and dataGrid3 use the EDIT style, while dataGrid2 and dataGrid4 use VIEW.
            // All four share the same per-user grid config.
            this.dataGrid1.SetMjStyle(this.m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, spreadEvents, true, null, false, true);
            this.dataGrid2.SetMjStyle(this.m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, spreadEvents, true, null, false, true);
            this.dataGrid3.SetMjStyle(this.m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);
            this.dataGrid4.SetMjStyle(this.m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, spreadEvents, true, null, false, true);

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
            // Formats dataGrid2 columns named dayDD_HH for days 01..14 and hours 00..23, which is
            // 14 × 24 = 336 columns. These names differ from the "T"+yyyyMMddHH fields that
            // view_ProdPlan creates.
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

            this.dataGrid3.SetColumnTypeNumber("order_qty", 0, false, false, true);
        }

        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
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
            // Shortcuts fire only when no modifier key is held, so Ctrl/Shift/Alt+F-key
            // combinations fall through to other handlers.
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

        /// <summary>
        /// DtpDate and view_Item run before the query so the date fields and column headers reflect
        /// the current picker value.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.DtpDate();
            this.view_Item();
            this.Cursor = Cursors.Wait;
            string str = string.Empty;
            this.select_item(str);
            this.RefreshSheet();
            this.RefreshProdPlanBoard();
            this.Cursor = Cursors.Arrow;
        }

        private void RefreshSheet()
        {
            this.select_equip(this.this_year, this.this_month, this.this_day);
        }

        public void select_item(string _code)
        {
            this.m_dtTable = null;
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
            string sWHR = string.Empty;
            sWHR += " AND p.code <> 1";
            sWHR += " AND p.cst_produce_yn = 1";
            // An empty multi-select result means a single-product search. The multi-code value is
            // appended directly after "p.code", so it must already be a complete SQL condition
            // such as an IN list.
            if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
            {
                // Throws if Code is non-empty but not an integer. A Code of zero or below falls
                // through to the name search.
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sWHR += " AND p.code = " + fbProduct.Code;
                }
                else if (fbProduct.Text != string.Empty)
                {
                    // The name text is matched with LIKE without added wildcards, so it matches
                    // exactly unless the user types % or _ themselves.
                    sWHR += " AND p.name LIKE " + "'" + fbProduct.Text.Replace("'", "''") + "'";
                }
            }
            else
            {
                sWHR += $" AND p.code {this.fbProduct.ResultMutiCode}";
            }
            // Index 0 is the "ALL" top item that FillComboBoxUtil inserts, so only a real category
            // adds a filter. The filter is a prefix match on pc.code2.
            if (cmbProductCategory.SelectedIndex > 0)
            {
                sWHR += " AND pc.code2 LIKE " + "'" + cmbProductCategory.SelectedValue?.ToString().Replace("'", "''") + "%'";
            }
            // Every fragment begins with " AND", and Substring(4) strips that first four-character
            // " AND" so the clause reads "WHERE <cond> AND ...". sWHR is never empty here, because
            // the two fixed conditions are always added.
            if (sWHR != string.Empty)
            {
                Sql += " WHERE" + sWHR.Substring(4);
            }
            Sql += " ORDER BY p.code1";
            if (this.searchLimitBox.IsChecked)
            {
                Sql = GVar.Db.MakeSqlLimit(Sql, this.searchLimitBox.GetIntValue());
            }
            if (this.m_dtTable != null)
            {
                this.m_dtTable.Dispose();
            }
            this.m_dtTable = GVar.Db.GetDataTable(Sql);
            // A primary key on code is required so that the later Rows.Find calls by product code
            // can locate rows.
            GVar.Db.CreateTablePrimaryKey(this.m_dtTable, "code");
            // The added day/month columns and the stock, order and sale fills happen only when
            // rows exist. With an empty result, the table lacks those columns.
            if (this.m_dtTable != null && this.m_dtTable.Rows.Count > 0)
            {
                this.SetProdAddColumn();
                this.RefreshSheetStock(sWHR);
                this.RefreshSheetOrd(sWHR);
                this.RefreshSheetSale(sWHR);
            }
            // With a code, that product row is re-read and written back over the matching grid
            // row. dataRowArray[0] throws if the product is not in the current result.
            if (_code != string.Empty)
            {
                string Sql1 = string.Format("{0} AND p.code = {1}", this.GetSelectSql(), _code);
                DataRow dataRow = GVar.Db.GetDataRow(Sql1);
                DataRow[] dataRowArray = this.m_dtTable.Select("code = " + "'" + dataRow["code"].ToString() + "' ");
                GVar.Db.DataRowOverwrite(dataRowArray[0], this.m_dtTable);
            }
            this.dataGrid1.ItemsSource = this.m_dtTable;
            this.dataGrid1.View.Focus();
            if (this.m_dtTable.Rows.Count > 0)
            {
                this.dataGrid1.View.Focus();
            }
        }

        /// <summary>
        /// Adds the twelve daily columns, the day_sum column and four monthly columns as nullable
        /// doubles. The names must match the grid columns formatted in InitSpread and headed in
        /// view_Item. Calling this twice on the same table throws a DuplicateNameException. That is
        /// avoided only because select_item reloads m_dtTable each time.
        /// </summary>
        private void SetProdAddColumn()
        {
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
        /// Fills jego (stock on hand) and rjego (stock minus today's unshipped order quantity) for
        /// rows already loaded. _sWHR carries the product filters from select_item, so it assumes
        /// the p and pc aliases exist in this query as well.
        /// </summary>
        private void RefreshSheetStock(string _sWHR)
        {
            string Sql = string.Empty;
            int ocode = GVar.LoginUser.OfficeCode;
            int scode;
            // Setting "0" uses the login user's storehouse, while any other value uses the first
            // storehouse cached for the office.
            if (m_cfgForm.GetValue("재고보기_창고구분", "0") == "0") {
                scode = GVar.LoginUser.StoreHouseCode;
            } else {
                scode = StoreHousesTable.GetFirstDataInCache(GVar.Db, ocode);
            }
            // With stock sharing, stock is filtered by storehouse only. Otherwise it is also
            // filtered by the user's office code.
            if (GVar.ConfigDB.OptUseStockShare)
            {
                Sql = "SELECT s.pcode, SUM(s.qty) AS qty, SUM(s.qty)- IFNULL(z.non_qty, 0) AS rqty";
                Sql += " FROM stock_current AS s";
                Sql += " INNER JOIN product_m AS p ON s.pcode = p.code";
                Sql += " INNER JOIN product_category AS pc ON(p.prod_cate_code = pc.code)";
                Sql += " LEFT OUTER JOIN( ";
                // Open quantity per product is ordered minus shipped, counting only lines not yet
                // fully shipped and only orders dated today. Products with no such lines get 0
                // through IFNULL.
                Sql += " SELECT d.pcode, SUM(d.qty) - SUM(d.out_tot_qty) AS non_qty ";
                Sql += " FROM sale_ord_m AS m ";
                Sql += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx ";
                Sql += " WHERE (ABS(d.qty) > ABS(d.out_tot_qty)) ";
                Sql += " AND m.orddate = " + "'" + DateTime.Today.ToString("yyyy-MM-dd") + "'" + " ";
                Sql += " GROUP BY d.pcode ";
                Sql += " ORDER BY d.pcode ";
                Sql += " ) AS z ON s.pcode = z.pcode ";
                // The string is passed by value, so appending here does not change the caller's
                // filter, which is reused by RefreshSheetOrd and RefreshSheetSale.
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
            DataTable dataTable = GVar.Db.GetDataTable(Sql);
            if (dataTable == null)
                return;
            foreach (DataRow dataRow1 in dataTable.Rows)
            {
                // Stock rows whose product is not in the current list are skipped.
                DataRow dataRow2 = this.m_dtTable.Rows.Find(dataRow1["pcode"]);
                if (dataRow2 != null)
                {
                    dataRow2["jego"] = dataRow1["qty"];
                    dataRow2["rjego"] = dataRow1["rqty"];
                    // cst_safe_qty is stock minus the minimum safe quantity, e.g. 120 on hand with
                    // a minimum of 50 gives 70. The direct casts throw if either value is DBNull
                    // or not a double.
                    dataRow2["cst_safe_qty"] = (double)dataRow1["qty"] - (double)dataRow2["cst_min_safe_qty"];
                }
            }
            // Accepting changes marks the filled values as unchanged, so they are not treated as
            // user edits.
            this.m_dtTable.AcceptChanges();
            dataTable.Dispose();
        }
    }
}
