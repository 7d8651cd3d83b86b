/*
 * Loads the customer, product and order grids of the shop-mall screen. Each Refresh method starts
 * from its matching GetSelectSql method, which gives the SELECT, FROM and JOIN text. It then adds
 * conditions built from the combo boxes, search boxes and config or authority flags, and finally
 * an ORDER BY, plus a GROUP BY for orders and an optional row limit. The result replaces the
 * disposed table held in the matching m_dtTable_ field, gets a primary key and is bound to the
 * grid. Orders are then enriched by SetPayment_Table, which reuses the same condition text, and
 * products get stock quantities from Add_StockCurrent.
 */
#region

using System;
using System.Data;
using DevExpress.Utils;
using J3Main.DbObject;
using J3Main.Properties;
using MjWpfForms;
#endregion




namespace J3Main
{
    public partial class ShopMallManageUC : MdiChildCommon
    {
        #region 거래처정보

        /// <summary>
        /// Rebuilds the customer grid. The condition text opens with a fixed WHERE so that every
        /// later filter can start with AND. In these combo boxes, index 0 means "no filter". For
        /// the status-like combos, the stored value is SelectedIndex - 1.
        /// </summary>
        void RefreshSheet_Cust()
        {
            string sSql = GetSelectSql_Cust();
            string sWhere = string.Empty;

            // Rows whose biztype is 0 are always excluded, whatever else is selected.
            sWhere += string.Format(" WHERE a.biztype <> {0} ", 0);


            // With AddonShopOrderManageYn on, office index 0 drops the office restriction
            // entirely. Without it, the selected office is always applied. In both cases customers
            // with custshare true pass the office test.
            if (GVar.ConfigDB.AddonShopOrderManageYn)
            {
                if (cmbOffice.SelectedIndex > 0)
                {
                    
                    sWhere += string.Format(" AND (a.ocode = {0} OR a.custshare = true)", cmbOffice.SelectedValue);
                }
                }
            else
            {
                sWhere += string.Format(" AND (a.ocode = {0} OR a.custshare = true)", cmbOffice.SelectedValue);
            }

            if (cmbCustCateCode.SelectedIndex > 0)
            {
                sWhere += string.Format(" AND a.cust_cate_code = {0}", cmbCustCateCode.SelectedValue);
            }

            if (cmbCustCate2Code.SelectedIndex > 0)
            {
                sWhere += string.Format(" AND a.cust_cate2_code = {0}", cmbCustCate2Code.SelectedValue);
            }

            if (cmbCustCate3Code.SelectedIndex > 0)
            {
                sWhere += string.Format(" AND a.cust_cate3_code = {0}", cmbCustCate3Code.SelectedValue);
            }

            // The free-text search applies only when text is typed and m_FindSetupWindow_Cust has
            // at least one column selected. Its GetSQL output is wrapped in parentheses so that
            // any OR inside it cannot escape the surrounding ANDs.
            if (txtFind_Cust.Text != string.Empty && m_FindSetupWindow_Cust.SelCount() > 0)
            {
                sWhere += string.Format(" AND ({0})", m_FindSetupWindow_Cust.GetSQL(txtFind_Cust.Text));
            }

            if (cmbHideData_Cust.SelectedIndex > 0)
            {
                // Index 1 gives a.hidden = 0 and index 2 gives a.hidden = 1.
                sWhere += string.Format(" AND a.hidden = {0}", cmbHideData_Cust.SelectedIndex - 1);
            }

            if (cmbPerBizType.SelectedIndex > 0)
            {
                // per_biz_type comes from customers_s (alias s). Index 1 maps to 0, which the
                // SELECT labels '개인'; index 2 maps to 1, labelled '기업'.
                sWhere += string.Format(" AND s.per_biz_type = {0}", cmbPerBizType.SelectedIndex - 1);
            }


            // A user without the right permission sees only customers they are in charge of. Under
            // AddonMarsaYn the permission checked is IsEnabledTotalCustomerYn; otherwise it is the
            // (GV)OtherCustCharge_3CS authority.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                {
                    sWhere += string.Format(" AND a.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }
            else
            {
                if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false) == false)
                {
                    sWhere += string.Format(" AND a.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }

            sSql += sWhere;
            sSql += " ORDER BY a.code1, a.comp_alias, a.comp_name ";

            // MakeSqlLimit receives the finished statement, ORDER BY included, so the limit counts
            // rows after sorting.
            if (searchLimitBox_Cust.IsChecked)
                sSql = GVar.Db.MakeSqlLimit(sSql, searchLimitBox_Cust.GetIntValue());

            // The previous table is disposed before the field is overwritten; the grid is rebound
            // to the new table a few lines later.
            if (m_dtTable_Cust != null)
                m_dtTable_Cust.Dispose();

            m_dtTable_Cust = GVar.Db.GetDataTable(sSql);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Cust, new[] { "code" });

            dataGrid_Cust.ItemsSource = m_dtTable_Cust;

            // The "no rows" message appears only when search text was typed. An empty result from
            // combo filters alone shows nothing.
            if (m_dtTable_Cust.Rows.Count == 0 && txtFind_Cust.Text != string.Empty)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO,
                    this);
            }

            dataGrid_Cust.View.Focus();
        }

