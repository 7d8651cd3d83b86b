/*
 * Builds a one-day order-planning report for one office and storehouse, shown on three tabs: sale
 * lines with stock figures, a per-product view built from sales, and a per-product order sheet
 * that also counts pending sale requests. Refresh_Sheet turns the filter controls into three SQL
 * WHERE fragments and passes them to the query method for the selected tab. Each query fills a
 * DataTable field, adds computed columns, merges per-product stock, open buy orders, open sale
 * orders and moves, then computes an order quantity rounded down to whole packs. Selected rows
 * from the second or third tab can be sent to a buy-order dialog.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using MjLib;
using J3Main.Properties;
using J3Main.DbObject;
using J3Main.Modules;
using MjWpfForms;
using MjWpfControls;
using DevExpress;
using DevExpress.Xpf;
using DevExpress.Xpf.Grid;
using System.Linq;
using System.Windows.Controls;
using System.Collections.Generic;

namespace J3Main
{
    /// <summary>
    /// 발주서출력
    /// </summary>
    /// 
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class LorsarixPinkingOrderReportUC : MdiChildCommon
    {
        /// <summary>
        /// Rows for the first tab, one per sale detail line, so one product can appear on several
        /// rows. Refresh_Sheet1 reassigns it on every query, and may replace it with a filtered
        /// copy.
        /// </summary>
        DataTable m_dtTable_D = null;
        /// <summary>
        /// Shared by the second and third tabs, so it holds whichever of those two was queried
        /// last. ExportToBuyOrder checks this table, and SetAddColumnDataSet2 and
        /// SetAddColumnDataSet3 update its rows after an export.
        /// </summary>
        DataTable m_dtTable_T = null;

        /// <summary>
        /// Per-user form settings. Holds the stock option index and the three checkbox states as
        /// text, and is passed to LoadedCommon, ClosingCommon and the buy-order dialog.
        /// </summary>
        MjLib.IConfigManager m_cfgForm = null;
        /// <summary>
        /// Grid layout settings, keyed by the form settings' ID, shared by all three grids through
        /// SetMjStyle.
        /// </summary>
        MjLib.IConfigManager m_cfgGrid = null;
        /// <summary>
        /// Kept as a field so cmbOffice_SelectionChanged can change its office code and hand the
        /// same object back to the customer picker.
        /// </summary>
        CustomersFindWindow.Params m_parm_cust = null;

        /// <summary>
        /// 발주서출력
        /// </summary>
        public LorsarixPinkingOrderReportUC()
        {
            // Both settings objects are created here, before Window_Loaded, because InitControls
            // and InitSpread read them at once.
            this.InitializeComponent();
            
            // (화면명, 권한타입 : 0 Form, 1 Report, 2 ListLayout)
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // 그리드설정
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        /// <summary>
        /// 화면이 초기화 될때
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When InitControls returns false, which here only happens when LoadedCommon refuses,
            // the screen closes before any query runs.
            if (!InitControls())
            {
                this.Close();
            }
        }

        /// <summary>
        /// 사전 설정 초기화
        /// </summary>
        /// <returns></returns>
        bool InitControls()
        {
            // LoadedCommon must succeed before any combo is filled. Returning false stops all
            // database lookups and makes Window_Loaded close the screen.
            if (!LoadedCommon(m_cfgForm)) { return false; }

            // This single date drives everything that follows: the sales day, previous-day stock
            // (date minus one), the stock-move day, the buy-order date and the sale-request
            // window.
            dtpDate.DateTime = DateTime.Now;

            // 사업장
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // The flag only changes the second argument of the office list. Either way the
                // login user's office is preselected, which matters because the next steps parse
                // cmbOffice.SelectedValue as an int and fail if nothing is selected.
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1),
                    FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0),
                    FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }

            // 거래처
            m_parm_cust = new CustomersFindWindow.Params("");
            // The office combo must already be filled and selected here, because the customer
            // picker is tied to its office code. Sale mode and multi-select let ResultMutiCode
            // carry several customers into the WHERE clause.
            m_parm_cust.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            m_parm_cust.BizMode = BizMode.SALE;
            m_parm_cust.IsAllowMultiSelect = true;
            fbCustomers.Parms = m_parm_cust;

            // 상품
            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                // The PC setting picks which product search window the picker opens.
                // fbProduct_GotFocus checks the same setting again and swaps the parameters if
                // they no longer match.
                ProductFindWindow.Params parm_prod = new ProductFindWindow.Params("");
                parm_prod.IsAllowMultiSelect = true;
                parm_prod.IsMultiQtyView = false;
                fbProduct.Parms = parm_prod;

            }
            else
            {
                ProductInformalFindWindow.Params parm_prod1 = new ProductInformalFindWindow.Params("");
                parm_prod1.IsAllowMultiSelect = true;
                parm_prod1.IsMultiQtyView = false;
                fbProduct.Parms = parm_prod1;
            }
            // 상품군
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1),
                FillComboBoxUtil.TopItemType.ALL, null);
            // 상품대분류
            FillComboBoxUtil.Fill(cmbProductGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), null);
            // 상품중분류
            FillComboBoxUtil.Fill(cmbProductGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), null);
            // 거래처분류
            FillComboBoxUtil.Fill(cmbCustomerCategory, CustomerCategoryTable.GetFillComboBoxData("customer_category"), null);
            // 거래처중분류
            FillComboBoxUtil.Fill(cmbCustomerCategory2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), null);
            // 거래처소분류
            FillComboBoxUtil.Fill(cmbCustomerCategory3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), null);
            // 상품제조사
            FillComboBoxUtil.Fill(cmbProductMaker, ProductCategoryGroupTable.GetFillComboBoxData("product_maker"),
                FillComboBoxUtil.TopItemType.ALL);
            // 창고
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice.SelectedValue.ToString()), ""),
                FillComboBoxUtil.TopItemType.NONE);
            // 재고옵션
            List<KeyValuePair<int, string>> lst = new List<KeyValuePair<int, string>>() { };
            // The list position is the meaning used by the row filters in the Refresh_Sheet
            // methods: 0 means no stock filter, 1 keeps jego_qty <= 0, and 2 keeps jego_qty > 0.
            // Changing the order changes the filters.
            lst.Add(new KeyValuePair<int, string>(0, "전체"));
            lst.Add(new KeyValuePair<int, string>(1, "0 이하"));
            lst.Add(new KeyValuePair<int, string>(2, "0 초과"));
            // The saved index is read back from the form settings as text, so a stored value
            // outside 0 to 2 would not match any entry.
            cmbJego.ItemsSource = lst;
            // 재고옵션 설정값 불러오기
            cmbJego.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbJego", "0"));
            // 재고조정 설정값 불러오기
            if (m_cfgForm.GetValue("chkNoStockEx", true.ToString()) == false.ToString())
            {
                // Checkbox states are stored as bool text. Only the exact text False unchecks the
                // box; a missing key or any other text leaves it checked, because the default is
                // True.
                chkNoStockEx.IsChecked = false;

            }
            else
            {
                chkNoStockEx.IsChecked = true;
            }
            // 주문량0 숨김 설정값 불러오기
            if (m_cfgForm.GetValue("chkOrdqtyZeroHide", true.ToString()) == false.ToString())
            {
                // Same rule: it stays checked unless the stored text is exactly False. When
                // checked, rows with ord_qty <= 0 are dropped after the computation.
                chkOrdqtyZeroHide.IsChecked = false;
            }
            else
            {
                chkOrdqtyZeroHide.IsChecked = true;
            }
            // 매입거래처 값
            CustomersFindWindow.Params parm_cust_buy = new CustomersFindWindow.Params("");
            // The purchase-side supplier picker is tied to the office chosen at load time. Its
            // code becomes an equality filter on pd.cust_buy_code_d in all three WHERE fragments.
            parm_cust_buy.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            parm_cust_buy.BizMode = BizMode.BUY;
            fbCustomersBuy.Parms = parm_cust_buy;
            // 본사발주량0 숨김 설정값 불러오기
            if (m_cfgForm.GetValue("chkHeadjqtyZeroHide", true.ToString()) == false.ToString())
            {
                // Same stored-text rule. This box only adds conditions to the third fragment, so
                // it affects only the order-sheet tab.
                chkHeadjqtyZeroHide.IsChecked = false;
            }
            else
            {
                chkHeadjqtyZeroHide.IsChecked = true;
            }

            // 스프레드 초기화
            InitSpread();

            // Reaching here means every combo and picker was set up, so Window_Loaded keeps the
            // screen open.
            return true;
        }

        /// <summary>
        /// 스프레드 초기화
        /// </summary>
        void InitSpread()
        {
            // Holds each configured header name in the loop at the end of this method.
            string _sTemp = string.Empty;

            // 그리드 설정(집계)
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            // Quantity columns on the first grid use the database's configured number of decimals
            // for display.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("bf_jego_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("jego_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("max_optimum_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("ord_qty_back", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("ord_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("non_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("packqty", GVar.ConfigDB.OptQtyDecNum);

            // 콤보박스(상품군)
            cmbColProdCateName2.ItemsSource = ProductCategoryGroupTable.GetGridComboBoxItemsName(GVar.Db, 0);
            // Lookup lists for the two category-name combo columns. They are loaded once per
            // screen from the two product category levels 0 and 1.
            cmbColProdCateName3.ItemsSource = ProductCategoryGroupTable.GetGridComboBoxItemsName(GVar.Db, 1);

            // 그리드 설정(순위)
            dataGrid2.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            // The second grid also shows move_qty and non_qty_s, which only SetAddColumn2 and
            // SetAddColumn3 create.
            dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("move_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("bf_jego_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("jego_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("max_optimum_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("ord_qty_back", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("ord_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("non_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("non_qty_s", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("packqty", GVar.ConfigDB.OptQtyDecNum);
            
            // 콤보박스(상품군)
            cmbCol2ProdCateName2.ItemsSource = ProductCategoryGroupTable.GetGridComboBoxItemsName(GVar.Db, 0);
            cmbCol2ProdCateName3.ItemsSource = ProductCategoryGroupTable.GetGridComboBoxItemsName(GVar.Db, 1);

            // 그리드 설정(발주서)
            dataGrid3.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            // The third grid adds the request-status quantities and avail_qty that only
            // Refresh_Sheet3 selects.
            dataGrid3.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid3.SetColumnTypeNumber("move_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid3.SetColumnTypeNumber("bf_jego_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid3.SetColumnTypeNumber("jego_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid3.SetColumnTypeNumber("max_optimum_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid3.SetColumnTypeNumber("ord_qty_back", GVar.ConfigDB.OptQtyDecNum);
            dataGrid3.SetColumnTypeNumber("ord_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid3.SetColumnTypeNumber("non_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid3.SetColumnTypeNumber("non_qty_s", GVar.ConfigDB.OptQtyDecNum);
            dataGrid3.SetColumnTypeNumber("packqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid3.SetColumnTypeNumber("request_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid3.SetColumnTypeNumber("confirm_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid3.SetColumnTypeNumber("packstart_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid3.SetColumnTypeNumber("packdone_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid3.SetColumnTypeNumber("finish_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid3.SetColumnTypeNumber("avail_qty", GVar.ConfigDB.OptQtyDecNum);

            // 콤보박스(상품군)
            cmbCol3ProdCateName2.ItemsSource = ProductCategoryGroupTable.GetGridComboBoxItemsName(GVar.Db, 0);
            // Same category lookups for the third grid's combo columns.
            cmbCol3ProdCateName3.ItemsSource = ProductCategoryGroupTable.GetGridComboBoxItemsName(GVar.Db, 1);

            // 상품 추가항목 명칭 변경
            for (int i = 1; i <= 10; i++)
            {
                // Up to ten product extra-field captions come from the database settings. An empty
                // setting keeps the header from the layout. The column indexer is keyed by name,
                // so all three grids must define user_define1 through user_define10.
                _sTemp = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "");
                if (_sTemp != "")
                {
                    dataGrid1.Columns["user_define" + i.ToString()].Header = _sTemp;
                    dataGrid2.Columns["user_define" + i.ToString()].Header = _sTemp;
                    dataGrid3.Columns["user_define" + i.ToString()].Header = _sTemp;
                }
            }
        }

        /// <summary>
        /// 화면이 모두 호출되서 보여질때
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 창이 닫힐때
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, global::DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Form settings are saved through ClosingCommon, then each grid's column layout is
            // saved under the grid settings loaded in the constructor.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
            dataGrid3.MjSaveLayout();
        }

        /// <summary>
        /// 키다운 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Shortcut keys count only with no modifier held. Each one clicks the matching button,
            // so it follows the same path, including the print permission check.
            switch (e.Key)
            {
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        // ESC -> Close
                        ControlsUtil.PerformClick(btnClose);

                        // Marking the key handled stops Escape from reaching the focused control
                        // after the screen has started to close.
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    // 조회
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);

                        e.Handled = true;
                    }
                    break;
                case Key.F6:
                    // F6 is matched but does nothing and is not marked handled, so the key still
                    // reaches the focused control.
                    break;
                case Key.F7:
                    // 인쇄
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);

                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    // 엑셀
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);

                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// 조회 버튼 클릭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            Refresh_Sheet();
        }

        /// <summary>
        /// 인쇄 버튼 클릭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // 인쇄 권한이 있는지 검사
            if (GVar.Auth.GetValue("(GV)PrintYn",
                                   DbObject.AuthorityType.VIEW_OR_USE, false,
                                   true) == false)
            {
                // Without the print-or-view permission, nothing is printed and only an information
                // message is shown.
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068);
                return;
            }

            // The print header names the selected office and storehouse by their display text, and
            // the page is set to landscape.
            MjWpfControls.MjDataGridPrintContent printContent = new MjDataGridPrintContent();
            printContent.Header.Title = this.Title;
            printContent.Header.LeftText = "사업장 : " + cmbOffice.Text.ToString() + ", 창고 : " + cmbStoreHouses.Text.ToString();
            printContent.IsLandscape = true;

            // Tab positions 0, 1 and 2 map to dataGrid1, dataGrid2 and dataGrid3. Any other index
            // prints nothing.
            switch (myTabCtrl.SelectedIndex)
            {
                case 0:
                    dataGrid1.PrintDialog(printContent);
                    break;
                case 1:
                    dataGrid2.PrintDialog(printContent);
                    break;
                case 2:
                    dataGrid3.PrintDialog(printContent);
                    break;
            }
        }

        /// <summary>
        /// 엑셀 버튼 클릭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // The export uses the same tab-to-grid mapping as printing.
            switch (myTabCtrl.SelectedIndex)
            {
                case 0:
                    GMod.ExportToExcel(dataGrid1);
                    break;
                case 1:
                    GMod.ExportToExcel(dataGrid2);
                    break;
                case 2:
                    GMod.ExportToExcel(dataGrid3);
                    break;
            }
        }

        /// <summary>
        /// 닫기 버튼 클릭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// SQL 문자열 이스케이프
        /// </summary>
        string EscapeSqlText(string value)
        {
            // Null gives an empty string. Backslashes are doubled first and single quotes second,
            // so O'Neil becomes O''Neil and a\b becomes a\\b, keeping the text inside the quoted
            // literal that Refresh_Sheet builds around it.
            if (value == null) return string.Empty;
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// 화면 갱신
        /// </summary>
        void Refresh_Sheet()
        {
            // Three WHERE fragments are built together. sWHERE filters sale rows through aliases
            // s, sd, c, p, pc and pd. sWHERE2 filters products only, for the outer query of the
            // second tab. sWHERE3 filters the third tab's sale-request subquery, starting with a
            // date window.
            string sWHERE = string.Empty;
            // Begins as WHERE 1 = 1, so every later condition can be appended with AND.
            string sWHERE2 = string.Empty;
            // Starts with a.dealdate >= report date minus N days. Refresh_Sheet3 later strips that
            // first condition for its outer query.
            string sWHERE3 = string.Empty;

            // 일정기간 재고계산 - 출고자료에서 디테일 제품이 셋트인 경우가 존재하고 재고조정에서 셋트 제품코드를 사용하지 않기때문
            int _iDays = 0;

            // 매출 (주문장 디테일 셋트 허용)
            sWHERE = string.Format(sWHERE + " WHERE s.dealdate = '{0:yyyy-MM-dd}'", dtpDate.DateTime.ToString("yyyy-MM-dd"));
            // 본사발주량 (단품, 셋트 : 본사발주량 제품단위는 단품 관리하도록 권장, 이전버전 발주서와의 호환성유지를 위해 단품, 셋트 체크 무시)
            sWHERE2 = sWHERE2 + " WHERE 1 = 1";
            // 매출 (셋트 허용)
            _iDays = (GMod.ConvertToInt(GVar.ConfigDB.GetValue("renvirel_가용재고계산기준일", "40")) * -1);
            // The window length comes from the database settings, 40 by default. It is negated so
            // AddDays goes back: with 40, the window starts 40 days before the report date. The
            // date is formatted as yyyy-MM-dd text before it is inserted into the string.
            sWHERE3 = sWHERE3 + string.Format(" WHERE a.dealdate >= '{0:yyyy-MM-dd}'", dtpDate.DateTime.AddDays(_iDays).ToString("yyyy-MM-dd"));
            
            // 사업장
            sWHERE += " AND s.ocode = " + cmbOffice.SelectedValue?.ToString();
            // 창고
            sWHERE += " AND sd.scode = " + cmbStoreHouses.SelectedValue?.ToString();
            // 거래처
            // 다중조회 추가 
            if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
            {
                // Office and storehouse conditions were added to sWHERE only. Customer filters
                // also go only to sWHERE, because the other two fragments have no customer alias.
                // A single picked code is used only when no multi-select result exists.
                if (!(fbCustomers.Code.Equals(string.Empty)) && fbCustomers.Code != null)
                {
                    sWHERE = sWHERE + string.Format(" AND c.code = {0}", fbCustomers.Code);
                }
            }
            else
            {
                // The multi-select result is placed right after the column name, so it must carry
                // its own operator, in the same in (...) shape that GenerateInClause produces.
                sWHERE = sWHERE + string.Format(" AND c.code {0}", fbCustomers.ResultMutiCode);
            }

            // 상품
            // 다중조회 추가 
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                // A single product code above zero filters by code in all three fragments.
                // Otherwise, any typed text becomes a name match. A multi-select result overrides
                // both.
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sWHERE = sWHERE + " AND sd.pcode = " + fbProduct.Code;
                    sWHERE2 = sWHERE2 + " AND p.code = " + fbProduct.Code;
                    sWHERE3 = sWHERE3 + " AND p.code = " + fbProduct.Code;
                }
                else if (fbProduct.Text != string.Empty)
                {
                    // No wildcard is added, so the LIKE matches the whole name unless the user
                    // typed % or _ in the text.
                    sWHERE = sWHERE + " AND sd.pname LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                    sWHERE2 = sWHERE2 + " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                    sWHERE3 = sWHERE3 + " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                }
            }
            else
            {
                // As with customers, the multi-code text supplies its own operator after the
                // column name.
                sWHERE += string.Format(" AND sd.pcode  {0}", fbProduct.ResultMutiCode);
                sWHERE2 += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
                sWHERE3 += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
            }
            // 상품군     

            if (cmbProductCategory.SelectedIndex > 0)
            {
                // The chosen category value is used as a prefix: a value C becomes pc.code2 LIKE
                // 'C%', matching C and every code that starts with it. Index 0 is the All entry
                // and adds nothing.
                sWHERE = sWHERE + " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                sWHERE2 = sWHERE2 + " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                sWHERE3 = sWHERE3 + " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
            }

            // GetComboBoxEditString turns the checked product groups into the operator text placed
            // after p.prod_cate_code2. It is only called when at least one item is checked.
            if (cmbProductGroup1.SelectedItems.Count > 0)
            {
                sWHERE = sWHERE + string.Format(" AND p.prod_cate_code2 {0}",
                    FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1, false));
                sWHERE2 = sWHERE2 + string.Format(" AND p.prod_cate_code2 {0}",
                    FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1, false));
                sWHERE3 = sWHERE3 + string.Format(" AND p.prod_cate_code2 {0}",
                    FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1, false));
            }

            if (cmbProductGroup2.SelectedItems.Count > 0)
            {
                sWHERE = sWHERE + string.Format(" AND p.prod_cate_code3 {0}",
                    FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2, false));
                sWHERE2 = sWHERE2 + string.Format(" AND p.prod_cate_code3 {0}",
                    FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2, false));
                sWHERE3 = sWHERE3 + string.Format(" AND p.prod_cate_code3 {0}",
                    FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2, false));
            }

            // 상품 제조자

            if (cmbProductMaker.SelectedIndex > 0)
            {
                // Index 0 is the All entry. Otherwise the maker code is compared as a bare number
                // in all three fragments.
                sWHERE = sWHERE + " AND p.maker_code = " + cmbProductMaker.SelectedValue?.ToString() + "";
                sWHERE2 = sWHERE2 + " AND p.maker_code = " + cmbProductMaker.SelectedValue?.ToString() + "";
                sWHERE3 = sWHERE3 + " AND p.maker_code = " + cmbProductMaker.SelectedValue?.ToString() + "";
            }

            // 거래처 분류
            if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory))
            {
                // Customer categories apply only to the sale rows in sWHERE, and only when
                // GetComboBoxEditSelectCheck reports a selection.
                sWHERE = sWHERE + string.Format(" AND c.cust_cate_code {0}",
                    FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory, false));
            }

            if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory2))
            {
                sWHERE = sWHERE + string.Format(" AND c.cust_cate2_code {0}",
                    FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory2, false));
            }

            if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory3))
            {
                sWHERE = sWHERE + string.Format(" AND c.cust_cate3_code {0}",
                    FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory3, false));
            }

            // 재고 조정
            if (chkNoStockEx.IsChecked == true)
            {
                // When checked, only products with stock_mng_yn other than 0 are kept, in every
                // tab.
                sWHERE = sWHERE + " AND p.stock_mng_yn <> 0";
                sWHERE2 = sWHERE2 + " AND p.stock_mng_yn <> 0";
                sWHERE3 = sWHERE3 + " AND p.stock_mng_yn <> 0";
            }

            // 숨김상품 옵션 - 상품에서 예외처리
            if (cmbHiddenProduct.SelectedIndex > 0)
            {
                // Combo index 0 adds nothing. Index 1 becomes hidden = 0 and index 2 becomes
                // hidden = 1, because the index is reduced by one.
                sWHERE = sWHERE + string.Format(" AND p.hidden = {0}", cmbHiddenProduct.SelectedIndex - 1);
                sWHERE2 = sWHERE2 + string.Format(" AND p.hidden = {0}", cmbHiddenProduct.SelectedIndex - 1);
                sWHERE3 = sWHERE3 + string.Format(" AND p.hidden = {0}", cmbHiddenProduct.SelectedIndex - 1);
            }

            // 원지발주매입처
            if (!(fbCustomersBuy.Code.Equals(string.Empty)) && fbCustomersBuy.Code != null)
            {
                // An empty supplier code adds nothing. Otherwise pd.cust_buy_code_d must equal it
                // in all three fragments.
                sWHERE = sWHERE + string.Format(" AND pd.cust_buy_code_d = {0}", fbCustomersBuy.Code);
                sWHERE2 = sWHERE2 + string.Format(" AND pd.cust_buy_code_d = {0}", fbCustomersBuy.Code);
                sWHERE3 = sWHERE3 + string.Format(" AND pd.cust_buy_code_d = {0}", fbCustomersBuy.Code);
            }

            // 본사발주량이 0 보다 큰 상품만 조회하도록
            if (chkHeadjqtyZeroHide.IsChecked == true)
            {
                // Three conditions keep only products whose user_define9 text is non-blank,
                // matches an optional minus sign followed by digits, and is greater than 0 as a
                // signed integer. The regex check comes before the cast so text such as 12a is
                // dropped, not cast.
                sWHERE3 += " AND TRIM(p.user_define9) <> ''";
                sWHERE3 += " AND p.user_define9 REGEXP '^-?[0-9]+$'";
                sWHERE3 += " AND CAST(p.user_define9 AS SIGNED) > 0";
            }

            // 집계자료, 순위
            switch (myTabCtrl.SelectedIndex)
            {
                // Only the selected tab is queried. Its grid is unbound first so the old rows
                // don't stay visible while the new query runs.
                case 0:
                    // null 처리
                    if (dataGrid1.ItemsSource != null)
                    {
                        dataGrid1.ItemsSource = null;
                    }
                    // The first tab reads sale rows directly, so it needs only the sale-row
                    // fragment.
                    Refresh_Sheet1(sWHERE);
                    break;
                case 1:
                    // null 처리
                    if (dataGrid2.ItemsSource != null)
                    {
                        dataGrid2.ItemsSource = null;
                    }
                    // The second tab uses sWHERE inside its sales subquery and sWHERE2 on the
                    // outer product query.
                    Refresh_Sheet2(sWHERE,sWHERE2);
                    break;
                case 2:
                    // null 처리
                    if (dataGrid3.ItemsSource != null)
                    {
                        dataGrid3.ItemsSource = null;
                    }
                    // The third tab uses sWHERE for sales, and sWHERE3 for the sale-request
                    // subquery and, once trimmed, for the outer product query.
                    Refresh_Sheet3(sWHERE, sWHERE3);
                    break;
            }
        }

        // 집계자료
        void Refresh_Sheet1(string sWHERE)
        {
            // sSQL holds the column list and sSQL2 the FROM and WHERE part. They are joined before
            // ORDER BY is added.
            string sSQL = string.Empty;
            string sSQL2 = string.Empty;

            // 대기창 시작
            MjWpfForms.WaitDialog wDialog = new MjWpfForms.WaitDialog(this.Owner, J3Main.Properties.Resources.Str04546);

            // Each result row is one sale detail line. punit falls back to the product unit when
            // the line's unit_det is an empty string.
            sSQL = @"SELECT";
            sSQL += @" pd.loadplace, p.user_define2 AS add_loadplace,";
            sSQL += @" p.code AS pcode, p.code1 AS pcode1, p.code2 AS pcode2, sd.pname, sd.pnorm,";
            sSQL += @" CASE WHEN sd.unit_det = '' THEN p.unit ELSE sd.unit_det END AS punit,";
            sSQL += @" p.color_code, p.color_name, p.maker_code, p.remarks AS prod_remarks,";
            sSQL += @" sd.qty, c.code AS ccode, c.code1 AS ccode1, c.code2 AS ccode2, c.comp_alias AS cust_alias, ";
            sSQL += @" c.comp_name AS cust_name,";
            sSQL += @" pc_l.name AS prod_cate_name_l, pc_m.name AS prod_cate_name_m, pc.name AS prod_cate_name_s,";
            sSQL += @" pmk.name AS maker_name, p.prod_cate_code2, p.prod_cate_code3, pd.min_optimum_qty, pd.max_optimum_qty,";
            sSQL += @" p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5,";
            sSQL += @" p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10,";
            sSQL += @" DATE_FORMAT(s.dealdate, '%Y-%m-%d') as dealdate,";
            sSQL += @" p.packqty, p.hidden";

            // Every join is INNER, so a line is dropped when its customer, product,
            // office-specific product row, storehouse, maker, or a full three-level category chain
            // (pc, parent pc_m, grandparent pc_l) is missing.
            sSQL2 = @" FROM sale_m AS s";
            sSQL2 += @" INNER JOIN sale_d AS sd on (s.midx = sd.midx)";
            sSQL2 += @" INNER JOIN customers AS c on (s.ccode = c.code)";
            sSQL2 += @" INNER JOIN product_m AS p on (sd.pcode = p.code)";
            sSQL2 += @" INNER JOIN product_d AS pd on (p.code = pd.pcode AND pd.ocode = s.ocode)";
            sSQL2 += @" INNER JOIN product_category AS pc on (p.prod_cate_code = pc.code)";
            sSQL2 += @" INNER JOIN storehouses AS sh on (sd.scode = sh.code)";
            sSQL2 += @" INNER JOIN product_maker as pmk on (p.maker_code = pmk.code)";
            sSQL2 += @" INNER JOIN product_category AS pc_m ON (pc.parent_code = pc_m.code)";
            sSQL2 += @" INNER JOIN product_category AS pc_l ON (pc_m.parent_code = pc_l.code)";

            // These extra joins depend only on the combo index. They exclude rows whose maker or
            // customer category rows are missing, and the matching WHERE conditions come from
            // sWHERE.
            if (cmbProductMaker.SelectedIndex > 0)
            {
                sSQL2 += @" INNER JOIN product_maker AS pm on (p.maker_code = pm.code)";
            }
            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                sSQL2 += @" INNER JOIN customer_category AS cc1 on (c.cust_cate_code = cc1.code)";
            }
            if (cmbCustomerCategory2.SelectedIndex > 0)
            {
                sSQL2 += @" INNER JOIN customer_category2 AS cc2 on (c.cust_cate2_code = cc2.code)";
            }
            if (cmbCustomerCategory3.SelectedIndex > 0)
            {
                sSQL2 += @" INNER JOIN customer_category3 AS cc3 on (c.cust_cate3_code = cc3.code)";
            }
            
            // 쿼리
            sSQL2 = sSQL2 + sWHERE;
            // The statement is put together as SELECT list + joins + WHERE fragment + ORDER BY.
            // The order starts with pd.loadplace, which is also the grouping column for the
            // subtotals below.
            sSQL = sSQL + sSQL2;
            sSQL += @" ORDER BY";
            sSQL = sSQL + @" pd.loadplace, p.user_define2, p.code1, p.code2, sd.pname, sd.pnorm,";
            sSQL = sSQL + @" CASE WHEN sd.unit_det = '' THEN p.unit ELSE sd.unit_det END";

            try
            {
                // On a database error, the wait window is closed before the error is reported, and
                // the method returns with the grid left unbound.
                m_dtTable_D = GVar.Db.GetDataTable(sSQL, true);
            }
            catch (Exception ex)
            {
                wDialog.Close();
                GMod.ExceptionCommon(ex);
                return;
            }

            if (m_dtTable_D != null)
            {
                // The computed columns must exist before SetAddColumnDataSet writes into them and
                // before the row filter refers to jego_qty and ord_qty.
                SetAddColumn();
            }

            // An empty result only shows the no-rows message. Stock lookups and subtotals are
            // skipped.
            if (m_dtTable_D.Rows.Count == 0)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO);
            }

            // 데이터 설정
            if (m_dtTable_D.Rows.Count > 0)
            {
                // 계산식에 의한 로우값 설정
                SetAddColumnDataSet();

                // Filtering happens only after SetAddColumnDataSet, because jego_qty and ord_qty
                // are computed there. If neither the stock option nor the hide box is set, the
                // table is bound unfiltered.
                if (cmbJego.SelectedIndex > 0 || chkOrdqtyZeroHide.IsChecked == true)
                {
                    DataTable _dt = m_dtTable_D.Clone();
                    string _sFilter = string.Empty;
                    if (cmbJego.SelectedIndex == 1)
                    {
                        _sFilter = " jego_qty <= 0";
                    }
                    else if (cmbJego.SelectedIndex == 2)
                    {
                        _sFilter = " jego_qty > 0";
                    }

                    // 발주필요량 0 상품 숨김
                    if (chkOrdqtyZeroHide.IsChecked == true)
                    {
                        if (_sFilter == "")
                        {
                            _sFilter = " ord_qty > 0";
                        }
                        else
                        {
                            _sFilter += " AND ord_qty > 0";
                        }
                    }

                    // The filter text is a DataTable.Select expression, for example jego_qty <= 0
                    // AND ord_qty > 0 when stock option 1 and the hide box are both set.
                    DataRow[] _drCollection = m_dtTable_D.Select(_sFilter);

                    if (_drCollection.Length == 0)
                    {
                        // When nothing matches, Clear keeps the columns, so the grid binds to an
                        // empty table with the same layout.
                        m_dtTable_D.Clear();
                    }
                    else
                    {
                        foreach (DataRow _tempRow in _drCollection)
                        {
                            _dt.ImportRow(_tempRow);
                        }

                        // Matching rows were imported into a clone with the same schema, and the
                        // field is replaced with a copy of that clone, so the bound table holds
                        // only filtered rows.
                        m_dtTable_D = null;

                        // 데이터 복사
                        m_dtTable_D = _dt.Copy();
                    }
                }               
            }

            // The grid is bound even when the table is empty, then the wait window closes.
            dataGrid1.ItemsSource = m_dtTable_D;
            wDialog.Close();

            // 그룹화 한 자료
            if (m_dtTable_D.Rows.Count > 0)
            {
                // Columns named here are passed to the subtotal routine as the ones it treats as
                // blank on subtotal rows.
                string[] _arrStr_values_null = null;

                _arrStr_values_null = new string[] {
                                                    "loadplace","pcode","pcode2","pname", "pnorm",
                                                    "punit", "color_code","color_name"
                                                };

                string[] _arrStr_sum = null;

                _arrStr_sum = new string[] {
                                                "qty"
                                           };

                string[] _arrStr_avg = null;

                _arrStr_avg = new string[] {
                                                "bf_jego_qty","jego_qty"
                                           };
                // Subtotal rows are added per loadplace value, summing qty. The rows are already
                // sorted by pd.loadplace, which is the order the grouping follows.
                dataGrid1.AddSubTotalRowMutliIndicate(m_dtTable_D, _arrStr_values_null, _arrStr_sum, J3Main.Properties.Resources.Str04549,
                                                        "loadplace");

                // 알림창
                FloatMsg.Show(J3Main.Properties.Resources.MSG_VIEW_SUCC);
            }
        }

        /// <summary>
        /// 추가컬럼 설정
        /// </summary>
        void SetAddColumn()
        {
            // 전일 재고 UnboundType="Decimal"
            DataColumn _dtCol_bfjego = new DataColumn("bf_jego_qty", typeof(double));
            // DBNull defaults leave a cell blank for products with no matching stock, buy or
            // computed data. SetValueOrdQty reads a blank as 0.
            _dtCol_bfjego.DefaultValue = DBNull.Value;
            m_dtTable_D.Columns.Add(_dtCol_bfjego);

            // 재고
            DataColumn _dtCol_jego = new DataColumn("jego_qty", typeof(double));
            _dtCol_jego.DefaultValue = DBNull.Value;
            m_dtTable_D.Columns.Add(_dtCol_jego);

            // 발주량 
            DataColumn _dtCol_ord = new DataColumn("ord_qty", typeof(double));
            _dtCol_ord.DefaultValue = DBNull.Value;
            m_dtTable_D.Columns.Add(_dtCol_ord);

            // 미입고량
            DataColumn _dtCol_non = new DataColumn("non_qty", typeof(double));
            _dtCol_non.DefaultValue = DBNull.Value;
            m_dtTable_D.Columns.Add(_dtCol_non);

            // 발주소요량
            DataColumn _dtCol_ordback = new DataColumn("ord_qty_back", typeof(double));
            _dtCol_ordback.DefaultValue = DBNull.Value;
            m_dtTable_D.Columns.Add(_dtCol_ordback);
        }

        /// <summary>
        /// 추가컬럼 계산하여 데이터 붙이기
        /// </summary>
        void SetAddColumnDataSet()
        {
            // Fills the computed columns of the first tab's table from three per-product lookups,
            // then derives the order quantities. It is only called when the table has rows, so the
            // in-list is never empty.
            string _sPcodeds = string.Empty;

            // 재고 변수
            int _i = 0;
            DataTable _dtTmp_stock = null;
            DataTable _dtTmp_stock_buy = null;

            // One in (...) list of the distinct product codes limits every lookup to the products
            // on screen.
            _sPcodeds = GenerateInClause(m_dtTable_D, "pcode");

            // 전일 재고추가
            _dtTmp_stock = StockCurrentTable.GetStock(GVar.Db, dtpDate.DateTime.AddDays(-1),   // 전일 재고추가
                int.Parse(cmbOffice.SelectedValue.ToString()), int.Parse(cmbStoreHouses.SelectedValue.ToString()),
                -1, "", "", "", "", _sPcodeds);

            if (_dtTmp_stock != null && _dtTmp_stock.Rows.Count > 0)
            {
                foreach (DataRow _dr in _dtTmp_stock.Rows)
                {
                    // Every sale line for the same product gets the same previous-day stock,
                    // because this table can have several rows per pcode.
                    DataRow[] drs = m_dtTable_D.Select(string.Format("pcode = {0}", _dr["pcode"].ToString()));
                    if (drs.Length > 0)
                    {
                        _i = 0;
                        for (; _i < drs.Length; _i++)
                        {
                            drs[_i]["bf_jego_qty"] = _dr["cur_qty"];
                        }
                    }
                }
            }

            // 재고추가           
            _dtTmp_stock = StockCurrentTable.GetCurrentStock(GVar.Db, int.Parse(cmbOffice.SelectedValue.ToString()), int.Parse(cmbStoreHouses.SelectedValue.ToString()),
                                                             -1, _sPcodeds);
            // Current stock for the selected office and storehouse is written to jego_qty, again
            // on every row of that product.
            if (_dtTmp_stock != null && _dtTmp_stock.Rows.Count > 0)
            {
                foreach (DataRow _dr in _dtTmp_stock.Rows)
                {
                    DataRow[] drs = m_dtTable_D.Select(string.Format("pcode = {0}", _dr["pcode"].ToString()));
                    if (drs.Length > 0)
                    {
                        _i = 0;
                        for (; _i < drs.Length; _i++)
                        {
                            drs[_i]["jego_qty"] = _dr["qty"];
                        }
                    }
                }
            }

            // 매입발주추가
            GetBuyQtyListTable(_sPcodeds, out _dtTmp_stock_buy);
            // Open buy-order quantity is office-wide, not per storehouse, and only products with a
            // positive open total appear. All three lookups must finish before SetValueOrdQty
            // runs, because it reads their columns.
            if (_dtTmp_stock_buy != null && _dtTmp_stock_buy.Rows.Count > 0)
            {
                foreach (DataRow _dr in _dtTmp_stock_buy.Rows)
                {
                    DataRow[] drs = m_dtTable_D.Select(string.Format("pcode = {0}", _dr["pcode"].ToString()));
                    if (drs.Length > 0)
                    {
                        _i = 0;
                        for (; _i < drs.Length; _i++)
                        {
                            drs[_i]["non_qty"] = _dr["non_qty"];
                        }
                    }
                }
            }
            
            // 발주필요량 계산
            SetValueOrdQty();
        }

        /// <summary>
        /// 발주필요량 계산
        /// </summary>
        void SetValueOrdQty()
        {
            // For each row, ord_qty_back = max_optimum_qty - jego_qty - non_qty, with blanks taken
            // as 0. A negative result sets both ord_qty and ord_qty_back to 0. Otherwise ord_qty
            // is rounded down to whole packs. For example, max 100, stock 30 and open buy orders
            // 12 give 58; with packqty 12, 58/12 is truncated to 4, so ord_qty is 48.
            double _dMax = 0;
            double _dJego = 0;
            double _dNon = 0;
            double _Ord_Qty_Back = 0;
            int _iPackqty = 0;
            int _iTemp = 0;
            foreach (DataRow dr in m_dtTable_D.Rows)
            {
                // A DBNull cell gives an empty string, so blank maximum, stock or open quantities
                // count as 0.
                if (dr["max_optimum_qty"].ToString() == "") _dMax = 0;
                else _dMax = GMod.ConvertDbToDouble(dr["max_optimum_qty"]);

                if (dr["jego_qty"].ToString() == "") _dJego = 0;
                else _dJego = GMod.ConvertDbToDouble(dr["jego_qty"]);

                if (dr["non_qty"].ToString() == "") _dNon = 0;
                else _dNon = GMod.ConvertDbToDouble(dr["non_qty"]);

                _Ord_Qty_Back = (_dMax) - (_dJego) - (_dNon);
                if (_Ord_Qty_Back < 0)
                {
                    dr["ord_qty"] = 0;
                    dr["ord_qty_back"] = 0;
                }
                else
                {
                    dr["ord_qty_back"] = _Ord_Qty_Back;
                    // 포장수량 단위로 내림하여 발주량 산정
                    _iPackqty = int.Parse(dr["packqty"].ToString());
                    // packqty must parse as an integer. A value of 0 keeps the unrounded need as
                    // ord_qty. The cast to int truncates, which rounds down for the non-negative
                    // values that reach this branch.
                    if (_iPackqty != 0)
                    {
                        _iTemp = (int)(_Ord_Qty_Back / _iPackqty);
                        dr["ord_qty"] = _iTemp * (_iPackqty);
                    }
                    else
                    {
                        dr["ord_qty"] = _Ord_Qty_Back;
                    }
                }
            }
            // AcceptChanges marks all computed edits as unchanged, so the bound table carries no
            // pending row changes.
            m_dtTable_D.AcceptChanges();
        }

        // 순위

        void Refresh_Sheet2(string sWHERE, string sWHERE2)
        {
            // Builds one row per non-set product of the selected office, with that day's sold
            // quantity joined on. Products with no sales stay, with qty 0.
            string sSQL = string.Empty;

            // 대기창 시작
            MjWpfForms.WaitDialog wDialog = new MjWpfForms.WaitDialog(this.Owner, J3Main.Properties.Resources.Str04546);

            // Columns come from the product itself, not from sale lines, and include tax_yn and
            // bowlpackqty, which ExportToBuyOrder reads.
            sSQL = @"SELECT";
            sSQL += @" pd.loadplace, p.user_define2 AS add_loadplace,";
            sSQL += @" p.code AS pcode, p.code1 AS pcode1, p.code2 AS pcode2,";
            sSQL += @" p.name AS pname, p.norm AS pnorm, p.unit AS punit,";
            sSQL += @" p.color_code, p.color_name, p.maker_code, p.remarks AS prod_remarks,";
            sSQL += @" IFNULL(a.qty, 0) AS qty,";
            sSQL += @" pc_l.name AS prod_cate_name_l, pc_m.name AS prod_cate_name_m, pc.name AS prod_cate_name_s,";
            sSQL += @" pmk.name AS maker_name, p.prod_cate_code2, p.prod_cate_code3,";
            sSQL += @" pd.min_optimum_qty, pd.max_optimum_qty, p.user_define1,";
            sSQL += @" p.user_define2, p.user_define3, p.user_define4,";
            sSQL += @" p.user_define5, p.user_define6, p.user_define7, p.user_define8,";
            sSQL += @" p.user_define9, p.user_define10, p.tax_yn, p.packqty, p.bowlpackqty, IFNULL(sc.qty,0) AS jego_qty, p.hidden";

            sSQL += @" FROM";
            sSQL += @" product_m AS p";
            // The office code is inserted straight from the combo, so only products with a
            // product_d row for that office appear.
            sSQL = sSQL + @" INNER JOIN product_d AS pd ON (p.code = pd.pcode AND pd.ocode = " + cmbOffice.SelectedValue?.ToString() + ")";
            sSQL += @" INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            sSQL += @" INNER JOIN product_maker AS pmk ON (p.maker_code = pmk.code)";
            sSQL += @" INNER JOIN product_category AS pc_m ON (pc.parent_code = pc_m.code)";
            sSQL += @" INNER JOIN product_category AS pc_l ON (pc_m.parent_code = pc_l.code)";

            if (cmbProductMaker.SelectedIndex > 0)
            {
                sSQL += @" INNER JOIN product_maker AS pm ON (p.maker_code = pm.code)";
            }

            // A LEFT JOIN on current stock for the selected office and storehouse. IFNULL makes
            // jego_qty 0 for products with no stock row, so this tab never looks up current stock
            // separately.
            sSQL = sSQL + @" LEFT JOIN stock_current AS sc ON (p.code = sc.pcode AND sc.ocode = " + cmbOffice.SelectedValue?.ToString() + " AND sc.scode = " + cmbStoreHouses.SelectedValue?.ToString() + ")";

            // The derived table totals sales per product from two sources. Plain products come
            // from sale_d, and set products are counted through their components in sale_d_set.
            // UNION ALL keeps both parts, and the outer GROUP BY adds them, so a product sold
            // alone and inside a set gets one total.
            sSQL += @" LEFT JOIN(";
            sSQL += @" SELECT a.pcode, SUM(a.qty) AS qty";
            sSQL += @" FROM";
            sSQL += @" (SELECT p.code AS pcode, SUM(sd.qty) AS qty";
            sSQL += @" FROM sale_m AS s";
            sSQL += @" INNER JOIN sale_d AS sd ON (s.midx = sd.midx)";
            sSQL += @" INNER JOIN customers AS c ON (s.ccode = c.code)";
            sSQL += @" INNER JOIN product_m AS p ON (sd.pcode = p.code)";
            sSQL += @" INNER JOIN product_d AS pd ON (p.code = pd.pcode AND pd.ocode = s.ocode)";
            sSQL += @" INNER JOIN product_category AS pc ON(p.prod_cate_code = pc.code)";
            sSQL += @" INNER JOIN storehouses AS sh ON (sd.scode = sh.code)";

            if (cmbProductMaker.SelectedIndex > 0)
            {
                sSQL += @" INNER JOIN product_maker AS pm ON (p.maker_code = pm.code)";
            }

            // The sale-row fragment, with its date, office, storehouse and customer conditions,
            // applies to the first branch. set_yn = 0 is appended after it, so this branch counts
            // non-set products only.
            sSQL = sSQL + sWHERE;
            sSQL += @" AND p.set_yn = 0";
            sSQL += @" GROUP BY p.code";
            sSQL += @" UNION ALL";
            // In this branch p is the component product, so product filters in sWHERE apply to the
            // components, not to the set sold.
            sSQL += @" SELECT p.code AS pcode, SUM(ds.qty) qty";
            sSQL += @" FROM sale_m AS s";
            sSQL += @" INNER JOIN sale_d AS sd ON (s.midx = sd.midx)";
            sSQL += @" INNER JOIN sale_d_set AS ds ON (sd.midx = ds.midx AND sd.seq = ds.seq)";
            sSQL += @" INNER JOIN customers AS c ON (s.ccode = c.code)";
            sSQL += @" INNER JOIN product_m AS p ON (ds.pcode = p.code)";
            sSQL += @" INNER JOIN product_d AS pd ON (p.code = pd.pcode AND pd.ocode = s.ocode)";
            sSQL += @" INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            sSQL += @" INNER JOIN storehouses AS sh ON (sd.scode = sh.code)";

            if (cmbProductMaker.SelectedIndex > 0)
            {
                sSQL += @" INNER JOIN product_maker AS pm ON (p.maker_code = pm.code)";
            }

            sSQL = sSQL + sWHERE;
            sSQL += @" GROUP BY p.code) AS a";
            // The product total is joined back to the outer product rows on pcode, and IFNULL
            // turns a missing total into qty 0.
            sSQL += @" GROUP BY a.pcode) AS a ON p.code = a.pcode";

            // The product-only fragment filters the outer rows, set products are excluded, and the
            // rows are ordered by name and spec.
            sSQL = sSQL + sWHERE2;
            sSQL += @" AND p.set_yn = 0";
            sSQL += @" ORDER BY p.name, p.norm";
            try
            {
                // Errors close the wait window and return without binding, as in the first tab.
                m_dtTable_T = GVar.Db.GetDataTable(sSQL, true);
            }

            catch (Exception ex)
            {
                wDialog.Close();
                GMod.ExceptionCommon(ex);
                return;
            }
            if (m_dtTable_T != null)
            {
                // The computed columns are added before lookups and filtering. jego_qty already
                // comes from the SQL, so it is not added here.
                SetAddColumn2();
            }

            if (m_dtTable_T.Rows.Count == 0)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO);
            }

            // 데이터 설정
            if (m_dtTable_T.Rows.Count > 0)
            {
                // 계산식에 의한 로우값 설정
                SetAddColumnDataSet2();
                // This filter builds each condition with a leading AND and strips the first one
                // later. Stock option 2 plus the hide box gives AND jego_qty > 0 AND ord_qty > 0,
                // which becomes jego_qty > 0 AND ord_qty > 0.
                if (cmbJego.SelectedIndex > 0 || chkOrdqtyZeroHide.IsChecked == true)
                {
                    DataTable _dt = m_dtTable_T.Clone();
                    string _sFilter = string.Empty;
                    if (cmbJego.SelectedIndex == 1)
                    {
                        _sFilter = " AND jego_qty <= 0";
                    }
                    else if (cmbJego.SelectedIndex == 2)
                    {
                        _sFilter = " AND jego_qty > 0";
                    }

                    if (chkOrdqtyZeroHide.IsChecked == true)
                    {
                        if (_sFilter == "")
                        {
                            _sFilter = " AND ord_qty > 0";
                        }
                        else
                        {
                            _sFilter += " AND ord_qty > 0";
                        }
                    }

                    // 앞의 " AND" 제거
                    if (_sFilter.StartsWith(" AND"))
                    {
                        // Removes the four characters of the leading space and AND, leaving a
                        // valid Select expression.
                        _sFilter = _sFilter.Substring(4);
                    }

                    DataRow[] _drCollection = m_dtTable_T.Select(_sFilter);

                    if (_drCollection.Length == 0)
                    {
                        // No match clears the rows but keeps the schema for binding.
                        m_dtTable_T.Clear();
                    }
                    else
                    {
                        for (int i = 0; i < _drCollection.Length; i++)
                        {
                            _dt.ImportRow(_drCollection[i]);
                        }

                        m_dtTable_T = null;

                        // 데이터 복사
                        m_dtTable_T = _dt.Copy();
                    }
                }
            }

            // The grid is bound after any filtering. The success message appears only when rows
            // remain.
            dataGrid2.ItemsSource = m_dtTable_T;
            wDialog.Close();
            if (m_dtTable_T.Rows.Count > 0)
            {
                // 알림창
                FloatMsg.Show(J3Main.Properties.Resources.MSG_VIEW_SUCC);
            }
        }

        /// <summary>
        /// 추가컬럼 설정
        /// </summary>
        void SetAddColumn2()
        {
            // 전일 재고,  
            DataColumn _dtCol_bfjego = new DataColumn("bf_jego_qty", typeof(double));
            // Previous-day stock starts as DBNull and stays blank for products the stock lookup
            // doesn't return.
            _dtCol_bfjego.DefaultValue = DBNull.Value;
            m_dtTable_T.Columns.Add(_dtCol_bfjego);

            // 발주량 
            DataColumn _dtCol_ord = new DataColumn("ord_qty", typeof(double));
            _dtCol_ord.DefaultValue = DBNull.Value;
            m_dtTable_T.Columns.Add(_dtCol_ord);

            // 미입고량
            DataColumn _dtCol_non = new DataColumn("non_qty", typeof(double));
            _dtCol_non.DefaultValue = DBNull.Value;
            m_dtTable_T.Columns.Add(_dtCol_non);

            // 미출고량
            DataColumn _dtCol_non2 = new DataColumn("non_qty_s", typeof(double));
            // Open sale-order quantity, filled from GetSaleQtyListTable. SetValueOrdQty2 adds it
            // to the need.
            _dtCol_non2.DefaultValue = DBNull.Value;
            m_dtTable_T.Columns.Add(_dtCol_non2);

            // 발주소요량
            DataColumn _dtCol_ordback = new DataColumn("ord_qty_back", typeof(double));
            _dtCol_ordback.DefaultValue = DBNull.Value;
            m_dtTable_T.Columns.Add(_dtCol_ordback);

            // 이동량
            DataColumn _dtCol_moveqty = new DataColumn("move_qty", typeof(double));
            // Same-day stock moves out of the selected office and storehouse, for display.
            _dtCol_moveqty.DefaultValue = DBNull.Value;
            m_dtTable_T.Columns.Add(_dtCol_moveqty);
        }

        /// <summary>
        /// 추가컬럼 계산하여 데이터 붙이기
        /// </summary>
        void SetAddColumnDataSet2(string _sMultiPcodeParam = "")
        {
            // With no argument, every product on screen is refreshed. ExportToBuyOrder passes an
            // in (...) list of just the exported products, so only their rows get new lookup
            // values, while the order quantities are then recomputed for all rows.
            string _sPcodeds = string.Empty;
            // 재고 변수
            int _i = 0;
            DataTable _dtTmp_stock = null;
            DataTable _dtTmp_stock_buy = null;
            DataTable _dtTmp_stock_sale = null;
            DataTable _dtTmp_move_qty = null;

            // An empty parameter means the list is built from the table, which Refresh_Sheet2 only
            // does when rows exist.
            if (_sMultiPcodeParam == "")
            {
                _sPcodeds = GenerateInClause(m_dtTable_T, "pcode");
            }
            else
            {
                _sPcodeds = _sMultiPcodeParam;
            }

            // 전일 재고추가
            _dtTmp_stock = StockCurrentTable.GetStock(GVar.Db, dtpDate.DateTime.AddDays(-1),   // 전일 재고추가
                int.Parse(cmbOffice.SelectedValue.ToString()), int.Parse(cmbStoreHouses.SelectedValue.ToString()),
                -1, "", "", "", "", _sPcodeds);

            // Previous-day stock is written to every row with a matching pcode. There is normally
            // one row per product in this table.
            if (_dtTmp_stock != null && _dtTmp_stock.Rows.Count > 0)
            {
                foreach (DataRow _dr in _dtTmp_stock.Rows)
                {
                    DataRow[] drs = m_dtTable_T.Select(string.Format("pcode = {0}", _dr["pcode"].ToString()));
                    if (drs.Length > 0)
                    {
                        _i = 0;
                        for (; _i < drs.Length; _i++)
                        {
                            drs[_i]["bf_jego_qty"] = _dr["cur_qty"];
                        }
                    }
                }
            }

            // 매입발주추가
            GetBuyQtyListTable(_sPcodeds, out _dtTmp_stock_buy);
            // Open buy-order quantities are office-wide and only positive totals come back, so
            // products fully received keep their earlier or blank value.
            if (_dtTmp_stock_buy != null && _dtTmp_stock_buy.Rows.Count > 0)
            {
                foreach (DataRow _dr in _dtTmp_stock_buy.Rows)
                {
                    DataRow[] drs = m_dtTable_T.Select(string.Format("pcode = {0}", _dr["pcode"].ToString()));
                    if (drs.Length > 0)
                    {
                        _i = 0;
                        for (; _i < drs.Length; _i++)
                        {
                            drs[_i]["non_qty"] = _dr["non_qty"];
                        }
                    }
                }
            }

            // 출고추가
            GetSaleQtyListTable(_sPcodeds, out _dtTmp_stock_sale);
            // Open sale-order quantity, also office-wide and positive-only, goes into non_qty_s.
            if (_dtTmp_stock_sale != null && _dtTmp_stock_sale.Rows.Count > 0)
            {
                foreach (DataRow _dr in _dtTmp_stock_sale.Rows)
                {
                    DataRow[] drs = m_dtTable_T.Select(string.Format("pcode = {0}", _dr["pcode"].ToString()));
                    if (drs.Length > 0)
                    {
                        _i = 0;
                        for (; _i < drs.Length; _i++)
                        {
                            drs[_i]["non_qty_s"] = _dr["non_qty_s"];
                        }
                    }
                }
            }

            // 이동량
            GetMoveQtyListTable(_sPcodeds, out _dtTmp_move_qty);
            // Move quantity for the report date, summed per product, goes into move_qty.
            if (_dtTmp_move_qty != null && _dtTmp_move_qty.Rows.Count > 0)
            {
                foreach (DataRow _dr in _dtTmp_move_qty.Rows)
                {
                    DataRow[] drs = m_dtTable_T.Select(string.Format("pcode = {0}", _dr["pcode"].ToString()));
                    if (drs.Length > 0)
                    {
                        _i = 0;
                        for (; _i < drs.Length; _i++)
                        {
                            drs[_i]["move_qty"] = _dr["move_qty"];
                        }
                    }
                }
            }

            // 발주필요량 계산
            SetValueOrdQty2();
        }

        /// <summary>
        /// 발주필요량 계산
        /// </summary>
        void SetValueOrdQty2()
        {
            // Same as SetValueOrdQty, except open sale orders raise the need: ord_qty_back = max -
            // stock - open buy + open sale. For example, max 100, stock 40, open buy 10 and open
            // sale 25 give 75; with packqty 20, 75/20 truncates to 3, so ord_qty is 60.
            double _dMax = 0;
            double _dJego = 0;
            double _dNon = 0;
            double _dNonsale = 0;
            double _Ord_Qty_Back = 0;
            int _iPackqty = 0;
            int _iTemp = 0;
            foreach (DataRow dr in m_dtTable_T.Rows)
            {
                if (dr["max_optimum_qty"].ToString() == "") _dMax = 0;
                else _dMax = GMod.ConvertDbToDouble(dr["max_optimum_qty"]);

                if (dr["jego_qty"].ToString() == "") _dJego = 0;
                else _dJego = GMod.ConvertDbToDouble(dr["jego_qty"]);

                if (dr["non_qty"].ToString() == "") _dNon = 0;
                else _dNon = GMod.ConvertDbToDouble(dr["non_qty"]);

                if (dr["non_qty_s"].ToString() == "") _dNonsale = 0;
                else _dNonsale = GMod.ConvertDbToDouble(dr["non_qty_s"]);

                // Blank cells were read as 0 above. A negative result means stock and incoming
                // already cover the maximum, so both outputs become 0.
                _Ord_Qty_Back = _dMax - _dJego - _dNon + _dNonsale;
                if (_Ord_Qty_Back < 0)
                {
                    dr["ord_qty"] = 0;
                    dr["ord_qty_back"] = 0;
                }
                else
                {
                    dr["ord_qty_back"] = _Ord_Qty_Back;
                    // 포장수량 단위로 내림하여 발주량 산정
                    _iPackqty = int.Parse(dr["packqty"].ToString());
                    // A packqty of 0 keeps the fractional need as the order quantity. Any other
                    // value rounds down to whole packs.
                    if (_iPackqty != 0)
                    {
                        _iTemp = (int)(_Ord_Qty_Back / _iPackqty);
                        dr["ord_qty"] = _iTemp * (_iPackqty);
                    }
                    else
                    {
                        dr["ord_qty"] = _Ord_Qty_Back;
                    }

                }
            }
            m_dtTable_T.AcceptChanges();
        }

        // 상품코드 IN 절 생성
        private string GenerateInClause(DataTable dt, string columnName)
        {
            // Reads the column as int, so every row must hold a non-null int pcode. Codes 7, 3, 7
            // give in (3,7), with duplicates removed and values sorted.
            var uniqueValues = dt.AsEnumerable()
                                 .Select(row => row.Field<int>(columnName))
                                 .Distinct()
                                 .OrderBy(v => v)
                                 .Select(v => v.ToString());

            // The result includes the operator, so callers append it right after a column name,
            // the same way they append picker multi-codes.
            return $"in ({string.Join(",", uniqueValues)})";
        }

        /// <summary>
        /// 매입발주 미입고량 가져오기
        /// </summary>
        void GetBuyQtyListTable(string _sMultiPcode, out DataTable _ReturnDt)
        {
            // Returns, per product, the quantity ordered from suppliers but not yet received, for
            // the selected office.
            _ReturnDt = null;

            string _sSQL = string.Empty;
            // Each line adds qty - out_tot_qty. For example, lines of 50 with 20 received and 10
            // with 10 received give 30 + 0 = 30.
            _sSQL = @"SELECT d.pcode, SUM(d.qty - d.out_tot_qty) AS non_qty";
            _sSQL += @" FROM buy_ord_m AS m";
            _sSQL += @" INNER JOIN buy_ord_d AS d ON m.midx = d.midx";
            _sSQL += @" WHERE";
            // Only the office is filtered. Storehouse and date play no part in the open buy-order
            // quantity.
            _sSQL = _sSQL + @" m.ocode = " + cmbOffice.SelectedValue?.ToString();

            // An empty list means no product filter, so every product with open buy orders in the
            // office is returned.
            if (_sMultiPcode != "")
            {
                _sSQL += string.Format(" AND d.pcode {0}", _sMultiPcode);
            }

            _sSQL += @" GROUP BY d.pcode";
            // HAVING drops products whose open total is zero or negative, so callers only ever see
            // positive non_qty values.
            _sSQL += @" HAVING SUM(d.qty - d.out_tot_qty) > 0";

            _ReturnDt = GVar.Db.GetDataTable(_sSQL, true);
        }

        /// <summary>
        /// 판매주문 미출고량 가져오기
        /// </summary>
        void GetSaleQtyListTable(string _sMultiPcode, out DataTable _ReturnDt)
        {
            // Same shape as GetBuyQtyListTable, on sale orders: per product, ordered minus already
            // shipped, for the selected office.
            _ReturnDt = null;

            string _sSQL = string.Empty;
            // The alias non_qty_s is the column name that SetAddColumnDataSet2 and
            // SetAddColumnDataSet3 copy into the table.
            _sSQL = @"SELECT d.pcode, SUM(d.qty - d.out_tot_qty) AS non_qty_s";
            _sSQL += @" FROM sale_ord_m AS m";
            _sSQL += @" INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
            _sSQL += @" WHERE";
            _sSQL = _sSQL + @" m.ocode = " + cmbOffice.SelectedValue?.ToString();

            if (_sMultiPcode != "")
            {
                _sSQL += string.Format(" AND d.pcode {0}", _sMultiPcode);
            }

            _sSQL += @" GROUP BY d.pcode";
            _sSQL += @" HAVING SUM(d.qty - d.out_tot_qty) > 0";
            _ReturnDt = GVar.Db.GetDataTable(_sSQL, true);
        }

        // 재고이동량 가져오기
        void GetMoveQtyListTable(string _sMultiPcode, out DataTable _ReturnDt)
        {
            // Totals stock moves per product for the report date, filtered by ocode_o and scode_o
            // equal to the selected office and storehouse.
            _ReturnDt = null;

            string _sSQL = string.Empty;
            _sSQL = @"SELECT a.pcode, SUM(a.qty) AS move_qty";
            _sSQL += @" FROM stock_move AS a";
            _sSQL += @" WHERE";
            // The date is formatted as yyyy-MM-dd text before it is inserted, so the format item
            // has no further effect.
            _sSQL += string.Format(@" a.dealdate = '{0:yyyy-MM-dd}'", dtpDate.DateTime.ToString("yyyy-MM-dd"));
            // The office and storehouse codes are inserted straight from the combos.
            _sSQL = _sSQL + @" AND a.ocode_o = " + cmbOffice.SelectedValue?.ToString();
            _sSQL = _sSQL + @" AND a.scode_o = " + cmbStoreHouses.SelectedValue?.ToString();

            if (_sMultiPcode != "")
            {
                _sSQL += string.Format(" AND a.pcode {0}", _sMultiPcode);
            }

            _sSQL += @" GROUP BY a.pcode";
            _ReturnDt = GVar.Db.GetDataTable(_sSQL, true);
        }

        #region 컨트롤 이벤트
        // 사업장
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection with nothing removed, such as the first selection after the combo is
            // filled, is ignored, so loading does not trigger a query.
            if (e.RemovedItems.Count == 0)
                return;

            // The shared customer parameters take the new office, and the picker is given them
            // again so its next search uses that office.
            m_parm_cust.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            fbCustomers.Parms = m_parm_cust;
            // The storehouse list is rebuilt for the new office and the first entry is selected
            // before the grids are cleared and queried again.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice.SelectedValue.ToString()), ""),
                FillComboBoxUtil.TopItemType.NONE);
            cmbStoreHouses.SelectedIndex = 0;

            SetGridInit();
        }

        // 창고
        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the first selection after a refill, as the office handler does.
            if (e.RemovedItems.Count == 0)
                return;

            // A refill can leave no selected value, and the queries insert that value into SQL, so
            // the refresh only runs when a storehouse is selected.
            if (cmbStoreHouses.SelectedValue != null)
            {
                SetGridInit();
            }
        }
              
        // 거래처
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            // Every customer search, whether or not it succeeded, clears the grids and queries
            // again.
            SetGridInit();
        }

        // 상품
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // Same for product searches: any completed search triggers a fresh query.
            SetGridInit();
        }
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // The PC setting can change while the screen is open, so the picker's parameter type
            // is checked on every focus. The check compares the Params object's ToString text with
            // nested type names written as Outer+Inner.
            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                // With the full search selected, informal or other parameter types are replaced by
                // fresh ProductFindWindow parameters, with multi-select on and quantity view off.
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" ||
                    fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductFindWindow.Params parm_prod = new ProductFindWindow.Params("");
                    parm_prod.IsAllowMultiSelect = true;
                    parm_prod.IsMultiQtyView = false;
                    fbProduct.Parms = parm_prod;
                }
            }
            else
            {
                // With the informal search selected, the opposite swap happens. Parameters that
                // already match are left alone.
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" ||
                    fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductInformalFindWindow.Params parm_prod = new ProductInformalFindWindow.Params("");
                    parm_prod.IsAllowMultiSelect = true;
                    parm_prod.IsMultiQtyView = false;
                    fbProduct.Parms = parm_prod;
                }
            }
        }

        // 상품군
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            SetGridInit();
        }

        // 상품군찾기 버튼
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // Opens the category picker in search mode, owned by the same owner as this screen.
            var form = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            form.Owner = this.Owner;

            if (form.ShowDialog() == true)
            {
                // Only a confirmed dialog sets the category combo by its code value and queries
                // again. Cancelling changes nothing.
                cmbProductCategory.SelectedValue = form.Code2_Sub_Result;
                SetGridInit();
            }           
        }

        // 제품제조사 
        private void cmbProductMaker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            SetGridInit();
        }

        // 재고옵션
        private void cmbJego_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            // The new stock option index is saved right away, so InitControls restores it next
            // time, and then the grids are queried again.
            m_cfgForm.SetValue("cmbJego", cmbJego.SelectedIndex.ToString());
            SetGridInit();
        }

        /// <summary>
        /// Unbinds all three grids, then queries only the selected tab. Other tabs stay empty until
        /// they are queried.
        /// </summary>
        void SetGridInit()
        {
            dataGrid1.ItemsSource = null;
            dataGrid2.ItemsSource = null;
            dataGrid3.ItemsSource = null;
            Refresh_Sheet();
        }

        /// <summary>
        /// Turns the integer color_code into a Color for the unbound display column. On a set, it
        /// writes the edited value back to color_code. A DBNull color_code skips both directions.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.Column.FieldName == "color_display")
            {
                if (e.GetListSourceFieldValue("color_code") != DBNull.Value)
                {
                    if (e.IsGetData)
                    {
                        // The int is split into bytes in BitConverter's order, least significant
                        // byte first on little-endian machines, and the bytes are used in order as
                        // alpha, red, green and blue.
                        Byte[] b = BitConverter.GetBytes(int.Parse(e.GetListSourceFieldValue("color_code").ToString()));
                        Color c = Color.FromArgb(b[0], b[1], b[2], b[3]);
                        e.Value = c;
                    }
                    else
                    {
                        // Writing back goes through the grid's row handle for the list index, so
                        // it targets the same data row that supplied the value.
                        DevExpress.Xpf.Grid.GridControl gc = sender as DevExpress.Xpf.Grid.GridControl;
                        gc.SetCellValue(gc.GetRowHandleByListIndex(e.ListSourceRowIndex), "color_code", e.Value);
                    }
                }
            }
        }

        private void dataGrid2_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.Column.FieldName == "color_display")
            {
                if (e.IsGetData)
                {
                    // The null check only covers reading here. Writing back always assigns the
                    // edited value to color_code.
                    if (e.GetListSourceFieldValue("color_code") == DBNull.Value) return;
                    Byte[] b = BitConverter.GetBytes(int.Parse(e.GetListSourceFieldValue("color_code").ToString()));
                    Color c = Color.FromArgb(b[0], b[1], b[2], b[3]);
                    e.Value = c;
                }
                else
                {
                    DevExpress.Xpf.Grid.GridControl gc = sender as DevExpress.Xpf.Grid.GridControl;
                    gc.SetCellValue(gc.GetRowHandleByListIndex(e.ListSourceRowIndex), "color_code", e.Value);
                }
            }
        }

        #endregion

        // 발주
        private void btnExportToBuyOrder_Click(object sender, RoutedEventArgs e)
        {
            // Export only works from the second or third tab, because it reads per-product rows
            // with tax_yn and bowlpackqty, which the first tab's query does not select.
            if (myTabCtrl.SelectedIndex == 0)
            {
                System.Windows.MessageBox.Show("해당기능은 집계자료인 경우 처리가 됩니다.", "확인"); 
                return;
            }
            // 판매주문 내역-> 매입주문 변환
            ExportToBuyOrder();
        }

        // 판매주문 내역-> 매입주문 변환
        bool ExportToBuyOrder()
        {
            // Turns selected rows into buy-order lines, shows the dialog, and on success refreshes
            // the exported products' computed columns. _iIndex starts at -1 so the first line
            // lands at 0.
            int _iIndex = -1;
            int _iPackQty = 0;         //중량 계산에 이용되는 두 값..
            int _iBowlPackQty = 0;
            double _dBox = 0;
            double temp2 = 0;
            double temp3 = 0;
            string m_pcodea = string.Empty;

            // Checks the shared table. After the second and third tabs have both been queried,
            // this is whichever table was loaded last.
            if (m_dtTable_T == null || m_dtTable_T.Rows.Count <= 0)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04972);
                return false;
            }

            // Any tab other than the second reads from dataGrid3, which the click handler limits
            // to the third tab.
            MjWpfControls.MjDataGrid _dataGrid;
            if (myTabCtrl.SelectedIndex == 1)
            {
                _dataGrid = dataGrid2;
            }
            else
            {
                _dataGrid = dataGrid3;
            }

            if (_dataGrid.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("발주 처리할 데이터를 선택하여 주십시오.", J3Main.Properties.Resources.Str01055);
                return false;
            }

            int _selectBuyCnt = 0;

            // Only selected rows with ord_qty above 0 count. The count sizes the item array, so
            // the fill loop below must use the same test.
            foreach (DataRowView item in _dataGrid.SelectedItems)
            {
                // 단순 체크가 아닌 수량 체크 가능 여부
                if (double.Parse(item.Row["ord_qty"].ToString()) > 0)
                {
                    _selectBuyCnt += 1;
                }
            }

            // If every selected row has a zero order quantity, nothing is exported.
            if (_selectBuyCnt == 0)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04971);
                return false;
            }

            // 처리를 하실건가요?
            if (MjLib.MsgBox.ShowYesNo(string.Format(J3Main.Properties.Resources.Str08507, _selectBuyCnt), J3Main.Properties.Resources.Str00301) == MessageBoxResult.No)
            {
                return false;
            }

            // 처리대상 데이터 생성
            SaleOrderToBuyOrderDialog.BuyOrderMaster _buyMasterData = new SaleOrderToBuyOrderDialog.BuyOrderMaster();

            // The office and the report date become the buy order's office, order date and
            // delivery date.
            _buyMasterData.OfficeCode = int.Parse(cmbOffice.SelectedValue.ToString());
            _buyMasterData.OrderDate = dtpDate.DateTime;
            _buyMasterData.DlivDate = dtpDate.DateTime;

            // Sized exactly to the qualifying row count, so each qualifying row fills one slot in
            // selection order.
            SaleOrderToBuyOrderDialog.BuyOrderItem[] _buyItemData = new SaleOrderToBuyOrderDialog.BuyOrderItem[_selectBuyCnt];

            // 프로그래스바
            MjWpfForms.ProgressDialog pd = new MjWpfForms.ProgressDialog();

            // 진행바를 보여준다
            pd.Show(Owner, "발주처리대상데이터 생성중...", _selectBuyCnt);
            // The progress dialog advances once per line created, up to the count it was shown
            // with.
            foreach (DataRowView ch in _dataGrid.SelectedItems)
            {
                if (double.Parse(ch.Row["ord_qty"].ToString()) > 0)
                {
                    // Moves to the next slot only for qualifying rows, so non-qualifying
                    // selections leave no gaps.
                    _iIndex += 1;

                    // Builds a comma list of exported product codes, for example 3,7, which is
                    // later wrapped as in (3,7) for the partial refresh.
                    if (m_pcodea == "")
                    {
                        m_pcodea = ch["pcode"].ToString();
                    }
                    else
                    {
                        m_pcodea = m_pcodea + "," + ch["pcode"].ToString();
                    }
                            
                    // These casts unbox, so packqty and bowlpackqty must come back from the
                    // database as Int32 and tax_yn as SByte. Any other stored type throws here.
                    _iPackQty = (int)ch["packqty"];
                    _iBowlPackQty = (int)ch["bowlpackqty"];
                    _dBox = 0;
                    temp2 = 0;
                    temp3 = 0;
                    // 박스박스수, 낱개수, 대대포장수 계산
                    GMod.CalculateQtyToBox(double.Parse(ch.Row["ord_qty"].ToString()),
                                         _iPackQty, _iBowlPackQty, out _dBox,
                                         out temp2, out temp3);

                    // Each line carries the product, its rounded ord_qty as the quantity, and the
                    // box and piece figures from CalculateQtyToBox. Pack sizes are added only when
                    // box pricing is enabled.
                    _buyItemData[_iIndex] = new SaleOrderToBuyOrderDialog.BuyOrderItem();
                    _buyItemData[_iIndex].ProductCode = (int)ch["pcode"];
                    _buyItemData[_iIndex].ProductName = ch["pname"].ToString();
                    _buyItemData[_iIndex].ProductNorm = ch["pnorm"].ToString();
                    _buyItemData[_iIndex].Quantity = double.Parse(ch["ord_qty"].ToString());
                    _buyItemData[_iIndex].BoxQty = _dBox;
                    _buyItemData[_iIndex].PieceQty = temp3;

                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        _buyItemData[_iIndex].PackQty = _iPackQty;
                        _buyItemData[_iIndex].BowlPackQty = _iBowlPackQty;
                    }
                    // tax_yn is unboxed as a signed byte, then cast to the tax type enum.
                    _buyItemData[_iIndex].TaxType = (TaxType)(sbyte)ch["tax_yn"];
                    _buyItemData[_iIndex].unit_det = ch["punit"].ToString();
                    _buyItemData[_iIndex].Remarks = "";

                    if (pd != null)
                    {
                        pd.Increase();
                    }
                }
            }

            if (pd != null)
            {
                pd.Close();
            }

            // The dialog saves the order in new mode. Anything other than a confirmed result
            // returns false, with no success message and no refresh.
            if (new SaleOrderToBuyOrderDialog(_buyMasterData, _buyItemData, m_cfgForm,
                SaleOrderToBuyOrderDialog.CreateModes.NEW_MODE)
                { Owner = this.Owner }.ShowDialog() != true)
            {
                return false;
            }

            // The success message reports the number of exported lines.
            MjLib.MsgBox.ShowInformation(string.Format(J3Main.Properties.Resources.Str04091, _selectBuyCnt));

            // 상품 발주 후 , 가용재고 업데이트
            WaitDialog waitDialogThread = new WaitDialog(Application.Current.MainWindow, "그리드에 적용중..");

            // 업데이트
            if (m_pcodea != "")
            {
                // Only the exported products get new previous-day stock, open buy, open sale and
                // move values, so the new buy orders show up as non_qty and lower their ord_qty.
                // The tab decides which set of rules refreshes the shared table.
                m_pcodea = " in (" + m_pcodea + ")";
                // The third tab recomputes with its own formula, which includes request
                // quantities. The second tab uses the open sale-order formula.
                if (myTabCtrl.SelectedIndex == 2)
                    SetAddColumnDataSet3(m_pcodea);
                else
                    SetAddColumnDataSet2(m_pcodea);
            }

            waitDialogThread.Close();

            return true;
        }

        private void chkNoStockEx_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox state is saved as bool text. A True or False entry matches what
            // InitControls expects.
            m_cfgForm.SetValue("chkNoStockEx", chkNoStockEx.IsChecked.ToString());
            SetGridInit();
        }

        private void chkOrdqtyZeroHide_Click(object sender, RoutedEventArgs e)
        {
            // Saved the same way, then every grid is cleared and the selected tab is queried
            // again.
            m_cfgForm.SetValue("chkOrdqtyZeroHide", chkOrdqtyZeroHide.IsChecked.ToString());
            SetGridInit();
        }

        // 상품숨김상태
        private void cmbHiddenProduct_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            // Unlike the other filter handlers, this one queries the selected tab directly without
            // unbinding the other two grids first.
            Refresh_Sheet();
        }

        // 발주서
        private void dataGrid3_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Same color handling as dataGrid2: the null check guards only reading, and edits
            // write back to color_code.
            if (e.Column.FieldName == "color_display")
            {
                if (e.IsGetData)
                {
                    if (e.GetListSourceFieldValue("color_code") == DBNull.Value) return;
                    Byte[] b = BitConverter.GetBytes(int.Parse(e.GetListSourceFieldValue("color_code").ToString()));
                    Color c = Color.FromArgb(b[0], b[1], b[2], b[3]);
                    e.Value = c;
                }
                else
                {
                    DevExpress.Xpf.Grid.GridControl gc = sender as DevExpress.Xpf.Grid.GridControl;
                    gc.SetCellValue(gc.GetRowHandleByListIndex(e.ListSourceRowIndex), "color_code", e.Value);
                }
            }
        }

        /// <summary>
        /// Like Refresh_Sheet2, but it also joins per-product sale-request totals by status,
        /// derives avail_qty, and filters the outer rows with the trimmed request fragment.
        /// </summary>
        void Refresh_Sheet3(string sWHERE, string sWHERE3)
        {
            string sSQL = string.Empty;

            // 대기창 시작
            MjWpfForms.WaitDialog wDialog = new MjWpfForms.WaitDialog(this.Owner, J3Main.Properties.Resources.Str04546);

            sSQL = @"SELECT";
            sSQL += @" pd.loadplace, p.user_define2 AS add_loadplace,";
            sSQL += @" p.code AS pcode, p.code1 AS pcode1, p.code2 AS pcode2,";
            sSQL += @" p.name AS pname, p.norm AS pnorm, p.unit AS punit,";
            sSQL += @" p.color_code, p.color_name, p.maker_code, p.remarks AS prod_remarks,";
            sSQL += @" IFNULL(a.qty, 0) AS qty,";
            sSQL += @" pc_l.name AS prod_cate_name_l, pc_m.name AS prod_cate_name_m, pc.name AS prod_cate_name_s,";
            sSQL += @" pmk.name AS maker_name, p.prod_cate_code2, p.prod_cate_code3,";
            sSQL += @" pd.min_optimum_qty, pd.max_optimum_qty, p.user_define1,";
            sSQL += @" p.user_define2, p.user_define3, p.user_define4,";
            sSQL += @" p.user_define5, p.user_define6, p.user_define7, p.user_define8,";
            sSQL += @" p.user_define9, p.user_define10, p.tax_yn, p.packqty, p.bowlpackqty, IFNULL(sc.qty,0) AS jego_qty, p.hidden";

            // 추가 주문등록량
            sSQL += @", IFNULL(sr.req_qty, 0) AS request_qty";
            sSQL += @", IFNULL(sr.cof_qty, 0) AS confirm_qty";
            sSQL += @", IFNULL(sr.pas_qty, 0) AS packstart_qty";
            sSQL += @", IFNULL(sr.pad_qty, 0) AS packdone_qty";
            sSQL += @", IFNULL(sr.fin_qty, 0) AS finish_qty";
            // avail_qty = stock minus the request, confirm, packstart and packdone totals, with
            // finished requests left out. For example, stock 100 with 10, 5, 3 and 2 in those
            // states gives 80.
            sSQL += @", (IFNULL(sc.qty,0) - (IFNULL(sr.req_qty, 0) + IFNULL(sr.cof_qty, 0) + IFNULL(sr.pas_qty, 0) + IFNULL(sr.pad_qty, 0))) AS avail_qty";

            sSQL += @" FROM";
            sSQL += @" product_m AS p";
            // As in the second tab, only products with a product_d row for the selected office
            // appear.
            sSQL = sSQL + @" INNER JOIN product_d AS pd ON (p.code = pd.pcode AND pd.ocode = " + cmbOffice.SelectedValue?.ToString() + ")";
            sSQL += @" INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            sSQL += @" INNER JOIN product_maker AS pmk ON (p.maker_code = pmk.code)";
            sSQL += @" INNER JOIN product_category AS pc_m ON (pc.parent_code = pc_m.code)";
            sSQL += @" INNER JOIN product_category AS pc_l ON (pc_m.parent_code = pc_l.code)";

            if (cmbProductMaker.SelectedIndex > 0)
            {
                sSQL += @" INNER JOIN product_maker AS pm ON (p.maker_code = pm.code)";
            }

            sSQL = sSQL + @" LEFT JOIN stock_current AS sc ON (p.code = sc.pcode AND sc.ocode = " + cmbOffice.SelectedValue?.ToString() + " AND sc.scode = " + cmbStoreHouses.SelectedValue?.ToString() + ")";

            // The same two-branch sales total as the second tab, with plain products from sale_d
            // and set components from sale_d_set, added per product.
            sSQL += @" LEFT JOIN(";
            sSQL += @" SELECT a.pcode, SUM(a.qty) AS qty";
            sSQL += @" FROM";
            sSQL += @" (SELECT p.code AS pcode, SUM(sd.qty) AS qty";
            sSQL += @" FROM sale_m AS s";
            sSQL += @" INNER JOIN sale_d AS sd ON (s.midx = sd.midx)";
            sSQL += @" INNER JOIN customers AS c ON (s.ccode = c.code)";
            sSQL += @" INNER JOIN product_m AS p ON (sd.pcode = p.code)";
            sSQL += @" INNER JOIN product_d AS pd ON (p.code = pd.pcode AND pd.ocode = s.ocode)";
            sSQL += @" INNER JOIN product_category AS pc ON(p.prod_cate_code = pc.code)";
            sSQL += @" INNER JOIN storehouses AS sh ON (sd.scode = sh.code)";

            if (cmbProductMaker.SelectedIndex > 0)
            {
                sSQL += @" INNER JOIN product_maker AS pm ON (p.maker_code = pm.code)";
            }

            sSQL = sSQL + sWHERE;
            sSQL += @" AND p.set_yn = 0";
            sSQL += @" GROUP BY p.code";
            sSQL += @" UNION ALL";
            sSQL += @" SELECT p.code AS pcode, SUM(ds.qty) qty";
            sSQL += @" FROM sale_m AS s";
            sSQL += @" INNER JOIN sale_d AS sd ON (s.midx = sd.midx)";
            sSQL += @" INNER JOIN sale_d_set AS ds ON (sd.midx = ds.midx AND sd.seq = ds.seq)";
            sSQL += @" INNER JOIN customers AS c ON (s.ccode = c.code)";
            sSQL += @" INNER JOIN product_m AS p ON (ds.pcode = p.code)";
            sSQL += @" INNER JOIN product_d AS pd ON (p.code = pd.pcode AND pd.ocode = s.ocode)";
            sSQL += @" INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            sSQL += @" INNER JOIN storehouses AS sh ON (sd.scode = sh.code)";

            if (cmbProductMaker.SelectedIndex > 0)
            {
                sSQL += @" INNER JOIN product_maker AS pm ON (p.maker_code = pm.code)";
            }

            sSQL = sSQL + sWHERE;
            sSQL += @" GROUP BY p.code) AS a";
            sSQL += @" GROUP BY a.pcode) AS a ON p.code = a.pcode";

            // 주문등록량
            sSQL += @" LEFT JOIN (";
            // 1. sale_request 자체의 상품 합계
            sSQL += @"  SELECT pcode";
            // Request rows are pivoted by status into five sums, one per status value, so each
            // product gets one row of totals.
            sSQL += string.Format(@" , SUM(CASE WHEN status = {0}  THEN qty ELSE 0 END) AS req_qty", (int)SaleRequestType.REQUEST);
            sSQL += string.Format(@" , SUM(CASE WHEN status = {0}  THEN qty ELSE 0 END) AS cof_qty", (int)SaleRequestType.CONFIRM);
            sSQL += string.Format(@" , SUM(CASE WHEN status = {0} THEN qty ELSE 0 END) AS pas_qty", (int)SaleRequestType.PACKSTART);
            sSQL += string.Format(@" , SUM(CASE WHEN status = {0} THEN qty ELSE 0 END) AS pad_qty", (int)SaleRequestType.PACKDONE);
            sSQL += string.Format(@" , SUM(CASE WHEN status = {0}     THEN qty ELSE 0 END) AS fin_qty", (int)SaleRequestType.DONE);                     
            sSQL += @"  FROM (";
            sSQL += @"   SELECT a.pcode, a.status, a.qty";
            sSQL += @"   FROM sale_request AS a";

            // 2. 자신 자체 상품 포함
            sSQL += @"   INNER JOIN product_m AS p ON (a.pcode = p.code AND p.set_yn = 0)";
            sSQL += @"   INNER JOIN product_d AS pd ON (p.code = pd.pcode AND pd.ocode = 1)";
            sSQL += @"   INNER JOIN customers AS c ON a.ccode = c.code";
            sSQL += @"   INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";

            if (cmbProductMaker.SelectedIndex > 0)
            {
                sSQL += @"   INNER JOIN product_maker AS pm ON (p.maker_code = pm.code)";
            }

            // Here alias a is sale_request, so the date window in sWHERE3 applies to the request's
            // dealdate, and the product filters apply to plain products.
            sSQL += sWHERE3;

            // 2. sale_request 의 세트 상품이 있다면 구성 단품으로 바로 변환해서 추가
            sSQL += @"   UNION ALL";
            // Set requests are spread over their components, each getting the request quantity
            // times child_qty. A set requested 4 times with a child_qty of 3 adds 12 to that
            // component under the same status.
            sSQL += @"   SELECT ps.child_pcode AS pcode, a.status, a.qty * ps.child_qty AS qty";
            sSQL += @"   FROM sale_request AS a";
            sSQL += @"   INNER JOIN product_m AS p ON (a.pcode = p.code AND p.set_yn = 1)";
            sSQL += @"   INNER JOIN product_set AS ps ON a.pcode = ps.parent_pcode";
            int _iDays = (GMod.ConvertToInt(GVar.ConfigDB.GetValue("renvirel_가용재고계산기준일", "40")) * -1);
            // The set branch uses only the date window, built the same way as in Refresh_Sheet,
            // not the other sWHERE3 conditions.
            sSQL = sSQL + string.Format("   WHERE a.dealdate >= '{0:yyyy-MM-dd}'", dtpDate.DateTime.AddDays(_iDays).ToString("yyyy-MM-dd"));

            // 3. 묶어 준다.
            sSQL += @"  ) AS combined";
            // 검색 조건 없이 그대로 사용
            sSQL += @"  GROUP BY pcode";
            // Totals join to the outer products by code. Products with no requests get 0 in every
            // request column through IFNULL.
            sSQL += @" ) AS sr ON sr.pcode = p.code";

            // 판매등록일자 조건을 제외한 나머지 조건만 사용
            if (sWHERE3.StartsWith(" WHERE ", StringComparison.OrdinalIgnoreCase))
            {
                // In the outer query, alias a is the sales-total table, which has no dealdate, so
                // the leading date condition must go. The search starts after the WHERE keyword
                // for the first AND and keeps what follows it: WHERE a.dealdate >= 'D' AND p.code
                // = 5 AND p.hidden = 0 becomes WHERE p.code = 5 AND p.hidden = 0.
                int andIndex = sWHERE3.IndexOf("AND", 6, StringComparison.OrdinalIgnoreCase);
                if (andIndex > 0)
                {
                    sWHERE3 = " WHERE " + sWHERE3.Substring(andIndex + 3).Trim();
                }
                else
                {
                    // If no other condition follows the date, a condition that is always true
                    // stands in, so the AND p.set_yn = 0 appended next stays valid.
                    sWHERE3 = " WHERE 1 = 1";
                }
            }

            // The trimmed fragment filters the outer product rows, including any user_define9
            // conditions from the head-order checkbox.
            sSQL = sSQL + sWHERE3;

            // Set products are left out of the outer rows, so only plain products appear on the
            // order sheet.
            sSQL += @" AND p.set_yn = 0";
            sSQL += @" ORDER BY p.name, p.norm";
            try
            {
                // Assigns the shared table, which replaces the second tab's data. Errors close the
                // wait window and return.
                m_dtTable_T = GVar.Db.GetDataTable(sSQL, true);
            }

            catch (Exception ex)
            {
                wDialog.Close();
                GMod.ExceptionCommon(ex);
                return;
            }
            if (m_dtTable_T != null)
            {
                // The computed columns are added here, while request_qty and the other status
                // columns already come from the SQL.
                SetAddColumn3();
            }

            if (m_dtTable_T.Rows.Count == 0)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO);
            }

            // 데이터 설정
            if (m_dtTable_T.Rows.Count > 0)
            {
                // 계산식에 의한 로우값 설정
                SetAddColumnDataSet3();
                // Same filtering as the second tab: conditions built with a leading AND, the first
                // AND stripped, matches copied into a clone.
                if (cmbJego.SelectedIndex > 0 || chkOrdqtyZeroHide.IsChecked == true)
                {
                    DataTable _dt = m_dtTable_T.Clone();
                    string _sFilter = string.Empty;
                    if (cmbJego.SelectedIndex == 1)
                    {
                        _sFilter = " AND jego_qty <= 0";
                    }
                    else if (cmbJego.SelectedIndex == 2)
                    {
                        _sFilter = " AND jego_qty > 0";
                    }

                    if (chkOrdqtyZeroHide.IsChecked == true)
                    {
                        if (_sFilter == "")
                        {
                            _sFilter = " AND ord_qty > 0";
                        }
                        else
                        {
                            _sFilter += " AND ord_qty > 0";
                        }
                    }

                    // 앞의 " AND" 제거
                    if (_sFilter.StartsWith(" AND"))
                    {
                        _sFilter = _sFilter.Substring(4);
                    }

                    DataRow[] _drCollection = m_dtTable_T.Select(_sFilter);

                    if (_drCollection.Length == 0)
                    {
                        m_dtTable_T.Clear();
                    }
                    else
                    {
                        for (int i = 0; i < _drCollection.Length; i++)
                        {
                            _dt.ImportRow(_drCollection[i]);
                        }

                        m_dtTable_T = null;

                        // 데이터 복사
                        m_dtTable_T = _dt.Copy();
                    }
                }
            }

            // The grid is bound after filtering, and the success message appears only when rows
            // remain.
            dataGrid3.ItemsSource = m_dtTable_T;
            wDialog.Close();
            if (m_dtTable_T.Rows.Count > 0)
            {
                // 알림창
                FloatMsg.Show(J3Main.Properties.Resources.MSG_VIEW_SUCC);
            }
        }

        /// <summary>
        /// 추가컬럼 설정
        /// </summary>
        void SetAddColumn3()
        {
            // 전일 재고,  
            DataColumn _dtCol_bfjego = new DataColumn("bf_jego_qty", typeof(double));
            // Same computed columns as SetAddColumn2, all starting blank, because SetValueOrdQty3
            // reads blanks as 0.
            _dtCol_bfjego.DefaultValue = DBNull.Value;
            m_dtTable_T.Columns.Add(_dtCol_bfjego);

            // 발주량 
            DataColumn _dtCol_ord = new DataColumn("ord_qty", typeof(double));
            _dtCol_ord.DefaultValue = DBNull.Value;
            m_dtTable_T.Columns.Add(_dtCol_ord);

            // 미입고량
            DataColumn _dtCol_non = new DataColumn("non_qty", typeof(double));
            _dtCol_non.DefaultValue = DBNull.Value;
            m_dtTable_T.Columns.Add(_dtCol_non);

            // 미출고량
            DataColumn _dtCol_non2 = new DataColumn("non_qty_s", typeof(double));
            _dtCol_non2.DefaultValue = DBNull.Value;
            m_dtTable_T.Columns.Add(_dtCol_non2);

            // 발주소요량
            DataColumn _dtCol_ordback = new DataColumn("ord_qty_back", typeof(double));
            _dtCol_ordback.DefaultValue = DBNull.Value;
            m_dtTable_T.Columns.Add(_dtCol_ordback);

            // 이동량
            DataColumn _dtCol_moveqty = new DataColumn("move_qty", typeof(double));
            _dtCol_moveqty.DefaultValue = DBNull.Value;
            m_dtTable_T.Columns.Add(_dtCol_moveqty);
        }

        /// <summary>
        /// 추가컬럼 계산하여 데이터 붙이기
        /// </summary>
        void SetAddColumnDataSet3(string _sMultiPcodeParam = "")
        {
            // Same lookups as SetAddColumnDataSet2, but order quantities are computed by
            // SetValueOrdQty3. An empty parameter means every product on screen.
            string _sPcodeds = string.Empty;
            // 재고 변수
            int _i = 0;
            DataTable _dtTmp_stock = null;
            DataTable _dtTmp_stock_buy = null;
            DataTable _dtTmp_stock_sale = null;
            DataTable _dtTmp_move_qty = null;

            if (_sMultiPcodeParam == "")
            {
                _sPcodeds = GenerateInClause(m_dtTable_T, "pcode");
            }
            else
            {
                _sPcodeds = _sMultiPcodeParam;
            }

            // 전일 재고추가
            _dtTmp_stock = StockCurrentTable.GetStock(GVar.Db, dtpDate.DateTime.AddDays(-1),   // 전일 재고추가
                int.Parse(cmbOffice.SelectedValue.ToString()), int.Parse(cmbStoreHouses.SelectedValue.ToString()),
                -1, "", "", "", "", _sPcodeds);

            if (_dtTmp_stock != null && _dtTmp_stock.Rows.Count > 0)
            {
                // Previous-day stock is matched through a primary key on pcode instead of Select.
                // The key is set only once per table, and setting it requires pcode values to be
                // unique in this table.
                if (m_dtTable_T.PrimaryKey.Length == 0)
                    m_dtTable_T.PrimaryKey = new DataColumn[] { m_dtTable_T.Columns["pcode"] };

                foreach (DataRow _dr in _dtTmp_stock.Rows)
                {
                    // Find returns null for products that are not on screen, and those stock rows
                    // are skipped.
                    DataRow dr = m_dtTable_T.Rows.Find(_dr["pcode"]);
                    if (dr != null)
                        dr["bf_jego_qty"] = _dr["cur_qty"];
                }
            }
            // 매입발주추가
            GetBuyQtyListTable(_sPcodeds, out _dtTmp_stock_buy);
            // Open buy-order totals still use Select by pcode, writing to every matching row.
            if (_dtTmp_stock_buy != null && _dtTmp_stock_buy.Rows.Count > 0)
            {
                foreach (DataRow _dr in _dtTmp_stock_buy.Rows)
                {
                    DataRow[] drs = m_dtTable_T.Select(string.Format("pcode = {0}", _dr["pcode"].ToString()));
                    if (drs.Length > 0)
                    {
                        _i = 0;
                        for (; _i < drs.Length; _i++)
                        {
                            drs[_i]["non_qty"] = _dr["non_qty"];
                        }
                    }
                }
            }

            // 출고추가
            GetSaleQtyListTable(_sPcodeds, out _dtTmp_stock_sale);
            if (_dtTmp_stock_sale != null && _dtTmp_stock_sale.Rows.Count > 0)
            {
                foreach (DataRow _dr in _dtTmp_stock_sale.Rows)
                {
                    DataRow[] drs = m_dtTable_T.Select(string.Format("pcode = {0}", _dr["pcode"].ToString()));
                    if (drs.Length > 0)
                    {
                        _i = 0;
                        for (; _i < drs.Length; _i++)
                        {
                            drs[_i]["non_qty_s"] = _dr["non_qty_s"];
                        }
                    }
                }
            }

            // 이동량
            GetMoveQtyListTable(_sPcodeds, out _dtTmp_move_qty);
            if (_dtTmp_move_qty != null && _dtTmp_move_qty.Rows.Count > 0)
            {
                foreach (DataRow _dr in _dtTmp_move_qty.Rows)
                {
                    DataRow[] drs = m_dtTable_T.Select(string.Format("pcode = {0}", _dr["pcode"].ToString()));
                    if (drs.Length > 0)
                    {
                        _i = 0;
                        for (; _i < drs.Length; _i++)
                        {
                            drs[_i]["move_qty"] = _dr["move_qty"];
                        }
                    }
                }
            }

            // 발주필요량 계산
            SetValueOrdQty3();
        }

        /// <summary>
        /// 발주필요량 계산
        /// </summary>
        void SetValueOrdQty3()
        {
            // ord_qty_back = max - stock - open buy + request + confirm + packstart + packdone,
            // with blanks taken as 0. For example, max 200, stock 50, open buy 30 and request
            // quantities 10, 5, 3 and 2 give 140; with packqty 24, 140/24 truncates to 5, so
            // ord_qty is 120.
            double _dMax = 0;
            double _dJego = 0;
            double _dNon = 0;
            double _Ord_Qty_Back = 0;

            double _dRequestQty = 0; // 주문요청량
            double _dConfirmQty = 0; // 주문확인량
            double _dPackStartQty = 0; // 포장시작량
            double _dPackDoneQty = 0; // 포장완료량

            int _iPackqty = 0;
            int _iTemp = 0;

            foreach (DataRow dr in m_dtTable_T.Rows)
            {
                if (dr["max_optimum_qty"].ToString() == "") _dMax = 0;
                else _dMax = GMod.ConvertDbToDouble(dr["max_optimum_qty"]);

                if (dr["jego_qty"].ToString() == "") _dJego = 0;
                else _dJego = GMod.ConvertDbToDouble(dr["jego_qty"]);

                if (dr["request_qty"].ToString() == "") _dRequestQty = 0;
                else _dRequestQty = GMod.ConvertDbToDouble(dr["request_qty"]);

                if (dr["confirm_qty"].ToString() == "") _dConfirmQty = 0;
                else _dConfirmQty = GMod.ConvertDbToDouble(dr["confirm_qty"]);

                if (dr["packstart_qty"].ToString() == "") _dPackStartQty = 0;
                else _dPackStartQty = GMod.ConvertDbToDouble(dr["packstart_qty"]);

                if (dr["packdone_qty"].ToString() == "") _dPackDoneQty = 0;
                else _dPackDoneQty = GMod.ConvertDbToDouble(dr["packdone_qty"]);

                if (dr["non_qty"].ToString() == "") _dNon = 0;
                else _dNon = GMod.ConvertDbToDouble(dr["non_qty"]);

                // Requests not yet finished raise the need. Finished requests, open sale orders
                // and moves are not part of this sum.
                _Ord_Qty_Back = (_dMax) - (_dJego) - (_dNon) + (_dRequestQty) + (_dConfirmQty) + (_dPackStartQty) + (_dPackDoneQty);

                if (_Ord_Qty_Back < 0)
                {
                    dr["ord_qty"] = 0;
                    dr["ord_qty_back"] = 0;
                }
                else
                {
                    dr["ord_qty_back"] = _Ord_Qty_Back;
                    // 포장수량 단위로 내림하여 발주량 산정
                    _iPackqty = int.Parse(dr["packqty"].ToString());
                    // As in the other two calculations, a packqty of 0 keeps the unrounded need,
                    // and otherwise the quantity rounds down to whole packs.
                    if (_iPackqty != 0)
                    {
                        _iTemp = (int)(_Ord_Qty_Back / _iPackqty);
                        dr["ord_qty"] = _iTemp * (_iPackqty);
                    }
                    else
                    {
                        dr["ord_qty"] = _Ord_Qty_Back;
                    }
                }
            }
            // Commits the computed values so the table has no pending changes before binding or
            // after a partial refresh.
            m_dtTable_T.AcceptChanges();
        }
        private void chkHeadjqtyZeroHide_Click(object sender, RoutedEventArgs e)
        {
            // The state is saved as bool text, then every grid is cleared and queried again. Only
            // the third tab's query reads this setting.
            m_cfgForm.SetValue("chkHeadjqtyZeroHide", chkHeadjqtyZeroHide.IsChecked.ToString());
            SetGridInit();
        }
    }
}
