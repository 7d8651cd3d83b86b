/*
 * Resolves typed or scanned text into a table of products for a quick product search, and keeps
 * all of its state in static fields. GetProdFindTable clears the result flags and lets
 * SetEnvironment load the settings and search parameters. It then tries the narrow lookups
 * (box-pack lot, UDI code, barcode) before the general text search in RefreshSheet. Each lookup
 * builds a chain of " AND ..." conditions, appends it to the SELECT and JOIN text from
 * GetSqlSelect, runs it and adds zero-filled quantity columns. A single settled product is copied
 * into m_ReturnTable, expanded into components when it is a set, and m_ReturnYn is raised so
 * RefreshSheet leaves it alone. Callers read m_ReturnYn, m_CancelYn, m_SelectEmptyYn and
 * m_SelectEmptyReturnTable after the call, so calls must not overlap.
 */
using MjLib;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using J3Main.DbObject;
using J3Main.Properties;
using J3Main.UserControls;
using MjWpfForms;


namespace J3Main.BaseClasses
{
    public static class ModProdFind_Quick
    {
        /// <summary>
        /// Parameters of the current search. SetEnvironment replaces them on every GetProdFindTable
        /// call, and GetSqlSelect replaces them again when it is given a params object, so a public
        /// GetSqlSelect call made with parameters changes what the next builder reads. Every
        /// builder takes FindText, Ocode, Ccode, BizMode and the Is... switches from here.
        /// </summary>
        static ProductFindWindow_Quick.Params m_parms = null;

        /// <summary>
        /// Holds the searchable product columns and their match operators. Its SelCount decides
        /// whether the barcode, UDI and text conditions are added at all, and its GetSQL turns
        /// FindText into the general text condition in RefreshSheet. A new instance is built on
        /// each SetEnvironment call and filled with columns before LoadRecentSetting runs.
        /// </summary>
        private static FindSetupWindow m_FindSetupWindow = null;
        /// <summary>
        /// Per-user settings of this find window. chkSetOnly, cmbProduct and the blank-ignore
        /// switch are read from it, its ID names the find-setup settings, and the row-limit control
        /// is configured from it. It is public, but it is rebuilt on every GetProdFindTable call.
        /// </summary>
        public static MjLib.IConfigManager m_cfgForm = null;
        /// <summary>
        /// Row-limit control created in code rather than taken from a screen. While it reports
        /// IsChecked, each search query is passed through MakeSqlLimit with its GetIntValue as the
        /// limit.
        /// </summary>
        static SearchLimitBox searchLimitBox = null;
        /// <summary>
        /// Result of the current search; null means nothing is settled yet. The BritetiaCST branch
        /// of GetProdFindTable tests it to decide whether the barcode lookup still runs, and the
        /// POS check refuses the input while it is null. An empty table, unlike null, triggers the
        /// not-found prompts.
        /// </summary>
        static DataTable m_ReturnTable = null;

        /// <summary>
        /// When false, set products (set_yn = 1) are excluded by every builder, whatever the
        /// parameters ask for.
        /// </summary>
        static bool m_bSetUseYn = false;    // SetUseYn_Config 와 동일한 로직으로 만들어졌습니다.
        /// <summary>
        /// When false, rows with set_yn = 2 are excluded; when true, they are excluded only if the
        /// parameters don't ask for box data.
        /// </summary>
        static bool m_bBoxUseYn = false;    // 미탑재 설정일 경우, 반출만 선택한 경우 보유하고 있던 박스개수정보가 초기화됨을 방지하기 위해서 '박스관리사용여부' 환경으로 변경합니다. 

        /// <summary>
        /// Restriction switches, read from the database settings in SetEnvironment or overwritten
        /// by the four-argument overload. The customer pair adds inner joins to customer_x_product
        /// and customer_x_product_category in GetSqlSelect. The office product switch adds b.hidden
        /// = 0 to each builder, and the office category switch adds the office_x_product_category
        /// join.
        /// </summary>
        static bool m_bCustProdView = false;
        static bool m_bCustPCategoryView = false;
        static bool m_bOfficeProdView = false;   // 기본사용 false
        static bool m_bOfficePCategoryView = false;

        /// <summary>
        /// Office code for the product_d join and the event subqueries. It is the parameters' Ocode
        /// when that is positive, otherwise the logged-in user's office. GetSqlSelect overwrites it
        /// when given an ocode other than -1.
        /// </summary>
        static int m_iOcode = -1;

        /// <summary>
        /// Raised when a step has produced the final outcome: a product was picked, the user
        /// cancelled or dismissed a selection dialog, or the POS check refused the input.
        /// RefreshSheet returns at once while it is set, which keeps the earlier result.
        /// </summary>
        public static bool m_ReturnYn = false;

        /// <summary>
        /// Set only when the user chose the empty-product option and DataSelectEmpty found that
        /// row. The row is then held in m_SelectEmptyReturnTable, while the returned table is still
        /// the empty search result.
        /// </summary>
        public static bool m_SelectEmptyYn = false;
        public static DataTable m_SelectEmptyReturnTable = null;

        /// <summary>
        /// Raised together with m_ReturnYn when the user declines a not-found prompt or the POS
        /// path reports no match, so callers can tell a cancel from a picked product.
        /// </summary>
        public static bool m_CancelYn = false;
        /// <summary>
        /// Copy of the parameters' IsPosYn, taken just before RefreshSheet; it switches on the POS
        /// no-search filter there.
        /// </summary>
        static bool m_bPOS_YN = false;

        /// <summary>
        /// Assigned only when AddonRenlevik is on. GetProdByUdicode reads its parsed DI and asks it
        /// to parse when none is held, and that lookup is reached only under the same setting.
        /// </summary>
        public static ModRenlevik m_modmdeq;
        /// <summary>
        /// Group number stamped into set_cnt of the component rows. DataSelectSet increments it
        /// once per expansion. The barcode path resets it to 0 first, so a set picked there gets
        /// group 1, while the other paths continue from the previous value.
        /// </summary>
        static int m_iSet_Cnt = 0;

        /// <summary>
        /// Entry point of a search. The result can be a single picked product, its set components,
        /// the full list of matches, an empty table or null (POS refusal, failed set expansion,
        /// dismissed dialog). The flags set during the call tell callers which case happened, and
        /// m_parms.m_FindResultReturnYn tells the calling window that a choice was already made
        /// here.
        /// </summary>
        public static DataTable GetProdFindTable(object _parms)
        {
            // Static state survives between calls. Without this reset, a previous pick's
            // m_ReturnYn would make RefreshSheet skip the new search and return a stale table.
            m_ReturnTable = null;
            m_ReturnYn = false;
            m_CancelYn = false;
            m_SelectEmptyYn = false;

            // ModRenlevik.Instance is fetched only under this setting, and GetProdByUdicode is
            // called only under the same setting, so m_modmdeq is assigned whenever it is used.
            if (GVar.ConfigDB.AddonRenlevik)  // 의료기기관리설정 (다른 프로그램에 영향이 없도록 별도로 분리) '20.02.07
            {
                m_modmdeq = ModRenlevik.Instance;
            }

            // Must run before any lookup, since every builder reads m_parms, m_cfgForm,
            // m_FindSetupWindow and the restriction switches set here.
            SetEnvironment(_parms);

            // With BritetiaCST the box-pack lot lookup runs first, and the barcode lookup is tried
            // only when that left m_ReturnTable null.
            if (GVar.ConfigDB.AddonBritetiaCST) // 상품조회 성능으로 해당 설정에서만 쿼리가 실행되려면 아래처럼 분류해야함 '19.07.11
            {
                if (m_parms.FindText != string.Empty)
                {
                    GetProdByMakeBoxPack();
                }

                // This database setting turns off the barcode-first lookup and sends the text
                // straight to the general search. bool.Parse throws if the stored value is neither
                // True nor False (in any letter case).
                if (m_parms.IsGetByBarCode && bool.Parse(GVar.ConfigDB.GetValue("바코드우선순위검색무시", "False")))
                {
                    m_parms.IsGetByBarCode = false;
                }
                if (m_parms.IsGetByBarCode && m_parms.FindText != string.Empty && m_ReturnTable == null)
                {
                    GetProdByBarCode();
                }
            }
            else
            {
                if (GVar.ConfigDB.AddonRenlevik)
                { 
                    // The check for more than 16 characters also keeps the Substring calls in
                    // range. The text counts as a UDI when it starts with 01, starts with (01) and
                    // is longer than 17 characters, starts with +, or starts with =/. For example,
                    // a 20-character text starting with 01 goes to GetProdByUdicode, and a
                    // 16-character one never does.
                    if (m_parms.FindText != string.Empty && m_parms.FindText.Length > 16)
                    {
                        if (    m_parms.FindText.Substring(0, 2).Equals("01") || ( m_parms.FindText.Substring(0, 4).Equals("(01)") && m_parms.FindText.Length > 17) ||
                               (m_parms.FindText.Substring(0, 1).Equals("+") || m_parms.FindText.Substring(0, 2).Equals("=/")))   // UDI코드일 경우
                        {
                            GetProdByUdicode();
                        }
                    }
                }
                if (m_parms.IsGetByBarCode && bool.Parse(GVar.ConfigDB.GetValue("바코드우선순위검색무시", "False")))
                {
                    m_parms.IsGetByBarCode = false;
                }
                // In this branch the barcode lookup runs whenever barcode mode is on and the
                // trimmed text is not blank.
                if (m_parms.IsGetByBarCode && m_parms.FindText.Trim() != string.Empty)
                {
                    GetProdByBarCode();
                }
            }

            // With the POS limit active, POS input that no narrow lookup resolved is refused here
            // with a message. Null is returned with m_ReturnYn raised, so no free-text search is
            // done.
            if (GVar.ConfigDB.AddonToolSmart && GVar.Auth.PosLimitFuntion)
            {
                if (m_parms.IsPosInput && m_ReturnTable == null)
                {
                    MsgBox.ShowInformation(Resources.Str03672, GMod.GetApplicationProductName());
                    m_ReturnYn = true;
                    return null;
                }
            }

            m_bPOS_YN = m_parms.IsPosYn;
            // It returns without querying if a lookup above already raised m_ReturnYn.
            RefreshSheet(); // 검색조건에 따라 쿼리 Execute 후 리턴된 결과를 반환 테이블에 담음

            // With the agency licence, a text search that came back as an empty table (not null)
            // gets a Yes/No prompt offering the empty product. Yes selects it through
            // DataSelectEmpty and No cancels. m_FindResultReturnYn is set after either answer so
            // the caller does not ask again.
            if (GVar.License.bWelrarioAgencyYn)
            {
                if (m_parms.FindText != string.Empty && m_ReturnTable != null && m_ReturnTable.Rows.Count == 0)
                {
                    MessageBoxResult _rc = MsgBox.ShowYesNo
                        (
                        string.Format(Resources.Str03664 + "\n\n" + Resources.Str03702, m_parms.FindText, Resources.Str01433),
                        Resources.Str03703, true
                        );

                    if (_rc == MessageBoxResult.Yes)    // 빈상품선택
                    {
                        m_parms.m_FindResultReturn = FindWindowParamsBase.FindResult.SHOW_PRODADDNEW;
                        if (DataSelectEmpty())
                        {
                            m_SelectEmptyYn = true; // 입력창에서 값을 읽어가지 않도록 반환
                        }
                    }
                    else if (_rc == MessageBoxResult.No)
                    {
                        m_ReturnYn = true;
                        m_CancelYn = true;
                    }
                    m_parms.m_FindResultReturnYn = true;
                }
            }
            else
            {
                // Without the agency licence, a text search with no match prompts only when adding
                // products is allowed. For POS without that permission, the user is told and the
                // search is cancelled. In any other case the empty table goes back without a
                // prompt and with no flag raised.
                if (m_parms.FindText != string.Empty && m_ReturnTable != null && m_ReturnTable.Rows.Count == 0)
                {   // 코드가 있다, 결과가 하나도 없으면, 코드로 검색한 결과가 없으니, 사용자에게 선택하게 한다.
                    if (m_parms.IsAllowProdAddNew)
                    {
                        MessageBoxResult _rc = MsgBox.ShowYesNoCancel
                                (
                                string.Format(Resources.Str03664 + "\n\n" + Resources.Str03701, m_parms.FindText, Resources.Str01433),
                                Resources.Str03703,
                                1
                                );

                        // Yes asks the caller to open the product-handling screen. The empty table
                        // is still returned and m_ReturnYn stays false.
                        if (_rc == MessageBoxResult.Yes)    // 상품취급화면
                        {
                            m_parms.m_FindResultReturn = FindWindowParamsBase.FindResult.SHOW_ADDNEW;
                        }
                        else if (_rc == MessageBoxResult.No && GVar.Db.DbUser != "site_user_d") // 빈상품선택
                        {
                            // Reached on No only when the database user isn't the one excluded in
                            // the condition. For that user, No falls through to the cancel branch,
                            // and so does the Cancel button.
                            m_parms.m_FindResultReturn = FindWindowParamsBase.FindResult.SHOW_PRODADDNEW;
                            if (DataSelectEmpty())
                            {
                                m_SelectEmptyYn = true; // 입력창에서 값을 읽어가지 않도록 반환
                            }
                        }
                        else
                        {
                            m_ReturnYn = true;  // cancel
                            m_CancelYn = true;
                        }

                        m_parms.m_FindResultReturnYn = true;    // 현재창에서 사용자 선택했으니,도 주창에서는 선택창을 보여주지 않도록 처리
                    }
                    else if (m_parms.IsPosYn)
                    {
                        MsgBox.ShowInformation(Resources.Str14258, GMod.GetApplicationProductName());
                        m_ReturnYn = true;
                        m_CancelYn = true;
                        m_parms.m_FindResultReturnYn = true;
                    }
                }
            }

            // May be null here. Besides the POS refusal that returned earlier, a failed or refused
            // set expansion or a dismissed same-barcode dialog also leaves null.
            return m_ReturnTable;
        }

