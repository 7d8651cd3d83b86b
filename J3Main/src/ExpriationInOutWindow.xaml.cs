/*
 * Shows two read-only grids for the one product-and-location row passed to the constructor:
 * inbound expriation stock records on the left and outbound records on the right. The constructor
 * stores that row and loads the form and grid settings. Window_Loaded runs the shared load check,
 * restores the split widths and styles both grids. Window_ContentRendered fills the header label
 * and runs both queries, and Window_Closing writes layouts and widths back into m_cfgForm. Each
 * query is built as SQL text from the row's codes through SqlCode and changes shape with the
 * AddonWms and AddonJejoPro flags and one user setting. Unbound grid columns turn the numeric type
 * codes the queries emit into display labels.
 */
#pragma warning disable 1591

namespace J3Main {
    
    
    /// <summary>
    /// ExpriationInOutWindow
    /// </summary>
    public partial class ExpriationInOutWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        
        #region 필드
#pragma warning disable 0169

        /// <summary>
        /// Settings keyed by this class's name; InitSpread reads the saved split widths from it and
        /// Window_Closing writes them back.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm; //폼 환경정보
        /// <summary>
        /// Grid layout settings looked up by the form settings' ID, so they can only be loaded
        /// after m_cfgForm.
        /// </summary>
        private MjLib.IConfigManager m_cfgGrid; //그리드 환경정보

        /// <summary>
        /// Result of the inbound query bound to dataGrid1; it is kept so the previous table can be
        /// disposed before a refresh replaces it.
        /// </summary>
        private System.Data.DataTable m_dtTable_Buy;
        /// <summary>
        /// Result of the outbound query bound to dataGrid2, handled the same way as m_dtTable_Buy.
        /// </summary>
        private System.Data.DataTable m_dtTable_Sale;

        //선택된 행 정보
        private System.Data.DataRow m_nRow;

#pragma warning restore 0169


        
        #endregion

        #region 생성자

        /// <summary>
        /// The row must carry pcode, ocode, scode, pcode1, pname and norm, plus rcode and rccode
        /// when AddonWms is on. It is only read later, in Window_ContentRendered and by SqlCode.
        /// </summary>
        public ExpriationInOutWindow(System.Data.DataRow _dRow) {
            InitializeComponent();

            //폼정보
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // Depends on m_cfgForm from the previous statement, so the two lines must stay in this
            // order.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            //선택된 행 저장
            m_nRow = _dRow;
        }

        #endregion

