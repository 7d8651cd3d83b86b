// 일별재고현황(StockDailyReportUC)의 본체: 생성자와 필드, 화면 준비, 조회, 재고수정 뒤 한 줄 갱신, 닫기.
// 조회는 이 화면의 조각들을 잇는다: 기간 앞까지의 재고(GetPreQtySQL_Datatable, 기초재고 yyyymm 000000부터 시작일 전날까지),
// 기간 입출고(GetInOutQtySQL_Datatable), 비제이무역(AddonLebj6307)의 거래처그룹별 출고(GetOutQtySQL_Datatable_Alrovex)를
// 사업장·창고·(랙)·상품별로 합쳐 현재고 = 이전재고 + 입고 - 출고로 보인다. 형제 화면 StockFinalReportUC(최종재고현황)와 같은 꼴.
// 옵션 창(StockDailyOptionWindow)이 고르는 일곱 값(chkHidePD 등)은 화면의 체크박스가 아니라 bool 필드다 (btnOption_Click가 읽어 넣는다).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Docking.Base;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    public partial class StockDailyReportUC
    {
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        private DataTable m_dtTable;
        /// <summary>
        /// Result table rebuilt by each RefreshSheet. After sorting, it is replaced by a
        /// DefaultView.ToTable copy, so the grid and RefreshSheetRow work on that sorted copy.
        /// </summary>
        private int selectCount;
        /// <summary>마지막 조회의 기간 앞 재고 / 기간 입출고 결과.</summary>
        private DataTable GetPreQtySQL_Dt, GetInOutQtySQL_Dt;

        // 옵션 (일별재고현황_*)
        private bool chkHidePD;         // 비관리상품포함: 숨긴 상품(p.hidden)도
        private bool chkViewZero;       // 재고0포함
        private bool chkViewNoPD;       // 비재고상품보기: 재고관리하지 않는 상품도
        private bool chkViewCategory;   // 분류별소계보기
        private bool chkViewPD;         // 품목별소계보기
        private bool chkNoBuyVat;       // 매입전표자료부가세제외: 단가를 공급가로
        private bool chkViewAllProd;    // 전체상품보기: 입출고가 없는 상품도

        private bool m_bIsShowPriceSum = false;
        /// <summary>
        /// Read from config in InitControls. When it is true, InitLoadplaceColumnAllShow adds
        /// per-storehouse loadplace columns to the grid.
        /// </summary>
        private bool m_isLoadplaceColumnShow = false;
        /// <summary>
        /// Holds the storehouse list string that the current loadplace columns were built from.
        /// </summary>
        private string m_after_storehouses_loadplace = "";
        /// <summary>
        /// Storehouse rows behind the loadplace columns. InitLoadplaceColumnAllShow disposes and
        /// reloads it each time.
        /// </summary>
        private DataTable m_storeHouses_loadplace = null;
        private DataTable m_product_loadplaces = null;

        /// <summary>sale_d.slip_type 가운데 재고 통계에서 빼는 계정별매출 (GetInOutQtySQL이 쓰는 11).</summary>
        private enum comSaleClass { Acc = 11 }

        /// <summary>
        /// The form config must be loaded before the grid config, because the grid config is keyed
        /// by the form config's ID.
        /// </summary>
        public StockDailyReportUC()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        #region 화면 준비 / 닫기
        /// <summary>
        /// If InitControls returns false (only when LoadedCommon fails), the screen closes itself
        /// instead of showing half-initialised controls.
        /// </summary>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            if (InitControls() == false) Close();
        }

        /// <summary>
        /// Saves both the form settings and the grid layout, so column changes survive to the next
        /// open.
        /// </summary>
        private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only a bare F5 runs the query, and it goes through the button click, so it takes
            // exactly the same path as pressing 조회.
            if (e.Key == Key.F5 && e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Fills combos and finders, restores options, then styles the grid. Loadplace columns come
        /// last because they are added to the already styled grid.
        /// </summary>
        private bool InitControls()
        {
            if (LoadedCommon(m_cfgForm) == false) return false;

            // Both ends default to today, so a first query shows stock up to yesterday as 이전재고 and
            // today's movement as 입고/출고.
            dtpDate.SelectedDate1 = DateTime.Today;
            dtpDate.SelectedDate2 = DateTime.Today;

            // Each combo gets an ALL item at index 0. GetStockWhere and GetProductWhere treat
            // SelectedIndex > 0 as "a filter was chosen".
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true), FillComboBoxUtil.TopItemType.ALL);
            FillComboBoxUtil.Fill(cmbProductCategory2, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), FillComboBoxUtil.TopItemType.ALL);
            FillComboBoxUtil.Fill(cmbProductCategory3, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), FillComboBoxUtil.TopItemType.ALL);
            FillComboBoxUtil.Fill(cmbMaker, ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL);

            // 사업장: 로그인 사업장, 전 사업장 재고조회 권한이 없으면 바꿀 수 없다 (최종재고현황과 같다)
            fbOffices.SetTextCode(GVar.LoginUser.OfficeCode, GVar.LoginUser.OfficeName);
            // Multi-select office finder. Office-by-office mode is switched on only when the
            // AddonOfficesDirector addon is set.
            OfficesFindWindow.Params vParams = new OfficesFindWindow.Params("");
            vParams.IsAllowMultiSelect = true;
            if (GVar.ConfigDB.AddonOfficesDirector) vParams.IsOfficeXOffice = true;
            fbOffices.Parms = vParams;
            // The finder is locked to the login office when the user is not admin, more than one
            // office exists, and the user lacks the all-office stock view right. With a single
            // office there is nothing to lock.
            if (!GVar.LoginUser.IsAdmin && OfficesTable.GetCountAll(GVar.Db, false) > 1 && !GVar.Auth.AllOfficeStockView)
                fbOffices.IsEnabled = false;

            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""), FillComboBoxUtil.TopItemType.ALL);
            // Exactly one of the two storehouse controls is visible. GetStockWhere reads the
            // multi-select one under AddonGoldentr and the single combo otherwise.
            cmbStoreHouses_Multi.Visibility = GVar.ConfigDB.AddonGoldentr ? Visibility.Visible : Visibility.Collapsed;
            cmbStoreHouses.Visibility = GVar.ConfigDB.AddonGoldentr ? Visibility.Collapsed : Visibility.Visible;
            if (GVar.ConfigDB.AddonGoldentr)
                FillComboBoxUtil.Fill(cmbStoreHouses_Multi, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""));

            // Rack controls exist only under WMS. The rack-case list is filled from the rack
            // combo's selected value, so the rack combo must be filled first.
            cmbRack.Visibility = cmbRackCase.Visibility = GVar.ConfigDB.AddonWms ? Visibility.Visible : Visibility.Collapsed;
            if (GVar.ConfigDB.AddonWms)
            {
                FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(GVar.LoginUser.StoreHouseCode, ""), FillComboBoxUtil.TopItemType.ALL);
                FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData((int)cmbRack.SelectedValue, ""), FillComboBoxUtil.TopItemType.ALL);
            }
            // Product type combo only under AddonJejoPro. GetProductWhere filters on it only when
            // its value converts to 0 or more.
            cmbProdType.Visibility = GVar.ConfigDB.AddonJejoPro ? Visibility.Visible : Visibility.Collapsed;
            if (GVar.ConfigDB.AddonJejoPro)
                FillComboBoxUtil.Fill(cmbProdType, ProductTypeTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL);

            // Multi-select product finder. When its ResultMutiCode is non-empty, GetProductWhere
            // appends it straight after the pcode field as an SQL fragment.
            ProductFindWindow.Params prodParams = new ProductFindWindow.Params("");
            prodParams.IsAllowMultiSelect = true;
            prodParams.IsShowBoxData = false;
            prodParams.IsShowSetData = false;
            prodParams.IsMultiQtyView = false;
            prodParams.IsStockReportYn = true;
            fbProduct.Parms = prodParams;

            // Buy-side customer finder. GetProductWhere turns it into a p.cust_buy_code condition.
            CustomersFindWindow.Params custParams = new CustomersFindWindow.Params("");
            custParams.BizMode = BizMode.BUY;
            custParams.IsAllowAddNew = false;
            custParams.IsAllowMultiSelect = true;
            fbCustomersBuy.Parms = custParams;

            // 비제이무역: 평균출고 계산일수, 나눔수
            txtAvgQtyCalcDays.Visibility = txtDivideNum.Visibility = GVar.ConfigDB.AddonLebj6307 ? Visibility.Visible : Visibility.Collapsed;
            // Empty fields are set to "0" so they always hold a number.
            if (txtAvgQtyCalcDays.Text == "") txtAvgQtyCalcDays.Text = "0";
            if (txtDivideNum.Text == "") txtDivideNum.Text = "0";

            // Fills the loadplace combo for the login office and the storehouse currently
            // selected.
            InitLoadPlace(GVar.LoginUser.OfficeCode, cmbStoreHouses.SelectedValue);

            // Restores the two on-screen checkboxes; the stored text must parse as a bool.
            chkShowMinus.IsChecked = bool.Parse(m_cfgForm.GetValue("마이너스_재고만_보기", "False"));
            chkShowOnlyDeal.IsChecked = bool.Parse(m_cfgForm.GetValue("입출_품목만_조회", "False"));
            LoadOptions();

            InitSpread();

            // Loadplace columns are built only when the config flag is set; otherwise the grid
            // keeps its standard columns.
            m_isLoadplaceColumnShow = bool.Parse(m_cfgForm.GetValue("일별재고현황_적재위치칼럼표시", false.ToString()));
            if (m_isLoadplaceColumnShow) InitLoadplaceColumnAllShow();
            return true;
        }

        /// <summary>옵션 창이 저장하는 값들 (btnOption_Click가 창을 닫은 뒤 읽는 것과 같은 키).</summary>
        private void LoadOptions()
        {
            // Every key defaults to "False", so a fresh user gets all seven options off.
            chkHidePD = bool.Parse(m_cfgForm.GetValue("일별재고현황_비관리상품포함", "False"));
            chkViewZero = bool.Parse(m_cfgForm.GetValue("일별재고현황_재고0포함", "False"));
            chkViewNoPD = bool.Parse(m_cfgForm.GetValue("일별재고현황_비재고상품보기", "False"));
            chkViewCategory = bool.Parse(m_cfgForm.GetValue("일별재고현황_분류별소계보기", "False"));
            chkViewPD = bool.Parse(m_cfgForm.GetValue("일별재고현황_품목별소계보기", "False"));
            chkNoBuyVat = bool.Parse(m_cfgForm.GetValue("일별재고현황_매입전표자료부가세제외", "False"));
            chkViewAllProd = bool.Parse(m_cfgForm.GetValue("일별재고현황_전체상품보기", "False"));
            m_bIsShowPriceSum = bool.Parse(m_cfgForm.GetValue("일별재고현황_단가_기본매입가_합계_보기", false.ToString()));
        }

        private void InitSpread()
        {
            // Styles the grid with a SUM custom summary. The loops below add per-column total
            // summaries.
            dataGrid1.SetMjStyle(m_cfgGrid, this, summaryType: MjDataGrid.CustomSummaryType.SUM);

            // Quantity columns use the configured quantity decimals and are summed in the total
            // row.
            foreach (string f in new[] { "pre_qty", "in_qty", "out_qty", "cur_qty", "ord_qty", "aft_qty", "schedule_qty" })
            {
                dataGrid1.SetColumnTypeNumber(f, GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
                dataGrid1.AddTotalSummary(f, GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
            }
            // Box, bowl and piece counts are whole numbers, so they get 0 decimals.
            foreach (string f in new[] { "box_qty", "bowl_qty", "piece_qty" })
            {
                dataGrid1.SetColumnTypeNumber(f, 0, false, false, true, false);
                dataGrid1.AddTotalSummary(f, 0, DevExpress.Data.SummaryItemType.Sum);
            }
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("schedule_total", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            // Prices are averaged, not summed, in the total row, since a sum of unit prices means
            // nothing.
            dataGrid1.AddTotalSummary("price", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Average);
            dataGrid1.AddTotalSummary("buyprice", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Average);

            // Column visibility follows feature flags. Both price columns are also hidden when the
            // user may not see buy prices.
            dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("piece_qty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("ord_qty", !GVar.ConfigDB.AddonChltmdans);
            dataGrid1.SetColumnHidden("aft_qty", !GVar.ConfigDB.AddonChltmdans);
            dataGrid1.SetColumnHidden("rname", !GVar.ConfigDB.AddonWms);
            dataGrid1.SetColumnHidden("rcname", !GVar.ConfigDB.AddonWms);
            if (GVar.Auth.IsShowBuyPrice == false)
            {
                dataGrid1.SetColumnHidden("buyprice", true);
                dataGrid1.SetColumnHidden("price", true);
            }
        }

        /// <summary>
        /// Disposes the previous storehouse table, reloads it from the configured list, rebuilds
        /// the columns and remembers which list they came from.
        /// </summary>
        private void InitLoadplaceColumnAllShow()
        {
            if (m_storeHouses_loadplace != null) m_storeHouses_loadplace.Dispose();
            m_storeHouses_loadplace = null;
            string storehouses = m_cfgForm.GetValue("일별재고현황_적재위치표시창고", "");
            m_storeHouses_loadplace = LoadStorehousesLoadplace(storehouses);

            ClearLoadplaceGridColumns();
            AddLoadplaceGridColumns(m_storeHouses_loadplace);
            m_after_storehouses_loadplace = storehouses;
        }
        #endregion

        #region 조회
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        /// <summary>
        /// 재고 조각들의 sWHERE: 창고·랙·적재위치·상품 조건과 GROUP BY s.pcode, s.scode(, 랙) (조각들이 사무소 열을 덧붙인다).
        /// 상품분류 조건은 조각들이 product_category를 잇는 경우(상품명이 비고 분류를 고름)에만.
        /// </summary>
        private string GetStockWhere()
        {
            // WHERE conditions come first and GROUP BY last. Example: storehouse 3 and product 17
            // with defaults gives " AND s.scode = 3 AND s.pcode = 17 AND p.hidden = 0 GROUP BY
            // s.pcode, s.scode".
            string w = string.Empty;
            if (GVar.ConfigDB.AddonGoldentr)
            {
                if (cmbStoreHouses_Multi.SelectedItems.Count > 0) w += " AND s.scode " + FillComboBoxUtil.GetComboBoxEditString(cmbStoreHouses_Multi, false);
            }
            else if (cmbStoreHouses.SelectedIndex > 0) w += " AND s.scode = " + cmbStoreHouses.SelectedValue;
            if (GVar.ConfigDB.AddonWms)
            {
                if (cmbRack.SelectedIndex > 0) w += " AND s.rcode = " + cmbRack.SelectedValue;
                if (cmbRackCase.SelectedIndex > 0) w += " AND s.rccode = " + cmbRackCase.SelectedValue;
            }
            // The pd alias exists only when RefreshSheet adds the product_loadplace join, which it
            // does under the same SelectedIndex > 0 test.
            if (cmbLoadPlace.SelectedIndex > 0) w += " AND pd.loadplace = '" + EscapeSqlLiteral(cmbLoadPlace.SelectedValue.ToString()) + "'";
            w += GetProductWhere("s.pcode");
            w += " GROUP BY s.pcode, s.scode";
            // Under WMS the grouping also splits by rack and rack case. RefreshSheet's RowKey
            // includes them too, so each rack position stays a separate row.
            if (GVar.ConfigDB.AddonWms) w += ", s.rcode, s.rccode";
            return w;
        }

        /// <summary>상품 조건 (p = product_m): 상품·분류·색상·제조사·제품구분·상품그룹·매입처, 재고관리/숨김 여부.</summary>
        private string GetProductWhere(string _pcodeField)
        {
            string w = string.Empty;
            // Precedence: a multi-selection wins, then a single code, then a name LIKE match, then
            // the category. So picking a product ignores the category combo.
            if (string.IsNullOrEmpty(fbProduct.ResultMutiCode))
            {
                // A code of 0 or less counts as no product. The code text must be numeric for
                // int.Parse.
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0) w += " AND " + _pcodeField + " = " + fbProduct.Code;
                else
                {
                    // The category filter uses pc, which is joined only when the product name is
                    // empty and a category is chosen. This matches the join condition in
                    // AddAllProducts.
                    if (fbProduct.Text != string.Empty) w += " AND p.name LIKE '%" + EscapeSqlLiteral(fbProduct.Text) + "%'";
                    else if (cmbProductCategory.SelectedIndex > 0) w += " AND pc.code2 LIKE '%" + EscapeSqlLiteral(cmbProductCategory.SelectedValue?.ToString()) + "%'";
                }
            }
            else w += " AND " + _pcodeField + " " + fbProduct.ResultMutiCode;

            // Limits the result to stock-managed products unless a single product is picked or
            // either option asks for all products.
            if (fbProduct.Code == string.Empty && !chkViewNoPD && !chkViewAllProd) w += " AND p.stock_mng_yn = true";
            if (!chkHidePD) w += " AND p.hidden = 0";
            // Packs the picker's A, R, G and B bytes into one int for comparison with
            // p.color_code. A result of 0 (all four bytes zero) applies no colour filter.
            int color = BitConverter.ToInt32(new byte[] { pceColer_code.Color.A, pceColer_code.Color.R, pceColer_code.Color.G, pceColer_code.Color.B }, 0);
            if (color != 0) w += " AND p.color_code = " + color;
            if (cmbMaker.SelectedIndex > 0) w += " AND p.maker_code = " + cmbMaker.SelectedValue;
            if (GVar.ConfigDB.AddonJejoPro && cmbProdType.SelectedValue != null && GMod.ConvertToInt(cmbProdType.SelectedValue) >= 0)
                w += string.Format(" AND p.prod_type = {0}", cmbProdType.SelectedValue);
            if (cmbProductCategory2.SelectedIndex > 0) w += " AND p.prod_cate_code2 = " + cmbProductCategory2.SelectedValue;
            if (cmbProductCategory3.SelectedIndex > 0) w += " AND p.prod_cate_code3 = " + cmbProductCategory3.SelectedValue;
            // The buy customer filter uses the single code unless the finder also carries a
            // multi-selection fragment.
            if (!string.IsNullOrEmpty(fbCustomersBuy.Code))
            {
                if (string.IsNullOrEmpty(fbCustomersBuy.ResultMutiCode)) w += " AND p.cust_buy_code = " + fbCustomersBuy.Code;
                else w += " AND p.cust_buy_code " + fbCustomersBuy.ResultMutiCode;
            }
            return w;
        }

        /// <summary>
        /// Builds the merge key. Example: office 1, storehouse 2, product 17, no rack gives
        /// "1|2|17||". Rows from different sources with equal keys become one grid row.
        /// </summary>
        private static string RowKey(object _ocode, object _scode, object _pcode, object _rcode, object _rccode)
        {
            return string.Format("{0}|{1}|{2}|{3}|{4}", _ocode, _scode, _pcode, _rcode, _rccode);
        }

        private void RefreshSheet()
        {
            // Clears the grid first, so an early return below leaves it empty rather than showing
            // stale rows.
            dataGrid1.ItemsSource = null;
            // An emptied office finder is reset to the login office before the fragments read it.
            if (string.IsNullOrEmpty(fbOffices.Code)) fbOffices.SetTextCode(GVar.LoginUser.OfficeCode, GVar.LoginUser.OfficeName);
            DateTime date1 = dtpDate.SelectedDate1;

            // The wait dialog is closed in finally, so it also closes on every early return when a
            // fragment yields null.
            WaitDialog wait = new WaitDialog(Owner, Properties.Resources.Str04546);
            try
            {
                string sWhere = GetStockWhere();
                // 적재위치를 고르면 product_loadplace(pd)를 잇는다; {0}은 조각마다의 창고 열 (scode, scode_i, scode_o).
                // 조각 4·5는 잇기마다 괄호를 여는 꼴이라 닫는 괄호까지, 조각 6은 괄호 없이.
                string sAddTable = cmbLoadPlace.SelectedIndex > 0 ? " INNER JOIN product_loadplace AS pd ON (pd.pcode = s.pcode AND pd.scode = s.{0}))" : string.Empty;
                string sAddTableAlr = cmbLoadPlace.SelectedIndex > 0 ? " INNER JOIN product_loadplace AS pd ON (pd.pcode = s.pcode AND pd.scode = s.{0})" : string.Empty;

                // 이전재고 covers everything up to the day before the period starts. Example: a period
                // starting on the 10th counts stock through the 9th.
                GetPreQtySQL_Dt = GetPreQtySQL_Datatable(sWhere, "0000-01-01", date1.AddDays(-1).ToString("yyyy-MM-dd"), sAddTable);
                if (GetPreQtySQL_Dt == null) return;
                GetInOutQtySQL_Dt = GetInOutQtySQL_Datatable(sWhere, sAddTable);
                if (GetInOutQtySQL_Dt == null) return;
                DataTable dtAlr = null;
                if (GVar.ConfigDB.AddonLebj6307)
                {
                    dtAlr = GetOutQtySQL_Datatable_Alrovex(sWhere, sAddTableAlr);
                    if (dtAlr == null) return;
                }

                // The extra outgoing-by-group columns exist only when the addon data was fetched.
                m_dtTable = NewSheetTable(dtAlr != null);
                var rows = new Dictionary<string, DataRow>();
                // Finds or creates the merged row for a source row. New rows are kept only in the
                // dictionary; they reach the table after filtering below. Without WMS the rack
                // parts are "", matching the keys made by AddAllProducts.
                Func<DataRow, DataRow> rowOf = src =>
                {
                    object rcode = GVar.ConfigDB.AddonWms && src.Table.Columns.Contains("rcode") ? src["rcode"] : "";
                    object rccode = GVar.ConfigDB.AddonWms && src.Table.Columns.Contains("rccode") ? src["rccode"] : "";
                    string key = RowKey(src["ocode"], src["scode"], src["pcode"], rcode, rccode);
                    DataRow r;
                    if (!rows.TryGetValue(key, out r))
                    {
                        r = m_dtTable.NewRow();
                        r["ocode"] = src["ocode"]; r["scode"] = src["scode"]; r["pcode"] = src["pcode"];
                        r["rcode"] = rcode.ToString(); r["rccode"] = rccode.ToString();
                        // Zero defaults let CalcRow cast to double even when a key appears in only
                        // one source.
                        foreach (string f in new[] { "pre_qty", "in_qty", "out_qty" }) r[f] = 0d;
                        rows.Add(key, r);
                    }
                    return r;
                };
                // Values are assigned, not added. This relies on each source being grouped, so a
                // key occurs at most once per table.
                foreach (DataRow src in GetPreQtySQL_Dt.Rows) rowOf(src)["pre_qty"] = GMod.ConvertToDouble(src["pre_qty"]);
                foreach (DataRow src in GetInOutQtySQL_Dt.Rows)
                {
                    DataRow r = rowOf(src);
                    r["in_qty"] = GMod.ConvertToDouble(src["in_qty"]);
                    r["out_qty"] = GMod.ConvertToDouble(src["out_qty"]);
                }
                if (dtAlr != null)
                {
                    foreach (DataRow src in dtAlr.Rows)
                    {
                        DataRow r = rowOf(src);
                        foreach (string f in new[] { "out_qty_A", "out_qty_B", "out_qty_C", "aver_qty_A", "aver_qty_B", "total_out_qty" })
                            r[f] = GMod.ConvertToDouble(src[f]);
                    }
                }
                // Runs before FillProductInfo so the added zero rows also get names and prices.
                if (chkViewAllProd) AddAllProducts(rows);

                FillProductInfo(rows.Values.ToList());
                // Example: pre 5, in 0, out 5 gives cur 0. That row is dropped unless 재고0포함 or
                // 전체상품보기 is on; with 입출품목만 it stays because out is 5. 마이너스재고만 keeps only cur < 0.
                foreach (DataRow r in rows.Values)
                {
                    CalcRow(r);
                    double cur = (double)r["cur_qty"];
                    if (!chkViewZero && !chkViewAllProd && cur == 0) continue;
                    if (chkShowMinus.IsChecked == true && cur >= 0) continue;
                    if (chkShowOnlyDeal.IsChecked == true && (double)r["in_qty"] == 0 && (double)r["out_qty"] == 0) continue;
                    m_dtTable.Rows.Add(r);
                }

                // Category sorting comes first when category subtotals are shown. ToTable
                // materialises the view's order into a new table for the steps and grid that
                // follow.
                m_dtTable.DefaultView.Sort = chkViewCategory ? "prod_cate_name, pname, pcode, storehouse" : "pname, pcode, storehouse";
                m_dtTable = m_dtTable.DefaultView.ToTable();

                // After SetScheduleQty, under AddonChltmdans ord_qty copies schedule_qty, with a
                // missing value counted as 0.
                SetScheduleQty();
                if (GVar.ConfigDB.AddonChltmdans)
                {
                    foreach (DataRow r in m_dtTable.Rows) r["ord_qty"] = r["schedule_qty"] == DBNull.Value ? 0d : r["schedule_qty"];
                }
                UpdateProductLoadplaces();

                // Only these quantity columns get subtotals; price, order and addon columns do
                // not.
                string[] sumFields = { "pre_qty", "in_qty", "out_qty", "cur_qty", "box_qty", "bowl_qty", "piece_qty" };
                // With both options on, subtotals nest by category and then product. The grand
                // total row is added only when some subtotal was added.
                if (chkViewCategory && chkViewPD)
                    dataGrid1.AddSubTotalRowMutliIndicate(m_dtTable, new[] { "prod_cate_name", "pcode" }, sumFields, "[소계]", "pname");
                else if (chkViewCategory)
                    dataGrid1.AddSubTotalRowSingleIndicate(m_dtTable, "prod_cate_name", sumFields, "[소계]", "pname");
                else if (chkViewPD)
                    dataGrid1.AddSubTotalRowSingleIndicate(m_dtTable, "pcode", sumFields, "[소계]", "pname");
                if (chkViewCategory || chkViewPD)
                    dataGrid1.AddGrandTotalSummaryRow(m_dtTable, "pcode", sumFields, "[합계]", "pname");
                // Marks all rows unchanged before binding, so later edits such as RefreshSheetRow
                // start from a clean state.
                m_dtTable.AcceptChanges();

                dataGrid1.ItemsSource = m_dtTable;
                if (m_dtTable.Rows.Count == 0) FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }
            finally
            {
                wait.Close();
            }
        }

        /// <summary>
        /// 결과 표. 13번째 열(0부터)은 상품명 pname이다: 소계/합계 줄의 글("[합계]")이 들어가고, 재고수정(StockEditWindowShow)이 그 자리로 합계 줄을 가린다.
        /// </summary>
        private static DataTable NewSheetTable(bool _isAlrovex)
        {
            // rcode and rccode are strings so that "" can mean "no rack", the same way the merge
            // keys use it.
            DataTable t = new DataTable();
            t.Columns.Add("ocode", typeof(int)); t.Columns.Add("office", typeof(string));
            t.Columns.Add("scode", typeof(int)); t.Columns.Add("storehouse", typeof(string));
            t.Columns.Add("rcode", typeof(string)); t.Columns.Add("rname", typeof(string));
            t.Columns.Add("rccode", typeof(string)); t.Columns.Add("rcname", typeof(string));
            t.Columns.Add("pcode", typeof(int)); t.Columns.Add("code1", typeof(string)); t.Columns.Add("code2", typeof(string));
            t.Columns.Add("color", typeof(int)); t.Columns.Add("loadplace", typeof(string));
            t.Columns.Add("pname", typeof(string));
            t.Columns.Add("norm", typeof(string)); t.Columns.Add("unit", typeof(string));
            t.Columns.Add("maker_name", typeof(string)); t.Columns.Add("prod_cate_name", typeof(string));
            t.Columns.Add("packqty", typeof(int)); t.Columns.Add("bowlpackqty", typeof(int));
            t.Columns.Add("buyprice", typeof(double)); t.Columns.Add("price", typeof(double));
            foreach (string f in new[] { "pre_qty", "in_qty", "out_qty", "cur_qty", "box_qty", "bowl_qty", "piece_qty", "ord_qty", "schedule_qty", "schedule_total" })
                t.Columns.Add(f, typeof(double));
            if (_isAlrovex)
                foreach (string f in new[] { "out_qty_A", "out_qty_B", "out_qty_C", "aver_qty_A", "aver_qty_B", "total_out_qty" })
                    t.Columns.Add(f, typeof(double));
            // Set to 0 on data rows by FillProductInfo.
            t.Columns.Add("isSubTotal", typeof(int));
            return t;
        }

        /// <summary>전체상품보기: 조건에 맞는 상품 가운데 입출고가 없는 것도 (한 창고면 그 창고, 아니면 로그인 창고의) 0 줄로.</summary>
        private void AddAllProducts(Dictionary<string, DataRow> _rows)
        {
            int ocode = string.IsNullOrEmpty(fbOffices.ResultMutiCode) ? fbOffices.GetCodeToInt(GVar.LoginUser.OfficeCode) : GVar.LoginUser.OfficeCode;
            // Uses the single storehouse selected in the combo, or otherwise the login user's
            // storehouse.
            int scode = !GVar.ConfigDB.AddonGoldentr && cmbStoreHouses.SelectedIndex > 0 ? GMod.ConvertToInt(cmbStoreHouses.SelectedValue) : GVar.LoginUser.StoreHouseCode;
            string sql = "SELECT p.code AS pcode FROM product_m AS p";
            // The category join is needed because GetProductWhere's category filter refers to pc.
            // It uses the same condition under which that filter is produced.
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0) sql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            // Set products are excluded from the zero rows.
            sql += " WHERE p.set_yn = 0" + GetProductWhere("p.code");
            DataTable dt = GVar.Db.GetDataTable(sql);
            if (dt == null) return;
            foreach (DataRow src in dt.Rows)
            {
                // Skips a product already present in any row, whatever its office or storehouse,
                // so a product with movement anywhere gets no extra zero row.
                if (_rows.Values.Any(r => (int)r["pcode"] == GMod.ConvertToInt(src["pcode"]))) continue;
                DataRow r = m_dtTable.NewRow();
                r["ocode"] = ocode; r["scode"] = scode; r["pcode"] = src["pcode"]; r["rcode"] = ""; r["rccode"] = "";
                r["pre_qty"] = 0d; r["in_qty"] = 0d; r["out_qty"] = 0d;
                // The key uses empty rack parts, matching rows built by rowOf without WMS.
                _rows.Add(RowKey(ocode, scode, src["pcode"], "", ""), r);
            }
        }

        /// <summary>상품·사업장·창고·랙 이름과 기본매입가(product_d), 기간의 매입단가(매입전표 금액/수량, 부가세 제외 옵션이면 공급가).</summary>
        private void FillProductInfo(List<DataRow> _rows)
        {
            // With no rows there is nothing to look up, and this also avoids an empty IN () list.
            if (_rows.Count == 0) return;
            // Distinct product codes form the IN list shared by the product, product_d and
            // purchase queries.
            string pcodes = string.Join(",", _rows.Select(r => r["pcode"].ToString()).Distinct());
            string sql = "SELECT p.code AS pcode, p.code1, p.code2, p.name AS pname, p.norm, p.unit, p.color_code, p.packqty, p.bowlpackqty"
                + ", IFNULL(k.name, '') AS maker_name, IFNULL(pc.name, '') AS prod_cate_name"
                + " FROM product_m AS p LEFT JOIN product_maker AS k ON p.maker_code = k.code"
                + " LEFT JOIN product_category AS pc ON p.prod_cate_code = pc.code"
                + " WHERE p.code IN (" + pcodes + ")";
            DataTable prod = GVar.Db.GetDataTable(sql);
            DataTable pd = GVar.Db.GetDataTable("SELECT pcode, ocode, buyprice, loadplace FROM product_d WHERE pcode IN (" + pcodes + ")");
            DataTable sh = GVar.Db.GetDataTable("SELECT code, name FROM storehouses");
            DataTable of = GVar.Db.GetDataTable("SELECT code, comp_name FROM offices");
            // The price basis is the supply amount when the VAT-exclusion option is on, otherwise
            // the total amount.
            string amt = chkNoBuyVat ? "d.sup_amt" : "d.tot_amt";
            // Average buy price per product and office over the period, using lines with qty > 0.
            // Example: 10 units for 1000 plus 5 units for 600 gives 1600 / 15 ≈ 106.67.
            DataTable bp = GVar.Db.GetDataTable(string.Format("SELECT d.pcode, m.ocode, SUM({0}) / SUM(d.qty) AS price FROM buy_m AS m INNER JOIN buy_d AS d ON m.midx = d.midx"
                + " WHERE m.dealdate BETWEEN @d1 AND @d2 AND d.qty > 0 AND d.pcode IN ({1}) GROUP BY d.pcode, m.ocode", amt, pcodes),
                new[] { GVar.Db.CreateDbParameter("@d1", dtpDate.SelectedDate1.Date), GVar.Db.CreateDbParameter("@d2", dtpDate.SelectedDate2.Date) });
            DataTable racks = GVar.ConfigDB.AddonWms ? GVar.Db.GetDataTable("SELECT code, name FROM wms_rack") : null;
            DataTable cases = GVar.ConfigDB.AddonWms ? GVar.Db.GetDataTable("SELECT code, name FROM wms_rack_case") : null;

            // Returns the first match's second column (the name), or its first column if the table
            // has only one. Returns null when the table is null or nothing matches.
            Func<DataTable, string, string> find = (t, filter) =>
            {
                if (t == null) return null;
                DataRow[] f = t.Select(filter);
                return f.Length > 0 ? f[0][f[0].Table.Columns.Count > 1 ? 1 : 0].ToString() : null;
            };
            foreach (DataRow r in _rows)
            {
                // A product missing from product_m leaves its name fields unset.
                DataRow[] p = prod == null ? new DataRow[0] : prod.Select("pcode = " + r["pcode"]);
                if (p.Length > 0)
                {
                    foreach (string f in new[] { "code1", "code2", "pname", "norm", "unit", "maker_name", "prod_cate_name" }) r[f] = p[0][f].ToString();
                    r["color"] = GMod.ConvertToInt(p[0]["color_code"]);
                    r["packqty"] = GMod.ConvertToInt(p[0]["packqty"]);
                    r["bowlpackqty"] = GMod.ConvertToInt(p[0]["bowlpackqty"]);
                }
                // Base buy price and loadplace are looked up per office. If no product_d row
                // exists, they fall back to 0 and "".
                DataRow[] d = pd == null ? new DataRow[0] : pd.Select(string.Format("pcode = {0} AND ocode = {1}", r["pcode"], r["ocode"]));
                r["buyprice"] = d.Length > 0 ? GMod.ConvertToDouble(d[0]["buyprice"]) : 0d;
                r["loadplace"] = d.Length > 0 ? d[0]["loadplace"].ToString() : "";
                DataRow[] b = bp == null ? new DataRow[0] : bp.Select(string.Format("pcode = {0} AND ocode = {1}", r["pcode"], r["ocode"]));
                r["price"] = b.Length > 0 ? GMod.ConvertToDouble(b[0]["price"]) : 0d;
                r["storehouse"] = find(sh, "code = " + r["scode"]) ?? "";
                r["office"] = find(of, "code = " + r["ocode"]) ?? "";
                if (GVar.ConfigDB.AddonWms)
                {
                    // Rack names are looked up only for non-empty codes, so rows without a rack
                    // show blanks.
                    r["rname"] = r["rcode"].ToString() == "" ? "" : find(racks, "code = " + r["rcode"]) ?? "";
                    r["rcname"] = r["rccode"].ToString() == "" ? "" : find(cases, "code = " + r["rccode"]) ?? "";
                }
                r["isSubTotal"] = 0;
            }
        }

        /// <summary>현재고 = 이전재고 + 입고 - 출고, 그리고 박스/보관박스/낱개 나눔.</summary>
        private static void CalcRow(DataRow _r)
        {
            // Rounding to 6 places removes floating error before the zero filters. Example: 0.1 +
            // 0.2 - 0.3 would be about 5.6e-17, which becomes 0.
            double cur = (double)_r["pre_qty"] + (double)_r["in_qty"] - (double)_r["out_qty"];
            cur = Math.Round(cur, 6);
            _r["cur_qty"] = cur;
            // Missing pack sizes count as 0. DivisionOrMod is called with modes 0, 2 and 1 for the
            // box, bowl and piece columns.
            int pack = _r["packqty"] == DBNull.Value ? 0 : (int)_r["packqty"];
            int bowl = _r["bowlpackqty"] == DBNull.Value ? 0 : (int)_r["bowlpackqty"];
            _r["box_qty"] = GMod.DivisionOrMod(cur, pack, 0, bowl);
            _r["bowl_qty"] = GMod.DivisionOrMod(cur, pack, 2, bowl);
            _r["piece_qty"] = GMod.DivisionOrMod(cur, pack, 1, bowl);
        }

        /// <summary>
        /// 재고수정(stock_edit 한 건) 뒤 고른 줄만 고친다: 조회기간 안의 날짜면 입고(+)/출고(-), 기간 앞이면 이전재고, 기간 뒤면 그대로.
        /// 수정 창은 그 줄의 창고(·랙)로만 적으므로 같은 창고일 때만 고친다.
        /// </summary>
        private void RefreshSheetRow(SaveMode _mode, string _dealdate, string _scode, string _qty, string _price, string _rcode, string _rccode)
        {
            // Works on the focused grid row and only for a newly added stock edit; other save
            // modes leave the sheet as it is.
            DataRowView rowView = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            if (rowView == null || _mode != SaveMode.ADDNEW) return;
            DataRow r = rowView.Row;
            // Codes are compared as strings, because the edit window passes its values as text.
            if (r["scode"].ToString() != _scode) return;
            if (GVar.ConfigDB.AddonWms && (r["rcode"].ToString() != _rcode || r["rccode"].ToString() != _rccode)) return;

            double qty = GMod.ConvertToDouble(_qty);
            DateTime dealdate = DateTime.Parse(_dealdate);
            // Example: period 10th–20th and an edit on the 15th with qty -3 adds 3 to out_qty, so
            // cur_qty drops by 3. An edit on the 5th changes pre_qty instead.
            if (dealdate < dtpDate.SelectedDate1.Date) r["pre_qty"] = (double)r["pre_qty"] + qty;
            else if (dealdate <= dtpDate.SelectedDate2.Date)
            {
                if (qty > 0) r["in_qty"] = (double)r["in_qty"] + qty;
                else r["out_qty"] = (double)r["out_qty"] - qty;
            }
            else return;
            // Recomputes current stock and its box split, then AcceptChanges keeps the row in the
            // unchanged state left by RefreshSheet.
            CalcRow(r);
            r.AcceptChanges();
        }
        #endregion

        /// <summary>
        /// 수량 칸을 두 번 누르면 (웹링크) 그 상품의 조회기간 유형별 거래현황을 연다: 입고 칸이면 매입, 그밖은 매출.
        /// </summary>
        private void BuySaleTypeWindowShow(string _fieldName)
        {
            // Rows with no product code are ignored, such as subtotal rows where pcode may be
            // empty.
            DataRowView row = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            if (row == null || row.Row["pcode"] == DBNull.Value) return;
            // Columns starting with "in_" open the buy report; every other quantity column opens
            // the sale report.
            BizMode mode = _fieldName.StartsWith("in_") ? BizMode.BUY : BizMode.SALE;
            BuySaleTypeReportUC uc = new BuySaleTypeReportUC(mode);
            // Passes the row's office, the query period, the product and the storehouse, so the
            // report opens already filtered to this row.
            uc.RefreshSheetFromCustomerBalance("", "", false, row.Row["ocode"].ToString(), dtpDate.SelectedDate1, dtpDate.SelectedDate2,
                row.Row["pcode"].ToString(), row.Row["pname"].ToString(), row.Row["scode"].ToString());
            ((MainWindow)Application.Current.MainWindow).MdiChildShow(uc, true);
        }
    }
}
