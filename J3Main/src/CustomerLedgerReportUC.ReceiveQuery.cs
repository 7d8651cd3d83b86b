/*
 * Builds and runs the MySQL-style queries behind the customer ledger report: expiry-date text for
 * sale lines, receipt or payment rows, and a per-customer balance, plus two product-finder events.
 * Each Refresh method builds SQL from the form's combo boxes, finder codes, isChecked flags and
 * the add-on switches in GVar.ConfigDB. It then appends a caller-built _sWHERE fragment and stores
 * the result in a shared DataTable field (m_dt_RsRecv, m_dtTable2). SetExpriation_date_sale
 * instead edits rows already in m_dt_RsSale, so that table must be filled first. Each _sWHERE must
 * use only the aliases present in the query it is appended to.
 */
namespace J3Main
{
    using DevExpress.Xpf.Printing;
    using Microsoft.Win32;
    using MjLib;
    using MjWpfControls;
    using MjWpfForms;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;

    public partial class CustomerLedgerReportUC : MdiChildCommon
    {
        #region UP_Search
        /// <summary>
        /// Fills the expriation_date column of m_dt_RsSale with one text per sale line that lists
        /// the line's expiry dates and quantities. The query groups sale_d_expriation by (midx,
        /// seq), and group_concat joins the entries. For example, a line with two records of qty 3
        /// and 5 gets "D1[3], D2[5]", where D1 and D2 stand for the dates; format(qty, 0) rounds
        /// the quantity to no decimals. Nothing happens when m_dt_RsSale is null or empty or when
        /// no expiry rows come back.
        /// </summary>
        private void SetExpriation_date_sale(string _sWHERE)
        {
            string sql = string.Empty;
            DataTable dtExp = null;

            // 유효일자 관련 처리
            if (this.m_dt_RsSale != null && this.m_dt_RsSale.Rows.Count > 0)
            {
                sql += " select e.midx, e.seq, group_concat(e.expriation_date, '[', format(e.qty, 0), ']' separator ', ') AS exp_dt ";
                sql += " FROM";
                sql += " (((sale_m as a ";
                sql += " INNER JOIN sale_d AS b ON a.midx=b.midx) ";
                sql += " INNER JOIN sale_d_expriation AS e ON (b.midx = e.midx) AND (b.seq = e.seq)) ";
                sql += " INNER JOIN customers AS c ON a.ccode = c.code) ";
                // _sWHERE is appended right after the joins, so it must be empty or start with
                // WHERE, and it may use the aliases a, b, c and e.
                sql += _sWHERE;
                sql += " group by e.midx, e.seq";

                dtExp = GVar.Db.GetDataTable(sql);

                if (dtExp != null && dtExp.Rows.Count > 0)
                {
                    // Step 1: Dictionary 준비
                    Dictionary<ExpKey, List<DataRow>> rsSaleMap = new Dictionary<ExpKey, List<DataRow>>();

                    // Step 2: RS_SALE의 모든 행을 Dictionary에 저장
                    foreach (DataRow rsSaleRow in this.m_dt_RsSale.Rows)
                    {
                        // One pass puts the report rows into buckets by (midx, seq), so each
                        // expiry row is matched by lookup instead of a scan. A list is kept
                        // because several report rows can share a key. The (int) casts require
                        // midx and seq to come back as Int32; any other boxed type throws
                        // InvalidCastException.
                        ExpKey key = new ExpKey((int)rsSaleRow["midx"], (int)rsSaleRow["seq"]);
                        if (!rsSaleMap.ContainsKey(key))
                        {
                            rsSaleMap[key] = new List<DataRow>();
                        }
                        rsSaleMap[key].Add(rsSaleRow);
                    }

                    // Step 3: dtExp의 행을 기반으로 업데이트 수행
                    foreach (DataRow expRow in dtExp.Rows)
                    {
                        ExpKey key = new ExpKey((int)expRow["midx"], (int)expRow["seq"]);

                        // Expiry groups with no matching report row are ignored, and report rows
                        // with no expiry group keep their current value.
                        if (rsSaleMap.TryGetValue(key, out List<DataRow> matchedRows))
                        {
                            foreach (DataRow matchedRow in matchedRows)
                            {
                                matchedRow["expriation_date"] = expRow["exp_dt"].ToString();
                            }
                        }
                    }

                    // Step 4: 변경사항 확정
                    this.m_dt_RsSale.AcceptChanges();
                }
            }
        }
        #endregion

