/*
 * Deletes sales tax invoices and prints or reprints them. DeleteTax removes an invoice's detail
 * and master rows and unlinks the receipts and sales lines that point to it. It then flags the
 * open sales screen for refresh through SendDataChangedMsg and removes a linked account book
 * entry. Print and RePrint fill a PrintPreviewWindow with one page per invoice: Print takes whole
 * invoices from m_sPrnno, while RePrint takes the grid selection and prints only the selected
 * lines. Both set the page count and call InitializeDocument before the page loop, then run
 * Print_SQL for each page, which replaces m_dtTable_Print, before the drawing calls.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports;

using J3Main.BaseClasses;
using DevExpress.Xpf.Grid; 
using DevExpress.Xpf.LayoutControl;
using System.Windows.Markup;
using DevExpress.Xpf.Core; 
using System.Data.SqlClient;
using System.Printing;


namespace J3Main
{
    /// <summary>
    /// ReceiveTaxManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ReceiveTaxManageUC : MdiChildCommon
    {
        /// <summary>
        /// Deletes invoice _iMidx step by step and returns false as soon as a detail or master
        /// delete touches no rows, or an unlink update reports a negative count. Each step runs as
        /// its own statement, so earlier steps stay applied when a later one returns false. Once
        /// the database steps pass, it returns true even if the account book deletion fails,
        /// because that failure only shows a message.
        /// </summary>
        private bool DeleteTax(int _iMidx)
        {
            string strSQL = string.Empty;
            string strAccountMidx = string.Empty;
            
            bool bFlag = false;

            // The linked account book key is read first because it is stored on the master row
            // that is deleted below.
            strSQL = "select accountbook_code from sale_tax_m where midx = " + _iMidx.ToString();
            strAccountMidx = GVar.Db.ExecuteScalar(strSQL, false);

            strSQL = string.Empty;
            // Detail rows go first and must exist, so an invoice with no detail rows stops here
            // with nothing changed.
            strSQL = " delete from sale_tax_d ";
            strSQL = strSQL + " where midx = " + _iMidx.ToString();
            if (GVar.Db.ExecuteNonQuery(strSQL) <= 0)
            {
                return false;
            }
            bFlag = true;

            strSQL = string.Empty;
            strSQL = " delete from sale_tax_m ";
            strSQL = strSQL + " where midx = " + _iMidx.ToString();
            if (GVar.Db.ExecuteNonQuery(strSQL) <= 0)
            {
                return false;
            }
            bFlag = true;

            strSQL = string.Empty;
            strSQL = " update receive set taxno = null ";
            strSQL = strSQL + " where taxno = " + _iMidx.ToString();
            // Zero rows here is accepted, because an invoice need not be referenced by any
            // receipt.
            if (GVar.Db.ExecuteNonQuery(strSQL) < 0)
            {
                return false;
            }
            bFlag = true;

            strSQL = string.Empty;
            strSQL = " update sale_d set taxno = null ";
            strSQL = strSQL + " where taxno = " + _iMidx.ToString();
            // As with the receipt step, zero rows here is accepted, because an invoice need not
            // come from any sales slip.
            if (GVar.Db.ExecuteNonQuery(strSQL) < 0)
            {
                return false;
            }
            bFlag = true;

            // This runs after the links are cleared and before the account book work, so the sales
            // screen is flagged even if that later work fails.
            SendDataChangedMsg();

            // An empty key means no account book entry is linked, and all the account book steps
            // are skipped.
            if (strAccountMidx != string.Empty)
            {
                string sDeal = string.Empty;
                string sTransSeq = string.Empty;

                // For these two database users only, the entry's deal date and its transseq are
                // captured before DeleteAccountbook runs, so they can still be passed to TransDEL
                // afterwards. The date is kept as an eight-digit yyyyMMdd string. If no row is
                // found, both values stay empty.
                if (GVar.Db.DbUser == "dbuser01" || GVar.Db.DbUser == "dbuser02")
                {
                    strSQL = string.Empty;
                    strSQL = "SELECT * FROM accountbook_m WHERE midx=" + strAccountMidx;

                    System.Data.DataRow dr = GVar.Db.GetDataRow(strSQL);

                    if (dr != null)
                    {
                        sDeal = ((DateTime)dr["dealdate"]).ToString("yyyyMMdd");
                        sTransSeq = dr["transseq"].ToString();
                    }
                }

                // A failed account book delete is reported, but it does not stop the TransDEL call
                // or change the return value.
                if (! DeleteAccountbook(int.Parse(strAccountMidx)))
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str05659);
                }

                if (GVar.Db.DbUser == "dbuser01" || GVar.Db.DbUser == "dbuser02")
                {
                    m_ModAmaranth10.TransDEL(strAccountMidx, sDeal, sTransSeq);
                }
            }

            return bFlag;
        }
        
        #region 기능

        /// <summary>
        /// Marks the open sales screen as needing a refresh. The config value picks the screen: "0"
        /// or an unset value means SaleManageUC, and anything else means SaleSaveUC2. The tab tag
        /// is the class name plus the enum name, for example SaleManageUC_SALE.
        /// </summary>
        private void SendDataChangedMsg()
        {
            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
            {
                string sTabName = string.Format("{0}_{1}", "SaleManageUC", BizMode.SALE.ToString());
                SaleManageUC M = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(sTabName, false) as SaleManageUC;

                // Nothing happens when that tab is not open. Only a screen in the Already state is
                // switched; any other state is left as it is.
                if (M != null)
                {
                    if (M.NeedRefreshState == (int)AppConfig.RefreshState.Already)
                    {
                        M.NeedRefreshState = (int)AppConfig.RefreshState.NeedRefresh;
                    }
                }
            }
            else
            {
                string sTabName = string.Format("{0}_{1}", "SaleSaveUC2", BizMode.SALE.ToString());
                SaleSaveUC2 M = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(sTabName, false) as SaleSaveUC2;

                if (M != null)
                {
                    if (M.NeedRefreshState == (int)AppConfig.RefreshState.Already)
                    {
                        M.NeedRefreshState = (int)AppConfig.RefreshState.NeedRefresh;
                    }
                }
            }
            
        }
        
        #region 왜곡방지 체크
        /// <summary>
        /// Prints the whole invoices listed in m_sPrnno, which carries a leading separator that
        /// Substring(1) drops. For example, ",12,15,12" becomes the two pages 12 and 15, with the
        /// repeat removed.
        /// </summary>
        private void Print(PrintPreviewWindow _wnd)
        {
            string[] sTaxNo = m_sPrnno.Substring(1).Split(',').Distinct().ToArray();  //ToArray는 IEnumerable타입시에 출력됨.(순서대로 누적됨)
            _wnd.m_PageCount = sTaxNo.Length;

            _wnd.InitializeDocument();

            // Paper style 1 sets m_bPrintBack, and every other value clears it.
            if (m_iPaperStyle == 1)
            {
                _wnd.m_bPrintBack = true;
            }
            else
            {
                _wnd.m_bPrintBack = false;
            }

            // Each page clears the canvas, moves the document to that page and loads the invoice
            // with _print_type true, so all its lines and totals are used. The load must come
            // before the three drawing calls because each call to Print_SQL replaces the data.
            for (int iPageIndex = 0; iPageIndex < _wnd.m_PageCount; iPageIndex++)
            {
                _wnd.pageCanvas.Children.Clear();

                _wnd.Document.CurrentPageIndex = iPageIndex;
                J3Main.BaseClasses.Page docPage = _wnd.Document.CurrentPage;

                Print_SQL(int.Parse(sTaxNo[iPageIndex]), "", true);
                Print_Background(_wnd);
                Print_Header_Data(_wnd);
                Print_Product_Data(_wnd);
                _wnd.DrawPage();
            }
        }

        //재출력
        private void RePrint(PrintPreviewWindow _wnd)
        {
            // Reprints the grid selection grouped by prnsn. For example, selected rows with prnsn
            // 7, 7 and 9 give the list "7,7,9" and two pages, 7 and 9.
            int iRowCount;
            string sSelectedPrnNo = string.Empty; //SELECT DISTINCT PRNSN를 이용해서 프린트넘버 중복을 방지한다.
            iRowCount = 0;

            //먼저 선택된 전표번호가 몇개인지 체크
            foreach (System.Data.DataRowView dr in dataGrid1.SelectedItems)
            {
                iRowCount++;
                if (iRowCount == dataGrid1.SelectedItems.Count)
                {
                    sSelectedPrnNo = sSelectedPrnNo + string.Format("{0}", dr.Row["prnsn"].ToString());
                }
                else
                {
                    sSelectedPrnNo = sSelectedPrnNo + string.Format("{0},", dr.Row["prnsn"].ToString());
                }
            }

            //중복을 제거한다.
            string[] sPrnNo = sSelectedPrnNo.Split(',');
            var sDistPrnNo = sPrnNo.Distinct().ToArray();  //ToArray는 IEnumerable타입시에 출력됨.(순서대로 누적됨)

            // This copy is made only to get an array of the same length; every slot is overwritten
            // below.
            string[] sSeqNo = sDistPrnNo.Distinct().ToArray();

            //왜곡을 방지(가장 속도가 느리지만 정확한 작업가능)
            for (int iPageIndex = 0; iPageIndex < sDistPrnNo.Length; iPageIndex++)
            {
                // Each entry becomes a seq list for an SQL IN clause, built by rescanning all
                // selected rows for that page. It starts with -1 so that each seq can be appended
                // with a leading comma: page 7 with selected seq 1 and 3 gets "-1,1,3".
                sSeqNo[iPageIndex] = string.Empty;
                sSeqNo[iPageIndex] = string.Format("{0}", "-1");

                foreach (System.Data.DataRowView dr in dataGrid1.SelectedItems)
                {
                    if (sDistPrnNo[iPageIndex].ToString() == dr.Row["prnsn"].ToString())
                    {
                        sSeqNo[iPageIndex] = sSeqNo[iPageIndex] + string.Format(",{0}", dr.Row["seq"].ToString());
                    }
                }
            }
            //왜곡을 방지
            _wnd.m_PageCount = sDistPrnNo.Length;

            _wnd.InitializeDocument();

            if (m_iPaperStyle == 1)
            {
                _wnd.m_bPrintBack = true;
            }
            else
            {
                _wnd.m_bPrintBack = false;
            }

            for (int iPageIndex = 0; iPageIndex < _wnd.m_PageCount; iPageIndex++)
            {
                _wnd.pageCanvas.Children.Clear();

                _wnd.Document.CurrentPageIndex = iPageIndex;
                J3Main.BaseClasses.Page docPage = _wnd.Document.CurrentPage;

                // Unlike Print, this passes the seq list with _print_type false, so only the
                // selected lines are printed and the totals cover only those lines.
                Print_SQL(int.Parse(sDistPrnNo[iPageIndex]), sSeqNo[iPageIndex]);
                Print_Background(_wnd);
                Print_Header_Data(_wnd);
                Print_Product_Data(_wnd);
                _wnd.DrawPage();
            }
        }

        /// <summary>
        /// Loads one invoice's print data into m_dtTable_Print, disposing and replacing any earlier
        /// table, so it must run once per page right before the drawing calls. The result has one
        /// row per detail line, and each row repeats the master, customer, office and totals
        /// columns.
        /// </summary>
        private void Print_SQL(int _midx, string _seq = "", bool _print_type = false)
        {
            string strSQL = string.Empty;

            strSQL = " select ";
            strSQL = strSQL + " a.midx, a.ocode, a.ccode, a.blank, ";
            // lpad pads with zeros, so taxsn 42 becomes 000042; the book numbers are padded to
            // three digits the same way.
            strSQL = strSQL + " lpad(a.taxsn,6,0) as taxsn, ";
            strSQL = strSQL + " lpad(a.bookno1,3,0) as bookno1, ";
            strSQL = strSQL + " lpad(a.bookno2,3,0) as bookno2, ";
            // A recved_yn of 0 prints 청구, and any other value prints 영수.
            strSQL = strSQL + " case a.recved_yn when 0 then '청구' else '영수' end as recved_name, ";
            strSQL = strSQL + " a.remarks, ";
            strSQL = strSQL + " date_format(a.writedate,'%Y') AS writeyear,  ";
            strSQL = strSQL + " date_format(a.writedate,'%m') AS writemonth, ";
            strSQL = strSQL + " date_format(a.writedate,'%d') AS writeyday, ";
            strSQL = strSQL + " date_format(b.dealdate,'%m/%d') as dealdate, ";
            strSQL = strSQL + " date_format(b.dealdate,'%m') as dealmonth, ";
            strSQL = strSQL + " b.pname, b.pnorm, b.unit, b.qty, b.price, b.sup_amt, b.vat, ";
            // The totals are rounded and padded on the left with spaces to a fixed width: 11 for
            // supply and 10 for VAT. total adds the rounded values, so 100.4 and 10.4 give 110.
            strSQL = strSQL + " lpad(round(e.total_sup), 11,' ') as total_sup, ";
            strSQL = strSQL + " lpad(round(e.total_vat), 10,' ') as total_vat, ";
            strSQL = strSQL + " round(e.total_sup) + round(e.total_vat) as total, ";

            strSQL = strSQL + " c.comp_sn, c.comp_name, c.ceo_name, ";
            // With m_HiddenZipCode set, the customer address leaves out the zip code; the office
            // address below follows the same rule.
            if (this.m_HiddenZipCode)
            {
                strSQL = strSQL + " CONCAT(c.addr_m, c.addr_d) as addr, ";
            }
            else
            {
                strSQL = strSQL + " CONCAT(c.zipcode, c.addr_m, c.addr_d) as addr, ";
            }

            strSQL = strSQL + " c.biz_status, c.biz_item, ";
            strSQL = strSQL + " c.telno, c.hpno, c.faxno, c.email, c.charge_code, c.charge_code2, g.name as  charge_name, h.name as charge_name2, "; //c.charge_code와 조인
            
            strSQL = strSQL + " f.comp_sn as ocomp_sn, f.comp_name as ocomp_name, f.ceo_name as oceo_name,  ";
            if (this.m_HiddenZipCode)
            {
                strSQL = strSQL + " CONCAT(f.addr_m, f.addr_d) as oaddr, ";
            }
            else
            {
                strSQL = strSQL + " CONCAT(f.zipcode, f.addr_m, f.addr_d) as oaddr, ";
            }
            strSQL = strSQL + " f.biz_status as obiz_status, f.biz_item as obiz_item, ";
            strSQL = strSQL + " f.telno1 as otelno1, f.telno2 as otelno2, f.faxno as ofaxno, f.hpno as ohpno, f.tax_charge_name, f.tax_charge_hpno, f.tax_charge_email, ";

            strSQL = strSQL + " a.etax_appv_no, a.cng_reason, a.tax_type";

            strSQL = strSQL + " from ((((((sale_tax_m as a ";
            strSQL = strSQL + " inner join sale_tax_d as b on a.midx = b.midx) ";
            strSQL = strSQL + " inner join customers as c on a.ccode = c.code) ";
            // The employee joins are LEFT JOINs, so a customer without a charge employee still
            // prints, with null names. The customer, office, detail and totals joins are inner
            // joins, so a missing match there yields no rows.
            strSQL = strSQL + " LEFT JOIN employees as g on c.charge_code = g.code) ";
            strSQL = strSQL + " LEFT JOIN employees as h on c.charge_code2 = h.code) ";
            strSQL = strSQL + " inner join ";

            strSQL = strSQL + " (select midx, sum(sup_amt) as total_sup, sum(vat) as total_vat from sale_tax_d ";
            strSQL = strSQL + " where ";
            // For reprints, the seq filter is applied both in the totals subquery and on the
            // detail rows, so the totals match the printed lines. With _print_type true, the whole
            // invoice is totaled and listed.
            if(_print_type == false)
            {
                strSQL = strSQL + " midx = " + _midx.ToString() + " and seq in (" + _seq + ")";
                strSQL = strSQL + " group by midx) as e on a.midx = e.midx) ";
                strSQL = strSQL + " inner join offices as f on a.ocode = f.code) ";
                strSQL = strSQL + " where ";
                strSQL = strSQL + " a.midx = " + _midx.ToString() + " and b.seq in (" + _seq + ")";
            }
            else
            {
                strSQL = strSQL + " midx = " + _midx.ToString();
                strSQL = strSQL + " group by midx) as e on a.midx = e.midx) ";
                strSQL = strSQL + " inner join offices as f on a.ocode = f.code) ";
                strSQL = strSQL + " where ";
                strSQL = strSQL + " a.midx  = " + _midx.ToString();
            }

            if (m_dtTable_Print != null)
            {
                m_dtTable_Print.Dispose();
            }
            m_dtTable_Print = GVar.Db.GetDataTable(strSQL, true, false);
        }
        #endregion //왜곡방지 체크
        #endregion //기능
    }
}
