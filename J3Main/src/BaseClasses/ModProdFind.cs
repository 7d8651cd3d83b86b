/*
 * Finds products for a typed or scanned text and returns a DataTable of product rows, trying exact
 * lookups before a general list query. GetProdFindTable drives the flow. SetEnvironment first
 * loads settings into static fields, then a box-pack lot, UDI or barcode lookup may settle the
 * result, and RefreshSheet runs the filtered list query only when none of them did. All paths
 * share m_parms, m_iOcode, m_ReturnTable and m_ReturnYn, and the lookup and list methods build
 * their SQL from GetSqlSelect plus WHERE fragments that begin with " AND". A chosen set product
 * can be replaced by its component rows, and an empty result can lead to add-new prompts or a
 * placeholder row.
 */
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// Every member is static, so one search's state stays in the fields until the next
    /// GetProdFindTable call resets or overwrites it. Callers read m_ReturnYn, m_SelectEmptyYn and
    /// m_SelectEmptyReturnTable after the call returns, and two searches running at once would
    /// share the same fields.
    /// </summary>
    public static class ModProdFind
    {
        /// <summary>
        /// Search parameters for the current search. SetEnvironment(object) replaces it on every
        /// GetProdFindTable call, and GetSqlSelect also replaces it when given a non-null argument,
        /// so it holds whatever the last of those calls set. Almost every method reads it, so it
        /// must be set before any of them runs.
        /// </summary>
        private static ProductFindWindow.Params m_parms = null;

        /// <summary>
        /// Rebuilt on each SetEnvironment call with the list of searchable columns. RefreshSheet
        /// uses it to build the free-text condition, and every lookup checks its SelCount() to
        /// decide whether the typed text filters at all.
        /// </summary>
        private static FindSetupWindow m_FindSetupWindow;
        /// <summary>
        /// User config for the product find window, loaded in SetEnvironment. It supplies the
        /// set-only checkbox, the saved category prefix, the space-ignore option and the settings
        /// of the search limit box.
        /// </summary>
        private static IConfigManager m_cfgForm = null;
        // 조회 갯수 제한기능 추가
        private static J3Main.UserControls.SearchLimitBox searchLimitBox;
        // 상품선택 결과를 받기 위한 테이블
        private static DataTable m_ReturnTable = null;
        /// <summary>
        /// In the lookup and list queries, rows with set_yn 1 are excluded whenever m_bSetUseYn is
        /// false, and rows with set_yn 2 are excluded whenever m_bBoxUseYn is false, whatever
        /// m_parms asks for.
        /// </summary>
        private static bool m_bSetUseYn;
        private static bool m_bBoxUseYn;
        /// <summary>
        /// These four flags decide which extra INNER JOINs GetSqlSelect adds to narrow the list to
        /// products or categories assigned to the customer or office. SetEnvironment(object)
        /// reloads them from DB config on each search, while the public boolean overload lets other
        /// code set them before calling GetSqlSelect directly.
        /// </summary>
        private static bool m_bCustProdView;
        private static bool m_bCustPCategoryView;
        private static bool m_bOfficeProdView;
        private static bool m_bOfficePCategoryView;
        /// <summary>
        /// Office code used in the search queries: m_parms.Ocode when it is positive, otherwise the
        /// logged-in user's office. GetSqlSelect can also overwrite it through its ocode argument.
        /// </summary>
        private static int m_iOcode = 0;

        // 창고별 재고
        private static DataTable m_dtStoreHouses;
        /// <summary>
        /// Read from PC config in SetEnvironment. When true, RefreshSheet adds one
        /// addstore_&lt;code&gt; column per storehouse of the office and fills it from
        /// stock_current.
        /// </summary>
        private static bool m_bStoreHouses;
        // 다중단가
        private static DataTable m_dtMutilPrice;
        /// <summary>
        /// When true, RefreshSheet adds one addMutil_&lt;seq&gt; column per visible price tier and
        /// fills it through DispRealMPriceInfo.
        /// </summary>
        private static bool m_bMutilPrice;
        /// <summary>
        /// Copy of m_parms.IsPosYn, taken just before RefreshSheet, where it gates the POS-only
        /// filter on nosearch_pos.
        /// </summary>
        private static bool m_bPOS_YN;
        /// <summary>
        /// Set only when the Renlevik addon is on. GetProdByUdicode reads m_UDI_Di from it and is
        /// reached only under the same addon, so that path does not find it unset.
        /// </summary>
        public static ModRenlevik m_modmdeq;
        /// <summary>
        /// Counter stamped into the set_cnt column by DataSelectSet, so components of sets expanded
        /// into one result can be sorted by the expansion that produced them. GetProdByBarCode
        /// resets it to 0 before choosing a row, and DataSelectSet increments it once per call.
        /// </summary>
        private static int m_iSet_Cnt;

        /// <summary>
        /// 검색창에서의 값을 반환해 준다.
        /// </summary>
        /// <returns></returns>
        public static DataTable GetProdFindTable(object _parms)
        {
            // Clears the previous search's results. Without this, a stale table or a stale
            // m_ReturnYn from an earlier call would make RefreshSheet skip its query and return
            // old rows.
            m_ReturnTable = null;

            m_ReturnYn = false;
            m_SelectEmptyYn = false;

            // Fetches the shared UDI reader before any lookup, so GetProdByUdicode finds it set.
            if (GVar.ConfigDB.AddonRenlevik)
            {
                m_modmdeq = ModRenlevik.Instance;
            }

            // Must run before any lookup, because it sets m_parms, m_iOcode, the config flags and
            // the find setup window that every later method reads.
            SetEnvironment(_parms);
            // With this addon the order is: box-pack lot lookup first, then the barcode lookup
            // only if the lot lookup did not fill m_ReturnTable. The UDI lookup is not tried on
            // this branch.
            if (GVar.ConfigDB.AddonBritetiaCST)
            {
            if (m_parms.FindText != string.Empty)
            {
                // Succeeds only when the text is a lot number found in makeboxpacklist. On
                // success, m_ReturnTable holds the lot's product with its quantity from the lot,
                // and m_ReturnYn is true.
                GetProdByMakeBoxPack();
            }

            // A DB config flag can turn the barcode-first lookup off, leaving only the general
            // list search in RefreshSheet.
            if (m_parms.IsGetByBarCode &&
                bool.Parse(GVar.ConfigDB.GetValue("바코드우선순위검색무시", "False")))
            {
                m_parms.IsGetByBarCode = false;
            }

            // The m_ReturnTable == null test keeps a product already found by lot number from
            // being replaced by a barcode match.
            if (m_parms.IsGetByBarCode && m_parms.FindText != string.Empty && m_ReturnTable == null)
            {
                GetProdByBarCode();
            }
            }
            else
            {
                // Treats the text as a UDI label when it is longer than 16 characters and starts
                // with "01", "+" or "=/", or starts with "(01)" and is longer than 17. For
                // example, a 30-character text starting with "01" goes to GetProdByUdicode, while
                // a 13-character retail barcode never does. The length test also keeps the
                // Substring(0, 4) call inside the string.
                if (GVar.ConfigDB.AddonRenlevik && m_parms.FindText != string.Empty && m_parms.FindText.Length > 16)
                {
                    if (m_parms.FindText.Substring(0,2).Equals("01") ||
                        (m_parms.FindText.Substring(0, 4).Equals("(01)") && m_parms.FindText.Length > 17) ||
                        (m_parms.FindText.Substring(0, 1).Equals("+")) || m_parms.FindText.Substring(0,2).Equals("=/"))
                    {
                        GetProdByUdicode();
                    }                    
                }

                // The same config flag as in the other branch. It is checked after the UDI
                // attempt, so turning barcode priority off does not stop UDI lookups.
                if (m_parms.IsGetByBarCode && bool.Parse(GVar.ConfigDB.GetValue("바코드우선순위검색무시", "False")))
                {
                    m_parms.IsGetByBarCode = false;
                }

                // Here the text is trimmed before the empty test, and the call does not check
                // m_ReturnTable. The barcode lookup therefore runs even after a UDI lookup, and
                // its result replaces m_ReturnTable only when it picks a row.
                if (m_parms.IsGetByBarCode && m_parms.FindText.Trim() != string.Empty)
                {
                    GetProdByBarCode();
                }
            }            

            // In POS input mode, with this addon and the limited-function permission, a text that
            // no direct lookup matched ends the search. The user is told, m_ReturnYn is set, and
            // null is returned without running the list query.
            if (GVar.ConfigDB.AddonToolSmart && GVar.Auth.PosLimitFuntion &&
                m_parms.IsPosInput && m_ReturnTable == null)
            {
                MsgBox.ShowInformation(Properties.Resources.Str03672, GMod.GetApplicationProductName());

                m_ReturnYn = true;
                return null;
            }

            // Copied here because RefreshSheet reads m_bPOS_YN rather than m_parms.
            m_bPOS_YN = m_parms.IsPosYn;
            // Runs the general list query unless a lookup above already set m_ReturnYn. It leaves
            // either one auto-selected row or the full result list in m_ReturnTable.
            RefreshSheet();

            // 검색결과가 없는 경우 등록을 하도록 한다.
            if (GVar.License.bWelrarioAgencyYn)
            {
                // The no-result handling below applies only when text was typed, the list query
                // ran and it returned zero rows. A null m_ReturnTable, left by a settled lookup,
                // skips it.
                if (m_parms.FindText != string.Empty && m_ReturnTable != null && m_ReturnTable.Rows.Count == 0)
                {
                    // Two-button prompt: Yes goes on to registering a new product, No ends the
                    // search.
                    MessageBoxResult r = MsgBox.ShowYesNo(string.Format(Properties.Resources.Str03664 + "\n\n" + Properties.Resources.Str03702, m_parms.FindText,
                        Properties.Resources.Str01433), Properties.Resources.Str03703, true);

                    if (r == MessageBoxResult.Yes)
                    {
                        // Tells the caller to open product registration. The placeholder row from
                        // DataSelectEmpty, which carries the typed text as its name, is what the
                        // caller can use.
                        m_parms.m_FindResultReturn = FindWindowParamsBase.FindResult.SHOW_PRODADDNEW;

                        // m_SelectEmptyYn is set only when the placeholder row exists; otherwise
                        // DataSelectEmpty has already shown a message.
                        if (DataSelectEmpty())
                        {
                            m_SelectEmptyYn = true;
                        }
                    }
                    else if (r == MessageBoxResult.No)
                    {
                        // No settles the search with an empty table and no registration.
                        m_ReturnYn = true;
                    }

                    // Flags that the outcome was decided by the prompt, whichever button was
                    // pressed.
                    m_parms.m_FindResultReturnYn = true;
                }
            }
            else                                                                // 영업쪽 정책
            {
                // The same empty-result test as above, for installations without the agency
                // license.
                if (m_parms.FindText != string.Empty && m_ReturnTable != null && m_ReturnTable.Rows.Count == 0)
                {
                    // Prompts are shown only when the caller allows adding a product. Otherwise
                    // only POS mode gets a message, and other modes get the empty table back
                    // silently.
                    if (m_parms.IsAllowProdAddNew)
                    {
                        // Three-button prompt: Yes opens a full new-product window (SHOW_ADDNEW),
                        // No uses the placeholder product (SHOW_PRODADDNEW), and Cancel ends the
                        // search. For one database user name, the No button is treated like
                        // Cancel.
                        MessageBoxResult r = MsgBox.ShowYesNoCancel(string.Format(Properties.Resources.Str03664 + "\n\n" + Properties.Resources.Str03701, m_parms.FindText,
                            Properties.Resources.Str01433), Properties.Resources.Str03703);

                        if (r == MessageBoxResult.Yes)
                        {
                            m_parms.m_FindResultReturn = FindWindowParamsBase.FindResult.SHOW_ADDNEW;
                        }
                        else if (r == MessageBoxResult.No && GVar.Db.DbUser != "garmelin")
                        {
                            // The same placeholder path as in the agency branch.
                            m_parms.m_FindResultReturn = FindWindowParamsBase.FindResult.SHOW_PRODADDNEW;
                            if (DataSelectEmpty())
                            {
                                m_SelectEmptyYn = true;
                            }
                        }
                        else
                        {
                            // Cancel, or No for the excluded database user, settles the search
                            // with nothing chosen.
                            m_ReturnYn = true;
                        }

                        m_parms.m_FindResultReturnYn = true;
                    }
                    else if (m_parms.IsPosYn == true)
                    {
                        // POS mode without add-new permission: the user is informed and the search
                        // is settled, so the POS input is not left waiting.
                        MsgBox.ShowInformation(Properties.Resources.Str14258, GMod.GetApplicationProductName());

                        m_ReturnYn = true;
                        m_parms.m_FindResultReturnYn = true;
                    }
                }
            }

            // Callers must also read m_ReturnYn. A one-row table with m_ReturnYn true is a final
            // pick, and a table without m_ReturnYn is a list for the user to choose from. Null can
            // mean either a cancelled choice or a settled empty search.
            return m_ReturnTable;
        }

        #region 상품이 없을 환경에서 입력창에 바커드로 검색시 입력창에 그대로 타이핑 되는 현상 개선
        /// <summary>
        /// DB에 바코드가 없을때 바코드조회 할때 네트워크 프린터에서 바코드가 날라오는 현상을 막기위핸 기능
        /// </summary>
        /// <returns></returns>
        public static bool m_ReturnYn;
        /// <summary>
        /// True when DataSelectEmpty produced a placeholder row for an unknown text; the row is in
        /// m_SelectEmptyReturnTable.
        /// </summary>
        public static bool m_SelectEmptyYn;
        /// <summary>
        /// Single-row table from DataSelectEmpty whose name is the typed text. It is replaced on
        /// each DataSelectEmpty call and is not cleared by GetProdFindTable.
        /// </summary>
        public static DataTable m_SelectEmptyReturnTable;

        /// <summary>
        /// Loads product code 1, the row every other query here excludes with a.code &lt;&gt; 1, as
        /// a template for a product that does not exist yet. Returns false and shows a message when
        /// that row is missing for the office, and true otherwise.
        /// </summary>
        private static bool DataSelectEmpty()
        {
            // SELECT문 생성
            string _Sql = string.Empty;

            // qty, jqty and lastyn come back as constant columns, so the row has the quantity
            // fields that search results carry without the added DataColumns used elsewhere.
            _Sql = "SELECT  a.*, b.*, c.* , d.comp_name as cust_buy_name, 0 as qty, ";
            _Sql += " 0 as jqty, ";
            _Sql += " h.name as tax_name, '' as maker_code_name, '0' as lastyn FROM product_m as a";
            _Sql += " INNER JOIN product_d as b ON a.code = b.pcode ";
            _Sql += " INNER JOIN product_category as c on a.prod_cate_code = c.code ";
            _Sql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as h on a.tax_yn = h.code and h.cate_code = 4" + GMod.GetTransWhr("h");
            _Sql += " LEFT JOIN customers as d on b.cust_buy_code_d = d.code ";
            
            // WHERE문 생성
            string _WhereSql = string.Empty;
            _WhereSql += " WHERE a.code = 1";   // 0이면 없는 상품 코드. 성능을 지키기 위하여 인덱스를 타도록 where 을 걸어둠.

            // The office is m_parms.Ocode when positive and otherwise the login office, the same
            // rule SetEnvironment uses for m_iOcode.
            if (m_parms.Ocode > 0)
            {
                _WhereSql += " AND b.ocode = " + m_parms.Ocode.ToString();
            }
            else
            {
                _WhereSql += " AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }

            // The template product's office row and its tax code must exist, because product_d and
            // the code dictionary are INNER JOINs. If either is missing, the result is empty.
            DataTable dt = GVar.Db.GetDataTable(_Sql + _WhereSql, true, false);
            m_SelectEmptyReturnTable = dt;

            // An empty result means the template cannot be used, so the caller gets false and no
            // placeholder flag.
            if (m_SelectEmptyReturnTable.Rows.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str03671, Properties.Resources.Str01055);
                return false;
            }
            else
            {
                // 수량을 강제로 1로 입력한다.
                DataRow dr = m_SelectEmptyReturnTable.Rows[0];

                // The query returns qty 0, so leaving it at 0 when IsQtyDefaultZero is set keeps
                // the zero-quantity rule used by the other paths.
                if (m_parms.IsQtyDefaultZero == false)
                {
                    dr["qty"] = 1;
                }

                // The typed text becomes the product name, so the caller's new line shows what was
                // searched for.
                dr["name"] = m_parms.FindText.ToString();
                // Marks the edited row as unchanged, so the qty and name edits are not reported as
                // pending changes.
                m_SelectEmptyReturnTable.AcceptChanges();

                return true;
            }

        }
        #endregion

        /// <summary>
        /// 폼의 전역변수를 해당 변수에 할당한다.
        /// </summary>
        private static void SetEnvironment(object _parms)
        {
            // Loads the user config and creates a new FindSetupWindow whose own config key is the
            // window's ID followed by "_FindSetup".
            m_cfgForm = GMod.GetUserConfig("ProductFindWindow", 1);
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));

            // Addon flags come from DB config, while the stock and multi-price options below are
            // read from GVar.ConfigPC.
            m_bSetUseYn = GVar.ConfigDB.AddonProductSet;
            m_bBoxUseYn = GVar.ConfigDB.AddonBoxManage2;
            // The default "False" makes a missing key parse as false. bool.Parse throws on a
            // stored value other than True or False.
            m_bCustProdView = bool.Parse(GVar.ConfigDB.GetValue("거래처별지정상품만검색", "False"));
            m_bCustPCategoryView = bool.Parse(GVar.ConfigDB.GetValue("거래처별지정상품소분류만검색", "False"));
            m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));
            m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));

            m_bStoreHouses = bool.Parse(GVar.ConfigPC.GetValue("상품검색시창고별재고", "False"));
            m_bMutilPrice = bool.Parse(GVar.ConfigPC.GetValue("상품검색시다중단가검색", "False"));

            // 조회 갯수 제한기능 추가
            searchLimitBox = new J3Main.UserControls.SearchLimitBox();
            searchLimitBox.Name = "searchLimitBox";
            // A new SearchLimitBox is created on each search only to read its checked state and
            // limit from config. The query methods apply it through MakeSqlLimit.
            searchLimitBox.Setting(m_cfgForm);

            // A null argument gives default parameters with an empty find text. Every lookup then
            // skips, and RefreshSheet lists all products that pass the filters.
            if (_parms == null)
            {
                m_parms = new ProductFindWindow.Params("");
            }
            else
            {
                m_parms = (ProductFindWindow.Params)_parms;
            }

            // Example: Ocode 3 in the parameters searches office 3, while Ocode 0 or a negative
            // value searches the logged-in user's office.
            if (m_parms.Ocode > 0)
            {
                m_iOcode = m_parms.Ocode;
            }
            else
            {
                m_iOcode = GVar.LoginUser.OfficeCode;
            }

            // Registers each searchable column with its caption and default operator: code1,
            // code2, supplier name and barcodes match by equality, while name, spec and remarks
            // match by LIKE. The column names are SQL expressions using GetSqlSelect's aliases (a
            // for product_m, d for customers), so they must stay in step with that query.
            m_FindSetupWindow.AddA("a.code1", Properties.Resources.Str00081, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("d.comp_name", Properties.Resources.Str02915, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.pce_bcode1", Properties.Resources.Str02921, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.pce_bcode2", Properties.Resources.Str01344, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.pce_bcode3", Properties.Resources.Str01345, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.box_bcode1", Properties.Resources.Str01346, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.box_bcode2", Properties.Resources.Str01347, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.box_bcode3", Properties.Resources.Str01348, FindSetupWindow.OperatorType.EQUAL, true);
            // 박스관리 미사용인 경우 화면이 이상하게 보여 박스바코드가 표시하지 않도록 변경
            if (GVar.IsBowlUse)
            {
                // Bowl barcode columns are offered in the search setup only when bowl units are in
                // use, in line with FindBarCodeText's column list.
                m_FindSetupWindow.AddA("a.bowl_bcode1", Properties.Resources.Str02957, FindSetupWindow.OperatorType.EQUAL, true);
                m_FindSetupWindow.AddA("a.bowl_bcode2", Properties.Resources.Str02958, FindSetupWindow.OperatorType.EQUAL, true);
                m_FindSetupWindow.AddA("a.bowl_bcode3", Properties.Resources.Str02960, FindSetupWindow.OperatorType.EQUAL, true);
            }

            // Ten user-defined columns, a.user_define1 to a.user_define10, are always registered.
            // A configured caption replaces the default, which is a resource string with the index
            // appended; index 4, for example, gets that caption plus "4".
            for (int i = 1; i <= 10; i++)
            {
                string value = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "");
                if (value != string.Empty)
                {
                    m_FindSetupWindow.AddA("a.user_define" + i.ToString(), value, FindSetupWindow.OperatorType.EQUAL, true);
                }
                else
                {
                    m_FindSetupWindow.AddA("a.user_define" + i.ToString(), Properties.Resources.Str01794 + i.ToString(), FindSetupWindow.OperatorType.EQUAL, true);
                }
            }

            // Called only after every column has been added, so the saved selections and operators
            // can be applied to the full column list.
            m_FindSetupWindow.LoadRecentSetting();
        }

        /// <summary>
        /// 바코드로 조회시 - 147122
        /// </summary>
        private static void GetProdByBarCode()
        {
            #region 변수선언

            // Looks the text up as a barcode. Filters are collected as fragments that each start
            // with " AND" and are joined later. The first fragment, a.code <> 1, means the list is
            // never empty and the template product used by DataSelectEmpty is never returned.
            string _Sql;

            string _WhereSql = string.Empty;

            // 상품선택 결과를 받기 위한 변수
            bool _ReturnYn = false;
            // Zero-based index of the row to take. It stays 0 for a single match and is set from
            // the user's pick when several rows match.
            int _ReturnRowNum = 0;

            DataTable dt = null;

            #endregion

            // 사용불가인 값으로 해줌
            _WhereSql += " AND a.code <> 1";

            // 숨김세젇 보기 설정
            if (!m_parms.IsShowHiddenData)
            {
                _WhereSql += " AND a.hidden = 0";
            }

            // 사업장별 지정 숨김
            if (m_bOfficeProdView)
            {
                // With the office-specific view on, products hidden in this office's product_d row
                // are left out as well.
                _WhereSql += " AND b.hidden = 0";
            }

            // 판매명 기준으로 판매타입 A.GOODS_SALETYPE이 조건임.
            if (GVar.ConfigDB.AddonAllalor && m_parms.IsAllalorProdSerch && m_parms.BizMode == BizMode.SALE)
            {
                // For Allalor sale searches, only rows with goods_saletype 0 are returned;
                // GetSqlSelect labels the other values in its CASE column.
                _WhereSql += " AND a.goods_saletype = 0";
            }

            #region 세트상품 보기 설정방식
            // 세트상품 보기 설정방식
            if (m_bSetUseYn)
            {
                if (!m_parms.IsShowSetData)
                {
                    // With sets enabled and set rows requested, the window's set-only checkbox can
                    // narrow the search to set rows. When set rows are not requested, they are
                    // excluded.
                    _WhereSql += " AND a.set_yn <> 1";
                }
                else
                {
                    if (m_cfgForm.GetValue("chkSetOnly", false.ToString()) == true.ToString())
                    {
                        _WhereSql += " AND a.set_yn = 1";
                    }
                }
            }
            else
            {
                _WhereSql += " AND a.set_yn <> 1";
            }

            // 박스상품 보기 설정방식
            if (!m_bBoxUseYn)
            {
                // Box rows (set_yn 2) show only when box management is on and the caller asks for
                // them.
                _WhereSql += " AND a.set_yn <> 2";
            }
            else
            {
                if (!m_parms.IsShowBoxData)
                {
                    _WhereSql += " AND a.set_yn <> 2";
                }
            }
            #endregion

            if (m_parms.Event_Nidx != -1)
            {
                // For an event search, this excludes products already in the given event and
                // products in any other non-hidden event of this office, so a product offered here
                // is in no such event. Inside the subquery, the aliases a and b refer to the event
                // tables, not the outer query.
                _WhereSql += " AND a.code not in (";
                _WhereSql += " SELECT b.pcode ";
                _WhereSql += " FROM event_price AS a ";
                _WhereSql += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                _WhereSql += " WHERE ";
                _WhereSql += " a.nidx = " + m_parms.Event_Nidx.ToString();

                _WhereSql += " UNION ALL ";
                _WhereSql += " SELECT b.pcode ";
                _WhereSql += " FROM event_price AS a ";
                _WhereSql += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                _WhereSql += " WHERE ";
                _WhereSql += " a.nidx <> " + m_parms.Event_Nidx.ToString();
                _WhereSql += " AND a.ocode = " + m_iOcode.ToString();
                _WhereSql += " AND a.hidden = 0) ";
            }

            if (GVar.ConfigDB.AddonMarsaYn && m_parms.Similar_Pcode != -1)
            {
                // Excludes the given product and every product recorded as similar to it. The DUAL
                // row adds the product's own code, and GROUP BY removes duplicates from the union.
                _WhereSql += " AND a.code not in (";
                _WhereSql += " SELECT a.pcode FROM(";
                _WhereSql += " SELECT a.pcode_b AS pcode FROM brameza_prod_similar AS a";
                _WhereSql += " WHERE";
                _WhereSql += " a.pcode_a = " + m_parms.Similar_Pcode.ToString();
                _WhereSql += " UNION ALL";
                _WhereSql += " SELECT";
                _WhereSql += " " + m_parms.Similar_Pcode.ToString() + " AS pcode";
                _WhereSql += " FROM DUAL) AS a";
                _WhereSql += " GROUP BY a.pcode";
                _WhereSql += " ) ";
            }

            if (m_parms.MakeJob_Midx != -1)
            {
                // Excludes products already on the given make-job path step, identified by midx
                // plus seq.
                _WhereSql += " AND a.code not in (";
                _WhereSql += " SELECT a.pcode FROM makejobpath_d AS a";
                _WhereSql += " WHERE ";
                _WhereSql += " a.midx = " + m_parms.MakeJob_Midx.ToString();
                _WhereSql += " AND a.seq = " + m_parms.MakeJob_Seq.ToString();
                _WhereSql += " ) ";
            }

            // The SELECT and JOIN part, which also applies the customer and office assignment
            // joins chosen by the view flags.
            _Sql = GetSqlSelect();

            
            // 선택된 항목을 SQL 조건에 추가한다.
            if (m_parms.FindText.Trim() != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                // Barcode columns that can be searched; the bowl columns are added only when bowls
                // are in use.
                List<string> list = new List<string>();
                list.Add("a.pce_bcode1");
                list.Add("a.pce_bcode2");
                list.Add("a.pce_bcode3");
                list.Add("a.box_bcode1");
                list.Add("a.box_bcode2");
                list.Add("a.box_bcode3");
                if (GVar.IsBowlUse)
                {
                    list.Add("a.bowl_bcode1");
                    list.Add("a.bowl_bcode2");
                    list.Add("a.bowl_bcode3");
                }

                List<string> fields = new List<string>();

                for (int j = 0; j < list.Count; j++)
                {
                    // A column is searched when its "_findsel" setting is missing or "True", so
                    // columns never touched in the setup window count as selected.
                    var field = GMod.GetUserConfig("ProductFindWindow_FindSetup", 1).GetValue(list[j] + "_findsel", "");

                    if (string.IsNullOrEmpty(field) || field.Equals(true.ToString()))
                    {
                        fields.Add(list[j]);
                    }
                }

                // When every barcode column has been deselected in the setup, the fixed list in
                // the else branch is used instead.
                if (fields.Count > 0)
                {
                    _WhereSql += " AND (";

                    for (int j = 0; j < fields.Count; j++)
                    {
                        if (j > 0)
                        {
                            _WhereSql += " OR ";
                        }

                        _WhereSql += fields[j];

                        // The operator saved for the column picks the comparison: empty or "="
                        // means equality, "*s*" contains, "s*" starts-with and "*s" ends-with.
                        // Example: text 8801 with "s*" on a.pce_bcode1 adds a.pce_bcode1 LIKE
                        // '8801%'.
                        var op = GMod.GetUserConfig("ProductFindWindow_FindSetup", 1).GetValue(fields[j] + "_findop", "");

                        if (string.IsNullOrEmpty(op))
                        {
                            // The trimmed text goes through GMod.CnvSQLData before it is placed
                            // between the quotes.
                            _WhereSql += string.Format(" = '{0}'", GMod.CnvSQLData(m_parms.FindText.Trim(), false));
                        }
                        else if (op.Equals("*s*"))
                        {
                            _WhereSql += string.Format(" LIKE '%{0}%'", GMod.CnvSQLData(m_parms.FindText.Trim(), false));
                        }
                        else if (op.Equals("s*"))
                        {
                            _WhereSql += string.Format(" LIKE '{0}%'", GMod.CnvSQLData(m_parms.FindText.Trim(), false));
                        }
                        else if (op.Equals("*s"))
                        {
                            _WhereSql += string.Format(" LIKE '%{0}'", GMod.CnvSQLData(m_parms.FindText.Trim(), false));
                        }
                        else if (op.Equals("="))
                        {
                            _WhereSql += string.Format(" = '{0}'", GMod.CnvSQLData(m_parms.FindText.Trim(), false));
                        }
                    }
                    _WhereSql += ")";
                }
                else
                {
                    // 사용제한 바코드 사용불가
                    if (GVar.IsBowlUse == false)
                    {
                        // Fixed fallback: exact match on the three piece and three box barcodes,
                        // plus the three bowl barcodes in the bowl branch below.
                        _WhereSql += " AND ( a.pce_bcode1 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        _WhereSql += " OR a.pce_bcode2 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        _WhereSql += " OR a.pce_bcode3 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        _WhereSql += " OR a.box_bcode1 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        _WhereSql += " OR a.box_bcode2 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        _WhereSql += " OR a.box_bcode3 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";

                        // The Allalor addon adds the extra piece and box barcode columns 4 to 20.
                        if (GVar.ConfigDB.AddonAllalor)
                        {
                            _WhereSql += " OR a.pce_bcode4 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode5 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode6 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode7 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode8 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode9 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode10 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode11 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode12 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode13 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode14 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode15 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode16 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode17 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode18 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode19 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode20 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";

                            _WhereSql += " OR a.box_bcode4 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode5 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode6 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode7 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode8 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode9 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode10 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode11 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode12 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode13 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode14 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode15 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode16 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode17 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode18 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode19 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode20 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";                          
                        }

                        _WhereSql += ")";
                    }
                    else
                    {
                        _WhereSql += " AND ( a.pce_bcode1 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        _WhereSql += " OR a.pce_bcode2 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        _WhereSql += " OR a.pce_bcode3 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        _WhereSql += " OR a.box_bcode1 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        _WhereSql += " OR a.box_bcode2 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        _WhereSql += " OR a.box_bcode3 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        _WhereSql += " OR a.bowl_bcode1 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        _WhereSql += " OR a.bowl_bcode2 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        _WhereSql += " OR a.bowl_bcode3 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";

                        if (GVar.ConfigDB.AddonAllalor)
                        {
                            _WhereSql += " OR a.pce_bcode4 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode5 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode6 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode7 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode8 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode9 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode10 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode11 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode12 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode13 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode14 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode15 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode16 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode17 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode18 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode19 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.pce_bcode20 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";

                            _WhereSql += " OR a.box_bcode4 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode5 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode6 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode7 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode8 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode9 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode10 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode11 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode12 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode13 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode14 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode15 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode16 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode17 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode18 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode19 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.box_bcode20 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.bowl_bcode4 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.bowl_bcode5 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.bowl_bcode6 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.bowl_bcode7 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.bowl_bcode8 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.bowl_bcode9 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.bowl_bcode10 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.bowl_bcode11 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.bowl_bcode12 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.bowl_bcode13 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.bowl_bcode14 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.bowl_bcode15 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.bowl_bcode16 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.bowl_bcode17 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.bowl_bcode18 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.bowl_bcode19 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            _WhereSql += " OR a.bowl_bcode20 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        }
                        _WhereSql += ")";
                    }

                    
                }
            }

            
            // In purchase mode, the main-supplier option limits results to products whose main
            // buying customer is the current customer. This needs a customer code and permission
            // to see buying info.
            if (m_parms.BizMode == BizMode.BUY && bool.Parse(GVar.ConfigPC.GetValue("주매입처상품만검색", "False")) && m_parms.Ccode != 0 && GVar.Auth.IsVisibleCustBuyInfo)
            {
                _WhereSql += string.Format(" AND a.cust_buy_code = {0}", m_parms.Ccode);
            }

            if (!string.IsNullOrEmpty(_WhereSql))
            {
                // Substring(4) removes the leading " AND" of the first fragment. For example, "
                // AND a.code <> 1 AND a.hidden = 0" becomes " WHERE a.code <> 1 AND a.hidden = 0".
                _Sql += " WHERE" + _WhereSql.Substring(4);
            }

            // GROUP BY문이 필요한 경우 여기에 구성한다.
            _Sql += " ORDER BY a.code";

            // Row limit from the search limit box, applied by the database layer to the finished
            // statement.
            if (searchLimitBox != null && searchLimitBox.IsChecked)
            {
                _Sql = GVar.Db.MakeSqlLimit(_Sql, searchLimitBox.GetIntValue());
            }

            #region SQL실행
            if (dt != null)
            {
                dt.Dispose();
            }

            dt = GVar.Db.GetDataTable(_Sql, true, false);

            if (dt != null)
            {
                // Adds the quantity columns the result rows carry, all double and starting at 0.
                // BarcodeApplyQty and the Melsavia rule below write into qty.
                DataColumn column = new DataColumn("qty", typeof(double));
                column.DefaultValue = 0;
                dt.Columns.Add(column);

                column = new DataColumn("bowl", typeof(double));
                column.DefaultValue = 0;
                dt.Columns.Add(column);

                column = new DataColumn("box", typeof(double));
                column.DefaultValue = 0;
                dt.Columns.Add(column);

                column = new DataColumn("piece", typeof(double));
                column.DefaultValue = 0;
                dt.Columns.Add(column);

                column = new DataColumn("box_jqty", typeof(double));
                column.DefaultValue = 0;
                dt.Columns.Add(column);

                column = new DataColumn("bowl_jqty", typeof(double));
                column.DefaultValue = 0;
                dt.Columns.Add(column);

                column = new DataColumn("piece_jqty", typeof(double));
                column.DefaultValue = 0;
                dt.Columns.Add(column);

                column = new DataColumn("jqty", typeof(double));
                column.DefaultValue = 0;
                dt.Columns.Add(column);
            }

            // The primary key on code is what lets dt.Rows.Find(value2) locate the chosen row
            // below.
            GVar.Db.CreateTablePrimaryKey(dt, "code");
            #endregion           

            #region 동일 바코드 상품 선택
            // Several products share the barcode. Either the user picks one, or, with the PC
            // option set, no pick is made, _ReturnYn stays false and RefreshSheet shows the normal
            // list.
            if (dt.Rows.Count > 1)
            {
                string _sReturnRowNum = "";

                // With the option set to "True", _sReturnRowNum stays empty, TryParse fails and
                // the multi-row case falls through to the list.
                if (GVar.ConfigPC.GetValue("동일바코드상품검색창", "False") == "True")
                {
                    _sReturnRowNum = "";
                }
                else if (m_parms.IsPosYn)
                {
                    // POS mode uses a selection dialog instead of a typed number. The chosen row's
                    // index is turned into a one-based string, so it goes through the same parsing
                    // as typed input.
                    SameBarcodeProdSelectDialog dialog = new SameBarcodeProdSelectDialog(m_parms.FindText, dt);

                    if (dialog.ShowDialog() == true)
                    {
                        _sReturnRowNum = (dt.Rows.IndexOf(dialog.SelectionRow) + 1).ToString();
                    }
                    else
                    {
                        // Cancelling the POS dialog settles the search with no product: m_ReturnYn
                        // stops RefreshSheet, and GetProdFindTable returns null.
                        m_ReturnTable = null;
                        m_ReturnYn = true;
                    }
                }
                else
                {
                    // Builds a numbered list with one line per row, "n. (code1) (code2)
                    // name(spec)", where the spec part appears only when it is non-empty, so the
                    // user can type a row number.
                    string _sValue = string.Format(Properties.Resources.Str03704, m_parms.FindText) + "\n\n";

                    _sValue += "------------------------------------------\n";
                    _sValue += Properties.Resources.Str03707 + "\n";
                    _sValue += "------------------------------------------\n";

                    int cnt = 1;
                    foreach (DataRow dr2 in dt.Rows)
                    {
                        string _tempName = dr2["name"].ToString();

                        if (dr2["norm"].ToString() != string.Empty)
                        {
                            _tempName = _tempName + "(" + dr2["norm"].ToString() + ")";
                        }

                        _sValue = _sValue + cnt.ToString() + ". (" + dr2["code1"].ToString() + ") (" + dr2["code2"].ToString()
                            + ") " + _tempName + "\n";
                        cnt++;
                    }

                    // The answer is the typed one-based row number. An empty or non-numeric answer
                    // leaves _ReturnYn false.
                    _sReturnRowNum = InputBox.Show((MainWindow)Application.Current.MainWindow, _sValue, "", "");
                }

                int iReturnRowNum = 0;
                _ReturnYn = int.TryParse(_sReturnRowNum, out iReturnRowNum);

                if (_ReturnYn)
                {
                    // Converts to zero-based, so typing 2 selects dt.Rows[1]. Typing 0 gives -1,
                    // which the range check below rejects.
                    _ReturnRowNum = iReturnRowNum - 1;
                }
            }
            #endregion

            #region 행글여부
            // Reached with exactly one match, or with a parsed pick from several matches. With
            // zero matches nothing is set here and RefreshSheet runs.
            if (dt.Rows.Count == 1 || _ReturnYn == true)
            {
                // An out-of-range pick returns without setting m_ReturnYn, so the search continues
                // into the list query.
                if (_ReturnRowNum < 0 || _ReturnRowNum >= dt.Rows.Count)
                {
                    return;
                }

                // Sets qty from which barcode column matched and that column's configured barcode
                // type.
                BarcodeApplyQty(dt.Rows[_ReturnRowNum], m_parms.FindText);
                // Reset so that DataSelectSet numbers its expansion from 1 for this result.
                m_iSet_Cnt = 0;

                dt.AcceptChanges();
                string value2 = dt.Rows[_ReturnRowNum]["code"].ToString();

                // With the Melsavia addon, a sale scan that exactly matches pce_bcode3 takes its
                // quantity from pce_bcode3_qty when that is non-zero, overriding BarcodeApplyQty.
                if (GVar.ConfigDB.AddonMelsavia && dt.Rows[_ReturnRowNum]["pce_bcode3"].ToString() == m_parms.FindText &&
                    m_parms.BizMode == BizMode.SALE && double.Parse(dt.Rows[_ReturnRowNum]["pce_bcode3_qty"].ToString()) != 0)
                {
                    dt.Rows[_ReturnRowNum]["qty"] = dt.Rows[_ReturnRowNum]["pce_bcode3_qty"];
                }

                // qty is read back as an integer to serve as the parent quantity that set
                // components are multiplied by.
                int value3 = int.Parse(dt.Rows[_ReturnRowNum]["qty"].ToString());
                // Clone copies the schema and primary key but no rows; rows are then imported into
                // it as needed.
                m_ReturnTable = dt.Clone();

                // set_yn 0 is a plain product and is returned as it is.
                if (dt.Rows[_ReturnRowNum]["set_yn"].ToString() == "0")
                {
                    m_ReturnTable.ImportRow(dt.Rows.Find(value2));
                }
                else if (dt.Rows[_ReturnRowNum]["set_yn"].ToString() == "1")
                {
                    // For a set product with IsProdSetMulti, the set is replaced by its
                    // components. If IsProdSetNoSelect forbids choosing sets, a message is shown
                    // and nothing is returned.
                    if (m_parms.IsProdSetMulti == true)
                    {
                        if (m_parms.IsProdSetNoSelect == true)
                        {
                            MessageBox.Show(Properties.Resources.Str03669
                                                   + "\n\n" + Properties.Resources.Str03708, Properties.Resources.Str01055);
                            m_ReturnTable = null;
                        }
                        else
                        {
                            // On success, m_ReturnTable holds the components with quantities
                            // multiplied by value3. With no components, the result is null.
                            if (!DataSelectSet(value2, value3))
                            {
                                m_ReturnTable = null;
                            }
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(dt.Rows.Find(value2));
                    }
                }
                else
                {
                    // Any other set_yn value expands through DataSelectSet_BoxManage2 when the
                    // box-set addon and the caller's flag are both on; otherwise the row is
                    // returned as is.
                    if (GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                    {
                        if (m_parms.IsProdSetMulti_BoxManage2 == true)
                        {
                            if (!DataSelectSet_BoxManage2(value2, value3))
                            {
                                m_ReturnTable = null;
                            }
                        }
                        else
                        {
                            m_ReturnTable.ImportRow(dt.Rows.Find(value2));
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(dt.Rows.Find(value2));
                    }
                }

                // Set even when m_ReturnTable ended null, so RefreshSheet is skipped and the
                // caller gets null.
                m_ReturnYn = true;
            }
            #endregion
        }

        /// <summary>
        /// 바코드에 따른 수량을 설정해 주는 메서드
        /// </summary>
        /// <param name="dataRow"></param>
        /// <param name="sFindText"></param>
        public static void BarcodeApplyQty(DataRow dataRow, string sFindText)
        {
            // 수량을 무조건 0으로 넣어주는 경우 해당 것을 반영
            if (m_parms.IsQtyDefaultZero)
            {
                // Zero-quantity mode wins over every barcode rule, so the method returns before
                // checking any column.
                dataRow["qty"] = 0;
                return;
            }

            // Each of these nine columns that matches the text, by FindBarCodeText's rule for that
            // column, sets qty from the column's barcode type. The loop does not stop at the first
            // match, so a later matching column overwrites an earlier one.
            var fields = new string[] {
            "pce_bcode1", "pce_bcode2", "pce_bcode3",
            "box_bcode1", "box_bcode2", "box_bcode3",
            "bowl_bcode1", "bowl_bcode2", "bowl_bcode3" };

            for (int j = 0; j < 9; j++)
            {
                if (FindBarCodeText(dataRow[fields[j]].ToString().ToUpper(), j, sFindText.ToUpper()))
                {
                    // The type setting defaults to j / 3, so piece columns (0-2) default to type
                    // 0, box columns (3-5) to 1 and bowl columns (6-8) to 2; a configured value
                    // can change any of them. Type 0 means one piece.
                    if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드" + (j + 1).ToString() + "타입", (j / 3).ToString())) == 0)
                    {
                        dataRow["qty"] = 1;
                    }
                    else if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드" + (j + 1).ToString() + "타입", (j / 3).ToString())) == 1)
                    {
                        // Box type: qty becomes packqty when box units are in use and packqty is
                        // non-zero, so packqty 12 gives qty 12; otherwise qty is 1.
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
                    else if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드" + (j + 1).ToString() + "타입", (j / 3).ToString())) == 2)
                    {
                        // Bowl type works the same way with bowlpackqty and the bowl-use flag. A
                        // type value other than 0, 1 or 2 leaves qty unchanged.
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

        /// <summary>
        /// 쿼리에 의해 시트 내에 데이터를 채우는 메서드
        /// </summary>
        private static void RefreshSheet()
        {
            #region 변수선언
            // Runs the general list query for the text and returns at once when m_ReturnYn is
            // already set. Otherwise it leaves in m_ReturnTable either a one-row auto-selection,
            // also setting m_ReturnYn, or the whole result table.
            string _Sql;

            string _WhereSql = string.Empty;

            DataTable dt = null;
            #endregion

            // A lookup or prompt has already settled the search, so no list query is needed.
            if (m_ReturnYn)
            {
                return;
            }

            #region WHERE 문 구성
            // 사용불가인 값으로 해줌
            _WhereSql += " AND a.code <> 1";

            // 숨김세젇 보기 설정
            if (!m_parms.IsShowHiddenData)
            {
                _WhereSql += " AND a.hidden = 0";
            }

            // 사업장별 지정 숨김
            if (m_bOfficeProdView)
            {
                _WhereSql += " AND b.hidden = 0";
            }

            // 판매명 기준으로 판매타입 A.GOODS_SALETYPE이 조건임.
            if (GVar.ConfigDB.AddonAllalor && m_parms.IsAllalorProdSerch && m_parms.BizMode == BizMode.SALE)
            {
                _WhereSql += " AND a.goods_saletype = 0";
            }

            // [상품코드1 포함숫자]
            if (m_parms.FindText == "")
            {
                // With no text, the saved category choice filters by category code prefix; a
                // stored 3 adds c.code2 LIKE '3%', while -1 or 0 adds nothing.
                if (int.Parse(m_cfgForm.GetValue("cmbProduct", "-1")) > 0)
                {
                    _WhereSql += " AND c.code2 LIKE '" + int.Parse(m_cfgForm.GetValue("cmbProduct", "-1")) + "%'";
                }
            }                                     

            #region 세트상품 보기 설정방식
            // 세트상품 보기 설정방식
            if (m_bSetUseYn)
            {
                if (m_parms.IsShowSetData == false)
                {
                    _WhereSql += " AND a.set_yn <> 1";
                }
                else
                {
                    if (m_cfgForm.GetValue("chkSetOnly", false.ToString()) == true.ToString())
                    {
                        _WhereSql += " AND a.set_yn = 1";
                    }
                }
            }
            else
            {
                _WhereSql += " AND a.set_yn <> 1";
            }

            // 박스상품 보기 설정방식
            if (m_bBoxUseYn == false)
            {
                _WhereSql += " AND a.set_yn <> 2";
            }
            else
            {
                if (m_parms.IsShowBoxData == false)
                {
                    _WhereSql += " AND a.set_yn <> 2";
                }
            }
            #endregion

            // Unlike the barcode lookup, only products already in this event for this office are
            // excluded.
            if (m_parms.Event_Nidx != -1)
            {
                _WhereSql += " AND a.code not in (";
                _WhereSql += " SELECT b.pcode ";
                _WhereSql += " FROM event_price AS a ";
                _WhereSql += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                _WhereSql += " WHERE ";
                _WhereSql += " a.nidx = " + m_parms.Event_Nidx.ToString();
                _WhereSql += " AND a.ocode = " + m_iOcode.ToString();
                _WhereSql += " AND a.hidden = 0) ";
            }

            if (GVar.ConfigDB.AddonMarsaYn && m_parms.Similar_Pcode != -1)
            {
                _WhereSql += " AND a.code not in (";
                _WhereSql += " SELECT a.pcode FROM(";
                _WhereSql += " SELECT a.pcode_b AS pcode FROM brameza_prod_similar AS a";
                _WhereSql += " WHERE";
                _WhereSql += " a.pcode_a = " + m_parms.Similar_Pcode.ToString();
                _WhereSql += " UNION ALL";
                _WhereSql += " SELECT";
                _WhereSql += " " + m_parms.Similar_Pcode.ToString() + " AS pcode";
                _WhereSql += " FROM DUAL) AS a";
                _WhereSql += " GROUP BY a.pcode";
                _WhereSql += " ) ";
            }

            if (m_parms.MakeJob_Midx != -1)
            {
                _WhereSql += " AND a.code not in (";
                _WhereSql += " SELECT a.pcode FROM makejobpath_d AS a";
                _WhereSql += " WHERE ";
                _WhereSql += " a.midx = " + m_parms.MakeJob_Midx.ToString();
                _WhereSql += " AND a.seq = " + m_parms.MakeJob_Seq.ToString();
                _WhereSql += " ) ";
            }                        

            // 구매업무 자사취급상품만 보기
            if (m_parms.BizMode == BizMode.BUY && bool.Parse(GVar.ConfigPC.GetValue("주매입처상품만검색", "False")) && m_parms.Ccode != 0 && GVar.Auth.IsVisibleCustBuyInfo)
            {
                // Here the purchase filter uses product_buy, which holds products registered for
                // buying from this customer in this office, rather than the main-supplier column
                // the barcode lookup uses.
                _WhereSql += string.Format(" AND a.code in ( SELECT pcode FROM product_buy WHERE ocode = {0}" +
                                            " AND ccode = {1} ) ", m_iOcode, m_parms.Ccode);
            }
            
            // In POS mode with this addon, products marked as not searchable at POS are hidden
            // unless the POS setup option to show them is "True".
            if (m_bPOS_YN && GVar.ConfigDB.AddonZalletra563Yn)
            {
                if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_포스창비활성화상품표기", false.ToString()) == false.ToString())
                {
                    _WhereSql += string.Format(" AND a.nosearch_pos = 0");
                }
            }

            // Passed to GetSQL together with the DB-wide space option; between them they control
            // whether spaces in the text are ignored.
            bool _bSearchSpaceCut = bool.Parse(m_cfgForm.GetValue("상품검색시공백무시", "False"));
            #endregion

            #region SELCET 문 구성
            _Sql = GetSqlSelect();

            // 선택된 항목을 SQL 조건에 추가한다.
            if (m_parms.FindText != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                // IsFindOneProd searches code1 by exact match only, ignoring the setup window's
                // columns. Otherwise the setup window builds the condition from its selected
                // columns.
                if (m_parms.IsFindOneProd)
                {
                    _WhereSql += string.Format(" AND a.code1 = '{0}'", GMod.CnvSQLData(m_parms.FindText, false));
                }
                else
                {
                    _WhereSql += " AND (" + m_FindSetupWindow.GetSQL(m_parms.FindText, _bSearchSpaceCut, GVar.ConfigDB.OptSearchSpaceCut) + ")";
                }

                // When the text holds a backslash, each run of eight backslash characters in the
                // finished WHERE text is reduced to four.
                if (m_parms.FindText.Contains(@"\"))
                    _WhereSql = _WhereSql.Replace(@"\\\\\\\\", @"\\\\");
            }

            if (!string.IsNullOrEmpty(_WhereSql))
            {
                // The same " AND" removal as in GetProdByBarCode; the first fragment here is
                // always a.code <> 1.
                _Sql += " WHERE" + _WhereSql.Substring(4);
            }

            // GROUP BY문이 필요한 경우 여기에 구성한다.            
            int i_Sort = Int32.Parse(GMod.GetUserConfig("ProductFindWindow", 1).GetValue("정렬기준", "0"));

            // Sort order comes from user config: 0 by code1, 1 by name, 2 by code2, 3 by most
            // recently updated office data first. Any other value leaves the query without ORDER
            // BY.
            if (i_Sort == 0)    //1,2,3
                _Sql += " ORDER BY a.code1, a.name, a.norm ";
            else if (i_Sort == 1)
                _Sql += " ORDER BY a.name, a.norm, a.code1 ";
            else if (i_Sort == 2)
                _Sql += " ORDER BY a.code2, a.name, a.norm ";
            else if (i_Sort == 3)
                _Sql += " ORDER BY b.data_updated DESC, a.code1, a.name, a.norm ";

            #endregion

            if (searchLimitBox != null && searchLimitBox.IsChecked)
            {
                _Sql = GVar.Db.MakeSqlLimit(_Sql, searchLimitBox.GetIntValue());
            }

            #region SQL실행
            if (dt != null)
            {
                dt.Dispose();
            }

            // Every column added below defaults to 0, so rows without stock or tier data still
            // show numbers.
            dt = GVar.Db.GetDataTable(_Sql, true, false);

            if (dt != null)
            {
                // 테이블에 qty(수량) 컬럼을 붙인다.
                DataColumn column = new DataColumn("qty", typeof(double));
                column.DefaultValue = 0;
                dt.Columns.Add(column);

                // 테이블에 bowl(박스포장단위 수량) 컬럼을 붙인다.
                column = new DataColumn("bowl", typeof(double));
                column.DefaultValue = 0;
                dt.Columns.Add(column);

                // 테이블에 box(포장단위 수량) 컬럼을 붙인다.
                column = new DataColumn("box", typeof(double));
                column.DefaultValue = 0;
                dt.Columns.Add(column);

                // 테이블에 piece(낱개 수량) 컬럼을 붙인다.
                column = new DataColumn("piece", typeof(double));
                column.DefaultValue = 0;
                dt.Columns.Add(column);

                // 테이블에 box_jqty(포장단위 주문수량) 컬럼을 붙인다.
                column = new DataColumn("box_jqty", typeof(double));
                column.DefaultValue = 0;
                dt.Columns.Add(column);

                // 테이블에 bowl_jqty(박스포장단위 주문수량) 컬럼을 붙인다.
                column = new DataColumn("bowl_jqty", typeof(double));
                column.DefaultValue = 0;
                dt.Columns.Add(column);

                // 테이블에 piece_jqty(낱개 주문수량) 컬럼을 붙인다.
                column = new DataColumn("piece_jqty", typeof(double));
                column.DefaultValue = 0;
                dt.Columns.Add(column);

                // 테이블에 jqty(주문수량) 컬럼을 붙인다.
                column = new DataColumn("jqty", typeof(double));
                column.DefaultValue = 0;
                dt.Columns.Add(column);

                // Storehouse stock: one column is added per storehouse, then each stock-managed
                // product gets its values from a single stock_current query filtered in memory.
                if (m_bStoreHouses)
                {
                    // 창고별 재고에 대한 변수 초기화
                    InitStoreHouses();

                    if (m_dtStoreHouses != null)
                    {
                        int iLoopStart = 0;
                        int iLoopStore = 0;
                        string strQuery = string.Empty;
                        string strStore = string.Empty;
                        DataTable dtStoreQty = null;

                        // Column names come from storehouse codes, so storehouse 2 gives
                        // addstore_2. Their order follows InitStoreHouses' ORDER BY b.code.
                        for (iLoopStore = 1; iLoopStore <= m_dtStoreHouses.Rows.Count; iLoopStore++)
                        {
                            DataRow drRow = m_dtStoreHouses.Rows[iLoopStart];

                            if (dt != null)
                            {
                                // 테이블에 창고재고 컬럼을 붙인다.
                                column = new DataColumn("addstore_" + drRow["code"].ToString(), typeof(double));
                                column.DefaultValue = 0;
                                dt.Columns.Add(column);
                            }

                            iLoopStart++;
                        }

                        // Without stock sharing, stock is read for this office only. With sharing,
                        // quantities are summed across offices per product and storehouse.
                        if (!GVar.ConfigDB.OptUseStockShare)
                        {
                            strQuery = "SELECT a.pcode, a.ocode, a.scode, a.qty FROM stock_current AS a";
                            strQuery += " WHERE a.ocode = " + m_iOcode.ToString();
                        }
                        else
                        {
                            // 재고 공용 적용시 : 그룹핑하여 공용재고 그룹핑 처리함.
                            strQuery = "SELECT a.pcode, a.scode, SUM(a.qty) AS qty FROM stock_current AS a";
                            // The grouped result has no ocode column, which is why the filter
                            // below uses 1=1 instead of an ocode test when sharing is on.
                            strQuery += " GROUP BY a.pcode, a.scode";
                        }
                        
                        // All stock rows are loaded once, and DataTable.Select then matches them
                        // per product and storehouse instead of querying per row.
                        dtStoreQty = GVar.Db.GetDataTable(strQuery, true, false);

                        if (dtStoreQty != null && dtStoreQty.Rows.Count > 0)
                        {
                            iLoopStore = 0;

                            for (iLoopStore = 0; iLoopStore < dt.Rows.Count; iLoopStore++)
                            {
                                DataRow drRow2 = dt.Rows[iLoopStore];

                                // Only products with stock management on get storehouse values;
                                // the others keep 0. The cast requires stock_mng_yn to come back
                                // as a boolean column.
                                if ((bool)drRow2["stock_mng_yn"] == true)
                                {
                                    iLoopStart = 0;

                                    for (; iLoopStart < m_dtStoreHouses.Rows.Count; iLoopStart++)
                                    {
                                        strStore = string.Empty;

                                        if (GVar.ConfigDB.OptUseStockShare == true)
                                        {
                                            strStore += " 1=1 ";
                                        }
                                        else
                                        {
                                            strStore = strStore + " ocode = " + m_iOcode.ToString();
                                        }
                                        strStore = strStore + " AND scode = " + m_dtStoreHouses.Rows[iLoopStart]["code"].ToString();
                                        strStore = strStore + " AND pcode = " + drRow2["pcode"].ToString();
                                        // Filter text for DataTable.Select, for example "ocode = 1
                                        // AND scode = 2 AND pcode = 105".
                                        DataRow[] drRow3 = dtStoreQty.Select(strStore);
                                        // A value is written only when exactly one stock row
                                        // matches; otherwise the cell keeps 0.
                                        if (drRow3.Length == 1)
                                        {
                                            drRow2["addstore_" + m_dtStoreHouses.Rows[iLoopStart]["code"].ToString()] = double.Parse(drRow3[0]["qty"].ToString());
                                        }
                                    }
                                }
                            }
                        }
                    }

                }

                // Multi-price columns: the tiers from InitMutilPrice become columns, and each
                // product's prices come from one multi_price query matched in memory.
                if (m_bMutilPrice)
                {
                    // 다중단가별 금액에 대한 변수 초기화
                    InitMutilPrice();

                    if (m_dtMutilPrice != null)
                    {
                        int iLoopStart = 0;
                        int iLoopStore = 0;
                        string strQuery = string.Empty;
                        string strStore = string.Empty;
                        DataTable dtStoreQty = null;

                        for (iLoopStore = 1; iLoopStore <= m_dtMutilPrice.Rows.Count; iLoopStore++)
                        {
                            DataRow drRow = m_dtMutilPrice.Rows[iLoopStart];

                            // A tier gets a column only when its hidden value is "0". The later
                            // write checks that the column exists, so prices of hidden tiers are
                            // skipped.
                            if (dt != null && drRow["hidden"].ToString() == "0")
                            {
                                // 테이블에 다중단가 컬럼을 붙인다.
                                column = new DataColumn("addMutil_" + drRow["seq"].ToString(), typeof(double));
                                column.DefaultValue = 0;
                                dt.Columns.Add(column);
                            }

                            iLoopStart++;
                        }

                        // Loads all visible tier prices for the office and business type in one
                        // query, ordered by product and seq.
                        strQuery = "SELECT a.pcode, a.nidx, a.ocode, a.biztype, a.seq, a.price, a.price_type FROM multi_price AS a";
                        strQuery += " LEFT JOIN multi_price_name AS b ON a.biztype = b.biztype AND a.seq = b.seq";
                        strQuery += " WHERE";
                        strQuery = strQuery + " a.ocode = " + m_iOcode.ToString();
                        strQuery += " AND b.viewyn = 1";
                        // BizMode.BOTH uses business type 1, the same choice InitMutilPrice makes,
                        // so the columns and the prices come from the same tiers.
                        if (m_parms.BizMode == BizMode.BOTH)
                        {
                            strQuery += " AND a.biztype = 1";
                        }
                        else
                        {
                            strQuery = strQuery + " AND a.biztype = " + ((int)m_parms.BizMode).ToString();
                        }
                        strQuery += " ORDER BY a.pcode, a.seq";

                        dtStoreQty = GVar.Db.GetDataTable(strQuery, true, false);

                        if (dtStoreQty != null && dtStoreQty.Rows.Count > 0)
                        {
                            iLoopStore = 0;

                            for (iLoopStore = 0; iLoopStore < dt.Rows.Count; iLoopStore++)
                            {
                                DataRow drRow2 = dt.Rows[iLoopStore];

                                iLoopStart = 0;

                                for (; iLoopStart < m_dtMutilPrice.Rows.Count; iLoopStart++)
                                {
                                    strStore = string.Empty;

                                    strStore = strStore + " pcode = " + drRow2["pcode"].ToString();
                                    // Selects all price rows of this product. Each row's seq names
                                    // its column, so seq 2 writes addMutil_2.
                                    DataRow[] drRow3 = dtStoreQty.Select(strStore);

                                    if (drRow3.Length > 0)
                                    {
                                        foreach (DataRow dr in drRow3)
                                        {
                                            int iKey = GMod.ConvertToInt(dr["seq"].ToString());

                                            // A price row whose seq has no column (a hidden tier)
                                            // is skipped.
                                            if (drRow2.Table.Columns.Contains("addMutil_" + iKey.ToString()))
                                            {
                                                drRow2["addMutil_" + iKey.ToString()] = DispRealMPriceInfo(drRow2, dr);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }

            // Keyed on code so that Rows.Find can locate the auto-selected row below.
            GVar.Db.CreateTablePrimaryKey(dt, "code");
            #endregion

            #region 행글여부
            // 한건을 표시할 경우 창을 표시하지 않고 바로 화면 선택으로 리턴 시킨다.
            if (dt.Rows.Count == 1 && bool.Parse(GVar.ConfigPC.GetValue("상품검색시1건활성화", "False")) == false)
            {
                // qty was just added with default 0, so this block sets the default quantity for
                // an auto-selected single row.
                if (int.Parse(dt.Rows[0]["qty"].ToString()) == 0)
                {
                    // When packqty is non-zero and the PC option that applies the default to
                    // pieces is "False", qty is packqty if boxes are used (packqty 24 gives 24);
                    // otherwise qty is 1.
                    if (double.Parse(dt.Rows[0]["packqty"].ToString()) != 0 && GVar.ConfigPC.GetValue("기본수량낱개에적용", "True") == "False")
                    {
                        if (GVar.IsBoxUse)
                        {
                            dt.Rows[0]["qty"] = 1 * double.Parse(dt.Rows[0]["packqty"].ToString());
                        }
                        else
                        {
                            dt.Rows[0]["qty"] = 1;
                        }
                    }
                    else
                    {
                        dt.Rows[0]["qty"] = 1;
                    }

                    
                    // 수량을 무조건 0으로 넣어주는 경우 해당 것을 반영
                    if (m_parms.IsQtyDefaultZero)
                    {
                        dt.Rows[0]["qty"] = 0;
                    }
                }

                dt.AcceptChanges();
                string value2 = dt.Rows[0]["code"].ToString();
                int value3 = int.Parse(dt.Rows[0]["qty"].ToString());
                // An empty copy of dt's schema and key, into which the chosen row or its
                // components are imported by the same set rules as in GetProdByBarCode.
                m_ReturnTable = dt.Clone();

                if (dt.Rows[0]["set_yn"].ToString() == "0")
                {
                    m_ReturnTable.ImportRow(dt.Rows.Find(value2));
                }
                else if (dt.Rows[0]["set_yn"].ToString() == "1")
                {
                    if (m_parms.IsProdSetMulti == true)
                    {
                        if (m_parms.IsProdSetNoSelect == true)
                        {
                            MessageBox.Show(Properties.Resources.Str03669
                                                   + "\n\n" + Properties.Resources.Str03708, Properties.Resources.Str01055);
                            m_ReturnTable = null;
                        }
                        else
                        {
                            if (!DataSelectSet(value2, value3))
                            {
                                m_ReturnTable = null;
                            }
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(dt.Rows.Find(value2));
                    }
                }
                else
                {
                    if (GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                    {
                        if (m_parms.IsProdSetMulti_BoxManage2 == true)
                        {
                            if (!DataSelectSet_BoxManage2(value2, value3))
                            {
                                m_ReturnTable = null;
                            }
                        }
                        else
                        {
                            m_ReturnTable.ImportRow(dt.Rows.Find(value2));
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(dt.Rows.Find(value2));
                    }
                }

                m_ReturnYn = true;
            }
            else
            {
                // With zero or several rows, or with single-row auto-select turned off, the whole
                // table goes back as a list and m_ReturnYn stays false.
                m_ReturnTable = dt;
            }

            #endregion
        }


        /// <summary>
        /// 폼의 전역변수를 할당한다.
        /// </summary>
        public static void SetEnvironment(bool bCustProdView, bool bCustPCategoryView, bool bOfficePCategoryView, bool bOfficeProdView)
        {
            // Overwrites the four view flags that GetSqlSelect reads. A later GetProdFindTable
            // call reloads them from config, so these values affect only direct GetSqlSelect calls
            // made before then.
            m_bCustProdView = bCustProdView;
            m_bCustPCategoryView = bCustPCategoryView;
            m_bOfficePCategoryView = bOfficePCategoryView;
            m_bOfficeProdView = bOfficeProdView;
        }

        /// <summary>
        /// Builds the SELECT column list and JOIN clauses for product searches, without WHERE or
        /// ORDER BY, which callers append. m_parms must be non-null once the optional arguments are
        /// applied, because the method reads it throughout.
        /// </summary>
        public static string GetSqlSelect(ProductFindWindow.Params _parms = null, int ocode = -1, bool bStockHide = false)
        {
            #region 변수선언

            // A non-null argument replaces the shared parameters, and a given office replaces
            // m_iOcode. Both stay in effect for later calls until the next search resets them.
            if (_parms != null)
                m_parms = _parms;

            if (ocode != -1)
                m_iOcode = ocode;

            string _Sql = string.Empty;

            #endregion

            // ShopLinker sync type: 1 when products are mapped by code1, which is also the value
            // without the addon, and 2 for any other mapping field. It picks which slinker_prod
            // rows are joined.
            int barcode_synctype = 1;
            if (GVar.ConfigDB.AddonShopLinker)
            {
                if (GVar.ConfigDB.GetValue("샵링커매핑상품필드","code1") == "code1")
                {
                    barcode_synctype = 1;
                }
                else
                {
                    barcode_synctype = 2;
                }
            }

            #region SQL 구성

            _Sql = "SELECT a.*,";
            _Sql += " b.pcode, b.ocode, b.buyprice, b.saleprice, b.baseprice,";
            _Sql += " b.min_optimum_qty AS min_optimum_qty, b.max_optimum_qty AS max_optimum_qty,";
            // Each alias used in the column list needs its join further down under the same
            // condition. These are pl with OptLoadplaceByStore, ppt with Melsavia, t with JejoPro,
            // bb for the listed database users, and sk.product_id with the SKU option and
            // IsShopLinkerYn 2.
            if (GVar.ConfigDB.OptLoadplaceByStore)
            {
                _Sql += " pl.loadplace AS loadplace, ";
            }
            else
            {
                _Sql += " b.loadplace AS loadplace, ";
            }
            _Sql += " b.sale_charge_code, b.pointrate, b.data_updated AS data_updated_d, b.data_updater, ";
            _Sql += " b.cust_buy_code_d,";
            _Sql += " c.lv, d.comp_name as cust_buy_name,";
            // Constant columns give every result lastdate, lastqnt and lastyn fields that this
            // query does not read from a table.
            _Sql += " h.name as tax_name,'' as lastdate, '' as lastqnt , '0' as lastyn, j.name as maker_code_name";
            _Sql += " , c.name as prod_cate_name";

            // 샵링커 처리
            if (m_parms.IsShopLinkerYn == 2 && GVar.ConfigDB.GetValue("샵링커SKU여부", true.ToString()) == true.ToString())
            {
                // Only mode 2 selects product_id, because only that mode uses the INNER JOIN that
                // guarantees an sk row.
                _Sql += " , sk.product_id";
            }

            // 이벤트 가격 추가
            _Sql += " , '클릭하세요' as eventprice";

            // 비고추가
            _Sql += " , a.note";

            // 컬럼 및 정보 추가 
            if (GVar.ConfigDB.AddonAllalor)
            {
                _Sql += " , a.goods_kr, a.goods_eng, a.goods_color, a.goods_size, a.goods_origin, a.goods_cbm";
                _Sql += " , b.goods_buyprice, a.goods_zerostock, a.goods_volume, a.goods_cbm_s, a.goods_hscode, a.goods_stype";
                _Sql += " , CASE a.goods_stype WHEN 0 THEN '제품' WHEN 1 THEN '상품' END AS goods_stype_nm";
                _Sql += " , a.goods_saletype, CASE a.goods_saletype WHEN 0 THEN '판매' WHEN 1 THEN '미판매' WHEN 2 THEN '일시품절' END AS goods_saletype_nm";
                _Sql += " , a.ver_name, a.growth_rate, a.moqqty, a.product_period_mt";

                _Sql += " , a.pinking_except";
                _Sql += " , a.ordersum_except";
                _Sql += " , a.cafe24_code2_allalor";
                _Sql += " , a.ccc_except";
                _Sql += " , a.goods_ratio";
            }

            if (GVar.ConfigDB.AddonSollazo)
            {
                _Sql += " , a.extranum1, a.extranum2";
            }

            if (GVar.ConfigDB.AddonMelsavia)
            {
                _Sql += " , a.nopicking, a.pce_bcode3_qty, a.package_code, ppt.name AS package_name, ppt.sortorder";
            }

            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                _Sql += " , a.nosearch_pos";
                _Sql += " , a.zalletra_del_type, a.zalletra_prod_volume, a.zalletra_freeze_type, a.zalletra_freeze_price, a.zalletra_pack_price";
                _Sql += " , a.zalletra_qty_base, a.zalletra_qty_price";
            }

            // 소비기한 여부 추가
            if (GVar.ConfigDB.AddonExpriation)
            {
                _Sql += " , a.expriation_yn, a.expriation_type, a.expriation_day";
            }

            // LOT관리버전
            if (GVar.ConfigDB.AddonLotManage)
            {
                _Sql += " , a.mj_lot_yn";
            }

            // 제조원가 추가
            if (GVar.ConfigDB.AddonJejoPro)
            {
                _Sql += " , b.makeprice";
            }
            
            // 전산LOT 검색
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                _Sql += " , a.jalvinix_lot";
            }

            // 매장보기(hidden 컬럼)
            if (GVar.ConfigDB.AddonShopManage)
            {
                _Sql += " , a.shop_hidden";
            }

            
            // 제조프로 생산구분
            if (GVar.ConfigDB.AddonJejoPro)
            {
                _Sql += " , t.name as prod_type_name";
            }

            _Sql += " , c2.name as prod_cate_name2, c3.name as prod_cate_name3";


            // 재고 쿼리
            if(GVar.Db.DbUser.Equals("welnenia9999") || GVar.Db.DbUser.Equals("evtavik2007") || GVar.Db.DbUser.Equals("dalvalia"))
            { 
                // Stock columns for three specific database user names, taken from the bb join
                // below.
                _Sql += " ,bb.qty AS stock_qty, bb.scode AS stock_scode, bb.ocode AS stock_oc";
            }
            // 상품FTP 미사용 여부
            if (GVar.ConfigDB.AddonWeblink)
            {
                _Sql += " , a.fish_use_yn";
            }
            
            if (GVar.ConfigDB.AddonLebj6307)
            {
                if (GVar.License.RegisterID == "valvoza6307" || GVar.License.RegisterID == "zalbereltest")
                {
                    _Sql += " , a.valvoza_autoexclyn";
                }
                
            }
            

            _Sql += " FROM";
            _Sql += " product_m as a";
            // product_d is joined for one office, so each product carries that office's prices,
            // and products without a row for the office do not appear.
            _Sql += " INNER JOIN product_d as b ON a.code = b.pcode AND b.ocode = " + m_iOcode.ToString();
            _Sql += " INNER JOIN product_category as c on a.prod_cate_code = c.code";
            // These joins are INNER JOINs, so a product lacking a tax code entry, a maker, or a
            // first, second or third category is left out of every search.
            _Sql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as h on a.tax_yn = h.code and h.cate_code = 4" + GMod.GetTransWhr("h");
            _Sql += " INNER JOIN product_maker as j on a.maker_code = j.code ";
            _Sql += " INNER JOIN product_category2 as c2 on a.prod_cate_code2 = c2.code";
            _Sql += " INNER JOIN product_category3 as c3 on a.prod_cate_code3 = c3.code";

            if (GVar.ConfigDB.AddonMelsavia)
            {
                _Sql += " INNER JOIN product_package_type AS ppt ON a.package_code = ppt.code";
            }
            // LEFT JOIN, so products without a supplier still appear, with a null cust_buy_name.
            _Sql += " LEFT JOIN customers as d on b.cust_buy_code_d = d.code ";
            // 샵링커 처리
            if (GVar.ConfigDB.GetValue("샵링커SKU여부", true.ToString()) == true.ToString())
            {
                // Mode 1 joins ShopLinker data optionally, and mode 2 limits results to products
                // linked to ShopLinker. Other values add no join.
                if (m_parms.IsShopLinkerYn == 1)
                {
                    _Sql += " LEFT JOIN slinker_prod as sk on a.code = sk.pcode and sk.synctype = " + barcode_synctype.ToString();
                }
                else if (m_parms.IsShopLinkerYn == 2)
                {
                    _Sql += " INNER JOIN slinker_prod as sk on a.code = sk.pcode and sk.synctype = " + barcode_synctype.ToString();
                }
            }


            // Restricts results to the customer's assigned products only when the customer has at
            // least one assignment for this business type, so a customer with none sees all
            // products. Skipped for BizMode.BOTH and when no customer is set.
            if (m_parms.BizMode != BizMode.BOTH && m_bCustProdView && m_parms.Ccode != 0 && IsCustProdYN(m_parms.Ccode))
            {
                _Sql += " INNER JOIN customer_x_product as f ON f.pcode = a.code and f.ccode = " + m_parms.Ccode.ToString() + " AND f.biztype = " + ((int)m_parms.BizMode).ToString();
            }

            // Restricts results to the customer's level-2 categories when the customer has any
            // category assignment. Unlike the product restriction, this test is not skipped for
            // BOTH or for a zero customer code.
            if (m_bCustPCategoryView && IsCustProdCateYN(m_parms.Ccode))
            {
                _Sql += " INNER JOIN customer_x_product_category as g on c.code = g.prod_cate_code and c.lv = 2 and g.ccode =" + m_parms.Ccode.ToString() + " and g.biztype = " + ((int)m_parms.BizMode).ToString();
            }

            // Office category restriction, applied when the flag is on and
            // ProductCategoryTable.GetOfficeXProudctCateogry returns true for the office.
            if (m_bOfficePCategoryView && J3Main.DbObject.ProductCategoryTable.GetOfficeXProudctCateogry(m_iOcode))
            {
                _Sql += " INNER JOIN office_x_product_category as i on c.code = i.prod_cate_code and i.ocode = " + m_iOcode.ToString();
            }

            if (GVar.ConfigDB.AddonJejoPro)
            {
                _Sql += " INNER JOIN product_type as t on a.prod_type = t.code ";
                if (m_parms.IsBomShow) // BOM이 등록된 품목만 표시
                {
                    // The BOM subquery groups by pcode, so each product joins at most once and no
                    // rows are duplicated.
                    _Sql += " INNER JOIN (select pcode from bomlist group by pcode) as bom ON a.code=bom.pcode ";    
                }               
            }

            if (GVar.Db.DbUser.Equals("welnenia9999") || GVar.Db.DbUser.Equals("evtavik2007") || GVar.Db.DbUser.Equals("dalvalia"))
            {
                _Sql += " LEFT JOIN ";
                _Sql += " (";
                _Sql += " SELECT sc.pcode, sc.qty, sc.ocode, sc.scode";
                _Sql += " FROM stock_current AS sc";
                _Sql += " INNER JOIN office_x_storehouse AS oxs ON sc.ocode = oxs.ocode AND sc.scode = oxs.scode";
                _Sql += " WHERE";
                _Sql += " oxs.ocode = 1";
                _Sql += " ) AS bb ON bb.pcode = a.code";
            }

            if (GVar.ConfigDB.OptLoadplaceByStore)
            {
                // The load place comes from the storehouse in m_parms.Scode, matched on product
                // and office.
                _Sql += string.Format(" LEFT JOIN product_loadplace AS pl ON (pl.scode = {0} AND b.pcode = pl.pcode AND b.ocode = pl.ocode)", m_parms.Scode);
            }
            #endregion

            return _Sql;
        }

        /// <summary>
        /// 지정된 거래처가 있는지 확인한다.
        /// </summary>
        /// <param name="_Ccode"></param>
        /// <returns></returns>
        private static bool IsCustProdYN(int _Ccode)
        {
            #region 변수선언
            // SELECT문을 구성한다.
            string _Sql = "select ccode from customer_x_product where ccode = " + _Ccode.ToString() + 
                          " AND biztype = " + ((int)m_parms.BizMode).ToString();
            #endregion

            // True when the customer has at least one assigned product for the current business
            // type; GetSqlSelect uses this to decide whether to restrict results.
            if (GVar.Db.GetDataTable(_Sql, true, false).Rows.Count == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// 지정된 거래처가 있는지 확인한다.
        /// </summary>
        /// <param name="_Ccode"></param>
        /// <returns></returns>
        private static bool IsCustProdCateYN(int _Ccode)
        {
            #region 변수선언
            // SELECT문을 구성한다.
            string _Sql = "select nidx from customer_x_product_category where ccode = " + _Ccode.ToString() +
                          " AND biztype = " + ((int)m_parms.BizMode).ToString();
            #endregion

            // The same test on category assignments.
            if (GVar.Db.GetDataTable(_Sql, true, false).Rows.Count == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// 선택한 상품이 셋트상품 일 경우 셋트에 매핑되어 있는 상품들을 배열에 담는다.
        /// </summary>
        /// <param name="_sCode"></param>
        /// <param name="_iqty"></param>
        private static bool DataSelectSet(string _sCode, int _iqty)
        {
            DataTable _dTable;

            // Replaces a chosen set with its components. m_ReturnTable must already be the clone
            // prepared by the caller, because columns and rows are added to it, and the set row
            // itself is not added.
            string _Sql = GetSqlSelect();

            // The condition is appended straight after GetSqlSelect's joins, and the components
            // are picked through product_set by the parent code.
            _Sql = _Sql + " where a.code in (select ps.child_pcode from product_set as ps where ps.parent_pcode = " + _sCode + ")";
            if (m_parms.Ocode > 0)
            {
                _Sql = _Sql + " AND b.ocode = " + m_parms.Ocode.ToString();
            }
            else
            {
                _Sql = _Sql + " AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }

            _dTable = GVar.Db.GetDataTable(_Sql, true, false);

            string _sQty;

            #region SQL 실행

            if (_dTable != null)
            {
                // 테이블에 qty(수량) 컬럼을 붙인다.
                DataColumn column = new DataColumn("qty", typeof(double));
                column.DefaultValue = 0;
                // _dTable gets qty, child_seq and set_cnt, and m_ReturnTable gets child_seq and
                // set_cnt, so imported rows keep those values.
                _dTable.Columns.Add(column);

                column = new DataColumn("child_seq", typeof(Int32));
                column.DefaultValue = 0;
                _dTable.Columns.Add(column);

                column = new DataColumn("child_seq", typeof(Int32));
                column.DefaultValue = 0;
                m_ReturnTable.Columns.Add(column);

                column = new DataColumn("set_cnt", typeof(Int32));
                column.DefaultValue = 0;

                // set_cnt is added only when the table does not already have it.
                if (!_dTable.Columns.Contains(column.ColumnName))
                {
                    _dTable.Columns.Add(column);
                }

                column = new DataColumn("set_cnt", typeof(Int32));
                column.DefaultValue = 0;

                if (!m_ReturnTable.Columns.Contains(column.ColumnName))
                {
                    m_ReturnTable.Columns.Add(column);
                }
            }

            // Incremented before the empty check, so each call gets a new number; the first
            // expansion after a reset stamps set_cnt 1.
            m_iSet_Cnt ++;

            // No components: the caller turns this into a null result.
            if (_dTable.Rows.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < _dTable.Rows.Count; i++)
            {
                _sQty = string.Empty;
                DataRow _dr = _dTable.Rows[i];

                // Reads the component's quantity and order from product_set for this parent and
                // child.
                _Sql = "select ps.child_qty, ps.child_seq, 0 AS set_cnt from product_set as ps where ps.parent_pcode = " + _sCode + " and child_pcode = " + int.Parse(_dr["code"].ToString());
                DataRow _dr2 = GVar.Db.GetDataRow(_Sql);

                if (_dr2 != null)
                {
                    _sQty = _dr2["child_qty"].ToString();
                    // Component quantity is the parent quantity times child_qty, so 2 sets at 3
                    // per set gives 6.
                    _dr["qty"] = _iqty * GMod.ConvertToDouble(_sQty);
                    _dr["child_seq"] = _dr2["child_seq"].ToString();
                    _dr["set_cnt"] = m_iSet_Cnt;
                }

                _dr2.Table.Dispose();
                m_ReturnTable.ImportRow(_dr);
            }

            if (m_ReturnTable.Rows.Count > 0)
            {
                // Sorts by expansion number, then component order. ToTable(true) keeps only
                // distinct rows, so identical component rows collapse into one.
                m_ReturnTable.DefaultView.Sort = "set_cnt, child_seq";
                m_ReturnTable = m_ReturnTable.DefaultView.ToTable(true);
            }
            #endregion

            return true;
        }

        /// <summary>
        /// 선택한 상품이 박스 셋트상품 일 경우 셋트에 매핑되어 있는 상품들을 배열에 담는다.
        /// </summary>
        /// <param name="_sCode"></param>
        /// <param name="_iqty"></param>
        private static bool DataSelectSet_BoxManage2(string _sCode, int _iqty)
        {
            DataTable _dTable;

            // Box-set variant: the same component query, but only qty is added, with no ordering
            // columns and no sorting.
            string _Sql = GetSqlSelect();

            _Sql = _Sql + " where a.code in (select ps.child_pcode from product_set as ps where ps.parent_pcode = " + _sCode + ")";
            if (m_parms.Ocode > 0)
            {
                _Sql = _Sql + " AND b.ocode = " + m_parms.Ocode.ToString();
            }
            else
            {
                _Sql = _Sql + " AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }

            _dTable = GVar.Db.GetDataTable(_Sql, true, false);

            string _sQty;

            #region SQL 실행


            if (_dTable != null)
            {
                // 테이블에 qty(수량) 컬럼을 붙인다.
                DataColumn column = new DataColumn("qty", typeof(double));
                column.DefaultValue = 0;
                _dTable.Columns.Add(column);
            }

            if (_dTable.Rows.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < _dTable.Rows.Count; i++)
            {
                _sQty = string.Empty;
                DataRow _dr = _dTable.Rows[i];

                _Sql = "select ps.child_qty from product_set as ps where ps.parent_pcode = " + _sCode + " and child_pcode = " + int.Parse(_dr["code"].ToString());

                // Reads child_qty as a single value; an empty string result counts as 1.
                _sQty = GVar.Db.ExecuteScalar(_Sql, false).ToString();

                if (_sQty == "")
                {
                    _sQty = "1";
                }

                // For example, parent qty 1 and child_qty 10 give component qty 10.
                _dr["qty"] = _iqty * double.Parse(_sQty);
                m_ReturnTable.ImportRow(_dr);
            }

            #endregion

            return true;
        }

        /// <summary>
        /// 창고별 재고를 조회한다.
        /// </summary>
        private static void InitStoreHouses()
        {
            #region 변수선언

            // SELECT문을 구성한다.
            string _Sql = string.Empty;
            _Sql = "";
            // Storehouses linked to the office, ordered by code; this order sets the order of the
            // addstore_ columns.
            _Sql = "SELECT b.code, b.name";
            _Sql += " FROM office_x_storehouse AS a";
            _Sql += " INNER JOIN storehouses AS b ON a.scode = b.code";
            _Sql += " WHERE";
            _Sql = _Sql + " a.ocode = " + m_iOcode.ToString();
            _Sql += " ORDER BY b.code";
            #endregion

            // 테이블객체를 던진다.
            m_dtStoreHouses = GVar.Db.GetDataTable(_Sql, true, false);
        }

        /// <summary>
        /// 다중단가를 조회한다.
        /// </summary>
        private static void InitMutilPrice()
        {
            #region 변수선언

            // SELECT문을 구성한다.
            string _Sql = string.Empty;
            _Sql = "";

            _Sql += "SELECT a.seq,";
            // Tiers without a name get a generated label with their seq number. hidden is kept so
            // that RefreshSheet can skip hidden tiers.
            _Sql += " CASE a.pricename WHEN '' THEN CONCAT('다중단가', CAST(a.seq AS CHAR)) ELSE a.pricename END AS pricename, a.hidden";
            _Sql += " FROM";
            _Sql += " (SELECT a.ocode, a.biztype, IFNULL(b.pricename, '') AS pricename, a.seq, IFNULL(b.viewyn, 0) AS viewyn, b.hidden";
            _Sql += " FROM multi_price AS a";
            _Sql += " LEFT JOIN multi_price_name AS b ON a.biztype = b.biztype AND a.seq = b.seq";
            _Sql += " WHERE";
            _Sql = _Sql + " a.ocode = " + m_iOcode.ToString();
            // Business type BOTH reads the tiers of type 1.
            if (m_parms.BizMode == BizMode.BOTH)
            {
                _Sql += " AND a.biztype = 1";
            }
            else
            {
                _Sql = _Sql + " AND a.biztype = " + ((int)m_parms.BizMode).ToString();
            }
            _Sql += " GROUP BY a.ocode, a.biztype, IFNULL(b.pricename, ''), a.seq, IFNULL(b.viewyn, 1)) AS a";
            _Sql += " WHERE";
            // Only tiers whose name row marks them as viewable remain. A tier without a name row
            // gets viewyn 0 from IFNULL and is dropped.
            _Sql += " a.viewyn = 1";
            _Sql += " ORDER BY a.seq ASC";
            #endregion

            // 테이블객체를 던진다.
            m_dtMutilPrice = GVar.Db.GetDataTable(_Sql, true, false);
        }

        /// <summary>
        /// 출력계산식에 의해 다중단가 정보를 계산후 값을 가져간다.
        /// </summary>
        /// <param name="_dtrow"></param>
        /// <param name="_dtrow_multi"></param>
        private static double DispRealMPriceInfo(DataRow _dtrow, DataRow _dtrow_multi)
        {
            double dResult = 0;
            double dPrice = 0;
            double dMultiPrice = 0;
            int iPriceType = 0;

            // Computes one tier's displayed price for one product from the tier row's price and
            // price_type, using a base price chosen by config.
            int iCalc = 1;

            dMultiPrice = double.Parse(_dtrow_multi["price"].ToString());
            iPriceType = int.Parse(_dtrow_multi["price_type"].ToString());

            // 계산기준 획득
            if (m_parms.BizMode == BizMode.BOTH)
            {
                // Sale and BOTH modes read the sale calculation setting, and purchase mode reads
                // the buy one; both default to 0.
                iCalc = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Sale", "0"));
            }
            else if (m_parms.BizMode == BizMode.SALE)
            {
                iCalc = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Sale", "0"));
            }
            else if (m_parms.BizMode == BizMode.BUY)
            {
                iCalc = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Buy", "0"));
            }

            // Setting 0 uses buyprice as the base, 1 saleprice and 2 baseprice; any other value
            // leaves the base at 0.
            switch (iCalc)
            {
                case 0:
                    dPrice = double.Parse(_dtrow["buyprice"].ToString());
                    break;

                case 1:
                    dPrice = double.Parse(_dtrow["saleprice"].ToString());
                    break;

                case 2:
                    dPrice = double.Parse(_dtrow["baseprice"].ToString());
                    break;
            }

            // price_type 0 is the tier price as stored. Type 1 adds the tier amount to the base,
            // so 1000 + 50 = 1050. Type 2 treats the tier value as a percent of the base, so 1000
            // × 15 / 100 = 150, rounded to OptPriceDecNum decimals with halves away from zero.
            // Other types give 0.
            if (iPriceType == 0)
            {
                dResult = dMultiPrice;
            }
            else if (iPriceType == 1)
            {
                dResult = dPrice + dMultiPrice;
            }
            else if (iPriceType == 2)
            {
                dResult = Math.Round(dPrice * (dMultiPrice / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
            }
            // 원단위 처리
            int iStart;
            int iOpt = 0;
            int iOptLeng = 0;

            // The rounding mode and digit count come from DB config; a value that cannot be parsed
            // leaves 0, which turns rounding off.
            if (int.TryParse(GVar.ConfigDB.GetValue("원단위처리", "0"), out iStart))
            {
                iOpt = iStart;
            }

            if (int.TryParse(GVar.ConfigDB.GetValue("원단위자리수", "0"), out iStart))
            {
                iOptLeng = iStart;
            }

            // Fixed prices (type 0) are never rounded.
            if (iPriceType != 0 && iOpt != 0)
            {
                // The rounding unit is 10 to the power of the digit count plus one, so 0 gives 10
                // and 1 gives 100. With unit 100, 1250 becomes 1300 in mode 1, 1300 in mode 2 and
                // 1200 in mode 3, and 1234 becomes 1200, 1300 and 1200.
                double dkey = Math.Pow(10, Math.Abs(iOptLeng) + 1);
                switch (iOpt)
                {
                    case 1:
                        dResult = Math.Round(dResult / dkey, MidpointRounding.AwayFromZero) * dkey;
                        break;

                    case 2:
                        dResult = Math.Ceiling(dResult / dkey) * dkey;
                        break;

                    case 3:
                        dResult = Math.Floor(dResult / dkey) * dkey;
                        break;
                }
            }
            return dResult;
        }

        /// <summary>
        /// 제조계량팩 호출시
        /// </summary>
        private static void GetProdByMakeBoxPack()
        {
            #region 변수선언
            // Looks the text up as a box-pack lot number in makeboxpacklist. When found, it
            // returns that lot's product with the lot's box pack quantity as qty.
            string _Sql;

            string _WhereSql = string.Empty;

            // 상품선택 결과를 받기 위한 변수
            bool _ReturnYn = false;
            int _ReturnRowNum = 0;

            DataTable dt = null;
            #endregion

            if (m_parms.FindText == string.Empty)
            {
                return;
            }

            _Sql = "SELECT a.pcode, a.boxpackqty";
            _Sql += " FROM makeboxpacklist AS a";
            _Sql += " WHERE";
            // The lot number must match boxpacklot exactly, after passing through GMod.CnvSQLData.
            _Sql = _Sql + " a.boxpacklot = '" + GMod.CnvSQLData(m_parms.FindText, false) + "'";
            DataTable _dt = GVar.Db.GetDataTable(_Sql, true, false);

            if(_dt == null)
            {
                return;
            }

            if (_dt.Rows.Count == 0)
            {
                return;
            }
            else
            {
                // Only the first lot row is used, even if the lot number appears more than once.
                DataRow _dr = _dt.Rows[0];

                // Placed first among the fragments, so the " AND" removal below turns it into the
                // leading WHERE condition.
                _WhereSql += " AND a.code = " + _dr["pcode"].ToString();

                // 사용불가인 값으로 해줌
                _WhereSql += " AND a.code <> 1";

                // 숨김세젇 보기 설정
                if (!m_parms.IsShowHiddenData)
                {
                    _WhereSql += " AND a.hidden = 0";
                }

                // 사업장별 지정 숨김
                if (m_bOfficeProdView)
                {
                    _WhereSql += " AND b.hidden = 0";
                }

                #region 세트상품 보기 설정방식
                // 세트상품 보기 설정방식
                if (m_bSetUseYn)
                {
                    if (m_parms.IsShowSetData == false)
                    {
                        _WhereSql += " AND a.set_yn <> 1";
                    }
                    else
                    {
                        if (m_cfgForm.GetValue("chkSetOnly", false.ToString()) == true.ToString())
                        {
                            _WhereSql += " AND a.set_yn = 1";
                        }
                    }
                }
                else
                {
                    _WhereSql += " AND a.set_yn <> 1";
                }

                // 박스상품 보기 설정방식
                if (m_bBoxUseYn == false)
                {
                    _WhereSql += " AND a.set_yn <> 2";
                }
                else
                {
                    if (m_parms.IsShowBoxData == false)
                    {
                        _WhereSql += " AND a.set_yn <> 2";
                    }
                }
                #endregion

                // No event, similar-product or make-job exclusions apply to this lookup.
                _Sql = GetSqlSelect();

                if (!string.IsNullOrEmpty(_WhereSql))
                {
                    _Sql += " WHERE" + _WhereSql.Substring(4);
                }

                // GROUP BY문이 필요한 경우 여기에 구성한다.
                _Sql += " ORDER BY a.code";

                if (searchLimitBox != null && searchLimitBox.IsChecked)
                {
                    _Sql = GVar.Db.MakeSqlLimit(_Sql, searchLimitBox.GetIntValue());
                }

                #region SQL실행
                if (dt != null)
                {
                    dt.Dispose();
                }

                dt = GVar.Db.GetDataTable(_Sql, true, false);

                if (dt != null)
                {
                    // 테이블에 qty(수량) 컬럼을 붙인다.
                    DataColumn column = new DataColumn("qty", typeof(double));
                    // qty defaults to the lot's boxpackqty, so the found row starts with the lot
                    // quantity; a lot of 5 gives qty 5.
                    column.DefaultValue = double.Parse(_dr["boxpackqty"].ToString());
                    dt.Columns.Add(column);

                    // 테이블에 bowl(박스포장단위 수량) 컬럼을 붙인다.
                    column = new DataColumn("bowl", typeof(double));
                    column.DefaultValue = 0;
                    dt.Columns.Add(column);

                    // 테이블에 box(포장단위 수량) 컬럼을 붙인다.
                    column = new DataColumn("box", typeof(double));
                    column.DefaultValue = 0;
                    dt.Columns.Add(column);

                    // 테이블에 piece(낱개 수량) 컬럼을 붙인다.
                    column = new DataColumn("piece", typeof(double));
                    column.DefaultValue = 0;
                    dt.Columns.Add(column);

                    // 테이블에 box_jqty(포장단위 주문수량) 컬럼을 붙인다.
                    column = new DataColumn("box_jqty", typeof(double));
                    column.DefaultValue = 0;
                    dt.Columns.Add(column);

                    // 테이블에 bowl_jqty(박스포장단위 주문수량) 컬럼을 붙인다.
                    column = new DataColumn("bowl_jqty", typeof(double));
                    column.DefaultValue = 0;
                    dt.Columns.Add(column);

                    // 테이블에 piece_jqty(낱개 주문수량) 컬럼을 붙인다.
                    column = new DataColumn("piece_jqty", typeof(double));
                    column.DefaultValue = 0;
                    dt.Columns.Add(column);

                    // 테이블에 jqty(주문수량) 컬럼을 붙인다.
                    column = new DataColumn("jqty", typeof(double));
                    column.DefaultValue = 0;
                    dt.Columns.Add(column);
                }

                // Needed for the Rows.Find calls below.
                GVar.Db.CreateTablePrimaryKey(dt, "code");
                #endregion

                // 한건을 표시할 경우 창을 표시하지 않고 바로 화면 선택으로 리턴 시킨다.
                if (dt.Rows.Count == 1 || _ReturnYn == true)
                {
                    if (_ReturnRowNum > dt.Rows.Count)
                    {
                        return;
                    }

                    // If the lot text also matches a barcode column, that column's rule replaces
                    // the lot quantity, and with IsQtyDefaultZero qty becomes 0. Otherwise qty
                    // stays at boxpackqty.
                    BarcodeApplyQty(dt.Rows[_ReturnRowNum], m_parms.FindText.ToUpper());
                    
                    dt.AcceptChanges();
                    string value2 = dt.Rows[_ReturnRowNum]["code"].ToString();
                    // The parent quantity for set expansion, so a lot of 5 expands a set with 2 of
                    // a component per set into 10 of that component.
                    int value3 = int.Parse(dt.Rows[_ReturnRowNum]["qty"].ToString());
                    m_ReturnTable = dt.Clone();

                    if (dt.Rows[_ReturnRowNum]["set_yn"].ToString() == "0")
                    {
                        m_ReturnTable.ImportRow(dt.Rows.Find(value2));
                    }
                    else if (dt.Rows[_ReturnRowNum]["set_yn"].ToString() == "1")
                    {
                        if (m_parms.IsProdSetMulti == true)
                        {
                            if (m_parms.IsProdSetNoSelect == true)
                            {
                                MessageBox.Show(Properties.Resources.Str03669
                                                       + "\n\n" + Properties.Resources.Str03708, Properties.Resources.Str01055);
                                m_ReturnTable = null;
                            }
                            else
                            {
                                if (!DataSelectSet(value2, value3))
                                {
                                    m_ReturnTable = null;
                                }
                            }
                        }
                        else
                        {
                            m_ReturnTable.ImportRow(dt.Rows.Find(value2));
                        }
                    }
                    else
                    {
                        if (GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                        {
                            if (m_parms.IsProdSetMulti_BoxManage2 == true)
                            {
                                if (!DataSelectSet_BoxManage2(value2, value3))
                                {
                                    m_ReturnTable = null;
                                }
                            }
                            else
                            {
                                m_ReturnTable.ImportRow(dt.Rows.Find(value2));
                            }
                        }
                        else
                        {
                            m_ReturnTable.ImportRow(dt.Rows.Find(value2));
                        }
                    }

                    m_ReturnYn = true;
                }
            }
        }

        /// <summary>
        /// UDI호출시 - 147122
        /// </summary>
        private static void GetProdByUdicode()
        {
            #region 변수선언

            // Looks the text up as a UDI label, matching the device identifier taken from it
            // against udi_di and the three piece barcodes. The chosen row always gets qty 1,
            // without BarcodeApplyQty.
            string _Sql;

            string _WhereSql = string.Empty;

            // 상품선택 결과를 받기 위한 변수
            bool _ReturnYn = false;
            int _ReturnRowNum = 0;

            DataTable dt = null;

            #endregion

            // 사용불가인 값으로 해줌
            _WhereSql += " AND a.code <> 1";

            // 숨김세젇 보기 설정
            if (!m_parms.IsShowHiddenData)
            {
                _WhereSql += " AND a.hidden = 0";
            }

            // 사업장별 지정 숨김
            if (m_bOfficeProdView)
            {
                _WhereSql += " AND b.hidden = 0";
            }

            // 판매명 기준으로 판매타입 A.GOODS_SALETYPE이 조건임.
            if (GVar.ConfigDB.AddonAllalor && m_parms.IsAllalorProdSerch && m_parms.BizMode == BizMode.SALE)
            {
                _WhereSql += " AND a.goods_saletype = 0";
            }

            #region 세트상품 보기 설정방식
            // 세트상품 보기 설정방식
            if (m_bSetUseYn)
            {
                if (m_parms.IsShowSetData == false)
                {
                    _WhereSql += " AND a.set_yn <> 1";
                }
                else
                {
                    if (m_cfgForm.GetValue("chkSetOnly", false.ToString()) == true.ToString())
                    {
                        _WhereSql += " AND a.set_yn = 1";
                    }
                }
            }
            else
            {
                _WhereSql += " AND a.set_yn <> 1";
            }

            // 박스상품 보기 설정방식
            if (m_bBoxUseYn == false)
            {
                _WhereSql += " AND a.set_yn <> 2";
            }
            else
            {
                if (m_parms.IsShowBoxData == false)
                {
                    _WhereSql += " AND a.set_yn <> 2";
                }
            }
            #endregion

            if (m_parms.Event_Nidx != -1)
            {
                _WhereSql += " AND a.code not in (";
                _WhereSql += " SELECT b.pcode ";
                _WhereSql += " FROM event_price AS a ";
                _WhereSql += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                _WhereSql += " WHERE ";
                _WhereSql += " a.nidx = " + m_parms.Event_Nidx.ToString();

                _WhereSql += " UNION ALL ";
                _WhereSql += " SELECT b.pcode ";
                _WhereSql += " FROM event_price AS a ";
                _WhereSql += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                _WhereSql += " WHERE ";
                _WhereSql += " a.nidx <> " + m_parms.Event_Nidx.ToString();
                _WhereSql += " AND a.ocode = " + m_iOcode.ToString();
                _WhereSql += " AND a.hidden = 0) ";
            }

            if (GVar.ConfigDB.AddonMarsaYn && m_parms.Similar_Pcode != -1)
            {
                _WhereSql += " AND a.code not in (";
                _WhereSql += " SELECT a.pcode FROM(";
                _WhereSql += " SELECT a.pcode_b AS pcode FROM brameza_prod_similar AS a";
                _WhereSql += " WHERE";
                _WhereSql += " a.pcode_a = " + m_parms.Similar_Pcode.ToString();
                _WhereSql += " UNION ALL";
                _WhereSql += " SELECT";
                _WhereSql += " " + m_parms.Similar_Pcode.ToString() + " AS pcode";
                _WhereSql += " FROM DUAL) AS a";
                _WhereSql += " GROUP BY a.pcode";
                _WhereSql += " ) ";
            }

            _Sql = GetSqlSelect();

            // UDI 바코드 조회하기
            string _UDI_Di = string.Empty;

            // The label is parsed only when the reader holds no identifier yet; ReadUDI is called
            // with the purchase mode and 14, and m_UDI_Di is then read back. A non-empty
            // identifier left from an earlier scan is used as it is.
            if (m_modmdeq.m_UDI_Di == string.Empty)
            {
                m_modmdeq.ReadUDI(m_parms.FindText, BizMode.BUY, 14);
            }

            _UDI_Di = GMod.CnvSQLData(m_modmdeq.m_UDI_Di, false);

            // 선택된 항목을 SQL 조건에 추가한다.
            if (m_parms.FindText.Trim() != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                // As in GetProdByBarCode, no identifier condition is added when the text is blank
                // or no setup column is selected.
                _WhereSql += " AND (";
                _WhereSql += " a.udi_di = '" + _UDI_Di + "'";
                _WhereSql += " OR a.pce_bcode1 = '" + _UDI_Di + "'";
                _WhereSql += " OR a.pce_bcode2 = '" + _UDI_Di + "'";                       
                _WhereSql += " OR a.pce_bcode3 = '" + _UDI_Di + "'";                       
                _WhereSql += " )";
            }

            if (!string.IsNullOrEmpty(_WhereSql))
            {
                _Sql += " WHERE" + _WhereSql.Substring(4);
            }

            // GROUP BY문이 필요한 경우 여기에 구성한다.
            _Sql += " ORDER BY a.code";

            if (searchLimitBox != null && searchLimitBox.IsChecked)
            {
                _Sql = GVar.Db.MakeSqlLimit(_Sql, searchLimitBox.GetIntValue());
            }

            #region SQL실행
            if (dt != null)
            {
                dt.Dispose();
            }

            dt = GVar.Db.GetDataTable(_Sql, true, false);

            if (dt != null)
            {
                DataColumn column = new DataColumn("qty", typeof(double));
                column.DefaultValue = 0;
                dt.Columns.Add(column);

                column = new DataColumn("bowl", typeof(double));
                column.DefaultValue = 0;
                dt.Columns.Add(column);

                column = new DataColumn("box", typeof(double));
                column.DefaultValue = 0;
                dt.Columns.Add(column);

                column = new DataColumn("piece", typeof(double));
                column.DefaultValue = 0;
                dt.Columns.Add(column);

                column = new DataColumn("box_jqty", typeof(double));
                column.DefaultValue = 0;
                dt.Columns.Add(column);

                column = new DataColumn("bowl_jqty", typeof(double));
                column.DefaultValue = 0;
                dt.Columns.Add(column);

                column = new DataColumn("piece_jqty", typeof(double));
                column.DefaultValue = 0;
                dt.Columns.Add(column);

                column = new DataColumn("jqty", typeof(double));
                column.DefaultValue = 0;
                dt.Columns.Add(column);
            }

            GVar.Db.CreateTablePrimaryKey(dt, "code");
            #endregion

            #region 동일 바코드 리스트 창 호출
            // With several matches, a numbered list is built for the user. If the PC option is
            // "True", no row is picked and RefreshSheet shows the list instead.
            if (dt.Rows.Count > 1)
            {
                string _sValue = string.Format(Properties.Resources.Str03704, m_parms.FindText) + "\n\n";

                _sValue += "------------------------------------------\n";
                _sValue += Properties.Resources.Str03707 + "\n";
                _sValue += "------------------------------------------\n";

                int cnt = 1;
                foreach (DataRow dr2 in dt.Rows)
                {
                    string _tempName = dr2["name"].ToString();

                    if(dr2["norm"].ToString() != string.Empty)
                    {
                        _tempName = _tempName + "(" + dr2["norm"].ToString() + ")";
                    }

                    _sValue = _sValue + cnt.ToString() + ". (" + dr2["code1"].ToString() + ") (" + dr2["code2"].ToString()
                        + ") " + _tempName + "\n";
                    cnt++;
                }

                string _sReturnRowNum = "";

                if (GVar.ConfigPC.GetValue("동일바코드상품검색창", "False") == "True")
                {
                    _sReturnRowNum = "";
                }
                else
                {
                    _sReturnRowNum = InputBox.Show((MainWindow)Application.Current.MainWindow, _sValue, "", "");
                }
                
                int iReturnRowNum = 0;
                _ReturnYn = int.TryParse(_sReturnRowNum, out iReturnRowNum);

                if (_ReturnYn)
                {
                    _ReturnRowNum = iReturnRowNum - 1;
                }
            }
            #endregion

            #region 행글여부
            if (dt.Rows.Count == 1 || _ReturnYn == true)
            {
                if (_ReturnRowNum < 0 || _ReturnRowNum >= dt.Rows.Count)
                {
                    return;
                }

                dt.AcceptChanges();
                string value2 = dt.Rows[_ReturnRowNum]["code"].ToString();
                // qty is fixed at 1 for UDI scans, so set components get child_qty × 1.
                // IsQtyDefaultZero is not applied on this path.
                int value3 = 1;
                dt.Rows[_ReturnRowNum]["qty"] = value3;
                m_ReturnTable = dt.Clone();

                if (dt.Rows[_ReturnRowNum]["set_yn"].ToString() == "0")
                {
                    m_ReturnTable.ImportRow(dt.Rows.Find(value2));
                }
                else if (dt.Rows[_ReturnRowNum]["set_yn"].ToString() == "1")
                {
                    if (m_parms.IsProdSetMulti == true)
                    {
                        if (m_parms.IsProdSetNoSelect == true)
                        {
                            MessageBox.Show(Properties.Resources.Str03669
                                                   + "\n\n" + Properties.Resources.Str03708, Properties.Resources.Str01055);
                            m_ReturnTable = null;
                        }
                        else
                        {
                            if (!DataSelectSet(value2, value3))
                            {
                                m_ReturnTable = null;
                            }
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(dt.Rows.Find(value2));
                    }
                }
                else
                {
                    if (GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                    {
                        if (m_parms.IsProdSetMulti_BoxManage2 == true)
                        {
                            if (!DataSelectSet_BoxManage2(value2, value3))
                            {
                                m_ReturnTable = null;
                            }
                        }
                        else
                        {
                            m_ReturnTable.ImportRow(dt.Rows.Find(value2));
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(dt.Rows.Find(value2));
                    }
                }

                m_ReturnYn = true;
            }
            #endregion
        }

        /// <summary>
        /// FindBarCodeText
        /// </summary>
        /// <param name="target"></param>
        /// <param name="position"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool FindBarCodeText(string target, int position, string data)
        {
            // Tells whether a stored barcode matches the search text, using the operator saved for
            // the column at that position. Positions index this list: 0-2 are piece, 3-5 box and
            // 6-8 bowl columns, and bowl positions count only when bowls are in use.
            List<string> list = new List<string>();
            list.Add("pce_bcode1");
            list.Add("pce_bcode2");
            list.Add("pce_bcode3");
            list.Add("box_bcode1");
            list.Add("box_bcode2");
            list.Add("box_bcode3");
            if(GVar.IsBowlUse)
            {
                list.Add("bowl_bcode1");
                list.Add("bowl_bcode2");
                list.Add("bowl_bcode3");
            }

            // An empty stored barcode never matches, and a position past the list, such as 6
            // without bowl use, returns false.
            if (!string.IsNullOrEmpty(target) && list.Count > position)
            {
                int _val = 0;
                int _value = 0;

                // The key has the same form as in GetProdByBarCode, where the column names already
                // carry the "a." prefix.
                var op = GMod.GetUserConfig("ProductFindWindow_FindSetup", 1).GetValue("a." + list[position] + "_findop", "");

                if (op.Equals("*s*"))
                {
                    if (target.Contains(data))
                    {
                        return true;
                    }
                }
                else if (op.Equals("s*"))
                {
                    // Starts-with: the head of the stored value, as long as the text, must contain
                    // the text. "8801234" against "8801" compares "8801" and matches; a stored
                    // value shorter than the text cannot match.
                    if (target.Length < data.Length) _value = target.Length;
                    else _value = data.Length;

                    if (target.Substring(0, _value).Contains(data))
                    {
                        return true;
                    }
                }
                else if (op.Equals("*s"))
                {
                    // Ends-with: the tail of the stored value, as long as the text, is tested.
                    // "ABC123" against "123" takes the part from index 3 and matches. Clamping to
                    // 0 keeps Substring in range when the text is longer than the stored value.
                    _val = target.Length - data.Length;

                    if (_val < 0)
                        _val = 0;

                    if (target.Length < data.Length) _value = target.Length;
                    else _value = data.Length;

                    if (target.Substring(_val, _value).Contains(data))
                    {
                        return true;
                    }
                }
                else
                {
                    // An empty operator, "=" or any other value means exact equality.
                    // BarcodeApplyQty upper-cases both sides first, so its matches ignore letter
                    // case.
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
