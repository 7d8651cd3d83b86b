/*
 * Builds one large MySQL statement that returns one row per customer, or per customer and project
 * when isChecked[7] is set, with an opening balance, period deals and receipts, and a remaining
 * balance. It loads the result into m_dtTable and binds it to dataGrid1. The statement is a
 * derived table of begin-balance rows, left-joined to a chain of grouped subqueries (b, c, d, e
 * and the optional c1, recv_* and *_s joins) whose totals the inner select list combines. Form
 * controls, the isOption and isChecked flags, and the GVar.ConfigDB add-ons decide which pieces
 * are emitted. When cmbDivide has a selection, a second query spreads deal totals into monthly
 * pre_bal_N columns, and receipts are then applied oldest bucket first. Rows are then dropped by
 * the zero-balance options and given last-deal dates and delay days from further lookups, and
 * every join depends on the opening-paren prefixes counted in sDividePreTable and sDivide.
 */
using MjWpfForms;
using MjWpfForms.ZipCode;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using DevExpress.Xpf.Grid;
using Binding = System.Windows.Data.Binding;
using Brushes = System.Windows.Media.Brushes;
using Cursors = System.Windows.Input.Cursors;
using Point = System.Windows.Point;
using DevExpress.XtraReports.UI;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Input;
using System.Drawing.Imaging;
using System.Drawing;
using MjLib;
using Newtonsoft.Json;

namespace J3Main
{
    /// <summary>
    /// CustomerBalanceReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomerBalanceReportUC : MdiChildCommon
    {
        /// <summary>
        /// sDateFrom and sDateTo bound the report period and are pasted into every date window
        /// below. Every branch in this method only appends text to sField, so the SQL reads in the
        /// same order the code runs: select list, then derived table, then one LEFT JOIN per
        /// aggregate, then the outer filter and the sort. Nothing reaches the database until the
        /// whole string is assembled. Results land in the m_dtTable field, and in m_PreTable when
        /// dividing, and are bound to the grid only at the very end.
        /// </summary>
        private void RefresHSheet_MYSQL(string sDateFrom, string sDateTo)
        {
            string sWhere = string.Empty;
            string sField = string.Empty;
            string sSQL = string.Empty;
            // sDivide collects one opening paren per optional INNER JOIN that every aggregate
            // subquery may add: one per selected customer-category combo and one for the
            // office-hierarchy add-on. sDividePreTable collects one per optional outer LEFT JOIN
            // onto the derived table a, so each such join can close its own bracket with a
            // trailing ')'.
            string sDivide = string.Empty, sDividePreTable = string.Empty;

            // The dialog stays open while the queries run. Every exit path below (an exception, an
            // empty result, or the normal end) closes it, so any new early return must also call
            // xWait.Close.
            WaitDialog xWait = new WaitDialog(this.Owner, Properties.Resources.Str04546);

            #region 기본 필드
            // This outer layer only wraps the inner select, which is aliased a again near the end.
            // The wrapping lets cur_bal and the Weblink WHERE refer to computed aliases such as
            // remainamount, recv and tot_amt, which a single-level query could not filter on.
            sField = " SELECT a.*";

            // cur_bal exists only in SALE mode, where both remainamount and remainamount_sale are
            // selected. For a customer whose biztype equals BOTH it is remainamount_sale minus
            // remainamount, for example 800 - 500 = 300. It is 0 for every other customer.
            if (m_BizMode == BizMode.SALE)
                sField += ", if(a.biztype = " + ((int)BizMode.BOTH).ToString() + ",(a.remainamount_sale - a.remainamount), 0) AS cur_bal";

            // From here to the ') AS a' near the end is the inner select. Its columns come from
            // the begin-balance derived table (also called a) and from the aggregate joins added
            // after it.
            sField += " FROM (";
            // delay_day starts at 0 and is overwritten after the query from the latest receipt or
            // deal date. charge_name is the employee name selected in the begin-balance layer.
            sField += " SELECT a.code, a.code1, a.comp_name, a.comp_alias, a.telno, a.hpno, a.faxno, 0 AS delay_day, a.ceo_name, a.comp_sn, a.address, a.remarks, a.name as charge_name";
            sField += ", a.charge2 AS charge_name2";
            sField += ", a.code2";
            sField += ", a.settlement_day";
            if (GVar.ConfigDB.AddonWeblink)
            {
                // With Weblink, delay_day2 is also a placeholder that is filled later from the
                // latest deal date. payment_cycle codes 0 to 3 are turned into fixed Korean
                // labels, and any other value gets a catch-all label.
                sField += ", 0 AS delay_day2";
                sField += ", case when a.payment_cycle = 0 then '매일'";
                sField += " when a.payment_cycle = 1 then '매주'";
                sField += " when a.payment_cycle = 2 then '반달'";
                sField += " when a.payment_cycle = 3 then '매월' ELSE '기타' END payment_cycle";
                // limitdate comes from the cl join in the begin-balance layer: the latest
                // customer_limit date per customer, or NULL when that join is a LEFT JOIN and
                // finds no row.
                sField += ", a.limitdate";
            }
            // These user_define columns must also be selected by every begin-balance branch below.
            // Both lists grow under the same Weblink condition, so columns 9 to 16 exist on both
            // sides or on neither.
            sField += ", a.user_define1, a.user_define2, a.user_define3, a.user_define4, a.user_define5, a.user_define6, a.user_define7, a.user_define8";
            if (GVar.ConfigDB.AddonWeblink)
                sField += ", a.user_define9, a.user_define10, a.user_define11, a.user_define12, a.user_define13, a.user_define14, a.user_define15, a.user_define16";

            // pre_bal is the begin-balance column named by m_sFieldName, plus deal totals from
            // sDateFrom to sPrevSDate (b), plus receipts in a matching window (c, already
            // negative). With isOption[0] == 1, c holds only unlinked receipts. Receipts tied to a
            // deal then enter through recv_c, dated by the deal, and receipts pointing at a
            // missing deal enter through recv_f. Example: 1000 + 500 + (-300) = 1200.
            if (isOption[0] == 1)
                sField += ", ROUND(a." + m_sFieldName + " + IFNULL(b.tot_amt, 0) + IFNULL(c.tot_amt, 0) + IFNULL(recv_c.tot_amt, 0) + IFNULL(recv_f.tot_amt, 0),4) AS pre_bal";
            else
                sField += ", ROUND(a." + m_sFieldName + " + IFNULL(b.tot_amt, 0) + IFNULL(c.tot_amt, 0),4) AS pre_bal";

            // Adds one placeholder column per divide step, pre_bal_1 to pre_bal_N, where N is
            // cmbDivide.SelectedIndex. Each is 0.0 here and is filled after the query from the
            // monthly totals. Later code reaches them by building the name from an index.
            if (cmbDivide.SelectedIndex > 0)
            {
                for (int i = 1; i <= cmbDivide.SelectedIndex; i++)
                    sField += ", 0.0 AS pre_bal_" + i.ToString();
            }

            // Deal totals from join d: supply amount, VAT, discount and grand total, summed over
            // detail rows. IFNULL turns a customer with no deals into 0 rather than NULL. The
            // double.Parse calls after the query need this, because a NULL cell turns into an
            // empty string that does not parse.
            sField += ", IFNULL(d.sumamt, 0) AS sup_amt";
            sField += ", IFNULL(d.sumvat, 0) AS vat";
            sField += ", IFNULL(d.sumdc, 0) AS dc";
            sField += ", IFNULL(d.sumtot, 0) AS tot_amt";

            // recv_dc and recv come from join e (receipt discount, and amount plus points). With
            // isOption[0] == 1, the deal-linked receipts (recv_e) and the receipts pointing at a
            // missing deal (recv_h) are added back, because e then excludes every receipt that has
            // a dealidx.
            if (isOption[0] == 1)
                sField += ", ROUND(IFNULL(e.sumdc, 0) + IFNULL(recv_e.sumdc, 0) + IFNULL(recv_h.sumdc, 0),4) AS recv_dc";

            else
                sField += ", IFNULL(e.sumdc, 0) AS recv_dc";

            if (isOption[0] == 1)
                sField += ", ROUND(IFNULL(e.tot_amt, 0) + IFNULL(recv_e.tot_amt, 0) + IFNULL(recv_h.tot_amt, 0),4) AS recv";

            else
                sField += ", IFNULL(e.tot_amt, 0) AS recv";

            // remainamount starts from the same base as pre_bal. The branches below decide which
            // further terms follow and where ROUND closes.
            sField += ", ROUND(a." + m_sFieldName + " + IFNULL(b.tot_amt, 0)";

            // Full formula with linked receipts split out: base + b + c + recv_c (+ c1 + recv_g
            // when dividing) + d.sumtot - e.sumdc - recv_e.sumdc - e.tot_amt - recv_e.tot_amt +
            // recv_f - recv_h.sumdc - recv_h.tot_amt. The c-style joins store receipts already
            // negated, while the e-style joins hold positive sums. That is why the first kind is
            // added and the second subtracted.
            if (isOption[0] == 1)
            {
                sField += " + IFNULL(c.tot_amt, 0) + IFNULL(recv_c.tot_amt, 0)";

                // When dividing, c stops the day before m_sPrevFromDate. c1 and recv_g therefore
                // bring in receipts dated from m_sPrevFromDate onward. Deals from that date onward
                // are added to remainamount after the query, together with the pre_bal_N columns.
                if (cmbDivide.SelectedIndex > 0)
                {
                    sField += " + IFNULL(c1.tot_amt, 0)";
                    sField += " + IFNULL(recv_g.tot_amt, 0)";
                }

                sField += " + iFNULL(d.sumtot, 0) - IFNULL(e.sumdc, 0) - IFNULL(recv_e.sumdc, 0)";
                sField += " - IFNULL(e.tot_amt, 0) - IFNULL(recv_e.tot_amt, 0)";
                sField += " + IFNULL(recv_f.tot_amt, 0) - IFNULL(recv_h.sumdc, 0) - IFNULL(recv_h.tot_amt, 0)";
                sField += " ,4) as remainamount";
            }
            else
            {
                // Without the linked-receipt option, only c and, when dividing, c1 carry receipts
                // into the balance. Linked receipts then stay inside c and e like any other
                // receipt.
                sField += " + IFNULL(c.tot_amt, 0)";

                if (cmbDivide.SelectedIndex > 0)
                    sField += " + IFNULL(c1.tot_amt, 0)";

                // isChecked[8] leaves both e terms (receipt discount and receipt amount) out of
                // remainamount; otherwise both are subtracted. Example with b 500, c -300, d 200,
                // e discount 10 and e amount 90 on a base of 1000: 1300 without the flag, 1400
                // with it.
                if (isChecked[8])
                {
                    if (GVar.ConfigDB.AddonTaxRefund)
                        sField += " + iFNULL(d.sumtot, 0) ,4) + IFNULL(e.taxRefund2, 0) as remainamount";
                    else
                        sField += " + iFNULL(d.sumtot, 0) ,4) as remainamount";
                }
                else
                {
                    // With the tax-refund add-on, the refund_type 1 total from join e (taxRefund2)
                    // is subtracted along with the receipt discount and amount, inside the same
                    // ROUND.
                    if (GVar.ConfigDB.AddonTaxRefund)
                    {
                        sField += " + iFNULL(d.sumtot, 0) - IFNULL(e.sumdc, 0)";
                        sField += " - IFNULL(e.tot_amt, 0) - IFNULL(e.taxRefund2, 0), 4) as remainamount";
                    }
                    else
                    {
                        sField += " + iFNULL(d.sumtot, 0) - IFNULL(e.sumdc, 0)";
                        sField += " - IFNULL(e.tot_amt, 0), 4) as remainamount";
                    }
                }
            }

            // In SALE mode the balance is repeated specifically for sales. remainamount_sale
            // starts from begin_recvbl and uses the _s joins, which read sale_m, sale_d and
            // receive by name instead of the m_TableName_* fields, so cur_bal can compare the two
            // balances.
            if (m_BizMode == BizMode.SALE)
            {
                //매출
                sField += ", ROUND(a.begin_recvbl + IFNULL(b_s.tot_amt, 0)";

                // Each _s term mirrors the unsuffixed join with the same letter, computed over the
                // sales tables. A change to the remainamount formula above normally has a twin in
                // one of these two branches.
                if (isOption[0] == 1)
                {
                    sField += " + IFNULL(c_s.tot_amt, 0) + IFNULL(recv_c_s.tot_amt, 0)";

                    if (cmbDivide.SelectedIndex > 0)
                    {
                        sField += " + IFNULL(c1_s.tot_amt, 0)";
                        sField += " + IFNULL(recv_g_s.tot_amt, 0)";
                    }

                    sField += " + iFNULL(d_s.sumtot, 0) - IFNULL(e_s.sumdc, 0) - IFNULL(recv_e_s.sumdc, 0)";
                    sField += " - IFNULL(e_s.tot_amt, 0) - IFNULL(recv_e_s.tot_amt, 0)";
                    sField += " + IFNULL(recv_f_s.tot_amt, 0) - IFNULL(recv_h_s.sumdc, 0) - IFNULL(recv_h_s.tot_amt, 0)";
                    sField += " ,4) as remainamount_sale";
                }
                else
                {
                    sField += " + IFNULL(c_s.tot_amt, 0)";

                    if (cmbDivide.SelectedIndex > 0)
                        sField += " + IFNULL(c1_s.tot_amt, 0)";

                    // Same isChecked[8] rule as for remainamount: when set, e_s contributes
                    // nothing, and the sale balance is base plus deals and negative receipts only.
                    if (isChecked[8])
                    {
                        //후잔계산에서 할인 제외
                        sField += " + iFNULL(d_s.sumtot, 0) ,4) as remainamount_sale";
                    }
                    else
                    {
                        //후잔계산에서 할인 포함
                        sField += " + iFNULL(d_s.sumtot, 0) - IFNULL(e_s.sumdc, 0)";
                        sField += " - IFNULL(e_s.tot_amt, 0), 4) as remainamount_sale";
                    }
                }
            }

            //택스리펀드
            if (GVar.ConfigDB.AddonTaxRefund)
                sField += ", e.taxRefund1, e.taxRefund2";
            #endregion

            #region 테이블
            #region Divide 조인 줄임표
            // Each selected category combo, and the office-hierarchy add-on, adds one '(' to
            // sDivide. Every aggregate subquery prefixes its FROM with sDivide and later closes
            // one paren per matching INNER JOIN. The conditions here must therefore stay identical
            // to the ones that guard those joins.
            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                sDivide += "(";
            }
            if(cmbCustomerCategory2.SelectedIndex > 0)
            {
                sDivide += "(";
            }
            if(cmbCustomerCategory3.SelectedIndex > 0)
            {
                sDivide += "(";
            }
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                sDivide += " (";
            }
            // When dividing, two outer parens are reserved for the c1 and c2 joins. pre_recv
            // exposes c1's negative receipt total, which drives the monthly redistribution after
            // the query.
            if (cmbDivide.SelectedIndex > 0)
            {
                sDividePreTable += "((";
                sField += ", IFNULL(c1.tot_amt, 0) AS pre_recv";
            }
            #endregion
            #region 회사, 플젝 , 종합내역(기본테이블)
            //고객 분류
            #region 조인 문자열
            sField += " , a.cust_cate_name, a.cust_cate2_name, a.cust_cate3_name";

