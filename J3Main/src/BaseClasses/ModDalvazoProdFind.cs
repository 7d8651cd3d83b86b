/*
 * Runs a product search for a find window and returns a DataTable holding either every matching
 * product or only the row or rows already picked for the caller. All state lives in static fields,
 * so one search at a time shares them. GetProdFindTable resets the result fields and calls
 * SetEnvironment to load config and the caller's Params. Depending on the find text and flags, it
 * then tries a UDI lookup and an exact barcode lookup, and either can settle the result on its
 * own. If neither does, RefreshSheet_Main lists the distinct product names that match, and
 * RefreshSheet runs the full query for the first of those names. Every detail query starts from
 * the SELECT and joins that GetSqlSelect builds, then gains quantity columns, and set products can
 * be expanded into their child rows from product_set.
 */
using System;
using System.Data;
using System.Windows;
using System.Collections.Generic;

namespace J3Main.BaseClasses
{
    public static class ModDalvazoProdFind
    {
        /// <summary>
        /// Params for the current search. SetEnvironment replaces it on each GetProdFindTable call,
        /// GetSqlSelect replaces it whenever it is passed Params, and nearly every method here
        /// reads it.
        /// </summary>
        private static ProductDalvazoFindWindow.Params m_parms;  //검색 파라메터
        /// <summary>
        /// Column search setup for the form. Its SelCount must be above zero before any find-text
        /// condition is added, and its GetSQL builds the text-match clause used by RefreshSheet and
        /// RefreshSheet_Main.
        /// </summary>
        private static MjWpfForms.FindSetupWindow m_FindSetupWindow;     // 검색폼 WPF
        /// <summary>
        /// Per-user config of the find form. It supplies the chkSetOnly and space-ignore settings,
        /// the id of the find setup config, and the saved limit used to configure searchLimitBox.
        /// </summary>
        private static MjLib.IConfigManager m_cfgForm;               // FORM config
        /// <summary>
        /// Rebuilt in SetEnvironment. When its IsChecked is true, every detail query is wrapped by
        /// MakeSqlLimit using its integer value, so only the first rows are fetched.
        /// </summary>
        private static J3Main.UserControls.SearchLimitBox searchLimitBox = null;
        /// <summary>
        /// The table that GetProdFindTable returns. It is either the whole result of RefreshSheet
        /// or a clone that holds only the chosen row or set children. It stays null when no query
        /// ran, and it is set to null when set expansion is refused or fails.
        /// </summary>
        private static DataTable m_ReturnTable = null;
        /// <summary>
        /// Set true once a lookup has settled the result, or when the no-match prompt ends the
        /// search. While it stays false after the barcode and UDI lookups, GetProdFindTable goes on
        /// to the name search. Callers can read it after the call.
        /// </summary>
        public static bool m_ReturnYn = false;

        //*******************해당 사업장 보유 중인 상품포함 체크박스 관련 변경*******************
        public static bool m_SelectEmptyYn = false;
        /// <summary>
        /// Filled by DataSelectEmpty with one template row when the user answers No to the add-new
        /// prompt. m_SelectEmptyYn is set true only if that row was found.
        /// </summary>
        public static DataTable m_SelectEmptyReturnTable = null;

        /// <summary>
        /// Add-on switches copied from ConfigDB in SetEnvironment. The set switch governs the
        /// set_yn = 1 filters and the box switch governs the set_yn = 2 filters in every query
        /// builder.
        /// </summary>
        private static bool m_bSetUseYn = false;
        private static bool m_bBoxUseYn = false;
        /// <summary>
        /// Customer and office restriction flags that decide which extra INNER JOINs GetSqlSelect
        /// and RefreshSheet_Main add. Both SetEnvironment overloads write them, and the private one
        /// reloads them from ConfigDB on every GetProdFindTable call.
        /// </summary>
        private static bool m_bCustProdView = false;
        private static bool m_bCustPCategoryView = false;
        private static bool m_bOfficeProdView = false;
        private static bool m_bOfficePCategoryView = false;
        /// <summary>
        /// Office code used by every ocode filter and by the product_d join. It is Params.Ocode
        /// when positive and the login user's office otherwise, and GetSqlSelect overwrites it when
        /// its ocode argument is not -1.
        /// </summary>
        private static int m_iOcode = 0;
        /// <summary>
        /// Storehouses of the office, loaded by InitStoreHouses when the PC flag is on.
        /// RefreshSheet adds one stock column per row of this table.
        /// </summary>
        private static DataTable m_dtStoreHouses = null;
        private static bool m_bStoreHouses = false;
        /// <summary>
        /// Visible multi-price slots, loaded by InitMutilPrice when the PC flag is on. RefreshSheet
        /// adds one price column per slot.
        /// </summary>
        private static DataTable m_dtMutilPrice = null;
        private static bool m_bMutilPrice = false;
        /// <summary>
        /// Copied from Params.IsPosYn after the barcode lookups have run, so only RefreshSheet
        /// reads the value for the current call.
        /// </summary>
        private static bool m_bPOS_YN = false;
        /// <summary>
        /// Holds the UDI parser, assigned only when the Renlevik add-on is enabled.
        /// GetProdByUdicode reads its m_UDI_Di field and calls ReadUDI on it.
        /// </summary>
        public static ModRenlevik m_modmdeq = null;

        // factory function GetProdFindTable
        public static DataTable GetProdFindTable(object _parms)
        {
            // All three result fields are static, so they are cleared here; otherwise a previous
            // search's table or flags would be returned again.
            m_ReturnTable = null;
            m_ReturnYn = false;
            m_SelectEmptyYn = false;

            //스마트국방모듈 추가 2018.10.22
            if (GVar.ConfigDB.AddonRenlevik)
            {
                // Must be assigned before GetProdByUdicode below, which dereferences m_modmdeq
                // without checking it.
                m_modmdeq = ModRenlevik.Instance;
            }

            // Must run before anything reads m_parms, m_cfgForm or the view flags, because every
            // query builder depends on the state it loads.
            SetEnvironment(_parms);

            //상품검색창 UDI스캔바코드시 바로 상품구하기.
            if (GVar.ConfigDB.AddonRenlevik)
            {
                // UDI-shaped input is text longer than 16 characters that starts with "01", "+" or
                // "=/", or starts with "(01)" and is longer than 17. For example, a 20-character
                // scan starting "01" triggers GetProdByUdicode. Because the length is already
                // above 16, the four-character Substring cannot overrun.
                if (m_parms.FindText != string.Empty && m_parms.FindText.Length > 16)
                {
                    if (m_parms.FindText.Substring(0, 2).Equals("01") ||
                        (m_parms.FindText.Substring(0, 4).Equals("(01)") && m_parms.FindText.Length > 17) ||
                        m_parms.FindText.Substring(0, 1).Equals("+") || m_parms.FindText.Substring(0, 2).Equals("=/"))
                    {
                        // Sets m_ReturnTable and m_ReturnYn when one product, or a user-chosen
                        // product, matches the decoded DI.
                        GetProdByUdicode();
                    }
                }
            }

            // Runs whether or not the UDI lookup already settled a result. If both find a row, the
            // barcode result replaces m_ReturnTable. Whitespace-only text is skipped.
            if (m_parms.IsGetByBarCode && m_parms.FindText.Trim() != string.Empty)
            {
                // Looks for an exact barcode match; it sets m_ReturnYn only when a single row is
                // found or chosen.
                GetProdByBarCode();
            }

            // The POS flag is captured here because RefreshSheet, the only reader, runs after this
            // point.
            m_bPOS_YN = m_parms.IsPosYn;

            // Name search runs only when neither the UDI lookup nor the barcode lookup settled a
            // result.
            if (m_ReturnYn == false)
            {
                DataTable dtTable_Main = null;
                string sPname = string.Empty;

                // Returns one row per distinct matching product name, ordered by name.
                RefreshSheet_Main(out dtTable_Main);

                if (dtTable_Main != null)
                {
                    if (dtTable_Main.Rows.Count > 0)
                    {
                        // Only the first name is carried forward. When no name matched, sPname
                        // stays empty and RefreshSheet then filters on a.name = ''.
                        sPname = dtTable_Main.Rows[0]["pname"].ToString();
                    }
                }
                // Passing the name list lets RefreshSheet set m_ReturnYn only when exactly one
                // name matched.
                RefreshSheet(sPname, dtTable_Main);
            }

            // The no-match prompt applies only when text was typed and a search produced an empty
            // table. When m_ReturnTable is null, for example after a refused set, the prompt is
            // skipped.
            if (m_parms.FindText != string.Empty && m_ReturnTable != null && m_ReturnTable.Rows.Count == 0)
            {
                if (m_parms.IsAllowProdAddNew)
                {
                    // Yes maps to SHOW_ADDNEW. No maps to SHOW_PRODADDNEW, except for the one
                    // database user named in the condition. Cancel, and No for that user, end the
                    // search with m_ReturnYn set true.
                    MessageBoxResult msgResult = MjLib.MsgBox.ShowYesNoCancel(string.Format(Properties.Resources.Str03664 + "\n\n" + Properties.Resources.Str03701, m_parms.FindText, Properties.Resources.Str01433), Properties.Resources.Str03703);

                    if (msgResult == MessageBoxResult.Yes)
                    {
                        m_parms.m_FindResultReturn = FindWindowParamsBase.FindResult.SHOW_ADDNEW;
                    }
                    else if (msgResult == MessageBoxResult.No && GVar.Db.DbUser != "garmelin")
                    {
                        m_parms.m_FindResultReturn = FindWindowParamsBase.FindResult.SHOW_PRODADDNEW;

                        // DataSelectEmpty builds the template row in m_SelectEmptyReturnTable.
                        // When it shows its message and returns false, SHOW_PRODADDNEW is still
                        // set but m_SelectEmptyYn stays false.
                        if (DataSelectEmpty() == true)
                        {
                            m_SelectEmptyYn = true;
                        }                
                    }
                    else
                    {
                        m_ReturnYn = true;
                    }

                    // Tells the caller that m_FindResultReturn, or the cancel, has been decided by
                    // this prompt.
                    m_parms.m_FindResultReturnYn = true;
                }
                else if (m_parms.IsPosYn)
                {
                    // In POS mode without add-new rights, an empty result only shows a notice and
                    // ends the search.
                    MjLib.MsgBox.ShowInformation(Properties.Resources.Str14258, GMod.GetApplicationProductName());
                    m_ReturnYn = true;
                    m_parms.m_FindResultReturnYn = true;
                }
            }

            // May be null, a full result table, or a table holding the chosen rows, depending on
            // which path ran last.
            return m_ReturnTable;
        }