        /// <summary>
        /// Returns the customer SELECT with no WHERE, so the caller must begin its conditions with
        /// WHERE. cur_recvbl is also exposed as cur_bal. The INNER JOINs drop any customer that
        /// lacks a customers_s row or either charge employee. The LEFT JOIN on
        /// customer_begin_balance with yyyymm = 0 keeps customers that have no begin row, leaving
        /// begin_arrear and begin_recvbl null.
        /// </summary>
        string GetSelectSql_Cust()
        {
            string sSql = string.Empty;

            sSql += "SELECT ";
            sSql += " a.*, ";
            sSql += " a.cur_recvbl AS cur_bal";
            sSql += ", g.begin_arrear, g.begin_recvbl"; // 거래처의 '기초채권금액', '기초채무금액'
            sSql += ", s.last_datetime, s.last_ip, s.sms_ok, s.mail_ok, s.deli_free, s.mb_lv, s.ssl_tmp_key ";
            sSql += ", s.per_biz_type, CASE s.per_biz_type WHEN 0 THEN '개인' ELSE '기업' END AS per_biz_type_name ";
            sSql += ", s.cur_point ";
            
            // 페이박스 설정
            if (GVar.ConfigDB.AddYummy5987) 
            { 
                // The paybox columns exist in the result only when AddYummy5987 is on.
                sSql += ", s.paybox_yn, s.paybox_domain " ;
            }
            
            sSql += " FROM customers AS a ";
            sSql += " INNER JOIN customers_s AS s ON a.code = s.ccode";

            // 담당직원, 인수인계 담당직원
            sSql += " INNER JOIN employees AS e ON a.charge_code = e.code";
            // No column from f is selected. This join only requires charge_code2 to match an
            // existing employee.
            sSql += " INNER JOIN employees AS f ON a.charge_code2 = f.code";

            // 기초잔액 사용하기 yyyymm = 0
            sSql += " LEFT JOIN customer_begin_balance AS g ON (a.code = g.ccode AND g.yyyymm = 0)";
            return sSql;
        }
        #endregion

        #region 제품정보

        /// <summary>
        /// Rebuilds the product grid. There is no WHERE here: the conditions start with AND and are
        /// appended straight after the ON clause of the last INNER JOIN to product_s. For an inner
        /// join this filters the same way a WHERE would.
        /// </summary>
        void RefreshSheet_Prod()
        {
            string sSql = GetSelectSql_Prod();
            string sWhere = string.Empty;

            if (GVar.ConfigDB.AddonShopOrderManageYn)
            {
                if (cmbOffice.SelectedIndex > 0)
                {
                    sWhere += string.Format(" AND b.ocode = {0}", cmbOffice.SelectedValue);
                }
                else
                {
                    // 전체조회에서 본인 소속 회사의 제품을 가져오기 때문에
                    // '전체'일 경우 현재 로그인한 계정의 회사코드로 조회하도록 설정.
                    sWhere += string.Format(" AND b.ocode = {0}", GVar.LoginUser.OfficeCode);
                }
            }
            else
            {
                // Without the add-on, the selected office value is used as-is, even at index 0.
                sWhere += string.Format(" AND b.ocode = {0}", cmbOffice.SelectedValue);
            }

            if (txtFind_Prod.Text != string.Empty && m_FindSetupWindow_Prod.SelCount() > 0)
            {
                sWhere += " AND (" + m_FindSetupWindow_Prod.GetSQL(txtFind_Prod.Text) + ")";
            }

            // A value of -1 means no category filter, and the value must be an integer string.
            // Otherwise category codes are matched by prefix: a value of 12 matches c.code2 values
            // 12, 120 and 1234.
            if (int.Parse(cmbProduct.SelectedValue.ToString()) != -1)
            {
                sWhere += " AND c.code2 like  '" + cmbProduct.SelectedValue + "%' ";
            }

            if (cmbHideData.SelectedIndex > 0)
            {
                // Index 1 gives shop_hidden = 0 and index 2 gives shop_hidden = 1.
                sWhere += string.Format(" AND a.shop_hidden = {0}", cmbHideData.SelectedIndex - 1);
            }

            sSql += sWhere;

            sSql += " ORDER BY a.code1 ";

            if (searchLimitBox_Prod.IsChecked)
                sSql = GVar.Db.MakeSqlLimit(sSql, searchLimitBox_Prod.GetIntValue());

            if (m_dtTable_Prod != null)
                m_dtTable_Prod.Dispose();

            m_dtTable_Prod = GVar.Db.GetDataTable(sSql);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Prod, new[] { "code" });
            // Must run after the new table is loaded and before it is bound. It overwrites the
            // jqty placeholder column with stock quantities for the current office.
            Add_StockCurrent();

            dataGrid_Prod.ItemsSource = m_dtTable_Prod;

