/*
 * Resolves a typed or scanned search text to product rows for a quick product lookup. All
 * intermediate results live in static fields, so calls must not overlap. GetProdFindTable clears
 * the shared flags and loads settings and parameters through SetEnvironment. It then tries the
 * specialised lookups (made box-pack lot, UDI code, barcode) before the general search in
 * RefreshSheet. Each lookup appends ' AND ...' filters to the SELECT from GetSqlSelect and adds
 * working quantity columns; a chosen product, or its set components from DataSelectSet or
 * DataSelectSet_BoxManage2, goes into m_ReturnTable and m_ReturnYn is set so later steps skip.
 * Callers read the returned table together with m_ReturnYn, m_CancelYn, m_SelectEmptyYn and
 * m_SelectEmptyReturnTable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MjLib;
using System.Data;

namespace J3Main.BaseClasses
{
    public static class ModProdFindInformal_Quick
    {
        /// <summary>
        /// Search parameters for the current call. SetEnvironment sets them and GetSqlSelect can
        /// replace them, and every query builder here reads them, so they must be assigned before
        /// GetSqlSelect runs with a null argument.
        /// </summary>
        static ProductInformalFindWindow_Quick.Params m_parms;

        /// <summary>
        /// Holds the searchable columns registered in SetEnvironment. Its SelCount gates every
        /// text-based filter, and its GetSQL builds RefreshSheet's match clause.
        /// </summary>
        static MjWpfForms.FindSetupWindow m_FindSetupWindow;
        /// <summary>
        /// User configuration of the quick find form. It also supplies the id of the nested
        /// find-setup configuration, the set-only and space-ignore options, and the category
        /// preset.
        /// </summary>
        public static IConfigManager m_cfgForm;

        /// <summary>
        /// Rebuilt on each SetEnvironment call; when checked, its number caps the rows each query
        /// returns through MakeSqlLimit.
        /// </summary>
        static J3Main.UserControls.SearchLimitBox searchLimitBox = null;

        /// <summary>
        /// Result under construction. Null means nothing is resolved yet or a set expansion failed;
        /// after a pick it holds one product or its set components; after RefreshSheet it holds the
        /// whole candidate list. Lookups that run later test it for null to learn whether an
        /// earlier one found something.
        /// </summary>
        static System.Data.DataTable m_ReturnTable;

        /// <summary>
        /// Copies of the product-set and box-management add-on switches, refreshed on each call;
        /// they decide whether set_yn values 1 and 2 may appear in results.
        /// </summary>
        static bool m_bSetUseYn;
        static bool m_bBoxUseYn;

        /// <summary>
        /// Restriction switches read in SetEnvironment: customer-mapped products, customer-mapped
        /// categories, office-mapped products (office hidden flag) and office-mapped categories.
        /// GetSqlSelect and the WHERE builders consult them.
        /// </summary>
        static bool m_bCustProdView = false;
        static bool m_bCustPCategoryView = false;
        static bool m_bOfficeProdView = false;
        static bool m_bOfficePCategoryView = false;
        /// <summary>
        /// Office whose product_d rows are joined: the parameters' Ocode when it is positive,
        /// otherwise the logged-in user's office.
        /// </summary>
        static int m_iOcode = 0;

        /// <summary>
        /// 상품찾기결과 리턴값(true : 처리됨, false : 처리안됨)
        /// </summary>
        public static bool m_ReturnYn = false;

        /// <summary>
        /// 빈문구 selectYn true
        /// </summary>
        public static bool m_SelectEmptyYn = false;

        /// <summary>
        /// 빈문구 테이블
        /// </summary>
        public static System.Data.DataTable m_SelectEmptyReturnTable = null;

        /// <summary>
        /// 검색,찾기 윈도우에서 취소했을경우 jtext 하나도 지우지 않고 원상태 유지
        /// </summary>
        public static bool m_CancelYn = false;
        /// <summary>
        /// Copy of the parameters' POS flag; RefreshSheet uses it to hide products marked as not
        /// searchable at POS.
        /// </summary>
        static bool m_bPOS_YN = false;

        /// <summary>
        /// 임플란트 모듈 적용을 위한 변수 선언
        /// </summary>
        public static ModRenlevik m_modmdeq = null;

        /// <summary>
        /// Tag for set expansions. It is reset to 0 before a barcode pick and increased by each
        /// DataSelectSet call, so the component rows of the first expansion after a reset carry
        /// set_cnt 1.
        /// </summary>
        static int m_iSet_Cnt = 0;

        /// <summary>
        /// 상품 빠른찾기
        /// </summary>
        /// <param name="_parms">상품검색 파라미터</param>
        /// <returns></returns>
        public static System.Data.DataTable GetProdFindTable(object _parms)
        {
            // Every output flag is static and would otherwise carry the previous call's outcome
            // into this one, so all of them are cleared first. The later lookups test
            // m_ReturnTable for null to decide whether to run.
            m_ReturnTable = null;
            m_ReturnYn = false;
            m_CancelYn = false;
            m_SelectEmptyYn = false;

            // The UDI lookup below dereferences m_modmdeq, and it runs only under this same add-on
            // flag, so the instance is set whenever that lookup needs it.
            if (GVar.ConfigDB.AddonRenlevik == true)
            {
                m_modmdeq = ModRenlevik.Instance;
            }

            // Must run before any lookup: it assigns m_parms, m_iOcode, the view flags and the
            // find-setup columns that every query builder reads.
            SetEnvironment(_parms);             //form 환경 불러오기


            // With this add-on the text is first tried as a made box-pack lot number, and the
            // barcode search runs only if that lookup left m_ReturnTable null.
            if (GVar.ConfigDB.AddonBritetiaCST)
            {
                if (m_parms.FindText != string.Empty)
                {
                    GetProdByMakeBoxPack();         //만들팩호수로 조회
                }

                // A DB configuration flag can switch barcode-first lookup off. Clearing
                // IsGetByBarCode on the shared parameters then leaves only the general search in
                // RefreshSheet.
                if (m_parms.IsGetByBarCode == true && bool.Parse(GVar.ConfigDB.GetValue("바코드우선순위검색무시", "False")) == true)
                {
                    m_parms.IsGetByBarCode = false;
                }

                if (m_parms.IsGetByBarCode == true && m_parms.FindText != string.Empty && m_ReturnTable == null)
                {
                    GetProdByBarCode();             //바코드에 의한 제품가져오기
                }
            }
            else
            {
                // UDI parsing is tried only for texts longer than 16 characters that start with
                // '01', '(01)', '+' or '=/'; the length test also keeps the Substring calls in
                // range. For example a 20-character text beginning with '(01)' qualifies, while
                // the 5-character '01234' does not.
                if (GVar.ConfigDB.AddonRenlevik == true && m_parms.FindText != string.Empty && m_parms.FindText.Length > 16)
                {
                    if (m_parms.FindText.Substring(0, 2).Equals("01") == true || m_parms.FindText.Substring(0, 4).Equals("(01)") == true ||
                        m_parms.FindText.Substring(0, 1).Equals("+") == true || m_parms.FindText.Substring(0, 2).Equals("=/") == true)
                    {
                        GetProdByUdicode();             //임플란트 제품을 UDI코드로 조회하기
                    }
                }

                if (m_parms.IsGetByBarCode == true && bool.Parse(GVar.ConfigDB.GetValue("바코드우선순위검색무시", "False")) == true)
                {
                    m_parms.IsGetByBarCode = false;
                }

                // In this branch the barcode search does not test m_ReturnTable, so it runs even
                // after a UDI match. It replaces m_ReturnTable only when it picks a product or its
                // POS selection dialog is cancelled.
                if (m_parms.IsGetByBarCode == true && m_parms.FindText != string.Empty)
                {
                    GetProdByBarCode();             //바코드에 의한 제품가져오기
                }
            }

            // With this add-on and the POS restriction, a text that no specialised lookup resolved
            // ends the search here. The message is shown, m_ReturnYn is set and null is returned,
            // so the general search does not run.
            if (GVar.ConfigDB.AddonToolSmart == true && GVar.Auth.PosLimitFuntion == true && m_ReturnTable == null)
            {
                MsgBox.ShowInformation(Properties.Resources.Str03672, GMod.GetApplicationProductName());
                m_ReturnYn = true;
                return null;
            }

            // RefreshSheet returns at once if a lookup above already set m_ReturnYn. Otherwise it
            // either picks a single match automatically or leaves the full candidate list in
            // m_ReturnTable.
            m_bPOS_YN = m_parms.IsPosYn;
            RefreshSheet();

            // The prompts below fire only when text was entered and the general search returned an
            // empty list rather than null, which means no product matched.
            if (GVar.License.bWelrarioAgencyYn == true)
            {
                if (m_parms.FindText != string.Empty && m_ReturnTable != null && m_ReturnTable.Rows.Count == 0)
                {
                    MessageBoxResult msgResult = 
                        MsgBox.ShowYesNo(
                            string.Format(Properties.Resources.Str03664 + "\n\n" + Properties.Resources.Str03702, m_parms.FindText, Properties.Resources.Str01433), Properties.Resources.Str03703, true);

                    // Yes asks the caller to add the product and, when the placeholder product
                    // exists, prepares a row named after the text in m_SelectEmptyReturnTable. No
                    // marks the search as cancelled. m_FindResultReturnYn is set whatever the
                    // answer.
                    if (msgResult == MessageBoxResult.Yes)
                    {
                        m_parms.m_FindResultReturn = FindWindowParamsBase.FindResult.SHOW_PRODADDNEW;
                        if (DataSelectEmpty() == true)
                        {
                            m_SelectEmptyYn = true;
                        }
                    }
                    else if (msgResult == MessageBoxResult.No)
                    {
                        m_ReturnYn = true;
                        m_CancelYn = true;
                    }

                    m_parms.m_FindResultReturnYn = true;
                }
            }
            else
            {
                // Outside that licence, offering to add a product also needs IsAllowProdAddNew.
                // Yes requests the full new-product form (SHOW_ADDNEW), No requests the
                // placeholder row (SHOW_PRODADDNEW), and any other answer counts as a cancel.
                if (m_parms.FindText != string.Empty && m_ReturnTable != null && m_ReturnTable.Rows.Count == 0 && m_parms.IsAllowProdAddNew == true)
                {
                    MessageBoxResult msgResult = MsgBox.ShowYesNoCancel(
                        string.Format(Properties.Resources.Str03664 + "\n\n" + Properties.Resources.Str03701, m_parms.FindText, Properties.Resources.Str01433), Properties.Resources.Str03703);

                    if (msgResult == MessageBoxResult.Yes)
                    {
                        m_parms.m_FindResultReturn = FindWindowParamsBase.FindResult.SHOW_ADDNEW;
                    }
                    else if (msgResult == MessageBoxResult.No)
                    {
                        m_parms.m_FindResultReturn = FindWindowParamsBase.FindResult.SHOW_PRODADDNEW;
                        if (DataSelectEmpty() == true)
                        {
                            m_SelectEmptyYn = true;
                        }
                    }
                    else
                    {
                        m_ReturnYn = true;
                        m_CancelYn = true;
                    }
                    m_parms.m_FindResultReturnYn = true;

                }
                else if (m_parms.FindText != string.Empty && m_ReturnTable != null && m_ReturnTable.Rows.Count == 0 && m_parms.IsPosYn == true)
                {
                    //POS에서는 미등록품목 없음처리
                    MsgBox.ShowInformation(Properties.Resources.Str14258, GMod.GetApplicationProductName());
                    // At POS without add-new permission, an unmatched text is reported and then
                    // handled exactly like a cancelled search.
                    m_ReturnYn = true;
                    m_CancelYn = true;
                    m_parms.m_FindResultReturnYn = true;
                }
            }


            // The result may be null (nothing picked, a cancel, or a failed set expansion). It may
            // also be a table of the picked product or its set components, or RefreshSheet's
            // candidate list, which can be empty after the prompts above.
            return m_ReturnTable;
        }

        /// <summary>
        /// 빈문구 데이터 insert
        /// </summary>
        /// <returns></returns>
        static bool DataSelectEmpty()
        {
            // Loads the product with code 1 for the chosen office, joined to its office detail,
            // category and tax-name rows. This is the placeholder that every other query here
            // excludes with 'a.code <> 1'.
            string sql = string.Empty;
            sql = "SELECT  a.*, b.*, c.* , d.comp_name as cust_buy_name, 0 as qty, 0 as jqty, h.name as tax_name, '' as maker_code_name, '0' as lastyn  FROM product_m as a ";
            sql += " INNER JOIN product_d as b ON a.code = b.pcode ";
            sql += " INNER JOIN product_category as c on a.prod_cate_code = c.code ";
            sql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as h on a.tax_yn = h.code and h.cate_code = 4" + GMod.GetTransWhr("h");            
            sql += " LEFT JOIN customers as d on b.cust_buy_code_d = d.code ";

            // The WHERE clause is written out directly, without the ' AND' prefix trimming used
            // elsewhere, because this query has a fixed first condition.
            string whr = string.Empty;
            whr += " WHERE a.code = 1";
            if (m_parms.Ocode > 0)
            {
                whr += " AND b.ocode = " + m_parms.Ocode.ToString();
            }
            else
            {
                whr += " AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }

            m_SelectEmptyReturnTable = GVar.Db.GetDataTable(sql + whr, true);

            // 일치하는 데이터가 없을경우
            if (m_SelectEmptyReturnTable.Rows.Count == 0)
            {
                // If the office has no placeholder row, the message is shown and false is
                // returned, so GetProdFindTable leaves m_SelectEmptyYn false.
                System.Windows.MessageBox.Show(Properties.Resources.Str03671, Properties.Resources.Str01055);
                return false;
            }

            // Only the first row is prepared. qty becomes 1 unless the caller asked for zero (the
            // SELECT already gives 0), and name becomes the typed text, so the placeholder carries
            // what the user entered.
            System.Data.DataRow rowTemp = m_SelectEmptyReturnTable.Rows[0];
            if (m_parms.IsQtyDefaultZero == false)
            {
                rowTemp["qty"] = 1;
            }
            rowTemp["name"] = m_parms.FindText.ToString();
            // AcceptChanges turns the edits into the row's original values, so the caller receives
            // an unchanged row rather than a modified one.
            m_SelectEmptyReturnTable.AcceptChanges();

            return true;

        }

        /// <summary>
        /// Form 환경 불러오기
        /// </summary>
        private static void SetEnvironment(object _parms)
        {
            // Configuration is reloaded on every call. The find-setup window uses a nested
            // configuration whose id is the form's id plus '_FindSetup'; the column choices and
            // operators are kept there.
            m_cfgForm = GMod.GetUserConfig("ProductInformalFindWindow_Quick", 1);
            m_FindSetupWindow = new MjWpfForms.FindSetupWindow(
                GVar.Db.DataBaseKind,
                GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));

            m_bSetUseYn = GVar.ConfigDB.AddonProductSet;
            m_bBoxUseYn = GVar.ConfigDB.AddonBoxManage2;

            // The four restriction switches are reread here, which overwrites anything set earlier
            // through the boolean SetEnvironment overload.
            m_bCustProdView = bool.Parse(GVar.ConfigDB.GetValue("거래처별지정상품만검색", "False"));
            m_bCustPCategoryView = bool.Parse(GVar.ConfigDB.GetValue("거래처별지정상품소분류만검색", "False"));
            m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));
            m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));

            // A fresh limit box is configured from the form settings. Only its checked state and
            // its value are used, in the queries' MakeSqlLimit step.
            searchLimitBox = new J3Main.UserControls.SearchLimitBox();
            searchLimitBox.Name = "searchLimitBox";
            searchLimitBox.Setting(m_cfgForm);

            // A null argument yields default parameters with empty find text. Any non-null
            // argument must be a ProductInformalFindWindow_Quick.Params, or the cast throws.
            if (_parms == null)
            {
                m_parms = new ProductInformalFindWindow_Quick.Params("");
            }
            else
            {
                m_parms = (ProductInformalFindWindow_Quick.Params)_parms;
            }

            // The same office rule also drives GetSqlSelect's product_d join: a positive Ocode
            // wins, otherwise the logged-in user's office is used. For example Ocode 0 with login
            // office 3 gives m_iOcode 3.
            if (m_parms.Ocode > 0)
            {
                m_iOcode = m_parms.Ocode;
            }
            else
            {
                m_iOcode = GVar.LoginUser.OfficeCode;
            }

            // Codes and barcodes are registered with exact matching, while name, norm and remarks
            // use LIKE. These registrations are the columns GetSQL in RefreshSheet searches over.
            m_FindSetupWindow.AddA("a.code1", Properties.Resources.Str00081, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.code2", Properties.Resources.Str00085, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);

            m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00086, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.norm", Properties.Resources.Str00083, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
                       
            m_FindSetupWindow.AddA("d.comp_name", Properties.Resources.Str02915, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);

            m_FindSetupWindow.AddA("a.pce_bcode1", Properties.Resources.Str02921, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.pce_bcode2", Properties.Resources.Str01344, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.pce_bcode3", Properties.Resources.Str01345, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);

            m_FindSetupWindow.AddA("a.box_bcode1", Properties.Resources.Str01346, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.box_bcode2", Properties.Resources.Str01347, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.box_bcode3", Properties.Resources.Str01348, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);

            // Bowl barcode columns become search fields only when bowl units are in use.
            if (GVar.IsBowlUse == true)
            {
                m_FindSetupWindow.AddA("a.bowl_bcode1", Properties.Resources.Str02957, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
                m_FindSetupWindow.AddA("a.bowl_bcode2", Properties.Resources.Str02958, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
                m_FindSetupWindow.AddA("a.bowl_bcode3", Properties.Resources.Str02960, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
            }

            // Ten user-defined columns are always registered. Each is labelled with its configured
            // name or, without one, with a default resource text followed by its number; the
            // fourth unnamed field gets that text plus '4'.
            for (int i = 1; i <= 10; i++)
            {
                string sTemp = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "");

                if (sTemp != string.Empty)
                {
                    m_FindSetupWindow.AddA("a.user_define" + i.ToString(), sTemp, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
                }
                else
                {
                    m_FindSetupWindow.AddA("a.user_define" + i.ToString(), Properties.Resources.Str01794 + i.ToString(), MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
                }
            }

            // Runs last, after every column is registered, so that the user's previous column
            // selections and operators are restored onto the full set.
            m_FindSetupWindow.LoadRecentSetting();
        }

        /// <summary>
        /// 바코드에 의한 상품가져오기
        /// </summary>
        private static void GetProdByBarCode()
        {
            // bChk and iSelectRow record a choice made among several barcode matches. With exactly
            // one match they stay false and 0, and row 0 is used.
            string sql;
            string whr = string.Empty;

            bool bChk = false;
            int iSelectRow = 0;
            System.Data.DataTable dt = null;

            // Each condition starts with ' AND' so conditions can be appended in any combination;
            // the leading four characters are cut off when the WHERE clause is assembled below.
            // The placeholder product 1 is always excluded.
            whr += " AND a.code <> 1";

            if (m_parms.IsShowHiddenData == false)
            {
                whr += " AND a.hidden = 0";
            }

            // b.hidden is the office-level flag from product_d; it is applied only when searching
            // office-assigned products.
            if (m_bOfficeProdView == true)
            {
                //사업장별지정상품만 검색인 경우에만...
                whr += " AND b.hidden = 0";
            }

            if (GVar.ConfigDB.AddonAllalor == true && m_parms.IsAllalorProdSerch == true && m_parms.BizMode == BizMode.SALE)
            {
                whr += " AND a.goods_saletype = 0";     // 상품판매유형 : 판매만...
            }

            // set_yn 1 rows are allowed only when the set add-on is on and the caller shows sets;
            // the form's set-only option then narrows the result to set_yn 1. set_yn 2 rows need
            // the box add-on and IsShowBoxData; otherwise they are excluded.
            if (m_bSetUseYn == true)
            {
                if (m_parms.IsShowSetData == false)
                {
                    whr += " AND a.set_yn <> 1";
                }

                else
                {
                    if (m_cfgForm.GetValue("chkSetOnly", false.ToString()) == true.ToString())
                    {
                        whr += " AND a.set_yn = 1";
                    }
                }
            }
            else
            {
                whr += " AND a.set_yn <> 1";
            }

            if (m_bBoxUseYn == false)
            {
                whr += " AND a.set_yn <> 2";
            }
            else if (m_parms.IsShowBoxData == false)
            {
                whr += " AND a.set_yn <> 2";
            }

            // Excludes products already linked to event Event_Nidx in this office's unhidden event
            // rows; an Event_Nidx of -1 adds no filter. The subquery's own aliases a and b shadow
            // the outer ones only inside the parentheses.
            if (m_parms.Event_Nidx != -1)
            {
                whr += " AND a.code not in (";
                whr += " SELECT b.pcode ";
                whr += " FROM event_price AS a ";
                whr += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                whr += " WHERE ";
                whr += " a.nidx = " + m_parms.Event_Nidx.ToString();
                whr += " AND a.ocode = " + m_iOcode.ToString();
                whr += " AND a.hidden = 0) ";
            }

            // Excludes the product Similar_Pcode and every product registered as similar to it.
            // UNION ALL with FROM DUAL adds the product's own code, and GROUP BY removes repeats.
            if (GVar.ConfigDB.AddonMarsaYn == true && m_parms.Similar_Pcode != -1)
            {
                whr += " AND a.code not in (";
                whr += " SELECT a.pcode FROM(";
                whr += " SELECT a.pcode_b AS pcode FROM brameza_prod_similar AS a";
                whr += " WHERE";
                whr += " a.pcode_a = " + m_parms.Similar_Pcode.ToString();
                whr += " UNION ALL";
                whr += " SELECT";
                whr += " " + m_parms.Similar_Pcode.ToString() + " AS pcode";
                whr += " FROM DUAL) AS a";
                whr += " GROUP BY a.pcode";
                whr += " ) ";
            }

            // The SELECT and joins come from GetSqlSelect, which reads the m_parms and m_iOcode
            // already set; the filters built here are appended after it.
            sql = GetSqlSelect(null, -1, false);

            // Barcode matching applies only when text was entered and the find-setup window has at
            // least one selected column. Otherwise the query returns every product that passes the
            // other filters.
            if (m_parms.FindText != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                
                System.Collections.Generic.List<string> selectList = new System.Collections.Generic.List<string>();
                selectList.Add("a.pce_bcode1");
                selectList.Add("a.pce_bcode2");
                selectList.Add("a.pce_bcode3");
                selectList.Add("a.box_bcode1");
                selectList.Add("a.box_bcode2");
                selectList.Add("a.box_bcode3");
                if (GVar.IsBowlUse == true)
                {
                    selectList.Add("a.bowl_bcode1");
                    selectList.Add("a.bowl_bcode2");
                    selectList.Add("a.bowl_bcode3");
                }


                // A barcode column is searched when its '_findsel' entry in the quick find-setup
                // configuration is empty or 'True', so columns that were never configured are
                // searched by default.
                System.Collections.Generic.List<string> executeList = new System.Collections.Generic.List<string>();
                for (int i = 0; i < selectList.Count; i++)
                {
                    string strTemp = GMod.GetUserConfig("ProductInformalFindWindow_Quick_FindSetup", 1).GetValue(selectList[i] + "_findsel", "");
                    if (string.IsNullOrEmpty(strTemp) == true || strTemp.Equals(true.ToString()))
                    {
                        executeList.Add(selectList[i]);
                    }
                }

                if (executeList.Count > 0)
                {
                    whr += " AND (";

                    for (int i = 0; i < executeList.Count; i++)
                    {
                        if (i > 0)
                        {
                            whr += " OR ";
                        }

                        whr += executeList[i];
                        // The match operator is read from the ProductFindWindow_FindSetup
                        // configuration. '*s*' gives a contains LIKE, 's*' a prefix LIKE and '*s'
                        // a suffix LIKE; anything else, including empty, gives equality. For
                        // example the text ' 8801 ' with 's*' on a.pce_bcode1 becomes a.pce_bcode1
                        // LIKE '8801%' after trimming.
                        string data = GMod.GetUserConfig("ProductFindWindow_FindSetup", 1).GetValue(executeList[i] + "_findop", "");
                        if (string.IsNullOrEmpty(data))
                        {
                            whr += " = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        }
                        else if (data.Equals("*s*"))
                        {
                            whr += " LIKE '%" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "%'";
                        }
                        else if (data.Equals("s*"))
                        {
                            whr += " LIKE '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "%'";
                        }
                        else if (data.Equals("*s"))
                        {
                            whr += " LIKE '%" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        }
                        else
                        {
                            whr += " = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        }
                    }

                    whr += ")";
                }
                else if (GVar.IsBowlUse == false)
                {
                    // Reached when every barcode column was deselected. A fixed equality list over
                    // the three piece and three box barcodes is used instead, widened to codes 4
                    // to 20 of each kind when the Allalor add-on is on.
                    whr += " AND ( a.pce_bcode1 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    whr += " OR a.pce_bcode2 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    whr += " OR a.pce_bcode3 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    whr += " OR a.box_bcode1 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    whr += " OR a.box_bcode2 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    whr += " OR a.box_bcode3 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";

                    if (GVar.ConfigDB.AddonAllalor == true)
                    {
                        whr += " OR a.pce_bcode4 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode5 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode6 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode7 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode8 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode9 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode10 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode11 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode12 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode13 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode14 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode15 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode16 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode17 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode18 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode19 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode20 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode4 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode5 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode6 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode7 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode8 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode9 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode10 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode11 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode12 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode13 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode14 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode15 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode16 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode17 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode18 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode19 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode20 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    }

                    whr += ")";
                }
                else
                {
                    // The same fallback with bowl barcodes added, again extended to codes 4 to 20
                    // of all three kinds under the Allalor add-on.
                    whr += " AND ( a.pce_bcode1 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    whr += " OR a.pce_bcode2 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    whr += " OR a.pce_bcode3 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    whr += " OR a.box_bcode1 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    whr += " OR a.box_bcode2 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    whr += " OR a.box_bcode3 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    whr += " OR a.bowl_bcode1 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    whr += " OR a.bowl_bcode2 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    whr += " OR a.bowl_bcode3 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";

                    if (GVar.ConfigDB.AddonAllalor == true)
                    {
                        whr += " OR a.pce_bcode4 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode5 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode6 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode7 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode8 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode9 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode10 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode11 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode12 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode13 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode14 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode15 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode16 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode17 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode18 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode19 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.pce_bcode20 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode4 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode5 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode6 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode7 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode8 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode9 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode10 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode11 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode12 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode13 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode14 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode15 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode16 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode17 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode18 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode19 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.box_bcode20 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.bowl_bcode4 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.bowl_bcode5 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.bowl_bcode6 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.bowl_bcode7 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.bowl_bcode8 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.bowl_bcode9 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.bowl_bcode10 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.bowl_bcode11 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.bowl_bcode12 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.bowl_bcode13 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.bowl_bcode14 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.bowl_bcode15 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.bowl_bcode16 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.bowl_bcode17 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.bowl_bcode18 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.bowl_bcode19 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        whr += " OR a.bowl_bcode20 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                    }

                    whr += ")";
                }
            }


            // In buying mode, when the PC option is on, a customer is given and buy-customer
            // details are visible, only products whose main purchase customer is that customer
            // remain.
            if (m_parms.BizMode == BizMode.BUY && bool.Parse(GVar.ConfigPC.GetValue("주매입처상품만검색", "False")) == true && m_parms.Ccode != 0 && GVar.Auth.IsVisibleCustBuyInfo == true)
            {
                whr += string.Format(" AND a.cust_buy_code = {0}", m_parms.Ccode);
            }


            // Cuts off the first ' AND' (four characters) so the clause reads correctly: ' AND
            // a.code <> 1 AND a.hidden = 0' becomes ' WHERE a.code <> 1 AND a.hidden = 0'.
            if (string.IsNullOrEmpty(whr) == false)
            {
                sql = sql + " WHERE" + whr.Substring(4);
            }

            // The sort order comes from the general product find window's setting. 0 sorts by
            // code1, 1 by name, 2 by code2, and 3 by the latest office-detail update first; any
            // other number leaves the rows unsorted, and a non-numeric value makes int.Parse
            // throw.
            int iSortType = int.Parse(GMod.GetUserConfig("ProductFindWindow", 1).GetValue("정렬기준", "0"));
            if (iSortType == 0)
            {
                sql += " ORDER BY a.code1, a.name, a.norm ";
            }
            else if (iSortType == 1)
            {
                sql += " ORDER BY a.name, a.norm, a.code1 ";
            }
            else if (iSortType == 2)
            {
                sql += " ORDER BY a.code2, a.name, a.norm ";
            }
            else if (iSortType == 3)
            {
                sql += " ORDER BY b.data_updated DESC, a.code1, a.name, a.norm ";
            }

            if (searchLimitBox != null && searchLimitBox.IsChecked == true)
            {
                sql = GVar.Db.MakeSqlLimit(sql, searchLimitBox.GetIntValue());
            }

            if (dt != null)
            {
                dt.Dispose();
            }
            // The working columns are added after the query, so every fetched row receives the
            // default 0. BarcodeApplyQty relies on a qty of 0 to know it should derive a quantity.
            dt = GVar.Db.GetDataTable(sql, true);
            if (dt != null)
            {
                System.Data.DataColumn newCol = new System.Data.DataColumn("qty", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);

                newCol = new System.Data.DataColumn("bowl", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);
                newCol = new System.Data.DataColumn("box", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);
                newCol = new System.Data.DataColumn("piece", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);

                newCol = new System.Data.DataColumn("box_jqty", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);
                newCol = new System.Data.DataColumn("bowl_jqty", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);
                newCol = new System.Data.DataColumn("piece_jqty", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);
                System.Data.DataColumn newCol2 = new System.Data.DataColumn("jqty", typeof(double));
                newCol2.DefaultValue = 0;
                dt.Columns.Add(newCol2);
            }
            // The primary key on code is what lets dt.Rows.Find(sCode) locate the chosen row
            // below.
            GVar.Db.CreateTablePrimaryKey(dt, new string[] { "code" });

            // Several products can share one barcode, so the user picks one. With the PC
            // same-barcode option set to 'True', no pick is made and the general search list
            // appears later. At POS a selection dialog is used; elsewhere a numbered list is shown
            // in an input box.
            if (dt.Rows.Count > 1)
            {
                string selText = "";
                int intValue = 0;
                if(GVar.ConfigPC.GetValue("동일바코드상품검색창","False" )=="True")
                {
                    selText = "";
                }
                else if (m_parms.IsPosYn == true)
                {
                    // The dialog's row index becomes a 1-based number to match the input-box
                    // convention and is converted back below. Cancelling stores null and sets
                    // m_ReturnYn, so GetProdFindTable skips the general search and returns null.
                    SameBarcodeProdSelectDialog dialog = new SameBarcodeProdSelectDialog(m_parms.FindText, dt);
                    bool? result = dialog.ShowDialog();
                    if (result == true)
                    {
                        selText = (dt.Rows.IndexOf(dialog.SelectionRow) + 1).ToString();
                    }
                    else
                    {
                        m_ReturnTable = null;
                        m_ReturnYn = true;
                    }
                }
                else
                {
                    // Each line reads '<n>. (code1) (code2) name(norm)', numbered from 1 in table
                    // order; the user answers with a number.
                    string strMsg = string.Format(J3Main.Properties.Resources.Str03704, m_parms.FindText) + "\n\n";
                    strMsg += "------------------------------------------\n";
                    strMsg += J3Main.Properties.Resources.Str03707 + "\n";
                    strMsg += "------------------------------------------\n";

                    int iCount = 1;
                    string strProdName = string.Empty;
                    foreach (System.Data.DataRow dr in dt.Rows)
                    {
                        strProdName = dr["name"].ToString();
                        if (dr["norm"].ToString() != string.Empty)
                        {
                            strProdName += "(" + dr["norm"].ToString() + ")";
                        }

                        strMsg += iCount.ToString() + ". (" + dr["code1"].ToString() + ") (" + dr["code2"].ToString() + ") " + strProdName + "\n";
                        iCount++;
                    }

                    selText = MjWpfForms.InputBox.Show((MainWindow)System.Windows.Application.Current.MainWindow, strMsg, "", "");
                }


                // A non-numeric answer leaves bChk false, so nothing is picked and RefreshSheet
                // later presents the full list. For example, with three candidates, typing 2
                // selects row index 1.
                if (int.TryParse(selText, out intValue) == true)
                {
                    iSelectRow = intValue - 1;
                    bChk = true;
                }
            }

            if (dt.Rows.Count == 1 || bChk == true)
            {
                // Answers such as 0 or 4 with three rows fall outside the table. The method then
                // returns without a result, and the general search takes over.
                if (iSelectRow < 0 || iSelectRow >= dt.Rows.Count) return; //입력값이 검색값보다 크면 인덱스 오버이므로 그냥 리턴시켜버림

                // The quantity is derived from which barcode column matched, unless the caller
                // asked for zero.
                BarcodeApplyQty(dt.Rows[iSelectRow], m_parms.FindText);

                // Resetting the counter makes the components of this pick's set carry set_cnt 1.
                m_iSet_Cnt = 0;
                dt.AcceptChanges();

                string sCode = dt.Rows[iSelectRow]["code"].ToString();

                //세일상품수량으로 검색
                if (GVar.ConfigDB.AddonMelsavia == true && dt.Rows[iSelectRow]["pce_bcode3"].ToString() == m_parms.FindText &&
                    m_parms.BizMode == BizMode.SALE && double.Parse(dt.Rows[iSelectRow]["pce_bcode3_qty"].ToString()) != 0)
                {
                    // With the Melsavia add-on in sales mode, scanning the third piece barcode
                    // uses that barcode's own quantity when it is non-zero, overriding the
                    // quantity set above.
                    dt.Rows[iSelectRow]["qty"] = dt.Rows[iSelectRow]["pce_bcode3_qty"];
                }

                // A fractional qty is cut to its whole part, for example a pack quantity of 2.5 gives 2.
                int iQty = (int)double.Parse(dt.Rows[iSelectRow]["qty"].ToString());

                // Clone copies the columns and key but no rows. The result then receives either
                // the chosen row itself or, for expanded sets, only its component rows.
                m_ReturnTable = dt.Clone();
                // set_yn 0 is an ordinary product. Value 1 is expanded into components only when
                // IsProdSetMulti is on, and refused when IsProdSetNoSelect is also on. Any other
                // value is expanded by the box-manage routine when that add-on and its parameter
                // allow it. Otherwise the row is copied unchanged.
                if (dt.Rows[iSelectRow]["set_yn"].ToString() == "0")
                {
                    m_ReturnTable.ImportRow(dt.Rows.Find(sCode));
                }
                else if (dt.Rows[iSelectRow]["set_yn"].ToString() == "1")
                {
                    if (m_parms.IsProdSetMulti == true)
                    {
                        if (m_parms.IsProdSetNoSelect == true)
                        {
                            System.Windows.MessageBox.Show(Properties.Resources.Str03669 + "\n\n" + Properties.Resources.Str03708, Properties.Resources.Str01055);
                            m_ReturnTable = null;
                        }
                        else
                        {
                            if (DataSelectSet(sCode, iQty) == false)
                            {
                                m_ReturnTable = null;
                            }
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(dt.Rows.Find(sCode));
                    }
                }
                else if (GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                {
                    if (m_parms.IsProdSetMulti_BoxManage2 == true)
                    {
                        if (DataSelectSet_BoxManage2(sCode, iQty) == false)
                        {
                            m_ReturnTable = null;
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(dt.Rows.Find(sCode));
                    }
                }
                else
                {
                    m_ReturnTable.ImportRow(dt.Rows.Find(sCode));
                }

                // This is set even when a refused or empty set expansion left m_ReturnTable null,
                // so the caller receives null without the general search running.
                m_ReturnYn = true;
            }
        }

        /// <summary>
        /// Fills qty of a picked row from the barcode that matched the search text. Only a qty of 0
        /// is changed, and IsQtyDefaultZero forces 0 instead. Callers pass the raw text; both sides
        /// are upper-cased below, so matching ignores case.
        /// </summary>
        public static void BarcodeApplyQty(System.Data.DataRow dataRow, string sFindText)
        {
            if (m_parms.IsQtyDefaultZero == true)
            {
                dataRow["qty"] = 0;
            }
            else
            {
                if (int.Parse(dataRow["qty"].ToString()) == 0)
                {
                    string[] sBarCode = new string[] { "pce_bcode1", "pce_bcode2", "pce_bcode3", "box_bcode1", "box_bcode2", "box_bcode3", "bowl_bcode1", "bowl_bcode2", "bowl_bcode3" };
                    // Each of the nine barcode columns is tested with FindBarCodeText using its
                    // index; that returns false for the bowl indices 6 to 8 when bowl units are
                    // off. The loop does not stop at a match, so when several columns match, the
                    // last one decides qty.
                    for (int i = 0; i < 9; i++)
                    {
                        if (FindBarCodeText(dataRow[sBarCode[i]].ToString().ToUpper(), i, sFindText.ToUpper()) == true)
                        {
                            // The barcode's unit type comes from a numbered DB setting whose
                            // default is i / 3: 0 for piece columns 0-2, 1 for box columns 3-5 and
                            // 2 for bowl columns 6-8. Type 0 gives one piece.
                            if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드" + (i + 1).ToString() + "타입", (i / 3).ToString())) == 0)
                            {
                                dataRow["qty"] = 1;
                            }
                            else if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드" + (i + 1).ToString() + "타입", (i / 3).ToString())) == 1)
                            {
                                // A box barcode counts as packqty pieces when packqty is non-zero
                                // and box units are in use; otherwise it counts as 1. For example
                                // box_bcode1 (i = 3) with no setting is type 1, so a packqty of 12
                                // gives qty 12.
                                if (double.Parse(dataRow["packqty"].ToString()) != 0)
                                {
                                    if (GVar.IsBoxUse == true)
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
                                // A bowl barcode works the same way, using bowlpackqty and the
                                // bowl-unit switch.
                                if (double.Parse(dataRow["bowlpackqty"].ToString()) != 0)
                                {
                                    if (GVar.IsBowlUse == true)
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
        }

        /// <summary>
        /// 소스에서 호출면 상품 리스트 filter
        /// </summary>
        private static void RefreshSheet()
        {
            // A lookup that already resolved or cancelled the search leaves m_ReturnYn set. The
            // general search is then skipped so its result does not overwrite that outcome.
            if (m_ReturnYn == true)
            {
                return;
            }

            string sql;
            string whr = string.Empty;
            System.Data.DataTable dt = null;

            // Starts with the same hidden, office, sales-type, set and box filters as the barcode
            // lookup, then adds the conditions that follow.
            whr += " AND a.code <> 1";

            if (m_parms.IsShowHiddenData == false)
            {
                whr += " AND a.hidden = 0";
            }

            if (m_bOfficeProdView == true)
            {
                //사업장별지정상품만 검색인 경우에만...
                whr += " AND b.hidden = 0";
            }

            if (GVar.ConfigDB.AddonAllalor == true && m_parms.IsAllalorProdSerch == true && m_parms.BizMode == BizMode.SALE)
            {
                whr += " AND a.goods_saletype = 0";     // 상품판매유형 : 판매만...
            }

            // With no text, a category preset from the form narrows results to category codes
            // starting with its number. For example cmbProduct '3' adds c.code2 LIKE '3%', while
            // -1 or 0 adds nothing.
            if (m_parms.FindText == "" && int.Parse(m_cfgForm.GetValue("cmbProduct","-1")) > 0) {
                whr += " AND c.code2 LIKE '" + int.Parse(m_cfgForm.GetValue("cmbProduct", "-1")).ToString() + "%'";            
            }

            if (m_bSetUseYn == true)
            {
                if (m_parms.IsShowSetData == false)
                {
                    whr += " AND a.set_yn <> 1";
                }

                else
                {
                    if (m_cfgForm.GetValue("chkSetOnly", false.ToString()) == true.ToString())
                    {
                        whr += " AND a.set_yn = 1";
                    }
                }
            }
            else
            {
                whr += " AND a.set_yn <> 1";
            }

            if (m_bBoxUseYn == false)
            {
                whr += " AND a.set_yn <> 2";
            }
            else if (m_parms.IsShowBoxData == false)
            {
                whr += " AND a.set_yn <> 2";
            }

            if (m_parms.Event_Nidx != -1)
            {
                whr += " AND a.code not in (";
                whr += " SELECT b.pcode ";
                whr += " FROM event_price AS a ";
                whr += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                whr += " WHERE ";
                whr += " a.nidx = " + m_parms.Event_Nidx.ToString();
                whr += " AND a.ocode = " + m_iOcode.ToString();
                whr += " AND a.hidden = 0) ";
            }

            if (GVar.ConfigDB.AddonMarsaYn == true && m_parms.Similar_Pcode != -1)
            {
                whr += " AND a.code not in (";
                whr += " SELECT a.pcode FROM(";
                whr += " SELECT a.pcode_b AS pcode FROM brameza_prod_similar AS a";
                whr += " WHERE";
                whr += " a.pcode_a = " + m_parms.Similar_Pcode.ToString();
                whr += " UNION ALL";
                whr += " SELECT";
                whr += " " + m_parms.Similar_Pcode.ToString() + " AS pcode";
                whr += " FROM DUAL) AS a";
                whr += " GROUP BY a.pcode";
                whr += " ) ";
            }

            // Here the buying-customer restriction goes through the product_buy table for this
            // office and customer, so any product registered for that supplier qualifies.
            if (m_parms.BizMode == BizMode.BUY && bool.Parse(GVar.ConfigPC.GetValue("주매입처상품만검색", "False")) == true && m_parms.Ccode != 0 && GVar.Auth.IsVisibleCustBuyInfo == true)
            {
                whr += " AND a.code in ( SELECT pcode FROM product_buy WHERE ocode = " +
                    m_iOcode.ToString() + " AND ccode = " + m_parms.Ccode.ToString() + " ) ";
            }

            // At POS with the Zalletra563 add-on, products flagged nosearch_pos are hidden unless
            // the POS setup's option for showing them is on.
            if (m_bPOS_YN == true && GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_포스창비활성화상품표기", false.ToString()) == false.ToString())
                {
                    whr += string.Format(" AND a.nosearch_pos = 0");
                }
            }


            // Form option to ignore spaces in the search text; GetSQL receives it together with
            // the matching DB option.
            bool bSearchSpaceCut = bool.Parse(m_cfgForm.GetValue("상품검색시공백무시", "False"));

            sql = GetSqlSelect(null, -1, false);
            if (m_parms.FindText != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                // IsFindOneProd asks for an exact code1 match. Otherwise the find-setup window
                // builds a clause over its selected columns with their operators.
                if (m_parms.IsFindOneProd == true)
                {
                    whr += string.Format(" AND a.code1 = '{0}'", GMod.CnvSQLData(m_parms.FindText, false));
                }
                else
                {
                    whr += " AND (" + m_FindSetupWindow.GetSQL(m_parms.FindText, bSearchSpaceCut, GVar.ConfigDB.OptSearchSpaceCut) + ")";
                }
                // When the text holds a backslash, every run of eight backslashes in the built
                // filter is collapsed to four, halving the escaping the text received.
                if (m_parms.FindText.Contains(@"\"))
                {
                    whr = whr.Replace(@"\\\\\\\\", @"\\\\");
                }
            }

            if (string.IsNullOrEmpty(whr) == false)
            {
                sql = sql + " WHERE" + whr.Substring(4);
            }

            // Unlike the barcode lookup, this list is always ordered by product code.
            sql += " ORDER BY a.code";

            if (searchLimitBox != null && searchLimitBox.IsChecked == true)
            {
                sql = GVar.Db.MakeSqlLimit(sql, searchLimitBox.GetIntValue());
            }

            if (dt != null)
            {
                dt.Dispose();
            }
            // The same working columns as in the barcode lookup are added after the query, so the
            // existing rows get 0.
            dt = GVar.Db.GetDataTable(sql, true);

            if (dt != null)
            {
                System.Data.DataColumn newCol = new System.Data.DataColumn("qty", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);

                newCol = new System.Data.DataColumn("bowl", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);
                newCol = new System.Data.DataColumn("box", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);
                newCol = new System.Data.DataColumn("piece", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);

                newCol = new System.Data.DataColumn("box_jqty", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);
                newCol = new System.Data.DataColumn("bowl_jqty", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);
                newCol = new System.Data.DataColumn("piece_jqty", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);
                System.Data.DataColumn newCol2 = new System.Data.DataColumn("jqty", typeof(double));
                newCol2.DefaultValue = 0;
                dt.Columns.Add(newCol2);
            }

            GVar.Db.CreateTablePrimaryKey(dt, new string[] { "code" });

            // A single match is picked automatically unless a PC option is set to 'True'; in that
            // case it is returned as a one-row list.
            if (dt.Rows.Count == 1 && bool.Parse(GVar.ConfigPC.GetValue("상품검색시1건활성화","False"))==false)
            {
                if (m_parms.IsQtyDefaultZero == false)
                {
                    if (int.Parse(dt.Rows[0]["qty"].ToString()) == 0)
                    {
                        // Default quantity for a picked product: the pack quantity when it is
                        // non-zero, box units are in use and the PC option for applying the
                        // default to pieces is 'False'; otherwise 1. For example packqty 10, with
                        // that option 'False' and box units on, gives qty 10.
                        if (double.Parse(dt.Rows[0]["packqty"].ToString()) != 0 && GVar.ConfigPC.GetValue("기본수량낱개에적용", "True") == "False")
                        {
                            if (GVar.IsBoxUse == true)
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
                    }
                }

                dt.AcceptChanges();
                string sCode = dt.Rows[0]["code"].ToString();
                // This integer quantity becomes the multiplier for set components in DataSelectSet
                // or DataSelectSet_BoxManage2.
                int iQty = int.Parse(dt.Rows[0]["qty"].ToString());
                m_ReturnTable = dt.Clone();
                if (dt.Rows[0]["set_yn"].ToString() == "0")
                {
                    m_ReturnTable.ImportRow(dt.Rows.Find(sCode));
                }
                else if (dt.Rows[0]["set_yn"].ToString() == "1")
                {
                    if (m_parms.IsProdSetMulti == true)
                    {
                        if (m_parms.IsProdSetNoSelect == true)
                        {
                            System.Windows.MessageBox.Show(Properties.Resources.Str03669 + "\n\n" + Properties.Resources.Str03708, Properties.Resources.Str01055);
                            m_ReturnTable = null;
                        }
                        else
                        {
                            if (DataSelectSet(sCode, iQty) == false)
                            {
                                m_ReturnTable = null;
                            }
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(dt.Rows.Find(sCode));
                    }
                }
                else if (GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                {
                    if (m_parms.IsProdSetMulti_BoxManage2 == true)
                    {
                        if (DataSelectSet_BoxManage2(sCode, iQty) == false)
                        {
                            m_ReturnTable = null;
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(dt.Rows.Find(sCode));
                    }
                }
                else
                {
                    m_ReturnTable.ImportRow(dt.Rows.Find(sCode));
                }

                m_ReturnYn = true;
                return;
            }

            // Zero or several matches, or a single one with the auto-pick option off, are returned
            // as the candidate list; m_ReturnYn stays false.
            m_ReturnTable = dt;
        }

        /// <summary>
        /// Sets the four restriction switches directly, for callers that use GetSqlSelect on its
        /// own. The parameter order places office-category before office-product. GetProdFindTable
        /// rereads these switches from configuration and replaces the values set here.
        /// </summary>
        public static void SetEnvironment(bool bCustProdView, bool bCustPCategoryView, bool bOfficePCategoryView, bool bOfficeProdView)
        {
            m_bCustProdView = bCustProdView;
            m_bCustPCategoryView = bCustPCategoryView;
            m_bOfficePCategoryView = bOfficePCategoryView;
            m_bOfficeProdView = bOfficeProdView;
        }

        /// <summary>
        /// Builds the SELECT and FROM part shared by every query here, with no WHERE or ORDER BY,
        /// so callers append ' WHERE ...' directly. A non-null _parms or an ocode other than -1
        /// replaces m_parms or m_iOcode and stays in effect for later calls; with neither, m_parms
        /// must already be set.
        /// </summary>
        public static string GetSqlSelect(ProductInformalFindWindow_Quick.Params _parms = null, int ocode = -1, bool bStockHide = false)
        {
            if (_parms != null)
            {
                m_parms = _parms;
            }

            if (ocode != -1)
            {
                m_iOcode = ocode;
            }

            string sql = string.Empty;
            // Besides a.* and the office price fields, fixed placeholder columns (lastdate,
            // lastqnt, lastyn and a constant eventprice text) are selected, so every result table
            // carries them.
            sql = "SELECT a.*,";
            sql += " b.pcode, b.ocode, b.buyprice, b.saleprice, b.baseprice,  ";
            sql += " b.min_optimum_qty AS min_optimum_qty, b.max_optimum_qty AS max_optimum_qty,";
            // The storage location comes from the per-store product_loadplace join when that
            // option is on, otherwise from the office detail row.
            if (GVar.ConfigDB.OptLoadplaceByStore == true)
            {
                sql += " pl.loadplace AS loadplace, ";
            }
            else
            {
                sql += " b.loadplace AS loadplace, ";
            }

            sql += " b.sale_charge_code, b.pointrate, b.data_updated AS data_updated_d, b.data_updater, ";
            sql += " c.lv, d.comp_name as cust_buy_name, ";
            sql += " h.name as tax_name,'' as lastdate, '' as lastqnt , '0' as lastyn, j.name as maker_code_name";
            sql += " , c.name as prod_cate_name";
            sql += " , '클릭하세요' as eventprice";
            sql += " , a.note";

            // Add-on columns are appended only while their add-on is on; the CASE expressions turn
            // type codes into display text.
            if (GVar.ConfigDB.AddonAllalor == true)
            {
                sql += " , a.goods_kr, a.goods_eng, a.goods_color, a.goods_size, a.goods_origin, a.goods_cbm";
                sql += " , b.goods_buyprice, a.goods_zerostock, a.goods_volume, a.goods_cbm_s, a.goods_hscode, a.goods_stype";
                sql += " , CASE";
                sql += " a.goods_stype";
                sql += " WHEN 0 THEN '제품'";
                sql += " WHEN 1 THEN '상품'";
                sql += " END AS goods_stype_nm";
                sql += " , a.goods_saletype";
                sql += ", CASE";
                sql += " a.goods_saletype";
                sql += " WHEN 0 THEN '판매'";
                sql += " WHEN 1 THEN '미판매'";
                sql += " WHEN 2 THEN '일시품절'";
                sql += " END AS goods_saletype_nm";
                sql += " , a.ver_name, a.growth_rate, a.moqqty, a.product_period_mt";

                sql += " , a.pinking_except";
                sql += " , a.ordersum_except";
                sql += " , a.cafe24_code2_allalor";
                sql += " , a.ccc_except";
                sql += " , a.goods_ratio";
            }

            if (GVar.ConfigDB.AddonSollazo == true)
            {
                sql += " , a.extranum1, a.extranum2";
            }

            if (GVar.ConfigDB.AddonMelsavia == true)
            {
                sql += " , a.nopicking, a.pce_bcode3_qty, a.package_code, ppt.name AS package_name, ppt.sortorder";
            }

            if (GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                sql += " , a.nosearch_pos";
                sql += " , a.zalletra_del_type, a.zalletra_prod_volume, a.zalletra_freeze_type, a.zalletra_freeze_price, a.zalletra_pack_price";
                sql += " , a.zalletra_qty_base, a.zalletra_qty_price";
            }

            if (GVar.ConfigDB.AddonExpriation == true)
            {
                sql += " , a.expriation_yn, a.expriation_type, a.expriation_day";
            }

            if (GVar.ConfigDB.AddonLotManage == true)
            {
                sql += " , a.mj_lot_yn";
            }

            if (GVar.ConfigDB.AddonJejoPro == true)
            {
                sql += " , b.makeprice";
            }

            if (GVar.ConfigDB.AddonCp2201Yn == true)
            {
                sql += " , a.jalvinix_lot";
            }

            if (GVar.ConfigDB.AddonShopManage == true)
            {
                sql += " , a.shop_hidden";
            }

            // The second and third category names come from inner joins below, so products missing
            // either category are dropped.
            sql += " , c2.name as prod_cate_name2, c3.name as prod_cate_name3";
            // For three specific database users, current stock columns are added from the bb
            // subquery joined further down.
            if (GVar.Db.DbUser.Equals("dbuser_alpha01") || GVar.Db.DbUser.Equals("dbuser_beta02") || GVar.Db.DbUser.Equals("dbuser_gamma03"))
            {
                sql += " ,bb.qty AS stock_qty, bb.scode AS stock_scode, bb.ocode AS stock_oc";
            }

            if (GVar.ConfigDB.AddonJejoPro == true)
            {
                sql += ", pt.name AS prod_type_name";
            }

            if (GVar.ConfigDB.AddonWeblink == true)
            {
                sql += " , a.fish_use_yn";
            }
            if (GVar.ConfigDB.AddonLebj6307 == true)
            {
                if (GVar.License.RegisterID == "register_delta04" || GVar.License.RegisterID == "register_test05")
                {
                    sql += " , a.lebj_autoexclyn";
                }
            }
            sql += " FROM product_m as a ";
            // These inner joins drop any product that lacks an office detail row for m_iOcode, a
            // category, a matching tax code entry, a maker, or a second or third category.
            sql += " INNER JOIN product_d as b ON a.code = b.pcode AND b.ocode = " + m_iOcode.ToString();
            sql += " INNER JOIN product_category as c on a.prod_cate_code = c.code ";
            sql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as h on a.tax_yn = h.code and h.cate_code = 4" + GMod.GetTransWhr("h");
            sql += " INNER JOIN product_maker as j on a.maker_code = j.code ";
            sql += " INNER JOIN product_category2 as c2 on a.prod_cate_code2 = c2.code";
            sql += " INNER JOIN product_category3 as c3 on a.prod_cate_code3 = c3.code";

            if (GVar.ConfigDB.AddonMelsavia == true)
            {
                sql += " INNER JOIN product_package_type AS ppt ON a.package_code = ppt.code";
            }

            sql += " LEFT JOIN customers as d on b.cust_buy_code_d = d.code ";
            // The customer-product restriction applies only when a customer is given, the mode is
            // not BOTH, and that customer has at least one mapping for this mode. A customer with
            // no mappings sees every product.
            if (m_parms.BizMode != BizMode.BOTH && m_bCustProdView == true && m_parms.Ccode != 0)
            {
                if (IsCustProdYN(m_parms.Ccode) == true)
                {
                    sql += " INNER JOIN customer_x_product as f ON f.pcode = a.code and f.ccode = " + m_parms.Ccode.ToString() + " AND f.biztype = " + (int)m_parms.BizMode;
                }
            }

            // Likewise, the category restriction is joined only when the customer has category
            // mappings for this mode, and it limits results to the level-2 categories mapped to
            // that customer.
            if (m_bCustPCategoryView == true)
            {
                if (IsCustProdCateYN(m_parms.Ccode) == true)
                {
                    sql += " INNER JOIN customer_x_product_category as g on c.code = g.prod_cate_code and c.lv = 2 and g.ccode =" + m_parms.Ccode.ToString() + " and g.biztype = " + (int)m_parms.BizMode;
                }
            }

            // The office-category restriction applies only when GetOfficeXProudctCateogry reports
            // mappings for the office.
            if (m_bOfficePCategoryView == true)
            {
                if (J3Main.DbObject.ProductCategoryTable.GetOfficeXProudctCateogry(m_iOcode) == true)
                {
                    sql += " INNER JOIN office_x_product_category as i on c.code = i.prod_cate_code and i.ocode = " + m_iOcode.ToString();
                }
            }

            // Subquery bb lists current stock per product for the storehouses of office code 1.
            // Because it is a LEFT JOIN, products without stock remain, with null stock columns.
            if (GVar.Db.DbUser.Equals("dbuser_alpha01") || GVar.Db.DbUser.Equals("dbuser_beta02") || GVar.Db.DbUser.Equals("dbuser_gamma03"))
            {
                sql += " LEFT JOIN ";
                sql += " (";
                sql += " SELECT sc.pcode, sc.qty, sc.ocode, sc.scode";
                sql += " FROM stock_current AS sc";
                sql += " INNER JOIN office_x_storehouse AS oxs ON sc.ocode = oxs.ocode AND sc.scode = oxs.scode";
                sql += " WHERE";
                sql += " oxs.ocode = 1";
                sql += " ) AS bb ON bb.pcode = a.code";
            }

            if (GVar.ConfigDB.OptLoadplaceByStore == true)
            {
                // Uses m_parms.Scode as the store whose storage locations are shown; a missing row
                // leaves loadplace null.
                sql += string.Format(" LEFT JOIN product_loadplace AS pl ON (pl.scode = {0} AND b.pcode = pl.pcode AND b.ocode = pl.ocode)", m_parms.Scode);
            }

            if (GVar.ConfigDB.AddonJejoPro == true)
            {
                sql += " INNER JOIN product_type AS pt ON (pt.code = a.prod_type)";
            }

            return sql;
        }

        /// <summary>
        /// True when the customer has any customer_x_product row for the current mode; the mode is
        /// compared by the integer value of the BizMode enum.
        /// </summary>
        private static bool IsCustProdYN(int _Ccode)
        {
            string sql = "select ccode from customer_x_product where ccode = " + _Ccode.ToString() + " AND biztype = " + (int)m_parms.BizMode;
            if (GVar.Db.GetDataTable(sql, true).Rows.Count == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// True when the customer has any category mapping for the current mode; GetSqlSelect joins
        /// the category restriction only in that case.
        /// </summary>
        private static bool IsCustProdCateYN(int _Ccode)
        {
            string sql = "select nidx from customer_x_product_category where ccode = " + _Ccode.ToString() + " AND biztype = " + (int)m_parms.BizMode;
            if (GVar.Db.GetDataTable(sql, true).Rows.Count == 0)
            {
                return false;
            }
            return true;
        }



        /// <summary>
        /// Replaces the set product by its components. Each product listed as a child of _sCode in
        /// product_set is loaded, its qty is set to _iqty times the child quantity, and it is
        /// imported into m_ReturnTable, which must already exist as a clone of the search table.
        /// Returns false when no component loads.
        /// </summary>
        private static bool DataSelectSet(string _sCode, int _iqty)
        {
            System.Data.DataTable dt;
            string sql = GetSqlSelect(null, -1, false);
            sql += " where a.code in (select ps.child_pcode from product_set as ps where ps.parent_pcode = " + _sCode + ")";
            // The office filter repeats the rule used for m_iOcode, so children come from the same
            // office's detail rows. No hidden or set-type filters are applied to them.
            if (m_parms.Ocode > 0)
            {
                sql += " AND b.ocode = " + m_parms.Ocode.ToString();
            }
            else
            {
                sql += " AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }
            dt = GVar.Db.GetDataTable(sql, true);

            if (dt != null)
            {
                System.Data.DataColumn newCol = new System.Data.DataColumn("qty", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);

                // child_seq and set_cnt are added to both tables, because ImportRow matches
                // columns by name and would otherwise leave those values behind.
                newCol = new System.Data.DataColumn("child_seq", typeof(int));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);

                System.Data.DataColumn milkCol = new System.Data.DataColumn("child_seq", typeof(int));
                milkCol.DefaultValue = 0;
                m_ReturnTable.Columns.Add(milkCol);

                newCol = new System.Data.DataColumn("set_cnt", typeof(int));
                newCol.DefaultValue = 0;
                if (dt.Columns.Contains(newCol.ColumnName) == false)
                {
                    dt.Columns.Add(newCol);
                }

                milkCol = new System.Data.DataColumn("set_cnt", typeof(int));
                milkCol.DefaultValue = 0;
                if (m_ReturnTable.Columns.Contains(milkCol.ColumnName) == false)
                {
                    m_ReturnTable.Columns.Add(milkCol);
                }
            }

            // Increased before the rows are tagged, so the first expansion after a reset gets 1.
            m_iSet_Cnt++;

            if (dt.Rows.Count == 0)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string sChild_qty = string.Empty;
                    System.Data.DataRow row = dt.Rows[i];
                    //세트상품 수량을 가져올 쿼리
                    sql = "select ps.child_qty, ps.child_seq, 0 AS set_cnt from product_set as ps where ps.parent_pcode = " + _sCode + " and child_pcode = " + int.Parse(row["code"].ToString());
                    // Each child's quantity and order come from its product_set row. For example a
                    // parent qty of 3 with child_qty 2 gives the child a qty of 6.
                    System.Data.DataRow cRow = GVar.Db.GetDataRow(sql);
                    if (cRow != null)
                    {
                        sChild_qty = cRow["child_qty"].ToString();
                        row["qty"] = (_iqty * GMod.ConvertToDouble(sChild_qty));
                        row["child_seq"] = cRow["child_seq"].ToString();
                        row["set_cnt"] = m_iSet_Cnt;
                    }
                    cRow.Table.Dispose();
                    m_ReturnTable.ImportRow(row);
                }

                // Components are ordered by expansion and then by child_seq. ToTable(true) also
                // drops rows that are identical in every column, and it replaces m_ReturnTable
                // with a new table.
                if (m_ReturnTable.Rows.Count > 0)
                {
                    m_ReturnTable.DefaultView.Sort = "set_cnt, child_seq";
                    m_ReturnTable = m_ReturnTable.DefaultView.ToTable(true);
                }
                return true;
            }
        }

        /// <summary>
        /// The same component expansion but without ordering or tagging: only qty is added, and an
        /// empty child quantity counts as 1. For example a parent qty of 2 with an empty child_qty
        /// gives 2.
        /// </summary>
        private static bool DataSelectSet_BoxManage2(string _sCode, int _iqty)
        {
            System.Data.DataTable dt;
            string sql = GetSqlSelect(null, -1, false);
            sql += " where a.code in (select ps.child_pcode from product_set as ps where ps.parent_pcode = " + _sCode + ")";
            if (m_parms.Ocode > 0)
            {
                sql += " AND b.ocode = " + m_parms.Ocode.ToString();
            }
            else
            {
                sql += " AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }
            dt = GVar.Db.GetDataTable(sql, true);

            if (dt != null)
            {
                System.Data.DataColumn newCol = new System.Data.DataColumn("qty", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);
            }

            if (dt.Rows.Count == 0)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string sChild_qty = string.Empty;
                    System.Data.DataRow row = dt.Rows[i];
                    //세트상품 수량을 가져올 쿼리
                    sql = "select ps.child_qty from product_set as ps where ps.parent_pcode = " + _sCode + " and child_pcode = " + int.Parse(row["code"].ToString());
                    // ExecuteScalar yields the first column of the first row; its text is parsed
                    // with double.Parse after the empty-to-1 rule.
                    sChild_qty = GVar.Db.ExecuteScalar(sql).ToString();
                    if (sChild_qty == "") sChild_qty = "1";
                    row["qty"] = (_iqty * double.Parse(sChild_qty));
                    m_ReturnTable.ImportRow(row);
                }

                return true;
            }
        }

        /// <summary>
        /// 만들팩호수로 상품가져오기
        /// </summary>
        private static void GetProdByMakeBoxPack()
        {
            // bChk and iSelectRow never change here, so a result is produced only when the query
            // returns exactly one product.
            string sql;
            string whr = string.Empty;

            bool bChk = false;
            int iSelectRow = 0;
            System.Data.DataTable dt = null;

            if (m_parms.FindText == string.Empty)
            {
                return;
            }

            // The text is treated as a box-pack lot: the first matching makeboxpacklist row gives
            // the product code and the pack quantity. No match leaves m_ReturnTable null, so the
            // barcode lookup runs next.
            sql = "SELECT a.pcode, a.boxpackqty";
            sql += " FROM makeboxpacklist AS a";
            sql += " WHERE";
            sql += " a.boxpacklot = '" + GMod.CnvSQLData(m_parms.FindText, false) + "'";
            System.Data.DataTable dtTemp = GVar.Db.GetDataTable(sql, true);
            if (dtTemp == null)
            {
                return;
            }

            if (dtTemp.Rows.Count == 0)
            {
                return;
            }

            System.Data.DataRow row = dtTemp.Rows[0];



            // The product is fixed by code. Hidden, office, set and box filters still apply, but
            // no event, similar-product or sales-type filters are added.
            whr += " AND a.code = " + row["pcode"].ToString();
            whr += " AND a.code <> 1";            

            if (m_parms.IsShowHiddenData == false)
            {
                whr += " AND a.hidden = 0";
            }

            if (m_bOfficeProdView == true)
            {
                //사업장별지정상품만 검색인 경우에만...
                whr += " AND b.hidden = 0";
            }

            
            if (m_bSetUseYn == true)
            {
                if (m_parms.IsShowSetData == false)
                {
                    whr += " AND a.set_yn <> 1";
                }

                else
                {
                    if (m_cfgForm.GetValue("chkSetOnly", false.ToString()) == true.ToString())
                    {
                        whr += " AND a.set_yn = 1";
                    }
                }
            }
            else
            {
                whr += " AND a.set_yn <> 1";
            }

            if (m_bBoxUseYn == false)
            {
                whr += " AND a.set_yn <> 2";
            }
            else if (m_parms.IsShowBoxData == false)
            {
                whr += " AND a.set_yn <> 2";
            }

            sql = GetSqlSelect(null, -1, false);

            if (string.IsNullOrEmpty(whr) == false)
            {
                sql = sql + " WHERE" + whr.Substring(4);
            }

            int iSortType = int.Parse(GMod.GetUserConfig("ProductFindWindow", 1).GetValue("정렬기준", "0"));
            if (iSortType == 0)
            {
                sql += " ORDER BY a.code1, a.name, a.norm ";
            }
            else if (iSortType == 1)
            {
                sql += " ORDER BY a.name, a.norm, a.code1 ";
            }
            else if (iSortType == 2)
            {
                sql += " ORDER BY a.code2, a.name, a.norm ";
            }
            else if (iSortType == 3)
            {
                sql += " ORDER BY b.data_updated DESC, a.code1, a.name, a.norm ";
            }

            if (searchLimitBox != null && searchLimitBox.IsChecked == true)
            {
                sql = GVar.Db.MakeSqlLimit(sql, searchLimitBox.GetIntValue());
            }

            if (dt != null)
            {
                dt.Dispose();
            }
            dt = GVar.Db.GetDataTable(sql, true);
            if (dt != null)
            {
                System.Data.DataColumn newCol = new System.Data.DataColumn("qty", typeof(double));
                // qty defaults to the lot's box-pack quantity, so each fetched row starts with it,
                // and BarcodeApplyQty keeps it unless it is 0 or the caller forces zero. For
                // example a boxpackqty of 24 yields qty 24 and, for a set, components multiplied
                // by 24.
                newCol.DefaultValue = double.Parse(row["boxpackqty"].ToString());
                dt.Columns.Add(newCol);

                newCol = new System.Data.DataColumn("bowl", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);
                newCol = new System.Data.DataColumn("box", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);
                newCol = new System.Data.DataColumn("piece", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);

                newCol = new System.Data.DataColumn("box_jqty", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);
                newCol = new System.Data.DataColumn("bowl_jqty", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);
                newCol = new System.Data.DataColumn("piece_jqty", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);
                System.Data.DataColumn newCol2 = new System.Data.DataColumn("jqty", typeof(double));
                newCol2.DefaultValue = 0;
                dt.Columns.Add(newCol2);
            }
            GVar.Db.CreateTablePrimaryKey(dt, new string[] { "code" });

            if (dt.Rows.Count == 1 || bChk == true)
            {
                if (iSelectRow > dt.Rows.Count) return; //입력값이 검색값보다 크면 인덱스 오버이므로 그냥 리턴시켜버림

                BarcodeApplyQty(dt.Rows[iSelectRow], m_parms.FindText);

                dt.AcceptChanges();

                string sCode = dt.Rows[iSelectRow]["code"].ToString();
                int iQty = (int)double.Parse(dt.Rows[iSelectRow]["qty"].ToString());

                m_ReturnTable = dt.Clone();
                if (dt.Rows[iSelectRow]["set_yn"].ToString() == "0")
                {
                    m_ReturnTable.ImportRow(dt.Rows.Find(sCode));
                }
                else if (dt.Rows[iSelectRow]["set_yn"].ToString() == "1")
                {
                    if (m_parms.IsProdSetMulti == true)
                    {
                        if (m_parms.IsProdSetNoSelect == true)
                        {
                            System.Windows.MessageBox.Show(Properties.Resources.Str03669 + "\n\n" + Properties.Resources.Str03708, Properties.Resources.Str01055);
                            m_ReturnTable = null;
                        }
                        else
                        {
                            if (DataSelectSet(sCode, iQty) == false)
                            {
                                m_ReturnTable = null;
                            }
                        }

                    }
                    else
                    {
                        m_ReturnTable.ImportRow(dt.Rows.Find(sCode));
                    }

                }
                else if (GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                {
                    if (m_parms.IsProdSetMulti_BoxManage2 == true)
                    {
                        if (DataSelectSet_BoxManage2(sCode, iQty) == false)
                        {
                            m_ReturnTable = null;
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(dt.Rows.Find(sCode));
                    }

                }
                else
                {
                    m_ReturnTable.ImportRow(dt.Rows.Find(sCode));
                }

                // Stops RefreshSheet from running the general search. The barcode lookup in
                // GetProdFindTable still runs if m_ReturnTable ended up null.
                m_ReturnYn = true;
            }
        }

        /// <summary>
        /// 임플란트제품 UDI 코드로 상품가져오기
        /// </summary>
        private static void GetProdByUdicode()
        {
            // Same structure as the barcode lookup, but it matches the UDI device identifier
            // parsed from the text against udi_di and the three piece barcodes.
            string sql;
            string whr = string.Empty;

            bool bChk = false;
            int iSelectRow = 0;
            System.Data.DataTable dt = null;

            whr += " AND a.code <> 1";

            if (m_parms.IsShowHiddenData == false)
            {
                whr += " AND a.hidden = 0";
            }

            if (m_bOfficeProdView == true)
            {
                //사업장별지정상품만 검색인 경우에만...
                whr += " AND b.hidden = 0";
            }

            if (GVar.ConfigDB.AddonAllalor == true && m_parms.IsAllalorProdSerch == true && m_parms.BizMode == BizMode.SALE)
            {
                whr += " AND a.goods_saletype = 0";     // 상품판매유형 : 판매만...
            }

            if (m_bSetUseYn == true)
            {
                if (m_parms.IsShowSetData == false)
                {
                    whr += " AND a.set_yn <> 1";
                }

                else
                {
                    if (m_cfgForm.GetValue("chkSetOnly", false.ToString()) == true.ToString())
                    {
                        whr += " AND a.set_yn = 1";
                    }
                }
            }
            else
            {
                whr += " AND a.set_yn <> 1";
            }

            if (m_bBoxUseYn == false)
            {
                whr += " AND a.set_yn <> 2";
            }
            else if (m_parms.IsShowBoxData == false)
            {
                whr += " AND a.set_yn <> 2";
            }

            // This event exclusion covers every product of event Event_Nidx regardless of office
            // or hidden flag, plus the products of this office's other unhidden events. The ocode
            // and hidden conditions bind only to the second SELECT.
            if (m_parms.Event_Nidx != -1)
            {
                whr += " AND a.code not in (";
                whr += " SELECT b.pcode ";
                whr += " FROM event_price AS a ";
                whr += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                whr += " WHERE ";
                whr += " a.nidx = " + m_parms.Event_Nidx.ToString();
                whr += " UNION ALL ";
                whr += " SELECT b.pcode ";
                whr += " FROM event_price AS a ";
                whr += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                whr += " WHERE ";
                whr += " a.nidx <> " + m_parms.Event_Nidx.ToString();
                whr += " AND a.ocode = " + m_iOcode.ToString();
                whr += " AND a.hidden = 0) ";
            }

            if (GVar.ConfigDB.AddonMarsaYn == true && m_parms.Similar_Pcode != -1)
            {
                whr += " AND a.code not in (";
                whr += " SELECT a.pcode FROM(";
                whr += " SELECT a.pcode_b AS pcode FROM brameza_prod_similar AS a";
                whr += " WHERE";
                whr += " a.pcode_a = " + m_parms.Similar_Pcode.ToString();
                whr += " UNION ALL";
                whr += " SELECT";
                whr += " " + m_parms.Similar_Pcode.ToString() + " AS pcode";
                whr += " FROM DUAL) AS a";
                whr += " GROUP BY a.pcode";
                whr += " ) ";
            }

            sql = GetSqlSelect(null, -1, false);

            string strFindStr = string.Empty;

            // The identifier is parsed, with BizMode.BUY and 14 as arguments, only when m_UDI_Di
            // is empty; a value already held by the shared instance is reused as it is.
            if (m_modmdeq.m_UDI_Di == string.Empty)
            {
                m_modmdeq.ReadUDI(m_parms.FindText, BizMode.BUY, 14);
            }

            strFindStr = GMod.CnvSQLData(m_modmdeq.m_UDI_Di, false);

            // Matching needs non-blank text and at least one selected find-setup column; otherwise
            // only the general filters apply.
            if (m_parms.FindText.Trim() != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                whr += " AND (";
                whr += " a.udi_di = '" + strFindStr + "'";
                            
                whr += " OR a.pce_bcode1 = '" + strFindStr + "'";
                whr += " OR a.pce_bcode2 = '" + strFindStr + "'";
                whr += " OR a.pce_bcode3 = '" + strFindStr + "'";
                whr += " )";
            }

            if (string.IsNullOrEmpty(whr) == false)
            {
                sql = sql + " WHERE" + whr.Substring(4);
            }

            sql += " ORDER BY a.code";

            if (searchLimitBox != null && searchLimitBox.IsChecked == true)
            {
                sql = GVar.Db.MakeSqlLimit(sql, searchLimitBox.GetIntValue());
            }

            if (dt != null)
            {
                dt.Dispose();
            }
            dt = GVar.Db.GetDataTable(sql, true);

            if (dt != null)
            {
                System.Data.DataColumn newCol = new System.Data.DataColumn("qty", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);

                newCol = new System.Data.DataColumn("bowl", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);
                newCol = new System.Data.DataColumn("box", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);
                newCol = new System.Data.DataColumn("piece", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);

                newCol = new System.Data.DataColumn("box_jqty", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);
                newCol = new System.Data.DataColumn("bowl_jqty", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);
                newCol = new System.Data.DataColumn("piece_jqty", typeof(double));
                newCol.DefaultValue = 0;
                dt.Columns.Add(newCol);
                System.Data.DataColumn newCol2 = new System.Data.DataColumn("jqty", typeof(double));
                newCol2.DefaultValue = 0;
                dt.Columns.Add(newCol2);
            }
            GVar.Db.CreateTablePrimaryKey(dt, new string[] { "code" });

            #region 상품찾기창에서 동일 UDI코드의 값이 두개이상의 상품에 쓰이지말라는 법은 없기때문에 상품찾기창을 띄워줌
            // Unlike the barcode lookup there is no POS dialog. The numbered list is always built,
            // and the PC same-barcode option suppresses the prompt, so then nothing is picked.
            if (dt.Rows.Count > 1)
            {
                string selText = string.Empty;
                int intValue = 0;
                string strMsg = string.Format(J3Main.Properties.Resources.Str03704, m_parms.FindText) + "\n\n";
                strMsg += "------------------------------------------\n";
                strMsg += J3Main.Properties.Resources.Str03707 + "\n";
                strMsg += "------------------------------------------\n";

                int iCount = 1;
                string strProdName = string.Empty;
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    strProdName = dr["name"].ToString();
                    if (dr["norm"].ToString() != string.Empty)
                    {
                        strProdName += "(" + dr["norm"].ToString() + ")";
                    }

                    strMsg += iCount.ToString() + ". (" + dr["code1"].ToString() + ") (" + dr["code2"].ToString() + ") " + strProdName + "\n";
                    iCount++;
                }
                if (GVar.ConfigPC.GetValue("동일바코드상품검색창", "False") == "True")
                {                    
                    selText = "";
                }else
                {
                    selText = MjWpfForms.InputBox.Show((MainWindow)System.Windows.Application.Current.MainWindow, strMsg, "", "");
                }                

                if (int.TryParse(selText, out intValue) == true)
                {
                    iSelectRow = intValue - 1;
                    bChk = true;
                }
            }
            #endregion

            if (dt.Rows.Count == 1 || bChk == true)
            {
                // Out-of-range answers return without a result, leaving the general search to run.
                if (iSelectRow < 0 || iSelectRow >= dt.Rows.Count) return; //입력값이 검색값보다 크면 인덱스 오버이므로 그냥 리턴시켜버림

                dt.AcceptChanges();

                string sCode = dt.Rows[iSelectRow]["code"].ToString();
                // A UDI match is always taken as quantity 1, with no barcode-based quantity rule,
                // and that 1 is also the multiplier for set components.
                int iQty = 1;
                dt.Rows[iSelectRow]["qty"] = iQty;

                m_ReturnTable = dt.Clone();
                if (dt.Rows[iSelectRow]["set_yn"].ToString() == "0")
                {
                    m_ReturnTable.ImportRow(dt.Rows.Find(sCode));
                }
                else if (dt.Rows[iSelectRow]["set_yn"].ToString() == "1")
                {
                    if (m_parms.IsProdSetMulti == true)
                    {
                        if (m_parms.IsProdSetNoSelect == true)
                        {
                            System.Windows.MessageBox.Show(Properties.Resources.Str03669 + "\n\n" + Properties.Resources.Str03708, Properties.Resources.Str01055);
                            m_ReturnTable = null;
                        }
                        else
                        {
                            if (DataSelectSet(sCode, iQty) == false)
                            {
                                m_ReturnTable = null;
                            }
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(dt.Rows.Find(sCode));
                    }
                }
                else if (GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                {
                    if (m_parms.IsProdSetMulti_BoxManage2 == true)
                    {
                        if (DataSelectSet_BoxManage2(sCode, iQty) == false)
                        {
                            m_ReturnTable = null;
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(dt.Rows.Find(sCode));
                    }
                }
                else
                {
                    m_ReturnTable.ImportRow(dt.Rows.Find(sCode));
                }

                m_ReturnYn = true;
            }
        }

        /// <summary>
        /// Tests whether data matches the value of barcode column number position, using the
        /// operator saved for that column in the quick find-setup configuration. Indices 0-5 are
        /// piece and box codes, and 6-8 are bowl codes present only when bowl units are in use. An
        /// empty target or an index past the list gives false.
        /// </summary>
        public static bool FindBarCodeText(string target, int position, string data)
        {
            System.Collections.Generic.List<string> barCodeList = new System.Collections.Generic.List<string>();
            barCodeList.Add("pce_bcode1");
            barCodeList.Add("pce_bcode2");
            barCodeList.Add("pce_bcode3");
            barCodeList.Add("box_bcode1");
            barCodeList.Add("box_bcode2");
            barCodeList.Add("box_bcode3");
            if (GVar.IsBowlUse == true)
            {
                barCodeList.Add("bowl_bcode1");
                barCodeList.Add("bowl_bcode2");
                barCodeList.Add("bowl_bcode3");
            }

            if (!string.IsNullOrEmpty(target) && barCodeList.Count > position)
            {
                int firstStr = 0;
                int lastStr = 0;
                string strTemp = GMod.GetUserConfig("ProductInformalFindWindow_Quick_FindSetup", 1).GetValue("a." + barCodeList[position] + "_findop", "");
                // '*s*' means data occurs anywhere in target; for example target 'AB1234' and data
                // '123' match.
                if (strTemp.Equals("*s*"))
                {
                    if (target.Contains(data) == true)
                    {
                        return true;
                    }
                }
                else if (strTemp.Equals("s*"))
                {
                    // 's*' compares the first data.Length characters of target, which is a prefix
                    // test. Target '880123' with data '8801' takes '8801' and matches, while a
                    // target shorter than data cannot match.
                    if (target.Length < data.Length)
                    {
                        lastStr = target.Length;
                    }
                    else
                    {
                        lastStr = data.Length;
                    }
                    if (target.Substring(0, lastStr).Contains(data) == true)
                    {
                        return true;
                    }
                }
                else if (strTemp.Equals("*s"))
                {
                    // '*s' takes the last data.Length characters of target, which is a suffix
                    // test. Target '880123' with data '0123' gives start 2 and substring '0123', a
                    // match; the start is clamped to 0 when target is shorter.
                    firstStr = target.Length - data.Length;
                    if (firstStr < 0)
                    {
                        firstStr = 0;
                    }
                    if (target.Length < data.Length)
                    {
                        lastStr = target.Length;
                    }
                    else
                    {
                        lastStr = data.Length;
                    }
                    if (target.Substring(firstStr, lastStr).Contains(data) == true)
                    {
                        return true;
                    }
                }
                else
                {
                    // Any other operator, or none at all, requires the two strings to be equal.
                    if (target.Equals(data) == true)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