            //제한금액
            sField += ", a.limit_amt";
            // limit_amt_off_yn is selected only with Weblink, and the outer chkLimitCheck filter
            // uses it to skip customers whose limit is switched off.
            if (GVar.ConfigDB.AddonWeblink)
                sField += ", a.limit_amt_off_yn";

            if (GVar.ConfigDB.AddonHanForYu)
                sField += ", a.han_deposit_amt";

            // lebj_autopricedc is selected only when the add-on is on and the license RegisterID
            // equals a fixed value. The same double condition guards this column in every
            // begin-balance branch, so a.lebj_autopricedc exists exactly when it is requested
            // here.
            if (GVar.ConfigDB.AddonLebj6307 && GVar.License.RegisterID == "alrovex")
                sField += ", a.lebj_autopricedc";

            if (GVar.ConfigDB.AddonLebj6307)
                sField += ", a.first_trading_date";

            // sale_count is join d's COUNT(*) over the master-detail join, so it counts detail
            // lines, not deal headers. The zero-balance filter later compares its text with "0".
            sField += ",  IFNULL(d.sale_count, 0) AS sale_count";
            sField += " , a.biz_status, a.biz_item, a.email";
            sField += ", a.cust_bankname, a.cust_accountholder, a.cust_bank_remarks, a.cust_bankbook";

            // biztype is selected only in SALE mode, and only the non-project begin-balance branch
            // adds c.biztype to the derived table.
            if (m_BizMode == BizMode.SALE)
                sField += ", a.biztype";

            // smsnonuse_yn is the O/X text built in the begin-balance select, where c.smsnonuse =
            // 0 gives 'O' and any other value gives 'X'.
            sField += ", smsnonuse_yn";
            #endregion

            #region 조인 문자열
            // Outer paren reservations for the optional LEFT JOINs. The linked-receipt option
            // reserves four parens for recv_c, recv_e, recv_f and recv_h, plus one for recv_g when
            // dividing. SALE mode reserves four for b_s, c_s, d_s and e_s and two for c1_s and
            // c2_s, and with the option four or five more for the recv_*_s joins. Adding or
            // removing one of those joins without changing the count here leaves the FROM clause
            // unbalanced.
            if (isOption[0] == 1)
            {
                sDividePreTable += "((((";
                if (cmbDivide.SelectedIndex > 0)
                    sDividePreTable += "(";
            }

            if (m_BizMode == BizMode.SALE)
            {
                sDividePreTable += "((((";
                if (cmbDivide.SelectedIndex > 0)
                    sDividePreTable += "((";

                if (isOption[0] == 1)
                {
                    sDividePreTable += "((((";
                    if (cmbDivide.SelectedIndex > 0)
                        sDividePreTable += "(";
                }
            }
            #endregion

            // isChecked[7] switches the report to project rows. The derived table a becomes a
            // UNION of customer-level and per-project begin balances, and every aggregate join
            // then groups by gcode and matches on both code and gcode.
            if( isChecked[7] )
            {
                #region 프로젝트 사용시
                // gcode and const_name exist in the derived table only in this layout, which is
                // why the two-key join conditions below are used only under isChecked[7].
                sField += ", a.gcode, a.const_name";
                // The five parens after sDividePreTable are the derived-table bracket that ') AS
                // a' closes, plus one each for the always-present joins b, c, d and e.
                sField += " FROM " + sDividePreTable + "(((((";
                sField += " SELECT temp.* FROM (";
                #region 우선 월별시작잔이 있는 회사 기본 데이터 + 프로젝트 정보 UNION
                //판매/매입유무에 따라 회사구분
                if (fbProject.Code == string.Empty || fbProject.Code == "0")
                {
                    #region 프로젝트 지정 안함
                    sField += " SELECT c.code, c.code1, c.comp_name, c.comp_alias, c.telno";
                    sField += ", c.hpno, c.faxno, 0 AS delay_day, c.ceo_name, c.comp_sn";
                    // address joins the two address parts with a space. The opening amount is b's
                    // column named by m_sFieldName, which must exist in whichever begin-balance
                    // table b is.
                    sField += ", CONCAT(c.addr_m, ' ', c.addr_d) AS address, c.remarks, e.name, b." + m_sFieldName;
                    sField += ", 0 AS gcode, '' AS const_name";
                    sField += ", cc1.name AS cust_cate_name, cc2.name AS cust_cate2_name, cc3.name AS cust_cate3_name";
                    sField += ", c.code2";
                    sField += ", c.settlement_day";
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        // These Weblink columns must match the order of the outer list, because
                        // the project branch after UNION ALL has to line up column for column with
                        // this one.
                        sField += ", 0 AS delay_day2";
                        sField += ", c.payment_cycle";
                        sField += ", cl.limitdate";
                    }
                    sField += ", c.user_define1, c.user_define2, c.user_define3, c.user_define4, c.user_define5, c.user_define6, c.user_define7, c.user_define8";
                    if (GVar.ConfigDB.AddonWeblink)
                        sField += ", c.user_define9, c.user_define10, c.user_define11, c.user_define12, c.user_define13, c.user_define14, c.user_define15, c.user_define16";
                    sField += ", c.limit_amt";
                    if (GVar.ConfigDB.AddonHanForYu)
                        sField += ", c.han_deposit_amt";

                    if (GVar.ConfigDB.AddonLebj6307 && GVar.License.RegisterID == "alrovex")
                        sField += ", c.lebj_autopricedc";

                    if (GVar.ConfigDB.AddonLebj6307)
                        sField += ", c.first_trading_date";

                    if (GVar.ConfigDB.AddonWeblink)
                        sField += ", c.limit_amt_off_yn";
                    // charge2 is the second person in charge (ee on charge_code2), exposed outward
                    // as charge_name2.
                    sField += ", ee.name AS charge2";
                    sField += ", c.biz_status, c.biz_item, c.email";
                    sField += ", ba.name AS cust_bankname, c.cust_accountholder, c.cust_bank_remarks, c.cust_bankbook";
                    // The select list must end here with the same column count as the project
                    // branch below, or the UNION ALL fails.
                    sField += ", IF(c.smsnonuse = 0, 'O', 'X') as smsnonuse_yn ";


                    // Paren prefix for this FROM: one each for the office-hierarchy and Weblink
                    // joins when they are enabled, and seven for b, e, ee, cc1, cc2, cc3 and ba,
                    // each of which closes one.
                    sField += " FROM ";
                    if (GVar.ConfigDB.AddonOfficesDirector)
                        sField += " (";
                    if (GVar.ConfigDB.AddonWeblink)
                        sField += " (";
                    sField += " (((((((customers AS c";

                    // With office-level balance management, the begin balance comes from
                    // office_x_customer_begin_balance for the selected office, but only when the
                    // show box is ticked and an office is chosen. In every other case the shared
                    // customer_begin_balance is used.
                    if( GVar.ConfigDB.AddonOfficeCustomerBalanceManage )
                    {
                        if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
                        {
                            sField += string.Format(" INNER JOIN office_x_customer_begin_balance AS b ON (c.code = b.ccode AND b.ocode = {0}))", cmbOffice.SelectedValue);
                        }
                        else
                        {
                            sField += " INNER JOIN customer_begin_balance AS b ON (c.code = b.ccode))";
                        }
                    }
                    else
                    {
                        sField += " INNER JOIN customer_begin_balance AS b ON (c.code = b.ccode))";
                    }

                    // These INNER JOINs drop any customer whose charge_code, charge_code2 or
                    // category codes have no row in the referenced table. Customers without both
                    // people in charge and all three categories never appear.
                    sField += " INNER JOIN employees AS e ON (c.charge_code = e.code))";
                    sField += " INNER JOIN employees AS ee ON (c.charge_code2 = ee.code))";
                    sField += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                    sField += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                    sField += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                    if (GVar.ConfigDB.AddonOfficesDirector)
                    {
                        // Keeps only customers whose ocode is listed as a sub-office of the
                        // logged-in user's office in office_x_office.
                        sField += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                    }
                    #region 단골 고객
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        // cl is the latest limitdate per customer. When chkLimitdate is ticked,
                        // the join is INNER and the inner WHERE keeps only dates in dtpLimitdate's
                        // range, so customers outside that range drop out. Otherwise it is a LEFT
                        // JOIN, and limitdate is NULL for customers without a limit row. The '1 =
                        // 1' lets the optional AND be appended without a first-condition check.
                        if (chkLimitdate.IsChecked == true)
                            sField += " INNER JOIN(SELECT a.ccode, a.limitdate";
                        else
                            sField += " LEFT JOIN(SELECT a.ccode, a.limitdate";
                        sField += " FROM (";
                        sField += " SELECT a.ccode, MAX(a.limitdate) AS limitdate";
                        sField += " FROM customer_limit AS a GROUP BY a.ccode";
                        sField += " ) AS a";
                        sField += " WHERE";
                        sField += " 1 = 1";
                        if (chkLimitdate.IsChecked == true)
                            sField += string.Format(" AND a.limitdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpLimitdate.SelectedDate1, dtpLimitdate.SelectedDate2);
                        sField += " ) AS cl ON (c.code = cl.ccode))";
                    }
                    // The bank name is optional, so this LEFT JOIN keeps customers whose bank code
                    // matches nothing.
                    sField += " LEFT JOIN bank AS ba ON (ba.code = c.cust_bankcode))";
                    #endregion
                    // Only begin-balance rows for one month are used. GetLastBeginMonth supplies
                    // that month for dtpDate's start date, and the hyphens are removed so the text
                    // matches b.yyyymm. CreateWhere then appends its conditions, with the first
                    // argument false because a WHERE is already present.
                    sField += " WHERE b.yyyymm = " + CallaVel.DbObject.Options.GetLastBeginMonth(GVar.Db, dtpDate.SelectedDate1).Replace("-", string.Empty);
                    sField += CreateWhere(false, "");
                    // UNION ALL keeps every row from both branches. The project branch must
                    // produce the same column count and order, which is why each add-on condition
                    // is repeated identically in both.
                    sField += " UNION ALL";
                    #endregion
                }
                // Project-level rows: one per customer and project pair in customer_x_constrt that
                // has a constrt_begin_balance row. Phone and address are blanked, hpno, faxno and
                // remarks come from the project (e), and the person in charge is the project's
                // employee (g).
                sField += " SELECT c.code, c.code1, c.comp_name, c.comp_alias, '' AS telno";
                sField += ", e.hpno, e.faxno, 0 AS delay_day, c.ceo_name, c.comp_sn";
                sField += ", '' AS address, e.remarks, g.name, f." + m_sFieldName;
                sField += ", d.gcode, e.const_name";
                sField += ", cc1.name AS cust_cate_name, cc2.name AS cust_cate2_name, cc3.name AS cust_cate3_name";
                sField += ", c.code2";
                sField += ", c.settlement_day";
                if (GVar.ConfigDB.AddonWeblink)
                {
                    sField += ", 0 AS delay_day2";
                    sField += ", c.payment_cycle";
                    sField += ", cl.limitdate";
                }
                sField += ", c.user_define1, c.user_define2, c.user_define3, c.user_define4, c.user_define5, c.user_define6, c.user_define7, c.user_define8";
                if (GVar.ConfigDB.AddonWeblink)
                    sField += ", c.user_define9, c.user_define10, c.user_define11, c.user_define12, c.user_define13, c.user_define14, c.user_define15, c.user_define16";
                sField += ", c.limit_amt";
                if (GVar.ConfigDB.AddonHanForYu)
                    sField += ", c.han_deposit_amt";

                if (GVar.ConfigDB.AddonLebj6307 && GVar.License.RegisterID == "alrovex")
                    sField += ", c.lebj_autopricedc";

                if (GVar.ConfigDB.AddonLebj6307)
                    sField += ", c.first_trading_date";

                if (GVar.ConfigDB.AddonWeblink)
                    sField += ", c.limit_amt_off_yn";
                sField += ", g2.name AS charge2";
                sField += ", c.biz_status, c.biz_item, c.email";
                sField += ", ba.name AS cust_bankname, c.cust_accountholder, c.cust_bank_remarks, c.cust_bankbook";
                sField += ", IF(c.smsnonuse = 0, 'O', 'X') as smsnonuse_yn ";