        #region Refresh_Sheet_4_RsRecv
        /// <summary>
        /// Loads the receipts (sale mode) or payments (purchase mode) in m_TableName2 into
        /// m_dt_RsRecv. Monthly mode (cmbGroupBy index 3) gives one row per customer, month and
        /// payment type; the other modes give one row per receipt. Every row gets transnum 9999999
        /// and data_type 1, and the many constant columns (null midx, '' pcode and so on) fill
        /// columns for which a receipt row has no value.
        /// </summary>
        private void Refresh_Sheet_4_RsRecv(string _sWHERE)
        {
            string sql = string.Empty; string sDealName = string.Empty;
            string gTable = string.Empty;

            // gTable adds one extra opening parenthesis for each optional join that ends with ')',
            // which are the constrt join and the sd join. The eleven fixed '(' in the FROM clause
            // pair with the eleven joins that are always present, so adding or removing a
            // parenthesized join needs a matching change here.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                gTable += "(";
            }
            if (cmbCharge.SelectedIndex == 2 && this.fbEmployees.Code != string.Empty) gTable += "(";          

            if (this.m_BizMode == BizMode.SALE)
            {
                sDealName = Properties.Resources.Str00803; //"수금일자";
            }
            else
            {
                sDealName = Properties.Resources.Str00804; //"지급일자";
            }

            sql = " SELECT 9999999 as transnum, a.ccode AS code, null AS balance, c.comp_name, c.comp_alias, c.telno, c.hpno, c.faxno, c.ceo_name, CONCAT(c.zipcode, ' ', c.addr_m, ' ', c.addr_d) AS address, 1 AS data_type";
            sql += ", c.code2 AS ccode2";
            // Index 0 keeps the row-level keys submemo, dealidx and nidx. Indexes 2 and 3 share
            // one branch and differ only in the dealdate format, whether remarks are blanked and
            // whether pnorm is filled.
            switch (this.cmbGroupBy.SelectedIndex)
            {
                case 0:
                    if (this.isChecked[5]) //거래처원장_입금기준보기
                    {
                        sql += ", DATE_FORMAT(a.dealdate, '%Y-%m-%d') AS dealdate_recv";
                        // The receipt's own date goes to dealdate_recv. dealdate takes the linked
                        // document's date from d when dealidx is set, so a receipt without dealidx
                        // keeps its own date and shows the literal '미수입금' as dealnum.
                        sql += ", IF(ISNULL(a.dealidx), DATE_FORMAT(a.dealdate, '%Y-%m-%d'), DATE_FORMAT(d.dealdate, '%Y-%m-%d')) AS dealdate";
                        sql += ", IFNULL(d.dealnum, '미수입금') AS dealnum";
                    }
                    else
                    {
                        sql += ", DATE_FORMAT(a.dealdate, '%Y-%m-%d') AS dealdate, IFNULL(d.dealnum, ' ') AS dealnum";
                    }


                    sql += ", a.remarks, CONCAT('" + sDealName + "','(', b.name, ')') AS pname";
                    // bool.Parse throws unless the stored setting is "True" or "False" in any
                    // letter case. When it is true, pnorm drops the label text and the account
                    // number. The CASE chooses text by dealtype: 0 uses submemo, 1 the card name
                    // and number, 2 the bank alias and account, and any other value the bill note
                    // details.
                    if (bool.Parse(this.m_cfgForm.GetValue("매입_매출처원장_결제정보명칭생략", "False")))
                    {
                        sql += ", CASE a.dealtype WHEN 0 THEN a.submemo WHEN 1 THEN CONCAT(cc.name,'(',cc.cardnumber,')') WHEN 2 THEN CONCAT(bb_b.bankalias,', ',bb.name) ELSE CONCAT(b.name,', ', c.comp_alias,', ',bi.expiredate) END AS pnorm";
                    }
                    else
                    {
                        sql += ", CASE a.dealtype WHEN 0 THEN a.submemo WHEN 1 THEN CONCAT('카드명 : ',cc.name,'(',cc.cardnumber,')') WHEN 2 THEN CONCAT('은행사 : ',bb_b.bankalias,', 계좌명 : ',bb.name, '(', bb.acntnumber, ')') ELSE CONCAT(b.name,', ', c.comp_alias,', 만기일자 : ',bi.expiredate) END AS pnorm";
                    }
                    sql += ", '' AS unit, null AS midx, null AS seq, null AS taxno, null AS color, '' AS color_name";
                    sql += ", a.submemo, a.dealidx, a.nidx";

                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        sql += ", IFNULL(a.gcode, 0) AS const_code, IFNULL(t.const_name, '') AS const_name, 1 AS ord";
                        sql += ", t.cust_charge_name, t.hpno as constrt_hpno";
                    }
                    break; //일자별
                case 1:
                    sql += ", DATE_FORMAT(a.dealdate, '%Y-%m-%d') AS dealdate";
                    sql += ", '' AS dealnum, a.remarks, CONCAT('" + sDealName + "','(', b.name, ')') AS pname";
                    if (bool.Parse(this.m_cfgForm.GetValue("매입_매출처원장_결제정보명칭생략", "False")))
                    {
                        sql += ", CASE a.dealtype WHEN 0 THEN a.submemo WHEN 1 THEN CONCAT(cc.name,'(',cc.cardnumber,')') WHEN 2 THEN CONCAT(bb_b.bankalias,', ',bb.name) ELSE CONCAT(b.name,', ', c.comp_alias,', ',bi.expiredate) END AS pnorm";
                    }
                    else
                    {
                        sql += ", CASE a.dealtype WHEN 0 THEN a.submemo WHEN 1 THEN CONCAT('카드명 : ',cc.name,'(',cc.cardnumber,')') WHEN 2 THEN CONCAT('은행사 : ',bb_b.bankalias,', 계좌명 : ',bb.name, '(', bb.acntnumber, ')') ELSE CONCAT(b.name,', ', c.comp_alias,', 만기일자 : ',bi.expiredate) END AS pnorm";
                    }
                    sql += ", '' AS unit, null AS midx, null AS seq, null AS taxno, '' AS color, '' AS color_name";
                    sql += ", '' as submemo, null AS dealidx";

