/*
 * Shows one customer's pricing conditions in four read-only grids: per-category discounts, special
 * prices, special discounts and multi-level buy/sell prices. It also shows a header of customer
 * details. Picking a customer, or pressing Query, runs RefreshData, which loads the customer row
 * first. That row sets m_iOcode and the two multi-price sequence numbers, which the multi-price
 * query then reads, so the customer must always load before RefreshData_Mutil. Picking a product
 * only re-runs the three product-filtered queries, using those stored values. Multi-price rows are
 * post-processed in memory by SetMutilPrice and CalcPrice, which fill the display-only columns the
 * SQL returns as placeholders.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;

using MjLib;
using MjWpfForms;
using MjWpfControls;

using J3Main.DbObject;
using J3Main.Modules;

using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;


namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class CustPriceConditionUC : MdiChildCommon
    {
        /// <summary>
        /// Holds at most the one customer row read by RefreshData_Cust; the header text boxes and
        /// the three int fields below are filled from it.
        /// </summary>
        DataTable m_dtTable_Cust        = null;
        /// <summary>
        /// Category discount rows for the selected customer, bound to dataGrid_CD; replaced and
        /// disposed on every refresh.
        /// </summary>
        DataTable m_dtTable_Category_Dc = null;
        /// <summary>
        /// Special-price rows for the customer, optionally narrowed by the product finder, bound to
        /// dataGrid_SP.
        /// </summary>
        DataTable m_dtTable_Special_P   = null;
        /// <summary>
        /// Special-discount rows, built like the special-price table but with a dc column instead
        /// of price, bound to dataGrid_SD.
        /// </summary>
        DataTable m_dtTable_Special_D   = null;
        /// <summary>
        /// One merged row per product with buy and sell multi-price data side by side, bound to
        /// dataGrid_MP; SetMutilPrice edits its rows in place after loading.
        /// </summary>
        DataTable m_dtTable_Mutil_P     = null;

        /// <summary>
        /// Per-user form settings; expander states are saved into it, and its ID keys both the grid
        /// layout config and the find-setup config.
        /// </summary>
        private IConfigManager  m_cfgForm       = null;
        private IConfigManager  m_cfgGrid       = null;

        /// <summary>
        /// Created once in the constructor and closed in Window_Closing.
        /// </summary>
        private FindSetupWindow m_FindSetupWindow = null;

        /// <summary>
        /// Office code of the loaded customer, used to join product_d in the multi-price query; -1
        /// means no customer is loaded.
        /// </summary>
        private int m_iOcode = -1;
        /// <summary>
        /// Multi-price sequence numbers from the customer's buy_price_no and sale_price_no; they
        /// pick which multi_price rows are shown, and both are -1 after ClearLoadData.
        /// </summary>
        private int m_iMutilSeq_Buy = -1;
        private int m_iMutilSeq_Sale = -1;

        /// <summary>
        /// The grid config and find-setup config are both keyed by m_cfgForm.GetID(), so the form
        /// config has to be fetched first.
        /// </summary>
        public CustPriceConditionUC()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID(), 1));
        }

        /// <summary>
        /// When the common load step fails, the form closes before any grid is set up.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }
            // Grids are styled before anything can bind data to them, since later queries only
            // replace ItemsSource.
            InitSpread();

            // Expander states are stored as "True"/"False" strings, and a missing key defaults to
            // expanded.
            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", true.ToString()));
            expander2.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander2", true.ToString()));
            expander3.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander3", true.ToString()));

            // Chooses one of three product finder dialogs from PC-level flags; the first flag wins
            // over the second. Every variant allows multi-select, which is what can fill
            // fbProduct.ResultMutiCode for the queries below.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params ProductSetupParams = new ProductDalvazoFindWindow.Params("");
                ProductSetupParams.IsAllowMultiSelect = true;
                ProductSetupParams.IsMultiQtyView = false;
                fbProduct.Parms = ProductSetupParams;
            }
            else
            {
                // With the second flag false, the full product finder is used; when it is true,
                // the informal finder is used.
                if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {
                    ProductFindWindow.Params ProductSetupParams = new ProductFindWindow.Params("");
                    ProductSetupParams.IsAllowMultiSelect = true;
                    ProductSetupParams.IsMultiQtyView = false;
                    fbProduct.Parms = ProductSetupParams;
                }
                else
                {
                    ProductInformalFindWindow.Params ProductSetupParams = new ProductInformalFindWindow.Params("");
                    ProductSetupParams.IsAllowMultiSelect = true;
                    ProductSetupParams.IsMultiQtyView = false;
                    fbProduct.Parms = ProductSetupParams;
                }
            }

            // Only the multi-sheet export button is shown; the single export button is hidden but
            // can still be triggered through PerformClick from F8.
            btnExcelMultySheet.Visibility = System.Windows.Visibility.Visible;
            btnExcel.Visibility = System.Windows.Visibility.Collapsed;

            // For this one database user, the visible multi-sheet button is rewired to the
            // per-grid export handler instead.
            if (GVar.Db.DbUser == "partner444")
            {
                btnExcelMultySheet.Click -= new RoutedEventHandler(btnExcelMultySheet_Click);
                btnExcelMultySheet.Click += new RoutedEventHandler(btnExcel_Click);
            }
        }

        /// <summary>
        /// Styles all four grids. Users without the buy-price permission then lose the buyprice
        /// column in the three product grids; it is hidden and also removed from the column
        /// chooser, so it cannot be turned back on.
        /// </summary>
        private void InitSpread()
        {
            InitSpread_Category_Dc();
            InitSpread_Special_P();
            InitSpread_Special_D();
            InitSpread_Mutil_P();

            // GetColumnByFieldName is used without a null check, so each of these three grids must
            // define a buyprice column.
            if (GVar.Auth.IsShowBuyPrice == false)
            {
                this.dataGrid_SP.Columns.GetColumnByFieldName("buyprice").Visible = false;
                this.dataGrid_SP.Columns.GetColumnByFieldName("buyprice").ShowInColumnChooser = false;

                this.dataGrid_SD.Columns.GetColumnByFieldName("buyprice").Visible = false;
                this.dataGrid_SD.Columns.GetColumnByFieldName("buyprice").ShowInColumnChooser = false;

                this.dataGrid_MP.Columns.GetColumnByFieldName("buyprice").Visible = false;
                this.dataGrid_MP.Columns.GetColumnByFieldName("buyprice").ShowInColumnChooser = false;
            }
        }

        /// <summary>
        /// The category discount grid only formats dc as a percent with two decimals.
        /// </summary>
        private void InitSpread_Category_Dc()
        {
            dataGrid_CD.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None, true);
            // Two decimal places for the discount rate, independent of the price decimal setting
            // used elsewhere.
            dataGrid_CD.SetColumnTypePercent("dc", 2, true);
        }

        /// <summary>
        /// All price columns use the database-wide price decimal count so they match the rest of
        /// the program.
        /// </summary>
        private void InitSpread_Special_P()
        {
            dataGrid_SP.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None, true);
            dataGrid_SP.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid_SP.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid_SP.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, true);
        }

        private void InitSpread_Special_D()
        {
            dataGrid_SD.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None, true);
            dataGrid_SD.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid_SD.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid_SD.SetColumnTypeNumber("dc", 2, true);
        }

        /// <summary>
        /// Sets up both the buy and the sell halves of the merged multi-price row: the raw stored
        /// value, the computed price and the percent of the base price.
        /// </summary>
        private void InitSpread_Mutil_P()
        {
            dataGrid_MP.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None, true);
            dataGrid_MP.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid_MP.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum, true);

            dataGrid_MP.SetColumnTypeNumber("price_buy", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid_MP.SetColumnTypeNumber("price_cal_buy", GVar.ConfigDB.OptPriceDecNum, true);
            // Percent columns use two decimals, while price columns follow OptPriceDecNum.
            dataGrid_MP.SetColumnTypeNumber("percent_buy", 2, true);

            dataGrid_MP.SetColumnTypeNumber("price_sale", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid_MP.SetColumnTypeNumber("price_cal_sale", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid_MP.SetColumnTypeNumber("percent_sale", 2, true);
        }

        /// <summary>
        /// Access is checked after rendering rather than in the constructor; the window closes when
        /// the user lacks view/use rights.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// Closes the owned find-setup window and saves form settings; of the four grids, only the
        /// category grid's layout is saved here.
        /// </summary>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            m_FindSetupWindow.Close();

            ClosingCommon(m_cfgForm);
            dataGrid_CD.MjSaveLayout();
        }

        /// <summary>
        /// PreviewKeyDown runs before the focused control handles the key. Shortcuts fire only with
        /// no modifier held: F5 queries, F8 exports, Esc closes.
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
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
                default:
                    if (e.Key == Key.Escape && e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Any failed find, or a successful find that leaves the code empty, resets the header and
        /// empties all five tables. Tables still null, because nothing was loaded yet, are skipped.
        /// </summary>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            if (succ)
            {
                string code = fbCustomers.Code;

                // An empty code after a successful find means the customer box was cleared, so
                // this is treated like a failed find.
                if (code == null
                    || code == "")
                {
                    ClearLoadData();

                    if(m_dtTable_Cust != null)
                        m_dtTable_Cust.Clear();
                    
                    if(m_dtTable_Category_Dc != null)
                        m_dtTable_Category_Dc.Clear();

                    if(m_dtTable_Special_P != null)
                        m_dtTable_Special_P.Clear();

                    if(m_dtTable_Special_D != null)
                        m_dtTable_Special_D.Clear();

                    if(m_dtTable_Mutil_P != null)
                        m_dtTable_Mutil_P.Clear();

                    return;
                }
                RefreshData();
            }
            else
            {
                // A failed find clears the same state as an empty code.
                ClearLoadData();

                if (m_dtTable_Cust != null)
                    m_dtTable_Cust.Clear();
                    
                if(m_dtTable_Category_Dc != null)
                    m_dtTable_Category_Dc.Clear();

                if(m_dtTable_Special_P != null)
                    m_dtTable_Special_P.Clear();

                if(m_dtTable_Special_D != null)
                    m_dtTable_Special_D.Clear();

                if(m_dtTable_Mutil_P != null)
                    m_dtTable_Mutil_P.Clear();
            }
        }

        /// <summary>
        /// Re-filters only the three product-dependent grids. The customer header and category
        /// discounts do not depend on the product.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // No customer means no query at all. The multi-price query then reuses m_iOcode and
            // the sequence numbers left by the last RefreshData_Cust.
            if (fbCustomers.Code == null
                || fbCustomers.Code == "")
                return;

            RefreshData_Special_P();
            RefreshData_Special_D();
            RefreshData_Mutil();
        }

        /// <summary>
        /// Resets the header fields and the three customer-derived ints to their "nothing loaded"
        /// values. Discount rates show "0" rather than blank.
        /// </summary>
        private void ClearLoadData()
        {
            txtCode1.Text = "";
            txtCode2.Text = "";
            txtCompName.Text = "";
            txtCompAlias.Text = "";
            txtBiztype.Text = "";
            txtOffice.Text = "";
            txtVattype.Text = "";
            txtBuyDcrate.Text = "0";
            txtBuyMutilSeq.Text = "";
            txtSaleDcrate.Text = "0";
            txtSaleMutilSeq.Text = "";

            m_iOcode = -1;
            m_iMutilSeq_Buy = -1;
            m_iMutilSeq_Sale = -1;

            // With no customer, the panels take the sale colour scheme (case 1 of
            // SetDocumentBack).
            SetDocumentBack(1);
        }

        /// <summary>
        /// With no customer, pressing Query clears everything and shows a message, and no query
        /// runs. Otherwise it behaves like selecting the customer.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            if (fbCustomers.Code == null
                || fbCustomers.Code == "")
            {
                ClearLoadData();

                if(m_dtTable_Cust != null)
                    m_dtTable_Cust.Clear();
                    
                if(m_dtTable_Category_Dc != null)
                    m_dtTable_Category_Dc.Clear();

                if(m_dtTable_Special_P != null)
                    m_dtTable_Special_P.Clear();

                if(m_dtTable_Special_D != null)
                    m_dtTable_Special_D.Clear();

                if(m_dtTable_Mutil_P != null)
                    m_dtTable_Mutil_P.Clear();

                // The message and caption texts come from the project resources.
                MessageBox.Show(J3Main.Properties.Resources.Str05373, J3Main.Properties.Resources.Str01055);
                return;
            }
            RefreshData();
        }

        /// <summary>
        /// Exports each grid to its own file, in this order: category, multi-price, special price,
        /// special discount. Each title is the customer text plus a bracketed section label.
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid_CD, _bTitleYn: true, _sTitleMsg: this.fbCustomers.Text + " [소분류별 할인]");
            GMod.ExportToExcel(dataGrid_MP, _bTitleYn: true, _sTitleMsg: this.fbCustomers.Text + " [다중단가]");
            GMod.ExportToExcel(dataGrid_SP, _bTitleYn: true, _sTitleMsg: this.fbCustomers.Text + " [특별단가]");
            GMod.ExportToExcel(dataGrid_SD, _bTitleYn: true, _sTitleMsg: this.fbCustomers.Text + " [특별할인]");
        }

        /// <summary>
        /// Order matters: RefreshData_Cust sets m_iOcode and the multi-price sequence numbers that
        /// RefreshData_Mutil puts into its SQL.
        /// </summary>
        private void RefreshData()
        {
            RefreshData_Cust();
            RefreshData_Category_Dc();
            RefreshData_Special_P();
            RefreshData_Special_D();
            RefreshData_Mutil();
        }

        /// <summary>
        /// Prepares free text for placement inside a single-quoted SQL literal. Null is returned as
        /// null.
        /// </summary>
        private static string EscapeSqlText(string text)
        {
            if (text == null)
                return text;

            // Backslashes are doubled first, so the backslashes added for quotes are not doubled
            // again. Example: O'Neil becomes O''Neil.
            return text.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Loads the selected customer joined to its office and fills the header. The SQL turns
        /// biztype and vattype codes into display names, so the UI shows bizname/vatname directly.
        /// If no row comes back, the previous header values stay in place.
        /// </summary>
        private void RefreshData_Cust()
        {
            string strSql = string.Empty;

            strSql = "";
            strSql += " SELECT ";
            strSql += " a.code, a.code1, a.code2,  ";
            strSql += " a.comp_name, a.comp_alias,  ";
            strSql += " a.biztype, ";
            // biztype 0 is buy-only, 1 is sale-only, and anything else is treated as both; the
            // visibility branch below follows the same split.
            strSql += " case when a.biztype = 0 then '매입처' when a.biztype = 1 then '매출처' else '매입/매출처' end bizname, ";
            strSql += " b.comp_name as officename,  ";
            strSql += " a.vattype, ";
            strSql += " case when a.vattype = 0 then '계산안함'  ";
            strSql += " when a.vattype = 1 then '부가세포함'  ";
            strSql += " when a.vattype = 2 then '부가세별도'  ";
            strSql += " when a.vattype = 3 then '영세율' end vatname, ";
            strSql += " a.buy_dcrate, a.sale_dcrate, a.ocode, a.buy_price_no, a.sale_price_no, a.biztype";
            strSql += " FROM customers AS a ";
            strSql += " INNER JOIN offices AS b ON a.ocode = b.code ";
            strSql += " where ";
            // fbCustomers.Code is put straight into the SQL as a numeric literal.
            strSql += " a.code = " + this.fbCustomers.Code;

            // The old table is disposed before being replaced; the grid-less customer table is
            // only read through its first row.
            if (m_dtTable_Cust != null)
                m_dtTable_Cust.Dispose();

            m_dtTable_Cust = GVar.Db.GetDataTable(strSql, true, false);

            // Only the first row is used; the office inner join means a customer whose office is
            // missing returns no row.
            if (m_dtTable_Cust.Rows.Count > 0)
            {
                // A buy-only customer sees only the buy group and the buy colours; sale-only sees
                // the sale group; both shows both groups with the combined colours.
                if (int.Parse(m_dtTable_Cust.Rows[0]["biztype"].ToString()) == 0)
                {
                    GrpBuy.Visibility = System.Windows.Visibility.Visible;
                    GrpSale.Visibility = System.Windows.Visibility.Collapsed;
                    SetDocumentBack(0);
                }
                else if (int.Parse(m_dtTable_Cust.Rows[0]["biztype"].ToString()) == 1)
                {
                    GrpBuy.Visibility = System.Windows.Visibility.Collapsed;
                    GrpSale.Visibility = System.Windows.Visibility.Visible;
                    SetDocumentBack(1);
                }
                else
                {
                    GrpBuy.Visibility = System.Windows.Visibility.Visible;
                    GrpSale.Visibility = System.Windows.Visibility.Visible;
                    SetDocumentBack(2);
                }

                txtCode1.Text = m_dtTable_Cust.Rows[0]["code1"].ToString();
                txtCode2.Text = m_dtTable_Cust.Rows[0]["code2"].ToString();
                txtCompName.Text = m_dtTable_Cust.Rows[0]["comp_name"].ToString();
                txtCompAlias.Text = m_dtTable_Cust.Rows[0]["comp_alias"].ToString();
                txtBiztype.Text = m_dtTable_Cust.Rows[0]["bizname"].ToString();
                txtOffice.Text = m_dtTable_Cust.Rows[0]["officename"].ToString();
                txtVattype.Text = m_dtTable_Cust.Rows[0]["vatname"].ToString();
                // Numeric codes are read by parsing their string form, so a null column would make
                // int.Parse throw.
                m_iOcode = int.Parse(m_dtTable_Cust.Rows[0]["ocode"].ToString());
                txtBuyDcrate.Text = m_dtTable_Cust.Rows[0]["buy_dcrate"].ToString();
                txtSaleDcrate.Text = m_dtTable_Cust.Rows[0]["sale_dcrate"].ToString();
                // These sequence numbers choose the multi_price rows in RefreshData_Mutil, and
                // their names are shown next to the discount rates.
                m_iMutilSeq_Buy = int.Parse(m_dtTable_Cust.Rows[0]["buy_price_no"].ToString());
                m_iMutilSeq_Sale = int.Parse(m_dtTable_Cust.Rows[0]["sale_price_no"].ToString());

                // Turns the sequence number into its display name for each side.
                txtBuyMutilSeq.Text = MultpriceTable.GetMultiPriceName(BizMode.BUY, m_iMutilSeq_Buy);
                txtSaleMutilSeq.Text = MultpriceTable.GetMultiPriceName(BizMode.SALE, m_iMutilSeq_Sale);
            }
        }

        /// <summary>
        /// Loads the customer's discount per product category, ordered by category code, and
        /// rebinds the grid to the new table.
        /// </summary>
        private void RefreshData_Category_Dc()
        {
            string strSql = string.Empty;
            strSql = "";
            strSql += " select ";
            strSql += " a.prod_cate_code, b.name, a.dc, a.remarks ";
            strSql += " from ";
            strSql += " product_category_dc as a ";
            strSql += " inner join product_category as b on a.prod_cate_code = b.code ";
            strSql += " where ";
            // ccode is left unqualified; of the two joined tables it is read from
            // product_category_dc.
            strSql += " ccode = " + fbCustomers.Code;
            strSql += " order by a.prod_cate_code ";

            if (m_dtTable_Category_Dc != null)
                m_dtTable_Category_Dc.Dispose();
                
            m_dtTable_Category_Dc = GVar.Db.GetDataTable(strSql, true, false);
            dataGrid_CD.ItemsSource = m_dtTable_Category_Dc;
        }

        /// <summary>
        /// Loads the customer's special prices, with the stock buy/sell prices from product_d for
        /// the customer's own office, so each special price appears next to the normal prices.
        /// </summary>
        private void RefreshData_Special_P()
        {
            string strSql = string.Empty;
            strSql = "";
            strSql += " select ";
            strSql += " p.code1, p.code2, p.name, p.norm, p.pce_bcode1, ";
            strSql += " d.buyprice, d.saleprice, a.start_date, a.end_date, a.price ";
            strSql += " from  ";
            strSql += " special_price as a ";
            strSql += " inner join customers as b on a.ccode = b.code ";
            strSql += " inner join product_m as p on p.code = a.pcode ";
            // Joining product_d on the customer's ocode means a product with no product_d row for
            // that office drops out of the result.
            strSql += " inner join product_d as d on p.code = d.pcode and b.ocode = d.ocode ";
            strSql += " where ";
            strSql += " a.ccode = " + fbCustomers.Code;

            // Product filter precedence: a multi-selection from the finder comes first, then a
            // single positive product code, then a name match on the typed text; with all empty,
            // every product is shown.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                // A non-empty Code is parsed as an int, so it must be numeric. A code of 0 or
                // below falls through to the name filter.
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    strSql += " AND a.pcode = " + fbProduct.Code;
                else if (fbProduct.Text != string.Empty)
                    strSql += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
            }
            else
            {
                // ResultMutiCode is appended right after "a.pcode", so it has to supply both the
                // comparison operator and its operand.
                strSql += string.Format(" AND a.pcode  {0}", fbProduct.ResultMutiCode);
            }

            // The name match adds no wildcards, so the text matches a whole name unless the user
            // typed LIKE wildcards.
            strSql += " ORDER BY p.code";

            if (m_dtTable_Special_P != null)
                m_dtTable_Special_P.Dispose();
                
            m_dtTable_Special_P = GVar.Db.GetDataTable(strSql, true, false);
            dataGrid_SP.ItemsSource = m_dtTable_Special_P;
        }

        /// <summary>
        /// Same query shape and product filter as RefreshData_Special_P, but it reads special_dc
        /// and returns a discount rate in place of a fixed price.
        /// </summary>
        private void RefreshData_Special_D()
        {
            string strSql = string.Empty;
            strSql = "";
            strSql += " select ";
            strSql += " p.code1, p.code2, p.name, p.norm, p.pce_bcode1, ";
            strSql += " d.buyprice, d.saleprice, a.start_date, a.end_date, a.dc ";
            strSql += " from  ";
            strSql += " special_dc as a ";
            strSql += " inner join customers as b on a.ccode = b.code ";
            strSql += " inner join product_m as p on p.code = a.pcode ";
            strSql += " inner join product_d as d on p.code = d.pcode and b.ocode = d.ocode ";
            strSql += " where ";
            strSql += " a.ccode = " + fbCustomers.Code;

            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    strSql += " AND a.pcode = " + fbProduct.Code;
                else if (fbProduct.Text != string.Empty)
                    strSql += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
            }
            else
            {
                strSql += string.Format(" AND a.pcode  {0}", fbProduct.ResultMutiCode);
            }

            strSql += " ORDER BY p.code";

            if (m_dtTable_Special_D != null)
                m_dtTable_Special_D.Dispose();

            m_dtTable_Special_D = GVar.Db.GetDataTable(strSql, true, false);
            dataGrid_SD.ItemsSource = m_dtTable_Special_D;
        }

        /// <summary>
        /// Builds one row per product holding both its buy and its sell multi-price entry. The
        /// inner UNION ALL gets the buy entries (biztype 0, buy sequence) and the sell entries
        /// (biztype 1, sell sequence). The middle query copies each entry's type and price into the
        /// side-specific columns and sets the other side to 0. The outer GROUP BY then sums the two
        /// into one row.
        /// </summary>
        private void RefreshData_Mutil()
        {
            string strSql = string.Empty;
            strSql = "";
            strSql += " select ";
            strSql += " a.code1, a.code2, a.name, a.norm, a.pce_bcode1, a.buyprice, a.saleprice, a.baseprice, ";
            // Example: a buy entry with type 1, price 100 and a sell entry with type 2, price 90
            // merge into price_type_buy 1, price_buy 100, price_type_sale 2, price_sale 90. A
            // product with only a buy entry gets 0/0 on the sell side.
            strSql += " sum(a.price_type_buy) as price_type_buy,  ";
            strSql += " sum(a.price_buy) as price_buy,  ";
            // These computed and name columns come back as 0 or '' placeholders so the table has
            // the columns; SetMutilPrice fills them.
            strSql += " 0 as price_cal_buy,  ";
            strSql += " '' as price_type_buy_name, 0 as percent_buy,  ";
            strSql += " sum(a.price_type_sale) as price_type_sale,  ";
            strSql += " sum(a.price_sale) as price_sale,  ";
            strSql += " 0 as price_cal_sale,  ";
            strSql += " '' as price_type_sale_name, 0 as percent_sale ";
            strSql += " from  ";
            strSql += " (  ";
            strSql += " select   ";
            strSql += " a.code1, a.code2, a.name, a.norm, a.pce_bcode1, a.buyprice, a.saleprice, a.baseprice, a.biztype,   ";
            // Moves each entry's type and price into its side's column and puts 0 in the other
            // side's column, so the later SUM over a product adds only real values.
            strSql += " if(a.biztype = 0, a.price_type,0) as price_type_buy,  ";
            strSql += " if(a.biztype = 1 ,a.price_type,0) as price_type_sale, ";
            strSql += " if(a.biztype = 0 ,a.price,0) as price_buy, ";
            strSql += " if(a.biztype = 1 ,a.price,0) as price_sale ";
            strSql += " from  ";
            strSql += " (";
            strSql += " select ";
            strSql += " p.code1, p.code2, p.name, p.norm, p.pce_bcode1, d.buyprice, d.saleprice, d.baseprice, ";
            strSql += " a.biztype, a.price_type, a.price ";
            strSql += " from  ";
            strSql += " ((multi_price as a ";
            strSql += " inner join product_m as p on p.code = a.pcode) ";
            // product_d is joined on the customer's office read earlier (m_iOcode), not on a
            // column of multi_price.
            strSql += " inner join product_d as d on (p.code = d.pcode and d.ocode = " + m_iOcode.ToString() + "))";
            // Only entries belonging to the customer's buy price list are taken.
            strSql += " where a.biztype = 0 and a.seq = " + m_iMutilSeq_Buy.ToString();

            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    strSql += " AND a.pcode = " + fbProduct.Code;
                else if (fbProduct.Text != string.Empty)
                    strSql += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
            }
            else
            {
                strSql += string.Format(" AND a.pcode  {0}", fbProduct.ResultMutiCode);
            }

            // The sell half repeats the buy half with biztype 1 and the sell sequence, including
            // the same product filter, because the filter has to apply to both branches of the
            // union.
            strSql += " union all ";
            strSql += " select ";
            strSql += " p.code1, p.code2, p.name, p.norm, p.pce_bcode1, d.buyprice, d.saleprice, d.baseprice, ";
            strSql += " a.biztype, a.price_type, a.price ";
            strSql += " from  ";
            strSql += " ((multi_price as a ";
            strSql += " inner join product_m as p on p.code = a.pcode) ";
            strSql += " inner join product_d as d on (p.code = d.pcode and d.ocode = " + m_iOcode.ToString() + "))";
            // Only entries belonging to the customer's sell price list are taken.
            strSql += " where a.biztype = 1 and a.seq = " + m_iMutilSeq_Sale.ToString();

            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    strSql += " AND a.pcode = " + fbProduct.Code;
                else if (fbProduct.Text != string.Empty)
                    strSql += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
            }
            else
            {
                strSql += string.Format(" AND a.pcode  {0}", fbProduct.ResultMutiCode);
            }

            // The grouping keys include the product_d prices, so buy and sell entries merge only
            // when those values are equal for the product.
            strSql += " ) as a) as a ";
            strSql += " group by a.code1, a.code2, a.name, a.norm, a.pce_bcode1, a.buyprice, a.saleprice, a.baseprice";

            if (m_dtTable_Mutil_P != null)
                m_dtTable_Mutil_P.Dispose();

            m_dtTable_Mutil_P = GVar.Db.GetDataTable(strSql, true, false);

            // Derived columns are filled only when there are rows, and the grid is rebound to the
            // new table either way.
            if (m_dtTable_Mutil_P.Rows.Count > 0)
            {
                SetMutilPrice();
            }
            dataGrid_MP.ItemsSource = m_dtTable_Mutil_P;
        }

        /// <summary>
        /// 0 gives the buy scheme, 1 the sale scheme and 2 the combined scheme, applied to all four
        /// panels. Any other value changes nothing.
        /// </summary>
        private void SetDocumentBack(int _iType)
        {
            switch (_iType)
            {
                case 0:                    
                    ControlsUtil.SetDocumentPanelBackground(basePnl, BizMode.BUY);
                    ControlsUtil.SetDocumentPanelBackground(GrpMain, BizMode.BUY);
                    ControlsUtil.SetDocumentPanelBackground(GrpBuy, BizMode.BUY);
                    ControlsUtil.SetDocumentPanelBackground(GrpSale, BizMode.BUY);
                    break;

                case 1:                    
                    ControlsUtil.SetDocumentPanelBackground(basePnl, BizMode.SALE);
                    ControlsUtil.SetDocumentPanelBackground(GrpMain, BizMode.SALE);
                    ControlsUtil.SetDocumentPanelBackground(GrpBuy, BizMode.SALE);
                    ControlsUtil.SetDocumentPanelBackground(GrpSale, BizMode.SALE);
                    break;

                case 2:                    
                    ControlsUtil.SetDocumentPanelBackground(basePnl, BizMode.BOTH);
                    ControlsUtil.SetDocumentPanelBackground(GrpMain, BizMode.BOTH);
                    ControlsUtil.SetDocumentPanelBackground(GrpBuy, BizMode.BOTH);
                    ControlsUtil.SetDocumentPanelBackground(GrpSale, BizMode.BOTH);
                    break;
            }
        }

        /// <summary>
        /// For each merged row, sets the display name of each side's price type, then calls
        /// CalcPrice for buy and then sell. Type codes other than 0, 1 and 2 keep the empty name.
        /// </summary>
        private void SetMutilPrice()
        {
            for (int i = 0; i < m_dtTable_Mutil_P.Rows.Count; i++)
            {
                DataRow dr = m_dtTable_Mutil_P.Rows[i];

                // Type 0, 1 and 2 map to the three resource labels, and CalcPrice uses the same
                // codes: fixed price, base plus amount, percent of base.
                switch (int.Parse(dr["price_type_buy"].ToString()))
                {
                    case 0:
                        dr["price_type_buy_name"] = J3Main.Properties.Resources.Str01877;
                        break;
                    case 1:
                        dr["price_type_buy_name"] = J3Main.Properties.Resources.Str01883;
                        break;
                    case 2:
                        dr["price_type_buy_name"] = J3Main.Properties.Resources.Str01882;
                        break;
                }
                CalcPrice(BizMode.BUY, dr);

                switch (int.Parse(dr["price_type_sale"].ToString()))
                {
                    case 0:
                        dr["price_type_sale_name"] = J3Main.Properties.Resources.Str01877;
                        break;
                    case 1:
                        dr["price_type_sale_name"] = J3Main.Properties.Resources.Str01883;
                        break;
                    case 2:
                        dr["price_type_sale_name"] = J3Main.Properties.Resources.Str01882;
                        break;
                }
                CalcPrice(BizMode.SALE, dr);
            }

            // AcceptChanges marks the filled-in values as original, so the table has no pending
            // edits after loading.
            m_dtTable_Mutil_P.AcceptChanges();
        }

        /// <summary>
        /// Computes one side of a merged row. It reads the side's type and stored price, then picks
        /// the base price column named by that side's configured base type. It applies the type
        /// rule, optionally rounds to a configured unit, and writes the computed price and its
        /// percent of the base back into the row.
        /// </summary>
        private void CalcPrice(BizMode _bizMode, DataRow _nRow)
        {
            int iType = 0;
            double dPrice = 0;
            double dCalcPrice;
            double dPricebase = 0;

            dCalcPrice = 0;
            double dRetPercent = 0;

            if (_bizMode == BizMode.BUY)
            {
                iType = int.Parse(_nRow["price_type_buy"].ToString());
                dPrice = double.Parse(_nRow["price_buy"].ToString());

                // The configured base type chooses among buyprice, saleprice and baseprice; for
                // any other setting the base stays 0.
                switch (GVar.ConfigDB.BuyMultiPriceBaseType.ToString())
                {
                    case "BuyPrice":
                        dPricebase = double.Parse(_nRow["buyprice"].ToString());
                        break;
                    case "SalePrice":
                        dPricebase = double.Parse(_nRow["saleprice"].ToString());
                        break;
                    case "BasePrice":
                        dPricebase = double.Parse(_nRow["baseprice"].ToString());
                        break;
                }
            }
            else if (_bizMode == BizMode.SALE)
            {
                // DataRow resolves column names without regard to case when there is no ambiguity,
                // so "price_type_Sale" reads the price_type_sale column.
                iType = int.Parse(_nRow["price_type_Sale"].ToString());
                dPrice = double.Parse(_nRow["price_Sale"].ToString());

                switch (GVar.ConfigDB.SaleMultiPriceBaseType.ToString())
                {
                    case "BuyPrice":
                        dPricebase = double.Parse(_nRow["buyprice"].ToString());
                        break;
                    case "SalePrice":
                        dPricebase = double.Parse(_nRow["saleprice"].ToString());
                        break;
                    case "BasePrice":
                        dPricebase = double.Parse(_nRow["baseprice"].ToString());
                        break;
                }
            }

            // Type 0 takes the stored price as the final price. Example: price 1500 gives 1500.
            if (iType == 0)
            {
                dCalcPrice = dPrice;
            }
            else if (iType == 1)
            {
                // Type 1 adds the stored amount to the base. Example: base 1000, amount 150 gives
                // 1150.
                dCalcPrice = dPricebase + dPrice;

            }
            else if (iType == 2)
            {
                // Type 2 treats the stored value as a percent of the base, rounded away from zero
                // to the price decimal count. Example: base 2000, value 85 gives 1700.
                dCalcPrice = System.Math.Round((dPricebase * (dPrice / 100)), GVar.ConfigDB.OptPriceDecNum, System.MidpointRounding.AwayFromZero);
            }

            int iVal = 0;
            int iStan = 0;
            int iPos = 0;
            // Two DB settings drive unit rounding: a mode (0 off, 1 round, 2 up, 3 down) and a
            // digit position. Values that do not parse leave both at 0.
            if (int.TryParse(GVar.ConfigDB.GetValue("원단위처리", "0"), out iVal))
            {
                iStan = iVal;
            }
            if (int.TryParse(GVar.ConfigDB.GetValue("원단위자리수", "0"), out iVal))
            {
                iPos = iVal;
            }
            // Fixed prices (type 0) are never unit-rounded; only computed prices are.
            if (iType != 0 && iStan != 0)
            {
                // The unit is 10 raised to |position|+1. Example: position 1 gives a unit of 100,
                // and 1234 becomes 1200 when rounded, 1300 when rounded up, and 1200 when rounded
                // down.
                double dNum = System.Math.Pow(10, (System.Math.Abs(iPos) + 1));
                switch (iStan)
                {
                    case 1:
                        dCalcPrice = System.Math.Round(dCalcPrice / dNum, MidpointRounding.AwayFromZero) * dNum;
                        break;
                    case 2:
                        dCalcPrice = System.Math.Ceiling(dCalcPrice / dNum) * dNum;
                        break;
                    case 3:
                        dCalcPrice = System.Math.Floor(dCalcPrice / dNum) * dNum;
                        break;
                }
            }

            // For type 2 the percent shown is the stored percent itself, before rounding. For the
            // other types it is the final price over the base times 100, e.g. 1150/1000 gives 115.
            // A zero base gives 0 rather than a division.
            if (iType == 2)
                dRetPercent = dPrice;
            else
            {
                if (dPricebase == 0)
                    dRetPercent = 0;
                else
                    dRetPercent = (dCalcPrice / dPricebase) * 100;
            }

            // Results go into the side's calculated-price and percent columns, which the grid
            // formats as prices and as two-decimal numbers.
            if (_bizMode == BizMode.BUY)
            {
                _nRow["price_cal_buy"] = dCalcPrice;
                _nRow["percent_buy"] = dRetPercent;
            }
            else if (_bizMode == BizMode.SALE)
            {
                // As with the reads above, "price_cal_Sale" reaches the price_cal_sale column
                // through case-insensitive lookup.
                _nRow["price_cal_Sale"] = dCalcPrice;
                _nRow["percent_sale"] = dRetPercent;
            }
        }

        /// <summary>
        /// Each expander handler saves its current state as a string, so the next load restores it
        /// in Window_Loaded.
        /// </summary>
        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void expander2_Collapsed(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander2", expander2.IsExpanded.ToString());
        }

        private void expander2_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander2", expander2.IsExpanded.ToString());
        }

        private void expander3_Collapsed(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander3", expander3.IsExpanded.ToString());
        }

        private void expander3_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander3", expander3.IsExpanded.ToString());
        }

        /// <summary>
        /// Exports all four grids as sheets of one workbook, titled with the customer text, but
        /// only when at least one grid has visible rows. Otherwise it shows a two-line message and
        /// exports nothing.
        /// </summary>
        private void btnExcelMultySheet_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid_CD.VisibleRowCount > 0
                    || dataGrid_MP.VisibleRowCount > 0
                    || dataGrid_SP.VisibleRowCount > 0
                    || dataGrid_SD.VisibleRowCount > 0
                )
            {
                // Sheet names pair by position with the grid array below (category, special price,
                // special discount, multi-price), so both lists must keep the same order.
                string[] sheetName = new string[] { "소분류별 할인", "특별단가", "특별할인", "다중단가" };
                GMod.ExportToExcel_Multy(new MjDataGrid[] {
                    dataGrid_CD,
                    dataGrid_SP,
                    dataGrid_SD,
                    dataGrid_MP
                }, sheetName, this.fbCustomers.Text);
            }
            else
            {
                string msg = J3Main.Properties.Resources.Str06702;
                msg += "\n" + J3Main.Properties.Resources.Str06703;

                MessageBox.Show(msg, J3Main.Properties.Resources.Str04134);

                return;
            }
        }
    }
}
