/*
 * Prepares the data behind a held (parked) POS sale receipt and a test print path. One helper
 * builds a fixed 12-row layout table whose rows map receipt slots to result column names. Two
 * query builders return the data those slots read: one for a completed sale's totals, payment
 * split and points, and one for a held sale's line items. The query builders pass their key
 * through the two small helpers first, then splice it into SQL text. The test print relies on
 * shared static print state being set up by InitDrivePrint before any border is added.
 */
using System;
using System.Data;
using J3Main.Properties;
using System.Drawing.Printing;
using System.Speech.Synthesis;
using MjLib;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// POS 관련 영수증 메세지
    /// </summary>
    public static partial class PosReceiptPrint
    {
        #region SaleHold

        /// <summary>
        /// Builds the receipt layout table. Each new row starts with every column's DefaultValue,
        /// so only rep_col is set afterwards. Note that total_length defaults to 42 while every
        /// other int column defaults to 0, and both total_lenght and total_length exist as separate
        /// columns.
        /// </summary>
        static DataTable InitSaleHoldPrintTypeColumn()
        {
            DataTable table = new DataTable();

            DataColumn col;
            col = new DataColumn("rcode", typeof(System.Int32));            col.DefaultValue = 0;
            table.Columns.Add(col);

            col = new DataColumn("rep_name", typeof(System.String));        col.DefaultValue = "";
            table.Columns.Add(col);

            col = new DataColumn("rep_alias", typeof(System.String));       col.DefaultValue = "";
            table.Columns.Add(col);

            col = new DataColumn("rep_col", typeof(System.String));         col.DefaultValue = "";
            table.Columns.Add(col);

            col = new DataColumn("rep_type", typeof(System.Int32));         col.DefaultValue = 0;
            table.Columns.Add(col);

            col = new DataColumn("data_type", typeof(System.Int32));        col.DefaultValue = 0;
            table.Columns.Add(col);

            col = new DataColumn("prod_length", typeof(System.Int32));      col.DefaultValue = 0;
            table.Columns.Add(col);

            col = new DataColumn("qty_length", typeof(System.Int32));       col.DefaultValue = 0;
            table.Columns.Add(col);

            col = new DataColumn("price_lenght", typeof(System.Int32));     col.DefaultValue = 0;
            table.Columns.Add(col);

            col = new DataColumn("vat_lenght", typeof(System.Int32));       col.DefaultValue = 0;
            table.Columns.Add(col);

            col = new DataColumn("total_lenght", typeof(System.Int32));     col.DefaultValue = 0;
            table.Columns.Add(col);

            col = new DataColumn("bigfontyn", typeof(System.Int32));        col.DefaultValue = 0;
            table.Columns.Add(col);

            col = new DataColumn("memo", typeof(System.String));        col.DefaultValue = "";
            table.Columns.Add(col);

            col = new DataColumn("total_length", typeof(System.Int32));     col.DefaultValue = 42;
            table.Columns.Add(col);

            col = new DataColumn("doublelineyn", typeof(System.Int32));     col.DefaultValue = 0;
            table.Columns.Add(col);

            col = new DataColumn("vat_printyn", typeof(System.Int32));     col.DefaultValue = 0;
            table.Columns.Add(col);

            // Row positions are significant: index 0 is the office name, 7 the deal number and 11
            // the total. Code that indexes these rows by number depends on this count of 12 and
            // this order.
            for (int i = 0; i < 12; i++)
            {
                DataRow row = table.NewRow();
                table.Rows.Add(row);
            }

            table.Rows[0]["rep_col"] = "o_comp_name";

            table.Rows[1]["rep_col"] = "o_addr";
            table.Rows[2]["rep_col"] = "comp_sn";
            table.Rows[3]["rep_col"] = "ceo_name";
            table.Rows[4]["rep_col"] = "o_telno";
            // Rows 5, 6 and 8 to 10 get an empty or null rep_col, so those slots carry no column
            // name to look up.
            table.Rows[5]["rep_col"] = "";
            table.Rows[6]["rep_col"] = "";
            table.Rows[7]["rep_col"] = "dealnum";
            table.Rows[8]["rep_col"] = null;
            
            table.Rows[9]["rep_col"] = "";
            table.Rows[10]["rep_col"] = null;
            
            table.Rows[11]["rep_col"] = "tot_amt";

            return table;
        }

        /// <summary>
        /// Normalises a numeric key for direct splicing into SQL. long.TryParse with default styles
        /// accepts surrounding spaces and a sign, so " 0042" becomes "42", while "abc", "" or null
        /// become the literal NULL. A comparison such as m.midx = NULL is never true in SQL, so a
        /// bad key yields no matching rows.
        /// </summary>
        static string SaleHoldSqlNumber(string _value)
        {
            long number;
            return long.TryParse(_value, out number) ? number.ToString() : "NULL";
        }

        /// <summary>
        /// Prepares text for a single-quoted SQL literal: null becomes empty, each backslash is
        /// doubled and each quote doubled, so O'Hara becomes O''Hara. Backslashes are doubled
        /// before quotes so the added characters are not escaped again.
        /// </summary>
        static string SaleHoldSqlText(string _value)
        {
            return (_value ?? "").Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// 수기옵션    
        /// </summary>
        /// <param name="_mkey"></param>
        /// <returns></returns>
        static DataTable GetSaleHoldSumData(string _mkey)
        {
            string midx = SaleHoldSqlNumber(_mkey);

            // The customer's pt_index picks how saved points are counted in the query below: 1
            // takes them per receive record, anything else per sale line.
            int pt_index = Convert.ToInt32(GVar.Db.ExecuteScalarObject
                ("SELECT c.pt_index FROM customers AS c INNER JOIN sale_m AS m ON m.ccode = c.code WHERE m.midx = " + midx));

            string strQuery = " SELECT ";
            strQuery += " o.comp_name AS o_comp_name, o.ceo_name, o.comp_sn, o.zipcode AS o_zipcode, o.addr_m AS o_addr_m, o.addr_d AS o_addr_d, o.telno1 AS o_telno, c.comp_name AS c_comp_name, c.zipcode AS c_zipcode, ";
            strQuery += " c.addr_m AS c_addr_m, c.addr_d AS c_addr_d, c.telno AS c_telno, c.hpno AS c_hpno, ";
            strQuery += " CASE o.zipcode WHEN '' THEN CONCAT( o.addr_m, ' ', o.addr_d) ELSE CONCAT('(',o.zipcode,')', ' ', o.addr_m, ' ', o.addr_d) END AS o_addr, CASE c.zipcode WHEN '' THEN CONCAT( c.addr_m, ' ', c.addr_d) ELSE CONCAT('(',c.zipcode,')', ' ', c.addr_m, ' ', c.addr_d) END AS c_addr,";
            strQuery += " a.*," ;
            // bf_point rebuilds the balance before this sale: current points minus points earned
            // plus points used, so 1000 - 50 + 200 gives 1150.
            strQuery += " c.cur_pt, (c.cur_pt - a.s_point + a.u_point) as bf_point, c.code, c.biztype";
            strQuery += " FROM ((";

            strQuery += " SELECT a.dealdate, a.dealnum, a.tot_amt, a.real_amt, a.midx, a.ccode, a.ocode, a.sup_notax, a.sup_tax, a.vat, SUM(a.amount1) AS cash_amount, SUM(a.amount2) AS card_amount, SUM(a.dc) as dc, SUM(a.amount3) AS cash_only_amount, SUM(a.amount4) AS bankbook_only_amount,";
            // With pt_index 1 each receive row carries its own savepoint, so SUM adds them.
            // Otherwise s_point is the sale-level savepoint repeated on every joined receive row,
            // so MAX keeps it once instead of multiplying it by the number of payments.
            strQuery += " (a.sale_dc * -1) AS sale_dc, " + (pt_index == 1 ? "SUM" : "MAX") + "(a.s_point) as s_point, a.sale_dc AS sale_dc2,";

            strQuery += " SUM(a.u_point) AS u_point , SUM(a.changemoney) AS changemoney,";

            // The user setting decides whether used points count toward receive_money; when it is
            // unset the default string "False" matches and points are left out.
            if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_받을금액에서사용포인트차감", false.ToString()) == false.ToString())
            {
                strQuery += " SUM(a.amount1) + SUM(a.amount2) + SUM(a.changemoney) as receive_money, ";
            }
            else
            {
                strQuery += " SUM(a.amount1) + SUM(a.amount2) + SUM(a.changemoney) + SUM(a.u_point) as receive_money, ";
            }
            
            // receive_total adds discounts and used points to cash and card, so with cash 5000,
            // card 3000, dc 500 and u_point 200 it is 8700.
            strQuery += " SUM(a.amount1) + SUM(a.amount2) + SUM(a.dc) + SUM(a.u_point) as receive_total ";
            
            strQuery += " , a.remarks ";

            strQuery += " FROM (";

            strQuery += " SELECT a.*,";
            // Payment rows are split by dealtype: 0 and 2 feed amount1 (cash_amount), 1 feeds
            // amount2 (card_amount), and 0 and 2 are also kept apart as amount3 and amount4. For
            // receipts of type 0 with 5000 and type 2 with 2000, cash_amount is 7000,
            // cash_only_amount 5000 and bankbook_only_amount 2000. IFNULL to 10 matches no branch,
            // so a sale with no receive row gets zero amounts.
            strQuery += " CASE IFNULL(b.dealtype,10) WHEN 0 THEN b.amount WHEN 2 THEN b.amount ELSE 0 END AS amount1,";
            strQuery += " CASE IFNULL(b.dealtype,10) WHEN 1 THEN b.amount ELSE 0 END AS amount2,";
            strQuery += " CASE IFNULL(b.dealtype,10) WHEN 0 THEN b.amount ELSE 0 END AS amount3,";
            strQuery += " CASE IFNULL(b.dealtype,10) WHEN 2 THEN b.amount ELSE 0 END AS amount4,";
            strQuery += " IFNULL(b.dc,0) AS dc,";

            if (pt_index == 1)
            {
                strQuery += " IFNULL(b.`savepoint`,0) as s_point,";
            }
            else
            {
                strQuery += " IFNULL(a.`savepoint`,0) as s_point,";
            }
            
            strQuery += " IFNULL(b.usepoint,0) as u_point,";
            strQuery += " IFNULL(b.changemoney,0) as changemoney";
            strQuery += " FROM (";

            // The innermost level totals the sale lines per sale so that the LEFT JOIN to receive
            // below sees one row per sale, not one per line.
            strQuery += " SELECT a.dealdate, a.dealnum, a.midx, a.ccode, a.ocode, SUM(tot_amt) AS tot_amt, sum(real_amt) as real_amt, ";
            strQuery += " SUM(sup_amt1) AS sup_notax, SUM(sup_amt2) AS sup_tax, SUM(vat) AS vat, sum(dc) as sale_dc ";
            strQuery += " , a.remarks ";
            strQuery += " , SUM(a.savepoint) as savepoint";
            strQuery += " FROM (";

            strQuery += " SELECT m.dealdate, m.dealnum, m.midx, m.ccode, m.ocode, ";
            // real_amt adds the line discount back onto tot_amt. Lines with zero vat go to the
            // tax-free supply total and the rest to the taxed one.
            strQuery += " d.tot_amt, (d.tot_amt + d.dc) as real_amt, ";
            strQuery += " CASE d.vat WHEN 0 THEN d.sup_amt ELSE 0 END AS sup_amt1, ";
            strQuery += " CASE d.vat WHEN 0 THEN 0 ELSE d.sup_amt END AS sup_amt2, ";
            strQuery += " d.vat, d.dc ";
            strQuery += " , m.remarks ";
            strQuery += " , d.savepoint";
            strQuery += " FROM sale_m AS m ";
            strQuery += " INNER JOIN sale_d d ON m.midx = d.midx ";

            strQuery += " WHERE m.midx = " + midx;

            strQuery += " ) AS a ";
            // The LEFT JOIN then repeats this single row once per receive record, which is why the
            // next level sums the payment columns again.
            strQuery += " GROUP BY a.dealdate, a.dealnum, a.midx, a.ccode, a.ocode, a.remarks) AS a ";
            strQuery += " LEFT JOIN receive AS b ON a.midx = b.dealidx";

            strQuery += " ) AS a ";
            strQuery += " GROUP BY a.dealdate, a.dealnum, a.tot_amt, a.midx, a.ccode, a.ocode, a.sup_notax, a.sup_tax, a.vat, a.sale_dc, a.real_amt, a.remarks, a.savepoint) AS a";
            // Inner joins to customers and offices drop the sale entirely if either code has no
            // match.
            strQuery += " INNER JOIN customers AS c ON a.ccode = c.code)";
            strQuery += " INNER JOIN offices AS o ON a.ocode = o.code";

            return GVar.Db.GetDataTable(strQuery);
        }

        /// <summary>
        /// 상세정보 
        /// </summary>
        /// <param name="_mkey"></param>
        /// <returns></returns>
        static DataTable GetSaleHoldData(string _mkey)
        {
            // Reads every line of one held sale, keyed by hold number as text, with office,
            // customer and product details on each row.
            string holdno = SaleHoldSqlText(_mkey);

            string strQuery = "SELECT";
            strQuery += " o.comp_name AS o_comp_name, o.ceo_name, o.comp_sn, o.zipcode AS o_zipcode, o.addr_m AS o_addr_m, o.addr_d AS o_addr_d, o.telno1 AS o_telno, ";
            strQuery += " c.comp_name AS c_comp_name, c.zipcode AS c_zipcode, c.addr_m AS c_addr_m, c.addr_d AS c_addr_d, c.telno AS c_telno, CASE o.zipcode WHEN '' THEN CONCAT(o.addr_m, ' ', o.addr_d) ELSE CONCAT('(',o.zipcode,')', ' ', o.addr_m, ' ', o.addr_d) END AS o_addr, CASE c.zipcode WHEN '' THEN CONCAT(c.addr_m, ' ', c.addr_d) ELSE CONCAT('(',c.zipcode,')', ' ', c.addr_m, ' ', c.addr_d) END AS c_addr, c.code, c.biztype";
            strQuery += " ,c.hpno AS c_hpno ";
            // tot_amt2 comes from a subquery grouped by hold number, so every line row carries the
            // same grand total of all lines in the hold.
            strQuery += ",s.holdno, s.seq, s.holddatetime,s.pcode, s.pname, s.qty, s.price, s.sup_amt, s.vat, s.dc, s.tot_amt, p.tax_yn AS tax_type, p.norm AS pnorm, b.tot_amt2";
            // Exposing holdno as dealnum lets the layout row whose rep_col is dealnum print the
            // hold number.
            strQuery += ", s.holdno AS dealnum";
            strQuery += ", p.pce_bcode1";
            // All joins are inner, so a line whose product, customer or office code has no match
            // is left out of both the rows and the tot_amt2 join.
            strQuery += " FROM ((((salehold AS s inner";
            strQuery += " JOIN product_m AS p ";
            strQuery += " ON s.pcode = p.code )";
            strQuery += " INNER JOIN customers AS c ";
            strQuery += " ON s.ccode = c.code )";
            strQuery += " INNER JOIN offices AS o ";
            strQuery += " ON s.ocode = o.code )";
            strQuery += " INNER JOIN ";
            strQuery += " (";
            strQuery += " SELECT SUM(a.tot_amt) AS tot_amt2, a.holdno";
            strQuery += " FROM";
            strQuery += " salehold AS a";
            strQuery += " WHERE";
            strQuery += string.Format(" a.holdno = '{0}'", holdno);

            strQuery += " GROUP BY a.holdno ";
            strQuery += " ) AS b ON s.holdno = b.holdno )";
            strQuery += " WHERE";
            strQuery += string.Format(" s.holdno = '{0}'", holdno);

            return GVar.Db.GetDataTable(strQuery);
        }

        /// <summary>
        /// Draws four bordered text lines into the shared print window and shows it modally.
        /// </summary>
        static void PrintTest(System.Windows.Window win )
        {
            // InitDrivePrint must run first because everything below reads the static m_wnd and
            // layout fields it prepares.
            InitDrivePrint(win);

            m_wnd.pageCanvas.Children.Clear();
            m_wnd.Document.CurrentPageIndex = 0;
            var page = m_wnd.Document.CurrentPage;

            // Each line's top is m_y plus m_ih_base times the running m_ih. Incrementing m_ih
            // after each AddBorder moves the next line down one step, so with m_y 10 and m_ih_base
            // 20 the lines sit at 10, 30, 50 and 70 when m_ih starts at 0.
            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, "123", m_CMainColor,12, System.Windows.TextAlignment.Left, false, false, false, true, true));
            ++m_ih;

            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, "", m_CMainColor, 12, System.Windows.TextAlignment.Left, false, false, false, true, true));
            ++m_ih;

            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, "", m_CMainColor, 12, System.Windows.TextAlignment.Left, false, false, false, true, true));
            ++m_ih;

            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, "", m_CMainColor, 12, System.Windows.TextAlignment.Left, false, false, false, true, true));
            ++m_ih;
            
            // DrawPage renders the collected borders before ShowDialog blocks until the window
            // closes.
            m_wnd.DrawPage();

            m_wnd.ShowDialog();
        }
        #endregion
    }
}