            dataGrid_Prod.View.Focus();
        }

        /// <summary>
        /// Returns the product SELECT, ending on a join with no WHERE. product_d (b) holds prices
        /// per office and is filtered by ocode in the caller. The table name and extra condition
        /// for the tax-name join on alias h come from GMod.GetTransTable and GMod.GetTransWhr. Rows
        /// missing any joined record are dropped.
        /// </summary>
        string GetSelectSql_Prod()
        {
            string sSql = string.Empty;



            sSql = "";
            sSql += "SELECT ";
            sSql += " a.code, a.code1, a.code2, a.name, a.norm, a.prod_cate_code, c.name AS pclassnm3, b.buyprice, b.saleprice, ";
            sSql += " CASE s.opt_yn WHEN 0 THEN '일반' ELSE '옵션' END AS opt_name, a.set_yn, a.tax_yn,  h.name AS tax_name, ";
            sSql += " s.p_naver, s.p_soldout, s.p_use, s.p_min_buy, s.p_max_buy, s.p_deli_type, s.marketprice, s.item_explain, s.item_mobile_explain, s.opt_yn, s.rep_yn, ";
            sSql += " s.p_type1, s.p_type2, s.p_type3, s.p_type4, ";
            // jqty starts as the constant 0. Add_StockCurrent overwrites it, so products with no
            // stock row keep 0.
            sSql += " b.data_updated, b.data_updater, a.data_created, a.data_creator, 0 as jqty, a.shop_hidden";
            sSql += " FROM product_m AS a ";
            sSql += " INNER JOIN product_d AS b ON a.code = b.pcode ";
            sSql += " INNER JOIN product_category AS c ON a.prod_cate_code = c.code ";
            sSql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS h ON a.tax_yn = h.code AND h.cate_code = 4" + GMod.GetTransWhr("h");
            sSql += " INNER JOIN product_s AS s ON a.code = s.pcode ";

            return sSql;
        }



        #endregion

        #region 주문내역

        /// <summary>
        /// Rebuilds the order grid, doing nothing unless IsValidRangeAmt passes. Because the order
        /// lines in sale_ord_d multiply rows per order, the statement ends with a GROUP BY that
        /// folds them back to one row per order. The same condition text is then passed to
        /// SetPayment_Table.
        /// </summary>
        void RefreshSheet_Ord()
        {
            if (IsValidRangeAmt() == false)
                return;

            string sSql = GetSelectSql_Ord();
            string sField = string.Empty;
            string sWhere = string.Empty;

            // The fixed input_type test supplies the leading WHERE, so every later filter can
            // start with AND.
            sWhere += string.Format(" WHERE m.input_type  = {0} ", 98);


            if (GVar.ConfigDB.AddonShopOrderManageYn)
            {
                if (cmbOffice.SelectedIndex > 0)
                {
                    sWhere += string.Format(" AND m.ocode = {0}", cmbOffice.SelectedValue);
                }
            }
            else
            {
                sWhere += string.Format(" AND m.ocode = {0}", cmbOffice.SelectedValue);
            }

            // 구분 상태
            if (cmbOrdState.SelectedIndex == 1)     // 미입금
            {
                // Status index mapping: 1 means deposit 0; indexes 2 to 5 mean deposit 1 with
                // ordstate 0 to 3; 6 means cancelled; 0 adds nothing. This matches the order of
                // the state CASE in the SELECT, so filtered rows carry the matching label.
                sWhere += " and s.ord_cancel = 0";
                sWhere += " and s.deposit = 0";
            }
            else if (cmbOrdState.SelectedIndex == 2)    // 입금전
            {
                sWhere += " and s.ord_cancel = 0";
                sWhere += " and s.deposit = 1";
                sWhere += " and m.ordstate = 0";
            }
            else if (cmbOrdState.SelectedIndex == 3)    // 배송준비중
            {
                sWhere += " and s.ord_cancel = 0";
                sWhere += " and s.deposit = 1";
                sWhere += " and m.ordstate = 1";
            }
            else if (cmbOrdState.SelectedIndex == 4)    // 배송중
            {
                sWhere += " and s.ord_cancel = 0";
                sWhere += " and s.deposit = 1";
                sWhere += " and m.ordstate = 2";
            }
            else if (cmbOrdState.SelectedIndex == 5)    // 배송완료
            {
                sWhere += " and s.ord_cancel = 0";
                sWhere += " and s.deposit = 1";
                sWhere += " and m.ordstate = 3";
            }
            else if (cmbOrdState.SelectedIndex == 6)    // 취소
            {
                sWhere += " and s.ord_cancel = 1";
            }

            // 주문일자
            if (cmbDateType_Ord.SelectedIndex == 0)
            {
                // Index 0 filters on m.orddate. Any other index filters on deposit_time reduced to
                // a date string, so whole days count. For example, Text1 = Text2 matches every
                // time on that day.
                sWhere += string.Format(" AND m.orddate between '{0}' and '{1}'", dtpOrdDate.Text1, dtpOrdDate.Text2);
            }
            else
            {
                sWhere += string.Format(" AND DATE_FORMAT(s.deposit_time,'%Y-%m-%d') between '{0}' and '{1}'", dtpOrdDate.Text1, dtpOrdDate.Text2);
            }


            // 결제타입
            if (cmbPayType.SelectedIndex == 1)    // 카드
            {
                // pay_type is compared with localized resource strings, so the stored text must
                // equal those resource values exactly.
                sWhere += string.Format(" AND s.pay_type = '{0}'", Properties.Resources.Str03282, Properties.Resources.Str03282);
            }
            else if (cmbPayType.SelectedIndex == 2)    // 현금
            {
                sWhere += string.Format(" AND s.pay_type = '{0}'", Properties.Resources.Str00894, Properties.Resources.Str00894);
            }
            else if (cmbPayType.SelectedIndex == 3)    // 계좌이체
            {
                sWhere += string.Format(" AND s.pay_type = '{0}'", Properties.Resources.Str03283, Properties.Resources.Str03283);
            }
            else if (cmbPayType.SelectedIndex == 4)    // 폰
            {
                sWhere += string.Format(" AND s.pay_type = '{0}'", Properties.Resources.Str03284, Properties.Resources.Str03284);
            }

            // 회원등급
            if (cmbMb_Lv.SelectedIndex > 0)
            {
                // mb_lv is compared with SelectedIndex itself, with no offset: index 3 means mb_lv
                // = 3. Orders whose customer has no customers_s row have a null mb_lv and never
                // match.
                sWhere += string.Format(" AND cs.mb_lv = {0}", cmbMb_Lv.SelectedIndex);
            }

            // 판매출고전표 전송여부
            if (cmbSaleState.SelectedIndex == 1)
            {
                // Index 1 requires both a dealtype 0 slip in sale_ord_sd and a non-empty
                // shopexport_code. Index 2 takes orders where either one is missing.
                sWhere += " AND EXISTS (SELECT 1 FROM sale_ord_sd sd WHERE sd.midx = m.midx AND sd.dealtype = 0) AND m.shopexport_code <> ''";
            }
            else if (cmbSaleState.SelectedIndex == 2)
            {
                sWhere += " AND (NOT EXISTS (SELECT 1 FROM sale_ord_sd sd WHERE sd.midx = m.midx AND sd.dealtype = 0) OR m.shopexport_code = '')";
            }

            // 수령방법
            if (cmbVisitTake_Ord.SelectedIndex > 0)
            {
                // visit_take uses SelectedIndex - 1, so index 1 means 0.
                sWhere += string.Format(" AND s.visit_take = {0}", cmbVisitTake_Ord.SelectedIndex - 1);
            }

            if (txtFind_Ord.Text != string.Empty && m_FindSetupWindow_Ord.SelCount() > 0)
            {
                sWhere += string.Format(" AND ({0})", m_FindSetupWindow_Ord.GetSQL(txtFind_Ord.Text));
            }

            if (fbEmployees.Code != string.Empty)
            {
                // The employee filter applies only when fbEmployees has a code. cmbChType picks
                // which charge column is tested.
                if (cmbChType.SelectedIndex == 0)   // 거래처 담당직원
                    sField = "c.charge_code";
                else if (cmbChType.SelectedIndex == 1) // 거래처 인수인계 담당직원
                    sField = "c.charge_code2";
                else   // 주문등록 현황
                    sField = "m.charge_code";

                // ResultMutiCode is appended directly after the column name, so it must carry its
                // own operator and values. Otherwise the single Code is compared with =.
                if (fbEmployees.ResultMutiCode == "" || fbEmployees.ResultMutiCode == null)
                {
                    sWhere += string.Format(" AND " + sField + " = {0}", fbEmployees.Code);
                }
                else
                {
                    sWhere += string.Format(" AND " + sField + " {0}", fbEmployees.ResultMutiCode);
                }
            }

            // 쇼핑몰-타직원데이터검색
            if (GVar.ConfigDB.AddonSionsa8904)
            {
                // 관리자가 아닌경우,
                // (타직원데이터 검색 기능권) 없는 경우
                if (!GVar.LoginUser.IsAdmin && !GVar.Auth.GetValue("OtherShopMallDataSearch", AuthorityType.VIEW_OR_USE, false))
                {
                    // Under AddonSionsa8904, a non-admin without OtherShopMallDataSearch sees only
                    // orders of customers they are in charge of. This adds to any employee filter
                    // chosen above.
                    sWhere += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }

            // 입금액범위
            double fFromAmt = GMod.ConvertToDouble(txtFromAmt.Text);
            // Zero means "not set" for both bounds, so a bound of exactly 0 cannot be expressed.
            // If both are 0, no amount filter is added.
            double fToAmt = GMod.ConvertToDouble(txtToAmt.Text);

            string _Target = string.Empty;
            if (fFromAmt != 0 || fToAmt != 0)
            {
                if (cmbAmtType.SelectedIndex == 0)  // 주문액
                {
                    // For these three database users, the order amount also subtracts
                    // use_predeposit. This matches the pay_price expression in GetSelectSql_Ord,
                    // so the filter agrees with the displayed column.
                    if (GVar.Db.DbUser == "shopuser01" || GVar.Db.DbUser == "shopuser02" || GVar.Db.DbUser == "shopuser03")
                    {
                        _Target = string.Format("(s.cart_price + s.deli_price + s.deli_price2 - s.dc_price - s.use_point - s.use_predeposit) ");
                    }
                    else
                    {
                        _Target = string.Format("(s.cart_price + s.deli_price + s.deli_price2 - s.dc_price - s.use_point) ");
                    }


                }
                else  // 입금액
                {
                    _Target = string.Format("s.deposit_price ");
                }

                // Both bounds are inclusive. From 5000 to 20000 gives BETWEEN 5000 AND 20000; from
                // 10000 with To left at 0 gives >= 10000.
                if (fFromAmt != 0 && fToAmt != 0)
                {
                    sWhere += string.Format(" AND {0} BETWEEN {1} AND {2}", _Target, fFromAmt, fToAmt);
                }
                else if (fFromAmt != 0)
                {
                    sWhere += string.Format(" AND {0} >= {1}", _Target, fFromAmt);
                }
                else if (fToAmt != 0)
                {
                    sWhere += string.Format(" AND {0} <= {1}", _Target, fToAmt);
                }
            }

            if (!string.IsNullOrEmpty(txtPname.Text))
            {
                // Backslashes are doubled and single quotes doubled before the text goes inside
                // the LIKE literal, so O'Neil becomes O''Neil. Any % or _ typed still acts as a
                // wildcard.
                string sPname = txtPname.Text.Replace("\\", "\\\\").Replace("'", "''");
                // Index 0 searches shop_cart.ct_name. This relies on the sc join, which both
                // GetSelectSql_Ord variants add under exactly this condition, so SetPayment_Table
                // can reuse the same condition text. Any other index searches sale_ord_d.pname.
                if (cmbPnameType.SelectedIndex == 0)
                {
                    sWhere += $" AND sc.ct_name like '%{sPname}%'";
                }
                else
                {
                    sWhere += $" AND d.pname like '%{sPname}%'";
                }
                
            }

            sSql += sWhere;

            // The GROUP BY repeats each non-aggregate expression of the grid SELECT, including the
            // state CASE and the address CONCAT, under the same config conditions. A column added
            // to GetSelectSql_Ord type 0 needs a matching entry here.
            sSql += " GROUP BY";
            sSql += " m.midx, m.ccode, s.od_id, c.login_id, s.s_name, s.s_telno, s.s_hpno, s.s_zipcode, s.s_addr_m,";
            sSql += " s.s_addr_d, s.cart_price, s.deli_price, s.deposit_price, s.dc_price, s.use_point, s.pay_type,";
            sSql += " CASE s.ord_cancel";
            sSql += " WHEN 1 THEN '취소' ELSE CASE s.deposit";
            sSql += " WHEN 0 THEN '미입금' ELSE";
            sSql += " CASE m.ordstate WHEN 0 THEN '입금' WHEN 1 THEN '배송준비중'WHEN 2 THEN '배송중' WHEN 3 THEN '배송완료'";
            sSql += " END END END,";
            sSql += " s.deposit, m.ordstate, s.deli_company, m.tracking_number,";
            sSql += " m.shopexport_code,";
            sSql += " s.s_app_info, m.ocode, s.deposit_time, s.s_app_no";

            sSql += " , s.use_point, c.pt_index, c.pt_cash, c.pt_card "; // 거래처 등급관련
            sSql += " , m.data_created";
            // 거래처 담당직원
            sSql += " , e.name, e.scode, c.charge_code";
            if (GVar.ConfigDB.AddonShopOrderManageYn)
            {
                sSql += ", c.prepayment";
            }
            sSql += " , c.vattype";

            sSql += " , e1.name, e2.name";

            sSql += " , s.income_name";
            sSql += " , s.deli_price2";
            if (GVar.Db.DbUser == "shopuser01" || GVar.Db.DbUser == "shopuser02" || GVar.Db.DbUser == "shopuser03")
            {
                sSql += ", s.use_predeposit, m.delivery_msg, s.visit_day, s.visit_time";
            }

            //물류센터
            if (GVar.ConfigDB.AddonZalletra563Yn)
                sSql += " , CASE WHEN s.send_office = 0 THEN '물류센터' WHEN s.send_office = 1 THEN '서울매장' ELSE '' END";

            // 수령방법
            sSql += " , s.visit_take";


            if(GVar.ConfigDB.AddonZalletra563Yn)
            {
                // 발송지연, 계산서
                sSql += ", s.s_delay_flg";

                sSql += ", s.saletaxtype";
            }

            //수령인
            sSql += ", m.consignee_name";
            // 상품반송
            sSql += ", c.comp_name, c.comp_alias";

            sSql += ", m.consignee_zipcode, CONCAT(m.consignee_addr_m, ' ', m.consignee_addr_d)";

            // Newest od_id first. No row limit is applied to orders.
            sSql += " ORDER BY s.od_id DESC";

            if (m_dtTable_Ord != null)
                m_dtTable_Ord.Dispose();

            // The new table is loaded, then filled by SetPayment_Table, and only then keyed on
            // midx and bound to the grid.
            m_dtTable_Ord = GVar.Db.GetDataTable(sSql);

            SetPayment_Table(sWhere);

            GVar.Db.CreateTablePrimaryKey(m_dtTable_Ord, new[] { "midx" });

            dataGrid_Ord.ItemsSource = m_dtTable_Ord;

            // 배송완료의 경우 배송사. 운송장번호 수정 막기
            if (cmbOrdState.SelectedIndex == 5)
            {
                // Index 5 is the delivered filter. The columns are switched back on in the else
                // branch because these settings persist across refreshes.
                colO_deli_company.AllowEditing = DefaultBoolean.False;
                colO_tracking_number.AllowEditing = DefaultBoolean.False;
            }
            else
            {
                colO_deli_company.AllowEditing = DefaultBoolean.True;
                colO_tracking_number.AllowEditing = DefaultBoolean.True;
            }

            dataGrid_Ord.View.Focus();
        }

        /// <summary>
        /// Fills salemidx, salestate and dealdate on the loaded orders. It reruns the order joins
        /// plus sale_ord_sd with the caller's conditions and dealtype 0, grouped per midx and
        /// dest_midx. An order with exactly one group gets its values. With zero or several groups
        /// it keeps the SELECT defaults '미납', -1 and ''. Example: midx 42 linked only to dest_midx
        /// 900 gets salemidx 900 and its latest dealdate.
        /// </summary>
        void SetPayment_Table(string _sWhere)
        {
            string sSql = string.Empty; ;
            DataTable dtTable_Tmp = null;

            if (m_dtTable_Ord == null)
                return;

            if (m_dtTable_Ord.Rows.Count == 0)
                return;

            sSql = GetSelectSql_Ord(1);
            sSql += _sWhere;
            sSql += " AND sd.dealtype = 0";
            // Grouping by dest_midx as well means an order linked to two different sale slips
            // yields two rows, so the Length == 1 test below skips it.
            sSql += " GROUP BY sd.midx, sd.dest_midx";

            dtTable_Tmp = GVar.Db.GetDataTable(sSql);
            if (dtTable_Tmp == null)
                return;

            if (dtTable_Tmp.Rows.Count == 0)
                return;

            foreach (DataRow dataRow in m_dtTable_Ord.Rows)
            {
                DataRow[] dRows;

                // The midx value is placed in a DataTable filter expression, so it must be
                // numeric.
                dRows = dtTable_Tmp.Select(" midx = " + dataRow["midx"].ToString());

                if (dRows.Length == 1)
                {
                    // 판매전표번호
                    dataRow["salemidx"] = int.Parse(dRows[0]["dest_midx"].ToString());

                    // 부분납, 완납
                    if (dataRow["shopexport_code"].ToString() == "")
                    {
                        // An empty shopexport_code gives '부분납' and any other value gives '완납'.
                        dataRow["salestate"] = "부분납";
                    }
                    else
                    {
                        dataRow["salestate"] = "완납";
                    }

                    // 납기일
                    dataRow["dealdate"] = Convert.ToDateTime(dRows[0]["dealdate"].ToString()).ToString("yyyy-MM-dd");
                }
            }
        }

        /// <summary>
        /// Recomputes the same three values for one row. It queries sale_ord_sd directly without
        /// the screen's filters. If the order has no single slip, the row is left untouched rather
        /// than reset to the defaults.
        /// </summary>
        void SetPayment_nRow(DataRow dataRow)
        {
            string sSql = string.Empty; ;
            DataTable dtTable_Tmp = null;

            if (dataRow == null)
                return;


            sSql = string.Empty; ;
            dtTable_Tmp = null;

            sSql = "SELECT a.midx, a.dest_midx";
            sSql += " , max(a.dealdate) as dealdate ";
            sSql += " FROM sale_ord_sd AS a";
            sSql += " WHERE a.dealtype = 0";
            // midx is unqualified, but sale_ord_sd is the only table in this query, so it resolves
            // to a.midx.
            sSql += " AND midx = " + dataRow["midx"].ToString();
            sSql += " GROUP BY a.midx, a.dest_midx";

            dtTable_Tmp = GVar.Db.GetDataTable(sSql);

            if (dtTable_Tmp == null)
                return;


            if (dtTable_Tmp.Rows.Count == 1)
            {
                // 판매전표번호
                dataRow["salemidx"] = int.Parse(dtTable_Tmp.Rows[0]["dest_midx"].ToString());

                // 부분납, 완납
                if (dataRow["shopexport_code"].ToString() == "")
                {
                    dataRow["salestate"] = "부분납";
                }
                else
                {
                    dataRow["salestate"] = "완납";
                }

                // 납기일
                dataRow["dealdate"] = Convert.ToDateTime(dtTable_Tmp.Rows[0]["dealdate"].ToString()).ToString("yyyy-MM-dd");
            }
        }


        /// <summary>
        /// _iType 0 returns the grid SELECT; any other value returns the slip lookup used by
        /// SetPayment_Table. Both share the same join chain, which is why one condition text,
        /// including its optional shop_cart reference, fits both. Neither includes a WHERE.
        /// </summary>
        string GetSelectSql_Ord(int _iType = 0)
        {
            string sSql = string.Empty;



            sSql = "";

            // 조회화면용
            if (_iType == 0)
            {

                sSql += "SELECT";
                sSql += " m.midx, m.ccode, CONVERT(s.od_id, CHAR) as od_id, c.login_id,";
                sSql += " s.s_name, s.s_telno, s.s_hpno,";
                sSql += " s.s_zipcode, s.s_addr_m, s.s_addr_d, s.cart_price, s.deli_price, ";
                sSql += " cs.mb_lv,";
                sSql += " s.deli_price2,";
                if (GVar.Db.DbUser == "shopuser01" || GVar.Db.DbUser == "shopuser02" || GVar.Db.DbUser == "shopuser03")
                {
                    
                    // pay_price is cart + delivery fees - discount - points, and for these three
                    // users also minus use_predeposit. diff_amt subtracts deposit_price from that.
                    // Example: 30000 + 3000 + 0 - 2000 - 1000 = 30000 with 25000 deposited gives
                    // diff_amt 5000.
                    sSql += " (s.cart_price + s.deli_price + s.deli_price2 - s.dc_price - s.use_point - s.use_predeposit) AS pay_price, ";
                }
                else
                {
                    
                    sSql += " (s.cart_price + s.deli_price + s.deli_price2 - s.dc_price - s.use_point) AS pay_price, ";
                }
                sSql += " s.deposit_price, ";
                if (GVar.Db.DbUser == "shopuser01" || GVar.Db.DbUser == "shopuser02" || GVar.Db.DbUser == "shopuser03")
                {
                    
                    sSql += " ((s.cart_price + s.deli_price + s.deli_price2 - s.dc_price - s.use_point - s.use_predeposit) - s.deposit_price ) AS diff_amt, ";
                }
                else
                {
                    
                    sSql += " ((s.cart_price + s.deli_price + s.deli_price2 - s.dc_price - s.use_point) - s.deposit_price ) AS diff_amt, ";
                }
                sSql += " s.pay_type, ";
                sSql += " s.deposit, ";         // 입금체크여부
                sSql += " m.ordstate, ";        // 주문상태
                // The CASE tests cancellation first, then deposit, then ordstate. A cancelled
                // order therefore shows '취소' even when it is paid.
                sSql += " CASE s.ord_cancel";
                sSql += " WHEN 1 THEN '취소'";
                sSql += " ELSE";
                sSql += " CASE s.deposit "; // 입금체크여부
                sSql += " WHEN 0 THEN '미입금' ";
                sSql += " ELSE ";
                sSql += " CASE m.ordstate ";
                sSql += " WHEN 0 THEN '입금'";
                sSql += " WHEN 1 THEN '배송준비중'";
                sSql += " WHEN 2 THEN '배송중'";
                sSql += " WHEN 3 THEN '배송완료' ";
                sSql += " END ";
                sSql += " END ";
                sSql += " END ";
                sSql += " AS state,";
                sSql += " s.deli_company, ";
                sSql += " m.tracking_number, ";

                if(GVar.ConfigDB.AddonWeblink)
                {
                    // With AddonWeblink, lines whose pcode is in the listed set are left out of
                    // p_cnt, because COUNT skips the NULL the CASE yields. Otherwise every joined
                    // line counts.
                    sSql += " COUNT(case when d.pcode NOT IN (1, 18256, 18281, 18282) then 1 END) AS p_cnt, ";
                }
                else
                {
                    sSql += " COUNT(*) AS p_cnt, ";
                }

                // These placeholders, together with dealdate '' below, are overwritten by
                // SetPayment_Table only for orders with exactly one sale slip.
                sSql += " '미납' AS salestate, -1 AS salemidx,";
                sSql += " m.shopexport_code,";
                sSql += " s.s_app_info, m.ocode, s.deposit_time, s.s_app_no ";
                sSql += " , s.use_point, c.pt_index, c.pt_cash, c.pt_card "; // 거래처 등급관련
                sSql += " , m.data_created AS od_time";
                sSql += " , CASE s.use_point WHEN 0 THEN '0' ELSE '1' END AS point_state";
                // 거래처 담당직원
                sSql += " , e.name as charge_name, e.scode, c.charge_code";
                if(GVar.ConfigDB.AddonShopOrderManageYn)
                {
                    sSql += " , c.prepayment";
                }
                sSql += " , c.vattype";


                sSql += " , e1.name as charge_name2, e2.name as charge_name_ord";

                sSql += " , s.income_name";

                // 수령방법
                if (GVar.ConfigDB.AddonZalletra563Yn)
                {
                    // A null visit_take becomes '' and falls to ELSE. The label for code 3, and
                    // whether code 4 has one at all, depends on AddonZalletra563Yn. The raw number
                    // is kept as visit_take_real.
                    sSql += " , case ifnull(s.visit_take, '') when 0 then '택배' when 1 then '방문' when 2 then '직배송' when 3 then '퀵' when 4 then '배달' ELSE '' end as visit_take ";
                }
                else
                {
                    sSql += " , case ifnull(s.visit_take, '') when 0 then '택배' when 1 then '방문' when 2 then '직배송' when 3 then '용달' ELSE '' end as visit_take ";
                }
                sSql += " , s.visit_take as visit_take_real";
                // Lines with pcode 1 are excluded from the main d join, so this subquery reads
                // them separately. It takes the name of the first such line by seq whose prefix
                // fits visit_take 1, 2 or 3, and is null when none exists.
                sSql += " , (SELECT dv.pname FROM sale_ord_d AS dv";
                sSql += " WHERE dv.midx = m.midx AND dv.pcode = 1";
                sSql += " AND ((s.visit_take = 1 AND dv.pname LIKE '방문수령%')";
                sSql += " OR (s.visit_take = 2 AND dv.pname LIKE '직배송%')";
                sSql += " OR (s.visit_take = 3 AND dv.pname LIKE '용달%'))";
                sSql += " ORDER BY dv.seq LIMIT 1) AS visit_datetime";
                if (GVar.Db.DbUser == "shopuser01" || GVar.Db.DbUser == "shopuser02" || GVar.Db.DbUser == "shopuser03")
                {
                    sSql += ", s.use_predeposit, m.delivery_msg, s.visit_day, s.visit_time";
                }

                sSql += ", m.transport_msg";

                sSql += " , '' AS dealdate";

                //물류센터
                if (GVar.ConfigDB.AddonZalletra563Yn)
                    sSql += " , CASE WHEN s.send_office = 0 THEN '물류센터' WHEN s.send_office = 1 THEN '서울매장' ELSE '' END AS send_office_name";


                sSql += ", m.remarks ";
                if (GVar.ConfigDB.AddonZalletra563Yn)
                {
                    // 발송지연
                    sSql += ", s.s_delay_flg";
                    sSql += ", s.saletaxtype";
                }

                //수령인
                sSql += ", m.consignee_name";

                //상품반송
                sSql += ", c.comp_name, c.comp_alias";

                sSql += ", m.consignee_zipcode, CONCAT(m.consignee_addr_m, ' ', m.consignee_addr_d) AS consignee_addr";





                sSql += " FROM sale_ord_m AS m ";
                // Each order appears once per non-pcode-1 line. The caller's GROUP BY collapses
                // these rows, and p_cnt counts them.
                sSql += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx and d.pcode <> 1";
                sSql += " INNER JOIN sale_ord_s AS s ON m.midx = s.midx ";
                sSql += " INNER JOIN customers c ON m.ccode = c.code ";
                // Only customers_s is LEFT JOINed, so a missing cs row leaves mb_lv null. The
                // three employee joins are INNER, so an order whose charge employees do not all
                // exist is dropped.
                sSql += " LEFT JOIN customers_s AS cs ON m.ccode = cs.ccode ";
                sSql += " INNER JOIN employees e ON c.charge_code = e.code ";
                sSql += " INNER JOIN employees e1 ON c.charge_code2 = e1.code";
                sSql += " INNER JOIN employees e2 ON m.charge_code = e2.code";

                if (!string.IsNullOrEmpty(txtPname.Text) && cmbPnameType.SelectedIndex == 0)
                {
                    sSql += " INNER JOIN shop_cart sc ON s.od_id = sc.od_id";
                }
                
            }
            else // 셀렉트돔
            {
                // max(dealdate) gives one date per order and slip pair. The caller adds the GROUP
                // BY that makes this aggregate valid.
                sSql += " SELECT sd.midx, sd.dest_midx, max(sd.dealdate) as dealdate";
                sSql += " FROM sale_ord_m AS m ";
                sSql += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx and d.pcode <> 1";
                sSql += " INNER JOIN sale_ord_s AS s ON m.midx = s.midx ";
                sSql += " INNER JOIN customers c ON m.ccode = c.code ";
                sSql += " LEFT JOIN customers_s AS cs ON m.ccode = cs.ccode ";
                sSql += " INNER JOIN employees e ON c.charge_code = e.code ";
                sSql += " INNER JOIN employees e1 ON c.charge_code2 = e1.code";
                sSql += " INNER JOIN employees e2 ON m.charge_code = e2.code";
                sSql += " INNER JOIN sale_ord_sd sd ON s.midx = sd.midx";

                if (!string.IsNullOrEmpty(txtPname.Text) && cmbPnameType.SelectedIndex == 0)
                {
                    sSql += " INNER JOIN shop_cart sc ON s.od_id = sc.od_id";
                }
            }

            return sSql;
        }

        #endregion

        #region 공통사용함수

        /// <summary>
        /// Writes stock quantities into jqty of m_dtTable_Prod. It works on every row when _code is
        /// empty, or only on tmpRow when a product code is passed, in which case tmpRow must be
        /// non-null. The office is chosen the same way as in RefreshSheet_Prod.
        /// </summary>
        void Add_StockCurrent(string _code = "", DataRow tmpRow = null)
        {
            // An empty product table ends the work before any query runs.
            if (m_dtTable_Prod.Rows.Count == 0)
                return;

            string scode = string.Empty;
            string sSql = string.Empty;
            DataTable dtStockCurrent = new DataTable();
            int nOffice = 0;

            // 물류창고의 경우는, 직원이 소속된 회사의 물류창고선택
            if (GVar.ConfigDB.AddonShopOrderManageYn)
            {
                if(cmbOffice.SelectedIndex > 0)
                {
                    nOffice = int.Parse(cmbOffice.SelectedValue.ToString());
                }
                else
                {
                    nOffice = GVar.LoginUser.OfficeCode;
                }
            }
            else
            {
                nOffice = int.Parse(cmbOffice.SelectedValue.ToString());
            }

            // 물류창고 가져오기
            sSql = "select ifnull(min(scode),'') as scode from office_x_storehouse where ocode = " + nOffice.ToString();
            // Uses the lowest scode among the office's storehouses. ifnull turns "no storehouse"
            // into an empty string.
            scode = GVar.Db.ExecuteScalar(sSql);


            // With AddonWms, quantities are summed per pcode across rows. Otherwise raw rows are
            // returned, and only the first row for each pcode is used below.
            if (GVar.ConfigDB.AddonWms)
            {
                sSql = "SELECT a.pcode, SUM(qty) AS qty";
                sSql += " FROM stock_current AS a";
                sSql += " WHERE";
                sSql += " a.scode = " + scode;
                sSql += " AND a.ocode = " + nOffice.ToString();
                if (_code != string.Empty)
                {
                    sSql += " AND a.pcode = " + _code;
                }
                sSql += " GROUP BY a.pcode";
            }
            else
            {
                sSql = "SELECT pcode, qty FROM stock_current WHERE ocode = " + nOffice.ToString();
                sSql += " AND scode = " + scode;
                if (_code != string.Empty)
                {
                    sSql += " AND pcode = " + _code;
                }
            }

            // With no storehouse, the query is skipped and an empty stock_current table is used
            // instead. Its schema still has pcode, so Select finds nothing and jqty keeps 0.
            dtStockCurrent = string.IsNullOrEmpty(scode) ? GVar.Db.GetEmptyDataTable("stock_current") : GVar.Db.GetDataTable(sSql);

            if (_code == string.Empty)
            {

                // 전체 제품 갱신시
                foreach (DataRow dataRow in m_dtTable_Prod.Rows)
                {
                    // Each product row runs its own filter over the stock table, matching stock
                    // pcode to product code.
                    DataRow[] dRows = dtStockCurrent.Select("pcode = " + dataRow["code"].ToString());

                    if (dRows.Length != 0)
                        dataRow["jqty"] = dRows[0]["qty"];
                }
            }
            else
            {

                // 제품한개 갱신시
                DataRow[] dRows = dtStockCurrent.Select("pcode = " + tmpRow["code"].ToString());

                // When a single code is passed, only tmpRow is updated; other rows keep their
                // values.
                if (dRows.Length != 0)
                    tmpRow["jqty"] = dRows[0]["qty"];
            }
        }

        #endregion

    }
}
