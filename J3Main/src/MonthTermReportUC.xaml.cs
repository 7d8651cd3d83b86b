/*
 * Shows a report of one customer's deals over a date range: each product with its quantity on each
 * deal date, plus its total quantity, unit price and amount. The mode given to the constructor
 * picks either the buy or the sale tables. RefreshSheet loads the product rows into m_dtTable,
 * then loads the deal rows, rebuilds two grid bands whose columns are also added to m_dtTable, and
 * finally fills those columns. The "by price" check box switches every query, and the fill step,
 * between one row per product and one row per product and price. Both check box states and the
 * grid layout are kept in the user config.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.ComponentModel;
using System.Globalization;

using DevExpress.Xpf.Grid;
using DevExpress.Data;

using MjLib;
using MjWpfForms;
using MjWpfControls;

using J3Main.UserControls;
using J3Main.Modules;
using J3Main.DbObject;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class MonthTermReportUC : MdiChildCommon
    {
        /// <summary>
        /// Data access object created over the shared database; it is built in the constructor, but
        /// the queries below go through GVar.Db directly.
        /// </summary>
        private DbObject.StockMoveTable m_dbObject;
        /// <summary>
        /// Product rows from the last query. Grid bands add date, quantity, price and amount
        /// columns to it, so it is replaced on every refresh and those columns never pile up.
        /// </summary>
        private DataTable m_dtTable;

        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// Lookup parameters for the customer box, limited to the login office and the current
        /// mode.
        /// </summary>
        private CustomersFindWindow.Params m_parm_cust;

        private BizMode m_bizMode = BizMode.SALE;
        /// <summary>
        /// Master and detail table names, each with a leading space, pasted straight into the SQL
        /// text. They are set only in the constructor, from the mode.
        /// </summary>
        private string m_TableName = string.Empty;
        private string m_TableName2 = string.Empty;

        /// <summary>
        /// Everything else reads the mode, so it is fixed here before the table names and config
        /// are set up. The grid config is looked up by the id of the form config, so the form
        /// config must be loaded first.
        /// </summary>
        public MonthTermReportUC(BizMode _mode)
        {
            InitializeComponent();

            m_dbObject = new DbObject.StockMoveTable(GVar.Db);
            m_bizMode = _mode;
            // The window name is the mode text, so buy and sale instances of this control have
            // different names.
            this.Name = m_bizMode.ToString();
            if (m_bizMode == BizMode.BUY)
            {
                Title = Properties.Resources.Str03552;      // 월간거래현황
                m_TableName = " buy_m";
                m_TableName2 = " buy_d";
            }
            else
            {
                Title = Properties.Resources.Str02250;      // 월간거래현황
                m_TableName = " sale_m";
                m_TableName2 = " sale_d";
            }
            // Config is keyed by the type name, so the buy and sale modes share the same saved
            // check box settings.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        /// <summary>
        /// If the shared load step or the control setup fails, the window closes before it is ever
        /// used.
        /// </summary>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// The view permission is checked against this type and mode once the content is shown; if
        /// the user lacks it, the window closes. Otherwise focus goes to the customer box, since a
        /// query needs a customer.
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, m_bizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }
            fbCustomersBuy.Focus();
        }

        /// <summary>
        /// Saves the form config and then the grid layout, so column widths and order come back on
        /// the next open.
        /// </summary>
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);

            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// F5 queries, F7 prints and F8 exports, but only with no modifier key held. Other keys and
        /// key combinations pass through untouched.
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // PerformClick goes through the button, so the key does the same thing the click
                // handler does.
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                    }
                    break;
                default:

                    break;
            }
        }

        /// <summary>
        /// Printing needs the print permission flag. Without it an information message is shown and
        /// nothing prints.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068);       //관리자에게 인쇄권한을 요청하세요
                return;
            }
            MjDataGridPrintContent printContent = new MjDataGridPrintContent();
            printContent.Header.Title = Title;
            printContent.Header.LeftText = GVar.LoginUser.OfficeName;
            // The centre header is the resource text, the two selected dates in short date form
            // joined by " ~ ", and a closing parenthesis.
            printContent.Header.CenterText = Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString() + ")";    // (일자 :

            printContent.IsLandscape = true;
            dataGrid1.PrintDialog(printContent);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid as it is now, including the date and price bands from the last
            // query.
            GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true, false, false, "", "", false, null, false);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// A query from the search box goes through the query button, the same path as F5.
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Runs once on load and returns false only when the shared load step fails. The caller
        /// then closes the window.
        /// </summary>
        private bool InitControls()
        {
            if (!LoadedCommon(m_cfgForm))
                return false;

            InitSpread();

            m_parm_cust = new CustomersFindWindow.Params(string.Empty);
            m_parm_cust.Ocode = GVar.LoginUser.OfficeCode;
            m_parm_cust.BizMode = m_bizMode;
            fbCustomersBuy.Parms = m_parm_cust;

            // Moves the start date back to the first of its month: on the 17th, Day is 17, so
            // AddDays(-16) gives the 1st.
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays((double)(1 - dtpDate.SelectedDate1.Day));

            // Stored values are parsed with bool.Parse and default to "False". A stored value that
            // is not a boolean text throws here.
            chkShowDealProd.IsChecked = bool.Parse(m_cfgForm.GetValue("거래상품만_보기", false.ToString()));
            chkShowCatePrice.IsChecked = bool.Parse(m_cfgForm.GetValue("단가별_보기", false.ToString()));

            ControlsUtil.SetDocumentPanelBackground(backPanel, m_bizMode, true);

            return true;
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
        }

        /// <summary>
        /// Runs in a fixed order: check the customer, load products, check for rows, bind, load
        /// deal data, drop the old bands, build new bands, fill values. Each early return puts the
        /// cursor back to the arrow first.
        /// </summary>
        private void RefreshSheet(bool isSkipMsgBox = false)
        {
            // Every query filters on the customer, so a refresh without one stops here and returns
            // focus to the customer box.
            if (fbCustomersBuy.Code == string.Empty)
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str05214, GMod.GetApplicationProductName());           //거래처를 입력해 주세요.

                fbCustomersBuy.Focus();
                return;
            }

            Cursor = Cursors.Wait;

            string _sql = string.Empty;

            // Only the product query is inside try. It also runs ToSqlNumber on the customer code,
            // so a code that is not a number fails here rather than in the later queries.
            try
            {
                _sql = GetProductSQL();
                m_dtTable = GVar.Db.GetDataTable(_sql);
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Arrow;
                GMod.ExceptionCommon(ex);
                return;
            }

            if (m_dtTable.Rows.Count == 0)
            {
                Cursor = Cursors.Arrow;
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
                return;
            }
            // The grid is bound before the band columns are added to m_dtTable; the columns added
            // later are filled in the same table.
            dataGrid1.ItemsSource = m_dtTable;

            DataTable _dtDeal = null;
            DataTable _dtDateQty = null;

            // In the by-price view the deal query holds the dates itself. Otherwise a separate
            // per-day quantity query provides them, because the deal query is then grouped by
            // product only.
            if (chkShowCatePrice.IsChecked == true)
            {
                _sql = GetDealSQL();
            }
            else
            {
                _sql = GetDailyQtySQL();
                _dtDateQty = GVar.Db.GetDataTable(_sql);

                _sql = GetDealSQL();
            }
            _dtDeal = GVar.Db.GetDataTable(_sql);
            // A failed query gives null after the database error was shown.
            if (_dtDeal == null || (chkShowCatePrice.IsChecked != true && _dtDateQty == null))
            {
                Cursor = Cursors.Arrow;
                return;
            }

            if (_dtDeal.Rows.Count == 0)
            {
                Cursor = Cursors.Arrow;
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
                return;
            }
            // Removes band 2 before band 1, so band 1 still has the same index when it is removed.
            // Band 0 holds the fixed product columns and stays.
            dataGrid1.Columns.BeginUpdate();
            if (dataGrid1.Bands[2] != null)
                dataGrid1.Bands.RemoveAt(2);
            if (dataGrid1.Bands[1] != null)
                dataGrid1.Bands.RemoveAt(1);
            dataGrid1.Columns.EndUpdate();

            // Date columns come from whichever table holds dealdate in this view: the deal rows
            // when by price, the daily quantity rows otherwise.
            if (chkShowCatePrice.IsChecked == true)
            {
                MakeDealBandsColumns(_dtDeal);
            }
            else
            {
                MakeDealBandsColumns(_dtDateQty);
            }
            SetBandsColumnValue(_dtDeal, _dtDateQty);

            dataGrid1.Focus();
            Cursor = Cursors.Arrow;
        }

        #region GetSQL 일자별 전체 수량
        /// <summary>
        /// Sums quantity per product and deal date for the selected customer and dates, ordered by
        /// date so the date columns come out in order. It is used only when the by-price view is
        /// off.
        /// </summary>
        private string GetDailyQtySQL()
        {
            string _sql = string.Empty;

             _sql = " SELECT d.pcode, m.dealdate, SUM(d.qty) AS sumqty";
            _sql += " FROM (("+ m_TableName +" as m";
            _sql += " INNER JOIN " + m_TableName2 + " as d on (m.midx = d.midx))";
            _sql += " INNER JOIN product_m as p on (p.code = d.pcode))";
            // Dates are written as yyyy-MM-dd text with the invariant culture, so the SQL text
            // does not depend on the user's regional format.
            _sql += string.Format(CultureInfo.InvariantCulture, " WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.SelectedDate1, dtpDate.SelectedDate2);
            if (fbCustomersBuy.Code != string.Empty)
                _sql += " AND m.ccode = " + ToSqlNumber(fbCustomersBuy.Code);
            _sql += " GROUP BY d.pcode, m.dealdate";
            _sql += " ORDER BY m.dealdate";

            return _sql;

        }
        #endregion
        #region GetSQL SELECT 상품
        /// <summary>
        /// Builds the product list joined to a subquery s of prices dealt in the range. By price, s
        /// has one row per product and price, so a product sold at two prices gives two grid rows.
        /// Otherwise s has one row per product with its highest price. The subquery's price comes
        /// out as qprice.
        /// </summary>
        private string GetProductSQL()
        {
            string _sql = string.Empty;
            string _subSQL = string.Empty;


            if (chkShowCatePrice.IsChecked == true)
            {
                _subSQL = "d.price";
            }
            else
            {
                _subSQL = "MAX(d.price) AS price";
            }

            _sql = " SELECT p.code, p.name, p.norm, s.price as qprice";
            _sql += " , p.code2 AS pcode2";          // 규격 추가 및 품번 추가
            _sql += " FROM product_m as p";
            // INNER JOIN keeps only products dealt in the range. LEFT JOIN keeps every product,
            // with a null qprice where there was no deal, because the date and customer filters
            // sit inside the subquery.
            if (chkShowDealProd.IsChecked == true)
                _sql += " INNER JOIN";
            else
                _sql += " LEFT JOIN";
            _sql += " ( SELECT d.pcode, "+ _subSQL +" FROM ("+ m_TableName +" as m INNER JOIN " + m_TableName2 + " as d on (m.midx = d.midx))";
            _sql += " INNER JOIN product_m as p on (p.code = d.pcode)";
            _sql += string.Format(CultureInfo.InvariantCulture, " WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.SelectedDate1, dtpDate.SelectedDate2);
            if (fbCustomersBuy.Code != string.Empty)
                _sql += " AND m.ccode = " + ToSqlNumber(fbCustomersBuy.Code);
            _sql += " GROUP BY ";

            if (chkShowCatePrice.IsChecked == true)
            {
                _sql += " d.pcode, d.price";
            }
            else
            {
                _sql += " d.pcode";
            }

            _sql += ", p.code2";
            _sql += " ) as s on (p.code = s.pcode)";

            _sql += " ORDER BY p.code, p.name, p.norm, s.price";

            return _sql;

        }
        #endregion

        #region GetSQL SELECT 상품
        /// <summary>
        /// By price, returns quantity and amount per product, date and price, plus the largest
        /// master index and sequence in each group. Otherwise it returns per-product totals, with
        /// price as total amount over total quantity: 10 units for 1000 and 5 units for 600 give
        /// 1600 / 15 ≈ 106.67.
        /// </summary>
        private string GetDealSQL()
        {
            string _sql = string.Empty;


            if (chkShowCatePrice.IsChecked == true)
            {
                _sql = " SELECT d.pcode, m.dealdate, d.price, SUM(d.qty) as sumqty, SUM(d.tot_amt) as sumtot, MAX(d.midx) AS midx, MAX(d.seq) AS seq";      // 머리번호  순번 추가 - 단가별, 일자별 조회시 원장연결을 위해
                _sql += " FROM " + m_TableName + " as m";
                _sql += " INNER JOIN " + m_TableName2 + " as d on (m.midx = d.midx)";
                _sql += " INNER JOIN product_m as p on (p.code = d.pcode)";
                _sql += string.Format(CultureInfo.InvariantCulture, " WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.SelectedDate1, dtpDate.SelectedDate2);
                if (fbCustomersBuy.Code != string.Empty)
                    _sql += " AND m.ccode = " + ToSqlNumber(fbCustomersBuy.Code);
                // This grouping gives each product, date and price exactly one row, which lets
                // SetBandsColumnValue assign the date cell instead of adding to it.
                _sql += " GROUP BY d.pcode, m.dealdate, d.price";
                _sql += " ORDER BY dealdate";
            }
            else
            {
                _sql = " SELECT d.pcode, SUM(d.tot_amt) / SUM(d.qty) AS price, SUM(d.qty) AS sumqty, SUM(d.tot_amt) AS sumtot";
                _sql += " FROM " + m_TableName + " as m";
                _sql += " INNER JOIN " + m_TableName2 + " as d on (m.midx = d.midx)";
                _sql += " INNER JOIN product_m as p on (p.code = d.pcode)";
                _sql += string.Format(CultureInfo.InvariantCulture, " WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.SelectedDate1, dtpDate.SelectedDate2);
                if (fbCustomersBuy.Code != string.Empty)
                    _sql += " AND m.ccode = " + ToSqlNumber(fbCustomersBuy.Code);
                _sql += " GROUP BY d.pcode";
            }           

            return _sql;

        }
        #endregion

        /// <summary>
        /// Parses the code as a long and writes it back with the invariant culture. The SQL text
        /// then gets only an optional sign and digits, for example "  0042 " becomes "42". Text
        /// that is not an integer throws FormatException, and a value past the long range throws
        /// OverflowException.
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            return long.Parse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Builds band 1, with one quantity column per distinct deal date in the given rows, and
        /// band 2, with total quantity, price and amount. Each grid column gets a double column of
        /// the same field name in m_dtTable, and then number formats and sum footers are set.
        /// </summary>
        private void MakeDealBandsColumns(DataTable table)
        {
            #region 조건부서식 지우기
            // Clears the conditional formats set on the view before the columns are rebuilt.
            dataview.FormatConditions.Clear();
            #endregion

            dataGrid1.Columns.BeginUpdate();
            // 일자별 컬럼 추가
            GridControlBand _band_Date = new GridControlBand();
            _band_Date.Header = Properties.Resources.Str02253;  //일자별
            _band_Date.VisibleIndex = 1;
            _band_Date.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
            _band_Date.Name = "Band_Sale";
            // Adds a column for each date not seen yet. For rows dated 03/01, 03/01 and 03/02, row
            // 0 adds Date_03/01, row 1 matches it at k=0 and breaks, and row 2 finds no match by
            // the last k and adds Date_03/02.
            for (int i = 0; i < table.Rows.Count; i++)
            {
                if (_band_Date.Columns.Count > 0)
                {
                    for (int k = 0; k < _band_Date.Columns.Count; k++)
                    {
                        // The MM/dd text of the date is the key for both the header and the field
                        // name, and SetBandsColumnValue must build the same text to find the
                        // column. Dates with the same month and day share one column.
                        if (_band_Date.Columns[k].Header.ToString() == DateTime.Parse(table.Rows[i]["dealdate"].ToString()).ToString("MM/dd"))
                        {
                            break;
                        }
                        if (k == _band_Date.Columns.Count - 1)
                        {
                            GridColumn _col = new GridColumn();
                            _col.Header = DateTime.Parse(table.Rows[i]["dealdate"].ToString()).ToString("MM/dd");
                            // The column Name uses the row index, so it stays unique even though
                            // skipped rows leave gaps, such as Date_0 then Date_2.
                            _col.Name = "Date_" + i.ToString();
                            _col.FieldName = "Date_" + _col.Header.ToString();
                            _col.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                            _band_Date.Columns.Add(_col);
                            m_dtTable.Columns.Add(_col.FieldName, typeof(double));
                        }
                    }
                }
                else
                {
                    GridColumn _col = new GridColumn();
                    _col.Header = DateTime.Parse(table.Rows[i]["dealdate"].ToString()).ToString("MM/dd");
                    _col.Name = "Date_" + i.ToString();
                    _col.FieldName = "Date_" + _col.Header.ToString();
                    _col.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                    _band_Date.Columns.Add(_col);
                    m_dtTable.Columns.Add(_col.FieldName, typeof(double));
                }
            }
            dataGrid1.Bands.Add(_band_Date);

            // 거래금액 컬럼 추가
            GridControlBand _band_Price = new GridControlBand();
            _band_Price.Header = Properties.Resources.Str02265;     // 거래금액
            _band_Price.VisibleIndex = 2;
            _band_Price.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
            _band_Price.Name = "Band_PriceAndQty";

            GridColumn _col_total_amt = new GridColumn();
            _col_total_amt.Header = Properties.Resources.Str05525;   //총수량
            _col_total_amt.Name = "total_amt";
            _col_total_amt.FieldName = "total_amt";
            _col_total_amt.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
            GridColumn _col_price = new GridColumn();
            _col_price.Header = Properties.Resources.Str00087;       //단가
            _col_price.Name = "price";
            _col_price.FieldName = "price";
            _col_price.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
            GridColumn _col_total_price = new GridColumn();
            _col_total_price.Header = Properties.Resources.Str00120; //금액
            _col_total_price.Name = "total_price";
            _col_total_price.FieldName = "total_price";
            _col_total_price.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;

            _band_Price.Columns.Add(_col_total_amt);
            _band_Price.Columns.Add(_col_price);
            _band_Price.Columns.Add(_col_total_price);

            // These three fields are the ones SetBandsColumnValue writes the totals into.
            m_dtTable.Columns.Add(_col_total_amt.FieldName, typeof(double));
            m_dtTable.Columns.Add(_col_price.FieldName, typeof(double));
            m_dtTable.Columns.Add(_col_total_price.FieldName, typeof(double));

            dataGrid1.Bands.Add(_band_Price);

            dataGrid1.Columns.EndUpdate();

            // 수량 format
            for (int i = 0; i < dataGrid1.Bands[1].Columns.Count; i++)
            {
                // Every date column gets quantity decimals and a sum footer, unless the column
                // already has footers.
                dataGrid1.SetColumnTypeNumber(dataGrid1.Bands[1].Columns[i].FieldName, GVar.ConfigDB.OptQtyDecNum, false, false, true);
                if (dataGrid1.Bands[1].Columns[i].TotalSummaries == null)
                {
                    dataGrid1.AddTotalSummary(dataGrid1.Bands[1].Columns[i].FieldName, GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);
                }
            }
                        
            // 금액 format
            dataGrid1.SetColumnTypeNumber(_col_total_amt.FieldName, GVar.ConfigDB.OptQtyDecNum, false, false, true);
            // Total quantity uses the quantity decimals; price and amount use the price decimals.
            // All three get sum footers, the price column included.
            dataGrid1.SetColumnTypeNumber(_col_price.FieldName, GVar.ConfigDB.OptPriceDecNum, false, false, true);
            dataGrid1.SetColumnTypeNumber(_col_total_price.FieldName, GVar.ConfigDB.OptPriceDecNum, false, false, true);
            if (dataGrid1.Columns[_col_total_amt.FieldName].TotalSummaries == null)
            {
                dataGrid1.AddTotalSummary(_col_total_amt.FieldName, GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);
            }
            if (dataGrid1.Columns[_col_price.FieldName].TotalSummaries == null)
            {
                dataGrid1.AddTotalSummary(_col_price.FieldName, GVar.ConfigDB.OptPriceDecNum, SummaryItemType.Sum);
            }
            if (dataGrid1.Columns[_col_total_price.FieldName].TotalSummaries == null)
            {
                dataGrid1.AddTotalSummary(_col_total_price.FieldName, GVar.ConfigDB.OptPriceDecNum, SummaryItemType.Sum);
            }
        }

        /// <summary>
        /// Copies the deal figures into the matching m_dtTable rows. The table argument holds the
        /// deal rows and table2 the daily quantities; table2 is null in the by-price view and is
        /// read only in the other branch.
        /// </summary>
        private void SetBandsColumnValue(DataTable table, DataTable table2)
        {
            #region 일자별 거래수량과 총수량을  단가별로 정리해서
            if (chkShowCatePrice.IsChecked == true)
            {
                for (int j = 0; j < table.Rows.Count; j++)
                {
                    for (int k = 0; k < m_dtTable.Rows.Count; k++)
                    {
                        // A product row matches on both the code and its qprice, compared as text,
                        // so each price line of a product only picks up deals made at that price.
                        if (table.Rows[j]["pcode"].ToString() == m_dtTable.Rows[k]["code"].ToString() && table.Rows[j]["price"].ToString() == m_dtTable.Rows[k]["qprice"].ToString())
                        {
                            // Assigning is enough here because the deal query has one row per
                            // product, date and price.
                            m_dtTable.Rows[k]["Date_" + DateTime.Parse(table.Rows[j]["dealdate"].ToString()).ToString("MM/dd")] = table.Rows[j]["sumqty"];

                            #region 일자별 총수량에 누계로 합산함
                            // Adds this date's quantity to the row's running total; DBNull, on the
                            // first date, counts as 0. Amount is then recomputed from the total
                            // each time: 3 units on 03/01 and 2 on 03/02 at price 150 give a total
                            // of 5 and an amount of 750.
                            double addValue = (double)Convert.ToDouble(table.Rows[j]["sumqty"]);
                            double tempValue = 0;
                            if (m_dtTable.Rows[k]["total_amt"] != System.DBNull.Value)
                            {
                                tempValue = (double)Convert.ToDouble(m_dtTable.Rows[k]["total_amt"]);
                            }
                            m_dtTable.Rows[k]["total_amt"] = (double)(addValue + tempValue);
                            m_dtTable.Rows[k]["price"] = table.Rows[j]["price"];
                            // Rounds to the amount decimals with halves away from zero: 2.5 × 1.1
                            // = 2.75 rounds to 3 with 0 decimals.
                            m_dtTable.Rows[k]["total_price"] = Math.Round(double.Parse(m_dtTable.Rows[k]["total_amt"].ToString()) * double.Parse(m_dtTable.Rows[k]["price"].ToString()), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                            #endregion
                        }
                    }
                }
            }
            #endregion

            else 
            {
                // Fills the date cells from the per-day quantities, matched on product code only,
                // since this view has one row per product.
                for (int k = 0; k < table2.Rows.Count; k++)
                {
                    for (int j = 0; j < m_dtTable.Rows.Count; j++)
                    {
                        if (table2.Rows[k]["pcode"].ToString() == m_dtTable.Rows[j]["code"].ToString())
                        {
                            m_dtTable.Rows[j]["Date_" + DateTime.Parse(table2.Rows[k]["dealdate"].ToString()).ToString("MM/dd")] = table2.Rows[k]["sumqty"];
                        }
                    }
                }

                // Totals come straight from the deal query: the quantity sum, the average price
                // and the amount sum. The amount is therefore not recomputed from quantity times
                // the average price.
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    for (int j = 0; j < m_dtTable.Rows.Count; j++)
                    {
                        if (table.Rows[i]["pcode"].ToString() == m_dtTable.Rows[j]["code"].ToString())
                        {
                            m_dtTable.Rows[j]["total_amt"]  =   table.Rows[i]["sumqty"];
                            m_dtTable.Rows[j]["price"]      =   table.Rows[i]["price"];
                            m_dtTable.Rows[j]["total_price"] = table.Rows[i]["sumtot"] ;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the grid whenever a customer lookup finishes, so rows from the last customer do
        /// not stay on screen. A new query is needed to show data again.
        /// </summary>
        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
            if (dataGrid1.ItemsSource != null)
            {
                dataGrid1.ItemsSource = null;
            }

            if (succ == true)
            {
                // The customer's charge_code is looked up in employees, and its name is shown
                // after a resource label. The label is set only when a row with a non-empty name
                // comes back.
                if (fbCustomersBuy.ResultDataRow["charge_code"].ToString() != string.Empty)
                {
                    string _sql = string.Empty;

                    _sql = "SELECT name FROM employees WHERE code = " + ToSqlNumber(fbCustomersBuy.ResultDataRow["charge_code"].ToString());

                    DataRow dtRow = GVar.Db.GetDataRow(_sql);

                    if (dtRow != null)
                    {
                        if (dtRow["name"].ToString() != string.Empty)
                        {
                            empName.Text = Properties.Resources.Str00239 + " " + dtRow["name"].ToString();
                        }
                    }
                }
            }
            else
            {
                empName.Text = string.Empty;
            }
        }       

        /// <summary>
        /// Saves the check box under the same config key that InitControls reads, and then queries
        /// again right away.
        /// </summary>
        private void chkShowDealProd_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("거래상품만_보기", chkShowDealProd.IsChecked.ToString());
            RefreshSheet();
        }

        /// <summary>
        /// Saving before the refresh keeps the stored setting even when the refresh stops early,
        /// for example when no customer is set.
        /// </summary>
        private void chkShowCatePrice_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("단가별_보기", chkShowCatePrice.IsChecked.ToString());
            RefreshSheet();
        }
    }
}