        /// <summary>
        /// Builds a one-row template from product code 1, the code that every search query excludes
        /// with a.code &lt;&gt; 1, for the target office. It then writes the typed text into its
        /// name column, so the caller can begin a new line from it. It returns false after showing
        /// a message when the office has no such row.
        /// </summary>
        private static bool DataSelectEmpty()
        {
            string query = string.Empty;
            string where = string.Empty;

            //RefreshSheet 에서 가져온 데이타를 사용안함. (기본적인 조회데이타와 틀보가져오기)
            query = "SELECT  a.*, b.*, c.* , d.comp_name as cust_buy_name, 0 as qty, ";
            query += " 0 as jqty, "; 
            query += " h.name as tax_name, '' as maker_code_name, '0' as lastyn FROM product_m as a";
            query += " INNER JOIN product_d as b ON a.code = b.pcode ";
            query += " INNER JOIN product_category as c on a.prod_cate_code = c.code ";
            query += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as h on a.tax_yn = h.code and h.cate_code = 4" + GMod.GetTransWhr("h");
            query += " LEFT JOIN customers as d on b.cust_buy_code_d = d.code ";

            where += " WHERE a.code = 1";

            // Picks the office the same way SetEnvironment picks m_iOcode, but it reads Params
            // directly.
            if (m_parms.Ocode > 0)
            {
                where += " AND b.ocode = " + m_parms.Ocode;
            }
            else
            {
                where += " AND b.ocode = " + GVar.LoginUser.OfficeCode;
            }

            
            m_SelectEmptyReturnTable = GVar.Db.GetDataTable(query + where);

            if (m_SelectEmptyReturnTable.Rows.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str03671, Properties.Resources.Str01055);
                return false;
            }

            DataRow dr = m_SelectEmptyReturnTable.Rows[0];

            // The template gets qty 1 unless Params asks for a zero default quantity, in which
            // case the selected literal 0 remains.
            if (m_parms.IsQtyDefaultZero == false)
                dr["qty"] = 1;

            // Stores the text the user searched for as the template's name.
            dr["name"] = m_parms.FindText.ToString();

            // Marks the edited row as unchanged, so the new qty and name read as its original
            // values.
            m_SelectEmptyReturnTable.AcceptChanges();

            return true;

        }