                sField += " FROM ";
                if (GVar.ConfigDB.AddonOfficesDirector)
                    sField += " (";
                if (GVar.ConfigDB.AddonWeblink)
                    sField += " (";
                // Nine parens: one each for d, e, f, g, g2, cc1, cc2, cc3 and ba.
                sField += " (((((((((customers AS c";
                sField += " INNER JOIN customer_x_constrt AS d ON (c.code = d.ccode))";
                sField += " INNER JOIN constrt AS e ON (d.gcode = e.code))";
                // f matches on both customer and project, so each pair uses its own begin balance
                // instead of the customer's.
                sField += " INNER JOIN constrt_begin_balance AS f ON c.code = f.ccode AND e.code = f.gcode)";
                sField += " INNER JOIN employees AS g ON (e.charge_code = g.code))";
                sField += " INNER JOIN employees AS g2 ON (c.charge_code2 = g2.code))";
                sField += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                sField += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                sField += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                if (GVar.ConfigDB.AddonOfficesDirector)
                    sField += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                #region 단골 고객
                if (GVar.ConfigDB.AddonWeblink)
                {
                    if (chkLimitdate.IsChecked == true)
                        sField += " INNER JOIN(SELECT a.ccode, a.limitdate";
                    else
                        sField += " LEFT JOIN(SELECT a.ccode, a.limitdate";
                    sField += " FROM (";
                    sField += " SELECT a.ccode, MAX(a.limitdate) AS limitdate";
                    sField += " FROM customer_limit AS a GROUP BY a.ccode";
                    sField += " ) AS a";
                    sField += " WHERE";
                    sField += " 1 = 1";
                    if (chkLimitdate.IsChecked == true)
                        sField += string.Format(" AND a.limitdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpLimitdate.SelectedDate1, dtpLimitdate.SelectedDate2);
                    sField += " ) AS cl ON (c.code = cl.ccode))";
                }
                sField += " LEFT JOIN bank AS ba ON (ba.code = c.cust_bankcode))";
                #endregion
                // f.yyyymm is tied to the same begin-balance month as the customer branch, so both
                // halves of the UNION start from the same point.
                sField += " WHERE f.yyyymm = " + CallaVel.DbObject.Options.GetLastBeginMonth(GVar.Db, dtpDate.SelectedDate1).Replace("-", string.Empty); //시작시점 : 월단위
                sField += CreateWhere(false, "d");
                
                // Closes the UNION's temp table and then the first of the five reserved parens,
                // and names the result a for every later join.
                sField += ") AS temp) AS a";
                #endregion
                #endregion
            }
            else
            {
                #region 프로젝트 미사용시
                #region 조인 문자열
                // Without projects, a is a single select of customers and their begin balance. The
                // same five-paren prefix is used, and its first paren closes at ') AS a'.
                sField += " FROM " + sDividePreTable + "(((((";
                sField += " SELECT c.code, c.code1, c.comp_name, c.comp_alias, c.telno";
                sField += ", c.hpno, c.faxno, 0 AS delay_day, c.ceo_name, c.comp_sn";
                // When project management is on and a project is picked in this customer-level
                // layout, the opening amount is replaced by a numeric zero ('0' + 0.0 yields a
                // number). The begin-balance row still has to exist for the customer to appear.
                if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty) {
                    sField += ", CONCAT(c.addr_m, ' ', c.addr_d) AS address, c.remarks, e.name, '0' + 0.0 AS " + m_sFieldName;
                }
                else {
                    sField += ", CONCAT(c.addr_m, ' ', c.addr_d) AS address, c.remarks, e.name, b." + m_sFieldName;
                }
                sField += ", cc1.name AS cust_cate_name, cc2.name AS cust_cate2_name, cc3.name AS cust_cate3_name";
                sField += ", c.code2";
                sField += ", c.settlement_day";
                if (GVar.ConfigDB.AddonWeblink)
                {
                    sField += ", 0 AS delay_day2";
                    sField += ", c.payment_cycle";
                    sField += ", cl.limitdate";
                }
                sField += ", c.user_define1, c.user_define2, c.user_define3, c.user_define4, c.user_define5, c.user_define6, c.user_define7, c.user_define8";
                if (GVar.ConfigDB.AddonWeblink)
                    sField += ", c.user_define9, c.user_define10, c.user_define11, c.user_define12, c.user_define13, c.user_define14, c.user_define15, c.user_define16";
                sField += ", c.limit_amt";
                if (GVar.ConfigDB.AddonHanForYu)
                    sField += ", c.han_deposit_amt";

                if (GVar.ConfigDB.AddonLebj6307 && GVar.License.RegisterID == "alrovex")
                    sField += ", c.lebj_autopricedc";

                if (GVar.ConfigDB.AddonLebj6307)
                    sField += ", c.first_trading_date";

                if (GVar.ConfigDB.AddonWeblink)
                    sField += ", c.limit_amt_off_yn";
                sField += ", ee.name AS charge2";
                sField += ", c.biz_status, c.biz_item, c.email";
                sField += ", ba.name AS cust_bankname, c.cust_accountholder, c.cust_bank_remarks, c.cust_bankbook";
                // begin_recvbl and biztype feed remainamount_sale and cur_bal in the outer layers.
                // They are selected only in SALE mode, matching the outer select.
                if (m_BizMode == BizMode.SALE)
                {
                    sField += ", b.begin_recvbl, c.biztype";
                }
                sField += ", IF(c.smsnonuse = 0, 'O', 'X') as smsnonuse_yn ";

                sField += " FROM ";
                if (GVar.ConfigDB.AddonOfficesDirector)
                    sField += " (";
                if (GVar.ConfigDB.AddonWeblink)
                    sField += " (";
                // Seven parens, one each for b, e, ee, cc1, cc2, cc3 and ba, as in the customer
                // half of the project layout.
                sField += " (((((((customers AS c";

                if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                {
                    // Same begin-balance source rule as in the project layout: the office-specific
                    // table only with the show box ticked and an office chosen.
                    if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
                    {
                        sField += string.Format(" INNER JOIN office_x_customer_begin_balance AS b ON (c.code = b.ccode AND b.ocode = {0}))", cmbOffice.SelectedValue);
                    }
                    else
                    {
                        sField += " INNER JOIN customer_begin_balance AS b ON (c.code = b.ccode))";
                    }
                }
                else
                {
                    sField += " INNER JOIN customer_begin_balance AS b ON (c.code = b.ccode))";
                }

