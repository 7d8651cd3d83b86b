/*
 * Builds a printable purchase-order report for one buy_ord_m record, identified by the index
 * passed to the constructor. The constructor runs one nested SQL query that joins the order
 * master, its detail lines, the office, the customer and the product tables. The query then
 * spreads line quantities into one column per three-character pnorm code from 110 to 210, plus a
 * catch-all column. The resulting DataTable sits in a field that every step reads: SetSummary adds
 * up column totals, SetPageHeader fills the header labels from the first row and the grand total,
 * and later steps bind the detail and footer bands. Totals must be computed before the header is
 * filled, because the header prints the total amount.
 */
using DevExpress.XtraReports.UI;
using System;
using System.Data;

namespace J3Main.BaseClasses.Report
{
    public partial class AllalorBuyOrdbookReport : XtraReport
    {
        /// <summary>
        /// Query result read by every Set method; it stays null until SetDataTable runs.
        /// </summary>
        DataTable m_dtTable = null;
        /// <summary>
        /// Order master index written straight into the WHERE clause; it is set before SetDataTable
        /// because the query reads it.
        /// </summary>
        int m_iMidx = 0;

        #region Col정보 : 110 ~ 210까지 & 각 합계금액, Qty... 

        /// <summary>
        /// Running totals over all result rows, one per size column; they start at zero and are
        /// only ever added to, so calling SetSummary a second time would double them.
        /// </summary>
        double m_d_110_Sum = 0.0;
        double m_d_120_Sum = 0.0;
        double m_d_130_Sum = 0.0;
        double m_d_140_Sum = 0.0;
        double m_d_150_Sum = 0.0;
        double m_d_160_Sum = 0.0;
        double m_d_170_Sum = 0.0;
        double m_d_180_Sum = 0.0;
        double m_d_190_Sum = 0.0;
        double m_d_200_Sum = 0.0;
        double m_d_210_Sum = 0.0;
        /// <summary>
        /// Sum of sumqty across rows, so it also includes the tetc quantities, which have no total
        /// field of their own here.
        /// </summary>
        double m_dQty_Sum = 0.0;
        double m_dSup_Amt_Sum = 0.0;
        /// <summary>
        /// Grand total that SetPageHeader prints in rh_TotalSum.
        /// </summary>
        double m_dTot_Amt_Sum = 0.0;
        #endregion

        public AllalorBuyOrdbookReport(int _iMidx)
        {
            InitializeComponent();

            m_iMidx = _iMidx;

            // When there are no rows, the labels are only blanked: no summary, header, detail or
            // footer binding happens, and every total stays 0.
            if (SetDataTable() == true)
            {
                ClearData();        // 데이타 초기화..
                // Runs before SetPageHeader because the header formats m_dTot_Amt_Sum; in the
                // other order the header would show a zero total.
                SetSummary();       // 합계 부분 데이타 셋
                SetPageHeader();    // RH 부분 데이타 셋, 

                SetDetail();        // Detail Band 데이타 셋..
                SetPageFooter();    // RF 부분 데이타 셋, 
            }
            else
                ClearData();
        }

