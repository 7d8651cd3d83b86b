/*
 * Reprints the sale tax invoices selected in dataGrid1, one preview page per distinct invoice.
 * RePrint groups the selected detail rows by their prnsn master key and collects each master's seq
 * values. For each page it calls Print_SQL, which fills m_dtTable_Print. The Print_Background,
 * Print_Header_Data and Print_Product_Data calls then read that table, so Print_SQL must run
 * before them on every page. When mailing, each page's table is also copied into
 * m_dtTable_Print_email at that page's index.
 */
using DevExpress.Xpf.Printing;
using MjLib;
using MjLib.DB;
using MjWpfControls;


using System;
using System.Data;
using System.Linq;
using System.Windows;
namespace J3Main
{
    /// <summary>
    /// SaleTaxManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleTaxManageUC : MdiChildCommon
    {

        #region printout_method

        //반복 인쇄
        private void RePrint(PrintPreviewWindow _wnd, bool _bMail = false)
        {
            // At least one row must be selected: with none, _midx stays empty, the split yields a
            // single empty entry and int.Parse receives it.
            int _idx = 0;
            string _midx = string.Empty, _seq = string.Empty;

            // Builds a comma-joined list of prnsn values, one per selected row, with no trailing
            // comma. For example, rows (prnsn 5, seq 1), (5, 2), (7, 1) give "5,5,7".
            foreach (DataRowView row in dataGrid1.SelectedItems)
            {
                _idx++;

                if (_idx == dataGrid1.SelectedItems.Count)
                {
                    _midx += string.Format("{0}", row["prnsn"].ToString());
                }
                else
                {
                    _midx += string.Format("{0},", row["prnsn"].ToString());
                }
            }

            string[] _mbrs_split = _midx.Split(',');
            // Distinct keeps first-seen order, so the page order follows the grid's selection
            // order. "5,5,7" becomes [5, 7].
            string[] _mstidx = _mbrs_split.Distinct().ToArray();

            // Distinct is used only to get an array of the same length as _mstidx; every entry is
            // overwritten in the loop below.
            string[] _seqidx = _mbrs_split.Distinct().ToArray();

            for (int u = 0; u < _mstidx.Length; u++)
            {
                _seqidx[u] = string.Empty;

                // Each list starts with -1 so that the SQL IN list is never empty and each seq can
                // be appended with a leading comma. The example gives "-1,1,2" for master 5 and
                // "-1,1" for master 7.
                _seqidx[u] = string.Format("{0}", "-1");

                foreach (DataRowView row in dataGrid1.SelectedItems)
                {
                    if (_mstidx[u].ToString() == row["prnsn"].ToString())
                    {
                        _seqidx[u] += string.Format(",{0}", row["seq"].ToString());
                    }
                }
            }

            // One page per distinct master, so the page count must be set before
            // InitializeDocument.
            _wnd.m_PageCount = _mstidx.Length;

            _wnd.InitializeDocument();

            if (m_iPaperStyle == 1)
            {
                _wnd.m_bPrintBack = true;
            }
            else
            {
                _wnd.m_bPrintBack = false;
            }

            if (_bMail)
            {
                m_dtTable_Print_email = null;

                // The array is sized by the number of selected rows, not by the number of distinct
                // masters. It is indexed by page number, so every page index fits.
                m_dtTable_Print_email = new DataTable[_mbrs_split.Length];
            }

            

            for (int p = 0; p < _wnd.m_PageCount; p++)
            {

                // The canvas is shared across pages, so it is cleared to keep the previous page's
                // drawing off this one.
                _wnd.pageCanvas.Children.Clear();
                _wnd.Document.CurrentPageIndex = p;

                var _pagedata = _wnd.Document.CurrentPage;

                // Reloads m_dtTable_Print for this master and its selected seqs. The print
                // routines below draw from it.
                Print_SQL(int.Parse(_mstidx[p]), _seqidx[p], false, _bMail, p);

                Print_Background(_wnd);
                Print_Header_Data(_wnd);
                Print_Product_Data(_wnd);

                _wnd.DrawPage();
            }    

        }

        //인쇄SQL
        private void Print_SQL(int _midx, string _seq = "", bool _print_type = false, bool _bMail = false, int _iMail_Index = 0)
        {
            string _sqlstr = string.Empty;

            // Keeps only the comma-separated entries that parse as integers, trimmed, before they
            // are concatenated into the IN clauses. For example, "-1, 2,x" becomes "-1,2".
            if (_seq != null)
            {
                _seq = string.Join(",", _seq.Split(',').Select(s => s.Trim()).Where(s => { int n; return int.TryParse(s, out n); }));
            }

            _sqlstr = @" select ";
            _sqlstr += " a.midx, a.ocode, a.ccode, a.blank, ";
            _sqlstr += " lpad(a.taxsn,6,0) as taxsn, ";
            _sqlstr += " lpad(a.bookno1,3,0) as bookno1, ";
            _sqlstr += " lpad(a.bookno2,3,0) as bookno2, ";
            // recved_yn 0 maps to the first label; any other value maps to the second.
            _sqlstr += " case a.recved_yn when 0 then '청구' else '영수' end as recved_name, ";
            _sqlstr += " a.remarks, ";
            _sqlstr += " b.remarks AS remarks2, ";
            _sqlstr += " date_format(a.writedate,'%Y') AS writeyear, ";
            _sqlstr += " date_format(a.writedate,'%m') AS writemonth, ";
            _sqlstr += " date_format(a.writedate,'%d') AS writeyday, ";
            _sqlstr += " date_format(b.dealdate,'%m/%d') as dealdate, ";
            _sqlstr += " date_format(b.dealdate,'%m') as dealmonth, ";
            _sqlstr += " b.pname, b.pnorm, b.unit, b.qty, b.price, b.sup_amt, b.vat, ";
            _sqlstr += " lpad(round(e.total_sup), 11,' ') as total_sup, ";
            _sqlstr += " lpad(round(e.total_vat), 10,' ') as total_vat, ";
            _sqlstr += " round(e.total_sup) + round(e.total_vat) as total, ";
            _sqlstr += " c.comp_sn, c.sub_comp_sn, c.comp_name, c.ceo_name, ";
            _sqlstr += " c.comp_alias, ";
            // When m_HiddenZipCode is set, the zip code is left out of both the customer and the
            // office address.
            if (m_HiddenZipCode)
            {
                _sqlstr += " CONCAT(c.addr_m, c.addr_d) as addr, ";
            }
            else
            {
                _sqlstr += " CONCAT(c.zipcode, c.addr_m, c.addr_d) as addr, ";
            }
            _sqlstr += " c.biz_status, c.biz_item, ";
            _sqlstr += " c.taxptype, ";
            _sqlstr += " c.telno, c.hpno, c.faxno, c.email, c.charge_code, c.charge_code2, g.name as  charge_name, h.name as charge_name2, ";
            _sqlstr += " f.comp_sn as ocomp_sn, f.sub_comp_sn as sub_ocomp_sn, f.comp_name as ocomp_name, f.ceo_name as oceo_name, ";
            if (m_HiddenZipCode)
            {
                _sqlstr += " CONCAT(f.addr_m, f.addr_d) as oaddr, ";
            }
            else
            {
                _sqlstr += " CONCAT(f.zipcode, f.addr_m, f.addr_d) as oaddr, ";
            }
            _sqlstr += " f.biz_status as obiz_status, f.biz_item as obiz_item,";
            _sqlstr += " f.telno1 as otelno1, f.telno2 as otelno2, f.faxno as ofaxno, f.hpno as ohpno, f.tax_charge_name, f.tax_charge_hpno, f.tax_charge_email, ";
            _sqlstr += " a.etax_appv_no, a.cng_reason, a.tax_type";
            _sqlstr += " from ((((((sale_tax_m as a ";
            _sqlstr += " inner join sale_tax_d as b on a.midx = b.midx) ";
            _sqlstr += " inner join customers as c on a.ccode = c.code) ";
            // Left joins keep the invoice rows even when a customer has no matching employee for
            // either charge code; the charge names are then null.
            _sqlstr += " LEFT JOIN employees as g on c.charge_code = g.code) ";
            _sqlstr += " LEFT JOIN employees as h on c.charge_code2 = h.code) ";
            // Subquery e sums supply amount and VAT per master, so every detail row carries the
            // same invoice totals.
            _sqlstr += " inner join (select midx, sum(sup_amt) as total_sup, sum(vat) as total_vat from sale_tax_d ";
            _sqlstr += " where ";
            // In the default mode, both the totals subquery and the outer query filter on the same
            // seq list, so the totals cover only the printed lines. Otherwise the whole invoice is
            // printed and totalled.
            if (!_print_type)
            {
                _sqlstr += @" midx = " + _midx.ToString() + " and seq in (" + _seq + ")";
                _sqlstr += " group by midx) as e on a.midx = e.midx) ";
                _sqlstr += " inner join offices as f on a.ocode = f.code) ";
                _sqlstr += " where ";
                _sqlstr += @" a.midx = " + _midx.ToString() + " and b.seq in (" + _seq + ")";
            }
            else
            {
                _sqlstr += @" midx = " + _midx.ToString();
                _sqlstr += " group by midx) as e on a.midx = e.midx) ";
                _sqlstr += " inner join offices as f on a.ocode = f.code) ";
                _sqlstr += " where ";
                _sqlstr += @" a.midx  = " + _midx.ToString();
            }

            if (m_dtTable_Print != null)
            {
                // The previous page's table is disposed before the field is replaced.
                m_dtTable_Print.Dispose();
            }

            m_dtTable_Print = GVar.Db.GetDataTable(_sqlstr, true, false);  //기존 공급받는 자 부분

            // 현장명 추가
            if (m_dtTable_Print.Rows.Count > 0)
            {
                if (m_bProjectUseYn)
                {
                    // Appending the project name needs both the project feature flag and this
                    // PC-level setting, which defaults to false when absent.
                    if (bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_프로젝트명출력", false.ToString())))
                    {
                        string _sConstrtName = GetConstrtName(_midx);
                        if (_sConstrtName != string.Empty)
                        {
                            for (int i = 0; i < m_dtTable_Print.Rows.Count; i++)
                            {
                                // Each row's customer name gets the project name in braces, e.g. a
                                // name followed by "{site}".
                                m_dtTable_Print.Rows[i]["comp_name"] = m_dtTable_Print.Rows[i]["comp_name"].ToString() + "{" + _sConstrtName + "}";
                            }

                            // AcceptChanges marks the edited rows as unchanged, so the appended
                            // names look like loaded data.
                            m_dtTable_Print.AcceptChanges();
                        }
                    }
                }

                // The copy is taken after the project name is appended, so the mailed table
                // matches what was printed. An empty result stores nothing for that index.
                if (m_dtTable_Print_email != null)
                {
                    if (_bMail)
                    {
                        m_dtTable_Print_email[_iMail_Index] = m_dtTable_Print.Copy();
                    }
                }

            }
        }

        private string GetConstrtName(int _midx)
        {
            string rst = string.Empty;

            DataTable dt = null;

            string _addqry = string.Empty;

            _addqry = "";
            // Groups sale_d lines linked to this tax master by project code. The inner join drops
            // codes that have no constrt row.
            _addqry = "SELECT a.gcode, b.const_name FROM sale_d AS a INNER JOIN constrt AS b ON a.gcode = b.code";
            _addqry += " WHERE a.taxno = " + _midx.ToString();
            _addqry += " GROUP BY a.gcode, b.const_name";

            dt = GVar.Db.GetDataTable(_addqry, true, false);

            if (dt == null)
            {
                return rst;
            }
            else
            {
                // A name is returned only when exactly one project is found and its code is
                // non-zero. For example, lines from two projects give two rows and an empty
                // result.
                if (dt.Rows.Count == 1)
                {
                    // The cast unboxes gcode as an int, so the column must come back as a 32-bit
                    // integer.
                    if ((int)dt.Rows[0]["gcode"] != 0)
                    {
                        rst = dt.Rows[0]["const_name"].ToString();
                    }
                }
                else
                {
                    return rst;
                }
            }

            return rst;
        }

        #endregion

    }
}