                    if (this.cmbGroupBy.SelectedIndex == 3)
                    {
                        sql += ", max(a.nidx) AS nidx";
                    }
                    else
                    {
                        sql += " , a.nidx as nidx";
                    }
                    break; //입금별
                case 2:
                case 3:
                    if (this.cmbGroupBy.SelectedIndex == 3)
                    {
                        sql += ", DATE_FORMAT(a.dealdate, '%Y-%m') AS dealdate"; //월별
                    }
                    else
                    {
                        sql += ", DATE_FORMAT(a.dealdate, '%Y-%m-%d') AS dealdate"; //입금방식별
                    }

                    if (this.cmbGroupBy.SelectedIndex == 3)
                    {
                        sql += ", '' AS dealnum, '' AS remarks, CONCAT('" + sDealName + "','(', b.name, ')') AS pname";
                    }
                    else
                    {
                        sql += ", '' AS dealnum, a.remarks, CONCAT('" + sDealName + "','(', b.name, ')') AS pname";
                    }

                    if (this.cmbGroupBy.SelectedIndex == 2)
                    {
                        if (bool.Parse(this.m_cfgForm.GetValue("매입_매출처원장_결제정보명칭생략", "False")))
                        {
                            sql += ", CASE a.dealtype WHEN 0 THEN a.submemo WHEN 1 THEN CONCAT(cc.name,'(',cc.cardnumber,')') WHEN 2 THEN CONCAT(bb_b.bankalias,', ',bb.name) ELSE CONCAT(b.name,', ', c.comp_alias,', ',bi.expiredate) END AS pnorm";
                        }
                        else
                        {
                            sql += ", CASE a.dealtype WHEN 0 THEN a.submemo WHEN 1 THEN CONCAT('카드명 : ',cc.name,'(',cc.cardnumber,')') WHEN 2 THEN CONCAT('은행사 : ',bb_b.bankalias,', 계좌명 : ',bb.name, '(', bb.acntnumber, ')') ELSE CONCAT(b.name,', ', c.comp_alias,', 만기일자 : ',bi.expiredate) END AS pnorm";
                        }
                    }
                    else
                    {
                        sql += ", '' AS pnorm";
                    }

                    sql += ", null AS unit";
                    sql += ", null AS midx, null AS seq, null AS taxno, '' AS color, '' AS color_name";
                    sql += ", '' as submemo, null AS dealidx";

                    if (this.cmbGroupBy.SelectedIndex == 3)
                    {
                        sql += ", max(a.nidx) AS nidx";
                    }
                    else
                    {
                        sql += " , a.nidx as nidx";

                    }
                    break; //월별
            }

            // For index 0 these project columns were added inside the switch, so every grouping
            // gets them exactly once when AddonProjectManage is on.
            if (GVar.ConfigDB.AddonProjectManage && this.cmbGroupBy.SelectedIndex != 0)
            {
                sql += ", IFNULL(a.gcode, 0) AS const_code, IFNULL(t.const_name, '') AS const_name, 1 AS ord";
                sql += ", t.cust_charge_name, t.hpno as constrt_hpno";
            }


            // dealdate_month is left out when isChecked[1] is set. With the isChecked[5] view in
            // date grouping, it follows the same linked-document date as dealdate.
            if (!this.isChecked[1])
            {
                if (this.isChecked[5] && this.cmbGroupBy.SelectedIndex == 0) //거래처원장_입금기준보기
                {
                    sql += ", IF(ISNULL(a.dealidx), DATE_FORMAT(a.dealdate, '%Y-%m'), DATE_FORMAT(d.dealdate, '%Y-%m')) AS dealdate_month";
                }
                else
                {
                    sql += ", DATE_FORMAT(a.dealdate, '%Y-%m') AS dealdate_month";
                }
            }
            
            sql += ", '' AS pcode, '' AS code1, '' AS code2, '' AS pce_bcode1";
            sql += ", '' AS sname";