        /// <summary>
        /// 빈상품 데이터1레코드를 만들어서 returnTable에 반환
        /// </summary>
        /// <returns></returns>
        private static bool DataSelectEmpty()
        {
            string _SQLa = string.Empty;

            // Selects product code 1, the row every other builder leaves out with a.code <> 1. It
            // comes with zero qty and jqty and an empty maker name so its columns line up with the
            // search results.
            _SQLa = "SELECT  a.*, b.*, c.* , d.comp_name as cust_buy_name, 0 as qty, 0 as jqty, h.name as tax_name, '' as maker_code_name, '0' as lastyn FROM product_m as a ";
            _SQLa += " INNER JOIN product_d as b ON a.code = b.pcode ";
            _SQLa += " INNER JOIN product_category as c on a.prod_cate_code = c.code ";
            _SQLa += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as h on a.tax_yn = h.code and h.cate_code = 4" + GMod.GetTransWhr("h");
            _SQLa += " LEFT JOIN customers as d on b.cust_buy_code_d = d.code ";

            string _SQLw = string.Empty;

            // The office filter follows SetEnvironment's rule: the parameters' Ocode when
            // positive, else the logged-in user's office.
            _SQLw += " WHERE a.code = 1";
            if (m_parms.Ocode > 0)
            {
                _SQLw += " AND b.ocode = " + m_parms.Ocode.ToString();
            }
            else
            {
                _SQLw += " AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }

            m_SelectEmptyReturnTable = GVar.Db.GetDataTable(_SQLa + _SQLw, true, false);
            // When this office has no empty-product row, the user is told and false is returned.
            // m_SelectEmptyYn then stays false, although m_FindResultReturn already asks for
            // SHOW_PRODADDNEW.
            if (m_SelectEmptyReturnTable.Rows.Count == 0)
            {
                MessageBox.Show(Resources.Str03671, Resources.Str01055);
                return false;
            }
            else
            {
                DataRow _drow = m_SelectEmptyReturnTable.Rows[0];

                // The row gets quantity 1 unless the parameters want zero quantities, and its name
                // becomes the typed text. AcceptChanges then marks these edits as the row's
                // original values.
                if (!m_parms.IsQtyDefaultZero)
                {
                    _drow["qty"] = 1;
                }
                _drow["name"] = m_parms.FindText.ToString();
                m_SelectEmptyReturnTable.AcceptChanges();

            }

            return true;
        }

        /// <summary>
        /// Loads everything the lookups read: the window and find-setup settings, the set/box and
        /// restriction switches, the row-limit control, the parameters and the office code, then
        /// the searchable columns. It runs on every GetProdFindTable call, so earlier values are
        /// replaced, including those set by the four-argument overload.
        /// </summary>
        private static void SetEnvironment(object _parms)
        {
            m_cfgForm = GMod.GetUserConfig("ProductFindWindow_Quick", 1);

            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));

            m_bSetUseYn = GVar.ConfigDB.AddonProductSet;    // SetUseYn_Config 와 동일한 로직으로 만들어졌습니다.
            m_bBoxUseYn = GVar.ConfigDB.AddonBoxManage2;    // 미탑재 설정일 경우, 반출만 선택한 경우 보유하고 있던 박스개수정보가 초기화됨을 방지하기 위해서 '박스관리사용여부' 환경으로 변경합니다. 

