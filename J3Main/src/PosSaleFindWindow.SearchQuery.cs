/*
 * Builds and runs the POS sales search for this window and fills three grids: sale slips in
 * dataGrid1, the lines of one slip in dataGrid_P and its payments in dataGrid_R. InitSpread sets
 * up the grid formats and totals. RefreshSheet reads the search controls and builds one MySQL
 * query that sums each slip's payments from receive by payment type. It can also append receipts
 * not tied to any sale. It then calls SetBigo, which runs one extra query per result row to fill
 * the bigo memo column. RefreshSheet_Det and RefreshSheet_Receive each load one slip by its key,
 * and the m_dtTable fields hold the current tables so each refresh can dispose the previous one.
 */
using DevExpress.Xpf.Grid;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace J3Main
{
    /// <summary>
    /// PosSaleFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosSaleFindWindow : Window
    {
        /// <summary>
        /// 입력구분 조회조건: CmbInClusion3S의 항목(0 제외, 1 건만, 2 전체)과 sale_m/receive.input_type 값
        /// (POS 10, 오프라인 POS 11, 3S = 기본화면 전표 1).
        /// </summary>
        static class GDlg
        {
            public enum InputOption { InputOptionExclusion = 0, InputOptionInclusion = 1, InputOptionETC = 2 }
            /// <summary>
            /// Each value is cast from DataInputPath, so the numbers written into the SQL match the
            /// input_type values stored on sale and receive rows.
            /// </summary>
            public enum InputWaytype { eWTIOnline = (int)DataInputPath.POS, eWTIOffline = (int)DataInputPath.OFFLINE_POS, eWTIInclusion = (int)DataInputPath.BASIC }
        }

        /// <summary>
        /// Styles the three grids from m_cfgGrid, gives the numeric columns the configured quantity
        /// or amount decimals, and adds footer totals to the slip grid. The field names here must
        /// match the column aliases produced by RefreshSheet and RefreshSheet_Receive.
        /// </summary>
        void InitSpread()
        {
            DevExpress.Xpf.Core.ThemeManager.SetThemeName(fbCustomer, "Default");
            DevExpress.Xpf.Core.ThemeManager.SetThemeName(termDate, "Default");

            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.SUM);
            dataGrid_P.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.SUM);
            dataGrid_R.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.SUM);

            dataGrid1.SetColumnTypeNumber("cnt", GVar.ConfigDB.OptQtyDecNum, true, false);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, true, false);
            dataGrid1.SetColumnTypeNumber("cash_amount", GVar.ConfigDB.OptAmtDecNum, true, false);
            dataGrid1.SetColumnTypeNumber("bank_amount", GVar.ConfigDB.OptAmtDecNum, true, false);
            dataGrid1.SetColumnTypeNumber("card_amount", GVar.ConfigDB.OptAmtDecNum, true, false);
            dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum, true, false);
            dataGrid1.SetColumnTypeNumber("usepoint", GVar.ConfigDB.OptAmtDecNum, true, false);
            dataGrid1.SetColumnTypeNumber("amount", GVar.ConfigDB.OptAmtDecNum, true, false);

            dataGrid_P.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true, false);
            dataGrid_P.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, true, false);
            dataGrid_R.SetColumnTypeNumber("total", GVar.ConfigDB.OptAmtDecNum, true, false);

            // When point use is off, the usepoint column is hidden and also kept out of the column
            // chooser, so the user cannot show it again.
            if (m_bPointUseYn == false)
            {
                dataGrid1.Columns.GetColumnByFieldName("usepoint").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("usepoint").ShowInColumnChooser = false;
            }
            // Footer sums cover the same money columns that get number formats above. usepoint is
            // summed with the quantity decimal setting rather than the amount one.
            dataGrid1.AddTotalSummary("cnt", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("cash_amount", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("bank_amount", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("card_amount", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("dc", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("usepoint", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddTotalSummary("amount", GVar.ConfigDB.OptAmtDecNum);
        }

        /// <summary>
        /// SQL 문자열 리터럴에 넣을 값을 이스케이프한다.
        /// </summary>
        static string EscapeSqlText(string _sText)
        {
            if (string.IsNullOrEmpty(_sText))
                return _sText;
            return _sText.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Builds the slip search from the current control values, loads the result into m_dtTable
        /// and binds it to dataGrid1. Search type 0 looks up by deal number, type 1 by slip remarks
        /// and type 2 by line remarks. The other filters (input type, online/offline radios,
        /// office, employee, receipt flag, unreceived, unpaid receipts, row limit) are added as SQL
        /// fragments in a fixed order. That order must hold: the WHERE, GROUP BY, HAVING and UNION
        /// pieces only form valid SQL in this sequence.
        /// </summary>
        void RefreshSheet()
        {
            if (CmbSearchType.SelectedIndex == 0)
            {

                // A non-empty deal number shorter than 12 characters stops the search before the
                // wait cursor is set, so nothing needs to be restored.
                if (txtDealListNum.Text != string.Empty && txtDealListNum.Text.Length < 12)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04199, "");
                    txtDealListNum.Focus();
                    return;
                }

                // A 16-character entry gets a dash after its 12th character. For example,
                // 1234567890123456 becomes 123456789012-3456. The dashed text is written back into
                // the box and later used as-is in the query, because its length is then over 12.
                if (txtDealListNum.Text.Length == 16)
                {
                    try
                    {

                        txtDealListNum.Text = txtDealListNum.Text.Substring(0, 12) + "-" + txtDealListNum.Text.Substring(12);
                    }
                    catch(Exception)
                    {

                    }
                }
            }
            // The line and payment grids belong to the previously selected slip, so they are
            // emptied before the list is reloaded.
            dataGrid_P.ItemsSource = null;
            dataGrid_R.ItemsSource = null;
            this.Cursor = Cursors.Wait;

            StringBuilder sbCmdView = new StringBuilder();
            sbCmdView.Append(" select ");
            sbCmdView.Append(" a.dealdate, date_format(a.data_created,'%H:%i') as dealtime, ");
            // Shows the stored deal number split as 6 characters, dash, 4 characters, dash, rest.
            // For example, ABCDEFGHIJKL is displayed as ABCDEF-GHIJ-KL.
            sbCmdView.Append(" CONCAT(SUBSTRING(a.dealnum,1,6),'-', SUBSTRING(a.dealnum,7,4),'-', SUBSTRING(a.dealnum,11,LENGTH(a.dealnum) - 10)) AS " + " dealnum, ");

            sbCmdView.Append(" a.comp_name as compname, a.cnt, a.tot_amt,");
            sbCmdView.Append(" sum(a.amount1) as cash_amount, sum(a.amount2) as card_amount,");
            sbCmdView.Append(" sum(a.amount3) as bank_amount,");
            sbCmdView.Append(" sum(a.dc) as dc, SUM(a.usepoint) as usepoint,");
            // amount is the sum of all payment parts. With the tax refund addon, the refund is
            // added as a sixth part.
            if (GVar.ConfigDB.AddonTaxRefund)
            {
                sbCmdView.Append(" SUM(a.amount1) + SUM(a.amount2) + SUM(a.amount3) + SUM(a.dc) + SUM(a.usepoint) + SUM(a.taxRefund) as amount,");
            }
            else
            {
                sbCmdView.Append(" SUM(a.amount1) + SUM(a.amount2) + SUM(a.amount3) + SUM(a.dc) + SUM(a.usepoint) as amount,");
            }
            // bigo starts empty and is filled by SetBigo after loading. receivetype 0 marks sale
            // rows, while the unpaid-receipt branch below uses 1.
            sbCmdView.Append(" '' as bigo, a.midx, a.ccode, 0 as receivetype");

            sbCmdView.Append(", a.createTime, a.updateTime, a.creator, a.updator");
            sbCmdView.Append(", a.remarks as remarks_Chit");

            // 개방형 모드 3구 사용이 아니면 시리얼라인은 사용하지 않는다.
            if (Properties.Settings.Default.POS_OpenMultiPort == true && GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                // A nonzero print counter shows as the text 출력, zero as blank. These flags come
                // from the inner select, which adds the serialport columns under the same two
                // conditions.
                sbCmdView.Append(", IF(serialport_print1=0, '', '출력') AS SerialPrint1, IF(serialport_print2=0, '', '출력') AS SerialPrint2, IF(serialport_print3=0, '', '출력') AS SerialPrint3");
            }


            if (GVar.ConfigDB.AddonTaxRefund)
            {
                sbCmdView.Append(", MAX(a.taxRefund) as taxRefund");
            }


            sbCmdView.Append(" from (");
            sbCmdView.Append(" select ");
            sbCmdView.Append(" a.*, b.dealidx,");
            // Pivots each receive row's amount by dealtype: 0 goes to amount1 (cash), 1 to amount2
            // (card) and 2 to amount3 (bank). A slip with no receive row has a null dealtype here,
            // which becomes 10 and so falls into none of the three.
            sbCmdView.Append(" case ifnull(b.dealtype,10) when 0 then b.amount else 0 end as amount1, ");
            sbCmdView.Append(" case ifnull(b.dealtype,10)  when 1 then b.amount else 0 end as amount2,");
            sbCmdView.Append(" case ifnull(b.dealtype,10) when 2 then b.amount else 0 end as amount3, ");
            sbCmdView.Append(" ifnull(b.dc,0) as dc, IFNULL(b.usepoint,0) as usepoint");

            if (GVar.ConfigDB.AddonTaxRefund)
            {
                sbCmdView.Append(", b.taxRefund");
            }

            sbCmdView.Append(" from ");
            sbCmdView.Append(" (select ");
            // The innermost query counts detail lines and sums their tot_amt per slip before
            // receive is joined. Because cnt and tot_amt are then treated as group keys, a slip
            // paid in several parts does not multiply them.
            sbCmdView.Append(" m.dealdate, m.data_created, m.dealnum, count(*) as cnt, sum(d.tot_amt) as tot_amt, m.midx, m.ccode, c.comp_name, c.comp_alias");
            sbCmdView.Append(", m.data_created AS createTime, m.data_updated AS updateTime, m.data_creator AS creator, m.data_updater AS updator");
            sbCmdView.Append(", m.remarks");
            if(Properties.Settings.Default.POS_OpenMultiPort==true && GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                sbCmdView.Append(", m.serialport_print1, m.serialport_print2, m.serialport_print3");
            }


            sbCmdView.AppendFormat(" from (({0} as m", MST_TABLE_NAME);
            sbCmdView.AppendFormat(" inner join {0} as d on m.midx = d.midx)", DET_TABLE_NAME);
            sbCmdView.Append(" inner join customers as c on m.ccode = c.code)");
            sbCmdView.Append(" where ");

            //-입력구분(3S,Inclusion,기타)
            string sInputType = "";



            // Inclusion filters on the basic-screen type alone. ETC puts the basic type plus a
            // trailing comma in front of the POS list built below. Exclusion leaves the prefix
            // empty.
            if (CmbInClusion3S.SelectedIndex == (int)GDlg.InputOption.InputOptionInclusion)
            {
                sInputType = ((int)GDlg.InputWaytype.eWTIInclusion).ToString();
            }
            else if (CmbInClusion3S.SelectedIndex == (int)GDlg.InputOption.InputOptionETC)
            {
                sInputType = ((int)GDlg.InputWaytype.eWTIInclusion).ToString() + ",";
            }

            if (CmbInClusion3S.SelectedIndex != (int)GDlg.InputOption.InputOptionInclusion)
            {
                // With Exclusion and All checked, the clause becomes input_type in (POS, offline
                // POS) OR receipt_date not null. With ETC, the basic type is added to that list as
                // well.
                if (rdoAll.IsChecked == true)
                {
                    sbCmdView.Append(" ( m.input_type in ( " + sInputType + ((int)GDlg.InputWaytype.eWTIOnline).ToString() + ","
                                                                  + ((int)GDlg.InputWaytype.eWTIOffline).ToString() + ") ");
                    sbCmdView.Append(" OR  m.receipt_date IS NOT NULL ) ");
                }
                else if (rdoOnLine.IsChecked == true)
                {
                    // Online keeps POS slips or slips with a receipt date, but always drops
                    // offline POS slips, even those with a receipt date.
                    sbCmdView.Append(" ( m.input_type in ( " + sInputType + ((int)GDlg.InputWaytype.eWTIOnline).ToString() + ") ");
                    sbCmdView.Append(" OR  m.receipt_date IS NOT NULL ) ");
                    sbCmdView.Append(" AND m.input_type NOT IN ( " + ((int)GDlg.InputWaytype.eWTIOffline).ToString() + " ) ");
                }
                else if (rdoOffLine.IsChecked == true)
                {
                    sbCmdView.Append(" m.input_type IN ( " + sInputType + ((int)GDlg.InputWaytype.eWTIOffline).ToString() + " ) ");
                }
            }
            else
            {
                // With Inclusion, only basic-screen slips are selected and the online/offline
                // radios are ignored.
                sbCmdView.Append(" m.input_type = " + sInputType);
            }

            if (txtDealListNum.Text != string.Empty)
            {
                // A deal-number search adds no date or customer filter, so it can find a slip
                // outside the chosen period.
                if (CmbSearchType.SelectedIndex == 0)
                {
                    if (txtDealListNum.Text.Length > 12)
                    {
                        sbCmdView.AppendFormat(" And m.dealnum = '{0}'", EscapeSqlText(txtDealListNum.Text));
                    }
                    else
                    {
                        // Entries of 12 characters or fewer have their dashes removed, to match
                        // the stored undashed deal number.
                        sbCmdView.AppendFormat(" And m.dealnum = '{0}'", EscapeSqlText(txtDealListNum.Text.Replace("-", "")));
                    }
                }
                else if (CmbSearchType.SelectedIndex == 1)
                {
                    // Remarks searches are partial matches, and they are still limited by the date
                    // range and optional customer.
                    sbCmdView.AppendFormat(" And m.remarks LIKE '%{0}%'", EscapeSqlText(txtDealListNum.Text));

                    //기간조회를 추가
                    sbCmdView.AppendFormat(" And m.dealdate BETWEEN '{0}' AND '{1}'", EscapeSqlText(termDate.Text1), EscapeSqlText(termDate.Text2));

                    if (fbCustomer.Code != string.Empty)
                    {
                        sbCmdView.AppendFormat(" AND m.ccode = '{0}'", EscapeSqlText(fbCustomer.Code));
                    }
                }
                else if (CmbSearchType.SelectedIndex == 2)
                {
                    sbCmdView.AppendFormat(" And d.remarks LIKE '%{0}%'", EscapeSqlText(txtDealListNum.Text));

                    //기간조회를 추가
                    sbCmdView.AppendFormat(" And m.dealdate BETWEEN '{0}' AND '{1}'", EscapeSqlText(termDate.Text1), EscapeSqlText(termDate.Text2));

                    if (fbCustomer.Code != string.Empty)
                    {
                        sbCmdView.AppendFormat(" AND m.ccode = '{0}'", EscapeSqlText(fbCustomer.Code));
                    }

                }
            }
            else
            {
                // With no search text, only the date range and optional customer narrow the slips.
                sbCmdView.AppendFormat(" And m.dealdate BETWEEN '{0}' AND '{1}'", EscapeSqlText(termDate.Text1), EscapeSqlText(termDate.Text2));

                if (fbCustomer.Code != string.Empty)
                {
                    sbCmdView.AppendFormat(" AND m.ccode = '{0}'", EscapeSqlText(fbCustomer.Code));
                }
            }


            // Unless the AddonUniqueSilver option is on, results are limited to the logged-in
            // user's office.
            if (GVar.ConfigDB.AddonUniqueSilver == false)
            {
                sbCmdView.AppendFormat(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode);
            }

            if (fbEmployees.Code != string.Empty)
            {
                // Employee index 0 matches the customer's assigned charge code. Index 1 matches
                // the charge code on the slip's lines.
                switch (CmbUserType.SelectedIndex)
                {
                    case 0:
                        sbCmdView.AppendFormat(" AND c.charge_code = '{0}'", EscapeSqlText(fbEmployees.Code));
                        break;

                    case 1:
                        sbCmdView.AppendFormat(" AND d.charge_code = '{0}'", EscapeSqlText(fbEmployees.Code));
                        break;
                }
            }

            if (cmbReceiptYn.SelectedIndex > 0)
            {
                // Index 0 adds no filter. Index 1 becomes receipt_yn = False
                // (Convert.ToBoolean(0)), and index 2 becomes receipt_yn = True.
                sbCmdView.AppendFormat(" AND m.receipt_yn = {0}", Convert.ToBoolean(cmbReceiptYn.SelectedIndex - 1));
            }


            sbCmdView.Append(" group by m.dealdate, m.data_created, m.dealnum, m.midx, m.ccode, c.comp_name, c.comp_alias, m.data_updated, m.data_creator, m.data_updater, m.remarks) as a");
            // A left join keeps slips with no payment rows. Their b columns are null and become
            // zero through the CASE and IFNULL expressions above.
            sbCmdView.Append(" left join receive as b on a.midx = b.dealidx) as a");
            sbCmdView.Append(" group by a.dealdate, a.data_created, a.dealnum, a.cnt, a.tot_amt, a.midx, a.ccode, a.comp_name, a.comp_alias, a.createTime, a.updateTime, a.creator, a.updator, a.remarks");

            // The HAVING keeps only slips whose summed payment parts come to exactly zero after
            // grouping.
            if (chkNoReceipt.IsChecked == true)
            {
                // This unreceived check counts every payment column, including bank and the tax
                // refund when that addon is on.
                if (GVar.ConfigDB.AddonTaxRefund)
                    sbCmdView.Append(" having SUM(a.amount1) + SUM(a.amount2) + SUM(a.amount3) + SUM(a.dc) + SUM(a.usepoint) + IFNULL(SUM(a.taxRefund),0) = 0");
                else
                    sbCmdView.Append(" having SUM(a.amount1) + SUM(a.amount2) + SUM(a.amount3) + SUM(a.dc) + SUM(a.usepoint) = 0");
            }

            if (chkMisuReceive.IsChecked == true)
            {
                // Unpaid-receipt rows are appended only when the unreceived filter is off. The
                // HAVING above applies only to the first branch of the union.
                if (chkNoReceipt.IsChecked == false)
                {
                    sbCmdView.Append(" UNION ALL ");
                    // UNION ALL matches columns by position, so this list follows the first
                    // branch's order. The optional serial and tax refund columns are added under
                    // the same conditions, so both sides have the same column count.
                    sbCmdView.Append(" SELECT a.dealdate, a.dealtime, a.dealnum, a.compname, a.cnt, a.tot_amt, a.cash_amount,");
                    sbCmdView.Append(" a.card_amount, a.bank_amount, a.dc, a.usepoint, a.amount, a.bigo, a.midx, a.ccode, a.receivetype  ");

                    sbCmdView.Append(", a.createTime, a.updateTime, a.creator, a.updator, a.remarks As remarks_Chit");

                    // 개방형 모드 3구 사용이 아니면 시리얼라인은 사용하지 않는다.
                    if (Properties.Settings.Default.POS_OpenMultiPort == true && GVar.ConfigDB.AddonZalletra563Yn == true)
                    {
                        sbCmdView.Append(", 0 AS serialport_print1, 0 AS serialport_print2, 0 AS serialport_print3");
                    }


                    if (GVar.ConfigDB.AddonTaxRefund)
                    {
                        sbCmdView.Append(", a.taxRefund");
                    }

                    sbCmdView.Append(" FROM ( ");
                    sbCmdView.Append(" SELECT  ");
                    sbCmdView.Append(" a.dealdate, a.dealtime, a.dealnum, a.comp_name AS compname,  ");
                    // Receipts have no slip lines, so cnt and tot_amt are fixed at 0 and do not
                    // change the footer totals for those columns.
                    sbCmdView.Append(" 0 as cnt,  0 as tot_amt, SUM(a.amount1) AS cash_amount, SUM(a.amount2) AS card_amount, SUM(a.amount3) AS bank_amount,");
                    sbCmdView.Append(" SUM(a.dc) AS dc, SUM(a.usepoint) AS usepoint, SUM(a.amount1) + SUM(a.amount2) + SUM(a.amount3) + SUM(a.dc) + SUM(a.usepoint) AS amount, '' AS bigo,");
                    // The receipt's own nidx is exposed as midx with receivetype 1. SetBigo and
                    // RefreshSheet_Receive rely on this to look the receipt up by nidx instead of
                    // by dealidx.
                    sbCmdView.Append(" a.nidx as  midx, a.code as ccode, 1 as receivetype ");

                    sbCmdView.Append(", a.createTime, a.updateTime, a.creator, a.updator");
                    sbCmdView.Append(", a.remarks");

                    if (GVar.ConfigDB.AddonTaxRefund)
                    {
                        sbCmdView.Append(", MAX(a.taxRefund) AS taxRefund");
                    }

                    sbCmdView.Append(" FROM  ");
                    sbCmdView.Append(" (SELECT  ");
                    sbCmdView.Append(" r.nidx, ");
                    sbCmdView.Append(" r.dealdate, ");
                    sbCmdView.Append(" c.comp_name,  ");
                    // Every receipt row gets the fixed label 미수금 입금 in place of a deal number, and
                    // its time is formatted the same way as sale rows.
                    sbCmdView.Append(" DATE_FORMAT(r.data_created,'%H:%i') AS dealtime, '미수금 입금' as dealnum,  ");
                    sbCmdView.Append(" CASE IFNULL(r.dealtype,10) WHEN 0 THEN r.amount ELSE 0 END AS amount1,  ");
                    sbCmdView.Append(" CASE IFNULL(r.dealtype,10) WHEN 1 THEN r.amount ELSE 0 END AS amount2,  ");
                    sbCmdView.Append(" CASE IFNULL(r.dealtype,10) WHEN 2 THEN r.amount ELSE 0 END AS amount3,  ");
                    sbCmdView.Append(" IFNULL(r.dc,0) AS dc, IFNULL(r.usepoint,0) AS usepoint, c.code ");

                    sbCmdView.Append(", r.data_created AS createTime, r.data_updated AS updateTime, r.data_creator AS creator, r.data_updater AS updator");
                    sbCmdView.Append(", '' as remarks");

                    if (GVar.ConfigDB.AddonTaxRefund)
                    {
                        sbCmdView.Append(", r.taxRefund");
                    }
                    sbCmdView.Append(" FROM receive as r  ");
                    sbCmdView.Append(" INNER JOIN customers as c on r.ccode = c.code ");
                    // Only receipts entered through POS are included.
                    sbCmdView.Append(" WHERE r.input_type = " + (int)GDlg.InputWaytype.eWTIOnline);

                    sbCmdView.AppendFormat(" And r.dealdate BETWEEN '{0}' AND '{1}'", EscapeSqlText(termDate.Text1), EscapeSqlText(termDate.Text2));

                    if (fbCustomer.Code != string.Empty)
                    {
                        sbCmdView.AppendFormat(" AND r.ccode = '{0}'", EscapeSqlText(fbCustomer.Code));
                    }

                    if (GVar.ConfigDB.AddonUniqueSilver == false)
                    {
                        sbCmdView.AppendFormat(" AND r.ocode = {0}", GVar.LoginUser.OfficeCode);
                    }

                    if (fbEmployees.Code != string.Empty)
                    {
                        switch (CmbUserType.SelectedIndex)
                        {
                            case 0:
                                sbCmdView.AppendFormat(" AND c.charge_code = '{0}'", EscapeSqlText(fbEmployees.Code));
                                break;

                            case 1:
                                sbCmdView.AppendFormat(" AND r.charge_code = '{0}'", EscapeSqlText(fbEmployees.Code));
                                break;
                        }
                    }

                    // Only receipts not attached to a sale are included: their dealidx is null or
                    // 0.
                    sbCmdView.Append(" AND (r.dealidx is null or r.dealidx = 0)) AS a ");
                    sbCmdView.Append(" group by a.dealdate, a.dealtime, a.dealnum, a.comp_name, a.nidx, a.code ");
                    sbCmdView.Append(" ,a.createTime, a.updateTime, a.creator, a.updator, a.remarks ");
                    sbCmdView.Append(" ) AS a ");
                    sbCmdView.Append(" WHERE a.dealnum <> '' ");
                }
            }

            // Newest first. Within the same date, time and deal number, sale rows (receivetype 0)
            // come before receipt rows (1).
            sbCmdView.Append(" order by dealdate desc, dealtime desc, dealnum desc, receivetype, midx");

            string strSql = sbCmdView.ToString();

            // When the limit option is checked, the finished SQL, including ORDER BY, is passed
            // with 50 to MakeSqlLimit.
            if (rdoLimit0.IsChecked == true)
                strSql = GVar.Db.MakeSqlLimit(strSql, 50);

            // The previous result table is disposed before m_dtTable is pointed at the new one.
            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(strSql, true, false);

            dataGrid1.ItemsSource = m_dtTable;

            // An empty result only shows a brief floating message. SetBigo runs only when there
            // are rows.
            if (m_dtTable.Rows.Count == 0)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false, 1000);
            }
            else
            {
                txtDealListNum.Focus();
                SetBigo();
            }
            // A deal number is shown in red when its memo contains 반품 and its line total is
            // negative. The memo only contains that tag after SetBigo has filled bigo.
            FormatCondition condition = new FormatCondition
            {
                FieldName = "dealnum",
                Expression = "Contains([bigo], '반품') AND [tot_amt] < 0",
                Format = new DevExpress.Xpf.Core.ConditionalFormatting.Format { Foreground = Brushes.Red }
            };
            ((TableView)dataGrid1.View).FormatConditions.Add(condition);

            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// Fills the bigo memo for every row of m_dtTable by querying receive once per row. Sale
        /// rows match receive.dealidx and receipt rows match receive.nidx. With no payment row, the
        /// memo is empty. With one row, it is that row's submemo, tagged when ret_pair_nidx is
        /// nonzero. With several rows, it starts with [복합결제], followed by each submemo and a
        /// trailing space.
        /// </summary>
        private void SetBigo()
        {
            string sql;
            string sBigo;
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {

                sBigo = "";
                DataRow dr = m_dtTable.Rows[i];
                //-매출구분이
                if (int.Parse(dr["receivetype"].ToString()) == 0)
                {
                    // The midx column must hold an int here, because it is unboxed directly.
                    sql = "select submemo, ret_pair_nidx from receive where dealidx = " + ((int)dr["midx"]).ToString() + " order by nidx";

                    DataTable dtTemp = GVar.Db.GetDataTable(sql, true, false);
                    if (dtTemp.Rows.Count == 0)
                    {
                        sBigo = "";
                    }
                    //- 결제 종류가 단일건수인경우
                    else if (dtTemp.Rows.Count == 1)
                    {
                        // A nonzero ret_pair_nidx marks a payment paired with another receive row.
                        // For sales, it is shown with the [반품] prefix.
                        if (int.Parse(dtTemp.Rows[0]["ret_pair_nidx"].ToString()) == 0)
                        {
                            if (dtTemp.Rows[0]["submemo"].ToString() != "")
                            {
                                sBigo = dtTemp.Rows[0]["submemo"].ToString();
                            }
                        }
                        else
                        {
                            if (dtTemp.Rows[0]["submemo"].ToString() != "")
                            {
                                sBigo = "[반품]" + dtTemp.Rows[0]["submemo"].ToString();
                            }
                            else
                            {
                                sBigo = "[반품]";
                            }
                        }
                    }
                    //결제 종류가 2개 이상인경우
                    else
                    {
                        sBigo = "[복합결제]";
                        // Example: one row with submemo A and pair 0, plus one with an empty
                        // submemo and pair 5, gives [복합결제]A [반품] .
                        for (int j = 0; j < dtTemp.Rows.Count; j++)
                        {
                            if (int.Parse(dtTemp.Rows[j]["ret_pair_nidx"].ToString()) == 0)
                            {
                                if (dtTemp.Rows[j]["submemo"].ToString() != "")
                                {
                                    sBigo = sBigo + dtTemp.Rows[j]["submemo"].ToString() + " ";
                                }
                            }
                            else
                            {
                                if (dtTemp.Rows[j]["submemo"].ToString() != "")
                                {
                                    sBigo = sBigo + "[반품]" + dtTemp.Rows[j]["submemo"].ToString() + " ";
                                }
                                else
                                {
                                    sBigo += "[반품] ";
                                }
                            }
                        }
                    }
                }
                //- 매출 구분이 미수입금
                else
                {
                    // For receipt rows, midx carries receive.nidx, as set in the union branch of
                    // RefreshSheet.
                    sql = "select submemo, ret_pair_nidx from receive where nidx = " + ((int)dr["midx"]).ToString() + " order by nidx";

                    DataTable dtTemp = GVar.Db.GetDataTable(sql, true, false);
                    if (dtTemp.Rows.Count == 0)
                    {
                        sBigo = "";
                    }
                    //- 결제 종류가 단일건수인경우
                    else if (dtTemp.Rows.Count == 1)
                    {
                        if (int.Parse(dtTemp.Rows[0]["ret_pair_nidx"].ToString()) == 0)
                        {
                            if (dtTemp.Rows[0]["submemo"].ToString() != "")
                            {
                                sBigo = dtTemp.Rows[0]["submemo"].ToString();
                            }
                        }
                        else
                        {
                            // A single paired receipt is tagged [미수금입금취소]. In the multi-row loop
                            // below, paired rows still get [반품].
                            if (dtTemp.Rows[0]["submemo"].ToString() != "")
                            {
                                sBigo = "[미수금입금취소]" + dtTemp.Rows[0]["submemo"].ToString();
                            }
                            else
                            {
                                sBigo = "[미수금입금취소]";
                            }
                        }
                    }
                    //결제 종류가 2개 이상인경우
                    else
                    {
                        sBigo = "[복합결제]";
                        for (int j = 0; j < dtTemp.Rows.Count; j++)
                        {
                            if (int.Parse(dtTemp.Rows[j]["ret_pair_nidx"].ToString()) == 0)
                            {
                                if (dtTemp.Rows[j]["submemo"].ToString() != "")
                                {
                                    sBigo = sBigo + dtTemp.Rows[j]["submemo"].ToString() + " ";
                                }
                            }
                            else
                            {
                                if (dtTemp.Rows[j]["submemo"].ToString() != "")
                                {
                                    sBigo = sBigo + "[반품]" + dtTemp.Rows[j]["submemo"].ToString() + " ";
                                }
                                else
                                {
                                    sBigo += "[반품] ";
                                }
                            }
                        }
                    }
                }
                // AcceptChanges leaves the filled memo in an unchanged row state, so the grid does
                // not see it as an edit.
                dr["bigo"] = sBigo;
                dr.AcceptChanges();
            }
        }

        /// <summary>
        /// Loads the sale_d lines of the slip with master key _iMidx into dataGrid_P, ordered by
        /// seq. Product codes are added under pcode aliases. With the Zalletra563 addon, the
        /// loading place for each product and store is added. Because that also inner-joins
        /// product_d on the slip's office, lines without a matching product_d row for that office
        /// are left out.
        /// </summary>
        void RefreshSheet_Det(int _iMidx)
        {
            this.Cursor = Cursors.Wait;

            string strSql = "" +
                " SELECT s.*, p.code1 AS pcode1, p.code2, p.pce_bcode1, p.set_yn, p.code as pcode" +
                // 이 애드온 사용 시 제조사별 적재위치도 표기한다.
                (GVar.ConfigDB.AddonZalletra563Yn ? ", pl.loadplace" : "") +
                "  FROM sale_d as s" +
                " INNER JOIN product_m as p on s.pcode = p.code " +
                // 이 애드온 사용 시 제조사별 적재위치도 표기한다.
                // 판매번호에서 goods_out_made테이블을 가질수 있지만 테이블이 통합적이지 않아서
                // 테이블의 레이아웃이 다른 경우가 발생되어급한 대로 위와같이 처리함.
                (GVar.ConfigDB.AddonZalletra563Yn ? " INNER JOIN sale_m as sm on s.midx = sm.midx" : "" ) +
                (GVar.ConfigDB.AddonZalletra563Yn ? " INNER JOIN product_d as pd on p.code = pd.pcode and sm.ocode = pd.ocode" : "" ) +
                (GVar.ConfigDB.AddonZalletra563Yn ? " LEFT JOIN product_loadplace AS pl ON p.code = pl.pcode AND s.scode = pl.scode" : "" ) +
                "" +
                " where ";

            strSql += " s.midx = " + _iMidx.ToString();

            strSql += " order by seq ";

            // The previous line table is disposed before it is replaced.
            if (m_dtTable_det != null)
                m_dtTable_det.Dispose();

            m_dtTable_det = GVar.Db.GetDataTable(strSql, true, false);

            dataGrid_P.ItemsSource = m_dtTable_det;
            
            this.Cursor = Cursors.Arrow;

        }

        /// <summary>
        /// Loads the payment breakdown for one key into dataGrid_R. If _bRYn is true, the key is
        /// matched against receive.nidx, which receipt rows carry as midx. Otherwise it is matched
        /// against receive.dealidx, which links payments to a sale. It then shows the paired sale
        /// number when the first payment is a paired one.
        /// </summary>
        void RefreshSheet_Receive(int _iMidx, bool _bRYn)
        {
            this.Cursor = Cursors.Wait;
            string strSql = "";
            string sSeizeWhr = "";

            if (_bRYn)
            {
                sSeizeWhr = "m.nidx";
            }
            else
            {
                sSeizeWhr = "m.dealidx";
            }

            // Each receive row can give up to four lines: its payment (sorttype 1), its discount
            // when dc is nonzero (2), its points when usepoint is nonzero (3) and, with the tax
            // refund addon, its refund (4). Example: receive nidx 7 with dc 500 and no points
            // gives a payment line and then a 할인 500 line.
            strSql = " SELECT a.dealtypename, a.submemo, a.amount as total, a.remarks, a.nidx, a.dealtype";
            strSql += " , a.ret_pair_nidx  FROM";
            strSql += " (SELECT 1 as sorttype, d.name AS dealtypename, m.submemo, m.amount, m.remarks, m.nidx, m.dealtype";
            strSql += " , m.ret_pair_nidx";
            strSql += " FROM ((receive m ";
            strSql += " INNER JOIN customers c ON m.ccode = c.code) ";
            // The payment name comes from code_dictionary category 6, through GMod's translated
            // table and condition. A receive row whose dealtype has no entry there produces no
            // lines at all.
            strSql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " d ON (m.dealtype = d.code AND d.cate_code = 6" + GMod.GetTransWhr("d") + ")) ";
            strSql += " WHERE  ";
            strSql += " " + sSeizeWhr + " = " + _iMidx.ToString();
            strSql += " union all ";
            strSql += " SELECT 2 as sorttype, '할인' AS dealtypename, '' AS submemo, m.dc as amount, '' AS remarks, m.nidx, m.dealtype";
            strSql += " , m.ret_pair_nidx";
            strSql += " FROM ((receive m ";
            strSql += " INNER JOIN customers c ON m.ccode = c.code) ";
            strSql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " d ON (m.dealtype = d.code AND d.cate_code = 6" + GMod.GetTransWhr("d") + ")) ";
            strSql += " WHERE  ";
            strSql += " " + sSeizeWhr + " = " + _iMidx.ToString();
            strSql += " and m.dc <> 0 ";
            strSql += " union all ";
            strSql += " SELECT 3 as sorttype, '포인트' AS dealtypename, '' AS submemo, m.usepoint as amount, '' AS remarks, m.nidx, m.dealtype";
            strSql += " , m.ret_pair_nidx";
            strSql += " FROM ((receive m ";
            strSql += " INNER JOIN customers c ON m.ccode = c.code) ";
            strSql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " d ON (m.dealtype = d.code AND d.cate_code = 6" + GMod.GetTransWhr("d") + ")) ";
            strSql += " WHERE  ";
            strSql += " " + sSeizeWhr + " = " + _iMidx.ToString();
            strSql += " and m.usepoint <> 0 ";


            if (GVar.ConfigDB.AddonTaxRefund)
            {
                strSql += " UNION ALL";
                // refund_type 0 is labeled 사후환급 and any other value 즉시환급. Only receive rows with a
                // matching taxrefunddata row appear.
                strSql += " SELECT 4 AS sorttype, '환급금액' AS dealtypename, case when t.refund_type = 0 then '사후환급' ELSE '즉시환급' END AS submemo, t.refund_price AS amount, m.remarks, m.nidx, m.dealtype, m.ret_pair_nidx";
                strSql += " FROM (((receive m";
                strSql += " INNER JOIN customers c ON m.ccode = c.code)";
                strSql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " d ON (m.dealtype = d.code AND d.cate_code = 6" + GMod.GetTransWhr("d") + ")) ";
                strSql += " INNER JOIN taxrefunddata AS t ON m.taxRefund_Key = t.midx)";
                strSql += " WHERE  ";
                strSql += sSeizeWhr + " = " + _iMidx.ToString();
            }

            strSql += " ) AS a ";

            // Sorting by nidx and then sorttype keeps each payment's discount, point and refund
            // lines right after it.
            strSql += " ORDER BY a.nidx, a.sorttype ";


            if (m_dtTable_receipt != null)
                m_dtTable_receipt.Dispose();
            m_dtTable_receipt = GVar.Db.GetDataTable(strSql, true, false);

            dataGrid_R.ItemsSource = m_dtTable_receipt;
            string sTemp = "";
            string sRPairNidx = "";
            // The label is cleared first, so a slip without a paired payment does not keep the
            // previous slip's text.
            lbDealNum.Content = "";
            //- 입금내역이 있는 경우
            if (m_dtTable_receipt.Rows.Count > 0)
            {
                // Only the first row's ret_pair_nidx is checked. A nonzero value is the nidx of
                // the paired receive row, whose sale deal number is fetched in the same dashed
                // format as the slip list.
                sRPairNidx = m_dtTable_receipt.Rows[0]["ret_pair_nidx"].ToString();
                if (!sRPairNidx.Equals("0"))
                {
                    strSql = "";
                    strSql += "SELECT CONCAT(SUBSTRING(sm.dealnum,1,6),'-', SUBSTRING(sm.dealnum,7,4),'-', SUBSTRING(sm.dealnum,11,LENGTH(sm.dealnum) - 10)) FROM receive AS r";
                    strSql += " INNER JOIN sale_m AS sm ON r.dealidx = sm.midx";
                    strSql += " WHERE";
                    strSql += " r.nidx = " + sRPairNidx;
                    sTemp = GVar.Db.ExecuteScalar(strSql, false); ;
                    if (!string.IsNullOrEmpty(sTemp))
                    {
                        lbDealNum.Content = string.Format("*반품 거래번호 : {0}", sTemp);
                    }
                    else
                    {
                        lbDealNum.Content = "";
                    }
                }
            }

            this.Cursor = Cursors.Arrow;
        }
    }
}
