/*
 * Rebuilds the Excel grid's query from a caller's SQL, keeping its FROM/WHERE body and ORDER tail
 * but using a fixed consignee/shipper column list and extra filters, then binds the result. A
 * general refresh is routed to one of two sheet loaders by a flag.
 */
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    public partial class OrderDailyReportUC : MdiChildCommon
    {
        private void RefreshSheet_Excel(string sSQL_tmp)
        {
            string sSQL_Q = string.Empty;
            string sSQL_AfterOrder = string.Empty;

            dataGrid_excel.ItemsSource = null;
            m_dtTable_Excel = null;

            // IndexOf is case-sensitive, so only uppercase FROM and ORDER match; "SELECT a FROM t
            // WHERE x ORDER BY y" leaves body "FROM t WHERE x " and tail "ORDER BY y".
            int nFrom = sSQL_tmp.IndexOf("FROM");
            int nAfterOrder = sSQL_tmp.IndexOf("ORDER");
            if (nFrom >= 0)
            {
                sSQL_AfterOrder = sSQL_tmp.Substring(nAfterOrder);
                sSQL_tmp = (sSQL_tmp.Substring(nFrom, (sSQL_tmp.Length - nFrom) - sSQL_AfterOrder.Length));
            }


            sSQL_Q = "SELECT i.consignee, i.con_zipcode, i.con_addr, i.con_phone1, i.con_phone2, d.pname as pname_excel, CAST(d.qty AS SIGNED) as qty_excel, i.remarks, '' AS caltype";
            // Each shipper field falls back to the company row's value when the order's own field
            // is null.
            sSQL_Q += ", if(i.shipper is null, c.comp_name, i.shipper) AS shipper, ";
            sSQL_Q += " if(i.ship_addr is null, CONCAT(c.addr_m, ' ', c.addr_d), i.ship_addr) AS ship_addr, ";
            sSQL_Q += " if(i.ship_phone is null, c.telno, i.ship_phone) AS ship_phone ";

            if (chkValremexExcel.IsChecked == true)
            {
                sSQL_Q += sSQL_tmp;
            }
            else
            {
                // Unchecked, type 70 is included too, but only if this exact text appears.
                sSQL_Q += sSQL_tmp.Replace("AND m.input_type = 71", "AND m.input_type IN (70, 71)");
            }

            // Appended directly after the body, so the body must already end in a WHERE condition.
            sSQL_Q += " AND d.pname <> ''";

            if (chkValremexExcel.IsChecked == true)
            {
                sSQL_Q += " AND i.consignee IS NOT NULL ";
            }

            sSQL_Q += sSQL_AfterOrder;

            try
            {
                // On failure the grid stays empty, since both were cleared above.
                m_dtTable_Excel = GVar.Db.GetDataTable(sSQL_Q, true, false);
            }
            catch (Exception e)
            {
                GMod.ExceptionCommon(e, true, "");
                return;
            }

            dataGrid_excel.ItemsSource = m_dtTable_Excel;
        }

        private void RefreshSheet(bool isSkipMsgBox = false)
        {
            if(m_bAllalor_OrderYn)
            {
                RefreshSheet_Allalor(isSkipMsgBox);
                return;
            }

            RefreshSheet_Det(isSkipMsgBox);
        }
    }
}