            // Each switch is parsed with bool.Parse, which throws when the stored text is anything
            // other than True or False.
            m_bCustProdView = bool.Parse(GVar.ConfigDB.GetValue("거래처별지정상품만검색", "False"));
            m_bCustPCategoryView = bool.Parse(GVar.ConfigDB.GetValue("거래처별지정상품소분류만검색", "False"));
            m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));
            m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));

            searchLimitBox = new SearchLimitBox();
            searchLimitBox.Name = "searchLimitBox";
            searchLimitBox.Setting(m_cfgForm);

            // Null gives a fresh Params built from an empty string. Any other argument must be a
            // ProductFindWindow_Quick.Params, or the cast throws InvalidCastException.
            if (_parms == null)
            {
                m_parms = new ProductFindWindow_Quick.Params("");
            }
            else
            {
                m_parms = (ProductFindWindow_Quick.Params)_parms;
            }

            // A positive Ocode in the parameters wins; zero or a negative value falls back to the
            // logged-in user's office.
            if (m_parms.Ocode > 0)
            {
                m_iOcode = m_parms.Ocode;
            }
            else
            {
                m_iOcode = GVar.LoginUser.OfficeCode;
            }

            // Registers the searchable columns: code, supplier name and barcode columns with
            // EQUAL, and name, norm and remarks with LIKE. The barcode lookup and FindBarCodeText
            // read settings keyed by these same a.-prefixed column names plus _findsel or _findop.
            m_FindSetupWindow.AddA("a.code1", Resources.Str00081, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.code2", Resources.Str00085, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.name", Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.norm", Resources.Str00083, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.remarks", Resources.Str00126, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("d.comp_name", Resources.Str02915, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.pce_bcode1", Resources.Str02921, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.pce_bcode2", Resources.Str01344, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.pce_bcode3", Resources.Str01345, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.box_bcode1", Resources.Str01346, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.box_bcode2", Resources.Str01347, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.box_bcode3", Resources.Str01348, FindSetupWindow.OperatorType.EQUAL, true);

            // Bowl barcode columns are searchable only when bowl units are in use, matching the
            // bowl checks in the barcode lookup.
            if (GVar.IsBowlUse)
            {
                m_FindSetupWindow.AddA("a.bowl_bcode1", Resources.Str02957, FindSetupWindow.OperatorType.EQUAL, true);
                m_FindSetupWindow.AddA("a.bowl_bcode2", Resources.Str02958, FindSetupWindow.OperatorType.EQUAL, true);
                m_FindSetupWindow.AddA("a.bowl_bcode3", Resources.Str02960, FindSetupWindow.OperatorType.EQUAL, true);
            }

            // Adds ten user-defined columns, user_define1 to user_define10. Each takes its label
            // from the database setting for its index. When that setting is empty, the label is
            // the resource text followed by the index, so with no name for 3 the label is that
            // text plus 3.
            for (int i = 1; i <= 10; i++)
            {
                string _sUserDefineNm = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "");
                if (_sUserDefineNm != string.Empty)
                    m_FindSetupWindow.AddA("a.user_define" + i.ToString(), _sUserDefineNm, FindSetupWindow.OperatorType.EQUAL, true);    //상품추가
                else
                    m_FindSetupWindow.AddA("a.user_define" + i.ToString(), Resources.Str01794 + i.ToString(), FindSetupWindow.OperatorType.EQUAL, true);
            }

            // Runs only after every column above has been added.
            m_FindSetupWindow.LoadRecentSetting();
        }

        /// <summary>
        /// Looks up FindText against the barcode columns. With one match, or a match the user picks
        /// from a numbered list or dialog, the product goes into m_ReturnTable with a quantity from
        /// BarcodeApplyQty, and m_ReturnYn is raised. With no match, an out-of-range choice or an
        /// unparsable answer it returns with nothing set, and the general search runs next.
        /// </summary>
        private static void GetProdByBarCode()
        {
            string _SQL; //SQL문
            string _SQLw = string.Empty;
            bool _bSelBarCode = false;   // 상품리스트 조회에서 한개를 선택하여 자바코드로 리턴하도록 체크
            int _iSelRow = 0;
            DataTable _table = null;

            // Every condition starts with " AND", and the first four characters are cut off before
            // WHERE is added. So " AND a.code <> 1 AND a.hidden = 0" becomes " WHERE a.code <> 1
            // AND a.hidden = 0". Because this first clause is always present, the WHERE is always
            // added.
            _SQLw += " AND a.code <> 1";

            if (!m_parms.IsShowHiddenData)
                _SQLw += " AND a.hidden = 0";

            // With the office product switch on, products hidden for the office in product_d are
            // left out as well.
            if (m_bOfficeProdView)
                _SQLw += " AND b.hidden = 0";

            // With AddonAllalor, a sales search that asks for it keeps only products whose
            // goods_saletype is 0.
            if (GVar.ConfigDB.AddonAllalor && m_parms.IsAllalorProdSerch && m_parms.BizMode == BizMode.SALE) // '20.10.28 판매상품만 검색
                _SQLw += " AND a.goods_saletype = 0";

            // set_yn is 0 for ordinary products and 1 for sets. With sets enabled they are hidden
            // unless the parameters show them, and chkSetOnly then narrows the search to sets
            // alone. With sets disabled they are always hidden.
            if (m_bSetUseYn)
            {
                if (!m_parms.IsShowSetData)
                {
                    _SQLw += " AND a.set_yn <> 1";
                }
                else if (m_cfgForm.GetValue("chkSetOnly", false.ToString()) == true.ToString())
                {
                    _SQLw += " AND a.set_yn = 1";
                }
            }
            else
            {
                _SQLw += " AND a.set_yn <> 1";
            }

            // set_yn = 2 rows pass only when box management is on and the parameters ask for box
            // data.
            if (!m_bBoxUseYn)
            {
                _SQLw += " AND a.set_yn <> 2";
            }
            else if (!m_parms.IsShowBoxData)
            {
                _SQLw += " AND a.set_yn <> 2";
            }

            // Drops products already in the given event, and products in any other non-hidden
            // event of this office. The subquery reuses the aliases a and b for its own tables;
            // inside it they don't refer to the outer product tables.
            if (m_parms.Event_Nidx != -1)
            {
                _SQLw += " AND a.code not in (";
                _SQLw += " SELECT b.pcode ";
                _SQLw += " FROM event_price AS a ";
                _SQLw += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                _SQLw += " WHERE ";
                _SQLw += " a.nidx = " + m_parms.Event_Nidx.ToString();
                _SQLw += " UNION ALL ";
                _SQLw += " SELECT b.pcode ";
                _SQLw += " FROM event_price AS a ";
                _SQLw += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                _SQLw += " WHERE ";
                _SQLw += " a.nidx <> " + m_parms.Event_Nidx.ToString();
                _SQLw += " AND a.ocode = " + m_iOcode.ToString();
                _SQLw += " AND a.hidden = 0) ";
            }

            // Drops the products listed as similar to Similar_Pcode, and that product itself,
            // which the UNION adds as a one-row select from DUAL. GROUP BY collapses repeats.
            if (GVar.ConfigDB.AddonMarsaYn && m_parms.Similar_Pcode != -1)   // 유사품정보에 등록된 상품은 리스트에서 제거 ('21.05.11)
            {
                _SQLw += " AND a.code not in (";
                _SQLw += " SELECT a.pcode FROM(";
                _SQLw += " SELECT a.pcode_b AS pcode FROM brameza_prod_similar AS a";
                _SQLw += " WHERE";
                _SQLw += " a.pcode_a = " + m_parms.Similar_Pcode.ToString();
                _SQLw += " UNION ALL";
                _SQLw += " SELECT";
                _SQLw += " " + m_parms.Similar_Pcode.ToString() + " AS pcode";
                _SQLw += " FROM DUAL) AS a";
                _SQLw += " GROUP BY a.pcode";
                _SQLw += " ) ";
            }

            // GetSqlSelect supplies only SELECT, FROM and the joins, so the WHERE built here is
            // appended afterwards.
            _SQL = GetSqlSelect();   // upmu, ocode + _SQLw절

            if (m_parms.FindText.Trim() != string.Empty)
            {
                if (m_FindSetupWindow.SelCount() > 0)
                {
                    #region 바코드 설정된 전체 데이터 조회에 의한 Index 사용 속도 개선 (자바코드가 설정되어 있는 것만 조회)
                    // A barcode column is searched only if its _findsel setting is empty or True.
                    // Each included column is then compared using its own _findop setting.
                    List<string> BarCodeFilds = new List<string>();
                    BarCodeFilds.Add("a.pce_bcode1");
                    BarCodeFilds.Add("a.pce_bcode2");
                    BarCodeFilds.Add("a.pce_bcode3");
                    BarCodeFilds.Add("a.box_bcode1");
                    BarCodeFilds.Add("a.box_bcode2");
                    BarCodeFilds.Add("a.box_bcode3");
                    if (GVar.IsBowlUse)
                    {
                        BarCodeFilds.Add("a.bowl_bcode1");
                        BarCodeFilds.Add("a.bowl_bcode2");
                        BarCodeFilds.Add("a.bowl_bcode3");
                    }
                    List<string> _sOrBarCodeFilds = new List<string>();
                    for (int i = 0; i < BarCodeFilds.Count; i++)
                    {
                        // 바코드찾기설정 사용안함인 필드는 검색에서 제외
                        string _bFindSel = GMod.GetUserConfig("ProductFindWindow_Quick_FindSetup", 1).GetValue(BarCodeFilds[i] + "_findsel", "");  // 검색대상에포함여부

                        if (string.IsNullOrEmpty(_bFindSel) || _bFindSel.Equals("True"))
                        {
                            _sOrBarCodeFilds.Add(BarCodeFilds[i]);
                        }
                    }
                    if (_sOrBarCodeFilds.Count > 0)
                    {
                        _SQLw += " AND (";
                        for (int i = 0; i < _sOrBarCodeFilds.Count; i++)
                        {
                            if (i > 0)
                                _SQLw += " OR ";

                            _SQLw += _sOrBarCodeFilds[i];

                            string _bFindOp = GMod.GetUserConfig("ProductFindWindow_Quick_FindSetup", 1).GetValue(_sOrBarCodeFilds[i] + "_findop", "");

                            // The text goes through GMod.CnvSQLData before it is inserted. Empty
                            // or = means exact match, *s* means contains, s* means starts with and
                            // *s means ends with. For example, text 880 with s* on the first piece
                            // barcode adds a.pce_bcode1 LIKE '880%'.
                            if (string.IsNullOrEmpty(_bFindOp))
                            {
                                _SQLw += string.Format(" = '{0}'", GMod.CnvSQLData(m_parms.FindText.Trim(), false));
                            }
                            else if (_bFindOp.Equals("*s*"))
                            {
                                _SQLw += string.Format(" LIKE '%{0}%'", GMod.CnvSQLData(m_parms.FindText.Trim(), false));
                            }
                            else if (_bFindOp.Equals("s*"))
                            {
                                _SQLw += string.Format(" LIKE '{0}%'", GMod.CnvSQLData(m_parms.FindText.Trim(), false));
                            }
                            else if (_bFindOp.Equals("*s"))
                            {
                                _SQLw += string.Format(" LIKE '%{0}'", GMod.CnvSQLData(m_parms.FindText.Trim(), false));
                            }
                            else if (_bFindOp.Equals("="))
                            {
                                _SQLw += string.Format(" = '{0}'", GMod.CnvSQLData(m_parms.FindText.Trim(), false));
                            }
                        }
                        _SQLw += ")";
                    }
                    else
                        if (!GVar.IsBowlUse)
                    {
                        // Reached when the find setup switched every barcode column off. It falls
                        // back to exact match on all six piece and box barcode columns, plus the
                        // fourth to twentieth ones when AddonAllalor is on.
                        _SQLw += " AND ( a.pce_bcode1 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        _SQLw += " OR a.pce_bcode2 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        _SQLw += " OR a.pce_bcode3 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        _SQLw += " OR a.box_bcode1 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        _SQLw += " OR a.box_bcode2 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        _SQLw += " OR a.box_bcode3 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";

                        if (GVar.ConfigDB.AddonAllalor)   // 추가 바코드 사용 '20.10.28
                        {
                            _SQLw += " OR a.pce_bcode4 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode5 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode6 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode7 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode8 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode9 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode10 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode11 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode12 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode13 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode14 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode15 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode16 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode17 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode18 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode19 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode20 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode4 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode5 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode6 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode7 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode8 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode9 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode10 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode11 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode12 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode13 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode14 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode15 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode16 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode17 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode18 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode19 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode20 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        }
                        _SQLw += ")";
                    }
                    else
                    {
                        // The same fallback when bowl units are in use, with the bowl barcode
                        // columns added to the list.
                        _SQLw += " AND ( a.pce_bcode1 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        _SQLw += " OR a.pce_bcode2 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        _SQLw += " OR a.pce_bcode3 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        _SQLw += " OR a.box_bcode1 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        _SQLw += " OR a.box_bcode2 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        _SQLw += " OR a.box_bcode3 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        _SQLw += " OR a.bowl_bcode1 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        _SQLw += " OR a.bowl_bcode2 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        _SQLw += " OR a.bowl_bcode3 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";

                        if (GVar.ConfigDB.AddonAllalor)   // 추가 바코드 사용 '20.10.28
                        {
                            _SQLw += " OR a.pce_bcode4 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode5 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode6 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode7 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode8 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode9 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode10 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode11 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode12 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode13 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode14 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode15 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode16 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode17 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode18 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode19 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.pce_bcode20 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode4 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode5 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode6 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode7 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode8 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode9 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode10 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode11 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode12 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode13 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode14 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode15 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode16 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode17 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode18 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode19 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.box_bcode20 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.bowl_bcode4 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.bowl_bcode5 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.bowl_bcode6 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.bowl_bcode7 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.bowl_bcode8 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.bowl_bcode9 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.bowl_bcode10 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.bowl_bcode11 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.bowl_bcode12 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.bowl_bcode13 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.bowl_bcode14 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.bowl_bcode15 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.bowl_bcode16 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.bowl_bcode17 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.bowl_bcode18 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.bowl_bcode19 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _SQLw += " OR a.bowl_bcode20 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        }
                        _SQLw += ")";
                    }

                    #endregion
                }
            }

            // For sales with this PC setting, only products whose main buyer code equals the
            // customer are kept, and only when a customer is set and the user may see buyer data.
            // RefreshSheet applies the same setting through product_buy instead.
            if (m_parms.BizMode == BizMode.SALE && bool.Parse(GVar.ConfigPC.GetValue("주매입처상품만검색", "False")))
            {
                if (m_parms.Ccode != 0 && GVar.Auth.IsVisibleCustBuyInfo)   // '21.04.08 추가
                {
                    _SQLw += string.Format(" AND a.cust_buy_code = {0}", m_parms.Ccode);
                }
            }

            // Always true here, because the first clause is added unconditionally.
            if (!string.IsNullOrEmpty(_SQLw))
            {
                _SQL += " WHERE" + _SQLw.Substring(4);
            }

            // Ordering by code fixes the numbering shown in the choice list below.
            _SQL += " ORDER BY a.code";

            if (searchLimitBox != null && searchLimitBox.IsChecked)
            {
                _SQL = GVar.Db.MakeSqlLimit(_SQL, searchLimitBox.GetIntValue());
            }

            if (_table != null)
            {
                _table.Dispose();
            }

            _table = GVar.Db.GetDataTable(_SQL, true, false);

            if (_table != null)
            {
                // Quantity columns for the caller to fill in, each starting at 0. qty of the
                // chosen row is set later by BarcodeApplyQty.
                DataColumn _dColumn = new DataColumn("qty", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                _dColumn = new DataColumn("bowl", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                _dColumn = new DataColumn("box", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                _dColumn = new DataColumn("piece", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                _dColumn = new DataColumn("box_jqty", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                _dColumn = new DataColumn("bowl_jqty", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                _dColumn = new DataColumn("piece_jqty", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                DataColumn _jqty_dColumn = new DataColumn("jqty", typeof(double));   // 낱수개 -> 낱수량 으로 변경되면서 배열순서가 변경되어서 jqty 추가합니다.
                _jqty_dColumn.DefaultValue = 0;
                _table.Columns.Add(_jqty_dColumn);
            }

            // Keys the table on code; Rows.Find(_spcode) below depends on this key.
            GVar.Db.CreateTablePrimaryKey(_table, new string[] { "code" });


            // Several matches. With the PC setting on, the answer stays empty, TryParse fails and
            // nothing is picked, which leaves the choice to the general search list. On POS a
            // dialog is shown and its row index plus one is turned back into text, and dismissing
            // it raises m_ReturnYn with a null table. Otherwise a numbered list is shown in an
            // input box.
            if (_table.Rows.Count > 1)
            {
                string sInputBox = "";
                if (GVar.ConfigPC.GetValue("동일바코드상품검색창", "False") == "True")
                {
                    sInputBox = "";
                }
                else if (m_parms.IsPosYn)
                {
                    SameBarcodeProdSelectDialog Dlg = new SameBarcodeProdSelectDialog(m_parms.FindText, _table);
                    bool? dialogResult = Dlg.ShowDialog();
                    if (dialogResult == true)
                    {
                        sInputBox = (_table.Rows.IndexOf(Dlg.SelectionRow) + 1).ToString();
                    }
                    else
                    {
                        m_ReturnTable = null;
                        m_ReturnYn = true;
                    }
                }
                else
                {
                    string strMsg = string.Format(Resources.Str03704, m_parms.FindText) + "\n\n";
                    strMsg += "------------------------------------------\n";
                    strMsg += Resources.Str03707 + "\n";
                    strMsg += "------------------------------------------\n";
                    int iCnt = 1;
                    foreach (DataRow dr in _table.Rows)
                    {
                        string strName = dr["name"].ToString();
                        if (dr["norm"].ToString() != string.Empty)
                            strName += "(" + dr["norm"].ToString() + ")";
                        strMsg += iCnt.ToString() + ". (" + dr["code1"].ToString() + ") (" + dr["code2"].ToString() + ") " + strName + "\n";
                        iCnt++;
                    }

                    sInputBox = InputBox.Show((MainWindow)System.Windows.Application.Current.MainWindow, strMsg, "", "");
                }

                int _iSelRow2 = 0;
                // The typed number is one-based. With three rows, 2 selects row index 1, while 0
                // or 5 fail the range check below and nothing is returned.
                _bSelBarCode = int.TryParse(sInputBox, out _iSelRow2);
                if (_bSelBarCode)
                {
                    _iSelRow = _iSelRow2 - 1;
                }
            }

            // 한개이면 바코드로 출력
            if (_table.Rows.Count == 1 || _bSelBarCode)
            {
                if (_iSelRow < 0 || _iSelRow >= _table.Rows.Count)
                {
                    return;
                }
                // The quantity comes from the barcode column that matched. The set counter
                // restarts so that a set picked here gets group 1.
                BarcodeApplyQty(_table.Rows[_iSelRow], m_parms.FindText);
                m_iSet_Cnt = 0;
                _table.AcceptChanges();
                string _spcode = _table.Rows[_iSelRow]["code"].ToString();

                // With AddonMelsavia, a sale scanned through the third piece barcode takes that
                // barcode's own quantity when it is non-zero. This overrides what BarcodeApplyQty
                // set.
                if (GVar.ConfigDB.AddonMelsavia   // 2020.04.07 한개 셋트반출용 차감 설정
                    && _table.Rows[_iSelRow]["pce_bcode3"].ToString() == m_parms.FindText
                    && m_parms.BizMode == BizMode.SALE
                    && double.Parse(_table.Rows[_iSelRow]["pce_bcode3_qty"].ToString()) != 0)
                {
                    _table.Rows[_iSelRow]["qty"] = _table.Rows[_iSelRow]["pce_bcode3_qty"];
                }

                // qty is a double column, parsed here as an int for the set expansion. A whole
                // value such as 24 parses; a fractional one throws FormatException.
                int _iqty = int.Parse(_table.Rows[_iSelRow]["qty"].ToString());

                // Clone copies the columns and the key but no rows. ImportRow then copies the
                // chosen row with its values.
                m_ReturnTable = _table.Clone();

                // set_yn 0 copies the product. For 1, the set itself is copied; with multi-set
                // selection on it is refused (IsProdSetNoSelect) or replaced by its components.
                // Other values expand through DataSelectSet_BoxManage2 when both the setting and
                // the parameter allow it, and are copied otherwise. A refused or failed expansion
                // leaves m_ReturnTable null while m_ReturnYn is still raised, so the caller gets
                // null.
                if (_table.Rows[_iSelRow]["set_yn"].ToString() == "0")  // 일반제품
                {
                    m_ReturnTable.ImportRow(_table.Rows.Find(_spcode));
                }
                else if (_table.Rows[_iSelRow]["set_yn"].ToString() == "1")  // 세트제품
                {
                    if (m_parms.IsProdSetMulti)
                    {
                        if (m_parms.IsProdSetNoSelect)
                        {
                            MessageBox.Show(Resources.Str03669 + "\n\n" + Resources.Str03708, Resources.Str01055);
                            m_ReturnTable = null;
                        }
                        else if (!DataSelectSet(_spcode, _iqty))
                        {
                            m_ReturnTable = null;
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(_table.Rows.Find(_spcode));
                    }
                }
                else if (GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)  // '16.10.31 박스관리2세트구성상품선택 기능 추가
                {
                    if (m_parms.IsProdSetMulti_BoxManage2)
                    {
                        if (!DataSelectSet_BoxManage2(_spcode, _iqty))
                        {
                            m_ReturnTable = null;
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(_table.Rows.Find(_spcode));
                    }
                }
                else
                {
                    m_ReturnTable.ImportRow(_table.Rows.Find(_spcode));
                }
                m_ReturnYn = true;
            }
            return;
        }

        /// <summary>
        /// Sets the qty of a chosen row from the barcode that matched. IsQtyDefaultZero wins and
        /// forces 0. Otherwise only a row whose qty is still 0 is changed.
        /// </summary>
        public static void BarcodeApplyQty(DataRow dataRow, string sFindText)
        {
            if (m_parms.IsQtyDefaultZero)
            {
                dataRow["qty"] = 0;
                return;
            }

            if (int.Parse(dataRow["qty"].ToString()) == 0)
            {
                // Checks the nine barcode columns in order. Position i selects the setting with
                // number i + 1, whose default is i / 3, so piece columns default to type 0, box to
                // 1 and bowl to 2. The loop does not stop at a match, so the last matching column
                // decides. With bowl units off, FindBarCodeText knows only six columns, and
                // positions 6 to 8 never match.
                string[] sBarCodeFilds = new string[] { "pce_bcode1", "pce_bcode2", "pce_bcode3", "box_bcode1", "box_bcode2", "box_bcode3", "bowl_bcode1", "bowl_bcode2", "bowl_bcode3" };
                for (int i = 0; i < 9; i++)
                {
                    if (FindBarCodeText(dataRow[sBarCodeFilds[i]].ToString().ToUpper(), i, sFindText.ToUpper()))    // 조건대상 설정에서 입력한 비교(*S*,=,S*,*S)에 맞는지 확인
                    {
                        // Type 0 counts one unit. Type 1 uses packqty when box units are in use
                        // and packqty is non-zero, else 1; a box barcode with packqty 24 gives qty
                        // 24. Type 2 does the same with bowlpackqty and bowl units.
                        if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드" + (i + 1).ToString() + "타입", (i / 3).ToString())) == 0)
                        {
                            dataRow["qty"] = 1;
                        }
                        else if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드" + (i + 1).ToString() + "타입", (i / 3).ToString())) == 1)
                        {
                            if (double.Parse(dataRow["packqty"].ToString()) != 0)
                            {
                                if (GVar.IsBoxUse)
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
                            if (double.Parse(dataRow["bowlpackqty"].ToString()) != 0)
                            {
                                if (GVar.IsBowlUse)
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
        }

        /// <summary>
        /// General search over the configured columns. A single result is picked automatically and
        /// raises m_ReturnYn, unless the PC setting keeps it as a list. Otherwise the whole result,
        /// possibly empty, becomes m_ReturnTable for the caller's list.
        /// </summary>
        private static void RefreshSheet()
        {
            if (m_ReturnYn)
                return;

            string _SQL; //SQL문

            string _SQLw = string.Empty;
            DataTable _table = null;

            _SQLw += " AND a.code <> 1";

            if (!m_parms.IsShowHiddenData)
                _SQLw += " AND a.hidden = 0";

            if (m_bOfficeProdView)
                _SQLw += " AND b.hidden = 0";

            if (GVar.ConfigDB.AddonAllalor && m_parms.IsAllalorProdSerch && m_parms.BizMode == BizMode.SALE) // '20.10.28 판매상품만 검색
                _SQLw += " AND a.goods_saletype = 0";
            // With no text, a positive cmbProduct setting limits the search to categories whose
            // code2 starts with that number; 12 adds c.code2 LIKE '12%'. int.Parse throws on
            // stored text that is not numeric.
            if (m_parms.FindText == "" && int.Parse(m_cfgForm.GetValue("cmbProduct", "-1")) > 0)
            {
                _SQLw += " AND c.code2 LIKE '" + int.Parse(m_cfgForm.GetValue("cmbProduct", "-1")).ToString() + "%'";
            }

            if (m_bSetUseYn)
            {
                if (!m_parms.IsShowSetData)
                {
                    _SQLw += " AND a.set_yn <> 1";
                }
                else if (m_cfgForm.GetValue("chkSetOnly", false.ToString()) == true.ToString())
                {
                    _SQLw += " AND a.set_yn = 1";
                }
            }
            else
            {
                _SQLw += " AND a.set_yn <> 1";
            }

            if (!m_bBoxUseYn)
            {
                _SQLw += " AND a.set_yn <> 2";
            }
            else if (!m_parms.IsShowBoxData)
            {
                _SQLw += " AND a.set_yn <> 2";
            }

            // Unlike the barcode and UDI lookups, only products of this event are dropped here;
            // products in other events stay.
            if (m_parms.Event_Nidx != -1)
            {
                _SQLw += " AND a.code not in (";
                _SQLw += " SELECT b.pcode ";
                _SQLw += " FROM event_price AS a ";
                _SQLw += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                _SQLw += " WHERE ";
                _SQLw += " a.nidx = " + m_parms.Event_Nidx.ToString();
                _SQLw += " AND a.ocode = " + m_iOcode.ToString();
                _SQLw += " AND a.hidden = 0) ";
            }

            if (GVar.ConfigDB.AddonMarsaYn && m_parms.Similar_Pcode != -1)   // 유사품정보에 등록된 상품은 리스트에서 제거 ('21.05.11)
            {
                _SQLw += " AND a.code not in (";
                _SQLw += " SELECT a.pcode FROM(";
                _SQLw += " SELECT a.pcode_b AS pcode FROM brameza_prod_similar AS a";
                _SQLw += " WHERE";
                _SQLw += " a.pcode_a = " + m_parms.Similar_Pcode.ToString();
                _SQLw += " UNION ALL";
                _SQLw += " SELECT";
                _SQLw += " " + m_parms.Similar_Pcode.ToString() + " AS pcode";
                _SQLw += " FROM DUAL) AS a";
                _SQLw += " GROUP BY a.pcode";
                _SQLw += " ) ";
            }

            if (m_parms.BizMode == BizMode.SALE && bool.Parse(GVar.ConfigPC.GetValue("주매입처상품만검색", "False")))   // '20.02.03, 제품만을 취급하는 거래처에 출고할 경우 상품을 선택하여 문제 발생함
            {
                if (m_parms.Ccode != 0 && GVar.Auth.IsVisibleCustBuyInfo)    // '20.08.26 버전 차이 때문에 출력되지 않는 문제 수정
                {
                    // Keeps products listed in product_buy for this customer and the logged-in
                    // user's office, not for m_iOcode.
                    _SQLw += string.Format(" AND a.code in ( SELECT pcode FROM product_buy WHERE ocode = {0} AND ccode = {1} ) ", GVar.LoginUser.OfficeCode, m_parms.Ccode);
                }
            }

            // 2020.05.22 POS 사용시에는 제품 POS 미사용에 대한 설정 반영
            if (m_bPOS_YN && GVar.ConfigDB.AddonZalletra563Yn)
            {
                // On POS with the Zalletra563 setting, products flagged nosearch_pos are left out
                // unless the POS setup asks to show them.
                if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_포스창비활성화상품표기", false.ToString()) == false.ToString())
                {
                    _SQLw += string.Format(" AND a.nosearch_pos = 0");
                }
            }

            // Parsed with bool.Parse, then passed to GetSQL together with the database space-cut
            // option.
            bool _bTrim = bool.Parse(m_cfgForm.GetValue("상품검색시공백무시", "False"));

            _SQL = GetSqlSelect();   // upmu, ocode + _SQLw절

            // Text condition: IsFindOneProd matches code1 exactly, otherwise the find setup builds
            // the condition. With no column selected, no text condition is added and only the
            // filters above limit the list.
            if (m_parms.FindText != string.Empty)
            {
                if (m_FindSetupWindow.SelCount() > 0)
                {
                    if (m_parms.IsFindOneProd)  // 여기에 추가됨
                    {
                        _SQLw += string.Format(" AND a.code1 = '{0}'", GMod.CnvSQLData(m_parms.FindText, false));
                    }
                    else
                    {
                        _SQLw += " AND (" + m_FindSetupWindow.GetSQL(m_parms.FindText, _bTrim, GVar.ConfigDB.OptSearchSpaceCut) + ")";
                    }
                    // When the text holds a backslash, each run of eight backslash characters in
                    // the whole condition is shortened to four.
                    if (m_parms.FindText.Contains("\\"))
                    {
                        _SQLw = _SQLw.Replace("\\\\\\\\\\\\\\\\", "\\\\\\\\");   // <- 이렇게 바꿔줘야 함 '13.11.27
                    }
                }
            }

            if (!string.IsNullOrEmpty(_SQLw))
            {
                _SQL += " WHERE" + _SQLw.Substring(4);
            }

            // Sort setting: 0 sorts by code1, 1 by name, 2 by code2, and 3 puts the most recently
            // updated office data first. Any other value adds no ORDER BY.
            int _iSortBy = int.Parse(GMod.GetUserConfig("ProductFindWindow_Quick", 1).GetValue("정렬기준", "0"));
            if (_iSortBy == 0)
            {
                _SQL += " ORDER BY a.code1, a.name, a.norm ";
            }
            else if (_iSortBy == 1)
            {
                _SQL += " ORDER BY a.name, a.norm, a.code1 ";
            }
            else if (_iSortBy == 2)
            {
                _SQL += " ORDER BY a.code2, a.name, a.norm ";
            }
            else if (_iSortBy == 3)
            {
                _SQL += " ORDER BY b.data_updated DESC, a.code1, a.name, a.norm ";
            }

            if (searchLimitBox != null && searchLimitBox.IsChecked)
            {
                _SQL = GVar.Db.MakeSqlLimit(_SQL, searchLimitBox.GetIntValue());
            }

            if (_table != null)
            {
                _table.Dispose();
            }
            _table = GVar.Db.GetDataTable(_SQL, true, false);

            if (_table != null)
            {
                DataColumn _dColumn = new DataColumn("qty", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                _dColumn = new DataColumn("bowl", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                _dColumn = new DataColumn("box", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                _dColumn = new DataColumn("piece", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                _dColumn = new DataColumn("box_jqty", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                _dColumn = new DataColumn("bowl_jqty", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                _dColumn = new DataColumn("piece_jqty", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                DataColumn _jqty_dColumn = new DataColumn("jqty", typeof(double));   // 낱수개 -> 낱수량 으로 변경되면서 배열순서가 변경되어서 jqty 추가합니다.
                _jqty_dColumn.DefaultValue = 0;
                _table.Columns.Add(_jqty_dColumn);
            }

            GVar.Db.CreateTablePrimaryKey(_table, new string[] { "code" });

            // A single row is picked automatically unless the PC setting asks to show it. Its qty,
            // still 0, becomes packqty when packqty is non-zero, box units are on and the
            // default-quantity-to-piece setting is False; otherwise it becomes 1. With packqty 10
            // and that setting False, the row gets 10. IsQtyDefaultZero then resets it to 0.
            if (_table.Rows.Count == 1 && !bool.Parse(GVar.ConfigPC.GetValue("상품검색시1건활성화", "False")))
            {
                DataRow pickedRow = _table.Rows[0];

                if (int.Parse(pickedRow["qty"].ToString()) == 0)
                {
                    if (double.Parse(pickedRow["packqty"].ToString()) != 0 && GVar.ConfigPC.GetValue("기본수량낱개에적용", true.ToString()) == false.ToString())
                    {
                        if (GVar.IsBoxUse)
                        {
                            pickedRow["qty"] = 1 * double.Parse(pickedRow["packqty"].ToString());
                        }
                        else
                        {
                            pickedRow["qty"] = 1;
                        }
                    }
                    else
                    {
                        pickedRow["qty"] = 1;
                    }
                }

                if (m_parms.IsQtyDefaultZero)
                {
                    pickedRow["qty"] = 0;
                }

                _table.AcceptChanges();
                string _spcode = _table.Rows[0]["code"].ToString();
                int _iqty = int.Parse(_table.Rows[0]["qty"].ToString());

                // Same set handling as the barcode path, but the set counter is not reset first.
                m_ReturnTable = _table.Clone();

                if (_table.Rows[0]["set_yn"].ToString() == "0")  // 일반제품
                {
                    m_ReturnTable.ImportRow(_table.Rows.Find(_spcode));
                }
                else if (_table.Rows[0]["set_yn"].ToString() == "1")  // 세트제품
                {
                    if (m_parms.IsProdSetMulti)
                    {
                        if (m_parms.IsProdSetNoSelect)
                        {
                            MessageBox.Show(Resources.Str03669 + "\n\n" + Resources.Str03708, Resources.Str01055);
                            m_ReturnTable = null;
                        }
                        else if (!DataSelectSet(_spcode, _iqty))
                        {
                            m_ReturnTable = null;
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(_table.Rows.Find(_spcode));
                    }
                }
                else if (GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)  // '16.10.31 박스관리2세트구성상품선택 기능 추가
                {
                    if (m_parms.IsProdSetMulti_BoxManage2)
                    {
                        if (!DataSelectSet_BoxManage2(_spcode, _iqty))
                        {
                            m_ReturnTable = null;
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(_table.Rows.Find(_spcode));
                    }
                }
                else
                {
                    m_ReturnTable.ImportRow(_table.Rows.Find(_spcode));
                }

                m_ReturnYn = true;

                return;
            }

            // Zero rows, several rows, or one row kept as a list are returned as they are, with
            // m_ReturnYn false. GetProdFindTable then decides whether to prompt.
            m_ReturnTable = _table;
            return;
        }

        /// <summary>
        /// Overwrites the four restriction switches. GetProdFindTable reloads them from the
        /// database settings through the other overload, so values set here last only until the
        /// next GetProdFindTable call and affect direct GetSqlSelect calls.
        /// </summary>
        public static void SetEnvironment(bool bCustProdView, bool bCustPCategoryView, bool bOfficePCategoryView, bool bOfficeProdView)
        {
            m_bCustProdView = bCustProdView;
            m_bCustPCategoryView = bCustPCategoryView;
            m_bOfficePCategoryView = bOfficePCategoryView;
            m_bOfficeProdView = bOfficeProdView;
        }

        /// <summary>
        /// Builds the SELECT list and joins shared by every lookup, without WHERE or ORDER BY.
        /// Passing params, or an ocode other than -1, stores them in the static fields, so later
        /// builders use them too. Columns that depend on an addon setting need the join added under
        /// the same setting further down.
        /// </summary>
        public static string GetSqlSelect(ProductFindWindow_Quick.Params _parms = null, int ocode = -1, bool bStockHide = false)
        {

            if (_parms != null)
            {
                m_parms = _parms;
            }

            if (ocode != -1)
            {
                m_iOcode = ocode;
            }

            string _SQL = string.Empty;
            // Shop number used as synctype in the slinker_prod join. It is 1 when AddonShopLinker
            // is off or the mapping setting is code1, and 2 otherwise.
            int _iShopNo = 1;
            if (GVar.ConfigDB.AddonShopLinker)
            {
                if (GVar.ConfigDB.GetValue("샵링커매핑상품필드", "code1") == "code1")
                {
                    _iShopNo = 1;
                }
                else
                {
                    _iShopNo = 2;
                }
            }

            _SQL = "SELECT a.*,";
            _SQL += " b.pcode, b.ocode, b.buyprice, b.saleprice, b.baseprice,";
            _SQL += " b.min_optimum_qty AS min_optimum_qty, b.max_optimum_qty AS max_optimum_qty,";
            // With this option the load place comes from product_loadplace, joined per warehouse
            // further down; otherwise it comes from product_d.
            if (GVar.ConfigDB.OptLoadplaceByStore)
            {
                _SQL += " pl.loadplace AS loadplace, ";
            }
            else
            {
                _SQL += " b.loadplace AS loadplace, ";
            }
            _SQL += " b.sale_charge_code, b.pointrate, b.data_updated AS data_updated_d, b.data_updater, ";
            _SQL += " b.cust_buy_code_d,";
            _SQL += " c.lv, d.comp_name as cust_buy_name,";
            _SQL += " h.name as tax_name,'' as lastdate, '' as lastqnt , '0' as lastyn, j.name as maker_code_name";
            _SQL += " , c.name as prod_cate_name";

            //CHECK_TIP : 샵링커연결 조건으로 조회되기에 실제 연결된 SKU 중복시 쿼리 실행 오류 처리
            if (m_parms.IsShopLinkerYn == 2 && GVar.ConfigDB.GetValue("샵링커SKU여부", true.ToString()) == true.ToString())
            {
                _SQL += " , sk.product_id";
            }
            // A constant text column under the name eventprice, identical on every row.
            _SQL += " , '클릭하세요' as eventprice";
            _SQL += " , a.note";

            // Each addon setting adds its own columns. ppt for AddonMelsavia and pt for
            // AddonJejoPro come from joins added under the same settings below.
            if (GVar.ConfigDB.AddonAllalor) // '20.10.20 추가 상품정보
            {
                _SQL += " , a.goods_kr, a.goods_eng, a.goods_color, a.goods_size, a.goods_origin, a.goods_cbm";
                _SQL += " , b.goods_buyprice, a.goods_zerostock, a.goods_volume, a.goods_cbm_s, a.goods_hscode, a.goods_stype";
                _SQL += " , CASE a.goods_stype WHEN 0 THEN '제품' WHEN 1 THEN '상품' END AS goods_stype_nm";
                _SQL += " , a.goods_saletype, CASE a.goods_saletype WHEN 0 THEN '판매' WHEN 1 THEN '미판매' WHEN 2 THEN '일시품절' END AS goods_saletype_nm";
                _SQL += " , a.ver_name, a.growth_rate, a.moqqty, a.product_period_mt";
                _SQL += " , a.pinking_except";      // '21.01.12 제품에 핑킹옵션사용여부추가
                _SQL += " , a.ordersum_except";     // '21.08.25 상품마스터항목 추가
                _SQL += " , a.cafe24_code2_allalor";      // '21.08.28 상품마스터항목 카페24 코드2 추가
                _SQL += " , a.ccc_except";     // '21.08.25 상품마스터항목 추가
                _SQL += " , a.goods_ratio";
            }
            if (GVar.ConfigDB.AddonSollazo)
            {
                _SQL += " , a.extranum1, a.extranum2";
            }

            if (GVar.ConfigDB.AddonMelsavia)    // '20.02.03 제품 추가 칼럼 추가
            {
                _SQL += " , a.nopicking, a.pce_bcode3_qty, a.package_code, ppt.name AS package_name, ppt.sortorder";
            }
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                _SQL += " , a.nosearch_pos";    // P.O.S에서 검색안함(BIT)
                _SQL += " , a.zalletra_del_type, a.zalletra_prod_volume, a.zalletra_freeze_type, a.zalletra_freeze_price, a.zalletra_pack_price";   // 포스기 POS판매를 위하여 추가 db column
                _SQL += " , a.zalletra_qty_base, a.zalletra_qty_price";   // 포스기 POS판매를 위하여 추가 db column
            }
            if (GVar.ConfigDB.AddonExpriation)  // 유통기한사용
            {
                _SQL += " , a.expriation_yn, a.expriation_type, a.expriation_day";  // 유통기한사용(BIT), 유통기한방식, 유통기한일수
            }

            if (GVar.ConfigDB.AddonLotManage)  // 로트관리
            {
                _SQL += " , a.mj_lot_yn";  // 로트(LOT) 사용
            }

            if (GVar.ConfigDB.AddonJejoPro)     // 입고단가 '21.11.29
            {
                _SQL += " , b.makeprice";
            }

            if (GVar.ConfigDB.AddonCp2201Yn)    // 추가 아이템
            {
                _SQL += " , a.jalvinix_lot";
            }
            if (GVar.ConfigDB.AddonShopManage)    // '22.11.14
            {
                _SQL += " , a.shop_hidden";
            }

            // c2 and c3 come from inner joins, so a product without a matching second or third
            // category row drops out of every search.
            _SQL += " , c2.name as prod_cate_name2, c3.name as prod_cate_name3";

            // 특정 DB 사용자만 쿼리조회시 재고수량 추출
            if (GVar.Db.DbUser.Equals("site_user_a") || GVar.Db.DbUser.Equals("site_user_b") || GVar.Db.DbUser.Equals("site_user_c"))
            {
                // For these database users, stock quantity, warehouse and office come from the bb
                // subquery joined below.
                _SQL += " ,bb.qty AS stock_qty, bb.scode AS stock_scode, bb.ocode AS stock_oc";
            }

            if (GVar.ConfigDB.AddonJejoPro)
            {
                _SQL += ", pt.name AS prod_type_name";
            }

            if (GVar.ConfigDB.AddonWeblink)     // 웹제품 '21.12.23
            {
                _SQL += " , a.fish_use_yn";
            }

            if (GVar.ConfigDB.AddonLebj6307 == true)  // '20.11.22 자동제외 사용 여부 데이터 추가
            {
                // This column is added only for the listed registration IDs, on top of the
                // setting.
                if (GVar.License.RegisterID == "valvoza6307" || GVar.License.RegisterID == "site_test_id")
                    _SQL += " , a.valvoza_autoexclyn";
            }

            _SQL += " FROM";
            _SQL += " product_m as a";    // 제품
            // Joins the office data for m_iOcode, so a product without a product_d row for that
            // office is never found.
            _SQL += " INNER JOIN product_d as b ON a.code = b.pcode AND b.ocode = " + m_iOcode.ToString();

            _SQL += " INNER JOIN product_category as c on a.prod_cate_code = c.code";        // CODE 1
            _SQL += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as h on a.tax_yn = h.code and h.cate_code = 4" + GMod.GetTransWhr("h");  // 과세구분
            _SQL += " INNER JOIN product_maker as j on a.maker_code = j.code ";  // 제조사 //inner join이 되어야만 상품이 보임 , other = 1
            _SQL += " INNER JOIN product_category2 as c2 on a.prod_cate_code2 = c2.code";   // CODE 2
            _SQL += " INNER JOIN product_category3 as c3 on a.prod_cate_code3 = c3.code";   // CODE 3
            if (GVar.ConfigDB.AddonMelsavia)
            {
                _SQL += " INNER JOIN product_package_type AS ppt ON a.package_code = ppt.code";    // '20.02.03, 제품 추가 칼럼 추가
            }

            _SQL += " LEFT JOIN customers as d on b.cust_buy_code_d = d.code ";

            // With the SKU setting on, mode 1 left-joins shop links, so unlinked products stay
            // with null link columns. Mode 2 inner-joins them, so only linked products remain.
            // Other modes add no join.
            if (GVar.ConfigDB.GetValue("샵링커SKU여부", true.ToString()) == true.ToString())
            {
                if (m_parms.IsShopLinkerYn == 1)
                {
                    _SQL += " LEFT JOIN slinker_prod as sk on a.code = sk.pcode and sk.synctype = " + _iShopNo;
                }
                else if (m_parms.IsShopLinkerYn == 2)
                {
                    _SQL += " INNER JOIN slinker_prod as sk on a.code = sk.pcode and sk.synctype = " + _iShopNo;
                }
            }

            // Restricts to products assigned to the customer for this business type. This applies
            // only when the mode isn't BOTH and the customer has at least one assignment, so a
            // customer with none sees every product.
            if (m_parms.BizMode != BizMode.BOTH && m_bCustProdView && m_parms.Ccode != 0 && IsCustProdYN(m_parms.Ccode))
            {
                _SQL += " INNER JOIN customer_x_product as f ON f.pcode = a.code and f.ccode = " + m_parms.Ccode.ToString() + " AND f.biztype = " + ((int)m_parms.BizMode).ToString();
            }

            // Applies a level-2 category restriction for the customer and business type, only when
            // IsCustProdCateYN finds a row. Ccode isn't checked here, so Ccode 0 queries customer
            // 0.
            if (m_bCustPCategoryView && IsCustProdCateYN(m_parms.Ccode))
            {
                _SQL += " INNER JOIN customer_x_product_category as g on c.code = g.prod_cate_code and c.lv = 2 and g.ccode =" + m_parms.Ccode.ToString() + " and g.biztype = " + ((int)m_parms.BizMode).ToString();
            }

            // The office category restriction is applied only when
            // ProductCategoryTable.GetOfficeXProudctCateogry returns true for m_iOcode.
            if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(m_iOcode))
            {
                _SQL += " INNER JOIN office_x_product_category as i on c.code = i.prod_cate_code and i.ocode = " + m_iOcode.ToString();
            }

            // 특정 DB 사용자만 재고수량 추출 쿼리문 별도로 빼놨음  LEFT JOIN으로 처리할 경우 비활성화된 창고의 제품은 거론되지 않음 2017.11.16
            if (GVar.Db.DbUser.Equals("site_user_a") || GVar.Db.DbUser.Equals("site_user_b") || GVar.Db.DbUser.Equals("site_user_c"))
            {
                // This subquery can return one row per warehouse of office 1, so a product stocked
                // in several of them appears on several result rows. Products with no stock row
                // stay, with null stock columns.
                _SQL += " LEFT JOIN ";
                _SQL += " (";
                _SQL += " SELECT sc.pcode, sc.qty, sc.ocode, sc.scode";
                _SQL += " FROM stock_current AS sc";
                _SQL += " INNER JOIN office_x_storehouse AS oxs ON sc.ocode = oxs.ocode AND sc.scode = oxs.scode";
                _SQL += " WHERE";
                _SQL += " oxs.ocode = 1"; //시책상품을 검색시 1번사업장 이라는 조건을 주었기때문에 기존 제품관리에서 취급하는 공장과 동일하므로 1번 사업장으로 조건을줌
                _SQL += " ) AS bb ON bb.pcode = a.code";
            }

            if (GVar.ConfigDB.OptLoadplaceByStore)
            {
                // Scode from the parameters selects the warehouse whose load place is joined.
                _SQL += string.Format(" LEFT JOIN product_loadplace AS pl ON (pl.scode = {0} AND b.pcode = pl.pcode AND b.ocode = pl.ocode)", m_parms.Scode);
            }

            if (GVar.ConfigDB.AddonJejoPro) // 상품장르 LEFT JOIN 제품에 대한 필드가 없을 경우가 있어서 INNER JOIN 사용함
            {
                _SQL += " INNER JOIN product_type AS pt ON (pt.code = a.prod_type)";
            }

            return _SQL;
        }

        /// <summary>
        /// True when the customer has any product assignment for the current business type.
        /// GetSqlSelect adds the restriction join only then.
        /// </summary>
        private static bool IsCustProdYN(int _Ccode)
        {
            string _SQL = "select ccode from customer_x_product where ccode = " + _Ccode.ToString() + " AND biztype = " + ((int)m_parms.BizMode).ToString();
            if (GVar.Db.GetDataTable(_SQL, true, false).Rows.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The same test against the customer's category assignments for the current business type.
        /// </summary>
        private static bool IsCustProdCateYN(int _Ccode)
        {
            string _SQL = "select nidx from customer_x_product_category where ccode = " + _Ccode.ToString() + " AND biztype = " + ((int)m_parms.BizMode).ToString();

            if (GVar.Db.GetDataTable(_SQL, true, false).Rows.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Replaces a set product by its components in m_ReturnTable, each with qty = set qty ×
        /// child_qty from product_set. Returns false when the set has no components visible in this
        /// office, and the caller then sets m_ReturnTable to null.
        /// </summary>
        private static bool DataSelectSet(string _sCode, int _iqty)
        {
            DataTable _table;

            string _SQL = GetSqlSelect();
            _SQL += " where a.code in (select ps.child_pcode from product_set as ps where ps.parent_pcode = " + _sCode + ")";
            // The office condition follows the same rule as DataSelectEmpty: the parameters' Ocode
            // when positive, else the logged-in user's office.
            if (m_parms.Ocode > 0)
            {
                _SQL += " AND b.ocode = " + m_parms.Ocode.ToString();
            }
            else
            {
                _SQL += " AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }

            _table = GVar.Db.GetDataTable(_SQL, true, false);
            //qty
            if (_table != null)
            {
                DataColumn _dColumn = new DataColumn("qty", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                _dColumn = new DataColumn("child_seq", typeof(int));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                // m_ReturnTable is still the empty clone of the search table. It needs the same
                // extra columns, because ImportRow drops values whose column the target lacks.
                DataColumn _dColumn2 = new DataColumn("child_seq", typeof(int));
                _dColumn2.DefaultValue = 0;
                m_ReturnTable.Columns.Add(_dColumn2);

                // '20.07.08 세트구성품정보 조회창에서 일치조건 정보가 이중묶음인 형태일 경우 엑셀에 출력할 때 설계서대로 출력안되는 문제 수정
                _dColumn = new DataColumn("set_cnt", typeof(int));
                _dColumn.DefaultValue = 0;
                if (!_table.Columns.Contains(_dColumn.ColumnName))
                {
                    _table.Columns.Add(_dColumn);
                }

                _dColumn2 = new DataColumn("set_cnt", typeof(int));
                _dColumn2.DefaultValue = 0;
                if (!m_ReturnTable.Columns.Contains(_dColumn2.ColumnName))
                {
                    m_ReturnTable.Columns.Add(_dColumn2);
                }
            }

            // Incremented before the empty check, so a set without components still uses up a
            // group number.
            m_iSet_Cnt++;

            if (_table.Rows.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < _table.Rows.Count; i++)
            {
                string _sValue = string.Empty;
                DataRow partRow = _table.Rows[i];

                // '17.01.13 그리드의 수량가져오기
                _SQL = "select ps.child_qty, ps.child_seq, 0 AS set_cnt from product_set as ps where ps.parent_pcode = " + _sCode + " and child_pcode = " + int.Parse(partRow["code"].ToString()).ToString();
                DataRow dr = GVar.Db.GetDataRow(_SQL); // 검색
                if (dr != null)
                {
                    _sValue = dr["child_qty"].ToString();

                    partRow["qty"] = _iqty * GMod.ConvertToDouble(_sValue);
                    partRow["child_seq"] = dr["child_seq"].ToString();

                    // '20.07.08 세트구성품정보 조회창에서 일치조건 정보가 이중묶음인 형태일 경우 엑셀에 출력할 때 설계서대로 출력안되는 문제 수정
                    partRow["set_cnt"] = m_iSet_Cnt;
                }
                dr.Table.Dispose();

                m_ReturnTable.ImportRow(partRow);
            }

            // 정렬
            if (m_ReturnTable.Rows.Count > 0)
            {
                // Sorted first by child_seq, then by set_cnt and child_seq. ToTable(true) keeps
                // distinct rows only, so rows identical in every column collapse into one.
                m_ReturnTable.DefaultView.Sort = "child_seq";
                m_ReturnTable = m_ReturnTable.DefaultView.ToTable(true);
            }

            // '20.07.08 세트구성품정보 조회창에서 일치조건 정보가 이중묶음인 형태일 경우 엑셀에 출력할 때 설계서대로 출력안되는 문제 수정
            if (m_ReturnTable.Rows.Count > 0)
            {
                m_ReturnTable.DefaultView.Sort = "set_cnt, child_seq";
                m_ReturnTable = m_ReturnTable.DefaultView.ToTable(true);
            }

            return true;
        }

        /// <summary>
        /// Box-management variant of the set expansion. Components get qty = set qty × child_qty
        /// and keep the query order. No sequence or group columns are added.
        /// </summary>
        private static bool DataSelectSet_BoxManage2(string _sCode, int _iqty)
        {
            DataTable _table;

            string _SQL = GetSqlSelect();
            _SQL += " where a.code in (select ps.child_pcode from product_set as ps where ps.parent_pcode = " + _sCode + ")";
            if (m_parms.Ocode > 0)
            {
                _SQL += " AND b.ocode = " + m_parms.Ocode.ToString();
            }
            else
            {
                _SQL += " AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }

            _table = GVar.Db.GetDataTable(_SQL, true, false);
            //qty
            if (_table != null)
            {
                DataColumn _dColumn = new DataColumn("qty", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);
            }

            // No components: returns false, and the caller sets m_ReturnTable to null.
            if (_table.Rows.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < _table.Rows.Count; i++)
            {
                string _sValue = string.Empty;
                DataRow partRow = _table.Rows[i];

                // '17.01.13 그리드의 수량가져오기
                _SQL = "select ps.child_qty from product_set as ps where ps.parent_pcode = " + _sCode + " and child_pcode = " + int.Parse(partRow["code"].ToString()).ToString();
                // An empty child_qty counts as 1, so 4 sets then give 4.
                _sValue = GVar.Db.ExecuteScalar(_SQL, false).ToString();
                if (_sValue == "")
                {
                    _sValue = "1";
                }

                partRow["qty"] = _iqty * double.Parse(_sValue);
                m_ReturnTable.ImportRow(partRow);
            }

            return true;
        }

        /// <summary>
        /// 박스팩관리를 통해 등록된 상품을 검색하고 Barcode정보의 수량이 0일 경우 적용시킨다. FindText 일치하는 데이터만 검색   
        /// </summary>
        private static void GetProdByMakeBoxPack()
        {
            // Looks up the text as a box-pack lot and, when found, returns that one product with
            // the lot's pack quantity, without asking the user anything.
            string _SQL; //SQL문
            string _SQLw = string.Empty;
            bool _bSelBarCode = false;   // 상품리스트 조회에서 한개를 선택하여 자바코드로 리턴하도록 체크
            int _iSelRow = 0;
            DataTable _table = null;

            if (m_parms.FindText == string.Empty)
            {
                return;
            }

            // Only the first matching lot row is used; it gives the product code and its pack
            // quantity.
            _SQL = "SELECT a.pcode, a.boxpackqty";
            _SQL += " FROM makeboxpacklist AS a";
            _SQL += " WHERE";
            _SQL += " a.boxpacklot = '" + GMod.CnvSQLData(m_parms.FindText, false) + "'";

            DataTable _resultTable = GVar.Db.GetDataTable(_SQL, true, false);
            // When there is no lot table or no lot row, it returns with m_ReturnTable untouched,
            // so the barcode lookup still runs.
            if (_resultTable == null)
            {
                return;
            }
            if (_resultTable.Rows.Count == 0)
            {
                return;
            }

            DataRow _row = _resultTable.Rows[0];

            // Searches that one product with the hidden and set/box filters. The event,
            // similar-product and sales-type filters of the other lookups are not applied.
            _SQLw = _SQLw + " AND a.code = " + _row["pcode"].ToString();
            _SQLw += " AND a.code <> 1";

            if (!m_parms.IsShowHiddenData)
                _SQLw += " AND a.hidden = 0";

            if (m_bOfficeProdView)
                _SQLw += " AND b.hidden = 0";

            if (m_bSetUseYn)
            {
                if (!m_parms.IsShowSetData)
                {
                    _SQLw += " AND a.set_yn <> 1";
                }
                else if (m_cfgForm.GetValue("chkSetOnly", false.ToString()) == true.ToString())
                {
                    _SQLw += " AND a.set_yn = 1";
                }
            }
            else
            {
                _SQLw += " AND a.set_yn <> 1";
            }

            if (!m_bBoxUseYn)
            {
                _SQLw += " AND a.set_yn <> 2";
            }
            else if (!m_parms.IsShowBoxData)
            {
                _SQLw += " AND a.set_yn <> 2";
            }

            _SQL = GetSqlSelect();   // upmu, ocode + _SQLw절

            if (!string.IsNullOrEmpty(_SQLw))
            {
                _SQL += " WHERE" + _SQLw.Substring(4);
            }

            _SQL += " ORDER BY a.code";

            if (searchLimitBox != null && searchLimitBox.IsChecked)
            {
                _SQL = GVar.Db.MakeSqlLimit(_SQL, searchLimitBox.GetIntValue());
            }

            if (_table != null)
            {
                _table.Dispose();
            }

            _table = GVar.Db.GetDataTable(_SQL, true, false);

            if (_table != null)
            {
                DataColumn _dColumn = new DataColumn("qty", typeof(double));
                // qty starts at the lot's pack quantity, so with boxpackqty 20 the row has 20.
                // BarcodeApplyQty leaves it unless IsQtyDefaultZero forces 0 or the quantity was
                // 0.
                _dColumn.DefaultValue = double.Parse(_row["boxpackqty"].ToString());
                _table.Columns.Add(_dColumn);

                _dColumn = new DataColumn("bowl", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                _dColumn = new DataColumn("box", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                _dColumn = new DataColumn("piece", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                _dColumn = new DataColumn("box_jqty", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                _dColumn = new DataColumn("bowl_jqty", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                _dColumn = new DataColumn("piece_jqty", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                DataColumn _jqty_dColumn = new DataColumn("jqty", typeof(double));   // 낱수개 -> 낱수량 으로 변경되면서 배열순서가 변경되어서 jqty 추가합니다.
                _jqty_dColumn.DefaultValue = 0;
                _table.Columns.Add(_jqty_dColumn);
            }

            // Keys the table on code so Rows.Find can locate the chosen row.
            GVar.Db.CreateTablePrimaryKey(_table, new string[] { "code" });

            // 한개이면 바코드로 출력
            if (_table.Rows.Count == 1 || _bSelBarCode)
            {
                // Only a single match is taken; with several, nothing is set and the barcode or
                // general lookups follow.
                if (_iSelRow > _table.Rows.Count)
                {
                    return;
                }
                BarcodeApplyQty(_table.Rows[_iSelRow], m_parms.FindText);
                _table.AcceptChanges();
                string _spcode = _table.Rows[_iSelRow]["code"].ToString();
                int _iqty = int.Parse(_table.Rows[_iSelRow]["qty"].ToString());
                m_ReturnTable = _table.Clone();

                if (_table.Rows[_iSelRow]["set_yn"].ToString() == "0")  // 일반제품
                {
                    m_ReturnTable.ImportRow(_table.Rows.Find(_spcode));
                }
                else if (_table.Rows[_iSelRow]["set_yn"].ToString() == "1")  // 세트제품
                {
                    if (m_parms.IsProdSetMulti)
                    {
                        if (m_parms.IsProdSetNoSelect)
                        {
                            MessageBox.Show(Resources.Str03669 + "\n\n" + Resources.Str03708, Resources.Str01055);
                            m_ReturnTable = null;
                        }
                        else if (!DataSelectSet(_spcode, _iqty))
                        {
                            m_ReturnTable = null;
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(_table.Rows.Find(_spcode));
                    }
                }
                else if (GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)  // '16.10.31 박스관리2세트구성상품선택 기능 추가
                {
                    if (m_parms.IsProdSetMulti_BoxManage2)
                    {
                        if (!DataSelectSet_BoxManage2(_spcode, _iqty))
                        {
                            m_ReturnTable = null;
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(_table.Rows.Find(_spcode));
                    }
                }
                else
                {
                    m_ReturnTable.ImportRow(_table.Rows.Find(_spcode));
                }
                m_ReturnYn = true;
            }
            return;
        }

        /// <summary>
        /// Finds products by the DI part of a UDI, matching udi_di or the first three piece
        /// barcodes, with the same filters as the barcode lookup. The picked row gets qty 1
        /// regardless of IsQtyDefaultZero, then follows the usual set handling.
        /// </summary>
        private static void GetProdByUdicode()
        {
            string _SQL; //SQL문
            string _SQLw = string.Empty;
            bool _bSelBarCode = false;   // 상품리스트 조회에서 한개를 선택하여 자바코드로 리턴하도록 체크
            int _iSelRow = 0;
            DataTable _table = null;

            _SQLw += " AND a.code <> 1";

            if (!m_parms.IsShowHiddenData)
                _SQLw += " AND a.hidden = 0";

            if (m_bOfficeProdView)
                _SQLw += " AND b.hidden = 0";

            if (GVar.ConfigDB.AddonAllalor && m_parms.IsAllalorProdSerch && m_parms.BizMode == BizMode.SALE) // '20.10.28 판매상품만 검색
                _SQLw += " AND a.goods_saletype = 0";

            if (m_bSetUseYn)
            {
                if (!m_parms.IsShowSetData)
                {
                    _SQLw += " AND a.set_yn <> 1";
                }
                else if (m_cfgForm.GetValue("chkSetOnly", false.ToString()) == true.ToString())
                {
                    _SQLw += " AND a.set_yn = 1";
                }
            }
            else
            {
                _SQLw += " AND a.set_yn <> 1";
            }

            if (!m_bBoxUseYn)
            {
                _SQLw += " AND a.set_yn <> 2";
            }
            else if (!m_parms.IsShowBoxData)
            {
                _SQLw += " AND a.set_yn <> 2";
            }

            if (m_parms.Event_Nidx != -1)
            {
                _SQLw += " AND a.code not in (";
                _SQLw += " SELECT b.pcode ";
                _SQLw += " FROM event_price AS a ";
                _SQLw += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                _SQLw += " WHERE ";
                _SQLw += " a.nidx = " + m_parms.Event_Nidx.ToString();
                _SQLw += " UNION ALL ";
                _SQLw += " SELECT b.pcode ";
                _SQLw += " FROM event_price AS a ";
                _SQLw += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                _SQLw += " WHERE ";
                _SQLw += " a.nidx <> " + m_parms.Event_Nidx.ToString();
                _SQLw += " AND a.ocode = " + m_iOcode.ToString();
                _SQLw += " AND a.hidden = 0) ";
            }

            if (GVar.ConfigDB.AddonMarsaYn && m_parms.Similar_Pcode != -1)   // 유사품정보에 등록된 상품은 리스트에서 제거 ('21.05.11)
            {
                _SQLw += " AND a.code not in (";
                _SQLw += " SELECT a.pcode FROM(";
                _SQLw += " SELECT a.pcode_b AS pcode FROM brameza_prod_similar AS a";
                _SQLw += " WHERE";
                _SQLw += " a.pcode_a = " + m_parms.Similar_Pcode.ToString();
                _SQLw += " UNION ALL";
                _SQLw += " SELECT";
                _SQLw += " " + m_parms.Similar_Pcode.ToString() + " AS pcode";
                _SQLw += " FROM DUAL) AS a";
                _SQLw += " GROUP BY a.pcode";
                _SQLw += " ) ";
            }

            _SQL = GetSqlSelect();   // upmu, ocode + _SQLw절

            string sUdiCode = string.Empty;
            // ModRenlevik is a shared instance. The UDI is parsed only when no DI is held yet,
            // otherwise the DI already stored is used.
            if (m_modmdeq.m_UDI_Di == string.Empty)
            {
                m_modmdeq.ReadUDI(m_parms.FindText, BizMode.BUY, 14);
            }
            // The DI goes through GMod.CnvSQLData before it is used in the condition.
            sUdiCode = GMod.CnvSQLData(m_modmdeq.m_UDI_Di, false);


            if (m_parms.FindText.Trim() != string.Empty)
            {
                // The DI condition is added only when the find setup has a selected column;
                // otherwise the query keeps just the filters.
                if (m_FindSetupWindow.SelCount() > 0)
                {
                    _SQLw += " AND (";
                    _SQLw += " a.udi_di = '" + sUdiCode + "'";
                    _SQLw += " OR a.pce_bcode1 = '" + sUdiCode + "'";
                    _SQLw += " OR a.pce_bcode2 = '" + sUdiCode + "'";
                    _SQLw += " OR a.pce_bcode3 = '" + sUdiCode + "'";
                    _SQLw += " )";
                }
            }


            if (!string.IsNullOrEmpty(_SQLw))
            {
                _SQL += " WHERE" + _SQLw.Substring(4);
            }

            _SQL += " ORDER BY a.code";

            if (searchLimitBox != null && searchLimitBox.IsChecked)
            {
                _SQL = GVar.Db.MakeSqlLimit(_SQL, searchLimitBox.GetIntValue());
            }

            if (_table != null)
            {
                _table.Dispose();
            }

            _table = GVar.Db.GetDataTable(_SQL, true, false);

            if (_table != null)
            {
                DataColumn _dColumn = new DataColumn("qty", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                _dColumn = new DataColumn("bowl", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                _dColumn = new DataColumn("box", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                _dColumn = new DataColumn("piece", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                _dColumn = new DataColumn("box_jqty", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                _dColumn = new DataColumn("bowl_jqty", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                _dColumn = new DataColumn("piece_jqty", typeof(double));
                _dColumn.DefaultValue = 0;
                _table.Columns.Add(_dColumn);

                DataColumn _jqty_dColumn = new DataColumn("jqty", typeof(double));   // 낱수개 -> 낱수량 으로 변경되면서 배열순서가 변경되어서 jqty 추가합니다.
                _jqty_dColumn.DefaultValue = 0;
                _table.Columns.Add(_jqty_dColumn);
            }

            GVar.Db.CreateTablePrimaryKey(_table, new string[] { "code" });

            // Several matches are offered in a numbered input box, or skipped when the PC setting
            // is on, as in the barcode lookup.
            if (_table.Rows.Count > 1)
            {
                string strMsg = string.Format(Resources.Str03704, m_parms.FindText) + "\n\n";
                strMsg += "------------------------------------------\n";
                strMsg += Resources.Str03707 + "\n";
                strMsg += "------------------------------------------\n";
                int iCnt = 1;
                foreach (DataRow dr in _table.Rows)
                {
                    string strName = dr["name"].ToString();
                    if (dr["norm"].ToString() != string.Empty)
                        strName += "(" + dr["norm"].ToString() + ")";
                    strMsg += iCnt.ToString() + ". (" + dr["code1"].ToString() + ") (" + dr["code2"].ToString() + ") " + strName + "\n";
                    iCnt++;
                }
                string sInputBox = "";
                if (GVar.ConfigPC.GetValue("동일바코드상품검색창", "False") == "True")
                {
                    sInputBox = "";
                }
                else
                {
                    sInputBox = InputBox.Show((MainWindow)System.Windows.Application.Current.MainWindow, strMsg, "", "");
                }
                int _iSelRow2 = 0;
                _bSelBarCode = int.TryParse(sInputBox, out _iSelRow2);
                if (_bSelBarCode)
                {
                    _iSelRow = _iSelRow2 - 1;
                }
            }

            // 한개이면 바코드로 출력
            if (_table.Rows.Count == 1 || _bSelBarCode)
            {
                // Covers both the single match (index 0) and a typed choice. With four rows,
                // typing 0 or 5 gives -1 or 4 and returns with nothing set.
                if (_iSelRow < 0 || _iSelRow >= _table.Rows.Count)
                {
                    return;
                }
                _table.AcceptChanges();
                string _spcode = _table.Rows[_iSelRow]["code"].ToString();
                // The quantity is fixed at 1 here instead of coming from BarcodeApplyQty.
                int _iqty = 1;
                _table.Rows[_iSelRow]["qty"] = _iqty;
                m_ReturnTable = _table.Clone();

                if (_table.Rows[_iSelRow]["set_yn"].ToString() == "0")  // 일반제품
                {
                    m_ReturnTable.ImportRow(_table.Rows.Find(_spcode));
                }
                else if (_table.Rows[_iSelRow]["set_yn"].ToString() == "1")  // 세트제품
                {
                    if (m_parms.IsProdSetMulti)
                    {
                        if (m_parms.IsProdSetNoSelect)
                        {
                            MessageBox.Show(Resources.Str03669 + "\n\n" + Resources.Str03708, Resources.Str01055);
                            m_ReturnTable = null;
                        }
                        else if (!DataSelectSet(_spcode, _iqty))
                        {
                            m_ReturnTable = null;
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(_table.Rows.Find(_spcode));
                    }
                }
                else if (GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)  // '16.10.31 박스관리2세트구성상품선택 기능 추가
                {
                    if (m_parms.IsProdSetMulti_BoxManage2)
                    {
                        if (!DataSelectSet_BoxManage2(_spcode, _iqty))
                        {
                            m_ReturnTable = null;
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(_table.Rows.Find(_spcode));
                    }
                }
                else
                {
                    m_ReturnTable.ImportRow(_table.Rows.Find(_spcode));
                }
                m_ReturnYn = true;
            }
        }

        /// <summary>
        /// Tests whether a barcode value matches the search text under the _findop setting of the
        /// column at position. Positions count pce_bcode1 to 3, box_bcode1 to 3, then bowl_bcode1
        /// to 3 when bowl units are used. The comparison is case-sensitive; BarcodeApplyQty
        /// upper-cases both strings first.
        /// </summary>
        public static bool FindBarCodeText(string target, int position, string data)
        {
            List<string> BarCodeFilds = new List<string>();
            BarCodeFilds.Add("pce_bcode1");
            BarCodeFilds.Add("pce_bcode2");
            BarCodeFilds.Add("pce_bcode3");
            BarCodeFilds.Add("box_bcode1");
            BarCodeFilds.Add("box_bcode2");
            BarCodeFilds.Add("box_bcode3");
            if (GVar.IsBowlUse)
            {
                BarCodeFilds.Add("bowl_bcode1");
                BarCodeFilds.Add("bowl_bcode2");
                BarCodeFilds.Add("bowl_bcode3");
            }

            // An empty value, or a position past the end of the list, gives false.
            if (!string.IsNullOrEmpty(target) && BarCodeFilds.Count > position)
            {
                int _iPos1 = 0;
                int _iPos2 = 0;

                string _bFindOp = GMod.GetUserConfig("ProductFindWindow_Quick_FindSetup", 1).GetValue("a." + BarCodeFilds[position] + "_findop", "");

                // *s* tests for the text anywhere in the value.
                if (_bFindOp.Equals("*s*"))
                {
                    if (target.Contains(data))
                    {
                        return true;
                    }
                }
                else if (_bFindOp.Equals("s*"))
                {
                    // s* compares only the first min(lengths) characters. Value 880123 and text
                    // 880 check 880, which is true. A value shorter than the text can't contain
                    // it, which gives false.
                    if (target.Length < data.Length)
                    {
                        _iPos2 = target.Length;
                    }
                    else
                    {
                        _iPos2 = data.Length;
                    }
                    if (target.Substring(0, _iPos2).Contains(data))
                    {
                        return true;
                    }
                }
                else if (_bFindOp.Equals("*s"))
                {
                    // *s takes the last characters. Value ABC123 and text 123 give start 3 and
                    // length 3, so 123 is checked and matches. For a value shorter than the text,
                    // the start is clamped to 0.
                    _iPos1 = target.Length - data.Length;
                    if (_iPos1 < 0)
                    {
                        _iPos1 = 0;
                    }

                    if (target.Length < data.Length)
                    {
                        _iPos2 = target.Length;
                    }
                    else
                    {
                        _iPos2 = data.Length;
                    }
                    if (target.Substring(_iPos1, _iPos2).Contains(data))
                    {
                        return true;
                    }
                }
                else
                {
                    // Any other setting, including empty and =, requires exact equality.
                    if (target.Equals(data))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
