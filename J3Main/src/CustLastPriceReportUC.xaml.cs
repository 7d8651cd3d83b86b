/*
 * Builds a report of the most recent price, quantity and, optionally, box price for each product
 * and customer pair dealt within a date range, from either the sale or the buy slip tables. On
 * load, the grid, the customer and product search boxes and the saved employee-filter choice are
 * set up. A query first groups slip lines by product and customer to get each pair's last deal
 * date, then runs a second query per row to copy in the price and quantity of the newest matching
 * line. Search boxes and the employee-type combo trigger queries through the query button, and the
 * buy/sale radios update the customer search mode through the shared m_parm_cust object. Closing
 * saves the form settings and the grid layout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using DevExpress.Xpf.Grid;

namespace J3Main {
    /// <summary>
    /// CustLastPriceReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class CustLastPriceReportUC {
        /// <summary>명세 구분(slip_type)의 견적 명세: 이 판의 매출/매입 명세 구분(SaleType)에는 견적이 없어 어느 명세도 빠지지 않는다.</summary>
        enum DataSlipType : sbyte { W_ESTIMATE = -1 }


        #region 생성자 및 해제

        private IConfigManager m_cfgForm; // 윈도우 폼 설정 객체
        private IConfigManager m_cfgGrid; // 그리드 설정 객체
        /// <summary>
        /// Holds the last query result bound to the grid; it is replaced on every query, and its
        /// price, qty and box_price columns exist only in memory.
        /// </summary>
        private DataTable m_dtTable;
        private CustomersFindWindow.Params m_parm_cust; // 매입/매출 시 구분을 할 수 있도록..

        /// <summary>
        /// Both configs are read here so that m_cfgForm is ready when Loaded calls LoadedCommon;
        /// the grid config is keyed on the form config's ID, so it must be read second.
        /// </summary>
        public CustLastPriceReportUC()
        {
            this.InitializeComponent();

            // 윈도우이름, 폼번호
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // config_grid에 행에 생성된 FORM_ID, USER_ID
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

        }

        #endregion

        #region 화면 이벤트


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 컨트롤 초기화
            if (!this.InitControls()) {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// Returns false only when LoadedCommon fails, and the caller then closes the window;
        /// everything else always runs and returns true.
        /// </summary>
        private bool InitControls()
        {
            if (!this.LoadedCommon(m_cfgForm)) { return false; }

            this.InitSpread();

            rdoSale.IsChecked = true;
            termDate.ToDay();

            // m_parm_cust is created after rdoSale is checked, so BizMode starts as SALE;
            // rdo_Click later changes this same object instead of assigning a new one to
            // fbCustomers.
            m_parm_cust = new CustomersFindWindow.Params(""); // 매입/매출 시 구분을 할 수 있도록..

            m_parm_cust.BizMode = rdoBuy.IsChecked == true ? BizMode.BUY : BizMode.SALE;
            m_parm_cust.IsAllowMultiSelect = true; // 여러건선택 가능 여부 
            fbCustomers.Parms = m_parm_cust;

            // The first PC setting takes precedence over the second: if it is True,
            // ProductDalvazoFindWindow is used whatever the second says; if both are False (the
            // defaults), ProductFindWindow is used; only first False and second True gives
            // ProductInformalFindWindow.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                ProductDalvazoFindWindow.Params parm_prd = new ProductDalvazoFindWindow.Params("");
                parm_prd.IsAllowMultiSelect = true;
                parm_prd.IsMultiQtyView = false; // 1이면 여러건조회 분홍색 중복제거
                fbProduct.Parms = parm_prd;
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                ProductFindWindow.Params parm_prd = new ProductFindWindow.Params("");
                parm_prd.IsAllowMultiSelect = true;
                parm_prd.IsMultiQtyView = false; // 1이면 여러건조회 분홍색 중복제거
                fbProduct.Parms = parm_prd;
            }
            else
            {
                ProductInformalFindWindow.Params parm_prd = new ProductInformalFindWindow.Params("");
                parm_prd.IsAllowMultiSelect = true;
                parm_prd.IsMultiQtyView = false; // 1이면 여러건조회 분홍색 중복제거
                fbProduct.Parms = parm_prd;
            }


            // The employee charge panel is made visible only for these two database users; for any
            // other user it keeps the visibility set in XAML.
            if (GVar.Db.DbUser == "cyridex" || GVar.Db.DbUser == "dalvalia") { dpChargeCode.Visibility = Visibility.Visible; }

            // 설정파일에서 마지막 조회조건 가져와서 세팅
            List<KeyValuePair<int, string>> comboUserTypeSource = new List<KeyValuePair<int, string>>();
            // Keys 0 and 1 match the SelectedIndex branches in RefreshSheet: 0 filters on
            // c.charge_code and 1 on c.charge_code2.
            comboUserTypeSource.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05645));
            comboUserTypeSource.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05646));
            CmbUserType.ItemsSource = comboUserTypeSource;
  
            // Restores the index saved by CmbUserType_SelectionChanged, defaulting to 0. This
            // first selection removes no items, so the handler neither re-saves it nor runs a
            // query.
            this.CmbUserType.SelectedIndex = int.Parse(m_cfgForm.GetValue("CmbUserType", "0").ToString());

            return true;
        }

        /// <summary>
        /// Price and quantity columns use the configured decimal counts. box_price is hidden unless
        /// the add-on is on, matching RefreshSheet, which adds that column only in the same case.
        /// </summary>
        private void InitSpread()
        {
            this.dataGrid.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

            dataGrid.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false, true);
            dataGrid.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);

            if (!GVar.ConfigDB.AddonBoxPrice)
                dataGrid.SetColumnHidden("box_price", true);
            else
            {
                dataGrid.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum, false, false, true);
                dataGrid.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;
            }
        }

        /// <summary>
        /// The authority check runs after rendering; without view or use authority the window
        /// closes at once.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                this.Close();
                return;
            }
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Form settings are saved first, then the grid layout.
            ClosingCommon(m_cfgForm);

            // 그리드 설정값 저장(칼럼위치, 칼럼크기, 필터 등)
            dataGrid.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each shortcut fires only with no modifier key held, so for example Shift+F5 is not
            // handled here and passes on.
            switch (e.Key)
            {
                case Key.Escape:       // 닫기
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:             // 조회
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F7:             // 인쇄
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:             // 엑셀
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;

            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshSheet();
        }

        /// <summary>
        /// Works in two phases: one grouped query returns one row per product and customer with its
        /// last deal date, then one query per row fills the added price and qty columns.
        /// </summary>
        private void RefreshSheet()
        {
            string sql = string.Empty;
            string strMasterTable = string.Empty;
            string strDetailTable = string.Empty;
            
            // Anything other than the buy radio being checked selects the sale tables.
            if (rdoBuy.IsChecked == true)
            {
                strMasterTable = "buy_m";
                strDetailTable = "buy_d";
            }
            else
            {
                strMasterTable = "sale_m";
                strDetailTable = "sale_d";
            }

            sql = "";

            // Grouping by product and customer with MAX(a.dealdate) gives one row per pair
            // carrying that pair's latest deal date in the range.
            sql = "SELECT p.code1 AS pcode1, b.pcode, p.pce_bcode1, b.pname, b.pnorm";
            sql += ", a.ccode, c.comp_name, c.comp_alias, p.code2 AS pcode2, MAX(a.dealdate) AS lastdate";
            sql += ", p.unit";
            sql += string.Format(" FROM ((({0} AS a INNER JOIN {1} AS b ON a.midx = b.midx)", strMasterTable, strDetailTable);
            sql += " INNER JOIN customers AS c ON a.ccode = c.code)";
            sql += " INNER JOIN product_m AS p ON b.pcode = p.code)";
            sql += " WHERE b.slip_type <> " + (sbyte)DataSlipType.W_ESTIMATE;
            // Both ends of the range are formatted as yyyy-MM-dd, and BETWEEN includes both dates.
            sql += string.Format(" AND a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", termDate.Text1, termDate.Text2);

            // A multi-select result is appended right after c.code as it stands, so it must supply
            // its own operator; a single code is used only when no multi result exists.
            if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
            {
                if (!fbCustomers.Code.Equals(string.Empty) && fbCustomers.Code != null)
                {
                    sql += string.Format(" AND c.code = {0}", fbCustomers.Code);
                }
            }
            else
            {
                sql += string.Format(" AND c.code {0}", fbCustomers.ResultMutiCode);
            }

            // Product filter priority: the multi-select result, then a single code greater than
            // zero, then an exact LIKE on the typed name with single quotes doubled. No wildcards
            // are added, so "abc" matches only "abc" unless the user types something like "ab%".
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sql = sql + " AND b.pcode = " + fbProduct.Code;
                }
                else if (fbProduct.Text != string.Empty)
                {
                    sql = sql + " AND b.pname LIKE '" + fbProduct.Text.Replace("'", "''") + "'";
                }
            }
            else
            {
                sql += string.Format(" AND b.pcode  {0}", fbProduct.ResultMutiCode);
            }

            // The combo decides which customer charge column the chosen employee filters on; with
            // no employee chosen, no filter is added.
            if (this.CmbUserType.SelectedIndex == 0)
            {
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                {
                    sql += string.Format(" AND c.charge_code = {0}", fbEmployees.Code);
                }
            }
            else if (this.CmbUserType.SelectedIndex == 1)
            {
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                {
                    sql += string.Format(" AND c.charge_code2 = {0}", fbEmployees.Code);
                }
            }

            // Every non-aggregated selected column appears here, so each result row is one
            // distinct product and customer combination.
            sql += " GROUP BY b.pcode, p.pce_bcode1, b.pname, b.pnorm, a.ccode, p.code2, c.comp_name, c.comp_alias, p.unit, p.code1";
            sql += " ORDER BY b.pname, p.pce_bcode1, b.pnorm, b.pcode, c.comp_name, c.comp_alias, a.ccode";

            m_dtTable = GVar.Db.GetDataTable(sql, true);

            DataColumn dcolumn;

            // These columns are added after loading and stay DBNull until the loop below fills
            // them.
            dcolumn = new DataColumn("price", typeof(Double));
            m_dtTable.Columns.Add(dcolumn);

            dcolumn = new DataColumn("qty", typeof(Double));
            m_dtTable.Columns.Add(dcolumn);
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                dcolumn = new DataColumn("box_price", typeof(Double));
                m_dtTable.Columns.Add(dcolumn);
            }

            // Each row is re-queried with the same table pair, date range and slip-type exclusion,
            // narrowed to that row's pcode and ccode.
            foreach (DataRow row in m_dtTable.Rows)
            {
                sql = "";
                sql = " SELECT b.price, b.qty";
                if (GVar.ConfigDB.AddonBoxPrice)
                    sql += ", b.box_price";
                sql += string.Format(" FROM {0} AS a INNER JOIN {1} AS b ON a.midx = b.midx", strMasterTable, strDetailTable);
                sql += string.Format(" WHERE a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", termDate.Text1, termDate.Text2);
                sql += " AND b.slip_type <> " + (sbyte)DataSlipType.W_ESTIMATE;
                sql += string.Format(" AND b.pcode = {0}", row["pcode"]);
                sql += string.Format(" AND a.ccode = {0}", row["ccode"]);
                // Row 0 is chosen by highest midx and then highest seq within the range, not by
                // dealdate.
                sql += " ORDER BY b.midx DESC, b.seq DESC";

                DataTable dtTable = GVar.Db.GetDataTable(sql, true);

                // When the per-row query returns nothing, price, qty and box_price stay DBNull.
                if (dtTable != null && dtTable.Rows.Count > 0)
                {
                    row["price"] = dtTable.Rows[0]["price"];
                    row["qty"] = dtTable.Rows[0]["qty"];
                    if (GVar.ConfigDB.AddonBoxPrice)
                        row["box_price"] = dtTable.Rows[0]["box_price"];
                }
            }

            dataGrid.ItemsSource = m_dtTable;

            // An empty result is still bound to the grid, then a floating message reports that no
            // rows were found.
            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }

            dataGrid.View.Focus();
        }

        /// <summary>
        /// Printing needs the print permission; the header's centre text shows the queried date
        /// range.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent printContent = new MjDataGridPrintContent();
            printContent.Header.Title = this.Title;
            printContent.Header.LeftText = GVar.LoginUser.OfficeName;
            printContent.Header.CenterText = string.Format(Properties.Resources.Str04019, termDate.Text1, termDate.Text2);

            this.dataGrid.PrintDialog(printContent, false, null);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid, false, "", false, false, false, true, false, false, "", "", false, null, false);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Shared handler: it queries only after a successful find.
        /// </summary>
        private void findbox_AfterFind(object sender, bool succ)
        {
            if (!succ) return;

            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Clears the grid after a product search, so that no old result is shown against the new
        /// product choice until the user queries again.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            dataGrid.ItemsSource = null;
        }

        /// <summary>
        /// Re-reads the search-window settings on each focus and swaps Params when the current
        /// object's type does not match them. The type is told apart by comparing ToString(), which
        /// here yields the full nested type name.
        /// </summary>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductDalvazoFindWindow.Params parm_prd = new ProductDalvazoFindWindow.Params("");
                    parm_prd.IsAllowMultiSelect = true;
                    parm_prd.IsMultiQtyView = false;
                    fbProduct.Parms = parm_prd;
                }
            }
            else
            {
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
                {
                    if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                    {
                        ProductFindWindow.Params parm_prd = new ProductFindWindow.Params("");
                        parm_prd.IsAllowMultiSelect = true;
                        parm_prd.IsMultiQtyView = false;
                        fbProduct.Parms = parm_prd;
                    }
                }
                else
                {
                    if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                    {
                        ProductInformalFindWindow.Params parm_prd = new ProductInformalFindWindow.Params("");
                        parm_prd.IsAllowMultiSelect = true;
                        parm_prd.IsMultiQtyView = false;
                        fbProduct.Parms = parm_prd;
                    }
                }
            }
        }

        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            
        }

        /// <summary>
        /// Keeps the customer search mode in step with the buy/sale radios by changing the object
        /// fbCustomers already holds.
        /// </summary>
        private void rdo_Click(object sender, RoutedEventArgs e)
        {
            m_parm_cust.BizMode = rdoBuy.IsChecked == true ? BizMode.BUY : BizMode.SALE;
        }

        private void CmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changes with no removed item, such as the first selection at load, are ignored, so
            // only user changes are saved and re-queried.
            if (e.RemovedItems.Count == 0) return;

            // 설정파일에 조회조건 입력
            m_cfgForm.SetValue("CmbUserType", this.CmbUserType.SelectedIndex.ToString());

            // A new query is needed only when an employee is chosen, because otherwise the combo
            // adds no filter.
            if (fbEmployees.Code != string.Empty)
            {
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        /// <summary>
        /// Queries after every employee search, whether or not it succeeded.
        /// </summary>
        private void fbEmployees_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        #endregion
    }
}
