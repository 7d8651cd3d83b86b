/*
 * Lets a user pick one product, see every purchase and sales detail line that uses it, and rewrite
 * those lines under a new per-box inner quantity (packqty), or put back a packqty logged under an
 * earlier change. Choosing a product reads its current packqty into txtPackqty_now and then runs
 * the query. The query fills two DataTables, bound to the purchase and sales grids, through
 * near-identical SQL builders. Changing or restoring calls ProductTable.ProdPackQtyChange, and
 * reloads both grids only when that call reports a change. Form and grid settings are read in the
 * constructor, applied on load and written back on closing.
 */
using MjLib;
using MjWpfControls;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Docking.Base;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    #region <<♣♣ MarsaPackQtyChangeManageUC ♣♣>>
    /// <summary>
    /// MarsaPackQtyChangeManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class MarsaPackQtyChangeManageUC : MdiChildCommon
    {
        #region <<♣♣ 멤버 변수 ♣♣>>
        /// <summary>
        /// Result of the last purchase query and the purchase grid's ItemsSource; set to null when
        /// a product search fails.
        /// </summary>
        private DataTable m_dtTable_Buy = null;           //매입 메인 테이블
        /// <summary>
        /// Result of the last sales query and the sales grid's ItemsSource; handled the same way as
        /// the purchase table.
        /// </summary>
        private DataTable m_dtTable_Sale = null;          //매출 메인 테이블

        /// <summary>
        /// Per-form settings store keyed by this class's type name; it also holds the saved height
        /// of the sales grid row.
        /// </summary>
        private IConfigManager m_cfgForm = null;           //화면별 환경설정 관리자
        /// <summary>
        /// Grid layout settings, fetched by the form config's ID, so they depend on m_cfgForm being
        /// created first.
        /// </summary>
        private IConfigManager m_cfgGrid = null;           //그리드별 환경설정 관리자
        #endregion

        #region <<♣♣ 생성자 ♣♣>>
        /// <summary>
        /// 생성자
        /// </summary>
        public MarsaPackQtyChangeManageUC()
        {
            // InitializeComponent must run first so the named controls exist before any handler or
            // settings code touches them.
            InitializeComponent();

            //화면별 환경설정 관리자 가져오기
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid config is looked up by the form config's ID, so the two stores stay paired
            // for this screen.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }
        #endregion

        #region <<♣♣ Window_Loaded : 로딩완료 ♣♣>>
        /// <summary>
        /// Window_Loaded : 로딩완료
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //컨트롤 'enabled' given False at loading (공통처리. 찾기컨트롤은 공통사용방식사용)
            if (LoadedCommon(m_cfgForm) == false)
            {
                // The common load routine signalled a failure, so the screen closes before any
                // lookup or grid setup happens.
                Close();
                return;
            }

            //상품 찾기 창의 약식 사용 여부
            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                // Full product search window, single selection only, with no multi-quantity view,
                // because one product code drives all queries here.
                ProductFindWindow.Params ctParams = new ProductFindWindow.Params("");
                ctParams.IsAllowMultiSelect = false;
                ctParams.IsMultiQtyView = false;
                this.fbProduct.Parms = ctParams;
            }
            else
            {
                // Short-form search window with the same single-select settings; which of the two
                // is used comes only from the PC config flag above.
                ProductInformalFindWindow.Params ctParams = new ProductInformalFindWindow.Params("");
                ctParams.IsAllowMultiSelect = false;
                ctParams.IsMultiQtyView = false;
                this.fbProduct.Parms = ctParams;
            }

            //그리드 row height
            var conv = new System.Windows.GridLengthConverter();
            // The saved height is a string, by default "500", and GridLengthConverter turns it
            // back into a GridLength. Window_Closing writes it out with GridLength.ToString, so
            // values such as "2*" also survive the round trip.
            gridRowSale.Height = (GridLength)conv.ConvertFromString(m_cfgForm.GetValue("gridRowSale", "500").ToString());

            //화면 Spread Setting --------------------------------
            //화면 스프레드의 Style변경등 Setting 
            InitSpread();
        }
        #endregion
        
        #region <<♣♣ InitSpread : 스프레드 초기화 ♣♣>>
        /// <summary>
        /// InitSpread : 스프레드 초기화
        /// </summary>
        private void InitSpread()
        {
            // Both grids share the same column rules; only the grid being styled differs.
            InitSpread_Buy();
            InitSpread_Sale();
        }
        #endregion
        
        #region <<♣♣ InitSpread : 스프레드 초기화 - 매입 ♣♣>>
        /// <summary>
        /// InitSpread_Buy : 스프레드 초기화
        /// </summary>
        private void InitSpread_Buy()
        {
            //화면의 그리드 style을 mj style로 변경
            dataGrid_Buy.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.SUM);

            //컬럼 가시성 및 Format 세팅  -------------------------------------
            //내품수량 사용여부 따른 그리드 노출여부 처리
            if (!GVar.IsBoxUse)
            {
                // When boxes are off, packqty is hidden, but only if the user layout currently
                // shows it; an already hidden column is left alone.
                if (dataGrid_Buy.Columns["packqty"].Visible)
                {
                    dataGrid_Buy.SetColumnHidden("packqty", true);
                }
            }
            // The bowl inner quantity column follows the same pattern, under the bowl flag.
            if (!GVar.IsBowlUse)
            {
                if (dataGrid_Buy.Columns["bowlpackqty"].Visible)
                {
                    dataGrid_Buy.SetColumnHidden("bowlpackqty", true);
                }
            }

            //박스 사용여부 따른 그리드 노출여부 처리
            dataGrid_Buy.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            // Inside this branch IsBowlUse is true, so bowl_qty is made visible; when bowls are
            // off its visibility is not changed here.
            if (GVar.IsBowlUse)
            {
                dataGrid_Buy.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            }

            // Piece quantity is shown or hidden together with box quantity.
            dataGrid_Buy.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

            //컬럼 Format, 컬럼 중 특수한 컬럼(0)으로만 표출(사용자설정) 
            dataGrid_Buy.SetColumnTypeNumber("box_qty", 0);
            // Box, bowl and piece counts are shown as whole numbers (0 decimals); qty, price and
            // the amount columns below use the database-wide decimal settings.
            if (GVar.IsBowlUse)
            {
                dataGrid_Buy.SetColumnTypeNumber("bowl_qty", 0);
            }
            dataGrid_Buy.SetColumnTypeNumber("pce_qty", 0);

            //수량/단가/금액(공급가액,부가세,합계)
            dataGrid_Buy.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            // Price uses its own decimal count, and all amount columns (supply, VAT, discount,
            // total) share OptAmtDecNum.
            dataGrid_Buy.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid_Buy.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_Buy.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_Buy.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
            // Total amount uses the same amount precision, so the totals in the summary row match
            // the per-line format.
            dataGrid_Buy.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
        }
        #endregion

        #region <<♣♣ InitSpread : 스프레드 초기화 - 매출 ♣♣>>
        /// <summary>
        /// InitSpread_Sale : 스프레드 초기화
        /// </summary>
        private void InitSpread_Sale()
        {
            //화면의 그리드 style을 mj style로 변경
            dataGrid_Sale.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.SUM);

            //컬럼 가시성 및 Format 세팅  -------------------------------------
            //내품수량 사용여부 따른 그리드 노출여부 처리
            if (!GVar.IsBoxUse)
            {
                // Same rule as the purchase grid: packqty is hidden only when boxes are off and
                // the column is currently visible.
                if (dataGrid_Sale.Columns["packqty"].Visible)
                {
                    dataGrid_Sale.SetColumnHidden("packqty", true);
                }
            }
            // Bowl inner quantity is hidden when bowls are not in use and the column is showing.
            if (!GVar.IsBowlUse)
            {
                if (dataGrid_Sale.Columns["bowlpackqty"].Visible)
                {
                    dataGrid_Sale.SetColumnHidden("bowlpackqty", true);
                }
            }

            //박스 사용여부 따른 그리드 노출여부 처리
            dataGrid_Sale.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            // Runs only when bowls are in use, so the argument is always false and bowl_qty is
            // shown.
            if (GVar.IsBowlUse)
            {
                dataGrid_Sale.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            }
            // Piece quantity is tied to the box flag here as well.
            dataGrid_Sale.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

            //컬럼 Format, 컬럼 중 특수한 컬럼(0)으로만 표출(사용자설정) 
            dataGrid_Sale.SetColumnTypeNumber("box_qty", 0);
            // Bowl quantity is formatted only when bowls are in use, matching the visibility rule.
            if (GVar.IsBowlUse)
            {
                dataGrid_Sale.SetColumnTypeNumber("bowl_qty", 0);
            }
            // Piece count formatted as whole numbers, like the box count.
            dataGrid_Sale.SetColumnTypeNumber("pce_qty", 0);

            //수량/단가/금액(공급가액,부가세,합계)
            dataGrid_Sale.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            // Price and amounts get the same precision as in the purchase grid, so both grids line
            // up.
            dataGrid_Sale.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid_Sale.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_Sale.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_Sale.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
            // Total amount uses OptAmtDecNum like the other amount columns.
            dataGrid_Sale.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
        }
        #endregion
        #region <<♣♣ Window_ContentRendered : 렌더링완료 ♣♣>>
        /// <summary>
        /// Window_ContentRendered : 렌더링완료
        /// </summary>
        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
            //권한 체크
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE) == false)
            {
                // A view permission check failed, so the screen closes after it has been shown.
                Close();
                return;
            }
        }
        #endregion

        #region <<♣♣ Window_Closing : 창 닫기시작 ♣♣>>
        /// <summary>
        /// Window_Closing : 창 닫기시작
        /// </summary>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            //컨트롤 현재 상태 저장(공통처리)
            ClosingCommon(m_cfgForm);

            //Appearance 저장
            dataGrid_Buy.MjSaveLayout();
            // Both grid layouts are saved, so column order, width and visibility carry over to the
            // next opening.
            dataGrid_Sale.MjSaveLayout();

            //그리드 Row Height 저장
            m_cfgForm.SetValue("gridRowSale", gridRowSale.Height.ToString());
        }
        #endregion
        
        #region <<♣♣ Window_PreviewKeyDown : F2,F4키로 [수정] & [원복] 실행 ♣♣>>
        /// <summary>
        /// Window_PreviewKeyDown : F2,F4키로 [수정],[원복] 실행
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each shortcut works only with no modifier keys; otherwise the key passes through
            // unhandled. F2 updates, F4 restores, F5 queries and Esc closes, each by clicking the
            // matching button, so every shortcut runs the same checks as a mouse click.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        // Marking the key as handled stops the focused control from also acting on
                        // F2.
                        ControlsUtil.PerformClick(btnUpdate);
                        e.Handled = true;
                    }
                    return;

                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        // F4 triggers the restore flow, including its permission check and
                        // selection dialog.
                        ControlsUtil.PerformClick(btnRestore);
                        e.Handled = true;
                    }
                    return;


                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        // F5 re-runs the query through the button, so the "no product selected"
                        // check still applies.
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    return;

                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        // Escape closes through the Close button, which leads on to Window_Closing
                        // and its settings save.
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    return;
            }
        }
        #endregion

        #region <<♣♣ btnClose_Click : 닫기 ♣♣>>
        /// <summary>
        /// btnClose_Click : 닫기
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing raises Window_Closing, which saves the layouts and the row height.
            Close();
        }
        #endregion

        #region <<♣♣ btnQuery_Click : 조회 ♣♣>>
        /// <summary>
        /// btnQuery_Click : 조회
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            //시트 조회
            RefreshSheet();
        }
        #endregion

        #region <<♣♣ ToSqlValue : SQL 값 변환 ♣♣>>
        /// <summary>
        /// ToSqlValue : 숫자 코드는 그대로, 그 외는 따옴표 처리하여 SQL 값으로 변환
        /// </summary>
        private static string ToSqlValue(string sValue)
        {
            // A non-empty all-digit value is emitted bare, e.g. "123" becomes 123.
            if (!string.IsNullOrEmpty(sValue) && sValue.All(ch => ch >= '0' && ch <= '9'))
            {
                return sValue;
            }

            // Anything else is wrapped in single quotes with each quote doubled, e.g. A'B becomes
            // 'A''B'; null is first treated as an empty string.
            return "'" + (sValue ?? string.Empty).Replace("'", "''") + "'";
        }
        #endregion

        #region <<♣♣ RefreshSheet : 시트 조회 ♣♣>>
        /// <summary>
        /// RefreshSheet : 시트 조회
        /// </summary>
        private void RefreshSheet()
        {
            // With no product selected neither query runs, because both filter on the selected
            // product code.
            if (fbProduct.Code == "")
            {
                MessageBox.Show("상품을 선택하여 주십시오.", "확인");
                fbProduct.Focus();
                return;
            }

            // Purchase is loaded before sales, and each call replaces its own table and grid
            // binding.
            RefreshSheet_Buy();
            RefreshSheet_Sale();
        }
        #endregion
        #region <<♣♣ RefreshSheet_Buy : 시트 조회 - 매입 ♣♣>>
        /// <summary>
        /// RefreshSheet_Buy : 시트 조회
        /// </summary>
        private void RefreshSheet_Buy()
        {
            string sSql = string.Empty;
            // The mode is fixed, so every BUY/SALE choice below resolves to buy_m, buy_d and
            // acnt_code_buy.
            BizMode mode = BizMode.BUY;

            StringBuilder sb = new StringBuilder(); sb.Clear();
            // 매입 데이터
            sb.Append("select a.*"); 
            sb.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty, p.unit, p.tax_yn, k.name AS maker_name, p.stock_mng_yn");
            sb.Append(", p.remarks AS prod_remarks, p.prod_wt, pd.buyprice, pd.baseprice");
            sb.Append(", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10");
            sb.Append(", e.name AS charge_name");
            sb.Append(", s.name AS sname");
            sb.Append(", g.const_name");
            // Extra columns are added only under this config flag; autobuy_yn is a constant 0 per
            // row, not a stored value.
            if (GVar.ConfigDB.AddonSoltelio)
            {
                sb.Append(", 0 AS autobuy_yn, p.color_name");
            }
            sb.Append(", pd.saleprice");

            //회계 관련 코드 추가(회계 라이센스 체크)
            if (GVar.License.IsAcntDbLicensed)
            {
                // The account name column has a matching inner join on accounts, added only under
                // the same license check further down.
                sb.Append(", ac.name AS acntname");
            }
            sb.Append(", pd.loadplace");

            //S/N연동 사용여부
            if (GVar.ConfigDB.AddonSerialManager)
            {
                // A blank serialno column is added so the grid has the field when the serial
                // add-on is on.
                sb.Append(", '' AS serialno");
            }

            // Header deal date and customer fields, including vattype; the sales query leaves
            // vattype out.
            sb.Append(", m.dealdate, c.code1 as ccode1, c.comp_alias, c.comp_name, c.vattype");

            sb.AppendFormat(" from {0} m", (mode == BizMode.BUY) ? "buy_m" : "sale_m");
            sb.AppendFormat(" inner join {0} a on m.midx=a.midx", (mode == BizMode.BUY) ? "buy_d" : "sale_d");
            sb.Append(" inner join product_m p on a.pcode=p.code");
            // product_d is matched on both the product code and the header's ocode, so each line
            // gets the price row for its own ocode.
            sb.Append(" inner join product_d pd on p.code=pd.pcode and pd.ocode=m.ocode");
            sb.Append(" inner join employees e on a.charge_code=e.code");
            sb.Append(" inner join storehouses s on a.scode=s.code");
            sb.Append(" inner join constrt g on a.gcode=g.code");
            sb.Append(" inner join product_maker k on p.maker_code=k.code");
            // All joins are inner joins, so a line is left out if any referenced master row
            // (employee, storehouse, constrt, maker, customer) is missing.
            sb.Append(" inner join customers c on c.code = m.ccode");

            //회계 관련 코드 추가(회계 라이센스 체크)
            if (GVar.License.IsAcntDbLicensed)
            {
                // Joins the purchase account code column of product_d, which is chosen by the
                // fixed BUY mode.
                sb.AppendFormat(" inner join accounts ac on pd.{0}=ac.code", (mode == BizMode.BUY) ? "acnt_code_buy" : "acnt_code_sale");
            }
            // The code is escaped through ToSqlValue: all-digit codes stay unquoted, and any other
            // code becomes a quoted literal.
            sb.AppendFormat(" where a.pcode = {0}", ToSqlValue(fbProduct.Code));
            sSql = sb.ToString();

            //정렬순서대로 Order By
            sSql += " ORDER BY a.midx, a.seq";

            //시트 데이터 조회
            m_dtTable_Buy = GVar.Db.GetDataTable(sSql, true, false);
            if (m_dtTable_Buy != null)
                m_dtTable_Buy.Dispose();

            // The table bound to the grid is the result of this second call.
            m_dtTable_Buy = GVar.Db.GetDataTable(sSql, true, false);

            //그리드 리로드
            dataGrid_Buy.ItemsSource = m_dtTable_Buy;
        }
        #endregion
        #region <<♣♣ RefreshSheet_Sale : 시트 조회 - 매출 ♣♣>>
        /// <summary>
        /// RefreshSheet_Sale : 시트 조회
        /// </summary>
        private void RefreshSheet_Sale()
        {
            string sSql = string.Empty;
            // Fixed SALE mode, so the ternaries below choose sale_m, sale_d and acnt_code_sale.
            BizMode mode = BizMode.SALE;

            // Same column list as the purchase query, except it adds cust_buy_code_d under the
            // add-on flag and leaves out vattype.
            StringBuilder sb = new StringBuilder(); sb.Clear();
            // 매출 데이터
            sb.Append("select a.*"); 
            sb.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty, p.unit, p.tax_yn, k.name AS maker_name, p.stock_mng_yn");
            sb.Append(", p.remarks AS prod_remarks, p.prod_wt, pd.buyprice, pd.baseprice");
            sb.Append(", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10");
            sb.Append(", e.name AS charge_name");
            sb.Append(", s.name AS sname");
            sb.Append(", g.const_name");
            if (GVar.ConfigDB.AddonSoltelio)
            {
                sb.Append(", 0 AS autobuy_yn, p.color_name");
                // Exists only in the sales query, under the same add-on flag.
                sb.Append(", pd.cust_buy_code_d");
            }
            sb.Append(", pd.saleprice");

            //회계 관련 코드 추가(회계 라이센스 체크)
            if (GVar.License.IsAcntDbLicensed)
            {
                sb.Append(", ac.name AS acntname");
            }
            sb.Append(", pd.loadplace");

            //S/N연동 사용여부
            if (GVar.ConfigDB.AddonSerialManager)
            {
                sb.Append(", '' AS serialno");
            }

            // No vattype here, unlike the purchase query.
            sb.Append(", m.dealdate, c.code1 as ccode1, c.comp_alias, c.comp_name ");

            sb.AppendFormat(" from {0} m", (mode == BizMode.BUY) ? "buy_m" : "sale_m");
            sb.AppendFormat(" inner join {0} a on m.midx=a.midx", (mode == BizMode.BUY) ? "buy_d" : "sale_d");
            sb.Append(" inner join product_m p on a.pcode=p.code");
            sb.Append(" inner join product_d pd on p.code=pd.pcode and pd.ocode=m.ocode");
            sb.Append(" inner join employees e on a.charge_code=e.code");
            sb.Append(" inner join storehouses s on a.scode=s.code");
            sb.Append(" inner join constrt g on a.gcode=g.code");
            sb.Append(" inner join product_maker k on p.maker_code=k.code");
            sb.Append(" inner join customers c on c.code = m.ccode");

            //회계 관련 코드 추가(회계 라이센스 체크)
            if (GVar.License.IsAcntDbLicensed)
            {
                // Joins the sales account code column of product_d.
                sb.AppendFormat(" inner join accounts ac on pd.{0}=ac.code", (mode == BizMode.BUY) ? "acnt_code_buy" : "acnt_code_sale");
            }
            // Filters on the same selected product code as the purchase query, escaped the same
            // way.
            sb.AppendFormat(" where a.pcode = {0}", ToSqlValue(fbProduct.Code));
            sSql = sb.ToString();

            //정렬순서대로 Order By
            sSql += " ORDER BY a.midx, a.seq";

            //시트 데이터 조회
            m_dtTable_Sale = GVar.Db.GetDataTable(sSql, true, false);
            if (m_dtTable_Sale != null)
                m_dtTable_Sale.Dispose();

            // The grid is bound to the table from this second call.
            m_dtTable_Sale = GVar.Db.GetDataTable(sSql, true, false);

            //그리드 리로드
            dataGrid_Sale.ItemsSource = m_dtTable_Sale;
        }
        #endregion

        #region <<♣♣ fbProduct_AfterFind : 상품검색완료후 ♣♣>>
        /// <summary>
        /// fbProduct_AfterFind : 찾기컨트롤 수행 완료후
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // On a successful search the current packqty is read straight from product_m, so the
            // comparison in btnUpdate_Click starts from the stored value.
            if (succ == true)
            {
                string sSql = string.Empty;
                DataTable dt = null;

                // The product code goes through ToSqlValue, just as in the sheet queries.
                sSql = "SELECT a.packqty FROM product_m AS a WHERE a.code = " + ToSqlValue(fbProduct.Code);
                dt = GVar.Db.GetDataTable(sSql, true, false);
                if (dt.Rows.Count > 0)
                {
                    // Only the first row is used; with no row the textbox keeps its previous text.
                    txtPackqty_now.Text = dt.Rows[0]["packqty"].ToString();
                }

                // Goes through the Query button, so loading the grids runs the same path as F5.
                ControlsUtil.PerformClick(btnQuery);
            }
            else
            {
                // A failed search clears both tables and grids and resets the current packqty text
                // to 0.
                m_dtTable_Buy = null;
                m_dtTable_Sale = null;

                //그리드 리로드
                dataGrid_Buy.ItemsSource = m_dtTable_Buy;
                dataGrid_Sale.ItemsSource = m_dtTable_Sale;

                txtPackqty_now.Text = "0";
            }
        }
        #endregion

        #region <<♣♣ btnUpdate_Click : 내품수량 변경  ♣♣>>
        /// <summary>
        /// btnUpdate_Click : 내품수량 변경 
        /// </summary>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            //Auth 확인
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT) == false)
            {
                // Changing packqty needs input permission; the call returns without a message if
                // it is missing.
                return;
            }

            // Set by ProdPackQtyChange through its out parameter; grids are reloaded only when it
            // is true.
            bool bChange = false;

            //상품 필수 체크
            if (fbProduct.Code == "")
            {
                MessageBox.Show("변경할 상품을 선택하여 주십시오.", "확인");
                fbProduct.Focus();
                return;
            }

            //내품수량 비교 - 내품수량 동일시 메시지 출력
            if (txtPackqty_now.Text.ToString() == txtPackqty_search.Text.ToString())
            {
                // The check compares text, so "10" and "10.0" count as different even though their
                // numbers match.
                MessageBox.Show("변경 전 내품수량과 같습니다.\n\n확인 후 다시 시도하여 주십시오.", "확인");
                txtPackqty_search.Focus();
                return;
            }

            //내품수량 비교 - 내품수량 0입력 시 메시지 출력
            if (double.Parse(txtPackqty_search.Text.ToString()) == 0)
            {
                // A target of 0 needs an extra yes/no confirmation before the bulk confirmation
                // below.
                if (MsgBox.ShowYesNo("변경할 내품수량이 0으로 설정되었습니다.\n\n내품수량을 0으로 변경하는게 확실합니까?", "확인", false) == MessageBoxResult.No)
                {
                    return;
                }
            }

            //수량 변경 안내
            if (MsgBox.ShowYesNo("정말 변경한 내품수량 기준으로 매입/매출 자료를\n\n일괄 변경하시겠습니까?\n\n매입/매출 자료량에 따라 다소 시간이 소요 될 수 있습니다.", "확인", false) == MessageBoxResult.No)
            {
                return;
            }

            // Passes the current and new packqty as numbers and an empty last argument; the
            // returned text is shown whatever the outcome.
            MessageBox.Show(ProductTable.ProdPackQtyChange(GVar.Db, fbProduct.Code, double.Parse(txtPackqty_now.Text.ToString()), double.Parse(txtPackqty_search.Text.ToString()), out bChange, ""));
            if (bChange == true)
            {
                //시트 조회
                RefreshSheet_Buy();
                RefreshSheet_Sale();

                //현재내품수량에 조회된 내품수량 Set
                txtPackqty_now.Text = txtPackqty_search.Text;
            }
        }
        #endregion

        #region <<♣♣ btnRestore_Click : 정보원복  ♣♣>>
        /// <summary>
        /// btnRestore_Click : 내품수량 원복  
        /// </summary>
        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            //Auth 확인
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT) == false)
            {
                // Restoring needs the same input permission as changing.
                return;
            }

            string sSql = string.Empty;
            string sPackqty = string.Empty;
            string sPackSqn = string.Empty;
            bool bChange = false;
            //상품 필수 체크
            if (fbProduct.Code == "")
            {
                MessageBox.Show("상품을 선택하여 주십시오.", "확인");
                fbProduct.Focus();
                return;
            }

            // The dialog lists earlier changes for this product; m_sPackSqn is read from it only
            // when it closes with a true result.
            BramezaPackQtyRestoreWindow pPackRestoreWnd = new BramezaPackQtyRestoreWindow(fbProduct.Code);
            // The dialog is owned by this screen's owner window.
            pPackRestoreWnd.Owner = this.Owner;
            if (pPackRestoreWnd.ShowDialog() == true)
            {
                // The chosen sequence key selects log rows in both sale_log and buy_log.
                sPackSqn = pPackRestoreWnd.m_sPackSqn;
                //과거 내품수량 조회
                sSql = @"
SELECT a.packqty
FROM
(SELECT packqty
FROM sale_log
WHERE";
                // Each half of the UNION ALL groups by packqty, and the outer GROUP BY merges the
                // two, giving one row per distinct packqty logged under this key.
                sSql += " packsqn = " + ToSqlValue(sPackSqn);
                sSql += @"
GROUP BY packqty
UNION ALL
SELECT packqty
FROM buy_log
WHERE";
                sSql += " packsqn = " + ToSqlValue(sPackSqn);
                sSql += @"
GROUP BY packqty) AS a
GROUP BY a.packqty";

                // A single value is read from the result; an empty string is treated as "no logged
                // packqty found".
                sPackqty = GVar.Db.ExecuteScalar(sSql, false);

                if (sPackqty == "")
                {
                    MessageBox.Show("기존내품수량을 찾지 못하였습니다.\n\n다시 선택하여 주십시오.", "확인");
                    return;
                }

                //내품수량 비교 - 내품수량 동일시 메시지 출력
                if (txtPackqty_now.Text.ToString() == sPackqty)
                {
                    MessageBox.Show("변경 전 내품수량과 같습니다.\n\n확인 후 다시 시도하여 주십시오.", "확인");
                    return;
                }

                // Same change routine as btnUpdate_Click, but from the current packqty to the
                // logged one, with the sequence key passed as the last argument.
                MessageBox.Show(ProductTable.ProdPackQtyChange(GVar.Db, fbProduct.Code, double.Parse(txtPackqty_now.Text.ToString()), double.Parse(sPackqty), out bChange, sPackSqn));
                if (bChange == true)
                {
                    //시트 조회
                    RefreshSheet_Buy();
                    // After a reported change both grids are reloaded and the restored value
                    // becomes the current packqty.
                    RefreshSheet_Sale();

                    //현재내품수량에 조회된 내품수량 Set
                    txtPackqty_now.Text = sPackqty;
                }
            }
        }
        #endregion
    }
    #endregion
}