        /// <summary>
        /// Loads all per-call state: form config, find setup, add-on and view flags, the limit box,
        /// Params and the office code. GetProdFindTable calls it before any query is built, because
        /// each query builder reads these fields.
        /// </summary>
        private static void SetEnvironment(object _parms)
        {
            // Find Setup Window
            m_cfgForm = GMod.GetUserConfig("ProductDalvazoFindWindow", 1);
            // The find setup config id is the form config's id with "_FindSetup" appended, so the
            // column choices are stored per user and per form.
            m_FindSetupWindow = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));

            m_bSetUseYn = GVar.ConfigDB.AddonProductSet;
            m_bBoxUseYn = GVar.ConfigDB.AddonBoxManage2;
            // bool.Parse throws FormatException for any stored value other than "True" or "False"
            // (case-insensitive), so a bad config value aborts the search.
            m_bCustProdView = bool.Parse(GVar.ConfigDB.GetValue("거래처별지정상품만검색", false.ToString()));
            m_bCustPCategoryView = bool.Parse(GVar.ConfigDB.GetValue("거래처별지정상품소분류만검색", false.ToString()));
            m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", false.ToString()));
            m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", false.ToString()));
            m_bStoreHouses = bool.Parse(GVar.ConfigPC.GetValue("상품검색시창고별재고", false.ToString()));
            m_bMutilPrice = bool.Parse(GVar.ConfigPC.GetValue("상품검색시다중단가검색", false.ToString()));

            // A new box is created on every call and loads its checked state and limit from the
            // form config.
            searchLimitBox = new UserControls.SearchLimitBox();
            searchLimitBox.Name = "searchLimitBox";
            searchLimitBox.Setting(m_cfgForm);

            // parms
            if (_parms == null)
                m_parms = new ProductDalvazoFindWindow.Params("");
            else
                m_parms = (ProductDalvazoFindWindow.Params)_parms;

            // Ocode of zero or less falls back to the logged-in user's office.
            if (m_parms.Ocode > 0)
            {
                m_iOcode = m_parms.Ocode;
            }
            else
            {
                m_iOcode = GVar.LoginUser.OfficeCode;
            }

            // Find Setup
            m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00086, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
        }

        /// <summary>
        /// Finds products whose barcode columns exactly equal the trimmed find text, using the same
        /// visibility filters as the name search. With one match, or a row the user picks from
        /// several, it fills m_ReturnTable and sets m_ReturnYn. With zero matches, a cancelled
        /// choice or an invalid choice, it changes nothing, so the name search runs next.
        /// </summary>
        private static void GetProdByBarCode()
        {
            string query;
            string where = string.Empty;
            int iSelPos = 0;
            bool bSel = false;

            DataTable m_findTable = null;

            //상품코드1
            where += " AND a.code <> 1";

            //숨김상품
            if (!m_parms.IsShowHiddenData)
            {
                where += " AND a.hidden = 0"; 
            }
            
            // product_d is joined for m_iOcode only, so this drops products that are hidden at
            // this office.
            if (m_bOfficeProdView)
            {
                where += " AND b.hidden = 0";
            }
            
            // set_yn 1 rows stay only when the set add-on is on and Params allows sets. When
            // chkSetOnly is saved as "True", only set_yn 1 rows remain.
            if (m_bSetUseYn)
            {
                if (!m_parms.IsShowSetData)
                {
                    where += " AND a.set_yn <> 1";
                }
                else if (m_cfgForm.GetValue("chkSetOnly", false.ToString()) == true.ToString())
                {
                    where += " AND a.set_yn = 1";  
                }
            }
            else
            {
                where += " AND a.set_yn <> 1";
            }

            // set_yn 2 rows stay only when the box add-on is on and Params.IsShowBoxData is true.
            if (!m_bBoxUseYn)
            {
                where += " AND a.set_yn <> 2";
            }
            else
            {
                if (!m_parms.IsShowBoxData)
                {
                    where += " AND a.set_yn <> 2";
                }
            }
            
            // Excludes products already in event Event_Nidx, and also products in this office's
            // other non-hidden events. The name search excludes only the first group.
            if (m_parms.Event_Nidx != -1)
            {
                where += " AND a.code not in (";
                where += " SELECT b.pcode ";
                where += " FROM event_price AS a ";
                where += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                where += " WHERE ";
                where += " a.nidx = " + m_parms.Event_Nidx;
                where += " UNION ALL ";
                where += " SELECT b.pcode ";
                where += " FROM event_price AS a ";
                where += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                where += " WHERE ";
                where += " a.nidx <> " + m_parms.Event_Nidx;
                where += " AND a.ocode = " + m_iOcode;
                where += " AND a.hidden = 0) ";
            }

            // Excludes products already listed for step MakeJob_Seq of make-job path MakeJob_Midx.
            if (m_parms.MakeJob_Midx != -1)
            {
                where += " AND a.code not in (";
                where += " SELECT a.pcode FROM makejobpath_d AS a";
                where += " WHERE ";
                where += " a.midx = " + m_parms.MakeJob_Midx;
                where += " AND a.seq = " + m_parms.MakeJob_Seq;
                where += " ) ";
            }

            // GetSqlSelect returns only SELECT and FROM with joins, built from m_parms and
            // m_iOcode; the WHERE clause is appended below.
            query = GetSqlSelect();

            //검색바코드
            if (m_parms.FindText.Trim() != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                List<string> checks = new List<string>();
                checks.Add("a.pce_bcode1");
                checks.Add("a.pce_bcode2");
                checks.Add("a.pce_bcode3");
                checks.Add("a.box_bcode1");
                checks.Add("a.box_bcode2");
                checks.Add("a.box_bcode3");
                //검색바코드
                if(GVar.IsBowlUse)
                {
                    checks.Add("a.bowl_bcode1");
                    checks.Add("a.bowl_bcode2");
                    checks.Add("a.bowl_bcode3");
                }

                // Exact equality on the three piece and three box barcode columns, plus the three
                // bowl columns when GVar.IsBowlUse is true. The text is trimmed and passed through
                // CnvSQLData for each comparison.
                if (GVar.IsBowlUse == false)
                {
                    where += " AND ( a.pce_bcode1 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    where += " OR a.pce_bcode2 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    where += " OR a.pce_bcode3 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    where += " OR a.box_bcode1 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    where += " OR a.box_bcode2 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    where += " OR a.box_bcode3 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    where += ")";
                }
                else
                {
                    where += " AND ( a.pce_bcode1 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    where += " OR a.pce_bcode2 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    where += " OR a.pce_bcode3 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    where += " OR a.box_bcode1 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    where += " OR a.box_bcode2 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    where += " OR a.box_bcode3 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    where += " OR a.bowl_bcode1 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    where += " OR a.bowl_bcode2 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    where += " OR a.bowl_bcode3 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    where += ")";
                }
            }

            //주매입처상품만검색 지정 이외의 상품만 검색하게함.
            if (m_parms.BizMode == BizMode.BUY && bool.Parse(GVar.ConfigPC.GetValue("주매입처상품만검색", false.ToString())) == true)
            {
                if (m_parms.Ccode != 0)
                {
                    where += string.Format(" AND a.cust_buy_code = {0}", m_parms.Ccode);
                }
            }

            if (!string.IsNullOrEmpty(where))
            {
                // Substring(4) removes the first " AND". For example, " AND a.code <> 1 AND
                // a.hidden = 0" becomes " WHERE a.code <> 1 AND a.hidden = 0".
                query += " WHERE" + where.Substring(4);
            }
            
            query += " ORDER BY a.code";

            if (searchLimitBox != null)
            {
                if (searchLimitBox.IsChecked == true)
                {
                    // MakeSqlLimit adds the row limit after ORDER BY, so the lowest product codes
                    // are kept.
                    query = GVar.Db.MakeSqlLimit(query, searchLimitBox.GetIntValue());
                }
            }
            
            // 쿼리 실행
            if (m_findTable != null)
            {
                m_findTable.Dispose();
            }
            m_findTable = GVar.Db.GetDataTable(query);


            // 수량, 벌크, 박스, 낱개, 수정
            if (m_findTable != null)
            {
                // Adds zero-default quantity columns so BarcodeApplyQty can write qty. The result
                // then has the same extra columns as the name search's table.
                DataColumn col = new DataColumn("qty", typeof(double));
                col.DefaultValue = 0;
                m_findTable.Columns.Add(col);
                
                col = new DataColumn("bowl", typeof(double));
                col.DefaultValue = 0;
                m_findTable.Columns.Add(col);     
                
                col = new DataColumn("box", typeof(double));
                col.DefaultValue = 0;
                m_findTable.Columns.Add(col);

                col = new DataColumn("piece", typeof(double));
                col.DefaultValue = 0;
                m_findTable.Columns.Add(col);

                
                col = new DataColumn("box_jqty", typeof(double));
                col.DefaultValue = 0;
                m_findTable.Columns.Add(col);
                
                col = new DataColumn("bowl_jqty", typeof(double));
                col.DefaultValue = 0;
                m_findTable.Columns.Add(col);
                
                col = new DataColumn("piece_jqty", typeof(double));
                col.DefaultValue = 0;
                m_findTable.Columns.Add(col);

                col = new DataColumn("jqty", typeof(double));
                col.DefaultValue = 0;
                m_findTable.Columns.Add(col);
            }

            // The key on code is what lets Rows.Find(sCode) locate the chosen row further down.
            GVar.Db.CreateTablePrimaryKey(m_findTable, "code");

            // Several products share this barcode, so a numbered list "n. (code1) (code2)
            // name(norm)" is shown and the user types a number. For example, typing 2 selects the
            // second row, and iSelPos becomes 1.
            if (m_findTable.Rows.Count > 1)
            {
                string sMsg = string.Format(Properties.Resources.Str03704, m_parms.FindText) + "\n\n";
                
                sMsg += "------------------------------------------\n";
                sMsg += Properties.Resources.Str03707 + "\n";
                sMsg += "------------------------------------------\n";
                
                int i = 1;
                foreach (System.Data.DataRow dr in m_findTable.Rows)
                {
                    string ss = dr["name"].ToString();
                    if (dr["norm"].ToString() != string.Empty)
                    {
                        ss += "(" + dr["norm"].ToString() + ")";
                    }
                    sMsg += i.ToString() + ". (" + dr["code1"].ToString() + ") (" + dr["code2"].ToString() + ") " + ss + "\n";
                    i++;
                }

                string sRet = "";
                // When this PC option is "True", no prompt appears. The empty answer fails
                // TryParse, nothing is selected, and GetProdFindTable falls through to the name
                // search.
                if (GVar.ConfigPC.GetValue("동일바코드상품검색창", false.ToString()) == true.ToString())
                {
                    sRet = "";
                }
                else
                {
                    sRet = MjWpfForms.InputBox.Show(Application.Current.MainWindow, sMsg, "", "");
                }
                               

                int iRet = 0;
                // Cancelled or non-numeric input leaves bSel false, with the same fall-through as
                // above.
                bSel = Int32.TryParse(sRet, out iRet);
                if (bSel == true)
                {
                    iSelPos = iRet - 1;
                }
            }

            // Continues with exactly one match, or with a number the user typed.
            if (m_findTable.Rows.Count == 1 || bSel == true)
            {
                // Typed numbers outside 1..Count, such as 0, give an index outside the rows and
                // end the lookup without a result.
                if (iSelPos < 0 || iSelPos >= m_findTable.Rows.Count)
                {
                    return;
                }

                // Sets qty according to which barcode column matched and that column's configured
                // unit type.
                BarcodeApplyQty(m_findTable.Rows[iSelPos], m_parms.FindText);

                m_findTable.AcceptChanges();
                string sCode = m_findTable.Rows[iSelPos]["code"].ToString();
                // qty can hold a fractional value, for example a packqty of 2.5 copied in by
                // BarcodeApplyQty, so it is read as a double and truncated to a whole count.
                int iqty = (int)double.Parse(m_findTable.Rows[iSelPos]["qty"].ToString());
                // Clone copies the schema, including the primary key, but no rows, so only the
                // chosen product or its set children are returned.
                m_ReturnTable = m_findTable.Clone();
                // set_yn "0" returns the row itself. For "1", the set is expanded into children,
                // or blocked when Params forbids picking sets. Any other value, such as 2, is
                // expanded only when the box-manage set add-on and its Params flag are both on.
                // Every remaining case returns the row itself.
                if (m_findTable.Rows[iSelPos]["set_yn"].ToString() == "0")
                {
                    m_ReturnTable.ImportRow(m_findTable.Rows.Find(sCode));
                }
                else if (m_findTable.Rows[iSelPos]["set_yn"].ToString() == "1")
                {
                    if (m_parms.IsProdSetMulti == true)
                    {
                        //세트만 보기시 바로선택 RM313
                        if (m_parms.IsProdSetNoSelect)
                        {
                            MessageBox.Show(Properties.Resources.Str03669 + "\n\n" + Properties.Resources.Str03708, Properties.Resources.Str01055);
                            // m_ReturnYn is still set true below, so GetProdFindTable returns null
                            // and does not run the name search.
                            m_ReturnTable = null;
                        }
                        else
                        {
                            // iqty, the truncated barcode quantity, multiplies each child's
                            // child_qty.
                            if (DataSelectSet(sCode, iqty) == false)
                            {
                                m_ReturnTable = null;
                            }
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(m_findTable.Rows.Find(sCode));
                    }
                }
                else if (GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2 == true)
                {
                    if (m_parms.IsProdSetMulti_BoxManage2 == true)
                    {
                        if (DataSelectSet_BoxManage2(sCode, iqty) == false)
                        {
                            m_ReturnTable = null;
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(m_findTable.Rows.Find(sCode));
                    }
                }
                else
                {
                    m_ReturnTable.ImportRow(m_findTable.Rows.Find(sCode));
                }

                // Marks the result settled even when m_ReturnTable was set to null above.
                m_ReturnYn = true;
            }
        }

        //검색바코드창수량설정
        public static void BarcodeApplyQty(DataRow dataRow, string sFindText)
        {
            // A zero default quantity overrides barcode matching entirely.
            if (m_parms.IsQtyDefaultZero == true)
            {
                dataRow["qty"] = 0;
                return;
            }
            // The order is fixed: indexes 0-2 are piece, 3-5 box and 6-8 bowl. Index i is passed
            // to FindBarCodeText as its position and forms the config key with i+1, whose default
            // is i/3. For example, box_bcode2 is i=4, so its key ends in 5 and its default type is
            // "1".
            string[] checks = { "pce_bcode1", "pce_bcode2", "pce_bcode3", "box_bcode1", "box_bcode2", "box_bcode3", "bowl_bcode1", "bowl_bcode2", "bowl_bcode3"};
            // The loop does not stop at the first match, so when several columns match, the last
            // one decides qty.
            for (int i = 0; i < checks.Length; i++)
            {
                // Both sides are upper-cased, so letters in barcodes compare without regard to
                // case. FindBarCodeText never matches positions 6-8 while GVar.IsBowlUse is false.
                if (FindBarCodeText(dataRow[checks[i]].ToString().ToUpper(), i, sFindText.ToUpper()) == true)
                {
                    // Unit type 0 gives a quantity of one piece.
                    if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드" + (i + 1).ToString() + "타입", (i / 3).ToString())) == 0)
                    {
                        dataRow["qty"] = 1;

                    }
                    else if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드" + (i + 1).ToString() + "타입", (i / 3).ToString())) == 1)
                    {
                        // Unit type 1 gives packqty pieces when box use is on and packqty is
                        // non-zero; for example, packqty 12 gives qty 12. Every other case gives
                        // 1.
                        if (double.Parse(dataRow["packqty"].ToString()) != 0)
                        {
                            if(GVar.IsBoxUse)
                            {
                                dataRow["qty"] = 1 * double.Parse(dataRow["packqty"].ToString());
                            }
                            else
                            {
                                dataRow["qty"] = 1;
                            }
                        }
                        else
                        {
                            dataRow["qty"] = 1;
                        }
                    }
                    else if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드" + (i + 1).ToString() + "타입", (i / 3).ToString())) == 2)
                    {
                        // Unit type 2 works like type 1 but uses bowlpackqty and GVar.IsBowlUse.
                        // Any type other than 0-2 leaves qty unchanged.
                        if (double.Parse(dataRow["bowlpackqty"].ToString()) != 0)
                        {
                            if(GVar.IsBowlUse)
                            {
                                dataRow["qty"] = 1 * double.Parse(dataRow["bowlpackqty"].ToString());
                            }
                            else
                            {
                                dataRow["qty"] = 1;
                            }
                        }
                        else
                        {
                            dataRow["qty"] = 1;
                        }
                    }
                }
            }  
        }

        /// <summary>
        /// Runs the full product query for rows whose name equals _sPname, with the same filters as
        /// RefreshSheet_Main. It adds quantity, per-storehouse stock and multi-price columns. It
        /// then auto-picks the single row when there is exactly one and the PC option allows it;
        /// otherwise it returns every row.
        /// </summary>
        private static void RefreshSheet(string _sPname, DataTable dtTable_Main)
        {
            string query;
            string where = string.Empty;
            DataTable m_findTable = null;

            where += " AND a.name  =  '" + GMod.CnvSQLData(_sPname, false) + "'";

            //상품코드1
            where += " AND a.code <> 1";

            //숨김상품
            if (!m_parms.IsShowHiddenData)
            {
                where += " AND a.hidden = 0";
            }

            if (m_bOfficeProdView)
            {
                where += " AND b.hidden = 0";
            }
            
            if (m_bSetUseYn)
            {
                if (!m_parms.IsShowSetData)
                {
                    where += " AND a.set_yn <> 1";
                }
                else if (m_cfgForm.GetValue("chkSetOnly", false.ToString()) == true.ToString())
                {
                    where += " AND a.set_yn = 1";  
                }
            }
            else
            {
                where += " AND a.set_yn <> 1";
            }
            
            if (!m_bBoxUseYn)
            {
                where += " AND a.set_yn <> 2";
            }
            else
            {
                if (!m_parms.IsShowBoxData)
                {
                    where += " AND a.set_yn <> 2";
                }
            }
                
            // Excludes only products of event Event_Nidx at this office when that event is not
            // hidden.
            if (m_parms.Event_Nidx != -1)
            {
                where += " AND a.code not in (";
                where += " SELECT b.pcode ";
                where += " FROM event_price AS a ";
                where += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                where += " WHERE ";
                where += " a.nidx = " + m_parms.Event_Nidx;
                where += " AND a.ocode = " + m_iOcode;
                where += " AND a.hidden = 0) ";
            }

            if (m_parms.MakeJob_Midx != -1)
            {
                where += " AND a.code not in (";
                where += " SELECT a.pcode FROM makejobpath_d AS a";
                where += " WHERE ";
                where += " a.midx = " + m_parms.MakeJob_Midx;
                where += " AND a.seq = " + m_parms.MakeJob_Seq;
                where += " ) ";
            }

            //주매입처상품만검색
            if (m_parms.BizMode == BizMode.BUY && bool.Parse(GVar.ConfigPC.GetValue("주매입처상품만검색", false.ToString())) == true)
            {
                // Restricts to products listed in product_buy for this office and customer. The
                // barcode lookup filters on a.cust_buy_code instead.
                if (m_parms.Ccode != 0)
                {
                    where += " AND a.code in ( SELECT pcode FROM product_buy WHERE ocode = " + m_iOcode + " AND ccode = " + m_parms.Ccode + " ) ";
                }
            }

            //병행수입만보기
            if (m_bPOS_YN && GVar.ConfigDB.AddonZalletra563Yn)
            {
                // POS search with this add-on reads the POS setup config. While its display flag
                // is "False", products marked nosearch_pos are left out.
                MjLib.IConfigManager cfg = GMod.GetUserConfig("PosSetUpWindow", 1);

                if (cfg.GetValue("POS_포스창비활성화상품표기", false.ToString()) == false.ToString())
                {
                    where += string.Format(" AND a.nosearch_pos = 0");
                }
            }        

            //검색시공백무시
            bool bSearchSpaceCut = bool.Parse(m_cfgForm.GetValue("상품검색시공백무시", false.ToString()));     

            // The name equality above stays in force, so the text filter below narrows rows within
            // that one name.
            query = GetSqlSelect();

            // IsFindOneProd switches the text filter to an exact code1 match. Otherwise the find
            // setup builds the clause, honoring the form's and the DB's space-ignore options.
            if (m_parms.FindText != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                if (m_parms.IsFindOneProd == true)
                {
                    where += string.Format(" AND a.code1 = '{0}'", GMod.CnvSQLData(m_parms.FindText, false));
                }
                else
                {
                    where += " AND (" + m_FindSetupWindow.GetSQL(m_parms.FindText, bSearchSpaceCut, GVar.ConfigDB.OptSearchSpaceCut) + ")";
                }
            }

            if (!string.IsNullOrEmpty(where))
            {
                query += " WHERE" + where.Substring(4);
            }

            //상품 정렬 조건 설정
            int iSort = int.Parse(GMod.GetUserConfig("ProductDalvazoFindWindow", 1).GetValue("정렬기준", "0"));

            // Sort options 0-3 choose the ORDER BY. Any other stored number adds none, and a
            // non-integer value makes int.Parse throw.
            if (iSort == 0)
            {
                query += " ORDER BY a.code1, a.name, a.norm ";
            }
            else if (iSort == 1) 
            {
                query += " ORDER BY a.name, a.norm, a.code1 ";
            }
            else if (iSort == 2)
            {
                query += " ORDER BY a.code2, a.name, a.norm ";
            }
            else if (iSort == 3)
            {
                query += " ORDER BY b.data_updated DESC, a.code1, a.name, a.norm ";
            }

            if (searchLimitBox != null)
            {
                if (searchLimitBox.IsChecked == true)
                {
                    query = GVar.Db.MakeSqlLimit(query, searchLimitBox.GetIntValue());
                }
            }
            
            // 쿼리 실행
            if (m_findTable != null)
            {
                m_findTable.Dispose();
            }
            m_findTable = GVar.Db.GetDataTable(query);


            // 수량, 벌크, 박스, 낱개, 수정
            if (m_findTable != null)
            {
                // Same zero-default quantity columns as the barcode lookup, so both paths return
                // tables of the same shape to the caller.
                DataColumn col = new DataColumn("qty", typeof(double));
                col.DefaultValue = 0;
                m_findTable.Columns.Add(col);
                
                col = new DataColumn("bowl", typeof(double));
                col.DefaultValue = 0;
                m_findTable.Columns.Add(col);     
                
                col = new DataColumn("box", typeof(double));
                col.DefaultValue = 0;
                m_findTable.Columns.Add(col);

                col = new DataColumn("piece", typeof(double));
                col.DefaultValue = 0;
                m_findTable.Columns.Add(col);

                
                col = new DataColumn("box_jqty", typeof(double));
                col.DefaultValue = 0;
                m_findTable.Columns.Add(col);
                
                col = new DataColumn("bowl_jqty", typeof(double));
                col.DefaultValue = 0;
                m_findTable.Columns.Add(col);
                
                col = new DataColumn("piece_jqty", typeof(double));
                col.DefaultValue = 0;
                m_findTable.Columns.Add(col);

                col = new DataColumn("jqty", typeof(double));
                col.DefaultValue = 0;
                m_findTable.Columns.Add(col);

                // 다중창고재고추가
                if (m_bStoreHouses)
                {
                    // One double column "addstore_{code}" is added per storehouse of the office.
                    // For example, storehouse code 3 becomes column addstore_3.
                    InitStoreHouses();
                    if (m_dtStoreHouses != null)
                    {
                        int iCnt = 0;
                        int i = 0;
                        string sSql = string.Empty;
                        string sTempStore = string.Empty;
                        DataTable m_dtStoreHouseQty = null;

                        for (i = 1; i <= m_dtStoreHouses.Rows.Count; i++)
                        {
                            DataRow m_dtrow = m_dtStoreHouses.Rows[iCnt];
                            if (m_findTable != null)
                            {
                                col = new DataColumn("addstore_" + m_dtrow["code"].ToString(), typeof(double));
                                col.DefaultValue = 0;
                                m_findTable.Columns.Add(col);
                            }
                            iCnt++;
                        }
                        // All current stock for the office is fetched once and filtered in memory
                        // per product and storehouse with DataTable.Select, instead of querying
                        // once per row.
                        sSql = "SELECT a.pcode, a.ocode, a.scode, a.qty FROM stock_current AS a";
                        sSql += " WHERE a.ocode = " + m_iOcode;
                        m_dtStoreHouseQty = GVar.Db.GetDataTable(sSql);
                        if (m_dtStoreHouseQty != null)
                        {
                            if (m_dtStoreHouseQty.Rows.Count > 0)
                            {
                                for (i = 0; i < m_findTable.Rows.Count; i++)
                                {
                                    DataRow m_dtrow_1 = m_findTable.Rows[i];
                                    // 재고관리상품 만 보여지도록 처리합니다.
                                    if ((bool)m_dtrow_1["stock_mng_yn"] == true)
                                    {
                                        iCnt = 0;
                                        for (iCnt = 0; iCnt < m_dtStoreHouses.Rows.Count; iCnt++)
                                        {
                                            sTempStore = string.Empty;
                                            sTempStore += " ocode = " + m_iOcode;
                                            sTempStore += " AND scode = " + m_dtStoreHouses.Rows[iCnt]["code"].ToString();
                                            // pcode comes from product_d, which equals a.code
                                            // through the join.
                                            sTempStore += " AND pcode = " + m_dtrow_1["pcode"].ToString();
                                            DataRow[] dr_1 = m_dtStoreHouseQty.Select(sTempStore);
                                            // A value is copied only when exactly one stock row
                                            // matches; no match, or several, leaves 0.
                                            if (dr_1.Length == 1)
                                            {
                                                m_dtrow_1["addstore_" + m_dtStoreHouses.Rows[iCnt]["code"].ToString()] = double.Parse(dr_1[0]["qty"].ToString());
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
                if (m_bMutilPrice)
                {
                    // One double column "addMutil_{seq}" is added per visible price slot, in seq
                    // order.
                    InitMutilPrice();
                    if (m_dtMutilPrice != null)
                    {
                        int iLoop = 0;
                        int i = 0;
                        string sSql = string.Empty;
                        string sTemp = string.Empty;
                        DataTable dtMutilPrice = null;

                        for (i = 1; i <= m_dtMutilPrice.Rows.Count; i++)
                        {
                            DataRow dr = m_dtMutilPrice.Rows[iLoop];
                            if (m_findTable != null)
                            {
                                col = new DataColumn("addMutil_" + dr["seq"].ToString(), typeof(double));
                                col.DefaultValue = 0;
                                m_findTable.Columns.Add(col);
                            }
                            iLoop++;
                        }

                        // Loads the office's price rows whose name entry is marked visible. BOTH
                        // uses biztype 1, as InitMutilPrice does; other modes use the enum's
                        // numeric value.
                        sSql = "SELECT a.pcode, a.nidx, a.ocode, a.biztype, a.seq, a.price, a.price_type FROM multi_price AS a";
                        sSql += " LEFT JOIN multi_price_name AS b ON a.biztype = b.biztype AND a.seq = b.seq";
                        sSql += " WHERE";

                        sSql += " a.ocode = " + m_iOcode;
                        sSql += " AND b.viewyn = 1";
                        if (m_parms.BizMode == BizMode.BOTH)
                        {
                            sSql += " AND a.biztype = 1";
                        }
                        else
                        {
                            sSql += " AND a.biztype = " + (int)m_parms.BizMode;
                        }
                        sSql += " ORDER BY a.pcode, a.seq";

                        dtMutilPrice = GVar.Db.GetDataTable(sSql);
                        if (dtMutilPrice != null)
                        {
                            if (dtMutilPrice.Rows.Count > 0)
                            {
                                for (i = 0; i < m_findTable.Rows.Count; i++)
                                {
                                    DataRow m_dtrow_1 = m_findTable.Rows[i];
                                    iLoop = 0;
                                    for (iLoop = 0; iLoop < m_dtMutilPrice.Rows.Count; iLoop++)
                                    {
                                        sTemp = string.Empty;
                                        sTemp += " pcode = " + m_dtrow_1["pcode"].ToString();
                                        // Every price row of the product is converted by
                                        // DispRealMPriceInfo and stored in the column for its seq.
                                        DataRow[] dr_1 = dtMutilPrice.Select(sTemp);
                                        if (dr_1.Length > 0)
                                        {
                                            foreach (DataRow _dr in dr_1)
                                            {
                                                int iSeq = GMod.ConvertToInt(_dr["seq"].ToString());
                                                if (m_dtrow_1["addMutil_" + iSeq.ToString()] != null)
                                                {
                                                    m_dtrow_1["addMutil_" + iSeq.ToString()] = DispRealMPriceInfo(m_dtrow_1, _dr);
                                                }
                                            }
                                            
                                        }                                        
                                    }
                                }

                            }
                        }
                    }

                }
            }

            // The key on code is needed for the Rows.Find calls in the single-row branch.
            GVar.Db.CreateTablePrimaryKey(m_findTable, "code");

            // 분별할 수 없으므로 바로 선택
            if (m_findTable.Rows.Count == 1 && bool.Parse(GVar.ConfigPC.GetValue("상품검색시1건활성화", false.ToString())) == false)
            {
                // The auto-pick branch runs only for exactly one row with the PC option "False". A
                // zero qty becomes 1, or packqty when packqty is non-zero, box use is on and the
                // default-to-piece option is stored as "False". For example, packqty 10 gives qty
                // 10.
                if (int.Parse(m_findTable.Rows[0]["qty"].ToString()) == 0)
                {
                    if (double.Parse(m_findTable.Rows[0]["packqty"].ToString()) != 0 && GVar.ConfigPC.GetValue("기본수량낱개에적용", true.ToString()) == false.ToString())
                    {
                        if (GVar.IsBoxUse)
                        {
                            m_findTable.Rows[0]["qty"] = 1 * double.Parse(m_findTable.Rows[0]["packqty"].ToString());
                        }
                        else
                        {
                            m_findTable.Rows[0]["qty"] = 1;
                        }
                    }
                    else
                    {
                        m_findTable.Rows[0]["qty"] = 1;
                    }
                }
                // A zero default from Params overrides the quantity chosen above.
                if (m_parms.IsQtyDefaultZero == true)
                {
                    m_findTable.Rows[0]["qty"] = 0;
                }

                // Marks the row unchanged before it is copied into the return table.
                m_findTable.AcceptChanges();
                string sCode = m_findTable.Rows[0]["code"].ToString();
                int iqty = int.Parse(m_findTable.Rows[0]["qty"].ToString());
                m_ReturnTable = m_findTable.Clone();
                // Same set_yn branching as the barcode lookup: plain rows are returned as they
                // are, and set or box rows may be expanded into their children.
                if (m_findTable.Rows[0]["set_yn"].ToString() == "0")
                {
                    m_ReturnTable.ImportRow(m_findTable.Rows.Find(sCode));
                }
                else if (m_findTable.Rows[0]["set_yn"].ToString() == "1")
                {
                    if (m_parms.IsProdSetMulti == true)
                    {
                        //세트만 보기시 바로선택 RM313
                        if (m_parms.IsProdSetNoSelect)
                        {
                            MessageBox.Show(Properties.Resources.Str03669 + "\n\n" + Properties.Resources.Str03708, Properties.Resources.Str01055);
                            m_ReturnTable = null;
                        }
                        else
                        {
                            if (DataSelectSet(sCode, iqty) == false)
                            {
                                m_ReturnTable = null;
                            }
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(m_findTable.Rows.Find(sCode));
                    }
                }
                else if(GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2 == true)
                {
                    if (m_parms.IsProdSetMulti_BoxManage2 == true)
                    {
                        if (DataSelectSet_BoxManage2(sCode, iqty) == false)
                        {
                            m_ReturnTable = null;
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(m_findTable.Rows.Find(sCode));
                    }
                }
                else
                {
                    m_ReturnTable.ImportRow(m_findTable.Rows.Find(sCode));
                }
                
                // Settles the result only when exactly one name matched, or when no name list was
                // given. If two names matched and the first had one product, the one-row table is
                // returned but m_ReturnYn stays false.
                if (dtTable_Main != null)
                {
                    if (dtTable_Main.Rows.Count == 1)
                    {
                        m_ReturnYn = true;
                    }
                }
                else
                {
                    m_ReturnYn = true;
                }
            }
            else
            {
                // With zero rows, or several rows, the whole table is returned. An empty table
                // triggers the no-match prompt in GetProdFindTable.
                m_ReturnTable = m_findTable;
            }

        }

        /// <summary>
        /// Overwrites four view flags that GetSqlSelect reads. The next GetProdFindTable call
        /// reloads them from config, so these values last only until then.
        /// </summary>
        public static void SetEnvironment(bool bCustProdView, bool bCustPCategoryView, bool bOfficePCategoryView, bool bOfficeProdView)
        {
            m_bCustProdView = bCustProdView;
            m_bCustPCategoryView = bCustPCategoryView;
            m_bOfficePCategoryView = bOfficePCategoryView;
            m_bOfficeProdView = bOfficeProdView;
        }

        /// <summary>
        /// Builds a SELECT and FROM with joins but no WHERE; callers append their own conditions.
        /// Non-null _parms and an ocode other than -1 overwrite the static m_parms and m_iOcode,
        /// and later searches keep seeing those values.
        /// </summary>
        public static string GetSqlSelect(ProductDalvazoFindWindow.Params _parms = null, int ocode = -1, bool bStockHide = false)
        {
            if (_parms != null)
            {
                m_parms = _parms;
            }

            if (ocode != -1)
            {
                m_iOcode = ocode;
            }

            string ret = string.Empty;

            // synctype for the slinker_prod joins: 1 when the shop-linker mapping field is "code1"
            // (the default), 2 for any other value.
            int iSet = 1;
            if (GVar.ConfigDB.AddonShopLinker)
            {
                if (GVar.ConfigDB.GetValue("샵링커매핑상품필드","code1") == "code1")
                {
                    iSet = 1;
                }                    
                else
                {
                    iSet = 2;
                }
            }

            // lastdate, lastqnt and lastyn are constant placeholder columns, and eventprice is a
            // constant text value. The query only supplies these columns; it does not compute
            // their contents.
            ret = "SELECT a.*,";
            ret += " b.pcode, b.ocode, b.buyprice, b.saleprice, b.baseprice,";
            ret += " b.min_optimum_qty AS min_optimum_qty, b.max_optimum_qty AS max_optimum_qty, b.loadplace as loadplace,";
            ret += " b.sale_charge_code, b.pointrate, b.data_updated AS data_updated_d, b.data_updater, ";
            ret += " b.cust_buy_code_d,";
            ret += " c.lv, d.comp_name as cust_buy_name,";
            ret += " h.name as tax_name,'' as lastdate, '' as lastqnt , '0' as lastyn, j.name as maker_code_name";
            ret += " , c.name as prod_cate_name";

            // product_id is selected only in mode 2, where the INNER JOIN further down brings in
            // the sk alias. Mode 1 joins sk but does not select its columns.
            if (m_parms.IsShopLinkerYn == 2 && GVar.ConfigDB.GetValue("샵링커SKU여부", true.ToString()) == true.ToString())
            {
                ret += " , sk.product_id";
            }
            ret += " , '클릭하세요' as eventprice";

            //잔심보관 추가
            if (GVar.ConfigDB.AddonMelsavia)
            {
                // Add-on columns exist only while their ConfigDB flag is on, so the shape of the
                // result varies with config. Code that reads these columns needs the same flag to
                // be on.
                ret += " , a.nopicking, a.pce_bcode3_qty, a.package_code";
            }
            //유통기한 추가
            if (GVar.ConfigDB.AddonExpriation)
            {
                ret += " , a.expriation_yn, a.expriation_type, a.expriation_day"; 
            }
            //로트관리 추가
            if (GVar.ConfigDB.AddonLotManage)
            {
                ret += " , a.mj_lot_yn";
            }

            //제조원가 필요한 제조업체 추가
            if (GVar.ConfigDB.AddonJejoPro)
            {
                ret += " , b.makeprice";
            }

            //jalvinix lot 적용
            if(GVar.ConfigDB.AddonCp2201Yn)
            {
                ret += " , a.jalvinix_lot";
            }

            //주력상품관리 숨김여부 표기 적용
            if(GVar.ConfigDB.AddonShopManage)
            {
                ret += " , a.shop_hidden";
            }

            //제조사환경 유형 표시 항목 추가
            //a.fish_use_yn - 수산물 표시 여부 컬럼 추가
            if (GVar.ConfigDB.AddonJejoPro)
            {
                // The t alias comes from the product_type join added further down under the same
                // AddonJejoPro flag, so the two blocks must stay together.
                ret += " , t.name as prod_type_name";
            }

            if (GVar.ConfigDB.AddonWeblink)
            {
                ret += " , a.fish_use_yn";
            }

            //로트감성유해표시기능 
            if (GVar.ConfigDB.AddonLebj6307)
            {
                // This column is added only for the two registration IDs listed in the condition.
                if (GVar.License.RegisterID == "alrovex" || GVar.License.RegisterID == "alsadex")
                {
                    ret += " , a.lebj_autoexclyn";
                }
            }

            ret += " FROM";
            ret += " product_m as a";
            // product_d is joined for one office only, so each product appears at most once per
            // office. Products without a product_d row for that office are dropped.
            ret += " INNER JOIN product_d as b ON a.code = b.pcode AND b.ocode = " + m_iOcode;
            ret += " INNER JOIN product_category as c on a.prod_cate_code = c.code";
            // Tax name comes from category 4 of the translated code dictionary. Products with no
            // matching tax entry are dropped by this INNER JOIN.
            ret += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as h on a.tax_yn = h.code and h.cate_code = 4" + GMod.GetTransWhr("h");          
            // An INNER JOIN, so products whose maker_code has no product_maker row never appear in
            // detail results.
            ret += " INNER JOIN product_maker as j on a.maker_code = j.code ";
            ret += " LEFT JOIN customers as d on b.cust_buy_code_d = d.code ";


            // The SKU option defaults to "True". Mode 1 uses a LEFT JOIN that keeps every product,
            // while mode 2 keeps only products linked for the current synctype.
            if (GVar.ConfigDB.GetValue("샵링커SKU여부", true.ToString()) == true.ToString())
            {
                if (m_parms.IsShopLinkerYn == 1)
                {
                    ret += " LEFT JOIN slinker_prod as sk on a.code = sk.pcode and sk.synctype = " + iSet;
                }
                else if (m_parms.IsShopLinkerYn == 2)
                {
                    ret += " INNER JOIN slinker_prod as sk on a.code = sk.pcode and sk.synctype = " + iSet;
                }
            }

            // Limits results to the customer's assigned products only when the customer has at
            // least one assignment for this biztype. A customer with none sees every product,
            // rather than none.
            if (m_parms.BizMode != BizMode.BOTH && m_bCustProdView == true && m_parms.Ccode != 0 && IsCustProdYN(m_parms.Ccode) == true)
            {
                ret += " INNER JOIN customer_x_product as f ON f.pcode = a.code and f.ccode = " + m_parms.Ccode.ToString() + " AND f.biztype = " + (int)m_parms.BizMode;            
            }

            // Limits results to level-2 categories assigned to the customer. This check does not
            // require a non-zero customer code.
            if (m_parms.BizMode != BizMode.BOTH && m_bCustPCategoryView == true && IsCustProdCateYN(m_parms.Ccode) == true)
            {
                ret += " INNER JOIN customer_x_product_category as g on c.code = g.prod_cate_code and c.lv = 2 and g.ccode =" + m_parms.Ccode.ToString() + " and g.biztype = " + (int)m_parms.BizMode;
            }

            // Limits results to the office's assigned categories when GetOfficeXProudctCateogry
            // returns true for the office.
            if (m_bOfficePCategoryView == true && J3Main.DbObject.ProductCategoryTable.GetOfficeXProudctCateogry(m_iOcode) == true)
            {
                ret += " INNER JOIN office_x_product_category as i on c.code = i.prod_cate_code and i.ocode = " + m_iOcode;
            }

            //제조사 매핑된 상품만 보이도록 처리
            if (GVar.ConfigDB.AddonJejoPro)
            {
                // Requires a product type row. With IsBomShow, only products that appear as pcode
                // in bomlist remain.
                ret += " INNER JOIN product_type as t on a.prod_type = t.code ";
                if (m_parms.IsBomShow)
                    ret += " INNER JOIN (select pcode from bomlist group by pcode) as bom ON a.code=bom.pcode ";
            }

            return ret;
        }

        // Function - IsCustProdYN - 거래처 지정상품 해당 상품이 있다면 검색 추가 (거래처와 매입매출비활성화시 무시)
        private static bool IsCustProdYN(int _Ccode)
        {
            // True when the customer has any customer_x_product row for the current biztype. The
            // caller adds its INNER JOIN only then, so that an empty assignment list does not hide
            // every product.
            string query = "select ccode from customer_x_product where ccode = " + _Ccode.ToString()
                             + " AND biztype = " + (int)m_parms.BizMode;

            if (GVar.Db.GetDataTable(query).Rows.Count == 0)
                return false;
            else
                return true;
        }

        // Function - IsCustProdCateYN - 거래처 지정상품 해당 상품이 있다면 검색 추가 (거래처와 매입매출비활성화시 무시)
        private static bool IsCustProdCateYN(int _Ccode)
        {
            // True when the customer has any category assignment, whatever the biztype. The join
            // this check enables does filter by biztype.
            string query = "select nidx from customer_x_product_category where ccode = " + _Ccode.ToString();

            if (GVar.Db.GetDataTable(query).Rows.Count == 0)
                return false;
            else
                return true;
        }


        //RM313
        private static bool DataSelectSet(string _sCode, int _iqty)
        {
            // Replaces the parent set with its children from product_set. m_ReturnTable must
            // already be a clone of the find table, because child_seq is added to it here. The
            // parent row itself is never imported.
            DataTable m_ChildtTable;
            string query = GetSqlSelect();
            // product_set lists the children of the parent set, and the WHERE keyword is attached
            // here to GetSqlSelect's output.
            query = query + " where a.code in (select ps.child_pcode from product_set as ps where ps.parent_pcode = " + _sCode + ")";
            
            if (m_parms.Ocode > 0)
            {
                query = query + " AND b.ocode = " + m_parms.Ocode;
            }
            else
            {
                query = query + " AND b.ocode = " + GVar.LoginUser.OfficeCode;
            }

            m_ChildtTable = GVar.Db.GetDataTable(query);

            if (m_ChildtTable != null)
            {
                // qty and child_seq are added to the child table so that ImportRow, which matches
                // columns by name, carries them into m_ReturnTable.
                DataColumn col = new DataColumn("qty", typeof(double));
                col.DefaultValue = 0;
                m_ChildtTable.Columns.Add(col);

                col = new DataColumn("child_seq", typeof(int));
                col.DefaultValue = 0;
                m_ChildtTable.Columns.Add(col);

                col = new DataColumn("child_seq", typeof(int));
                col.DefaultValue = 0;
                m_ReturnTable.Columns.Add(col);
            }

            // A set without children returns false, and every caller then sets m_ReturnTable to
            // null.
            if (m_ChildtTable.Rows.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < m_ChildtTable.Rows.Count; i++)
            {
                string qty = string.Empty;
                DataRow m_dtrow = m_ChildtTable.Rows[i];
                
                // Each child's qty is the parent quantity times its child_qty. For example, 2 sets
                // with a child_qty of 3 give 6.
                query = "select ps.child_qty, ps.child_seq from product_set as ps where ps.parent_pcode = " + _sCode
                            + " and child_pcode = " + Int32.Parse(m_dtrow["code"].ToString()).ToString();
                DataRow child_dr = GVar.Db.GetDataRow(query);
                if(child_dr != null)
                {
                    qty = child_dr["child_qty"].ToString();
                    m_dtrow["qty"] = _iqty * GMod.ConvertToDouble(qty);
                    m_dtrow["child_seq"] = child_dr["child_seq"].ToString();
                }

                child_dr.Table.Dispose();

                m_ReturnTable.ImportRow(m_dtrow);
            }

            if (m_ReturnTable.Rows.Count > 0)
            {
                // Sorts the imported children by child_seq. ToTable(true) also keeps only distinct
                // rows, so identical child rows collapse into one.
                m_ReturnTable.DefaultView.Sort = "child_seq";
                m_ReturnTable = m_ReturnTable.DefaultView.ToTable(true);
            }

            return true;

        }

        //RM313 C
        private static bool DataSelectSet_BoxManage2(string _sCode, int _iqty)
        {
            // Same expansion as DataSelectSet for the box-manage add-on. It reads only child_qty,
            // adds no child_seq and leaves the children in query order.
            DataTable m_ChildtTable;
            string query = GetSqlSelect();
            query = query + " where a.code in (select ps.child_pcode from product_set as ps where ps.parent_pcode = " + _sCode + ")";

            if (m_parms.Ocode > 0)
            {
                query = query + " AND b.ocode = " + m_parms.Ocode;
            }
            else
            {
                query = query + " AND b.ocode = " + GVar.LoginUser.OfficeCode;
            }

            m_ChildtTable = GVar.Db.GetDataTable(query);

            if (m_ChildtTable != null)
            {
                DataColumn col = new DataColumn("qty", typeof(double));
                col.DefaultValue = 0;
                m_ChildtTable.Columns.Add(col);                
            }

            if (m_ChildtTable.Rows.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < m_ChildtTable.Rows.Count; i++)
            {
                string qty = string.Empty;
                DataRow m_dtrow = m_ChildtTable.Rows[i];
                query = "select ps.child_qty from product_set as ps where ps.parent_pcode = " + _sCode
                            + " and child_pcode = " + Int32.Parse(m_dtrow["code"].ToString()).ToString();

                // A NULL child_qty converts to an empty string, which the next check turns into 1.
                qty = GVar.Db.ExecuteScalar(query).ToString();

                if (qty == "")
                {
                    qty = "1";
                }
                // For example, a parent quantity of 1 and a missing child_qty give qty 1.
                m_dtrow["qty"] = _iqty * double.Parse(qty);

                m_ReturnTable.ImportRow(m_dtrow);
            }

            return true;

        }

        // Function - InitStoreHouses
        private static void InitStoreHouses()
        {
            // Lists the storehouses linked to the office, ordered by code, and refreshes the
            // static table on every call. RefreshSheet builds one column per row in this order.
            string query = string.Empty;
            query = "";
            query = "SELECT b.code, b.name";
            query += " FROM office_x_storehouse AS a";
            query += " INNER JOIN storehouses AS b ON a.scode = b.code";
            query += " WHERE";
            query += " a.ocode = " + m_iOcode;
            query += " ORDER BY b.code";

            m_dtStoreHouses = GVar.Db.GetDataTable(query);
        }

        // Function - InitMutilPrice
        private static void InitMutilPrice()
        {
            // Lists the distinct multi-price slots of the office and business type, with a
            // generated name when the stored name is blank. The outer filter keeps only slots
            // whose name row is marked visible; slots with no name row get viewyn 0 and are
            // dropped. IFNULL, CONCAT and CAST AS CHAR must be supported by the database.
            string query = string.Empty;
            query = "";
            query += "SELECT a.seq,";
            query += " CASE a.pricename WHEN '' THEN CONCAT('다중단가', CAST(a.seq AS CHAR)) ELSE a.pricename END AS pricename, a.hidden";
            query += " FROM";
            query += " (SELECT a.ocode, a.biztype, IFNULL(b.pricename, '') AS pricename, a.seq, IFNULL(b.viewyn, 0) AS viewyn, b.hidden";
            query += " FROM multi_price AS a";
            query += " LEFT JOIN multi_price_name AS b ON a.biztype = b.biztype AND a.seq = b.seq";
            query += " WHERE";
            query += " a.ocode = " + m_iOcode;
            if (m_parms.BizMode == BizMode.BOTH)
            {
                query += " AND a.biztype = 1";
            }
            else
            {
                query += " AND a.biztype = " + (int)m_parms.BizMode;
            }
            query += " GROUP BY a.ocode, a.biztype, IFNULL(b.pricename, ''), a.seq, IFNULL(b.viewyn, 1)) AS a";
            query += " WHERE";
            query += " a.viewyn = 1";
            query += " ORDER BY a.seq ASC";

            m_dtMutilPrice = GVar.Db.GetDataTable(query);
        }

        // 다중단가 실제 금액을 저장합니다.
        private static double DispRealMPriceInfo(DataRow _dtrow, DataRow _dtrow_multi)
        {

            // Converts one multi_price row into an actual price for the product row, using the
            // configured base price and the row's price type, then applies the configured rounding
            // unit.
            double ret = 0;
            double orgPrice = 0;
            double price = 0;
            int m_price_type = 0;
            price = double.Parse(_dtrow_multi["price"].ToString());
            m_price_type = int.Parse(_dtrow_multi["price_type"].ToString());
            int m_multi_price_standard = 1; //다중단가계산기준자가선택
            // SALE and BOTH read the sale setting and BUY reads the buy setting, each defaulting
            // to "0". Any other mode keeps 1.
            if (m_parms.BizMode == BizMode.BOTH)
            {
                m_multi_price_standard = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Sale", "0"));
            }
            else if (m_parms.BizMode == BizMode.SALE)
            {
                m_multi_price_standard = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Sale", "0"));
            }
            else if (m_parms.BizMode == BizMode.BUY)
            {
                m_multi_price_standard = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Buy", "0"));
            }

            // 0 selects buyprice, 1 saleprice and 2 baseprice as the base. Any other value leaves
            // the base at 0.
            switch (m_multi_price_standard)
            {
                case 0:
                    orgPrice = double.Parse(_dtrow["buyprice"].ToString());
                    break;
                case 1:
                    orgPrice = double.Parse(_dtrow["saleprice"].ToString());
                    break;
                case 2:
                    orgPrice = double.Parse(_dtrow["baseprice"].ToString());
                    break;
            }
            // Type 0 is a fixed price, type 1 adds the amount to the base, and type 2 is a
            // percentage of the base. For example, base 10000 with value 90 and type 2 gives 9000.
            // Any other type returns 0.
            if (m_price_type == 0) //정액
            {
                ret = price;
            }
            else if (m_price_type == 1) //증액
            {
                ret = orgPrice + price;
            }
            else if (m_price_type == 2) // 할인율
            {
                ret = Math.Round(orgPrice * (price / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
            }

            //원단위처리
            int iTemp;
            int iOnewon = 0;
            int iOnewon_Num = 0;
            if (int.TryParse(GVar.ConfigDB.GetValue("원단위처리", "0"), out iTemp) == true)
            {
                iOnewon = iTemp;
            }

            if (int.TryParse(GVar.ConfigDB.GetValue("원단위자리수", "0"), out iTemp) == true)
            {
                iOnewon_Num = iTemp;
            }
            // Rounding applies only to types 1 and 2. The unit is 10^(|digits|+1): digits 0 gives
            // 10 and digits 1 gives 100. For example, 9045 with digits 0 becomes 9050 in mode 1,
            // 9050 in mode 2 and 9040 in mode 3.
            if (m_price_type != 0 && iOnewon != 0)
            {
                double jungsu = Math.Pow(10, Math.Abs(iOnewon_Num) + 1);

                switch (iOnewon)
                {
                    case 1:
                        ret = Math.Round(ret / jungsu, MidpointRounding.AwayFromZero) * jungsu;
                        break;
                    case 2:
                        ret = Math.Ceiling(ret / jungsu) * jungsu;
                        break;
                    case 3:
                        ret = Math.Floor(ret / jungsu) * jungsu;
                        break;
                }
            }
            return ret;
        }

        private static void GetProdByUdicode()
        {
            // Works like the barcode lookup, but matches the DI read from the scanned UDI against
            // udi_di and the piece barcodes. It always uses quantity 1. It adds a sale-type filter
            // when the Allalor add-on search mode is on in sale mode, and it has no make-job or
            // main-buyer filter.
            string query;

            string where = string.Empty;
            int iSelPos = 0;
            bool bSel = false;

            DataTable m_findTable = null;

            //상품코드1
            where += " AND a.code <> 1";

            //숨김상품
            if (!m_parms.IsShowHiddenData)
            {
                where += " AND a.hidden = 0"; 
            }

            if (m_bOfficeProdView)
            {
                where += " AND b.hidden = 0";
            }

            //마이크론모드 상품검색창 사용모드
            if (GVar.ConfigDB.AddonAllalor && m_parms.IsAllalorProdSerch && m_parms.BizMode == BizMode.SALE)
            {
                where += " AND a.goods_saletype = 0";
            }

            if (m_bSetUseYn)
            {
                if (!m_parms.IsShowSetData)
                {
                    where += " AND a.set_yn <> 1";
                }
                else if (m_cfgForm.GetValue("chkSetOnly", false.ToString()) == true.ToString())
                {
                    where += " AND a.set_yn = 1";
                }
            }
            else
            {
                where += " AND a.set_yn <> 1";
            }

            if (!m_bBoxUseYn)
            {
                where += " AND a.set_yn <> 2";
            }
            else
            {
                if (!m_parms.IsShowBoxData)
                {
                    where += " AND a.set_yn <> 2";
                }
            }

            if (m_parms.Event_Nidx != -1)
            {
                where += " AND a.code not in (";
                where += " SELECT b.pcode ";
                where += " FROM event_price AS a ";
                where += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                where += " WHERE ";
                where += " a.nidx = " + m_parms.Event_Nidx;
                where += " UNION ALL ";
                where += " SELECT b.pcode ";
                where += " FROM event_price AS a ";
                where += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                where += " WHERE ";
                where += " a.nidx <> " + m_parms.Event_Nidx;
                where += " AND a.ocode = " + m_iOcode;
                where += " AND a.hidden = 0) ";
            }

            query = GetSqlSelect();

            string sdin = string.Empty;

            // ReadUDI is called only while m_UDI_Di is empty. When the field already holds a DI,
            // that value is matched without parsing the current text.
            if (m_modmdeq.m_UDI_Di == string.Empty)
            {
                m_modmdeq.ReadUDI(m_parms.FindText, BizMode.BUY, 14);
            }
            // The DI is escaped once and then reused in all four comparisons.
            sdin = GMod.CnvSQLData(m_modmdeq.m_UDI_Di, false);

            //검색바코드
            if (m_parms.FindText.Trim() != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                where += " AND (";
                where += " a.udi_di = '" + sdin + "'";
                where += " OR a.pce_bcode1 = '" + sdin + "'";
                where += " OR a.pce_bcode2 = '" + sdin + "'";
                where += " OR a.pce_bcode3 = '" + sdin + "'";
                where += " )";
            }

            if (!string.IsNullOrEmpty(where))
            {
                query += " WHERE" + where.Substring(4);
            }

            query += " ORDER BY a.code";

            if (searchLimitBox != null)
            {
                if (searchLimitBox.IsChecked == true)
                {
                    query = GVar.Db.MakeSqlLimit(query, searchLimitBox.GetIntValue());
                }
            }

            // 쿼리 실행
            if (m_findTable != null)
            {
                m_findTable.Dispose();
            }
            m_findTable = GVar.Db.GetDataTable(query);

            // 수량, 벌크, 박스, 낱개, 수정
            if (m_findTable != null)
            {
                DataColumn col = new DataColumn("qty", typeof(double));
                col.DefaultValue = 0;
                m_findTable.Columns.Add(col);

                col = new DataColumn("bowl", typeof(double));
                col.DefaultValue = 0;
                m_findTable.Columns.Add(col);

                col = new DataColumn("box", typeof(double));
                col.DefaultValue = 0;
                m_findTable.Columns.Add(col);

                col = new DataColumn("piece", typeof(double));
                col.DefaultValue = 0;
                m_findTable.Columns.Add(col);


                col = new DataColumn("box_jqty", typeof(double));
                col.DefaultValue = 0;
                m_findTable.Columns.Add(col);

                col = new DataColumn("bowl_jqty", typeof(double));
                col.DefaultValue = 0;
                m_findTable.Columns.Add(col);

                col = new DataColumn("piece_jqty", typeof(double));
                col.DefaultValue = 0;
                m_findTable.Columns.Add(col);

                col = new DataColumn("jqty", typeof(double));
                col.DefaultValue = 0;
                m_findTable.Columns.Add(col);
            }

            GVar.Db.CreateTablePrimaryKey(m_findTable, "code");

            // Same numbered choice prompt and PC option as the barcode lookup.
            if (m_findTable.Rows.Count > 1)
            {
                string sMsg = string.Format(Properties.Resources.Str03704, m_parms.FindText) + "\n\n";

                sMsg += "------------------------------------------\n";
                sMsg += Properties.Resources.Str03707 + "\n";
                sMsg += "------------------------------------------\n";

                int i = 1;
                foreach (System.Data.DataRow dr in m_findTable.Rows)
                {
                    string ss = dr["name"].ToString();
                    if (dr["norm"].ToString() != string.Empty)
                    {
                        ss += "(" + dr["norm"].ToString() + ")";
                    }
                    sMsg += i.ToString() + ". (" + dr["code1"].ToString() + ") (" + dr["code2"].ToString() + ") " + ss + "\n";
                    i++;
                }

                string sRet = "";
                if (GVar.ConfigPC.GetValue("동일바코드상품검색창", false.ToString()) == true.ToString())
                {
                    sRet = "";
                }
                else
                {
                    sRet = MjWpfForms.InputBox.Show(Application.Current.MainWindow, sMsg, "", "");
                }


                int iRet = 0;
                bSel = Int32.TryParse(sRet, out iRet);
                if (bSel == true)
                {
                    iSelPos = iRet - 1;
                }
            }

            if (m_findTable.Rows.Count == 1 || bSel == true)
            {
                // An out-of-range number ends the lookup without a result, and the name search
                // runs next.
                if (iSelPos < 0 || iSelPos >= m_findTable.Rows.Count)
                {
                    return;
                }

                m_findTable.AcceptChanges();
                string sCode = m_findTable.Rows[iSelPos]["code"].ToString();
                // Quantity is always 1 here, even when Params asks for a zero default, so set
                // children get exactly their child_qty.
                int iqty = 1;
                m_findTable.Rows[iSelPos]["qty"] = iqty;

                m_ReturnTable = m_findTable.Clone();
                if (m_findTable.Rows[iSelPos]["set_yn"].ToString() == "0")
                {
                    m_ReturnTable.ImportRow(m_findTable.Rows.Find(sCode));
                }
                else if (m_findTable.Rows[iSelPos]["set_yn"].ToString() == "1")
                {
                    if (m_parms.IsProdSetMulti == true)
                    {
                        //세트만 보기시 바로선택 RM313
                        if (m_parms.IsProdSetNoSelect)
                        {
                            MessageBox.Show(Properties.Resources.Str03669 + "\n\n" + Properties.Resources.Str03708, Properties.Resources.Str01055);
                            m_ReturnTable = null;
                        }
                        else
                        {
                            if (DataSelectSet(sCode, iqty) == false)
                            {
                                m_ReturnTable = null;
                            }
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(m_findTable.Rows.Find(sCode));
                    }
                }
                else if ( GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2 == true)
                {
                    if (m_parms.IsProdSetMulti_BoxManage2 == true)
                    {
                        if (DataSelectSet_BoxManage2(sCode, iqty) == false)
                        {
                            m_ReturnTable = null;
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(m_findTable.Rows.Find(sCode));
                    }
                }
                else
                {
                    m_ReturnTable.ImportRow(m_findTable.Rows.Find(sCode));
                }

                m_ReturnYn = true;
            }
        }

        // 검색창 FindText 해당 월드 포함 여부 검색
        public static bool FindBarCodeText(string target, int position, string data)
        {
            // Decides whether one barcode value matches the typed text by the operator saved for
            // that column in the find setup config: "*s*" means contains, "s*" prefix, "*s"
            // suffix, and anything else exact equality. position indexes this list, which includes
            // the bowl columns only when GVar.IsBowlUse is true.
            List<string> checks = new List<string>();
            checks.Add("pce_bcode1");
            checks.Add("pce_bcode2");
            checks.Add("pce_bcode3");
            checks.Add("box_bcode1");
            checks.Add("box_bcode2");
            checks.Add("box_bcode3");
            
            //시스템설정에서 벌크사용 유무를 설정하고있음.
            if(GVar.IsBowlUse)
            {
                checks.Add("bowl_bcode1");
                checks.Add("bowl_bcode2");
                checks.Add("bowl_bcode3");
            }           

            // Empty values never match, and a position beyond the list, such as a bowl index with
            // bowls off, returns false.
            if (string.IsNullOrEmpty(target) == false && checks.Count > position)
            {
                int iStart = 0;
                int iLength = 0;    
                // The key has the form "a.<column>_findop", matching the "a."-prefixed column
                // names registered in the find setup.
                string sTargetCode = GMod.GetUserConfig("ProductDalvazoFindWindow_FindSetup", 1).GetValue("a." + checks[position] + "_findop", "");

                if (sTargetCode.Equals("*s*"))
                {
                    if (target.Contains(data) == true)
                    {
                        return true;
                    }
                }
                else if (sTargetCode.Equals("s*"))
                {
                    //문자열의 길이가 비교하려는 대상보다 짧을 경우 예외 발생함.
                    if (target.Length < data.Length)
                    {
                        // Compares only the first min(target, data) characters. "8801234" with
                        // "8801" matches. "88" with "8801" does not, because a shorter slice
                        // cannot contain the full text.
                        iLength = target.Length;
                    }
                    else
                    {
                        iLength = data.Length;
                    }

                    if (target.Substring(0, iLength).Contains(data) == true)
                    {
                        return true;
                    }
                }
                else if (sTargetCode.Equals("*s"))
                {
                    // Takes the last characters of the target. "ABC123" with "123" starts at 3 and
                    // matches. When data is longer, the start is clamped to 0 and the full target
                    // is compared.
                    iStart = target.Length - data.Length;
                    if (iStart < 0)
                    {
                        iStart = 0;
                    }

                    //문자열의 길이가 비교하려는 대상보다 짧을 경우 예외 발생함.
                    if (target.Length < data.Length)
                    {
                        iLength = target.Length;
                    }
                    else
                    {
                        iLength = data.Length;
                    }

                    if (target.Substring(iStart, iLength).Contains(data) == true)
                    {
                        return true;
                    }
                }
                else
                {
                    if (target.Equals(data) == true)
                    {
                        return true;
                    }
                }                
            }

            return false;
        }

        /// <summary>
        /// Lists the distinct product names that pass the filters and text search, ordered by name.
        /// Its FROM clause omits the tax, maker and customer-name joins and the POS filter, so a
        /// listed name may have no rows in RefreshSheet's result.
        /// </summary>
        private static void RefreshSheet_Main(out DataTable _dtTable)
        {
            // Set to null first, so the out parameter is assigned even on paths that return early.
            _dtTable = null;

            string query;
            string where = string.Empty;

            //상품코드1
            where += " AND a.code <> 1";

            //숨김상품
            if (!m_parms.IsShowHiddenData)
            {
                where += " AND a.hidden = 0";
            }        

            if (m_bOfficeProdView)
            {
                where += " AND b.hidden = 0";
            }

            if (m_bSetUseYn)
            {
                if (!m_parms.IsShowSetData)
                {
                    where += " AND a.set_yn <> 1";
                }
                else if (m_cfgForm.GetValue("chkSetOnly", false.ToString()) == true.ToString())
                {
                    where += " AND a.set_yn = 1";
                }
            }
            else
            {
                where += " AND a.set_yn <> 1";
            }

            if (!m_bBoxUseYn)
            {
                where += " AND a.set_yn <> 2";
            }
            else
            {
                if (!m_parms.IsShowBoxData)
                {
                    where += " AND a.set_yn <> 2";
                }
            }

            // Same event exclusion as RefreshSheet, so both queries work from the same product
            // set.
            if (m_parms.Event_Nidx != -1)
            {
                where += " AND a.code not in (";
                where += " SELECT b.pcode ";
                where += " FROM event_price AS a ";
                where += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                where += " WHERE ";
                where += " a.nidx = " + m_parms.Event_Nidx;
                where += " AND a.ocode = " + m_iOcode;
                where += " AND a.hidden = 0) ";
            }

            if (m_parms.MakeJob_Midx != -1)
            {
                where += " AND a.code not in (";
                where += " SELECT a.pcode FROM makejobpath_d AS a";
                where += " WHERE ";
                where += " a.midx = " + m_parms.MakeJob_Midx;
                where += " AND a.seq = " + m_parms.MakeJob_Seq;
                where += " ) ";
            }

            //주매입처상품만보기
            if (m_parms.BizMode == BizMode.BUY)
            {
                // Same main-buyer restriction as RefreshSheet, using product_buy.
                if (bool.Parse(GVar.ConfigPC.GetValue("주매입처상품만검색", false.ToString())) == true)
                {
                    if (m_parms.Ccode != 0)
                    {
                        where += " AND a.code in ( SELECT pcode FROM product_buy WHERE ocode = " + m_iOcode + " AND ccode = " + m_parms.Ccode + " ) ";
                    }
                }

            }

            //검색시공백무시
            bool bSearchSpaceCut = bool.Parse(m_cfgForm.GetValue("상품검색시공백무시", false.ToString()));

            // Unlike RefreshSheet, IsFindOneProd is not applied here; the find setup clause is
            // always used.
            if (m_parms.FindText != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                where += " AND (" + m_FindSetupWindow.GetSQL(m_parms.FindText, bSearchSpaceCut, GVar.ConfigDB.OptSearchSpaceCut) + ")";
            }

            query = "SELECT a.name as pname";
            query += " FROM";
            query += " product_m as a";
            query += " INNER JOIN product_d as b ON a.code = b.pcode AND b.ocode = " + m_iOcode;
            query += " INNER JOIN product_category as c on a.prod_cate_code = c.code";
            if (m_parms.BizMode != BizMode.BOTH && m_bCustProdView == true && m_parms.Ccode != 0 && IsCustProdYN(m_parms.Ccode) == true)
            {
                query += " INNER JOIN customer_x_product as f ON f.pcode = a.code and f.ccode = " + m_parms.Ccode.ToString() + " AND f.biztype = " + (int)m_parms.BizMode;
            }

            // This category join is not limited to non-BOTH modes as it is in GetSqlSelect.
            if (m_bCustPCategoryView == true && IsCustProdCateYN(m_parms.Ccode) == true)
            {
                query += " INNER JOIN customer_x_product_category as g on c.code = g.prod_cate_code and c.lv = 2 and g.ccode =" + m_parms.Ccode.ToString() + " and g.biztype = " + (int)m_parms.BizMode;
            }

            if (m_bOfficePCategoryView == true && J3Main.DbObject.ProductCategoryTable.GetOfficeXProudctCateogry(m_iOcode) == true)
            {
                query += " INNER JOIN office_x_product_category as i on c.code = i.prod_cate_code and i.ocode = " + m_iOcode;
            }

            //제조사 매핑된 상품만 보이도록 처리
            if (GVar.ConfigDB.AddonJejoPro)
            {
                query += " INNER JOIN product_type as t on a.prod_type = t.code ";
                if (m_parms.IsBomShow)
                    query += " INNER JOIN (select pcode from bomlist group by pcode) as bom ON a.code = bom.pcode ";
            }

            if (!string.IsNullOrEmpty(where))
            {
                query += " WHERE" + where.Substring(4);
            }

            // Grouping by name gives one row per distinct name, and GetProdFindTable uses only the
            // first row.
            query += " GROUP BY a.name ORDER BY a.name";

            // 쿼리 실행
            if (_dtTable != null)
            {
                _dtTable.Dispose();
            }
            // Returns the table through the out parameter. GetProdFindTable treats a null or empty
            // table as an empty name.
            _dtTable = GVar.Db.GetDataTable(query);
        }
    }
}
