/*
 * Builds the list query and carries out the actions of the options dialog: print, publish, e-mail
 * and cancel. Print and e-mail share one cached ReceiptOptionWindow in m_receiptOptions. After a
 * confirmed dialog they raise the print count and, from the standby view, publish the selection.
 * Publishing writes m_table1M once per slip and m_table2 for payment-only rows (midx 0). A
 * successful publish or cancel notifies the sale screens and raises Click on the opposite view's
 * radio, as a user click would.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using J3Main.BaseClasses;
using MjLib;
using MjWpfForms;
using MjWpfForms.Email;

namespace J3Main
{
    /// <summary>
    /// The statement list query and the publish / print / e-mail / cancel steps of the screen,
    /// which its other files call but no file held. They follow the receipt screen's own siblings:
    /// the list query is the one PosSaleFindWindow and PosCashPayWindow copied from this screen
    /// (same columns, same sort_receipt / print_recvbl_state names), widened to the columns this
    /// screen's grid, sorts and print code read; publishing is the one PosSaleFindWindow copied
    /// (receipt_yn / receipt_date / receipt_publisher on the slip, dealnum_recv on payment-only
    /// rows); print and e-mail are StockMoveReceiptUC's (the stock-move statement screen built on
    /// the same ReceiptOptionWindow / ReceiptPrint / PrintPreviewWindow).
    /// </summary>
    public partial class ReceiptManageUC
    {
        /// <summary>
        /// The statement list: one row per slip line, numbered by mkey. _sWHERE is the
        /// " WHERE ..." DataQuery builds over the inner aliases (a slip header, b slip line,
        /// d customer, e product, sh storehouse). The caller appends ORDER BY over the outer a.*.
        /// </summary>
        private string GetSelectSql(string _sWHERE)
        {
            var sb = new System.Text.StringBuilder();
            bool isSale = m_bizMode == BizMode.SALE;

            // The @RNUM user variable numbers each outer row 1, 2, 3 and so on as mkey. It is
            // reset to 0 by the cross-joined (SELECT @RNUM:=0) at the end of the query.
            sb.Append("SELECT @RNUM:=@RNUM + 1 AS mkey, a.* FROM (");
            sb.Append("SELECT a.midx, a.dealnum, a.ccode, a.ocode, a.dealdate, a.receipt_yn");
            sb.Append(", a.receipt_print_cnt, a.receipt_print_cnt AS print_cnt, a.receipt_date, IFNULL(rp.name, '') AS receipt_publisher");
            sb.Append(", a.remarks AS slip_bigo, a.email_send_date, a.data_created");
            // faxyn reads "전송" whenever a bizmoashot row joins; ReceiptPrint flags the preview as
            // faxed from this value.
            sb.Append(", IF(bm.code IS NULL, '미전송', '전송') AS faxyn");
            sb.Append(", b.data_created AS data_created_d, b.data_creator AS data_creator_d, b.data_updated AS data_updated_d, b.data_updater AS data_updater_d");
            sb.Append(", b.seq, b.pcode, b.gcode, b.slip_type, b.charge_code, b.pname, b.pnorm, b.unit_det, b.qty, b.price, b.sup_amt, b.vat, b.dc, b.tot_amt, b.remarks, b.tax_type");
            sb.Append(", b.box_qty, b.pce_qty, b.bowl_qty, b.seq_line");
            // Optional columns follow config flags. Any reader of such a column must check the
            // same flag, because the column is absent otherwise.
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                sb.Append(", b.box_price");
            }
            if (GVar.ConfigDB.AddonCustomerProductBigo)
            {
                sb.Append(", b.cust_product_bigo");
            }

            // customer
            sb.Append(", d.code1 AS cust_code1, d.code2 AS cust_code2, d.biztype AS cust_biztype, d.comp_name, d.comp_alias, d.ceo_name AS cust_ceo_name");
            sb.Append(", d.comp_sn AS cust_comp_sn, d.addr_m AS cust_addr_m, d.addr_d AS cust_addr_d, d.telno AS cust_telno, d.biz_status AS cust_biz_status");
            sb.Append(", d.biz_item AS cust_biz_item, d.hpno AS cust_hpno, d.faxno AS cust_faxno, d.email AS cust_email, d.vattype AS cust_vattype");
            sb.Append(", d.cust_cate_code, d.cust_cate2_code, d.cust_cate3_code, d.remarks AS cust_remarks, d.cur_recvbl, d.print_recvbl, '' AS print_recvbl_state");
            sb.Append(", d.bankbook_code_sale");
            if (GVar.ConfigDB.AddonCMSLink)
            {
                sb.Append(", d.cms_bankcode, d.cms_acntnumber, d.cms_accountholder");
            }
            if (GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                sb.Append(", d.noprintamt");
            }
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                sb.Append(", d.memo2");
            }
            if (GVar.ConfigDB.AddonSaleDelivery && isSale)
            {
                sb.Append(", a.consignee_name, a.consignee_telno, a.consignee_hpno, a.consignee_addr_m, a.consignee_addr_d");
            }

            // The group key of the list follows the first sort (the same texts Refresh_sheetRecv
            // gives its payment-only rows).
            switch (cmbOrderBy1.SelectedIndex)
            {
                // For example, with index 3, code1 C01 and deal number D100, cust_alias is "[C01]
                // name" and sort_receipt is "C01 D100".
                case 2:
                    sb.Append(", CONCAT(d.comp_alias, '[', d.code1, ']') AS cust_alias");
                    sb.Append(", CONCAT(d.comp_alias, ' ', a.dealnum) AS sort_receipt");
                    break;
                case 3:
                    sb.Append(", CONCAT('[', d.code1, '] ', d.comp_name) AS cust_alias");
                    sb.Append(", CONCAT(d.code1, ' ', a.dealnum) AS sort_receipt");
                    break;
                case 4:
                    sb.Append(", CONCAT('[', d.code1, '] ', d.comp_name) AS cust_alias");
                    sb.Append(", CONCAT(d.code2, ' ', a.dealnum) AS sort_receipt");
                    break;
                case 5:
                    sb.Append(", CONCAT(d.comp_name, ' [', d.code1, ']') AS cust_alias");
                    sb.Append(", CONCAT(a.data_created, ' ', a.dealnum) AS sort_receipt");
                    break;
                case 1:
                    sb.Append(", CONCAT(d.comp_name, ' [', d.code1, ']') AS cust_alias");
                    sb.Append(", a.dealnum AS sort_receipt");
                    break;
                default:
                    sb.Append(", CONCAT(d.comp_name, ' [', d.code1, ']') AS cust_alias");
                    sb.Append(", CONCAT(d.comp_name, ' ', a.dealnum) AS sort_receipt");
                    break;
            }

            // product
            sb.Append(", e.code AS prod_code, e.code1 AS prod_code1, e.code2 AS prod_code2, e.pce_bcode1 AS prod_bcode, e.unit AS prod_unit, e.remarks AS prod_remarks");
            sb.Append(", e.pce_bcode1, e.pce_bcode2, e.pce_bcode3, e.box_bcode1, e.box_bcode2, e.box_bcode3, e.packqty, e.bowlpackqty, e.tax_yn, e.stock_mng_yn");
            sb.Append(", e.prod_cate_code, e.maker_code, maker.name AS maker_name");
            sb.Append(", e.user_define1, e.user_define2, e.user_define3, e.user_define4, e.user_define5");
            sb.Append(", e.user_define6, e.user_define7, e.user_define8, e.user_define9, e.user_define10");
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                sb.Append(", e.cp2201_lot");
            }
            sb.Append(", e.color_name");   // the print reads the product's colour (원산지) for every user
            sb.Append(", f.loadplace AS prod_loadplace");
            sb.Append(", m.name AS prod_category_name, m.code2 AS cate_code, m.code2 AS prod_cate_code2, m.cate2_name AS prod_category_name2");
            sb.Append(", pc2.name AS prod_cate_name2, pc3.name AS prod_cate_name3");
            if (GVar.ConfigDB.AddonMelsavia)
            {
                sb.Append(", ppt.sortorder AS ppt_sortorder");
            }
            sb.Append(", g.name AS cust_cate_name, h.name AS cust_cate2_name, i.name AS cust_cate3_name");
            sb.Append(", j.name AS charge_name, j.hpno AS charge_hp_no, c.name AS creator_name, c.hpno AS creator_hp_no");
            sb.Append(", k.qty AS current_qty, sh.name AS storehouses_name");

            if (GVar.ConfigDB.AddonProjectManage)
            {
                sb.Append(", l.const_name, CONCAT('[', b.gcode, '] ', l.const_name) AS const_alias");
                sb.Append(", l.cust_charge_name AS const_cust_charge_name, l.hpno AS const_hpno, l.faxno AS const_faxno, l.remarks AS const_remarks");
                sb.Append(", l.email AS const_email, l.addr_m AS const_addr_m, l.addr_d AS const_addr_d");
            }
            else
            {
                sb.Append(", '' AS const_name, '' AS const_alias");
            }
            if (GVar.ConfigDB.AddonPointManage)
            {
                // numeric placeholders the point lookup of the print fills
                sb.Append(", '0' + 0.0 AS savepoint, '0' + 0.0 AS usepoint");
            }
            if (GVar.ConfigDB.AddonSaleOutResult && isSale)
            {
                // The line is marked 출고확정 as soon as any sale_out row exists for its midx and seq.
                sb.Append(", CASE IFNULL(o.midx, '') WHEN '' THEN '' ELSE '출고확정' END AS saleoutresult");
            }
            else
            {
                sb.Append(", '' AS saleoutresult");
            }
            // Filled after the query: the serial numbers of the line (AddonSerialManager), the
            // previous price and its comparison (DataQuery's per-user block); the grade and animal
            // number columns stay empty where no source is joined.
            sb.Append(", '' AS serialno, '0' + 0.0 AS preprice, '' AS pricecomp, '' AS renlevik_grade, '' AS animal_no, '' AS order_id");

            sb.Append(" FROM ");
            // Each of the seventeen opening parentheses is closed by one nested join below,
            // through bizmoashot. Adding a nested join means adding a parenthesis here.
            sb.Append("(((((((((((((((((").Append(m_table1M).Append(" AS a");
            sb.Append(" INNER JOIN ").Append(m_table1D).Append(" AS b ON a.midx = b.midx)");
            sb.Append(" INNER JOIN customers AS d ON a.ccode = d.code)");
            sb.Append(" INNER JOIN product_m AS e ON b.pcode = e.code)");
            sb.Append(" INNER JOIN product_d AS f ON b.pcode = f.pcode AND a.ocode = f.ocode)");
            sb.Append(" INNER JOIN product_category AS m ON m.code = e.prod_cate_code)");
            sb.Append(" INNER JOIN customer_category AS g ON d.cust_cate_code = g.code)");
            sb.Append(" INNER JOIN customer_category2 AS h ON d.cust_cate2_code = h.code)");
            sb.Append(" INNER JOIN customer_category3 AS i ON d.cust_cate3_code = i.code)");
            sb.Append(" INNER JOIN employees AS j ON b.charge_code = j.code)");
            sb.Append(" INNER JOIN employees AS c ON b.data_creator = c.code)");
            sb.Append(" INNER JOIN product_maker AS maker ON e.maker_code = maker.code)");
            sb.Append(" INNER JOIN product_category2 AS pc2 ON e.prod_cate_code2 = pc2.code)");
            sb.Append(" INNER JOIN product_category3 AS pc3 ON e.prod_cate_code3 = pc3.code)");
            // Current stock is read for the login user's office, not the slip's office.
            sb.Append(" LEFT JOIN stock_current AS k ON (b.pcode = k.pcode AND b.scode = k.scode AND k.ocode = ")
              .Append(GVar.LoginUser.OfficeCode).Append("))");
            sb.Append(" LEFT JOIN storehouses AS sh ON b.scode = sh.code)");
            sb.Append(" LEFT JOIN employees AS rp ON a.receipt_publisher = rp.code)");
            sb.Append(" LEFT JOIN bizmoashot AS bm ON a.bizmoa_code = bm.code)");
            if (GVar.ConfigDB.AddonProjectManage)
            {
                // The flag-dependent joins come after the nesting and so carry no closing
                // parenthesis.
                sb.Append(" LEFT JOIN constrt AS l ON b.gcode = l.code");
            }
            if (GVar.ConfigDB.AddonSaleOutResult && isSale)
            {
                sb.Append(" LEFT JOIN sale_out AS o ON b.midx = o.midx AND b.seq = o.seq");
            }
            if (GVar.ConfigDB.AddonMelsavia)
            {
                sb.Append(" INNER JOIN product_package_type AS ppt ON e.package_code = ppt.code");
            }
            // The WHERE clause uses the inner aliases, so it must refer to a, b, d, e and sh as
            // joined here.
            sb.Append(_sWHERE);
            // Closes the derived table. The cross join resets the counter so that mkey starts at 1
            // on every run.
            sb.Append(" ) AS a, (SELECT @RNUM:=0) AS b");
            return sb.ToString();
        }

        /// <summary>What the options dialog asked for: print, publish, e-mail or cancel.</summary>
        private void ReceiptOptionResult(ReceiptOptionWindow.Result _result)
        {
            // The dialog has just saved the user's choices: the options the print and e-mail read are made anew
            // (as StockMoveReceiptUC's print does), not the ones read before the dialog.
            m_receiptOptions?.Close();
            m_receiptOptions = null;
            GetReceiptOptions();
            switch (_result)
            {
                case ReceiptOptionWindow.Result.PUBLISH_PRINT:
                    // ReceiptPrint itself publishes after a confirmed print from the standby view,
                    // so no publish step is needed here.
                    ReceiptPrint();
                    return;

                case ReceiptOptionWindow.Result.PUBLISH:
                    // After a successful publish, the sale screens are told and the list switches
                    // to the published view.
                    if (ReceiptPublish())
                    {
                        SendDataChangedMsg("SaleSaveUC");
                        SendDataChangedMsg("SaleManageUC");
                        rdoPrnTake.IsChecked = true;
                        rdoPrnTake.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                    }
                    return;

                case ReceiptOptionWindow.Result.EMAIL_SEND:
                    SendEmail();
                    return;

                case ReceiptOptionWindow.Result.PUBLISH_CANCEL:
                    ReceiptPublishCancel();
                    return;
            }
        }

        /// <summary>The options the print reads; Publish makes them, the buttons that skip it make them here.</summary>
        private ReceiptOptionWindow GetReceiptOptions()
        {
            // The window stays cached until ReceiptOptionResult closes it, so chkSumCom is read
            // only when it is created.
            if (m_receiptOptions == null)
            {
                m_receiptOptions = new ReceiptOptionWindow(m_iOcode, chkSumCom.IsChecked == true);
            }
            return m_receiptOptions;
        }

        /// <summary>Lines per page of a paper type (the custom forms by their r_type % 100).</summary>
        private int GetProductLineNumber(int _paperType)
        {
            // Built-in paper types have fixed line counts. Any other number is a custom form,
            // looked up as its nidx plus 1000.
            switch (_paperType)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                    return 15;
                case 12:
                case 13:
                    return 7;
                case 4:
                case 5:
                    return 42;
                case 6:
                case 7:
                case 8:
                case 9:
                    return 21;
            }
            // The custom form table is reloaded on every call for a type that is not built in.
            m_dtReceiptType = GVar.Db.GetDataTable("SELECT * FROM receipt_custom", true, false);
            if (m_dtReceiptType != null)
            {
                foreach (DataRow dr in m_dtReceiptType.Rows)
                {
                    if (GMod.ConvertToInt(dr["nidx"]) + 1000 != _paperType)
                    {
                        continue;
                    }
                    // For example, nidx 3 is paper type 1003. r_type 101 gives 101 % 100 = 1, so
                    // 21 lines; r_type 205 gives 5, so the default of 15.
                    switch (GMod.ConvertToInt(dr["r_type"]) % 100)
                    {
                        case 1: return 21;
                        case 2: return 42;
                        case 3: return 7;
                        default: return 15;
                    }
                }
            }
            // A custom number with no matching row also gets 15 lines.
            return 15;
        }

        /// <summary>
        /// Prints the selected statements in the chosen paper type; once the preview is printed,
        /// statements not yet published are published and the print count rises.
        /// </summary>
        private void ReceiptPrint()
        {
            ReceiptOptionWindow options = GetReceiptOptions();
            var printWindow = new PrintPreviewWindow(true);
            printWindow.Owner = Owner;
            printWindow.m_PrintName = options.PrinterName;
            printWindow.m_bPreviewSkip = options.IsSkipPreview;
            printWindow.m_iPrintSheetCount = options.PrintSheetCount;
            printWindow.btnShare.Visibility = Visibility.Visible;
            // Paper types 8 and 9 set m_bRcptPrint on the preview.
            if (options.PrintPapaerType == 8 || options.PrintPapaerType == 9)
            {
                printWindow.m_bRcptPrint = true;
            }

            var printDataList = new List<PrintData>();
            // GetPrintData fills the list, split at the line count per page, and returns the total
            // page count.
            int pageCount = GetPrintData(printDataList, GetProductLineNumber(options.PrintPapaerType));
            if (printDataList.Count == 0)
            {
                // With nothing to print, no preview opens and nothing is counted or published.
                return;
            }

            // The customer, fax number and slip shown in the preview come from the first statement
            // only.
            printWindow.m_sCustName = printDataList[0].To.CompName;
            printWindow.m_sFaxno = printDataList[0].To.Faxno;
            printWindow.m_iMidx = printDataList[0].Midx;
            printWindow.m_iCcode = printDataList[0].To.Code;
            printWindow.m_sTableName = m_table1M;
            printWindow.m_sColName = "midx";
            // Each statement is keyed by its midx, or by Total.Nidx for payment-only statements
            // whose midx is 0. The page counts run in parallel with these keys.
            printWindow.m_sBizmoashot_Midx = printDataList.Select(x => x.Midx != 0 ? x.Midx.ToString() : x.Total.Nidx.ToString()).ToArray();
            printWindow.m_sBizmoashot_Pages = printDataList.Select(x => x.PageCount).ToArray();
            foreach (DataRowView view in dataGrid1.SelectedItems)
            {
                // A single selected row already sent by fax marks the whole print as faxed.
                if (view["faxyn"].ToString() == "전송")
                {
                    printWindow.m_bFaxyn = true;
                }
            }

            new ReceiptPrint(options, pageCount, printDataList) { IsBizMode = m_bizMode }.PrintRcpt(printWindow);
            // The count rises only when the preview dialog returns true.
            if (printWindow.ShowDialog() == true)
            {
                ReceiptPrintCount(true, false);
                // Publishing runs only from the standby view; the && skips ReceiptPublish when the
                // published view is shown.
                if (rdoPrnStand.IsChecked == true && ReceiptPublish())
                {
                    SendDataChangedMsg("SaleSaveUC");
                    SendDataChangedMsg("SaleManageUC");
                    rdoPrnTake.IsChecked = true;
                    rdoPrnTake.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                }
            }
        }

        /// <summary>
        /// Marks the selected statements published: each slip (midx) gets receipt_yn, the date and
        /// the publisher; each payment-only row gets a receive deal number (dealnum_recv) on its
        /// payment, or on every part of its combined payment when payments are grouped.
        /// False at the first update that changes nothing.
        /// </summary>
        private bool ReceiptPublish()
        {
            // Slips are deduplicated because one slip lists many lines. Rows with midx 0 are
            // payment-only rows and are kept one by one.
            var midxList = new List<int>();
            var depositRows = new List<DataRow>();
            foreach (DataRowView view in dataGrid1.SelectedItems)
            {
                int midx = GMod.ConvertToInt(view.Row["midx"].ToString());
                if (midx == 0)
                {
                    depositRows.Add(view.Row);
                }
                else if (!midxList.Contains(midx))
                {
                    midxList.Add(midx);
                }
            }

            // The finally block restores the cursor on every exit, including the early returns.
            Cursor = Cursors.Wait;
            try
            {
                foreach (int midx in midxList)
                {
                    string sql = string.Format("UPDATE {0} SET receipt_yn = 1, receipt_date = NOW(), receipt_publisher = {2} WHERE midx = {1}",
                        m_table1M, midx, GVar.LoginUser.UserCode);
                    // Slips already updated stay published when a later update fails.
                    if (GVar.Db.ExecuteNonQuery(sql) <= 0)
                    {
                        MsgBox.ShowError(Properties.Resources.Str05338);
                        return false;
                    }
                }
                foreach (DataRow row in depositRows)
                {
                    // A receive deal number is assigned per row before its update. The IS NULL
                    // guard keeps an already numbered payment from being renumbered.
                    string dealnum = AssignDealNumRecv(row);
                    string sql = string.Format("UPDATE {0} SET dealnum_recv = '{1}' WHERE {2} AND dealnum_recv IS NULL",
                        m_table2, dealnum, GetDepositKeyWhere(row));
                    if (GVar.Db.ExecuteNonQuery(sql) <= 0)
                    {
                        MsgBox.ShowError(Properties.Resources.Str05338);
                        return false;
                    }
                }
                return true;
            }
            finally
            {
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>The payment(s) a payment-only row of the list stands for.</summary>
        private string GetDepositKeyWhere(DataRow _row)
        {
            // With grouped payments, nidx_com is matched either as a complex number or as the nidx
            // of an ungrouped payment. For example, key 12 gives "complexnum = '12' OR (complexnum
            // = '' AND nidx = 12)".
            if (chkSumCom.IsChecked == true)
            {
                string key = _row["nidx_com"].ToString();
                return string.Format("(complexnum = '{0}' OR (complexnum = '' AND nidx = {1}))", key.Replace("'", "''"), GMod.ConvertToDouble(key));
            }
            // Ungrouped rows stand for one payment, found by nidx_recv.
            return "nidx = " + GMod.ConvertToInt(_row["nidx_recv"].ToString());
        }

        /// <summary>
        /// A receive deal number: yyMMdd, the day's next 3-digit sequence of the office, "R" and
        /// the user code (e.g. 240305008R04), as PosSaleFindWindow numbers receipts.
        /// </summary>
        private string AssignDealNumRecv(DataRow _row)
        {
            DateTime dealDate = Convert.ToDateTime(_row["dealdate"]);
            // SUBSTRING(dealnum_recv, 7, 3) takes the three digits after yyMMdd, and the maximum
            // is taken per deal date and office.
            string sql = string.Format("SELECT MAX(SUBSTRING(dealnum_recv, 7, 3)) AS dealseq FROM {0} WHERE dealdate = '{1:yyyy-MM-dd}' AND ocode = {2} AND dealnum_recv IS NOT NULL",
                m_table2, dealDate, GMod.ConvertToInt(_row["ocode"].ToString()));
            DataRow seqRow = GVar.Db.GetDataRow(sql);
            // A day with no numbered payment starts at 1. An existing maximum of 007 gives 8,
            // written as "008".
            int seq = (seqRow == null || seqRow["dealseq"].ToString() == string.Empty) ? 1 : GMod.ConvertToInt(seqRow["dealseq"].ToString()) + 1;
            // D2 pads the user code, so user 4 becomes "04".
            return dealDate.ToString("yyMMdd") + seq.ToString("D3") + "R" + GVar.LoginUser.UserCode.ToString("D2");
        }

        /// <summary>
        /// Takes the publication back from the selected statements (receipt_yn 0, no date, no
        /// publisher, as the entry screens do when a published slip is edited) and from the
        /// payment-only rows (dealnum_recv cleared), then lists the unpublished ones.
        /// </summary>
        private void ReceiptPublishCancel()
        {
            if (MessageBox.Show(Properties.Resources.Str05348, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }
            // Grouped payment rows produce the same condition, so each condition is kept once.
            var midxList = new List<int>();
            var depositWheres = new List<string>();
            foreach (DataRowView view in dataGrid1.SelectedItems)
            {
                int midx = GMod.ConvertToInt(view.Row["midx"].ToString());
                if (midx == 0)
                {
                    string where = GetDepositKeyWhere(view.Row);
                    if (!depositWheres.Contains(where))
                    {
                        depositWheres.Add(where);
                    }
                }
                else if (!midxList.Contains(midx))
                {
                    midxList.Add(midx);
                }
            }

            Cursor = Cursors.Wait;
            try
            {
                foreach (int midx in midxList)
                {
                    // Publisher 0 and a NULL date undo what ReceiptPublish set on the slip.
                    string sql = string.Format("UPDATE {0} SET receipt_yn = 0, receipt_date = NULL, receipt_publisher = 0 WHERE midx = {1}", m_table1M, midx);
                    if (GVar.Db.ExecuteNonQuery(sql) <= 0)
                    {
                        MsgBox.ShowError(Properties.Resources.Str05342);
                        return;
                    }
                }
                foreach (string where in depositWheres)
                {
                    // Unlike publishing, the clear has no IS NULL guard, so an update that matches
                    // nothing counts as failure.
                    string sql = string.Format("UPDATE {0} SET dealnum_recv = NULL WHERE {1}", m_table2, where);
                    if (GVar.Db.ExecuteNonQuery(sql) <= 0)
                    {
                        MsgBox.ShowError(Properties.Resources.Str05342);
                        return;
                    }
                }
            }
            finally
            {
                Cursor = Cursors.Arrow;
            }
            // The sale screens are told only when every update succeeded; the early returns above
            // skip this.
            SendDataChangedMsg("SaleSaveUC");
            SendDataChangedMsg("SaleManageUC");
            // After cancelling, the list switches to the standby view.
            rdoPrnStand.IsChecked = true;
            rdoPrnStand.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private bool IsValidSendEmail()
        {
            // m_dtTable is null until the first query has run.
            if (m_dtTable == null)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05344, "");
                return false;
            }
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05349, "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the selected statements as an image by e-mail (the e-mail paper type, without
        /// notice, bankbook, price and amount blocks); once sent, unpublished statements are
        /// published and counted.
        /// </summary>
        private void SendEmail()
        {
            if (!IsValidSendEmail())
            {
                return;
            }
            ReceiptOptionWindow options = GetReceiptOptions();
            var printControl = new PrintPreviewWindow(true);
            printControl.Owner = Owner;
            printControl.m_PrintName = options.PrinterName;
            printControl.m_sendMail = true;

            var printDataList = new List<PrintData>();
            // E-mail always uses 42 lines per page, whatever paper type is set for printing.
            int pageCount = GetPrintData(printDataList, 42);
            if (printDataList.Count == 0)
            {
                return;
            }

            // The options window is cached and reused by later prints, so these blocks are
            // switched off only for this render and then restored.
            bool isUseNotice = options.IsUseNotice;
            bool isPrintBankbook = options.IsPrintBankbook;
            bool isPrintPrice = options.IsPrintPrice;
            bool isPrintAmount = options.IsPrintAmount;
            bool isPrintSupplyPriceVat = options.IsPrintSupplyPriceVat;
            options.IsUseNotice = false;
            options.IsPrintBankbook = false;
            options.IsPrintPrice = false;
            options.IsPrintAmount = false;
            options.IsPrintSupplyPriceVat = false;
            new ReceiptPrint(options, pageCount, printDataList) { IsBizMode = m_bizMode }.PrintRcpt(printControl, options.EmailPapaerType);
            options.IsUseNotice = isUseNotice;
            options.IsPrintBankbook = isPrintBankbook;
            options.IsPrintPrice = isPrintPrice;
            options.IsPrintAmount = isPrintAmount;
            options.IsPrintSupplyPriceVat = isPrintSupplyPriceVat;

            // The canvas gets a fixed size before capture, so the image does not depend on the
            // preview window's size.
            printControl.pageCanvas.RenderSize = new Size(1024, 768);
            printControl.m_sEmail_CustNames = new[] { printDataList[0].To.CompName };
            if (printControl.ShowDialog() != true)
            {
                return;
            }
            string[] files = printControl.CaptureCanvas(PrintPreviewWindow.PrintType.Receipt, new[] { printControl.m_PageCount }, new[] { printDataList[0].From.CompSn.ToString() });
            // An empty first path means the image capture failed, so no e-mail window opens.
            if (files[0] == string.Empty)
            {
                MsgBox.ShowError(Properties.Resources.Str05351, "");
                return;
            }
            // The mail goes to the first statement's customer address, with the captured image
            // attached.
            var emailWindow = new SendEmailWindow(GVar.ConfigEmail, GVar.LoginUser.OfficeName, printDataList[0].To.CompName, printDataList[0].To.Email, files[0], GVar.CRYPT_KEY, 0,
                $"[{GVar.LoginUser.OfficeName}]거래명세표", !GVar.ConfigDB.AddonToolSmart, "", null, null, GVar.ConfigDB.OptMailCap)
            {
                Owner = Window.GetWindow(this)
            };
            // The point balance and expiry details shown in the preview are handed on to the
            // e-mail window.
            emailWindow.m_nCurPoint = printControl.m_nCurPoint;
            emailWindow.m_bFixedPoint = printControl.m_bFixedPoint;
            emailWindow.m_sExprieDate = printControl.m_sExprieDate;
            emailWindow.m_sPtUserID = printControl.m_sPtUserID;
            emailWindow.m_sPtUserName = printControl.m_sPtUserName;
            if (emailWindow.ShowDialog() == true)
            {
                // The count rises only when the e-mail window returns true. Publishing then runs
                // only from the standby view, as in ReceiptPrint.
                ReceiptPrintCount(false, true);
                if (rdoPrnStand.IsChecked == true && ReceiptPublish())
                {
                    SendDataChangedMsg("SaleSaveUC");
                    SendDataChangedMsg("SaleManageUC");
                    rdoPrnTake.IsChecked = true;
                    rdoPrnTake.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                }
            }
        }
    }
}