            if (GVar.ConfigDB.AddonWms)
            {
                sql += ", '' AS rname";
                sql += ", '' AS rcname";
            }

            // taxno_yn is 'O' when a.taxno is set and '' otherwise.
            sql += " , IF(a.taxno is null, '', 'O') AS taxno_yn ";
            sql += ", '' AS remarks_m";

            sql += ", '' AS maker_name";

            // Adding 0 to '0' makes MySQL return a number instead of a string.
            sql += ", '0' + 0 AS prod_wt";

            sql += ", em.name AS charge_name";
            sql += ", c.email AS cust_email";

            sql += ", c.user_define1 AS user_define1, c.user_define2 AS user_define2";
            sql += ", c.user_define3, c.user_define4, c.user_define5";
            sql += ", c.user_define6, c.user_define7, c.user_define8";

            sql += ", c.code1 AS comp_code";
            sql += ",  c.comp_sn";

            // Monthly mode aggregates the money columns with SUM to match the GROUP BY added below
            // and blanks the audit columns. The other modes show each receipt's own values.
            if (this.cmbGroupBy.SelectedIndex == 3)
            {
                sql += ", null AS price";
                if (GVar.ConfigDB.AddonBoxPrice) sql += ", null AS box_price";
                sql += ", null AS pricetype";       // 이 부분만 Null 값
                sql += ", null AS qty, null AS sup_amt, null AS vat, null AS dc, null AS tot_amt";
                sql += ", null AS box_qty, null AS bowl_qty, null AS pce_qty";

                if (GVar.ConfigDB.AddonTaxRefund)
                {
                    sql += ", SUM(a.dc) AS dc_1, SUM(a.amount) AS amount";
                    // sumval adds dc, amount and usepoint, plus the tax refund unless refund_type
                    // is 0. Example: dc 1,000, amount 50,000, usepoint 0 and taxRefund 2,000 give
                    // 53,000 with refund_type 1 and 51,000 with refund_type 0. With no
                    // taxrefunddata match, refund_type is NULL, the CASE falls to ELSE and the
                    // refund is added.
                    sql += ", SUM(a.dc) + SUM(a.amount) + SUM(a.usepoint)";
                    sql += " + SUM(CASE WHEN tr.refund_type = 0 THEN 0 ELSE IFNULL(a.taxRefund, 0) END) AS sumval";
                    sql += ", SUM(a.usepoint) AS usepoint";
                }
                else
                {
                    sql += ", SUM(a.dc) AS dc_1, SUM(a.amount) AS amount, SUM(a.dc) + SUM(a.amount) + SUM(a.usepoint) AS sumval, SUM(a.usepoint) AS usepoint";
                }

                sql += ", null AS data_created, null AS data_updated";
                sql += ", null AS data_creator, null AS data_updater";
            }
            else
            {
                sql += ", null AS price";
                if (GVar.ConfigDB.AddonBoxPrice) sql += ", null AS box_price";
                sql += ", null AS pricetype";       // 이 부분만 Null 값
                sql += ", null AS qty, null AS sup_amt, null AS vat, null AS dc, null AS tot_amt";
                sql += ", null AS box_qty, null AS bowl_qty, null AS pce_qty";
                sql += ", a.dc AS dc_1, a.amount";
                if (GVar.ConfigDB.AddonTaxRefund)
                {
                    // This is the same refund rule applied per receipt: only refund_type 0 leaves
                    // the refund out, and a missing taxrefunddata row adds IFNULL(taxRefund, 0).
                    sql += ", CASE WHEN tr.refund_type = 0 THEN a.dc + a.amount + a.usepoint ELSE a.dc + a.amount + a.usepoint + IFNULL(a.taxRefund, 0) END AS sumval";
                }
                else
                {
                    sql += ", a.dc + a.amount + a.usepoint AS sumval";
                }
                sql += ", a.usepoint"; // 환출금
                sql += ", DATE_FORMAT(a.data_created, '%Y-%m-%d %T') AS data_created, DATE_FORMAT(a.data_updated, '%Y-%m-%d %T') AS data_updated";
                sql += ", a.data_creator, a.data_updater";
            }

            sql += ", null AS remainAmount";
            sql += ", cct.name AS cust_cate_name, cct2.name AS cust_cate2_name, cct3.name AS cust_cate3_name";

            // officename and the offices join below are added under the same condition, so the
            // select never refers to alias of without its join.
            if (this.m_bUniqueYn && this.cmbGroupBy.SelectedIndex == 0) //거래처원장_입금기준보기
            {
                sql += ", CONCAT('(', a.ocode, ')', of.comp_name) AS officename ";
            }

