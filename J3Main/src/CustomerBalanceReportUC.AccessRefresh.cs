/*
 * Builds the customer balance grid in three stages. First an empty m_dtTable carrying the report's
 * columns is created. Next, a customer master query (m_dtTable_a) and many grouped aggregate
 * queries run, each stored in its own m_dtTable_* field. Finally a merge turns every master row
 * into one output row. Aggregates come from the tables named by m_TableName_M, m_TableName_D and
 * m_TableName2, and in EBiz.BizClient mode also from sale_m, sale_d and receive under a _s suffix.
 * The merged rows are then filtered, optionally spread into monthly buckets, stamped with
 * last-deal dates, sorted and bound to the grid.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using J3Main.DbObject;
using MjLib;
using MjWpfForms;

namespace J3Main {
    /// <summary>
    /// CustomerBalanceReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomerBalanceReportUC : MdiChildCommon {
        /// <summary>
        /// Reads many form fields besides its two arguments, including m_BizMode, isOption,
        /// isChecked, cmbDivide, m_sPrevFromDate, m_sFieldName and the m_TableName_* names, so
        /// these must be set before the call. sDateFrom and sDateTo are strings, and a format item
        /// has no effect on a string. They therefore go into the SQL exactly as given and must
        /// already be in the form the database compares.
        /// </summary>
        private void RefresHSheet_MDB(string sDateFrom, string sDateTo) {
            string sTableName = string.Empty;
            string sWhere = string.Empty;
            string sDbName = string.Empty;
            // This dialog is closed on every early return below and at the very end. Any new exit
            // path must close it as well.
            WaitDialog waitfm = new WaitDialog(this.Owner, Properties.Resources.Str04546);

            // This first query only defines m_dtTable's columns. Every column is a literal, and
            // the WHERE 1<>1 at the end keeps it from returning any rows.
            sTableName = "SELECT";

            // cur_bal exists only in EBiz.BizClient mode. The merge checks that the column exists
            // before filling it.
            if (m_BizMode == EBiz.BizClient) {
                sTableName += " 0 AS cur_bal,";
            }

            // These names must match the names the merge writes into. For example, the master
            // query's name column is copied into charge_name, and its charge2 column into
            // charge_name2.
            sTableName += " 0 AS code, '' AS code1, '' AS comp_name, '' AS comp_alias, '' AS telno, '' AS hpno, '' AS faxno, 0 AS delay_day, '' AS ceo_name, '' AS comp_sn, '' AS address, '' AS remarks, '' AS  charge_name";
            sTableName += ", '' AS charge_name2";
            sTableName += ", '' AS code2";
            sTableName += ", 0 AS settlement_day";
            // With AddonWeblink the table gains delay_day2, payment_cycle and limitdate. The
            // master queries select the same three columns under the same flag, so the merge can
            // find them.
            if (GVar.ConfigDB.AddonWeblink) {
                sTableName += ", 0 AS delay_day2";
                sTableName += ", '' AS payment_cycle";
                sTableName += ", '' AS limitdate";
            }
            sTableName += ", '' AS user_define1, '' AS user_define2, '' AS user_define3, '' AS user_define4, '' AS user_define5, '' AS user_define6, '' AS user_define7, '' AS user_define8";
            if (GVar.ConfigDB.AddonWeblink) sTableName += ", '' AS user_define9, '' AS user_define10, '' AS user_define11, '' AS user_define12, '' AS user_define13, '' AS user_define14, '' AS user_define15, '' AS user_define16";

            // Both branches add the same pre_bal column. The option changes only how pre_bal is
            // computed in the merge.
            if (isOption[0] == 1) {
                // 매출처 잔액 = 미입금 현재잔액 + 매출/수금 일계 + 미수총잔액 + 미불총잔액(매입/지급 일계)
                sTableName += ", 0 AS pre_bal";
            } else {
                // 매출처 잔액 = 미입금 현재잔액 + 매출/수금 일계
                sTableName += ", 0 AS pre_bal";
            }

            // Adds one bucket column per step of cmbDivide; for example, index 3 creates
            // pre_bal_1, pre_bal_2 and pre_bal_3. The month split later writes into these names,
            // and the zero fill in the merge walks the same 1..N range.
            if (cmbDivide.SelectedIndex > 0) {
                for (int i = 1; i <= cmbDivide.SelectedIndex; i++) {
                    sTableName += ", 0.0 AS pre_bal_" + i.ToString();
                }
            }

            // These amount columns are written by name in the merge, in the month split and in the
            // zero-balance filter, so renaming one here means renaming it in all of those places.
            sTableName += ", 0 AS sup_amt";
            sTableName += ", 0 AS vat";
            sTableName += ", 0 AS dc";
            sTableName += ", 0 AS tot_amt";

            if (isOption[0] == 1) {
                sTableName += ", 0 AS recv_dc";
            } else {
                sTableName += ", 0 AS recv_dc";
            }

            if (isOption[0] == 1) {
                sTableName += ", 0 AS recv";
            } else {
                sTableName += ", 0 AS recv";
            }

            if (isOption[0] == 1) {
                sTableName += ", 0 AS remainamount";
            } else if (isChecked[8]) {
                sTableName += ", 0 AS remainamount";
            } else {
                sTableName += ", 0 AS remainamount";
            }

            if (m_BizMode == EBiz.BizClient) {
                if (isOption[0] == 1) {
                    sTableName += ", 0 AS remainamount_sale";
                } else {
                    sTableName += ", 0 AS remainamount_sale";
                }
            }

            // taxRefund1 and taxRefund2 exist only with AddonTaxRefund. They are filled from the
            // current-period receipt totals.
            if (GVar.ConfigDB.AddonTaxRefund) {
                sTableName += ", 0 AS taxRefund1, 0 AS taxRefund2";
            }

            // pre_recv exists only when the report is split into months. It later holds the
            // receipts from m_sPrevFromDate onward that are applied to the buckets.
            if (cmbDivide.SelectedIndex > 0) {
                sTableName += ", 0 AS pre_recv";
            }

            // The three category names come from inner joins in the master query. Only customers
            // with rows in all three category tables appear.
            sTableName += " , '' AS cust_cate_name, '' AS cust_cate2_name, '' AS cust_cate3_name";
            sTableName += ", 0 AS limit_amt";
            if (GVar.ConfigDB.AddonWeblink) sTableName += ", 0 AS limit_amt_off_yn";
            if (GVar.ConfigDB.AddonValriNor) sTableName += ", 0 AS han_deposit_amt"; // AddonOption.0-11
            if (GVar.ConfigDB.AddonLebj6307 && GVar.License.RegisterID == "valvoza6307")sTableName += ", 0 AS valvoza_autopricedc";
            sTableName += ", 0 AS sale_count";
            sTableName += " , '' AS biz_status, '' AS biz_item, '' AS email";

            sTableName += ", '' AS cust_bankname, '' AS cust_accountholder, '' AS cust_bank_remarks, '' AS cust_bankbook";

            // In BizClient mode biztype is carried into the result row.
            if (m_BizMode == EBiz.BizClient) sTableName += ", 0 AS biztype";
            // When isChecked[7] is set, the result has one row per customer and site, so gcode and
            // const_name are needed here and in the GROUP BY of every aggregate below.
            if (isChecked[7]) {
                sTableName += ", 0 AS gcode, '' AS const_name";
            }

            // 1<>1 is never true, so GetDataTable returns an empty table that carries only the
            // column layout.
            sTableName += " FROM customers";
            sTableName += " WHERE";
            sTableName += " 1<>1";

            // Every query in this method is wrapped the same way: on failure it restores the
            // cursor, closes the wait dialog, reports the exception and returns before the grid is
            // rebound.
            try {
                // m_dtTable is replaced here, before any data is read. dataGrid1.ItemsSource is
                // assigned only on the last line, so an early return leaves the grid bound to
                // whatever it showed before.
                m_dtTable = GVar.Db.GetDataTable(sTableName, true, false);
            }
            catch (Exception ex) {
                Cursor = System.Windows.Input.Cursors.Arrow;
                waitfm.Close();
                GMod.ExceptionCommon(ex, true, "");
                return;
            }

            // Per-site mode. With no site chosen, the master query is a UNION ALL of two parts:
            // one row per customer (gcode 0, empty const_name, customer begin balance) and one row
            // per customer-site link (that site's begin balance). With a site chosen, only the
            // second part runs.
            if (isChecked[7] == true) {
                if (fbProject.Code == string.Empty || fbProject.Code == "0") {
                    // This SELECT and the one after UNION ALL must keep the same column count and
                    // order, including every conditional column, because UNION ALL matches columns
                    // by position.
                    sTableName = " SELECT c.code, c.code1, c.comp_name, c.comp_alias, c.telno";
                    sTableName += ", c.hpno, c.faxno, 0 AS delay_day, c.ceo_name, c.comp_sn";
                    // e.name is the name of the customer's charge employee. b.<m_sFieldName> is
                    // the begin balance that the merge reads as beginBal.
                    sTableName += ", CONCAT(c.addr_m, ' ', c.addr_d) AS address, c.remarks, e.name, b." + m_sFieldName;
                    sTableName += ", 0 AS gcode, '' AS const_name";
                    sTableName += ", cc1.name AS cust_cate_name, cc2.name AS cust_cate2_name, cc3.name AS cust_cate3_name";
                    sTableName += ", c.code2";
                    sTableName += ", c.settlement_day";
                    if (GVar.ConfigDB.AddonWeblink) {
                        sTableName += ", 0 AS delay_day2";
                        sTableName += ", c.payment_cycle";
                        sTableName += ", cl.limitdate";
                    }
                    sTableName += ", c.user_define1, c.user_define2, c.user_define3, c.user_define4, c.user_define5, c.user_define6, c.user_define7, c.user_define8";
                    if (GVar.ConfigDB.AddonWeblink) sTableName += ", c.user_define9, c.user_define10, c.user_define11, c.user_define12, c.user_define13, c.user_define14, c.user_define15, c.user_define16";
                    sTableName += ", c.limit_amt";
                    if (GVar.ConfigDB.AddonValriNor) sTableName += ", c.han_deposit_amt"; // AddonOption.0-11
                    if (GVar.ConfigDB.AddonLebj6307 && GVar.License.RegisterID == "valvoza6307") sTableName += ", c.valvoza_autopricedc";
                    if (GVar.ConfigDB.AddonWeblink) sTableName += ", c.limit_amt_off_yn";
                    sTableName += ", ee.name AS charge2";
                    sTableName += ", c.biz_status, c.biz_item, c.email";
                    sTableName += ", ba.name AS cust_bankname, c.cust_accountholder, c.cust_bank_remarks, c.cust_bankbook";
                    sTableName += ", IF(c.smsnonuse = 0, 'O', 'X') as smsnonuse_yn ";
                    sTableName += " FROM ";
                    // Each optional join below ends with a closing parenthesis, so
                    // AddonOfficesDirector and AddonWeblink each open one parenthesis here. The
                    // seven fixed parentheses that follow cover the b, e, ee, cc1, cc2, cc3 and ba
                    // joins.
                    if (GVar.ConfigDB.AddonOfficesDirector) {
                        // AddonOption.5-1-2 E_본지사관리
                        sTableName += " (";
                    }
                    if (GVar.ConfigDB.AddonWeblink) {
                        // AddonOption.4-3-6 W_WEB업무연결 + 결제주기적용
                        sTableName += " (";
                    }
                    sTableName += " (((((((customers AS c";
                    // With the office balance addon, a checked box and a chosen office, begin
                    // balances come from office_x_customer_begin_balance for that office. In every
                    // other case they come from customer_begin_balance.
                    if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                        // AddonOption.6.3 U_미수집계_거래처별(사무소)
                        if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0) {
                            sTableName += string.Format(" INNER JOIN office_x_customer_begin_balance AS b ON (c.code = b.ccode AND b.ocode = {0}))", cmbOffice.SelectedValue);
                        }
                        else {
                            sTableName += " INNER JOIN customer_begin_balance AS b ON (c.code = b.ccode))";
                        }
                    }
                    else {
                        sTableName += " INNER JOIN customer_begin_balance AS b ON (c.code = b.ccode))";
                    }
                    // These joins are inner joins. A customer whose first or second charge
                    // employee, or any of its three category codes, has no matching row is left
                    // out of the report.
                    sTableName += " INNER JOIN employees AS e ON (c.charge_code = e.code))";
                    sTableName += " INNER JOIN employees AS ee ON (c.charge_code2 = ee.code))";

                    sTableName += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                    sTableName += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                    sTableName += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";

                    // With AddonOfficesDirector, only customers whose office is listed as a sub
                    // office of the login user's office are kept.
                    if (GVar.ConfigDB.AddonOfficesDirector) {
                        // AddonOption.5-1-2 E_본지사관리
                        sTableName += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                    }
                    // cl carries each customer's latest limitdate. When chkLimitdate is checked,
                    // the join is INNER and the range test applies to that latest date, so only
                    // customers whose latest limit date falls in the range remain. Otherwise a
                    // LEFT join keeps every customer, with a null limitdate where none exists.
                    if (GVar.ConfigDB.AddonWeblink) {
                        // AddonOption.4-3-6 W_WEB업무연결
                        if (chkLimitdate.IsChecked == true) {
                            sTableName += " INNER JOIN(SELECT a.ccode, a.limitdate";
                        }
                        else {
                            sTableName += " LEFT JOIN(SELECT a.ccode, a.limitdate";
                        }
                        sTableName += " FROM (";
                        sTableName += " SELECT a.ccode, MAX(a.limitdate) AS limitdate";
                        sTableName += " FROM customer_limit AS a GROUP BY a.ccode";
                        sTableName += " ) AS a";
                        sTableName += " WHERE";
                        sTableName += " 1 = 1";
                        if (chkLimitdate.IsChecked == true) {
                            sTableName += string.Format(" AND a.limitdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpLimitdate.SelectedDate1, dtpLimitdate.SelectedDate2);
                        }
                        sTableName += " ) AS cl ON (c.code = cl.ccode))";
                    }
                    // LEFT join: a customer without a bank code stays in the report, with a null
                    // bank name.
                    sTableName += " LEFT JOIN bank AS ba ON (ba.code = c.cust_bankcode))";
                    // Only the begin-balance rows of one month are used: the month
                    // GetLastBeginMonth returns for the report's first date, with its dashes
                    // removed before it is compared with yyyymm.
                    sTableName = sTableName + " WHERE b.yyyymm = " + CallaVel.DbObject.Options.GetLastBeginMonth(GVar.Db, dtpDate.SelectedDate1).Replace("-", string.Empty);
                    // CreateWhere(false, ...) is appended directly after an existing WHERE
                    // condition, so its output has to continue that clause. Every query that
                    // writes its own date range uses this false form.
                    sTableName += CreateWhere(false, "");
                    // UNION ALL keeps both parts as they are, without a duplicate-removal pass.
                    sTableName += " UNION ALL";
                }

                // Site rows get empty telno and address. Their hpno, faxno and remarks come from
                // the site (e), not from the customer.
                sTableName += " SELECT c.code, c.code1, c.comp_name, c.comp_alias, '' AS telno";
                sTableName += ", e.hpno, e.faxno, 0 AS delay_day, c.ceo_name, c.comp_sn";
                // g.name is the site's charge employee rather than the customer's.
                // f.<m_sFieldName> is the begin balance stored per customer and site.
                sTableName += ", '' AS address, e.remarks, g.name, f." + m_sFieldName;
                sTableName += ", d.gcode, e.const_name";
                sTableName += ", cc1.name AS cust_cate_name, cc2.name AS cust_cate2_name, cc3.name AS cust_cate3_name";
                sTableName += ", c.code2";
                sTableName += ", c.settlement_day";
                if (GVar.ConfigDB.AddonWeblink) {
                    sTableName += ", 0 AS delay_day2";
                    sTableName += ", c.payment_cycle";
                    sTableName += ", cl.limitdate";
                }
                sTableName += ", c.user_define1, c.user_define2, c.user_define3, c.user_define4, c.user_define5, c.user_define6, c.user_define7, c.user_define8";
                if (GVar.ConfigDB.AddonWeblink) sTableName += ", c.user_define9, c.user_define10, c.user_define11, c.user_define12, c.user_define13, c.user_define14, c.user_define15, c.user_define16";
                sTableName += ", c.limit_amt";
                if (GVar.ConfigDB.AddonValriNor) sTableName += ", c.han_deposit_amt"; // AddonOption.0-11
                if (GVar.ConfigDB.AddonLebj6307 && GVar.License.RegisterID == "valvoza6307") sTableName += ", c.valvoza_autopricedc";
                if (GVar.ConfigDB.AddonWeblink) sTableName += ", c.limit_amt_off_yn";
                sTableName += ", g2.name AS charge2";
                sTableName += ", c.biz_status, c.biz_item, c.email";
                sTableName += ", ba.name AS cust_bankname, c.cust_accountholder, c.cust_bank_remarks, c.cust_bankbook";
                sTableName += ", IF(c.smsnonuse = 0, 'O', 'X') as smsnonuse_yn ";
                sTableName += " FROM ";
                if (GVar.ConfigDB.AddonOfficesDirector) {
                    // AddonOption.5-1-2 E_본지사관리
                    sTableName += " (";
                }
                if (GVar.ConfigDB.AddonWeblink) {
                    // AddonOption.4-3-6 W_WEB업무연결 + 결제주기적용
                    sTableName += " (";
                }
                // Nine opening parentheses for the nine fixed joins: d, e, f, g, g2, cc1, cc2, cc3
                // and ba.
                sTableName += " (((((((((customers AS c";
                sTableName += " INNER JOIN customer_x_constrt AS d ON (c.code = d.ccode))";
                sTableName += " INNER JOIN constrt AS e ON (d.gcode = e.code))";
                // The begin balance is matched on both customer and site, so a link with no
                // begin-balance row for that pair drops out.
                sTableName += " INNER JOIN constrt_begin_balance AS f ON c.code = f.ccode AND e.code = f.gcode)";
                // The site part joins the employee on the site's charge_code, while the second
                // charge name still comes from the customer's charge_code2.
                sTableName += " INNER JOIN employees AS g ON (e.charge_code = g.code))";
                sTableName += " INNER JOIN employees AS g2 ON (c.charge_code2 = g2.code))";
                sTableName += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                sTableName += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                sTableName += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";

                if (GVar.ConfigDB.AddonOfficesDirector) {
                    // AddonOption.5-1-2 E_본지사관리
                    sTableName += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                }
                if (GVar.ConfigDB.AddonWeblink) {
                    // AddonOption.4-3-6 W_WEB업무연결
                    if (chkLimitdate.IsChecked == true) {
                        sTableName += " INNER JOIN(SELECT a.ccode, a.limitdate";
                    }
                    else {
                        sTableName += " LEFT JOIN(SELECT a.ccode, a.limitdate";
                    }
                    sTableName += " FROM (";
                    sTableName += " SELECT a.ccode, MAX(a.limitdate) AS limitdate";
                    sTableName += " FROM customer_limit AS a GROUP BY a.ccode";
                    sTableName += " ) AS a";
                    sTableName += " WHERE";
                    sTableName += " 1 = 1";
                    if (chkLimitdate.IsChecked == true) {
                        sTableName += string.Format(" AND a.limitdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpLimitdate.SelectedDate1, dtpLimitdate.SelectedDate2);
                    }
                    sTableName += " ) AS cl ON (c.code = cl.ccode))";
                }
                sTableName += " LEFT JOIN bank AS ba ON (ba.code = c.cust_bankcode))";
                // Same begin-month rule as the customer part, applied to the per-site balances in
                // f.
                sTableName = sTableName + " WHERE f.yyyymm = " + CallaVel.DbObject.Options.GetLastBeginMonth(GVar.Db, dtpDate.SelectedDate1).Replace("-", string.Empty);
                sTableName += CreateWhere(false, "d");

                try {
                    m_dtTable_a = GVar.Db.GetDataTable(sTableName, true, false);
                }
                catch (Exception ex) {
                    Cursor = System.Windows.Input.Cursors.Arrow;
                    waitfm.Close();
                    GMod.ExceptionCommon(ex, true, "");
                    return;
                }
            }
            else {
                // Per-customer mode: one master row per customer, with its begin balance.
                sTableName = " SELECT c.code, c.code1, c.comp_name, c.comp_alias, c.telno";
                sTableName += ", c.hpno, c.faxno, 0 AS delay_day, c.ceo_name, c.comp_sn";
                // When site management is on and a site is picked, the begin balance column is
                // replaced by a zero literal under the same name. Every customer then starts from
                // 0 instead of its customer-wide begin balance.
                if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty) {
                    sTableName += ", CONCAT(c.addr_m, ' ', c.addr_d) AS address, c.remarks, e.name, '0' + 0.0 AS " + m_sFieldName;
                }
                else {
                    sTableName += ", CONCAT(c.addr_m, ' ', c.addr_d) AS address, c.remarks, e.name, b." + m_sFieldName;
                }
                sTableName += ", cc1.name AS cust_cate_name, cc2.name AS cust_cate2_name, cc3.name AS cust_cate3_name";
                sTableName += ", c.code2";
                sTableName += ", c.settlement_day";
                if (GVar.ConfigDB.AddonWeblink) {
                    sTableName += ", 0 AS delay_day2";
                    sTableName += ", c.payment_cycle";
                    sTableName += ", cl.limitdate";
                }
                sTableName += ", c.user_define1, c.user_define2, c.user_define3, c.user_define4, c.user_define5, c.user_define6, c.user_define7, c.user_define8";
                if (GVar.ConfigDB.AddonWeblink) sTableName += ", c.user_define9, c.user_define10, c.user_define11, c.user_define12, c.user_define13, c.user_define14, c.user_define15, c.user_define16";
                sTableName += ", c.limit_amt";
                if (GVar.ConfigDB.AddonValriNor) sTableName += ", c.han_deposit_amt"; // AddonOption.0-11
                if (GVar.ConfigDB.AddonLebj6307 && GVar.License.RegisterID == "valvoza6307") sTableName += ", c.valvoza_autopricedc";
                if (GVar.ConfigDB.AddonWeblink) sTableName += ", c.limit_amt_off_yn";
                sTableName += ", ee.name AS charge2";
                sTableName += ", c.biz_status, c.biz_item, c.email";
                sTableName += ", ba.name AS cust_bankname, c.cust_accountholder, c.cust_bank_remarks, c.cust_bankbook";
                // BizClient mode also reads the sale-side begin balance begin_recvbl and the
                // customer's biztype. The merge uses both for remainamount_sale and cur_bal.
                if (m_BizMode == EBiz.BizClient) sTableName += ", b.begin_recvbl, c.biztype";
                sTableName += ", IF(c.smsnonuse = 0, 'O', 'X') as smsnonuse_yn ";
                sTableName += " FROM ";
                if (GVar.ConfigDB.AddonOfficesDirector) {
                    // AddonOption.5-1-2 E_본지사관리
                    sTableName += " (";
                }
                if (GVar.ConfigDB.AddonWeblink) {
                    // AddonOption.4-3-6 W_WEB업무연결
                    sTableName += " (";
                }
                // Seven opening parentheses for the fixed joins b, e, ee, cc1, cc2, cc3 and ba.
                // The two optional joins open their own parentheses above.
                sTableName += " (((((((customers AS c";
                if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                    // AddonOption.6.3 U_미수집계_거래처별(사무소)
                    if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0) {
                        sTableName += string.Format(" INNER JOIN office_x_customer_begin_balance AS b ON (c.code = b.ccode AND b.ocode = {0}))", cmbOffice.SelectedValue);
                    }
                    else {
                        sTableName += " INNER JOIN customer_begin_balance AS b ON (c.code = b.ccode))";
                    }
                }
                else {
                    sTableName += " INNER JOIN customer_begin_balance AS b ON (c.code = b.ccode))";
                }

                sTableName += " INNER JOIN employees AS e ON (c.charge_code = e.code))";
                sTableName += " INNER JOIN employees AS ee ON (c.charge_code2 = ee.code))";

                sTableName += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                sTableName += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                sTableName += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";

                if (GVar.ConfigDB.AddonOfficesDirector) {
                    // AddonOption.5-1-2 E_본지사관리
                    sTableName += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                }
                if (GVar.ConfigDB.AddonWeblink) {
                    // AddonOption.4-3-6 W_WEB업무연결
                    if (chkLimitdate.IsChecked == true) {
                        sTableName += " INNER JOIN(SELECT a.ccode, a.limitdate";
                    }
                    else {
                        sTableName += " LEFT JOIN(SELECT a.ccode, a.limitdate";
                    }
                    sTableName += " FROM (";
                    sTableName += " SELECT a.ccode, MAX(a.limitdate) AS limitdate";
                    sTableName += " FROM customer_limit AS a GROUP BY a.ccode";
                    sTableName += " ) AS a";
                    sTableName += " WHERE";
                    sTableName += " 1 = 1";
                    if (chkLimitdate.IsChecked == true) {
                        sTableName += string.Format(" AND a.limitdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpLimitdate.SelectedDate1, dtpLimitdate.SelectedDate2);
                    }
                    sTableName += " ) AS cl ON (c.code = cl.ccode))";
                }
                sTableName += " LEFT JOIN bank AS ba ON (ba.code = c.cust_bankcode))";
                sTableName = sTableName + " WHERE b.yyyymm = " + CallaVel.DbObject.Options.GetLastBeginMonth(GVar.Db, dtpDate.SelectedDate1).Replace("-", string.Empty);
                sTableName += CreateWhere(false, "");

                try {
                    m_dtTable_a = GVar.Db.GetDataTable(sTableName, true, false);
                }
                catch (Exception ex) {
                    Cursor = System.Windows.Input.Cursors.Arrow;
                    waitfm.Close();
                    GMod.ExceptionCommon(ex, true, "");
                    return;
                }
            }

            // Splitting into months cuts the period at m_sPrevFromDate, so the prior-balance
            // window ends the day before it. For example, with m_sPrevFromDate on the first of a
            // month, the window ends on the last day of the previous month. Without a split the
            // window runs to sDateTo.
            string sPreBalDateTo = string.Empty;

            if (cmbDivide.SelectedIndex > 0) {
                sPreBalDateTo = GMod.AddDay(Convert.ToDateTime(m_sPrevFromDate), -1, "yyyy-MM-dd");
            }
            else {
                sPreBalDateTo = sDateTo;
            }

            // m_dtTable_b holds deal totals from sDateFrom to sPreBalDateTo per customer, and per
            // site in per-site mode. The merge reads it as priorDealTotal.
            sTableName = " SELECT s.ccode, SUM(sd.tot_amt) AS tot_amt";
            if (isChecked[7]) {
                sTableName += " ,sd.gcode";
            }
            sTableName += " FROM " + sDbName + "((" + m_TableName_M + " AS s";
            sTableName += " INNER JOIN " + m_TableName_D + " AS sd ON (s.midx = sd.midx))";
            sTableName += " INNER JOIN customers AS c ON (s.ccode = c.code))";

            if (GVar.ConfigDB.AddonOfficesDirector) {
                // AddonOption.5-1-2 E_본지사관리
                sTableName += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            }
            if (cmbCustomerCategory.SelectedIndex > 0) {
                sTableName += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
            }
            if (cmbCustomerCategory2.SelectedIndex > 0) {
                sTableName += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
            }
            if (cmbCustomerCategory3.SelectedIndex > 0) {
                sTableName += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
            }

            // BETWEEN includes both ends, so deals dated on either boundary are counted.
            sTableName += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sPreBalDateTo);

            // The detail alias sd is passed here because, in this join, the site code lives on the
            // detail rows.
            sTableName += CreateWhere(false, "sd");

            // Office rule repeated in every aggregate. If isChecked[9] is off and an office is
            // chosen, only that office's documents are summed. If isChecked[9] is on, the office
            // still limits them when the office balance addon is on and its box is checked.
            if (isChecked[9] == false && cmbOffice.SelectedIndex > 0) {
                sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
            }
            else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                // AddonOption.6.3 U_미수집계_거래처별(사무소)
                if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0) {
                    sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
            }

            // The GROUP BY must match the selected columns. gcode is grouped only when it was
            // selected above, in per-site mode.
            if (isChecked[7]) {
                sTableName += " GROUP BY s.ccode, sd.gcode";
            }
            else {
                sTableName += " GROUP BY s.ccode";
            }

            try {
                m_dtTable_b = GVar.Db.GetDataTable(sTableName, true, false);
            }
            catch (Exception ex) {
                Cursor = System.Windows.Input.Cursors.Arrow;
                waitfm.Close();
                GMod.ExceptionCommon(ex, true, "");
                return;
            }

            // These two receipt totals exist only when months are split. Both start at
            // m_sPrevFromDate and are negated, so they can be added straight onto a balance. For
            // example, a receipt of 100 with a discount of 5 and no points is stored as -105.
            if (cmbDivide.SelectedIndex > 0) {
                sTableName = " SELECT s.ccode, SUM(s.amount + s.dc + s.usepoint) * -1 AS tot_amt";
                if (isChecked[7]) {
                    sTableName += " , s.gcode";
                }
                sTableName += " FROM " + sDbName + "(" + m_TableName2 + " AS s";
                sTableName += " INNER JOIN customers AS c ON (s.ccode = c.code))";

                if (GVar.ConfigDB.AddonOfficesDirector) {
                    // AddonOption.5-1-2 E_본지사관리
                    sTableName += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                }
                if (cmbCustomerCategory.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                }

                if (isChecked[8]) {
                    // m_dtTable_c1 (read as divideRecv and written to pre_recv) ends at
                    // dtpDate.Text2 when isChecked[8] is set, and at sDateTo otherwise.
                    sTableName += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", m_sPrevFromDate, dtpDate.Text2); // 3개월 미수
                }
                else {
                    sTableName += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", m_sPrevFromDate, sDateTo);
                }

                sTableName += CreateWhere(false, "s");

                if (isChecked[9] == false && cmbOffice.SelectedIndex > 0) {
                    sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
                else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                    // AddonOption.6.3 U_미수집계_거래처별(사무소)
                    if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0) {
                        sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                }

                // When isOption[0] is 1, only receipts not tied to a deal (dealidx null or 0) are
                // summed here. Receipts tied to a deal are summed separately through their deal
                // further down.
                if (isOption[0] == 1) {
                    sTableName += " AND (s.dealidx IS NULL OR s.dealidx = 0 )";
                }

                if (isChecked[7]) {
                    sTableName += " GROUP BY s.ccode, s.gcode";
                }
                else {
                    sTableName += " GROUP BY s.ccode";
                }

                try {
                    m_dtTable_c1 = GVar.Db.GetDataTable(sTableName, true, false);
                }
                catch (Exception ex) {
                    Cursor = System.Windows.Input.Cursors.Arrow;
                    waitfm.Close();
                    GMod.ExceptionCommon(ex, true, "");
                    return;
                }

                // m_dtTable_c2 always ends at dtpDate.Text2, whatever isChecked[8] says.
                sTableName = " SELECT s.ccode, SUM(s.amount + s.dc + s.usepoint) * -1 AS tot_amt";
                if (isChecked[7]) {
                    sTableName += " , s.gcode";
                }
                sTableName += " FROM " + sDbName + "(" + m_TableName2 + " AS s";
                sTableName += " INNER JOIN customers AS c ON (s.ccode = c.code))";

                if (cmbCustomerCategory.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                }
                if (GVar.ConfigDB.AddonOfficesDirector) {
                    // AddonOption.5-1-2 E_본지사관리
                    sTableName += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                }
                // Unlike m_dtTable_c1, the end date here is fixed to the date picker's second
                // date.
                sTableName += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", m_sPrevFromDate, dtpDate.Text2);
                sTableName += CreateWhere(false, "s");

                if (isChecked[9] == false && cmbOffice.SelectedIndex > 0) {
                    sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
                else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                    // AddonOption.6.3 U_미수집계_거래처별(사무소)
                    if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0) {
                        sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                }
                if (isOption[0] == 1) {
                    sTableName += " AND (s.dealidx IS NULL OR s.dealidx = 0 )";
                }

                if (isChecked[7]) {
                    sTableName += " GROUP BY s.ccode, s.gcode";
                }
                else {
                    sTableName += " GROUP BY s.ccode";
                }

                try {
                    m_dtTable_c2 = GVar.Db.GetDataTable(sTableName, true, false);
                }
                catch (Exception ex) {
                    Cursor = System.Windows.Input.Cursors.Arrow;
                    waitfm.Close();
                    GMod.ExceptionCommon(ex, true, "");
                    return;
                }
            }

            // m_dtTable_c holds negated receipts in the prior window and is read as priorRecv.
            sTableName = " SELECT s.ccode, SUM(s.amount + s.dc + s.usepoint) * -1 AS tot_amt";
            if (isChecked[7]) {
                sTableName += " , s.gcode";
            }
            sTableName += " FROM " + sDbName + "(" + m_TableName2 + " AS s";
            sTableName += " INNER JOIN customers AS c ON (s.ccode = c.code))";

            if (cmbCustomerCategory.SelectedIndex > 0) {
                sTableName += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
            }
            if (cmbCustomerCategory2.SelectedIndex > 0) {
                sTableName += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
            }
            if (cmbCustomerCategory3.SelectedIndex > 0) {
                sTableName += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
            }
            if (GVar.ConfigDB.AddonOfficesDirector) {
                // AddonOption.5-1-2 E_본지사관리
                sTableName += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            }
            if (cmbDivide.SelectedIndex > 0) {
                // This window ends on the same day as sPreBalDateTo, so deals and receipts in
                // pre_bal cover the same days.
                sTableName += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, GMod.AddDay(Convert.ToDateTime(m_sPrevFromDate), -1, "yyyy-MM-dd"));
            }
            else {
                sTableName += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
            }
            sTableName += CreateWhere(false, "s");

            if (isChecked[9] == false && cmbOffice.SelectedIndex > 0) {
                sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
            }
            else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                // AddonOption.6.3 U_미수집계_거래처별(사무소)
                if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0) {
                    sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
            }

            if (isOption[0] == 1) {
                sTableName += " AND (s.dealidx IS NULL OR s.dealidx = 0)";
            }

            if (isChecked[7]) {
                sTableName += " GROUP BY s.ccode, s.gcode";
            }
            else {
                sTableName += " GROUP BY s.ccode";
            }

            try {
                m_dtTable_c = GVar.Db.GetDataTable(sTableName, true, false);
            }
            catch (Exception ex) {
                Cursor = System.Windows.Input.Cursors.Arrow;
                waitfm.Close();
                GMod.ExceptionCommon(ex, true, "");
                return;
            }

            // m_dtTable_d holds the current period's supply amount, VAT, discount and total per
            // customer. COUNT(*) runs over the header-detail join, so it counts detail lines, not
            // deal headers.
            sTableName = " SELECT s.ccode, SUM(sd.sup_amt) AS sumamt, SUM(sd.vat) AS sumvat, SUM(sd.dc) AS sumdc, SUM(sd.tot_amt) AS sumtot";
            sTableName += ", COUNT(*) as sale_count";
            if (isChecked[7]) {
                sTableName += " , sd.gcode";
            }
            sTableName += " FROM " + sDbName + "((" + m_TableName_M + " AS s";
            sTableName += " INNER JOIN " + m_TableName_D + " AS sd ON (s.midx = sd.midx))";
            sTableName += " INNER JOIN customers AS c ON (c.code = s.ccode))";

            if (GVar.ConfigDB.AddonOfficesDirector) {
                // AddonOption.5-1-2 E_본지사관리
                sTableName += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            }
            if (cmbCustomerCategory.SelectedIndex > 0) {
                sTableName += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
            }
            if (cmbCustomerCategory2.SelectedIndex > 0) {
                sTableName += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
            }
            if (cmbCustomerCategory3.SelectedIndex > 0) {
                sTableName += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
            }

            // No date clause is written here. Only queries without a WHERE of their own pass true
            // as CreateWhere's first argument, so CreateWhere has to supply the clause.
            sTableName += CreateWhere(true, "sd");

            if (isChecked[9] == false && cmbOffice.SelectedIndex > 0) {
                sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
            }
            else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                // AddonOption.6.3 U_미수집계_거래처별(사무소)
                if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0) {
                    sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
            }

            if (isChecked[7]) {
                sTableName += " GROUP BY s.ccode, sd.gcode";
            }
            else {
                sTableName += " GROUP BY s.ccode";
            }

            try {
                m_dtTable_d = GVar.Db.GetDataTable(sTableName, true, false);
            }
            catch (Exception ex) {
                Cursor = System.Windows.Input.Cursors.Arrow;
                waitfm.Close();
                GMod.ExceptionCommon(ex, true, "");
                return;
            }

            // m_dtTable_e holds current-period receipts, with the discount (sumdc) kept apart from
            // amount plus points (tot_amt). Unlike the prior-window receipt tables, these sums are
            // not negated, so the merge subtracts them.
            if (GVar.ConfigDB.AddonTaxRefund) {
                // AddonOption.4-3-3 T_조세특례환급
                sTableName = " SELECT s.ccode, SUM(s.dc) AS sumdc, SUM(s.amount + s.usepoint) AS tot_amt";
                // Refunds are split by refund_type 0 and 1 through the LEFT join to taxrefunddata.
                // A receipt with no refund record yields a null type, so the CASE adds 0 to both
                // totals.
                sTableName += ", SUM(CASE WHEN t.refund_type = 0 THEN s.taxRefund  ELSE 0 END) AS taxRefund1";
                sTableName += ", SUM(CASE WHEN t.refund_type = 1 THEN s.taxRefund  ELSE 0 END) AS taxRefund2";
            }
            else {
                sTableName = " SELECT s.ccode, SUM(s.dc) AS sumdc, SUM(s.amount + s.usepoint) AS tot_amt";
            }
            if (isChecked[7]) {
                sTableName += ", s.gcode";
            }
            sTableName += " FROM " + sDbName + "(" + m_TableName2 + " AS s";
            sTableName += " INNER JOIN customers AS c ON (s.ccode = c.code))";

            if (GVar.ConfigDB.AddonOfficesDirector) {
                // AddonOption.5-1-2 E_본지사관리
                sTableName += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            }
            if (GVar.ConfigDB.AddonTaxRefund) {
                // AddonOption.4-3-3 T_조세특례환급
                sTableName += " LEFT JOIN taxrefunddata AS t ON s.taxRefund_Key = t.midx";
            }
            if (cmbCustomerCategory.SelectedIndex > 0) {
                sTableName += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
            }
            if (cmbCustomerCategory2.SelectedIndex > 0) {
                sTableName += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
            }
            if (cmbCustomerCategory3.SelectedIndex > 0) {
                sTableName += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
            }

            // Same current-period form as m_dtTable_d, with the receipt alias s as the prefix.
            sTableName += CreateWhere(true, "s");

            if (isChecked[9] == false && cmbOffice.SelectedIndex > 0) {
                sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
            }
            else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                // AddonOption.6.3 U_미수집계_거래처별(사무소)
                if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0) {
                    sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
            }

            if (isOption[0] == 1) {
                sTableName += " AND (s.dealidx IS NULL OR dealidx = 0)";
            }

            if (isChecked[7]) {
                sTableName += " GROUP BY s.ccode, s.gcode";
            }
            else {
                sTableName += " GROUP BY s.ccode";
            }

            try {
                m_dtTable_e = GVar.Db.GetDataTable(sTableName, true, false);
            }
            catch (Exception ex) {
                Cursor = System.Windows.Input.Cursors.Arrow;
                waitfm.Close();
                GMod.ExceptionCommon(ex, true, "");
                return;
            }

            // Deal-linked receipts are read only when isOption[0] is 1. These are receipts joined
            // to a deal header through dealidx = midx, grouped by the deal's customer.
            if (isOption[0] == 1) {
                // m_dtTable_recv_c holds negated linked receipts whose deal date (not the
                // receipt's own date) falls in the prior window. The merge reads it as
                // priorLinkedRecv.
                sTableName = " SELECT s.ccode, SUM(r.amount + r.dc + r.usepoint) * -1 AS tot_amt";
                if (isChecked[7]) {
                    sTableName += " , r.gcode";
                }
                sTableName += " FROM " + sDbName + "((" + m_TableName_M + " AS s";
                sTableName += " INNER JOIN " + m_TableName2 + " AS r ON (s.midx = r.dealidx))";
                sTableName += " INNER JOIN customers AS c ON (c.code = s.ccode))";

                if (GVar.ConfigDB.AddonOfficesDirector) {
                    // AddonOption.5-1-2 E_본지사관리
                    sTableName += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                }
                if (cmbCustomerCategory.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                }

                if (cmbDivide.SelectedIndex > 0) {
                    sTableName += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, GMod.AddDay(Convert.ToDateTime(m_sPrevFromDate), -1, "yyyy-MM-dd"));
                }
                else {
                    sTableName += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
                }
                // The receipt alias r is passed, so conditions built by CreateWhere apply to the
                // receipt rows, while the date test above stays on the deal.
                sTableName += CreateWhere(false, "r");

                if (isChecked[9] == false && cmbOffice.SelectedIndex > 0) {
                    sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
                else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                    // AddonOption.6.3 U_미수집계_거래처별(사무소)
                    if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0) {
                        sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                }

                if (isChecked[7]) {
                    sTableName += " GROUP BY s.ccode, r.gcode";
                }
                else {
                    sTableName += " GROUP BY s.ccode";
                }

                try {
                    m_dtTable_recv_c = GVar.Db.GetDataTable(sTableName, true, false);
                }
                catch (Exception ex) {
                    Cursor = System.Windows.Input.Cursors.Arrow;
                    waitfm.Close();
                    GMod.ExceptionCommon(ex, true, "");
                    return;
                }

                // m_dtTable_recv_e holds current-period linked receipts. They are kept positive
                // with the discount apart, and the merge subtracts them.
                sTableName = " SELECT s.ccode, SUM(r.dc) AS sumdc, SUM(r.amount + r.usepoint) AS tot_amt";
                if (isChecked[7]) {
                    sTableName += " , r.gcode";
                }
                sTableName += " FROM " + sDbName + "((" + m_TableName_M + " AS s";
                sTableName += " INNER JOIN " + m_TableName2 + " AS r ON (s.midx = r.dealidx))";
                sTableName += " INNER JOIN customers AS c ON (c.code = s.ccode))";

                if (GVar.ConfigDB.AddonOfficesDirector) {
                    // AddonOption.5-1-2 E_본지사관리
                    sTableName += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                }
                if (cmbCustomerCategory.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                }

                // Current-period form again: CreateWhere(true, ...) supplies the WHERE for the
                // receipt alias.
                sTableName += CreateWhere(true, "r");

                if (isChecked[9] == false && cmbOffice.SelectedIndex > 0) {
                    sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
                else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                    // AddonOption.6.3 U_미수집계_거래처별(사무소)
                    if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0) {
                        sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                }

                if (isChecked[7]) {
                    sTableName += " GROUP BY s.ccode, r.gcode";
                }
                else {
                    sTableName += " GROUP BY s.ccode";
                }

                try {
                    m_dtTable_recv_e = GVar.Db.GetDataTable(sTableName, true, false);
                }
                catch (Exception ex) {
                    Cursor = System.Windows.Input.Cursors.Arrow;
                    waitfm.Close();
                    GMod.ExceptionCommon(ex, true, "");
                    return;
                }

                // The next three queries sum receipts whose dealidx points at no existing deal
                // header. m_dtTable_recv_g spans m_sPrevFromDate to sDateTo and runs only when
                // months are split.
                if (cmbDivide.SelectedIndex > 0) {
                    sTableName = " SELECT s.ccode, SUM(s.amount + s.dc + s.usepoint) * -1 AS tot_amt";
                    if (isChecked[7]) {
                        sTableName += " , s.gcode";
                    }
                    sTableName += " FROM " + sDbName + "((" + m_TableName2 + " AS s";
                    sTableName += " INNER JOIN customers AS c ON (c.code = s.ccode))";

                    if (GVar.ConfigDB.AddonOfficesDirector) {
                        // AddonOption.5-1-2 E_본지사관리
                        sTableName += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                    }
                    // The LEFT join to the deal header is what lets the m.midx is null test below
                    // find these receipts.
                    sTableName += " LEFT JOIN " + m_TableName_M + " AS m ON (m.midx = s.dealidx))";
                    if (cmbCustomerCategory.SelectedIndex > 0) {
                        sTableName += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                    }
                    if (cmbCustomerCategory2.SelectedIndex > 0) {
                        sTableName += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                    }
                    if (cmbCustomerCategory3.SelectedIndex > 0) {
                        sTableName += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                    }

                    // These windows test the receipt's own date, unlike the linked-receipt
                    // queries, which test the deal's date.
                    sTableName += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", m_sPrevFromDate, sDateTo);
                    sTableName += CreateWhere(false, "s");

                    if (isChecked[9] == false && cmbOffice.SelectedIndex > 0) {
                        sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                    else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                        // AddonOption.6.3 U_미수집계_거래처별(사무소)
                        if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0) {
                            sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                        }
                    }

                    // dealidx > 0 together with m.midx is null keeps only receipts that name a
                    // deal which is not in the header table.
                    sTableName += " AND s.dealidx > 0 AND m.midx is null";

                    if (isChecked[7]) {
                        sTableName += " GROUP BY s.ccode, s.gcode";
                    }
                    else {
                        sTableName += " GROUP BY s.ccode";
                    }

                    try {
                        m_dtTable_recv_g = GVar.Db.GetDataTable(sTableName, true, false);
                    }
                    catch (Exception ex) {
                        Cursor = System.Windows.Input.Cursors.Arrow;
                        waitfm.Close();
                        GMod.ExceptionCommon(ex, true, "");
                        return;
                    }
                }

                // m_dtTable_recv_f holds the same receipts over the prior window, negated. The
                // merge reads it as priorOrphanRecv.
                sTableName = " SELECT s.ccode, SUM(s.amount + s.dc + s.usepoint) * -1 AS tot_amt";
                if (isChecked[7]) {
                    sTableName += " , s.gcode";
                }
                sTableName += " FROM " + sDbName + "((" + m_TableName2 + " AS s";
                sTableName += " INNER JOIN customers AS c ON (c.code = s.ccode))";

                if (GVar.ConfigDB.AddonOfficesDirector) {
                    // AddonOption.5-1-2 E_본지사관리
                    sTableName += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                }
                sTableName += " LEFT JOIN " + m_TableName_M + " AS m ON (m.midx = s.dealidx))";
                if (cmbCustomerCategory.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                }
                if (cmbDivide.SelectedIndex > 0) {
                    sTableName += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, GMod.AddDay(Convert.ToDateTime(m_sPrevFromDate), -1, "yyyy-MM-dd"));
                }
                else {
                    sTableName += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
                }
                sTableName += CreateWhere(false, "s");

                if (isChecked[9] == false && cmbOffice.SelectedIndex > 0) {
                    sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
                else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                    // AddonOption.6.3 U_미수집계_거래처별(사무소)
                    if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0) {
                        sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                }
                // Same orphan test as m_dtTable_recv_g.
                sTableName += " AND s.dealidx > 0 AND m.midx is null";

                if (isChecked[7]) {
                    sTableName += " GROUP BY s.ccode, s.gcode";
                }
                else {
                    sTableName += " GROUP BY s.ccode";
                }

                try {
                    m_dtTable_recv_f = GVar.Db.GetDataTable(sTableName, true, false);
                }
                catch (Exception ex) {
                    Cursor = System.Windows.Input.Cursors.Arrow;
                    waitfm.Close();
                    GMod.ExceptionCommon(ex, true, "");
                    return;
                }

                // m_dtTable_recv_h holds these receipts for the current period, kept positive with
                // the discount apart.
                if (GVar.ConfigDB.AddonTaxRefund) {
                    // AddonOption.4-3-3 T_조세특례환급
                    sTableName = " SELECT s.ccode, SUM(s.dc) AS sumdc, SUM(s.amount + s.usepoint) AS tot_amt, SUM(CASE WHEN t.refund_type IN (0, 1) THEN t.refund_price  ELSE 0 END) AS taxRefund";
                }
                else {
                    sTableName = " SELECT s.ccode, SUM(s.dc) AS sumdc, SUM(s.amount + s.usepoint) AS tot_amt";
                }
                if (isChecked[7]) {
                    sTableName += " , s.gcode";
                }
                sTableName += " FROM " + sDbName + "((" + m_TableName2 + " AS s";
                sTableName += " INNER JOIN customers AS c ON (c.code = s.ccode))";

                if (GVar.ConfigDB.AddonOfficesDirector) {
                    // AddonOption.5-1-2 E_본지사관리
                    sTableName += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                }
                sTableName += " LEFT JOIN " + m_TableName_M + " AS m ON (m.midx = s.dealidx))";
                // Receipts with no refund record count 0 in the taxRefund sum because the join is
                // LEFT.
                if (GVar.ConfigDB.AddonTaxRefund) {
                    // AddonOption.4-3-3 T_조세특례환급
                    sTableName += " LEFT JOIN taxrefunddata AS t ON s.taxRefund_Key = t.midx";
                }

                if (cmbCustomerCategory.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                }
                sTableName += CreateWhere(true, "s");

                if (isChecked[9] == false && cmbOffice.SelectedIndex > 0) {
                    sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
                else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                    // AddonOption.6.3 U_미수집계_거래처별(사무소)
                    if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0) {
                        sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                }
                sTableName += " AND s.dealidx > 0 AND m.midx is null";

                if (isChecked[7]) {
                    sTableName += " GROUP BY s.ccode, s.gcode";
                }
                else {
                    sTableName += " GROUP BY s.ccode";
                }

                try {
                    m_dtTable_recv_h = GVar.Db.GetDataTable(sTableName, true, false);
                }
                catch (Exception ex) {
                    Cursor = System.Windows.Input.Cursors.Arrow;
                    waitfm.Close();
                    GMod.ExceptionCommon(ex, true, "");
                    return;
                }
            }

            // In BizClient mode the whole family of queries runs again against sale_m, sale_d and
            // receive, with the same windows and filters. The _s results feed only
            // remainamount_sale and, through it, cur_bal.
            if (m_BizMode == EBiz.BizClient) { 
                sTableName = " SELECT s.ccode, SUM(sd.tot_amt) AS tot_amt";
                if (isChecked[7]) {
                    sTableName += " ,sd.gcode";
                }
                // Fixed table names are used here, unlike the m_TableName_* names above.
                sTableName += " FROM " + sDbName + "((sale_m AS s";
                sTableName += " INNER JOIN sale_d AS sd ON (s.midx = sd.midx))";
                sTableName += " INNER JOIN customers AS c ON (s.ccode = c.code))";

                if (GVar.ConfigDB.AddonOfficesDirector) {
                    // AddonOption.5-1-2 E_본지사관리
                    sTableName += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                }
                if (cmbCustomerCategory.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                }

                // Same prior window as m_dtTable_b, ending at sPreBalDateTo.
                sTableName += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sPreBalDateTo);

                sTableName += CreateWhere(false, "sd");

                if (isChecked[9] == false && cmbOffice.SelectedIndex > 0) {
                    sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
                else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                    // AddonOption.6.3 U_미수집계_거래처별(사무소)
                    if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0) {
                        sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                }

                if (isChecked[7]) {
                    sTableName += " GROUP BY s.ccode, sd.gcode";
                }
                else {
                    sTableName += " GROUP BY s.ccode";
                }

                try {
                    m_dtTable_b_s = GVar.Db.GetDataTable(sTableName, true, false);
                }
                catch (Exception ex) {
                    Cursor = System.Windows.Input.Cursors.Arrow;
                    waitfm.Close();
                    GMod.ExceptionCommon(ex, true, "");
                    return;
                }

                // c1_s and c2_s mirror m_dtTable_c1 and m_dtTable_c2 on receive. c1_s is read as
                // saleDivideRecv.
                if (cmbDivide.SelectedIndex > 0) {
                    sTableName = " SELECT s.ccode, SUM(s.amount + s.dc + s.usepoint) * -1 AS tot_amt";
                    if (isChecked[7]) {
                        sTableName += " , s.gcode";
                    }
                    sTableName += " FROM " + sDbName + "(receive AS s";
                    sTableName += " INNER JOIN customers AS c ON (s.ccode = c.code))";

                    if (GVar.ConfigDB.AddonOfficesDirector) {
                        // AddonOption.5-1-2 E_본지사관리
                        sTableName += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                    }

                    if (cmbCustomerCategory.SelectedIndex > 0) {
                        sTableName += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                    }
                    if (cmbCustomerCategory2.SelectedIndex > 0) {
                        sTableName += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                    }
                    if (cmbCustomerCategory3.SelectedIndex > 0) {
                        sTableName += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                    }

                    // Same isChecked[8] choice of end date as m_dtTable_c1.
                    if (isChecked[8]) {
                        sTableName += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", m_sPrevFromDate, dtpDate.Text2); // 3개월 미수
                    }
                    else {
                        sTableName += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", m_sPrevFromDate, sDateTo);
                    }

                    sTableName += CreateWhere(false, "s");

                    if (isChecked[9] == false && cmbOffice.SelectedIndex > 0) {
                        sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                    else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                        // AddonOption.6.3 U_미수집계_거래처별(사무소)
                        if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0) {
                            sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                        }
                    }
                    if (isOption[0] == 1) {
                        sTableName += " AND (s.dealidx IS NULL OR s.dealidx = 0 )";
                    }

                    if (isChecked[7]) {
                        sTableName += " GROUP BY s.ccode, s.gcode";
                    }
                    else {
                        sTableName += " GROUP BY s.ccode";
                    }

                    try {
                        m_dtTable_c1_s = GVar.Db.GetDataTable(sTableName, true, false);
                    }
                    catch (Exception ex) {
                        Cursor = System.Windows.Input.Cursors.Arrow;
                        waitfm.Close();
                        GMod.ExceptionCommon(ex, true, "");
                        return;
                    }

                    sTableName = " SELECT s.ccode, SUM(s.amount + s.dc + s.usepoint) * -1 AS tot_amt";
                    if (isChecked[7]) {
                        sTableName += " , s.gcode";
                    }
                    sTableName += " FROM " + sDbName + "(receive AS s";
                    sTableName += " INNER JOIN customers AS c ON (s.ccode = c.code))";

                    if (cmbCustomerCategory.SelectedIndex > 0) {
                        sTableName += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                    }
                    if (cmbCustomerCategory2.SelectedIndex > 0) {
                        sTableName += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                    }
                    if (cmbCustomerCategory3.SelectedIndex > 0) {
                        sTableName += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                    }
                    if (GVar.ConfigDB.AddonOfficesDirector) {
                        // AddonOption.5-1-2 E_본지사관리
                        sTableName += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                    }
                    sTableName += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", m_sPrevFromDate, dtpDate.Text2);
                    sTableName += CreateWhere(false, "s");

                    if (isChecked[9] == false && cmbOffice.SelectedIndex > 0) {
                        sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                    else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                        // AddonOption.6.3 U_미수집계_거래처별(사무소)
                        if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0) {
                            sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                        }
                    }
                    if (isOption[0] == 1) {
                        sTableName += " AND (s.dealidx IS NULL OR s.dealidx = 0 )";
                    }

                    if (isChecked[7]) {
                        sTableName += " GROUP BY s.ccode, s.gcode";
                    }
                    else {
                        sTableName += " GROUP BY s.ccode";
                    }

                    try {
                        m_dtTable_c2_s = GVar.Db.GetDataTable(sTableName, true, false);
                    }
                    catch (Exception ex) {
                        Cursor = System.Windows.Input.Cursors.Arrow;
                        waitfm.Close();
                        GMod.ExceptionCommon(ex, true, "");
                        return;
                    }
                }

                // c_s mirrors m_dtTable_c: negated prior-window receipts from receive, read as
                // salePriorRecv.
                sTableName = " SELECT s.ccode, SUM(s.amount + s.dc + s.usepoint) * -1 AS tot_amt";
                if (isChecked[7]) {
                    sTableName += " , s.gcode";
                }
                sTableName += " FROM " + sDbName + "(receive AS s";
                sTableName += " INNER JOIN customers AS c ON (s.ccode = c.code))";

                if (cmbCustomerCategory.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                }
                if (GVar.ConfigDB.AddonOfficesDirector) {
                    // AddonOption.5-1-2 E_본지사관리
                    sTableName += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                }
                if (cmbDivide.SelectedIndex > 0) {
                    sTableName += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, GMod.AddDay(Convert.ToDateTime(m_sPrevFromDate), -1, "yyyy-MM-dd"));
                }
                else {
                    sTableName += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
                }
                sTableName += CreateWhere(false, "s");

                if (isChecked[9] == false && cmbOffice.SelectedIndex > 0) {
                    sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
                else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                    // AddonOption.6.3 U_미수집계_거래처별(사무소)
                    if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0) {
                        sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                }

                if (isOption[0] == 1) {
                    sTableName += " AND (s.dealidx IS NULL OR s.dealidx = 0)";
                }

                if (isChecked[7]) {
                    sTableName += " GROUP BY s.ccode, s.gcode";
                }
                else {
                    sTableName += " GROUP BY s.ccode";
                }

                try {
                    m_dtTable_c_s = GVar.Db.GetDataTable(sTableName, true, false);
                }
                catch (Exception ex) {
                    Cursor = System.Windows.Input.Cursors.Arrow;
                    waitfm.Close();
                    GMod.ExceptionCommon(ex, true, "");
                    return;
                }

                // d_s mirrors m_dtTable_d on sale_m and sale_d. Its sumtot becomes saleDealTotal.
                sTableName = " SELECT s.ccode, SUM(sd.sup_amt) AS sumamt, SUM(sd.vat) AS sumvat, SUM(sd.dc) AS sumdc, SUM(sd.tot_amt) AS sumtot";
                sTableName += ", COUNT(*) as sale_count";
                if (isChecked[7]) {
                    sTableName += " , sd.gcode";
                }
                sTableName += " FROM " + sDbName + "((sale_m AS s";
                sTableName += " INNER JOIN sale_d AS sd ON (s.midx = sd.midx))";
                sTableName += " INNER JOIN customers AS c ON (c.code = s.ccode))";

                if (GVar.ConfigDB.AddonOfficesDirector) {
                    // AddonOption.5-1-2 E_본지사관리
                    sTableName += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                }
                if (cmbCustomerCategory.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                }

                sTableName += CreateWhere(true, "sd");

                if (isChecked[9] == false && cmbOffice.SelectedIndex > 0) {
                    sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
                else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                    // AddonOption.6.3 U_미수집계_거래처별(사무소)
                    if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0) {
                        sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                }

                if (isChecked[7]) {
                    sTableName += " GROUP BY s.ccode, sd.gcode";
                }
                else {
                    sTableName += " GROUP BY s.ccode";
                }

                try {
                    m_dtTable_d_s = GVar.Db.GetDataTable(sTableName, true, false);
                }
                catch (Exception ex) {
                    Cursor = System.Windows.Input.Cursors.Arrow;
                    waitfm.Close();
                    GMod.ExceptionCommon(ex, true, "");
                    return;
                }

                // e_s mirrors m_dtTable_e on receive, without the refund split.
                if (GVar.ConfigDB.AddonTaxRefund) {
                    // AddonOption.4-3-3 T_조세특례환급
                    sTableName = " SELECT s.ccode, SUM(s.dc) AS sumdc, SUM(s.amount + s.usepoint) AS tot_amt";
                }
                else {
                    sTableName = " SELECT s.ccode, SUM(s.dc) AS sumdc, SUM(s.amount + s.usepoint) AS tot_amt";
                }
                if (isChecked[7]) {
                    sTableName += ", s.gcode";
                }
                sTableName += " FROM " + sDbName + "(receive AS s";
                sTableName += " INNER JOIN customers AS c ON (s.ccode = c.code))";

                if (GVar.ConfigDB.AddonOfficesDirector) {
                    // AddonOption.5-1-2 E_본지사관리
                    sTableName += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                }
                if (cmbCustomerCategory.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                }

                sTableName += CreateWhere(true, "s");

                if (isChecked[9] == false && cmbOffice.SelectedIndex > 0) {
                    sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
                else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                    // AddonOption.6.3 U_미수집계_거래처별(사무소)
                    if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0) {
                        sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                }

                if (isOption[0] == 1) {
                    sTableName += " AND (s.dealidx IS NULL OR dealidx = 0)";
                }

                if (isChecked[7]) {
                    sTableName += " GROUP BY s.ccode, s.gcode";
                }
                else {
                    sTableName += " GROUP BY s.ccode";
                }

                try {
                    m_dtTable_e_s = GVar.Db.GetDataTable(sTableName, true, false);
                }
                catch (Exception ex) {
                    Cursor = System.Windows.Input.Cursors.Arrow;
                    waitfm.Close();
                    GMod.ExceptionCommon(ex, true, "");
                    return;
                }

                // Linked-receipt twins on sale_m and receive, run only when isOption[0] is 1.
                // Their windows test the sale's date.
                if (isOption[0] == 1) {
                    sTableName = " SELECT s.ccode, SUM(r.amount + r.dc + r.usepoint) * -1 AS tot_amt";
                    if (isChecked[7]) {
                        sTableName += " , r.gcode";
                    }
                    sTableName += " FROM " + sDbName + "((sale_m AS s";
                    sTableName += " INNER JOIN receive AS r ON (s.midx = r.dealidx))";
                    sTableName += " INNER JOIN customers AS c ON (c.code = s.ccode))";

                    if (GVar.ConfigDB.AddonOfficesDirector) {
                        // AddonOption.5-1-2 E_본지사관리
                        sTableName += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                    }
                    if (cmbCustomerCategory.SelectedIndex > 0) {
                        sTableName += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                    }
                    if (cmbCustomerCategory2.SelectedIndex > 0) {
                        sTableName += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                    }
                    if (cmbCustomerCategory3.SelectedIndex > 0) {
                        sTableName += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                    }

                    if (cmbDivide.SelectedIndex > 0) {
                        sTableName += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, GMod.AddDay(Convert.ToDateTime(m_sPrevFromDate), -1, "yyyy-MM-dd"));
                    }
                    else {
                        sTableName += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
                    }
                    // As with m_dtTable_recv_c, CreateWhere gets the receipt alias while the date
                    // range stays on the sale.
                    sTableName += CreateWhere(false, "r");

                    if (isChecked[9] == false && cmbOffice.SelectedIndex > 0) {
                        sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                    else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                        // AddonOption.6.3 U_미수집계_거래처별(사무소)
                        if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0) {
                            sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                        }
                    }

                    if (isChecked[7]) {
                        sTableName += " GROUP BY s.ccode, r.gcode";
                    }
                    else {
                        sTableName += " GROUP BY s.ccode";
                    }

                    try {
                        m_dtTable_recv_c_s = GVar.Db.GetDataTable(sTableName, true, false);
                    }
                    catch (Exception ex) {
                        Cursor = System.Windows.Input.Cursors.Arrow;
                        waitfm.Close();
                        GMod.ExceptionCommon(ex, true, "");
                        return;
                    }

                    sTableName = " SELECT s.ccode, SUM(r.dc) AS sumdc, SUM(r.amount + r.usepoint) AS tot_amt";
                    if (isChecked[7]) {
                        sTableName += " , r.gcode";
                    }
                    sTableName += " FROM " + sDbName + "((sale_m AS s";
                    sTableName += " INNER JOIN receive AS r ON (s.midx = r.dealidx))";
                    sTableName += " INNER JOIN customers AS c ON (c.code = s.ccode))";

                    if (GVar.ConfigDB.AddonOfficesDirector) {
                        // AddonOption.5-1-2 E_본지사관리
                        sTableName += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                    }
                    sTableName += CreateWhere(true, "r");

                    if (isChecked[9] == false && cmbOffice.SelectedIndex > 0) {
                        sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                    else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                        // AddonOption.6.3 U_미수집계_거래처별(사무소)
                        if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0) {
                            sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                        }
                    }

                    if (isChecked[7]) {
                        sTableName += " GROUP BY s.ccode, r.gcode";
                    }
                    else {
                        sTableName += " GROUP BY s.ccode";
                    }

                    try {
                        m_dtTable_recv_e_s = GVar.Db.GetDataTable(sTableName, true, false);
                    }
                    catch (Exception ex) {
                        Cursor = System.Windows.Input.Cursors.Arrow;
                        waitfm.Close();
                        GMod.ExceptionCommon(ex, true, "");
                        return;
                    }

                    // recv_g_s runs only when months are split. It sums receive rows from
                    // m_sPrevFromDate whose dealidx names no existing sale_m row.
                    if (cmbDivide.SelectedIndex > 0) {
                        sTableName = " SELECT s.ccode, SUM(s.amount + s.dc + s.usepoint) * -1 AS tot_amt";
                        if (isChecked[7]) {
                            sTableName += " , s.gcode";
                        }
                        sTableName += " FROM " + sDbName + "((receive AS s";
                        sTableName += " INNER JOIN customers AS c ON (c.code = s.ccode))";

                        if (GVar.ConfigDB.AddonOfficesDirector) {
                            // AddonOption.5-1-2 E_본지사관리
                            sTableName += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                        }
                        // The LEFT join to sale_m is what exposes receipts naming a missing sale.
                        sTableName += " LEFT JOIN sale_m AS m ON (m.midx = s.dealidx))";
                        if (cmbCustomerCategory.SelectedIndex > 0) {
                            sTableName += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                        }
                        if (cmbCustomerCategory2.SelectedIndex > 0) {
                            sTableName += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                        }
                        if (cmbCustomerCategory3.SelectedIndex > 0) {
                            sTableName += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                        }

                        sTableName += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", m_sPrevFromDate, sDateTo);
                        sTableName += CreateWhere(false, "s");

                        if (isChecked[9] == false && cmbOffice.SelectedIndex > 0) {
                            sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                        }
                        else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                            // AddonOption.6.3 U_미수집계_거래처별(사무소)
                            if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0) {
                                sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                            }
                        }
                        sTableName += " AND s.dealidx > 0 AND m.midx is null";

                        if (isChecked[7]) {
                            sTableName += " GROUP BY s.ccode, s.gcode";
                        }
                        else {
                            sTableName += " GROUP BY s.ccode";
                        }

                        try {
                            m_dtTable_recv_g_s = GVar.Db.GetDataTable(sTableName, true, false);
                        }
                        catch (Exception ex) {
                            Cursor = System.Windows.Input.Cursors.Arrow;
                            waitfm.Close();
                            GMod.ExceptionCommon(ex, true, "");
                            return;
                        }
                    }

                    // recv_f_s holds those receive rows over the prior window, negated.
                    sTableName = " SELECT s.ccode, SUM(s.amount + s.dc + s.usepoint) * -1 AS tot_amt";
                    if (isChecked[7]) {
                        sTableName += " , s.gcode";
                    }
                    sTableName += " FROM " + sDbName + "((receive AS s";
                    sTableName += " INNER JOIN customers AS c ON (c.code = s.ccode))";

                    if (GVar.ConfigDB.AddonOfficesDirector) {
                        // AddonOption.5-1-2 E_본지사관리
                        sTableName += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                    }
                    sTableName += " LEFT JOIN sale_m AS m ON (m.midx = s.dealidx))";
                    if (cmbCustomerCategory.SelectedIndex > 0) {
                        sTableName += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                    }
                    if (cmbCustomerCategory2.SelectedIndex > 0) {
                        sTableName += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                    }
                    if (cmbCustomerCategory3.SelectedIndex > 0) {
                        sTableName += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                    }

                    if (cmbDivide.SelectedIndex > 0) {
                        sTableName += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, GMod.AddDay(Convert.ToDateTime(m_sPrevFromDate), -1, "yyyy-MM-dd"));
                    }
                    else {
                        sTableName += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
                    }
                    sTableName += CreateWhere(false, "s");

                    if (isChecked[9] == false && cmbOffice.SelectedIndex > 0) {
                        sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                    else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                        // AddonOption.6.3 U_미수집계_거래처별(사무소)
                        if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0) {
                            sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                        }
                    }
                    sTableName += " AND s.dealidx > 0 AND m.midx is null";

                    if (isChecked[7]) {
                        sTableName += " GROUP BY s.ccode, s.gcode";
                    }
                    else {
                        sTableName += " GROUP BY s.ccode";
                    }

                    try {
                        m_dtTable_recv_f_s = GVar.Db.GetDataTable(sTableName, true, false);
                    }
                    catch (Exception ex) {
                        Cursor = System.Windows.Input.Cursors.Arrow;
                        waitfm.Close();
                        GMod.ExceptionCommon(ex, true, "");
                        return;
                    }

                    // recv_h_s holds those receive rows in the current period, positive with the
                    // discount apart.
                    if (GVar.ConfigDB.AddonTaxRefund) {
                        // AddonOption.4-3-3 T_조세특례환급
                        sTableName = " SELECT s.ccode, SUM(s.dc) AS sumdc, SUM(s.amount + s.usepoint) AS tot_amt";
                    }
                    else {
                        sTableName = " SELECT s.ccode, SUM(s.dc) AS sumdc, SUM(s.amount + s.usepoint) AS tot_amt";
                    }
                    if (isChecked[7]) {
                        sTableName += " , s.gcode";
                    }
                    sTableName += " FROM " + sDbName + "((receive AS s";
                    sTableName += " INNER JOIN customers AS c ON (c.code = s.ccode))";

                    if (GVar.ConfigDB.AddonOfficesDirector) {
                        // AddonOption.5-1-2 E_본지사관리
                        sTableName += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                    }
                    sTableName += " LEFT JOIN sale_m AS m ON (m.midx = s.dealidx))";

                    if (cmbCustomerCategory.SelectedIndex > 0) {
                        sTableName += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                    }
                    if (cmbCustomerCategory2.SelectedIndex > 0) {
                        sTableName += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                    }
                    if (cmbCustomerCategory3.SelectedIndex > 0) {
                        sTableName += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                    }
                    sTableName += CreateWhere(true, "s");

                    if (isChecked[9] == false && cmbOffice.SelectedIndex > 0) {
                        sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                    else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                        // AddonOption.6.3 U_미수집계_거래처별(사무소)
                        if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0) {
                            sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                        }
                    }
                    sTableName += " AND s.dealidx > 0 AND m.midx is null";

                    if (isChecked[7]) {
                        sTableName += " GROUP BY s.ccode, s.gcode";
                    }
                    else {
                        sTableName += " GROUP BY s.ccode";
                    }

                    try {
                        m_dtTable_recv_h_s = GVar.Db.GetDataTable(sTableName, true, false);
                    }
                    catch (Exception ex) {
                        Cursor = System.Windows.Input.Cursors.Arrow;
                        waitfm.Close();
                        GMod.ExceptionCommon(ex, true, "");
                        return;
                    }
                }
            }

            // All queries are done. From here on the work is in memory, apart from the month split
            // and the last-date lookups.
            this.Cursor = System.Windows.Input.Cursors.Arrow;

            // Nothing to merge: a short no-rows message is shown and the grid is not rebound.
            if (m_dtTable_a.Rows.Count == 0) {
                Cursor = System.Windows.Input.Cursors.Arrow;
                waitfm.Close();
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
                return;
            }

            // Each aggregate table is turned into a dictionary keyed from its ccode column, so
            // every master row finds its totals by key instead of scanning the tables.
            Dictionary<string, DataRow> arr_dtTable_b = BuildIndex(m_dtTable_b, "ccode");
            Dictionary<string, DataRow> arr_dtTable_c = BuildIndex(m_dtTable_c, "ccode");
            Dictionary<string, DataRow> arr_dtTable_c1 = BuildIndex(m_dtTable_c1, "ccode");
            Dictionary<string, DataRow> arr_dtTable_c2 = BuildIndex(m_dtTable_c2, "ccode");
            Dictionary<string, DataRow> arr_dtTable_d = BuildIndex(m_dtTable_d, "ccode");
            Dictionary<string, DataRow> arr_dtTable_e = BuildIndex(m_dtTable_e, "ccode");
            Dictionary<string, DataRow> arr_dtTable_recv_c = BuildIndex(m_dtTable_recv_c, "ccode");
            Dictionary<string, DataRow> arr_dtTable_recv_e = BuildIndex(m_dtTable_recv_e, "ccode");
            Dictionary<string, DataRow> arr_dtTable_recv_g = BuildIndex(m_dtTable_recv_g, "ccode");
            Dictionary<string, DataRow> arr_dtTable_recv_f = BuildIndex(m_dtTable_recv_f, "ccode");
            Dictionary<string, DataRow> arr_dtTable_recv_h = BuildIndex(m_dtTable_recv_h, "ccode");
            Dictionary<string, DataRow> arr_dtTable_b_s = BuildIndex(m_dtTable_b_s, "ccode");
            Dictionary<string, DataRow> arr_dtTable_c_s = BuildIndex(m_dtTable_c_s, "ccode");
            Dictionary<string, DataRow> arr_dtTable_c1_s = BuildIndex(m_dtTable_c1_s, "ccode");
            Dictionary<string, DataRow> arr_dtTable_c2_s = BuildIndex(m_dtTable_c2_s, "ccode");
            Dictionary<string, DataRow> arr_dtTable_d_s = BuildIndex(m_dtTable_d_s, "ccode");
            Dictionary<string, DataRow> arr_dtTable_e_s = BuildIndex(m_dtTable_e_s, "ccode");
            Dictionary<string, DataRow> arr_dtTable_recv_c_s = BuildIndex(m_dtTable_recv_c_s, "ccode");
            Dictionary<string, DataRow> arr_dtTable_recv_e_s = BuildIndex(m_dtTable_recv_e_s, "ccode");
            Dictionary<string, DataRow> arr_dtTable_recv_g_s = BuildIndex(m_dtTable_recv_g_s, "ccode");
            Dictionary<string, DataRow> arr_dtTable_recv_f_s = BuildIndex(m_dtTable_recv_f_s, "ccode");
            Dictionary<string, DataRow> arr_dtTable_recv_h_s = BuildIndex(m_dtTable_recv_h_s, "ccode");

            m_dtTable.Rows.Clear();

            foreach (DataRow dr1 in m_dtTable_a.Rows) {
                // One output row per master row. Every lookup below uses this key, so each row
                // collects its prior, current, linked and orphaned totals from the dictionaries.
                string sMergeKey = MakeMergeKey(dr1, "code");
                DataRow dr2 = m_dtTable.NewRow();
                CopyValue(dr1, dr2, "code", "code");
                CopyValue(dr1, dr2, "code1", "code1");
                CopyValue(dr1, dr2, "comp_name", "comp_name");
                CopyValue(dr1, dr2, "comp_alias", "comp_alias");
                CopyValue(dr1, dr2, "telno", "telno");
                CopyValue(dr1, dr2, "hpno", "hpno");
                CopyValue(dr1, dr2, "faxno", "faxno");
                CopyValue(dr1, dr2, "delay_day", "delay_day");
                CopyValue(dr1, dr2, "ceo_name", "ceo_name");
                CopyValue(dr1, dr2, "comp_sn", "comp_sn");
                CopyValue(dr1, dr2, "address", "address");
                CopyValue(dr1, dr2, "remarks", "remarks");
                // Source and target names differ on these two lines; all other copies keep the
                // same name.
                CopyValue(dr1, dr2, "name", "charge_name");
                CopyValue(dr1, dr2, "charge2", "charge_name2");
                CopyValue(dr1, dr2, "code2", "code2");
                CopyValue(dr1, dr2, "settlement_day", "settlement_day");
                CopyValue(dr1, dr2, "user_define1", "user_define1");
                CopyValue(dr1, dr2, "user_define2", "user_define2");
                CopyValue(dr1, dr2, "user_define3", "user_define3");
                CopyValue(dr1, dr2, "user_define4", "user_define4");
                CopyValue(dr1, dr2, "user_define5", "user_define5");
                CopyValue(dr1, dr2, "user_define6", "user_define6");
                CopyValue(dr1, dr2, "user_define7", "user_define7");
                CopyValue(dr1, dr2, "user_define8", "user_define8");
                if (GVar.ConfigDB.AddonWeblink) {
                    CopyValue(dr1, dr2, "user_define9", "user_define9");
                    CopyValue(dr1, dr2, "user_define10", "user_define10");
                    CopyValue(dr1, dr2, "user_define11", "user_define11");
                    CopyValue(dr1, dr2, "user_define12", "user_define12");
                    CopyValue(dr1, dr2, "user_define13", "user_define13");
                    CopyValue(dr1, dr2, "user_define14", "user_define14");
                    CopyValue(dr1, dr2, "user_define15", "user_define15");
                    CopyValue(dr1, dr2, "user_define16", "user_define16");
                }
                CopyValue(dr1, dr2, "cust_cate_name", "cust_cate_name");
                CopyValue(dr1, dr2, "cust_cate2_name", "cust_cate2_name");
                CopyValue(dr1, dr2, "cust_cate3_name", "cust_cate3_name");
                CopyValue(dr1, dr2, "limit_amt", "limit_amt");
                CopyValue(dr1, dr2, "limit_amt_off_yn", "limit_amt_off_yn");
                CopyValue(dr1, dr2, "han_deposit_amt", "han_deposit_amt");
                if (GVar.ConfigDB.AddonLebj6307 && GVar.License.RegisterID == "valvoza6307") CopyValue(dr1, dr2, "valvoza_autopricedc", "valvoza_autopricedc");
                CopyValue(dr1, dr2, "biz_status", "biz_status");
                CopyValue(dr1, dr2, "biz_item", "biz_item");
                CopyValue(dr1, dr2, "email", "email");

                CopyValue(dr1, dr2, "cust_bankname", "cust_bankname");
                CopyValue(dr1, dr2, "cust_accountholder", "cust_accountholder");
                CopyValue(dr1, dr2, "cust_bank_remarks", "cust_bank_remarks");
                CopyValue(dr1, dr2, "cust_bankbook", "cust_bankbook");

                CopyValue(dr1, dr2, "sale_count", "sale_count");

                CopyValue(dr1, dr2, "biztype", "biztype");

                // Site columns are copied only in per-site mode, where both tables have them.
                if (isChecked[7]) {
                    CopyValue(dr1, dr2, "gcode", "gcode");
                    CopyValue(dr1, dr2, "const_name", "const_name");
                }
                // Weblink extras: delay_day2 is read as a number, payment_cycle is turned into
                // display text by GetPaymentCycleText, and a null limitdate becomes empty text.
                if (GVar.ConfigDB.AddonWeblink) {
                    if (m_dtTable.Columns.Contains("delay_day2")) {
                        dr2["delay_day2"] = GetDec(dr1, "delay_day2");
                    }
                    if (m_dtTable.Columns.Contains("payment_cycle") && dr1.Table.Columns.Contains("payment_cycle")) {
                        dr2["payment_cycle"] = GetPaymentCycleText(dr1["payment_cycle"]);
                    }
                    if (m_dtTable.Columns.Contains("limitdate")) {
                        if (dr1.Table.Columns.Contains("limitdate") && dr1["limitdate"] != DBNull.Value) {
                            dr2["limitdate"] = Convert.ToString(dr1["limitdate"]);
                        }
                        else {
                            dr2["limitdate"] = "";
                        }
                    }
                }
                // Sign convention: prior-window and month-split receipt totals are already negated
                // and are added. Current-period receipts and discounts (e, recv_e, recv_h and
                // their _s twins) are positive and are subtracted.
                decimal beginBal = GetDec(dr1, m_sFieldName);
                decimal saleBeginBal = GetDec(dr1, "begin_recvbl");
                decimal priorDealTotal = GetDec(arr_dtTable_b, sMergeKey, "tot_amt");
                decimal priorRecv = GetDec(arr_dtTable_c, sMergeKey, "tot_amt");
                decimal divideRecv = GetDec(arr_dtTable_c1, sMergeKey, "tot_amt");
                decimal divideRecvToEnd = GetDec(arr_dtTable_c2, sMergeKey, "tot_amt");
                decimal supAmt = GetDec(arr_dtTable_d, sMergeKey, "sumamt");
                decimal vat = GetDec(arr_dtTable_d, sMergeKey, "sumvat");
                decimal dealDc = GetDec(arr_dtTable_d, sMergeKey, "sumdc");
                decimal dealTotal = GetDec(arr_dtTable_d, sMergeKey, "sumtot");
                decimal recvDc = GetDec(arr_dtTable_e, sMergeKey, "sumdc");
                decimal recvAmt = GetDec(arr_dtTable_e, sMergeKey, "tot_amt");
                // The two refund totals are copied as they are into their columns below, and
                // taxRefund2 also enters remainamount.
                decimal taxRefund1 = GetDec(arr_dtTable_e, sMergeKey, "taxRefund1");
                decimal taxRefund2 = GetDec(arr_dtTable_e, sMergeKey, "taxRefund2");
                decimal priorLinkedRecv = GetDec(arr_dtTable_recv_c, sMergeKey, "tot_amt");
                decimal linkedRecvDc = GetDec(arr_dtTable_recv_e, sMergeKey, "sumdc");
                decimal linkedRecv = GetDec(arr_dtTable_recv_e, sMergeKey, "tot_amt");
                decimal divideOrphanRecv = GetDec(arr_dtTable_recv_g, sMergeKey, "tot_amt");
                decimal priorOrphanRecv = GetDec(arr_dtTable_recv_f, sMergeKey, "tot_amt");
                decimal orphanRecvDc = GetDec(arr_dtTable_recv_h, sMergeKey, "sumdc");
                decimal orphanRecv = GetDec(arr_dtTable_recv_h, sMergeKey, "tot_amt");
                decimal salePriorDealTotal = GetDec(arr_dtTable_b_s, sMergeKey, "tot_amt");
                decimal salePriorRecv = GetDec(arr_dtTable_c_s, sMergeKey, "tot_amt");
                decimal saleDivideRecv = GetDec(arr_dtTable_c1_s, sMergeKey, "tot_amt");
                decimal saleDivideRecvToEnd = GetDec(arr_dtTable_c2_s, sMergeKey, "tot_amt");
                decimal saleSupAmt = GetDec(arr_dtTable_d_s, sMergeKey, "sumamt");
                decimal saleVat = GetDec(arr_dtTable_d_s, sMergeKey, "sumvat");
                decimal saleDealDc = GetDec(arr_dtTable_d_s, sMergeKey, "sumdc");
                decimal saleDealTotal = GetDec(arr_dtTable_d_s, sMergeKey, "sumtot");
                decimal saleRecvDc = GetDec(arr_dtTable_e_s, sMergeKey, "sumdc");
                decimal saleRecvAmt = GetDec(arr_dtTable_e_s, sMergeKey, "tot_amt");
                decimal salePriorLinkedRecv = GetDec(arr_dtTable_recv_c_s, sMergeKey, "tot_amt");
                decimal saleLinkedRecvDc = GetDec(arr_dtTable_recv_e_s, sMergeKey, "sumdc");
                decimal saleLinkedRecv = GetDec(arr_dtTable_recv_e_s, sMergeKey, "tot_amt");
                decimal saleDivideOrphanRecv = GetDec(arr_dtTable_recv_g_s, sMergeKey, "tot_amt");
                decimal salePriorOrphanRecv = GetDec(arr_dtTable_recv_f_s, sMergeKey, "tot_amt");
                decimal saleOrphanRecvDc = GetDec(arr_dtTable_recv_h_s, sMergeKey, "sumdc");
                decimal saleOrphanRecv = GetDec(arr_dtTable_recv_h_s, sMergeKey, "tot_amt");

                // Every amount column starts at 0 so none is left null. The month split later
                // parses pre_recv and the pre_bal_N buckets from their text, which needs a number
                // there.
                if (m_dtTable.Columns.Contains("pre_bal")) {
                    dr2["pre_bal"] = (decimal)0;
                }

                if (m_dtTable.Columns.Contains("sup_amt")) {
                    dr2["sup_amt"] = (decimal)0;
                }

                if (m_dtTable.Columns.Contains("vat")) {
                    dr2["vat"] = (decimal)0;
                }

                if (m_dtTable.Columns.Contains("dc")) {
                    dr2["dc"] = (decimal)0;
                }

                if (m_dtTable.Columns.Contains("tot_amt")) {
                    dr2["tot_amt"] = (decimal)0;
                }

                if (m_dtTable.Columns.Contains("recv_dc")) {
                    dr2["recv_dc"] = (decimal)0;
                }

                if (m_dtTable.Columns.Contains("recv")) {
                    dr2["recv"] = (decimal)0;
                }

                if (m_dtTable.Columns.Contains("remainamount")) {
                    dr2["remainamount"] = (decimal)0;
                }

                if (m_dtTable.Columns.Contains("remainamount_sale")) {
                    dr2["remainamount_sale"] = (decimal)0;
                }

                if (m_dtTable.Columns.Contains("pre_recv")) {
                    dr2["pre_recv"] = (decimal)0;
                }

                if (m_dtTable.Columns.Contains("taxRefund1")) {
                    dr2["taxRefund1"] = taxRefund1;
                }

                if (m_dtTable.Columns.Contains("taxRefund2")) {
                    dr2["taxRefund2"] = taxRefund2;
                }

                // Same 1..cmbDivide.SelectedIndex range that created the bucket columns.
                for (int index = 1; index <= cmbDivide.SelectedIndex; index++) {
                    string sColumnName = "pre_bal_" + index.ToString();
                    if (m_dtTable.Columns.Contains(sColumnName)) {
                        dr2[sColumnName] = (decimal)0;
                    }
                }

                decimal preBal = new decimal(0);
                // Example: beginBal 1000, priorDealTotal 500 and priorRecv -300 give 1200. With
                // isOption[0] equal to 1, linked -100 and orphaned -50 prior receipts bring it to
                // 1050.
                if (isOption[0] == 1) {
                    // 매출/수금 일계
                    // 매입/지급 일계
                    // 미수총잔액
                    // 미불총잔액
                    // 미입금 현재잔액
                    preBal = beginBal + priorDealTotal + priorRecv + priorLinkedRecv + priorOrphanRecv;
                }
                else {
                    // 매출/수금 일계
                    // 미수총잔액
                    // 미입금 현재잔액
                    preBal = beginBal + priorDealTotal + priorRecv;
                }
                // pre_bal is rounded through RoundAmt, while the deal amounts below are copied
                // unrounded.
                if (m_dtTable.Columns.Contains("pre_bal")) {
                    dr2["pre_bal"] = RoundAmt(preBal);
                }
                if (m_dtTable.Columns.Contains("sup_amt")) {
                    // 당일 매출/수금 일계
                    dr2["sup_amt"] = supAmt;
                }
                if (m_dtTable.Columns.Contains("vat")) {
                    dr2["vat"] = vat;
                }
                if (m_dtTable.Columns.Contains("dc")) {
                    dr2["dc"] = dealDc;
                }
                if (m_dtTable.Columns.Contains("tot_amt")) {
                    dr2["tot_amt"] = dealTotal;
                }
                // With isOption[0] equal to 1, the discount column adds up the discounts of
                // unlinked, linked and orphaned current receipts. Otherwise only unlinked ones are
                // shown.
                if (m_dtTable.Columns.Contains("recv_dc")) {
                    if (isOption[0] == 1) {
                        dr2["recv_dc"] = RoundAmt(recvDc + linkedRecvDc + orphanRecvDc);
                    }
                    else {
                        dr2["recv_dc"] = recvDc;
                    }
                }
                // Same split for the receipt amount.
                if (m_dtTable.Columns.Contains("recv")) {
                    if (isOption[0] == 1) {
                        dr2["recv"] = RoundAmt(recvAmt + linkedRecv + orphanRecv);
                    }
                    else {
                        dr2["recv"] = recvAmt;
                    }
                }
                // pre_recv is filled only when months are split. It holds the negated receipts
                // from m_sPrevFromDate and is used below to pay down the buckets.
                if (cmbDivide.SelectedIndex > 0 && m_dtTable.Columns.Contains("pre_recv")) {
                    dr2["pre_recv"] = divideRecv;
                }
                if (m_dtTable.Columns.Contains("remainamount")) {
                    decimal remainAmt = new decimal(0);
                    // Carried balance plus current deals, minus every current receipt and
                    // discount, linked and orphaned ones included. Example: beginBal 1000,
                    // priorDealTotal 500, priorRecv -300, dealTotal 400, recvAmt 200 and recvDc
                    // 10, with everything else 0, give 1390.
                    if (isOption[0] == 1) {
                        remainAmt = beginBal + priorDealTotal;
                        remainAmt += priorRecv + priorLinkedRecv;

                        if (cmbDivide.SelectedIndex > 0) {
                            remainAmt += divideRecv;
                            remainAmt += divideOrphanRecv;
                        }
                        remainAmt += dealTotal - recvDc - linkedRecvDc;
                        remainAmt += -recvAmt - linkedRecv;
                        remainAmt += priorOrphanRecv - orphanRecvDc - orphanRecv;
                        dr2["remainamount"] = RoundAmt(remainAmt);
                    }
                    else {
                        // Prior balance, plus month-split receipts when months are split.
                        decimal carriedBal = beginBal + priorDealTotal + priorRecv;
                        if (cmbDivide.SelectedIndex > 0) {
                            carriedBal += divideRecv;
                        }
                        // With isChecked[8], current receipts are left out and the sum is rounded
                        // before taxRefund2 is added. Otherwise receipts, discounts and taxRefund2
                        // are subtracted before rounding. Example: carriedBal 1200 and dealTotal
                        // 400 give 1600 with isChecked[8], and 1390 without it after a receipt of
                        // 200 with a discount of 10.
                        if (isChecked[8]) {
                            decimal remain = RoundAmt(carriedBal + dealTotal);
                            if (GVar.ConfigDB.AddonTaxRefund) {
                                remain += taxRefund2;
                            }
                            dr2["remainamount"] = remain;
                        }
                        else {
                            decimal remain = carriedBal + dealTotal - recvDc - recvAmt;
                            if (GVar.ConfigDB.AddonTaxRefund) {
                                remain -= taxRefund2;
                            }
                            dr2["remainamount"] = RoundAmt(remain);
                        }
                    }
                }
                // Same rules as remainamount, applied to the totals from sale_m, sale_d and
                // receive.
                if (m_BizMode == EBiz.BizClient) {
                    if (m_dtTable.Columns.Contains("remainamount_sale")) {
                        decimal saleRemainAmt = new decimal(0);
                        if (isOption[0] == 1) {
                            // 전체미수총잔액
                            saleRemainAmt = saleBeginBal + salePriorDealTotal;
                            saleRemainAmt += salePriorRecv + salePriorLinkedRecv;
                            if (cmbDivide.SelectedIndex > 0) {
                                saleRemainAmt += saleDivideRecv;
                                saleRemainAmt += saleDivideOrphanRecv;
                            }
                            saleRemainAmt += saleDealTotal - saleRecvDc - saleLinkedRecvDc;
                            saleRemainAmt += -saleRecvAmt - saleLinkedRecv;
                            saleRemainAmt += salePriorOrphanRecv - saleOrphanRecvDc - saleOrphanRecv;
                            dr2["remainamount_sale"] = RoundAmt(saleRemainAmt);
                        }
                        else {
                            decimal saleCarriedBal = saleBeginBal + salePriorDealTotal + salePriorRecv;
                            if (cmbDivide.SelectedIndex > 0) {
                                saleCarriedBal += saleDivideRecv;
                            }
                            if (isChecked[8]) {
                                dr2["remainamount_sale"] = RoundAmt(saleCarriedBal + saleDealTotal);
                            }
                            else {
                                dr2["remainamount_sale"] = RoundAmt(saleCarriedBal + saleDealTotal - saleRecvDc - saleRecvAmt);
                            }
                        }
                    }
                }
                // cur_bal is nonzero only for customers whose biztype is 2: it is
                // remainamount_sale minus remainamount, so 800 and 300 give 500.
                if (m_BizMode == EBiz.BizClient) { 
                    if (m_dtTable.Columns.Contains("cur_bal")) {
                        decimal customerType = GetDec(dr1, "biztype");
                        decimal remainamount_sale = GetDec(dr2, "remainamount_sale");
                        decimal remainamount = GetDec(dr2, "remainamount");
                        dr2["cur_bal"] = customerType != 2 ? 0 : remainamount_sale - remainamount;
                    }
                }
                // The row joins m_dtTable only after every column is set.
                m_dtTable.Rows.Add(dr2);
            }

            // Accepting here makes each later Delete mark a row instead of removing it, so index
            // loops keep their positions until the next AcceptChanges.
            m_dtTable.AcceptChanges();

            // Weblink filters walk the rows backwards and mark some for deletion.
            if (GVar.ConfigDB.AddonWeblink) {
                for (int index = m_dtTable.Rows.Count - 1; index >= 0; index--) {
                    DataRow dr = m_dtTable.Rows[index];
                    Boolean bDelRow = false;

                    //거래처 별 미수금 화면 RemainAmount
                    if (chkLimitCheck.IsChecked == true) {
                        // With chkLimitCheck, a row stays only if remainamount exceeds limit_amt
                        // and limit_amt_off_yn is 0. Against a limit of 500, a balance of 600
                        // stays and 500 does not.
                        decimal remainamount = GetDec(dr, "remainamount");
                        decimal limit_amt = GetDec(dr, "limit_amt");
                        decimal limit_amt_off_yn = GetDec(dr, "limit_amt_off_yn");
                        if (!(remainamount > limit_amt) || limit_amt_off_yn != 0) {
                            bDelRow = true;
                        }
                    }

                    if (bDelRow != true) {
                        // A row that survives the limit test also needs tot_amt greater than recv
                        // when chkDepositCheck is checked.
                        if (chkDepositCheck.IsChecked == true) {
                            decimal tot_amt = GetDec(dr, "tot_amt");
                            decimal recv = GetDec(dr, "recv");

                            // 매출금액이 입금금액보다 크지 않으면 제외
                            if (!(tot_amt > recv)) {
                                bDelRow = true;
                            }
                        }
                    }
                    if (bDelRow == true) {
                        m_dtTable.Rows[index].Delete();
                    }
                }
                m_dtTable.AcceptChanges();
                // If the filters removed every row, the no-rows message is shown and the grid
                // keeps its previous binding.
                if (m_dtTable.Rows.Count == 0) {
                    Cursor = System.Windows.Input.Cursors.Arrow;
                    waitfm.Close();
                    MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
                    return;
                }
            }

            // Month split: sums deals per customer (and site) and per month from m_sPrevFromDate
            // to sDateTo. The customer filters are written out here rather than taken from
            // CreateWhere.
            if (cmbDivide.SelectedIndex > 0) {
                // 사업장별 매출건 연산
                sTableName = "";
                // LEFT(dealdate, 7) keeps the year-month prefix. Appending -01 later turns it back
                // into a date.
                sTableName += " SELECT s.ccode, IFNULL(SUM(sd.tot_amt), 0) AS tot_amt, LEFT(s.dealdate, 7) AS mon";
                if (isChecked[7]) {
                    sTableName += ", sd.gcode";
                }
                sTableName += " FROM ((" + m_TableName_M + " AS s";
                sTableName += " INNER JOIN " + m_TableName_D + " AS sd ON (s.midx = sd.midx))";
                sTableName += " INNER JOIN customers AS c ON (s.ccode = c.code))";

                if (GVar.ConfigDB.AddonOfficesDirector) {
                    // AddonOption.5-1-2 E_본지사관리
                    sTableName += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                }
                if (cmbCustomerCategory.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0) {
                    sTableName += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                }

                sTableName += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", m_sPrevFromDate, sDateTo);
                // A non-empty ResultMutiCode is appended directly after c.code, so it has to be a
                // complete condition such as an IN list. Otherwise a single Code is matched with
                // =.
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null) {
                    if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null) {
                        sTableName += string.Format(" AND c.code = {0}", fbCustomersBuy.Code);
                    }
                }
                else {
                    sTableName = sTableName + " AND c.code " + fbCustomersBuy.ResultMutiCode;
                }

                // A settlement day that does not parse becomes 0 through TryParse and is still
                // applied. The payment-cycle combo is shifted by one, so index 1 matches
                // payment_cycle 0.
                if (GVar.ConfigDB.AddonWeblink) {
                    if (chkSettlementDay.IsChecked == true) {
                        int nSettlementDay;
                        int.TryParse(txtSettlementDay.Text, out nSettlementDay);
                        sTableName = sTableName + " AND c.settlement_day = " + nSettlementDay.ToString();
                    }
                    if (chkPayment_Cycle.IsChecked == true && cmbPayment_Cycle.SelectedIndex > 0) {
                        sTableName += " AND c.payment_cycle = " + (cmbPayment_Cycle.SelectedIndex - 1);
                    }
                }

                // A chosen office keeps its own customers plus any customer marked custshare.
                if (cmbOffice.SelectedIndex > 0) {
                    sTableName += string.Format(" AND (c.ocode = {0} OR c.custshare = true)", cmbOffice.SelectedValue);
                }

                // isChecked[2] keeps only customers of this biz mode. Otherwise customers whose
                // biztype is 2 are included as well.
                if (isChecked[2] == true)
                    sTableName += " AND c.biztype = " + ((int)m_BizMode).ToString();
                else
                    sTableName += " AND (c.biztype = " + "2" + " OR c.biztype = " + ((int)m_BizMode).ToString() + ")";

                // Hidden customers are dropped when isChecked[3] is set.
                if (isChecked[3] == true)
                      sTableName += " AND c.hidden = 0";

                // This switch appends only the charge column name. The block after it completes
                // the condition with = code or the multi-code clause, so the two blocks must stay
                // together and in this order.
                switch (cmbCharge.SelectedIndex) {
                    case 0:
                        if (fbEmployees.Code != string.Empty) {
                            sTableName += " AND c.charge_code";
                        }
                        break;
                    case 1:
                        if (fbEmployees.Code != string.Empty) {
                            sTableName += " AND c.charge_code2";
                        }
                        break;
                }

                if (fbEmployees.Code != string.Empty) {
                    if (fbEmployees.ResultMutiCode == "" || fbEmployees.ResultMutiCode == null) {
                        if (!fbEmployees.Code.Equals(string.Empty) && fbEmployees.Code != null) {
                            sTableName = sTableName + " = " + fbEmployees.Code;
                        }
                    }
                    else {
                        sTableName = sTableName + " " + fbEmployees.ResultMutiCode;
                    }
                }

                // With AddonMarsaYn, a user without total-customer rights sees only customers they
                // are in charge of. Otherwise, a user lacking the other-charge right sees
                // customers where they are the first or second charge.
                if (GVar.ConfigDB.AddonMarsaYn) {
                    // AddonOption.3-3-4
                    if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                        sTableName += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
                }
                else if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false, true) == false) {
                    sTableName += string.Format(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                    sTableName += string.Format(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
                }

                if (cmbCustomerCategory.SelectedItems.Count > 0) {
                    sWhere += string.Format(" AND c.cust_cate_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory, false));
                }
                if (cmbCustomerCategory2.SelectedItems.Count > 0) {
                    sWhere += string.Format(" AND c.cust_cate2_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory2, false));
                }
                if (cmbCustomerCategory3.SelectedItems.Count > 0) {
                    sWhere += string.Format(" AND c.cust_cate3_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory3, false));
                }
                // A chosen site limits the month sums to that site's detail rows.
                if (fbProject.Code != string.Empty && GVar.ConfigDB.AddonProjectManage) {
                    sTableName = sTableName + " AND sd.gcode = " + fbProject.Code;
                }

                if (isChecked[9] == false && cmbOffice.SelectedIndex > 0) {
                    sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                }
                else if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) {
                    // AddonOption.6.3 U_미수집계_거래처별(사무소)
                    if (chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0) {
                        sTableName += string.Format(" AND s.ocode = {0}", cmbOffice.SelectedValue);
                    }
                }

                // The query is ordered as well as grouped, so each customer's months come back in
                // date order.
                if (isChecked[7]) {
                    sTableName += " GROUP BY s.ccode, sd.gcode, LEFT(s.dealdate, 7)";
                    sTableName += " ORDER BY s.ccode, sd.gcode, LEFT(s.dealdate, 7)";
                }
                else {
                    sTableName += " GROUP BY s.ccode, LEFT(s.dealdate, 7)";
                    sTableName += " ORDER BY s.ccode, LEFT(s.dealdate, 7)";
                }

                try {
                    m_PreTable = GVar.Db.GetDataTable(sTableName, true, false);

                    // recvTable stays null unless isOption[0] is 1.
                    DataTable? recvTable = null;

                    if (isOption[0] == 1) {
                        // 매출/수금 미포함이 아니면
                        // 사업장별 입금건 연산
                        sTableName = "";
                        // Deal-linked receipts, negated and grouped by the month of their deal
                        // rather than of the receipt.
                        sTableName += " SELECT s.ccode, IFNULL(SUM(r.dc + r.amount + r.usepoint), 0) * -1 AS tot_amt";
                        sTableName += ", LEFT(s.dealdate, 7) AS mon";
                        if (isChecked[7]) {
                            sTableName += " , r.gcode";
                        }
                        sTableName += " FROM ((" + m_TableName_M + " AS s";
                        sTableName += " INNER JOIN " + m_TableName2 + " AS r ON (s.midx = r.dealidx))";
                        sTableName += " INNER JOIN customers AS c ON (s.ccode = c.code))";

                        if (GVar.ConfigDB.AddonOfficesDirector) {
                            // AddonOption.5-1-2 E_본지사관리
                            sTableName += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                        }
                        if (cmbCustomerCategory.SelectedIndex > 0) {
                            sTableName += " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                        }
                        if (cmbCustomerCategory2.SelectedIndex > 0) {
                            sTableName += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                        }
                        if (cmbCustomerCategory3.SelectedIndex > 0) {
                            sTableName += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                        }

                        // Same window as the deal sums, tested on the deal's date.
                        sTableName += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", m_sPrevFromDate, sDateTo);
                        if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null) {
                            if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null) {
                                sWhere += string.Format(" AND c.code = {0}", fbCustomersBuy.Code);
                            }
                        }
                        else {
                            sWhere = sWhere + " AND c.code " + fbCustomersBuy.ResultMutiCode;
                        }

                        if (GVar.ConfigDB.AddonWeblink) {
                            if (chkSettlementDay.IsChecked == true) {
                                int nSettlementDay;
                                int.TryParse(txtSettlementDay.Text, out nSettlementDay);
                                sWhere = sWhere + " AND c.settlement_day = " + nSettlementDay.ToString();
                            }
                            if (chkPayment_Cycle.IsChecked == true && cmbPayment_Cycle.SelectedIndex > 0) {
                                sWhere += " AND c.payment_cycle = " + (cmbPayment_Cycle.SelectedIndex - 1);
                            }
                        }

                        if (cmbOffice.SelectedIndex > 0) {
                            sTableName += string.Format(" AND (c.ocode = {0} OR c.custshare = true)", cmbOffice.SelectedValue);
                        }

                        if (isChecked[2] == true)
                            sTableName += " AND c.biztype = " + ((int)m_BizMode).ToString();
                        else
                            sTableName += " AND (c.biztype = " + "2" + " OR c.biztype = " + ((int)m_BizMode).ToString() + ")";

                        if (isChecked[3] == true)
                            sTableName += " AND c.hidden = 0";

                        switch (cmbCharge.SelectedIndex) {
                            case 0:
                                if (fbEmployees.Code != string.Empty) {
                                    sTableName += " AND c.charge_code";
                                }
                                break;
                            case 1:
                                if (fbEmployees.Code != string.Empty) {
                                    sTableName += " AND c.charge_code2";
                                }
                                break;
                        }
                        if (fbEmployees.Code != string.Empty) {
                            if (fbEmployees.ResultMutiCode == "" || fbEmployees.ResultMutiCode == null) {
                                sTableName = sTableName + " = " + fbEmployees.Code;
                            }
                            else {
                                sTableName = sTableName + " " + fbEmployees.ResultMutiCode;
                            }
                        }
                        if (GVar.ConfigDB.AddonMarsaYn) {
                            // AddonOption.3-3-4
                            if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                                sTableName += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
                        }
                        else if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false, true) == false) {
                            sTableName += string.Format(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                            sTableName += string.Format(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
                        }

                        if (cmbCustomerCategory.SelectedItems.Count > 0) {
                            sWhere += string.Format(" AND c.cust_cate_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory, false));
                        }
                        if (cmbCustomerCategory2.SelectedItems.Count > 0) {
                            sWhere += string.Format(" AND c.cust_cate2_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory2, false));
                        }
                        if (cmbCustomerCategory3.SelectedItems.Count > 0) {
                            sWhere += string.Format(" AND c.cust_cate3_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory3, false));
                        }
                        if (fbProject.Code != string.Empty && GVar.ConfigDB.AddonProjectManage) {
                            sTableName = sTableName + " AND r.gcode = " + fbProject.Code;
                        }
                        
                        if (isChecked[7]) {
                            sTableName += " GROUP BY s.ccode, r.gcode, LEFT(s.dealdate, 7)";
                            sTableName += " ORDER BY s.ccode, r.gcode, LEFT(s.dealdate, 7)";
                        }
                        else {
                            sTableName += " GROUP BY s.ccode, LEFT(s.dealdate, 7)";
                            sTableName += " ORDER BY s.ccode, LEFT(s.dealdate, 7)";
                        }
                        recvTable = GVar.Db.GetDataTable(sTableName, true, false);
                    }
                    // hasRecvs also becomes true when only the deal sums have rows, so with
                    // isOption[0] equal to 1 the receipt table is read whenever either table has
                    // data.
                    bool hasSales = false;
                    bool hasRecvs = false;

                    if (m_PreTable != null && m_PreTable.Rows.Count > 0) {
                        hasSales = true;
                    }
                    if (isOption[0] == 1) {
                        // 매출/수금 미포함이 아니면
                        if ((m_PreTable != null && m_PreTable.Rows.Count > 0) || (recvTable != null && recvTable.Rows.Count > 0)) {
                            hasRecvs = true;
                        }
                    }

                    // When isOption[0] is 2, the split is handed to CalculateBalance with
                    // GetMonRecv's receipts; any other value fills the buckets here.
                    if (isOption[0] != 2) {
                        if (hasSales || hasRecvs) {
                            string sColumnName = string.Empty;
                            double monthsTotal = 0;
                            // For each output row, each month's deal sum is written into its
                            // bucket, linked receipts are added to the same bucket, and the total
                            // of both is added to remainamount. Deals overwrite and receipts add,
                            // so deals must be written first.
                            foreach (DataRow customerRow in m_dtTable.Rows) {
                                monthsTotal = 0;
                                if (hasSales) {
                                    DataRow[] monthSales = { };
                                    // In per-site mode the match also needs the site code, so one
                                    // site's deals never reach another site's row.
                                    if (isChecked[7])
                                        monthSales = m_PreTable.Select("ccode=" + customerRow["code"] + " AND gcode=" + customerRow["gcode"]);
                                    else
                                        monthSales = m_PreTable.Select("ccode=" + customerRow["code"]);
                                    for (int i = 0; i < monthSales.Length; i++) {
                                        DateTime startMonth = Convert.ToDateTime(m_sPrevFromDate);
                                        DateTime curmon = Convert.ToDateTime(monthSales[i]["mon"] + "-01");
                                        // The number of months since m_sPrevFromDate picks the
                                        // bucket, and month 0 goes to pre_bal_1. Example: starting
                                        // in month 11, a sale in month 1 of the next year gives
                                        // 12*1 + (1-11) = 2, so it goes to pre_bal_3.
                                        int monthOffset = 12 * (curmon.Year - startMonth.Year) + (curmon.Month - startMonth.Month);

                                        sColumnName = "pre_bal_" + (monthOffset + 1);
                                        // Assignment, not addition: the deal sum replaces the zero
                                        // written in the merge.
                                        customerRow[sColumnName] = double.Parse(monthSales[i]["tot_amt"].ToString());
                                        monthsTotal += double.Parse(monthSales[i]["tot_amt"].ToString());
                                    }
                                }
                                if (hasRecvs) {
                                    DataRow[] monthRecvs = { };
                                    if (isChecked[7])
                                        monthRecvs = recvTable.Select("ccode=" + customerRow["code"] + " AND gcode=" + customerRow["gcode"]);
                                    else
                                        monthRecvs = recvTable.Select("ccode=" + customerRow["code"]);
                                    for (int i = 0; i < monthRecvs.Length; i++) {
                                        DateTime startMonth = Convert.ToDateTime(m_sPrevFromDate);
                                        DateTime curmon = Convert.ToDateTime(monthRecvs[i]["mon"] + "-01");
                                        int monthOffset = 12 * (curmon.Year - startMonth.Year) + (curmon.Month - startMonth.Month);

                                        sColumnName = "pre_bal_" + (monthOffset + 1);
                                        // Receipts add onto whatever the deal sum left in that
                                        // bucket.
                                        customerRow[sColumnName] = GMod.ConvertToDouble(customerRow[sColumnName].ToString()) + double.Parse(monthRecvs[i]["tot_amt"].ToString());
                                        monthsTotal += double.Parse(monthRecvs[i]["tot_amt"].ToString());
                                    }
                                }
                                // The split sums are added because, when months are split,
                                // priorDealTotal stopped the day before m_sPrevFromDate.
                                customerRow["remainamount"] = double.Parse(customerRow["remainamount"].ToString()) + monthsTotal;
                            }
                        }
                    }
                    else {
                        this.CalculateBalance(hasSales, this.GetMonRecv(sDateTo));
                    }
                }
                catch (Exception ex) {
                    Cursor = System.Windows.Input.Cursors.Arrow;
                    waitfm.Close();
                    GMod.ExceptionCommon(ex, true, "");
                    return;
                }
            }

            // Applies pre_recv to the buckets, unless isOption[0] is 2.
            if (cmbDivide.SelectedIndex > 0) {
                if (isOption[0] != 2) { 
                    // PreRecv 삭감
                    foreach (DataRow customerRow in m_dtTable.Rows) {
                        double preRecv = double.Parse(customerRow["pre_recv"].ToString());

                        // 금액이 마이너스면 오래된것부터 없앰
                        if (preRecv < 0) {
                            // A negative pre_recv is paid off from pre_bal first, then pre_bal_1
                            // upward, stopping before the last bucket. Example: pre_recv -150,
                            // pre_bal 100 and pre_bal_1 80 leave pre_bal at 0 and pre_bal_1 at 30.
                            double deduct = preRecv * -1;
                            for (int i = 0; i < cmbDivide.SelectedIndex; i++) {
                                // 당월부터 씀
                                string sColumnName = "pre_bal";
                                if (i > 0) {
                                    sColumnName = "pre_bal_" + i;
                                }

                                double bucketBal = double.Parse(customerRow[sColumnName].ToString());
                                // Buckets at zero or below are passed over and keep their value.
                                if (bucketBal >= deduct) {
                                    customerRow[sColumnName] = bucketBal - deduct;
                                    deduct = 0;
                                    break;
                                }
                                else if (bucketBal > 0) {
                                    // 차이나만큼 제거하고 다음 작업
                                    deduct = deduct - bucketBal;
                                    customerRow[sColumnName] = 0;
                                }
                            }
                            // Whatever could not be placed is taken from the last bucket,
                            // pre_bal_N, which may then go negative.
                            if (deduct > 0) {
                                customerRow["pre_bal_" + cmbDivide.SelectedIndex] = double.Parse(customerRow["pre_bal_" + cmbDivide.SelectedIndex].ToString()) - deduct;
                            }
                        }
                        else {
                            // A positive or zero pre_recv is added to the last bucket as it is.
                            customerRow["pre_bal_" + cmbDivide.SelectedIndex] = double.Parse(customerRow["pre_bal_" + cmbDivide.SelectedIndex].ToString()) + preRecv;
                        }

                        // 전월이관이 마이너스면 금액을 옯김
                        for (int i = 0; i < cmbDivide.SelectedIndex; i++) {
                            // Any bucket left negative is pushed onto later buckets. Its amount is
                            // taken from the next positive buckets or merged into the next
                            // negative one, and whatever cannot be placed stays in it. Example:
                            // pre_bal_1 -30, pre_bal_2 20 and pre_bal_3 50 end as 0, 0 and 40.
                            string sColumnName = "pre_bal";
                            if (i > 0) {
                                sColumnName = "pre_bal_" + i;
                            }
                            double bucketBal = double.Parse(customerRow[sColumnName].ToString());
                            if (bucketBal < 0) {
                                double carry = bucketBal * -1;
                                // Starting at i + 1 works for both name forms: from pre_bal (i =
                                // 0) the next bucket is pre_bal_1.
                                for (int j = (i + 1); j <= cmbDivide.SelectedIndex; j++) {
                                    bucketBal = double.Parse(customerRow["pre_bal_" + j].ToString());
                                    if (bucketBal >= carry) {
                                        customerRow["pre_bal_" + j] = bucketBal - carry;
                                        carry = 0;
                                        break;
                                    }
                                    else if (bucketBal > 0) {
                                        // 차이나만큼 제거하고 다음 작업
                                        carry = carry - bucketBal;
                                        customerRow["pre_bal_" + j] = 0;
                                    }
                                    else if (bucketBal < 0) {
                                        // 넘어온놈은 끝냄
                                        customerRow["pre_bal_" + j] = bucketBal - carry;
                                        // A later negative bucket absorbs the whole carry, so the
                                        // walk ends there.
                                        carry = 0;
                                        break;
                                    }
                                }
                                // The source bucket keeps the part that found no room, or 0 when
                                // everything was placed.
                                customerRow[sColumnName] = (carry * -1);
                            }
                        }
                    }
                }
            }

            // 미수금이 0인 경우 삭제합니다
            if (isChecked[4]) {
                // isChecked[4] drops rows with no activity at all.
                double balanceSum;
                for (int i = 0; i < m_dtTable.Rows.Count; i++) {
                    balanceSum = 0;
                    // Sums remainamount, tot_amt, recv, pre_bal and every bucket.
                    balanceSum = double.Parse(m_dtTable.Rows[i]["remainamount"].ToString()) + double.Parse(m_dtTable.Rows[i]["tot_amt"].ToString()) + double.Parse(m_dtTable.Rows[i]["recv"].ToString()) + double.Parse(m_dtTable.Rows[i]["pre_bal"].ToString());
                    for (int j = 1; j <= cmbDivide.SelectedIndex; j++) {
                        balanceSum = balanceSum + double.Parse(m_dtTable.Rows[i]["pre_bal_" + j].ToString());
                    }

                    // Rounding to five decimals absorbs floating-point noise, so 0.1 + 0.2 - 0.3
                    // counts as zero. sale_count and recv must also read as 0 for the row to go.
                    if (Math.Round(balanceSum, 5) == 0 &&
                        m_dtTable.Rows[i]["sale_count"].ToString().Equals("0") &&
                        m_dtTable.Rows[i]["recv"].ToString().Equals("0")) {
                        // Delete only marks the accepted row, so i still points at the next row.
                        // The AcceptChanges after the loop removes the marked rows.
                        m_dtTable.Rows[i].Delete();
                    }
                }
                m_dtTable.AcceptChanges();
            }

            // Unless isChecked[1] is set, rows whose remainamount text is empty or 0 are dropped.
            if (isChecked[1] == false) {
                // '미수금 유무 조회 삭제
                for (int i = 0; i < m_dtTable.Rows.Count; i++) {
                    if (m_dtTable.Rows[i]["remainamount"].ToString() == "" || m_dtTable.Rows[i]["remainamount"].ToString() == "0") {
                        m_dtTable.Rows[i].Delete();
                    }
                }
                m_dtTable.AcceptChanges();
            }

            // Weblink adds last_dealdate and last_dealdate2 and fills them for the rows still
            // present, along with delay_day and delay_day2.
            if (GVar.ConfigDB.AddonWeblink == true) {
                string strDateTable1 = string.Empty;
                string strDateTable2 = string.Empty;
                string strWhere = string.Empty;

                strDateTable1 = m_TableName2;
                strDateTable2 = m_TableName_M;

                DataColumn lastDealdateColumn = new DataColumn("last_dealdate", typeof(System.String));
                m_dtTable.Columns.Add(lastDealdateColumn);

                DataColumn lastDealdate2Column = new DataColumn("last_dealdate2", typeof(System.String));
                m_dtTable.Columns.Add(lastDealdate2Column);

                string strIN = "";

                // Builds one IN list from the remaining rows' codes. Codes 5 and 9 give "ccode IN
                // (5, 9, ", and the Substring below cuts the last comma and space before the
                // closing parenthesis. With no rows left the string stays empty and no query runs.
                foreach (DataRow dr in m_dtTable.Rows) {
                    strWhere = "";

                    if (string.IsNullOrEmpty(strIN)) {
                        strIN = "ccode IN (";
                    }
                    strIN += string.Format("{0}, ", dr["code"]);
                }

                if (!string.IsNullOrEmpty(strIN)) {
                    strIN = " " + strIN.Substring(0, strIN.Length - 2) + ")";

                    string strSql = "";
                    strSql += "SELECT s.ccode AS ccode, MAX(s.dealdate) AS dealdate";
                    if (isChecked[7]) {
                        strSql += ",  s.gcode AS gcode";
                    }
                    // Takes the latest date per customer (and site) in m_TableName2, counting only
                    // rows whose total is not zero.
                    strSql += string.Format(" FROM {0} AS s", strDateTable1);
                    strSql += " WHERE";
                    strSql += strIN;
                    strSql += " AND s.total <> 0 ";
                    strSql += " GROUP BY s.ccode";
                    if (isChecked[7]) {
                        strSql += ", s.gcode";
                    }

                    DataTable datLastDate1 = GVar.Db.GetDataTable(strSql, true, false);

                    if (datLastDate1 != null) {
                        if (isChecked[7]) {
                            // Primary keys are set on both tables so Rows.Find can look up the
                            // output row by code, or by code and site in per-site mode.
                            GVar.Db.CreateTablePrimaryKey(datLastDate1, new System.String[] { "ccode", "gcode" });
                            GVar.Db.CreateTablePrimaryKey(m_dtTable, new System.String[] { "code", "gcode" });
                        }
                        else {
                            GVar.Db.CreateTablePrimaryKey(datLastDate1, new System.String[] { "ccode" });
                            GVar.Db.CreateTablePrimaryKey(m_dtTable, new System.String[] { "code" });
                        }

                        for (int i = 0; i < datLastDate1.Rows.Count; i++) {
                            DataRow customerRow = null;
                            if (isChecked[7])
                                customerRow = m_dtTable.Rows.Find(new string[] { datLastDate1.Rows[i]["ccode"].ToString(), datLastDate1.Rows[i]["gcode"].ToString() });
                            else
                                customerRow = m_dtTable.Rows.Find(datLastDate1.Rows[i]["ccode"].ToString());
                            if (customerRow != null) {
                                // delay_day is the whole number of days since that latest date.
                                // TimeSpan.Days drops the partial day, so 45.7 days gives 45.
                                TimeSpan sinceLastDeal = DateTime.Now - Convert.ToDateTime(datLastDate1.Rows[i]["dealdate"].ToString());
                                customerRow["delay_day"] = sinceLastDeal.Days;
                                customerRow["last_dealdate"] = String.Format("{0:yyyy-MM-dd}", Convert.ToDateTime(datLastDate1.Rows[i]["dealdate"].ToString()));
                            }
                        }
                    }

                    // Takes the latest deal date per customer (and site) from the deal header. The
                    // details are joined only to reach the site code.
                    strSql = "";
                    strSql += "SELECT s.ccode AS ccode, MAX(s.dealdate) AS dealdate";
                    if (isChecked[7]) {
                        strSql += ", sd.gcode AS gcode";
                    }
                    strSql += string.Format(" FROM {0} AS s", strDateTable2);
                    strSql += string.Format(" INNER JOIN {0} AS sd ON s.midx = sd.midx", m_TableName_D);
                    strSql += " WHERE";
                    strSql += strIN;
                    strSql += " GROUP BY s.ccode";
                    if (isChecked[7]) {
                        strSql += ", sd.gcode";
                    }

                    DataTable datLastDate2 = GVar.Db.GetDataTable(strSql, true, false);

                    if (datLastDate2 != null) {
                        if (isChecked[7]) {
                            GVar.Db.CreateTablePrimaryKey(datLastDate2, new System.String[] { "ccode", "gcode" });
                            GVar.Db.CreateTablePrimaryKey(m_dtTable, new System.String[] { "code", "gcode" });
                        }
                        else {
                            GVar.Db.CreateTablePrimaryKey(datLastDate2, new System.String[] { "ccode" });
                            GVar.Db.CreateTablePrimaryKey(m_dtTable, new System.String[] { "code" });
                        }

                        for (int i = 0; i < datLastDate2.Rows.Count; i++) {
                            DataRow customerRow = null;
                            if (isChecked[7])
                                customerRow = m_dtTable.Rows.Find(new string[] { datLastDate2.Rows[i]["ccode"].ToString(), datLastDate2.Rows[i]["gcode"].ToString() });
                            else
                                customerRow = m_dtTable.Rows.Find(datLastDate2.Rows[i]["ccode"].ToString());
                            if (customerRow != null) {
                                TimeSpan sinceLastDeal = DateTime.Now - Convert.ToDateTime(datLastDate2.Rows[i]["dealdate"].ToString());
                                // The second lookup fills delay_day2, so the two delay columns
                                // count from different tables.
                                customerRow["delay_day2"] = sinceLastDeal.Days;
                                customerRow["last_dealdate2"] = String.Format("{0:yyyy-MM-dd}", Convert.ToDateTime(datLastDate2.Rows[i]["dealdate"].ToString()));
                            }
                        }
                    }
                }
            }
            else if (isChecked[0]) {
                // Without Weblink but with isChecked[0], a user setting picks the basis. With 0,
                // delay_day counts from m_TableName2 and fills last_dealdate; with any other value
                // it counts from the deal header and fills last_dealdate2. The other table fills
                // the remaining column without touching delay_day.
                int delayBasis = int.Parse(m_cfgForm.GetValue("미수_미불금현황_지연일계산기준", "0"));
                string strDateTable1 = string.Empty;
                string strDateTable2 = string.Empty;
                string strDateColumn1 = string.Empty;
                string strDateColumn2 = string.Empty;

                if (delayBasis == 0) {
                    strDateTable1 = m_TableName2;
                    strDateTable2 = m_TableName_M;
                    strDateColumn1 = "last_dealdate";
                    strDateColumn2 = "last_dealdate2";
                }
                else {
                    strDateTable1 = m_TableName_M;
                    strDateTable2 = m_TableName2;
                    strDateColumn1 = "last_dealdate2";
                    strDateColumn2 = "last_dealdate";
                }

                string strWhere = string.Empty;

                DataColumn lastDealdateColumn = new DataColumn("last_dealdate", typeof(System.String));
                m_dtTable.Columns.Add(lastDealdateColumn);

                DataColumn lastDealdate2Column = new DataColumn("last_dealdate2", typeof(System.String));
                m_dtTable.Columns.Add(lastDealdate2Column);

                string strIN = "";

                foreach (DataRow dr in m_dtTable.Rows) {
                    strWhere = "";

                    if (string.IsNullOrEmpty(strIN)) {
                        strIN = "ccode IN (";
                    }
                    strIN += string.Format("{0}, ", dr["code"]);
                }

                if (!string.IsNullOrEmpty(strIN)) {
                    strIN = " " + strIN.Substring(0, strIN.Length - 2) + ")";

                    string strSql = "";
                    // Each lookup runs only when a grid column showing its result is visible, so
                    // hidden columns cost no query.
                    if (dataGrid1.Columns["last_dealdate"].Visible || dataGrid1.Columns["delay_day"].Visible) {
                        strSql += "SELECT s.ccode AS ccode, MAX(s.dealdate) AS dealdate";
                        if (isChecked[7]) {
                            if (delayBasis == 0)
                                strSql += ",  s.gcode AS gcode";
                            else
                                strSql += ", sd.gcode AS gcode";
                        }
                        strSql += string.Format(" FROM {0} AS s", strDateTable1);
                        // The detail join is added only when the deal header is the source, to
                        // reach the site code.
                        if (delayBasis == 1) {
                            strSql += string.Format(" INNER JOIN {0} AS sd ON s.midx = sd.midx", m_TableName_D);
                        }
                        strSql += " WHERE";
                        strSql += strIN;
                        // The nonzero-total test applies only when m_TableName2 is the source.
                        if (delayBasis == 0) 
                            strSql += " AND s.total <> 0 ";
                        strSql += "GROUP BY s.ccode";
                        if (isChecked[7]) {
                            if (delayBasis == 0)
                                strSql += ", s.gcode";
                            else
                                strSql += ", sd.gcode";
                        }

                        DataTable datLastDate1 = GVar.Db.GetDataTable(strSql, true, false);

                        if (datLastDate1 != null) {
                            if (isChecked[7]) {
                                GVar.Db.CreateTablePrimaryKey(datLastDate1, new System.String[] { "ccode", "gcode" });
                                GVar.Db.CreateTablePrimaryKey(m_dtTable, new System.String[] { "code", "gcode" });
                            }
                            else {
                                GVar.Db.CreateTablePrimaryKey(datLastDate1, new System.String[] { "ccode" });
                                GVar.Db.CreateTablePrimaryKey(m_dtTable, new System.String[] { "code" });
                            }

                            for (int i = 0; i < datLastDate1.Rows.Count; i++) {
                                DataRow customerRow = null;
                                if (isChecked[7])
                                    customerRow = m_dtTable.Rows.Find(new string[] { datLastDate1.Rows[i]["ccode"].ToString(), datLastDate1.Rows[i]["gcode"].ToString() });
                                else
                                    customerRow = m_dtTable.Rows.Find(datLastDate1.Rows[i]["ccode"].ToString());
                                if (customerRow != null) {
                                    TimeSpan sinceLastDeal = DateTime.Now - Convert.ToDateTime(datLastDate1.Rows[i]["dealdate"].ToString());
                                    customerRow["delay_day"] = sinceLastDeal.Days;
                                    // strDateColumn1 follows the basis, so the date lands in the
                                    // column that matches the table it came from.
                                    customerRow[strDateColumn1] = String.Format("{0:yyyy-MM-dd}", Convert.ToDateTime(datLastDate1.Rows[i]["dealdate"].ToString()));
                                }
                            }
                        }
                    }

                    // Skipped unless last_dealdate2 is visible. This lookup sets only a date
                    // column, never delay_day.
                    if (dataGrid1.Columns["last_dealdate2"].Visible) {
                        strSql = "";
                        strSql += "SELECT s.ccode AS ccode, MAX(s.dealdate) AS dealdate";
                        if (isChecked[7]) {
                            if (delayBasis == 1) 
                                strSql += ",  s.gcode AS gcode";
                            else
                                strSql += ", sd.gcode AS gcode";
                        }
                        strSql += string.Format(" FROM {0} AS s", strDateTable2);
                        if (delayBasis == 0)
                            strSql += string.Format(" INNER JOIN {0} AS sd ON s.midx = sd.midx", m_TableName_D);
                        strSql += " WHERE";
                        strSql += strIN;
                        if (delayBasis == 1) 
                            strSql += " AND s.total <> 0 ";
                        strSql += "GROUP BY s.ccode";
                        if (isChecked[7]) {
                            if (delayBasis == 1)
                                strSql += ", s.gcode";
                            else
                                strSql += ", sd.gcode";
                        }

                        DataTable datLastDate2 = GVar.Db.GetDataTable(strSql, true, false);

                        if (datLastDate2 != null) {
                            if (isChecked[7]) {
                                GVar.Db.CreateTablePrimaryKey(datLastDate2, new System.String[] { "ccode", "gcode" });
                                GVar.Db.CreateTablePrimaryKey(m_dtTable, new System.String[] { "code", "gcode" });
                            }
                            else {
                                GVar.Db.CreateTablePrimaryKey(datLastDate2, new System.String[] { "ccode" });
                                GVar.Db.CreateTablePrimaryKey(m_dtTable, new System.String[] { "code" });
                            }

                            for (int i = 0; i < datLastDate2.Rows.Count; i++) {
                                DataRow customerRow = null;
                                if (isChecked[7])
                                    customerRow = m_dtTable.Rows.Find(new string[] { datLastDate2.Rows[i]["ccode"].ToString(), datLastDate2.Rows[i]["gcode"].ToString() });
                                else
                                    customerRow = m_dtTable.Rows.Find(datLastDate2.Rows[i]["ccode"].ToString());
                                if (customerRow != null) {
                                    customerRow[strDateColumn2] = String.Format("{0:yyyy-MM-dd}", Convert.ToDateTime(datLastDate2.Rows[i]["dealdate"].ToString()));
                                }
                            }
                        }
                    }
                }
            }

            // Sorting comes after every deletion and added column. The wait dialog closes, and
            // only then is the finished table bound to the grid.
            SortMergedMainTable();
            waitfm.Close();
            dataGrid1.ItemsSource = m_dtTable;
        }
    }
}