        #region 윈도우 이벤트

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            // When the shared load routine returns false, the window closes at once and the grids
            // are never set up.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) {
                Close();
                return;
            }

            // Runs only after the common load step has succeeded.
            InitSpread();
        }
        
        #endregion

        #region 스프레드 관련
        
        /// <summary>
        /// Restores the two column widths of the split. The value "-1" marks a missing setting and
        /// falls back to "1*", so both sides share the space equally. A saved value is the text
        /// that GridLength.ToString produced at closing, for example "2*" or "300", and
        /// GridLengthConverter turns it back into a width. Saved "2*" on the left with "1*" on the
        /// right gives the left grid two thirds of the width.
        /// </summary>
        private void InitSpread() {
            System.Windows.GridLengthConverter gc = new System.Windows.GridLengthConverter();

            //셀 람다폭
            if (m_cfgForm.GetValue("cdf_left", "-1") == "-1") {
                cdf_left.Width = (System.Windows.GridLength)gc.ConvertFromString("1*");
            }
            else {
                cdf_left.Width = (System.Windows.GridLength)gc.ConvertFromString(m_cfgForm.GetValue("cdf_left", "0").ToString());
            }

            if (m_cfgForm.GetValue("cdf_right", "-1") == "-1") {
                cdf_right.Width = (System.Windows.GridLength)gc.ConvertFromString("1*");
            }
            else {
                cdf_right.Width = (System.Windows.GridLength)gc.ConvertFromString(m_cfgForm.GetValue("cdf_right", "0").ToString());
            }

            // Both grids are styled only after the widths are set. Neither is bound to data yet;
            // that happens in Window_ContentRendered.
            InitSpread1();
            InitSpread2();
        }

        //스프레드 시트 초기화
        private void InitSpread1() {
            //스프레드 표준화 프로시저
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);

            //숫자컬럼은 vbRightGb, 점을자동 표시하는 넘타입으로 일괄 설정
            dataGrid1.SetColumnTypeNumber("f_qty", GVar.ConfigDB.OptQtyDecNum);
            //Total 컬럼설정
            dataGrid1.AddTotalSummary("f_qty", GVar.ConfigDB.OptQtyDecNum);

        }

        private void InitSpread2() {
            //스프레드 표준화 프로시저
            dataGrid2.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);

            // The right grid formats and totals "qty" rather than "f_qty", because the outbound
            // query returns the quantity under that name.
            dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            //Total 컬럼설정
            dataGrid2.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum);

        }
        #endregion

        /// <summary>
        /// Saves what InitSpread and SetMjStyle read on the next opening: the two grid layouts and
        /// the current split widths as GridLength text.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            GMod.WindowClosingCommon(this, m_cfgForm);

            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();

            m_cfgForm.SetValue("cdf_left"        , cdf_left.Width.ToString());
            m_cfgForm.SetValue("cdf_right"       , cdf_right.Width.ToString());

        }

        #region 폼이벤트
        private void btnSelect_Click(object sender, System.Windows.RoutedEventArgs e) {
            // Setting DialogResult closes a window opened with ShowDialog, which then returns true
            // to the caller.
            this.DialogResult = true;
        }        
        #endregion

       

        #region 기능 개발

        private void Window_ContentRendered(object sender, System.EventArgs e) {
            // The wait cursor covers the header fill and both database queries, which run on the
            // UI thread one after the other.
            this.Cursor = System.Windows.Input.Cursors.Wait;

            // Header text takes the form "[pcode1] pname norm"; a product with pcode1 A01, pname
            // Milk and norm 1L shows "[A01] Milk 1L".
            lab_prodname.Content = "[" + m_nRow["pcode1"].ToString() + "] " + m_nRow["pname"].ToString() + " " + m_nRow["norm"].ToString();


            RefreshSheet();

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }


        /// <summary>
        /// Reloads both grids. The two queries share no state, so their order only decides which
        /// grid fills first.
        /// </summary>
        private void RefreshSheet() {
            RefreshSheet_In();
            RefreshSheet_Out();
        }


        //선택된 행의 코드값을 SQL 숫자 리터럴로 변환
        private string SqlCode(string strColumn) {
            // Parses the row's value with the current culture and writes it back with the
            // invariant culture, so the SQL always gets a plain number with a '.' separator. Under
            // en-US, "1,234" becomes 1234 and is emitted as "1234". A DBNull value or text that is
            // not a number gives "NULL", and a comparison such as "a.pcode = NULL" matches no rows
            // in SQL.
            decimal dValue;
            if (decimal.TryParse(m_nRow[strColumn].ToString(), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.CurrentCulture, out dValue)) {
                return dValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            return "NULL";
        }


        /// <summary>
        /// Builds one UNION ALL query over expriation_stock with one branch per in_type. Every
        /// branch returns in_type, dealdate, expriation_date, f_qty and bigo in that order, so the
        /// union lines up. Each branch filters on the row's product, office and storehouse, and on
        /// rack and rack case when AddonWms is on. The outer select sorts by dealdate and then
        /// expriation_date.
        /// </summary>
        private void RefreshSheet_In() {
            string strSql = string.Empty;
            

            strSql = "SELECT";
            strSql += " a.in_type, a.dealdate, a.expriation_date, a.f_qty, a.bigo";
            strSql += " FROM";
            strSql += " (SELECT";
            // Branch 1 reaches the supplier through buy_d.expriation_midx and buy_m. Because these
            // are inner joins, a stock row with no matching purchase line or customer is left out.
            strSql += " 1 AS in_type, a.dealdate, a.expriation_date, a.f_qty, CONCAT('입고거래처 : ', c.comp_alias) AS bigo";
            strSql += " FROM expriation_stock AS a";
            strSql += " INNER JOIN buy_d AS d ON a.midx = d.expriation_midx";
            strSql += " INNER JOIN buy_m AS m ON m.midx = d.midx";
            strSql += " INNER JOIN customers AS c ON m.ccode = c.code";
            strSql += " WHERE";
            strSql += " a.in_type = 1";
            strSql += " AND a.pcode = " + SqlCode("pcode");
            strSql += " AND a.ocode = " + SqlCode("ocode");
            strSql += " AND a.scode = " + SqlCode("scode");
            if (GVar.ConfigDB.AddonWms) {
                strSql += " AND a.rcode = " + SqlCode("rcode");
                strSql += " AND a.rccode =" + SqlCode("rccode");
            }

            strSql += " UNION all";
            strSql += " SELECT";
            // Branch 2 joins the stock move through link_key_mast, and bigo names the source side
            // (the _o columns) of that move. With AddonWms, the source rack and rack case are
            // added to the text.
            strSql += " 2 AS in_type, a.dealdate, a.expriation_date, a.f_qty,";

            if (GVar.ConfigDB.AddonWms) {
                strSql += " CONCAT('출고사업장 : ', o.comp_name, ', 출고창고 : ', s.name, ', 출고랙 : ', r.name, ', 출고랙케이스 : ', rr.name) AS bigo";
            }
            else {
                strSql += " CONCAT('출고사업장 : ', o.comp_name, ', 출고창고 : ', s.name) AS bigo";
            }

            strSql += " FROM expriation_stock AS a";
            strSql += " INNER JOIN stock_move AS b ON a.link_key_mast = b.nidx";
            strSql += " INNER JOIN offices AS o ON b.ocode_o = o.code";
            strSql += " INNER JOIN storehouses AS s ON b.scode_o = s.code";
            if (GVar.ConfigDB.AddonWms) {
                strSql += " INNER JOIN wms_rack AS r ON b.rcode_o = r.code";
                strSql += " INNER JOIN wms_rack_case AS rr ON b.rccode_o = rr.code";
            }
            strSql += " WHERE";
            strSql += " a.in_type = 2";
            strSql += " AND a.pcode = " + SqlCode("pcode");
            strSql += " AND a.ocode = " + SqlCode("ocode");
            strSql += " AND a.scode = " + SqlCode("scode");
            if (GVar.ConfigDB.AddonWms) {
                strSql += " AND a.rcode = " + SqlCode("rcode");
                strSql += " AND a.rccode =" + SqlCode("rccode");
            }
            strSql += " UNION all";
            // Branch 3 joins nothing and returns an empty bigo.
            strSql += " SELECT 3 AS in_type, a.dealdate, a.expriation_date, a.f_qty, '' AS bigo  FROM expriation_stock AS a";
            strSql += " WHERE";
            strSql += " a.in_type = 3";
            strSql += " AND a.pcode = " + SqlCode("pcode");
            strSql += " AND a.ocode = " + SqlCode("ocode");
            strSql += " AND a.scode = " + SqlCode("scode");
            if (GVar.ConfigDB.AddonWms) {
                strSql += " AND a.rcode = " + SqlCode("rcode");
                strSql += " AND a.rccode =" + SqlCode("rccode");
            }
            strSql += " UNION all";
            // Branch 4 matches the sale line on both link keys, link_key_mast to midx and
            // link_key_det to seq.
            strSql += " SELECT 4 AS in_type, a.dealdate, a.expriation_date, a.f_qty, CONCAT('반품거래처 : ', c.comp_alias) AS bigo";
            strSql += " FROM expriation_stock AS a";
            strSql += " INNER JOIN sale_d AS d ON a.link_key_mast = d.midx AND a.link_key_det = d.seq";
            strSql += " INNER JOIN sale_m AS m ON m.midx = d.midx";
            strSql += " INNER JOIN customers AS c ON m.ccode = c.code";
            strSql += " WHERE";
            strSql += " a.in_type = 4";
            strSql += " AND a.pcode = " + SqlCode("pcode");
            strSql += " AND a.ocode = " + SqlCode("ocode");
            strSql += " AND a.scode = " + SqlCode("scode");
            if (GVar.ConfigDB.AddonWms) {
                strSql += " AND a.rcode = " + SqlCode("rcode");
                strSql += " AND a.rccode =" + SqlCode("rccode");
            }

            //모듈 환경설정 검색
            if (bool.Parse(GMod.GetUserConfig("ExpriationStockEditManageUC", 1).GetValue("소비기한재고조정_수동출고내역포함", bool.FalseString))) {
                strSql += " UNION all";
                strSql += " SELECT";
                // Branch 99 reads stock_move_expriation rather than expriation_stock. It takes the
                // date from the move header and renames qty to f_qty so the union columns still
                // match.
                strSql += " 99 AS in_type, m.dealdate, a.expriation_date, a.qty AS f_qty,";

                if (GVar.ConfigDB.AddonWms) {
                    strSql += " CONCAT('출고사업장 : ', o.comp_name, ', 출고창고 : ', s.name, ', 출고랙 : ', r.name, ', 출고랙케이스 : ', rr.name) AS bigo";
                }
                else {
                    strSql += " CONCAT('출고사업장 : ', o.comp_name, ', 출고창고 : ', s.name) AS bigo";
                }

                strSql += " FROM stock_move_expriation AS a";
                strSql += " INNER JOIN stock_move AS m ON a.midx = m.nidx";
                strSql += " INNER JOIN offices AS o ON m.ocode_o = o.code";
                strSql += " INNER JOIN storehouses AS s ON m.scode_o = s.code";
                if (GVar.ConfigDB.AddonWms) {
                    strSql += " INNER JOIN wms_rack AS r ON m.rcode_o = r.code";
                    strSql += " INNER JOIN wms_rack_case AS rr ON m.rccode_o = rr.code";
                }
                strSql += " WHERE";
                // Only move lines with no expriation_midx are taken. They are matched on the
                // destination side of the move (the _i columns), while bigo still describes the
                // source side.
                strSql += " a.expriation_midx IS NULL";
                strSql += " AND a.pcode = " + SqlCode("pcode");
                strSql += " AND m.ocode_i = " + SqlCode("ocode");
                strSql += " AND m.scode_i = " + SqlCode("scode");
                if (GVar.ConfigDB.AddonWms) {
                    strSql += " AND m.rcode_i = " + SqlCode("rcode");
                    strSql += " AND m.rccode_i =" + SqlCode("rccode");
                }

            }
            
            
            
            // Branch 5 filters on product, office and storehouse only, with no rack condition,
            // even when AddonWms is on.
            if (GVar.ConfigDB.AddonJejoPro) { 
                strSql += " UNION all";
                strSql += " SELECT 5 AS in_type, a.dealdate, a.expriation_date, a.f_qty, CONCAT('입고사업장 : ', o.comp_name, ', 입고창고 : ', s.name) AS bigo";
                strSql += " FROM expriation_stock AS a";
                strSql += " INNER JOIN makelist_m AS b ON a.link_key_mast = b.midx";
                strSql += " INNER JOIN offices AS o ON b.ocode = o.code";
                strSql += " INNER JOIN storehouses AS s ON b.scode = s.code";
                strSql += " WHERE";
                strSql += " a.in_type = 5";
                strSql += " AND a.pcode = " + SqlCode("pcode");
                strSql += " AND a.ocode = " + SqlCode("ocode");
                strSql += " AND a.scode = " + SqlCode("scode");
            }

            // Closes the derived table, which takes the alias "a" so the outer select and ORDER BY
            // can use the shared column names.
            strSql += " ) AS a";
            strSql += " ORDER BY a.dealdate, a.expriation_date";

            if (m_dtTable_Buy != null) {
                // Frees the earlier result before the new one replaces it, so a repeated refresh
                // does not leave the old table undisposed.
                m_dtTable_Buy.Dispose();
            }

            m_dtTable_Buy = GVar.Db.GetDataTable(strSql);

            // dataGrid1 columns bind to the aliased names, and the unbound type column reads
            // in_type from each row.
            dataGrid1.ItemsSource = m_dtTable_Buy;
        }


        /// <summary>
        /// Builds the outbound UNION ALL query: s_type 1 from sale lines, 2 from stock moves, 6
        /// from purchase lines and 5 from production lines when AddonJejoPro is on. With AddonWms,
        /// rname and rrname are added both to the outer list and to every branch. Adding them to
        /// only some branches would break the union's column count.
        /// </summary>
        private void RefreshSheet_Out() {
            string strSql = string.Empty;

            strSql = "SELECT";
            strSql += " a.s_type, a.dealdate,";
            strSql += " a.pcode1, a.pname, a.pnorm,";
            strSql += " a.expriation_date, a.oname,";
            strSql += " a.sname,";
            if (GVar.ConfigDB.AddonWms) {
                strSql += " a.rname, a.rrname,";
            }
            strSql += " a.qty, a.pname_set, a.pnorm_set,";
            strSql += " a.expriation_midx,";
            // Adds the set product's name to the remark when pname_set is not empty. A sale row
            // with pname_set "Gift Set" becomes "출고 거래처: <customer>, 세트상품명 : Gift Set". A NULL
            // pname_set makes the comparison unknown, so the plain remark is kept.
            strSql += " CASE WHEN a.pname_set <> '' THEN CONCAT(a.bigo, ', 세트상품명 : ', a.pname_set) ELSE a.bigo END AS bigo";
            strSql += " FROM (";
            strSql += " SELECT";
            strSql += " 1 AS s_type,";
            strSql += " m.dealdate,";
            strSql += " p.code1 AS pcode1,";
            strSql += " p.name AS pname,";
            strSql += " p.norm AS pnorm,";
            strSql += " a.expriation_date,";
            strSql += " o.comp_name AS oname, s.name AS sname, ";
            if (GVar.ConfigDB.AddonWms) {
                strSql += " r.name AS rname, rr.name AS rrname, ";
            }
            strSql += " a.qty,";
            // pname_set and pnorm_set are filled only when the detail line's product differs from
            // the expriation record's product; otherwise both are empty strings.
            strSql += " case when a.pcode<> d.pcode then d.pname ELSE '' end AS pname_set,";
            strSql += " case when a.pcode<> d.pcode then d.pnorm ELSE '' end AS pnorm_set,";
            strSql += " a.expriation_midx,";
            strSql += " CONCAT('출고 거래처: ', c.comp_name) AS bigo";
            strSql += " FROM sale_d_expriation AS a";
            strSql += " INNER JOIN sale_d AS d ON a.midx = d.midx AND a.seq = d.seq";
            strSql += " INNER JOIN sale_m AS m ON d.midx = m.midx";
            strSql += " INNER JOIN offices AS o ON m.ocode = o.code";
            strSql += " INNER JOIN storehouses AS s ON d.scode = s.code";
            if (GVar.ConfigDB.AddonWms) {
                strSql += " INNER JOIN wms_rack AS r ON d.rcode = r.code";
                strSql += " INNER JOIN wms_rack_case AS rr ON d.rccode = rr.code";
            }
            strSql += " INNER JOIN product_m AS p ON a.pcode = p.code";
            strSql += " INNER JOIN customers AS c ON m.ccode = c.code";
            strSql += " WHERE";
            strSql += " a.pcode = " + SqlCode("pcode");
            strSql += " AND m.ocode = " + SqlCode("ocode");
            strSql += " AND d.scode = " + SqlCode("scode");
            if (GVar.ConfigDB.AddonWms) {
                strSql += " AND d.rcode = " + SqlCode("rcode");
                strSql += " AND d.rccode =" + SqlCode("rccode");
            }

            // When the manual-inclusion setting is False, only rows linked to an expriation record
            // (expriation_midx not NULL) are kept. When it is True, unlinked rows appear too, and
            // the same setting adds branch 99 to the inbound query. The check is repeated in each
            // branch because each branch has its own WHERE clause.
            if (!bool.Parse(GMod.GetUserConfig("ExpriationStockEditManageUC", 1).GetValue("소비기한재고조정_수동출고내역포함", bool.FalseString))) {
                strSql += " AND a.expriation_midx IS NOT NULL ";
            }
            strSql += " UNION all";
            strSql += " SELECT";
            strSql += " 2 AS s_type,";
            strSql += " m.dealdate,";
            strSql += " p.code1 AS pcode1,";
            strSql += " p.name AS pname,";
            strSql += " p.norm AS pnorm,";
            strSql += " a.expriation_date,";
            strSql += " o.comp_name AS oname, s.name AS sname, ";
            if (GVar.ConfigDB.AddonWms) {
                strSql += " r.name AS rname, rr.name AS rrname,";
            }
            // Stock moves have no set product or remark, so empty strings keep the columns aligned
            // with the other branches.
            strSql += " a.qty, '' AS pname_set, '' AS pnorm_set, a.expriation_midx,";
            strSql += " '' AS bigo";
            strSql += " FROM stock_move_expriation AS a";
            strSql += " INNER JOIN stock_move AS m ON a.midx = m.nidx";
            strSql += " INNER JOIN offices AS o ON m.ocode_o = o.code";
            strSql += " INNER JOIN storehouses AS s ON m.scode_o = s.code";
            if (GVar.ConfigDB.AddonWms) {
                strSql += " INNER JOIN wms_rack AS r ON m.rcode_o = r.code";
                strSql += " INNER JOIN wms_rack_case AS rr ON m.rccode_o = rr.code";
            }
            strSql += " INNER JOIN product_m AS p ON a.pcode = p.code";
            strSql += " WHERE";
            strSql += " a.pcode = " + SqlCode("pcode");
            // Outbound moves are matched on the source side (_o columns) of stock_move, the
            // opposite of the inbound branch 99.
            strSql += " AND m.ocode_o = " + SqlCode("ocode");
            strSql += " AND m.scode_o = " + SqlCode("scode");
            if (GVar.ConfigDB.AddonWms) {
                strSql += " AND m.rcode_o = " + SqlCode("rcode");
                strSql += " AND m.rccode_o =" + SqlCode("rccode");
            }
            if (!bool.Parse(GMod.GetUserConfig("ExpriationStockEditManageUC", 1).GetValue("소비기한재고조정_수동출고내역포함", bool.FalseString))) {
                strSql += " AND a.expriation_midx IS NOT NULL ";
            }
            strSql += " UNION all";
            strSql += " SELECT";
            strSql += " 6 AS s_type,";
            strSql += " m.dealdate,";
            strSql += " p.code1 AS pcode1,";
            strSql += " p.name AS pname,";
            strSql += " p.norm AS pnorm,";
            strSql += " a.expriation_date,";
            strSql += " o.comp_name AS oname, s.name AS sname, ";
            if (GVar.ConfigDB.AddonWms) {
                strSql += " r.name AS rname, rr.name AS rrname, ";
            }
            strSql += " a.qty,";
            strSql += " case when a.pcode<> d.pcode then d.pname ELSE '' end AS pname_set,";
            strSql += " case when a.pcode<> d.pcode then d.pnorm ELSE '' end AS pnorm_set,";
            strSql += " a.expriation_midx,";
            // Branch 6 mirrors the sale branch but reads purchase lines, with the purchase
            // header's customer in the remark.
            strSql += " CONCAT('매입출고 거래처: ', c.comp_name) AS bigo";
            strSql += " FROM buy_d_expriation AS a";
            strSql += " INNER JOIN buy_d AS d ON a.midx = d.midx AND a.seq = d.seq";
            strSql += " INNER JOIN buy_m AS m ON d.midx = m.midx";
            strSql += " INNER JOIN offices AS o ON m.ocode = o.code";
            strSql += " INNER JOIN storehouses AS s ON d.scode = s.code";
            if (GVar.ConfigDB.AddonWms) {
                strSql += " INNER JOIN wms_rack AS r ON d.rcode = r.code";
                strSql += " INNER JOIN wms_rack_case AS rr ON d.rccode = rr.code";
            }
            strSql += " INNER JOIN product_m AS p ON a.pcode = p.code";
            strSql += " INNER JOIN customers AS c ON m.ccode = c.code";
            strSql += " WHERE";
            strSql += " a.pcode = " + SqlCode("pcode");
            strSql += " AND m.ocode = " + SqlCode("ocode");
            strSql += " AND d.scode = " + SqlCode("scode");
            if (GVar.ConfigDB.AddonWms) {
                strSql += " AND d.rcode = " + SqlCode("rcode");
                strSql += " AND d.rccode =" + SqlCode("rccode");
            }

            if (!bool.Parse(GMod.GetUserConfig("ExpriationStockEditManageUC", 1).GetValue("소비기한재고조정_수동출고내역포함", bool.FalseString))) {
                strSql += " AND a.expriation_midx IS NOT NULL ";
            }
            if (GVar.ConfigDB.AddonJejoPro) {
                strSql += " UNION all";
                strSql += " SELECT";
                strSql += " 5 AS s_type,";
                strSql += " m.dealdate,";
                strSql += " p.code1 AS pcode1,";
                strSql += " p.name AS pname,";
                strSql += " p.norm AS pnorm,";
                strSql += " a.expriation_date,";
                strSql += " o.comp_name AS oname, s.name AS sname, ";
                if (GVar.ConfigDB.AddonWms) {
                    strSql += " r.name AS rname, rr.name AS rrname, ";
                }
                strSql += " a.qty,";
                // Here the set names come from a LEFT JOIN on the line's product. If no product
                // matches, pname_set is NULL and the outer CASE keeps the plain remark.
                strSql += " case when a.pcode<> d.pcode then pd.name ELSE '' end AS pname_set,";
                strSql += " case when a.pcode<> d.pcode then pd.norm ELSE '' end AS pnorm_set,";
                strSql += " a.expriation_midx,";
                // The production remark names only the detail line's storehouse, not a customer.
                strSql += " CONCAT('출고 창고: ', s.name) AS bigo";
                strSql += " FROM makelist_d_expriation AS a";
                strSql += " INNER JOIN makelist_d AS d ON a.midx = d.midx AND a.seq = d.seq";
                strSql += " INNER JOIN makelist_m AS m ON d.midx = m.midx";
                strSql += " INNER JOIN offices AS o ON m.ocode = o.code";
                strSql += " INNER JOIN storehouses AS s ON d.scode = s.code";
                if (GVar.ConfigDB.AddonWms) {
                    strSql += " INNER JOIN wms_rack AS r ON d.rcode = r.code";
                    strSql += " INNER JOIN wms_rack_case AS rr ON d.rccode = rr.code";
                }
                strSql += " INNER JOIN product_m AS p ON a.pcode = p.code";
                strSql += " LEFT JOIN product_m AS pd ON d.pcode = pd.code";
                strSql += " WHERE";
                strSql += " a.pcode = " + SqlCode("pcode");
                strSql += " AND m.ocode = " + SqlCode("ocode");
                strSql += " AND d.scode = " + SqlCode("scode");
                if (GVar.ConfigDB.AddonWms) {
                    strSql += " AND d.rcode = " + SqlCode("rcode");
                    strSql += " AND d.rccode =" + SqlCode("rccode");
                }

                if (!bool.Parse(GMod.GetUserConfig("ExpriationStockEditManageUC", 1).GetValue("소비기한재고조정_수동출고내역포함", bool.FalseString))) {
                    strSql += " AND a.expriation_midx IS NOT NULL ";
                }
            }

            strSql += " ) AS a";
            // s_type breaks ties between rows that share both dates, so rows of one source stay
            // grouped.
            strSql += " ORDER BY a.dealdate, a.expriation_date, a.s_type";

            if (m_dtTable_Sale != null) {
                m_dtTable_Sale.Dispose();
            }

            // Same dispose-then-replace order as the inbound table; dataGrid2's unbound columns
            // read s_type and expriation_midx from these rows.
            m_dtTable_Sale = GVar.Db.GetDataTable(strSql);

            dataGrid2.ItemsSource = m_dtTable_Sale;
        }


        /// <summary>
        /// Fills col1_typename from in_type for each row. The codes 1 to 5 and 99 are the constants
        /// the inbound query's branches emit, and the Korean labels follow them (1 매입, 2 창고이동, 3
        /// 재고조정, 4 매출반품, 5 생산, 99 창고이동(수동)). DBNull or any other number gives an empty string.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e) {
            if (e.IsGetData) {
                if (e.Column==col1_typename) {
                    string strResult = string.Empty;
                    if (e.GetListSourceFieldValue("in_type") != System.DBNull.Value) {
                        int nIndex = System.Convert.ToInt32(e.GetListSourceFieldValue("in_type"));

                        if (nIndex == 1) {
                            strResult = "매입";
                        }
                        else if (nIndex == 2) {
                            strResult = "창고이동";
                        }
                        else if (nIndex == 3) {
                            strResult = "재고조정";
                        }
                        else if (nIndex == 4) {
                            strResult = "매출반품";
                        }
                        else if (nIndex == 5) {
                            strResult = "생산";
                        }
                        else if (nIndex == 99) {
                            strResult = "창고이동(수동)";
                        }
                    }


                    // Always assigned, so an unknown code shows as a blank cell rather than a
                    // stale value.
                    e.Value = strResult;
                }
            }
            

        }

        /// <summary>
        /// Fills the two unbound columns of the outbound grid. col2_typename maps s_type 1, 2, 5
        /// and 6, the only codes the outbound query emits, to labels; any other value gives an
        /// empty string.
        /// </summary>
        private void dataGrid2_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e) {
            if (e.IsGetData) {
                if (e.Column==col2_typename) {
                    string strResult = string.Empty;
                    if (e.GetListSourceFieldValue("s_type") != System.DBNull.Value) {
                        int nIndex = System.Convert.ToInt32(e.GetListSourceFieldValue("s_type"));

                        if (nIndex == 1) {
                            strResult = "매출";
                        }
                        else if (nIndex == 2) {
                            strResult = "창고이동";
                        }
                        else if (nIndex == 5) {
                            strResult = "생산";
                        }
                        else if (nIndex == 6) {
                            strResult = "매입출고";
                        }
                    }


                    e.Value = strResult;
                }

                // col2_type_name shows "수동" when expriation_midx is DBNull or its text is empty,
                // and "자동" otherwise. With the manual-inclusion setting False, the query drops
                // NULL rows, so only the empty-text case can still show "수동".
                if (e.Column==col2_type_name) {
                    string strResult = string.Empty;
                    if (e.GetListSourceFieldValue("expriation_midx") != System.DBNull.Value) {
                        if (e.GetListSourceFieldValue("expriation_midx").ToString() == "") {
                            strResult = "수동";
                        }
                        else {
                            strResult = "자동";
                        }
                    }
                    else {
                        strResult = "수동";
                    }
                    e.Value = strResult;
                }
            }

        }
        #endregion
    }
}
#pragma warning restore 1591