            if (GVar.ConfigDB.AddonTaxRefund)
            {
                if (this.cmbGroupBy.SelectedIndex == 3) // 월별인 경우 
                {
                    // The monthly sum already counts refund_type 0 refunds as zero, so refund_type
                    // is fixed at 1 for the aggregated row.
                    sql += ", SUM(CASE WHEN tr.refund_type = 0 THEN 0 ELSE IFNULL(a.taxRefund, 0) END) AS taxRefund, 1 AS refund_type";
                }
                else // 일자별
                {
                    sql += ", IFNULL(a.taxRefund, 0) AS taxRefund, tr.refund_type";
                }
            }

            // query
            sql += " FROM " + gTable + "(((((((((((" + this.m_TableName2 + " AS a";
            // b gives the payment-method name for dealtype from category 6 of code_dictionary;
            // because it is an INNER JOIN, a receipt whose dealtype has no entry is dropped.
            sql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS b ON (a.dealtype = b.code AND b.cate_code = 6" + GMod.GetTransWhr("b") + "))";
            sql += " INNER JOIN customers AS c ON a.ccode = c.code)";
            sql += " INNER JOIN employees AS em ON a.charge_code = em.code)";

            if (this.m_bUniqueYn && this.cmbGroupBy.SelectedIndex == 0) //거래처원장_입금기준보기
            {
                sql += " INNER JOIN offices AS of ON a.ocode = of.code ";
            }

            // d is the document header in m_TableName_M named by dealidx. The LEFT JOIN keeps
            // receipts with no linked document, whose d columns are then NULL.
            sql += " LEFT JOIN " + this.m_TableName_M + " AS d ON a.dealidx = d.midx)";
            // sd lists the distinct (midx, charge_code) pairs of each document's lines. A receipt
            // can match several of them, and the charge filter added to _sWHERE below keeps only
            // the row for the chosen employee.
            if (cmbCharge.SelectedIndex == 2 && this.fbEmployees.Code != string.Empty) sql += " LEFT JOIN (SELECT DISTINCT midx, charge_code FROM " + this.m_TableName_D + ") AS sd ON d.midx = sd.midx)";
            // With AddonProjectManage, this INNER JOIN drops receipts whose gcode has no constrt
            // row.
            if (GVar.ConfigDB.AddonProjectManage) sql += " INNER JOIN constrt AS t ON (a.gcode = t.code))"; //고!현장  manage
            sql += " LEFT JOIN billnote bi ON a.billnote_code = bi.code)";
            sql += " LEFT JOIN credit_card cc ON a.card_code = cc.nidx)";
            sql += " LEFT JOIN bankbook bb ON a.bankbook_code = bb.nidx)";
            sql += " LEFT JOIN bank bb_b ON bb.bankcode = bb_b.code)";
            // All three customer category joins are INNER, so a customer missing any category row
            // loses all its receipts from the result.
            sql += " INNER JOIN customer_category AS cct ON (c.cust_cate_code = cct.code))";
            sql += " INNER JOIN customer_category2 AS cct2 ON (c.cust_cate2_code = cct2.code))";
            sql += " INNER JOIN customer_category3 AS cct3 ON (c.cust_cate3_code = cct3.code))";
            if (GVar.ConfigDB.AddonTaxRefund)
            {
                sql += " LEFT JOIN taxrefunddata AS tr ON a.taxRefund_Key = tr.midx";
            }

            // query
            sql += " WHERE 1=1";
            // The date range applies only when cmbType is above 0; index 0 loads receipts of every
            // date.
            if (this.cmbType.SelectedIndex > 0) sql += string.Format(" AND a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);

            // The charge filter goes into the local _sWHERE and is added only under the same
            // condition that added the sd join.
            if (this.cmbCharge.SelectedIndex == 2 && this.fbEmployees.Code != string.Empty) _sWHERE += " AND sd.charge_code = " + this.fbEmployees.Code;

            sql += _sWHERE;

            if (GVar.ConfigDB.AddonProjectManage && this.fbProject.Code != string.Empty)
            {
                // ResultMutiCode is appended right after a.gcode, so it must be a complete
                // comparison; without it the single Code is compared.
                if (!string.IsNullOrEmpty(fbProject.ResultMutiCode))
                    sql += " AND a.gcode " + fbProject.ResultMutiCode;
                else
                    sql += " AND a.gcode = " + this.fbProject.Code;

            }

            // Unless m_bShaerView is set, receipts are limited to one office: m_iOcode with
            // AddonMarsaYn, otherwise the login user's office.
            if (!m_bShaerView)
            {
                if (GVar.ConfigDB.AddonMarsaYn)
                    sql += string.Format(" AND a.ocode = {0}", this.m_iOcode);
                else
                    sql += string.Format(" AND a.ocode = {0}", GVar.LoginUser.OfficeCode);
            }

            if (this.txtRemarksSearch.Text != string.Empty) //잔기사항
            {
                // Backslashes and single quotes are doubled before the text goes inside the quoted
                // LIKE pattern. In monthly mode remarks are always '', so the test runs against an
                // empty literal, and any non-empty search returns no monthly rows.
                string sRemarks = this.txtRemarksSearch.Text.Replace("\\", "\\\\").Replace("'", "''");
                if (this.cmbGroupBy.SelectedIndex == 3)
                {
                    sql += " AND '' LIKE '%" + sRemarks + "%'";
                }
                else
                {
                    sql += " AND a.remarks LIKE '%" + sRemarks + "%'";
                }
            }

            // GROUP BY is added only in monthly mode. Customer, month, dealtype and a.taxno are
            // keys, so each payment method and each linked tax number gets its own monthly row,
            // together with the customer, category, employee and site columns selected above.
            if (this.cmbGroupBy.SelectedIndex == 3)
            {
                string targetField = "a.dealdate";

                if (this.cmbGroupBy.SelectedIndex == 3)
                    targetField = "DATE_FORMAT(a.dealdate, '%Y-%m')";

                sql += " GROUP BY a.ccode, " + targetField;
                sql += ", a.dealtype, c.comp_name, c.comp_alias, c.telno, c.hpno, c.faxno, c.ceo_name, c.zipcode, c.addr_m, c.addr_d";
                sql += ", c.code2";

                if (this.cmbGroupBy.SelectedIndex == 1) //일자별
                {
                    sql += ", a.remarks";
                }

                sql += ", b.name";

                if (GVar.ConfigDB.AddonProjectManage)
                {
                    sql += ", a.gcode, t.const_name";
                    sql += ", t.cust_charge_name, t.hpno";
                }

                sql += ", em.name";
                sql += ", c.email";

                sql += ", c.user_define1, c.user_define2";
                sql += ", c.user_define3, c.user_define4, c.user_define5, c.user_define6, c.user_define7, c.user_define8 ";

                sql += ", c.code1";
                sql += ", cct.name, cct2.name, cct3.name";
                sql += ", a.taxno";
                sql += ",  c.comp_sn";

                if (this.m_bUniqueYn && this.cmbGroupBy.SelectedIndex == 0) //거래처원장_입금기준보기
                {
                    sql += ", of.comp_name ";
                }
            }

            // m_dt_RsRecv is replaced by whatever GetDataTable returns.
            this.m_dt_RsRecv = GVar.Db.GetDataTable(sql);
        }
        #endregion

        #region Refresh_Sheet2
        private void Refresh_Sheet2(string _sWHERE, string _sDateTo, string _sDateFrom, string sCcodeTot = "")
        {
            string sql = string.Empty; string gTable = string.Empty; string _sYyyyyMM = string.Empty;

            if (cmbType.SelectedIndex > 0)
            {
                // GetLastBeginMonth returns a date string. With '-' removed, its first six
                // characters have the form yyyyMM and pick the customer_begin_balance month. With
                // cmbType 0, '000000' is used instead.
                _sYyyyyMM = CallaVel.DbObject.Options.GetLastBeginMonth(GVar.Db, this.dtpDate.SelectedDate1).Replace("-", "").Substring(0, 6);
            }
            else
            {
                _sYyyyyMM = "000000";
            }

            // A from-date with month 00 is turned into the first day of year 0000, so the string
            // compares as a valid date.
            _sDateFrom = _sDateFrom == "0000-00-01" ? "0000-01-01" : _sDateFrom;

            // The sale_tax_m join for cmbType 2 closes with ')', so one opening parenthesis is
            // added for it.
            if (cmbType.SelectedIndex == 2) gTable += "(";

            sql = " SELECT a.code, SUM(ROUND(a.sumtot,4)) AS sumtot FROM (";

            // When a project is chosen, each customer's opening part is 0.0; otherwise it comes
            // from the balance column named by m_sFieldName.
            if (GVar.ConfigDB.AddonProjectManage && this.fbProject.Code != string.Empty)
            {
                sql += " SELECT c.code, '0.0' + 0.0 as sumtot";
            }
            else
            {
                sql += " SELECT c.code, b." + this.m_sFieldName + " as sumtot";
            }
            sql += " FROM customers AS c";
            sql += " INNER JOIN customer_begin_balance AS b on (c.code = b.ccode)";
            // Because of the INNER JOIN, only customers with a begin-balance row for that month
            // appear in this part.
            sql += " WHERE b.yyyymm = " + _sYyyyyMM;

            // A multi-selection in fbCustomersBuy takes priority. Without one, a single code is
            // used, or else all customers of the office or shared ones, with biztype 2 or this
            // BizMode, and hidden ones are left out unless isChecked[11] is set. sCcodeTot is
            // appended here only when there is no multi-selection.
            if (this.fbCustomersBuy.ResultMutiCode == "" || this.fbCustomersBuy.ResultMutiCode == null)
            {
                if (!this.fbCustomersBuy.Code.Equals(string.Empty) && this.fbCustomersBuy.Code != null)
                {
                    sql += string.Format(" AND c.code = {0}", this.fbCustomersBuy.Code);
                }
                else
                {
                    if (GVar.ConfigDB.AddonMarsaYn)
                    {
                        sql += string.Format(" AND (c.ocode = {0} OR c.custshare = true)", this.m_iOcode);
                    }
                    else
                    {
                        sql += string.Format(" AND (c.ocode = {0} OR c.custshare = true)", GVar.LoginUser.OfficeCode);
                    }
                    sql += " AND (c.biztype = 2";
                    sql += " OR c.biztype = " + ((int)this.m_BizMode).ToString() + ")";
                    if (!this.isChecked[11]) //CheckShowAll
                    {
                        sql += " AND c.hidden = 0";
                    }
                }
                if (!string.IsNullOrEmpty(sCcodeTot))
                {
                    sql += sCcodeTot;
                }
            }
            else
            {
                sql += string.Format(" AND c.code {0}", this.fbCustomersBuy.ResultMutiCode);
            }

            // Each category combo with a selection adds the ready-made comparison that
            // GetComboBoxEditString returns for it.
            if (this.cmbCustomerCategory.SelectedItems.Count > 0)
            {
                sql += string.Format(" AND c.cust_cate_code {0}", J3Main.Modules.FillComboBoxUtil.GetComboBoxEditString(this.cmbCustomerCategory, false));
            }

            if (this.cmbCustomerCategory2.SelectedItems.Count > 0)
            {
                sql += string.Format(" AND c.cust_cate2_code {0}", J3Main.Modules.FillComboBoxUtil.GetComboBoxEditString(this.cmbCustomerCategory2, false));
            }

            if (this.cmbCustomerCategory3.SelectedItems.Count > 0)
            {
                sql += string.Format(" AND c.cust_cate3_code {0}", J3Main.Modules.FillComboBoxUtil.GetComboBoxEditString(this.cmbCustomerCategory3, false));
            }

            // Charge index 0 filters the customer's charge_code and index 1 its charge_code2.
            // Index 2 is applied to document lines in the second part instead.
            switch (this.cmbCharge.SelectedIndex)
            {
                case 0:
                    if (this.fbEmployees.Code != string.Empty)
                    {
                        sql += " AND c.charge_code = " + this.fbEmployees.Code;
                    }
                    break;

                case 1:
                    if (this.fbEmployees.Code != string.Empty)
                    {
                        sql += " AND c.charge_code2 = " + this.fbEmployees.Code;
                    }
                    break;
            }

            // 담당자 권한 처리
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                // Without the permission to see all customers, the user sees only customers in
                // their charge: with AddonMarsaYn through charge_code alone, otherwise through
                // either charge code.
                if (!GVar.Auth.IsEnabledTotalCustomerYn)
                {
                    sql += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }
            else
            {
                if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true))
                {
                    sql += string.Format(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                    sql += string.Format(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
                }
            }

            sql += " UNION ALL";

            sql += " SELECT a.ccode AS code, SUM(b.tot_amt) AS sumtot";
            sql += " FROM " + gTable + "((" + this.m_TableName_M + " AS a";
            sql += " INNER JOIN " + this.m_TableName_D + " AS b ON a.midx = b.midx)";
            sql += " INNER JOIN customers AS c ON a.ccode = c.code)";

            if (cmbType.SelectedIndex == 2) sql += " INNER JOIN sale_tax_m AS d ON d.ccode = c.code AND d.midx = b.taxno)";

            sql += " WHERE ";
            // With cmbType 0, the upper bound is forced to the same year-0000 value, which also
            // bounds the receipt part below.
            _sDateTo = (cmbType.SelectedIndex == 0) ? "0000-01-01" : _sDateTo;
            // cmbType 2 filters the line part by the tax invoice writedate instead of the
            // document's dealdate.
            sql += (cmbType.SelectedIndex == 2) ? " d.writedate" : " a.dealdate";
            sql += " >= '" + _sDateFrom + "'";
            sql += (cmbType.SelectedIndex == 2) ? " AND d.writedate" : " AND a.dealdate";
            sql += " <= '" + _sDateTo + "'";

            if (this.isChecked[12] && this.m_BizMode == BizMode.SALE) //거래처원장_출고가있는것만보기
            {
                sql += " AND a.receipt_yn = true";
            }

            if (cmbType.SelectedIndex == 1 || cmbType.SelectedIndex == 0)
            {
                // isChecked[13] keeps only lines with a tax number, and only for cmbType 0 and 1.
                // With cmbType 2, the INNER JOIN on d.midx = b.taxno already requires one.
                if (this.isChecked[13]) // CheckOnlyTax
                {
                    sql += " AND b.taxno IS NOT NULL";
                }
            }

            sql += _sWHERE;

            if (!string.IsNullOrEmpty(sCcodeTot))
            {
                sql += sCcodeTot;
            }

            if (this.cmbCharge.SelectedIndex == 2 && this.fbEmployees.Code != string.Empty)
            {
                sql += " AND b.charge_code = " + this.fbEmployees.Code;
            }

            // A chosen project filters lines by b.gcode whether or not AddonProjectManage is on.
            if (this.fbProject.Code != string.Empty)
            {
                sql += " AND b.gcode = " + this.fbProject.Code;
            }

            if (!m_bShaerView)
            {
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    sql += string.Format(" AND a.ocode = {0}", this.m_iOcode);
                }
                else
                {
                    sql += string.Format(" AND a.ocode = {0}", GVar.LoginUser.OfficeCode);
                }
            }

            sql += " GROUP BY a.ccode";

            sql += " UNION ALL";

            // Receipts are totaled with the same sumval rule as the receipt sheet and multiplied
            // by -1, so the outer SUM subtracts them.
            if (GVar.ConfigDB.AddonTaxRefund && this.m_BizMode == BizMode.SALE)
            {
                sql += " SELECT a.ccode AS code";
                sql += ", SUM(a.amount + a.dc + a.usepoint + CASE WHEN tr.refund_type = 0 THEN 0 ELSE IFNULL(a.taxRefund, 0) END) * -1 AS sumtot";
                sql += " FROM " + this.m_TableName2 + " AS a";
                sql += " INNER JOIN customers AS c ON a.ccode = c.code";
                sql += " LEFT JOIN taxrefunddata AS tr ON a.taxRefund_Key = tr.midx";
            }
            else
            {
                sql += " SELECT a.ccode AS code, SUM(a.amount + a.dc + a.usepoint) * -1 AS sumtot";
                sql += " FROM " + this.m_TableName2 + " AS a";
                sql += " INNER JOIN customers AS c ON a.ccode = c.code";
            }

            // Receipts always filter on dealdate, even when cmbType 2 makes the line part use
            // writedate.
            sql += " WHERE a.dealdate >= '" + _sDateFrom + "' AND a.dealdate <= '" + _sDateTo + "'";

            sql += _sWHERE;

            if (this.fbProject.Code != string.Empty)
            {
                sql += " AND a.gcode = " + this.fbProject.Code;
            }

            if (!m_bShaerView)
            {
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    sql += string.Format(" AND a.ocode = {0}", this.m_iOcode);
                }
                else
                {
                    sql += string.Format(" AND a.ocode = {0}", GVar.LoginUser.OfficeCode);
                }
            }

            if (!string.IsNullOrEmpty(sCcodeTot))
            {
                sql += sCcodeTot;
            }

            sql += " GROUP BY a.ccode";
            sql += " ORDER BY code";

            // The three parts are wrapped as alias a and regrouped by code, so a customer found in
            // several parts ends up with one row.
            sql += ") AS a GROUP BY a.code";

            // On a query error, the exception goes to ExceptionCommon and the method returns,
            // leaving m_dtTable2 as it was.
            try
            {
                m_dtTable2 = GVar.Db.GetDataTable(sql);
            }
            catch (System.Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
                return;
            }

            // Only an empty result closes m_WaitWin here; when there are rows, the wait window
            // stays open.
            if (this.m_dtTable2.Rows.Count == 0)
            {
                this.m_WaitWin.Close();
            }
        }
        #endregion

        #region Event

        /// <summary>
        /// Clears the grid after every product search, whether it succeeded or not.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            this.dataGrid1.ItemsSource = null;
        }

        /// <summary>
        /// Switches fbProduct between three finder parameter types, checking two PC settings in
        /// priority order and falling back to the general finder. The current Params is recognised
        /// by its ToString, which these checks expect to be the full nested type name. It is
        /// replaced only when it is one of the other two types, so a Params already of the wanted
        /// type keeps its settings. Every replacement allows multi-select and hides the
        /// multi-quantity view. bool.Parse throws on a setting other than True or False.
        /// </summary>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // 코파스상품찾기창호출
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False") ))
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductDalvazoFindWindow.Params p1 = new ProductDalvazoFindWindow.Params("");
                    p1.IsAllowMultiSelect = true;
                    p1.IsMultiQtyView = false;

                    fbProduct.Parms = p1;
                }
            }
            // 약식상품찾기창호출여부
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductInformalFindWindow.Params p1 = new ProductInformalFindWindow.Params("");
                    p1.IsAllowMultiSelect = true;
                    p1.IsMultiQtyView = false;

                    fbProduct.Parms = p1;
                }
            }
            // 일반상품찾기창
            else
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductFindWindow.Params p1 = new ProductFindWindow.Params("");
                    p1.IsAllowMultiSelect = true;
                    p1.IsMultiQtyView = false;

                    fbProduct.Parms = p1;
                }
            }
        }
        #endregion 
    }
}
