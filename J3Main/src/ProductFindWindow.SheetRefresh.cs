/*
 * Builds and runs the product search for the find window, then enriches and marks the resulting
 * grid table. RefreshSheet collects " AND ..." filter fragments from m_parms, option flags and the
 * form's controls, picks an ORDER BY, and hands both with the SELECT text from ModProdFind to
 * m_helper.RefreshSheetCommon; the code after that call reads the result from m_helper.m_dtTable.
 * It then adds quantity columns, runs optional per-feature refreshes, marks earlier trades through
 * MarkPreProduct and restores remembered selections in dataGrid1. RefreshSheetRow repeats the
 * per-row part for one product code. MarkPreProduct writes lastdate, lastqnt and lastyn into the
 * shared table, and dataGrid1_CustomRowFilter reads lastyn back by list source index.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;

using DevExpress.Xpf.Grid;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using J3Main.BaseClasses;
using MjWpfForms.ZipCode;
using System.Windows.Controls;
using System.ComponentModel;

namespace J3Main
{
    /// <summary>
    /// ProductFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductFindWindow : Window, IFindWindow
    {
        #region 조회
        /// <summary>
        /// _isFirstQuery changes three things: how the product-group combo is applied, whether
        /// codes from m_parms.ResultMutiCode are loaded into the table even when the search misses
        /// them, and whether MarkPreProduct applies the text search.
        /// </summary>
        private void RefreshSheet(bool _isFirstQuery = false)
        {
            string strSqlSelect = string.Empty;
            string strSql = string.Empty;
            string strOrderBy = string.Empty;

            // Every fragment starts with " AND " so the fragments can simply be concatenated.
            // Product code 1 is always excluded here, and MarkPreProduct excludes it the same way.
            strSql = " AND a.code <> 1";

            if (!m_parms.IsShowHiddenData)
            {
                strSql += " AND a.hidden = 0"; // 차단상품제외
            }
            // When office product view is on, this adds the b.hidden condition on top of the
            // a.hidden one above.
            if (m_bOfficeProdView) // 본사 상품보기 사용시
            {
                strSql += " AND b.hidden = 0"; // 본사차단 + 차단상품제외
            }

            // Applies only when all three hold: the addon is on, the caller asked for this search,
            // and the window runs in sale mode.
            if (GVar.ConfigDB.AddonAllalor && m_parms.IsAllalorProdSerch && m_parms.BizMode == BizMode.SALE)
            {
                strSql += " AND a.goods_saletype = 0"; // 무가판매만 검색
            }
            if (m_parms.IsShopLinkerYn == 1)
            {
                strSql += " AND sk.product_id IS NULL";
            }
            // 상품군검색
            if (_isFirstQuery) // 첫번째 조회시에
            {
                // 검색시 상품군에 대한 검색으로 변경
                if (txtFind.Text == "" && cmbProduct.SelectedIndex > 0)
                {
                    // On the first query the group filter applies only while txtFind is empty. The
                    // match is a prefix match: a selected value "01" matches code2 "0101" and
                    // "0102".
                    strSql += " AND c.code2 LIKE '" + GVar.Db.AddSlashes(Convert.ToString(cmbProduct.SelectedValue)) + "%'";
                }
            }
            else
            {
                if (cmbProduct.SelectedIndex > 0)
                {
                    // Index 0 of cmbProduct means no group filter. Any other index adds the same
                    // prefix match on every later query, whatever txtFind holds.
                    strSql += " AND c.code2 LIKE '" + GVar.Db.AddSlashes(Convert.ToString(cmbProduct.SelectedValue)) + "%'";
                }
            }
            // set_yn 1 marks set products. With the set feature off, or with IsShowSetData false,
            // sets are always excluded. Otherwise the two checkboxes pick sets only or no sets,
            // and when neither is checked no set condition is added.
            if (m_bSetUseYn == true)
            {
                if (m_parms.IsShowSetData == false)
                {
                    strSql += " AND a.set_yn <> 1"; // 세트상품 여부
                }
                else
                {
                    if (chkSetOnly.IsChecked == true)
                    {
                        strSql += " AND a.set_yn = 1"; // 세트상품 여부
                    }
                    else if (chkSetExcept.IsChecked == true)
                        strSql += " AND a.set_yn <> 1"; // 세트상품 여부
                }
            }
            else
            {
                strSql += " AND a.set_yn <> 1";
            }
            // Same pattern for box products (set_yn 2), driven by m_bBoxUseYn, IsShowBoxData,
            // chkBoxOnly and chkBoxExcept.
            if (m_bBoxUseYn == false) // 박스상품 사용건 제외
            {
                strSql += " AND a.set_yn <> 2"; // 박스상품 여부
            }
            else // 박스상품 보기 사용시
            {
                if (m_parms.IsShowBoxData == false)
                {
                    strSql += " AND a.set_yn <> 2"; // 박스상품 여부
                }
                else
                {
                    if (chkBoxOnly.IsChecked == true)
                    {
                        strSql += " AND a.set_yn = 2"; // 박스상품 여부
                    }
                    else if (chkBoxExcept.IsChecked == true)
                    {
                        strSql += " AND a.set_yn <> 2"; // 박스상품 여부
                    }
                }
            }
            if ((m_parms.IsRememberProd == true) && (m_SelectedItems != null))
            {
                if (chkSelectedOnly.IsChecked == true)
                {
                    // "Selected only" throws away every condition built so far, including the
                    // code-1, hidden, set and box filters. It keeps just the remembered codes, and
                    // the conditions below are still appended.
                    strSql = string.Empty;

                    if (m_SelectedItems.Count > 0)
                    {
                        // Example: remembered keys 12 and 40 give " AND a.code IN (12,40)" once
                        // the trailing comma is replaced.
                        strSql = " AND a.code IN (";

                        foreach (KeyValuePair<int, DataRowView> dataview in m_SelectedItems)
                        {
                            int code = dataview.Key;
                            strSql += code.ToString() + ",";
                        }

                        // strSql always starts with " AND a.code IN (" at this point, so the check
                        // passes and the last comma becomes the closing parenthesis.
                        if (strSql != string.Empty)
                            strSql = strSql.Substring(0, strSql.Length - 1) + ")";
                    }
                    else
                    {
                        // With nothing remembered, a condition on code -1 takes the place of an
                        // empty IN list, because "IN ()" is not valid SQL.
                        strSql = " AND a.code = -1 ";
                    }
                }
            }

            #region 특정 품목 제외
            // 관리품목 등록화면에서 누른 품목상품들 제외
            if (m_parms.Event_Nidx != -1)
            {
                // -1 means no event. Otherwise, products already linked to event Event_Nidx of
                // office m_iOcode are left out. Inside the subquery the aliases a and b refer to
                // event_price and event_x_product, not to the outer tables.
                strSql += " AND a.code not in (";
                strSql += " SELECT b.pcode ";
                strSql += " FROM event_price AS a ";
                strSql += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                strSql += " WHERE ";
                strSql += " a.nidx = " + m_parms.Event_Nidx;
                strSql += " AND a.ocode = " + m_iOcode;
                strSql += " AND a.hidden = 0) ";
            }
            // 유사품은 제외
            if (GVar.ConfigDB.AddonMarsaYn && m_parms.Similar_Pcode != -1)
            {
                // Excludes the products listed as similar to Similar_Pcode and, through the UNION
                // ALL from DUAL, that product itself. Example: 500 with similar 501 and 502
                // excludes 500, 501 and 502. GROUP BY removes duplicates.
                strSql += " AND a.code not in (";
                strSql += " SELECT a.pcode FROM(";
                strSql += " SELECT a.pcode_b AS pcode FROM brameza_prod_similar AS a";
                strSql += " WHERE";
                strSql += " a.pcode_a = " + m_parms.Similar_Pcode;
                strSql += " UNION ALL";
                strSql += " SELECT";
                strSql += " " + m_parms.Similar_Pcode + " AS pcode";
                strSql += " FROM DUAL) AS a";
                strSql += " GROUP BY a.pcode";
                strSql += " ) ";
            }
            // 제조포장 생산계획에서 이미등록된 상품 제외
            if (m_parms.MakeJob_Midx != -1)
            {
                // Leaves out products already registered on production plan step MakeJob_Midx /
                // MakeJob_Seq. -1 disables this filter.
                strSql += " AND a.code not in (";
                strSql += " SELECT a.pcode FROM makejobpath_d AS a";
                strSql += " WHERE ";
                strSql += " a.midx = " + m_parms.MakeJob_Midx;
                strSql += " AND a.seq = " + m_parms.MakeJob_Seq;
                strSql += " ) ";
            }
            #endregion

            // Each non-empty text box adds its own contains-match, and all of them must hold
            // together. The input goes through AddSlashes before it is quoted.
            if (txtPname.Text != string.Empty) strSql += " AND a.name LIKE '%" + GVar.Db.AddSlashes(txtPname.Text) + "%'";
            if (txtPnorm.Text != string.Empty) strSql += " AND a.norm LIKE '%" + GVar.Db.AddSlashes(txtPnorm.Text) + "%'";
            if (txtRemarks.Text != string.Empty) strSql += " AND a.remarks LIKE '%" + GVar.Db.AddSlashes(txtRemarks.Text) + "%'";
            if (txtLoadplace.Text != string.Empty) strSql += " AND b.loadplace LIKE '%" + GVar.Db.AddSlashes(txtLoadplace.Text) + "%'";

            if (m_bFilterCCode == true) // 납품상품보기를 설정시에 // 구매에서만 사용
            {
                // Limits the result to products that have a product_buy entry for the logged-in
                // office and m_parms.Ccode.
                strSql += " AND a.code in ( SELECT pcode FROM product_buy WHERE ocode = " + GVar.LoginUser.OfficeCode +  " AND ccode = " + m_parms.Ccode + " ) "; // 구매여부확인    
            }

            // POS mode reads the maker from cmbMaker_pos and other modes from cmbMaker. Index 0 in
            // either combo means no maker filter.
            if (m_bPOS_YN) // POS용 모드
            {
                if (cmbMaker_pos.SelectedIndex > 0)
                {
                    strSql += string.Format(" AND a.maker_code = {0}", cmbMaker_pos.SelectedValue);
                }
                // With the addon on, products flagged nosearch_pos are hidden. They stay hidden
                // unless the PosSetUpWindow user setting is stored as "True", since the default is
                // "False".
                if (GVar.ConfigDB.AddonZalletra563Yn)
                {
                    // True: 포스 창에서 비활성화된 상품 표기
                    if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_포스창비활성화상품표기", false.ToString()) == false.ToString())
                    {
                        strSql += string.Format(" AND a.nosearch_pos = 0");
                    }
                }
            }
            else
            {
                if (cmbMaker.SelectedIndex > 0)
                {
                    strSql += string.Format(" AND a.maker_code = {0}", cmbMaker.SelectedValue);
                }
            }

            // 업체별 상품분류 검색조건 추가
            if (GVar.ConfigDB.AddonJejoPro && cmbProdType.SelectedItems.Count > 0)
            {
                // Joins the codes of the selected rows into one list. Example: selected codes 3
                // and 7 give " AND a.prod_type in (3, 7)". With nothing selected, no condition is
                // added.
                strSql += " AND a.prod_type in (";

                for (int i = 0; i < cmbProdType.SelectedItems.Count; i++)
                {
                    if (i > 0)
                        strSql += ", ";
                    
                    DataRowView rowView = cmbProdType.SelectedItems[i] as DataRowView;
                    
                    strSql += rowView["code"].ToString();
                }

                strSql += ")";
            }

            // Index 0 of each category combo means no filter. The two category combos are
            // independent, so both may apply at once.
            if (cmbProdCateGroup1.SelectedIndex > 0)
            {
                strSql += string.Format(" AND a.prod_cate_code2 = {0}", cmbProdCateGroup1.SelectedValue);
            }

            if (cmbProdCateGroup2.SelectedIndex > 0)
            {
                strSql += string.Format(" AND a.prod_cate_code3 = {0}", cmbProdCateGroup2.SelectedValue);
            }

            // Indexes 0 to 5 map to fixed sort lists. Any other index leaves strOrderBy empty.
            // Indexes 4 and 5 sort on t.code ascending and descending, and both fall back to
            // code1, name and norm.
            if (cmbOrderBy.SelectedIndex == 0) // 기본에 해당하는 부분
            {
                strOrderBy = " a.code1, a.name, a.norm ";
            }
            else if (cmbOrderBy.SelectedIndex == 1)
            {
                strOrderBy = " a.name, a.norm, a.code1 ";
            }
            else if (cmbOrderBy.SelectedIndex == 2)
            {
                strOrderBy = " a.code2, a.name, a.norm ";
            }
            else if (cmbOrderBy.SelectedIndex == 3)
            {
                strOrderBy = " b.data_updated DESC, a.code1, a.name, a.norm ";
            }
            else if (cmbOrderBy.SelectedIndex == 4)
            {
                strOrderBy = " t.code, a.code1, a.name, a.norm ";
            }
            else if (cmbOrderBy.SelectedIndex == 5)
            {
                strOrderBy = " t.code DESC, a.code1, a.name, a.norm ";
            }

            // The four view flags go to ModProdFind before the SELECT text is requested. The
            // stock-hide checkbox is passed into GetSqlSelect as well.
            ModProdFind.SetEnvironment(m_bCustProdView, m_bCustPCategoryView, m_bOfficePCategoryView, m_bOfficeProdView);
            // bool.Parse throws a FormatException if the stored form setting is not "True" or
            // "False". When the setting is absent, the default is "False".
            bool isCheckSpace = bool.Parse(m_cfgForm.GetValue("상품검색시공백무시", false.ToString()));
            strSqlSelect = ModProdFind.GetSqlSelect(m_parms, m_iOcode, chkStockHide.IsChecked.Value);
            // The where tail, search text, limit box, first-query flag and order list all go to
            // the shared helper. Everything below reads the result from m_helper.m_dtTable.
            m_helper.RefreshSheetCommon(strSqlSelect, strSql, txtFind.Text, searchLimitBox, _isFirstQuery, strOrderBy, false, "", "", (List<string>)null, false, isCheckSpace, false, GVar.ConfigDB.OptSearchSpaceCut, true);

            // All column additions and feature refreshes need a loaded table. The marking and
            // selection steps further down run even when the table is null.
            if (m_helper.m_dtTable != null)
            {
                if (_isFirstQuery)
                {
                    if ((m_parms.IsRememberProd == true) && (m_SelectedItems != null))
                    {
                        if (m_parms.ResultMutiCode != null && m_parms.ResultMutiCode != string.Empty)
                        {
                            // ResultMutiCode has the form "in (12,40)". Stripping "in (" and ")"
                            // and splitting on commas gives "12" and "40".
                            string[] arrSelect = m_parms.ResultMutiCode.Replace("in (","").Replace(")","").Split(',');

                            for (int i = 0; i < arrSelect.Length; i++)
                            {
                                int arrCode = GMod.ConvertToInt(arrSelect[i]);

                                // When a preselected code is not in the search result, its row is
                                // fetched alone with the same SELECT and copied column by column.
                                // This keeps preselected products visible even when the current
                                // filters would drop them.
                                if (m_helper.m_dtTable.Select("code = " + arrCode).Length == 0)
                                {
                                    DataRow srcRow = GVar.Db.GetDataRow(strSqlSelect + " WHERE a.code = " + arrCode);

                                    if (srcRow != null)
                                    {
                                        DataRow newRow = m_helper.m_dtTable.NewRow();

                                        foreach(DataColumn dataColumn in m_helper.m_dtTable.Columns)
                                        {
                                            // Only the columns the query produced exist at this
                                            // point, because the extra columns are added below.
                                            // The copy therefore needs srcRow to carry every one
                                            // of them.
                                            newRow[dataColumn.ColumnName] = srcRow[dataColumn.ColumnName];
                                        }

                                        m_helper.m_dtTable.Rows.Add(newRow);
                                    }
                                }
                            }
                        }
                    }
                }
                DataColumn c6, c7, c8, c11;

                // Columns.Add throws DuplicateNameException if the column already exists. That
                // means this block relies on RefreshSheetCommon supplying a freshly loaded table
                // each time. Columns added with a DefaultValue give existing rows that value, here
                // 0.
                c11 = new DataColumn("qty", typeof(double));
                c11.DefaultValue = 0;
                m_helper.m_dtTable.Columns.Add(c11);

                AddColumn(m_helper.m_dtTable, "bowl", typeof(double), 0);
                AddColumn(m_helper.m_dtTable, "box", typeof(double), 0);
                AddColumn(m_helper.m_dtTable, "piece", typeof(double), 0);
                AddColumn(m_helper.m_dtTable, "box_jqty", typeof(double), 0);
                AddColumn(m_helper.m_dtTable, "bowl_jqty", typeof(double), 0);
                AddColumn(m_helper.m_dtTable, "piece_jqty", typeof(double), 0);

                c6 = new DataColumn("jqty", typeof(double));
                c6.DefaultValue = 0;
                m_helper.m_dtTable.Columns.Add(c6);

                // jqty_total exists only with this addon, and CalculateStockQtyStSum below runs
                // under the same flag.
                if (GVar.ConfigDB.AddonZalletra563Yn)
                {
                    c7 = new DataColumn("jqty_total", typeof(double));
                    c7.DefaultValue = 0;
                    m_helper.m_dtTable.Columns.Add(c7);
                }
                // keepqty is added only when the AddonChltmdans option is on.
                if (GVar.ConfigDB.AddonChltmdans)
                {
                    c8 = new DataColumn("keepqty", typeof(double));
                    c8.DefaultValue = 0;
                    m_helper.m_dtTable.Columns.Add(c8);
                }
                // Both stock calculations get an empty code here. RefreshSheetRow passes the
                // single code it refreshed instead.
                if (chkStockHide.IsChecked == false) //재고숨김체크가 되어 있지 않았다면
                {
                    CalculateStockQtyToBox("");
                    if (GVar.ConfigDB.AddonZalletra563Yn)
                    {
                        CalculateStockQtyStSum("");
                    }
                }
                // Each option first refreshes its own data for the table and then copies it in, in
                // that order.
                if (m_bStoreHouses == true)
                {
                    RefreshStoreHouses_DtTable();

                    InDataStore();
                }
                if (m_bMutilPrice == true)
                {
                    RefreshMutilPrice_DtTable();

                    InDataMutil();
                }
                if (m_bCustPriceNo == true)
                {
                    RefreshCustPrice_DtTable();

                    InDataCustPrice();
                }
                if (GVar.ConfigDB.AddonShopManage)
                {
                    RefreshProduct_Shop_DtTable();
                }

                if (GVar.ConfigDB.AddonCp2201Yn)
                {
                    // blqty is the one added column guarded against duplicates. The BL stock
                    // refresh runs only while the column is visible and chkViewBL is unchecked.
                    if (m_helper.m_dtTable.Columns.IndexOf("blqty") == -1)
                    {
                        DataColumn c12;

                        c12 = new DataColumn("blqty", typeof(double));
                        m_helper.m_dtTable.Columns.Add(c12);
                    }
                    if (col_blqty.Visible && chkViewBL.IsChecked == false)
                    {
                        RefreshSheetBLStock_Jalvinix();
                    }
                }
            }

            // Previous-trade marking needs a customer code. Passing _isFirstQuery means the first
            // query marks trades without the text-search filter.
            if (m_bPreProduct == true && m_parms.Ccode != 0)
            {
                MarkPreProduct(_isFirstQuery);
            }
            // The summary grid is rebuilt after marking, from whatever rows m_helper.m_dtTable
            // holds now.
            if (GVar.ConfigDB.AddonToolSmart)
            {
                RefreshSheetProdSum();
            }

            if ((m_parms.IsRememberProd == true) && (m_SelectedItems != null))
            {
                // m_AllDataTable is captured only the first time it is null. Later refreshes leave
                // it pointing at that first table.
                if (m_AllDataTable == null)
                    m_AllDataTable = m_helper.m_dtTable;

                if (m_parms.ResultMutiCode != null && m_parms.ResultMutiCode != string.Empty)
                {
                    // This pass turns preselected codes into grid rows and adds them to
                    // m_SelectedItems. Clearing ResultMutiCode afterwards means this pass and the
                    // row-loading pass above both run only once.
                    string[] arrSelect = m_parms.ResultMutiCode.Replace("in (", "").Replace(")", "").Split(',');

                    for (int i = 0; i < arrSelect.Length; i++)
                    {
                        int arrCode = GMod.ConvertToInt(arrSelect[i]);

                        DataRow[] arrRow = m_helper.m_dtTable.Select("code = " + arrCode);

                        if (arrRow.Length > 0)
                        {
                            // The data table index is mapped to the grid row handle, so it stays
                            // correct while the grid is sorted or filtered.
                            int findDtIndex = dataGrid1.GetRowHandleByListIndex(m_helper.m_dtTable.Rows.IndexOf(arrRow[0]));

                            // GetRow returns null for a handle the grid cannot resolve. A null
                            // result skips the add, and an existing key is never added twice.
                            DataRowView grdSource = dataGrid1.GetRow(findDtIndex) as DataRowView;

                            if (!m_SelectedItems.ContainsKey(arrCode) && grdSource != null)
                            {
                                m_SelectedItems.Add(arrCode, grdSource);
                            }
                        }
                    }

                    m_parms.ResultMutiCode = string.Empty;
                }

                // Every remembered code found in the current table is selected again. Codes not in
                // the result stay in m_SelectedItems without being selected.
                if (m_SelectedItems.Count > 0)
                {
                    foreach (KeyValuePair<int, DataRowView> dataview in m_SelectedItems)
                    {
                        int code = dataview.Key;

                        DataRow[] arrRow = m_helper.m_dtTable.Select("code = " + code);

                        if (arrRow.Length > 0)
                        {
                            int findDtIndex = dataGrid1.GetRowHandleByListIndex(m_helper.m_dtTable.Rows.IndexOf(arrRow[0]));
                            
                            dataGrid1.SelectItem(findDtIndex);
                        }
                    }
                }

                // The count label shows every remembered entry, including those missing from the
                // current result.
                lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
            }
            // Search_type is set to true after every refresh, whichever branches ran.
            Search_type = true;
        }
        #endregion
        #region 테이블 합계 검색창
        // 테이블 합계 검색창 리프레쉬
        private void RefreshSheetProdSum()
        {
            // The summary grid is cleared first, so each early return leaves it empty.
            dataGridSum.ItemsSource = null;

            if (txtFind.Text == string.Empty)
            {
                return;
            }

            if (!GVar.ConfigDB.AddonToolSmart)
            {
                return;
            }

            m_dtTable_sum = null;

            if (m_helper.m_dtTable != null && m_helper.m_dtTable.Rows.Count > 0)
            {
                // Builds a distinct list of product names from the table's DefaultView and sorts
                // it by name. Example: rows named B, A and B give A and B. A caption row from the
                // resources is then inserted at index 0 of the Rows collection.
                m_dtTable_sum = m_helper.m_dtTable.DefaultView.ToTable(true, new string[] { "name" });
                m_dtTable_sum.DefaultView.Sort = "name";

                if (m_dtTable_sum.Rows.Count > 0)
                {
                    DataRow drRow = m_dtTable_sum.NewRow();
                    drRow["name"] = Properties.Resources.Str05875;
                    m_dtTable_sum.Rows.InsertAt(drRow, 0);
                }
            }

            dataGridSum.ItemsSource = m_dtTable_sum;
        }
        #endregion
        #region 직전거래 표시
        //직전거래 표시
        private void MarkPreProduct(bool _IsAllowProdAddNew = false)
        {
            string sql = string.Empty;
            string tSaleM = string.Empty;
            string tSaleD = string.Empty;
            string rowSearch = string.Empty;
            string viewLastdate = string.Empty;
            double viewLastcnt = 0;
            long m_nCount = 0;
            DateTime m_saledate;
            DataTable m_dataTable = null;

            // BizMode 0 reads the buy tables, and any other mode reads the sale tables.
            if ((int)m_parms.BizMode == 0)
            {
                tSaleM = "buy_m";
                tSaleD = "buy_d";
            }
            else
            {
                tSaleM = "sale_m";
                tSaleD = "sale_d";
            }

            sql = " SELECT m.pcode, m.dealdate, m.midx, SUM(b.qty) AS qty, max(b.seq) as seq  ";
            sql += " FROM ( ";
            sql += " SELECT b.pcode, MAX(m.dealdate) AS dealdate, MAX(m.midx) AS midx, m.ccode ";
            sql = sql + " FROM  " + tSaleM + " AS m ";
            sql = sql + " INNER JOIN " + tSaleD + " AS b ON m.midx = b.midx ";
            sql = sql + " INNER JOIN product_m AS a on b.pcode = a.code ";
            sql = sql + " INNER JOIN customers AS d ON d.code = m.ccode ";
            sql = sql + " WHERE m.ccode = " + m_parms.Ccode;

            sql += " AND b.pcode <> 1 ";

            // int.Parse throws if a stored value is not an integer. A first setting of 0 or more
            // is used, where 0 means no date limit. A negative first setting hands the choice to
            // the second setting.
            m_SearchLimitIndex = int.Parse(GVar.ConfigPC.GetValue("거래처직전거래상품조회기간", 0.ToString()));
            m_SearchLimitIndex_new = int.Parse(GVar.ConfigPC.GetValue("거래처직전거래상품조회기간2", 0.ToString()));

            if (m_SearchLimitIndex > -1)
            {
                if (m_SearchLimitIndex != 0)
                {
                    DateTime calcDate = DateTime.Now;
                    DateTime calcSearchDate = DateTime.Now;

                    switch (m_SearchLimitIndex)
                    {
                        case 1: // 최근6개월
                            calcSearchDate = calcDate.AddMonths(-6);
                            break;

                        case 2: // 최근1년
                            calcSearchDate = calcDate.AddYears(-1);
                            break;

                        case 3: // 최근2년
                            calcSearchDate = calcDate.AddYears(-2);
                            break;
                    }

                    // Example: setting 1 adds dealdate BETWEEN six months ago and today, both
                    // formatted as yyyy-MM-dd. An index outside the cases leaves the start at
                    // today.
                    sql += string.Format(" AND m.dealdate BETWEEN '{0}' AND '{1}'", calcSearchDate.ToString("yyyy-MM-dd"), calcDate.ToString("yyyy-MM-dd"));
                }
            }
            else
            {
                if (m_SearchLimitIndex_new != 0)
                {
                    DateTime calcDate = DateTime.Now;

                    DateTime calcSearchDate = DateTime.Now;

                    switch (m_SearchLimitIndex_new)
                    {
                        case 1: // 최근15일
                            calcSearchDate = calcDate.AddDays(-15);
                            break;

                        case 2: // 최근1개월
                            calcSearchDate = calcDate.AddMonths(-1);
                            break;

                        case 3: // 최근6개월
                            calcSearchDate = calcDate.AddMonths(-6);
                            break;

                        case 4: // 최근1년
                            calcSearchDate = calcDate.AddYears(-1);
                            break;

                        case 5: // 최근2년
                            calcSearchDate = calcDate.AddYears(-2);
                            break;
                    }

                    // Second setting: 1 to 5 go from 15 days to two years. An unlisted non-zero
                    // value again limits the range to today only.
                    sql += string.Format(" AND m.dealdate BETWEEN '{0}' AND '{1}'", calcSearchDate.ToString("yyyy-MM-dd"), calcDate.ToString("yyyy-MM-dd"));
                }
            }

            if (_IsAllowProdAddNew == false)
            {
                if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
                {
                    // The text-search condition is added to the inner and the outer query alike.
                    // It is skipped when _IsAllowProdAddNew is true or when no search fields are
                    // selected.
                    sql += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false) + ")";
                }
            }


            sql += " GROUP BY b.pcode) AS m ";
            sql = sql + " INNER JOIN " + tSaleD + " AS b ON m.midx = b.midx AND m.pcode = b.pcode ";
            sql += " INNER JOIN product_m AS a on b.pcode = a.code ";
            sql += " INNER JOIN customers AS d ON d.code = m.ccode ";

            sql += " WHERE a.code <> 1 ";
            if (_IsAllowProdAddNew == false)
            {
                if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
                {
                    sql += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false) + ")";
                }
            }
            sql += " GROUP BY m.pcode, m.dealdate, m.midx ";
            sql += " ORDER BY 2 DESC, 3 DESC, 5 DESC ";

            m_dataTable = GVar.Db.GetDataTable(sql, false);

            // A null or empty result leaves the table untouched and moves no focus.
            if (m_dataTable == null)
            {
                return;
            }
            if (m_dataTable.Rows.Count == 0)
            {
                return;
            }

            string viewFocusRow = "";
            m_nCount = 0;
            // Rows arrive newest first. m_nCount counts every matched row, negative quantities
            // included, so "1" goes to the first matched row only, and only if its quantity is not
            // negative. That row also becomes the focus row. Later non-negative rows get "2" and
            // negative rows get "3", both only when past trades are shown.
            for (int i = 0; i < m_dataTable.Rows.Count; i++)
            {
                DataRow m_dataRow = m_dataTable.Rows[i];

                m_saledate = (DateTime)m_dataRow["dealdate"];

                viewLastdate = m_saledate.ToString("yyyy-MM-dd");
                viewLastcnt = double.Parse(m_dataRow["qty"].ToString());

                rowSearch = string.Empty;
                rowSearch = "code = " + m_dataRow["pcode"];

                DataRow[] findRow = m_helper.m_dtTable.Select(rowSearch, "code");

                if (findRow.Length > 0)
                {
                    m_nCount += 1;

                    findRow[0]["lastdate"] = viewLastdate;
                    findRow[0]["lastqnt"] = viewLastcnt;

                    if (viewLastcnt < 0) // 음수개수면
                    {
                        if (m_bAgoProduct == true)
                        {
                            findRow[0]["lastyn"] = "3";
                        }
                    }
                    else
                    {
                        if (m_nCount == 1)
                        {
                            findRow[0]["lastyn"] = "1";
                            viewFocusRow = findRow[0]["code"].ToString();
                        }
                        else
                        {
                            if (m_bAgoProduct == true)
                            {
                                findRow[0]["lastyn"] = "2";
                            }
                        }
                    }
                }
            }

            // Commits the mark edits, so the rows go back to the Unchanged state.
            m_helper.m_dtTable.AcceptChanges();

            // 업데이트된 값을 찾아 focus row 사용함
            if (viewFocusRow != "")
            {
                // Finds the focus code's list index, converts it to a grid row handle, and moves
                // the focus there. The handle follows the grid's current sort.
                for (int i = 0; i < m_helper.m_dtTable.Rows.Count; i++)
                {
                    if (m_helper.m_dtTable.Rows[i]["code"].ToString() == viewFocusRow)
                    {
                        dataview.MoveFocusedRow(dataGrid1.GetRowHandleByListIndex(i));
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when previous and past trades are shown, the form setting chkTradeOnly is
        /// "True" and a customer is set. It hides rows whose lastyn parses to 0 and forces every
        /// other row visible. In all other cases e.Handled is left alone and the grid's own
        /// filtering decides. ListSourceRowIndex is used directly as an index into
        /// m_helper.m_dtTable.Rows, and double.Parse throws on a non-numeric lastyn.
        /// </summary>
        private void dataGrid1_CustomRowFilter(object sender, RowFilterEventArgs e)
        {
            if (m_bPreProduct == true)
            {
                if (m_bAgoProduct == true) // 과거거래 표시
                {
                    if (m_cfgForm.GetValue("chkTradeOnly", false.ToString()) == true.ToString() && m_parms.Ccode != 0)
                    {
                        if (double.Parse(m_helper.m_dtTable.Rows[e.ListSourceRowIndex]["lastyn"].ToString()) == 0)
                        {
                            e.Visible = false;
                            e.Handled = true;
                            return;
                        }
                        else
                        {
                            e.Visible = true;
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        #endregion
        #region 그리드 단건 리프레쉬
        // 특정 값 상품 리스트 새로 고침
        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            // Refreshes one product row after a save in the given mode. GetSqlSelect is called
            // here without the stock-hide argument.
            string sqlSelect = string.Empty;

            sqlSelect = ModProdFind.GetSqlSelect(m_parms, m_iOcode);

            m_helper.RefreshSheetRowCommon(sqlSelect, _code, _savemode, "", true, m_bStoreHouses, m_bMutilPrice, (int)m_parms.BizMode);

            // Stock is recalculated for this code even while chkStockHide is checked. RefreshSheet
            // skips that step in the same case.
            CalculateStockQtyToBox(_code);
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                CalculateStockQtyStSum(_code);
            }

            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                if (col_blqty.Visible && chkViewBL.IsChecked == false)
                {
                    RefreshSheetBLStock_Jalvinix();
                }
            }
            if (m_bPreProduct == true && m_parms.Ccode != 0)
            {
                // Passing true re-runs the full trade query for the customer without the text
                // filter, and it remarks every matched row, not just this one.
                MarkPreProduct(true);
            }
        }
        #endregion
    }
}
