/*
 * Builds and runs the sales or purchase ledger query behind the customer ledger report and stores
 * the rows in m_dt_RsSale. Refresh_Sheet_3_RsSale picks one of three SELECT shapes from
 * cmbGroupBy: one row per slip line, lines summed per product, or lines summed per customer and
 * day or month. It then adds joins and filters from the form controls and the GVar.ConfigDB add-on
 * flags, and appends the caller's conditions, the GROUP BY and the ORDER BY. A second WHERE string
 * repeats most of the filters so that SetExpriation_date_sale can work on the same set of slips
 * when expiry dates are requested.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using MjLib;
using J3Main.UserControls;
using DevExpress.Xpf.DocumentViewer;

namespace J3Main
{
    /// <summary>
    /// CustomerLedgerReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomerLedgerReportUC : MdiChildCommon
	{

        /// <summary>
        /// Builds one SQL string and stores its result in m_dt_RsSale. _sWHERE is pasted verbatim
        /// after the generated filters and before GROUP BY. It must therefore be empty or a run of
        /// " AND ..." conditions. The method appends its own remark and charge filters to this
        /// local copy.
        /// </summary>
        private void Refresh_Sheet_3_RsSale(string _sWHERE)
        {
            string sSQL = string.Empty;
            // Despite its name, this holds the GROUP BY clause. It stays empty for the line-detail
            // grouping, so that query returns ungrouped rows.
            string sSQL_WHERE = string.Empty; //그룹조건
            string sSQL_ORDER = string.Empty; //정렬조건
            // Collects opening parentheses that are placed right after FROM. Each add-on that adds
            // one here also adds a join ending in ")" later. Adding one without the other
            // unbalances the nested join syntax and the query fails.
            string _sWHERE_sale = string.Empty;

            //프로젝트 사용자
            if (GVar.ConfigDB.AddonProjectManage)
            {
                // Matches the ")" that closes the constrt join added under the same flag.
                _sWHERE_sale += "(";
            }

            //전표
            if (cmbType.SelectedIndex == 2)
            {
                // Matches the ")" that closes the sale_tax_m join added for this type.
                _sWHERE_sale += "(";
            }

            //기초/기간/전표
            string sDATE = string.Empty;
            
            //전표
            if (cmbType.SelectedIndex == 2)
            {
                // For type 2, rows are dated by the tax document's writedate from the joined
                // sale_tax_m (alias d). The date range filter, the grouping and the ordering all
                // follow that date instead of the deal date.
                sDATE = "d.writedate";
            }
            //기간/기초
            else
            {
                sDATE = "a.dealdate";
            }

            // Index 0 returns slip lines, 1 sums per product, 2 sums per customer per day and 3
            // sums per customer per month. The aggregated branches emit the same aliases as the
            // detail branch, with blank or null placeholders, so the result keeps one column
            // layout.
            switch (cmbGroupBy.SelectedIndex)
            { 
                //일자별
                case 0:
                    //거래명세서의 바코드 적용을 위해 추가
                    if (GVar.ConfigDB.AddonWms)
                    {
                        // Only this branch joins the WMS rack tables, so only this branch opens
                        // the two extra parentheses they close.
                        _sWHERE_sale += "((";
                    }

                    // transnum is the same constant on every row. '0' + 0.0 makes MySQL return a
                    // numeric zero, so balance is typed as a number rather than text.
                    sSQL = " SELECT 9999999 as transnum, a.ccode AS code, '0' + 0.0 AS balance,  c.comp_name, c.comp_alias, c.telno, c.hpno, c.faxno";
                    sSQL += ", c.ceo_name, CONCAT(c.zipcode, ' ', c.addr_m, ' ', c.addr_d) AS address, 0 AS data_type ";
                    //관리코드 사용
                    sSQL += ", c.code2 AS ccode2";
                    // isChecked[5] adds an empty dealdate_recv column here. The same flag also
                    // puts dealnum into the sort order below.
                    if (isChecked[5])
                    {
                        sSQL += ", '' AS dealdate_recv";
                    }
                    sSQL = sSQL + ", DATE_FORMAT(" + sDATE + ", '%Y-%m-%d') as dealdate";
                    sSQL += ", a.dealnum, b.remarks, b.pname, b.pnorm";
                    // For product code 1 the unit comes from the detail line's unit_det. Every
                    // other product takes the unit from the product master.
                    sSQL += ", IF(b.pcode = 1, b.unit_det, e.unit) AS unit";
                    sSQL += ", b.midx, b.seq, b.taxno, e.color_code as color, e.color_name";
                    sSQL += ", '' As submemo, '' AS dealidx, '' AS nidx";
                    //프로젝트 사용자
                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        //현장코드 NULL일 경우 코드값에 '0' 을 표시한다.
                        sSQL += ", IFNULL(b.gcode, 0) AS const_code, IFNULL(t.const_name, '') AS const_name, 1 AS ord";
                        sSQL += ", t.cust_charge_name, t.hpno as constrt_hpno";
                        
                    }
                    // dealdate_month always formats a.dealdate, even when sDATE is the tax
                    // document date. The aggregated branches group by the same expression whenever
                    // this column is selected.
                    if (!isChecked[1]) // 기초만
                    { 
                        sSQL += ", DATE_FORMAT(a.dealdate, '%Y-%m') AS dealdate_month";
                    }

                    sSQL += ", b.pcode, e.code1, e.code2, e.pce_bcode1";
                    // Storehouse name from the storehouses join, which only this branch adds.
                    sSQL += ", sh.name AS sname";
                    if (GVar.ConfigDB.AddonWms)
                    {
                        sSQL += ", wr.name AS rname";
                        sSQL += ", wrc.name AS rcname";
                    }
                    //세금계산서 발행일때 추가
                    sSQL += ", IF(b.taxno is null, '', 'O') AS taxno_yn";
                    // Master-slip remarks are exposed separately from the line remarks selected
                    // above as b.remarks.
                    sSQL += ", a.remarks AS remarks_m";
                    sSQL += ", pmk.name AS maker_name";
                    sSQL += ", e.prod_wt";
                    sSQL += ", em.name AS charge_name";

                    sSQL += ", c.email AS cust_email";
                    sSQL += ", c.user_define1 AS user_define1, c.user_define2 AS user_define2";
                    sSQL += ", c.user_define3, c.user_define4, c.user_define5";
                    sSQL += ", c.user_define6, c.user_define7, c.user_define8";
                    sSQL += ", c.code1 AS comp_code"; //pos 품목코드 회사코드
                    sSQL += ", c.comp_sn"; //pos 품목명 회사명
                    sSQL += ", b.price";
                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        sSQL += ", b.box_price";
                    }
                    sSQL += ", b.pricetype";
                    sSQL += ", b.qty, b.sup_amt, b.vat, b.dc, b.tot_amt, b.box_qty, b.bowl_qty, b.pce_qty AS pce_qty";
                    sSQL += ", null as dc_1, null as amount, null as sumval, null As usepoint";
                    sSQL += ", DATE_FORMAT(b.data_created, '%Y-%m-%d %T') AS data_created, DATE_FORMAT(b.data_updated, '%Y-%m-%d %T') AS data_updated";
                    sSQL += ", b.data_creator, b.data_updater";
                    sSQL += ", null AS remainAmount";
                    sSQL += ", cct.name AS cust_cate_name, cct2.name AS cust_cate2_name, cct3.name AS cust_cate3_name";

                    if (GVar.ConfigDB.AddonProjectManage && chkShowProject.IsChecked == true)
                    {
                        sSQL += ", CONCAT(t.zipcode, ' ', t.addr_m, ' ', t.addr_d) AS address_project";
                    }

                    sSQL += ", e.user_define1 AS prod_define1, e.user_define2 AS prod_define2, e.user_define3 AS prod_define3, e.user_define4 AS prod_define4";
                    sSQL += ", e.user_define5 AS prod_define5, e.user_define6 AS prod_define6, e.user_define7 AS prod_define7, e.user_define8 AS prod_define8, e.user_define9 AS prod_define9, e.user_define10 AS prod_define10";

                    // Maps the slip_type codes to labels: sale or purchase for 0 depending on
                    // m_BizMode, then sample, return, disposal, bonus and gift for 22, 10, 11, 20
                    // and 21. Any other code gives an empty label.
                    if (m_BizMode == BizMode.SALE)
                        sSQL += ", if(b.slip_type = 0, '매출', if(b.slip_type = 22, '샘플', if(b.slip_type = 10, '반품', if(b.slip_type = 11, '폐기', if(b.slip_type = 20, '덤', if(b.slip_type = 21, '증정', '')))))) AS slip_type";
                    else
                        sSQL += ", if(b.slip_type = 0, '매입', if(b.slip_type = 22, '샘플', if(b.slip_type = 10, '반품', if(b.slip_type = 11, '폐기', if(b.slip_type = 20, '덤', if(b.slip_type = 21, '증정', '')))))) AS slip_type";

                    sSQL += ", c.email_send_date";
                    if (this.cmbGroupBy.SelectedIndex == 0 || this.cmbGroupBy.SelectedIndex == 1)
                    {
                        sSQL += ", e.packqty, e.bowlpackqty";
                    }

                    // Splits each line's supply amount, VAT and total into three buckets by
                    // tax_type 0, 1 or 2. For example, a tax_type 1 line with sup_amt 1000 and vat
                    // 100 gives taxprodAmount 1000, taxprodtax 100, and zero in the other six
                    // columns.
                    sSQL += ", IF(b.tax_type = 0, b.sup_amt, 0) AS taxfreeprodAmount";
                    sSQL += ", IF(b.tax_type = 1, b.sup_amt, 0) AS taxprodAmount";
                    sSQL += ", IF(b.tax_type = 2, b.sup_amt, 0) AS tax0prodAmount";
                    sSQL += ", IF(b.tax_type = 0, b.vat, 0) AS taxfreeprodtax";
                    sSQL += ", IF(b.tax_type = 1, b.vat, 0) AS taxprodtax";
                    sSQL += ", IF(b.tax_type = 2, b.vat, 0) AS tax0prodtax";
                    sSQL += ", IF(b.tax_type = 0, b.tot_amt, 0) AS taxfreeprodtotal";
                    sSQL += ", IF(b.tax_type = 1, b.tot_amt, 0) AS taxprodtotal";
                    sSQL += ", IF(b.tax_type = 2, b.tot_amt, 0) AS tax0prodtotal";

                    if (GVar.ConfigDB.AddonSaleDelivery)
                    {
                        sSQL += ", b.consignee_name, b.consignee_zipcode, b.consignee_addr_m, b.consignee_addr_d, b.consignee_telno, b.consignee_hpno, b.transport_msg, b.tracking_number ";
                        // orderno is added only for three specific database user names. The other
                        // branches repeat the same check in both SELECT and GROUP BY, which keeps
                        // the two lists consistent.
                        if (GVar.Db.DbUser == "quavofen" || GVar.Db.DbUser == "valrivan" || GVar.Db.DbUser == "drarenex")
                        {
                            sSQL += ", b.orderno";
                        }
                    }

                    // Translates the customer's vattype 0 to 3 into the labels none, included,
                    // separate and zero-rated. Any other value falls through the CASE with no ELSE
                    // and yields NULL.
                    sSQL += ", case when (c.vattype = 0)then '안함'  ";
                    sSQL += "\twhen (c.vattype = 1) then '포함' ";
                    sSQL += " when (c.vattype = 2) then '별도'";
                    sSQL += " when (c.vattype = 3) then '영세'";
                    sSQL += " end AS vattype";

                    //입고처 출고지
                    sSQL += ", pd.loadplace";

                    //입고처별 단가
                    sSQL += ", pd.buyprice";

                    // Labels acnt_stat 0, 1 and 2. Any other value yields NULL, because there is
                    // no ELSE.
                    sSQL += ", CASE WHEN (a.acnt_stat = 0) THEN '미반영' WHEN (a.acnt_stat = 1) THEN '계산서기준' WHEN (a.acnt_stat = 2) THEN '전표기준' END AS acnt_stat";

                    //과세구분 Export 사용
                    sSQL += ", b.tax_type, CASE WHEN (b.tax_type = 0) THEN '" + Properties.Resources.DB_CD_0400 + "' WHEN (b.tax_type = 1) THEN '" + Properties.Resources.DB_CD_0401 + "' WHEN (b.tax_type = 2) THEN '" + Properties.Resources.DB_CD_0402 + "' END AS tax_type_name";

                    //품목 적요 출력
                    sSQL += ", e.remarks AS premarks";

                    if (GVar.ConfigDB.AddonCustomerProductBigo)
                    {
                        sSQL += ", b.cust_product_bigo";
                    }

                    //정가 구분표 출력
                    if (GVar.Db.DbUser == "hallmark")
                    {
                        // Only for one database user. dcbst is the discount off the list price as
                        // a percentage. For example, saleprice 10000 and price 8000 give (10000 -
                        // 8000) / 10000 * 100 = 20.
                        sSQL += ", pd.saleprice, (pd.saleprice - b.price) / pd.saleprice * 100 AS dcbst";
                    }

                    sSQL += ", em2.name AS charge_name_d";

                    if (m_bUniqueYn)
                    {
                        // Produces text such as "(3)" followed by the office name for office code
                        // 3. It needs the offices join that is added under the same flag.
                        sSQL += ", CONCAT('(', a.ocode, ')', of.comp_name) AS officename ";
                    }

                    if (GVar.ConfigDB.AddonExpriation && this.cmbGroupBy.SelectedIndex == 0)
                    {
                        if (chkExpriation_date.IsChecked == true && m_BizMode == BizMode.SALE)
                        {
                            // The expiry date column is selected only for the detail grouping in
                            // sale mode with the checkbox ticked. Otherwise the column is added
                            // empty after the query runs.
                            sSQL += " , ifnull(b.expriation_date, '') AS expriation_date";
                        }
                    }

                    #region 테이블조인
                    // The eight literal parentheses are closed by the b, c, e, pmk, em, pd, sh and
                    // em2 joins. The three category joins carry no ")". _sWHERE_sale supplies the
                    // extras for the project, type-2 and WMS joins.
                    sSQL = sSQL + " FROM " + _sWHERE_sale + "((((((((" + m_TableName_M + " AS a";
                    // All joins are INNER, so a line drops out of the report whenever any
                    // referenced row is missing. That includes the customer, product, maker,
                    // employee, product_d row, category, storehouse or charge employee.
                    sSQL = sSQL + " INNER JOIN " + m_TableName_D + " AS b ON a.midx = b.midx)";
                    sSQL += " INNER JOIN customers AS c ON a.ccode = c.code)";
                    sSQL += " INNER JOIN product_m AS e ON b.pcode = e.code)";
                    sSQL += " INNER JOIN product_maker as pmk on e.maker_code = pmk.code)";
                    sSQL += " INNER JOIN employees AS em ON c.charge_code = em.code)";
                    // product_d is matched on both product and the slip's office, so pd columns
                    // are the per-office product settings.
                    sSQL += " INNER JOIN product_d AS pd ON b.pcode = pd.pcode and a.ocode = pd.ocode)";
                                       
                    sSQL += " INNER JOIN customer_category AS cct ON (c.cust_cate_code = cct.code)";
                    sSQL += " INNER JOIN customer_category2 AS cct2 ON (c.cust_cate2_code = cct2.code)";
                    sSQL += " INNER JOIN customer_category3 AS cct3 ON (c.cust_cate3_code = cct3.code)";

                    //프로젝트 사용자
                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        sSQL += " INNER JOIN constrt AS t ON b.gcode = t.code)";
                    }

                    if (cmbType.SelectedIndex == 2)    //전표
                    {
                        // b.taxno must equal a tax document for the same customer. Lines with a
                        // NULL taxno never match and are excluded for type 2.
                        sSQL += " INNER JOIN sale_tax_m AS d ON d.ccode = c.code AND d.midx = b.taxno)";
                    }

                    sSQL += " INNER JOIN storehouses AS sh ON b.scode = sh.code)";
                    if (GVar.ConfigDB.AddonWms)
                    {
                        sSQL += " INNER JOIN wms_rack AS wr ON b.rcode = wr.code)";
                        sSQL += " INNER JOIN wms_rack_case AS wrc ON b.rccode = wrc.code)";
                    }

                    sSQL += " INNER JOIN employees AS em2 ON b.charge_code = em2.code)";

                    if (m_bUniqueYn)
                    {
                        sSQL += " INNER JOIN offices AS of ON a.ocode = of.code ";
                    }

                    #endregion

                    //적요/내용 검색
                    if (this.txtRemarksSearch.Text != string.Empty)
                    {
                        // A remark search matches either the slip's master remarks or the line
                        // remarks. The text passes through EscapeSqlText before it is embedded in
                        // the LIKE pattern.
                        _sWHERE = _sWHERE + " AND ( a.remarks LIKE '%" + EscapeSqlText(this.txtRemarksSearch.Text) + "%' OR b.remarks LIKE  '%" + EscapeSqlText(this.txtRemarksSearch.Text) + "%' )";
                    }

                    //세부항목
                    sSQL_ORDER = " ORDER BY a.ccode, " + sDATE +", ";
                    if (isChecked[5])
                    {
                        sSQL_ORDER += "a.dealnum, ";
                    }
                    // Within one customer and date, midx and then seq keep lines grouped by slip
                    // and in entry order.
                    sSQL_ORDER += "b.midx, b.seq";

                    break;
                //품목별
                case 1:
                    // Per-product branch: slip-level fields are blanked and quantities and amounts
                    // are summed over the GROUP BY built below.
                    sSQL = " SELECT 9999999 as transnum, a.ccode AS code, '0' + 0.0 AS balance,  c.comp_name, c.comp_alias, c.telno, c.hpno, c.faxno";
                    sSQL += ", c.ceo_name, CONCAT(c.zipcode, ' ', c.addr_m, ' ', c.addr_d) AS address, 0 AS data_type ";
                    //관리코드 사용
                    sSQL += ", c.code2 AS ccode2";

                    sSQL = sSQL + ", DATE_FORMAT(" + sDATE + ", '%Y-%m-%d') as dealdate";
                    // dealnum and remarks are emptied because one row can merge lines from several
                    // slips.
                    sSQL += ", '' AS dealnum, '' AS remarks, b.pname, b.pnorm";
                    sSQL += ", IF(b.pcode = 1, b.unit_det, e.unit) AS unit";
                    sSQL += ", null AS midx, null AS seq, '' AS taxno";
                    sSQL += " , e.color_code AS color, e.color_name AS color_name ";
                    sSQL += ", '' AS submemo, '' AS dealidx, '' AS nidx";
                    //프로젝트 사용자
                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        // Without the checkbox, the project columns are still emitted as
                        // placeholders, so the column set does not depend on the checkbox.
                        if (chkShowProject.IsChecked == true)
                        {
                            sSQL += ", IFNULL(b.gcode, 0) AS const_code, IFNULL(t.const_name, '') AS const_name, 1 AS ord";
                            sSQL += ", t.cust_charge_name, t.hpno as constrt_hpno";
                        }
                        else
                        {
                            sSQL += " ,  null AS const_code, '' AS const_name, 0 AS ord";
                            sSQL += ", '' AS cust_charge_name, '' as constrt_hpno";
                        }
                    }
                    if (!isChecked[1])  //기초만
                    {
                        sSQL += ", DATE_FORMAT(a.dealdate, '%Y-%m') AS dealdate_month";
                    }

                    sSQL += ",b.pcode, e.code1, e.code2, e.pce_bcode1";
                    sSQL += ", '' AS sname";
                    if (GVar.ConfigDB.AddonWms)
                    {
                        sSQL += ", '' AS rname";
                        sSQL += ", '' AS rcname";
                    }
                    sSQL += ", '' AS taxno_yn"; //품목일때는 사용안하니까 비우자
                    sSQL += ", '' AS remarks_m";
                    sSQL += ", pmk.name AS maker_name";
                    sSQL += ", e.prod_wt";
                    sSQL += ", em.name AS charge_name";

                    sSQL += ", c.email AS cust_email";
                    sSQL += ", c.user_define1 AS user_define1, c.user_define2 AS user_define2";
                    sSQL += ", c.user_define3, c.user_define4, c.user_define5";
                    sSQL += ", c.user_define6, c.user_define7, c.user_define8";
                    sSQL += ", c.code1 AS comp_code"; //pos 품목코드 회사코드
                    sSQL += ", c.comp_sn"; //pos 품목명 회사명
                    sSQL += ", b.price";
                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        sSQL += ", b.box_price";
                    }
                    sSQL += ", null AS pricetype";
                    // Quantities and amounts are summed over all lines that share the grouping
                    // keys.
                    sSQL += ", SUM(b.qty) AS qty, SUM(b.sup_amt) AS sup_amt, SUM(b.vat) AS vat, SUM(b.dc) AS dc, SUM(b.tot_amt) AS tot_amt";
                    sSQL += ", SUM(b.box_qty) AS box_qty, SUM(b.bowl_qty) AS bowl_qty, SUM(b.pce_qty) AS pce_qty";
                    sSQL += ", null AS dc_1, null AS amount, null as sumval, null AS usepoint";
                    // The earliest created and updated times among the merged lines stand in for
                    // the group.
                    sSQL += ", DATE_FORMAT(MIN(b.data_created), '%Y-%m-%d %T') AS data_created, DATE_FORMAT(MIN(b.data_updated), '%Y-%m-%d %T') AS data_updated";
                    sSQL += ", null AS data_creator, null AS data_updater";
                    sSQL += ", null AS remainAmount";
                    sSQL += ", cct.name AS cust_cate_name, cct2.name AS cust_cate2_name, cct3.name AS cust_cate3_name";
                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        if (chkShowProject.IsChecked == true)
                        {
                            sSQL += ", CONCAT(t.zipcode, ' ', t.addr_m, ' ', t.addr_d) AS address_project";
                        }
                    }

                    sSQL += ", e.user_define1 AS prod_define1, e.user_define2 AS prod_define2, e.user_define3 AS prod_define3, e.user_define4 AS prod_define4";
                    sSQL += ", e.user_define5 AS prod_define5, e.user_define6 AS prod_define6, e.user_define7 AS prod_define7, e.user_define8 AS prod_define8, e.user_define9 AS prod_define9, e.user_define10 AS prod_define10";

                    if (m_BizMode == BizMode.SALE)
                        sSQL += ", if(b.slip_type = 0, '매출', if(b.slip_type = 22, '샘플', if(b.slip_type = 10, '반품', if(b.slip_type = 11, '폐기', if(b.slip_type = 20, '덤', if(b.slip_type = 21, '증정', '')))))) AS slip_type";
                    else
                        sSQL += ", if(b.slip_type = 0, '매입', if(b.slip_type = 22, '샘플', if(b.slip_type = 10, '반품', if(b.slip_type = 11, '폐기', if(b.slip_type = 20, '덤', if(b.slip_type = 21, '증정', '')))))) AS slip_type";
                                          
                    sSQL += ", c.email_send_date";

                    if (this.cmbGroupBy.SelectedIndex == 0 || this.cmbGroupBy.SelectedIndex == 1)
                    {
                        sSQL += ", e.packqty, e.bowlpackqty";
                    }

                    // The same three-way tax split as the detail branch, summed per group. For
                    // example, two tax-free lines of 500 and 700 in one group give
                    // taxfreeprodAmount 1200.
                    sSQL += ", SUM(IF(b.tax_type = 0, b.sup_amt, 0)) AS taxfreeprodAmount";
                    sSQL += ", SUM(IF(b.tax_type = 1, b.sup_amt, 0)) AS taxprodAmount";
                    sSQL += ", SUM(IF(b.tax_type = 2, b.sup_amt, 0)) AS tax0prodAmount";
                    sSQL += ", SUM(IF(b.tax_type = 0, b.vat, 0)) AS taxfreeprodtax";
                    sSQL += ", SUM(IF(b.tax_type = 1, b.vat, 0)) AS taxprodtax";
                    sSQL += ", SUM(IF(b.tax_type = 2, b.vat, 0)) AS tax0prodtax";
                    sSQL += ", SUM(IF(b.tax_type = 0, b.tot_amt, 0)) AS taxfreeprodtotal";
                    sSQL += ", SUM(IF(b.tax_type = 1, b.tot_amt, 0)) AS taxprodtotal";
                    sSQL += ", SUM(IF(b.tax_type = 2, b.tot_amt, 0)) AS tax0prodtotal";

                    if (GVar.ConfigDB.AddonSaleDelivery)
                    {
                        sSQL += ", b.consignee_name, b.consignee_zipcode, b.consignee_addr_m, b.consignee_addr_d, b.consignee_telno, b.consignee_hpno, b.transport_msg, b.tracking_number ";
                        if (GVar.Db.DbUser == "quavofen" || GVar.Db.DbUser == "valrivan" || GVar.Db.DbUser == "drarenex")
                        {
                            sSQL += ", b.orderno";
                        }
                    }

                    sSQL += ", case when (c.vattype = 0)then '안함'  ";
                    sSQL += "\twhen (c.vattype = 1) then '포함' ";
                    sSQL += " when (c.vattype = 2) then '별도'";
                    sSQL += " when (c.vattype = 3) then '영세'";
                    sSQL += " end AS vattype";

                    //입고처 출고지
                    sSQL += ", pd.loadplace";

                    //입고처별 단가
                    sSQL += ", pd.buyprice";

                    //품목별 과세구분 Export 사용
                    sSQL += ", e.tax_yn";

                    //품목 적요 출력
                    sSQL += ", e.remarks AS premarks";

                    //정가 구분표 출력
                    if (GVar.Db.DbUser == "hallmark")
                    {
                        sSQL += ", pd.saleprice, (pd.saleprice - b.price) / pd.saleprice * 100 AS dcbst";
                    }

                    #region 테이블조인
                    // Six literal parentheses here, closed by the b, c, e, pmk, em and pd joins.
                    // There is no storehouse or WMS join in this branch.
                    sSQL = sSQL + " FROM " + _sWHERE_sale + "((((((" + m_TableName_M + " AS a";
                    sSQL = sSQL + " INNER JOIN " + m_TableName_D + " AS b ON a.midx = b.midx)";
                    sSQL += " INNER JOIN customers AS c ON a.ccode = c.code)";
                    sSQL += " INNER JOIN product_m AS e ON b.pcode = e.code)";
                    sSQL += " INNER JOIN product_maker as pmk on e.maker_code = pmk.code)";
                    sSQL += " INNER JOIN employees AS em ON c.charge_code = em.code)";
                    //프로젝트 사용자
                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        sSQL += " INNER JOIN constrt AS t ON b.gcode = t.code)";
                    }

                    if (cmbType.SelectedIndex == 2)    //전표
                    {
                        sSQL += " INNER JOIN sale_tax_m AS d ON d.ccode = c.code AND d.midx = b.taxno)";
                    }

                    sSQL += " INNER JOIN product_d AS pd ON b.pcode = pd.pcode and a.ocode = pd.ocode)";
                    sSQL += " INNER JOIN customer_category AS cct ON (c.cust_cate_code = cct.code)";
                    sSQL += " INNER JOIN customer_category2 AS cct2 ON (c.cust_cate2_code = cct2.code)";
                    sSQL += " INNER JOIN customer_category3 AS cct3 ON (c.cust_cate3_code = cct3.code)";

                    if (m_bUniqueYn)
                    {
                        sSQL += " INNER JOIN offices AS of ON a.ocode = of.code ";
                    }
                    #endregion

                    // Lines merge only when customer, product, price, unit, colour, date and every
                    // other listed key agree. For example, two lines of the same product at price
                    // 1000 with qty 2 and 3 on one date become one row with qty 5. At price 1100
                    // the second line stays a separate row.
                    sSQL_WHERE = " GROUP BY a.ccode, c.comp_name, c.comp_alias, c.telno, c.hpno, c.faxno, c.ceo_name, c.zipcode, c.addr_m, c.addr_d";
                    sSQL_WHERE += ", b.pcode, e.code2, e.pce_bcode1, b.pname, b.pnorm, b.price , c.vattype"; //pcode 제거하면 같은 품목도 다 합쳐진다..
                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        sSQL_WHERE += ", b.box_price";
                    }
                    //배송지 고려
                    if (GVar.ConfigDB.AddonSaleDelivery)
                    {
                        sSQL_WHERE += ", b.consignee_name, b.consignee_zipcode, b.consignee_addr_m, b.consignee_addr_d, b.consignee_telno, b.consignee_hpno, b.transport_msg, b.tracking_number ";
                        if (GVar.Db.DbUser == "quavofen" || GVar.Db.DbUser == "valrivan" || GVar.Db.DbUser == "drarenex")
                        {
                            sSQL_WHERE +=", b.orderno";
                        }
                    }

                    // The computed unit expression is repeated verbatim, because the grouping must
                    // match the selected unit column.
                    sSQL_WHERE += ", IF(b.pcode = 1, b.unit_det, e.unit)";
                    // Grouping on sDATE gives one row per product per day, not one per whole
                    // period.
                    sSQL_WHERE = sSQL_WHERE + ", e.color_code, e.color_name, " + sDATE;
                    sSQL_WHERE += ", c.code2";
                    //프로젝트 사용자
                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        if (chkShowProject.IsChecked == true)
                        {
                            sSQL_WHERE += ", b.gcode, t.const_name";
                            sSQL_WHERE += ", t.cust_charge_name, t.hpno";
                        }
                        
                    }

                    // Keeps the month column selected above consistent with the grouping.
                    if (!isChecked[1])  //기초만
                    {
                        sSQL_WHERE += ", DATE_FORMAT(a.dealdate, '%Y-%m')";
                    }

                    sSQL_WHERE += ", e.code1, e.code2, e.pce_bcode1";
                    sSQL_WHERE += ", pmk.name";
                    sSQL_WHERE += ", e.prod_wt";
                    sSQL_WHERE += ", em.name";

                    sSQL_WHERE += ", c.email";
                    sSQL_WHERE += ", c.user_define1, c.user_define2";
                    sSQL_WHERE += ", c.user_define3, c.user_define4, c.user_define5, c.user_define6, c.user_define7, c.user_define8 ";
                    sSQL_WHERE += ", c.code1";
                    sSQL_WHERE += ", e.user_define1, e.user_define2, e.user_define3, e.user_define4, e.user_define5, e.user_define6, e.user_define7, e.user_define8, e.user_define9, e.user_define10";
                    sSQL_WHERE += ", b.slip_type";

                    //프로젝트 사용자
                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        if (chkShowProject.IsChecked == true)
                        {
                            sSQL_WHERE += ",t.zipcode, t.addr_m, t.addr_d";
                        }
                    }

                    sSQL_WHERE += ", c.email_send_date";
                    if (this.cmbGroupBy.SelectedIndex == 0 || this.cmbGroupBy.SelectedIndex == 1)
                    {
                        sSQL_WHERE += ", e.packqty, e.bowlpackqty";
                    }

                    sSQL_WHERE += ", cct.name, cct2.name, cct3.name";
                    // Customer categories and the POS name, which are selected as plain columns,
                    // are part of the key.
                    sSQL_WHERE += ", comp_sn";
                    //입고처 출고지
                    sSQL_WHERE += ", pd.loadplace";

                    //입고처별 단가
                    sSQL_WHERE += ", pd.buyprice";
                    //품목별 과세구분 출력 EXPORT 시
                    sSQL_WHERE += ", e.tax_yn";

                    //품목 적요 출력
                    sSQL_WHERE += ", e.remarks";

                    //정가 구분표 출력
                    if (GVar.Db.DbUser == "hallmark")
                    {
                        sSQL_WHERE += ", pd.saleprice, dcbst";
                    }

                    // 적요 검색
                    if (this.txtRemarksSearch.Text != string.Empty)
                    {
                        // These rows carry no remarks, so the condition tests an empty string
                        // against the search pattern instead of a remarks column.
                        _sWHERE = _sWHERE + " AND '' LIKE '%" + EscapeSqlText(this.txtRemarksSearch.Text) + "%' ";
                    }

                    // Sorted by customer, then date, then product name, spec and price.
                    sSQL_ORDER = " ORDER BY a.ccode, " + sDATE + ", b.pname, b.pnorm, b.price";
                    break;

                case 2:
                case 3:
                    // sDATE2 is the grouping date. Index 2 keeps year-month-day, so there is one
                    // row per customer per day. Index 3 keeps only year-month, so there is one row
                    // per customer per month.
                    string sDATE2 = string.Empty;
                    if (this.cmbGroupBy.SelectedIndex == 2)
                    {
                        sDATE2 = "DATE_FORMAT(" + sDATE + ", '%Y-%m-%d')";
                    }
                    else
                    {
                        sDATE2 = "DATE_FORMAT(" + sDATE + ", '%Y-%m')";
                    }

                    sSQL = " SELECT 9999999 as transnum, a.ccode AS code, '0' + 0.0 AS balance,  c.comp_name, c.comp_alias, c.telno, c.hpno, c.faxno";
                    sSQL += ", c.ceo_name, CONCAT(c.zipcode, ' ', c.addr_m, ' ', c.addr_d) AS address, 0 AS data_type ";
                    //관리코드 사용
                    sSQL += ", c.code2 AS ccode2";
                    sSQL = sSQL + ", " + sDATE2 + " AS dealdate";
                    //거래처별, 일별, 적요사용
                    if (this.cmbGroupBy.SelectedIndex == 2 && isChecked[5])
                    {
                        // With daily grouping and isChecked[5], each slip becomes its own row.
                        // This works together with the a.midx, dealnum and remarks keys added to
                        // the GROUP BY below.
                        sSQL += ", a.dealnum AS dealnum, ";
                        if(isChecked[22])
                        {
                            // Summarises the merged lines by one product name. For example, three
                            // lines whose chosen name is "A" give "A 외 2건", meaning A plus two
                            // more. A single line shows its name unchanged.
                            sSQL += "a.remarks AS remarks, CASE COUNT(*) when 1 then b.pname Else CONCAT(b.pname, ' 외 ',COUNT(*) - 1,'건') END as pname, '' AS pnorm, '' AS unit";
                        }
                        else
                        {
                            // MAX picks the alphabetically greatest product name in the group as
                            // the representative one.
                            sSQL += "a.remarks AS remarks, CASE COUNT(*) when 1 then MAX(b.pname) Else CONCAT(MAX(b.pname), ' 외 ',COUNT(*) - 1,'건') END as pname, '' AS pnorm, '' AS unit";
                        }
                    }
                    else
                    {
                        sSQL += ", '' AS dealnum, ";
                        if (isChecked[22])
                        {
                            sSQL += "'' AS remarks, CASE COUNT(*) when 1 then b.pname Else CONCAT(b.pname, ' 외 ',COUNT(*) - 1,'건') END as pname, '' AS pnorm, '' AS unit";
                        }
                        else
                        {
                            sSQL += "'' AS remarks, CASE COUNT(*) when 1 then MAX(b.pname) Else CONCAT(MAX(b.pname), ' 외 ',COUNT(*) - 1,'건') END as pname, '' AS pnorm, '' AS unit";
                        }
                    }
                  
                    
                    sSQL += ", null AS midx, null AS seq, '' AS taxno, '' AS color, '' AS color_name";
                    sSQL += ", '' AS submemo, '' AS dealidx, '' AS nidx";
                    //프로젝트 사용자
                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        if (chkShowProject.IsChecked == true)
                        {
                            sSQL += ", IFNULL(b.gcode, 0) AS const_code, IFNULL(t.const_name, '') AS const_name, 1 AS ord";
                            sSQL += ", t.cust_charge_name, t.hpno as constrt_hpno";
                        }
                        else
                        {
                            sSQL += " ,  null AS const_code, '' AS const_name, 0 AS ord";
                            sSQL += ", '' AS cust_charge_name, '' as constrt_hpno";
                        }
                    }
                    if (!isChecked[1])  //기초만
                    {
                        sSQL += ", DATE_FORMAT(a.dealdate, '%Y-%m') AS dealdate_month";
                    }

                    sSQL += ", '' AS pcode, '' AS code1, '' As code2, '' AS pce_bcode1";
                    sSQL += ", '' AS sname";
                    if(GVar.ConfigDB.AddonWms)
                    { 
                        sSQL += ", '' AS rname";
                        sSQL += ", '' AS rcname";
                    }
                    sSQL += ", '' AS taxno_yn"; //거래처별일자별, 일자별일때는 사용안하니까 비우자
                    sSQL += ", '' AS remarks_m";
                    sSQL += ", '' AS maker_name";
                    // Numeric zero for the weight, using the same text-plus-number trick as
                    // balance.
                    sSQL += ", '0' + 0 AS prod_wt";
                    sSQL += ", em.name AS charge_name";

                    sSQL += ", c.email AS cust_email";
                    sSQL += ", c.user_define1 AS user_define1, c.user_define2 AS user_define2";
                    sSQL += ", c.user_define3, c.user_define4, c.user_define5";
                    sSQL += ", c.user_define6, c.user_define7, c.user_define8";
                    sSQL += ", c.code1 AS comp_code"; //pos 품목코드 회사코드
                    sSQL += ", c.comp_sn"; //pos 품목명 회사명
                    sSQL += ", null AS price";
                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        sSQL += ", null AS box_price";
                    }
                    sSQL += ", null AS pricetype";
                    sSQL += ", SUM(b.qty) AS qty, SUM(b.sup_amt) AS sup_amt, SUM(b.vat) AS vat, SUM(b.dc) AS dc, SUM(b.tot_amt) AS tot_amt";
                    sSQL += ", SUM(b.box_qty) AS box_qty, SUM(b.bowl_qty) AS bowl_qty, SUM(b.pce_qty) AS pce_qty";
                    sSQL += ", null AS dc_1, null AS amount, null as sumval, null AS usepoint";
                    // Only daily grouping reports the earliest created and updated times. Monthly
                    // rows leave them null.
                    if (this.cmbGroupBy.SelectedIndex == 2) //거래처별일자별
                    {
                        sSQL += ", MIN(DATE_FORMAT(b.data_created, '%Y-%m-%d %T')) AS data_created, MIN(DATE_FORMAT(b.data_updated, '%Y-%m-%d %T')) AS data_updated";
                    }
                    else
                    {
                        sSQL += ", null AS data_created, null AS data_updated";
                    }
                    sSQL += ", null AS data_creator, null AS data_updater";
                    sSQL += ", null AS remainAmount";
                    sSQL += ", cct.name AS cust_cate_name, cct2.name AS cust_cate2_name, cct3.name AS cust_cate3_name";
                    sSQL += ", null AS prod_define1, null AS prod_define2, null AS prod_define3, null AS prod_define4";
                    sSQL += ", null AS prod_define5, null AS prod_define6, null AS prod_define7, null AS prod_define8, null AS prod_define9, null AS prod_define10";
                    
                    // The project address is added only with the checkbox, matching the t.zipcode
                    // and address keys added to the GROUP BY.
                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        if (chkShowProject.IsChecked == true)
                        {
                            sSQL += ", CONCAT(t.zipcode, ' ', t.addr_m, ' ', t.addr_d) AS address_project";
                        }
                    }

                    sSQL += ", null AS slip_type";

                    sSQL += ", c.email_send_date";
                    if (this.cmbGroupBy.SelectedIndex == 0 || this.cmbGroupBy.SelectedIndex == 1)
                    {
                        sSQL += ", e.packqty, e.bowlpackqty";
                    }

                    sSQL += ", SUM(IF(b.tax_type = 0, b.sup_amt, 0)) AS taxfreeprodAmount";
                    sSQL += ", SUM(IF(b.tax_type = 1, b.sup_amt, 0)) AS taxprodAmount";
                    sSQL += ", SUM(IF(b.tax_type = 2, b.sup_amt, 0)) AS tax0prodAmount";
                    sSQL += ", SUM(IF(b.tax_type = 0, b.vat, 0)) AS taxfreeprodtax";
                    sSQL += ", SUM(IF(b.tax_type = 1, b.vat, 0)) AS taxprodtax";
                    sSQL += ", SUM(IF(b.tax_type = 2, b.vat, 0)) AS tax0prodtax";
                    sSQL += ", SUM(IF(b.tax_type = 0, b.tot_amt, 0)) AS taxfreeprodtotal";
                    sSQL += ", SUM(IF(b.tax_type = 1, b.tot_amt, 0)) AS taxprodtotal";
                    sSQL += ", SUM(IF(b.tax_type = 2, b.tot_amt, 0)) AS tax0prodtotal";

                    if (GVar.ConfigDB.AddonSaleDelivery)
                    {
                        sSQL += ", b.consignee_name, b.consignee_zipcode, b.consignee_addr_m, b.consignee_addr_d, b.consignee_telno, b.consignee_hpno, b.transport_msg, b.tracking_number ";
                        if (GVar.Db.DbUser == "quavofen" || GVar.Db.DbUser == "valrivan" || GVar.Db.DbUser == "drarenex")
                        {
                            sSQL += ", b.orderno";
                        }
                    }
                    sSQL += ", case when (c.vattype = 0)then '안함'  ";
                    sSQL += "\twhen (c.vattype = 1) then '포함' ";
                    sSQL += " when (c.vattype = 2) then '별도'";
                    sSQL += " when (c.vattype = 3) then '영세'";
                    sSQL += " end AS vattype";
                   

                    #region 테이블조인
                    sSQL = sSQL + " FROM " + _sWHERE_sale + "(((((((" + m_TableName_M + " AS a";
                    if (isChecked[22])
                    {
                        // With isChecked[22], detail rows come through a subquery ordered by
                        // data_created. This is paired with the unaggregated b.pname used in the
                        // product summary above.
                        sSQL = sSQL + " INNER JOIN (SELECT * FROM " + m_TableName_D + " ORDER BY data_created) AS b ON a.midx = b.midx)";
                    }
                    else
                    {
                        sSQL = sSQL + " INNER JOIN " + m_TableName_D + " as b ON a.midx = b.midx)";
                    }

                    sSQL += " INNER JOIN customers AS c ON a.ccode = c.code)";
                    sSQL += " INNER JOIN product_m AS e ON b.pcode = e.code)";
                    sSQL += " INNER JOIN employees AS em ON c.charge_code = em.code)";
                    //프로젝트 사용자
                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        sSQL += " INNER JOIN constrt AS t ON b.gcode = t.code)";
                    }

                    if (cmbType.SelectedIndex == 2)   //전표
                    {
                        sSQL += " INNER JOIN sale_tax_m AS d ON d.ccode = c.code AND d.midx = b.taxno)";
                    }

                    sSQL += " INNER JOIN customer_category AS cct ON (c.cust_cate_code = cct.code))";
                    sSQL += " INNER JOIN customer_category2 AS cct2 ON (c.cust_cate2_code = cct2.code))";
                    sSQL += " INNER JOIN customer_category3 AS cct3 ON (c.cust_cate3_code = cct3.code))";

                    if (m_bUniqueYn)
                    {
                        sSQL += " INNER JOIN offices AS of ON a.ocode = of.code ";
                    }
                    #endregion

                    // Groups by customer and the formatted date. The customer's descriptive
                    // columns follow so they can be selected unaggregated.
                    sSQL_WHERE = " GROUP BY a.ccode, " + sDATE2;
                    //기초, 일자, 전표일 놈들은 해당되는 조건에 따라서 검증... (general_ledger_report)
                    if ((cmbType.SelectedIndex == 2) || (cmbGroupBy.SelectedIndex != 3))
                    {
                        if (!isChecked[1])  //기초만
                        {
                            sSQL_WHERE += ", DATE_FORMAT(a.dealdate, '%Y-%m')";
                        }
                    }

                    if (GVar.ConfigDB.AddonSaleDelivery)
                    {
                        sSQL_WHERE += ", b.consignee_name, b.consignee_zipcode, b.consignee_addr_m, b.consignee_addr_d, b.consignee_telno, b.consignee_hpno, b.transport_msg, b.tracking_number ";
                        if (GVar.Db.DbUser == "quavofen" || GVar.Db.DbUser == "valrivan" || GVar.Db.DbUser == "drarenex")
                        {
                            sSQL_WHERE +=", b.orderno";
                        }
                    }

                    //프로젝트
                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        if (chkShowProject.IsChecked == true)
                        {
                            sSQL_WHERE += ", b.gcode, t.const_name";
                            sSQL_WHERE += ", t.cust_charge_name, t.hpno";
                        }
                    }

                    sSQL_WHERE += ", c.comp_name, c.comp_alias, c.telno, c.hpno, c.faxno, c.ceo_name, c.zipcode, c.addr_m, c.addr_d";
                    sSQL_WHERE += ", c.code2";
                    sSQL_WHERE += ", em.name";

                    sSQL_WHERE += ", c.email";
                    sSQL_WHERE += ", c.user_define1, c.user_define2";
                    sSQL_WHERE += ", c.user_define3, c.user_define4, c.user_define5, c.user_define6, c.user_define7, c.user_define8 ";
                    if (this.cmbGroupBy.SelectedIndex == 2 && isChecked[5])
                    {
                        // a.midx is included so that two slips sharing a dealnum on one day stay
                        // separate rows.
                        sSQL_WHERE += ", a.midx, a.dealnum";
                        sSQL_WHERE += ", a.remarks";
                    }
                    sSQL_WHERE += ", c.code1";
                    //프로젝트
                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        if (chkShowProject.IsChecked == true)
                        {
                            sSQL_WHERE += ",t.zipcode, t.addr_m, t.addr_d";
                        }
                    }

                    sSQL_WHERE += ", c.email_send_date";
                    sSQL_WHERE += ", cct.name, cct2.name, cct3.name";
                    sSQL_WHERE += ", comp_sn";
                    sSQL_WHERE += ", c.vattype";
                    if (this.cmbGroupBy.SelectedIndex == 0 || this.cmbGroupBy.SelectedIndex == 1)
                    {
                        sSQL_WHERE += ", e.packqty, e.bowlpackqty";
                    }

                    //적요 검색
                    if (this.txtRemarksSearch.Text != string.Empty)
                    {
                        if (this.cmbGroupBy.SelectedIndex == 2 && isChecked[5])
                        {
                            // When each row is one slip, the search runs against that slip's
                            // master remarks.
                            _sWHERE = _sWHERE + " AND a.remarks LIKE '%" + EscapeSqlText(this.txtRemarksSearch.Text) + "%'";
                        }
                        else
                        {
                            _sWHERE = _sWHERE + " AND '' LIKE '%" + EscapeSqlText(this.txtRemarksSearch.Text) + "%'";
                        }
                    }

                    // Rows sort by customer, then period. With isChecked[5] they also sort by deal
                    // number within the period.
                    sSQL_ORDER = " ORDER BY a.ccode, " + sDATE2;
                    if (isChecked[5])
                    {
                        sSQL_ORDER += ", a.dealnum";
                    }
                    
                    break;
            }

            #region 조건문
            // WHERE 1=1 lets every following filter begin with " AND", whichever of them are
            // present.
            sSQL += " WHERE 1=1";
            string sSQL_WHERE_prewhere = string.Empty;
            // This second WHERE clause receives the same filters, except for the caller's _sWHERE
            // and the remark search. It is passed to SetExpriation_date_sale.
            sSQL_WHERE_prewhere = " WHERE 1 = 1";
            if (this.cmbType.SelectedIndex > 0)
            {
                // Only types above 0 are limited to the picked period. BETWEEN includes both end
                // dates, and the column is the deal date or the tax document date chosen in sDATE.
                sSQL += string.Format(" AND {2} BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2, sDATE);
                sSQL_WHERE_prewhere += string.Format(" AND {2} BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2, sDATE);
            }

            //수금여부
            if (isChecked[12])
            {
                if (m_BizMode == BizMode.SALE)
                {
                    // The received-only filter applies in sale mode only. In purchase mode the
                    // flag has no effect.
                    sSQL += " AND a.receipt_yn = true";
                    sSQL_WHERE_prewhere += " AND a.receipt_yn = true";
                }
            }
            //세금계산서가 발행된 내역만 출력
            if (this.cmbType.SelectedIndex == 1 || this.cmbType.SelectedIndex == 0)
            {
                if (this.cmbType.SelectedIndex == 1 || this.cmbType.SelectedIndex == 0)
                {
                    if (isChecked[13])
                    {
                        // The issued-invoice filter is applied only for types 0 and 1. Type 2
                        // already excludes lines without a taxno through its inner join on
                        // sale_tax_m.
                        sSQL += " AND b.taxno IS NOT NULL";
                        sSQL_WHERE_prewhere += " AND b.taxno IS NOT NULL";
                    }
                }
            }
            //프로젝트                                
            if (GVar.ConfigDB.AddonProjectManage && this.fbProject.Code != string.Empty)
            {
                // With one project picked, the filter is a plain equality on its code.
                if (this.fbProject.ResultMutiCode == "" || this.fbProject.ResultMutiCode == null) // 현장을 여러 개 선택하지 않았을 경우
                {
                    if (!this.fbProject.Code.Equals(string.Empty) && this.fbProject.Code != null)
                    {
                        sSQL = sSQL + " AND b.gcode = " + this.fbProject.Code;
                        sSQL_WHERE_prewhere = sSQL_WHERE_prewhere + " AND b.gcode = " + this.fbProject.Code;
                    }
                }
                else
                {
                    // With several projects, ResultMutiCode is appended right after "b.gcode". It
                    // must therefore carry its own operator and value list.
                    sSQL = sSQL + string.Format(" AND b.gcode {0}", this.fbProject.ResultMutiCode);
                    sSQL_WHERE_prewhere = sSQL_WHERE_prewhere + string.Format(" AND b.gcode {0}", this.fbProject.ResultMutiCode);
                }
            }
            //창고
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                // Index 0 leaves all storehouses in. Any other selection restricts lines to that
                // storehouse code.
                sSQL =  sSQL + " AND b.scode = " + cmbStoreHouses.SelectedValue.ToString();
                sSQL_WHERE_prewhere = sSQL_WHERE_prewhere + " AND b.scode = " + cmbStoreHouses.SelectedValue.ToString();
            }
            if (GVar.ConfigDB.AddonWms)
            {
                if (cmbRack.SelectedIndex > 0)
                {
                    // Rack and rack-case filters apply only with WMS enabled and index 0 again
                    // means no filter.
                    sSQL = sSQL + " AND b.rcode = " + cmbRack.SelectedValue?.ToString();
                    sSQL_WHERE_prewhere = sSQL_WHERE_prewhere + " AND b.rcode = " + cmbRack.SelectedValue?.ToString();
                }
                if (cmbRackCase.SelectedIndex > 0)
                {
                    sSQL = sSQL + " AND b.rccode = " + cmbRackCase.SelectedValue?.ToString();
                    sSQL_WHERE_prewhere = sSQL_WHERE_prewhere + " AND b.rccode = " + cmbRackCase.SelectedValue?.ToString();
                }
            }
            //사업장에 해당되는 전표들만
            if (!m_bShaerView)
            {
                // Unless the shared view is on, only slips of one office are kept. That office is
                // m_iOcode under AddonMarsaYn, otherwise the logged-in user's office.
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    sSQL += string.Format(" AND a.ocode = {0}", m_iOcode);
                    sSQL_WHERE_prewhere += string.Format(" AND a.ocode = {0}", m_iOcode);
                }
                else
                {
                    sSQL += string.Format(" AND a.ocode = {0}", GVar.LoginUser.OfficeCode);
                    sSQL_WHERE_prewhere += string.Format(" AND a.ocode = {0}", GVar.LoginUser.OfficeCode);
                }
            }

            //영업직수일때는 로그인 직원에 해당되는 내역만 검색
            if (cmbCharge.SelectedIndex == 2 && fbEmployees.Code != string.Empty)
            {
                // Unlike the other filters, the charge filter goes into _sWHERE. It still lands
                // before the GROUP BY, and it is mirrored into the expiry WHERE clause.
                _sWHERE = _sWHERE + " AND b.charge_code = " + fbEmployees.Code;
                sSQL_WHERE_prewhere += " AND b.charge_code = " + fbEmployees.Code;
            }

            // The final order is SELECT and joins, the generated filters, the caller and charge
            // conditions, GROUP BY, then ORDER BY. The GROUP BY part is empty for detail rows.
            sSQL = sSQL + _sWHERE + sSQL_WHERE + sSQL_ORDER;
            #endregion

            // The previous result in m_dt_RsSale is replaced by the new table.
            m_dt_RsSale = GVar.Db.GetDataTable(sSQL, true, false);

            // 선입선출 유통기한
            if (GVar.ConfigDB.AddonExpriation && m_BizMode == BizMode.SALE && !m_dt_RsSale.Columns.Contains("expriation_date"))
            {
                // Adds an empty expiry column when the query did not select one. Sale-mode
                // consumers then find the column for every grouping.
                DataColumn addColumn = new DataColumn("expriation_date", typeof(string));
                addColumn.DefaultValue = string.Empty;
                m_dt_RsSale.Columns.Add(addColumn);
            }

            if (GVar.ConfigDB.AddonExpriation && this.cmbGroupBy.SelectedIndex == 0 && m_BizMode == BizMode.SALE)
            {
                if (chkExpriation_date.IsChecked == true)
                {
                    // Fills expiry dates only for detail rows in sale mode with the checkbox
                    // ticked. It uses the mirrored WHERE clause, so the remark search and the
                    // caller's conditions do not narrow that step.
                    SetExpriation_date_sale(sSQL_WHERE_prewhere);
                }
            }
        }
    }
}
