/*
 * Fills a printed sales statement from a table of slip lines, then works out the running balance
 * for that customer. The constructor runs four steps in a fixed order. First it blanks the
 * placeholder text, then it fills the supplier and customer header from the first row. Next it
 * binds the line items to the detail band grouped by pc_name, and last it adds up the amounts and
 * queries GVar.Db for the prior balance, the earlier sales that day and the receipts. Every step
 * reads Rows[0], so the table must hold at least one row, and all rows are taken to share one slip
 * and customer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraReports.UI;
using J3Main.DbObject;
using MjLib;
using DevExpress.XtraPrinting;
using System.Data;

namespace J3Main.BaseClasses.Report
{
    public partial class IxradexReceiptReport : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Holds the slip lines; one table serves the header (row 0), the detail binding and the
        /// summary loop.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Starts at 0 and is added to only in SetSummary; it later stands for this slip's own
        /// total in the balance formula.
        /// </summary>
        private double m_dTot_Amt_Sum = 0;
        private int m_iType;
        /// <summary>
        /// Pairs a slip midx with a comma-joined list of receipt nidx values already counted for
        /// that slip, so a later query can leave them out.
        /// </summary>
        private List<KeyValuePair<int, string>> m_NidxList = new List<KeyValuePair<int, string>>();        
        public IxradexReceiptReport(DataTable _dt, int _iType)
        {
            InitializeComponent();

            m_dtTable = _dt;
            m_iType = _iType;

            // Must run before the setters, so that fields a setter skips print blank and not the
            // designer's sample text.
            ClearData();

            SetPageHeader();
            SetDetail();
            SetSummary();
        }

        private void ClearData()
        {
            rh_now.Text = "";
            rh_temp.Text = "";
            rh_OTel.Text = "";
            o_comp_sn.Text = "";
            o_comp_name.Text = "";
            o_ceo_name.Text = "";
            o_addr.Text = "";
            o_biz_status.Text = "";
            o_biz_item.Text = "";

            dealdate.Text = "";
            ccode1.Text = "";
            c_comp_name.Text = "";
            c_telno.Text = "";
            c_addr.Text = "";

            m_remarks.Text = "";

            rh_TotalSum.Text = "";

            txt_BeforeRecvbl.Text = "";
            txt_TotalAmount.Text = "";
            txt_ReceiveTotal.Text = "";
            txt_Recvbl.Text = "";
        }
        private void SetPageHeader()
        {
            string strTmp = string.Empty;
            // Header fields come from the first row only; an empty table throws here.
            DataRow row = m_dtTable.Rows[0];

            // 출력타입
            if (m_iType == 0)
            {
                rh_temp.Text = "(공급자보관용)";
            }
            else if (m_iType == 1)
            {
                rh_temp.Text = "(공급받는자용)";
            }
            // Stamps the print time, to the second, at construction and not when the data was
            // saved.
            rh_now.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // 공급자
            strTmp = string.Empty;
            // Builds the phone line: both values give "TEL : a FAX : b", fax alone gives "FAX :
            // b", and neither leaves the cell empty.
            if (row["o_hpno"].ToString() != "")
            {
                strTmp = "TEL : " + row["o_hpno"].ToString();
            }
            if (row["o_faxno"].ToString() != "")
            {
                if (strTmp == "")
                {
                    strTmp = "FAX : " + row["o_faxno"].ToString();
                }
                else
                {
                    strTmp = strTmp + " FAX : " + row["o_faxno"].ToString();
                }
            }
            rh_OTel.Text = strTmp;

            o_comp_sn.Text = row["o_comp_sn"].ToString();
            o_comp_name.Text = row["o_comp_name"].ToString();
            o_ceo_name.Text = row["o_ceo_name"].ToString();

            strTmp = string.Empty;
            // Joins the main and detail address with one space, and only when the detail part is
            // non-empty, so no trailing space is left.
            strTmp = row["o_addr_m"].ToString();
            if (row["o_addr_d"].ToString() != "")
            {
                strTmp = strTmp + " " + row["o_addr_d"].ToString();
            }
            o_addr.Text = strTmp;
            o_biz_status.Text = row["o_biz_status"].ToString();
            o_biz_item.Text = row["o_biz_item"].ToString(); ;

            // 공급받는자
            dealdate.Text = Convert.ToDateTime(row["dealdate"].ToString()).ToString("yyyy-MM-dd");
            ccode1.Text = row["ccode1"].ToString();
            c_comp_name.Text = row["c_comp_name"].ToString();
            c_telno.Text = row["c_telno"].ToString();

            strTmp = string.Empty;
            strTmp = row["c_addr_m"].ToString();
            if (row["c_addr_d"].ToString() != "")
            {
                strTmp = strTmp + " " + row["c_addr_d"].ToString();
            }
            c_addr.Text = strTmp;

            m_remarks.Text = row["m_remarks"].ToString();
        }

        private void SetDetail()
        {
            // The detail band repeats once per row of the same table; the bindings below map its
            // columns to cells.
            DetailReport.DataSource = m_dtTable;
            rownum.DataBindings.Add("Text", m_dtTable, "rownum");    // 번호
            pname.DataBindings.Add("Text", m_dtTable, "pname");
            pnorm.DataBindings.Add("Text", m_dtTable, "pnorm");
            remarks.DataBindings.Add("Text", m_dtTable, "remarks");
            // The "#,##0.#####" format drops trailing zeros, so 1234.5 prints "1,234.5" and 1000
            // prints "1,000".
            qty.DataBindings.Add("Text", m_dtTable, "qty", "{0:#,##0.#####}");
            price.DataBindings.Add("Text", m_dtTable, "price", "{0:#,##0.#####}");
            tot_amt.DataBindings.Add("Text", m_dtTable, "tot_amt", "{0:#,##0.#####}");

            // Grouping by pc_name ascending sorts the rows so that lines sharing a pc_name print
            // together under the pc_name header band.
            GroupField groupField = new GroupField("pc_name", XRColumnSortOrder.Ascending);
            GroupHeader1.GroupFields.Add(groupField);

            pc_name.DataBindings.Add("Text", m_dtTable, "pc_name");
        }

        private void SetSummary()
        {
            // 당일합계금액
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                // double.Parse throws if any tot_amt is DBNull or not a number, since DBNull
                // becomes an empty string.
                m_dTot_Amt_Sum = m_dTot_Amt_Sum + double.Parse(m_dtTable.Rows[i]["tot_amt"].ToString());
            }
            rh_TotalSum.Text = "￦ " + string.Format("{0:#,##0.####}", m_dTot_Amt_Sum);            
            txt_TotalAmount.Text = string.Format("{0:#,##0.####}", m_dTot_Amt_Sum);
            string strQuery = string.Empty;
            string strInNidx = string.Empty;           
            double dDay_Recvbl = 0;//당일미수
            double dDay_Receive = 0; // 당일입금액
            double dDay_Dc = 0;//당일 금일 DC액
            m_NidxList.Clear();
           
            DataRow rowFrist = null;
            double dCurnBalance = 0;

           
            // Date, customer, slip number, midx and creation time all come from row 0 and scope
            // every query below.
            string strDate = string.Format("{0:yyyy-MM-dd}", m_dtTable.Rows[0]["dealdate"]);
            int iccode = int.Parse(m_dtTable.Rows[0]["ccode"].ToString());
            string Table_Main = "sale_m";
            string Table_Detail = "sale_d";
            string Table_Cash = "receive";
            DataTable TempTable = null;
                    
            string wdealnum = m_dtTable.Rows[0]["dealnum"].ToString();
            string wdealdate = Convert.ToDateTime(strDate).ToString("yyyy-MM-dd");
            DateTime ld;
            ld = DateTime.Parse(strDate);
            ld = ld.AddDays(-1);
            // Passes the day before the deal date, so the balance leaves out this day's trades;
            // the day's sales and receipts are added back separately below.
            dCurnBalance = CustomersTable.GetCurnBalance(GVar.Db, iccode, BizMode.SALE, ld, false, 0, true, "-1");
          
            // Looks for one sale_m row of the same customer and date with a higher midx. Its
            // creation time, if found, closes the window for receipts that belong to this slip.
            strQuery = string.Format("SELECT dealdate, data_created, ccode FROM {0} WHERE midx > {1} AND ccode = {2} AND dealdate = '{3:yyyy-MM-dd}'", Table_Main, m_dtTable.Rows[0]["midx"].ToString(), iccode.ToString(), wdealdate);
            strQuery += " limit 0,1";
            rowFrist = GVar.Db.GetDataRow(strQuery);

            strInNidx = string.Empty;            
            strQuery = string.Empty;
            strQuery += "SELECT nidx, IFNULL(total, 0) as total, IFNULL(amount, 0) as amount, IFNULL(dc, 0) as dc, IFNULL(dealtype, 0) as dealtype , data_created";                            
            strQuery += " FROM " + Table_Cash;
            // Receipts counted for this slip are those on the same date and customer that are not
            // linked through dealidx2. They must be created in this slip's window, or be linked
            // directly through dealidx or dealidx2.
            strQuery += string.Format(" WHERE (dealdate = '{0:yyyy-MM-dd}' AND dealidx2 = 0 AND ccode = {1}", Convert.ToDateTime(wdealdate), iccode.ToString());

            if (rowFrist != null)
            {
                strQuery += string.Format(" AND data_created BETWEEN '{0:yyyy-MM-dd HH:mm:ss}' AND '{1:yyyy-MM-dd HH:mm:ss}'", Convert.ToDateTime(m_dtTable.Rows[0]["data_created"]), Convert.ToDateTime(rowFrist["data_created"]));                
            }
            else
            {
                strQuery += string.Format(" AND data_created >= '{0:yyyy-MM-dd HH:mm:ss}'", Convert.ToDateTime(m_dtTable.Rows[0]["data_created"]));
            }
            
            strQuery += string.Format(") OR dealidx in ({0}) OR dealidx2 in ({0})", m_dtTable.Rows[0]["midx"].ToString());

            TempTable = GVar.Db.GetDataTable(strQuery, true, false);
            if (TempTable != null)
            {
                foreach (DataRow row in TempTable.Rows)
                {
                    dDay_Receive = dDay_Receive + Convert.ToDouble(row["total"].ToString());
                    dDay_Recvbl = dDay_Recvbl + Convert.ToDouble(row["amount"].ToString());
                    dDay_Dc = dDay_Dc + Convert.ToDouble(row["dc"].ToString());
                    // Collects ids as "5, 7, 9, "; the trailing ", " is cut below to give "5, 7,
                    // 9".
                    strInNidx = strInNidx + row["nidx"].ToString() + ", ";
                }
                
                if (strInNidx != "")
                    strInNidx = strInNidx.Substring(0, strInNidx.Length - 2);

                // 해당전표에 포함된 수금번호의 정보를 저장한다.
                if (strInNidx != "")
                    m_NidxList.Add(new KeyValuePair<int, string>(int.Parse(m_dtTable.Rows[0]["midx"].ToString()), strInNidx));
            }            
            double dPastMisu = 0;
            string sColumn = "sale_tot";
            // Doubles backslashes and single quotes so the slip number can sit inside a quoted SQL
            // literal.
            string wdealnumSql = wdealnum.Replace("\\", "\\\\").Replace("'", "''");
            strQuery = string.Empty;
            strQuery += string.Format("SELECT SUM(a.tot_amt) AS {0} ", sColumn);
            strQuery += string.Format(" FROM {0} AS a ", Table_Detail);
            strQuery += string.Format(" INNER JOIN {0} AS b ON b.midx = a.midx ", Table_Main);
            // Adds up the sales of the same customer and date whose dealnum sorts before this one.
            // The comparison is on text, so "10" sorts before "9".
            strQuery += string.Format(" WHERE b.dealnum < '{0}' AND b.dealdate = '{1:yyyy-MM-dd}'", wdealnumSql, wdealdate);
            strQuery += string.Format(" AND b.ccode = {0}", iccode);

            DataRow row_cap = null;
            row_cap = GVar.Db.GetDataRow(strQuery);

            if ((row_cap != null) && !row_cap.IsNull(sColumn))
            {
                dPastMisu = Convert.ToDouble(row_cap[sColumn]);
            }

            double dTodayReceive = 0;
            string nidxlist = string.Empty;

            // The list was cleared above and gets at most one entry, so this finds the ids stored
            // for this slip, if any.
            if (m_NidxList.Count > 0)
            {
                for (int i = 0; i < m_NidxList.Count; i++)
                {
                    if (m_NidxList[i].Key == int.Parse(m_dtTable.Rows[0]["midx"].ToString()))
                    {
                        nidxlist = m_NidxList[i].Value;
                        break;
                    }
                }
            }

            string sTotalColumn = "total";
            strQuery = "";
            // Wraps two partial sums in an outer SUM. If both halves find nothing the result is
            // NULL, and dTodayReceive stays 0.
            strQuery = string.Format("SELECT SUM(a.total) AS {0} FROM (", sTotalColumn);
                strQuery += string.Format("SELECT SUM(total) AS {0} ", sTotalColumn);
                strQuery += string.Format(" FROM {0} AS a ", Table_Cash);

                // The first half counts receipts for this customer and date that were created
                // before this slip and are not tied to any slip.
                strQuery += string.Format(" WHERE a.data_created < '{0:yyyy-MM-dd HH:mm:ss}' AND a.dealdate = '{1:yyyy-MM-dd}' AND a.ccode = {2} AND (a.dealidx = 0 OR a.dealidx IS NULL)", Convert.ToDateTime(m_dtTable.Rows[0]["data_created"]), Convert.ToDateTime(wdealdate).ToString("yyyy-MM-dd"), iccode.ToString());

                // Leaves out receipts already counted in dDay_Receive, so none is subtracted
                // twice.
                if (nidxlist != "")
                {
                    strQuery += string.Format(" AND a.nidx NOT IN ({0})", nidxlist);
                }

                strQuery += " UNION ALL";

                // The second half counts receipts tied through dealidx to earlier slips of the
                // same customer and date that have at least one detail row.
                strQuery += string.Format(" SELECT SUM(a.total) AS {0} ", sTotalColumn);
                strQuery += string.Format(" FROM {0} AS a ", Table_Cash);

                strQuery += " INNER JOIN (";
                strQuery += string.Format("SELECT a.midx ");
                strQuery += string.Format(" FROM {0} AS a ", Table_Main);
                strQuery += string.Format(" INNER JOIN {0} AS b ON b.midx = a.midx ", Table_Detail);

                strQuery += string.Format(" WHERE a.data_created < '{0:yyyy-MM-dd HH:mm:ss}' AND a.dealdate = '{1:yyyy-MM-dd}' AND a.ccode = {2} ", Convert.ToDateTime(m_dtTable.Rows[0]["data_created"]), wdealdate, iccode.ToString());
                strQuery += " GROUP BY a.midx";
                strQuery += ") AS b ON (a.dealidx = b.midx)";

                strQuery += ") AS a";

            row_cap = GVar.Db.GetDataRow(strQuery);

            if ((row_cap != null) && !row_cap.IsNull(sTotalColumn))
            {
                dTodayReceive = Convert.ToDouble(row_cap[sTotalColumn]);
            }

            // Previous balance: for example a balance of 100,000 plus 30,000 of earlier sales
            // minus 20,000 of earlier receipts gives 110,000.
            double spDealAmt = dCurnBalance + (dPastMisu - dTodayReceive);

            // Closing balance: with the figures above, 110,000 plus this slip's 50,000 minus
            // 40,000 received on it gives 120,000.
            double dDealAmount = spDealAmt + m_dTot_Amt_Sum - dDay_Receive;

            // Formats with up to four decimals; txt_TotalAmount was already set from the slip
            // total above.
            txt_BeforeRecvbl.Text = string.Format("{0:#,##0.####}", spDealAmt);
            txt_ReceiveTotal.Text = string.Format("{0:#,##0.####}", dDay_Receive);
            txt_Recvbl.Text = string.Format("{0:#,##0.####}", dDealAmount);
        }
    }
}