        /// <summary>
        /// Loads the order into m_dtTable and returns true only when the query yields at least one
        /// row. The query works from the inside out: join and filter by m_iMidx, group by size
        /// code, spread sizes into columns, then regroup per product.
        /// </summary>
        bool SetDataTable()
        {
            string sql = string.Empty;
            sql = "";
            sql += " SELECT";
            // mergepoint1 and mergepoint2 are keys combining style and name, and style, name and
            // color; they use the style_no that the layer below has already turned from '' into a
            // single space.
            sql += " CONCAT(a.style_no, '_', a.pname) AS mergepoint1,";
            sql += " CONCAT(a.style_no, '_', a.pname, '_', a.color_name) AS mergepoint2,";

            sql += " a.orddate, a.deliverydate, a.remarks,a.invoiceno_moto, a.payment_allalor, a.forwarding_allalor, a.packaging_allalor, a.period_allalor,";
            sql += " a.volume_allalor, a.quality_allalor, a.faulty_allalor, a.c_faxno, a.c_code1, a.c_comp_name, a.c_comp_alias, ";
            sql += " a.c_comp_sn, a.c_zipcode, a.c_addr_m, a.c_addr_d, a.c_telno, a.c_telno2, a.c_telno3, a.c_telno4, a.c_hpno, a.c_ceo_name, a.c_email,";
            sql += " a.memo, a.o_comp_name, a.o_ceo_name, a.o_comp_sn, a.o_zipcode, a.o_addr_m, a.o_addr_d, a.o_biz_status, a.o_biz_item, ";
            sql += " a.o_telno1, a.o_telno2, a.o_faxno, a.o_hpno,";

            sql += " a.pname, a.style_no, a.price, a.color_name, ";
            sql += " SUM(a.sup_amt) AS sup_amt,";
            sql += " SUM(a.vat) AS vat,";
            sql += " SUM(a.dc) AS dc,";
            sql += " SUM(a.tot_amt) AS tot_amt,";

            sql += " SUM(a.t110) AS t110,";
            sql += " SUM(a.t120) AS t120,";
            sql += " SUM(a.t130) AS t130,";
            sql += " SUM(a.t140) AS t140,";
            sql += " SUM(a.t150) AS t150,";
            sql += " SUM(a.t160) AS t160,";
            sql += " SUM(a.t170) AS t170,";
            sql += " SUM(a.t180) AS t180,";
            sql += " SUM(a.t190) AS t190,";
            sql += " SUM(a.t200) AS t200,";
            sql += " SUM(a.t210) AS t210,";
            sql += " SUM(a.tetc) AS tetc,";

            // sumqty adds all twelve columns, including tetc, so it equals the line's full
            // quantity.
            sql += " SUM(a.t110) +SUM(a.t120) + SUM(a.t130) + SUM(a.t140) + SUM(a.t150) + SUM(a.t160) + SUM(a.t170) +";
            sql += " SUM(a.t180) + SUM(a.t190) + SUM(a.t200) + SUM(a.t210) + SUM(a.tetc) AS sumqty";
            sql += " FROM(";
            sql += " SELECT";
            sql += " a.orddate, a.deliverydate, a.remarks, a.invoiceno_moto, a.payment_allalor, a.forwarding_allalor, a.packaging_allalor, a.period_allalor,";
            sql += " a.volume_allalor, a.quality_allalor, a.faulty_allalor, a.c_faxno, a.c_code1, a.c_comp_name, a.c_comp_alias,";
            sql += " a.c_comp_sn, a.c_zipcode, a.c_addr_m, a.c_addr_d, a.c_telno, a.c_telno2, a.c_telno3, a.c_telno4, a.c_hpno, a.c_ceo_name, a.c_email,";
            sql += " a.memo, a.o_comp_name, a.o_ceo_name, a.o_comp_sn, a.o_zipcode, a.o_addr_m, a.o_addr_d, a.o_biz_status, a.o_biz_item,";
            sql += " a.o_telno1, a.o_telno2, a.o_faxno, a.o_hpno,";
            // An empty style_no becomes a single space, so the outer GROUP BY and ORDER BY see ' '
            // instead of ''.
            sql += " a.pname, case when a.style_no = '' then ' ' else a.style_no end as style_no, a.price, a.color_name, a.sup_amt, a.vat, a.dc, a.tot_amt,";

            // Each grouped row's qty lands in exactly one of t110..t210 or tetc, chosen by its
            // three-character pnorm. Example: pnorm '110' with qty 8 gives t110 = 8 and zeros in
            // every other column.
            sql += " case when pnorm = '110' then a.qty ELSE 0 end AS t110,";
            sql += " case when pnorm = '120' then a.qty ELSE 0 end AS t120,";
            sql += " case when pnorm = '130' then a.qty ELSE 0 end AS t130,";
            sql += " case when pnorm = '140' then a.qty ELSE 0 end AS t140,";
            sql += " case when pnorm = '150' then a.qty ELSE 0 end AS t150,";
            sql += " case when pnorm = '160' then a.qty ELSE 0 end AS t160,";
            sql += " case when pnorm = '170' then a.qty ELSE 0 end AS t170,";
            sql += " case when pnorm = '180' then a.qty ELSE 0 end AS t180,";
            sql += " case when pnorm = '190' then a.qty ELSE 0 end AS t190,";
            sql += " case when pnorm = '200' then a.qty ELSE 0 end AS t200,";
            sql += " case when pnorm = '210' then a.qty ELSE 0 end AS t210,";
            // tetc catches every pnorm outside 110..210, including a null pnorm, because no WHEN
            // matches and ELSE returns qty. Example: '230' with qty 2 gives tetc = 2.
            sql += " case when pnorm = '110' then 0 when pnorm = '120' then 0";
            sql += " when pnorm = '130' then 0 when pnorm = '140' then 0";
            sql += " when pnorm = '150' then 0 when pnorm = '160' then 0";
            sql += " when pnorm = '170' then 0";
            sql += " when pnorm = '180' then 0";
            sql += " when pnorm = '190' then 0";
            sql += " when pnorm = '200' then 0";
            sql += " when pnorm = '210' then 0 ELSE a.qty END AS tetc";

            sql += " FROM";
            sql += " (SELECT";
            sql += " a.orddate, a.deliverydate, a.remarks, a.invoiceno_moto, a.payment_allalor, a.forwarding_allalor, a.packaging_allalor, a.period_allalor,";
            sql += " a.volume_allalor, a.quality_allalor, a.faulty_allalor, a.style_no, a.c_faxno, a.c_code1, a.c_comp_name, a.c_comp_alias,";
            sql += " a.c_comp_sn, a.c_zipcode, a.c_addr_m, a.c_addr_d, a.c_telno, a.c_telno2, a.c_telno3, a.c_telno4, a.c_hpno, a.c_ceo_name, a.c_email,";
            sql += " a.memo, a.o_comp_name, a.o_ceo_name, a.o_comp_sn, a.o_zipcode, a.o_addr_m, a.o_addr_d, a.o_biz_status, a.o_biz_item,";
            // Only the first three characters of pnorm are kept, so codes such as '110A' and
            // '110B' merge into '110', and this layer's GROUP BY sums their quantities.
            sql += " a.o_telno1, a.o_telno2, a.o_faxno, a.o_hpno, a.pname, substr(a.pnorm, 1, 3) AS pnorm, a.color_name,";
            sql += " a.price, SUM(a.qty) AS qty, SUM(a.sup_amt) AS sup_amt, SUM(a.vat) AS vat, SUM(a.dc) AS dc, SUM(a.tot_amt) AS tot_amt";
            sql += " FROM";
            sql += " (SELECT";
            sql += " a.orddate, a.deliverydate, a.remarks, a.invoiceno_moto,";
            sql += " c.payment_allalor, c.forwarding_allalor, c.packaging_allalor, c.period_allalor,";
            sql += " c.volume_allalor, c.quality_allalor, c.faulty_allalor,";
            sql += " b.box_qty, b.style_no,";
            sql += " c.faxno AS c_faxno, c.code1 AS c_code1, c.comp_name AS c_comp_name, c.comp_alias AS c_comp_alias,";
            sql += " c.comp_sn AS c_comp_sn, c.zipcode AS c_zipcode, c.addr_m AS c_addr_m, c.addr_d AS c_addr_d, c.telno AS c_telno,";
            sql += " c.telno2 AS c_telno2, c.telno3 AS c_telno3, c.telno4 AS c_telno4, c.hpno AS c_hpno, c.ceo_name AS c_ceo_name, c.email AS c_email,";
            sql += " c.memo, o.comp_name AS o_comp_name, o.ceo_name AS o_ceo_name, o.comp_sn AS o_comp_sn, o.zipcode AS o_zipcode,";
            sql += " o.addr_m AS o_addr_m, o.addr_d AS o_addr_d, o.biz_status AS o_biz_status, o.biz_item AS o_biz_item,";
            sql += " o.telno1 AS o_telno1, o.telno2 AS o_telno2, o.faxno AS o_faxno, o.hpno AS o_hpno, p.code1,";
            sql += " b.pname, b.pnorm, b.qty, b.price, b.sup_amt, b.vat, b.dc,";
            sql += " b.tot_amt, p.goods_cbm, p.goods_cbm_s, b.remarks AS b_remarks, p.packqty, p.color_name";
            sql += " FROM buy_ord_m AS a";
            // Inner joins drop lines whose master's office or customer code, or whose own product
            // code, has no matching row.
            sql += " INNER JOIN buy_ord_d AS b ON a.midx = b.midx";
            sql += " INNER JOIN offices AS o ON a.ocode = o.code";
            sql += " INNER JOIN customers AS c ON a.ccode = c.code";
            sql += " INNER JOIN product_m AS p ON b.pcode = p.code";
            sql += " WHERE";
            sql += " a.midx = " + m_iMidx;
            sql += " ) AS a";
            sql += " GROUP BY";
            sql += " a.orddate, a.deliverydate, a.remarks, a.invoiceno_moto, a.payment_allalor, a.forwarding_allalor, a.packaging_allalor, a.period_allalor,";
            sql += " a.volume_allalor, a.quality_allalor, a.faulty_allalor, a.style_no, a.c_faxno, a.c_code1, a.c_comp_name, a.c_comp_alias,";
            sql += " a.c_comp_sn, a.c_zipcode, a.c_addr_m, a.c_addr_d, a.c_telno, a.c_telno2, a.c_telno3, a.c_telno4, a.c_hpno, a.c_ceo_name, a.c_email,";
            sql += " a.memo, a.o_comp_name, a.o_ceo_name, a.o_comp_sn, a.o_zipcode, a.o_addr_m, a.o_addr_d, a.o_biz_status, a.o_biz_item,";
            // This layer groups by the truncated pnorm, giving one row per product, style, color,
            // price and size code.
            sql += " a.o_telno1, a.o_telno2, a.o_faxno, a.o_hpno, a.pname, substr(a.pnorm, 1, 3), a.color_name, a.price) AS a) AS a";
            // The outer regroup folds the per-size rows back into one row per product, style,
            // color and price, summing the size columns. Trace: rows with t110 = 8 and tetc = 2
            // become one row with t110 = 8, tetc = 2 and sumqty = 10.
            sql += " GROUP BY";
            sql += " a.orddate, a.deliverydate, a.remarks,a.invoiceno_moto, a.payment_allalor, a.forwarding_allalor, a.packaging_allalor, a.period_allalor,";
            sql += " a.volume_allalor, a.quality_allalor, a.faulty_allalor, a.c_faxno, a.c_code1, a.c_comp_name, a.c_comp_alias, ";
            sql += " a.c_comp_sn, a.c_zipcode, a.c_addr_m, a.c_addr_d, a.c_telno, a.c_telno2, a.c_telno3, a.c_telno4, a.c_hpno, a.c_ceo_name, a.c_email,";
            sql += " a.memo, a.o_comp_name, a.o_ceo_name, a.o_comp_sn, a.o_zipcode, a.o_addr_m, a.o_addr_d, a.o_biz_status, a.o_biz_item, ";
            sql += " a.o_telno1, a.o_telno2, a.o_faxno, a.o_hpno, a.pname, a.style_no, a.price, a.color_name";
            // Rows come out ordered by style, then product name, then price.
            sql += " ORDER BY a.style_no, a.pname, a.price";

            m_dtTable = GVar.Db.GetDataTable(sql, true, false);

            // A null table and an empty one are both treated as nothing to print.
            if (m_dtTable == null)
            {
                return false;
            }

            if (m_dtTable.Rows.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds each row's size columns, sumqty, sup_amt and tot_amt into the running fields. Each
        /// value is turned into text and parsed, so it must print as a number in the current
        /// culture. A DBNull renders as an empty string, which Double.Parse rejects with a
        /// FormatException.
        /// </summary>
        void SetSummary()
        {
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                m_d_110_Sum += Double.Parse(m_dtTable.Rows[i]["t110"].ToString());
                m_d_120_Sum += Double.Parse(m_dtTable.Rows[i]["t120"].ToString());
                m_d_130_Sum += Double.Parse(m_dtTable.Rows[i]["t130"].ToString());
                m_d_140_Sum += Double.Parse(m_dtTable.Rows[i]["t140"].ToString());
                m_d_150_Sum += Double.Parse(m_dtTable.Rows[i]["t150"].ToString());
                m_d_160_Sum += Double.Parse(m_dtTable.Rows[i]["t160"].ToString());
                m_d_170_Sum += Double.Parse(m_dtTable.Rows[i]["t170"].ToString());
                m_d_180_Sum += Double.Parse(m_dtTable.Rows[i]["t180"].ToString());
                m_d_190_Sum += Double.Parse(m_dtTable.Rows[i]["t190"].ToString());
                m_d_200_Sum += Double.Parse(m_dtTable.Rows[i]["t200"].ToString());
                m_d_210_Sum += Double.Parse(m_dtTable.Rows[i]["t210"].ToString());
                m_dQty_Sum += Double.Parse(m_dtTable.Rows[i]["sumqty"].ToString());
                m_dSup_Amt_Sum += Double.Parse(m_dtTable.Rows[i]["sup_amt"].ToString());
                m_dTot_Amt_Sum += Double.Parse(m_dtTable.Rows[i]["tot_amt"].ToString());
            }
        }

        /// <summary>
        /// Blanks the header labels on both constructor paths, so they show nothing unless
        /// SetPageHeader fills them afterwards.
        /// </summary>
        void ClearData()
        {
            rh_C_comp_name.Text = "";
            rh_C_addr.Text = "";
            rh_C_Telno.Text = "";
            rh_C_email.Text = "";
            rh_C_charge.Text = "";
            rh_invoiceno_moto.Text = "";
            rh_Orddate.Text = "";
            rh_Deliverydate.Text = "";
            rh_O_comp_name.Text = "";
            rh_Memo.Text = "";
            rh_packaging_allalor.Text = "";
            rh_period_allalor.Text = "";
            rh_volume_allalor.Text = "";
            rh_quality_allalor.Text = "";
            rh_faulty_allalor.Text = "";
        }

        /// <summary>
        /// Fills the header labels from the first row only. Every row holds the same values here,
        /// because they come from the single order master and its customer and office, and they are
        /// grouping keys at every layer.
        /// </summary>
        void SetPageHeader()
        {
            DataRow dr = m_dtTable.Rows[0];

            rh_C_comp_name.Text = dr["c_comp_name"].ToString();
            // Main and detail address parts are joined by a space; phone and fax, and mobile and
            // email, are joined by ' / '.
            rh_C_addr.Text = dr["c_addr_m"].ToString() + " " + dr["c_addr_d"].ToString();
            rh_C_Telno.Text = dr["c_telno"].ToString() + " / " + dr["c_faxno"].ToString();
            rh_C_charge.Text = dr["c_ceo_name"].ToString();
            rh_C_email.Text = dr["c_hpno"].ToString() + " / " + dr["c_email"].ToString();
            rh_invoiceno_moto.Text = dr["invoiceno_moto"].ToString();
            // Dates are turned into text and parsed back with Convert.ToDateTime under the current
            // culture, then printed as yyyy-MM-dd.
            rh_Orddate.Text = System.Convert.ToDateTime(dr["orddate"].ToString()).ToString("yyyy-MM-dd");
            rh_Deliverydate.Text = System.Convert.ToDateTime(dr["deliverydate"].ToString()).ToString("yyyy-MM-dd");
            rh_O_comp_name.Text = dr["o_comp_name"].ToString();
            // The memo label shows the master's remarks column, not the customer memo column.
            rh_Memo.Text = dr["remarks"].ToString();
            rh_packaging_allalor.Text = dr["packaging_allalor"].ToString();
            rh_period_allalor.Text = dr["period_allalor"].ToString();
            rh_volume_allalor.Text = dr["volume_allalor"].ToString();
            rh_quality_allalor.Text = dr["quality_allalor"].ToString();
            rh_faulty_allalor.Text = dr["faulty_allalor"].ToString();

            // The format keeps thousands separators and up to five decimals and drops trailing
            // zeros: 1234567.5 prints as ￦1,234,567.5 and 1000 prints as ￦1,000.
            rh_TotalSum.Text = "￦" + String.Format("{0:#,##0.#####}", m_dTot_Amt_Sum);
        }
    }
}
