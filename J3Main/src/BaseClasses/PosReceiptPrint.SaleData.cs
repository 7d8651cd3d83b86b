/*
 * Builds and runs the SQL that feeds a POS sales receipt for one sale master key (`midx`), then
 * derives balance figures from the result. GetSaleExData returns the item lines, GetSaleSumData
 * returns one summary row, and GetVanData returns the card approval rows. The summary row joins
 * sale totals, the payment breakdown, points, and customer and office data. GetBaln consumes that
 * summary row, reading its code, dealdate, biztype, tot_amt and receive_total columns. Config
 * flags in `GVar.ConfigDB` and user settings change the columns, joins and ordering, so callers
 * must tolerate optional columns. When the cancel flag is true, amounts are negated so the
 * cancellation prints as negative values.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using MjLib;
using J3Main;
using MjWpfForms;
using MjWpfControls;
using Oracle.ManagedDataAccess.Client;
using J3Main.DbObject;

namespace J3Main.BaseClasses
{
    public static partial class PosReceiptPrint
    {
        /// <summary>
        /// byte배열에서 문자열 자름
        /// </summary>
        /// <param name="s"></param>
        /// <param name="n"></param>
        /// <returns></returns>
        private static string xTrim(string s, int n)
        {
            // A null input yields an empty string rather than throwing.
            if (s == null)
            {
                return "";
            }
            // If the whole string fits in n bytes of `Encoding.Default`, it is returned unchanged.
            if (n >= Encoding.Default.GetByteCount(s))
            {
                return s;
            }
            // Decodes only the first n bytes, so a multi-byte character split at the boundary
            // decodes to a replacement character.
            string cutStr = Encoding.Default.GetString(Encoding.Default.GetBytes(s), 0, n);
            // A split character shows up as a last char that differs from the original at the same
            // index, and it is dropped. For example, in a double-byte encoding, "가나" with n=3
            // decodes to "가" plus a partial character, which differs from '나', so the result is
            // "가".
            if (cutStr[cutStr.Length - 1] != s[cutStr.Length - 1])
            {
                return cutStr.Substring(0, cutStr.Length - 1);
            }
            else
            {
                return cutStr;
            }
        }

        /// <summary>
        /// 상품 데이터 조회
        /// </summary>
        /// <param name="_mkey"></param>
        /// <returns></returns>
        private static DataTable GetSaleExData(int _mkey, bool _RecvCancelYn = false)
        {
            string strQry = "";

            // For a cancellation, qty and tot_amt are negated while dc stays as stored. The normal
            // branch does the opposite and negates dc. real_amt is always tot_amt + dc before the
            // sign change.
            if (_RecvCancelYn == true)
            {
                strQry = "select p.code1, p.code2, p.pce_bcode1, d.pname, d.pnorm, d.qty * -1 as qty, d.price, d.vat, d.dc as dc, d.tot_amt * -1 as tot_amt, (d.tot_amt + d.dc) * -1 as real_amt, d.tax_type, m.remarks";
                if (GVar.ConfigDB.AddonHanForYu)
                {
                    // tot_amt_dc is qty × price, the line amount before discount, with the
                    // quantity negated for a cancellation.
                    strQry += " ,d.han_eventdc_name, (d.qty * -1) * d.price AS tot_amt_dc";
                }
            }
            else
            {
                strQry = "select p.code1, p.code2, p.pce_bcode1, d.pname, d.pnorm, d.qty, d.price, d.vat, d.dc * -1 as dc, d.tot_amt, (d.tot_amt + d.dc) as real_amt, d.tax_type, m.remarks";
                if (GVar.ConfigDB.AddonHanForYu)
                {
                    strQry += " ,d.han_eventdc_name, d.qty * d.price AS tot_amt_dc";
                }
            }
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                // The loadplace column exists only with this addon, so readers of the table must
                // check for it.
                strQry += ", pl.loadplace";
            }

            strQry += " from sale_m as m";
            strQry += " inner join sale_d as d on m.midx = d.midx ";
            strQry += " inner join product_m as p on d.pcode = p.code ";
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                // The inner join to product_d drops items with no product_d row for the sale's
                // office. The left join keeps items with no load place, leaving loadplace null.
                strQry += " INNER JOIN product_d as pd on p.code = pd.pcode AND m.ocode = pd.ocode";
                strQry += " LEFT JOIN product_loadplace AS pl ON m.ocode = pl.ocode AND d.pcode = pl.pcode AND d.scode = pl.scode";
            }

            strQry += " where ";
            strQry += " m.midx = " + _mkey;

            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                // The user setting is stored as text and compared against the string form of true.
                if (GMod.GetUserConfig("PosReceiptSetUpWindow").GetValue("POS영수증인쇄_적재위치정렬", false.ToString()) == true.ToString())
                {
                    // Position "0" sorts load places ascending, and any other value sorts them
                    // descending. seq breaks ties within a load place.
                    if (Convert.ToInt32(GMod.GetUserConfig("PosReceiptSetUpWindow").GetValue("POS영수증인쇄_적재위치정렬_Position", "0")) == 0)
                    {
                        strQry += " order by pl.loadplace, seq ";
                    }
                    else
                    {
                        strQry += " order by pl.loadplace DESC, seq ";
                    }
                }
                else
                {
                    strQry += " order by d.seq asc";
                }
            }
            else
            {
                strQry += " order by d.seq asc";
            }
            
            return GVar.Db.GetDataTable(strQry);
        }

        /// <summary>
        /// 데이터 조회
        /// </summary>
        /// <param name="_mkey"></param>
        /// <returns></returns>
        private static DataTable GetSaleSumData(int _mkey, bool _RecvCancelYn = false)
        {
            // pt_index decides where saved points come from. Value 1 takes them from receive rows,
            // and any other value takes them from the sale detail savepoint.
            int pt_index = Convert.ToInt32(GVar.Db.ExecuteScalarObject("SELECT c.pt_index FROM customers AS c INNER JOIN sale_m AS m ON m.ccode = c.code WHERE m.midx = " + _mkey));

            string strQry = " SELECT ";
            strQry += " o.comp_name AS o_comp_name, o.ceo_name, o.comp_sn, ";
            strQry += " o.zipcode AS o_zipcode, o.addr_m AS o_addr_m, o.addr_d AS o_addr_d, ";
            strQry += " o.telno1 AS o_telno, c.comp_name AS c_comp_name, c.zipcode AS c_zipcode, ";
            strQry += " c.addr_m AS c_addr_m, c.addr_d AS c_addr_d, c.telno AS c_telno, ";
            strQry += " c.hpno AS c_hpno, ";
            // The zipcode is prefixed in parentheses only when it is not an empty string. For
            // example, zipcode 12345 with main address "A" and detail "B" gives "(12345) A B".
            strQry += "  CASE o.zipcode WHEN '' THEN CONCAT( o.addr_m, ' ', o.addr_d) ELSE CONCAT('(',o.zipcode,')', ' ', o.addr_m, ' ', o.addr_d) END AS o_addr, ";
            strQry += "  CASE c.zipcode WHEN '' THEN CONCAT( c.addr_m, ' ', c.addr_d) ELSE CONCAT('(',c.zipcode,')', ' ', c.addr_m, ' ', c.addr_d) END AS c_addr, ";
            strQry += " a.*,";
            // bf_point rebuilds the customer's points before this sale. It takes the current
            // points, subtracts the points saved by the sale and adds back the points it used. For
            // example, 1500 - 500 + 200 = 1200.
            strQry += " c.cur_pt, (c.cur_pt - a.s_point + a.u_point) as bf_point, c.code, c.biztype";

            if (GVar.ConfigDB.AddonTaxRefund)
            {
                strQry += ", a.taxRefund as receive_taxRefund";
            }

            strQry += " FROM ((";

            strQry += " SELECT a.dealdate, a.dealnum, a.tot_amt, a.real_amt, a.midx, a.ccode, a.ocode, a.sup_notax, a.sup_tax, a.vat, ";
            strQry += " SUM(a.amount1) AS cash_amount, SUM(a.amount2) AS card_amount, SUM(a.dc) as dc, ";
            strQry += " SUM(a.amount3) AS cash_only_amount,";
            strQry += " SUM(a.amount4) AS bankbook_only_amount,";
            // Sale-detail savepoint repeats on every joined receive row, so MAX takes it once,
            // while receive-row points are summed. sale_dc is negated for display, and sale_dc2
            // keeps the stored sign.
            strQry += " (a.sale_dc * -1) AS sale_dc, " + (pt_index == 1 ? "SUM" : "MAX") + "(a.s_point) as s_point, a.sale_dc AS sale_dc2,";
            strQry += " SUM(a.u_point) AS u_point, SUM(a.changemoney) AS changemoney,";

            // By default receive_money is cash + card + change. With the setting on, used points
            // are added. For example, cash 10000, card 5000, change 0 and points 1000 give 15000
            // by default, or 16000 with the setting on.
            if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_받을금액에서사용포인트차감", false.ToString()) == false.ToString())
            {
                strQry += " SUM(a.amount1) + SUM(a.amount2) + SUM(a.changemoney) as receive_money, ";
            }
            else
            {
                strQry += " SUM(a.amount1) + SUM(a.amount2) + SUM(a.changemoney) + SUM(a.u_point) as receive_money, ";
            }

            if (GVar.ConfigDB.AddonTaxRefund)
            {
                // receive_total counts everything that settles the sale: cash, card, payment
                // discount, used points and, with the addon, the tax refund. GetBaln uses it to
                // rebuild the previous balance.
                strQry += " SUM(a.amount1) + SUM(a.amount2) + SUM(a.dc) + SUM(a.u_point) + SUM(a.taxRefund) as receive_total ";
            }
            else
            {
                strQry += " SUM(a.amount1) + SUM(a.amount2) + SUM(a.dc) + SUM(a.u_point) as receive_total ";
            }

            strQry += " , a.remarks ";
            strQry += ", a.data_created";

            if (GVar.ConfigDB.AddonTaxRefund)
            {
                strQry += ", a.taxRefund";
            }

            strQry += " FROM (";
            strQry += " SELECT a.*, ";
            // Each receive row is classified by dealtype. Type 0 counts as cash-only and type 2 as
            // bankbook-only, and both feed the cash column. Type 1 feeds the card column. A sale
            // with no receive row gets dealtype 10, so every amount is 0.
            strQry += " CASE IFNULL(b.dealtype,10) WHEN 0 THEN b.amount WHEN 2 THEN b.amount ELSE 0 END AS amount1, ";
            strQry += " CASE IFNULL(b.dealtype,10) WHEN 1 THEN b.amount ELSE 0 END AS amount2, ";
            strQry += " CASE IFNULL(b.dealtype,10) WHEN 0 THEN b.amount ELSE 0 END AS amount3, ";
            strQry += " CASE IFNULL(b.dealtype,10) WHEN 2 THEN b.amount ELSE 0 END AS amount4, ";
            strQry += " IFNULL(b.dc,0) AS dc,";

            if (pt_index == 1)
            {
                strQry += " IFNULL(b.`savepoint`,0) as s_point,";
            }
            else
            {
                strQry += " IFNULL(a.`savepoint`,0) as s_point,";
            }

            strQry += " IFNULL(b.usepoint,0) as u_point,";
            strQry += " IFNULL(b.changemoney,0) as changemoney";

            if (GVar.ConfigDB.AddonTaxRefund)
            {
                strQry += ", IFNULL(t.refund_price, 0) AS taxRefund";
            }

            strQry += " FROM (";
            strQry += " SELECT a.dealdate, a.dealnum, a.midx, a.ccode, a.ocode, SUM(tot_amt) AS tot_amt, sum(real_amt) as real_amt, ";
            strQry += " SUM(sup_amt1) AS sup_notax, SUM(sup_amt2) AS sup_tax, SUM(vat) AS vat, sum(dc) as sale_dc ";
            strQry += " , a.remarks ";
            strQry += " , SUM(a.savepoint) as savepoint";
            strQry += ", a.data_created";
            strQry += " FROM (";
            // The innermost level reads one row per sale detail and splits the supply amount.
            // Lines with vat 0 go to tax-free supply (sup_amt1), and the rest go to taxable supply
            // (sup_amt2).
            strQry += " SELECT m.dealdate, m.dealnum, m.midx, m.ccode, m.ocode, ";
            if (_RecvCancelYn == true)
            {
                strQry += " d.tot_amt * -1 as tot_amt, (d.tot_amt + d.dc) * -1 as real_amt, ";
                strQry += " CASE d.vat WHEN 0 THEN d.sup_amt * -1 ELSE 0 END AS sup_amt1, ";
                strQry += " CASE d.vat WHEN 0 THEN 0 ELSE d.sup_amt * -1 END AS sup_amt2, ";
                strQry += " d.vat * -1 as vat, d.dc * -1 as dc ";
            }
            else
            {
                strQry += " d.tot_amt, (d.tot_amt + d.dc) as real_amt, ";
                strQry += " CASE d.vat WHEN 0 THEN d.sup_amt ELSE 0 END AS sup_amt1, ";
                strQry += " CASE d.vat WHEN 0 THEN 0 ELSE d.sup_amt END AS sup_amt2, ";
                strQry += " d.vat, d.dc ";
            }
            strQry += " , m.remarks ";
            strQry += " , d.savepoint";
            strQry += ", m.data_created";

            strQry += " FROM sale_m AS m ";
            strQry += " INNER JOIN sale_d d ON m.midx = d.midx ";
            strQry += " WHERE m.midx = " + _mkey;
            strQry += " ) AS a ";
            // Grouping collapses the detail rows to one row per sale before receive rows are
            // joined, so item totals are not multiplied by the number of payments.
            strQry += " GROUP BY a.dealdate, a.dealnum, a.midx, a.ccode, a.ocode, a.remarks, a.data_created) AS a ";
            strQry += " LEFT JOIN receive AS b ON a.midx = b.dealidx";

            if (_RecvCancelYn == true)
            {
                // For a cancellation, only receive rows with cancel_flag 2 are joined.
                strQry += " AND b.cancel_flag = 2 ";
            }

            if (GVar.ConfigDB.AddonTaxRefund)
            {
                strQry += " LEFT JOIN taxrefunddata AS t ON b.taxRefund_Key = t.midx";
            }
            strQry += " ) AS a ";

            if (GVar.ConfigDB.AddonTaxRefund)
            {
                // The outer grouping sums the payment columns back to one row per sale. The group
                // list must match the selected non-aggregated columns, which is why taxRefund is
                // added when the addon is on.
                strQry += " GROUP BY a.dealdate, a.dealnum, a.tot_amt, a.midx, a.ccode, a.ocode, a.sup_notax, a.sup_tax, a.vat, a.sale_dc, a.real_amt, a.remarks, a.savepoint, a.data_created, a.taxRefund) AS a";
            }
            else
            {
                strQry += " GROUP BY a.dealdate, a.dealnum, a.tot_amt, a.midx, a.ccode, a.ocode, a.sup_notax, a.sup_tax, a.vat, a.sale_dc, a.real_amt, a.remarks, a.savepoint, a.data_created) AS a";
            }

            // These are inner joins, so a sale without a matching customer or office returns no
            // row at all.
            strQry += " INNER JOIN customers AS c ON a.ccode = c.code)";
            strQry += " INNER JOIN offices AS o ON a.ocode = o.code";

            return GVar.Db.GetDataTable(strQry);
        }

        /// <summary>
        /// VAN 승인번호 VANINDATA정보 조회
        /// </summary>
        /// <param name="_mkey"></param>
        /// <returns></returns>
        private static DataTable GetVanData(int _mkey)
        {
            // Each approval row carries the card code, amount, VAT, installment count and approval
            // number, plus fields from the matching vanoutdata and receive rows.
            string strQry = "select a.code, a.sno, a.price, a.vat, a.allot, a.agreeno, b.memno, b.memcom, r.approvaltype ";
            strQry = strQry + " from vanindata as a ";
            strQry = strQry + " inner join vanoutdata as b on (a.agreeno = b.agreeno and b.dealidx = " + _mkey + ")";
            // The receive row is matched by holding the approval number in its remarks column.
            strQry = strQry + " inner join receive as r on (a.agreeno = r.remarks and r.dealidx = " + _mkey + ")";
            strQry = strQry + " where ";
            strQry = strQry + " a.dealidx = " + _mkey;
            // Rows with an empty approval number are excluded.
            strQry = strQry + " and a.agreeno <> '' ";
            // The group by removes duplicate rows that the two joins can produce when several
            // outdata or receive rows share an approval number.
            strQry = strQry + " group by a.code, a.sno, a.price, a.vat, a.allot, a.agreeno, b.memno, b.memcom, r.approvaltype ";
            strQry = strQry + " order by a.code asc ";

            return GVar.Db.GetDataTable(strQry);
        }

        /// <summary>
        /// 전잔금, 미송금 조회
        /// </summary>
        /// <param name="_nRow"></param>
        /// <param name="_bMisuYn"></param>
        /// <param name="_mkey"></param>
        /// <param name="_dCurBaln"></param>
        /// <param name="_dPreBaln"></param>
        private static void GetBaln(DataRow _nRow, bool _bMisuYn, int _mkey, out double _dCurBaln, out double _dPreBaln)
        {
            int nCcode;
            DateTime Dealdate;
            BizMode CustBalnMode;
            double dCurBaln = 0;
            double dPreBaln = 0;
            double dBfRecvbl = 0;

            double dTotAmt = 0;
            double dReceiveTotal = 0;

            // 사업장별전잔금계산
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_사업장별_거래처_잔액_보기", false.ToString()) == true.ToString())
                {
                    dBfRecvbl = RecvPayTable.GetPosBfRecvbl_Office(_mkey, _bMisuYn);                    
                }
                else
                {
                    dBfRecvbl = RecvPayTable.GetPosBfRecvbl(_mkey, _bMisuYn);
                }
            }
            else
            {
                dBfRecvbl = RecvPayTable.GetPosBfRecvbl(_mkey, _bMisuYn);
            }

            nCcode = int.Parse(_nRow["code"].ToString());
            Dealdate = (DateTime)_nRow["dealdate"];
            CustBalnMode = BizMode.SALE;
            // A biztype of 1 maps to SALE and 2 maps to BOTH. Any other value keeps the SALE
            // default set just above.
            if (int.Parse(_nRow["biztype"].ToString()) == 1)
            {
                CustBalnMode = BizMode.SALE;
            }
            else if (int.Parse(_nRow["biztype"].ToString()) == 2)
            {
                CustBalnMode = BizMode.BOTH;
            }
            // double.Parse on ToString() throws if the column is DBNull or text, so the summary
            // row must carry numeric tot_amt and receive_total.
            dTotAmt = double.Parse(_nRow["tot_amt"].ToString());
            dReceiveTotal = double.Parse(_nRow["receive_total"].ToString());

            if (CustBalnMode == BizMode.BOTH)
            {
                dCurBaln = (double)CustomersTable.GetCurnBalance(GVar.Db, nCcode, BizMode.SALE, Dealdate, false, 0, false);
            }
            else
            {
                dCurBaln = (double)CustomersTable.GetCurnBalance(GVar.Db, nCcode, CustBalnMode, Dealdate, false, 0, false);
            }

            if (_bMisuYn == true)
            {
                // With `_bMisuYn` true, this sale's total is not taken out, and the previous
                // balance is the current balance plus what was received.
                dPreBaln = dCurBaln + dReceiveTotal;                
            }
            else
            {
                // Otherwise the previous balance removes this sale's total and adds back what was
                // received. For example, current 50000, total 30000 and received 10000 give 50000
                // - 30000 + 10000 = 30000.
                dPreBaln = dCurBaln - dTotAmt + dReceiveTotal;
            }
            
            _dCurBaln = dCurBaln;

            // A lookup result of -1 means no stored value, so the computed balance is used. Any
            // other value overrides the computation.
            if (dBfRecvbl == -1)
            {
                _dPreBaln = dPreBaln;
            }
            else
            {
                _dPreBaln = dBfRecvbl;
            }
        }
    }
}
