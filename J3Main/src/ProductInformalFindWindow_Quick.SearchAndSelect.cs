/*
 * Builds a product search grid and returns the user's chosen rows. RefreshSheet assembles SQL
 * condition fragments and an ORDER BY from the window's parameters, checkboxes, combos and text
 * boxes, and hands them to m_helper.RefreshSheetCommon. It then adds zero-defaulted quantity
 * columns and optional stock, warehouse, price and BL data to m_helper.m_dtTable. MarkPreProduct
 * tags rows with the current customer's last buy or sale, and dataGrid1_CustomRowFilter reads that
 * tag to hide untraded rows. DataSelect copies the focused or selected rows into
 * m_helper.SelectedDataTable, hides the window and passes the table to SetMove, while
 * m_SelectedItems, keyed by product code, carries remembered selections across refreshes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using DevExpress.Xpf.Grid;
using System.Data;
using J3Main.BaseClasses;
using DevExpress.Xpf.Editors;


namespace J3Main
{
    /// <summary>
    /// ProductInformalFindWindow_Quick.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductInformalFindWindow_Quick : Window, IFindWindow
    {
        /// <summary>
        /// Rebuilds the whole sheet. _isFirstQuery decides whether the category combo filters the
        /// query, and it is passed on to RefreshSheetCommon and MarkPreProduct. Each condition is
        /// written as a leading " AND ..." fragment, so any combination of them can be concatenated
        /// in sequence.
        /// </summary>
        private void RefreshSheet(bool _isFirstQuery = false)
        {
            string SelectQuery = string.Empty;
            string OrderByCondition = string.Empty;
            // Product code 1 is left out here, and MarkPreProduct leaves it out of the purchase
            // history as well.
            SelectQuery += " AND a.code <> 1";

            if (!m_parms.IsShowHiddenData) SelectQuery += " AND a.hidden = 0";     //비활성화 상품 보여줌/감춤

            if (m_bOfficeProdView) SelectQuery += " AND b.hidden = 0";              //본사상품만 보기

            if (GVar.ConfigDB.AddonAllalor && m_parms.IsAllalorProdSerch && m_parms.BizMode == BizMode.SALE) SelectQuery += " AND a.goods_saletype = 0"; //무통빚 유통기한상관 없으면서 판매만 보여주기

            if (m_parms.IsShopLinkerYn == 1) SelectQuery += " AND sk.product_id IS NULL";

            // On later queries the category combo always filters. On the first query it filters
            // only when the find box is empty, so a window opened with find text and a chosen
            // category ignores the category.
            if (!_isFirstQuery)       // 처음 쿼리가 아니면 콤보 상관없이 Where 만듬
            {
                if (cmbProduct.SelectedIndex > 0) SelectQuery += " AND c.code2 LIKE '" + cmbProduct.SelectedValue?.ToString() + "%'"; //시트 상품분류 선택콤보
            }
            else if (txtFind.Text == "" && cmbProduct.SelectedIndex > 0)  //처음 쿼리인경우 찾기 비워둔 상태로만 콤보 Where 만들어줌
            {
                SelectQuery += " AND c.code2 LIKE '" + cmbProduct.SelectedValue?.ToString() + "%'"; //시트 상품분류 선택콤보
            }

            // Set products (set_yn = 1) are excluded unless sets are in use and IsShowSetData is
            // on. In that case chkSetOnly keeps only sets, chkSetExcept drops them, and with
            // neither checked no set condition is added.
            if (m_bSetUseYn)
            {
                if (!m_parms.IsShowSetData)
                {
                    SelectQuery += " AND a.set_yn <> 1";
                }
                else
                {
                    if (chkSetOnly.IsChecked == true)
                    {
                        SelectQuery += " AND a.set_yn = 1"; //세트상품만 보기
                    }
                    else if (chkSetExcept.IsChecked == true)
                    {
                        SelectQuery += " AND a.set_yn <> 1"; //세트상품번들만 제외
                    }
                }
            }
            else
            {
                SelectQuery += " AND a.set_yn <> 1";
            }

            //////BOX///////
            ///1. 공통
            ///바코드박스 사용여부
            ///세트 및 번들상품조회 여부
            if (!m_bBoxUseYn)//공통
            {
                // Box products (set_yn = 2) follow the same pattern: excluded unless box use is on
                // and IsShowBoxData is set. These conditions stack with the set ones, so "set
                // only" plus "box excluded" gives "set_yn = 1 AND set_yn <> 2".
                SelectQuery += " AND a.set_yn <> 2";
            }
            //바코드박스를 사용여부가 체크되지 않은 경우에는 Box는 검색하지 않음
            else if (!m_parms.IsShowBoxData)
            {
                SelectQuery += " AND a.set_yn <> 2";
            }
            //세트상품을 포함하지 않는 경우 Box는 상품조회 조건에서 제외됨
            else
            {
                // With neither box checkbox checked, box products are listed together with all
                // other rows.
                if (chkBoxOnly.IsChecked == true)
                {
                    SelectQuery += " AND a.set_yn = 2";
                }
                else if (chkBoxExcept.IsChecked == true)
                {
                    SelectQuery += " AND a.set_yn <> 2";
                }
            }

            if (m_parms.IsRememberProd && m_SelectedItems != null) //상품기억
            {
                if (chkSelectedOnly.IsChecked == true)  //선택항목만 보기
                {
                    // Selected-only mode discards every condition built so far, including the
                    // hidden, set and box filters. The event, similar-product, text box, maker and
                    // category conditions below are still appended after it.
                    SelectQuery = string.Empty;
                    if (m_SelectedItems.Count > 0)      //선택항목 > 0이면
                    {
                        SelectQuery = " AND a.code IN (";
                        // Each remembered key is appended with a trailing comma, e.g. keys 100 and
                        // 200 give " AND a.code IN (100,200,".
                        foreach (KeyValuePair<int, DataRowView> item in m_SelectedItems) //item은 Tkey, Tvalue
                        {
                            int _code = item.Key;
                            SelectQuery += _code.ToString() + ",";        //where  code in (100,200,300...) 또다른 dt 생성
                        }

                        if (SelectQuery != string.Empty)
                        {
                            // Trims the last comma and closes the list: " AND a.code IN
                            // (100,200,)" becomes " AND a.code IN (100,200)".
                            SelectQuery = SelectQuery.Substring(0, SelectQuery.Length - 1); //substring그대로 사용하면 맨 끝 글자짤려서 오류->Length - 1인수값 추가
                            SelectQuery += ")"; //괄호열어놨기 때문에 닫아던져줌
                        }
                    }
                    else    //선택항목 > 0이 아닐 경우 -1 으로 그리드 비어있음
                    {
                        // With nothing remembered, the grid is meant to come back empty instead of
                        // showing every product.
                        SelectQuery = " AND a.code = -1 ";
                    }
                }
            }



            // An Event_Nidx other than -1 hides products already in this event, plus products in
            // any other non-hidden event of office m_iOcode. The subquery's aliases a and b are
            // local to it.
            if (m_parms.Event_Nidx != -1)
            {
                //본상품(행사상품 아닌 상품) 화면에 표시안되게...
                SelectQuery += " AND a.code not in (";
                SelectQuery += " SELECT b.pcode ";
                SelectQuery += " FROM event_price AS a ";
                SelectQuery += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                SelectQuery += " WHERE ";
                SelectQuery += " a.nidx = " + m_parms.Event_Nidx;
                SelectQuery += " UNION ALL ";
                SelectQuery += " SELECT b.pcode ";
                SelectQuery += " FROM event_price AS a ";
                SelectQuery += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
                SelectQuery += " WHERE ";
                SelectQuery += " a.nidx <> " + m_parms.Event_Nidx;
                SelectQuery += " AND a.ocode = " + m_iOcode;
                SelectQuery += " AND a.hidden = 0) ";
            }

            //유사상품
            if (GVar.ConfigDB.AddonMarsaYn && m_parms.Similar_Pcode != -1)
            {
                // Hides the product Similar_Pcode itself, added through the SELECT ... FROM DUAL
                // branch, and every product already linked to it as pcode_b. GROUP BY collapses
                // duplicate codes from the UNION ALL.
                SelectQuery += " AND a.code not in (";
                SelectQuery += " SELECT a.pcode FROM(";
                SelectQuery += " SELECT a.pcode_b AS pcode FROM marsa_prod_similar AS a";
                SelectQuery += " WHERE";
                SelectQuery += " a.pcode_a = " + m_parms.Similar_Pcode;
                SelectQuery += " UNION ALL";
                SelectQuery += " SELECT";
                SelectQuery += " " + m_parms.Similar_Pcode + " AS pcode";
                SelectQuery += " FROM DUAL) AS a";
                SelectQuery += " GROUP BY a.pcode";
                SelectQuery += " ) ";
            }

            ///////////////////////////////////////////Query조건//////////////////

            if (txtPname.Text != string.Empty) SelectQuery += " AND a.name LIKE '%" + GVar.Db.AddSlashes(txtPname.Text) + "%'"; //명칭 텍스트박스

            // The name, norm, remarks and loadplace boxes each add a substring LIKE match on their
            // text after GVar.Db.AddSlashes. An empty box adds nothing.
            if (txtPnorm.Text != string.Empty) SelectQuery += " AND a.norm LIKE '%" + GVar.Db.AddSlashes(txtPnorm.Text) + "%'"; //규격 텍스트박스

            if (txtRemarks.Text != string.Empty) SelectQuery += " AND a.remarks LIKE '%" + GVar.Db.AddSlashes(txtRemarks.Text) + "%'"; //비고 텍스트박스

            if (txtLoadplace.Text != string.Empty) SelectQuery += " AND b.loadplace LIKE '%" + GVar.Db.AddSlashes(txtLoadplace.Text) + "%'";

            // Restricts the list to products that have a product_buy row for the logged-in office
            // and the customer in m_parms.Ccode.
            if (m_bFilterCCode) SelectQuery += " AND a.code in ( SELECT pcode FROM product_buy WHERE ocode = " + GVar.LoginUser.OfficeCode + " AND ccode = " + m_parms.Ccode + " ) ";





            // POS mode takes the maker from cmbMaker_pos, otherwise from cmbMaker. Index 0 in
            // either combo means no maker filter.
            if (m_bPOS_YN)
            {
                if (cmbMaker_pos.SelectedIndex > 0)
                {
                    SelectQuery += string.Format(" AND a.maker_code = {0}", cmbMaker_pos.SelectedValue);
                }

                if (GVar.ConfigDB.AddonZalletra563Yn == true)
                {
                    IConfigManager cm = GMod.GetUserConfig("PosSetUpWindow", 1);
                    // The PosSetUpWindow setting is compared as text with "False". An absent key
                    // defaults to "False", which hides nosearch_pos products, and any other stored
                    // text shows them.
                    if (cm.GetValue("POS_포스창비활성화상품표기", false.ToString()) == false.ToString())
                    {
                        SelectQuery += string.Format(" AND a.nosearch_pos = 0");
                    }
                }
                
            }
            else
            {
                if (cmbMaker.SelectedIndex > 0)
                {
                    SelectQuery += string.Format(" AND a.maker_code = {0}", cmbMaker.SelectedValue);        //제조사 체크
                }
            }

            // Builds an IN list from the multi-select combo's "code" values, e.g. codes 3 and 5
            // give " AND a.prod_type in (3, 5)". An empty selection adds no condition.
            if (GVar.ConfigDB.AddonJejoPro && cmbProdType.SelectedItems.Count > 0)
            {
				SelectQuery += " AND a.prod_type in (";
				for (int i = 0; i < cmbProdType.SelectedItems.Count; i++)
				{
					if(i > 0)
						SelectQuery += ", ";
				
					DataRowView drv = cmbProdType.SelectedItems[i] as DataRowView;
					SelectQuery += drv["code"].ToString();					
				}
				SelectQuery += ")";
			}
               

            // Index 0 of each attribute combo means no filter on that attribute.
            if (cmbProdCateGroup1.SelectedIndex > 0)
            {
                SelectQuery += string.Format(" AND a.prod_cate_code2 = {0}", cmbProdCateGroup1.SelectedValue); //상품속성
            }

            if (cmbProdCateGroup2.SelectedIndex > 0)
            {
                SelectQuery += string.Format(" AND a.prod_cate_code3 = {0}", cmbProdCateGroup2.SelectedValue); //상품속성
            }

            // Six sort orders map to combo indexes 0 to 5. Any other index leaves OrderByCondition
            // empty.
            if (cmbOrderBy.SelectedIndex == 0) //정렬기준 : 코드 순 //Order by
            {
                OrderByCondition = " a.code1, a.name, a.norm ";
            }
            else if (cmbOrderBy.SelectedIndex == 1)
            {
                OrderByCondition = " a.name, a.norm, a.code1 ";
            }
            else if (cmbOrderBy.SelectedIndex == 2)
            {
                OrderByCondition = " a.code2, a.name, a.norm ";
            }
            else if (cmbOrderBy.SelectedIndex == 3)
            {
                OrderByCondition = " b.data_updated DESC, a.code1, a.name, a.norm ";
            }
            else if (cmbOrderBy.SelectedIndex == 4)
            {
                OrderByCondition = " pt.code, a.code1, a.name, a.norm ";
            }
            else if (cmbOrderBy.SelectedIndex == 5)
            {
                OrderByCondition = " pt.code DESC, a.code1, a.name, a.norm ";
            }



            // Passes the four view flags to ModProdFindInformal_Quick before GetSqlSelect is
            // called below.
            ModProdFindInformal_Quick.SetEnvironment(m_bCustProdView, m_bCustPCategoryView, m_bOfficePCategoryView, m_bOfficeProdView);


            // Both options are stored as text and read with bool.Parse, so only "True" or "False"
            // (any case) are accepted. A missing setting reads as "False".
            bool isSpaceFilter = bool.Parse(m_cfgForm.GetValue("상품검색시공백무시", "False"));
            bool isSpacePerm = bool.Parse(m_cfgForm.GetValue("상품검색시공백으로나눔", "False"));
            // The query result lands in m_helper.m_dtTable, which every later step of this method
            // reads and extends.
            m_helper.RefreshSheetCommon(ModProdFindInformal_Quick.GetSqlSelect(m_parms, m_iOcode, (bool)chkStockHide.IsChecked),
                SelectQuery, 
                txtFind.Text, 
                searchLimitBox, _isFirstQuery, OrderByCondition, 
                false, "", "", null, false,
                isSpaceFilter, false, isSpacePerm, true);

            if (m_helper.m_dtTable != null)
            {
                //수량 칼럼 추가
                DataColumn nc = new DataColumn("qty", typeof(double));      //값을 넣기 전에 DataColumn의 DataType 모양 설정해 줘야함
                // A column added with a DefaultValue fills the rows already in the table with that
                // value. Every row therefore starts with 0 instead of DBNull, which DataSelect
                // relies on when it parses "qty".
                nc.DefaultValue = 0;                                //qty의 기본값을 0으로 추가
                m_helper.m_dtTable.Columns.Add(nc);


                nc = new DataColumn("bowl", typeof(double));
                nc.DefaultValue = 0;
                m_helper.m_dtTable.Columns.Add(nc);

                nc = new DataColumn("box", typeof(double)); 
                nc.DefaultValue = 0;
                m_helper.m_dtTable.Columns.Add(nc);

                nc = new DataColumn("piece", typeof(double));
                nc.DefaultValue = 0;
                m_helper.m_dtTable.Columns.Add(nc);

                // The four jqty columns hold per-unit and total values alongside box, bowl and
                // piece, all starting at 0.
                nc = new DataColumn("box_jqty", typeof(double));    //지침
                nc.DefaultValue = 0;
                m_helper.m_dtTable.Columns.Add(nc);

                nc = new DataColumn("bowl_jqty", typeof(double));    //지침
                nc.DefaultValue = 0;
                m_helper.m_dtTable.Columns.Add(nc);

                nc = new DataColumn("piece_jqty", typeof(double));    //지침
                nc.DefaultValue = 0;
                m_helper.m_dtTable.Columns.Add(nc);

                nc = new DataColumn("jqty", typeof(double));    //지침
                nc.DefaultValue = 0;
                m_helper.m_dtTable.Columns.Add(nc);

                if (GVar.ConfigDB.AddonZalletra563Yn == true)
                {
                    // jqty_total exists only under the same addon flag that runs
                    // CalculateStockQtyStSum below.
                    nc = new DataColumn("jqty_total", typeof(double));    //총지침
                    nc.DefaultValue = 0;
                    m_helper.m_dtTable.Columns.Add(nc);
                }

                if (GVar.ConfigDB.AddonChltmdans == true)
                {
                    nc = new DataColumn("keepqty", typeof(double));    //보관수량
                    nc.DefaultValue = 0;
                    m_helper.m_dtTable.Columns.Add(nc);
                }


                // Stock is calculated only when chkStockHide is unchecked; the same flag also went
                // to GetSqlSelect. An empty code is passed here, while RefreshSheetRow passes one
                // product's code.
                if ((bool)chkStockHide.IsChecked == false) //재고계산
                {
                    CalculateStockQtyToBox(string.Empty);

                    if (GVar.ConfigDB.AddonZalletra563Yn == true)
                    {
                        CalculateStockQtyStSum(string.Empty);
                    }
                }

                if (m_bStoreHouses)
                {
                    // Each pair defines its columns first and then fills them, so the fill call
                    // always finds its columns already present.
                    RefreshStoreHouses_DtTable();    //창고명 컬럼을 정의 (Sheet 쿼리 이후 테이블 컬럼 추가)
                    InDataStore();  //창고별 재고 컬럼에 재고갯수 표시
                }

                if (m_bMutilPrice)
                {
                    RefreshMutilPrice_DtTable();
                    InDataMutil();
                }

                if (m_bCustPriceNo)
                {
                    RefreshCustPrice_DtTable();
                    InDataCustPrice();
                }

                if (GVar.ConfigDB.AddonCp2201Yn == true)
                {
                    // blqty is added only when missing, because Columns.Add throws on a duplicate
                    // column name.
                    if (m_helper.m_dtTable.Columns.IndexOf("blqty") == -1)
                    {
                        DataColumn nc2 = new DataColumn("blqty", typeof(double));
                        m_helper.m_dtTable.Columns.Add(nc2);
                    }

                    // BL stock is refreshed only while its column is visible and chkViewBL is
                    // unchecked.
                    if (col_blqty.Visible == true)
                    {
                        if ((bool)chkViewBL.IsChecked == false) //재고계산
                        {
                            RefreshSheetBLStock_Cp2201();
                        }
                    }
                }

            }

            // Purchase marking needs a customer, so Ccode 0 skips it. _isFirstQuery is passed so
            // the first query ignores the find text when reading history.
            if (m_bPreProduct && m_parms.Ccode != 0)
            {
                MarkPreProduct(_isFirstQuery);
            }

            //기억상품 체크박스 사용시 초기 추가된 List를 유지하기 위한 구문
            //기억상품이 사용되고, 선택된 항목이 있을때 품목검색 후 바로 선택된 상품이 취소되지 않고 선택이 되어있게 수정.
            if (m_parms.IsRememberProd && m_SelectedItems != null)
            {
                // m_AllDataTable is captured only once, at the first refresh after product
                // remembering starts.
                if (m_AllDataTable == null)
                {
                    m_AllDataTable = m_helper.m_dtTable;
                }

                //바코드입력 or 이미 재주문할 품목 창에서 바코드 스캔후 val if 문
                //스캔바코드 number로 변환(ResultMutiCode), replace() 이용해 ","로 나눔
                if (m_parms.ResultMutiCode != null && m_parms.ResultMutiCode != string.Empty)
                {
                    // Turns a code list such as "in (101,102)" into "101,102" and splits it into
                    // 101 and 102. Each code found in the new table is remembered once, because
                    // existing keys are not added again.
                    foreach (string code in m_parms.ResultMutiCode.Replace("in (", "").Replace(")", "").Split(new char[] { ',' }))
                    {
                        int result_code_for_in = GMod.ConvertToInt(code);
                        DataRow[] _foundRows = m_helper.m_dtTable.Select("code = " + result_code_for_in);

                        if (_foundRows.Length != 0)
                        {
                            int index = m_helper.m_dtTable.Rows.IndexOf(_foundRows[0]);
                            DataRowView rv = dataGrid1.GetRow(index) as DataRowView;

                            if (!m_SelectedItems.ContainsKey(result_code_for_in) && rv != null)
                            {
                                m_SelectedItems.Add(result_code_for_in, rv);
                            }
                        }
                    }
                    // Cleared so the scanned codes are consumed only once and not re-added on the
                    // next refresh.
                    m_parms.ResultMutiCode = string.Empty;
                }

                // Reselects every remembered code present in the refreshed table. Codes filtered
                // out of this search stay in m_SelectedItems but are not selected in the grid.
                if (m_SelectedItems.Count > 0)
                {
                    foreach (KeyValuePair<int, DataRowView> KeyValue in m_SelectedItems)
                    {
                        int _code = KeyValue.Key;
                        DataRow[] _foundRows = m_helper.m_dtTable.Select("code = " + _code);

                        if (_foundRows.Length != 0)
                        {
                            int index = m_helper.m_dtTable.Rows.IndexOf(_foundRows[0]);
                            dataGrid1.SelectItem(index);
                        }
                    }
                }
                // Shows the count of remembered products, including those not visible in the
                // current results.
                lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
            }
        }

        /// <summary>
        /// Marks rows with the customer's latest buy (BizMode.BUY) or sale history. When
        /// _IsAllowProdAddNew is false and find text and find options are set, the history is
        /// narrowed by the same find condition.
        /// </summary>
        private void MarkPreProduct(bool _IsAllowProdAddNew = false)        //상품가구입표시-()
        {
            string Query;
            string _pCode = string.Empty;
            string _pCodeYn = string.Empty;

            string tblMast = string.Empty;
            string tblDetail = string.Empty;
            string txtDate = string.Empty;

            string sopper = "=";

            double qty;
            long _row = 0;

            DateTime dealTime;

            DataTable dtTemp = null;

            if ((BizMode)(int)m_parms.BizMode == BizMode.BUY)
            {
                tblMast = "buy_m";
                tblDetail = "buy_d";
            }
            else
            {
                tblMast = "sale_m";
                tblDetail = "sale_d";
            }

            // The inner query takes, per product, the latest dealdate and the highest midx for
            // this customer, each as a separate maximum. The outer query joins detail lines back
            // on that midx and product and sums their qty.
            Query = " SELECT m.pcode, m.dealdate, m.midx, SUM(b.qty) AS qty, max(b.seq) as seq  ";
            Query += " FROM ( ";

            Query += " SELECT b.pcode, MAX(m.dealdate) AS dealdate, MAX(m.midx) AS midx, m.ccode ";
            Query += " FROM  " + tblMast + " AS m ";
            Query += " INNER JOIN " + tblDetail + " AS b ON m.midx = b.midx ";
            Query += " INNER JOIN product_m AS a on b.pcode = a.code ";
            Query += " INNER JOIN customers AS d ON d.code = m.ccode ";

            Query += " WHERE m.ccode = " + m_parms.Ccode;
            Query += " AND b.pcode <> 1 ";

            if (_IsAllowProdAddNew == false)
            {
                // Adds the find condition from m_FindSetupWindow only when there is text and at
                // least one find option is selected. The same condition is repeated on the outer
                // query.
                if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
                {
                    Query += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false, false) + ")";
                }
            }

            Query += " GROUP BY b.pcode) AS m ";

            Query += " INNER JOIN " + tblDetail + " AS b ON m.midx = b.midx AND m.pcode = b.pcode ";
            Query += " INNER JOIN product_m AS a on b.pcode = a.code ";
            Query += " INNER JOIN customers AS d ON d.code = m.ccode ";
            Query += " WHERE a.code <> 1 ";
            if (_IsAllowProdAddNew == false)
            {
                if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
                {
                    Query += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false, false) + ")";
                }
            }

            Query += " GROUP BY m.pcode, m.dealdate, m.midx ";
            // Sorts by dealdate, midx and seq, all descending, so the first row in the loop is the
            // most recent purchase.
            Query += " ORDER BY 2 DESC, 3 DESC, 5 DESC ";

            dtTemp = GVar.Db.GetDataTable(Query, false, false);

            // With no history there is nothing to mark, and AcceptChanges and the focus move are
            // skipped.
            if (dtTemp == null) return;
            if (dtTemp.Rows.Count == 0) return;

            _pCodeYn = "";
            _row = 0;

            for (int i = 0; i < dtTemp.Rows.Count; i++)
            {
                DataRow row = dtTemp.Rows[i];
                dealTime = (DateTime)row["dealDate"];
                txtDate = dealTime.ToString("yyyy-MM-dd");
                qty = double.Parse(row["qty"].ToString());
                _pCode = string.Empty;
                // Builds a row filter such as "code = 123" for product 123.
                _pCode = "code " + sopper + " " + row["pCode"];

                //WHERE Filter
                DataRow[] foundRows = m_helper.m_dtTable.Select(_pCode, "code");

                if (foundRows.Length != 0)
                {
                    // _row counts only rows found in the sheet, in newest-first order.
                    _row = _row + 1;
                    foundRows[0]["lastdate"] = txtDate;
                    foundRows[0]["lastqnt"] = qty;
                    // A negative total marks "3" when m_bAgoProduct is set. It still uses up _row
                    // 1, so a newest match with qty -5 leaves no row marked "1", and the next
                    // non-negative match gets "2".
                    if (qty < 0)
                    {
                        if (m_bAgoProduct)
                        {
                            foundRows[0]["lastyn"] = "3";
                        }
                    }
                    else
                    {
                        // Only the first matched row with non-negative qty gets "1" and becomes
                        // the row to focus. Later non-negative matches get "2" when m_bAgoProduct
                        // is set.
                        if (_row == 1)
                        {
                            foundRows[0]["lastyn"] = "1";
                            _pCodeYn = foundRows[0]["code"].ToString();
                        }
                        else
                        {
                            if (m_bAgoProduct)
                            {
                                foundRows[0]["lastyn"] = "2";
                            }
                        }
                    }
                }
            }
            // Commits the lastdate, lastqnt and lastyn edits so these rows are not left as pending
            // changes.
            m_helper.m_dtTable.AcceptChanges();

            // 기본적으로 최근상품가구입을 선택한다.
            if (_pCodeYn != "")
            {
                // Finds the marked row's list index and converts it to a grid row handle before
                // moving focus there.
                for (int i = 0; i < m_helper.m_dtTable.Rows.Count; i++)
                {
                    if (m_helper.m_dtTable.Rows[i]["code"].ToString() ==  _pCodeYn)
                    {
                        dataview.MoveFocusedRow(dataGrid1.GetRowHandleByListIndex(i));
                        break;
                    }
                }
            }
        }

        //최근상품 가구입만   -> 최근상품 가구입있는 품목만 판매옵션
        private void dataGrid1_CustomRowFilter(object sender, RowFilterEventArgs e)
        {
            // Applies only when both purchase flags are on, the stored chkTradeOnly setting is
            // "True" and a customer is set. Rows whose lastyn parses to 0 are hidden and marked
            // rows are shown. Setting Handled makes the grid use this decision; otherwise its
            // default filtering stays in effect.
            if (m_bPreProduct == true && m_bAgoProduct == true)
            {
                if (m_cfgForm.GetValue("chkTradeOnly", false.ToString()) == true.ToString() && m_parms.Ccode != 0)
                {
                    if (double.Parse(m_helper.m_dtTable.Rows[e.ListSourceRowIndex]["lastyn"].ToString()) == 0)
                    {
                        e.Visible = false;
                        e.Handled = true;
                    }
                    else
                    {
                        e.Visible = true;
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Re-reads one product after it is saved, then reruns the stock totals for that code only.
        /// BL stock is refreshed for the sheet, and MarkPreProduct(true) re-marks history without
        /// the find-text filter.
        /// </summary>
        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            // 수정됐을때 sheet 특정행을 수정한다.
            m_helper.RefreshSheetRowCommon(ModProdFindInformal_Quick.GetSqlSelect(m_parms, m_iOcode),
                _code,
                _savemode, 
                "",
                true,
                m_bStoreHouses,
                m_bMutilPrice,
                (int)m_parms.BizMode);

            CalculateStockQtyToBox(_code);

            if (GVar.ConfigDB.AddonZalletra563Yn == true)
                CalculateStockQtyStSum(_code);

            if (GVar.ConfigDB.AddonCp2201Yn == true)
            {
                if (col_blqty.Visible == true && chkViewBL.IsChecked == false)
                {
                    RefreshSheetBLStock_Cp2201();
                }
            }

            if (m_bPreProduct && m_parms.Ccode != 0)
            {
                MarkPreProduct(true);
            }
        }

        /// <summary>
        /// Returns false when no row can be taken, which leaves the window open. On success the
        /// rows go to SetMove and the window is hidden.
        /// </summary>
        private bool DataSelect()   //최종 선택해서 값 내보내기
        {
            m_bBtnSelectYn = true;

            double qty;
            DataRowView[] drv_array = null;

            // In selection order mode (0), the selected rows are captured in the order they were
            // picked, before AcceptChanges runs.
            if (m_iSelectSort == 0) //선택한 순서대로
            {
                if (dataGrid1.SelectedItems != null)
                    drv_array = dataGrid1.SelectedItems.Cast<DataRowView>().ToArray();
            }

            if (!bSortChanged)
                m_helper.m_dtTable.AcceptChanges();
            
            if (m_parms.IsAllowMultiSelect == false)       //단건만 허용
            {
                // Single-select uses the focused row, not the selection, and a negative handle
                // means no row has focus.
                int rowHandle = dataGrid1.View.FocusedRowHandle;
                if (rowHandle < 0)
                {
                    MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                    return false;
                }

                DataRow foundRow = m_helper.m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(dataGrid1.View.FocusedRowHandle)];
                // Clone copies the schema including the primary key. Clearing the key lets rows
                // with equal codes be imported without a constraint error.
                m_helper.SelectedDataTable = m_helper.m_dtTable.Clone(); // column만 복사해온다.
                m_helper.SelectedDataTable.PrimaryKey = null;

                //가져온 data를 전역 r변수에 담음
                string code = m_helper.GetRowKey(rowHandle);
                // Quantity is read after BarcodeApplyQty may change the row, and the value read
                // here is what the set expansion gets.
                ModProdFindInformal_Quick.BarcodeApplyQty(foundRow, m_parms.FindText);
                // The qty column was given a default of 0 in RefreshSheet, so the value parsed
                // here is never DBNull from that column.
                qty = double.Parse(foundRow["qty"].ToString()); //넘겨주고 받은 결과 가치로 다시 한번 계산
                m_iSet_Cnt = 0;

                if (code == null)
                {
                    MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                    return false;
                }

                // set_yn "0" imports the row as it is, and "1" is a set. Any other value, such as
                // a box, is expanded only when the BoxManage2 addon and parameter are both on.
                // Rows.Find looks the row up by the sheet table's primary key.
                if (foundRow["set_yn"].ToString() == "0")
                {
                    m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(code));
                }
                else if (foundRow["set_yn"].ToString() == "1")
                {
                    if (m_parms.IsProdSetMulti) //세트처리가 다중이면
                    {
                        if (m_parms.IsProdSetNoSelect)
                        {
                            MessageBox.Show(Properties.Resources.Str03669 + "\n\n" + Properties.Resources.Str03708, Properties.Resources.Str01055); //세트 상품은 선택 불가능합니다. + 일괄판매 상품은 선택할 수 없습니다. 확인
                            return false;
                        }

                        // Expands the set into SelectedDataTable by qty, and a failure cancels the
                        // whole selection.
                        if (!DataSelectSet(code, qty))
                            return false;
                    }
                    else   //세트처리가 단건이면
                    {
                        m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(code));
                    }
                }
                else if (GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                {
                    if (m_parms.IsProdSetMulti_BoxManage2)
                    {
                        // A failed box expansion sets the result to null but does not return, so
                        // SetMove receives null.
                        if (DataSelectSet_BoxManage2(code, qty) == false)
                        {
                            m_helper.SelectedDataTable = null;
                        }
                    }
                    else
                    {
                        m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(code));
                    }
                }
                else
                {
                    m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(code));
                }
            }
            else  //다중 선택
            {
                m_helper.SelectedDataTable = m_helper.m_dtTable.Clone(); // column만 복사해온다.
                m_helper.SelectedDataTable.PrimaryKey = null;

                // Remembered products take precedence over the grid selection. They can include
                // rows from earlier searches, since the stored DataRowView objects are imported
                // directly.
                if (m_parms.IsRememberProd && m_SelectedItems != null && m_SelectedItems.Count > 0)
                {
                    if (m_AllDataTable == null)
                    {
                        m_AllDataTable = m_helper.m_dtTable;
                    }

                    switch (m_iSelectSort)
                    {
                        case 0:
                            foreach (var item in m_SelectedItems)
                            {
                                SeletedDataImport(item.Value, 2);
                            }
                            break;

                        case 1:
                            // Mode 1 orders remembered items by code1, and mode 2 orders them by
                            // name and then norm.
                            foreach (var item in m_SelectedItems.OrderBy(item => item.Value["code1"]).ToArray())
                            {
                                SeletedDataImport(item.Value, 2);
                            }
                            break;

                        case 2:
                            foreach (var item in m_SelectedItems.OrderBy(item => item.Value["name"]).ThenBy(item => item.Value["norm"]).ToArray())
                            {
                                SeletedDataImport(item.Value, 2);
                            }
                            break;
                    }

                }
                else
                {
                    //선택 안되있을때 포커스된 행을 선택해서 내보내게하기
                    if (dataGrid1.SelectedItems.Count == 0)
                    {
                        // With nothing selected, the focused row is selected instead. drv_array is
                        // captured again, because the earlier capture was taken from an empty
                        // selection.
                        if (dataGrid1.View.FocusedRowHandle < 0)
                        {
                            MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                            return false;
                        }

                        dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                        if (m_iSelectSort == 0) //선택한 순서대로
                        {
                            if (dataGrid1.SelectedItems != null)
                                drv_array = dataGrid1.SelectedItems.Cast<DataRowView>().ToArray();
                        }

                        // Only this focused-row fallback resets qty to 0 when IsQtyDefaultZero is
                        // set.
                        if (m_parms.IsQtyDefaultZero)
                        {
                            foreach (DataRowView foundRow in dataGrid1.SelectedItems)
                            {
                                if (foundRow.Row["qty"].ToString() != "0")
                                {
                                    foundRow.Row["qty"] = 0;
                                }
                            }
                        }
                    }

                    switch (m_iSelectSort)
                    {
                        case 0:        //입력한 순서대로

                            // If nothing was captured, mode 0 imports no rows.
                            if (drv_array != null)
                            {
                                foreach (DataRowView drv in drv_array)
                                {
                                    SeletedDataImport(drv, 1);
                                }
                            }
                            break;

                        case 1:

                            foreach (DataRowView drv in dataGrid1.SelectedItems.Cast<DataRowView>().OrderBy(item => item["code1"]).ToArray())
                            {
                                SeletedDataImport(drv, 1);
                            }

                            break;

                        case 2:

                            foreach (DataRowView drv in dataGrid1.SelectedItems.Cast<DataRowView>().OrderBy(item => item["name"]).ThenBy(item => item["norm"]).ToArray())
                            {
                                SeletedDataImport(drv, 1);
                            }

                            break;
                    }
                }

            }

            if (m_parms.IsRememberProd && m_SelectedItems != null)
            {
                // Remembered selections and m_AllDataTable are dropped once a selection completes,
                // so the next search starts fresh.
                m_SelectedItems.Clear();
                m_AllDataTable = null;
            }

            dataGrid1.MjSaveLayout();
            // The window is hidden rather than closed. CallType is set before SetMove, which
            // receives the selected table.
            this.Hide();

            m_helper.CallType = m_parms.sCallType;
            SetMove(m_helper.SelectedDataTable); //현재는 출고와 입고에서만 행주고 다른쪽에서는 행안줌
            m_bBtnSelectYn = false;
            return true;
        }

    }
}
