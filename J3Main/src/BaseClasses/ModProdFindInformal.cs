/*
 * Looks up products for a find window from a search text and decides whether one product can be
 * handed straight back or a list must be shown. GetProdFindTable resets the shared static state,
 * loads settings and parameters through SetEnvironment, then tries direct-hit lookups (box-pack
 * lot, UDI value, barcode) before RefreshSheet runs the general list query built on GetSqlSelect.
 * The steps talk to each other through static fields, chiefly m_parms, m_iOcode, m_ReturnTable and
 * m_ReturnYn, so a direct hit sets m_ReturnYn and the list query is then skipped. Set and box
 * products can be expanded into their component rows, and list results can gain per-storehouse
 * stock and multi-price columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using J3Main.DbObject;
using MjLib;
using MjWpfForms;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// Every member is static, so the class holds the state of one search at a time and each call
    /// to GetProdFindTable overwrites what the previous search left in the shared fields.
    /// </summary>
    public static class ModProdFindInformal
    {
        #region select
        /// <summary>
        /// 상품검색
        /// </summary>
        /// <param name="_parms">ProductInformalFindWindow.Paramsで指定して下さい</param>
        /// <returns></returns>
        public static DataTable GetProdFindTable(object _parms)
        {
            // These three flags are cleared first because RefreshSheet returns at once when
            // m_ReturnYn is still true, and m_SelectEmptyYn is set again only when the placeholder
            // row is loaded further down; m_SelectEmptyReturnTable itself is not cleared here.
            m_ReturnTable = null;
            m_ReturnYn = false;
            m_SelectEmptyYn = false;

            if (GVar.ConfigDB.AddonRenlevik == true)
            {
                // m_modmdeq is assigned only here, and GetProdByUdicode, which dereferences it, is
                // reached only under the same add-on flag.
                m_modmdeq = ModRenlevik.Instance;
            }

            // 폼 환경 설정
            SetEnvironment(_parms);    
            // SetEnvironment has already run at this point, so m_parms is not null below: a null
            // argument becomes an empty Params. With AddonBritetiaCST the box-pack lot lookup goes
            // first and the barcode lookup is tried only when that lookup left m_ReturnTable null.
            if (GVar.ConfigDB.AddonBritetiaCST == true)
            {
                // 파인드텍스트가 입력되어 있을때만 소분박스 번호에 의한 검색 실행
                
                if (m_parms.FindText != string.Empty)
                {    
                    GetProdByMakeBoxPack(); // 소분박스 번호에 의한 검색 시작
                }
                // A ConfigDB flag (default False) switches the barcode-first lookup off even when
                // the caller asked for it, leaving the decision to the list search in
                // RefreshSheet; bool.Parse throws if the stored text is neither True nor False.
                if (m_parms.IsGetByBarCode && bool.Parse(GVar.ConfigDB.GetValue("바코드우선순위검색무시", "False")))
                {
                    m_parms.IsGetByBarCode = false;
                }

                // 파인드텍스트가 입력되어 있을때만 바코드에 의한 검색 실행
                if (m_parms.IsGetByBarCode && m_parms.FindText != string.Empty)
                {
                    // A non-null m_ReturnTable means GetProdByMakeBoxPack already resolved the
                    // text as a lot, and a barcode lookup would overwrite that result.
                    if (m_ReturnTable == null)
                    {
                        GetProdByBarCode(); // 바코드에 의한 검색 시작
                    }
                }
            }
            else
            {
                if (GVar.ConfigDB.AddonRenlevik == true)
                {
                    // The UDI lookup runs only for texts longer than 16 characters that start with
                    // one of four prefixes; the length test also keeps Substring(0, 4) inside the
                    // string. Example: "(01)123456789012345" (19 characters) qualifies, while a
                    // 13-character text never reaches the prefix checks.
                    if (m_parms.FindText != string.Empty && m_parms.FindText.Length > 16)
                    {
                        if (
                             m_parms.FindText.Substring(0, 2).Equals("01") ||
                             m_parms.FindText.Substring(0, 4).Equals("(01)") ||
                             m_parms.FindText.Substring(0, 1).Equals("+") ||
                             m_parms.FindText.Substring(0, 2).Equals("=/"))
                        {
                            GetProdByUdicode();    //UDICode에 의한 검색
                        }
                    }
                }
                if (m_parms.IsGetByBarCode && bool.Parse(GVar.ConfigDB.GetValue("바코드우선순위검색무시", "False")))
                {
                    m_parms.IsGetByBarCode = false;
                }

                // 파인드텍스트가 입력되어 있을때만 바코드에 의한 검색 실행
                if (m_parms.IsGetByBarCode && m_parms.FindText != string.Empty)
                {
                    // Unlike the AddonBritetiaCST branch, this runs even when the UDI lookup
                    // already produced a table, so a single barcode match replaces it, and a
                    // cancelled POS selection dialog clears it.
                    GetProdByBarCode(); // 바코드에 의한 검색 시작
                }
            }

            // With both AddonToolSmart and PosLimitFuntion on, the free list search is not
            // offered: if no direct lookup produced a table, a notice is shown, m_ReturnYn is set
            // and null is returned before RefreshSheet.
            if (GVar.ConfigDB.AddonToolSmart == true && GVar.Auth.PosLimitFuntion == true && m_ReturnTable == null)
            {
                MsgBox.ShowInformation(Properties.Resources.Str03672, GMod.GetApplicationProductName());
                m_ReturnYn = true;
                return null;
            }

            // m_bPOS_YN has to be copied before RefreshSheet, which reads it to decide whether
            // products flagged nosearch_pos are filtered out.
            m_bPOS_YN = m_parms.IsPosYn;

            // RefreshSheet does nothing when a direct lookup already set m_ReturnYn; otherwise it
            // either resolves a single hit or leaves the full candidate list in m_ReturnTable.
            RefreshSheet();

            // 사천한방형인 경우 무조건 띄워줌
            // 상품을 찾지 못했을때 MessageBox.Show("상품을 찾을 수 없습니다. 새로운 상품을 추가해 주십시오.");
            if (GVar.License.bWelrarioAgencyYn == true)
            {
                // These prompts fire only when the list query ran and returned zero rows; a null
                // m_ReturnTable skips them. Under this license flag the question is asked whether
                // or not IsAllowProdAddNew is set.
                if (m_parms.FindText != string.Empty && m_ReturnTable != null && m_ReturnTable.Rows.Count == 0)
                {
                    MessageBoxResult msgResult = MsgBox.ShowYesNo(
                        string.Format(Properties.Resources.Str03664 + "\n\n" + Properties.Resources.Str03702, m_parms.FindText, Properties.Resources.Str01433), 
                        Properties.Resources.Str03703, true);

                    if (msgResult == MessageBoxResult.Yes)
                    {
                        // Yes selects the product add-new path and also tries to load the
                        // placeholder row through DataSelectEmpty; m_SelectEmptyYn records whether
                        // that row is now available in m_SelectEmptyReturnTable.
                        m_parms.m_FindResultReturn = ProductInformalFindWindow.Params.FindResult.SHOW_PRODADDNEW;

                        if (DataSelectEmpty())
                        {
                            m_SelectEmptyYn = true;
                        }
                    }
                    else if (msgResult == MessageBoxResult.No)
                    {
                        m_ReturnYn = true;
                    }
                    // m_FindResultReturnYn is set after any answer, including one that is neither
                    // Yes nor No, so it marks that the empty-result question was asked.
                    m_parms.m_FindResultReturnYn = true;
                }
            }
            else
            {
                // 상품을 찾지 못했을때 MessageBox.Show("상품을 찾을 수 없습니다. 새로운 상품을 추가해 주십시오.");
                if (m_parms.FindText != string.Empty &&
                    m_ReturnTable != null && 
                    m_ReturnTable.Rows.Count == 0 &&
                    m_parms.IsAllowProdAddNew == true)
                {
                    // Three-way choice: Yes sets SHOW_ADDNEW, No sets SHOW_PRODADDNEW and loads
                    // the placeholder row, and any other result sets m_ReturnYn.
                    MessageBoxResult msgResult = MsgBox.ShowYesNoCancel(
                        string.Format(Properties.Resources.Str03664 + "\n\n" + Properties.Resources.Str03701, m_parms.FindText, Properties.Resources.Str01433),
                        Properties.Resources.Str03703);

                    if (msgResult == MessageBoxResult.Yes)
                    {
                        m_parms.m_FindResultReturn = ProductInformalFindWindow.Params.FindResult.SHOW_ADDNEW;
                    }
                    else if (msgResult == MessageBoxResult.No)
                    {
                        m_parms.m_FindResultReturn = ProductInformalFindWindow.Params.FindResult.SHOW_PRODADDNEW;

                        if (DataSelectEmpty())
                        {
                            m_SelectEmptyYn = true;
                        }
                    }
                    else
                    {
                        m_ReturnYn = true;
                    }

                    m_parms.m_FindResultReturnYn = true;
                }
                else if (m_parms.FindText != string.Empty &&
                         m_ReturnTable != null &&
                         m_ReturnTable.Rows.Count == 0 &&
                         m_parms.IsPosYn == true)
                {
                    // When adding is not allowed but the call comes from the POS, an empty result
                    // only shows a notice and marks the search as finished.
                    MsgBox.ShowInformation(Properties.Resources.Str14258, GMod.GetApplicationProductName());
                    m_ReturnYn = true;
                    m_parms.m_FindResultReturnYn = true;
                }
            }

            // The returned table can be a single resolved row or its expanded components, the full
            // candidate list, an empty list, or null; m_ReturnYn tells a resolved or abandoned
            // search apart from a list that still has to be shown.
            return m_ReturnTable;
        }
        /// <summary>
        /// Loads product code 1, the row the search queries exclude with a.code &lt;&gt; 1, as a
        /// placeholder for a product that does not exist yet, for the office in m_parms.Ocode when
        /// positive or else the logged-in user's office. Returns false with a message when no such
        /// row exists for that office.
        /// </summary>
        private static bool DataSelectEmpty()
        {
            string	sSql	= string.Empty;

            // qty and jqty are selected as literal zeros so the placeholder carries the quantity
            // columns the search tables add afterwards; the h join on tax_yn with cate_code 4 is
            // the same one GetSqlSelect uses to supply tax_name.
            sSql  = "SELECT  a.*, b.*, c.* , d.comp_name as cust_buy_name, 0 as qty, 0 as jqty, h.name as tax_name, '' as maker_code_name, '0' as lastyn  FROM product_m as a ";
            sSql += " INNER JOIN product_d as b ON a.code = b.pcode ";
            sSql += " INNER JOIN product_category as c on a.prod_cate_code = c.code ";
            sSql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as h on a.tax_yn = h.code and h.cate_code = 4" + GMod.GetTransWhr("h");
            sSql += " LEFT JOIN customers as d on b.cust_buy_code_d = d.code ";
            string sWhr = string.Empty;
            sWhr += " WHERE a.code = 1";
            if (m_parms.Ocode > 0)
            {
                sWhr += " AND b.ocode = " + m_parms.Ocode.ToString();
            }
            else
            {
                sWhr += " AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }

            m_SelectEmptyReturnTable = GVar.Db.GetDataTable(sSql + sWhr);
            // Without a placeholder row the add-new path cannot continue, so the message is shown
            // and false leaves m_SelectEmptyYn unset.
            if (m_SelectEmptyReturnTable.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str03671, Properties.Resources.Str01055);
                return false;
            }

            DataRow dtrow = m_SelectEmptyReturnTable.Rows[0];
            if (m_parms.IsQtyDefaultZero == false)
            {
                // Unless the caller wants quantities to start at zero, the placeholder starts at
                // 1, and it takes the search text as its name so the typed text is carried into
                // the new row.
                dtrow["qty"] = 1;
            }
            dtrow["name"] = m_parms.FindText.ToString();

            // AcceptChanges marks the edited row as Unchanged, so the two edits are not left
            // pending as modifications.
            m_SelectEmptyReturnTable.AcceptChanges();

            return true;
        }

        #endregion select

        #region private method

        /// <summary>
        /// 폼 생성 초기화
        /// </summary>
        /// <param name="_parms"></param>
        private static void SetEnvironment(object _parms)
        {
            // Both configs are per user; the FindSetup config key is built from m_cfgForm.GetID(),
            // so m_cfgForm has to be loaded first.
            m_cfgForm = GMod.GetUserConfig("ProductInformalFindWindow", 1);
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));

            // m_bSetUseYn and m_bBoxUseYn decide whether set products (set_yn 1) and box products
            // (set_yn 2) can appear in any search at all.
            m_bSetUseYn = (bool)GVar.ConfigDB.AddonProductSet;
            m_bBoxUseYn = (bool)GVar.ConfigDB.AddonBoxManage2;
            // The four customer and office restriction flags are reloaded from ConfigDB on every
            // search, which overwrites whatever the public SetEnvironment(bool, bool, bool, bool)
            // overload stored before.
            m_bCustProdView = bool.Parse(GVar.ConfigDB.GetValue("거래처별지정상품만검색", "False"));

            m_bCustPCategoryView = bool.Parse(GVar.ConfigDB.GetValue("거래처별지정상품소분류만검색", "False"));
            m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));
            m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));
            // These two come from the PC-level config rather than the shared database config, so
            // they can differ per workstation; they switch the per-storehouse stock columns and
            // the multi-price columns in RefreshSheet.
            m_bStoreHouses = bool.Parse(GVar.ConfigPC.GetValue("상품검색시창고별재고", "False"));
            m_bMutilPrice = bool.Parse(GVar.ConfigPC.GetValue("상품검색시다중단가검색", "False"));

            // A new SearchLimitBox is built on each search; this class does not place it in any
            // window and uses it only to carry the row-limit setting from m_cfgForm into
            // MakeSqlLimit.
            searchLimitBox = new J3Main.UserControls.SearchLimitBox();
            searchLimitBox.Name = "searchLimitBox";
            searchLimitBox.Setting(m_cfgForm);

            // A null argument yields an empty Params; any other object must be a
            // ProductInformalFindWindow.Params or the cast throws InvalidCastException.
            if (_parms == null)
            {
                m_parms = new ProductInformalFindWindow.Params(string.Empty);
            }
            else
            {
                m_parms = (ProductInformalFindWindow.Params)_parms;
            }

            // m_iOcode is the office most queries filter on: the office from the parameters when
            // positive, otherwise the logged-in user's office. GetSqlSelect can still overwrite it
            // when called with an ocode.
            if (m_parms.Ocode > 0)
            {
                m_iOcode = m_parms.Ocode;
            }
            else
            {
                m_iOcode = GVar.LoginUser.OfficeCode;
            }

            // The barcode column names registered here reappear as config key prefixes (name +
            // "_findsel" or "_findop") in GetProdByBarCode and FindBarCodeText, so a rename has to
            // be made in all three places.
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

            // Bowl barcode columns are registered only when bowls are in use, matching the three
            // extra entries GetProdByBarCode and FindBarCodeText add under the same flag.
            if(GVar.IsBowlUse == true)
            {
                m_FindSetupWindow.AddA("a.bowl_bcode1", Properties.Resources.Str02957, FindSetupWindow.OperatorType.EQUAL, true);
                m_FindSetupWindow.AddA("a.bowl_bcode2", Properties.Resources.Str02958, FindSetupWindow.OperatorType.EQUAL, true);
                m_FindSetupWindow.AddA("a.bowl_bcode3", Properties.Resources.Str02960, FindSetupWindow.OperatorType.EQUAL, true);
            }

            // Ten user-defined columns are registered in every case; a configured label is used
            // when one exists, otherwise a generic resource label followed by the number, e.g.
            // label + "3" for a.user_define3.
            for (int i = 1; i <= 10; i++)
            {
                string sAdditem = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i, "");
                if (sAdditem != string.Empty)
                {
                    m_FindSetupWindow.AddA("a.user_define" + i, sAdditem, FindSetupWindow.OperatorType.EQUAL, true);
                }
                else
                {
                    m_FindSetupWindow.AddA("a.user_define" + i, Properties.Resources.Str01794 + i, FindSetupWindow.OperatorType.EQUAL, true);
                }
            }

            m_FindSetupWindow.LoadRecentSetting();
        }

        /// <summary>
        /// 바코드를 이용한 조회
        /// </summary>
        private static void GetProdByBarCode()
        {
            // Looks for the product whose barcode columns match FindText, with the same visibility
            // filters as the list search. On a single hit, or when the user picks one of several,
            // it fills m_ReturnTable and sets m_ReturnYn. iSelect is a 0-based row index and
            // bResult records whether the user gave a parsable choice.
            bool bResult = false;
            int iSelect = 0;  // 0부터 시작
            string sSql;
            string sWhr = string.Empty;
            DataTable dtProd = null;

            // Every condition is appended with a leading " AND" and this first one is
            // unconditional, so sWhr is never empty; the WHERE clause is later formed with
            // Substring(4), which strips that first " AND". Example: " AND a.code <> 1 AND
            // a.hidden = 0" becomes " WHERE a.code <> 1 AND a.hidden = 0".
            sWhr += " AND a.code <> 1";

            if (m_parms.IsShowHiddenData == false)
            {
                sWhr += " AND a.hidden = 0";
            }

            // With office-specific product visibility on, the office row in product_d (alias b)
            // must be unhidden as well as the master row.
            if (m_bOfficeProdView == true)
            {
                sWhr += " AND b.hidden = 0";
            }

            //Allalor - 시스템 영업 경우 미판매 상품 체크박스 상태에 따라 검색되지 않음
            if(GVar.ConfigDB.AddonAllalor == true)
            {
                // Under AddonAllalor, a sale-mode search with IsAllalorProdSerch keeps only
                // products whose goods_saletype is 0.
                if (m_parms.IsAllalorProdSerch == true && m_parms.BizMode == BizMode.SALE)
                {
                    sWhr += " AND a.goods_saletype = 0";
                }
            }

            // Set products are excluded unless sets are enabled and the caller asks for them with
            // IsShowSetData; the chkSetOnly form setting then narrows the result to sets alone.
            if (m_bSetUseYn)
            {
                if (m_parms.IsShowSetData == false)
                {
                    sWhr += " AND a.set_yn <> 1";
                }
                else
                {
                    if (m_cfgForm.GetValue("chkSetOnly", "False") == "True")
                        sWhr += " AND a.set_yn = 1";
                }
            }
            else
            {
                sWhr += " AND a.set_yn <> 1";
            }

            // Box products appear only when box management is on and the caller sets
            // IsShowBoxData.
            if (m_bBoxUseYn == false)
            {
                sWhr += " AND a.set_yn <> 2";
            }
            else
            {
                if (m_parms.IsShowBoxData == false)
                {
                    sWhr += " AND a.set_yn <> 2";
                }
            }

            // -1 means no event; otherwise products already attached to that event, when the event
            // belongs to this office and is not hidden, are left out.
            if (m_parms.Event_Nidx != -1)
            {
                sWhr += " AND a.code not in (";
                sWhr += " SELECT b.pcode ";
                sWhr += " FROM event_price AS a ";
                sWhr += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                sWhr += " WHERE ";
                sWhr += " a.nidx = " + m_parms.Event_Nidx.ToString();
                sWhr += " AND a.ocode = " + m_iOcode.ToString();
                sWhr += " AND a.hidden = 0) ";
            }
            
            // 매차 대체상품으로 지정된 상품검색에서 제외
            if (GVar.ConfigDB.AddonMarsaYn && m_parms.Similar_Pcode != -1)
            {
                sWhr += " AND a.code not in (";
                sWhr += " SELECT a.pcode FROM(";
                sWhr += " SELECT a.pcode_b AS pcode FROM brameza_prod_similar AS a";
                sWhr += " WHERE";
                sWhr += " a.pcode_a = " + m_parms.Similar_Pcode.ToString();
                sWhr += " UNION ALL";
                sWhr += " SELECT";
                sWhr += " " + m_parms.Similar_Pcode.ToString() + " AS pcode";
                sWhr += " FROM DUAL) AS a";
                sWhr += " GROUP BY a.pcode";
                sWhr += " ) ";
            }

            // Products already listed in makejobpath_d for MakeJob_Midx at step MakeJob_Seq are
            // excluded; -1 disables this filter.
            if (m_parms.MakeJob_Midx != -1)
            {
                sWhr += " AND a.code not in (";
                sWhr += " SELECT a.pcode FROM makejobpath_d AS a";
                sWhr += " WHERE ";
                sWhr += " a.midx = " + m_parms.MakeJob_Midx.ToString();
                sWhr += " AND a.seq = " + m_parms.MakeJob_Seq.ToString();
                sWhr += " ) ";

            }


            // GetSqlSelect builds the SELECT and JOIN part from the current m_parms and m_iOcode;
            // the WHERE text assembled here is appended to it afterwards.
            sSql = GetSqlSelect();

            #region 바코드 처리(SQL  WHERE 구문 조건설정)

            // The barcode condition is added only when there is a search text and FindSetupWindow
            // reports at least one selected column; otherwise the query carries the visibility
            // filters alone.
            if (m_parms.FindText != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                // The candidate columns are the three piece and three box barcodes, plus three
                // bowl barcodes when bowls are used.
                List<string> barcodeColumn = new List<string>();

                barcodeColumn.Add("a.pce_bcode1");
                barcodeColumn.Add("a.pce_bcode2");
                barcodeColumn.Add("a.pce_bcode3");
                barcodeColumn.Add("a.box_bcode1");
                barcodeColumn.Add("a.box_bcode2");
                barcodeColumn.Add("a.box_bcode3");

                if (GVar.IsBowlUse == true)
                {
                    barcodeColumn.Add("a.bowl_bcode1");
                    barcodeColumn.Add("a.bowl_bcode2");
                    barcodeColumn.Add("a.bowl_bcode3");
                }

                List<string> whereItems = new List<string>();

                for (int i = 0; i < barcodeColumn.Count; i++)
                {
                    // A column is searched when its _findsel value in the
                    // ProductInformalFindWindow_FindSetup user config is missing or "True", so a
                    // column that was never configured is searched.
                    string sBarCodeSetting = GMod.GetUserConfig("ProductInformalFindWindow_FindSetup", 1).GetValue("" + barcodeColumn[i] + "_findsel", "");

                    if (string.IsNullOrEmpty(sBarCodeSetting) || sBarCodeSetting.Equals("True"))
                    {
                        whereItems.Add(barcodeColumn[i]);
                    }
                }

                // Each chosen column becomes one OR term inside a single parenthesised group, so
                // the whole group is ANDed with the visibility filters.
                if (whereItems.Count > 0)
                {
                    sWhr = sWhr + " AND (";
                    for (int i = 0; i < whereItems.Count; i++)
                    {
                        if (i > 0)
                            sWhr = sWhr + " OR ";

                        sWhr = sWhr + whereItems[i];

                        // The operator is read from the _findop key of the
                        // ProductFindWindow_FindSetup config: empty or "=" is an exact match,
                        // "*s*" contains, "s*" starts with and "*s" ends with. Example: with "s*"
                        // and the text "880" the term is a.pce_bcode1 LIKE '880%'.
                        string sBarCodeSetting = GMod.GetUserConfig("ProductFindWindow_FindSetup", 1).GetValue("" + whereItems[i] + "_findop", "");

                        if (string.IsNullOrEmpty(sBarCodeSetting))
                        {
                            sWhr = sWhr + " = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        }
                        else if (sBarCodeSetting.Equals("*s*"))
                        {
                            sWhr = sWhr + " LIKE '%" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "%'";
                        }
                        else if (sBarCodeSetting.Equals("s*"))
                        {
                            sWhr = sWhr + " LIKE '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "%'";
                        }
                        else if (sBarCodeSetting.Equals("*s"))
                        {
                            sWhr = sWhr + " LIKE '%" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        }
                        else if (sBarCodeSetting.Equals("="))
                        {
                            sWhr = sWhr + " = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        }
                    }
                    sWhr = sWhr + ")";
                }
                else
                {
                    // When the per-column settings exclude every column, the search falls back to
                    // exact matches on all piece and box barcodes, and under AddonAllalor also on
                    // positions 4 to 20 of each kind, which the configurable list above does not
                    // cover.
                    if (GVar.IsBowlUse == false)
                    {
                        sWhr = sWhr + " AND ( a.pce_bcode1 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        sWhr = sWhr + " OR a.pce_bcode2 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        sWhr = sWhr + " OR a.pce_bcode3 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        sWhr = sWhr + " OR a.box_bcode1 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        sWhr = sWhr + " OR a.box_bcode2 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        sWhr = sWhr + " OR a.box_bcode3 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        if (GVar.ConfigDB.AddonAllalor == true)
                        {
                            sWhr = sWhr + " OR a.pce_bcode4 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode5 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode6 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode7 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode8 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode9 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode10 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode11 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode12 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode13 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode14 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode15 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode16 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode17 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode18 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode19 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode20 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";

                            sWhr = sWhr + " OR a.box_bcode4 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode5 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode6 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode7 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode8 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode9 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode10 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode11 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode12 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode13 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode14 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode15 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode16 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode17 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode18 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode19 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode20 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        }
                        sWhr = sWhr + ")";
                    }
                    else
                    {
                        // Same fallback with the three bowl barcodes added; under AddonAllalor
                        // bowl positions 4 to 20 are added as well.
                        sWhr = sWhr + " AND ( a.pce_bcode1 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        sWhr = sWhr + " OR a.pce_bcode2 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        sWhr = sWhr + " OR a.pce_bcode3 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        sWhr = sWhr + " OR a.box_bcode1 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        sWhr = sWhr + " OR a.box_bcode2 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        sWhr = sWhr + " OR a.box_bcode3 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        sWhr = sWhr + " OR a.bowl_bcode1 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        sWhr = sWhr + " OR a.bowl_bcode2 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        sWhr = sWhr + " OR a.bowl_bcode3 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        if (GVar.ConfigDB.AddonAllalor == true)
                        {
                            sWhr = sWhr + " OR a.pce_bcode4 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode5 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode6 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode7 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode8 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode9 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode10 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode11 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode12 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode13 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode14 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode15 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode16 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode17 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode18 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode19 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.pce_bcode20 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";

                            sWhr = sWhr + " OR a.box_bcode4 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode5 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode6 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode7 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode8 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode9 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode10 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode11 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode12 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode13 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode14 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode15 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode16 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode17 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode18 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode19 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.box_bcode20 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";

                            sWhr = sWhr + " OR a.bowl_bcode4 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.bowl_bcode5 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.bowl_bcode6 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.bowl_bcode7 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.bowl_bcode8 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.bowl_bcode9 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.bowl_bcode10 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.bowl_bcode11 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.bowl_bcode12 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.bowl_bcode13 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.bowl_bcode14 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.bowl_bcode15 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.bowl_bcode16 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.bowl_bcode17 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.bowl_bcode18 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.bowl_bcode19 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                            sWhr = sWhr + " OR a.bowl_bcode20 = '" + GMod.CnvSQLData(m_parms.FindText.Trim(), false) + "'";
                        }
                        sWhr = sWhr + ")";
                    }
                }
            }
            #endregion
            //구매처 매칭시 자동으로 검색되는 설정
            if ((int)m_parms.BizMode == (int)BizMode.BUY && bool.Parse(GVar.ConfigPC.GetValue("주매입처상품만검색", "False"))
                  && m_parms.Ccode != 0
                  && GVar.Auth.IsVisibleCustBuyInfo == true)
            {
                // In purchase mode, with the PC setting on, a customer given and purchase info
                // visible to the user, only products whose a.cust_buy_code equals Ccode are
                // matched.
                sWhr += string.Format(" AND a.cust_buy_code = {0}", m_parms.Ccode);
            }
            if (string.IsNullOrEmpty(sWhr) == false)
            {
                // Substring(4) removes the leading " AND" of the first condition; the test is true
                // here because sWhr started non-empty.
                sSql += " WHERE" + sWhr.Substring(4);
            }

            // Sort order comes from the ProductFindWindow user config: 0 by code1, 1 by name, 2 by
            // code2, 3 by latest product_d update first; any other number leaves the query
            // unordered and non-numeric text makes int.Parse throw. The order matters because the
            // numbers in the selection prompt refer to these rows.
            int iOrder = int.Parse(GMod.GetUserConfig("ProductFindWindow", 1).GetValue("정렬기준", "0"));
            if (iOrder == 0)
                sSql += " ORDER BY a.code1, a.name, a.norm ";
            else if (iOrder == 1)
                sSql += " ORDER BY a.name, a.norm, a.code1 ";
            else if (iOrder == 2)
                sSql += " ORDER BY a.code2, a.name, a.norm ";
            else if (iOrder == 3)
                sSql += " ORDER BY b.data_updated DESC, a.code1, a.name, a.norm ";
            // When the limit box is checked, the statement goes through MakeSqlLimit with the
            // configured row count.
            if (searchLimitBox != null && searchLimitBox.IsChecked)
            {
                sSql = GVar.Db.MakeSqlLimit (sSql, searchLimitBox.GetIntValue ());
            }

            if (dtProd != null)
            {
                dtProd.Dispose();
            }

            dtProd = GVar.Db.GetDataTable(sSql);

            // Eight quantity columns are appended on the client side with default 0, so every
            // fetched row starts with zero quantities; BarcodeApplyQty and the set expansion later
            // write into qty.
            if (dtProd != null)
            {
                DataColumn dtcol1 = new DataColumn("qty", typeof(double));
                dtcol1.DefaultValue = 0;
                dtProd.Columns.Add(dtcol1);

                dtcol1 = new DataColumn("bowl", typeof(double));
                dtcol1.DefaultValue = 0;
                dtProd.Columns.Add(dtcol1);

                dtcol1 = new DataColumn("box", typeof(double));
                dtcol1.DefaultValue = 0;
                dtProd.Columns.Add(dtcol1);

                dtcol1 = new DataColumn("piece", typeof(double));
                dtcol1.DefaultValue = 0;
                dtProd.Columns.Add(dtcol1);

                dtcol1 = new DataColumn("box_jqty", typeof(double));
                dtcol1.DefaultValue = 0;
                dtProd.Columns.Add(dtcol1);

                dtcol1 = new DataColumn("bowl_jqty", typeof(double));
                dtcol1.DefaultValue = 0;
                dtProd.Columns.Add(dtcol1);

                dtcol1 = new DataColumn("piece_jqty", typeof(double));
                dtcol1.DefaultValue = 0;
                dtProd.Columns.Add(dtcol1);

                DataColumn dtcol = new DataColumn("jqty", typeof(double));
                dtcol.DefaultValue = 0;
                dtProd.Columns.Add(dtcol);
            }
            // A primary key on code lets Rows.Find(pcode) locate the chosen row further down.
            GVar.Db.CreateTablePrimaryKey(dtProd, "code");

            // 바코드 검색시 2건이상 발견 되었을때 Dig 팝업
            if (dtProd.Rows.Count > 1)
            {
                // Two or more matches need a choice. rtnString ends as a 1-based row number or as
                // something unparsable; with the PC same-barcode setting on it stays empty,
                // nothing is picked here, and the full list is left to RefreshSheet.
                string rtnString = string.Empty;

                if (GVar.ConfigPC.GetValue("동일바코드상품검색창", "False") == "True")
                {
                    rtnString = string.Empty;
                }
                else if (m_parms.IsPosYn == true)
                {
                    // At the POS a dedicated dialog lists the rows; its selected DataRow is turned
                    // into a 1-based number so it goes through the same parsing as a typed answer.
                    // Cancelling clears the result and sets m_ReturnYn, which ends the whole
                    // search with null.
                    SameBarcodeProdSelectDialog dig = new SameBarcodeProdSelectDialog(m_parms.FindText, dtProd);

                    if (dig.ShowDialog() == true)
                    {
                        rtnString = (dtProd.Rows.IndexOf(dig.SelectionRow) + 1).ToString();
                    }
                    else
                    {
                        m_ReturnTable = null;
                        m_ReturnYn = true;
                    }
                }
                else
                {
                    // Elsewhere a text prompt lists each candidate as "n. (code1) (code2)
                    // name(norm)" in query order and the user types n.
                    string sMsg = string.Format(Properties.Resources.Str03704, m_parms.FindText) + "\n\n";
                    sMsg += "------------------------------------------\n";
                    sMsg += Properties.Resources.Str03707 + "\n";
                    sMsg += "------------------------------------------\n";
                    int iSeq = 1;
                    foreach (DataRow dr in dtProd.Rows)
                    {
                        string sProdInfo = dr["name"].ToString();

                        if (dr["norm"].ToString() != string.Empty)
                        {
                            sProdInfo += "(" + dr["norm"].ToString() + ")";
                        }
                        sMsg += iSeq.ToString() + ". (" + dr["code1"].ToString() + ") (" + dr["code2"].ToString() + ") " + sProdInfo + "\n";
                        iSeq++;
                    }

                    rtnString = InputBox.Show((MainWindow)System.Windows.Application.Current.MainWindow, sMsg, "", "");
                }

                // A parsable answer becomes a 0-based index. Example: with three rows, typing 2
                // gives iSelect 1, the second row; typing 0 or 4 gives -1 or 3, which the range
                // check below rejects without setting a result.
                int temp = 0;
                bResult = int.TryParse(rtnString, out temp);

                iSelect = 0;
                if (bResult == true)
                {
                    iSelect = (int)temp - 1;
                }
            }

            // A single hit is taken at index 0; with several rows a parsed choice is needed. An
            // empty or non-numeric answer leaves bResult false, so no result is set and
            // RefreshSheet runs later.
            if (dtProd.Rows.Count == 1 || bResult == true)
            {
                if (iSelect < 0 || iSelect >= dtProd.Rows.Count)
                {
                    return;
                }

                //수량을 몇개로 해놓을지 세팅해줌
                BarcodeApplyQty(dtProd.Rows[iSelect], m_parms.FindText);
                // m_iSet_Cnt is reset before a possible DataSelectSet call so that the first
                // expanded set is numbered 1 in set_cnt.
                m_iSet_Cnt = 0;

                // AcceptChanges commits the quantity written by BarcodeApplyQty; ImportRow keeps a
                // row's state when it copies the row.
                dtProd.AcceptChanges();
                string pcode = dtProd.Rows[iSelect]["code"].ToString();

                //FIND TEXT POSITION 3(부분품목)일 경우 지정수량만큼 수량 입력
                if (GVar.ConfigDB.AddonMelsavia == true)
                {
                    // Under AddonMelsavia in sale mode, a scan equal to the third piece barcode
                    // with a nonzero pce_bcode3_qty uses that quantity instead. Example:
                    // pce_bcode3_qty 6 makes qty 6 whatever BarcodeApplyQty chose.
                    if (dtProd.Rows[iSelect]["pce_bcode3"].ToString() == m_parms.FindText &&
                         m_parms.BizMode == BizMode.SALE
                         && double.Parse(dtProd.Rows[iSelect]["pce_bcode3_qty"].ToString()) != 0)
                    {
                        dtProd.Rows[iSelect]["qty"] = dtProd.Rows[iSelect]["pce_bcode3_qty"];
                    }
                }

                //수량
                int qty = int.Parse(dtProd.Rows[iSelect]["qty"].ToString());

                // Clone copies only the schema, so m_ReturnTable starts empty with the same
                // columns and receives just the chosen row or its components.
                m_ReturnTable = dtProd.Clone();

                // set_yn 0 is a plain product, 1 a set, and any other value falls through to the
                // box branch.
                if (dtProd.Rows[iSelect]["set_yn"].ToString() == "0") //일반 상품
                {
                    m_ReturnTable.ImportRow(dtProd.Rows.Find(pcode));
                }
                else if (dtProd.Rows[iSelect]["set_yn"].ToString() == "1") //세트 상품
                {
                    // A set is returned as itself, or with IsProdSetMulti expanded into its
                    // components; when IsProdSetNoSelect is also set the set is refused with a
                    // message and the result becomes null.
                    if (m_parms.IsProdSetMulti == true)
                    {
                        if (m_parms.IsProdSetNoSelect == true)
                        {
                            System.Windows.MessageBox.Show(Properties.Resources.Str03669 + "\n\n" + Properties.Resources.Str03708, Properties.Resources.Str01055);
                            m_ReturnTable = null;
                        }
                        else
                        {
                            // DataSelectSet adds the component rows with quantities scaled by qty
                            // and returns false when the set has no components in this office.
                            if (DataSelectSet(pcode, qty) == false)
                            {
                                m_ReturnTable = null;
                            }
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(dtProd.Rows.Find(pcode));
                    }
                }
                else    //박스 상품
                {
                    //소분박스InBox설정
                    if (GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2 == true)
                    {
                        // With the box add-on and IsProdSetMulti_BoxManage2, a box is expanded
                        // into its contents through DataSelectSet_BoxManage2; otherwise the box
                        // row itself is returned.
                        if (m_parms.IsProdSetMulti_BoxManage2 == true)
                        {
                            if (DataSelectSet_BoxManage2(pcode, qty) == false)
                            {
                                m_ReturnTable = null;
                            }
                        }
                        else
                        {
                            m_ReturnTable.ImportRow(dtProd.Rows.Find(pcode));
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(dtProd.Rows.Find(pcode));
                    }
                }

                // m_ReturnYn is set even when m_ReturnTable was nulled by a refused or empty set,
                // so RefreshSheet is skipped and GetProdFindTable returns null.
                m_ReturnYn = true;
            }
        }

        /// <summary>
        /// 바코드타입 및 코드에따른 Qty적용
        /// </summary>
        /// <param name="dataRow"></param>
        public static void BarcodeApplyQty(DataRow dataRow, string sFindText)
        {
            //수량초기화옵션 체크시 초기화
            if (m_parms.IsQtyDefaultZero == true)
            {
                // With the zero-quantity option the row is forced to 0 and no barcode rule runs,
                // even when an earlier step such as the box-pack default had set a quantity.
                dataRow["qty"] = 0;
                return;
            }

            //수량이 초기화 되어 잇는경우에만 
            if (int.Parse(dataRow["qty"].ToString()) == 0)
            {
                // Sets a starting quantity from the barcode that matched, only while qty is still
                // 0. Positions 0 to 8 are three piece, three box and three bowl barcodes; each
                // position's type comes from the ConfigDB setting for barcode i+1, defaulting to i
                // / 3. Type 0 gives 1, type 1 gives packqty when boxes are used, type 2 gives
                // bowlpackqty when bowls are used, and a zero pack size or unused unit gives 1.
                // Example: a match on box_bcode1 (i = 3) with packqty 12 and boxes in use sets qty
                // 12.
                string[] barcodes = { "pce_bcode1", "pce_bcode2", "pce_bcode3", "box_bcode1", "box_bcode2", "box_bcode3", "bowl_bcode1", "bowl_bcode2", "bowl_bcode3" };

                for(int i = 0; i < 9; i++)
                {
                    // Both sides are upper-cased so the comparison ignores case. The loop does not
                    // stop at a match, so a later matching position overwrites an earlier one;
                    // bowl positions cannot match when bowls are off because FindBarCodeText's
                    // list then holds six entries. A type value other than 0, 1 or 2 leaves qty
                    // unchanged.
                    if (FindBarCodeText(dataRow[barcodes[i]].ToString().ToUpper(), i, sFindText.ToUpper()) == true) //순서및 바코드 체크
                    {
                        if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드" + (i + 1) + "타입", (i / 3).ToString())) == 0)
                        {
                            dataRow["qty"] = 1;
                        }
                        else if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드" + (i + 1) + "타입", (i / 3).ToString())) == 1)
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
                        else if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드" + (i + 1) + "타입", (i / 3).ToString())) == 2)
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
                    }//if
                }//for
            }//if
        }

        /// <summary>
        /// Builds the general product list for FindText with the barcode search's visibility
        /// filters plus category, customer and POS filters, then adds optional stock and
        /// multi-price columns. A one-row list is treated as a direct hit and resolved like a
        /// barcode match unless a PC setting (default False) turns that off.
        /// </summary>
        private static void RefreshSheet()
        {
            if (m_ReturnYn == true)
            {
                return;
            }

            string sWhr = string.Empty;
            string sSql;
            DataTable dtcurr = null;

            sWhr += " AND a.code <> 1";

            if (m_parms.IsShowHiddenData == false)
            {
                sWhr += " AND a.hidden = 0";
            }

            if (m_bOfficeProdView == true)
            {
                sWhr += " AND b.hidden = 0";
            }

            //Allalor - 시스템 영업 경우 미판매 상품 체크박스 상태에 따라 검색되지 않음
            if (GVar.ConfigDB.AddonAllalor == true)
            {
                if (m_parms.IsAllalorProdSerch == true && m_parms.BizMode == BizMode.SALE)
                {
                    sWhr += " AND a.goods_saletype = 0";
                }
            }

            // With an empty search text and a positive category stored in the form config under
            // cmbProduct, the list is limited to categories whose code2 starts with that number.
            // Example: cmbProduct 12 adds c.code2 LIKE '12%'.
            if (m_parms.FindText == "" && int.Parse(m_cfgForm.GetValue("cmbProduct", "-1")) > 0)
            {
                sWhr += " AND c.code2 LIKE '" + int.Parse(m_cfgForm.GetValue("cmbProduct", "-1")) + "%'";
            }

            if (m_bSetUseYn)
            {
                if (m_parms.IsShowSetData == false)
                {
                    sWhr += " AND a.set_yn <> 1";
                }
                else
                {
                    if (m_cfgForm.GetValue("chkSetOnly", false.ToString()) == true.ToString())
                        sWhr += " AND a.set_yn = 1";
                }
            }
            else
            {
                sWhr += " AND a.set_yn <> 1";
            }

            if (m_bBoxUseYn == false)
            {
                sWhr += " AND a.set_yn <> 2";
            }
            else
            {
                if (m_parms.IsShowBoxData == false)
                {
                    sWhr += " AND a.set_yn <> 2";
                }
            }

            if (m_parms.Event_Nidx != -1)
            {
                sWhr += " AND a.code not in (";
                sWhr += " SELECT b.pcode ";
                sWhr += " FROM event_price AS a ";
                sWhr += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                sWhr += " WHERE ";
                sWhr += " a.nidx = " + m_parms.Event_Nidx.ToString();
                sWhr += " AND a.ocode = " + m_iOcode.ToString();
                sWhr += " AND a.hidden = 0) ";
            }

            // The list search applies the customer restriction through product_buy for the searched
            // office, not through cust_buy_code as the barcode search does.
            if ((int)m_parms.BizMode == (int)BizMode.BUY && bool.Parse(GVar.ConfigPC.GetValue("주매입처상품만검색", "False"))
                    && m_parms.Ccode != 0
                    && GVar.Auth.IsVisibleCustBuyInfo == true)
            {
                sWhr += " AND a.code in ( SELECT pcode FROM product_buy WHERE ocode = "
                     + m_iOcode
                     + " AND ccode = "
                     + m_parms.Ccode + " ) ";
            }

            // 매차 대체상품으로 지정된 상품검색에서 제외
            if (GVar.ConfigDB.AddonMarsaYn && m_parms.Similar_Pcode != -1)
            {
                sWhr += " AND a.code not in (";
                sWhr += " SELECT a.pcode FROM(";
                sWhr += " SELECT a.pcode_b AS pcode FROM brameza_prod_similar AS a";
                sWhr += " WHERE";
                sWhr += " a.pcode_a = " + m_parms.Similar_Pcode.ToString();
                sWhr += " UNION ALL";
                sWhr += " SELECT";
                sWhr += " " + m_parms.Similar_Pcode.ToString() + " AS pcode";
                sWhr += " FROM DUAL) AS a";
                sWhr += " GROUP BY a.pcode";
                sWhr += " ) ";
            }

            if (m_parms.MakeJob_Midx != -1)
            {
                sWhr += " AND a.code not in (";
                sWhr += " SELECT a.pcode FROM makejobpath_d AS a";
                sWhr += " WHERE ";
                sWhr += " a.midx = " + m_parms.MakeJob_Midx.ToString();
                sWhr += " AND a.seq = " + m_parms.MakeJob_Seq.ToString();
                sWhr += " ) ";

            }

            // POS창 비활성화 상품은 포스창에서 제외
            if (m_bPOS_YN == true)
            {
                // At the POS with AddonZalletra563Yn, products flagged nosearch_pos are filtered
                // out unless the POS setup setting read here is True.
                if(GVar.ConfigDB.AddonZalletra563Yn == true) {
                    if(GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_포스창비활성화상품표기", false.ToString()) == false.ToString())
                    {
                        sWhr += string.Format(" AND a.nosearch_pos = 0");
                    }
                }
            }

            // bIgnoreSpace and OptSearchSpaceCut are passed to FindSetupWindow.GetSQL, which
            // builds the text condition for the configured columns.
            bool bIgnoreSpace = bool.Parse(m_cfgForm.GetValue("상품검색시공백무시", "False"));

            sSql = GetSqlSelect();

            #region 바코드 처리

            if (m_parms.FindText != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                // IsFindOneProd narrows the search to an exact code1 match instead of the
                // configured multi-column condition.
                if(m_parms.IsFindOneProd)
                {
                    sWhr += string.Format(" AND a.code1 = '{0}'", GMod.CnvSQLData(m_parms.FindText, false));
                }
                else
                { 
                    sWhr = sWhr + " AND (" + m_FindSetupWindow.GetSQL(m_parms.FindText, bIgnoreSpace, GVar.ConfigDB.OptSearchSpaceCut) + ")";
                }

                //기초코드정보, 상품현황 백슬래쉬입력시 \가 4개 들어가므로 수정
                if (m_parms.FindText.Contains("\\") == true)
                {
                    // Collapses each run of eight backslash characters in the generated condition
                    // to four, so a typed backslash is compared with the escaping count the stored
                    // data needs.
                    sWhr = sWhr.Replace("\\\\\\\\\\\\\\\\", "\\\\\\\\");
                }
            }

            #endregion

            // Same leading " AND" trim as in the barcode search; sWhr is never empty here either.
            if (string.IsNullOrEmpty(sWhr) == false)
            {
                sSql += " WHERE" + sWhr.Substring(4);
            }

            // The list is ordered by product code, not by the user-selectable order used in the
            // barcode and box-pack searches.
            sSql += " ORDER BY a.code";
            if (searchLimitBox != null && searchLimitBox.IsChecked)
            {
                sSql = GVar.Db.MakeSqlLimit (sSql, searchLimitBox.GetIntValue ());
            }
            if (dtcurr != null)
            {
                dtcurr.Dispose();
            }

            dtcurr = GVar.Db.GetDataTable(sSql);

            if (dtcurr != null)
            {
                // Same eight zero-default quantity columns as the barcode search, so a row taken
                // from this list has the same columns as a direct hit.
                DataColumn dtcol1 = new DataColumn("qty", typeof(double));
                dtcol1.DefaultValue = 0;
                dtcurr.Columns.Add(dtcol1);

                dtcol1 = new DataColumn("bowl", typeof(double));
                dtcol1.DefaultValue = 0;
                dtcurr.Columns.Add(dtcol1);

                dtcol1 = new DataColumn("box", typeof(double));
                dtcol1.DefaultValue = 0;
                dtcurr.Columns.Add(dtcol1);

                dtcol1 = new DataColumn("piece", typeof(double));
                dtcol1.DefaultValue = 0;
                dtcurr.Columns.Add(dtcol1);

                dtcol1 = new DataColumn("box_jqty", typeof(double));
                dtcol1.DefaultValue = 0;
                dtcurr.Columns.Add(dtcol1);

                dtcol1 = new DataColumn("bowl_jqty", typeof(double));
                dtcol1.DefaultValue = 0;
                dtcurr.Columns.Add(dtcol1);

                dtcol1 = new DataColumn("piece_jqty", typeof(double));
                dtcol1.DefaultValue = 0;
                dtcurr.Columns.Add(dtcol1);

                DataColumn dtcol = new DataColumn("jqty", typeof(double));
                dtcol.DefaultValue = 0;
                dtcurr.Columns.Add(dtcol);

                if (m_bStoreHouses == true)
                {
                    // InitStoreHouses loads this office's storehouses, and one addstore_<code>
                    // column defaulting to 0 is added per storehouse; storehouses 1 and 3, for
                    // instance, give addstore_1 and addstore_3.
                    InitStoreHouses();
                    if (m_dtStoreHouses != null)
                    {
                        int i = 0;
                        int k = 0;

                        string tmpSql = string.Empty;  // 추가
                        string tmpWhr = string.Empty;

                        DataTable dtCurrentStock = null;   // 전체 재고 소스

                        k = 1;
                        // k counts 1 to the row count while i indexes rows from 0, so each
                        // storehouse row is visited once.
                        while (k <= m_dtStoreHouses.Rows.Count)
                        {
                            DataRow drStore = m_dtStoreHouses.Rows[i];
                            // 전표 데이터 추가
                            if (dtcurr != null)
                            {
                                dtcol = new DataColumn("addstore_" + drStore["code"].ToString(), typeof(double));
                                dtcol.DefaultValue = 0;
                                dtcurr.Columns.Add(dtcol);
                            }
                            i++;
                            k++;
                        }

                        #region 재고 일괄 관리

                        // Without stock sharing the stock rows are this office's; with sharing the
                        // quantities are summed over all offices per product and storehouse and
                        // the result has no ocode column, which is why the row filter below then
                        // uses 1=1 instead of an ocode test.
                        if (GVar.ConfigDB.OptUseStockShare == false)
                        {
                            tmpSql = "SELECT a.pcode, a.ocode, a.scode, a.qty FROM stock_current AS a";
                            tmpSql += " WHERE a.ocode = " + m_iOcode.ToString();
                        }
                        else
                        {
                            tmpSql = "SELECT a.pcode, a.scode, sum(a.qty) AS qty FROM stock_current AS a";
                            tmpSql += " GROUP BY a.pcode, a.scode";
                        }

                        dtCurrentStock = GVar.Db.GetDataTable(tmpSql);

                        if (dtCurrentStock != null && dtCurrentStock.Rows.Count > 0)
                        {
                            DataRow dtrow;

                            k = 0;
                            while (k < dtcurr.Rows.Count)
                            {
                                dtrow = dtcurr.Rows[k];

                                // Only products with stock management on get stock figures; a
                                // storehouse column is filled only when exactly one stock row
                                // matches product and storehouse, otherwise it keeps its 0
                                // default.
                                if ((bool)dtrow["stock_mng_yn"])
                                {
                                    i = 0;
                                    while (i < m_dtStoreHouses.Rows.Count)
                                    {
                                        tmpWhr = string.Empty;

                                        if (GVar.ConfigDB.OptUseStockShare == true)
                                        {
                                            tmpWhr += " 1=1 ";
                                        }
                                        else
                                        {
                                            tmpWhr += " ocode = " + m_iOcode.ToString();
                                        }

                                        tmpWhr += " AND scode = " + m_dtStoreHouses.Rows[i]["code"].ToString();
                                        tmpWhr += " AND pcode = " + dtrow["pcode"].ToString();

                                        DataRow[] dr = dtCurrentStock.Select(tmpWhr);

                                        if (dr.Length == 1)
                                        {
                                            dtrow["addstore_" + m_dtStoreHouses.Rows[i]["code"].ToString()] = double.Parse(dr[0]["qty"].ToString());
                                        }

                                        i++;
                                    }
                                }

                                k++;
                            }
                        }

                        #endregion
                    }
                }

                if (m_bMutilPrice == true)
                {
                    // InitMutilPrice loads the visible price slots; one addMutil_<seq> column is
                    // added per slot whose hidden value is "0", so hidden slots get no column and
                    // are skipped when prices are filled.
                    InitMutilPrice();

                    if (m_dtMutilPrice != null)
                    {
                        int i = 0;
                        int k = 0;

                        string tmpSql = string.Empty;  // 추가
                        string tmpWhr = string.Empty;

                        DataTable dtCurrentStock = null;   // 전체 재고 소스

                        k = 1;
                        while (k <= m_dtMutilPrice.Rows.Count)
                        {
                            DataRow drMulti = m_dtMutilPrice.Rows[i];
                            // 전표 데이터 추가
                            if (dtcurr != null && drMulti["hidden"].ToString() == "0")
                            {
                                dtcol = new DataColumn("addMutil_" + drMulti["seq"].ToString(), typeof(double));
                                dtcol.DefaultValue = 0;
                                dtcurr.Columns.Add(dtcol);
                            }
                            i++;
                            k++;
                        }

                        #region 다중단가 일괄 관리

                        //기초코드01 - 다중단가 적용.
                        tmpSql = "SELECT a.pcode, a.nidx, a.ocode, a.biztype, a.seq, a.price, a.price_type FROM multi_price AS a"; // 
                        tmpSql += " LEFT JOIN multi_price_name AS b ON a.biztype = b.biztype AND a.seq = b.seq";
                        tmpSql += " WHERE";
                        tmpSql += " a.ocode = " + m_iOcode.ToString();
                        tmpSql += " AND b.viewyn = 1";

                        // BOTH mode reads biztype 1 prices; other modes use their numeric BizMode
                        // value, the same rule InitMutilPrice applies.
                        if ((int)m_parms.BizMode == (int)BizMode.BOTH)
                        {
                            tmpSql += " AND a.biztype = 1";
                        }
                        else
                        {
                            tmpSql = tmpSql + " AND a.biztype = " + ((int)m_parms.BizMode).ToString();
                        }

                        tmpSql += " ORDER BY a.pcode, a.seq";                        
                        dtCurrentStock = GVar.Db.GetDataTable(tmpSql);

                        if (dtCurrentStock != null && dtCurrentStock.Rows.Count > 0)
                        {
                            DataRow dtrow;

                            k = 0;
                            while (k < dtcurr.Rows.Count)
                            {
                                dtrow = dtcurr.Rows[k];

                                i = 0;
                                while (i < m_dtMutilPrice.Rows.Count)
                                {
                                    tmpWhr = string.Empty;
                                    tmpWhr = tmpWhr + " pcode = " + dtrow["pcode"].ToString();


                                    // Each multi_price row of the product is converted by
                                    // DispRealMPriceInfo and written to the column for its seq; a
                                    // seq without a column is passed over by the Contains test.
                                    DataRow[] dr = dtCurrentStock.Select(tmpWhr);  //행번호 리턴

                                    if (dr.Length > 0)
                                    {
                                        foreach (DataRow multi in dr)
                                        {
                                            int seq = GMod.ConvertToInt (multi["seq"].ToString());
                                            if (dtrow.Table.Columns.Contains("addMutil_" + seq.ToString()))
                                            {
                                                dtrow["addMutil_" + seq.ToString()] = (double)DispRealMPriceInfo(dtrow, multi);
                                            }

                                        }
                                    }

                                    i++;
                                }

                                k++;
                            }
                        }

                        #endregion
                    }
                }
            }

            // The primary key on code lets Rows.Find locate the single row below.
            GVar.Db.CreateTablePrimaryKey(dtcurr, "code");


            // Unless this PC setting is True, a one-row list is resolved at once. Its starting qty
            // is 1, or the box pack size when a second PC setting (default True) is False, boxes
            // are used and packqty is nonzero. Example: packqty 24, that setting False and boxes
            // in use give qty 24.
            if (bool.Parse(GVar.ConfigPC.GetValue("상품검색시1건활성화", "False")) != true)
            {
                // 표시 건수가 한건일 경우 자동으로 돌아가게함
                if (dtcurr.Rows.Count == 1)
                {
                    if (m_parms.IsQtyDefaultZero == false && int.Parse(dtcurr.Rows[0]["qty"].ToString()) == 0)
                    {
                        if (double.Parse(dtcurr.Rows[0]["packqty"].ToString()) != 0 && GVar.ConfigPC.GetValue("기본수량낱개에적용", "True") == "False")
                        {
                            if (GVar.IsBoxUse)
                            {
                                dtcurr.Rows[0]["qty"] = 1 * double.Parse(dtcurr.Rows[0]["packqty"].ToString());
                            }
                            else
                            {
                                dtcurr.Rows[0]["qty"] = 1;
                            }
                        }
                        else
                        {
                            dtcurr.Rows[0]["qty"] = 1;
                        }
                    }
                    dtcurr.AcceptChanges();
                    string pcode = dtcurr.Rows[0]["code"].ToString();
                    int qty = int.Parse(dtcurr.Rows[0]["qty"].ToString());

                    // From here the resolution mirrors the barcode search: clone the schema,
                    // import the product, expand sets or boxes as configured, and set m_ReturnYn;
                    // m_iSet_Cnt is not reset on this path.
                    m_ReturnTable = dtcurr.Clone();

                    if (dtcurr.Rows[0]["set_yn"].ToString() == "0") //일반 상품
                    {
                        m_ReturnTable.ImportRow(dtcurr.Rows.Find(pcode));
                    }
                    else if (dtcurr.Rows[0]["set_yn"].ToString() == "1") //세트 상품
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
                                if (DataSelectSet(pcode, qty) == false)
                                {
                                    m_ReturnTable = null;
                                }
                            }
                        }
                        else
                        {
                            m_ReturnTable.ImportRow(dtcurr.Rows.Find(pcode));
                        }
                    }
                    else    //박스 상품
                    {
                        if (GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2 == true)
                        {
                            if (m_parms.IsProdSetMulti_BoxManage2 == true)
                            {
                                if (DataSelectSet_BoxManage2(pcode, qty) == false)
                                {
                                    m_ReturnTable = null;
                                }
                            }
                            else
                            {
                                m_ReturnTable.ImportRow(dtcurr.Rows.Find(pcode));
                            }
                        }
                        else
                        {
                            m_ReturnTable.ImportRow(dtcurr.Rows.Find(pcode));
                        }
                    }

                    m_ReturnYn = true;
                }
                else
                {
                    // With zero or several rows the whole list is returned for the user to choose
                    // from; GetProdFindTable inspects an empty list for its add-new prompts.
                    m_ReturnTable = dtcurr;
                }
            }
            else
            {
                m_ReturnTable = dtcurr;
            }
        }

        /// <summary>
        /// 폼 생성 후 환경 반영 및 기초 데이터
        /// </summary>
        /// <param name="bCustProdView"></param>
        /// <param name="bCustPCategoryView"></param>
        /// <param name="bOfficePCategoryView"></param>
        /// <param name="bOfficeProdView"></param>
        public static void SetEnvironment(bool bCustProdView, bool bCustPCategoryView, bool bOfficePCategoryView, bool bOfficeProdView)
        {
            // Overrides the customer and office restriction flags read by GetSqlSelect.
            // GetProdFindTable reloads all four from ConfigDB through the other SetEnvironment, so
            // values set here last only until the next search starts.
            m_bCustProdView = bCustProdView;
            m_bCustPCategoryView = bCustPCategoryView;
            m_bOfficePCategoryView = bOfficePCategoryView;
            m_bOfficeProdView = bOfficeProdView;
        }

        /// <summary>
        /// Builds the SELECT, FROM and JOIN part shared by the searches; callers append WHERE and
        /// ORDER BY. Passing _parms or ocode replaces the shared m_parms and m_iOcode as a side
        /// effect, so later queries see them too. Customer and category assignment tables are
        /// inner-joined as filters only when such assignments exist.
        /// </summary>
        public static string GetSqlSelect(ProductInformalFindWindow.Params _parms = null, int ocode = -1, bool bStockHide = false)
        {
            if (_parms != null)
            {
                m_parms = _parms;
            }

            if (ocode != -1)
            {
                m_iOcode = ocode;
            }

            string sSql = string.Empty;

            sSql = "SELECT a.*,";
            sSql += " b.pcode, b.ocode, b.buyprice, b.saleprice, b.baseprice,  ";
            sSql += " b.min_optimum_qty AS min_optimum_qty, b.max_optimum_qty AS max_optimum_qty,";
            // The loadplace column and the pl join near the end are switched by the same flag;
            // pl.loadplace cannot be selected without that join.
            if (GVar.ConfigDB.OptLoadplaceByStore == true)
            {
                //로딩장소
                sSql += " pl.loadplace AS loadplace, ";
            }
            else
            {
                sSql += " b.loadplace AS loadplace, ";
            }
            sSql += " b.sale_charge_code, b.pointrate, b.data_updated AS data_updated_d, b.data_updater, ";
            sSql += " c.lv, d.comp_name as cust_buy_name, ";
            // lastdate, lastqnt and lastyn are constant placeholders and eventprice a fixed
            // literal, so result rows carry those columns without another query.
            sSql += " h.name as tax_name,'' as lastdate, '' as lastqnt , '0' as lastyn, j.name as maker_code_name";
            sSql += " , c.name as prod_cate_name";
            sSql += " , '클릭하세요' as eventprice";
            sSql += " , a.note";

            // Each optional column block has to stay paired with the join supplying any alias
            // other than a and b it uses, such as ppt under AddonMelsavia and t under
            // AddonJejoPro.
            if (GVar.ConfigDB.AddonAllalor == true)
            {
                sSql += " , a.goods_kr, a.goods_eng, a.goods_color, a.goods_size, a.goods_origin, a.goods_cbm";
                sSql += " , b.goods_buyprice, a.goods_zerostock, a.goods_volume, a.goods_cbm_s, a.goods_hscode, a.goods_stype";
                sSql += " , CASE a.goods_stype WHEN 0 THEN '제품' WHEN 1 THEN '상품' END AS goods_stype_nm";
                sSql += " , a.goods_saletype, CASE a.goods_saletype WHEN 0 THEN '판매' WHEN 1 THEN '미판매' WHEN 2 THEN '일시품절' END AS goods_saletype_nm";
                sSql += " , a.ver_name, a.growth_rate, a.moqqty, a.product_period_mt"; //2로 MOQ수량, 3으로 유통기한 일수
                sSql += " , a.pinking_except";
                sSql += " , a.ordersum_except";
                sSql += " , a.cafe24_code2_allalor";
                sSql += " , a.ccc_except";
                sSql += " , a.goods_ratio";
            }

            if (GVar.ConfigDB.AddonSollazo == true)
            {
                sSql += " , a.extranum1, a.extranum2";
            }

            if(GVar.ConfigDB.AddonMelsavia == true)
            {
                sSql += " , a.nopicking, a.pce_bcode3_qty, a.package_code, ppt.name AS package_name, ppt.sortorder";
            }

            if (GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                sSql += " , a.nosearch_pos";
                sSql += " , a.zalletra_del_type, a.zalletra_prod_volume, a.zalletra_freeze_type, a.zalletra_freeze_price, a.zalletra_pack_price";
                sSql += " , a.zalletra_qty_base, a.zalletra_qty_price";
            }

            if (GVar.ConfigDB.AddonExpriation == true)
            {
                sSql += " , a.expriation_yn, a.expriation_type, a.expriation_day";
            }

            if (GVar.ConfigDB.AddonLotManage == true)
            {
                sSql += " , a.mj_lot_yn";
            }

            if (GVar.ConfigDB.AddonJejoPro == true)
            {
                sSql += " , b.makeprice";
            }

            if (GVar.ConfigDB.AddonCp2201Yn == true)
            {
                sSql += " , a.jalvinix_lot";
            }

            if (GVar.ConfigDB.AddonShopManage == true)
            {
                sSql += " , a.shop_hidden";
            }

            if (GVar.ConfigDB.AddonJejoPro == true)
            {
                sSql += " , t.name as prod_type_name";
            }

            sSql += " , c2.name as prod_cate_name2, c3.name as prod_cate_name3";

            // For three specific database users, stock quantity, storehouse and office columns
            // from the bb subquery are added; the matching LEFT JOIN is added under the same test
            // further down.
            if(GVar.Db.DbUser.Equals("welnenia9999") ||
                GVar.Db.DbUser.Equals("evtavik2007") || 
                GVar.Db.DbUser.Equals("dalvalia"))
            {
                sSql += " ,bb.qty AS stock_qty, bb.scode AS stock_scode, bb.ocode AS stock_oc";
            }

            if (GVar.ConfigDB.AddonWeblink == true)
            {
                sSql += " , a.fish_use_yn";
            }

            if (GVar.ConfigDB.AddonLebj6307 == true)
            {
                // This column is selected only for two specific license registration IDs while
                // AddonLebj6307 is on.
                if (GVar.License.RegisterID == "valvoza6307" || GVar.License.RegisterID == "zalbereltest")
                {
                    sSql += " , a.valvoza_autoexclyn";
                }
            }
            
            sSql += " FROM product_m as a ";
            // The office condition sits in the join, so a product without a product_d row for
            // m_iOcode drops out of every query built here, and each product yields one row for
            // that office.
            sSql += " INNER JOIN product_d as b ON a.code = b.pcode AND b.ocode = " + m_iOcode.ToString();
            sSql += " INNER JOIN product_category as c on a.prod_cate_code = c.code ";
            sSql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as h on a.tax_yn = h.code and h.cate_code = 4" + GMod.GetTransWhr("h"); //세금
            sSql += " INNER JOIN product_maker as j on a.maker_code = j.code ";
            sSql += " INNER JOIN product_category2 as c2 on a.prod_cate_code2 = c2.code";
            sSql += " INNER JOIN product_category3 as c3 on a.prod_cate_code3 = c3.code";

            if (GVar.ConfigDB.AddonMelsavia == true)
            {
                sSql += " INNER JOIN product_package_type AS ppt ON a.package_code = ppt.code";
            }

            sSql += " LEFT JOIN customers as d on b.cust_buy_code_d = d.code ";
            

            // 거래처 제품 지정 일 경우 조인
            if (m_parms.BizMode != BizMode.BOTH)
            {
                // The customer product restriction applies only in sale or purchase mode, with a
                // customer set and that customer having assigned products; a customer with no
                // assignments sees the full list rather than nothing.
                if (m_bCustProdView && m_parms.Ccode != 0 && IsCustProdYN(m_parms.Ccode))
                {
                    sSql += " INNER JOIN customer_x_product as f ON f.pcode = a.code and f.ccode = " + m_parms.Ccode.ToString() + " AND f.biztype = " + ((int)m_parms.BizMode).ToString();
                }
            }            

            // When the customer has any category assignment for this mode, only products in
            // assigned level-2 categories are kept; there is no Ccode test here, so Ccode 0 is
            // passed to IsCustProdCateYN as well.
            if (m_bCustPCategoryView && IsCustProdCateYN(m_parms.Ccode))
            {
                sSql += " INNER JOIN customer_x_product_category as g on c.code = g.prod_cate_code and c.lv = 2 and g.ccode =" + m_parms.Ccode.ToString() + " and g.biztype = " + ((int)m_parms.BizMode).ToString();
            }

            // The office category restriction applies when
            // ProductCategoryTable.GetOfficeXProudctCateogry returns true for this office.
            if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(m_iOcode))
            {
                sSql += " INNER JOIN office_x_product_category as i on c.code = i.prod_cate_code and i.ocode = " + m_iOcode.ToString();
            }

            if(GVar.ConfigDB.AddonJejoPro == true)
            {
                sSql += " INNER JOIN product_type as t on a.prod_type = t.code ";

                // With IsBomShow, only products whose code appears as pcode in bomlist are kept;
                // grouping by pcode gives one joined row per such product.
                if (m_parms.IsBomShow == true)
                {
                    sSql += " INNER JOIN (select pcode from bomlist group by pcode) as bom ON a.code=bom.pcode ";
                }
            }

            if(GVar.Db.DbUser.Equals("welnenia9999") ||
                GVar.Db.DbUser.Equals("evtavik2007") ||
                GVar.Db.DbUser.Equals("dalvalia"))
            {
                sSql += " LEFT JOIN ";
                sSql += " (";
                sSql += " SELECT sc.pcode, sc.qty, sc.ocode, sc.scode";
                sSql += " FROM stock_current AS sc";
                sSql += " INNER JOIN office_x_storehouse AS oxs ON sc.ocode = oxs.ocode AND sc.scode = oxs.scode";
                sSql += " WHERE";
                // The subquery takes stock rows of the storehouses linked to office 1, and one
                // product can match several of those rows.
                sSql += " oxs.ocode = 1";
                sSql += " ) AS bb ON bb.pcode = a.code";
            }
            
            //m_parms.Scode 매장코드별 로딩장소
            if (GVar.ConfigDB.OptLoadplaceByStore == true)
            {
                // Load place comes from product_loadplace for the store in m_parms.Scode; the LEFT
                // JOIN keeps products with no entry, giving them a null loadplace.
                sSql += string.Format(" LEFT JOIN product_loadplace AS pl ON (pl.scode = {0} AND b.pcode = pl.pcode AND b.ocode = pl.ocode)", m_parms.Scode);
            }

            return sSql;
        }

        /// <summary>
        /// 거래처별 지정상품 여부
        /// </summary>
        /// <param name="_Ccode"></param>
        /// <returns></returns>
        private static bool IsCustProdYN(int _Ccode)
        {
            // True when the customer has at least one product assignment for the current mode;
            // false makes GetSqlSelect skip the restriction join.
            string strSql = "select ccode from customer_x_product where ccode = " + _Ccode.ToString() + " AND biztype = " + ((int)m_parms.BizMode).ToString();

            if (GVar.Db.GetDataTable(strSql).Rows.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 거래처별 소분류 지정여부
        /// </summary>
        /// <param name="_Ccode"></param>
        /// <returns></returns>
        private static bool IsCustProdCateYN(int _Ccode)
        {
            // True when the customer has at least one category assignment for the current mode;
            // false makes GetSqlSelect skip the category join.
            string strSql = "select nidx from customer_x_product_category where ccode = " + _Ccode.ToString() + " AND biztype = " + ((int)m_parms.BizMode).ToString();

            if (GVar.Db.GetDataTable(strSql).Rows.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Puts the chosen set's component products into m_ReturnTable. Components are fetched
        /// through GetSqlSelect for the office, without the search's hidden or set-type filters,
        /// and each gets qty = set qty × child_qty, its child_seq and the current set number.
        /// Example: a set taken with qty 2 whose component has child_qty 3 gives that component qty
        /// 6.
        /// </summary>
        private static bool DataSelectSet(string _sCode, int _iqty)
        {
            DataTable dtCurr;

            string strSql = GetSqlSelect();
            strSql = strSql + " where a.code in (select ps.child_pcode from product_set as ps where ps.parent_pcode = " + _sCode + ")";
            if (m_parms.Ocode > 0)
            {
                strSql = strSql + " AND b.ocode = " + m_parms.Ocode.ToString();
            }
            else
            {
                strSql = strSql + " AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }

            dtCurr = GVar.Db.GetDataTable(strSql);

            if (dtCurr != null)
            {
                DataColumn dtcol = new DataColumn("qty", typeof(double));
                dtcol.DefaultValue = 0;
                dtCurr.Columns.Add(dtcol);

                dtcol = new DataColumn("child_seq", typeof(int));
                dtcol.DefaultValue = 0;
                dtCurr.Columns.Add(dtcol);

                // m_ReturnTable also receives child_seq and set_cnt, because ImportRow copies only
                // values whose columns exist in the target table.
                DataColumn dtcol1 = new DataColumn("child_seq", typeof(int));
                dtcol1.DefaultValue = 0;
                m_ReturnTable.Columns.Add(dtcol1);

                dtcol = new DataColumn("set_cnt", typeof(int));
                dtcol.DefaultValue = 0;
                if (dtCurr.Columns.Contains(dtcol.ColumnName) == false)
                {
                    dtCurr.Columns.Add(dtcol);
                }


                dtcol1 = new DataColumn("set_cnt", typeof(int));
                dtcol1.DefaultValue = 0;
                if (m_ReturnTable.Columns.Contains(dtcol1.ColumnName) == false)
                {
                    m_ReturnTable.Columns.Add(dtcol1);
                }
            }

            // m_iSet_Cnt counts expanded sets and is incremented before the empty check, so a set
            // with no components still uses up a number.
            m_iSet_Cnt++;

            // No components visible in this office: false makes the caller null the result.
            if (dtCurr.Rows.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < dtCurr.Rows.Count; i++)
            {
                string sGetQty = string.Empty;
                DataRow dRow = dtCurr.Rows[i];

                strSql = "select ps.child_qty, ps.child_seq, 0 AS set_cnt from product_set as ps where ps.parent_pcode = " + _sCode + " and child_pcode = " + int.Parse(dRow["code"].ToString()).ToString();

                DataRow dr = GVar.Db.GetDataRow(strSql);

                if (dr != null)
                {
                    sGetQty = dr["child_qty"].ToString();
                    // The stored child_qty is read as text and converted, then multiplied by the
                    // set quantity.
                    dRow["qty"] = _iqty * GMod.ConvertToDouble(sGetQty);
                    dRow["child_seq"] = dr["child_seq"].ToString();
                    dRow["set_cnt"] = m_iSet_Cnt;
                }

                dr.Table.Dispose();

                m_ReturnTable.ImportRow(dRow);

                if (m_ReturnTable.Rows.Count > 0)
                {
                    // After each import the table is sorted by set number, then child_seq, and
                    // rebuilt with ToTable(true), which also drops rows that are identical in
                    // every column.
                    m_ReturnTable.DefaultView.Sort = "set_cnt, child_seq";  //기초코드정보 > 상품정보 > 세트상품 기능 추가
                    m_ReturnTable = m_ReturnTable.DefaultView.ToTable(true);
                }
            }

            return true;
        }

        /// <summary>
        /// 세트 상품을 찾을때 + Box - 소분박스 세트해제기능
        /// </summary>
        /// <param name="_sCode"></param>
        /// <param name="_iqty"></param>
        /// <returns></returns>
        private static bool DataSelectSet_BoxManage2(string _sCode, int _iqty)
        {
            // Expands a box product into its contents like DataSelectSet, but adds only the qty
            // column and applies no sorting; a blank child_qty counts as 1. Example: box qty 2
            // with child_qty 10 gives a content row with qty 20.
            DataTable dtCurr;

            string strSql = GetSqlSelect();
            strSql = strSql + " where a.code in (select ps.child_pcode from product_set as ps where ps.parent_pcode = " + _sCode + ")";
            if (m_parms.Ocode > 0)
            {
                strSql = strSql + " AND b.ocode = " + m_parms.Ocode.ToString();
            }
            else
            {
                strSql = strSql + " AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }

            dtCurr = GVar.Db.GetDataTable(strSql);

            if (dtCurr != null)
            {
                DataColumn dtcol = new DataColumn("qty", typeof(double));
                dtcol.DefaultValue = 0;
                dtCurr.Columns.Add(dtcol);
            }

            if (dtCurr.Rows.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < dtCurr.Rows.Count; i++)
            {
                string sGetQty = string.Empty;
                DataRow dRow = dtCurr.Rows[i];

                strSql = "select ps.child_qty from product_set as ps where ps.parent_pcode = " + _sCode + " and child_pcode = " + int.Parse(dRow["code"].ToString()).ToString();
                sGetQty = GVar.Db.ExecuteScalar(strSql).ToString();

                if (sGetQty == "")
                {
                    sGetQty = "1";
                }

                dRow["qty"] = _iqty * double.Parse(sGetQty);

                m_ReturnTable.ImportRow(dRow);
            }

            return true;
        }

        #region 추가 기능(차후 수정필요)

        /// <summary>
        /// Reads this office's storehouses in code order into m_dtStoreHouses; RefreshSheet relies
        /// on that row order both when adding the addstore_ columns and when filling them.
        /// </summary>
        private static void InitStoreHouses()
        {
            string sSql = string.Empty;

            sSql = "";
            sSql = "SELECT b.code, b.name";
            sSql += " FROM office_x_storehouse AS a";
            sSql += " INNER JOIN storehouses AS b ON a.scode = b.code";
            sSql += " WHERE";
            sSql += " a.ocode = " + m_iOcode.ToString();
            sSql += " ORDER BY b.code";

            m_dtStoreHouses = GVar.Db.GetDataTable(sSql);
        }

        /// <summary>
        /// Reads the multi-price slots of this office and mode: the inner query merges multi_price
        /// with its optional multi_price_name row, a slot without a name gets a generated one from
        /// a fixed prefix plus seq, and only slots with viewyn 1 are kept. A slot with no name row
        /// gets viewyn 0 from IFNULL and is dropped.
        /// </summary>
        private static void InitMutilPrice()
        {
            string sSql = string.Empty;

            sSql = "";
            sSql += "SELECT a.seq,";
            sSql += " CASE a.pricename WHEN '' THEN CONCAT('다중단가', CAST(a.seq AS CHAR)) ELSE a.pricename END AS pricename, a.hidden";
            sSql += " FROM";
            sSql += " (SELECT a.ocode, a.biztype, IFNULL(b.pricename, '') AS pricename, a.seq, IFNULL(b.viewyn, 0) AS viewyn, b.hidden";
            sSql += " FROM multi_price AS a";
            sSql += " LEFT JOIN multi_price_name AS b ON a.biztype = b.biztype AND a.seq = b.seq";
            sSql += " WHERE";
            sSql += " a.ocode = " + m_iOcode.ToString();

            if (m_parms.BizMode == BizMode.BOTH)
            {
                sSql += " AND a.biztype = 1";
            }
            else
            {
                sSql = sSql + " AND a.biztype = " + ((int)m_parms.BizMode).ToString();
            }

            sSql += " GROUP BY a.ocode, a.biztype, IFNULL(b.pricename, ''), a.seq, IFNULL(b.viewyn, 1)) AS a";

            sSql += " WHERE";
            sSql += " a.viewyn = 1";
            sSql += " ORDER BY a.seq ASC";

            m_dtMutilPrice = GVar.Db.GetDataTable(sSql);
        }

        /// <summary>
        /// Computes one multi-price for a product row. The base is buyprice, saleprice or baseprice
        /// as chosen by the Sale or Buy config for the mode, with BOTH using the Sale one.
        /// price_type 0 takes the stored price as is, 1 adds it to the base, and 2 treats it as a
        /// percentage of the base, rounded to OptPriceDecNum decimals with midpoints away from
        /// zero.
        /// </summary>
        private static double DispRealMPriceInfo(DataRow _dtrow, DataRow _dtrow_multi)
        {
            double dmPrices = 0;
            double dModePrices = 0;
            double dprofitrate = 0;

            int iprice_type;
            int iconf = 1;

            dprofitrate = double.Parse(_dtrow_multi["price"].ToString());
            iprice_type = int.Parse(_dtrow_multi["price_type"].ToString());

            if (m_parms.BizMode == BizMode.BOTH)
            {
                iconf = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Sale", "0"));
            }
            else if (m_parms.BizMode == BizMode.SALE)
            {
                iconf = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Sale", "0"));
            }
            else if (m_parms.BizMode == BizMode.BUY)
            {
                iconf = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Buy", "0"));
            }

            // A config value outside 0 to 2 leaves the base price at 0.
            switch (iconf)
            {
                case 0:
                    dModePrices = double.Parse(_dtrow["buyprice"].ToString());
                    break;
                case 1:
                    dModePrices = double.Parse(_dtrow["saleprice"].ToString());
                    break;
                case 2:
                    dModePrices = double.Parse(_dtrow["baseprice"].ToString());
                    break;
            }

            if (iprice_type == 0)   // 직접입력
            {
                dmPrices = dprofitrate;
            }
            else if (iprice_type == 1)  // 증감액
            {
                dmPrices = dModePrices + dprofitrate;
            }
            else if (iprice_type == 2)  // 증감률
            {
                dmPrices = System.Math.Round(dModePrices * (dprofitrate / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
            }

            int iRoundTyp = 0;   // 원단위 처리 방법[0:미처리, 1:반올림, 2:올림, 3:내림]
            int iMyWon = 0;      // 원단위 자릿수 [0 : 1원 단위, 1 : 10원 단위, 2:100원단위]

            // Config text that is not a number keeps the defaults of 0, because TryParse fails.
            if (int.TryParse(GVar.ConfigDB.GetValue("원단위처리", "0"), out int temp))
            {
                iRoundTyp = temp;
            }

            if (int.TryParse(GVar.ConfigDB.GetValue("원단위자리수", "0"), out temp))
            {
                iMyWon = temp;
            }

            // [dmPrices 변수 - 지정 원단위 자릿수는 10^1 부터 시작.]
            if (iprice_type != 0 && iRoundTyp != 0)
            {
                // For computed prices the unit rounding uses a step of 10^(|iMyWon|+1): type 1
                // rounds, 2 rounds up, 3 rounds down, and directly entered prices are left alone.
                // Example: base 12345, price_type 2, price 110 gives 13579.5, rounded to 13580 at
                // 0 decimals; with iMyWon 1 the step is 100, so type 3 gives 13500 and type 2
                // gives 13600.
                double dModVal = System.Math.Pow(10, (System.Math.Abs(iMyWon) + 1));
                switch (iRoundTyp)
                {
                    case 1:
                        dmPrices = System.Math.Round(dmPrices / dModVal, MidpointRounding.AwayFromZero) * dModVal;
                        break;
                    case 2:
                        dmPrices = System.Math.Ceiling(dmPrices / dModVal) * dModVal;
                        break;
                    case 3:
                        dmPrices = System.Math.Floor(dmPrices / dModVal) * dModVal;
                        break;
                }
            }

            return dmPrices;
        }

        /// <summary>
        /// Resolves FindText as a box-pack lot number from makeboxpacklist: the first matching row
        /// gives the product code and pack quantity, and that product is fetched with the usual
        /// visibility filters and returned as a direct hit. There is no selection prompt; iSelect
        /// stays 0 and bResult false, so only a result of exactly one row is used.
        /// </summary>
        private static void GetProdByMakeBoxPack()
        {
            string sSql;
            string sWhr = string.Empty;
            bool bResult = false;
            int iSelect = 0;  // 0부터 시작
            DataTable dtProd = null;

            if (m_parms.FindText == string.Empty)
            {
                return;
            }

            sSql = "SELECT a.pcode, a.boxpackqty";
            sSql += " FROM makeboxpacklist AS a";
            sSql += " WHERE";
            sSql += " a.boxpacklot = '" + GMod.CnvSQLData(m_parms.FindText, false) + "'";

            DataTable tempDt = GVar.Db.GetDataTable(sSql);

            if (tempDt == null)
            {
                return;
            }

            if (tempDt.Rows.Count == 0)
            {
                return;
            }

            // If several rows share the lot number, only the first one is used.
            DataRow dtRow = tempDt.Rows[0];

            sWhr = sWhr + " AND a.code = " + dtRow["pcode"].ToString();
            sWhr += " AND a.code <> 1";

            if (m_parms.IsShowHiddenData == false)
            {
                sWhr += " AND a.hidden = 0";
            }

            if (m_bOfficeProdView == true)
            {
                sWhr += " AND b.hidden = 0";
            }

            if (m_bSetUseYn)
            {
                if (m_parms.IsShowSetData == false)
                {
                    sWhr += " AND a.set_yn <> 1";
                }
                else
                {
                    if (m_cfgForm.GetValue("chkSetOnly", false.ToString()) == true.ToString())
                        sWhr += " AND a.set_yn = 1";
                }
            }
            else
            {
                sWhr += " AND a.set_yn <> 1";
            }

            if (m_bBoxUseYn == false)
            {
                sWhr += " AND a.set_yn <> 2";
            }
            else
            {
                if (m_parms.IsShowBoxData == false)
                {
                    sWhr += " AND a.set_yn <> 2";
                }
            }

            sSql = GetSqlSelect();
            if (string.IsNullOrEmpty(sWhr) == false)
            {
                sSql += " WHERE" + sWhr.Substring(4);
            }

            int iOrder = int.Parse(GMod.GetUserConfig("ProductFindWindow", 1).GetValue("정렬기준", "0"));
            if (iOrder == 0)
                sSql += " ORDER BY a.code1, a.name, a.norm ";
            else if (iOrder == 1)
                sSql += " ORDER BY a.name, a.norm, a.code1 ";
            else if (iOrder == 2)
                sSql += " ORDER BY a.code2, a.name, a.norm ";
            else if (iOrder == 3)
                sSql += " ORDER BY b.data_updated DESC, a.code1, a.name, a.norm ";

            if (searchLimitBox != null && searchLimitBox.IsChecked)
            {
                sSql = GVar.Db.MakeSqlLimit (sSql, searchLimitBox.GetIntValue ());
            }

            if (dtProd != null)
            {
                dtProd.Dispose();
            }

            dtProd = GVar.Db.GetDataTable(sSql);

            if (dtProd != null)
            {
                DataColumn dtcol1 = new DataColumn("qty", typeof(double));
                // The pack quantity becomes the default of qty, so the fetched row starts with it,
                // and BarcodeApplyQty keeps it because that method acts only on a zero qty, unless
                // the zero-quantity option resets it. Example: boxpackqty 24 gives qty 24.
                dtcol1.DefaultValue = double.Parse(dtRow["boxpackqty"].ToString());
                dtProd.Columns.Add(dtcol1);

                dtcol1 = new DataColumn("bowl", typeof(double));
                dtcol1.DefaultValue = 0;
                dtProd.Columns.Add(dtcol1);

                dtcol1 = new DataColumn("box", typeof(double));
                dtcol1.DefaultValue = 0;
                dtProd.Columns.Add(dtcol1);

                dtcol1 = new DataColumn("piece", typeof(double));
                dtcol1.DefaultValue = 0;
                dtProd.Columns.Add(dtcol1);

                dtcol1 = new DataColumn("box_jqty", typeof(double));
                dtcol1.DefaultValue = 0;
                dtProd.Columns.Add(dtcol1);

                dtcol1 = new DataColumn("bowl_jqty", typeof(double));
                dtcol1.DefaultValue = 0;
                dtProd.Columns.Add(dtcol1);

                dtcol1 = new DataColumn("piece_jqty", typeof(double));
                dtcol1.DefaultValue = 0;
                dtProd.Columns.Add(dtcol1);

                DataColumn dtcol = new DataColumn("jqty", typeof(double));
                dtcol.DefaultValue = 0;
                dtProd.Columns.Add(dtcol);
            }
            GVar.Db.CreateTablePrimaryKey(dtProd, "code");

            // Zero rows, for instance when the filters hide the product, leave m_ReturnTable null
            // so the barcode lookup can still run afterwards.
            if (dtProd.Rows.Count == 1 || bResult == true)
            {
                if (iSelect > dtProd.Rows.Count)
                {
                    return;
                }

                BarcodeApplyQty(dtProd.Rows[iSelect], m_parms.FindText);

                dtProd.AcceptChanges();
                string pcode = dtProd.Rows[iSelect]["code"].ToString();
                int qty = int.Parse(dtProd.Rows[iSelect]["qty"].ToString());

                m_ReturnTable = dtProd.Clone();

                if (dtProd.Rows[iSelect]["set_yn"].ToString() == "0") //일반 상품
                {
                    m_ReturnTable.ImportRow(dtProd.Rows.Find(pcode));
                }
                else if (dtProd.Rows[iSelect]["set_yn"].ToString() == "1") //세트 상품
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
                            if (DataSelectSet(pcode, qty) == false)
                            {
                                m_ReturnTable = null;
                            }
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(dtProd.Rows.Find(pcode));
                    }
                }
                else    //박스 상품
                {
                    //소분박스InBox설정
                    if (GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2 == true)
                    {
                        if (m_parms.IsProdSetMulti_BoxManage2 == true)
                        {
                            if (DataSelectSet_BoxManage2(pcode, qty) == false)
                            {
                                m_ReturnTable = null;
                            }
                        }
                        else
                        {
                            m_ReturnTable.ImportRow(dtProd.Rows.Find(pcode));
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(dtProd.Rows.Find(pcode));
                    }
                }

                // Setting m_ReturnYn makes RefreshSheet skip the list search.
                m_ReturnYn = true;
            }
        }

        /// <summary>
        /// Searches by the UDI value held in m_modmdeq.m_UDI_Di; ReadUDI is called on FindText only
        /// when that value is empty, so a value already present is reused. Matches on udi_di or the
        /// three piece barcodes are resolved like the barcode search, but with a fixed quantity of
        /// 1.
        /// </summary>
        private static void GetProdByUdicode()
        {
            string sSql;
            string sWhr = string.Empty;
            bool bResult = false;
            int iSelect = 0;  // 0부터 시작
            DataTable dtProd = null;

            sWhr += " AND a.code <> 1";

            if (m_parms.IsShowHiddenData == false)
            {
                sWhr += " AND a.hidden = 0";
            }

            if (m_bOfficeProdView == true)
            {
                sWhr += " AND b.hidden = 0";
            }

            //Allalor - 시스템 영업 경우 미판매 상품 체크박스 상태에 따라 검색되지 않음
            if (GVar.ConfigDB.AddonAllalor == true)
            {
                if (m_parms.IsAllalorProdSerch == true && m_parms.BizMode == BizMode.SALE)
                {
                    sWhr += " AND a.goods_saletype = 0";
                }
            }

            if (m_bSetUseYn)
            {
                if (m_parms.IsShowSetData == false)
                {
                    sWhr += " AND a.set_yn <> 1";
                }
                else
                {
                    if (m_cfgForm.GetValue("chkSetOnly", false.ToString()) == true.ToString())
                        sWhr += " AND a.set_yn = 1";
                }
            }
            else
            {
                sWhr += " AND a.set_yn <> 1";
            }

            if (m_bBoxUseYn == false)
            {
                sWhr += " AND a.set_yn <> 2";
            }
            else
            {
                if (m_parms.IsShowBoxData == false)
                {
                    sWhr += " AND a.set_yn <> 2";
                }
            }

            // This event exclusion differs from the other searches: it leaves out products of
            // Event_Nidx in any office and hidden state, plus products of every other non-hidden
            // event of this office.
            if (m_parms.Event_Nidx != -1)
            {
                sWhr += " AND a.code not in (";
                sWhr += " SELECT b.pcode ";
                sWhr += " FROM event_price AS a ";
                sWhr += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                sWhr += " WHERE ";
                sWhr += " a.nidx = " + m_parms.Event_Nidx.ToString();
                sWhr += " UNION ALL ";
                sWhr += " SELECT b.pcode ";
                sWhr += " FROM event_price AS a ";
                sWhr += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                sWhr += " WHERE ";
                sWhr += " a.nidx <> " + m_parms.Event_Nidx.ToString();
                sWhr += " AND a.ocode = " + m_iOcode.ToString();
                sWhr += " AND a.hidden = 0) ";
            }

            // 매차 대체상품으로 지정된 상품검색에서 제외
            if (GVar.ConfigDB.AddonMarsaYn && m_parms.Similar_Pcode != -1)
            {
                sWhr += " AND a.code not in (";
                sWhr += " SELECT a.pcode FROM(";
                sWhr += " SELECT a.pcode_b AS pcode FROM brameza_prod_similar AS a";
                sWhr += " WHERE";
                sWhr += " a.pcode_a = " + m_parms.Similar_Pcode.ToString();
                sWhr += " UNION ALL";
                sWhr += " SELECT";
                sWhr += " " + m_parms.Similar_Pcode.ToString() + " AS pcode";
                sWhr += " FROM DUAL) AS a";
                sWhr += " GROUP BY a.pcode";
                sWhr += " ) ";
            }

            sSql = GetSqlSelect();

            #region 바코드 처리(SQL  WHERE 구문 조건설정)

            string sUdicode = string.Empty;

            if(m_modmdeq.m_UDI_Di == string.Empty)
            {
                m_modmdeq.ReadUDI(m_parms.FindText, BizMode.BUY, 14);
            }

            sUdicode = m_modmdeq.m_UDI_Di;

            // The condition compares the extracted UDI value, not FindText, with udi_di and the
            // three piece barcodes.
            if (m_parms.FindText.Trim() != string.Empty && m_FindSetupWindow.SelCount() > 0)
            { 
                sWhr += " AND (";
                sWhr = sWhr + " a.udi_di = '" + GMod.CnvSQLData(sUdicode, false) + "'";
                sWhr = sWhr + " OR a.pce_bcode1 = '" + GMod.CnvSQLData(sUdicode, false) + "'";
                sWhr = sWhr + " OR a.pce_bcode2 = '" + GMod.CnvSQLData(sUdicode, false) + "'";
                sWhr = sWhr + " OR a.pce_bcode3 = '" + GMod.CnvSQLData(sUdicode, false) + "'";
                sWhr += " )";

            }

            #endregion

            if (string.IsNullOrEmpty(sWhr) == false)
            {
                sSql += " WHERE" + sWhr.Substring(4);
            }

            sSql += " ORDER BY a.code";
            if (searchLimitBox != null && searchLimitBox.IsChecked)
            {
                sSql = GVar.Db.MakeSqlLimit (sSql, searchLimitBox.GetIntValue ());
            }
            if (dtProd != null)
            {
                dtProd.Dispose();
            }

            dtProd = GVar.Db.GetDataTable(sSql);

            if (dtProd != null)
            {
                DataColumn dtcol1 = new DataColumn("qty", typeof(double));
                dtcol1.DefaultValue = 0;
                dtProd.Columns.Add(dtcol1);

                dtcol1 = new DataColumn("bowl", typeof(double));
                dtcol1.DefaultValue = 0;
                dtProd.Columns.Add(dtcol1);

                dtcol1 = new DataColumn("box", typeof(double));
                dtcol1.DefaultValue = 0;
                dtProd.Columns.Add(dtcol1);

                dtcol1 = new DataColumn("piece", typeof(double));
                dtcol1.DefaultValue = 0;
                dtProd.Columns.Add(dtcol1);

                dtcol1 = new DataColumn("box_jqty", typeof(double));
                dtcol1.DefaultValue = 0;
                dtProd.Columns.Add(dtcol1);

                dtcol1 = new DataColumn("bowl_jqty", typeof(double));
                dtcol1.DefaultValue = 0;
                dtProd.Columns.Add(dtcol1);

                dtcol1 = new DataColumn("piece_jqty", typeof(double));
                dtcol1.DefaultValue = 0;
                dtProd.Columns.Add(dtcol1);

                DataColumn dtcol = new DataColumn("jqty", typeof(double));
                dtcol.DefaultValue = 0;
                dtProd.Columns.Add(dtcol);
            }
            GVar.Db.CreateTablePrimaryKey(dtProd, "code");

            // 바코드 검색시 2건이상 발견 되었을때 Dig 팝업
            if (dtProd.Rows.Count > 1)
            {
                // Several matches are offered through the text prompt only, with no POS dialog;
                // the PC same-barcode setting again suppresses the prompt and leaves the choice to
                // the list search.
                string sMsg = string.Format(Properties.Resources.Str03704, m_parms.FindText) + "\n\n";
                sMsg += "------------------------------------------\n";
                sMsg += Properties.Resources.Str03707 + "\n";
                sMsg += "------------------------------------------\n";
                int iSeq = 1;
                foreach (DataRow dr in dtProd.Rows)
                {
                    string sProdInfo = dr["name"].ToString();

                    if (dr["norm"].ToString() != string.Empty)
                    {
                        sProdInfo += "(" + dr["norm"].ToString() + ")";
                    }
                    sMsg += iSeq.ToString() + ". (" + dr["code1"].ToString() + ") (" + dr["code2"].ToString() + ") " + sProdInfo + "\n";
                    iSeq++;
                }

                string rtnString = string.Empty;

                if (GVar.ConfigPC.GetValue("동일바코드상품검색창", "False") == "True")
                {
                    rtnString = string.Empty;
                }
                else
                {
                    rtnString = InputBox.Show((MainWindow)System.Windows.Application.Current.MainWindow, sMsg, "", "");
                }

                int temp = 0;
                bResult = int.TryParse(rtnString, out temp);

                iSelect = 0;
                if (bResult == true)
                {
                    iSelect = (int)temp - 1;
                }
            }
            
            // Same 1-based selection and range check as the barcode search; typing 1 selects row
            // 0.
            if (dtProd.Rows.Count == 1 || bResult == true)
            {
                if (iSelect < 0 || iSelect >= dtProd.Rows.Count)
                {
                    return;
                }

                dtProd.AcceptChanges();
                string pcode = dtProd.Rows[iSelect]["code"].ToString();
                // The quantity is fixed at 1 without BarcodeApplyQty, and that 1 is also the
                // multiplier for a set or box expansion.
                int qty = 1;
                dtProd.Rows[iSelect]["qty"] = qty;

                m_ReturnTable = dtProd.Clone();

                if (dtProd.Rows[iSelect]["set_yn"].ToString() == "0") //일반 상품
                {
                    m_ReturnTable.ImportRow(dtProd.Rows.Find(pcode));
                }
                else if (dtProd.Rows[iSelect]["set_yn"].ToString() == "1") //세트 상품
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
                            if (DataSelectSet(pcode, qty) == false)
                            {
                                m_ReturnTable = null;
                            }
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(dtProd.Rows.Find(pcode));
                    }
                }
                else    //박스 상품
                {
                    if (GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2 == true)
                    {
                        if (m_parms.IsProdSetMulti_BoxManage2 == true)
                        {
                            if (DataSelectSet_BoxManage2(pcode, qty) == false)
                            {
                                m_ReturnTable = null;
                            }
                        }
                        else
                        {
                            m_ReturnTable.ImportRow(dtProd.Rows.Find(pcode));
                        }
                    }
                    else
                    {
                        m_ReturnTable.ImportRow(dtProd.Rows.Find(pcode));
                    }
                }

                m_ReturnYn = true;
            }
        }

        /// <summary>
        /// 바코드찾기
        /// </summary>
        /// <param name="target"></param>
        /// <param name="position"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool FindBarCodeText(string target, int position, string data)
        {
            // Tells whether a row's barcode value target matches data under the operator
            // configured for the barcode at index position; BarcodeApplyQty passes both
            // upper-cased. Positions follow the list built here, so the bowl positions exist only
            // when bowls are used, and a position past the list or an empty target gives false.
            List<string> barcodeColumn = new List<string>();

            barcodeColumn.Add("pce_bcode1");
            barcodeColumn.Add("pce_bcode2");
            barcodeColumn.Add("pce_bcode3");
            barcodeColumn.Add("box_bcode1");
            barcodeColumn.Add("box_bcode2");
            barcodeColumn.Add("box_bcode3");

            if (GVar.IsBowlUse == true)
            {
                barcodeColumn.Add("bowl_bcode1");
                barcodeColumn.Add("bowl_bcode2");
                barcodeColumn.Add("bowl_bcode3");
            }

            if (string.IsNullOrEmpty(target) == false && barcodeColumn.Count > position)
            {
                int pos = 0;
                int x_sub = 0;

                // The operator is read from the "a."-prefixed _findop key in the
                // ProductInformalFindWindow_FindSetup config; an empty or unrecognised value means
                // exact equality.
                string sBarCodeSetting = GMod.GetUserConfig("ProductInformalFindWindow_FindSetup", 1).GetValue("a." + barcodeColumn[position] + "_findop", "");

                if (sBarCodeSetting.Equals("*s*"))
                {
                    if (target.Contains(data) == true)
                    {
                        return true;
                    }
                }
                else if (sBarCodeSetting.Equals("s*"))
                {

                    // "s*" checks the first min(length) characters of target for data, which
                    // amounts to target starting with data. Example: target "8801234" and data
                    // "880" check "880" and match; a data longer than target cannot match.
                    if (target.Length < data.Length)
                        x_sub = target.Length;
                    else
                        x_sub = data.Length;

                    if (target.Substring(0, x_sub).Contains(data) == true)
                    {
                        return true;
                    }
                }
                else if (sBarCodeSetting.Equals("*s"))
                {
                    // "*s" takes the last data.Length characters (pos clamped at 0), an ends-with
                    // test. Example: target "ABC123" and data "123" give pos 3 and match.
                    pos = target.Length - data.Length;
                    if (pos < 0)
                        pos = 0;

                    if (target.Length < data.Length)
                        x_sub = target.Length;
                    else
                        x_sub = data.Length;

                    if (target.Substring(pos, x_sub).Contains(data) == true)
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

        #endregion

        #endregion

        #region Variables

        /// <summary>
        /// Parameters of the current search, set by SetEnvironment and replaceable through
        /// GetSqlSelect; nearly every method here reads it.
        /// </summary>
        private static ProductInformalFindWindow.Params m_parms;
        /// <summary>
        /// Holds the searchable column setup; its SelCount and GetSQL drive whether and how the
        /// text condition is built.
        /// </summary>
        private static FindSetupWindow m_FindSetupWindow;
        private static IConfigManager m_cfgForm = null;
        private static J3Main.UserControls.SearchLimitBox searchLimitBox = null;
        /// <summary>
        /// Result of the current search, set by whichever lookup resolves first or by RefreshSheet,
        /// and returned by GetProdFindTable.
        /// </summary>
        private static DataTable m_ReturnTable;
        private static bool m_bSetUseYn = false;    // 기초코드정보
        private static bool m_bBoxUseYn = false;    // 기초코드정보
        private static bool m_bCustProdView = false;    // 초기설정값
        private static bool m_bCustPCategoryView = false;   // 초기설정값
        private static bool m_bOfficeProdView = false;   // 초기설정값
        private static bool m_bOfficePCategoryView = false;   // 초기설정값
        /// <summary>
        /// Office code used by most product, stock and multi-price queries; SetEnvironment sets it
        /// and GetSqlSelect can replace it.
        /// </summary>
        private static int m_iOcode = 0;


        /// <summary>
        /// 현재창이 클로즈중인지 체크
        /// </summary>
        public static bool m_ReturnYn = false;

        /// <summary>
        /// Set when the user chose to add a product and the placeholder row was loaded into
        /// m_SelectEmptyReturnTable; cleared at the start of each search.
        /// </summary>
        public static bool m_SelectEmptyYn = false;

        /// <summary>
        /// Placeholder row from DataSelectEmpty; it is not cleared when a search starts, so it
        /// reflects the current search only while m_SelectEmptyYn is true.
        /// </summary>
        public static DataTable m_SelectEmptyReturnTable = null;

        /// <summary>
        /// Storehouse and multi-price slot tables reloaded by RefreshSheet when the matching PC
        /// setting is on; their row order decides which extra columns are added.
        /// </summary>
        private static DataTable m_dtStoreHouses = null;
        private static bool m_bStoreHouses = false;
        private static DataTable m_dtMutilPrice = null;
        private static bool m_bMutilPrice = false;
        /// <summary>
        /// Copy of m_parms.IsPosYn taken before the list search so RefreshSheet can apply the POS
        /// filter.
        /// </summary>
        private static bool m_bPOS_YN = false;

        /// <summary>
        /// Assigned only when AddonRenlevik is on; GetProdByUdicode reads and, when empty, fills
        /// its m_UDI_Di value.
        /// </summary>
        public static ModRenlevik m_modmdeq;	//MDEQ추가

        /// <summary>
        /// Number of sets expanded into the current result, stamped into set_cnt so components of
        /// different sets sort apart; the barcode search resets it to 0.
        /// </summary>
        private static int m_iSet_Cnt = 0;

        #endregion
    }
}
