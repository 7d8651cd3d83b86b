/*
 * Shows a product's purchase and sale price history for a date range, plus a list of tiered prices
 * derived from the product's base price, and optionally purchase order history when
 * GVar.ConfigDB.AddonZalletra563Yn is on. Refresh(pcode, bizMode, ccode) is the entry point: it
 * stores the product and mode, reshapes gridMain in BOTH mode, then loads each grid in a fixed
 * order. Refresh_Prod must run before Referesh_MulPriceList because PriceCal reads the
 * m_fBasePrice it sets. Double-clicking a row writes the chosen price into
 * DbObject.ProductTable.DataFind and raises ucMouseDoubleClicked. Option flags, column widths and
 * grid layouts are read from and written back to the two config managers.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Bars;
using J3Main.DbObject;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// PriceFindFluctuation.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PriceFindFluctuation : UserControl
    {
        /// <summary>
        /// Event data raised with ucMouseDoubleClicked; the constructor keeps the passed mode in
        /// the private field mBizmode.
        /// </summary>
        public class PriceFindEventArgs : EventArgs
        {
            BizMode mBizmode;
            public PriceFindEventArgs(BizMode m_BizMode)
            {
                mBizmode = m_BizMode;
            }

            public BizMode BizMode { get; set; }
        }


        #region Local Variable
        /// <summary>
        /// Per-form settings: the two option flags and the gridcol widths are read and written
        /// here, and the dialog in btnOption_Click edits the same instance.
        /// </summary>
        MjLib.IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout store keyed by the form config's ID, shared by every grid styled in
        /// InitSpread.
        /// </summary>
        MjLib.IConfigManager m_cfgGrid;

        DataTable m_dtTableBuy = null;
        DataTable m_dtTableSale = null;
        /// <summary>
        /// Product code used by every query; public so a caller can set it before calling the
        /// parameterless Refresh.
        /// </summary>
        public int pcode = 0;
        DataTable m_dtTableMultiPrice = null;
        BizMode m_BizMode;
        DataTable m_dtTableProd = null;
        /// <summary>
        /// Base price read by PriceCal; Refresh_Prod overwrites it only when a product row is
        /// found, so otherwise the previous product's value stays.
        /// </summary>
        double m_fBasePrice = 0;
        bool bAllOfficeView = false;            // 전체사무소 보기여부
        bool bCurrentCus = false;               // 현재 거래처선택시, 해당 거래처 최신정보찾기
        /// <summary>
        /// Customer whose rows are moved to the top when bCurrentCus is on; Refresh keeps the old
        /// value when called without a ccode (-1).
        /// </summary>
        int m_iCcode = 0;
        DataTable m_dtTableBuyOrd = null;
        #endregion

        /// <summary>
        /// Last price picked by a double-click; -1 until a row is chosen.
        /// </summary>
        public double dPrice = -1;

        public event EventHandler<PriceFindEventArgs> ucMouseDoubleClicked;

        public PriceFindFluctuation()
        {
            // In the designer, returns before InitializeComponent and the GMod/GVar config lookups
            // run.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this)) return; 

            InitializeComponent();

            // Config managers are created first because InitControls and InitSpread read them.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            InitControls();
        }

        /// <summary>
        /// Sets up grids, the default date range, option flags and addon panels; always returns
        /// true.
        /// </summary>
        bool InitControls()
        {
            InitSpread();


            CultureInfo culture = CultureInfo.InvariantCulture;
            DateTime dtFrom;
            DateTime dtTo;


            // The string round trip drops the time of day, leaving today at midnight.
            dtTo = DateTime.ParseExact(DateTime.Now.ToString("yyyy-MM-dd"), "yyyy-MM-dd", culture);       // 종료일자
            dtFrom = DateTime.ParseExact(dtpDate.SelectedDate2.AddDays(-365).ToString("yyyy-MM-dd"), "yyyy-MM-dd", culture);

            dtpDate.SelectedDate2 = dtTo;
            dtpDate.SelectedDate1 = dtFrom;

            // bool.Parse of the stored text; a missing key falls back to "False".
            bAllOfficeView = bool.Parse(m_cfgForm.GetValue("단가변동표_전체거래처보기", false.ToString()));
            bCurrentCus = bool.Parse(m_cfgForm.GetValue("단가변동표_최종이력우선조회", false.ToString()));

            // Users who may not see purchase prices get the price column of the purchase grid
            // hidden.
            if (GVar.Auth.IsShowBuyPrice == false)
            {
                dataGrid1.SetColumnHidden("price", true);

            }

            // Cleared to -1 so a caller reading DataFind sees no selection until a row is
            // double-clicked.
            DbObject.ProductTable.DataFind.ApplyPrice = -1;

            // With the addon, panel 3 is hidden and panel 4 with the purchase order grid
            // (dataGrid5) is shown instead.
            if (GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                lbl3.Visibility = Visibility.Collapsed;
                splitter2.Visibility = Visibility.Collapsed;
                pnl3.Visibility = Visibility.Collapsed;

                lbl4.Visibility = Visibility.Visible;
                splitter3.Visibility = Visibility.Visible;
                pnl4.Visibility = Visibility.Visible;
                


            }

            return true;
        }

        void InitSpread()
        {
            // All grids are view-only and share m_cfgGrid; qty and price columns follow the
            // configured decimal counts.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);

            dataGrid2.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);


            dataGrid4.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid4.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid4.SetColumnTypeNumber("price_cal", GVar.ConfigDB.OptPriceDecNum);

            // A stored value of 0 (or a missing key) keeps the XAML width. Saved values are pixel
            // ActualWidths reused as star weights, so saved 300 and 600 give a 1:2 split.
            double v = GMod.ConvertToDouble(m_cfgForm.GetValue("gridcol1Width", "0"));
            if (v != 0) gridcol1.Width = new GridLength(v, GridUnitType.Star);

            v = GMod.ConvertToDouble(m_cfgForm.GetValue("gridcol2Width", "0"));
            if (v != 0) gridcol2.Width = new GridLength(v, GridUnitType.Star);

            // m_BizMode is read as it stands when the constructor calls this, before any Refresh
            // has assigned it.
            if (m_BizMode != BizMode.BOTH)
            {
                v = GMod.ConvertToDouble(m_cfgForm.GetValue("gridcol3Width", "0"));
                if (v != 0) gridcol3.Width = new GridLength(v, GridUnitType.Star);
            }

            dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum);

            if (GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                // dataGrid5 is styled only under the addon, matching the conditional layout save
                // in Border_Unloaded.
                dataGrid5.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
                dataGrid5.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
                dataGrid5.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            }
        }

        /// <summary>
        /// Persists every grid layout and the column widths when the control is unloaded.
        /// </summary>
        private void Border_Unloaded(object sender, RoutedEventArgs e)
        {
            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
            dataGrid4.MjSaveLayout();
            if (GVar.ConfigDB.AddonZalletra563Yn == true) dataGrid5.MjSaveLayout();

            SaveColumnDefinition();
        }

        #region SaveColumnDefinition
        /// <summary>
        /// Stores ActualWidth in pixels; InitSpread reads them back as star weights, so only their
        /// ratios matter.
        /// </summary>
        void SaveColumnDefinition()
        {
            m_cfgForm.SetValue("gridcol1Width", gridcol1.ActualWidth.ToString());
            m_cfgForm.SetValue("gridcol2Width", gridcol2.ActualWidth.ToString());
            m_cfgForm.SetValue("gridcol3Width", gridcol3.ActualWidth.ToString());

        }
        #endregion

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            Refresh(pcode, m_BizMode);         // 상품리스트에서 선택된 상품의 매입/매출이력 조회
        }

        /// <summary>
        /// Clears only the purchase and sale grids; the price-list and order grids are cleared by
        /// their own refresh methods.
        /// </summary>
        public void Refresh_Clear()
        {
            dataGrid1.ItemsSource = null;
            dataGrid2.ItemsSource = null;

        }

        #region Refresh
        public void Refresh()
        {
            Refresh(pcode, m_BizMode);
        }
        /// <summary>
        /// Stores mode, customer and product, then reloads every grid. Refresh_Prod must come
        /// before Referesh_MulPriceList, since PriceCal uses the base price it loads.
        /// </summary>
        public void Refresh(int _pcode, BizMode _bizMode, int _ccode = -1)
        {


            m_BizMode = _bizMode;
            // BOTH mode hides panel 3 and rebuilds gridMain as star, 10px, star; the addon appends
            // a 10px splitter column and a fifth star column.
            if (m_BizMode == BizMode.BOTH)
            {
                lbl3.Visibility = Visibility.Collapsed;
                splitter2.Visibility = Visibility.Collapsed;
                pnl3.Visibility = Visibility.Collapsed;

                gridMain.ColumnDefinitions.Clear();
                ColumnDefinition c1 = new ColumnDefinition();
                c1.Width = new GridLength(1, GridUnitType.Star);
                ColumnDefinition c2 = new ColumnDefinition();
                c2.Width = new GridLength(10, GridUnitType.Pixel);
                ColumnDefinition c3 = new ColumnDefinition();
                c3.Width = new GridLength(1, GridUnitType.Star);

                gridMain.ColumnDefinitions.Add(c1);
                gridMain.ColumnDefinitions.Add(c2);
                gridMain.ColumnDefinitions.Add(c3);

                if (GVar.ConfigDB.AddonZalletra563Yn == true)
                {
                    ColumnDefinition c4 = new ColumnDefinition();
                    c4.Width = new GridLength(10, GridUnitType.Pixel);
                    ColumnDefinition c5 = new ColumnDefinition();
                    c5.Width = new GridLength(1, GridUnitType.Star);

                    gridMain.ColumnDefinitions.Add(c4);
                    gridMain.ColumnDefinitions.Add(c5);
                }

            }
            // -1 means "no customer given", keeping the one from an earlier call.
            if (_ccode != -1) m_iCcode = _ccode;

            pcode = _pcode;

            Refresh_Clear();
            Refresh_Buy();        // 매입이력

            Refresh_Sale();       // 매출이력

            Refresh_Prod();

            Referesh_MulPriceList();

            if (GVar.ConfigDB.AddonZalletra563Yn == true) Refresh_Buy_Ord();
        }
        #endregion

        #region Refresh_Buy
        /// <summary>
        /// Loads purchase lines for pcode via select_SQL and binds them to dataGrid1; an empty
        /// result leaves the grid unbound.
        /// </summary>
        void Refresh_Buy()
        {
            dataGrid1.ItemsSource = null;

            string strSQL = select_SQL("buy_m", "buy_d");
            // The previous table is disposed before being replaced.
            if (m_dtTableBuy != null) m_dtTableBuy.Dispose();

            this.Cursor = Cursors.Wait;
            m_dtTableBuy = GVar.Db.GetDataTable(strSQL);

            // Marks only the first row whose ccode equals m_iCcode and re-sorts so it comes first.
            // Example: rows with ccode 5, 7, 7 and m_iCcode 7 put the second row on top, and the
            // third stays in date order. The currentcustomer column exists only because select_SQL
            // adds it when bCurrentCus is on.
            if (bCurrentCus == true && m_dtTableBuy.Rows.Count > 0)
            {
                int row = 0;
                bool bFind = false;
                foreach (DataRow dr in m_dtTableBuy.Rows)
                {
                    row += 1;
                    if (dr["ccode"].ToString() == m_iCcode.ToString())
                    {
                        dr["currentcustomer"] = "1";
                        bFind = true;
                        break;
                    }
                }
                if (bFind == true)
                {
                    // row was incremented before the match, so row - 1 is the matched row's index.
                    m_dtTableBuy.Rows[row - 1]["currentcustomer"] = "1";
                    m_dtTableBuy.DefaultView.Sort = "currentcustomer desc, dealdate desc, midx desc, seq desc";
                    // ToTable copies the sorted view into a new table, which replaces m_dtTableBuy
                    // so the grid shows the new order.
                    m_dtTableBuy = m_dtTableBuy.DefaultView.ToTable();
                }
            }

            if (m_dtTableBuy == null || m_dtTableBuy.Rows.Count == 0)
            {
                this.Cursor = Cursors.Arrow;
                return;
            }
            dataGrid1.ItemsSource = m_dtTableBuy;


            this.Cursor = Cursors.Arrow;
        }
        #endregion

        #region Refresh_Sale
        /// <summary>
        /// Same flow as Refresh_Buy, on the sale tables and dataGrid2.
        /// </summary>
        void Refresh_Sale()
        {
            dataGrid2.ItemsSource = null;

            string strSQL = select_SQL("sale_m", "sale_d");
            if (m_dtTableSale != null) m_dtTableSale.Dispose();

            this.Cursor = Cursors.Wait;
            m_dtTableSale = GVar.Db.GetDataTable(strSQL);

            if (bCurrentCus == true && m_dtTableSale.Rows.Count > 0)
            {

                int row = 0;
                bool bFind = false;
                foreach (DataRow dr in m_dtTableSale.Rows)
                {
                    row += 1;
                    if (dr["ccode"].ToString() == m_iCcode.ToString())
                    {
                        dr["currentcustomer"] = "1";
                        bFind = true;
                        break;
                    }
                }
                if (bFind == true)
                {
                    m_dtTableSale.Rows[row - 1]["currentcustomer"] = "1";
                    m_dtTableSale.DefaultView.Sort = "currentcustomer desc, dealdate desc, midx desc, seq desc";
                    m_dtTableSale = m_dtTableSale.DefaultView.ToTable();
                }

            }

            if (m_dtTableSale == null || m_dtTableSale.Rows.Count == 0)
            {
                this.Cursor = Cursors.Arrow;
                return;
            }
            dataGrid2.ItemsSource = m_dtTableSale;


            this.Cursor = Cursors.Arrow;
        }
        #endregion

        #region select_SQL
        /// <summary>
        /// Joins the given master/detail pair on midx and customers on ccode for pcode, newest
        /// first. midx, seq and a zero currentcustomer column are added only when bCurrentCus is
        /// on, as the reordering in Refresh_Buy/Refresh_Sale needs them.
        /// </summary>
        string select_SQL(string mstTb, string detTb)
        {
            string SQL = string.Empty;
            SQL = " SELECT m.dealdate, d.price , d.qty, c.comp_name, c.comp_alias, m.ccode";
            if (bCurrentCus == true)
            {
                SQL += " , d.midx, d.seq, 0 AS currentcustomer ";
            }
            SQL += ", d.pricetype";
            SQL += " FROM " + mstTb + " AS m";
            SQL += " INNER JOIN " + detTb + " AS d ON m.midx = d.midx";
            SQL += " INNER JOIN customers AS c ON m.ccode = c.code";
            SQL += " WHERE d.pcode = " + pcode.ToString();

            // Without the all-office option, only the login user's office is queried.
            if (bAllOfficeView == false)
                SQL += " AND m.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            // The dates are already formatted strings, so the {0:yyyy-MM-dd} specifiers have no
            // effect; BETWEEN includes both end dates.
            SQL += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.SelectedDate1.ToString("yyyy-MM-dd"), dtpDate.SelectedDate2.ToString("yyyy-MM-dd"));
            SQL += " ORDER BY m.dealdate desc, m.midx desc, d.seq desc";

            return SQL;
        }
        #endregion

        #region Referesh_MulPriceList
        /// <summary>
        /// Loads the tiered prices for pcode, the current mode's biztype and the user's office,
        /// binds them to dataGrid4, then fills price_cal.
        /// </summary>
        void Referesh_MulPriceList()
        {
            //고객용 표시내용 (표시여부(운영관리 > Biz속성관리 > 전략 > 다단계가격명 등록에서 체크박스데이터, 다단계가격명, 무슨단가인지, 공식(단가 or 단가+num or 단가x num%)))
            dataGrid4.ItemsSource = null;

            string strSQL = GetSqlMutilPriceName();
            string strWhere = string.Empty;
            strWhere += string.Format(" and a.pcode = {0}", pcode);
            strWhere += string.Format(" and a.biztype = {0}", (int)m_BizMode);
            strWhere += string.Format(" and a.ocode = {0}", GVar.LoginUser.OfficeCode);
            // strWhere is always non-empty here; Substring(4) drops the leading " and" so the
            // clause reads "WHERE a.pcode = ...".
            if (strWhere != string.Empty)
            {
                strSQL += " WHERE" + strWhere.Substring(4);
            }
            strSQL += " order by a.seq";

            if (m_dtTableMultiPrice != null) m_dtTableMultiPrice.Dispose();
            this.Cursor = Cursors.Wait;
            m_dtTableMultiPrice = GVar.Db.GetDataTable(strSQL);
            if (m_dtTableMultiPrice == null || m_dtTableMultiPrice.Rows.Count == 0)
            {
                this.Cursor = Cursors.Arrow;
                return;
            }
            dataGrid4.ItemsSource = m_dtTableMultiPrice;
            // PriceCal runs after binding and updates the bound rows in place.
            PriceCal();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Left join to visible names; without one, pricename falls back to the row's seq followed
        /// by the literal '번 단가'. price_cal is a 0 placeholder that PriceCal fills.
        /// </summary>
        string GetSqlMutilPriceName()
        {
            string SQL = string.Empty;

            SQL = " SELECT "
            + " a.nidx, "
            + " if(ifnull(b.pricename,'') = '',concat(a.seq,'번 단가'),b.pricename) as pricename, "
            + " case when a.price_type = 0 then '단가=' "
            + " when a.price_type = 1 then '단가+' "
            + " when a.price_type = 2 then '단가%' end as price_typename, "
            + " price_type, a.price, 0 as price_cal, a.seq  "
            + " FROM multi_price as a  "
            + " LEFT JOIN multi_price_name as b on (a.biztype = b.biztype and a.seq = b.seq"
            + " AND b.hidden = 0)";

            return SQL;
        }

        /// <summary>
        /// Type 0 is a fixed price, 1 is base plus price, 2 is base times price percent. With base
        /// 12000: type 1 price 500 gives 12500, type 2 price 90 gives 10800.
        /// </summary>
        void PriceCal()
        {
            int type;
            double Price;
            double BasePrice;
            double dCalPrice;
            BasePrice = m_fBasePrice;

            // Set once before the loop, so a row whose price_type is not 0, 1 or 2 keeps the
            // previous row's result (0 for the first row).
            dCalPrice = 0;

            for (int i = 0; i < m_dtTableMultiPrice.Rows.Count; i++)
            {
                DataRow dr = m_dtTableMultiPrice.Rows[i];

                type = int.Parse(dr["price_type"].ToString());
                Price = double.Parse(dr["price"].ToString());
                if (type == 0)
                {
                    dCalPrice = Price;
                }
                else if (type == 1)
                {
                    dCalPrice = BasePrice + Price;
                }
                else if (type == 2)
                {
                    dCalPrice = Math.Round(BasePrice * (Price / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
                }
                int iCalType;
                int iOrUnitType = 0;
                int iOrUnitNum = 0;
                // Unit rounding mode and digit count come from ConfigDB; unparsable values leave
                // 0.
                if (int.TryParse(GVar.ConfigDB.GetValue("원단위처리", "0"), out iCalType))
                {
                    iOrUnitType = iCalType;
                }

                if (int.TryParse(GVar.ConfigDB.GetValue("원단위자리수", "0"), out iCalType))
                {
                    iOrUnitNum = iCalType;
                }
                // Unit rounding applies only to derived prices (types 1 and 2) and only when a
                // mode is set.
                if (type != 0 && iOrUnitType != 0)
                {
                    // Step d is 10 raised to |digits| + 1, so digits 0 gives 10 and digits 1 gives
                    // 100. Example 12345 with d 10: case 1 gives 1234.5 rounded to 1235, so 12350;
                    // case 2 gives 12350; case 3 gives 12340. With d 100, case 1 gives 12300.
                    double d = Math.Pow(10, Math.Abs(iOrUnitNum) + 1);

                    switch (iOrUnitType)
                    {
                        case 1:                   // 사사오입
                            dCalPrice = (Math.Round(dCalPrice / d, MidpointRounding.AwayFromZero)) * d;
                            break;

                        case 2:                   // 올림
                            dCalPrice = Math.Ceiling((dCalPrice / d)) * d;
                            break;

                        case 3:
                            dCalPrice = Math.Floor((dCalPrice / d)) * d;
                            break;
                    }
                }
                dr["price_cal"] = dCalPrice;
                // AcceptChanges keeps the computed values from marking rows as modified.
                dr.AcceptChanges();
            }
        }
        #endregion

        #region Refresh_Prod()
        /// <summary>
        /// Picks the base price column from the mode's MultiPriceBaseType: SALE uses the sale
        /// setting, every other mode, BOTH included, uses the buy setting.
        /// </summary>
        void Refresh_Prod()
        {
            string strSQL = string.Empty;
            string strCol = string.Empty;

            switch (m_BizMode)
            {
                case BizMode.SALE:
                    switch (GVar.ConfigDB.SaleMultiPriceBaseType.ToString())
                    {
                        case "BuyPrice":
                            strCol = "buyprice";
                            break;

                        case "SalePrice":
                            strCol = "saleprice";
                            break;

                        case "BasePrice":
                            strCol = "baseprice";
                            break;
                    }

                    break;

                default:
                    switch (GVar.ConfigDB.BuyMultiPriceBaseType.ToString())
                    {
                        case "BuyPrice":
                            strCol = "buyprice";
                            break;

                        case "SalePrice":
                            strCol = "saleprice";
                            break;

                        case "BasePrice":
                            strCol = "baseprice";
                            break;

                    }
                    break;
            }

            strSQL = " SELECT d.buyprice, d.saleprice, d.baseprice";
            strSQL += " FROM product_m AS m";
            strSQL += " INNER JOIN product_d AS d ON m.code = d.pcode";
            strSQL += " WHERE m.code = " + pcode.ToString();
            // Product detail prices are per office, so only the login office's row is read.
            strSQL += " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            m_dtTableProd = GVar.Db.GetDataTable(strSQL);

            if (m_dtTableProd.Rows.Count > 0)
            {
                // Only the first returned row is used.
                m_fBasePrice = double.Parse(m_dtTableProd.Rows[0][strCol].ToString());
            }

        }
        #endregion

        /// <summary>
        /// Acts only in SALE mode; passes the row's price and pricetype through DataFind, then
        /// raises ucMouseDoubleClicked.
        /// </summary>
        private void dataview2_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left) return;
            if (m_BizMode != BizMode.SALE) return;

            DataRowView dr = dataGrid2.GetRow(dataGrid2.View.FocusedRowHandle) as DataRowView;
            if (dr == null) return;
            dPrice = GMod.ConvertToDouble(dr["price"].ToString());
            DbObject.ProductTable.DataFind.ApplyPrice = dPrice;                       // 단가조회 상세보기 더블클릭으로 넘어오는 금액값을 돌려줌.
            DbObject.ProductTable.DataFind.ApplyPriceType = dr["pricetype"].ToString();
            ucMouseDoubleClicked(this, new PriceFindEventArgs(m_BizMode));
        }

        /// <summary>
        /// Works in any mode; passes the computed price_cal, and pricename as the price type.
        /// </summary>
        private void dataview4_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left) return;

            DataRowView dr = dataGrid4.GetRow(dataGrid4.View.FocusedRowHandle) as DataRowView;
            dPrice = GMod.ConvertToDouble(dr["price_cal"].ToString());
            DbObject.ProductTable.DataFind.ApplyPrice = dPrice;                       // 단가조회 상세보기 더블클릭으로 넘어오는 금액값을 돌려줌.
            DbObject.ProductTable.DataFind.ApplyPriceType = dr["pricename"].ToString(); ;
            ucMouseDoubleClicked(this, new PriceFindEventArgs(m_BizMode));
        }

        /// <summary>
        /// The dialog edits m_cfgForm; on OK the two flags are read back from it and everything is
        /// reloaded.
        /// </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            PriceFindFluctuationOptionWindow f = new PriceFindFluctuationOptionWindow(m_cfgForm, m_BizMode);

            if (f.ShowDialog() == true)
            {
                bAllOfficeView = bool.Parse(m_cfgForm.GetValue("단가변동표_전체거래처보기", false.ToString()));
                bCurrentCus = bool.Parse(m_cfgForm.GetValue("단가변동표_최종이력우선조회", false.ToString()));
                Refresh();
            }

            return;
        }

        /// <summary>
        /// Acts only in BUY mode, passing the row's price and pricetype like the sale grid.
        /// </summary>
        private void dataview1_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left) return;
            if (m_BizMode != BizMode.BUY) return;
            DataRowView dr = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            dPrice = GMod.ConvertToDouble(dr["price"].ToString());
            DbObject.ProductTable.DataFind.ApplyPrice = dPrice;                       // 단가조회 상세보기 더블클릭으로 넘어오는 금액값을 돌려줌.
            DbObject.ProductTable.DataFind.ApplyPriceType = dr["pricetype"].ToString(); ;
            ucMouseDoubleClicked(this, new PriceFindEventArgs(m_BizMode));
        }

        /// <summary>
        /// Each grid saves its layout on focus changes and on mouse leave, so column changes
        /// persist without waiting for unload.
        /// </summary>
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            dataGrid1.MjSaveLayout();
        }

        private void dataGrid1_MouseLeave(object sender, MouseEventArgs e)
        {
            dataGrid1.MjSaveLayout();
 
        }

        private void dataGrid2_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            dataGrid2.MjSaveLayout();
        }

        private void dataGrid2_MouseLeave(object sender, MouseEventArgs e)
        {
            dataGrid2.MjSaveLayout();
        }

        private void dataGrid4_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            dataGrid4.MjSaveLayout();
        }

        private void dataGrid4_MouseLeave(object sender, MouseEventArgs e)
        {
            dataGrid4.MjSaveLayout();
        }

        // 매입주문
        void Refresh_Buy_Ord()
        {
            // Loads purchase order lines for pcode into dataGrid5, moving the current customer's
            // first row to the top like Refresh_Buy.
            String strSql = Get_Select_SQL_Ord("buy_ord_m", "buy_ord_d", "buy_ord_sd");
            // The old table is disposed and cleared before the reload.
            if (m_dtTableBuyOrd != null)
            {
                m_dtTableBuyOrd.Dispose();
                m_dtTableBuyOrd = null;
            }

            dataGrid5.ItemsSource = null;

            this.Cursor = Cursors.Wait;
            m_dtTableBuyOrd = GVar.Db.GetDataTable(strSql);

            // The flag is set as a number here and the sort uses orddate instead of dealdate.
            if (bCurrentCus == true && m_dtTableBuyOrd.Rows.Count > 0)
            {
                bool bFind = false;
                for (int i = 0; i < m_dtTableBuyOrd.Rows.Count; i++)
                {
                    if(m_dtTableBuyOrd.Rows[i]["ccode"].ToString() == m_iCcode.ToString())
                    {
                        m_dtTableBuyOrd.Rows[i]["currentcustomer"] = 1;
                        bFind = true;
                        break;
                    }
                }
                if(bFind == true)
                {
                    m_dtTableBuyOrd.DefaultView.Sort = "currentcustomer desc, orddate desc, midx desc, seq desc";
                    m_dtTableBuyOrd = m_dtTableBuyOrd.DefaultView.ToTable();
                }
            }

            // Bound even when empty, unlike the purchase and sale grids.
            dataGrid5.ItemsSource = m_dtTableBuyOrd;

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Builds the order-line query from detail, master and sub-detail tables. status picks
        /// Str00491 when qty is 0 or above out_tot_qty, else Str00488 when cancel_qty covers qty,
        /// else Str00495, all compared as absolute values.
        /// </summary>
        String Get_Select_SQL_Ord(String _mTb, String _dTb, String _sdTb)
        {
            String strSQL = String.Empty;
            strSQL += "SELECT m.orddate, c.comp_name, d.qty, d.price";
            strSQL += ", IF(d.qty = 0 OR ABS(d.qty) > ABS(d.out_tot_qty), '" + Properties.Resources.Str00491 + "', IF(ABS(d.qty) <= ABS(d.cancel_qty), '" + Properties.Resources.Str00488 + "', '" + Properties.Resources.Str00495 + "')) AS status";
            strSQL += ", m.remarks";
            strSQL += ", IFNULL(sd.dealdate, '') AS sd_dealdate";
            strSQL += ", m.deliverydate";

            if (bCurrentCus == true)
            {
                strSQL += " , m.ccode, d.midx, d.seq, 0 AS currentcustomer ";
            }
            strSQL += " FROM " + _dTb + " AS d";
            strSQL += " INNER JOIN " + _mTb + " AS m ON m.midx = d.midx";
            strSQL += " INNER JOIN customers AS c ON c.code = m.ccode";
            // For each (midx, seq) the subquery keeps the dealtype 0 row with the highest subseq
            // and its dealdate. It joins only lines fully out and not fully cancelled; other lines
            // get an empty sd_dealdate.
            strSQL += " LEFT JOIN (";
            strSQL += " SELECT t.midx, t.seq, t.dealdate";
            strSQL += " FROM " + _sdTb + " AS t";
            strSQL += " JOIN (";
            strSQL += " SELECT midx, seq, MAX(subseq) AS max_subseq";
            strSQL += " FROM " + _sdTb;
            strSQL += " WHERE dealtype = 0";
            strSQL += " GROUP BY midx, seq";
            strSQL += " ) max_t";
            strSQL += " ON t.midx = max_t.midx AND t.seq = max_t.seq AND t.subseq = max_t.max_subseq";
            strSQL += " WHERE t.dealtype = 0";
            strSQL += ") AS sd ON m.midx = sd.midx AND d.seq = sd.seq AND d.qty <> 0 AND ABS(d.qty) <= ABS(d.out_tot_qty) AND ABS(d.qty) > ABS(d.cancel_qty)";
            strSQL += " WHERE d.pcode = " + pcode.ToString();

            // Without the permission to view other users' customers, only customers whose
            // charge_code equals the login user's code are shown.
            if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS",
                                    AuthorityType.VIEW_OR_USE, false, true) == false)
                strSQL += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);

            if (bAllOfficeView == false)
                strSQL += " AND m.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            strSQL += string.Format(" AND m.orddate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.SelectedDate1.ToString("yyyy-MM-dd"), dtpDate.SelectedDate2.ToString("yyyy-MM-dd"));
            strSQL += " ORDER BY m.orddate desc, m.midx desc, d.seq desc";

            return strSQL;
        }

        /// <summary>
        /// Any mode; passes only the price, so DataFind.ApplyPriceType keeps whatever it held
        /// before.
        /// </summary>
        private void dataview5_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left) return;            // 더블 클릭시만
            DataRowView dr = dataGrid5.GetRow(dataGrid5.View.FocusedRowHandle) as DataRowView;

            dPrice = GMod.ConvertToDouble(dr["price"].ToString());
            DbObject.ProductTable.DataFind.ApplyPrice = dPrice;

            ucMouseDoubleClicked(this, new PriceFindEventArgs(m_BizMode));
        }

        private void dataGrid5_MouseLeave(object sender, MouseEventArgs e)
        {
            dataGrid5.MjSaveLayout();
        }

        /// <summary>
        /// Saves dataGrid5's layout when the current row changes, like the other grids.
        /// </summary>
        private void dataGrid5_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            dataGrid5.MjSaveLayout();
        }
    }
}