                sField += " INNER JOIN employees AS e ON (c.charge_code = e.code))";
                sField += " INNER JOIN employees AS ee ON (c.charge_code2 = ee.code))";
                sField += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                sField += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                sField += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    sField += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                }
                #region 단골 고객
                if (GVar.ConfigDB.AddonWeblink)
                {
                    if (chkLimitdate.IsChecked == true)
                        sField += " INNER JOIN(SELECT a.ccode, a.limitdate";
                    else
                        sField += " LEFT JOIN(SELECT a.ccode, a.limitdate";
                    sField += " FROM (";
                    sField += " SELECT a.ccode, MAX(a.limitdate) AS limitdate";
                    sField += " FROM customer_limit AS a GROUP BY a.ccode";
                    sField += " ) AS a";
                    sField += " WHERE";
                    sField += " 1 = 1";
                    if (chkLimitdate.IsChecked == true)
                        sField += string.Format(" AND a.limitdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpLimitdate.SelectedDate1, dtpLimitdate.SelectedDate2);
                    sField += " ) AS cl ON (c.code = cl.ccode))";
                }
                sField += " LEFT JOIN bank AS ba ON (ba.code = c.cust_bankcode))";
                #endregion
                sField += " WHERE b.yyyymm = " + CallaVel.DbObject.Options.GetLastBeginMonth(GVar.Db, dtpDate.SelectedDate1).Replace("-", string.Empty); //시작시점 : 월단위
                sField += CreateWhere(false, "");
                // Closes the derived table a. Everything after this is a LEFT JOIN onto a, so
                // customers with no activity still appear, and IFNULL turns their missing totals
                // into zeros.
                sField += ") AS a";
                #endregion
                #endregion
            }
            #endregion
            
            // 이월미수금현황(이전현황합계) - 기준일자(전월시작일 ~ 기간_종료일-1)
            string sPrevSDate = string.Empty;
            // sPrevSDate is the upper bound for joins b and b_s. It is the day before
            // m_sPrevFromDate when dividing, so the monthly columns take over from that day;
            // otherwise it is sDateTo. GMod.AddDay is asked for yyyy-MM-dd output.
            if (cmbDivide.SelectedIndex > 0)
                sPrevSDate = GMod.AddDay(Convert.ToDateTime(m_sPrevFromDate), -1, "yyyy-MM-dd");
            else
                sPrevSDate = sDateTo;

                #region 조인(a.code = b.ccode)
                // Join b: deal totals per customer (and project) from sDateFrom to sPrevSDate,
                // summed at detail-line level after joining master and detail on midx.
                sField += " LEFT JOIN (";
                sField += " SELECT s.ccode, SUM(sd.tot_amt) AS tot_amt";
                if (isChecked[7])
                    sField += " ,sd.gcode";
                // sDivide opens the parens that the optional office-hierarchy and category joins
                // below close. The fixed '((' is closed by the sd join and the customers join.
                sField += " FROM " + sDivide + "((" + m_TableName_M + " AS s";
                sField += " INNER JOIN " + m_TableName_D + " AS sd ON (s.midx = sd.midx))";
                sField += " INNER JOIN customers AS c ON (s.ccode = c.code))";
                if (GVar.ConfigDB.AddonOfficesDirector)
                    sField += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                // A category table is joined only when its combo has a selection, and each such
                // join uses up one of the parens counted into sDivide.
                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                }
                // sDateFrom and sPrevSDate are strings, and string.Format ignores a format
                // specifier for string arguments. They are therefore inserted exactly as passed
                // and must already be valid date text.
                sField += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sPrevSDate);
                sField += CreateWhere(false, "sd");
                // Office filter on the transaction's own ocode. It applies when isChecked[9] is
                // off and an office is chosen. When isChecked[9] is on, it applies only through
                // the office-balance add-on with its show box ticked. Every aggregate join below
                // repeats this rule.
                if( isChecked[9] == false && cmbOffice.SelectedIndex > 0)
                {
                    sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
                else if( GVar.ConfigDB.AddonOfficeCustomerBalanceManage )
                {
                    if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
                    {
                        sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                }
                // In project mode the subquery groups by gcode too and joins on both keys. Outside
                // project mode a has no gcode column, so the single-key form is the only valid
                // one.
                if (isChecked[7])
                {
                    sField += " GROUP BY s.ccode, sd.gcode";
                    sField += ") AS b ON (a.code = b.ccode AND a.gcode = b.gcode))";
                }
                else
                {
                    sField += " GROUP BY s.ccode";
                    sField += ") AS b ON (a.code = b.ccode))";
                }
                #endregion

            // 이월입금현황(이전현황합계) - 기준일자(전월시작일 ~ 기간_종료일-1)
            if (cmbDivide.SelectedIndex > 0)
            {
                #region 조인(a.code = c1.ccode)
                sField += " LEFT JOIN (";
                // Join c1, used only when dividing: receipts dated from m_sPrevFromDate onward,
                // stored as -(amount + dc + usepoint). Example: an amount of 200, a discount of 10
                // and 5 points give -215.
                sField += " SELECT s.ccode, SUM(s.amount + s.dc + s.usepoint) * -1 AS tot_amt";
                if (isChecked[7])
                    sField += " , s.gcode";
                sField += " FROM " + sDivide + "(" + m_TableName2 + " AS s";
                sField += " INNER JOIN customers AS c ON (s.ccode = c.code))";
                if (GVar.ConfigDB.AddonOfficesDirector)
                    sField += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                }
                // With isChecked[8] the window ends at dtpDate.Text2 instead of sDateTo.
                if (isChecked[8])
                    sField += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", m_sPrevFromDate, dtpDate.Text2); //기간_시작시점 : 월단위 - 잔액계산에서할인제외
                else
                    sField += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", m_sPrevFromDate, sDateTo);

                sField += CreateWhere(false, "s");
                if (isChecked[9] == false && cmbOffice.SelectedIndex > 0)
                {
                    sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
                else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                {
                    if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
                    {
                        sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                }
                // With the linked-receipt option, receipts that carry a dealidx are left out here.
                // recv_c, recv_e and the missing-deal joins account for them, and counting them in
                // both places would double them.
                if (isOption[0] == 1) //시작금액계산에서 수금금액 포함 일때만 연결건 제외처리
                    sField += " AND (s.dealidx IS NULL OR s.dealidx = 0 )";
                if (isChecked[7])
                {
                    sField += " GROUP BY s.ccode, s.gcode";
                    sField += ") AS c1 ON (a.code = c1.ccode AND a.gcode = c1.gcode))";
                }
                else
                {
                    sField += " GROUP BY s.ccode";
                    sField += ") AS c1 ON (a.code = c1.ccode))";
                }
                #endregion

                #region 조인(a.code = c2.ccode)
                sField += " LEFT JOIN (";
                sField += " SELECT s.ccode, SUM(s.amount + s.dc + s.usepoint) * -1 AS tot_amt";
                if (isChecked[7])
                    sField += " , s.gcode";
                sField += " FROM " + sDivide + "(" + m_TableName2 + " AS s";
                sField += " INNER JOIN customers AS c ON (s.ccode = c.code))";
                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                }
                if (GVar.ConfigDB.AddonOfficesDirector)
                    sField += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                sField += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", m_sPrevFromDate, dtpDate.Text2);
                sField += CreateWhere(false, "s");
                if (isChecked[9] == false && cmbOffice.SelectedIndex > 0)
                {
                    sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
                else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                {
                    if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
                    {
                        sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                }
                if (isOption[0] == 1) //시작금액계산에서 수금금액 포함 일때만 연결건 제외처리
                    sField += " AND (s.dealidx IS NULL OR s.dealidx = 0 )";
                if (isChecked[7])
                {
                    sField += " GROUP BY s.ccode, s.gcode";
                    sField += ") AS c2 ON (a.code = c2.ccode AND a.gcode = c2.gcode))";
                }
                else
                {
                    sField += " GROUP BY s.ccode";
                    sField += ") AS c2 ON (a.code = c2.ccode))";
                }
                #endregion
            }

            // 기간판매 기준일자(기간_시작일자 ~ 기간_종료일자)
            #region 조인(a.code = c.ccode)
            sField += " LEFT JOIN (";
            // Join c: receipts per customer, negated, from sDateFrom up to the day before
            // m_sPrevFromDate when dividing, otherwise up to sDateTo. They feed both pre_bal and
            // remainamount.
            sField += " SELECT s.ccode, SUM(s.amount + s.dc + s.usepoint) * -1 AS tot_amt";
            if (isChecked[7])
                sField += " , s.gcode";
            sField += " FROM " + sDivide + "(" + m_TableName2 + " AS s";
            sField += " INNER JOIN customers AS c ON (s.ccode = c.code))";
            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                sField += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
            }
            if (cmbCustomerCategory2.SelectedIndex > 0)
            {
                sField += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
            }
            if (cmbCustomerCategory3.SelectedIndex > 0)
            {
                sField += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
            }
            if (GVar.ConfigDB.AddonOfficesDirector)
                sField += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            if (cmbDivide.SelectedIndex > 0)
                sField += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, GMod.AddDay(Convert.ToDateTime(m_sPrevFromDate), -1, "yyyy-MM-dd"));
            else
                sField += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
            sField += CreateWhere(false, "s");
            if (isChecked[9] == false && cmbOffice.SelectedIndex > 0)
            {
                sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
            }
            else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
                {
                    sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
            }
            // Same exclusion of deal-linked receipts as in c1, for the same reason.
            if (isOption[0] == 1) //시작금액계산에서 수금금액 포함 일때만 연결건 제외처리
                sField += " AND (s.dealidx IS NULL OR s.dealidx = 0)";
            if (isChecked[7])
            {
                sField += " GROUP BY s.ccode, s.gcode";
                sField += ") AS c ON (a.code = c.ccode AND a.gcode = c.gcode))";
            }
            else
            {
                sField += " GROUP BY s.ccode";
                sField += ") AS c ON (a.code = c.ccode))";
            }
            #endregion
            
            // 이전판매/매입 : Custom1(미수) or Custom2(미지급)
            #region 조인 (a.code = d.ccode)
            sField += " LEFT JOIN (";
            // Join d: deal sums over detail lines. No date condition is written here. CreateWhere
            // is called with true, at a point where no WHERE has been written yet, unlike the
            // false calls that follow an explicit date WHERE.
            sField += " SELECT s.ccode, SUM(sd.sup_amt) AS sumamt, SUM(sd.vat) AS sumvat, SUM(sd.dc) AS sumdc, SUM(sd.tot_amt) AS sumtot";
            sField += ", COUNT(*) as sale_count";
            if (isChecked[7])
                sField += " , sd.gcode";
            sField += " FROM " + sDivide + "((" + m_TableName_M + " AS s";
            sField += " INNER JOIN " + m_TableName_D + " AS sd ON (s.midx = sd.midx))";
            sField += " INNER JOIN customers AS c ON (c.code = s.ccode))";
            if (GVar.ConfigDB.AddonOfficesDirector)
                sField += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                sField += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
            }
            if (cmbCustomerCategory2.SelectedIndex > 0)
            {
                sField += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
            }
            if (cmbCustomerCategory3.SelectedIndex > 0)
            {
                sField += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
            }
            sField += CreateWhere(true, "sd");
            if (isChecked[9] == false && cmbOffice.SelectedIndex > 0)
            {
                sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
            }
            else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
                {
                    sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
            }
            // In project mode d is keyed by the detail line's gcode, so one deal whose lines carry
            // different projects is split across those project rows.
            if (isChecked[7])
            {
                sField += " GROUP BY s.ccode, sd.gcode";
                sField += ") AS d ON (a.code = d.ccode AND a.gcode = d.gcode))";
            }
            else
            {
                sField += " GROUP BY s.ccode";
                sField += ") AS d ON (a.code = d.ccode))";
            }
            #endregion
            
            // 이전입금/결제 : Custom1(미수) or Custom2(미지급)
            #region 조인(a.code = e.ccode)
            sField += " LEFT JOIN (";
            // Join e: receipts summed positive, with the discount kept apart as sumdc and the
            // amount plus points as tot_amt. With the tax-refund add-on, s.taxRefund is also split
            // into type 0 and type 1 totals using the linked taxrefunddata row.
            if (GVar.ConfigDB.AddonTaxRefund)
            {
                sField += " SELECT s.ccode, SUM(s.dc) AS sumdc, SUM(s.amount + s.usepoint) AS tot_amt";
                sField += ", SUM(CASE WHEN t.refund_type = 0 THEN s.taxRefund  ELSE 0 END) AS taxRefund1";
                sField += ", SUM(CASE WHEN t.refund_type = 1 THEN s.taxRefund  ELSE 0 END) AS taxRefund2";
            }
            else
            {
                sField += " SELECT s.ccode, SUM(s.dc) AS sumdc, SUM(s.amount + s.usepoint) AS tot_amt";
            }
            if (isChecked[7])
                sField += ", s.gcode";              
            sField += " FROM " + sDivide + "(" + m_TableName2 + " AS s";
            sField += " INNER JOIN customers AS c ON (s.ccode = c.code))";
            if (GVar.ConfigDB.AddonOfficesDirector)
                sField += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            // This LEFT JOIN has no bracket of its own, so it takes no paren from sDivide.
            // Receipts without a refund key keep t NULL and fall into the ELSE 0 branch of both
            // CASE sums.
            if (GVar.ConfigDB.AddonTaxRefund)
                sField += " LEFT JOIN taxrefunddata AS t ON s.taxRefund_Key = t.midx";
            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                sField += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
            }
            if(cmbCustomerCategory2.SelectedIndex > 0)
            {
                sField += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
            }
            if(cmbCustomerCategory3.SelectedIndex > 0)
            {
                sField += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
            }
            // As in d, CreateWhere(true, ...) supplies the whole WHERE here, so any date limit on
            // e comes from it.
            sField += CreateWhere(true, "s");
            if (isChecked[9] == false && cmbOffice.SelectedIndex > 0)
            {
                sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
            }
            else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
                {
                    sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
            }
            // Leaves out deal-linked receipts, which recv_e and recv_h cover instead under the
            // same option.
            if (isOption[0] == 1) //시작금액계산에서 수금금액 포함 일때만 연결건 제외처리
                sField += " AND (s.dealidx IS NULL OR dealidx = 0)";
            if (isChecked[7])
                sField += " GROUP BY s.ccode, s.gcode";
            else
                sField += " GROUP BY s.ccode";

            if (isChecked[7])
                sField += ") AS e ON (a.code = e.ccode AND a.gcode = e.gcode))";
            else
                sField += ") AS e ON (a.code = e.ccode))";
            #endregion

            // With isOption[0] == 1, receipts linked to a deal through dealidx are counted through
            // the deal they point to. recv_c and recv_e inner-join master rows to receipts on
            // r.dealidx. recv_f, recv_h and recv_g pick up receipts whose dealidx names no
            // existing master row.
            if (isOption[0] == 1)
            {
                #region 판매건에 연결된 수금 건
                #region 연결된 수금 - 이월미수금에 포함
                #region 조인(a.code = recv_c.ccode)
                sField += " LEFT JOIN (";
                // recv_c: linked receipts, negated, whose deal falls in the prior window. The date
                // test is on the deal's dealdate, not the receipt's, so a receipt is dated by its
                // deal.
                sField += " SELECT s.ccode, SUM(r.amount + r.dc + r.usepoint) * -1 AS tot_amt";
                if (isChecked[7])
                    sField += " , r.gcode";
                sField += " FROM " + sDivide + "((" + m_TableName_M + " AS s";
                sField += " INNER JOIN " + m_TableName2 + " AS r ON (s.midx = r.dealidx))";
                sField += " INNER JOIN customers AS c ON (c.code = s.ccode))";
                if (GVar.ConfigDB.AddonOfficesDirector)
                    sField += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                }
                if (cmbDivide.SelectedIndex > 0)
                    sField += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, GMod.AddDay(Convert.ToDateTime(m_sPrevFromDate), -1, "yyyy-MM-dd"));
                else
                    sField += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
                sField += CreateWhere(false, "r");
                // The office filter here tests s.ocode, which is the deal's office, not the office
                // of the receipt.
                if (isChecked[9] == false && cmbOffice.SelectedIndex > 0)
                {
                    sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
                else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                {
                    if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
                    {
                        sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                }
                if (isChecked[7])
                { 
                    sField += " GROUP BY s.ccode, r.gcode";
                    sField += ") AS recv_c ON (a.code = recv_c.ccode AND a.gcode = recv_c.gcode))";
                }
                else
                {
                    sField += " GROUP BY s.ccode";
                    sField += ") AS recv_c ON (a.code = recv_c.ccode))";
                }
                #endregion

                #region 조인(a.code = recv_e.ccode)
                sField += " LEFT JOIN (";
                // recv_e: positive discount and amount of deal-linked receipts. They are
                // subtracted from remainamount and added into recv and recv_dc.
                sField += " SELECT s.ccode, SUM(r.dc) AS sumdc, SUM(r.amount + r.usepoint) AS tot_amt";
                if (isChecked[7])
                    sField += " , r.gcode";
                sField += " FROM " + sDivide + "((" + m_TableName_M + " AS s";
                sField += " INNER JOIN " + m_TableName2 + " AS r ON (s.midx = r.dealidx))";
                sField += " INNER JOIN customers AS c ON (c.code = s.ccode))";
                if (GVar.ConfigDB.AddonOfficesDirector)
                    sField += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                }
                sField += CreateWhere(true, "r");
                if (isChecked[9] == false && cmbOffice.SelectedIndex > 0)
                {
                    sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
                else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                {
                    if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
                    {
                        sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                }
                if (isChecked[7])
                {
                    sField += " GROUP BY s.ccode, r.gcode";
                    sField += ") AS recv_e ON (a.code = recv_e.ccode AND a.gcode = recv_e.gcode))";
                }
                else
                {
                    sField += " GROUP BY s.ccode";
                    sField += ") AS recv_e ON (a.code = recv_e.ccode))";
                }
                #endregion

                #region 조인(a.code = recv_g.ccode)
                // recv_g, used only when dividing: receipts whose deal is missing, dated from
                // m_sPrevFromDate to sDateTo. They are added to remainamount alongside c1.
                if (cmbDivide.SelectedIndex > 0)
                {
                    sField += " LEFT JOIN (";
                    sField += " SELECT s.ccode, SUM(s.amount + s.dc + s.usepoint) * -1 AS tot_amt";
                    if (isChecked[7])
                        sField += " , s.gcode";
                    sField += " FROM " + sDivide + "((" + m_TableName2 + " AS s";
                    sField += " INNER JOIN customers AS c ON (c.code = s.ccode))";
                    if (GVar.ConfigDB.AddonOfficesDirector)
                        sField += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                    sField += " LEFT JOIN " + m_TableName_M + " AS m ON (m.midx = s.dealidx))";
                    if (cmbCustomerCategory.SelectedIndex > 0)
                    {
                        sField += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                    }
                    if (cmbCustomerCategory2.SelectedIndex > 0)
                    {
                        sField += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                    }
                    if (cmbCustomerCategory3.SelectedIndex > 0)
                    {
                        sField += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                    }
                    sField += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", m_sPrevFromDate, sDateTo);
                    sField += CreateWhere(false, "s");
                    if (isChecked[9] == false && cmbOffice.SelectedIndex > 0)
                    {
                        sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                    else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                    {
                        if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
                        {
                            sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                        }
                    }
                    // dealidx > 0 together with m.midx NULL after the LEFT JOIN keeps receipts
                    // that name a deal the master table does not hold. The INNER joins in recv_c
                    // and recv_e never see such receipts.
                    sField += " AND s.dealidx > 0 AND m.midx is null";
                    if (isChecked[7])
                    {
                        sField += " GROUP BY s.ccode, s.gcode";
                        sField += ") AS recv_g ON (a.code = recv_g.ccode AND a.gcode = recv_g.gcode))";
                    }
                    else
                    {
                        sField += " GROUP BY s.ccode";
                        sField += ") AS recv_g ON (a.code = recv_g.ccode))";
                    }
                }
                #endregion

                #region 조인(a.code = recv_f.ccode)
                sField += " LEFT JOIN (";
                // recv_f: receipts whose deal is missing, negated and dated by the receipt's own
                // date in the prior window. They are added into pre_bal and remainamount.
                sField += " SELECT s.ccode, SUM(s.amount + s.dc + s.usepoint) * -1 AS tot_amt";
                if (isChecked[7])
                    sField += " , s.gcode";
                sField += " FROM " + sDivide + "((" + m_TableName2 + " AS s";
                sField += " INNER JOIN customers AS c ON (c.code = s.ccode))";
                if (GVar.ConfigDB.AddonOfficesDirector)
                    sField += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                sField += " LEFT JOIN " + m_TableName_M + " AS m ON (m.midx = s.dealidx))";
                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                }
                if (cmbDivide.SelectedIndex > 0)
                    sField += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, GMod.AddDay(Convert.ToDateTime(m_sPrevFromDate), -1, "yyyy-MM-dd"));
                else
                    sField += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
                sField += CreateWhere(false, "s");
                if (isChecked[9] == false && cmbOffice.SelectedIndex > 0)
                {
                    sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
                else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                {
                    if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
                    {
                        sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                }
                sField += " AND s.dealidx > 0 AND m.midx is null";
                if (isChecked[7])
                {
                    sField += " GROUP BY s.ccode, s.gcode";
                    sField += ") AS recv_f ON (a.code = recv_f.ccode AND a.gcode = recv_f.gcode))";
                }
                else
                {
                    sField += " GROUP BY s.ccode";
                    sField += ") AS recv_f ON (a.code = recv_f.ccode))";
                }
                #endregion

                #region 조인(a.code = recv_h.ccode)
                // recv_h: receipts whose deal is missing, with positive sums and the WHERE taken
                // from CreateWhere(true, "s"). They are subtracted from remainamount and added to
                // recv and recv_dc.
                sField += " LEFT JOIN (";
                if (GVar.ConfigDB.AddonTaxRefund)
                {
                    sField += " SELECT s.ccode, SUM(s.dc) AS sumdc, SUM(s.amount + s.usepoint) AS tot_amt, SUM(CASE WHEN t.refund_type IN (0, 1) THEN t.refund_price  ELSE 0 END) AS taxRefund";
                }
                else
                {
                    sField += " SELECT s.ccode, SUM(s.dc) AS sumdc, SUM(s.amount + s.usepoint) AS tot_amt";
                }
                if (isChecked[7])
                    sField += " , s.gcode";
                sField += " FROM " + sDivide + "((" + m_TableName2 + " AS s";
                sField += " INNER JOIN customers AS c ON (c.code = s.ccode))";
                if (GVar.ConfigDB.AddonOfficesDirector)
                    sField += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                sField += " LEFT JOIN " + m_TableName_M + " AS m ON (m.midx = s.dealidx))";
                if (GVar.ConfigDB.AddonTaxRefund)
                    sField += " LEFT JOIN taxrefunddata AS t ON s.taxRefund_Key = t.midx";
                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                }
                sField += CreateWhere(true, "s");
                if (isChecked[9] == false && cmbOffice.SelectedIndex > 0)
                {
                    sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
                else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                {
                    if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
                    {
                        sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                }
                sField += " AND s.dealidx > 0 AND m.midx is null";
                if (isChecked[7])
                {
                    sField += " GROUP BY s.ccode, s.gcode";
                    sField += ") AS recv_h ON (a.code = recv_h.ccode AND a.gcode = recv_h.gcode))";
                }
                else
                {
                    sField += " GROUP BY s.ccode";
                    sField += ") AS recv_h ON (a.code = recv_h.ccode))";
                }
                #endregion
                #endregion
                #endregion
            }

            //판매현황이 '매출(주거래)'인 경우
            if (m_BizMode == BizMode.SALE)
            {
                // 이월미수금현황 : 매출
                #region 조인(a.code = b_s.ccode)
                sField += " LEFT JOIN (";
                // SALE mode adds the same family of joins over sale_m, sale_d and receive, with an
                // _s suffix; only remainamount_sale uses them. Join b_s covers sales from
                // sDateFrom to sPrevSDate, the same window as b.
                sField += " SELECT s.ccode, SUM(sd.tot_amt) AS tot_amt";
                if (isChecked[7])
                    sField += " ,sd.gcode";
                sField += " FROM " + sDivide + "((sale_m AS s";
                sField += " INNER JOIN sale_d AS sd ON (s.midx = sd.midx))";
                sField += " INNER JOIN customers AS c ON (s.ccode = c.code))";
                if (GVar.ConfigDB.AddonOfficesDirector)
                    sField += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                }
                sField += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sPrevSDate);
                sField += CreateWhere(false, "sd");
                if (isChecked[9] == false && cmbOffice.SelectedIndex > 0)
                {
                    sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
                else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                {
                    if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
                    {
                        sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                }
                if (isChecked[7])
                {
                    sField += " GROUP BY s.ccode, sd.gcode";
                    sField += ") AS b_s ON (a.code = b_s.ccode AND a.gcode = b_s.gcode))";
                }
                else
                {
                    sField += " GROUP BY s.ccode";
                    sField += ") AS b_s ON (a.code = b_s.ccode))";
                }
                #endregion

                // 이월입금현황 : 매출
                if (cmbDivide.SelectedIndex > 0)
                {
                    #region 조인(a.code = c1_s.ccode)
                    // c1_s: sales receipts from m_sPrevFromDate onward, negated, with the end date
                    // chosen by isChecked[8] exactly as in c1.
                    sField += " LEFT JOIN (";
                    sField += " SELECT s.ccode, SUM(s.amount + s.dc + s.usepoint) * -1 AS tot_amt";
                    if (isChecked[7])
                        sField += " , s.gcode";
                    sField += " FROM " + sDivide + "(receive AS s";
                    sField += " INNER JOIN customers AS c ON (s.ccode = c.code))";
                    if (GVar.ConfigDB.AddonOfficesDirector)
                        sField += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                    if (cmbCustomerCategory.SelectedIndex > 0)
                    {
                        sField += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                    }
                    if (cmbCustomerCategory2.SelectedIndex > 0)
                    {
                        sField += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                    }
                    if (cmbCustomerCategory3.SelectedIndex > 0)
                    {
                        sField += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                    }
                    if (isChecked[8])
                        sField += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", m_sPrevFromDate, dtpDate.Text2);
                    else
                        sField += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", m_sPrevFromDate, sDateTo);
                    sField += CreateWhere(false, "s");
                    if (isChecked[9] == false && cmbOffice.SelectedIndex > 0)
                    {
                        sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                    else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                    {
                        if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
                        {
                            sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                        }
                    }
                    if (isOption[0] == 1) //시작금액계산에서 수금금액 포함 일때만 연결건 제외처리
                        sField += " AND (s.dealidx IS NULL OR s.dealidx = 0 )";
                    if (isChecked[7])
                    {
                        sField += " GROUP BY s.ccode, s.gcode";
                        sField += ") AS c1_s ON (a.code = c1_s.ccode AND a.gcode = c1_s.gcode))";
                    }
                    else
                    {
                        sField += " GROUP BY s.ccode";
                        sField += ") AS c1_s ON (a.code = c1_s.ccode))";
                    }
                    #endregion

                    #region 조인(a.code = c2_s.ccode)
                    sField += " LEFT JOIN (";
                    sField += " SELECT s.ccode, SUM(s.amount + s.dc + s.usepoint) * -1 AS tot_amt";
                    if (isChecked[7])
                        sField += " , s.gcode";
                    sField += " FROM " + sDivide + "(receive AS s";
                    sField += " INNER JOIN customers AS c ON (s.ccode = c.code))";
                    if (cmbCustomerCategory.SelectedIndex > 0)
                    {
                        sField += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                    }
                    if (cmbCustomerCategory2.SelectedIndex > 0)
                    {
                        sField += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                    }
                    if (cmbCustomerCategory3.SelectedIndex > 0)
                    {
                        sField += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                    }
                    if (GVar.ConfigDB.AddonOfficesDirector)
                        sField += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                    sField += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", m_sPrevFromDate, dtpDate.Text2);
                    sField += CreateWhere(false, "s");
                    if (isChecked[9] == false && cmbOffice.SelectedIndex > 0)
                    {
                        sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                    else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                    {
                        if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
                        {
                            sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                        }
                    }
                    if (isOption[0] == 1) //시작금액계산에서 수금금액 포함 일때만 연결건 제외처리
                        sField += " AND (s.dealidx IS NULL OR s.dealidx = 0 )";
                    if (isChecked[7])
                    {
                        sField += " GROUP BY s.ccode, s.gcode";
                        sField += ") AS c2_s ON (a.code = c2_s.ccode AND a.gcode = c2_s.gcode))";
                    }
                    else
                    {
                        sField += " GROUP BY s.ccode";
                        sField += ") AS c2_s ON (a.code = c2_s.ccode))";
                    }
                    #endregion
                }

                // 기간입금 : 매출
                #region 조인(a.code = c_s.ccode)
                sField += " LEFT JOIN (";
                // c_s: sales receipts, negated, in the same window as c.
                sField += " SELECT s.ccode, SUM(s.amount + s.dc + s.usepoint) * -1 AS tot_amt";
                if (isChecked[7])
                    sField += " , s.gcode";
                sField += " FROM " + sDivide + "(receive AS s";
                sField += " INNER JOIN customers AS c ON (s.ccode = c.code))";
                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                }
                if (GVar.ConfigDB.AddonOfficesDirector)
                    sField += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                if (cmbDivide.SelectedIndex > 0)
                    sField += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, GMod.AddDay(Convert.ToDateTime(m_sPrevFromDate), -1, "yyyy-MM-dd"));
                else
                    sField += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
                sField += CreateWhere(false, "s");
                if (isChecked[9] == false && cmbOffice.SelectedIndex > 0)
                {
                    sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
                else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                {
                    if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
                    {
                        sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                }
                if (isOption[0] == 1) //시작금액계산에서 수금금액 포함 일때만 연결건 제외처리
                    sField += " AND (s.dealidx IS NULL OR s.dealidx = 0)";
                if (isChecked[7])
                {
                    sField += " GROUP BY s.ccode, s.gcode";
                    sField += ") AS c_s ON (a.code = c_s.ccode AND a.gcode = c_s.gcode))";
                }
                else
                {
                    sField += " GROUP BY s.ccode";
                    sField += ") AS c_s ON (a.code = c_s.ccode))";
                }
                #endregion

                // 이전판매/매입 : Custom1(미수) or Custom2(매출)
                #region 조인(a.code = d_s.ccode)
                sField += " LEFT JOIN (";
                // d_s: sale totals and sale_count over sale_d lines, with the WHERE taken from
                // CreateWhere(true, "sd"), as in d.
                sField += " SELECT s.ccode, SUM(sd.sup_amt) AS sumamt, SUM(sd.vat) AS sumvat, SUM(sd.dc) AS sumdc, SUM(sd.tot_amt) AS sumtot";
                sField += ", COUNT(*) as sale_count";
                if (isChecked[7])
                    sField += " , sd.gcode";
                sField += " FROM " + sDivide + "((sale_m AS s";
                sField += " INNER JOIN sale_d AS sd ON (s.midx = sd.midx))";
                sField += " INNER JOIN customers AS c ON (c.code = s.ccode))";
                if (GVar.ConfigDB.AddonOfficesDirector)
                    sField += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                }
                sField += CreateWhere(true, "sd");
                if (isChecked[9] == false && cmbOffice.SelectedIndex > 0)
                {
                    sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
                else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                {
                    if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
                    {
                        sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                }
                if (isChecked[7])
                {
                    sField += " GROUP BY s.ccode, sd.gcode";
                    sField += ") AS d_s ON (a.code = d_s.ccode AND a.gcode = d_s.gcode))";
                }
                else
                {
                    sField += " GROUP BY s.ccode";
                    sField += ") AS d_s ON (a.code = d_s.ccode))";
                }
                #endregion

                // 이전입금/결제 : Custom1(미수) or Custom2(매출)
                #region 조인(a.code = e_s.ccode)
                sField += " LEFT JOIN (";
                // e_s: positive discount and amount of sales receipts. The tax-refund setting does
                // not change this select list.
                if (GVar.ConfigDB.AddonTaxRefund)
                    sField += " SELECT s.ccode, SUM(s.dc) AS sumdc, SUM(s.amount + s.usepoint) AS tot_amt";
                else
                    sField += " SELECT s.ccode, SUM(s.dc) AS sumdc, SUM(s.amount + s.usepoint) AS tot_amt";
                if (isChecked[7])
                    sField += ", s.gcode";
                sField += " FROM " + sDivide + "(receive AS s";
                sField += " INNER JOIN customers AS c ON (s.ccode = c.code))";
                if (GVar.ConfigDB.AddonOfficesDirector)
                    sField += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    sField += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                }
                sField += CreateWhere(true, "s");
                if (isChecked[9] == false && cmbOffice.SelectedIndex > 0)
                {
                    sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
                else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                {
                    if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
                    {
                        sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                }
                if (isOption[0] == 1) //시작금액계산에서 수금금액 포함 일때만 연결건 제외처리
                    sField += " AND (s.dealidx IS NULL OR dealidx = 0)";
                if (isChecked[7])
                    sField += " GROUP BY s.ccode, s.gcode";
                else
                    sField += " GROUP BY s.ccode";

                if (isChecked[7])
                    sField += ") AS e_s ON (a.code = e_s.ccode AND a.gcode = e_s.gcode))";
                else
                    sField += ") AS e_s ON (a.code = e_s.ccode))";
                #endregion

                // 이전입금 : 시작금액계산에서 수금금액 포함 일때 판매건에 연결된 수금건도 포함되도록
                if (isOption[0] == 1)
                {
                    #region 판매건에 연결된 수금 건
                    #region 연결된 수금 - 이월미수금에 포함
                    #region 조인(a.code = recv_c_s.ccode)
                    // recv_c_s: receipts linked to sale_m deals, dated by the deal in the prior
                    // window, negated.
                    sField += " LEFT JOIN (";
                    sField += " SELECT s.ccode, SUM(r.amount + r.dc + r.usepoint) * -1 AS tot_amt";
                    if (isChecked[7])
                        sField += " , r.gcode";
                    sField += " FROM " + sDivide + "((sale_m AS s";
                    sField += " INNER JOIN receive AS r ON (s.midx = r.dealidx))";
                    sField += " INNER JOIN customers AS c ON (c.code = s.ccode))";
                    if (GVar.ConfigDB.AddonOfficesDirector)
                        sField += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                    if (cmbCustomerCategory.SelectedIndex > 0)
                    {
                        sField += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                    }
                    if (cmbCustomerCategory2.SelectedIndex > 0)
                    {
                        sField += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                    }
                    if (cmbCustomerCategory3.SelectedIndex > 0)
                    {
                        sField += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                    }
                    if (cmbDivide.SelectedIndex > 0)
                        sField += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, GMod.AddDay(Convert.ToDateTime(m_sPrevFromDate), -1, "yyyy-MM-dd"));
                    else
                        sField += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
                    sField += CreateWhere(false, "r");
                    if (isChecked[9] == false && cmbOffice.SelectedIndex > 0)
                    {
                        sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                    else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                    {
                        if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
                        {
                            sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                        }
                    }
                    if (isChecked[7])
                    {
                        sField += " GROUP BY s.ccode, r.gcode";
                        sField += ") AS recv_c_s ON (a.code = recv_c_s.ccode AND a.gcode = recv_c_s.gcode))";
                    }
                    else
                    {
                        sField += " GROUP BY s.ccode";
                        sField += ") AS recv_c_s ON (a.code = recv_c_s.ccode))";
                    }
                    #endregion

                    #region 조인(a.code = recv_e_s.ccode)
                    // recv_e_s: positive sums of receipts linked to existing sale_m deals.
                    sField += " LEFT JOIN (";
                    sField += " SELECT s.ccode, SUM(r.dc) AS sumdc, SUM(r.amount + r.usepoint) AS tot_amt";
                    if (isChecked[7])
                        sField += " , r.gcode";
                    sField += " FROM " + sDivide + "((sale_m AS s";
                    sField += " INNER JOIN receive AS r ON (s.midx = r.dealidx))";
                    sField += " INNER JOIN customers AS c ON (c.code = s.ccode))";
                    if (GVar.ConfigDB.AddonOfficesDirector)
                        sField += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                    if (cmbCustomerCategory.SelectedIndex > 0)
                    {
                        sField += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                    }
                    if (cmbCustomerCategory2.SelectedIndex > 0)
                    {
                        sField += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                    }
                    if (cmbCustomerCategory3.SelectedIndex > 0)
                    {
                        sField += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                    }
                    sField += CreateWhere(true, "r");
                    if (isChecked[9] == false && cmbOffice.SelectedIndex > 0)
                    {
                        sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                    else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                    {
                        if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
                        {
                            sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                        }
                    }
                    if (isChecked[7])
                    {
                        sField += " GROUP BY s.ccode, r.gcode";
                        sField += ") AS recv_e_s ON (a.code = recv_e_s.ccode AND a.gcode = recv_e_s.gcode))";
                    }
                    else
                    {
                        sField += " GROUP BY s.ccode";
                        sField += ") AS recv_e_s ON (a.code = recv_e_s.ccode))";
                    }
                    #endregion

                    #region 조인(a.code = recv_g_s.ccode)
                    // recv_g_s, used only when dividing: receipts whose sale_m deal is missing,
                    // dated from m_sPrevFromDate to sDateTo.
                    if (cmbDivide.SelectedIndex > 0)
                    {
                        sField += " LEFT JOIN (";
                        sField += " SELECT s.ccode, SUM(s.amount + s.dc + s.usepoint) * -1 AS tot_amt";
                        if (isChecked[7])
                            sField += " , s.gcode";
                        sField += " FROM " + sDivide + "((receive AS s";
                        sField += " INNER JOIN customers AS c ON (c.code = s.ccode))";
                        if (GVar.ConfigDB.AddonOfficesDirector)
                            sField += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                        sField += " LEFT JOIN sale_m AS m ON (m.midx = s.dealidx))";
                        if (cmbCustomerCategory.SelectedIndex > 0)
                        {
                            sField += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                        }
                        if (cmbCustomerCategory2.SelectedIndex > 0)
                        {
                            sField += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                        }
                        if (cmbCustomerCategory3.SelectedIndex > 0)
                        {
                            sField += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                        }
                        sField += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", m_sPrevFromDate, sDateTo);
                        sField += CreateWhere(false, "s");
                        if (isChecked[9] == false && cmbOffice.SelectedIndex > 0)
                        {
                            sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                        }
                        else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                        {
                            if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
                            {
                                sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                            }
                        }
                        sField += " AND s.dealidx > 0 AND m.midx is null";
                        if (isChecked[7])
                        {
                            sField += " GROUP BY s.ccode, s.gcode";
                            sField += ") AS recv_g_s ON (a.code = recv_g_s.ccode AND a.gcode = recv_g_s.gcode))";
                        }
                        else
                        {
                            sField += " GROUP BY s.ccode";
                            sField += ") AS recv_g_s ON (a.code = recv_g_s.ccode))";
                        }
                    }
                    #endregion

                    #region 조인(a.code = recv_f_s.ccode)
                    // recv_f_s: receipts whose sale_m deal is missing, dated by the receipt in the
                    // prior window, negated.
                    sField += " LEFT JOIN (";
                    sField += " SELECT s.ccode, SUM(s.amount + s.dc + s.usepoint) * -1 AS tot_amt";
                    if (isChecked[7])
                        sField += " , s.gcode";
                    sField += " FROM " + sDivide + "((receive AS s";
                    sField += " INNER JOIN customers AS c ON (c.code = s.ccode))";
                    if (GVar.ConfigDB.AddonOfficesDirector)
                        sField += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                    sField += " LEFT JOIN sale_m AS m ON (m.midx = s.dealidx))";
                    if (cmbCustomerCategory.SelectedIndex > 0)
                    {
                        sField += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                    }
                    if (cmbCustomerCategory2.SelectedIndex > 0)
                    {
                        sField += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                    }
                    if (cmbCustomerCategory3.SelectedIndex > 0)
                    {
                        sField += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                    }
                    if (cmbDivide.SelectedIndex > 0)
                        sField += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, GMod.AddDay(Convert.ToDateTime(m_sPrevFromDate), -1, "yyyy-MM-dd"));
                    else
                        sField += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
                    sField += CreateWhere(false, "s");
                    if (isChecked[9] == false && cmbOffice.SelectedIndex > 0)
                    {
                        sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                    else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                    {
                        if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
                        {
                            sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                        }
                    }
                    sField += " AND s.dealidx > 0 AND m.midx is null";
                    if (isChecked[7])
                    {
                        sField += " GROUP BY s.ccode, s.gcode";
                        sField += ") AS recv_f_s ON (a.code = recv_f_s.ccode AND a.gcode = recv_f_s.gcode))";
                    }
                    else
                    {
                        sField += " GROUP BY s.ccode";
                        sField += ") AS recv_f_s ON (a.code = recv_f_s.ccode))";
                    }
                    #endregion

                    #region 조인(a.code = recv_h_s.ccode)
                    // recv_h_s: receipts whose sale_m deal is missing, positive sums, with the
                    // WHERE taken from CreateWhere(true, "s").
                    sField += " LEFT JOIN (";
                    if (GVar.ConfigDB.AddonTaxRefund)
                    {
                        sField += " SELECT s.ccode, SUM(s.dc) AS sumdc, SUM(s.amount + s.usepoint) AS tot_amt";
                    }
                    else
                    {
                        sField += " SELECT s.ccode, SUM(s.dc) AS sumdc, SUM(s.amount + s.usepoint) AS tot_amt";
                    }
                    if (isChecked[7])
                        sField += " , s.gcode";
                    sField += " FROM " + sDivide + "((receive AS s";
                    sField += " INNER JOIN customers AS c ON (c.code = s.ccode))";
                    if (GVar.ConfigDB.AddonOfficesDirector)
                        sField += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                    sField += " LEFT JOIN sale_m AS m ON (m.midx = s.dealidx))";
                    if (cmbCustomerCategory.SelectedIndex > 0)
                    {
                        sField += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                    }
                    if (cmbCustomerCategory2.SelectedIndex > 0)
                    {
                        sField += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                    }
                    if (cmbCustomerCategory3.SelectedIndex > 0)
                    {
                        sField += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                    }
                    sField += CreateWhere(true, "s");
                    if (isChecked[9] == false && cmbOffice.SelectedIndex > 0)
                    {
                        sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                    else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                    {
                        if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
                        {
                            sField += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                        }
                    }
                    sField += " AND s.dealidx > 0 AND m.midx is null";
                    if (isChecked[7])
                    {
                        sField += " GROUP BY s.ccode, s.gcode";
                        sField += ") AS recv_h_s ON (a.code = recv_h_s.ccode AND a.gcode = recv_h_s.gcode))";
                    }
                    else
                    {
                        sField += " GROUP BY s.ccode";
                        sField += ") AS recv_h_s ON (a.code = recv_h_s.ccode))";
                    }
                    #endregion
                    #endregion
                    #endregion
                }
            }
            #endregion

            #region 기본필드 후행항목
            // Closes the inner select opened after 'SELECT a.*', so the outer filter below can use
            // its computed aliases.
            sField += " ) AS a";



            // Weblink-only outer filters. chkLimitCheck keeps rows whose remaining balance is
            // above limit_amt while the limit is on (limit_amt_off_yn = 0); remainamount 1300 with
            // limit_amt 1000 is kept. chkDepositCheck keeps rows whose period deals exceed their
            // receipts.
            if (GVar.ConfigDB.AddonWeblink)
            {
                #region 달기 옵션
                sField += " WHERE 1 = 1";
                if (chkLimitCheck.IsChecked == true)
                {
                    sField += " AND a.remainamount > a.limit_amt AND a.limit_amt_off_yn = 0";
                }
                if (chkDepositCheck.IsChecked == true)
                {
                    sField += " AND a.tot_amt > a.recv";
                }
                #endregion
            }
            #endregion

            // Sort order: cmbOrderBY index 0 sorts by code1, and any other index sorts by
            // comp_alias first. Project mode adds gcode so a customer's project rows stay
            // together.
            sSQL = string.Empty;
            if (isChecked[7])
            {
                if (cmbOrderBY.SelectedIndex == 0)
                    sSQL += " ORDER BY a.code1, a.gcode";

                else
                    sSQL += " ORDER BY a.comp_alias, a.code1, a.gcode";

            }
            else
            {
                if (cmbOrderBY.SelectedIndex == 0)
                    sSQL += " ORDER BY a.code1";

                else
                    sSQL += " ORDER BY a.comp_alias, a.code1";
            }
            

            sSQL = sField + sSQL;

            try
            {
                // On any exception the cursor and wait dialog are reset and the method returns
                // before the final binding, so dataGrid1.ItemsSource is not reassigned.
                m_dtTable = GVar.Db.GetDataTable(sSQL, true, false);
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;
                xWait.Close();
                GMod.ExceptionCommon(ex);
                return;
            }
            this.Cursor = Cursors.Arrow;

            // An empty result shows the standard no-rows message and returns before the binding at
            // the end.
            if (m_dtTable.Rows.Count == 0)
            {
                this.Cursor = Cursors.Arrow;

                xWait.Close();
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false);
                return;
            }
            // 분할 구간 그룹선 

            if(cmbDivide.SelectedIndex > 0)
            {
                #region divide 전체 그리드 넣기
                sSQL = "";
                // Monthly deal totals per customer (and project) from m_sPrevFromDate to sDateTo.
                // LEFT(dealdate, 7) is the year-month prefix of the date text, and these rows fill
                // pre_bal_N after the main query.
                sSQL += " SELECT s.ccode, IFNULL(SUM(sd.tot_amt), 0) AS tot_amt, LEFT(s.dealdate, 7) AS mon";
                if (isChecked[7])
                    sSQL += ", sd.gcode";
                sSQL += " FROM " + sDivide + "((" + m_TableName_M + " AS s";
                sSQL += " INNER JOIN " + m_TableName_D + " AS sd ON (s.midx = sd.midx))";
                sSQL += " INNER JOIN customers AS c ON (s.ccode = c.code))";
                if (GVar.ConfigDB.AddonOfficesDirector)
                    sSQL += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    sSQL += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    sSQL += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    sSQL += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                }
                sSQL += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", m_sPrevFromDate, sDateTo);

                // Customer filter: a multi-code selection is appended as-is after c.code, so
                // ResultMutiCode has to carry its own operator. Otherwise a single code becomes an
                // equality test.
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null)
                        sSQL += string.Format(" AND c.code = {0}", fbCustomersBuy.Code);

                }
                else
                {
                    sSQL += string.Format(" AND c.code {0}", fbCustomersBuy.ResultMutiCode);
                }
                #region 연동 추가 옵션
                if (GVar.ConfigDB.AddonWeblink)
                {
                    if (chkSettlementDay.IsChecked == true )
                    {
                        int nSettlementDay;
                        // A settlement day that does not parse becomes 0 through TryParse, and the
                        // filter then matches settlement_day = 0.
                        int.TryParse(txtSettlementDay.Text, out nSettlementDay);
                        sSQL += " AND c.settlement_day = " + nSettlementDay;
                    }
                    // The combo's index 0 means no filter, so payment_cycle is compared with the
                    // index minus one; index 2 filters on payment_cycle 1.
                    if (chkPayment_Cycle.IsChecked == true && cmbPayment_Cycle.SelectedIndex > 0)
                        sSQL += " AND c.payment_cycle = " + (cmbPayment_Cycle.SelectedIndex - 1); //0: 매일 1: 매주 2: 반달 3: 매월
                }
                #endregion
                if (cmbOffice.SelectedIndex > 0)
                {
                    // Keeps customers of the chosen office as well as any customer marked
                    // custshare.
                    sSQL += string.Format(" AND (c.ocode = {0} OR c.custshare = true)", cmbOffice.SelectedValue);
                }

                // isChecked[2] keeps only customers whose biztype equals the current mode.
                // Otherwise BOTH customers are kept as well.
                if (isChecked[2])
                    sSQL += " AND c.biztype = " + ((int)m_BizMode);
                else
                    sSQL += " AND (c.biztype = " + (int)BizMode.BOTH + " OR c.biztype = " + (int)m_BizMode + ")";

                if (isChecked[3])
                    sSQL += " AND c.hidden = 0";

                // cmbCharge picks the column to test: 0 for charge_code, 1 for charge_code2. The
                // operator and value are appended right after, either '= code' for a single
                // employee or the multi-code text as given.
                switch (cmbCharge.SelectedIndex)
                {
                    case 0:
                        if (fbEmployees.Code != string.Empty)
                            sSQL += " AND c.charge_code";
                        break;
                    case 1:
                        if (fbEmployees.Code != string.Empty)
                            sSQL += " AND c.charge_code2";
                        break;
                }
                if (fbEmployees.Code != string.Empty)
                {
                    if (fbEmployees.ResultMutiCode == "" || fbEmployees.ResultMutiCode == null)
                    {
                        if (!fbEmployees.Code.Equals(string.Empty) && fbEmployees.Code != null)
                            sSQL += " = " + fbEmployees.Code;
                    }
                    else
                    {
                        sSQL += " " + fbEmployees.ResultMutiCode;
                    }
                }

                // Visibility restriction. With the AddonMarsaYn add-on, users without
                // IsEnabledTotalCustomerYn see only customers whose charge_code is their own.
                // Otherwise, users lacking the named authority see only customers where they are
                // first or second in charge.
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                    {
                        sSQL += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }

                }
                else
                {
                    if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE) == false)
                    {
                        sSQL += string.Format(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                        sSQL += string.Format(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
                    }
                }


                if (cmbCustomerCategory.SelectedItems.Count > 0)
                    sWhere += string.Format(" AND c.cust_cate_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory, false));

                if (cmbCustomerCategory2.SelectedItems.Count > 0)
                    sWhere += string.Format(" AND c.cust_cate2_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory2, false));

                if (cmbCustomerCategory3.SelectedItems.Count > 0)
                    sWhere += string.Format(" AND c.cust_cate3_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory3, false));

                // A project chosen under project management limits the monthly totals to that
                // gcode.
                if (fbProject.Code != string.Empty && GVar.ConfigDB.AddonProjectManage)
                    sSQL += " AND sd.gcode = " + fbProject.Code;

                if (isChecked[9] == false && cmbOffice.SelectedIndex > 0)
                {
                    sSQL += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
                else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                {
                    if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
                    {
                        sSQL += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                }

                // Grouping and ordering include the month, so each customer, project and month
                // combination appears once in m_PreTable.
                if (isChecked[7])
                {
                    sSQL += " GROUP BY s.ccode, sd.gcode, LEFT(s.dealdate, 7)";
                    sSQL += " ORDER BY s.ccode, sd.gcode, LEFT(s.dealdate, 7)";
                }
                else
                {
                    sSQL += " GROUP BY s.ccode, LEFT(s.dealdate, 7)";
                    sSQL += " ORDER BY s.ccode, LEFT(s.dealdate, 7)";
                }

                #region 이전미수 - 기간 질문
                try
                {
                    // m_PreTable is an instance field, so the monthly deal totals stay on the
                    // instance after this method returns.
                    m_PreTable = GVar.Db.GetDataTable(sSQL, true, false);

                    DataTable dtTable2 = null;


                    #region 연결된 수금 테이블
                    // With the linked-receipt option, a second monthly table sums deal-linked
                    // receipts, negated, by the month of the deal they belong to. These receipts
                    // then land in the same pre_bal_N buckets as their deals.
                    if (isOption[0] == 1)
                    {
                        sSQL = "";
                        sSQL += " SELECT s.ccode, IFNULL(SUM(r.dc + r.amount + r.usepoint), 0) * -1 AS tot_amt";
                        sSQL += ", LEFT(s.dealdate, 7) AS mon";
                        if (isChecked[7])
                            sSQL += " , r.gcode";
                        sSQL += " FROM " + sDivide + "((" + m_TableName_M + " AS s";
                        sSQL += " INNER JOIN " + m_TableName2 + " AS r ON (s.midx = r.dealidx))";
                        sSQL += " INNER JOIN customers AS c ON (s.ccode = c.code))";
                        if (GVar.ConfigDB.AddonOfficesDirector)
                            sSQL += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                        if (cmbCustomerCategory.SelectedIndex > 0)
                        {
                            sSQL += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                        }
                        if (cmbCustomerCategory2.SelectedIndex > 0)
                        {
                            sSQL += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                        }
                        if (cmbCustomerCategory3.SelectedIndex > 0)
                        {
                            sSQL += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                        }
                        sSQL += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", m_sPrevFromDate, sDateTo);
                        if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                        {
                            if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null)
                                sWhere += string.Format(" AND c.code = {0}", fbCustomersBuy.Code);
                        }
                        else
                        {
                            sWhere += string.Format(" AND c.code {0}", fbCustomersBuy.ResultMutiCode);
                        }
                        #region 연동 추가 옵션
                        if (GVar.ConfigDB.AddonWeblink)
                        {
                            if (chkSettlementDay.IsChecked == true)
                                sWhere += " AND c.settlement_day = " + txtSettlementDay.Text;
                            if (chkPayment_Cycle.IsChecked == true && cmbPayment_Cycle.SelectedIndex > 0)
                                sWhere += " AND c.payment_cycle = " + (cmbPayment_Cycle.SelectedIndex - 1); //0: 매일 1: 매주 2: 반달 3: 매월
                        }
                        #endregion
                        if (cmbOffice.SelectedIndex > 0)
                        {
                            sSQL += string.Format(" AND (c.ocode = {0} OR c.custshare = true)", cmbOffice.SelectedValue);
                        }

                        if (isChecked[2])
                            sSQL += " AND c.biztype = " + ((int)m_BizMode);
                        else
                            sSQL += " AND (c.biztype = " + (int)BizMode.BOTH + " OR c.biztype = " + (int)m_BizMode + ")";

                        if (isChecked[3])
                            sSQL += " AND c.hidden = 0";

                        switch (cmbCharge.SelectedIndex)
                        {
                            case 0:
                                if (fbEmployees.Code != string.Empty)
                                    sSQL += " AND c.charge_code";
                                break;
                            case 1:
                                if (fbEmployees.Code != string.Empty)
                                    sSQL += " AND c.charge_code2";
                                break;
                        }
                        if (fbEmployees.Code != string.Empty)
                        {
                            if (fbEmployees.ResultMutiCode == "" || fbEmployees.ResultMutiCode == null)
                                sSQL += " = " + fbEmployees.Code;
                            else
                                sSQL += " " + fbEmployees.ResultMutiCode;
                        }

                        if (GVar.ConfigDB.AddonMarsaYn)
                        {
                            if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                            {
                                sSQL += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
                            }

                        }
                        else
                        {
                            if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE) == false)
                            {
                                sSQL += string.Format(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                                sSQL += string.Format(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
                            }
                        }
                        if (cmbCustomerCategory.SelectedItems.Count > 0)
                            sWhere += string.Format(" AND c.cust_cate_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory, false));

                        if (cmbCustomerCategory2.SelectedItems.Count > 0)
                            sWhere += string.Format(" AND c.cust_cate2_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory2, false));

                        if (cmbCustomerCategory3.SelectedItems.Count > 0)
                            sWhere += string.Format(" AND c.cust_cate3_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory3, false));

                        if (fbProject.Code != string.Empty && GVar.ConfigDB.AddonProjectManage)
                            sSQL += " AND r.gcode = " + fbProject.Code;

                        if (isChecked[7])
                        {
                            sSQL += " GROUP BY s.ccode, r.gcode, LEFT(s.dealdate, 7)";
                            sSQL += " ORDER BY s.ccode, r.gcode, LEFT(s.dealdate, 7)";
                        }
                        else
                        {
                            sSQL += " GROUP BY s.ccode, LEFT(s.dealdate, 7)";
                            sSQL += " ORDER BY s.ccode, LEFT(s.dealdate, 7)";
                        }
                        dtTable2 = GVar.Db.GetDataTable(sSQL, true, false);
                    }
                    #endregion

                    // isMonth means monthly deal totals exist. isMon means that, under the
                    // linked-receipt option, either monthly table has rows. Either flag triggers
                    // the per-row fill below.
                    bool isMonth = false;
                    bool isMon = false;
                    if (m_PreTable != null && m_PreTable.Rows.Count > 0)
                        isMonth = true;
                    if(isOption[0] == 1)
                    {
                        if ((m_PreTable != null && m_PreTable.Rows.Count > 0) || (dtTable2 != null && dtTable2.Rows.Count > 0))
                            isMon = true;
                    }

                        // isOption[0] == 2 passes isMonth and the GetMonRecv result for sDateTo to
                        // CalculateBalance instead of running the inline bucket fill. Every other
                        // option value fills the buckets here.
                        if(isOption[0] != 2)
                        {
                            #region 월별 매출이 있을 경우 매출 Query의 결과를 Divide 개월만큼 계산 및 잔액 결산 계산
                            if (isMonth == true || isMon == true)
                            {
                            #region 전체 그리드 미수 내역 계산
                            string sSrch = string.Empty;
                            double Total = 0;
                            foreach (DataRow dr in m_dtTable.Rows)
                            {
                                Total = 0;
                                #region 매출
                                if (isMonth == true)
                                {
                                    // Matching monthly rows are found with DataTable.Select on
                                    // ccode, and on gcode too in project mode. The filter
                                    // expression is built from the row's values, which are
                                    // inserted without quotes.
                                    System.Data.DataRow[] dSelectRow = null;
                                    if (isChecked[7])
                                        dSelectRow = m_PreTable.Select("ccode=" + dr["code"]?.ToString() + " AND gcode=" + dr["gcode"]?.ToString());
                                    else
                                        dSelectRow = m_PreTable.Select("ccode=" + dr["code"]?.ToString());

                                    for (int j = 0; j < dSelectRow.Length; j++)
                                    {
                                        DateTime dt1 = Convert.ToDateTime(m_sPrevFromDate);
                                        // mon holds year-month text, so appending "-01" turns it
                                        // into a parseable first-of-month date for the month
                                        // arithmetic.
                                        DateTime dt2 = Convert.ToDateTime(dSelectRow[j]["mon"].ToString() + "-01");
                                        // nCal is the number of months from m_sPrevFromDate's
                                        // month to the row's month, and the amount goes into
                                        // pre_bal_(nCal + 1). Example: a row two months after the
                                        // start month gives nCal = 2 and the column pre_bal_3.
                                        int nCal = dt2.Year * 12 + dt2.Month - dt1.Year * 12 - dt1.Month;
                                        sSrch = "pre_bal_" + (nCal + 1).ToString();
                                        // Deals assign the bucket directly, because each month
                                        // appears once per key. Linked receipts below add onto it,
                                        // so the deal loop has to run first or its assignment
                                        // would erase the receipts.
                                        dr[sSrch] = Double.Parse(dSelectRow[j]["tot_amt"].ToString());
                                        Total += Double.Parse(dSelectRow[j]["tot_amt"].ToString());
                                    }
                                }
                                #endregion
                                #region 입금
                                if (isMon == true)
                                {
                                    System.Data.DataRow[] dSelectRow = null;

                                    if (isChecked[7])
                                        dSelectRow = dtTable2.Select("ccode=" + dr["code"]?.ToString() + " AND gcode=" + dr["gcode"]?.ToString());
                                    else
                                        dSelectRow = dtTable2.Select("ccode=" + dr["code"]?.ToString());
                                    for (int j = 0; j < dSelectRow.Length; j++)
                                    {
                                        DateTime dt1 = Convert.ToDateTime(m_sPrevFromDate);
                                        DateTime dt2 = Convert.ToDateTime(dSelectRow[j]["mon"].ToString() + "-01");
                                        int nCal = dt2.Year * 12 + dt2.Month - dt1.Year * 12 - dt1.Month;
                                        sSrch = "pre_bal_" + (nCal + 1).ToString();
                                        // Adds the linked receipt total onto whatever the deal
                                        // loop placed in this bucket. A bucket with no deal stays
                                        // at its 0.0 start.
                                        dr[sSrch] = GMod.ConvertToDouble(dr[sSrch].ToString()) + Double.Parse(dSelectRow[j]["tot_amt"].ToString());
                                        Total += Double.Parse(dSelectRow[j]["tot_amt"].ToString());
                                    }
                                }
                                #endregion

                                // remainamount gains the same monthly total, because join b in the
                                // main query stopped the day before m_sPrevFromDate. Example:
                                // buckets of 400 and 250 plus a linked receipt of -100 raise
                                // remainamount by 550.
                                dr["remainamount"] = Double.Parse(dr["remainamount"].ToString()) + Total;
                            }
                            #endregion
                            }
                            #endregion
                        }
                        else
                        {
             
                            CalculateBalance(isMonth, GetMonRecv(sDateTo));
                        }
                }
                catch (Exception ex)
                {
                    // Any failure in the monthly queries or the fill takes the same exit as the
                    // main query: cursor reset, dialog closed, exception reported, and no binding.
                    this.Cursor = Cursors.Arrow;
                    xWait.Close();
                    GMod.ExceptionCommon(ex);
                    return;
                }
                #endregion
                #endregion
            }

            #region 월별분할 잔액 조정
            // 재계산 이전 수금액 < 이월분할 수금액 경우 :  계산해서 (-) 표시
            if (cmbDivide.SelectedIndex > 0)
            {
                // Receipts since m_sPrevFromDate (pre_recv, negative) are applied to the oldest
                // balances first: pre_bal, then pre_bal_1 up to pre_bal_(N-1). Whatever is left
                // comes off the newest bucket, pre_bal_N. Example with N = 2, pre_recv -500 and
                // buckets 300, 100 and 400: pre_bal and pre_bal_1 drop to 0, 100 remains, and
                // pre_bal_2 becomes 300. A pre_recv of zero or more is added to pre_bal_N.
                if (isOption[0] != 2)
                {

                    foreach (DataRow dr in m_dtTable.Rows)
                    {
                        // pre_recv is c1's total. The double.Parse call relies on the query's
                        // IFNULL to supply a number for customers without receipts.
                        double dPreMon = double.Parse(dr["pre_recv"].ToString());
                        if (dPreMon < 0)
                        {
                            double dPreMon2 = dPreMon * (-1);
                            for (int i = 0; i < cmbDivide.SelectedIndex; i++)
                            {
                                string sPath = "pre_bal";
                                if (i > 0)
                                    sPath = "pre_bal_" + i.ToString();

                                double dPreMon3 = double.Parse(dr[sPath].ToString());
                                // A bucket that covers the remaining receipts absorbs them and
                                // ends the loop. A positive but smaller bucket is emptied. A zero
                                // or negative bucket is skipped.
                                if (dPreMon3 >= dPreMon2)
                                {
                                    dr[sPath] = dPreMon3 - dPreMon2;
                                    dPreMon2 = 0;
                                    break;
                                }
                                else if (dPreMon3 > 0)
                                {
                                    dPreMon2 = dPreMon2 - dPreMon3;
                                    dr[sPath] = 0;
                                }

                                
                            }
                            // The leftover is subtracted from pre_bal_N even if that makes it
                            // negative. The second pass never rebalances pre_bal_N, because its
                            // outer loop stops before N.
                            if(dPreMon2 > 0)
                                dr["pre_bal_" + cmbDivide.SelectedIndex] = double.Parse(dr["pre_bal_" + cmbDivide.SelectedIndex].ToString()) - dPreMon2;
                        }
                        else
                        {
                            dr["pre_bal_" + cmbDivide.SelectedIndex] = double.Parse(dr["pre_bal_" + cmbDivide.SelectedIndex].ToString()) + dPreMon;
                        }

                        // Second pass: any bucket still negative borrows from later buckets. A
                        // later positive bucket is reduced or emptied, and a later negative bucket
                        // takes the whole remaining deficit onto itself. Example: pre_bal -50,
                        // pre_bal_1 30 and pre_bal_2 100 become 0, 0 and 80, keeping the row total
                        // at 80.
                        for (int i = 0; i < cmbDivide.SelectedIndex; i++)
                        {
                            string sPath = "pre_bal";
                            if (i > 0)
                                sPath = "pre_bal_" + i.ToString();
                            double dPreMon3 = double.Parse(dr[sPath].ToString());
                            if (dPreMon3 < 0)
                            {
                                double dPreMon2 = dPreMon3 * (-1);
                                for (int j = i + 1; j <= cmbDivide.SelectedIndex; j++)
                                {
                                    dPreMon3 = double.Parse(dr["pre_bal_" + j].ToString());
                                    if (dPreMon3 >= dPreMon2)
                                    {
                                        dr["pre_bal_" + j] = dPreMon3 - dPreMon2;
                                        dPreMon2 = 0;
                                        break;
                                    }
                                    else if (dPreMon3 > 0)
                                    {
                                        dPreMon2 = dPreMon2 - dPreMon3;
                                        dr["pre_bal_" + j] = 0;
                                    }
                                    else if (dPreMon3 < 0)
                                    {
                                        dr["pre_bal_" + j] = dPreMon3 - dPreMon2;
                                        dPreMon2 = 0;
                                        break;
                                    }
                                }
                                // A deficit that later buckets could not absorb stays on the
                                // current bucket as a negative value. One that was fully absorbed
                                // leaves the bucket at zero.
                                dr[sPath] = dPreMon2 * (-1);
                            }
                        }
                    }
                }
            }

            #region 미수금 리스트에서 잔액 0 제외 처리
            // isChecked[4] removes rows whose summed figures (remainamount, tot_amt, recv, pre_bal
            // and every pre_bal_N), rounded to five decimals, come to zero, and that also show no
            // deal lines and no receipts. A row whose figures cancel out but has a sale_count of 3
            // stays.
            if (isChecked[4])
            {
                for (int i = 0; i < m_dtTable.Rows.Count; i++)
                {
                    double dTemp = 0;
                    dTemp = double.Parse(m_dtTable.Rows[i]["remainamount"].ToString()) + double.Parse(m_dtTable.Rows[i]["tot_amt"].ToString()) + double.Parse(m_dtTable.Rows[i]["recv"].ToString()) + double.Parse(m_dtTable.Rows[i]["pre_bal"].ToString());
                    // j runs up to cmbDivide.SelectedIndex, which is 0 without a divide, so in
                    // that case only the base columns are summed.
                    for (int j = 1; j <= cmbDivide.SelectedIndex; j++)
                    {
                        dTemp = dTemp + double.Parse(m_dtTable.Rows[i]["pre_bal_" + j].ToString());
                    }
                    if (Math.Round(dTemp, 5) == 0) 
                    {
                            if (m_dtTable.Rows[i]["sale_count"].ToString() == "0" && m_dtTable.Rows[i]["recv"].ToString() == "0")
                            {
                                // Delete only marks the row; it stays in Rows until AcceptChanges.
                                // Stepping forward by index therefore visits every row once.
                                m_dtTable.Rows[i].Delete();
                            }
                    }

                }
                m_dtTable.AcceptChanges();
            }
            #endregion
            #endregion

            #region (옵션)잔액 0 제외 리스트 초기화
            ////잔액 0 제외 에서 체크 해제시
            if (isChecked[1] == false)
            {
                // When isChecked[1] is off, rows whose remainamount text is empty or exactly "0"
                // are deleted. The test compares the value's string form, not a number.
                for (int i = 0; i < m_dtTable.Rows.Count; i++)
                {
                    if (m_dtTable.Rows[i]["remainamount"].ToString() == "" || m_dtTable.Rows[i]["remainamount"].ToString() == "0") 
                    {
                        m_dtTable.Rows[i].Delete();                        
                    }
                }
                m_dtTable.AcceptChanges();
            }
            #endregion
            #region 연동경과일
            // Weblink always fills last_dealdate and delay_day from the latest receipt, and
            // last_dealdate2 and delay_day2 from the latest deal. Outside Weblink the same work
            // depends on isChecked[0] and a form setting.
            if (GVar.ConfigDB.AddonWeblink)
            {
                #region 연동
                {
                    string sTableName = string.Empty;
                    string sTableName2 = string.Empty;

                    sTableName = m_TableName2;
                    sTableName2 = m_TableName_M;

                    // Both columns are added as strings after the query, so they hold yyyy-MM-dd
                    // text rather than dates.
                    m_dtTable.Columns.Add(new DataColumn("last_dealdate", typeof(string)));
                    m_dtTable.Columns.Add(new DataColumn("last_dealdate2", typeof(string)));

                    string scode = "";
                    // Builds one 'ccode IN (...)' list from every remaining row's code. With no
                    // rows, scode stays empty and both lookups are skipped.
                    foreach (DataRow dr in m_dtTable.Rows)
                    {
                        sSQL = "";
                        if (string.IsNullOrEmpty(scode))
                            scode = "ccode IN (";
                        scode += string.Format("{0}, ", dr["code"]);
                    }

                    if (!string.IsNullOrEmpty(scode))
                    {
                        // Substring drops the final ', ', and a leading space lets the text follow
                        // ' WHERE' directly. Example: codes 5 and 9 give ' ccode IN (5, 9)'.
                        scode = " " + scode.Substring(0, scode.Length - 2) + ")";

                        #region 입금기준 Date DataTable
                        sSQL = "";
                        // Latest receipt date per customer (and project), ignoring receipts whose
                        // total is zero.
                        sSQL += "SELECT s.ccode AS ccode, MAX(s.dealdate) AS dealdate";
                        if( isChecked[7] )
                            sSQL += ",  s.gcode AS gcode";
                        sSQL += string.Format(" FROM {0} AS s", sTableName);
                        sSQL += " WHERE";
                        sSQL += scode;
                        sSQL += " AND s.total <> 0 ";
                        sSQL += " GROUP BY s.ccode";
                        if (isChecked[7])
                            sSQL += ", s.gcode";
                        DataTable xTable1 = GVar.Db.GetDataTable(sSQL, true, false);
                        #endregion
                        #region 판매기준 Date DataTable
                        sSQL = "";
                        // Latest deal date per customer. The detail table is joined so that gcode
                        // is available in project mode.
                        sSQL += "SELECT s.ccode AS ccode, MAX(s.dealdate) AS dealdate";
                        if( isChecked[7] )
                            sSQL += ", sd.gcode AS gcode";
                        sSQL += string.Format(" FROM {0} AS s", sTableName2);
                        sSQL += string.Format(" INNER JOIN {0} AS sd ON s.midx = sd.midx", m_TableName_D);
                        sSQL += " WHERE";
                        sSQL += scode;
                        sSQL += " GROUP BY s.ccode";
                        if (isChecked[7])
                            sSQL += ", sd.gcode";
                        DataTable xTable2 = GVar.Db.GetDataTable(sSQL, true, false);
                        #endregion

                        if (xTable1 != null)
                        {
                            // Primary keys are set on both tables so that Rows.Find can locate
                            // grid rows by code, or by code and gcode in project mode. m_dtTable's
                            // key is set again before each lookup loop.
                            if (isChecked[7])
                            {
                                GVar.Db.CreateTablePrimaryKey(xTable1, new string[] { "ccode", "gcode" });
                                GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code", "gcode" });
                            }
                            else
                            {
                                GVar.Db.CreateTablePrimaryKey(xTable1, new string[] { "ccode" });
                                GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });
                            }

                            // Each lookup row updates at most one grid row. Grid rows with no
                            // receipt keep delay_day 0 and an empty last_dealdate.
                            for (int i = 0; i < xTable1.Rows.Count; i++)
                            {
                                DataRow currRow = null;
                                if (isChecked[7])
                                    currRow = m_dtTable.Rows.Find(new string[] { xTable1.Rows[i]["ccode"].ToString(), xTable1.Rows[i]["gcode"].ToString() });
                                else
                                    currRow = m_dtTable.Rows.Find(xTable1.Rows[i]["ccode"].ToString());

                                if (currRow != null)
                                {
                                    // The delay is counted in whole days from the latest date to
                                    // now, and TimeSpan.Days drops the remainder. Example: a
                                    // receipt 10 days and 5 hours old gives 10.
                                    TimeSpan sd = DateTime.Now - Convert.ToDateTime(xTable1.Rows[i]["dealdate"].ToString());
                                    currRow["delay_day"] = sd.Days;
                                    currRow["last_dealdate"] = string.Format("{0:yyyy-MM-dd}", Convert.ToDateTime(xTable1.Rows[i]["dealdate"].ToString()));
                                }
                            }
                        }
                        if (xTable2 != null)
                        {
                            if (isChecked[7])
                            {
                                GVar.Db.CreateTablePrimaryKey(xTable2, new string[] { "ccode", "gcode" });
                                GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code", "gcode" });
                            }
                            else
                            {
                                GVar.Db.CreateTablePrimaryKey(xTable2, new string[] { "ccode" });
                                GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });
                            }

                            for (int i = 0; i < xTable2.Rows.Count; i++)
                            {
                                DataRow currRow = null;
                                if (isChecked[7])
                                    currRow = m_dtTable.Rows.Find(new string[] { xTable2.Rows[i]["ccode"].ToString(), xTable2.Rows[i]["gcode"].ToString() });
                                else
                                    currRow = m_dtTable.Rows.Find(xTable2.Rows[i]["ccode"].ToString());

                                if (currRow != null)
                                {
                                    TimeSpan sd = DateTime.Now - Convert.ToDateTime(xTable2.Rows[i]["dealdate"].ToString());
                                    // delay_day2 counts days since the latest deal, from the same
                                    // clock reading method.
                                    currRow["delay_day2"] = sd.Days;
                                    currRow["last_dealdate2"] = string.Format("{0:yyyy-MM-dd}", Convert.ToDateTime(xTable2.Rows[i]["dealdate"].ToString()));
                                }
                            }
                        }
                    }
                }
                #endregion
            }
            else
            {
                // Outside Weblink, dates are looked up only when isChecked[0] is set.
                if (isChecked[0])
                {
                    #region 비 연동
                    // A form setting, defaulting to "0", picks the table that drives delay_day. In
                    // mode 0 the receipt table does, and its latest date goes to last_dealdate. In
                    // mode 1 the deal table does, and its latest date goes to last_dealdate2. The
                    // other table fills the remaining date column.
                    int nMode = int.Parse(m_cfgForm.GetValue("미수_미불금현황_지연일계산기준", "0"));

                    string sTableName = string.Empty;
                    string sTableName2 = string.Empty;
                    string xDate = string.Empty;
                    string xDate2 = string.Empty;

                    if (nMode == 0) //0 이면 입금기준(예전:판매기준) : 상대테이블 입금, 본테이블 판매
                    {
                        sTableName = m_TableName2;
                        sTableName2 = m_TableName_M;
                        xDate = "last_dealdate";
                        xDate2 = "last_dealdate2";
                    }
                    else //1 이면 판매기준(예전:입금기준) : 상대테이블 판매, 본테이블 입금
                    {
                        sTableName = m_TableName_M;
                        sTableName2 = m_TableName2;
                        xDate = "last_dealdate2";
                        xDate2 = "last_dealdate";
                    }


                    m_dtTable.Columns.Add(new DataColumn("last_dealdate", typeof(string)));
                    m_dtTable.Columns.Add(new DataColumn("last_dealdate2", typeof(string)));

                    string scode = "";
                    foreach (DataRow dr in m_dtTable.Rows)
                    {
                        sSQL = "";
                        if (string.IsNullOrEmpty(scode))
                            scode = "ccode IN (";
                        scode += string.Format("{0}, ", dr["code"]);
                    }

                    if (!string.IsNullOrEmpty(scode))
                    {
                        scode = " " + scode.Substring(0, scode.Length - 2) + ")";

                        // The first lookup runs only when the last_dealdate or delay_day grid
                        // column is visible, so no query is spent when neither is shown.
                        if (dataGrid1.Columns["last_dealdate"].Visible || dataGrid1.Columns["delay_day"].Visible)
                        {
                            #region 입금기준 Date DataTable
                            sSQL = "";
                            sSQL += "SELECT s.ccode AS ccode, MAX(s.dealdate) AS dealdate";
                            if( isChecked[7] )
                            {
                                // gcode is taken from s.gcode on the receipt table in mode 0, and
                                // from sd.gcode on the deal detail in mode 1.
                                if (nMode == 0) //0 이면 입금기준 상대테이블(입금)
                                    sSQL += ",  s.gcode AS gcode";
                                else //1 이면 판매기준 본테이블(판매)
                                    sSQL += ", sd.gcode AS gcode";
                            }
                            sSQL += string.Format(" FROM {0} AS s", sTableName);

                            // In mode 1 sTableName is the deal master, so the detail table is
                            // joined to reach gcode. The non-zero total filter applies only in
                            // mode 0, on the receipt table.
                            if (nMode == 1)
                                sSQL += string.Format(" INNER JOIN {0} AS sd ON s.midx = sd.midx", m_TableName_D);

                            sSQL += " WHERE";
                            sSQL += scode;
                            //상대테이블(입금테이블) 0 이상 본테이블(판매테이블) 기준
                            if (nMode == 0)
                                sSQL += " AND s.total <> 0 ";
                            sSQL += "GROUP BY s.ccode";
                            if (isChecked[7])
                            {
                                if (nMode == 0) //0 이면 입금기준 상대테이블(입금)
                                    sSQL += ", s.gcode";
                                else //1 이면 판매기준 본테이블(판매)
                                    sSQL += ", sd.gcode";
                            }

                            DataTable xTable1 = GVar.Db.GetDataTable(sSQL, true, false);
                            #endregion
                            if (xTable1 != null)
                            {
                                if (isChecked[7])
                                {
                                    GVar.Db.CreateTablePrimaryKey(xTable1, new string[] { "ccode", "gcode" });
                                    GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code", "gcode" });
                                }
                                else
                                {
                                    GVar.Db.CreateTablePrimaryKey(xTable1, new string[] { "ccode" });
                                    GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });
                                }

                                for (int i = 0; i < xTable1.Rows.Count; i++)
                                {
                                    DataRow currRow = null;
                                    if (isChecked[7])
                                        currRow = m_dtTable.Rows.Find(new string[] { xTable1.Rows[i]["ccode"].ToString(), xTable1.Rows[i]["gcode"].ToString() });
                                    else
                                        currRow = m_dtTable.Rows.Find(xTable1.Rows[i]["ccode"].ToString());

                                    if (currRow != null)
                                    {
                                        TimeSpan sd = DateTime.Now - Convert.ToDateTime(xTable1.Rows[i]["dealdate"].ToString());
                                        currRow["delay_day"] = sd.Days;
                                        // The date goes into xDate: last_dealdate in mode 0,
                                        // last_dealdate2 in mode 1.
                                        currRow[xDate] = string.Format("{0:yyyy-MM-dd}", Convert.ToDateTime(xTable1.Rows[i]["dealdate"].ToString()));
                                    }
                                }
                            }
                        }

                        // The second lookup runs only when last_dealdate2 is visible, and writes a
                        // date into xDate2 without touching any delay column.
                        if (dataGrid1.Columns["last_dealdate2"].Visible)
                        {
                            #region 판매기준 Date DataTable
                            sSQL = "";
                            sSQL += "SELECT s.ccode AS ccode, MAX(s.dealdate) AS dealdate";
                            if( isChecked[7] )
                            {
                                if (nMode == 1)
                                    sSQL += ",  s.gcode AS gcode";
                                else
                                    sSQL += ", sd.gcode AS gcode";
                            }
                            sSQL += string.Format(" FROM {0} AS s", sTableName2);
                            // In mode 0, sTableName2 is the deal master, so the detail join for
                            // gcode is needed here instead of in the first lookup.
                            if (nMode == 0)
                                sSQL += string.Format(" INNER JOIN {0} AS sd ON s.midx = sd.midx", m_TableName_D);
                            sSQL += " WHERE";
                            sSQL += scode;
                            //상대테이블(판매테이블) 0 이상 본테이블(입금테이블) 기준
                            if (nMode == 1)
                                sSQL += " AND s.total <> 0 ";
                            sSQL += "GROUP BY s.ccode";
                            if (isChecked[7])
                            {
                                if (nMode == 1)
                                    sSQL += ", s.gcode";
                                else
                                    sSQL += ", sd.gcode";
                            }

                            DataTable xTable2 = GVar.Db.GetDataTable(sSQL, true, false);
                            #endregion
                            if (xTable2 != null)
                            {
                                if (isChecked[7])
                                {
                                    GVar.Db.CreateTablePrimaryKey(xTable2, new string[] { "ccode", "gcode" });
                                    GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code", "gcode" });
                                }
                                else
                                {
                                    GVar.Db.CreateTablePrimaryKey(xTable2, new string[] { "ccode" });
                                    GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });
                                }

                                for (int i = 0; i < xTable2.Rows.Count; i++)
                                {
                                    DataRow currRow = null;
                                    if (isChecked[7])
                                        currRow = m_dtTable.Rows.Find(new string[] { xTable2.Rows[i]["ccode"].ToString(), xTable2.Rows[i]["gcode"].ToString() });
                                    else
                                        currRow = m_dtTable.Rows.Find(xTable2.Rows[i]["ccode"].ToString());

                                    if (currRow != null)
                                    {
                                        currRow[xDate2] = string.Format("{0:yyyy-MM-dd}", Convert.ToDateTime(xTable2.Rows[i]["dealdate"].ToString()));
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                }
            }
            #endregion

            // The normal end: the dialog closes and dataGrid1 is bound straight to m_dtTable,
            // including any rows' new date and delay values and the columns added above.
            xWait.Close();
            dataGrid1.ItemsSource = m_dtTable;
        }
    }
}
